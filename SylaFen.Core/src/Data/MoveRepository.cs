/*
 * Reads movement records from WJ160, joined to WJ020 by product code, over a date range in three
 * shapes: detail rows, detail rows ordered by lot first, and per-product sums. Each async method
 * builds its SQL text in a StringBuilder. MoveOutBase picks which center column to show and which
 * to filter by. The query then runs through Dapper on a new connection. Each sync method runs its
 * async twin on the thread pool and blocks until it finishes.
 */
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

/// <summary>이동대장 — WJ160 (frcenter_160/tocenter_160) 조회.</summary>
public class MoveRepository
{
    /// <summary>
    /// Used only for its connection string; every query makes its own connection from it.
    /// </summary>
    private readonly IDbConnectionProvider _db;

    public MoveRepository(IDbConnectionProvider db)
    {
        _db = db;
    }

    /// <summary>이동원장(제품) 조회 — JOIN + parameterized.
    /// MoveOutBase: true→tocenter_160 표시, frcenter_160 조건 / false→frcenter_160 표시, tocenter_160 조건.</summary>
    public async Task<IReadOnlyList<MoveLedgerRow>> GetMoveLedgerAsync(LedgerQuery q)
    {
        // The shown column and the filtered column are always opposite: with MoveOutBase true,
        // tocenter_160 is shown and frcenter_160 is matched against @C. Both names come from fixed
        // literals.
        string centerCol = q.MoveOutBase ? "tocenter_160" : "frcenter_160";
        string whereCenterCol = q.MoveOutBase ? "frcenter_160" : "tocenter_160";
        var sb = new StringBuilder();
        sb.Append("SELECT t.ymd_160 AS ymd, t." + centerCol + " AS center, dbo.fnGetSearch(@S,'M',t." + centerCol + ") AS centernm, ");
        sb.Append("       t.jpcd_160 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, ");
        // totqty counts boxes at cnt_020 units each plus loose units, e.g. 3 boxes × 12 + 5 = 41.
        sb.Append("       t.boxqty_160 AS boxqty, t.eaqty_160 AS eaqty, (t.boxqty_160 * j.cnt_020 + t.eaqty_160) AS totqty ");
        sb.Append("  FROM WJ160 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_160 ");
        // A null or empty Center makes the ISNULL test true, so every center matches. BETWEEN
        // includes both StartYmd and EndYmd.
        sb.Append(" WHERE t.ymd_160 BETWEEN @ST AND @ED AND (ISNULL(@C, '') = '' OR t." + whereCenterCol + " = @C) ");
        // Without a product code this clause is left out and all products are returned.
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_160 = @J ");
        sb.Append(" ORDER BY t.ymd_160, t." + centerCol + ", j.jpnm_020 ASC");
        // The connection is disposed when the method returns; Dapper opens it for the query.
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        // Property names must match the @S, @ST, @ED, @C and @J markers. Result columns map to
        // MoveLedgerRow by their aliases.
        var rows = await cn.QueryAsync<MoveLedgerRow>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.Center, J = q.JpCd });
        return rows.AsList();
    }

    /// <summary>
    /// GetResult blocks the caller and rethrows the query's exception itself rather than wrapped.
    /// </summary>
    public IReadOnlyList<MoveLedgerRow> GetMoveLedger(LedgerQuery q)
        => Task.Run(() => GetMoveLedgerAsync(q)).GetAwaiter().GetResult();

    /// <summary>이동원장(제품, 장소별) — lot/위치순 ORDER.</summary>
    public async Task<IReadOnlyList<MoveLedgerRow>> GetMoveLedgerByLocationAsync(LedgerQuery q)
    {
        string centerCol = q.MoveOutBase ? "tocenter_160" : "frcenter_160";
        string whereCenterCol = q.MoveOutBase ? "frcenter_160" : "tocenter_160";
        var sb = new StringBuilder();
        sb.Append("SELECT t.ymd_160 AS ymd, t." + centerCol + " AS center, dbo.fnGetSearch(@S,'M',t." + centerCol + ") AS centernm, ");
        sb.Append("       t.jpcd_160 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, ");
        sb.Append("       t.boxqty_160 AS boxqty, t.eaqty_160 AS eaqty, (t.boxqty_160 * j.cnt_020 + t.eaqty_160) AS totqty ");
        sb.Append("  FROM WJ160 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_160 ");
        sb.Append(" WHERE t.ymd_160 BETWEEN @ST AND @ED AND (ISNULL(@C, '') = '' OR t." + whereCenterCol + " = @C) ");
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_160 = @J ");
        // This ORDER BY is the only difference from GetMoveLedgerAsync. The fnGetSearch value for
        // the product's lot_020 sorts ahead of date, center and name.
        sb.Append(" ORDER BY dbo.fnGetSearch('0000','L',j.lot_020), t.ymd_160, t." + centerCol + ", j.jpnm_020 ASC");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<MoveLedgerRow>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.Center, J = q.JpCd });
        return rows.AsList();
    }

    /// <summary>
    /// Blocking wrapper with the same behavior as GetMoveLedger.
    /// </summary>
    public IReadOnlyList<MoveLedgerRow> GetMoveLedgerByLocation(LedgerQuery q)
        => Task.Run(() => GetMoveLedgerByLocationAsync(q)).GetAwaiter().GetResult();

    /// <summary>이동원장(제품별) — 제품별 집계(subquery).</summary>
    public async Task<IReadOnlyList<MoveLedgerRow>> GetMoveProductSummaryAsync(LedgerQuery q)
    {
        string centerCol = q.MoveOutBase ? "tocenter_160" : "frcenter_160";
        string whereCenterCol = q.MoveOutBase ? "frcenter_160" : "tocenter_160";
        var sb = new StringBuilder();
        sb.Append("SELECT ymd, center, centernm, jpcd, jpnm, unit, danwi, ");
        sb.Append("       SUM(boxqty) AS boxqty, SUM(eaqty) AS eaqty, SUM(totqty) AS totqty ");
        sb.Append(" FROM ( ");
        sb.Append("   SELECT t.ymd_160 AS ymd, t." + centerCol + " AS center, dbo.fnGetSearch(@S,'M',t." + centerCol + ") AS centernm, ");
        // lotnm is only a grouping key; the outer query does not return it.
        sb.Append("          dbo.fnGetSearch('0000','L',j.lot_020) AS lotnm, ");
        sb.Append("          t.jpcd_160 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, ");
        sb.Append("          t.boxqty_160 AS boxqty, t.eaqty_160 AS eaqty, (t.boxqty_160 * j.cnt_020 + t.eaqty_160) AS totqty ");
        sb.Append("     FROM WJ160 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_160 ");
        sb.Append("    WHERE t.ymd_160 BETWEEN @ST AND @ED AND (ISNULL(@C, '') = '' OR t." + whereCenterCol + " = @C) ");
        if (!string.IsNullOrEmpty(q.JpCd)) sb.Append(" AND t.jpcd_160 = @J ");
        // Rows with the same date, center, product and lotnm merge into one row with summed
        // quantities. For example, moves of 3 and 2 boxes on one day give boxqty 5.
        sb.Append(" ) aa GROUP BY lotnm, ymd, center, centernm, jpcd, jpnm, unit, danwi ORDER BY ymd, center, jpnm ASC");
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<MoveLedgerRow>(sb.ToString(), new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, C = q.Center, J = q.JpCd });
        return rows.AsList();
    }

    /// <summary>
    /// Blocking wrapper with the same behavior as GetMoveLedger.
    /// </summary>
    public IReadOnlyList<MoveLedgerRow> GetMoveProductSummary(LedgerQuery q)
        => Task.Run(() => GetMoveProductSummaryAsync(q)).GetAwaiter().GetResult();
}
