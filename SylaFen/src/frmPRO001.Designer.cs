using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmPRO001 : Form
    {
        private System.Windows.Forms.ToolStrip        tsMain;
        private System.Windows.Forms.ToolStripButton  btnSearch;
        private System.Windows.Forms.ToolStripButton   btnPrint;
        private System.Windows.Forms.ToolStripButton   btnExcel;
        private System.Windows.Forms.ToolStripButton   btnPrintSetup;
        private System.Windows.Forms.ToolStripButton  btnClose;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtStYY, txtStMM, txtStDD;
        private System.Windows.Forms.Button btnStPick;
        private System.Windows.Forms.TextBox txtEdYY, txtEdMM, txtEdDD;
        private System.Windows.Forms.Button btnEdPick;
        private System.Windows.Forms.ComboBox cboBuseCd, cboCarCd, cboSearch;
        private System.Windows.Forms.DataGridView dgvHap, dgv;
        private System.Windows.Forms.StatusStrip   stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.ComponentModel.IContainer components = null;

        private class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : System.Windows.Forms.ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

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

        private void InitializeComponent()
        {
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
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            btnStPick = new Button();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnEdPick = new Button();
            cboBuseCd = new ComboBox(); cboCarCd = new ComboBox(); cboSearch = new ComboBox();
            cboCarCd.KeyDown  += cboCarCd_KeyDown;
            cboSearch.KeyDown += cboSearch_KeyDown;

            dgv    = new DataGridView();
            dgvHap = new DataGridView();

            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ───────────────────────────────────────────────
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter   += txt_Enter;
            }
            cboBuseCd.KeyDown   += cboBuseCd_KeyDown;
            dgv.CellDoubleClick += dgv_CellDoubleClick;

            SuspendLayout();

            Text            = "이익집계표";
            Tag             = "FRMPRO001";
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(1400, 720);
            KeyPreview      = true;
            Size            = new Size(1500, 820);

            // ── 툴바 ──────────────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
            });

            // ── 검색 패널 ─────────────────────────────────────────────────
            pnlSearch.Dock        = DockStyle.Top;
            pnlSearch.Height      = 48;
            pnlSearch.BackColor   = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;

            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);

            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;

            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);

            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;

            SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 596, 1, 23, cboSearch, 134);

            // ── 합계 그리드 (단일 행, 스크롤 제거) ────────────────────────
            ConfigGrid(dgvHap, 30);
            dgvHap.Dock      = DockStyle.Top;
            dgvHap.Height    = 60;
            dgvHap.Tag       = "NOROWNO";
            dgvHap.RowHeadersVisible = false;
            dgvHap.ScrollBars = ScrollBars.None;
            GridGroupHeader.KeepRowsVisible(dgvHap, 1);
            dgvHap.Columns.Add(NewCol("", 318,  DataGridViewContentAlignment.MiddleCenter, isLabel: true));
            dgvHap.Columns.Add(NewCol("전미수",       120, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출",         110, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출반품",     100, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("순매출",       110, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("수금",         100, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("할인",          90, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미수",       120, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("원가",         110, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익",         110, DataGridViewContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익율",        70, DataGridViewContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgvHap.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 상세 그리드 (상호 + 합계/소계행) ─────────────────────────
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 70, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 200, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전미수",       120, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출",         110, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출반품",     100, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("순매출",       110, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("수금",         100, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("할인",          90, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현미수",       120, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("원가",         110, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익",         110, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익율",        70, DataGridViewContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 상태바 ────────────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Z-order: Fill 먼저 ───────────────────────────────────────
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        // ── 헬퍼 ─────────────────────────────────────────────────────────
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        // ── 팩토리 ────────────────────────────────────────────────────────
        private DataGridViewTextBoxColumn NewCol(string text, int width,
            DataGridViewContentAlignment align, bool isLabel = false)
        {
            var ta = align switch
            {
                DataGridViewContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                DataGridViewContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            var cs = new DataGridViewCellStyle { Alignment = ta, ForeColor = Color.Black };
            if (isLabel)
            {
                cs.BackColor = Color.FromArgb(230, 235, 248);
                cs.Font = new Font("굴림", 10f, FontStyle.Bold);
            }
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = cs;
            return c;
        }

        // ── 버튼 & 아이콘 헬퍼 ───────────────────────────────────────────
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), fmt);
            return bmp;
        }
    }
}
