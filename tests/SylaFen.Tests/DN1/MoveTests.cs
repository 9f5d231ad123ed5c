namespace SylaFen.Tests.DN1;

/// <summary>Stock moves between centres (frmDN1600): a move slip of WJ160 searched by day, centres and slip number,
/// saved from the grid; a move into the same centre is refused.</summary>
public class MoveTests : Dn1Test
{
    [Fact]
    public void MoveSlip_SearchedAndSaved_SameCentreRefused()
    {
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','M','02','제2센터')");
        TestDb.Exec(@"INSERT INTO WJ160 (saup_160, ymd_160, frcenter_160, tocenter_160, junno_160, seq_160, jpcd_160, danwi_160, cnt_160, boxqty_160, eaqty_160) VALUES
            ('0001','20240315','01','02',1,1,'P1','BOX',10,1,2), ('0001','20240315','01','02',1,2,'P2','BOX',5,0,3)");
        var f = Open<frmDN1600>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Pick(f, "cboFRCENTER", "01");
        Pick(f, "cboTOCENTER", "02");
        Set(f, "cboJUNNO", "1");

        Assert.Empty(Press(f, "btnSearch"));
        var g = Get<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1/12", "P2/3" }, Rows(g).Select(r => r[0] + "/" + r[7]));   // total = box x count + each

        g.Rows.RemoveAt(0);
        Assert.Contains(Press(f, "btnSave"), t => t.Contains("저장 되었습니다."));
        Assert.Equal("P2", TestDb.Scalar<string>("SELECT group_concat(jpcd_160) FROM WJ160 WHERE junno_160=1"));

        Pick(f, "cboTOCENTER", "01");
        Assert.Contains(Press(f, "btnSave"), t => t.Contains("출고센터와 입고센터가 같습니다."));
    }
}
