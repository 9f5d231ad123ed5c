/*
 * Reuses the frmSEG009 monthly purchase-invoice screen with its own title, tag and report title,
 * and fetches the bill-purchase monthly rows instead.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 매입계산서 월현황 = frmSEG009(매입세금계산서 월현황) 상속, 조회(계산서 WJ240)와 제목만 다름.
/// </summary>
public class frmSEG010 : frmSEG009
{
    public frmSEG010()
    {
        Text = "매입계산서 월현황";
        Tag = "FRMSEG010";
    }

    protected override string ReportTitle => "매입계산서월현황";

    /// <summary>
    /// Uses the Web API when logged in and otherwise a SalesService over the local connection
    /// provider; the call blocks until the rows arrive.
    /// </summary>
    protected override IReadOnlyList<InvoiceMonthlyRow> FetchMonthly(LedgerQuery query)
        => QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetBillPurchaseMonthlyAsync(query).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetBillPurchaseMonthly(query);
}
