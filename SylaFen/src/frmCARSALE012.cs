/*
 * Builds a vehicle report that totals, for each product over a sales-date range, purchase
 * quantity, average purchase price and purchase amount, with the same three figures for sales. The
 * filter panel holds two dates, department and order/tax combos, and two search boxes whose Enter
 * or F1 handlers store the picked code in _custCd or _jpCd while the box shows the name.
 * BuildCondition and ProSearch both read those codes and the combo selections. ProSearch sends
 * them as a LedgerQuery either to a local repository and service or to the API client, then fills
 * the grid and appends a totals row.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using System;
using System.Drawing;
using System.Windows.Forms;
using SylaFen.Core;

namespace SylaFen
{
    /// <summary>
    /// 상품매입매출집계(차량) — 품번별 매입수량/매입단가/매입금액 + 매출수량/매출단가/매출금액
    /// </summary>
    public class frmCARSALE012 : CarReportBase
    {
        /// <summary>
        /// Only the date part of each picker is used: ProSearch formats both as yyyyMMdd and
        /// BuildCondition as yyyy-MM-dd.
        /// </summary>
        private DateTimePicker dtpSt, dtpEd;
        private TextBox _txtCust, _txtJepum;

        /// <summary>
        /// Codes chosen through the search popups, kept apart from the visible name text; an empty
        /// string means no filter on that field.
        /// </summary>
        private string _custCd = "", _jpCd = "";
        private ComboBox cboBuse, cboCar, cboOrGb, cboVatGb;

        /// <summary>
        /// Assigning a new TextBox detaches both handlers from the old box and attaches them to the
        /// new one, so assignment alone wires the events and a box never gets them twice.
        /// </summary>
        private TextBox txtCust
        {
            get => _txtCust;
            set { if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.TextChanged -= txtCust_TextChanged; }
                  _txtCust = value;
                  if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.TextChanged += txtCust_TextChanged; } }
        }
        /// <summary>
        /// Same wiring pattern as txtCust, for the product search box.
        /// </summary>
        private TextBox txtJepum
        {
            get => _txtJepum;
            set { if (_txtJepum != null) { _txtJepum.KeyDown -= txtJepum_KeyDown; _txtJepum.TextChanged -= txtJepum_TextChanged; }
                  _txtJepum = value;
                  if (_txtJepum != null) { _txtJepum.KeyDown += txtJepum_KeyDown; _txtJepum.TextChanged += txtJepum_TextChanged; } }
        }

        // 컬럼 인덱스
        private const int C_JPCD = 0, C_JPNM = 1, C_SPEC = 2,
                          C_IBQTY = 3, C_IBDANGA = 4, C_IBHAP = 5,
                          C_SLQTY = 6, C_SLDANGA = 7, C_SLHAP = 8;

        /// <summary>
        /// Hands the form id and the window title to CarReportBase.
        /// </summary>
        public frmCARSALE012() : base("frmCARSALE012", "상품매입매출집계(차량)")
        {
        }

        protected override void BuildFilters(Panel p)
        {
            // 일자
            p.Controls.Add(CarFormHelper.MakeLabel("매출일", new Point(8, 8), 56));
            dtpSt = CarFormHelper.MakeDateTimePicker(new Point(68, 6));
            // Both dates default to today, so a search with no changes covers a single day.
            dtpSt.Value = DateTime.Today;
            var lbl = new Label { Text = "~", Location = new Point(186, 8), Size = new Size(18, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) };
            dtpEd = CarFormHelper.MakeDateTimePicker(new Point(206, 6));
            dtpEd.Value = DateTime.Today;
            p.Controls.AddRange(new Control[] { dtpSt, lbl, dtpEd });

            // 영업부서 / 배송부서
            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(336, 8), 68));
            // The department combos are created empty here and filled later by LoadFilterCombos.
            cboBuse = MakeCbo(new Point(406, 6), 130);
            p.Controls.Add(CarFormHelper.MakeLabel("배송부서", new Point(548, 8), 68));
            cboCar = MakeCbo(new Point(618, 6), 130);
            p.Controls.AddRange(new Control[] { cboBuse, cboCar });

            // 매입처 (code)
            p.Controls.Add(CarFormHelper.MakeLabel("매입처", new Point(8, 34), 56));
            // Assignment goes through the txtCust property, which attaches KeyDown and
            // TextChanged.
            txtCust = new TextBox { Location = new Point(68, 32), Size = new Size(170, 24), Font = new Font("굴림", 10F, System.Drawing.FontStyle.Bold) }; // auto-wire KeyDown+TextChanged
            p.Controls.Add(txtCust);

            // 상품 (code)
            p.Controls.Add(CarFormHelper.MakeLabel("상품", new Point(250, 34), 36));
            txtJepum = new TextBox { Location = new Point(288, 32), Size = new Size(170, 24), Font = new Font("굴림", 10F, System.Drawing.FontStyle.Bold) }; // auto-wire KeyDown+TextChanged
            p.Controls.Add(txtJepum);

            // 주문구분 (name)
            p.Controls.Add(CarFormHelper.MakeLabel("주문구분", new Point(466, 34), 60));
            cboOrGb = MakeCbo(new Point(530, 32), 100);

            // 과세구분 (name)
            p.Controls.Add(CarFormHelper.MakeLabel("과세구분", new Point(642, 34), 60));
            cboVatGb = MakeCbo(new Point(706, 32), 90);
            // The empty NameItem comes first and displays as "(전체)"; selecting it sends no tax
            // filter.
            cboVatGb.Items.AddRange(new object[] { new NameItem(""), new NameItem("과세"), new NameItem("면세") });
            cboVatGb.SelectedIndex = 0;
            p.Controls.AddRange(new Control[] { cboOrGb, cboVatGb });

            // Must run after every combo has been created, because it fills cboBuse, cboCar and
            // cboOrGb.
            LoadFilterCombos();
        }

        private ComboBox MakeCbo(Point loc, int w)
        {
            // DropDownList restricts the user to the loaded items, so CboCode and CboName only
            // ever see CodeItem or NameItem entries.
            return new ComboBox { Location = loc, Size = new Size(w, 24),
                DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 10, FontStyle.Bold) };
        }

        private void LoadFilterCombos()
        {
            try
            {
                // One connection serves all three fills; if any query throws, the error is logged
                // and the combos filled after it stay empty.
                using var cn = DbHelper.GetMainConnection();
                FillCode(cboBuse, cn, "P");    // 영업부서
                FillCode(cboCar, cn, "C");     // 배송부서
                FillOrGb(cboOrGb, cn);          // 주문구분 (구분='O', 이름별 DISTINCT)
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE012.LoadFilterCombos", ex); }
        }

        private void FillCode(ComboBox cbo, SqlConnection cn, string gubun)
        {
            cbo.Items.Clear();
            // A leading blank CodeItem means "all" and is selected by default, so CboCode returns
            // "" until the user picks a real entry.
            cbo.Items.Add(new CodeItem("", ""));
            const string sql = "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE gubun_010=@G ORDER BY code_010";
            foreach (var r in cn.Query<(string code, string name)>(sql, new { G = gubun }).AsList())
                cbo.Items.Add(new CodeItem(r.code, r.name));
            cbo.SelectedIndex = 0;
        }

        private void FillOrGb(ComboBox cbo, SqlConnection cn)
        {
            cbo.Items.Clear();
            cbo.Items.Add(new NameItem(""));
            // Grouping by name with ORDER BY MIN(code_010) lists each name once, in the order of
            // its lowest code, so names repeated under several codes do not appear twice.
            const string sql = "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
            foreach (var name in cn.Query<string>(sql).AsList())
                cbo.Items.Add(new NameItem(name));
            cbo.SelectedIndex = 0;
        }

        private static string CboCode(ComboBox cbo)
        {
            // Returns "" when nothing is selected or the item is not a CodeItem.
            return ((cbo.SelectedItem as CodeItem)?.Code) ?? "";
        }
        private static string CboName(ComboBox cbo)
        {
            return ((cbo.SelectedItem as NameItem)?.Name) ?? "";
        }

        // ------------------------------------------------------------------
        // 매입처 검색
        // ------------------------------------------------------------------
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter and F1 start a search; all other keys pass through untouched.
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
            // Suppressing the key stops the Enter or F1 keystroke from reaching the TextBox after
            // the search runs.
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.F1) e.Handled = true;

            string kw = (txtCust.Text ?? "").Trim();
            // An empty box clears the stored code, so the next search runs without a supplier
            // filter.
            if (string.IsNullOrEmpty(kw)) { _custCd = ""; return; }

            try
            {
                var r = CarCustSearchHelper.SearchSales(kw, true);
                // When the search returns nothing, the current code and text stay as they were and
                // the text is selected for retyping.
                if (r == null) { txtCust.SelectAll(); return; }
                _custCd = r.Code;
                // Setting Text raises TextChanged, but the text is not blank, so the code just
                // stored is kept.
                txtCust.Text = r.Name;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE012.txtCust", ex);
            }
        }

        private void txtCust_TextChanged(object? sender, EventArgs e)
        {
            // The stored code is dropped only when the box becomes blank; other edits leave it in
            // place.
            if (string.IsNullOrEmpty(txtCust.Text.Trim())) _custCd = "";
        }

        // ------------------------------------------------------------------
        // 상품 검색 — 대상 무제한 '상품' (JepumSearchHelper) 그리드
        // ------------------------------------------------------------------
        private void txtJepum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.F1) e.Handled = true;

            string kw = (txtJepum.Text ?? "").Trim();
            // Mirrors the supplier box: a blank keyword clears the product code.
            if (string.IsNullOrEmpty(kw)) { _jpCd = ""; return; }

            try
            {
                // Passes this form to the search helper; a null result leaves _jpCd unchanged.
                var r = JepumSearchHelper.SearchAll(kw, this);
                if (r == null) { txtJepum.SelectAll(); return; }
                _jpCd = r.JpCd;
                txtJepum.Text = r.JpNm;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE012.txtJepum", ex);
            }
        }

        private void txtJepum_TextChanged(object? sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtJepum.Text.Trim())) _jpCd = "";
        }

        protected override void BuildColumns(DataGridView g)
        {
            // Column order must match the C_ index constants, and the value order in ProSearch's
            // Rows.Add calls.
            g.Columns.AddRange(
                CarFormHelper.ColTxt("품번", 110, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품명", 240, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("규격", 110, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("매입수량",  100, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("매입단가",  100, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("매입금액", 120, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("매출수량",  100, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("매출단가",  100, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("매출금액", 120, true, DataGridViewContentAlignment.MiddleRight));
        }

        protected override string BuildCondition()
        {
            // Builds the condition text shown with the report, adding only filters that are set.
            string s = $"[ 매출일: {dtpSt.Value:yyyy-MM-dd} ~ {dtpEd.Value:yyyy-MM-dd}";
            // Supplier and product are shown only when a code was picked, and the box text at that
            // moment is what gets displayed.
            if (!string.IsNullOrEmpty(_custCd)) s += "  매입처:" + txtCust.Text.Trim();
            if (!string.IsNullOrEmpty(_jpCd)) s += "  상품:" + txtJepum.Text.Trim();
            // The null-conditional guards cover a call before BuildFilters has created the combos.
            var buseCd = (cboBuse?.SelectedItem as CodeItem)?.Code ?? "";
            var carCd = (cboCar?.SelectedItem as CodeItem)?.Code ?? "";
            if (!string.IsNullOrEmpty(buseCd)) s += "  영업부서:" + (cboBuse.SelectedItem as CodeItem)?.Name;
            if (!string.IsNullOrEmpty(carCd)) s += "  배송부서:" + (cboCar.SelectedItem as CodeItem)?.Name;
            var orGb = CboName(cboOrGb);
            if (!string.IsNullOrEmpty(orGb)) s += "  주문:" + orGb;
            var vatGb = CboName(cboVatGb);
            if (!string.IsNullOrEmpty(vatGb)) s += "  " + vatGb;
            return s + " ]";
        }

        protected override void ProSearch()
        {
            // Dates go to the query as eight-digit strings, for example 2024-03-05 becomes
            // "20240305".
            var dSt = dtpSt.Value.ToString("yyyyMMdd");
            var dEd = dtpEd.Value.ToString("yyyyMMdd");
            var saupCd = AppGlobals.CarSaupCD;
            // Clears codes for boxes emptied since the last TextChanged, so a blank box never
            // filters.
            if (string.IsNullOrEmpty(txtCust.Text.Trim())) _custCd = "";
            if (string.IsNullOrEmpty(txtJepum.Text.Trim())) _jpCd = "";
            var buseCd = CboCode(cboBuse);
            var carCd = CboCode(cboCar);
            var orGb = CboName(cboOrGb);
            var vatGb = CboName(cboVatGb);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();

                // Empty filter strings become null in the query; set values are passed as they
                // are.
                var queried = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = saupCd,
                    StartYmd = dSt,
                    EndYmd = dEd,
                    Buse = buseCd.Length > 0 ? buseCd : null,
                    Car = carCd.Length > 0 ? carCd : null,
                    Orgb = orGb.Length > 0 ? orGb : null,
                    VatGb = vatGb.Length > 0 ? vatGb : null,
                    CustCd = _custCd.Length > 0 ? _custCd : null,
                    JpCd = _jpCd.Length > 0 ? _jpCd : null
                };

                System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.ProductBuySaleRow> rows;
                // When the API client is not logged in, rows come from a local repository and
                // service; otherwise they come from the API.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    var coreRepo = new SylaFen.Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance);
                    var coreService = new SylaFen.Core.Services.CarSalesService(coreRepo);
                    rows = coreService.GetProductBuySaleSummary(queried);
                }
                else
                {
                    // GetAwaiter().GetResult() blocks until the API call finishes, with the wait
                    // cursor showing.
                    rows = QuatafenApiClient.Instance.GetCarProductBuySaleAsync(queried).GetAwaiter().GetResult();
                }

                decimal totIbQty = 0, totIbHap = 0, totSlQty = 0, totSlHap = 0;

                foreach (var r in rows)
                {
                    // Null quantities and amounts count as zero in both the row and the totals.
                    var ibQty = D(r.ibqty); var ibHap = D(r.ibhap);
                    var slQty = D(r.slqty); var slHap = D(r.slhap);
                    // Unit prices are derived from amount divided by quantity, not read from the
                    // row, so they stay consistent with the amounts shown.
                    var ibDanga = AvgPrice(ibHap, ibQty);
                    var slDanga = AvgPrice(slHap, slQty);

                    // Z leaves zero cells blank, so a product with sales but no purchases shows
                    // empty purchase columns.
                    dgv.Rows.Add(
                        (r.jpcd ?? "").Trim(),
                        (r.jpnm ?? "").Trim(),
                        (r.unit ?? "").Trim(),
                        Z(ibQty), Z(ibDanga), Z(ibHap),
                        Z(slQty), Z(slDanga), Z(slHap));

                    // Only quantities and amounts are totalled; the totals row leaves both
                    // unit-price columns blank.
                    totIbQty += ibQty; totIbHap += ibHap;
                    totSlQty += slQty; totSlHap += slHap;
                }

                // 합계 행
                int total = dgv.Rows.Add("", "", "합계",
                    F0(totIbQty), "", F0(totIbHap),
                    F0(totSlQty), "", F0(totSlHap));

                var drTot = dgv.Rows[total];
                // Totals row values use F0, so a zero total shows "0" instead of a blank.
                drTot.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
                drTot.DefaultCellStyle.Font = new Font("굴림", 10, System.Drawing.FontStyle.Bold);
                // The "합계" label sits in the spec column, which is why that cell gets its own text
                // colour.
                drTot.Cells[C_SPEC].Style.ForeColor = Color.FromArgb(20, 40, 120);

                lblStatus.Text = $"  조회 완료 — 상품 {rows.Count:#,##0}건  /  {dtpSt.Value:yyyy-MM-dd}~{dtpEd.Value:yyyy-MM-dd}";
                // With no rows the grid still holds the totals row, but this message replaces the
                // count text.
                if (rows.Count == 0) lblStatus.Text = "  조회 데이터가 없습니다";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE012.ProSearch", ex);
                // Errors are logged and shown; rows added before the failure stay in the grid.
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // Runs on success and on failure, so the wait cursor is always reset.
                this.Cursor = Cursors.Default;
            }
        }

        private static decimal AvgPrice(decimal hap, decimal qty)
        {
            // With zero quantity the amount itself is returned, so for example 5000 over 0 shows
            // 5000 in the unit-price column.
            if (qty == 0) return hap;
            // Rounds to a whole number with halves rounded away from zero: 10000 over 3 gives
            // 3333, and 25 over 10 (2.5) gives 3.
            return Math.Round(hap / qty, 0, MidpointRounding.AwayFromZero);
        }

        private static decimal D(decimal? v) => v ?? 0m;
        /// <summary>
        /// Formats with thousands separators and up to two decimals, returning "" for zero: 1234.5
        /// gives "1,234.5".
        /// </summary>
        private static string Z(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Same format as Z, but zero prints as "0".
        /// </summary>
        private static string F0(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Combo entry holding a trimmed code and name; an empty code displays as "(전체)" and means
        /// no filter.
        /// </summary>
        private sealed class CodeItem
        {
            public readonly string Code, Name;
            public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Name;
        }
        /// <summary>
        /// Combo entry holding only a trimmed name, used where the query filters by name; an empty
        /// name displays as "(전체)".
        /// </summary>
        private sealed class NameItem
        {
            public readonly string Name;
            public NameItem(string n) { Name = (n ?? "").Trim(); }
            public override string ToString() => string.IsNullOrEmpty(Name) ? "(전체)" : Name;
        }
    }
}
