using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmSEG016 : Form
{
    // 폼 Designer 변수 — 원본 FSEG016 참조
    private System.ComponentModel.IContainer? components = null;

    private ToolStrip _tsMain = null!;
    private ToolStripButton _btnSearch = null!, _btnPrint = null!, _btnExcel = null!;
    private ToolStripButton _btnSettings = null!, _btnClose = null!;
    private Panel _pnlSearch = null!;
    private TextBox _txtYY = null!, _txtMM = null!;
    private Button _btnCal = null!;
    private ComboBox _cboBuse = null!;
    private TextBox _txtCustCd = null!, _txtCustNm = null!;
    private Button _btnPickCust = null!;
    private DataGridView _dgv = null!;
    private StatusStrip _stBar = null!;
    private ToolStripStatusLabel _lblStatus = null!;

    // ===== 수동 UI 구성 =====
    void InitializeComponent_Impl()
    {
        // ----- ToolStrip -----
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnSettings = new ToolStripButton();
        btnClose = new ToolStripButton();

        // ----- 검색바 Panel -----
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        cboBuse = new ComboBox();
        txtCustCd = new TextBox();
        txtCustNm = new TextBox();
        btnPickCust = new Button();

        // ----- 메인 DataGridView -----
        dgv = new DataGridView();

        // ----- StatusStrip -----
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ===== 폼 =====
        Text = "분기과세면세매출현황";
        Tag = "FRMSEG016";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1080, 600);
        KeyPreview = true;
        Size = new Size(1400, 720);

        // ===== ToolStrip =====
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
            new ToolStripSeparator(), btnSettings, btnClose });

        // ===== 검색바 Panel =====
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        // [매출월] 2 + 118
        AddHdr(pnlSearch, "매출월", 2, 1, 118);
        StyleNum(txtYY, 2, 23, 50);
        StyleNum(txtMM, 52, 23, 34);
        StyleCalBtn(btnCal, 86, 23);
        // [영업부서] 120 + 170
        AddHdr(pnlSearch, "영업부서", 120, 1, 170);
        StyleCbo(cboBuse, 120, 23, 170);
        // [매출처] 290 + 334  (이름 220 + 코드 80 + 찾기 34)
        AddHdr(pnlSearch, "매출처", 290, 1, 334);
        StyleName(txtCustNm, 290, 23, 220);
        StyleCode(txtCustCd, 510, 23, 80);
        txtCustNm.ImeMode = ImeMode.Hangul;
        StylePickBtn(btnPickCust, 590, 23);

        pnlSearch.Controls.AddRange(new Control[] {
            txtYY, txtMM, btnCal, cboBuse, txtCustCd, txtCustNm, btnPickCust });

        // ===== 메인 그리드 =====
        ConfigGrid(dgv, 24);
        dgv.Dock = DockStyle.Fill;

        // 컬럼 구성 — 코드·상호 2 + 월별 12 + 합 6 = 20개
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
        // 월별 12개 컬럼 (4항목×3월)
        for (int i = 0; i < 12; i++)
            dgv.Columns.Add(NewCol("0000-00", 88, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과세합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("면세합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출합", 104, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("카드합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("통장합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금합", 104, ContentAlignment.MiddleRight));

        // 헤더 2줄(년월/항목) 여유 확보
        dgv.ColumnHeadersHeight = 44;
        dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
        dgv.DefaultCellStyle.ForeColor = Color.Black;

        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        // ===== StatusStrip =====
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 년·월 입력 형식 지정
        DateInputFormatter.AttachYY(txtYY);
        DateInputFormatter.AttachMM(txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    // 조회월(년·월) — 4자/2자
    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    // 매출처 코드 — 읽기전용
    private static void StyleCode(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.FromArgb(235, 235, 235);
        tb.TextAlign = HorizontalAlignment.Left;
        tb.ReadOnly = true;
    }

    // 매출처 상호
    private static void StyleName(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StyleCalBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "📅";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10);
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

    private static void StylePickBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "🔍";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10);
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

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
        g.Font = new Font("굴림", 10, FontStyle.Bold);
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
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
    {
        var a = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(96, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10, FontStyle.Bold); b.Padding = new Padding(4, 0, 6, 0);
    }

    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }

    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        SuspendLayout();
        AutoScaleMode = AutoScaleMode.None;
        ClientSize = new System.Drawing.Size(1400, 720);
        Name = "frmSEG016";
        Text = "분기과세면세매출현황";
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
        ResumeLayout(false);
    }

    internal virtual ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }
    internal virtual ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
                _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null)
                _btnSearch.Click += btnSearch_Click;
        }
    }
    internal virtual ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
                _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null)
                _btnPrint.Click += btnPrint_Click;
        }
    }
    internal virtual ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
                _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null)
                _btnExcel.Click += btnExcel_Click;
        }
    }
    internal virtual ToolStripButton btnSettings
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSettings;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSettings != null)
                _btnSettings.Click -= btnSettings_Click;
            _btnSettings = value;
            if (_btnSettings != null)
                _btnSettings.Click += btnSettings_Click;
        }
    }
    internal virtual ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
                _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null)
                _btnClose.Click += btnClose_Click;
        }
    }

    internal virtual Panel pnlSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _pnlSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _pnlSearch = value;
    }
    internal virtual TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtYY;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= ymd_KeyDown;
                _txtYY.Enter -= txt_Enter;
            }
            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += ymd_KeyDown;
                _txtYY.Enter += txt_Enter;
            }
        }
    }
    internal virtual TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtMM;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= ymd_KeyDown;
                _txtMM.Enter -= txt_Enter;
            }
            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += ymd_KeyDown;
                _txtMM.Enter += txt_Enter;
            }
        }
    }
    internal virtual Button btnCal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnCal;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null)
                _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null)
                _btnCal.Click += btnCal_Click;
        }
    }
    internal virtual ComboBox cboBuse
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _cboBuse;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _cboBuse = value;
    }
    internal virtual TextBox txtCustCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtCustCd;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustCd != null)
                _txtCustCd.KeyDown -= txtCustCd_KeyDown;
            _txtCustCd = value;
            if (_txtCustCd != null)
                _txtCustCd.KeyDown += txtCustCd_KeyDown;
        }
    }
    internal virtual TextBox txtCustNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtCustNm;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.TextChanged += txtCustNm_TextChanged;
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
            }
        }
    }
    internal virtual Button btnPickCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPickCust;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null)
                _btnPickCust.Click -= btnPickCust_Click;
            _btnPickCust = value;
            if (_btnPickCust != null)
                _btnPickCust.Click += btnPickCust_Click;
        }
    }
    internal virtual DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _dgv;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }
    internal virtual StatusStrip stBar
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _stBar;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _stBar = value;
    }
    internal virtual ToolStripStatusLabel lblStatus
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _lblStatus;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _lblStatus = value;
    }
}
