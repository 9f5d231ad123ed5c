using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmTaxBatch_03 : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
        private Panel pnlTop;
        private TextBox _txtYY, _txtMM;
        private Button _btnCal;
        private ComboBox _cboBuse, _cboCar, _cboSa, _cboGbVat;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) { try { if (disposing && components != null) components.Dispose(); } finally { base.Dispose(disposing); } }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        private ToolStrip tsMain { get { return _tsMain; } set { _tsMain = value; } }
        private ToolStripButton btnSearch { get { return _btnSearch; } set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton btnPrint { get { return _btnPrint; } set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton btnExcel { get { return _btnExcel; } set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton btnPrintSetup { get { return _btnPrintSetup; } set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton btnClose { get { return _btnClose; } set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
        private TextBox txtYY { get { return _txtYY; } set { _txtYY = value; } }
        private TextBox txtMM { get { return _txtMM; } set { _txtMM = value; } }
        private Button btnCal { get { return _btnCal; } set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        private ComboBox cboBuse { get { return _cboBuse; } set { _cboBuse = value; } }
        private ComboBox cboCar { get { return _cboCar; } set { _cboCar = value; } }
        private ComboBox cboSa { get { return _cboSa; } set { _cboSa = value; } }
        private ComboBox cboGbVat { get { return _cboGbVat; } set { _cboGbVat = value; } }
        private DataGridView dgv { get { return _dgv; } set { _dgv = value; } }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlTop = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
            cboBuse = new ComboBox(); cboCar = new ComboBox(); cboSa = new ComboBox(); cboGbVat = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();
            // Form
            Text = "매입집계자료"; Tag = "FRMTAXBATCH_03";
            BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = System.Windows.Forms.AutoScaleMode.None; MinimumSize = new Size(940, 640);
            KeyPreview = true; Size = new Size(1000, 700);
            // toolbar
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ShowItemToolTips = false; tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });
            // panel
            pnlTop.Dock = DockStyle.Top; pnlTop.Height = 48; pnlTop.BackColor = SaleReportHelper.PanelBg;
            AddHdr(pnlTop, "작성년월", 2, 1, 118);
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            btnCal.SetBounds(84, 23, 36, 24); btnCal.Text = "📅"; btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = FlatStyle.Flat; btnCal.FlatAppearance.BorderSize = 0; btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
            btnCal.Cursor = Cursors.Hand; btnCal.TabStop = false;
            AddHdr(pnlTop, "영업부서", 120, 1, 150);
            StyleCbo(cboBuse, 120, 150, 23);
            AddHdr(pnlTop, "배송부서", 270, 1, 150);
            StyleCbo(cboCar, 270, 150, 23);
            AddHdr(pnlTop, "사원", 420, 1, 150);
            StyleCbo(cboSa, 420, 150, 23);
            AddHdr(pnlTop, "계산서구분", 570, 1, 150);
            StyleCbo(cboGbVat, 570, 150, 23);
            pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, cboCar, cboSa, cboGbVat });
            // grid
            ConfigGrid(dgv, 22);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("구분", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("면세", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 160, ContentAlignment.MiddleRight));
            // status
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);
            Controls.Add(dgv); Controls.Add(pnlTop); Controls.Add(tsMain); Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM);
            ResumeLayout(false); PerformLayout();
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
        }
        private static void StyleNum(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right; }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y) { cbo.SetBounds(x, y, w, 24); cbo.DropDownStyle = ComboBoxStyle.DropDownList; cbo.Font = _tbFont; }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Regular);
            g.GridColor = Color.FromArgb(210, 215, 230); g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var a = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter : (align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft);
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, SortMode = DataGridViewColumnSortMode.NotSortable, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32); b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold)) using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }) g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
    }
}
