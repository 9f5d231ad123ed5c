/*
 * Shows a tax-invoice summary for the chosen month and the two months before it, with each
 * customer's sales amount and VAT per month. The rows come from the local sales service or from
 * the API client, depending on login state. ProSearch validates the year and month and derives the
 * three yyyyMM keys. It builds a LedgerQuery from the combo filters, writes one grid row per
 * customer and then a total row. The combos are filled from the main database on Load, and the
 * window bounds are kept in a per-user registry key.
 */
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 세금계산서 분기집계 — 선택 월 기준 직전 3개월 거래처별 매출·부가세 집계
/// </summary>
public class frmSEG005 : Form
{
    /// <summary>
    /// GetType() returns the runtime type, so a derived form gets its own registry key rather than
    /// sharing this one.
    /// </summary>
    private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;

    /// <summary>
    /// Static, so every instance shares these fonts instead of allocating its own.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9.0f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10.0f, FontStyle.Bold);

    /// <summary>
    /// Stays false until Shown. This keeps the Resize events raised by construction and by
    /// RestoreSettings' SetBounds from writing bounds back to the registry.
    /// </summary>
    private bool _formShown;

    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlTop;
    private TextBox txtYY;
    private TextBox txtMM;
    private Button btnCal;
    private TextBox txtSaup;
    private ComboBox cboBuse;
    private ComboBox cboCar;
    private ComboBox cboSa;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmSEG005()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();
        LoadCombos();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window reports off-screen coordinates, so saving them would restore the form
        // out of view.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        // The MDI tab is removed by the key stored in Tag.
        if (MdiParent is frmMain main) main.RemoveMenuTab(AppGlobals.ProgIdOf(this));
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Each key mirrors a toolbar button. Returning true consumes the key, and any other key
        // falls through to the base handler.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9:
                {
                    GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());
                    return true;
                }
            case Keys.F10:
                {
                    GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond(), "");
                    return true;
                }
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ── Combo ────────────────────────────────────────────────
    private void LoadCombos()
    {
        // All three lookups share one connection. If a query throws, the error is only logged, and
        // the combos filled before it keep their items while the rest stay as they were.
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Codes with gubun_010 'C' fill the delivery-department combo and codes with 'P' fill
            // the sales-department combo, both from the same WJ010 table.
            FillCombo(cboCar, conn.Query<(string code, string name)>(
                "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).ToList());
            FillCombo(cboBuse, conn.Query<(string code, string name)>(
                "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).ToList());
            // Only employee codes whose first character is 0 through 6 are listed.
            FillCombo(cboSa, conn.Query<(string code, string name)>(
                "SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 WHERE saup_050=@S AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050",
                new { S = AppGlobals.SaupCd }).ToList());
        }
        catch (Exception ex) { ErrorLogger.Log("frmSEG005.LoadCombos", ex); }
    }

    /// <summary>
    /// A blank first item stands for "no filter" and is selected by default. Null codes and names
    /// from the query become empty strings and are trimmed.
    /// </summary>
    private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows)
    {
        cbo.Items.Clear();
        cbo.Items.Add(new ComboItem("", ""));
        foreach (var r in rows) cbo.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
        cbo.SelectedIndex = 0;
    }

    /// <summary>
    /// Yields "" both for the blank first item and when nothing is selected, so an unfilled combo
    /// reads the same as "all".
    /// </summary>
    private static string CboVal(ComboBox cbo) => cbo.SelectedItem is ComboItem ci ? ci.Code : "";
    private sealed class ComboItem
    {
        public readonly string Code, Name;
        public ComboItem(string c, string n) { Code = c; Name = n; }
        /// <summary>
        /// The blank item displays as "(전체)", and the others display as code and name, e.g. "P01
        /// Sales".
        /// </summary>
        public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Code + " " + Name;
    }

    /// <summary>
    /// Holds customer identity plus a nullable amount/VAT pair for each of the three months.
    /// </summary>
    private sealed class QRow
    {
        public string custcd { get; set; }
        public string sangho { get; set; }
        public string name { get; set; }
        public string taxno { get; set; }
        public decimal? m1amt { get; set; }
        public decimal? m1vat { get; set; }
        public decimal? m2amt { get; set; }
        public decimal? m2vat { get; set; }
        public decimal? m3amt { get; set; }
        public decimal? m3vat { get; set; }
    }

    // ── 조회 ─────────────────────────────────────────────────
    private void btnCal_Click(object sender, EventArgs e)
    {
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    private void ProSearch()
    {
        // Conversion.Val reads the leading numeric part, so "2024x" gives 2024 and an empty box
        // gives 0, which fails the range check below.
        int year = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int month = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (year < 1900 || month < 1 || month > 12)
        {
            MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }

        // 선택 월 기준 직전 3개월: m1(-2개월) m2(-1개월) m3(선택월)
        var m3 = new DateTime(year, month, 1);
        var m2 = m3.AddMonths(-1);
        var m1 = m3.AddMonths(-2);
        string ym1 = m1.ToString("yyyyMM"), ym2 = m2.ToString("yyyyMM"), ym3 = m3.ToString("yyyyMM");
        // Headers are relabelled with the three months before the rows are cleared, and this step
        // runs even if the query later fails.
        QuarterSumGrid.SetHeaders(dgv, split: true, m1, m2, m3);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            // Running totals per month for amount and VAT. They feed the single total row.
            decimal t1a = 0, t1v = 0, t2a = 0, t2v = 0, t3a = 0, t3v = 0;
            var query = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ym1 = ym1,
                Ym2 = ym2,
                Ym3 = ym3,
                Buse = CboVal(cboBuse),
                Car = CboVal(cboCar),
                Sacd = CboVal(cboSa),
            };
            IReadOnlyList<InvoiceQuarterRow> rows;
            // Not logged in means the local database through SalesService. Logged in means the API
            // client.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                var salesSvc = new SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance));
                rows = LocalQuarter(salesSvc, query);
            }
            else
            {
                // Blocks the UI thread until the async API call completes, and an exception from
                // it reaches the catch below.
                rows = ApiQuarter(query);
            }

            int n = 0;
            foreach (var r in rows)
            {
                // Null amounts count as zero both in the row and in the totals.
                decimal a1 = r.m1amt ?? 0, v1 = r.m1vat ?? 0, a2 = r.m2amt ?? 0, v2 = r.m2vat ?? 0, a3 = r.m3amt ?? 0, v3 = r.m3vat ?? 0;
                QuarterSumGrid.AddCust(dgv, split: true, n++, (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), (r.name ?? "").Trim(), (r.taxno ?? "").Trim(), a1, v1, a2, v2, a3, v3);
                t1a += a1; t1v += v1; t2a += a2; t2v += v2; t3a += a3; t3v += v3;
            }

            // The total row is added only when at least one customer row exists. So the grid is
            // empty exactly when n is 0, which the message check below relies on.
            if (n > 0) QuarterSumGrid.AddTotal(dgv, split: true, t1a, t1v, t2a, t2v, t3a, t3v);
            // n counts customer rows only, not the total row.
            lblStatus.Text = $"  조회 완료 — {ym1}~{ym3}   {n}건";
            if (dgv.Rows.Count == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG005.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs on success and failure alike, so the grid layout and the cursor are always
            // restored.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Virtual, so a derived form can change the data source or the report title without touching
    /// ProSearch.
    /// </summary>
    protected virtual IReadOnlyList<InvoiceQuarterRow> LocalQuarter(SalesService svc, LedgerQuery q) => svc.GetTaxInvoiceQuarter(q);
    protected virtual IReadOnlyList<InvoiceQuarterRow> ApiQuarter(LedgerQuery q) => QuatafenApiClient.Instance.GetTaxInvoiceQuarterAsync(q).GetAwaiter().GetResult();
    protected virtual string ReportTitle => "세금계산서분기집계";

    /// <summary>
    /// Thousands separators with up to two decimals, e.g. 1234567.5 becomes "1,234,567.5" and 1000
    /// becomes "1,000".
    /// </summary>
    private static string Fmt(decimal v) => v.ToString("#,##0.##");

    /// <summary>
    /// Builds the condition line passed to print and Excel export. It uses the raw year and month
    /// text as typed, not the validated values, and the combo display text for each active filter,
    /// joined by three spaces.
    /// </summary>
    private string BuildCond()
    {
        var p = new List<string> { $"작성월 {txtYY.Text}-{txtMM.Text} (직전3개월)" };
        if (!string.IsNullOrEmpty(CboVal(cboBuse))) p.Add("영업부서 " + cboBuse.Text);
        if (!string.IsNullOrEmpty(CboVal(cboCar))) p.Add("배송 " + cboCar.Text);
        if (!string.IsNullOrEmpty(CboVal(cboSa))) p.Add("사원 " + cboSa.Text);
        return string.Join("   ", p);
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond(), "");
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ── 설정 저장/복원 ───────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey creates the key on first save. Any registry error is swallowed, so a
            // failed save never disturbs closing or resizing.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // With no saved key the form keeps the 1060x700 size set during construction. Each
            // missing value falls back to its own default.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Width and height are clamped to MinimumSize (1000x640), but left and top are applied
            // as stored.
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1060)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
        }
        catch { }
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // Disposal of components is guarded by a null check.
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Left empty. The controls are built by InitializeComponent_Impl, which the constructor calls
    /// right after this.
    /// </summary>
    private void InitializeComponent()
    {
    }

    // ══════════════════════════════════════════════════════════
    // UI 빌드
    // ══════════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        // All controls are created before any event is wired or layout is set, because the helper
        // methods below position and style these instances.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlTop = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        txtSaup = new TextBox();
        cboBuse = new ComboBox();
        cboCar = new ComboBox();
        cboSa = new ComboBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        btnCal.Click += btnCal_Click;

        SuspendLayout();
        Text = "세금계산서 분기집계";
        // Tag holds the program key used for the MDI tab.
        Tag = "FRMSEG005";
        BackColor = Color.FromArgb(240, 242, 248);
        // With scaling off, the hard-coded pixel positions below stay exact.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1000, 640);
        // Lets the form see key presses that its child controls receive.
        KeyPreview = true;

        Size = new Size(1060, 700);

        // ── Toolbar ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ShowItemToolTips = false;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

        // ── 조회조건 ──
        pnlTop.Dock = DockStyle.Top;
        pnlTop.Height = 48;
        pnlTop.BackColor = SaleReportHelper.PanelBg;

        // Each header label sits at y=1 above its inputs at y=23 and spans their width. For
        // example, 작성월 covers 118 px: the year box (2–50), the month box (50–84) and the calendar
        // button (84–120).
        AddHdr(pnlTop, "작성월", 2, 1, 118);
        // StyleNum takes (x, width, y), so this places the year box at x=2, y=23 with width 48.
        StyleNum(txtYY, 2, 48, 23);
        StyleNum(txtMM, 50, 34, 23);
        btnCal.SetBounds(84, 23, 36, 24);
        btnCal.Text = "📅";
        btnCal.Font = new Font("Segoe UI Symbol", 10.0f);
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;

        AddHdr(pnlTop, "사업장", 120, 1, 260);
        StyleTxt(txtSaup, 120, 260, 23);
        txtSaup.ReadOnly = true; txtSaup.TabStop = false; txtSaup.BackColor = Color.FromArgb(245, 247, 252);

        AddHdr(pnlTop, "영업부서", 380, 1, 150);
        StyleCbo(cboBuse, 380, 150, 23);
        AddHdr(pnlTop, "배송부서", 530, 1, 150);
        StyleCbo(cboCar, 530, 150, 23);
        AddHdr(pnlTop, "사원", 680, 1, 150);
        StyleCbo(cboSa, 680, 150, 23);

        pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, txtSaup, cboBuse, cboCar, cboSa });

        // ── 그리드 ──
        ConfigGrid(dgv, rowH: 22);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("대표자", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter));

        // 동적 컬럼(월별 총매출·부가세 + 합계) 추가
        QuarterSumGrid.AddColumns(dgv, split: true, (h, w, a) => NewCol(h, w, a == DataGridViewContentAlignment.MiddleRight ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter));

        // ── 상태바 ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking is applied to the last-added controls first. The status bar and toolbar claim
        // their edges, then the top panel, and the grid added first fills what remains.
        Controls.Add(dgv);
        Controls.Add(pnlTop);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── 레이아웃 헬퍼 ────────────────────────────────────────
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // A fixed-size bordered label with centred text acts as a column header over the input
        // beneath it.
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

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        // Height is fixed at 24 regardless of the caller.
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleTxt(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        // DropDownList stops free text, so only the loaded items can be chosen.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        cbo.Font = _tbFont;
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
        // The grid is display-only: it is read-only, rows cannot be added or deleted, and only one
        // full row is selected at a time.
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10.0f, FontStyle.Regular);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        // Visual styles are turned off so the custom header background and foreground colours
        // below actually show.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Columns are not sortable, which keeps rows in insertion order so the total row added
        // last stays at the bottom.
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            SortMode = DataGridViewColumnSortMode.NotSortable,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                          : align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                          : DataGridViewContentAlignment.MiddleLeft,
                ForeColor = Color.Black
            }
        };
    }

    // ── 툴바버튼 / 아이콘 ────────────────────────────────────
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        // AutoSize is off so every button gets the same fixed 104x32 size.
        b.AutoSize = false;
        b.Size = new Size(104, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws one white letter centred on a transparent 20x20 bitmap. The Graphics, font and format
    /// are disposed, and the bitmap is returned for the button to keep.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10.0f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// Gives the toolbar a flat look by setting every gradient stop and the border to the toolbar's
    /// own background colour.
    /// </summary>
    private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
