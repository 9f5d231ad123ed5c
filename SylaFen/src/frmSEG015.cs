using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 분기과세면세매입집계 = frmSEG012(분기과세면세매입현황) 상속, 집계 조회와 제목만 다름.
/// </summary>
public class frmSEG015 : frmSEG012
{
    public frmSEG015()
    {
        Text = "분기과세면세매입집계";
        Tag = "FRMSEG015";
    }

    protected override string ReportTitle => "분기과세면세매입집계";

    /// <summary>
    /// 품목 과세구분 기준 분기 과세·면세 매입 집계(PurchaseService.GetSegQuarterlyTaxExemptSummary).
    /// Its rows are carried into the row type frmSEG012's grid loop reads.
    /// </summary>
    protected override IReadOnlyList<TaxExemptSalesSummaryRow> QuarterRows(LedgerQuery q)
    {
        IReadOnlyList<TaxExemptPurchaseSummaryRow> data =
            QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetSegTaxExemptSummaryAsync(q).GetAwaiter().GetResult()
                : new PurchaseService(new PurchaseRepository(WinFormsDbConnectionProvider.Instance))
                    .GetSegQuarterlyTaxExemptSummary(q);
        return data.Select(r => new TaxExemptSalesSummaryRow
        {
            custcd = r.custcd_110, sangho = r.sangho_030,
            vat_one = r.vat_one, vat_two = r.vat_two, vat_three = r.vat_three,
            amt_one = r.amt_one, amt_two = r.amt_two, amt_three = r.amt_three,
            card_one = r.card_one, card_two = r.card_two, card_three = r.card_three,
            bank_one = r.bank_one, bank_two = r.bank_two, bank_three = r.bank_three,
        }).ToList();
    }
}
