/*
 * Accumulates sales slip amounts into running totals and writes them, formatted, into a row of
 * read-only text boxes. Place builds a four-box layout (taxable, exempt, return, total) that Add
 * fills. PlaceExt builds a seven-box layout whose extra totals come from AddLine or AddSplit, and
 * both of those also call Add. Callers build a panel with one of the factories, call Clear before
 * each query, feed every row and then call Show; Accent only recolours the boxes and their labels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SylaFen
{
    /// <summary>
    /// 표준 축약판 요약 패널.
    ///   4칸: 과세합 · 면세합 · 반품합 · 합계.
    ///   과세합·면세합은 전표의 과세구분(vatgb)을 따른다 — vatgb가 빈칸이면 과세로 잡힌다.
    /// </summary>
    public sealed class SaleSumPanel
    {
        /// <summary>
        /// TotalW is the width of four boxes at BoxW: 4 × 115 = 460.
        /// </summary>
        public const int BoxW = 115, TotalW = 460;
        private TextBox[] _boxes = new TextBox[4];
        /// <summary>
        /// Totals for the four-box layout; _unk collects rows whose query had no tax-class column,
        /// and any nonzero value blanks the taxable and exempt boxes in Show.
        /// </summary>
        private decimal _tax, _free, _ret, _unk;

        /// <summary>누적된 합계를 비운다(조회 때마다 0리셋).</summary>
        public void Clear()
        {
            // Resets both the four-box and the seven-box totals, so one Clear serves either
            // layout.
            _tax = _free = _ret = _unk = 0m;
            _xTaxAmt = _xVat = _xFree = _xSale = _xRet = 0m;
            foreach (var b in _boxes)
                if (b != null)
                    b.Text = "";
        }

        /// <summary>
        /// 전표 한 건을 합계에 더한다(과세합·면세합·반품합).
        ///   - gubun(판매/반품) : 반품 전표는 가산(부호) 합산.
        ///   - 반품도 vatgb가 비어 오는 경우가 많아 과세로 새지 않도록 반품을 먼저 갈라낸다.
        ///   - vatgb == null : 조회 결과에 과세컬럼이 없으면 미분류로 합산(과세합·면세합 칸은 비움).
        /// </summary>
        public void Add(string gubun, string vatgb, decimal amount)
        {
            // Returns are split off before the tax class is tested and are added unchanged, so the
            // sign of the amount decides whether they lower the total.
            if ((gubun ?? "").Trim().Contains("반품")) { _ret += amount; return; }
            if (vatgb == null) { _unk += amount; return; }
            // Only an exact trimmed "면세" counts as exempt; an empty or any other non-null value
            // falls to taxable.
            if (vatgb.Trim() == "면세") _free += amount;
            else                        _tax  += amount;
        }

        /// <summary>외부컬럼형 누적 — gubun/vatgb/amt/vat/hap.</summary>
        public void AddLine(string gubun, string vatgb, decimal amt, decimal vat, decimal hap)
        {
            // The hap amount also goes through Add, so the four-box totals keep filling in
            // extended mode.
            Add(gubun, vatgb, hap);
            if ((gubun ?? "").Contains("반품")) _xRet += hap; else _xSale += hap;
            // Unlike Add, a null vatgb is treated as taxable here, and only taxable rows add their
            // supply amount and VAT.
            if ((vatgb ?? "").Trim() == "면세") _xFree += hap;
            else { _xTaxAmt += amt; _xVat += vat; }
        }

        /// <summary>외부컬럼형 분할 누적 — 건별로 (과세분, 면세분) 합계가 넘어오는 구성.</summary>
        public void AddSplit(string gubun, decimal amt, decimal vat, decimal hap, decimal freeHap)
        {
            // Splits one row into an exempt part and a taxable remainder: hap 12,000 with freeHap
            // 1,000 adds 1,000 exempt and 11,000 taxable, or puts both into returns when gubun is
            // a return.
            Add(gubun, "면세", freeHap);
            Add(gubun, "과세", hap - freeHap);
            if ((gubun ?? "").Contains("반품")) _xRet += hap; else _xSale += hap;
            // Continuing that example with amt 10,000 and vat 1,000, taxable supply grows by
            // 9,000, VAT by 1,000 and exempt by 1,000.
            _xFree += freeHap; _xTaxAmt += amt - freeHap; _xVat += vat;
        }

        /// <summary>
        /// Highlights every box and any Label directly above it that has the same Left, ends no
        /// more than 2 px below the box top and starts within 30 px above it. Returns the panel so
        /// the call can be chained after Place.
        /// </summary>
        public SaleSumPanel Accent()
        {
            foreach (var b in _boxes)
            {
                if (b == null) continue;
                b.BackColor = Color.FromArgb(255, 248, 205);
                b.ForeColor = Color.FromArgb(0, 50, 150);
                if (b.Parent != null)
                    foreach (Control p in b.Parent.Controls)   // 짝 라벨도 강조
                        if (p is Label && p.Left == b.Left && p.Bottom <= b.Top + 2 && p.Top >= b.Top - 30)
                        { p.BackColor = Color.FromArgb(40, 100, 180); p.ForeColor = Color.White; }
            }
            return this;
        }

        /// <summary>표시.</summary>
        public void Show()
        {
            // In the extended layout box 3 is supply + VAT + exempt and box 6 is sales + returns;
            // 10,000 in sales and -2,000 in returns shows 8,000.
            if (_ext)
            {
                Set(0, _xTaxAmt); Set(1, _xVat); Set(2, _xFree);
                Set(3, _xTaxAmt + _xVat + _xFree);
                Set(4, _xSale); Set(5, _xRet); Set(6, _xSale + _xRet);
                return;
            }
            // Taxable and exempt are shown only when every row carried a tax class, but the total
            // still includes the unclassified sum.
            if (_unk == 0m) { Set(0, _tax); Set(1, _free); }
            else            { _boxes[0].Text = ""; _boxes[1].Text = ""; }
            Set(2, _ret); Set(3, _tax + _free + _ret + _unk);
        }
        /// <summary>
        /// Zero shows as blank; other values get thousands separators and up to two decimals, so
        /// 1234567.5 becomes 1,234,567.5.
        /// </summary>
        private void Set(int i, decimal v) { if (_boxes[i] != null) _boxes[i].Text = v == 0m ? "" : v.ToString("#,##0.##"); }

        // ═══════════════════════ 고폭(100열) 외부컬럼형 영업-매출 ═══════════════════════
        public const int ExtBoxW = 100, ExtTotalW = 700;
        private bool _ext;
        private decimal _xTaxAmt, _xVat, _xFree, _xSale, _xRet;

        public static SaleSumPanel PlaceExt(System.Windows.Forms.Control parent, int x, int hy, int vy,
            int w = ExtBoxW)
        {
            // Extended mode swaps in a seven-slot box array, which Show indexes up to 6; ExtTotalW
            // is 7 × 100 = 700.
            var p = new SaleSumPanel { _ext = true, _boxes = new System.Windows.Forms.TextBox[7] };
            string[] head = { "과세공급가", "부가세", "면세", "합계", "매출합", "반품합", "순매출합" };
            for (int i = 0; i < head.Length; i++)
            {
                var box = new System.Windows.Forms.TextBox
                {
                    ReadOnly = true, TabStop = false, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
                    BackColor = System.Drawing.Color.FromArgb(245, 247, 252), ForeColor = System.Drawing.Color.Black,
                    Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold),
                    TextAlign = System.Windows.Forms.HorizontalAlignment.Center,
                    Name = "txtSumX" + i,
                };
                p._boxes[i] = box;
                // Each heading and box pair is laid out with box i starting at x + i × w.
                SaleReportHelper.PlaceInfoInline(parent, head[i], x + i * w, hy, vy, box, w);
            }
            return p;
        }

        /// <summary>
        /// 제목줄 배치.
        ///   hy = 제목 라벨 Top, vy = 값 박스 Top, w = 칸 폭.
        /// </summary>

        public static SaleSumPanel Place(System.Windows.Forms.Control parent, int x, int hy, int vy,
            int w = BoxW)
        {
            // Stays in four-box mode with the default four-slot array.
            var p = new SaleSumPanel();
            string[] head = { "과세합", "면세합", "반품합", "합계" };
            for (int i = 0; i < 4; i++)
            {
                var box = new System.Windows.Forms.TextBox
                {
                    ReadOnly = true, TabStop = false, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
                    BackColor = System.Drawing.Color.FromArgb(245, 247, 252), ForeColor = System.Drawing.Color.Black,
                    Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold),
                    TextAlign = System.Windows.Forms.HorizontalAlignment.Center,
                    Name = "txtSum" + i,
                };
                p._boxes[i] = box;
                SaleReportHelper.PlaceInfoInline(parent, head[i], x + i * w, hy, vy, box, w);
            }
            return p;
        }
    }
}
