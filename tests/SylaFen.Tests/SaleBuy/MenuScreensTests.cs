/*
 * Smoke-tests the sales, purchase, account book and tax screens listed in Ids. A shared fixture
 * seeds this month's rows and logs in once. Each theory case opens one program from frmMain's
 * menu, fills whichever customer and product boxes the screen has, runs its search and fails on
 * any message naming an error. The screen is closed and disposed after each case, so the main
 * window is the only form the cases share.
 */
namespace SylaFen.Tests.SaleBuy;

/// <summary>One database with this month's rows and one login for the class.</summary>
public sealed class SaleBuyMenu : IDisposable
{
    /// <summary>
    /// The logged-in main window that every case opens its screen from.
    /// </summary>
    public readonly frmMain Main;

    public SaleBuyMenu()
    {
        TestDb.Fresh();
        SaleBuy.SeedRows();
        Main = SaleBuy.Login();
    }

    public void Dispose()
    {
        // Runs once after the whole class and disposes every open form, frmMain included.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }
}

/// <summary>Every screen of the sales, purchase, account book and tax family opens from the menu of the started
/// program, and its 조회 runs on the stand-in database without an error (customer/product conditions filled for the
/// screens that ask for them).</summary>
public class MenuScreensTests : IClassFixture<SaleBuyMenu>
{
    private readonly SaleBuyMenu _menu;
    public MenuScreensTests(SaleBuyMenu menu) => _menu = menu;

    public static IEnumerable<object[]> Ids() => new[]
    {
        "FRMSALE001", "FRMSALE002", "FRMSALE003", "FRMSALE004", "FRMSALE005", "FRMSALE0051", "FRMSALE006", "FRMSALE007",
        "FRMSALE008", "FRMSALE009", "FRMSALE010", "FRMSALE011", "FRMSALE012", "FRMSALE013", "FRMSALE014", "FRMSALE015",
        "FRMSALE016", "FRMSALE017", "FRMSALE018", "FRMSALE019", "FRMSALE020", "FRMSALE021", "FRMSALE022", "FRMSALE023",
        "FRMSALE024", "FRMSALE025", "FRMSALE026", "FRMSALE027", "FRMSALE028", "FRMSALE029", "FRMSALE030", "FRMSALE031",
        "FRMSALE032", "FRMSALE033", "FRMSALE034", "FRMSALE035", "FRMSALE036", "FRMSALE037", "FRMSALE038", "FRMSALE040",
        "FRMSALE042", "FRMBUY001", "FRMBUY002", "FRMBUY003", "FRMBUY004", "FRMBUY005", "FRMBUY006", "FRMBUY007",
        "FRMBUY008", "FRMBUY009", "FRMBUY010", "FRMBUY011", "FRMBUY012", "FRMBUY015", "FRMBUY016", "FRMBUY017",
        "FRMBUY018", "FRMBUY019", "FRMBUY021", "FRMBUY022", "FRMBUY026", "FRMBUY040", "FRMBUY12", "FRMBUY320",
        "FRMBUYE022", "FRMPBS001", "FRMPBS002", "FRMPBS003", "FRMSAIP01", "FRMSAIP02", "FRMSAIP03", "FRMTAXBATCH_03",
        "FRMTAXTRANS_01", "FRMTAXTRANS_02",
    }.Select(id => new object[] { id });

    [Theory]
    [MemberData(nameof(Ids))]
    public void Screen_OpensFromTheMenu_AndItsSearchRuns(string progId)
    {
        var f = SaleBuy.Open(_menu.Main, progId);
        try
        {
            // Purchase screens (FRMBUY, FRMSAIP) take supplier V1 / 농장1, and all other screens
            // take customer C1 / 가게1.
            bool buy = progId.StartsWith("FRMBUY") || progId.StartsWith("FRMSAIP");
            // Box yields null where the screen has no such box, and the pattern then skips the
            // fill.
            if (SaleBuy.Box(f, "txtCustNm") is { } nm) nm.Text = buy ? "농장1" : "가게1";
            if (SaleBuy.Box(f, "txtCustCd") is { } cd) cd.Text = buy ? "V1" : "C1";
            if (SaleBuy.Box(f, "txtJpNm") is { } jn) jn.Text = "사과";
            if (SaleBuy.Box(f, "txtJpCd") is { } jc) jc.Text = "P1";

            var messages = SaleBuy.Search(f);

            // Catches both Korean and English error texts, as well as an exception's text shown in
            // a box.
            Assert.DoesNotContain(messages, m => m.Contains("오류") || m.Contains("error") || m.Contains("Exception"));
        }
        finally { f.Close(); f.Dispose(); }
    }
}
