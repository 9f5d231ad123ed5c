/*
 * Builds a purchase order ("발주서") from the grid rows and the company master, either as an Excel
 * workbook or as a print preview. GatherOrderData fills the shared fields _oCustNm, _oCo and
 * _oLines from table WJ000 (company) and table WJ020 (per-item pack count), and BuildOrderWorkbook
 * and the print path both read those fields, so they must be filled first. PrepareOrderDoc runs
 * the input checks and calls GatherOrderData before DoOrderPrint sets up printing. OrderCols
 * defines the column list used by the workbook, OrderNum maps a column to a line's numeric value,
 * and IsOrderSumCol picks the totalled columns. OrderLayout turns a page height in points into a
 * body row count, which is used for workbook padding and for print pagination.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    public partial class frmDN1150 : Form
    {
        /// <summary>
        /// Lays out the sheet top to bottom with one running row counter: title, company box with
        /// date and customer beside it, notes, header, item lines, blank padding, total row,
        /// borders, closing notes, then A4 page setup. Each block advances row after setting its
        /// height, so reordering blocks shifts every later position.
        /// </summary>
        void BuildOrderWorkbook(string path)
        {
            // OrderCols always returns nine entries and Enabled is not checked here, so the
            // workbook writes every column and nCol is 9.
            var cols = OrderCols();
            int nCol = cols.Count;
            XLColor gray = XLColor.FromArgb(210, 210, 210);

            using (var wb = new XLWorkbook())
            {
                IXLWorksheet ws = wb.Worksheets.Add("발주서");
                // Gray, bold, centred label cell; a range is merged only when it spans more than
                // one column.
                void Lbl(int row, int c1, int c2, string text)
                {
                    IXLRange r = c1 == c2 ? ws.Range(row, c1, row, c1) : ws.Range(row, c1, row, c2).Merge();
                    r.FirstCell().Value = text;
                    r.Style.Font.SetBold().Font.SetFontSize(9);
                    r.Style.Fill.SetBackgroundColor(gray);
                    r.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                }
                // Value cell; null text is written as an empty string, and shrink-to-fit keeps
                // long values inside the merged width.
                void Val(int row, int c1, int c2, string text)
                {
                    IXLRange r = c1 == c2 ? ws.Range(row, c1, row, c1) : ws.Range(row, c1, row, c2).Merge();
                    r.FirstCell().Value = text ?? "";
                    r.Style.Font.SetFontSize(9);
                    r.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);
                    r.Style.Alignment.SetShrinkToFit(true);
                }

                ws.Style.Font.FontName = "굴림";
                ws.Style.Font.FontSize = 10;
                ws.Style.Alignment.SetVertical(XLAlignmentVerticalValues.Center);
                // Column widths come from XlsW, which OrderCols never sets below 4.
                for (int i = 0; i < nCol; i++) ws.Column(i + 1).Width = cols[i].XlsW;

                int row = 1;
                // 제목
                IXLRange t = ws.Range(row, 1, row, nCol).Merge();
                t.Value = "발 주 서";
                t.Style.Font.SetBold().Font.SetFontSize(20);
                t.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                ws.Row(row).Height = 36;
                row++;
                ws.Row(row).Height = 6;
                row++;

                // Company box geometry: label in column 3, value in 4–5, second label, then a
                // second value running to the last column. With nCol = 9 the second label merges
                // columns 6–7 and its value takes 8–9; with fewer columns the second label is
                // column 6 alone.
                int bx0 = row, c2lbl = 3, c2val = 4, c2val2 = 5, c4lbl = 6, c4lbl2 = nCol >= 9 ? 7 : 6, c4val = c4lbl2 + 1, c4val2 = nCol;
                // The date is built from the three text boxes, with month and day left-padded to
                // two digits.
                string s1 = txtYY.Text.Trim() + "-" + txtMM.Text.Trim().PadLeft(2, '0') + "-" + txtDD.Text.Trim().PadLeft(2, '0');

                string[] l231 = { "사업자 번호", "업태", "전 화 번 호" };
                string[] v23 = { _oCo.TaxNo, _oCo.Upte, _oCo.Tel };
                string[] l451 = { "공급자 상호", "종목", "팩스" };
                string[] v45 = { _oCo.Sangho, _oCo.Jong, _oCo.Fax };
                // Three rows, each pairing a left label/value with a right label/value from the
                // company record.
                for (int k = 0; k < 3; k++)
                {
                    Lbl(row, c2lbl, c2lbl, l231[k]); Val(row, c2val, c2val2, v23[k]);
                    Lbl(row, c4lbl, c4lbl2, l451[k]); Val(row, c4val, c4val2, v45[k]);
                    ws.Row(row).Height = 19;
                    row++;
                }
                // The address row has no right-hand pair, so its value runs from column 4 to the
                // last column.
                Lbl(row, c2lbl, c2lbl, "주소"); Val(row, c2val, nCol, _oCo.Addr);
                ws.Row(row).Height = 19;
                row++;

                // row has already moved past the address row, so row - 1 is the box's last row;
                // the box covers four rows from column 3 to the last column.
                IXLRange box = ws.Range(bx0, c2lbl, row - 1, nCol);
                box.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                box.Style.Border.InsideBorder = XLBorderStyleValues.Thin;

                // The date and the customer name sit in columns 1–2 beside the company box; the
                // name merges the box's third and fourth rows.
                IXLRange rd = ws.Range(bx0, 1, bx0, 2).Merge();
                rd.Value = s1;
                rd.Style.Font.SetFontSize(11);

                IXLRange la = ws.Range(bx0 + 2, 1, bx0 + 3, 2).Merge();
                la.Value = _oCustNm + " 귀중";
                la.Style.Font.SetBold().Font.SetFontSize(12);
                la.Style.Alignment.SetShrinkToFit(true);

                ws.Row(row).Height = 10;
                row++;

                IXLRange ynote = ws.Range(row, 1, row, nCol).Merge();
                ynote.Value = "1. 귀사의 무궁한 발전을 기원합니다.";
                ws.Row(row).Height = 18;
                row++;
                IXLRange nnote = ws.Range(row, 1, row, nCol).Merge();
                nnote.Value = "2. 하기와 같이 발주하오니 납기 내 납품 부탁드립니다.";
                ws.Row(row).Height = 18;
                row++;
                ws.Row(row).Height = 8;
                row++;

                // th0 is kept for the body border, the medium line under the header and the print
                // title row.
                int th0 = row;
                for (int i = 0; i < nCol; i++)
                {
                    var c = ws.Cell(row, i + 1);
                    c.Value = cols[i].Name;
                    c.Style.Font.SetBold();
                    c.Style.Fill.SetBackgroundColor(gray);
                    c.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                }
                ws.Row(row).Height = 20;
                row++;

                foreach (var ln in _oLines)
                {
                    for (int i = 0; i < nCol; i++)
                    {
                        var c = ws.Cell(row, i + 1);
                        var cd = cols[i];
                        // Numeric columns leave zero values blank. Whole numbers use no decimals
                        // and others show up to two, so 12 shows as "12" and 2.5 as "2.5".
                        if (cd.Num)
                        {
                            decimal n = OrderNum(cd, ln);
                            if (n != 0)
                            {
                                c.Value = n;
                                c.Style.NumberFormat.SetFormat(n == Math.Truncate(n) ? "#,##0" : "#,##0.##");
                                c.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                            }
                        }
                        else
                        {
                            switch (cd.Key)
                            {
                                case "seq": c.Value = ln.Seq; break;
                                case "nm": c.Value = ln.Jpnm; break;
                                case "unit": c.Value = ln.Unit; break;
                                case "dw": c.Value = ln.Danwi; break;
                                // The default branch serves "memo" and any other non-numeric key.
                                default: c.Value = ln.Memo; break;
                            }
                            c.Style.Alignment.SetHorizontal(cd.Key == "seq" || cd.Key == "dw"
                                ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.Left);
                        }
                    }
                    ws.Row(row).Height = 16.5;
                    row++;
                }

                // 용지 한 장 높이 기준으로 본문 행 수를 추정해 빈 줄 패딩
                OrderLayout(842, out _, out _, out int ordRows, out _);
                for (int i = _oLines.Count; i < ordRows; i++)
                {
                    ws.Row(row).Height = 16.5;
                    row++;
                }

                // tb1 is the last body row, including padding, and ends the bordered table range.
                int tb1 = row - 1;
                // With the nine columns, "box" is the first summed column at index 5. The "합계"
                // label therefore merges 1-based columns 1–5, and sums start at 1-based column 6
                // (box).
                int iTot = cols.FindIndex(x => IsOrderSumCol(x.Key));

                IXLRange srFull = ws.Range(row, 1, row, iTot).Merge();
                srFull.Value = "합계";
                srFull.Style.Font.SetBold();
                srFull.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                for (int i = iTot; i < nCol; i++)
                {
                    var cd = cols[i];
                    // Columns after the first summed one that are not summed, such as memo, stay
                    // blank in the total row.
                    if (!IsOrderSumCol(cd.Key)) continue;
                    // Sums go through OrderNum, so a 0 line value adds nothing, and a zero total
                    // is left blank.
                    decimal s = _oLines.Sum(x => OrderNum(cd, x));
                    var c = ws.Cell(row, i + 1);
                    if (s != 0)
                    {
                        c.Value = s;
                        c.Style.NumberFormat.SetFormat(s == Math.Truncate(s) ? "#,##0" : "#,##0.##");
                    }
                    c.Style.Font.SetBold();
                    c.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                }
                ws.Range(row, 1, row, nCol).Style.Fill.SetBackgroundColor(gray);
                ws.Row(row).Height = 18;

                // The header and body get a medium outline with thin inner lines, plus a medium
                // line under the header row.
                IXLRange orderPlain = ws.Range(th0, 1, tb1, nCol);
                orderPlain.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                orderPlain.Style.Border.InsideBorder = XLBorderStyleValues.Thin;
                ws.Range(th0, 1, th0, nCol).Style.Border.BottomBorder = XLBorderStyleValues.Medium;

                // The total row is boxed separately, so its medium outline divides it from the
                // body above.
                IXLRange subRows = ws.Range(row, 1, row, nCol);
                subRows.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                subRows.Style.Border.InsideBorder = XLBorderStyleValues.Thin;
                row++;

                IXLRange ord = ws.Range(row, 1, row, nCol).Merge();
                ord.Value = "상기 품목을 발주하오니 확인 후 납품하여 주시기 바랍니다.";
                ws.Row(row).Height = 17;
                row++;
                IXLRange o2 = ws.Range(row, 1, row, nCol).Merge();
                o2.Value = "납품 수량·일자에 변동이 있을 경우 사전에 연락 부탁드립니다.";
                ws.Row(row).Height = 17;

                // A medium frame surrounds everything from the title to the last closing note.
                ws.Range(1, 1, row, nCol).Style.Border.OutsideBorder = XLBorderStyleValues.Medium;

                ws.PageSetup.PaperSize = XLPaperSize.A4Paper;
                ws.PageSetup.PageOrientation = XLPageOrientation.Portrait;
                ws.PageSetup.Margins.SetTop(0.4).SetBottom(0.4).SetLeft(0.4).SetRight(0.4);
                ws.PageSetup.CenterHorizontally = true;
                // The header row repeats on every printed page; FitToPages(1, 0) fits the width to
                // one page and leaves the height unlimited.
                ws.PageSetup.SetRowsToRepeatAtTop(th0, th0);
                ws.PageSetup.FitToPages(1, 0);

                wb.SaveAs(path);
            }
        }

        /// <summary>
        /// Works in points. It subtracts the bottom margin, then the footer height plus 15, and
        /// divides what remains below O_HDR_B into 15-point rows, with at least 5 rows. rowH
        /// spreads that space evenly: 400 points gives floor(400 / 15) = 26 rows, each 400 / 26 ≈
        /// 15.38 high.
        /// </summary>
        static void OrderLayout(float pageHpt, out float frameB, out float tblB, out int rows, out float rowH)
        {
            frameB = pageHpt - O_PAGE_BM;
            tblB = frameB - O_FOOT_H - 15f;
            rows = Math.Max(5, (int)Math.Floor((tblB - O_HDR_B) / 15f));
            rowH = (tblB - O_HDR_B) / rows;
        }

        /// <summary>
        /// Keeps only the digits. When exactly ten remain they are grouped 3-2-5, so "1234567890"
        /// becomes "123-45-67890"; any other input is returned trimmed, with null becoming "".
        /// </summary>
        static string FmtTaxNo(string s)
        {
            s = (s ?? "").Trim();
            string dg = new string(s.Where(char.IsDigit).ToArray());
            if (dg.Length != 10) return s;
            return dg.Substring(0, 3) + "-" + dg.Substring(3, 2) + "-" + dg.Substring(5, 5);
        }

        // 인쇄/미리보기 전 체크와 데이터 수집
        bool PrepareOrderDoc(string verb)
        {
            // The verb is inserted into the "no data" message, so each caller's action word
            // appears in it.
            if (VisibleRowCount() <= 0) { MessageBox.Show(verb + "할 자료가 없습니다.", Text); return false; }
            if (txtCustCd.Text.Trim().Length == 0) { MessageBox.Show("매입처를 먼저 입력하세요.", Text); txtCustNm.Focus(); return false; }
            // GatherOrderData returns true even when no row qualifies, so the empty-lines check
            // after it is still needed.
            if (!GatherOrderData()) return false;
            if (_oLines == null || _oLines.Count == 0)
            {
                MessageBox.Show("발주량이 입력된 품목이 없습니다.", Text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Page count and rows per page are worked out before the preview opens, because
        /// Order_PrintPage depends on _oRowsPerPage, _oTotalPages and _oPageIdx.
        /// </summary>
        void DoOrderPrint()
        {
            if (!PrepareOrderDoc("인쇄")) return;
            var pd = new System.Drawing.Printing.PrintDocument();
            pd.DocumentName = "발주서";
            pd.DefaultPageSettings.Landscape = false;
            pd.OriginAtMargins = false;
            AppGlobals.ApplyPrinter(pd, this);
            try
            {
                // Chooses the printer's A4 entry if one is listed; any exception here is ignored
                // and the default paper stays in place.
                foreach (System.Drawing.Printing.PaperSize s in pd.PrinterSettings.PaperSizes)
                    if (s.Kind == System.Drawing.Printing.PaperKind.A4) { pd.DefaultPageSettings.PaperSize = s; break; }
            }
            catch { }
            _oPageHpt = 842f;
            try
            {
                // PaperSize.Height is in hundredths of an inch, and multiplying by 0.72 converts
                // it to points: 1169 becomes about 841.7. Heights of 400 points or less are
                // ignored and 842 is kept.
                float ph = pd.DefaultPageSettings.PaperSize.Height * 0.72f;
                if (ph > 400) _oPageHpt = ph;
            }
            catch { }
            OrderLayout(_oPageHpt, out _, out _, out _oRowsPerPage, out _);
            // Ceiling division with a minimum of one page: 23 lines at 20 rows per page gives (23
            // + 19) / 20 = 2.
            _oTotalPages = Math.Max(1, (_oLines.Count + _oRowsPerPage - 1) / _oRowsPerPage);
            // BeginPrint resets the page index, so every pass over the document, in preview or on
            // paper, starts from page one.
            pd.BeginPrint += (s, ev) => { _oPageIdx = 0; };
            pd.PrintPage += Order_PrintPage;
            try
            {
                using (var dlg = new PrintPreviewDialog { Document = pd, Text = "발주서 미리보기", WindowState = FormWindowState.Maximized, UseAntiAlias = true })
                {
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    AppGlobals.HookPreviewPrintButton(dlg, pd);
                    dlg.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1150.DoOrderPrint", ex);
                MessageBox.Show("미리보기 오류: " + ex.Message, Text);
            }
        }

        // WJ000(자사 정보) + WJ020(품목 입수) 로 발주서 데이터 수집
        bool GatherOrderData()
        {
            // Resets the shared fields at the start of each call, so nothing carries over from an
            // earlier document.
            try
            {
                _oCustNm = SS(txtCustNm.Text);
                _oCo = new OrderCo();
                _oLines = new List<OrderLine>();
                bool ib = QtyRule.UseBoxQty(_qtyRule);

                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    // An empty business code becomes "0000". If the given code has no WJ000 row,
                    // the "0000" row is tried; if that is missing too, _oCo keeps its default
                    // values.
                    string g = string.IsNullOrEmpty(AppGlobals.SaupCd) ? "0000" : AppGlobals.SaupCd;
                    var co = cn.QueryFirstOrDefault<OrderCoRow>(
                        "SELECT taxno_000 AS TaxNo, sangho_000 AS Sangho, addr1_000 AS Addr1, addr2_000 AS Addr2, upte_000 AS Upte, jong_000 AS Jong, telno1_000 AS Tel, faxno_000 AS Fax FROM WJ000 WHERE code_000=@S",
                        new { S = g });
                    if (co == null && g != "0000")
                        co = cn.QueryFirstOrDefault<OrderCoRow>(
                            "SELECT taxno_000 AS TaxNo, sangho_000 AS Sangho, addr1_000 AS Addr1, addr2_000 AS Addr2, upte_000 AS Upte, jong_000 AS Jong, telno1_000 AS Tel, faxno_000 AS Fax FROM WJ000 WHERE code_000=@S",
                            new { S = "0000" });
                    if (co != null)
                    {
                        _oCo.TaxNo = FmtTaxNo(SS(co.TaxNo));
                        _oCo.Sangho = SS(co.Sangho);
                        // The two address parts are joined and then trimmed, so an empty second
                        // part leaves no trailing space.
                        _oCo.Addr = (SS(co.Addr1) + " " + SS(co.Addr2)).Trim();
                        _oCo.Upte = SS(co.Upte);
                        _oCo.Jong = SS(co.Jong);
                        _oCo.Tel = SS(co.Tel);
                        _oCo.Fax = SS(co.Fax);
                    }

                    var srows = new List<DataGridViewRow>();
                    var ljpcds = new List<string>();
                    // A grid row is kept only if it is not the new-row placeholder, has an item
                    // code and has a positive order quantity. ljpcds collects distinct codes for
                    // the IN query, which Dapper expands from the list.
                    foreach (DataGridViewRow r in dgv.Rows)
                    {
                        if (r.IsNewRow) continue;
                        string jcd = SS(Conversions.ToString(r.Cells[G_JPCD].Value));
                        if (jcd.Length == 0) continue;
                        if (!IsOrderQtyPositive(r)) continue;
                        srows.Add(r);
                        if (!ljpcds.Contains(jcd)) ljpcds.Add(jcd);
                    }
                    // With no qualifying rows, _oLines is left empty and true is returned; callers
                    // treat that as "nothing to order".
                    if (srows.Count == 0) return true;

                    var cnt = new Dictionary<string, decimal>();
                    // A null pack count is stored as 0, and items missing from WJ020 get 0 through
                    // TryGetValue further down.
                    foreach (var c in cn.Query<(string jp, decimal? cnt)>("SELECT jpcd_020 AS jp, cnt_020 AS cnt FROM WJ020 WHERE jpcd_020 IN @J", new { J = ljpcds }))
                        cnt[SS(c.jp)] = c.cnt ?? 0;

                    int seqO = 0;
                    foreach (var r in srows)
                    {
                        string jcd = SS(Conversions.ToString(r.Cells[G_JPCD].Value));
                        decimal ea = ParseN(Conversions.ToString(r.Cells[G_OR].Value));
                        // The box quantity is read only when the quantity rule uses boxes.
                        // Otherwise it is 0 and the total equals the single-piece quantity; in box
                        // mode the total comes from QtyRule.CalcTot.
                        decimal bx = ib ? ParseN(Conversions.ToString(r.Cells[G_ORBOX].Value)) : 0;
                        decimal c1;
                        c1 = cnt.TryGetValue(jcd, out decimal found) ? found : 0;
                        string db = SS(Conversions.ToString(r.Cells[G_DANWI020].Value));
                        // When the G_DANWI020 cell is empty, the unit falls back to the G_DANWI cell.
                        if (db.Length == 0) db = SS(Conversions.ToString(r.Cells[G_DANWI].Value));
                        // Sequence numbers count only the kept rows, so they run 1, 2, 3… whatever
                        // the grid positions are.
                        seqO++;
                        _oLines.Add(new OrderLine
                        {
                            Seq = seqO,
                            Jpnm = SS(Conversions.ToString(r.Cells[G_JPNM].Value)),
                            Unit = SS(Conversions.ToString(r.Cells[G_UNIT].Value)),
                            Danwi = db,
                            Cnt = c1,
                            Box = bx,
                            Ea = ea,
                            Tot = ib ? QtyRule.CalcTot(bx, ea, c1) : ea,
                            Memo = SS(Conversions.ToString(r.Cells[G_MEMO].Value))
                        });
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1150.GatherOrderData", ex);
                MessageBox.Show("발주서 데이터 오류: " + ex.Message, Text);
                return false;
            }
        }

        /// <summary>
        /// Defines nine columns in a fixed order. Box and piece columns are marked Enabled only in
        /// box mode. Without boxes the name, total and memo columns widen to take the freed space.
        /// XlsW is raised to at least 4.
        /// </summary>
        List<OCol> OrderCols()
        {
            bool ib = QtyRule.UseBoxQty(_qtyRule);
            var c = new List<OCol>();
            void A(string k, string n, float xw, double w, bool nm, bool W) => c.Add(new OCol { Key = k, Name = n, PrintW = xw, XlsW = Math.Max(w, 4.0), Num = nm, Enabled = W });
            A("seq", "순번", 22, 5, false, true);
            A("nm", "품명", 0, ib ? 30 : 34, false, true);
            A("unit", "규격", 78, 14, false, true);
            A("dw", "단위", 28, 7, false, true);
            A("cnt", "입수", 28, 7, true, true);
            A("box", "박스", 34, 8, true, ib);
            A("ea", "낱개", 34, 8, true, ib);
            A("tot", "총수량", ib ? 40f : 48f, ib ? 10 : 11, true, true);
            A("memo", "비고", ib ? 110f : 130f, ib ? 22 : 26, false, true);
            return c;
        }

        /// <summary>
        /// Returns 0 for any non-numeric key, which the callers treat as "leave blank".
        /// </summary>
        static decimal OrderNum(OCol c, OrderLine l)
        {
            switch (c.Key)
            {
                case "cnt": return l.Cnt;
                case "box": return l.Box;
                case "ea": return l.Ea;
                case "tot": return l.Tot;
                default: return 0;
            }
        }

        /// <summary>
        /// The pack count (cnt) is numeric but is not totalled; only box, piece and total
        /// quantities are.
        /// </summary>
        static bool IsOrderSumCol(string key)
        {
            return key == "box" || key == "ea" || key == "tot";
        }
    }
}
