/*
 * Opens the day-based statement picker frmSearchDeal for one list kind and returns the chosen row,
 * or null. Search checks its inputs, asks QueryList for rows, and shows a no-data message instead
 * of the form when the list is empty. QueryList picks one SQL source: CAR1151 for OrderCar, WJ1101
 * for Purchase, CAR1201 when a car business code is given for All or Unpublished, and WJ1201
 * otherwise. TitleOf and NothingOf give each kind's caption and message wording; TitleOf also
 * titles the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;

namespace SylaFen
{
    /// <summary>거래일자(ymd) 기준 명세서 목록 검색창(frmSearchDeal) 호출 — WJ1201.</summary>
    public class DealSearchHelper
    {
        /// <summary>모달 검색창을 띄우고 선택값을 반환(null = 취소 또는 자료 없음).
        /// 내부에서 당일 자료 조회 후 데이터 있을 때만 폼 표시. 없으면 MessageBox + null 반환.
        /// kind: 조회 대상 (All=거래명세서, Unpublished=미발행 거래명세서, OrderCar=중상주문자료, Purchase=매입명세서).
        /// </summary>
        public static DealSearchResult Search(string ymd, Form owner = null,
            DealListKind kind = DealListKind.All, string custCd = "",
            string sacd = null, string fixCustCd = null, string carSaup = null)
        {
            ymd = (ymd ?? "").Trim();
            // ymd must be 8 characters (yyyymmdd) because the no-data message slices it 4-2-2.
            if (ymd.Length != 8) return null;
            custCd = (custCd ?? "").Trim();
            // OrderCar lists one customer's data, so without a customer code null is returned with
            // no message.
            if (kind == DealListKind.OrderCar && custCd.Length == 0) return null;

            string caption = TitleOf(kind);
            var rows = QueryList(ymd, kind, custCd, sacd, fixCustCd, carSaup);
            // QueryList also returns an empty list after a query error, so a failed query ends
            // here with the no-data message too.
            if (rows.Count == 0)
            {
                // The owner's title is preferred as caption; the kind's list title is the fallback
                // when there is no owner or it has no text.
                string msgCaption = owner != null && !string.IsNullOrEmpty(owner.Text) ? owner.Text : caption;
                string noDataMsg = $"해당 일자({ymd[..4]}/{ymd.Substring(4, 2)}/{ymd.Substring(6, 2)})의 {NothingOf(kind)} 없습니다.";
                if (owner != null) MessageBox.Show(owner, noDataMsg, msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else MessageBox.Show(noDataMsg, msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            using var f = new frmSearchDeal(ymd, rows, kind);
            if (owner != null) f.ShowDialog(owner);
            else f.ShowDialog();
            // Null when the dialog is closed or cancelled without choosing a row.
            return f.SelectedResult;
        }

        internal static string TitleOf(DealListKind kind)
        {
            switch (kind)
            {
                case DealListKind.Unpublished: return "미발행 거래명세서목록";
                case DealListKind.OrderCar:    return "중상주문자료";
                case DealListKind.Purchase:    return "매입명세서목록";
                // All, and any kind not listed above, get the plain statement list title.
                default:                       return "거래명세서목록";
            }
        }

        private static string NothingOf(DealListKind kind)
        {
            switch (kind)
            {
                case DealListKind.Unpublished: return "미발행 명세서가";
                case DealListKind.OrderCar:    return "중상주문자료가";
                case DealListKind.Purchase:    return "매입명세서가";
                default:                       return "명세서가";
            }
        }

        /// <summary>
        /// Runs exactly one branch, checked in the order OrderCar, Purchase, car dealer, then
        /// WJ1201; sacd and fixCustCd narrow only the last branch. Never returns null: errors are
        /// logged and give an empty list.
        /// </summary>
        internal static List<DealRow> QueryList(string ymd, DealListKind kind = DealListKind.All,
            string custCd = "", string sacd = null, string fixCustCd = null, string carSaup = null)
        {
            // The INNER JOIN ties each statement to the customer master of the current business
            // (@S), so a statement whose customer has no WJ030 row there is left out; rows with
            // prtcnt_1201 = 0 are marked 미발행.
            const string rowSql = "SELECT t.ymdseq_1201 AS Seq, t.custcd_1201 AS CustCd, c.sangho_030 AS Sangho,       " +
                                  "t.junno_1201 AS JunNo, t.item_1201 AS Item, t.sale_1201 AS Sale,       " +
                                  "t.kum_1201 AS Kum,       " +
                                  "CASE WHEN t.prtcnt_1201 = 0 THEN '미발행' ELSE '' END AS Gubun  " +
                                  "FROM WJ1201 t INNER JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_1201 " +
                                  "WHERE t.ymd_1201 = @ymd ";
            try
            {
                using var conn = DbHelper.GetMainConnection();
                if (kind == DealListKind.OrderCar)
                {
                    // Rows belong to one customer, ordered by chasu ascending; chasu comes back as
                    // Seq and Gubun is always empty.
                    return conn.Query<DealRow>(
                        "SELECT t.chasu_1151 AS Seq, t.custcd_1151 AS CustCd, c.sangho_030 AS Sangho, "
                        + "      t.junno_1151 AS JunNo, t.item_1151 AS Item, t.sale_1151 AS Sale, "
                        + "      t.kum_1151 AS Kum, '' AS Gubun "
                        + " FROM CAR1151 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_1151"
                        + " WHERE t.ymd_1151 = @ymd "
                        + "   AND t.custcd_1151 = @cd "
                        + " ORDER BY t.chasu_1151 ASC",
                        new { ymd, cd = custCd }).ToList();
                }
                if (kind == DealListKind.Purchase)
                {
                    // Purchases exclude rows with delchk 1 and list the highest sequence first.
                    return conn.Query<DealRow>(
                        "SELECT t.ymdseq_1101 AS Seq, t.custcd_1101 AS CustCd, c.sangho_030 AS Sangho, "
                        + "      t.junno_1101 AS JunNo, t.item_1101 AS Item, t.sale_1101 AS Sale, "
                        + "      t.kum_1101 AS Kum, CASE WHEN t.delchk_1101 = 1 THEN '삭제' ELSE '' END AS Gubun "
                        + " FROM WJ1101 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_1101"
                        + " WHERE t.ymd_1101 = @ymd AND t.delchk_1101 <> 1"
                        + " ORDER BY t.ymdseq_1101 DESC",
                        new { ymd }).ToList();
                }

                // 차량 대리점 명세서 — CAR1201(거래명세표) + CAR030.
                //   삭제건 제외 (+ 미발행건 전용 prtcnt_1201 = 0).
                carSaup = (carSaup ?? "").Trim();
                // A car business code switches All and Unpublished lists to CAR1201 joined to
                // CAR030 on business and customer; ISNULL makes a null delete flag or print count
                // count as 0, so such rows stay in and show as 미발행.
                if (carSaup.Length > 0 && (kind == DealListKind.All || kind == DealListKind.Unpublished))
                {
                    string carRowSql =
                        "SELECT t.ymdseq_1201 AS Seq, t.custcd_1201 AS CustCd, c.sangho_030 AS Sangho, "
                        + "      t.junno_1201 AS JunNo, t.item_1201 AS Item, t.sale_1201 AS Sale, "
                        + "      t.kum_1201 AS Kum, "
                        + "      CASE WHEN ISNULL(t.prtcnt_1201,0) = 0 THEN '미발행' ELSE '' END AS Gubun "
                        + " FROM CAR1201 t INNER JOIN CAR030 c ON c.saup_030 = t.saup_1201 AND c.custcd_030 = t.custcd_1201 "
                        + " WHERE t.saup_1201 = @CS AND t.ymd_1201 = @ymd"
                        + "   AND ISNULL(t.delchk_1201,0) <> 1"
                        + (kind == DealListKind.Unpublished ? "   AND ISNULL(t.prtcnt_1201,0) = 0" : "")
                        + " ORDER BY t.ymdseq_1201 DESC";
                    return conn.Query<DealRow>(carRowSql, new { ymd, CS = carSaup }).ToList();
                }

                // Unpublished keeps only statements printed zero times.
                string prnWhere = kind == DealListKind.Unpublished ? "   AND t.prtcnt_1201 = 0" : "";

                // 영업담당 필터: 해당 담당 거래처의 명세서만 조회.
                sacd = (sacd ?? "").Trim();
                // 거래처 고정: 해당 거래처 명세서만 조회.
                fixCustCd = (fixCustCd ?? "").Trim();
                if (sacd.Length > 0)
                {
                    // The rep column name comes from ScopeCol.Sacd and is placed into the SQL
                    // text, while the rep code is the @SA parameter; EXISTS keeps a statement only
                    // when its customer in the current business has that rep.
                    prnWhere += "   AND EXISTS (SELECT 1 FROM WJ030 x WHERE x.saup_030 = @S AND x.custcd_030 = t.custcd_1201 AND x." + ScopeCol.Sacd + " = @SA)";
                }
                if (fixCustCd.Length > 0)
                {
                    prnWhere += "   AND t.custcd_1201 = @FC";
                }

                // SA and FC are bound on every call but referenced only when their filters were
                // appended above.
                return conn.Query<DealRow>(
                    rowSql + "   AND t.delchk_1201 <> 1" + prnWhere
                    + " ORDER BY t.ymdseq_1201 DESC",
                    new { ymd, S = AppGlobals.SaupCd, SA = sacd, FC = fixCustCd }).ToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("DealSearchHelper.QueryList", ex);
                // The exception is only logged, so callers cannot tell an error from a day with no
                // data.
                return new List<DealRow>();
            }
        }
    }
}
