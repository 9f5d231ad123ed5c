using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>frmSALE017 과세면세매출집계 — 상세조회. 매출월 전2개월 비교.
/// 조회 (SalesService.GetTaxExemptSummary /
/// QuatafenApiClient.GetSaleTaxExemptSummaryAsync) = 차량용 frmCARSALE017 상속.
/// 사업장, 담당 거래처 범위(Scope), 매출처 검색, 집계 조회만 다름.</summary>
public class frmSALE017 : frmCARSALE017
{
    public frmSALE017() : base("frmSALE017", "과세면세매출집계") { Scope = SalesScope.ForUser(); }

    protected override string Saup => AppGlobals.SaupCd;

    protected override CarCustResult SearchCust(string v)
    {
        CustSearchResult res = CustSearchHelper.Search(v, "매출처", "", this, null, Scope.Sacd);
        return res == null ? null : new CarCustResult { Code = res.CustCd, Name = res.Sangho };
    }

    /// <summary>매출 집계 행은 거래처를 custcd_120 / sangho_030 에 담아 오므로, frmCARSALE017 의 조회가 읽는 custcd / sangho 로 옮긴다.</summary>
    protected override IReadOnlyList<TaxExemptSalesSummaryRow> FetchRows(LedgerQuery q)
    {
        IReadOnlyList<TaxExemptSalesSummaryRow> data = !QuatafenApiClient.Instance.IsLoggedIn
            ? new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetTaxExemptSummary(q)
            : QuatafenApiClient.Instance.GetSaleTaxExemptSummaryAsync(q).GetAwaiter().GetResult();
        foreach (var r in data) { r.custcd = r.custcd_120; r.sangho = r.sangho_030; }
        return data;
    }
}
