/*
 * Daily vehicle sales report: the base class builds a one-date filter panel and a six-column grid,
 * and ProSearch fills the grid for that date. ProSearch reads rows from the API client when it is
 * logged in, or otherwise from the local sales service and repository, then shows the row count in
 * the status label.
 */
using System; using System.Data; using System.Windows.Forms; using SylaFen.Core.Data; using SylaFen.Core.Models; using SylaFen.Core.Services;
// CARSALE014 — 일일매출(차량)
namespace SylaFen;

public class frmCARSALE014 : CarReportBase
{
    private DateTimePicker dtpYmd = null!;
    public frmCARSALE014() : base("frmCARSALE014", "일일매출(차량)") { }

    protected override void BuildFilters(Panel p)
    {
        p.Controls.Add(CarFormHelper.MakeLabel("일자", new(10, 18), 50));
        dtpYmd = CarFormHelper.MakeDateTimePicker(new(64, 16)); p.Controls.Add(dtpYmd);
    }

    protected override void BuildColumns(DataGridView g) => g.Columns.AddRange(new DataGridViewColumn[]
    {
        CarFormHelper.ColTxt("거래처",100,true,DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("상호",200,true,DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("품번",100,true,DataGridViewContentAlignment.MiddleLeft),
        CarFormHelper.ColTxt("품명",200,true,DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("수량",80,true,DataGridViewContentAlignment.MiddleRight), CarFormHelper.ColTxt("금액",130,true,DataGridViewContentAlignment.MiddleRight),
    });

    protected override string BuildCondition() => $"[ 일자: {dtpYmd.Value:yyyy-MM-dd} ]";

    protected override void ProSearch()
    {
        try
        {
            dgv.Rows.Clear();
            var q = new LedgerQuery { Saup = AppGlobals.CarSaupCD, Ymd = dtpYmd.Value.ToString("yyyyMMdd") };
            // GetAwaiter().GetResult() blocks the UI thread and rethrows the original exception
            // rather than an AggregateException, so the catch below logs the real error.
            var rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetCarSaleDailySalesAsync(q).GetAwaiter().GetResult()
                : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetDailySales(q);

            // Values are added by position, so their order must match the columns from
            // BuildColumns. Null text becomes empty and is trimmed.
            foreach (var v in rows)
                dgv.Rows.Add((v.custcd ?? "").Trim(), (v.sangho ?? "").Trim(), (v.jpcd ?? "").Trim(), (v.jpnm ?? "").Trim(),
                             has(v.qty), has(v.amt));
            lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
        }
        catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
    }
    /// <summary>
    /// Null or zero gives an empty cell. For example, 1234567 becomes "1,234,567" under the current
    /// culture.
    /// </summary>
    internal static string has(decimal? v) => v is null or 0 ? "" : v.Value.ToString("N0");
}
