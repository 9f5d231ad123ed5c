namespace SylaFen.Tests.ChulStock;

/// <summary>The shipment, stock and delivery screens as frmMain opens them from the menu: the day's rows are
/// inserted, the screen's date set, its search pressed, and its grid must show the inserted customer or product.</summary>
public class ChulStockScreenTests : IDisposable
{
    private readonly frmMain _main;

    public ChulStockScreenTests()
    {
        TestDb.Fresh();
        ChulStockData.Seed();
        _main = new frmMain();
        _main.Show();
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    private Form Open(string progId)
    {
        _main.OpenMenuForm(progId);
        var f = _main.MdiChildren.Single(c => (c.Tag?.ToString() ?? "").ToUpper() == progId);
        ChulStockData.SetDates(f, "2026", "01", "05");
        return f;
    }

    private static List<string> AllCells(Form f) => ChulStockData.Grids(f).SelectMany(ChulStockData.Cells).ToList();

    /// <summary>One job per screen. <paramref name="pick"/> is "field=value" for a condition the screen requires,
    /// <paramref name="press"/> the button that runs its search when it is not the 조회 button.</summary>
    [Theory]
    [InlineData("FRMCHUL01", "가나상회", null, null)]      // 명세서일괄발행: the day's slips (WJ1201)
    [InlineData("FRMCHUL02", "가나상회", null, null)]      // 매출일보
    [InlineData("FRMCHUL03", "다라농산", null, null)]      // 매입장: supplier header over its products
    [InlineData("FRMCHUL04", "사과", null, null)]          // 배송장(부서)
    [InlineData("FRMCHUL06", "다라농산", null, null)]      // 매입장2
    [InlineData("FRMCHUL07", "사과", null, null)]          // 패킹리스트
    [InlineData("FRMCHUL10", "가나상회", null, "btnLoad")] // 출고장(배송부서): slips of the day to dispatch
    [InlineData("FRMCHUL11", "사과", null, null)]          // 시장사입발주장
    [InlineData("FRMCHUL12", "가나상회", null, "btnList")] // 영업일보일괄: customers with sales that day
    [InlineData("FRMCHUL14", "사과", null, null)]          // 출고장(차수)
    [InlineData("FRMCHUL15", "사과", null, null)]          // 출고장(전체)
    [InlineData("FRMCHUL17", "사과", null, null)]          // 배송장
    [InlineData("FRMCHUL18", "사과", null, null)]          // 배송장
    [InlineData("FRMCHUL19", "가나상회", null, null)]      // 피킹리스트 (new: SalesService.GetDeliveryPicking)
    [InlineData("FRMCHUL20", "사과", null, null)]          // 출고장(구간)
    [InlineData("FRMCHUL21", "가나상회", null, null)]      // 배송장 (daily sales ledger)
    [InlineData("FRMCHUL21_1124", "사과", null, null)]
    [InlineData("FRMCHUL22", "사과", null, null)]          // 출고장
    [InlineData("FRMCHUL23", "사과", null, null)]
    [InlineData("FRMCHULTOT01", "가나상회", null, null)]   // 명세서일괄발행(통합)
    [InlineData("FRMCHULTOT14", "사과", null, null)]
    [InlineData("FRMCHULTOT15", "사과", null, null)]
    [InlineData("FRMCHULTOT17", "사과", null, null)]
    [InlineData("FRMTOTCHUL17", "사과", null, null)]
    [InlineData("FRMDELI001", "가나상회", null, null)]     // 배송부서매출집계
    [InlineData("FRMDELI002", "가나상회", null, null)]     // 배송부서이익집계
    [InlineData("FRMDELI003", "사과", null, null)]         // 배송부서일자별원장
    [InlineData("FRMDELI004", "사과", null, null)]         // 배송부서배송장
    [InlineData("FRMDELI005", "사과", "cboBuse=K1", null)] // 출고장(배송부서)
    [InlineData("FRMDELI006", "사과", null, null)]         // 배송부서사입품매입장
    [InlineData("FRMDELI007", "사과", null, null)]         // 배송부서매입처사입매입장
    [InlineData("FRMDELI008", "사과", null, null)]         // 제품별매출순이익 (new: DeliveryService.GetDeliveryProductProfit)
    [InlineData("FRMDELI009", "배", "cboBuse=K1", null)]     // 출고장(차수목록): products not bought at the market
    [InlineData("FRMCHUL08", "사과", null, null)]          // 상품매출장
    [InlineData("FRMMOVE001", "사과", null, null)]         // 이동원장(제품) (new: MoveService.GetMoveLedger)
    [InlineData("FRMMOVE002", "사과", null, null)]         // 이동원장(제품, 장소별)
    [InlineData("FRMMOVE003", "사과", null, null)]         // 이동원장(제품별)
    [InlineData("FRMSTOCK01", "사과", null, null)]         // 일재고현황
    [InlineData("FRMSTOCK02", "사과", null, null)]         // 월재고현황 (new: StockService.GetMonthly)
    [InlineData("FRMSTOCKTT02", "사과", null, null)]
    [InlineData("FRMSTOCK03", "사과", null, null)]         // 실사과부족현황
    [InlineData("FRMSTOCK04", "사과", null, null)]         // 적정재고현황
    [InlineData("FRMSTOCK05", "사과", null, null)]         // 재고조사원장
    [InlineData("FRMSTOCK07", "가나상회", "txtJpNm=사과;txtJpCd=P1", null)] // 품목수불장: the product's sale line
    [InlineData("FRMSTOCK08", "배", null, null)]          // 미실사품목재고: stock without a count that day (Hangul names within the name range)
    [InlineData("FRMSTOCK09", "사과", null, null)]         // 매입처적정재고
    [InlineData("FRMSTOCK10", "사과", null, null)]         // 재고조정현황
    [InlineData("FRMSTOCK11", "사과", null, null)]         // 센터별재고현황
    [InlineData("FRMSTOCKTT01", "사과", null, null)]
    [InlineData("FRMSTOCKTT03", "사과", null, null)]
    [InlineData("FRMSTOCKTT04", "사과", null, null)]
    [InlineData("FRMSTOCKTT05", "사과", null, null)]
    [InlineData("FRMSTOCKTT07", "가나상회", "txtJpNm=사과;txtJpCd=P1", null)]
    [InlineData("FRMSTOCKTT08", "배", null, null)]
    [InlineData("FRMSTOCKTT09", "사과", null, null)]
    [InlineData("FRMSTOCKTT10", "사과", null, null)]
    [InlineData("FRMSTOCKTT11", "사과", null, null)]
    [InlineData("FRMSTOCK40", "사과", null, null)]         // 재고자산명세서
    [InlineData("FRMSTOCKTT06", "사과", null, null)]       // 재고조사표
    [InlineData("FRMSTOCKTT40", "사과", null, null)]
    public void Search_ShowsTheDaysRows(string progId, string expected, string? pick, string? press)
    {
        var f = Open(progId);
        if (pick != null) ChulStockData.Pick(f, pick);
        using var boxes = new MessageBoxCatcher();

        if (press != null) ChulStockData.Press(f, press); else ChulStockData.Search(f);
        TestDb.Until(() => AllCells(f).Any(c => c.Contains(expected)), 3000);

        Assert.Contains(AllCells(f), c => c.Contains(expected));
        Assert.DoesNotContain(boxes.Texts, t => t.Contains("오류"));
    }

    /// <summary>배송장(FRMCHUL21_1124): a customer, round or category picked narrows the grid to it, as the printed
    /// heading says; the day's Kiwi line (of another customer, round 1, or no category) drops out.</summary>
    [Theory]
    [InlineData("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, buse_030, custgb_030) VALUES ('0001','C2','마바상회','B1','매출처');" +
        "INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, jpcd_120, gubun_120, eaqty_120, chasu_120) VALUES ('0001','20260105','C2','P3','매출',1,0)", "txtCust=가나상회;txtCustCd=C1")]
    [InlineData("INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, jpcd_120, gubun_120, eaqty_120, chasu_120) VALUES ('0001','20260105','C1','P3','매출',1,1)", "cboChasu=0")]
    [InlineData("INSERT INTO WJ021 (code_021, name_021) VALUES ('D1','과일');UPDATE WJ020 SET sort1_020='D1' WHERE jpcd_020 IN ('P1','P2');" +
        "INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, jpcd_120, gubun_120, eaqty_120, chasu_120) VALUES ('0001','20260105','C1','P3','매출',1,0)", "cboSort=D1")]
    public void DeliverySheet_PickedFilter_NarrowsTheSearch(string rows, string pick)
    {
        foreach (var sql in rows.Split(';')) TestDb.Exec(sql);
        var f = Open("FRMCHUL21_1124");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ymd_KeyDown", TestDb.Field<TextBox>(f, "txtDD"), new KeyEventArgs(Keys.Enter));
        ChulStockData.Pick(f, pick);
        ChulStockData.Search(f);

        Assert.Contains(AllCells(f), c => c == "사과");
        Assert.DoesNotContain(AllCells(f), c => c == "Kiwi");
    }

    /// <summary>실사과부족현황: a product picked with Enter and then another name typed over it no longer filters by the picked product.</summary>
    [Theory]
    [InlineData("FRMSTOCK03")]
    [InlineData("FRMSTOCKTT03")]
    public void CountShortage_NameTypedAfterAPick_DropsThePickedProduct(string progId)
    {
        TestDb.Exec("INSERT INTO WJ190 (saup_190, ymd_190, center_190, jpcd_190, hunea_190, silsaea_190, buea_190) VALUES ('0001','20260105','01','P2',10,9,-1)");
        var f = Open(progId);
        using var boxes = new MessageBoxCatcher();
        ChulStockData.Pick(f, "txtJpNm=사과");
        TestDb.Call(f, "txtJpNm_KeyDown", f, new KeyEventArgs(Keys.Enter));
        ChulStockData.Pick(f, "txtJpNm=배");
        ChulStockData.Search(f);

        Assert.Contains(AllCells(f), c => c == "배");
    }

    /// <summary>센터별재고현황: 조회조건 거래재고 leaves out a product in stock that did not move on the day.</summary>
    [Theory]
    [InlineData("FRMSTOCK11")]
    [InlineData("FRMSTOCKTT11")]
    public void CenterStock_TradedStock_LeavesOutProductsThatDidNotMove(string progId)
    {
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020) VALUES ('P4','Melon','1kg','EA',1)");
        TestDb.Exec("INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, eaibgo_310) VALUES ('0001','20260100','01','P4',5)");
        var f = Open(progId);
        using var boxes = new MessageBoxCatcher();
        ChulStockData.Pick(f, "cboSearch=거래재고");
        ChulStockData.Search(f);

        Assert.Contains(AllCells(f), c => c == "사과");
        Assert.DoesNotContain(AllCells(f), c => c == "Melon");
    }
}
