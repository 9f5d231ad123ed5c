/*
 * Opens the quote search dialog and loads the quote list for it. QueryList reads quote rows for a
 * date range from WJ260 and groups them, so each quote number on a date and customer name becomes
 * one row with its line count and amount total.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>견적서 검색 결과.</summary>
    public class QuoteSearchResult
    {
        public int    JunNo   { get; set; }
        public string Ymd     { get; set; } = "";
        public string CustCd  { get; set; } = "";
        public string Sangho  { get; set; } = "";
    }

    // ── 견적서 목록 전용 모델 ──
    internal class QuoteListRow
    {
        public string  Ymd     { get; set; }
        public string  CustCd  { get; set; }
        public string  Sangho  { get; set; }
        public int     JunNo   { get; set; }
        public int     Cnt     { get; set; }   // 견적 건수
        public decimal? Hap    { get; set; }   // 견적 금액 합계
    }

    public static class QuoteSearchHelper
    {
        /// <summary>견적서 검색 폼</summary>
        public static QuoteSearchResult Search(DateTime baseDate, Form owner = null)
        {
            // Shows the dialog modally, parented to owner when one is given, and returns the
            // dialog's SelectedResult after it closes.
            using var dlg = new frmSearchQuote(baseDate);
            if (owner != null) dlg.ShowDialog(owner);
            else               dlg.ShowDialog();
            return dlg.SelectedResult;
        }

        /// <summary>
        /// Both date bounds are inclusive. Any failure is logged and returns an empty list, so
        /// callers see the same result for an error as for no matching quotes.
        /// </summary>
        internal static List<QuoteListRow> QueryList(
            string fromYmd, string toYmd)
        {
            try
            {
                // 사이트별 견적서 범위 제한.
                // 사이트 없는 사용자는 전체 조회.
                var scope = SalesScope.ForUser();
                using var conn = DbHelper.GetMainConnection();
                // CustCd uses MAX because it is not a grouping column, and SUM counts null amounts
                // as zero. The sacd filter is added only when the scope has a site code, but SA is
                // always passed.
                return conn.Query<QuoteListRow>(
                    @"SELECT ymd_260 AS Ymd, MAX(ISNULL(custcd_260,'')) AS CustCd, sangho_260 AS Sangho,
                             junno_260 AS JunNo, COUNT(*) AS Cnt, SUM(ISNULL(hap_260,0)) AS Hap
                      FROM WJ260
                      WHERE saup_260 = @SP AND ymd_260 >= @F AND ymd_260 <= @T"
                    + (scope.HasSacd ? " AND sacd_260 = @SA" : "") + @"
                      GROUP BY ymd_260, sangho_260, junno_260
                      ORDER BY ymd_260 DESC, sangho_260 ASC, junno_260 ASC",
                    new { SP = AppGlobals.SaupCd, F = fromYmd, T = toYmd, SA = scope.Sacd }).ToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("QuoteSearchHelper.QueryList", ex);
                return new List<QuoteListRow>();
            }
        }
    }
}
