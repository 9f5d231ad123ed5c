/*
 * Tests the contract and supplier price screens. Each test fills their grid cells or entry panel,
 * invokes the form's search, commit and save methods by name, and reads WJ060, WJ070 or WJ071
 * back. The constructor resets the database and seeds two products and three WJ030 entries that
 * every test shares. SupplierPrices runs one flow against both supplier screens by deriving the
 * column suffix from the table name. The rights cases open the screen through
 * MasterScreensTests.OpenAsEmployee with a given use_key and answer boxes through DN1.BoxAnswerer,
 * so the rights and not a declined question decide whether rows change.
 */
namespace SylaFen.Tests.DN0;

/// <summary>Price screens: 매출계약단가일괄 (FRMDN0064, WJ060 by product), 매입특별단가 (FRMDN0070, WJ070 by supplier),
/// 매입상품목록 (FRMDN0071, WJ071 by supplier). A price set to zero deletes its row on save.</summary>
public class PriceScreensTests : IDisposable
{
    /// <summary>
    /// The grids read names from these rows: products P1 and P2, customers C1 and C2, and supplier
    /// V1.
    /// </summary>
    public PriceScreensTests()
    {
        TestDb.Fresh();
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020) VALUES ('P1', '사과', '10kg'), ('P2', '배', '5kg')");
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030) VALUES ('0001', 'C1', '가게1'), ('0001', 'C2', '가게2'), ('0001', 'V1', '청과상회')");
    }

    public void Dispose() => Dn0.CloseAll();

    [Fact]
    public void Dn0064_ListsTheProductsContractPricesAndSavesThem()
    {
        // C1 and C2 hold P1 prices; the P2 row and the company '0002' row must not appear when P1
        // is searched.
        TestDb.Exec(@"INSERT INTO WJ060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060) VALUES
            ('0001', 'C1', 'P1', 30000, 3000), ('0001', 'C2', 'P1', 29000, 2900), ('0001', 'C1', 'P2', 1, 1), ('0002', 'C1', 'P1', 5, 5)");
        var f = Dn0.Open("FRMDN0064");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtStJpCd", "P1");
        TestDb.Call(f, "ProSearch");
        var g = Dn0.F<DataGridView>(f, "dgv");
        // Column 3 lists the customers that have a P1 price for company '0001': C1 and C2.
        Assert.Equal(new[] { "C1", "C2" }, Dn0.Column(g, 3));
        // Column 4 shows the customer's name from WJ030.
        Assert.Equal("가게1", g.Rows[0].Cells[4].Value);

        // A price typed with a thousands separator, which must be saved as 31000.
        g.Rows[0].Cells[7].Value = "31,000";
        // Emptying both price cells of C2 deletes its row on save.
        g.Rows[1].Cells[7].Value = ""; g.Rows[1].Cells[8].Value = "";
        TestDb.Call(f, "ProSave");

        Assert.Contains(boxes.Texts, t => t.Contains("일괄 저장이 완료되었습니다."));
        Assert.Equal(31000, TestDb.Scalar<int>("SELECT boxga_060 FROM WJ060 WHERE saup_060='0001' AND custcd_060='C1' AND jpcd_060='P1'"));
        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ060 WHERE custcd_060='C2'"));
    }

    [Fact]
    public void Dn0064_WithoutProductAsksForOne()
    {
        // No product code is entered before the search.
        var f = Dn0.Open("FRMDN0064");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProSearch");
        TestDb.Until(() => boxes.Texts.Count > 0, 2000);
        Assert.Contains(boxes.Texts, t => t.Contains("상품을 입력해야 합니다."));
    }

    private static void SupplierPrices(string progId, string table)
    {
        // "WJ070".Substring(2) is "070", which gives column names such as saup_070 and boxga_070;
        // the same works for WJ071.
        var sfx = table.Substring(2);
        // V1's rows go in as P2 and then P1, plus one C2 row that the save must leave alone.
        TestDb.Exec($"INSERT INTO {table} (saup_{sfx}, custcd_{sfx}, jpcd_{sfx}, boxga_{sfx}, eaga_{sfx}) VALUES ('0001', 'V1', 'P2', 20000, 2000), ('0001', 'V1', 'P1', 30000, 3000), ('0001', 'C2', 'P1', 1, 1)");
        var f = Dn0.Open(progId);
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtCustCd", "V1");
        TestDb.Call(f, "ProSearch");
        var g = Dn0.F<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1", "P2" }, Dn0.Column(g, 1));          // code order
        // Searching by supplier code also fills in the supplier's name.
        Assert.Equal("청과상회", Dn0.F<TextBox>(f, "txtCustNm").Text);

        // Column 5 holds the box price of the first row, P1.
        g.Rows[0].Cells[5].Value = "32,000";
        // Setting both prices of P2 to zero deletes its row on save.
        g.Rows[1].Cells[5].Value = "0"; g.Rows[1].Cells[6].Value = "0";
        TestDb.Call(f, "ProSave");

        Assert.Contains(boxes.Texts, t => t.Contains("저장이 완료되었습니다."));
        Assert.Equal(32000, TestDb.Scalar<int>($"SELECT boxga_{sfx} FROM {table} WHERE custcd_{sfx}='V1' AND jpcd_{sfx}='P1'"));
        Assert.Equal(0, TestDb.Scalar<int>($"SELECT COUNT(*) FROM {table} WHERE custcd_{sfx}='V1' AND jpcd_{sfx}='P2'"));
        // The row of another customer, C2, is still there after the save.
        Assert.Equal(1, TestDb.Scalar<int>($"SELECT COUNT(*) FROM {table} WHERE custcd_{sfx}='C2'"));
    }

    [Fact]
    public void Dn0070_FirstProductAddedForASupplierKeepsItsPrices()
    {
        var f = Dn0.Open("FRMDN0070");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtCustCd", "V1");
        TestDb.Call(f, "ProSearch");
        // Code, name and prices go straight into the panel, with no product lookup, for a supplier
        // with no WJ070 rows yet.
        Dn0.Set(f, "lblJPCD", "P1"); Dn0.Set(f, "txtJEPUM", "사과"); Dn0.Set(f, "txtBOXGA", "20,000"); Dn0.Set(f, "txtEAGA", "2,000");
        // Focus sits in txtEAGA when CommitProduct runs.
        Dn0.F<TextBox>(f, "txtEAGA").Focus();
        TestDb.Call(f, "CommitProduct");
        TestDb.Call(f, "ProSave");
        // The first row for V1 is saved with the box price 20000.
        Assert.Equal(20000, TestDb.Scalar<int>("SELECT boxga_070 FROM WJ070 WHERE custcd_070='V1' AND jpcd_070='P1'"));
    }

    [Fact]
    public void Dn0070_NextProductsPricesStayOutOfThePreviousProductsRow()
    {
        TestDb.Exec("UPDATE WJ020 SET stop_020 = ''");                  // the product search leaves out a NULL 중단
        var f = Dn0.Open("FRMDN0070");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtCustCd", "V1");
        TestDb.Call(f, "ProSearch");
        // LookupProduct looks up P1 from the text typed in txtJEPUM.
        Dn0.Set(f, "txtJEPUM", "P1"); TestDb.Call(f, "LookupProduct");
        Dn0.Set(f, "txtBOXGA", "11,000"); Dn0.Set(f, "txtEAGA", "1,100");
        Dn0.F<TextBox>(f, "txtEAGA").Focus();
        TestDb.Call(f, "CommitProduct");                                 // the grid's current row stays on P1
        Dn0.Set(f, "txtJEPUM", "P2"); TestDb.Call(f, "LookupProduct");   // focus on 박스가
        Dn0.Set(f, "txtBOXGA", "24,000");
        Dn0.F<TextBox>(f, "txtEAGA").Focus();                           // leaving 박스가 applies the panel
        Dn0.Set(f, "txtEAGA", "4,800");
        TestDb.Call(f, "CommitProduct");
        TestDb.Call(f, "ProSave");
        // P1 must still hold 11000 and 1100 after P2's prices were entered and committed.
        Assert.Equal(11000, TestDb.Scalar<int>("SELECT boxga_070 FROM WJ070 WHERE custcd_070='V1' AND jpcd_070='P1'"));
        Assert.Equal(1100, TestDb.Scalar<int>("SELECT eaga_070 FROM WJ070 WHERE custcd_070='V1' AND jpcd_070='P1'"));
    }

    [Fact]
    public void Dn0070_FractionalPricesKeepTheirCentsWhenTheirRowIsSelectedAndSaved()
    {
        // A stored row with fractional prices, 1440.5 and 144.25.
        TestDb.Exec("INSERT INTO WJ070 (saup_070, custcd_070, jpcd_070, boxga_070, eaga_070) VALUES ('0001', 'V1', 'P1', 1440.5, 144.25)");
        var f = Dn0.Open("FRMDN0070");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtCustCd", "V1");
        TestDb.Call(f, "ProSearch");
        var g = Dn0.F<DataGridView>(f, "dgv");
        g.CurrentCell = g.Rows[0].Cells[2];                             // the row's prices fill the panel
        Dn0.F<TextBox>(f, "txtBOXGA").Focus();
        Dn0.F<TextBox>(f, "txtEAGA").Focus();                           // leaving 박스가 writes the panel back
        TestDb.Call(f, "ProSave");
        // The box price comes back as exactly 1440.5 after the panel is written back and saved.
        Assert.Equal(1440.5m, TestDb.Scalar<decimal>("SELECT boxga_070 FROM WJ070 WHERE custcd_070='V1' AND jpcd_070='P1'"));
        TestDb.Call(f, "CommitProduct");                                 // Enter in 낱개가 saves the row at once
        // The each price keeps 144.25 after the commit saves the row.
        Assert.Equal(144.25m, TestDb.Scalar<decimal>("SELECT eaga_070 FROM WJ070 WHERE custcd_070='V1' AND jpcd_070='P1'"));
    }

    [Fact]
    public void Dn0070_WithoutSaveAndDeleteRights_PricesAreNeitherClearedNorSaved()
    {
        TestDb.Exec("INSERT INTO WJ070 (saup_070, custcd_070, jpcd_070, boxga_070, eaga_070) VALUES ('0001', 'V1', 'P1', 30000, 3000)");
        // The rights come only from this use_key; the row must survive both a clearing commit and
        // btnClearAll.
        var f = MasterScreensTests.OpenAsEmployee("2001", "FRMDN0070", "110011");
        using var boxes = new DN1.BoxAnswerer();                        // questions answered Yes/OK
        Dn0.Set(f, "txtCustCd", "V1");
        TestDb.Call(f, "ProSearch");
        // Both prices are emptied for P1, which already has a saved row.
        Dn0.Set(f, "lblJPCD", "P1"); Dn0.Set(f, "txtJEPUM", "사과"); Dn0.Set(f, "txtBOXGA", ""); Dn0.Set(f, "txtEAGA", "");
        TestDb.Call(f, "CommitProduct");                                 // Enter in 낱개가 with both prices cleared
        // The P1 row is still there after the commit.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ070 WHERE custcd_070='V1' AND jpcd_070='P1'"));
        // PerformClick raises the button's Click event as a user click would; V1 must keep its one
        // row afterwards.
        Dn0.F<Button>(f, "btnClearAll").PerformClick();
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ070 WHERE custcd_070='V1'"));
    }

    [Fact]
    public void Dn0071_FractionalPricesKeepTheirCents_AndClearingAllNeedsTheDeleteRight()
    {
        TestDb.Exec("INSERT INTO WJ071 (saup_071, custcd_071, jpcd_071, boxga_071, eaga_071) VALUES ('0001', 'V1', 'P1', 1440.5, 144.25)");
        // With this use_key the row must keep its cents on save, yet survive btnClearAll.
        var f = MasterScreensTests.OpenAsEmployee("2001", "FRMDN0071", "111011");
        using var boxes = new DN1.BoxAnswerer();                        // questions answered Yes/OK
        Dn0.Set(f, "txtCustCd", "V1");
        TestDb.Call(f, "ProSearch");
        var g = Dn0.F<DataGridView>(f, "dgv");
        g.CurrentCell = g.Rows[0].Cells[2];                             // the row's prices fill the panel
        Dn0.F<TextBox>(f, "txtBOXGA").Focus();
        Dn0.F<TextBox>(f, "txtEAGA").Focus();                           // leaving 박스가 writes the panel back
        TestDb.Call(f, "ProSave");
        // Saved back as 1440.5, not rounded.
        Assert.Equal(1440.5m, TestDb.Scalar<decimal>("SELECT boxga_071 FROM WJ071 WHERE custcd_071='V1' AND jpcd_071='P1'"));
        Dn0.F<Button>(f, "btnClearAll").PerformClick();
        // btnClearAll leaves V1's one row in place.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ071 WHERE custcd_071='V1'"));
    }

    /// <summary>
    /// Both supplier screens run the same flow; only the program id and the table differ.
    /// </summary>
    [Fact] public void Dn0070_SupplierSpecialPricesAreListedAndSaved() => SupplierPrices("FRMDN0070", "WJ070");

    [Fact] public void Dn0071_SupplierProductListIsListedAndSaved() => SupplierPrices("FRMDN0071", "WJ071");
}
