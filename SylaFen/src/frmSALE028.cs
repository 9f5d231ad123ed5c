using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Contracts;

namespace SylaFen;

/// <summary>
/// 매출일보(일일매출조회).
/// 조회 (SalesDailyReportService.GetForCustomerAsync, 매출처 일보)
/// = 차량용 frmCARSALE028 상속. 사업장, 담당 거래처 범위(Scope), 매출처 검색, 일보 조회만 다름.
/// </summary>
public class frmSALE028 : frmCARSALE028
{
    public frmSALE028()
    {
        Scope = SalesScope.ForUser();
        Tag   = "FRMSALE028";
    }

    protected override string Saup => AppGlobals.SaupCd;

    protected override CarCustResult SearchCust(string nm)
    {
        var sel = CustSearchHelper.Search(nm, "매출처", "", this, null, Scope.Sacd);
        return sel == null ? null : new CarCustResult { Code = sel.CustCd, Name = sel.Sangho };
    }

    /// <summary>
    /// 일보는 로컬 DB 에서 읽는다. 대기 중 UI 스레드의 동기화 문맥을 잡지 않도록 스레드 풀에서 실행한다.
    /// 결과는 frmCARSALE028 의 조회가 읽는 CarSale001Result 로 옮긴다 (합계 행은 slbpamt/slbpvat 없음).
    /// </summary>
    protected override CarSale001Result FetchReport(LedgerQuery q)
    {
        var svc = new SalesDailyReportService(WinFormsDbConnectionProvider.Instance);
        SalesDailyReport res = System.Threading.Tasks.Task.Run(
            () => svc.GetForCustomerAsync(q.Saup, q.EndYmd, q.StartYmd, q.CustCd)).GetAwaiter().GetResult();
        return new CarSale001Result
        {
            Ipwol   = res.PrevCarryover,
            WolIp   = res.MonthCarryIn,
            Details = res.Details.Select(d => new Sale001DetailRow
            {
                jpcd = d.jpcd, jpnm = d.jpnm, unit = d.unit, danwi = d.danwi, eaqty = d.totqty, sleaga = d.sleaga,
                amt = d.amt, vat = d.vat, hap = d.hap, gubun = d.gubun, vatgb = d.vatgb, memo = d.memo,
            }).ToList(),
            DaySum  = Hap(res.DaySum),
            MonSum  = Hap(res.MonthSum),
        };
    }

    private static CarSale001HapRow Hap(SalesDailyHap h) => h == null ? null : new CarSale001HapRow
    {
        slamt = h.slamt, slvat = h.slvat, slhap = h.slhap, bphap = h.bphap, ibgum = h.ibgum, halin = h.halin,
    };
}
