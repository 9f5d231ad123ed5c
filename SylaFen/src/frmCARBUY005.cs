/*
 * Lists purchase lines for the selected customer in the order the data source returns them, with a
 * subtotal after each run of one date and a grand total at the end. ProSearch reads the customer
 * and fetches rows from the API client when it is logged in, or from the local service otherwise.
 * It writes one grid row per line while summing supply amount, tax and total per day and overall.
 * AddSub writes the subtotal row for a finished day, and Dispose releases the components container
 * before the base form.
 */
using System;
using System.Windows.Forms;
using SylaFen.Core.Models;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCARBUY005 : CarReportBase
    {
        private System.ComponentModel.IContainer components;
        private readonly CarYmdBox dtpSt = new("St", true);
        private readonly CarYmdBox dtpEd = new("Ed", true);

        public frmCARBUY005() : base("frmCARBUY005", "본사일자순매입원장(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Height = 48; p.Padding = new Padding(0);
            p.BackColor = SaleReportHelper.PanelBg;
            // The range defaults to the first day of the current month through today.
            dtpSt.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtpEd.Value = DateTime.Today;
            SaleReportHelper.PlaceDateRangeInline(p, "매입기간", 0, 1, 23,
                dtpSt.YY, dtpSt.MM, dtpSt.DD, dtpEd.YY, dtpEd.MM, dtpEd.DD,
                dtpSt.Pick, dtpEd.Pick);
            DateInputFormatter.Attach(dtpSt.YY, dtpSt.MM, dtpSt.DD);
            DateInputFormatter.Attach(dtpEd.YY, dtpEd.MM, dtpEd.DD);
        }

        protected override void BuildColumns(DataGridView g)
        {
            var L = DataGridViewContentAlignment.MiddleLeft;
            var C = DataGridViewContentAlignment.MiddleCenter;
            var R = DataGridViewContentAlignment.MiddleRight;

            g.Columns.Add(CarFormHelper.ColTxt("일자", 80, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("품명", 220, true, L));
            g.Columns.Add(CarFormHelper.ColTxt("규격", 80, true, L));
            g.Columns.Add(CarFormHelper.ColTxt("단위", 50, true, C));
            // Four text columns, these seven numeric ones and three trailing text columns make 14.
            // Each row added below supplies 14 values in this order, with the summed amounts at
            // indexes 8 to 10.
            foreach (var (h, w) in new[] {
                ("박스수",70),("낱개수",70),("박스단가",80),("낱개단가",80),
                ("공급가",100),("부가세",90),("합계",110)})
                g.Columns.Add(CarFormHelper.ColTxt(h, w, true, R));
            g.Columns.Add(CarFormHelper.ColTxt("구분", 50, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("과세", 50, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("참고사항", 150, true, L));
        }

        protected override string BuildCondition()
            => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

        protected override void ProSearch()
        {
            string cust = CarHqSale.CustOrWarn(Text);
            // An empty customer code returns before the grid is cleared, leaving earlier results
            // in place.
            if (cust.Length == 0) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                var q = new LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    StartYmd = dtpSt.Value.ToString("yyyyMMdd"),
                    EndYmd = dtpEd.Value.ToString("yyyyMMdd"),
                    CustCd = cust
                };
                // The API call is waited on synchronously; both sources take the same query.
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetDailySalesLedgerAsync(q).GetAwaiter().GetResult()
                    : CarHqSale.Service().GetDailySalesLedger(q);

                // Slot 0 holds the supply amount, slot 1 the tax and slot 2 the total. day is
                // reset after each subtotal while grand keeps growing.
                decimal[] day = new decimal[3], grand = new decimal[3];
                // prev starts as null so the first row never triggers a subtotal; every row's date
                // string, even an empty one, differs from null.
                string prev = null;
                int n = 0;
                foreach (var r in rows)
                {
                    // Hyphens are stripped, so dates written with and without separators compare
                    // as the same day.
                    string ymd = (r.ymd ?? "").Replace("-", "").Trim();
                    // Rows are not sorted here, so a date that reappears after a different date
                    // starts a second block with its own subtotal.
                    bool newDay = ymd != prev;
                    if (prev != null && newDay)
                    {
                        AddSub(prev, day);
                        Array.Clear(day, 0, day.Length);
                    }
                    dgv.Rows.Add(
                        newDay ? CarHqSale.Ymd(ymd) : "",
                        (r.jpnm_020   ?? "").Trim(),
                        (r.unit_020   ?? "").Trim(),
                        (r.danwi_020  ?? "").Trim(),
                        CarHqSale.N(r.boxqty_120),
                        CarHqSale.N(r.eaqty_120),
                        CarHqSale.N(r.slboxga_120),
                        CarHqSale.N(r.sleaga_120),
                        CarHqSale.N(r.amt_120),
                        CarHqSale.N(r.vat_120),
                        CarHqSale.N(r.hap_120),
                        CarHqSale.Gubun(r.gubun_120),
                        CarHqSale.VatGb(r.vatgb_120),
                        (r.memo_120   ?? "").Trim());
                    decimal[] v = {
                        r.amt_120 ?? 0, r.vat_120 ?? 0, r.hap_120 ?? 0
                    };
                    for (int i = 0; i < 3; i++) { day[i] += v[i]; grand[i] += v[i]; }
                    prev = ymd;
                    n++;
                }
                // With no rows, neither the final subtotal nor the total row is added, and the
                // status reports zero lines.
                if (prev != null)
                {
                    // The last day's subtotal is written here because no later date arrives to
                    // trigger it.
                    AddSub(prev, day);
                    int ti = dgv.Rows.Add("", "합계", "", "", "", "", "", "",
                        CarHqSale.N(grand[0]), CarHqSale.N(grand[1]),
                        CarHqSale.N(grand[2]), "합계", "", "");
                    CarHqSale.Paint(dgv, ti, CarHqSale.TotBg, true);
                }
                lblStatus.Text = $"  조회 완료 — {n:#,##0}건  /  매입 {grand[2]:N0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(Tag + ".ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Puts the day label in the name column and the three sums at indexes 8 to 10, under the
        /// detail amounts. Callers must run it before clearing s.
        /// </summary>
        private void AddSub(string ymd, decimal[] s)
        {
            int i = dgv.Rows.Add("", CarHqSale.Ymd(ymd) + " 소계", "", "", "", "", "", "",
                CarHqSale.N(s[0]), CarHqSale.N(s[1]), CarHqSale.N(s[2]),
                "소계", "", "");
            CarHqSale.Paint(dgv, i, CarHqSale.SubBg, true);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The container is released only on explicit disposal, and base.Dispose runs in
                // finally even if that throws.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
