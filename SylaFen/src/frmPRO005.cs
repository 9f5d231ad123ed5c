using System.Collections.Generic;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 프로그램명: 매입처별이익현황 (frmPRO005) = frmPRO004(상품이익집계표) 상속 — 매입처(상품의 custcd_020)
/// 상품별 매출 이익 집계. 검색칸(매입처 검색)과 조회(SalesService.GetSupplierProductProfit)·제목만 다름.
/// </summary>
public class frmPRO005 : frmPRO004
{
    public frmPRO005()
    {
        Text = "매입처별이익현황";
        Tag = "FRMPRO005";
    }

    protected override string ReportTitle => "매입처별이익현황";

    protected override string JpCaption => "매입처";

    /// <summary>
    /// 매입처 검색 창(CustSearchHelper) 표시 → 선택한 (매입처코드, 상호), 취소 시 null
    /// </summary>
    protected override (string Cd, string Nm)? SearchJp(string keyword)
    {
        var result = CustSearchHelper.Search(keyword, "매입처", "",
                    this, null, null, null, false);
        return result == null ? null : (result.CustCd, result.Sangho);
    }

    /// <summary>
    /// 조회: 검색칸의 코드는 매입처 코드 (CustCd)
    /// </summary>
    protected override IReadOnlyList<CarProductProfitRow> FetchRows(LedgerQuery query)
    {
        query.CustCd = query.JpCd;
        query.JpCd = null;
        return QuatafenApiClient.Instance.IsLoggedIn
            ? QuatafenApiClient.Instance.GetSaleSupplierProductProfitAsync(query).GetAwaiter().GetResult()
            : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSupplierProductProfit(query);
    }
}
