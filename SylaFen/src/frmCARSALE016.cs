/*
 * A WinForms report screen that compares each sales customer's sales for a chosen month against
 * the average of the three months before it, and shows receivables for the same four months. It
 * overrides CarReportBase hooks: one builds the filter row (year/month boxes, a sales-department
 * combo filled from CAR010, and a customer search), one defines 14 grid columns, one writes the
 * condition caption, and ProSearch runs the query. The customer filter is the code in the
 * read-only txtCode box. DoCustSearch fills it, and clearing the name clears it. ProSearch turns
 * the year and month into four yyyyMM keys, fetches the rows, derives the average, growth and
 * growth rate, and adds a styled totals row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>
    /// Report form. Its filter controls are created in BuildFilters rather than in
    /// InitializeComponent, so the fields stay null-forgiven until that override runs.
    /// </summary>
    public class frmCARSALE016 : CarReportBase
    {
        private IContainer? components;
        private TextBox txtYY = null!;
        private TextBox txtMM = null!;
        private Button btnCal = null!;
        private TextBox txtCust = null!;
        private TextBox txtCode = null!;
        private ComboBox cboBuse = null!;

        public frmCARSALE016() : base(nameof(frmCARSALE016), "분기매출현황(차량)") { InitializeComponent(); }

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Disposes the designer container only when disposing is true. The finally block still
        /// lets the base form release its own resources if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // 영업부서 콤보용
        private class CodeItem
        {
            /// <summary>
            /// Department code, trimmed. An empty code marks the "all departments" entry.
            /// </summary>
            public readonly string Code;
            public readonly string Name;
            public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
            /// <summary>
            /// The empty-code entry shows the all label and every other entry shows its name, so
            /// CboCode and BuildCondition treat an empty code as "no filter".
            /// </summary>
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : $"{Name}";
        }

        protected override void BuildFilters(Panel p)
        {
            // 매출년월 (YYYY-MM)
            p.Controls.Add(CarFormHelper.MakeLabel("매출년월", new Point(6, 18), 64));
            txtYY = new TextBox
            {
                Location = new Point(74, 16), Size = new Size(56, 24),
                Font = new Font("굴림", 10f, FontStyle.Bold), MaxLength = 4,
                TextAlign = HorizontalAlignment.Center
            };
            var lblHy = new Label
            {
                Text = "-", Location = new Point(132, 18), Size = new Size(12, 22),
                TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10f, FontStyle.Bold)
            };
            txtMM = new TextBox
            {
                Location = new Point(146, 16), Size = new Size(40, 24),
                Font = new Font("굴림", 10f, FontStyle.Bold), MaxLength = 2,
                TextAlign = HorizontalAlignment.Center
            };
            var btnDate = new Button();
            btnDate.Text = "📅";
            btnDate.Location = new Point(190, 15);
            btnDate.Size = new Size(34, 26);
            btnDate.FlatStyle = FlatStyle.Flat;
            btnDate.BackColor = Color.FromArgb(60, 80, 120);
            btnDate.ForeColor = Color.White;
            btnDate.Font = new Font("Segoe UI Symbol", 10f);
            btnDate.Cursor = Cursors.Hand;
            btnDate.TabStop = false;
            // The calendar button is kept in btnCal because ShowMonthPicker uses it to place the
            // picker.
            btnCal = btnDate;
            btnCal.Click += btnCal_Click;
            btnCal.FlatAppearance.BorderSize = 0;
            p.Controls.AddRange(new Control[] { txtYY, lblHy, txtMM, btnCal });
            // The formatters are attached before the defaults are assigned, so they also see the
            // initial text.
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);
            // The year and month default to today's year and month.
            txtYY.Text = DateTime.Today.ToString("yyyy");
            txtMM.Text = DateTime.Today.ToString("MM");

            // 영업부서 콤보
            p.Controls.Add(CarFormHelper.MakeLabel("영업부서", new Point(238, 18), 68));
            cboBuse = new ComboBox
            {
                Location = new Point(308, 16), Size = new Size(150, 24),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = new Font("굴림", 10f, FontStyle.Bold)
            };
            p.Controls.Add(cboBuse);

            p.Controls.Add(CarFormHelper.MakeLabel("매출처", new Point(466, 18), 52));
            // Read-only: only DoCustSearch or txtCust_TextChanged change this code, and ProSearch
            // filters on it.
            txtCode = new TextBox
            {
                Location = new Point(522, 16), Size = new Size(80, 24),
                Font = new Font("굴림", 10f, FontStyle.Bold),
                ReadOnly = true, BackColor = Color.FromArgb(245, 245, 245)
            };
            txtCust = new TextBox
            {
                Location = new Point(604, 16), Size = new Size(200, 24),
                Font = new Font("굴림", 10f, FontStyle.Bold)
            };
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust.TextChanged += txtCust_TextChanged;
            var lblHint = new Label
            {
                Text = "(Enter/F1 검색·공백=전체)",
                Location = new Point(810, 18), Size = new Size(180, 22),
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = Color.FromArgb(90, 100, 120),
                Font = new Font("굴림", 9f)
            };
            p.Controls.AddRange(new Control[] { txtCode, txtCust, lblHint });

            // The combo is filled at the end, once cboBuse exists.
            LoadBuseCombo();
        }

        private void LoadBuseCombo()
        {
            try
            {
                // If getting the connection throws, the combo keeps its current items. A later
                // failure leaves only the items added so far. Either way the error is only logged.
                using var conn = DbHelper.GetMainConnection();
                cboBuse.Items.Clear();
                // The blank item goes first so index 0 means all departments.
                cboBuse.Items.Add(new CodeItem("", "")); // 전체
                // 영업부서: code_010, gubun_010 = 'P' (영업부서)
                var rows = conn.Query<(string code, string name)>(
                    "SELECT code_010 AS code, name_010 AS name FROM CAR010 " +
                    "WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.CarSaupCD });
                foreach (var r in rows)
                    cboBuse.Items.Add(new CodeItem(r.code, r.name));
                // Selecting index 0 starts the form unfiltered by department.
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE016.LoadBuseCombo", ex); }
        }

        private static string CboCode(ComboBox cbo)
        {
            // Returns an empty string when nothing is selected or the item is not a CodeItem,
            // which ProSearch turns into a null Buse filter.
            return (cbo.SelectedItem is CodeItem ci) ? ci.Code : "";
        }

        private void btnCal_Click(object? s, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        private void txtCust_KeyDown(object? s, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1)
            {
                // SuppressKeyPress keeps Enter from reaching the text box as a keystroke before
                // the search runs.
                e.SuppressKeyPress = true; if (e.KeyCode == Keys.F1) e.Handled = true;
                DoCustSearch();
            }
        }

        private void txtCust_TextChanged(object? s, EventArgs e)
        {
            // 입력값 지우면 코드도 초기화
            if (string.IsNullOrEmpty(txtCust.Text.Trim())) txtCode.Text = "";
        }

        /// <summary>
        /// Looks up the typed keyword with CarCustSearchHelper.SearchSales. An empty keyword just
        /// clears the code. A null result clears both boxes and returns focus so the user can
        /// retype. Otherwise the box gets the code and the customer's full name. Setting a
        /// non-empty name fires TextChanged, but that keeps the code.
        /// </summary>
        private void DoCustSearch()
        {
            string kw = txtCust.Text.Trim();
            if (string.IsNullOrEmpty(kw)) { txtCode.Text = ""; return; }
            var result = CarCustSearchHelper.SearchSales(kw, true);
            if (result == null)
            { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }
            txtCode.Text = result.Code;
            txtCust.Text = result.Name;
        }

        protected override void BuildColumns(DataGridView g)
        {
            // The column order must match the 14 values passed to dgv.Rows.Add in ProSearch.
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("코드",        80,  true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호",      200, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("전3월매출",   110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("전2월매출",   110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("전월매출",    110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("3개월평균",   110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("당월매출",    110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("신장액",      110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("신장율(%)",   90,  true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("전3월미수",   110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("전2월미수",   110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("전월미수",    110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("3개월평균미수",120,true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("당월미수",    110, true, DataGridViewContentAlignment.MiddleRight),
            });
        }

        /// <summary>
        /// The null checks let the caption be built even if the filter controls have not been
        /// created. The customer part uses the typed name, not the selected code.
        /// </summary>
        protected override string BuildCondition()
        {
            string c = "[ 매출년월: " + YM();
            var brItem = cboBuse?.SelectedItem as CodeItem;
            if (brItem != null && !string.IsNullOrEmpty(brItem.Code)) c += $"  영업부서:{brItem.Name}";
            if (txtCust != null && !string.IsNullOrEmpty(txtCust.Text.Trim()))
                c += $"  거래처:{txtCust.Text.Trim()}";
            return c + " ]";
        }

        private string YM()
        {
            string y = txtYY.Text.Trim(), m = txtMM.Text.Trim().PadLeft(2, '0');
            // A four-digit year with month "3" gives year + "-03". Any other year length is joined
            // without a dash, e.g. "24" and "3" give "2403".
            return y.Length == 4 && m.Length == 2 ? y + "-" + m : y + m;
        }

        protected override void ProSearch()
        {
            // ① 매출년월 검증
            if (!int.TryParse(txtYY.Text.Trim(), out int yy) ||
                !int.TryParse(txtMM.Text.Trim(), out int mm) ||
                yy < 1900 || yy > 2100 || mm < 1 || mm > 12)
            {
                // Non-numeric input, a year outside 1900–2100 or a month outside 1–12 stops here,
                // before the grid is cleared.
                MessageBox.Show("매출년월(YYYY-MM)을 올바르게 입력하세요.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtYY.Focus();
                return;
            }

            // ② 4개월 계산 (당월/1개 전/2개 전/3개 전)
            DateTime curr = new DateTime(yy, mm, 1);
            // AddMonths handles year rollover. For January, ym1 becomes December of the previous
            // year and ym3 October of it.
            string ym0 = curr.ToString("yyyyMM");                    // 당월
            string ym1 = curr.AddMonths(-1).ToString("yyyyMM");       // 전월
            string ym2 = curr.AddMonths(-2).ToString("yyyyMM");       // 전2월
            string ym3 = curr.AddMonths(-3).ToString("yyyyMM");       // 전3월

            string saup = AppGlobals.CarSaupCD;
            string buse = CboCode(cboBuse);
            // Only a code found by DoCustSearch filters by customer. A name typed without
            // searching leaves this empty.
            string custCd = txtCode.Text.Trim();

            try
            {
                Cursor = Cursors.WaitCursor;
                // Rows are cleared before the query, so a failed query leaves the grid empty or
                // partly filled.
                dgv.Rows.Clear();

                // ③ Core 서비스 경유 조회 (로그인 시 API, 아니면 DB 직접)
                var q = new LedgerQuery
                {
                    Saup   = saup,
                    Ym0    = ym0,
                    Ym1    = ym1,
                    Ym2    = ym2,
                    Ym3    = ym3,
                    Buse   = buse.Length > 0 ? buse : null,
                    CustCd = custCd.Length > 0 ? custCd : null,
                };
                IReadOnlyList<Sale016Row> rows;
                // Without an API login, the query runs through CarSalesService over a local
                // repository. With a login, the API call is awaited synchronously on the UI
                // thread, so the form blocks until it returns.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetQuarterly(q);
                else
                    rows = QuatafenApiClient.Instance.GetCarSaleQuarterlyAsync(q).GetAwaiter().GetResult();

                decimal totM3 = 0, totM2 = 0, totM1 = 0, totDang = 0;      // 매출 합계
                decimal totMI3 = 0, totMI2 = 0, totMI1 = 0, totMIDang = 0; // 미수 합계

                foreach (var r in rows)
                {
                    // Null amounts count as zero.
                    decimal m3 = D(r.m3), m2 = D(r.m2), m1 = D(r.m1), dang = D(r.dang);
                    decimal mi3 = D(r.mi3), mi2 = D(r.mi2), mi1 = D(r.mi1), midang = D(r.midang);
                    // Worked example: m3=300, m2=600, m1=900 gives avg=600. With dang=750,
                    // shin=150 and shinRate=750/600×100−100=25.
                    decimal avg = (m3 + m2 + m1) / 3m;
                    decimal shin = dang - avg;
                    // A zero average gives a rate of 0 instead of dividing by zero.
                    decimal shinRate = avg != 0 ? (dang / avg * 100m) - 100m : 0;
                    decimal miAvg = (mi3 + mi2 + mi1) / 3m;

                    // 전부 0이면 스킵
                    if (avg == 0 && dang == 0 && miAvg == 0 && midang == 0) continue;

                    // Z shows zero amounts as blank cells. The rate is always shown, even when it
                    // is 0.
                    dgv.Rows.Add(
                        (r.custcd   ?? "").Trim(),
                        (r.sangho   ?? "").Trim(),
                        Z(m3), Z(m2), Z(m1), Z(avg), Z(dang), Z(shin), F1(shinRate),
                        Z(mi3), Z(mi2), Z(mi1), Z(miAvg), Z(midang)
                    );

                    totM3 += m3; totM2 += m2; totM1 += m1; totDang += dang;
                    totMI3 += mi3; totMI2 += mi2; totMI1 += mi1; totMIDang += midang;
                }

                // 합계 행
                decimal totAvg = (totM3 + totM2 + totM1) / 3m;
                decimal totShin = totDang - totAvg;
                decimal totRate = totAvg != 0 ? (totDang / totAvg * 100m) - 100m : 0;
                decimal totMIAvg = (totMI3 + totMI2 + totMI1) / 3m;

                // F0 is used here so zero totals show as "0" rather than blank.
                int sumRow = dgv.Rows.Add(
                    "", "◆ 합  계",
                    F0(totM3), F0(totM2), F0(totM1), F0(totAvg), F0(totDang), F0(totShin), F1(totRate),
                    F0(totMI3), F0(totMI2), F0(totMI1), F0(totMIAvg), F0(totMIDang)
                );
                // Rows.Add returns the new row's index, which is used to style the totals row.
                var sr = dgv.Rows[sumRow];
                sr.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
                sr.DefaultCellStyle.Font      = new Font("굴림", 10f, FontStyle.Bold);
                sr.Cells[1].Style.ForeColor   = Color.FromArgb(20, 40, 120);

                // The count subtracts one for the totals row.
                lblStatus.Text = $"  조회 완료 — 거래처 {dgv.Rows.Count - 1:#,##0}건  /  당월 {YM()}  (전3월~당월 비교)";
            }
            catch (Exception ex)
            {
                // Errors are logged and shown. The finally block below still restores the cursor.
                ErrorLogger.Log("frmCARSALE016.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // null-safe nullable decimal 체크
        private static decimal D(decimal? v) => v ?? 0m;
        // 표시용: 0이면 빈 문자열
        private static string Z(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Unlike Z, it keeps zeros, showing them as "0".
        /// </summary>
        private static string F0(decimal v) => v.ToString("#,##0.##");
        /// <summary>
        /// Uses the same pattern as F0, so rates also show up to two decimals.
        /// </summary>
        private static string F1(decimal v) => v.ToString("#,##0.##");
    }
}
