/*
 * Shows, for the car business, each customer's sales in a chosen month against the month before
 * it, with the difference and growth rate. The CarReportBase hooks lay out the report:
 * BuildFilters adds year and month boxes, a month picker and a sales department combo loaded from
 * CAR010. BuildColumns sets six text columns, and BuildCondition writes the filter summary.
 * ProSearch checks the year and month and builds a LedgerQuery for that month and the previous
 * one. It gets rows from the API client when logged in, or from the local CarSalesService
 * otherwise, then writes one row per customer and a bold totals row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// frmCARSALE015 — 월매출신장(차량). 전월 대비 거래처별 매출 증감
    /// (CarSalesService.GetMonthlyGrowth / 로그인 시 GetCarSaleMonthlyGrowthAsync).
    /// </summary>
    public class frmCARSALE015 : CarReportBase
    {
        /// <summary>
        /// These are assigned in BuildFilters. BuildCondition reads them with ?. so it still works
        /// if it runs before they exist.
        /// </summary>
        private TextBox txtYY = null!;
        private TextBox txtMM = null!;
        private Button btnCal = null!;
        private ComboBox cboBuse = null!;

        public frmCARSALE015() : base(nameof(frmCARSALE015), "월매출신장(차량)") { }

        // 영업부서 콤보용
        private class CodeItem
        {
            public readonly string Code;
            public readonly string Name;
            /// <summary>
            /// Null code or name is stored as an empty string, and both are trimmed.
            /// </summary>
            public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            /// <summary>
            /// An empty code is the "all departments" entry, shown as (전체) instead of its blank
            /// name.
            /// </summary>
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Name;
        }

        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매출년월", new Point(6, 18), 64));
            txtYY = new TextBox { Location = new Point(74, 16), Size = new Size(56, 24), Font = new Font("굴림", 10f, FontStyle.Bold), MaxLength = 4, TextAlign = HorizontalAlignment.Center };
            var lblHy = new Label { Text = "-", Location = new Point(132, 18), Size = new Size(12, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10f, FontStyle.Bold) };
            txtMM = new TextBox { Location = new Point(146, 16), Size = new Size(40, 24), Font = new Font("굴림", 10f, FontStyle.Bold), MaxLength = 2, TextAlign = HorizontalAlignment.Center };
            btnCal = new Button { Text = "📅", Location = new Point(190, 15), Size = new Size(34, 26), FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White, Font = new Font("Segoe UI Symbol", 10f), TabStop = false };
            btnCal.FlatAppearance.BorderSize = 0;
            // The picker writes the chosen year and month into both text boxes.
            btnCal.Click += (s, e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
            p.Controls.AddRange(new Control[] { txtYY, lblHy, txtMM, btnCal });
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);
            txtYY.Text = DateTime.Today.ToString("yyyy");
            txtMM.Text = DateTime.Today.ToString("MM");

            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(238, 18), 68));
            cboBuse = new ComboBox { Location = new Point(308, 16), Size = new Size(150, 24), DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("굴림", 10f, FontStyle.Bold) };
            p.Controls.Add(cboBuse);
            LoadBuseCombo();
        }

        /// <summary>
        /// Fills the department combo: first an empty-code "all" entry, then CAR010 rows of gubun
        /// 'P' for the current car business code, ordered by code.
        /// </summary>
        private void LoadBuseCombo()
        {
            try
            {
                using var conn = DbHelper.GetMainConnection();
                cboBuse.Items.Clear();
                cboBuse.Items.Add(new CodeItem("", "")); // 전체
                var rows = conn.Query<(string code, string name)>(
                    "SELECT code_010 AS code, name_010 AS name FROM CAR010 " +
                    "WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.CarSaupCD });
                foreach (var r in rows)
                    cboBuse.Items.Add(new CodeItem(r.code, r.name));
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE015.LoadBuseCombo", ex); }
        }

        protected override void BuildColumns(DataGridView g)
        {
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("코드",     80,  true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("상호",     280, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("전월매출", 150, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("당월매출", 150, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("신장",     150, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("신장율",   100, true, DataGridViewContentAlignment.MiddleRight),
            });
        }

        protected override string BuildCondition()
        {
            // The month is padded to two digits, so "3" is shown as "03". A department appears
            // only when a real one is chosen.
            string c = $"[ 매출년월: {txtYY?.Text.Trim()}-{txtMM?.Text.Trim().PadLeft(2, '0')}";
            if (cboBuse?.SelectedItem is CodeItem ci && ci.Code.Length > 0) c += $"  영업부서:{ci.Name}";
            return c + " ]";
        }

        protected override void ProSearch()
        {
            // The year must be 1900–2100 and the month 1–12; otherwise a message is shown and
            // focus moves to the year box.
            if (!int.TryParse(txtYY.Text.Trim(), out int yy) || !int.TryParse(txtMM.Text.Trim(), out int mm) ||
                yy < 1900 || yy > 2100 || mm < 1 || mm > 12)
            {
                MessageBox.Show("매출년월(YYYY-MM)을 올바르게 입력하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtYY.Focus();
                return;
            }
            // AddMonths(-1) handles the year boundary, so a January gives the December of the
            // previous year as Ym1.
            var curr = new DateTime(yy, mm, 1);
            string buse = cboBuse.SelectedItem is CodeItem ci ? ci.Code : "";
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                var q = new LedgerQuery
                {
                    Saup = AppGlobals.CarSaupCD,
                    Ym0  = curr.ToString("yyyyMM"),                 // 당월
                    Ym1  = curr.AddMonths(-1).ToString("yyyyMM"),   // 전월
                    Buse = buse.Length > 0 ? buse : null,
                };
                // When logged in, the async API call is waited on synchronously, so the UI thread
                // is blocked until it returns. Otherwise the same LedgerQuery goes to the local
                // service over the main connection.
                IReadOnlyList<Sale015Row> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleMonthlyGrowthAsync(q).GetAwaiter().GetResult()
                    : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetMonthlyGrowth(q);

                decimal hapJun = 0, hapDang = 0;
                foreach (var r in rows)
                {
                    decimal jun = r.jun ?? 0, dang = r.dang ?? 0;
                    // Customers with no sales in either month are left out of the grid and the
                    // totals.
                    if (jun == 0 && dang == 0) continue;
                    // The rate is the percentage change from the previous month. For example, jun
                    // 200 and dang 250 give 250/200*100-100 = 25. When jun is 0 the rate is shown
                    // as 0, which avoids dividing by zero.
                    decimal rate = jun != 0 ? (dang / jun) * 100M - 100M : 0M;
                    dgv.Rows.Add((r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(),
                        jun.ToString("#,##0.##"), dang.ToString("#,##0.##"), (dang - jun).ToString("#,##0.##"), rate.ToString("0.##"));
                    // The totals include only the rows shown, so skipped zero customers add
                    // nothing.
                    hapJun += jun; hapDang += dang;
                }
                // Read before the totals row is added, so the count covers customers only.
                int cnt = dgv.Rows.Count;
                // The same rate formula, applied to the column totals.
                decimal hapRate = hapJun != 0 ? (hapDang / hapJun) * 100M - 100M : 0M;
                int sumRow = dgv.Rows.Add("", "◆ 합  계", hapJun.ToString("#,##0.##"), hapDang.ToString("#,##0.##"),
                    (hapDang - hapJun).ToString("#,##0.##"), hapRate.ToString("0.##"));
                dgv.Rows[sumRow].DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
                dgv.Rows[sumRow].DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
                lblStatus.Text = $"  조회 완료 — 거래처 {cnt:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE015.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }
    }
}
