using System.Windows.Forms;
using SylaFen.Core;

namespace SylaFen;

public partial class frmCHUL15 : Form
{
    private System.ComponentModel.IContainer? components = null;

    // Toolbar
    private ToolStrip            _tsMain;
    private ToolStripButton      _btnSearch, _btnConfirm, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;

    // Fonts
    private static readonly System.Drawing.Font _lblFont  = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
    private static readonly System.Drawing.Font _ctlFont  = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

    // Search panel
    private Panel   pnlSearch;
    private TextBox _txtYY, _txtMM, _txtDD;
    private Button  _btnCal;
    private ComboBox _cboBuse;
    private ComboBox cboCar;
    private TextBox _txtCustNm, _txtCustCd;
    private Button  _btnPickCust;

    // DataGridView
    private DataGridView _dgv;

    // StatusBar
    private StatusStrip      stBar;
    private ToolStripStatusLabel lblStatus;

    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try { if (disposing && components != null) components.Dispose(); }
        finally { base.Dispose(disposing); }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }

    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _tsMain; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _tsMain = value; }
    }

    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnSearch; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= new EventHandler(btnSearch_Click);
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += new EventHandler(btnSearch_Click);
        }
    }

    private ToolStripButton btnConfirm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnConfirm; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnConfirm != null) _btnConfirm.Click -= new EventHandler(btnConfirm_Click);
            _btnConfirm = value;
            if (_btnConfirm != null) _btnConfirm.Click += new EventHandler(btnConfirm_Click);
        }
    }

    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrint; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= new EventHandler(btnPrint_Click);
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += new EventHandler(btnPrint_Click);
        }
    }

    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnExcel; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= new EventHandler(btnExcel_Click);
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += new EventHandler(btnExcel_Click);
        }
    }

    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrintSetup; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= new EventHandler(btnPrintSetup_Click);
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click);
        }
    }

    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnClose; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= new EventHandler(btnClose_Click);
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += new EventHandler(btnClose_Click);
        }
    }

    private TextBox txtYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtYY; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null) _txtYY.KeyDown -= new KeyEventHandler(ymd_KeyDown);
            _txtYY = value;
            if (_txtYY != null) _txtYY.KeyDown += new KeyEventHandler(ymd_KeyDown);
        }
    }

    private TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtMM; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null) _txtMM.KeyDown -= new KeyEventHandler(ymd_KeyDown);
            _txtMM = value;
            if (_txtMM != null) _txtMM.KeyDown += new KeyEventHandler(ymd_KeyDown);
        }
    }

    private TextBox txtDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtDD; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD != null) _txtDD.KeyDown -= new KeyEventHandler(ymd_KeyDown);
            _txtDD = value;
            if (_txtDD != null) _txtDD.KeyDown += new KeyEventHandler(ymd_KeyDown);
        }
    }

    private Button btnCal
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnCal; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null) _btnCal.Click -= new EventHandler(btnCal_Click);
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += new EventHandler(btnCal_Click);
        }
    }

    private ComboBox cboBuse
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboBuse; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBuse != null) _cboBuse.SelectedIndexChanged -= new EventHandler(cboBuse_SelectedIndexChanged);
            _cboBuse = value;
            if (_cboBuse != null) _cboBuse.SelectedIndexChanged += new EventHandler(cboBuse_SelectedIndexChanged);
        }
    }

    private TextBox txtCustNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtCustNm; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown   -= new KeyEventHandler(txtCustNm_KeyDown);
                _txtCustNm.TextChanged -= new EventHandler(txtCustNm_TextChanged);
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown   += new KeyEventHandler(txtCustNm_KeyDown);
                _txtCustNm.TextChanged += new EventHandler(txtCustNm_TextChanged);
            }
        }
    }

    private TextBox txtCustCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtCustCd; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _txtCustCd = value; }
    }

    private Button btnPickCust
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPickCust; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null) _btnPickCust.Click -= new EventHandler(btnPickCust_Click);
            _btnPickCust = value;
            if (_btnPickCust != null) _btnPickCust.Click += new EventHandler(btnPickCust_Click);
        }
    }

    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _dgv; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _dgv = value; }
    }

    // 툴바 렌더러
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

    private void InitializeComponent_Impl()
    {
                this.SuspendLayout();

        // ── Form ────────────────────────────────────────────────────────
        this.Text            = "출고장(전체)";
        this.Tag             = "FRMCHUL15";
        this.BackColor       = Color.FromArgb(240, 242, 248);
        this.AutoScaleMode   = AutoScaleMode.None;
        this.MinimumSize     = new System.Drawing.Size(1100, 600);
        this.KeyPreview      = true;
        this.Size            = new System.Drawing.Size(1320, 760);

        // ── ToolStrip ───────────────────────────────────────────────────
        tsMain = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnConfirm    = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        tsMain.BackColor   = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle   = ToolStripGripStyle.Hidden;
        tsMain.Renderer    = new DarkRenderer();
        SetTsBtn(btnSearch,    "조회(F6)",  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnConfirm,   "출고확정",   Color.FromArgb(20, 40, 120));
        SetTsBtn(btnPrint,     "인쇄",      Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,     "엑셀",      Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정",     Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,     "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, btnConfirm, new ToolStripSeparator(),
            btnPrint, btnExcel, btnPrintSetup, new ToolStripSeparator(), btnClose });

        // ── 검색패널 ────────────────────────────────────────────────────
        pnlSearch = new Panel();
        txtYY       = new TextBox();
        txtMM       = new TextBox();
        txtDD       = new TextBox();
        btnCal      = new Button();
        cboBuse     = new ComboBox();
        cboCar      = new ComboBox();
        txtCustNm   = new TextBox();
        txtCustCd   = new TextBox();
        btnPickCust = new Button();
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        // Row 1: 매출일
        AddHdr(pnlSearch, "매출일", 2, 1, 156);
        StyleNum(_txtYY, 2,  23, 50);
        StyleNum(_txtMM, 52, 23, 36);
        StyleNum(_txtDD, 88, 23, 36);
        _txtYY.TextAlign = HorizontalAlignment.Center;
        _txtMM.TextAlign = HorizontalAlignment.Center;
        _txtDD.TextAlign = HorizontalAlignment.Center;
        StylePick(_btnCal, 124, 23);

        AddHdr(pnlSearch, "영업부서", 158, 1, 150);
        StyleCbo(_cboBuse, 158, 23, 150);

        AddHdr(pnlSearch, "배송부서", 308, 1, 150);
        StyleCbo(cboCar, 308, 23, 150);
        cboCar.SelectedIndexChanged += new System.EventHandler(this.cboCar_SelectedIndexChanged);

        AddHdr(pnlSearch, "매출처", 458, 1, 284);
        StyleTxt(_txtCustNm, 458, 23, 170);
        _txtCustNm.ImeMode = ImeMode.Hangul;
        StyleTxt(_txtCustCd, 628, 23, 80); _txtCustCd.ReadOnly = true; _txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
        StylePick(_btnPickCust, 708, 23);
        _btnPickCust.Text  = "찾기";
        _btnPickCust.Font  = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);

        pnlSearch.Controls.AddRange(new Control[] {
            _txtYY, _txtMM, _txtDD, _btnCal,
            _cboBuse, cboCar,
            _txtCustNm, _txtCustCd, _btnPickCust });

        // ── DataGridView ─────────────────────────────────────────────────
        dgv = new DataGridView();
        ConfigGrid(_dgv);
        _dgv.Dock = DockStyle.Fill;

        // 컬럼 정의
        _dgv.Columns.Add(NewCol("순번", 50,  DataGridViewContentAlignment.MiddleCenter));
        _dgv.Columns.Add(NewCol("위치", 130, DataGridViewContentAlignment.MiddleLeft));
        _dgv.Columns.Add(NewCol("품번", 120, DataGridViewContentAlignment.MiddleLeft));
        _dgv.Columns.Add(NewCol("품명", 300, DataGridViewContentAlignment.MiddleLeft));
        _dgv.Columns.Add(NewCol("입수", 60,  DataGridViewContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("박스수", 90, DataGridViewContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("낱개수", 90, DataGridViewContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("단위", 70,  DataGridViewContentAlignment.MiddleCenter));

        // '수량 ▸ 박스수/낱개수' 그룹 스팬 헤더
        ApplyQtyGroupHeader(_dgv);

        _dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in _dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        // ── Status Bar ───────────────────────────────────────────────────
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Form 에 추가 ─────────────────────────────────────────────────
        this.Controls.Add(_dgv);
        this.Controls.Add(pnlSearch);
        this.Controls.Add(tsMain);
        this.Controls.Add(stBar);

        DateInputFormatter.Attach(_txtYY, _txtMM, _txtDD);

                this.ResumeLayout(false);
        this.PerformLayout();
    }

    // ── 헬퍼: 라벨 추가 ────────────────────────────────────────────────
    private void AddLbl(System.Windows.Forms.Control parent, string text, int x, int y)
    {
        var lbl = new Label {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(40, 60, 100),
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    // ── 헬퍼: TextBox 스타일 ───────────────────────────────────────────
    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _ctlFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
        tb.TextAlign   = HorizontalAlignment.Left;
    }

    private static void StyleTxt(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _ctlFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
    }

    // ── 헬퍼: ComboBox 스타일 ───────────────────────────────────────────
    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _ctlFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    // ── 헬퍼: 달력 버튼 스타일 ──────────────────────────────────────────
    private static void StylePick(Button btn, int x, int y)
    {
        btn.Text      = "📅";
        btn.SetBounds(x, y, 34, 26);
        btn.FlatStyle = FlatStyle.Flat;
        btn.BackColor = Color.FromArgb(60, 80, 120);
        btn.ForeColor = Color.White;
        btn.Font      = new System.Drawing.Font("Segoe UI Symbol", 10f, System.Drawing.FontStyle.Regular);
        btn.Cursor    = Cursors.Hand;
        btn.TabStop   = false;
    }

    // ── 헬퍼: 그리드 설정 ──────────────────────────────────────────────
    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor  = Color.White;
        g.BorderStyle      = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows    = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode    = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect      = false;
        g.Font             = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        g.GridColor        = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height  = 24;
        var hdr = g.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(51, 68, 100);
        hdr.ForeColor = Color.White;
        hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    // '수량(박스수·낱개수) / 단가(박스가·낱개가)' 그룹 스팬 헤더 부착.
    // 표시순서 기준 인접 컬럼만 그룹화.
    private static void ApplyQtyGroupHeader(DataGridView g)
    {
        try
        {
            int iBox = -1, iEa = -1, iTot = -1, iPBox = -1, iPEa = -1;
            foreach (DataGridViewColumn col in g.Columns)
            {
                switch ((col.HeaderText ?? "").Trim())
                {
                    case "박스수":  iBox  = col.Index; break;
                    case "낱개수":  iEa   = col.Index; break;
                    case "총수량":  iTot  = col.Index; break;
                    case "박스가":  iPBox = col.Index; break;
                    case "낱개가":  iPEa  = col.Index; break;
                }
            }
            bool Adj(int a, int l) => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            var spans = new System.Collections.Generic.List<(string Title, int[] Indexes)>();
            var children = new System.Collections.Generic.Dictionary<int, string>();
            if (Adj(iBox, iEa))
            {
                children[iBox] = "박스"; children[iEa] = "낱개";
                if (Adj(iEa, iTot)) { spans.Add(("수량", new[] { iBox, iEa, iTot })); children[iTot] = "총수량"; }
                else                  spans.Add(("수량", new[] { iBox, iEa }));
            }
            if (Adj(iPBox, iPEa))
            {
                spans.Add(("단가", new[] { iPBox, iPEa }));
                children[iPBox] = "박스"; children[iPEa] = "낱개";
            }
            if (spans.Count > 0) GridGroupHeader.Attach(g, spans, children);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL15.ApplyQtyGroupHeader", ex); }
    }

    // ── 헬퍼: NewCol ────────────────────────────────────────────────────
    private DataGridViewTextBoxColumn NewCol(string text, int width, DataGridViewContentAlignment align)
    {
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width      = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, ForeColor = Color.Black }
        };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, System.Drawing.Color bg)
    {
        btn.Text         = txt;
        btn.AutoSize     = false;
        btn.Size         = new System.Drawing.Size(108, 36);
        btn.Font         = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        btn.ForeColor    = Color.White;
        btn.BackColor    = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }
}
