/*
 * Lists one customer's purchases day by day over a date range with a running balance: an opening
 * row, one row per day in the result, and a totals row. Data comes from the API client when logged
 * in and from the local service otherwise.
 */
using System;
using System.Windows.Forms;
using SylaFen;
using SylaFen.Core.Models;

namespace SylaFen
{
    // 본사일별집계(차량) — 기간 내 일자별 매입/지급 집계.
    // 기초 행 + 일자별 행(누적 잔액) + 마지막 합계행.
    public class frmCARBUY003 : CarReportBase
    {
        public frmCARBUY003() : base("frmCARBUY003", "본사일별집계(차량)") { }

        private readonly CarYmdBox dtpSt = new CarYmdBox("St"), dtpEd = new CarYmdBox("Ed");

        protected override void BuildFilters(Panel p)
        {
            p.Height = 48; p.Padding = new Padding(0); p.BackColor = SaleReportHelper.PanelBg;
            dtpSt.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtpEd.Value = DateTime.Today;
            SaleReportHelper.PlaceDateRangeInline(p, "매입기간", 0, 1, 23, dtpSt.YY, dtpSt.MM, dtpSt.DD, dtpEd.YY, dtpEd.MM, dtpEd.DD, dtpSt.Pick, dtpEd.Pick);
            DateInputFormatter.Attach(dtpSt.YY, dtpSt.MM, dtpSt.DD); DateInputFormatter.Attach(dtpEd.YY, dtpEd.MM, dtpEd.DD);
        }

        protected override void BuildColumns(DataGridView g)
        {
            const DataGridViewContentAlignment C = DataGridViewContentAlignment.MiddleCenter, R = DataGridViewContentAlignment.MiddleRight;
            g.Columns.Add(CarFormHelper.ColTxt("일자", 80, true, C));
            foreach (string h in new[] { "공급가", "부가세", "매입액", "반품액", "합계", "현금", "카드", "은행", "어음", "할인", "잔액" })
                g.Columns.Add(CarFormHelper.ColTxt(h, 100, true, R));
        }

        protected override string BuildCondition() => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

        protected override void ProSearch()
        {
            string cust = CarHqSale.CustOrWarn(Text);
            if (cust.Length == 0) return;
            try
            {
                Cursor = Cursors.WaitCursor; dgv.Rows.Clear();
                var q = new LedgerQuery
                {
                    Saup = AppGlobals.SaupCd, StartYmd = dtpSt.Value.ToString("yyyyMMdd"), EndYmd = dtpEd.Value.ToString("yyyyMMdd"), CustCd = cust,
                };
                Sale003Result r = QuatafenApiClient.Instance.IsLoggedIn ? QuatafenApiClient.Instance.GetSaleDailyByCustAsync(q).GetAwaiter().GetResult() : CarHqSale.Service().GetDailyByCust(q);
                decimal run = r.OpeningBalance;   // 기초 잔액 — 첫 행에 표시
                // The opening row fills only the balance cell and leaves every other column blank.
                int bi = dgv.Rows.Add("기초", "", "", "", "", "", "", "", "", "", "", CarHqSale.N(run));   // 기초 행 — 잔액 외 컬럼은 ""
                CarHqSale.Paint(dgv, bi, CarHqSale.SubBg, false);
                // Totals by index: 0 supply, 1 VAT, 2 purchases, 3 returns, 4 cash, 5 card, 6
                // bank, 7 bill, 8 discount.
                decimal[] s = new decimal[9];
                int n = 0;
                foreach (Sale003DayRow d in r.Rows)
                {
                    decimal slhap = d.slhap ?? 0, bphap = d.bphap ?? 0;   // 매입액(slhap)/반품액(bphap)
                    decimal slcash = d.slcash ?? 0, slcard = d.slcard ?? 0, slbank = d.slbank ?? 0, slbill = d.slbill ?? 0, halin = d.halin ?? 0;   // 잔액 = 이전 잔액 + 매입액 + 반품액 − 현금 − 카드 − 은행 − 어음 − 할인
                    // e.g. a running balance of 1,000 with purchases 300, returns 0, cash 200 and
                    // discount 10 becomes 1,090.
                    run += slhap + bphap - slcash - slcard - slbank - slbill - halin;
                    dgv.Rows.Add(CarHqSale.Ymd(d.ymd_320), CarHqSale.N(d.slamt), CarHqSale.N(d.slvat), CarHqSale.N(slhap), CarHqSale.N(bphap), CarHqSale.N(slhap + bphap), CarHqSale.N(slcash), CarHqSale.N(slcard), CarHqSale.N(slbank), CarHqSale.N(slbill), CarHqSale.N(halin), CarHqSale.N(run));
                    s[0] += d.slamt ?? 0; s[1] += d.slvat ?? 0; s[2] += slhap; s[3] += bphap; s[4] += slcash; s[5] += slcard; s[6] += slbank; s[7] += slbill; s[8] += halin;
                    // n counts only day rows; with none the grid still shows the opening and
                    // totals rows, with no "no data" message.
                    n++;
                }
                // The totals row's balance cell is the final running balance, not a sum, so with
                // no days it equals the opening balance.
                int i = dgv.Rows.Add("합계", CarHqSale.N(s[0]), CarHqSale.N(s[1]), CarHqSale.N(s[2]), CarHqSale.N(s[3]), CarHqSale.N(s[2] + s[3]), CarHqSale.N(s[4]), CarHqSale.N(s[5]), CarHqSale.N(s[6]), CarHqSale.N(s[7]), CarHqSale.N(s[8]), CarHqSale.N(run));
                CarHqSale.Paint(dgv, i, CarHqSale.TotBg, true);
                lblStatus.Text = $"  조회 완료 — {n:#,##0}일자  /  현잔액 {run:N0}";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }
    }
}
