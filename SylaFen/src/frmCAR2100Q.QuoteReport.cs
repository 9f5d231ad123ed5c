/*
 * Builds a quote sheet from the form's grid in two outputs: an Excel workbook and a paged print or
 * preview. GatherQuoteData runs first in both paths. It snapshots the customer name, date, the
 * supplier row from CAR000 and the kept grid rows into _qCustNm, _qDateStr, _qSup, _qLines and the
 * totals. The output code only reads those fields afterwards. QuoteCols fixes the twelve output
 * columns in order and QVal maps each column key to a line value, so both outputs share headers,
 * zero-blanking and number formats. Printing pages through _qLines with _qPageIdx and
 * _qTotalPages, which DoQuotePrint, the BeginPrint reset and Quote_PrintPage all share.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;
using ClosedXML.Excel;

namespace SylaFen
{
    /// <summary>
    /// 견적서 출력물의 화면(그리드) ↔ 인쇄·엑셀 대칭.
    /// - QuoteCols(): 견적서의 모든 출력 열(순번·품명·규격·단위·입수·박스수·낱개수·총수량·박스가·낱개가·금액·참고사항).
    /// - 엑셀도 같은 열 체계로 출력.
    /// </summary>
    public partial class frmCAR2100Q : System.Windows.Forms.Form
    {
        #region 견적서

        /// <summary>견적서 공급자(CAR000) — 인쇄/엑셀 머리.</summary>
        private sealed class QuoteSup { public string TaxNo = "", Sangho = "", Name = "", Addr = "", Upte = "", Jong = "", Tel = "", Fax = ""; }
        /// <summary>CAR000 조회 행.</summary>
        private sealed class QuoteSupRow
        {
            public string TaxNo { get; set; } = "";
            public string Sangho { get; set; } = "";
            public string Name { get; set; } = "";
            /// <summary>
            /// Addr1 and Addr2 are kept apart here; GatherQuoteData joins them with one space and
            /// trims the result into QuoteSup.Addr.
            /// </summary>
            public string Addr1 { get; set; } = "";
            public string Addr2 { get; set; } = "";
            public string Upte { get; set; } = "";
            public string Jong { get; set; } = "";
            public string Tel { get; set; } = "";
            public string Fax { get; set; } = "";
        }
        /// <summary>그리드 한 줄에서 옮긴 견적서 한 줄.</summary>
        private sealed class QuoteLine
        {
            /// <summary>
            /// Seq is the 1-based position among the rows GatherQuoteData kept, not the grid row
            /// index.
            /// </summary>
            public int Seq;
            public string Jpnm = "", Unit = "", Danwi = "";
            /// <summary>
            /// Parsed from grid text by ParseN. Hap fills the 금액 column and the quote total; Amt
            /// and Vat feed only _qTotAmt and _qTotVat.
            /// </summary>
            public decimal Cnt, Box, Ea, Tot, BoxGa, Danga, Amt, Vat, Hap;
            public string Memo = "";
        }
        /// <summary>견적서 출력 열 — 키, 머리글, 엑셀 폭, 숫자 여부, 표시 여부.</summary>
        private sealed class QCol
        {
            /// <summary>
            /// Key is what QVal switches on and what the formatting code tests ('box', 'ea', 'nm',
            /// 'unit', 'memo', 'hap'), so changing a key changes how that column is filled, blanked
            /// and aligned.
            /// </summary>
            public string Key = "", Name = "";
            /// <summary>
            /// W already includes the 1.82 factor from QuoteCols. Excel uses it directly as a
            /// column width, while printing uses it only as a share of the summed width.
            /// </summary>
            public float W;
            /// <summary>
            /// Num selects decimal conversion, right alignment and number formatting. On is read
            /// only by the print path, which drops columns whose On is false.
            /// </summary>
            public bool Num, On;
        }

        /// <summary>
        /// 인쇄와 엑셀을 같은 열 체계로 출력한다 — 수량 규칙에 따라 박스수·총수량·박스가 열의 On이 정해진다.
        /// </summary>
        private List<QCol> QuoteCols()
        {
            // The three rule flags only switch On for 박스수, 총수량 and 박스가. The list always holds the
            // same twelve entries in the same order.
            bool useBoxQty = QtyRule.UseBoxQty(_qtyRule);
            bool useTotQty = QtyRule.UseTotQty(_qtyRule);
            bool useBoxGa = QtyRule.UseBoxGa(_qtyRule);

            var cols = new List<QCol>();
            // Width example: 품명 gets 34 * 1.82 = 61.88. The order of the Add calls is the column
            // order in both Excel and print.
            void Add(string key, string name, double w, bool num, bool on) { cols.Add(new QCol { Key = key, Name = name, W = (float)(w * 1.82), Num = num, On = on }); }
            Add("seq", "순번", 5d, false, true);
            Add("nm", "품명", 34d, false, true);
            Add("unit", "규격", 12d, false, true);
            Add("dw", "단위", 6d, false, true);
            Add("cnt", "입수", 6d, true, true);
            Add("box", "박스수", 8d, true, useBoxQty);
            Add("ea", "낱개수", 8d, true, true);
            Add("tot", "총수량", 9d, true, useTotQty);
            Add("bga", "박스가", 11d, true, useBoxGa);
            Add("ega", "낱개가", 11d, true, true);
            Add("hap", "금액", 13d, true, true);
            // 참고사항을 마지막 열로
            Add("memo", "참고사항", 16d, false, true);
            return cols;
        }

        /// <summary>견적서 한 줄의 값 — 열별로 채운다.</summary>
        private static object QVal(QCol c, QuoteLine l)
        {
            // Unlisted keys, including 'memo', fall to the default and return Memo. Seq is boxed
            // as int, and numeric keys are boxed as decimal for Convert.ToDecimal in the callers.
            switch (c.Key)
            {
                case "seq": return l.Seq;
                case "nm": return l.Jpnm;
                case "unit": return l.Unit;
                case "dw": return l.Danwi;
                case "cnt": return l.Cnt;
                case "box": return l.Box;
                case "ea": return l.Ea;
                case "tot": return l.Tot;
                case "bga": return l.BoxGa;
                case "ega": return l.Danga;
                case "hap": return l.Hap;
                default: return l.Memo;
            }
        }

        /// <summary>견적서 엑셀 — 열 구성(QuoteCols)대로 셀에 직접 쓴다.</summary>
        private void BuildQuoteWorkbook(string path)
        {
            // QuoteCols adds every column whether On or not, so NC is twelve here and the sheet
            // lays out all of them. The Math.Min and Math.Max guards below only matter for a
            // shorter list.
            List<QCol> cols = QuoteCols();
            int NC = cols.Count;
            using (XLWorkbook wb = new XLWorkbook())
            {
                IXLWorksheet ws = wb.Worksheets.Add("견적서");
                // 모든 셀 기본 글꼴을 맑은 고딕으로
                ws.Style.Font.FontName = "맑은 고딕";
                ws.Style.Font.FontSize = 10;
                for (int c = 0; c < NC; c++) { ws.Column(c + 1).Width = cols[c].W; }
                int r = 1;
                // With NC = 12, half = 6: the label goes in column 1, v1 is merged over 2..6, l2
                // goes in column 7 and v2 over 8..12. Each call advances r, so the call order is
                // the row order.
                void SupRow(string l1, string v1, string l2, string v2)
                {
                    ws.Cell(r, 1).Value = l1; ws.Cell(r, 1).Style.Font.SetBold().Fill.SetBackgroundColor(XLColor.FromArgb(0xEE, 0xF0, 0xF6));
                    int half = Math.Max(2, NC / 2);
                    ws.Range(r, 2, r, half).Merge().Value = v1;
                    if (l2 != null && NC > half + 1) { ws.Cell(r, half + 1).Value = l2; ws.Cell(r, half + 1).Style.Font.SetBold().Fill.SetBackgroundColor(XLColor.FromArgb(0xEE, 0xF0, 0xF6)); ws.Range(r, half + 2, r, NC).Merge().Value = v2; }
                    r++;
                }
                // 1) 타이틀
                var tt = ws.Range(r, 1, r, NC).Merge(); tt.Value = "견  적  서"; tt.Style.Font.SetBold().Font.SetFontSize(22); tt.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center); ws.Row(r).Height = 34; r += 2;
                // 2) 일자·거래처·공급자
                string dt = txtYY.Text.Trim() + "-" + txtMM.Text.Trim().PadLeft(2, '0') + "-" + txtDD.Text.Trim().PadLeft(2, '0');
                ws.Cell(r, 1).Value = "견적일자"; ws.Cell(r, 1).Style.Font.SetBold();
                // dt pads month and day to two digits (3 becomes 03) and keeps the year as typed;
                // the date is merged across columns 2 to 4.
                ws.Range(r, 2, r, Math.Min(4, NC)).Merge().Value = dt;
                r++;
                var rc = ws.Range(r, 1, r, Math.Min(6, NC)).Merge();
                // An empty customer name leaves just the ' 귀중' suffix in this merged cell.
                rc.Value = (_qCustNm.Length > 0 ? _qCustNm : "") + " 귀중"; rc.Style.Font.SetBold().Font.SetFontSize(14);
                r += 2;
                var sh = ws.Range(r, 1, r, NC).Merge(); sh.Value = "공 급 자"; sh.Style.Font.SetBold(); sh.Style.Fill.SetBackgroundColor(XLColor.FromArgb(0xD6, 0xDB, 0xE3)); sh.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center); r++;
                // supTop marks the first supplier row, so the border range below covers the three
                // SupRow rows plus the address row.
                int supTop = r;
                SupRow("사업자 번호", _qSup.TaxNo, "공급자 상호", _qSup.Sangho);
                SupRow("업태", _qSup.Upte, "종목", _qSup.Jong);
                SupRow("전 화 번 호", _qSup.Tel, "팩스", _qSup.Fax);
                ws.Cell(r, 1).Value = "주소"; ws.Cell(r, 1).Style.Font.SetBold().Fill.SetBackgroundColor(XLColor.FromArgb(0xEE, 0xF0, 0xF6));
                ws.Range(r, 2, r, NC).Merge().Value = _qSup.Addr;
                r++;
                // r was already advanced past the address row, so r - 1 is the last supplier row
                // inside the border.
                var supRg = ws.Range(supTop, 1, r - 1, NC); supRg.Style.Border.OutsideBorder = XLBorderStyleValues.Thin; supRg.Style.Border.InsideBorder = XLBorderStyleValues.Hair;
                r++;
                var n1 = ws.Range(r, 1, r, NC).Merge(); n1.Value = "1. 귀업소의 무궁한 발전을 기원합니다."; r++;
                var n2 = ws.Range(r, 1, r, NC).Merge(); n2.Value = "2. 하기와 같이 견적하오니 검토후 연락 부탁 드리오며 아울러 거래가 이루어 지기를 희망합니다."; r++;
                var nv = ws.Range(r, 1, r, NC).Merge(); nv.Value = "VAT 포함단가"; nv.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                r += 2;
                // 3) 표 — 열 구성대로 머리글
                int tblTop = r;
                // The table's top row (tblTop) holds these headers; it is also the print-title row
                // and the top edge of the table border.
                for (int i = 0; i < NC; i++) { var c = ws.Cell(r, i + 1); c.Value = cols[i].Name; c.Style.Font.SetBold(); c.Style.Fill.SetBackgroundColor(XLColor.FromArgb(0xD6, 0xDB, 0xE3)); c.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center); }
                ws.Row(r).Height = 20; r++;
                foreach (var l in _qLines)
                {
                    for (int c = 0; c < NC; c++)
                    {
                        var cv = ws.Cell(r, c + 1);
                        object v = QVal(cols[c], l);
                        if (cols[c].Num)
                        {
                            // A zero in box or ea leaves the cell empty, while a zero in other
                            // numeric columns is written as 0. Whole numbers use '#,##0' (1200
                            // shows 1,200), and fractions use '#,##0.##' (1.5 shows 1.5).
                            decimal d = Convert.ToDecimal(v);
                            // 0은 빈칸(박스수·낱개수)
                            if (d != 0m || (cols[c].Key != "box" && cols[c].Key != "ea"))
                            {
                                cv.Value = d; cv.Style.NumberFormat.SetFormat(d == Math.Truncate(d) ? "#,##0" : "#,##0.##"); cv.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                            }
                        }
                        else
                        {
                            cv.Value = Convert.ToString(v);
                            // Text columns: 품명, 규격 and 참고사항 are left-aligned and the rest are
                            // centered; the print path uses the same split.
                            cv.Style.Alignment.SetHorizontal(cols[c].Key == "nm" || cols[c].Key == "memo" || cols[c].Key == "unit" ? XLAlignmentHorizontalValues.Left : XLAlignmentHorizontalValues.Center);
                        }
                    }
                    r++;
                }
                // 합계행 — 금액 열에 합계를 둔다
                int hapIdx = cols.FindIndex(x => x.Key == "hap"); if (hapIdx < 0) { hapIdx = NC - 1; }
                // hapIdx is zero-based (10 for 금액 in the twelve-column list). The label therefore
                // merges columns 1..10, and the total lands in 1-based column hapIdx + 1 = 11.
                var tl = ws.Range(r, 1, r, hapIdx).Merge(); tl.Value = "견적합계"; tl.Style.Font.SetBold(); tl.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                // This sums Hap from _qLines again, which gives the same figure as _qTotHap used
                // by printing.
                var hp = ws.Cell(r, hapIdx + 1); hp.Value = _qLines.Sum(x => x.Hap); hp.Style.Font.SetBold(); hp.Style.NumberFormat.SetFormat("#,##0"); hp.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                // Any columns right of the total (here only 참고사항) are merged so the total row
                // reads as one band.
                if (NC > hapIdx + 1) { ws.Range(r, hapIdx + 2, r, NC).Merge(); }
                ws.Range(r, 1, r, NC).Style.Fill.SetBackgroundColor(XLColor.FromArgb(0xE8, 0xEC, 0xF6));
                // The border range runs from the header row down through the total row.
                var tblRg = ws.Range(tblTop, 1, r, NC); tblRg.Style.Border.OutsideBorder = XLBorderStyleValues.Medium; tblRg.Style.Border.InsideBorder = XLBorderStyleValues.Thin;
                r += 2;
                var ft = ws.Range(r, 1, r, NC).Merge(); ft.Value = "상기 품목은 시장 사정에 따라 다소 변경 될 수 있으며 단가는 작성일 기준입니다."; r++;
                var ft2 = ws.Range(r, 1, r, NC).Merge(); ft2.Value = "상기 품목외 식재료에 관한 모든 제품이 구비되어 있습니다.";
                ws.PageSetup.PaperSize = XLPaperSize.A4Paper; ws.PageSetup.PageOrientation = XLPageOrientation.Portrait; ws.PageSetup.Margins.SetTop(0.5).SetBottom(0.5).SetLeft(0.4).SetRight(0.4);
                // The header row repeats on each printed page of the sheet.
                ws.PageSetup.SetRowsToRepeatAtTop(tblTop, tblTop);
                // FitToPages(1, 0) fits the sheet to one page wide with no limit on height.
                ws.PageSetup.FitToPages(1, 0);
                // Any exception from building or saving propagates to DoQuoteExcel's catch, which
                // logs it and shows the message.
                wb.SaveAs(path);
            }
        }

        private void DoQuoteExcel()
        {
            // An empty grid is rejected before the database is touched. The second check below
            // runs after gathering, because rows without code and name are dropped.
            if (dgv.Rows.Count == 0) { MessageBox.Show("출력할 자료가 없습니다.", Text); return; }
            // GatherQuoteData shows its own error message on failure, so the caller only returns.
            if (!GatherQuoteData()) return;
            if (_qLines == null || _qLines.Count == 0) { MessageBox.Show("출력할 자료가 없습니다.", Text); return; }
            string nm = GridReportHelper.SafeFileName("견적서 " + _qCustNm);
            using (var p = new SaveFileDialog())
            {
                // A timestamp is appended to the suggested name, so repeated saves of the same
                // customer do not propose the same file.
                p.Filter = "Excel 파일 (*.xlsx)|*.xlsx"; p.FileName = nm + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx"; p.Title = "견적서 엑셀 저장";
                if (p.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // The finally block restores the wait cursor even when building or saving
                        // throws.
                        Cursor = Cursors.WaitCursor;
                        BuildQuoteWorkbook(p.FileName);
                        lblStatus.Text = "  엑셀 저장 완료 — " + p.FileName;
                        // UseShellExecute lets the shell open the .xlsx with its associated
                        // program.
                        if (MessageBox.Show("저장되었습니다. 지금 열어볼까요?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(p.FileName) { UseShellExecute = true });
                    }
                    catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.DoQuoteExcel", ex); MessageBox.Show("엑셀 저장 오류: " + ex.Message, Text); }
                    finally { Cursor = Cursors.Default; }
                }
            }
        }

        // ───── 인쇄 ─────
        private void DoQuotePrint()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            if (!GatherQuoteData()) return;
            if (_qLines == null || _qLines.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }

            // Ceiling division: 25 lines at 20 per page gives (25 + 19) / 20 = 2 pages.
            _qTotalPages = (_qLines.Count + QUOTE_LINES_PER_PAGE - 1) / QUOTE_LINES_PER_PAGE;
            // With OriginAtMargins false, the Graphics origin is the page corner, and
            // Quote_PrintPage adds MarginBounds offsets itself.
            var pd = new PrintDocument(); pd.DocumentName = "견적서"; pd.DefaultPageSettings.Landscape = false; pd.OriginAtMargins = false; AppGlobals.ApplyPrinter(pd, this);
            // Picks the printer's A4 entry if one is listed. If enumerating the paper sizes
            // throws, the current paper size stays.
            try { foreach (PaperSize ps in pd.PrinterSettings.PaperSizes) { if (ps.Kind == PaperKind.A4) { pd.DefaultPageSettings.PaperSize = ps; break; } } } catch {}
            // Resetting at BeginPrint makes every run (a preview, then a print from it) start at
            // page 1. Otherwise a later run would begin past the last page and draw no lines.
            pd.BeginPrint += (s, ev) => { _qPageIdx = 0; };
            SaleDocForms.AttachOffset(pd, "QUOTE"); pd.PrintPage += Quote_PrintPage;
            try { SaleDocForms.Output(this, pd, "QUOTE", "견적서 미리보기"); }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.DoQuotePrint", ex); MessageBox.Show("미리보기 오류: " + ex.Message, Text); }
        }

        /// <summary>견적서 한 쪽 — 엑셀과 같은 구성(타이틀·일자·견적처·공급자·표), 쪽당 QUOTE_LINES_PER_PAGE 줄, 마지막 쪽에 견적합계.</summary>
        private void Quote_PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            // The scale is applied before any drawing, so every coordinate below, including the
            // MarginBounds values, is multiplied by _qScale.
            g.ScaleTransform(_qScale, _qScale);
            Rectangle m = e.MarginBounds;
            float x0 = m.Left, y = m.Top, w = m.Width;
            // Fonts are created and disposed on each page call through using declarations.
            using var fTitle = new Font("굴림", 20f, FontStyle.Bold);
            using var fBold = new Font("굴림", 10f, FontStyle.Bold);
            using var fText = new Font("굴림", 9f);
            using var fCust = new Font("굴림", 13f, FontStyle.Bold);
            var center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            var left = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
            var right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };

            g.DrawString("견  적  서", fTitle, Brushes.Black, new RectangleF(x0, y, w, 40), center); y += 48;
            g.DrawString("견적일자  " + _qDateStr, fBold, Brushes.Black, new RectangleF(x0, y, w / 2, 20), left);
            // _qPageIdx is still the zero-based index of this page here, so the first page shows
            // '1 / N'.
            g.DrawString($"{_qPageIdx + 1} / {_qTotalPages}", fText, Brushes.Black, new RectangleF(x0 + w / 2, y, w / 2, 20), right); y += 22;
            g.DrawString(_qCustNm + " 귀중", fCust, Brushes.Black, new RectangleF(x0, y, w, 26), left); y += 32;

            // 공급자
            float rh = 20, lw = 90, half = w / 2;
            // Same layout as the Excel supplier rows: a label cell of width lw, then a value cell.
            // A null l2 makes the value span the rest of the width, as the address row does.
            void Sup(string l1, string v1, string l2, string v2)
            {
                g.FillRectangle(Brushes.Lavender, x0, y, lw, rh); g.DrawRectangle(Pens.Gray, x0, y, lw, rh);
                g.DrawString(l1, fBold, Brushes.Black, new RectangleF(x0, y, lw, rh), center);
                // Example with w = 700 and lw = 90: a paired row gives vw = 350 - 90 = 260, and
                // the address row gives 700 - 90 = 610.
                float vw = (l2 == null ? w : half) - lw;
                g.DrawRectangle(Pens.Gray, x0 + lw, y, vw, rh);
                g.DrawString(v1 ?? "", fText, Brushes.Black, new RectangleF(x0 + lw + 4, y, vw - 4, rh), left);
                if (l2 != null)
                {
                    g.FillRectangle(Brushes.Lavender, x0 + half, y, lw, rh); g.DrawRectangle(Pens.Gray, x0 + half, y, lw, rh);
                    g.DrawString(l2, fBold, Brushes.Black, new RectangleF(x0 + half, y, lw, rh), center);
                    g.DrawRectangle(Pens.Gray, x0 + half + lw, y, half - lw, rh);
                    g.DrawString(v2 ?? "", fText, Brushes.Black, new RectangleF(x0 + half + lw + 4, y, half - lw - 4, rh), left);
                }
                y += rh;
            }
            g.DrawString("공 급 자", fBold, Brushes.Black, new RectangleF(x0, y, w, rh), center); y += rh;
            Sup("사업자 번호", _qSup.TaxNo, "공급자 상호", _qSup.Sangho);
            Sup("업태", _qSup.Upte, "종목", _qSup.Jong);
            Sup("전 화 번 호", _qSup.Tel, "팩스", _qSup.Fax);
            Sup("주소", _qSup.Addr, null, null);
            y += 8;
            g.DrawString("VAT 포함단가", fText, Brushes.Black, new RectangleF(x0, y, w, 18), right); y += 20;

            // 표 — 표시(On) 열만, 엑셀 폭 비율로 나눔
            var cols = QuoteCols().FindAll(c => c.On);
            // Only visible columns are summed, so hiding 박스수, 총수량 or 박스가 redistributes their space
            // over the others.
            float tw = 0; foreach (var c in cols) tw += c.W;
            var cx = new float[cols.Count + 1]; cx[0] = x0;
            // cx holds cumulative left edges, and cx[cols.Count] equals x0 + w. With all twelve
            // columns visible the raw widths total 139, so 순번 gets 5/139 of w, about 25.2 on a
            // width of 700.
            for (int i = 0; i < cols.Count; i++) cx[i + 1] = cx[i] + w * cols[i].W / tw;
            float th = 22;
            for (int i = 0; i < cols.Count; i++)
            {
                var rc = new RectangleF(cx[i], y, cx[i + 1] - cx[i], th);
                g.FillRectangle(Brushes.LightSteelBlue, rc); g.DrawRectangle(Pens.Black, rc.X, rc.Y, rc.Width, rc.Height);
                g.DrawString(cols[i].Name, fBold, Brushes.Black, rc, center);
            }
            y += th;
            int start = _qPageIdx * QUOTE_LINES_PER_PAGE;
            int end = Math.Min(start + QUOTE_LINES_PER_PAGE, _qLines.Count);
            for (int n = start; n < end; n++)
            {
                var l = _qLines[n];
                for (int i = 0; i < cols.Count; i++)
                {
                    var rc = new RectangleF(cx[i], y, cx[i + 1] - cx[i], th);
                    g.DrawRectangle(Pens.Gray, rc.X, rc.Y, rc.Width, rc.Height);
                    object v = QVal(cols[i], l);
                    string s;
                    if (cols[i].Num)
                    {
                        decimal d = Convert.ToDecimal(v);
                        // Same blanking and format rules as the Excel path, so both outputs show
                        // identical numbers.
                        s = d == 0m && (cols[i].Key == "box" || cols[i].Key == "ea") ? "" : d.ToString(d == Math.Truncate(d) ? "#,##0" : "#,##0.##");
                    }
                    else s = Convert.ToString(v);
                    var fmt = cols[i].Num ? right : (cols[i].Key == "nm" || cols[i].Key == "memo" || cols[i].Key == "unit" ? left : center);
                    g.DrawString(s, fText, Brushes.Black, new RectangleF(rc.X + 2, rc.Y, rc.Width - 4, rc.Height), fmt);
                }
                y += th;
            }

            // The index advances only after this page is drawn. HasMorePages then turns false
            // exactly when the last page has been drawn.
            _qPageIdx++;
            e.HasMorePages = _qPageIdx < _qTotalPages;
            if (!e.HasMorePages)
            {
                // 마지막 쪽: 견적합계(금액 열) + 안내 문구
                int hapIdx = cols.FindIndex(c => c.Key == "hap"); if (hapIdx < 0) hapIdx = cols.Count - 1;
                // The label spans from the left edge to the 금액 column. The value rectangle starts
                // at that column, but the amount is right-aligned within the 금액 column width
                // alone, less 2 points.
                var lab = new RectangleF(x0, y, cx[hapIdx] - x0, th);
                var val = new RectangleF(cx[hapIdx], y, cx[cols.Count] - cx[hapIdx], th);
                g.FillRectangle(Brushes.GhostWhite, x0, y, w, th); g.DrawRectangle(Pens.Black, x0, y, w, th);
                g.DrawString("견적합계", fBold, Brushes.Black, lab, center);
                // _qTotHap comes from GatherQuoteData, so it equals the Excel total.
                g.DrawString(_qTotHap.ToString("#,##0"), fBold, Brushes.Black, new RectangleF(val.X, val.Y, cx[hapIdx + 1] - cx[hapIdx] - 2, th), right);
                y += th + 10;
                g.DrawString("상기 품목은 시장 사정에 따라 다소 변경 될 수 있으며 단가는 작성일 기준입니다.", fText, Brushes.Black, x0, y); y += 16;
                g.DrawString("상기 품목외 식재료에 관한 모든 제품이 구비되어 있습니다.", fText, Brushes.Black, x0, y);
            }
        }

        /// <summary>화면 그리드 + 공급자 정보를 읽어 _qSup/_qLines에 담는다(인쇄·엑셀 공용).</summary>
        private bool GatherQuoteData()
        {
            try
            {
                // The print date is not padded, unlike the Excel date string.
                _qCustNm = SS(cboCust.Text);
                _qDateStr = txtYY.Text.Trim() + "년 " + txtMM.Text.Trim() + "월 " + txtDD.Text.Trim() + "일";
                // Fresh objects on each call, so a second output does not append to the previous
                // lines or keep an old supplier.
                _qSup = new QuoteSup(); _qLines = new List<QuoteLine>();
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    string saup = CarSaup; QuoteSupRow s = null;
                    // The supplier is looked up only when CarSaup is non-empty.
                    // QueryFirstOrDefault returns null when no row matches, which leaves every
                    // supplier field as an empty string.
                    if (saup.Length > 0) s = cn.QueryFirstOrDefault<QuoteSupRow>("SELECT taxno_000 AS TaxNo, sangho_000 AS Sangho, name_000 AS Name, addr1_000 AS Addr1, addr2_000 AS Addr2, upte_000 AS Upte, jong_000 AS Jong, telno1_000 AS Tel, faxno_000 AS Fax FROM CAR000 WHERE code_000=@S", new { S = saup });
                    // Address join example: Addr1 'A' and an empty Addr2 give 'A ', which Trim
                    // reduces to 'A'.
                    if (s != null) { _qSup.TaxNo = SS(s.TaxNo); _qSup.Sangho = SS(s.Sangho); _qSup.Name = SS(s.Name); _qSup.Addr = (SS(s.Addr1) + " " + SS(s.Addr2)).Trim(); _qSup.Upte = SS(s.Upte); _qSup.Jong = SS(s.Jong); _qSup.Tel = SS(s.Tel); _qSup.Fax = SS(s.Fax); }
                }
                int no = 0;
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    // Skips the grid's placeholder row for new entries.
                    if (row.IsNewRow) continue;
                    string jpcd = SS(Conversions.ToString(row.Cells[G_JPCD].Value)), jpnm = SS(Conversions.ToString(row.Cells[G_JPNM].Value));
                    // A row counts as a line only when it has an item code or an item name. Skipped
                    // rows do not use up a sequence number, so Seq stays gap-free starting at 1.
                    if (jpcd.Length == 0 && jpnm.Length == 0) continue;
                    no++;
                    _qLines.Add(new QuoteLine { Seq = no, Jpnm = jpnm, Unit = SS(Conversions.ToString(row.Cells[G_UNIT].Value)), Danwi = SS(Conversions.ToString(row.Cells[G_MGMTDW].Value)), Cnt = ParseN(Conversions.ToString(row.Cells[G_CNT].Value)), Box = ParseN(Conversions.ToString(row.Cells[G_BOX].Value)), Ea = ParseN(Conversions.ToString(row.Cells[G_EA].Value)), Tot = ParseN(Conversions.ToString(row.Cells[G_TOT].Value)), BoxGa = ParseN(Conversions.ToString(row.Cells[G_BOXGA].Value)), Danga = ParseN(Conversions.ToString(row.Cells[G_DANGA].Value)), Amt = ParseN(Conversions.ToString(row.Cells[G_AMT].Value)), Vat = ParseN(Conversions.ToString(row.Cells[G_VAT].Value)), Hap = ParseN(Conversions.ToString(row.Cells[G_HAP].Value)), Memo = SS(Conversions.ToString(row.Cells[G_MEMO].Value)) });
                }
                // All three totals are sums over the kept lines only. Printing reads _qTotHap,
                // while Excel re-sums Hap.
                _qTotAmt = _qLines.Sum(x => x.Amt); _qTotVat = _qLines.Sum(x => x.Vat); _qTotHap = _qLines.Sum(x => x.Hap);
                return true;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.GatherQuoteData", ex); MessageBox.Show("견적서 데이터 오류: " + ex.Message, Text); return false; }
        }
        #endregion
    }
}
