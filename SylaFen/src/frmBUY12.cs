/*
 * Shows, per product, purchase and sales totals for a date range, filtered by department,
 * delivery, order type, VAT type, customer and product. Form_Load restores the window bounds from
 * the registry, fills the filter combos from WJ010 and sets both dates to today. ProSearch merges
 * WJ110 rows (purchase columns) and WJ120 rows (sales columns) into one grouped query, then fills
 * the grid with averages and a total row. Printing and Excel export reuse the grid's rows, with
 * header text built from the current search boxes. Window bounds are written back on resize once
 * the form is shown, and on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

[DesignerGenerated()]
public partial class frmBUY12 : Form
{
    /// <summary>
    /// Registry key under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the window
    /// bounds.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY12";
    /// <summary>
    /// Stays false until Form_Shown, so resizes during construction and loading, including the
    /// SetBounds in RestoreSettings, write nothing to the registry.
    /// </summary>
    private bool _formShown = false;

    /// <summary>
    /// Maps each combo's display text "code name" to its code; the "" entry maps to "", so the
    /// blank item means no filter.
    /// </summary>
    private Dictionary<string, string> _buseMap = new();
    private Dictionary<string, string> _carMap  = new();

    /// <summary>
    /// Dapper fills these by the column aliases of the ProSearch query; the amounts are nullable so
    /// a database NULL maps cleanly, and ProSearch reads null as zero.
    /// </summary>
    private class Row12
    {
        public string?  jpcd   { get; set; }
        public string?  jpnm   { get; set; }
        public string?  unit   { get; set; }
        public decimal? cnt    { get; set; }
        public decimal? ibqty  { get; set; }
        public decimal? ibhap  { get; set; }
        public decimal? slqty  { get; set; }
        public decimal? slhap  { get; set; }
    }

    public frmBUY12()
    {
        // InitializeComponent has an empty body; InitializeComponent_Impl creates and lays out the
        // controls, and assigning them through the properties attaches their click and key
        // handlers.
        InitializeComponent();
        InitializeComponent_Impl();
        Load          += Form_Load;
        Shown         += Form_Shown;
        FormClosed    += Form_FormClosed;
        Resize        += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDate();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtCustNm.Focus();
    }

    /// <summary>
    /// Minimized bounds are not saved; the tab keyed "FRMBUY12", the form's Tag, is removed only
    /// when the MDI parent is a frmMain.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY12");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        if (_formShown && WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    /// <summary>
    /// Handled at form level, so these keys work whichever control has focus; returning true keeps
    /// the key from reaching that control.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:  ProSearch();  return true;
            case Keys.F9:  DoPrint();    return true;
            case Keys.F10: DoExcel();    return true;
            case Keys.Escape: Close();   return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDate()
    {
        // Both ends start at today, so the default search covers a single day.
        var d = DateTime.Now;
        txtStYY.Text = d.ToString("yyyy");
        txtStMM.Text = d.ToString("MM");
        txtStDD.Text = d.ToString("dd");
        txtEdYY.Text = d.ToString("yyyy");
        txtEdMM.Text = d.ToString("MM");
        txtEdDD.Text = d.ToString("dd");
    }

    /// <summary>
    /// Every combo gets a blank first item meaning no filter. Department, delivery and order-type
    /// lists come from WJ010 for the current AppGlobals.SaupCd, told apart by gubun_010 'P', 'C'
    /// and 'O'. A database error is only logged, leaving those combos with the blank item and
    /// whatever was added before the failure.
    /// </summary>
    private void LoadCombos()
    {
        cboBuseCd.Items.Clear(); _buseMap.Clear();
        cboBuseCd.Items.Add("");
        _buseMap.Add("", "");
        cboCarCd.Items.Clear(); _carMap.Clear();
        cboCarCd.Items.Add("");
        _carMap.Add("", "");
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                foreach (var (code, name) in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                {
                    // Trim drops the trailing space when the name is null or empty; a repeated
                    // display text is listed again but only its first code is mapped.
                    var disp = $"{code} {name}".Trim();
                    cboBuseCd.Items.Add(disp);
                    if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, code);
                }

                foreach (var (code, name) in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                {
                    var disp = $"{code} {name}".Trim();
                    cboCarCd.Items.Add(disp);
                    if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, code);
                }

                // Order types keep names only: one entry per distinct name, ordered by its lowest
                // code, and ProSearch compares the name text with j.orgb_020.
                var names = conn.Query<string>(
                    "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)", new { S = AppGlobals.SaupCd }).AsList();
                foreach (var n in names)
                    cboOrGb.Items.Add(n);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY12.LoadCombos", ex);
        }

        cboVatGb.Items.Clear();
        cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
        // Index 0 is the blank item, which is added even when the database fails, so every combo
        // starts with no filter.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex  = 0;
        cboOrGb.SelectedIndex   = 0;
        cboVatGb.SelectedIndex  = 0;
    }

    /// <summary>
    /// A text found in the map returns its code; any other text returns everything before the first
    /// space, e.g. "A10 X" gives "A10", and text without a space is returned whole.
    /// </summary>
    private string GetBuseCd()
    {
        var s = (cboBuseCd.Text ?? "").Trim();
        if (s.Length == 0) return "";
        if (_buseMap.TryGetValue(s, out var v)) return v;
        int sp = s.IndexOf(' ');
        return sp > 0 ? s.Substring(0, sp) : s;
    }

    /// <summary>
    /// Same lookup as GetBuseCd, for the delivery combo and _carMap.
    /// </summary>
    private string GetCarCd()
    {
        var s = (cboCarCd.Text ?? "").Trim();
        if (s.Length == 0) return "";
        if (_carMap.TryGetValue(s, out var v)) return v;
        int sp = s.IndexOf(' ');
        return sp > 0 ? s.Substring(0, sp) : s;
    }

    /// <summary>
    /// Enter and F1 both open the customer search; SuppressKeyPress keeps the key from reaching the
    /// text box.
    /// </summary>
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoCustSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
                break;
        }
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name also clears the code, so an emptied or retyped box never leaves a hidden customer
        // filter behind.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e)
    {
        DoCustSearch();
    }

    /// <summary>
    /// A blank name only refocuses the box. The name must be set before the code, because setting
    /// txtCustNm.Text raises TextChanged, which clears txtCustCd; a null result leaves both boxes
    /// as they are.
    /// </summary>
    private void DoCustSearch()
    {
        var txt = (txtCustNm.Text ?? "").Trim();
        if (txt.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }

        try
        {
            var result = CustSearchHelper.Search(txt, "", "", this);
            if (result is null) return;

            txtCustNm.Text = result.Sangho;
            txtCustCd.Text = result.CustCd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY12.DoCustSearch", ex);
        }
    }

    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoJepumSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoJepumSearch();
                break;
        }
    }

    /// <summary>
    /// As with customers, retyping the product name clears the code, so the product filter applies
    /// only after a pick from the search.
    /// </summary>
    private void txtJpNm_TextChanged(object sender, EventArgs e)
    {
        txtJpCd.Text = "";
    }

    private void btnPickJp_Click(object? sender, EventArgs e)
    {
        DoJepumSearch();
    }

    private void DoJepumSearch()
    {
        var txt = (txtJpNm.Text ?? "").Trim();
        if (txt.Length == 0)
        {
            txtJpNm.Focus();
            return;
        }

        try
        {
            var result = JepumSearchHelper.SearchAll(txt, this);
            if (result is null) return;

            // Name before code, for the same TextChanged reason as in DoCustSearch.
            txtJpNm.Text = result.JpNm;
            txtJpCd.Text = result.JpCd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY12.DoJepumSearch", ex);
        }
    }

    private void ProSearch()
    {
        // Month and day are padded to two digits before concatenation, so "2024"+"3"+"5" gives
        // "20240305"; a date that is not real is then rejected by IsYmd8.
        string ymd1 = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string ymd2 = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        if (!IsYmd8(ymd1) || !IsYmd8(ymd2))
        {
            MessageBox.Show("조회일자를 확인하세요.", Text);
            return;
        }

        // Blank values mean no filter; customer and product filter by the code boxes, not by the
        // names shown.
        var buse = GetBuseCd();
        var car  = GetCarCd();
        var or   = (cboOrGb.Text ?? "").Trim();
        var vat  = (cboVatGb.Text ?? "").Trim();
        var cust = (txtCustCd.Text ?? "").Trim();
        var jp   = (txtJpCd.Text ?? "").Trim();

        // The inner WJ120 select supplies sales quantity and amount with purchase set to 0, and
        // the WJ110 select supplies purchase with sales set to 0; the outer query sums by jpcd, so
        // a product with only one side shows zeros, blank in the grid, on the other. Only filters
        // with a value are appended, and all values go in as parameters.
        var sb = new StringBuilder();
        sb.Append("SELECT jpcd, MAX(jpnm) AS jpnm, MAX(unit) AS unit, ");
        // A pack count of 0 is reported as 1.
        sb.Append("       CASE WHEN MAX(cnt) = 0 THEN 1 ELSE MAX(cnt) END AS cnt, ");
        sb.Append("       SUM(ibqty) AS ibqty, SUM(ibhap) AS ibhap, ");
        sb.Append("       SUM(slqty) AS slqty, SUM(slhap) AS slhap ");
        sb.Append(" FROM ( ");
        sb.Append("   SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.cnt_020 AS cnt, ");
        sb.Append("          0 AS ibqty, 0 AS ibhap, t.totqty_120 AS slqty, t.hap_120 AS slhap ");
        sb.Append("     FROM WJ120 t ");
        sb.Append("     INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        // The customer table is joined only when a department or delivery filter needs it, since
        // the inner join drops sales rows whose customer has no WJ030 match.
        if (buse.Length > 0 || car.Length > 0)
            sb.Append("     INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 ");
        sb.Append("    WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (buse.Length > 0) sb.Append("      AND c.buse_030 = @B ");
        if (car.Length  > 0) sb.Append("       AND c.car_030 = @CR ");
        if (or.Length   > 0) sb.Append("      AND j.orgb_020 = @OG ");
        if (vat.Length  > 0) sb.Append("     AND t.vatgb_120 = @VG ");
        if (cust.Length > 0) sb.Append("    AND t.custcd_120 = @C ");
        if (jp.Length   > 0) sb.Append("      AND t.jpcd_120 = @J ");
        sb.Append("   UNION ALL ");
        sb.Append("   SELECT t.jpcd_110 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.cnt_020 AS cnt, ");
        sb.Append("          t.totqty_110 AS ibqty, t.hap_110 AS ibhap, 0 AS slqty, 0 AS slhap ");
        sb.Append("     FROM WJ110 t ");
        sb.Append("     INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        // Department and delivery filters are not applied here, so they narrow only the sales
        // side.
        sb.Append("    WHERE t.ymd_110 BETWEEN @ST AND @ED ");
        if (or.Length   > 0) sb.Append("      AND j.orgb_020 = @OG ");
        if (vat.Length  > 0) sb.Append("     AND t.vatgb_110 = @VG ");
        if (cust.Length > 0) sb.Append("    AND t.custcd_110 = @C ");
        if (jp.Length   > 0) sb.Append("      AND t.jpcd_110 = @J ");
        sb.Append(" ) AA ");
        // Products with the largest total purchase quantity come first.
        sb.Append(" GROUP BY jpcd ORDER BY SUM(ibqty) DESC");

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid is cleared before querying, so an empty or failed search leaves it empty,
            // which DoPrint and DoExcel then refuse.
            dgv.Rows.Clear();
            int cnt = 0;

            using (var conn = DbHelper.GetMainConnection())
            {
                var rows = conn.Query<Row12>(sb.ToString(), new
                {
                    ST = ymd1, ED = ymd2, B = buse, CR = car, OG = or, VG = vat, C = cust, J = jp
                }).AsList();

                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이타가 없습니다.", Text);
                    // Returning here still runs the finally block, which resumes layout and
                    // restores the cursor.
                    return;
                }

                decimal totIbQty = 0, totIbHap = 0, totSlQty = 0, totSlHap = 0;
                foreach (var r in rows)
                {
                    decimal ibq = r.ibqty ?? 0;
                    decimal ibh = r.ibhap ?? 0;
                    decimal slq = r.slqty ?? 0;
                    decimal slh = r.slhap ?? 0;
                    // Average price is amount over quantity rounded to a whole number, e.g. 10000
                    // / 3 gives 3333; Math.Round rounds midpoints to even, so 2.5 gives 2. With
                    // zero quantity the amount itself is shown.
                    decimal ibAvg = ibq != 0 ? Math.Round(ibh / ibq, 0) : ibh;
                    decimal slAvg = slq != 0 ? Math.Round(slh / slq, 0) : slh;

                    dgv.Rows.Add(new object[]
                    {
                        (r.jpcd ?? "").Trim(),
                        (r.jpnm ?? "").Trim(),
                        (r.unit ?? "").Trim(),
                        FmtN(ibq),
                        FmtN(ibAvg),
                        FmtN(ibh),
                        FmtN(slq),
                        FmtN(slAvg),
                        FmtN(slh)
                    });
                    totIbQty += ibq;
                    totIbHap += ibh;
                    totSlQty += slq;
                    totSlHap += slh;
                    cnt++;
                }

                // The total row is an ordinary grid row with blank average cells, so printing and
                // Excel export include it.
                int ti = dgv.Rows.Add(new object[]
                {
                    "", "[합계]", "",
                    FmtN(totIbQty), "", FmtN(totIbHap),
                    FmtN(totSlQty), "", FmtN(totSlHap)
                });
                var ts = dgv.Rows[ti].DefaultCellStyle;
                ts.BackColor = Color.FromArgb(255, 245, 220);
                ts.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                ts.ForeColor = Color.Black;
            }

            // cnt counts product rows only, not the total row.
            lblStatus.Text = $"  조회 완료 — 상품 {cnt:#,##0}개  /  {ymd1}~{ymd2}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY12.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Zero shows as blank; otherwise thousands separators and at most two decimals, e.g. 1234.5
    /// gives "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Rejects any string that is not a real yyyyMMdd date, e.g. "20240230".
    /// </summary>
    private static bool IsYmd8(string s)
        => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

    /// <summary>
    /// Built from the current boxes, not from the dates last searched, e.g. "2024-03-05 ~
    /// 2024-03-31".
    /// </summary>
    private string BuildPeriodStr()
    {
        string y1 = txtStYY.Text.Trim();
        string m1 = txtStMM.Text.Trim().PadLeft(2, '0');
        string d1 = txtStDD.Text.Trim().PadLeft(2, '0');
        string y2 = txtEdYY.Text.Trim();
        string m2 = txtEdMM.Text.Trim().PadLeft(2, '0');
        string d2 = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{y1}-{m1}-{d1} ~ {y2}-{m2}-{d2}";
    }

    /// <summary>
    /// Uses the texts shown, with the customer code added in brackets when one is set; parts are
    /// joined by three spaces, and with no filter the result is empty.
    /// </summary>
    private string BuildOptStr()
    {
        var parts = new List<string>();
        string custNm = (txtCustNm.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpNm   = (txtJpNm.Text   ?? "").Trim();
        string buse   = (cboBuseCd.Text ?? "").Trim();
        string car    = (cboCarCd.Text  ?? "").Trim();
        string or     = (cboOrGb.Text   ?? "").Trim();
        string vat    = (cboVatGb.Text  ?? "").Trim();
        if (custNm.Length > 0) parts.Add(custCd.Length > 0 ? $"거래처:{custNm}({custCd})" : $"거래처:{custNm}");
        if (jpNm.Length   > 0) parts.Add($"상품:{jpNm}");
        if (buse.Length   > 0) parts.Add($"영업부서:{buse}");
        if (car.Length    > 0) parts.Add($"배송부서:{car}");
        if (or.Length     > 0) parts.Add($"주문:{or}");
        if (vat.Length    > 0) parts.Add($"세:{vat}");
        return string.Join("   ", parts);
    }

    private void btnStPick_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);
    private void btnEdPick_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
    private void btnSearch_Click(object? s, EventArgs e)  => ProSearch();
    private void btnPrint_Click(object? s, EventArgs e)   => DoPrint();
    private void btnExcel_Click(object? s, EventArgs e)   => DoExcel();
    private void btnPrintSetup_Click(object? s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? s, EventArgs e) => Close();

    private void DoPrint()
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
        GridReportHelper.PrintSale012Report(this, dgv, null, "상품매입매출집계", BuildPeriodStr(), BuildOptStr());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExportSale012(this, dgv, null, "상품매입매출집계", BuildPeriodStr(), BuildOptStr());
    }

    /// <summary>
    /// Enter moves focus to the next box in the chain and selects its text; on either code box it
    /// also runs the search first, and on txtJpCd, the last box, focus stays. The name boxes use
    /// their own KeyDown handlers, so they appear here only as targets.
    /// </summary>
    private void ymd_KeyDown(object? s, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        TextBox[] chain = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
        for (int i = 0; i < chain.Length; i++)
        {
            if (s == chain[i])
            {
                if (s == txtCustCd || s == txtJpCd) ProSearch();
                if (i + 1 < chain.Length) { chain[i + 1].Focus(); chain[i + 1].SelectAll(); }
                return;
            }
        }
    }

    private void txt_Enter(object? s, EventArgs e)
    {
        // BeginInvoke runs SelectAll after the focus change and any mouse click that caused it
        // have been handled.
        if (s is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens or creates the key; any registry error is swallowed so saving
            // never blocks resizing or closing.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
            key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // Without the key the designer size stays; missing values fall back to 60, 60, 1300
            // and 800, and width and height are raised to at least MinimumSize.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT",   60)),
                Conversions.ToInteger(key.GetValue("FORM_TOP",    60)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1300)), this.MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)),  this.MinimumSize.Height)
            );
        }
        catch { }
    }
}
