/*
 * Builds and runs read-only SQL Server report queries over the sales ledger tables. Each async
 * method takes a LedgerQuery, appends an AND clause for every non-empty filter field, and binds
 * the values through one Dapper anonymous parameter object. Each method opens its own
 * SqlConnection from _db's main connection string and disposes it at the end, so calls share no
 * state. The misu roster and balance confirmation start their balance sums at a day "00" key of
 * the month, while month settlement takes its start from q.GiYmd. Each async method has a
 * synchronous twin that blocks on it.
 */
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

/// <summary>Dapper repository for the main `quatafen` database (WJ010/020/030/110/120/200/320) — sales / misu report queries.</summary>
public partial class SalesRepository
{
    public async Task<IReadOnlyList<SaleMisuRow>> GetMisuTaxAsync(LedgerQuery q)
    {
        // 매출처/매출입 misu roster — first six digits of endYmd + "00" as opening boundary; cash/card/bank/bill/halin subtracted.
        var endYmd = q.EndYmd ?? string.Empty;
        // For endYmd "20240315" this gives gi "20240300", so rows from the month's day "00" key
        // through endYmd are summed. A shorter value such as "2024" gives "202400". An empty
        // endYmd gives gi "00" and @AC "", and BETWEEN "00" AND "" matches nothing, so the result
        // is empty.
        var gi = (endYmd.Length >= 6 ? endYmd[..6] : endYmd) + "00";

        // Each non-empty filter adds one clause against the customer table c. Filter values stay
        // in parameters; only the fixed column text is concatenated.
        var filters = string.Empty;
        if (!string.IsNullOrEmpty(q.Buse)) filters += " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car))  filters += " AND c.car_030  = @CR ";
        if (!string.IsNullOrEmpty(q.Sacd)) filters += " AND c." + ScopeCol.Sacd + " = @SA ";

        var sb = new StringBuilder();
        // The inner query yields one unpaid figure per WJ320 row, and the outer query sums those
        // per customer. The name, department and phone come from the single joined WJ030 row, so
        // grouping on them does not split a customer.
        sb.Append("SELECT custcd, sangho, busecd, telno1, SUM(hunmisu) AS hunmisu FROM ( ");
        sb.Append("   SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, c.telno1_030 AS telno1, ");
        sb.Append("          (t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320) AS hunmisu ");
        sb.Append("     FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @GI AND @AC ");
        // Only customers whose custgb_030 is one of these two values are listed. The optional
        // filters follow directly inside the inner WHERE.
        sb.Append("      AND c.custgb_030 IN ('매출처','매출입') " + filters);
        sb.Append(" ) aa GROUP BY custcd, sangho, busecd, telno1 ");
        // With MisuOnly set, customers whose summed balance nets to exactly zero are dropped.
        // Negative balances are still listed.
        if (q.MisuOnly) sb.Append(" HAVING SUM(hunmisu) <> 0 ");
        sb.Append(" ORDER BY busecd, custcd ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // One parameter object carries every filter value. A value whose clause was not appended
        // has no placeholder in the SQL and does not affect the result.
        var rows = await cn.QueryAsync<SaleMisuRow>(sb.ToString(), new { S = q.Saup, GI = gi, AC = endYmd, B = q.Buse, CR = q.Car, SA = q.Sacd });
        return rows.AsList();
    }

    /// <summary>
    /// Task.Run runs the async query on the thread pool, so it does not resume on the caller's
    /// synchronization context. GetAwaiter().GetResult() blocks the caller and rethrows the
    /// original exception rather than an AggregateException.
    /// </summary>
    public IReadOnlyList<SaleMisuRow> GetMisuTax(LedgerQuery q) => Task.Run(() => GetMisuTaxAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Product purchase/sales quantity summary: UNION of sales (WJ120) and purchase (WJ110) lines, summed per product, ordered by purchase quantity descending.
    /// </summary>
    public async Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleQtySummaryAsync(LedgerQuery q)
    {
        // WJ030 is joined on the sales side only when a Buse or Car filter needs its columns. The
        // join is limited to @S, so it matches one customer row per code.
        var needCust = !string.IsNullOrEmpty(q.Buse) || !string.IsNullOrEmpty(q.Car);

        // Buse and Car refer to c, so they rely on the needCust join. Sacd uses a subquery on
        // WJ030 instead, so it works without that join.
        var whereSale = string.Empty;
        if (!string.IsNullOrEmpty(q.Buse)) whereSale += " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car))  whereSale += " AND c.car_030 = @CR ";
        if (!string.IsNullOrEmpty(q.Orgb))  whereSale += " AND j.orgb_020 = @OG ";
        if (!string.IsNullOrEmpty(q.VatGb)) whereSale += " AND t.vatgb_120 = @VG ";
        if (!string.IsNullOrEmpty(q.CustCd)) whereSale += " AND t.custcd_120 = @C ";
        if (!string.IsNullOrEmpty(q.JpCd))  whereSale += " AND t.jpcd_120 = @J ";   // 품목 필터
        if (!string.IsNullOrEmpty(q.Sacd)) whereSale += " AND t.custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S AND " + ScopeCol.Sacd + " = @SA) ";
        // The purchase side gets only the Orgb, VatGb, CustCd and JpCd filters. Buse, Car and Sacd
        // narrow the sales totals but leave the purchase totals unfiltered.
        var wherePur = string.Empty;
        if (!string.IsNullOrEmpty(q.Orgb))  wherePur += " AND j.orgb_020 = @OG ";
        if (!string.IsNullOrEmpty(q.VatGb)) wherePur += " AND t.vatgb_110 = @VG ";
        if (!string.IsNullOrEmpty(q.CustCd)) wherePur += " AND t.custcd_110 = @C ";
        if (!string.IsNullOrEmpty(q.JpCd))  wherePur += " AND t.jpcd_110 = @J ";   // 품목 필터

        var sb = new StringBuilder();
        sb.Append("SELECT jpcd, MAX(jpnm) AS jpnm, MAX(unit) AS unit, ");
        // A product whose cnt_020 is 0 reports cnt 1. For example, MAX(cnt) = 0 becomes 1, while
        // MAX(cnt) = 12 stays 12.
        sb.Append("       CASE WHEN MAX(cnt) = 0 THEN 1 ELSE MAX(cnt) END AS cnt, ");
        sb.Append("       SUM(ibqty) AS ibqty, SUM(ibhap) AS ibhap, SUM(slqty) AS slqty, SUM(slhap) AS slhap ");
        sb.Append(" FROM ( ");
        // Each branch fills its own quantity and amount columns and puts 0 in the other side's
        // columns. Summing per jpcd then merges sales and purchases into one row.
        sb.Append("   SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.cnt_020 AS cnt, ");
        sb.Append("          0 AS ibqty, 0 AS ibhap, t.totqty_120 AS slqty, t.hap_120 AS slhap ");
        sb.Append("     FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        if (needCust) sb.Append("     INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append("    WHERE t.ymd_120 BETWEEN @ST AND @ED " + whereSale);
        // UNION ALL keeps identical lines from both tables. A plain UNION would collapse them and
        // undercount the sums.
        sb.Append("   UNION ALL ");
        sb.Append("   SELECT t.jpcd_110 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.cnt_020 AS cnt, ");
        sb.Append("          t.totqty_110 AS ibqty, t.hap_110 AS ibhap, 0 AS slqty, 0 AS slhap ");
        sb.Append("     FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sb.Append("    WHERE t.ymd_110 BETWEEN @ST AND @ED " + wherePur);
        // Rows are ordered by total purchase quantity, largest first. Products with only sales
        // have ibqty 0 and sort after every product with positive purchases.
        sb.Append(" ) AA GROUP BY jpcd ORDER BY SUM(ibqty) DESC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // @S is referenced only by the optional join or the Sacd subquery. Without those, the date
        // and product filters alone decide the rows, across all saup values.
        var rows = await cn.QueryAsync<ProductBuySaleRow>(sb.ToString(), new { ST = q.StartYmd, ED = q.EndYmd, B = q.Buse, CR = q.Car, OG = q.Orgb, VG = q.VatGb, C = q.CustCd, J = q.JpCd, S = q.Saup, SA = q.Sacd });
        return rows.AsList();
    }

    /// <summary>
    /// Blocking wrapper with the same thread-pool hand-off as the other synchronous methods.
    /// </summary>
    public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleQtySummary(LedgerQuery q) => Task.Run(() => GetProductBuySaleQtySummaryAsync(q)).GetAwaiter().GetResult();
    /// <summary>
    /// 잔액확인서: opening balance = SUM(slhap + slbphap - slcash - slcard - slbank - slbill - slhalin) over WJ320 from yyyymm + "00" up to before the month-start; then per-day totals for the month.
    /// </summary>
    public async Task<BalanceConfirmData> GetBalanceConfirmAsync(LedgerQuery q)
    {
        // For ym "202403": gi is "20240300", st "20240301" and ed "20240331". As strings, "31"
        // bounds every day of any month, including 28-day ones.
        var ym = q.Ym ?? string.Empty;
        var gi = ym + "00";
        var st = ym + "01";
        var ed = ym + "31";

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var openBal = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) " +
            "  FROM WJ320 WHERE saup_320 = @S AND custcd_320 = @C AND ymd_320 >= @GI AND ymd_320 < @ST",
            new { S = q.Saup, C = q.CustCd, GI = gi, ST = st });

        // The daily rows run from day "01" to "31", grouped and ordered by date. The SUBSTRING
        // test also keeps any day "00" row out of them. ISNULL turns a null column sum into 0 for
        // each field.
        var rows = await cn.QueryAsync<Row036>(
            "SELECT ymd_320, ISNULL(SUM(slamt_320),0) AS slamt, ISNULL(SUM(slvat_320),0) AS slvat, " +
            "       ISNULL(SUM(slhap_320),0) AS slhap, ISNULL(SUM(slbphap_320),0) AS bphap, " +
            "       ISNULL(SUM(slcash_320),0) AS slcash, ISNULL(SUM(slcard_320),0) AS slcard, " +
            "       ISNULL(SUM(slbank_320),0) AS slbank, ISNULL(SUM(slbill_320),0) AS slbill, " +
            "       ISNULL(SUM(slhalin_320),0) AS halin " +
            "  FROM WJ320 WHERE saup_320 = @S AND custcd_320 = @C " +
            "   AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED " +
            " GROUP BY ymd_320 ORDER BY ymd_320 ASC",
            new { S = q.Saup, C = q.CustCd, ST = st, ED = ed });

        // Opening balance plus the daily rows make up the confirmation. Both queries share one
        // open connection and run one after the other.
        return new BalanceConfirmData { OpenBalance = openBal ?? 0m, Rows = rows.AsList() };
    }

    public BalanceConfirmData GetBalanceConfirm(LedgerQuery q) => Task.Run(() => GetBalanceConfirmAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// 세부내역 (거래처별 판매원장): all sales lines of WJ120+WJ020+WJ030 with optional 거래처 (single or range), 부서, 차량, 분류 and 과세/면세 filters, ORDER BY ymd,custcd,junno,seq.
    /// </summary>
    public async Task<IReadOnlyList<SaleLineDaily>> GetDailySalesLedgerAsync(LedgerQuery q)
    {
        var sb = new StringBuilder();
        // ymd_120 returned as yyyy-mm-dd.
        sb.Append("SELECT SUBSTRING(t.ymd_120,1,4)+'-'+SUBSTRING(t.ymd_120,5,2)+'-'+SUBSTRING(t.ymd_120,7,2) AS ymd, ");
        sb.Append("       t.custcd_120, c.sangho_030, t.junno_120, t.seq_120, t.jpcd_120, j.jpnm_020, ");
        sb.Append("       j.unit_020, j.danwi_020, t.boxqty_120, t.eaqty_120, t.slboxga_120, t.sleaga_120, ");
        sb.Append("       t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120, t.memo_120 ");
        sb.Append("  FROM WJ120 t ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        // The WJ030 join is limited to @S, so customer codes without a customer row under that
        // saup drop out of the ledger.
        sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        // A non-empty CustCdEnd selects the inclusive string range from @C to @CEND and ignores
        // the single-code filter. Otherwise a non-empty CustCd selects one customer.
        if (!string.IsNullOrEmpty(q.CustCdEnd))
            sb.Append(" AND t.custcd_120 >= @C AND t.custcd_120 <= @CEND ");
        else if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @BUSE ");
        if (!string.IsNullOrEmpty(q.Car))  sb.Append(" AND c.car_030 = @CAR ");
        if (!string.IsNullOrEmpty(q.Sort1)) sb.Append(" AND j.sort1_020 = @DS ");
        if (!string.IsNullOrEmpty(q.Sort2)) sb.Append(" AND j.sort2_020 = @JS ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SACD ");
        // 과세 = taxable rows only; 면세 = taxfree rows only (non-overlapping partition); empty = all.
        if (q.VatGb == "과세") sb.Append(" AND t.vatgb_120 = '과세' ");
        else if (q.VatGb == "면세") sb.Append(" AND t.vatgb_120 = '면세' ");
        // Lines come out by date, then customer, slip number and line sequence, so each slip's
        // lines stay together in order.
        sb.Append(" ORDER BY t.ymd_120, t.custcd_120, t.junno_120, t.seq_120 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Department and vehicle are bound as @BUSE and @CAR here, and the product sort filters as
        // @DS and @JS.
        var rows = await cn.QueryAsync<SaleLineDaily>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, CEND = q.CustCdEnd, BUSE = q.Buse, CAR = q.Car, DS = q.Sort1, JS = q.Sort2, SACD = q.Sacd });
        return rows.AsList();
    }

    /// <summary>
    /// Blocking wrapper, same pattern as GetMisuTax.
    /// </summary>
    public IReadOnlyList<SaleLineDaily> GetDailySalesLedger(LedgerQuery q) => Task.Run(() => GetDailySalesLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// 유통이력서: sales lines with customer type, tax number, business type, name, address, representative, phones, kg and quantity from WJ120+WJ020+WJ030, ORDER BY ymd_120 ASC.
    /// </summary>
    public async Task<IReadOnlyList<Sale029Row>> GetDistributionHistoryAsync(LedgerQuery q)
    {
        var sb = new StringBuilder();
        // ISNULL turns missing customer fields into empty strings, so the row type never receives
        // nulls for them.
        sb.Append("SELECT t.ymd_120 AS ymd, ISNULL(c.custtype_030,'') AS custtype, ISNULL(c.taxno_030,'') AS taxno, ");
        sb.Append("       ISNULL(c.custupte_030,'') AS custupte, ISNULL(c.sangho_030,'') AS sangho, ISNULL(c.zip1_030,'') AS zip1, ");
        // The two address parts are joined with one space. If both are null the result is a single
        // space " ".
        sb.Append("       ISNULL(c.addr11_030,'') + ' ' + ISNULL(c.addr12_030,'') AS addr, ISNULL(c.name_030,'') AS repname, ");
        sb.Append("       ISNULL(c.telno1_030,'') AS telno1, ISNULL(c.telno2_030,'') AS telno2, j.kg_020, t.totqty_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        // Sales lines whose customer has no WJ030 row under @S are excluded.
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd))   sb.Append(" AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Sacd))   sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        // Only the date orders the rows, so lines on the same day come back in no guaranteed
        // order.
        sb.Append(" ORDER BY t.ymd_120 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Sale029Row>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, J = q.JpCd, SA = q.Sacd });
        return rows.AsList();
    }

    /// <summary>
    /// Blocking wrapper, same pattern as GetMisuTax.
    /// </summary>
    public IReadOnlyList<Sale029Row> GetDistributionHistory(LedgerQuery q) => Task.Run(() => GetDistributionHistoryAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// 유통이력서2: variant with customer type, business type, tax number, name, address, phones, gubun and quantity from WJ120+WJ020+WJ030, ORDER BY ymd_120 ASC.
    /// </summary>
    public async Task<IReadOnlyList<Sale030Row>> GetDistributionHistory2Async(LedgerQuery q)
    {
        var sb = new StringBuilder();
        // Uses the same joins and filters as GetDistributionHistoryAsync, but returns gubun_120
        // instead of the representative name and weight, in a different column order.
        sb.Append("SELECT t.ymd_120 AS ymd, ISNULL(c.custtype_030,'') AS custtype, ISNULL(c.custupte_030,'') AS custupte, ");
        sb.Append("       ISNULL(c.taxno_030,'') AS taxno, ISNULL(c.sangho_030,'') AS sangho, ISNULL(c.zip1_030,'') AS zip1, ");
        sb.Append("       ISNULL(c.addr11_030,'') + ' ' + ISNULL(c.addr12_030,'') AS addr, ");
        sb.Append("       ISNULL(c.telno1_030,'') AS telno1, ISNULL(c.telno2_030,'') AS telno2, t.gubun_120, t.totqty_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd))   sb.Append(" AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Sacd))   sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        // As in the first variant, lines on the same date have no set order.
        sb.Append(" ORDER BY t.ymd_120 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Sale030Row>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, J = q.JpCd, SA = q.Sacd });
        return rows.AsList();
    }

    /// <summary>
    /// Blocking wrapper, same pattern as GetMisuTax.
    /// </summary>
    public IReadOnlyList<Sale030Row> GetDistributionHistory2(LedgerQuery q) => Task.Run(() => GetDistributionHistory2Async(q)).GetAwaiter().GetResult();

    /// <summary>Item inspection report (품목검사성적서): FROM WJ120 t, WJ020 j WHERE t.jpcd_120 = j.jpcd_020 AND t.ymd_120 = @Y AND t.custcd_120 = @C ORDER BY ymd_120, gubun_120, junno_120, seq_120 ASC.</summary>
    public async Task<IReadOnlyList<Row037>> GetItemInspectionAsync(LedgerQuery q)
    {
        // Filters by one exact date and one customer with no saup condition. A null Ymd or CustCd
        // matches no rows.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Row037>(
            "SELECT t.jpcd_120, j.jpnm_020, j.unit_020, t.boxqty_120, t.eaqty_120 " +
            "  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            " WHERE t.ymd_120 = @Y AND t.custcd_120 = @C " +
            " ORDER BY t.ymd_120, t.gubun_120, t.junno_120, t.seq_120 ASC",
            new { Y = q.Ymd, C = q.CustCd });
        // Lines are returned per slip type, then slip number and sequence, because the query
        // orders by gubun_120 before junno_120.
        return rows.AsList();
    }

    /// <summary>
    /// Blocking wrapper, same pattern as GetMisuTax.
    /// </summary>
    public IReadOnlyList<Row037> GetItemInspection(LedgerQuery q) => Task.Run(() => GetItemInspectionAsync(q)).GetAwaiter().GetResult();

    /// <summary>월 결산서: sales/purchase totals, balances, discounts, cash, expenses and account in/out rows.</summary>
    public async Task<MonthSettlementData> GetMonthSettlementAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Flow figures use pSt (StartYmd to EndYmd). Balance figures use pGi (GiYmd to EndYmd), so
        // they include activity before the period start.
        var pSt = new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, SA = q.Sacd };
        var pGi = new { S = q.Saup, GI = q.GiYmd, ED = q.EndYmd, SA = q.Sacd };
        // The Sacd scope applies only to the sales-side WJ320 sums (slAmt, wonga, slJango, slHal).
        // Purchase sums and all WJ200 sums stay unscoped.
        var scSl = string.IsNullOrEmpty(q.Sacd) ? "" : " AND custcd_320 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030=@S AND " + ScopeCol.Sacd + "=@SA)";

        // SUM over zero rows returns null, so each figure falls back to 0m. The queries are
        // awaited one by one on the same connection.
        async Task<decimal> SumOrZero(string sql, object prm) => (await cn.ExecuteScalarAsync<decimal?>(sql, prm)) ?? 0m;

        var slAmt = await SumOrZero("SELECT SUM(slhap_320 + slbphap_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@ST AND ymd_320<=@ED" + scSl, pSt);
        var ibAmt = await SumOrZero("SELECT SUM(ibhap_320 + ibbphap_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@ST AND ymd_320<=@ED", pSt);
        var wonga = await SumOrZero("SELECT SUM(slwonhap_320 + slhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@ST AND ymd_320<=@ED" + scSl, pSt);
        // The sales balance subtracts cash, bill and discount only. For example, hap 1000 + bphap
        // 100 − cash 300 − bill 200 − halin 50 gives 550.
        var slJango = await SumOrZero("SELECT SUM(slhap_320 + slbphap_320 - slcash_320 - slbill_320 - slhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED" + scSl, pGi);
        var ibJango = await SumOrZero("SELECT SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibbill_320 - ibhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED", pGi);
        var slHal = await SumOrZero("SELECT SUM(slhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED" + scSl, pGi);
        var ibHal = await SumOrZero("SELECT SUM(ibhalin_320) FROM WJ320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<=@ED", pGi);
        // Net cash is total deposits minus total withdrawals in WJ200 from GiYmd to EndYmd.
        var cash = await SumOrZero("SELECT SUM(ibgum_200 - chulgum_200) FROM WJ200 WHERE saup_200=@S AND ymd_200>=@GI AND ymd_200<=@ED", pGi);
        // Expenses are withdrawals whose code starts with "2", excluding the three listed codes.
        var jichul = await SumOrZero("SELECT SUM(chulgum_200) FROM WJ200 WHERE saup_200=@S AND ymd_200>=@ST AND ymd_200<=@ED AND code_200<>'100' AND code_200<>'200' AND code_200<>'290' AND SUBSTRING(code_200,1,1)='2'", pSt);

        // Uses the same code filter as jichul but inner-joins WJ010 entries of gubun "G". Codes
        // without such an entry drop out, so these rows add up to jichul only when every code has
        // one. Rows are grouped by trimmed name, so codes sharing a name merge.
        var expRows = (await cn.QueryAsync<AcctRow>(
            "SELECT RTRIM(j.name_010) AS name, 0 AS ibgum, SUM(t.chulgum_200) AS chulgum " +
            "  FROM WJ200 t INNER JOIN WJ010 j ON j.saup_010=@S AND j.code_010=t.code_200 AND j.gubun_010='G' " +
            " WHERE t.saup_200=@S AND t.ymd_200>=@ST AND t.ymd_200<=@ED AND t.code_200<>'100' AND t.code_200<>'200' AND t.code_200<>'290' AND SUBSTRING(t.code_200,1,1)='2' " +
            " GROUP BY j.name_010", pSt)).AsList();

        // In/out rows cover codes starting with "3", with both deposit and withdrawal totals per
        // trimmed account name over StartYmd to EndYmd.
        var inoutRows = (await cn.QueryAsync<AcctRow>(
            "SELECT RTRIM(j.name_010) AS name, SUM(t.ibgum_200) AS ibgum, SUM(t.chulgum_200) AS chulgum " +
            "  FROM WJ200 t INNER JOIN WJ010 j ON j.saup_010=@S AND j.code_010=t.code_200 AND j.gubun_010='G' " +
            " WHERE t.saup_200=@S AND t.ymd_200>=@ST AND t.ymd_200<=@ED AND SUBSTRING(t.code_200,1,1)='3' " +
            " GROUP BY j.name_010", pSt)).AsList();

        // All nine scalar totals and both row lists are returned together; missing totals are 0.
        return new MonthSettlementData
        {
            slAmt = slAmt, ibAmt = ibAmt, wonga = wonga, slJango = slJango, ibJango = ibJango,
            slHal = slHal, ibHal = ibHal, cash = cash, jichul = jichul,
            ExpenseRows = expRows, InOutRows = inoutRows
        };
    }

    /// <summary>
    /// Blocking wrapper, same pattern as GetMisuTax.
    /// </summary>
    public MonthSettlementData GetMonthSettlement(LedgerQuery q) => Task.Run(() => GetMonthSettlementAsync(q)).GetAwaiter().GetResult();
}
