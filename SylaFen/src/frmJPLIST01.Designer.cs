using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmJPLIST01
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtSearch;
        private TextBox txtStJpCd;
        private TextBox txtEdJpCd;
        private TextBox txtStJepum;
        private TextBox txtEdJepum;
        private TextBox txtCustCd;
        private TextBox txtCustNm;
        private ComboBox cboStopGb;
        private RadioButton optSortCode;
        private RadioButton optSortName;
        private Button btnPickJepum;
        private Button btnPickCust;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        [System.Diagnostics.DebuggerNonUserCode]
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

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch   = new ToolStripButton();
            btnPrint    = new ToolStripButton();
            btnExcel    = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose    = new ToolStripButton();

            pnlSearch    = new Panel();
            txtSearch    = new TextBox();
            txtStJpCd    = new TextBox();
            txtEdJpCd    = new TextBox();
            txtStJepum   = new TextBox();
            txtEdJepum   = new TextBox();
            txtCustCd    = new TextBox();
            txtCustNm    = new TextBox();
            cboStopGb    = new ComboBox();
            optSortCode  = new RadioButton();
            optSortName  = new RadioButton();
            btnPickJepum = new Button();
            btnPickCust  = new Button();

            dgv  = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ==== 이벤트 ====
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            txtSearch.KeyDown   += txtSearch_KeyDown;
            txtCustNm.KeyDown   += txtCustNm_KeyDown;
            btnPickJepum.Click  += btnPickJepum_Click;
            btnPickCust.Click   += btnPickCust_Click;

            SuspendLayout();

            // ==== Form ====
            Text            = "상품현황";
            Tag             = "FRMJPLIST01";
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(1300, 800);
            KeyPreview      = true;
            ImeMode         = ImeMode.Hangul;
            WindowState     = FormWindowState.Normal;
            Size            = new Size(1300, 800);

            // ==== ToolStrip ====
            tsMain.BackColor  = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle  = ToolStripGripStyle.Hidden;
            tsMain.Padding    = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer   = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch,   "조회(F6)",   DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint,    "인쇄(F9)",   DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,    "엑셀(F10)",  DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,    "종료(ESC)",  DrawIcon_Close(),  ToolBarHelper.TbColorClose);

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint,
                btnPrintSetup,
                btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // ==== Search Panel ====
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 50;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding   = new Padding(0, 2, 4, 2);

            Font lbl = new Font("굴림", 10f, FontStyle.Bold);
            Color lc = Color.FromArgb(214, 219, 227);

            // 레이블 + 입력 세트: 한 필드당 높이 ~48px, 왼쪽 붙임
            int lblY = 2, inpY = 24;
            int wKw = 200, wCust = 60, gapKw = 0, wCustNm = 130;
            int custX = gapKw + wCustNm;           // 매입처명 x 위치
            int fCust = wKw + wCust;
            int cgx = custX + fCust;             // 거래구분 x 위치
            int wCgb = 65;
            int sortX = cgx + wCgb;           // 정렬 x 위치

            // 품명검색
            var lbl1 = new Label { Text = "품명검색", AutoSize=false, Size=new Size(wCustNm,22), Location=new Point(gapKw, lblY),
                                   TextAlign=ContentAlignment.MiddleCenter, Font=lbl, BackColor=lc, BorderStyle=BorderStyle.FixedSingle };
            txtSearch.Location   = new Point(gapKw, inpY);
            txtSearch.Size       = new Size(wCustNm, 24);
            txtSearch.MaxLength   = 20;
            txtSearch.Font       = lbl;
            txtSearch.BackColor  = Color.White;

            // 거래구분
            var lbl3C = new Label { Text = "거래구분", AutoSize=false, Size=new Size(wCgb,22), Location=new Point(cgx, lblY),
                                    TextAlign=ContentAlignment.MiddleCenter, Font=lbl, BackColor=lc, BorderStyle=BorderStyle.FixedSingle };
            cboStopGb.Location = new Point(cgx, inpY);
            cboStopGb.Size     = new Size(wCgb, 24);
            cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStopGb.Font     = lbl;

            // 코드 / 상품명 라디오 - cboStopGb 같은 높이로 정렬
            optSortCode.Text     = "코드";
            optSortCode.Location = new Point(sortX + 4, inpY + 2);
            optSortCode.Size     = new Size(56, 20);
            optSortCode.Font     = new Font("굴림", 9f, FontStyle.Bold);
            optSortCode.Checked  = true;

            optSortName.Text     = "상품명";
            optSortName.Location = new Point(sortX + 64, inpY + 2);
            optSortName.Size     = new Size(70, 20);
            optSortName.Font     = new Font("굴림", 9f, FontStyle.Bold);

            // 매입처명
            var lbl2 = new Label { Text = "매입처", AutoSize=false, Size=new Size(fCust,22), Location=new Point(custX, lblY),
                                   TextAlign=ContentAlignment.MiddleCenter, Font=lbl, BackColor=lc, BorderStyle=BorderStyle.FixedSingle };
            txtCustNm.Location   = new Point(custX, inpY);
            txtCustNm.Size       = new Size(wKw, 24);
            txtCustNm.ReadOnly   = false;
            txtCustNm.BackColor  = Color.White;
            txtCustNm.Font       = lbl;
            txtCustNm.TabStop    = true;

            // 거래처코드
            txtCustCd.Location   = new Point(custX + wKw, inpY);
            txtCustCd.Size       = new Size(wCust, 24);
            txtCustCd.MaxLength   = 20;
            txtCustCd.Font       = lbl;
            txtCustCd.BackColor  = Color.White;

            btnPickCust.Text      = "…";
            btnPickCust.Location  = new Point(custX + wKw + wCust, inpY);
            btnPickCust.Size      = new Size(0, 0);
            btnPickCust.Visible   = false;
            btnPickCust.Font      = new Font("굴림", 9f, FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat;
            btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
            btnPickCust.ForeColor = Color.White;

            // 코드 / 범위 — 숨김
            txtStJpCd.Visible = false;
            txtEdJpCd.Visible = false;
            txtStJepum.Visible = false;
            txtEdJepum.Visible = false;
            btnPickJepum.Visible = false;

            pnlSearch.Controls.AddRange(new Control[]
            {
                lbl1, txtSearch,
                lbl3C, cboStopGb, optSortCode, optSortName,
                lbl2, txtCustNm, txtCustCd, btnPickCust,
                txtStJpCd, txtEdJpCd, txtStJepum, txtEdJepum, btnPickJepum
            });

            // ==== DataGridView ====
            dgv.Dock                 = DockStyle.Fill;
            dgv.BackgroundColor      = Color.White;
            dgv.BorderStyle          = BorderStyle.None;
            dgv.RowHeadersVisible    = false;
            dgv.AllowUserToAddRows   = false;
            dgv.AllowUserToDeleteRows= false;
            dgv.ReadOnly             = true;
            dgv.SelectionMode        = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect          = false;
            dgv.Font                 = new Font("굴림", 9f, FontStyle.Bold);
            dgv.GridColor            = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle      = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode  = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight  = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height   = 30;
            dgv.AllowUserToResizeColumns = true;

            var hdr = dgv.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // ==== Columns ====
            dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                ColTxt("No",       40,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("품번",    100, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명",    220, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격",    90,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",     60, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",     60, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가A", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가A", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가B", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가B", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가C", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가C", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가D", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가D", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가E", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가E", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가F", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가F", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가G", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가G", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가H", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가H", 78, DataGridViewContentAlignment.MiddleRight),
                ColTxt("실사",     50, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("과세",     60, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("대분류",   90, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("중분류",   90, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("소분류",   90, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("적정재고", 70, DataGridViewContentAlignment.MiddleRight),
                ColTxt("중단",     50, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("참고사항",160,DataGridViewContentAlignment.MiddleLeft),
                ColTxt("위치",    100, DataGridViewContentAlignment.MiddleLeft),
            });
            dgv.Columns[0].Visible = false;

            GridStyleHelper.ShowRowNumbers(dgv);

            // A~H단가 박스/낱개 그룹 헤더
            if (!ProductPriceRule.HideFor("FRMJPLIST01"))
            {
                var jpPrcGroups = new System.Collections.Generic.List<(string Header, int[] Cols)>();
                var jpPrcLabels = new System.Collections.Generic.Dictionary<int, string>();
                for (int gi = 0; gi < 8; gi++)
                {
                    int boxIdx = 6 + gi * 2;   // 박스가X
                    int eaIdx = boxIdx + 1;  // 낱개가X
                    jpPrcGroups.Add(((char)('A' + gi) + "단가", new[] { boxIdx, eaIdx }));
                    jpPrcLabels[boxIdx] = "박스";
                    jpPrcLabels[eaIdx] = "낱개";
                }
                GridGroupHeader.Attach(dgv, jpPrcGroups, jpPrcLabels);
            }

            // ==== Status Bar ====
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        // ==== 헬퍼 ====
        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn();
            c.HeaderText = header;
            c.ReadOnly   = true;
            c.SortMode   = DataGridViewColumnSortMode.Programmatic;
            c.Width      = width;
            c.MinimumWidth = 30;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            c.DefaultCellStyle = new DataGridViewCellStyle
                { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            return c;
        }

        // ==== 아이콘 ====
        private Image DrawIcon_Search()
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (Pen p = new Pen(Color.White, 2f))
                {
                    g.DrawEllipse(p, 1, 1, 9, 9);
                    g.DrawLine(p, 9, 9, 14, 14);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Print()
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (Pen p = new Pen(Color.White, 1.5f))
                {
                    g.DrawRectangle(p, 3, 2, 9, 4);
                    g.DrawRectangle(p, 1, 6, 13, 6);
                    g.DrawRectangle(p, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Excel()
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (Pen p = new Pen(Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Close()
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (Pen p = new Pen(Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }
    }
}
