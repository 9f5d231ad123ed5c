/*
 * Produces a customer quotation from the sales grid and wires several of the form's controls to
 * their event handlers. DoQuoteExcel and DoQuotePrint first check that the grid has rows. Both
 * then call GatherQuoteData, which fills shared form fields: the customer name, the date text, the
 * supplier block read from WJ000, the quote lines and their totals. BuildQuoteWorkbook or the
 * PrintPage handler then lays out only those fields. GatherQuoteData must therefore run before
 * either output step. QuoteCols picks the column layout from _qtyRule, and QVal maps each column
 * key to a QuoteLine field.
 */
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using static SylaFen.AppGlobals;

namespace SylaFen
{
public partial class frmDN2100 : System.Windows.Forms.Form
{



        /// <summary>
        /// The setter unhooks KeyDown from the outgoing control before hooking the incoming one. A
        /// swapped control therefore stops calling txtHAP_KeyDown, and reassigning the same control
        /// never runs the handler twice.
        /// </summary>
        private System.Windows.Forms.TextBox txtHAP
        {
            // MethodImplOptions.Synchronized on an instance accessor locks on the form instance,
            // so concurrent get and set calls on any of these properties are serialized.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtHAP;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtHAP != null)
                {
                    _txtHAP.KeyDown -= txtHAP_KeyDown;
                }

                _txtHAP = value;
                if (_txtHAP != null)
                {
                    _txtHAP.KeyDown += txtHAP_KeyDown;
                }
            }
        }


        /// <summary>
        /// No handler is attached to this control, so the setter only stores the reference; the
        /// same holds for txtYul, txtCash, txtCard, txtBank and txtHAL.
        /// </summary>
        private System.Windows.Forms.TextBox txtVatGb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtVatGb;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtVatGb = value;
            }
        }


        private System.Windows.Forms.TextBox txtYul
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtYul;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtYul = value;
            }
        }


        /// <summary>
        /// The same unhook-then-hook order as txtHAP keeps txtMEMO_KeyDown bound to exactly the
        /// current memo box.
        /// </summary>
        private System.Windows.Forms.TextBox txtMEMO
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtMEMO;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMEMO != null)
                {
                    _txtMEMO.KeyDown -= txtMEMO_KeyDown;
                }

                _txtMEMO = value;
                if (_txtMEMO != null)
                {
                    _txtMEMO.KeyDown += txtMEMO_KeyDown;
                }
            }
        }


        /// <summary>
        /// The Click handler is moved along with the button, so only the button currently assigned
        /// raises btnAdd_Click.
        /// </summary>
        private System.Windows.Forms.Button btnAdd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnAdd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnAdd != null)
                {
                    _btnAdd.Click -= btnAdd_Click;
                }

                _btnAdd = value;
                if (_btnAdd != null)
                {
                    _btnAdd.Click += btnAdd_Click;
                }
            }
        }


        /// <summary>
        /// The grid's KeyDown is routed to dgv_KeyDown; replacing the grid detaches the old
        /// instance first.
        /// </summary>
        private System.Windows.Forms.DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv != null)
                {
                    _dgv.KeyDown -= dgv_KeyDown;
                }

                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.KeyDown += dgv_KeyDown;
                }
            }
        }

        private System.Windows.Forms.TextBox txtCash
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCash;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtCash = value;
            }
        }


        private System.Windows.Forms.TextBox txtCard
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCard;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtCard = value;
            }
        }


        private System.Windows.Forms.TextBox txtBank
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtBank;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtBank = value;
            }
        }


        private System.Windows.Forms.TextBox txtHAL
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtHAL;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtHAL = value;
            }
        }


        /// <summary>
        /// The same rebinding pattern applies to the btnSugum Click handler.
        /// </summary>
        private System.Windows.Forms.Button btnSugum
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSugum;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSugum != null)
                {
                    _btnSugum.Click -= btnSugum_Click;
                }

                _btnSugum = value;
                if (_btnSugum != null)
                {
                    _btnSugum.Click += btnSugum_Click;
                }
            }
        }

        /// <summary>
        /// Saves the quotation as an .xlsx chosen by the user, then offers to open it.
        /// </summary>
        private void DoQuoteExcel()
        {
            // ── Excel(.xlsx) 저장 ──
            if (dgv.Rows.Count == 0) { MessageBox.Show("출력할 자료가 없습니다.", Text); return; }
            // GatherQuoteData shows its own error message, so a false result returns silently.
            if (!GatherQuoteData()) return;
            // A grid can have rows and still yield no lines: the new-row placeholder and rows with
            // neither code nor name are skipped. This second check catches that case.
            if (_qLines == null || _qLines.Count == 0) { MessageBox.Show("출력할 자료가 없습니다.", Text); return; }

            string nm = GridReportHelper.SafeFileName("견적서 " + _qCustNm);
            // The yyyyMMdd_HHmmss suffix gives repeated saves distinct default names, down to the
            // second.
            using var sfd = new SaveFileDialog { Filter = "Excel 파일 (*.xlsx)|*.xlsx", FileName = $"{nm}_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx", Title = "견적서 엑셀 저장" };
            // Cancelling returns before the wait cursor is set, so the finally block has nothing
            // to undo.
            if (sfd.ShowDialog(this) != DialogResult.OK) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                BuildQuoteWorkbook(sfd.FileName);
                lblStatus.Text = "  엑셀 저장 완료 — " + sfd.FileName;
                // UseShellExecute must be true for Process.Start to open a document file through
                // its associated application rather than trying to run it as an executable.
                if (MessageBox.Show("저장되었습니다. 지금 열어볼까요?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(sfd.FileName) { UseShellExecute = true });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.DoQuoteExcel", ex); MessageBox.Show("엑셀 저장 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }

        // 그리드 컬럼 인덱스

        // ══════════════════════════════════════════════════════════════
        // 견적서(매출) 출력 — 공급자 + 품목. 엑셀 저장/미리보기/인쇄
        // ══════════════════════════════════════════════════════════════
        private sealed class QuoteSup { public string TaxNo, Sangho, Name, Addr, Upte, Jong, Tel, Fax; }
        /// <summary>
        /// Dapper fills this by column alias from the WJ000 query. Every value is still passed
        /// through SS before it is copied into QuoteSup.
        /// </summary>
        private sealed class QuoteSupRow
        {
            public string TaxNo { get; set; } = "";
            public string Sangho { get; set; } = "";
            public string Name { get; set; } = "";
            public string Addr1 { get; set; } = "";
            public string Addr2 { get; set; } = "";
            public string Upte { get; set; } = "";
            public string Jong { get; set; } = "";
            public string Tel { get; set; } = "";
            public string Fax { get; set; } = "";
        }
        /// <summary>
        /// One printed quote row, copied from a grid row. Hap is the amount shown per line and
        /// summed in the workbook; Amt and Vat feed only the _qTotAmt and _qTotVat totals.
        /// </summary>
        private sealed class QuoteLine
        {
            public int Seq;
            public string Jpnm = "", Unit = "", Danwi = "";
            public decimal Cnt, Box, Ea, Tot, BoxGa, Danga, Amt, Vat, Hap;
            public string Memo = "";
        }

        /// <summary>
        /// Key selects the QuoteLine field in QVal. W is the Excel column width. Num switches the
        /// cell to numeric formatting.
        /// </summary>
        private sealed class QCol
        {
            public string Key, Name; public double W; public bool Num, Vis;
            public QCol(string k, string n, double w, bool num, bool vis) { Key = k; Name = n; W = w; Num = num; Vis = vis; }
        }
        /// <summary>
        /// List order is sheet column order, always twelve entries. Only the box-count,
        /// total-quantity and box-price columns take their Vis flag from _qtyRule; all the others
        /// are constructed visible.
        /// </summary>
        private List<QCol> QuoteCols()
        {
            bool boxQty = QtyRule.UseBoxQty(_qtyRule), totQty = QtyRule.UseTotQty(_qtyRule), boxGa = QtyRule.UseBoxGa(_qtyRule);
            return new List<QCol> {
                new QCol("seq","순번",5,false,true), new QCol("nm","품명",34,false,true), new QCol("unit","규격",12,false,true),
                new QCol("dw","단위",6,false,true), new QCol("cnt","입수",6,true,true),
                new QCol("box","박스수",8,true,boxQty), new QCol("ea","낱개수",8,true,true), new QCol("tot","총수량",9,true,totQty),
                new QCol("bga","박스가",11,true,boxGa), new QCol("ega","낱개가",11,true,true), new QCol("hap","금액",13,true,true),
                new QCol("memo","참고사항",16,false,true) };
        }
        /// <summary>
        /// Unknown keys fall through to Memo, which is also how "memo" is served. Seq comes back as
        /// a boxed int, the amounts as boxed decimals.
        /// </summary>
        private static object QVal(QCol c, QuoteLine l)
        {
            switch (c.Key) { case "seq": return l.Seq; case "nm": return l.Jpnm; case "unit": return l.Unit; case "dw": return l.Danwi; case "cnt": return l.Cnt;
                case "box": return l.Box; case "ea": return l.Ea; case "tot": return l.Tot; case "bga": return l.BoxGa; case "ega": return l.Danga; case "hap": return l.Hap; default: return l.Memo; }
        }

        /// <summary>
        /// Writes the sheet top to bottom with r as the running row cursor: title, date, customer,
        /// supplier box, notes, item header, lines, total row, closing notes, then page setup.
        /// </summary>
        private void BuildQuoteWorkbook(string path)
        {
            var cols = QuoteCols();
            int NC = cols.Count;
            using var wb = new ClosedXML.Excel.XLWorkbook();
            var ws = wb.Worksheets.Add("견적서");
            ws.Style.Font.FontName = "맑은 고딕"; ws.Style.Font.FontSize = 10;
            for (int i = 0; i < NC; i++) ws.Column(i + 1).Width = cols[i].W;
            int r = 1;
            // Local helper that writes one supplier row and advances the shared cursor r. With NC
            // = 12, half is 6: label in column 1, first value merged over columns 2–6, second
            // label in column 7, second value over columns 8–12.
            void SupRow(string l1, string v1, string l2, string v2)
            {
                ws.Cell(r, 1).Value = l1; ws.Cell(r, 1).Style.Font.SetBold().Fill.SetBackgroundColor(XLColor.FromArgb(238, 240, 246));
                // Math.Max keeps at least column 2 for the first value, even if NC were very
                // small.
                int half = Math.Max(2, NC / 2);
                ws.Range(r, 2, r, half).Merge().Value = v1;
                // The second pair is written only when at least one column remains after its
                // label.
                if (l2 != null && NC > half + 1)
                {
                    ws.Cell(r, half + 1).Value = l2; ws.Cell(r, half + 1).Style.Font.SetBold().Fill.SetBackgroundColor(XLColor.FromArgb(238, 240, 246));
                    ws.Range(r, half + 2, r, NC).Merge().Value = v2;
                }
                r++;
            }
            var t = ws.Range(r, 1, r, NC).Merge(); t.Value = "견  적  서";
            t.Style.Font.SetBold().Font.SetFontSize(22); t.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Center);
            // Adding 2 leaves a blank spacer row under the title.
            ws.Row(r).Height = 34; r += 2;
            // Month and day are zero-padded, so "3" becomes "03" and the date reads as year-MM-DD.
            string dt = $"{txtYY.Text.Trim()}-{txtMM.Text.Trim().PadLeft(2, '0')}-{txtDD.Text.Trim().PadLeft(2, '0')}";
            ws.Cell(r, 1).Value = "견적일자"; ws.Cell(r, 1).Style.Font.SetBold();
            // Math.Min keeps the merge inside the sheet's column count.
            ws.Range(r, 2, r, Math.Min(4, NC)).Merge().Value = dt; r++;
            var cn = ws.Range(r, 1, r, Math.Min(6, NC)).Merge(); cn.Value = (_qCustNm.Length > 0 ? _qCustNm : "") + " 귀중";
            cn.Style.Font.SetBold().Font.SetFontSize(14); r += 2;
            var sh = ws.Range(r, 1, r, NC).Merge(); sh.Value = "공 급 자";
            sh.Style.Font.SetBold(); sh.Style.Fill.SetBackgroundColor(XLColor.FromArgb(214, 219, 227));
            sh.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Center); r++;
            // supTop marks the first supplier row so the border below can cover the whole block,
            // including the address row.
            int supTop = r;
            SupRow("사업자 번호", _qSup.TaxNo, "공급자 상호", _qSup.Sangho);
            SupRow("업태", _qSup.Upte, "종목", _qSup.Jong);
            SupRow("전 화 번 호", _qSup.Tel, "팩스", _qSup.Fax);
            ws.Cell(r, 1).Value = "주소"; ws.Cell(r, 1).Style.Font.SetBold().Fill.SetBackgroundColor(XLColor.FromArgb(238, 240, 246));
            ws.Range(r, 2, r, NC).Merge().Value = _qSup.Addr; r++;
            // Thin outer and hairline inner borders frame only the supplier rows.
            var supR = ws.Range(supTop, 1, r - 1, NC); supR.Style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thin; supR.Style.Border.InsideBorder = ClosedXML.Excel.XLBorderStyleValues.Hair;
            // 안내문
            r++; ws.Range(r, 1, r, NC).Merge().Value = "1. 귀업소의 무궁한 발전을 기원합니다."; r++;
            ws.Range(r, 1, r, NC).Merge().Value = "2. 하기와 같이 견적하오니 검토후 연락 부탁 드리오며 아울러 거래가 이루어 지기를 희망합니다."; r++;
            var qa = ws.Range(r, 1, r, NC).Merge(); qa.Value = "VAT 포함단가"; qa.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Right); r += 2;
            // headRow is reused for the item-table border and as the print title row.
            int headRow = r;
            for (int i = 0; i < NC; i++) { var c = ws.Cell(r, i + 1); c.Value = cols[i].Name; c.Style.Font.SetBold(); c.Style.Fill.SetBackgroundColor(XLColor.FromArgb(214, 219, 227)); c.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Center); }
            ws.Row(r).Height = 20; r++;
            foreach (var l in _qLines)
            {
                for (int i = 0; i < NC; i++)
                {
                    var c = ws.Cell(r, i + 1); object v = QVal(cols[i], l);
                    // A zero box or unit count is left blank, while other numeric zeros print as
                    // 0. Whole numbers use "#,##0"; fractions keep up to two decimals, so 12.5
                    // shows as 12.5 and 3 as 3.
                    if (cols[i].Num) { decimal d = Convert.ToDecimal(v); if (d != 0 || (cols[i].Key != "box" && cols[i].Key != "ea")) { c.Value = d; c.Style.NumberFormat.SetFormat(d == Math.Truncate(d) ? "#,##0" : "#,##0.##"); c.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Right); } }
                    else { c.Value = Convert.ToString(v); c.Style.Alignment.SetHorizontal(cols[i].Key == "nm" || cols[i].Key == "memo" || cols[i].Key == "unit" ? ClosedXML.Excel.XLAlignmentHorizontalValues.Left : ClosedXML.Excel.XLAlignmentHorizontalValues.Center); }
                }
                r++;
            }
            // amtIdx is zero-based, so the label merges columns 1..amtIdx and the total lands in
            // amtIdx+1, the amount column itself. For index 10, the label spans 1–10 and the total
            // sits in column 11. If no "hap" column exists, the last column is used.
            int amtIdx = cols.FindIndex(x => x.Key == "hap"); if (amtIdx < 0) amtIdx = NC - 1;
            var sm = ws.Range(r, 1, r, amtIdx).Merge(); sm.Value = "견적합계";
            sm.Style.Font.SetBold(); sm.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Center);
            // The total is summed here from each line's Hap.
            var sv = ws.Cell(r, amtIdx + 1); sv.Value = _qLines.Sum(x => x.Hap);
            sv.Style.Font.SetBold(); sv.Style.NumberFormat.SetFormat("#,##0"); sv.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Right);
            // Any columns after the amount column are merged into one blank cell; with twelve
            // columns this is just column 12.
            if (NC > amtIdx + 1) ws.Range(r, amtIdx + 2, r, NC).Merge();
            ws.Range(r, 1, r, NC).Style.Fill.SetBackgroundColor(XLColor.FromArgb(232, 236, 246));
            // The medium outer border runs from the header row through the total row.
            var all = ws.Range(headRow, 1, r, NC);
            all.Style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Medium; all.Style.Border.InsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thin;
            // 품목 끝 → 견적서 보조문
            r += 2;
            ws.Range(r, 1, r, NC).Merge().Value = "상기 품목은 시장 사정에 따라 다소 변경 될 수 있으며 단가는 작성일 기준입니다."; r++;
            ws.Range(r, 1, r, NC).Merge().Value = "상기 품목외 식재료에 관한 모든 제품이 구비되어 있습니다.";
            ws.PageSetup.PaperSize = ClosedXML.Excel.XLPaperSize.A4Paper;
            ws.PageSetup.PageOrientation = ClosedXML.Excel.XLPageOrientation.Portrait;
            ws.PageSetup.Margins.SetTop(0.5).SetBottom(0.5).SetLeft(0.4).SetRight(0.4);
            // The header row repeats on every printed page. FitToPages(1, 0) fits the width to one
            // page and leaves the page count free.
            ws.PageSetup.SetRowsToRepeatAtTop(headRow, headRow); ws.PageSetup.FitToPages(1, 0);
            wb.SaveAs(path);
        }

        /// <summary>
        /// Sets up an A4 portrait PrintDocument for the quotation and hands it to SaleDocForms for
        /// preview or printing.
        /// </summary>
        private void DoQuotePrint()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            if (!GatherQuoteData()) return;
            if (_qLines == null || _qLines.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            // Ceiling division: with 20 lines per page, 25 lines give (25 + 19) / 20 = 2 pages.
            _qTotalPages = (_qLines.Count + QUOTE_LINES_PER_PAGE - 1) / QUOTE_LINES_PER_PAGE;
            var pd = new PrintDocument();
            pd.DocumentName = "견적서";
            pd.DefaultPageSettings.Landscape = false;
            // The A4 search that follows reads PaperSizes from whatever printer ApplyPrinter
            // leaves selected.
            pd.OriginAtMargins = false; AppGlobals.ApplyPrinter(pd, this);
            // Any failure while listing paper sizes keeps the printer's default paper.
            try { foreach (PaperSize ps in pd.PrinterSettings.PaperSizes) if (ps.Kind == PaperKind.A4) { pd.DefaultPageSettings.PaperSize = ps; break; } } catch { }
            // Preview and a later print each raise BeginPrint, so resetting the page index makes
            // every run start from page one.
            pd.BeginPrint += (s, ev) => { _qPageIdx = 0; };
            SaleDocForms.AttachOffset(pd, "QUOTE");
            pd.PrintPage += Quote_PrintPage;
            try { SaleDocForms.Output(this, pd, "QUOTE", "견적서 미리보기"); }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.DoQuotePrint", ex); MessageBox.Show("미리보기 오류: " + ex.Message, Text); }
        }

        /// <summary>
        /// Refreshes all the shared quote fields from the form and the database. On any exception
        /// it logs, shows a message and returns false, leaving the fields partly filled.
        /// </summary>
        private bool GatherQuoteData()
        {
            try
            {
                _qCustNm = SS(cboCust.Text);
                // This date text is built from the unpadded year, month and day fields, unlike the
                // padded date in the workbook.
                _qDateStr = $"{txtYY.Text.Trim()}년 {txtMM.Text.Trim()}월 {txtDD.Text.Trim()}일";
                _qSup = new QuoteSup();
                // A new list on each call keeps repeated exports from piling up earlier lines.
                _qLines = new List<QuoteLine>();
                using (var conn = DbHelper.GetMainConnection())
                {
                    // An empty business code falls back to "0000".
                    string saupCd = string.IsNullOrEmpty(AppGlobals.SaupCd) ? "0000" : AppGlobals.SaupCd;
                    var s = conn.QueryFirstOrDefault<QuoteSupRow>("SELECT taxno_000 AS TaxNo, sangho_000 AS Sangho, name_000 AS Name, addr1_000 AS Addr1, addr2_000 AS Addr2, upte_000 AS Upte, jong_000 AS Jong, telno1_000 AS Tel, faxno_000 AS Fax FROM WJ000 WHERE code_000=@S", new { S = saupCd });
                    // The fallback query runs only when the first lookup missed and did not
                    // already use "0000", so the same query is never repeated.
                    if (s == null && saupCd != "0000") s = conn.QueryFirstOrDefault<QuoteSupRow>("SELECT taxno_000 AS TaxNo, sangho_000 AS Sangho, name_000 AS Name, addr1_000 AS Addr1, addr2_000 AS Addr2, upte_000 AS Upte, jong_000 AS Jong, telno1_000 AS Tel, faxno_000 AS Fax FROM WJ000 WHERE code_000='0000'");
                    // When neither lookup finds a row, the supplier fields stay unassigned.
                    if (s != null)
                    {
                        _qSup.TaxNo = SS(s.TaxNo); _qSup.Sangho = SS(s.Sangho); _qSup.Name = SS(s.Name);
                        // Trim drops the joining space when either address part is empty.
                        _qSup.Addr = (SS(s.Addr1) + " " + SS(s.Addr2)).Trim();
                        _qSup.Upte = SS(s.Upte); _qSup.Jong = SS(s.Jong); _qSup.Tel = SS(s.Tel); _qSup.Fax = SS(s.Fax);
                    }
                }
                int seq = 0;
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    // The grid's placeholder row for new entries holds no data.
                    if (row.IsNewRow) continue;
                    // Grid cells are read by their G_ column constants.
                    string cd = SS(Conversions.ToString(row.Cells[G_JPCD].Value)); string jp = SS(Conversions.ToString(row.Cells[G_JPNM].Value));
                    // Rows with neither item code nor name are skipped without using a number, so
                    // a blank row between items still yields 1, 2, 3.
                    if (cd.Length == 0 && jp.Length == 0) continue;
                    seq++;
                    _qLines.Add(new QuoteLine
                    {
                        Seq = seq, Jpnm = jp, Unit = SS(Conversions.ToString(row.Cells[G_UNIT].Value)), Danwi = SS(Conversions.ToString(row.Cells[G_MGMTDW].Value)),
                        Cnt = ParseN(Conversions.ToString(row.Cells[G_CNT].Value)), Box = ParseN(Conversions.ToString(row.Cells[G_BOX].Value)), Ea = ParseN(Conversions.ToString(row.Cells[G_EA].Value)),
                        Tot = ParseN(Conversions.ToString(row.Cells[G_TOT].Value)), BoxGa = ParseN(Conversions.ToString(row.Cells[G_BOXGA].Value)), Danga = ParseN(Conversions.ToString(row.Cells[G_DANGA].Value)),
                        Amt = ParseN(Conversions.ToString(row.Cells[G_AMT].Value)), Vat = ParseN(Conversions.ToString(row.Cells[G_VAT].Value)), Hap = ParseN(Conversions.ToString(row.Cells[G_HAP].Value)),
                        Memo = SS(Conversions.ToString(row.Cells[G_MEMO].Value))
                    });
                }
                // Totals are taken over the kept lines only, after the loop has finished.
                _qTotAmt = _qLines.Sum(x => x.Amt); _qTotVat = _qLines.Sum(x => x.Vat); _qTotHap = _qLines.Sum(x => x.Hap);
                return true;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.GatherQuoteData", ex); MessageBox.Show("견적서 데이터 오류: " + ex.Message, Text); return false; }
        }

}
}
