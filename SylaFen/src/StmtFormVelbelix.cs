/*
 * Prints sales statements onto a PrintDocument, with two copies of one statement page on each
 * sheet: a blue upper copy and a red lower copy. Attach hooks BeginPrint, which expands every
 * voucher into (voucher, page) entries of 17 item rows each, and PrintPage, which takes one entry
 * per sheet through _idx. DrawCopy can draw the blank form first, then fills in the voucher
 * values. All positions are millimetres from the sheet's top-left, converted by U and shifted by
 * the StmtPrintTune offsets. Company holds the supplier details that are read by code from a
 * database table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 거래명세표 출력기.
    /// 한 페이지에 공급받는자 보관용(위 절반)과 공급자 보관용(아래 절반)을 함께 그린다.
    /// 보관용마다 색과 "(공급받는자 보관용)" / "(공급자 보관용)" 글자를 달리하고, 위치맞춤 값을 적용한다.
    /// </summary>
    public sealed class StmtFormVelbelix
    {
        /// <summary>contentMode 0 이면 단가·금액을 찍고, 2 이면 합계·잔고를 찍지 않는다.</summary>
        public StmtFormVelbelix(List<SaleStmtBatch.Voucher> vouchers, bool drawForm, int contentMode, Company company)
        {
            // A null voucher list becomes empty, so BeginPrint builds no pages and PrintPage stops
            // at once. A null company becomes one with empty strings, so T skips each supplier
            // value.
            _vs = vouchers ?? new List<SaleStmtBatch.Voucher>();
            _draw = drawForm;
            _mode = contentMode;
            _co = company ?? new Company();
        }

        private readonly List<SaleStmtBatch.Voucher> _vs;
        /// <summary>
        /// This is the flattened print sequence, rebuilt in BeginPrint; each entry pairs a voucher
        /// with a zero-based page index inside that voucher.
        /// </summary>
        private readonly List<KeyValuePair<SaleStmtBatch.Voucher, int>> _pages = new List<KeyValuePair<SaleStmtBatch.Voucher, int>>();
        private readonly bool _draw;
        private readonly int _mode;
        private readonly Company _co;
        /// <summary>
        /// Index of the next _pages entry to print. It is reset only in BeginPrint, so each preview
        /// or print run starts again from the first entry.
        /// </summary>
        private int _idx;

        public const int LINES = 17;            // 페이지당 품목 행 수

        public static int PagesOf(SaleStmtBatch.Voucher v)
        {
            // Ceiling division with a floor of one: 0 lines gives 1 page (an empty table), 17
            // gives 1, 18 gives 2 and 35 gives (35+16)/17 = 3.
            return Math.Max(1, (v.Lines.Count + LINES - 1) / LINES);
        }

        public void Attach(PrintDocument doc)
        {
            doc.DefaultPageSettings.Landscape = false;
            doc.BeginPrint += (s, e) =>
            {
                // The list is rebuilt on every BeginPrint, so repeated previews and prints of one
                // document each start from a fresh sequence over the current voucher list.
                _pages.Clear();
                foreach (var v in _vs)
                    for (int p = 0; p < PagesOf(v); p++) _pages.Add(new KeyValuePair<SaleStmtBatch.Voucher, int>(v, p));
                _idx = 0;
            };
            doc.PrintPage += PrintPage;
        }

        #region 좌표(mm)
        /// <summary>
        /// These are horizontal edges in mm. L and R are the outer frame, and MID divides the
        /// recipient block (left) from the supplier block (right).
        /// </summary>
        private const float L = 8.4f, R = 203.9f, MID = 109.8f;
        private const float LBL1 = 12.5f, RLBL = 124.6f, R2LBL = 156.8f, R2VAL = 163.7f;

        // 머리부 행 경계
        private const float H0 = 8.6f, H1 = 14.1f, H2 = 20f, H3 = 25.5f, H4 = 30.9f, H5 = 35.9f;
        // 품명표 y
        private const float IT0 = 39.1f, ROWH = 4.25f;
        /// <summary>
        /// The item rows start here. IT1 + ROWH * 17 = 43.2 + 72.25 = 115.45 = SUM0, so the 17 rows
        /// end exactly at the totals row.
        /// </summary>
        private const float IT1 = 43.2f;                 // 품명표 머리행 밑면
        /// <summary>
        /// SUM0..SUM1 is the totals row, BAL0..BAL1 the balance row and BAL1..NOTE1 the notice row,
        /// all within one copy.
        /// </summary>
        private const float SUM0 = 115.45f, SUM1 = 119.95f, BAL0 = 120.45f, BAL1 = 127.25f, NOTE1 = 134.05f;
        private const float FOOT = 136.05f;
        /// <summary>
        /// DRAW_DY moves the whole sheet down when the form is drawn. COPY_DY is the y offset at
        /// which the lower copy starts.
        /// </summary>
        private const float DRAW_DY = 6.0f, COPY_DY = 147.5f;   // 양식 인쇄 시 하향 / 아래 절반 시작
        #endregion

        /// <summary>페이지마다 공급받는자 절반 → 공급자 절반을 그린다.</summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Guards against an empty sequence, such as no vouchers, and against calls past the
            // end.
            if (_idx >= _pages.Count) { e.HasMorePages = false; return; }
            var key = _pages[_idx];
            Graphics g = e.Graphics;
            // Saving and restoring in finally undoes the translations below even if drawing
            // throws.
            GraphicsState st = g.Save();
            try
            {
                var doc = sender as PrintDocument;
                // On a real printer the Graphics origin sits at the printable area's hard margin.
                // Translating back by that margin makes the mm coordinates measure from the paper
                // edge. A preview already starts at the paper edge, and OriginAtMargins moves the
                // origin elsewhere, so neither is shifted.
                if (doc != null && !doc.PrintController.IsPreview && !doc.OriginAtMargins)
                    g.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                // With the form drawn, everything moves down U(6) ≈ 23.6 hundredths of an inch.
                if (_draw) g.TranslateTransform(0, U(DRAW_DY));
                // One tune object serves both copies on this sheet, so the value offsets match
                // between them, apart from LOW_Y.
                var tn = StmtPrintTune.ForPrint(e, _draw);
                DrawCopy(g, key.Key, key.Value, 0, true, tn);      // 공급받는자 보관용
                // The lower copy starts COPY_DY plus the LOW_Y tune below the upper one; for
                // example, a LOW_Y of 0.5 puts it at 148 mm.
                DrawCopy(g, key.Key, key.Value, COPY_DY + M(tn, "LOW_Y"), false, tn);     // 공급자 보관용
            }
            finally { g.Restore(st); }
            // The index advances only after both copies are drawn. HasMorePages makes the
            // PrintDocument raise PrintPage again for the next entry.
            _idx++;
            e.HasMorePages = _idx < _pages.Count;
        }

        private static float M(StmtPrintTune tn, string key)
        {
            // Tune values are cast to float, so every offset is in millimetres like the layout
            // constants.
            return (float)tn.Get(key);
        }

        /// <summary>
        /// Converts millimetres to hundredths of an inch, 25.4 mm per inch; for example, 25.4 mm
        /// gives 100 and 8.4 mm gives about 33.07.
        /// </summary>
        private static float U(float mm) { return mm * 100f / 25.4f; }
        /// <summary>
        /// CX holds 10 column edges of the item table, giving 9 columns that match the 9 header
        /// labels. BX holds 9 edges of the balance row, giving four label/value pairs.
        /// </summary>
        private static readonly float[] CX = { 8.4f, 12.5f, 61.4f, 79.6f, 90.5f, 102.7f, 119.8f, 144.6f, 165.5f, 203.9f };
        private static readonly float[] BX = { 8.4f, 22.7f, 55.7f, 73.9f, 106.8f, 123.9f, 156.8f, 170.5f, 203.9f };

        private void DrawCopy(Graphics g, SaleStmtBatch.Voucher v, int page, float dy, bool upper, StmtPrintTune tn)
        {
            // fs is the fallback data font. A tune font, when there is one, replaces it for every
            // value cell.
            using (var fs = new Font("굴림체", 9f))
            {
                Font custom = tn.DataFont();    // 수동 지정 폰트(DATA_FONT), 없으면 fs
                Font data = custom ?? fs;
                using (var fBold = new Font("굴림", 10f, FontStyle.Bold))
                using (var fSml = new Font("굴림", 8.5f, FontStyle.Bold))
                using (var fBig = new Font("굴림", 16f, FontStyle.Bold))
                using (var fTxt = new Font("굴림", 9f))
                using (var fThn = new Font("굴림", 7f, FontStyle.Bold))
                {
                    // Blue marks the recipient copy and red the supplier copy, for lines, labels
                    // and footer. Values are drawn in black through TD.
                    Color col = upper ? Color.FromArgb(30, 60, 160) : Color.FromArgb(200, 40, 40);
                    using (var pen = new Pen(col, 1.6f))
                    using (var thin = new Pen(col, 0.6f))
                    using (var br = new SolidBrush(col))
                    {
                        var sLeft = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.Character, FormatFlags = StringFormatFlags.NoWrap };
                        var sCtr = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
                        var sRight = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };

                        // The frame, labels and supplier details are drawn only in form mode.
                        // Otherwise only the values are printed, at the same coordinates.
                        if (_draw)   // 공급 양식
                        {
                            T("거 래 명 세 표", fBig, br, 28f, 1.5f, 80f, 8.2f, sLeft, 0);
                            T(upper ? "(공급받는자 보관용)" : "(공급자 보관용)", fTxt, br, 72f, 2.5f, 110f, 8.2f, sLeft, 0);
                            RectangleF head = Box(L, H0, R, H5);
                            g.DrawRectangle(pen, head.X, head.Y, head.Width, head.Height);
                            VLine(thin, LBL1, H0, H5);
                            VLine(pen, MID, H0, H5);
                            VLine(thin, RLBL, H0, H5);
                            // The left block has no line at H4 because the customer name cell
                            // spans H3..H5. The right block also splits H4 for the e-mail row.
                            foreach (float y in new float[] { H1, H2, H3 })
                                HLine(thin, LBL1, MID, y);
                            foreach (float y in new float[] { H1, H2, H3, H4 })
                                HLine(thin, MID, R, y);
                            // The second label column only spans the name and item-type rows,
                            // H1..H3.
                            VLine(thin, R2LBL, H1, H3);   // 성명/종목 라벨 왼쪽 줄
                            VLine(thin, R2VAL, H1, H3);

                            // 공급받는자 세로라벨
                            T("공", fSml, br, L, H0, LBL1, 15.1f, sCtr, 0);
                            // Each vertical label letter gets its own centred rectangle, stepping
                            // down about 5.5 mm per character.
                            T("급", fSml, br, L, 13.1f, LBL1, H2, sCtr, 0);
                            T("받", fSml, br, L, 19f, LBL1, H3, sCtr, 0);
                            T("는", fSml, br, L, 24.5f, LBL1, H4, sCtr, 0);
                            T("자", fSml, br, L, 29.9f, LBL1, H5, sCtr, 0);
                            T("주소", fSml, br, LBL1, H0, 25f, H1, sLeft, 0.8f);
                            T("전화", fSml, br, LBL1, H1, 25f, H2, sLeft, 0.8f);
                            T("FAX", fSml, br, 61.8f, H1, 70f, H2, sLeft, 0);
                            T("년", fSml, br, 41.4f, H2, 47f, H3, sLeft, 0);
                            T("월", fSml, br, 60.2f, H2, 66f, H3, sLeft, 0);
                            T("일", fSml, br, 80.5f, H2, 86f, H3, sLeft, 0);
                            T("귀하", fBold, br, 98.2f, H3, MID, H5, sLeft, 0);

                            T("사업자번호", fThn, br, MID, H0, RLBL, H1, sCtr, 0);
                            T("상    호", fSml, br, MID, H1, RLBL, H2, sCtr, 0);
                            T("업    태", fSml, br, MID, H2, RLBL, H3, sCtr, 0);
                            T("주    소", fSml, br, MID, H3, RLBL, H4, sCtr, 0);
                            T("E-mail", fSml, br, MID, H4, RLBL, H5, sCtr, 0);

                            T("성명", fThn, br, R2LBL, H1, R2VAL, H2, sCtr, 0);
                            T("종목", fThn, br, R2LBL, H2, R2VAL, H3, sCtr, 0);

                            // 공급자 회사정보 값
                            T(_co.TaxNo, fBold, Brushes.Black, RLBL, H0, R, H1, sCtr, 0.8f);
                            T(_co.Sangho, data, Brushes.Black, RLBL, H1, R2LBL, H2, sCtr, 0.8f);  // 상호/업태
                            T(_co.Name, data, Brushes.Black, R2VAL, H1, R, H2, sCtr, 0.8f);   // 성명/종목 값
                            T(_co.Upte, data, Brushes.Black, RLBL, H2, R2LBL, H3, sCtr, 0.8f);
                            T(_co.Jong, data, Brushes.Black, R2VAL, H2, R, H3, sCtr, 0.8f);
                            T(_co.Addr, data, Brushes.Black, RLBL, H3, R, H4, sCtr, 0.8f);
                            T(_co.Email, data, Brushes.Black, RLBL, H4, R, H5, sCtr, 0.8f);

                            // 품명표 틀
                            RectangleF items = Box(L, IT0, R, SUM1);
                            g.DrawRectangle(pen, items.X, items.Y, items.Width, items.Height);
                            HLine(pen, L, R, IT1);
                            HLine(pen, L, R, SUM0);
                            // Only the inner column lines are drawn here; the outer edges come
                            // from the rectangle above.
                            for (int c = 1; c < CX.Length - 1; c++)
                                VLine(thin, CX[c], IT0, SUM1);
                            // Sixteen inner lines split the table into 17 rows of ROWH each.
                            for (int r = 1; r < LINES; r++)
                                HLine(thin, L, R, IT1 + ROWH * r);
                            string[] heads = { "NO", "품          명", "규 격", "단위", "수량", "단  가", "공급가", "부가세", "비          고" };
                            for (int c = 0; c < heads.Length; c++)
                                T(heads[c], c == 0 ? fThn : fSml, br, CX[c], IT0, CX[c + 1], IT1, sCtr, 0);
                            // The row-number cell is widened 1 mm past each edge of the NO column,
                            // so two-digit numbers fit without trimming.
                            for (int r = 0; r < LINES; r++)
                                T((r + 1).ToString(), fThn, br, CX[0] - 1f, IT1 + ROWH * r, CX[1] + 1f, IT1 + ROWH * (r + 1), sCtr, 0);
                            // The totals label spans columns 1 to 3 (CX[1]..CX[4]), leaving the
                            // amount columns free for the sums.
                            T("합          계", fSml, br, CX[1], SUM0, CX[4], SUM1, sCtr, 0);

                            // 잔고/공지사항 틀
                            RectangleF bal = Box(L, BAL0, R, NOTE1);
                            g.DrawRectangle(pen, bal.X, bal.Y, bal.Width, bal.Height);
                            HLine(thin, L, R, BAL1);
                            for (int c = 1; c < BX.Length - 1; c++)
                                VLine(thin, BX[c], BAL0, BAL1);
                            VLine(thin, BX[1], BAL1, NOTE1);
                            string[] balLabels = { "전 잔 고", "출고금액", "당일입금", "현잔고" };
                            for (int c = 0; c < 4; c++)
                                T(balLabels[c], fSml, br, BX[c * 2], BAL0, BX[c * 2 + 1], BAL1, sCtr, 0);
                            T("공지사항", fSml, br, BX[0], BAL1, BX[1], NOTE1, sCtr, 0);

                            // The footer band, FOOT to 144.05 mm, is drawn only on the upper copy.
                            // It ends before the lower copy starts at COPY_DY.
                            if (upper)   // 바닥글: 계좌 / 상호 / 전화·FAX
                            {
                                T(_co.Bank, fTxt, br, L, FOOT, 80f, 144.05f, sLeft, 0);
                                T(_co.Sangho, fTxt, br, 80f, FOOT, 120f, 144.05f, sCtr, 0);
                                // Each part is included only when it is non-empty. Trim removes
                                // the two-space gap when only one of them is present.
                                T(((_co.Tel.Length > 0 ? "TEL " + _co.Tel : "") + "  " + (_co.Fax.Length > 0 ? "FAX " + _co.Fax : "")).Trim(),
                                    fTxt, br, 120f, FOOT, R, 144.05f, sRight, 0);
                            }
                        }

                        // ─── 전표 값 채움(위치맞춤 값 적용) ───
                        float HDR = M(tn, "HDR_Y"), ITEM = M(tn, "ITEM_Y"), SUMY = M(tn, "SUM_Y"), ROWY = M(tn, "ROWGAP");
                        SaleStmtBatch.Hdr h = v.H;
                        TD(h.Addr, data, 25f, H0, MID, H1, sLeft, HDR, "ADDR", 0.8f);
                        TD(h.Tel1, data, 25f, H1, 61.8f, H2, sLeft, HDR, "TEL", 0.8f);
                        TD(h.Fax, data, 70f, H1, MID, H2, sLeft, HDR, "FAX", 0.8f);
                        string ymd = (v.Ymd ?? "").Trim();
                        // A date is printed only when it is exactly eight characters, split 4/2/2
                        // as year, month and day. Any other length leaves the date cells blank.
                        if (ymd.Length == 8)
                        {
                            TD(ymd.Substring(0, 4), data, 26f, H2, 40.5f, H3, sRight, HDR, "YMD", 0.8f);
                            TD(ymd.Substring(4, 2), data, 48f, H2, 59.5f, H3, sRight, HDR, "YMD", 0.8f);
                            TD(ymd.Substring(6, 2), data, 67f, H2, 79.5f, H3, sRight, HDR, "YMD", 0.8f);
                        }
                        // The voucher number shares the YMD tune keys, so it moves together with
                        // the date cells.
                        TD("No." + v.JunNo, data, 88f, H2, MID, H3, sRight, HDR, "YMD", 0.8f);
                        // A using over null is allowed, so big is created and disposed only when a
                        // tune font exists. The customer name then prints 2 pt larger than that
                        // font.
                        using (Font big = custom != null ? new Font(custom.FontFamily, custom.Size + 2f, custom.Style) : null) // 거래처명은 +2pt
                            TD(h.Sangho, big ?? fBold, 12.5f, H3, 98.2f, H5, sCtr, HDR, "SANGHO", 0.8f);

                        // ─── 품명표 ───
                        bool prnAmt = _mode == 0;
                        var seg = v.Lines.Skip(page * LINES).Take(LINES).ToList();
                        for (int i = 0; i < seg.Count; i++)
                        {
                            var x = seg[i];
                            float jy = IT1 + ROWH * i, ty = jy + ROWH;
                            // The per-row vertical offset grows linearly; for example, ITEM 0.3
                            // and ROWGAP 0.05 give 0.5 mm on row 4.
                            float rowY = ITEM + ROWY * i;  // 행 간격 보정
                            TD(x.Jpnm, data, CX[1], jy, CX[2], ty, sLeft, rowY, "JPNM", 0.8f);
                            TD(x.Unit, data, CX[2], jy, CX[3], ty, sLeft, rowY, "UNIT", 0.8f);
                            TD(x.Danwi, data, CX[3], jy, CX[4], ty, sCtr, rowY, "DANWI", 0.8f);
                            TD(Q(x.TotQty), data, CX[4], jy, CX[5], ty, sRight, rowY, "QTY", 0.8f);
                            if (prnAmt)
                            {
                                TD(N(x.EaGa), data, CX[5], jy, CX[6], ty, sRight, rowY, "GA", 0.8f);
                                TD(N(x.Amt), data, CX[6], jy, CX[7], ty, sRight, rowY, "HAP", 0.8f);
                                TD(N(x.Vat), data, CX[7], jy, CX[8], ty, sRight, rowY, "VAT", 0.8f);
                            }
                            string gb = (x.Gubun ?? "").Trim();
                            // The remark column stays blank for the two ordinary type values and
                            // shows any other trimmed type text.
                            TD(gb == "매출" || gb == "정상" ? "" : gb, data, CX[8], jy, CX[9], ty,
                                sLeft, rowY, "GUBUN", 0.8f);
                        }
                        // Totals and balances go only on a voucher's last page, and not at all in
                        // mode 2. The sums cover all of the voucher's lines, not just this page's
                        // slice.
                        if (page >= PagesOf(v) - 1 && _mode != 2)
                        {
                            TD(N(v.Lines.Sum(x => x.Amt)), data, CX[6], SUM0, CX[7], SUM1, sRight, SUMY, "T_SALE", 0.8f);
                            TD(N(v.Lines.Sum(x => x.Vat)), data, CX[7], SUM0, CX[8], SUM1, sRight, SUMY, "T_VAT", 0.8f);
                            TD(N(v.JunAmt), data, BX[1], BAL0, BX[2], BAL1, sRight, SUMY, "T_JUN", 1.5f);
                            TD(N(v.SlHap), data, BX[3], BAL0, BX[4], BAL1, sRight, SUMY, "T_HAP", 1.5f);
                            TD(N(v.IbGum), data, BX[5], BAL0, BX[6], BAL1, sRight, SUMY, "T_IBGUM", 1.5f);
                            TD(N(v.HunAmt), data, BX[7], BAL0, BX[8], BAL1, sRight, SUMY, "T_HUN", 1.5f);
                        }
                        // The notice is printed on every page and in every content mode.
                        TD(h.Notice, data, BX[1], BAL1, R, NOTE1, sLeft, SUMY, "NOTICE", 1.5f);
                        int nPages = PagesOf(v);
                        if (nPages > 1)
                            TD((page + 1) + "/" + nPages, data, 170f, 2.5f, R, 8f, sRight, 0f, "PAGE", 0f);
                        // The tune font is released here, after the last value cell of this copy.
                        custom?.Dispose();
                    }
                }
            }

            // mm → 1/100인치 영역(dy 만큼 아래로)
            RectangleF Box(float x0, float y0, float x1, float y1)
            { return new RectangleF(U(x0), U(y0 + dy), U(x1 - x0), U(y1 - y0)); }

            // Empty or null text draws nothing, which is what leaves unset fields blank. pad
            // narrows the cell by that many millimetres on both sides; it does not change y.
            void T(string s, Font f, Brush b, float x0, float y0, float x1, float y1, StringFormat sf, float pad = 0.8f)
            {
                if (string.IsNullOrEmpty(s)) return;
                RectangleF rc = Box(x0 + pad, y0, x1 - pad, y1);
                g.DrawString(s, f, b, rc, sf);
            }

            // The captured dy shifts every line into the current copy's half of the sheet.
            void HLine(Pen p, float x0, float x1, float y)
            { g.DrawLine(p, U(x0), U(y + dy), U(x1), U(y + dy)); }

            void VLine(Pen p, float x, float y0, float y1)
            { g.DrawLine(p, U(x), U(y0 + dy), U(x), U(y1 + dy)); }

            // 값 칸: 숨김 토글 + 전체/항목별 위치맞춤(ALL_X/Y, key_X/Y) 적용, 검정 글자
            void TD(string s, Font f, float x0, float y0, float x1, float y1, StringFormat sf, float area, string key = null, float pad = 0.8f)
            {
                // Hidden keys and empty values are skipped. x is shifted by ALL_X plus key_X, and
                // y by ALL_Y plus the area offset plus key_Y; for example, ALL_X 0.5 and JPNM_X
                // -0.2 move an item name 0.3 mm right.
                if (string.IsNullOrEmpty(s) || tn.Off(key)) return;
                float l = M(tn, "ALL_X") + (key == null ? 0f : M(tn, key + "_X"));
                float u = M(tn, "ALL_Y") + area + (key == null ? 0f : M(tn, key + "_Y"));
                T(s, f, Brushes.Black, x0 + l, y0 + u, x1 + l, y1 + u, sf, pad);
            }
        }

        #region 좌표 유틸
        /// <summary>금액: 0이면 빈칸.</summary>
        private static string N(decimal v) { return v == 0 ? "" : v.ToString("#,##0"); }
        /// <summary>수량: 소수 2자리까지, 0이면 빈칸.</summary>
        private static string Q(decimal v) { return v == 0 ? "" : v.ToString("#,##0.##"); }
        #endregion

        #region 공급양식 회사정보
        /// <summary>
        /// Supplier details used by the form and footer. Every field starts as an empty string, so
        /// a failed load still prints without null checks.
        /// </summary>
        public sealed class Company
        {
            /// <summary>table 에서 code 의 등록번호/상호/대표자/업태/종목/주소/이메일/전화/FAX/계좌를 읽는다. 실패하면 빈 값.</summary>
            public static Company Load(IDbConnection cn, string table, string code)
            {
                var c = new Company();
                // The table name is placed straight into the SQL text, so it must match word
                // characters, dots and brackets only. Any other name returns the empty company
                // without a query.
                if (string.IsNullOrEmpty(table) || !Regex.IsMatch(table, @"^[\w\.\[\]]+$")) return c;
                try
                {
                    string sql = "SELECT taxno_000, sangho_000, name_000, upte_000, jong_000, "
                        + "addr1_000, addr2_000, email_000, telno1_000, faxno_000, bankno_000 "
                        + "FROM " + table + " WHERE code_000=@C";
                    // The code is bound as the parameter @C. Only the first matching row is read,
                    // and no match returns the empty company.
                    dynamic r = cn.QueryFirstOrDefault(sql, new { C = code });
                    if (r == null) return c;
                    c.TaxNo = S(r.taxno_000); c.Sangho = S(r.sangho_000);
                    c.Name = S(r.name_000); c.Upte = S(r.upte_000); c.Jong = S(r.jong_000);
                    c.Addr = (S(r.addr1_000) + " " + S(r.addr2_000)).Trim();
                    c.Email = S(r.email_000); c.Tel = S(r.telno1_000);
                    c.Fax = S(r.faxno_000); c.Bank = S(r.bankno_000);
                }
                catch (Exception ex) { ErrorLogger.Log("StmtFormVelbelix.Company.Load", ex); }
                // After a logged failure, whatever fields were set before the exception are
                // returned.
                return c;
            }
            /// <summary>
            /// Null and database-null values both become empty strings, and all other values are
            /// trimmed text.
            /// </summary>
            private static string S(object o) => Convert.ToString(o)?.Trim() ?? "";
            public string TaxNo = "", Sangho = "", Name = "", Upte = "", Jong = "";
            public string Addr = "", Email = "", Tel = "", Fax = "", Bank = "";
        }
        #endregion
    }
}
