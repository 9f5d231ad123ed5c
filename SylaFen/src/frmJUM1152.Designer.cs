using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen
{
    [DesignerGenerated()]
    public partial class frmJUM1152 : Form
    {
        private System.ComponentModel.IContainer components = null!;

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent() { }

        private ToolStrip? _tsMain;
        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain!;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
        }

        private ToolStripButton? _btnSearch, _btnMaGam, _btnMaGamUn, _btnSettings, _btnClose;
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private ToolStripButton btnMaGam
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnMaGam!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnMaGam != null) _btnMaGam.Click -= btnMaGam_Click; _btnMaGam = value; if (_btnMaGam != null) _btnMaGam.Click += btnMaGam_Click; }
        }
        private ToolStripButton btnMaGamUn
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnMaGamUn!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnMaGamUn != null) _btnMaGamUn.Click -= btnMaGamUn_Click; _btnMaGamUn = value; if (_btnMaGamUn != null) _btnMaGamUn.Click += btnMaGamUn_Click; }
        }
        private ToolStripButton btnSettings
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSettings!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSettings != null) _btnSettings.Click -= btnSettings_Click; _btnSettings = value; if (_btnSettings != null) _btnSettings.Click += btnSettings_Click; }
        }
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }

        private TextBox? _txtYY, _txtMM, _txtDD, _txtCUST, _txtCODE, _txtTelNo;
        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtYY != null) _txtYY.KeyDown -= date_KeyDown; _txtYY = value; if (_txtYY != null) _txtYY.KeyDown += date_KeyDown; }
        }
        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtMM != null) _txtMM.KeyDown -= date_KeyDown; _txtMM = value; if (_txtMM != null) _txtMM.KeyDown += date_KeyDown; }
        }
        private TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtDD!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtDD != null) _txtDD.KeyDown -= date_KeyDown; _txtDD = value; if (_txtDD != null) _txtDD.KeyDown += date_KeyDown; }
        }
        private TextBox txtCUST
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCUST!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtCUST != null) _txtCUST.KeyDown -= txtCUST_KeyDown; _txtCUST = value; if (_txtCUST != null) _txtCUST.KeyDown += txtCUST_KeyDown; }
        }
        private TextBox txtCODE { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCODE!; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtCODE = value; }
        private TextBox txtTelNo { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtTelNo!; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtTelNo = value; }

        private Button? _btnPickCust;
        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickCust!;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click; _btnPickCust = value; if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click; }
        }

        private DataGridView? _dgvHap, _dgvView;
        private DataGridView dgvHap { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgvHap!; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgvHap = value; }
        private DataGridView dgvView { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgvView!; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgvView = value; }

        private StatusStrip stBar = null!;
        private ToolStripStatusLabel lblStatus = null!;
        private Panel pnlHdr = null!;

        private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont  = new("굴림", 10f, FontStyle.Bold);

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch   = new ToolStripButton();
            btnMaGam    = new ToolStripButton();
            btnMaGamUn  = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose    = new ToolStripButton();

            pnlHdr = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
            txtCUST = new TextBox(); txtCODE = new TextBox();
            btnPickCust = new Button();
            txtTelNo = new TextBox();

            dgvHap = new DataGridView(); dgvView = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text = "일일식품주문";
            Tag = "FRMJUM1152";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1180, 640);
            KeyPreview = true;
            Size = new Size(1320, 760);

            // ===== TOOLSTRIP =====
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnMaGam, "주문마감", Ic("M"), Color.FromArgb(120, 60, 140));
            SetTsBtn(btnMaGamUn, "마감해제", Ic("U"), Color.FromArgb(150, 90, 160));
            SetTsBtn(btnSettings, "설정", Ic("I"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            btnMaGam.AutoSize = false; btnMaGam.Width = 96;
            btnMaGamUn.AutoSize = false; btnMaGamUn.Width = 96;
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnMaGam, btnMaGamUn, new ToolStripSeparator(), btnSettings, btnClose });

            // ===== HEADER PANEL =====
            pnlHdr.Dock = DockStyle.Top;
            pnlHdr.Height = 56;
            pnlHdr.BackColor = Color.FromArgb(228, 232, 242);

            AddLbl(pnlHdr, "작성일",  12, 18);
            StyleNum(txtYY,  68, 14, 50);
            StyleNum(txtMM, 120, 14, 34);
            StyleNum(txtDD, 156, 14, 34);

            AddLbl(pnlHdr, "매입처", 206, 18);
            StyleTb(txtCUST, 262, 14, 200);
            StyleTb(txtCODE, 466, 14, 74);
            txtCODE.ReadOnly = true; txtCODE.BackColor = Color.FromArgb(238, 240, 246);
            btnPickCust.SetBounds(542, 13, 28, 24);
            btnPickCust.Text = "🔍"; btnPickCust.FlatStyle = FlatStyle.Flat;

            AddLbl(pnlHdr, "전화", 578, 18);
            StyleTb(txtTelNo, 621, 14, 170);
            txtTelNo.ReadOnly = true; txtTelNo.BackColor = Color.FromArgb(238, 240, 246);

            pnlHdr.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, txtCUST, txtCODE, btnPickCust, txtTelNo });

            // ===== HAP GRID (TOP, 4 rows) =====
            ConfigGrid(dgvHap, 24);
            dgvHap.Dock = DockStyle.Top;
            dgvHap.Height = 132;
            dgvHap.RowHeadersVisible = true;
            dgvHap.RowHeadersWidth = 80;
            dgvHap.ReadOnly = true;
            dgvHap.AllowUserToAddRows = false;
            dgvHap.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgvHap.Columns.Add(NewMxCol(""));     // dummy col 0
            dgvHap.Columns[0].Visible = false;

            // ===== VIEW GRID (FILL) =====
            ConfigGrid(dgvView, 22);
            dgvView.Dock = DockStyle.Fill;
            dgvView.ReadOnly = true;
            dgvView.AllowUserToAddRows = false;
            dgvView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            var cCust = NewMxCol("상호");
            cCust.Width = 200;
            cCust.Frozen = true;
            cCust.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgvView.Columns.Add(cCust);

            // ===== STATUS BAR =====
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ===== ADD ORDER: FILL first =====
            Controls.Add(dgvView);
            Controls.Add(dgvHap);
            Controls.Add(pnlHdr);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        // ===== helpers =====
        private static void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private static void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleTb(TextBox tb, int x, int y, int w)
        { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
        private static void StyleNum(TextBox tb, int x, int y, int w)
        { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Left; }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle     = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows    = false;
            g.AllowUserToDeleteRows = false;
            g.MultiSelect = false;
            g.Font      = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height  = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            var rhs = g.RowHeadersDefaultCellStyle;
            rhs.BackColor = Color.FromArgb(51, 68, 100);
            rhs.ForeColor = Color.White;
            rhs.Font      = new Font("굴림", 9f, FontStyle.Bold);
            rhs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewMxCol(string text)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = 64, SortMode = DataGridViewColumnSortMode.NotSortable };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight, ForeColor = Color.Black };
            return c;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(96, 32); b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                using var f = new Font("굴림", 10f, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
