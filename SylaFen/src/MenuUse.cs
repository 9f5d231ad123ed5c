using System;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 공용 사용여부 표준.
    /// ▸ 메뉴(MENU020) 사용여부 = prodyn — ① AppGlobals.IsWoojin일 때만 적용 ② progid='MENUZBM010'(메뉴관리)는 항상 'Y'
    ///   그 외에는 기존 menuyn 유지. prodyn 컬럼이 없는 DB에선 menuyn으로 폴백.
    /// </summary>
    public static class MenuUse
    {
        /// <summary>
        /// Cached once per process: null means not checked yet. A failed check is cached as false,
        /// so it is not retried until restart.
        /// </summary>
        private static bool? _hasProd;

        public static bool HasProdCol
        {
            get
            {
                if (_hasProd.HasValue) return _hasProd.Value;
                try
                {
                    using (var con = DbHelper.GetMainConnection())
                        _hasProd = con.ExecuteScalar<int?>("SELECT COL_LENGTH('MENU020','prodyn')").HasValue;
                }
                catch (Exception ex) { ErrorLogger.Log("MenuUse.HasProdCol", ex); _hasProd = false; }
                return _hasProd.Value;
            }
        }

        /// <summary>표준 사용여부 값식(별칭은 '.' 없이). IsQuatafen·prodyn있음: 메뉴관리는 빈칸이어도 'Y'. 그 외: menuyn.</summary>
        public static string YnExpr(string alias)
        {
            // Callers pass the alias without the dot; null or empty gives unqualified column
            // names.
            string a = string.IsNullOrEmpty(alias) ? "" : alias + ".";
            if (AppGlobals.IsQuatafen && HasProdCol)
                return "CASE WHEN UPPER(" + a + "progid)='MENUZBM010' THEN 'Y' ELSE ISNULL(LTRIM(RTRIM(" + a + "prodyn)),'N') END";
            return "ISNULL(" + a + "menuyn,'N')";
        }

        /// <summary>표준 사용여부 '=Y' 조건(별칭은 '.' 없이, 예: "m")</summary>
        public static string Cond(string alias) { return YnExpr(alias) + "='Y'"; }
    }
}
