/*
 * Drives three master-data screens through their real forms. Each test opens a screen, types into
 * controls found by field name through Dn0, and invokes methods of the form by name through
 * TestDb.Call. It then checks the database rows and the list grid. The constructor resets the
 * database through TestDb.Fresh and Dispose disposes every open form, so each test starts with
 * fresh data and no open screens. The tests read the message-box texts gathered by
 * MessageBoxCatcher to look for error and prompt messages. OpenAsEmployee is a second way in, as a
 * non-administrator login whose menu rights are copied from MENU020.
 */
namespace SylaFen.Tests.DN0;

/// <summary>회사정보 (FRMDN0000, WJ000), 거래처등록 (FRMDN0030, WJ030), 사용자등록 (FRMDN0050, WJ050 + SEP010/SEP020).</summary>
public class MasterScreensTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so this reset runs before each one.
    /// </summary>
    public MasterScreensTests() => TestDb.Fresh();
    /// <summary>
    /// Disposes every form in Application.OpenForms, the main window and its MDI children alike.
    /// </summary>
    public void Dispose() => Dn0.CloseAll();

    /// <summary>The screen as a branch employee (not the head office's account) opens it after logging in,
    /// with the button rights of <paramref name="useKey"/> when one is given.</summary>
    internal static Form OpenAsEmployee(string empCd, string progId, string? useKey = null)
    {
        // The login row uses company '0001' and password 'pw', the same password that Login
        // receives below.
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0001', @empCd, '홍길동', 'pw')", new { empCd });
        // Copies every MENU020 row for progId into MENU021 for this employee, so the menu grants
        // the screen; useKey goes into use_key as given, and a null useKey stores NULL.
        TestDb.Exec("INSERT INTO MENU021 (saupgb, empcd, funcgb, unitgb, progid, use_key) SELECT '0001', @empCd, funcgb, unitgb, progid, @useKey FROM MENU020 WHERE progid = @progId", new { empCd, progId, useKey });
        return SaleBuy.SaleBuy.Open(SaleBuy.SaleBuy.Login(empCd, "pw"), progId);
    }

    [Fact]
    public void Dn0000_NumericCodeIsPaddedToFourDigits_AndSavingAgainUpdates()
    {
        var f = Dn0.Open("FRMDN0000");
        using var boxes = new MessageBoxCatcher();
        // A one-digit code is entered first; the asserts below expect it to be stored as '0007'.
        Dn0.Set(f, "txtCode", "7"); Dn0.Set(f, "txtSangho", "실라상사");
        TestDb.Call(f, "ProSave");
        // Saving the padded form of the same code with a new name must update that row, not add a
        // second one.
        Dn0.Set(f, "txtCode", "0007"); Dn0.Set(f, "txtSangho", "실라상사(주)");
        TestDb.Call(f, "ProSave");

        // No message box may mention 오류.
        Assert.DoesNotContain(boxes.Texts, t => t.Contains("오류"));
        // Exactly one '0007' row proves both the padding of "7" and the update on the second save.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ000 WHERE code_000='0007'"));
        Assert.Equal("실라상사(주)", TestDb.Scalar<string>("SELECT sangho_000 FROM WJ000 WHERE code_000='0007'"));
        // Column 0 of the list grid shows the code after saving.
        Assert.Contains("0007", Dn0.Column(Dn0.F<DataGridView>(f, "dgv"), 0));
    }

    [Fact]
    public void Dn0000_SavedByABranchEmployee_KeepsTheLoginSettings()
    {
        var f = OpenAsEmployee("2001", "FRMDN0000");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtCode", "0001"); Dn0.Set(f, "txtSangho", "실라펜 지점(주)");
        TestDb.Call(f, "ProSave");

        // Only the name is typed, so the other five columns must keep the values row '0001'
        // already held before the test; the save by a branch login leaves them alone.
        Assert.Equal("실라펜 지점(주)/sa/sa/SylaFen/127.0.0.1/09026", TestDb.Scalar<string>(
            "SELECT sangho_000 || '/' || uid_000 || '/' || pwd_000 || '/' || catalog_000 || '/' || source_000 || '/' || boncustcd_000 FROM WJ000 WHERE code_000='0001'"));
    }

    [Fact]
    public void Dn0030_NewCustomerIsSavedWithItsDepartmentAndListedBySearch()
    {
        // Department and center come from WJ010 rows of gubun 'P' and 'M'; the combos show the
        // names and the save must store the codes.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','P','10','영업1팀'), ('0001','M','01','본센터')");
        // Salesperson 101 feeds cboSaNm, whose choice 김영업 must be saved as sacd_030 '101'.
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050) VALUES ('0001','101','김영업')");
        // An older customer whose name does not contain 새가, so the search at the end must leave it
        // out.
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030) VALUES ('0001','0001','옛가게')");
        var f = Dn0.Open("FRMDN0030");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProNew");
        Dn0.Set(f, "txtCustCd", "0002"); Dn0.Set(f, "txtSangho", "새가게");
        // The plain combos are set through Text, and the code-backed ones below through
        // SelectedItem.
        Dn0.Set(f, "cboCustGb", "매출처"); Dn0.Set(f, "cboGubun", "직판"); Dn0.Set(f, "cboVat", "과세");
        Dn0.F<ComboBox>(f, "cboBuseNm").SelectedItem = "영업1팀";
        Dn0.F<ComboBox>(f, "cboSaNm").SelectedItem = "김영업";
        Dn0.F<ComboBox>(f, "cboCenterNm").SelectedItem = "본센터";
        TestDb.Call(f, "ProSave");

        // Neither an error (오류) nor a required-field prompt (입력하세요) may appear.
        Assert.DoesNotContain(boxes.Texts, t => t.Contains("오류") || t.Contains("입력하세요"));
        // Each chosen name is saved as its code: 영업1팀 becomes '10', 김영업 becomes '101' and 본센터
        // becomes '01'.
        Assert.Equal("새가게/10/101/01", TestDb.Scalar<string>("SELECT sangho_030 || '/' || buse_030 || '/' || sacd_030 || '/' || center_030 FROM WJ030 WHERE saup_030='0001' AND custcd_030='0002'"));

        Dn0.Set(f, "txtMSearch", "새가");
        TestDb.Call(f, "ProSearch");
        // Only '0002' matches the partial name 새가.
        Assert.Equal(new[] { "0002" }, Dn0.Column(Dn0.F<DataGridView>(f, "dgv"), 0));
    }

    [Fact]
    public void Dn0030_SecondNewCustomerAndALoadedBlankOneKeepTheirCodes()
    {
        // Adds gubun 'N' and 'F' rows whose names 1팀 and 일반 are chosen later in cboTeamNm and
        // cboSuGbNm.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','P','10','영업1팀'), ('0001','M','01','본센터'), ('0001','N','T1','1팀'), ('0001','F','S1','일반')");
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050) VALUES ('0001','101','김영업')");
        // Customer 20009 exists with its list values but without any of the five codes the loop
        // sets.
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, custmg_030, vat_030) VALUES ('0001','20009','빈가게','매출처','직판','과세')");
        var f = Dn0.Open("FRMDN0030");
        using var boxes = new MessageBoxCatcher();
        foreach (var cd in new[] { "20002", "20003", "20009" })     // two new customers, then one loaded with blank codes
        {
            // For 20009, the code plus Enter loads the stored customer instead of starting a new
            // one.
            if (cd == "20009") { Dn0.Set(f, "txtCustCd", cd); TestDb.Call(f, "txtCustCd_KeyDown", f, new KeyEventArgs(Keys.Enter)); }
            else { TestDb.Call(f, "ProNew"); Dn0.Set(f, "txtCustCd", cd); Dn0.Set(f, "txtSangho", "가게" + cd); }
            // The same five choices are made for every customer, so each saved row should carry
            // the same codes.
            foreach (var (cbo, item) in new[] { ("cboBuseNm", "영업1팀"), ("cboCenterNm", "본센터"), ("cboSaNm", "김영업"), ("cboTeamNm", "1팀"), ("cboSuGbNm", "일반") })
                Dn0.F<ComboBox>(f, cbo).SelectedItem = item;
            TestDb.Call(f, "ProSave");
        }
        // No required-field prompt may appear for any of the three saves.
        Assert.DoesNotContain(boxes.Texts, t => t.Contains("입력하세요"));
        // The second new customer and the loaded one are checked, and each must hold
        // 10/101/01/T1/일반, the codes of the chosen names.
        foreach (var cd in new[] { "20003", "20009" })
            Assert.Equal("10/101/01/T1/일반", TestDb.Scalar<string>("SELECT buse_030 || '/' || sacd_030 || '/' || center_030 || '/' || team_030 || '/' || sugb_030 FROM WJ030 WHERE custcd_030=@cd", new { cd }));
    }

    [Fact]
    public void Dn0030_ListChoicesAfterALoadedBlankCustomerAreKept()
    {
        // The Q row belongs to company '0000' and the W row to '0001'; their names are the items
        // later chosen in cboCustType and cboCustUpte.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0000','Q','1','도매'), ('0001','W','1','도소매')");
        // 20008 has every list value filled and 20009 has each one empty, so loading 20009 follows
        // a fully populated customer.
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, custmg_030, vat_030, danwi_030, stop_030, slgb_030, ibgb_030, gbvat_030, gbvat1_030, myung_030, custtype_030, custupte_030) VALUES ('0001','20008','찬가게','매출입','직판','과세','EA','중단','B','A','일발행','구간','미발행','도매','도소매'), ('0001','20009','빈가게','','','','','','','','','','','','')");
        var f = Dn0.Open("FRMDN0030");
        foreach (var cd in new[] { "20008", "20009" }) { Dn0.Set(f, "txtCustCd", cd); TestDb.Call(f, "txtCustCd_KeyDown", f, new KeyEventArgs(Keys.Enter)); }
        var choices = new[] { ("cboCustGb", "매출입"), ("cboGubun", "직판"), ("cboVat", "과세"), ("cboDANWI", "EA"), ("cboStop", "중단"),
            ("cboSLGB", "B"), ("cboIBGB", "A"), ("cboGBVAT", "일발행"), ("cboGBVAT1", "구간"), ("cboMYUNG", "미발행"), ("cboCustType", "도매"), ("cboCustUpte", "도소매") };
        foreach (var (cbo, item) in choices) Dn0.F<ComboBox>(f, cbo).SelectedItem = item;     // the same items as the customer before
        // Every combo must show the item just selected; a choice lost after the blank customer
        // would leave its Text different.
        Assert.Equal(choices.Select(c => c.Item2), choices.Select(c => Dn0.F<ComboBox>(f, c.Item1).Text));

        // Reloading 20008 fills the combos again before 입력.
        Dn0.Set(f, "txtCustCd", "20008"); TestDb.Call(f, "txtCustCd_KeyDown", f, new KeyEventArgs(Keys.Enter));
        TestDb.Call(f, "ProNew");                                                              // 입력 clears them
        // Skip(10) takes the last two of the twelve choices, cboCustType and cboCustUpte, and
        // selects them again after the clear.
        foreach (var (cbo, item) in choices.Skip(10)) Dn0.F<ComboBox>(f, cbo).SelectedItem = item;
        Assert.Equal(new[] { "도매", "도소매" }, choices.Skip(10).Select(c => Dn0.F<ComboBox>(f, c.Item1).Text));
    }

    [Fact]
    public void Dn0030_RequiredFieldMissing_NothingIsSaved()
    {
        var f = Dn0.Open("FRMDN0030");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProNew");
        // A code with an empty 상호 must be refused.
        Dn0.Set(f, "txtCustCd", "0002"); Dn0.Set(f, "txtSangho", "");
        TestDb.Call(f, "ProSave");
        // Gives the prompt box time to appear before the asserts look for it.
        TestDb.Until(() => boxes.Texts.Count > 0, 2000);

        // The prompt names the missing field, and no row for '0002' may exist.
        Assert.Contains(boxes.Texts, t => t.Contains("상호을(를) 입력하세요."));
        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ030 WHERE custcd_030='0002'"));
    }

    [Fact]
    public void Dn0050_NewUserGetsLoginAndRightsRows_ListHidesNineCodes()
    {
        // '0003' is an ordinary user and '9001' has a code starting with 9, which the list leaves
        // out.
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050) VALUES ('0001','0003','박기존'), ('0001','9001','시스템')");
        var f = Dn0.Open("FRMDN0050");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProNew");
        // Only a new user code and a name are filled.
        Dn0.Set(f, "txtSaCd", "0010"); Dn0.Set(f, "txtSaNm", "이영희");
        TestDb.Call(f, "ProSave");

        Assert.Contains(boxes.Texts, t => t.Contains("저장 되었습니다."));
        Assert.Equal("이영희", TestDb.Scalar<string>("SELECT sanm_050 FROM WJ050 WHERE sacd_050='0010'"));
        // The new login row in SEP010 takes the user code '0010' as its password.
        Assert.Equal("0010", TestDb.Scalar<string>("SELECT password FROM SEP010 WHERE saupgb='0001' AND empcd='0010'"));
        // Exactly one SEP020 row is made for the new user.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM SEP020 WHERE saup_020='0001' AND sacd_020='0010'"));
        TestDb.Call(f, "ProSearch");
        // The list holds '0003' and '0010' in that order, and '9001' is absent.
        Assert.Equal(new[] { "0003", "0010" }, Dn0.Column(Dn0.F<DataGridView>(f, "dgv"), 0));
    }

    [Fact]
    public void Dn0050_AnEmployeeMayNotChangeAnotherOnesRecord()
    {
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050) VALUES ('0001','0003','박기존')");
        var f = Dn0.Open("FRMDN0050");
        // Switches the current employee to '0004' after the admin login, so saving record '0003'
        // changes another employee's data.
        AppGlobals.EmpCd = "0004";
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtSaCd", "0003"); Dn0.Set(f, "txtSaNm", "바꾼이름");
        TestDb.Call(f, "ProSave");
        TestDb.Until(() => boxes.Texts.Count > 0, 2000);

        // The refusal box appears and the stored name stays 박기존.
        Assert.Contains(boxes.Texts, t => t.Contains("자료 수정 할 권한이 없습니다."));
        Assert.Equal("박기존", TestDb.Scalar<string>("SELECT sanm_050 FROM WJ050 WHERE sacd_050='0003'"));
    }

    [Fact]
    public void Dn0050_AnEmployeeSavingTheirOwnRecord_KeepsTheirWorkplaceAndPriceGrades()
    {
        // The employee's own row already has saupcd, cust and both price grades set; only the code
        // and the name are typed below.
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050, saupcd_050, cust_050, slgb_050, ibgb_050) VALUES ('0001','2001','김직원','0001','09026','B','C')");
        // Opens as employee 2001, the same code as the record, so this is a save of one's own
        // record.
        var f = OpenAsEmployee("2001", "FRMDN0050");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtSaCd", "2001"); Dn0.Set(f, "txtSaNm", "김직원2");
        TestDb.Call(f, "ProSave");

        // The name changes while saupcd_050, cust_050, slgb_050 and ibgb_050 keep '0001', '09026',
        // 'B' and 'C'.
        Assert.Equal("김직원2/0001/09026/B/C", TestDb.Scalar<string>(
            "SELECT sanm_050 || '/' || saupcd_050 || '/' || cust_050 || '/' || slgb_050 || '/' || ibgb_050 FROM WJ050 WHERE sacd_050='2001'"));
    }
}
