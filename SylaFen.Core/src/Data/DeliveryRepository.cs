/*
 * Runs read-only report queries through Dapper, each building its SQL in a StringBuilder and
 * appending an optional filter only when the matching LedgerQuery field is non-empty. Each async
 * method opens its own SqlConnection from the provider's main connection string, maps rows to a
 * model type and returns them as a list. Each sync wrapper runs its async method on the thread
 * pool and blocks for the result. The first report runs two queries on one connection and merges
 * them in memory by trimmed product code. The second sums a carry-over subquery and a period
 * subquery per group.
 */
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public class DeliveryRepository
{
    private readonly IDbConnectionProvider _db;

    public DeliveryRepository(IDbConnectionProvider db) { _db = db; }

    // ==================== 거래처별 사업장 매입 (WJ310_121) Async ====================
    public async Task<IReadOnlyList<DeliveryPurchaseRow>> GetDeliverySaupPurchaseAsync(LedgerQuery q)
    {
        // Distinct product rows for the date. The inner join on t keeps only WJ120 rows whose
        // customer has a WJ030 record for site @S. The left join on c looks up sangho for the
        // product's custcd_020 and falls back to ''.
        var jpSql = new StringBuilder();
        jpSql.Append("SELECT DISTINCT j.custcd_020 AS custcd_020, ISNULL(c.sangho_030,'') AS sangho, ");
        jpSql.Append("       a.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, j.danwi_020 AS danwi_020 ");
        jpSql.Append("  FROM WJ120 a ");
        jpSql.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_120 ");
        jpSql.Append("  INNER JOIN WJ030 t ON t.saup_030 = @S AND t.custcd_030 = a.custcd_120 ");
        jpSql.Append("  LEFT JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = j.custcd_020 ");
        jpSql.Append(" WHERE a.ymd_120 = @Y ");
        // The anonymous parameter object carries all five values. The SQL references only the
        // filters appended here.
        if (!string.IsNullOrEmpty(q.CustCd)) jpSql.Append(" AND j.custcd_020 = @C ");
        if (!string.IsNullOrEmpty(q.Car)) jpSql.Append(" AND t.car_030 = @CAR ");
        if (!string.IsNullOrEmpty(q.Orgb)) jpSql.Append(" AND j.orgb_020 = @O ");
        jpSql.Append(" ORDER BY j.custcd_020, a.jpcd_120 ASC");

        // This query ignores the CustCd and Orgb filters. Its quantities are matched to the
        // product rows by product code alone, so they are totals across every customer of the site
        // for that date.
        var qtySql = new StringBuilder();
        qtySql.Append("SELECT a.jpcd_120 AS jpcd, a.totqty_120 AS qty ");
        qtySql.Append("  FROM WJ120 a ");
        qtySql.Append("  INNER JOIN WJ030 t ON t.saup_030 = @S AND t.custcd_030 = a.custcd_120 ");
        qtySql.Append(" WHERE a.ymd_120 = @Y ");
        if (!string.IsNullOrEmpty(q.Car)) qtySql.Append(" AND t.car_030 = @CAR ");
        // Rows are dropped when eaqty_120 is null or zero, even though the value read is
        // totqty_120.
        qtySql.Append("   AND ISNULL(a.eaqty_120,0) <> 0 ");
        qtySql.Append(" ORDER BY a.jpcd_120 ASC");

        var p = new { S = q.Saup, Y = q.Ymd, C = q.CustCd, CAR = q.Car, O = q.Orgb };

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var jpRows = Dapper.SqlMapper.AsList(await cn.QueryAsync<DeliveryPurchaseRow>(jpSql.ToString(), p));

        // Dapper maps value tuples by column position, so the order jpcd, qty in the SELECT
        // matters.
        var qtyRows = await cn.QueryAsync<(string? jpcd, decimal? qty)>(qtySql.ToString(), p);
        var qtyMap = new Dictionary<string, (List<string> list, decimal total)>();
        foreach (var (jpcd, qty) in qtyRows)
        {
            // The key is trimmed and a null code becomes "", so padded codes still match the keys
            // built from the first query.
            var key = (jpcd ?? "").Trim();
            if (!qtyMap.TryGetValue(key, out var v)) { v = (new List<string>(), 0m); qtyMap[key] = v; }
            var n = qty ?? 0m;
            // Each quantity is formatted with one decimal, e.g. 3 gives "3.0" and 1.5 gives "1.5".
            // For those two rows the product gets qtyList "3.0/1.5" and totQty 4.5.
            v.list.Add(n.ToString("##0.0", System.Globalization.CultureInfo.InvariantCulture));
            v.total += n;
            // The tuple is a value type, so the updated total in v must be written back to the
            // dictionary. Without this, totals would stay at the first quantity.
            qtyMap[key] = v;
        }

        foreach (var r in jpRows)
        {
            var key = (r.jpcd_120 ?? "").Trim();
            // Products without quantity rows get an empty string and zero, so qtyList is never
            // left null.
            if (qtyMap.TryGetValue(key, out var agg))
            {
                r.qtyList = string.Join("/", agg.list);
                r.totQty = agg.total;
            }
            else
            {
                r.qtyList = "";
                r.totQty  = 0;
            }
        }
        return jpRows;
    }

    // Sync wrappers
    public IReadOnlyList<DeliveryPurchaseRow> GetDeliverySaupPurchase(LedgerQuery q) => Task.Run(() => GetDeliverySaupPurchaseAsync(q)).GetAwaiter().GetResult();


    // ==================== 업체별 매출순이익 (WJ040) Async ====================
    public async Task<IReadOnlyList<DeliveryProfitRow>> GetDeliveryProfitSummaryAsync(LedgerQuery q)
    {
        // Takes the first six characters of StartYmd and adds day "00", so YYYYMMDD becomes
        // YYYYMM00. A null or shorter StartYmd gives "00000000".
        string staBeforeAll = (q.StartYmd?.Length >= 6 ? q.StartYmd[..6] : "000000") + "00";
        string brWhere = "";
        // The same filter text is appended to both subqueries so carry-over and period rows are
        // filtered alike. Here @C binds Car, not a customer code.
        if (!string.IsNullOrEmpty(q.Buse)) brWhere += " AND buse = @B ";
        if (!string.IsNullOrEmpty(q.Car)) brWhere += " AND car = @C ";

        var sb = new StringBuilder();
        sb.Append("SELECT buse, busenm, custcd, sangho, ");
        sb.Append("       SUM(junmisu) AS junmisu, SUM(hap) AS hap, SUM(bphap) AS bphap, ");
        sb.Append("       SUM(cash) AS cash, SUM(bill) AS bill, SUM(halin) AS halin, SUM(wonhap) AS wonhap, ");
        // profit is hap + bphap - wonhap. hunmisu is the carry-over plus sales minus receipts.
        // With junmisu 100, hap 50, bphap 0, cash 30, bill 0 and halin 0, hunmisu is 120.
        sb.Append("       SUM(hap + bphap - wonhap) AS profit, ");
        sb.Append("       SUM(junmisu + hap + bphap - cash - bill - halin) AS hunmisu ");
        sb.Append("  FROM ( ");
        // (1) 월미수 이월: baseDate(YYYYMM00) ~ sta(YYYYMM00) 미만 누적 미수
        sb.Append("    SELECT buse, busenm, custcd, sangho, ");
        // The carry-over subtracts slcard and slbank separately. The period half folds them into
        // cash, so both halves reduce hunmisu by the same amounts.
        sb.Append("           (junmisu + hap + bphap - cash - slcard - slbank - bill - halin) AS junmisu, ");
        // Zero columns keep the UNION ALL column lists aligned and stop carry-over rows from
        // adding to period totals.
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS hap, CAST(0 AS DECIMAL(18,0)) AS bphap, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS cash, CAST(0 AS DECIMAL(18,0)) AS bill, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS halin, CAST(0 AS DECIMAL(18,0)) AS wonhap ");
        sb.Append("      FROM WJ320_VIEW_SALESUM ");
        sb.Append("     WHERE saup = @S AND ymd >= @GI AND ymd < @ST " + brWhere);
        sb.Append("    UNION ALL ");
        // (2) 기간 구간(sta~end): 매출+입금 (월마감일 '00' 제외)
        sb.Append("    SELECT buse, busenm, custcd, sangho, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS junmisu, ");
        sb.Append("           (hap) AS hap, (bphap) AS bphap, (cash + slcard + slbank) AS cash, (bill) AS bill, ");
        sb.Append("           (halin) AS halin, (wonhap) AS wonhap ");
        sb.Append("      FROM WJ320_VIEW_SALESUM ");
        // Rows with day '00' inside the range are skipped. They count only when they fall before
        // StartYmd as carry-over.
        sb.Append("     WHERE saup = @S AND ymd BETWEEN @ST AND @ED AND SUBSTRING(ymd,7,2) <> '00' " + brWhere);
        sb.Append("  ) aa ");
        sb.Append("  GROUP BY buse, busenm, custcd, sangho ORDER BY custcd ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<DeliveryProfitRow>(sb.ToString(), new
        {
            S = q.Saup,
            GI = staBeforeAll, ST = q.StartYmd, ED = q.EndYmd, B = q.Buse, C = q.Car
        });
        return rows.AsList();
    }
    public IReadOnlyList<DeliveryProfitRow> GetDeliveryProfitSummary(LedgerQuery q) => Task.Run(() => GetDeliveryProfitSummaryAsync(q)).GetAwaiter().GetResult();


    // ==================== 제품별 매출순이익 (WJ050) Async ====================
    public async Task<IReadOnlyList<DeliveryProductProfitRow>> GetDeliveryProductProfitAsync(LedgerQuery q)
    {
        // The comma joins are tied together in the WHERE clause: WJ120 to WJ030 by customer code
        // and WJ120 to WJ020 by product code. The site filter applies through WJ030. eaqty sums
        // totqty_120.
        var sb = new StringBuilder();
        sb.Append("SELECT jpcd_120 AS jpcd_120, jpnm_020 AS jpnm_020, unit_020 AS unit_020, danwi_020 AS danwi_020, ");
        sb.Append("       SUM(totqty_120) AS eaqty, SUM(amt_120) AS amt_120, SUM(vat_120) AS vat_120, ");
        sb.Append("       SUM(hap_120) AS hap_120, SUM(ibhap_120) AS ibhap_120, SUM(hap_120 - ibhap_120) AS profit ");
        sb.Append("  FROM WJ120, WJ020, WJ030 ");
        sb.Append(" WHERE saup_030 = @S AND ymd_120 BETWEEN @ST AND @ED ");
        sb.Append("   AND custcd_120 = custcd_030 AND jpcd_120 = jpcd_020 ");
        if (!string.IsNullOrEmpty(q.Buse)) sb.Append(" AND buse_030 = @B ");
        if (!string.IsNullOrEmpty(q.Car)) sb.Append(" AND car_030 = @C ");
        // The product range applies only when JpCdEnd is set. A null JpCd becomes '', which leaves
        // the lower bound open.
        if (!string.IsNullOrEmpty(q.JpCdEnd)) sb.Append(" AND jpcd_020 BETWEEN ISNULL(@SJ,'') AND @EJ ");
        sb.Append(" GROUP BY jpcd_120, jpnm_020, unit_020, danwi_020 ORDER BY jpnm_020");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<DeliveryProductProfitRow>(sb.ToString(), new
        {
            S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, B = q.Buse, C = q.Car, SJ = q.JpCd, EJ = q.JpCdEnd
        });
        return rows.AsList();
    }
    /// <summary>
    /// Task.Run lets the async method finish without the caller's synchronization context. The
    /// calling thread still blocks until it completes.
    /// </summary>
    public IReadOnlyList<DeliveryProductProfitRow> GetDeliveryProductProfit(LedgerQuery q) => Task.Run(() => GetDeliveryProductProfitAsync(q)).GetAwaiter().GetResult();
}
