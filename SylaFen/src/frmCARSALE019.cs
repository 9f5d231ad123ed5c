/*
 * Builds the settlement report screen: a filter panel with start and end dates, a sales department
 * combo and a customer lookup, then a grid listing each customer's taxable, exempt and summed
 * sales with cash, card, bank and discount amounts. ProSearch turns the date boxes into yyyyMMdd
 * strings and builds a LedgerQuery from the filters. It fetches rows through the API client when
 * logged in, or through CarSalesService otherwise. It fills one grid row per result and appends a
 * bold totals row. The selected customer code is kept in _custCd, which is set by DoCustSearch and
 * read by both BuildCondition and ProSearch.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    //=================================================================
    // frmCARSALE019 — 기간 결재현황 (settlement / 매출처별 합계)
    // 매출처/기간/부서 별 매출 합계에서 매출처별로 결재현황(과세/면세/합계)을 구한다.
    //=================================================================
    public class frmCARSALE019 : CarReportBase
    {
        /// <summary>
        /// Each date is split across year, month and day boxes; BuildYmd and ProSearch pad month
        /// and day to two digits but take the year as typed.
        /// </summary>
        private TextBox txtStYY, txtStMM, txtStDD;
        private TextBox  txtEdYY, txtEdMM, txtEdDD;
        private Button   btnStPick, btnEdPick;
        private ComboBox cboBuse;
        private TextBox  txtCustNm; private TextBox txtCustCd; private Button btnCustPick;
        /// <summary>
        /// The customer code actually sent to the query. It changes only through DoCustSearch or
        /// when the name box is emptied, so editing the name to other text keeps the previous code
        /// until a search runs.
        /// </summary>
        private string   _custCd = "";

        public frmCARSALE019() : base("frmCARSALE019", "기간결재현황") { }

        //──────────────────────────────────────────────────────────
        // 조회 조건
        //──────────────────────────────────────────────────────────
        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매출일", new Point(6, 18), 56));
            txtStYY = MakeDateBox(new Point(66, 16), 50);
            var s1  = new Label { Text = "-", Location = new Point(118, 18), Size = new Size(10, 22),
                                  TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            txtStMM = MakeDateBox(new Point(130, 16), 34);
            var s2  = new Label { Text = "-", Location = new Point(166, 18), Size = new Size(10, 22),
                                  TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            txtStDD   = MakeDateBox(new Point(178, 16), 34);
            btnStPick = MakePickButton(new Point(214, 15));
            btnStPick.Click += (_, _) => SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);
            p.Controls.AddRange(new Control[] { txtStYY, s1, txtStMM, s2, txtStDD, btnStPick });

            var tilde = new Label { Text = "~", Location = new Point(246, 18), Size = new Size(16, 22),
                                    TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            txtEdYY = MakeDateBox(new Point(264, 16), 50);
            var s3  = new Label { Text = "-", Location = new Point(316, 18), Size = new Size(10, 22),
                                  TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            txtEdMM = MakeDateBox(new Point(328, 16), 34);
            var s4  = new Label { Text = "-", Location = new Point(364, 18), Size = new Size(10, 22),
                                  TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            txtEdDD   = MakeDateBox(new Point(376, 16), 34);
            btnEdPick = MakePickButton(new Point(412, 15));
            btnEdPick.Click += (_, _) => SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
            p.Controls.AddRange(new Control[] { tilde, txtEdYY, s3, txtEdMM, s4, txtEdDD, btnEdPick });

            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(450, 18), 68));
            cboBuse = MakeCbo(new Point(520, 16), 130); p.Controls.Add(cboBuse);

            p.Controls.Add(CarFormHelper.MakeLabel("매출처", new Point(664, 18), 50));
            // Read-only display of the chosen customer code; only DoCustSearch and the TextChanged
            // handler below write to it.
            txtCustCd = new TextBox { Location = new Point(716, 16), Size = new Size(78, 24),
                                      Font = new Font("굴림", 10, FontStyle.Bold), ReadOnly = true,
                                      BackColor = Color.FromArgb(245,245,235), TabStop = false };
            txtCustNm = new TextBox { Location = new Point(796, 16), Size = new Size(160, 24),
                                      Font = new Font("굴림", 10, FontStyle.Bold) };
            btnCustPick = new Button { Text = "🔍", Location = new Point(958, 15), Size = new Size(30, 25),
                FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI Symbol", 9, FontStyle.Regular),
                BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White,
                Cursor = Cursors.Hand, TabStop = false };
            btnCustPick.Click += (_, _) => DoCustSearch();
            txtCustNm.KeyDown  += CustKeyDown;
            // Emptying the name box, including leaving only spaces, drops the chosen code so the
            // next search is not limited to one customer.
            txtCustNm.TextChanged += (_, _) => {
                if (string.IsNullOrEmpty(txtCustNm.Text.Trim()))
                { _custCd = ""; txtCustCd.Text = ""; }
            };
            p.Controls.AddRange(new Control[] { txtCustCd, txtCustNm, btnCustPick });

            // These run after every date box and the combo exist, because they write into them;
            // the dates hold today's value before the formatter is attached.
            InitDateInputs();
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            LoadFilterCombos();
        }

        private TextBox MakeDateBox(Point loc, int w) => new TextBox
        { Location = loc, Size = new Size(w, 24), Font = new Font("굴림", 10, FontStyle.Bold), TextAlign = HorizontalAlignment.Center };

        private Button MakePickButton(Point loc) => new Button
        { Text = "📅", Location = loc, Size = new Size(28, 25), FlatStyle = FlatStyle.Flat,
          Font = new Font("Segoe UI Symbol", 9, FontStyle.Regular),
          BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White,
          Cursor = Cursors.Hand, TabStop = false };

        private ComboBox MakeCbo(Point loc, int w) => new ComboBox
        { Location = loc, Size = new Size(w, 24), DropDownStyle = ComboBoxStyle.DropDownList,
          Font = new Font("굴림", 10, FontStyle.Bold) };

        //──────────────────────────────────────────────────────────
        // 초기값 / 콤보 로드
        //──────────────────────────────────────────────────────────
        private void InitDateInputs()
        {
            // Start and end both default to today, so a search run straight away covers a single
            // day.
            var d = DateTime.Now;
            txtStYY.Text = d.ToString("yyyy"); txtStMM.Text = d.ToString("MM"); txtStDD.Text = d.ToString("dd");
            txtEdYY.Text = d.ToString("yyyy"); txtEdMM.Text = d.ToString("MM"); txtEdDD.Text = d.ToString("dd");
        }

        private void LoadFilterCombos()
        {
            try
            {
                // The connection is disposed when the try block ends. A failure is only logged,
                // leaving the combo with whatever FillCode added before the exception.
                using var cn = DbHelper.GetMainConnection();
                FillCode(cboBuse, cn, "P");   // 영업부서 (CAR010 P)
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE019.LoadFilterCombos", ex); }
        }

        /// <summary>
        /// Combo entry pairing a code with its display name; an empty code shows as "(전체)" and
        /// stands for no filter.
        /// </summary>
        private class CodeItem
        {
            public readonly string Code;
            public readonly string Name;
            public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Name;
        }

        private void FillCode(ComboBox cbo, SqlConnection cn, string gubun)
        {
            cbo.Items.Clear();
            // The empty-code entry comes first, so CboCode returns "" for it and ProSearch turns
            // that into a null department filter.
            cbo.Items.Add(new CodeItem("", ""));
            // Dapper maps the two selected columns by position into the tuple, giving one entry
            // per CAR010 row of the current business code and given gubun, in code order.
            foreach (var (c, nm) in cn.Query<(string, string)>(
                "SELECT code_010 AS code, name_010 AS name FROM CAR010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010",
                new { S = AppGlobals.CarSaupCD, G = gubun }))
                cbo.Items.Add(new CodeItem(c, nm));
            // Starts on the all entry, so no department filter applies until the user picks one.
            cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns "" when nothing is selected or the item is not a CodeItem, which ProSearch
        /// treats as no filter.
        /// </summary>
        private static string CboCode(ComboBox cbo) => (cbo.SelectedItem as CodeItem)?.Code ?? "";

        //──────────────────────────────────────────────────────────
        // 매출처 검색
        //──────────────────────────────────────────────────────────
        private void CustKeyDown(object? s, KeyEventArgs e)
        {
            // Enter and F1 both run the lookup; suppressing the key press keeps the key from
            // reaching the text box.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        private void DoCustSearch()
        {
            string text = txtCustNm.Text.Trim();
            if (string.IsNullOrEmpty(text))
            { _custCd = ""; txtCustCd.Text = ""; return; }
            // A null result clears code and name and puts focus back in the name box for another
            // try.
            var r = CarCustSearchHelper.SearchSales(text);
            if (r == null)
            { _custCd = ""; txtCustCd.Text = ""; txtCustNm.Text = ""; txtCustNm.Focus(); return; }
            // The name box is overwritten with the found name; that fires TextChanged, but the
            // text is non-empty so the code just set is kept.
            _custCd = r.Code; txtCustCd.Text = r.Code; txtCustNm.Text = r.Name;
        }

        //──────────────────────────────────────────────────────────
        // 그리드 컬럼 — 코드/상호/사업자번호/과세/면세/합계/현금/카드/은행/할인
        //──────────────────────────────────────────────────────────
        protected override void BuildColumns(DataGridView g)
        {
            // Column order must match the ten values passed to dgv.Rows.Add in ProSearch and
            // AddTotalRow, since rows are filled by position.
            g.Columns.AddRange(
                CarFormHelper.ColTxt("코드",       80, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호",      200, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("사업자번호", 130, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("과세",       120, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("면세",       120, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("합계",       130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("현금",       120, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("카드",       120, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("은행",       120, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("할인",       110, true, DataGridViewContentAlignment.MiddleRight)
            );
        }

        //──────────────────────────────────────────────────────────
        // 조회 조건 라벨
        //──────────────────────────────────────────────────────────
        protected override string BuildCondition()
        {
            // BuildYmd returns "" for an incomplete date, so the label can show a blank side of
            // the range.
            string s = "[ 매출일: " + BuildYmd(txtStYY, txtStMM, txtStDD) + " ~ " + BuildYmd(txtEdYY, txtEdMM, txtEdDD);
            var cboBu = cboBuse?.SelectedItem as CodeItem;
            // The department appears only when a real code is selected, not for the all entry.
            if (cboBu is not null && !string.IsNullOrEmpty(cboBu.Code)) s += "  영업부서:" + cboBu.Name;
            // The customer shown is the name box text, added only when a code has been chosen.
            if (!string.IsNullOrEmpty(_custCd)) s += "  매출처:" + txtCustNm.Text.Trim();
            return s + " ]";
        }

        private string BuildYmd(TextBox yy, TextBox mm, TextBox dd)
        {
            string y = yy.Text.Trim();
            // Month and day are padded, so "3" becomes "03", but a two-digit year such as "24"
            // makes the whole result "".
            string m = mm.Text.Trim().PadLeft(2, '0');
            string d = dd.Text.Trim().PadLeft(2, '0');
            return (y.Length == 4 && m.Length == 2 && d.Length == 2) ? $"{y}-{m}-{d}" : "";
        }

        //──────────────────────────────────────────────────────────
        // 조회
        //──────────────────────────────────────────────────────────
        protected override void ProSearch()
        {
            // For year 2024, month 3, day 5 this gives "20240305". Only length and digits are
            // checked below, not whether the date exists.
            string rd1 = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
            string rd2 = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
            if (rd1.Length != 8 || !long.TryParse(rd1, out _))
            { MessageBox.Show("시작 일자(YYYY-MM-DD)를 정확히 입력하여 주십시오.", Text); txtStYY.Focus(); return; }
            if (rd2.Length != 8 || !long.TryParse(rd2, out _))
            { MessageBox.Show("종료 일자(YYYY-MM-DD)를 정확히 입력하여 주십시오.", Text); txtEdYY.Focus(); return; }

            string Saup  = AppGlobals.CarSaupCD;
            string Buse  = CboCode(cboBuse);
            string CustC = _custCd.Trim();

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();

                // Empty department or customer codes become null in the query.
                var q = new LedgerQuery
                {
                    Saup     = Saup,
                    StartYmd = rd1,
                    EndYmd   = rd2,
                    CustCd   = CustC.Length > 0 ? CustC : null,
                    Buse     = Buse.Length  > 0 ? Buse  : null,
                };

                // 서버 로그인 시 API, 아니면 직접 DB 모드로 공유서비스를 사용한다.
                IReadOnlyList<SettlementRow> rows;
                // The asynchronous API call is waited on synchronously, so the form stays blocked
                // until the rows arrive.
                if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    rows = QuatafenApiClient.Instance
                        .GetCarSaleSettlementAsync(q).GetAwaiter().GetResult();
                }
                else
                {
                    var svc = new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance));
                    rows = svc.GetSettlement(q);
                }

                // Running sums for the seven numeric columns, used for the totals row.
                decimal sgw = 0, smn = 0, sst = 0, scs = 0, scd = 0, sbk = 0, shl = 0;
                foreach (var row in rows)
                {
                    // D turns a missing amount into 0. The sum column is computed here as taxable
                    // plus exempt, so 1,000 and 500 give 1,500.
                    decimal gw = D(row.gw), mn = D(row.mn);
                    decimal st = gw + mn;
                    decimal cs = D(row.cash), cd = D(row.card), bk = D(row.bank), hl = D(row.halin);
                    // Z leaves zero cells blank; 1234.5 shows as "1,234.5" and 0 as "".
                    dgv.Rows.Add(
                        (row.custcd ?? "").Trim(), (row.sangho ?? "").Trim(), (row.taxno ?? "").Trim(),
                        Z(gw), Z(mn), Z(st), Z(cs), Z(cd), Z(bk), Z(hl));
                    sgw += gw; smn += mn; sst += st; scs += cs; scd += cd; sbk += bk; shl += hl;
                }
                // 항목별(과세/면세/합계/현금/카드/은행/할인) 합계줄
                AddTotalRow("합계", sgw, smn, sst, scs, scd, sbk, shl);
                // The minus one leaves out the totals row added just above.
                lblStatus.Text = $"  조회 완료 — 매출처 {dgv.Rows.Count - 1:#,##0}건  /  {BuildYmd(txtStYY, txtStMM, txtStDD)}~{BuildYmd(txtEdYY, txtEdMM, txtEdDD)}";
            }
            catch (Exception ex)
            {
                // Rows added before a failure stay in the grid, and no totals row is added for
                // them.
                ErrorLogger.Log("frmCARSALE019.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// The amounts fill the 과세, 면세, 합계, 현금, 카드, 은행 and 할인 columns by position; the label goes
        /// in the 상호 column and "합계" in the 사업자번호 column.
        /// </summary>
        private void AddTotalRow(string label, decimal vat, decimal amt, decimal hap,
                                 decimal cash, decimal card, decimal bank, decimal hal)
        {
            int idx = dgv.Rows.Add("", label, "합계",
                F0(vat), F0(amt), F0(hap), F0(cash), F0(card), F0(bank), F0(hal));
            var row = dgv.Rows[idx];
            // The total row gets a tinted background and bold font so it stands apart from the
            // customer rows.
            row.DefaultCellStyle.BackColor = Color.FromArgb(252, 244, 226);
            row.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);
            // Cells[1] is the 상호 column, which holds the label.
            row.Cells[1].Style.ForeColor = Color.FromArgb(120, 40, 20);
        }

        private static decimal D(decimal? v) => v ?? 0m;
        /// <summary>
        /// Used for customer rows, where zero amounts are left blank.
        /// </summary>
        private static string Z(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Used for the totals row, where zero still shows as "0".
        /// </summary>
        private static string F0(decimal v) => v.ToString("#,##0.##");
    }
}
