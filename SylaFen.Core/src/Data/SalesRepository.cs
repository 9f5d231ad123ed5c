/*
 * Builds read-only sales, receipt and balance reports from SQL Server with Dapper. Each public
 * async method builds one SELECT in a StringBuilder and adds a filter clause only for query fields
 * that are not null or empty. It then runs the SQL on a new connection from the injected provider
 * and returns the mapped rows. Each sync method wraps its async twin. Every query filters or joins
 * on @S from the query's Saup. The column name from ScopeCol.Sacd is pasted into the SQL text,
 * while its compared value is passed as the @SA or @SACD parameter.
 */
using System.Text;
using Dapper;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public partial class SalesRepository
{
    /// <summary>
    /// Provides only the main connection string. Each query opens and disposes its own connection,
    /// so the repository holds no open connection between calls.
    /// </summary>
    private readonly IDbConnectionProvider _db;

    public SalesRepository(IDbConnectionProvider db)
    {
        _db = db;
    }

    /// <summary>
    /// Reports whether custCd belongs to scope sacd within saup. An empty sacd means no scope
    /// restriction, so it returns true without a query. A scoped call with no customer code returns
    /// false. Otherwise it counts matching WJ030 rows on the caller's connection, so the caller
    /// owns the connection and its state.
    /// </summary>
    private static async Task<bool> CustOwnedAsync(
        Microsoft.Data.SqlClient.SqlConnection cn,
        string saup,
        string? custCd,
        string? sacd)
    {
        if (string.IsNullOrEmpty(sacd)) return true;
        if (string.IsNullOrEmpty(custCd)) return false;

        var c = await cn.ExecuteScalarAsync<int>(
            @"SELECT COUNT(*) FROM WJ030 WHERE saup_030 = @S AND custcd_030 = @C AND " + ScopeCol.Sacd + " = @SA",
            new { S = saup, C = custCd, SA = sacd });
        return c > 0;
    }

    /// <summary>
    /// 거래처별 매출 상세목록.
    /// WJ120 라인 + 품목/거래처 조인. 정렬: 일자→상호→전표→순번.
    /// 필터: 부서/차량(거래처 조인), 과세구분, 거래처, 영업소.
    /// </summary>
    public async Task<IReadOnlyList<SalesRow>> GetSalesAsync(SalesQuery q)
    {
        // Every filter appends its own " AND ...", which is why the fixed " WHERE 1=1 " comes
        // first. WJ120 itself is never filtered by saup; a line survives only if the WJ030 join
        // finds its customer under @S.
        var sb = new StringBuilder();
        sb.Append(@"SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030, ");
        sb.Append("       t.junno_120, t.seq_120, t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.boxqty_120, t.eaqty_120, t.totqty_120, t.slboxga_120, t.sleaga_120, ");
        sb.Append("       t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120, t.memo_120 ");
        sb.Append("  FROM WJ120 t ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE 1=1 ");
        sb.Append("   AND t.ymd_120 BETWEEN @ST AND @ED ");
        // Department and vehicle filter on the customer's WJ030 record, not on the sales line, so
        // a customer moved to another department moves all its past lines with it.
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND c.car_030 = @CR ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND t.vatgb_120 = @VG ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        sb.Append(" ORDER BY t.ymd_120, c.sangho_030, t.junno_120, t.seq_120 ASC");

        // With await using, the connection is disposed even if the query throws. Dapper opens the
        // still-closed connection for the query.
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // The anonymous object supplies values for every optional filter, including those whose
        // clause was not appended. Property names must stay equal to the @ names used in the SQL
        // text.
        var rows = await cn.QueryAsync<SalesRow>(
            sb.ToString(),
            new
            {
                S = q.Saup,
                ST = q.StartYmd,
                ED = q.EndYmd,
                B = q.Buse,
                CR = q.Car,
                VG = q.VatGb,
                C = q.CustCd,
                SA = q.Sacd,
            });
        return rows.AsList();
    }

    /// <summary>
    /// Task.Run runs the async query on the thread pool, so the await inside does not need the
    /// caller's synchronization context, while the caller's thread blocks. GetAwaiter().GetResult()
    /// rethrows the original exception rather than an AggregateException.
    /// </summary>
    public IReadOnlyList<SalesRow> GetSales(SalesQuery q)
        => Task.Run(() => GetSalesAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// 품목별 매출 상세목록 (상세 펼침).
    /// WJ120 을 품목으로 드릴. 정렬: 일자→거래처→전표→수량→단가→순번.
    /// </summary>
    public async Task<IReadOnlyList<SalesRow>> GetByProductAsync(SalesQuery q)
    {
        // Uses the same column list as GetSalesAsync, so both fill SalesRow identically. Only the
        // product condition and the sort differ.
        var sb = new StringBuilder();
        sb.Append(@"SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030, ");
        sb.Append("       t.junno_120, t.seq_120, t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.boxqty_120, t.eaqty_120, t.totqty_120, t.slboxga_120, t.sleaga_120, ");
        sb.Append("       t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120, t.memo_120 ");
        sb.Append("  FROM WJ120 t ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        // The product condition is always appended. If q.JpCd is null, "= NULL" is never true in
        // SQL and the query returns no rows.
        sb.Append("   AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        // Within one voucher, lines are ordered by total quantity and unit price before sequence.
        // Equal quantity and price therefore group together ahead of the entry order.
        sb.Append(" ORDER BY t.ymd_120, t.custcd_120, t.junno_120, t.totqty_120, t.sleaga_120, t.seq_120 ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SalesRow>(
            sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, J = q.JpCd, C = q.CustCd, SA = q.Sacd });
        return rows.AsList();
    }

    public IReadOnlyList<SalesRow> GetByProduct(SalesQuery q)
        => Task.Run(() => GetByProductAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// 상품별 판매상황.
    /// WJ120 → WJ020(품목), WJ030(거래처) 조인. 정렬: 품목명→일자→거래처→전표→순번.
    /// 필터: 부서/차량/품구분(WJ020.orgb_020)/과세구분/거래처/품목/영업소.
    /// </summary>
    public async Task<IReadOnlyList<SalesRow>> GetProductLedgerAsync(SalesQuery q)
    {
        // Sorts by product name first, so each product's sales form one run of lines across all
        // customers and dates. Product class (orgb_020) is an extra filter on the joined WJ020
        // row.
        var sb = new StringBuilder();
        sb.Append(@"SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030, ");
        sb.Append("       t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.boxqty_120, t.eaqty_120, t.totqty_120, t.sleaga_120, t.slboxga_120, ");
        sb.Append("       t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120, t.memo_120 ");
        sb.Append("  FROM WJ120 t ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND c.car_030  = @CR ");
        if (!string.IsNullOrEmpty(q.Orgb)) sb.Append(" AND j.orgb_020 = @OG ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND t.vatgb_120 = @VG ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        sb.Append(" ORDER BY j.jpnm_020, t.ymd_120, t.custcd_120, t.junno_120, t.seq_120 ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SalesRow>(
            sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, B = q.Buse, CR = q.Car, OG = q.Orgb, VG = q.VatGb, C = q.CustCd, J = q.JpCd, SA = q.Sacd });
        return rows.AsList();
    }

    public IReadOnlyList<SalesRow> GetProductLedger(SalesQuery q)
        => Task.Run(() => GetProductLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// 품목별 BOX/EA 분리 집계. 품목×단가×구분 별 BOX/EA·금액·VAT·합계 합계. 거래처/품목(범위)·영업소·품구분·과세구분 필터.
    /// </summary>
    public async Task<IReadOnlyList<SaleProductBoxEaSummaryRow>> GetProductBoxEaSummaryAsync(LedgerQuery q)
    {
        // Aggregates lines per product and price pair. Every SELECT column is aliased to its
        // source name so the summed values still map by name onto SaleProductBoxEaSummaryRow.
        var sb = new StringBuilder();
        sb.Append(@"SELECT t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, ");
        sb.Append("       t.slboxga_120 AS slboxga_120, t.sleaga_120 AS sleaga_120, ");
        sb.Append("       SUM(t.boxqty_120) AS boxqty_120, SUM(t.eaqty_120) AS eaqty_120, ");
        sb.Append("       SUM(t.amt_120) AS amt_120, SUM(t.vat_120) AS vat_120, SUM(t.hap_120) AS hap_120, ");
        sb.Append("       t.gubun_120 AS gubun_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");
        // Giving an end code switches to an inclusive string range from @C to @CE. Without one, an
        // exact match on @C is used. Example: CustCd "A100" with CustCdEnd "A199" keeps every code
        // that sorts between them as text. Product codes follow the same rule just below.
        if (!string.IsNullOrEmpty(q.CustCdEnd)) sb.Append(" AND t.custcd_120 >= @C AND t.custcd_120 <= @CE ");
        else if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCdEnd)) sb.Append(" AND t.jpcd_120 >= @J AND t.jpcd_120 <= @JE ");
        else if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_120 = @J ");
        if (!string.IsNullOrEmpty(q.Sacd)) sb.Append(" AND c." + ScopeCol.Sacd + " = @SA ");
        if (!string.IsNullOrEmpty(q.Orgb)) sb.Append(" AND j.orgb_020 = @OG ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND t.vatgb_120 = @VG ");
        // Grouping includes gubun_120 and both unit prices, so one product sold at two box prices
        // gives two summary rows. Example: three lines at 10000, 10000 and 12000 give rows with
        // quantities 2 and 1. totqty_120 is not summed here.
        sb.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, t.gubun_120, t.slboxga_120, t.sleaga_120 ");
        sb.Append(" ORDER BY t.jpcd_120, j.jpnm_020, t.gubun_120, t.slboxga_120, t.sleaga_120");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SaleProductBoxEaSummaryRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            C = q.CustCd, CE = q.CustCdEnd, J = q.JpCd, JE = q.JpCdEnd, SA = q.Sacd, OG = q.Orgb, VG = q.VatGb,
        });
        return rows.AsList();
    }

    public IReadOnlyList<SaleProductBoxEaSummaryRow> GetProductBoxEaSummary(LedgerQuery q)
        => Task.Run(() => GetProductBoxEaSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// GA별 수금상황. WJ140(현금/카드/은행/할인) UNION ALL WJ150(수금 WHERE gbkum_150='입금'),
    /// 거래처(WJ030)+담당자부서(WJ010.gubun='P')에 INNER JOIN. 전잔/현잔은 WJ320 당월 합계(해당일 이전/해당일까지)로 산출.
    /// 정렬: 일자→부서. 거래처 범위·영업소 필터.
    /// </summary>
    public async Task<IReadOnlyList<GaReceiptLedgerRow>> GetGaReceiptLedgerAsync(LedgerQuery q)
    {
        // Both fragments are empty unless a customer code or end code is given. They are then
        // appended to the matching branch of the union, each with its own table alias.
        var cd = "";
        var cd150 = "";
         if (!string.IsNullOrEmpty(q.CustCd) || !string.IsNullOrEmpty(q.CustCdEnd))
         {
             cd = " AND t.custcd_140 BETWEEN @SC AND @EC ";
             cd150 = " AND b.custcd_150 BETWEEN @SC AND @EC ";
         }
         // The same scope fragment goes into both union branches. This works because both branches
         // alias WJ030 as c.
         var sac = !string.IsNullOrEmpty(q.Sacd) ? " AND c." + ScopeCol.Sacd + " = @SACD " : "";
         var sb = new StringBuilder();
         sb.Append("SELECT aa.ymd, aa.custcd, aa.sangho, aa.cash, aa.card, aa.bank, aa.halin, aa.bill, aa.memo, aa.busecd, ");
         // Opening balance (junjan) sums net sales minus all receipt kinds from WJ320 for the same
         // customer. Only rows in the same yyyymm as the receipt row and strictly before its day
         // count. The subquery runs per output row, so two receipts of one customer on one day
         // show the same figure.
         sb.Append("  (SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320),0) FROM WJ320 w WHERE w.saup_320=@S AND SUBSTRING(w.ymd_320,1,6)=SUBSTRING(aa.ymd,1,6) AND w.ymd_320 < aa.ymd AND w.custcd_320 = aa.custcd) AS junjan, ");
         // Closing balance (hunjan) uses "<=" instead of "<", so it also includes the receipt
         // day's own WJ320 rows. The difference from junjan is that day's net change.
         sb.Append("  (SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320),0) FROM WJ320 w WHERE w.saup_320=@S AND SUBSTRING(w.ymd_320,1,6)=SUBSTRING(aa.ymd,1,6) AND w.ymd_320 <= aa.ymd AND w.custcd_320 = aa.custcd) AS hunjan ");
         sb.Append(" FROM ( ");
         // The cash-type branch sets bill to 0, and the bill branch below zeroes the four
         // cash-type columns. The union therefore keeps one column layout while each row carries
         // amounts of one kind only.
         sb.Append("   SELECT t.ymd_140 AS ymd, t.custcd_140 AS custcd, c.sangho_030 AS sangho, t.cash_140 AS cash, t.card_140 AS card, t.bank_140 AS bank, t.halin_140 AS halin, 0 AS bill, t.memo_140 AS memo, c.buse_030 AS busecd ");
         // The inner join to WJ010 with gubun_010 'P' drops any customer whose buse_030 has no
         // matching 'P' code row for @S.
         sb.Append("     FROM WJ140 t INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_140 INNER JOIN WJ010 d ON d.saup_010 = @S AND d.gubun_010='P' AND d.code_010 = c.buse_030 ");
        sb.Append("    WHERE t.saup_140 = @S AND t.ymd_140 BETWEEN @ST AND @ED " + cd + sac);
         sb.Append("   UNION ALL ");
         sb.Append("   SELECT b.ymd_150 AS ymd, b.custcd_150 AS custcd, c.sangho_030 AS sangho, 0 AS cash, 0 AS card, 0 AS bank, 0 AS halin, b.kum_150 AS bill, b.memo_150 AS memo, c.buse_030 AS busecd ");
         sb.Append("     FROM WJ150 b INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = b.custcd_150 INNER JOIN WJ010 d ON d.saup_010 = @S AND d.gubun_010='P' AND d.code_010 = c.buse_030 ");
         // Only WJ150 rows whose gbkum_150 equals the literal shown are counted as bill receipts;
         // other gbkum_150 values never reach the report.
         sb.Append("    WHERE b.saup_150 = @S AND b.ymd_150 BETWEEN @ST AND @ED AND b.gbkum_150 = '입금' " + cd150 + sac);
         sb.Append(" ) aa ORDER BY aa.ymd, aa.busecd");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // EC falls back to CustCd when no end code is given. Example: CustCd "A100" alone becomes
        // BETWEEN 'A100' AND 'A100', which is a single customer.
        var rows = await cn.QueryAsync<GaReceiptLedgerRow>(
            sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, SC = q.CustCd, EC = string.IsNullOrEmpty(q.CustCdEnd) ? q.CustCd : q.CustCdEnd, SACD = q.Sacd });
        return rows.AsList();
    }

    public IReadOnlyList<GaReceiptLedgerRow> GetGaReceiptLedger(LedgerQuery q)
        => Task.Run(() => GetGaReceiptLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// 매출 마감 집계.
    /// WJ320_VIEW_SALESUM 에서 전일잔(월초~시작일 전)과 기간 거래(시작일~종료일, 00일 제외)를 부서·거래처별로 합산해
    /// 전미수/매출/반품/입금/어음/할인/원가/이익/현미수를 산출. 부서/차량 필터.
    /// </summary>
    public async Task<IReadOnlyList<DeliveryProfitRow>> GetProfitSummaryAsync(LedgerQuery q)
    {
        // Takes the yyyymm part of the start date to find the start of its month. A missing or
        // short StartYmd yields "000000".
        var payStart = q.StartYmd != null && q.StartYmd.Length >= 6 ? q.StartYmd[..6] : "000000";
        // Example: StartYmd "yyyymm15" gives gi "yyyymm00". The opening balance then sums rows
        // from day "00" through day 14 of that month.
        var gi = payStart + "00";
        var r = "";
        // The vehicle filter binds @C to q.Car here, not a customer code as @C means in the other
        // queries.
        if (!string.IsNullOrEmpty(q.Buse)) r += " AND buse = @B ";
        if (!string.IsNullOrEmpty(q.Car)) r += " AND car = @C ";
        var sb = new StringBuilder();
        sb.Append("SELECT buse, busenm, custcd, sangho, ");
        sb.Append("       SUM(junmisu) AS junmisu, SUM(hap) AS hap, SUM(bphap) AS bphap, ");
        sb.Append("       SUM(cash) AS cash, SUM(bill) AS bill, SUM(halin) AS halin, SUM(wonhap) AS wonhap, ");
        sb.Append("       SUM(hap + bphap - wonhap) AS profit, ");
        sb.Append("       SUM(junmisu + hap + bphap - cash - bill - halin) AS hunmisu ");
        sb.Append("  FROM ( ");
        sb.Append("    SELECT buse, busenm, custcd, sangho, ");
        // In the opening part, each earlier row's own net balance becomes junmisu, with card and
        // bank receipts subtracted separately. All period columns are cast to zero with the same
        // DECIMAL(18,0) type so the UNION ALL columns line up.
        sb.Append("           (junmisu + hap + bphap - cash - slcard - slbank - bill - halin) AS junmisu, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS hap, CAST(0 AS DECIMAL(18,0)) AS bphap, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS cash, CAST(0 AS DECIMAL(18,0)) AS bill, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS halin, CAST(0 AS DECIMAL(18,0)) AS wonhap ");
        sb.Append("      FROM WJ320_VIEW_SALESUM ");
        sb.Append("     WHERE saup = @S AND ymd >= @GI AND ymd < @ST " + r);
        sb.Append("    UNION ALL ");
        sb.Append("    SELECT buse, busenm, custcd, sangho, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS junmisu, ");
        // Card and bank receipts are folded into cash in the period part. This is why hunmisu
        // subtracts only cash, bill and halin. Example: junmisu 100, hap 300, bphap 0, cash 200,
        // bill 0, halin 10 gives hunmisu 190.
        sb.Append("           (hap) AS hap, (bphap) AS bphap, (cash + slcard + slbank) AS cash, (bill) AS bill, ");
        sb.Append("           (halin) AS halin, (wonhap) AS wonhap ");
        sb.Append("      FROM WJ320_VIEW_SALESUM ");
        // Period rows exclude day "00", so those rows feed only the opening balance. A null
        // StartYmd makes both date comparisons unknown, and the query returns nothing.
        sb.Append("     WHERE saup = @S AND ymd BETWEEN @ST AND @ED AND SUBSTRING(ymd,7,2) <> '00' " + r);
        sb.Append("  ) aa ");
        sb.Append("  GROUP BY buse, busenm, custcd, sangho ");
        // 기간 중 거래(매출/반품/입금/어음/할인)가 있는 거래처만 노출.
        if (q.BuyOccurredOnly)
        {
            // Customers with only a carried balance (junmisu) and no period activity are dropped.
            // wonhap alone does not keep a row.
            sb.Append(" HAVING SUM(hap) <> 0 OR SUM(bphap) <> 0 OR SUM(cash) <> 0 OR SUM(bill) <> 0 OR SUM(halin) <> 0 ");
        }
        sb.Append(" ORDER BY buse, custcd ASC");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<DeliveryProfitRow>(
            sb.ToString(),
            new { S = q.Saup, GI = gi, ST = q.StartYmd, ED = q.EndYmd, B = q.Buse, C = q.Car },
            commandTimeout: 300);
        return rows.AsList();
    }

    public IReadOnlyList<DeliveryProfitRow> GetProfitSummary(LedgerQuery q)
        => Task.Run(() => GetProfitSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>배송내역 라인 SELECT 절: WJ120 라인 + WJ020 품명 + WJ030 거래처.</summary>
    private static void WjProfitLineSelect(StringBuilder sb)
    {
        // Callers must append the WHERE clause themselves and bind @S. Unlike the other line
        // queries, this column list includes ibhap_120.
        sb.Append("SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd_120, c.sangho_030 AS sangho_030, ");
        sb.Append("       t.junno_120 AS junno_120, t.seq_120 AS seq_120, t.jpcd_120 AS jpcd_120, ");
        sb.Append("       j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, ");
        sb.Append("       t.boxqty_120 AS boxqty_120, t.eaqty_120 AS eaqty_120, t.totqty_120 AS totqty_120, ");
        sb.Append("       t.slboxga_120 AS slboxga_120, t.sleaga_120 AS sleaga_120, t.amt_120 AS amt_120, t.vat_120 AS vat_120, ");
        sb.Append("       t.hap_120 AS hap_120, t.ibhap_120 AS ibhap_120, ");
        sb.Append("       t.gubun_120 AS gubun_120, t.vatgb_120 AS vatgb_120, t.memo_120 AS memo_120 ");
        sb.Append("  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030 = t.custcd_120 ");
    }

    /// <summary>배송내역 라인 = WJ120 라인. 기간 + 거래처 + 부서/차량(거래처 기준) + 과세구분 필터. 정렬: 전표→순번.</summary>
    public async Task<IReadOnlyList<SalesRow>> GetProfitLinesAsync(LedgerQuery q)
    {
        var sb = new StringBuilder();
        WjProfitLineSelect(sb);  // 라인원본 WJ120, 조인 WJ020 품명
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");     // ymd: 기간
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120=@C ");  // custcd: 고정
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030=@BUSE ");  // buse(c.): 필터
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND c.car_030=@CAR ");    // car(c.): 필터
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND t.vatgb_120=@VAT ");
        sb.Append(" ORDER BY t.junno_120, t.seq_120");  // 순서: 전표→순번
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        // The parameter names here (BUSE, CAR, VAT) differ from the other methods. Each must match
        // the names appended above it.
        var rows = await cn.QueryAsync<SalesRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, BUSE = q.Buse, CAR = q.Car, VAT = q.VatGb });
        return rows.AsList();
    }
    /// <summary>
    /// The sync wrapper blocks the caller until the thread-pool query finishes, like the other
    /// wrappers.
    /// </summary>
    public IReadOnlyList<SalesRow> GetProfitLines(LedgerQuery q) => Task.Run(() => GetProfitLinesAsync(q)).GetAwaiter().GetResult();

    /// <summary>배송내역2 = WJ120 라인. 거래처/품목/부서/차량 필터. 정렬: 일자→거래처→품목→전표→순번.</summary>
    public async Task<IReadOnlyList<SalesRow>> GetProfitLedgerAsync(LedgerQuery q)
    {
        var sb = new StringBuilder();
        WjProfitLineSelect(sb);  // 라인명세 원본 WJ120, 조인 WJ020 품명
        sb.Append(" WHERE t.ymd_120 BETWEEN @ST AND @ED ");     // ymd: 기간
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120=@C ");   // custcd: 고정
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_120=@JP ");     // jpcd: 고정
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND c.buse_030=@BUSE ");  // buse(c.): 필터
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND c.car_030=@CAR ");
        // Sorts by date, then customer, then product, so the lines for one product and customer on
        // one day stay together before voucher order.
        sb.Append(" ORDER BY t.ymd_120, t.custcd_120, t.jpcd_120, t.junno_120, t.seq_120");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SalesRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, JP = q.JpCd, BUSE = q.Buse, CAR = q.Car });
        return rows.AsList();
    }
    /// <summary>
    /// The same blocking wrapper pattern as the other sync methods.
    /// </summary>
    public IReadOnlyList<SalesRow> GetProfitLedger(LedgerQuery q) => Task.Run(() => GetProfitLedgerAsync(q)).GetAwaiter().GetResult();
}
