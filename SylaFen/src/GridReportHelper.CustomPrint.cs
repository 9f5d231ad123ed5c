/*
 * Builds three kinds of sale report output: a fixed-layout statement page drawn with GDI+, print
 * previews, and Excel exports. For the statement page, party details are read from WJ000 and WJ030
 * through Dapper, and DrawSale036Page lays out the title, a seven-column ledger, a totals row and
 * a supplier/receiver box. The public PrintSaleXXX and ExcelExportSaleXXX methods only build two
 * header lines, header-text exclusion lists, column ratios and alignment lists, then hand off to
 * DoPrintSaleReportCustom or DoExcelExportSaleSummaryReport. A print run creates a fresh
 * GridReportHelper that carries all paging state in instance fields; OnBeginPrintReset rewinds
 * that state before each pass and OnPrintPageSale001 consumes it, and both handlers are detached
 * once the preview closes. The group-header helpers turn a grid's band layout into GrpHdrCell
 * lists, which are placed as rectangles on paper or as merged ranges in a worksheet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public partial class GridReportHelper
    {
        /// <summary>
        /// Reads the business's own row from WJ000 using AppGlobals.SaupCd and maps null columns to
        /// "" and trims every field. If no row matches, Dapper returns a default tuple whose fields
        /// are all null, so every field of the result is empty. Any exception is logged and
        /// produces a new, unfilled Sale036Party.
        /// </summary>
        private static Sale036Party LoadSupplierWJ000()
        {
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The tuple is filled by column position, so the SELECT order must match the
                    // tuple order. The two address columns are ISNULL-wrapped in SQL, and the rest
                    // are null-guarded in C# below.
                    var r = conn.QueryFirstOrDefault<(string TaxNo, string Sangho, string Name, string Upte, string Jong, string TelNo, string Addr1, string Addr2)>(
                        @"SELECT taxno_000, sangho_000, name_000, upte_000, jong_000, telno1_000,
                                ISNULL(addr1_000,''), ISNULL(addr2_000,'')
                          FROM WJ000 WHERE code_000 = @C",
                        new { C = AppGlobals.SaupCd });
                    // Addr joins both address parts with one space and trims the result. For
                    // example, "A St" and "" give "A St", and "" and "" give "".
                    return new Sale036Party
                    {
                        TaxNo = (r.TaxNo ?? "").Trim(),
                        Sangho = (r.Sangho ?? "").Trim(),
                        Name = (r.Name ?? "").Trim(),
                        Upte = (r.Upte ?? "").Trim(),
                        Jong = (r.Jong ?? "").Trim(),
                        TelNo = (r.TelNo ?? "").Trim(),
                        Addr = ((r.Addr1 ?? "").Trim() + " " + (r.Addr2 ?? "").Trim()).Trim()
                    };
                }
            }
            catch (Exception ex)
            {
                // Logging is the only signal of a failed lookup; the caller receives an empty
                // party and prints blank boxes.
                ErrorLogger.Log("GridReportHelper.LoadSupplierWJ000", ex);
                return new Sale036Party();
            }
        }

        /// <summary>
        /// Same mapping as LoadSupplierWJ000, but keyed by a customer code against WJ030 and
        /// reading that table's addr11/addr12 address columns.
        /// </summary>
        private static Sale036Party LoadReceiverWJ030(string custCd)
        {
            // A null, empty or whitespace code returns an unfilled party without opening a
            // connection.
            if (string.IsNullOrWhiteSpace(custCd)) return new Sale036Party();
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Column order again drives the tuple mapping, and the address columns are
                    // ISNULL-wrapped in the query.
                    var r = conn.QueryFirstOrDefault<(string TaxNo, string Sangho, string Name, string Upte, string Jong, string TelNo, string Addr1, string Addr2)>(
                        @"SELECT taxno_030, sangho_030, name_030, upte_030, jong_030, telno1_030,
                                ISNULL(addr11_030,''), ISNULL(addr12_030,'')
                          FROM WJ030 WHERE custcd_030 = @C",
                        new { C = custCd });
                    return new Sale036Party
                    {
                        TaxNo = (r.TaxNo ?? "").Trim(),
                        Sangho = (r.Sangho ?? "").Trim(),
                        Name = (r.Name ?? "").Trim(),
                        Upte = (r.Upte ?? "").Trim(),
                        Jong = (r.Jong ?? "").Trim(),
                        TelNo = (r.TelNo ?? "").Trim(),
                        Addr = ((r.Addr1 ?? "").Trim() + " " + (r.Addr2 ?? "").Trim()).Trim()
                    };
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridReportHelper.LoadReceiverWJ030", ex);
                return new Sale036Party();
            }
        }

        /// <summary>
        /// Draws one complete statement page top to bottom, advancing y after each band. The bands
        /// are the title, two info lines, a header row, exactly 33 detail slots, a totals row, two
        /// message lines, and a 7-row supplier/receiver table. Drawing starts at (0,0) and spans
        /// ev.MarginBounds.Width. Only the first 33 grid rows are printed, and pageNum is used only
        /// in the info text.
        /// </summary>
        private static void DrawSale036Page(PrintPageEventArgs ev,
                                            DataGridView dgv, DataGridView dgvHap,
                                            string title, string periodStr, string custDisplay,
                                            Sale036Party supplier, Sale036Party receiver,
                                            int pageNum)
        {
            var g = ev.Graphics;
            float pageW = ev.MarginBounds.Width;
            float x = 0f;
            float y = 0f;

            // These fonts and the two grey brushes and two pens are created for each page and
            // disposed at the end of the method.
            var fTitle = new Font("맑은 고딕", 18f, FontStyle.Bold);
            var fSmall = new Font("맑은 고딕", 9.5f, FontStyle.Regular);
            var fSmallBold = new Font("맑은 고딕", 10f, FontStyle.Bold);
            var fBody = new Font("맑은 고딕", 9.5f, FontStyle.Regular);
            var fBodyBold = new Font("맑은 고딕", 10.5f, FontStyle.Bold);
            var fBoldSmall = new Font("맑은 고딕", 9.5f, FontStyle.Bold);
            var fBoldData = new Font("맑은 고딕", 9.5f, FontStyle.Regular);

            // Brushes.Black and Brushes.Red are shared system brushes, so they are not disposed
            // below.
            var brBlack = Brushes.Black;
            var brRed = Brushes.Red;
            var brGrey = new SolidBrush(Color.FromArgb(220, 220, 220));
            var brGreyDark = new SolidBrush(Color.FromArgb(200, 200, 200));

            var pn = new Pen(Color.Black, 0.5f);
            var pf = new Pen(Color.Black, 1.0f);

            // All three formats use NoWrap with ellipsis trimming, so text too wide for its cell
            // is cut with "…" on one line instead of spilling into the next row.
            var sfCenter = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.EllipsisCharacter };
            var sfLeft = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.EllipsisCharacter };
            var sfRight = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.EllipsisCharacter };

            g.DrawString(title, fTitle, brBlack, new RectangleF(x, y, pageW, 28), sfCenter);
            y += 30f;

            // With an empty period the left info line is drawn as an empty string, which leaves
            // that space blank.
            string period = string.IsNullOrEmpty(periodStr) ? "" : $"조회구간 : {periodStr}";
            string cust = string.IsNullOrEmpty(custDisplay) ? "" : custDisplay;
            string dealerNm = supplier.Sangho;
            // The right-hand second line holds the current date as eight digits, then "#" and the
            // page number.
            string printInfo = $"{DateTime.Now:yyyyMMdd} #{pageNum}";

            g.DrawString(period, fSmall, brBlack, new RectangleF(x, y, pageW * 0.6f, 14), sfLeft);
            g.DrawString(dealerNm, fSmall, brBlack, new RectangleF(x + pageW * 0.6f, y, pageW * 0.4f, 14), sfRight);
            y += 15f;
            g.DrawString(cust, fSmall, brBlack, new RectangleF(x, y, pageW * 0.6f, 14), sfLeft);
            g.DrawString(printInfo, fSmall, brBlack, new RectangleF(x + pageW * 0.6f, y, pageW * 0.4f, 14), sfRight);
            y += 18f;

            // Printed column i reads grid cell colIndices[i], so grid columns 1 and 2 are never
            // printed on this page. The three arrays must stay the same length, 7.
            string[] headers = { "일자", "매출", "반품", "순매출", "수금액", "할인", "현미수" };
            // The ratios sum to 90, so each unit is pageW/90. For pageW 747 the unit is 8.3, and
            // the rounded widths are 100, 116, 91, 116, 108, 83 and 133, which sum to 747. With
            // other widths the rounded total can differ from pageW by a point or two.
            float[] ratios = { 12f, 14f, 11f, 14f, 13f, 10f, 16f };
            int[] colIndices = { 0, 3, 4, 5, 6, 7, 8 };

            float totalRatio = 0f;
            foreach (float rr in ratios) totalRatio += rr;
            float unitW = pageW / totalRatio;

            float[] cw = new float[7];
            for (int i = 0; i < 7; i++)
                cw[i] = (float)Math.Round(ratios[i] * unitW);

            // ---------------------- 헤더 행 ----------------------
            float hdrH = 24f;
            // The grey fill spans the full pageW while the cell borders span the sum of cw, so any
            // rounding difference shows at the right edge.
            g.FillRectangle(brGrey, x, y, pageW, hdrH);
            float hx = x;
            for (int i = 0; i < 7; i++)
            {
                RectangleF hr = new RectangleF(hx, y, cw[i], hdrH);
                g.DrawRectangle(pf, hx, y, cw[i], hdrH);
                g.DrawString(headers[i], fSmallBold, brBlack, hr, sfCenter);
                hx += cw[i];
            }
            y += hdrH;

            // ---------------------- 상세 행 ----------------------
            float rowH = 21f;
            // The table always has 33 slots. Rows past the 33rd are not drawn by this method.
            int dataCount = Math.Min(dgv.Rows.Count, 33);
            for (int r = 0; r < dataCount; r++)
            {
                float rx = x;
                for (int ci = 0; ci < 7; ci++)
                {
                    // Each value is shortened, then blanked. The flag is false only for the date
                    // column (ci 0), so it is treated differently from the six amount columns.
                    string val = GridDateShort.Shorten(dgv.Rows[r].Cells[colIndices[ci]].Value?.ToString()) ?? "";
                    val = GridZeroBlank.Blank(val, ci > 0);
                    // The text rectangle is inset by 2 points on each side so that text never
                    // touches the cell border drawn afterwards.
                    RectangleF cell2 = new RectangleF(rx + 2f, y, cw[ci] - 4f, rowH);
                    StringFormat fmt = ci == 0 ? sfCenter : sfRight;

                    // Only the 반품 and 순매출 columns (ci 2 and 3) switch to red for values starting
                    // with "-".
                    if ((ci == 2 || ci == 3) && val.StartsWith("-"))
                        g.DrawString(val, fBody, brRed, cell2, fmt);
                    else
                        g.DrawString(val, fBody, brBlack, cell2, fmt);

                    g.DrawRectangle(pn, rx, y, cw[ci], rowH);
                    rx += cw[ci];
                }
                y += rowH;
            }

            // The unused slots are filled so the totals row always lands at the same height. For
            // example, with 10 data rows the footer text sits in slot 11, and the empty bordered
            // rows continue through slot 33.
            if (dataCount < 33)
            {
                const string footer = "----<이 하 여 백>----";
                RectangleF footerRc = new RectangleF(x, y, pageW, rowH);
                g.DrawString(footer, fBody, brBlack, footerRc, sfCenter);
                for (int prow = dataCount; prow < 33; prow++)
                {
                    float rx = x;
                    for (int i = 0; i < 7; i++)
                    {
                        g.DrawRectangle(pn, rx, y, cw[i], rowH);
                        rx += cw[i];
                    }
                    y += rowH;
                }
            }

            // ---------------------- 합계 행 ----------------------
            float sumH = 22f;
            // The whole totals band is shaded first. The "합계" label takes printed column 0, and
            // totals cells 2..7 of the summary grid's first row fill printed columns 1..6.
            g.FillRectangle(brGreyDark, x, y, pageW, sumH);
            float sx = x;
            string sumLabel = "합계";
            RectangleF sumLbl = new RectangleF(sx + 2f, y, cw[0] - 4f, sumH);
            g.DrawString(sumLabel, fSmallBold, brBlack, sumLbl, sfCenter);
            g.DrawRectangle(pf, sx, y, cw[0], sumH);
            sx += cw[0];

            // When no summary grid or summary row exists, only the label cell gets a border, and
            // the rest of the band stays shaded but empty.
            if (dgvHap != null && dgvHap.Rows.Count > 0)
            {
                for (int i = 0; i < 6; i++)
                {
                    // Here the blanking flag is always true, because every totals column is an
                    // amount.
                    string val = GridZeroBlank.Blank(GridDateShort.Shorten(dgvHap.Rows[0].Cells[i + 2].Value?.ToString()) ?? "", true);
                    RectangleF cell2 = new RectangleF(sx + 2f, y, cw[i + 1] - 4f, sumH);
                    // In the totals row, i 1 and 2 are printed columns 2 and 3, which keeps the
                    // red rule in step with the detail rows.
                    if ((i == 1 || i == 2) && val.StartsWith("-"))
                        g.DrawString(val, fSmallBold, brRed, cell2, sfRight);
                    else
                        g.DrawString(val, fSmallBold, brBlack, cell2, sfRight);
                    g.DrawRectangle(pf, sx, y, cw[i + 1], sumH);
                    sx += cw[i + 1];
                }
            }

            // The totals row height plus 10 points of spacing separate the table from the closing
            // message lines.
            y += sumH + 10f;

            g.DrawString("상기 내용과 같이 거래내역을 발송합니다.", fBodyBold,
                brBlack, new RectangleF(x, y, pageW, 16), sfLeft);
            y += 16f;
            g.DrawString("귀사의 잔액을 확인하여 주시기 바랍니다.", fBodyBold,
                brBlack, new RectangleF(x, y, pageW, 16), sfLeft);
            y += 22f;

            // ---------------------- 공급자/공급받는자 표 ----------------------
            string[] bizLabels = { "사업자번호", "상호", "대표자", "업태", "종목", "전화번호", "주소" };
            string[] supVals = { supplier.TaxNo, supplier.Sangho, supplier.Name, supplier.Upte, supplier.Jong, supplier.TelNo, supplier.Addr };
            string[] recVals = { receiver.TaxNo, receiver.Sangho, receiver.Name, receiver.Upte, receiver.Jong, receiver.TelNo, receiver.Addr };

            // Each party gets half the width, split 30/70 between label and value. For pageW 747
            // that gives a half width of 373.5, a label width of 112.05 and a value width of
            // 261.45.
            float halfW = pageW / 2f;
            float leftLblW = halfW * 0.3f;
            float leftValW = halfW - leftLblW;

            float boxRowH = 30f;
            float titleRowH = 30f;

            g.FillRectangle(brGrey, x, y, halfW, titleRowH);
            g.FillRectangle(brGrey, x + halfW, y, halfW, titleRowH);
            g.DrawRectangle(pf, x, y, halfW, titleRowH);
            g.DrawRectangle(pf, x + halfW, y, halfW, titleRowH);
            g.DrawString("공급자", fBoldSmall, brBlack, new RectangleF(x, y, halfW, titleRowH), sfCenter);
            g.DrawString("공 급 받 는 자", fBoldSmall, brBlack,
                new RectangleF(x + halfW, y, halfW, titleRowH), sfCenter);
            y += titleRowH;

            // Each of the 7 iterations draws the same label on both sides, then the supplier and
            // receiver values at the same index, so bizLabels, supVals and recVals must stay
            // aligned.
            for (int i = 0; i < 7; i++)
            {
                // 공급자 - 구분
                g.FillRectangle(brGrey, x, y, leftLblW, boxRowH);
                g.DrawRectangle(pf, x, y, leftLblW, boxRowH);
                g.DrawString(bizLabels[i], fBoldSmall, brBlack, new RectangleF(x, y, leftLblW, boxRowH), sfCenter);
                // 공급자 - 내용
                g.DrawRectangle(pf, x + leftLblW, y, leftValW, boxRowH);
                // The values are centred inside a rectangle inset by 4 points on each side of the
                // value cell.
                g.DrawString(supVals[i], fBoldData, brBlack,
                    new RectangleF(x + leftLblW + 4f, y, leftValW - 8f, boxRowH), sfCenter);

                // 공급받는자 - 구분
                g.FillRectangle(brGrey, x + halfW, y, leftLblW, boxRowH);
                g.DrawRectangle(pf, x + halfW, y, leftLblW, boxRowH);
                g.DrawString(bizLabels[i], fBoldSmall, brBlack,
                    new RectangleF(x + halfW, y, leftLblW, boxRowH), sfCenter);
                // 공급받는자 - 내용
                g.DrawRectangle(pf, x + halfW + leftLblW, y, leftValW, boxRowH);
                g.DrawString(recVals[i], fBoldData, brBlack,
                    new RectangleF(x + halfW + leftLblW + 4f, y, leftValW - 8f, boxRowH), sfCenter);
                y += boxRowH;
            }

            // Every locally created GDI object is released here. The StringFormats are not
            // included in this list.
            fTitle.Dispose();
            fSmall.Dispose();
            fSmallBold.Dispose();
            fBody.Dispose();
            fBodyBold.Dispose();
            fBoldSmall.Dispose();
            fBoldData.Dispose();
            brGrey.Dispose();
            brGreyDark.Dispose();
            pn.Dispose();
            pf.Dispose();
        }

        /// <summary>
        /// A customer line that is empty or only whitespace becomes the "all customers" label, and
        /// the 일자 column is excluded from the sheet. The remaining optional arguments are passed as
        /// null, with isBuy fixed to false.
        /// </summary>
        public static void ExcelExportSale036(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회구간 : {periodStr}";
            string line2;
            if (string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0)
                line2 = "매출처 : 전체";
            else
                line2 = custDisplay;

            var excludeHdrs = new[] { "일자" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, excludeHdrs, null, null, false);
        }

        /// <summary>
        /// The ratios are keyed by header text, and the keys are built through LBuy with the same
        /// isBuy flag as leftHdrs, so both lists name the same columns. The weights sum to 86.
        /// Detail rows are 20 points high, and a sequence column is added.
        /// </summary>
        public static void PrintSale040Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회일자 : {periodStr}";
            string line2;
            if (string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0)
                line2 = "조건 : 전체";
            else
                line2 = custDisplay;

            var excludeHdrs = Array.Empty<string>();
            var sumExcludeHdrs = Array.Empty<string>();
            var ratios = new Dictionary<string, float>
            {
                { "합계", 6f },
                { "코드", 8f },
                { LBuy("상호", isBuy), 38f },
                { "전화번호", 16f },
                { LBuy("미수금", isBuy), 18f }
            };
            var leftHdrs = new[] { "합계", "코드", LBuy("상호", isBuy), "전화번호" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, excludeHdrs, sumExcludeHdrs, ratios, 20f, leftHdrs: leftHdrs, addSeqCol: true);
        }

        /// <summary>
        /// The Excel form keeps only the amount-type columns, because 코드, the LBuy-derived 상호 and
        /// 전화번호 are excluded. isBuy is passed through to the export.
        /// </summary>
        public static void ExcelExportSale040(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회일자 : {periodStr}";
            string line2;
            if (string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0)
                line2 = "조건 : 전체";
            else
                line2 = custDisplay;

            var excludeHdrs = new[] { "코드", LBuy("상호", isBuy), "전화번호" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, excludeHdrs, null, null, isBuy);
        }

        /// <summary>
        /// Nothing is excluded from the print. The item text columns are left-aligned, the five
        /// weights sum to 99, and detail rows are 22 points high.
        /// </summary>
        public static void PrintSale037Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회일자 : {periodStr}";
            string line2;
            if (string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0)
                line2 = "매출처 : 전체";
            else
                line2 = custDisplay;

            var excludeHdrs = Array.Empty<string>();
            var sumExcludeHdrs = Array.Empty<string>();
            var ratios = new Dictionary<string, float>
            {
                { "코드", 10f },
                { "품명", 45f },
                { "규격", 18f },
                { "BOX", 13f },
                { "EA", 13f }
            };
            var leftHdrs = new[] { "코드", "품명", "규격" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, excludeHdrs, sumExcludeHdrs, ratios, 22f, leftHdrs: leftHdrs, addSeqCol: true);
        }

        /// <summary>
        /// In the Excel form, 코드, 품명 and 규격 are dropped and only the quantity columns remain in the
        /// sheet.
        /// </summary>
        public static void ExcelExportSale037(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string custDisplay)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회일자 : {periodStr}";
            string line2;
            if (string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0)
                line2 = "매출처 : 전체";
            else
                line2 = custDisplay;

            var excludeHdrs = new[] { "코드", "품명", "규격" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, excludeHdrs, null, null, false);
        }

        /// <summary>
        /// The customer label comes from LBuy, and a non-blank display string is appended after its
        /// prefix. The print drops the tax-split and code/type columns from the detail rows, but
        /// drops only 공급가 and 부가세 from the totals. No sequence column is added.
        /// </summary>
        public static void PrintSale004Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회년월일 : {periodStr}";
            string line2;
            if (string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0)
                line2 = LBuy("매출처 : 전체", isBuy);
            else
                line2 = LBuy("매출처 : ", isBuy) + custDisplay;

            var excludeHdrs = new[] { "공급가", "부가세", "코드", "구분", "과세" };
            var sumExcludeHdrs = new[] { "공급가", "부가세" };
            // Both 상품명 and 품명 carry a weight of 20, so whichever of those headers the grid shows
            // is sized the same way.
            var ratios = new Dictionary<string, float>
            {
                { "일자", 7f },
                { "상품명", 20f },
                { "품명", 20f },
                { "규격", 8f },
                { "BOX", 5f },
                { "EA", 5f },
                { "총수량", 7f },
                { "단가", 9f },
                { "금액", 12f },
                { LBuy("현미수", isBuy), 14f }
            };
            var leftHdrs = new[] { "상품명", "품명", "규격" };
            DoPrintSaleReportCustom(owner, dgvDetail, dgvSummary, title, line1, line2, excludeHdrs, sumExcludeHdrs, ratios, 20f, leftHdrs: leftHdrs, addSeqCol: false);
        }

        /// <summary>
        /// The Excel exclusions differ from the print: 일자, 코드, 상품명, 규격, 구분, 과세 and 합계 are dropped
        /// from the detail, while 공급가 and 부가세 stay in the detail and are excluded only from the
        /// totals.
        /// </summary>
        public static void ExcelExportSale004(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string custDisplay, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회년월일 : {periodStr}";
            string line2;
            if (string.IsNullOrEmpty(custDisplay) || custDisplay.Trim().Length == 0)
                line2 = LBuy("매출처 : 전체", isBuy);
            else
                line2 = LBuy("매출처 : ", isBuy) + custDisplay;

            var excludeHdrs = new[] { "일자", "코드", "상품명", "규격", "구분", "과세", "합계" };
            var sumExcludeHdrs = new[] { "공급가", "부가세" };
            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, excludeHdrs, sumExcludeHdrs, null, isBuy);
        }

        /// <summary>
        /// This is the shared preview path for the column-ratio reports. The title first passes
        /// through MenuTitle. When the grid is null or empty, the method warns and returns.
        /// Otherwise it creates a fresh helper whose fields carry the grid, header text, layout
        /// lists and paging counters into the page handlers.
        /// </summary>
        private static void DoPrintSaleReportCustom(Form owner, DataGridView dgvDetail, DataGridView dgvSummary,
            string title, string line1, string line2,
            string[] excludeHdrs, string[] sumExcludeHdrs, Dictionary<string, float> ratios,
            float detailRowH, bool landscape = false, string[] leftHdrs = null, bool addSeqCol = true,
            string[] centerHdrs = null)
        {
            title = MenuTitle(owner, title);
            if (dgvDetail == null || dgvDetail.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The helper starts at row offset 0 and page 1, with rows-per-page 0.
            // OnBeginPrintReset sets these same values again at the start of every print pass.
            var helper = new GridReportHelper
            {
                _dgv = dgvDetail,
                _dgvSummary = dgvSummary,
                _title = title,
                _hdrLine1Full = line1,
                _hdrLine2Full = line2,
                _printRowOffset = 0,
                _printPageNum = 1,
                _detailRowsPerPage = 0,
                _printExcludeHdrs = excludeHdrs,
                _printSumExcludeHdrs = sumExcludeHdrs,
                _printColRatios = ratios,
                _printDetailRowH = detailRowH,
                _printLeftHdrs = leftHdrs,
                _printCenterHdrs = centerHdrs,
                _printAddSeqCol = addSeqCol,
            };
            var doc = new PrintDocument();
            // A failure while applying the chosen printer is swallowed, so the preview still opens
            // with the document's default printer settings.
            try { AppGlobals.ApplyPrinter(doc, owner); } catch { }
            // PaperSize and Margins use hundredths of an inch, so this is 8.27 by 11.69 inches
            // with 0.4-inch margins. OriginAtMargins moves the graphics origin to the top-left
            // margin corner.
            doc.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
            doc.DefaultPageSettings.Landscape = landscape;
            doc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
            doc.OriginAtMargins = true;
            // 사용자 지정 DEVMODE(용지 크기/용지함) 적용 후 + 출력방향 그리드 등록
            PrintOrientationStore.Apply(doc, owner);
            // Apply runs after the defaults above, so any stored paper or orientation setting
            // takes precedence. The grid is then registered with the headers of its visible
            // columns in display order.
            PrintOrientationStore.RegisterGrid(doc, dgvDetail, HeadersOf(OrderedVisible(dgvDetail)));
            // The preview renders the document once, and printing from it renders it again. Each
            // pass raises BeginPrint, and the reset makes every pass restart at the first row and
            // page 1.
            doc.BeginPrint += helper.OnBeginPrintReset;
            doc.PrintPage += helper.OnPrintPageSale001;
            try
            {
                using (var preview = new PrintPreviewDialog())
                {
                    preview.Document = doc;
                    preview.WindowState = FormWindowState.Maximized;
                    preview.Text = title + " 인쇄 미리보기";
                    AppGlobals.HookPreviewPrintButton(preview, doc);
                    preview.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridReportHelper.DoPrintSaleReportCustom", ex);
                MessageBox.Show($"인쇄 오류: {ex.Message}", "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The handlers are removed even when the dialog throws, so the document no longer
                // references this helper once the method returns.
                doc.PrintPage   -= helper.OnPrintPageSale001;
                doc.BeginPrint  -= helper.OnBeginPrintReset;
            }
        }

        /// <summary>
        /// A blank option string becomes "전체". The sheet drops 일자 from the detail rows and 어음 from
        /// the totals.
        /// </summary>
        public static void ExcelExportSale003(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title,
            string periodStr, string optionStr, bool isBuy = false)
        {
            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회년월일 : {periodStr}";
            string line2 = string.IsNullOrEmpty(optionStr) || optionStr.Trim().Length == 0 ? "전체" : optionStr;

            var excludeHdrs = new[] { "일자" };
            var sumExcludeHdrs = new[] { "어음" };

            DoExcelExportSaleSummaryReport(owner, dgvDetail, dgvSummary, title, null, null, line1, line2, excludeHdrs, sumExcludeHdrs, null, isBuy);
        }

        /// <summary>
        /// Unlike DoPrintSaleReportCustom, the title is used as given, with no MenuTitle step. No
        /// ratios or alignment lists are set, so those fields keep their defaults. Instead, _isBuy
        /// is passed to the page handler.
        /// </summary>
        public static void PrintSale002Report(Form owner, DataGridView dgvDetail, DataGridView dgvSummary, string title, string periodStr, string optionStr, bool isBuy = false)
        {
            if (dgvDetail == null || dgvDetail.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string line1 = string.IsNullOrEmpty(periodStr) ? "" : $"조회년월일 : {periodStr}";
            string line2 = string.IsNullOrEmpty(optionStr) || optionStr.Trim().Length == 0 ? "전체" : optionStr;

            var helper = new GridReportHelper
            {
                _dgv = dgvDetail,
                _dgvSummary = dgvSummary,
                _title = title,
                _hdrLine1Full = line1,
                _hdrLine2Full = line2,
                _printRowOffset = 0,
                _printPageNum = 1,
                _detailRowsPerPage = 0,
                _isBuy = isBuy,
            };
            var doc = new PrintDocument();
            try { AppGlobals.ApplyPrinter(doc, owner); } catch { }
            var cols = OrderedVisible(dgvDetail);
            int dcLen = cols.Count;
            doc.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
            // Orientation follows the number of visible columns. For example, 10 columns print
            // landscape and 9 print portrait, before PrintOrientationStore.Apply has its say.
            doc.DefaultPageSettings.Landscape = dcLen > 9;
            // This report uses 0.3-inch margins, narrower than the 0.4 inch in
            // DoPrintSaleReportCustom.
            doc.DefaultPageSettings.Margins = new Margins(30, 30, 30, 30);
            doc.OriginAtMargins = true;
            PrintOrientationStore.Apply(doc, owner);
            PrintOrientationStore.RegisterGrid(doc, dgvDetail, HeadersOf(cols));
            doc.BeginPrint += helper.OnBeginPrintReset;
            doc.PrintPage += helper.OnPrintPageSale001;
            try
            {
                using (var preview = new PrintPreviewDialog())
                {
                    preview.Document = doc;
                    preview.WindowState = FormWindowState.Maximized;
                    preview.Text = title + " 인쇄 미리보기";
                    AppGlobals.HookPreviewPrintButton(preview, doc);
                    preview.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridReportHelper.PrintSale002Report", ex);
                MessageBox.Show($"인쇄 오류: {ex.Message}", "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                doc.PrintPage  -= helper.OnPrintPageSale001;
                doc.BeginPrint -= helper.OnBeginPrintReset;
            }
        }

        /// <summary>
        /// Rewinds every paging counter, including _printDataRowNum, which the object initializers
        /// leave at its default. This lets the same document be rendered more than once with
        /// identical pages.
        /// </summary>
        private void OnBeginPrintReset(object sender, PrintEventArgs e)
        {
            _detailRowsPerPage  = 0;
            _printRowOffset     = 0;
            _printPageNum       = 1;
            _printDataRowNum    = 0;
        }

        /// <summary>
        /// Draws text at the given size when it fits. Otherwise it shrinks the font in proportion
        /// to the overflow, but never below 5.5 points. For example, 10-point text measuring 200 in
        /// a 150-wide cell is drawn at 7.5 points. If 10-point text measures 400, the computed 3.75
        /// is raised to 5.5, and the StringFormat's trimming handles what still does not fit.
        /// </summary>
        private static void DrawFit(Graphics g, string text, Font font, Brush br, RectangleF rc, StringFormat sf)
        {
            if (string.IsNullOrEmpty(text) || rc.Width <= 1f) return;
            // The text is measured with unlimited width so that the single-line width is known
            // before any wrapping or trimming.
            float needed = g.MeasureString(text, font, int.MaxValue, sf).Width;
            if (needed <= rc.Width)
            {
                g.DrawString(text, font, br, rc, sf);
                return;
            }
            float fit = font.Size * (rc.Width / needed);
            if (fit < 5.5f) fit = 5.5f;
            // The shrunken font keeps the original family and style and is disposed right after
            // the one draw call.
            using (var small = new Font(font.FontFamily, fit, font.Style))
                g.DrawString(text, small, br, rc, sf);
        }

        /// <summary>
        /// Converts a list of printed columns into two-row header cells. The top row (Band 0) holds
        /// a band title, the bottom row (Band 1) holds each column's own text, and Band -1 cells
        /// fill both rows. The result is null when the inputs are missing or mismatched, when the
        /// grid has no group layout, when no band spans two printed columns, or when an exception
        /// occurs.
        /// </summary>
        private static List<GrpHdrCell> BuildGroupHeader(DataGridView dgv, IList<int> cols, IList<string> texts, Func<int, bool> adjacent = null)
        {
            try
            {
                if (dgv == null || cols == null || texts == null || cols.Count == 0 || cols.Count != texts.Count)
                    return null;
                if (!GridGroupHeader.TryGetLayout(dgv, out var layout, out var wrapped2)) return null;
                var colToBand = new Dictionary<int, int>();
                // When a column index appears in more than one band, the first band keeps it.
                // Negative entries in a band's column list are ignored.
                for (int b = 0; b < layout.Count; b++)
                    foreach (int c2 in layout[b].Item2)
                        if (c2 >= 0 && !colToBand.ContainsKey(c2)) colToBand[c2] = b;
                var cells = new List<GrpHdrCell>();
                bool anySpan = false;
                int printed = cols.Count;
                int i = 0;
                while (i < printed)
                {
                    int idx = cols[i];
                    if (idx >= 0 && colToBand.TryGetValue(idx, out int b))
                    {
                        // 인쇄상에서도 같은 밴드의 '인접한(번호연속)' 열만 합친다.
                        // 그 밖의 열은 눈에 보이는 화면 배치와 무관하므로 각각 제 단독 칸으로 놓아야
                        // 번호·구분·일자처럼 떨어져 있는 열이 먼 열까지 짓눌러 감싸는 일이 없다.
                        int j = i + 1;
                        // A run grows while the next printed column is a real column, is not a
                        // repeat of the previous index, belongs to the same band, and passes the
                        // optional adjacent test. Only runs of two or more columns become grouped
                        // cells.
                        while (j < printed && cols[j] >= 0 && cols[j] != cols[j - 1]
                               && colToBand.TryGetValue(cols[j], out int b2) && b2 == b
                               && (adjacent == null || adjacent(j))) j++;
                        if (j - i >= 2)
                        {
                            anySpan = true;
                            // The Band value on a cell is the row position, 0 for the top row. The
                            // layout band's index b is used only to pick the title text.
                            cells.Add(new GrpHdrCell { First = i, Last = j - 1, Band = 0, Text = layout[b].Item1 ?? "" });
                            for (int k = i; k < j; k++)
                            {
                                // A column inside a group uses the wrapped text stored for it when
                                // one exists, and falls back to the plain header text otherwise.
                                if (!wrapped2.TryGetValue(cols[k], out var wr) || wr == null) wr = texts[k] ?? "";
                                cells.Add(new GrpHdrCell { First = k, Last = k, Band = 1, Text = wr });
                            }
                            i = j;
                            continue;
                        }
                    }
                    // A column that is ungrouped, or whose run has only one column, becomes a Band
                    // -1 cell covering both header rows. For example, printed indices [3,4,5,9],
                    // where 3 to 5 share a band, give one top cell over positions 0 to 2, three
                    // bottom cells, and a full-height cell at position 3.
                    cells.Add(new GrpHdrCell { First = i, Last = i, Band = -1, Text = texts[i] ?? "" });
                    i++;
                }
                return anySpan ? cells : null;
            }
            catch (Exception ex) { ErrorLogger.Log("GridReportHelper.BuildGroupHeader", ex); return null; }
        }

        // 보고서 인쇄 2단 헤더: DataGridViewColumn 목록 형태. 열이 빈 경우 col은 -1 이다.
        private static List<GrpHdrCell> BuildGroupHeader(DataGridView dgv, IList<DataGridViewColumn> cols)
        {
            // Null entries in the list become index -1 with empty text, which keeps printed
            // positions aligned. They can never join a band, because grouping requires an index of
            // 0 or more.
            if (cols == null) return null;
            var idxs = new List<int>(); var texts = new List<string>();
            foreach (var c in cols) { idxs.Add(c == null ? -1 : c.Index); texts.Add(c == null ? "" : c.HeaderText); }
            return BuildGroupHeader(dgv, idxs, texts, null);
        }

        /// <summary>열 폭 배열에서 각 열의 왼쪽 X(누적) — left 부터 시작.</summary>
        private static float[] XsOf(float[] widths, float left)
        {
            // Produces a running left edge for each column. For example, widths [50, 30, 20] with
            // left 10 give [10, 60, 90].
            var xs = new float[widths.Length];
            float x = left;
            for (int i = 0; i < widths.Length; i++) { xs[i] = x; x += widths[i]; }
            return xs;
        }

        /// <summary>2단 헤더 칸의 영역: Band 0 = 위 줄(First..Last), Band 1 = 아래 줄, Band -1 = 두 줄 전체.</summary>
        private static RectangleF GrpCellRect(GrpHdrCell c, float[] xs, float[] widths, float y, float h)
        {
            // The right edge is the last column's left edge plus its width, so a cell spans
            // everything from First to Last inclusive.
            float x0 = xs[c.First];
            float x1 = xs[c.Last] + widths[c.Last];
            float half = h / 2f;
            if (c.Band == 0) return new RectangleF(x0, y, x1 - x0, half);
            if (c.Band == 1) return new RectangleF(x0, y + half, x1 - x0, h - half);
            return new RectangleF(x0, y, x1 - x0, h);
        }

        /// <summary>엑셀 2단 헤더: row 에 Band 0(묶음 제목), row+1 에 Band 1, Band -1 은 두 행 병합.
        /// cols[k] = 인쇄열 k 의 시트 열 번호, colSnap 이 있으면 칸의 끝 열은 colSnap 에서 읽는다.</summary>
        private static void WriteGroupHeaderXl(ClosedXML.Excel.IXLWorksheet ws, int row, List<GrpHdrCell> cells, IList<int> cols,
            Action<ClosedXML.Excel.IXLRange> style, IList<int> colSnap = null)
        {
            // Each cell's start column is always read from cols. Its end column comes from colSnap
            // when that list is given, and Math.Max keeps the end from falling before the start.
            var ends = colSnap ?? cols;
            foreach (var c in cells)
            {
                int c0 = cols[c.First];
                int c1 = Math.Max(c0, ends[c.Last]);
                // Band 1 uses only row+1, Band 0 uses only row, and Band -1 spans both rows.
                int r0 = c.Band == 1 ? row + 1 : row;
                int r1 = c.Band == 0 ? row : row + 1;
                var rng = ws.Range(r0, c0, r1, c1);
                // Only ranges larger than one cell are merged. The text goes in the range's first
                // cell, and the style callback, when given, is applied to the whole range.
                if (r1 > r0 || c1 > c0) rng.Merge();
                rng.FirstCell().Value = c.Text ?? "";
                style?.Invoke(rng);
            }
        }
    }
}
