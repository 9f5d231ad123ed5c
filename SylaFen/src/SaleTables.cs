/*
 * Maps head-office WJ table names and site codes to their CAR counterparts, and answers cached
 * checks on whether a table or column exists in the main database. The two shared instances differ
 * only in IsCar. T and SaupOf change a value only for names listed in CarMapped, compared without
 * case.
 */
using System;
using System.Collections.Generic;
using Dapper;
using SylaFen.Core;

namespace SylaFen
{
    /// <summary>
    /// 본사(WJ*)/CAR(CAR*) 테이블 어댑터.
    /// </summary>
    public sealed class SaleTables
    {
        public static readonly SaleTables Bonsa = new SaleTables(false);
        public static readonly SaleTables Car   = new SaleTables(true);
        private SaleTables(bool car) { IsCar = car; }

        /// <summary>
        /// On Car, T("WJ030") gives "CAR030" by dropping the first two characters, while an
        /// unlisted name is returned unchanged.
        /// </summary>
        public bool IsCar { get; }

        /// <summary>CAR 대상 테이블이면 WJ 접두를 CAR로 바꾼 테이블명, 아니면 그대로.</summary>
        public string T(string wj) =>
            (IsCar && !string.IsNullOrEmpty(wj) && CarMapped.Contains(wj)) ? "CAR" + wj.Substring(2) : wj;

        /// <summary>거래처 키의 사업장 — CAR 대상 테이블만 CARSaupCD, 나머지는 사업장코드.</summary>
        public string SaupOf(string wj) =>
            (IsCar && !string.IsNullOrEmpty(wj) && CarMapped.Contains(wj))
                ? (AppGlobals.CarSaupCD ?? "").Trim() : AppGlobals.SaupCd;

        // CAR 대상 테이블(WJ* → CAR*). 목록에 없는 테이블은 WJ 유지.
        private static readonly HashSet<string> CarMapped = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "WJ000","WJ010","WJ030","WJ060","WJ061","WJ120",
          "WJ1201","WJ1204","WJ126","WJ140","WJ150",
          "WJ320"
        };

        // ── 스키마 사전점검(결과 캐시) ──
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, bool> _schema = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// OBJECT_ID with 'U' matches only user tables; the "T|" and "C|" key prefixes keep table
        /// and column results apart in the cache.
        /// </summary>
        public static bool HasTable(string table) =>
            Check("T|" + table, "SELECT CASE WHEN OBJECT_ID(@T, 'U') IS NULL THEN 0 ELSE 1 END", new { T = table, C = "" });

        /// <summary>
        /// COL_LENGTH returns NULL when either the table or the column is missing, so both cases
        /// read as false.
        /// </summary>
        public static bool HasColumn(string table, string column) =>
            Check("C|" + table + "|" + column,
                "SELECT CASE WHEN COL_LENGTH(@T, @C) IS NULL THEN 0 ELSE 1 END", new { T = table, C = column });

        private static bool Check(string key, string sql, object prm)
        {
            // The lock guards only the dictionary while the query runs outside it, so two threads
            // may both query the same key.
            lock (_lock) { if (_schema.TryGetValue(key, out var c)) return c; }
            bool v = false;
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                    v = cn.ExecuteScalar<int?>(sql, prm) == 1;
                // Only a successful answer is cached; on a database error false is returned
                // uncached, so the next call tries again.
                lock (_lock) _schema[key] = v;
            }
            catch (Exception ex) { ErrorLogger.Log("SaleTables.Check", ex); }
            return v;
        }
    }
}
