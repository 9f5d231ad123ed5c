/*
 * Shows a three-month tax invoice summary per customer for the vehicle business unit, with supply
 * amount and VAT for each month. The entered month is the last of the three months. ProSearch
 * works out the two earlier months, sets the grid headers, and runs SQL_QUARTER through Dapper on
 * the main connection. It then adds one row per customer and a total row through QuarterSumGrid.
 * BuildFilters fills the month boxes and, through LoadCombos, the employee combo. CboVal turns the
 * selected combo item into the employee filter code, where empty means all employees.
 */
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

public class frmCARSEG005 : CarReportBase
{
    private const string SQL_QUARTER =
        "SELECT t.custcd2_230 AS custcd, ISNULL(c.sangho_030,'') AS sangho, ISNULL(c.name_030,'') AS name, ISNULL(c.taxno_030,'') AS taxno, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_230,1,6)=@M1 THEN ISNULL(t.amt_230,0) ELSE 0 END) AS m1amt, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_230,1,6)=@M1 THEN ISNULL(t.vat_230,0) ELSE 0 END) AS m1vat, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_230,1,6)=@M2 THEN ISNULL(t.amt_230,0) ELSE 0 END) AS m2amt, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_230,1,6)=@M2 THEN ISNULL(t.vat_230,0) ELSE 0 END) AS m2vat, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_230,1,6)=@M3 THEN ISNULL(t.amt_230,0) ELSE 0 END) AS m3amt, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_230,1,6)=@M3 THEN ISNULL(t.vat_230,0) ELSE 0 END) AS m3vat " +
        "  FROM CAR230 t LEFT JOIN CAR030 c ON c.saup_030=t.saup_230 AND c.custcd_030=t.custcd2_230 " +
        " WHERE t.saup_230=@S AND SUBSTRING(t.ymd_230,1,6) IN (@M1,@M2,@M3) " +
        "   AND (@SA='' OR c.sacd_030=@SA) " +
        " GROUP BY t.custcd2_230, c.sangho_030, c.name_030, c.taxno_030 " +
        " ORDER BY t.custcd2_230";

    public frmCARSEG005() : base("frmCARSEG005", "세금계산서분기집계(차량)")
    { MinimumSize = new Size(1000, 640); Size = new Size(1060, 700); }   // 월별 열까지 보이도록 창 크게
    /// <summary>
    /// Starts input in the year box once the form is shown.
    /// </summary>
    protected override void OnShown(EventArgs e) { base.OnShown(e); txtYY.Focus(); }
    protected override bool ProcessCmdKey(ref Message msg, Keys k)
    {
        // F12 opens the printer setup dialog and returns true, so the key goes no further. Every
        // other key goes to the base handling.
        if (k == Keys.F12) { AppGlobals.ShowPrinterSetupDialog(this); return true; }
        return base.ProcessCmdKey(ref msg, k);
    }

    // -------- 조회조건 — 1줄: 작성월 / 사업장 / 사원 --------
    private TextBox txtYY = null!, txtMM = null!;
    private Button btnCal = null!;
    private TextBox txtSaup = null!;                     // 사업장명칭 (읽기전용)
    /// <summary>
    /// Employee filter. Its first item has an empty code, which means no employee filter.
    /// </summary>
    private ComboBox cboSa = null!;

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
        SaleReportHelper.PlaceMonthInline(p, "작성월", 2, 1, 23, txtYY, txtMM, btnCal);
        var n = DateTime.Today;
        txtYY.Text = n.ToString("yyyy"); txtMM.Text = n.ToString("MM");
        btnCal.Click += (s2, e2) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        DateInputFormatter.Attach(txtYY, txtMM, null);

        p.Controls.Add(SaleReportHelper.MakeHdr("사업장", 120, 1, 260));
        // Shows the current vehicle business unit code and name as read-only text. The query
        // itself uses AppGlobals.CarSaupCD, not this box.
        txtSaup = new TextBox { Font = new Font("굴림", 10f, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle,
            BackColor = Color.FromArgb(245, 247, 252), ReadOnly = true, TabStop = false,
            Text = (AppGlobals.CarSaupCD + " " + AppGlobals.CarSaupNm).Trim() };
        txtSaup.SetBounds(120, 23, 260, 24);
        p.Controls.Add(txtSaup);

        cboSa = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        SaleReportHelper.PlaceComboInline(p, "사원", 380, 1, 23, cboSa, 150);

        // The combo is filled here, so cboSa already has items and a selection before the first
        // search.
        LoadCombos();
    }

    private void LoadCombos()
    {
        try
        {
            cboSa.Items.Clear();
            // The empty-code item is added first, so index 0 means all employees.
            cboSa.Items.Add(new ComboItem("", ""));
            using var con = DbHelper.GetMainConnection();
            // Lists only employee codes whose first character is a digit from 0 to 6, in code
            // order.
            foreach (var r in con.Query<(string code, string name)>(
                "SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 WHERE SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050").AsList())
                cboSa.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
            // Selecting index 0 by default means a fresh form searches without an employee filter.
            cboSa.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSEG005.LoadCombos", ex); }
    }

    /// <summary>
    /// Returns the code of the selected item, or empty text when nothing is selected.
    /// </summary>
    private static string CboVal(ComboBox cbo) => (cbo.SelectedItem as ComboItem)?.Code ?? "";

    // -------- 그리드 --------
    protected override void BuildColumns(DataGridView g)
    {
        const DataGridViewContentAlignment M = DataGridViewContentAlignment.MiddleCenter, L = DataGridViewContentAlignment.MiddleLeft;
        g.ReadOnly = true; g.Font = new Font("굴림", 10f, FontStyle.Regular); g.RowTemplate.Height = 22; g.DefaultCellStyle.ForeColor = Color.Black;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        g.Columns.Add(CarFormHelper.ColTxt("코드", 70, true, M));
        g.Columns.Add(CarFormHelper.ColTxt("상호", 180, true, L));
        g.Columns.Add(CarFormHelper.ColTxt("대표자", 80, true, L));
        g.Columns.Add(CarFormHelper.ColTxt("사업자번호", 110, true, M));
        // QuarterSumGrid adds the per-month columns, using the same ColTxt factory as the fixed
        // columns above.
        QuarterSumGrid.AddColumns(g, true, (h, w, a) => CarFormHelper.ColTxt(h, w, true, a));
    }

    protected override string BuildCondition()
    {
        // Describes the period as the entered month together with the two months before it. The
        // employee is added only when one is chosen.
        var parts = new List<string> { $"작성월 {txtYY.Text}-{txtMM.Text} (직전3개월)" };
        if (!string.IsNullOrEmpty(CboVal(cboSa))) parts.Add("사원 " + cboSa.Text);
        return string.Join("   ", parts);
    }

    // -------- 조회 --------
    protected override void ProSearch()
    {
        if (!CarFormHelper.CheckCarSaup(Text)) return;
        // Val reads the leading number of the text and ignores any characters after it. So "2024x"
        // gives 2024, and empty text gives 0, which then fails the check below.
        int yy = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim())), mm = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus(); return;
        }
        var baseM = new DateTime(yy, mm, 1);
        // For an entered month of 2024-02, the three months are 2023-12, 2024-01 and 2024-02,
        // because AddMonths crosses year boundaries.
        var m1d = baseM.AddMonths(-2); var m2d = baseM.AddMonths(-1); var m3d = baseM;   // 작성월의 직전3개월
        string M1 = m1d.ToString("yyyyMM"), M2 = m2d.ToString("yyyyMM"), M3 = m3d.ToString("yyyyMM");
        // Headers are set before the query runs, so the month labels match M1, M2 and M3.
        QuarterSumGrid.SetHeaders(dgv, true, m1d, m2d, m3d);
        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended while rows are added and resumed in finally, even after an
            // error.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            decimal tot1 = 0, tot1V = 0, tot2 = 0, tot2V = 0, tot3 = 0, tot3V = 0;
            int rows = 0;
            List<QRow> list;
            using (var c = DbHelper.GetMainConnection())
                list = c.Query<QRow>(SQL_QUARTER, new { S = AppGlobals.CarSaupCD, M1, M2, M3, SA = CboVal(cboSa) }).AsList();
            foreach (var r in list)
            {
                decimal m1 = r.m1amt ?? 0, m1v = r.m1vat ?? 0, m2 = r.m2amt ?? 0, m2v = r.m2vat ?? 0, m3 = r.m3amt ?? 0, m3v = r.m3vat ?? 0;
                // rows serves as the running index passed to AddCust, and after the loop it holds
                // the customer count.
                QuarterSumGrid.AddCust(dgv, true, rows++, (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), (r.name ?? "").Trim(), (r.taxno ?? "").Trim(), m1, m1v, m2, m2v, m3, m3v);
                tot1 += m1; tot1V += m1v; tot2 += m2; tot2V += m2v; tot3 += m3; tot3V += m3v;
            }
            // The total row is added only when at least one customer row exists, so an empty
            // result leaves the grid empty and triggers the no-data warning below.
            if (rows > 0) QuarterSumGrid.AddTotal(dgv, true, tot1, tot1V, tot2, tot2V, tot3, tot3V);
            lblStatus.Text = $"  조회 완료 — {M1}~{M3}   {rows}건";
            if (dgv.Rows.Count == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSEG005.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Dapper maps the SQL_QUARTER columns onto these properties by name, so the aliases in the
    /// query must match the property names.
    /// </summary>
    private class QRow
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
    private class ComboItem
    {
        public readonly string Code, Name;
        public ComboItem(string c, string n) { Code = c; Name = n; }
        /// <summary>
        /// The empty-code item displays as (전체), and every other item shows its code followed by
        /// its name.
        /// </summary>
        public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Code + " " + Name;
    }
}
