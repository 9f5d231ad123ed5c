using System.Globalization;

namespace SylaFen.Tests.DN1;

/// <summary>Set-up screens of the part: opening stock (frmDN3100), per-employee program rights (frmDN940),
/// web-order closing days (frmDN971).</summary>
public class SetupTests : Dn1Test
{
    [Fact]
    public void OpeningStock_ListsTheCentresOpeningQuantitiesOfTheMonth()
    {
        // The ...00 date is the month's opening row. The April row and the centre 02 row are there
        // only to be filtered out, so just P1 and P2 of March, centre 01, should show.
        TestDb.Exec(@"INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, eaibgo_310) VALUES
            ('0001','20240300','01','P1',30), ('0001','20240300','01','P2',0), ('0001','20240400','01','P1',99), ('0001','20240300','02','P1',7)");
        var f = Open<frmDN3100>();
        Set(f, "txtYY", "2024"); Set(f, "txtMM", "03");
        Pick(f, "cboCenter", "01");
        // Press returns the texts of the message boxes it raised; a search that succeeds raises
        // none.
        Assert.Empty(Press(f, "btnSearch"));

        // A zero opening quantity is still listed, and the rows come in product-name order, not
        // code order.
        Assert.Equal(new[] { "P2/0", "P1/30" }, Rows(Get<DataGridView>(f, "dgv")).Select(r => r[0] + "/" + r[4]));   // by name: 배, 사과
    }

    [Fact]
    public void ProgramRights_ListTheEmployeesProgramsAndSaveTheTickedRights()
    {
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050) VALUES ('0001','2001','홍길동')");
        // Rights are copied from MENU020, so only these two programs are the employee's and get
        // listed.
        TestDb.Exec(@"INSERT INTO MENU021 (saupgb, empcd, funcgb, unitgb, progid, use_key)
                      SELECT '0001', '2001', funcgb, unitgb, progid, '111111' FROM MENU020 WHERE progid IN ('FRMDN1200', 'FRMDN970')");
        // Only FRMDN970 has a saved rights row, with search and 마감 ticked; FRMDN1200 has none and
        // must show unticked.
        TestDb.Exec("INSERT INTO WJ940 (saup_940, sacd_940, pgid_940, save_940, search_940, delete_940, excel_940, prn_940, reprn_940, resave_940, magam_940) VALUES ('0001','2001','FRMDN970',0,1,0,0,0,0,0,1)");
        var f = Open<frmDN940>();
        Get<ComboBox>(f, "cboSaCd").SelectedItem = "2001";
        Press(f, "btnSearch");
        var g = Get<DataGridView>(f, "dgv");
        // Column 3 is the search right and column 9 the 마감 right.
        Assert.Equal(new[] { "FRMDN1200/False/False", "FRMDN970/True/True" }, Rows(g).Select(r => r[0] + "/" + r[3] + "/" + r[9]));

        g.Rows[0].Cells[2].Value = true;                                     // 저장 right for the sales entry
        Press(f, "btnSave");

        Assert.Equal(1, TestDb.Scalar<int>("SELECT save_940 FROM WJ940 WHERE sacd_940='2001' AND pgid_940='FRMDN1200'"));
        // The row that was not edited keeps its 마감 right through the save.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT magam_940 FROM WJ940 WHERE sacd_940='2001' AND pgid_940='FRMDN970'"));
    }

    [Fact]
    public void WebOrderClosing_ShowsTheMonthByTheRulesAndSavesADaysMemo()
    {
        TestDb.Exec("INSERT INTO FO500 (saup_500, cuttm_500, maxday_500, nodelwd_500) VALUES ('0001',2300,7,'1000000')");   // no delivery on Sundays
        TestDb.Exec("INSERT INTO FO501 (saup_501, delivymd_501, nodel_501, memo_501) VALUES ('0001','20270305',0,'설 연휴 전')");
        var f = Open<frmDN971>();
        Set(f, "txtYY", "2027"); Set(f, "txtMM", "03");
        Assert.Empty(Press(f, "btnSearch"));
        var g = Get<DataGridView>(f, "dgv");

        // One row per day of March, so row index is day minus one.
        Assert.Equal(31, g.Rows.Count);
        Assert.Equal("설 연휴 전", g.Rows[4].Cells[8].Value);
        // Column 3 is the no-delivery tick, set here by the Sunday flag of nodelwd_500.
        Assert.Equal(true, g.Rows[6].Cells[3].Value);                    // 2027-03-07 is a Sunday
        Assert.Equal(false, g.Rows[7].Cells[3].Value);

        g.Rows[9].Cells[8].Value = "재고조사";
        Press(f, "btnSave");

        Assert.Equal("재고조사", TestDb.Scalar<string>("SELECT memo_501 FROM FO501 WHERE delivymd_501='20270310'"));
        // Saving a memo on one day leaves the other day's memo as it was.
        Assert.Equal("설 연휴 전", TestDb.Scalar<string>("SELECT memo_501 FROM FO501 WHERE delivymd_501='20270305'"));
    }
}
