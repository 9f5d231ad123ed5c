namespace SylaFen.Tests.DN1;

/// <summary>The slip-line editing screens (frmDN1203 and its siblings): the day's sales lines listed by their conditions,
/// an edited line written back to WJ120.</summary>
public class SlipEditTests : Dn1Test
{
    public SlipEditTests()
    {
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, danwi_120, cnt_120, boxqty_120, eaqty_120, sleaga_120, slboxga_120, amt_120, vat_120, hap_120, vatgb_120, gubun_120) VALUES
            ('0001','20240315','C1',1,1,'P1','BOX',10,1,2,100,1000,1091,109,1200,'과세','매출'),
            ('0001','20240315','C1',1,2,'P2','BOX',5,0,3,500,2500,1500,0,1500,'면세','매출'),
            ('0001','20240315','C2',1,1,'P2','BOX',5,0,1,500,2500,500,0,500,'면세','매출'),
            ('0001','20240314','C1',1,1,'P1','BOX',10,0,1,100,1000,91,9,100,'과세','매출')");
        TestDb.Exec("UPDATE WJ020 SET custcd_020='B1' WHERE jpcd_020='P1'");
        TestDb.Exec("UPDATE WJ030 SET buse_030='10' WHERE custcd_030='C2'");
    }

    private static List<string[]> Search<T>(string cust = "", Action<T>? more = null) where T : Form, new()
    {
        var f = Open<T>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        if (cust.Length > 0) Set(f, "txtCustCd", cust);
        more?.Invoke(f);
        Assert.Empty(Press(f, "btnSearch"));
        return Rows(Get<DataGridView>(f, "dgv"));
    }

    [Fact]
    public void LineEdit_ListsTheDaysLinesAndSavesAnEditedQuantity()
    {
        var f = Open<frmDN1203>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Press(f, "btnSearch");
        var g = Get<DataGridView>(f, "dgv");
        // by product name, then customer: 배 C1, 배 C2, 사과 C1; the day before is not listed
        Assert.Equal(new[] { "C1/P2", "C2/P2", "C1/P1" }, Rows(g).Select(r => r[1] + "/" + r[5]));

        Assert.Contains(Press(f, "btnSave"), t => t.Contains("수정된 명세가 없습니다."));

        g.Rows[1].Cells[11].Value = "4";                                       // C2's 배: 1 -> 4 each
        TestDb.Call(f, "dgv_CellEndEdit", g, new DataGridViewCellEventArgs(11, 1));
        Assert.Equal("2,000", g.Rows[1].Cells[18].Value);                   // 4 x 500, tax free

        Press(f, "btnSave");

        Assert.Equal(4m, TestDb.Scalar<decimal>("SELECT eaqty_120 FROM WJ120 WHERE custcd_120='C2'"));
        Assert.Equal(2000m, TestDb.Scalar<decimal>("SELECT hap_120 FROM WJ120 WHERE custcd_120='C2'"));
        Assert.Equal(1500m, TestDb.Scalar<decimal>("SELECT hap_120 FROM WJ120 WHERE custcd_120='C1' AND jpcd_120='P2'"));
    }

    [Fact]
    public void LineEdit_KeepsTheLinesOwnPurchasePrice()
    {
        TestDb.Exec("UPDATE WJ120 SET ibeaga_120=300 WHERE custcd_120='C2'");
        TestDb.Exec("UPDATE WJ020 SET eagaa_020=350 WHERE jpcd_020='P2'");           // today's master price differs
        var f = Open<frmDN1203>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Press(f, "btnSearch");
        var g = Get<DataGridView>(f, "dgv");
        g.Rows[1].Cells[11].Value = "4";
        TestDb.Call(f, "dgv_CellEndEdit", g, new DataGridViewCellEventArgs(11, 1));

        Press(f, "btnSave");

        Assert.Equal(300m, TestDb.Scalar<decimal>("SELECT ibeaga_120 FROM WJ120 WHERE custcd_120='C2'"));
    }

    [Fact]
    public void MarketPurchasePriceEdit_FiltersByCustomer()
        => Assert.Equal(new[] { "P2", "P1" }, Search<frmDN12031>("C1").Select(r => r[5]));

    [Fact]
    public void DepartmentEdit_FiltersByTheCustomersDepartment()
        => Assert.Equal(new[] { "C2" }, Search<frmDN1209>(more: f => Pick(f, "cboBuse", "10")).Select(r => r[1]).Distinct());

    [Fact]
    public void SupplierEdit_FiltersByTheProductsSupplier()
        => Assert.Equal(new[] { "P1" }, Search<frmDN12091>("B1").Select(r => r[5]).Distinct());

    [Fact]
    public void DepartmentAndSupplierEdit_SaveTheSupplyTypedIntoItsCell()
    {
        Form? f = null;
        Search<frmDN1209>(more: x => { Pick(x, "cboBuse", "10"); f = x; });
        TypeSupplyAndSave(f!);
        Assert.Equal(777m, TestDb.Scalar<decimal>("SELECT hap_120 FROM WJ120 WHERE custcd_120='C2'"));

        Search<frmDN12091>("B1", x => f = x);
        TypeSupplyAndSave(f!);
        Assert.Equal(777m, TestDb.Scalar<decimal>("SELECT hap_120 FROM WJ120 WHERE custcd_120='C1' AND jpcd_120='P1' AND ymd_120='20240315'"));
    }

    private static void TypeSupplyAndSave(Form f)
    {
        var g = Get<DataGridView>(f, "dgv");
        g.Rows[0].Cells[18].Value = "777";                                  // tax free, so the total follows
        TestDb.Call(f, "dgv_CellEndEdit", g, new DataGridViewCellEventArgs(18, 0));
        Press(f, "btnSave");
    }

    [Fact]
    public void CompanyAEdit_NeedsACustomerAndListsItsLinesOfTheDay()
    {
        var f = Open<frmDN12092>();
        SetDate(f, "txtStYY", "txtStMM", "txtStDD", "20240314");
        SetDate(f, "txtEdYY", "txtEdMM", "txtEdDD", "20240315");
        Assert.Contains(Press(f, "btnSearch"), t => t.Contains("매출처 입력 후 조회하세요."));

        Set(f, "txtCustCd", "C1");
        Assert.Empty(Press(f, "btnSearch"));
        Assert.Equal(2, Rows(Get<DataGridView>(f, "dgv")).Count);                // the end date's lines only
    }
}
