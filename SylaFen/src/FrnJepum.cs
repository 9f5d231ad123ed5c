using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

/// <summary>
/// 화면 공통: 제품 허용 여부 판정 — WJ020.SORT1(분류) 및 고객별 채용 품목(WJ060/WJ061) 기반.
/// </summary>
public static class FrnJepum
{
    /// <summary>
    /// 허용 판정에 쓰는 분류(SORT1). 빈 값이면 분류 조건 없이 WJ020 에 있는 제품을 허용.
    /// </summary>
    public const string Sort1 = "";

    /// <summary>
    /// 목록에서 WJ020.SORT1 이 주어진 분류인 제품만 남긴다.
    /// 분류가 비어 있거나 목록이 비어 있으면 원본 그대로 반환.
    /// </summary>
    public static List<T> FilterRows<T>(
        IEnumerable<T> rows, Func<T, string> jpcdOf, string? sort1, Func<IDbConnection> open)
    {
        // A List argument is returned as the same instance and filtered with FindAll. A null
        // sequence becomes an empty list.
        var src = rows as List<T> ?? new List<T>(rows ?? Array.Empty<T>());
        sort1 = (sort1 ?? "").Trim();
        // With no group or no rows, no database query is made.
        if (sort1.Length == 0 || src.Count == 0) return src;   // OFF(기본) → 원본 그대로
        HashSet<string> codes;
        using (var conn = open())
            codes = new HashSet<string>(
                conn.Query<string>("SELECT jpcd_020 FROM WJ020 WHERE sort1_020=@S", new { S = sort1 })
                    .Select(c => (c ?? "").Trim()),
                StringComparer.Ordinal);
        return src.FindAll(x => codes.Contains((jpcdOf(x) ?? "").Trim()));
    }

    /// <summary>
    /// 전역 허용(Allowed) 제품이거나, 고객의 채용 테이블(WJ060/WJ061)에 있는 제품이면 허용.
    /// </summary>
    public static bool AllowedFor(string jpcd, string custCd)
    {
        // Allowed runs first and opens its own connection. A product that passes it never reaches
        // the customer tables.
        if (Allowed(jpcd)) return true;              // 전역(어느 고객이든 채용) 품목
        jpcd = (jpcd ?? "").Trim();
        custCd = (custCd ?? "").Trim();
        // An empty product or customer code is rejected before any query.
        if (jpcd.Length == 0 || custCd.Length == 0) return false;
        try
        {
            using var conn = DbHelper.GetMainConnection();
            return conn.ExecuteScalar<int>(
                "SELECT (SELECT COUNT(*) FROM WJ060 WHERE custcd_060=@C AND jpcd_060=@J)" +
                " + (SELECT COUNT(*) FROM WJ061 WHERE custcd_061=@C AND jpcd_061=@J)",
                new { C = custCd, J = jpcd }) > 0;
        }
        catch (Exception ex) { ErrorLogger.Log("FrnJepum.AllowedFor", ex); return false; }
    }

    /// <summary>
    /// 제품이 채용 대상이고 군(SORT1) 조건에 맞으면 true.
    /// Sort1=="" (기본): SORT1 무관하게 WJ020 에 있는 제품 = 채용 대상.
    /// Sort1!="" (필터 적용): 해당 군 제품만 허용.
    /// </summary>
    public static bool Allowed(string jpcd)
    {
        jpcd = (jpcd ?? "").Trim();
        if (jpcd.Length == 0) return false;
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Sort1 is a compile-time constant, so only one of the two queries is ever used in a
            // given build.
            return Sort1.Length == 0
                ? conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@J",
                    new { J = jpcd }) > 0
                : conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@J AND sort1_020=@S",
                    new { J = jpcd, S = Sort1 }) > 0;
        }
        catch (Exception ex) { ErrorLogger.Log("FrnJepum.Allowed", ex); return false; }
    }
}
