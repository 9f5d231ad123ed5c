/*
 * Shows a purchase ledger for the selected customer over a date range, with a running balance.
 * BuildFilters and BuildColumns set up the inherited filter panel and grid. ProSearch fills the
 * grid: it reads the customer and queries the API client when it is logged in, or the local
 * service otherwise. It then writes an opening-balance row, the lines grouped by date with a
 * subtotal after each date, and a grand total. The balance starts at the ledger's previous balance
 * and carries through every detail, subtotal and total row.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SylaFen.Core.Models;

namespace SylaFen
{
    public class frmCARBUY004 : CarReportBase
    {
        private readonly CarYmdBox dtpSt = new("St", true);
        private readonly CarYmdBox dtpEd = new("Ed", true);

        public frmCARBUY004() : base("frmCARBUY004", "본사매입원장(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Height = 48; p.Padding = new Padding(0);
            p.BackColor = SaleReportHelper.PanelBg;
            // The range defaults to the first day of the current month through today, so a first
            // search covers month to date.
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

            g.Columns.Add(CarFormHelper.ColTxt("일자",   80, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("품번",   80, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("품명",  220, true, L));
            g.Columns.Add(CarFormHelper.ColTxt("규격",   80, true, L));
            // These nine right-aligned numeric columns sit between four text columns and two
            // trailing code columns, making 15. Every row added in ProSearch supplies exactly 15
            // values in this order, so the balance lands at index 12.
            foreach (var (h, w) in new[] {
                ("박스수",60),("낱개수",60),("총수량",70),
                ("박스단가",80),("낱개단가",80),("공급가",95),
                ("부가세",85),("금액",95),("잔액",105)})
                g.Columns.Add(CarFormHelper.ColTxt(h, w, true, R));
            g.Columns.Add(CarFormHelper.ColTxt("구분",   50, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("과세",   50, true, C));
        }

        protected override string BuildCondition()
            => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

        protected override void ProSearch()
        {
            // An empty customer code stops the search before the grid is cleared, so the previous
            // results stay on screen.
            string cust = CarHqSale.CustOrWarn(Text);
            if (cust.Length == 0) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added and resumed in finally, so a failure
                // part way through still restores layout and the cursor.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                var q = new LedgerQuery
                {
                    Saup      = AppGlobals.SaupCd,
                    StartYmd  = dtpSt.Value.ToString("yyyyMMdd"),
                    EndYmd    = dtpEd.Value.ToString("yyyyMMdd"),
                    CustCd    = cust
                };
                // The API call is waited on synchronously. Both paths take the same query and
                // return a ledger with a previous balance and its lines.
                var d = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleLedgerAsync(q).GetAwaiter().GetResult()
                    : CarHqSale.Service().GetSaleLedger(q);

                // Example: take a previous balance of 1,000 and two lines on one date with totals
                // of 200 and 300. The detail rows show balances of 1,200 and 1,500, and the date
                // subtotal shows 500 with balance 1,500. The grand total shows 500 with a current
                // balance of 1,500.
                decimal run = d.PrevBalance;
                int i0 = dgv.Rows.Add("", "", "기초", "", "", "",
                    "", "", "", "", "", "", CarHqSale.N(run), "", "");
                CarHqSale.Paint(dgv, i0, CarHqSale.SubBg, false);

                decimal gs = 0, gv = 0, gh = 0;
                int n = 0;
                // Lines are grouped by their date key and the groups are ordered by that key, so
                // each date gets one subtotal even if the source returns dates out of order.
                var groups = from l in d.Lines
                             group l by l.ymd_120 into g
                             orderby g.Key select g;

                foreach (var grp in groups)
                {
                    decimal ss = 0, sv = 0, sh = 0;
                    string ymd = CarHqSale.Ymd(grp.Key);
                    foreach (var lin in grp)
                    {
                        // A null line total counts as zero, both in the balance and in the
                        // subtotal sums below.
                        run += lin.hap_120 ?? 0;
                        dgv.Rows.Add(
                            ymd,
                            (lin.jpcd_120   ?? "").Trim(),
                            (lin.jpnm_020   ?? "").Trim(),
                            (lin.unit_020   ?? "").Trim(),
                            CarHqSale.N(lin.boxqty_120),
                            CarHqSale.N(lin.eaqty_120),
                            CarHqSale.N(lin.totqty_120),
                            CarHqSale.N(lin.slboxga_120),
                            CarHqSale.N(lin.sleaga_120),
                            CarHqSale.N(lin.amt_120),
                            CarHqSale.N(lin.vat_120),
                            CarHqSale.N(lin.hap_120),
                            CarHqSale.N(run),
                            CarHqSale.Gubun(lin.gubun_120),
                            CarHqSale.VatGb(lin.vatgb_120));
                        ss += lin.amt_120 ?? 0;
                        sv += lin.vat_120 ?? 0;
                        sh += lin.hap_120 ?? 0;
                        n++;
                    }
                    // The subtotal row repeats the balance as it stands after that date's last
                    // line.
                    int si = dgv.Rows.Add("", "",
                        "[소계 " + ymd + "]", "", "", "", "", "", "",
                        CarHqSale.N(ss), CarHqSale.N(sv),
                        CarHqSale.N(sh), CarHqSale.N(run), "", "");
                    CarHqSale.Paint(dgv, si, CarHqSale.SubBg, false);
                    gs += ss; gv += sv; gh += sh;
                }

                int ti = dgv.Rows.Add("", "", "합계", "", "", "", "", "", "",
                    CarHqSale.N(gs), CarHqSale.N(gv), CarHqSale.N(gh),
                    CarHqSale.N(run), "", "");
                CarHqSale.Paint(dgv, ti, CarHqSale.TotBg, true);
                // The count covers detail lines only, not the opening, subtotal or total rows.
                lblStatus.Text = $"  조회 완료 — {n:#,##0}건  /  매입 {gh:N0}  /  현잔액 {run:N0}";
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the grid.
                ErrorLogger.Log(Tag + ".ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }
    }
}
