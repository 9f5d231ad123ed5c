/*
 * Read-only report queries over the sales, delivery, bill, quote and day-close tables. Each async
 * method builds a SELECT, adds a WHERE clause only for the LedgerQuery fields that are non-empty,
 * opens its own SqlConnection from _db, maps rows with Dapper and returns them as a list. Each
 * method without the Async suffix runs its async twin on the thread pool and blocks until it
 * finishes. The methods share only the connection string source, so they can be called in any
 * order.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public partial class SalesRepository
{
    public async Task<IReadOnlyList<MarketOrderRow>> GetMarketOrderSummaryAsync(LedgerQuery q)
    {
        // Sums totqty_120 for one day per product-master customer and product, so two order rows
        // of the same product on that day collapse into one eaqty. The customer comes from
        // WJ020.custcd_020, not from the order row.
        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT j.custcd_020, c.sangho_030, a.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sql.Append("       SUM(a.totqty_120) AS eaqty ");
        sql.Append("  FROM WJ120 a INNER JOIN WJ020 j ON a.jpcd_120 = j.jpcd_020 ");
        // The site filter sits in the join, so a product whose customer has no WJ030 row for @S
        // drops out of the result.
        sql.Append("  INNER JOIN WJ030 c ON j.custcd_020 = c.custcd_030 AND c.saup_030 = @S ");
        sql.Append(" WHERE a.ymd_120 = @Y ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append("   AND j.custcd_020 = @C ");
        if (!string.IsNullOrEmpty(q.Orgb)) sql.Append("   AND j.orgb_020 = @O ");
        // ISNULL makes rows with a null quantity or a null gubun behave as 0 or empty, so null
        // gubun rows are kept, not dropped by the <> test. The filter checks totqty_120, the same
        // column that is summed, so rows entered only in boxes are still counted.
        sql.Append("   AND ISNULL(a.totqty_120,0) <> 0 AND ISNULL(a.gubun_120,'') <> N'반품' ");
        sql.Append(" GROUP BY j.custcd_020, c.sangho_030, a.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020 ");
        sql.Append(" ORDER BY j.custcd_020, j.jpnm_020 ASC");

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<MarketOrderRow>(sql.ToString(),
            new { S = q.Saup, Y = q.Ymd, C = q.CustCd, O = q.Orgb });
        return rows.AsList();
    }
    public IReadOnlyList<MarketOrderRow> GetMarketOrderSummary(LedgerQuery q)
        => Task.Run(() => GetMarketOrderSummaryAsync(q)).GetAwaiter().GetResult();
    /// <summary>
    /// Unlike the market summary, this lists WJ120 rows one by one without summing, for one day and
    /// one prtchul_120 value. The customer is taken from the order row itself.
    /// </summary>
    public async Task<IReadOnlyList<DeliveryPickingRow>> GetDeliveryPickingAsync(LedgerQuery q)
    {
        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, t.totqty_120 AS eaqty_120 ");
        sql.Append("  FROM WJ120 t ");
        sql.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sql.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
        sql.Append(" WHERE t.ymd_120 = @Y AND t.prtchul_120 = @CHASU ");
        // The parameter is named @BUSE but is bound to q.Car and compared with car_030, so a
        // maintainer must not bind q.Buse here.
        if (!string.IsNullOrEmpty(q.Car)) sql.Append(" AND c.car_030 = @BUSE ");
        if (!string.IsNullOrEmpty(q.Orgb)) sql.Append(" AND j.orgb_020 = @ORGB ");
        sql.Append(" ORDER BY t.custcd_120 ASC, j.jpnm_020 ASC");

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<DeliveryPickingRow>(sql.ToString(),
            new { S = q.Saup, Y = q.Ymd, CHASU = q.PrtChul, BUSE = q.Car, ORGB = q.Orgb });
        return rows.AsList();
    }

    public IReadOnlyList<DeliveryPickingRow> GetDeliveryPicking(LedgerQuery q)
        => Task.Run(() => GetDeliveryPickingAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<ChulSectionRow>> GetChulSectionSummaryAsync(LedgerQuery q)
    {
        // Totals boxes and pieces separately per product over an inclusive date range, with no
        // site join.
        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT t.jpcd_120, j.jpnm_020, j.danwi_020, SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty ");
        sql.Append("  FROM WJ120 t ");
        sql.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sql.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse)) sql.Append(" AND t.buse_120 = @BUSE ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append(" AND t.custcd_120 = @C ");
        // A NULL gubun_120 makes both tests unknown, so those rows are excluded here, unlike the
        // ISNULL form in GetMarketOrderSummaryAsync. RTRIM lets space-padded values still match
        // the literals.
        sql.Append(" AND RTRIM(t.gubun_120) <> N'반품' AND RTRIM(t.gubun_120) <> N'선출' ");
        sql.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.danwi_020 ");
        sql.Append(" ORDER BY t.jpcd_120, j.danwi_020 ASC");

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<ChulSectionRow>(sql.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, BUSE = q.Buse, C = q.CustCd });
        return rows.AsList();
    }

    public IReadOnlyList<ChulSectionRow> GetChulSectionSummary(LedgerQuery q)
        => Task.Run(() => GetChulSectionSummaryAsync(q)).GetAwaiter().GetResult();
    public async Task<IReadOnlyList<ChulQtySummaryRow>> GetChulQtySummaryAsync(LedgerQuery q)
    {
        // The two halves come from MarketPurchaseSql with seq 1 and "<>" and seq 2 and "=", and they are
        // joined with UNION ALL, so rows are never merged across halves. The trailing ORDER BY
        // applies to the whole union and sorts on the seq and jpnm_020 output columns, so every
        // row of the first half comes before the second half.
        var k = new MarketFilter(q);
        // Both calls receive the same MarketFilter by ref, and one parameter object serves the
        // whole union, so both halves are filtered with the same @S, @Y, @B, @C and @SORT values.
        string sql = MarketPurchaseSql(1, "<>", ref k) + " UNION ALL " + MarketPurchaseSql(2, "=", ref k)
                   + " ORDER BY seq, jpnm_020 ASC";

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<ChulQtySummaryRow>(sql,
            new { S = q.Saup, Y = q.Ymd, B = q.Buse, C = q.CustCd, SORT = q.Sort1 });
        return rows.AsList();
    }

    public IReadOnlyList<ChulQtySummaryRow> GetChulQtySummary(LedgerQuery q)
        => Task.Run(() => GetChulQtySummaryAsync(q)).GetAwaiter().GetResult();
    public async Task<IReadOnlyList<EventBoxSalesRow>> GetEventBoxSalesAsync(LedgerQuery q)
    {
        // Picks which master price columns to compare with the event prices. The first character
        // of DanGb is lowercased, so "C" gives boxgac_020 and eagac_020. Null or empty input gives
        // "b", and any letter outside a to h, such as "z", also falls back to "b". Only this one
        // checked letter is spliced into the SQL text.
        var suffix = string.IsNullOrEmpty(q.DanGb) ? "b" : char.ToLowerInvariant(q.DanGb[0]).ToString();
        if (suffix[0] < 'a' || suffix[0] > 'h') suffix = "b";
        var sql =
            "SELECT j.eabarcode_020 AS eabarcode, t.jpcd_026 AS jpcd, j.jpnm_020 AS jpnm, "
          + "       j.unit_020 AS unit, j.danwi_020 AS danwi, "
          + "       t.slboxga_026 AS slboxga, t.sleaga_026 AS sleaga, "
          + "       j.boxga" + suffix + "_020 AS mst_box, j.eaga" + suffix + "_020 AS mst_ea, "
          + "       t.ibboxga_026 AS ibboxga, t.ibeaga_026 AS ibeaga, "
          + "       j.boxgaa_020 AS a_box, j.eagaa_020 AS a_ea, "
          + "       j.custcd_020 AS custcd, c.sangho_030 AS sangho "
          + "  FROM WJ026 t "
          + "  LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_026 "
          + "  LEFT JOIN WJ030 c ON c.custcd_030 = j.custcd_020 "
          + " WHERE t.seq_026 = @S "
          + " ORDER BY j.jpnm_020, t.cnt_026";

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<EventBoxSalesRow>(sql, new { S = q.Seq });
        return rows.AsList();
    }

    public IReadOnlyList<EventBoxSalesRow> GetEventBoxSales(LedgerQuery q)
        => Task.Run(() => GetEventBoxSalesAsync(q)).GetAwaiter().GetResult();
    public async Task<IReadOnlyList<BillStatusRow>> GetBillStatusAsync(LedgerQuery q)
    {
        // BillDateType picks the date column: 0 uses chkymd_150, 2 uses pbymd_150, and any other
        // value keeps ymd_150. col only ever holds one of these three literals.
        var col = "ymd_150";
        switch (q.BillDateType)
        {
            case 0: col = "chkymd_150"; break;
            case 2: col = "pbymd_150"; break;
        }
        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT a.no_150, a.ymd_150, a.pbymd_150, a.chkymd_150, a.kum_150, a.name_150, ");
        sql.Append("       a.bank_150, a.jijum_150, a.check_150, a.memo_150, c.sangho_030 AS sangho ");
        sql.Append("  FROM WJ150 a ");
        // With a LEFT JOIN, a bill whose customer has no WJ030 row for @S is still returned, and
        // its sangho is null.
        sql.Append("  LEFT JOIN WJ030 c ON c.custcd_030 = a.custcd_150 AND c.saup_030 = @S ");
        // Only the first six characters of the chosen date are compared as strings with @ST and
        // @ED, both inclusive, so the bounds must be given in that same six-character form.
        sql.Append(" WHERE SUBSTRING(a." + col + ",1,6) >= @ST AND SUBSTRING(a." + col + ",1,6) <= @ED ");
        if (!string.IsNullOrEmpty(q.BillGubun)) sql.Append(" AND a.gubun_150 = @GB ");
        if (!string.IsNullOrEmpty(q.BillCheck)) sql.Append(" AND a.check_150 = @CK ");
        sql.Append(" ORDER BY a." + col + " ASC");

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<BillStatusRow>(sql.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, GB = q.BillGubun, CK = q.BillCheck });
        return rows.AsList();
    }

    public IReadOnlyList<BillStatusRow> GetBillStatus(LedgerQuery q)
        => Task.Run(() => GetBillStatusAsync(q)).GetAwaiter().GetResult();
    public async Task<IReadOnlyList<DayCloseStatusRow>> GetDayCloseStatusAsync(LedgerQuery q)
    {
        // ymd_970 is split at characters 1-4, 5-6 and 7-8 and rejoined with dashes, so a stored
        // "yyyymmdd" value comes back as "yyyy-mm-dd". @YM + '%' is a prefix match. An empty Ym
        // matches every row, and a null Ym makes the pattern NULL under default SQL Server
        // settings, so no rows match.
        var sql =
            "SELECT SUBSTRING(ymd_970,1,4)+'-'+SUBSTRING(ymd_970,5,2)+'-'+SUBSTRING(ymd_970,7,2) AS Ymd, "
          + "       magam_970 AS Magam, sys_update AS SysUpdate "
          + "  FROM WJ970 WHERE ymd_970 LIKE @YM + '%' ORDER BY ymd_970";

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<DayCloseStatusRow>(sql, new { YM = q.Ym });
        return rows.AsList();
    }

    public IReadOnlyList<DayCloseStatusRow> GetDayCloseStatus(LedgerQuery q)
        => Task.Run(() => GetDayCloseStatusAsync(q)).GetAwaiter().GetResult();
    public async Task<IReadOnlyList<QuoteLedgerRow>> GetQuoteLedgerAsync(LedgerQuery q)
    {
        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT SUBSTRING(a.ymd_260,1,4)+'-'+SUBSTRING(a.ymd_260,5,2)+'-'+SUBSTRING(a.ymd_260,7,2) AS ymd, ");
        sql.Append("       a.custcd_260, a.sangho_260, a.jpcd_260, j.jpnm_020, j.unit_020, a.danwi_260, ");
        sql.Append("       a.cnt_260, a.boxqty_260, a.eaqty_260, a.totqty_260, a.slboxga_260, a.sleaga_260, ");
        sql.Append("       a.amt_260, a.vat_260, a.hap_260, a.gubun_260, a.vatgb_260 ");
        // There is no site filter here. The customer filter compares the stored name in
        // sangho_260, not a customer code.
        sql.Append("  FROM WJ260 a INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_260 ");
        sql.Append(" WHERE a.ymd_260 >= @ST AND a.ymd_260 <= @ED ");
        if (!string.IsNullOrEmpty(q.Sangho)) sql.Append(" AND a.sangho_260 = @CUST ");
        if (!string.IsNullOrEmpty(q.Sacd)) sql.Append(" AND a.sacd_260 = @SA ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append(" AND j.sort1_020 = @DS ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append(" AND j.sort2_020 = @JS ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append(" AND j.sort3_020 = @SS ");
        // "과세" keeps every row whose vatgb_260 is not 면세 and drops rows where it is null. "면세"
        // keeps only 면세 rows. Any other VatGb adds no VAT filter.
        if (q.VatGb == "과세") sql.Append(" AND a.vatgb_260 <> N'면세' ");
        else if (q.VatGb == "면세") sql.Append(" AND a.vatgb_260 = N'면세' ");
        sql.Append(" ORDER BY a.ymd_260, a.custcd_260, a.junno_260, a.seq_260 ASC");

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<QuoteLedgerRow>(sql.ToString(),
            new
            {
                ST = q.StartYmd,
                ED = q.EndYmd,
                CUST = q.Sangho,
                DS = q.Sort1,
                JS = q.Sort2,
                SS = q.Sort3,
                SA = q.Sacd
            });
        return rows.AsList();
    }

    public IReadOnlyList<QuoteLedgerRow> GetQuoteLedger(LedgerQuery q)
        => Task.Run(() => GetQuoteLedgerAsync(q)).GetAwaiter().GetResult();
    public async Task<IReadOnlyList<SaleProductSummaryByPriceRow>> GetProductSummaryByPriceAsync(LedgerQuery q)
    {
        var sql = new System.Text.StringBuilder();
        // Groups by product together with both sale prices and gubun_120, so one product sold at
        // two piece prices yields two rows ordered by sleaga_120.
        sql.Append("SELECT t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, t.slboxga_120, t.sleaga_120, ");
        sql.Append("       SUM(t.totqty_120) AS totqty_120, SUM(t.amt_120) AS amt_120, ");
        sql.Append("       SUM(t.vat_120) AS vat_120, SUM(t.hap_120) AS hap_120, t.gubun_120, ");
        // hapms_120 adds up hap_120 only from 면세 rows. For example, a group with a 면세 row of 1000
        // and a taxed row of 500 gives hap_120 1500 and hapms_120 1000.
        sql.Append("       SUM(CASE WHEN t.vatgb_120 = '면세' THEN t.hap_120 ELSE 0 END) AS hapms_120 ");
        sql.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sql.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sql.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse)) sql.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car)) sql.Append(" AND c.car_030  = @CR ");
        if (!string.IsNullOrEmpty(q.Orgb)) sql.Append(" AND j.orgb_020 = @OG ");
        if (!string.IsNullOrEmpty(q.VatGb)) sql.Append(" AND t.vatgb_120 = @VG ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd)) sql.Append(" AND t.jpcd_120 = @J ");
        // ScopeCol.Sacd is spliced in as a column name, while the value itself is still passed as
        // the @SA parameter.
        if (!string.IsNullOrEmpty(q.Sacd)) sql.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        sql.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, t.slboxga_120, t.sleaga_120, t.gubun_120 ");
        sql.Append(" ORDER BY j.jpnm_020 ASC, t.sleaga_120 ASC");

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SaleProductSummaryByPriceRow>(sql.ToString(),
            new
            {
                S = q.Saup,
                ST = q.StartYmd,
                ED = q.EndYmd,
                B = q.Buse,
                CR = q.Car,
                OG = q.Orgb,
                VG = q.VatGb,
                C = q.CustCd,
                J = q.JpCd,
                SA = q.Sacd
            });
        return rows.AsList();
    }

    public IReadOnlyList<SaleProductSummaryByPriceRow> GetProductSummaryByPrice(LedgerQuery q)
        => Task.Run(() => GetProductSummaryByPriceAsync(q)).GetAwaiter().GetResult();
    /// <summary>
    /// Reads WJ1204 rows over an inclusive date range and returns both totqty1_120 and totqty_120,
    /// and both sleaga1_120 and sleaga_120, side by side, along with the insert time and user.
    /// </summary>
    public async Task<IReadOnlyList<Sale034Row>> GetChangeLedgerAsync(LedgerQuery q)
    {
        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT a.ymd_120 AS ymd, a.custcd_120, c.sangho_030, ");
        sql.Append("       a.junno_120, a.newseq_120, a.seq_120, ");
        sql.Append("       a.jpcd_120, b.jpnm_020, b.unit_020, b.danwi_020, ");
        sql.Append("       a.totqty1_120, a.totqty_120, a.sleaga1_120, a.sleaga_120, ");
        sql.Append("       a.amt_120, a.vat_120, a.hap_120, ");
        sql.Append("       a.gubun_120, a.vatgb_120, a.memo_120, ");
        sql.Append("       a.sys_insert, a.sys_user ");
        sql.Append("  FROM WJ1204 a ");
        sql.Append("  INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_120 ");
        // The site condition is in an inner join, so rows whose customer has no WJ030 entry for @S
        // are left out.
        sql.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = a.custcd_120 ");
        sql.Append(" WHERE a.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse)) sql.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car)) sql.Append(" AND c.car_030 = @CR ");
        if (!string.IsNullOrEmpty(q.Orgb)) sql.Append(" AND b.orgb_020 = @OG ");
        if (!string.IsNullOrEmpty(q.JpCd)) sql.Append(" AND a.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Sacd)) sql.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        // Ordering by date, customer, junno and seq keeps each slip's lines together in seq order,
        // while newseq_120 is returned but not used for ordering.
        sql.Append(" ORDER BY a.ymd_120, a.custcd_120, a.junno_120, a.seq_120 ASC");

        using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Sale034Row>(sql.ToString(),
            new
            {
                S = q.Saup,
                ST = q.StartYmd,
                ED = q.EndYmd,
                B = q.Buse,
                CR = q.Car,
                OG = q.Orgb,
                J = q.JpCd,
                SA = q.Sacd
            });
        return rows.AsList();
    }

    public IReadOnlyList<Sale034Row> GetChangeLedger(LedgerQuery q)
        => Task.Run(() => GetChangeLedgerAsync(q)).GetAwaiter().GetResult();
}
