/*
 * Shows a 12-month table of per-customer car sales ending at a base month, summed by amount or by
 * quantity. BuildFilters adds base year and month boxes, a checkbox that switches between amount
 * and quantity, and a customer lookup whose code box is filled only by a search. BuildColumns
 * makes code, name, twelve month columns and a total column. ProSearch works out the twelve yyyyMM
 * keys and renames the month headers to match them. It then queries through the API or the local
 * service and groups the flat per-customer, per-month rows into one grid row per customer,
 * followed by a totals row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// frmCARSALE018 — 년간매출처현황(차량). 기준월까지 12개월의 거래처별 월 매출(금액 또는 수량)
    /// (CarSalesService.GetAnnual / 로그인 시 GetCarSaleAnnualAsync).
    /// </summary>
    public class frmCARSALE018 : CarReportBase
    {
        private TextBox txtYY = null!;
        private TextBox txtMM = null!;
        private Button btnCal = null!;
        private CheckBox chkQty = null!;
        private TextBox txtCode = null!;
        private TextBox txtCust = null!;

        public frmCARSALE018() : base(nameof(frmCARSALE018), "년간매출처현황(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("기준년월", new Point(6, 18), 64));
            txtYY = new TextBox { Location = new Point(74, 16), Size = new Size(56, 24), Font = new Font("굴림", 10f, FontStyle.Bold), MaxLength = 4, TextAlign = HorizontalAlignment.Center };
            var lblHy = new Label { Text = "-", Location = new Point(132, 18), Size = new Size(12, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10f, FontStyle.Bold) };
            txtMM = new TextBox { Location = new Point(146, 16), Size = new Size(40, 24), Font = new Font("굴림", 10f, FontStyle.Bold), MaxLength = 2, TextAlign = HorizontalAlignment.Center };
            btnCal = new Button { Text = "📅", Location = new Point(190, 15), Size = new Size(34, 26), FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White, Font = new Font("Segoe UI Symbol", 10f), TabStop = false };
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.Click += (s, e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
            p.Controls.AddRange(new Control[] { txtYY, lblHy, txtMM, btnCal });
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);
            txtYY.Text = DateTime.Today.ToString("yyyy");
            txtMM.Text = DateTime.Today.ToString("MM");

            // Unchecked means amount and checked means quantity; the label text follows the state.
            chkQty = new CheckBox { Text = "금액집계", Location = new Point(238, 17), Size = new Size(90, 24), Font = new Font("굴림", 10f, FontStyle.Bold) };
            chkQty.CheckedChanged += (s, e) => chkQty.Text = chkQty.Checked ? "수량집계" : "금액집계";
            p.Controls.Add(chkQty);

            p.Controls.Add(CarFormHelper.MakeLabel("매출처", new Point(336, 18), 52));
            // The code box is read-only and is set only by a customer search. It is what ProSearch
            // filters on.
            txtCode = new TextBox { Location = new Point(392, 16), Size = new Size(80, 24), Font = new Font("굴림", 10f, FontStyle.Bold), ReadOnly = true, BackColor = Color.FromArgb(245, 245, 245) };
            txtCust = new TextBox { Location = new Point(474, 16), Size = new Size(200, 24), Font = new Font("굴림", 10f, FontStyle.Bold) };
            txtCust.KeyDown += txtCust_KeyDown;
            // Clearing the name also clears the code, so an emptied box removes the customer
            // filter.
            txtCust.TextChanged += (s, e) => { if (txtCust.Text.Trim().Length == 0) txtCode.Text = ""; };
            p.Controls.AddRange(new Control[] { txtCode, txtCust });
        }

        /// <summary>
        /// Enter or F1 runs the search on the typed keyword. SuppressKeyPress keeps the key from
        /// reaching the text box.
        /// </summary>
        private void txtCust_KeyDown(object? s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
            e.SuppressKeyPress = true;
            string kw = txtCust.Text.Trim();
            if (kw.Length == 0) { txtCode.Text = ""; return; }
            var result = CarCustSearchHelper.SearchSales(kw, true);
            // When the search returns null, both boxes are cleared, so no customer filter is left.
            if (result == null) { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }
            txtCode.Text = result.Code;
            txtCust.Text = result.Name;
        }

        protected override void BuildColumns(DataGridView g)
        {
            var cols = new List<DataGridViewColumn>
            {
                CarFormHelper.ColTxt("코드", 80,  true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("상호", 200, true, DataGridViewContentAlignment.MiddleLeft),
            };
            // "01".."12" are placeholder headers; ProSearch replaces them with real year-months
            // before filling rows.
            for (int k = 1; k <= 12; k++)
                cols.Add(CarFormHelper.ColTxt(k.ToString("00"), 90, true, DataGridViewContentAlignment.MiddleRight));
            cols.Add(CarFormHelper.ColTxt("합계", 110, true, DataGridViewContentAlignment.MiddleRight));
            g.Columns.AddRange(cols.ToArray());
        }

        protected override string BuildCondition()
        {
            string c = $"[ 기준년월: {txtYY?.Text.Trim()}-{txtMM?.Text.Trim().PadLeft(2, '0')}  {(chkQty?.Checked == true ? "수량" : "금액")}집계";
            // The customer is shown only when a code was set through a search, not when a name is
            // merely typed.
            if (txtCust != null && txtCode.Text.Trim().Length > 0) c += $"  매출처:{txtCust.Text.Trim()}";
            return c + " ]";
        }

        protected override void ProSearch()
        {
            // Same range check as the growth report: year 1900–2100 and month 1–12.
            if (!int.TryParse(txtYY.Text.Trim(), out int yy) || !int.TryParse(txtMM.Text.Trim(), out int mm) ||
                yy < 1900 || yy > 2100 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }
            // 기준월 포함 12개월 (첫 달 = 기준월 - 11개월)
            var first = new DateTime(yy, mm, 1).AddMonths(-11);
            // yms holds the twelve months in order. ymIndex maps each yyyyMM to its column offset
            // 0–11. For example, with base month 3 the first key is month 4 of the previous year
            // at index 0, and month 3 is at index 11.
            var yms = new List<string>();
            var ymIndex = new Dictionary<string, int>();
            for (int k = 0; k < 12; k++) { yms.Add(first.AddMonths(k).ToString("yyyyMM")); ymIndex[yms[k]] = k; }

            bool isQty = chkQty.Checked;
            // Quantities keep up to three decimals; amounts are shown as whole numbers.
            string fmt = isQty ? "#,##0.###" : "#,##0";
            string cust = txtCode.Text.Trim();
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                for (int k = 0; k < 12; k++)
                    dgv.Columns[2 + k].HeaderText = yms[k].Substring(0, 4) + "-" + yms[k].Substring(4, 2);

                var q = new LedgerQuery
                {
                    Saup     = AppGlobals.CarSaupCD,
                    StartYmd = yms[0],
                    EndYmd   = yms[11],
                    QtyMode  = isQty,
                    CustCd   = cust.Length > 0 ? cust : null,
                };
                IReadOnlyList<AnnualSaleRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleAnnualAsync(q).GetAwaiter().GetResult()
                    : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetAnnual(q);

                // 매출처별 묶음 (조회 순서 = 상호순)
                var order = new List<string>();
                var names = new Dictionary<string, string>();
                var sums = new Dictionary<string, decimal[]>();
                // The first row seen for a code creates its 13-slot array (twelve months plus
                // total) and fixes its name and grid position. Later rows for that code add to the
                // same array.
                foreach (var r in rows)
                {
                    string code = (r.cust ?? "").Trim();
                    if (!sums.TryGetValue(code, out var a))
                    {
                        a = new decimal[13];
                        sums[code] = a; names[code] = (r.nm ?? "").Trim(); order.Add(code);
                    }
                    // The value is read from qty in both modes, and a null counts as 0.
                    decimal v = r.qty ?? 0M;
                    // A month not among the twelve keys goes into no month column but is still
                    // added to the total in slot 12.
                    if (ymIndex.TryGetValue((r.ym ?? "").Trim(), out int idx)) a[idx] += v;
                    a[12] += v;
                }

                var tot = new decimal[13];
                foreach (var code in order)
                {
                    var a = sums[code];
                    // Fifteen cells: code, name, twelve months and the total.
                    var cells = new object[15];
                    cells[0] = code; cells[1] = names[code];
                    // Each customer's slots are also added to tot, which becomes the totals row.
                    for (int k = 0; k < 13; k++) { cells[2 + k] = a[k].ToString(fmt); tot[k] += a[k]; }
                    dgv.Rows.Add(cells);
                }
                var tcells = new object[15];
                tcells[0] = ""; tcells[1] = "◆ 합  계";
                for (int k = 0; k < 13; k++) tcells[2 + k] = tot[k].ToString(fmt);
                int sumRow = dgv.Rows.Add(tcells);
                dgv.Rows[sumRow].DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
                dgv.Rows[sumRow].DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
                // Shows the month range, the number of customers and the overall total, in the
                // same number format as the grid.
                lblStatus.Text = $"  조회 완료 — {yms[0]} ~ {yms[11]}   매출처 {order.Count:#,##0}건   총합 {tot[12].ToString(fmt)}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE018.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }
    }
}
