using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 계산서 분기집계 — 선택 월 기준 직전 3개월 거래처별 계산서 매출 집계.
/// frmSEG005(세금계산서 분기집계) 상속, 조회(계산서 WJ240)와 제목만 다름.
/// </summary>
public class frmSEG006 : frmSEG005
{
    public frmSEG006()
    {
        Text = "계산서 분기집계";
        Tag = "FRMSEG006";
    }

    protected override IReadOnlyList<InvoiceQuarterRow> LocalQuarter(SalesService svc, LedgerQuery q) => svc.GetBillQuarter(q);
    protected override IReadOnlyList<InvoiceQuarterRow> ApiQuarter(LedgerQuery q) => QuatafenApiClient.Instance.GetBillQuarterAsync(q).GetAwaiter().GetResult();
    protected override string ReportTitle => "계산서분기집계";
}
