/*
 * Builds and runs inventory report queries with Dapper against SQL Server and returns typed row
 * lists. Most methods build their T-SQL in a StringBuilder in a fixed order: SELECT and FROM, then
 * a WHERE on saup and a date range. Further AND clauses are added only for non-empty StockQuery
 * fields, followed by GROUP BY, a HAVING chosen by Mode, and ORDER BY. Every value is bound as a
 * named parameter through an anonymous object. Dates are handled as strings, and when
 * PeriodStartYmd is empty several methods start at AsOfYmd's month with day 00. The connection
 * provider is the only shared state: each call opens its own SqlConnection, and each synchronous
 * method blocks on its async twin.
 */
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

/// <summary>
/// 재고 조회 — WJ310(재고집계), WJ190(실사), WJ180, WJ110/WJ120(매입/매출), WJ160(이동) 테이블을 직접 집계.
/// 필터에 따라 WHERE절을 동적으로 조립한다.
/// </summary>
public class StockRepository
{
    /// <summary>
    /// The provider is asked for the main connection string on every call. No connection is kept
    /// between calls, so each query method creates and disposes its own SqlConnection.
    /// </summary>
    private readonly IDbConnectionProvider _db;

    /// <summary>
    /// A null provider is not rejected here. It would fail with a NullReferenceException at the
    /// first query that asks it for a connection string.
    /// </summary>
    public StockRepository(IDbConnectionProvider db)
    {
        _db = db;
    }

    /// <summary>재고 조회(일계) — 기준일 단일일자 피벗.</summary>
    public async Task<IReadOnlyList<StockRow>> GetStockAsync(StockQuery q)
    {
        // 전기이월(ymd<AC eahun)/입고/이동입고/입고반납/판매/판매반납/이동출고/실사 각각 AC 단일일자 기준 피벗.
        var sql = new StringBuilder();
        // WJ310 rows are joined to their WJ020 item and summed per item. The CASE expressions send
        // rows dated before AC to eajun and rows dated AC to the movement columns. For example,
        // with eahun_310 of 10 on an earlier day and 5 on AC, eajun is 10 and eahun is 15, because
        // eahun sums every row in the range.
        sql.Append("SELECT dbo.fnGetSearch('0000','L',j.lot_020) AS lotnm, t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, ");
        sql.Append("       j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 < @AC THEN t.eahun_310 ELSE 0 END)      AS eajun, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibgo_310 ELSE 0 END)     AS eaibgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvibgo_310 ELSE 0 END)   AS eamvibgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibbp_310 ELSE 0 END)     AS eaibbp, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.easale_310 ELSE 0 END)     AS easale, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.easlbp_310 ELSE 0 END)     AS easlbp, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvchulgo_310 ELSE 0 END) AS eamvchulgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.easilsa_310 ELSE 0 END)    AS easilsa, ");
        sql.Append("       SUM(t.eahun_310) AS eahun, ");
        // Each row's quantity times the WJ020 unit value is rounded before summing, so the result
        // can differ from rounding the total. Two rows of 1 at a unit value of 0.4 give 0 + 0 = 0,
        // not ROUND(0.8) = 1.
        sql.Append("       SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) AS eaamt ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        // GI..AC bounds every column, so rows dated before GI count nowhere and eajun only covers
        // GI up to the day before AC. Each AND below is appended only when its filter is
        // non-empty.
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @AC ");

        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        // The code range and the name range are exclusive. A non-empty StartJpCd switches to the
        // code BETWEEN and ignores the name bounds; otherwise the name range always applies, even
        // when both name bounds are empty.
        if (!string.IsNullOrEmpty(q.StartJpCd))
            sql.Append("   AND t.jpcd_310 BETWEEN @JP1 AND @JP2 ");
        else
            sql.Append("   AND j.jpnm_020 BETWEEN @NM1 AND @NM2 ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append("   AND j.sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append("   AND j.sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append("   AND j.sort3_020 = @S3 ");
        if (!string.IsNullOrEmpty(q.Lot)) sql.Append("   AND j.lot_020 = @LOT ");

        // Every non-aggregated output column is grouped, so one row comes back per item. lot_020
        // is included because the lotnm expression reads it.
        sql.Append(" GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.lot_020 ");

        // 조회 모드: 재고 또는 입출고가 있는 품목 / 기준일 입출고가 있는 품목만.
        if (q.Mode == StockSearchMode.InOutHasStock)
        {
            // InOutHasStock keeps an item if any output column is non-zero: opening stock, any
            // AC-day movement, the total or the amount. An item whose rows net to zero on every
            // column is dropped.
            sql.Append(" HAVING SUM(CASE WHEN t.ymd_310 < @AC THEN t.eahun_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easale_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easlbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvchulgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easilsa_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(t.eahun_310) <> 0 ");
            sql.Append("     OR SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) <> 0 ");
        }
        else if (q.Mode == StockSearchMode.InventoryOnly)
        {
            // InventoryOnly keeps only items with a non-zero movement column on AC itself, so
            // stock carried from earlier days does not qualify on its own. Any other Mode appends
            // no HAVING, and every grouped item is returned.
            sql.Append(" HAVING SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easale_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easlbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvchulgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easilsa_310 ELSE 0 END) <> 0 ");
        }

        sql.Append(" ORDER BY j.jpnm_020 ASC");

        // await using disposes the connection when the method returns. Dapper opens the closed
        // connection for the query and closes it again.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Parameters bind by name, so Saup supplies @SAUP, and values whose clause was not
        // appended go unused. NM1 defaults to an empty string, the lowest bound. An empty EndJpNm
        // is replaced by a fixed string so that an open-ended name search still has an upper
        // bound.
        var rows = await cn.QueryAsync<StockRow>(sql.ToString(), new
        {
            q.Saup,
            GI = q.PeriodStartYmd,
            AC = q.AsOfYmd,
            C = q.Center,
            JP1 = q.StartJpCd,
            JP2 = q.EndJpCd,
            NM1 = q.StartJpNm ?? "",
            NM2 = string.IsNullOrEmpty(q.EndJpNm) ? "희희희희" : q.EndJpNm,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3,
            q.Lot
        });
        // AsList hands back the buffered result as a list without running a further query.
        return rows.AsList();
    }

    /// <summary>
    /// Task.Run starts the async method without the caller's synchronization context, and
    /// GetAwaiter().GetResult() blocks until it finishes. An exception is rethrown directly, not
    /// wrapped in an AggregateException. Every synchronous method below follows the same pattern.
    /// </summary>
    public IReadOnlyList<StockRow> GetStock(StockQuery q) => Task.Run(() => GetStockAsync(q)).GetAwaiter().GetResult();

    /// <summary>재고 조회 — 월계 피벗.</summary>
    public async Task<IReadOnlyList<MonthlyStockRow>> GetMonthlyAsync(StockQuery q)
    {
        // 기초일(월 00일)과 월초일(01일) 산출
        var asOfYmd = q.AsOfYmd ?? "";
        // monthStart, bound to GI, is PeriodStartYmd when given; otherwise it is AsOfYmd's first
        // six characters plus 00, so YYYYMMDD becomes YYYYMM00. An AsOfYmd shorter than six
        // characters is used unchanged, and a null one has already become an empty string.
        var monthStart = !string.IsNullOrEmpty(q.PeriodStartYmd)
            ? q.PeriodStartYmd
            : (asOfYmd.Length >= 6 ? asOfYmd.Substring(0, 6) + "00" : asOfYmd);
        // monthFirstDay, bound to ST, always comes from AsOfYmd as day 01 of its month, whatever
        // PeriodStartYmd holds. Movements are counted from ST through AsOfYmd, bound to ED.
        var monthFirstDay = asOfYmd.Length >= 6 ? asOfYmd.Substring(0, 6) + "01" : asOfYmd;

        var sql = new StringBuilder();
        sql.Append("SELECT dbo.fnGetSearch('0000','L',j.lot_020) AS lotnm, t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, ");
        sql.Append("       j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        // Unlike the daily pivot, eajun here sums only rows dated exactly GI. Rows after GI but
        // before ST fall into no movement column, yet they still count in eahun, because the WHERE
        // reads GI..ED.
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @GI THEN t.eahun_310 ELSE 0 END)                  AS eajun, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eaibgo_310 ELSE 0 END)     AS eaibgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eamvibgo_310 ELSE 0 END)   AS eamvibgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eaibbp_310 ELSE 0 END)     AS eaibbp, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easale_310 ELSE 0 END)     AS easale, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easlbp_310 ELSE 0 END)     AS easlbp, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eamvchulgo_310 ELSE 0 END) AS eamvchulgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easilsa_310 ELSE 0 END)    AS easilsa, ");
        sql.Append("       SUM(t.eahun_310) AS eahun, ");
        sql.Append("       SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) AS eaamt ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        // The upper bound is ED, the as-of date, so eahun is the total from GI through AsOfYmd.
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @ED ");

        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        if (!string.IsNullOrEmpty(q.StartJpCd))
            sql.Append("   AND t.jpcd_310 BETWEEN @JP1 AND @JP2 ");
        else
            sql.Append("   AND j.jpnm_020 BETWEEN @NM1 AND @NM2 ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append("   AND j.sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append("   AND j.sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append("   AND j.sort3_020 = @S3 ");
        if (!string.IsNullOrEmpty(q.Lot)) sql.Append("   AND j.lot_020 = @LOT ");

        sql.Append(" GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.lot_020 ");

        // The HAVING layouts match the daily pivot, with each AC-day test replaced by the ST..ED
        // range and the opening test by the single GI day. Any other Mode again adds no HAVING.
        if (q.Mode == StockSearchMode.InOutHasStock)
        {
            sql.Append(" HAVING SUM(CASE WHEN t.ymd_310 = @GI THEN t.eahun_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eaibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eamvibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eaibbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easale_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easlbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eamvchulgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easilsa_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(t.eahun_310) <> 0 ");
            sql.Append("     OR SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) <> 0 ");
        }
        else if (q.Mode == StockSearchMode.InventoryOnly)
        {
            sql.Append(" HAVING SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eaibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eamvibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eaibbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easale_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easlbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.eamvchulgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easilsa_310 ELSE 0 END) <> 0 ");
        }

        sql.Append(" ORDER BY j.jpnm_020 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // GI, ST and ED are bound from the strings derived above rather than read directly from
        // the query.
        var monthlyRows = await cn.QueryAsync<MonthlyStockRow>(sql.ToString(), new
        {
            q.Saup,
            GI = monthStart,
            ST = monthFirstDay,
            ED = asOfYmd,
            C = q.Center,
            JP1 = q.StartJpCd,
            JP2 = q.EndJpCd,
            NM1 = q.StartJpNm ?? "",
            NM2 = string.IsNullOrEmpty(q.EndJpNm) ? "희희희희" : q.EndJpNm,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3,
            q.Lot
        });
        return monthlyRows.AsList();
    }

    public IReadOnlyList<MonthlyStockRow> GetMonthly(StockQuery q) => Task.Run(() => GetMonthlyAsync(q)).GetAwaiter().GetResult();

    /// <summary>재고 실사 감사 — WJ190(실사) 장부/실사/차이 수량과 금액.</summary>
    public async Task<IReadOnlyList<StockAuditRow>> GetAuditAsync(StockQuery q)
    {
        // One connection serves both the optional summary procedure and the report query, and
        // Dapper opens and closes it around each call.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // The summary procedure runs only when EmpCd is set, taking saup, as-of date, centre and
        // EmpCd. Any exception it throws is swallowed, and the report query still runs on whatever
        // data is present.
        if (!string.IsNullOrEmpty(q.EmpCd))
        {
            try
            {
                await cn.ExecuteAsync("EXEC pg_WJ310_summary @S,@Y,@C,@U",
                    new { S = q.Saup, Y = q.AsOfYmd, C = q.Center, U = q.EmpCd });
            }
            catch
            {
                /* 집계 프로시저 실패는 무시 */
            }
        }

        var sql = new StringBuilder();
        // WJ190 rows are returned one by one, without aggregation. Each amount is the matching
        // quantity times the WJ020 unit value, unrounded.
        sql.Append("SELECT dbo.fnGetSearch('0000','L',j.lot_020) AS lotnm, ");
        sql.Append("       t.jpcd_190 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        sql.Append("       t.hunea_190 AS hunea, (t.hunea_190 * j.eagaa_020) AS hunamt, ");
        sql.Append("       t.silsaea_190 AS silea, (t.silsaea_190 * j.eagaa_020) AS silamt, ");
        sql.Append("       t.buea_190 AS buea, (t.buea_190 * j.eagaa_020) AS buamt ");
        sql.Append("  FROM WJ190 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_190 ");
        // Only the single day AsOfYmd is read. StartJpCd is matched as an exact item code here,
        // not as the start of a range.
        sql.Append(" WHERE t.saup_190 = @SAUP AND t.ymd_190 = @Y ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_190 = @C ");
        if (!string.IsNullOrEmpty(q.StartJpCd)) sql.Append("   AND t.jpcd_190 = @J ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append("   AND j.sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append("   AND j.sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append("   AND j.sort3_020 = @S3 ");
        // InventoryOnly keeps only rows whose buea_190 is non-zero; every other mode keeps all
        // rows.
        if (q.Mode == StockSearchMode.InventoryOnly) sql.Append("   AND t.buea_190 <> 0 ");
        // Rows are sorted by the looked-up lot value, then by item code.
        sql.Append(" ORDER BY dbo.fnGetSearch('0000','L',j.lot_020), t.jpcd_190 ASC");

        var rows = await cn.QueryAsync<StockAuditRow>(sql.ToString(), new
        {
            q.Saup,
            Y = q.AsOfYmd,
            C = q.Center,
            J = q.StartJpCd,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3
        });
        return rows.AsList();
    }

    public IReadOnlyList<StockAuditRow> GetAudit(StockQuery q) => Task.Run(() => GetAuditAsync(q)).GetAwaiter().GetResult();

    /// <summary>적정재고(ancnt) 대비 과부족 — Mode=InventoryOnly이면 부족 품목만.</summary>
    public async Task<IReadOnlyList<ProperStockRow>> GetProperAsync(StockQuery q)
    {
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // As in GetAuditAsync, the summary procedure runs first only when EmpCd is set, and a
        // failure there is ignored.
        if (!string.IsNullOrEmpty(q.EmpCd))
        {
            try
            {
                await cn.ExecuteAsync("EXEC pg_WJ310_summary @S,@Y,@C,@U",
                    new { S = q.Saup, Y = q.AsOfYmd, C = q.Center, U = q.EmpCd });
            }
            catch
            {
                /* 집계 프로시저 실패는 무시 */
            }
        }

        var sql = new StringBuilder();
        // Per item, bu is summed stock minus ancnt_020, and buamt is bu times the unit value,
        // unrounded. With summed stock 30, ancnt 50 and unit value 100, bu is -20 and buamt is
        // -2000.
        sql.Append("SELECT t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        sql.Append("       SUM(t.eahun_310) AS eahun, j.ancnt_020 AS ancnt, ");
        sql.Append("       SUM(t.eahun_310) - j.ancnt_020 AS bu, ");
        sql.Append("       (SUM(t.eahun_310) - j.ancnt_020) * j.eagaa_020 AS buamt ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        // GI is periodStart, which is computed after the SQL text is built, and ED is AsOfYmd.
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @ED ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        // StartJpCd is an exact code match here. CustCd, Silsa and Stop filter on WJ020 columns.
        if (!string.IsNullOrEmpty(q.StartJpCd)) sql.Append("   AND t.jpcd_310 = @JP ");
        if (!string.IsNullOrEmpty(q.Lot)) sql.Append("   AND j.lot_020 = @LOT ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append("   AND j.custcd_020 = @CU ");
        if (!string.IsNullOrEmpty(q.Silsa)) sql.Append("   AND j.silsa_020 = @SI ");
        if (!string.IsNullOrEmpty(q.Stop)) sql.Append("   AND j.stop_020 = @ST ");
        // eagaa_020 and ancnt_020 are grouped so the select list and the HAVING can use them
        // outside an aggregate.
        sql.Append(" GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.eagaa_020, j.ancnt_020 ");
        // InventoryOnly keeps only items below ancnt, such as the -20 case above. Otherwise the IS
        // NOT NULL test drops only items whose difference is NULL, for example because ancnt_020
        // is NULL.
        if (q.Mode == StockSearchMode.InventoryOnly)
            sql.Append(" HAVING SUM(t.eahun_310) - j.ancnt_020 < 0 ");   // 부족만
        else
            sql.Append(" HAVING SUM(t.eahun_310) - j.ancnt_020 IS NOT NULL ");   // 전체
        sql.Append(" ORDER BY t.jpcd_310 ASC");

        // When PeriodStartYmd is empty, the start falls back to AsOfYmd's month with day 00. A
        // null AsOfYmd makes the ?. comparison false, so the start stays null as well.
        var periodStart = !string.IsNullOrEmpty(q.PeriodStartYmd) ? q.PeriodStartYmd
            : q.AsOfYmd?.Length >= 6 ? q.AsOfYmd.Substring(0, 6) + "00" : q.AsOfYmd;

        var rows = await cn.QueryAsync<ProperStockRow>(sql.ToString(), new
        {
            q.Saup,
            GI = periodStart,
            ED = q.AsOfYmd,
            C = q.Center,
            JP = q.StartJpCd,
            q.Lot,
            CU = q.CustCd,
            SI = q.Silsa,
            ST = q.Stop
        });
        return rows.AsList();
    }

    public IReadOnlyList<ProperStockRow> GetProper(StockQuery q) => Task.Run(() => GetProperAsync(q)).GetAwaiter().GetResult();

    /// <summary>재고수불부 — WJ180 기간 목록.</summary>
    public async Task<IReadOnlyList<InventoryLedgerRow>> GetInventoryLedgerAsync(StockQuery q)
    {
        var sql = new StringBuilder();
        // WJ180 rows are listed as stored, without aggregation. Each carries a centre name from
        // fnGetSearch, called with the business code bound as @S.
        sql.Append("SELECT t.ymd_180 AS ymd, t.junno_180 AS junno, t.seq_180 AS seq, ");
        sql.Append("       t.center_180 AS center, dbo.fnGetSearch(@S,'M',t.center_180) AS centernm, ");
        sql.Append("       t.jpcd_180 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, ");
        sql.Append("       t.hunbox_180 AS hunbox, t.hunea_180 AS hunea, ");
        sql.Append("       t.silsabox_180 AS silsabox, t.silsaea_180 AS silsaea, ");
        sql.Append("       t.bubox_180 AS bubox, t.buea_180 AS buea, ");
        sql.Append("       j.cnt_020 AS cnt ");
        sql.Append("  FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 ");
        // Both ends of the range come straight from the query with no fallback, so an empty
        // PeriodStartYmd is passed through as given.
        sql.Append(" WHERE t.saup_180 = @SAUP AND t.ymd_180 BETWEEN @ST AND @ED ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_180 = @C ");
        if (!string.IsNullOrEmpty(q.StartJpCd)) sql.Append("   AND t.jpcd_180 = @JP ");
        sql.Append(" ORDER BY t.ymd_180, t.junno_180, t.seq_180, t.jpcd_180 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // The business code is bound twice: as S for the fnGetSearch call and as SAUP for the
        // WHERE clause.
        var rows = await cn.QueryAsync<InventoryLedgerRow>(sql.ToString(), new
        {
            S = q.Saup,
            q.Saup,
            ST = q.PeriodStartYmd,
            ED = q.AsOfYmd,
            C = q.Center,
            JP = q.StartJpCd
        });
        return rows.AsList();
    }

    public IReadOnlyList<InventoryLedgerRow> GetInventoryLedger(StockQuery q) => Task.Run(() => GetInventoryLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>재고 실사 워크시트 — WJ310 실사일자까지 단순집계.</summary>
    public async Task<IReadOnlyList<StockSurveyRow>> GetSurveyAsync(StockQuery q)
    {
        var sql = new StringBuilder();
        // Stock is summed per lot value and item. The fnGetSearch lot expression is repeated in
        // the select list, the filter, GROUP BY and ORDER BY, so it is evaluated in each place.
        sql.Append("SELECT dbo.fnGetSearch('0000','L',j.lot_020) AS lotnm, ");
        sql.Append("       t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        sql.Append("       SUM(t.eahun_310) AS hunea, j.stop_020 AS stopgb ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        // GI..Y covers periodStart through AsOfYmd. periodStart falls back to the month's 00 day,
        // as in the other methods.
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @Y ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append("   AND j.custcd_020 = @CU ");
        if (!string.IsNullOrEmpty(q.Silsa)) sql.Append("   AND j.silsa_020 = @SI ");
        // The lot range is applied only when LotEnd is set. It compares the looked-up lot value,
        // not lot_020, against LotStart..LotEnd.
        if (!string.IsNullOrEmpty(q.LotEnd)) sql.Append("   AND dbo.fnGetSearch('0000','L',j.lot_020) BETWEEN @L1 AND @L2 ");
        // stop_020 is grouped so it can be returned per item as stopgb.
        sql.Append(" GROUP BY dbo.fnGetSearch('0000','L',j.lot_020), t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.stop_020 ");
        sql.Append(" ORDER BY dbo.fnGetSearch('0000','L',j.lot_020), t.jpcd_310 ASC");

        var periodStart = !string.IsNullOrEmpty(q.PeriodStartYmd) ? q.PeriodStartYmd
            : q.AsOfYmd?.Length >= 6 ? q.AsOfYmd.Substring(0, 6) + "00" : q.AsOfYmd;

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<StockSurveyRow>(sql.ToString(), new
        {
            q.Saup,
            GI = periodStart,
            Y = q.AsOfYmd,
            C = q.Center,
            CU = q.CustCd,
            SI = q.Silsa,
            L1 = q.LotStart,
            L2 = q.LotEnd
        });
        return rows.AsList();
    }

    public IReadOnlyList<StockSurveyRow> GetSurvey(StockQuery q) => Task.Run(() => GetSurveyAsync(q)).GetAwaiter().GetResult();

    // 단일 품목(JPCD) + 단일 센터 기간 수불 상세(매출+매입+실사+센터입고+센터출고).
    public async Task<ItemLedgerData> GetItemLedgerAsync(StockQuery q)
    {
        // st and ed are taken straight from the query. gi is st's month with day 00, so YYYYMMDD
        // becomes YYYYMM00, and a null st leaves gi null.
        var st = q.PeriodStartYmd;
        var ed = q.AsOfYmd;
        var gi = st?.Length >= 6 ? st.Substring(0, 6) + "00" : st;

        // Five branches are stacked with UNION ALL into one layout: date, kind label, counterpart,
        // box qty, each qty, unit value, total and memo. Column names come from the first branch,
        // and the survey and transfer branches fill 0 or an empty memo where they have no value.
        // WJ160 rows appear once as incoming when tocenter_160 is C, showing the from-centre, and
        // once as outgoing when frcenter_160 is C. ORDER BY 1, 2, 3 sorts by date, then label,
        // then counterpart.
        const string sql = """
            SELECT t.ymd_110 AS ymd, N'매입' AS gb, c.sangho_030 AS juk,
                   t.boxqty_110 AS qbox, t.eaqty_110 AS qea, t.eaga_110 AS eaga, t.hap_110 AS hap, t.memo_110 AS memo
              FROM WJ110 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_110 AND c.saup_030 = @S
             WHERE t.ymd_110 BETWEEN @ST AND @ED AND t.jpcd_110 = @JP AND t.center_110 = @C
            UNION ALL
            SELECT t.ymd_120, N'매출', c.sangho_030, t.boxqty_120, t.eaqty_120, t.sleaga_120, t.hap_120, t.memo_120
              FROM WJ120 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S
             WHERE t.ymd_120 BETWEEN @ST AND @ED AND t.jpcd_120 = @JP AND t.gubun_120 <> N'반입' AND t.center_120 = @C
            UNION ALL
            SELECT t.ymd_190, N'실사', N'재고조사', 0, t.silsaea_190, 0, 0, ''
              FROM WJ190 t
             WHERE t.saup_190 = @SAUP AND t.ymd_190 BETWEEN @ST AND @ED AND t.jpcd_190 = @JP AND t.center_190 = @C
            UNION ALL
            SELECT t.ymd_160, N'이동입고', dbo.fnGetSearch(@S,'M',t.frcenter_160), 0, t.eaqty_160, 0, 0, ''
              FROM WJ160 t
             WHERE t.ymd_160 BETWEEN @ST AND @ED AND t.jpcd_160 = @JP AND t.tocenter_160 = @C
            UNION ALL
            SELECT t.ymd_160, N'이동출고', dbo.fnGetSearch(@S,'M',t.tocenter_160), 0, t.eaqty_160, 0, 0, ''
              FROM WJ160 t
             WHERE t.ymd_160 BETWEEN @ST AND @ED AND t.jpcd_160 = @JP AND t.frcenter_160 = @C
            ORDER BY 1, 2, 3 ASC
            """;

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // boxCnt is looked up in WJ020 by item code alone. If no item matches, the scalar is null
        // and becomes 0 below.
        var boxCnt = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT cnt_020 FROM WJ020 WHERE jpcd_020=@JP", new { JP = q.StartJpCd });
        // junEa is the stock before the period: WJ310 eahun summed for this saup, centre and item
        // from gi up to the day before st. With st on day 10, rows dated days 00 through 09 of
        // that month count. SUM over no rows is NULL, which becomes 0.
        var junEa = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(eahun_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310>=@GI AND ymd_310<@ST AND center_310=@C AND jpcd_310=@JP",
            new { q.Saup, GI = gi, ST = st, C = q.Center, JP = q.StartJpCd });
        // One binding set serves all five branches, with S and SAUP both carrying the business
        // code.
        var rows = await cn.QueryAsync<ItemLedgerLine>(sql, new
        {
            S = q.Saup,
            q.Saup,
            ST = st,
            ED = ed,
            JP = q.StartJpCd,
            C = q.Center
        });
        // The three queries run one after another on the same connection, and the result simply
        // combines their values.
        return new ItemLedgerData
        {
            BoxCnt = boxCnt ?? 0,
            PrevStock = junEa ?? 0,
            Lines = rows.AsList()
        };
    }

    public ItemLedgerData GetItemLedger(StockQuery q) => Task.Run(() => GetItemLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>미실사 — 재고집계 대상 중 실사대장(WJ190)에 없는 품목.</summary>
    public async Task<IReadOnlyList<StockRow>> GetUnauditedAsync(StockQuery q)
    {
        var sql = new StringBuilder();
        // Total stock and rounded amount are summed per item over GI..AC, in the StockRow shape
        // but without the pivot columns.
        sql.Append("SELECT dbo.fnGetSearch('0000','L',j.lot_020) AS lotnm, ");
        sql.Append("       t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, ");
        sql.Append("       j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        sql.Append("       SUM(t.eahun_310) AS eahun, ");
        sql.Append("       SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) AS eaamt ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @AC ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        // As in GetStockAsync, a non-empty StartJpCd selects the code range and otherwise the name
        // range applies.
        if (!string.IsNullOrEmpty(q.StartJpCd))
            sql.Append("   AND t.jpcd_310 BETWEEN @JP1 AND @JP2 ");
        else
            sql.Append("   AND j.jpnm_020 BETWEEN @NM1 AND @NM2 ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append("   AND j.custcd_020 = @CUST ");
        // The lot range compares the looked-up lot value and is applied only when LotEnd is set.
        if (!string.IsNullOrEmpty(q.LotEnd)) sql.Append("   AND dbo.fnGetSearch('0000','L',j.lot_020) BETWEEN @LOT1 AND @LOT2 ");
        // An item is excluded when WJ190 has any row for it on AC in this saup. This holds in
        // every centre, because the subquery has no centre filter.
        sql.Append("   AND t.jpcd_310 NOT IN (SELECT DISTINCT jpcd_190 FROM WJ190 WHERE saup_190 = @SAUP AND ymd_190 = @AC) ");
        sql.Append(" GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.lot_020 ");
        sql.Append(" ORDER BY dbo.fnGetSearch('0000','L',j.lot_020), t.jpcd_310 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // GI is PeriodStartYmd exactly as given; this method has no month-start fallback.
        var rows = await cn.QueryAsync<StockRow>(sql.ToString(), new
        {
            q.Saup,
            GI = q.PeriodStartYmd,
            AC = q.AsOfYmd,
            C = q.Center,
            JP1 = q.StartJpCd,
            JP2 = q.EndJpCd,
            NM1 = q.StartJpNm ?? "",
            NM2 = string.IsNullOrEmpty(q.EndJpNm) ? "희희희희" : q.EndJpNm,
            CUST = q.CustCd,
            LOT1 = q.LotStart,
            LOT2 = q.LotEnd
        });
        return rows.AsList();
    }

    public IReadOnlyList<StockRow> GetUnaudited(StockQuery q) => Task.Run(() => GetUnauditedAsync(q)).GetAwaiter().GetResult();

    /// <summary>발주 추천 — 판매실적(easale+easlbp) − 현재고 − 미입고 발주량 = 부족분(bu).</summary>
    public async Task<IReadOnlyList<ProcurementStockRow>> GetProcurementAsync(StockQuery q)
    {
        // GI is always AsOfYmd's month with day 00, even when PeriodStartYmd is set.
        // PeriodStartYmd only sets ST, the start of the sales window.
        var asOf = q.AsOfYmd;   // 기준일
        var periodStart = q.PeriodStartYmd;   // 판매 집계 시작일
        var monthStart = asOf?.Length >= 6 ? asOf.Substring(0, 6) + "00" : asOf;

        var sql = new StringBuilder();
        sql.Append("SELECT m.name_010 AS lotnm, j.custcd_020 AS custcd, c.sangho_030 AS sangho, ");
        sql.Append("       c.telno1_030 AS telno1, c.telno2_030 AS telno2, ");
        sql.Append("       t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, ");
        sql.Append("       j.cnt_020 AS cnt, j.eagaa_020 AS eaga, ");
        // sale adds easale_310 and easlbp_310 for rows in ST..ED. eahun sums rows from GI onward,
        // and the WHERE caps those rows at ED.
        sql.Append("       SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easale_310 + t.easlbp_310 ELSE 0 END) AS sale, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 >= @GI THEN t.eahun_310 ELSE 0 END) AS eahun, ISNULL(o.orqty, 0) AS orqty, ");
        // bu is sale minus stock minus open order quantity. With sale 120, stock 40 and open
        // orders 30, bu is 50.
        sql.Append("       (SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easale_310 + t.easlbp_310 ELSE 0 END) ");
        sql.Append("        - SUM(CASE WHEN t.ymd_310 >= @GI THEN t.eahun_310 ELSE 0 END) - ISNULL(o.orqty, 0)) AS bu, ");
        // amt is stock from GI times the unit value, unrounded.
        sql.Append("       (SUM(CASE WHEN t.ymd_310 >= @GI THEN t.eahun_310 ELSE 0 END) * j.eagaa_020) AS amt ");
        sql.Append("  FROM WJ310 t ");
        sql.Append("       INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        // The LEFT JOINs keep items that have no WJ030 customer row or no WJ010 lot row; those
        // columns then come back NULL.
        sql.Append("       LEFT JOIN WJ030 c ON c.custcd_030 = j.custcd_020 AND c.saup_030 = @S ");
        sql.Append("       LEFT JOIN WJ010 m ON m.code_010 = j.lot_020 AND m.gubun_010 = 'L' AND m.saup_010 = '0000' ");
        // The derived table sums orea_115 per item over this saup's WJ115 rows whose trimmed
        // outymd_115 is non-blank and later than ED. Items with no such rows get NULL from the
        // LEFT JOIN, which ISNULL turns into 0.
        sql.Append("       LEFT JOIN ( SELECT jpcd_115, SUM(orea_115) AS orqty FROM WJ115 ");
        sql.Append("                    WHERE saup_115 = @S AND RTRIM(outymd_115) > @ED AND RTRIM(outymd_115) <> '' ");
        sql.Append("                    GROUP BY jpcd_115 ) o ON o.jpcd_115 = t.jpcd_310 ");
        // Stock is summed from the month's "00" day (GI) while sales use ST..ED. The rows read span
        // both ranges, so a PeriodStartYmd before GI still counts the sales dated before GI.
        sql.Append(" WHERE t.saup_310 = @SAUP AND (t.ymd_310 BETWEEN @GI AND @ED OR t.ymd_310 BETWEEN @ST AND @ED) ");
        // Items whose stop_020 equals this literal are excluded in every mode.
        sql.Append("   AND j.stop_020 <> '중단' ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        if (!string.IsNullOrEmpty(q.StartJpCd))
            sql.Append("   AND t.jpcd_310 BETWEEN @JP1 AND @JP2 ");
        else
            sql.Append("   AND j.jpnm_020 BETWEEN @NM1 AND @NM2 ");
        if (!string.IsNullOrEmpty(q.CustCd)) sql.Append("   AND j.custcd_020 = @CU ");
        // sacd_030 comes from the LEFT JOINed customer, so setting Sacd also drops items with no
        // matching WJ030 row, since NULL never equals @SA.
        if (!string.IsNullOrEmpty(q.Sacd)) sql.Append("   AND c.sacd_030 = @SA ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append("   AND j.sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append("   AND j.sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append("   AND j.sort3_020 = @S3 ");
        if (!string.IsNullOrEmpty(q.Lot)) sql.Append("   AND j.lot_020 = @LOT ");
        if (!string.IsNullOrEmpty(q.TypeCd)) sql.Append("   AND j.type_020 = @TY ");
        if (!string.IsNullOrEmpty(q.Orgb)) sql.Append("   AND j.orgb_020 = @ORG ");
        // o.orqty holds a single value per item, so grouping on it lets the select list use it
        // without splitting an item's rows.
        sql.Append(" GROUP BY m.name_010, j.custcd_020, c.sangho_030, c.telno1_030, c.telno2_030, ");
        sql.Append("          t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, j.eagaa_020, o.orqty ");
        // InventoryOnly keeps only items with bu above 0, such as the 50 case above; zero or
        // negative results are dropped. Every other mode keeps all items.
        if (q.Mode == StockSearchMode.InventoryOnly)
            sql.Append(" HAVING (SUM(CASE WHEN t.ymd_310 BETWEEN @ST AND @ED THEN t.easale_310 + t.easlbp_310 ELSE 0 END) - SUM(CASE WHEN t.ymd_310 >= @GI THEN t.eahun_310 ELSE 0 END) - ISNULL(o.orqty, 0)) > 0 ");
        sql.Append(" ORDER BY j.custcd_020 ASC, j.jpnm_020 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // The business code is bound as SAUP for the WJ310 filter and as S for the joined customer
        // and order tables.
        var rows = await cn.QueryAsync<ProcurementStockRow>(sql.ToString(), new
        {
            q.Saup,
            S = q.Saup,
            GI = monthStart,
            ST = periodStart,
            ED = asOf,
            C = q.Center,
            JP1 = q.StartJpCd,
            JP2 = q.EndJpCd,
            NM1 = q.StartJpNm ?? "",
            NM2 = string.IsNullOrEmpty(q.EndJpNm) ? "희희희희" : q.EndJpNm,
            CU = q.CustCd,
            SA = q.Sacd,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3,
            q.Lot,
            TY = q.TypeCd,
            ORG = q.Orgb
        });
        return rows.AsList();
    }

    public IReadOnlyList<ProcurementStockRow> GetProcurement(StockQuery q) => Task.Run(() => GetProcurementAsync(q)).GetAwaiter().GetResult();

    /// <summary>재고 조정 대상 — 기준일 실사(WJ190)가 있는 품목의 일계 피벗.</summary>
    public async Task<IReadOnlyList<MonthlyStockRow>> GetAdjustmentAsync(StockQuery q)
    {
        var asOfYmd = q.AsOfYmd;
        // rangeStart falls back to the month's 00 day. The select list repeats GetStockAsync's
        // daily pivot, with eajun for dates before AC and movements on AC.
        var rangeStart = !string.IsNullOrEmpty(q.PeriodStartYmd) ? q.PeriodStartYmd
            : asOfYmd?.Length >= 6 ? asOfYmd.Substring(0, 6) + "00" : asOfYmd;

        var sql = new StringBuilder();
        sql.Append("SELECT t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, ");
        sql.Append("       j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 < @AC THEN t.eahun_310 ELSE 0 END)      AS eajun, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibgo_310 ELSE 0 END)     AS eaibgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvibgo_310 ELSE 0 END)   AS eamvibgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibbp_310 ELSE 0 END)     AS eaibbp, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.easale_310 ELSE 0 END)     AS easale, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.easlbp_310 ELSE 0 END)     AS easlbp, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvchulgo_310 ELSE 0 END) AS eamvchulgo, ");
        sql.Append("       SUM(CASE WHEN t.ymd_310 = @AC THEN t.easilsa_310 ELSE 0 END)    AS easilsa, ");
        sql.Append("       SUM(t.eahun_310) AS eahun, ");
        sql.Append("       SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) AS eaamt ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @AC ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        // Only the code range filter exists here, so with StartJpCd empty no item-range or name
        // filter is added.
        if (!string.IsNullOrEmpty(q.StartJpCd)) sql.Append("   AND t.jpcd_310 BETWEEN @JP1 AND @JP2 ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append("   AND j.sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append("   AND j.sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append("   AND j.sort3_020 = @S3 ");
        // Only items with at least one WJ190 row on AC in this saup are kept, the inverse of
        // GetUnauditedAsync's test. The subquery has no centre filter.
        sql.Append("   AND t.jpcd_310 IN (SELECT DISTINCT w.jpcd_190 FROM WJ190 w WHERE w.saup_190 = @SAUP AND w.ymd_190 = @AC) ");
        // No HAVING follows, so every surveyed item with WJ310 rows in the range is returned, even
        // when all its columns are zero.
        sql.Append(" GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ");
        sql.Append(" ORDER BY t.jpcd_310 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<MonthlyStockRow>(sql.ToString(), new
        {
            q.Saup,
            GI = rangeStart,
            AC = asOfYmd,
            C = q.Center,
            JP1 = q.StartJpCd,
            JP2 = q.EndJpCd,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3
        });
        return rows.AsList();
    }

    public IReadOnlyList<MonthlyStockRow> GetAdjustment(StockQuery q) => Task.Run(() => GetAdjustmentAsync(q)).GetAwaiter().GetResult();

    /// <summary>센터별 재고 — 재고가 있는 품목의 센터별 합계.</summary>
    public async Task<IReadOnlyList<CenterStockRow>> GetCenterStockAsync(StockQuery q)
    {
        var asOfYmd = q.AsOfYmd;
        // When PeriodStartYmd is empty, the start falls back to AsOfYmd's month with day 00, as in
        // the other methods.
        var periodStart = !string.IsNullOrEmpty(q.PeriodStartYmd) ? q.PeriodStartYmd
            : asOfYmd?.Length >= 6 ? asOfYmd.Substring(0, 6) + "00" : asOfYmd;

        var sql = new StringBuilder();
        // Rows are grouped per centre and item, so an item stocked in three centres yields three
        // rows.
        sql.Append("SELECT t.center_310 AS center, t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, ");
        sql.Append("       j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
        sql.Append("       SUM(t.eahun_310) AS eahun ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @AC ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        // The code range is appended when EndJpCd is non-empty, and StartJpCd and EndJpCd are
        // bound as its two ends.
        if (!string.IsNullOrEmpty(q.EndJpCd)) sql.Append("   AND t.jpcd_310 BETWEEN @JP1 AND @JP2 ");
        if (!string.IsNullOrEmpty(q.Sort1)) sql.Append("   AND j.sort1_020 = @S1 ");
        if (!string.IsNullOrEmpty(q.Sort2)) sql.Append("   AND j.sort2_020 = @S2 ");
        if (!string.IsNullOrEmpty(q.Sort3)) sql.Append("   AND j.sort3_020 = @S3 ");
        if (!string.IsNullOrEmpty(q.Lot)) sql.Append("   AND j.lot_020 = @LOT ");
        // InventoryOnly ("거래재고") keeps the items that moved on AC, with their stock in every centre.
        if (q.Mode == StockSearchMode.InventoryOnly)
            sql.Append("   AND t.jpcd_310 IN (SELECT m.jpcd_310 FROM WJ310 m WHERE m.saup_310 = @SAUP AND m.ymd_310 = @AC AND (m.eaibgo_310 <> 0 OR m.eamvibgo_310 <> 0 OR m.eaibbp_310 <> 0 OR m.easale_310 <> 0 OR m.easlbp_310 <> 0 OR m.eamvchulgo_310 <> 0 OR m.easilsa_310 <> 0)) ");
        sql.Append(" GROUP BY t.center_310, t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ");
        // Only centre-and-item pairs whose summed stock is non-zero are returned, in every mode.
        sql.Append(" HAVING SUM(t.eahun_310) <> 0 ");
        // Sorting by name, then code, keeps an item's centre rows together.
        sql.Append(" ORDER BY j.jpnm_020, t.jpcd_310 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<CenterStockRow>(sql.ToString(), new
        {
            q.Saup,
            GI = periodStart,
            AC = asOfYmd,
            C = q.Center,
            JP1 = q.StartJpCd,
            JP2 = q.EndJpCd,
            S1 = q.Sort1,
            S2 = q.Sort2,
            S3 = q.Sort3,
            q.Lot
        });
        return rows.AsList();
    }

    public IReadOnlyList<CenterStockRow> GetCenterStock(StockQuery q) => Task.Run(() => GetCenterStockAsync(q)).GetAwaiter().GetResult();

    /// <summary>재고 자산 — 기본은 재고 또는 입출고가 있는 품목, Mode=InventoryOnly이면 기준일 입출고가 있는 품목만.</summary>
    public async Task<IReadOnlyList<AssetStockRow>> GetAssetAsync(StockQuery q)
    {
        var asOfYmd = q.AsOfYmd;
        var periodStart = !string.IsNullOrEmpty(q.PeriodStartYmd) ? q.PeriodStartYmd
            : asOfYmd?.Length >= 6 ? asOfYmd.Substring(0, 6) + "00" : asOfYmd;

        var sql = new StringBuilder();
        // danga carries the WJ020 unit value. Rows are filtered only by saup, the date range and
        // the optional centre; the start falls back to the month's 00 day when PeriodStartYmd is
        // empty.
        sql.Append("SELECT t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.eagaa_020 AS danga, j.cnt_020 AS cnt, ");
        sql.Append("       SUM(t.eahun_310) AS eahun, ");
        sql.Append("       SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) AS eaamt ");
        sql.Append("  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 ");
        sql.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @AC ");
        if (!string.IsNullOrEmpty(q.Center)) sql.Append("   AND t.center_310 = @C ");
        sql.Append(" GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.eagaa_020, j.cnt_020 ");

        // InventoryOnly uses the same AC-day movement test as GetStockAsync.
        if (q.Mode == StockSearchMode.InventoryOnly)
        {
            sql.Append(" HAVING SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easale_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easlbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvchulgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easilsa_310 ELSE 0 END) <> 0 ");
        }
        else
        {
            // Every mode other than InventoryOnly takes this branch. Unlike GetStockAsync, this
            // method therefore always appends a HAVING, and items with all-zero columns are never
            // returned.
            sql.Append(" HAVING SUM(CASE WHEN t.ymd_310 < @AC THEN t.eahun_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvibgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eaibbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easale_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easlbp_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.eamvchulgo_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(CASE WHEN t.ymd_310 = @AC THEN t.easilsa_310 ELSE 0 END) <> 0 ");
            sql.Append("     OR SUM(t.eahun_310) <> 0 ");
            sql.Append("     OR SUM(ROUND(t.eahun_310 * j.eagaa_020, 0)) <> 0 ");
        }

        sql.Append(" ORDER BY t.jpcd_310 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<AssetStockRow>(sql.ToString(), new
        {
            q.Saup,
            GI = periodStart,
            AC = asOfYmd,
            C = q.Center
        });
        return rows.AsList();
    }

    public IReadOnlyList<AssetStockRow> GetAsset(StockQuery q) => Task.Run(() => GetAssetAsync(q)).GetAwaiter().GetResult();
}
