/*
 * Reads sales and purchase figures from SQL Server through Dapper for several profit, buy/sale,
 * ledger and daily reports. Each report has an async method that builds its SQL text, adds
 * optional filter clauses only for non-empty LedgerQuery fields, opens its own connection and maps
 * the rows to a model. A synchronous twin runs that method on the thread pool and blocks until it
 * finishes. The WJ320 daily table supplies opening balances and payment totals, and the WJ110 and
 * WJ120 line tables supply item rows joined to WJ020 for item name, unit and counts.
 */
namespace SylaFen.Core.Data;

using System.Collections.Generic;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

public partial class SalesRepository
{
    /// <summary>
    /// Sums WJ120 lines per item over the inclusive range ST..ED. The inner join to WJ030 keeps
    /// only lines whose customer exists under the given Saup. Because the item attributes are also
    /// in the GROUP BY, each jpcd gives one row per distinct attribute combination, sorted by item
    /// name.
    /// </summary>
    public async Task<IReadOnlyList<CarProductProfitRow>> GetProductProfitAsync(LedgerQuery q)
    {
        var p = new System.Text.StringBuilder();
        p.Append("SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        p.Append("       SUM(t.totqty_120) AS totqty, SUM(t.amt_120) AS amt, SUM(t.vat_120) AS vat, ");
        p.Append("       SUM(t.hap_120) AS hap, SUM(t.ibhap_120) AS ibhap ");
        p.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        p.Append("  INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030 = t.custcd_120 ");
        p.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        // A null or empty filter adds no clause. JP, BUSE and CAR are still passed in the
        // parameter object, and Dapper ignores them when the SQL does not reference them.
        if (!string.IsNullOrEmpty(q.JpCd)) p.Append(" AND t.jpcd_120=@JP ");
        if (!string.IsNullOrEmpty(q.Buse)) p.Append(" AND c.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car)) p.Append(" AND c.car_030=@CAR ");
        p.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ORDER BY j.jpnm_020");
        // A new connection is made on every call and disposed asynchronously when the method
        // exits. Dapper opens the closed connection for the query and closes it again afterwards.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<CarProductProfitRow>(p.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, JP = q.JpCd, BUSE = q.Buse, CAR = q.Car });
        return r.AsList();
    }

    /// <summary>
    /// Blocks the caller until the async query completes. Task.Run keeps the inner awaits from
    /// needing to resume on the caller's synchronization context.
    /// </summary>
    public IReadOnlyList<CarProductProfitRow> GetProductProfit(LedgerQuery q) =>
        Task.Run(() => GetProductProfitAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Same shape as GetProductProfitAsync but without the WJ030 join or Saup parameter. Buse
    /// filters the line's own buse_120 column, and CustCd filters the item master's custcd_020, so
    /// it selects items by that item column rather than by the line's customer.
    /// </summary>
    public async Task<IReadOnlyList<CarProductProfitRow>> GetSupplierProductProfitAsync(LedgerQuery q)
    {
        var p = new System.Text.StringBuilder();
        p.Append("SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        p.Append("       SUM(t.totqty_120) AS totqty, SUM(t.amt_120) AS amt, SUM(t.vat_120) AS vat, ");
        p.Append("       SUM(t.hap_120) AS hap, SUM(t.ibhap_120) AS ibhap ");
        p.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        p.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse)) p.Append(" AND t.buse_120 = @B ");
        if (!string.IsNullOrEmpty(q.CustCd)) p.Append(" AND j.custcd_020 = @C ");
        p.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ORDER BY j.jpnm_020");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<CarProductProfitRow>(p.ToString(),
            new { ST = q.StartYmd, ED = q.EndYmd, B = q.Buse, C = q.CustCd });
        return r.AsList();
    }

    public IReadOnlyList<CarProductProfitRow> GetSupplierProductProfit(LedgerQuery q) =>
        Task.Run(() => GetSupplierProductProfitAsync(q)).GetAwaiter().GetResult();

    // ---- PBS001 (daily) ----
    public async Task<IReadOnlyList<Pbs001DayRow>> GetSalePurchaseDailyByCustAsync(LedgerQuery q)
    {
        // YM is used as a prefix. With YM "202403", every ymd_320 beginning "202403" matches, such
        // as "20240301" through "20240331", and the rows come back oldest first.
        const string sql =
            "SELECT ymd_320, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320, " +
            "       ibhap_320, ibbphap_320, ibcash_320, ibbill_320, ibhalin_320 " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 LIKE @YM + '%' AND custcd_320 = @C " +
            " ORDER BY ymd_320 ASC";

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<Pbs001DayRow>(sql, new { S = q.Saup, YM = q.Ym, C = q.CustCd });
        return r.AsList();
    }

    public IReadOnlyList<Pbs001DayRow> GetSalePurchaseDailyByCust(LedgerQuery q) =>
        Task.Run(() => GetSalePurchaseDailyByCustAsync(q)).GetAwaiter().GetResult();

    // ---- PBS002 ----

    public async Task<PbsLedgerData> GetSalesPurchaseLedgerAsync(LedgerQuery q)
    {
        // custF is shared by both opening-balance queries. When CustCd is empty, the balances are
        // summed over every customer of the Saup.
        var custF = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_320 = @C " : "";
        var pBal = new { S = q.Saup, GI = q.GiYmd, ST = q.StartYmd, C = q.CustCd };

        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // The opening sales balance is slhap plus slbphap minus the cash, card, bank, bill and
        // halin columns. It covers GI inclusive up to ST exclusive. With GI "20240101" and ST
        // "20240301" only January and February rows count, and a row with slhap 1000 and slcash
        // 300 (the rest zero) adds 700.
        var baseSaleSql =
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320),0) " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 >= @GI AND ymd_320 < @ST " + custF;
        // ISNULL already turns an empty sum into 0; the ?? 0m covers the nullable read as well.
        decimal baseSale    = await cn.ExecuteScalarAsync<decimal?>(baseSaleSql, pBal) ?? 0m;

        var basePurSql =
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320),0) " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 >= @GI AND ymd_320 < @ST " + custF;
        decimal basePurchase = await cn.ExecuteScalarAsync<decimal?>(basePurSql, pBal) ?? 0m;

        // Each UNION branch aliases a different table as t with its own column suffix, so the
        // customer filter is built three times over the same @C.
        var py = !string.IsNullOrEmpty(q.CustCd) ? " AND t.custcd_110 = @C " : "";
        var pv = !string.IsNullOrEmpty(q.CustCd) ? " AND t.custcd_120 = @C " : "";
        var pj = !string.IsNullOrEmpty(q.CustCd) ? " AND t.custcd_320 = @C " : "";
        var sqlD = new System.Text.StringBuilder();
        // UNION ALL needs every branch to give the same number of columns in the same order. Only
        // this first branch's aliases name the columns that map to PbsLedgerRow; later branches
        // are positional. This branch puts its line total in amt2 with amt1 zero, and the WJ120
        // branch does the reverse.
        sqlD.Append("SELECT '매입' AS gubun, t.ymd_110 AS ymd, t.jpcd_110 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, ");
        sqlD.Append("       t.boxqty_110 AS boxqty, t.eaqty_110 AS eaqty, t.totqty_110 AS totqty, ");
        sqlD.Append("       t.eaga_110 AS danga, CAST(0 AS DECIMAL(18,0)) AS amt1, t.hap_110 AS amt2, t.gubun_110 AS subgb ");
        sqlD.Append("  FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sqlD.Append(" WHERE t.ymd_110 BETWEEN @ST AND @ED " + py);
        sqlD.Append(" UNION ALL ");
        sqlD.Append("SELECT '매출', t.ymd_120, t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sqlD.Append("       t.boxqty_120, t.eaqty_120, t.totqty_120, t.sleaga_120, t.hap_120, CAST(0 AS DECIMAL(18,0)), t.gubun_120 ");
        sqlD.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sqlD.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED " + pv);
        sqlD.Append(" UNION ALL ");
        // Adds WJ320 rows with blank item fields and zero quantities. amt1 holds
        // slcash+slcard+slbank+slbill minus slhalin, amt2 holds the ib equivalent, and subgb
        // carries a fixed label.
        sqlD.Append("SELECT '잔고', t.ymd_320, '', '', '', '', ");
        sqlD.Append("       CAST(0 AS DECIMAL(18,0)), CAST(0 AS DECIMAL(18,0)), CAST(0 AS DECIMAL(18,0)), CAST(0 AS DECIMAL(18,0)), ");
        sqlD.Append("       (t.slcash_320 + t.slcard_320 + t.slbank_320 + t.slbill_320 - t.slhalin_320), ");
        sqlD.Append("       (t.ibcash_320 + t.ibcard_320 + t.ibbank_320 + t.ibbill_320 - t.ibhalin_320), '입출' ");
        // Rows whose day part (characters 7 and 8) is '00', such as "20240100", are skipped. The
        // next condition drops rows where every payment and halin column is zero. Only this branch
        // is limited by Saup.
        sqlD.Append("  FROM WJ320 t WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @ST AND @ED AND SUBSTRING(t.ymd_320,7,2) <> '00' " + pj);
        sqlD.Append("   AND (t.slhalin_320 <> 0 OR t.ibhalin_320 <> 0 OR t.slcash_320 <> 0 OR t.slcard_320 <> 0 OR t.slbank_320 <> 0 OR t.slbill_320 <> 0 OR t.ibcash_320 <> 0 OR t.ibcard_320 <> 0 OR t.ibbank_320 <> 0 OR t.ibbill_320 <> 0) ");
        sqlD.Append(" ORDER BY ymd");

        // ORDER BY ymd sorts the whole union by the first branch's alias. Rows from different
        // branches on the same date have no set order among themselves.
        var rows = (await cn.QueryAsync<PbsLedgerRow>(sqlD.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd })).AsList();
        // No running balance is computed here; the two opening totals are returned beside the
        // unmodified rows.
        return new PbsLedgerData { BaseSale = baseSale, BasePurchase = basePurchase, Rows = rows };
    }

    public PbsLedgerData GetSalesPurchaseLedger(LedgerQuery q) =>
        Task.Run(() => GetSalesPurchaseLedgerAsync(q)).GetAwaiter().GetResult();

    // ---- PBS006 ----
    public async Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryPbsAsync(LedgerQuery q)
    {
        // These filters apply to the WJ120 branch. Buse, Car and Orgb go through the c and j
        // aliases, so they read the same in both branches.
        string buseF, carF, vatF, custF, jpF, orgbF;
        buseF = !string.IsNullOrEmpty(q.Buse) ? " AND c.buse_030 = @B "  : "";
        carF  = !string.IsNullOrEmpty(q.Car)  ? " AND c.car_030 = @CR "  : "";
        orgbF = !string.IsNullOrEmpty(q.Orgb) ? " AND j.orgb_020 = @OG " : "";
        vatF  = !string.IsNullOrEmpty(q.VatGb)? " AND t.vatgb_120 = @VG ": "";
        custF = !string.IsNullOrEmpty(q.CustCd)? " AND t.custcd_120 = @C ": "";
        jpF   = !string.IsNullOrEmpty(q.JpCd) ? " AND t.jpcd_120 = @J "  : "";

        // Same parameters as above, but with the WJ110 column suffixes for the second branch.
        string buseF2, carF2, vatF2, custF2, jpF2, orgbF2;
        buseF2 = !string.IsNullOrEmpty(q.Buse) ? " AND c.buse_030 = @B "  : "";
        carF2  = !string.IsNullOrEmpty(q.Car)  ? " AND c.car_030 = @CR "  : "";
        orgbF2 = !string.IsNullOrEmpty(q.Orgb) ? " AND j.orgb_020 = @OG " : "";
        vatF2  = !string.IsNullOrEmpty(q.VatGb)? " AND t.vatgb_110 = @VG ": "";
        custF2 = !string.IsNullOrEmpty(q.CustCd)? " AND t.custcd_110 = @C ": "";
        jpF2   = !string.IsNullOrEmpty(q.JpCd) ? " AND t.jpcd_110 = @J "  : "";

        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT jpcd, jpnm, unit, SUM(ibqty) AS ibqty, SUM(ibhap) AS ibhap, SUM(slqty) AS slqty, SUM(slhap) AS slhap ");
        sql.Append(" FROM ( ");
        sql.Append("   SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, ");
        sql.Append("          0 AS ibqty, 0 AS ibhap, t.totqty_120 AS slqty, t.hap_120 AS slhap ");
        sql.Append("     FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sql.Append("     INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sql.Append("    WHERE t.ymd_120 BETWEEN @ST AND @ED " + buseF + carF + orgbF + vatF + custF + jpF);
        sql.Append("   UNION ALL ");
        sql.Append("   SELECT t.jpcd_110 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, ");
        sql.Append("          t.totqty_110 AS ibqty, t.hap_110 AS ibhap, 0 AS slqty, 0 AS slhap ");
        sql.Append("     FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sql.Append("     INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_110 ");
        sql.Append("    WHERE t.ymd_110 BETWEEN @ST AND @ED " + buseF2 + carF2 + orgbF2 + vatF2 + custF2 + jpF2);
        // The outer query sums both branches per jpcd, jpnm and unit. An item with 10 sold and 4
        // bought gives ibqty 4 and slqty 10, and an item with no purchase lines shows ibqty 0. The
        // rows are sorted by purchase quantity, largest first.
        sql.Append(" ) AA GROUP BY jpcd, jpnm, unit ORDER BY SUM(ibqty) DESC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<ProductBuySaleRow>(sql.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
                  B = q.Buse, CR = q.Car, OG = q.Orgb, VG = q.VatGb, C = q.CustCd, J = q.JpCd });
        return rows.AsList();
    }

    public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummaryPbs(LedgerQuery q) =>
        Task.Run(() => GetProductBuySaleSummaryPbsAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// G is the period start and A is the report day. Every query below is limited to the single
    /// customer CustCd.
    /// </summary>
    public async Task<Sale001Result> GetDailyReportAsync(LedgerQuery q)
    {
        var startOfMon = q.StartYmd;
        var endYmd     = q.EndYmd;
        var p = new { S = q.Saup, G = startOfMon, A = endYmd, C = q.CustCd };

        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // The check runs first on the same connection. When it returns false, a default
        // Sale001Result comes back and no report query runs.
        if (!await CustOwnedAsync(cn, q.Saup, q.CustCd, q.Sacd))
            return new Sale001Result();

        // Prior balance
        var ipwol = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320), 0) " +
            "FROM WJ320 WHERE saup_320=@S AND ymd_320>=@G AND ymd_320<@A AND custcd_320=@C", p) ?? 0m;

        // Detail rows for the report day
        var details = (await cn.QueryAsync<Sale001DetailRow>(
            "SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi,        t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.totqty_120 AS totqty,        t.sleaga_120 AS sleaga, t.slboxga_120 AS slboxga, t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap,        t.vatgb_120 AS vatgb, t.memo_120 AS memo, t.gubun_120 AS gubun " +
            "  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            " WHERE t.ymd_120 = @A AND t.custcd_120 = @C ORDER BY t.junno_120, t.seq_120 ASC", p)).AsList();

        // Day summary
        var daySum = await cn.QueryFirstOrDefaultAsync<Sale001HapRow>(
            "SELECT SUM(slamt_320) AS slamt, SUM(slvat_320) AS slvat, SUM(slhap_320) AS slhap, " +
            "SUM(slbphap_320) AS bphap, SUM(slbpamt_320) AS slbpamt, SUM(slbpvat_320) AS slbpvat, " +
            "SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320) AS ibgum, SUM(slhalin_320) AS halin " +
            "FROM WJ320 WHERE saup_320=@S AND ymd_320=@A AND custcd_320=@C GROUP BY custcd_320", p) ?? new Sale001HapRow();

        // Monthly accumulation
        var wolIp = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 - ibhap_320), 0) FROM WJ320 WHERE saup_320=@S AND ymd_320=@G AND custcd_320=@C", p) ?? 0m;
        // wolIp and wolIpSl read only rows dated exactly @G. wolIp nets slhap against ibhap, while
        // wolIpSl takes slhap alone.
        var wolIpSl = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320), 0) FROM WJ320 WHERE saup_320=@S AND ymd_320=@G AND custcd_320=@C", p) ?? 0m;

        // The range is after G through A inclusive, so the G-dated row counted by wolIp is not in
        // this sum. Rows are grouped by the six-character ymd prefix, which gives one group when G
        // and A fall in the same month. With no matching rows, a new Sale001HapRow is used.
        var monSum = await cn.QueryFirstOrDefaultAsync<Sale001HapRow>(
            "SELECT SUM(slamt_320) AS slamt, SUM(slvat_320) AS slvat, SUM(slhap_320) AS slhap, " +
            "SUM(slbphap_320) AS bphap, SUM(slbpamt_320) AS slbpamt, SUM(slbpvat_320) AS slbpvat, " +
            "SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320) AS ibgum, SUM(slhalin_320) AS halin " +
            "FROM WJ320 WHERE saup_320=@S AND ymd_320>@G AND ymd_320<=@A AND custcd_320=@C GROUP BY SUBSTRING(ymd_320,1,6)", p) ?? new Sale001HapRow();

        // Ipwol covers G up to but not including A, so the report day's own movement appears only
        // in DaySum and MonSum.
        return new Sale001Result
        {
            Details = details,
            Ipwol = ipwol,
            DaySum = daySum,
            WolIp = wolIp,
            WolIpSl = wolIpSl,
            MonSum = monSum
        };
    }

    /// <summary>
    /// Blocks the caller until the daily report's queries have all completed.
    /// </summary>
    public Sale001Result GetDailyReport(LedgerQuery q) =>
        Task.Run(() => GetDailyReportAsync(q)).GetAwaiter().GetResult();
}
