namespace SylaFen.Tests.Misc;

/// <summary>Notices: 공지사항등록 (FRMAS0201) writes a notice for chosen employees; 공지사항 (FRMAS0021) shows the
/// signed-in employee's unread notices, opens by itself after login while one is unread, and marks them read.</summary>
public class NoticeTests : IDisposable
{
    public NoticeTests()
    {
        TestDb.Fresh();
        // Two employees of the same department, so the checklist has one row to tick and one to
        // leave out.
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050, buse_050) VALUES ('0001','QUATAFEN','관리자','B1'), ('0001','S2','김영업','B1')");
    }

    public void Dispose() => MiscUi.CloseAll();

    [Fact]
    public void SavedNotice_ReachesOnlyTheCheckedEmployee_UntilRead()
    {
        var main = MiscUi.Login();
        var reg = MiscUi.Open(main, "FRMAS0201");
        MiscUi.Get<TextBox>(reg, "txtTitle").Text = "재고조사 안내";
        MiscUi.Get<TextBox>(reg, "txtTip").Text = "금요일 오후";
        MiscUi.Get<DateTimePicker>(reg, "dtpStart").Value = DateTime.Today.AddDays(-1);
        MiscUi.Get<DateTimePicker>(reg, "dtpEnd").Value = DateTime.Today.AddDays(3);
        var emp = MiscUi.Get<DataGridView>(reg, "dgvEmp");
        // Column 0 is the tick box and column 1 the employee code; only QUATAFEN is ticked.
        foreach (DataGridViewRow r in emp.Rows) r.Cells[0].Value = (string)r.Cells[1].Value == "QUATAFEN";

        Assert.Contains(MiscUi.Click(reg, "btnSave"), t => t.Contains("저장이 되었습니다."));

        Assert.Equal("재고조사 안내", MiscUi.Rows(MiscUi.Get<DataGridView>(reg, "dgvList")).Single()[4]);
        Assert.True(frmAS0021.HasNotice());
        // HasNotice reads AppGlobals.EmpCd. S2 was not ticked, so nothing is waiting for S2. The
        // code is set back before the screen opens.
        AppGlobals.EmpCd = "S2";
        Assert.False(frmAS0021.HasNotice());
        AppGlobals.EmpCd = "QUATAFEN";

        var view = MiscUi.Open(main, "FRMAS0021");
        Assert.Equal("재고조사 안내", MiscUi.Get<TextBox>(view, "txtTitle").Text);
        // Column 5 stays empty while the notice is unread.
        Assert.Equal("", MiscUi.Rows(MiscUi.Get<DataGridView>(view, "dgvList")).Single()[5]);
        MiscUi.Click(view, "btnCheck");
        // Marking as read stores today's date as yyyy-MM-dd and sets chk to 1, after which nothing
        // remains unread.
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), TestDb.Scalar<string>("SELECT chkymd_0201 FROM AS0201 WHERE sacd_0201='QUATAFEN' AND chk_0201=1"));
        Assert.False(frmAS0021.HasNotice());
    }

    [Fact]
    public void ATickStillInTheGridsEdit_IsSavedWithTheNotice()
    {
        var main = MiscUi.Login();
        var reg = MiscUi.Open(main, "FRMAS0201");
        MiscUi.Get<TextBox>(reg, "txtTitle").Text = "재고조사 안내";
        var emp = MiscUi.Get<DataGridView>(reg, "dgvEmp");
        var cell = emp.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "S2").Cells[0];
        emp.CurrentCell = cell;
        emp.BeginEdit(false);
        ((IDataGridViewEditingCell)cell).EditingCellFormattedValue = true;   // ticked, the cell still being edited
        // The cell is marked dirty but the edit is not committed. Save has to commit it, or
        // gongchk would stay 0.
        emp.NotifyCurrentCellDirty(true);

        Assert.Contains(MiscUi.Click(reg, "btnSave"), t => t.Contains("저장이 되었습니다."));

        Assert.Equal(1, TestDb.Scalar<int>("SELECT gongchk_0201 FROM AS0201 WHERE sacd_0201='S2'"));
    }

    [Fact]
    public void UnreadNoticeInItsPeriod_OpensAfterLogin_OutOfPeriodDoesNot()
    {
        string d(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
        // Notice 1 ended two days ago. Notice 2 starts and ends today, so the period's end day
        // must count as inside it.
        TestDb.Exec("INSERT INTO AS020 (saup_020, seq_020, gubun_020, stymd_020, edymd_020, title_020, tip_020) VALUES ('0001',1,'전체',@a,@b,'지난 공지',''), ('0001',2,'전체',@c,@e,'오늘 공지','')",
            new { a = d(-9), b = d(-2), c = d(0), e = d(0) });
        TestDb.Exec("INSERT INTO AS0201 (saup_0201, seq_0201, sacd_0201, gongchk_0201, chk_0201) VALUES ('0001',1,'QUATAFEN',1,0)");
        // An unread notice whose period is over does not count.
        Assert.False(frmAS0021.HasNotice());
        TestDb.Exec("INSERT INTO AS0201 (saup_0201, seq_0201, sacd_0201, gongchk_0201, chk_0201) VALUES ('0001',2,'QUATAFEN',1,0)");

        var main = MiscUi.Login();

        // The notice screen opens by itself some time after login, so poll for it.
        Assert.True(TestDb.Until(() => main.MdiChildren.OfType<frmAS0021>().Any()));
        var view = main.MdiChildren.OfType<frmAS0021>().Single();
        TestDb.Until(() => MiscUi.Get<DataGridView>(view, "dgvList").Rows.Count > 0);
        Assert.Equal(new[] { "오늘 공지" }, MiscUi.Rows(MiscUi.Get<DataGridView>(view, "dgvList")).Select(r => r[4]));
    }
}
