/*
 * Renders one printed page of a two-grid sales report and offers two Excel export entry points.
 * The page handler draws, in order: a title, two header lines, the detail grid's column header,
 * this page's detail rows, the summary grid (last detail page only) and a footer. Printing state
 * is kept in fields shared across calls: _detailRowsPerPage, _printRowOffset, _printPageNum,
 * _printTotalPage and _printDataRowNum. The first call computes the page count, each call advances
 * the offset and page number, and the last call resets all five so the next print job starts from
 * page 1. Both export methods forward to DoExcelExportSaleSummaryReport, differing only in which
 * header lines and left-aligned headers they pass.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class GridReportHelper
    {
        /// <summary>
        /// Called once per page. It depends on _printPageNum, _printRowOffset and
        /// _detailRowsPerPage carried over from the previous call, and sets e.HasMorePages so
        /// printing continues until every detail row and the summary page are done.
        /// </summary>
        private void OnPrintPageSale001(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            // Everything below is laid out in points (1/72 inch).
            g.PageUnit = GraphicsUnit.Point;
            // 미리보기 마진 원점 보정.
            FixPreviewOrigin(sender, e);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            float X = 0f, Y = 0f;
            // MarginBounds is in hundredths of an inch, so it is scaled to points: a width of 800
            // becomes 800 * 72 / 100 = 576 pt.
            float W = e.MarginBounds.Width * 72f / 100f;
            float H = e.MarginBounds.Height * 72f / 100f;

            float CONST_RPT_TITLE_HEIGHT    = 36f;
            float CONST_RPT_DATE_HEIGHT     = 14f;
            float CONST_CUST_HEIGHT         = 14f;
            float CONST_RPT_TITLE_GAP       = 6f;
            float CONST_PRINT_ROW_HEIGHT    = 20f;
            float CONST_SUMMARY_TOP_GAP     = 14f;
            float CONST_SUMMARY_ROW_HEIGHT  = 20f;
            float CONST_SUMMARY_SECONDSTRIP = 22f;

            // A null or empty summary grid gives 0 here, which turns off the summary block and the
            // extra-page check below.
            int GRID_SUMMARY_RELATED = _dgvSummary != null ? _dgvSummary.Rows.Count : 0;
            bool sumGrouped = GRID_SUMMARY_RELATED > 0
                && GridGroupHeader.TryGetLayout(_dgvSummary, out _, out _);
            // Height reserved for the summary block, used only to decide whether it fits under the
            // last detail rows. For 3 ungrouped rows: 6 + 20 + 22*3 + 4 = 96 pt. A grouped header
            // counts the header row twice.
            float summaryBlockHeight = GRID_SUMMARY_RELATED > 0
                ? CONST_RPT_TITLE_GAP + CONST_SUMMARY_ROW_HEIGHT * (sumGrouped ? 2f : 1f)
                  + CONST_SUMMARY_SECONDSTRIP * GRID_SUMMARY_RELATED + 4f
                : 0f;

            Font rptTitleFont = new Font("굴림", 18f, FontStyle.Bold);
            Font rptDateFont  = new Font("굴림",  9f, FontStyle.Bold);
            Font headerFont   = new Font("굴림",  9f, FontStyle.Bold);
            Font rowFont      = new Font("굴림",  9f, FontStyle.Bold);
            Font summaryFont  = new Font("굴림",  9f, FontStyle.Bold);
            Font summaryHdrFont = new Font("굴림", 9f, FontStyle.Bold);
            Font footFont     = new Font("굴림",  9f, FontStyle.Bold);

            Pen borderPen = new Pen(Color.Black, 0.7f);
            Pen rowLinePen = new Pen(Color.Black, 0.7f);
            SolidBrush brushBlack      = new SolidBrush(Color.Black);
            SolidBrush brushDarkGray   = new SolidBrush(Color.FromArgb(80, 80, 80));
            SolidBrush brushHdrFill    = new SolidBrush(Color.FromArgb(250, 220, 220));
            // Alias of brushHdrFill, so the lead summary cell uses the same fill as the headers,
            // and the brush is disposed once through brushHdrFill.
            SolidBrush brushSalePalette = brushHdrFill;

            StringFormat fmtCenter = new StringFormat
            {
                Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap
            };
            StringFormat fmtLeft = new StringFormat
            {
                Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap
            };
            StringFormat fmtRight = new StringFormat
            {
                Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap
            };

            // 그리드 설계(열·폭) 우선 — 미유지시에만 폴백.
            var orderedCols = PrintOrientationStore.CustomColsOf(
                sender as System.Drawing.Printing.PrintDocument, _dgv);
            // snapshot records whether the column order came from the stored layout or from the
            // grid's visible-column fallback. Later it selects DrawFit over plain DrawString and
            // enables the summary-alignment edge check.
            bool snapshot = orderedCols != null;
            if (orderedCols == null) orderedCols = OrderedVisible(_dgv);
            var visibleCols = new System.Collections.Generic.List<DataGridViewColumn>(orderedCols);
            // Without any printable column there is nothing to lay out, so the page is left blank.
            if (visibleCols.Count == 0) return;

            var headerTextList = new System.Collections.Generic.List<string>();
            var colIdxList     = new System.Collections.Generic.List<int>();
            // The optional sequence column is marked with index -1 so later loops fill it from
            // _printDataRowNum instead of from a grid cell.
            if (_printAddSeqCol && AppSetting.YnOf("GRID_ROWHDR", true))
            {
                headerTextList.Add("순번");
                colIdxList.Add(-1);
            }
            foreach (var col in visibleCols)
            {
                headerTextList.Add(col.HeaderText);
                colIdxList.Add(col.Index);
            }
            var printHdrGroups = BuildGroupHeader(_dgv, colIdxList, headerTextList);
            // A grouped header takes two rows, so the header height doubles. This also pushes
            // tableTopY down by 20 pt.
            if (printHdrGroups != null) CONST_PRINT_ROW_HEIGHT *= 2f;

            // Ungrouped, this is 0 + 36 + 6 + 14 + 14 + 6 + 20 = 96 pt. tableContentH is what
            // remains for detail rows after keeping the 14 pt footer strip.
            float tableTopY = Y + CONST_RPT_TITLE_HEIGHT + CONST_RPT_TITLE_GAP
                              + CONST_RPT_DATE_HEIGHT + CONST_CUST_HEIGHT
                              + CONST_RPT_TITLE_GAP + CONST_PRINT_ROW_HEIGHT;
            float tableContentH = H - tableTopY - CONST_SUMMARY_TOP_GAP;

            int maxRowsPerPage = e.PageSettings.Landscape ? PRINT_ROWS_LANDSCAPE : PRINT_ROWS_PORTRAIT;
            // Rows are stretched to fill the space evenly for a fixed row count per orientation,
            // with an 8 pt minimum. Past that minimum, rows can overrun the page.
            float rowH = tableContentH / maxRowsPerPage;
            if (rowH < 8f) rowH = 8f;

            // A zero value marks the first page of a job, so the page count is computed once and
            // kept in the fields.
            if (_detailRowsPerPage == 0)
            {
                _detailRowsPerPage = maxRowsPerPage;
                int dRows = _dgv.Rows.Count;
                // Detail pages are the ceiling of rows over rows per page: 45 rows at 20 per page
                // gives 3. An empty grid still gets 1 page.
                int tp = (int)Math.Round(Math.Ceiling((double)dRows / maxRowsPerPage));
                if (tp < 1) tp = 1;
                if (GRID_SUMMARY_RELATED > 0)
                {
                    // The space used on the last detail page decides whether the summary block
                    // fits there. With 45 rows the last page holds 5 rows. If the leftover height
                    // is under summaryBlockHeight, one extra page is added, and it carries only
                    // the summary.
                    float last = (dRows - (tp - 1) * maxRowsPerPage) * rowH;
                    if (tableContentH - last < summaryBlockHeight) tp += 1;
                }
                _printTotalPage = tp;
            }

            // True on the final page, whether that page holds the last detail rows or is the extra
            // summary-only page.
            bool isLastDetailPage = _printPageNum >= _printTotalPage;

            float[] colW = new float[headerTextList.Count];
            float rawTotal = 0f;
            for (int i = 0; i < headerTextList.Count; i++)
            {
                float cw;
                // Grid columns use their RawW width. The sequence column copies the row-header
                // width when shown, otherwise 40.
                if (colIdxList[i] >= 0) cw = RawW(_dgv.Columns[colIdxList[i]]);
                else cw = (_dgv.RowHeadersVisible && _dgv.RowHeadersWidth > 0) ? _dgv.RowHeadersWidth : 40f;
                colW[i] = cw;
                rawTotal += cw;
            }
            // All widths are scaled so the table spans the printable width, then rounded to whole
            // points. Raw total 800 on W = 540 gives a scale of 0.675.
            float fitScale = rawTotal > 0 ? W / rawTotal : 1f;
            for (int i = 0; i < headerTextList.Count; i++)
                colW[i] = (float)Math.Round(colW[i] * fitScale);

            float curY = Y;

            string rptTitleText = SpaceTitle(_title);
            SizeF titleSz = g.MeasureString(rptTitleText, rptTitleFont);
            g.DrawString(rptTitleText, rptTitleFont, brushBlack,
                         X + (W - titleSz.Width) / 2f, curY + (CONST_RPT_TITLE_HEIGHT - titleSz.Height) / 2f);
            curY += CONST_RPT_TITLE_HEIGHT;
            curY += CONST_RPT_TITLE_GAP;

            string lineRcp = _hdrLine1Full ?? "";
            string lineDate = "출력일자 : " + DateTime.Now.ToString("yyyy-MM-dd");
            // (14 - 9) / 2 offsets the 9 pt text so it sits roughly centered in its 14 pt strip.
            // The right-hand text is placed by its measured width so it ends at W.
            g.DrawString(lineRcp, rptDateFont, brushBlack, X, curY + (CONST_RPT_DATE_HEIGHT - 9f) / 2f);
            SizeF dateSz = g.MeasureString(lineDate, rptDateFont);
            g.DrawString(lineDate, rptDateFont, brushBlack, W - dateSz.Width, curY + (CONST_RPT_DATE_HEIGHT - 9f) / 2f);
            curY += CONST_RPT_DATE_HEIGHT;

            string lineKun = _hdrLine2Full ?? "";
            string lineSaupNm = AppGlobals.SaupNm ?? "";
            g.DrawString(lineKun, rptDateFont, brushBlack, X, curY + (CONST_CUST_HEIGHT - 9f) / 2f);
            SizeF saupSz = g.MeasureString(lineSaupNm, rptDateFont);
            g.DrawString(lineSaupNm, rptDateFont, brushBlack, W - saupSz.Width, curY + (CONST_CUST_HEIGHT - 9f) / 2f);
            curY += CONST_CUST_HEIGHT;
            curY += CONST_RPT_TITLE_GAP;
            // Saved so the outer border can later enclose the header and all detail rows in one
            // rectangle.
            float headerTopY = curY;

            g.FillRectangle(brushHdrFill, X, curY, W, CONST_PRINT_ROW_HEIGHT);
            g.DrawRectangle(borderPen, X, curY, W, CONST_PRINT_ROW_HEIGHT);

            float cx = X;
            if (printHdrGroups != null)
            {
                // XsOf gives each column's left edge. GrpCellRect then spans a group cell across
                // the columns and band it covers.
                float[] xs = XsOf(colW, X);
                foreach (var c in printHdrGroups)
                {
                    var rc = GrpCellRect(c, xs, colW, curY, CONST_PRINT_ROW_HEIGHT);
                    var trc = new RectangleF(rc.X + 1f, rc.Y, rc.Width - 2f, rc.Height);
                    // Band-0 cells, and every cell under a stored layout, go through DrawFit.
                    // Other bands use plain DrawString.
                    if (snapshot || c.Band == 0) DrawFit(g, c.Text, headerFont, brushBlack, trc, fmtCenter);
                    else g.DrawString(c.Text, headerFont, brushBlack, trc, fmtCenter);
                    // No divider after the group ending at the last column, because the outer
                    // border already draws that edge.
                    if (c.Last < headerTextList.Count - 1)
                        g.DrawLine(borderPen, rc.Right, rc.Top, rc.Right, rc.Bottom);
                    // A band-0 cell gets a bottom line separating it from the header cells beneath
                    // it.
                    if (c.Band == 0)
                        g.DrawLine(borderPen, rc.Left, rc.Bottom, rc.Right, rc.Bottom);
                }
            }
            else
            {
                for (int i = 0; i < headerTextList.Count; i++)
                {
                    var rc = new RectangleF(cx + 1, curY, colW[i] - 2, CONST_PRINT_ROW_HEIGHT);
                    DrawFit(g, headerTextList[i], headerFont, brushBlack, rc, fmtCenter);
                    if (i < headerTextList.Count - 1)
                        g.DrawLine(borderPen, cx + colW[i], curY, cx + colW[i], curY + CONST_PRINT_ROW_HEIGHT);
                    cx += colW[i];
                }
            }
            curY += CONST_PRINT_ROW_HEIGHT;

            // Headers in the center list are centered, and headers in the left list are
            // left-aligned, before any column alignment is consulted.
            string[] hdrLeftCols   = _printLeftHdrs ?? new string[] { "코드", "품명", "규격", "단위" };
            var      hdrCenterCols = new System.Collections.Generic.List<string>
                                     { "순번", "구분", "과세" };
            if (_printCenterHdrs != null) hdrCenterCols.AddRange(_printCenterHdrs);

            // Columns whose trimmed header text is in this set are right-aligned regardless of
            // their own style.
            var excludeSet = new System.Collections.Generic.HashSet<string>(
                Sale001DefaultHdrs(_dgv, _printExcludeHdrs));

            // The last index is clamped to the grid's final row. On an extra summary-only page the
            // offset is already past the end, so no detail rows are drawn.
            int rowEnd = Math.Min(_printRowOffset + _detailRowsPerPage - 1, _dgv.Rows.Count - 1);
            int rowsDrawn = 0;
            for (int r = _printRowOffset; r <= rowEnd; r++)
            {
                // 행 배경이 백색이 아닌 띠 행이면 강조색으로 칠한다. 순번은 진짜 데이터행만
                // 이어붙이므로(_printDataRowNum) 띠가 순번을 끊지 않는다.
                System.Drawing.Color bandBg = _dgv.Rows[r].DefaultCellStyle.BackColor;
                // Fully transparent and pure white backgrounds both count as ordinary rows. Any
                // other color marks a band row, which is shaded and left out of numbering.
                bool isBandRow = bandBg.A > 0 && !(bandBg.R == 255 && bandBg.G == 255 && bandBg.B == 255);
                if (isBandRow) g.FillRectangle(brushHdrFill, X, curY, W, rowH);
                else _printDataRowNum++;          // 진짜 데이터행만 순번+1 (1,2,3…)

                Font rowUsedFont = rowFont;
                float cx2 = X;
                for (int c = 0; c < headerTextList.Count; c++)
                {
                    int colIdx = colIdxList[c];
                    string cellStr;
                    if (colIdx == -1)
                        cellStr = isBandRow ? "" : _printDataRowNum.ToString();
                    else
                    {
                            // Cell text passes through CellOut and GridDateShort.Shorten, and a
                            // null at any step becomes an empty string.
                            cellStr = GridDateShort.Shorten(CellOut(_dgv.Rows[r].Cells[colIdx])?.ToString()) ?? "";
                    }

                    var cr = new RectangleF(cx2 + 3, curY, colW[c] - 6, rowH);
                    string hdr = headerTextList[c];
                    StringFormat fmt;
                    // Alignment is picked in priority order: center list, left list, exclude set,
                    // then the column's own style. A NotSet column with a non-string value type
                    // goes right. Anything left over goes left, except the sequence column, which
                    // goes right unless its header is in a list.
                    if (hdrCenterCols.Contains(hdr)) fmt = fmtCenter;
                    else if (Array.IndexOf(hdrLeftCols, hdr) >= 0) fmt = fmtLeft;
                    else if (colIdx >= 0 && excludeSet.Contains((hdr ?? "").Trim())) fmt = fmtRight;
                    else if (colIdx >= 0)
                    {
                        var al = _dgv.Columns[colIdx].DefaultCellStyle.Alignment;
                        if (al == DataGridViewContentAlignment.MiddleCenter || al == DataGridViewContentAlignment.TopCenter || al == DataGridViewContentAlignment.BottomCenter) fmt = fmtCenter;
                        else if (al == DataGridViewContentAlignment.MiddleRight || al == DataGridViewContentAlignment.TopRight || al == DataGridViewContentAlignment.BottomRight) fmt = fmtRight;
                        else if (al == DataGridViewContentAlignment.NotSet && _dgv.Columns[colIdx].ValueType != null && _dgv.Columns[colIdx].ValueType != typeof(string)) fmt = fmtRight;
                        else fmt = fmtLeft;
                    }
                    else fmt = fmtRight;

                    // The identity check tests whether the right format object was chosen.
                    // Right-aligned grid values pass through GridZeroBlank.Blank, except columns
                    // whose header contains "코드".
                    if (colIdx >= 0 && (object)fmt == (object)fmtRight)
                    {
                        if ((hdr ?? "").IndexOf("코드", StringComparison.Ordinal) < 0)
                        cellStr = GridZeroBlank.Blank(cellStr, true);
                    }
                    DrawFit(g, cellStr, rowUsedFont, brushBlack, cr, fmt);

                    if (c < headerTextList.Count - 1)
                        g.DrawLine(rowLinePen, cx2 + colW[c], curY, cx2 + colW[c], curY + rowH);

                    cx2 += colW[c];
                }
                // Each row gets its own bottom rule, so no closing line is needed after the loop.
                g.DrawLine(rowLinePen, X, curY + rowH, X + W, curY + rowH);
                curY += rowH;
                rowsDrawn++;
            }
            float cursorY = headerTopY;
            // Covers the header plus only the rows actually drawn, so a short last page gets a
            // shorter border.
            float gridBlockH = CONST_PRINT_ROW_HEIGHT + rowH * rowsDrawn;
            g.DrawRectangle(borderPen, X, cursorY, W, gridBlockH);

            // ═══ 맨 뒷 페이지에만: 합계(그리드 2) 구획 인쇄 — 그리드1 종속, 표시 = 인쇄 ═══
            if (isLastDetailPage && GRID_SUMMARY_RELATED > 0)
            {
                // The summary starts one gap below the last detail row, not at a fixed position on
                // the page.
                curY += CONST_RPT_TITLE_GAP;

                var sumHdrSet = new System.Collections.Generic.HashSet<string>(StringComparer.Ordinal);
                foreach (string s in headerTextList) sumHdrSet.Add((s ?? "").Trim());
                var sumDataSet = new System.Collections.Generic.HashSet<string>(StringComparer.Ordinal);
                foreach (DataGridViewColumn sc in _dgv.Columns) sumDataSet.Add((sc.HeaderText ?? "").Trim());
                var sumColIdx = new System.Collections.Generic.List<int>();
                // A summary column is kept when its header matches a printed detail header, or
                // when it is the first kept column and not right-aligned. It is also kept when no
                // detail column, visible or not, has that header. Columns named like a detail
                // column that is not printed are dropped.
                foreach (DataGridViewColumn col in OrderedVisible(_dgvSummary))
                {
                    int gi = col.Index;
                    string hdr = (col.HeaderText ?? "").Trim();
                    var al = col.DefaultCellStyle.Alignment;
                    bool cellRight = al == DataGridViewContentAlignment.MiddleRight
                                  || al == DataGridViewContentAlignment.TopRight || al == DataGridViewContentAlignment.BottomRight;
                    bool sumFirst = sumColIdx.Count == 0 && !cellRight;
                    if (sumHdrSet.Contains(hdr)) sumColIdx.Add(gi);
                    else if (sumFirst || !sumDataSet.Contains(hdr)) sumColIdx.Add(gi);
                }
                int sumColCount = sumColIdx.Count;

                // 그리드1 머리글별 X·폭 맵.
                var hdrColMap = new System.Collections.Generic.Dictionary<string, float>();
                var hdrColW   = new System.Collections.Generic.Dictionary<string, float>();
                {
                    float hx = X;
                    for (int i = 0; i < headerTextList.Count; i++)
                    {
                        if (!hdrColMap.ContainsKey(headerTextList[i]))
                        {
                            hdrColMap.Add(headerTextList[i], hx);
                            hdrColW.Add(headerTextList[i], colW[i]);
                        }
                        hx += colW[i];
                    }
                }

                var sumColIdxPrint = new System.Collections.Generic.List<int>(sumColIdx);
                // When the first kept summary column is right-aligned and lines up under a detail
                // column, a synthetic lead cell (-1, labelled "구분") is inserted in front to hold
                // the row label.
                if (sumColCount > 0)
                {
                    DataGridViewColumn sc0 = _dgvSummary.Columns[sumColIdx[0]];
                    var sa0 = sc0.DefaultCellStyle.Alignment;
                    if ((sa0 == DataGridViewContentAlignment.MiddleRight
                      || sa0 == DataGridViewContentAlignment.TopRight || sa0 == DataGridViewContentAlignment.BottomRight)
                     && hdrColMap.ContainsKey(sc0.HeaderText))
                        sumColIdxPrint.Insert(0, -1);    // 구분 선두 셀
                }
                sumColCount = sumColIdxPrint.Count;

                int mapHit = 0, mapTot = 0;
                // Alignment needs every column after the first to map to a detail header. mapTot >
                // 0 means at least two summary columns are required.
                for (int k = 1; k <= sumColCount - 1; k++)
                { mapTot++; if (hdrColMap.ContainsKey(_dgvSummary.Columns[sumColIdxPrint[k]].HeaderText)) mapHit++; }
                bool mapAligned = mapTot > 0 && mapHit == mapTot;

                // 설계 유지 시 첫 매핑열이 왼쪽 끝(X+20) 안쪽이면 구분 셀 자리가 없어 폴백한다.
                if (mapAligned && snapshot)
                {
                    // Finds the leftmost mapped column. If it begins less than 20 pt from the left
                    // edge, the lead cell would have no room, so the equal-split layout is used.
                    float minMapX = X + W;
                    for (int k = 1; k < sumColCount; k++)
                    {
                        float mx = hdrColMap[_dgvSummary.Columns[sumColIdxPrint[k]].HeaderText];
                        if (mx < minMapX) minMapX = mx;
                    }
                    if (minMapX - X < 20f) mapAligned = false;
                }

                // 합계 그리드 열 X/폭 — 매핑 성공 시 그리드1 세로선 X, 폭 그대로
                float[] sumX = new float[sumColCount];
                float[] sumW = new float[sumColCount];
                if (mapAligned)
                {
                    float firstMapX = X + W;
                    for (int k = 1; k < sumColCount; k++)
                    {
                        string mh = _dgvSummary.Columns[sumColIdxPrint[k]].HeaderText;
                        sumX[k] = hdrColMap[mh];
                        sumW[k] = hdrColW[mh];
                        if (sumX[k] < firstMapX) firstMapX = sumX[k];
                    }
                    // The lead cell runs from the left edge to the first mapped column, at least
                    // 20 pt wide. The other cells sit exactly under their detail columns.
                    sumX[0] = X;
                    sumW[0] = Math.Max(20f, firstMapX - X);
                }
                else
                {
                    // 폴백: 첫 열 고정폭, 나머지 열 균등 분할.
                    const float sumFirstW = 50f;   // 첫 열 폭
                    // With W = 540 and 5 columns, each column after the first is (540 - 50) / 4 =
                    // 122.5 pt. A single column takes the full width, but its stored width stays
                    // 50.
                    float sumRest  = sumColCount > 1 ? (W - sumFirstW) / (sumColCount - 1) : W;
                    float sumXpos  = X;
                    sumX[0] = X;
                    sumW[0] = sumFirstW;
                    sumXpos += sumFirstW;
                    for (int si = 1; si < sumColCount; si++)
                    {
                        sumX[si] = sumXpos;
                        sumW[si] = sumRest;
                        sumXpos += sumRest;
                    }
                }

                // ─── 합계 제목줄 출력 ───
                float sumHdrY = curY;
                {
                    var sumHdr = new System.Collections.Generic.List<string>();
                    for (int q = 0; q < sumColCount; q++)
                        sumHdr.Add(sumColIdxPrint[q] < 0 ? "구분" : _dgvSummary.Columns[sumColIdxPrint[q]].HeaderText);
                    // The predicate lets BuildGroupHeader treat columns q-1 and q as adjacent only
                    // when one ends within 1 pt of where the next starts. This matters because
                    // mapped summary columns can have gaps between them.
                    var sumGrps = BuildGroupHeader(_dgvSummary, sumColIdxPrint, sumHdr,
                        q => Math.Abs(sumX[q - 1] + sumW[q - 1] - sumX[q]) < 1f);
                    // Doubling here is local to the drawing. The earlier page-fit estimate made
                    // its own grouped check through GridGroupHeader.TryGetLayout.
                    if (sumGrps != null) CONST_SUMMARY_ROW_HEIGHT *= 2f;

                    g.FillRectangle(brushHdrFill, X, curY, W, CONST_SUMMARY_ROW_HEIGHT);
                    g.DrawRectangle(borderPen, X, curY, W, CONST_SUMMARY_ROW_HEIGHT);
                    if (sumGrps != null)
                    {
                        foreach (var c in sumGrps)
                        {
                            var rc = GrpCellRect(c, sumX, sumW, curY, CONST_SUMMARY_ROW_HEIGHT);
                            var trc = new RectangleF(rc.X + 1f, rc.Y, rc.Width - 2f, rc.Height);
                            if (c.Band == 0) DrawFit(g, c.Text, summaryHdrFont, brushBlack, trc, fmtCenter);
                            else g.DrawString(c.Text, summaryHdrFont, brushBlack, trc, fmtCenter);
                            // Dividers are skipped when a cell reaches the right edge, within 0.5
                            // pt, since the outer rectangle draws that edge.
                            if (rc.Right < X + W - 0.5f)
                                g.DrawLine(borderPen, rc.Right, rc.Top, rc.Right, rc.Bottom);
                            if (c.Band == 0)
                                g.DrawLine(borderPen, rc.Left, rc.Bottom, rc.Right, rc.Bottom);
                        }
                    }
                    else
                    {
                        for (int si = 0; si < sumColCount; si++)
                        {
                            var src = new RectangleF(sumX[si] + 1, curY, sumW[si] - 2, CONST_SUMMARY_ROW_HEIGHT);
                            string hdrTxt = sumColIdxPrint[si] < 0 ? "구분" : _dgvSummary.Columns[sumColIdxPrint[si]].HeaderText;
                            g.DrawString(hdrTxt, summaryHdrFont, brushBlack, src, fmtCenter);
                            float ex = sumX[si] + sumW[si];
                            if (ex < X + W - 0.5f) g.DrawLine(borderPen, ex, curY, ex, curY + CONST_SUMMARY_ROW_HEIGHT);
                        }
                    }
                    curY += CONST_SUMMARY_ROW_HEIGHT;

                    for (int r = 0; r < GRID_SUMMARY_RELATED; r++)
                    {
                        for (int si2 = 0; si2 < sumColCount; si2++)
                        {
                            string cellStr;
                            if (sumColIdxPrint[si2] < 0)
                            {
                                // 선두 셀: 행머리(구분) 값, 비면 "합계".
                                cellStr = (_dgvSummary.Rows[r].HeaderCell.Value ?? "").ToString().Trim();
                                if (cellStr.Length == 0) cellStr = "합계";
                            }
                            else
                            cellStr = GridDateShort.Shorten(_dgvSummary.Rows[r].Cells[sumColIdxPrint[si2]].Value?.ToString());
                            if (cellStr == null) cellStr = "";
                            var cr = new RectangleF(sumX[si2] + 3, curY, sumW[si2] - 6, CONST_SUMMARY_SECONDSTRIP);
                            // The first cell is centered and shaded. Every other summary cell is
                            // right-aligned and, for real columns, zero-blanked via
                            // GridZeroBlank.Blank.
                            StringFormat csFmt = si2 == 0 ? fmtCenter : fmtRight;
                            if (si2 > 0 && sumColIdxPrint[si2] >= 0)
                                cellStr = GridZeroBlank.Blank(cellStr, true);
                            // '구분' (합계) 셀 — 강조 팔레트(brushSalePalette) 배경. 별도 선형패턴 없음.
                            if (si2 == 0) g.FillRectangle(brushSalePalette, sumX[si2], curY, sumW[si2], CONST_SUMMARY_SECONDSTRIP);
                            if (snapshot) DrawFit(g, cellStr, summaryFont, brushBlack, cr, csFmt);
                            else g.DrawString(cellStr, summaryFont, brushBlack, cr, csFmt);
                            float ex = sumX[si2] + sumW[si2];
                            if (ex < X + W - 0.5f) g.DrawLine(borderPen, ex, curY, ex, curY + CONST_SUMMARY_SECONDSTRIP);
                        }
                        g.DrawLine(borderPen, X, curY + CONST_SUMMARY_SECONDSTRIP, X + W, curY + CONST_SUMMARY_SECONDSTRIP);
                        curY += CONST_SUMMARY_SECONDSTRIP;
                    }

                    // Encloses the summary header and all rows, using the possibly doubled header
                    // height.
                    g.DrawRectangle(borderPen, X, sumHdrY, W, CONST_SUMMARY_ROW_HEIGHT + CONST_SUMMARY_SECONDSTRIP * GRID_SUMMARY_RELATED);
                }
            }

            // The footer sits at a fixed spot inside the reserved 14 pt bottom strip, independent
            // of how far the content reached.
            curY = Y + H - CONST_SUMMARY_TOP_GAP + 4f;
            string footerLeft  = "출력사원 : " + AppGlobals.SaNm;
            // Uses the page number before it is incremented below, so the first page shows "Page 1
            // / n".
            string footerRight = $"Page  {_printPageNum} / {_printTotalPage}";
            SizeF footerRightSz = g.MeasureString(footerRight, footFont);
            g.DrawString(footerLeft,  footFont, brushDarkGray, X,                curY);
            g.DrawString(footerRight, footFont, brushDarkGray, W - footerRightSz.Width, curY);
            _printRowOffset += _detailRowsPerPage;
            _printPageNum++;
            // Printing continues while detail rows remain, or while the page count has not been
            // reached. The second condition is what produces the extra summary-only page.
            e.HasMorePages = (_printRowOffset < _dgv.Rows.Count) || (_printPageNum <= _printTotalPage);
            if (!e.HasMorePages)
            {
                // Resetting all counters means the next print job recomputes the page count and
                // restarts numbering at 1.
                _detailRowsPerPage = 0;
                _printRowOffset    = 0;
                _printPageNum      = 1;
                _printDataRowNum   = 0;   // 순번은 매 인쇄 작업마다 1부터
            }

            // Every GDI object created above is disposed here on the normal path.
            rptTitleFont.Dispose(); rptDateFont.Dispose(); headerFont.Dispose();
            rowFont.Dispose(); summaryFont.Dispose(); summaryHdrFont.Dispose(); footFont.Dispose();
            borderPen.Dispose(); rowLinePen.Dispose();
            brushBlack.Dispose(); brushDarkGray.Dispose(); brushHdrFill.Dispose();
            fmtCenter.Dispose(); fmtLeft.Dispose(); fmtRight.Dispose();
        }

        /// <summary>
        /// Passes the sale date and customer display text. All header-line and column-header
        /// overrides are null.
        /// </summary>
        public static void ExcelExportSale001(Form owner, DataGridView dgvDetail,
            DataGridView dgvSummary, string title, string saleYmd, string custDisplay,
            bool isBuy = false)
        {
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary,
                title, saleYmd, custDisplay, null, null, null, null, null, isBuy);
        }

        public static void ExcelExportSale002(Form owner, DataGridView dgvDetail,
            DataGridView dgvSummary, string title, string periodStr, string optionStr,
            bool isBuy = false)
        {
            // An empty period gives an empty first line. Otherwise it is prefixed with "조회년월일 : ".
            string line1 = string.IsNullOrEmpty(periodStr)
                ? "" : "조회년월일 : " + periodStr;
            // A null, empty or whitespace-only option string prints as "전체".
            string line2 = (string.IsNullOrEmpty(optionStr) || optionStr.Trim().Length == 0)
                ? "전체" : optionStr;
            // The Excel output left-aligns the code column and the column named by LBuy("상호",
            // isBuy).
            var hdrLeft = new string[] { "코드", LBuy("상호", isBuy) };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary,
                title, null, null, line1, line2, hdrLeft, null, null, isBuy);
        }
    }
}
