using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// frmDN2100 — 글꼴, 견적 명세 조회 행(WJ260), 견적서 인쇄 페이지(Quote_PrintPage).
    /// </summary>
    public partial class frmDN2100
    {
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>견적 명세 한 줄 (WJ260 + WJ020), ProSearch 의 조회 열 그대로.</summary>
        private sealed class QuoteRow
        {
            public string? jpcd_260 { get; set; }
            public string? eabarcode_020 { get; set; }
            public string? jpnm_020 { get; set; }
            public string? unit_020 { get; set; }
            public string? danwi_020 { get; set; }
            public string? gubun_260 { get; set; }
            public string? danwi_260 { get; set; }
            public decimal? cnt_260 { get; set; }
            public decimal? boxqty_260 { get; set; }
            public decimal? eaqty_260 { get; set; }
            public decimal? totqty_260 { get; set; }
            public decimal? slboxga_260 { get; set; }
            public decimal? sleaga_260 { get; set; }
            public decimal? amt_260 { get; set; }
            public decimal? vat_260 { get; set; }
            public decimal? hap_260 { get; set; }
            public string? vatgb_260 { get; set; }
            public string? memo_260 { get; set; }
        }

        /// <summary>
        /// 견적서 한 페이지: 제목, 견적일·견적처, 공급자, 보이는 열(QuoteCols)의 품목 QUOTE_LINES_PER_PAGE 줄,
        /// 마지막 페이지에 합계(공급가/부가세/합계), 아래에 페이지 번호.
        /// </summary>
        private void Quote_PrintPage(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            var cols = QuoteCols().Where(c => c.Vis).ToList();
            // Width is the margin width scaled by _qScale; all columns and centred text use this
            // scaled width.
            float left = e.MarginBounds.Left, top = e.MarginBounds.Top, width = e.MarginBounds.Width * _qScale;
            double wsum = cols.Sum(c => c.W);
            using var fTitle = new Font("굴림", 18f, FontStyle.Bold);
            using var fText = new Font("굴림", 9f);
            using var fBold = new Font("굴림", 9f, FontStyle.Bold);
            using var pen = new Pen(Color.Black, 0.8f);
            var right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
            var lft = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.Character, FormatFlags = StringFormatFlags.NoWrap };
            var ctr = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

            g.DrawString("견  적  서", fTitle, Brushes.Black, new RectangleF(left, top, width, 40f), ctr);
            float y = top + 48f;
            g.DrawString("견적일 : " + _qDateStr, fText, Brushes.Black, left, y);
            g.DrawString("견적처 : " + _qCustNm + " 귀하", fBold, Brushes.Black, left, y + 18f);
            var s = _qSup ?? new QuoteSup();
            float sx = left + width / 2f;
            g.DrawString("등록번호 : " + s.TaxNo, fText, Brushes.Black, sx, y);
            g.DrawString("상호 : " + s.Sangho + "   대표 : " + s.Name, fText, Brushes.Black, sx, y + 16f);
            g.DrawString("주소 : " + s.Addr, fText, Brushes.Black, sx, y + 32f);
            g.DrawString("업태 : " + s.Upte + "   종목 : " + s.Jong, fText, Brushes.Black, sx, y + 48f);
            g.DrawString("전화 : " + s.Tel + "   팩스 : " + s.Fax, fText, Brushes.Black, sx, y + 64f);
            y += 90f;

            const float rowH = 20f;
            float x = left;
            var colX = new List<(QCol c, float x, float w)>();
            // Column widths are proportional to W, e.g. W of 1, 2 and 1 on a 600-unit width give
            // 150, 300 and 150.
            foreach (var c in cols) { float w = (float)(width * c.W / wsum); colX.Add((c, x, w)); x += w; }
            foreach (var (c, cx, w) in colX)
            {
                var r = new RectangleF(cx, y, w, rowH);
                g.FillRectangle(Brushes.Gainsboro, r);
                g.DrawRectangle(pen, cx, y, w, rowH);
                g.DrawString(c.Name, fBold, Brushes.Black, r, ctr);
            }
            y += rowH;
            int start = _qPageIdx * QUOTE_LINES_PER_PAGE;
            foreach (var l in (_qLines ?? new List<QuoteLine>()).Skip(start).Take(QUOTE_LINES_PER_PAGE))
            {
                foreach (var (c, cx, w) in colX)
                {
                    object v = QVal(c, l);
                    // Decimals go through FmtN. Anything else goes through Convert.ToString, and
                    // null prints as "".
                    string t = v is decimal d ? FmtN(d) : Convert.ToString(v) ?? "";
                    g.DrawRectangle(pen, cx, y, w, rowH);
                    g.DrawString(t, fText, Brushes.Black, new RectangleF(cx + 2f, y, w - 4f, rowH), c.Num ? right : lft);
                }
                y += rowH;
            }
            // The total line appears only on the last page. When _qTotalPages is 0 or 1, the first
            // page is already the last, and the page counter still shows at least 1.
            bool last = _qPageIdx >= _qTotalPages - 1;
            if (last)
            {
                y += 6f;
                string tot = "공급가 : " + FmtN(_qTotAmt) + "    부가세 : " + FmtN(_qTotVat) + "    합계 : " + FmtN(_qTotHap);
                g.DrawString(tot, fBold, Brushes.Black, new RectangleF(left, y, width, rowH), right);
            }
            g.DrawString($"{_qPageIdx + 1} / {Math.Max(1, _qTotalPages)}", fText, Brushes.Black,
                new RectangleF(left, e.MarginBounds.Bottom - rowH, width, rowH), ctr);
            // Advanced before HasMorePages is set, so the next call draws the following slice.
            _qPageIdx++;
            e.HasMorePages = !last;
        }
    }
}
