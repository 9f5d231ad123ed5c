using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen;

public partial class frmTEAM01 : Form
{
    /// <summary>
    /// Holds only what the designer's container owns; Dispose frees it and nothing else, so
    /// controls built in InitializeComponent_Impl are released through the form's Controls
    /// collection instead.
    /// </summary>
    private IContainer components;
    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
    private Panel         pnlSearch;
    private TextBox       _txtStYY, _txtStMM, _txtStDD;
    private TextBox       _txtEdYY, _txtEdMM, _txtEdDD;
    private Button        _btnStPick, _btnEdPick;
    private DataGridView  _dgvHap, _dgv;
    private StatusStrip   stBar;
    private ToolStripStatusLabel lblStatus;

    private ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }

    /// <summary>
    /// Each wrapped control re-binds its handler on assignment: the old instance is unhooked before
    /// the new one is hooked, so replacing a control never leaves two Click handlers firing.
    /// </summary>
    private ToolStripButton btnSearch
    {
        get => _btnSearch;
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
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    /// <summary>
    /// All six date boxes share ymd_KeyDown and txt_Enter; the handlers tell them apart by sender,
    /// so a box added here must also be added to the chain array in ymd_KeyDown.
    /// </summary>
    private TextBox txtStYY
    {
        get => _txtStYY;
        set
        {
            if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
            _txtStYY = value;
            if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; }
        }
    }

    private TextBox txtStMM
    {
        get => _txtStMM;
        set
        {
            if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
            _txtStMM = value;
            if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; }
        }
    }

    private TextBox txtStDD
    {
        get => _txtStDD;
        set
        {
            if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
            _txtStDD = value;
            if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; }
        }
    }

    private TextBox txtEdYY
    {
        get => _txtEdYY;
        set
        {
            if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
            _txtEdYY = value;
            if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; }
        }
    }

    private TextBox txtEdMM
    {
        get => _txtEdMM;
        set
        {
            if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
            _txtEdMM = value;
            if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; }
        }
    }

    private TextBox txtEdDD
    {
        get => _txtEdDD;
        set
        {
            if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
            _txtEdDD = value;
            if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; }
        }
    }

    private Button btnStPick
    {
        get => _btnStPick;
        set
        {
            if (_btnStPick != null) _btnStPick.Click -= btnStPick_Click;
            _btnStPick = value;
            if (_btnStPick != null) _btnStPick.Click += btnStPick_Click;
        }
    }

    private Button btnEdPick
    {
        get => _btnEdPick;
        set
        {
            if (_btnEdPick != null) _btnEdPick.Click -= btnEdPick_Click;
            _btnEdPick = value;
            if (_btnEdPick != null) _btnEdPick.Click += btnEdPick_Click;
        }
    }

    private DataGridView dgvHap { get => _dgvHap; set => _dgvHap = value; }
    private DataGridView dgv    { get => _dgv;    set => _dgv    = value; }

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
    /// Left empty so the constructor's call stays valid; the real layout is built in
    /// InitializeComponent_Impl, which the constructor calls right after this.
    /// </summary>
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// Assigning through the properties rather than the fields is what hooks the event handlers, so
    /// these lines must run before any user input reaches the form.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        tsMain       = new ToolStrip();
        btnSearch    = new ToolStripButton(); btnPrint = new ToolStripButton();
        btnExcel     = new ToolStripButton();
        btnPrintSetup= new ToolStripButton(); btnClose = new ToolStripButton();
        pnlSearch    = new Panel();
        txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
        txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
        btnStPick    = new Button(); btnEdPick = new Button();
        dgvHap       = new DataGridView();
        dgv          = new DataGridView();
        stBar        = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        Text      = "팀매출집계"; Tag = "FRMTEAM01";
        BackColor = Color.FromArgb(240, 242, 248);
        // Scaling is off so the fixed pixel sizes below (button 110x36, grid heights 60 and 28/24)
        // stay as written on high-DPI screens.
        AutoScaleMode = AutoScaleMode.None;
        // KeyPreview lets the form see F6/F9/F10/Esc even while a text box or grid has focus.
        MinimumSize   = new Size(1100, 640); KeyPreview = true; Size = new Size(1300, 800);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer  = new DarkRenderer();
        SetTsBtn(btnSearch,    "조회(F6)",  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,     "인쇄(F9)",  Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,     "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup,"설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose,     "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose,
        });

        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
        // The date boxes and pick buttons are placed and sized by the shared helper; only their
        // creation and event wiring happen here.
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

        // 합계용 DGV (상단, 읽기 전용)
        ConfigGrid(dgvHap);
        // The totals grid is docked top at 60 px: room for the 28 px header plus one 24 px row,
        // which fits the single totals row ProSearch adds.
        dgvHap.Dock   = DockStyle.Top;
        dgvHap.Height = 60;
        // These eight columns must stay in the order AddHapRow passes its values, because rows are
        // added positionally.
        dgvHap.Columns.Add(NewCol("구분",   130, ContentAlignment.MiddleCenter));
        dgvHap.Columns.Add(NewCol("전미수", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출",   140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("반품",   130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("순매출", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("수금",   140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("할인",   130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현미수", 150, ContentAlignment.MiddleRight));
        // Sorting is disabled so the single totals row and its colouring cannot be reordered.
        foreach (DataGridViewColumn c in dgvHap.Columns)
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

        // 상세 DGV (하단, Fill)
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // Nine columns matching the positional dgv.Rows.Add in ProSearch: code, name, then the
        // seven amounts in the same order as the totals grid minus its label.
        dgv.Columns.Add(NewCol("팀코드", 100, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("팀명",   200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전미수", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출",   130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("반품",   120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("순매출", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금",   130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("할인",   120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Rows are only ever filled by code, so every column is read-only on top of the grid-level
        // ReadOnly.
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        stBar.BackColor   = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true; lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // DGV를 Controls.Add 순서 중요: Fill 컨트롤은 먼저 추가해야 Dock 우선순위 처리가 됨
        Controls.Add(dgv);       // Fill
        Controls.Add(dgvHap);    // Top
        Controls.Add(pnlSearch); // Top
        Controls.Add(tsMain);    // Top
        Controls.Add(stBar);     // Bottom
        // The formatter is attached after the boxes exist and after the KeyDown/Enter handlers are
        // wired by the property setters.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
        ResumeLayout(false); PerformLayout();
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode  = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect    = false; g.ReadOnly = true;
        g.Font           = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor      = Color.FromArgb(210, 215, 230);
        // Fill mode makes the Width given in NewCol act as a relative weight rather than a fixed
        // pixel size.
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 24;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight map directly; any other alignment falls back to
        // MiddleLeft.
        DataGridViewContentAlignment dgvAlign = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _                             => DataGridViewContentAlignment.MiddleLeft,
        };
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = dgvAlign, ForeColor = Color.Black };
        return col;
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        // AutoSize is turned off so every toolbar button keeps the same 110x36 size regardless of
        // its label length.
        btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
        btn.Font      = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White; btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// Every gradient stop and the border use the toolbar's own back colour, so the professional
    /// renderer draws a flat bar with no gradient.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }
}
