/*
 * Summarizes purchase tax invoices by customer over three consecutive months ending at the chosen
 * month, showing an amount and a VAT per month and one total row. On load the form restores its
 * saved window bounds from the current user's registry and fills the year and month with today's
 * date. ProSearch runs from F6 or the search button. It validates the month and derives three
 * yyyyMM keys. It fetches rows from the API client when logged in, or from the local sales service
 * otherwise. It then adds one grid row per returned row through QuarterSumGrid while keeping six
 * running totals. Print and Excel export act on whatever the grid currently holds, using the
 * condition text from BuildCond.
 */
using ClosedXML.Excel;
using Microsoft.Data.SqlClient;
using Data = System.Data;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using VB = Microsoft.VisualBasic;
using VBConvert = Microsoft.VisualBasic.Conversion;

namespace SylaFen;

/// <summary>
/// frmSEG007 - 매입세금계산서 분기집계
///
/// 작성월 기준 3개월: ym1=작성월-2, ym2=작성월-1, ym3=작성월.
/// </summary>
public partial class frmSEG007 : Form
{
    /// <summary>매입세금계산서 분기 집계 행</summary>
    private sealed class QRow
    {
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public string? name { get; set; }
        public string? taxno { get; set; }
        public decimal? m1amt { get; set; }
        public decimal? m1vat { get; set; }
        public decimal? m2amt { get; set; }
        public decimal? m2vat { get; set; }
        public decimal? m3amt { get; set; }
        public decimal? m3vat { get; set; }
    }

    /// <summary>
    /// Draws the toolbar with DarkColors, so the strip is painted in one flat colour instead of the
    /// default gradient.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All four colours are the same value, so the strip renders flat and matches
        /// tsMain.BackColor, the status bar and the grid header.
        /// </summary>
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }


    // =====================================================================
    // ★ 레지스트리 키 (폼별 창 위치/크기 저장)
    // =====================================================================
    private const string REG_ROOT = @"SOFTWARE\"

    + "QUATAFEN\\SETTINGS\\frmSEG007";

    /// <summary>
    /// Set only in Form_Shown. Form_Resize checks it so that layout changes before the first show
    /// do not write to the registry. These include the Size set in InitializeComponent_Impl and the
    /// SetBounds call in RestoreSettings.
    /// </summary>
    private bool _formShown = false;

    /// <summary>
    /// Static, so every instance of the form reuses the same two fonts for header labels and text
    /// boxes.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

    public frmSEG007()
    {
        InitializeComponent();
        // InitializeComponent is empty, so all controls come from here. Assigning the toolbar and
        // calendar button properties inside it also attaches their Click handlers through the
        // property setters.
        InitializeComponent_Impl();
        Load  += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored in Load, before the form is shown, so the saved size and position
        // apply without a visible jump.
        RestoreSettings();
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        // Trim drops the separator when either part is empty; for example, an empty name leaves
        // only the code.
        txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Minimized bounds are not saved, so the last normal position and size survive. The tab
        // key passed to RemoveMenuTab matches the Tag set in InitializeComponent_Impl, and the
        // call happens only when the MDI parent is a frmMain.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG007");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
    {
        // The function keys mirror the toolbar buttons. Returning true marks the key as handled,
        // so the focused control never receives it.
        switch (keyData)
        {
            case Keys.F6:  ProSearch();                                                                      return true;
            case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "매입세금계산서분기집계", BuildCond());       return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "매입세금계산서분기집계", BuildCond());     return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this);                                          return true;
            case Keys.Escape: Close();                                                                       return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // =====================================================================
    // 조회
    // =====================================================================
    private void btnCal_Click(object? sender, EventArgs e) =>
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    private void ProSearch()
    {
        // Val reads only the leading numeric part: "2024x" gives 2024, and text with no digits
        // gives 0, which then fails the check below.
        int iy = (int)Math.Round(VBConvert.Val(txtYY.Text.Trim()));
        int im = (int)Math.Round(VBConvert.Val(txtMM.Text.Trim()));
        // Rejects a year below 1900 or a month outside 1 to 12 before any grid or header change.
        if (iy < 1900 || im < 1 || im > 12)
        {
            MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus(); return;
        }

        // 작성월(ym) 기준 3개월 범위
        DateTime target = new DateTime(iy, im, 1);
        // The oldest month feeds ym1. For March 2024, ym1 is "202401", ym2 "202402" and ym3
        // "202403". For January 2024, AddMonths crosses the year, giving "202311", "202312" and
        // "202401".
        DateTime m1 = target.AddMonths(-1);
        DateTime m2 = target.AddMonths(-2);
        string ym1 = m2.ToString("yyyyMM");
        string ym2 = m1.ToString("yyyyMM");
        string ym3 = target.ToString("yyyyMM");

        // 열 헤더 갱신
        QuarterSumGrid.SetHeaders(dgv, split: true, m2, m1, target);

        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended while rows are bulk-added; the finally block resumes it on every
            // path.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // One amount total and one VAT total per month. rowI counts customer rows and doubles
            // as the row index passed to AddCust.
            decimal tA1 = 0, tV1 = 0, tA2 = 0, tV2 = 0, tA3 = 0, tV3 = 0;
            int rowI = 0;

            LedgerQuery query = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ym1 = ym1,
                Ym2 = ym2,
                Ym3 = ym3
            };

            // The remote call is waited on synchronously, so the wait cursor stays until it
            // returns. Exceptions from either source land in the catch below.
            IReadOnlyList<InvoiceQuarterRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetTaxInvoicePurchaseQuarterAsync(query).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance))
                    .GetTaxInvoicePurchaseQuarter(query);

            foreach (InvoiceQuarterRow r in rows)
            {
                // Null amounts become 0, so every cell and running total receives a number.
                decimal a1 = r.m1amt ?? 0, v1 = r.m1vat ?? 0;
                decimal a2 = r.m2amt ?? 0, v2 = r.m2vat ?? 0;
                decimal a3 = r.m3amt ?? 0, v3 = r.m3vat ?? 0;

                // rowI++ passes the current index and then advances. Null text fields become empty
                // strings and are trimmed.
                QuarterSumGrid.AddCust(dgv, split: true, rowI++,
                    (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), (r.name ?? "").Trim(), (r.taxno ?? "").Trim(),
                    a1, v1, a2, v2, a3, v3);
                tA1 += a1; tV1 += v1; tA2 += a2; tV2 += v2; tA3 += a3; tV3 += v3;
            }


            // The total row is added only when at least one customer row exists, so an empty
            // result leaves the grid with zero rows.
            if (rowI > 0)
                QuarterSumGrid.AddTotal(dgv, split: true, tA1, tV1, tA2, tV2, tA3, tV3);

            // The count shows customer rows only, without the total row, e.g. "202401~202403
            // 3건".
            lblStatus.Text = $"  조회 완료 — {ym1}~{ym3}   {rowI}건";
            // Because the total row is added only alongside customer rows, the grid is empty
            // exactly when the query returned no rows.
            if (dgv.Rows.Count == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex)
        {
            // Rows are cleared at the start, so after a failure midway the grid keeps only the
            // rows added before the exception.
            ErrorLogger.Log("frmSEG007.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    // =====================================================================
    // 헬퍼
    // =====================================================================
    private static string Fmt(decimal v) => v.ToString("#,##0.##");

    /// <summary>
    /// Uses the raw text box contents, not the validated values, so printouts show whatever is
    /// currently typed.
    /// </summary>
    private string BuildCond() =>
        $"작성월 {txtYY.Text}-{txtMM.Text} (직전3개월)";

    // =====================================================================
    // 툴바
    // =====================================================================
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    /// <summary>
    /// Printing and export use the current grid contents and do not run the search again.
    /// </summary>
    private void btnPrint_Click(object? sender, EventArgs e) =>
        GridReportHelper.PrintGrid(this, dgv, "매입세금계산서분기집계", BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e) =>
        GridReportHelper.ExcelExport(this, dgv, "매입세금계산서분기집계", BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) =>
        AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // =====================================================================
    // ★ 레지스트리 저장/복원 (폼별 창 위치/크기)
    // =====================================================================
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. The four bounds are stored as DWORD
            // values, which RestoreSettings reads back.
            using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk == null) return;
            rk.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
        }
        catch { /* 설정 저장 실패는 무시 */ }
    }

    private void RestoreSettings()
    {
        try
        {
            // A null key means nothing has been saved yet, so the size set in
            // InitializeComponent_Impl stays.
            using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null) return;
            // Each missing value falls back separately to the defaults given here.
            int left   = VB.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_LEFT",   40));
            int top    = VB.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_TOP",    40));
            // Width and height are raised to MinimumSize (1000x640); a stored width of 800 becomes
            // 1000. Left and top are not clamped.
            int width  = Math.Max(VB.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_WIDTH",  1060)), MinimumSize.Width);
            int height = Math.Max(VB.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 700)),  MinimumSize.Height);
            SetBounds(left, top, width, height);
        }
        catch { /* 기본값 유지 */ }
    }

    // =================================================================
    // 수동 UI 구성
    // =================================================================
    private void InitializeComponent_Impl()
    {
        // Assigning btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose and btnCal here goes
        // through their property setters, which attach the Click handlers.
        this.tsMain        = new ToolStrip();
        this.btnSearch     = new ToolStripButton();
        this.btnPrint      = new ToolStripButton();
        this.btnExcel      = new ToolStripButton();
        this.btnPrintSetup = new ToolStripButton();
        this.btnClose      = new ToolStripButton();
        this.pnlTop        = new Panel();
        this.txtYY         = new TextBox();
        this.txtMM         = new TextBox();
        this.btnCal        = new Button();
        this.txtSaup       = new TextBox();
        this.dgv           = new DataGridView();
        this.stBar         = new StatusStrip();
        this.lblStatus     = new ToolStripStatusLabel();

        // Suspends layout while controls are built; ResumeLayout(false) and PerformLayout at the
        // end apply it in one pass.
        SuspendLayout();

        this.Text = "매입세금계산서 분기집계";
        // The tag is the key used to remove this form's menu tab on close.
        this.Tag  = "FRMSEG007";
        this.BackColor       = Color.FromArgb(240, 242, 248);
        // Scaling is off, so the hard-coded pixel positions below are used as given.
        this.AutoScaleMode   = AutoScaleMode.None;
        this.MinimumSize      = new Size(1000, 640);
        this.KeyPreview       = true;
        this.Size            = new Size(1060, 700);

        // ── ToolStrip ────────────────────────────────────────────────
        tsMain.BackColor     = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle     = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer      = new DarkRenderer();
        tsMain.ShowItemToolTips = false;

        // Icons are single letters drawn by Ic; the key in each caption matches ProcessCmdKey.
        SetTsBtn(btnSearch,     "조회(F6)",  Ic("V"),  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",  Ic("P"),  Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"),  Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"),  Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,      "종료(ESC)", Ic("X"),  Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose
        });

        // ── pnlTop: 검색조건 ──────────────────────────────────────────
        pnlTop.Dock      = DockStyle.Top;
        pnlTop.Height    = 48;
        pnlTop.BackColor = SaleReportHelper.PanelBg;

        // 라벨: 작성월
        AddHdr(pnlTop, "작성월", 2, 1, 118);
        // 작성월 년(4) + 월(2) + 📅
        StyleNum(txtYY, 2, 48, 23);
        // StyleNum takes x, width, y in that order; y 23 places the boxes just below the headers
        // at y 1.
        StyleNum(txtMM, 50, 34, 23);
        btnCal.SetBounds(84, 23, 36, 24);
        btnCal.Text      = "\U0001F4C5";
        btnCal.Font      = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.Cursor    = Cursors.Hand;
        btnCal.TabStop   = false;

        // 라벨: 사업장
        AddHdr(pnlTop, "사업장", 120, 1, 260);
        // Read-only and skipped by Tab; it only displays the business place filled in Form_Load.
        StyleTxt(txtSaup, 120, 260, 23);
        txtSaup.ReadOnly  = true;
        txtSaup.TabStop   = false;
        txtSaup.BackColor = Color.FromArgb(245, 247, 252);

        // Header labels were already added by AddHdr; only the input controls are added here.
        pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, txtSaup });

        // ── dgv ──────────────────────────────────────────────────────
        ConfigGrid(dgv, 22);
        dgv.Dock = DockStyle.Fill;
        // Four fixed text columns come first; QuarterSumGrid then appends the month amount and VAT
        // columns.
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("대표자", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter));
        // The lambda maps right-aligned columns to MiddleRight and everything else to
        // MiddleCenter; NewCol converts the value back to a grid alignment.
        QuarterSumGrid.AddColumns(dgv, split: true, (h, w, a) =>
            NewCol(h, w, a == DataGridViewContentAlignment.MiddleRight
                ? ContentAlignment.MiddleRight
                : ContentAlignment.MiddleCenter));

        stBar.BackColor   = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The fill grid is added first so that it is docked last, taking the space left after the
        // status bar, toolbar and top panel claim their edges.
        Controls.Add(dgv);
        Controls.Add(pnlTop);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Header height is fixed at 22 with a 1-pixel top offset, so the label sits directly above the
    /// inputs at y 23.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        Label lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Height is fixed at 24. Numbers are right-aligned, unlike StyleTxt.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
        tb.TextAlign   = HorizontalAlignment.Right;
    }

    private static void StyleTxt(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
    }

    /// <summary>
    /// The grid is read-only, selects full rows and cannot add or delete rows.
    /// EnableHeadersVisualStyles must be false, or the custom header colours are ignored.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor   = Color.White;
        g.BorderStyle       = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode     = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect       = false;
        g.ReadOnly          = true;
        g.Font              = new Font("굴림", 10f);
        g.GridColor         = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        DataGridViewCellStyle h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        h.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight keep their alignment; any other value falls to MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment ga = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _                             => DataGridViewContentAlignment.MiddleLeft
        };
        // Columns are not sortable, so clicking a header cannot reorder rows and move the total
        // row away from the end.
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width,
            SortMode = DataGridViewColumnSortMode.NotSortable,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = ga, ForeColor = Color.Black } };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // AutoSize is off, so every toolbar button keeps the same 104x32 size whatever its
        // caption.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // 20x20 matches tsMain.ImageScalingSize, so the icon is not rescaled. The Graphics object
        // and font are disposed here, while the returned bitmap passes to the caller.
        Bitmap bmp = new Bitmap(20, 20);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode     = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (Font f = new Font("굴림", 10f, FontStyle.Bold))
            using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }
}
