/*
 * Shows a customer list in a grid, filtered by the search panel and scoped to the signed-in user,
 * and exports it to an Excel file or a paged print preview. On load, the form fills the department
 * combos from WJ010, applies the shared font, restores window bounds and column widths from the
 * registry, and then shows or hides toolbar buttons from the MENU021 permission key. Searching
 * fills the grid rows. Excel export and printing both read from the grid, not from the database,
 * so a search must run first. Resizing, column-width changes and closing all write the registry
 * settings back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmCUST01 : global::System.Windows.Forms.Form
{
    /// <summary>
    /// Set only in the Shown handler, so registry saves triggered by layout changes during load are
    /// ignored until the form is actually on screen.
    /// </summary>
    bool _formShown = false;
    bool _colRestored = false;
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER where SaveAllSettings writes and RestoreSettings reads
    /// window bounds, window state and per-column widths.
    /// </summary>
    const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCUST01";
    /// <summary>
    /// Replaced by a new document on each print request, so page counters and handlers never carry
    /// over from an earlier preview.
    /// </summary>
    private global::System.Drawing.Printing.PrintDocument _printDoc;
    /// <summary>
    /// Index of the first grid row for the next PrintPage call; BeginPrint resets it to 0 and each
    /// printed page advances it by PRINT_ROWS.
    /// </summary>
    private int _printRowOffset = 0;

    /// <summary>
    /// Accepts the stored value in any form whose text parses as an int, so DWORD and numeric
    /// string values both work; a missing or non-numeric value yields defaultVal.
    /// </summary>
    private int RegGetInt(RegistryKey rk, string name, int defaultVal)
    {
        object v = rk.GetValue(name);
        if (v == null) return defaultVal;
        if (int.TryParse(v.ToString(), out int r)) return r;
        return defaultVal;
    }

    /// <summary>
    /// Grid rows per printed page: 35 in landscape and 50 in portrait, because the portrait page is
    /// taller.
    /// </summary>
    private static int RowsFor(bool landscape) => landscape ? 35 : 50;
    // 표준 SalesScope — 내 매출처 DB 레벨 스코핑
    private readonly SalesScope Scope = SalesScope.ForUser();

    /// <summary>
    /// Kept for a sort column and direction, starting as -1 (none) and ascending; the grid columns
    /// are set to Programmatic sort mode, so no header click sorts on its own.
    /// </summary>
    private int  _sortCol = -1;
    private bool _sortAsc = true;
    /// <summary>
    /// Page counters for the print footer; BeginPrint sets the total and resets the current page to
    /// 1.
    /// </summary>
    private int  _printPageNum  = 1;
    private int  _printTotalPage = 1;
    /// <summary>
    /// Rows per page for the active print job; BeginPrint recomputes it from the page orientation
    /// before any page is drawn.
    /// </summary>
    private int  PRINT_ROWS = 35;

    /// <summary>
    /// The designer method is empty, so every control is created in InitializeComponent_Impl; the
    /// form event handlers are attached only after the controls exist.
    /// </summary>
    public frmCUST01()
    {
        InitializeComponent();
        // Assigning the controls through the property setters below also attaches their Click,
        // KeyDown and other handlers as a side effect.
        InitializeComponent_Impl();
        Load       += frmCUST01_Load;
        Shown      += frmCUST01_Shown;
        Resize     += frmCUST01_Resize;
        FormClosed += frmCUST01_FormClosed;
    }

    // ══════════════════════════════════════════════════
    // 화면 구성
    // ══════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        lblCustGb     = new Label();
        cboCustGb     = new ComboBox();
        lblSearch     = new Label();
        txtSearch     = new TextBox();
        lblBu         = new Label();
        cboBuNm       = new ComboBox();
        cboBuCd       = new ComboBox();
        lblCar        = new Label();
        cboCarNm      = new ComboBox();
        cboCarCd      = new ComboBox();
        lblStopGb     = new Label();
        cboStopGb     = new ComboBox();
        dgv           = new DataGridView();
        stBar         = new StatusStrip();
        lblStatus     = new ToolStripStatusLabel();
        // Layout is suspended while dozens of controls are sized and docked, and resumed once at
        // the end to avoid repeated re-layout.
        SuspendLayout();

        // 폼
        Text          = "거래처현황";
        Tag           = "FRMCUST01";
        Font          = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        BackColor     = System.Drawing.Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize   = new System.Drawing.Size(800, 500);
        // KeyPreview lets the form see keys first; the function keys are handled in ProcessCmdKey,
        // so they work while focus is in any child control.
        KeyPreview    = true;
        ImeMode       = ImeMode.Hangul;
        Size          = new System.Drawing.Size(1300, 800);

        // 툴바
        tsMain.BackColor        = System.Drawing.Color.FromArgb(51, 68, 100);
        tsMain.GripStyle        = ToolStripGripStyle.Hidden;
        tsMain.Padding          = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
        // The custom renderer paints the dark toolbar; the icons below are drawn in white to stand
        // out against it.
        tsMain.Renderer         = new DarkRenderer();
        // The print icon is reused for the printer-setup button; only the label and color tell the
        // two apart.
        ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",  DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
        });

        // 검색 패널
        pnlSearch.Dock      = DockStyle.Top;
        // 76 pixels fits three 24-pixel rows starting at y=2 (top 2, middle 26, bottom 50, ending
        // at 74) plus the panel padding.
        pnlSearch.Height    = 76;
        pnlSearch.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
        pnlSearch.Padding   = new Padding(0, 2, 4, 2);

        // Search-panel grid with no padding or gaps: column idx starts at idx*140, giving x = 0,
        // 140, 280 and 420 for idx 0 to 3.
        int sPad = 0, sColW = 140, sGap = 0;
        int sColX(int idx) => sPad + idx * (sColW + sGap);
        int rowTop      = 2;
        int rowMid      = rowTop + 24;
        int lblH        = 24;
        int inpH        = 24;
        int rowBot      = rowMid + 24;
        int stopW       = 65;
        // The right edge of the narrow trade-status column (420 + 65 = 485), used so the search
        // box lines up with it.
        int searchRight = sColX(3) + stopW;
        var fntLbl = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        var fntInp = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

        // Local helper that gives every caption label the same fixed, centered, bordered look at a
        // given position; AutoSize is turned off so the given width holds.
        void SetLabel(Label lbl, string text, int x, int y, int w)
        {
            lbl.Text        = text;
            lbl.AutoSize    = false;
            lbl.TextAlign   = System.Drawing.ContentAlignment.MiddleCenter;
            lbl.Font        = fntLbl;
            lbl.BorderStyle = BorderStyle.FixedSingle;
            lbl.BackColor   = System.Drawing.Color.White;
            lbl.Location    = new System.Drawing.Point(x, y);
            lbl.Size        = new System.Drawing.Size(w, lblH);
        }

        void SetCombo(ComboBox cbo, int x, int y, int w, ComboBoxStyle style)
        {
            cbo.Location      = new System.Drawing.Point(x, y);
            cbo.Size          = new System.Drawing.Size(w, inpH);
            cbo.DropDownStyle = style;
            cbo.Font          = fntInp;
        }

        // 고객구분
        SetLabel(lblCustGb, "고객구분", sColX(0), rowTop, sColW);
        // The customer-type list uses DropDownList, so its text is always one of the listed items;
        // ProSearch reads that text directly.
        SetCombo(cboCustGb, sColX(0), rowMid, sColW, ComboBoxStyle.DropDownList);
        // The empty first entry means no customer-type filter; ProSearch then matches every row
        // with LIKE '%'.
        cboCustGb.Items.AddRange(new object[] { "", "매출처", "매입처" });
        cboCustGb.SelectedIndex = 0;

        // 영업부서
        SetLabel(lblBu, "영업부서", sColX(1), rowTop, sColW);
        SetCombo(cboBuNm, sColX(1), rowMid, sColW, ComboBoxStyle.DropDown);
        // The code combo is never shown; LoadCombos fills it in parallel with the name combo, so
        // both share the same index and ProSearch maps the selected name to its code by index.
        cboBuCd.Visible = false;

        // 배송부서
        SetLabel(lblCar, "배송부서", sColX(2), rowTop, sColW);
        SetCombo(cboCarNm, sColX(2), rowMid, sColW, ComboBoxStyle.DropDown);
        cboCarCd.Visible = false;

        // 검색
        SetLabel(lblSearch, "검색", sColX(0), rowBot, sColW);
        // The search box spans from column 1 to the right edge of the status column: 485 - 140 =
        // 345 pixels wide on the bottom row.
        txtSearch.Location = new System.Drawing.Point(sColX(1), rowBot);
        txtSearch.AutoSize = false;
        txtSearch.Size     = new System.Drawing.Size(searchRight - sColX(1), inpH);
        txtSearch.Font     = fntInp;

        // 거래구분
        SetLabel(lblStopGb, "거래구분", sColX(3), rowTop, stopW);
        SetCombo(cboStopGb, sColX(3), rowMid, stopW, ComboBoxStyle.DropDownList);
        cboStopGb.Items.AddRange(new object[] { "", "거래", "중단" });
        // Index 1 selects the first non-empty status, so a fresh form filters by that status by
        // default; index 0 (empty) would remove the filter.
        cboStopGb.SelectedIndex = 1;

        // The hidden code combos are added to the panel too, so they are owned and disposed with
        // the other controls.
        pnlSearch.Controls.AddRange(new Control[]
        {
            lblCustGb, cboCustGb, lblBu, cboBuNm, cboBuCd, lblCar, cboCarNm, cboCarCd,
            lblSearch, txtSearch, lblStopGb, cboStopGb
        });

        // 그리드
        dgv.Dock                        = DockStyle.Fill;
        dgv.BackgroundColor             = System.Drawing.Color.White;
        dgv.BorderStyle                 = BorderStyle.None;
        dgv.RowHeadersVisible           = false;
        dgv.AllowUserToAddRows          = false;
        dgv.AllowUserToDeleteRows       = false;
        dgv.ReadOnly                    = true;
        dgv.SelectionMode               = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect                 = false;
        dgv.Font                        = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        dgv.GridColor                   = System.Drawing.Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle             = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.AutoSizeColumnsMode         = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles   = false;
        dgv.ColumnHeadersHeight         = 28;
        dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgv.RowTemplate.Height          = 24;
        dgv.AllowUserToResizeColumns    = true;
        dgv.ScrollBars                  = ScrollBars.Both;

        var hdrStyle = dgv.ColumnHeadersDefaultCellStyle;
        hdrStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        hdrStyle.ForeColor = System.Drawing.Color.White;
        hdrStyle.Font      = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
        hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        dgv.DefaultCellStyle.SelectionBackColor       = System.Drawing.Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor       = System.Drawing.Color.Black;

        const DataGridViewContentAlignment L = DataGridViewContentAlignment.MiddleLeft;
        const DataGridViewContentAlignment C = DataGridViewContentAlignment.MiddleCenter;
        // Column order here fixes the cell order used by dgv.Rows.Add in ProSearch and the
        // COL_W_{index} registry keys, so inserting or moving a column shifts both.
        var colDefs = new (string Header, string Name, DataGridViewContentAlignment Align, int Width, bool Visible)[]
        {
            ("코드",       "custcd",   L,  56, true),
            ("상호",       "sangho",   L, 130, true),
            ("대표자",     "name",     L,  70, true),
            ("업태",       "upte",     L,  80, true),
            ("종목",       "jong",     L,  80, true),
            ("사업자번호", "taxno",    C, 110, true),
            ("주민번호",   "juminno",  C,  90, false),
            ("매장전화",   "telno1",   L, 110, true),
            ("휴대폰",     "telno2",   L, 110, false),
            ("팩스",       "faxno",    L, 100, false),
            ("시작일",     "stymd",    C,  90, false),
            ("종료일",     "edymd",    C,  90, false),
            ("입금구분",   "ibgb",     C,  70, false),
            ("매출구분",   "slgb",     C,  70, false),
            ("부가세",     "gbvat",    C,  70, false),
            ("명세서",     "myung",    C,  52, true),
            ("물류센터",   "centernm", L,  90, true),
            ("배송부서",   "carnm",    L,  90, true),
            ("영업부서",   "busenm",   L,  90, true),
            ("담당사원",   "sanm",     L,  70, true),
            ("우편1",      "zip1",     C,  60, false),
            ("사업장주소", "addr1",    L, 256, true),
            ("우편2",      "zip2",     C,  60, false),
            ("주소2",      "addr2",    L, 200, false),
            ("고객구분",   "custgb",   C,  80, true),
            ("거래구분",   "stopgb",   C,  46, true),
            ("참고사항",   "memo",     L, 150, true),
        };
        // Each column's Alignment is reused by the Excel export and the printout to choose left,
        // center or right text placement.
        foreach (var def in colDefs)
        {
            var col = new DataGridViewTextBoxColumn { Name = def.Name, HeaderText = def.Header };
            col.ReadOnly         = true;
            // Programmatic sort mode keeps header clicks from re-sorting rows, so the grid keeps
            // the ORDER BY custcd_030 order from the query.
            col.SortMode         = DataGridViewColumnSortMode.Programmatic;
            col.Width            = def.Width;
            col.Visible          = def.Visible;
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = def.Align, Padding = new Padding(4, 0, 4, 0) };
            dgv.Columns.Add(col);
        }

        // 상태바
        stBar.BackColor   = System.Drawing.Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = System.Drawing.Color.White;
        lblStatus.Font      = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        stBar.Items.Add(lblStatus);

        // The Fill grid is added first and the docked toolbar last; WinForms docks from the end of
        // the collection, so the toolbar, status bar and search panel take their edges and the
        // grid gets what is left.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(stBar);
        Controls.Add(tsMain);
        ResumeLayout(false);
        PerformLayout();
    }


    /* Form을 정리하는 Dispose는 수정하지 마세요. */
    [global::System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        // The designer-managed container is disposed only on an explicit dispose; base.Dispose
        // runs in finally even if that throws.
        try
        {
            if (disposing && components is not null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    // 필수 사항입니다.
    private System.ComponentModel.IContainer components;

    //// 참고: 다음 프로시저는 디자이너의 필수 사항입니다.
    //// 수정하려면 디자이너를 사용하세요.
    //// 코드 편집기를 사용해서 수정하지 마시기 바랍니다.
    [global::System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }

    private global::System.Windows.Forms.ToolStrip _tsMain;
    private global::System.Windows.Forms.ToolStrip tsMain
    {
        // Each wrapped control property uses a synchronized accessor, and setters that hold
        // handlers move them from the old control to the new one.
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _tsMain;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }

    private global::System.Windows.Forms.ToolStripButton _btnSearch;
    private global::System.Windows.Forms.ToolStripButton btnSearch
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Removing the handler from the previous button before storing the new one keeps a
            // replaced button from still running a search.
            if (_btnSearch is not null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch is not null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton _btnPrint;
    private global::System.Windows.Forms.ToolStripButton btnPrint
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint is not null)
            {
                _btnPrint.Click -= btnPrint_Click;
            }

            _btnPrint = value;
            if (_btnPrint is not null)
            {
                _btnPrint.Click += btnPrint_Click;
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton _btnExcel;
    private global::System.Windows.Forms.ToolStripButton btnExcel
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel is not null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }

            _btnExcel = value;
            if (_btnExcel is not null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton _btnPrintSetup;
    private global::System.Windows.Forms.ToolStripButton btnPrintSetup
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrintSetup;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup is not null)
            {
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            }

            _btnPrintSetup = value;
            if (_btnPrintSetup is not null)
            {
                _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton _btnClose;
    private global::System.Windows.Forms.ToolStripButton btnClose
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose is not null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose is not null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }

    private global::System.Windows.Forms.Panel pnlSearch;
    private global::System.Windows.Forms.Label lblCustGb;
    private global::System.Windows.Forms.ComboBox _cboCustGb;
    private global::System.Windows.Forms.ComboBox cboCustGb
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboCustGb;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboCustGb is not null)
            {
                _cboCustGb.SelectedIndexChanged -= cboSearch_SelectedIndexChanged;
            }

            _cboCustGb = value;
            if (_cboCustGb is not null)
            {
                _cboCustGb.SelectedIndexChanged += cboSearch_SelectedIndexChanged;
            }
        }
    }

    private global::System.Windows.Forms.Label lblSearch;
    private global::System.Windows.Forms.TextBox _txtSearch;
    private global::System.Windows.Forms.TextBox txtSearch
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtSearch;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSearch is not null)
            {
                _txtSearch.KeyDown -= txtSearch_KeyDown;
            }

            _txtSearch = value;
            if (_txtSearch is not null)
            {
                _txtSearch.KeyDown += txtSearch_KeyDown;
            }
        }
    }

    private global::System.Windows.Forms.Label lblBu;
    private global::System.Windows.Forms.ComboBox _cboBuNm;
    private global::System.Windows.Forms.ComboBox cboBuNm
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboBuNm;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBuNm is not null)
            {
                _cboBuNm.SelectedIndexChanged -= cboSearch_SelectedIndexChanged;
            }

            _cboBuNm = value;
            if (_cboBuNm is not null)
            {
                _cboBuNm.SelectedIndexChanged += cboSearch_SelectedIndexChanged;
            }
        }
    }

    private global::System.Windows.Forms.ComboBox _cboBuCd;
    private global::System.Windows.Forms.ComboBox cboBuCd
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboBuCd;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // This code combo is only a lookup list parallel to cboBuNm, so no handler is
            // attached.
            _cboBuCd = value;
        }
    }

    private global::System.Windows.Forms.Label lblCar;
    private global::System.Windows.Forms.ComboBox _cboCarNm;
    private global::System.Windows.Forms.ComboBox cboCarNm
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboCarNm;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboCarNm is not null)
            {
                _cboCarNm.SelectedIndexChanged -= cboSearch_SelectedIndexChanged;
            }

            _cboCarNm = value;
            if (_cboCarNm is not null)
            {
                _cboCarNm.SelectedIndexChanged += cboSearch_SelectedIndexChanged;
            }
        }
    }

    /// <summary>
    /// Plain field with no event wiring; like cboBuCd it only holds codes aligned by index with
    /// cboCarNm.
    /// </summary>
    private global::System.Windows.Forms.ComboBox cboCarCd;
    private global::System.Windows.Forms.Label lblStopGb;
    private global::System.Windows.Forms.ComboBox _cboStopGb;
    private global::System.Windows.Forms.ComboBox cboStopGb
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboStopGb;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboStopGb is not null)
            {
                _cboStopGb.SelectedIndexChanged -= cboSearch_SelectedIndexChanged;
            }

            _cboStopGb = value;
            if (_cboStopGb is not null)
            {
                _cboStopGb.SelectedIndexChanged += cboSearch_SelectedIndexChanged;
            }
        }
    }

    private global::System.Windows.Forms.DataGridView _dgv;
    private global::System.Windows.Forms.DataGridView dgv
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dgv;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_dgv is not null)
            {
                _dgv.ColumnWidthChanged -= dgv_ColumnWidthChanged;
            }

            _dgv = value;
            if (_dgv is not null)
            {
                // Every column width change, including each one made by RestoreSettings during
                // load, reaches dgv_ColumnWidthChanged; it saves only after _formShown is set.
                _dgv.ColumnWidthChanged += dgv_ColumnWidthChanged;
            }
        }
    }

    private global::System.Windows.Forms.StatusStrip stBar;
    private global::System.Windows.Forms.ToolStripStatusLabel lblStatus;

    private void frmCUST01_Load(object sender, global::System.EventArgs e)
    {
        // Combos are filled before the font and saved settings are applied, and permissions come
        // last so the button visibility reflects the MENU021 lookup.
        LoadCombos();
        ApplyFont();
        RestoreSettings();
        ApplyMenuPermission();
    }

    private void frmCUST01_Shown(object sender, global::System.EventArgs e) { _formShown = true; }

    /// <summary>
    /// Skipped before Shown so the SetBounds and WindowState changes from RestoreSettings do not
    /// write back half-applied values; skipped when minimized so a minimized size is never stored.
    /// </summary>
    private void frmCUST01_Resize(object sender, global::System.EventArgs e)
    {
        if (!_formShown) { return; }
        if (WindowState == global::System.Windows.Forms.FormWindowState.Minimized) { return; }
        SaveAllSettings();
    }

    private void frmCUST01_FormClosed(object sender, global::System.Windows.Forms.FormClosedEventArgs e)
    {
        // Settings are saved on close regardless of window state; SaveAllSettings itself skips the
        // bounds unless the window is Normal.
        SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCUST01");
    }

    // ══════════════════════════════════════════════════
    // LoadCombos
    // ══════════════════════════════════════════════════
    private void LoadCombos()
    {
        try
        {
            // One connection serves both combo queries; any failure is only logged, so the form
            // still opens with empty or partly filled combos.
            using var conn = DbHelper.GetMainConnection();

            // 영업부서 콤보
            var buRows = conn.Query(
                @"SELECT cd, nm FROM (
                    SELECT '' AS cd, '전체' AS nm, 0 AS ord 
                    UNION ALL 
                    SELECT RTRIM(code_010), RTRIM(name_010), 1
                    FROM WJ010 WHERE saup_010=@saup AND gubun_010='P'
                  ) x ORDER BY ord, nm",
                new { saup = AppGlobals.SaupCd });
            // Name and code combos are cleared and filled together so item i in each always
            // belongs to the same WJ010 row.
            cboBuNm.Items.Clear(); cboBuCd.Items.Clear();
            foreach (var row in buRows)
            {
                var d = (IDictionary<string,object>)row;
                cboBuNm.Items.Add(d["nm"]?.ToString()?.Trim() ?? "");
                cboBuCd.Items.Add(d["cd"]?.ToString()?.Trim() ?? "");
            }
            // Selecting index 0 picks the empty-code first row, so the initial search does not
            // filter by sales department.
            if (cboBuNm.Items.Count > 0) cboBuNm.SelectedIndex = 0;

            // 배송부서 콤보
            var carRows = conn.Query(
                @"SELECT cd, nm FROM (
                    SELECT '' AS cd, '전체' AS nm, 0 AS ord 
                    UNION ALL 
                    SELECT RTRIM(code_010), RTRIM(name_010), 1
                    FROM WJ010 WHERE saup_010=@saup AND gubun_010='C'
                  ) x ORDER BY ord, nm",
                new { saup = AppGlobals.SaupCd });
            cboCarNm.Items.Clear(); cboCarCd.Items.Clear();
            foreach (var row in carRows)
            {
                var d = (IDictionary<string,object>)row;
                cboCarNm.Items.Add(d["nm"]?.ToString()?.Trim() ?? "");
                cboCarCd.Items.Add(d["cd"]?.ToString()?.Trim() ?? "");
            }
            if (cboCarNm.Items.Count > 0) cboCarNm.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmCUST01.LoadCombos", ex); }
    }

    // ══════════════════════════════════════════════════
    // 조회
    // ══════════════════════════════════════════════════
    private void ProSearch()
    {
        // Rows are cleared before the query, so a failed search leaves an empty grid plus the
        // error message, not stale results.
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.Rows.Clear();
            lblStatus.Text = "";

            // The filter values are read from the controls' text; an empty string means that
            // filter is left out of the WHERE clause.
            string custGb  = cboCustGb.Text.Trim();
            string search  = txtSearch.Text.Trim();
            string buseCd  = "";
            string carCd   = "";
            string stop    = cboStopGb.Text.Trim();

            // cboBuNm is editable, so typed text may match no item and leave SelectedIndex at -1;
            // then the index check fails and buseCd stays empty, so no department filter is
            // applied.
            int idxBu = cboBuNm.SelectedIndex;
            if (idxBu >= 0 && idxBu < cboBuCd.Items.Count)
            {
                buseCd = cboBuCd.Items[idxBu]?.ToString()?.Trim() ?? "";
                // Selecting the first "전체" row, or any row whose code is empty, clears the code
                // and leaves the department out of the query.
                if (string.IsNullOrEmpty(buseCd) || cboBuNm.Text.Trim() == "전체")
                    buseCd = "";
            }

            int idxCar = cboCarNm.SelectedIndex;
            if (idxCar >= 0 && idxCar < cboCarCd.Items.Count)
            {
                carCd = cboCarCd.Items[idxCar]?.ToString()?.Trim() ?? "";
                if (string.IsNullOrEmpty(carCd) || cboCarNm.Text.Trim() == "전체")
                    carCd = "";
            }

            using var conn = DbHelper.GetMainConnection();

            // Department, delivery-department and center names come from WJ010 by type ('M', 'P',
            // 'C') and the employee name from WJ050; the LEFT JOINs keep customers that have no
            // match, with ISNULL turning the missing name into an empty string.
            string sql =
                @"SELECT j.custcd_030, j.sangho_030, j.name_030, j.upte_030, j.jong_030, j.taxno_030, 
                         j.juminno_030, j.telno1_030, j.telno2_030, j.faxno_030, 
                         j.stymd_030, j.edymd_030, j.ibgb_030, j.slgb_030, j.gbvat_030, j.myung_030, 
                         ISNULL(wm.name_010,'') AS centernm, 
                         ISNULL(wp.name_010,'') AS busenm, 
                         ISNULL(wc.name_010,'') AS carnm, 
                         ISNULL(ws.sanm_050,'') AS sanm, 
                         j.zip1_030, ISNULL(j.addr11_030,'') + ' ' + ISNULL(j.addr12_030,'') AS addr1, 
                         j.zip2_030, ISNULL(j.addr21_030,'') + ' ' + ISNULL(j.addr22_030,'') AS addr2, 
                         j.custgb_030, j.stop_030, j.memo_030
                  FROM WJ030 j 
                  LEFT JOIN WJ010 wm ON wm.saup_010=j.saup_030 AND wm.gubun_010='M' AND wm.code_010=j.center_030 
                  LEFT JOIN WJ010 wp ON wp.saup_010=j.saup_030 AND wp.gubun_010='P' AND wp.code_010=j.buse_030 
                  LEFT JOIN WJ010 wc ON wc.saup_010=j.saup_030 AND wc.gubun_010='C' AND wc.code_010=j.car_030 
                  LEFT JOIN WJ050 ws ON ws.saup_050=j.saup_030 AND ws.sacd_050=j.sacd_030
                  WHERE j.saup_030 = @saup ";

            // Every user-entered value goes in as a named Dapper parameter; only fixed SQL
            // fragments are concatenated into the statement text.
            var p = new Dapper.DynamicParameters();
            p.Add("saup", AppGlobals.SaupCd);

            // With no customer type, LIKE '%' still matches every row whose custgb_030 is
            // non-null; a chosen type such as "매출처" becomes the prefix pattern "매출처%".
            if (string.IsNullOrEmpty(custGb))
                sql += " AND custgb_030 LIKE '%' ";
            else
            {
                sql += " AND custgb_030 LIKE @cg ";
                p.Add("cg", custGb + "%");
            }

            // The company-name search is a contains match: "abc" becomes the pattern "%abc%".
            if (!string.IsNullOrEmpty(search))
            {
                sql += " AND sangho_030 LIKE @sh ";
                p.Add("sh", "%" + search + "%");
            }
            if (!string.IsNullOrEmpty(buseCd))
            {
                sql += " AND buse_030 = @bu ";
                p.Add("bu", buseCd);
            }
            if (!string.IsNullOrEmpty(carCd))
            {
                sql += " AND car_030 = @car ";
                p.Add("car", carCd);
            }
            // The status filter is an exact match on the selected combo text, and the default
            // selection at index 1 makes this filter active from the start.
            if (!string.IsNullOrEmpty(stop))
            {
                sql += " AND stop_030 = @st ";
                p.Add("st", stop);
            }
            // 표준 스코핑 — 본인 SACD 매출처만 (DB 레벨)
            if (Scope.HasSacd) { sql += " AND j." + SylaFen.Core.Data.ScopeCol.Sacd + " = @ScopeSa "; p.Add("ScopeSa", Scope.Sacd); }
            // Rows are ordered by customer code, and the grid keeps that order because its columns
            // are not user-sortable.
            sql += " ORDER BY custcd_030 ASC";

            var rows = conn.Query(sql, p);

            int count = 0;
            foreach (var row in rows)
            {
                var d = (IDictionary<string, object>)row;
                // The 27 values are positional and must follow the colDefs order exactly; for
                // example, busenm and carnm are listed here after centernm in the same order as
                // the grid's delivery and sales columns.
                dgv.Rows.Add(
                    S(d, "custcd_030"), S(d, "sangho_030"), S(d, "name_030"),
                    S(d, "upte_030"),   S(d, "jong_030"),   S(d, "taxno_030"),
                    S(d, "juminno_030"), S(d, "telno1_030"), S(d, "telno2_030"),
                    S(d, "faxno_030"),  S(d, "stymd_030"),  S(d, "edymd_030"),
                    S(d, "ibgb_030"),   S(d, "slgb_030"),   S(d, "gbvat_030"),
                    S(d, "myung_030"),  S(d, "centernm"),   S(d, "carnm"),
                    S(d, "busenm"),     S(d, "sanm"),       S(d, "zip1_030"),
                    S(d, "addr1"),      S(d, "zip2_030"),   S(d, "addr2"),
                    S(d, "custgb_030"), S(d, "stop_030"),   S(d, "memo_030"));
                count++;
            }

            // Shows the row count with thousands separators, for example 1234 rows as "DataCount :
            // 1,234".
            lblStatus.Text = $"DataCount : {count:#,##0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCUST01.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, "거래처현황",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// A missing key or a database NULL both become an empty string; any other value is converted
    /// to text and trimmed, which also strips padding from fixed-width CHAR columns.
    /// </summary>
    private static string S(IDictionary<string, object> d, string key)
        => d.ContainsKey(key) && d[key] != null ? d[key].ToString().Trim() : "";

    // ══════════════════════════════════════════════════
    // 엑셀
    // ══════════════════════════════════════════════════
    private void ProExcel()
    {
        // Export works only from rows already in the grid; it runs no query, so a search is
        // required first.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("조회된 데이터가 없습니다.", "엑셀",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // The default save folder is an "excel" subfolder of the application directory, created on
        // demand; the user can still save elsewhere.
        string excelDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
        if (!System.IO.Directory.Exists(excelDir)) System.IO.Directory.CreateDirectory(excelDir);
        using var dlg = new SaveFileDialog
        {
            Filter           = "Excel 파일 (*.xlsx)|*.xlsx",
            FileName         = $"거래처현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
            InitialDirectory = excelDir,
            Title            = "엑셀 저장"
        };
        // Cancelling the dialog returns before the wait cursor is set, so the finally block that
        // restores it is never reached.
        if (dlg.ShowDialog() != DialogResult.OK) return;
        try
        {
            Cursor = Cursors.WaitCursor;
            // The workbook is disposed at the end of the try, including when SaveAs throws.
            using var wb = new ClosedXML.Excel.XLWorkbook();
            var ws = wb.Worksheets.Add("거래처현황");
            ws.Style.Alignment.WrapText = false;

            // Export columns come from GridReportHelper for this grid, so columns the user hid are
            // not exported.
            var cols = GridReportHelper.OrderedVisible(dgv);
            int totalCols = cols.Count;

            var titleCell = ws.Cell(1, 1);
            titleCell.Value = "거래처현황";
            titleCell.Style.Font.Bold    = true;
            titleCell.Style.Font.FontSize = 16;
            titleCell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
            titleCell.Style.Alignment.Vertical   = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
            titleCell.Style.Alignment.WrapText   = false;

            // The title is merged across every exported column; with a single column there is
            // nothing to merge.
            if (totalCols > 1) ws.Range(1, 1, 1, totalCols).Merge();
            ws.Row(1).Height = 28;

            for (int c = 0; c < totalCols; c++)
            {
                var cell = ws.Cell(2, c + 1);
                cell.Value = cols[c].HeaderText;
                cell.Style.Font.Bold = true;
                cell.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(51, 68, 100);
                cell.Style.Font.FontColor       = ClosedXML.Excel.XLColor.White;
                cell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                cell.Style.Alignment.Vertical   = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
                cell.Style.Alignment.WrapText   = false;
                cell.Style.Border.BottomBorder      = ClosedXML.Excel.XLBorderStyleValues.Thin;
                cell.Style.Border.BottomBorderColor = ClosedXML.Excel.XLColor.FromArgb(180, 190, 210);
            }
            ws.Row(2).Height = 18;

            // Sheet layout: row 1 holds the title, row 2 the headers, and grid row r goes to sheet
            // row r+3, so grid row 0 lands on row 3.
            for (int r = 0; r < dgv.Rows.Count; r++)
            {
                int xlRow = r + 3;
                for (int c = 0; c < totalCols; c++)
                {
                    var cell = ws.Cell(xlRow, c + 1);
                    var val  = dgv.Rows[r].Cells[cols[c].Index].Value;
                    // Each value passes through GridDateShort.Shorten before it is written, the
                    // same as in the printout, so the sheet and the page show the same text.
                    cell.Value = val != null ? GridDateShort.Shorten(val.ToString()) : "";
                    cell.Style.Alignment.WrapText   = false;
                    cell.Style.Alignment.Vertical   = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
                    var align = cols[c].DefaultCellStyle.Alignment;
                    // The grid column's alignment maps to three Excel horizontal alignments: any
                    // Center variant to Center, any Right variant to Right, and everything else to
                    // Left.
                    if (align == global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter ||
                        align == global::System.Windows.Forms.DataGridViewContentAlignment.TopCenter    ||
                        align == global::System.Windows.Forms.DataGridViewContentAlignment.BottomCenter)
                        cell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                    else if (align == global::System.Windows.Forms.DataGridViewContentAlignment.MiddleRight ||
                             align == global::System.Windows.Forms.DataGridViewContentAlignment.TopRight    ||
                             align == global::System.Windows.Forms.DataGridViewContentAlignment.BottomRight)
                        cell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Right;
                    else
                        cell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
                    // Shading odd r paints the second, fourth and later data rows, giving
                    // alternating stripes starting below the first data row.
                    if (r % 2 == 1)
                        cell.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(245, 247, 253);
                    cell.Style.Border.BottomBorder      = ClosedXML.Excel.XLBorderStyleValues.Hair;
                    cell.Style.Border.BottomBorderColor = ClosedXML.Excel.XLColor.FromArgb(210, 215, 230);
                }
                ws.Row(xlRow).Height = 15;
            }

            for (int c = 0; c < totalCols; c++)
            {
                // Converts grid pixel width to Excel character width at 7.5 pixels per unit with a
                // floor of 2: a 256-pixel column becomes about 34.1, and a 10-pixel one becomes 2.
                double w = Math.Max(cols[c].Width / 7.5, 2.0);
                ws.Column(c + 1).Width = w;
            }

            wb.SaveAs(dlg.FileName);
            // Called only after SaveAs succeeds; a save error skips it and goes to the catch
            // block.
            GridReportHelper.NotifySavedAndMaybeOpen(dlg.FileName);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCUST01.ProExcel", ex);
            MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    private void ProExcelPrint()
    {
        // Like the export, the printout draws only rows already loaded in the grid.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("조회된 데이터가 없습니다.", "인쇄",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        _printDoc = new System.Drawing.Printing.PrintDocument();
        // Printer selection is applied first; the fixed A4 size, landscape and 40-unit margins are
        // set after it, and PrintOrientationStore.Apply runs last so it decides the final
        // orientation.
        AppGlobals.ApplyPrinter(_printDoc, this);
        // PaperSize is in hundredths of an inch: 827 by 1169 is A4 (8.27 by 11.69 inches).
        _printDoc.DefaultPageSettings.PaperSize  = new System.Drawing.Printing.PaperSize("A4", 827, 1169);
        _printDoc.DefaultPageSettings.Landscape  = true;
        _printDoc.DefaultPageSettings.Margins    = new System.Drawing.Printing.Margins(40, 40, 40, 40);
        PrintOrientationStore.Apply(_printDoc, this);
        // BeginPrint runs at the start of each render, once for the preview and again if printing
        // from it, so counters reset each time and every pass starts at row 0 and page 1.
        _printDoc.BeginPrint += (s, ev) => {
            PRINT_ROWS = RowsFor(_printDoc.DefaultPageSettings.Landscape);
            // Total pages is the row count divided by rows per page, rounded up, never below 1:
            // 100 rows at 35 per page gives ceil(2.86) = 3 pages.
            _printTotalPage = Math.Max(1, (int)Math.Ceiling((double)dgv.Rows.Count / PRINT_ROWS));
            _printRowOffset = 0; _printPageNum = 1;
        };
        _printDoc.PrintPage += PrintDoc_PrintPage;

        using var preview = new PrintPreviewDialog
        {
            Document = _printDoc,
            WindowState = FormWindowState.Maximized,
            Text = "거래처현황 인쇄 미리보기"
        };
        // Runs before the dialog opens, so the preview's print button is hooked for this document.
        AppGlobals.HookPreviewPrintButton(preview, _printDoc);
        preview.ShowDialog(this);
        // The handler is detached after the preview closes, so the discarded document no longer
        // references the form.
        _printDoc.PrintPage -= PrintDoc_PrintPage;
    }

    private void PrintDoc_PrintPage(object sender, global::System.Drawing.Printing.PrintPageEventArgs e)
    {
        var g = e.Graphics;
        // Drawing is done in points, while PageBounds is in hundredths of an inch, so each page
        // size below is scaled by 72/100.
        g.PageUnit         = global::System.Drawing.GraphicsUnit.Point;
        g.SmoothingMode    = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

        // Landscape A4 is 1169 by 827 hundredths, which gives PageW about 841.7 and PageH about
        // 595.4 points.
        float PageW = e.PageBounds.Width  * 72f / 100f;
        float PageH = e.PageBounds.Height * 72f / 100f;
        // A 30-point margin on the sides and 28 points top and bottom are used inside the drawable
        // area, separate from the document margins set in ProExcelPrint.
        float ML = 30f, MR = PageW - 30f, MT = 28f, MB = PageH - 28f;

        float W = MR - ML;
        float H = MB - MT;

        float pgHdrH      = 38f;
        float colHdrH     = 20f;
        float infoH       = 5f;
        float titleBarH   = 16f;
        float footH       = 14f;
        // Row height is the space left after the header, bar, column-header and footer bands,
        // divided by the rows per page and floored: landscape A4 gives (539.4 - 93) / 35, about
        // 12.75, so 12 points.
        float totalAreaH  = (float)Math.Floor((H - pgHdrH - titleBarH - infoH - colHdrH - footH) / PRINT_ROWS);
        // A 10-point floor keeps rows legible if a small page or many rows per page would shrink
        // them further.
        if (totalAreaH < 10f) totalAreaH = 10f;

        var fontTitle = new global::System.Drawing.Font("굴림", 20f, global::System.Drawing.FontStyle.Bold);
        var fontNorm  = new global::System.Drawing.Font("굴림",  8f, global::System.Drawing.FontStyle.Regular);
        var fontBold  = new global::System.Drawing.Font("굴림",  8f, global::System.Drawing.FontStyle.Bold);
        var fontHdr   = new global::System.Drawing.Font("굴림",  8f, global::System.Drawing.FontStyle.Regular);
        var fontSmall = new global::System.Drawing.Font("굴림",  8f, global::System.Drawing.FontStyle.Regular);

        var penBlack = new global::System.Drawing.Pen(global::System.Drawing.Color.Black, 1.5f);
        var penGray  = new global::System.Drawing.Pen(global::System.Drawing.Color.FromArgb(150, 150, 150), 0.4f);
        var brHdrBg  = new global::System.Drawing.SolidBrush(global::System.Drawing.Color.FromArgb(51, 68, 100));
        var brTitleBg= new global::System.Drawing.SolidBrush(global::System.Drawing.Color.FromArgb(242, 245, 252));
        var brBlack  = new global::System.Drawing.SolidBrush(global::System.Drawing.Color.Black);
        var brWhite  = new global::System.Drawing.SolidBrush(global::System.Drawing.Color.White);
        var brGray   = new global::System.Drawing.SolidBrush(global::System.Drawing.Color.FromArgb(80, 80, 80));

        var cc = new global::System.Drawing.StringFormat {
            Alignment = global::System.Drawing.StringAlignment.Center,
            LineAlignment = global::System.Drawing.StringAlignment.Center,
            Trimming = global::System.Drawing.StringTrimming.EllipsisCharacter,
            FormatFlags = global::System.Drawing.StringFormatFlags.NoWrap
        };
        var lf = new global::System.Drawing.StringFormat {
            Alignment = global::System.Drawing.StringAlignment.Near,
            LineAlignment = global::System.Drawing.StringAlignment.Center,
            Trimming = global::System.Drawing.StringTrimming.EllipsisCharacter,
            FormatFlags = global::System.Drawing.StringFormatFlags.NoWrap
        };
        var rf = new global::System.Drawing.StringFormat {
            Alignment = global::System.Drawing.StringAlignment.Far,
            LineAlignment = global::System.Drawing.StringAlignment.Center,
            Trimming = global::System.Drawing.StringTrimming.EllipsisCharacter,
            FormatFlags = global::System.Drawing.StringFormatFlags.NoWrap
        };

        // Column widths are rescaled so the visible columns fill the printable width: if they sum
        // to 1560 pixels across 781.7 points, the ratio is about 0.50 and a 256-pixel column
        // prints about 128 points wide.
        var cols = GridReportHelper.OrderedVisible(dgv);
        float totalW = 0; foreach (var col in cols) totalW += col.Width;
        float[] colW = new float[cols.Count];
        // The ratio defaults to 1 when every column width sums to zero, so no division by zero can
        // occur.
        float ratio = totalW > 0 ? W / totalW : 1f;
        for (int c = 0; c < cols.Count; c++) colW[c] = (float)Math.Round(cols[c].Width * ratio);

        float curY = MT;
        // Read before this page's counter is advanced at the end of this handler, so the title is
        // drawn only on page 1.
        bool isFirst = _printPageNum == 1;

        if (isFirst)
        {
            string title = "거  래  처  현  황";
            var titleSz = g.MeasureString(title, fontTitle);
            g.DrawString(title, fontTitle, brHdrBg, ML + (W - titleSz.Width) / 2f, curY + (pgHdrH - titleSz.Height) / 2f);
        }
        // The header band's height is reserved on every page even when no title is drawn, so the
        // table starts at the same height on all pages.
        curY += pgHdrH;
        g.DrawLine(penBlack, ML, curY, MR, curY);
        curY += 1.5f;
        g.DrawLine(penGray, ML, curY + 1f, MR, curY + 1f);
        // Net advance is infoH (5 points): 1.5 for the black rule plus the rest for the gap below
        // the gray rule.
        curY += infoH - 1.5f;

        string gb = cboCustGb.Text.Trim();
        string buNm = cboBuNm.Text.Trim();
        string carNm = cboCarNm.Text.Trim();
        string stG = cboStopGb.Text.Trim();
        string searchTxt = txtSearch.Text.Trim();
        // The filter summary is read from the controls when the page is drawn, so it shows the
        // current settings, which can differ from the search that filled the grid; empty values
        // and "전체" print as "전체".
        string leftInfo = "[ 구분 : " + (string.IsNullOrEmpty(gb) ? "전체" : gb)
            + "   검색 : " + (string.IsNullOrEmpty(searchTxt) ? "전체" : searchTxt)
            + "   영업부서 : " + (string.IsNullOrEmpty(buNm) || buNm == "전체" ? "전체" : buNm)
            + "   배송부서 : " + (string.IsNullOrEmpty(carNm) || carNm == "전체" ? "전체" : carNm)
            + "   거래 : " + (string.IsNullOrEmpty(stG) ? "전체" : stG) + " ]";
        // SalesScope 안내 — 본인 권한에 따른 가시 범위 표시
        leftInfo = Scope.AppendTo(leftInfo);
        // The right side shows the print date and the total grid row count, not the count for this
        // page.
        string rightInfo = $"출력일 : {DateTime.Now:yyyy-MM-dd}   총 {dgv.Rows.Count:#,##0}건";
        g.DrawString(leftInfo, fontSmall, brGray, ML, curY + (titleBarH - 9f) / 2f);
        var rrSz = g.MeasureString(rightInfo, fontSmall);
        g.DrawString(rightInfo, fontSmall, brGray, MR - rrSz.Width, curY + (titleBarH - 9f) / 2f);
        curY += titleBarH;

        g.FillRectangle(brHdrBg, ML, curY, W, colHdrH);
        float x = ML;
        // Header cells are inset by 1 point on each side and centered; dividers are drawn between
        // columns only, not after the last one.
        for (int c = 0; c < cols.Count; c++)
        {
            var r = new global::System.Drawing.RectangleF(x + 1, curY, colW[c] - 2, colHdrH);
            g.DrawString(cols[c].HeaderText, fontBold, brWhite, r, cc);
            if (c < cols.Count - 1)
                g.DrawLine(new global::System.Drawing.Pen(global::System.Drawing.Color.FromArgb(120, 140, 170), 0.5f), x + colW[c], curY + 3, x + colW[c], curY + colHdrH - 3);
            x += colW[c];
        }
        g.DrawLine(penBlack, ML, curY + colHdrH, MR, curY + colHdrH);
        curY += colHdrH;

        // This page prints rows offset to offset+PRINT_ROWS-1, capped at the last grid row: with
        // 100 rows and 35 per page, page 3 prints rows 70 to 99.
        int rowEnd = Math.Min(_printRowOffset + PRINT_ROWS - 1, dgv.Rows.Count - 1);
        for (int r = _printRowOffset; r <= rowEnd; r++)
        {
            x = ML;
            for (int c = 0; c < cols.Count; c++)
            {
                var val = dgv.Rows[r].Cells[cols[c].Index].Value;
                // Uses the same shortening as the Excel export; a null cell becomes an empty
                // string.
                string txt = GridDateShort.Shorten(val?.ToString()) ?? "";
                var r2 = new global::System.Drawing.RectangleF(x + 2, curY, colW[c] - 4, totalAreaH);
                var align = cols[c].DefaultCellStyle.Alignment;
                // Chooses among the three prepared formats by the grid column's alignment:
                // centered, right-aligned, or left for everything else.
                global::System.Drawing.StringFormat fmt = align switch {
                    DataGridViewContentAlignment.MiddleCenter or DataGridViewContentAlignment.TopCenter or DataGridViewContentAlignment.BottomCenter => cc,
                    DataGridViewContentAlignment.MiddleRight or DataGridViewContentAlignment.TopRight or DataGridViewContentAlignment.BottomRight => rf,
                    _ => lf
                };
                g.DrawString(txt, fontNorm, brBlack, r2, fmt);
                if (c < cols.Count - 1)
                    g.DrawLine(penGray, x + colW[c], curY + 1, x + colW[c], curY + totalAreaH - 1);
                x += colW[c];
            }
            g.DrawLine(penGray, ML, curY + totalAreaH, MR, curY + totalAreaH);
            curY += totalAreaH;
        }

        // This equals the y where the first data row starts (MT plus all header bands), so the
        // frame lines up with the table.
        var overallTop    = MT + titleBarH + colHdrH + pgHdrH + infoH;
        // The frame is always drawn for a full page of rows, so on a shorter last page it extends
        // below the printed rows.
        var overallHeight = totalAreaH * PRINT_ROWS;
        g.DrawRectangle(new global::System.Drawing.Pen(global::System.Drawing.Color.FromArgb(100, 100, 100), 0.5f), ML, overallTop, W, overallHeight);

        // The footer sits in the bottom 14 points with a black rule 3 points above it; it shows
        // the employee name and the page number out of the total from BeginPrint.
        float footY = MB - footH + 4f;
        g.DrawLine(penBlack, ML, footY - 3, MR, footY - 3);
        string footLeft  = "출력사원 : " + AppGlobals.SaNm;
        string footRight = $"Page  {_printPageNum} / {_printTotalPage}";
        var frSz = g.MeasureString(footRight, fontSmall);
        g.DrawString(footLeft, fontSmall, brGray, ML, footY);
        g.DrawString(footRight, fontSmall, brGray, MR - frSz.Width, footY);

        // 인쇄 범위 순환
        _printRowOffset += PRINT_ROWS;
        // Counters advance after drawing; HasMorePages stays true while rows remain, for example
        // an offset of 105 with 100 rows ends the job.
        _printPageNum++;
        e.HasMorePages = _printRowOffset < dgv.Rows.Count;

        // Every font, pen, brush and string format created at the top of the page is disposed
        // here, once per page.
        fontTitle.Dispose(); fontNorm.Dispose(); fontBold.Dispose(); fontHdr.Dispose(); fontSmall.Dispose();
        penBlack.Dispose(); penGray.Dispose();
        brHdrBg.Dispose(); brTitleBg.Dispose(); brBlack.Dispose(); brWhite.Dispose(); brGray.Dispose();
        cc.Dispose(); lf.Dispose(); rf.Dispose();
    }

    // ══════════════════════════════════════════════════
    // 권한 제어
    // ══════════════════════════════════════════════════
    private void ApplyMenuPermission()
    {
        // All four action buttons start hidden and disabled, so they appear only after the
        // permission lookup decides.
        HideBtn(btnSearch);
        HideBtn(btnPrint);
        HideBtn(btnExcel);
        HideBtn(btnPrintSetup);
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Looks up the first use_key for this business unit, employee and program id; no row
            // gives null.
            var useKey = conn.QueryFirstOrDefault<string>(
                @"SELECT TOP 1 use_key FROM MENU021
                  WHERE SAUPGB=@saup AND EMPCD=@emp AND ProgID=@prog",
                new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmCUST01" });

            // With no key stored, or an empty one, all four action buttons are shown.
            if (string.IsNullOrEmpty(useKey)) { ShowBtn(btnSearch, true); ShowBtn(btnPrint, true); ShowBtn(btnExcel, true); ShowBtn(btnPrintSetup, true); return; }
            // use_key is read by 1-based character position: position 1 controls search, 5 print
            // and 6 Excel; "1000011" shows all three, "1000001" hides print.
            ShowBtn(btnSearch, GetBit(useKey, 1));
            ShowBtn(btnPrint,  GetBit(useKey, 5));
            ShowBtn(btnExcel,  GetBit(useKey, 6));
            // Printer setup follows the print permission, so it is available only when printing
            // is.
            ShowBtn(btnPrintSetup, btnPrint.Enabled);
        }
        catch (Exception ex)
        {
            ShowBtn(btnSearch, false); ShowBtn(btnPrint, true); ShowBtn(btnExcel, true); ShowBtn(btnPrintSetup, true);
            ErrorLogger.Log("frmCUST01.ApplyMenuPermission", ex);
        }
    }

    /// <summary>
    /// Visibility and Enabled are set together; ProcessCmdKey checks Enabled, so a hidden button
    /// also blocks its function key.
    /// </summary>
    private static void HideBtn(global::System.Windows.Forms.ToolStripButton btn) { btn.Visible = false; btn.Enabled = false; }
    private static void ShowBtn(global::System.Windows.Forms.ToolStripButton btn, bool hasPerm) { btn.Visible = hasPerm; btn.Enabled = hasPerm; }
    /// <summary>
    /// A position past the end of the key counts as no permission, so a 3-character key denies
    /// positions 5 and 6; any character other than '0' grants permission.
    /// </summary>
    private static bool GetBit(string useKey, int pos)
    {
        if (useKey.Length < pos) return false;
        return useKey[pos - 1] != '0';
    }
    private void SaveAllSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it when it does not yet exist; errors are only
            // logged, so a failed save never interrupts the user.
            using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // Bounds are stored only in the Normal state, so maximizing does not overwrite the
            // size and position to restore later.
            if (WindowState == FormWindowState.Normal)
            {
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            rk.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);
            // Widths are stored by column index, so they only apply correctly while the colDefs
            // order stays the same.
            for (int ci = 0; ci < dgv.Columns.Count; ci++)
                rk.SetValue($"COL_W_{ci}", dgv.Columns[ci].Width, RegistryValueKind.DWord);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCUST01.SaveAllSettings", ex); }
    }

    private void RestoreSettings()
    {
        try
        {
            // On first run the key does not exist and the form keeps the size set in
            // InitializeComponent_Impl.
            using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null) return;

            int left   = RegGetInt(rk, "FORM_LEFT",   100);
            int top    = RegGetInt(rk, "FORM_TOP",    100);
            int width  = RegGetInt(rk, "FORM_WIDTH",  1300);
            int height = RegGetInt(rk, "FORM_HEIGHT", 800);
            // Sizes below 900 by 600 fall back to the defaults: a saved width of 850 becomes 1300.
            if (width  < 900) width  = 1300;
            if (height < 600) height = 800;
            var scrn = global::System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // A position off the primary working area resets to 100: on a 1920-pixel-wide area, a
            // saved left of 1800 is above 1720 and becomes 100.
            if (left < 0 || left > scrn.Width  - 200) left = 100;
            if (top  < 0 || top  > scrn.Height - 200) top  = 100;
            SetBounds(left, top, width, height);

            // Only Maximized is restored; Normal, Minimized or any other stored value reopens the
            // form in the Normal state.
            int state = RegGetInt(rk, "FORM_STATE", 0);
            WindowState = state == (int)global::System.Windows.Forms.FormWindowState.Maximized ? global::System.Windows.Forms.FormWindowState.Maximized : global::System.Windows.Forms.FormWindowState.Normal;

            // Column widths are applied only when at least the first width key exists; a stored
            // width of 10 or less is skipped and keeps its colDefs width.
            if (rk.GetValue("COL_W_0") != null)
            {
                for (int ci = 0; ci < dgv.Columns.Count; ci++)
                {
                    int w = RegGetInt(rk, $"COL_W_{ci}", 0);
                    if (w > 10) dgv.Columns[ci].Width = w;
                }
                _colRestored = true;
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmCUST01.RestoreSettings", ex); }
    }

    /// <summary>
    /// The toolbar buttons and the F6, F9 and F10 keys lead to the same methods.
    /// </summary>
    private void btnSearch_Click(object sender, global::System.EventArgs e) { ProSearch(); }
    private void btnPrint_Click(object sender, global::System.EventArgs e) { ProExcelPrint(); }
    private void btnExcel_Click(object sender, global::System.EventArgs e) { ProExcel(); }

    private void btnPrintSetup_Click(object sender, global::System.EventArgs e)
    {
        // 마지막 선택 프린터 자동 선택
        using var dlg = new global::System.Windows.Forms.PrintDialog { UseEXDialog = true };
        // The last printer chosen for this form is preselected; if that name is no longer valid,
        // the exception is swallowed and the dialog keeps its default printer.
        string _lastP = AppGlobals.PrinterFor(this);
        if (!string.IsNullOrEmpty(_lastP)) { try { dlg.PrinterSettings.PrinterName = _lastP; } catch { } }
        if (dlg.ShowDialog(this) == global::System.Windows.Forms.DialogResult.OK)
        {
            // The chosen name is stored per form, and the message reads the name back through
            // PrinterFor to show what was stored.
            AppGlobals.SavePrinterName(dlg.PrinterSettings.PrinterName, this);
            MessageBox.Show("프린터가 설정되었습니다." + global::System.Environment.NewLine + "선택 프린터 : " + AppGlobals.PrinterFor(this),
                "프린터", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    private void btnClose_Click(object sender, global::System.EventArgs e) { Close(); }

    /// <summary>
    /// Handled keys return true even when their button is disabled, so the key stops here instead
    /// of reaching the focused control.
    /// </summary>
    protected override bool ProcessCmdKey(ref global::System.Windows.Forms.Message msg, global::System.Windows.Forms.Keys keyData)
    {
        switch (keyData)
        {
            case global::System.Windows.Forms.Keys.F6:  if (btnSearch.Enabled) ProSearch();        return true;
            case global::System.Windows.Forms.Keys.F9:  if (btnPrint.Enabled) ProExcelPrint();     return true;
            case global::System.Windows.Forms.Keys.F10: if (btnExcel.Enabled) ProExcel();          return true;
            case global::System.Windows.Forms.Keys.F12: if (btnPrintSetup.Enabled) btnPrintSetup_Click(this, global::System.EventArgs.Empty); return true;
            // Escape always closes the form; unlike the other keys it checks no permission.
            case global::System.Windows.Forms.Keys.Escape: Close();         return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    private void txtSearch_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
    {
        // Pressing Enter in the search box runs the search at once.
        if (e.KeyCode == global::System.Windows.Forms.Keys.Return) ProSearch();
    }

    /// <summary>
    /// Attached to all four filter combos but empty, so changing a filter does not re-run the
    /// search; the user must press search.
    /// </summary>
    private void cboSearch_SelectedIndexChanged(object sender, EventArgs e) { }
    private void dgv_ColumnWidthChanged(object sender, global::System.Windows.Forms.DataGridViewColumnEventArgs e)
    {
        // Widths set by RestoreSettings before Shown are not saved again; after that each user
        // change writes all settings at once.
        if (!_formShown) { return; }
        SaveAllSettings();
    }


    // ══════════════════════════════════════════════════
    // ApplyFont — 툴바/입력/그리드 통합 폰트 즉시 반영
    // ══════════════════════════════════════════════════
    public void ApplyFont()
    {
        // Font name, size and bold come from the shared AppFontManager settings, so every form
        // that calls this gets the same look.
        string  fn = AppFontManager.FontName;
        float   fs = AppFontManager.FontSize;
        var     fb = AppFontManager.FontBold ? global::System.Drawing.FontStyle.Bold : global::System.Drawing.FontStyle.Regular;

        // 1) 툴바
        foreach (global::System.Windows.Forms.ToolStripItem item in tsMain.Items)
            item.Font = new global::System.Drawing.Font(fn, fs, fb);

        // 2) Label / Combo / TextBox 입력 필드
        var fields = new global::System.Windows.Forms.Control[]
        {
            lblCustGb, cboCustGb, lblSearch, txtSearch,
            lblBu, cboBuNm, lblCar, cboCarNm,
            lblStopGb, cboStopGb
        };
        foreach (var c in fields)
        {
            // Changing the font can resize or move an input or combo, so each bounds value is
            // saved first and put back, keeping the fixed search-panel layout.
            int bkLeft = c.Left, bkTop = c.Top, bkW = c.Width, bkH = c.Height;
            c.Font = new global::System.Drawing.Font(fn, fs, fb);
            if (c.Left   != bkLeft)   c.Left   = bkLeft;
            if (c.Top    != bkTop)    c.Top    = bkTop;
            if (c.Width  != bkW)      c.Width  = bkW;
            if (c.Height != bkH)      c.Height = bkH;
        }

        // 3) DataGridView
        dgv.ColumnHeadersDefaultCellStyle.Font         = new global::System.Drawing.Font(fn, fs, global::System.Drawing.FontStyle.Bold);
        dgv.DefaultCellStyle.Font                      = new global::System.Drawing.Font(fn, fs, fb);
        dgv.AlternatingRowsDefaultCellStyle.Font       = new global::System.Drawing.Font(fn, fs, fb);
        dgv.Font                                       = new global::System.Drawing.Font(fn, fs, fb);
        // The row height is reset to 24 for the template and for rows already in the grid, so a
        // larger font does not change row height.
        dgv.RowTemplate.Height                         = 24;
        foreach (global::System.Windows.Forms.DataGridViewRow gridRow in dgv.Rows)
            gridRow.Height = 24;

        // 4) 상태바
        lblStatus.Font = new global::System.Drawing.Font(fn, fs, fb);
    }

    // ══════════════════════════════════════════════════
    // 아이콘 생성 메서드 (GDI+ 직접 그리기)
    // ══════════════════════════════════════════════════
    private static System.Drawing.Bitmap DrawIcon_Search()
    {
        // Each icon method returns a new 16 by 16 bitmap drawn in white for the dark toolbar; only
        // the Graphics and pen or brush are disposed here, and the returned bitmap belongs to the
        // caller.
        var bmp = new System.Drawing.Bitmap(16, 16);
        using var g = System.Drawing.Graphics.FromImage(bmp);
        using var pen = new System.Drawing.Pen(System.Drawing.Color.White, 1.5f);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.DrawEllipse(pen, 2, 2, 8, 8);
        g.DrawLine(pen, 9, 9, 13, 13);
        return bmp;
    }

    private static System.Drawing.Bitmap DrawIcon_Print()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using var g = System.Drawing.Graphics.FromImage(bmp);
        using var br = new System.Drawing.SolidBrush(System.Drawing.Color.White);
        g.FillRectangle(br, 3,  1, 10, 4);
        g.FillRectangle(br, 1,  5, 14, 6);
        g.FillRectangle(br, 4, 11,  8, 4);
        return bmp;
    }

    private static System.Drawing.Bitmap DrawIcon_Excel()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using var g = System.Drawing.Graphics.FromImage(bmp);
        // The Excel icon fills its own green background, unlike the other icons, which stay
        // transparent behind their white strokes.
        g.Clear(System.Drawing.Color.FromArgb(33, 115, 70));
        using var f = new System.Drawing.Font("굴림", 9, System.Drawing.FontStyle.Bold);
        g.DrawString("X", f, System.Drawing.Brushes.White, 2, 0);
        return bmp;
    }

    private static System.Drawing.Bitmap DrawIcon_Close()
    {
        var bmp = new System.Drawing.Bitmap(16, 16);
        using var g = System.Drawing.Graphics.FromImage(bmp);
        using var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2f);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.DrawLine(pen, 4, 4, 12, 12);
        g.DrawLine(pen, 12, 4, 4, 12);
        return bmp;
    }
}
