using System;
using System.Windows.Forms;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmJPLIST07 : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip? _tsMain;       private ToolStrip? tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _tsMain;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        } private ToolStripButton? _btnSearch;        private ToolStripButton? btnSearch

        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= new EventHandler(btnSearch_Click);
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += new EventHandler(btnSearch_Click);
            }
        }private ToolStripButton? _btnPrint;        private ToolStripButton? btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= new EventHandler(btnPrint_Click);
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += new EventHandler(btnPrint_Click);
            }
        }private ToolStripButton? _btnExcel;        private ToolStripButton? btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= new EventHandler(btnExcel_Click);
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += new EventHandler(btnExcel_Click);
            }
        }private ToolStripButton? _btnPrintSetup;        private ToolStripButton? btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= new EventHandler(btnPrintSetup_Click);
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click);
            }
        }private ToolStripButton? _btnClose;        private ToolStripButton? btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnClose;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= new EventHandler(btnClose_Click);
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += new EventHandler(btnClose_Click);
            }
        }
        private Panel pnlSearch;
        private TextBox? _txtSearch;        private TextBox? txtSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtSearch;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSearch != null) _txtSearch.KeyDown -= new KeyEventHandler(txtSearch_KeyDown);
                _txtSearch = value;
                if (_txtSearch != null) _txtSearch.KeyDown += new KeyEventHandler(txtSearch_KeyDown);
            }
        }
        private TextBox? _txtStJpCd;
        private TextBox? txtStJpCd { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtStJpCd; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _txtStJpCd = value; }

        private TextBox? _txtEdJpCd;
        private TextBox? txtEdJpCd { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtEdJpCd; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _txtEdJpCd = value; }

        private TextBox? _txtCustCd;
        private TextBox? txtCustCd { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCustCd; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _txtCustCd = value; }

        private TextBox? _txtCustNm;        private TextBox? txtCustNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtCustNm;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null) _txtCustNm.KeyDown -= new KeyEventHandler(txtCustNm_KeyDown);
                _txtCustNm = value;
                if (_txtCustNm != null) _txtCustNm.KeyDown += new KeyEventHandler(txtCustNm_KeyDown);
            }
        }
        private ComboBox? _cboStopGb;        private ComboBox? cboStopGb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboStopGb;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _cboStopGb = value;
        }
        private RadioButton? _optSortCode;        private RadioButton? optSortCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _optSortCode;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _optSortCode = value;
        }
        private RadioButton? _optSortName;        private RadioButton? optSortName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _optSortName;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _optSortName = value;
        }
        private Button? _btnPickCust;        private Button? btnPickCust
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPickCust;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= new EventHandler(btnPickCust_Click);
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += new EventHandler(btnPickCust_Click);
            }
        }
        private ComboBox? _cboDan1;        private ComboBox? cboDan1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan1;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan1 != null) _cboDan1.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan1 = value;
                if (_cboDan1 != null) _cboDan1.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private ComboBox? _cboDan2;        private ComboBox? cboDan2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan2;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan2 != null) _cboDan2.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan2 = value;
                if (_cboDan2 != null) _cboDan2.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private ComboBox? _cboDan3;        private ComboBox? cboDan3
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan3;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan3 != null) _cboDan3.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan3 = value;
                if (_cboDan3 != null) _cboDan3.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private ComboBox? _cboDan4;        private ComboBox? cboDan4
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan4;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan4 != null) _cboDan4.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan4 = value;
                if (_cboDan4 != null) _cboDan4.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private ComboBox? _cboDan5;        private ComboBox? cboDan5
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan5;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan5 != null) _cboDan5.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan5 = value;
                if (_cboDan5 != null) _cboDan5.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private ComboBox? _cboDan6;        private ComboBox? cboDan6
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan6;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan6 != null) _cboDan6.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan6 = value;
                if (_cboDan6 != null) _cboDan6.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private ComboBox? _cboDan7;        private ComboBox? cboDan7
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan7;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan7 != null) _cboDan7.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan7 = value;
                if (_cboDan7 != null) _cboDan7.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private ComboBox? _cboDan8;        private ComboBox? cboDan8
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboDan8;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDan8 != null) _cboDan8.SelectedIndexChanged -= new EventHandler(cboDan_SelectedIndexChanged);
                _cboDan8 = value;
                if (_cboDan8 != null) _cboDan8.SelectedIndexChanged += new EventHandler(cboDan_SelectedIndexChanged);
            }
        }
        private DataGridView? _dgv;        private DataGridView? dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _dgv;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        // ════════════════════════════════════════════════════════════════════
        // [아이콘 메서드]
        // ════════════════════════════════════════════════════════════════════
        private System.Drawing.Image DrawIcon_Search()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawEllipse(p, 1, 1, 9, 9);
                    g.DrawLine(p, 9, 9, 14, 14);
                }
            }
            return bmp;
        }

        private System.Drawing.Image DrawIcon_Print()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 1.5f))
                {
                    g.DrawRectangle(p, 3, 2, 9, 4);
                    g.DrawRectangle(p, 1, 6, 13, 6);
                    g.DrawRectangle(p, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        private System.Drawing.Image DrawIcon_Excel()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        private System.Drawing.Image DrawIcon_Close()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSearch = new TextBox();
            txtStJpCd = new TextBox();
            txtEdJpCd = new TextBox();
            txtCustCd = new TextBox();
            txtCustNm = new TextBox();
            cboStopGb = new ComboBox();
            optSortCode = new RadioButton();
            optSortName = new RadioButton();
            btnPickCust = new Button();
            cboDan1 = new ComboBox();
            cboDan2 = new ComboBox();
            cboDan3 = new ComboBox();
            cboDan4 = new ComboBox();
            cboDan5 = new ComboBox();
            cboDan6 = new ComboBox();
            cboDan7 = new ComboBox();
            cboDan8 = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // ── Form ──────────────────────────────────────────────────────
            this.Text = "상품단가5";
            this.Tag  = "frmJPLIST07";
            this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new System.Drawing.Size(1300, 800);
            this.KeyPreview = true;
            this.ImeMode = ImeMode.Hangul;
            this.WindowState = FormWindowState.Normal;
            this.Size = new System.Drawing.Size(1300, 800);

            // ── tsMain ───────────────────────────────────────────────────
            tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding   = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ── pnlSearch ──────────────────────────────────────────────────
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 50;
            pnlSearch.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
            pnlSearch.Padding = new Padding(0, 2, 4, 2);

            var fnt = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            var lblBg = System.Drawing.Color.FromArgb(214, 219, 227);

            // ── Row1: 품명검색 | 매입처 | 단가 A~H | 거래구분 ─────────────
            int yLabel1  = 2;
            int yInput1  = 24;
            int yLabel3  = 56;
            int yInput3  = 80;
            int curX     = 0;
            int wSearch  = 130;
            int wDanCbo  = 80;
            int danGap   = 4;
            int wDanTitle = 5 * (wDanCbo + danGap);
            int wCustNm  = 200;
            int wCustCd  = 60;
            int xCust    = curX + wSearch;
            int wCust    = wCustNm + wCustCd;
            int xDan     = xCust + wCust;
            int xStop    = xDan + wDanTitle;
            int wStop    = 65;

            // 품명검색
            var lblSearch = new Label { Text = "품명검색", AutoSize = false, Size = new System.Drawing.Size(wSearch, 22), Location = new System.Drawing.Point(curX, yLabel1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fnt, BackColor = lblBg, BorderStyle = BorderStyle.FixedSingle };
            txtSearch.Location  = new System.Drawing.Point(curX, yInput1); txtSearch.Size = new System.Drawing.Size(wSearch, 24); txtSearch.MaxLength = 20; txtSearch.Font = fnt; txtSearch.BackColor = System.Drawing.Color.White;

            // 단가 A~H (4px 간격)
            var lblDan = new Label { Text = "단가", AutoSize = false, Size = new System.Drawing.Size(wDanTitle, 22), Location = new System.Drawing.Point(xDan, yLabel1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fnt, BackColor = lblBg, BorderStyle = BorderStyle.FixedSingle };
            var cboDans = new[] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };
            for (int i = 0; i < 8; i++)
            {
                cboDans[i].Location = new System.Drawing.Point(xDan + i * (wDanCbo + danGap), yInput1); cboDans[i].Size = new System.Drawing.Size(wDanCbo, 24);
                cboDans[i].DropDownStyle = ComboBoxStyle.DropDownList; cboDans[i].Font = fnt;
                cboDans[i].Visible = (i < 5);
            }

            // 거래구분
            var lblStop = new Label { Text = "거래구분", AutoSize = false, Size = new System.Drawing.Size(wStop, 22), Location = new System.Drawing.Point(xStop, yLabel1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fnt, BackColor = lblBg, BorderStyle = BorderStyle.FixedSingle };
            cboStopGb.Location = new System.Drawing.Point(xStop, yInput1); cboStopGb.Size = new System.Drawing.Size(wStop, 24); cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList; cboStopGb.Font = fnt;

            // Row3 (spare)
            int wSpare = 320;
            var lbl3 = new Label { Text = "", Visible = false, AutoSize = false, Size = new System.Drawing.Size(wSpare, 22), Location = new System.Drawing.Point(curX, yLabel3), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fnt, BackColor = lblBg, BorderStyle = BorderStyle.FixedSingle };
            txtStJpCd.Location = new System.Drawing.Point(curX, yInput3); txtStJpCd.Size = new System.Drawing.Size(120, 22); txtStJpCd.Visible = false;
            txtEdJpCd.Location = new System.Drawing.Point(curX + 130, yInput3); txtEdJpCd.Size = new System.Drawing.Size(120, 22); txtEdJpCd.Visible = false;

            // 매입처
            var lblCust = new Label { Text = "매입처", AutoSize = false, Size = new System.Drawing.Size(wCust, 22), Location = new System.Drawing.Point(xCust, yLabel1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fnt, BackColor = lblBg, BorderStyle = BorderStyle.FixedSingle };
            txtCustNm.Location      = new System.Drawing.Point(xCust, yInput1); txtCustNm.Size = new System.Drawing.Size(wCustNm, 24); txtCustNm.ReadOnly = false; txtCustNm.BackColor = System.Drawing.Color.White; txtCustNm.Font = fnt; txtCustNm.TabStop = true;
            txtCustCd.Location      = new System.Drawing.Point(xCust + wCustNm, yInput1); txtCustCd.Size = new System.Drawing.Size(wCustCd, 24); txtCustCd.MaxLength = 20; txtCustCd.Font = fnt; txtCustCd.BackColor = System.Drawing.Color.White;

            // btnPickCust (숨김)
            btnPickCust.Text = "…"; btnPickCust.Location = new System.Drawing.Point(xCust + wCustNm + wCustCd, yInput1); btnPickCust.Size = new System.Drawing.Size(0, 0);
            btnPickCust.Visible = false; btnPickCust.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat; btnPickCust.BackColor = System.Drawing.Color.FromArgb(60, 80, 120); btnPickCust.ForeColor = System.Drawing.Color.White;

            // 정렬옵션 - 거래구분 우측 8px 간격
            int sortOptX = xStop + wStop + 8;
            optSortCode.Text = "코드"; optSortCode.Location = new System.Drawing.Point(sortOptX, yInput1 + 2); optSortCode.Size = new System.Drawing.Size(56, 20); optSortCode.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold); optSortCode.Checked = true;
            optSortName.Text = "상품명"; optSortName.Location = new System.Drawing.Point(sortOptX + 56, yInput1 + 2); optSortName.Size = new System.Drawing.Size(70, 20); optSortName.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);

            // ── pnlSearch Controls ────────────────────────────────────
            pnlSearch.Controls.AddRange(new Control[] {
                lblSearch, txtSearch,
                lblDan,
                cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8,
                lblStop, cboStopGb,
                lbl3, txtStJpCd, txtEdJpCd,
                lblCust,
                txtCustNm, txtCustCd, btnPickCust,
                optSortCode, optSortName
            });

            // ── dgv ───────────────────────────────────────────────────────
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = System.Drawing.Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            dgv.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 30;
            var hdrS = dgv.ColumnHeadersDefaultCellStyle;
            hdrS.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hdrS.ForeColor = System.Drawing.Color.White;
            hdrS.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            hdrS.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;

            dgv.Columns.AddRange(new DataGridViewTextBoxColumn[]
            {
                ColTxt("No",     40, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("품번",  110, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명",  240, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격",  100, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",   60, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",   60, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
            });
            dgv.Columns[0].Visible = false;
            GridStyleHelper.ShowRowNumbers(dgv);

            // ── stBar ─────────────────────────────────────────────────────
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align) => new DataGridViewTextBoxColumn
        {
            HeaderText = header,
            ReadOnly = true,
            SortMode = DataGridViewColumnSortMode.Programmatic,
            Width = width,
            MinimumWidth = 30,
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) }
        };
    }
}
