/*
 * Builds the form's controls in code and declares the fields that hold them. The constructor calls
 * the empty InitializeComponent and then InitializeComponent_Impl, which creates the toolbar,
 * search panel, totals grid, detail grid and status bar, styles them with ConfigGrid, NewCol and
 * SetTsBtn, and docks them. Most control fields are properties whose setters move event handlers
 * from the old control to the new one. Assigning each control in InitializeComponent_Impl is
 * therefore what connects its Click, KeyDown, Enter or TextChanged events to the handlers in the
 * other part of the class.
 */
using System.ComponentModel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen
{
    public partial class frmBUY012 : Form
    {
        #region Build UI
        /// <summary>
        /// Disposes the components container only when called from Dispose() and only if it exists.
        /// The finally block makes sure the base Form cleanup still runs if that inner dispose
        /// throws.
        /// </summary>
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

        /// <summary>
        /// Left empty on purpose: the constructor calls it first, but all control creation and
        /// layout happen in InitializeComponent_Impl.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Every control is created before any property is set. Each assignment runs a field setter
        /// that wires handlers, so the handlers are in place before the form loads.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain      = new ToolStrip();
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
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            dgv = new DataGridView();
            dgvHap = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            // Layout is suspended while controls are configured and added, then resumed once at
            // the end, so docking is computed a single time.
            SuspendLayout();

            Text = "단품매출집계";
            Tag = "FRMBUY012";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings uses this minimum as a floor for the saved width and height. The
            // starting size below matches the defaults it reads from the registry when no value is
            // stored.
            MinimumSize = new Size(1100, 640);
            // KeyPreview lets the form see key events before the focused text box or grid receives
            // them.
            this.KeyPreview = true;
            Size = new Size(1200, 760);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            // Buttons appear in the order Search, Print, Print Setup, Excel and Close, with
            // separators. The key names in their captions match the shortcuts ProcessCmdKey
            // handles for search, print, Excel and close.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 매출기간 시작/끝
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            // 영업부서 콤보 (WJ010)
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            // The department combo is a drop-down list, so its Text is always one of the entries
            // LoadCombos added. That lets GetBuseCd resolve it through _buseMap.
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
            // The product field takes a name box, a code box and a pick button. The label marks
            // the product as required, which matches ProSearch refusing to run while txtJpCd is
            // empty.
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품 (필수)", 462, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);

            // A one-row totals strip docked above the detail grid. Its five columns line up with
            // the last five columns of dgv, and ProSearch fills it with the same four sums plus an
            // empty last cell.
            ConfigGrid(dgvHap);
            dgvHap.Dock   = DockStyle.Top;
            dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("총수량", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("공급가", 160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세", 150, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("합계", 180, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("구분", 70, ContentAlignment.MiddleCenter));
            // Sorting is turned off so a header click cannot reorder the totals row.
            foreach (DataGridViewColumn c in dgvHap.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // This overrides the light alternating tint set in ConfigGrid, so the totals grid
            // keeps a plain white background.
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // Seven columns: customer code, name, quantity, supply amount, VAT, total and kind.
            // ProSearch passes cells to Rows.Add in exactly this order, so any column change needs
            // matching changes there and in the appended total row.
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("총수량", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 70, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is disabled, so the total row that ProSearch adds last stays at the bottom
            // of the grid.
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // The status bar uses the toolbar's colour. ProSearch writes the customer count and
            // queried date range into lblStatus.
            stBar.BackColor  = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor  = Color.White;
            lblStatus.Font       = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize   = true;
            // Spring makes the label fill the free width of the status strip, so long status text
            // is not cut off early.
            lblStatus.Spring     = true;
            lblStatus.TextAlign  = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is processed from the last control added back to the first. So stBar takes
            // the bottom, tsMain the top, pnlSearch sits under it, dgvHap under that, and dgv
            // fills what is left. Changing this order changes the stacking.
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 자동포맷 (조회 기간)
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            // The end-date boxes get the same formatter as the start-date boxes. ProSearch later
            // pads and joins each triple into a yyyyMMdd string.
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shared styling for both grids: read-only, full-row selection, no row headers and no
        /// user-added or deleted rows. The grids are only filled by ProSearch.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 24;
            var cs = g.ColumnHeadersDefaultCellStyle;
            cs.BackColor = Color.FromArgb(51, 68, 100); cs.ForeColor = Color.White;
            // Header text uses AppFontManager's bold grid font, while cell text uses the fixed
            // font set above.
            cs.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            cs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Converts a ContentAlignment into the grid's alignment enum. Only MiddleCenter and
        /// MiddleRight are mapped; any other value falls back to MiddleLeft. For example, the
        /// amount columns pass MiddleRight and come out right-aligned.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            // Each column gets its own cell style, so the column's alignment and black text apply
            // to every cell unless a row style overrides them, as ProSearch does for total rows.
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
            return col;
        }

        /// <summary>
        /// AutoSize is turned off before the size is set, so every toolbar button keeps the fixed
        /// 110 by 36 size whatever its caption length.
        /// </summary>
        private void SetTsBtn(System.Windows.Forms.ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold); btn.ForeColor = Color.White;
            btn.BackColor = bg; btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }


        /// <summary>
        /// Every gradient stop and the border use tsMain's background colour. The professional
        /// renderer therefore paints the toolbar as one flat dark colour.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        /// <summary>
        /// Lets tsMain use the flat colour table through the standard professional renderer.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Fields wrapped in properties follow one pattern. The setter unhooks the handler from the
        /// current control, stores the new one, and hooks the handler to it if it is not null.
        /// Replacing a control moves its handler without a double subscription. The Synchronized
        /// attribute makes each accessor lock on the form instance.
        /// </summary>
        private IContainer components = null;
        private ToolStrip tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; }
        }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; }
        }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; }
        }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnClose;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }

        /// <summary>
        /// A plain field: the panel has no events to wire.
        /// </summary>
        private Panel pnlSearch;
        private TextBox _txtStYY;
        /// <summary>
        /// Each date box sends KeyDown to ymd_KeyDown, which moves focus along the entry order on
        /// Enter. Each also sends Enter to txt_Enter, which selects the whole text once focus has
        /// settled.
        /// </summary>
        private TextBox txtStYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtStYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
                _txtStYY = value; if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; } }
        }
        private TextBox _txtStMM;
        private TextBox txtStMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtStMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
                _txtStMM = value; if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; } }
        }
        private TextBox _txtStDD;
        private TextBox txtStDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtStDD;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
                _txtStDD = value; if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; } }
        }
        private TextBox _txtEdYY;
        private TextBox txtEdYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtEdYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
                _txtEdYY = value; if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; } }
        }
        private TextBox _txtEdMM;
        private TextBox txtEdMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtEdMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
                _txtEdMM = value; if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; } }
        }
        private TextBox _txtEdDD;
        private TextBox txtEdDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtEdDD;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
                _txtEdDD = value; if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; } }
        }
        private Button _btnStPick;
        private Button btnStPick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnStPick;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnStPick != null) _btnStPick.Click -= btnStPick_Click; _btnStPick = value; if (_btnStPick != null) _btnStPick.Click += btnStPick_Click; }
        }
        private Button _btnEdPick;
        private Button btnEdPick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnEdPick;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnEdPick != null) _btnEdPick.Click -= btnEdPick_Click; _btnEdPick = value; if (_btnEdPick != null) _btnEdPick.Click += btnEdPick_Click; }
        }
        private ComboBox _cboBuseCd;
        /// <summary>
        /// The setter wires no handlers; GetBuseCd and BuildCondStr read the combo's Text when
        /// needed.
        /// </summary>
        private ComboBox cboBuseCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboBuseCd;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboBuseCd = value; }
        }
        private TextBox _txtJpNm;
        /// <summary>
        /// Besides search on Enter or F1, this box's TextChanged handler clears the product code
        /// whenever the name changes. That forces a new product lookup before ProSearch will
        /// run.
        /// </summary>
        private TextBox txtJpNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtJpNm;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtJpNm != null) { _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm.TextChanged -= txtJpNm_TextChanged; _txtJpNm.Enter -= txt_Enter; }
                _txtJpNm = value; if (_txtJpNm != null) { _txtJpNm.KeyDown += txtJpNm_KeyDown; _txtJpNm.TextChanged += txtJpNm_TextChanged; _txtJpNm.Enter += txt_Enter; } }
        }
        private TextBox _txtJpCd;
        /// <summary>
        /// Wired to ymd_KeyDown as the last box in its focus order, so Enter here runs ProSearch.
        /// txtJpNm is also in that order but gets txtJpNm_KeyDown instead, so Enter there starts
        /// the product lookup.
        /// </summary>
        private TextBox txtJpCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtJpCd;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_txtJpCd != null) { _txtJpCd.KeyDown -= ymd_KeyDown; _txtJpCd.Enter -= txt_Enter; }
                _txtJpCd = value; if (_txtJpCd != null) { _txtJpCd.KeyDown += ymd_KeyDown; _txtJpCd.Enter += txt_Enter; } }
        }
        private Button _btnPickJp;
        /// <summary>
        /// Clicking the pick button runs the same lookup as Enter or F1 in the name box.
        /// </summary>
        private Button btnPickJp
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPickJp;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click; _btnPickJp = value; if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click; }
        }
        private DataGridView _dgvHap;
        /// <summary>
        /// Both grids use plain setters with no event wiring; ProSearch clears and fills them
        /// directly.
        /// </summary>
        private DataGridView dgvHap
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _dgvHap;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dgvHap = value; }
        }
        private DataGridView _dgv;
        private DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _dgv;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dgv = value; }
        }
        /// <summary>
        /// Plain fields: the status bar and label have no handlers and are only written by
        /// ProSearch.
        /// </summary>
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        #endregion
    }
}
