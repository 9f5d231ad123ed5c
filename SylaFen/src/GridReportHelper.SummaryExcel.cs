/*
 * Exports a sales or purchase summary to an .xlsx file with ClosedXML, after the user picks a
 * path. The sheet gets a title block, then the detail grid's visible columns and rows, then a
 * totals block below them when a summary grid has rows. Each detail cell becomes centered text,
 * left text or a right-aligned number, chosen from header-name lists and the column's grid
 * alignment. Summary value columns sit under the detail columns with the same header when every
 * one of them matches. The Buy methods at the end forward to the matching Sale methods with isBuy
 * set to true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    public partial class GridReportHelper
    {
        /// <summary>
        /// Builds the whole sheet in one pass with a fixed layout: row 1 is a spacer, row 2 the
        /// title, rows 3 and 4 the search conditions, row 5 a spacer, and row 6 (plus row 7 when
        /// there is a group header) the detail headers. Detail data follows, then one blank row,
        /// then the summary block. Every row number below is derived from this layout, so moving a
        /// block means changing the offsets that follow it.
        /// </summary>
        private static void DoExcelExportSaleSummaryReport(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string saleYmd, string custDisplay, string? line1Override = null, string? line2Override = null, string[]? textHdrsOverride = null, string[]? excludeHdrsOverride = null, string[]? centerHdrsOverride = null, bool isBuy = false)
        {
            // A null grid or an empty one stops here with a warning, before any dialog is shown or
            // folder is created.
            if (dgvDetail == null || dgvDetail.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The "excel" folder under the application directory is created on demand and used as
            // the dialog's starting folder. The suggested file name is the sanitized title plus a
            // seconds-resolution timestamp.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            using var sfd = new SaveFileDialog
            {
                Filter = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName = $"{SafeFileName(title)}_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = folder,
                Title = "엑셀 저장"
            };
            // Cancelling returns before the cursor is changed, so nothing needs to be restored.
            if (sfd.ShowDialog(owner) != DialogResult.OK) return;

            try
            {
                // The wait cursor is reset both after saving and in the catch block.
                owner.Cursor = Cursors.WaitCursor;

                using var wb = new XLWorkbook();
                var ws = wb.Worksheets.Add(SafeSheet(title));
                ws.Style.Alignment.WrapText = false;

                // 표시 가능한(Visible) 컬럼만 추출 (DisplayIndex 오름차순)
                var colIdxs = OrderedVisible(dgvDetail).ToList();
                int cols = colIdxs.Count;
                // With no visible detail columns, nothing is written and no file is saved.
                if (cols == 0) return;

                // ── 타이틀 ──
                var tc = ws.Cell(2, 1);
                tc.Value = title;
                tc.Style.Font.Bold = true;
                tc.Style.Font.FontSize = 18;
                tc.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                tc.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                // The title is merged across every exported column so it centers over the table;
                // with a single column there is nothing to merge.
                if (cols > 1) ws.Range(2, 1, 2, cols).Merge();
                ws.Row(1).Height = 8;
                ws.Row(2).Height = 30;

                // ── 조회조건 ──
                string c1    = line1Override ?? (string.IsNullOrEmpty(saleYmd) ? "" : LBuy("매출일 : ", isBuy) + saleYmd);
                string c2    = line2Override ?? ((string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0) ? "전체" : LBuy("매출처 : ", isBuy) + custDisplay);
                // The right side of row 4 shows AppGlobals.SaupNm, or nothing when it is null. Row
                // 3's right side shows today's date followed by " #1".
                string ln4r  = AppGlobals.SaupNm ?? "";

                var lc1 = ws.Cell(3, 1);
                lc1.Value = c1;
                lc1.Style.Font.FontSize = 10;
                lc1.Style.Font.Bold = true;
                lc1.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                lc1.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                var rc1 = ws.Cell(3, cols);
                rc1.Value = DateTime.Now.ToString("yyyyMMdd") + " #1";
                rc1.Style.Font.FontSize = 10;
                rc1.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                rc1.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                ws.Row(3).Height = 18;

                var lc2 = ws.Cell(4, 1);
                lc2.Value = c2;
                lc2.Style.Font.FontSize = 10;
                lc2.Style.Font.Bold = true;
                lc2.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                lc2.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                var rc2 = ws.Cell(4, cols);
                rc2.Value = ln4r;
                rc2.Style.Font.FontSize = 10;
                rc2.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                rc2.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                ws.Row(4).Height = 18;

                ws.Row(5).Height = 5;

                // ── 상세 (대분류 2행 헤더) ──
                var grpCells = BuildGroupHeader(dgvDetail, colIdxs);
                // The header span decides where data starts. With a group header the first data
                // row is 8, without one it is 7.
                int detHdrRowSpan = grpCells != null ? 2 : 1;
                if (grpCells != null)
                {
                    // The sheet columns for the group header are simply 1..cols, so detail column
                    // i maps to sheet column i.
                    var _dc = new List<int>();
                    for (int c = 0; c < cols; c++) _dc.Add(c + 1);
                    WriteGroupHeaderXl(ws, 6, grpCells, _dc, rng => {
                        rng.Style.Font.Bold = true;
                        rng.Style.Fill.BackgroundColor = XLColor.FromArgb(230, 235, 245);
                        rng.Style.Font.FontColor = XLColor.Black;
                        rng.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                        rng.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                        rng.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                        rng.Style.Border.OutsideBorderColor = XLColor.Black;
                    });
                    // Row 7 is the second header row, which exists only when a group header was
                    // built.
                    ws.Row(7).Height = 18;
                }
                else
                {
                    for (int col = 0; col < cols; col++)
                    {
                        var c = ws.Cell(6, col + 1);
                        c.Value = colIdxs[col].HeaderText;
                        c.Style.Font.Bold = true;
                        c.Style.Fill.BackgroundColor = XLColor.FromArgb(230, 235, 245);
                        c.Style.Font.FontColor = XLColor.Black;
                        c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                        c.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                        c.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                        c.Style.Border.OutsideBorderColor = XLColor.Black;
                    }
                }
                ws.Row(6).Height = 18;

                // When no override is passed, these header names are always exported as
                // left-aligned text, even if their values look numeric.
                var textHdrs = textHdrsOverride ?? new[] { "코드", "품명", "규격", "단위", "구분", "과세", "참고사항" };
                for (int r = 0; r < dgvDetail.Rows.Count; r++)
                {
                    // Example: with a two-row header, grid row 0 lands on sheet row 8 and grid row
                    // 9 on row 17.
                    int excelRow = 6 + detHdrRowSpan + r;
                    for (int col = 0; col < cols; col++)
                    {
                        var c = ws.Cell(excelRow, col + 1);
                        // Detail values are read through CellOut, while summary values further
                        // down use the cell's Value directly.
                        object? v = CellOut(dgvDetail.Rows[r].Cells[colIdxs[col].Index]);
                        string txt = v != null ? GridDateShort.Shorten(v.ToString()!) : "";

                        // Priority order: an exact header match in centerHdrsOverride, then
                        // textHdrs, then the column's grid alignment. A left-aligned column
                        // becomes text. A center-aligned column becomes centered text only when
                        // its value does not parse as a number after removing commas. Anything
                        // else falls through to the numeric branch.
                        bool isCenter = centerHdrsOverride != null && Array.IndexOf(centerHdrsOverride, colIdxs[col].HeaderText) >= 0;
                        bool isText   = Array.IndexOf(textHdrs, colIdxs[col].HeaderText) >= 0;
                        if (!isCenter && !isText)
                        {
                            var align = colIdxs[col].DefaultCellStyle.Alignment;
                            if (align == DataGridViewContentAlignment.MiddleLeft || align == DataGridViewContentAlignment.TopLeft || align == DataGridViewContentAlignment.BottomLeft)
                                isText = true;
                            else if (align == DataGridViewContentAlignment.MiddleCenter || align == DataGridViewContentAlignment.TopCenter || align == DataGridViewContentAlignment.BottomCenter)
                            {
                                if (!decimal.TryParse(txt.Replace(",", "").Trim(), out _)) isCenter = true;
                            }
                        }

                        if (isCenter)
                        {
                            // The "@" format makes Excel keep the value as text instead of
                            // converting it, for example a code with leading zeros.
                            c.Style.NumberFormat.Format = "@";
                            c.Value = txt;
                            c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                        }
                        else if (!isText)
                        {
                            var dt = txt.Replace(",", "").Trim();
                            // The text is stripped of thousands separators before parsing, so
                            // "1,234" is written as the number 1234. A value that is empty after
                            // stripping becomes an empty cell, and text that still will not parse
                            // is written as-is but right-aligned.
                            if (string.IsNullOrEmpty(dt)) { c.Value = ""; }
                            else if (decimal.TryParse(dt, out decimal dv))
                            {
                                c.Value = dv;
                                // The three-section format has an empty zero section, so a 0 shows
                                // as a blank cell. Columns whose header contains "코드" keep the
                                // plain format, so a 0 there still shows as "0".
                                c.Style.NumberFormat.Format = dv == 0 && (colIdxs[col].HeaderText ?? "").IndexOf("코드", StringComparison.Ordinal) < 0 ? "#,##0.##;-#,##0.##;" : "#,##0.##";
                            }
                            else c.Value = txt;
                            c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                        }
                        else
                        {
                            c.Style.NumberFormat.Format = "@";
                            c.Value = txt;
                            c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        }

                        c.Style.Font.FontColor = XLColor.Black;
                        c.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                        c.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                        c.Style.Border.OutsideBorderColor = XLColor.Black;
                    }
                    ws.Row(excelRow).Height = 14;
                }

                // This is the sheet row of the last detail line, e.g. 6 + 2 - 1 + 10 = 17 for ten
                // rows under a two-row header. When there is no summary block, it also ends the
                // print area.
                int lastDataRow = 6 + detHdrRowSpan - 1 + dgvDetail.Rows.Count;

                // ── 합계 ──
                int sumRows = dgvSummary != null ? dgvSummary.Rows.Count : 0;
                int lastSumRow = lastDataRow;
                if (sumRows > 0)
                {
                    // Header names are trimmed before comparing. detNames holds only the exported
                    // (visible) detail columns, while allDetNames holds every detail column,
                    // including hidden ones.
                    var detNames = new HashSet<string>(StringComparer.Ordinal);
                    foreach (var dc in colIdxs) detNames.Add((dc.HeaderText ?? "").Trim());
                    var allDetNames = new HashSet<string>(StringComparer.Ordinal);
                    foreach (DataGridViewColumn dc in dgvDetail.Columns) allDetNames.Add((dc.HeaderText ?? "").Trim());
                    
                    var sumColIdxs = new List<int>();
                    foreach (DataGridViewColumn dc in OrderedVisible(dgvSummary!))
                    {
                        string h = (dc.HeaderText ?? "").Trim();
                        bool isRight = GridZeroBlank.IsRightAlign(dc.DefaultCellStyle.Alignment);
                        bool hasNoLabel = sumColIdxs.Count == 0 && !isRight;
                        // A summary column is kept if its header is an exported detail column, if
                        // it is the first kept column and is not right-aligned (it serves as the
                        // row label), or if no detail column has that header at all. A summary
                        // column named after a hidden detail column is dropped.
                        if (detNames.Contains(h) || hasNoLabel || !allDetNames.Contains(h))
                        {
                            sumColIdxs.Add(dc.Index);
                        }
                    }

                    int sumCols = sumColIdxs.Count;
                    var sumColMap = new Dictionary<string, int>();
                    // Maps each exported detail header to its 1-based sheet column. When two
                    // headers are the same, the first one wins.
                    for (int c = 0; c < cols; c++) if (!sumColMap.ContainsKey(colIdxs[c].HeaderText)) sumColMap.Add(colIdxs[c].HeaderText, c + 1);

                    int alignableCount = 0; int alignableMatchCount = 0;
                    // The loop starts at 1 because the first summary column is treated as the
                    // label and is never matched.
                    for (int c = 1; c < sumCols; c++)
                    {
                        alignableCount++;
                        if (sumColMap.ContainsKey(dgvSummary!.Columns[sumColIdxs[c]].HeaderText)) alignableMatchCount++;
                    }
                    // Alignment needs at least one value column, and every value column has to
                    // match a detail header. A single miss packs all summary columns from column
                    // 1.
                    bool canAlign = alignableCount > 0 && alignableMatchCount == alignableCount;

                    var sumTargetCol = new int[sumCols];
                    int detAlignStartCol = 1;
                    if (canAlign)
                    {
                        int minMatchedDetCol = cols + 1;
                        for (int c = 1; c < sumCols; c++)
                        {
                            // Example: detail columns are A..E, and the summary values "Qty" and
                            // "Amount" match D and E. Then sumTargetCol is [1,4,5],
                            // minMatchedDetCol is 4, and detAlignStartCol is 3, so the label spans
                            // A..C.
                            sumTargetCol[c] = sumColMap[dgvSummary!.Columns[sumColIdxs[c]].HeaderText];
                            if (sumTargetCol[c] < minMatchedDetCol) minMatchedDetCol = sumTargetCol[c];
                        }
                        sumTargetCol[0] = 1;
                        // Math.Max keeps the start at column 1 when a value maps to the first
                        // detail column.
                        detAlignStartCol = Math.Max(1, minMatchedDetCol - 1);
                    }
                    else
                    {
                        for (int c = 0; c < sumCols; c++) sumTargetCol[c] = c + 1;
                    }

                    // One empty row separates the detail table from the summary header.
                    int sumHdrR = lastDataRow + 2;
                    var sumLabels = new List<string>();
                    for (int c = 0; c < sumCols; c++) sumLabels.Add(dgvSummary!.Columns[sumColIdxs[c]].HeaderText);
                    // The predicate is true when summary column j is placed directly to the right
                    // of column j-1 on the sheet.
                    var sumGrpCells = BuildGroupHeader(dgvSummary!, sumColIdxs, sumLabels, j => sumTargetCol[j] == sumTargetCol[j - 1] + 1);
                    int sumHdrRowSpan = sumGrpCells != null ? 2 : 1;
                    if (sumGrpCells != null)
                    {
                        // The snapshot is a copy of the target columns whose first entry is raised
                        // to detAlignStartCol when the label spans several columns. It is passed
                        // separately from the target positions themselves.
                        var _dc = new List<int>(sumTargetCol);
                        if (canAlign && detAlignStartCol > 1 && sumCols > 0)
                            _dc[0] = Math.Max(sumTargetCol[0], detAlignStartCol);
                        WriteGroupHeaderXl(ws, sumHdrR, sumGrpCells, sumTargetCol, rng => {
                            rng.Style.Font.Bold = true;
                            rng.Style.Font.FontColor = XLColor.Black;
                            rng.Style.Fill.BackgroundColor = XLColor.FromArgb(225, 228, 235);
                            rng.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                            rng.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                            rng.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                            rng.Style.Border.OutsideBorderColor = XLColor.Black;
                        }, colSnap: _dc);
                        ws.Row(sumHdrR + 1).Height = 20;
                    }
                    else
                    {
                        for (int col = 0; col < sumCols; col++)
                        {
                            var c = ws.Cell(sumHdrR, sumTargetCol[col]);
                            c.Value = dgvSummary!.Columns[sumColIdxs[col]].HeaderText;
                            c.Style.Font.Bold = true;
                            c.Style.Font.FontColor = XLColor.Black;
                            c.Style.Fill.BackgroundColor = XLColor.FromArgb(225, 228, 235);
                            c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                            c.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                            c.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                            c.Style.Border.OutsideBorderColor = XLColor.Black;
                        }
                        // The label header cell is merged over the columns to the left of the
                        // first aligned value, matching the merge done on each summary data row.
                        if (canAlign && detAlignStartCol > 1)
                            ws.Range(sumHdrR, 1, sumHdrR, detAlignStartCol).Merge();
                    }
                    ws.Row(sumHdrR).Height = 20;

                    for (int r = 0; r < sumRows; r++)
                    {
                        // Summary data starts right below its header, one or two rows down
                        // depending on sumHdrRowSpan.
                        int excelRow = sumHdrR + sumHdrRowSpan + r;
                        for (int c = 0; c < sumCols; c++)
                        {
                            var ce = ws.Cell(excelRow, sumTargetCol[c]);
                            object? v = dgvSummary!.Rows[r].Cells[sumColIdxs[c]].Value;
                            string txt = v != null ? GridDateShort.Shorten(v.ToString()!) : "";
                            // The first summary column is the row label: text, centered and
                            // shaded, with no numeric parsing.
                            if (c == 0)
                            {
                                ce.Style.NumberFormat.Format = "@";
                                ce.Value = txt;
                                ce.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                                ce.Style.Fill.BackgroundColor = XLColor.FromArgb(235, 235, 235);
                            }
                            else
                            {
                                var t = txt.Replace(",", "").Trim();
                                if (string.IsNullOrEmpty(t)) { ce.Value = ""; }
                                else if (decimal.TryParse(t, out decimal v2))
                                {
                                    ce.Value = v2;
                                    // Unlike the detail rows, every summary zero is shown blank,
                                    // whatever the header says.
                                    ce.Style.NumberFormat.Format = v2 == 0 ? "#,##0.##;-#,##0.##;" : "#,##0.##";
                                }
                                else ce.Value = txt;
                                ce.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                            }
                            ce.Style.Font.Bold = true;
                            ce.Style.Font.FontColor = XLColor.Black;
                            ce.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                            ce.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                            ce.Style.Border.OutsideBorderColor = XLColor.Black;
                        }
                        if (canAlign && detAlignStartCol > 1)
                            ws.Range(excelRow, 1, excelRow, detAlignStartCol).Merge();
                        ws.Row(excelRow).Height = 22;
                    }
                    // The last summary row becomes the bottom edge of the print area.
                    lastSumRow = sumHdrR + sumHdrRowSpan - 1 + sumRows;
                }

                for (int c = 0; c < cols; c++)
                {
                    // Grid pixel widths are divided by 7.5 and capped at 40. For example, 150 px
                    // gives 20 and 450 px gives 40.
                    double w = Math.Min(colIdxs[c].Width / 7.5, 40);
                    ws.Column(c + 1).Width = w;
                }

                ws.PageSetup.PageOrientation = XLPageOrientation.Portrait;
                ws.PageSetup.PaperSize = XLPaperSize.A4Paper;
                // FitToPages(1, 0) fits the sheet to one page wide and lets the page count grow
                // downward as needed.
                ws.PageSetup.FitToPages(1, 0);
                ws.PageSetup.Margins.Top = 0.5;
                ws.PageSetup.Margins.Bottom = 0.5;
                ws.PageSetup.Margins.Left = 0.4;
                ws.PageSetup.Margins.Right = 0.4;
                ws.PageSetup.Margins.Header = 0.2;
                ws.PageSetup.Margins.Footer = 0.2;
                ws.PageSetup.CenterHorizontally = true;
                // The print area covers only the detail column count. It ends at the summary block
                // when there is one, and at the last detail row otherwise.
                ws.PageSetup.PrintAreas.Add(1, 1, lastSumRow, cols);

                // The cursor is restored after the save succeeds but before the notification, so
                // it is back to normal while that runs.
                wb.SaveAs(sfd.FileName);
                owner.Cursor = Cursors.Default;
                NotifySavedAndMaybeOpen(sfd.FileName);
            }
            catch (Exception ex)
            {
                owner.Cursor = Cursors.Default;
                // Any failure while building or saving is logged under a fixed tag and shown to
                // the user with its message. No partial file is reported as saved.
                ErrorLogger.Log("GridReportHelper.ExcelExportSale001", ex);
                MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ── 매입에서 는(은) or 매출에서 는(은) 구분 ──
        public static void PrintBuy001Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string buyYmd, string custDisplay, bool landscape = false) =>
            PrintSale001Report(owner, dgvDetail, dgvSummary, title, buyYmd, custDisplay, landscape, isBuy: true);
        /// <summary>
        /// The purchase export reuses the sale 001 export, passing buyYmd where the sale date goes
        /// and setting isBuy to true.
        /// </summary>
        public static void ExcelExportBuy001(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string buyYmd, string custDisplay) =>
            ExcelExportSale001(owner, dgvDetail, dgvSummary, title, buyYmd, custDisplay, isBuy: true);

        /// <summary>
        /// Report 002 and 003 pairs pass the period and option strings through unchanged and only
        /// add isBuy: true.
        /// </summary>
        public static void PrintBuy002Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string optionStr) =>
            PrintSale002Report(owner, dgvDetail, dgvSummary, title, periodStr, optionStr, isBuy: true);
        public static void ExcelExportBuy002(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string optionStr) =>
            ExcelExportSale002(owner, dgvDetail, dgvSummary, title, periodStr, optionStr, isBuy: true);

        public static void PrintBuy003Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string optionStr) =>
            PrintSale003Report(owner, dgvDetail, dgvSummary, title, periodStr, optionStr, isBuy: true);
        public static void ExcelExportBuy003(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string optionStr) =>
            ExcelExportSale003(owner, dgvDetail, dgvSummary, title, periodStr, optionStr, isBuy: true);

        /// <summary>
        /// Reports 004 through 011 pass a period string and a customer display to their sale
        /// counterparts, again adding only isBuy: true.
        /// </summary>
        public static void PrintBuy004Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale004Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy004(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale004(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);

        public static void PrintBuy005Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale005Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy005(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale005(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);

        public static void PrintBuy006Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale006Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy006(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale006(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);

        public static void PrintBuy007Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale007Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy007(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale007(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);

        public static void PrintBuy008Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale008Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy008(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale008(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);

        public static void PrintBuy009Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale009Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy009(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale009(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);

        public static void PrintBuy010Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale010Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy010(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale010(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);

        /// <summary>
        /// Like every other pair in this group, 011 has a print method and an Excel method that
        /// take the same arguments.
        /// </summary>
        public static void PrintBuy011Report(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            PrintSale011Report(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
        public static void ExcelExportBuy011(Form owner, DataGridView dgvDetail, DataGridView? dgvSummary, string title, string periodStr, string custDisplay) =>
            ExcelExportSale011(owner, dgvDetail, dgvSummary, title, periodStr, custDisplay, isBuy: true);
    }
}
