/*
 * Read-only sales and purchase reports over SQL Server, run through Dapper. Each public report has
 * an async method that builds SQL text and adds optional filter fragments only for LedgerQuery
 * fields that are non-empty. It passes the values themselves as parameters, opens its own
 * SqlConnection from the injected provider's main connection string, and maps the rows to report
 * types. A synchronous method of the same name blocks on each async one. Balance reports read
 * CAR320: an opening figure comes from rows between Gi(start) and the start date, and period sums
 * from rows whose day digits are not '00'. The private Build*Part helpers and ProfitLineSelect
 * assemble shared SQL pieces.
 */
using System.Data;
using SylaFen.Core;
using SylaFen.Core.Models;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen.Core.Data;

public class CarSalesRepository
{
    /// <summary>
    /// The only state the class keeps. Each query method asks it for the main connection string and
    /// opens a new SqlConnection that is disposed when the method returns, so no connection is
    /// shared between calls or threads.
    /// </summary>
    private readonly IDbConnectionProvider _db;

    /// <summary>
    /// Stores the provider without checking it. A null provider fails only when a report method
    /// first calls GetMainConnectionString on it.
    /// </summary>
    public CarSalesRepository(IDbConnectionProvider db)
    {
        _db = db;
    }

    /// <summary>
    /// Builds the lower bound of the opening-balance window from the first six characters of the
    /// start date followed by "00". For "20240315" this gives "20240300". A null value or one
    /// shorter than six characters gives "00000000", which sorts before any real date text and so
    /// opens the window to every earlier row.
    /// </summary>
    private static string Gi(string startYmd)
    {
        return (startYmd != null && startYmd.Length >= 6
            ? startYmd.Substring(0, 6)
            : "000000") + "00";
    }

    /// <summary>
    /// Per-customer receivables summary plus a grand-total row, from three queries on one
    /// connection. gi and monthStart both come from the start date's year-month: for StartYmd
    /// "20240315" they are "20240300" and "20240301".
    /// </summary>
    public async Task<Sale002Result> GetSummaryAsync(LedgerQuery q)
    {
        string gi = Gi(q.StartYmd);
        string monthStart = (q.StartYmd != null && q.StartYmd.Length >= 6
            ? q.StartYmd.Substring(0, 6)
            : "000000") + "01";

        // The optional filters are kept as fragments so the same text can be appended to all three
        // queries. The bb alias they use is the CAR030 join that each query has.
        string fBuse = !string.IsNullOrEmpty(q.Buse) ? " AND bb.buse_030 = @BUSE " : "";
        string fCar = !string.IsNullOrEmpty(q.Car) ? " AND bb.car_030 = @CAR " : "";

        var sql = new System.Text.StringBuilder();
        // The inner UNION ALL gives opening and period figures one row shape. The first branch
        // turns every row from gi up to, but not including, the start date into jun (sales plus bp
        // sales less cash, card, bank, bill and discount) with zeros elsewhere. The second branch
        // copies the period amounts from start to end and leaves out day '00' rows. Grouping by
        // customer adds both, and hun = jun + sale + bpsale - payments - halin. Only customers
        // whose CAR030 type is one of the two listed values pass the inner join.
        sql.Append(
            "SELECT aa.custcd_320 AS custcd, bb.sangho_030 AS sangho, " +
            "  SUM(jun) AS jun, SUM(sale) AS sale, SUM(bpsale) AS bpsale, SUM(sale+bpsale) AS sunsale, " +
            "  SUM(slcash) AS slcash, SUM(slcard) AS slcard, SUM(slbank) AS slbank, " +
            "  SUM(slcash+slcard+slbank+slbill) AS slkum, SUM(halin) AS halin, " +
            "  SUM(jun+sale+bpsale-slcash-slcard-slbank-slbill-halin) AS hun " +
            " FROM ( " +
            "   SELECT saup_320, custcd_320, " +
            "     (slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) AS jun, " +
            "     0 AS sale, 0 AS bpsale, 0 AS slcash, 0 AS slcard, 0 AS slbank, 0 AS slbill, 0 AS halin " +
            "   FROM CAR320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<@ST " +
            "   UNION ALL " +
            "   SELECT saup_320, custcd_320, 0, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320 " +
            "   FROM CAR320 WHERE saup_320=@S AND SUBSTRING(ymd_320,7,2)<>'00' AND ymd_320>=@ST AND ymd_320<=@ED " +
            " ) aa INNER JOIN CAR030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 " +
            " WHERE bb.custgb_030 IN ('매출처','매출입') " + fBuse + fCar +
            " GROUP BY aa.custcd_320, bb.sangho_030 ORDER BY aa.custcd_320");

        // Dapper opens the closed connection for each call and closes it afterwards, so the three
        // queries run one after another on this object. await using disposes it even if a query
        // throws.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // Rows bind to SaleReportRow by the column aliases. AsList reuses the list Dapper already
        // built instead of copying it.
        var rows = (await cn.QueryAsync<SaleReportRow>(sql.ToString(), new
        {
            S = q.Saup,
            GI = gi,
            ST = q.StartYmd,
            ED = q.EndYmd,
            BUSE = q.Buse,
            CAR = q.Car,
        })).AsList();

        // mJun reads only the row dated exactly gi. The per-customer jun also takes rows from the
        // 1st up to the day before the start. Because the monthly totals below start at
        // monthStart, the grand total splits the same span another way: for a start on the 15th,
        // days 1 to 14 fall inside the monthly sale and payment sums rather than in mJun. The
        // grand hun still covers gi through the end date. GetValueOrDefault turns a SUM over no
        // rows (NULL) into 0.
        decimal mJun = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) " +
            "FROM CAR320 aa INNER JOIN CAR030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 " +
            "WHERE aa.saup_320=@S AND aa.ymd_320=@GI AND bb.custgb_030 IN ('매출처','매출입') " + fBuse + fCar,
            new { S = q.Saup, GI = gi, BUSE = q.Buse, CAR = q.Car })).GetValueOrDefault();

        // An aggregate without GROUP BY returns one row even when nothing matches, with every SUM
        // NULL. The nullable tuple fields accept that, and the values are turned into zero right
        // after.
        var r = await cn.QueryFirstOrDefaultAsync<(
            decimal? sale, decimal? bpsale, decimal? slcash,
            decimal? slcard, decimal? slbank, decimal? slbill, decimal? halin)>(
            "SELECT SUM(slhap_320) AS sale, SUM(slbphap_320) AS bpsale, SUM(slcash_320) AS slcash, " +
            "       SUM(slcard_320) AS slcard, SUM(slbank_320) AS slbank, SUM(slbill_320) AS slbill, SUM(slhalin_320) AS halin " +
            "FROM CAR320 aa INNER JOIN CAR030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 " +
            "WHERE aa.saup_320=@S AND SUBSTRING(aa.ymd_320,7,2)<>'00' AND aa.ymd_320>=@MST AND aa.ymd_320<=@ED " +
            "AND bb.custgb_030 IN ('매출처','매출입') " + fBuse + fCar,
            new { S = q.Saup, MST = monthStart, ED = q.EndYmd, BUSE = q.Buse, CAR = q.Car });

        decimal sale   = r.sale ?? 0;
        decimal bpSale = r.bpsale ?? 0;
        decimal cash   = r.slcash ?? 0;
        decimal card   = r.slcard ?? 0;
        decimal bank   = r.slbank ?? 0;
        decimal bill   = r.slbill ?? 0;
        decimal halin  = r.halin ?? 0;

        // The derived fields mirror the SQL ones: sunsale is sale + bpsale, slkum is the four
        // payment kinds, and hun is jun plus sales less payments and discount. Example: mJun 100,
        // sale 500, bpsale 0, cash 200, card 50, bank 0, bill 0 and halin 10 give slkum 250 and
        // hun 340.
        var monthly = new SaleMonthlyTotal
        {
            jun     = mJun,
            sale    = sale,
            bpsale  = bpSale,
            sunsale = sale + bpSale,
            slcash  = cash,
            slcard  = card,
            slbank  = bank,
            slbill  = bill,
            slkum   = cash + card + bank + bill,
            halin   = halin,
            hun     = mJun + sale + bpSale - cash - card - bank - bill - halin,
        };

        return new Sale002Result { Rows = rows, Monthly = monthly };
    }

    /// <summary>
    /// Synchronous form for callers that cannot await. Task.Run starts the async method on a
    /// thread-pool thread, so its continuations do not need the caller's synchronization context.
    /// GetAwaiter().GetResult() blocks until the method finishes and rethrows the original
    /// exception rather than an AggregateException. Every other synchronous method in the class
    /// follows this same pattern.
    /// </summary>
    public Sale002Result GetSummary(LedgerQuery q) =>
        Task.Run(() => GetSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Daily totals for the period with an opening balance in front, so a running balance can be
    /// built from OpeningBalance through each day's row.
    /// </summary>
    public async Task<Sale003Result> GetDailyByCustAsync(LedgerQuery q)
    {
        string gi = Gi(q.StartYmd);
        // One filter string serves both queries. The CustCd, Buse and Car conditions are each
        // added only when that field is non-empty, so an empty CustCd totals all customers.
        string flt = "";
        if (!string.IsNullOrEmpty(q.CustCd)) flt += " AND aa.custcd_320 = @C ";
        if (!string.IsNullOrEmpty(q.Buse)) flt += " AND bb.buse_030 = @BUSE ";
        if (!string.IsNullOrEmpty(q.Car)) flt += " AND bb.car_030 = @CAR ";

        // All values are always passed. A fragment that is not appended just leaves its parameter
        // unreferenced.
        var prm = new { S = q.Saup, GI = gi, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, BUSE = q.Buse, CAR = q.Car };

        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // The opening balance takes rows from gi up to the day before StartYmd, including any row
        // dated exactly gi, netted as sales plus bp sales less payments and discount. No matching
        // rows give NULL, which is read as 0.
        decimal opening = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) " +
            "FROM CAR320 aa INNER JOIN CAR030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 " +
            "WHERE aa.saup_320=@S AND aa.ymd_320>=@GI AND aa.ymd_320<@ST " + flt, prm)).GetValueOrDefault();

        // Period rows are grouped and ordered by date. Rows whose day digits are '00' are left
        // out, so they never count toward a day's row. slkum is the four payment kinds added per
        // day.
        var r = (await cn.QueryAsync<Sale003DayRow>(
            "SELECT aa.ymd_320 AS ymd_320, " +
            "  SUM(slamt_320) AS slamt, SUM(slvat_320) AS slvat, SUM(slhap_320) AS slhap, SUM(slbphap_320) AS bphap, " +
            "  SUM(slcash_320) AS slcash, SUM(slcard_320) AS slcard, SUM(slbank_320) AS slbank, SUM(slbill_320) AS slbill," +
            "  SUM(slcash_320+slcard_320+slbank_320+slbill_320) AS slkum, SUM(slhalin_320) AS halin " +
            "FROM CAR320 aa INNER JOIN CAR030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 " +
            "WHERE aa.saup_320=@S AND SUBSTRING(aa.ymd_320,7,2)<>'00' " +
            "AND aa.ymd_320>=@ST AND aa.ymd_320<=@ED " + flt +
            "GROUP BY aa.ymd_320 ORDER BY aa.ymd_320", prm)).AsList();

        return new Sale003Result { OpeningBalance = opening, Rows = r };
    }

    public Sale003Result GetDailyByCust(LedgerQuery q) =>
        Task.Run(() => GetDailyByCustAsync(q)).GetAwaiter().GetResult();

    public async Task<CarSaleLedgerData> GetSaleLedgerAsync(LedgerQuery q)
    {
        string gi = Gi(q.StartYmd);
        var prm = new { S = q.Saup, GI = gi, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd };

        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // The opening balance comes from CAR320 alone, without the CAR030 type check the summary
        // reports apply. The window runs from gi up to, but not including, StartYmd.
        decimal prev = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) " +
            "FROM CAR320 WHERE saup_320=@S AND ymd_320>=@GI AND ymd_320<@ST AND custcd_320=@C", prm)).GetValueOrDefault();

        // Item lines from CAR120 take product name, unit and danwi from WJ020. The join is inner,
        // so a line whose product code has no WJ020 row is dropped. Lines are ordered by date,
        // then gubun, then slip number and sequence, so lines of the same gubun stay together
        // within a day.
        var lineQuery = await cn.QueryAsync<SaleLedgerLine>(
            "SELECT a.ymd_120 AS ymd_120, a.junno_120 AS junno_120, a.seq_120 AS seq_120, " +
            "       a.gubun_120 AS gubun_120, a.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, " +
            "       a.boxqty_120 AS boxqty_120, a.eaqty_120 AS eaqty_120, a.totqty_120 AS totqty_120, " +
            "       a.sleaga_120 AS sleaga_120, a.amt_120 AS amt_120, a.vat_120 AS vat_120, a.hap_120 AS hap_120, " +
            "       a.vatgb_120 AS vatgb_120, a.memo_120 AS memo_120 " +
            "FROM CAR120 a INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_120 " +
            "WHERE a.saup_120=@S AND a.ymd_120>=@ST AND a.ymd_120<=@ED AND a.custcd_120=@C " +
            "ORDER BY a.ymd_120, a.gubun_120, a.junno_120, a.seq_120", prm);
        var lines = lineQuery.AsList();

        // Payment rows are read one per CAR320 row rather than summed. Day '00' rows are skipped,
        // since only the opening balance uses them.
        var r = (await cn.QueryAsync<CarLedgerPayRow>(@"SELECT ymd_320 AS ymd,
       slcash_320 AS slcash, slcard_320 AS slcard, slbank_320 AS slbank,
       slhalin_320 AS slhalin, slbill_320 AS slbill
  FROM CAR320
 WHERE saup_320=@S AND SUBSTRING(ymd_320,7,2)<>'00'
   AND ymd_320>=@ST AND ymd_320<=@ED
   AND custcd_320=@C
 ORDER BY ymd_320", prm)).AsList();

        return new CarSaleLedgerData
        {
            PrevBalance = prev,
            Lines = lines,
            Pays = r,
        };
    }

    public CarSaleLedgerData GetSaleLedger(LedgerQuery q) =>
        Task.Run(() => GetSaleLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Line-level sales list over an inclusive date range, since BETWEEN includes both ends. Buse,
    /// Car and VatGb are optional filters, and rows are ordered by date then customer. Both joins
    /// are inner, so lines without a product or customer master row are not listed.
    /// </summary>
    public async Task<IReadOnlyList<SalesRow>> GetSalesAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append(
            "SELECT a.ymd_120 AS ymd, a.custcd_120 AS custcd_120, c.sangho_030 AS sangho_030, " +
            "       a.junno_120 AS junno_120, a.seq_120 AS seq_120, a.jpcd_120 AS jpcd_120, " +
            "       j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, " +
            "       a.boxqty_120 AS boxqty_120, a.eaqty_120 AS eaqty_120, a.totqty_120 AS totqty_120, " +
            "       a.sleaga_120 AS sleaga_120, a.amt_120 AS amt_120, a.vat_120 AS vat_120, a.hap_120 AS hap_120, " +
            "       a.gubun_120 AS gubun_120, a.vatgb_120 AS vatgb_120, a.memo_120 AS memo_120 " +
            "  FROM CAR120 a INNER JOIN WJ020 j ON j.jpcd_020=a.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse))  sb.Append(" AND c.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car))   sb.Append(" AND c.car_030=@CAR ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND a.vatgb_120=@VAT ");
        // ORDER BY has to follow every filter, so it is appended last.
        sb.Append(" ORDER BY a.ymd_120, a.custcd_120");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<SalesRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            BUSE = q.Buse, CAR = q.Car, VAT = q.VatGb,
        });
        return r.AsList();
    }

    public IReadOnlyList<SalesRow> GetSales(LedgerQuery q) =>
        Task.Run(() => GetSalesAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Same select and filters as GetSalesAsync. Only the ORDER BY differs: it groups lines by
    /// product name first, then by date and customer.
    /// </summary>
    public async Task<IReadOnlyList<SalesRow>> GetProductLedgerAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append(
            "SELECT a.ymd_120 AS ymd, a.custcd_120 AS custcd_120, c.sangho_030 AS sangho_030, " +
            "       a.junno_120 AS junno_120, a.seq_120 AS seq_120, a.jpcd_120 AS jpcd_120, " +
            "       j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, " +
            "       a.boxqty_120 AS boxqty_120, a.eaqty_120 AS eaqty_120, a.totqty_120 AS totqty_120, " +
            "       a.sleaga_120 AS sleaga_120, a.amt_120 AS amt_120, a.vat_120 AS vat_120, a.hap_120 AS hap_120, " +
            "       a.gubun_120 AS gubun_120, a.vatgb_120 AS vatgb_120, a.memo_120 AS memo_120 " +
            "  FROM CAR120 a INNER JOIN WJ020 j ON j.jpcd_020=a.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse))  sb.Append(" AND c.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car))   sb.Append(" AND c.car_030=@CAR ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND a.vatgb_120=@VAT ");
        sb.Append(" ORDER BY j.jpnm_020, a.ymd_120, a.custcd_120");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<SalesRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            BUSE = q.Buse, CAR = q.Car, VAT = q.VatGb,
        });
        return r.AsList();
    }

    public IReadOnlyList<SalesRow> GetProductLedger(LedgerQuery q) =>
        Task.Run(() => GetProductLedgerAsync(q)).GetAwaiter().GetResult();

    public async Task<IReadOnlyList<SalesRow>> GetByProductAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append(
            "SELECT a.ymd_120 AS ymd, a.custcd_120 AS custcd_120, c.sangho_030 AS sangho_030, " +
            "       a.junno_120 AS junno_120, a.seq_120 AS seq_120, a.jpcd_120 AS jpcd_120, " +
            "       j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, " +
            "       a.boxqty_120 AS boxqty_120, a.eaqty_120 AS eaqty_120, a.totqty_120 AS totqty_120, " +
            "       a.sleaga_120 AS sleaga_120, a.amt_120 AS amt_120, a.vat_120 AS vat_120, a.hap_120 AS hap_120, " +
            "       a.gubun_120 AS gubun_120, a.vatgb_120 AS vatgb_120, a.memo_120 AS memo_120 " +
            "  FROM CAR120 a INNER JOIN WJ020 j ON j.jpcd_020=a.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED AND a.jpcd_120=@JP ");
        if (!string.IsNullOrEmpty(q.CustCd))  sb.Append(" AND a.custcd_120=@C ");
        if (!string.IsNullOrEmpty(q.Buse))    sb.Append(" AND c.buse_030=@BUSE ");
        sb.Append(" ORDER BY a.ymd_120, a.custcd_120");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<SalesRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            JP = q.JpCd, C = q.CustCd, BUSE = q.Buse,
        });
        return r.AsList();
    }

    public IReadOnlyList<SalesRow> GetByProduct(LedgerQuery q) =>
        Task.Run(() => GetByProductAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Per-product totals. The GROUP BY also includes gubun and both unit prices, so a product sold
    /// at two different each prices, or under two gubun values, comes back as separate rows. For
    /// example, 10 units at 1,000 and 5 at 1,200 give two rows, with eaqty 10 and 5.
    /// </summary>
    public async Task<IReadOnlyList<CarProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append(
            "SELECT a.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, " +
            "       a.slboxga_120 AS slboxga, a.sleaga_120 AS sleaga, SUM(a.boxqty_120) AS boxqty, " +
            "       SUM(a.eaqty_120) AS eaqty, SUM(a.amt_120) AS amt, SUM(a.vat_120) AS vat, SUM(a.hap_120) AS hap, " +
            "       a.gubun_120 AS gubun " +
            "  FROM CAR120 a INNER JOIN WJ020 j ON j.jpcd_020=a.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse))  sb.Append(" AND c.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car))   sb.Append(" AND c.car_030=@CAR ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND a.vatgb_120=@VAT ");
        sb.Append(" GROUP BY a.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, a.gubun_120, a.slboxga_120, a.sleaga_120 " +
                   " ORDER BY j.jpnm_020");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<CarProductSummaryRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd,
            BUSE = q.Buse, CAR = q.Car, VAT = q.VatGb,
        });
        return r.AsList();
    }

    public IReadOnlyList<CarProductSummaryRow> GetProductSummary(LedgerQuery q) =>
        Task.Run(() => GetProductSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Receipts for the range from two tables in one list. CAR140 supplies cash, card, bank and
    /// discount with bill set to 0. CAR150 supplies only bill amounts, and only from rows whose
    /// gbkum_150 equals the listed value.
    /// </summary>
    public async Task<IReadOnlyList<CarReceiptLedgerRow>> GetReceiptLedgerAsync(LedgerQuery q)
    {
        string fBuse    = !string.IsNullOrEmpty(q.Buse) ? " AND c.buse_030=@BUSE " : "";
        string fCar     = !string.IsNullOrEmpty(q.Car)  ? " AND c.car_030=@CAR "  : "";
        // Separate customer fragments are needed because the column name differs per table; both
        // bind the same @C.
        string fCust140 = !string.IsNullOrEmpty(q.CustCd) ? " AND a.custcd_140=@C " : "";
        string fCust150 = !string.IsNullOrEmpty(q.CustCd) ? " AND a.custcd_150=@C " : "";
        var sb = new System.Text.StringBuilder();
        // The CAST(0 AS numeric(18,0)) placeholders give both UNION branches columns of matching
        // type in the same order, because UNION matches columns by position, not by name. The
        // trailing ORDER BY ymd sorts the combined result. Rows that share a date have no defined
        // order between the two sources.
        sb.Append(
            "(SELECT a.ymd_140 AS ymd, a.custcd_140 AS custcd, c.sangho_030 AS sangho, " +
            "        a.cash_140 AS cash, a.card_140 AS card, a.bank_140 AS bank, a.halin_140 AS halin, " +
            "        CAST(0 AS numeric(18,0)) AS bill, a.memo_140 AS memo " +
            " FROM CAR140 a INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_140 " +
            " WHERE a.saup_140=@S AND a.ymd_140 BETWEEN @ST AND @ED " + fBuse + fCar + fCust140 + ") " +
            " UNION ALL " +
            "(SELECT a.ymd_150 AS ymd, a.custcd_150 AS custcd, c.sangho_030 AS sangho, " +
            "        CAST(0 AS numeric(18,0)) AS cash, CAST(0 AS numeric(18,0)) AS card, CAST(0 AS numeric(18,0)) AS bank, " +
            "        CAST(0 AS numeric(18,0)) AS halin, a.kum_150 AS bill, a.memo_150 AS memo " +
            " FROM CAR150 a INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_150 " +
            " WHERE a.saup_150=@S AND a.ymd_150 BETWEEN @ST AND @ED AND a.gbkum_150='입금' " + fBuse + fCar + fCust150 + ") " +
            " ORDER BY ymd");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<CarReceiptLedgerRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, BUSE = q.Buse, CAR = q.Car, C = q.CustCd });
        return rows.AsList();
    }

    public IReadOnlyList<CarReceiptLedgerRow> GetReceiptLedger(LedgerQuery q) =>
        Task.Run(() => GetReceiptLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Per-customer totals for one product; JpCd is required, as in GetByProductAsync.
    /// SUM(totqty_120) is returned under the name eaqty_120 so it binds to that property. Grouping
    /// by cnt_020 and gubun_120 as well can split one customer into several rows, one per gubun.
    /// </summary>
    public async Task<IReadOnlyList<SingleItemSaleRow>> GetSingleItemSummaryAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append(
            "SELECT a.custcd_120, c.sangho_030, j.cnt_020, " +
            "       SUM(a.totqty_120) AS eaqty_120, SUM(a.amt_120) AS amt_120, " +
            "       SUM(a.vat_120) AS vat_120, SUM(a.hap_120) AS hap_120, a.gubun_120 " +
            "  FROM CAR120 a INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = a.custcd_120 " +
            " WHERE a.saup_120 = @S AND a.ymd_120 BETWEEN @ST AND @ED AND a.jpcd_120 = @JP ");
        if (!string.IsNullOrEmpty(q.Buse))  sb.Append(" AND c.buse_030 = @BUSE ");
        if (!string.IsNullOrEmpty(q.Car))   sb.Append(" AND c.car_030 = @CAR ");
        sb.Append(" GROUP BY a.custcd_120, c.sangho_030, j.cnt_020, a.gubun_120 ORDER BY c.sangho_030");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SingleItemSaleRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, JP = q.JpCd, BUSE = q.Buse, CAR = q.Car });
        return rows.AsList();
    }

    public IReadOnlyList<SingleItemSaleRow> GetSingleItemSummary(LedgerQuery q) =>
        Task.Run(() => GetSingleItemSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Purchase and sales totals per product in one result. The sales branch reads CAR120 with the
    /// product and customer masters, and the purchase branch reads CAR110 with the product master.
    /// The outer query adds both into ibqty/ibhap and slqty/slhap.
    /// </summary>
    public async Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryAsync(LedgerQuery q)
    {
        // Sales-side filters. All six optional conditions apply here, including Buse, Car and
        // VatGb, whose columns exist only in this branch.
        string fS = "";
        if (!string.IsNullOrEmpty(q.CustCd))  fS += " AND custcd_020=@C ";
        if (!string.IsNullOrEmpty(q.JpCd))    fS += " AND jpcd_120=@JP ";
        if (!string.IsNullOrEmpty(q.Buse))    fS += " AND buse_030=@BUSE ";
        if (!string.IsNullOrEmpty(q.Car))     fS += " AND car_030=@CAR ";
        if (!string.IsNullOrEmpty(q.Orgb))    fS += " AND orgb_020=@OR ";
        if (!string.IsNullOrEmpty(q.VatGb))   fS += " AND vatgb_120=@VAT ";

        // Purchase-side filters cover only customer, product and orgb. Buse, Car and VatGb
        // therefore narrow the sales columns but leave the purchase totals for the same product
        // unchanged.
        string fI = "";
        if (!string.IsNullOrEmpty(q.CustCd))  fI += " AND custcd_020=@C ";
        if (!string.IsNullOrEmpty(q.JpCd))    fI += " AND jpcd_110=@JP ";
        if (!string.IsNullOrEmpty(q.Orgb))    fI += " AND orgb_020=@OR ";

        var sb = new System.Text.StringBuilder();
        // Both branches use comma joins with the join conditions in WHERE, so each appended AND
        // fragment attaches to that WHERE clause. The zero placeholders keep both branch shapes
        // equal for UNION ALL.
        sb.Append(
            "SELECT jpcd, jpnm, unit, SUM(ibqty) AS ibqty, SUM(ibhap) AS ibhap, SUM(slqty) AS slqty, SUM(slhap) AS slhap " +
            " FROM ( " +
            "   SELECT jpcd_120 AS jpcd, jpnm_020 AS jpnm, unit_020 AS unit, cnt_020 AS cnt, " +
            "     0 AS ibqty, 0 AS ibhap, totqty_120 AS slqty, hap_120 AS slhap " +
            "   FROM CAR120, WJ020, CAR030 " +
            "   WHERE saup_120=@S AND saup_030=@S AND ymd_120 BETWEEN @ST AND @ED " +
            "     AND jpcd_120=jpcd_020 AND custcd_120=custcd_030 " + fS);
        sb.Append(
            "   UNION ALL " +
            "   SELECT jpcd_110 AS jpcd, jpnm_020 AS jpnm, unit_020 AS unit, cnt_020 AS cnt, " +
            "     totqty_110 AS ibqty, hap_110 AS ibhap, 0 AS slqty, 0 AS slhap " +
            "   FROM CAR110, WJ020 " +
            "   WHERE saup_110=@S AND ymd_110 BETWEEN @ST AND @ED AND jpcd_110=jpcd_020 " + fI);
        // The query also groups by cnt, which is not selected. Rows are ordered by purchase
        // quantity, largest first, so products with no purchase in the range have ibqty 0 and come
        // after those with positive purchase quantities.
        sb.Append(" ) AA GROUP BY jpcd, jpnm, unit, cnt ORDER BY SUM(ibqty) DESC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<ProductBuySaleRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, JP = q.JpCd, BUSE = q.Buse, CAR = q.Car, OR = q.Orgb, VAT = q.VatGb });
        return rows.AsList();
    }

    public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummary(LedgerQuery q) =>
        Task.Run(() => GetProductBuySaleSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Four-month matrix per customer, with Ym3, Ym2, Ym1 and Ym0 bound as J3, J2, J1 and DA. The
    /// sales columns m3 to dang skip day '00' rows, while the mi columns include them. A month's mi
    /// figure therefore adds that month's '00' row to its sales less payments and discount.
    /// </summary>
    public async Task<IReadOnlyList<Sale016Row>> GetQuarterlyAsync(LedgerQuery q)
    {
        string fB = !string.IsNullOrEmpty(q.Buse) ? " AND c.buse_030=@BUSE " : "";
        string fC = !string.IsNullOrEmpty(q.CustCd) ? " AND c.custcd_030=@CUST " : "";
        var sb = new System.Text.StringBuilder();
        // The month test sits in the join condition of an inner join. Customers with no CAR320 row
        // in any of the four months are missing from the result rather than shown with zeros.
        sb.Append(@"SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J3 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN (t.slhap_320+t.slbphap_320) ELSE 0 END) AS m3,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J2 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN (t.slhap_320+t.slbphap_320) ELSE 0 END) AS m2,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J1 AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN (t.slhap_320+t.slbphap_320) ELSE 0 END) AS m1,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@DA AND SUBSTRING(t.ymd_320,7,2)<>'00' THEN (t.slhap_320+t.slbphap_320) ELSE 0 END) AS dang,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J3 THEN (t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320) ELSE 0 END) AS mi3,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J2 THEN (t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320) ELSE 0 END) AS mi2,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@J1 THEN (t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320) ELSE 0 END) AS mi1,
 SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6)=@DA THEN (t.slhap_320+t.slbphap_320-t.slcash_320-t.slcard_320-t.slbank_320-t.slbill_320-t.slhalin_320) ELSE 0 END) AS midang
 FROM CAR030 c INNER JOIN CAR320 t ON t.saup_320=@S AND t.custcd_320=c.custcd_030
   AND SUBSTRING(t.ymd_320,1,6) IN (@J3,@J2,@J1,@DA)
 WHERE c.saup_030=@S AND c.custgb_030 IN ('매출처','매출입') " + fB + fC + @"
 GROUP BY c.custcd_030, c.sangho_030 ORDER BY c.custcd_030");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<Sale016Row>(sb.ToString(),
            new { S = q.Saup, J3 = q.Ym3, J2 = q.Ym2, J1 = q.Ym1, DA = q.Ym0, BUSE = q.Buse, CUST = q.CustCd });
        return rows.AsList();
    }

    public IReadOnlyList<Sale016Row> GetQuarterly(LedgerQuery q) =>
        Task.Run(() => GetQuarterlyAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Three-month matrix per customer of taxable and other sales plus card and bank payments.
    /// Month Ym2 fills the _one columns, Ym1 the _two columns and Ym0 the _three columns.
    /// </summary>
    public async Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q)
    {
        string fCust    = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_120=@C " : "";
        string fCust140 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_140=@C " : "";
        string fBuse    = !string.IsNullOrEmpty(q.Buse)  ? " AND buse_030=@BUSE " : "";

        // slots and ymArgs are paired by index. The loop adds one CAR120 part and one CAR140 part
        // per month, six SELECTs in all. Each emits all twelve columns, with zeros outside its own
        // slot.
        var slots  = new[] { "one", "two", "three" };
        var ymArgs = new[] { "@M2", "@M1", "@M0" };
        var parts  = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            parts.Add(BuildTaxPart(slots[i], ymArgs[i], fCust, fBuse));
            parts.Add(BuildCardPart(slots[i], ymArgs[i], fCust140, fBuse));
        }

        var sql = new System.Text.StringBuilder();
        // The outer SUMs fold the six parts into one row per customer. Example: a customer with
        // 300 of '과세' sales in Ym1 and a 50 card payment in Ym0 gets vat_two 300 and card_three
        // 50, with zero elsewhere.
        sql.Append(@"SELECT custcd_120 AS custcd, sangho_030 AS sangho,
       SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one,
       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two,
       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three
 FROM ( " + string.Join(" UNION ALL ", parts) + @" ) AA
 GROUP BY custcd_120, sangho_030 ORDER BY custcd_120");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<TaxExemptSalesSummaryRow>(sql.ToString(),
            new { S = q.Saup, M2 = q.Ym2, M1 = q.Ym1, M0 = q.Ym0, C = q.CustCd, BUSE = q.Buse });
        return rows.AsList();
    }

    public IReadOnlyList<TaxExemptSalesSummaryRow> GetTaxExemptSummary(LedgerQuery q) =>
        Task.Run(() => GetTaxExemptSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P249 보고서 — 거래처별 월별 매출 합계(월별 피벗)
    public async Task<IReadOnlyList<AnnualSaleRow>> GetAnnualAsync(LedgerQuery q)
    {
        // QtyMode switches the summed column between quantity and the hap amount. Either way it is
        // aliased qty, so AnnualSaleRow binds it.
        string amount = q.QtyMode ? "SUM(t.totqty_120)" : "SUM(t.hap_120)";
        var sql = new System.Text.StringBuilder();
        // StartYmd and EndYmd are compared with the six-character month prefix. Year-month values
        // such as 202401 and 202412 therefore select whole months.
        sql.Append(
            "SELECT SUBSTRING(t.ymd_120,1,6) AS ym, RTRIM(t.custcd_120) AS cust, RTRIM(j.sangho_030) AS nm, " +
            "       " + amount + " AS qty " +
            "  FROM CAR120 t INNER JOIN CAR030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_120 " +
            " WHERE t.saup_120 = @S AND SUBSTRING(t.ymd_120,1,6) BETWEEN @M1 AND @M12 ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append(" AND t.custcd_120 = @C ");
        sql.Append(" GROUP BY SUBSTRING(t.ymd_120,1,6), t.custcd_120, j.sangho_030 " +
                    " ORDER BY j.sangho_030, SUBSTRING(t.ymd_120,1,6)");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // commandTimeout is in seconds. 300 gives this report, and the other yearly ones that pass
        // it, far more time than the command default.
        var r = await cn.QueryAsync<AnnualSaleRow>(sql.ToString(), new { S = q.Saup, M1 = q.StartYmd, M12 = q.EndYmd, C = q.CustCd }, commandTimeout: 300);
        return r.AsList();
    }

    public IReadOnlyList<AnnualSaleRow> GetAnnual(LedgerQuery q) =>
        Task.Run(() => GetAnnualAsync(q)).GetAwaiter().GetResult();

    // 원P238/원P235 — 연간 월별 매출·수금·정상미수 합계
    // sl = SUM(slhap_320 + slbphap_320) / su = SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320)
    // misu = SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320)
    public async Task<IReadOnlyList<AnnualSaleAmtRow>> GetAnnualAmountAsync(LedgerQuery q)
    {
        // custIn limits every row to customers of the two sales types, narrowed further by Buse
        // when it is given. It is a subquery on CAR030 because neither query here joins that
        // table.
        string custIn = " AND custcd_320 IN (SELECT custcd_030 FROM CAR030 WHERE saup_030 = @S AND (custgb_030 = '매출처' OR custgb_030 = '매출입') " + (!string.IsNullOrEmpty(q.Buse) ? " AND buse_030 = @B " : "") + ") ";
        string custEq = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_320 = @C " : "";
        // StartYmd and EndYmd are year-months here and are widened to dates. For 202401 to 202412,
        // ST is 20240101, ST0 is 20240100 and ED is 20241231. ST0 starts one step lower so the
        // misu query also takes the first month's day '00' row.
        var prm = new { S = q.Saup, B = q.Buse, C = q.CustCd, ST = q.StartYmd + "01", ST0 = q.StartYmd + "00", ED = q.EndYmd + "31" };

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Sales and collections per month, from period rows only, meaning rows whose day digits
        // are not '00'.
        var sl = await cn.QueryAsync<(string ym, decimal? sl, decimal? su)>(
            "SELECT SUBSTRING(ymd_320,1,6) AS ym, " +
            "       SUM(slhap_320 + slbphap_320) AS sl, " +
            "       SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320) AS su " +
            "  FROM CAR320 WHERE saup_320 = @S AND ymd_320 BETWEEN @ST AND @ED AND SUBSTRING(ymd_320,7,2) <> '00' " + custEq + custIn +
            " GROUP BY SUBSTRING(ymd_320,1,6)", prm, commandTimeout: 300);
        // Receivable per month. It includes day '00' rows, since it starts at ST0 and has no day
        // filter.
        var misu = await cn.QueryAsync<(string ym, decimal? misu)>(
            "SELECT SUBSTRING(ymd_320,1,6) AS ym, " +
            "       SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) AS misu " +
            "  FROM CAR320 WHERE saup_320 = @S AND ymd_320 BETWEEN @ST0 AND @ED " + custEq + custIn +
            " GROUP BY SUBSTRING(ymd_320,1,6)", prm, commandTimeout: 300);

        // Merges the two result sets on the trimmed month key. The first set creates entries and
        // sets sl and su; the second adds misu and creates an entry if a month had only '00' rows.
        // A month missing from one query keeps nulls for that query's fields. Ordinal ordering of
        // fixed-width yyyyMM strings is chronological.
        var map = new Dictionary<string, AnnualSaleAmtRow>();
        foreach (var x in sl) { string k = (x.ym ?? "").Trim(); if (!map.TryGetValue(k, out var r)) { r = new AnnualSaleAmtRow { ym = k }; map[k] = r; } r.sl = x.sl; r.su = x.su; }
        foreach (var x in misu) { string k = (x.ym ?? "").Trim(); if (!map.TryGetValue(k, out var r)) { r = new AnnualSaleAmtRow { ym = k }; map[k] = r; } r.misu = x.misu; }
        return map.Values.OrderBy(x => x.ym, StringComparer.Ordinal).ToList();
    }

    public IReadOnlyList<AnnualSaleAmtRow> GetAnnualAmount(LedgerQuery q) =>
        Task.Run(() => GetAnnualAmountAsync(q)).GetAwaiter().GetResult();

    // 원P239 — 월별 매출액/매입액 요약 (최근 N개월, ym ASC)
    public async Task<IReadOnlyList<AnnualSalePurchaseRow>> GetAnnualSalePurchaseAsync(LedgerQuery q)
    {
        // A TopN of zero or less falls back to twelve months.
        int n = q.TopN > 0 ? q.TopN : 12;
        // The inner TOP (@N), in descending month order, picks the latest N months at or before
        // EndYmd's month, and the outer query re-sorts them oldest first. Only months that have
        // rows appear, so gaps are not filled. With TopN 0 and EndYmd 202406 the result holds at
        // most 202307 to 202406. ISNULL lets a null amount count as zero instead of nulling that
        // row's whole term.
        const string sql =
@"SELECT ym AS ym, sl, ib FROM (
   SELECT TOP (@N) SUBSTRING(ymd_320,1,6) AS ym,
          SUM(ISNULL(slhap_320,0) + ISNULL(slbphap_320,0)) AS sl,
          SUM(ISNULL(ibhap_320,0) + ISNULL(ibbphap_320,0)) AS ib
     FROM CAR320
    WHERE saup_320 = @S AND SUBSTRING(ymd_320,1,6) <= @ACYM AND SUBSTRING(ymd_320,7,2) <> '00'
    GROUP BY SUBSTRING(ymd_320,1,6)
    ORDER BY SUBSTRING(ymd_320,1,6) DESC
) bb ORDER BY ym ASC";
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<AnnualSalePurchaseRow>(sql, new { N = n, S = q.Saup, ACYM = q.EndYmd }, commandTimeout: 300);
        return rows.AsList();
    }

    public IReadOnlyList<AnnualSalePurchaseRow> GetAnnualSalePurchase(LedgerQuery q) =>
        Task.Run(() => GetAnnualSalePurchaseAsync(q)).GetAwaiter().GetResult();

    // 원P244 — 분류별 매출/매입/원가/이익 합계
    // SortLevel: 1=대분류(CAR120_VIEW_SORTSUM), 2=중분류(CAR120_VIEW_SORTSUM1), 그 외=소분류(CAR120_VIEW_SORTSUM2)
    public async Task<IReadOnlyList<SortSumRow>> GetSortSumAsync(LedgerQuery q)
    {
        // Only these three fixed view names can reach the FROM clause. Any SortLevel other than 1
        // or 2 falls to the third.
        string view = q.SortLevel == 1 ? "CAR120_VIEW_SORTSUM" : (q.SortLevel == 2 ? "CAR120_VIEW_SORTSUM1" : "CAR120_VIEW_SORTSUM2");
        var sql = new System.Text.StringBuilder();
        sql.Append(
            "SELECT RTRIM(name) AS nm, RTRIM(name1) AS nm1, RTRIM(name2) AS nm2, " +
            "       SUM(slhap) AS slhap, SUM(ibhap) AS ibhap, SUM(wonhap) AS wonhap, SUM(prohap) AS prohap " +
            "  FROM " + view + " WHERE saup = @S AND ymd = @YM ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append(" AND sort1 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append(" AND sort2 = @S2 ");
        sql.Append(" GROUP BY name, name1, name2 ORDER BY name, name1, name2");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SortSumRow>(sql.ToString(), new { S = q.Saup, YM = q.Ym, S1 = q.Sort1, S2 = q.Sort2 }, commandTimeout: 300);
        return rows.AsList();
    }

    public IReadOnlyList<SortSumRow> GetSortSum(LedgerQuery q) =>
        Task.Run(() => GetSortSumAsync(q)).GetAwaiter().GetResult();

    // 원P248 — 분류별 수량/판매액 합계 (STEP 보고서)
    // SortLevel: 2=중분류(sort1+sort2 그룹 + CAR010 gubun='2' 조인), 그 외=대분류(sort1만 그룹)
    public async Task<IReadOnlyList<CarSortQtyAmtRow>> GetSortQtyAmtAsync(LedgerQuery q)
    {
        // Both branches return the same five columns so one row type serves them. The sort1-only
        // branch fills s2 with an empty string.
        bool isMedium = q.SortLevel == 2;

        var sql = new System.Text.StringBuilder();
        if (isMedium)
        {
            sql.Append("SELECT j.sort1_020 AS s1, j.sort2_020 AS s2, ISNULL(c.name_010,'') AS sortnm, ");
            sql.Append("       SUM(a.totqty_120) AS qty, SUM(a.amt_120) AS amt ");
            sql.Append("  FROM CAR120 a INNER JOIN CAR020 j ON j.saup_020=a.saup_120 AND j.jpcd_020=a.jpcd_120 ");
            // The LEFT JOIN keeps groups whose code has no CAR010 name row, and ISNULL turns the
            // missing name into an empty string. name_010 is in the GROUP BY so it can be
            // selected.
            sql.Append("  LEFT JOIN CAR010 c ON c.saup_010=j.saup_020 AND c.gubun_010='2' AND c.code_010=j.sort2_020 ");
            sql.Append(" WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED ");
            sql.Append(" GROUP BY j.sort1_020, j.sort2_020, c.name_010 ORDER BY j.sort1_020, j.sort2_020");
        }
        else
        {
            sql.Append("SELECT j.sort1_020 AS s1, '' AS s2, ISNULL(c.name_010,'') AS sortnm, ");
            sql.Append("       SUM(a.totqty_120) AS qty, SUM(a.amt_120) AS amt ");
            sql.Append("  FROM CAR120 a INNER JOIN CAR020 j ON j.saup_020=a.saup_120 AND j.jpcd_020=a.jpcd_120 ");
            sql.Append("  LEFT JOIN CAR010 c ON c.saup_010=j.saup_020 AND c.gubun_010='1' AND c.code_010=j.sort1_020 ");
            sql.Append(" WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED ");
            sql.Append(" GROUP BY j.sort1_020, c.name_010 ORDER BY j.sort1_020");
        }

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<CarSortQtyAmtRow>(sql.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd }, commandTimeout: 300);
        return rows.AsList();
    }

    public IReadOnlyList<CarSortQtyAmtRow> GetSortQtyAmt(LedgerQuery q) =>
        Task.Run(() => GetSortQtyAmtAsync(q)).GetAwaiter().GetResult();

    // 원P237 — 제품별 연간 월별 계산표
    public async Task<IReadOnlyList<AnnualSaleRow>> GetAnnualByProductAsync(LedgerQuery q)
    {
        // Same shape as GetAnnualAsync but keyed by product. The product code is returned as cust
        // and the product name as nm, so AnnualSaleRow serves both reports. CustCd and JpCd are
        // optional filters, and the month bounds follow the same year-month comparison.
        string amount = q.QtyMode ? "SUM(t.totqty_120)" : "SUM(t.hap_120)";
        var sql = new System.Text.StringBuilder();
        sql.Append(
            "SELECT SUBSTRING(t.ymd_120,1,6) AS ym, RTRIM(t.jpcd_120) AS cust, RTRIM(j.jpnm_020) AS nm, " +
            "       " + amount + " AS qty " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            " WHERE t.saup_120 = @S AND SUBSTRING(t.ymd_120,1,6) BETWEEN @M1 AND @M12 ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd))   sql.Append(" AND t.jpcd_120 = @J ");
        sql.Append(" GROUP BY SUBSTRING(t.ymd_120,1,6), t.jpcd_120, j.jpnm_020, j.cnt_020 " +
                    " ORDER BY j.jpnm_020, SUBSTRING(t.ymd_120,1,6)");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<AnnualSaleRow>(sql.ToString(), new { S = q.Saup, M1 = q.StartYmd, M12 = q.EndYmd, C = q.CustCd, J = q.JpCd }, commandTimeout: 300);
        return r.AsList();
    }

    public IReadOnlyList<AnnualSaleRow> GetAnnualByProduct(LedgerQuery q) =>
        Task.Run(() => GetAnnualByProductAsync(q)).GetAwaiter().GetResult();

    // 원P253 — 분기별 면세매출 집계표
    public async Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptSummaryAsync(LedgerQuery q)
    {
        // Filters shared by the three CAR325 parts. buse_030 is unqualified and refers to CAR030,
        // which each part joins.
        string custF = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_325 = @C " : "";
        string buseF = !string.IsNullOrEmpty(q.Buse) ? " AND buse_030 = @BUSE " : "";

        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT custcd, sangho, SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sql.Append("       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sql.Append("       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sql.Append(" FROM ( ");
        // The parts for Ym2, Ym1 and Ym0 fill the _one, _two and _three columns, and the outer SUM
        // folds them into one row per customer. Each part names its key columns custcd and sangho
        // to match the outer GROUP BY.
        sql.Append(BuildQTaxPart("one", "@M2", custF, buseF) + " UNION ALL " + BuildQTaxPart("two", "@M1", custF, buseF) + " UNION ALL " + BuildQTaxPart("three", "@M0", custF, buseF));
        sql.Append(" ) AA GROUP BY custcd, sangho ORDER BY custcd");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<TaxExemptSalesSummaryRow>(sql.ToString(),
            new { S = q.Saup, M2 = q.Ym2, M1 = q.Ym1, M0 = q.Ym0, C = q.CustCd, BUSE = q.Buse });
        return rows.AsList();
    }

    public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptSummary(LedgerQuery q) =>
        Task.Run(() => GetQuarterlyTaxExemptSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P255 — 일자별 판매내역(전일재고정산)
    public async Task<CarSale001Result> GetDailyReportAsync(LedgerQuery q)
    {
        // G is StartYmd and A is EndYmd. CustCd is always matched with = @C, so the report covers
        // one customer, and a null CustCd yields empty details and zero sums.
        var prm = new { S = q.Saup, G = q.StartYmd, A = q.EndYmd, C = q.CustCd };
        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // Balance before day A, from rows dated G up to the day before A. It takes sales plus bp
        // sales less cash, bill and discount, then subtracts the purchase side net of its own
        // cash, bill and discount. Card and bank amounts are not part of this expression. ISNULL
        // returns 0 when no row matches.
        decimal ipwol = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 + slbphap_320 - slcash_320 - slbill_320 - slhalin_320" +
            "              - ibhap_320 - ibbphap_320 + ibcash_320 + ibbill_320 + ibhalin_320), 0) FROM CAR320 " +
            "WHERE saup_320=@S AND ymd_320>=@G AND ymd_320<@A AND custcd_320=@C", prm)).GetValueOrDefault();

        // Item lines of the single day A, in slip and sequence order. Product data comes from
        // WJ020 through an inner join.
        var details = await cn.QueryAsync<Sale001DetailRow>(
            "SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, " +
            "       t.eaqty_120 AS eaqty, t.sleaga_120 AS sleaga, t.amt_120 AS amt, t.vat_120 AS vat, " +
            "       t.hap_120 AS hap, t.gubun_120 AS gubun, t.vatgb_120 AS vatgb, t.memo_120 AS memo " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            " WHERE t.saup_120=@S AND t.ymd_120=@A AND t.custcd_120=@C ORDER BY t.junno_120, t.seq_120 ASC", prm);

        // Totals for day A. Because of the GROUP BY, a day without rows returns no row at all, so
        // the null result is replaced by an empty CarSale001HapRow. ibgum is cash plus bill, and
        // dache nets the purchase side.
        var daySum = await cn.QueryFirstOrDefaultAsync<CarSale001HapRow>(
            "SELECT SUM(slamt_320) AS slamt, SUM(slvat_320) AS slvat, SUM(slhap_320) AS slhap, SUM(slbphap_320) AS bphap, " +
            "       SUM(slbpamt_320) AS slbpamt, SUM(slbpvat_320) AS slbpvat, " +
            "       SUM(slcash_320 + slbill_320) AS ibgum, SUM(slhalin_320) AS halin, " +
            "       SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibbill_320 - ibhalin_320) AS dache " +
            "  FROM CAR320 WHERE saup_320=@S AND ymd_320=@A AND custcd_320=@C GROUP BY custcd_320", prm) ?? new CarSale001HapRow();

        // Value of the rows dated exactly G: sales total less purchase total, or 0 when there are
        // none.
        decimal wolIp = (await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(slhap_320 - ibhap_320), 0) FROM CAR320 " +
            "WHERE saup_320=@S AND ymd_320=@G AND custcd_320=@C", prm)).GetValueOrDefault();

        // Totals from after G through A, grouped by month prefix. When G and A fall in the same
        // month there is one group. Otherwise one row per month is returned and
        // QueryFirstOrDefault keeps the first.
        var monSum = await cn.QueryFirstOrDefaultAsync<CarSale001HapRow>(
            "SELECT SUM(slamt_320) AS slamt, SUM(slvat_320) AS slvat, SUM(slhap_320) AS slhap, SUM(slbphap_320) AS bphap, " +
            "       SUM(slbpamt_320) AS slbpamt, SUM(slbpvat_320) AS slbpvat, " +
            "       SUM(slcash_320 + slbill_320) AS ibgum, SUM(slhalin_320) AS halin, " +
            "       SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibbill_320 - ibhalin_320) AS dache " +
            "  FROM CAR320 WHERE saup_320=@S AND ymd_320>@G AND ymd_320<=@A AND custcd_320=@C GROUP BY SUBSTRING(ymd_320,1,6)", prm) ?? new CarSale001HapRow();

        return new CarSale001Result { Details = details.AsList(), Ipwol = ipwol, DaySum = daySum, WolIp = wolIp, MonSum = monSum };
    }

    public CarSale001Result GetDailyReport(LedgerQuery q) =>
        Task.Run(() => GetDailyReportAsync(q)).GetAwaiter().GetResult();

    // 원P250 — 판매수불이력(제품별 거래처별 판매수불 이력)
    public async Task<IReadOnlyList<Sale029Row>> GetDistributionHistoryAsync(LedgerQuery q)
    {
        // One row per CAR120 line, with customer details. ISNULL turns missing customer fields
        // into empty strings, custupte is always empty, and addr joins the two address columns
        // with one space. kg_020 and totqty_120 keep their own names for binding.
        var sb = new System.Text.StringBuilder();
        sb.Append(
            "SELECT t.ymd_120 AS ymd, ISNULL(c.custtype_030,'') AS custtype, ISNULL(c.taxno_030,'') AS taxno, " +
            "       '' AS custupte, ISNULL(c.sangho_030,'') AS sangho, ISNULL(c.zip1_030,'') AS zip1, " +
            "       ISNULL(c.addr11_030,'') + ' ' + ISNULL(c.addr12_030,'') AS addr, ISNULL(c.name_030,'') AS repname, " +
            "       ISNULL(c.telno1_030,'') AS telno1, ISNULL(c.telno2_030,'') AS telno2, j.kg_020, t.totqty_120 " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 " +
            " WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ");
        // CustCd and JpCd are both optional; with neither set, every line in the range is listed.
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_120 = @J ");
        sb.Append(" ORDER BY t.ymd_120 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<Sale029Row>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, J = q.JpCd });
        return r.AsList();
    }

    public IReadOnlyList<Sale029Row> GetDistributionHistory(LedgerQuery q) =>
        Task.Run(() => GetDistributionHistoryAsync(q)).GetAwaiter().GetResult();

    // 원P252 — 판매수불이력(2) : 거래수량만 표시하고 거래금액/적요는 생략
    public async Task<IReadOnlyList<Sale030Row>> GetDistributionHistory2Async(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        // Same source and filters as GetDistributionHistoryAsync, but without the representative
        // name and weight. It adds gubun_120, blanked when null.
        sb.Append(
            "SELECT t.ymd_120 AS ymd, ISNULL(c.custtype_030,'') AS custtype, '' AS custupte, " +
            "       ISNULL(c.taxno_030,'') AS taxno, ISNULL(c.sangho_030,'') AS sangho, ISNULL(c.zip1_030,'') AS zip1, " +
            "       ISNULL(c.addr11_030,'') + ' ' + ISNULL(c.addr12_030,'') AS addr, " +
            "       ISNULL(c.telno1_030,'') AS telno1, ISNULL(c.telno2_030,'') AS telno2, ISNULL(t.gubun_120,'') AS gubun_120, t.totqty_120 " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 " +
            " WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120 = @C ");
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_120 = @J ");
        sb.Append(" ORDER BY t.ymd_120 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<Sale030Row>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, J = q.JpCd });
        return r.AsList();
    }

    public IReadOnlyList<Sale030Row> GetDistributionHistory2(LedgerQuery q) =>
        Task.Run(() => GetDistributionHistory2Async(q)).GetAwaiter().GetResult();

    // 원P257 — 일자별 매출내역(2) — 변경전/변경후 기표 대조 (CAR1204 = CAR120 스냅샷)
    public async Task<IReadOnlyList<CarChangeLedgerRow>> GetChangeLedgerAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        // Reads CAR1204 with both the earlier quantity and price columns (boxqty1, eaqty1,
        // slboxga1, sleaga1) and the current ones. It also returns newseq and the
        // sys_insert/sys_user audit columns, so each line shows both sets of values side by side.
        sb.Append(
            "SELECT a.ymd_120 AS ymd, a.custcd_120 AS custcd, c.sangho_030 AS sangho, " +
            "       a.junno_120 AS junno, a.newseq_120 AS newseq, a.seq_120 AS seq, " +
            "       a.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, " +
            "       a.boxqty1_120 AS boxqty1, a.eaqty1_120 AS eaqty1, a.boxqty_120 AS boxqty, a.eaqty_120 AS eaqty, " +
            "       a.slboxga1_120 AS slboxga1, a.sleaga1_120 AS sleaga1, a.slboxga_120 AS slboxga, a.sleaga_120 AS sleaga, " +
            "       a.amt_120 AS amt, a.vat_120 AS vat, a.hap_120 AS hap, " +
            "       a.gubun_120 AS gubun, a.vatgb_120 AS vatgb, a.memo_120 AS memo, " +
            "       a.sys_insert AS time, a.sys_user AS sacd " +
            "  FROM CAR1204 a INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = a.custcd_120 " +
            " WHERE a.saup_120 = @S AND a.ymd_120 BETWEEN @ST AND @ED ");
        // A non-empty CustCd turns on a customer range from CustCd to CustCdEnd, both ends
        // inclusive. If CustCdEnd is null, the upper bound compares with NULL and no row passes.
        if (!string.IsNullOrEmpty(q.CustCd))  sb.Append(" AND a.custcd_120 >= @SC AND a.custcd_120 <= @EC ");
        if (!string.IsNullOrEmpty(q.Buse))    sb.Append(" AND c.buse_030 = @BUSE ");
        if (!string.IsNullOrEmpty(q.Center))  sb.Append(" AND a.center_120 = @CENTER ");
        if (!string.IsNullOrEmpty(q.VatGb))   sb.Append(" AND a.vatgb_120 = @VAT ");
        sb.Append(" ORDER BY a.ymd_120, a.custcd_120, a.junno_120, a.seq_120");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<CarChangeLedgerRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, SC = q.CustCd, EC = q.CustCdEnd,
            BUSE = q.Buse, CENTER = q.Center, VAT = q.VatGb,
        });
        return r.AsList();
    }

    public IReadOnlyList<CarChangeLedgerRow> GetChangeLedger(LedgerQuery q) =>
        Task.Run(() => GetChangeLedgerAsync(q)).GetAwaiter().GetResult();

    // 원P260 — 대금 결제 현황 (거래처별 매출/수금/미수/이익)
    public async Task<IReadOnlyList<CarProfitSummaryRow>> GetProfitSummaryAsync(LedgerQuery q)
    {
        // Reads CAR320_VIEW_SALESUM, whose column names have no suffix, so the Buse fragment uses
        // buse rather than buse_030.
        string gi = Gi(q.StartYmd);
        string fB = !string.IsNullOrEmpty(q.Buse) ? " AND buse=@BUSE " : "";

        var sql = new System.Text.StringBuilder();
        // The first branch nets every row from gi up to before StartYmd into junmisu, card and
        // bank included. The second takes period rows with cash folded together with card and
        // bank. Outer totals: profit = hap + bphap - wonhap, and hunmisu = junmisu + hap + bphap -
        // cash - bill - halin. Example: junmisu 1,000, hap 600, bphap 0, cash 400, bill 0, halin 0
        // and wonhap 450 give profit 150 and hunmisu 1,200.
        sql.Append(
            "SELECT aa.custcd AS custcd, aa.sangho AS sangho, " +
            "  SUM(aa.junmisu) AS junmisu, SUM(aa.hap) AS hap, SUM(aa.bphap) AS bphap, " +
            "  SUM(aa.cash) AS cash, SUM(aa.bill) AS bill, SUM(aa.halin) AS halin, SUM(aa.wonhap) AS wonhap, " +
            "  SUM(aa.hap + aa.bphap - aa.wonhap) AS profit, " +
            "  SUM(aa.junmisu + aa.hap + aa.bphap - aa.cash - aa.bill - aa.halin) AS hunmisu " +
            " FROM ( " +
            "   SELECT custcd, sangho, (junmisu + hap + bphap - cash - slcard - slbank - bill - halin) AS junmisu, " +
            "     0 AS hap, 0 AS bphap, 0 AS cash, 0 AS bill, 0 AS halin, 0 AS wonhap " +
            "   FROM CAR320_VIEW_SALESUM WHERE saup=@S AND ymd>=@GI AND ymd<@ST " + fB);
        sql.Append(
            "   UNION ALL " +
            "   SELECT custcd, sangho, 0 AS junmisu, hap, bphap, (cash + slcard + slbank) AS cash, bill, halin, wonhap " +
            "   FROM CAR320_VIEW_SALESUM WHERE saup=@S AND ymd BETWEEN @ST AND @ED AND SUBSTRING(ymd,7,2)<>'00' " + fB);
        sql.Append(" ) aa GROUP BY aa.custcd, aa.sangho ORDER BY aa.custcd");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<CarProfitSummaryRow>(sql.ToString(),
            new { S = q.Saup, GI = gi, ST = q.StartYmd, ED = q.EndYmd, BUSE = q.Buse }, commandTimeout: 300);
        return rows.AsList();
    }

    public IReadOnlyList<CarProfitSummaryRow> GetProfitSummary(LedgerQuery q) =>
        Task.Run(() => GetProfitSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P263 — 이익금 계산서 (거래처별 명세, 전체)
    public async Task<IReadOnlyList<SalesRow>> GetProfitLinesAsync(LedgerQuery q)
    {
        // ProfitLineSelect writes the SELECT, FROM and joins, so the WHERE clause must be appended
        // right after it and before any filter fragment.
        var sb = new System.Text.StringBuilder();
        ProfitLineSelect(sb);
        sb.Append(" WHERE t.saup_120=@S AND t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120=@C ");
        if (!string.IsNullOrEmpty(q.Buse))   sb.Append(" AND c.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car))    sb.Append(" AND c.car_030=@CAR ");
        if (!string.IsNullOrEmpty(q.VatGb))  sb.Append(" AND t.vatgb_120=@VAT ");
        // Lines are ordered by slip number and sequence only, without the date.
        sb.Append(" ORDER BY t.junno_120, t.seq_120");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<SalesRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, BUSE = q.Buse, CAR = q.Car, VAT = q.VatGb });
        return r.AsList();
    }

    public IReadOnlyList<SalesRow> GetProfitLines(LedgerQuery q) =>
        Task.Run(() => GetProfitLinesAsync(q)).GetAwaiter().GetResult();

    // 원P264 — 이익금 계산서 (원P263 계산 제품별)
    public async Task<IReadOnlyList<SalesRow>> GetProfitLedgerAsync(LedgerQuery q)
    {
        // Same line select as GetProfitLinesAsync, with an extra optional product filter and no
        // VatGb filter. Rows are ordered by date, customer, product, then slip and sequence.
        var sb = new System.Text.StringBuilder();
        ProfitLineSelect(sb);
        sb.Append(" WHERE t.saup_120=@S AND t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND t.custcd_120=@C ");
        if (!string.IsNullOrEmpty(q.JpCd))   sb.Append(" AND t.jpcd_120=@JP ");
        if (!string.IsNullOrEmpty(q.Buse))   sb.Append(" AND c.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car))    sb.Append(" AND c.car_030=@CAR ");
        sb.Append(" ORDER BY t.ymd_120, t.custcd_120, t.jpcd_120, t.junno_120, t.seq_120");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<SalesRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, JP = q.JpCd, BUSE = q.Buse, CAR = q.Car });
        return r.AsList();
    }

    public IReadOnlyList<SalesRow> GetProfitLedger(LedgerQuery q) =>
        Task.Run(() => GetProfitLedgerAsync(q)).GetAwaiter().GetResult();

    private static void ProfitLineSelect(System.Text.StringBuilder sb)
    {
        sb.Append(
            "SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd_120, c.sangho_030 AS sangho_030, " +
            "       t.junno_120 AS junno_120, t.seq_120 AS seq_120, t.jpcd_120 AS jpcd_120, " +
            "       j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, " +
            "       t.boxqty_120 AS boxqty_120, t.eaqty_120 AS eaqty_120, t.totqty_120 AS totqty_120, " +
            "       t.sleaga_120 AS sleaga_120, t.amt_120 AS amt_120, t.vat_120 AS vat_120, " +
            "       t.hap_120 AS hap_120, t.ibhap_120 AS ibhap_120, " +
            "       t.gubun_120 AS gubun_120, t.vatgb_120 AS vatgb_120, t.memo_120 AS memo_120 " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030 = t.custcd_120 ");
    }

    // 원P266 — 품목별 이익금 계산서
    public async Task<IReadOnlyList<CarProductProfitRow>> GetProductProfitAsync(LedgerQuery q)
    {
        // Per-product totals with ibhap summed beside the sales totals; no profit column is
        // computed in SQL. Both joins are inner, so lines without a product or customer master row
        // are not counted.
        var sb = new System.Text.StringBuilder();
        sb.Append(
            "SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, " +
            "       SUM(t.totqty_120) AS totqty, SUM(t.amt_120) AS amt, SUM(t.vat_120) AS vat, " +
            "       SUM(t.hap_120) AS hap, SUM(t.ibhap_120) AS ibhap " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030 = t.custcd_120 " +
            " WHERE t.saup_120=@S AND t.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.JpCd))  sb.Append(" AND t.jpcd_120=@JP ");
        if (!string.IsNullOrEmpty(q.Buse))  sb.Append(" AND c.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car))   sb.Append(" AND c.car_030=@CAR ");
        sb.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ORDER BY j.jpnm_020");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<CarProductProfitRow>(sb.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, JP = q.JpCd, BUSE = q.Buse, CAR = q.Car });
        return r.AsList();
    }

    public IReadOnlyList<CarProductProfitRow> GetProductProfit(LedgerQuery q) =>
        Task.Run(() => GetProductProfitAsync(q)).GetAwaiter().GetResult();

    // 원P254 — 분기별 면세매입 집계표 (3개월 매입 + 카드/예금 결제)
    public async Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q)
    {
        // Purchase counterpart of GetQuarterlyTaxExemptSummaryAsync. It uses the same three-slot
        // layout, built from CAR324 by BuildQTaxBuyPart and returned as TaxExemptSalesSummaryRow.
        string custF = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_324 = @C " : "";
        string buseF = !string.IsNullOrEmpty(q.Buse) ? " AND buse_030 = @BUSE " : "";

        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT custcd, sangho, SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sql.Append("       SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sql.Append("       SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sql.Append(" FROM ( ");
        sql.Append(BuildQTaxBuyPart("one", "@M2", custF, buseF) + " UNION ALL " + BuildQTaxBuyPart("two", "@M1", custF, buseF) + " UNION ALL " + BuildQTaxBuyPart("three", "@M0", custF, buseF));
        sql.Append(" ) AA GROUP BY custcd, sangho ORDER BY custcd");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<TaxExemptSalesSummaryRow>(sql.ToString(),
            new { S = q.Saup, M2 = q.Ym2, M1 = q.Ym1, M0 = q.Ym0, C = q.CustCd, BUSE = q.Buse });
        return rows.AsList();
    }

    public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptBuySummary(LedgerQuery q) =>
        Task.Run(() => GetQuarterlyTaxExemptBuySummaryAsync(q)).GetAwaiter().GetResult();

    // 원P251 — 월별 면세매입 계산표 (거래처별 그룹화)
    public async Task<IReadOnlyList<MonthlyTaxExemptPurchaseRow>> GetMonthlyTaxExemptPurchaseAsync(LedgerQuery q)
    {
        // Per-supplier totals for one month from CAR324. ymd_324 LIKE @YM + '%' is a prefix match,
        // so Ym 202403 covers every ymd that starts with those digits. Only customers whose type
        // is one of the two listed values are kept, and ibhap adds amount and VAT per row before
        // summing.
        var sql = new System.Text.StringBuilder();
        sql.Append("SELECT custcd_324 AS custcd, sangho_030 AS sangho, ");
        sql.Append("       SUM(ibamt_324) AS ibamt, SUM(ibvat_324) AS ibvat, SUM(ibamt_324 + ibvat_324) AS ibhap, ");
        sql.Append("       SUM(bank_324) AS bank, SUM(card_324) AS card ");
        sql.Append("  FROM CAR324, CAR030 ");
        sql.Append(" WHERE saup_324 = @S AND saup_030 = @S AND ymd_324 LIKE @YM + '%' ");
        sql.Append("   AND custcd_324 = custcd_030 AND custgb_030 IN ('매입처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse)) sql.Append(" AND buse_030 = @BUSE ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append(" AND custcd_030 = @C ");
        // BillGb filters on the customer's gbvat_030, not on a CAR324 column.
        if (!string.IsNullOrEmpty(q.BillGb)) sql.Append(" AND gbvat_030 = @GB ");
        sql.Append(" GROUP BY custcd_324, sangho_030 ORDER BY custcd_324");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<MonthlyTaxExemptPurchaseRow>(sql.ToString(),
            new { S = q.Saup, YM = q.Ym, BUSE = q.Buse, C = q.CustCd, GB = q.BillGb });
        return rows.AsList();
    }

    public IReadOnlyList<MonthlyTaxExemptPurchaseRow> GetMonthlyTaxExemptPurchase(LedgerQuery q) =>
        Task.Run(() => GetMonthlyTaxExemptPurchaseAsync(q)).GetAwaiter().GetResult();

    // 원P259 — 일별 거래처별 판매출고 현황 (CAR120)
    public async Task<IReadOnlyList<CarSaleDailySummaryRow>> GetDailySummaryAsync(LedgerQuery q)
    {
        // One day's sales per customer. The LEFT JOIN keeps lines whose customer has no CAR030
        // row, giving them an empty name. tot adds amount and VAT through ISNULL, so a line with
        // null VAT still counts its amount, whereas kum and vat are plain SUMs.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<CarSaleDailySummaryRow>(
            "SELECT a.custcd_120 AS custcd, ISNULL(c.sangho_030,'') AS sangho, " +
            "       SUM(a.totqty_120) AS qty, SUM(a.amt_120) AS kum, SUM(a.vat_120) AS vat, " +
            "       SUM(ISNULL(a.amt_120,0) + ISNULL(a.vat_120,0)) AS tot " +
            "  FROM CAR120 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_120 AND c.custcd_030=a.custcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120=@Y " +
            " GROUP BY a.custcd_120, c.sangho_030 ORDER BY a.custcd_120", new { S = q.Saup, Y = q.Ymd });
        return r.AsList();
    }

    public IReadOnlyList<CarSaleDailySummaryRow> GetDailySummary(LedgerQuery q) =>
        Task.Run(() => GetDailySummaryAsync(q)).GetAwaiter().GetResult();

    // 원P258 — 미수금 내역 (거래처별 이전/당월/누계 매출·수금·미수)
    // endYmd가 8자리 날짜이면 그 전월을, 아니면 당월을 전월 매출 기준으로 사용
    public async Task<IReadOnlyList<SaleMisuRow>> GetMisuAsync(LedgerQuery q)
    {
        // A null EndYmd becomes an empty string, and a value shorter than six characters is used
        // whole as the month.
        string endYmd = q.EndYmd ?? "";
        string ym   = endYmd.Length >= 6 ? endYmd.Substring(0, 6) : endYmd;
        // acYm is the month's '00' date: for EndYmd 20240315, ym is 202403 and acYm is 20240300.
        string acYm = ym + "00";

        string prevYm;
        // TryParseExact needs exactly yyyyMMdd, so a longer or invalid value takes the else
        // branch. For 20240315 the previous month is 202402; for 20240110 it is 202312, because
        // AddMonths crosses the year boundary.
        if (endYmd.Length >= 8 &&
            DateTime.TryParseExact(endYmd, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var end))
        {
            prevYm = end.AddMonths(-1).ToString("yyyyMM");
        }
        else
        {
            prevYm = ym;
        }

        string f = "";
        if (!string.IsNullOrEmpty(q.Buse)) f += " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car))  f += " AND c.car_030  = @CR ";

        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT custcd, sangho, busecd, busenm, telno1, ");
        sb.Append("       SUM(junmisu) AS junmisu, SUM(junsale) AS junsale, SUM(hunsale) AS hunsale, SUM(hunmisu) AS hunmisu ");
        sb.Append(" FROM ( ");
        // hunmisu branch: every row from acYm through EndYmd, the '00' row included, netted as
        // sales less payments and discount.
        sb.Append("SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, '' AS busenm, c.telno1_030 AS telno1, ");
        sb.Append(" 0 AS junmisu, 0 AS junsale, 0 AS hunsale, (t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320) AS hunmisu ");
        sb.Append(" FROM CAR320 t INNER JOIN CAR030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append(" WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @GI AND @AC ");
        sb.Append(" AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append(" UNION ALL ");
        // junmisu branch: only the slhap_320 of the row dated exactly acYm. Its unaliased zero
        // columns take their names from the first branch, since UNION uses the first SELECT's
        // column names.
        sb.Append("SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, '' AS busenm, c.telno1_030 AS telno1, ");
        sb.Append(" t.slhap_320 AS junmisu, 0, 0, 0 ");
        sb.Append(" FROM CAR320 t INNER JOIN CAR030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append(" WHERE t.saup_320 = @S AND t.ymd_320 = @GI ");
        sb.Append(" AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append(" UNION ALL ");
        // junsale branch: previous-month sales, with day '00' rows excluded.
        sb.Append("SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, '' AS busenm, c.telno1_030 AS telno1, ");
        sb.Append(" 0, (t.slhap_320 + t.slbphap_320) AS junsale, 0, 0 ");
        sb.Append(" FROM CAR320 t INNER JOIN CAR030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append(" WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @PM AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
        sb.Append(" AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append(" UNION ALL ");
        // hunsale branch: current-month sales, also without day '00' rows.
        sb.Append("SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, '' AS busenm, c.telno1_030 AS telno1, ");
        sb.Append(" 0, 0, (t.slhap_320 + t.slbphap_320) AS hunsale, 0 ");
        sb.Append(" FROM CAR320 t INNER JOIN CAR030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        sb.Append(" WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @CM AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
        sb.Append(" AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append(" ) aa ");
        sb.Append(" GROUP BY custcd, sangho, busecd, busenm, telno1 ");
        // MisuOnly keeps only customers whose hunmisu total is not zero, so a customer whose sales
        // are fully paid drops out.
        if (q.MisuOnly) sb.Append(" HAVING SUM(hunmisu) <> 0 ");
        sb.Append(" ORDER BY sangho ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SaleMisuRow>(sb.ToString(),
            new { S = q.Saup, GI = acYm, AC = endYmd, PM = prevYm, CM = ym, B = q.Buse, CR = q.Car });
        return rows.AsList();
    }

    public IReadOnlyList<SaleMisuRow> GetMisu(LedgerQuery q) =>
        Task.Run(() => GetMisuAsync(q)).GetAwaiter().GetResult();

    // 원P265 — 매입가 이하 판매 (판매가 < 원가인 라인, 필터 없음)
    public async Task<IReadOnlyList<CarBelowCostRow>> GetBelowCostRawAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // ISNULL makes a missing price count as 0. A line with no sale price but a positive cost
        // is listed, while a line with no cost is listed only if its sale price is negative. The
        // LEFT JOIN keeps lines without a CAR020 row and shows an empty name. There are no
        // customer or product filters.
        var sql =
            "SELECT a.ymd_120 AS ymd, a.custcd_120 AS custcd, a.jpcd_120 AS jpcd, ISNULL(j.jpnm_020,'') AS jpnm, " +
            "       a.sleaga_120 AS sl, a.ibeaga_120 AS ib " +
            "  FROM CAR120 a LEFT JOIN CAR020 j ON j.saup_020=a.saup_120 AND j.jpcd_020=a.jpcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED " +
            "   AND ISNULL(a.sleaga_120,0) < ISNULL(a.ibeaga_120,0) " +
            " ORDER BY a.ymd_120, a.custcd_120";
        var rows = await cn.QueryAsync<CarBelowCostRow>(sql, new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return rows.AsList();
    }

    public IReadOnlyList<CarBelowCostRow> GetBelowCostRaw(LedgerQuery q) =>
        Task.Run(() => GetBelowCostRawAsync(q)).GetAwaiter().GetResult();

    // 원P246 — 거래처별 매출내역 월말집계
    public async Task<IReadOnlyList<SettlementRow>> GetSettlementAsync(LedgerQuery q)
    {
        // Filter fragments per table: fCust and fBuse go into the CAR120 query, fCust2 and fBuse2
        // into the CAR140 query. Both queries alias CAR030 as j, so the two Buse strings are the
        // same text.
        string fCust = "";
        string fBuse = "";
        if (!string.IsNullOrEmpty(q.CustCd)) fCust += " AND t.custcd_120 = @C ";
        if (!string.IsNullOrEmpty(q.Buse))   fBuse += " AND j.buse_030 = @B ";
        string fCust2 = "";
        if (!string.IsNullOrEmpty(q.CustCd)) fCust2 += " AND t.custcd_140 = @C ";
        string fBuse2 = "";
        if (!string.IsNullOrEmpty(q.Buse))   fBuse2 += " AND j.buse_030 = @B ";

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Sales per customer, split by VAT class: gw sums hap_120 where vatgb_120 is '과세', and mn
        // sums every other value. A line with a null vatgb_120 fails both CASE tests and falls to
        // ELSE 0 in each, so it counts in neither.
        var sales = (await cn.QueryAsync<(string custcd, string sangho, string taxno, decimal? gw, decimal? mn)>(
            "SELECT t.custcd_120 AS custcd, RTRIM(j.sangho_030) AS sangho, RTRIM(j.taxno_030) AS taxno, " +
            "       SUM(CASE WHEN t.vatgb_120 = '과세' THEN t.hap_120 ELSE 0 END) AS gw, " +
            "       SUM(CASE WHEN t.vatgb_120 <> '과세' THEN t.hap_120 ELSE 0 END) AS mn " +
            "  FROM CAR120 t INNER JOIN CAR030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_120 " +
            " WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED " + fCust + fBuse +
            " GROUP BY t.custcd_120, j.sangho_030, j.taxno_030",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, B = q.Buse })).AsList();

        // Payments per customer from CAR140 for the same range and filters.
        var pays = (await cn.QueryAsync<(string custcd, string sangho, string taxno, decimal? cash, decimal? card, decimal? bank, decimal? halin)>(
            "SELECT t.custcd_140 AS custcd, RTRIM(j.sangho_030) AS sangho, RTRIM(j.taxno_030) AS taxno, " +
            "       SUM(t.cash_140) AS cash, SUM(t.card_140) AS card, SUM(t.bank_140) AS bank, SUM(t.halin_140) AS halin " +
            "  FROM CAR140 t INNER JOIN CAR030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_140 " +
            " WHERE t.saup_140 = @S AND t.ymd_140 BETWEEN @ST AND @ED " + fCust2 + fBuse2 +
            " GROUP BY t.custcd_140, j.sangho_030, j.taxno_030",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd, B = q.Buse })).AsList();

        // Merges the two lists on the trimmed customer code. Name and tax number come from the
        // first source that has them, and amounts add with nulls taken as zero. A customer found
        // only in payments keeps gw and mn null, and one found only in sales keeps the payment
        // fields null. The ordinal sort on custcd gives a fixed code order.
        var map = new Dictionary<string, SettlementRow>();
        foreach (var t in sales)
        {
            string k = (t.custcd ?? "").Trim();
            if (!map.TryGetValue(k, out var r)) { r = new SettlementRow { custcd = k }; map[k] = r; }
            if (string.IsNullOrEmpty(r.sangho)) r.sangho = t.sangho;
            if (string.IsNullOrEmpty(r.taxno)) r.taxno = t.taxno;
            r.gw = (r.gw ?? 0) + (t.gw ?? 0);
            r.mn = (r.mn ?? 0) + (t.mn ?? 0);
        }
        foreach (var t in pays)
        {
            string k = (t.custcd ?? "").Trim();
            if (!map.TryGetValue(k, out var r)) { r = new SettlementRow { custcd = k }; map[k] = r; }
            if (string.IsNullOrEmpty(r.sangho)) r.sangho = t.sangho;
            if (string.IsNullOrEmpty(r.taxno)) r.taxno = t.taxno;
            r.cash = (r.cash ?? 0) + (t.cash ?? 0);
            r.card = (r.card ?? 0) + (t.card ?? 0);
            r.bank = (r.bank ?? 0) + (t.bank ?? 0);
            r.halin = (r.halin ?? 0) + (t.halin ?? 0);
        }
        return map.Values.OrderBy(x => x.custcd, StringComparer.Ordinal).ToList();
    }

    public IReadOnlyList<SettlementRow> GetSettlement(LedgerQuery q) =>
        Task.Run(() => GetSettlementAsync(q)).GetAwaiter().GetResult();

    // 원P247 — 일별 거래처별 판매출고 현황
    public async Task<IReadOnlyList<CarDailySaleRow>> GetDailySalesAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Line-level rows for one day, ordered by customer then product. Both master joins are
        // LEFT JOINs, so unmatched lines appear with empty names.
        var r = await cn.QueryAsync<CarDailySaleRow>(
            "SELECT a.custcd_120 AS custcd, ISNULL(c.sangho_030,'') AS sangho, " +
            "       a.jpcd_120 AS jpcd, ISNULL(j.jpnm_020,'') AS jpnm, " +
            "       a.totqty_120 AS qty, a.amt_120 AS amt " +
            "  FROM CAR120 a " +
            "  LEFT JOIN CAR030 c ON c.saup_030=a.saup_120 AND c.custcd_030=a.custcd_120 " +
            "  LEFT JOIN CAR020 j ON j.saup_020=a.saup_120 AND j.jpcd_020=a.jpcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120=@Y " +
            " ORDER BY a.custcd_120, a.jpcd_120", new { S = q.Saup, Y = q.Ymd });
        return r.AsList();
    }

    public IReadOnlyList<CarDailySaleRow> GetDailySales(LedgerQuery q) =>
        Task.Run(() => GetDailySalesAsync(q)).GetAwaiter().GetResult();

    // 원P262 — 월 마감 증감표 (전월 대비 거래처별 증감)
    public async Task<IReadOnlyList<Sale015Row>> GetMonthlyGrowthAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        // Previous-month (Ym1) and current-month (Ym0) sales per customer in one pass through CASE
        // sums. Day '00' rows are excluded, and customers with no sales in either month are
        // absent.
        sb.Append(
            "SELECT t.custcd_320 AS custcd, RTRIM(j.sangho_030) AS sangho, " +
            "       SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6) = @JUN THEN t.slhap_320 + t.slbphap_320 ELSE 0 END) AS jun, " +
            "       SUM(CASE WHEN SUBSTRING(t.ymd_320,1,6) = @DNG THEN t.slhap_320 + t.slbphap_320 ELSE 0 END) AS dang " +
            "  FROM CAR320 t INNER JOIN CAR030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_320 " +
            " WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @JST AND @DED " +
            "   AND SUBSTRING(t.ymd_320,1,6) IN (@JUN, @DNG) AND SUBSTRING(t.ymd_320,7,2) <> '00' " +
            "   AND j.custgb_030 IN ('매출처','매출입') ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND j.buse_030 = @B ");
        sb.Append(" GROUP BY t.custcd_320, j.sangho_030 ORDER BY t.custcd_320 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // JST and DED bound the dates from the first of Ym1 to day 31 of Ym0; for 202402 and
        // 202403 that is 20240201 to 20240331. The text comparison makes day 31 an upper bound for
        // any month. The IN test keeps only the two named months, so months between them are
        // skipped when they are not adjacent.
        var rows = await cn.QueryAsync<Sale015Row>(sb.ToString(), new
        {
            S = q.Saup,
            JUN = q.Ym1, DNG = q.Ym0,
            JST = q.Ym1 + "01", DED = q.Ym0 + "31",
            B = q.Buse,
        });
        return rows.AsList();
    }

    public IReadOnlyList<Sale015Row> GetMonthlyGrowth(LedgerQuery q) =>
        Task.Run(() => GetMonthlyGrowthAsync(q)).GetAwaiter().GetResult();

    // 원P261 — 월 방문판매 리스트 (거래처별 일별 방문 매출·수금 + 월합계/잔고)
    public async Task<MonthlyVisitData> GetMonthlyVisitAsync(LedgerQuery q)
    {
        // Returns two lists for month Ym, per-day rows and per-customer totals; they share custcd
        // for pairing.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // One filter string is reused by both queries, so days and totals cover the same
        // customers.
        string flt = "";
        if (!string.IsNullOrEmpty(q.Buse)) flt += " AND j.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car))  flt += " AND j.car_030 = @CR ";

        var daysSql = new System.Text.StringBuilder();
        daysSql.Append("SELECT t.custcd_320 AS custcd, RTRIM(j.sangho_030) AS sangho, SUBSTRING(t.ymd_320,7,2) AS dd, ");
        // hap here is slamt + slvat + slbphap rather than slhap. dd is the two-digit day text, and
        // rows with day '00' are excluded.
        daysSql.Append("       SUM(t.slamt_320 + t.slvat_320 + t.slbphap_320) AS hap, ");
        daysSql.Append("       SUM(t.slcash_320 + t.slcard_320 + t.slbank_320 + t.slbill_320) AS cash ");
        daysSql.Append("  FROM CAR320 t INNER JOIN CAR030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_320 ");
        daysSql.Append(" WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @YM AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
        daysSql.Append("   AND (j.custgb_030 = '매출처' OR j.custgb_030 = '매출입') " + flt);
        daysSql.Append(" GROUP BY t.custcd_320, j.sangho_030, SUBSTRING(t.ymd_320,7,2) ");
        daysSql.Append(" ORDER BY t.custcd_320 ASC, SUBSTRING(t.ymd_320,7,2) ASC");

        var days = (await cn.QueryAsync<VisitDayRow>(daysSql.ToString(), new { S = q.Saup, YM = q.Ym, B = q.Buse, CR = q.Car })).AsList();

        var totSql = new System.Text.StringBuilder();
        totSql.Append("SELECT t.custcd_320 AS custcd, SUM(t.slamt_320 + t.slvat_320 + t.slbphap_320) AS hap, ");
        // jango is the month's own sales less payments and discount from non-'00' rows only. It
        // includes neither earlier months nor the '00' row.
        totSql.Append("       SUM(t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320) AS jango ");
        totSql.Append("  FROM CAR320 t INNER JOIN CAR030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_320 ");
        totSql.Append(" WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @YM AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
        totSql.Append("   AND (j.custgb_030 = '매출처' OR j.custgb_030 = '매출입') " + flt);
        totSql.Append(" GROUP BY t.custcd_320");

        var totals = (await cn.QueryAsync<VisitMonRow>(totSql.ToString(), new { S = q.Saup, YM = q.Ym, B = q.Buse, CR = q.Car })).AsList();

        return new MonthlyVisitData { Days = days, Totals = totals };
    }

    public MonthlyVisitData GetMonthlyVisit(LedgerQuery q) =>
        Task.Run(() => GetMonthlyVisitAsync(q)).GetAwaiter().GetResult();

    // 원P256 — 매입처별 판매구매 이익표
    public async Task<IReadOnlyList<CarSupplierProfitRow>> GetSupplierProfitAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Groups sold lines by the customer code stored on each product's CAR020 row, not by the
        // buyer, and names that code from CAR030. sale sums amt_120 and buy sums ibamt_120. The
        // inner join to CAR020 drops lines whose product has no row there.
        var r = await cn.QueryAsync<CarSupplierProfitRow>(
            "SELECT j.custcd_020 AS custcd, ISNULL(c.sangho_030,'') AS sangho, " +
            "       SUM(a.amt_120) AS sale, SUM(a.ibamt_120) AS buy " +
            "  FROM CAR120 a " +
            "  INNER JOIN CAR020 j ON j.saup_020=a.saup_120 AND j.jpcd_020=a.jpcd_120 " +
            "  LEFT JOIN CAR030 c ON c.saup_030=a.saup_120 AND c.custcd_030=j.custcd_020 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED " +
            " GROUP BY j.custcd_020, c.sangho_030 ORDER BY j.custcd_020", new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarSupplierProfitRow> GetSupplierProfit(LedgerQuery q) =>
        Task.Run(() => GetSupplierProfitAsync(q)).GetAwaiter().GetResult();

    // 원P230 — 일자별 매입현황 리스트 (거래처 일일 매입내역)
    public async Task<CarBuy001Result> GetPurchaseDailyReportAsync(LedgerQuery q)
    {
        // A is EndYmd, the report day, and G is StartYmd. The supplier filter is optional here, so
        // an empty CustCd totals every supplier.
        var prm = new { S = q.Saup, A = q.EndYmd, G = q.StartYmd, C = q.CustCd };
        string f110 = !string.IsNullOrEmpty(q.CustCd) ? " AND a.custcd_110=@C " : "";
        string fc320 = !string.IsNullOrEmpty(q.CustCd) ? " AND custcd_320=@C " : "";

        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // CAR110 purchase lines are mapped into SalesRow by aliasing each _110 column to the
        // matching _120 name; the purchase prices become slboxga_120 and sleaga_120.
        var details = await cn.QueryAsync<SalesRow>(
            "SELECT a.jpcd_110 AS jpcd_120, ISNULL(j.jpnm_020,'') AS jpnm_020, ISNULL(j.unit_020,'') AS unit_020, " +
            "       ISNULL(j.danwi_020,'') AS danwi_020, a.boxqty_110 AS boxqty_120, a.eaqty_110 AS eaqty_120, " +
            "       a.ibboxga_110 AS slboxga_120, a.ibeaga_110 AS sleaga_120, a.amt_110 AS amt_120, a.vat_110 AS vat_120, " +
            "       a.hap_110 AS hap_120, a.gubun_110 AS gubun_120, a.vatgb_110 AS vatgb_120, a.memo_110 AS memo_120 " +
            "  FROM CAR110 a LEFT JOIN CAR020 j ON j.saup_020=a.saup_110 AND j.jpcd_020=a.jpcd_110 " +
            " WHERE a.saup_110=@S AND a.ymd_110=@A " + f110 + " ORDER BY a.junno_110, a.seq_110", prm);

        // Day totals for A. The aggregate has no GROUP BY, so it always returns one row, and
        // ISNULL turns empty sums into 0.
        var daySum = await cn.QueryFirstOrDefaultAsync<CarBuy001HapRow>(
            "SELECT ISNULL(SUM(ibamt_320),0) AS amt, ISNULL(SUM(ibvat_320),0) AS vat, ISNULL(SUM(ibhap_320),0) AS buy, " +
            "       ISNULL(SUM(ibbphap_320),0) AS bp, ISNULL(SUM(ibcash_320 + ibcard_320 + ibbank_320 + ibbill_320),0) AS pay, " +
            "       ISNULL(SUM(ibhalin_320),0) AS halin FROM CAR320 WHERE saup_320=@S AND ymd_320=@A " + fc320, prm) ?? new CarBuy001HapRow();

        // The day's opening is the purchase-side net of rows from G up to the day before A. hun
        // then adds the day's purchases and bp and subtracts payments and discount. Example: jun
        // 1,000, buy 500, bp 0, pay 300 and halin 20 give hun 1,180.
        daySum.jun = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320),0) FROM CAR320 WHERE saup_320=@S AND ymd_320>=@G AND ymd_320<@A " + fc320, prm) ?? 0;
        daySum.hun = daySum.jun + daySum.buy + daySum.bp - daySum.pay - daySum.halin;

        // Period totals run from after G through A. The jun below uses only rows dated exactly G,
        // so together they cover G through A.
        var monSum = await cn.QueryFirstOrDefaultAsync<CarBuy001HapRow>(
            "SELECT ISNULL(SUM(ibamt_320),0) AS amt, ISNULL(SUM(ibvat_320),0) AS vat, ISNULL(SUM(ibhap_320),0) AS buy, " +
            "       ISNULL(SUM(ibbphap_320),0) AS bp, ISNULL(SUM(ibcash_320 + ibcard_320 + ibbank_320 + ibbill_320),0) AS pay, " +
            "       ISNULL(SUM(ibhalin_320),0) AS halin FROM CAR320 WHERE saup_320=@S AND ymd_320>@G AND ymd_320<=@A " + fc320, prm) ?? new CarBuy001HapRow();
        monSum.jun = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT ISNULL(SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320),0) FROM CAR320 WHERE saup_320=@S AND ymd_320=@G " + fc320, prm) ?? 0;
        monSum.hun = monSum.jun + monSum.buy + monSum.bp - monSum.pay - monSum.halin;

        return new CarBuy001Result { Details = details.AsList(), DaySum = daySum, MonSum = monSum };
    }

    public CarBuy001Result GetPurchaseDailyReport(LedgerQuery q) =>
        Task.Run(() => GetPurchaseDailyReportAsync(q)).GetAwaiter().GetResult();

    // 원P231 — 일자별 매입현황표 (일자별 합계)
    public async Task<IReadOnlyList<CarDailyPurchaseSummaryRow>> GetDailyPurchaseSummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // One row per purchase date in the range, with the number of distinct suppliers and the
        // summed quantity, amount and VAT.
        var r = await cn.QueryAsync<CarDailyPurchaseSummaryRow>(
            "SELECT ymd_110 AS ymd, COUNT(DISTINCT custcd_110) AS cust, " +
            "       SUM(totqty_110) AS qty, SUM(amt_110) AS amt, SUM(vat_110) AS vat " +
            "  FROM CAR110 WHERE saup_110=@S AND ymd_110 BETWEEN @ST AND @ED " +
            " GROUP BY ymd_110 ORDER BY ymd_110", new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarDailyPurchaseSummaryRow> GetDailyPurchaseSummary(LedgerQuery q) =>
        Task.Run(() => GetDailyPurchaseSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P236 — 거래처별 매입계산표 (일자순, 특정 거래처 매입현황)
    public async Task<IReadOnlyList<PurchaseRow>> GetPurchaseLedgerAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        // Purchase lines with supplier and product names from LEFT JOINs, empty when missing,
        // ordered by date, supplier and product. CustCd narrows the list to one supplier.
        sb.Append(
            "SELECT a.ymd_110 AS ymd, a.custcd_110 AS custcd_110, ISNULL(c.sangho_030,'') AS sangho_030, " +
            "       a.jpcd_110 AS jpcd_110, ISNULL(j.jpnm_020,'') AS jpnm_020, " +
            "       a.totqty_110 AS totqty_110, a.amt_110 AS amt_110 " +
            "  FROM CAR110 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_110 AND c.custcd_030=a.custcd_110 " +
            "       LEFT JOIN CAR020 j ON j.saup_020=a.saup_110 AND j.jpcd_020=a.jpcd_110 " +
            " WHERE a.saup_110=@S AND a.ymd_110 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.CustCd)) sb.Append(" AND a.custcd_110=@C ");
        sb.Append(" ORDER BY a.ymd_110, a.custcd_110, a.jpcd_110");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<PurchaseRow>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.CustCd });
        return r.AsList();
    }

    public IReadOnlyList<PurchaseRow> GetPurchaseLedger(LedgerQuery q) =>
        Task.Run(() => GetPurchaseLedgerAsync(q)).GetAwaiter().GetResult();

    // 원P241 — 단품별 매입계산표
    public async Task<IReadOnlyList<PurchaseRow>> GetSingleItemPurchaseLedgerAsync(LedgerQuery q)
    {
        var sb = new System.Text.StringBuilder();
        // eaga_110 is returned as ibeaga_110 so it binds to that PurchaseRow property. Without
        // JpCd, lines for every product are listed.
        sb.Append(
            "SELECT a.ymd_110 AS ymd, a.custcd_110 AS custcd_110, ISNULL(c.sangho_030,'') AS sangho_030, " +
            "       a.eaqty_110 AS eaqty_110, a.eaga_110 AS ibeaga_110, a.amt_110 AS amt_110 " +
            "  FROM CAR110 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_110 AND c.custcd_030=a.custcd_110 " +
            " WHERE a.saup_110=@S AND a.ymd_110 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND a.jpcd_110=@J ");
        sb.Append(" ORDER BY a.ymd_110, a.custcd_110");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var r = await cn.QueryAsync<PurchaseRow>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, J = q.JpCd });
        return r.AsList();
    }

    public IReadOnlyList<PurchaseRow> GetSingleItemPurchaseLedger(LedgerQuery q) =>
        Task.Run(() => GetSingleItemPurchaseLedgerAsync(q)).GetAwaiter().GetResult();

    // 원P233 — 제품별 매입계산표 (기간 내 제품 합계)
    public async Task<IReadOnlyList<PurchaseProductSummaryRow>> GetPurchaseProductSummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Per-product purchase totals for the range, ordered by product code. The LEFT JOIN keeps
        // codes that have no CAR020 row.
        var r = await cn.QueryAsync<PurchaseProductSummaryRow>(
            "SELECT a.jpcd_110 AS jpcd_110, ISNULL(j.jpnm_020,'') AS jpnm_020, ISNULL(j.unit_020,'') AS unit_020, " +
            "       SUM(a.totqty_110) AS totqty_110, SUM(a.amt_110) AS amt_110 " +
            "  FROM CAR110 a LEFT JOIN CAR020 j ON j.saup_020=a.saup_110 AND j.jpcd_020=a.jpcd_110 " +
            " WHERE a.saup_110=@S AND a.ymd_110 BETWEEN @ST AND @ED " +
            " GROUP BY a.jpcd_110, j.jpnm_020, j.unit_020 ORDER BY a.jpcd_110",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<PurchaseProductSummaryRow> GetPurchaseProductSummary(LedgerQuery q) =>
        Task.Run(() => GetPurchaseProductSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P229 — 월별 거래명세 (CAR230 세금계산서 월별집계)
    public async Task<IReadOnlyList<CarTaxInvoiceMonthlySummaryRow>> GetTaxInvoiceMonthlySummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Counts and sums the CAR230 rows of month Ym per custcd2_230, matching the month on the
        // first six characters of ymd_230.
        var r = await cn.QueryAsync<CarTaxInvoiceMonthlySummaryRow>(
            "SELECT a.custcd2_230 AS custcd, ISNULL(c.sangho_030,'') AS sangho, COUNT(*) AS cnt, " +
            "       SUM(a.amt_230) AS amt, SUM(a.vat_230) AS vat " +
            "  FROM CAR230 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_230 AND c.custcd_030=a.custcd2_230 " +
            " WHERE a.saup_230=@S AND SUBSTRING(a.ymd_230,1,6)=@YM " +
            " GROUP BY a.custcd2_230, c.sangho_030 ORDER BY a.custcd2_230",
            new { S = q.Saup, YM = q.Ym });
        return r.AsList();
    }

    public IReadOnlyList<CarTaxInvoiceMonthlySummaryRow> GetTaxInvoiceMonthlySummary(LedgerQuery q) =>
        Task.Run(() => GetTaxInvoiceMonthlySummaryAsync(q)).GetAwaiter().GetResult();

    // 원P234 — 월별 거래명세 합계 (CAR240 계산서 월별집계)
    public async Task<IReadOnlyList<CarBillMonthlySummaryRow>> GetMonthlyBillSummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Same as the CAR230 summary but on CAR240; no VAT column is read here.
        var r = await cn.QueryAsync<CarBillMonthlySummaryRow>(
            "SELECT a.custcd2_240 AS custcd, ISNULL(c.sangho_030,'') AS sangho, COUNT(*) AS cnt, " +
            "       SUM(a.amt_240) AS amt " +
            "  FROM CAR240 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_240 AND c.custcd_030=a.custcd2_240 " +
            " WHERE a.saup_240=@S AND SUBSTRING(a.ymd_240,1,6)=@YM " +
            " GROUP BY a.custcd2_240, c.sangho_030 ORDER BY a.custcd2_240",
            new { S = q.Saup, YM = q.Ym });
        return r.AsList();
    }

    public IReadOnlyList<CarBillMonthlySummaryRow> GetMonthlyBillSummary(LedgerQuery q) =>
        Task.Run(() => GetMonthlyBillSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P243 — 세금 분기별 집계표 (CAR230 세금계산서 분기집계)
    public async Task<IReadOnlyList<CarSaleDailySummaryRow>> GetTaxInvoiceQuarterSummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Reuses CarSaleDailySummaryRow: qty is fixed at 0, and kum, vat and tot hold the invoice
        // amount, the VAT and their ISNULL-guarded sum.
        var r = await cn.QueryAsync<CarSaleDailySummaryRow>(
            "SELECT a.custcd2_230 AS custcd, ISNULL(c.sangho_030,'') AS sangho, 0 AS qty, " +
            "       SUM(a.amt_230) AS kum, SUM(a.vat_230) AS vat, " +
            "       SUM(ISNULL(a.amt_230,0) + ISNULL(a.vat_230,0)) AS tot " +
            "  FROM CAR230 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_230 AND c.custcd_030=a.custcd2_230 " +
            " WHERE a.saup_230=@S AND a.ymd_230 BETWEEN @ST AND @ED " +
            " GROUP BY a.custcd2_230, c.sangho_030 ORDER BY a.custcd2_230",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarSaleDailySummaryRow> GetTaxInvoiceQuarterSummary(LedgerQuery q) =>
        Task.Run(() => GetTaxInvoiceQuarterSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P242 — 계산서 분기별 집계표 (CAR240 계산서 분기집계)
    public async Task<IReadOnlyList<CarBillMonthlySummaryRow>> GetBillQuarterSummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Date-range form of GetMonthlyBillSummaryAsync, bounded inclusively by StartYmd and
        // EndYmd.
        var r = await cn.QueryAsync<CarBillMonthlySummaryRow>(
            "SELECT a.custcd2_240 AS custcd, ISNULL(c.sangho_030,'') AS sangho, COUNT(*) AS cnt, " +
            "       SUM(a.amt_240) AS amt " +
            "  FROM CAR240 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_240 AND c.custcd_030=a.custcd2_240 " +
            " WHERE a.saup_240=@S AND a.ymd_240 BETWEEN @ST AND @ED " +
            " GROUP BY a.custcd2_240, c.sangho_030 ORDER BY a.custcd2_240",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarBillMonthlySummaryRow> GetBillQuarterSummary(LedgerQuery q) =>
        Task.Run(() => GetBillQuarterSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P233 — 면세매출발행현황 (월별 요약)
    public async Task<MonthlyTaxExemptSalesSummary> GetMonthlyTaxExemptSalesSummaryAsync(LedgerQuery q)
    {
        var prm = new { S = q.Saup, YM = q.Ym };
        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // An aggregate without GROUP BY always returns one row, with a count of 0 and NULL sums
        // when the month has no rows. The ?? fallback covers only a null result object.
        var tax = await cn.QueryFirstOrDefaultAsync<MonthlyTaxExemptSalesSummary>(
            "SELECT COUNT(*) AS TaxCnt, SUM(amt_230) AS TaxAmt, SUM(vat_230) AS TaxVat " +
            "  FROM CAR230 WHERE saup_230=@S AND ymd_230 LIKE @YM + '%'", prm) ?? new MonthlyTaxExemptSalesSummary();

        var exempt = await cn.QueryFirstOrDefaultAsync<MonthlyTaxExemptSalesSummary>(
            "SELECT COUNT(*) AS ExemptCnt, SUM(amt_240) AS ExemptAmt " +
            "  FROM CAR240 WHERE saup_240=@S AND ymd_240 LIKE @YM + '%'", prm) ?? new MonthlyTaxExemptSalesSummary();

        // Combines the two partial results: tax fields from the CAR230 query, exempt fields from
        // the CAR240 query.
        return new MonthlyTaxExemptSalesSummary
        {
            TaxCnt = tax.TaxCnt,
            TaxAmt = tax.TaxAmt,
            TaxVat = tax.TaxVat,
            ExemptCnt = exempt.ExemptCnt,
            ExemptAmt = exempt.ExemptAmt,
        };
    }

    public MonthlyTaxExemptSalesSummary GetMonthlyTaxExemptSalesSummary(LedgerQuery q) =>
        Task.Run(() => GetMonthlyTaxExemptSalesSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P235 — 분기별 면세매출 집계표 (전체 거래처 합계 2행: 과세 / 면세)
    public async Task<IReadOnlyList<CarQuarterTaxExemptTotalRow>> GetQuarterTaxExemptTotalAsync(LedgerQuery q)
    {
        var prm = new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd };
        await using var cn = new SqlConnection(_db.GetMainConnectionString());

        // The result is always exactly two rows: the CAR230 row first, then the CAR240 row.
        var tax = await cn.QueryFirstOrDefaultAsync<CarQuarterTaxExemptTotalRow>(
            "SELECT '과세' AS gubun, COUNT(*) AS cnt, SUM(amt_230) AS amt, SUM(vat_230) AS vat " +
            "  FROM CAR230 WHERE saup_230=@S AND ymd_230 BETWEEN @ST AND @ED", prm);
        var taxRow = tax ?? new CarQuarterTaxExemptTotalRow { gubun = "과세" };
        // gubun is set again after mapping, so the label is always the literal, including when the
        // fallback object is used.
        taxRow.gubun = "과세";

        // The CAR240 query selects a typed NULL for vat to match the row shape, so this row's vat
        // stays null.
        var exempt = await cn.QueryFirstOrDefaultAsync<CarQuarterTaxExemptTotalRow>(
            "SELECT '면세' AS gubun, COUNT(*) AS cnt, SUM(amt_240) AS amt, CAST(NULL AS DECIMAL(18,2)) AS vat " +
            "  FROM CAR240 WHERE saup_240=@S AND ymd_240 BETWEEN @ST AND @ED", prm);
        var exemptRow = exempt ?? new CarQuarterTaxExemptTotalRow { gubun = "면세" };
        exemptRow.gubun = "면세";

        return new List<CarQuarterTaxExemptTotalRow> { taxRow, exemptRow };
    }

    public IReadOnlyList<CarQuarterTaxExemptTotalRow> GetQuarterTaxExemptTotal(LedgerQuery q) =>
        Task.Run(() => GetQuarterTaxExemptTotalAsync(q)).GetAwaiter().GetResult();

    // 원P236 — 분기별 면세매출 집계표 (거래처별 상세 매트릭스)
    public async Task<IReadOnlyList<CarQuarterTaxExemptByCustRow>> GetQuarterTaxExemptByCustAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Lists every CAR030 customer of S, even those with no invoices. The amounts come from
        // correlated subqueries wrapped in ISNULL(...,0) rather than from joins.
        var r = await cn.QueryAsync<CarQuarterTaxExemptByCustRow>(
            "SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, " +
            "  ISNULL((SELECT SUM(amt_230) FROM CAR230 WHERE saup_230=@S AND custcd2_230=c.custcd_030 AND ymd_230 BETWEEN @ST AND @ED),0) AS tax, " +
            "  ISNULL((SELECT SUM(vat_230) FROM CAR230 WHERE saup_230=@S AND custcd2_230=c.custcd_030 AND ymd_230 BETWEEN @ST AND @ED),0) AS vat, " +
            "  ISNULL((SELECT SUM(amt_240) FROM CAR240 WHERE saup_240=@S AND custcd2_240=c.custcd_030 AND ymd_240 BETWEEN @ST AND @ED),0) AS exempt " +
            "  FROM CAR030 c WHERE c.saup_030=@S ORDER BY c.custcd_030",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarQuarterTaxExemptByCustRow> GetQuarterTaxExemptByCust(LedgerQuery q) =>
        Task.Run(() => GetQuarterTaxExemptByCustAsync(q)).GetAwaiter().GetResult();

    // 원P245 — 일괄거래명세서 (CAR120 판매 일자별 거래처별 합계)
    public async Task<IReadOnlyList<CarBatchStatementRow>> GetBatchStatementSummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // One row per date and customer with summed amount and VAT. The LEFT JOIN keeps customers
        // missing from CAR030, with empty names.
        var r = await cn.QueryAsync<CarBatchStatementRow>(
            "SELECT a.ymd_120 AS ymd, a.custcd_120 AS custcd, ISNULL(c.sangho_030,'') AS sangho, " +
            "       SUM(a.amt_120) AS amt, SUM(a.vat_120) AS vat " +
            "  FROM CAR120 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_120 AND c.custcd_030=a.custcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED " +
            " GROUP BY a.ymd_120, a.custcd_120, c.sangho_030 ORDER BY a.ymd_120, a.custcd_120",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarBatchStatementRow> GetBatchStatementSummary(LedgerQuery q) =>
        Task.Run(() => GetBatchStatementSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P249 — 일자별 전체출고리스트 (판매품목, 반품/선출 제외)
    public async Task<IReadOnlyList<CarShipRow>> GetShipAllAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Shipped quantities for day q.Ymd, grouped by lot and product. RTRIM is applied before
        // comparing gubun so padded values still match 반품 and 선출, which are excluded.
        var r = await cn.QueryAsync<CarShipRow>(
            "SELECT dbo.fnGetSearch('0000','L',j.lot_020) AS lotnm, t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, " +
            "       j.danwi_020 AS danwi, j.cnt_020 AS cnt, SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            " WHERE t.saup_120=@S AND t.ymd_120=@Y " +
            "   AND RTRIM(t.gubun_120)<>'반품' AND RTRIM(t.gubun_120)<>'선출' " +
            " GROUP BY j.lot_020, t.jpcd_120, j.jpnm_020, j.danwi_020, j.cnt_020 " +
            " ORDER BY j.lot_020, j.jpnm_020", new { S = q.Saup, Y = q.Ymd });
        return r.AsList();
    }

    public IReadOnlyList<CarShipRow> GetShipAll(LedgerQuery q) =>
        Task.Run(() => GetShipAllAsync(q)).GetAwaiter().GetResult();

    // 원P246 — 출고리스트 (일자 판매품목 거래처별 상세)
    public async Task<IReadOnlyList<SalesRow>> GetDeliveryNoteAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // All sale lines of day Ymd with quantities and names only, ordered by customer then
        // product. Both inner joins drop lines without master rows.
        var r = await cn.QueryAsync<SalesRow>(
            "SELECT t.custcd_120 AS custcd_120, c.sangho_030 AS sangho_030, j.jpnm_020 AS jpnm_020, " +
            "       t.jpcd_120 AS jpcd_120, t.boxqty_120 AS boxqty_120, t.eaqty_120 AS eaqty_120 " +
            "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
            "  INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030 = t.custcd_120 " +
            " WHERE t.saup_120=@S AND t.ymd_120=@Y " +
            " ORDER BY t.custcd_120, t.jpcd_120", new { S = q.Saup, Y = q.Ymd });
        return r.AsList();
    }

    public IReadOnlyList<SalesRow> GetDeliveryNote(LedgerQuery q) =>
        Task.Run(() => GetDeliveryNoteAsync(q)).GetAwaiter().GetResult();

    // 원P242 — 업무월보 (매출거래원장 거래처별 집계)
    public async Task<IReadOnlyList<CarTaxInvoiceMonthlySummaryRow>> GetStatementSummaryAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // cnt counts distinct slips per customer by joining the date text with the slip number:
        // 20240301 and 12 give 2024030112. Results reuse CarTaxInvoiceMonthlySummaryRow.
        var r = await cn.QueryAsync<CarTaxInvoiceMonthlySummaryRow>(
            "SELECT a.custcd_120 AS custcd, ISNULL(c.sangho_030,'') AS sangho, " +
            "       COUNT(DISTINCT a.ymd_120 + CAST(a.junno_120 AS varchar(10))) AS cnt, " +
            "       SUM(a.amt_120) AS amt, SUM(a.vat_120) AS vat " +
            "  FROM CAR120 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_120 AND c.custcd_030=a.custcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120 BETWEEN @ST AND @ED " +
            " GROUP BY a.custcd_120, c.sangho_030 ORDER BY a.custcd_120",
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarTaxInvoiceMonthlySummaryRow> GetStatementSummary(LedgerQuery q) =>
        Task.Run(() => GetStatementSummaryAsync(q)).GetAwaiter().GetResult();

    // 원P231 — 판매가격 변동표
    public async Task<IReadOnlyList<CarJpPriceRow>> GetJpPriceChangeAsync(LedgerQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // group is bracketed because it is a reserved word in T-SQL. Product names come from a
        // LEFT JOIN, so unmatched codes show an empty name, and a null sys_user becomes an empty
        // string.
        var r = await cn.QueryAsync<CarJpPriceRow>(
            "SELECT a.ymd_090 AS ymd, a.group_090 AS [group], a.jpcd_090 AS jpcd, ISNULL(j.jpnm_020,'') AS jpnm, " +
            "       a.eagaa_090 AS eagaa, a.eagab_090 AS eagab, a.eagac_090 AS eagac, a.eagad_090 AS eagad, " +
            "       a.proa_090 AS proa, ISNULL(a.sys_user,'') AS u " +
            "  FROM CAR090 a LEFT JOIN CAR020 j ON j.saup_020=@S AND j.jpcd_020=a.jpcd_090 " +
            " WHERE a.saup_090=@S AND a.ymd_090 BETWEEN @ST AND @ED " +
            " ORDER BY a.ymd_090, a.jpcd_090", new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd });
        return r.AsList();
    }

    public IReadOnlyList<CarJpPriceRow> GetJpPriceChange(LedgerQuery q) =>
        Task.Run(() => GetJpPriceChangeAsync(q)).GetAwaiter().GetResult();

    private static string BuildTaxPart(string slot, string ymP, string fCust, string fBuse)
    {
        var cols = new List<string>();
        // This column order must be the same in every part and in the outer SELECT, because UNION
        // ALL matches columns by position.
        foreach (var c in new[] { "vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three" })
        {
            // The CASE reads vatgb_120 outside the aggregate, which is valid because the part
            // groups by vatgb_120. A customer with both classes in a month yields two rows, which
            // the outer SUM adds.
            if (c == "vat_" + slot)       cols.Add("CASE WHEN vatgb_120='과세' THEN SUM(hap_120) ELSE 0 END AS " + c);
            else if (c == "amt_" + slot)  cols.Add("CASE WHEN vatgb_120<>'과세' THEN SUM(hap_120) ELSE 0 END AS " + c);
            else                          cols.Add("0 AS " + c);
        }
        // Comma joins with their conditions in WHERE; fCust and fBuse attach as extra AND clauses
        // before the GROUP BY.
        return "SELECT custcd_120, sangho_030, " + string.Join(", ", cols) +
               " FROM CAR120, WJ020, CAR030 WHERE saup_120=@S AND saup_030=@S" +
               " AND SUBSTRING(ymd_120,1,6)=" + ymP + " AND custcd_120=custcd_030 AND jpcd_120=jpcd_020 " +
               fCust + fBuse + " GROUP BY custcd_120, sangho_030, vatgb_120 ";
    }

    /// <summary>
    /// Payment part for the same matrix: card_&lt;slot&gt; and bank_&lt;slot&gt; take CAR140 sums,
    /// and every other column is 0. custcd_140 is aliased custcd_120 so this column lines up with
    /// the tax parts and the outer GROUP BY.
    /// </summary>
    private static string BuildCardPart(string slot, string ymP, string fCust, string fBuse)
    {
        var cols = new List<string>();
        foreach (var c in new[] { "vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three" })
        {
            if (c == "card_" + slot)      cols.Add("SUM(card_140) AS " + c);
            else if (c == "bank_" + slot) cols.Add("SUM(bank_140) AS " + c);
            else                          cols.Add("0 AS " + c);
        }
        return "SELECT custcd_140 AS custcd_120, sangho_030, " + string.Join(", ", cols) +
               " FROM CAR140, CAR030 WHERE saup_140=@S AND saup_030=@S" +
               " AND SUBSTRING(ymd_140,1,6)=" + ymP + " AND custcd_140=custcd_030 " +
               fCust + fBuse + " GROUP BY custcd_140, sangho_030 ";
    }

    /// <summary>
    /// CAR325 part for the quarterly sales report. vat_&lt;slot&gt; receives SUM(slamt_325),
    /// amt_&lt;slot&gt; receives SUM(slvat_325), and card_ and bank_ receive the CAR325 card and
    /// bank sums. All other columns are 0.
    /// </summary>
    private static string BuildQTaxPart(string slot, string ymP, string fCust, string fBuse)
    {
        var cols = new List<string>();
        foreach (var c in new[] { "vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three" })
        {
            if (c == "vat_" + slot)       cols.Add("SUM(slamt_325) AS " + c);
            else if (c == "amt_" + slot)  cols.Add("SUM(slvat_325) AS " + c);
            else if (c == "card_" + slot) cols.Add("SUM(card_325) AS " + c);
            else if (c == "bank_" + slot) cols.Add("SUM(bank_325) AS " + c);
            else                          cols.Add("0 AS " + c);
        }
        return "SELECT custcd_325 AS custcd, sangho_030 AS sangho, " + string.Join(", ", cols) +
               " FROM CAR325, CAR030 WHERE saup_325 = @S AND saup_030 = @S" +
               " AND SUBSTRING(ymd_325,1,6) = " + ymP + " AND custcd_325 = custcd_030 " +
               fCust + fBuse + " GROUP BY custcd_325, sangho_030 ";
    }

    /// <summary>
    /// CAR324 counterpart of BuildQTaxPart for the purchase report. It places the ibamt_324,
    /// ibvat_324, card_324 and bank_324 sums in the same four slot columns and aliases the key
    /// columns custcd and sangho.
    /// </summary>
    private static string BuildQTaxBuyPart(string slot, string ymP, string fCust, string fBuse)
    {
        var cols = new List<string>();
        foreach (var c in new[] { "vat_one","amt_one","card_one","bank_one","vat_two","amt_two","card_two","bank_two","vat_three","amt_three","card_three","bank_three" })
        {
            if (c == "vat_" + slot)       cols.Add("SUM(ibamt_324) AS " + c);
            else if (c == "amt_" + slot)  cols.Add("SUM(ibvat_324) AS " + c);
            else if (c == "card_" + slot) cols.Add("SUM(card_324) AS " + c);
            else if (c == "bank_" + slot) cols.Add("SUM(bank_324) AS " + c);
            else                          cols.Add("0 AS " + c);
        }
        return "SELECT custcd_324 AS custcd, sangho_030 AS sangho, " + string.Join(", ", cols) +
               " FROM CAR324, CAR030 WHERE saup_324 = @S AND saup_030 = @S" +
               " AND SUBSTRING(ymd_324,1,6) = " + ymP + " AND custcd_324 = custcd_030 " +
               fCust + fBuse + " GROUP BY custcd_324, sangho_030 ";
    }
}
