/*
 * Builds a one-day settlement report as a five-column grid in a child window of the main form. On
 * load it restores the window bounds from the current user's registry and fills the date boxes
 * with today. A search (F6, the toolbar button, or Enter in the day box) clears the grid and
 * builds a LedgerQuery. It lets Scope accept or reject the query, then fetches the data from the
 * API client or the local sales service. Seven section builders then append rows in a fixed order.
 * Print and Excel pass the filled grid to GridReportHelper, and the bounds are saved on resize and
 * on close.
 */
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Forms;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using SylaFen.Core.Models;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Services;
using SylaFen.Core.Data;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmSALE033 : Form
{
    /// <summary>
    /// Registry key under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads;
    /// both must use the same path for the stored bounds to come back.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE033";
    /// <summary>
    /// Height used for the grid's row template and column headers, and set again on every row the
    /// Add helpers append.
    /// </summary>
    private const int ROW_HEIGHT = 28;
    /// <summary>
    /// Shared gray fill that marks label cells in the dual-label rows, header rows and the hdrCols
    /// cells of AddRow.
    /// </summary>
    private static readonly Color HDR_BG_COLOR = Color.FromArgb(224, 224, 224);
    /// <summary>
    /// Stays false until the Shown event, so the Resize fired by SetBounds inside RestoreSettings
    /// during Load does not write the bounds back.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Created once per form instance; ProSearch uses it to accept or reject the query and to
    /// choose the data source, and its AppendTo("") result is passed to the print and Excel
    /// exports.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    /// <summary>
    /// InitializeComponent_Impl creates the controls, and the property setters wire their events.
    /// The form-level handlers are attached after that.
    /// </summary>
    public frmSALE033()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// The bounds are restored before the date boxes are filled, so the date defaults to today no
    /// matter what is stored.
    /// </summary>
    private void Form_Load(object? sender, EventArgs e)
    {
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
    }

    /// <summary>
    /// A minimized window's bounds are not saved. The tab key passed to RemoveMenuTab matches the
    /// Tag set in InitializeComponent_Impl.
    /// </summary>
    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE033");
    }

    /// <summary>
    /// Saves on every resize once the form is visible and not minimized, so the last normal size is
    /// kept even if the close happens while minimized.
    /// </summary>
    private void Form_Resize(object? sender, EventArgs e)
    {
        if (_formShown && WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on, so these keys are caught form-wide. Returning true stops them from
    /// reaching the focused control; any other key falls through to the base handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintSale033Report(this, dgv, null, "일결산서", BuildPeriodStr(), Scope.AppendTo("")); return true;
            case Keys.F10: GridReportHelper.ExcelExportSale033(this, dgv, null, "일결산서", BuildPeriodStr(), Scope.AppendTo("")); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// The grid is cleared before Scope.Apply runs, so a rejected scope leaves an empty grid. The
    /// early return still passes through finally, which resumes layout and restores the cursor. Any
    /// exception is logged and shown in a message box, and the grid keeps whatever rows were added
    /// before the failure.
    /// </summary>
    private void ProSearch()
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            var query = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ymd = StYmd(),
                GiYmd = GiYmd()
            };
            if (!Scope.Apply(query, this, Text))
                return;

            // The API call is used only when the client is logged in and Scope.HasSacd is false;
            // otherwise a SalesService over the local repository answers the same query. The async
            // call is waited on synchronously, so the form blocks until data arrives.
            var data = QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                ? QuatafenApiClient.Instance.GetDaySettlementAsync(query).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance))
                    .GetDaySettlement(query);

            // The call order sets the order of the sections in the grid, and the print and Excel
            // exports read the grid in that order.
            Search1_TotalSale(data);
            Search2_BuseSummary(data);
            Search3_TotalBuy(data);
            Search4_CustSummary(data);
            Search5_Profit(data);
            Search6_Cash(data);
            Search7_AccountList(data);

            lblStatus.Text = $"  일자 {BuildPeriodStr()} 결산 완료";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE033.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// The month and day are left-padded to two digits before joining; the outer PadLeft(8) only
    /// matters when the year has fewer than four characters. Example: year "24", month "3", day "5"
    /// give "24"+"03"+"05" = "240305", padded to "00240305".
    /// </summary>
    private string StYmd() =>
        (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        
    /// <summary>
    /// Strings.Mid is 1-based, so this keeps the first six characters of StYmd (year and month) and
    /// puts "00" in the day position.
    /// </summary>
    private string GiYmd() =>
        (Strings.Mid(StYmd(), 1, 6) + "00").PadLeft(8, '0');

    // ── 검색1: 총매출 ─────────────
    private void Search1_TotalSale(DaySettlementData data)
    {
        // A null total is replaced by an empty TwoVal so the FmtN calls still run and show blanks.
        var ts = data.TotalSale ?? new TwoVal();
        AddDualLabelRow("총매출액", FmtN(ts.hap), "총입금액", FmtN(ts.gum));
    }

    // ── 검색2: 부서별 집계 ─────────────
    private void Search2_BuseSummary(DaySettlementData data)
    {
        var rows = data.BuseRows;
        // With no rows, the whole section is skipped, including its header and its trailing blank
        // row.
        if (rows.Count == 0) return;

        AddHeaderRow("부 서 명", "전 잔 고", "매출", "입금", "현 잔 고");

        foreach (var row in rows)
        {
            decimal prev = row.prevJango ?? 0m, hap = row.todayHap ?? 0m;
            decimal gum = row.todayGum ?? 0m, cur = row.curJango ?? 0m;
            // A row is shown unless all four amounts are zero; a null amount counts as zero.
            if (prev != 0 || hap != 0 || gum != 0 || cur != 0)
            {
                AddDataRow((row.name_010 ?? "").Trim(),
                    FmtN(prev), FmtN(hap), FmtN(gum), FmtN(cur));
            }
        }
        AddBlankRow();
    }

    // ── 검색3: 총매입 ─────────────
    private void Search3_TotalBuy(DaySettlementData data)
    {
        var tb = data.TotalBuy ?? new TwoVal();
        AddDualLabelRow("총매입액", FmtN(tb.hap), "총출금액", FmtN(tb.gum));
    }

    // ── 검색4: 거래처 집계 ─────────
    private void Search4_CustSummary(DaySettlementData data)
    {
        var rows = data.CustRows;
        // As in the department section, an empty list skips the header and the blank row.
        if (rows.Count == 0) return;

        AddHeaderRow("상호", "전 잔 고", "매입", "출금", "현 잔 고");

        foreach (var row in rows)
        {
            decimal prev = row.prevJango ?? 0m, hap = row.todayHap ?? 0m;
            decimal gum = row.todayGum ?? 0m, cur = row.curJango ?? 0m;
            // Unlike the department section, only the day's two amounts decide visibility, so a
            // customer that has balances but no activity that day is hidden.
            if (hap != 0 || gum != 0)
            {
                AddDataRow((row.sangho_030 ?? "").Trim(),
                    FmtN(prev), FmtN(hap), FmtN(gum), FmtN(cur));
            }
        }
        AddBlankRow();
    }

    // ── 검색5: 이익금액 ─────────────
    private void Search5_Profit(DaySettlementData data)
    {
        var pf = data.Profit ?? new ProfitSum();
        // Null profit fields become 0, which FmtN then shows as blank cells.
        decimal sale = pf.hap ?? 0m, cost = pf.won ?? 0m, gain = pf.pro ?? 0m;
        // The rate is gain as a percentage of sales, and it is 0 when sales are 0 to avoid
        // dividing by zero. Example: sale 300, gain 100 gives 33.333…, shown as "33.33".
        decimal pct = sale != 0 ? gain / sale * 100m : 0m;
        AddRow("매 출 액", FmtN(sale), "", "원가", FmtN(cost), hdrCols: new[] { 1 });
        // The rate is formatted directly instead of through FmtN, so a zero rate shows as "0"
        // rather than a blank.
        AddRow("이 익 금", FmtN(gain), "", "이 익 율", pct.ToString("#,##0.##"), hdrCols: new[] { 1, 4 });
        AddBlankRow();
    }

    // ── 검색6: 현금시재 ─────────────
    private void Search6_Cash(DaySettlementData data)
    {
        decimal prev = data.CashPrev, ibgum = data.CashIbgum, chulg = data.CashChulgum;
        // Example: previous 1,000 plus income 300 minus payments 200 gives a cash balance of
        // 1,100.
        decimal curJango = prev + ibgum - chulg;
        AddRow("전일잔고", FmtN(prev), "", "", "", hdrCols: new[] { 1 });
        AddRow("입금", FmtN(ibgum), "", "출금", FmtN(chulg), hdrCols: new[] { 1, 4 });
        AddRow("현금시재", FmtN(curJango), "", "", "", hdrCols: new[] { 1 });
        AddBlankRow();
    }

    // ── 검색7: 계정별 ─────────────
    private void Search7_AccountList(DaySettlementData data)
    {
        var rows = data.AccountRows;
        // The account section has no row filter and adds no trailing blank row, because it is the
        // last section.
        if (rows.Count == 0) return;

        AddHeaderRow("계 정 명", "입 금 액", "출 금 액", "메 모", "");

        foreach (var row in rows)
        {
            AddRow((row.name_010 ?? "").Trim(),
                FmtN(row.ibgum), FmtN(row.chulgum), (row.memo_200 ?? "").Trim(), "");
        }
    }

    // ── 그리드 행 추가 유틸 ──────────
    private void AddDualLabelRow(string labelA, string valC, string labelD, string valE)
    {
        // Column B stays empty. Cells 0 and 3 hold the bold gray labels, and cells 2 and 4 hold
        // the right-aligned values.
        int ri = dgv.Rows.Add(labelA, "", valC, labelD, valE);
        var row = dgv.Rows[ri];
        row.Height = ROW_HEIGHT;
        row.Cells[0].Style.BackColor = HDR_BG_COLOR;
        row.Cells[0].Style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        row.Cells[3].Style.BackColor = HDR_BG_COLOR;
        row.Cells[3].Style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        row.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        row.Cells[4].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
    }

    /// <summary>
    /// Styling goes through the row's DefaultCellStyle, so all five cells get the gray bold
    /// centered look, including empty ones.
    /// </summary>
    private void AddHeaderRow(string c1, string c2, string c3, string c4, string c5)
    {
        int ri = dgv.Rows.Add(c1, c2, c3, c4, c5);
        var row = dgv.Rows[ri];
        row.Height = ROW_HEIGHT;
        var hdrStyle = row.DefaultCellStyle;
        hdrStyle.BackColor = HDR_BG_COLOR;
        hdrStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        hdrStyle.ForeColor = Color.Black;
    }

    /// <summary>
    /// The first cell is left-aligned for the name, and cells 1 to 4 are right-aligned for the
    /// amounts.
    /// </summary>
    private void AddDataRow(string c1, string c2, string c3, string c4, string c5)
    {
        int ri = dgv.Rows.Add(c1, c2, c3, c4, c5);
        var row = dgv.Rows[ri];
        row.Height = ROW_HEIGHT;
        row.Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
        for (int i = 1; i <= 4; i++)
            row.Cells[i].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
    }

    /// <summary>
    /// Separates sections. With the grid's gridlines it shows as an empty band of the standard
    /// height.
    /// </summary>
    private void AddBlankRow()
    {
        int ri = dgv.Rows.Add("", "", "", "", "");
        dgv.Rows[ri].Height = ROW_HEIGHT;
    }

    /// <summary>
    /// hdrCols lists 1-based column numbers to style as labels, so {1, 4} marks cells 0 and 3.
    /// Numbers outside 1 to the cell count are skipped silently. Alignment is set on all five cells
    /// regardless of hdrCols.
    /// </summary>
    private void AddRow(string c1, string c2, string c3, string c4, string c5, int[] hdrCols = null)
    {
        int ri = dgv.Rows.Add(c1, c2, c3, c4, c5);
        var row = dgv.Rows[ri];
        row.Height = ROW_HEIGHT;
        if (hdrCols is not null)
            foreach (int col in hdrCols)
            {
                int idx = col - 1;
                if (idx >= 0 && idx < row.Cells.Count)
                {
                    row.Cells[idx].Style.BackColor = HDR_BG_COLOR;
                    row.Cells[idx].Style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                }
            }
        row.Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
        row.Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        row.Cells[2].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        row.Cells[3].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
        row.Cells[4].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
    }

    // ── 포맷 유틸 ──────────────
    private static string FmtN(decimal? v) =>
        (!v.HasValue || v.Value == 0) ? "" : v.Value.ToString("#,##0.##");
    /// <summary>
    /// Both overloads show zero (and null for the nullable one) as an empty string, and they drop
    /// trailing decimal zeros. Example: 1234.50 gives "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) =>
        v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Uses the same padding as StYmd but joins with dashes and leaves the year as typed. Example:
    /// "24", "3", "5" give "24-03-05".
    /// </summary>
    private string BuildPeriodStr()
    {
        string yy = txtYY.Text.Trim();
        string mm = txtMM.Text.Trim().PadLeft(2, '0');
        string dd = txtDD.Text.Trim().PadLeft(2, '0');
        return $"{yy}-{mm}-{dd}";
    }

    // ── 이벤트 핸들러 ─────────────────────────
    private void btnSearch_Click(object s, EventArgs e) => ProSearch();
    private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintSale033Report(this, dgv, null, "일결산서", BuildPeriodStr(), Scope.AppendTo(""));
    private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExportSale033(this, dgv, null, "일결산서", BuildPeriodStr(), Scope.AppendTo(""));
    private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object s, EventArgs e) => Close();

    /// <summary>
    /// Enter moves focus from year to month to day, and Enter in the day box starts the search.
    /// SuppressKeyPress keeps the Enter from being passed on as a key press. Other keys and unknown
    /// senders are ignored.
    /// </summary>
    private void ymd_KeyDown(object s, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        var boxes = new[] { txtYY, txtMM, txtDD };
        for (int i = 0; i < boxes.Length; i++)
        {
            if (!ReferenceEquals(s, boxes[i])) continue;
            if (i + 1 < boxes.Length) { boxes[i + 1].Focus(); boxes[i + 1].SelectAll(); }
            else ProSearch();
            return;
        }
    }

    /// <summary>
    /// SelectAll is posted with BeginInvoke, so it runs after the current Enter handling finishes
    /// and is not undone by the focus change.
    /// </summary>
    private void txt_Enter(object s, EventArgs e)
    {
        if (s is TextBox tb)
            BeginInvoke(() => tb.SelectAll());
    }

    // ── 레지스트리 ───────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if it does not exist. The values are
            // written as DWORDs, and any registry error is swallowed so closing or resizing never
            // fails.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// With no key, the size from InitializeComponent_Impl stays. A missing value falls back to 60,
    /// 60, 1100 and 800. The width and height are raised to at least MinimumSize, so a stored width
    /// of 500 becomes 1000.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1100)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
        }
        catch { }
    }

    // ── UI 초기화 ────────────────────────────────
    private void InitializeComponent_Impl()
    {
        // The controls are created here before any property is set; assigning them through the
        // property setters attaches their event handlers.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        btnDatePick = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        Text = "일결산서";
        Tag = "FRMSALE033";
        BackColor = Color.FromArgb(240, 242, 248);
        // AutoScaleMode None keeps the fixed pixel sizes below from being rescaled.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1000, 700);
        KeyPreview = true;
        Size = new Size(1100, 800);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]
            { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
              new ToolStripSeparator(), btnClose });

        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        // The positioning numbers and the date boxes are passed to SaleReportHelper, which lays
        // out the date input in the search panel.
        SaleReportHelper.PlaceDateInline(pnlSearch, "조회일자",
            0, 1, 23, txtYY, txtMM, txtDD, btnDatePick);

        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // The five columns A to E have hidden headers; all visible labels come from the rows the
        // Add helpers insert.
        dgv.Columns.Add(NewCol("A", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("B", 200, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("C", 200, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("D", 200, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("E", 200, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        dgv.ColumnHeadersVisible = false;
        dgv.RowHeadersVisible = false;
        dgv.Tag = "NOROWNO";

        // Sorting is turned off because the grid's row order is the report layout; sorting would
        // mix sections with their headers.
        foreach (DataGridViewColumn c in dgv.Columns)
            c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The Fill grid is added first so that the later-added toolbar, panel and status bar take
        // their edges before the grid fills what is left.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Shared grid setup: read-only, whole-row selection, no user-added or deleted rows, and a
    /// fixed row height. The header colors apply only when headers are made visible.
    /// </summary>
    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = ROW_HEIGHT;
        g.RowTemplate.Height = ROW_HEIGHT;
        var hdr = g.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(51, 68, 100);
        hdr.ForeColor = Color.White;
        hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
    }

    /// <summary>
    /// Maps the three supported ContentAlignment values to their cell equivalents; any other value
    /// falls back to middle-left.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var cellAlign = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = cellAlign,
                ForeColor = Color.Black
            }
        };
    }

    /// <summary>
    /// Gives every toolbar button the same fixed 110×36 size, white bold text and its own
    /// background color.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt;
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    [global::System.Diagnostics.DebuggerNonUserCode()]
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

    [global::System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent() { }

    // ── 필드 & 프로퍼티 ──────────────────────────
    private IContainer components;

    private System.Windows.Forms.ToolStrip _tsMain;
    private System.Windows.Forms.ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
    }

    private System.Windows.Forms.ToolStripButton _btnSearch;
    /// <summary>
    /// The setter moves the Click handler from the old button to the new one, so replacing the
    /// control never leaves a handler on a discarded instance or attaches it twice.
    /// </summary>
    private System.Windows.Forms.ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch is not null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch is not null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnPrint;
    private System.Windows.Forms.ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint is not null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint is not null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnExcel;
    private System.Windows.Forms.ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel is not null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel is not null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnPrintSetup;
    private System.Windows.Forms.ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup is not null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup is not null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnClose;
    private System.Windows.Forms.ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose is not null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose is not null) _btnClose.Click += btnClose_Click;
        }
    }

    private System.Windows.Forms.Panel pnlSearch;

    private System.Windows.Forms.TextBox _txtYY;
    /// <summary>
    /// All three date boxes share ymd_KeyDown and txt_Enter, and the setter re-wires both when the
    /// box is replaced. ymd_KeyDown tells the boxes apart by comparing the sender with these
    /// properties.
    /// </summary>
    private System.Windows.Forms.TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY is not null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY is not null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }

    private System.Windows.Forms.TextBox _txtMM;
    private System.Windows.Forms.TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM is not null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM is not null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }

    private System.Windows.Forms.TextBox _txtDD;
    private System.Windows.Forms.TextBox txtDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtDD;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD is not null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
            _txtDD = value;
            if (_txtDD is not null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
        }
    }

    private System.Windows.Forms.Button _btnDatePick;
    private System.Windows.Forms.Button btnDatePick
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnDatePick;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _btnDatePick = value;
    }

    private DataGridView _dgv;
    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value;
    }

    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
}
