/*
 * Builds a quarterly purchase comparison. For a chosen purchase month and the two months before
 * it, it shows each vendor's taxable and tax-exempt purchases and their card and bank payments,
 * followed by a grand-total block. The filter, column, condition and search overrides plug this
 * screen into CarReportBase. ProSearch checks the year and month, derives the two earlier months
 * with PrevYm and fetches summary rows from either the local service or the API. It then writes
 * six rows per vendor and a final totals block. The vendor filter lives in _custCd, which the
 * Enter/F1 lookup sets and emptying the vendor box clears.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>분기과세면세매입 조회.
    /// 상단 필터 매입월(년/월)·영업부서·매입처, 조회.
    /// 3개월(매입월 기준 -2m/-1m/당월) × (과세/면세/매입합/카드/은행/지급합) 비교표.</summary>
    public partial class frmCARSEG012 : CarReportBase
    {
        public frmCARSEG012() : base("frmCARSEG012", "분기과세면세매입") { InitializeComponent(); }

        private TextBox txtYY, txtMM;
        private Button btnCal;
        private ComboBox cboBuse;
        private TextBox txtCust, txtCode;
        /// <summary>
        /// Confirmed vendor code from the last successful lookup. It is kept separate from txtCust
        /// so that free text typed after a lookup is not used as a filter code.
        /// </summary>
        private string _custCd = "";

        /// <summary>
        /// Grid column indexes. They must match the order of the columns added in BuildColumns,
        /// because ProSearch rewrites headers and AddTotalRows styles cells by these numbers.
        /// </summary>
        private const int C_CD = 0, C_NM = 1, C_GB = 2, C_M2 = 3, C_M1 = 4, C_M0 = 5, C_HAP = 6;

        /// <summary>영업부서(WJ010 gubun=P) 콤보 채우기.</summary>
        private void LoadFilterCombos()
        {
            try
            {
                // The combo is rebuilt from scratch on each call. If the query throws, the error
                // is only logged and the combo may hold just the blank item or a partial list.
                using (var cn = DbHelper.GetMainConnection())
                {
                    cboBuse.Items.Clear();
                    // The blank-code item comes first and shows as "(전체)". Leaving it selected
                    // sends no department filter.
                    cboBuse.Items.Add(new CodeItem("", ""));
                    const string q = "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE gubun_010='P' ORDER BY code_010";
                    foreach (var r in cn.Query<(string code, string name)>(q))
                        cboBuse.Items.Add(new CodeItem(r.code, r.name));
                    cboBuse.SelectedIndex = 0;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSEG012.LoadFilterCombos", ex); }
        }

        private static string CboCode(ComboBox cbo)
        {
            // Returns an empty string when nothing is selected or the selected item is not a
            // CodeItem.
            return (cbo.SelectedItem as CodeItem)?.Code ?? "";
        }

        private sealed class CodeItem
        {
            public readonly string Code;
            public readonly string Name;
            /// <summary>
            /// Null inputs become empty strings and both values are trimmed, so an all-space code
            /// still counts as the blank "(전체)" entry.
            /// </summary>
            public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            public override string ToString() { return string.IsNullOrEmpty(Code) ? "(전체)" : Name; }
        }

        // ---------------------------- 필터 영역 ----------------------------
        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매입월", new Point(8, 18), 56));
            txtYY = new TextBox { Location = new Point(70, 16), Size = new Size(56, 24), Font = new Font("굴림", 10F, FontStyle.Bold), MaxLength = 4, TextAlign = HorizontalAlignment.Center };
            var l2 = new Label { Text = "-", Location = new Point(128, 18), Size = new Size(12, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10F, FontStyle.Bold) };
            txtMM = new TextBox { Location = new Point(142, 16), Size = new Size(38, 24), Font = new Font("굴림", 10F, FontStyle.Bold), MaxLength = 2, TextAlign = HorizontalAlignment.Center };
            // 달력 버튼은 매입월 입력칸 오른쪽.
            btnCal = new Button { Text = "📅", Location = new Point(182, 15), Size = new Size(34, 26),
                FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White,
                Font = new Font("Segoe UI Symbol", 10f), Cursor = Cursors.Hand, TabStop = false };
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.Click += btnCal_Click;
            p.Controls.AddRange(new Control[] { txtYY, l2, txtMM, btnCal });

            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(230, 18), 68));
            cboBuse = new ComboBox { Location = new Point(300, 16), Size = new Size(160, 24), DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 10F, FontStyle.Bold) };
            p.Controls.Add(cboBuse);

            p.Controls.Add(CarFormHelper.MakeLabel("매입처", new Point(472, 18), 56));
            txtCust = new TextBox { Location = new Point(530, 16), Size = new Size(210, 24), Font = new Font("굴림", 10F, FontStyle.Bold) };
            txtCode = new TextBox { Location = new Point(744, 16), Size = new Size(96, 24), Font = new Font("굴림", 10F, FontStyle.Bold), ReadOnly = true, BackColor = Color.FromArgb(238, 240, 245), TabStop = false };
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust.TextChanged += txtCust_TextChanged;
            p.Controls.AddRange(new Control[] { txtCust, txtCode });

            // 매입월을 현재일(오늘)로 자동 세팅
            txtYY.Text = DateTime.Today.ToString("yyyy");
            // Both parts default to today, for example "2024" and "03", so a search can run
            // without typing a month.
            txtMM.Text = DateTime.Today.ToString("MM");
            DateInputFormatter.AttachYY(new[] { txtYY });
            DateInputFormatter.AttachMM(new[] { txtMM });

            // 영업부서 콤보 채우기
            LoadFilterCombos();
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter and F1 trigger the lookup. SuppressKeyPress stops the key from reaching
            // the text box, such as the beep on Enter.
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.F1) e.Handled = true;

            string q = (txtCust.Text ?? "").Trim();
            // An empty box means no vendor filter. The code is cleared and the search runs
            // immediately over all vendors.
            if (string.IsNullOrEmpty(q))
            {
                _custCd = "";
                txtCode.Text = "";
                ProSearch();
                return;
            }
            try
            {
                var hit = CarCustSearchHelper.SearchSales(q, true);
                // When the lookup finds nothing, the typed text is selected so it can be retyped,
                // and no search runs.
                if (hit == null) { txtCust.SelectAll(); return; }
                // On a hit the code is stored, shown read-only in txtCode, and the box text is
                // replaced by the vendor name before searching.
                _custCd = hit.Code;
                txtCode.Text = hit.Code;
                txtCust.Text = hit.Name;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSEG012.txtCust", ex); }
        }

        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            // Typing can only clear the filter here. Editing the text to another name keeps the
            // old code until a new lookup succeeds.
            if (string.IsNullOrEmpty(txtCust.Text.Trim()))
            {
                _custCd = "";
                txtCode.Text = "";
            }
        }

        // ---------------------------- 그리드 컬럼 ----------------------------
        // 코드 | 상호 | 구분 | 매입월-2m | 매입월-1m | 매입월 | 합계
        protected override void BuildColumns(DataGridView g)
        {
            var ctL = DataGridViewContentAlignment.MiddleLeft;
            var ctC = DataGridViewContentAlignment.MiddleCenter;
            var ctR = DataGridViewContentAlignment.MiddleRight;
            g.Columns.AddRange(new DataGridViewColumn[] {
                CarFormHelper.ColTxt("코드", 90, true, ctL),      // 0
                CarFormHelper.ColTxt("상호", 200, true, ctL),     // 1
                CarFormHelper.ColTxt("구분", 80, true, ctC),      // 2
                CarFormHelper.ColTxt("(2개월전)", 130, true, ctR),      // 3
                CarFormHelper.ColTxt("(1개월전)", 130, true, ctR),      // 4
                CarFormHelper.ColTxt("(당월)", 130, true, ctR),      // 5
                CarFormHelper.ColTxt("합계", 150, true, ctR)     // 6
            });
            // Freezing code and name keeps the vendor visible while the month columns scroll
            // sideways.
            g.Columns[C_CD].Frozen = true;
            g.Columns[C_NM].Frozen = true;
        }

        protected override string BuildCondition()
        {
            string s = "[ 매입월: " + YmText();
            var b = cboBuse?.SelectedItem as CodeItem;
            if (b != null && !string.IsNullOrEmpty(b.Code)) s += "  영업부서:" + b.Name;
            // The vendor appears only when a code is confirmed. Text typed without a lookup is not
            // listed as a condition.
            if (!string.IsNullOrEmpty(_custCd)) s += "  매입처:" + txtCust.Text.Trim();
            return s + " ]";
        }

        // ---------------------------- 조회 ----------------------------
        protected override void ProSearch()
        {
            string yy = (txtYY.Text ?? "").Trim();
            // A one-digit month is padded, so "2024" and "3" pass validation and give ym0
            // "202403". A year other than four digits fails.
            string mm = (txtMM.Text ?? "").Trim().PadLeft(2, '0');
            if (yy.Length != 4 || mm.Length != 2 || !Microsoft.VisualBasic.Information.IsNumeric(yy) || !Microsoft.VisualBasic.Information.IsNumeric(mm))
            {
                MessageBox.Show("매입월(년/월)을 정확히 입력하세요.", Text);
                txtYY.Focus(); return;
            }
            string ym0 = yy + mm;            // 매입월(당월)
            string ym1 = PrevYm(yy, mm, 1);  // -1개월
            string ym2 = PrevYm(yy, mm, 2);  // -2개월
            string saup = AppGlobals.CarSaupCD;
            string buse = CboCode(cboBuse);
            // The code applies only while the box has text, matching the clearing done in
            // txtCust_TextChanged.
            string cust = string.IsNullOrEmpty(txtCust.Text.Trim()) ? "" : _custCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Headers are rewritten on every search so each month column shows the actual
                // month it holds, for example 2024-01, 2024-02 and 2024-03 for a March search.
                dgv.Rows.Clear();
                // 컬럼 헤더에 매입월 3개 표시
                dgv.Columns[C_M2].HeaderText = FmtYm(ym2);
                dgv.Columns[C_M1].HeaderText = FmtYm(ym1);
                dgv.Columns[C_M0].HeaderText = FmtYm(ym0);

                decimal t0v = 0, t0a = 0, t0c = 0, t0b = 0;
                decimal t1v = 0, t1a = 0, t1c = 0, t1b = 0;
                decimal t2v = 0, t2a = 0, t2c = 0, t2b = 0;
                int blocks = 0;

                // 로그인 상태면 API, 아니면 DB 직접 조회
                var query = new LedgerQuery { Saup = saup, Ym0 = ym0, Ym1 = ym1, Ym2 = ym2, Buse = buse.Length > 0 ? buse : null, CustCd = cust.Length > 0 ? cust : null };
                IReadOnlyList<TaxExemptSalesSummaryRow> rows;
                // The API path blocks the UI thread with GetAwaiter().GetResult() until the rows
                // arrive. The wait cursor set above stays in place until then.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetQuarterlyTaxExemptBuySummary(query);
                else
                    rows = QuatafenApiClient.Instance.GetCarSaleQuarterlyTaxExemptBuySummaryAsync(query).GetAwaiter().GetResult();
                {
                    foreach (var r in rows)
                    {
                        // The *_one, *_two and *_three fields are written under the columns headed
                        // ym2, ym1 and ym0. D turns a missing value into 0.
                        decimal v2 = D(r.vat_one), a2 = D(r.amt_one), c2 = D(r.card_one), b2 = D(r.bank_one);
                        decimal v1 = D(r.vat_two), a1 = D(r.amt_two), c1 = D(r.card_two), b1 = D(r.bank_two);
                        decimal v0 = D(r.vat_three), a0 = D(r.amt_three), c0 = D(r.card_three), b0 = D(r.bank_three);

                        decimal vatSum = v2 + v1 + v0, amtSum = a2 + a1 + a0, purSum = vatSum + amtSum;
                        decimal cardSum = c2 + c1 + c0, bankSum = b2 + b1 + b0, paySum = cardSum + bankSum;
                        // A vendor is skipped when its three-month sums are all zero. A vendor
                        // whose months only cancel each other out is dropped too.
                        if (vatSum == 0 && amtSum == 0 && purSum == 0 && cardSum == 0 && bankSum == 0 && paySum == 0) { continue; }

                        string cd = (r.custcd ?? "").Trim(); string nm = (r.sangho ?? "").Trim();
                        // The index of the block's first row is taken before adding. Offsets +2
                        // and +5 then point at the 매입합 and 지급합 rows.
                        int b0row = dgv.Rows.Count;
                        // 매입처별 6행
                        //  1) 매입합 = 과세 + 면세
                        //  2) 지급합 = 카드 + 은행
                        dgv.Rows.Add(new object[] { cd, nm, "과세", Z(v2), Z(v1), Z(v0), Z(vatSum) });
                        dgv.Rows.Add(new object[] { "", "", "면세", Z(a2), Z(a1), Z(a0), Z(amtSum) });
                        dgv.Rows.Add(new object[] { "", "", "매입합", Z(v2 + a2), Z(v1 + a1), Z(v0 + a0), Z(purSum) });
                        dgv.Rows.Add(new object[] { "", "", "카드", Z(c2), Z(c1), Z(c0), Z(cardSum) });
                        dgv.Rows.Add(new object[] { "", "", "은행", Z(b2), Z(b1), Z(b0), Z(bankSum) });
                        dgv.Rows.Add(new object[] { "", "", "지급합", Z(c2 + b2), Z(c1 + b1), Z(c0 + b0), Z(paySum) });
                        StyleBlock(b0row + 2); StyleBlock(b0row + 5); // 매입합/지급합
                        blocks++;

                        // t0* collects the two-months-ago values and t2* the current month.
                        // AddTotalRows takes them in that same order as its v2…b0 parameters, so
                        // each total lands under its own column.
                        t0v += v2; t0a += a2; t0c += c2; t0b += b2;
                        t1v += v1; t1a += a1; t1c += c1; t1b += b1;
                        t2v += v0; t2a += a0; t2c += c0; t2b += b0;
                    }
                }

                // The totals block is added even when no vendor passed the filter. In that case it
                // shows six rows of "0".
                AddTotalRows(t0v, t0a, t0c, t0b, t1v, t1a, t1c, t1b, t2v, t2a, t2c, t2b);
                // blocks counts only the vendors that were shown, not every row returned.
                lblStatus.Text = $"  조회 완료 — 매입처 {blocks:#,##0}건  /  매입월 {FmtYm(ym0)} (전2개월 비교)";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSEG012.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Builds the same six-row layout as a vendor block from the accumulated totals. It uses F0
        /// instead of Z, so zero totals print as "0" rather than blank.
        /// </summary>
        private void AddTotalRows(decimal v2, decimal a2, decimal c2, decimal b2, decimal v1, decimal a1, decimal c1, decimal b1, decimal v0, decimal a0, decimal c0, decimal b0)
        {
            decimal vSum = v2 + v1 + v0, aSum = a2 + a1 + a0, pSum = vSum + aSum;
            decimal cSum = c2 + c1 + c0, bSum = b2 + b1 + b0, paySum = cSum + bSum;
            int first = dgv.Rows.Count;
            dgv.Rows.Add(new object[] { "", "합계", "과세", F0(v2), F0(v1), F0(v0), F0(vSum) });
            dgv.Rows.Add(new object[] { "", "", "면세", F0(a2), F0(a1), F0(a0), F0(aSum) });
            dgv.Rows.Add(new object[] { "", "", "매입합", F0(v2 + a2), F0(v1 + a1), F0(v0 + a0), F0(pSum) });
            dgv.Rows.Add(new object[] { "", "", "카드", F0(c2), F0(c1), F0(c0), F0(cSum) });
            dgv.Rows.Add(new object[] { "", "", "은행", F0(b2), F0(b1), F0(b0), F0(bSum) });
            dgv.Rows.Add(new object[] { "", "", "지급합", F0(c2 + b2), F0(c1 + b1), F0(c0 + b0), F0(paySum) });
            // Starting from first styles only the six total rows added here and leaves the vendor
            // blocks above untouched.
            for (int i = first; i < dgv.Rows.Count; i++)
            {
                var row = dgv.Rows[i];
                row.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
                row.DefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
                row.Cells[C_NM].Style.ForeColor = Color.FromArgb(20, 40, 120);
            }
        }

        private void StyleBlock(int rowIndex)
        {
            // An index outside the grid is ignored without raising an error.
            if (rowIndex < 0 || rowIndex >= dgv.Rows.Count) return;
            var row = dgv.Rows[rowIndex];
            row.DefaultCellStyle.BackColor = Color.FromArgb(224, 224, 224);
            row.DefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
        }

        private static decimal D(decimal? v) { return v.GetValueOrDefault(0m); }
        private static string Z(decimal v) { return v == 0m ? "" : v.ToString("#,##0.##"); }
        private static string F0(decimal v) { return v.ToString("#,##0.##"); }
        private string YmText() { return (txtYY.Text ?? "").Trim() + "-" + (txtMM.Text ?? "").Trim().PadLeft(2, '0'); }
        private static string FmtYm(string ym)
        {
            string s = (ym ?? "").Trim();
            // "202403" becomes "2024-03". A value shorter than six characters is returned trimmed
            // but otherwise unchanged.
            return s.Length >= 6 ? s.Substring(0, 4) + "-" + s.Substring(4, 2) : s;
        }
        /// <summary>yyyy·mm 기준으로 n개월 전 YYYYMM.</summary>
        private static string PrevYm(string yy, string mm, int n)
        {
            // If the year or month does not parse, today's year or month is used in its place.
            int y; if (!int.TryParse(yy, out y)) y = DateTime.Today.Year;
            int m; if (!int.TryParse(mm, out m)) m = DateTime.Today.Month;
            // The month is clamped to 1–12 before the day-1 date is built, and AddMonths handles
            // the year change. For 2024 and 01 with n = 2 the result is "202311".
            var d = new DateTime(y, Math.Min(Math.Max(m, 1), 12), 1).AddMonths(-n);
            return d.ToString("yyyyMM");
        }
    }
}
