/*
 * Builds the print previews and Excel exports for a family of sale and purchase report screens,
 * with one Print and one ExcelExport wrapper per screen. Each wrapper turns the period and filter
 * text into two header lines and picks that screen's column labels, width values and label lists.
 * It then passes them by position to the shared DoPrintSaleReportCustom or
 * DoExcelExportSaleSummaryReport routine. Only Print016Report and PrintSale036Report read the
 * grids directly: the first derives widths from the detail grid's headers, and the second sets up
 * its own fixed A4 portrait document.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 조회 결과 그리드(dgvDetail / dgvSummary)를 인쇄하거나 엑셀로 내보내는 공용 도우미.
    /// </summary>
    public partial class GridReportHelper
    {
        /// <summary>
        /// Print wrapper for the 011 screen. The trade-name label is run through LBuy with isBuy in
        /// both the width map and the center-label list. Because both calls use the same flag they
        /// produce the same text, so the width entry and the center label always name the same
        /// column.
        /// </summary>
        public static void PrintSale011Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            // A null or empty period gives an empty first line instead of a bare prefix. Otherwise
            // the prefix is prepended, e.g. periodStr "A ~ B" becomes "조회년월일 : A ~ B".
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            // Whitespace-only text counts as blank, so custDisplay "   " becomes "상품 : 전체". Any
            // non-blank text passes through unchanged, with no prefix added.
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "상품 : 전체" : custDisplay;
            // Passed in the first hide-list slot of the shared print routine; it covers the code,
            // amount and type columns.
            string[] delFromTitle = { "코드", "공급가", "부가세", "구분" };
            // Passed in the second hide-list slot. It repeats two entries of the first array, but
            // the two slots are separate parameters, so edit them independently.
            string[] printRowTotalCenterColumns = { "공급가", "부가세" };
            // Width values keyed by column label text, the same way Print016Report keys them by
            // HeaderText. A label missing here gets no entry in the map passed on.
            var widths = new Dictionary<string, float>
            {
                { "합계", 5.0f }, { GridReportHelper.LBuy("상호", isBuy), 18.0f }, { "BOX", 5.0f }, { "EA", 5.0f },
                { "총수량", 6.0f }, { "금액", 10.0f }
            };
            // Labels passed in the slot the other wrappers also fill with their center-label
            // lists.
            string[] printReportTitleCenterLabels = { "합계", GridReportHelper.LBuy("상호", isBuy) };
            // The trailing positional arguments are 18.0f, false, the label list, false and null.
            // The other wrappers vary these same slots, so compare against them when adding a
            // report.
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, delFromTitle, printRowTotalCenterColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale011Report. It builds identical header lines so the sheet
        /// and the printout carry the same text. It also forwards isBuy to the export routine.
        /// </summary>
        public static void ExcelExportSale011(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                             string title, string periodStr,
                                             string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "상품 : 전체" : custDisplay;
            // Text and label columns for the export. The LBuy call must use the same isBuy as the
            // print wrapper for the entry to match the purchase variant's label.
            string[] delFromExcel = { "합계", "코드", GridReportHelper.LBuy("상호", isBuy), "구분" };
            // The two slots after the title and the two after delFromExcel are null here.
            // PrintSale029 and PrintSale030 fill the first of the latter with their skip-value
            // columns.
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, isBuy);
        }

        /// <summary>
        /// Print wrapper for the 013 screen. Unlike 011, one array fills both hide-list slots, and
        /// the final slot gets a left-align list instead of null.
        /// </summary>
        public static void PrintSale013Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            // Blank or whitespace custDisplay falls back to "조건 : 전체" rather than the product
            // label used by 011.
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;

            // The same array is passed to both hide-list parameters, so one edit changes both.
            string[] printRowTotalHideColumns = { "코드", "공급가", "부가세", "구분" };
            var widths = new Dictionary<string, float>
            {
                { "일자", 6.0f }, { "상호", 14.0f }, { "품명", 16.0f }, { "규격", 6.0f }, { "단위", 4.0f }, { "총수량", 5.0f },
                { "매입단가", 7.5f }, { "매출단가", 7.5f }, { "금액", 9.0f }
            };
            // Occupies the label-list slot that other wrappers fill with center labels.
            string[] printReportDataRow3ATextHidingBlankColumns = { "상호", "품명", "규격", "단위" };
            // Only 일자 is listed. This is the only wrapper that passes a non-null value in the
            // final argument.
            string[] printNonSummaryTextColumnsLeftAlign = { "일자" };
            // 16.0f is used here instead of 18.0f, matching the wider nine-column map.
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printRowTotalHideColumns, widths, 16.0f, false, printReportDataRow3ATextHidingBlankColumns, false, printNonSummaryTextColumnsLeftAlign);
        }

        /// <summary>
        /// Excel counterpart of PrintSale013Report. The header lines are identical, and isBuy is
        /// passed as false.
        /// </summary>
        public static void ExcelExportSale013(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                  string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;
            // All seven text and label columns are listed. The quantity, price and amount columns
            // are not.
            string[] delFromExcel = { "일자", "코드", "상호", "품명", "규격", "단위", "구분" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 034 screen. Its width map has sixteen entries, and it passes 15.0f
        /// and true in the two slots after the widths.
        /// </summary>
        public static void PrintSale034Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;

            // An empty array rather than null, so the callee receives a list with no entries in
            // both hide-list slots.
            string[] printRowTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "일자", 5.0f }, { "코드", 4.0f }, { "상호", 10.0f }, { "전표", 3.5f }, { "현재행", 2.5f }, { "이전행", 2.5f },
                { "품명", 11.0f }, { "규격", 4.5f }, { "단위", 3.5f }, { "변경전수량", 5.0f }, { "현재수량", 4.5f },
                { "변경전단가", 5.0f }, { "현단가", 4.5f }, { "공급가", 6.0f }, { "부가세", 5.0f }, { "금액", 6.5f }
            };
            // Five text columns go in the label-list slot. 코드, 전표 and the row columns are not
            // among them.
            string[] printReportDataRow3ATextHidingBlankColumns = { "일자", "상호", "품명", "규격", "단위" };
            // Print016Report, PrintSale029Report and PrintSale030Report are the other wrappers
            // that pass true in the slot after the size value.
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printRowTotalHideColumns, widths, 15.0f, true, printReportDataRow3ATextHidingBlankColumns, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale034Report, with the same header line rules.
        /// </summary>
        public static void ExcelExportSale034(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                  string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;
            // Nine identifier and text columns. The quantity, price and amount columns are left
            // out of this list.
            string[] delFromExcel = { "일자", "코드", "상호", "전표", "현재행", "이전행", "품명", "규격", "단위" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 009 screen. The blank-filter fallback text itself goes through
        /// LBuy, so the purchase variant gets whatever LBuy returns for "매출처 : 전체".
        /// </summary>
        public static void PrintSale009Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            // Trimmed-blank custDisplay takes the LBuy fallback; any other text is used as given.
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? GridReportHelper.LBuy("매출처 : 전체", isBuy) : custDisplay;

            // 코드 goes only to the first hide slot. The second slot gets the empty array declared
            // next.
            string[] printRowTotalHideColumns = { "코드" };
            string[] printReportTitleTotalHideColumns = new string[] { };
            // Nine width entries, three of them built through LBuy. Both of those must match the
            // labels the same isBuy produces elsewhere in this method.
            var widths = new Dictionary<string, float>
            {
                { "합계", 4.0f }, { "일자", 8.0f }, { GridReportHelper.LBuy("상호", isBuy), 16.0f }, { "현금", 10.0f }, { "카드", 10.0f }, { "은행", 10.0f }, { "할인", 11.0f }, { GridReportHelper.LBuy("수금합", isBuy), 14.0f }, { "참고사항", 9.0f }
            };
            // Four labels, including the LBuy trade-name label built with the same flag as its
            // width key.
            string[] printReportTitleCenterLabels = { "합계", "일자", GridReportHelper.LBuy("상호", isBuy), "참고사항" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printReportTitleTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale009Report; isBuy is forwarded to the export routine.
        /// </summary>
        public static void ExcelExportSale009(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                             string title, string periodStr,
                                             string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? GridReportHelper.LBuy("매출처 : 전체", isBuy) : custDisplay;
            // Lists the date, code, trade-name and note columns. The payment and total columns are
            // not in it.
            string[] delFromExcel = { "일자", "코드", GridReportHelper.LBuy("상호", isBuy), "참고사항" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, isBuy);
        }

        /// <summary>
        /// Print wrapper for the 023 screen. It takes no filter text, so the second header line is
        /// always "전체". The period prefix is 조회월.
        /// </summary>
        public static void PrintSale023Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            // Fixed text; there is no parameter that can change it.
            string line2 = "전체";

            string[] printRowTotalHideColumns = new string[] { };
            string[] printReportTitleTotalHideColumns = new string[] { };
            // Seven entries, with the category name as the widest column.
            var widths = new Dictionary<string, float>
            {
                { "합계", 5.0f }, { "분류명", 22.0f }, { "매출", 13.0f }, { "매입", 13.0f }, { "원가", 13.0f }, { "이익", 13.0f }, { "이익율", 10.0f }
            };
            string[] printReportTitleCenterLabels = { "합계", "분류명" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printReportTitleTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale023Report, with the same fixed second line.
        /// </summary>
        public static void ExcelExportSale023(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                 string title, string periodStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = "전체";
            // Only the category name column is listed.
            string[] delFromExcel = { "분류명" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 015 screen. condStr is checked only with IsNullOrEmpty, so a
        /// whitespace-only value such as "  " becomes the second line as is. Wrappers taking
        /// custDisplay trim before checking.
        /// </summary>
        public static void PrintSale015Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            // Null or empty gives "전체" with no prefix, unlike the "조건 : 전체" fallback of the
            // custDisplay wrappers.
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;

            string[] printRowTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "합계", 5.0f }, { "코드", 8.0f }, { "매출처", 24.0f }, { "전월매출", 14.0f }, { "당월매출", 14.0f }, { "신장", 14.0f }, { "신장율", 9.0f }
            };
            // Three label columns: total, code and customer.
            string[] printReportTitleCenterLabels = { "합계", "코드", "매출처" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printRowTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale015Report, with the same header rules.
        /// </summary>
        public static void ExcelExportSale015(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                 string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;
            string[] delFromExcel = { "코드", "매출처" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Purchase form of PrintSale015Report. The 매입 labels are written out directly rather than
        /// produced through LBuy.
        /// </summary>
        public static void PrintBuy015Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;

            string[] printRowTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "합계", 5.0f }, { "코드", 8.0f }, { "매입처", 24.0f }, { "전월매입", 14.0f }, { "당월매입", 14.0f }, { "신장", 14.0f }, { "신장율", 9.0f }
            };
            string[] printReportTitleCenterLabels = { "합계", "코드", "매입처" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printRowTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }


        /// <summary>
        /// Excel counterpart of PrintBuy015Report. It passes false for the flag even though the
        /// labels are purchase labels.
        /// </summary>
        public static void ExcelExportBuy015(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                 string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;
            string[] delFromExcel = { "코드", "매입처" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 016 screen. Widths come from the detail grid's own column headers,
        /// so the map adapts to however many value columns the grid holds.
        /// </summary>
        public static void Print016Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;

            string[] printRowTotalHideColumns = new string[] { };
            // Seeded with the total column so the loop below leaves its 4.0f in place.
            var widths = new Dictionary<string, float>
            {
                { "합계", 4.0f }
            };
            // Walks the detail grid's columns in order. Only that grid's headers feed the map; the
            // summary grid's headers are not read.
            foreach (DataGridViewColumn col in dgvDetail.Columns)
            {
                // The first width set for a header wins, and repeated headers are skipped. A grid
                // column headed 합계 keeps the seeded 4.0f.
                if (!widths.ContainsKey(col.HeaderText))
                {
                    switch (col.HeaderText ?? "")
                    {
                        case "코드": widths[col.HeaderText] = 5.0f; break;
                        case "매출처":
                        case "매입처": widths[col.HeaderText] = 12.0f; break;
                        case "신장율": widths[col.HeaderText] = 5.5f; break;
                        // Every header not named above gets 6.5f. For example, headers 코드, 매출처, X,
                        // Y, 신장율 map to 5.0, 12.0, 6.5, 6.5 and 5.5.
                        default: widths[col.HeaderText] = 6.5f; break;
                    }
                }
            }
            // Lists both 매출처 and 매입처, so one list serves either grid. A label the grid lacks
            // simply appears in the list unused.
            string[] printReportTitleCenterLabels = { "합계", "코드", "매출처", "매입처" };
            // 14.0f is the smallest size value in this file, passed with true in the next slot.
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printRowTotalHideColumns, widths, 14.0f, true, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of Print016Report, with the same header line rules.
        /// </summary>
        public static void ExcelExport016(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                          string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;
            // Lists both party labels so the same call works for a sales grid or a purchase grid.
            string[] delFromExcel = { "코드", "매출처", "매입처" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 024 screen, which has two category levels ahead of the amount
        /// columns.
        /// </summary>
        public static void PrintSale024Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;

            string[] printRowTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "합계", 5.0f }, { "대분류", 14.0f }, { "중분류", 14.0f }, { "매출", 12.0f }, { "매입", 12.0f }, { "원가", 12.0f }, { "이익", 12.0f }, { "이익율", 8.0f }
            };
            // The total label plus both category levels.
            string[] printReportTitleCenterLabels = { "합계", "대분류", "중분류" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printRowTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale024Report.
        /// </summary>
        public static void ExcelExportSale024(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;
            string[] delFromExcel = { "대분류", "중분류" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 025 screen. It adds a third category level, so the amount widths
        /// shrink to 11.0f and the size value drops to 16.0f.
        /// </summary>
        public static void PrintSale025Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;

            string[] printRowTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "합계", 5.0f }, { "대분류", 11.5f }, { "중분류", 11.5f }, { "소분류", 11.5f }, { "매출", 11.0f }, { "매입", 11.0f }, { "원가", 11.0f }, { "이익", 11.0f }, { "이익율", 7.0f }
            };
            // The total label plus all three category levels.
            string[] printReportTitleCenterLabels = { "합계", "대분류", "중분류", "소분류" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printRowTotalHideColumns, widths, 16.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale025Report.
        /// </summary>
        public static void ExcelExportSale025(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                 string title, string periodStr, string condStr)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회월 : " + periodStr;
            string line2 = string.IsNullOrEmpty(condStr) ? "전체" : condStr;
            // All three category levels are listed.
            string[] delFromExcel = { "대분류", "중분류", "소분류" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 010 screen, whose period prefix is 조회일자. Five of the width labels
        /// pass through LBuy with isBuy.
        /// </summary>
        public static void PrintSale010Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회일자 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;

            // 코드 goes only to the first hide slot; the second gets the empty array on the next
            // line.
            string[] printRowTotalHideColumns = { "코드" };
            string[] printReportTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "합계", 4.0f }, { GridReportHelper.LBuy("상호", isBuy), 11.0f }, { "전화번호", 8.0f }, { GridReportHelper.LBuy("미수금", isBuy), 14.0f },
                { GridReportHelper.LBuy("전월미수금", isBuy), 14.0f }, { GridReportHelper.LBuy("전월순매출", isBuy), 14.0f }, { GridReportHelper.LBuy("당월순매출", isBuy), 14.0f }, { "회전일", 5.0f }
            };
            // The LBuy label here must come from the same isBuy as its width key for the two to
            // match.
            string[] printReportTitleCenterLabels = { "합계", GridReportHelper.LBuy("상호", isBuy), "전화번호" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printReportTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale010Report; isBuy is forwarded.
        /// </summary>
        public static void ExcelExportSale010(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회일자 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;
            string[] delFromExcel = { "합계", "코드", GridReportHelper.LBuy("상호", isBuy), "전화번호" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, isBuy);
        }

        /// <summary>
        /// Print wrapper for the 012 screen. Its width map has no 합계 entry, and its label list
        /// starts at the product name.
        /// </summary>
        public static void PrintSale012Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;

            string[] printRowTotalHideColumns = { "코드" };
            string[] printReportTitleTotalHideColumns = new string[] { };
            // Eight entries for the product text and the purchase and sales figures.
            var widths = new Dictionary<string, float>
            {
                { "품명", 13.0f }, { "규격", 5.0f }, { "매입수량", 7.0f }, { "매입평단가", 7.0f }, { "매입금액", 12.0f },
                { "매출수량", 7.0f }, { "매출평단가", 7.0f }, { "매출금액", 12.0f }
            };
            string[] printReportTitleCenterLabels = { "품명", "규격" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printReportTitleTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale012Report.
        /// </summary>
        public static void ExcelExportSale012(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;
            string[] delFromExcel = { "코드", "품명", "규격" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 042 screen, a five-column product and quantity layout.
        /// </summary>
        public static void PrintSale042Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;

            string[] printRowTotalHideColumns = { "코드" };
            string[] printReportTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "품명", 16.0f }, { "규격", 7.0f }, { "매입수량", 9.0f }, { "매출수량", 9.0f }, { "재고", 9.0f }
            };
            string[] printReportTitleCenterLabels = { "품명", "규격" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, printRowTotalHideColumns, printReportTotalHideColumns, widths, 18.0f, false, printReportTitleCenterLabels, false, null);
        }


        /// <summary>
        /// Excel counterpart of PrintSale042Report.
        /// </summary>
        public static void ExcelExportSale042(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                 string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "조건 : 전체" : custDisplay;
            string[] delFromExcel = { "코드", "품명", "규격" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Print wrapper for the 029 screen. It puts the 선택 column in both hide-list slots and
        /// passes true in both boolean slots.
        /// </summary>
        public static void PrintSale029Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "매출처 : 전체" : custDisplay;

            string[] widthZeroCols = { "선택" };
            var widths = new Dictionary<string, float>
            {
                { "거래유형", 6.0f }, { "사업자번호", 9.0f }, { "차량등록번호", 8.0f }, { "상호", 14.0f }, { "우편번호", 5.5f },
                { "주소", 20.0f }, { "대표자", 6.0f }, { "전화번호", 8.0f }, { "휴대번호", 8.0f }, { "거래일자", 7.0f }, { "환산kg", 6.0f }
            };
            // The ten text columns in the width map; only 환산kg is left out.
            string[] printReportTitleCenterLabels = { "거래유형", "사업자번호", "차량등록번호", "상호", "우편번호", "주소", "대표자", "전화번호", "휴대번호", "거래일자" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2,
                widthZeroCols, widthZeroCols, widths, 18.0f, true, printReportTitleCenterLabels, true, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale029Report. It is one of two wrappers that fill the
        /// skip-value slot.
        /// </summary>
        public static void ExcelExportSale029(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "매출처 : 전체" : custDisplay;

            // The same ten labels as the print wrapper's label list.
            string[] delFromExcel = { "거래유형", "사업자번호", "차량등록번호", "상호", "우편번호", "주소", "대표자", "전화번호", "휴대번호", "거래일자" };
            // 선택 goes in a separate slot from delFromExcel, so the two lists are handled as
            // different arguments.
            string[] excelSkipValueColumns = { "선택" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, excelSkipValueColumns, null, false);
        }

        /// <summary>
        /// Print wrapper for the 030 screen. It lists both 선택 and SMS in the hide slots, and 13
        /// labels in the width map.
        /// </summary>
        public static void PrintSale030Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "매출처 : 전체" : custDisplay;

            string[] widthZeroCols = { "선택", "SMS" };
            var widths = new Dictionary<string, float>
            {
                { "양수자유형", 6.0f }, { "업태유형", 6.0f }, { "사업자번호", 8.5f }, { "생년월일", 6.0f }, { "차량등록번호", 7.5f },
                { "상호", 13.0f }, { "우편번호", 5.0f }, { "주소", 18.0f }, { "전화번호", 7.5f }, { "휴대번호", 7.5f }, { "거래일자", 6.5f }, { "수량", 5.0f }, { "사유", 7.0f }
            };
            // Every width label except 수량.
            string[] printReportTitleCenterLabels = { "양수자유형", "업태유형", "사업자번호", "생년월일", "차량등록번호", "상호", "우편번호", "주소", "전화번호", "휴대번호", "거래일자", "사유" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2,
                widthZeroCols, widthZeroCols, widths, 18.0f, true, printReportTitleCenterLabels, true, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale030Report.
        /// </summary>
        public static void ExcelExportSale030(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                                 string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회년월일 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "매출처 : 전체" : custDisplay;

            // Unlike the 029 export, SMS is in this list while 선택 goes to the skip-value slot.
            string[] delFromExcel = { "양수자유형", "업태유형", "사업자번호", "생년월일", "차량등록번호", "상호", "우편번호", "주소", "전화번호", "휴대번호", "거래일자", "사유", "SMS" };
            string[] excelSkipValueColumns = { "선택" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, excelSkipValueColumns, null, false);
        }

        /// <summary>
        /// Print wrapper for the 033 screen, whose columns are headed A to E. It passes 20.0f, the
        /// largest size value in this file.
        /// </summary>
        public static void PrintSale033Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회일자 : " + periodStr;
            // There is no default label: blank or whitespace custDisplay gives an empty second
            // line.
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "" : custDisplay;

            string[] printRowTotalHideColumns = new string[] { };
            var widths = new Dictionary<string, float>
            {
                { "A", 18.0f }, { "B", 16.0f }, { "C", 16.0f }, { "D", 18.0f }, { "E", 16.0f }
            };
            // Only A is in the label list.
            string[] printReportTitleCenterLabels = { "A" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2,
                printRowTotalHideColumns, printRowTotalHideColumns, widths, 20.0f, false, printReportTitleCenterLabels, true, null);
        }

        /// <summary>
        /// Excel counterpart of PrintSale033Report, with the same empty-line fallback.
        /// </summary>
        public static void ExcelExportSale033(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : "조회일자 : " + periodStr;
            string line2 = string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0 ? "" : custDisplay;
            // All five letter columns are listed.
            string[] delFromExcel = { "A", "B", "C", "D", "E" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, delFromExcel, null, null, false);
        }

        /// <summary>
        /// Single-page A4 portrait print for the 036 screen. It bypasses the shared routine and
        /// draws through DrawSale036Page with two records loaded first. The cust code is used only
        /// to load the receiver record.
        /// </summary>
        public static void PrintSale036Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
                                              string title, string periodStr, string custDisplay, string custCd)
        {
            // Stops before anything is loaded or created when the grid is null or empty.
            if (dgvDetail == null || dgvDetail.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Loaded once, before the document exists. The PrintPage closure captures both
            // records, so every preview or print pass draws from the same data.
            var supplier = LoadSupplierWJ000();
            var receiver = LoadReceiverWJ030(custCd);

            var pd = new PrintDocument();
            // Any failure from ApplyPrinter is ignored so the preview still opens. The fixed page
            // settings that follow are applied either way.
            try { AppGlobals.ApplyPrinter(pd, owner); } catch { }
            // A4 세로 고정 + 고정 여백
            pd.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
            pd.DefaultPageSettings.Landscape = false;
            // Also in hundredths of an inch: 0.30 inch on the left and right, 0.45 inch at the top
            // and 0.12 inch at the bottom.
            pd.DefaultPageSettings.Margins = new Margins(30, 30, 45, 12);
            // Graphics coordinates start at the top-left margin corner, so the page drawer
            // measures from (0,0) inside the margins.
            pd.OriginAtMargins = true;
            // Called after the size and orientation are fixed, so it receives the final settings.
            PrintOrientationStore.Lock(pd, owner);

            int pageCount = 0;
            // Resetting on BeginPrint restarts the count for each pass, such as the preview render
            // and the real print from the preview's button.
            pd.BeginPrint += (sender, ev) => { pageCount = 0; };
            pd.PrintPage += (sender, ev) =>
            {
                // The counter is captured by the closure and grows by one for each PrintPage call
                // within a print or preview pass. It is passed to the page drawer as the page number.
                pageCount++;
                // Runs before drawing on every page, so it precedes each DrawSale036Page call.
                FixPreviewOrigin(sender, ev);
                DrawSale036Page(ev, dgvDetail, dgvSummary, title, periodStr, custDisplay, supplier, receiver, pageCount);
                // Each pass ends after one page, so the page number handed to the drawer is 1 in
                // every pass.
                ev.HasMorePages = false;
            };

            try
            {
                // The using block disposes the dialog once ShowDialog returns.
                using (PrintPreviewDialog preview = new PrintPreviewDialog())
                {
                    preview.Document = pd;
                    preview.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                    preview.Text = title + " 인쇄 미리보기";
                    // Hooked before ShowDialog so it is in place when the dialog opens.
                    AppGlobals.HookPreviewPrintButton(preview, pd);
                    preview.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while setting up or showing the preview are logged under this
                // method's name and then shown to the user.
                ErrorLogger.Log("GridReportHelper.PrintSale036Report", ex);
                MessageBox.Show("인쇄 오류: " + ex.Message, "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
