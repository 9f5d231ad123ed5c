namespace SylaFen.Tests.DN1;

/// <summary>Purchase slip entry (frmDN1100, frmDN1101): a slip of WJ110 searched by date, supplier and slip number,
/// saved from its grid; a closed day refuses the save.</summary>
public class PurchaseEntryTests : Dn1Test
{
    public PurchaseEntryTests()
    {
        TestDb.Exec(@"INSERT INTO WJ110 (saup_110, ymd_110, custcd_110, junno_110, seq_110, jpcd_110, danwi_110, cnt_110, boxqty_110, eaqty_110, boxga_110, eaga_110, amt_110, vat_110, hap_110, vatgb_110, gubun_110, center_110, memo_110) VALUES
            ('0001','20240315','B1',1,1,'P1','BOX',10,2,0,1000,100,1818,182,2000,'과세','매입','01',''),
            ('0001','20240315','B1',1,2,'P2','BOX',5,0,4,2500,500,2000,0,2000,'면세','매입','01','')");
    }

    private static frmDN1100 Searched()
    {
        var f = Open<frmDN1100>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "txtCustCd", "B1");
        Set(f, "cboJunNo", "1");
        Assert.Empty(Press(f, "btnSearch"));
        return f;
    }

    [Fact]
    public void SearchAndSave_RewritesTheSlipFromTheGrid()
    {
        var f = Searched();
        var g = Get<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1", "P2" }, Rows(g).Select(r => r[0]));
        Assert.Equal("4,000", Get<TextBox>(f, "txtIbHap").Text);
        g.Rows.RemoveAt(1);

        var msgs = Press(f, "btnSave");

        Assert.DoesNotContain(msgs, t => t.Contains("오류"));
        Assert.Equal("P1", TestDb.Scalar<string>("SELECT group_concat(jpcd_110) FROM WJ110 WHERE custcd_110='B1' AND junno_110=1"));
        Assert.Equal(new[] { "P1" }, Rows(g).Select(r => r[0]));
    }

    [Fact]
    public void ClosedDay_RefusesTheSave()
    {
        TestDb.Exec("INSERT INTO WJ970 (ymd_970, magam_970) VALUES ('20240315', 1)");
        AppGlobals.EmpCd = "2001";                              // an employee without the closing right
        var f = Searched();

        Assert.Contains(Press(f, "btnSave"), t => t.Contains("정산마감 되었습니다"));
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ110 WHERE custcd_110='B1'"));
    }
}
