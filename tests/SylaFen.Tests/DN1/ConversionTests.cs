namespace SylaFen.Tests.DN1;

/// <summary>Sales-to-purchase conversion of market-bought goods (frmDN1202): the day's sales of 시장사입 products summed
/// per supplier at the return price, then written as that supplier's purchase slips (replacing an earlier conversion).</summary>
public class ConversionTests : Dn1Test
{
    [Fact]
    public void MarketPurchases_SummedPerSupplier_ThenConvertedToPurchaseSlips()
    {
        TestDb.Exec("UPDATE WJ020 SET orgb_020='시장사입', custcd_020='B1', eagaa_020=80 WHERE jpcd_020='P1'");
        TestDb.Exec("UPDATE WJ020 SET orgb_020='', custcd_020='B1', eagaa_020=400 WHERE jpcd_020='P2'");
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, totqty_120, hap_120, vatgb_120, gubun_120) VALUES
            ('0001','20240315','C1',1,1,'P1',12,1200,'과세','매출'),
            ('0001','20240315','C2',1,1,'P1',3,300,'과세','매출'),
            ('0001','20240315','C2',1,2,'P2',3,1500,'면세','매출'),
            ('0001','20240316','C2',1,1,'P1',50,5000,'과세','매출')");
        TestDb.Exec("INSERT INTO WJ110 (saup_110, ymd_110, custcd_110, junno_110, seq_110, jpcd_110, saipchk_110) VALUES ('0001','20240315','B1',9,1,'P1',1)");
        var f = Open<frmDN1202>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Assert.Empty(Press(f, "btnSearch"));
        var rows = Rows(Get<DataGridView>(f, "dgv"));
        Assert.Equal("B1", rows[0][0]);
        Assert.Contains(rows[0], c => c == "1,200");                          // 15 x 80 at the return price
        Assert.Equal(2, rows.Count);                                          // the line and the total row

        Press(f, "btnSave");

        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ110 WHERE custcd_110='B1'"));   // the earlier conversion replaced
        Assert.Equal(1200m, TestDb.Scalar<decimal>("SELECT hap_110 FROM WJ110 WHERE custcd_110='B1' AND saipchk_110=1"));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ1101 WHERE custcd_1101='B1' AND saipchk_1101=1"));
    }
}
