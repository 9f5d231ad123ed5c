/*
 * Two vehicle report screens built on CarReportBase: a monthly purchase report by supplier and a
 * quarterly taxed/exempt report by customer. Each class overrides BuildFilters, BuildColumns,
 * BuildCondition and ProSearch, so that its filter controls, grid columns, condition text and
 * search step plug into the shared base form. Both searches read rows from the local
 * CarSalesService when QuatafenApiClient is not logged in, and from the API client otherwise. The
 * monthly report first runs a recovery stored procedure for the month. It then fills the grid,
 * skipping empty rows, and ends with a bold total row; the quarterly report adds rows only.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
namespace SylaFen
{
    // ══════════════════════════════════════════════════════════════
    // status 정의
    //   CARSEG_014 : 월과세면세매입현황   (매입월 + 영업부서 + 매입처 + 계산서)
    // ══════════════════════════════════════════════════════════════

    public class frmCARSEG014 : CarReportBase
    {
        /// <summary>
        /// Passes the form key and the window title to the base report form.
        /// </summary>
        public frmCARSEG014() : base("frmCARSEG014", "월과세면세매입현황(차량)") { }

        private TextBox txtYY;
        private TextBox txtMM;
        private Button _btnCal;
        /// <summary>
        /// The setter moves the Click handler from the old button to the new one, so assigning a
        /// new button in BuildFilters wires it to btnCal_Click with no separate event hookup.
        /// </summary>
        private Button btnCal
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnCal; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCal != null) _btnCal.Click -= new EventHandler(btnCal_Click);
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += new EventHandler(btnCal_Click);
            }
        }
        private ComboBox cboBuse;
        private ComboBox cboGbVat;
        private TextBox _txtCust;
        /// <summary>
        /// Like btnCal, reassigning this property moves the KeyDown and TextChanged handlers to the
        /// new text box, which drives supplier lookup and clearing.
        /// </summary>
        private TextBox txtCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtCust; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCust != null) { _txtCust.KeyDown -= new KeyEventHandler(txtCust_KeyDown); _txtCust.TextChanged -= new EventHandler(txtCust_TextChanged); }
                _txtCust = value;
                if (_txtCust != null) { _txtCust.KeyDown += new KeyEventHandler(txtCust_KeyDown); _txtCust.TextChanged += new EventHandler(txtCust_TextChanged); }
            }
        }
        private TextBox _txtCode;
        /// <summary>
        /// Read-only display of the resolved supplier code; unlike txtCust it hooks no events.
        /// </summary>
        private TextBox txtCode
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtCode; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _txtCode = value; }
        }
        /// <summary>
        /// Grid column indexes; they must match the column order in BuildColumns and the value
        /// order passed to dgv.Rows.Add in ProSearch and AddTotalRow.
        /// </summary>
        private const int C_CD = 0;
        private const int C_NM = 1;
        private const int C_TAX = 2;
        private const int C_EXEMPT = 3;
        private const int C_HAP = 4;
        private const int C_BANK = 5;
        private const int C_CARD = 6;
        /// <summary>
        /// Code of the last supplier resolved by lookup; it is cleared whenever the supplier text
        /// becomes empty, and ProSearch applies it only while that text is non-empty.
        /// </summary>
        private string _custCd = "";

        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매입월", new Point(8, 18), 56));
            // MaxLength 4 here and 2 on txtMM cap input at a four-digit year and a two-digit
            // month, which ProSearch checks again before searching.
            txtYY = new TextBox { Location = new Point(70, 16), Size = new Size(56, 24), Font = new Font("굴림", 10, FontStyle.Bold), MaxLength = 4, TextAlign = HorizontalAlignment.Center };
            Label lc = new Label { Text = "-", Location = new Point(128, 18), Size = new Size(12, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            txtMM = new TextBox { Location = new Point(142, 16), Size = new Size(38, 24), Font = new Font("굴림", 10, FontStyle.Bold), MaxLength = 2, TextAlign = HorizontalAlignment.Center };
            btnCal = new Button
            {
                Text = "📅",
                Location = new Point(182, 15),
                Size = new Size(34, 26),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(60,80,120),
                ForeColor = Color.White,
                Font = new Font("Segoe UI Symbol", 10),
                Cursor = Cursors.Hand,
                TabStop = false
            };
            btnCal.FlatAppearance.BorderSize = 0;
            p.Controls.AddRange(new Control[] { txtYY, lc, txtMM, btnCal });

            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(230, 18), 68));
            cboBuse = new ComboBox { Location = new Point(300, 16), Size = new Size(150, 24), DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 10, FontStyle.Bold) };
            p.Controls.Add(cboBuse);

            p.Controls.Add(CarFormHelper.MakeLabel("매입처", new Point(462, 18), 56));
            txtCust = new TextBox { Location = new Point(520, 16), Size = new Size(200, 24), Font = new Font("굴림", 10, FontStyle.Bold) };
            txtCode = new TextBox { Location = new Point(724, 16), Size = new Size(90, 24), Font = new Font("굴림", 10, FontStyle.Bold), ReadOnly = true, BackColor = Color.FromArgb(238,240,245), TabStop=false };
            p.Controls.AddRange(new Control[] { txtCust, txtCode });

            p.Controls.Add(CarFormHelper.MakeLabel("계산서", new Point(824, 18), 50));
            cboGbVat = new ComboBox { Location = new Point(878, 16), Size = new Size(100, 24), DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 10, FontStyle.Bold) };
            // Index 0 means no bill-type filter; GbVatValue turns that item into an empty string,
            // and any other item passes through as its text.
            cboGbVat.Items.AddRange(new[] { "(전체)", "월발행", "일발행", "구간" });
            cboGbVat.SelectedIndex = 0;
            p.Controls.Add(cboGbVat);

            // Filters open on the current year and month.
            txtYY.Text = DateTime.Today.ToString("yyyy");
            txtMM.Text = DateTime.Today.ToString("MM");
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);

            LoadFilterCombos();
        }

        private void LoadFilterCombos()
        {
            try
            {
                // The connection is disposed when the try block ends, whether or not the query
                // succeeds.
                using var con = DbHelper.GetMainConnection();

                cboBuse.Items.Clear();
                // A blank-code item comes first; CodeItem.ToString shows it as "(전체)", and CboCode
                // turns it into an empty code, meaning no department filter.
                cboBuse.Items.Add(new CodeItem("", ""));
                var buses = con.Query<(string code, string name)>(
                    "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE gubun_010='P' ORDER BY code_010").AsList();
                foreach (var b in buses)
                    cboBuse.Items.Add(new CodeItem(b.code, b.name));
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSEG014.LoadFilterCombos", ex); }
        }

        /// <summary>
        /// Returns the selected CodeItem's code, or an empty string when nothing is selected or the
        /// item is not a CodeItem.
        /// </summary>
        private static string CboCode(ComboBox cbo)
        {
            if (cbo.SelectedItem is CodeItem ci) return ci.Code;
            return "";
        }

        /// <summary>
        /// Maps the bill-type combo to a filter value: "(전체)" gives an empty string, and for
        /// example "월발행" is returned unchanged.
        /// </summary>
        private string GbVatValue()
        {
            string t = (cboGbVat?.Text ?? "").Trim();
            return t == "(전체)" ? "" : t;
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            // Opens the month picker next to the button; it writes the chosen year and month into
            // txtYY and txtMM.
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter and F1 start a lookup; other keys reach the text box as usual.
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
            // Suppressing the key keeps the Enter or F1 press from being handled further by the
            // text box once it has started a lookup.
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.F1) e.Handled = true;
            string kw = (txtCust.Text ?? "").Trim();
            // An empty keyword clears the supplier filter and searches across all suppliers at
            // once.
            if (string.IsNullOrEmpty(kw)) { _custCd = ""; txtCode.Text = ""; ProSearch(); return; }
            try
            {
                var c = CarCustSearchHelper.SearchBuy(kw, true);
                // When no supplier matches, the message box is shown, the text is selected for
                // retyping, and no search runs.
                if (c == null) { MessageBox.Show("매입처가 조회 되지 않았습니다.", this.Text); txtCust.SelectAll(); return; }
                // _custCd is set before txtCust.Text is replaced; the new name is non-empty, so
                // the TextChanged handler raised by that assignment leaves the code in place.
                _custCd = c.Code;
                txtCode.Text = c.Code;
                txtCust.Text = c.Name;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSEG014.txtCust", ex); }
        }

        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            // Clearing the supplier box also drops the stored code, so an old supplier code is not
            // reused for the next search.
            if (string.IsNullOrEmpty(txtCust.Text.Trim()))
            {
                _custCd = "";
                txtCode.Text = "";
            }
        }

        protected override void BuildColumns(DataGridView g)
        {
            const DataGridViewContentAlignment L = DataGridViewContentAlignment.MiddleLeft;
            const DataGridViewContentAlignment R = DataGridViewContentAlignment.MiddleRight;

            // Seven text columns in C_CD..C_CARD order: code and name left-aligned, the five
            // amount columns right-aligned.
            g.Columns.AddRange(new DataGridViewTextBoxColumn[]
            {
                CarFormHelper.ColTxt("코드",  90,  true, L),
                CarFormHelper.ColTxt("상호", 240,  true, L),
                CarFormHelper.ColTxt("과세", 150,  true, R),
                CarFormHelper.ColTxt("면세", 150,  true, R),
                CarFormHelper.ColTxt("매입합",160,  true, R),
                CarFormHelper.ColTxt("은행", 150,  true, R),
                CarFormHelper.ColTxt("카드", 150,  true, R),
            });
            // Code and name stay in view while the amount columns scroll horizontally.
            g.Columns[C_CD].Frozen = true;
            g.Columns[C_NM].Frozen = true;
        }

        protected override string BuildCondition()
        {
            // The condition text always holds the year-month and adds department, bill type and
            // supplier only when each filter is set.
            string s = "[ 매입월: " + YmText();
            var bs = cboBuse?.SelectedItem as CodeItem;
            if (bs != null && !string.IsNullOrEmpty(bs.Code)) s += "  영업부서:" + bs.Name;
            if (!string.IsNullOrEmpty(GbVatValue())) s += "  계산서:" + GbVatValue();
            if (!string.IsNullOrEmpty(_custCd)) s += "  매입처:" + txtCust.Text.Trim();
            return s + " ]";
        }

        protected override void ProSearch()
        {
            string yy = (txtYY.Text ?? "").Trim();
            // The month is left-padded, so "3" becomes "03"; the year must then be exactly four
            // characters, and both parts must be numeric.
            string mm = (txtMM.Text ?? "").Trim().PadLeft(2, '0');
            if (yy.Length != 4 || mm.Length != 2 || !Information.IsNumeric(yy) || !Information.IsNumeric(mm))
            {
                MessageBox.Show("매입월(년/월)을 정확히 입력하세요.", this.Text);
                txtYY.Focus(); return;
            }
            string yyMM = yy + mm;
            // server PG_CAR324 startYmd..endYmd: extend to calendar month edges
            string start = yyMM + "01";
            // The range is built from text, so for month "02" it runs from day "01" to day "31" of
            // that month string.
            string end   = yyMM + "31";

            string saup = AppGlobals.CarSaupCD;
            string buse = CboCode(cboBuse);
            string gbVat = GbVatValue();
            // The stored code is used only when the supplier box has text, which keeps a stale
            // code out of the query.
            string custCd = string.IsNullOrEmpty(txtCust.Text.Trim()) ? "" : _custCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();

                try
                {
                    // The recovery procedure gets the business code, the date range and the user's
                    // employee code, with a 120-second timeout; a failure is only logged, and the
                    // search continues.
                    using var conR = DbHelper.GetMainConnection();
                    conR.Execute("EXEC pg_CAR324_recovery @S, @St, @Ed, @U",
                        new { S = saup, St = start, Ed = end, U = AppGlobals.EmpCd }, commandTimeout: 120);
                }
                catch (Exception ex) { ErrorLogger.Log("frmCARSEG014.pg_CAR324_recovery", ex); }

                // Empty department, supplier and bill-type filters are passed as null rather than
                // empty strings.
                LedgerQuery q = new LedgerQuery
                {
                    Saup = saup,
                    Ym = yyMM,
                    Buse = buse.Length > 0 ? buse : null,
                    CustCd = custCd.Length > 0 ? custCd : null,
                    BillGb = string.IsNullOrEmpty(gbVat) ? null : gbVat,
                };

                decimal sumT = 0, sumE = 0, sumH = 0, sumBank = 0, sumCard = 0;
                int cnt = 0;

                IReadOnlyList<MonthlyTaxExemptPurchaseRow> rows;
                // Without an API login the data comes straight from the local repository;
                // otherwise the async API call is waited on synchronously, blocking the UI thread
                // until it returns.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    CarSalesRepository repo = new CarSalesRepository(WinFormsDbConnectionProvider.Instance);
                    CarSalesService service = new CarSalesService(repo);
                    rows = service.GetMonthlyTaxExemptPurchase(q);
                }
                else
                {
                    rows = QuatafenApiClient.Instance.GetCarSaleMonthlyTaxExemptPurchaseAsync(q).GetAwaiter().GetResult();
                }

                foreach (MonthlyTaxExemptPurchaseRow row in rows)
                {
                    decimal t = D(row.ibamt), e = D(row.ibvat), h = D(row.ibhap), bA = D(row.bank), cA = D(row.card);
                    // A supplier row is skipped when both the taxed (ibamt) and exempt (ibvat)
                    // amounts are zero, even if its sum, bank or card amounts are not.
                    if (t == 0 && e == 0) continue;
                    string cd = (row.custcd ?? "").Trim();
                    string no = (row.sangho ?? "").Trim();
                    // Z shows zero amounts as blank cells rather than "0".
                    dgv.Rows.Add(cd, no, Z(t), Z(e), Z(h), Z(bA), Z(cA));
                    cnt++;
                    // Totals add up only the rows actually shown, so skipped rows never count
                    // toward them.
                    sumT += t; sumE += e; sumH += h; sumBank += bA; sumCard += cA;
                }

                // The total row is added even when no supplier row was shown; it then reads zeros.
                AddTotalRow(sumT, sumE, sumH, sumBank, sumCard);
                // The count covers supplier rows only, not the total row.
                lblStatus.Text = $"  조회 완료 — 매입처 {cnt:#,##0}건  /  매입월 {FmtYm(yyMM)}";
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSEG014.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
            finally { Cursor = Cursors.Default; }
        }

        private void AddTotalRow(decimal tax, decimal exempt, decimal hap, decimal bank, decimal card)
        {
            // F0 writes zero as "0" in the total row, unlike Z for detail rows, and the "합계" label
            // goes in the name column.
            int ri = dgv.Rows.Add("", "합계", F0(tax), F0(exempt), F0(hap), F0(bank), F0(card));
            DataGridViewRow row = dgv.Rows[ri];
            row.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
            row.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);
            row.Cells[C_NM].Style.ForeColor = Color.FromArgb(20, 40, 120);
        }
        /// <summary>
        /// Treats a missing amount as zero.
        /// </summary>
        private static decimal D(decimal? v) { return v ?? 0; }
        /// <summary>
        /// For example 1234.5 becomes "1,234.5", 1000 becomes "1,000", and 0 becomes an empty
        /// string.
        /// </summary>
        private static string Z(decimal v) { return v == 0 ? "" : v.ToString("#,##0.##"); }
        private static string F0(decimal v) { return v.ToString("#,##0.##"); }

        private string YmText()
        {
            // Built from the raw text boxes, padding the month, so a month of "3" shows as "-03".
            return (txtYY.Text ?? "").Trim() + "-" + (txtMM.Text ?? "").Trim().PadLeft(2, '0');
        }

        /// <summary>YYYYMM → "YYYY-MM"</summary>
        private static string FmtYm(string ym)
        {
            // Text shorter than six characters is returned trimmed but otherwise unchanged.
            string s = (ym ?? "").Trim();
            if (s.Length >= 6) return s.Substring(0, 4) + "-" + s.Substring(4, 2);
            return s;
        }

        private class CodeItem
        {
            /// <summary>
            /// Code and name are trimmed, and null becomes empty; ToString shows "(전체)" for an
            /// empty code, which is the text the combo box shows.
            /// </summary>
            public readonly string Code;
            public readonly string Name;
            public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            public override string ToString() { return string.IsNullOrEmpty(Code) ? "(전체)" : Name; }
        }
    }

    // ══════════════════════════════════════════════════════════════
    // CARSEG_016 : 분기과세면세현황   (년도 + 분기)
    // ══════════════════════════════════════════════════════════════

    public class frmCARSEG016 : CarReportBase
    {
        /// <summary>
        /// Passes the form key and the quarterly report title to the base form.
        /// </summary>
        public frmCARSEG016() : base("frmCARSEG016", "분기과세면세현황(차량)") { }

        private TextBox txtYr;
        private ComboBox cboQt;

        protected override void BuildFilters(Panel p)
        {
            // The filter panel is fixed at 48 pixels high, with header labels above the inputs.
            p.Height = 48;
            p.Padding = new Padding(0);
            p.BackColor = SaleReportHelper.PanelBg;

            p.Controls.Add(SaleReportHelper.MakeHdr("년도", 2, 1, 90));
            txtYr = new TextBox { Font = new Font("굴림", 10, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle, TextAlign = HorizontalAlignment.Center, MaxLength = 4, ImeMode = ImeMode.Disable, Text = DateTime.Today.ToString("yyyy") };
            txtYr.SetBounds(2, 23, 90, 24);
            // Only digits and control keys such as Backspace are accepted; letters and symbols are
            // dropped.
            txtYr.KeyPress += (s2, e2) => { if (!char.IsControl(e2.KeyChar) && !char.IsDigit(e2.KeyChar)) e2.Handled = true; };
            txtYr.Enter += (s2, e2) => txtYr.SelectAll();
            txtYr.KeyDown += (s2, e2) =>
            {
                // Enter moves focus from the year to the quarter combo.
                if (e2.KeyCode != Keys.Enter) return;
                e2.SuppressKeyPress = true;
                cboQt.Focus();
            };
            p.Controls.Add(txtYr);

            cboQt = new ComboBox
            {
                Location = new Point(204, 16),
                Size = new Size(80, 24),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = new Font("굴림", 10, FontStyle.Bold)
            };
            cboQt.Items.AddRange(new object[] { "1", "2", "3", "4" });
            // Default quarter from the current month: month 5 gives (5-1)/3 = 1, so index 1, item
            // "2", is selected.
            cboQt.SelectedIndex = (DateTime.Today.Month - 1) / 3;
            SaleReportHelper.PlaceComboInline(p, "분기", 92, 1, 23, cboQt, 70);
        }

        protected override void BuildColumns(DataGridView g)
        {
            // Five amount columns per customer; this report adds no total row.
            g.Columns.AddRange(new DataGridViewTextBoxColumn[]
            {
                CarFormHelper.ColTxt("거래처",    100, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호",      220, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("과세공급가",130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("부가세",    110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("면세공급가",130, true, DataGridViewContentAlignment.MiddleRight),
            });
        }

        protected override string BuildCondition()
        {
            // For example "[ 2024년 2분기 ]", built from the year text and the selected quarter.
            return $"[ {txtYr.Text.Trim()}년 {cboQt.Text}분기 ]";
        }

        protected override void ProSearch()
        {
            // The year must parse as an integer from 1900 to 2100; otherwise a warning is shown
            // and focus goes back to the year box.
            if (!int.TryParse(txtYr.Text.Trim(), out int yr) || yr < 1900 || yr > 2100)
            {
                MessageBox.Show("년도를 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYr.Focus(); return;
            }
            try
            {
                dgv.Rows.Clear();

                string yr4 = txtYr.Text.Trim();
                int qt = Conversions.ToInteger(cboQt.Text);
                // Quarter to month range: quarter 3 gives start month (3-1)*3+1 = 07 and end month
                // 3*3 = 09.
                string m0 = ((qt - 1) * 3 + 1).ToString("D2");
                string m1 = (qt * 3).ToString("D2");
                string q4St = yr4 + m0 + "01";
                // The range always ends on day "31" of the quarter's last month, for example
                // yr+"0931" for quarter 3.
                string q4Ed = yr4 + m1 + "31";
                // Only the business code and the date range are sent; this report has no
                // department, supplier or bill-type filter.
                LedgerQuery q = new LedgerQuery
                {
                    Saup = AppGlobals.CarSaupCD,
                    StartYmd = q4St,
                    EndYmd = q4Ed
                };

                IReadOnlyList<CarQuarterTaxExemptByCustRow> rows;
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    CarSalesRepository repoD = new CarSalesRepository(WinFormsDbConnectionProvider.Instance);
                    CarSalesService svcD = new CarSalesService(repoD);
                    rows = svcD.GetQuarterTaxExemptByCust(q);
                }
                else
                {
                    rows = QuatafenApiClient.Instance.GetCarQuarterTaxExemptByCustAsync(q).GetAwaiter().GetResult();
                }

                foreach (CarQuarterTaxExemptByCustRow row in rows)
                {
                    decimal t = row.tax ?? 0m;
                    decimal v = row.vat ?? 0m;
                    decimal x = row.exempt ?? 0m;

                    // A customer row with zero taxed, VAT and exempt amounts is left out.
                    if (t == 0m && v == 0m && x == 0m) continue;

                    // Non-zero amounts use N0 formatting with thousands separators; zeros show as
                    // blank cells.
                    dgv.Rows.Add((row.custcd ?? "").Trim(), (row.sangho ?? "").Trim(),
                        t == 0m ? "" : t.ToString("N0"),
                        v == 0m ? "" : v.ToString("N0"),
                        x == 0m ? "" : x.ToString("N0"));
                }

                // The count equals the grid's row count, since this report adds no total row.
                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
        }
    }
}
