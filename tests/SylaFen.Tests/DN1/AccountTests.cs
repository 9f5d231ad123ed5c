/*
 * Tests the money book screens on top of Dn1Test's seed, adding banks 국민 and 신한 (kind K), account
 * 51 운반비 (kind G) and manager 10 영업1팀 (kind D). Each test inserts WJ200 rows, opens a screen, sets
 * dates through its year, month and day boxes, presses search, and reads the grid as formatted
 * text. A ymd_200 ending in 00, such as 20240300, is the month's opening balance row. The ledger
 * and summary fold that row into the carried balance.
 */
namespace SylaFen.Tests.DN1;

/// <summary>Expense and account books (frmDN2000, frmDN2011, frmDN2012, frmDN2013): opening balances saved per bank for
/// the month, the expense book of a period, the per-account summary and the account ledger, both carrying the balance
/// from the month's start.</summary>
public class AccountTests : Dn1Test
{
    public AccountTests()
    {
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','K','1','국민'), ('0001','K','2','신한'), ('0001','G','51','운반비'), ('0001','D','10','영업1팀')");
    }

    [Fact]
    public void OpeningBalances_ListTheBanksAndSaveTheMonthsBalance()
    {
        // Only 신한 has an opening row, so 국민 lists an empty amount.
        TestDb.Exec("INSERT INTO WJ200 (saup_200, ymd_200, bankno_200, ibgum_200, chulgum_200) VALUES ('0001','20240300','신한',700,0)");
        var f = Open<frmDN2000>();
        Set(f, "txtYY", "2024"); Set(f, "txtMM", "03");
        Press(f, "btnSearch");
        var g = Get<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "1/국민/", "2/신한/700" }, Rows(g).Select(r => r[0] + "/" + r[1] + "/" + r[2]));

        // The amounts are typed with commas and must be saved as numbers. 신한's existing row is
        // updated, so the table keeps two rows.
        g.Rows[0].Cells[2].Value = "1,500";
        g.Rows[1].Cells[2].Value = "800";
        Press(f, "btnSave");

        Assert.Equal(1500m, TestDb.Scalar<decimal>("SELECT ibgum_200 FROM WJ200 WHERE ymd_200='20240300' AND bankno_200='국민'"));
        Assert.Equal(800m, TestDb.Scalar<decimal>("SELECT ibgum_200 FROM WJ200 WHERE ymd_200='20240300' AND bankno_200='신한'"));   // updated, not added
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ200"));
    }

    [Fact]
    public void AccountLedger_CarriesTheBalanceFromTheMonthStartAndTotalsThePeriod()
    {
        // Before the 6th: opening 1,000 plus 500 in on the 5th. In the period: only the 10th's 200
        // out. The 20th falls after the end date.
        TestDb.Exec(@"INSERT INTO WJ200 (saup_200, ymd_200, bankno_200, code_200, manager_200, ibgum_200, chulgum_200) VALUES
            ('0001','20240300','국민','','',1000,0),
            ('0001','20240305','국민','51','10',500,0),
            ('0001','20240310','국민','51','10',0,200),
            ('0001','20240320','국민','51','10',0,50)");
        var f = Open<frmDN2013>();
        SetDate(f, "txtSTYY", "txtSTMM", "txtSTDD", "20240306");
        SetDate(f, "txtEDYY", "txtEDMM", "txtEDDD", "20240315");

        Assert.Empty(Press(f, "btnSearch"));

        var rows = Rows(Get<DataGridView>(f, "dgv"));
        Assert.Equal(new[] { "기초", "1,500", "1,500" }, new[] { rows[0][0], rows[0][4], rows[0][6] });   // 1,000 + 500 before the 6th
        // The balance after the 10th is 1,500 - 200 = 1,300. Manager 10 and account 51 are shown
        // by their WJ010 names.
        Assert.Equal(new[] { "2024-03-10", "영업1팀", "운반비", "200", "1,300" }, new[] { rows[1][0], rows[1][2], rows[1][3], rows[1][5], rows[1][6] });
        Assert.Equal(new[] { "합계", "", "200", "-200" }, rows[2].Skip(3).Take(4));                  // the period only
    }

    [Fact]
    public void ExpenseBook_ListsThePeriodsSlipsAndTotalsThem()
    {
        // The April row lies outside the period and must not count. The two March rows give 500 in
        // and 200 out.
        TestDb.Exec(@"INSERT INTO WJ200 (saup_200, ymd_200, bankno_200, code_200, manager_200, ibgum_200, chulgum_200, memo_200) VALUES
            ('0001','20240310','국민','51','10',0,200,'택배'),
            ('0001','20240305','국민','51','10',500,0,''),
            ('0001','20240401','국민','51','10',0,999,'')");
        var f = Open<frmDN2011>();
        SetDate(f, "txtSTYY", "txtSTMM", "txtSTDD", "20240301");
        SetDate(f, "txtEDYY", "txtEDMM", "txtEDDD", "20240331");

        Assert.Empty(Press(f, "btnSearch"));

        Assert.Equal(2, Rows(Get<DataGridView>(f, "dgv")).Count);
        Assert.Equal("500", Get<TextBox>(f, "txtIbHap").Text);
        Assert.Equal("200", Get<TextBox>(f, "txtChulHap").Text);
    }

    [Fact]
    public void AccountSummary_SumsEachAccountAndCarriesTheBalanceBeforeThePeriod()
    {
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','G','52','식대')");
        // Before the 5th: 1,000 - 100 = 900. In the period, account 51 has 50 in and 200 out, and
        // account 52 has 30 out with an empty in-amount shown blank.
        TestDb.Exec(@"INSERT INTO WJ200 (saup_200, ymd_200, bankno_200, code_200, manager_200, ibgum_200, chulgum_200) VALUES
            ('0001','20240300','국민','','',1000,0),
            ('0001','20240302','국민','51','10',0,100),
            ('0001','20240305','국민','51','10',0,200),
            ('0001','20240306','국민','52','10',0,30),
            ('0001','20240307','국민','51','10',50,0)");
        var f = Open<frmDN2012>();
        SetDate(f, "txtSTYY", "txtSTMM", "txtSTDD", "20240305");
        SetDate(f, "txtEDYY", "txtEDMM", "txtEDDD", "20240331");

        Assert.Empty(Press(f, "btnSearch"));

        Assert.Equal(new[] { "51/운반비/50/200", "52/식대//30" }, Rows(Get<DataGridView>(f, "dgv")).Select(r => r[0] + "/" + r[1] + "/" + r[2] + "/" + r[3]));
        Assert.Equal("900", Get<TextBox>(f, "txtJun").Text);                // 1,000 - 100 before the 5th
        Assert.Equal("720", Get<TextBox>(f, "txtHun").Text);                // 900 + 50 - 230
    }
}
