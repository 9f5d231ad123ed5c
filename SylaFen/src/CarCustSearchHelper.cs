/*
 * Looks up a vehicle-business sales or purchase customer in CAR030 for AppGlobals.CarSaupCD by
 * exact code or name prefix. An exact code match, or a single matching row, returns at once.
 * Several matches open a selection popup. Errors are logged and give null.
 */
using System;
using Dapper;
using Microsoft.Data.SqlClient;
using System.Windows.Forms;

namespace SylaFen
{
    public class CarCustResult
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 차량업무 — 매출처/매입처 코드 조회 로직.
    /// 코드 직접 입력(일치) → 즉시 반환, 부분일치 다건 → CustSearchHelper.ShowCarPopup.
    /// </summary>
    public class CarCustSearchHelper
    {
        public static CarCustResult SearchSales(string keyword, bool includeStop = true)
            => SearchCore(keyword, "매출처", includeStop);

        public static CarCustResult SearchBuy(string keyword, bool includeStop = true)
            => SearchCore(keyword, "매입처", includeStop);

        /// <summary>
        /// custGb rows and "매출입" rows both match, so a customer marked for both sales and purchases
        /// is found by either search.
        /// </summary>
        private static CarCustResult SearchCore(string keyword, string custGb, bool includeStop)
        {
            string kw = (keyword ?? "").Trim();
            // A blank keyword returns null without querying.
            if (kw.Length == 0) return null;
            // includeStop 이 false 면 사용중단 거래처를 제외한다.
            string stopFilter = includeStop ? "" : " AND stop_030 <> '중단'";

            try
            {
                System.Collections.Generic.List<CarCustResult> rows;
                using (SqlConnection con = DbHelper.GetMainConnection())
                {
                    // For keyword "A1", this returns rows whose code is exactly "A1" or whose
                    // trimmed name starts with "A1".
                    rows = con.Query<CarCustResult>(
                        "SELECT custcd_030 AS Code, sangho_030 AS Name " +
                        "FROM CAR030 WHERE saup_030=@S AND custgb_030 IN (@G,'매출입') " +
                        "  AND (custcd_030=@K OR RTRIM(sangho_030) LIKE @KL)" + stopFilter + " " +
                        "ORDER BY custcd_030",
                        new { S = AppGlobals.CarSaupCD, G = custGb, K = kw, KL = kw + "%" }).AsList();
                }

                // Checked before the row count, so an exact code wins even when other names share
                // the prefix; the comparison ignores case and padding.
                var exact = rows.Find(x => string.Equals((x.Code ?? "").Trim(), kw, StringComparison.OrdinalIgnoreCase));
                if (exact != null) return exact;
                if (rows.Count == 1) return rows[0];
                if (rows.Count == 0) return null;

                // The popup gets "중단" as its filter when stopped customers are excluded. A null
                // pick gives null.
                var picked = CustSearchHelper.ShowCarPopup(kw, custGb, includeStop ? "" : "중단", Form.ActiveForm);
                return picked == null ? null : new CarCustResult { Code = picked.CustCd, Name = picked.Sangho };
            }
            catch (Exception ex)
            {
                // Query or popup failures are logged and returned as "not found".
                ErrorLogger.Log("CarCustSearchHelper.SearchCore", ex);
                return null;
            }
        }
    }
}
