/*
 * Shows a read-only sales ledger for one product over a date range, optionally narrowed to one
 * customer, reading CAR120 rows joined to product and customer tables. ProSearch reads the date,
 * product and customer text boxes and passes them to QueryRows, which returns rows sorted by date.
 * It then fills the grid, inserting a bold subtotal row after each date and one grand-total row at
 * the end. While filling, it feeds each row's 구분, 과세 and 금액 values to the summary panel. Print and
 * Excel export both read the filled grid, plus a period string and a heading string built from the
 * same text boxes. Window bounds are saved to and restored from a per-form registry key.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>
/// 단품매출원장 (VB6: FrmCARSALE007) — CAR120 TERM 모드.
/// </summary>
public class frmCARSALE007 : Form
{
    private const string PROG_ID = "frmCARSALE007";
    /// <summary>
    /// Set only in Shown, so Resize events raised during construction and by RestoreSettings's
    /// SetBounds in Load do not write bounds back to the registry.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Created during UI build and only ever used through null-conditional calls, so a null panel
    /// just skips the summary.
    /// </summary>
    private SaleSumPanel? _sum;

    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtStYY;
    private TextBox txtStMM;
    private TextBox txtStDD;
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnStPick;
    private Button btnEdPick;
    private TextBox txtJpNm;
    private TextBox txtJpCd;
    private Button btnPickJp;
    private TextBox txtCustNm;
    private TextBox txtCustCd;
    private Button btnPickCust;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// The subkey ends with the runtime type name, so each form class keeps its own saved bounds
    /// under the current user.
    /// </summary>
    private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;

    public frmCARSALE007()
    {
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the first show; the Resize this causes is not saved back
        // because _formShown is still false.
        RestoreSettings();
        ApplyPerm();
        InitDateInputs();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtJpNm.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are skipped while minimized, because the minimized left, top and size would be
        // stored and restored next time.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Saves on every resize after the form is first shown, so the registry holds the latest
        // non-minimized bounds even if closing is abnormal.
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    private void ApplyPerm()
    {
        string useKey = CarFormHelper.GetUseKey(PROG_ID);
        // With an empty use key the buttons keep their designer visibility (all shown); otherwise
        // each button is shown or hidden by HasBit at positions 1, 5 and 6, and print and print
        // setup share position 5.
        if (string.IsNullOrEmpty(useKey)) return;
        btnSearch.Visible = CarFormHelper.HasBit(useKey, 1);
        btnPrint.Visible = CarFormHelper.HasBit(useKey, 5);
        btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
        btnExcel.Visible = CarFormHelper.HasBit(useKey, 6);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            // Available is false for a button that ApplyPerm hid, so the shortcut then does
            // nothing, yet it still returns true and the key goes no further.
            case Keys.F6: if (btnSearch.Available) ProSearch(); return true;
            case Keys.F9: if (btnPrint.Available) GridReportHelper.PrintSale007Report(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay()); return true;
            case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExportSale007(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay()); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDateInputs()
    {
        // The start date is the first day of the current month and the end date is today, for
        // example 2024 / 03 / 01 to 2024 / 03 / 17.
        DateTime today = DateTime.Now;
        DateTime monthFirst = new DateTime(today.Year, today.Month, 1);
        txtStYY.Text = monthFirst.ToString("yyyy");
        txtStMM.Text = monthFirst.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = today.ToString("yyyy");
        txtEdMM.Text = today.ToString("MM");
        txtEdDD.Text = today.ToString("dd");
    }

    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            // Enter and F1 both open the product picker; SuppressKeyPress keeps the Enter from
            // also reaching the text box.
            case Keys.Enter: e.SuppressKeyPress = true; DoJepumSearch(); break;
            case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); break;
        }
    }

    private void txtJpNm_TextChanged(object? sender, EventArgs e)
    {
        // Typing in the name invalidates any code picked earlier; ProSearch refuses to run with an
        // empty code, so a renamed product must be picked again.
        txtJpCd.Text = "";
    }

    private void btnPickJp_Click(object? sender, EventArgs e) => DoJepumSearch();

    private void DoJepumSearch()
    {
        string keyword = (txtJpNm.Text ?? "").Trim();
        // An empty keyword does not open the picker and only returns focus to the name box.
        if (keyword.Length == 0) { txtJpNm.Focus(); return; }
        try
        {
            var picked = JepumSearchHelper.Search(keyword, "", "매출처", "", "", "B", this);
            // A null result means nothing was chosen, and the typed text is selected for retyping;
            // on success both name and code are filled, the name first, because setting the name
            // clears the code.
            if (picked == null) { txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
            txtJpNm.Text = picked.JpNm;
            txtJpCd.Text = picked.JpCd;
            txtJpCd.Focus();
            txtJpCd.SelectAll();
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSALE007.DoJepumSearch", ex); }
    }

    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
            case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
        }
    }

    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Same rule as the product box: changing the customer name clears the customer code, so
        // the query then runs for all customers.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        string keyword = (txtCustNm.Text ?? "").Trim();
        if (keyword.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            // Fills name and code from the picked entry, trimmed, in the same name-then-code order
            // as the product picker.
            var picked = CarCustSearchHelper.SearchSales(keyword);
            if (picked == null) { txtCustNm.Focus(); txtCustNm.SelectAll(); return; }
            txtCustNm.Text = (picked.Name ?? "").Trim();
            txtCustCd.Text = (picked.Code ?? "").Trim();
            txtCustCd.Focus();
            txtCustCd.SelectAll();
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSALE007.DoCustSearch", ex); }
    }

    private void ProSearch()
    {
        // The date parts are joined and left-padded to 8 characters, e.g. "2024"+"03"+"05" gives
        // "20240305". The query compares these as strings, so month and day are each
        // zero-padded to two digits for BETWEEN to order correctly.
        string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string jpcd = (txtJpCd.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();

        // The product code is required, but the customer code is optional.
        if (jpcd.Length == 0)
        {
            MessageBox.Show("상품을 입력 후 조회하세요.", Text);
            txtJpNm.Focus();
            return;
        }

        string saup = (AppGlobals.CarSaupCD ?? "").Trim();
        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended while rows are cleared and added; the finally block resumes it
            // and resets the cursor even on the no-data return and on errors.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            // The previous grid rows and summary are cleared before querying, so a failed or empty
            // search leaves an empty grid.
            _sum?.Clear();

            var rows = QueryRows(saup, stYmd, edYmd, jpcd, custCd);

            if (rows.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Rows arrive sorted by date, so a change of ymd marks the end of a day. For example,
            // rows dated 20240305, 20240305, 20240306 produce: a 03-05 row, a row with a blank
            // date, a 03-05 subtotal, a 03-06 row, a 03-06 subtotal, then the total.
            string prevYmd = "";
            decimal[] daySum = new decimal[6];   // box, ea, tot, amt, vat, hap
            decimal[] totSum = new decimal[6];

            foreach (var r in rows)
            {
                // The subtotal for the finished day is written before this row is added, and it
                // reads daySum before a fresh array replaces it.
                if (prevYmd.Length > 0 && (r.ymd ?? "") != (prevYmd ?? ""))
                {
                    AddDaySubtotal(prevYmd, daySum);
                    daySum = new decimal[6];
                }

                // Only the first row of each date shows the date, in MM-DD form; later rows of
                // that date leave the date cell blank.
                string ymdDisplay = (r.ymd ?? "") != (prevYmd ?? "") ? FormatYmdShort(r.ymd) : "";
                string gubunDisplay = r.gubun_120?.Trim() ?? "";
                // The default values 매출 and 과세 (and blanks) show as empty, so only rows that
                // differ from the default stand out in the 구분 and 과세 columns.
                if (string.IsNullOrEmpty(gubunDisplay) || gubunDisplay == "매출") gubunDisplay = "";
                string vatDisplay = r.vatgb_120?.Trim() ?? "";
                if (string.IsNullOrEmpty(vatDisplay) || vatDisplay == "과세") vatDisplay = "";

                // The values follow the grid's 20 columns in order; the 전표 through 단위 columns are
                // hidden but still receive their values.
                dgv.Rows.Add(
                    ymdDisplay,
                    r.custcd_120?.Trim() ?? "",
                    r.sangho_030?.Trim() ?? "",
                    r.junno_120?.Trim() ?? "",
                    r.seq_120?.ToString() ?? "",
                    r.jpcd_120?.Trim() ?? "",
                    r.jpnm_020?.Trim() ?? "",
                    r.unit_020?.Trim() ?? "",
                    r.danwi_020?.Trim() ?? "",
                    FmtN(r.boxqty_120),
                    FmtN(r.eaqty_120),
                    FmtN(r.totqty_120),
                    FmtN(r.slboxga_120),
                    FmtN(r.sleaga_120),
                    FmtN(r.amt_120),
                    FmtN(r.vat_120),
                    FmtN(r.hap_120),
                    gubunDisplay,
                    vatDisplay,
                    r.memo_120?.Trim() ?? "");

                // Null amounts count as zero in both the day and grand sums, so the arrays stay in
                // the box, ea, tot, amt, vat, hap order.
                decimal b = r.boxqty_120 ?? 0, ea = r.eaqty_120 ?? 0, t = r.totqty_120 ?? 0,
                        amt = r.amt_120 ?? 0, v = r.vat_120 ?? 0, h = r.hap_120 ?? 0;
                daySum[0] += b; daySum[1] += ea; daySum[2] += t;
                daySum[3] += amt; daySum[4] += v; daySum[5] += h;
                totSum[0] += b; totSum[1] += ea; totSum[2] += t;
                totSum[3] += amt; totSum[4] += v; totSum[5] += h;
                // The summary panel gets the raw, untrimmed 구분 and 과세 values with the row's 금액,
                // not the blanked display strings.
                _sum?.Add(r.gubun_120, r.vatgb_120 ?? "", h);

                prevYmd = r.ymd;
            }

            // Flushes the last date's subtotal, which the loop never reaches because no following
            // row changes the date.
            if (prevYmd.Length > 0) AddDaySubtotal(prevYmd, daySum);
            AddTotal(totSum);
            _sum?.Show();

            // The row count includes subtotal and total rows. For example, 3 data rows over 2
            // dates show 3 + 2 + 1 = 6.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행  /  상품: {txtJpCd.Text} {txtJpNm.Text}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCARSALE007.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private static List<SalesRow> QueryRows(string saup, string stYmd, string edYmd,
                                            string jpcd, string custCd)
    {
        string sql =
            @"SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030,
       t.junno_120, t.seq_120, t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020,
       t.boxqty_120, t.eaqty_120, t.totqty_120, t.slboxga_120, t.sleaga_120,
       t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120, t.memo_120
  FROM CAR120 t
  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120
  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120
 WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED
   AND t.jpcd_120 = @J ";
        // The customer filter is appended only when a code is given; otherwise every customer of
        // the product is returned.
        if (custCd.Length > 0) sql += " AND t.custcd_120 = @C ";
        // Date must be the first sort key, because ProSearch's subtotal logic assumes that rows
        // with the same date are contiguous.
        sql += " ORDER BY t.ymd_120, t.custcd_120, t.junno_120, t.totqty_120, t.sleaga_120, t.seq_120 ASC";

        using var conn = DbHelper.GetMainConnection();
        // The result is turned into a list before the using declaration disposes the connection at
        // method exit.
        return conn.Query<SalesRow>(sql, new { S = saup, ST = stYmd, ED = edYmd, J = jpcd, C = custCd }).AsList();
    }

    private void AddDaySubtotal(string ymd, decimal[] sum)
    {
        // The date cell shows MM-DD and the 구분 column carries 소계; price columns stay blank because
        // prices are not summed.
        int r = dgv.Rows.Add(
            FormatYmdShort(ymd),
            "", "", "", "", "", "", "", "",
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]),
            "", "",
            FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]),
            "소계", "", "");
        // The row's own style is set, so the blue band and bold font apply only to this subtotal
        // row.
        var cs = dgv.Rows[r].DefaultCellStyle;
        cs.BackColor = Color.FromArgb(232, 240, 252);
        cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        cs.ForeColor = Color.Black;
    }

    private void AddTotal(decimal[] sum)
    {
        // The grand total leaves the date blank and marks 구분 with 합계, using a different background
        // from the subtotals.
        int r = dgv.Rows.Add(
            "", "", "", "", "", "", "", "", "",
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]),
            "", "",
            FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]),
            "합계", "", "");
        var cs = dgv.Rows[r].DefaultCellStyle;
        cs.BackColor = Color.FromArgb(255, 245, 220);
        cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        cs.ForeColor = Color.Black;
    }

    private static string FormatYmdShort(string ymd)
    {
        // Null or fewer than 8 characters is returned unchanged; otherwise yyyyMMdd gives MM-dd,
        // for example 20240305 gives 03-05.
        if (ymd == null || ymd.Length < 8) return ymd;
        return ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
    }

    private static string FmtN(decimal? v)
    {
        // Null and zero both display as blank, so a subtotal or total whose sum is 0 also shows an
        // empty cell.
        if (v == null || v == 0) return "";
        // Thousands separators with up to two decimals shown only when present: 1234.5 gives
        // 1,234.5 and 1000 gives 1,000.
        return v.Value.ToString("#,##0.##");
    }

    private string BuildPeriodStr()
    {
        // The year is used as typed while month and day are padded, so 2024 / 3 / 5 gives
        // 2024-03-05 in the period string.
        string stDD = txtStYY.Text.Trim();
        string stMM = txtStMM.Text.Trim().PadLeft(2, '0');
        string stDY = txtStDD.Text.Trim().PadLeft(2, '0');
        string edDD = txtEdYY.Text.Trim();
        string edMM = txtEdMM.Text.Trim().PadLeft(2, '0');
        string edDY = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{stDD}-{stMM}-{stDY} ~ {edDD}-{edMM}-{edDY}";
    }

    private string BuildCustDisplay()
    {
        var parts = new List<string>();
        string jpNm = (txtJpNm.Text ?? "").Trim();
        string jpCd = (txtJpCd.Text ?? "").Trim();
        string custNm = (txtCustNm.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();
        // Each part appears only when its name is filled, with the code in parentheses when known,
        // for example 상품 : name (code)   매출처 : 전체 when no customer name is entered.
        if (jpNm.Length > 0)
            parts.Add(jpCd.Length > 0 ? $"상품 : {jpNm} ({jpCd})" : $"상품 : {jpNm}");
        if (custNm.Length > 0)
            parts.Add(custCd.Length > 0 ? $"매출처 : {custNm} ({custCd})" : $"매출처 : {custNm}");
        else
            parts.Add("매출처 : 전체");
        return string.Join("   ", parts);
    }

    public void PreloadAndSearch(string jpcd, string jpnm, string stYmd, string edYmd,
                                 string custCd = "", string custNm = "")
    {
        // Names are set before codes because each name box's TextChanged clears its code box; the
        // other order would leave the codes empty.
        txtJpNm.Text = jpnm;
        txtJpCd.Text = jpcd;
        txtCustNm.Text = custNm;
        txtCustCd.Text = custCd;

        // A date string shorter than 8 characters leaves that side's current date boxes unchanged;
        // longer strings use only their first 8 characters.
        if (stYmd.Length >= 8)
        {
            txtStYY.Text = stYmd.Substring(0, 4);
            txtStMM.Text = stYmd.Substring(4, 2);
            txtStDD.Text = stYmd.Substring(6, 2);
        }
        if (edYmd.Length >= 8)
        {
            txtEdYY.Text = edYmd.Substring(0, 4);
            txtEdMM.Text = edYmd.Substring(4, 2);
            txtEdDD.Text = edYmd.Substring(6, 2);
        }
        // The search then runs with the usual checks, so an empty jpcd shows the product-required
        // message instead of querying.
        ProSearch();
    }

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object? sender, EventArgs e)
        => GridReportHelper.PrintSale007Report(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay());

    private void btnExcel_Click(object? sender, EventArgs e)
        => GridReportHelper.ExcelExportSale007(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay());

    private void btnPrintSetup_Click(object? sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // The array sets the Enter-key focus order. This handler is attached only to the date
        // boxes and the two code boxes, so Enter on the end day moves to the product name, and
        // Enter on the product code moves to the customer name.
        var boxes = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd, txtCustNm, txtCustCd };
        for (int i = 0; i < boxes.Length; i++)
        {
            if (sender == boxes[i])
            {
                // Enter in the last box, the customer code, runs the search instead of moving
                // focus.
                if (sender == txtCustCd) ProSearch();
                else if (i + 1 < boxes.Length) { boxes[i + 1].Focus(); boxes[i + 1].SelectAll(); }
                return;
            }
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is posted with BeginInvoke so it runs after the focus change has finished,
        // rather than being undone by the caret placement of the click that gave focus.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ── 설정 저장/복원 ────────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it; any registry error is swallowed, so saving
            // never interrupts resizing or closing.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Defaults apply only to missing values inside an existing key; with no key at all the
            // designer size of 1400 by 800 stays.
            int w = Convert.ToInt32(key.GetValue("FORM_WIDTH", 1500));
            int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800));
            int l = Convert.ToInt32(key.GetValue("FORM_LEFT", 60));
            int t = Convert.ToInt32(key.GetValue("FORM_TOP", 60));
            // Width and height are raised to at least MinimumSize, so a stored width of 1200
            // restores as 1300.
            this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
        }
        catch { }
    }

    // =======================================================
    //  UI 빌드
    // =======================================================
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
        txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
        btnStPick = new Button(); btnEdPick = new Button();
        txtJpNm = new TextBox(); txtJpCd = new TextBox(); btnPickJp = new Button();
        txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();

        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ── Tsmain (도구모음) ──
        Text = "단품매출원장";
        Tag = "FRMCARSALE007";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        // The 1300 by 700 minimum also bounds the restored size in RestoreSettings.
        MinimumSize = new Size(1300, 700);
        KeyPreview = true;
        Size = new Size(1400, 800);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

        // The print setup button sits between print and Excel on the toolbar, while the Escape
        // close shortcut is handled in ProcessCmdKey.
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
        });

        // ── pnlSearch : 매출기간·상품·매출처 같은 줄 ──
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        SaleReportHelper.PlaceCustInline(pnlSearch, "상품",
            328, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처",
            588, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60);

        // ── 합계 요약 → 매출처 우측 ──
        _sum = SaleSumPanel.Place(pnlSearch,
            848, 1, 23, 100).Accent();

        // The panel height is fixed after the date, product, customer and summary controls are
        // placed on it at fixed x positions along one row.
        pnlSearch.Height = 48;

        // ── dgv ──
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // The column order here matches the order of values in ProSearch's Rows.Add and the
        // subtotal and total rows, and the hidden-column indices below depend on it.
        dgv.Columns.Add(NewCol("일자", 55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전표", 80, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량", 65, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스가", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 95, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항", 150, ContentAlignment.MiddleLeft));
        // Applied while all columns are still visible; it matches columns by header text and
        // checks adjacency by DisplayIndex.
        ApplyQtyGroupHeader(dgv);

        // 전표/순번/품번/품명/규격/단위 컬럼 숨김
        dgv.Columns[3].Visible = false; // 전표
        dgv.Columns[4].Visible = false; // 순번
        dgv.Columns[5].Visible = false; // 품번
        dgv.Columns[6].Visible = false; // 품명
        dgv.Columns[7].Visible = false; // 규격
        dgv.Columns[8].Visible = false; // 단위

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Programmatic sort mode stops header clicks from sorting the grid automatically, so
        // subtotal and total rows stay under the rows they sum.
        foreach (DataGridViewColumn col in dgv.Columns)
            col.SortMode = DataGridViewColumnSortMode.Programmatic;

        // ── stBar ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Event ──
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;

        foreach (TextBox tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpCd, txtCustCd })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter += txt_Enter;
        }
        txtJpNm.KeyDown += txtJpNm_KeyDown;
        txtJpNm.TextChanged += txtJpNm_TextChanged;
        txtJpNm.Enter += txt_Enter;
        btnPickJp.Click += btnPickJp_Click;
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter += txt_Enter;
        btnPickCust.Click += btnPickCust_Click;

        // Docking is laid out from the last-added control backward, so the status bar and toolbar
        // take their edges first, then the search panel, and the grid fills what remains.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Each date triple is attached as a unit, separately for the start and end dates.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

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
        g.Font = new Font("굴림", 10F, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = 26;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// 박스수/낱개수 가로 2칸 위로 "수량", 박스가/낱개가 가로 2칸 위로 "단가" 그룹 줄(2줄 헤더).
    /// 총수량이 낱개수 바로 다음에 있으면 "수량" 그룹은 가로 3칸.
    /// </summary>
    private static void ApplyQtyGroupHeader(DataGridView g)
    {
        // Checks that column l sits directly right of column a in display order; a -1 index from a
        // missing header fails the check without touching Columns.
        bool Adj(int a, int l) => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
        try
        {
            // Indices stay -1 for any header text not found, which disables the group that needs
            // it.
            int iBox = -1, iEa = -1, iTot = -1, iBoxGa = -1, iEaGa = -1;
            foreach (DataGridViewColumn col in g.Columns)
            {
                switch ((col.HeaderText ?? "").Trim())
                {
                    case "박스수": iBox = col.Index; break;
                    case "낱개수": iEa = col.Index; break;
                    case "총수량": iTot = col.Index; break;
                    case "박스가": iBoxGa = col.Index; break;
                    case "낱개가": iEaGa = col.Index; break;
                }
            }

            var groups = new List<(string Group, int[] Cols)>();
            var subHeaders = new Dictionary<int, string>();

            // With this grid's layout, 박스수, 낱개수 and 총수량 are consecutive, so 수량 spans three
            // columns, and 박스가 and 낱개가 are consecutive, so 단가 spans two.
            if (Adj(iBox, iEa))
            {
                subHeaders[iBox] = "박스"; subHeaders[iEa] = "낱개";
                if (Adj(iEa, iTot))
                {
                    groups.Add(("수량", new[] { iBox, iEa, iTot })); subHeaders[iTot] = "총수량";
                }
                else
                {
                    groups.Add(("수량", new[] { iBox, iEa }));
                }
            }
            if (Adj(iBoxGa, iEaGa))
            {
                groups.Add(("단가", new[] { iBoxGa, iEaGa }));
                subHeaders[iBoxGa] = "박스"; subHeaders[iEaGa] = "낱개";
            }

            // Nothing is attached when no group qualifies; failures are logged and the grid keeps
            // its single header row.
            if (groups.Count > 0) GridGroupHeader.Attach(g, groups, subHeaders);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSALE007.ApplyQtyGroupHeader", ex); }
    }

    // ── 헬퍼 ─────────────────────────────────────────────────
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment da = DataGridViewContentAlignment.MiddleLeft;
        // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
        switch (align)
        {
            case ContentAlignment.MiddleCenter:
                da = DataGridViewContentAlignment.MiddleCenter;
                break;
            case ContentAlignment.MiddleRight:
                da = DataGridViewContentAlignment.MiddleRight;
                break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black }
        };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt;
        // With AutoSize off, every toolbar button keeps the fixed 110 by 36 size whatever its
        // label length.
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10F, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }
}
