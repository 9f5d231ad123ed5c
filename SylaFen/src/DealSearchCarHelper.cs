/*
 * Looks up the non-deleted CAR1201 statements for one business code and one day, optionally only
 * those never printed, and lets the user pick one in a modal frmSearchDealCar. Search checks its
 * inputs, calls QueryList, and handles three outcomes differently: null means a query error
 * already reported, an empty list gets a no-data message, and only a non-empty list opens the
 * dialog. Each row's amount is the sum of its CAR120 lines for the same customer and slip number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen;

/// <summary>차량 대리점 명세서 전용 거래명세서목록 검색창(frmSearchDealCar)용 헬퍼.
/// 테이블: CAR1201(거래명세표) — WJ1201의 차량판.</summary>
public static class DealSearchCarHelper
{
    /// <summary>다이얼로그 제목 — 미발행만이면 "미발행 거래명세서목록(차량)", 아니면 "거래명세서목록(차량)".</summary>
    public static string TitleOf(bool unpublishedOnly) =>
        unpublishedOnly ? "미발행 거래명세서목록(차량)" : "거래명세서목록(차량)";

    /// <summary>거래일자(ymd) 기준 명세서 목록 모달 검색창. 조회 오류 또는 자료 없음·취소 시 null.
    /// unpublishedOnly = true 면 미발행(prtcnt=0) 명세서만 표시.</summary>
    public static DealSearchResult Search(string ymd, string carSaup, bool unpublishedOnly, Form owner)
    {
        ymd = (ymd ?? "").Trim();
        carSaup = (carSaup ?? "").Trim();
        // The day must be exactly eight characters (yyyymmdd) and a business code is required;
        // otherwise no query runs and null returns with no message.
        if (ymd.Length != 8 || carSaup.Length == 0) return null;

        // 조회 오류(null)는 QueryList 에서 메시지 표시.
        var rows = QueryList(ymd, carSaup, unpublishedOnly);
        // Null is the error signal here, not an empty result; QueryList has already shown the
        // warning.
        if (rows == null) return null;

        if (rows.Count == 0)
        {
            string msgCaption  = owner != null && !string.IsNullOrEmpty(owner.Text) ? owner.Text : TitleOf(unpublishedOnly);
            // ymd is sliced 4-2-2 into YYYY/MM/DD, which cannot fail because its length was
            // checked to be 8.
            string noDataMsg = $"해당 일자({ymd[..4]}/{ymd.Substring(4, 2)}/{ymd.Substring(6, 2)})의 {(unpublishedOnly ? "미발행 명세서가" : "명세서가")} 없습니다.";
            if (owner != null) MessageBox.Show(owner, noDataMsg, msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else MessageBox.Show(noDataMsg, msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return null;
        }

        using var f = new frmSearchDealCar(ymd, rows, unpublishedOnly);
        if (owner != null) f.ShowDialog(owner);
        else f.ShowDialog();
        return f.SelectedResult;
    }

    /// <summary>
    /// Property names match the query's column aliases so Dapper maps by name; Amt is nullable
    /// because a slip with no CAR120 lines gets no sum from the LEFT JOIN.
    /// </summary>
    internal class CarDealRow
    {
        public decimal Seq { get; set; }
        public string CustCd { get; set; }
        public string Sangho { get; set; }
        public decimal JunNo { get; set; }
        public string Item { get; set; }
        public decimal? Amt { get; set; }
        public int PrtCnt { get; set; }
    }

    internal static List<CarDealRow> QueryList(string ymd, string carSaup, bool unpublishedOnly)
    {
        // 차량 명세서(CAR1201): 사업자 + 일자, 삭제건 제외 (+ 미발행건 전용 prtcnt_1201 = 0).
        // 전표 합계금액 = CAR120(거래명세서 Detail 차량판) hap_120 합.
        string kCarSql =
            "SELECT t.ymdseq_1201 AS Seq, t.custcd_1201 AS CustCd, c.sangho_030 AS Sangho, " +
            "       t.junno_1201 AS JunNo, t.item_1201 AS Item, d.amt AS Amt, " +
            "       CAST(ISNULL(t.prtcnt_1201,0) AS int) AS PrtCnt " +
            " FROM CAR1201 t " +
            " LEFT JOIN CAR030 c ON c.saup_030 = t.saup_1201 AND c.custcd_030 = t.custcd_1201 " +
            " LEFT JOIN (SELECT custcd_120, junno_120, SUM(ISNULL(hap_120,0)) AS amt " +
            "              FROM CAR120 WHERE saup_120 = @CS AND ymd_120 = @Y " +
            "             GROUP BY custcd_120, junno_120) d " +
            "        ON d.custcd_120 = t.custcd_1201 AND d.junno_120 = t.junno_1201 " +
            "WHERE t.saup_1201 = @CS AND t.ymd_1201 = @Y " +
            "  AND ISNULL(t.delchk_1201,0) <> 1" +
            (unpublishedOnly ? "   AND ISNULL(t.prtcnt_1201,0) = 0" : "") +
            " ORDER BY t.ymdseq_1201 DESC";
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // The same business code and day filter both the detail-sum subquery and the outer
            // query, so amounts come from the same business and day.
            return conn.Query<CarDealRow>(kCarSql, new { CS = carSaup, Y = ymd }).ToList();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("DealSearchCarHelper.QueryList", ex);
            // 빈 목록 대신 null 로 오류 구분.
            MessageBox.Show("명세서 목록 조회 오류: " + ex.Message, TitleOf(unpublishedOnly),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }
    }
}
