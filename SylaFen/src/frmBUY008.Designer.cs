using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static SylaFen.SaleReportHelper;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmBUY008 : System.Windows.Forms.Form
    {
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtStYY;
        private TextBox _txtStMM;
        private TextBox _txtStDD;
        private TextBox _txtEdYY;
        private TextBox _txtEdMM;
        private TextBox _txtEdDD;
        private Button _btnStPick;
        private Button _btnEdPick;
        private ComboBox _cboBuseCd;
        private ComboBox _cboCarCd;
        private ComboBox _cboOrGb;
        private ComboBox _cboVatGb;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private TextBox _txtJpNm;
        private TextBox _txtJpCd;
        private Button _btnPickJp;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private ToolStrip tsMain
        {
            get => _tsMain;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }

        private ToolStripButton btnSearch
        {
            get => _btnSearch;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }
        private ToolStripButton btnPrint
        {
            get => _btnPrint;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }
        private ToolStripButton btnExcel
        {
            get => _btnExcel;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }
        private ToolStripButton btnPrintSetup
        {
            get => _btnPrintSetup;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
        private ToolStripButton btnClose
        {
            get => _btnClose;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }
        private TextBox txtStYY
        {
            get => _txtStYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStYY != null)
                {
                    _txtStYY.KeyDown -= ymd_KeyDown;
                    _txtStYY.Enter -= txt_Enter;
                }
                _txtStYY = value;
                if (_txtStYY != null)
                {
                    _txtStYY.KeyDown += ymd_KeyDown;
                    _txtStYY.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtStMM
        {
            get => _txtStMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown -= ymd_KeyDown;
                    _txtStMM.Enter -= txt_Enter;
                }
                _txtStMM = value;
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown += ymd_KeyDown;
                    _txtStMM.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtStDD
        {
            get => _txtStDD;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown -= ymd_KeyDown;
                    _txtStDD.Enter -= txt_Enter;
                }
                _txtStDD = value;
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown += ymd_KeyDown;
                    _txtStDD.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtEdYY
        {
            get => _txtEdYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown -= ymd_KeyDown;
                    _txtEdYY.Enter -= txt_Enter;
                }
                _txtEdYY = value;
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown += ymd_KeyDown;
                    _txtEdYY.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtEdMM
        {
            get => _txtEdMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown -= ymd_KeyDown;
                    _txtEdMM.Enter -= txt_Enter;
                }
                _txtEdMM = value;
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown += ymd_KeyDown;
                    _txtEdMM.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtEdDD
        {
            get => _txtEdDD;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown -= ymd_KeyDown;
                    _txtEdDD.Enter -= txt_Enter;
                }
                _txtEdDD = value;
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown += ymd_KeyDown;
                    _txtEdDD.Enter += txt_Enter;
                }
            }
        }
        private Button btnStPick
        {
            get => _btnStPick;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _btnStPick = value; }
        }
        private Button btnEdPick
        {
            get => _btnEdPick;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _btnEdPick = value; }
        }
        private ComboBox cboBuseCd
        {
            get => _cboBuseCd;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboBuseCd = value; }
        }
        private ComboBox cboCarCd
        {
            get => _cboCarCd;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboCarCd = value; }
        }
        private ComboBox cboOrGb
        {
            get => _cboOrGb;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboOrGb = value; }
        }
        private ComboBox cboVatGb
        {
            get => _cboVatGb;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboVatGb = value; }
        }
        private TextBox txtCustNm
        {
            get => _txtCustNm;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.Enter -= txt_Enter;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtCustCd
        {
            get => _txtCustCd;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustCd != null)
                {
                    _txtCustCd.KeyDown -= ymd_KeyDown;
                    _txtCustCd.Enter -= txt_Enter;
                }
                _txtCustCd = value;
                if (_txtCustCd != null)
                {
                    _txtCustCd.KeyDown += ymd_KeyDown;
                    _txtCustCd.Enter += txt_Enter;
                }
            }
        }
        private Button btnPickCust
        {
            get => _btnPickCust;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }
        private TextBox txtJpNm
        {
            get => _txtJpNm;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown -= txtJpNm_KeyDown;
                    _txtJpNm.TextChanged -= txtJpNm_TextChanged;
                    _txtJpNm.Enter -= txt_Enter;
                }
                _txtJpNm = value;
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown += txtJpNm_KeyDown;
                    _txtJpNm.TextChanged += txtJpNm_TextChanged;
                    _txtJpNm.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtJpCd
        {
            get => _txtJpCd;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJpCd != null)
                {
                    _txtJpCd.KeyDown -= ymd_KeyDown;
                    _txtJpCd.Enter -= txt_Enter;
                }
                _txtJpCd = value;
                if (_txtJpCd != null)
                {
                    _txtJpCd.KeyDown += ymd_KeyDown;
                    _txtJpCd.Enter += txt_Enter;
                }
            }
        }
        private Button btnPickJp
        {
            get => _btnPickJp;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click;
                _btnPickJp = value;
                if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click;
            }
        }
        private DataGridView dgv
        {
            get => _dgv;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv != null) _dgv.CellDoubleClick -= dgv_CellDoubleClick;
                _dgv = value;
                if (_dgv != null) _dgv.CellDoubleClick += dgv_CellDoubleClick;
            }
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
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            cboOrGb = new ComboBox();
            cboVatGb = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // ================================================
            // Form
            // ================================================
            Text = "매입상품집계";
            Tag = "FRMBUY008";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize = new Size(1400, 700);
            KeyPreview = true;
            Size = new Size(1500, 800);

            // ================================================
            // ToolStrip
            // ================================================
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ================================================
            // 검색조건 Panel
            // ================================================
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 96;
            pnlSearch.BackColor = PanelBg;

            PlaceDateRangeInline(pnlSearch, "매입기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);

            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23,
                cboBuseCd, 134);

            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23,
                cboCarCd, 134);

            PlaceCustInline(pnlSearch, "매입처", 0, 49, 71, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            PlaceCustInline(pnlSearch, "상품", 260, 49, 71, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);

            cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
            PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23,
                cboOrGb, 134);

            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            PlaceComboInline(pnlSearch, "과세", 730, 1, 23,
                cboVatGb, 70);

            // ================================================
            // DataGridView
            // ================================================
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;

            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 65, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("평균단가", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
            dgv.Columns[3].Visible = false;

            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ================================================
            // StatusStrip
            // ================================================
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                int colBox = -1, colPcs = -1, colQty = -1, colBx = -1, colPc = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": colBox = c.Index; break;
                        case "낱개수": colPcs = c.Index; break;
                        case "총수량": case "수량": colQty = c.Index; break;   // (다른 화면 그룹헤더 라벨 호환: "수량" → "총수량")
                        case "박스가": colBx = c.Index; break;
                        case "낱개가": colPc = c.Index; break;
                    }
                }
                var groups = new List<(string, int[])>();
                var names = new Dictionary<int, string>();
                if (colBox >= 0 && colPcs == colBox + 1)   // 2행 그룹: 박스수·낱개수(·총수량)
                {
                    bool third = colQty == colPcs + 1;
                    groups.Add(("수량", third ? new[] { colBox, colPcs, colQty } : new[] { colBox, colPcs }));
                    names[colBox] = "박스"; names[colPcs] = "낱개";
                    if (third) names[colQty] = "총수량";
                }
                if (colBx >= 0 && colPc == colBx + 1)
                {
                    groups.Add(("단가", new[] { colBx, colPc }));
                    names[colBx] = "박스"; names[colPc] = "낱개";
                }
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, names);
                else
                    GridGroupHeader.Detach(g);
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY008.ApplyGridGroupHeader", ex); }
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 28;
            var cs = g.ColumnHeadersDefaultCellStyle;
            cs.BackColor = Color.FromArgb(51, 68, 100);
            cs.ForeColor = Color.White;
            cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            cs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var ca = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: ca = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: ca = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = ca, ForeColor = Color.Black }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
    }
}
