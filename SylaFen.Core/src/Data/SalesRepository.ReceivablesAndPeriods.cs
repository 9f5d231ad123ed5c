/*
 * Builds and runs read-only sales reports against the main SQL Server database with Dapper:
 * customer receivables, two-month growth, four-month sales and balances, tax-exempt slot totals,
 * yearly per-customer figures, per-item buy/sell totals and price checks. Each async method adds
 * optional filter clauses from the LedgerQuery, binds the query values as named parameters, opens
 * its own connection and returns the mapped rows as a list. Each sync method blocks on its async
 * counterpart. No state is shared between calls apart from the connection-string source and the
 * ScopeCol.Sacd column name.
 */
using Dapper;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public partial class SalesRepository
{
    /// <summary>미수금 현황 (SA011)</summary>
    public async Task<IReadOnlyList<SaleMisuRow>> GetMisuAsync(LedgerQuery q)
    {
        // A null EndYmd becomes "", so ym6 and prevYm are "" and openingYmd is "00"; the query
        // then runs with those values rather than failing.
        string ym = q.EndYmd ?? "";
        string ym6 = ym.Length >= 6 ? ym[..6] : ym;
        // Rows whose day part is "00" hold a month's opening balance. Example: EndYmd "20240315"
        // gives ym6 "202403", openingYmd "20240300" and prevYm "202402".
        string openingYmd = ym6 + "00";
        // If EndYmd is shorter than 8 characters or isn't a valid yyyyMMdd date, prevYm falls back
        // to ym6, so @PM equals @CM and junsale comes out equal to hunsale.
        string prevYm = ym.Length >= 8 && System.DateTime.TryParseExact(ym, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out var dt)
            ? dt.AddMonths(-1).ToString("yyyyMM")
            : ym6;

        // The same clause text goes into all four UNION branches, so each filter limits every
        // column of the result alike.
        string extraFilter = "";
        if (!string.IsNullOrEmpty(q.Buse)) extraFilter += " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car)) extraFilter += " AND c.car_030  = @CR ";
        if (!string.IsNullOrEmpty(q.Sacd)) extraFilter += " AND c." + ScopeCol.Sacd + " = @SA ";

        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT custcd, sangho, busecd, busenm, telno1, ");
        sb.Append("       SUM(junmisu) AS junmisu, SUM(junsale) AS junsale, SUM(hunsale) AS hunsale, SUM(hunmisu) AS hunmisu ");
        sb.Append(" FROM ( ");
        // This branch feeds hunmisu: each row from the opening row (day "00") through the end
        // date, as the two total columns minus the five settlement columns. The department name
        // falls back to the code when WJ010 has no match.
        sb.Append("   SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030) AS busenm, c.telno1_030 AS telno1, ");
        sb.Append("          0 AS junmisu, 0 AS junsale, 0 AS hunsale, (t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320) AS hunmisu ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @GI AND @AC " +
                  " AND c.custgb_030 IN ('매출처','매출입') " + extraFilter);
        sb.Append("   UNION ALL ");
        // This branch feeds junmisu from only the row dated exactly @GI, the opening row of the
        // end date's month.
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        sb.Append("          (t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320), 0, 0, 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND t.ymd_320 = @GI " +
                  " AND c.custgb_030 IN ('매출처','매출입') " + extraFilter);
        sb.Append("   UNION ALL ");
        // This branch feeds junsale from the previous month's day rows; the "00" opening row is
        // left out so the balance isn't counted as sales.
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        sb.Append("          0, (t.slhap_320 + t.slbphap_320), 0, 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @PM AND SUBSTRING(t.ymd_320,7,2) <> '00' " +
                  " AND c.custgb_030 IN ('매출처','매출입') " + extraFilter);
        sb.Append("   UNION ALL ");
        // This branch feeds hunsale from the end month's day rows. It covers the whole month, even
        // days after the end date.
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        sb.Append("          0, 0, (t.slhap_320 + t.slbphap_320), 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @CM AND SUBSTRING(t.ymd_320,7,2) <> '00' " +
                  " AND c.custgb_030 IN ('매출처','매출입') " + extraFilter);
        // Each branch fills one measure and puts 0 in the others, so the outer SUM per customer
        // joins the four into one row.
        sb.Append(" ) aa ");
        sb.Append(" GROUP BY custcd, sangho, busecd, busenm, telno1 ");

        // With MisuOnly set, customers whose summed hunmisu is zero are dropped. Customers with
        // negative balances are kept.
        if (q.MisuOnly)
            sb.Append(" HAVING SUM(hunmisu) <> 0 ");
        // Within each department, rows are sorted by ascending balance.
        sb.Append(" ORDER BY busecd, SUM(hunmisu) ASC");

        // The connection is opened by Dapper for this query and disposed when the method returns.
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SaleMisuRow>(sb.ToString(), new
        {
            S = q.Saup, GI = openingYmd, AC = ym, PM = prevYm, CM = ym6,
            B = q.Buse, CR = q.Car, SA = q.Sacd,
        });
        return rows.AsList();
    }

    /// <summary>
    /// Runs the async version on the thread pool and blocks the caller until it finishes, so the
    /// awaits don't need to resume on the caller's context. Exceptions come out unwrapped through
    /// GetResult.
    /// </summary>
    public IReadOnlyList<SaleMisuRow> GetMisu(LedgerQuery q)
        => Task.Run(() => GetMisuAsync(q)).GetAwaiter().GetResult();

    /// <summary>광고 매출 증감대비 (SA015)</summary>
    public async Task<IReadOnlyList<Sale015Row>> GetMonthlyGrowthAsync(LedgerQuery q)
    {
        // jun sums sales for month Ym1 and dang sums sales for month Ym0; the two totals add up to
        // the full sales amount only when the months differ.
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.custcd_320 AS custcd, RTRIM(j.sangho_030) AS sangho, ");
        sb.Append("       SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6) = @JUN THEN t.slhap_320 + t.slbphap_320 ELSE 0 END) AS jun, ");
        sb.Append("       SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6) = @DNG THEN t.slhap_320 + t.slbphap_320 ELSE 0 END) AS dang ");
        sb.Append("  FROM WJ320 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_320 ");
        // The BETWEEN range lets an index on ymd_320 narrow the scan before the exact IN check on
        // the month. Example: Ym1 "202402" and Ym0 "202403" give "20240201" to "20240331". If Ym1
        // sorts after Ym0, the range is empty.
        sb.Append(" WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @JST AND @DED ");
        // Opening-balance rows (day "00") are left out, so only real sales count.
        sb.Append("   AND SUBSTRING(t.ymd_320,1,6) IN (@JUN, @DNG) AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
        sb.Append("   AND j.custgb_030 IN ('매출처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND j.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND j." + ScopeCol.Sacd + " = @SA ");
        // Only customers with at least one matching row in either month show up.
        sb.Append(" GROUP BY t.custcd_320, j.sangho_030 ORDER BY t.custcd_320 ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Sale015Row>(sb.ToString(), new
        {
            S = q.Saup, JUN = q.Ym1, DNG = q.Ym0,
            JST = q.Ym1 + "01", DED = q.Ym0 + "31",
            B = q.Buse, SA = q.Sacd,
        });
        return rows.AsList();
    }

    /// <summary>
    /// Blocks on the async version through the thread pool, like the other sync wrappers.
    /// </summary>
    public IReadOnlyList<Sale015Row> GetMonthlyGrowth(LedgerQuery q)
        => Task.Run(() => GetMonthlyGrowthAsync(q)).GetAwaiter().GetResult();

    /// <summary>거래처별 분기/월 매입·매출 (SA016)</summary>
    public async Task<IReadOnlyList<Sale016Row>> GetQuarterlyAsync(LedgerQuery q)
    {
        // The customer table is the base and the totals are LEFT JOINed onto it. Every customer
        // that passes the filters is listed, and those with no WJ320 rows show zeros through
        // ISNULL.
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT RTRIM(c.custcd_030) AS custcd, RTRIM(c.sangho_030) AS sangho, ");
        sb.Append("       ISNULL(a.m3,0) AS m3, ISNULL(a.m2,0) AS m2, ISNULL(a.m1,0) AS m1, ISNULL(a.dang,0) AS dang, ");
        sb.Append("       ISNULL(a.mi3,0) AS mi3, ISNULL(a.mi2,0) AS mi2, ISNULL(a.mi1,0) AS mi1, ISNULL(a.midang,0) AS midang ");
        sb.Append("  FROM WJ030 c ");
        sb.Append("  LEFT JOIN ( ");
        sb.Append("    SELECT t.custcd_320 AS custcd, ");
        // The m columns are sales per month, skipping "00" opening rows. m3 is the oldest month
        // (Ym3) and dang is Ym0.
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J3 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.slhap_320+t.slbphap_320 ELSE 0 END) AS m3, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J2 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.slhap_320+t.slbphap_320 ELSE 0 END) AS m2, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J1 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.slhap_320+t.slbphap_320 ELSE 0 END) AS m1, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@DG AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.slhap_320+t.slbphap_320 ELSE 0 END) AS dang, ");
        // The mi columns are net balances and do include the "00" opening row. So each month's
        // value carries the opening balance plus that month's sales minus settlements.
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J3 THEN t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320 ELSE 0 END) AS mi3, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J2 THEN t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320 ELSE 0 END) AS mi2, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J1 THEN t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320 ELSE 0 END) AS mi1, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@DG THEN t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320 ELSE 0 END) AS midang ");
        // @ST0 is Ym3 + "00", so the range starts at the oldest month's opening row. Example: Ym3
        // "202312" and Ym0 "202403" give "20231200" to "20240331".
        sb.Append("      FROM WJ320 t WHERE t.saup_320=@S AND t.ymd_320 BETWEEN @ST0 AND @ED AND SUBSTRING(t.ymd_320,1,6) IN (@J3,@J2,@J1,@DG) ");
        sb.Append("      GROUP BY t.custcd_320 ");
        sb.Append("  ) a ON a.custcd = c.custcd_030 ");
        // Customer type, department, customer and scope filters apply to the outer customer table.
        // The inner totals are limited only by business unit and month.
        sb.Append(" WHERE c.saup_030=@S AND c.custgb_030 IN ('매출처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND c.custcd_030 = @C ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        sb.Append(" ORDER BY c.custcd_030 ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Sale016Row>(sb.ToString(), new
        {
            S = q.Saup, J3 = q.Ym3, J2 = q.Ym2, J1 = q.Ym1, DG = q.Ym0,
            ST0 = q.Ym3 + "00", ED = q.Ym0 + "31",
            B = q.Buse, C = q.CustCd, SA = q.Sacd,
        });
        return rows.AsList();
    }

    /// <summary>
    /// Sync wrapper that blocks on the async version.
    /// </summary>
    public IReadOnlyList<Sale016Row> GetQuarterly(LedgerQuery q)
        => Task.Run(() => GetQuarterlyAsync(q)).GetAwaiter().GetResult();

    /// <summary>면세 매출 집계 (SA019)</summary>
    public async Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q)
    {
        // The customer filter is built twice because the sales and collection sub-queries name
        // their customer column differently, as custcd_120 and custcd_130.
        string custF120 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_120=@C " : "";
        string custF130 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_130=@C " : "";
        string buseF    = !string.IsNullOrEmpty(q.Buse)   ? " AND buse_030=@B "   : "";
        // The scope column clause rides on the department fragment, so it goes wherever buseF is
        // used.
        if (!string.IsNullOrEmpty(q.Sacd)) buseF += " AND " + ScopeCol.Sacd + "=@SA ";

        var sb = new System.Text.StringBuilder();
        // Each of the three slots fills its own vat, amt, card and bank columns. Every UNION
        // branch must output custcd_120, sangho_030 and these twelve columns by name for the outer
        // SUMs to resolve.
        sb.Append("SELECT custcd_120, sangho_030, SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sb.Append("       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sb.Append("       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sb.Append(" FROM ( ");
        // One SalesFilter holds the three filter fragments and is passed by ref to every slot
        // builder, in order, so the builders share its state.
        var k = new SalesFilter(custF120, buseF, custF130);
        // Slot "one" is bound to @D1 (Ym2, the oldest month), "two" to @D2 (Ym1) and "three" to
        // @D3 (Ym0). Each slot adds a sales part and a collection part.
        sb.Append(SalesSlotSql("one",   "@D1", ref k) + " UNION ALL " +
                  CollectionSlotSql("one",   "@D1", ref k) + " UNION ALL ");
        sb.Append(SalesSlotSql("two",   "@D2", ref k) + " UNION ALL " +
                  CollectionSlotSql("two",   "@D2", ref k) + " UNION ALL ");
        sb.Append(SalesSlotSql("three", "@D3", ref k) + " UNION ALL " +
                  CollectionSlotSql("three", "@D3", ref k));
        // The outer GROUP BY merges the six parts into one row per customer and name.
        sb.Append(" ) AA GROUP BY custcd_120, sangho_030 ORDER BY custcd_120, sangho_030");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<TaxExemptSalesSummaryRow>(sb.ToString(), new
        {
            S  = q.Saup, D1 = q.Ym2, D2 = q.Ym1, D3 = q.Ym0,
            C  = q.CustCd, B = q.Buse, SA = q.Sacd,
        });
        return rows.AsList();
    }

    /// <summary>
    /// Sync wrapper that blocks on the async version.
    /// </summary>
    public IReadOnlyList<TaxExemptSalesSummaryRow> GetTaxExemptSummary(LedgerQuery q)
        => Task.Run(() => GetTaxExemptSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>연간 품목별 매출 전표 (SA021)</summary>
    public async Task<IReadOnlyList<AnnualSaleRow>> GetAnnualAsync(LedgerQuery q)
    {
        // QtyMode picks total quantity or total amount. Both come back under the alias qty, so the
        // row type is the same either way.
        string valCol = q.QtyMode ? "SUM(t.totqty_120)" : "SUM(t.hap_120)";
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT SUBSTRING(t.ymd_120,1,6) AS ym, RTRIM(t.custcd_120) AS cust, RTRIM(j.sangho_030) AS nm, ");
        sb.Append("       " + valCol + " AS qty ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_120 ");
        // The six-character month of ymd_120 is compared as a string against StartYmd and EndYmd
        // as they are passed in.
        sb.Append(" WHERE SUBSTRING(t.ymd_120,1,6) BETWEEN @M1 AND @M12 ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND j." + ScopeCol.Sacd + " = @SA ");
        sb.Append(" GROUP BY SUBSTRING(t.ymd_120,1,6), t.custcd_120, j.sangho_030");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<AnnualSaleRow>(sb.ToString(), new
        {
            S = q.Saup, M1 = q.StartYmd, M12 = q.EndYmd, C = q.CustCd, SA = q.Sacd,
        }, commandTimeout: 300);
        return rows.AsList();
    }

    /// <summary>
    /// Sync wrapper that blocks on the async version.
    /// </summary>
    public IReadOnlyList<AnnualSaleRow> GetAnnual(LedgerQuery q)
        => Task.Run(() => GetAnnualAsync(q)).GetAwaiter().GetResult();

    /// <summary>품목별 매입/매출 현황 (SA012). UNION으로 매입/매출 후 합산, 품명순.</summary>
    public async Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryAsync(LedgerQuery q)
    {
        // The sales branch joins the customer table, so department, vehicle and scope filters can
        // apply there.
        string filter = "";
        if (!string.IsNullOrEmpty(q.Buse)) filter += " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car)) filter += " AND c.car_030 = @CR ";
        if (!string.IsNullOrEmpty(q.Orgb)) filter += " AND j.orgb_020 = @OG ";
        if (!string.IsNullOrEmpty(q.VatGb)) filter += " AND t.vatgb_120 = @VG ";
        if (!string.IsNullOrEmpty(q.CustCd)) filter += " AND t.custcd_120 = @C ";
        if (!string.IsNullOrEmpty(q.JpCd)) filter += " AND t.jpcd_120 = @J ";
        if (!string.IsNullOrEmpty(q.Sacd)) filter += " AND c." + ScopeCol.Sacd + " = @SA ";

        // The purchase branch has no customer join, so the department, vehicle and scope filters
        // don't apply to it. Purchases stay unfiltered by those fields even when sales are
        // filtered.
        string filterBuy = "";
        if (!string.IsNullOrEmpty(q.Orgb)) filterBuy += " AND j.orgb_020 = @OG ";
        if (!string.IsNullOrEmpty(q.VatGb)) filterBuy += " AND t.vatgb_110 = @VG ";
        if (!string.IsNullOrEmpty(q.CustCd)) filterBuy += " AND t.custcd_110 = @C ";
        if (!string.IsNullOrEmpty(q.JpCd)) filterBuy += " AND t.jpcd_110 = @J ";

        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT jpcd, MAX(jpnm) AS jpnm, MAX(unit) AS unit, ");
        // A zero unit count is reported as 1, so it can be divided by safely.
        sb.Append("       CASE WHEN MAX(cnt) = 0 THEN 1 ELSE MAX(cnt) END AS cnt, ");
        sb.Append("       SUM(ibqty) AS ibqty, SUM(ibhap) AS ibhap, SUM(slqty) AS slqty, SUM(slhap) AS slhap ");
        sb.Append(" FROM ( ");
        sb.Append("   SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.cnt_020 AS cnt, ");
        // Sales rows put 0 in the purchase columns and purchase rows put 0 in the sales columns,
        // so the outer SUM per item joins both sides.
        sb.Append("          0 AS ibqty, 0 AS ibhap, t.totqty_120 AS slqty, t.hap_120 AS slhap ");
        sb.Append("     FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("     INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append("    WHERE t.ymd_120 BETWEEN @ST AND @ED " + filter);
        sb.Append("   UNION ALL ");
        sb.Append("   SELECT t.jpcd_110 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.cnt_020 AS cnt, ");
        sb.Append("          t.totqty_110 AS ibqty, t.hap_110 AS ibhap, 0 AS slqty, 0 AS slhap ");
        sb.Append("     FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sb.Append("    WHERE t.ymd_110 BETWEEN @ST AND @ED " + filterBuy);
        // Rows are grouped by item code only. Name and unit are taken with MAX, and output is
        // sorted by that name.
        sb.Append(" ) AA GROUP BY jpcd ORDER BY MAX(jpnm) ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<ProductBuySaleRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            B = q.Buse, CR = q.Car, OG = q.Orgb, VG = q.VatGb, C = q.CustCd, J = q.JpCd, SA = q.Sacd,
        });
        return rows.AsList();
    }

    /// <summary>
    /// Sync wrapper that blocks on the async version.
    /// </summary>
    public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummary(LedgerQuery q)
        => Task.Run(() => GetProductBuySaleSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>매입/매출 단가 평가 (SA013).
    /// <see cref="LedgerQuery.CostFilter"/> 0=전체/1=매입&gt;=매출/2=미기장/3=차가 남</summary>
    public async Task<IReadOnlyList<Sale013Row>> GetBelowCostAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030, ");
        sb.Append("       t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.totqty_120, t.ibeaga_120, t.sleaga_120, ");
        sb.Append("       t.amt_120, t.vat_120, t.hap_120, t.gubun_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND c.car_030 = @CR ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        // A CostFilter of 0, or any value outside 1 to 3, adds no condition and returns every row
        // in range.
        switch (q.CostFilter)
        {
            // Keeps lines whose unit purchase price is at or above the unit sale price. Lines with
            // a zero total are skipped.
            case 1: sb.Append(" AND t.ibeaga_120 >= t.sleaga_120 AND t.hap_120 <> 0 "); break;
            // Keeps lines with no unit purchase price recorded.
            case 2: sb.Append(" AND t.ibeaga_120 = 0 "); break;  // 미기장
            // Keeps lines where boxes × box price + units × unit price differs from the stored
            // total. Example: 2 boxes at 10000 and 3 units at 500 give 21500, so the line is kept
            // if hap_120 isn't 21500.
            case 3: sb.Append(" AND (t.boxqty_120 * t.slboxga_120 + t.eaqty_120 * t.sleaga_120) <> t.hap_120 "); break; // 차가
        }
        // The sort follows date, customer, slip number and line sequence, so lines of one slip
        // stay together in order.
        sb.Append(" ORDER BY t.ymd_120, t.custcd_120, t.junno_120, t.seq_120 ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Sale013Row>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            B = q.Buse, CR = q.Car, SA = q.Sacd,
        });
        return rows.AsList();
    }

    /// <summary>
    /// Sync wrapper that blocks on the async version.
    /// </summary>
    public IReadOnlyList<Sale013Row> GetBelowCost(LedgerQuery q) => Task.Run(() => GetBelowCostAsync(q)).GetAwaiter().GetResult();
}
