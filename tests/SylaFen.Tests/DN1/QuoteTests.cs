namespace SylaFen.Tests.DN1;

/// <summary>Quotes (frmDN2100, frmDN2102): a quote of WJ260 searched by day, quoted name and number and saved from the
/// grid; the quote ledger lists the period's quote lines.</summary>
public class QuoteTests : Dn1Test
{
    public QuoteTests()
    {
        TestDb.Exec(@"INSERT INTO WJ260 (saup_260, ymd_260, custcd_260, sangho_260, junno_260, seq_260, jpcd_260, danwi_260, gubun_260, cnt_260, boxqty_260, eaqty_260, totqty_260, sleaga_260, slboxga_260, amt_260, vat_260, hap_260, vatgb_260, memo_260) VALUES
            ('0001','20240315','C1','가게1',1,1,'P1','BOX','매출',10,1,0,10,100,1000,909,91,1000,'과세',''),
            ('0001','20240315','C1','가게1',1,2,'P2','BOX','매출',5,0,2,2,500,2500,1000,0,1000,'면세','특가'),
            ('0001','20240320','C2','가게2',1,1,'P2','BOX','매출',5,0,1,1,500,2500,500,0,500,'면세','')");
    }

    [Fact]
    public void Quote_SearchedByNameAndNumber_SavedFromTheGrid()
    {
        var f = Open<frmDN2100>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "cboCust", "가게1");
        Set(f, "cboJUNNO", "1");
        Assert.Empty(Press(f, "btnSearch"));
        var g = Get<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1", "P2" }, Rows(g).Select(r => r[0]));
        Assert.Equal("특가", Rows(g)[1][16]);

        g.Rows.RemoveAt(0);
        Press(f, "btnSave");

        Assert.Equal("P2", TestDb.Scalar<string>("SELECT group_concat(jpcd_260) FROM WJ260 WHERE sangho_260='가게1'"));
        Assert.Equal(1000m, TestDb.Scalar<decimal>("SELECT hap_260 FROM WJ260 WHERE sangho_260='가게1'"));
    }

    [Fact]
    public void Quote_SavedTwice_KeepsItsLines()
    {
        var f = Open<frmDN2100>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "cboCust", "가게1");
        Set(f, "cboJUNNO", "1");
        for (int i = 0; i < 2; i++) { Assert.Empty(Press(f, "btnSearch")); Press(f, "btnSave"); }

        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ260 WHERE sangho_260='가게1'"));   // the reloaded total quantity is kept
    }

    [Fact]
    public void QuotePayment_CardOnly_IsSavedOverTheExistingRowOrAsANewOne()
    {
        TestDb.Exec("INSERT INTO WJ140 (saup_140, ymd_140, custcd_140, junno_140, cash_140, card_140, bank_140, halin_140) VALUES ('0001','20240315','C1',1,500,0,0,0)");
        var f = Open<frmDN2100>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "cboJUNNO", "1");
        foreach (var cust in new[] { "C1", "C2" })
        {
            Set(f, "cboCode", cust);
            Set(f, "txtCard", "300");
            using var boxes = new MessageBoxCatcher();
            TestDb.Call(f, "btnSugum_Click", f, EventArgs.Empty);          // the payment panel is hidden, so its button is not pressed
        }

        Assert.Equal(600m, TestDb.Scalar<decimal>("SELECT SUM(card_140) FROM WJ140"));               // C1's row kept with the card amount, C2's added
    }

    [Fact]
    public void QuoteLedger_ListsThePeriodsLines()
    {
        var f = Open<frmDN2102>();
        SetDate(f, "txtSTYY", "txtSTMM", "txtSTDD", "20240301");
        SetDate(f, "txtEDYY", "txtEDMM", "txtEDDD", "20240318");

        Assert.Empty(Press(f, "btnSearch"));

        var rows = Rows(Get<DataGridView>(f, "dgv")).Where(r => r[0].StartsWith("2024")).ToList();
        Assert.Equal(2, rows.Count);                                                         // the 20th is outside
        Assert.All(rows, r => Assert.Equal("2024-03-15", r[0]));
    }
}
