/*
 * Renders a DataGridView as an A4 report inside a print preview dialog. PrintGrid checks the grid,
 * builds a helper instance that holds the grid and print options, and configures a PrintDocument.
 * It then attaches a BeginPrint handler and OnPrintPage for as long as the preview is open. The
 * BeginPrint handler sets the rows per page and the total page count, and rewinds the row offset
 * and page number, so each run starts from the first row. OnPrintPage draws one page per call and
 * advances the offset until every row is drawn. Static helpers split the condition text into a
 * date line and the rest, space out the title, and strip a form tag from menu names used for
 * titles and file names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>그리드 내용을 A4 보고서 양식으로 미리보기·인쇄한다.</summary>
    public partial class GridReportHelper
    {
        private const int PRINT_ROWS = 30;
        /// <summary>
        /// Default rows per page, used when no rowsPerPage is given or when the orientation no
        /// longer matches the one requested.
        /// </summary>
        public const int PRINT_ROWS_PORTRAIT = 50;
        public const int PRINT_ROWS_LANDSCAPE = 35;
        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.DataGridView _dgvSummary;
        private string _title;
        private string _condition;
        /// <summary>
        /// Index of the first grid row for the next page. It is advanced by _printRows after each
        /// page and reset to 0 at the last page and at BeginPrint.
        /// </summary>
        private int _printRowOffset;
        private int _detailRowsPerPage;
        private int _printDataRowNum;
        private string[] _printExcludeHdrs;
        private string[] _printSumExcludeHdrs;
        private Dictionary<string, float> _printColRatios;
        private float _printDetailRowH;
        private string[] _printLeftHdrs;
        private string[] _printCenterHdrs;
        private bool _isBuy;
        private Dictionary<string, float> _printWidths;
        /// <summary>
        /// Optional band rows keyed by grid row index; a row found here is drawn as equal-width
        /// cells instead of the grid's columns.
        /// </summary>
        private IDictionary<int, PrintBand> _bands;

        /// <summary>매입 화면이면 매출 용어를 매입 용어로 바꾼다.</summary>
        private static string LBuy(string s, bool isBuy)
        {
            // When isBuy is false the input comes back unchanged, including a null.
            if (!isBuy) return s;
            // Replacements run in order with longer compound terms first, so a compound term is
            // swapped whole before the bare sales term would rewrite only part of it.
            return s.Replace("전월순매출", "전월순매입")
                    .Replace("당월순매출", "당월순매입")
                    .Replace("매출수량", "매입수량")
                    .Replace("매출평단가", "매입평단가")
                    .Replace("매출금액", "매입금액")
                    .Replace("매출단가", "매입단가")
                    .Replace("상호", "상호")
                    .Replace("매출처", "매입처")
                    .Replace("매출액", "매입액")
                    .Replace("매출일보", "매입일보")
                    .Replace("매출일", "매입일")
                    .Replace("매출기간", "매입기간")
                    .Replace("매출원장", "매입원장")
                    .Replace("매출집계", "매입집계")
                    .Replace("순매출", "순매입")
                    .Replace("매출", "매입")
                    .Replace("전월미수금", "전월미지급금")
                    .Replace("미수금", "미지급금")
                    .Replace("수금합", "지급합")
                    .Replace("전미수", "전미지급")
                    .Replace("현미수", "현미지급");
        }

        /// <summary>폼 제목에서 "/frm…" 또는 "/menu…" 꼬리표를 뗀 메뉴명. 비어 있으면 fallback.</summary>
        internal static string MenuTitle(Form owner, string fallback)
        {
            // A null owner or a null Text becomes an empty string, which leads to the fallback
            // below.
            string t = owner == null ? "" : (owner.Text ?? "").Trim();
            int slash = t.IndexOf('/');
            // slash > 0 ignores a slash at position 0. For example "Sales/frmDaily" gives "Sales",
            // while "A/B" stays whole because its tag begins with neither frm nor menu.
            if (slash > 0)
            {
                string tag = t.Substring(slash + 1);
                if (tag.StartsWith("frm", StringComparison.OrdinalIgnoreCase) ||
                    tag.StartsWith("menu", StringComparison.OrdinalIgnoreCase))
                    t = t.Substring(0, slash).Trim();
            }
            // When nothing remains, the trimmed fallback is used; a null fallback yields an empty
            // string.
            return t.Length > 0 ? t : (fallback ?? "").Trim();
        }

        public static void PrintGrid(Form owner, DataGridView dgv, string title, string condition = "", bool? forceLandscape = null, int? rowsPerPage = null, float? dataFontSize = null, string searchYmd = "", Dictionary<string, float> printWidths = null, IDictionary<int, PrintBand> bands = null)
        {
            // A null or empty grid stops here with a warning, so OnPrintPage never runs against
            // zero rows.
            if (dgv == null || dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Stops without printing when DateValidator.ValidateForm rejects the owner form.
            if (!DateValidator.ValidateForm(owner)) return;

            // 인쇄물에 쓰이는 메뉴명 — 폼 제목 뒤 "/frmxxx" 꼬리표만 떼어 쓴다
            title = MenuTitle(owner, title);

            // The helper carries all per-run state. A missing data font size, or one below 6pt,
            // falls back to 9pt.
            var helper = new GridReportHelper
            {
                _dgv = dgv,
                _title = title,
                _condition = condition,
                _printRowOffset = 0,
                _printPageNum = 1,
                _searchYmd = searchYmd ?? "",
                _printWidths = printWidths,
                _bands = bands,
                _dataFontSize = (dataFontSize.HasValue && dataFontSize.Value >= 6f)
                    ? dataFontSize.Value : 9f
            };

            var pd = new PrintDocument();
            // An exception from applying the stored printer is ignored so the preview still opens.
            try { AppGlobals.ApplyPrinter(pd, owner); } catch { }

            bool landscape = forceLandscape ?? false;

            // PaperSize and Margins are in hundredths of an inch, so 827 x 1169 is A4 and each
            // margin is 0.4 inch.
            pd.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
            pd.DefaultPageSettings.Landscape  = landscape;
            pd.DefaultPageSettings.Margins    = new Margins(40, 40, 40, 40);
            // With OriginAtMargins the Graphics origin sits at the margin corner. This is why
            // OnPrintPage draws from (0,0) and FixPreviewOrigin shifts the preview.
            pd.OriginAtMargins                = true;
            // 메뉴별 인쇄방향 적용
            PrintOrientationStore.Apply(pd, owner);
            PrintOrientationStore.RegisterGrid(pd, dgv, HeadersOf(OrderedVisible(dgv)));
            bool baseLandscape = landscape;
            // A zero or negative rowsPerPage is treated as not given.
            int? fixedRows = (rowsPerPage.HasValue && rowsPerPage.Value > 0) ? rowsPerPage : null;
            var pageInit = new PrintEventHandler((s, ev) =>
            {
                bool isLandscape = pd.DefaultPageSettings.Landscape;
                // The fixed row count holds only while the orientation matches the one requested
                // at call time. If the orientation is flipped, for example by
                // PrintOrientationStore or in the preview, the defaults of 35 (landscape) or 50
                // (portrait) apply.
                helper._printRows = (fixedRows.HasValue && isLandscape == baseLandscape)
                    ? fixedRows.Value
                    : (isLandscape ? PRINT_ROWS_LANDSCAPE : PRINT_ROWS_PORTRAIT);
                // The page count rounds up and is at least 1; for example, 101 rows at 50 per page
                // gives ceil(2.02) = 3 pages.
                helper._printTotalPage = Math.Max(1,
                    (int)Math.Ceiling(dgv.Rows.Count / (double)helper._printRows));
                helper._printRowOffset = 0;
                helper._printPageNum = 1;
            });
            // 인쇄가 시작될 때마다 쪽당 줄 수와 쪽 번호를 다시 잡는다
            pageInit(pd, null);
            pd.BeginPrint += pageInit;
            pd.PrintPage += helper.OnPrintPage;

            try
            {
                using (var prev = new PrintPreviewDialog())
                {
                    prev.Document      = pd;
                    prev.WindowState   = FormWindowState.Maximized;
                    prev.Text          = title + " 인쇄 미리보기";
                    AppGlobals.HookPreviewPrintButton(prev, pd);
                    prev.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                // Errors from the preview are logged and shown to the user instead of being passed
                // to the caller.
                ErrorLogger.Log("GridReportHelper.PrintGrid", ex);
                MessageBox.Show("인쇄 오류: " + ex.Message, "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Detaching in finally means the document no longer points at this helper once the
                // dialog closes, even after an error.
                pd.PrintPage -= helper.OnPrintPage;
                pd.BeginPrint -= pageInit;
            }
        }

        /// <summary>미리보기에서 OriginAtMargins를 쓸 때, 하드 여백만큼 원점을 옮겨
        /// 실제 인쇄와 같은 자리에 그리게 한다.</summary>
        internal static void FixPreviewOrigin(object sender, PrintPageEventArgs e)
        {
            try
            {
                var pd = sender as PrintDocument;
                // Acts only for documents that use OriginAtMargins, and only during preview; real
                // printing is left unshifted.
                if (pd == null || !pd.OriginAtMargins) return;
                if (pd.PrintController == null || !pd.PrintController.IsPreview) return;
                float hx = e.PageSettings.HardMarginX, hy = e.PageSettings.HardMarginY;
                if (hx <= 0 && hy <= 0) return;
                // Hard margins are in hundredths of an inch, and with PageUnit set to Point one
                // hundredth equals 0.72pt, so a hard margin of 25 shifts the origin by 18pt.
                float k = e.Graphics.PageUnit == GraphicsUnit.Point ? 0.72f : 1f;
                e.Graphics.TranslateTransform(hx * k, hy * k);
            }
            catch { }
        }

        private void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            // Everything below is in points. The unit is set before FixPreviewOrigin runs, so that
            // the shift is scaled by 0.72.
            g.PageUnit = GraphicsUnit.Point;
            FixPreviewOrigin(sender, e);
            // 화면 렌더링도 안티앨리어싱을 켜 글자·선이 부드럽게 보이게
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // ── 여백 원점 기준 영역 (OriginAtMargins=true, 단위 pt) ──
            float left = 0;
            float top = 0;
            // MarginBounds is in hundredths of an inch, and multiplying by 72/100 converts it to
            // points. For A4 portrait with 40 margins this gives (827-80)*0.72 = 537.84pt wide and
            // (1169-80)*0.72 = 784.08pt high.
            float right = e.MarginBounds.Width * 72f / 100f;
            float bottom = e.MarginBounds.Height * 72f / 100f;
            float w = right - left;
            float h = bottom - top;

            // ── 고정 영역 높이(pt) ──
            float spTitleH   = 38f;        // 제목
            float spLineGap  = 5f;         // 제목 아래 두 줄 선
            float spDateRow  = 16f;        // 조회일자 + 총 건수
            float spCondRow  = 16f;        // 조회조건
            float spColTitle = 20f;        // 열 제목
            float spFooter   = 14f;        // 출력사원 + 쪽 번호

            // 이 쪽에 찍힐 데이터 행 수
            int printRowCount = Math.Min(_printRows, _dgv.Rows.Count - _printRowOffset);
            // printRowCount is the number of rows left for this page, capped at _printRows and
            // never below 1; it sizes the detail border further down.
            if (printRowCount < 1) printRowCount = 1;

            // 데이터 영역 높이 = 전체 - 고정 영역
            float spHeader     = spTitleH + spLineGap + spDateRow + spCondRow
                               + spColTitle + spFooter;
            // The fixed bands total 38+5+16+16+20+14 = 109pt, which leaves 784.08-109 = 675.08pt
            // for data in portrait.
            float dataAvail    = h - spHeader;

            // 행 높이 = dataAvail / printRows (10pt ~ 30pt)
            float formRowH = dataAvail / _printRows;
            // At 50 rows in portrait, 675.08/50 gives about 13.5pt per row. The divisor is
            // _printRows rather than printRowCount, so a short last page keeps the same row
            // height.
            if (formRowH < 10f) formRowH = 10f;
            if (formRowH > 30f) formRowH = 30f;

            Font  fTitle   = new Font("굴림", 20f, FontStyle.Bold);
            Font  fDate    = new Font("굴림", 9f, FontStyle.Bold);
            Font  fColHdr  = new Font("굴림", 9f, FontStyle.Bold);
            Font  fData    = new Font("굴림", _dataFontSize, FontStyle.Bold);
            Font  fPageNum = new Font("굴림", 9f, FontStyle.Bold);
            Pen   penThin  = new Pen(Color.Black, 0.7f);
            Pen   penThick = new Pen(Color.Black, 0.7f);
            SolidBrush sbTitle  = new SolidBrush(Color.FromArgb(51, 68, 100));
            SolidBrush sbHdrBg  = new SolidBrush(Color.FromArgb(242, 245, 252));
            SolidBrush sbData   = new SolidBrush(Color.Black);
            SolidBrush sbHdrTxt = new SolidBrush(Color.White);
            SolidBrush sbGray   = new SolidBrush(Color.FromArgb(80, 80, 80));
            // All three formats trim with an ellipsis and never wrap, so each cell stays on a
            // single line.
            StringFormat sfL = new StringFormat { Alignment = StringAlignment.Near,  LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
            StringFormat sfC = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
            StringFormat sfR = new StringFormat { Alignment = StringAlignment.Far,   LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

            // ── 열 폭 계산 ──
            // 인쇄용 열 목록이 있으면 그것을, 없으면 화면 표시 열을 쓰고 실제 폭 비율로 용지 폭에 배분
            var orderedVis = new List<DataGridViewColumn>();
            float totalW = 0;
            // A custom column list from PrintOrientationStore wins; otherwise the grid's visible
            // columns in display order are used.
            var custom = PrintOrientationStore.CustomColsOf(
                sender as PrintDocument, _dgv);
            var rawW = new List<float>();
            // In a custom list, a hidden column narrower than 40 is given a width of 60 so that it
            // still receives space.
            foreach (var c in custom ?? OrderedVisible(_dgv))
            { float rw = RawW(c); if (custom != null && !c.Visible && rw < 40f) rw = 60f; orderedVis.Add(c); rawW.Add(rw); totalW += rw; }
            // With no columns nothing is drawn and HasMorePages keeps its default of false, which
            // ends the job.
            if (orderedVis.Count == 0) return;

            float[] printColXs = new float[orderedVis.Count];
            // Widths are scaled so that their sum fills the page width. For example, raw widths of
            // 100 and 300 on 537.84pt become 134 and 403 after rounding.
            float ratio = totalW > 0 ? w / totalW : 1f;
            for (int i = 0; i < orderedVis.Count; i++)
                printColXs[i] = (float)Math.Round(rawW[i] * ratio);

            // ── 묶음 머리글이 있으면 열 제목을 두 줄 높이로 ──
            var groupHdrs = BuildGroupHeader(_dgv, orderedVis);
            // Group headers double the column title height to 40pt, and the row height is then
            // recomputed from the smaller data area.
            if (groupHdrs != null)
            {
                spColTitle *= 2f;
                spHeader = spTitleH + spLineGap + spDateRow + spCondRow + spColTitle + spFooter;
                formRowH = (h - spHeader) / _printRows;
                if (formRowH < 10f) formRowH = 10f;
                if (formRowH > 30f) formRowH = 30f;
            }

            // ── Y 시작점 ──
            float y = top;

            // ── 1. 제목 (첫 쪽에만) ──
            if (_printPageNum == 1)
            {
                string spTitle = SpaceTitle(_title);  // 글자 사이 공백
                SizeF titleSz = g.MeasureString(spTitle, fTitle);
                g.DrawString(spTitle, fTitle, sbTitle,
                    left + (w - titleSz.Width) / 2f,
                    y + (spTitleH - titleSz.Height) / 2f);
            }
            // The title height is reserved on every page, so later pages keep the same layout with
            // a blank band at the top.
            y += spTitleH;

            // ── 2. 제목 아래 두 줄 선 ──
            g.DrawLine(penThin, left, y, right, y);
            // The second rule is drawn 2.5pt below the first, and y ends a full spLineGap (5pt)
            // below the first rule.
            y += 1.5f;
            g.DrawLine(penThick, left, y + 1f, right, y + 1f);
            y += spLineGap - 1.5f;

            // ── 3. 조회일자 + 총 건수 ──
            SplitCondition(_condition, out string ymdLine, out string condLine);
            // The date line comes from an explicit searchYmd first, then from the date part split
            // out of the condition, and otherwise shows today's date.
            string ymd = !string.IsNullOrEmpty(_searchYmd) ? _searchYmd.Trim()
                : (ymdLine.Length > 0 ? ymdLine
                : $"조회일자 : {DateTime.Now:yyyy-MM-dd}");
            string printedAt = $"총 {_dgv.Rows.Count:#,##0}건";
            g.DrawString(ymd, fDate, sbGray, left, y + (spDateRow - 9) / 2f);
            SizeF drSz = g.MeasureString(printedAt, fDate);
            g.DrawString(printedAt, fDate, sbGray, right - drSz.Width, y + (spDateRow - 9) / 2f);
            y += spDateRow;

            // ── 4. 조회조건 행 ──
            {
                // When searchYmd is given, the whole condition is printed on this line; otherwise
                // only the part left after the date split.
                string cond = !string.IsNullOrEmpty(_searchYmd) ? (_condition ?? "").Trim() : condLine;
                if (cond.Length > 0)
                    g.DrawString(cond, fDate, sbGray, left, y + (spCondRow - 9) / 2f);
                y += spCondRow;
            }

            // ── 5. 열 제목 행 ──
            g.FillRectangle(sbTitle, left, y, w, spColTitle);
            float x = left;
            if (groupHdrs != null)
            {
                // 2줄 머리: 묶음 머리글 칸마다 제 영역에 가운데 정렬로 그림
                float[] gxs = XsOf(printColXs, left);
                float h2 = fColHdr.GetHeight(g);
                using (var penSep = new Pen(Color.FromArgb(120, 140, 170), 0.5f))
                {
                    foreach (var gc in groupHdrs)
                    {
                        RectangleF r = GrpCellRect(gc, gxs, printColXs, y, spColTitle);
                        RectangleF r2 = new RectangleF(r.X + 1f, r.Y + (r.Height - h2) / 2f, r.Width - 2f, h2);
                        // Custom layouts and band-0 cells go through DrawFit, while other group
                        // cells are drawn with plain clipping.
                        if (custom != null || gc.Band == 0) DrawFit(g, gc.Text, fColHdr, sbHdrTxt, r2, sfC);
                        else g.DrawString(gc.Text, fColHdr, sbHdrTxt, r2, sfC);
                        // Separators are skipped at the right edge and after the last column.
                        // Band-0 cells also get an underline that sets them apart from the header
                        // line beneath.
                        if (r.Right < left + w - 0.5f && gc.Last < orderedVis.Count - 1)
                            g.DrawLine(penSep, r.Right, r.Top + 3f, r.Right, r.Bottom - 3f);
                        if (gc.Band == 0) g.DrawLine(penSep, r.Left + 3f, r.Bottom, r.Right - 3f, r.Bottom);
                    }
                }
                x = left + w;
            }
            else
            {
                // 한 줄 머리: 열 제목 가운데 정렬
                for (int ci = 0; ci < orderedVis.Count; ci++)
                {
                    float hh = fColHdr.GetHeight(g);
                    var hr = new RectangleF(x + 1, y + (spColTitle - hh) / 2f, printColXs[ci] - 2, hh);
                    if (custom != null)
                        DrawFit(g, orderedVis[ci].HeaderText, fColHdr, sbHdrTxt, hr, sfC);
                    else g.DrawString(orderedVis[ci].HeaderText, fColHdr, sbHdrTxt, hr, sfC);
                    if (ci < orderedVis.Count - 1)
                        g.DrawLine(new Pen(Color.FromArgb(120, 140, 170), 0.5f), x + printColXs[ci], y + 3, x + printColXs[ci], y + spColTitle - 3);
                    x += printColXs[ci];
                }
            }
            g.DrawLine(penThin, left, y + spColTitle, left + w, y + spColTitle);
            y += spColTitle;

            // ── 6. 상세 행 ──
            int endRow = Math.Min(_printRowOffset + _printRows - 1, _dgv.Rows.Count - 1);
            for (int r = _printRowOffset; r <= endRow; r++)
            {
                // A band row replaces the normal cells. Its cells split the width evenly; header
                // bands get a gray fill and centered text. In other bands the first cell is
                // centered and the rest are right-aligned with zero blanking applied.
                if (_bands != null && _bands.TryGetValue(r, out var bRow) && bRow?.Cells != null && bRow.Cells.Length > 0)
                {
                    // ── 묶음 행 — 칸을 같은 폭으로 나눠 출력, 머리 행은 배경을 채움 ──
                    int nb = bRow.Cells.Length; float bwx = (float)(left + w) / nb;
                    float bfh = fData.GetHeight(g);
                    if (bRow.Header)
                        using (var hb = new SolidBrush(Color.FromArgb(225, 228, 235)))
                            g.FillRectangle(hb, left, y, w, formRowH);
                    for (int c = 0; c < nb; c++)
                    {
                        string sCell = bRow.Cells[c] ?? "";
                        var ssf = (bRow.Header || c == 0) ? sfC : sfR;
                        if (!bRow.Header && c > 0) sCell = GridZeroBlank.Blank(sCell, true);
                        RectangleF br = new RectangleF(left + bwx * c + 2, y + (formRowH - bfh) / 2f, bwx - 4, bfh);
                        g.DrawString(sCell, fData, sbData, br, ssf);
                        if (c < nb - 1)
                            g.DrawLine(penThick, left + bwx * (c + 1), y + 1, left + bwx * (c + 1), y + formRowH - 1);
                    }
                    g.DrawLine(penThick, left, y + formRowH, left + w, y + formRowH);
                    y += formRowH;
                    // Skips the per-column drawing for a row already drawn as a band.
                    continue;
                }

                float xRow = left;
                for (int ci = 0; ci < orderedVis.Count; ci++)
                {
                    // Cell text comes from CellOut and is then passed through
                    // GridDateShort.ShortenFor; a null result becomes an empty string.
                    string cellStr = GridDateShort.ShortenFor(_dgv, CellOut(_dgv.Rows[r].Cells[orderedVis[ci].Index])?.ToString()) ?? "";
                    float rfh = fData.GetHeight(g);
                    RectangleF cellRect = new RectangleF(xRow + 2, y + (formRowH - rfh) / 2f, printColXs[ci] - 4, rfh);
                    var align = orderedVis[ci].DefaultCellStyle.Alignment;
                    // 가운데 정렬 열은 가운데, 오른쪽 정렬 열은 오른쪽, 그 밖은 왼쪽
                    StringFormat sf;
                    if (align == DataGridViewContentAlignment.MiddleCenter ||
                        align == DataGridViewContentAlignment.TopCenter    ||
                        align == DataGridViewContentAlignment.BottomCenter)
                        sf = sfC;
                    else if (align == DataGridViewContentAlignment.MiddleRight ||
                             align == DataGridViewContentAlignment.TopRight    ||
                             align == DataGridViewContentAlignment.BottomRight)
                        sf = sfR;
                    else
                        sf = sfL;
                    // Right-aligned columns pass true to GridZeroBlank.Blank, the same flag the
                    // band rows use for their right-aligned cells.
                    cellStr = GridZeroBlank.Blank(cellStr, sf == sfR);
                    // 칸 폭 넘는 글자는 한 줄 유지 + 폭에 맞게 축소(최소 5.5pt)
                    Font drawF = fData;
                    if (cellStr.Length > 0 && cellRect.Width > 4)
                    {
                        // Measuring with unlimited width gives the text's natural width, which is
                        // compared with the cell width.
                        float tw = g.MeasureString(cellStr, fData, int.MaxValue, sf).Width;
                        if (tw > cellRect.Width)
                        {
                            // The font shrinks in proportion to the overflow. For example, 9pt
                            // text measuring 120pt in a 90pt cell drops to 6.75pt; results below
                            // 5.5pt are held at 5.5pt and may still end in an ellipsis.
                            float sz = fData.Size * (cellRect.Width / tw);
                            if (sz < 5.5f) sz = 5.5f;
                            // A new font is made only when the shrink exceeds 0.1pt, and it is
                            // disposed right after drawing.
                            if (sz < fData.Size - 0.1f) drawF = new Font(fData.FontFamily, sz, fData.Style);
                        }
                    }
                    g.DrawString(cellStr, drawF, sbData, cellRect, sf);
                    if (!ReferenceEquals(drawF, fData)) drawF.Dispose();
                    if (ci < orderedVis.Count - 1)
                        g.DrawLine(penThick, xRow + printColXs[ci], y + 1, xRow + printColXs[ci], y + formRowH - 1);
                    xRow += printColXs[ci];
                }
                g.DrawLine(penThick, left, y + formRowH, left + w, y + formRowH);
                y += formRowH;
            }

            // ── 7. 상세 영역 테두리 ──
            float vBoxTop = top + spTitleH + spLineGap + spDateRow + spCondRow + spColTitle;
            float vBoxH = formRowH * printRowCount;
            g.DrawRectangle(penThin, left, vBoxTop, w, vBoxH);

            // ── 출력사원 + 페이지 번호 ──
            y = bottom - spFooter + 4f;
            g.DrawLine(penThin, left, y - 3f, right, y - 3f);
            string leftStr = "출력사원 : " + AppGlobals.SaNm;
            string pageStr = $"Page  {_printPageNum} / {_printTotalPage}";
            SizeF pnSz = g.MeasureString(pageStr, fPageNum);
            g.DrawString(leftStr, fPageNum, sbGray, left, y);
            g.DrawString(pageStr, fPageNum, sbGray, right - pnSz.Width, y);

            // ── 페이지 이동 ──
            _printRowOffset += _printRows;
            _printPageNum++;
            e.HasMorePages = _printRowOffset < _dgv.Rows.Count;
            if (!e.HasMorePages) { _printRowOffset = 0; _printPageNum = 1; }

            // 폰트/펜/브러시 Dispose
            fTitle.Dispose(); fDate.Dispose(); fColHdr.Dispose(); fData.Dispose(); fPageNum.Dispose();
            penThin.Dispose(); penThick.Dispose();
            sbTitle.Dispose(); sbHdrBg.Dispose(); sbData.Dispose(); sbHdrTxt.Dispose(); sbGray.Dispose();
            sfL.Dispose(); sfC.Dispose(); sfR.Dispose();
        }

        /// <summary>조회조건 문자열을 날짜 줄과 나머지 조건 줄로 나눈다.
        /// 바깥 대괄호를 벗기고, 첫 두 칸 공백 앞부분이 날짜처럼 보이면 그것을 날짜 줄로 쓴다.</summary>
        public static void SplitCondition(string condition, out string ymdLine, out string condLine)
        {
            // Both outputs start empty, so a null or blank condition yields two empty strings.
            ymdLine = "";
            condLine = "";
            string s = (condition ?? "").Trim();
            if (s.Length == 0) return;
            // Only one outer pair of brackets is removed.
            if (s.StartsWith("[") && s.EndsWith("]"))
                s = s.Substring(1, s.Length - 2).Trim();

            int cut = -1;
            // The first run of two spaces splits the head from the rest. For example, "[111-222
            // Area: A]" cuts at index 7, giving the head "111-222" (six digits plus '-') as the
            // date line and "Area: A" as the condition line.
            for (int i = 0; i < s.Length - 1; i++)
            {
                if (s[i] == ' ' && s[i + 1] == ' ') { cut = i; break; }
            }
            string head = cut < 0 ? s : s.Substring(0, cut).Trim();
            string tail = cut < 0 ? "" : s.Substring(cut).Trim();
            if (LooksLikeYmd(head))
            {
                ymdLine = head;
                condLine = tail;
                return;
            }
            // Without a date-like head, the whole unbracketed text becomes the condition line,
            // including anything after a double space.
            condLine = s;
        }

        /// <summary>숫자 6자 이상과 날짜 구분자(- / . ~)가 있으면 날짜로 본다.</summary>
        private static bool LooksLikeYmd(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            int digits = 0;
            bool hasSep = false;
            foreach (char ch in s)
            {
                if (ch >= '0' && ch <= '9') digits++;
                else if (ch == '-' || ch == '/' || ch == '.' || ch == '~') hasSep = true;
            }
            // Both tests must pass: "123456" fails for lack of a separator, and "12-34" fails with
            // only four digits.
            return digits >= 6 && hasSep;
        }

        /// <summary>글자 사이에 공백을 넣은 제목.</summary>
        private static string SpaceTitle(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            var chars = new List<string>();
            foreach (char ch in s) chars.Add(ch.ToString());
            // Each char becomes its own piece, so "ABC" becomes "A B C".
            return string.Join(" ", chars);
        }

        /// <summary>메뉴명에서 "/frm…"·"/menu…" 꼬리표를 떼고 파일명에 못 쓰는 글자를 '_'로 바꾼다.</summary>
        public static string SafeFileName(string s)
        {
            // The tag stripping follows the same rule as MenuTitle.
            s = (s ?? "").Trim();
            int slash = s.IndexOf('/');
            if (slash > 0)
            {
                string tag = s.Substring(slash + 1);
                if (tag.StartsWith("frm", StringComparison.OrdinalIgnoreCase) ||
                    tag.StartsWith("menu", StringComparison.OrdinalIgnoreCase))
                    s = s.Substring(0, slash).Trim();
            }
            // Every character that is invalid in a file name, including '/', becomes '_'.
            foreach (char bad in Path.GetInvalidFileNameChars())
                s = s.Replace(bad, '_');
            // Leading and trailing spaces, dots and underscores are trimmed. A name made only of
            // invalid characters, such as "??", becomes "__", then empty, and falls back to the
            // default name.
            s = s.Trim(' ', '.', '_');
            return s.Length != 0 ? s : "출력";
        }
    }
}
