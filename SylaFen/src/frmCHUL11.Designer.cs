using Dapper;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmCHUL11 : Form
{
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL11";

    private bool _formShown;

    private System.ComponentModel.IContainer components;
    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnSettings;
    private ToolStripButton _btnClose;
    private Panel _pnlSearch;
    private TextBox _txtSTYY;
    private TextBox _txtSTMM;
    private TextBox _txtSTDD;
    private Button _btnCal;
    private ComboBox _cboOrGb;
    private TextBox _txtCustCd;
    private TextBox _txtCustNm;
    private Button _btnPickCust;
    private DataGridView _dgv;
    private StatusStrip _stBar;
    private ToolStripStatusLabel _lblStatus;

    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components is not null)
                components.Dispose();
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
        ClientSize = new Size(1000, 700);
        Name = "frmCHUL11";
        Text = "시장사입발주장";
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
        ResumeLayout(false);
    }

    internal virtual ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    internal virtual ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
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

    internal virtual ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

    internal virtual ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

    internal virtual ToolStripButton btnSettings
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnSettings;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSettings is not null)
            {
                _btnSettings.Click -= btnSettings_Click;
            }
            _btnSettings = value;
            if (_btnSettings is not null)
            {
                _btnSettings.Click += btnSettings_Click;
            }
        }
    }

    internal virtual ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnClose;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

    internal virtual Panel pnlSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _pnlSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _pnlSearch = value;
    }

    internal virtual TextBox txtSTYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtSTYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSTYY is not null)
            {
                _txtSTYY.KeyDown -= date_KeyDown;
                _txtSTYY.Enter -= txt_Enter;
            }
            _txtSTYY = value;
            if (_txtSTYY is not null)
            {
                _txtSTYY.KeyDown += date_KeyDown;
                _txtSTYY.Enter += txt_Enter;
            }
        }
    }

    internal virtual TextBox txtSTMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtSTMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSTMM is not null)
            {
                _txtSTMM.KeyDown -= date_KeyDown;
                _txtSTMM.Enter -= txt_Enter;
            }
            _txtSTMM = value;
            if (_txtSTMM is not null)
            {
                _txtSTMM.KeyDown += date_KeyDown;
                _txtSTMM.Enter += txt_Enter;
            }
        }
    }

    internal virtual TextBox txtSTDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtSTDD;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSTDD is not null)
            {
                _txtSTDD.KeyDown -= date_KeyDown;
                _txtSTDD.Enter -= txt_Enter;
            }
            _txtSTDD = value;
            if (_txtSTDD is not null)
            {
                _txtSTDD.KeyDown += date_KeyDown;
                _txtSTDD.Enter += txt_Enter;
            }
        }
    }

    internal virtual Button btnCal
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnCal;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal is not null)
            {
                _btnCal.Click -= btnCal_Click;
            }
            _btnCal = value;
            if (_btnCal is not null)
            {
                _btnCal.Click += btnCal_Click;
            }
        }
    }

    internal virtual ComboBox cboOrGb
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboOrGb;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboOrGb = value;
    }

    internal virtual TextBox txtCustCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustCd is not null)
            {
                _txtCustCd.KeyDown -= txtCustCd_KeyDown;
            }
            _txtCustCd = value;
            if (_txtCustCd is not null)
            {
                _txtCustCd.KeyDown += txtCustCd_KeyDown;
            }
        }
    }

    internal virtual TextBox txtCustNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustNm;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm is not null)
            {
                _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
            }
            _txtCustNm = value;
            if (_txtCustNm is not null)
            {
                _txtCustNm.TextChanged += txtCustNm_TextChanged;
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
            }
        }
    }

    internal virtual Button btnPickCust
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPickCust;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust is not null)
            {
                _btnPickCust.Click -= btnPickCust_Click;
            }
            _btnPickCust = value;
            if (_btnPickCust is not null)
            {
                _btnPickCust.Click += btnPickCust_Click;
            }
        }
    }

    internal virtual DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgv;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }

    internal virtual StatusStrip stBar
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _stBar;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _stBar = value;
    }

    internal virtual ToolStripStatusLabel lblStatus
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _lblStatus;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _lblStatus = value;
    }

    // ===========================================================
    // UI LAYOUT
    // ===========================================================
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnSettings = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtSTYY = new TextBox();
        txtSTMM = new TextBox();
        txtSTDD = new TextBox();
        btnCal = new Button();

        cboOrGb = new ComboBox();

        txtCustCd = new TextBox();
        txtCustNm = new TextBox();
        btnPickCust = new Button();

        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // Form
        Text = "시장사입발주장";
        Tag = "FRMCHUL11";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(900, 560);
        KeyPreview = true;
        Size = new Size(1000, 700);

        // ===== ToolStrip =====
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

        // ===== pnlSearch =====
        // 높이 48px — 머리글 y=1(높이 22), 입력 컨트롤 y=23
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        // 발주일
        AddHdr(pnlSearch, "발주일", 2, 1, 150);

        StyleNum(txtSTYY, 2, 23, 48);     // YY
        StyleNum(txtSTMM, 50, 23, 34);     // MM
        StyleNum(txtSTDD, 84, 23, 34);     // DD
        txtSTYY.TextAlign = HorizontalAlignment.Center;
        txtSTMM.TextAlign = HorizontalAlignment.Center;
        txtSTDD.TextAlign = HorizontalAlignment.Center;

        StyleCalBtn(btnCal, 120, 23);

        // 주문구분
        AddHdr(pnlSearch, "주문구분", 152, 1, 130);
        StyleCbo(cboOrGb, 152, 23, 130);

        // 매입처 — 상호 220px
        AddHdr(pnlSearch, "매입처", 282, 1, 334);   // left=282, width=334, right=616
        StyleName(txtCustNm, 282, 23, 220);
        StyleCode(txtCustCd, 502, 23, 80);
        txtCustNm.ImeMode = ImeMode.Hangul;

        StylePickBtn(btnPickCust, 582, 23);

        pnlSearch.Controls.AddRange(new Control[] {
            txtSTYY, txtSTMM, txtSTDD, btnCal,
            cboOrGb,
            txtCustCd, txtCustNm, btnPickCust
        });

        // ===== DataGridView =====
        ConfigGrid(dgv, 24);
        dgv.Dock = DockStyle.Fill;

        dgv.Columns.Add(NewCol("품번", 150, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 280, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단위", 80, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn col in dgv.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.ReadOnly = true;
        }

        // ===== StatusStrip =====
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ===== Final =====
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.AttachYY(txtSTYY);
        DateInputFormatter.AttachMM(txtSTMM);
        DateInputFormatter.AttachDD(txtSTDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ===========================================================
    // STYLING HELPERS
    // ===========================================================
    private static readonly Font _lblFont = new("굴림", 9F, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10F, FontStyle.Bold);

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label()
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
        var lbl = new Label()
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

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    private static void StyleCode(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.FromArgb(235, 235, 235);
        tb.TextAlign = HorizontalAlignment.Left;
        tb.ReadOnly = true;
    }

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
        b.Font = new Font("Segoe UI Symbol", 10F);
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
        b.Font = new Font("Segoe UI Symbol", 10F);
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
        g.Font = new Font("굴림", 10F, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hdrStyle = g.ColumnHeadersDefaultCellStyle;
        hdrStyle.BackColor = Color.FromArgb(51, 68, 100);
        hdrStyle.ForeColor = Color.White;
        hdrStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var alignment = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn()
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle() { Alignment = alignment, ForeColor = Color.Black }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new Size(96, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10F, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 6, 0);
    }

    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (var f = new Font("굴림", 10F, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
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

    private class ItemRow
    {
        public string? custcd_020 { get; set; }
        public string? sangho_030 { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? unit_020 { get; set; }
        public string? danwi_020 { get; set; }
        public decimal? eaqty { get; set; }
    }
}
