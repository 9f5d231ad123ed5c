/*
 * Checks the day closing screen. Pressing 마감 for 2024-03-05 must write a closed WJ970 row and
 * refresh the grid to that month's days. Pressing 해제 must set the same row back to 0 without
 * adding a row.
 */
namespace SylaFen.Tests.DN1;

/// <summary>Day closing (frmDN970): closing a day writes WJ970 and the month search shows it closed.</summary>
public class ClosingTests : Dn1Test
{
    [Fact]
    public void CloseDay_ThenReopen_MonthSearchShowsTheState()
    {
        // The seeded 2nd shows that existing closings are listed. The April row must be left out
        // by the month filter.
        TestDb.Exec("INSERT INTO WJ970 (ymd_970, magam_970, sys_update) VALUES ('20240302', 1, '2024-03-02 10:00:00'), ('20240401', 1, '')");
        var f = Open<frmDN970>();
        Set(f, "txtSTYY", "2024"); Set(f, "txtSTMM", "03"); Set(f, "txtSTDD", "05");

        var msgs = Press(f, "btnMagam");

        Assert.Contains(msgs, t => t.Contains("정상적으로 마감 되었습니다."));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT magam_970 FROM WJ970 WHERE ymd_970='20240305'"));
        var rows = Rows(Get<DataGridView>(f, "dgv"));
        Assert.Equal(new[] { "2024-03-02", "2024-03-05" }, rows.Select(r => r[0]));   // the month only
        Assert.All(rows, r => Assert.Equal("마감", r[1]));

        Press(f, "btnUnmagam");

        Assert.Equal(0, TestDb.Scalar<int>("SELECT magam_970 FROM WJ970 WHERE ymd_970='20240305'"));
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ970 WHERE ymd_970 LIKE '202403%'"));  // updated, not added
        Assert.Equal("", Rows(Get<DataGridView>(f, "dgv"))[1][1]);
    }
}
