/*
 * Loads one sales slip's shipping lines and header names from the database, prints them as a paged
 * shipping-order sheet, and records the print in a print-history table. Regular slips use the WJ
 * tables and car-sale slips use the CAR tables. RunForSale drives the flow: it checks for a
 * reissue, saves pending lines, reloads the slip with Load, and calls Print. Confirm runs only
 * after a non-preview print ends. Renderer keeps the page state (next line, page number, total
 * drawn) across PrintPage calls, and BeginPrint resets it. IsIssued and Confirm share the (buse,
 * chasu) keys that Load collects and the "전표:" memo format that ParseJunList reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Printing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public static class ChulgoSheet
    {
        /// <summary>
        /// One printed row of the sheet. No is a 1-based sequence in query order, and the
        /// quantities hold 0 where the column was NULL.
        /// </summary>
        public sealed class Line
        {
            public int No;
            public string Jpcd = "", Jpnm = "", Unit = "", Danwi = "", Memo = "";
            public decimal Cnt, Box, Ea, Tot;
        }

        /// <summary>
        /// Slip header plus its printed lines. Keys are the distinct (Buse, Chasu) pairs of the
        /// same filtered rows and are used to find print-history rows. Car selects the CAR tables
        /// everywhere.
        /// </summary>
        public sealed class Data
        {
            public int Junno;
            public bool Car;
            public string Saup = "", Ymd = "", CustCd = "", Sangho = "";
            public string BuseNm = "", SaNm = "", CarNm = "";
            public string FormCode = "1";
            public List<Line> Lines = new();
            public List<(string Buse, int Chasu)> Keys = new();
        }

        /// <summary>
        /// Dapper mapping target with nullable quantities so NULL columns map without error; Load
        /// turns them into non-null Line values.
        /// </summary>
        private sealed class LineRow
        {
            public string Jpcd { get; set; }
            public string Jpnm { get; set; }
            public string Unit { get; set; }
            public string Danwi { get; set; }
            public decimal? Cnt { get; set; }
            public decimal? Box { get; set; }
            public decimal? Ea { get; set; }
            public decimal? Tot { get; set; }
            public string Memo { get; set; }
        }

        private sealed class KeyRow
        {
            public string Buse { get; set; }
            public int? Chasu { get; set; }
        }

        private sealed class HdrRow
        {
            public string BuseNm { get; set; }
            public string SaNm { get; set; }
        }

        private sealed class CustRow
        {
            public string Sangho { get; set; }
            public string CarNm { get; set; }
        }

        /// <summary>
        /// One print-history row. An empty Cust marks a row not tied to one customer, and IsIssued
        /// treats it as covering every customer.
        /// </summary>
        private sealed class W126Row
        {
            public string Cust { get; set; }
            public int? Prn { get; set; }
            public string Memo { get; set; }
        }

        // 반품·선출 줄은 출고지시서에서 제외
        private const string LineWhere = " WHERE a.saup_120=@S AND a.ymd_120=@Y AND a.custcd_120=@C AND a.junno_120=@J "
            + "   AND a.totqty_120<>0 "
            + "   AND RTRIM(ISNULL(a.gubun_120,''))<>'반품' AND RTRIM(ISNULL(a.gubun_120,''))<>'선출' ";

        /// <summary>
        /// Turns null into an empty string and trims, so every string field Load fills is non-null.
        /// </summary>
        private static string SS(string v) => (v ?? "").Trim();

        /// <summary>
        /// Runs four queries on one connection: lines, keys, header names and customer names. Only
        /// the table name is built into the SQL from car; every value is passed as a parameter. If
        /// the header or customer query returns no row, those fields stay empty.
        /// </summary>
        public static Data Load(string saup, string ymd, string custcd, int junno, string formCode, bool car = false)
        {
            var d = new Data { Saup = saup, Ymd = ymd, CustCd = custcd, Junno = junno,
                               FormCode = formCode ?? "1", Car = car };
            // BS is the application-wide saup code, used only by the car header query for the
            // employee-name lookup; S is the slip's own saup.
            var p = new { S = saup, Y = ymd, C = custcd, J = junno, BS = AppGlobals.SaupCd };
            string T = car ? "CAR120" : "WJ120";
            using var c = DbHelper.GetMainConnection();

            string lq = "SELECT a.jpcd_120 AS Jpcd, b.jpnm_020 AS Jpnm, b.unit_020 AS Unit, b.danwi_020 AS Danwi, "
                + "       a.cnt_120 AS Cnt, a.boxqty_120 AS Box, a.eaqty_120 AS Ea, a.totqty_120 AS Tot, a.memo_120 AS Memo "
                + "  FROM " + T + " a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_120 "
                + LineWhere + " ORDER BY a.jpcd_120, a.seq_120";
            // n counts only returned rows, so No runs 1, 2, 3 with no gaps even where returns,
            // advances or zero-total rows were filtered out.
            int n = 0;
            foreach (var r in c.Query<LineRow>(lq, p))
            {
                n++;
                d.Lines.Add(new Line {
                    No = n, Jpcd = SS(r.Jpcd), Jpnm = SS(r.Jpnm), Unit = SS(r.Unit),
                    Danwi = SS(r.Danwi), Cnt = r.Cnt ?? 0, Box = r.Box ?? 0, Ea = r.Ea ?? 0,
                    Tot = r.Tot ?? 0, Memo = SS(r.Memo)
                });
            }

            // Uses the same LineWhere filter, so keys come only from printable lines. A NULL buse
            // becomes '' and a NULL chasu becomes 0. With no printable lines Keys is empty,
            // IsIssued returns false and Confirm writes nothing.
            string kq = "SELECT DISTINCT ISNULL(a.buse_120,'') AS Buse, CAST(a.chasu_120 AS int) AS Chasu FROM " + T + " a " + LineWhere;
            foreach (var r in c.Query<KeyRow>(kq, p)) d.Keys.Add((SS(r.Buse), r.Chasu ?? 0));

            // The header query ignores LineWhere and takes the first row of the slip whatever its
            // gubun. Car slips read the department name from CAR010 (gubun 'P') and the employee
            // name through fnGetSearch with @BS; regular slips use @S for both lookups.
            string hq = car
                ? "SELECT TOP 1 (SELECT TOP 1 w.name_010 FROM CAR010 w WHERE w.saup_010=@S AND w.gubun_010='P' AND w.code_010=a.buse_120) AS BuseNm, "
                + "       dbo.fnGetSearch(@BS,'사원명',a.sacd_120) AS SaNm "
                + "  FROM CAR120 a WHERE a.saup_120=@S AND a.ymd_120=@Y AND a.custcd_120=@C AND a.junno_120=@J"
                : "SELECT TOP 1 dbo.fnGetSearch(@S,'P',a.buse_120) AS BuseNm, dbo.fnGetSearch(@S,'사원명',a.sacd_120) AS SaNm "
                + "  FROM WJ120 a WHERE a.saup_120=@S AND a.ymd_120=@Y AND a.custcd_120=@C AND a.junno_120=@J";
            // Null when the slip has no rows at all; BuseNm and SaNm then stay "".
            var h = c.QueryFirstOrDefault<HdrRow>(hq, p);
            if (h != null) { d.BuseNm = SS(h.BuseNm); d.SaNm = SS(h.SaNm); }

            // 거래처 상호와 배송 차량명
            string cq = car
                ? "SELECT TOP 1 c.sangho_030 AS Sangho, "
                + "       (SELECT TOP 1 w.name_010 FROM CAR010 w WHERE w.saup_010=@S AND w.gubun_010='C' AND w.code_010=c.car_030) AS CarNm "
                + "  FROM CAR030 c WHERE c.saup_030=@S AND c.custcd_030=@C"
                : "SELECT TOP 1 c.sangho_030 AS Sangho, "
                + "       (SELECT TOP 1 w.name_010 FROM WJ010 w WHERE w.gubun_010='C' AND w.code_010=c.car_030) AS CarNm "
                + "  FROM WJ030 c WHERE c.custcd_030=@C "
                + " ORDER BY CASE WHEN c.saup_030=@S THEN 0 ELSE 1 END";
            // In the regular query WJ030 is matched on customer code alone, and the ORDER BY
            // prefers the row of this saup but falls back to another saup's row if that is the
            // only one.
            var cust = c.QueryFirstOrDefault<CustRow>(cq, p);
            if (cust != null) { d.Sangho = SS(cust.Sangho); d.CarNm = SS(cust.CarNm); }
            return d;
        }

        // 인쇄 완료는 PrintDocument.EndPrint 로 감지한다(Print 참조).
        private sealed class Renderer
        {
            private readonly Data _d;
            /// <summary>
            /// Quantity rule; '1' hides the 박스 and 낱개 columns, and any other value shows them.
            /// </summary>
            private readonly char _rule;
            /// <summary>
            /// Captured once, so every page of a job shows the same print time.
            /// </summary>
            private readonly DateTime _now;
            /// <summary>
            /// _idx is the next line to draw and _page the page just drawn; both survive between
            /// PrintPage calls of one job.
            /// </summary>
            private int _idx, _page;
            /// <summary>
            /// Set when the total row is drawn; it ends the job through HasMorePages and triggers
            /// the signature line.
            /// </summary>
            private bool _totalDone;

            public Renderer(Data d, char rule, DateTime now) { _d = d; _rule = rule; _now = now; }

            /// <summary>
            /// Called from BeginPrint; without it a second run of the same document would start
            /// past the last line with a stale page number.
            /// </summary>
            public void Reset() { _idx = 0; _page = 0; _totalDone = false; }

            /// <summary>
            /// Formats with thousands separators and up to two decimals, e.g. 1234.5 gives
            /// "1,234.5". Zero becomes blank only when blankZero is set; the total column passes
            /// false so it prints "0".
            /// </summary>
            private static string Q(decimal v, bool blankZero) => v == 0 && blankZero ? "" : v.ToString("#,##0.##");
            /// <summary>
            /// An 8-character yyyyMMdd string gets dashes after its 4th and 6th characters; any
            /// other length is returned unchanged.
            /// </summary>
            private static string YmdDash(string s) => s == null ? "" : s.Length == 8 ? $"{s.Substring(0,4)}-{s.Substring(4,2)}-{s.Substring(6,2)}" : s;

            /// <summary>
            /// Each call draws one page. Page 1 gets the full header block and later pages a
            /// one-line continuation heading. Then come the column header, as many lines as fit,
            /// and on the final page the total row and signature line, with the page number at the
            /// bottom.
            /// </summary>
            public void PrintPage(object sender, PrintPageEventArgs e)
            {
                var g = e.Graphics;
                _page++;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                // 실제 출력 때만 하드마진만큼 좌표를 보정한다(미리보기는 보정하지 않는다).
                float ox = 0f, oy = 0f;
                // A sender that is not a PrintDocument, or has no controller, is treated as real
                // output and gets the hard-margin shift. If reading the hard margins throws, the
                // offsets stay 0.
                if (!(sender is PrintDocument doc && doc.PrintController != null && doc.PrintController.IsPreview))
                {
                    try { ox = e.PageSettings.HardMarginX; oy = e.PageSettings.HardMarginY; } catch { }
                }

                var bnds = e.MarginBounds;
                // Print sets OriginAtMargins to false, so drawing is relative to the printable
                // area; subtracting the hard margin places MarginBounds correctly there. Bm is the
                // bottom limit used for row capacity and the footer.
                float L = bnds.Left - ox, T = bnds.Top - oy, W = bnds.Width, Bm = bnds.Bottom - oy;

                using var fTitle = new Font("굴림", 18f, FontStyle.Bold);
                using var fMeta = new Font("굴림", 9.5f);
                using var fHead = new Font("굴림", 9f, FontStyle.Bold);
                using var fCell = new Font("굴림", 9f);
                using var penLine = new Pen(Color.Black, 1.4f);
                using var penThin = new Pen(Color.Black, 0.5f);
                // Single line, vertically centred, trimmed with an ellipsis so long text stays
                // inside its cell.
                var sL = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
                var sC = new StringFormat(sL) { Alignment = StringAlignment.Center };
                var sR = new StringFormat(sL) { Alignment = StringAlignment.Far };

                float y = T;
                // Page 1 layout: a title band advancing 42, then a 44-high info box, after which y
                // advances 52 (box plus an 8-unit gap).
                if (_page == 1)
                {
                    g.DrawString("출 고 지 시 서", fTitle, Brushes.Black, new RectangleF(L, y, W, 36), sC);
                    y += 42;
                    var box = new RectangleF(L, y, W, 44f);
                    g.DrawRectangle(penThin, box.X, box.Y, box.Width, box.Height);
                    // The left 55% holds date, slip number and customer left-aligned; the right
                    // 45% holds print time and the names right-aligned.
                    float half = W * 0.55f;
                    g.DrawString($" 출고일 : {YmdDash(_d.Ymd)}     전표번호 : {_d.Junno}", fMeta, Brushes.Black, new RectangleF(L, y + 2, half, 20), sL);
                    g.DrawString($"출력 : {_now:yyyy-MM-dd HH:mm} ", fMeta, Brushes.Black, new RectangleF(L + half, y + 2, W - half, 20), sR);
                    g.DrawString($" 거래처 : {_d.Sangho} ({_d.CustCd})", fMeta, Brushes.Black, new RectangleF(L, y + 22, half, 20), sL);
                    // Only names that were found are added, so a failed lookup leaves no empty
                    // label.
                    var parts = new List<string>();
                    if (_d.BuseNm.Length > 0) parts.Add("부서 : " + _d.BuseNm);
                    if (_d.SaNm.Length > 0) parts.Add("담당 : " + _d.SaNm);
                    if (_d.CarNm.Length > 0) parts.Add("배송 : " + _d.CarNm);
                    g.DrawString(string.Join("   ", parts) + " ", fMeta, Brushes.Black, new RectangleF(L + half, y + 22, W - half, 20), sR);
                    y += 52;
                }
                else
                {
                    g.DrawString($"출고지시서  {_d.Sangho} / 전표 {_d.Junno}  (계속)", fHead, Brushes.Black, new RectangleF(L, y, W, 20), sL);
                    y += 24;
                }

                bool boxQty = _rule != '1';
                // 품명 starts with width 0 so fixedW excludes it; it later takes the leftover width.
                var cols = new List<(string H, float Wd, StringFormat F)> {
                    ("순번", 34f, sC), ("품번", 72f, sL), ("품명", 0f, sL), ("규격", 80f, sL),
                    ("단위", 38f, sC), ("입수", 38f, sR)
                };
                if (boxQty) { cols.Add(("박스", 48f, sR)); cols.Add(("낱개", 48f, sR)); }
                cols.Add(("총수량", 58f, sR));
                cols.Add(("비고", 100f, sL));
                float fixedW = cols.Sum(c => c.Wd);
                int spec = 2;
                // 품명 (index 2) takes the rest of the width, at least 80. E.g. with W 747 and box
                // columns, the fixed sum is 516, so 품명 gets 231; without them the sum is 420 and
                // 품명 gets 327. When W is too small the table runs past W.
                cols[spec] = (cols[spec].H, Math.Max(80f, W - fixedW), cols[spec].F);
                // xs holds each column's left edge, and xs[cols.Count] is the table's right edge.
                var xs = new float[cols.Count + 1];

                // Skips empty text, so blank-zero quantities and empty memos draw nothing; 3 units
                // of padding on each side keep text off the grid lines.
                void Cell(int ci, string s, Font f, float yy, float h)
                {
                    if (string.IsNullOrEmpty(s)) return;
                    var rr = new RectangleF(xs[ci] + 3, yy, cols[ci].Wd - 6, h);
                    g.DrawString(s, f, Brushes.Black, rr, cols[ci].F);
                }

                xs[0] = L;
                for (int i = 0; i < cols.Count; i++) xs[i + 1] = xs[i] + cols[i].Wd;

                // 머리줄
                float headTop = y;
                g.FillRectangle(Brushes.Gainsboro, L, y, xs[cols.Count] - L, 22);
                for (int i = 0; i < cols.Count; i++)
                    g.DrawString(cols[i].H, fHead, Brushes.Black, new RectangleF(xs[i], y, cols[i].Wd, 22), sC);
                y += 22;
                g.DrawLine(penThin, L, y, xs[cols.Count], y);

                // Number of 20-unit rows that fit between y and the 20-unit footer band. E.g. y
                // 200 and Bm 1000 give floor(780/20) = 39.
                int avail = (int)Math.Floor((Bm - 20 - y) / 20f);
                int remain = _d.Lines.Count - _idx;
                // A page is final only if the remaining lines plus three more rows (total row and
                // signature space) fit. Otherwise it draws at most avail lines but holds back one
                // when all would fit, so the final page never holds only the total. E.g. avail 30,
                // remain 29 draws 28 and leaves 1. With remain 1 and avail under 4, this page
                // draws 0 lines.
                bool lastPage = remain + 3 <= avail;
                int rows = lastPage ? remain : Math.Min(remain, avail);
                if (!lastPage && rows == remain && remain > 1) rows = remain - 1;
                if (!lastPage && remain <= 1) rows = Math.Min(remain, Math.Max(0, avail - 3));

                for (int r = 0; r < rows; r++)
                {
                    var ln = _d.Lines[_idx + r];
                    int ci = 0;
                    Cell(ci++, ln.No.ToString(), fCell, y, 20);
                    Cell(ci++, ln.Jpcd, fCell, y, 20);
                    Cell(ci++, ln.Jpnm, fCell, y, 20);
                    Cell(ci++, ln.Unit, fCell, y, 20);
                    Cell(ci++, ln.Danwi, fCell, y, 20);
                    Cell(ci++, Q(ln.Cnt, true), fCell, y, 20);
                    if (boxQty) { Cell(ci++, Q(ln.Box, true), fCell, y, 20); Cell(ci++, Q(ln.Ea, true), fCell, y, 20); }
                    Cell(ci++, Q(ln.Tot, false), fCell, y, 20);
                    Cell(ci++, ln.Memo, fCell, y, 20);
                    y += 20;
                    g.DrawLine(penThin, L, y, xs[cols.Count], y);
                }
                // Advances past exactly the rows drawn so the next page continues from there.
                _idx += rows;

                // Drawn once, on the final page after every line; the sums cover all lines, not
                // just this page. ci += 3 skips 규격, 단위 and 입수 so the sums fall under 박스, 낱개 and
                // 총수량.
                if (lastPage && _idx >= _d.Lines.Count && !_totalDone)
                {
                    g.FillRectangle(Brushes.WhiteSmoke, L, y, xs[cols.Count] - L, 20);
                    int ci = 0;
                    Cell(ci++, "", fHead, y, 20);
                    Cell(ci++, "합계", fHead, y, 20);
                    Cell(ci++, $"{_d.Lines.Count}품목", fHead, y, 20);
                    ci += 3;
                    if (boxQty) { Cell(ci++, Q(_d.Lines.Sum(x => x.Box), true), fHead, y, 20); Cell(ci++, Q(_d.Lines.Sum(x => x.Ea), true), fHead, y, 20); }
                    Cell(ci++, Q(_d.Lines.Sum(x => x.Tot), false), fHead, y, 20);
                    y += 20;
                    _totalDone = true;
                }

                // A bold border around header, rows and total, then thin vertical separators at
                // each inner column edge.
                g.DrawRectangle(penLine, L, headTop, xs[cols.Count] - L, y - headTop);
                for (int i = 1; i < cols.Count; i++)
                    g.DrawLine(penThin, xs[i], headTop, xs[i], y);

                // The signature line appears only on the page with the total, 14 units below the
                // table.
                if (_totalDone)
                {
                    y += 14;
                    g.DrawString("출고자 :                    검수자 :                    인수자 :", fMeta, Brushes.Black, new RectangleF(L, y, W, 20), sR);
                }

                g.DrawString($"- {_page} -", fCell, Brushes.Black, new RectangleF(L, Bm - 20, W, 20), sC);
                // The job continues until the total row has been drawn.
                e.HasMorePages = !_totalDone;
            }
        }

        /// <summary>
        /// Builds a portrait document with 40-unit margins, wires the renderer and hands it to
        /// SaleDocForms.Output. onPrinted runs only when EndPrint fires with a non-preview
        /// controller, so a preview alone records nothing.
        /// </summary>
        public static void Print(Form owner, Data d, char qtyRule, Action onPrinted)
        {
            var doc = new PrintDocument();
            doc.DocumentName = "출고지시서";
            doc.DefaultPageSettings.Landscape = false;
            doc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
            doc.OriginAtMargins = false;
            // The printer is applied before searching for A4, so the paper list is that printer's.
            // If there is no A4 the default paper stays, and errors while listing sizes are
            // ignored.
            AppGlobals.ApplyPrinter(doc, owner);
            try
            {
                foreach (PaperSize ps in doc.PrinterSettings.PaperSizes)
                    if (ps.Kind == PaperKind.A4) { doc.DefaultPageSettings.PaperSize = ps; break; }
            }
            catch { }

            var renderer = new Renderer(d, qtyRule, DateTime.Now);
            // Resets the renderer at the start of every print run, since the same Renderer serves
            // every run of this document.
            doc.BeginPrint += delegate { renderer.Reset(); };
            SaleDocForms.AttachOffset(doc, "CHULGO");
            doc.PrintPage += renderer.PrintPage;
            doc.EndPrint += delegate
            {
                // Reads the controller at EndPrint time to tell a preview from real output.
                if (!doc.PrintController.IsPreview)
                    onPrinted?.Invoke();
            };
            SaleDocForms.Output(owner, doc, "CHULGO", "출고지시서 인쇄 미리보기");
        }

        /// <summary>
        /// Callbacks supplied by a sales screen. CurJunno returns 0 for an unsaved slip. Qty
        /// defaults to '3', which shows the box and each columns.
        /// </summary>
        public sealed class SaleScreen
        {
            public Form Owner;
            public Func<int> CurJunno;               // 현재 전표번호(새 전표면 0)
            public Func<bool> HasLines;              // 저장되지 않은 명세 줄이 있는지
            public Action SaveLines;                 // 명세 줄 자동 저장
            public Func<int, bool> ChkSep;           // 키입력권한
            public Action<string> SetStatus;
            public bool Car;                         // 차량 판매(CAR120)
            public string Ymd = "", CustCd = "";
            public char Qty = '3';
            public string LogTag = "ChulgoSheet";
        }

        /// <summary>
        /// Order matters. An existing slip is checked for reissue before saving; pending lines are
        /// then saved and the slip number reread; the slip is reloaded and printed. History is
        /// written only after a real print ends. Any failure before the print callback is logged
        /// and shown as a print error.
        /// </summary>
        public static void RunForSale(SaleScreen s)
        {
            string title = s.Owner?.Text ?? "출고지시";
            string formCode = SaleDocForms.Selected("CHULGO");
            // Car sales use CarSaupCD, trimmed with null as ""; other sales use SaupCd.
            string saup = s.Car ? (AppGlobals.CarSaupCD ?? "").Trim() : AppGlobals.SaupCd;

            int junno = s.CurJunno();
            try
            {
                bool reprint = false;
                if (junno > 0)
                {
                    // 재발행 판정: 저장 전에 기존 전표로 한 번 확인한다
                    var pre = Load(saup, s.Ymd, s.CustCd, junno, formCode, s.Car);
                    // If the pre-save slip has history keys and reissue is refused, the method
                    // returns before anything is saved. With no keys the check is deferred until
                    // after saving.
                    if (pre.Keys.Count > 0 && !PassReissue(s, pre, title)) return;
                    reprint = pre.Keys.Count > 0;
                }

                if (s.HasLines())
                    s.SaveLines();

                // Read again because saving a new slip assigns its number.
                junno = s.CurJunno();
                if (junno <= 0)
                {
                    MessageBox.Show("저장된 전표가 없습니다. 전표를 먼저 저장하세요.", title);
                    return;
                }

                // This reload reflects the lines just saved.
                Data d = Load(saup, s.Ymd, s.CustCd, junno, formCode, s.Car);
                if (d.Lines.Count == 0)
                {
                    MessageBox.Show("출고지시할 명세가 없습니다. (반품·선출 제외)", title);
                    return;
                }
                // The reissue check runs here only if it did not already run before saving.
                if (!reprint && !PassReissue(s, d, title)) return;

                // The callback has its own try/catch, so a failure while recording history is
                // logged and reported as a confirm error, not a print error.
                Print(s.Owner, d, s.Qty, delegate
                {
                    try
                    {
                        Confirm(d, AppGlobals.EmpCd);

                        string sd = s.Ymd.Length == 8
                            ? $"{s.Ymd.Substring(0, 4)}-{s.Ymd.Substring(4, 2)}-{s.Ymd.Substring(6, 2)}"
                            : s.Ymd;
                        s.SetStatus?.Invoke($"  출고지시 확정 — 전표 {d.Junno}  /  출고일 {sd}");
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(s.LogTag + ".ChulgoConfirm", ex);
                        MessageBox.Show("출고지시 확정 오류: " + ex.Message, title);
                    }
                });
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(s.LogTag + ".DoChulgoPrint", ex);
                MessageBox.Show("출고지시서 인쇄 오류: " + ex.Message, title);
            }
        }

        // 재발행 판정 — 이미 출력된 자료면 권한(5)이 있을 때만 확인 후 재발행한다.
        static bool PassReissue(SaleScreen s, Data d, string title)
        {
            // A slip never printed passes at once. A printed one needs key-input permission 5, and
            // a null ChkSep counts as none. With permission the user still has to answer Yes.
            if (!IsIssued(d)) return true;
            bool ok = s.ChkSep != null && s.ChkSep(5);
            if (!ok)
            {
                MessageBox.Show("이미 출고지시한 자료입니다. 다시 출력 할 수 없습니다.", title,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return MessageBox.Show("이미 출고지시한 자료입니다. 재발행하시겠습니까?", title,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        // 출력 이력 (WJ126 / CAR126): (saup,ymd,buse,custcd,chasu) 별 행,
        // print_126 이 1 이상이면 출력됨, memo_126 에 "전표:" 뒤로 전표번호 목록
        private static List<int> ParseJunList(string memo)
        {
            // Returns null, not an empty list, when the memo does not start with "전표:", which lets
            // callers tell a foreign memo from a slip list. E.g. "전표:12, 7,12,x" gives [12, 7]:
            // parts that do not parse are skipped, duplicates dropped and first-seen order kept.
            var list = new List<int>();
            memo = SS(memo);
            if (!memo.StartsWith("전표:")) return null;
            foreach (string part in memo.Substring(3).Split(','))
            {
                if (int.TryParse(part.Trim(), out int n) && !list.Contains(n))
                    list.Add(n);
            }
            return list;
        }

        /// <summary>
        /// A null Data selects WJ126.
        /// </summary>
        static string T126(Data d) => d != null && d.Car ? "CAR126" : "WJ126";

        // 이미 출력됐는지(print≥1) 확인
        public static bool IsIssued(Data d)
        {
            // For each key, reads printed rows whose saup is the slip's or '0000' and whose
            // customer is this one or ''. A row with an empty customer marks the slip issued. So
            // does a customer row whose memo is not a slip list (including an empty memo) or lists
            // this slip number. With no keys the result is false.
            using var c = DbHelper.GetMainConnection();
            foreach (var k in d.Keys)
            {
                var prs = c.Query<W126Row>(
                    "SELECT custcd_126 AS Cust, CAST(print_126 AS int) AS Prn, memo_126 AS Memo FROM " + T126(d) + " " +
                    " WHERE saup_126 IN (@S,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@CH " +
                    "   AND custcd_126 IN (@C,'') AND print_126>=1",
                    new { S = d.Saup, Y = d.Ymd, B = k.Buse, CH = k.Chasu, C = d.CustCd });
                foreach (var r in prs)
                {
                    if (SS(r.Cust).Length == 0)
                        return true;
                    var junSet = ParseJunList(r.Memo);
                    if (junSet == null || junSet.Contains(d.Junno))
                        return true;
                }
            }
            return false;
        }

        /// <summary>인쇄 후 출고전표번호를 출력 이력에 기록한다(재출력 경고용).
        /// 출력된 행이 있으면 메모만 고치고, 없으면 print=0 행을 출력됨으로 바꾸며,
        /// 그것도 없으면 새 행을 넣는다.</summary>
        public static void Confirm(Data d, string emp)
        {
            // For each key, the exact-customer row with the highest print count decides the memo;
            // IsIssued also matches '' but this lookup does not. Then the write tries three steps
            // in order: update already-printed rows, else promote print=0 rows to 1, else insert a
            // new printed row. The updates cover matching rows under both the slip's saup and
            // '0000'.
            using var c = DbHelper.GetMainConnection();
            foreach (var k in d.Keys)
            {
                var p = new { S = d.Saup, Y = d.Ymd, B = k.Buse, CH = k.Chasu, C = d.CustCd };
                var cur = c.QueryFirstOrDefault<W126Row>(
                    "SELECT TOP 1 custcd_126 AS Cust, CAST(print_126 AS int) AS Prn, memo_126 AS Memo FROM " + T126(d) + " " +
                    " WHERE saup_126 IN (@S,'0000') AND ymd_126=@Y AND buse_126=@B AND custcd_126=@C AND chasu_126=@CH " +
                    " ORDER BY print_126 DESC", p);

                string memo;
                // A printed row whose memo is not a slip list keeps that memo unchanged.
                if (cur != null && (cur.Prn ?? 0) >= 1 && ParseJunList(cur.Memo) == null)
                {
                    // 전표 목록 형식이 아닌 기존 메모는 그대로 둔다
                    memo = SS(cur.Memo);
                }
                else
                {
                    // Merges the existing list (even from a print=0 row) with this slip and sorts
                    // it. E.g. "전표:15,3" plus slip 9 gives "전표:3,9,15". Past 50 characters the
                    // memo becomes empty, and IsIssued then treats every slip of that key and
                    // customer as printed.
                    var list = (cur == null ? null : ParseJunList(cur.Memo)) ?? new List<int>();
                    if (!list.Contains(d.Junno)) list.Add(d.Junno);
                    list.Sort();
                    memo = "전표:" + string.Join(",", list);
                    if (memo.Length > 50) memo = "";
                }

                var u = new { S = d.Saup, Y = d.Ymd, B = k.Buse, CH = k.Chasu, C = d.CustCd, M = memo, U = emp };
                // n is the number of rows affected; 0 means no printed row exists yet, so the next
                // step runs.
                int n = c.Execute(
                    "UPDATE " + T126(d) + " SET memo_126=@M, sys_delete=@U, " +
                    "       sys_update=CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) " +
                    " WHERE saup_126 IN (@S,'0000') AND ymd_126=@Y AND buse_126=@B AND custcd_126=@C AND chasu_126=@CH " +
                    "   AND print_126>=1", u);
                if (n <= 0)
                    n = c.Execute(
                        "UPDATE " + T126(d) + " SET print_126=1, memo_126=@M, sys_delete=@U, " +
                        "       sys_update=CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) " +
                        " WHERE saup_126 IN (@S,'0000') AND ymd_126=@Y AND buse_126=@B AND custcd_126=@C AND chasu_126=@CH " +
                        "   AND print_126=0", u);
                // The inserted row uses the slip's saup, not '0000', and stamps the employee into
                // sys_user and sys_delete.
                if (n <= 0)
                    c.Execute(
                        "INSERT INTO " + T126(d) + " (saup_126, ymd_126, buse_126, custcd_126, chasu_126, print_126, memo_126, " +
                        "       sys_user, sys_insert, sys_update, sys_delete) VALUES (@S, @Y, @B, @C, @CH, 1, @M, @U, " +
                        "       CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                        "       CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), @U)", u);
            }
        }
    }
}
