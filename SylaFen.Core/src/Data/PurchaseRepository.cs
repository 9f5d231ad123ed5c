/*
 * Builds parameterized SQL Server queries for purchase ledger lines, purchase balances, payments
 * and related sales. It runs them through Dapper and returns typed row lists or small result
 * objects. Each public method reads its filters from a LedgerQuery and appends an optional AND
 * clause only for a non-empty filter value. Each one opens its own connection from the injected
 * provider's main connection string and disposes it when done. Detail reports read WJ110 lines
 * joined to WJ020 and WJ030, while balance reports read WJ320 rows, where a date whose day part is
 * "00" marks a month's opening row and is kept out of occurrence totals. Every async method has a
 * blocking twin that runs it on the thread pool and waits for the result.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

/// <summary>매입 (WJ110 매입원장 / WJ320 매입잔액) 조회·집계.</summary>
public class PurchaseRepository {
    /// <summary>
    /// Used only as a source of connection strings. No connection is kept between calls, and the
    /// class holds no other state.
    /// </summary>
    private readonly IDbConnectionProvider _db;
    public PurchaseRepository(IDbConnectionProvider db) { _db = db; }

    /// <summary>데이터입력 메인: 기간 전체 매입 행. 행 조회는 INNER JOIN(유령행 방지).</summary>
    public async Task<IReadOnlyList<PurchaseRow>> GetPurchasesAsync(LedgerQuery q) {
        // The date range is inclusive at both ends and compares the stored ymd values, so StartYmd
        // and EndYmd must use the same format as ymd_110.
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.ymd_110 AS ymd, t.custcd_110, c.sangho_030, ");
        sb.Append("       t.junno_110, t.seq_110, t.jpcd_110, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.boxqty_110, t.eaqty_110, t.totqty_110, t.boxga_110, t.eaga_110 AS ibeaga_110, ");
        sb.Append("       t.amt_110, t.vat_110, t.hap_110, t.gubun_110, t.vatgb_110, t.memo_110 ");
        sb.Append("  FROM WJ110 t ");
        // The INNER JOINs drop any line whose product code has no WJ020 row, or whose customer has
        // no WJ030 row under business @S. The business scope reaches WJ110 only through this
        // customer join.
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_110 ");
        // 1=1 lets each optional condition below be appended with a leading AND, whichever of them
        // are present.
        sb.Append(" WHERE 1=1 ");
        sb.Append("   AND t.ymd_110 BETWEEN @ST AND @ED ");
        // A filter is appended only for a non-null, non-empty value. A null or empty filter widens
        // the result instead of matching empty codes.
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND t.vatgb_110 = @VG ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_110 = @C ");
        sb.Append(" ORDER BY t.ymd_110, c.sangho_030, t.junno_110, t.seq_110 ASC");

        // Each call opens a fresh connection, and await using disposes it when the method returns
        // or throws.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // All filter values are passed every time, but only placeholders that were appended to the
        // text take effect. AsList hands the Dapper result back as a list.
        var rows = await cn.QueryAsync<PurchaseRow>(sb.ToString(), new { S=q.Saup, ST=q.StartYmd, ED=q.EndYmd, B=q.Buse, VG=q.VatGb, C=q.CustCd });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin: it runs the async query on the thread pool and waits, so callers without
    /// async support get the same rows. GetResult rethrows the original exception rather than an
    /// aggregate one.
    /// </summary>
    public IReadOnlyList<PurchaseRow> GetPurchases(LedgerQuery q) => Task.Run(() => GetPurchasesAsync(q)).GetAwaiter().GetResult();

    /// <summary>제품별 매입조회 상세. 제품 고정, 일자→거래처→전표/순번 순.</summary>
    public async Task<IReadOnlyList<PurchaseRow>> GetByProductAsync(LedgerQuery q) {
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.ymd_110 AS ymd, t.custcd_110, c.sangho_030, ");
        sb.Append("       t.junno_110, t.seq_110, t.jpcd_110, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.boxqty_110, t.eaqty_110, t.totqty_110, t.boxga_110, t.eaga_110 AS ibeaga_110, ");
        sb.Append("       t.amt_110, t.vat_110, t.hap_110, t.gubun_110, t.vatgb_110, t.memo_110 ");
        sb.Append("  FROM WJ110 t ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_110 ");
        sb.Append(" WHERE t.ymd_110 BETWEEN @ST AND @ED ");
        // The product code is always required here. A null JpCd turns this into an equality with
        // NULL, which matches no rows.
        sb.Append("   AND t.jpcd_110 = @J ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_110 = @C ");
        // Within a date, customer and slip, lines are ordered by total quantity and unit price
        // before seq. So seq only breaks ties among lines with identical quantity and price.
        sb.Append(" ORDER BY t.ymd_110, t.custcd_110, t.junno_110, t.totqty_110, t.eaga_110, t.seq_110 ASC");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<PurchaseRow>(sb.ToString(), new { S=q.Saup, ST=q.StartYmd, ED=q.EndYmd, J=q.JpCd, C=q.CustCd });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetByProductAsync.
    /// </summary>
    public IReadOnlyList<PurchaseRow> GetByProduct(LedgerQuery q) => Task.Run(() => GetByProductAsync(q)).GetAwaiter().GetResult();

    /// <summary>매입장부(넓은 원장). 제품(jpnm) 순으로 정렬한다.</summary>
    public async Task<IReadOnlyList<PurchaseRow>> GetLedgerAsync(LedgerQuery q) {
        // The slip number and seq are not selected, yet they are used in the ORDER BY so lines
        // keep slip order within each product and date.
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.ymd_110 AS ymd, t.custcd_110, c.sangho_030, ");
        sb.Append("       t.jpcd_110, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.boxqty_110, t.eaqty_110, t.totqty_110, t.boxga_110, t.eaga_110 AS ibeaga_110, ");
        sb.Append("       t.amt_110, t.vat_110, t.hap_110, t.gubun_110, t.vatgb_110, t.memo_110 ");
        sb.Append("  FROM WJ110 t ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_110 ");
        sb.Append(" WHERE t.ymd_110 BETWEEN @ST AND @ED ");
        // Up to six optional filters. Buse and car test the customer record, orgb tests the
        // product record, and the rest test the line itself.
        if (!string.IsNullOrEmpty(q.Buse))   sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car))    sb.Append(" AND c.car_030  = @CR ");
        if (!string.IsNullOrEmpty(q.Orgb))   sb.Append(" AND j.orgb_020 = @OG ");
        if (!string.IsNullOrEmpty(q.VatGb))  sb.Append(" AND t.vatgb_110 = @VG ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_110 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd))   sb.Append(" AND t.jpcd_110 = @J ");
        // Product name leads the sort, so all lines of one product appear together across the
        // whole range, ordered by date inside it.
        sb.Append(" ORDER BY j.jpnm_020, t.ymd_110, t.custcd_110, t.junno_110, t.seq_110 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<PurchaseRow>(sb.ToString(), new { S=q.Saup, ST=q.StartYmd, ED=q.EndYmd, B=q.Buse, CR=q.Car, OG=q.Orgb,
            VG=q.VatGb, C=q.CustCd, J=q.JpCd });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetLedgerAsync.
    /// </summary>
    public IReadOnlyList<PurchaseRow> GetLedger(LedgerQuery q) => Task.Run(() => GetLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>제품별 매입 합계(제품 필터 + 제품별 SUM 그룹).</summary>
    public async Task<IReadOnlyList<PurchaseProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q) {
        // Sums per product and per gubun_110, because gubun_110 is in both the SELECT and the
        // GROUP BY. For example, quantities 10 and 5 of one product under two gubun values come
        // back as two rows, not one row of 15.
        var sb = new System.Text.StringBuilder();
        // cnt_020 comes from the product record and is grouped on, so it passes through unchanged
        // beside the sums.
        sb.Append("SELECT t.jpcd_110, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, ");
        sb.Append("       SUM(t.totqty_110) AS totqty_110, SUM(t.amt_110) AS amt_110, ");
        sb.Append("       SUM(t.vat_110) AS vat_110, SUM(t.hap_110) AS hap_110, t.gubun_110 ");
        sb.Append("  FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_110 ");
        sb.Append(" WHERE t.ymd_110 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse))   sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car))    sb.Append(" AND c.car_030  = @CR ");
        if (!string.IsNullOrEmpty(q.Orgb))   sb.Append(" AND j.orgb_020 = @OG ");
        if (!string.IsNullOrEmpty(q.VatGb))  sb.Append(" AND t.vatgb_110 = @VG ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_110 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd))   sb.Append(" AND t.jpcd_110 = @J ");
        // Every non-aggregated selected column must appear here. Adding a column to the SELECT
        // without adding it here makes SQL Server reject the query.
        sb.Append(" GROUP BY t.jpcd_110, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, t.gubun_110 ");
        sb.Append(" ORDER BY j.jpnm_020 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<PurchaseProductSummaryRow>(sb.ToString(), new { S=q.Saup, ST=q.StartYmd, ED=q.EndYmd, B=q.Buse, CR=q.Car, OG=q.Orgb,
            VG=q.VatGb, C=q.CustCd, J=q.JpCd });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetProductSummaryAsync.
    /// </summary>
    public IReadOnlyList<PurchaseProductSummaryRow> GetProductSummary(LedgerQuery q) => Task.Run(() => GetProductSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>단일 제품 거래처별 매입 합계(WJ110). 정렬 상호 순.</summary>
    public async Task<IReadOnlyList<SingleItemPurchaseRow>> GetSingleItemSummaryAsync(LedgerQuery q) {
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.custcd_110, c.sangho_030, j.cnt_020, ");
        // The summed total quantity is returned under the eaqty_110 alias, so the row's eaqty
        // field holds SUM(totqty_110).
        sb.Append("       SUM(t.totqty_110) AS eaqty_110, SUM(t.amt_110) AS amt_110, ");
        sb.Append("       SUM(t.vat_110) AS vat_110, SUM(t.hap_110) AS hap_110, t.gubun_110 ");
        sb.Append("  FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_110 ");
        // JpCd is mandatory, as in GetByProductAsync. Buse and car are the only optional filters.
        sb.Append(" WHERE t.ymd_110 BETWEEN @ST AND @ED AND t.jpcd_110 = @J ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car))  sb.Append(" AND c.car_030  = @CR ");
        // Grouping on gubun_110 can split one customer into several rows, one per gubun value, all
        // sorted by customer name.
        sb.Append(" GROUP BY t.custcd_110, c.sangho_030, j.cnt_020, t.gubun_110 ");
        sb.Append(" ORDER BY c.sangho_030 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SingleItemPurchaseRow>(sb.ToString(), new { S=q.Saup, ST=q.StartYmd, ED=q.EndYmd, J=q.JpCd, B=q.Buse, CR=q.Car });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetSingleItemSummaryAsync.
    /// </summary>
    public IReadOnlyList<SingleItemPurchaseRow> GetSingleItemSummary(LedgerQuery q) => Task.Run(() => GetSingleItemSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>지출금(WJ130) 장부. 정렬: 일자→부서→상호.</summary>
    public async Task<IReadOnlyList<PaymentLedgerRow>> GetPaymentLedgerAsync(LedgerQuery q) {
        // Reads payment rows from WJ130 joined only to the customer. There is no product join, so
        // each result row is one payment record with its cash, card, bank and halin amounts.
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.ymd_130 AS ymd, t.custcd_130 AS custcd, c.sangho_030 AS sangho, ");
        sb.Append("       t.cash_130 AS cash, t.card_130 AS card, t.bank_130 AS bank, ");
        sb.Append("       t.halin_130 AS halin, t.memo_130 AS memo, c.buse_030 AS busecd, ");
        // Department name is the first WJ010 entry with gubun 'P' for the customer's buse code.
        // ISNULL falls back to the code itself when no entry exists, so busenm is never null while
        // buse_030 has a value.
        sb.Append("       ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030) AS busenm ");
        sb.Append("  FROM WJ130 t INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_130 ");
        sb.Append(" WHERE t.ymd_130 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse))   sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car))    sb.Append(" AND c.car_030 = @CR ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_130 = @C ");
        sb.Append(" ORDER BY t.ymd_130, c.buse_030, c.sangho_030 ASC");  // 일자→부서→상호
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<PaymentLedgerRow>(sb.ToString(), new { S=q.Saup, ST=q.StartYmd, ED=q.EndYmd, B=q.Buse, CR=q.Car, C=q.CustCd });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetPaymentLedgerAsync.
    /// </summary>
    public IReadOnlyList<PaymentLedgerRow> GetPaymentLedger(LedgerQuery q) => Task.Run(() => GetPaymentLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>매입미수(WJ320 잔액) 조회.
    /// 기준월 = EndYmd 연월, 기초일=월.00, 전월 = 기준월 전달. MisuOnly면 미수 0 제외.</summary>
    public async Task<IReadOnlyList<BuyMisuRow>> GetMisuAsync(LedgerQuery q) {
        // A null EndYmd becomes an empty string, so the slicing below cannot throw.
        var ed   = q.EndYmd ?? "";
        // For an EndYmd of the form YYYYMMDD, mm is YYYYMM. A shorter value is used whole.
        var mm   = ed.Length >= 6 ? ed[..6] : ed;                  // 기준월 YYYYMM
        // Appending "00" forms the key of the month's opening row, which the branches below treat
        // as the balance carried into the month.
        var gi   = mm + "00";                                       // 기초일
        string pm;
        // The previous month comes from AddMonths, so a January reference month rolls back to
        // December of the year before. TryParseExact with the invariant culture accepts only
        // exactly eight digits that form a real date.
        if (ed.Length >= 8 && DateTime.TryParseExact(ed, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var ed0)) pm = ed0.AddMonths(-1).ToString("yyyyMM");
        else pm = mm;                                               // 전월
        // Both fragments contain only placeholders. They are appended to each of the four union
        // branches, so every branch sees the same customer set.
        var busF = ""; var carF = "";   // WJ030 별칭 c 기준
        if (!string.IsNullOrEmpty(q.Buse)) busF = " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car))  carF = " AND c.car_030  = @CR ";

        var sb = new System.Text.StringBuilder();
        // The outer query sums the four branch columns per customer. Each branch fills exactly one
        // of junmisu, junsale, hunsale or hunmisu and sets the other three to 0.
        sb.Append("SELECT custcd, sangho, busecd, busenm, telno1, ");
        sb.Append("       SUM(junmisu) AS junmisu, SUM(junsale) AS junsale, SUM(hunsale) AS hunsale, SUM(hunmisu) AS hunmisu ");
        sb.Append(" FROM ( ");
        // 현재미수(기초일~기준일 잔액)
        sb.Append("   SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030) AS busenm, c.telno1_030 AS telno1, ");
        // Balance formula per row: hap plus bphap, minus cash, card, bank, bill and halin.
        // Example: 1000 + 200 − 300 − 0 − 100 − 0 − 50 = 750.
        sb.Append("          0 AS junmisu, 0 AS junsale, 0 AS hunsale, (t.ibhap_320 + t.ibbphap_320 - t.ibcash_320 - t.ibcard_320 - t.ibbank_320 - t.ibbill_320 - t.ibhalin_320) AS hunmisu ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        // The range runs from the "00" opening row through EndYmd, so hunmisu is the opening
        // balance plus the net movement up to that day. Example: an opening row of 500 and a later
        // row with hap 300 and cash 100 give a hunmisu of 700.
        sb.Append("    WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @GI AND @AC  AND c.custgb_030 IN ('매입처','매출입') " + busF + carF);
        sb.Append("   UNION ALL ");
        // 전월이월(기초일 잔액)
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        // Only the "00" row is read, so junmisu is the balance carried into the reference month.
        // In the example above it is 500.
        sb.Append("          (t.ibhap_320 + t.ibbphap_320 - t.ibcash_320 - t.ibcard_320 - t.ibbank_320 - t.ibbill_320 - t.ibhalin_320), 0, 0, 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND t.ymd_320 = @GI  AND c.custgb_030 IN ('매입처','매출입') " + busF + carF);
        sb.Append("   UNION ALL ");
        // 전월매입(거래 발생분 합계)
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        // Previous month's purchases: hap plus bphap only, with payments ignored. The "00" row is
        // excluded so the carried balance is not counted as a purchase.
        sb.Append("          0, (t.ibhap_320 + t.ibbphap_320), 0, 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @PM AND SUBSTRING(t.ymd_320,7,2) <> '00'  AND c.custgb_030 IN ('매입처','매출입') " + busF + carF);
        sb.Append("   UNION ALL ");
        // 당월매입(거래 발생분 합계)
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        // The same purchase sum for the reference month. It covers every non-"00" row of that
        // month whatever the EndYmd day, so in the example hunsale is 300.
        sb.Append("          0, 0, (t.ibhap_320 + t.ibbphap_320), 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append("    WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @CM AND SUBSTRING(t.ymd_320,7,2) <> '00'  AND c.custgb_030 IN ('매입처','매출입') " + busF + carF);
        sb.Append(" ) aa ");
        sb.Append(" GROUP BY custcd, sangho, busecd, busenm, telno1 ");
        // With MisuOnly, customers whose summed current balance is exactly zero are removed after
        // grouping. Negative balances stay.
        if (q.MisuOnly) sb.Append(" HAVING SUM(hunmisu) <> 0 ");
        // Sorted by department code, then by current balance from lowest to highest.
        sb.Append(" ORDER BY busecd, SUM(hunmisu) ASC");   // 부서+잔액
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // GI, AC, PM and CM come from the values derived above, not straight from the query
        // object.
        var rows = await cn.QueryAsync<BuyMisuRow>(sb.ToString(), new { S=q.Saup, GI=gi, AC=ed, PM=pm, CM=mm, B=q.Buse, CR=q.Car });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetMisuAsync.
    /// </summary>
    public IReadOnlyList<BuyMisuRow> GetMisu(LedgerQuery q) => Task.Run(() => GetMisuAsync(q)).GetAwaiter().GetResult();

    /// <summary>일일매입일보. 거래처 지정, 조회일 상세(전표/순번 순) + 이월·당일·당월 합계.</summary>
    public async Task<Buy001Result> GetDailyReportAsync(LedgerQuery q) {
        // Here StartYmd opens the carry window, EndYmd is the report day and CustCd picks one
        // customer. All five queries share this one parameter object and one open connection, and
        // they run one after another.
        var gi = q.StartYmd; var ac = q.EndYmd;
        var p = new { S=q.Saup, G=gi, A=ac, C=q.CustCd };
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // 전일이월 = 시작일부터 조회일 전까지 잔액
        var ipwol = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320), 0) FROM WJ320 WHERE saup_320 = @S AND ymd_320 >= @G AND ymd_320 < @A AND custcd_320 = @C", p) ?? 0m;
        // Detail lines for the report day come from WJ110 joined to products only. They are
        // ordered by slip and seq.
        var details = (await cn.QueryAsync<Buy001DetailRow>(
            "SELECT t.jpcd_110 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, " +
            "       t.boxqty_110 AS boxqty, t.eaqty_110 AS eaqty, t.totqty_110 AS totqty, " +
            "       t.boxga_110 AS boxga, t.eaga_110 AS ibeaga, t.amt_110 AS amt, t.vat_110 AS vat, t.hap_110 AS hap, " +
            "       t.vatgb_110 AS vatgb, t.memo_110 AS memo, t.gubun_110 AS gubun " +
            "  FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 " +
            " WHERE t.ymd_110 = @A AND t.custcd_110 = @C " +
            " ORDER BY t.junno_110, t.seq_110 ASC", p)).AsList();
        // 당일 합계 = 당일 WJ320 SUM
        var daySum = await cn.QueryFirstOrDefaultAsync<Buy001HapRow>(
            "SELECT SUM(ibamt_320) AS ibamt, SUM(ibvat_320) AS ibvat, SUM(ibhap_320) AS ibhap, SUM(ibbphap_320) AS bphap, " +
            "       SUM(ibcash_320 + ibcard_320 + ibbank_320 + ibbill_320) AS ibgum, SUM(ibhalin_320) AS halin " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 = @A AND custcd_320 = @C GROUP BY custcd_320", p) ?? new Buy001HapRow();
        // 월이월 = 시작일(@G) 행의 잔액
        var wolIp = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320), 0) FROM WJ320 WHERE saup_320 = @S AND ymd_320 = @G AND custcd_320 = @C", p) ?? 0m;
        // 당월합 = 시작일 다음부터 조회일까지 누계
        var monSum = await cn.QueryFirstOrDefaultAsync<Buy001HapRow>(
            "SELECT SUM(ibamt_320) AS ibamt, SUM(ibvat_320) AS ibvat, SUM(ibhap_320) AS ibhap, SUM(ibbphap_320) AS bphap, " +
            "       SUM(ibcash_320 + ibcard_320 + ibbank_320 + ibbill_320) AS ibgum, SUM(ibhalin_320) AS halin " +
            "  FROM WJ320 WHERE saup_320 = @S AND ymd_320 > @G AND ymd_320 <= @A AND custcd_320 = @C GROUP BY SUBSTRING(ymd_320,1,6)", p) ?? new Buy001HapRow();
        return new Buy001Result { Details=details, Ipwol=ipwol, DaySum=daySum, WolIp=wolIp, MonSum=monSum };
    }
    /// <summary>
    /// Blocking twin of GetDailyReportAsync.
    /// </summary>
    public Buy001Result GetDailyReport(LedgerQuery q) => Task.Run(() => GetDailyReportAsync(q)).GetAwaiter().GetResult();

    /// <summary>매입현황. 부서→거래처, 기초(월시작~시작일 전)+기간(발생분) + 월계 합계.</summary>
    public async Task<Buy002Result> GetSummaryAsync(LedgerQuery q) {
        var st = q.StartYmd; var ed = q.EndYmd;
        // gi is the start month's "00" opening key. A null or shorter StartYmd is used unchanged.
        var gi = st?.Length >= 6 ? st[..6] + "00" : st;
        var busF = ""; var carF = "";   // WJ030 별칭 bb 기준
        if (!string.IsNullOrEmpty(q.Buse)) busF = " AND bb.buse_030 = @B ";
        // @C carries the car filter in this method, not a customer code. The monthly queries below
        // bind it the same way.
        if (!string.IsNullOrEmpty(q.Car))  carF = " AND bb.car_030 = @C ";
        // 상세: 기초(월 기초일~시작일 전) + 기간(시작~종료) 분기
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT busecd, busenm, custcd, sangho, jun, sale, bpsale, sunsale, ibcash, ibcard, ibbank, ibbill, slkum, halin, hun FROM ( ");
        sb.Append("  SELECT buse_030 AS busecd, dbo.fnGetSearch(@S, 'P', buse_030) AS busenm, custcd_320 AS custcd, sangho_030 AS sangho, ");
        sb.Append("         SUM(jun) AS jun, SUM(sale) AS sale, SUM(bpsale) AS bpsale, SUM(sale + bpsale) AS sunsale, ");
        sb.Append("         SUM(ibcash) AS ibcash, SUM(ibcard) AS ibcard, SUM(ibbank) AS ibbank, SUM(ibbill) AS ibbill, ");
        sb.Append("         SUM(ibcash + ibcard + ibbank + ibbill) AS slkum, SUM(halin) AS halin, ");
        // hun per customer is the opening part plus purchases, minus payments and halin. Example:
        // jun 750 + sale 400 + bpsale 0 − cash 300 − halin 50 gives hun 800.
        sb.Append("         SUM(jun + sale + bpsale - ibcash - ibcard - ibbank - ibbill - halin) AS hun ");
        sb.Append("    FROM ( ");
        // Opening part: the balance formula over the "00" row and any earlier days of that month
        // before StartYmd. A start date in mid-month therefore carries the earlier days into jun.
        sb.Append("      SELECT saup_320, custcd_320, (ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320) AS jun, ");
        sb.Append("             0 AS sale, 0 AS bpsale, 0 AS sunsale, 0 AS ibcash, 0 AS ibcard, 0 AS ibbank, 0 AS ibbill, 0 AS slkum, 0 AS halin ");
        sb.Append("        FROM WJ320 WHERE saup_320 = @S AND ymd_320 >= @G AND ymd_320 < @ST ");
        sb.Append("      UNION ALL ");
        sb.Append("      SELECT saup_320, custcd_320, 0 AS jun, ibhap_320 AS sale, ibbphap_320 AS bpsale, (ibhap_320 + ibbphap_320) AS sunsale, ");
        sb.Append("             ibcash_320 AS ibcash, ibcard_320 AS ibcard, ibbank_320 AS ibbank, ibbill_320 AS ibbill, ");
        sb.Append("             (ibcash_320 + ibcard_320 + ibbank_320 + ibbill_320) AS slkum, ibhalin_320 AS halin ");
        // Period part: every non-"00" row from StartYmd to EndYmd, split into its purchase and
        // payment columns.
        sb.Append("        FROM WJ320 WHERE saup_320 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED ");
        sb.Append("    ) aa INNER JOIN WJ030 bb ON aa.saup_320 = bb.saup_030 AND aa.custcd_320 = bb.custcd_030 ");
        // Keeps only customers whose custgb_030 is one of the two listed values. The buse and car
        // filters test the customer record.
        sb.Append("   WHERE bb.saup_030 = @S AND bb.custgb_030 IN ('매입처', '매출입') " + busF + carF);
        sb.Append("   GROUP BY buse_030, custcd_320, sangho_030 ");
        sb.Append(") cc ");
        // BuyOccurredOnly keeps customers with any movement in the period, dropping those with
        // only an opening or closing balance. Otherwise a customer is kept if any column, balances
        // included, is non-zero.
        if (q.BuyOccurredOnly) sb.Append(" WHERE sale <> 0 OR bpsale <> 0 OR ibcash <> 0 OR ibcard <> 0 OR ibbank <> 0 OR ibbill <> 0 OR halin <> 0 ");
        else sb.Append(" WHERE jun <> 0 OR sale <> 0 OR bpsale <> 0 OR ibcash <> 0 OR ibcard <> 0 OR ibbank <> 0 OR ibbill <> 0 OR halin <> 0 OR hun <> 0 ");
        sb.Append(" ORDER BY busecd, sangho ASC");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = (await cn.QueryAsync<BuyReportRow>(sb.ToString(), new { S=q.Saup, G=gi, ST=st, ED=ed, B=q.Buse, C=q.Car })).AsList();
        // 월계: 기초=기초일 잔액, 매입·지급=월초~종료일 발생분 합계
        var stMon = st?.Length >= 6 ? st[..6] + "01" : st;
        // These columns have no table alias because the monthly queries join WJ320 and WJ030 with
        // commas and no aliases.
        var mflt = "";
        if (!string.IsNullOrEmpty(q.Buse)) mflt += " AND buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car))  mflt += " AND car_030 = @C ";
        // mJun is the balance of the "00" row only, for the filtered customers.
        var mJun = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320), 0) FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND ymd_320 = @G AND custcd_320 = custcd_030 AND custgb_030 IN ('매입처','매출입') " + mflt,
            new { S=q.Saup, G=gi, B=q.Buse, C=q.Car })) ?? 0m;
        // Dapper fills the tuple fields by position from the two selected columns. ISNULL keeps
        // them at 0 for an empty month, and the ?? 0 below also covers a null.
        var mSale = await cn.QueryFirstOrDefaultAsync<(decimal? sale, decimal? bpsale)>(
            "SELECT ISNULL(SUM(ibhap_320),0) AS sale, ISNULL(SUM(ibbphap_320),0) AS bpsale FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED AND custcd_320 = custcd_030 AND custgb_030 IN ('매입처','매출입') " + mflt,
            new { S=q.Saup, ST=stMon, ED=ed, B=q.Buse, C=q.Car });
        var mPay = await cn.QueryFirstOrDefaultAsync<(decimal? ibcash, decimal? ibcard, decimal? ibbank, decimal? ibbill, decimal? slkum, decimal? halin)>(
            "SELECT ISNULL(SUM(ibcash_320),0) AS ibcash, ISNULL(SUM(ibcard_320),0) AS ibcard, ISNULL(SUM(ibbank_320),0) AS ibbank, ISNULL(SUM(ibbill_320),0) AS ibbill, ISNULL(SUM(ibcash_320+ibcard_320+ibbank_320+ibbill_320),0) AS slkum, ISNULL(SUM(ibhalin_320),0) AS halin FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED AND custcd_320 = custcd_030 AND custgb_030 IN ('매입처','매출입') " + mflt,
            new { S=q.Saup, ST=stMon, ED=ed, B=q.Buse, C=q.Car });
        var mon = new BuyMonthlyTotal { jun=mJun, sale=mSale.sale ?? 0, bpsale=mSale.bpsale ?? 0, sunsale=(mSale.sale??0)+(mSale.bpsale??0),
            ibcash=mPay.ibcash??0, ibcard=mPay.ibcard??0, ibbank=mPay.ibbank??0, ibbill=mPay.ibbill??0, slkum=mPay.slkum??0, halin=mPay.halin??0 };
        // The closing figure is computed in C# with the same formula as the per-customer hun
        // column: opening plus purchases, minus the four payment types and halin.
        mon.hun = mon.jun + mon.sale + mon.bpsale - mon.ibcash - mon.ibcard - mon.ibbank - mon.ibbill - mon.halin;
        return new Buy002Result { Rows=rows, Monthly=mon };
    }
    /// <summary>
    /// Blocking twin of GetSummaryAsync.
    /// </summary>
    public Buy002Result GetSummary(LedgerQuery q) => Task.Run(() => GetSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>일자별 매입. 기초(월 기초일~시작일 전) + 일자별(기간) 합계.</summary>
    public async Task<Buy003Result> GetDailyByCustAsync(LedgerQuery q) {
        var st = q.StartYmd; var ed = q.EndYmd;
        // The same opening-key derivation as GetSummaryAsync: the start month's "00" row, or
        // StartYmd unchanged when it is null or shorter.
        var gi = st?.Length >= 6 ? st[..6] + "00" : st;
        // The same filter text and parameter object feed both queries, so the opening balance and
        // the day rows cover the same customers.
        var flt = "";
        if (!string.IsNullOrEmpty(q.CustCd)) flt += " AND t.custcd_320 = @C ";
        if (!string.IsNullOrEmpty(q.Buse))   flt += " AND c.buse_030 = @B ";
        var p = new { S=q.Saup, G=gi, ST=st, ED=ed, C=q.CustCd, B=q.Buse };
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Opening balance over the "00" row through the day before StartYmd. With no customer
        // given, it is combined across all matching customers.
        var opening = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320), 0) FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 WHERE t.saup_320 = @S AND t.ymd_320 >= @G AND t.ymd_320 < @ST " + flt, p) ?? 0m;
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.ymd_320, SUM(t.ibamt_320) AS ibamt, SUM(t.ibvat_320) AS ibvat, SUM(t.ibhap_320) AS ibhap, ");
        sb.Append("       SUM(t.ibbphap_320) AS bphap, SUM(t.ibcash_320) AS ibcash, SUM(t.ibcard_320) AS ibcard, ");
        sb.Append("       SUM(t.ibbank_320) AS ibbank, SUM(t.ibbill_320) AS ibbill, ");
        sb.Append("       SUM(t.ibcash_320 + t.ibcard_320 + t.ibbank_320 + t.ibbill_320) AS slkum, SUM(t.ibhalin_320) AS halin ");
        sb.Append("  FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        // One row per date that has movement. "00" rows are excluded, and days without rows are
        // absent rather than zero.
        sb.Append(" WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @ST AND t.ymd_320 <= @ED " + flt);
        sb.Append(" GROUP BY t.ymd_320 ORDER BY t.ymd_320");
        var rows = (await cn.QueryAsync<Buy003DayRow>(sb.ToString(), p)).AsList();
        return new Buy003Result { OpeningBalance=opening, Rows=rows };
    }
    /// <summary>
    /// Blocking twin of GetDailyByCustAsync.
    /// </summary>
    public Buy003Result GetDailyByCust(LedgerQuery q) => Task.Run(() => GetDailyByCustAsync(q)).GetAwaiter().GetResult();

    /// <summary>거래장부(WJ110+WJ320). 이월(월 기초일~시작일 전 WJ320 잔액) + WJ110 상세(기간, 일자·구분·전표·품명 순).</summary>
    public async Task<BuyLedgerData> GetBuyLedgerAsync(LedgerQuery q) {
        var st = q.StartYmd; var ed = q.EndYmd;
        var gi = st?.Length >= 6 ? st[..6] + "00" : st;
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Balance carried into the period for one customer: the "00" row plus the days before
        // StartYmd.
        var prev = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320), 0) FROM WJ320 WHERE saup_320 = @S AND ymd_320 >= @G AND ymd_320 < @ST AND custcd_320 = @C",
            new { S=q.Saup, G=gi, ST=st, C=q.CustCd }) ?? 0m;
        // Lines come from WJ110 for the customer between StartYmd and EndYmd, joined to products
        // only. Day "00" keys are excluded here too.
        var lines = (await cn.QueryAsync<BuyLedgerLine>(
            "SELECT t.ymd_110, t.junno_110, t.seq_110, t.gubun_110, t.jpcd_110, " +
            "       j.jpnm_020, j.unit_020, j.danwi_020, " +
            "       t.boxqty_110, t.eaqty_110, t.totqty_110, t.boxga_110, t.eaga_110 AS ibeaga_110, " +
            "       t.amt_110, t.vat_110, t.hap_110, t.vatgb_110, t.memo_110 " +
            "  FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 " +
            " WHERE t.custcd_110 = @C AND t.ymd_110 >= @ST AND t.ymd_110 <= @ED AND SUBSTRING(t.ymd_110,7,2) <> '00' " +
            " ORDER BY t.ymd_110, t.gubun_110, t.junno_110, j.jpnm_020 ASC",
            new { S=q.Saup, ST=st, ED=ed, C=q.CustCd })).AsList();
        // PrevBalance and Lines are returned separately, so any running balance is built from them
        // by the caller.
        return new BuyLedgerData { PrevBalance=prev, Lines=lines };
    }
    /// <summary>
    /// Blocking twin of GetBuyLedgerAsync.
    /// </summary>
    public BuyLedgerData GetBuyLedger(LedgerQuery q) => Task.Run(() => GetBuyLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>단일제품 거래처별 매출 합계(WJ120+WJ020). amt는 WJ120 값 그대로.</summary>
    public async Task<IReadOnlyList<Buy012Row>> GetSingleItemSalesAsync(LedgerQuery q) {
        var sb = new System.Text.StringBuilder();
        // Sales counterpart of GetSingleItemSummaryAsync, reading WJ120. The summed total quantity
        // is exposed as eaqty_120, and lines are grouped by customer and gubun.
        sb.Append("SELECT t.custcd_120, c.sangho_030, SUM(t.totqty_120) AS eaqty_120, SUM(t.amt_120) AS amt_120, ");
        sb.Append("       SUM(t.vat_120) AS vat_120, SUM(t.hap_120) AS hap_120, t.gubun_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        // JpCd is required. Department is the only optional filter.
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @B ");
        sb.Append(" GROUP BY t.custcd_120, c.sangho_030, t.gubun_120 ORDER BY c.sangho_030 ASC");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Buy012Row>(sb.ToString(), new { S=q.Saup, ST=q.StartYmd, ED=q.EndYmd, J=q.JpCd, B=q.Buse });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetSingleItemSalesAsync.
    /// </summary>
    public IReadOnlyList<Buy012Row> GetSingleItemSales(LedgerQuery q) => Task.Run(() => GetSingleItemSalesAsync(q)).GetAwaiter().GetResult();

    /// <summary>당월매입액 비교분석. WJ320 거래처별 당월/전월.</summary>
    public async Task<IReadOnlyList<Buy015Row>> GetMonthlyGrowthAsync(LedgerQuery q) {
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.custcd_320 AS custcd, RTRIM(j.sangho_030) AS sangho, ");
        // Each row adds its hap plus bphap to the column for its own month and 0 to the other. For
        // example, a row of 500 in Ym1 adds 500 to jun and 0 to dang.
        sb.Append("       SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6) = @JUN THEN t.ibhap_320 + t.ibbphap_320 ELSE 0 END) AS jun, ");
        sb.Append("       SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6) = @DNG THEN t.ibhap_320 + t.ibbphap_320 ELSE 0 END) AS dang ");
        sb.Append("  FROM WJ320 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_320 ");
        // The BETWEEN bounds and the IN list together keep only the two months. Day "31" works as
        // a string upper bound for any month length.
        sb.Append(" WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @JST AND @DED ");
        sb.Append("   AND SUBSTRING(t.ymd_320,1,6) IN (@JUN, @DNG) AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
        sb.Append("   AND j.custgb_030 IN ('매입처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND j.buse_030 = @B ");
        // Only customers with rows in at least one of the two months appear, because the query
        // starts from WJ320 with an INNER JOIN.
        sb.Append(" GROUP BY t.custcd_320, j.sangho_030 ORDER BY t.custcd_320 ASC");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Buy015Row>(sb.ToString(), new { S=q.Saup, JUN=q.Ym1, DNG=q.Ym0,
            JST=q.Ym1+"01", DED=q.Ym0+"31", B=q.Buse });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetMonthlyGrowthAsync.
    /// </summary>
    public IReadOnlyList<Buy015Row> GetMonthlyGrowth(LedgerQuery q) => Task.Run(() => GetMonthlyGrowthAsync(q)).GetAwaiter().GetResult();

    /// <summary>분기매입액. 전월3+전월2+전월1+당월 전체 거래처(LEFT JOIN, 없으면 0).</summary>
    public async Task<IReadOnlyList<Buy016Row>> GetQuarterlyAsync(LedgerQuery q) {
        var sb = new System.Text.StringBuilder();
        // The query starts from WJ030, so every customer of the business with a matching
        // custgb_030 appears. The LEFT JOIN plus ISNULL gives 0 for months without rows.
        sb.Append("SELECT RTRIM(c.custcd_030) AS custcd, RTRIM(c.sangho_030) AS sangho, ");
        sb.Append("       ISNULL(a.m3,0) AS m3, ISNULL(a.m2,0) AS m2, ISNULL(a.m1,0) AS m1, ISNULL(a.dang,0) AS dang, ");
        sb.Append("       ISNULL(a.mi3,0) AS mi3, ISNULL(a.mi2,0) AS mi2, ISNULL(a.mi1,0) AS mi1, ISNULL(a.midang,0) AS midang ");
        sb.Append("  FROM WJ030 c ");
        sb.Append("  LEFT JOIN ( ");
        sb.Append("    SELECT t.custcd_320 AS custcd, ");
        // The m columns hold the purchases (hap plus bphap) of each of the four months Ym3, Ym2,
        // Ym1 and Ym0, skipping "00" rows.
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J3 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.ibhap_320+t.ibbphap_320 ELSE 0 END) AS m3, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J2 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.ibhap_320+t.ibbphap_320 ELSE 0 END) AS m2, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J1 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.ibhap_320+t.ibbphap_320 ELSE 0 END) AS m1, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@DG AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN t.ibhap_320+t.ibbphap_320 ELSE 0 END) AS dang, ");
        // The mi columns apply the balance formula to every row of the month, the "00" row
        // included. Each is therefore the month's opening balance plus its net movement.
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J3 THEN t.ibhap_320+t.ibbphap_320-t.ibcash_320-t.ibcard_320-t.ibbank_320-t.ibbill_320-t.ibhalin_320 ELSE 0 END) AS mi3, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J2 THEN t.ibhap_320+t.ibbphap_320-t.ibcash_320-t.ibcard_320-t.ibbank_320-t.ibbill_320-t.ibhalin_320 ELSE 0 END) AS mi2, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J1 THEN t.ibhap_320+t.ibbphap_320-t.ibcash_320-t.ibcard_320-t.ibbank_320-t.ibbill_320-t.ibhalin_320 ELSE 0 END) AS mi1, ");
        sb.Append("      SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@DG THEN t.ibhap_320+t.ibbphap_320-t.ibcash_320-t.ibcard_320-t.ibbank_320-t.ibbill_320-t.ibhalin_320 ELSE 0 END) AS midang ");
        // ST0 uses Ym3's "00" key, so the earliest month's opening row falls inside the range.
        sb.Append("      FROM WJ320 t WHERE t.saup_320=@S AND t.ymd_320 BETWEEN @ST0 AND @ED AND SUBSTRING(t.ymd_320,1,6) IN (@J3,@J2,@J1,@DG) ");
        sb.Append("      GROUP BY t.custcd_320 ");
        sb.Append("  ) a ON a.custcd = c.custcd_030 ");
        sb.Append(" WHERE c.saup_030=@S AND c.custgb_030 IN ('매입처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse))   sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND c.custcd_030 = @C ");
        sb.Append(" ORDER BY c.custcd_030 ASC");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Buy016Row>(sb.ToString(), new { S=q.Saup, J3=q.Ym3, J2=q.Ym2, J1=q.Ym1, DG=q.Ym0,
            ST0=q.Ym3+"00", ED=q.Ym0+"31", B=q.Buse, C=q.CustCd });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetQuarterlyAsync.
    /// </summary>
    public IReadOnlyList<Buy016Row> GetQuarterly(LedgerQuery q) => Task.Run(() => GetQuarterlyAsync(q)).GetAwaiter().GetResult();

    /// <summary>3개월 과세/면세 매입 + 카드/은행 지급(WJ130) 거래처별 합계. 과세구분은 vatgb_110.</summary>
    public async Task<IReadOnlyList<TaxExemptPurchaseSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q) {
        // Filter fragments are prepared per table because WJ110 and WJ130 name the customer column
        // differently. Buse filters WJ030 in both.
        var custF110 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_110=@C " : "";
        var custF130 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_130=@C " : "";
        var buseF    = !string.IsNullOrEmpty(q.Buse) ? " AND buse_030=@B " : "";
        var sb = new System.Text.StringBuilder();
        // The outer SELECT reads column names from the first union branch. All six branches emit
        // the customer code, the name and the same twelve columns in the same order.
        sb.Append("SELECT custcd_110, sangho_030, SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sb.Append("       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sb.Append("       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sb.Append(" FROM ( ");
        // Three months, each with a purchase branch and a payment branch. D1 is Ym2, D2 is Ym1 and
        // D3 is Ym0.
        sb.Append(BuildPurchaseSlot("one","@D1",custF110,buseF) + " UNION ALL " + BuildPaymentSlot("one","@D1",custF130,buseF) + " UNION ALL ");
        sb.Append(BuildPurchaseSlot("two","@D2",custF110,buseF) + " UNION ALL " + BuildPaymentSlot("two","@D2",custF130,buseF) + " UNION ALL ");
        sb.Append(BuildPurchaseSlot("three","@D3",custF110,buseF) + " UNION ALL " + BuildPaymentSlot("three","@D3",custF130,buseF));
        // Summing per customer folds the six branches into one row for each customer.
        sb.Append(" ) AA GROUP BY custcd_110, sangho_030 ORDER BY custcd_110, sangho_030");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<TaxExemptPurchaseSummaryRow>(sb.ToString(), new { S=q.Saup, D1=q.Ym2, D2=q.Ym1, D3=q.Ym0, C=q.CustCd, B=q.Buse });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetTaxExemptSummaryAsync.
    /// </summary>
    public IReadOnlyList<TaxExemptPurchaseSummaryRow> GetTaxExemptSummary(LedgerQuery q) => Task.Run(() => GetTaxExemptSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>3개월 과세/면세 매입 합계. 과세구분은 품목의 vat_020.</summary>
    public async Task<IReadOnlyList<TaxExemptPurchaseSummaryRow>> GetSegQuarterlyTaxExemptSummaryAsync(LedgerQuery q) {
        var custF110 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_110=@C " : "";
        var custF130 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_130=@C " : "";
        var buseF    = !string.IsNullOrEmpty(q.Buse) ? " AND buse_030=@B " : "";
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT custcd_110, sangho_030, SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sb.Append("       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sb.Append("       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sb.Append(" FROM ( ");
        // Same layout as GetTaxExemptSummaryAsync. Only the purchase branches differ, classifying
        // lines by the product's vat_020.
        sb.Append(BuildItemVatPurchaseSlot("one","@D1",custF110,buseF) + " UNION ALL " + BuildItemVatPaymentSlot("one","@D1",custF130,buseF) + " UNION ALL ");
        sb.Append(BuildItemVatPurchaseSlot("two","@D2",custF110,buseF) + " UNION ALL " + BuildItemVatPaymentSlot("two","@D2",custF130,buseF) + " UNION ALL ");
        sb.Append(BuildItemVatPurchaseSlot("three","@D3",custF110,buseF) + " UNION ALL " + BuildItemVatPaymentSlot("three","@D3",custF130,buseF));
        sb.Append(" ) AA GROUP BY custcd_110, sangho_030 ORDER BY custcd_110, sangho_030");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<TaxExemptPurchaseSummaryRow>(sb.ToString(), new { S=q.Saup, D1=q.Ym2, D2=q.Ym1, D3=q.Ym0, C=q.CustCd, B=q.Buse });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetSegQuarterlyTaxExemptSummaryAsync.
    /// </summary>
    public IReadOnlyList<TaxExemptPurchaseSummaryRow> GetSegQuarterlyTaxExemptSummary(LedgerQuery q) => Task.Run(() => GetSegQuarterlyTaxExemptSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>연간 피벗: WJ110(매입) × WJ030. qtyMode면 SUM(totqty), 아니면 SUM(hap).</summary>
    public async Task<IReadOnlyList<AnnualPurchaseRow>> GetAnnualAsync(LedgerQuery q) {
        // QtyMode chooses between two fixed aggregate expressions, so only these two texts can
        // enter the query.
        var measure = q.QtyMode ? "SUM(t.totqty_110)" : "SUM(t.hap_110)";
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT SUBSTRING(t.ymd_110,1,6) AS ym, RTRIM(t.custcd_110) AS cust, RTRIM(j.sangho_030) AS nm, ");
        sb.Append("       " + measure + " AS qty ");
        sb.Append("  FROM WJ110 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_110 ");
        // The bounds are compared to the six-character year-month prefix, so StartYmd and EndYmd
        // act as month keys here.
        sb.Append(" WHERE SUBSTRING(t.ymd_110,1,6) BETWEEN @M1 AND @M12 ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_110 = @C ");
        // There is no ORDER BY, so the one row per month and customer arrives in no set order.
        sb.Append(" GROUP BY SUBSTRING(t.ymd_110,1,6), t.custcd_110, j.sangho_030");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // A 300-second command timeout for this year-wide scan.
        var rows = await cn.QueryAsync<AnnualPurchaseRow>(sb.ToString(), new { S=q.Saup, M1=q.StartYmd, M12=q.EndYmd, C=q.CustCd }, commandTimeout: 300);
        return rows.AsList();
    }
    /// <summary>
    /// Blocking twin of GetAnnualAsync.
    /// </summary>
    public IReadOnlyList<AnnualPurchaseRow> GetAnnual(LedgerQuery q) => Task.Run(() => GetAnnualAsync(q)).GetAwaiter().GetResult();

    // UNION 블록 생성 헬퍼. vat/amt 슬롯=WJ110(과세구분 vatgb_110), card/bank 슬롯=WJ130.
    private static string BuildPurchaseSlot(string slot, string ymP, string custF110, string buseF) {
        // Emits one SELECT with all twelve columns. Only the vat and amt columns of the given slot
        // carry values; the rest are literal 0 so the union branches line up.
        var zero="0";
        var cols = new System.Collections.Generic.List<string>();
        foreach (var n in new[]{"vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three"}) {
            // The CASE sits outside SUM, which works because vatgb_110 is in the GROUP BY. A
            // customer with both kinds in one month yields two rows: 1000 of '과세' and 300 of
            // anything else give vat 1000 in one row and amt 300 in the other, merged later by the
            // outer SUM.
            if (n=="vat_"+slot) cols.Add("CASE WHEN vatgb_110='과세' THEN SUM(hap_110) ELSE 0 END AS "+n);
            else if (n=="amt_"+slot) cols.Add("CASE WHEN vatgb_110<>'과세' THEN SUM(hap_110) ELSE 0 END AS "+n);
            else cols.Add(zero+" AS "+n);
        }
        // ymP is a parameter name such as "@D1" placed into the text, and only the month prefix of
        // ymd_110 is compared against it.
        return "SELECT custcd_110, sangho_030, "+string.Join(", ",cols)+" FROM WJ110, WJ020, WJ030 WHERE saup_030=@S AND SUBSTRING(ymd_110,1,6)="+ymP+" AND custcd_110=custcd_030 AND jpcd_110=jpcd_020 "+custF110+buseF+" GROUP BY custcd_110, sangho_030, vatgb_110 ";
    }
    private static string BuildPaymentSlot(string slot, string ymP, string custF130, string buseF) {
        // Payment branch: fills only the card and bank columns of its slot from WJ130. It renames
        // custcd_130 to custcd_110 so its rows group with the same customer's purchase rows.
        var zero="0";
        var cols = new System.Collections.Generic.List<string>();
        foreach (var n in new[]{"vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three"}) {
            if (n=="card_"+slot) cols.Add("SUM(card_130) AS "+n);
            else if (n=="bank_"+slot) cols.Add("SUM(bank_130) AS "+n);
            else cols.Add(zero+" AS "+n);
        }
        // Grouping by customer gives one payment row per customer and month. Outside its own slot,
        // every column is 0.
        return "SELECT custcd_130 AS custcd_110, sangho_030, "+string.Join(", ",cols)+" FROM WJ130, WJ030 WHERE saup_030=@S AND SUBSTRING(ymd_130,1,6)="+ymP+" AND custcd_130=custcd_030 "+custF130+buseF+" GROUP BY custcd_130, sangho_030 ";
    }
    // 품목 과세구분(vat_020) 기준 UNION 블록 생성 헬퍼.
    private static string BuildItemVatPurchaseSlot(string slot, string ymP, string custF110, string buseF) {
        // Same shape as BuildPurchaseSlot, but taxability comes from the product's vat_020, so
        // each line is classified by its product.
        var zero="0";
        var cols = new System.Collections.Generic.List<string>();
        foreach (var n in new[]{"vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three"}) {
            if (n=="vat_"+slot) cols.Add("CASE WHEN vat_020='과세' THEN SUM(hap_110) ELSE 0 END AS "+n);
            else if (n=="amt_"+slot) cols.Add("CASE WHEN vat_020<>'과세' THEN SUM(hap_110) ELSE 0 END AS "+n);
            else cols.Add(zero+" AS "+n);
        }
        // Grouping by vat_020 splits a customer's month by product taxability instead of by the
        // line's own flag.
        return "SELECT custcd_110, sangho_030, "+string.Join(", ",cols)+" FROM WJ110, WJ020, WJ030 WHERE saup_030=@S AND SUBSTRING(ymd_110,1,6)="+ymP+" AND custcd_110=custcd_030 AND jpcd_110=jpcd_020 "+custF110+buseF+" GROUP BY custcd_110, sangho_030, vat_020 ";
    }
    private static string BuildItemVatPaymentSlot(string slot, string ymP, string custF130, string buseF) {
        // Identical to BuildPaymentSlot. Payments have no product, so the classification leaves
        // them unchanged.
        var zero="0";
        var cols = new System.Collections.Generic.List<string>();
        foreach (var n in new[]{"vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three"}) {
            if (n=="card_"+slot) cols.Add("SUM(card_130) AS "+n);
            else if (n=="bank_"+slot) cols.Add("SUM(bank_130) AS "+n);
            else cols.Add(zero+" AS "+n);
        }
        return "SELECT custcd_130 AS custcd_110, sangho_030, "+string.Join(", ",cols)+" FROM WJ130, WJ030 WHERE saup_030=@S AND SUBSTRING(ymd_130,1,6)="+ymP+" AND custcd_130=custcd_030 "+custF130+buseF+" GROUP BY custcd_130, sangho_030 ";
    }
}
