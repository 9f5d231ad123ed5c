/*
 * Computes one customer's payable balance as of a chosen date using a single aggregate query over
 * the monthly ledger table. Each branch of the UNION ALL fills exactly one of five columns and
 * leaves zeros in the others, and the outer SUM folds them into one row. ProSearch derives the
 * month keys from the chosen date and binds them. It then shows that row, plus a turnover-days
 * figure, in the grid.
 */
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

/// <summary>본사미수금현황</summary>
public class frmCARBUY010 : CarReportBase
{
    // 미지급 잔액(매입이 +, 입금이 -)
    const string MISU =
        "(t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320)";
    /// <summary>
    /// Purchases plus a second purchase amount, used for both monthly purchase columns.
    /// </summary>
    const string SALE = "(t.slhap_320 + t.slbphap_320)";
    const string PAY =
        "(t.slcash_320 + t.slcard_320 + t.slbank_320 + t.slbill_320 + t.slhalin_320)";

    /// <summary>
    /// A row whose day part is 00 supplies the carry-over (junmisu) and is left out of both monthly
    /// purchase sums. The balance (hunmisu) runs from that row through the chosen date, while
    /// payments start on day 01.
    /// </summary>
    const string SQL =
@"SELECT SUM(junmisu) AS junmisu, SUM(junsale) AS junsale, SUM(hunsale) AS hunsale, SUM(hunpay) AS hunpay, SUM(hunmisu) AS hunmisu
  FROM (
    SELECT 0 AS junmisu, 0 AS junsale, 0 AS hunsale, 0 AS hunpay, " + MISU + @" AS hunmisu
      FROM WJ320 t WHERE t.saup_320 = @S AND t.custcd_320 = @C AND t.ymd_320 BETWEEN @GI AND @AC
    UNION ALL
    SELECT " + MISU + @", 0, 0, 0, 0
      FROM WJ320 t WHERE t.saup_320 = @S AND t.custcd_320 = @C AND t.ymd_320 = @GI
    UNION ALL
    SELECT 0, " + SALE + @", 0, 0, 0
      FROM WJ320 t WHERE t.saup_320 = @S AND t.custcd_320 = @C
       AND SUBSTRING(t.ymd_320,1,6) = @PM AND SUBSTRING(t.ymd_320,7,2) <> '00'
    UNION ALL
    SELECT 0, 0, " + SALE + @", 0, 0
      FROM WJ320 t WHERE t.saup_320 = @S AND t.custcd_320 = @C
       AND SUBSTRING(t.ymd_320,1,6) = @CM AND SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 <= @AC
    UNION ALL
    SELECT 0, 0, 0, " + PAY + @", 0
      FROM WJ320 t WHERE t.saup_320 = @S AND t.custcd_320 = @C AND t.ymd_320 BETWEEN @C1 AND @AC
   ) aa";

    readonly CarYmdBox dtpAc = new CarYmdBox("Ac");

    public frmCARBUY010() : base("frmCARBUY010", "본사미수금현황") { }

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        dtpAc.Value = DateTime.Today;

        SaleReportHelper.PlaceDateInline(p, "기준일", 0, 1, 23,
            dtpAc.YY, dtpAc.MM, dtpAc.DD, dtpAc.Pick);

        DateInputFormatter.Attach(dtpAc.YY, dtpAc.MM, dtpAc.DD);
    }

    protected override void BuildColumns(DataGridView g)
    {
        var C = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        var R = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;

        g.Columns.Add(CarFormHelper.ColTxt("기준일", 100, true, C));
        foreach (var (n, w) in ((string, int)[])[("전월미지급(이월)", 150), ("전월순매입", 140),
                 ("당월순매입", 140), ("당월지급", 140), ("미지급잔액", 150), ("회전일", 70)])
            g.Columns.Add(CarFormHelper.ColTxt(n, w, true, R));
    }

    /// <summary>
    /// The condition text shows the logged-in customer from AppGlobals, not the code returned by
    /// CustOrWarn.
    /// </summary>
    protected override string BuildCondition() =>
        $"[ 기준일 {dtpAc.Value:yyyy-MM-dd}   거래처: {AppGlobals.LogCustCd} {AppGlobals.LogCustNm} ]";

    protected override void ProSearch()
    {
        string cust = CarHqSale.CustOrWarn(Text);
        if (cust.Length == 0) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgv.Rows.Clear();

            DateTime ac = dtpAc.Value;
            // For 2024-05-17: moS = 202405, moE = 20240500 is bound to @GI, moE1 = 20240501 to
            // @C1, gi = 20240517 to @AC, and pm = 202404 to @PM.
            string moS = ac.ToString("yyyyMM"), moE = moS + "00", moE1 = moS + "01";
            string gi = ac.ToString("yyyyMMdd"), pm = ac.AddMonths(-1).ToString("yyyyMM");

            using var dc = DbHelper.GetMainConnection();
            Row? r = dc.QueryFirstOrDefault<Row>(SQL, new
            {
                S = AppGlobals.SaupCd,
                C = cust,
                GI = moE, C1 = moE1,
                AC = gi, PM = pm, CM = moS
            });

            // SUM over no matching rows yields NULL, so five nulls mean the customer has no ledger
            // data for this period.
            if (r == null || (r.junmisu == null && r.junsale == null && r.hunsale == null
                           && r.hunpay == null && r.hunmisu == null))
            { lblStatus.Text = "  조회 결과 없음"; MessageBox.Show("조회 데이터가 없습니다.", Text); return; }

            decimal jm = r.junmisu ?? 0, js = r.junsale ?? 0, hs = r.hunsale ?? 0;
            decimal hp = r.hunpay ?? 0, hm = r.hunmisu ?? 0;
            // Turnover days = carry-over ÷ previous month's purchases × 30.5, rounded. For
            // 1,000,000 ÷ 2,000,000, that gives 0.5 × 30.5 = 15.25, shown as 15. It is zero when
            // there were no previous-month purchases.
            decimal rot = js != 0 ? Math.Round(jm / js * 30.5m, 0) : 0;   // 회전일

            int idx = dgv.Rows.Add(new object?[] { ac.ToString("yyyy-MM-dd"), CarHqSale.N(jm), CarHqSale.N(js),
                CarHqSale.N(hs), CarHqSale.N(hp), CarHqSale.N(hm), CarHqSale.N(rot) });
            CarHqSale.Paint(dgv, idx, CarHqSale.TotBg, true);
            lblStatus.Text = $"  조회 완료 — 미지급잔액 {hm:N0}  /  당월매입 {hs:N0}  당월지급 {hp:N0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log($"{Tag}.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    class Row
    {
        public decimal? junmisu { get; set; }
        public decimal? junsale { get; set; }
        public decimal? hunsale { get; set; }
        public decimal? hunpay { get; set; }
        public decimal? hunmisu { get; set; }
    }
}
