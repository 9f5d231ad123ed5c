/*
 * Checks the MISC list and report screens against a database refilled with MiscData's day for each
 * test. The theory logs in as admin and opens each screen through frmMain's menu, optionally
 * adding a row dated on that day first. It then presses the first visible 조회 tool and looks for
 * the expected row among the named grid's formatted rows. The facts cover what a single search
 * cannot: a combo choice kept between openings, an employee login that narrows the customers, and
 * a date range that spans two months.
 */
namespace SylaFen.Tests.Misc;

/// <summary>The list and report screens of part MISC, each opened from the menu with its default conditions
/// (today, this month/quarter, all customers) on the day's rows of <see cref="MiscData"/>; 조회 is pressed and
/// the screen's grid must show the row the day's data gives (cells as the grid formats them). A screen that shares its
/// code with a sibling (frmSEG006 : frmSEG005, frmSEG010 : frmSEG009, frmSEG015 : frmSEG012, frmPRO005 : frmPRO004)
/// reads its own rows: a case may insert a row of the day (@D) that only its own screen's service reads.</summary>
public class ReportScreenTests : IDisposable
{
    /// <summary>
    /// Each test gets a fresh database with the day's rows, so a row inserted by one case never
    /// reaches another.
    /// </summary>
    public ReportScreenTests()
    {
        TestDb.Fresh();
        MiscData.InsertDay();
    }

    /// <summary>
    /// Disposes every open form, the main window included, so no screen is left behind for the next
    /// test.
    /// </summary>
    public void Dispose() => MiscUi.CloseAll();

    /// <summary>
    /// Walks the control tree depth first, yielding each control before its children. This lets
    /// grids and tool strips nested in panels, tabs or splitters be found.
    /// </summary>
    private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    [Theory]
    [InlineData("FRMJPLIST", "_DataGridView1", "P1|사과|10kg|BOX|10|과세||8800000000011")]            // 상품
    [InlineData("FRMJPLIST01", "_DataGridView1", "P1|사과|10kg|BOX|10|10,000|1,000|11,000|1,100")]     // 상품현황
    [InlineData("FRMJPLIST02", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|11,000|2,200")]         // 상품단가
    [InlineData("FRMJPLIST03", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|거래")]                 // 상품조회
    [InlineData("FRMJPLIST031", "_DataGridView1", "P1|사과|10kg|BOX|10|1,000|1,100")]                  // 상품단가1
    [InlineData("FRMJPLIST04", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|11,000|2,200")]         // 상품단가2
    [InlineData("FRMJPLIST05", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|11,000|2,200")]         // 상품단가3
    [InlineData("FRMJPLIST06", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|11,000|2,200")]         // 상품단가4
    [InlineData("FRMJPLIST07", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|11,000|2,200")]         // 상품단가5
    [InlineData("FRMJPLIST08", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|11,000|2,200")]         // 상품단가6
    [InlineData("FRMJPLIST10", "_DataGridView1", "P2|배|5kg|BOX|5|10,000|2,000|11,000|2,200")]         // 상품단가8
    [InlineData("FRMJPBAR", "_DataGridView1", "P2|배|5kg|BOX|5|면세||8800000000028")]                  // 상품바코드
    [InlineData("FRMCUST01", "_DataGridView1", "V1|농장1|이농부|||1018100002")]                        // 거래처
    [InlineData("FRMGA0020", "_DataGridView3", "P1|사과|||10kg|BOX|10")]                               // 상품종합조회
    [InlineData("FRMGA007", "_DataGridView1", "C1|가게1|P1|사과|10kg|BOX|1||10|10,000|1,000")]         // 단품매출원장
    [InlineData("FRMPRO002", "_DataGridView1", "[합계]||||||||20,000|1,000|21,000")]                   // 매출처이익현황
    [InlineData("FRMPRO003", "_DataGridView1", "|C1|가게1|P1|사과|10kg|BOX|1|0|10|10,000|1,000")]      // 일자별이익원장 (박스가 10,000)
    [InlineData("FRMPRO004", "_DataGridView1", "P1|사과|10kg|BOX|1|0|10|10,000|1,000|11,000|8,000|3,000")] // 상품이익집계표
    [InlineData("FRMPRO005", "_DataGridView2", "21,000|1,000|22,000|16,000|6,000|27.27", "INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, jpcd_120, eaqty_120, amt_120, vat_120, hap_120, ibhap_120, gubun_120) VALUES ('0001',@D,'C9','P2',1,1000,0,1000,500,'매출')")] // 매입처별이익현황
    [InlineData("FRMSEG001", "_DataGridView1", "C1|가게1|")]                                           // 세금계산서작성
    [InlineData("FRMSEG003", "_DataGridView1", "C1|가게1|김가게|1018100001|10,000|1,000|11,000")]      // 세금계산서 월현황
    [InlineData("FRMSEG005", "_DataGridView1", "C1|가게1|김가게|1018100001|공급가|")]                  // 세금계산서 분기집계
    [InlineData("FRMSEG006", "_DataGridView1", "C1|가게1|김가게|1018100001|공급가|0|0|5,000|5,000", "INSERT INTO WJ240 (saup_240, ymd_240, custcd1_240, custcd2_240, amt_240, vat_240, hap_240) VALUES ('0001',@D,'0001','C1',5000,0,5000)")] // 계산서 분기집계
    [InlineData("FRMSEG008", "_DataGridView1", "V1|농장1|이농부|1018100002|")]                         // 매입계산서 분기집계
    [InlineData("FRMSEG009", "_DataGridView1", "V1|농장1|이농부|1018100002|7,000|700|7,700", "INSERT INTO WJ230 (saup_230, ymd_230, custcd1_230, custcd2_230, amt_230, vat_230, hap_230) VALUES ('0001',@D,'V1','0001',7000,700,7700)")] // 매입세금계산서 월현황
    [InlineData("FRMSEG010", "_DataGridView1", "V1|농장1|이농부|1018100002|16,000|1,600|17,600")]      // 매입계산서 월현황
    [InlineData("FRMSEG012", "_DataGridView1", "V1|농장1|과세|0|0|17,600|17,600")] // 분기과세면세매입현황: pg_WJ324_recovery sums MiscData's purchase
    [InlineData("FRMSEG015", "_DataGridView1", "V1|농장1|과세|")]                                      // 매입 분기 과세/면세
    [InlineData("FRMSEG017", "_DataGridView1", "V1|농장1|이농부|1018100002||매입|17,600||17,600")]     // 매입계산서집계
    [InlineData("FRMSEG018", "_DataGridView1", "C1|가게1|김가게|1018100001||매출|11,000|10,000|21,000")] // 매출계산서집계
    [InlineData("FRMGA003", "_DataGridView3", "20,000|1,000|21,000||21,000|5,000")]                    // 매출처 일자별 원장
    [InlineData("FRMGA005", "_DataGridView1", "C1|가게1|1|1|P1|사과|10kg|BOX|1||10")]                  // 매출명세
    [InlineData("FRMBUSE01", "_DataGridView1", "B1|영업1부|0|21,000|0|21,000|5,000|0|16,000")]         // 부서별매출집계
    [InlineData("MENUSEP010", "_DataGridView1", "QUATAFEN|관리자|관리자|admin")]                       // 사원관리
    public void Search_ShowsTheDaysRows(string progId, string grid, string expected, string insert = "")
    {
        // The insert runs before login, so the screen's first search already sees it. The empty
        // default skips it.
        if (insert.Length > 0) TestDb.Exec(insert, new { D = MiscData.Today });
        var main = MiscUi.Login();
        var f = MiscUi.Open(main, progId);
        // Available leaves out tools hidden on this screen, so a hidden 조회 item is never the one
        // pressed.
        var search = All(f).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Text.Contains("조회") && i.Available);
        using (var boxes = new MessageBoxCatcher())
        {
            search.PerformClick();
            // A condition that never holds makes the wait run its full length, giving the search
            // time to fill the grid and show any box.
            TestDb.Until(() => false, 300);
            // A box with 오류 or 없습니다 means the search failed or found nothing, and either fails the
            // case.
            Assert.DoesNotContain(boxes.Texts, t => t.Contains("오류") || t.Contains("없습니다"));
        }
        var g = All(f).OfType<DataGridView>().Single(x => x.Name == grid);
        // The match is a substring of the joined row. So the expected text may begin or end
        // mid-row, as FRMPRO003's leading empty cell and FRMPRO002's [합계] row show.
        Assert.Contains(MiscUi.Rows(g), r => string.Join("|", r).Contains(expected));
    }

    /// <summary>상품단가5: the price grade chosen in a combo is saved on closing and chosen again when the screen opens.</summary>
    [Fact]
    public void PriceList5_ReopenedScreen_KeepsTheChosenGrade()
    {
        var main = MiscUi.Login();
        var f = MiscUi.Open(main, "FRMJPLIST07");
        MiscUi.Get<ComboBox>(f, "cboDan1").SelectedItem = "H";
        // Close, not Dispose, so the screen's closing code runs and can store the chosen grade.
        f.Close();
        try
        {
            // A second opening must read the stored grade back into cboDan1.
            var g = MiscUi.Open(main, "FRMJPLIST07");
            Assert.Equal("H", MiscUi.Get<ComboBox>(g, "cboDan1").Text);
        }
        finally { Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST07", false); }
    }

    [Fact]
    public void EmployeeLedger_ShowsOnlyTheSignedInEmployeesCustomers()
    {
        // Sets up employee 2001 with a password and a menu right to FRMSAWON002 only. It also adds
        // customer C2, assigned to 2001 through sacd_030, and a 3,300 sale for C2 on the day.
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0001','2001','홍길동','pw')");
        TestDb.Exec("INSERT INTO MENU021 (saupgb, empcd, funcgb, unitgb, progid) SELECT '0001','2001', funcgb, unitgb, progid FROM MENU020 WHERE progid='FRMSAWON002'");
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, buse_030, sacd_030, stop_030) VALUES ('0001','C2','가게2','매출처','B1','2001','거래')");
        TestDb.Exec("INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slamt_320, slvat_320, slhap_320, slcash_320) VALUES ('0001','C2',@D,3000,300,3300,0)", new { D = MiscData.Today });
        // Signing in as 2001 rather than admin is what narrows the ledger.
        var (_, main) = Start.LoginTests.Login("2001", "pw");
        var f = MiscUi.Open(main!, "FRMSAWON002");
        var search = All(f).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Text.Contains("조회") && i.Available);
        using (new MessageBoxCatcher()) { search.PerformClick(); TestDb.Until(() => false, 300); }

        var rows = MiscUi.Rows(All(f).OfType<DataGridView>().Single(x => x.Name == "_DataGridView1"));
        // C2's row carries its 3,300 total, while MiscData's customer C1 must not appear.
        Assert.Contains(rows, r => r[0] == "C2" && r.Contains("3,300"));
        Assert.DoesNotContain(rows, r => r[0] == "C1");
    }

    [Fact]
    public void TeamProfit_CountsASaleInTheEndMonth()
    {
        // Names team B1 as 1팀 under code kind N; the grid's first two cells show that code and
        // name.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','N','B1','1팀')");
        // The sale falls in month 04, after the range's start month and before its end day.
        TestDb.Exec("INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slhap_320) VALUES ('0001','C1','20240405',7000)");
        var f = MiscUi.Open(MiscUi.Login(), "FRMTEAM02");
        foreach (var (box, v) in new[] { ("txtStYY", "2024"), ("txtStMM", "03"), ("txtStDD", "05"), ("txtEdYY", "2024"), ("txtEdMM", "04"), ("txtEdDD", "10") })
            MiscUi.Get<TextBox>(f, box).Text = v;
        // The start and end boxes set above span two months.
        MiscUi.Click(f, "btnSearch");

        var row = MiscUi.Rows(MiscUi.Get<DataGridView>(f, "dgv")).Single();
        // One row: team code and name, an empty cell, then the 7,000 sale from month 04.
        Assert.Equal(new[] { "B1", "1팀", "", "7,000" }, row.Take(4));
    }
}
