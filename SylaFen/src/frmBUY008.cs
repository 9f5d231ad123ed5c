/*
 * Lists purchase totals per product for a date range, filtered by sales department, delivery
 * department, order type, tax type, supplier and product, and adds a totals row. On Load it
 * restores the window bounds from the registry, fills the filter combos from table WJ010 and sets
 * the dates from the first of the current month to today. ProSearch turns each empty filter into
 * null, reads the rows either locally or through the API client, and splits each quantity into
 * boxes and loose pieces. Double-clicking a product row opens the single-product ledger form in
 * the MDI parent and preloads it with the same product and dates. Print and Excel export get the
 * grid plus period and filter strings built from the current inputs.
 */
using Dapper;
using Microsoft.VisualBasic.CompilerServices; // Conversions.ToString / ToInteger
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using static SylaFen.SaleReportHelper;

namespace SylaFen;

/// <summary>
/// frmBUY008 - 매입상품집계
/// </summary>
public partial class frmBUY008 : Form
{
    /// <summary>
    /// Maps each combo's "code name" text to its code, and the empty entry maps to "" so that no
    /// selection means no filter. If two entries share the same text, the first code is kept.
    /// </summary>
    private Dictionary<string, string> _buseMap = new();
    private Dictionary<string, string> _carMap = new();

    /// <summary>
    /// Subkey under HKEY_CURRENT_USER that holds the form's left, top, width and height.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY008";
    /// <summary>
    /// Stays false until Shown, so Resize events raised earlier, such as by SetBounds in
    /// RestoreSettings during Load, do not write to the registry.
    /// </summary>
    private bool _formShown = false;

    #region 생성자 / 초기화

    public frmBUY008()
    {
        InitializeComponent();
        // InitializeComponent in the designer part is empty, so this call builds every control. It
        // must run before ApplyGridGroupHeader, which looks up dgv's columns.
        InitializeComponent_Impl();   // 수동 폼 구성 로직 호출

        // The box, piece and total-quantity columns sit at indexes 4, 5 and 6, so all three are
        // grouped under one two-row header.
        ApplyGridGroupHeader(dgv);  // 박스수/낱개수/총수량 2행 그룹 헤더

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored first, then the combos are filled with their empty first item
        // selected, then the default dates are set.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtCustNm.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized. The MDI parent's tab for this form's tag is
        // removed either way.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY008");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // These keys are caught before the focused control sees them. Returning true stops any
        // further handling, and all other keys take the default path.
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintBuy008Report(this, dgv, null, "매입상품집계", BuildPeriodStr(), BuildOptStr());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExportBuy008(this, dgv, null, "매입상품집계", BuildPeriodStr(), BuildOptStr());
                return true;
            case Keys.Escape:
                Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    #endregion // 생성자 / 초기화

    #region 폼 로딩

    /// <summary>
    /// The start date is day 01 of the current month and the end date is today, each split into
    /// year, two-digit month and two-digit day boxes.
    /// </summary>
    private void InitDateInputs()
    {
        DateTime today = DateTime.Now;
        DateTime first = new DateTime(today.Year, today.Month, 1);
        txtStYY.Text = first.ToString("yyyy");
        txtStMM.Text = first.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = today.ToString("yyyy");
        txtEdMM.Text = today.ToString("MM");
        txtEdDD.Text = today.ToString("dd");
    }

    /// <summary>
    /// Each combo starts with an empty "no filter" item. Department ('P') and delivery ('C') rows
    /// show as "code name", but order type ('O') shows only the name, and that name is what the
    /// search sends. If the query fails, the error is logged and these combos keep only the empty
    /// item. The tax combo and the index-0 selections are set after the try block, so they still
    /// apply.
    /// </summary>
    private void LoadCombos()
    {
        cboBuseCd.Items.Clear();
        _buseMap.Clear();
        cboBuseCd.Items.Add("");
        _buseMap.Add("", "");
        cboCarCd.Items.Clear();
        _carMap.Clear();
        cboCarCd.Items.Add("");
        _carMap.Add("", "");
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                foreach (var (code, name) in conn.Query<(string, string)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                {
                    string text = (code + " " + name).Trim();
                    cboBuseCd.Items.Add(text);
                    if (!_buseMap.ContainsKey(text)) _buseMap.Add(text, code);
                }
                foreach (var (code, name) in conn.Query<(string, string)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                {
                    string text = (code + " " + name).Trim();
                    cboCarCd.Items.Add(text);
                    if (!_carMap.ContainsKey(text)) _carMap.Add(text, code);
                }
                foreach (string name in conn.Query<string>(
                    "SELECT name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                {
                    cboOrGb.Items.Add(name);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY008.LoadCombos", ex);
        }
        cboVatGb.Items.Clear();
        cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;
        cboOrGb.SelectedIndex = 0;
        cboVatGb.SelectedIndex = 0;
    }

    private string GetBuseCd()
    {
        // The code comes from the map when the text is a known item. Otherwise it is the text
        // before the first space, or the whole text if there is none, so "P01 Sales" gives "P01".
        string text = (cboBuseCd.Text ?? "").Trim();
        if (text.Length == 0) return "";
        if (_buseMap.TryGetValue(text, out string? code)) return code;
        int sp = text.IndexOf(' ');
        return sp <= 0 ? text : text.Substring(0, sp);
    }

    private string GetCarCd()
    {
        // Resolves the delivery code by the same rule as GetBuseCd.
        string text = (cboCarCd.Text ?? "").Trim();
        if (text.Length == 0) return "";
        if (_carMap.TryGetValue(text, out string? code)) return code;
        int sp = text.IndexOf(' ');
        return sp <= 0 ? text : text.Substring(0, sp);
    }

    #endregion // 폼 로딩

    #region 매입처 / 상품 검색

    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both open the supplier search, and F1 is also marked handled.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    /// <summary>
    /// Any change of the name also clears the picked code, so a stale code cannot keep filtering the
    /// search.
    /// </summary>
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e)
    {
        DoCustSearch();
    }

    private void DoCustSearch()
    {
        // A blank keyword only puts focus back in the box. A null result, from a cancelled search,
        // leaves both boxes unchanged.
        string keyword = (txtCustNm.Text ?? "").Trim();
        if (keyword.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        try
        {
            CustSearchResult result = CustSearchHelper.Search(keyword, "매입처", "", this, null, null, null, false);
            if (result == null) return;
            // The name must be set before the code, because the name's TextChanged handler clears
            // the code. Swapping these two lines would erase the picked code.
            txtCustNm.Text = result.Sangho;
            txtCustCd.Text = result.CustCd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY008.DoCustSearch", ex);
        }
    }

    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoJepumSearch();
        }
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoJepumSearch();
        }
    }

    /// <summary>
    /// Clears the picked product code on any name change, just as the supplier name box does.
    /// </summary>
    private void txtJpNm_TextChanged(object? sender, EventArgs e)
    {
        txtJpCd.Text = "";
    }

    private void btnPickJp_Click(object? sender, EventArgs e)
    {
        DoJepumSearch();
    }

    private void DoJepumSearch()
    {
        string keyword = (txtJpNm.Text ?? "").Trim();
        if (keyword.Length == 0)
        {
            txtJpNm.Focus();
            return;
        }
        try
        {
            JepumSearchResult result = JepumSearchHelper.Search(keyword, "", "", "", "", "", this, false);
            if (result == null) return;
            // Set in this order for the same reason as in DoCustSearch: writing the name clears
            // txtJpCd.
            txtJpNm.Text = result.JpNm;
            txtJpCd.Text = result.JpCd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY008.DoJepumSearch", ex);
        }
    }

    #endregion // 매입처 / 상품 검색

    #region 조회

    private void ProSearch()
    {
        // The date parts are trimmed and the month and day are left-padded to two digits before
        // joining, so "2024"+"3"+"05" becomes "20240305". The same
        // dates are also built in dgv_CellDoubleClick.
        string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string buse = GetBuseCd();
        string car = GetCarCd();
        // The order-type filter is the displayed name itself, not a code.
        string orgb = (cboOrGb.Text ?? "").Trim();
        string vatGb = (cboVatGb.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpCd = (txtJpCd.Text ?? "").Trim();
        string saup = AppGlobals.SaupCd;
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // Saup and both dates are always set, while each empty filter is passed as null.
            var query = new LedgerQuery
            {
                Saup = saup,
                StartYmd = stYmd,
                EndYmd = edYmd,
                Buse = buse.Length > 0 ? buse : null,
                Car = car.Length > 0 ? car : null,
                Orgb = orgb.Length > 0 ? orgb : null,
                VatGb = vatGb.Length > 0 ? vatGb : null,
                CustCd = custCd.Length > 0 ? custCd : null,
                JpCd = jpCd.Length > 0 ? jpCd : null
            };

            IReadOnlyList<PurchaseProductSummaryRow> rows;
            // When the API client is not logged in, rows come from the local PurchaseService.
            // Otherwise the API call is awaited synchronously, which blocks the UI thread until it
            // returns.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
                rows = new PurchaseService(new PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetProductSummary(query);
            else
                rows = QuatafenApiClient.Instance.GetPurchaseProductSummaryAsync(query).GetAwaiter().GetResult();

            // The grid has already been cleared, so an empty result leaves it blank. The finally
            // block still resumes layout and resets the cursor.
            if (rows.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            decimal sumAmt = 0m, sumVat = 0m, sumHap = 0m;
            foreach (var r in rows)
            {
                // A null or zero cnt_020 counts as 1, so the division is always safe. For qty 25
                // and cnt 12: box 2, pcs 1. The average is hap/qty rounded to a whole number, for
                // example 30,000/25 = 1,200, and when qty is 0 the total itself is shown.
                decimal qty = r.totqty_110.GetValueOrDefault(0m);
                decimal hap = r.hap_110.GetValueOrDefault(0m);
                decimal cnt = r.cnt_020.GetValueOrDefault(1m);
                if (cnt == 0m) cnt = 1m;
                decimal box = Math.Floor(qty / cnt);
                decimal pcs = qty - box * cnt;
                decimal avg = qty != 0m ? Math.Round(hap / qty, 0) : hap;
                string gubun = (r.gubun_110 ?? "").Trim();
                // Plain purchase rows ("매입") show a blank type, and any other type is shown as it
                // is.
                string gubunDisp = string.IsNullOrEmpty(gubun) || gubun == "매입" ? "" : gubun;

                // Values follow the 12 grid columns in order: unit_020 goes under the spec column
                // (규격), and danwi_020 fills hidden column 3. FmtN shows zero and null as blank.
                dgv.Rows.Add(new object[]
                {
                    (r.jpcd_110 ?? "").Trim(),
                    (r.jpnm_020 ?? "").Trim(),
                    (r.unit_020 ?? "").Trim(),
                    (r.danwi_020 ?? "").Trim(),
                    FmtN(box != 0m ? box : (decimal?)null),
                    FmtN(pcs != 0m ? pcs : (decimal?)null),
                    FmtN(qty),
                    FmtN(avg),
                    FmtN(r.amt_110),
                    FmtN(r.vat_110),
                    FmtN(r.hap_110),
                    gubunDisp
                });

                sumAmt += r.amt_110.GetValueOrDefault(0m);
                sumVat += r.vat_110.GetValueOrDefault(0m);
                sumHap += hap;
            }

            // The totals row sums only supply amount, VAT and total. Its product code cell is
            // empty, so double-clicking it does nothing.
            int totalRow = dgv.Rows.Add(new object[] { "", "", "", "", "", "", "", "", FmtN(sumAmt), FmtN(sumVat), FmtN(sumHap), "합계" });
            var style = dgv.Rows[totalRow].DefaultCellStyle;
            style.BackColor = Color.FromArgb(255, 245, 220);
            style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            style.ForeColor = Color.Black;

            // Subtracts one so the totals row is not counted.
            lblStatus.Text = $"  조회 완료 — 상품 {dgv.Rows.Count - 1:#,##0}품목";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY008.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // Reads the product code and name from cells 0 and 1 of the clicked row, and ignores
        // header clicks and rows with no code.
        if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
        string jpCd = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[0].Value ?? "").Trim();
        string jpNm = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[1].Value ?? "").Trim();
        if (jpCd.Length == 0) return;

        // The dates come from the current text boxes, not from the last search, so they can differ
        // from what the grid shows if the boxes were edited since.
        string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        if (MdiParent is not frmMain main) return;
        // After asking the parent to open the ledger form, the code finds it among the MDI
        // children by type and by Tag "FRMBUY007". If none is found, it stops.
        main.OpenMenuForm("FRMBUY007", "단품매입원장");

        frmBUY007? ledger = null;
        foreach (Form child in main.MdiChildren)
        {
            if (child is frmBUY007 target &&
                string.Equals((child.Tag ?? "").ToString()!.Trim(), "FRMBUY007", StringComparison.OrdinalIgnoreCase))
            {
                ledger = target;
                break;
            }
        }
        if (ledger == null) return;
        // Passes the product, its name, the date range and two empty strings, then brings the
        // ledger form to the front.
        ledger.PreloadAndSearch(jpCd, jpNm, stYmd, edYmd, "", "");
        ledger.Activate();
    }

    #endregion // 조회

    #region 도구막대

    private void btnSearch_Click(object? sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnPrint_Click(object? sender, EventArgs e)
    {
        GridReportHelper.PrintBuy008Report(this, dgv, null, "매입상품집계", BuildPeriodStr(), BuildOptStr());
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        GridReportHelper.ExcelExportBuy008(this, dgv, null, "매입상품집계", BuildPeriodStr(), BuildOptStr());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object? sender, EventArgs e)
    {
        Close();
    }

    #endregion // 도구막대

    #region 입력 이동

    /// <summary>
    /// Enter moves focus to the next box in a fixed order. In the supplier and product code boxes
    /// it also runs the search first. The product code box is last, so focus stays there. The name
    /// boxes never reach this handler because they have their own KeyDown handlers.
    /// </summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        TextBox[] order = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
        for (int i = 0; i < order.Length; i++)
        {
            if (!ReferenceEquals(sender, order[i])) continue;
            if (ReferenceEquals(sender, txtJpCd) || ReferenceEquals(sender, txtCustCd)) ProSearch();
            if (i + 1 < order.Length)
            {
                order[i + 1].Focus();
                order[i + 1].SelectAll();
            }
            return;
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // BeginInvoke delays SelectAll until the messages queued by the focus change have been
        // processed.
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    #endregion // 입력 이동

    #region 설정(레지스트리 저장/복원)

    private void SaveSettings()
    {
        // Any registry error is silently ignored.
        try
        {
            using (RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
            {
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
        }
        catch
        {
        }
    }

    private void RestoreSettings()
    {
        try
        {
            using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
            {
                // With no saved key, the designer size of 1500×800 is kept. A missing value falls
                // back to its default, and the size is clamped to MinimumSize, so a stored width
                // of 1200 becomes 1400.
                if (key == null) return;
                int width = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int height = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                int left = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int top = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                SetBounds(left, top, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height));
            }
        }
        catch
        {
        }
    }

    #endregion // 설정(레지스트리 저장/복원)

    #region 공용 메서드(보조)

    private static string FmtN(decimal? v)
    {
        // Null and zero both give "". Other values get a thousands separator and up to two
        // decimals, so 1234.5 shows as "1,234.5".
        if (!v.HasValue || v.Value == 0m) return "";
        return v.Value.ToString("#,##0.##");
    }

    private static string FmtN(decimal v)
    {
        if (v == 0m) return "";
        return v.ToString("#,##0.##");
    }

    private string BuildPeriodStr()
    {
        // The month and day are padded but the year is not, so "2024", "3", "5" gives
        // "2024-03-05".
        string stY = txtStYY.Text.Trim();
        string stM = txtStMM.Text.Trim().PadLeft(2, '0');
        string stD = txtStDD.Text.Trim().PadLeft(2, '0');
        string edY = txtEdYY.Text.Trim();
        string edM = txtEdMM.Text.Trim().PadLeft(2, '0');
        string edD = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{stY}-{stM}-{stD} ~ {edY}-{edM}-{edD}";
    }

    private string BuildOptStr()
    {
        // Only non-empty filters are listed, joined by three spaces. The supplier code is shown in
        // parentheses when one is picked, but the product code is never shown.
        var parts = new List<string>();
        string custNm = (txtCustNm.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpNm = (txtJpNm.Text ?? "").Trim();
        string buse = (cboBuseCd.Text ?? "").Trim();
        string car = (cboCarCd.Text ?? "").Trim();
        string orgb = (cboOrGb.Text ?? "").Trim();
        string vat = (cboVatGb.Text ?? "").Trim();
        if (custNm.Length > 0) parts.Add(custCd.Length > 0 ? $"매입처 : {custNm} ({custCd})" : "매입처 : " + custNm);
        if (jpNm.Length > 0) parts.Add("상품 : " + jpNm);
        if (buse.Length > 0) parts.Add("영업부서:" + buse);
        if (car.Length > 0) parts.Add("배송부서:" + car);
        if (orgb.Length > 0) parts.Add("주문:" + orgb);
        if (vat.Length > 0) parts.Add("세:" + vat);
        return string.Join("   ", parts);
    }

    #endregion // 공용 메서드(보조)
}
