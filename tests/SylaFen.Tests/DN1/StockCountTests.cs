/*
 * Exercises the stock count screens against two count lines of slip 1 at centre 01, seeded before
 * each test. Searched opens a screen, fills the date, centre and slip number, and presses 조회, so
 * each test starts from a loaded grid. The tests then press save, delete, confirm or the slip
 * picker and check both the grid and the WJ180/WJ190 rows. Timers answer the modal dialogs a press
 * opens, since the press does not return while such a dialog is open.
 */
namespace SylaFen.Tests.DN1;

/// <summary>Stock counts (frmDN1800, frmDN1801 and their TT variants): a count slip of WJ180 searched by day, centre
/// and slip number (or picked from the day's slips), saved from the grid with the difference worked out; lines marked
/// 삭제 are dropped.</summary>
public class StockCountTests : Dn1Test
{
    public StockCountTests()
    {
        // P1 holds 2 boxes and 3 each on book and 2 boxes and 1 each counted, with a difference of
        // 2 each. P2 holds 4 each on book and counted, so its difference is zero.
        TestDb.Exec(@"INSERT INTO WJ180 (saup_180, ymd_180, center_180, junno_180, seq_180, jpcd_180, hunbox_180, hunea_180, silsabox_180, silsaea_180, bubox_180, buea_180, memo_180) VALUES
            ('0001','20240315','01',1,1,'P1',2,3,2,1,0,2,''),
            ('0001','20240315','01',1,2,'P2',0,4,0,4,0,0,'창고')");
    }

    private static Form Searched<T>(string yy, string dd) where T : Form, new()
    {
        var f = Open<T>();
        // The month box's name is taken from the year box's name: txtYY gives txtMM, and txtEdYY
        // gives txtEdMM.
        SetDate(f, yy, yy.Replace("YY", "MM"), dd, "20240315");
        Pick(f, "cboCenterCd", "01");
        Set(f, "cboJunNo", "1");
        // A search that shows any message box fails here, so every caller starts from a slip that
        // loaded without a message.
        Assert.Empty(Press(f, "btnSearch"));
        return f;
    }

    [Fact]
    public void CountSlip_SearchedThenSavedWithoutTheLineMarkedDeleted()
    {
        var f = Searched<frmDN1800>("txtYY", "txtDD");
        var g = Get<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1", "P2" }, Rows(g).Select(r => r[1]));
        // Traced for P1: book of 2 boxes and 3 each makes 23, counted 2 boxes and 1 each makes 21,
        // and 23 − 21 = 2 matches the seeded buea_180.
        Assert.Equal(new[] { "0", "23", "0", "21", "0", "2" }, Rows(g)[0].Skip(6).Take(6));   // book, counted, difference; boxes of 10 shown as each
        g.Rows[1].Cells[0].Value = "삭제";

        Press(f, "btnSave");

        // Only P1 survives the save, and its difference keeps the 2 each worked out in the grid.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ180 WHERE junno_180=1"));
        Assert.Equal(2m, TestDb.Scalar<decimal>("SELECT buea_180 FROM WJ180 WHERE jpcd_180='P1'"));
        Assert.Single(Rows(g));
    }

    [Fact]
    public void ClosedDay_RefusesTheProductDeleteAndTheMonthsConfirm()
    {
        // Marks the slip's day closed, which both presses below must refuse.
        TestDb.Exec("INSERT INTO WJ970 (ymd_970, magam_970) VALUES ('20240315', 1)");
        AppGlobals.EmpCd = "2001";                              // an employee without the closing right
        var f = Searched<frmDN1800>("txtYY", "txtDD");
        Set(f, "lblJpCd", "P1"); Set(f, "txtJpNm", "사과");
        using var yes = new System.Windows.Forms.Timer { Interval = 50 };   // answers the delete question
        // Sets Yes on the modal delete question, so the press can return and its refusal message
        // can be caught.
        yes.Tick += (_, _) => Application.OpenForms.Cast<Form>().Where(d => d.Modal && d.GetType().Name == "DeleteConfirmForm").ToList().ForEach(d => d.DialogResult = DialogResult.Yes);
        yes.Start();

        Assert.Contains(Press(f, "btnDelJp"), t => t.Contains("정산마감 되었습니다"));
        // Confirm works on the whole month, so a later day of the same month is refused too.
        Set(f, "txtDD", "20");                                  // another day of the month
        Assert.Contains(Press(f, "btnConfirm"), t => t.Contains("정산마감 되었습니다"));
        // Nothing was deleted from the day's count, and the refused confirm wrote nothing to
        // WJ190.
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ180 WHERE ymd_180='20240315'"));
        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ190"));
    }

    [Fact]
    public void OtherCountScreens_ShowTheSameSlip()
    {
        // The 1801 screens search by their end-date boxes, so Searched is given txtEdYY and
        // txtEdDD for them.
        Assert.Equal(2, Rows(Get<DataGridView>(Searched<frmDN1801>("txtEdYY", "txtEdDD"), "dgv")).Count);
        Assert.Equal(2, Rows(Get<DataGridView>(Searched<frmDNTT1800>("txtYY", "txtDD"), "dgv")).Count);
        Assert.Equal(2, Rows(Get<DataGridView>(Searched<frmDNTT1801>("txtEdYY", "txtEdDD"), "dgv")).Count);
    }

    [Fact]
    public void CountScreens_ChangingTheCentre_DropTheOtherCentresRows()
    {
        // Adds centre 02 so the centre combo can offer it.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','M','02','둘째센터')");
        foreach (var f in new[] { Searched<frmDN1801>("txtEdYY", "txtEdDD"), Searched<frmDNTT1800>("txtYY", "txtDD"), Searched<frmDNTT1801>("txtEdYY", "txtEdDD") })
        {
            Pick(f, "cboCenterCd", "02");
            Assert.Empty(Rows(Get<DataGridView>(f, "dgv")));                      // centre 02 has no slip that day
        }
    }

    [Fact]
    public void CountSlipPicker_ListsTheDaysSlipsAndLoadsThePickedOne()
    {
        // Slip 2 of the same day and centre, holding only P2: 9 each on book, 8 counted.
        TestDb.Exec("INSERT INTO WJ180 (saup_180, ymd_180, center_180, junno_180, seq_180, jpcd_180, hunbox_180, hunea_180, silsabox_180, silsaea_180) VALUES ('0001','20240315','01',2,1,'P2',0,9,0,8)");
        var f = Open<frmDN1800>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        var listed = new List<string>();
        using var pick = new System.Windows.Forms.Timer { Interval = 50 };
        pick.Tick += (_, _) =>
        {
            // The timer fires while the btnSilsaJun press is still waiting on the picker. It stops
            // itself once the picker is visible, so the rows are read and a slip is picked only
            // once.
            var popup = Application.OpenForms.OfType<frmSearchSilSa>().FirstOrDefault(p => p.Visible);
            if (popup == null) return;
            pick.Stop();
            var g = Get<DataGridView>(popup, "dgv");
            // Each row's Tag carries the centre, slip number and count, recorded as
            // centre/slip/count.
            listed.AddRange(g.Rows.Cast<DataGridViewRow>().Select(r => $"{Get<object>(r.Tag, "CenterCd")}/{Get<object>(r.Tag, "Junno")}/{Get<object>(r.Tag, "Cnt"):0}"));
            g.ClearSelection();
            g.Rows[1].Selected = true;
            // Picks the second listed slip the way a user's choice would.
            TestDb.Call(popup, "SelectCurrentRow");
        };
        pick.Start();

        Press(f, "btnSilsaJun");

        // Slip 1 counts 1 + 4 = 5 each, without the 2 boxes of P1; slip 2 counts 8.
        Assert.Equal(new[] { "01/1/5", "01/2/8" }, listed);                        // counted each per slip
        Assert.Equal("2", Get<ComboBox>(f, "cboJunNo").Text);
        // Picking replaces the grid with slip 2, so only P2 is listed.
        Assert.Equal(new[] { "P2" }, Rows(Get<DataGridView>(f, "dgv")).Select(r => r[1]));
    }
}
