/*
 * Prints sales statements on portrait A5 paper, either drawing the whole blue form with its data
 * or placing only the data onto pre-printed sheets. Attach sets the paper size and hooks the print
 * events. BeginPrint expands every voucher into one entry per page of up to 25 item lines, and
 * each PrintPage call draws the next entry and advances a shared cursor until the list runs out.
 * Draw lays everything out in millimetres against fixed coordinate tables, picking one of two
 * table sets by the draw-form flag, and converts to hundredths of an inch only when drawing.
 * Totals and balances appear only on a voucher's last page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using static SylaFen.SaleStmtBatch;

namespace SylaFen;

/// <summary>
/// 거래명세서 A5 세로(148×210mm) 양식 — 양식+내용 인쇄 또는 내용만 인쇄.
/// </summary>
public sealed class StmtFormA5
{
    /// <summary>
    /// Item rows per page; PagesOf splits a voucher's lines into blocks of this size, and both the
    /// shaded grid and the item area height derive from it.
    /// </summary>
    public const int LINES = 25;

    private readonly List<Voucher> _vs;
    private readonly bool _draw;    // 양식+내용 (false=내용만)
    /// <summary>
    /// Mode 0 prints unit price and amount on each line; any other value leaves those columns
    /// blank, and 2 also suppresses the total and balance figures on the last page.
    /// </summary>
    private readonly int _mode;     // 0=단가·금액 출력, 2=합계·잔액 미출력
    private readonly StmtFormVelbelix.Company _co;
    /// <summary>
    /// Cursor into _pages; BeginPrint resets it and each printed page advances it by one.
    /// </summary>
    private int _idx;
    /// <summary>
    /// Flat print order of (voucher, zero-based page within that voucher) pairs built at
    /// BeginPrint, so one voucher may occupy several consecutive sheets.
    /// </summary>
    private readonly List<KeyValuePair<Voucher, int>> _pages = new List<KeyValuePair<Voucher, int>>();

    public StmtFormA5(List<Voucher> vouchers, bool drawForm, int contentMode, StmtFormVelbelix.Company? company)
    {
        // A null voucher list prints nothing, and a null company prints blank supplier fields.
        _vs = vouchers ?? new List<Voucher>();
        _draw = drawForm; _mode = contentMode; _co = company ?? new StmtFormVelbelix.Company();
    }

    /// <summary>
    /// Ceiling division with a floor of one: 0 lines gives 1 page, 25 gives 1, and 26 gives
    /// (26+24)/25 = 2.
    /// </summary>
    public static int PagesOf(Voucher v) => Math.Max(1, (v.Lines.Count + LINES - 1) / LINES);

    public static void SetA5(PrintDocument doc)
    {
        PaperSize? p = null;
        // Prefers the printer's own A5 entry; any failure while reading the printer's sizes is
        // swallowed so the fallback below applies.
        try { foreach (PaperSize x in doc.PrinterSettings.PaperSizes) if (x.Kind == PaperKind.A5) { p = x; break; } } catch { }
        // 583 by 827 hundredths of an inch is about 148 by 210 mm.
        doc.DefaultPageSettings.PaperSize = p ?? new PaperSize("A5", 583, 827);
        doc.DefaultPageSettings.Landscape = false;
        // Zero margins, because all layout coordinates are measured from the paper edge.
        doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
    }

    public void Attach(PrintDocument doc)
    {
        SetA5(doc);
        // Rebuilding the page list at each print start lets the same document be previewed and
        // then printed again from the first page. Example: vouchers with 30 and 10 lines give
        // (first,0), (first,1), (second,0).
        doc.BeginPrint += (s, e) =>
        {
            _pages.Clear();
            foreach (Voucher v in _vs)
                for (int pp = 0; pp < PagesOf(v); pp++) _pages.Add(new KeyValuePair<Voucher, int>(v, pp));
            _idx = 0;
        };
        doc.PrintPage += PrintPage;
    }

    /// <summary>mm → 1/100inch.</summary>
    private static float U(float mm) => mm * 100f / 25.4f;

    private void PrintPage(object? sender, PrintPageEventArgs e)
    {
        // Guards an empty page list, such as when there are no vouchers, so nothing is drawn and
        // printing stops.
        if (_idx >= _pages.Count) { e.HasMorePages = false; return; }
        var kv = _pages[_idx];
        Graphics g = e.Graphics;
        // The graphics state is saved and restored so the margin shift and text hint set below do
        // not carry over to the next page.
        GraphicsState gst = g.Save();
        try
        {
            // On a real printer with OriginAtMargins off, the graphics origin sits at the corner
            // of the printable area; shifting back by the hard margins puts millimetre zero at the
            // paper edge. Preview already draws from the paper edge, so it is left alone.
            if (sender is PrintDocument doc && !doc.PrintController.IsPreview && !doc.OriginAtMargins)
                g.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Draw(g, kv.Key, kv.Value);
        }
        finally { g.Restore(gst); }
        _idx++;
        e.HasMorePages = _idx < _pages.Count;
    }

    private const float BY0 = 19.1f, BY1 = 23.9f, BY2 = 28.6f, BY3 = 33.4f, BY4 = 38.2f;
    /// <summary>
    /// Left edges of the recipient and supplier boxes, and the table's left and right edges, in
    /// millimetres.
    /// </summary>
    private const float LBV = 6.1f, RBV = 75.6f, TL = 6.1f, TR = 142.5f;
    /// <summary>
    /// With 25 rows of 4.764 mm, the content-only item area runs from 57.5 to 57.5 + 119.1 = 176.6,
    /// which is ITEND.
    /// </summary>
    private const float SUMY0 = 43.4f, SUMY1 = 51.4f, HDY1 = 57.5f, ROWH = 4.764f, ITEND = 176.6f;
    private const float BAL1 = 186.1f, BAL2 = 195.3f, NLX = 24.1f;

    private void Draw(Graphics g, Voucher v, int page)
    {
        // Declared outside the using block so the local functions can share it; the outer finally
        // disposes it.
        var fData = new Font("굴림체", 8.5f);
        try
        {
        using var fTitle = new Font("굴림", 10, FontStyle.Bold);
        using var fNote = new Font("굴림", 8);
        using var fSm = new Font("굴림", 7);
        using var fXs = new Font("굴림", 6.5f);
        using var fBig = new Font("굴림", 15, FontStyle.Bold);
        var green = Color.FromArgb(20, 140, 210);
        using var pBoxT = new Pen(green, 1.2f);
        using var pBox = new Pen(green, 0.5f);
        using var bTxt = new SolidBrush(green);
        using var bGrid = new SolidBrush(Color.FromArgb(215, 235, 248));
        var sfL = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.Character, FormatFlags = StringFormatFlags.NoWrap };
        var sfC = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
        var sfR = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };

        // Every layout table is chosen by the form flag, because drawn forms and pre-printed
        // sheets place columns and party boxes differently.
        var X = _draw ? CXD : CX;
        var by = _draw ? BYD : BYP;
        var LBv = _draw ? LBD : LB; var RBv = _draw ? RBD : RB;
        float SY0 = _draw ? SUMY0 : SUMY1;
        float HY1 = _draw ? 49.5f : HDY1;
        // Bottom of the item area; with the form drawn this is 49.5 + 4.764 × 25 = 168.6 mm.
        float ITv = HY1 + ROWH * LINES;
        // The total-amount line sits below the items when the form is drawn, and above the column
        // header band otherwise.
        float balY = _draw ? ITv : SUMY0;
        float tailY = _draw ? ITEND : SUMY1;

        if (_draw)
        {
            DrawText("거 래 명 세 서", fBig, bTxt, 6.1f, 2.5f, TR, 2.5f + 7, sfC, 0);
            // The same box is drawn twice, first for the recipient on the left and then for the
            // supplier on the right, each with its own column table.
            foreach (var gr in new[] { (LBX: LBV, LBv: LBv, note: "공급받는자"), (LBX: RBV, LBv: RBv, note: "공급자") })
            {
                Box(pBoxT, gr.LBX, by[0], gr.LBv[4], by[5]);
                VLine(pBox, gr.LBv[0], by[0], by[5]);
                VLine(pBox, gr.LBv[1], by[0], by[5]);
                for (int r = 1; r <= 4; r++) HLine(pBox, gr.LBv[0], gr.LBv[4], by[r]);
                // Only rows 1, 3 and 4 hold a second label/value pair, so only they get the extra
                // inner column lines.
                foreach (int cx in new[] { 1, 3, 4 }) { VLine(pBox, gr.LBv[2], by[cx], by[cx + 1]); VLine(pBox, gr.LBv[3], by[cx], by[cx + 1]); }
                // Spreads the vertical side label one character per slot: a three-character label
                // over the 24 mm box height gives 8 mm per character.
                float ww = (by[5] - by[0]) / gr.note.Length;
                for (int i = 0; i < gr.note.Length; i++) DrawText(gr.note[i].ToString(), fSm, bTxt, gr.LBX, by[0] + ww * i, gr.LBv[0], by[0] + ww * (i + 1), sfC, 0);
                DrawText("사업자번호", fSm, bTxt, gr.LBv[0], by[0], gr.LBv[1], by[1], sfC, 0);
                DrawText("상    호", fSm, bTxt, gr.LBv[0], by[1], gr.LBv[1], by[2], sfC, 0);
                DrawText("주    소", fSm, bTxt, gr.LBv[0], by[2], gr.LBv[1], by[3], sfC, 0);
                DrawText("업    태", fSm, bTxt, gr.LBv[0], by[3], gr.LBv[1], by[4], sfC, 0);
                DrawText("전    화", fSm, bTxt, gr.LBv[0], by[4], gr.LBv[1], by[5], sfC, 0);
                DrawText("성명", fSm, bTxt, gr.LBv[2], by[1], gr.LBv[3], by[2], sfC, 0);
                DrawText("종목", fSm, bTxt, gr.LBv[2], by[3], gr.LBv[3], by[4], sfC, 0);
                DrawText("팩스", fSm, bTxt, gr.LBv[2], by[4], gr.LBv[3], by[5], sfC, 0);
            }
            // Shades every other row, r = 0, 2, ..., 24, which gives 13 bands.
            for (int r = 0; r < LINES; r += 2)
            {
                var re = Rect(TL, HY1 + ROWH * r, TR, HY1 + ROWH * (r + 1));
                g.FillRectangle(bGrid, re);
            }
            Box(pBoxT, TL, SUMY0, TR, ITEND);
            HLine(pBox, TL, TR, HY1);
            HLine(pBox, 6.1f, TR, ITv);
            // Draws interior column lines only; the first and last entries of X are the box's own
            // edges.
            for (int cx = 1; cx < X.Length - 1; cx++)
                VLine(pBox, X[cx], SY0, ITv);
            DrawText("합계금액 ₩", fTitle, bTxt, 29.3f, balY, 60f, tailY, sfL, 0);
            var hd2 = new[] { "품   목  /  규   격", "단 위", "수   량", "단   가", "금      액" };
            for (int cx = 0; cx < hd2.Length; cx++)
            DrawText(hd2[cx], fNote, bTxt, X[cx], SY0, X[cx + 1], HY1, sfC, 0);
            Box(pBoxT, 6.1f, BYB[0], TR, BYB[3]);
            HLine(pBox, 6.1f, TR, BYB[1]); HLine(pBox, 6.1f, TR, BYB[2]);
            for (int cx = 1; cx < B1X.Length - 1; cx++) VLine(pBox, B1X[cx], BYB[0], BYB[1]);
            VLine(pBox, NLX, BYB[1], BYB[3]);
            DrawText("전 잔 액", fNote, bTxt, B1X[0], BYB[0], B1X[1], BYB[1], sfC, 0);
            DrawText("매 출 액", fNote, bTxt, B1X[2], BYB[0], B1X[3], BYB[1], sfC, 0);
            DrawText("입    금", fNote, bTxt, B1X[4], BYB[0], B1X[5], BYB[1], sfC, 0);
            DrawText("현 잔 액", fNote, bTxt, B1X[6], BYB[0], B1X[7], BYB[1], sfC, 0);
            DrawText("공지사항 1", fNote, bTxt, 6.1f, BYB[1], NLX, BYB[2], sfC, 0);
            DrawText("공지사항 2", fNote, bTxt, 6.1f, BYB[2], NLX, BYB[3], sfC, 0);
            string sDate = (v.Ymd ?? "").Trim();
            // Dates are expected as eight digits, year then month then day; any other length
            // prints no date.
            if (sDate.Length == 8)
                DrawText($"(거래일 : {sDate.Substring(0, 4)}년 {sDate.Substring(4, 2)}월 {sDate.Substring(6, 2)}일)", fNote, Brushes.Black, 6.1f, 9.5f, TR, 14.2f, sfC, 0);
        }
        else
        {
            string ymd = (v.Ymd ?? "").Trim();
            if (ymd.Length == 8)
            {
                DrawText(ymd.Substring(0, 4), fData, Brushes.Black, 80f, 10f, 94.5f, 15.5f, sfR);
                DrawText(ymd.Substring(4, 2), fData, Brushes.Black, 99f, 10f, 105.7f, 15.5f, sfR);
                DrawText(ymd.Substring(6, 2), fData, Brushes.Black, 110f, 10f, 117f, 15.5f, sfR);
            }
            DrawText("No." + v.JunNo, fData, Brushes.Black, 121f, 10f, TR, 15.5f, sfR);
        }

        var h = v.H;
        // Recipient details come from the voucher header, supplier details from the company passed
        // to the constructor.
        Party(LBv, h.TaxNo, h.Sangho, h.Name, h.Addr, h.Upte, h.Jong, h.Tel1, h.Fax);
        Party(RBv, _co.TaxNo, _co.Sangho, _co.Name, _co.Addr, _co.Upte, _co.Jong, _co.Tel, _co.Fax);

        bool priceTotals = _mode == 0;
        // Pages are zero-based, so the last page of a two-page voucher is page 1.
        bool lastPage = page >= PagesOf(v) - 1;

        if (lastPage && _mode != 2) DrawText(N(v.SlHap), fTitle, Brushes.Black, 60f, balY, TR, tailY, sfR, 3f);
        // Takes this page's block of up to 25 lines; row k is placed at HY1 + k × ROWH.
        var lines = v.Lines.Skip(page * LINES).Take(LINES).ToList();
        for (int k = 0; k < lines.Count; k++)
        {
            var L = lines[k];
            float yy0 = HY1 + ROWH * k, yy1 = yy0 + ROWH;
            string gubun = (L.Gubun ?? "").Trim();
            string nm = (L.Jpnm + (L.Unit.Length > 0 ? " " + L.Unit : "")).Trim();
            // Any line kind other than empty or the two ordinary kinds is shown as a bracketed
            // prefix on the item name.
            if (gubun.Length > 0 && gubun != "매출" && gubun != "정상") nm = "[" + gubun + "] " + nm;
            DrawText(nm, fData, Brushes.Black, X[0], yy0, X[1], yy1, sfL);
            DrawText(L.Danwi, fData, Brushes.Black, X[1], yy0, X[2], yy1, sfC);
            DrawText(Q(L.TotQty), fData, Brushes.Black, X[2], yy0, X[3], yy1, sfR);
            if (priceTotals)
            {
                DrawText(N(L.EaGa), fData, Brushes.Black, X[3], yy0, X[4], yy1, sfR);
                DrawText(N(L.Hap), fData, Brushes.Black, X[4], yy0, X[5], yy1, sfR);
            }
        }

        if (lastPage && _mode != 2)
        {
            if (_draw)
            {
                // The four balance figures go into the value cells that alternate with the label
                // cells in B1X.
                DrawText(N(v.JunAmt), fData, Brushes.Black, B1X[1], BYB[0], B1X[2], BYB[1], sfR, 1.5f);
                DrawText(N(v.SlHap), fData, Brushes.Black, B1X[3], BYB[0], B1X[4], BYB[1], sfR, 1.5f);
                DrawText(N(v.IbGum), fData, Brushes.Black, B1X[5], BYB[0], B1X[6], BYB[1], sfR, 1.5f);
                DrawText(N(v.HunAmt), fData, Brushes.Black, B1X[7], BYB[0], B1X[8], BYB[1], sfR, 1.5f);
            }
            else
            {
                // Without the form, the balances land in the BX columns of the pre-printed strip
                // below the items, and the current balance goes on the next strip in the NX
                // columns.
                DrawText(N(v.JunAmt), fData, Brushes.Black, BX[1], ITEND, BX[2], BAL1, sfR, 1.5f);
                DrawText(N(v.SlHap), fData, Brushes.Black, BX[3], ITEND, BX[4], BAL1, sfR, 1.5f);
                DrawText(N(v.IbGum), fData, Brushes.Black, BX[5], ITEND, BX[6], BAL1, sfR, 1.5f);
                DrawText(N(v.HunAmt), fData, Brushes.Black, NX[3], BAL1, NX[4], BAL2, sfR, 1.5f);
            }
        }
        if (_draw)
        {
            DrawText(h.Notice, fData, Brushes.Black, NLX, BYB[1], TR, BYB[2], sfL, 1.5f);
            DrawText(_co.Bank, fData, Brushes.Black, NLX, BYB[2], TR, BYB[3], sfL, 1.5f);
        }
        else
        {
            DrawText(h.Notice, fData, Brushes.Black, NX[1], BAL1, NX[2], BAL2, sfL, 1.5f);
        }

        int tp = PagesOf(v);
        // A page counter such as 2/3 appears only for vouchers spanning several pages.
        if (tp > 1) DrawText($"{page + 1}/{tp}", fSm, Brushes.Black, 120f, 2f, TR, 6f, sfR, 0);

        static RectangleF Rect(float x0, float y0, float x1, float y1)
            => new RectangleF(U(x0), U(y0), U(x1 - x0), U(y1 - y0));
        // Pad insets the text horizontally only; null or empty text, including zero amounts turned
        // blank by N, draws nothing.
        void DrawText(string s, Font f, Brush b, float x0, float y0, float x1, float y1, StringFormat sf, float pad = 0.8f) { if (string.IsNullOrEmpty(s)) return; g.DrawString(s, f, b, Rect(x0 + pad, y0, x1 - pad, y1), sf); }
        void HLine(Pen p, float x0, float x1, float y) => g.DrawLine(p, U(x0), U(y), U(x1), U(y));
        void VLine(Pen p, float x, float y0, float y1) => g.DrawLine(p, U(x), U(y0), U(x), U(y1));
        void Box(Pen p, float x0, float y0, float x1, float y1) { var r = Rect(x0, y0, x1, y1); g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height); }

        void Party(float[] b, string taxno, string sangho, string name, string addr, string upte, string jong, string tel, string fax)
        {
            DrawText(taxno, fData, Brushes.Black, b[1], by[0], b[4], by[1], sfL);
            // Long company names get a smaller font. With the form drawn, 7 or 8 characters use 7
            // pt and more than 8 use 6.5 pt; without it, only names over 8 characters drop to 7
            // pt.
            DrawText(sangho, _draw ? ((sangho ?? "").Length > 8 ? fXs : (sangho ?? "").Length > 6 ? fSm : fData) : ((sangho ?? "").Length > 8 ? fSm : fData), Brushes.Black, b[1], by[1], b[2], by[2], sfL);
            DrawText(name, fData, Brushes.Black, b[3], by[1], b[4], by[2], sfL);
            DrawText(addr, fSm, Brushes.Black, b[1], by[2], b[4], by[3], sfL);
            DrawText(upte, fData, Brushes.Black, b[1], by[3], b[2], by[4], sfL);
            var fJong = !_draw || (jong ?? "").Length <= 4 ? fData : fXs;
            DrawText(jong, fJong, Brushes.Black, b[3], by[3], b[4], by[4], sfL, _draw ? 0.5f : 0.8f);
            // Phone and fax are drawn only on the full form; the pre-printed row table has five
            // entries, so by[5] exists only in the drawn-form table.
            if (_draw)
            {
                DrawText(tel, fXs, Brushes.Black, b[1], by[4], b[2], by[5], sfL, 0.5f);
                DrawText(fax, fXs, Brushes.Black, b[3], by[4], b[4], by[5], sfL, 0.5f);
            }
        }
        }
        finally { fData.Dispose(); }
    }

    /// <summary>
    /// Zero formats as an empty string, so blank amounts are skipped rather than printed as 0;
    /// 1234567 gives 1,234,567.
    /// </summary>
    private static string N(decimal v) => v != 0 ? v.ToString("#,##0") : "";
    /// <summary>
    /// Quantities keep up to two decimals: 1.5 gives 1.5, and 1234 gives 1,234.
    /// </summary>
    private static string Q(decimal v) => v != 0 ? v.ToString("#,##0.##") : "";

    /// <summary>
    /// Row boundaries and left and right party-box columns for pre-printed sheets, in millimetres;
    /// the drawn-form versions follow.
    /// </summary>
    private static readonly float[] BYP = { 19.1f, 23.9f, 28.6f, 33.4f, 38.2f }, LB = { 6.6f, 18.2f, 40.7f, 50f, 72.7f }, RB = { 77.1f, 88.6f, 111.1f, 120.5f, 142.7f };
    private static readonly float[] BYD = { 15f, 19.8f, 24.6f, 29.4f, 34.2f, 39f }, LBD = { 11.1f, 26.6f, 47.5f, 53.5f, 73f }, RBD = { 80.6f, 96.1f, 117f, 123f, 142.5f };
    private static readonly float[] CX  = { TL, 71.1f, 81.4f, 100.2f, 119.3f, TR }, CXD = { TL, 80, 90.3f, 102.3f, 119.3f, TR };
    private static readonly float[] BX = { TL, 23.6f, 51.6f, 69.1f, 97.1f, 115f, TR };
    private static readonly float[] NX = { TL, 23.6f, 85.2f, 103.6f, TR };
    /// <summary>
    /// Bottom strip rows: the balance row, then two notice rows, starting where the item area ends.
    /// </summary>
    private static readonly float[] BYB = { ITEND, 183, 189.4f, 195.8f };
    private static readonly float[] B1X = { 6.1f, 19.1f, 40.2f, 53.2f, 74.3f, 87.3f, 108.4f, 121.4f, 142.5f };
}
