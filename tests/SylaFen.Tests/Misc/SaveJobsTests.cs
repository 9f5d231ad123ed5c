using SylaFen.Stubs.Juso;

namespace SylaFen.Tests.Misc;

/// <summary>The MISC screens that write: code table (FRMJACODE), voucher rights (MENUSEP020), work classes (MENUSCC010),
/// users (MENUSEP010), menu rights (MENUZBD021), the password change that frmLogin opens (frmSetPass), and the
/// address search popup (frmSearchJuSo) on the local stand-in.</summary>
public class SaveJobsTests : IDisposable
{
    public SaveJobsTests() => TestDb.Fresh();

    public void Dispose() => MiscUi.CloseAll();

    [Fact]
    public void CodeTable_SavesACodeOfTheGroup_AndRefusesOneWithoutCode()
    {
        var f = MiscUi.Open(MiscUi.Login(), "FRMJACODE");
        MiscUi.Get<TextBox>(f, "txtGubun").Text = "p";
        MiscUi.Get<TextBox>(f, "txtName").Text = "영업2부";
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("코드가 입력되지 않았습니다."));

        MiscUi.Get<TextBox>(f, "txtCode").Text = "B2";
        MiscUi.Click(f, "btnSave");

        Assert.Equal("영업2부", TestDb.Scalar<string>("SELECT name_010 FROM WJ010 WHERE saup_010='0001' AND gubun_010='P' AND code_010='B2'"));
        Assert.Contains(MiscUi.Rows(MiscUi.Get<DataGridView>(f, "dgvList")), r => r[0] == "B2" && r[1] == "영업2부");
    }

    [Fact]
    public void VoucherRights_ListTheSitesEmployees_AndSaveTheTickedRights()
    {
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0000','2001','홍길동','pw')");     // the seeded administrator's site
        TestDb.Exec("INSERT INTO SEP020 (saup_020, sacd_020, magam_020, junsave_020, junprt_020, outsave_020, outprt_020) VALUES ('0000','2001',0,0,0,0,0), ('0000','QUATAFEN',1,1,1,1,1)");
        var f = MiscUi.Open(MiscUi.Login(), "MENUSEP020");
        MiscUi.Click(f, "btnSearch");
        var g = MiscUi.Get<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "QUATAFEN", "2001" }, MiscUi.Rows(g).Select(r => r[0]).OrderByDescending(x => x));

        var hong = g.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "2001");
        hong.Cells[2].Value = true;                                   // 마감
        hong.Cells[4].Value = true;                                   // 전표출력
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("저장 완료."));

        Assert.Equal(101, TestDb.Scalar<int>("SELECT magam_020 * 100 + junsave_020 * 10 + junprt_020 FROM SEP020 WHERE sacd_020='2001'"));
    }

    [Fact]
    public void VoucherRights_ListAnEmployeeWithoutTheSitesRow_AndShowTheSavedRightTicked()
    {
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0000','2002','김철수','pw'), ('0009','2002','김철수','pw')");
        TestDb.Exec("INSERT INTO SEP020 (saup_020, sacd_020, magam_020) VALUES ('0009','2002',0)");      // his rights at the other site only
        var f = MiscUi.Open(MiscUi.Login(), "MENUSEP020");
        var g = MiscUi.Get<DataGridView>(f, "dgv");
        g.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "2002").Cells[2].Value = true;   // 마감
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("저장 완료."));

        Assert.Contains(MiscUi.Rows(g), r => r[0] == "2002" && r[2] == "True");
        Assert.Equal(1, TestDb.Scalar<int>("SELECT magam_020 FROM SEP020 WHERE saup_020='0000' AND sacd_020='2002'"));
        Assert.Equal(0, TestDb.Scalar<int>("SELECT magam_020 FROM SEP020 WHERE saup_020='0009'"));
    }

    [Fact]
    public void Users_NewRowWithAnEmployeeNumberInTheGrid_IsWarnedAndKeepsThatEmployee()
    {
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0000','2001','홍길동','pw')");
        var f = MiscUi.Open(MiscUi.Login(), "MENUSEP010");
        MiscUi.Click(f, "btnNew");
        MiscUi.Get<DataGridView>(f, "dgv").EditingControl.Text = "2001";
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("중복 입력되었습니다."));

        Assert.Equal("홍길동", TestDb.Scalar<string>("SELECT empnm FROM SEP010 WHERE empcd='2001'"));
    }

    [Fact]
    public void MenuRights_SavedAfterSwitchingTheEmployee_AreNotWrittenFromTheSearchedOnesGrid()
    {
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0001','2001','홍길동','pw'), ('0001','2002','김철수','pw')");
        TestDb.Exec("INSERT INTO MENU021 (saupgb, empcd, funcgb, unitgb, progid, use_key) SELECT '0001','2001', funcgb, unitgb, progid, '111111' FROM MENU020 WHERE progid='FRMJACODE'");
        var f = MiscUi.Open(MiscUi.Login(), "MENUZBD021");
        var emp = MiscUi.Get<ComboBox>(f, "cboSano");
        emp.SelectedIndex = emp.FindString("2001");
        MiscUi.Click(f, "btnSearch");
        emp.SelectedIndex = emp.FindString("2002");
        MiscUi.Click(f, "btnSave");

        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM MENU021 WHERE empcd='2002'"));
    }

    [Fact]
    public void WorkClasses_SaveANameStillInTheCellsEdit()
    {
        var f = MiscUi.Open(MiscUi.Login(), "MENUSCC010");
        var g = MiscUi.Get<DataGridView>(f, "sh1");
        g.CurrentCell = g.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "FUNCGB").Cells[1];
        g.BeginEdit(true);
        g.EditingControl.Text = "메뉴분류";                           // typed, the cell still being edited

        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("저장 완료."));

        Assert.Equal("메뉴분류", TestDb.Scalar<string>("SELECT ccdnm FROM menu010 WHERE ccode1='00' AND ccode2='FUNCGB'"));
    }

    [Fact]
    public void PasswordChange_NeedsTheCurrentPassword_ThenWritesTheNewOne()
    {
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050, pass_050) VALUES ('0001','QUATAFEN','관리자','admin')");
        var f = new frmSetPass(false);
        f.Show();
        MiscUi.Get<TextBox>(f, "txtOldPwd").Text = "wrong";
        MiscUi.Get<TextBox>(f, "txtNewPwd").Text = "new1";
        MiscUi.Get<TextBox>(f, "txtNewPwd2").Text = "new1";
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("현재 비밀번호가 맞지 않습니다."));
        Assert.Equal("admin", TestDb.Scalar<string>("SELECT password FROM SEP010 WHERE empcd='QUATAFEN'"));

        MiscUi.Get<TextBox>(f, "txtOldPwd").Text = "admin";
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("비밀번호가 변경되었습니다."));
        Assert.Equal("new1", TestDb.Scalar<string>("SELECT password FROM SEP010 WHERE empcd='QUATAFEN'"));
        Assert.Equal("new1", TestDb.Scalar<string>("SELECT pass_050 FROM WJ050 WHERE sacd_050='QUATAFEN'"));
    }

    [Fact]
    public void AddressSearch_ListsTheStandInsAddresses_AndHandsBackTheChosenOne()
    {
        int port = new Random().Next(20000, 40000);
        using var server = new JusoStubServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "juso.txt"));
        server.Start();
        Environment.SetEnvironmentVariable("SYLAFEN_JUSO_URL", server.ApiUrl);
        try
        {
            var f = new frmSearchJuSo();
            f.Show();
            MiscUi.Get<TextBox>(f, "txtSearch").Text = "종로 세종대로";
            MiscUi.Get<Button>(f, "btnSearch").PerformClick();
            var g = MiscUi.Get<DataGridView>(f, "dgv");
            Assert.True(TestDb.Until(() => g.Rows.Count > 0));
            Assert.Equal(new[] { "03154", "서울특별시 종로구 세종대로 209 (세종로)" }, MiscUi.Rows(g).Single().Take(2));

            MiscUi.Call(f, "dgv_CellDoubleClick", g, new DataGridViewCellEventArgs(1, 0));
            Assert.Equal("03154", AppGlobals.PopAddrZip);
            Assert.Equal(DialogResult.OK, f.DialogResult);
        }
        finally { Environment.SetEnvironmentVariable("SYLAFEN_JUSO_URL", null); }
    }
}
