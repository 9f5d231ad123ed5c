using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 콤보 채우기 쿼리를 한 커넥션에서 한 번에 읽어 두고, 같은 SQL 문장으로 다시 꺼내 쓴다.
    /// 읽지 못한 쿼리는 Get 이 null 을 돌려 호출부가 직접 조회한다.
    /// </summary>
    public sealed class ComboBatch
    {
        private readonly Dictionary<string, List<dynamic>> _sets = new Dictionary<string, List<dynamic>>(StringComparer.Ordinal);

        public static ComboBatch Load(IDbConnection conn, IEnumerable<string> sqls, object param)
        {
            var b = new ComboBatch();
            foreach (var sql in sqls.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct())
            {
                try { b._sets[sql] = conn.Query(sql, param).ToList(); }
                catch (Exception ex) { ErrorLogger.Log("ComboBatch.Load", ex); }
            }
            return b;
        }

        /// <summary>미리 읽은 결과(행 = IDictionary&lt;string, object&gt;), 없으면 null.</summary>
        public List<dynamic> Get(string sql) => sql != null && _sets.TryGetValue(sql, out var rows) ? rows : null;
    }
}
