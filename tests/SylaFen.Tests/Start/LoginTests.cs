using Dapper;

namespace SylaFen.Tests.Start;

/// <summary>The start chain as a user runs it: frmLogin on the seeded login database, then frmMain's menu tree.</summary>
public class LoginTests : IDisposable
{
    public LoginTests() => TestDb.Fresh();

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    /// <summary>Types the four boxes and presses 시작; returns the message boxes shown and the main window if one opened.</summary>
    internal static (List<string> messages, frmMain? main) Login(string empCd, string pwd, string saupCd = "0001")
    {
        var login = new frmLogin();
        login.Show();
        TestDb.Field<TextBox>(login, "txtCustId").Text = "SYLAFEN";
        TestDb.Field<TextBox>(login, "txtSaupCd").Text = saupCd;
        TestDb.Field<TextBox>(login, "txtEmpCd").Text = empCd;
        TestDb.Field<TextBox>(login, "txtPwd").Text = pwd;
        using var boxes = new MessageBoxCatcher();
        TestDb.UseUiContext();
        TestDb.Field<Button>(login, "btnLogin").PerformClick();
        TestDb.Until(() => Application.OpenForms.OfType<frmMain>().Any() || boxes.Texts.Count > 0);
        TestDb.Until(() => TestDb.Field<Button>(login, "btnLogin").Enabled, 3000);
        return (boxes.Texts, Application.OpenForms.OfType<frmMain>().FirstOrDefault());
    }

    private static List<TreeNode> ProgramNodes(frmMain main)
    {
        var tv = TestDb.Field<TreeView>(main, "tvMenu");
        return tv.Nodes.Cast<TreeNode>().Where(n => (n.Tag as string) != "FAV_ROOT")
            .SelectMany(g => g.Nodes.Cast<TreeNode>()).SelectMany(u => u.Nodes.Cast<TreeNode>()).ToList();
    }

    [Fact]
    public void RightPassword_OpensMainWindowWithWholeMenuForAdministrator()
    {
        var (messages, main) = Login("QUATAFEN", "admin");

        Assert.Empty(messages);
        Assert.NotNull(main);
        Assert.Equal("SylaFen", AppGlobals.MainDbDatabase);          // main DB found through LOG000
        Assert.Equal("QUATAFEN", AppGlobals.EmpCd);
        Assert.True(TestDb.Until(() => ProgramNodes(main!).Count > 0));
        int seeded = TestDb.Scalar<int>("SELECT COUNT(*) FROM MENU020 WHERE menuyn='Y'");
        Assert.Equal(seeded, ProgramNodes(main!).Count);
        Assert.Contains(ProgramNodes(main!), n => (string)n.Tag == "A FRMDN0000" && n.Text == "회사정보");
    }

    [Fact]
    public void WrongPasswordAndUnknownEmployee_EachGiveTheirMessage()
    {
        var (wrong, main1) = Login("QUATAFEN", "nope");
        Assert.Null(main1);
        Assert.Contains(wrong, t => t.Contains("비밀번호가 맞지 않습니다."));

        var (unknown, main2) = Login("9999", "admin");
        Assert.Null(main2);
        Assert.Contains(unknown, t => t.Contains("등록되지 않은 사원번호입니다."));
    }

    [Fact]
    public void PasswordInAnotherCase_IsRefused()
    {
        var (messages, main) = Login("QUATAFEN", "ADMIN");

        Assert.Null(main);
        Assert.Contains(messages, t => t.Contains("비밀번호가 맞지 않습니다."));
    }

    [Fact]
    public void EmployeeSeesOnlyTheProgramsGrantedInMenu021()
    {
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0001', '2001', '홍길동', 'pw')");
        TestDb.Exec(@"INSERT INTO MENU021 (saupgb, empcd, funcgb, unitgb, progid)
                      SELECT '0001', '2001', funcgb, unitgb, progid FROM MENU020 WHERE progid IN ('FRMDN0000', 'FRMSALE001')");

        var (messages, main) = Login("2001", "pw");

        Assert.Empty(messages);
        Assert.NotNull(main);
        TestDb.Until(() => ProgramNodes(main!).Count > 0);
        Assert.Equal(new[] { "A FRMDN0000", "C FRMSALE001" }, ProgramNodes(main!).Select(n => (string)n.Tag).OrderBy(t => t));
    }

    [Fact]
    public void EmployeeWithoutAnyRight_IsRefused()
    {
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0001', '2002', '김철수', 'pw')");

        var (messages, main) = Login("2002", "pw");

        Assert.Null(main);
        Assert.Contains(messages, t => t.Contains("프로그램 권한이 없습니다."));
    }

    [Fact]
    public void SettingsFromTheMenu_RunsItsDialogAndLeavesNoTab()
    {
        var (_, main) = Login("QUATAFEN", "admin");
        using var close = new System.Windows.Forms.Timer { Interval = 50 };
        close.Tick += (_, _) => Application.OpenForms.OfType<frmSettings>().FirstOrDefault()?.Close();
        close.Start();

        main!.OpenMenuForm("FRMDN0001", "환경설정");

        Assert.DoesNotContain(TestDb.Field<ToolStrip>(main, "tsOpenTabs").Items.Cast<ToolStripItem>(), b => (b.Tag as string) == "FRMDN0001");
    }

    [Fact]
    public void MenuOpensEachScreenOnce_AndNotADisabledOne()
    {
        TestDb.Exec("UPDATE MENU020 SET menuyn='N', prodyn='N' WHERE progid='FRMDN0018'");
        var (_, main) = Login("QUATAFEN", "admin");

        main!.OpenMenuForm("FRMDN0011", "부서사업장정보");
        main.OpenMenuForm("frmdn0011 ", "부서사업장정보");
        main.OpenMenuForm("FRMDN0018", "상품정보(박스가)");
        TestDb.Until(() => false, 300);

        var child = Assert.Single(main.MdiChildren);
        Assert.IsType<frmPlaceholder>(child);
        Assert.Equal("FRMDN0011", child.Tag);
    }
}
