/*
 * Edits events kept per business code: one header row in WJ025 (sequence, name, start and end
 * date) and its detail lines in WJ026 (a product code with two per-unit prices). Load applies
 * toolbar permissions read from MENU021, restores window geometry and column widths from the
 * registry, and fills the price-class combo. Shown then loads the event list, and picking an event
 * in either of the two linked combos runs ProSearch, which fills the dates and the grid. Products
 * are added through the entry box, and their prices come from the event's saved lines or from a
 * WJ020 column chosen by price class. Save writes the header and replaces every detail line, and
 * Delete removes both tables' rows for the sequence. Two flags, _suppressEventSync and _syncing,
 * keep the combo pair and the grid/panel pair from re-entering each other's handlers.
 */
using Dapper;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace SylaFen
{
    /// <summary>
    /// InitializeComponent is empty. Every control is built by InitializeComponent_Impl, which the
    /// constructor calls right after it.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmDN0025 : Form
    {
        /// <summary>
        /// Set only in the Shown handler. Until then Resize returns at once, so the size changes
        /// made while the form is being built and restored in Load are not written back to the
        /// registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// While true, both combo handlers return at once. It is raised while the lists are
        /// refilled and while one combo copies its index into the other, so one user selection
        /// leads to exactly one ProSearch.
        /// </summary>
        private bool _suppressEventSync;
        /// <summary>
        /// HKCU subkey for this form's bounds, window state and column widths. SaveAllSettings
        /// creates it when missing, while RestoreSettings only opens it and does nothing if it is
        /// absent.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0025";

        /// <summary>
        /// Controls are built first, and assigning them to the wrapper properties attaches their
        /// handlers. The form-level Load, Shown, FormClosed and Resize handlers are hooked
        /// afterwards.
        /// </summary>
        public frmDN0025()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += frmDN0025_Load;
            this.Shown += frmDN0025_Shown;
            this.FormClosed += frmDN0025_FormClosed;
            this.Resize += frmDN0025_Resize;
        }

        private System.ComponentModel.IContainer components = null!;
        /// <summary>
        /// Each control sits in a private field behind a synchronized property. The toolbar itself
        /// has no handler, so its setter only stores the value.
        /// </summary>
        private ToolStrip _tsMain; private ToolStrip tsMain { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._tsMain; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._tsMain = value; } }
        /// <summary>
        /// Setters of this kind detach the handler from the old control and attach it to the new
        /// one. Assigning a fresh button in InitializeComponent_Impl is therefore what wires
        /// btnSearch_Click, and the same holds for the other buttons below.
        /// </summary>
        private ToolStripButton _btnSearch; private ToolStripButton btnSearch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnSearch; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnSearch != null) { this._btnSearch.Click -= this.btnSearch_Click; } this._btnSearch = value; if (this._btnSearch != null) { this._btnSearch.Click += this.btnSearch_Click; } } }
        private ToolStripButton _btnNew; private ToolStripButton btnNew { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnNew; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnNew != null) { this._btnNew.Click -= this.btnNew_Click; } this._btnNew = value; if (this._btnNew != null) { this._btnNew.Click += this.btnNew_Click; } } }
        private ToolStripButton _btnSave; private ToolStripButton btnSave { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnSave; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnSave != null) { this._btnSave.Click -= this.btnSave_Click; } this._btnSave = value; if (this._btnSave != null) { this._btnSave.Click += this.btnSave_Click; } } }
        private ToolStripButton _btnDelete; private ToolStripButton btnDelete { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnDelete; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnDelete != null) { this._btnDelete.Click -= this.btnDelete_Click; } this._btnDelete = value; if (this._btnDelete != null) { this._btnDelete.Click += this.btnDelete_Click; } } }
        private ToolStripButton _btnPrint; private ToolStripButton btnPrint { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnPrint; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnPrint != null) { this._btnPrint.Click -= this.btnPrint_Click; } this._btnPrint = value; if (this._btnPrint != null) { this._btnPrint.Click += this.btnPrint_Click; } } }
        private ToolStripButton _btnExcel; private ToolStripButton btnExcel { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnExcel; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnExcel != null) { this._btnExcel.Click -= this.btnExcel_Click; } this._btnExcel = value; if (this._btnExcel != null) { this._btnExcel.Click += this.btnExcel_Click; } } }
        private ToolStripButton _btnPrintSetup; private ToolStripButton btnPrintSetup { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnPrintSetup; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnPrintSetup != null) { this._btnPrintSetup.Click -= this.btnPrintSetup_Click; } this._btnPrintSetup = value; if (this._btnPrintSetup != null) { this._btnPrintSetup.Click += this.btnPrintSetup_Click; } } }
        private ToolStripButton _btnClose; private ToolStripButton btnClose { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnClose; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnClose != null) { this._btnClose.Click -= this.btnClose_Click; } this._btnClose = value; if (this._btnClose != null) { this._btnClose.Click += this.btnClose_Click; } } }
        /// <summary>
        /// pnlSearch is a plain field. The cboEvent and cboSeq setters both wire
        /// SelectedIndexChanged, and the two handlers keep the combos on the same index.
        /// </summary>
        private Panel pnlSearch; private ComboBox _cboEvent; private ComboBox cboEvent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._cboEvent; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._cboEvent != null) { this._cboEvent.SelectedIndexChanged -= this.cboEvent_SelectedIndexChanged; } this._cboEvent = value; if (this._cboEvent != null) { this._cboEvent.SelectedIndexChanged += this.cboEvent_SelectedIndexChanged; } } }
        private ComboBox _cboSeq; private ComboBox cboSeq { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._cboSeq; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._cboSeq != null) { this._cboSeq.SelectedIndexChanged -= this.cboSeq_SelectedIndexChanged; } this._cboSeq = value; if (this._cboSeq != null) { this._cboSeq.SelectedIndexChanged += this.cboSeq_SelectedIndexChanged; } } }
        private DateTimePicker _dtpStart; private DateTimePicker dtpStart { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._dtpStart; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._dtpStart = value; } }
        private DateTimePicker _dtpEnd; private DateTimePicker dtpEnd { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._dtpEnd; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._dtpEnd = value; } }
        private Label _lblJPCD; private Label lblJPCD { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._lblJPCD; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._lblJPCD = value; } }
        /// <summary>
        /// KeyDown on the entry box drives AddRowFromJepum for Enter and F1.
        /// </summary>
        private TextBox _txtJEPUM; private TextBox txtJEPUM { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtJEPUM; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtJEPUM != null) { this._txtJEPUM.KeyDown -= this.txtJEPUM_KeyDown; } this._txtJEPUM = value; if (this._txtJEPUM != null) { this._txtJEPUM.KeyDown += this.txtJEPUM_KeyDown; } } }
        private TextBox _txtUNIT; private TextBox txtUNIT { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtUNIT; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._txtUNIT = value; } }
        private TextBox _txtDANWI; private TextBox txtDANWI { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtDANWI; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._txtDANWI = value; } }
        private ComboBox _cboDANGB; private ComboBox cboDANGB { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._cboDANGB; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._cboDANGB = value; } }
        /// <summary>
        /// Leave on both price boxes pushes the typed value into the current grid row through
        /// ApplyPanelToRow.
        /// </summary>
        private TextBox _txtIbEaGa; private TextBox txtIbEaGa { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtIbEaGa; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtIbEaGa != null) { this._txtIbEaGa.Leave -= this.txtIbEaGa_Leave; } this._txtIbEaGa = value; if (this._txtIbEaGa != null) { this._txtIbEaGa.Leave += this.txtIbEaGa_Leave; } } }
        private TextBox _txtEAGA; private TextBox txtEAGA { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtEAGA; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtEAGA != null) { this._txtEAGA.Leave -= this.txtEAGA_Leave; } this._txtEAGA = value; if (this._txtEAGA != null) { this._txtEAGA.Leave += this.txtEAGA_Leave; } } }
        private Button _btnAddRow; private Button btnAddRow { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnAddRow; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnAddRow != null) { this._btnAddRow.Click -= this.btnAddRow_Click; } this._btnAddRow = value; if (this._btnAddRow != null) { this._btnAddRow.Click += this.btnAddRow_Click; } } }
        /// <summary>
        /// CurrentCellChanged copies the current row into the panel boxes.
        /// </summary>
        private DataGridView _dgv; private DataGridView dgv { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._dgv; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._dgv != null) { this._dgv.CurrentCellChanged -= this.dgv_CurrentCellChanged; } this._dgv = value; if (this._dgv != null) { this._dgv.CurrentCellChanged += this.dgv_CurrentCellChanged; } } }
        /// <summary>
        /// lblStatus is the status-bar text that search, new, save, delete and add all write to.
        /// </summary>
        private StatusStrip stBar; private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// base.Dispose sits in the finally block, so it still runs if disposing the container
        /// throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components 는 Designer 호환용 멤버로 항상 null — null 채로 남아있어도
                // Container.Dispose 호출하면 안 됨 (NRE 발생). 우리는 폼 필드 직접 Dispose 안 함.
                if (disposing && components != null) { components.Dispose(); }
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        /// <summary>
        /// All controls are created and laid out between SuspendLayout and ResumeLayout, so docking
        /// is computed once at the end instead of after every addition.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            this.tsMain = new ToolStrip();
            this.btnSearch = new ToolStripButton();
            this.btnNew = new ToolStripButton();
            this.btnSave = new ToolStripButton();
            this.btnDelete = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.btnExcel = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose = new ToolStripButton();
            this.pnlSearch = new Panel();
            this.cboEvent = new ComboBox();
            this.cboSeq = new ComboBox();
            this.dtpStart = new DateTimePicker();
            this.dtpEnd = new DateTimePicker();
            this.lblJPCD = new Label();
            this.txtJEPUM = new TextBox();
            this.txtUNIT = new TextBox();
            this.txtDANWI = new TextBox();
            this.cboDANGB = new ComboBox();
            this.txtIbEaGa = new TextBox();
            this.txtEAGA = new TextBox();
            this.btnAddRow = new Button();
            this.dgv = new DataGridView();
            this.stBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();
            this.SuspendLayout();
            // 
            // base
            // 
            this.Text = "행사등록";
            // The same identifier is passed to RemoveMenuTab when the form closes.
            this.Tag = "FRMDN0025";
            this.BackColor = Color.FromArgb(240, 242, 248);
            // RestoreSettings also raises any stored width or height to this minimum.
            this.MinimumSize = new Size(1000, 640);
            this.KeyPreview = true;
            this.ImeMode = ImeMode.Hangul;
            this.WindowState = FormWindowState.Normal;
            // Starting size only. RestoreSettings replaces it with the stored bounds whenever the
            // registry key exists.
            this.Size = new Size(1200, 720);
            // 
            // tsMain
            // 
            this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.Padding = new Padding(2, 0, 0, 0);
            this.tsMain.ImageScalingSize = new Size(20, 20);
            this.tsMain.Renderer = new DarkRenderer();
            // 
            ToolBarHelper.SetTsBtn(this.btnSearch, "조회(F6)", this.DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(this.btnNew, "입력(F7)", this.DrawIcon_New(), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(this.btnSave, "저장(F8)", this.DrawIcon_Save(), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(this.btnDelete, "삭제(F11)", this.DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(this.btnPrint, "인쇄(F9)", this.DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(this.btnExcel, "엑셀(F10)", this.DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            // The setup button reuses the print icon.
            ToolBarHelper.SetTsBtn(this.btnPrintSetup, "설정(F12)", this.DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(this.btnClose, "종료(ESC)", this.DrawIcon_Close(), ToolBarHelper.TbColorClose);
            // Separators split the strip into four groups: search; new, save and delete; print,
            // setup and Excel; and close.
            this.tsMain.Items.AddRange(new ToolStripItem[] { this.btnSearch, new ToolStripSeparator(), this.btnNew, this.btnSave, this.btnDelete, new ToolStripSeparator(), this.btnPrint, this.btnPrintSetup, this.btnExcel, new ToolStripSeparator(), this.btnClose });
            this.pnlSearch.Dock = DockStyle.Top;
            // The height fits two bands of controls. Captions sit at y 1 and 64, and the inputs
            // under them at y 23 and 88.
            this.pnlSearch.Height = 118;
            this.pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            this.pnlSearch.Padding = new Padding(4);

            var hf = new Font("굴림", 9F, FontStyle.Bold);
            var bf = new Font("굴림", 10F, FontStyle.Bold);
            // 실버그레이 라벨 배경
            var hdrBack = Color.FromArgb(214, 219, 227);
            // Builds a 22-pixel-high caption from text, x, y and width. Each caption is placed
            // directly over its input, which starts 22 pixels lower. For example, hdr at (8, 1)
            // with width 220 covers cboEvent at (8, 23), which is also 220 wide.
            Func<string, int, int, int, Label> hdr = (t, hx, yhdr, hw) => new Label()
            {
                Text = t,
                Location = new Point(hx, yhdr),
                Size = new Size(hw, 22),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = hf,
                ForeColor = Color.FromArgb(50, 60, 80),
                BackColor = hdrBack,
                BorderStyle = BorderStyle.FixedSingle
            };

            Label lEventLbl = hdr("행사명", 8, 1, 220);
            this.cboEvent.Location = new Point(8, 23); this.cboEvent.Size = new Size(220, 24);
            this.cboEvent.Font = bf;
            // The top band is laid edge to edge: event name spans x 8 to 228, sequence 228 to 288,
            // and period 288 to 550.
            Label lSeqLbl = hdr("번호", 228, 1, 60);
            this.cboSeq.Location = new Point(228, 23); this.cboSeq.Size = new Size(60, 24);
            this.cboSeq.Font = bf;
            Label lPeriodLbl = hdr("행사기간", 288, 1, 262);
            this.dtpStart.Location = new Point(288, 23); this.dtpStart.Size = new Size(120, 24);
            this.dtpStart.Format = DateTimePickerFormat.Custom; this.dtpStart.CustomFormat = "yyyy-MM-dd";
            this.dtpStart.Font = bf;
            // Start date (288 to 408), the tilde (408 to 430) and end date (430 to 550) fill
            // exactly the 262-pixel period caption, since 288 + 262 = 550.
            Label l3 = new Label() { Text = "~", Location = new Point(408, 23), Size = new Size(22, 24), TextAlign = ContentAlignment.MiddleCenter, Font = bf };
            this.dtpEnd.Location = new Point(430, 23); this.dtpEnd.Size = new Size(120, 24);
            this.dtpEnd.Format = DateTimePickerFormat.Custom; this.dtpEnd.CustomFormat = "yyyy-MM-dd";
            this.dtpEnd.Font = bf;

            // This 272-pixel caption spans three controls: the entry box (8 to 188), the code
            // label (188 to 252) and the add button (252 to 280), since 8 + 272 = 280.
            Label lPumBoxLbl = hdr("상품(입력)", 8, 64, 272);
            // Shows the code in cell 1 of the current grid row. Only dgv_CurrentCellChanged sets
            // it.
            this.lblJPCD.Text = ""; this.lblJPCD.Location = new Point(188, 88); this.lblJPCD.Size = new Size(64, 24);
            this.lblJPCD.TextAlign = ContentAlignment.MiddleCenter; this.lblJPCD.BorderStyle = BorderStyle.Fixed3D;
            this.lblJPCD.BackColor = Color.FromArgb(224, 224, 224); this.lblJPCD.Font = bf;
            this.txtJEPUM.Location = new Point(8, 88); this.txtJEPUM.Size = new Size(180, 24);
            this.txtJEPUM.Font = bf; this.txtJEPUM.BackColor = Color.White;
            this.txtJEPUM.ImeMode = ImeMode.Hangul;
            // + 초록 추가버튼 — 행추가
            Button bAdd = this.btnAddRow;
            bAdd.Text = "+";
            bAdd.Location = new Point(252, 87); bAdd.Size = new Size(28, 26);
            bAdd.Font = new Font("굴림", 12F, FontStyle.Bold);
            bAdd.FlatStyle = FlatStyle.Flat; bAdd.BackColor = Color.FromArgb(40, 140, 60); bAdd.ForeColor = Color.White;
            Label lUnitLbl = hdr("단위", 280, 64, 70);
            this.txtUNIT.Location = new Point(280, 88); this.txtUNIT.Size = new Size(70, 24);
            // Read-only and out of the tab order. It is filled only from cell 3 of the current
            // row, and txtDANWI below likewise from cell 4.
            this.txtUNIT.ReadOnly = true; this.txtUNIT.BackColor = Color.FromArgb(224, 224, 224); this.txtUNIT.Font = bf; this.txtUNIT.TabStop = false;
            Label l5 = hdr("구분", 350, 64, 50);
            this.txtDANWI.Location = new Point(350, 88); this.txtDANWI.Size = new Size(50, 24);
            this.txtDANWI.ReadOnly = true; this.txtDANWI.BackColor = Color.FromArgb(224, 224, 224); this.txtDANWI.Font = bf; this.txtDANWI.TabStop = false;
            Label l6 = hdr("단가구분", 400, 64, 70);
            this.cboDANGB.Location = new Point(400, 88); this.cboDANGB.Size = new Size(70, 24);
            // DropDownList limits the text to the letters LoadDanGb adds. ProDangaSearch builds a
            // WJ020 column name from that letter.
            this.cboDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboDANGB.Font = bf;
            Label lIbEaGaLbl = hdr("매입EA", 470, 64, 90);
            this.txtIbEaGa.Location = new Point(470, 88); this.txtIbEaGa.Size = new Size(90, 24);
            this.txtIbEaGa.Font = bf; this.txtIbEaGa.BackColor = Color.White;
            // Right-aligned numeric entry. Its Leave handler reformats the value and stores it in
            // cell 5, and txtEAGA does the same for cell 6.
            this.txtIbEaGa.TextAlign = HorizontalAlignment.Right;
            Label lEaGaLbl = hdr("매출EA", 560, 64, 90);
            this.txtEAGA.Location = new Point(560, 88); this.txtEAGA.Size = new Size(90, 24);
            this.txtEAGA.Font = bf; this.txtEAGA.BackColor = Color.White;
            this.txtEAGA.TextAlign = HorizontalAlignment.Right;

            // The captions are locals, so the panel's control collection is the only thing that
            // keeps them.
            this.pnlSearch.Controls.AddRange(new Control[] {
                lEventLbl, this.cboEvent, lSeqLbl, this.cboSeq,
                lPeriodLbl, this.dtpStart, l3, this.dtpEnd,
                lPumBoxLbl, this.lblJPCD, this.txtJEPUM, this.btnAddRow,
                lUnitLbl, this.txtUNIT,
                l5, this.txtDANWI,
                l6, this.cboDANGB,
                lIbEaGaLbl, this.txtIbEaGa,
                lEaGaLbl, this.txtEAGA
            });

            this.dgv.Dock = DockStyle.Fill;
            this.dgv.BackgroundColor = Color.White;
            this.dgv.BorderStyle = BorderStyle.None;
            this.dgv.RowHeadersVisible = false;
            // Rows come only from ProSearch and AddRowFromJepum. The user cannot add or delete
            // rows directly in the grid.
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AllowUserToDeleteRows = false;
            this.dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
            this.dgv.GridColor = Color.FromArgb(210, 215, 230);
            this.dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            // None keeps every column at its set or restored width instead of stretching to fill
            // the grid.
            this.dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.dgv.EnableHeadersVisualStyles = false;
            this.dgv.ColumnHeadersHeight = 28;
            this.dgv.RowTemplate.Height = 24;
            var hdrs = this.dgv.ColumnHeadersDefaultCellStyle;
            hdrs.BackColor = Color.FromArgb(51, 68, 100); hdrs.ForeColor = Color.White; hdrs.Font = new Font("굴림", 10F, FontStyle.Bold); hdrs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            this.dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224); this.dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
            // Column order fixes the cell indexes used everywhere else. Cell 0 holds the running
            // number, and cells 1 to 6 receive jpcd, jpnm, unit, danwi and the two prices from
            // ProSearch and AddRowFromJepum. Only the two price columns are editable.
            this.dgv.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("No",     40,   DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("품번",  110,  DataGridViewContentAlignment.MiddleLeft,  true),
                ColTxt("품명",  260,  DataGridViewContentAlignment.MiddleLeft,  true),
                ColTxt("규격",  120,  DataGridViewContentAlignment.MiddleLeft,  true),
                ColTxt("단위",   60,  DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("매입EA", 100, DataGridViewContentAlignment.MiddleRight, false),
                ColTxt("매출EA", 100, DataGridViewContentAlignment.MiddleRight, false)
            });
            this.stBar.BackColor = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(lblStatus);
            // WinForms docks children from the last added to the first. The status strip therefore
            // takes the bottom, the toolbar the top, the panel the band under the toolbar, and the
            // grid whatever remains.
            this.Controls.Add(this.dgv);      // Fill 먼저
            this.Controls.Add(this.pnlSearch); // Top
            this.Controls.Add(this.tsMain);    // Top (stBar보다 위에 — 이중 도킹 순서 보장)
            this.Controls.Add(this.stBar);     // 최하단도크
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds a fixed-width text column that cannot be sorted. Rows stay in the order they were
        /// loaded or added, and ProSave turns that order into the line counter.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align, bool readOnlyCol)
        {
            var c = new DataGridViewTextBoxColumn();
            c.HeaderText = header;
            c.ReadOnly = readOnlyCol;
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.Width = width;
            // A user cannot drag a column narrower than 30 pixels. RestoreSettings separately
            // ignores stored widths of 10 or less.
            c.MinimumWidth = 30;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            c.DefaultCellStyle = new DataGridViewCellStyle() { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            return c;
        }

        // ── 아이콘 헬퍼 ───────────────────────────────────────
        private Image DrawIcon_Search()
        {
            // Every icon helper draws white strokes on a transparent 16x16 bitmap. It disposes
            // only the Graphics and returns the bitmap for the toolbar button to use.
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                // A circle from (1,1) to (10,10) with a handle running from (9,9) to (14,14).
                using (var p = new Pen(Color.White, 2f)) { g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14); }
            }
            return bmp;
        }

        private Image DrawIcon_New()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                // A plus sign: one vertical and one horizontal stroke crossing at (8,8).
                using (var p = new Pen(Color.White, 2f)) { g.DrawLine(p, 8, 2, 8, 14); g.DrawLine(p, 2, 8, 14, 8); }
            }
            return bmp;
        }

        private Image DrawIcon_Save()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using (var p = new Pen(Color.White, 1.5f))
                {
                    // An outer square with a shutter notch at the top and a label rectangle at the
                    // bottom.
                    g.DrawRectangle(p, 2, 2, 11, 11);
                    g.DrawLine(p, 5, 2, 5, 6);
                    g.DrawLine(p, 10, 2, 10, 6);
                    g.DrawLine(p, 5, 6, 10, 6);
                    g.DrawRectangle(p, 4, 9, 7, 4);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Delete()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                // Two crossing diagonals.
                using (var p = new Pen(Color.White, 2f)) { g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); }
            }
            return bmp;
        }

        private Image DrawIcon_Print()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using (var p = new Pen(Color.White, 1.5f))
                {
                    // Three stacked rectangles: a sheet at the top, the body, and a sheet coming
                    // out below.
                    g.DrawRectangle(p, 3, 2, 9, 4);
                    g.DrawRectangle(p, 1, 6, 13, 6);
                    g.DrawRectangle(p, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Excel()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                // The same two crossing diagonals as the delete icon.
                using (var p = new Pen(Color.White, 2f)) { g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); }
            }
            return bmp;
        }

        private Image DrawIcon_Close()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                // The same two crossing diagonals again.
                using (var p = new Pen(Color.White, 2f)) { g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); }
            }
            return bmp;
        }
        // ── 로드 / 셋업 ───────────────────────────────────────
        private void frmDN0025_Load(object? sender, EventArgs e)
        {
            // Permissions are applied before anything else. The event list is not loaded here but
            // in Shown.
            ApplyMenuPermission();
            RestoreSettings();
            LoadDanGb();
        }

        private void frmDN0025_Shown(object? sender, EventArgs e)
        {
            // The flag is set before LoadEventCombos. Selecting the first event there fires the
            // combo handler, and ProSearch fills the grid as the form appears.
            AppFontManager.Apply(this);
            _formShown = true;
            LoadEventCombos();
        }

        private void frmDN0025_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized window's bounds are not saved. The close then removes this form's tab
            // from the MDI parent when that parent is a frmMain.
            if (this.WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN0025");
        }

        private void frmDN0025_Resize(object? sender, EventArgs e)
        {
            // Ignores the resizes caused by construction and RestoreSettings, as well as
            // minimizing. Every other resize rewrites all settings.
            if (!_formShown) return;
            if (this.WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // ── regedit 저장/복원 ──────────
        private void SaveAllSettings()
        {
            // Writes every value as a DWORD, and rewrites all of them on each call. Column widths
            // are keyed by index, so the seven columns use COL_W_0 to COL_W_6. Failures are logged
            // only.
            try
            {
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                rk.SetValue("FORM_LEFT",   this.Left,        RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    this.Top,         RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  this.Width,       RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", this.Height,      RegistryValueKind.DWord);
                // Stored as the enum's integer value. RestoreSettings treats 2 as maximized.
                rk.SetValue("FORM_STATE",  (int)this.WindowState, RegistryValueKind.DWord);
                for (int i = 0; i < this.dgv.Columns.Count; i++)
                    rk.SetValue($"COL_W_{i}", this.dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0025.SaveAllSettings", ex); }
        }

        /// <summary>
        /// Does nothing if the key is missing, which leaves the designer size in place. For
        /// example, a stored width of 800 is raised to 1000, and a stored left of 1800 on a
        /// 1920-wide working area exceeds 1720 and is reset to 60. Failures are logged only.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                int w = RegGetInt(rk, "FORM_WIDTH",  1100);
                int h = RegGetInt(rk, "FORM_HEIGHT", 700);
                int l = RegGetInt(rk, "FORM_LEFT",   60);
                int t = RegGetInt(rk, "FORM_TOP",    60);
                w = Math.Max(w, this.MinimumSize.Width);
                h = Math.Max(h, this.MinimumSize.Height);
                var wa = Screen.PrimaryScreen!.WorkingArea;
                if (l < 0 || l > wa.Width  - 200) l = 60;
                if (t < 0 || t > wa.Height - 200) t = 60;
                this.SetBounds(l, t, w, h);
                // Only the stored value 2 restores a maximized window. Any other value gives
                // Normal.
                this.WindowState = (RegGetInt(rk, "FORM_STATE", 0) == 2) ? FormWindowState.Maximized : FormWindowState.Normal;
                // Widths are restored only if the first column's key exists. Missing keys read as
                // 0, and any value of 10 or less keeps that column's built-in width.
                if (rk.GetValue("COL_W_0") != null)
                {
                    this.dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int i = 0; i < this.dgv.Columns.Count; i++)
                    {
                        int cw = RegGetInt(rk, $"COL_W_{i}", 0);
                        if (cw > 10) dgv.Columns[i].Width = cw;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0025.RestoreSettings", ex); }
        }

        /// <summary>
        /// Parses the value's string form, so both DWORD and string entries are read. A missing or
        /// non-numeric entry returns the default.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            object? v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int n) ? n : defaultVal;
        }

        // ── 툴바 헬퍼 ─────────────────────────────────────────
        private void ApplyMenuPermission()
        {
            try
            {
                // Reads one use_key string for this business code, permission employee and program
                // id. A missing row or a failed query leaves every button visible.
                string useKey = "";
                using (var conn = DbHelper.GetMainConnection())
                {
                    const string sql =
                        @"SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog";
                    useKey = conn.QueryFirstOrDefault<string>(sql,
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0025" }) ?? "";
                }
                if (string.IsNullOrEmpty(useKey)) return;
                // Each flag position controls a button: 1 search, 2 new, 3 save, 4 delete, 5 print
                // and setup, 6 Excel. For example, "110101" hides save, print and setup, and shows
                // the rest.
                btnSearch.Visible   = GetBit(useKey, 1);
                btnNew.Visible      = GetBit(useKey, 2);
                btnSave.Visible     = GetBit(useKey, 3);
                btnDelete.Visible   = GetBit(useKey, 4);
                btnPrint.Visible    = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible    = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0025.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// A missing key or a position past the key's end counts as allowed. Any character other
        /// than '0' allows too, so "1" and "Y" both show the button.
        /// </summary>
        private static bool GetBit(string? useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        // ── 콤보 채우기 ───────────────────────────────────────
        private void LoadDanGb()
        {
            // Eight price classes A to H. Index 0 selects A, which is also ProDangaSearch's
            // fallback for empty text.
            cboDANGB.Items.Clear();
            foreach (var s in new[] { "A", "B", "C", "D", "E", "F", "G", "H" }) cboDANGB.Items.Add(s);
            cboDANGB.SelectedIndex = 0;
        }

        private void LoadEventCombos()
        {
            try
            {
                // Loads the events of the current business code, newest sequence first. Both
                // combos are filled in the same loop, so item i of each is the same event; the two
                // handlers depend on this when they copy the index across.
                List<EventRow> rows;
                using (var conn = DbHelper.GetMainConnection())
                {
                    const string sql =
                        @"SELECT seq_025 AS seq, event_025 AS nm FROM WJ025
                          WHERE saup_025=@SP ORDER BY seq_025 DESC";
                    rows = conn.Query<EventRow>(sql, new { SP = AppGlobals.SaupCd }).AsList();
                }
                // Suppression stops the handlers firing while the lists are cleared and refilled.
                _suppressEventSync = true;
                cboEvent.Items.Clear();
                cboSeq.Items.Clear();
                foreach (var r in rows)
                {
                    cboEvent.Items.Add(r.nm);
                    cboSeq.Items.Add(r.seq.ToString());
                }
                _suppressEventSync = false;
                // The flag is already cleared, so this selection runs the handler normally and
                // ProSearch loads the newest event. An empty list leaves nothing selected and the
                // grid untouched.
                if (cboEvent.Items.Count > 0) cboEvent.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0025.LoadEventCombos", ex); }
        }

        /// <summary>
        /// Copies the index to cboSeq with suppression on, so cboSeq's handler returns early, then
        /// searches once. An index of -1 is copied as -1.
        /// </summary>
        private void cboEvent_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_suppressEventSync) return;
            _suppressEventSync = true;
            try { cboSeq.SelectedIndex = cboEvent.SelectedIndex; }
            finally { _suppressEventSync = false; }
            ProSearch();
        }

        /// <summary>
        /// Mirror of the event handler, with the roles of the two combos swapped.
        /// </summary>
        private void cboSeq_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_suppressEventSync) return;
            _suppressEventSync = true;
            try { cboEvent.SelectedIndex = cboSeq.SelectedIndex; }
            finally { _suppressEventSync = false; }
            ProSearch();
        }

        // ── 조회 / 신규 / 저장 / 삭제 ────────────────────────
        private void ProSearch()
        {
            // The sequence is read from cboSeq's text. A non-numeric or non-positive value returns
            // before the grid is cleared.
            if (!int.TryParse(cboSeq.Text, out int seq) || seq <= 0) return;
            try
            {
                dgv.Rows.Clear();
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The header query updates the date pickers when a row exists. The LEFT JOIN
                    // keeps lines whose code has no WJ020 row, which then show blank name, unit
                    // and danwi.
                    var head = conn.QueryFirstOrDefault(
                        @"SELECT stymd_025, edymd_025 FROM WJ025 WHERE saup_025=@SP AND seq_025 = @S",
                        new { SP = AppGlobals.SaupCd, S = seq });
                    if (head != null)
                    {
                        // Dapper's dynamic rows can be read as a dictionary keyed by column name.
                        var d = (IDictionary<string, object>)head;
                        SetDateFromYmd(dtpStart, SafeStr(d, "stymd_025"));
                        SetDateFromYmd(dtpEnd,   SafeStr(d, "edymd_025"));
                    }
                    const string sqlD =
                        @"SELECT t.jpcd_026 AS jpcd, j.jpnm_020 AS jpnm,
                                 j.unit_020 AS unit, j.danwi_020 AS danwi,
                                 t.ibeaga_026 AS ibeaga, t.sleaga_026 AS sleaga
                            FROM WJ026 t
                            LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_026
                           WHERE t.saup_026=@SP AND t.seq_026 = @S
                           ORDER BY j.jpnm_020, t.cnt_026";
                    var rows = conn.Query<DetailRow>(sqlD, new { SP = AppGlobals.SaupCd, S = seq }).AsList();
                    // The No column is renumbered from 1 in query order (name, then cnt), not
                    // taken from cnt_026.
                    int no = 0;
                    foreach (var r in rows)
                    {
                        no++;
                        int ri = dgv.Rows.Add(
                            no,
                            r.jpcd, r.jpnm, r.unit, r.danwi,
                            FmtN(r.ibeaga),
                            FmtN(r.sleaga)
                        );
                        dgv.Rows[ri].Tag = r.jpcd;
                    }
                }
                // The count is formatted with digit grouping, for example 1,234.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0025.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Expects yyyyMMdd, the format ProSave writes. Empty or short text gives today. A part
        /// that fails TryParse stays 0, and an out-of-range month such as 13 makes the DateTime
        /// constructor throw; both end at today.
        /// </summary>
        private static void SetDateFromYmd(DateTimePicker dtp, string ymd)
        {
            if (string.IsNullOrEmpty(ymd) || ymd.Length < 8) { dtp.Value = DateTime.Today; return; }
            int.TryParse(ymd.Substring(0, 4), out int y);
            int.TryParse(ymd.Substring(4, 2), out int mo);
            int.TryParse(ymd.Substring(6, 2), out int d);
            try { dtp.Value = new DateTime(y, mo, d); }
            catch { dtp.Value = DateTime.Today; }
        }

        /// <summary>
        /// A missing key, null or DBNull gives an empty string. Any other value is converted to
        /// text and trimmed.
        /// </summary>
        private static string SafeStr(IDictionary<string, object> d, string key)
        {
            object? v = null;
            if (!d.TryGetValue(key, out v) || v == null || v == DBNull.Value) return "";
            return v.ToString()!.Trim();
        }

        /// <summary>
        /// Null and zero both show as blank. Any other value gets grouped digits and no decimals,
        /// for example 1234 as "1,234" in a culture that groups with commas.
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (!v.HasValue || v.Value == 0m) return "";
            return v.Value.ToString("N0");
        }

        /// <summary>
        /// The inverse of FmtN. Commas are stripped, so "1,234" gives 1234, and blank or
        /// unparseable text gives 0.
        /// </summary>
        private static decimal ParseDec(object? v)
        {
            if (v == null) return 0m;
            var s = v.ToString()!.Replace(",", "").Trim();
            return decimal.TryParse(s, out var d) ? d : 0m;
        }

        private void ProNew()
        {
            try
            {
                int nextSeq;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The next number is the maximum over the whole WJ025 table, with no
                    // business-code filter, plus one. An empty table gives 1.
                    nextSeq = conn.ExecuteScalar<int?>("SELECT ISNULL(MAX(seq_025), 0) + 1 FROM WJ025") ?? 1;
                }
                _suppressEventSync = true;
                cboEvent.SelectedIndex = -1; cboSeq.SelectedIndex = -1; // Mono keeps the old selection's text when an item is inserted before it
                // A placeholder is inserted at index 0 in both lists, which keeps them parallel.
                // Nothing is stored until ProSave.
                cboEvent.Items.Insert(0, "(신규 행사)");
                cboSeq.Items.Insert(0, nextSeq.ToString());
                // Suppression is still on, so selecting the placeholder does not trigger a search
                // of the unsaved sequence.
                cboEvent.SelectedIndex = 0;
                cboSeq.SelectedIndex = 0;
                _suppressEventSync = false;
                // The placeholder text is selected so typing replaces it. ProSave stores
                // cboEvent.Text as the name, so an unchanged placeholder would be saved as typed.
                cboEvent.Focus();
                cboEvent.SelectAll();
                dtpStart.Value = DateTime.Today;
                // A new event starts today and ends one month later.
                dtpEnd.Value   = DateTime.Today.AddMonths(1);
                dgv.Rows.Clear();
                lblStatus.Text = $"  신규 행사 — seq {nextSeq}";
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0025.ProNew", ex); }
        }

        private void ProSave()
        {
            // EndEdit commits any in-progress cell edit first. If a price box still has focus, as
            // when saving with F8, its Leave has not run yet, so its value is pushed into the row
            // now.
            dgv.EndEdit();
            if (!_syncing && (txtIbEaGa.Focused || txtEAGA.Focused)) ApplyPanelToRow();
            if (!int.TryParse(cboSeq.Text, out int seq) || seq <= 0)
            {
                MessageBox.Show("행사 번호가 올바르지 않습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string nm = cboEvent.Text.Trim();
            if (nm.Length == 0)
            {
                MessageBox.Show("행사명을 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                cboEvent.Focus();
                return;
            }
            // Dates are stored as yyyyMMdd text, the format SetDateFromYmd reads back.
            string st = dtpStart.Value.ToString("yyyyMMdd");
            string ed = dtpEnd.Value.ToString("yyyyMMdd");
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (var conn = DbHelper.GetMainConnection())
                {
                    const string sqlUpd =
                        @"UPDATE WJ025 SET stymd_025 = @St, edymd_025 = @Ed, event_025 = @Nm,
                                            sys_user = @U, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20)
                          WHERE saup_025=@SP AND seq_025 = @S";
                    // Tries an update first. If no header row matched, the insert below creates
                    // one, stamping insert and update time with the same style-20 timestamp.
                    int n = conn.Execute(sqlUpd, new { St = st, Ed = ed, Nm = nm, SP = AppGlobals.SaupCd, S = seq, U = AppGlobals.EmpCd });
                    if (n == 0)
                    {
                        const string sqlIns =
                            @"INSERT INTO WJ025 (seq_025, stymd_025, edymd_025, event_025, saup_025,
                                                  sys_user, sys_insert, sys_update)
                              VALUES (@S, @St, @Ed, @Nm, @Saup, @U,
                                      CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))";
                        conn.Execute(sqlIns, new { S = seq, St = st, Ed = ed, Nm = nm, Saup = AppGlobals.SaupCd, U = AppGlobals.EmpCd });
                    }
                    // 상세 — 헤더별 전체 삭제 후 재삽입
                    const string sqlDel = @"DELETE FROM WJ026 WHERE saup_026=@SP AND seq_026 = @S";
                    // Detail lines are replaced rather than merged. All WJ026 rows for this event
                    // are deleted, then one row is written per grid row, so rows removed from the
                    // grid disappear from the table. The delete and inserts run in one
                    // transaction, so a failure keeps the earlier rows.
                    if (conn.State != ConnectionState.Open) conn.Open();
                    using var tx = conn.BeginTransaction();
                    conn.Execute(sqlDel, new { SP = AppGlobals.SaupCd, S = seq }, tx);
                    int srcN = 0;
                    // Rows with no code in cell 1 are skipped. cnt_026 still takes the grid
                    // position, so if row 2 were skipped the saved lines would carry 1 and 3.
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        var row = dgv.Rows[i];
                        string jpcd = row.Cells[1].Value?.ToString() ?? "";
                        if (string.IsNullOrEmpty(jpcd)) continue;
                        // Prices are read from the formatted cell text. Blank cells save as 0.
                        decimal ibeaga = ParseDec(row.Cells[5].Value);
                        decimal sleaga = ParseDec(row.Cells[6].Value);
                        const string sqlDetSave =
                            @"INSERT INTO WJ026 (seq_026, cnt_026, stymd_026, edymd_026, jpcd_026, saup_026,
                                                  ibeaga_026, sleaga_026, sys_user, sys_insert, sys_update)
                              VALUES (@S, @Cnt, @St, @Ed, @J, @Saup, @Ib, @Sl, @U,
                                      CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))";
                        // Each line also receives the header's start and end dates.
                        conn.Execute(sqlDetSave, new
                        {
                            S = seq, Cnt = i + 1, St = st, Ed = ed,
                            J = jpcd, Saup = AppGlobals.SaupCd,
                            Ib = ibeaga, Sl = sleaga,
                            U = AppGlobals.EmpCd
                        }, tx);
                        srcN++;
                    }
                    tx.Commit();
                    lblStatus.Text = $"  저장 완료 — 행사 seq {seq}, {srcN}건";
                }
                // The reload selects index 0, the highest sequence, which may be a different event
                // from the one just saved.
                MessageBox.Show("저장 완료.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                LoadEventCombos();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0025.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void ProDelete()
        {
            if (!int.TryParse(cboSeq.Text, out int seq) || seq <= 0) return;
            // Nothing happens unless Yes is chosen, and No is the default button.
            if (DeleteConfirm.Show($"행사 [{cboEvent.Text}] (seq {seq}) 를 삭제하시겠습니까?",
                this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The detail lines are removed first, then the header.
                    conn.Execute("DELETE FROM WJ026 WHERE saup_026=@SP AND seq_026 = @S", new { SP = AppGlobals.SaupCd, S = seq });
                    conn.Execute("DELETE FROM WJ025 WHERE saup_025=@SP AND seq_025 = @S", new { SP = AppGlobals.SaupCd, S = seq });
                }
                lblStatus.Text = $"  삭제 완료 — seq {seq}";
                // The grid is cleared first. LoadEventCombos may then select another event and
                // fill the grid with its rows.
                dgv.Rows.Clear();
                LoadEventCombos();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0025.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string BuildReportCondition()
        {
            // An empty event name gives an empty condition. Otherwise the print and Excel helpers
            // get one bracketed line with the event name and both dates.
            if (string.IsNullOrEmpty(cboEvent.Text)) return "";
            return $"[ 행사: {cboEvent.Text}   기간: {dtpStart.Value:yyyy-MM-dd} ~ {dtpEnd.Value:yyyy-MM-dd} ]";
        }

        // ── 상품 조회 ─────────────────────────────────────────
        private void ProDangaSearch(string jpcd, ref decimal ibea, ref decimal slea)
        {
            // Both prices are reset before anything else. Any failure is logged and leaves
            // whatever was found so far, possibly zero.
            ibea = 0m; slea = 0m;
            int seq = 0; int.TryParse(cboSeq.Text, out seq);
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // 행사가
                    if (seq > 0)
                    {
                        var r = conn.QueryFirstOrDefault(
                            @"SELECT TOP 1 ibeaga_026 AS I, sleaga_026 AS S
                              FROM WJ026 WHERE saup_026=@SP AND seq_026 = @Sq AND jpcd_026 = @J",
                            new { SP = AppGlobals.SaupCd, Sq = seq, J = jpcd });
                        if (r != null)
                        {
                            var d = (IDictionary<string, object>)r;
                            ibea = ToDec(d["I"]); slea = ToDec(d["S"]);
                        }
                    }
                    // 행사가 없으면 표준가 (DANGB 단가구분 적용)
                    if (ibea == 0m && slea == 0m)
                    {
                        string gb = (cboDANGB.Text ?? "A").ToUpperInvariant().Trim();
                        if (gb.Length == 0) gb = "A";
                        // The price-class letter is lowercased into the column name, so "C" reads
                        // eagac_020 from WJ020.
                        char c = char.ToLowerInvariant(gb[0]);
                        string eagaCol = $"eaga{c}_020";
                        var r2 = conn.QueryFirstOrDefault(
                            $"SELECT {eagaCol} AS S FROM WJ020 WHERE jpcd_020 = @J",
                            new { J = jpcd });
                        if (r2 != null)
                        {
                            var d2 = (IDictionary<string, object>)r2;
                            slea = ToDec(d2["S"]);
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0025.ProDangaSearch", ex); }
        }

        /// <summary>
        /// Like ParseDec but also maps DBNull to 0, and does not strip commas.
        /// </summary>
        private static decimal ToDec(object? v)
        {
            if (v == null || v == DBNull.Value) return 0m;
            return decimal.TryParse(v.ToString(), out var d) ? d : 0m;
        }

        /// <summary>
        /// True while the grid-to-panel copy or the panel-to-grid write runs. The Leave handlers
        /// and ProSave check it, so the handlers' own Text assignments cannot start another write.
        /// </summary>
        private bool _syncing;

        private void dgv_CurrentCellChanged(object? sender, EventArgs e)
        {
            // A null current row, such as after Rows.Clear, leaves the panel as it was.
            if (_syncing || dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
            _syncing = true;
            try
            {
                var row = dgv.CurrentRow;
                lblJPCD.Text        = row.Cells[1].Value?.ToString() ?? "";
                txtJEPUM.Text       = row.Cells[2].Value?.ToString() ?? "";
                txtUNIT.Text        = row.Cells[3].Value?.ToString() ?? "";
                txtDANWI.Text       = row.Cells[4].Value?.ToString() ?? "";
                // The price boxes receive the already formatted cell text, for example "12,000".
                txtIbEaGa.Text      = row.Cells[5].Value?.ToString() ?? "";
                txtEAGA.Text        = row.Cells[6].Value?.ToString() ?? "";
            }
            finally { _syncing = false; }
        }

        private void txtIbEaGa_Leave(object? sender, EventArgs e)
        {
            // Skipped while a sync is running, so only a real focus change writes the value back.
            if (_syncing) return;
            ApplyPanelToRow();
        }

        private void txtEAGA_Leave(object? sender, EventArgs e)
        {
            if (_syncing) return;
            ApplyPanelToRow();
        }

        private void ApplyPanelToRow()
        {
            // Writes both boxes into the row that is current when focus leaves. With no current
            // row it does nothing.
            if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
            _syncing = true;
            try
            {
                var row = dgv.CurrentRow;
                decimal a = ParseDec(txtIbEaGa.Text);
                decimal b = ParseDec(txtEAGA.Text);
                // Zero, blank or unparseable input becomes a blank cell. For example, "12000"
                // becomes "12,000" and "abc" becomes blank.
                row.Cells[5].Value = a == 0m ? "" : a.ToString("N0");
                row.Cells[6].Value = b == 0m ? "" : b.ToString("N0");
                // 서식 적용된 값을 패널에도 반영
                txtIbEaGa.Text = row.Cells[5].Value?.ToString();
                txtEAGA.Text   = row.Cells[6].Value?.ToString();
            }
            finally { _syncing = false; }
        }

        private void txtJEPUM_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Suppressing the key press keeps the Enter from reaching the text box.
                e.SuppressKeyPress = true;
                AddRowFromJepum();
            }
            else if (e.KeyCode == Keys.F1)
            {
                // F1 도 Enter 와 동일하게 상품 검색 후 행추가.
                e.SuppressKeyPress = true;
                e.Handled = true;
                AddRowFromJepum();
            }
        }

        private void btnAddRow_Click(object? sender, EventArgs e)
        {
            AddRowFromJepum();
        }

        private void AddRowFromJepum()
        {
            // An empty or whitespace-only entry does nothing.
            string q = txtJEPUM.Text.Trim();
            if (q.Length == 0) return;
            try
            {
                var res = JepumSearchHelper.Search(q, "", "", "", "전체", "", this, false);
                // If the search returns nothing, the text is selected so the user can retype it.
                if (res == null) { txtJEPUM.SelectAll(); return; }
                var jpcd = res.JpCd ?? "";
                var jpnm = res.JpNm ?? "";
                var unit = res.Unit ?? "";
                var danwi = res.Danwi ?? "";
                // 중복 체크
                foreach (DataGridViewRow er in dgv.Rows)
                {
                    // A code already in the grid is not added twice. The existing row's purchase
                    // cell becomes current instead, and that reloads the panel.
                    if ((er.Cells[1].Value?.ToString() ?? "") == (jpcd ?? "")) { dgv.CurrentCell = er.Cells[5]; return; }
                }
                decimal ibea = 0m, slea = 0m;
                ProDangaSearch(jpcd, ref ibea, ref slea);
                // The new row's No is the count plus one, so with 3 rows it gets 4. Prices come
                // from ProDangaSearch, with zero shown as blank.
                int ri = dgv.Rows.Add(dgv.Rows.Count + 1, jpcd, jpnm, unit, danwi, ibea == 0m ? "" : ibea.ToString("N0"), slea == 0m ? "" : slea.ToString("N0"));
                dgv.Rows[ri].Tag = jpcd;
                // Making the purchase cell current fires dgv_CurrentCellChanged, which shows the
                // new row in the panel. The entry box is then cleared and refocused for the next
                // product.
                dgv.CurrentCell = dgv.Rows[ri].Cells[5];
                txtJEPUM.Text = "";
                txtJEPUM.Focus();
                lblStatus.Text = "  추가됨 — " + jpcd + " " + jpnm;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0025.AddRowFromJepum", ex);
                MessageBox.Show("추가 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ── 툴바 핸들러 ────────────────────────────────────────
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        /// <summary>
        /// New leaves the toolbar enabled. Nothing reaches the database until Save.
        /// </summary>
        private void btnNew_Click(object? sender, EventArgs e) => ProNew();
        private void btnSave_Click(object? sender, EventArgs e)
        {
            // The save runs only after the user confirms, the same as with F8.
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }
        private void btnDelete_Click(object? sender, EventArgs e) => ProDelete();
        /// <summary>
        /// Print and Excel both receive the grid, the form title and the one-line condition from
        /// BuildReportCondition.
        /// </summary>
        private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, this.dgv, this.Text, BuildReportCondition());
        private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, this.dgv, this.Text, BuildReportCondition());
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => this.Close();

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused control, so the keys also work inside the grid and text
            // boxes. Each function key acts only if ApplyMenuPermission left its button visible;
            // otherwise the key falls through to the base class.
            switch (keyData)
            {
                case Keys.F6:  if (btnSearch.Visible) { ProSearch();    return true; } break;
                case Keys.F7:  if (btnNew.Visible)    { ProNew();       return true; } break;
                // F8 is consumed whether or not the user confirms the save.
                case Keys.F8:  if (btnSave.Visible)
                    {
                        if (MessageBox.Show("저장 하겠습니까?", "확인",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ProSave();
                        return true;
                    } break;
                case Keys.F11: if (btnDelete.Visible) { ProDelete();    return true; } break;
                case Keys.F9:  if (btnPrint.Visible)  { GridReportHelper.PrintGrid(this, this.dgv, this.Text, BuildReportCondition()); return true; } break;
                case Keys.F10: if (btnExcel.Visible)  { GridReportHelper.ExcelExport(this, this.dgv, this.Text, BuildReportCondition()); return true; } break;
                // F12 and Escape act regardless of which buttons are visible.
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── DTO ───────────────────────────────────────────────
        private class EventRow
        {
            /// <summary>
            /// Filled by Dapper through the column aliases seq and nm in LoadEventCombos.
            /// </summary>
            public int seq { get; set; }
            public string? nm { get; set; }
        }

        private class DetailRow
        {
            /// <summary>
            /// Every field is nullable because the LEFT JOIN can return no WJ020 match. Null prices
            /// show as blank through FmtN.
            /// </summary>
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public string? unit { get; set; }
            public string? danwi { get; set; }
            public decimal? ibeaga { get; set; }
            public decimal? sleaga { get; set; }
        }
    }
}
