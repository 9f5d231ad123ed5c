namespace SylaFen
{
    using SylaFen.Core.Models;

    /// <summary>월결산서 — 월 매출·매출원가·영업경비·이익과 미수/미지급/현금 잔고.
    /// 조회 (SalesService.GetMonthSettlement /
    /// QuatafenApiClient.GetMonthSettlementAsync), 재고 기준 frmSALE032 와 같은 화면에서
    /// 재고 행 없이 매출 전표의 원가로 결산한다.</summary>
    public class frmSALE031 : frmSALE032
    {
        public frmSALE031() { Text = "월결산서"; Tag = "FRMSALE031"; }

        protected override string ReportTitle => "월결산서";
        protected override bool ShowsStock => false;

        protected override MonthStockSettlementData FetchSettlement(LedgerQuery q)
        {
            var s = QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                ? QuatafenApiClient.Instance.GetMonthSettlementAsync(q).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                    .GetMonthSettlement(q);
            // 매출원가는 매출 전표의 원가 합계(재고 계산 없음): 재고 행은 보이지 않고, 전월재고 0,
            // 당월재고 = 입고 - 원가 로 넘기면 frmSALE032 의 "전월재고 + 입고 - 당월재고" 가 원가 그대로다.
            return new MonthStockSettlementData
            {
                slAmt = s.slAmt, ibAmt = s.ibAmt, junAmt = 0m, hunAmt = s.ibAmt - s.wonga,
                slJango = s.slJango, ibJango = s.ibJango, slHal = s.slHal, ibHal = s.ibHal,
                cash = s.cash, jichul = s.jichul, ExpenseRows = s.ExpenseRows, InOutRows = s.InOutRows,
            };
        }
    }
}
