/*
 * Shows vehicle profit per supplier over a purchase date range by filling hooks of CarReportBase.
 * BuildFilters creates the two date pickers that BuildCondition and ProSearch read, so it must
 * have run before either one. ProSearch gets rows from the server API when logged in and from the
 * local CarSalesService otherwise. It then turns each row into six formatted grid cells.
 */
namespace SylaFen;

public class frmCARPRO005 : CarReportBase
{
    private DateTimePicker dtpSt = null!;
    private DateTimePicker dtpEd = null!;

    public frmCARPRO005() : base("frmCARPRO005", "매입처별이익현황(차량)") { }

    protected override void BuildFilters(Panel p)
    {
        p.Controls.Add(CarFormHelper.MakeLabel("매입기간", new Point(10, 18), 70));
        dtpSt = CarFormHelper.MakeDateTimePicker(new Point(64, 16));
        // The start date defaults to 30 days before today.
        dtpSt.Value = DateTime.Today.AddDays(-30);
        dtpEd = CarFormHelper.MakeDateTimePicker(new Point(202, 16));
        p.Controls.Add(dtpSt);
        p.Controls.Add(new Label { Text = "~", Location = new Point(180, 18), Size = new Size(20, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) });
        p.Controls.Add(dtpEd);
    }

    protected override void BuildColumns(DataGridView g)
    {
        // The column order must match the six values that ProSearch adds per row: code, name,
        // sale, buy, profit, rate.
        g.Columns.AddRange(
            CarFormHelper.ColTxt("상호",      100, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("상호",      240, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("매출액",  130, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("매입액",  130, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("이익",    130, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("이익율(%)", 90, true, DataGridViewContentAlignment.MiddleRight)
        );
    }

    protected override string BuildCondition() =>
        $"[ {dtpSt.Value:yyyy-MM-dd} ~ {dtpEd.Value:yyyy-MM-dd} ]";

    protected override void ProSearch()
    {
        try
        {
            dgv.Rows.Clear();
            // Dates go out as yyyyMMdd strings, so the time of day is dropped. The server call
            // below waits synchronously, which blocks the UI until it returns and lets its
            // exceptions reach the catch.
            var q = new SylaFen.Core.Models.LedgerQuery {
                Saup = AppGlobals.CarSaupCD,
                StartYmd = dtpSt.Value.ToString("yyyyMMdd"),
                EndYmd   = dtpEd.Value.ToString("yyyyMMdd")
            };
            // 하이브리드: 로그인 시 서버 조회, 미로그인 시 로컬 폴백(CarSalesService).
            IReadOnlyList<SylaFen.Core.Models.CarSupplierProfitRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetCarSaleSupplierProfitAsync(q).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.CarSalesService(new SylaFen.Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetSupplierProfit(q);
            foreach (var r in rows)
            {
                // Missing amounts count as zero.
                decimal sale = r.sale ?? 0;
                decimal buy  = r.buy  ?? 0;
                decimal prof = sale - buy;
                // A zero sale gives a rate of 0 instead of dividing by zero. For example, sale
                // 1,000,000 and buy 800,000 give profit 200,000 and rate 20.0. The rate is
                // negative when buy exceeds sale.
                decimal rate = sale != 0 ? prof / sale * 100 : 0;
                dgv.Rows.Add(
                    (r.custcd  ?? "").Trim(), (r.sangho ?? "").Trim(),
                    sale.ToString("N0"), buy.ToString("N0"),
                    prof.ToString("N0"), rate.ToString("N1"));
            }
            lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
        }
        catch (Exception ex)
        {
            // The grid was cleared first, so a failure partway through the loop leaves only the
            // rows added before it.
            ErrorLogger.Log($"{Tag}.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
    }
}
