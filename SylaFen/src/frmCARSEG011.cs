/*
 * Builds a report screen that shows, per customer of the current business unit, sales and
 * collection totals for a selected month and the two months before it. Each customer gets a
 * six-row block, followed by one grand-total block. The filter panel collects a year, a month and
 * an optional customer. A name search turns the customer into a code that narrows the query.
 * ProSearch checks the month, runs a recovery procedure, pivots CAR325 by month in one query,
 * drops customers with nothing to show, and then writes the grid and a status line.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen
{
    /// <summary>
    /// frmCARSEG011 - 분기과세면세매출현황(차량)
    /// 직전 2개월 + 당월 매출을 한 표에 확인.
    /// </summary>
    public class frmCARSEG011 : CarReportBase
    {
        /// <summary>
        /// Year and month text boxes. They are parsed with Conversion.Val, so non-numeric text
        /// becomes 0 and fails the year/month check.
        /// </summary>
        private TextBox txtYY;
        private TextBox txtMM;
        private Button btnCal;
        /// <summary>
        /// txtCust holds the typed customer name. txtCode is read-only and holds the code found by
        /// DoCustSearch; when it is empty, the query covers all customers.
        /// </summary>
        private TextBox txtCust, txtCode;

        const string SQL_QUARTER =
            "SELECT t.custcd_325 AS custcd, c.sangho_030 AS sangho, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M1 THEN ISNULL(t.slamt_325,0) ELSE 0 END) AS gw1, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M2 THEN ISNULL(t.slamt_325,0) ELSE 0 END) AS gw2, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M3 THEN ISNULL(t.slamt_325,0) ELSE 0 END) AS gw3, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M1 THEN ISNULL(t.slvat_325,0) ELSE 0 END) AS mn1, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M2 THEN ISNULL(t.slvat_325,0) ELSE 0 END) AS mn2, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M3 THEN ISNULL(t.slvat_325,0) ELSE 0 END) AS mn3, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M1 THEN ISNULL(t.card_325,0) ELSE 0 END) AS cd1, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M2 THEN ISNULL(t.card_325,0) ELSE 0 END) AS cd2, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M3 THEN ISNULL(t.card_325,0) ELSE 0 END) AS cd3, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M1 THEN ISNULL(t.bank_325,0) ELSE 0 END) AS bk1, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M2 THEN ISNULL(t.bank_325,0) ELSE 0 END) AS bk2, " +
            "  SUM(CASE WHEN SUBSTRING(t.ymd_325,1,6)=@M3 THEN ISNULL(t.bank_325,0) ELSE 0 END) AS bk3 " +
            "FROM CAR325 t INNER JOIN CAR030 c ON c.saup_030=t.saup_325 AND c.custcd_030=t.custcd_325 " +
            "WHERE t.saup_325=@S AND SUBSTRING(t.ymd_325,1,6) IN (@M1,@M2,@M3) " +
            "   AND (@C='' OR t.custcd_325=@C) " +
            "GROUP BY t.custcd_325, c.sangho_030 " +
            "ORDER BY t.custcd_325, c.sangho_030";

        /// <summary>
        /// Passes the form id and window title to the base report form, then sets the minimum and
        /// starting window size.
        /// </summary>
        public frmCARSEG011() : base("frmCARSEG011", "분기과세면세매출현황(차량)")
        {
            MinimumSize = new Size(880, 620);
            Size = new Size(940, 760);
        }

        protected override void OnShown(EventArgs e)
        {
            // Focus goes to the year box only after base.OnShown has run, so the form is already
            // visible when the caret lands there.
            base.OnShown(e);
            txtYY.Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F12 opens printer setup from anywhere on the form. Returning true marks the key as
            // handled so it goes no further.
            if (keyData == Keys.F12)
            {
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void BuildFilters(Panel p)
        {
            // Fixes the filter panel at 48 pixels, which leaves room for two rows: year/month on
            // top and customer below.
            p.Height = 48;
            p.Padding = new Padding(0);
            p.BackColor = SaleReportHelper.PanelBg;

            // 년월 - 1행
            txtYY = new TextBox();
            txtMM = new TextBox();
            btnCal = new Button();
            SaleReportHelper.PlaceMonthInline(p, "년월", 2, 1, 23, txtYY, txtMM, btnCal);
            // Defaults the filter to the current year and month.
            DateTime now = DateTime.Today;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            btnCal.Click += (s2, e2) => { SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM); };
            DateInputFormatter.Attach(txtYY, txtMM);

            // Enter moves forward from year to month to customer, and F3 moves back one field.
            // Every box selects its whole text on entry.
            txtYY.KeyDown += txtYY_KeyDown;
            txtMM.KeyDown += txtMM_KeyDown;
            txtYY.Enter += txt_Enter;
            txtMM.Enter += txt_Enter;

            // 매출처 - 2행
            p.Controls.Add(SaleReportHelper.MakeHdr("매출처", 120, 1, 320));
            // Customer name box, opened in Hangul input mode.
            txtCust = new TextBox
            {
                Font = new Font("굴림", 10, FontStyle.Bold),
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = Color.White,
                ImeMode = ImeMode.Hangul
            };
            txtCust.SetBounds(120, 23, 250, 24);
            txtCode = new TextBox
            {
                Font = new Font("굴림", 10, FontStyle.Bold),
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = Color.FromArgb(245, 247, 252),
                ReadOnly = true, TabStop = false,
                TextAlign = HorizontalAlignment.Left
            };
            txtCode.SetBounds(370, 23, 70, 24);
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust.Leave += txtCust_Leave;
            // Any edit to the name drops the previously found code, so a stale code is never sent
            // with a changed name.
            txtCust.TextChanged += (s3, e3) => { txtCode.Text = ""; };
            txtCust.Enter += txt_Enter;

            p.Controls.AddRange(new Control[] { txtCust, txtCode });
        }

        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                txtMM.Focus();
                txtMM.SelectAll();
            }
        }

        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                txtCust.Focus();
                txtCust.SelectAll();
            }
            else if (e.KeyCode == Keys.F3)
            {
                txtYY.Focus();
                txtYY.SelectAll();
            }
        }

        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoCustSearch();
            }
            else if (e.KeyCode == Keys.F3)
            {
                txtMM.Focus();
                txtMM.SelectAll();
            }
        }

        private void txtCust_Leave(object sender, EventArgs e)
        {
            // Leaving the box with an empty name also clears the code, which restores the
            // all-customers query.
            if (txtCust.Text.Trim().Length == 0) txtCode.Text = "";
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            // SelectAll is posted with BeginInvoke so it runs after the focus change finishes.
            // Otherwise a mouse click that gave focus would reset the selection to a caret.
            if (tb != null) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        /// <summary>
        /// Resolves the typed name to one customer. On success it runs the report right away; an
        /// empty keyword only clears the code.
        /// </summary>
        private void DoCustSearch()
        {
            string kw = txtCust.Text.Trim();
            if (kw.Length == 0)
            {
                txtCode.Text = "";
                txtCust.Focus();
                return;
            }
            try
            {
                CarCustResult r = CarCustSearchHelper.SearchSales(kw, true);
                // A null result means no match was found. The code is cleared, so a later search
                // would not silently use an old customer.
                if (r == null)
                {
                    txtCode.Text = "";
                    MessageBox.Show("매출처가 조회 되지 않았습니다.", Text);
                    txtCust.Focus();
                    txtCust.SelectAll();
                    return;
                }
                // Order matters here. Setting the name fires TextChanged, which clears txtCode.
                // The code must therefore be written after the name, or it would be wiped.
                txtCust.Text = (r.Name ?? "").Trim();
                txtCode.Text = (r.Code ?? "").Trim();
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSEG011.DoCustSearch", ex); }
        }

        protected override void BuildColumns(DataGridView g)
        {
            DataGridViewContentAlignment L = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewContentAlignment R = DataGridViewContentAlignment.MiddleRight;
            DataGridViewContentAlignment C = DataGridViewContentAlignment.MiddleCenter;
            g.ReadOnly = true;
            g.RowTemplate.Height = 26;
            g.DefaultCellStyle.ForeColor = Color.Black;
            // Seven text columns: code, name, row kind, two months ago, one month ago, selected
            // month, and three-month total. Amounts are right-aligned strings that AddRow has
            // already formatted.
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("코드", 70, true, C),
                CarFormHelper.ColTxt("상호", 220, true, L),
                CarFormHelper.ColTxt("구분", 70, true, C),
                CarFormHelper.ColTxt("2개월전", 130, true, R),
                CarFormHelper.ColTxt("1개월전", 130, true, R),
                CarFormHelper.ColTxt("당월", 130, true, R),
                CarFormHelper.ColTxt("합계", 150, true, R)
            });
        }

        /// <summary>
        /// Shifts a year and month by diff months and returns it as yyyyMM. For month 01 with diff
        /// -2 this gives November of year yy-1. The DateTime constructor throws for a month outside
        /// 1..12, so callers check first.
        /// </summary>
        private static string YmAdd(int yy, int mm, int diff)
        {
            DateTime d = new DateTime(yy, mm, 1).AddMonths(diff);
            return d.ToString("yyyyMM");
        }

        protected override string BuildCondition()
        {
            // Builds the condition text. When the year and month are valid it shows the yyyyMM
            // span from two months back to the selected month. Otherwise it echoes the raw input.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            string range = (yy >= 1900 && mm >= 1 && mm <= 12)
                ? YmAdd(yy, mm, -2) + " ~ " + yy.ToString("0000") + mm.ToString("00")
                : txtYY.Text + "-" + txtMM.Text;
            string c = "조회월 : " + txtYY.Text + "-" + txtMM.Text + " (직전 3개월 " + range + ")";
            // The customer is mentioned only when a code was resolved, which matches when
            // ProSearch filters by customer.
            if (txtCode.Text.Trim().Length > 0) c += "   매출처 : " + txtCust.Text.Trim();
            return c;
        }

        protected override void ProSearch()
        {
            if (!CarFormHelper.CheckCarSaup(Text)) return;

            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // A year below 1900 or a month outside 1..12 stops the search before any database
            // work.
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }

            // m0 is the selected month, m1 the month before, and m2 two months before, all as
            // yyyyMM.
            string m0 = yy.ToString("0000") + mm.ToString("00");
            string m1 = YmAdd(yy, mm, -1);
            string m2 = YmAdd(yy, mm, -2);
            // An empty code means all customers. txtCode is only filled by DoCustSearch and is
            // cleared whenever the text in txtCust changes, so a name edited after a search drops
            // the old code.
            string custcd = txtCode.Text.Trim();

            try
            {
                Cursor = Cursors.WaitCursor;

                try
                {
                    using (SqlConnection pgCon = DbHelper.GetMainConnection())
                    {
                        // Runs pg_CAR325_recovery for the selected month only, passing ST and ED
                        // as yyyyMMdd strings (day 01 and day 31). Any failure is logged and
                        // swallowed, so the report query still runs.
                        pgCon.Execute("EXEC pg_CAR325_recovery @S,@ST,@ED,@U", new
                        {
                            S = AppGlobals.CarSaupCD,
                            ST = m0 + "01",
                            ED = m0 + "31",
                            U = AppGlobals.EmpCd
                        }, commandTimeout: 300);
                    }
                }
                catch (Exception peEx) { ErrorLogger.Log("frmCARSEG011.pg_CAR325_recovery", peEx); }

                dgv.SuspendLayout();
                // The grid is cleared before the query. If the query throws, the grid is left
                // empty and the catch block shows the error.
                dgv.Rows.Clear();

                List<AggRow> rows;
                using (SqlConnection con = DbHelper.GetMainConnection())
                {
                    // The oldest month binds to @M1, so suffix 1 in every column means two months
                    // ago and suffix 3 means the selected month.
                    rows = con.Query<AggRow>(SQL_QUARTER, new
                    {
                        S = AppGlobals.CarSaupCD,
                        M1 = m2,
                        M2 = m1,
                        M3 = m0,
                        C = custcd
                    }, commandTimeout: 300).AsList();
                }

                // Grand-total accumulators, each indexed 0..2 from oldest month to selected month,
                // one array per amount kind.
                decimal[] tg = new decimal[3], tm = new decimal[3], tc = new decimal[3], tb = new decimal[3];
                int cnt = 0;
                foreach (AggRow r in rows)
                {
                    decimal[] gw = { r.gw1 ?? 0, r.gw2 ?? 0, r.gw3 ?? 0 };
                    decimal[] mn = { r.mn1 ?? 0, r.mn2 ?? 0, r.mn3 ?? 0 };
                    decimal[] cd = { r.cd1 ?? 0, r.cd2 ?? 0, r.cd3 ?? 0 };
                    decimal[] bk = { r.bk1 ?? 0, r.bk2 ?? 0, r.bk3 ?? 0 };
                    // Skips a customer only when every amount kind sums to zero across the three
                    // months. Amounts that cancel out, such as +5 and -5, count as zero too.
                    if ((gw[0] + gw[1] + gw[2]) == 0 && (mn[0] + mn[1] + mn[2]) == 0
                        && (cd[0] + cd[1] + cd[2]) == 0 && (bk[0] + bk[1] + bk[2]) == 0) continue;

                    EmitBlock((r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), gw, mn, cd, bk);
                    for (int i = 0; i < 3; i++)
                    {
                        tg[i] += gw[i]; tm[i] += mn[i]; tc[i] += cd[i]; tb[i] += bk[i];
                    }
                    // cnt counts only customers that were actually written to the grid.
                    cnt++;
                }
                // The total block is always written, so a search with no data still shows six rows
                // of zeros.
                EmitBlock("", "합계", tg, tm, tc, tb);

                decimal totalG = tg[0] + tg[1] + tg[2];
                decimal totalM = tm[0] + tm[1] + tm[2];
                // Status line with the three months, the customer count, and the three-month
                // totals of the gw and mn amounts.
                lblStatus.Text = "  조회 완료 — " + m2 + " · " + m1 + " · " + m0 +
                                 $"   매출처 {cnt:#,##0}건" +
                                 $"   과세합 {totalG:#,##0}   면세합 {totalM:#,##0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSEG011.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs even after an error, so the grid's layout and the cursor are always
                // restored.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>매출처 1건의 6행 블록: 과세 / 면세 / 매출합 / 카드 / 은행 / 수금합</summary>
        private void EmitBlock(string code, string name, decimal[] gw, decimal[] mn, decimal[] cd, decimal[] bk)
        {
            // Only the first row of the block carries the code and name. The sum rows add the
            // sales pair (gw+mn) and the collection pair (cd+bk) month by month and are shaded
            // grey.
            decimal gSum = gw[0] + gw[1] + gw[2];
            decimal mSum = mn[0] + mn[1] + mn[2];
            decimal cSum = cd[0] + cd[1] + cd[2];
            decimal bSum = bk[0] + bk[1] + bk[2];
            AddRow(code, name, "과세", gw[0], gw[1], gw[2], gSum, false);
            AddRow("", "", "면세", mn[0], mn[1], mn[2], mSum, false);
            AddRow("", "", "매출합", gw[0] + mn[0], gw[1] + mn[1], gw[2] + mn[2], gSum + mSum, true);
            AddRow("", "", "카드", cd[0], cd[1], cd[2], cSum, false);
            AddRow("", "", "은행", bk[0], bk[1], bk[2], bSum, false);
            AddRow("", "", "수금합", cd[0] + bk[0], cd[1] + bk[1], cd[2] + bk[2], cSum + bSum, true);
        }

        private void AddRow(string code, string name, string gubun, decimal v2, decimal v1, decimal vc, decimal vt, bool grey)
        {
            // "#,##0.##" adds thousands separators, drops zero decimals and rounds to two places:
            // 1234567.5 becomes "1,234,567.5" and 0 becomes "0".
            int idx = dgv.Rows.Add(new object[] {
                code, name, gubun,
                v2.ToString("#,##0.##"), v1.ToString("#,##0.##"), vc.ToString("#,##0.##"),
                vt.ToString("#,##0.##")
            });
            if (grey) dgv.Rows[idx].DefaultCellStyle.BackColor = Color.FromArgb(224, 224, 224);
        }

        /// <summary>
        /// Dapper target for SQL_QUARTER rows. Properties are nullable and are turned into 0 with
        /// ?? before use.
        /// </summary>
        private class AggRow
        {
            public string custcd { get; set; }
            public string sangho { get; set; }
            public decimal? gw1 { get; set; }
            public decimal? gw2 { get; set; }
            public decimal? gw3 { get; set; }
            public decimal? mn1 { get; set; }
            public decimal? mn2 { get; set; }
            public decimal? mn3 { get; set; }
            public decimal? cd1 { get; set; }
            public decimal? cd2 { get; set; }
            public decimal? cd3 { get; set; }
            public decimal? bk1 { get; set; }
            public decimal? bk2 { get; set; }
            public decimal? bk3 { get; set; }
        }
    }
}
