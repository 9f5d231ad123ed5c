/*
 * Builds a per-customer grid of car sales for a chosen sales month and the two months before it.
 * Each month is split into 과세, 면세, 카드 and 은행 amounts, followed by three-month sums and a bold
 * grand-total row. BuildFilters creates the year/month boxes, the department combo and the
 * customer lookup box. ProSearch validates the month, derives the two earlier months with PrevYm
 * and relabels the month columns. It then fetches rows from the API client when logged in, or from
 * the local CarSalesService otherwise, and fills the grid. The customer filter lives in _custCd,
 * which is set by the Enter/F1 lookup and cleared whenever the customer text is emptied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 분기결재집계 (차량): 매출월 기준 전 두 개월(2개월전·1개월전·당월)을
    /// 거래처별 과세 / 면세 / 카드 / 은행 금액으로 피벗합니다.
    /// </summary>
    public class frmCARSALE027 : CarReportBase
    {
        private TextBox txtYY;
        private TextBox txtMM;
        private Button btnCal;
        private ComboBox cboBuse;
        private TextBox txtCust;
        private TextBox txtCode;

        /// <summary>
        /// Grid column indexes, which must match the order in BuildColumns. There are code and
        /// name, then four columns (V, A, C, B) for two months back, four for one month back, four
        /// for the current month, then six sum columns.
        /// </summary>
        private const int C_CD = 0;
        private const int C_NM = 1;
        private const int C_V2 = 2;
        private const int C_A2 = 3;
        private const int C_C2 = 4;
        private const int C_B2 = 5;
        private const int C_V1 = 6;
        private const int C_A1 = 7;
        private const int C_C1 = 8;
        private const int C_B1 = 9;
        private const int C_V0 = 10;
        private const int C_A0 = 11;
        private const int C_C0 = 12;
        private const int C_B0 = 13;
        /// <summary>
        /// Sum columns: VH, AH, CH and BH add the matching month columns across all three months,
        /// SH is VH+AH and KH is CH+BH.
        /// </summary>
        private const int C_VH = 14;
        private const int C_AH = 15;
        private const int C_SH = 16;
        private const int C_CH = 17;
        private const int C_BH = 18;
        private const int C_KH = 19;

        private System.ComponentModel.IContainer components;

        public frmCARSALE027() : base("frmCARSALE027", "분기결재집계(차량)")
        {
            InitializeComponent();
        }

        /// <summary>
        /// Combo entry that trims both values. Its ToString is what the ComboBox displays, so an
        /// empty code shows as (전체).
        /// </summary>
        private sealed class CodeItem
        {
            public readonly string Code, Name;
            public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Name;
        }

        /// <summary>
        /// Creates the filter controls, defaults year and month to today, and attaches the date
        /// formatters before the department combo is loaded.
        /// </summary>
        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매출월", new Point(8, 18), 56));
            txtYY = new TextBox { Location = new Point(70, 16), Size = new Size(56, 24), Font = new Font("굴림", 10F, FontStyle.Bold), MaxLength = 4, TextAlign = HorizontalAlignment.Center };
            var lblSlash = new Label { Text = "-", Location = new Point(128, 18), Size = new Size(12, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10F, FontStyle.Bold) };
            txtMM = new TextBox { Location = new Point(142, 16), Size = new Size(38, 24), Font = new Font("굴림", 10F, FontStyle.Bold), MaxLength = 2, TextAlign = HorizontalAlignment.Center };
            btnCal = new Button
            {
                Text = "📅",
                Location = new Point(182, 15), Size = new Size(34, 26),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White,
                Font = new Font("Segoe UI Symbol", 10F),
                Cursor = Cursors.Hand, TabStop = false
            };
            btnCal.Click += btnCal_Click;
            btnCal.FlatAppearance.BorderSize = 0;

            p.Controls.AddRange(new Control[] { txtYY, lblSlash, txtMM, btnCal });

            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(230, 18), 68));
            cboBuse = new ComboBox { Location = new Point(300, 16), Size = new Size(160, 24), DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 10F, FontStyle.Bold) };
            p.Controls.Add(cboBuse);

            // 매출처 (헤더 입력)
            p.Controls.Add(CarFormHelper.MakeLabel("매출처", new Point(472, 18), 56));
            txtCust = new TextBox { Location = new Point(530, 16), Size = new Size(210, 24), Font = new Font("굴림", 10F, FontStyle.Bold) };
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust.TextChanged += txtCust_TextChanged;
            txtCode = new TextBox { Location = new Point(744, 16), Size = new Size(96, 24), Font = new Font("굴림", 10F, FontStyle.Bold), ReadOnly = true, BackColor = Color.FromArgb(238, 240, 245), TabStop = false };
            p.Controls.AddRange(new Control[] { txtCust, txtCode });

            // 기본값
            txtYY.Text = DateTime.Today.ToString("yyyy");
            txtMM.Text = DateTime.Today.ToString("MM");

            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);

            // Fills cboBuse only after it has been created above, because LoadFilterCombos uses it
            // directly.
            LoadFilterCombos();
        }

        /// <summary>
        /// Loads departments with gubun_010 'P' after an empty-code (전체) entry and selects that
        /// first entry. A database error is only logged, which can leave the combo with just the
        /// leading entry.
        /// </summary>
        private void LoadFilterCombos()
        {
            try
            {
                using var conn = DbHelper.GetMainConnection();
                cboBuse.Items.Clear();
                cboBuse.Items.Add(new CodeItem("", ""));
                const string sqlBuse = "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE gubun_010='P' ORDER BY code_010";
                // Dapper fills the (code, name) tuple from the query's columns by position.
                foreach (var r in conn.Query<(string code, string name)>(sqlBuse).AsList())
                    cboBuse.Items.Add(new CodeItem(r.code, r.name));
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE027.LoadFilterCombos", ex); }
        }

        /// <summary>
        /// Returns the selected CodeItem's code, or "" when nothing or a non-CodeItem is selected.
        /// </summary>
        private static string CboCode(ComboBox cbo) => (cbo.SelectedItem as CodeItem)?.Code ?? "";

        // ym ("202605") 에서 n개월을 뺀 ym
        private static string PrevYm(string yy, string mm, int n)
        {
            int y = int.TryParse(yy, out var a) ? a : DateTime.Today.Year;
            int m = int.TryParse(mm, out var b) ? b : DateTime.Today.Month;
            var dt = new DateTime(y, Math.Min(Math.Max(m, 1), 12), 1).AddMonths(-n);
            return dt.ToString("yyyyMM");
        }

        // ---------------- 📅 ----------------
        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        // ---------------- 매출처 ----------------
        private string _custCd = "";
        /// <summary>
        /// Only Enter and F1 trigger a lookup. SuppressKeyPress keeps the key from reaching the
        /// text box.
        /// </summary>
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.F1) e.Handled = true;
            string key = (txtCust.Text ?? "").Trim();
            // An empty box clears the customer filter and reruns the search for all customers.
            if (string.IsNullOrEmpty(key)) { _custCd = ""; txtCode.Text = ""; ProSearch(); return; }
            try
            {
                var r = CarCustSearchHelper.SearchSales(key, true);
                // When nothing matches, the old _custCd is kept and the text is selected so the
                // user can retype it.
                if (r == null) { MessageBox.Show("매출처가 조회 되지 않았습니다.", Text); txtCust.SelectAll(); return; }
                // Replacing the text with the found name raises TextChanged, but that handler
                // clears only on empty text, so the code just set survives.
                _custCd = r.Code; txtCode.Text = r.Code; txtCust.Text = r.Name; ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE027.txtCust", ex); }
        }
        /// <summary>
        /// Clearing the box drops the stored code, so a stale customer is not sent to the next
        /// search.
        /// </summary>
        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtCust.Text.Trim())) { _custCd = ""; txtCode.Text = ""; }
        }

        // ---------------- csList ----------------
        protected override void BuildColumns(DataGridView g)
        {
            var L = DataGridViewContentAlignment.MiddleLeft;
            var R = DataGridViewContentAlignment.MiddleRight;
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("코드",               80, true, L),   // 0
                CarFormHelper.ColTxt("상호",              180, true, L),   // 1
                CarFormHelper.ColTxt("(2개월전)과세",     110, true, R),   // 2
                CarFormHelper.ColTxt("(2개월전)면세",     110, true, R),   // 3
                CarFormHelper.ColTxt("(2개월전)카드",     110, true, R),   // 4
                CarFormHelper.ColTxt("(2개월전)은행",     110, true, R),   // 5
                CarFormHelper.ColTxt("(1개월전)과세",     110, true, R),   // 6
                CarFormHelper.ColTxt("(1개월전)면세",     110, true, R),   // 7
                CarFormHelper.ColTxt("(1개월전)카드",     110, true, R),   // 8
                CarFormHelper.ColTxt("(1개월전)은행",     110, true, R),   // 9
                CarFormHelper.ColTxt("(당월)과세",        110, true, R),   // 10
                CarFormHelper.ColTxt("(당월)면세",        110, true, R),   // 11
                CarFormHelper.ColTxt("(당월)카드",        110, true, R),   // 12
                CarFormHelper.ColTxt("(당월)은행",        110, true, R),   // 13
                CarFormHelper.ColTxt("과세합",            120, true, R),   // 14
                CarFormHelper.ColTxt("면세합",            120, true, R),   // 15
                CarFormHelper.ColTxt("매출합",            130, true, R),   // 16
                CarFormHelper.ColTxt("카드합",            120, true, R),   // 17
                CarFormHelper.ColTxt("통장합",            120, true, R),   // 18
                CarFormHelper.ColTxt("수금합",            130, true, R),   // 19
            });
            g.Columns[C_CD].Frozen = true;
            g.Columns[C_NM].Frozen = true;
        }

        /// <summary>
        /// Builds a bracketed summary of the active filters, for example "[ 매출월: 2026-05  영업부서:X
        /// ]". The customer part is added only while _custCd is set.
        /// </summary>
        protected override string BuildCondition()
        {
            string s = $"[ 매출월: {YmText()}";
            var bu = cboBuse?.SelectedItem as CodeItem;
            if (bu != null && !string.IsNullOrEmpty(bu.Code)) s += $"  영업부서:{bu.Name}";
            if (!string.IsNullOrEmpty(_custCd)) s += $"  매출처:{txtCust.Text.Trim()}";
            return s + " ]";
        }

        /// <summary>
        /// Requires a four-character year and a two-character month, both numeric, after padding.
        /// For example "5" becomes "05" before the check.
        /// </summary>
        protected override void ProSearch()
        {
            string yy = (txtYY.Text ?? "").Trim(), mm = (txtMM.Text ?? "").Trim().PadLeft(2, '0');
            if (yy.Length != 4 || mm.Length != 2 || !Microsoft.VisualBasic.Information.IsNumeric(yy) || !Microsoft.VisualBasic.Information.IsNumeric(mm))
            { MessageBox.Show("매출월(년/월)을 정확히 입력하세요.", Text); txtYY.Focus(); return; }

            // The current month is the raw text, while the two earlier months are computed by
            // PrevYm so that year rollover is handled.
            string ym0 = yy + mm;
            string ym1 = PrevYm(yy, mm, 1);   // 1개월전
            string ym2 = PrevYm(yy, mm, 2);   // 2개월전
            string buse = CboCode(cboBuse);
            // The stored code is used only while the customer box still has text.
            string custFilter = string.IsNullOrEmpty(txtCust.Text.Trim()) ? "" : _custCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Clears old rows before relabelling so a failed fetch leaves an empty grid rather
                // than stale figures.
                dgv.Rows.Clear();

                // 전 두 개월(2개월전·1개월전·당월) 과세/면세/카드/은행
                dgv.Columns[C_V2].HeaderText = $"{FmtYm(ym2)}(과세)";
                dgv.Columns[C_A2].HeaderText = $"{FmtYm(ym2)}(면세)";
                dgv.Columns[C_C2].HeaderText = $"{FmtYm(ym2)}(카드)";
                dgv.Columns[C_B2].HeaderText = $"{FmtYm(ym2)}(은행)";
                dgv.Columns[C_V1].HeaderText = $"{FmtYm(ym1)}(과세)";
                dgv.Columns[C_A1].HeaderText = $"{FmtYm(ym1)}(면세)";
                dgv.Columns[C_C1].HeaderText = $"{FmtYm(ym1)}(카드)";
                dgv.Columns[C_B1].HeaderText = $"{FmtYm(ym1)}(은행)";
                dgv.Columns[C_V0].HeaderText = $"{FmtYm(ym0)}(과세)";
                dgv.Columns[C_A0].HeaderText = $"{FmtYm(ym0)}(면세)";
                dgv.Columns[C_C0].HeaderText = $"{FmtYm(ym0)}(카드)";
                dgv.Columns[C_B0].HeaderText = $"{FmtYm(ym0)}(은행)";

                decimal TV2 = 0, TA2 = 0, TC2 = 0, TB2 = 0;
                decimal TV1 = 0, TA1 = 0, TC1 = 0, TB1 = 0;
                decimal TV0 = 0, TA0 = 0, TC0 = 0, TB0 = 0;
                int cnt = 0;

                // Empty department or customer values are sent as null instead of an empty string.
                var queryParams = new LedgerQuery
                {
                    Saup = AppGlobals.CarSaupCD,
                    Ym0 = ym0,
                    Ym1 = ym1,
                    Ym2 = ym2,
                    Buse = buse.Length > 0 ? buse : null,
                    CustCd = custFilter.Length > 0 ? custFilter : null,
                };

                // The API call is awaited synchronously, so the form blocks under the wait cursor
                // until rows arrive. Without a login, the same query goes through the local
                // repository.
                IReadOnlyList<TaxExemptSalesSummaryRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleQuarterlyTaxExemptSummaryAsync(queryParams).GetAwaiter().GetResult()
                    : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetQuarterlyTaxExemptSummary(queryParams);

                foreach (var row in rows)
                {
                    string code = (row.custcd ?? "").Trim();
                    string name = (row.sangho ?? "").Trim();

                    // The row's _one fields fill the two-months-back columns, _two the
                    // one-month-back columns and _three the current month. Null amounts count as
                    // zero.
                    decimal v2 = D(row.vat_one), a2 = D(row.amt_one), c2 = D(row.card_one), b2 = D(row.bank_one);
                    decimal v1 = D(row.vat_two), a1 = D(row.amt_two), c1 = D(row.card_two), b1 = D(row.bank_two);
                    decimal v0 = D(row.vat_three), a0 = D(row.amt_three), c0 = D(row.card_three), b0 = D(row.bank_three);

                    decimal vH = v2 + v1 + v0, aH = a2 + a1 + a0, cH = c2 + c1 + c0, bH = b2 + b1 + b0;
                    decimal sH = vH + aH, kH = cH + bH;
                    // A customer is skipped only when every three-month sum is zero. Month amounts
                    // that cancel out, such as +100 and -100 과세, also hide the row.
                    if (vH == 0 && aH == 0 && sH == 0 && cH == 0 && bH == 0 && kH == 0) continue;

                    dgv.Rows.Add(code, name,
                        Z(v2), Z(a2), Z(c2), Z(b2), Z(v1), Z(a1), Z(c1), Z(b1),
                        Z(v0), Z(a0), Z(c0), Z(b0), Z(vH), Z(aH), Z(sH), Z(cH), Z(bH), Z(kH));
                    cnt++;
                    // Totals accumulate only over rows actually added to the grid.
                    TV2 += v2; TA2 += a2; TC2 += c2; TB2 += b2;
                    TV1 += v1; TA1 += a1; TC1 += c1; TB1 += b1;
                    TV0 += v0; TA0 += a0; TC0 += c0; TB0 += b0;
                }

                // Grand sums are derived from the per-month totals in the same way as the row
                // sums, giving SH = VH + AH and KH = CH + BH.
                decimal THv = TV2 + TV1 + TV0, THa = TA2 + TA1 + TA0, THc = TC2 + TC1 + TC0, THb = TB2 + TB1 + TB0;
                decimal THs = THv + THa, THk = THc + THb;
                AddTotalRow(TV2, TA2, TC2, TB2, TV1, TA1, TC1, TB1, TV0, TA0, TC0, TB0,
                            THv, THa, THs, THc, THb, THk);

                lblStatus.Text = $"  조회 완료 — 매출처 {cnt:#,##0}건  /  매출월 {FmtYm(ym0)} (전2개월 비교)";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE027.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Appends the total row last, so it always sits below the customer rows. Unlike detail
        /// rows it uses F0, so zero totals show "0" rather than blank.
        /// </summary>
        private void AddTotalRow(decimal v2, decimal a2, decimal c2, decimal b2,
                                  decimal v1, decimal a1, decimal c1, decimal b1,
                                  decimal v0, decimal a0, decimal c0, decimal b0,
                                  decimal vH, decimal aH, decimal sH, decimal cH, decimal bH, decimal kH)
        {
            int r = dgv.Rows.Add("", "합계",
                F0(v2), F0(a2), F0(c2), F0(b2),
                F0(v1), F0(a1), F0(c1), F0(b1),
                F0(v0), F0(a0), F0(c0), F0(b0),
                F0(vH), F0(aH), F0(sH), F0(cH), F0(bH), F0(kH));
            var tr = dgv.Rows[r];
            tr.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
            tr.DefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
            tr.Cells[C_NM].Style.ForeColor = Color.FromArgb(20, 40, 120);
        }

        // ---------------- helpers ----------------
        private static decimal D(decimal? v) => v ?? 0m;
        /// <summary>
        /// Detail cells leave zero blank. Other values keep at most two decimals with grouping, so
        /// 1234.5 shows as "1,234.5".
        /// </summary>
        private static string Z(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        private static string F0(decimal v) => v.ToString("#,##0.##");
        /// <summary>
        /// Shows the entered month as typed, padding only the month, for the condition text.
        /// </summary>
        private string YmText()
        {
            string yy = (txtYY.Text ?? "").Trim(), mm = (txtMM.Text ?? "").Trim().PadLeft(2, '0');
            return $"{yy}-{mm}";
        }
        /// <summary>
        /// Turns "202605" into "2026-05". Input shorter than six characters is returned trimmed but
        /// otherwise unchanged.
        /// </summary>
        private static string FmtYm(string ym)
        {
            string t = (ym ?? "").Trim();
            return t.Length >= 6 ? $"{t.Substring(0, 4)}-{t.Substring(4, 2)}" : t;
        }

        /// <summary>
        /// Releases the designer container, then always calls the base Dispose even if that step
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Creates only the component container, because the visible controls are built in
        /// BuildFilters and BuildColumns.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
