/*
 * Checks the summary figures read by the quarter, balance and code-change screens. Each test
 * writes its source rows straight into the slip, receipt or summary tables. It then runs one
 * screen that saves, rebuilds, closes or renames, and reads a second screen or the tables
 * themselves. Every asserted figure can be traced as a sum of the rows inserted.
 */
namespace SylaFen.Tests.DN1;

/// <summary>The database's tax summaries and month-closing moves: what the entry screens save reaches the
/// summary tables (WJ325, WJ320's day-00 rows) that the quarter and balance screens read.</summary>
public class TaxSummaryTests : Dn1Test
{
    [Fact]
    public void SlipAndReceiptSaved_QuarterScreenShowsTaxableExemptCardAndBank()
    {
        TestDb.Exec(@"INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, danwi_120, cnt_120, eaqty_120, sleaga_120, amt_120, vat_120, hap_120, vatgb_120, gubun_120, center_120, buse_120) VALUES
            ('0001','20240315','C1',1,1,'P1','BOX',10,12,100,1091,109,1200,'과세','매출','01','10'),
            ('0001','20240315','C1',1,2,'P2','BOX',5,3,500,1500,0,1500,'면세','매출','01','10')");
        var f = Open<frmDN1200>();
        SetDate(f, "txtYY", "txtMM", "txtDD", "20240315");
        Set(f, "txtCustCd", "C1");
        Set(f, "cboJunNo", "1");
        Press(f, "btnSearch");
        Set(f, "txtCard", "300"); Set(f, "txtBank", "500");
        // Calls the discount box's Enter handler by reflection, as pressing Enter there would, so
        // the card 300 and bank 500 typed above are saved. BoxAnswerer answers the message boxes
        // this raises.
        using (new BoxAnswerer()) TestDb.Call(f, "txtHal_KeyDown", Get<TextBox>(f, "txtHal"), new KeyEventArgs(Keys.Return));

        var s = Open<frmSEG011>();
        Set(s, "txtYY", "2024"); Set(s, "txtMM", "03");
        Press(s, "btnSearch");

        var rows = Rows(Get<DataGridView>(s, "dgv"));                 // 과세, 면세, 매출합, 카드, 은행, 수금합
        Assert.Equal("C1", rows[0][0]);
        // 1,091 + 109 = 1,200 taxable and 1,500 exempt make 2,700 in sales; 300 card + 500 bank
        // make 800 collected.
        Assert.Equal(new[] { "1,200", "1,500", "2,700", "300", "500", "800" }, rows.Take(6).Select(r => r[5]));
    }

    [Fact]
    public void QuarterSalesScreen_RebuildsItsThreeMonthsBeforeItReads()
    {
        // No summary rows are inserted, and the taxable line falls in the quarter's middle month.
        // The screen opened for month 03 can show it only by rebuilding the quarter's months
        // itself.
        TestDb.Exec("INSERT INTO WJ120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, hap_120, vatgb_120) VALUES ('0001','20240210','C1',1,1,'P1',1200,'과세'), ('0001','20240315','C1',1,1,'P2',1500,'면세')");
        TestDb.Exec("INSERT INTO WJ140 (saup_140, ymd_140, custcd_140, junno_140, cash_140, card_140, bank_140, halin_140) VALUES ('0001','20240210','C1',1,0,300,0,0)");
        var f = Open<frmSEG016>();
        Set(f, "txtYY", "2024"); Set(f, "txtMM", "03");
        Press(f, "btnSearch");

        var row = Rows(Get<DataGridView>(f, "dgv"))[0];                // … 과세합, 면세합, 매출합, 카드합, 통장합, 수금합
        // The bank total shows blank because no bank amount was entered, so the 300 card alone
        // makes the 300 collected.
        Assert.Equal(new[] { "C1", "1,200", "1,500", "2,700", "300", "", "300" }, row.Take(1).Concat(row.Skip(14)));
    }

    [Fact]
    public void MonthClosing_CarriesTheSuppliersBalanceIntoNextMonthsOpening()
    {
        TestDb.Exec("UPDATE WJ030 SET stop_030='거래'");
        TestDb.Exec("INSERT INTO WJ110 (saup_110, ymd_110, custcd_110, junno_110, seq_110, jpcd_110, amt_110, vat_110, hap_110, vatgb_110, gubun_110) VALUES ('0001','20240315','B1',1,1,'P1',2273,227,2500,'과세','매입')");
        TestDb.Exec("INSERT INTO WJ130 (saup_130, ymd_130, custcd_130, junno_130, cash_130, card_130, bank_130, halin_130) VALUES ('0001','20240320','B1',1,0,0,2000,0)");
        var b = Open<frmBUY320>();
        Set(b, "txtYY", "2024"); Set(b, "txtMM", "03");
        Press(b, "btnSearch");
        int r = Rows(Get<DataGridView>(b, "dgv")).FindIndex(x => x[0] == "B1");
        Get<DataGridView>(b, "dgv").Rows[r].Cells[2].Value = "4000";    // 월기초미지급 of March
        Press(b, "btnSave");

        var m = Open<frmMAGAM>();
        Set(m, "txtYY", "2024"); Set(m, "txtMM", "03");
        // chkStock is cleared before the run, so the month is closed without its stock option.
        Get<CheckBox>(m, "chkStock").Checked = false;
        Assert.Contains(Press(m, "btnRun"), t => t.Contains("월마감 완료"));

        Set(b, "txtMM", "04");
        Press(b, "btnSearch");
        // The next month opens at 4,000 owed + 2,500 bought − 2,000 paid by bank = 4,500.
        Assert.Contains(Rows(Get<DataGridView>(b, "dgv")), x => x.Take(3).SequenceEqual(new[] { "B1", "도매상", "4,500" }));
    }

    [Fact]
    public void CodeChange_MovesTheSummaryRowsToTheNewCodes()
    {
        TestDb.Exec("INSERT INTO WJ325 (saup_325, ymd_325, custcd_325, slvat_325) VALUES ('0001','20240315','C1',1500)");
        TestDb.Exec("INSERT INTO WJ350 (saup_350, ymd_350, custcd_350, amt_350) VALUES ('0001','20240315','C1',1500)");
        TestDb.Exec("INSERT INTO WJ310 (saup_310, ymd_310, center_310, jpcd_310, eaibgo_310) VALUES ('0001','20240300','01','P1',7)");
        var f = Open<frmAS0001>();
        var g = Get<DataGridView>(f, "dgv");
        // Each grid row pairs an old code with its new one. C1 becomes C9 here, and P1 becomes P9
        // under the item option below.
        g.Rows.Add("C1", "C9", "가게1", "", "");
        TestDb.Call(f, "UpdateButtonState");
        Assert.Contains(Press(f, "btnChangeCust"), t => t.Contains("정상적으로 완료"));
        Get<RadioButton>(f, "rdoItem").Checked = true;
        g.Rows.Add("P1", "P9", "사과", "", "");
        TestDb.Call(f, "UpdateButtonState");
        Assert.Contains(Press(f, "btnChangeItem"), t => t.Contains("정상적으로 완료"));

        // Reads all three summary tables in one query, so the single result holds the new customer
        // code twice and the new item code once.
        Assert.Equal("C9 C9 P9", TestDb.Scalar<string>("SELECT (SELECT custcd_350 FROM WJ350) || ' ' || (SELECT custcd_325 FROM WJ325) || ' ' || (SELECT jpcd_310 FROM WJ310)"));
    }
}
