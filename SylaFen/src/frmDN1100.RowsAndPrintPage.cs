/*
 * Holds the row shapes that query results are mapped into, a flat dark colour table for tool
 * strips, and the PrintPage handler that draws one statement page per call. Pr_PrintPage lays
 * everything out on a character grid measured from a fixed-width data font. It reads page state
 * from shared fields (_prLines, _prPageIdx, _prTotalPages, _prHdr, _prContentMode, _prDrawForm and
 * the _pr totals), then advances _prPageIdx and sets HasMorePages. Those fields therefore have to
 * be filled, with _prPageIdx reset, before a print job starts. Left8 and FmtQ trim and format grid
 * cells, and frmDN1101 reuses the whole form with a fixed SAUP.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN1100
    {
        private static readonly int[] QtyNavCols = new int[] { 6, 7, 15, 8, 9 };
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        private static readonly Font _miniFont = new Font("굴림", 8f, FontStyle.Regular);
        /// <summary>
        /// Line categories. Pr_PrintPage prints the category column blank when a line equals the
        /// first entry, so only other values appear there.
        /// </summary>
        private static readonly string[] GUBUN_ITEMS = new string[] { "매입", "반품", "샘플", "증정" };

        // Dapper 조회용 행 클래스
        private class LineRow
        {
            public string jpcd { get; set; }
            public string barcode { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public string gubun { get; set; }
            /// <summary>
            /// Numeric columns are nullable so that database NULLs can be mapped into them.
            /// </summary>
            public decimal? cnt { get; set; }
            public decimal? boxqty { get; set; }
            public decimal? eaqty { get; set; }
            public decimal? boxga { get; set; }
            public decimal? eaga { get; set; }
            public decimal? amt { get; set; }
            public decimal? vat { get; set; }
            public decimal? hap { get; set; }
            public string vatgb { get; set; }
            public string memo { get; set; }
        }
        private class HdrRow { public string sacd { get; set; } public string center { get; set; } public string buse { get; set; } public int? chasu { get; set; } }
        private class MemoRow
        {
            public string memo { get; set; }
            public string sys_insert { get; set; }
            public string sanm { get; set; }
            public string sys_update { get; set; }
            public string lstsanm { get; set; }
            public int? ymdseq { get; set; }
        }
        private class PayRow { public decimal? kum { get; set; } public decimal? cash { get; set; } public decimal? card { get; set; } public decimal? bank { get; set; } public decimal? halin { get; set; } }
        private class CustExtraRow
        {
            public string ibgb_030 { get; set; }
            public string vat_030 { get; set; }
            public string buse_030 { get; set; }
            public string sacd_030 { get; set; }
            public string car_030 { get; set; }
            public decimal? hankum_030 { get; set; }
            public string telno1_030 { get; set; }
            public string telno2_030 { get; set; }
            public string faxno_030 { get; set; }
            public string custmg_030 { get; set; }
            public string danwi_030 { get; set; }
        }
        private class AGaRow { public decimal? aeaga { get; set; } public decimal? aboxga { get; set; } }
        private class SpecialPriceRow { public decimal? boxga { get; set; } public decimal? eaga { get; set; } }
        private class JaegoRow { public decimal? ibsu { get; set; } public decimal? junea { get; set; } }

        private class DangaResult
        {
            /// <summary>
            /// Public fields default to 0, so any price left unassigned reads as zero.
            /// </summary>
            public decimal BoxGa, EaGa, IbEaGa, ABoxGa;
        }

        /// <summary>
        /// Paints tool strips through DarkColors; assign it to a ToolStrip's Renderer to use it.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end share one colour so the gradient renders as a flat fill, and
            /// the border matches so no edge line shows.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ---------------------------------------------------------------- PrnDoc-alike Print
        private class PrnHdr
        {
            /// <summary>
            /// Empty-string defaults mean any header field left unset prints nothing.
            /// </summary>
            public string Sangho = "", TaxNo = "", Name = "", Addr = "", Upte = "", Jong = "", Tel = "", CarNm = "", Sanm = "";
        }
        private class PrnLine
        {
            public string Jejo = "", Jpnm = "", Unit = "", Gubun = "";
            public int Seq;
            /// <summary>
            /// Numeric fields default to 0, which FmtQ prints as blank.
            /// </summary>
            public decimal Cnt, BoxQty, EaQty, Ga, Amt, Vat, Hap;
        }

        // 매입거래명세표 A4 출력
        private void Pr_PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            // Fonts are created for each page and disposed at the end of the handler.
            var fData = new Font("굴림체", 9f);
            var fHead = new Font("굴림", 8f);
            var fTitle = new Font("굴림", 16f, FontStyle.Bold);
            var sf = StringFormat.GenericTypographic;

            // Eight characters are measured and the width divided by 8 to reduce rounding error.
            // The column grid assumes the data font is fixed-width; for example, if 8 zeros
            // measure 56 units, charW is 7 and column 118 lies 826 units from the left.
            float charW = g.MeasureString("00000000", fData, 10000, sf).Width / 8f; // 굴림체 9pt 문자폭
            float rowH = fData.GetHeight(g) + 2f;

            const int TOT = 118; // 전체 폭(열)
            float totW = TOT * charW;
            // With a margin width of 900 and totW of 826, left moves in by 37. With a width of 750
            // the difference is negative, Math.Max gives 0, and the grid starts at the margin and
            // runs past its right edge.
            float left = e.MarginBounds.Left + Math.Max(0f, (e.MarginBounds.Width - totW) / 2f) + 0f; // 중앙정렬(폭 초과시 좌정렬)

            float X(int col) { return left + col * charW; }
            // Draws text starting at a column and skips null or empty values.
            void drawL(int col, float y, string txt)
            {
                if (string.IsNullOrEmpty(txt)) return;
                g.DrawString(txt, fData, Brushes.Black, X(col), y, sf);
            }
            // Right-aligns text so that it ends at rightCol by subtracting its measured width.
            void drawR(int rightCol, float y, string txt)
            {
                string s = txt ?? "";
                if (s.Length == 0) return;
                float w = g.MeasureString(s, fData, 10000, sf).Width;
                g.DrawString(s, fData, Brushes.Black, X(rightCol) - w, y, sf);
            }

            float y0 = e.MarginBounds.Top + 0f;

            // 페이지당 10줄
            int from = _prPageIdx * LINES_PER_PAGE;
            // from is page index times LINES_PER_PAGE, so the final page may hold fewer lines. The
            // ruled grid below always has ten rows.
            var pageLines = _prLines.Skip(from).Take(LINES_PER_PAGE).ToList();
            // If _prTotalPages is 0, 0 >= -1 still marks this page as the last.
            bool last = _prPageIdx >= _prTotalPages - 1;

            float head_y = y0;
            // Nine rows are left above the data for the title and party block. totY sits below the
            // ten data rows plus a 0.6-row gap.
            float dataTop = y0 + rowH * 9f; // 데이터 시작 위치
            float rowStep = rowH * 1.6f;    // 데이터 1줄 간격
            float totY = dataTop + rowStep * 10 + rowH * 0.6f; // 합계 금액 줄

            // When false, only the values are drawn; the title, labels, grid and lines are
            // skipped.
            if (_prDrawForm)
            {
                var pen = new Pen(Color.Black, 1.2f);
                var penThin = new Pen(Color.Black, 0.6f);

                string title = "매 입 거 래 명 세 표";
                float tw = g.MeasureString(title, fTitle).Width;
                // Centred on column 59, half of TOT, and placed one row above the top margin.
                g.DrawString(title, fTitle, Brushes.Black, X(59) - tw / 2f, y0 - rowH);

                // 공급자/공급받는자
                g.DrawString("[공급자]", fHead, Brushes.Black, X(4), head_y + rowH * 1.2f);
                g.DrawString(AppGlobals.SaupNm, fHead, Brushes.Black, X(4) + charW * 9f, head_y + rowH * 1.2f);
                g.DrawString("[공급받는자]", fHead, Brushes.Black, X(60), head_y);
                g.DrawString("등록번호", fHead, Brushes.Black, X(74), head_y + rowH * 1.2f);
                g.DrawString("상호", fHead, Brushes.Black, X(62), head_y + rowH * 2.4f);
                g.DrawString("성명", fHead, Brushes.Black, X(94), head_y + rowH * 2.4f);
                g.DrawString("주소", fHead, Brushes.Black, X(62), head_y + rowH * 3.6f);
                g.DrawString("업태", fHead, Brushes.Black, X(64), head_y + rowH * 4.8f);
                g.DrawString("종목", fHead, Brushes.Black, X(88), head_y + rowH * 4.8f);

                // 명세표 헤더
                float gridTop = dataTop - rowH * 1.4f;
                float gridBot = dataTop + rowStep * 10f;
                // The outer frame spans columns 4 to TOT and covers the header band plus the ten
                // data rows.
                g.DrawRectangle(pen, X(4), gridTop, X(TOT) - X(4), gridBot - gridTop);
                float hdY = gridTop + rowH * 0.2f;
                g.DrawString("제조", fHead, Brushes.Black, X(4) + 2f, hdY);
                g.DrawString("품              명", fHead, Brushes.Black, X(15) + 2f, hdY);
                g.DrawString("규격", fHead, Brushes.Black, X(51) + 2f, hdY);
                g.DrawString("입수", fHead, Brushes.Black, X(64), hdY);
                g.DrawString("박스수", fHead, Brushes.Black, X(68), hdY);
                g.DrawString("낱개수", fHead, Brushes.Black, X(77), hdY);
                g.DrawString("단가", fHead, Brushes.Black, X(86), hdY);
                g.DrawString("금액", fHead, Brushes.Black, X(96), hdY);
                g.DrawString("구분", fHead, Brushes.Black, X(107), hdY);
                // 헤더 밑줄, 세로 구분선
                g.DrawLine(pen, X(4), hdY + rowH * 1.2f, X(TOT), hdY + rowH * 1.2f);
                // Separators sit 2 units left of each column start so they do not touch text
                // beginning at that column.
                foreach (int sc in new[] { 15, 51, 64, 68, 77, 86, 96, 107 })
                    g.DrawLine(penThin, X(sc) - 2f, gridTop, X(sc) - 2f, gridBot);
                // 행 구분선
                for (int rr = 1; rr <= 9; rr++)
                {
                    // Nine inner lines divide the grid into ten rows.
                    float my = dataTop + rowStep * rr;
                    g.DrawLine(penThin, X(4), my, X(TOT), my);
                }
                // 합계 항목명
                float subY = totY - rowH;
                float sumY = subY;
                g.DrawString("전미지급", fHead, Brushes.Black, X(2), sumY);
                g.DrawString("매입", fHead, Brushes.Black, X(20), sumY);
                g.DrawString("반품", fHead, Brushes.Black, X(32), sumY);
                g.DrawString("부가세", fHead, Brushes.Black, X(46), sumY);
                g.DrawString("합계", fHead, Brushes.Black, X(59), sumY);
                g.DrawString("지급", fHead, Brushes.Black, X(72), sumY);
                g.DrawString("할인", fHead, Brushes.Black, X(86), sumY);
                g.DrawString("현미지급", fHead, Brushes.Black, X(100), sumY);
                // Pens are created inside this branch, so they are disposed here.
                pen.Dispose(); penThin.Dispose();
            }
            drawL(2, head_y, _prHdr.Sanm);
            // The date comes from the form's year, month and day boxes, followed by _prJunno.
            drawL(18, head_y, string.Format("{0} . {1} . {2}    No.{3}", txtYY.Text, txtMM.Text, txtDD.Text, _prJunno));
            drawL(82, head_y + rowH * 1.2f, _prHdr.TaxNo);
            drawL(70, head_y + rowH * 2.4f, _prHdr.Sangho);
            drawL(102, head_y + rowH * 2.4f, _prHdr.Name);
            drawL(70, head_y + rowH * 3.6f, _prHdr.Addr);
            drawL(72, head_y + rowH * 4.8f, _prHdr.Upte);
            drawL(96, head_y + rowH * 4.8f, _prHdr.Jong);

            // Mode 0 prints price, amount and category per line. Mode 1 prints quantities only but
            // still prints totals. Mode 2 also skips totals.
            bool hasMoney = _prContentMode == 0;
            // On an empty page lim is -1, so no line is drawn.
            for (int k = 0, lim = pageLines.Count - 1; k <= lim; k++)
            {
                var r = pageLines[k];
                // Row k starts at dataTop plus k steps, nudged 0.1 row below the ruled line.
                float ln = dataTop + rowStep * k + rowH * 0.1f;
                // The limits 8, 34 and 11 are narrower than their column spans of 11, 36 and 13,
                // which leaves a gap before the next separator.
                drawL(4, ln, Left8(r.Jejo, 8));
                drawL(15, ln, Left8(r.Jpnm, 34));
                drawL(51, ln, Left8(r.Unit, 11));
                // Quantities are right-aligned to end at columns 68, 73 and 82, and zero values
                // print blank.
                drawR(68, ln, FmtQ(r.Cnt));
                drawR(73, ln, FmtQ(r.BoxQty));
                drawR(82, ln, FmtQ(r.EaQty));
                if (hasMoney)
                {
                    drawR(93, ln, FmtN2(r.Ga));
                    drawR(106, ln, WonInput.Fmt(r.Hap));
                    // The first GUBUN_ITEMS value prints blank, so only other categories are
                    // shown.
                    drawL(107, ln, r.Gubun == "매입" ? "" : r.Gubun); 
                }
            }

            // 마지막 페이지 합계
            if (last && _prContentMode != 2)
            {
                // Totals are drawn only on the final page, and only when the mode is not 2.
                drawR(12, totY, WonInput.Fmt(_prJunAmt));
                drawR(28, totY, WonInput.Fmt(_prBuyHap1));
                drawR(40, totY, WonInput.Fmt(_prBpAmt));
                drawR(56, totY, WonInput.Fmt(_prBuyVat));
                drawR(67, totY, WonInput.Fmt(_prBuyHap));
                drawR(80, totY, WonInput.Fmt(_prIbGum));
                drawR(94, totY, WonInput.Fmt(_prHalin));
                drawR(110, totY, WonInput.Fmt(_prHunAmt));
            }
            // The page label sits 12 characters in from the right edge, one row above the top
            // margin.
            g.DrawString("Page " + (_prPageIdx + 1) + "/" + _prTotalPages, fHead, Brushes.Black, X(TOT) - charW * 12f, y0 - rowH);

            fData.Dispose();
            fHead.Dispose();
            fTitle.Dispose();

            // PrintDocument keeps calling this handler until HasMorePages is false. _prPageIdx
            // must go back to 0 before the next job, or that job starts on a later page.
            _prPageIdx++;
            e.HasMorePages = _prPageIdx < _prTotalPages;
        }

        // 수량 0 이면 공백
        private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // 한글은 2칸, 그 외는 1칸으로 세어 최대 폭까지 자름
        private static string Left8(string s, int maxPoints)
        {
            s = s ?? "";
            int w = 0;
            var sb = new System.Text.StringBuilder();
            foreach (var ch in s)
            {
                // Any character above 0xFF counts as 2 points, not just Hangul. With a limit of 7,
                // "가나다ABC" gives "가나다A", because B would reach 8. Scanning stops at the first
                // character that does not fit.
                int pw = (ch > 0xFF) ? 2 : 1;
                if (w + pw > maxPoints) break;
                sb.Append(ch);
                w += pw;
            }
            return sb.ToString();
        }

        private class CustPrnRow
        {
            public string Sangho { get; set; }
            public string TaxNo { get; set; }
            public string Name { get; set; }
            public string Addr { get; set; }
            public string Upte { get; set; }
            public string Jong { get; set; }
            public string Tel1 { get; set; }
            public string Tel2 { get; set; }
            public string Sacd { get; set; }
            public string CarNm { get; set; }
        }
        /// <summary>
        /// Print-line shape with nullable columns, unlike PrnLine, whose numeric fields are
        /// non-nullable.
        /// </summary>
        private class LinePrnRow
        {
            public int? Seq { get; set; }
            public string Jejo { get; set; }
            public string Jpnm { get; set; }
            public string Unit { get; set; }
            public decimal? Cnt { get; set; }
            public decimal? BoxQty { get; set; }
            public decimal? EaQty { get; set; }
            public decimal? Ga { get; set; }
            public decimal? Amt { get; set; }
            public decimal? Vat { get; set; }
            public decimal? Hap { get; set; }
            public string Gubun { get; set; }
        }
    }
}

namespace SylaFen
{
    public class frmDN1101 : frmDN1100
    {
        /// <summary>
        /// The base frmDN1100 constructor runs before this empty body.
        /// </summary>
        public frmDN1101()
        {
        }

        /// <summary>
        /// Fixes SAUP to a constant code; all other behaviour comes from frmDN1100.
        /// </summary>
        protected override string SAUP => "0001";
    }
}
