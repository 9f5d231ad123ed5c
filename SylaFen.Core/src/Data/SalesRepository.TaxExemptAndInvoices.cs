/*
 * Builds and runs read-only aggregate and list queries against SQL Server through Dapper for the
 * SalesRepository partial class. Each async method builds its SQL text, appending optional filter
 * clauses only when the matching LedgerQuery field is non-empty. It then opens its own connection
 * from _db.GetMainConnectionString() and returns the mapped rows as a list, and each has a
 * synchronous twin that blocks on it. The quarterly summaries join three per-month subqueries with
 * UNION ALL and group them per customer. Reconciliation merges ledger, tax invoice and bill rows
 * into per-customer sums, and the item queries join WJ120 to WJ020 and WJ030.
 */
using Dapper;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

// 집계(SUM/GROUP BY) 쿼리
public partial class SalesRepository
{
    /// <summary>
    /// Synchronous wrapper, the pattern every sync method here follows: Task.Run starts the async
    /// method on the thread pool, so its continuations do not need the blocked caller's
    /// synchronization context. GetAwaiter().GetResult() then waits and rethrows the original
    /// exception rather than an AggregateException.
    /// </summary>
    public IReadOnlyList<AnnualSaleRow> GetAnnualByProduct(LedgerQuery q)
        => Task.Run(() => GetAnnualByProductAsync(q)).GetAwaiter().GetResult();

    // 분기 면세매출 합계 — @D1/@D2/@D3 = 분기 내 세 달(q.Ym2, q.Ym1, q.Ym0)
    public async Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptSummaryAsync(LedgerQuery q)
    {
        // Each filter fragment is either empty or starts with " AND ", so it can be spliced into a
        // WHERE clause unchanged; the values travel as @C and @B parameters.
        string custF = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_325 = @C " : "";
        string buseF = !string.IsNullOrEmpty(q.Buse) ? " AND buse_030 = @B " : "";
        // The Sacd condition rides inside buseF, so it reaches the slot subqueries through the
        // same filter object without a separate argument.
        if (!string.IsNullOrEmpty(q.Sacd))
            buseF = buseF + " AND " + ScopeCol.Sacd + " = @SA ";
        var sb = new System.Text.StringBuilder();
        // The outer SELECT sums the per-slot columns: _one for the first month, _two for the
        // second, _three for the third.
        sb.Append("SELECT custcd, sangho, SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sb.Append("       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sb.Append("       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sb.Append(" FROM ( ");
        // k is passed by ref to each of the three slot builders in turn, so any change one call
        // makes to it is seen by the next.
        var k = new TaxSalesFilter(custF, buseF);
        // UNION ALL keeps identical rows from different months or records; plain UNION would drop
        // duplicates and lose amounts from the sums.
        sb.Append(TaxSalesSlotSql("one", "@D1", ref k) + " UNION ALL "
                + TaxSalesSlotSql("two", "@D2", ref k) + " UNION ALL "
                + TaxSalesSlotSql("three", "@D3", ref k));
        // Grouping by custcd and sangho collapses a customer's rows from all three months into one
        // output row, ordered by code.
        sb.Append(" ) AA GROUP BY custcd, sangho ORDER BY custcd, sangho");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // @D1 is bound to Ym2, @D2 to Ym1 and @D3 to Ym0. Slot "one" therefore reads the month in
        // Ym2 and slot "three" the month in Ym0.
        var rows = await cn.QueryAsync<TaxExemptSalesSummaryRow>(sb.ToString(),
            new { S = q.Saup, D1 = q.Ym2, D2 = q.Ym1, D3 = q.Ym0, C = q.CustCd, B = q.Buse, SA = q.Sacd });
        return rows.AsList();
    }
    public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptSummary(LedgerQuery q)
        => Task.Run(() => GetQuarterlyTaxExemptSummaryAsync(q)).GetAwaiter().GetResult();

    // 분기 면세매입 합계
    public async Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q)
    {
        // The purchase side filters on custcd_324, and this query builds no Sacd condition and
        // binds no SA parameter.
        string custF = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_324 = @C " : "";
        string buseF = !string.IsNullOrEmpty(q.Buse) ? " AND buse_030 = @B " : "";
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT custcd, sangho, SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sb.Append("       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sb.Append("       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sb.Append(" FROM ( ");
        var k = new TaxPurchaseFilter(custF, buseF);
        sb.Append(TaxPurchaseSlotSql("one", "@D1", ref k) + " UNION ALL "
                + TaxPurchaseSlotSql("two", "@D2", ref k) + " UNION ALL "
                + TaxPurchaseSlotSql("three", "@D3", ref k));
        sb.Append(" ) AA GROUP BY custcd, sangho ORDER BY custcd, sangho");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<TaxExemptSalesSummaryRow>(sb.ToString(),
            new { S = q.Saup, D1 = q.Ym2, D2 = q.Ym1, D3 = q.Ym0, C = q.CustCd, B = q.Buse });
        return rows.AsList();
    }
    public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptBuySummary(LedgerQuery q)
        => Task.Run(() => GetQuarterlyTaxExemptBuySummaryAsync(q)).GetAwaiter().GetResult();

    // 월별 세금계산서 매입 목록(WJ230)
    public async Task<IReadOnlyList<InvoiceMonthlyRow>> GetTaxInvoicePurchaseMonthlyAsync(LedgerQuery q)
    {
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // ymd_230 is read as YYYYMMDD text: for example, 20240315 is rendered as 2024-03-15.
        // LEFT(ymd_230,6)=@YM means q.Ym must be a six-character YYYYMM value. The INNER JOIN
        // drops invoices whose custcd1_230 has no WJ030 row for the same business code.
        var rows = await cn.QueryAsync<InvoiceMonthlyRow>(
            "SELECT SUBSTRING(t.ymd_230,1,4)+'-'+SUBSTRING(t.ymd_230,5,2)+'-'+SUBSTRING(t.ymd_230,7,2) AS ymd, " +
            "  t.custcd1_230 AS custcd, c.sangho_030 AS sangho, c.name_030 AS name, c.taxno_030 AS taxno, " +
            "  t.amt_230 AS amt, t.vat_230 AS vat, t.hap_230 AS hap " +
            "  FROM WJ230 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd1_230 " +
            " WHERE t.saup_230=@S AND LEFT(t.ymd_230,6)=@YM AND t.custcd2_230=@S " +
            " ORDER BY c.taxno_030, t.ymd_230",
            new { S = q.Saup, YM = q.Ym });
        return rows.AsList();
    }
    public IReadOnlyList<InvoiceMonthlyRow> GetTaxInvoicePurchaseMonthly(LedgerQuery q)
        => Task.Run(() => GetTaxInvoicePurchaseMonthlyAsync(q)).GetAwaiter().GetResult();

    // 월별 계산서 매입 목록(WJ240)
    public async Task<IReadOnlyList<InvoiceMonthlyRow>> GetBillPurchaseMonthlyAsync(LedgerQuery q)
    {
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // Same shape as the WJ230 query over WJ240 columns: YYYYMMDD is reformatted with dashes,
        // the month is matched on the first six characters, and custcd2_240 must equal @S.
        var rows = await cn.QueryAsync<InvoiceMonthlyRow>(
            "SELECT SUBSTRING(t.ymd_240,1,4)+'-'+SUBSTRING(t.ymd_240,5,2)+'-'+SUBSTRING(t.ymd_240,7,2) AS ymd, " +
            "  t.custcd1_240 AS custcd, c.sangho_030 AS sangho, c.name_030 AS name, c.taxno_030 AS taxno, " +
            "  t.amt_240 AS amt, t.vat_240 AS vat, t.hap_240 AS hap " +
            "  FROM WJ240 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd1_240 " +
            " WHERE t.saup_240=@S AND LEFT(t.ymd_240,6)=@YM AND t.custcd2_240=@S " +
            " ORDER BY c.taxno_030, t.ymd_240",
            new { S = q.Saup, YM = q.Ym });
        return rows.AsList();
    }
    public IReadOnlyList<InvoiceMonthlyRow> GetBillPurchaseMonthly(LedgerQuery q)
        => Task.Run(() => GetBillPurchaseMonthlyAsync(q)).GetAwaiter().GetResult();

    // 월 면세매출 합계(WJ325)
    public async Task<IReadOnlyList<MonthlyTaxExemptSalesSummaryRow>> GetMonthlyTaxExemptSummaryAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        // sangho is RTRIMmed in the output, but grouping uses the raw column, so rows that differ
        // only in trailing spaces would still form separate groups.
        sb.Append("SELECT t.custcd_325 AS custcd, RTRIM(j.sangho_030) AS sangho, ");
        sb.Append("       SUM(t.slamt_325) AS gw, SUM(t.slvat_325) AS mn, ");
        sb.Append("       SUM(t.bank_325) AS bk, SUM(t.card_325) AS cd, SUM(t.cashbill_325) AS cb ");
        sb.Append("  FROM WJ325 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_325 ");
        // The month match uses the first six characters of ymd_325, and only customers whose
        // custgb_030 is one of the two listed values are included.
        sb.Append(" WHERE SUBSTRING(t.ymd_325,1,6) = @YM AND j.custgb_030 IN ('매출처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append(" AND j.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.CustCd))
            sb.Append(" AND t.custcd_325 = @C ");
        if (!string.IsNullOrEmpty(q.BillGb))
            sb.Append(" AND j.gbvat_030 = @G ");
        sb.Append(" GROUP BY t.custcd_325, j.sangho_030 ORDER BY j.sangho_030 ASC");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // The parameter object carries every optional value, whichever filters were appended, so
        // one object fits all filter combinations.
        var rows = await cn.QueryAsync<MonthlyTaxExemptSalesSummaryRow>(sb.ToString(),
            new { S = q.Saup, YM = q.Ym, B = q.Buse, C = q.CustCd, G = q.BillGb });
        return rows.AsList();
    }
    public IReadOnlyList<MonthlyTaxExemptSalesSummaryRow> GetMonthlyTaxExemptSummary(LedgerQuery q)
        => Task.Run(() => GetMonthlyTaxExemptSummaryAsync(q)).GetAwaiter().GetResult();

    // 월 면세매입 합계(WJ324)
    public async Task<IReadOnlyList<MonthlyTaxExemptPurchaseRow>> GetMonthlyTaxExemptPurchaseAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT t.custcd_324 AS custcd, RTRIM(j.sangho_030) AS sangho, ");
        sb.Append("       SUM(t.ibamt_324) AS ibamt, SUM(t.ibvat_324) AS ibvat, ");
        // ibhap is summed per row as amount plus VAT. For example, rows of 1000+100 and 500+50
        // give ibhap 1650.
        sb.Append("       SUM(t.ibamt_324 + t.ibvat_324) AS ibhap, SUM(t.bank_324) AS bank, SUM(t.card_324) AS card ");
        sb.Append("  FROM WJ324 t INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_324 ");
        sb.Append(" WHERE SUBSTRING(t.ymd_324,1,6) = @YM AND j.custgb_030 IN ('매입처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append(" AND j.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.CustCd))
            sb.Append(" AND t.custcd_324 = @C ");
        if (!string.IsNullOrEmpty(q.BillGb))
            sb.Append(" AND j.gbvat_030 = @G ");
        sb.Append(" GROUP BY t.custcd_324, j.sangho_030 ORDER BY j.sangho_030 ASC");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<MonthlyTaxExemptPurchaseRow>(sb.ToString(),
            new { S = q.Saup, YM = q.Ym, B = q.Buse, C = q.CustCd, G = q.BillGb });
        return rows.AsList();
    }
    public IReadOnlyList<MonthlyTaxExemptPurchaseRow> GetMonthlyTaxExemptPurchase(LedgerQuery q)
        => Task.Run(() => GetMonthlyTaxExemptPurchaseAsync(q)).GetAwaiter().GetResult();

    // 거래명세서 작성(계산서대조) — 매출(매입)계산서 대조, ReconcileAsync 공용 SQL 생성
    private static string BuildReconcileSql(bool isPurchase)
    {
        // 매입(WJ110/custcd_110/ymd_110/vat_110/hap_110/계산서 custcd1_230,custcd1_240) | 매출(WJ120/custcd_120/ymd_120/vat_120/hap_120/custcd2_230,custcd2_240)
        string pt   = isPurchase ? "WJ110" : "WJ120";
        // Only these fixed column and table names are interpolated into the SQL; all caller values
        // are passed as parameters.
        string pcol = isPurchase ? "custcd_110" : "custcd_120";
        string ycol = isPurchase ? "ymd_110"    : "ymd_120";
        string vcol = isPurchase ? "vat_110"    : "vat_120";
        string hcol = isPurchase ? "hap_110"    : "hap_120";
        string iv   = isPurchase ? "custcd1_230" : "custcd2_230";
        string bl   = isPurchase ? "custcd1_240" : "custcd2_240";
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT custcd, sangho, name, taxno, telno1, ");
        // Each UNION branch fills only its own columns and leaves the others 0 or NULL. ISNULL
        // turns the NULLs from the CASE expressions into 0 before summing.
        sb.Append("  SUM(ISNULL(gwase,0)) AS gwase, SUM(ISNULL(bigwase,0)) AS bigwase, SUM(ISNULL(hap,0)) AS hap, ");
        sb.Append("  SUM(ISNULL(segum,0)) AS segum, SUM(ISNULL(bisegum,0)) AS bisegum FROM ( ");
        sb.Append($"  SELECT t.{pcol} AS custcd, c.sangho_030 AS sangho, c.name_030 AS name, c.taxno_030 AS taxno, c.telno1_030 AS telno1, ");
        // A ledger row goes to gwase when its VAT is non-zero and to bigwase when the VAT is zero
        // or NULL. For example, vat 1000 with hap 11000 gives gwase 11000, and vat NULL with hap
        // 5000 gives bigwase 5000.
        sb.Append($"    CASE WHEN ISNULL(t.{vcol},0)<>0 THEN t.{hcol} END AS gwase, CASE WHEN ISNULL(t.{vcol},0)=0 THEN t.{hcol} END AS bigwase, ");
        sb.Append($"    t.{hcol} AS hap, 0 AS segum, 0 AS bisegum ");
        sb.Append($"  FROM {pt} t INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.{pcol} ");
        // LIKE @YM + '%' is a prefix match on the date, so YM may be a year or a year-month. The
        // (@X='' OR ...) form disables a filter when its parameter is an empty string.
        sb.Append($"  WHERE t.{ycol} LIKE @YM + '%' AND (@CD='' OR t.{pcol}=@CD) AND (@BUSE='' OR c.buse_030=@BUSE) ");
        sb.Append("  UNION ALL ");
        // The second branch adds tax invoice totals (hap_230) as segum for the same customers. A
        // customer with ledger gwase 11000 and invoice segum 11000 then shows both sums on one row
        // for comparison.
        sb.Append($"  SELECT t.{iv} AS custcd, c.sangho_030, c.name_030, c.taxno_030, c.telno1_030, ");
        sb.Append("    0 AS gwase, 0 AS bigwase, 0 AS hap, t.hap_230 AS segum, 0 AS bisegum ");
        sb.Append($"  FROM WJ230 t INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.{iv} ");
        sb.Append($"  WHERE t.saup_230 = @S AND t.ymd_230 LIKE @YM + '%' AND (@CD='' OR t.{iv}=@CD) AND (@BUSE='' OR c.buse_030=@BUSE) ");
        sb.Append("  UNION ALL ");
        // The third branch adds bill totals (hap_240) as bisegum, so bigwase and bisegum can be
        // compared on one row.
        sb.Append($"  SELECT t.{bl} AS custcd, c.sangho_030, c.name_030, c.taxno_030, c.telno1_030, ");
        sb.Append("    0 AS gwase, 0 AS bigwase, 0 AS hap, 0 AS segum, t.hap_240 AS bisegum ");
        sb.Append($"  FROM WJ240 t INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.{bl} ");
        sb.Append($"  WHERE t.saup_240 = @S AND t.ymd_240 LIKE @YM + '%' AND (@CD='' OR t.{bl}=@CD) AND (@BUSE='' OR c.buse_030=@BUSE) ");
        sb.Append(") AA GROUP BY custcd, sangho, name, taxno, telno1 ORDER BY sangho");
        return sb.ToString();
    }

    /// <summary>
    /// Shared body for the sales and purchase reconciliation methods; isPurchase selects which SQL
    /// shape BuildReconcileSql returns.
    /// </summary>
    private async Task<IReadOnlyList<InvoiceReconcileRow>> ReconcileAsync(LedgerQuery q, bool isPurchase)
    {
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<InvoiceReconcileRow>(BuildReconcileSql(isPurchase),
            new
            {
                S = string.IsNullOrEmpty(q.Saup) ? "0000" : q.Saup,
                YM = q.Ym, CD = q.CustCd ?? "", BUSE = q.Buse ?? "",
            },
            commandTimeout: 0);
        return rows.AsList();
    }

    public Task<IReadOnlyList<InvoiceReconcileRow>> GetSalesInvoiceReconcileAsync(LedgerQuery q)
        => ReconcileAsync(q, isPurchase: false);
    public IReadOnlyList<InvoiceReconcileRow> GetSalesInvoiceReconcile(LedgerQuery q)
        => Task.Run(() => GetSalesInvoiceReconcileAsync(q)).GetAwaiter().GetResult();
    public Task<IReadOnlyList<InvoiceReconcileRow>> GetPurchaseInvoiceReconcileAsync(LedgerQuery q)
        => ReconcileAsync(q, isPurchase: true);
    public IReadOnlyList<InvoiceReconcileRow> GetPurchaseInvoiceReconcile(LedgerQuery q)
        => Task.Run(() => GetPurchaseInvoiceReconcileAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<PurchaseBookItemRow>> GetPurchaseBookAsync(LedgerQuery q)
    {
        // WJ120 물품별 GROUP BY, q.Ymd=매입일자(YMD8 단일)
        // psqty = 같은 일자+물품 WJ120의 totqty_120<>0 항목을 정수로 잘라 "/"로 연결
        // (CONVERT(bigint, ROUND(x,0,1)))
        var sb = new System.Text.StringBuilder();
        // Rows for a single day (a.ymd_120 = @Y, q.Ymd as YYYYMMDD) are grouped per supplier and
        // item, and the WJ020 item's custcd_020 supplies the supplier.
        sb.Append("SELECT j.custcd_020, c.sangho_030 AS sangho, a.jpcd_120, j.jpnm_020, j.danwi_020, ");
        sb.Append("       SUM(a.totqty_120) AS totqty, ");
        // The correlated subquery builds psqty by prefixing each non-zero quantity with '/',
        // concatenating through FOR XML PATH(''), and letting STUFF remove the first '/'.
        // ROUND(x,0,1) truncates, so quantities 3.7, 2 and 0 give "3/2".
        sb.Append("       STUFF((SELECT '/' + CONVERT(varchar(40), CONVERT(bigint, ROUND(z.totqty_120,0,1))) ");
        sb.Append("                FROM WJ120 z ");
        // The subquery matches only date and item, not supplier, so psqty lists every WJ120 row
        // for that day and item. The Buse filter below is appended inside the subquery, so it
        // applies there too.
        sb.Append("               WHERE z.ymd_120 = a.ymd_120 AND z.jpcd_120 = a.jpcd_120 ");
        sb.Append("                 AND ISNULL(z.totqty_120,0) <> 0 ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append("             AND z.buse_120 = @B ");
        sb.Append("               FOR XML PATH('')), 1, 1, '') AS psqty ");
        sb.Append("  FROM WJ120 a INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_120 ");
        // LEFT JOIN keeps items whose supplier has no WJ030 row for @S; their sangho comes back
        // NULL.
        sb.Append("  LEFT JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = j.custcd_020 ");
        sb.Append(" WHERE a.ymd_120 = @Y ");
        if (!string.IsNullOrEmpty(q.CustCd))
            sb.Append("   AND j.custcd_020 = @C ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append("   AND a.buse_120 = @B ");
        if (!string.IsNullOrEmpty(q.Orgb))
            sb.Append("   AND j.orgb_020 = @O ");   // 구분(상품그룹)
        sb.Append(" GROUP BY j.custcd_020, c.sangho_030, a.jpcd_120, j.jpnm_020, j.danwi_020 ");
        sb.Append(" ORDER BY j.custcd_020, a.jpcd_120 ASC");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<PurchaseBookItemRow>(sb.ToString(),
            new { S = q.Saup, Y = q.Ymd, C = q.CustCd, B = q.Buse, O = q.Orgb });
        return rows.AsList();
    }
    public IReadOnlyList<PurchaseBookItemRow> GetPurchaseBook(LedgerQuery q)
        => Task.Run(() => GetPurchaseBookAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<PackingListRow>> GetPackingListAsync(LedgerQuery q)
    {
        // 출고(WJ120) 거래처·품목 목록. 거래처 끝코드가 없으면 'ZZZZZZZZZZ'(전체). WJ020 물품코드=WJ120 품목코드(jpcd_120).
        // 거래처 범위(custcd_120 BETWEEN) AND 품목 거래처 일치(WJ020.custcd_020=@STC)
        string edc = !string.IsNullOrEmpty(q.CustCdEnd) ? q.CustCdEnd : "ZZZZZZZZZZ";
        // When CustCdEnd is empty, edc is the literal 'ZZZZZZZZZZ', which serves as the open upper
        // end of the customer range.
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT c.buse_030, o.name_010, t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, ");
        sb.Append("       j.unit_020, j.danwi_020, t.totqty_120 AS eaqty_120, t.memo_120 ");
        // The INNER JOINs drop WJ120 rows that lack a WJ030 customer, a WJ020 item, or a WJ010 row
        // with gubun 'P' for the customer's buse_030.
        sb.Append("  FROM WJ120 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ010 o ON o.code_010 = c.buse_030 AND o.gubun_010 = 'P' AND o.saup_010 = @S ");
        // BETWEEN is inclusive at both ends, comparing StartYmd and EndYmd as date strings.
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.CustCd))
            sb.Append("   AND t.custcd_120 BETWEEN @STC AND @EDC AND j.custcd_020 = @STC ");
        if (!string.IsNullOrEmpty(q.Buse))
            sb.Append("   AND c.buse_030 = @BUSE ");
        // Orgb '' 전체 / OrgbGroup=IN(시장사입,일일식품) / 그 외 orgb_020=@ORGB
        if (q.OrgbGroup)
            sb.Append("   AND j.orgb_020 IN ('시장사입','일일식품') ");
        else if (!string.IsNullOrEmpty(q.Orgb))
            sb.Append("   AND j.orgb_020 = @ORGB ");
        // OrgbGroup takes precedence over Orgb: when it is true, the Orgb value is not used as a
        // filter.
        sb.Append(" ORDER BY c.buse_030, j.jpnm_020 ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // EDC is always bound, but it only enters the SQL when CustCd is set.
        var rows = await cn.QueryAsync<PackingListRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, STC = q.CustCd, EDC = edc, BUSE = q.Buse, ORGB = q.Orgb });
        return rows.AsList();
    }
    public IReadOnlyList<PackingListRow> GetPackingList(LedgerQuery q)
        => Task.Run(() => GetPackingListAsync(q)).GetAwaiter().GetResult();
}
