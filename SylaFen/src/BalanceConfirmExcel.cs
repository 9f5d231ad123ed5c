/*
 * Builds a balance confirmation sheet from two grids and two database lookups, then saves it as an
 * .xlsx file with ClosedXML. Export does all of the work: it asks for a file path, loads the
 * supplier and receiver details, and writes blocks from the top down with one running row counter,
 * so each block starts where the previous one ended. The table has seven logical columns laid onto
 * eight sheet columns through ColSt/ColEd, and Cell and BoxRow both depend on that mapping. Lookup
 * failures are logged and give empty parties, so the sheet is still produced.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>
    /// 잔액확인서 엑셀 출력.
    /// 헤더(제목·조회구간·거래처·출력일자) + 데이터 표(일자/매출/반품/순매출/수금액/할인/현미수) + 합계·안내문·공급자/공급받는자 표.
    /// </summary>
    public static class BalanceConfirmExcel
    {
        /// <summary>
        /// Used only when data is shorter than 33 rows: with 10 data rows, one merged blank-marker
        /// row and 22 bordered blank rows are added. With 33 or more data rows, no filler rows are
        /// added.
        /// </summary>
        private const int TARGET_ROWS = 33;   // 데이터 부족분만큼 빈 줄로 채움
        private const int LAST_COL = 8;       // A~H
        /// <summary>
        /// The plain format shows up to two decimals. The signed format rounds to whole numbers and
        /// shows negatives in red.
        /// </summary>
        private const string NumFmt = "#,##0.##";
        private const string NumFmtSign = "#,##0;[Red]-#,##0";
        /// <summary>
        /// The seven headers set the loop length for the header row, the data rows and BoxRow, so
        /// DgvIdx, ColSt and ColEd must keep the same length.
        /// </summary>
        private static readonly string[] Hdrs = { "일자", "매출", "반품", "순매출", "수금액", "할인", "현미수" };
        // 출력 열 ↔ 그리드 컬럼 인덱스
        private static readonly int[] DgvIdx = { 0, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// Logical column i covers sheet columns ColSt[i] to ColEd[i]. Only the date column spans
        /// two columns (A:B); the other six map one-to-one onto C through H.
        /// </summary>
        private static readonly int[] ColSt = { 1, 3, 4, 5, 6, 7, 8 };
        private static readonly int[] ColEd = { 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// Holds one party's seven printable fields. Each defaults to an empty string, so a missing
        /// lookup prints blank cells instead of failing.
        /// </summary>
        private class Party
        {
            public string TaxNo { get; set; } = "";
            public string Sangho { get; set; } = "";
            public string Name { get; set; } = "";
            public string Upte { get; set; } = "";
            public string Jong { get; set; } = "";
            public string TelNo { get; set; } = "";
            public string Addr { get; set; } = "";
        }

        // ==================== 메인 출력 ====================

        /// <summary>
        /// 잔액확인서 ClosedXML 출력.
        /// title      = 제목
        /// periodStr  = "2026-05-14 ~ 2026-05-15"
        /// custDisplay= 거래처 표시값
        /// custCd     = 거래처코드 (거래처 정보 표)
        /// </summary>
        public static void Export(Form owner, DataGridView dgv, DataGridView dgvHap,
                                  string title, string periodStr, string custDisplay, string custCd)
        {
            // Returns before any dialog or folder is created. dgvHap is not checked here; the sum
            // row checks it itself.
            if (dgv == null || dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Creates an "excel" folder under the application base directory if it is missing, so
            // the dialog can open there.
            string excelDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            if (!Directory.Exists(excelDir)) Directory.CreateDirectory(excelDir);

            using var sfd = new SaveFileDialog
            {
                Filter = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName = $"{GridReportHelper.SafeFileName(title)}_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = excelDir,
                Title = "엑셀 저장"
            };
            // Cancelling returns before the cursor changes, so nothing needs restoring.
            if (sfd.ShowDialog(owner) != DialogResult.OK) return;

            try
            {
                // Both the success path and the catch block set the cursor back to default.
                owner.Cursor = Cursors.WaitCursor;
                var supplier = LoadSupplier();
                var receiver = LoadReceiver(custCd);

                using var wb = new XLWorkbook();
                // The title becomes the sheet name only after SafeSheet removes characters Excel
                // rejects and trims the length.
                var ws = wb.Worksheets.Add(SafeSheet(title));
                ws.Style.Font.FontName = "맑은 고딕";
                ws.Style.Font.FontSize = 10;
                ws.Style.Alignment.WrapText = false;

                // 컬럼 폭
                double[] colW = { 11, 7, 15, 13, 12, 13, 9, 15 };
                // colW has one width per sheet column, up to LAST_COL (eight).
                for (int i = 0; i < LAST_COL; i++) ws.Column(i + 1).Width = colW[i];

                // r is the 1-based sheet row. Row 1 is a spacer, row 2 the title, rows 3–4 the sub
                // lines, row 5 a spacer, row 6 the table header, and data starts at row 7.
                int r = 1;
                ws.Row(r).Height = 6; r++;                      // 상단 여백 행1
                var row2 = ws.Range(r, 1, r, LAST_COL).Merge();  // 제목
                row2.Value = title;
                row2.Style.Font.FontSize = 18;
                row2.Style.Font.Bold = true;
                row2.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                row2.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                ws.Row(r).Height = 30; r++;

                // ---- 헤더 안내 2행 (조회구간·공급자 상호 / 거래처·출력일자) ----
                string headPeriod = string.IsNullOrEmpty(periodStr) ? "" : "조회구간 : " + periodStr;
                string headCust = string.IsNullOrEmpty(custDisplay) ? "" : custDisplay;
                // The left text goes into A:E and the right text into F:H. The first line pairs
                // the period with the supplier's trade name; the second pairs the customer with
                // today's date and a literal "#1".
                SubLine(ws, r, headPeriod, supplier.Sangho);
                r++;
                SubLine(ws, r, headCust, $"{DateTime.Now:yyyyMMdd} #1");
                r++;
                ws.Row(r).Height = 4; r++;                      // 간격

                // ---- 표 머리행 (굵은글씨 + 회색 배경 + 굵은 테두리) ----
                for (int i = 0; i < Hdrs.Length; i++)
                {
                    // For column 0, Cell merges A:B, so the date header spans two sheet columns.
                    var c = Cell(ws, r, i);
                    c.Value = Hdrs[i];
                    c.Style.Font.Bold = true;
                    c.Style.Fill.BackgroundColor = XLColor.FromArgb(220, 220, 220);
                    c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                }
                // Borders are drawn after the values, one box per logical cell, so the merged A:B
                // range gets a single outline.
                BoxRow(ws, r, XLBorderStyleValues.Medium);
                ws.Row(r).Height = 20; r++;

                // ---- 데이터 행 ----
                int dataCount = dgv.Rows.Count;
                for (int i = 0; i < dataCount; i++)
                {
                    for (int j = 0; j < Hdrs.Length; j++)
                    {
                        // DgvIdx picks the grid column for each logical column: for example, j=1
                        // reads grid column 3, so grid columns 1 and 2 are never exported. Every
                        // value passes through GridDateShort.Shorten, and a null result becomes an
                        // empty string.
                        string s = GridDateShort.Shorten(dgv.Rows[i].Cells[DgvIdx[j]].Value?.ToString()) ?? "";
                        var c = Cell(ws, r, j);
                        if (j == 0)
                        {
                            // The text format "@" stops Excel from turning the date string into a
                            // date serial number.
                            c.Style.NumberFormat.Format = "@";
                            c.Value = s;
                            c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                        }
                        else
                        {
                            // 반품·순매출은 음수 빨강 서식
                            SetNum(c, s, j == 2 || j == 3);
                        }
                    }
                    BoxRow(ws, r, XLBorderStyleValues.Thin);
                    ws.Row(r).Height = 16;
                    r++;
                }

                // ---- 여백 채움 ----
                if (dataCount < TARGET_ROWS)
                {
                    // The first filler row is one merged A:H cell holding the blank-marker text.
                    // Every later filler row gets only thin per-column boxes.
                    for (int i = dataCount; i < TARGET_ROWS; i++)
                    {
                        if (i == dataCount)
                        {
                            var empty = ws.Range(r, 1, r, LAST_COL).Merge();
                            empty.Value = "----<이 하 여 백>----";
                            empty.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                            empty.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                            empty.Style.Border.OutsideBorderColor = XLColor.Black;
                        }
                        else
                        {
                            BoxRow(ws, r, XLBorderStyleValues.Thin);
                        }
                        ws.Row(r).Height = 16;
                        r++;
                    }
                }

                // ---- 합계 행 (dgv_Hap 행0) ----
                var lab = Cell(ws, r, 0);
                // The label is written even when no sum grid is available, so the sum row always
                // appears.
                lab.Value = "합계";
                lab.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                // Only row 0 of dgvHap is read. Its grid columns 2–7 fill logical columns 1–6, an
                // offset that differs from DgvIdx in the data loop. If dgvHap is null or empty,
                // the row holds just the label and its styling.
                if (dgvHap != null && dgvHap.Rows.Count > 0)
                {
                    for (int j = 0; j < 6; j++)   // 매출 ~ 현미수
                    {
                        string s = GridDateShort.Shorten(dgvHap.Rows[0].Cells[2 + j].Value?.ToString()) ?? "";
                        // j counts the six sums from zero, so j==1 and j==2 are 반품 and 순매출. These
                        // match j==2 and j==3 in the data loop.
                        SetNum(Cell(ws, r, j + 1), s, j == 1 || j == 2);   // 반품·순매출은 음수 빨강 서식
                    }
                }
                // Bold and fill are applied to the whole A:H range, then BoxRow adds the medium
                // borders over them.
                var sumRow = ws.Range(r, 1, r, LAST_COL);
                sumRow.Style.Font.Bold = true;
                sumRow.Style.Fill.BackgroundColor = XLColor.FromArgb(200, 200, 200);
                BoxRow(ws, r, XLBorderStyleValues.Medium);
                ws.Row(r).Height = 20; r++;

                // ---- 안내문 2줄 ----
                ws.Row(r).Height = 8; r++;   // 상단 여백
                // Each note goes into column A only, without merging. Wrapping is off for the
                // sheet, so the text runs visually across the empty cells to its right.
                string[] notes = { "상기 내용과 같이 거래내역을 발송합니다.", "귀사의 잔액을 확인하여 주시기 바랍니다." };
                foreach (var note in notes)
                {
                    var nc = ws.Cell(r, 1);
                    nc.Value = note;
                    nc.Style.Font.FontSize = 10.5;
                    nc.Style.Font.Bold = true;
                    ws.Row(r).Height = 17;
                    r++;
                }
                ws.Row(r).Height = 8; r++;   // 하단 여백

                // ---- 공급자 / 공급 받는 자 표 (4칸/4칸 병합) ----
                var sRange = ws.Range(r, 1, r, 4).Merge();
                sRange.Value = "공급자";
                // The supplier header takes A:D and the receiver header takes E:H. This split does
                // not follow the ColSt mapping of the table above.
                var rRange = ws.Range(r, 5, r, LAST_COL).Merge();
                rRange.Value = "공 급 받 는 자";
                foreach (var pr in new[] { sRange, rRange })
                {
                    pr.Style.Font.Bold = true;
                    pr.Style.Fill.BackgroundColor = XLColor.FromArgb(220, 220, 220);
                    pr.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    pr.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
                    pr.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                    pr.Style.Border.OutsideBorderColor = XLColor.Black;
                }
                ws.Row(r).Height = 22; r++;

                // fields, vals and recv are matched by index, so their order must stay the same.
                // Each pass writes one label/value pair for each party.
                string[] fields = { "사업자번호", "상호", "대표자", "업태", "종목", "전화번호", "주소" };
                string[] vals = { supplier.TaxNo, supplier.Sangho, supplier.Name, supplier.Upte, supplier.Jong, supplier.TelNo, supplier.Addr };
                string[] recv = { receiver.TaxNo, receiver.Sangho, receiver.Name, receiver.Upte, receiver.Jong, receiver.TelNo, receiver.Addr };
                for (int i = 0; i < fields.Length; i++)
                {
                    // The label goes in column A and the value is merged across B:D. The receiver
                    // mirrors this with E and F:H.
                    PartyCell(ws.Range(r, 1, r, 1), fields[i], true);              // 좌 라벨 A
                    PartyCell(ws.Range(r, 2, r, 4).Merge(), vals[i], false);       // 좌 값 B:D
                    PartyCell(ws.Range(r, 5, r, 5), fields[i], true);              // 우 라벨 E
                    PartyCell(ws.Range(r, 6, r, LAST_COL).Merge(), recv[i], false); // 우 값 F:H
                    ws.Row(r).Height = 22;
                    r++;
                }

                // ---- 페이지 설정: A4 세로, 너비 1페이지 맞춤 ----
                int lastRow = r - 1;
                ws.PageSetup.PageOrientation = XLPageOrientation.Portrait;
                ws.PageSetup.PaperSize = XLPaperSize.A4Paper;
                // Fits the sheet to one page wide with no height limit, so a long table flows onto
                // more A4 pages.
                ws.PageSetup.FitToPages(1, 0);
                ws.PageSetup.Margins.Top = 0.5;
                ws.PageSetup.Margins.Bottom = 0.3;
                ws.PageSetup.Margins.Left = 0.3;
                ws.PageSetup.Margins.Right = 0.3;
                ws.PageSetup.Margins.Header = 0.2;
                ws.PageSetup.Margins.Footer = 0.2;
                ws.PageSetup.CenterHorizontally = true;
                // The print area runs from row 1 to the last row written, which is r-1 because r
                // has already moved past it.
                ws.PageSetup.PrintAreas.Add(1, 1, lastRow, LAST_COL);

                // Any exception thrown while saving falls into the catch block, which logs it,
                // restores the cursor and shows the message.
                wb.SaveAs(sfd.FileName);

                owner.Cursor = Cursors.Default;
                GridReportHelper.NotifySavedAndMaybeOpen(sfd.FileName);
            }
            catch (Exception ex)
            {
                owner.Cursor = Cursors.Default;
                ErrorLogger.Log("BalanceConfirmExcel.Export", ex);
                MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ==================== 헬퍼 ====================

        private static IXLCell Cell(IXLWorksheet ws, int row, int i)
        {
            // Merges only when the logical column spans more than one sheet column. Only column 0
            // (A:B) does.
            if (ColSt[i] != ColEd[i])
                ws.Range(row, ColSt[i], row, ColEd[i]).Merge();
            var c = ws.Cell(row, ColSt[i]);
            // Vertical centering is set on the top-left cell, which is also the cell returned for
            // the caller to fill.
            c.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            return c;
        }

        // 표 한 행의 각 칸에 바깥 테두리
        private static void BoxRow(IXLWorksheet ws, int row, XLBorderStyleValues style)
        {
            for (int i = 0; i < Hdrs.Length; i++)
            {
                var rng = ws.Range(row, ColSt[i], row, ColEd[i]);
                rng.Style.Border.OutsideBorder = style;
                rng.Style.Border.OutsideBorderColor = XLColor.Black;
            }
        }

        /// <summary>
        /// 수치 셀로 변환 + 오른쪽 정렬·수치서식 적용.
        /// signRed=true 면 #,##0;[Red]-#,##0, false면 #,##0.## — 0은 빈칸 표시. 숫자가 아니면 원문 그대로.
        /// </summary>
        private static void SetNum(IXLCell c, string s, bool signRed)
        {
            // Thousands separators are removed before parsing, so "1,234.5" becomes 1234.5 and
            // shows as "1,234.5" with the plain format. Parsing follows the current culture.
            string t = (s ?? "").Replace(",", "").Trim();
            if (t.Length == 0)
            {
                // A blank input clears the cell, so an empty grid value leaves the cell empty
                // rather than showing 0.
                c.Value = "";
            }
            else if (decimal.TryParse(t, out decimal d))
            {
                c.Value = d;
                // A zero gets a format with an empty third section, so 0 displays as a blank cell
                // while still being stored as a number.
                if (d == 0m)
                    c.Style.NumberFormat.Format = signRed ? "#,##0;[Red]-#,##0;" : "#,##0.##;-#,##0.##;";
                else
                    c.Style.NumberFormat.Format = signRed ? NumFmtSign : NumFmt;
            }
            else
            {
                // Unparseable text is written exactly as it came in, with its commas kept, but it
                // is still right-aligned.
                c.Value = s;
            }
            c.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
        }

        private static void SubLine(IXLWorksheet ws, int row, string left, string right)
        {
            // The left text is merged across A:E and the right text across F:H, so together they
            // fill all eight sheet columns.
            var a = ws.Range(row, 1, row, 5).Merge();          // A~E 병합
            a.Value = left ?? "";
            a.Style.Font.FontSize = 9.5;
            a.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
            var b = ws.Range(row, 6, row, LAST_COL).Merge();   // F~H 병합
            b.Value = right ?? "";
            b.Style.Font.FontSize = 9.5;
            b.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
            ws.Row(row).Height = 15;
        }

        private static void PartyCell(IXLRange rng, string text, bool isLabel)
        {
            rng.Value = text ?? "";
            // Sets a text number format on label and value cells, for example business numbers and
            // phone numbers.
            rng.Style.NumberFormat.Format = "@";
            rng.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            rng.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
            // Only value ranges shrink to fit, so long addresses stay inside their merged cells.
            // Labels keep their full size.
            rng.Style.Alignment.ShrinkToFit = !isLabel;     // 값 칸은 셀 폭에 맞춰 축소
            if (isLabel)
            {
                rng.Style.Font.Bold = true;
                rng.Style.Fill.BackgroundColor = XLColor.FromArgb(220, 220, 220);
            }
            rng.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
            rng.Style.Border.OutsideBorderColor = XLColor.Black;
        }

        /// <summary>자사(공급자) 정보 — WJ000 code_000 = AppGlobals.SaupCd</summary>
        private static Party LoadSupplier()
        {
            // If no WJ000 row matches, QueryFirstOrDefault returns a default tuple of nulls, and
            // ToParty turns those into empty fields.
            try
            {
                using var conn = DbHelper.GetMainConnection();
                var row = conn.QueryFirstOrDefault<(string taxNo, string sangho, string name, string upte, string jong, string telNo, string addr1, string addr2)>(
                    "SELECT taxno_000, sangho_000, name_000, upte_000, jong_000, telno1_000, " +
                    "ISNULL(addr1_000,''), ISNULL(addr2_000,'') " +
                    "FROM WJ000 WHERE code_000 = @C",
                    new { C = AppGlobals.SaupCd });
                return ToParty(row);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("BalanceConfirmExcel.LoadSupplier", ex);
                return new Party();
            }
        }

        /// <summary>거래처(공급받는자) 정보 — WJ030 custcd_030 기준</summary>
        private static Party LoadReceiver(string custCd)
        {
            // A blank customer code skips the query and returns an empty receiver.
            if (string.IsNullOrWhiteSpace(custCd)) return new Party();
            try
            {
                using var conn = DbHelper.GetMainConnection();
                var row = conn.QueryFirstOrDefault<(string taxNo, string sangho, string name, string upte, string jong, string telNo, string addr1, string addr2)>(
                    "SELECT taxno_030, sangho_030, name_030, upte_030, jong_030, telno1_030, " +
                    "ISNULL(addr11_030,''), ISNULL(addr12_030,'') " +
                    "FROM WJ030 WHERE custcd_030 = @C",
                    new { C = custCd });
                return ToParty(row);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("BalanceConfirmExcel.LoadReceiver", ex);
                return new Party();
            }
        }

        /// <summary>
        /// Trims each field and joins the two address parts with a space, then trims again. So "A"
        /// and "" give "A" with no trailing space.
        /// </summary>
        private static Party ToParty((string taxNo, string sangho, string name, string upte, string jong, string telNo, string addr1, string addr2) row) => new()
        {
            TaxNo = (row.taxNo ?? "").Trim(),
            Sangho = (row.sangho ?? "").Trim(),
            Name = (row.name ?? "").Trim(),
            Upte = (row.upte ?? "").Trim(),
            Jong = (row.jong ?? "").Trim(),
            TelNo = (row.telNo ?? "").Trim(),
            Addr = ((row.addr1 ?? "").Trim() + " " + (row.addr2 ?? "").Trim()).Trim(),
        };

        private static string SafeSheet(string s)
        {
            // An empty title gives "Sheet1". Otherwise each of \ / ? * [ ] : becomes '_', and the
            // name is cut to 31 characters, Excel's sheet-name limit.
            if (string.IsNullOrEmpty(s)) return "Sheet1";
            var sb = new StringBuilder();
            foreach (char c in s)
                sb.Append(@"\/?*[]:".IndexOf(c) >= 0 ? '_' : c);
            var name = sb.ToString();
            return name.Length > 31 ? name.Substring(0, 31) : name;
        }
    }
}
