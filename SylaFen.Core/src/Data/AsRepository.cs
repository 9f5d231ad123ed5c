/*
 * Reads shared lookup data from the main database: the newest notice tip in AS020 and the branch
 * connection lists in AS030 and AS040. Every query opens its own connection from the provider's
 * main connection string and disposes it when the call ends. Each async query has a blocking twin
 * that runs it on the thread pool.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data
{
    /// <summary>
    /// 메인 DB의 공용 AS 테이블 조회.
    /// </summary>
    public class AsRepository
    {
        /// <summary>
        /// Asked for the main connection string on every query, so each call uses whatever string
        /// it returns at that moment.
        /// </summary>
        private readonly IDbConnectionProvider _db;

        public AsRepository(IDbConnectionProvider db)
        {
            _db = db;
        }

        /// <summary>
        /// Returns a new, unopened connection each time. Dapper opens it for the query, and the
        /// caller's await using disposes it.
        /// </summary>
        private SqlConnection Cn() => new SqlConnection(_db.GetMainConnectionString());

        /// <summary>
        /// AS020 테이블 최대 SEQ 건의 TIP 문자열 반환.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetLatestNoticeTipAsync()
        {
            await using var cn = Cn();
            // An empty table makes MAX null, which matches no row, so the method returns null. If
            // several rows share the top seq_020, the first one returned wins.
            const string sql = "SELECT tip_020 FROM AS020 WHERE seq_020 = (SELECT MAX(seq_020) FROM AS020)";
            return await Dapper.SqlMapper.QueryFirstOrDefaultAsync<string>(cn, sql);
        }

        /// <summary>
        /// Blocks the caller until the query ends. Task.Run keeps the awaits off the caller's
        /// synchronization context, and GetResult rethrows the original exception rather than an
        /// AggregateException.
        /// </summary>
        public string GetLatestNoticeTip() =>
            System.Threading.Tasks.Task.Run(() => GetLatestNoticeTipAsync()).GetAwaiter().GetResult();

        /// <summary>
        /// AS030(DB 접속 목록) — 본점·지점만 (gubun_030 0, 1).
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<As030Row>> GetBranchDbListAsync()
        {
            await using var cn = Cn();
            // The filter keeps only codes 0 and 1, so jijumnm here is always 본점 or 지점. Columns map
            // to As030Row by name.
            const string sql = @"SELECT a.use_030, a.custcd_030, a.sangho_030,
       a.catalog_030, a.database_030, a.source_030,
       a.driver_030, a.provider_030, a.pwd_030,
       a.security_030, a.server_030, a.uid_030, a.ver_030,
       CASE WHEN a.gubun_030 = 0 THEN '본점'
            WHEN a.gubun_030 = 1 THEN '지점'
            WHEN a.gubun_030 = 2 THEN '센타'
            ELSE '기타' END AS jijumnm
  FROM AS030 a
 WHERE a.gubun_030 IN (0, 1)
 ORDER BY a.custcd_030";
            var rows = await Dapper.SqlMapper.QueryAsync<As030Row>(cn, sql);
            return Dapper.SqlMapper.AsList(rows);
        }

        public System.Collections.Generic.IReadOnlyList<As030Row> GetBranchDbList() =>
            System.Threading.Tasks.Task.Run(() => GetBranchDbListAsync()).GetAwaiter().GetResult();

        /// <summary>
        /// AS040(DB 접속 목록) — 전체 목록.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<As040Row>> GetBranchConn040Async()
        {
            await using var cn = Cn();
            // There is no filter, so every AS040 row is returned. A gubun_040 outside 0–2,
            // including null, falls to the ELSE branch and is labelled 기타.
            const string sql = @"SELECT a.use_040, a.custcd_040,
       a.catalog_040, a.database_040, a.source_040,
       a.driver_040, a.provider_040, a.pwd_040,
       a.security_040, a.server_040, a.uid_040,
       CASE WHEN a.gubun_040 = 0 THEN '본점'
            WHEN a.gubun_040 = 1 THEN '지점'
            WHEN a.gubun_040 = 2 THEN '센타'
            ELSE '기타' END AS jijumnm
  FROM AS040 a
 ORDER BY a.custcd_040";
            var rows = await Dapper.SqlMapper.QueryAsync<As040Row>(cn, sql);
            return Dapper.SqlMapper.AsList(rows);
        }

        public System.Collections.Generic.IReadOnlyList<As040Row> GetBranchConn040() =>
            System.Threading.Tasks.Task.Run(() => GetBranchConn040Async()).GetAwaiter().GetResult();
    }
}
