/*
 * Reads sales ledger figures from SQL Server through Dapper for one logged-in customer
 * (LedgerQuery.LogCust), using date strings in yyyyMMdd form where a day part of "00" marks a
 * special row that period sums leave out. Each method builds its SQL in a StringBuilder, adding
 * optional filter clauses only when the matching query field is non-empty, and binds all values as
 * parameters. Each method opens its own connection from IDbConnectionProvider's main connection
 * string. Every async method has a blocking twin that runs it on the thread pool and waits for the
 * result.
 */
using System.Text;
using Dapper;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public class CarPurchaseRepository
{
    private readonly IDbConnectionProvider _db;
    public CarPurchaseRepository(IDbConnectionProvider db) { _db = db; }

    /// <summary>
    /// Takes the year-month of the start date and appends "00", so "20240315" becomes "20240300"; a
    /// null or shorter-than-six input gives "00000000".
    /// </summary>
    private static string Gi(string startYmd) => (startYmd != null && startYmd.Length >= 6 ? startYmd.Substring(0,6) : "000000") + "00";

    /// <summary>
    /// Returns per-customer rows for the requested period plus a month-to-date total block, using
    /// three queries on one connection.
    /// </summary>
    public async Task<Sale002Result> GetSummaryAsync(LedgerQuery q)
    {
        string gi = Gi(q.StartYmd);
        // First day of the start month, for example "20240301" for "20240315"; used only by the
        // month-to-date query.
        string monthStart = (q.StartYmd != null && q.StartYmd.Length >= 6 ? q.StartYmd.Substring(0,6) : "000000") + "01";
        string lc = q.LogCust;
        // These clauses hold only parameter names, never values, and go into all three queries so
        // the rows and the totals use the same filters.
        string fBuse = !string.IsNullOrEmpty(q.Buse) ? " AND bb.buse_030 = @BUSE " : "";
        string fCar  = !string.IsNullOrEmpty(q.Car) ? " AND bb.car_030 = @CAR " : "";

        var sb = new StringBuilder();
        sb.Append("SELECT aa.custcd_320 AS custcd, bb.sangho_030 AS sangho, ");
        sb.Append("  SUM(jun) AS jun, SUM(sale) AS sale, SUM(bpsale) AS bpsale, SUM(sale+bpsale) AS sunsale, ");
        sb.Append("  SUM(slcash) AS slcash, SUM(slcard) AS slcard, SUM(slbank) AS slbank, ");
        sb.Append("  SUM(slcash+slcard+slbank+slbill) AS slkum, SUM(halin) AS halin, ");
        sb.Append("  SUM(jun+sale+bpsale-slcash-slcard-slbank-slbill-halin) AS hun ");
        sb.Append(" FROM ( ");
        // First branch puts the net amount (sales plus second sales minus all payments and
        // discounts) of rows from the "00" day up to the day before the start into jun; the second
        // branch puts the period's component amounts in the other columns. Zero columns keep the
        // two branches aligned for UNION ALL.
        sb.Append("   SELECT saup_320, custcd_320, ");
        sb.Append("     (slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) AS jun, ");
        sb.Append("     0 AS sale, 0 AS bpsale, 0 AS slcash, 0 AS slcard, 0 AS slbank, 0 AS slbill, 0 AS halin ");
        sb.Append("   FROM WJ320 WHERE saup_320=@S AND custcd_320=@C AND ymd_320>=@GI AND ymd_320<@ST ");
        sb.Append("   UNION ALL ");
        sb.Append("   SELECT saup_320, custcd_320, 0, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320 ");
        // Rows whose day part is "00" are left out so they count only in jun.
        sb.Append("   FROM WJ320 WHERE saup_320=@S AND custcd_320=@C AND SUBSTRING(ymd_320,7,2)<>'00' AND ymd_320>=@ST AND ymd_320<=@ED ");
        sb.Append(" ) aa INNER JOIN WJ030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 ");
        // Only customers of the two listed customer kinds in WJ030 are kept.
        sb.Append(" WHERE bb.custgb_030 IN ('매출처','매출입') " + fBuse + fCar);
        sb.Append(" GROUP BY aa.custcd_320, bb.sangho_030 ORDER BY aa.custcd_320");

        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = (await cn.QueryAsync<SaleReportRow>(sb.ToString(),
            new { S = q.Saup, C = lc, GI = gi, ST = q.StartYmd, ED = q.EndYmd, BUSE = q.Buse, CAR = q.Car })).AsList();

        // Reads the net amount of the single "00" row of the start month only; SUM over no rows
        // gives NULL, which becomes 0.
        decimal mJun = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) FROM WJ320 aa INNER JOIN WJ030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 WHERE aa.saup_320=@S AND aa.custcd_320=@C AND aa.ymd_320=@GI AND bb.custgb_030 IN ('매출처','매출입') " + fBuse + fCar,
            new { S = q.Saup, C = lc, GI = gi, BUSE = q.Buse, CAR = q.Car }) ?? 0m;

        // Month-to-date components from the first of the start month to the end date, still
        // leaving out "00" rows.
        var r = await cn.QueryFirstOrDefaultAsync<(decimal? sale,decimal? bpsale,decimal? slcash,decimal? slcard,decimal? slbank,decimal? slbill,decimal? halin)>(
            "SELECT SUM(slhap_320) AS sale, SUM(slbphap_320) AS bpsale, SUM(slcash_320) AS slcash, SUM(slcard_320) AS slcard, SUM(slbank_320) AS slbank, SUM(slbill_320) AS slbill, SUM(slhalin_320) AS halin FROM WJ320 aa INNER JOIN WJ030 bb ON bb.saup_030=@S AND aa.custcd_320=bb.custcd_030 WHERE aa.saup_320=@S AND aa.custcd_320=@C AND SUBSTRING(aa.ymd_320,7,2)<>'00' AND aa.ymd_320>=@MST AND aa.ymd_320<=@ED AND bb.custgb_030 IN ('매출처','매출입') " + fBuse + fCar,
            new { S = q.Saup, C = lc, MST = monthStart, ED = q.EndYmd, BUSE = q.Buse, CAR = q.Car });
        decimal sale = r.sale ?? 0, bpsale = r.bpsale ?? 0, slcash = r.slcash ?? 0, slcard = r.slcard ?? 0, slbank = r.slbank ?? 0, slbill = r.slbill ?? 0, halin = r.halin ?? 0;
        // The month block's hun is the "00" amount plus sales minus payments and discounts. For
        // example, jun 100, sale 50, bpsale 0, slcash 30 and halin 5 give 115.
        var monthly = new SaleMonthlyTotal {
            jun = mJun, sale = sale, bpsale = bpsale, sunsale = sale + bpsale,
            slcash = slcash, slcard = slcard, slbank = slbank, slbill = slbill, slkum = slcash + slcard + slbank + slbill, halin = halin,
            hun = mJun + sale + bpsale - slcash - slcard - slbank - slbill - halin };
        return new Sale002Result { Rows = rows, Monthly = monthly };
    }
    /// <summary>
    /// Blocks the caller until the query finishes; Task.Run keeps the awaits off the caller's
    /// synchronization context.
    /// </summary>
    public Sale002Result GetSummary(LedgerQuery q) => Task.Run(() => GetSummaryAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Lists WJ120 detail rows for the logged-in customer between the start and end dates
    /// inclusive, ordered by date, then slip number and sequence.
    /// </summary>
    public async Task<IReadOnlyList<SalesRow>> GetHqPurchaseLedgerAsync(LedgerQuery q)
    {
        var sb = new StringBuilder();
        HqLedgerSelect(sb);
        sb.Append(" WHERE aa.custcd_120=@LC AND aa.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND cc.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND cc.car_030=@CAR ");
        // Sort1 and Sort2 filter on the product table's sort columns through the DAE and JUNG
        // parameters.
        if (!string.IsNullOrEmpty(q.Sort1)) sb.Append(" AND bb.sort1_020=@DAE ");
        if (!string.IsNullOrEmpty(q.Sort2)) sb.Append(" AND bb.sort2_020=@JUNG ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND aa.vatgb_120=@VAT ");
        sb.Append(" ORDER BY aa.ymd_120, aa.custcd_120, aa.junno_120, aa.seq_120");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SalesRow>(sb.ToString(),
            new { S = q.Saup, LC = q.LogCust, ST = q.StartYmd, ED = q.EndYmd, BUSE = q.Buse, CAR = q.Car, DAE = q.Sort1, JUNG = q.Sort2, VAT = q.VatGb });
        return rows.AsList();
    }
    public IReadOnlyList<SalesRow> GetHqPurchaseLedger(LedgerQuery q) => Task.Run(() => GetHqPurchaseLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Same source as the purchase ledger, but it can filter by product code and the product's orgb
    /// column, and it orders by product name first.
    /// </summary>
    public async Task<IReadOnlyList<SalesRow>> GetHqProductLedgerAsync(LedgerQuery q)
    {
        var sb = new StringBuilder();
        HqLedgerSelect(sb);
        sb.Append(" WHERE aa.custcd_120=@LC AND aa.ymd_120 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND aa.jpcd_120=@JP ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND cc.buse_030=@BUSE ");
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND cc.car_030=@CAR ");
        if (!string.IsNullOrEmpty(q.Orgb)) sb.Append(" AND bb.orgb_020=@ORGB ");
        if (!string.IsNullOrEmpty(q.VatGb)) sb.Append(" AND aa.vatgb_120=@VAT ");
        sb.Append(" ORDER BY bb.jpnm_020, aa.ymd_120, aa.custcd_120, aa.junno_120, aa.seq_120");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SalesRow>(sb.ToString(),
            new { S = q.Saup, LC = q.LogCust, ST = q.StartYmd, ED = q.EndYmd, JP = q.JpCd, BUSE = q.Buse, CAR = q.Car, ORGB = q.Orgb, VAT = q.VatGb });
        return rows.AsList();
    }
    public IReadOnlyList<SalesRow> GetHqProductLedger(LedgerQuery q) => Task.Run(() => GetHqProductLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Writes the shared column list and joins for both ledger queries; callers must append a WHERE
    /// clause and bind S. Because the joins are inner, a detail row with no matching product or
    /// customer record is dropped.
    /// </summary>
    private static void HqLedgerSelect(StringBuilder sb)
    {
        sb.Append("SELECT aa.ymd_120 AS ymd, aa.custcd_120 AS custcd_120, cc.sangho_030 AS sangho_030, ");
        sb.Append("       aa.junno_120 AS junno_120, aa.seq_120 AS seq_120, aa.jpcd_120 AS jpcd_120, ");
        sb.Append("       bb.jpnm_020 AS jpnm_020, bb.unit_020 AS unit_020, bb.danwi_020 AS danwi_020, ");
        sb.Append("       aa.boxqty_120 AS boxqty_120, aa.eaqty_120 AS eaqty_120, ");
        sb.Append("       aa.slboxga_120 AS slboxga_120, aa.sleaga_120 AS sleaga_120, ");
        sb.Append("       aa.amt_120 AS amt_120, aa.vat_120 AS vat_120, aa.hap_120 AS hap_120, ");
        sb.Append("       aa.gubun_120 AS gubun_120, aa.vatgb_120 AS vatgb_120, aa.memo_120 AS memo_120 ");
        sb.Append("  FROM WJ120 aa INNER JOIN WJ020 bb ON bb.jpcd_020=aa.jpcd_120 ");
        sb.Append("  INNER JOIN WJ030 cc ON cc.saup_030=@S AND cc.custcd_030=aa.custcd_120 ");
    }

    /// <summary>
    /// Merges WJ140 and WJ150 entries for the logged-in customer into one list ordered by date and
    /// customer. WJ140 rows supply cash, card, bank and discount, and WJ150 rows supply only the
    /// bill amount.
    /// </summary>
    public async Task<IReadOnlyList<CarHqReceiptLedgerRow>> GetHqReceiptLedgerAsync(LedgerQuery q)
    {
        string fBuse = !string.IsNullOrEmpty(q.Buse) ? " AND c.buse_030=@BUSE " : "";
        string fCar  = !string.IsNullOrEmpty(q.Car) ? " AND c.car_030=@CAR " : "";
        // The customer-code range applies only when CustCd is set and is then bounded by CustCd
        // and CustCdEnd.
        string range = !string.IsNullOrEmpty(q.CustCd) ? " AND a.custcd_140>=@SC AND a.custcd_140<=@EC " : "";
        string range2= !string.IsNullOrEmpty(q.CustCd) ? " AND a.custcd_150>=@SC AND a.custcd_150<=@EC " : "";
        var sb = new StringBuilder();
        sb.Append("(SELECT a.ymd_140 AS ymd, a.custcd_140 AS custcd, c.sangho_030 AS sangho, ");
        sb.Append("        a.cash_140 AS cash, a.card_140 AS card, a.bank_140 AS bank, a.halin_140 AS halin, ");
        // The zero placeholders get an explicit numeric type. hun is a correlated running net for
        // the row's month up to its date, so a row dated "20240315" sums WJ320 rows from
        // "20240300" to "20240315".
        sb.Append("        CAST(0 AS numeric(18,0)) AS bill, a.memo_140 AS memo, (SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) FROM WJ320 WHERE saup_320=@S AND custcd_320=@C AND SUBSTRING(ymd_320,1,6)=SUBSTRING(a.ymd_140,1,6) AND ymd_320<=a.ymd_140) AS hun ");
        sb.Append(" FROM WJ140 a INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_140 ");
        // The inner join drops entries whose customer department has no 'P' row in WJ010.
        sb.Append("   INNER JOIN WJ010 d ON d.saup_010=@S AND d.gubun_010='P' AND d.code_010=c.buse_030 ");
        sb.Append(" WHERE a.custcd_140=@C AND a.ymd_140>=@ST AND a.ymd_140<=@ED " + fBuse + fCar + range + ") ");
        sb.Append(" UNION ALL ");
        sb.Append("(SELECT a.ymd_150 AS ymd, a.custcd_150 AS custcd, c.sangho_030 AS sangho, ");
        sb.Append("        CAST(0 AS numeric(18,0)) AS cash, CAST(0 AS numeric(18,0)) AS card, CAST(0 AS numeric(18,0)) AS bank, ");
        sb.Append("        CAST(0 AS numeric(18,0)) AS halin, a.kum_150 AS bill, a.memo_150 AS memo, (SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) FROM WJ320 WHERE saup_320=@S AND custcd_320=@C AND SUBSTRING(ymd_320,1,6)=SUBSTRING(a.ymd_150,1,6) AND ymd_320<=a.ymd_150) AS hun ");
        sb.Append(" FROM WJ150 a INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=a.custcd_150 ");
        sb.Append("   INNER JOIN WJ010 d ON d.saup_010=@S AND d.gubun_010='P' AND d.code_010=c.buse_030 ");
        // Only WJ150 rows with the listed gbkum_150 value are included.
        sb.Append(" WHERE a.custcd_150=@C AND a.ymd_150>=@ST AND a.ymd_150<=@ED AND a.gbkum_150='입금' " + fBuse + fCar + range2 + ") ");
        sb.Append(" ORDER BY ymd, custcd");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<CarHqReceiptLedgerRow>(sb.ToString(),
            new { S = q.Saup, C = q.LogCust, ST = q.StartYmd, ED = q.EndYmd, BUSE = q.Buse, CAR = q.Car, SC = q.CustCd, EC = q.CustCdEnd });
        return rows.AsList();
    }
    public IReadOnlyList<CarHqReceiptLedgerRow> GetHqReceiptLedger(LedgerQuery q) => Task.Run(() => GetHqReceiptLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>
    /// Builds one row per customer with four sums over WJ320 relative to the end date's month. Each
    /// UNION ALL branch fills one sum and zeroes the others, and GROUP BY adds them up.
    /// </summary>
    public async Task<IReadOnlyList<SaleMisuRow>> GetHqMisuAsync(LedgerQuery q)
    {
        string dd = q.EndYmd ?? "";
        // For example, "20240115" gives endMm "202401", gi "20240100" and prevMm "202312". If the
        // date does not parse, prevMm equals endMm, so the previous-month and current-month sales
        // cover the same month.
        string endMm = dd.Length >= 6 ? dd.Substring(0, 6) : dd;
        string gi = endMm + "00";
        string prevMm;
        if (dd.Length >= 8 && System.DateTime.TryParseExact(dd, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out var d)) prevMm = d.AddMonths(-1).ToString("yyyyMM");
        else prevMm = endMm;
        // Always limits the report to the logged-in customer, with optional department and car
        // filters added after it.
        string f = " AND t.custcd_320 = @C ";
        if (!string.IsNullOrEmpty(q.Buse)) f += " AND c.buse_030 = @B ";
        if (!string.IsNullOrEmpty(q.Car)) f += " AND c.car_030  = @CR ";
        var sb = new StringBuilder();
        sb.Append("SELECT custcd, sangho, busecd, busenm, telno1, ");
        sb.Append("       SUM(junmisu) AS junmisu, SUM(junsale) AS junsale, SUM(hunsale) AS hunsale, SUM(hunmisu) AS hunmisu ");
        sb.Append(" FROM ( ");
        // The department name falls back to the department code when WJ010 has no matching 'P'
        // row.
        sb.Append("   SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030) AS busenm, c.telno1_030 AS telno1, ");
        sb.Append("          0 AS junmisu, 0 AS junsale, 0 AS hunsale, (t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320) AS hunmisu ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        // hunmisu is the net from the "00" row through the end date inclusive.
        sb.Append("    WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @GI AND @AC " + " AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append("   UNION ALL ");
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        sb.Append("          (t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320), 0, 0, 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        // junmisu is the net of the "00" row alone.
        sb.Append("    WHERE t.saup_320 = @S AND t.ymd_320 = @GI " + " AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append("   UNION ALL ");
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        sb.Append("          0, (t.slhap_320 + t.slbphap_320), 0, 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        // junsale is the gross sales of the previous month, leaving out its "00" row.
        sb.Append("    WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @PM AND SUBSTRING(t.ymd_320,7,2) <> '00' " + " AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append("   UNION ALL ");
        sb.Append("   SELECT c.custcd_030, c.sangho_030, c.buse_030, ISNULL((SELECT TOP 1 name_010 FROM WJ010 WHERE saup_010 = c.saup_030 AND gubun_010 = 'P' AND code_010 = c.buse_030), c.buse_030), c.telno1_030, ");
        sb.Append("          0, 0, (t.slhap_320 + t.slbphap_320), 0 ");
        sb.Append(" FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
        // hunsale is the gross sales of the end date's month, leaving out its "00" row.
        sb.Append("    WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @CM AND SUBSTRING(t.ymd_320,7,2) <> '00' " + " AND c.custgb_030 IN ('매출처','매출입') " + f);
        sb.Append(" ) aa ");
        sb.Append(" GROUP BY custcd, sangho, busecd, busenm, telno1 ");
        // With MisuOnly set, customers whose hunmisu sums to zero are removed after grouping.
        if (q.MisuOnly) sb.Append(" HAVING SUM(hunmisu) <> 0 ");
        sb.Append(" ORDER BY busecd, custcd ASC");
        await using var cn = new Microsoft.Data.SqlClient.SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<SaleMisuRow>(sb.ToString(),
            new { S = q.Saup, C = q.LogCust, GI = gi, AC = dd, PM = prevMm, CM = endMm, B = q.Buse, CR = q.Car });
        return rows.AsList();
    }
    /// <summary>
    /// Blocking wrapper that runs GetHqMisuAsync on the thread pool and waits for its rows.
    /// </summary>
    public IReadOnlyList<SaleMisuRow> GetHqMisu(LedgerQuery q) => Task.Run(() => GetHqMisuAsync(q)).GetAwaiter().GetResult();
}
