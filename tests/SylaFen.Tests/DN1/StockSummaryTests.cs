/*
 * Checks the stock figures that saved slips produce, and the count screen's lot stock with a sales
 * return in it. In the first test, the slips are inserted straight into WJ110 and WJ120. The
 * purchase and sale screens then load each slip with a search and save it. Only then does the
 * stock screen read the day, so its figures come only from what those saves built. The second test
 * reads a day-00 opening row and a return through the count screen's search alone.
 */
namespace SylaFen.Tests.DN1;

/// <summary>The daily stock (WJ310) that the save of a slip rebuilds through pg_WJ310_summary, read in 일재고현황 (frmSTOCK01).</summary>
public class StockSummaryTests : Dn1Test
{
    [Fact]
    public void SavedPurchaseAndSale_ShowInTheDaysStock()
    {
        // Both purchase lines are P1 at 10 a box. The purchase's 3 boxes make 30 bought, and the
        // return holds −5 pieces and no boxes.
        TestDb.Exec(@"INSERT INTO WJ110 (saup_110, ymd_110, custcd_110, junno_110, seq_110, jpcd_110, danwi_110, cnt_110, boxqty_110, eaqty_110, gubun_110, vatgb_110, center_110) VALUES
            ('0001','20240315','B1',1,1,'P1','BOX',10,3,0,'매입','과세','01'), ('0001','20240315','B1',1,2,'P1','BOX',10,0,-5,'반품','과세','01')");
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, danwi_120, cnt_120, boxqty_120, eaqty_120, gubun_120, vatgb_120, center_120) VALUES
            ('0001','20240315','C1',1,1,'P1','BOX',10,1,2,'매출','과세','01')");
        var buy = Open<frmDN1100>();
        SetDate(buy, "txtYY", "txtMM", "txtDD", "20240315");
        Set(buy, "txtCustCd", "B1"); Set(buy, "cboJunNo", "1");
        Press(buy, "btnSearch");
        Pick(buy, "cboCenterCd", "01");
        Assert.DoesNotContain(Press(buy, "btnSave"), t => t.Contains("오류"));
        var sale = Open<frmDN1200>();
        SetDate(sale, "txtYY", "txtMM", "txtDD", "20240315");
        Set(sale, "txtCustCd", "C1"); Set(sale, "cboJunNo", "1");
        Press(sale, "btnSearch");
        Pick(sale, "cboCenterCd", "01");
        Assert.DoesNotContain(Press(sale, "btnSave"), t => t.Contains("오류"));

        var stock = new frmSTOCK01();
        stock.Show();
        SetDate(stock, "txtYY", "txtMM", "txtDD", "20240315");
        Press(stock, "btnSearch");

        var p1 = Rows(Get<DataGridView>(stock, "dgv")).Single(r => r[1] == "P1");
        // Totals follow boxes × count + pieces: 3 × 10 = 30 bought, −5 returned, 1 × 10 + 2 = 12
        // sold, and 30 − 5 − 12 = 13 left.
        Assert.Equal(new[] { "30", "-5", "12", "13" }, new[] { p1[7], p1[9], p1[10], p1[14] });   // 매입, 매입반품, 매출, 현재고
    }

    [Fact]
    public void CountScreen_FillsTheLotsStockWithTheSalesReturnBackIn()
    {
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0000','L','L1','A열')");
        // Every product is put in lot L1, so P1 shows under the lot picked on the screen.
        TestDb.Exec("UPDATE WJ020 SET lot_020='L1'");
        TestDb.Exec("INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, eaibgo_310, easale_310, eaibbp_310, easlbp_310) VALUES ('0001','20240300','01','P1',100,0,0,0)");
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, cnt_120, boxqty_120, eaqty_120, gubun_120, center_120) VALUES
            ('0001','20240315','C1',1,1,'P1',10,0,-3,'반품','01')");
        var f = Open<frmDN1800>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Pick(f, "cboCenterCd", "01"); Pick(f, "cboLotCd", "L1"); Set(f, "cboJunNo", "1");

        Press(f, "btnSearch");

        Assert.Equal("103", Rows(Get<DataGridView>(f, "dgv")).Single(r => r[1] == "P1")[7]);   // opening 100 + 3 returned (shown as each)
    }
}
