/*
 * Works out the logged-in employee's customer restriction: administrators have none, and others
 * are limited to customers whose master row carries their employee code. SalesScope builds on
 * Current and Owns.
 */
using System;
using Dapper;
using SylaFen.Core;

namespace SylaFen
{
    /// <summary>로그인 사원의 담당 거래처 범위.</summary>
    public static class SawonScope
    {
        /// <summary>관리자(매장 로그인 제외) — 범위 제한 없음.</summary>
        public static bool IsAdmin
        {
            get
            {
                // A store login is never an administrator; the employee code is compared, without
                // case, against two fixed codes.
                if (AppGlobals.IsStore) return false;
                string emp = (AppGlobals.EmpCd ?? "").Trim().ToUpperInvariant();
                return emp == "QUATAFEN" || emp == "1000";
            }
        }

        /// <summary>현재 사원코드 — 관리자면 null, 사원코드가 없으면 "-"(아무것도 안 걸림).</summary>
        public static string Current
        {
            get
            {
                if (IsAdmin) return null;
                string emp = (AppGlobals.EmpCd ?? "").Trim();
                // "-" still counts as a restriction, so an employee without a code matches no
                // customer.
                return emp.Length > 0 ? emp : "-";
            }
        }

        public static string EmpLabel
        {
            get
            {
                string nm = (AppGlobals.SaNm ?? "").Trim();
                string cd = (AppGlobals.EmpCd ?? "").Trim();
                // Gives nm(cd), or the name alone, or the code alone when the name is blank.
                if (nm.Length == 0) return cd;
                return cd.Length != 0 ? nm + "(" + cd + ")" : nm;
            }
        }

        /// <summary>거래처가 사원 담당인지. sacd 기본값("\u0001")이면 현재 사원.</summary>
        public static bool Owns(string custCd, string saup = null, string sacd = "\u0001")
        {
            // The default sentinel stands for the current employee, while an explicit null or
            // empty code means no restriction.
            if (sacd == "\u0001") sacd = Current;
            if (string.IsNullOrEmpty(sacd)) return true;
            custCd = (custCd ?? "").Trim();
            if (custCd.Length == 0) return false;
            try
            {
                // Counts master rows for the customer, site and employee code; the site defaults
                // to the login site when none is given.
                using (var cn = DbHelper.GetMainConnection())
                    return cn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM WJ030 WHERE saup_030 = @S AND custcd_030 = @C AND "
                        + SylaFen.Core.Data.ScopeCol.Sacd + " = @SA",
                        new { S = string.IsNullOrEmpty(saup) ? AppGlobals.SaupCd : saup, C = custCd, SA = sacd }) > 0;
            }
            catch (Exception ex)
            {
                // A database error is logged and treated as not owned.
                ErrorLogger.Log("SawonScope.Owns", ex);
                return false;
            }
        }
    }
}
