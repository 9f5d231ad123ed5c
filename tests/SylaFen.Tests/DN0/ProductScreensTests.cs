/*
 * Checks the three product registration screens against the same WJ020 data. The tests cover code
 * numbering, the codes saved for chosen classifications, a special price, unit price A and the
 * duplicate-barcode check. The constructor resets the database and seeds product A0099 with box
 * barcode 8800001, which the numbering and barcode tests build on. Most flows are written once and
 * run for each screen, through SaveNewAndSearch or a Theory over the program ids. Each flow opens
 * the screen by id, drives it through methods called by name, and reads WJ020 or WJ060 back.
 */
namespace SylaFen.Tests.DN0;

/// <summary>The product screens (상품등록 FRMDN0020B, FRMDN0019, FRMDN0020): a new product gets the next code,
/// is saved, and the search by name lists it; the code and barcode rules they share.</summary>
public class ProductScreensTests : IDisposable
{
    /// <summary>
    /// A0099 is the only code, so a new product is numbered A0100, and its barcode is the one the
    /// refusal test reuses.
    /// </summary>
    public ProductScreensTests()
    {
        TestDb.Fresh();
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, cnt_020, stop_020, boxbarcode_020) VALUES ('A0099', '사과', 10, '거래', '8800001')");
    }

    public void Dispose() => Dn0.CloseAll();

    private static void SaveNewAndSearch(string progId)
    {
        var f = Dn0.Open(progId);
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProNew");
        // Only the name is typed, leaving code, short name and count to the save.
        Dn0.Set(f, "txtJPNM", "배추");
        TestDb.Call(f, "ProSave");

        Assert.DoesNotContain(boxes.Texts, t => t.Contains("오류"));
        var row = TestDb.Scalar<string>("SELECT jpnm_020 || '/' || yakname_020 || '/' || CAST(cnt_020 AS INT) FROM WJ020 WHERE jpcd_020='A0100'");
        Assert.Equal("배추/배추/1", row);                 // next code after A0099; short name and box count filled in

        Dn0.Set(f, "txtSearchNm", "배추");
        TestDb.Call(f, "ProSearch");
        // The name search finds only the new product, since 사과 does not match 배추.
        Assert.Equal(new[] { "A0100" }, Dn0.Column(Dn0.F<DataGridView>(f, "dgv"), 0));
    }

    [Fact] public void Dn0020B_NewProductIsNumberedSavedAndFound() => SaveNewAndSearch("FRMDN0020B");

    [Fact] public void Dn0019_NewProductIsNumberedSavedAndFound() => SaveNewAndSearch("FRMDN0019");

    [Fact] public void Dn0020_NewProductIsNumberedSavedAndFound() => SaveNewAndSearch("FRMDN0020");

    [Theory]
    [InlineData("FRMDN0020")]
    [InlineData("FRMDN0020B")]
    [InlineData("FRMDN0019")]
    public void SecondNewProductAndAReopenedOneKeepTheirCodes(string progId)
    {
        // WJ021 holds code 01, WJ022 holds 02 under sort 01, and WJ023 holds 03 under 01/02, so
        // choosing 과일, 사과류 and 부사 in turn yields 01/02/03.
        TestDb.Exec("INSERT INTO WJ021 (saup_021, code_021, name_021) VALUES ('0001','01','과일')");
        TestDb.Exec("INSERT INTO WJ022 (sort_022, code_022, name_022) VALUES ('01','02','사과류')");
        TestDb.Exec("INSERT INTO WJ023 (sort1_023, sort2_023, code_023, name_023) VALUES ('01','02','03','부사')");
        // A gubun 'E' row for cboSuGbNm and a WJ0211 row for cboPNm2.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','E','E1','과세사업')");
        TestDb.Exec("INSERT INTO WJ0211 (code_0211, name_0211) VALUES ('P1','대표1')");
        TestDb.Exec("UPDATE WJ020 SET sort1_020='', sort2_020='', sort3_020='', sugb_020='', lot_020='', sort11_020='', dslot_020=''");   // as the screens save blank codes
        var f = Dn0.Open(progId);
        using var boxes = new MessageBoxCatcher();
        foreach (var nm in new[] { "배추", "무", "사과" })       // two new products, then the seeded 사과 with blank codes
        {
            // A0099 is reopened by code and Enter, while the other two start with ProNew.
            if (nm == "사과") { Dn0.Set(f, "txtJpCd", "A0099"); TestDb.Call(f, "txtJpCd_KeyDown", f, new KeyEventArgs(Keys.Enter)); }
            else { TestDb.Call(f, "ProNew"); Dn0.Set(f, "txtJPNM", nm); }
            // The same five choices are made for each product, so each saved row should carry the
            // same codes.
            foreach (var (cbo, item) in new[] { ("cboDSNM", "과일"), ("cboJSNM", "사과류"), ("cboSSNM", "부사"), ("cboSuGbNm", "과세사업"), ("cboPNm2", "대표1") })
                Dn0.F<ComboBox>(f, cbo).SelectedItem = item;
            TestDb.Call(f, "ProSave");
        }
        // The second new product 무 and the reopened 사과 must both hold 01/02/03/E1/P1.
        foreach (var nm in new[] { "무", "사과" })
            Assert.Equal("01/02/03/E1/P1", TestDb.Scalar<string>("SELECT sort1_020 || '/' || sort2_020 || '/' || sort3_020 || '/' || sugb_020 || '/' || sort11_020 FROM WJ020 WHERE jpnm_020=@nm", new { nm }));
    }

    [Theory]
    [InlineData("FRMDN0020")]
    [InlineData("FRMDN0020B")]
    [InlineData("FRMDN0019")]
    public void SaveWithoutACodeAfterTheCodesGrewLongerGetsTheNextFreeCode(string progId)
    {
        // A9999 and A10000 already exist, so the widest code is six characters long.
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, cnt_020, stop_020) VALUES ('A9999', '배', 1, '거래'), ('A10000', '감', 1, '거래')");
        var f = Dn0.Open(progId);
        using var boxes = new MessageBoxCatcher();
        // An empty code leaves the numbering to the save.
        Dn0.Set(f, "txtJpCd", "");
        Dn0.Set(f, "txtJPNM", "배추");
        TestDb.Call(f, "ProSave");

        // The existing A10000 must not be overwritten by the new product.
        Assert.Equal("감", TestDb.Scalar<string>("SELECT jpnm_020 FROM WJ020 WHERE jpcd_020='A10000'"));
        // The new product takes A10001, one past A10000, rather than A9999 + 1, which is A10000
        // and already taken.
        Assert.Equal("배추", TestDb.Scalar<string>("SELECT jpnm_020 FROM WJ020 WHERE jpcd_020='A10001'"));
    }

    [Theory]
    [InlineData("FRMDN0020")]
    [InlineData("FRMDN0020B")]
    [InlineData("FRMDN0019")]
    public void SaveWithoutACodeWhileTheWidestCodeHasTwoLetters_GetsTheNextCodeNotABlankOne(string progId)
    {
        // AB0001 is wider than A0099 and has a two-letter prefix.
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, cnt_020, stop_020) VALUES ('AB0001', '배', 1, '거래')");
        var f = Dn0.Open(progId);
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtJpCd", "");
        Dn0.Set(f, "txtJPNM", "배추");
        TestDb.Call(f, "ProSave");

        // The prefix AB is kept and the number goes from 0001 to 0002.
        Assert.Equal("AB0002", TestDb.Scalar<string>("SELECT jpcd_020 FROM WJ020 WHERE jpnm_020='배추'"));
    }

    [Theory]
    [InlineData("FRMDN0020")]
    [InlineData("FRMDN0019")]
    public void ANewSpecialPriceKeepsItsBoxPrice(string progId)
    {
        var f = Dn0.Open(progId);
        Dn0.Set(f, "txtJpCd", "A0099");
        // A grid row for customer C1, with box and each prices written with separators.
        Dn0.F<DataGridView>(f, "dgvSalePrice").Rows.Add("C1", "가게1", "30,000", "3,000");
        // The click handler runs with the form as sender while YesAnswerer answers yes to any
        // question.
        using (new SylaFen.Tests.Car.YesAnswerer()) TestDb.Call(f, "btnDangaSave_Click", f, EventArgs.Empty);

        // The box price is stored as 30000 for C1 and A0099.
        Assert.Equal(30000, TestDb.Scalar<int>("SELECT boxga_060 FROM WJ060 WHERE custcd_060='C1' AND jpcd_060='A0099'"));
    }

    [Fact]
    public void Dn0020_NewProductAfterOneOfAnUnlistedClassGetsNoClass()
    {
        // A0099 gets class '99', for which this test has no WJ021 row.
        TestDb.Exec("UPDATE WJ020 SET sort1_020='99' WHERE jpcd_020='A0099'");
        var f = Dn0.Open("FRMDN0020");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtJpCd", "A0099");
        // Loading A0099 fills the screen with that unlisted class before 입력.
        TestDb.Call(f, "txtJpCd_KeyDown", f, new KeyEventArgs(Keys.Enter));
        TestDb.Call(f, "ProNew");
        Dn0.Set(f, "txtJPNM", "배추");
        TestDb.Call(f, "ProSave");
        // The new product is saved with an empty sort1_020, not '99'.
        Assert.Equal("", TestDb.Scalar<string>("SELECT sort1_020 FROM WJ020 WHERE jpnm_020='배추'"));
    }

    [Fact]
    public void Dn0020B_UnitPriceAIsSavedAsShown()
    {
        var f = Dn0.Open("FRMDN0020B");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProNew");
        Dn0.Set(f, "txtJPNM", "배추"); Dn0.Set(f, "txtEAGAa", "700");
        // EaGa_LostFocus is called with txtEAGAa as sender, as when focus leaves that box.
        TestDb.Call(f, "EaGa_LostFocus", Dn0.F<TextBox>(f, "txtEAGAa"), EventArgs.Empty);
        TestDb.Call(f, "ProSave");
        // eagaa_020 holds 700, the value that was shown.
        Assert.Equal(700, TestDb.Scalar<int>("SELECT eagaa_020 FROM WJ020 WHERE jpnm_020='배추'"));
    }

    [Fact]
    public void Dn0020B_BarcodeOfAnotherProductIsRefused()
    {
        var f = Dn0.Open("FRMDN0020B");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProNew");
        // A new code, A0200, with the box barcode that A0099 holds from the constructor.
        Dn0.Set(f, "txtJpCd", "A0200"); Dn0.Set(f, "txtJPNM", "배"); Dn0.Set(f, "txtBoxBar", "8800001");
        TestDb.Call(f, "ProSave");
        TestDb.Until(() => boxes.Texts.Count > 0, 2000);

        // The refusal names the barcode and the product that holds it, and A0200 is not saved.
        Assert.Contains(boxes.Texts, t => t.Contains("박스바코드 [8800001]가 상품코드 [A0099]에 등록되어 있습니다."));
        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020='A0200'"));
    }
}
