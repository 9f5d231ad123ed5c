/*
 * Reads settlement totals and invoice listings for one business unit from SQL Server with Dapper
 * and maps them into report models. Each async method opens its own connection, binds fields of a
 * LedgerQuery as parameters, and runs its queries one after another on that connection. Optional
 * filters (Sacd, Buse, Car) are either appended as extra SQL text or written as "(@X='' OR
 * col=@X)", so an empty or null value turns the filter off. Each synchronous method blocks on its
 * async twin through Task.Run, and the quarterly queries share one SQL builder that is keyed by a
 * table suffix.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public partial class SalesRepository
{
    /// <summary>
    /// Month settlement: each figure is a separate scalar query over a date window. The windows are
    /// ST..ED, GI..ED, or the single day GI, and every bound is inclusive.
    /// </summary>
    public async Task<MonthStockSettlementData> GetMonthStockSettlementAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // S and SAUP both carry q.Saup, so queries written with either name bind the same value.
        // One anonymous object serves every query below.
        var p = new { S = q.Saup, SAUP = q.Saup, ST = q.StartYmd, ED = q.EndYmd, GI = q.GiYmd, SA = q.Sacd };
        // SUM over zero matching rows yields SQL NULL, which arrives as a null decimal? and
        // becomes 0m here. The helper captures cn and p, so every scalar query reuses the same
        // open connection and parameter set.
        async Task<decimal> SumOrZero(string sql) => (await cn.ExecuteScalarAsync<decimal?>(sql, p)) ?? 0m;
        // When Sacd is null or empty the scope text is empty and nothing is filtered. Otherwise
        // the WJ320 rows are limited to customers whose WJ030 row has the ScopeCol.Sacd column
        // equal to @SA. Only the column name is interpolated; the value stays a bound parameter.
        string scSl = string.IsNullOrEmpty(q.Sacd) ? "" : $" AND custcd_320 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030=@S AND {ScopeCol.Sacd}=@SA)";

        // The scope text is appended only to the sl* sums (slAmt, slJango, slHal). The ib* sums
        // always cover the whole business unit.
        decimal slAmt = await SumOrZero("SELECT SUM(slhap_320 + slbphap_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@ST AND ymd_320<=@ED" + scSl);
        decimal ibAmt = await SumOrZero("SELECT SUM(ibhap_320 + ibbphap_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@ST AND ymd_320<=@ED");
        // Quantity is multiplied by the WJ020 unit value for the one date GI. The inner join drops
        // WJ310 rows whose jpcd_310 has no WJ020 match, so those rows add nothing.
        decimal junAmt = await SumOrZero("SELECT SUM(s.eaibgo_310 * p.eagaa_020) FROM WJ310 s INNER JOIN WJ020 p ON p.jpcd_020 = s.jpcd_310 WHERE s.saup_310=@SAUP AND s.ymd_310=@GI");
        decimal hunAmt = await SumOrZero("SELECT SUM(s.eahun_310 * p.eagaa_020) FROM WJ310 s INNER JOIN WJ020 p ON p.jpcd_020 = s.jpcd_310 WHERE s.saup_310=@SAUP AND s.ymd_310>=@GI AND s.ymd_310<=@ED");
        // The balances start at GI rather than ST. With GI before ST, rows dated between GI and ST
        // count here even though slAmt ignores them.
        decimal slJango = await SumOrZero("SELECT SUM(slhap_320 + slbphap_320 - slcash_320 - slbill_320 - slhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED" + scSl);
        decimal ibJango = await SumOrZero("SELECT SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibbill_320 - ibhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED");
        decimal slHal = await SumOrZero("SELECT SUM(slhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED" + scSl);
        decimal ibHal = await SumOrZero("SELECT SUM(ibhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED");
        decimal cash = await SumOrZero("SELECT SUM(ibgum_200 - chulgum_200) FROM WJ200 WHERE saup_200=@S AND ymd_200>=@GI AND ymd_200<=@ED");
        // Only account codes starting with '2' are counted, and the listed codes are left out.
        decimal jichul = await SumOrZero("SELECT SUM(chulgum_200) FROM WJ200 WHERE saup_200=@S AND ymd_200>=@ST AND ymd_200<=@ED AND code_200<>'100' AND code_200<>'200' AND code_200<>'290' AND SUBSTRING(code_200,1,1)='2'");

        // Uses the same code filter as jichul, but groups by the WJ010 name and keeps only 'G'
        // accounts. Codes with no matching WJ010 row are dropped by the inner join, so these rows
        // can sum to less than jichul. The ibgum column is fixed at 0.
        var expRows = (await cn.QueryAsync<AcctRow>(
            "SELECT RTRIM(j.name_010) AS name, 0 AS ibgum, SUM(t.chulgum_200) AS chulgum   FROM WJ200 t INNER JOIN WJ010 j ON j.saup_010=@S AND j.code_010=t.code_200 AND j.gubun_010='G'  WHERE t.saup_200=@S AND t.ymd_200>=@ST AND t.ymd_200<=@ED AND t.code_200<>'100' AND t.code_200<>'200' AND t.code_200<>'290' AND SUBSTRING(t.code_200,1,1)='2'  GROUP BY j.name_010", p)).AsList();
        // Covers codes starting with '3' and sums both ibgum and chulgum per account name.
        var inoutRows = (await cn.QueryAsync<AcctRow>(
            "SELECT RTRIM(j.name_010) AS name, SUM(t.ibgum_200) AS ibgum, SUM(t.chulgum_200) AS chulgum   FROM WJ200 t INNER JOIN WJ010 j ON j.saup_010=@S AND j.code_010=t.code_200 AND j.gubun_010='G'  WHERE t.saup_200=@S AND t.ymd_200>=@ST AND t.ymd_200<=@ED AND SUBSTRING(t.code_200,1,1)='3'  GROUP BY j.name_010", p)).AsList();

        return new MonthStockSettlementData
        {
            slAmt = slAmt, ibAmt = ibAmt, junAmt = junAmt, hunAmt = hunAmt,
            slJango = slJango, ibJango = ibJango, slHal = slHal, ibHal = ibHal,
            cash = cash, jichul = jichul, ExpenseRows = expRows, InOutRows = inoutRows
        };
    }

    /// <summary>
    /// Runs the async query on the thread pool and blocks until it finishes.
    /// GetAwaiter().GetResult() rethrows the original exception instead of an AggregateException.
    /// </summary>
    public MonthStockSettlementData GetMonthStockSettlement(LedgerQuery q) =>
        Task.Run(() => GetMonthStockSettlementAsync(q)).GetAwaiter().GetResult();

    // ---------------------------------------------------------------
    // 일결산 재무부
    // ---------------------------------------------------------------

    public async Task<DaySettlementData> GetDaySettlementAsync(LedgerQuery q)
    {
        // Day settlement: the single-day totals and the running balances from GI up to the day are
        // read one after another on this connection.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Y and ST both hold q.Ymd. The balance columns split GI..ST into three windows. prevJango
        // covers GI <= ymd < ST, todayHap and todayGum cover ymd = ST, and curJango covers the
        // whole GI..ST range. Example: prevJango 500, todayHap 200, todayGum 150 and no halin give
        // curJango 550.
        var p = new { S = q.Saup, Y = q.Ymd, ST = q.Ymd, GI = q.GiYmd, SA = q.Sacd };
        // The scope text uses the alias c, so it only fits queries that join WJ030 as c. In the
        // department query it sits inside the LEFT JOIN's ON clause. There it narrows which
        // customers join, but every 'P' row of WJ010 is still listed, with zero sums when nothing
        // matches.
        string scC = string.IsNullOrEmpty(q.Sacd) ? "" : $" AND c.{ScopeCol.Sacd} = @SA";

        // TotalSale
        var r = await cn.QueryFirstOrDefaultAsync<TwoVal>(
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320),0) AS hap,        ISNULL(SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320),0) AS gum   FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320  WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 = @Y" + scC, p);
        // The single-day totals skip rows whose day part (characters 7-8 of ymd) is '00', while
        // the balance windows do not. The fallback keeps the result non-null if no row comes back.
        TwoVal totalSale = r ?? new TwoVal();

        // BuseRows
        var buseRows = (await cn.QueryAsync<BuseRow>(
            "SELECT b.code_010, b.name_010,   ISNULL(SUM(CASE WHEN t.ymd_320 >= @GI AND t.ymd_320 < @ST THEN t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320 ELSE 0 END),0) AS prevJango,   ISNULL(SUM(CASE WHEN t.ymd_320 = @ST THEN t.slhap_320 + t.slbphap_320 ELSE 0 END),0) AS todayHap,   ISNULL(SUM(CASE WHEN t.ymd_320 = @ST THEN t.slcash_320 + t.slcard_320 + t.slbank_320 + t.slbill_320 ELSE 0 END),0) AS todayGum,   ISNULL(SUM(t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320),0) AS curJango   FROM WJ010 b LEFT JOIN WJ030 c ON c.saup_030 = @S AND c.buse_030 = b.code_010" + scC + @"              LEFT JOIN WJ320 t ON t.saup_320 = c.saup_030 AND t.custcd_320 = c.custcd_030 AND t.ymd_320 BETWEEN @GI AND @ST  WHERE b.saup_010 = @S AND b.gubun_010 = 'P'  GROUP BY b.code_010, b.name_010 ORDER BY b.code_010 ASC", p)).AsList();

        // TotalBuy
        r = await cn.QueryFirstOrDefaultAsync<TwoVal>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320),0) AS hap,        ISNULL(SUM(ibcash_320 + ibcard_320 + ibbank_320 + ibbill_320),0) AS gum   FROM WJ320 WHERE saup_320 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 = @Y", p);
        // The buy totals have no WJ030 join, so the Sacd scope does not apply to them. The
        // per-customer query that follows keeps only the listed custgb_030 values, leaves out
        // customers whose stop_030 equals the given value, and treats a NULL stop_030 as ''.
        TwoVal totalBuy = r ?? new TwoVal();

        // CustRows
        var custRows = (await cn.QueryAsync<CustRow>(
            "SELECT t.custcd_320, c.sangho_030,   ISNULL(SUM(CASE WHEN t.ymd_320 >= @GI AND t.ymd_320 < @ST THEN t.ibhap_320 + t.ibbphap_320 - t.ibcash_320 - t.ibcard_320 - t.ibbank_320 - t.ibbill_320 - t.ibhalin_320 ELSE 0 END),0) AS prevJango,   ISNULL(SUM(CASE WHEN t.ymd_320 = @ST THEN t.ibhap_320 + t.ibbphap_320 ELSE 0 END),0) AS todayHap,   ISNULL(SUM(CASE WHEN t.ymd_320 = @ST THEN t.ibcash_320 + t.ibcard_320 + t.ibbank_320 + t.ibbill_320 ELSE 0 END),0) AS todayGum,   ISNULL(SUM(t.ibhap_320 + t.ibbphap_320 - t.ibcash_320 - t.ibcard_320 - t.ibbank_320 - t.ibbill_320 - t.ibhalin_320),0) AS curJango   FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320  WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @GI AND @ST    AND c.custgb_030 IN ('매입처','매출입') AND ISNULL(c.stop_030,'') <> '중단'  GROUP BY t.custcd_320, c.sangho_030 ORDER BY c.sangho_030 ASC", p)).AsList();

        // Profit
        var pr = await cn.QueryFirstOrDefaultAsync<ProfitSum>(
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320),0) AS hap, ISNULL(SUM(slwonhap_320),0) AS won,        ISNULL(SUM(slhap_320 + slbphap_320 - slwonhap_320),0) AS pro   FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320  WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 = @Y" + scC, p);
        // pro is computed in SQL as hap minus won over the same scoped single-day rows.
        ProfitSum profit = pr ?? new ProfitSum();

        // Cash
        decimal cashPrev = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(ibgum_200 - chulgum_200) FROM WJ200 WHERE saup_200=@S AND ymd_200 >= @GI AND ymd_200 < @ST", p)) ?? 0m;
        // cashPrev covers GI <= ymd < ST, and this query adds the day's in and out sums. The
        // unnamed columns map to the tuple by position. ISNULL makes both values 0 on a day with
        // no rows, and the ?? below covers a missing row.
        var cashToday = await cn.QueryFirstOrDefaultAsync<(decimal? ib, decimal? ch)>(
            "SELECT ISNULL(SUM(ibgum_200),0), ISNULL(SUM(chulgum_200),0) FROM WJ200  WHERE saup_200=@S AND SUBSTRING(ymd_200,7,2) <> '00' AND ymd_200 = @Y", p);

        // AccountRows
        var accountRows = (await cn.QueryAsync<AccountRow>(
            "SELECT b.name_010, ISNULL(SUM(a.ibgum_200),0) AS ibgum, ISNULL(SUM(a.chulgum_200),0) AS chulgum, a.memo_200   FROM WJ200 a INNER JOIN WJ010 b ON b.saup_010 = @S AND b.code_010 = a.code_200  WHERE a.saup_200 = @S AND a.ymd_200 = @Y AND b.gubun_010 = 'G'  GROUP BY a.code_200, b.name_010, a.memo_200 ORDER BY a.code_200 ASC", p)).AsList();

        // The account rows are grouped by code, name and memo_200, so one code with several
        // different memos gives several rows.
        return new DaySettlementData
        {
            TotalSale = totalSale, TotalBuy = totalBuy, Profit = profit,
            CashPrev = cashPrev,
            CashIbgum = cashToday.ib ?? 0m,
            CashChulgum = cashToday.ch ?? 0m,
            BuseRows = buseRows, CustRows = custRows, AccountRows = accountRows
        };
    }

    /// <summary>
    /// Blocks the caller until the async day settlement finishes on the thread pool.
    /// </summary>
    public DaySettlementData GetDaySettlement(LedgerQuery q) =>
        Task.Run(() => GetDaySettlementAsync(q)).GetAwaiter().GetResult();

    // ---------------------------------------------------------------
    // 월세금 계산서 + 계산서
    // ---------------------------------------------------------------

    public async Task<IReadOnlyList<TaxInvoiceWorkRow>> GetTaxInvoiceWorkAsync(LedgerQuery q)
    {
        // Lists WJ230 lines for month YM whose custcd1_230 equals the business unit value, joined
        // to the customer on custcd2_230.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // LEFT(ymd,6)=@YM matches the month prefix. The date is rebuilt as yyyy-MM-dd from fixed
        // character positions, so it assumes an 8-character ymd. A null Buse becomes '', which
        // turns the department filter off.
        var rows = await cn.QueryAsync<TaxInvoiceWorkRow>(
            "SELECT t.custcd2_230 AS custcd, c.sangho_030 AS sangho,   SUBSTRING(t.ymd_230,1,4)+'-'+SUBSTRING(t.ymd_230,5,2)+'-'+SUBSTRING(t.ymd_230,7,2) AS ymd,   t.no_230, t.jpnm_230 AS jpnm, t.cnt_230 AS cnt, t.danga_230 AS danga,   t.amt_230 AS amt, t.vat_230 AS vat, t.hap_230 AS hap   FROM WJ230 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_230  WHERE LEFT(t.ymd_230,6)=@YM AND t.custcd1_230=@S    AND (@BUSE='' OR c.buse_030=@BUSE)  ORDER BY t.custcd2_230, t.ymd_230",
            new { S = q.Saup, YM = q.Ym, BUSE = q.Buse ?? "" });
        return rows.AsList();
    }

    /// <summary>
    /// Blocks on the async listing.
    /// </summary>
    public IReadOnlyList<TaxInvoiceWorkRow> GetTaxInvoiceWork(LedgerQuery q) =>
        Task.Run(() => GetTaxInvoiceWorkAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<BillWorkRow>> GetBillWorkAsync(LedgerQuery q)
    {
        // Same shape as the WJ230 listing but reads WJ240, returning trandoc_240 in place of vat
        // and hap.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<BillWorkRow>(
            "SELECT t.custcd2_240 AS custcd, c.sangho_030 AS sangho,   SUBSTRING(t.ymd_240,1,4)+'-'+SUBSTRING(t.ymd_240,5,2)+'-'+SUBSTRING(t.ymd_240,7,2) AS ymd,   t.no_240, t.jpnm_240 AS jpnm, t.cnt_240 AS cnt, t.danga_240 AS danga,   t.amt_240 AS amt, t.trandoc_240 AS trandoc   FROM WJ240 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_240  WHERE LEFT(t.ymd_240,6)=@YM AND t.custcd1_240=@S    AND (@BUSE='' OR c.buse_030=@BUSE)  ORDER BY t.custcd2_240, t.ymd_240",
            new { S = q.Saup, YM = q.Ym, BUSE = q.Buse ?? "" });
        return rows.AsList();
    }

    /// <summary>
    /// Blocks on the async listing.
    /// </summary>
    public IReadOnlyList<BillWorkRow> GetBillWork(LedgerQuery q) =>
        Task.Run(() => GetBillWorkAsync(q)).GetAwaiter().GetResult();

    // ---------------------------------------------------------------
    // 월집계 계산서 조회(매출/매입)
    // ---------------------------------------------------------------

    public async Task<IReadOnlyList<InvoiceMonthlyRow>> GetTaxInvoiceMonthlyAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Also requires saup_230=@S and adds optional Car and Sacd filters, each turned off by ''.
        // This query reads c.sacd_030 directly rather than ScopeCol.Sacd. Rows are ordered by
        // taxno, then date.
        var rows = await cn.QueryAsync<InvoiceMonthlyRow>(
            "SELECT SUBSTRING(t.ymd_230,1,4)+'-'+SUBSTRING(t.ymd_230,5,2)+'-'+SUBSTRING(t.ymd_230,7,2) AS ymd,   t.custcd2_230 AS custcd, c.sangho_030 AS sangho, c.name_030 AS name, c.taxno_030 AS taxno,   t.amt_230 AS amt, t.vat_230 AS vat, t.hap_230 AS hap   FROM WJ230 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_230  WHERE t.saup_230=@S AND LEFT(t.ymd_230,6)=@YM AND t.custcd1_230=@S    AND (@BUSE='' OR c.buse_030=@BUSE) AND (@CAR='' OR c.car_030=@CAR) AND (@SA='' OR c.sacd_030=@SA)  ORDER BY c.taxno_030, t.ymd_230",
            new { S = q.Saup, YM = q.Ym, BUSE = q.Buse ?? "", CAR = q.Car ?? "", SA = q.Sacd ?? "" });
        return rows.AsList();
    }

    /// <summary>
    /// Blocks on the async monthly query.
    /// </summary>
    public IReadOnlyList<InvoiceMonthlyRow> GetTaxInvoiceMonthly(LedgerQuery q) =>
        Task.Run(() => GetTaxInvoiceMonthlyAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<InvoiceMonthlyRow>> GetBillMonthlyAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Mirror of the WJ230 monthly query over WJ240, with the same filters and ordering.
        var rows = await cn.QueryAsync<InvoiceMonthlyRow>(
            "SELECT SUBSTRING(t.ymd_240,1,4)+'-'+SUBSTRING(t.ymd_240,5,2)+'-'+SUBSTRING(t.ymd_240,7,2) AS ymd,   t.custcd2_240 AS custcd, c.sangho_030 AS sangho, c.name_030 AS name, c.taxno_030 AS taxno,   t.amt_240 AS amt, t.vat_240 AS vat, t.hap_240 AS hap   FROM WJ240 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_240  WHERE t.saup_240=@S AND LEFT(t.ymd_240,6)=@YM AND t.custcd1_240=@S    AND (@BUSE='' OR c.buse_030=@BUSE) AND (@CAR='' OR c.car_030=@CAR) AND (@SA='' OR c.sacd_030=@SA)  ORDER BY c.taxno_030, t.ymd_240",
            new { S = q.Saup, YM = q.Ym, BUSE = q.Buse ?? "", CAR = q.Car ?? "", SA = q.Sacd ?? "" });
        return rows.AsList();
    }

    /// <summary>
    /// Blocks on the async monthly query.
    /// </summary>
    public IReadOnlyList<InvoiceMonthlyRow> GetBillMonthly(LedgerQuery q) =>
        Task.Run(() => GetBillMonthlyAsync(q)).GetAwaiter().GetResult();

    // ---------------------------------------------------------------
    // 분기집계 계산서 조회(매출/매입)
    // ---------------------------------------------------------------

    private static string BuildQuarterlySql(string sfx, bool isPurchase)
    {
        // isPurchase swaps the roles of the two customer columns. One must equal @S, and the other
        // is joined to WJ030 and grouped. Example: sfx "230" with isPurchase false filters on
        // custcd1_230=@S and groups by custcd2_230.
        string codeExpr = isPurchase ? $"custcd2_{sfx}" : $"custcd1_{sfx}";
        string custCondOther = isPurchase ? $"custcd1_{sfx}" : $"custcd2_{sfx}";

        var sb = new StringBuilder();
        // Pivots three months into six columns. Each CASE adds a row's value only to the column
        // for its own month and adds 0 elsewhere.
        sb.Append($"SELECT t.{custCondOther} AS custcd, c.sangho_030 AS sangho, c.name_030 AS name, c.taxno_030 AS taxno, ");
        // ISNULL inside the CASE makes a NULL amt or vat count as 0 instead of dropping out of the
        // sum.
        sb.Append($"  SUM(CASE WHEN SUBSTRING(t.ymd_{sfx},1,6)=@M1 THEN ISNULL(t.amt_{sfx},0) ELSE 0 END) AS m1amt, ");
        sb.Append($"  SUM(CASE WHEN SUBSTRING(t.ymd_{sfx},1,6)=@M1 THEN ISNULL(t.vat_{sfx},0) ELSE 0 END) AS m1vat, ");
        sb.Append($"  SUM(CASE WHEN SUBSTRING(t.ymd_{sfx},1,6)=@M2 THEN ISNULL(t.amt_{sfx},0) ELSE 0 END) AS m2amt, ");
        sb.Append($"  SUM(CASE WHEN SUBSTRING(t.ymd_{sfx},1,6)=@M2 THEN ISNULL(t.vat_{sfx},0) ELSE 0 END) AS m2vat, ");
        sb.Append($"  SUM(CASE WHEN SUBSTRING(t.ymd_{sfx},1,6)=@M3 THEN ISNULL(t.amt_{sfx},0) ELSE 0 END) AS m3amt, ");
        sb.Append($"  SUM(CASE WHEN SUBSTRING(t.ymd_{sfx},1,6)=@M3 THEN ISNULL(t.vat_{sfx},0) ELSE 0 END) AS m3vat ");
        sb.Append($"  FROM WJ{sfx} t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.{custCondOther} ");
        // The IN list keeps only rows from the three requested months. Without it, other rows
        // would still create groups, filled with zero columns.
        sb.Append($" WHERE t.saup_{sfx}=@S AND t.{codeExpr}=@S AND SUBSTRING(t.ymd_{sfx},1,6) IN (@M1,@M2,@M3) ");
        // The department, car and Sacd filters are written only for the non-purchase form.
        // QuarterlyAsync still binds all three parameters either way.
        if (!isPurchase)
            sb.Append(" AND (@BUSE='' OR c.buse_030=@BUSE) AND (@CAR='' OR c.car_030=@CAR) AND (@SA='' OR c.sacd_030=@SA) ");
        sb.Append($" GROUP BY t.{custCondOther}, c.sangho_030, c.name_030, c.taxno_030 ");
        sb.Append($" ORDER BY t.{custCondOther}");
        return sb.ToString();
    }

    /// <summary>
    /// sfx is placed into table and column names, so it must be a known suffix. The callers shown
    /// pass "230" or "240".
    /// </summary>
    private async Task<IReadOnlyList<InvoiceQuarterRow>> QuarterlyAsync(LedgerQuery q, string sfx, bool isPurchase)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // M1..M3 come from q.Ym1..q.Ym3. Null filters become '', which disables them in the SQL.
        var rows = await cn.QueryAsync<InvoiceQuarterRow>(BuildQuarterlySql(sfx, isPurchase),
            new { S = q.Saup, M1 = q.Ym1, M2 = q.Ym2, M3 = q.Ym3, BUSE = q.Buse ?? "", CAR = q.Car ?? "", SA = q.Sacd ?? "" });
        return rows.AsList();
    }

    /// <summary>
    /// Quarterly WJ230 summary built with isPurchase false.
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetTaxInvoiceQuarterAsync(LedgerQuery q) => QuarterlyAsync(q, "230", isPurchase: false);
    /// <summary>
    /// Blocks on the async quarterly query.
    /// </summary>
    public IReadOnlyList<InvoiceQuarterRow> GetTaxInvoiceQuarter(LedgerQuery q) => Task.Run(() => GetTaxInvoiceQuarterAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Quarterly WJ240 summary, also built with isPurchase false.
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetBillQuarterAsync(LedgerQuery q) => QuarterlyAsync(q, "240", isPurchase: false);
}
