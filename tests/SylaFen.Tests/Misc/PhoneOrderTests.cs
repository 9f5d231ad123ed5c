namespace SylaFen.Tests.Misc;

/// <summary>Phone orders: 전화수신 (FRMTELORDER) keeps customers' phone numbers, finds the customer of a
/// calling number and lists the day's received calls; 주문조회 (FRMTEL1201) lists the period's phone-order slips
/// and the chosen slip's items; 정육안내문 (FRMTEL1202) shows the chosen customer's order memo of the day.</summary>
public class PhoneOrderTests : IDisposable
{
    public PhoneOrderTests()
    {
        TestDb.Fresh();
        MiscData.InsertDay();
    }

    public void Dispose() => MiscUi.CloseAll();

    [Fact]
    public void SavedNumber_FindsItsCustomerOnTheNextCall_AndSaveNeedsACustomer()
    {
        var main = MiscUi.Login();
        var f = MiscUi.Open(main, "FRMTELORDER");
        MiscUi.Get<TextBox>(f, "txtTel").Text = "010-1234-5678";
        // A number cannot be saved before a customer code is filled.
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("거래처를 먼저 선택하세요."));

        MiscUi.Get<TextBox>(f, "txtCode").Text = "C1";             // as the customer search fills it
        MiscUi.Click(f, "btnSave");
        // The dashes are dropped before storing, so the next call is matched on digits only.
        Assert.Equal("C1", TestDb.Scalar<string>("SELECT custcd_035 FROM WJ035 WHERE saup_035='0001' AND telno_035='01012345678'"));

        MiscUi.Click(f, "btnNew");
        MiscUi.Get<TextBox>(f, "txtTel").Text = "01012345678";
        MiscUi.Click(f, "btnPickTel");
        Assert.Equal("C1", MiscUi.Get<TextBox>(f, "txtCode").Text);
        Assert.Equal("가게1", MiscUi.Get<TextBox>(f, "txtCust").Text);
    }

    [Fact]
    public void OrderList_ShowsThePeriodsSlips_AndTheFirstSlipsItems()
    {
        // The second slip is dated 20000101, outside the default period, so only slip 3 may be
        // listed.
        TestDb.Exec(@"INSERT INTO TELORD140 (saup_140, ymd_140, junno_140, custcd_140, name_140, telno1_140, addr_140, hap_140, memo_140, sys_user)
                      VALUES ('0001',@D,3,'C1','가게1','0212345678','서울',12000,'문앞','QUATAFEN'), ('0001','20000101',1,'C1','가게1','','',500,'','QUATAFEN')", new { D = MiscData.Today });
        TestDb.Exec(@"INSERT INTO TELORD120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, gubun_120, jpcd_120, jpnm_120, boxqty_120, eaqty_120, slboxga_120, sleaga_120, hap_120)
                      VALUES ('0001',@D,'C1',3,1,'매출','P1','사과',1,0,12000,0,12000)", new { D = MiscData.Today });
        var f = MiscUi.Open(MiscUi.Login(), "FRMTEL1201");

        // No message box was raised by the search.
        Assert.Empty(MiscUi.Click(f, "btnSearch"));

        var slip = MiscUi.Rows(MiscUi.Get<DataGridView>(f, "dgvView")).Single();
        // Column 0 is skipped; the next four are slip number, customer code, name and phone.
        Assert.Equal(new[] { "3", "C1", "가게1", "0212345678" }, slip.Skip(1).Take(4));
        // BOX is not stored in TELORD120, so the item grid must take it from the product row.
        Assert.Contains(MiscUi.Rows(MiscUi.Get<DataGridView>(f, "dgvJepum")), r => r[0] == "P1" && r.Contains("사과") && r.Contains("BOX"));
    }

    [Fact]
    public void ReceivedList_ShowsTheCallsOfTheSearchedDay()
    {
        // The call time is kept with a two-digit year; searching 2024/03/05 must still find it.
        TestDb.Exec("INSERT INTO PC020 (time_020, telno_020, custcd_020, sangho_020, gubun_020, sys_insert) VALUES ('24-03-05 10:15:00','0212345678','C1','가게1','수신','1')");
        var f = MiscUi.Open(MiscUi.Login(), "FRMTELORDER");
        MiscUi.Get<TextBox>(f, "txtYY").Text = "2024"; MiscUi.Get<TextBox>(f, "txtMM").Text = "03"; MiscUi.Get<TextBox>(f, "txtDD").Text = "05";
        MiscUi.Click(f, "btnRecvSearch");

        var call = MiscUi.Rows(MiscUi.Get<DataGridView>(f, "dgvRecv")).Single();
        Assert.Equal(new[] { "0212345678", "C1" }, call.Skip(1).Take(2));
    }

    [Fact]
    public void MeatNotice_CustomerWithoutAnOrderThatDay_ShowsNoEarlierMemo()
    {
        // C2 has no order memo that day; only C1 does.
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, stop_030) VALUES ('0001','C2','가게2','매출처','거래')");
        TestDb.Exec("INSERT INTO TELORD150 (ymd_150, junno_150, custcd_150, name_150, memo0_150) VALUES (@D,3,'C1','가게1','문앞')", new { D = MiscData.Today });
        var f = MiscUi.Open(MiscUi.Login(), "FRMTEL1202");
        var cust = MiscUi.Get<TextBox>(f, "txtCust");
        cust.Text = "가게1";
        MiscUi.Click(f, "btnPickCust");
        Assert.Equal("문앞", MiscUi.Get<TextBox>(f, "txtMemo0").Text);

        cust.Text = "가게2";
        MiscUi.Click(f, "btnPickCust");
        // Picking C2 must clear the memo and slip number left over from C1.
        Assert.Equal(("C2", "", ""), (MiscUi.Get<TextBox>(f, "txtCode").Text, MiscUi.Get<TextBox>(f, "txtMemo0").Text, MiscUi.Get<ComboBox>(f, "cboJunno").Text));
    }
}
