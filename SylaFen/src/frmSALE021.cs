using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>년간매출매입현황 — 기준월 이하 최근 N개월의 월별 매입·매출·차액.
/// 조회 (SalesService.GetAnnualSalePurchase /
/// QuatafenApiClient.GetSaleAnnualSalePurchaseAsync), 차량용 frmCARSALE021 과 같은 화면에
/// 본 사업장·담당 범위(SalesScope)로 조회한다.</summary>
public class frmSALE021 : frmCARSALE021
{
    internal SalesScope Scope { get; set; } = SalesScope.ForUser();

    public frmSALE021() { Tag = "FRMSALE021"; }

    protected override string DbSaup => AppGlobals.SaupCd;

    protected override IReadOnlyList<AnnualSalePurchaseRow> FetchRows(LedgerQuery query)
    {
        // 매출쪽 조회는 시작월~기준월(yyyyMM) 범위를 받는다: 기준월 포함 최근 TopN 개월.
        query.StartYmd = DateTime.ParseExact(query.EndYmd, "yyyyMM", CultureInfo.InvariantCulture)
            .AddMonths(1 - query.TopN).ToString("yyyyMM");
        if (!Scope.Apply(query, this, Text)) return null;

        IReadOnlyList<AnnualSalePurchaseRow> data = QuatafenApiClient.Instance.IsLoggedIn
            ? QuatafenApiClient.Instance.GetSaleAnnualSalePurchaseAsync(query).GetAwaiter().GetResult()
            : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetAnnualSalePurchase(query);
        return data.OrderBy(x => (x.ym ?? "").Trim(), StringComparer.Ordinal).ToList();
    }
}
