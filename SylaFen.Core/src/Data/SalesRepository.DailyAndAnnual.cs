/*
 * Runs the read-only SQL Server reports for daily, settlement, monthly-visit, category-summary and
 * annual sales views with Dapper, each method mapping a LedgerQuery to one or more parameterized
 * queries. Every async method opens its own connection from _db.GetMainConnectionString(), builds
 * SQL text from optional filters (an empty or null filter value adds no condition), and returns a
 * materialized list. GetSettlementAsync and GetAnnualAmountAsync run two queries on one connection
 * and merge the results in memory by a trimmed key. Most methods have a blocking twin that runs
 * the async version on a thread-pool thread and waits for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public partial class SalesRepository
{
    public async Task<IReadOnlyList<DailySaleRow>> GetDailySalesAsync(LedgerQuery q)
    {
        // WeekIdx picks which weekdayN_030 column is tested; anything outside 0–6 falls back to 0,
        // so WeekIdx 9 tests weekday0_030. The index is pasted into the SQL as a column name, not
        // passed as a parameter, which is why it is range-checked first.
        int dayIdx = q.WeekIdx;
        if (dayIdx < 0 || dayIdx > 6) dayIdx = 0;
        var sb = new StringBuilder();
        // The LEFT JOIN to the per-customer WJ320 total for the one day @Y keeps customers with no
        // sales that day, and ISNULL turns their missing total into 0.
        sb.Append("SELECT c.custcd_030, c.sangho_030, c.telno1_030, c.telno2_030, ISNULL(t.sale, 0) AS sale ");
        sb.Append("  FROM WJ030 c ");
        sb.Append("  LEFT JOIN ( SELECT custcd_320, SUM(slhap_320) AS sale FROM WJ320 ");
        sb.Append("              WHERE saup_320 = @S AND ymd_320 = @Y GROUP BY custcd_320 ) t ON t.custcd_320 = c.custcd_030 ");
        sb.Append(" WHERE c.saup_030 = @S AND c.stop_030 <> '중단' ");
        sb.Append("   AND (c.custgb_030 = '매출처' OR c.custgb_030 = '매출입') ");
        sb.Append("   AND c.weekday" + dayIdx + "_030 = 1 ");
        if (!string.IsNullOrEmpty(q.Car))   sb.Append(" AND c.car_030 = @B ");
        // The scope column name comes from ScopeCol.Sacd and is concatenated; only its value goes
        // through the @SA parameter.
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        sb.Append(" ORDER BY c.sangho_030 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<DailySaleRow>(sb.ToString(),
            new { S = q.Saup, Y = q.Ymd, B = q.Car, SA = q.Sacd });
        return rows.AsList();
    }

    /// <summary>
    /// Runs the async query on a thread-pool thread and blocks until it completes; GetResult
    /// rethrows the original exception rather than an AggregateException.
    /// </summary>
    public IReadOnlyList<DailySaleRow> GetDailySales(LedgerQuery q) => Task.Run(() => GetDailySalesAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<SettlementRow>> GetSettlementAsync(LedgerQuery q)
    {
        // flt and flt2 carry the same filters for the WJ120 and WJ140 queries; only the customer
        // column name differs between the two tables, and both queries share the parameter object
        // p.
        string flt = "";
        if (!string.IsNullOrEmpty(q.CustCd)) flt += " AND t.custcd_120 = @C ";
        if (!string.IsNullOrEmpty(q.Buse))   flt += " AND j.buse_030 = @B ";
        string flt2 = "";
        if (!string.IsNullOrEmpty(q.CustCd)) flt2 += " AND t.custcd_140 = @C ";
        if (!string.IsNullOrEmpty(q.Buse))   flt2 += " AND j.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Sacd))
        {
            flt  += " AND j." + ScopeCol.Sacd + " = @SA ";
            flt2 += " AND j." + ScopeCol.Sacd + " = @SA ";
        }

        var p = new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, B = q.Buse, SA = q.Sacd };
        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // 매출 분할 (WJ120)
        var sales = (await cn.QueryAsync<(string custcd, string sangho, string taxno, decimal? gw, decimal? mn)>(
            "SELECT t.custcd_120 AS custcd, RTRIM(j.sangho_030) AS sangho, RTRIM(j.taxno_030) AS taxno, " +
            "       SUM(CASE WHEN t.vatgb_120 = '과세' THEN t.hap_120 ELSE 0 END) AS gw, " +
            "       SUM(CASE WHEN t.vatgb_120 <> '과세' THEN t.hap_120 ELSE 0 END) AS mn " +
            "  FROM WJ120 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_120 " +
            " WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED " + flt +
            " GROUP BY t.custcd_120, j.sangho_030, j.taxno_030", p)).AsList();

        // 수금 분할 (WJ140)
        var rec = (await cn.QueryAsync<(string custcd, string sangho, string taxno, decimal? cash, decimal? card, decimal? bank, decimal? halin)>(
            "SELECT t.custcd_140 AS custcd, RTRIM(j.sangho_030) AS sangho, RTRIM(j.taxno_030) AS taxno, " +
            "       SUM(t.cash_140) AS cash, SUM(t.card_140) AS card, SUM(t.bank_140) AS bank, SUM(t.halin_140) AS halin " +
            "  FROM WJ140 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_140 " +
            " WHERE t.saup_140 = @S AND t.ymd_140 BETWEEN @ST AND @ED " + flt2 +
            " GROUP BY t.custcd_140, j.sangho_030, j.taxno_030", p)).AsList();

        // Rows from both queries are merged by customer code after trimming, with a null code
        // keyed as "". A customer with only sales or only receipts still gets one row, and fields
        // the other loop never touches keep their initial values.
        var map = new Dictionary<string, SettlementRow>();
        foreach (var s in sales)
        {
            var key = (s.custcd ?? "").Trim();
            if (!map.TryGetValue(key, out var r)) { r = new SettlementRow { custcd = key }; map[key] = r; }
            // Name and tax number are taken from whichever query first supplies a non-empty value,
            // so sales rows win over receipt rows.
            if (string.IsNullOrEmpty(r.sangho)) r.sangho = s.sangho;
            if (string.IsNullOrEmpty(r.taxno))  r.taxno = s.taxno;
            // Null sums from SQL count as 0, so a customer seen twice under keys that trim to the
            // same code has both amounts added.
            r.gw = (r.gw ?? 0) + (s.gw ?? 0);
            r.mn = (r.mn ?? 0) + (s.mn ?? 0);
        }
        foreach (var x in rec)
        {
            var key = (x.custcd ?? "").Trim();
            if (!map.TryGetValue(key, out var r)) { r = new SettlementRow { custcd = key }; map[key] = r; }
            if (string.IsNullOrEmpty(r.sangho)) r.sangho = x.sangho;
            if (string.IsNullOrEmpty(r.taxno))  r.taxno = x.taxno;
            r.cash  = (r.cash  ?? 0) + (x.cash  ?? 0);
            r.card  = (r.card  ?? 0) + (x.card  ?? 0);
            r.bank  = (r.bank  ?? 0) + (x.bank  ?? 0);
            r.halin = (r.halin ?? 0) + (x.halin ?? 0);
        }
        // Ordinal ordering compares raw character codes, so the order does not depend on the
        // current culture.
        return map.Values.OrderBy(x => x.custcd, StringComparer.Ordinal).ToList();
    }

    public IReadOnlyList<SettlementRow> GetSettlement(LedgerQuery q) => Task.Run(() => GetSettlementAsync(q)).GetAwaiter().GetResult();

    public async Task<MonthlyVisitData> GetMonthlyVisitAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        var sb = new StringBuilder();
        // Characters 7–8 of the yyyyMMdd date give the day of month; rows whose day part is '00'
        // are excluded below, so only real days are listed.
        sb.Append("SELECT t.custcd_320 AS custcd, RTRIM(j.sangho_030) AS sangho, SUBSTRING(t.ymd_320,7,2) AS dd, ");
        // hap adds supply amount, VAT and the slbphap_320 amount; cash adds the four payment
        // columns.
        sb.Append("       SUM(t.slamt_320 + t.slvat_320 + t.slbphap_320) AS hap, ");
        sb.Append("       SUM(t.slcash_320 + t.slcard_320 + t.slbank_320 + t.slbill_320) AS cash ");
        sb.Append("  FROM WJ320 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_320 ");
        sb.Append(" WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @YM AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
        sb.Append("   AND (j.custgb_030 = '매출처' OR j.custgb_030 = '매출입') ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND j.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_320 = @C ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND j." + ScopeCol.Sacd + " = @SA ");
        sb.Append(" GROUP BY t.custcd_320, j.sangho_030, SUBSTRING(t.ymd_320,7,2) ");
        sb.Append(" ORDER BY t.custcd_320 ASC, SUBSTRING(t.ymd_320,7,2) ASC");

        var days = (await cn.QueryAsync<VisitDayRow>(sb.ToString(), new { S = q.Saup, YM = q.Ym, B = q.Buse, C = q.CustCd, SA = q.Sacd })).AsList();

        // The totals query applies none of the Buse, CustCd or Sacd filters and matches every
        // ymd_320 starting with @YM, so its sums cover all customers of the business unit for the
        // month, including any day '00' rows.
        var totals = (await cn.QueryAsync<VisitMonRow>(
            "SELECT custcd_320 AS custcd, SUM(slamt_320 + slvat_320 + slbphap_320) AS hap, " +
            "       SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) AS jango " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 LIKE @YM + '%' GROUP BY custcd_320",
            new { S = q.Saup, YM = q.Ym })).AsList();

        return new MonthlyVisitData { Days = days, Totals = totals };
    }

    public MonthlyVisitData GetMonthlyVisit(LedgerQuery q) => Task.Run(() => GetMonthlyVisitAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<SortSumRow>> GetSortSumAsync(LedgerQuery q)
    {
        // SortLevel outside 1–3 falls back to 1. Levels 1, 2 and 3 read src, src1 and src2
        // respectively.
        int level = q.SortLevel;
        if (level < 1 || level > 3) level = 1;

        string src = "WJ120_VIEW_SORTSUM";
        string src1 = "WJ120_VIEW_SORTSUM1";
        string src2 = "WJ120_VIEW_SORTSUM2";
        if (!string.IsNullOrEmpty(q.Sacd))
        {
            // With a scope value the fixed views are replaced by derived tables built in SQL text;
            // each is wrapped as "(...) v", so the "FROM " + src concatenation below works either
            // way.
            src = SortSumScopedSource(1);
            src1 = SortSumScopedSource(2);
            src2 = SortSumScopedSource(3);
        }

        var sb = new StringBuilder();
        if (level == 1)
        {
            sb.Append("SELECT RTRIM(name) AS nm, slhap, ibhap, wonhap, prohap ");
            sb.Append("  FROM " + src + " WHERE saup = @S AND ymd = @YM ");
            sb.Append(" ORDER BY name");
        }
        else if (level == 2)
        {
            sb.Append("SELECT RTRIM(name) AS nm, RTRIM(name1) AS nm1, slhap, ibhap, wonhap, prohap ");
            sb.Append("  FROM " + src1 + " WHERE saup = @S AND ymd = @YM ");
            // Sort1 only narrows levels 2 and 3, and Sort2 only level 3; level 1 ignores both.
            if (!string.IsNullOrEmpty(q.Sort1)) sb.Append(" AND sort1 = @S1 ");
            sb.Append(" ORDER BY sort1, sort2");
        }
        else
        {
            sb.Append("SELECT RTRIM(name) AS nm, RTRIM(name1) AS nm1, RTRIM(name2) AS nm2, ");
            // Only level 3 re-aggregates with SUM and GROUP BY on the three names; levels 1 and 2
            // return the source rows as they are.
            sb.Append("       SUM(slhap) AS slhap, SUM(ibhap) AS ibhap, SUM(wonhap) AS wonhap, SUM(prohap) AS prohap ");
            sb.Append("  FROM " + src2 + " WHERE saup = @S AND ymd = @YM ");
            if (!string.IsNullOrEmpty(q.Sort1)) sb.Append(" AND sort1 = @S1 ");
            if (!string.IsNullOrEmpty(q.Sort2)) sb.Append(" AND sort2 = @S2 ");
            sb.Append(" GROUP BY name, name1, name2 ORDER BY name, name1, name2");
        }

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SortSumRow>(sb.ToString(),
            new { S = q.Saup, YM = q.Ym, S1 = q.Sort1, S2 = q.Sort2, SA = q.Sacd });
        return rows.AsList();
    }

    public IReadOnlyList<SortSumRow> GetSortSum(LedgerQuery q) => Task.Run(() => GetSortSumAsync(q)).GetAwaiter().GetResult();

    /// <summary>담당자 한정 집계 소스.</summary>
    private static string SortSumScopedSource(int level)
    {
        // The grouping chain grows with the level; for level 2 it is "saup, ymd, sort1, sort2",
        // and the name columns follow the same pattern.
        string sChain = "saup, ymd, sort1" + (level >= 2 ? ", sort2" : "") + (level >= 3 ? ", sort3" : "");
        string sName  = "dbo.fnGetSortNm(saup,'대분류명',sort1,'','') AS name" +
                        (level >= 2 ? ", dbo.fnGetSortNm(saup,'중분류명',sort1,sort2,'') AS name1" : "") +
                        (level >= 3 ? ", dbo.fnGetSortNm(saup,'소분류명',sort1,sort2,sort3) AS name2" : "");

        // The returned text uses @S, @YM and @SA, so the calling query must supply all three.
        // Sales (WJ120) fill slhap and wonhap and are limited to customers whose scope column
        // equals @SA; WJ110 rows fill ibhap and are not limited by customer. prohap is computed as
        // slhap minus wonhap after grouping.
        return "(SELECT " + sChain + ", " + sName + ", " +
               "SUM(slhap) AS slhap, SUM(ibhap) AS ibhap, SUM(wonhap) AS wonhap, SUM(slhap - wonhap) AS prohap " +
               "  FROM (" +
               "SELECT saup_120 AS saup, SUBSTRING(ymd_120,1,6) AS ymd, sort1_020 AS sort1, sort2_020 AS sort2, sort3_020 AS sort3, " +
               "       ISNULL(hap_120,0) AS slhap, 0 AS ibhap, ISNULL(ibhap_120,0) AS wonhap " +
               "  FROM WJ120, WJ020 WHERE jpcd_120 = jpcd_020 AND saup_120 = @S AND SUBSTRING(ymd_120,1,6) = @YM " +
               "   AND custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S AND " + ScopeCol.Sacd + " = @SA) " +
               "UNION ALL " +
               "SELECT saup_110, SUBSTRING(ymd_110,1,6), sort1_020, sort2_020, sort3_020, " +
               "       0, ISNULL(hap_110,0), 0 " +
               "  FROM WJ110, WJ020 WHERE jpcd_110 = jpcd_020 AND saup_110 = @S AND SUBSTRING(ymd_110,1,6) = @YM) a " +
               " GROUP BY " + sChain + ") v";
    }

    public async Task<IReadOnlyList<AnnualSalePurchaseRow>> GetAnnualSalePurchaseAsync(LedgerQuery q)
    {
        bool scoped = !string.IsNullOrEmpty(q.Sacd);
        // When scoped, the LEFT JOIN keeps every WJ320 row so the purchase sum ib still covers all
        // customers, while the CASE zeroes the sales of customers outside the scope.
        string slExpr = scoped ? "CASE WHEN sc.custcd_030 IS NULL THEN 0 ELSE slhap_320 + slbphap_320 END" : "slhap_320 + slbphap_320";
        string join   = scoped ? " LEFT JOIN WJ030 sc ON sc.saup_030 = saup_320 AND sc.custcd_030 = custcd_320 AND sc." + ScopeCol.Sacd + " = @SA " : "";

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<AnnualSalePurchaseRow>(
            "SELECT SUBSTRING(ymd_320,1,6) AS ym, SUM(" + slExpr + ") AS sl, " +
            "       SUM(ibhap_320 + ibbphap_320) AS ib " +
            "  FROM WJ320" + join + " WHERE saup_320 = @S AND ymd_320 BETWEEN @ST AND @ED AND SUBSTRING(ymd_320,7,2) <> '00' " +
            " GROUP BY SUBSTRING(ymd_320,1,6)",
            new { S = q.Saup, ST = q.StartYmd + "01", ED = q.EndYmd + "31", SA = q.Sacd },
            commandTimeout: 300);
        return rows.AsList();
    }

    public IReadOnlyList<AnnualSalePurchaseRow> GetAnnualSalePurchase(LedgerQuery q) =>
        Task.Run(() => GetAnnualSalePurchaseAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<AnnualSaleAmtRow>> GetAnnualAmountAsync(LedgerQuery q)
    {
        // 거래처 한정(전사·거래처별 차이 없음): 매출처(또는 매출입)만, 부서/담당자 선택 반영
        string custIn = " AND custcd_320 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S " +
                        "AND (custgb_030 = '매출처' OR custgb_030 = '매출입') " +
                        (string.IsNullOrEmpty(q.Buse) ? "" : " AND buse_030 = @B ") +
                        (string.IsNullOrEmpty(q.Sacd) ? "" : " AND " + ScopeCol.Sacd + " = @SA ") + ") ";
        string custEq = string.IsNullOrEmpty(q.CustCd) ? "" : " AND custcd_320 = @C ";

        // ST0 ends in "00", so "202401" gives "20240100", which sorts just before "20240101" and
        // brings the start month's day '00' rows into the receivables query. The sales query uses
        // ST and also excludes '00' days explicitly.
        var p = new { S = q.Saup, B = q.Buse, C = q.CustCd,
                      ST = q.StartYmd + "01", ST0 = q.StartYmd + "00", ED = q.EndYmd + "31", SA = q.Sacd };

        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // 판매(공급가+부가세): WJ320 기간 월별
        var sale = (await cn.QueryAsync<(string ym, decimal? sl, decimal? su)>(
            "SELECT SUBSTRING(ymd_320,1,6) AS ym, SUM(slhap_320 + slbphap_320) AS sl, " +
            "       SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320) AS su " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 BETWEEN @ST AND @ED AND SUBSTRING(ymd_320,7,2) <> '00' " + custEq + custIn +
            " GROUP BY SUBSTRING(ymd_320,1,6)", p, commandTimeout: 300)).AsList();

        // 미수 누계(마감 기준 월 포함: @ST0 시작)
        var misu = (await cn.QueryAsync<(string ym, decimal? misu)>(
            "SELECT SUBSTRING(ymd_320,1,6) AS ym, " +
            "       SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) AS misu " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 BETWEEN @ST0 AND @ED " + custEq + custIn +
            " GROUP BY SUBSTRING(ymd_320,1,6)", p, commandTimeout: 300)).AsList();

        // Months from either query are merged by trimmed year-month; a month with receivables but
        // no sales keeps sl and su unset.
        var map = new Dictionary<string, AnnualSaleAmtRow>();
        foreach (var s in sale)
        {
            var key = (s.ym ?? "").Trim();
            if (!map.TryGetValue(key, out var r)) { r = new AnnualSaleAmtRow { ym = key }; map[key] = r; }
            r.sl = s.sl; r.su = s.su;
        }
        foreach (var m in misu)
        {
            var key = (m.ym ?? "").Trim();
            if (!map.TryGetValue(key, out var r)) { r = new AnnualSaleAmtRow { ym = key }; map[key] = r; }
            r.misu = m.misu;
        }
        return map.Values.OrderBy(x => x.ym, StringComparer.Ordinal).ToList();
    }

    public IReadOnlyList<AnnualSaleAmtRow> GetAnnualAmount(LedgerQuery q) => Task.Run(() => GetAnnualAmountAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<AnnualSaleRow>> GetAnnualByProductAsync(LedgerQuery q)
    {
        // QtyMode switches the summed figure from amount hap_120 to quantity totqty_120; either
        // way it is returned in the qty column.
        var qtyExpr = q.QtyMode ? "SUM(t.totqty_120)" : "SUM(t.hap_120)";
        var sb = new StringBuilder();
        // The product code is returned under the alias cust.
        sb.Append("SELECT SUBSTRING(t.ymd_120,1,6) AS ym, RTRIM(t.jpcd_120) AS cust, RTRIM(j.jpnm_020) AS nm, ");
        sb.Append("       " + qtyExpr + " AS qty ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        // @M1 and @M12 are compared with the first six date characters, so StartYmd and EndYmd
        // must be yyyyMM here. No business-unit filter applies to WJ120 itself; the scope subquery
        // matches customers within each row's own saup_120.
        sb.Append(" WHERE SUBSTRING(t.ymd_120,1,6) BETWEEN @M1 AND @M12 ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd))   sb.Append(" AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND t.custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = t.saup_120 AND " + ScopeCol.Sacd + " = @SA) ");
        // There is no ORDER BY, so callers get rows in whatever order the server returns.
        sb.Append(" GROUP BY SUBSTRING(t.ymd_120,1,6), t.jpcd_120, j.jpnm_020");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<AnnualSaleRow>(sb.ToString(),
            new { M1 = q.StartYmd, M12 = q.EndYmd, C = q.CustCd, J = q.JpCd, SA = q.Sacd }, commandTimeout: 300);
        return rows.AsList();
    }
}
