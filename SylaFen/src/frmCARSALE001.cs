/*
 * Adds a report screen that takes one date and fills a grid with per-customer rows of quantity,
 * sales amount, VAT and total for the company code in AppGlobals.CarSaupCD. It overrides
 * CarReportBase hooks to add the date filter, define the six columns, describe the condition and
 * run the search.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Services;
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>매출일보(차량)</summary>
public class frmCARSALE001 : CarReportBase
{
    /// <summary>
    /// Set only in BuildFilters, so BuildCondition and ProSearch need BuildFilters to have run
    /// first.
    /// </summary>
    private DateTimePicker dtpYmd = null!;

    public frmCARSALE001() : base("frmCARSALE001", "매출일보(차량)") { }

    protected override void BuildFilters(Panel p)
    {
        p.Controls.Add(CarFormHelper.MakeLabel("일자", new Point(10, 18), 50));
        dtpYmd = CarFormHelper.MakeDateTimePicker(new Point(64, 16));
        p.Controls.Add(dtpYmd);
    }

    protected override void BuildColumns(DataGridView g)
    {
        g.Columns.AddRange(new DataGridViewColumn[]
        {
            CarFormHelper.ColTxt("거래처",  100, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("상호",    200, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("수량",     80, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("매출금액", 120, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("부가세",   100, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("합계",     120, true, DataGridViewContentAlignment.MiddleRight),
        });
    }

    protected override string BuildCondition() =>
        $"[ 일자: {dtpYmd.Value:yyyy-MM-dd} ]";

    protected override void ProSearch()
    {
        try
        {
            dgv.Rows.Clear();
            // The query gets an eight-digit date with no separators, while BuildCondition shows
            // the dashed form.
            var ymdStr = dtpYmd.Value.ToString("yyyyMMdd");

            var query = new LedgerQuery
            {
                Saup = AppGlobals.CarSaupCD,
                Ymd  = ymdStr,
            };

            IReadOnlyList<CarSaleDailySummaryRow> rows;
            // Without an API login the local database is read; otherwise the API call blocks the
            // UI thread until it finishes, and GetResult rethrows the task's own exception.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                var svc = new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance));
                rows = svc.GetDailySummary(query);
            }
            else
                rows = QuatafenApiClient.Instance.GetCarSaleDailySummaryAsync(query).GetAwaiter().GetResult();

            foreach (var r in rows)
            {
                // Values must follow BuildColumns' order; null text becomes empty, and null or
                // zero numbers show blank, so 1234567 shows as "1,234,567".
                dgv.Rows.Add(
                    (r.custcd  ?? "").Trim(),
                    (r.sangho  ?? "").Trim(),
                    r.qty.GetValueOrDefault() != 0 ? r.qty!.Value.ToString("N0") : "",
                    r.kum.GetValueOrDefault() != 0 ? r.kum!.Value.ToString("N0") : "",
                    r.vat.GetValueOrDefault() != 0 ? r.vat!.Value.ToString("N0") : "",
                    r.tot.GetValueOrDefault() != 0 ? r.tot!.Value.ToString("N0") : "");
            }
            lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
        }
        catch (Exception ex)
        {
            // The grid was already cleared, so after a failure it may hold only part of the rows.
            ErrorLogger.Log("frmCARSALE001.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
    }
}
