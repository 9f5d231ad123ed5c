/*
 * Drives the DN0 code-table screens on a fresh database and checks both the saved table rows and
 * each screen's grid. Each test opens a screen through Dn0.Open, which logs in and goes through
 * the menu. It then types into controls found by field name and calls the private ProSave by
 * reflection through TestDb.Call. Any message box is caught, and an empty list of texts is
 * required after a plain save. The constructor resets the database before every test, and Dispose
 * closes every open form.
 */
namespace SylaFen.Tests.DN0;

/// <summary>The code-table screens: 관리분류 (WJ009), 관리항목 (WJ010), 대/중/소분류 (WJ021-023), 포스그룹 (WJ0211).
/// Each saves what is typed and its list shows the saved row.</summary>
public class CodeScreensTests : IDisposable
{
    public CodeScreensTests() => TestDb.Fresh();
    public void Dispose() => Dn0.CloseAll();

    [Fact]
    public void Dn0009_SaveAddsTheKindAndTheListShowsIt_SaveAgainRenames()
    {
        var f = Dn0.Open("FRMDN0009");
        using var boxes = new MessageBoxCatcher();
        // The first save types the code in lower case and the second in upper case. The asserts
        // require a single ZZ row named 판매지역, so the second save must rename that row rather than
        // add another.
        Dn0.Set(f, "txtCode", "zz"); Dn0.Set(f, "txtName", "지역");
        TestDb.Call(f, "ProSave");
        Dn0.Set(f, "txtCode", "ZZ"); Dn0.Set(f, "txtName", "판매지역");
        TestDb.Call(f, "ProSave");

        Assert.Empty(boxes.Texts);
        Assert.Equal("판매지역", TestDb.Scalar<string>("SELECT name_009 FROM WJ009 WHERE code_009='ZZ'"));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ009 WHERE code_009='ZZ'"));
        Assert.Contains("ZZ", Dn0.Column(Dn0.F<DataGridView>(f, "dgv"), 0));
    }

    [Fact]
    public void Dn0010_ItemsAreSavedAndListedUnderTheChosenKind()
    {
        // Two seeded items, one under saup 0001 kind O and one under saup 0002 kind A. The list
        // assert then checks that 0002's row 09 stays out, even though its kind A is the one
        // chosen.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','O','01','정기'), ('0002','A','09','남의것')");
        var f = Dn0.Open("FRMDN0010");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProSearchWJ009");                 // first kind of the seeded groups (A) is chosen
        Dn0.Set(f, "txtItemCode", "A1"); Dn0.Set(f, "txtItemName", "1층");
        TestDb.Call(f, "ProSave");

        Assert.Empty(boxes.Texts);
        Assert.Equal("1층", TestDb.Scalar<string>("SELECT name_010 FROM WJ010 WHERE saup_010='0001' AND gubun_010='A' AND code_010='A1'"));
        Assert.Equal(new[] { "A1" }, Dn0.Column(Dn0.F<DataGridView>(f, "dgvList"), 0));   // not 0002's row
    }

    [Fact]
    public void Dn0021To0023_SortCodesNestUnderTheirParents()
    {
        var f21 = Dn0.Open("FRMDN0021");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f21, "txtCode", "01"); Dn0.Set(f21, "txtName", "과일");
        TestDb.Call(f21, "ProSave");
        Assert.Equal(new[] { "01" }, Dn0.Column(Dn0.F<DataGridView>(f21, "dgv"), 0));
        // Closing all forms between screens lets the next Open find the newly opened screen by its
        // tag. Each screen then loads the parent codes the previous screen saved.
        Dn0.CloseAll();

        var f22 = Dn0.Open("FRMDN0022");                   // 대분류 01 is chosen on the left
        Assert.Equal(new[] { "01" }, Dn0.Column(Dn0.F<DataGridView>(f22, "dgvLeft"), 0));
        Dn0.Set(f22, "txtMidCd", "01"); Dn0.Set(f22, "txtMidNm", "사과류");
        TestDb.Call(f22, "ProSave");
        Assert.Equal(new[] { "01" }, Dn0.Column(Dn0.F<DataGridView>(f22, "dgvRight"), 0));
        Dn0.CloseAll();

        var f23 = Dn0.Open("FRMDN0023");
        // No parent is picked on FRMDN0023. The WJ023 assert expects sort1 01 and sort2 01, the
        // only 대분류 and 중분류 saved above.
        Dn0.Set(f23, "txtSmCd", "001"); Dn0.Set(f23, "txtSmNm", "부사");
        TestDb.Call(f23, "ProSave");

        Assert.Empty(boxes.Texts);
        Assert.Equal("사과류", TestDb.Scalar<string>("SELECT name_022 FROM WJ022 WHERE saup_022='0001' AND sort_022='01' AND code_022='01'"));
        Assert.Equal("부사", TestDb.Scalar<string>("SELECT name_023 FROM WJ023 WHERE sort1_023='01' AND sort2_023='01' AND code_023='001'"));
    }

    [Fact]
    public void Dn0211_PosGroupIsSavedAndListed()
    {
        var f = Dn0.Open("FRMDN0211");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtCode", "G1"); Dn0.Set(f, "txtName", "음료");
        TestDb.Call(f, "ProSave");

        Assert.Empty(boxes.Texts);
        Assert.Equal("음료", TestDb.Scalar<string>("SELECT name_0211 FROM WJ0211 WHERE saup_0211='0001' AND code_0211='G1'"));
        Assert.Equal(new[] { "G1" }, Dn0.Column(Dn0.F<DataGridView>(f, "_dgv"), 1));   // No, code, name
    }
}
