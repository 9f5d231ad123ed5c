/*
 * Draws one page of the purchase order each time the print engine raises PrintPage, then advances
 * _oPageIdx and sets HasMorePages, so repeated calls walk through _oLines page by page. Positions
 * are written in points and converted through local helpers that scale, offset and horizontally
 * center them. The layout comes from OrderLayout and the columns from OrderCols; the supplier
 * block reads _oCo. Totals over every line appear only on the last page. The nested types hold
 * column definitions, Dapper result rows, order data and toolstrip colors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32.SafeHandles;
using ClosedXML.Excel;
using ExcelDataReader;


namespace SylaFen
{
    public partial class frmDN1150 : Form
    {

        // ============================================================
        // 발주서 인쇄
        // ============================================================

        private void Order_PrintPage(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // Typographic format measures and draws without extra padding, so the widths DC and DR
            // subtract give true centering and right alignment.
            var sf = StringFormat.GenericTypographic;

            // ── 폰트/펜 ──
            var fT  = new Font("굴림", 18, FontStyle.Bold);
            var fA  = new Font("굴림", 11);
            var fB  = new Font("굴림", 12, FontStyle.Bold);
            var fSm = new Font("굴림", 8.5f, FontStyle.Bold);
            var fSn = new Font("굴림", 8.5f);
            var fN  = new Font("굴림", 9);
            var fNB = new Font("굴림", 8.5f, FontStyle.Bold);
            var fNn = new Font("굴림", 8.5f);
            var fHd = new Font("굴림", 9, FontStyle.Bold);
            var pBV = new Pen(Color.Black, 1.5f);   /* 굵은선 */
            var pTn = new Pen(Color.Black, 0.5f);   /* 가는선 */
            var grayBrush = new SolidBrush(Color.FromArgb(210, 210, 210));
            float ox = 0, oy = 0;
            // If reading the hard margins throws, the offsets stay 0 and drawing starts at the
            // page corner.
            try { ox = e.PageSettings.HardMarginX; oy = e.PageSettings.HardMarginY; }
            catch { }

            // 미리보기에서는 프린터 물리 여백 오프셋을 0으로 상쇄
            if (sender is PrintDocument doc && doc.PrintController != null && doc.PrintController.IsPreview)
            {
                ox = 0;
                oy = 0;
            }

            // 25/18 equals 100/72, turning points (1/72 inch) into hundredths of an inch; for
            // example 565pt becomes about 784.7 units.
            float K = 25.0f / 18.0f;   // pt → 출력 좌표 변환 계수 (= 1.3889)

            // ---- 가로 중앙 정렬 보정 ----
            float absLeft = (15f * K);
            float absRight = (565f * K);
            // Moves the 15–565pt form so its middle sits on the page middle: the form center is
            // (20.83+784.72)/2 ≈ 402.8, so a page 827 units wide gives a shift of 413.5−402.8 ≈
            // 10.7.
            float _centerShift = e.PageBounds.Width / 2f - ((absLeft + absRight) / 2f);

            // pt -> 출력 좌표 변환 (가로는 중앙 정렬 보정 포함)
            float UX(float pt) => pt * K - ox + _centerShift;
            float UY(float pt) => pt * K - oy;

            // pt 좌표를 받아 K 배율 적용 후 그리기
            void HL(float x1, float x2, float yy, Pen eg) => g.DrawLine(eg, UX(x1), UY(yy), UX(x2), UY(yy));
            void VL(float xx, float y1, float y2, Pen ex) => g.DrawLine(ex, UX(xx), UY(y1), UX(xx), UY(y2));
            void RectP(float x1, float y1, float x2, float y2, Pen ey) =>
                g.DrawRectangle(ey, UX(x1), UY(y1), UX(x2) - UX(x1), UY(y2) - UY(y1));
            void Fill(float x1, float y1, float x2, float y2) =>
                g.FillRectangle(grayBrush, UX(x1), UY(y1), UX(x2) - UX(x1), UY(y2) - UY(y1));
            // Returns an output-unit y that vertically centers one line of the font in the band:
            // band top plus half of (band height in units minus font line height).
            float VMid(float topPt, float botPt, Font fg) =>
                UY(topPt) + ((botPt - topPt) * K - fg.GetHeight(g)) / 2f;
            // x is given in points but gy is already in output units, usually from UY or VMid;
            // null or empty text draws nothing.
            void DL(string s, Font fn, float xpt, float gy)
            { if (!string.IsNullOrEmpty(s)) g.DrawString(s, fn, Brushes.Black, UX(xpt), gy, sf); }
            // The 100000 layout width keeps MeasureString from wrapping, so w is the single-line
            // width used to center on cxpt.
            void DC(string s, Font fn, float cxpt, float gy)
            { if (string.IsNullOrEmpty(s)) return; float w = g.MeasureString(s, fn, 100000, sf).Width; g.DrawString(s, fn, Brushes.Black, UX(cxpt) - w / 2, gy, sf); }
            void DR(string s, Font fn, float rxpt, float gy)
            { if (string.IsNullOrEmpty(s)) return; float w = g.MeasureString(s, fn, 100000, sf).Width; g.DrawString(s, fn, Brushes.Black, UX(rxpt) - w, gy, sf); }
            // 페이지 높이에 따른 표 배치 산출
            float frameB;               // 외곽 테두리 하단선 (pt)
            float tblB;                 // 표 하단선 (pt)
            int perPage;                // 페이지당 데이터행 수
            float rowH;                 // 데이터행 높이 (pt)
            // Table bottom, frame bottom, rows per page and row height all follow from the page
            // height in points held in _oPageHpt.
            OrderLayout(_oPageHpt, out frameB, out tblB, out perPage, out rowH);
            int iStart = _oPageIdx * perPage;
            var rows = _oLines.Skip(iStart).Take(perPage).ToList();
            bool isLast = _oPageIdx >= _oTotalPages - 1;
            // ---- 외곽 테두리 ----
            RectP(14, 37, 566, frameB, pBV);
            // ---- 제목 ----
            DC("발 주 서", fT, 290, UY(40));
            // ---- 발주일자 / 받는이 ----
            DL($"{txtYY.Text.Trim()}-{txtMM.Text.Trim().PadLeft(2,'0')}-{txtDD.Text.Trim().PadLeft(2,'0')}", fA, 16, UY(96));
            DL($"{_oCustNm} 귀중", fB, 16, UY(127));
            // ---- 공급자 표 (4행) ----
            // 행 상단/하단 좌표(pt)
            float[] rt = { 78f, 93f, 108f, 123f, 138f };
            // Five boundaries give four 15pt rows; all four rows get a gray left label cell, but
            // only the first three get a right one because the address row has no second pair.
            for (int r = 0; r < 4; r++) Fill(188, rt[r], 255, rt[r + 1]); // 라벨셀 회색
            for (int r = 0; r < 3; r++) Fill(393, rt[r], 460, rt[r + 1]); // 상호 라벨셀
            RectP(188, 78, 565, 138, pBV);
            HL(188, 565, 93, pTn); HL(188, 565, 108, pTn); HL(188, 565, 123, pTn);
            // The verticals at 393 and 460 stop at 123, so the fourth (address) row's value cell
            // runs across to 565.
            VL(255, 78, 138, pTn); VL(393, 78, 123, pTn); VL(460, 78, 123, pTn);
            // 라벨 + 값 (값 열 258/463)
            string[] cL  = { "사업자 번호", "업태", "전 화 번 호", "주소" };
            string[] cV  = { _oCo.TaxNo, _oCo.Upte, _oCo.Tel, _oCo.Addr };
            string[] cL2 = { "공급자 상호", "종목", "팩스" };
            string[] cV2 = { _oCo.Sangho, _oCo.Jong, _oCo.Fax };
            for (int r = 0; r < 4; r++)
            {
                float pt0 = rt[r], pt1 = rt[r + 1];
                DC(cL[r], fSm, 221.5f, VMid(pt0, pt1, fSm));
                if (r < 3)
                {
                    // Cut limits are in half-width units, where a character above code 255 counts
                    // as 2, so 30 fits about 15 Hangul characters.
                    DL(CutPt(cV[r], 30),   fSn, 258,   VMid(pt0, pt1, fSn));
                    DC(cL2[r],  fSm, 426.5f, VMid(pt0, pt1, fSm));
                    DL(CutPt(cV2[r], 22), fSn, 463,   VMid(pt0, pt1, fSn));
                }
                else
                {
                    DL(CutPt(cV[r], 66), fSn, 258, VMid(pt0, pt1, fSn));
                }
            }
            // ---- 발주 안내 2행 ----
            DL("1. 귀사의 무궁한 발전을 기원합니다.", fN, 16, UY(180));
            DL("2. 하기와 같이 발주하오니 납기 내 납품 부탁드립니다.", fN, 16, UY(205));
            // ---- 데이터 표 (머리=회색+가운데) ----
            var oCols = OrderCols();
            int ncol = oCols.Count;
            // The name column takes whatever width the other columns leave; if there is no "nm"
            // column, nameIdx is −1 and every column uses its PrintW.
            int nameIdx = oCols.FindIndex(x => x.Key == "nm");
            float s1 = 0f;
            for (int c = 0; c < ncol; c++) if (c != nameIdx) s1 += oCols[c].PrintW;
            var bX = new float[ncol + 1];
            bX[0] = 15f;
            for (int c = 0; c < ncol; c++)
                bX[c + 1] = bX[c] + (c == nameIdx ? Math.Max(550f - s1, 60f) : oCols[c].PrintW);
            // The last boundary is forced to 565 so the right border meets the frame even when the
            // widths do not add up to 550.
            bX[ncol] = 565f;
            Fill(bX[0], O_HDR_T, bX[ncol], O_HDR_B);
            float yHm = VMid(O_HDR_T, O_HDR_B, fNB);
            for (int c = 0; c < ncol; c++)
                DC(oCols[c].Name, fNB, (bX[c] + bX[c + 1]) / 2, yHm); // 머리 가운데
            RectP(bX[0], O_HDR_T, bX[ncol], tblB, pBV);
            HL(bX[0], bX[ncol], O_HDR_B, pBV);
            for (int c = 1; c < ncol; c++) VL(bX[c], O_HDR_T, tblB, pTn);
            // Row lines are drawn for all perPage slots, so a short last page still shows empty
            // ruled rows.
            for (int i = 1; i < perPage; i++) HL(bX[0], bX[ncol], O_HDR_B + rowH * i, pTn);
            for (int i = 0; i < rows.Count; i++)
            {
                var L = rows[i];
                float yT = O_HDR_B + rowH * i, yB = yT + rowH;
                float yN = VMid(yT, yB, fNn);
                // 열별 정렬: 순번·단위 가운데, 문자열 왼쪽, 수치 오른쪽
                for (int c = 0; c < ncol; c++)
                {
                    float xa = bX[c], xb = bX[c + 1];
                    // Character budget from column width less 4pt of padding, at 4pt per
                    // half-width unit; a 100pt column allows 24.
                    int wChar = (int)((xb - xa - 4f) / 4f);
                    switch (oCols[c].Key)
                    {
                        case "seq":   DC(L.Seq.ToString(), fNn, (xa + xb) / 2, yN); break;
                        case "nm":    DL(CutPt(L.Jpnm, wChar),   fNn, xa + 3, yN); break;
                        case "unit":  DL(CutPt(L.Unit, wChar),   fNn, xa + 3, yN); break; // 본문 규격은 왼쪽
                        case "dw":    DC(CutPt(L.Danwi, 6),      fNn, (xa + xb) / 2, yN); break;
                        case "memo":  DL(CutPt(L.Memo, wChar),   fNn, xa + 3, yN); break;
                        // Any other key is treated as a numeric column, right-aligned 3pt inside
                        // the cell.
                        default:      DR(FmtN(OrderNum(oCols[c], L)), fNn, xb - 3, yN); break;
                    }
                }
            }
            // 합계/계속 행
            float yBot2 = tblB;
            // The total or continuation band is a fixed 15pt strip just below the table.
            float yBot3 = tblB + 15;
            if (isLast)
            {
                // Columns before the first sum column merge into one cell that holds the "합계"
                // label.
                int sumStart = oCols.FindIndex(x => IsOrderSumCol(x.Key));
                Fill(bX[0], yBot2, bX[ncol], yBot3);   // Fill 후 Draw
                RectP(bX[0], yBot2, bX[ncol], yBot3, pBV);
                for (int c = sumStart; c < ncol; c++) VL(bX[c], yBot2, yBot3, pTn);
                DC("합계", fHd, (bX[0] + bX[sumStart]) / 2, VMid(yBot2, yBot3, fHd)); // 합계 가운데
                for (int c = sumStart; c < ncol; c++)
                    if (IsOrderSumCol(oCols[c].Key))
                        { var col = oCols[c]; DR(FmtN(_oLines.Sum(x => OrderNum(col, x))), fHd, bX[c + 1] - 3, VMid(yBot2, yBot3, fHd)); }
                DL("상기 품목을 발주하오니 확인 후 납품하여 주시기 바랍니다.", fN, 16, UY(yBot3 + 3));
                DL("납품 수량·일자에 변동이 있을 경우 사전에 연락 부탁드립니다.", fN, 16, UY(yBot3 + 18));
            }
            else
            {
                // Shows the page just printed as 1-based, e.g. "(1/3)" on the first of three
                // pages.
                DC($"- 다음 장에 계속 ({_oPageIdx + 1}/{_oTotalPages}) -", fN, 290, VMid(yBot2, yBot3, fN));
            }
            // 핸들 해제
            fT.Dispose(); fA.Dispose(); fB.Dispose(); fSm.Dispose(); fSn.Dispose(); fN.Dispose();
            fNB.Dispose(); fNn.Dispose(); fHd.Dispose(); pBV.Dispose(); pTn.Dispose(); grayBrush.Dispose();
            // Advancing here is what makes the next PrintPage call draw the next slice;
            // HasMorePages false ends the job after the last page.
            _oPageIdx++;
            e.HasMorePages = _oPageIdx < _oTotalPages;
        }

        /// <summary>코드 255 초과 문자=2, 그 외=1 폭 기준으로 maxPoints 이하로 자름</summary>
        private static string CutPt(string s, int maxPoints)
        {
            // Null is treated as empty, so the result is never null.
            s = s ?? "";
            int w = 0;
            var sb = new StringBuilder();
            foreach (char ch in s)
            {
                // Characters above code 255, such as Hangul, count double: "발주AB" cut to 5 gives
                // "발주A" (2+2+1), since B would make 6.
                int cw = ch > 255 ? 2 : 1;
                // Stops at the first character that would pass the limit rather than skipping it,
                // so the result is always a prefix.
                if (w + cw > maxPoints) break;
                sb.Append(ch);
                w += cw;
            }
            return sb.ToString();
        }

        private static readonly int[] TOT_COLS = { 10, 11, 13, 12, 14, 16, 18 }; // 합계 대상 열
        private static readonly int[] SPLIT_COLS = { 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38 };
        private static readonly System.Drawing.Color LockedQtyBack = System.Drawing.Color.FromArgb(225, 225, 225);
        // 라벨 / 입력칸 글꼴 (굵게)
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

        // ============================================================
        // 발주서 표 열 정의  ─  인쇄 + 엑셀 공용
        //  PrintW = 인쇄 폭(pt), XlsW = 엑셀 폭, Num = 수치열
        // ============================================================
        private sealed class OCol { public string Key, Name; public float PrintW; public double XlsW; public bool Num, Enabled; }

        // ============================================================
        // 조회 결과 매핑용 (Dapper)
        // ============================================================
        private class HdrRow
        {
            public string sacd { get; set; }
            public string center { get; set; }
            public string buse { get; set; }
        }
        private class LineRow
        {
            public string jpcd { get; set; }
            public string barcode { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi020 { get; set; }
            public string gubun { get; set; }
            public string danwi115 { get; set; }
            /// <summary>
            /// Quantities are nullable so that NULL columns in the query result map without error.
            /// </summary>
            public decimal? junea3 { get; set; }
            public decimal? junea2 { get; set; }
            public decimal? junea1 { get; set; }
            public decimal? junpea { get; set; }
            public decimal? junea { get; set; }
            public decimal? hunea { get; set; }
            public decimal? dangea { get; set; }
            public decimal? soea { get; set; }
            public decimal? orea { get; set; }
            public decimal? orboxOnly { get; set; }
            public decimal? oreaOnly { get; set; }
            public decimal? outea { get; set; }
            public decimal? outboxOnly { get; set; }
            public decimal? outeaOnly { get; set; }
            public decimal? ibboxOnly { get; set; }
            public decimal? ibeaOnly { get; set; }
            public decimal? cnt { get; set; }
            public string outymd { get; set; }
            public decimal? ea { get; set; }
            public string inymd { get; set; }
            public string vatgb { get; set; }
            public string ormemo { get; set; }
            public string outmemo { get; set; }
        }

        // 툴스트립 어두운 색 렌더러
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Hands the color table to the professional renderer, which draws toolstrips with
            /// these colors.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end share one color, so the gradient renders as a flat dark fill.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ============================================================
        // 발주서 데이터
        // ============================================================
        private class OrderCo   // 발주서 공급자 정보
        {
            /// <summary>
            /// Fields start as empty strings, so supplier details that are never set print as blank
            /// cells.
            /// </summary>
            public string TaxNo = "", Sangho = "", Addr = "", Upte = "", Jong = "", Tel = "", Fax = "";
        }
        private class OrderLine // 발주서 품목 행
        {
            public int Seq;
            public string Jpnm = "", Unit = "", Danwi = "", Memo = "";
            public decimal Cnt, Box, Ea, Tot;
        }
        private class OrderCoRow // Dapper 매핑용
        {
            public string TaxNo { get; set; }
            public string Sangho { get; set; }
            public string Addr1 { get; set; }
            public string Addr2 { get; set; }
            public string Upte { get; set; }
            public string Jong { get; set; }
            public string Tel { get; set; }
            public string Fax { get; set; }
        }

        // 재고 계산 값
        private struct StockCalc
        {
            public decimal M3, M2, M1, Avg, PrevSale, Hun, DangSale, So, Ord;
        }
    }
}
