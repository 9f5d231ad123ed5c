namespace SylaFen.Tests.DN1;

/// <summary>Sales-to-purchase conversions: market-bought goods (frmDN1202) summed per supplier at the return price and
/// written as that supplier's purchase slips; one supplier's goods (frmDN1207) sold that day turned into a sales slip
/// of the receiving branch and a purchase slip of the supplier, taxable amounts split into supply and VAT.</summary>
public class ConversionTests : Dn1Test
{
    [Fact]
    public void MarketPurchases_SummedPerSupplier_ThenConvertedToPurchaseSlips()
    {
        TestDb.Exec("UPDATE WJ020 SET orgb_020='시장사입', custcd_020='B1', eagaa_020=80 WHERE jpcd_020='P1'");
        TestDb.Exec("UPDATE WJ020 SET orgb_020='', custcd_020='B1', eagaa_020=400 WHERE jpcd_020='P2'");
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, eaqty_120, hap_120, vatgb_120, gubun_120) VALUES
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

    [Fact]
    public void SupplierGoods_SummedWithVatSplit_ThenConvertedToASaleAndAPurchaseSlip()
    {
        TestDb.Exec("UPDATE WJ030 SET vat_030='과세' WHERE custcd_030 IN ('C1','C2','90000','09026')");   // 90000, 09026: seeded
        TestDb.Exec("UPDATE WJ020 SET orgb_020='', custcd_020='90000', eagah_020=1100 WHERE jpcd_020='P1'");
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, boxqty_120, eaqty_120, hap_120, gubun_120) VALUES
            ('0001','20240315','C1',1,1,'P1',0,4,0,'매출'), ('0001','20240315','C2',1,1,'P1',0,6,0,'매출'), ('0001','20240315','C2',1,2,'P2',0,1,0,'매출')");
        var f = Open<frmDN1207>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Get<ComboBox>(f, "cboBuyCd").SelectedItem = "90000";
        Get<ComboBox>(f, "cboSaleCd").SelectedItem = "09026";

        Assert.Empty(Press(f, "btnSearch"));
        var rows = Rows(Get<DataGridView>(f, "dgv"));
        Assert.Single(rows);                                                  // P1 only: P2 is another supplier's
        Assert.Contains("10,000", rows[0]);                                   // 10 x 1,100 = 11,000: supply 10,000
        Assert.Contains("1,000", rows[0]);                                    // and VAT 1,000

        Press(f, "btnConvert");

        Assert.Equal(11000m, TestDb.Scalar<decimal>("SELECT SUM(hap_120) FROM WJ120 WHERE custcd_120='09026'"));
        Assert.Equal(11000m, TestDb.Scalar<decimal>("SELECT SUM(hap_110) FROM WJ110 WHERE custcd_110='90000'"));
    }
}
