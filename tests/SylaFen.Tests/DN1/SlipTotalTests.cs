namespace SylaFen.Tests.DN1;

/// <summary>총수량 (totqty_120), which the database makes as boxes × count + pieces: a slip saved in frmDN1200 keeps
/// its lines through a reload, the print (which saves first) and a pick in 매출전표등록 (frmDN1205).</summary>
public class SlipTotalTests : Dn1Test
{
    [Fact]
    public void SavedSlip_KeepsItsLinesAndTotal_ThroughReloadPrintAndSlipEntry()
    {
        var f = Open<frmDN1200>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "txtCustCd", "C1");
        Pick(f, "cboCenterCd", "01");
        Pick(f, "cboBuseCd", "10");
        var g = Get<DataGridView>(f, "dgv");
        g.Rows.Add("P1", "사과", "10kg", "BOX", "매출", "10", "1", "2", "12", "100", "1,091", "109", "1,200", "과세", "", "1,000");
        Assert.DoesNotContain(Press(f, "btnSave"), t => t.Contains("오류"));
        const string line = "SELECT totqty_120 || '|' || prtchul_120 FROM WJ120 WHERE custcd_120='C1' AND junno_120=1";
        Assert.Equal("12|0", TestDb.Scalar<string>(line));
        DateTime.ParseExact(TestDb.Scalar<string>("SELECT sys_insert FROM WJ120"), "yyyy-MM-dd HH:mm:ss", null);   // style 20: no milliseconds

        g.Rows.Clear();
        Set(f, "cboJunNo", "1");
        Press(f, "btnSearch");
        Assert.Equal("12", Rows(g).Single()[8]);
        Press(f, "btnPrint");
        Assert.Equal("12|0", TestDb.Scalar<string>(line));

        string stamp = TestDb.Scalar<string>("SELECT rowid || sys_update FROM WJ120");
        var s = Open<frmDN1205>();
        SetDate(s, "txtYY", "txtMM", "txtDD", "20240315");
        Set(s, "txtCustCd", "C1");
        Set(s, "cboJunNo", "1");
        Press(s, "btnSearch");
        Assert.Equal("12", Rows(Get<DataGridView>(s, "dgv")).Single()[8]);
        Assert.Equal(stamp, TestDb.Scalar<string>("SELECT rowid || sys_update FROM WJ120"));   // picking a slip does not rewrite it
    }
}
