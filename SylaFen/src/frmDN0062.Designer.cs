using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [DesignerGenerated]
    public partial class frmDN0062 : Form
    {
        private System.ComponentModel.IContainer components = null;

        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch, _btnSave, _btnDelete;
        private ToolStripButton _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;

        private Panel pnlSearch;
        private TextBox _txtCustCd, _txtCustNm;
        private Button _btnPickCust;
        private RadioButton _optSortNo, _optSortName;

        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmDN0062()
        {
            this.Load += new System.EventHandler(this.frmDN0062_Load);
            this.Shown += new System.EventHandler(this.frmDN0062_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmDN0062_FormClosed);
            this.Resize += new System.EventHandler(this.frmDN0062_Resize);
            InitializeComponent();
            InitializeComponent_Impl();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent() { }

        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _tsMain; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _tsMain = value; }
        }
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= new System.EventHandler(this.btnSearch_Click);
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            }
        }
        private ToolStripButton btnSave
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnSave; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave != null) _btnSave.Click -= new System.EventHandler(this.btnSave_Click);
                _btnSave = value;
                if (_btnSave != null) _btnSave.Click += new System.EventHandler(this.btnSave_Click);
            }
        }
        private ToolStripButton btnDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnDelete; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete != null) _btnDelete.Click -= new System.EventHandler(this.btnDelete_Click);
                _btnDelete = value;
                if (_btnDelete != null) _btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            }
        }
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPrint; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= new System.EventHandler(this.btnPrint_Click);
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            }
        }
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnExcel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= new System.EventHandler(this.btnExcel_Click);
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += new System.EventHandler(this.btnExcel_Click);
            }
        }
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPrintSetup; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= new System.EventHandler(this.btnPrintSetup_Click);
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += new System.EventHandler(this.btnPrintSetup_Click);
            }
        }
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnClose; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= new System.EventHandler(this.btnClose_Click);
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += new System.EventHandler(this.btnClose_Click);
            }
        }
        private TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtCustCd; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustCd != null) { _txtCustCd.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txtCustCd_KeyDown); _txtCustCd.Leave -= new System.EventHandler(this.txtCustCd_Leave); }
                _txtCustCd = value;
                if (_txtCustCd != null) { _txtCustCd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCustCd_KeyDown); _txtCustCd.Leave += new System.EventHandler(this.txtCustCd_Leave); }
            }
        }
        private TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtCustNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null) { _txtCustNm.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txtCustNm_KeyDown); _txtCustNm.TextChanged -= new System.EventHandler(this.txtCustNm_TextChanged); }
                _txtCustNm = value;
                if (_txtCustNm != null) { _txtCustNm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCustNm_KeyDown); _txtCustNm.TextChanged += new System.EventHandler(this.txtCustNm_TextChanged); }
            }
        }
        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPickCust; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPickCust != null) _btnPickCust.Click -= new System.EventHandler(this.btnPickCust_Click); _btnPickCust = value; if (_btnPickCust != null) _btnPickCust.Click += new System.EventHandler(this.btnPickCust_Click); }
        }
        private RadioButton optSortNo
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _optSortNo; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _optSortNo = value; }
        }
        private RadioButton optSortName
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _optSortName; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _optSortName = value; }
        }
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _dgv; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _dgv = value; }
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtCustCd = new TextBox();
            txtCustNm = new TextBox();
            btnPickCust = new Button();
            optSortNo = new RadioButton();
            optSortName = new RadioButton();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            Text = "일배주문순서";
            Tag = "FRMDN0062";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(800, 500);
            KeyPreview = true;
            ImeMode = ImeMode.Hangul;
            WindowState = FormWindowState.Normal;
            Size = new Size(1300, 800);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", DrawIcon_Save(), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 50;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding = new Padding(0, 2, 4, 2);

            int custX = 0;
            int baseY = 24;
            int sortX = custX + 200 + 60;
            Label lblCust = new Label()
            {
                Text = "매출처",
                Location = new Point(custX, 2),
                Size = new Size(260, 22),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("굴림", 9f, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            txtCustNm.Location = new Point(custX, 24);
            txtCustNm.Size = new Size(200, 24);
            txtCustNm.ReadOnly = false;
            txtCustNm.BackColor = Color.White;
            txtCustNm.Font = new Font("굴림", 10f, FontStyle.Bold);
            txtCustNm.TabStop = true;
            txtCustNm.ImeMode = ImeMode.Hangul;
            txtCustCd.Location = new Point(custX + 200, 24);
            txtCustCd.Size = new Size(60, 24);
            txtCustCd.MaxLength = 15;
            txtCustCd.Font = new Font("굴림", 10f, FontStyle.Bold);
            txtCustCd.BackColor = Color.White;
            btnPickCust.Text = "검색…";
            btnPickCust.Location = new Point(0, 0);
            btnPickCust.Size = new Size(0, 0);
            btnPickCust.Visible = false;
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat;
            btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
            btnPickCust.ForeColor = Color.White;
            optSortNo.Text = "순번순";
            optSortNo.Location = new Point(sortX + 4, baseY);
            optSortNo.Size = new Size(72, 24);
            optSortNo.Checked = true;
            optSortNo.Font = new Font("굴림", 10f, FontStyle.Bold);
            optSortName.Text = "상품명순";
            optSortName.Location = new Point(sortX + 78, baseY);
            optSortName.Size = new Size(86, 24);
            optSortName.Font = new Font("굴림", 10f, FontStyle.Bold);

            pnlSearch.Controls.AddRange(new Control[] { lblCust, txtCustCd, txtCustNm, btnPickCust, optSortNo, optSortName });

            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 30;
            {
                var w = dgv.ColumnHeadersDefaultCellStyle;
                w.BackColor = Color.FromArgb(51, 68, 100);
                w.ForeColor = Color.White;
                w.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                w.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
            dgv.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("No", 40, DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("품번", 110, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("품명", 260, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("규격", 120, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("단위", 60, DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("주문순번", 80, DataGridViewContentAlignment.MiddleRight, false)
            });

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align, bool readOnlyCol)
        {
            return new DataGridViewTextBoxColumn
            {
                HeaderText = header,
                ReadOnly = readOnlyCol,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = width,
                MinimumWidth = 30,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) }
            };
        }

        private Image DrawIcon_Search() { Bitmap b = new Bitmap(16, 16); using (Graphics g = Graphics.FromImage(b)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using (Pen p = new Pen(Color.White, 2f)) { g.DrawEllipse(p, 1,1,9,9); g.DrawLine(p, 9,9,14,14); } } return b; }
        private Image DrawIcon_Save() { Bitmap b = new Bitmap(16, 16); using (Graphics g = Graphics.FromImage(b)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using (Pen p = new Pen(Color.White, 1.5f)) { g.DrawRectangle(p,2,2,11,11); g.DrawLine(p,5,2,5,6); g.DrawLine(p,10,2,10,6); g.DrawLine(p,5,6,10,6); g.DrawRectangle(p,4,9,7,4); } } return b; }
        private Image DrawIcon_Delete() { Bitmap b = new Bitmap(16, 16); using (Graphics g = Graphics.FromImage(b)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using (Pen p = new Pen(Color.White, 2f)) { g.DrawLine(p,3,3,12,12); g.DrawLine(p,12,3,3,12); } } return b; }
        private Image DrawIcon_Print() { Bitmap b = new Bitmap(16, 16); using (Graphics g = Graphics.FromImage(b)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using (Pen p = new Pen(Color.White, 1.5f)) { g.DrawRectangle(p,3,2,9,4); g.DrawRectangle(p,1,6,13,6); g.DrawRectangle(p,4,9,7,5); } } return b; }
        private Image DrawIcon_Excel() { Bitmap b = new Bitmap(16, 16); using (Graphics g = Graphics.FromImage(b)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using (Pen p = new Pen(Color.White, 2f)) { g.DrawLine(p,3,3,12,12); g.DrawLine(p,12,3,3,12); } } return b; }
        private Image DrawIcon_Close() { Bitmap b = new Bitmap(16, 16); using (Graphics g = Graphics.FromImage(b)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using (Pen p = new Pen(Color.White, 2f)) { g.DrawLine(p,3,3,12,12); g.DrawLine(p,12,3,3,12); } } return b; }
    }
}
