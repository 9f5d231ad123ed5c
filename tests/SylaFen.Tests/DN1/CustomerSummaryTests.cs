/*
 * Checks that saving on the slip, collection, closing and count screens leaves the customer
 * balance tables consistent. The results are read back through the daily ledger (frmSALE001) and
 * the vehicle collection screen. Lines holds a sale of 1,200 and a return of -500 for C1 on
 * 2024-03-15. DailyLedger opens the ledger for C1 on a given day and returns its total grid, where
 * row 0 is the day total and row 1 the month total. The last test writes straight into the
 * QUATAFEN_SOLVIDEX database through Dapper.
 */
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen.Tests.DN1;

/// <summary>The customer summaries (WJ320/CAR320) that the database's procedures rebuild from the slips and money the
/// screens save, read back through the ledger and collection screens.</summary>
public class CustomerSummaryTests : Dn1Test
{
    /// <summary>
    /// The return line has eaqty -1, negative amounts and an empty center, so the closing test can
    /// check that it receives C1's center.
    /// </summary>
    private const string Lines = @"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, danwi_120, cnt_120, boxqty_120, eaqty_120, sleaga_120, amt_120, vat_120, hap_120, vatgb_120, gubun_120, center_120, buse_120, memo_120) VALUES
        ('0001','20240315','C1',1,1,'P1','BOX',10,1,0,120,1091,109,1200,'과세','매출','01','10',''),
        ('0001','20240315','C1',2,1,'P2','BOX',5,0,-1,500,-500,0,-500,'면세','반품','','10','')";

    private List<string[]> DailyLedger(string dd)
    {
        var f = Open<frmSALE001>();
        Set(f, "txtYY", "2024"); Set(f, "txtMM", "03"); Set(f, "txtDD", dd);
        Set(f, "txtCustNm", "가게1"); Set(f, "txtCustCd", "C1");
        Press(f, "btnSearch");
        return Rows(Get<DataGridView>(f, "dgvHap"));
    }

    [Fact]
    public void SlipAndCollectionSavedInSlipEntry_ShowInTheDailyLedgersBalance()
    {
        TestDb.Exec(Lines);
        // A carried balance of 5,000 stored on the month's 00 row.
        TestDb.Exec("INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320) VALUES ('0001','C1','20240300',5000,0,0,0,0,0,0)");
        var f = Open<frmDN1200>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "txtCustCd", "C1");
        // Slip 1 is loaded and saved with center 01 and department 10 picked before the cash is
        // typed.
        Set(f, "cboJunNo", "1");
        Press(f, "btnSearch");
        Pick(f, "cboCenterCd", "01");
        Pick(f, "cboBuseCd", "10");
        Assert.DoesNotContain(Press(f, "btnSave"), t => t.Contains("오류"));
        Set(f, "txtCash", "1,000");
        // Enter on the discount box is sent straight to its handler, with a BoxAnswerer to answer
        // any question it asks. The ledger below must then include the 1,000 collected.
        using (new BoxAnswerer()) TestDb.Call(f, "txtHal_KeyDown", f, new KeyEventArgs(Keys.Return));

        // carried 5,000 + sales 1,200 + return -500 - collected 1,000
        Assert.Equal(new[] { "일계", "5,000", "1,091", "109", "1,200", "-500", "1,000", "", "4,700" }, DailyLedger("15")[0]);
    }

    [Fact]
    public void CarSlipAndCollection_GiveTheBalanceInTheCollectionScreen()
    {
        // All CAR rows below are seeded under C001 to match this value.
        AppGlobals.CarSaupCD = "C001";
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030, stop_030) VALUES ('C001','K1','차량가게1','매출처','거래')");
        TestDb.Exec("INSERT INTO CAR010 (saup_010, gubun_010, code_010, name_010) VALUES ('C001','M','01','본점센터'), ('C001','P','10','영업1팀')");
        TestDb.Exec(@"INSERT INTO CAR120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, danwi_120, cnt_120, boxqty_120, eaqty_120, sleaga_120, amt_120, vat_120, hap_120, vatgb_120, gubun_120, center_120, buse_120, memo_120)
            VALUES ('C001','20240315','K1',1,1,'P1','BOX',10,1,0,3300,30000,3000,33000,'과세','매출','01','10','')");
        var s = Open<frmCAR1200>();
        SetDate(s, "txtYY", "txtMM", "txtDD", "20240315");
        Set(s, "txtCustCd", "K1");
        Set(s, "cboJunNo", "1");
        Press(s, "btnSearch");
        Pick(s, "cboCenterCd", "01");
        Pick(s, "cboBuseCd", "10");
        Press(s, "btnSave");

        var f = Open<frmCAR1400>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "txtCustNm", "차량가게1");
        TestDb.Call(f, "txtCustNm_KeyDown", f, new KeyEventArgs(Keys.Enter));
        Set(f, "txtCash", "10,000"); Set(f, "txtHalin", "500");
        // The leave handler is called to recompute the balance: 33,000 - 10,000 - 500 = 22,500.
        TestDb.Call(f, "money_Leave", f, EventArgs.Empty);
        Assert.Equal("22,500", Get<TextBox>(f, "txtHun").Text);       // the sale's 33,000 less this collection

        Press(f, "btnSave");
        // The customer is entered again so txtJanGo is reloaded from saved data rather than left
        // from the typing above.
        Set(f, "txtCustNm", "차량가게1");
        TestDb.Call(f, "txtCustNm_KeyDown", f, new KeyEventArgs(Keys.Enter));
        Assert.Equal("22,500", Get<TextBox>(f, "txtJanGo").Text);     // the saved collection is in the balance
    }

    [Fact]
    public void MonthClosing_RebuildsTheMonthsBalancesAndStampsTheLinesCenter()
    {
        TestDb.Exec(Lines);
        TestDb.Exec("UPDATE WJ030 SET center_030='01' WHERE custcd_030='C1'");
        TestDb.Exec("INSERT INTO WJ140 (saup_140, ymd_140, custcd_140, junno_140, cash_140, card_140, bank_140, halin_140) VALUES ('0001','20240315','C1',1,0,300,0,100)");
        // A stale row for the 10th holding 9,999. The rebuild must remove it, since the month
        // total must come to 1,200 - 500 - 300 - 100 = 300.
        TestDb.Exec("INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320) VALUES ('0001','C1','20240310',9999,0,0,0,0,0,0)");
        var f = Open<frmMAGAM>();
        Set(f, "txtYY", "2024"); Set(f, "txtMM", "03");
        // The stock step runs first and stamps C1's center 01 onto the return line, whose center
        // was empty.
        Get<CheckBox>(f, "chkStock").Checked = true;
        Press(f, "btnRun");
        Assert.Equal("01", TestDb.Scalar<string>("SELECT center_120 FROM WJ120 WHERE junno_120=2"));

        // Only the receivables step is selected for the second run.
        Get<CheckBox>(f, "chkStock").Checked = false;
        Get<CheckBox>(f, "chkMisu").Checked = true;
        Press(f, "btnRun");

        // the month to the 15th: sales 1,200, return -500, card 300, discount 100; the stale row of the 10th is gone
        Assert.Equal(new[] { "월계", "", "1,091", "109", "1,200", "-500", "300", "100", "300" }, DailyLedger("15")[1]);
    }

    [Fact]
    public void MonthClosing_WithTheCustomerNameEmptied_CarriesEveryCustomersBalance()
    {
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, hap_120, amt_120, vat_120, vatgb_120, gubun_120) VALUES
            ('0001','20240315','C1',1,1,'P1',1200,1091,109,'과세','매출'), ('0001','20240315','C2',1,1,'P1',2400,2182,218,'과세','매출')");
        var f = Open<frmMAGAM>();
        Set(f, "txtYY", "2024"); Set(f, "txtMM", "03");
        Set(f, "txtCode", "C1"); Set(f, "txtCust", "가게1");         // a customer picked earlier
        Set(f, "txtCust", "");                                        // then the name emptied: every customer
        Get<CheckBox>(f, "chkMisu").Checked = true;

        Press(f, "btnRun");

        // Both customers must get an April 00 row, the balance carried into the next month.
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ320 WHERE ymd_320='20240400' AND custcd_320 IN ('C1','C2')"));
    }

    [Fact]
    public void CountConfirm_StampsTheCenterOnTheHeadOfficesLinesToo()
    {
        // Connects to the head office database by swapping the catalog in the main connection
        // string.
        using var hq = new SqlConnection(new SqlConnectionStringBuilder(DbHelper.GetMainConnection().ConnectionString) { InitialCatalog = "QUATAFEN_SOLVIDEX" }.ConnectionString);
        // Customer H1 under saup 0009 has center 07, which pressing confirm must copy onto H1's
        // line.
        hq.Execute("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, center_030) VALUES ('0009','H1','본사거래처','07')");
        hq.Execute("INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, hap_120, gubun_120) VALUES ('0009','20240315','H1',1,1,'P1',1000,'매출')");
        var f = Open<frmDNTT1800>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");

        Press(f, "_btnConfirm");

        Assert.Equal("07", hq.ExecuteScalar<string>("SELECT center_120 FROM WJ120 WHERE custcd_120='H1'"));
    }
}
