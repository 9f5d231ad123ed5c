/*
 * Shows one customer's purchase totals per item over a date range, with a single grand-total row.
 * ProSearch takes the rows from the API client when it is logged in and from the local service
 * otherwise. It splits each item's total quantity into boxes and loose units, derives an average
 * unit price, and sums the amount columns.
 */
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>본사매입상품집계(차량)</summary>
public class frmCARBUY008 : CarReportBase
{
    readonly CarYmdBox dtpSt = new CarYmdBox("St");
    readonly CarYmdBox dtpEd = new CarYmdBox("Ed");

    public frmCARBUY008() : base("frmCARBUY008", "본사매입상품집계(차량)") { }

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        // Defaults to the first of the current month through today.
        dtpSt.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        dtpEd.Value = DateTime.Today;

        SaleReportHelper.PlaceDateRangeInline(p, "매입기간", 0, 1, 23,
            dtpSt.YY, dtpSt.MM, dtpSt.DD, dtpEd.YY, dtpEd.MM, dtpEd.DD, dtpSt.Pick, dtpEd.Pick);

        DateInputFormatter.Attach(dtpSt.YY, dtpSt.MM, dtpSt.DD);
        DateInputFormatter.Attach(dtpEd.YY, dtpEd.MM, dtpEd.DD);
    }

    protected override void BuildColumns(DataGridView g)
    {
        var C = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        var L = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        var R = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;

        g.Columns.Add(CarFormHelper.ColTxt("품번", 80, true, C));
        g.Columns.Add(CarFormHelper.ColTxt("품명", 240, true, L));
        g.Columns.Add(CarFormHelper.ColTxt("규격", 80, true, L));
        g.Columns.Add(CarFormHelper.ColTxt("단위", 50, true, C));
        foreach (var (n, w) in ((string, int)[])[("박스수", 70), ("낱개수", 70), ("총수량", 80),
                 ("평균단가", 90), ("공급가", 105), ("부가세", 95), ("금액", 105)])
            g.Columns.Add(CarFormHelper.ColTxt(n, w, true, R));
        g.Columns.Add(CarFormHelper.ColTxt("구분", 50, true, C));
    }

    protected override string BuildCondition() => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

    protected override void ProSearch()
    {
        string cust = CarHqSale.CustOrWarn(Text);
        if (cust.Length == 0) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgv.Rows.Clear();
            // The same query object is passed to whichever source is selected below.
            var q = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                StartYmd = dtpSt.Value.ToString("yyyyMMdd"),
                EndYmd = dtpEd.Value.ToString("yyyyMMdd"),
                CustCd = cust
            };
            // The asynchronous API call is waited on synchronously, so the UI thread blocks until
            // rows arrive. Any exception is caught below.
            IReadOnlyList<SaleProductSummaryRow> rows =
                QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleProductSummaryAsync(q).GetAwaiter().GetResult()
                    : CarHqSale.Service().GetProductSummary(q);

            decimal ta = 0, tv = 0, th = 0;
            foreach (var r in rows)
            {
                decimal t = r.totqty_120 ?? 0;
                decimal hap = r.hap_120 ?? 0;
                // A null or zero divisor is treated as 1, which puts the whole quantity in the box
                // column and leaves zero loose units.
                decimal cnt = r.cnt_020 ?? 1; if (cnt == 0) cnt = 1;
                // For t = 25 and cnt = 12, box = 2 and ea = 25 − 24 = 1.
                decimal box = Math.Floor(t / cnt);
                decimal ea = t - box * cnt;
                // For hap = 30000 and t = 25, avg = 1200. When t is zero, the amount itself is
                // shown instead of dividing by zero. Math.Round here rounds halves to even.
                decimal avg = t != 0 ? Math.Round(hap / t, 0) : hap;
                dgv.Rows.Add(new object?[] {
                    (r.jpcd_120 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(), (r.unit_020 ?? "").Trim(), (r.danwi_020 ?? "").Trim(),
                    CarHqSale.N(box), CarHqSale.N(ea), CarHqSale.N(t), CarHqSale.N(avg),
                    CarHqSale.N(r.amt_120), CarHqSale.N(r.vat_120), CarHqSale.N(r.hap_120),
                    CarHqSale.Gubun(r.gubun_120) });
                ta += r.amt_120 ?? 0; tv += r.vat_120 ?? 0; th += hap;
            }
            // The total row fills only the three amount cells. Quantities and the average are left
            // blank because they are not accumulated.
            if (rows.Count > 0)
            {
                int sum = dgv.Rows.Add(new object?[] { "", "합계", "", "", "", "", "", "", CarHqSale.N(ta), CarHqSale.N(tv), CarHqSale.N(th), "" });
                CarHqSale.Paint(dgv, sum, CarHqSale.TotBg, true);
            }
            lblStatus.Text = $"  조회 완료 — {rows.Count:#,##0}품목  /  매입 {th:N0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log($"{Tag}.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }
}
