namespace SylaFen.Tests.Start;

/// <summary>What the seeded administrator can do after logging in to the business place the seed gives him:
/// the GAM screens read the head-office entry, 상품등록 links a supplier registered in 거래처등록, a car slip saves.</summary>
public class SeededLoginTests : IDisposable
{
    public SeededLoginTests() => TestDb.Fresh();

    public void Dispose()
    {
        // ToList copies the open forms first, because disposing a form removes it from
        // Application.OpenForms while the loop is reading it.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    /// <summary>
    /// The business place code is read from SEP010, so the login follows whatever the seed assigns
    /// to the administrator.
    /// </summary>
    private static frmMain Login() => LoginTests.Login("QUATAFEN", "admin", TestDb.Scalar<string>("SELECT saupgb FROM SEP010 WHERE empcd='QUATAFEN'")).main!;

    private static Form Open(frmMain main, string progId)
    {
        using var boxes = new MessageBoxCatcher();
        main.OpenMenuForm(progId, progId);
        // The condition never holds, so this runs for the whole 500 ms, giving the form time to
        // load.
        TestDb.Until(() => false, 500);
        Assert.Empty(boxes.Texts);
        // Forms are found by the program id in their Tag; Single fails if the menu opened none or
        // more than one.
        return main.MdiChildren.Single(c => (c.Tag as string) == progId);
    }

    private static T Get<T>(Form f, string name) => Car.CarReportTests.Get<T>(f, name);

    private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    [Fact]
    public void GamScreen_OpensAndShowsTheHeadOfficesSalesToTheBranch()
    {
        string today = DateTime.Today.ToString("yyyyMMdd");
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, cnt_020) VALUES ('P1','사과',10)");
        TestDb.Exec("INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, cnt_120, boxqty_120, eaqty_120, hap_120, gubun_120) VALUES ('0000',@D,'09026',1,1,'P1',10,1,2,1200,'매출')", new { D = today });
        var f = Open(Login(), "FRMGAM005");
        using (new MessageBoxCatcher()) { Get<ToolStripButton>(f, "btnSearch").PerformClick(); TestDb.Until(() => false, 300); }
        var rows = All(f).OfType<DataGridView>().Single(g => g.Name == "_DataGridView1").Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue)));
        // 12 is the total quantity: 1 box of 10 plus 2 loose units.
        Assert.Contains(rows, r => r.Contains("|09026|실라펜 지점|1|1|P1|사과|") && r.Contains("|12|"));
    }

    [Fact]
    public void ProductRegistration_LinksASupplierRegisteredInCustomerRegistration()
    {
        var main = Login();
        var c = Open(main, "FRMDN0030");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(c, "ProNew");
        Get<Control>(c, "txtCustCd").Text = "20001"; Get<Control>(c, "txtSangho").Text = "새농장";
        foreach (var (n, v) in new[] { ("cboCustGb", "매입처"), ("cboGubun", "직판"), ("cboVat", "과세"), ("cboBuseNm", "영업"), ("cboSaNm", "김"), ("cboCenterNm", "본") })
            Get<Control>(c, n).Text = v;
        TestDb.Call(c, "ProSave");

        var p = Open(main, "FRMDN0020");
        TestDb.Call(p, "ProNew");
        Get<Control>(p, "txtJPNM").Text = "배추";
        Get<Control>(p, "txtCust").Text = "새농장";
        // Enter on the supplier name looks it up, so ProSave stores the code 20001 and not just
        // the name.
        TestDb.Call(p, "txtCust_KeyDown", p, new KeyEventArgs(Keys.Enter));
        TestDb.Call(p, "ProSave");

        Assert.DoesNotContain(boxes.Texts, t => t.Contains("찾을 수 없습니다") || t.Contains("오류"));
        Assert.Equal("20001", TestDb.Scalar<string>("SELECT custcd_020 FROM WJ020 WHERE jpnm_020='배추'"));
        DateTime.ParseExact(TestDb.Scalar<string>("SELECT sys_insert FROM WJ020"), "yyyy-MM-dd HH:mm:ss", null);   // CAST(GETDATE() AS datetime) is no longer 2026
    }

    [Fact]
    public void CarSlip_SavesInTheAdministratorsCarBusinessPlace()
    {
        var main = Login();
        Assert.Equal("실라펜 차량", AppGlobals.CarSaupNm);
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030) VALUES (@S,'K1','차량가게1','매출처')", new { S = AppGlobals.CarSaupCD });
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, cnt_020) VALUES ('P1','사과',10)");
        var f = Open(main, "FRMCAR1200");
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "15";
        Get<Control>(f, "txtCustCd").Text = "K1";
        // The row repeats the 1 box of 10 plus 2 units, giving 12. The 1,200 total splits into
        // 1,091 supply and 109 VAT.
        Get<DataGridView>(f, "dgv").Rows.Add("P1", "사과", "10kg", "BOX", "매출", "10", "1", "2", "12", "100", "1,091", "109", "1,200", "과세", "", "1,000");

        using (var answers = new Car.YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            TestDb.Until(() => false, 300);
            Assert.DoesNotContain(answers.Texts, t => t.Contains("중상사업자") || t.Contains("오류"));
        }
        Assert.Equal(12m, TestDb.Scalar<decimal>("SELECT totqty_120 FROM CAR120 WHERE saup_120=@S AND custcd_120='K1'", new { S = AppGlobals.CarSaupCD }));
    }
}
