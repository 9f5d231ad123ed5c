namespace SylaFen.Tests.ChulStock;

/// <summary>The rules the shipment and delivery screens rest on: required conditions, the month's carried-over
/// balance, the tax-exempt split.</summary>
public class ChulStockRuleTests : IDisposable
{
    private readonly frmMain _main;

    public ChulStockRuleTests()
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

    [Fact]
    public void SearchWithoutTheConditionTheScreenRequires_IsRefusedWithItsMessage()
    {
        var deli009 = Open("FRMDELI009");          // neither delivery department nor customer
        using (var boxes = new MessageBoxCatcher())
        {
            ChulStockData.Search(deli009);
            TestDb.Until(() => boxes.Texts.Count > 0, 3000);
            Assert.Contains(boxes.Texts, t => t.Contains("배송부서, 매출처 중 하나는 반드시 입력해야 합니다."));
        }

        var chul12 = Open("FRMCHUL12");            // report run before the day's customers are listed
        using (var boxes = new MessageBoxCatcher())
        {
            ChulStockData.Search(chul12);
            TestDb.Until(() => boxes.Texts.Count > 0, 3000);
            Assert.Contains(boxes.Texts, t => t.Contains("먼저 [거래처조회]로 당일 매출 거래처를 조회하세요."));
        }
    }

    [Fact]
    public void DeliveryProfit_CarriesTheMonthsEarlierBalanceIntoOpeningAndOutstanding()
    {
        TestDb.Exec(@"INSERT INTO WJ320 (saup_320, ymd_320, custcd_320, slhap_320, slcash_320, slwonhap_320) VALUES
            ('0001','20251231','C1',99999,0,0), ('0001','20260100','C1',50000,0,0), ('0001','20260104','C1',10000,3000,6000)");
        var f = Open("FRMDELI002");

        ChulStockData.Search(f);

        var row = ChulStockData.Grids(f).SelectMany(g => g.Rows.Cast<DataGridViewRow>())
            .First(r => Convert.ToString(r.Cells[0].Value) == "C1");
        Assert.Equal("57,000", row.Cells[2].Value);   // 전미수: the month's opening row + 4 Jan, not December
        Assert.Equal("22,000", row.Cells[3].Value);   // 매출 of the day
        Assert.Equal("74,000", row.Cells[8].Value);   // 현미수 = 57,000 + 22,000 − 5,000 collected
    }

    [Fact]
    public void DailyLedger_TaxExemptChoice_ShowsOnlyTheTaxExemptLines()
    {
        var f = Open("FRMCHUL21");
        ChulStockData.Pick(f, "cboVatGb=면세");

        ChulStockData.Search(f);

        var cells = ChulStockData.Grids(f).SelectMany(ChulStockData.Cells).ToList();
        Assert.Contains("배", cells);
        Assert.DoesNotContain("사과", cells);
    }

    [Fact]
    public void MoveLedger_OutboundBaseShowsTheReceiver_InboundBaseTheSender()
    {
        var f = Open("FRMMOVE001");                 // 1 box 2 units of 사과 moved from 01 to 02 on the day
        var dgv = ChulStockData.Grids(f).First(g => g.Name == "dgv" || g.Columns.Count > 4);

        ChulStockData.Pick(f, "cboCenterCd=01;cboBase=출고기준");
        ChulStockData.Search(f);
        Assert.Equal("입고센터", dgv.Columns[1].HeaderText);
        Assert.Contains(ChulStockData.Cells(dgv), c => c.Contains("제2센터"));
        Assert.Contains("12", ChulStockData.Cells(dgv));     // 1 box × 10 + 2 units

        ChulStockData.Pick(f, "cboCenterCd=02;cboBase=입고기준");
        ChulStockData.Search(f);
        Assert.Equal("출고센터", dgv.Columns[1].HeaderText);
        Assert.Contains(ChulStockData.Cells(dgv), c => c.Contains("본센터"));
    }

    [Fact]
    public void DispatchConfirm_GivesTheCheckedSlipsTheNextRoundAndRecordsIt()
    {
        var f = Open("FRMCHUL10");
        ChulStockData.Press(f, "btnLoad");          // the day's slips without a round come checked

        using (new YesAnswerer()) ChulStockData.Press(f, "btnConfirm");

        Assert.Equal(1, TestDb.Scalar<int>("SELECT prtchul_120 FROM WJ120 WHERE jpcd_120 = 'P1'"));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT prtchul_1201 FROM WJ1201 WHERE custcd_1201 = 'C1'"));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ126 WHERE ymd_126 = '20260105' AND chasu_126 = 1 AND print_126 = 1"));
    }

    [Fact]
    public void DispatchConfirm_PrintsTheProductsOfTheSlipsItConfirms()
    {
        var f = Open("FRMCHUL10");
        ChulStockData.Press(f, "btnLoad");

        using (new YesAnswerer()) ChulStockData.Press(f, "btnConfirm");

        Assert.Contains("사과", ChulStockData.Grids(f).SelectMany(ChulStockData.Cells));
    }

    [Fact]
    public void DeliverySheetByOrderType_GivesTheNewRoundOnlyToTheListedRows()
    {
        var f = Open("FRMCHUL04");
        ChulStockData.Pick(f, "cboBuse=B1;cboOrGb=시장사입");     // 사과 is 시장사입, 배 is not
        ChulStockData.Search(f);

        using (new YesAnswerer()) ChulStockData.Press(f, "btnPrint");

        Assert.Equal(1, TestDb.Scalar<int>("SELECT prtchul_120 FROM WJ120 WHERE jpcd_120 = 'P1'"));
        Assert.Equal(0, TestDb.Scalar<int>("SELECT prtchul_120 FROM WJ120 WHERE jpcd_120 = 'P2'"));
    }

    [Fact]
    public void MonthlyStock_OpensFromTheMonthsCarriedRowAndAddsTheMovesUpToTheDay()
    {
        TestDb.Exec(@"INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, eaibgo_310, eamvibgo_310, eaibbp_310, easale_310, easlbp_310, eamvchulgo_310, easilsa_310)
            VALUES ('0001','20251231','01','P1',999,0,0,0,0,0,0), ('0001','20260106','01','P1',0,0,0,5,0,0,0)");
        var f = Open("FRMSTOCK02");

        ChulStockData.Search(f);

        var row = ChulStockData.Grids(f).SelectMany(g => g.Rows.Cast<DataGridViewRow>())
            .First(r => Convert.ToString(r.Cells[1].Value) == "P1");
        Assert.Equal("100", row.Cells[5].Value);       // 전재고: the 20260100 row only, not December
        Assert.Equal("20", row.Cells[9].Value);        // 매출 of 1..5 January, not the 6th
        Assert.Equal("-2", row.Cells[12].Value);       // 조정
        Assert.Equal("78", row.Cells[13].Value);       // 현재고
        Assert.Equal("78,000", row.Cells[14].Value);   // 재고금액 at 1,000 a unit
    }
}
