/*
 * Drives the vehicle-business screens end to end against a test database. Each test seeds rows
 * through TestDb, shows a form and fills its controls, which Get finds by name. It then clicks
 * toolbar buttons or calls private handlers through TestDb.Call, and checks both the tables and
 * the grids. A click that raises a message box blocks inside that box, so such clicks are wrapped
 * in a YesAnswerer, which records the box text and confirms it. The constructor sets shared state
 * that every test relies on: the business code C001 and customer K1, and some tests also set the
 * AppGlobals login price grades.
 */
using System.Reflection;

namespace SylaFen.Tests.Car;

/// <summary>Answers the message boxes a form shows with 예 (Yes/OK) and keeps their texts.</summary>
public sealed class YesAnswerer : IDisposable
{
    /// <summary>
    /// One entry for each box answered: the box's non-public string fields joined with its caption,
    /// so that assertions can search for the message with Contains wherever the box stores it.
    /// </summary>
    public readonly List<string> Texts = new();
    /// <summary>
    /// A WinForms timer ticks through the UI thread's message loop, so it keeps firing while
    /// PerformClick waits inside a modal box's own loop; at 50 ms each wait stays short.
    /// </summary>
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 50 };

    /// <summary>
    /// Polling starts in the constructor, so the answerer must exist before the click that shows
    /// the box; created afterwards, it would never run, because the click would block first.
    /// </summary>
    public YesAnswerer()
    {
        _timer.Tick += (_, _) =>
        {
            // OpenForms is copied to a list first, because clicking or closing a box removes it
            // from that collection while the loop is still running.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                // Non-modal forms and forms whose namespace starts with SylaFen are skipped. Only
                // modal forms from other namespaces, such as message boxes, are answered, and a
                // screen of the program shown modally is left alone.
                if (!f.Modal || f.GetType().Namespace?.StartsWith("SylaFen") == true) continue;
                // The box's private string fields are read by reflection because the message text
                // may not be in Text; a null field becomes an empty part in string.Join.
                var fields = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string);
                Texts.Add(string.Join(" ", fields.Append(f.Text)));
                // Mono's message box marks its buttons by their text, not by DialogResult.
                var yes = f.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.Text is "Yes" or "&Yes" or "예" or "OK" or "확인");
                // A box with no recognised confirm button is closed instead, so the blocked click
                // still returns rather than hanging the test.
                if (yes != null) yes.PerformClick(); else f.Close();
            }
        };
        _timer.Start();
    }

    /// <summary>
    /// The timer is stopped before it is disposed, so no tick runs after the using block ends; a
    /// box raised later is not answered.
    /// </summary>
    public void Dispose() { _timer.Stop(); _timer.Dispose(); }
}

/// <summary>Vehicle entry screens: a save writes the rows that the screen's search then shows.</summary>
public class CarSaveTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. After
    /// TestDb.Fresh it makes C001 the current car business and seeds customer K1 with a name and a
    /// sales type, which most tests use as their customer.
    /// </summary>
    public CarSaveTests()
    {
        TestDb.Fresh();
        AppGlobals.CarSaupCD = "C001";
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030) VALUES ('C001','K1','차량가게1','매출처')");
    }

    /// <summary>
    /// Every form still open is disposed, including forms a test left showing, so no form or grid
    /// carries into the next test; copying to a list avoids changing OpenForms while iterating.
    /// </summary>
    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    /// <summary>
    /// Finds a form's control by its field name, through the helper the report tests use.
    /// </summary>
    private static T Get<T>(object o, string name) => CarReportTests.Get<T>(o, name);

    /// <summary>
    /// Turns a grid into string arrays and skips the new-row placeholder. Convert.ToString turns a
    /// null cell into an empty string, which is why the expected rows below contain "" entries.
    /// </summary>
    private static List<string[]> Rows(DataGridView g) =>
        g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
         .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value) ?? "").ToArray()).ToList();

    [Fact]
    public void Receipt_SaveWritesCar140_AndTheSearchShowsItWithTotals()
    {
        // Show runs the form's load logic; TestDb.Until waits until the form reports visible
        // before any control is filled.
        var f = new frmCAR1400();
        f.Show();
        TestDb.Until(() => f.Visible);
        // The date is split over three boxes, and the amounts are typed with grouping commas as a
        // user would type them.
        Get<TextBox>(f, "txtYY").Text = "2024";
        Get<TextBox>(f, "txtMM").Text = "03";
        Get<TextBox>(f, "txtDD").Text = "15";
        Get<TextBox>(f, "txtCustCd").Text = "K1";
        Get<TextBox>(f, "txtCustNm").Text = "차량가게1";
        Get<TextBox>(f, "txtCash").Text = "10,000";
        Get<TextBox>(f, "txtHalin").Text = "500";

        // The first box expected is the save confirmation, and answering it lets the save go on.
        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("저장 하겠습니까?"));
            // A box text containing 오류 would mean the save failed, so its absence is checked along
            // with the database row.
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }

        // The database keeps the date as yyyyMMdd (2024, 03, 15 becomes 20240315) and the amounts
        // as plain numbers without commas. The first voucher of the day for K1 gets number 1.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR140 WHERE saup_140='C001' AND ymd_140='20240315' AND custcd_140='K1' AND junno_140=1 AND cash_140=10000 AND halin_140=500"));
        var rows = Rows(Get<DataGridView>(f, "dgv"));
        // The single grid row expects cash 10,000 and discount 500, with two blank cells between
        // them, their sum 10,500 in the seventh cell, and voucher 1 last.
        Assert.Equal(new[] { "K1", "차량가게1", "10,000", "", "", "500", "10,500", "", "1" }, rows.Single());
        // The total box shows the same sum: 10,000 + 500 = 10,500.
        Assert.Equal("10,500", Get<TextBox>(f, "txtSumKum").Text);
    }

    [Fact]
    public void Receipt_ResavedWithOnlyADiscount_KeepsTheVoucher()
    {
        // Seeds voucher 1 as already saved with cash 10,000, so the save below updates an existing
        // voucher rather than creating one.
        TestDb.Exec("INSERT INTO CAR140 (saup_140, ymd_140, custcd_140, junno_140, cash_140, card_140, bank_140, halin_140) VALUES ('C001','20240315','K1',1,10000,0,0,500)");
        var f = new frmCAR1400();
        f.Show();
        TestDb.Until(() => f.Visible);
        // txtJunNo 1 points the save at the seeded voucher. Cash drops to 0 and the discount stays
        // at 500, leaving a voucher whose only non-zero amount is the discount.
        foreach (var (n, v) in new[] { ("txtYY", "2024"), ("txtMM", "03"), ("txtDD", "15"), ("txtCustCd", "K1"), ("txtCustNm", "차량가게1"),
                                       ("txtJunNo", "1"), ("txtCash", "0"), ("txtHalin", "500") })
            Get<TextBox>(f, n).Text = v;

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }
        // Exactly one row with cash 0 and discount 500 must remain: the voucher is rewritten in
        // place, neither deleted nor duplicated.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR140 WHERE saup_140='C001' AND ymd_140='20240315' AND custcd_140='K1' AND junno_140=1 AND cash_140=0 AND halin_140=500"));
    }

    [Fact]
    public void TaxInvoice_SaveThenSendToPopbill_MarksTheCar230RowAsSent()
    {
        // Seeds the business row with its tax number and web-send login values, and gives K1 a tax
        // number, so both sides of the invoice have one.
        TestDb.Exec(@"INSERT INTO CAR000 (code_000, sangho_000, name_000, taxno_000, taxid_000, taxpw_000, taxkey_000)
                      VALUES ('C001','차량사업장','대표','1112233333','popid','poppw','key')");
        TestDb.Exec("UPDATE CAR030 SET taxno_030='4445566666', name_030='김대표' WHERE custcd_030='K1'");
        var f = new frmCAR2300();
        f.Show();
        TestDb.Until(() => f.Visible);
        // txtYY1 to txtDD2 hold March 1 and March 31, which bracket the invoice date of March 15,
        // so the saved invoice shows in the grid; 10,000 net + 1,000 VAT = 11,000.
        foreach (var (n, v) in new[] { ("txtYY1", "2024"), ("txtMM1", "03"), ("txtDD1", "01"), ("txtYY2", "2024"), ("txtMM2", "03"), ("txtDD2", "31"),
                                       ("txtYY", "2024"), ("txtMM", "03"), ("txtDD", "15"), ("txtCode2", "K1"),
                                       ("txtJpnm", "사과 외"), ("txtAmt", "10,000"), ("txtVat", "1,000"), ("txtHap", "11,000") })
            Get<TextBox>(f, n).Text = v;

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }
        // Invoice number 1 is the first for K1 that day; hap holds the 11,000 total and vat the
        // 1,000.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR230 WHERE saup_230='C001' AND ymd_230='20240315' AND custcd2_230='K1' AND no_230=1 AND hap_230=11000 AND vat_230=1000"));
        var dgv = Get<DataGridView>(f, "dgv");
        // The item name typed into txtJpnm comes back in the second cell of the only grid row.
        Assert.Equal("사과 외", Rows(dgv).Single()[1]);

        TestDb.Call(f, "dgv_CellClick", dgv, new DataGridViewCellEventArgs(0, 0));   // the user picks the saved invoice
        using (var answers = new YesAnswerer())
        {
            // The web send works on the invoice selected by the cell click above, and its success
            // box is checked.
            Get<Button>(f, "btnWebSend").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("팝빌로 정상 등록되었습니다."));
        }
        // The send stores a non-empty document key in trandoc_230, and the form shows the same
        // value in txtTranDoc.
        string doc = TestDb.Scalar<string>("SELECT trandoc_230 FROM CAR230 WHERE custcd2_230='K1' AND no_230=1");
        Assert.False(string.IsNullOrEmpty(doc));
        Assert.Equal(doc, Get<TextBox>(f, "txtTranDoc").Text);
    }

    [Fact]
    public void TaxInvoice_SentToPopbill_CannotBeSentAgainFromItsGridRow()
    {
        TestDb.Exec(@"INSERT INTO CAR000 (code_000, sangho_000, name_000, taxno_000, taxid_000, taxpw_000, taxkey_000)
                      VALUES ('C001','차량사업장','대표','1112233333','popid','poppw','key')");
        TestDb.Exec("UPDATE CAR030 SET taxno_030='4445566666', name_030='김대표' WHERE custcd_030='K1'");
        var f = new frmCAR2300();
        f.Show();
        TestDb.Until(() => f.Visible);
        foreach (var (n, v) in new[] { ("txtYY1", "2024"), ("txtMM1", "03"), ("txtDD1", "01"), ("txtYY2", "2024"), ("txtMM2", "03"), ("txtDD2", "31"),
                                       ("txtYY", "2024"), ("txtMM", "03"), ("txtDD", "15"), ("txtCode2", "K1"),
                                       ("txtJpnm", "사과 외"), ("txtAmt", "10,000"), ("txtVat", "1,000"), ("txtHap", "11,000") })
            Get<TextBox>(f, n).Text = v;
        // The save and the first send run without checking their boxes, because this test only
        // checks what the second send does.
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();
        var dgv = Get<DataGridView>(f, "dgv");
        TestDb.Call(f, "dgv_CellClick", dgv, new DataGridViewCellEventArgs(0, 0));
        using (new YesAnswerer()) Get<Button>(f, "btnWebSend").PerformClick();

        TestDb.Call(f, "dgv_CellClick", dgv, new DataGridViewCellEventArgs(0, 0));   // the user picks the sent invoice again
        using (var answers = new YesAnswerer())
        {
            Get<Button>(f, "btnWebSend").PerformClick();
            // A second send of the same invoice is refused with a box rather than registered
            // again.
            Assert.Contains(answers.Texts, t => t.Contains("이미 전송된 세금계산서입니다."));
        }
    }

    [Fact]
    public void Quote_SaveNumbersTheSlip_AndItsSearchReloadsTheLines()
    {
        // Product P1 gives the quote line its code, barcode, name and spec when the slip is
        // reloaded.
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, eabarcode_020) VALUES ('P1','사과','10kg','BOX','880001')");
        var f = new frmCAR2100Q();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "15";
        // The customer is chosen by name, and an empty cboJUNNO leaves the slip without a number,
        // so the save assigns one.
        Get<ComboBox>(f, "cboCust").Text = "차량가게1";
        Get<ComboBox>(f, "cboJUNNO").Text = "";
        var dgv = Get<DataGridView>(f, "dgv");
        // The grid is cleared and the line added directly, so the test does not depend on the
        // form's product entry; the cells are strings in the order of the comment below.
        dgv.Rows.Clear();
        // 코드 바코드 품명 규격 단위 구분 단위(견적) 입수 박스 낱개 총수량 단가 금액 부가세 합계 과세 메모 박스가
        dgv.Rows.Add("P1", "880001", "사과", "10kg", "BOX", "", "BOX", "10", "2", "0", "20", "1,000", "20,000", "2,000", "22,000", "과세", "", "10,000");

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }
        // The slip got number 1 and its only line sequence 1, with 2 boxes and a total of 22,000.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR260 WHERE saup_260='C001' AND ymd_260='20240315' AND sangho_260='차량가게1' AND junno_260=1 AND seq_260=1 AND boxqty_260=2 AND hap_260=22000"));

        // Clearing the grid first proves that the search reloads the line from CAR260 rather than
        // leaving the typed row in place.
        dgv.Rows.Clear();
        Get<ComboBox>(f, "cboJUNNO").Text = "1";
        Get<ToolStripButton>(f, "btnSearch").PerformClick();
        var row = Rows(dgv).Single();
        Assert.Equal(new[] { "P1", "880001", "사과", "10kg" }, row.Take(4));
        // Cell 14 is the line total, shown with grouping commas.
        Assert.Equal("22,000", row[14]);
    }

    [Fact]
    public void Quote_ReloadedAndSavedAgain_KeepsItsLines()
    {
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, eabarcode_020) VALUES ('P1','사과','10kg','BOX','880001')");
        var f = new frmCAR2100Q();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "15";
        Get<ComboBox>(f, "cboCust").Text = "차량가게1";
        Get<ComboBox>(f, "cboJUNNO").Text = "";
        var dgv = Get<DataGridView>(f, "dgv");
        dgv.Rows.Clear();
        dgv.Rows.Add("P1", "880001", "사과", "10kg", "BOX", "", "BOX", "10", "2", "0", "20", "1,000", "20,000", "2,000", "22,000", "과세", "", "10,000");
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();

        // Slip 1 is reloaded by its number and saved again unchanged.
        dgv.Rows.Clear();
        Get<ComboBox>(f, "cboJUNNO").Text = "1";
        Get<ToolStripButton>(f, "btnSearch").PerformClick();
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();
        // One P1 line with total quantity 20 must remain after the second save: the line is
        // neither lost nor duplicated.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR260 WHERE saup_260='C001' AND ymd_260='20240315' AND junno_260=1 AND jpcd_260='P1' AND totqty_260=20"));
    }

    [Fact]
    public void DaySlip_SavedWithNoCustomerChosen_KeepsEachLineUnderItsOwnCustomer()
    {
        // A second customer, K2, and one saved line for each customer on the same day, under slip
        // numbers 1 and 2.
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030) VALUES ('C001','K2','차량가게2','매출처')");
        TestDb.Exec(@"INSERT INTO CAR260 (saup_260, ymd_260, custcd_260, junno_260, seq_260, jpcd_260, boxqty_260, totqty_260, amt_260) VALUES
                      ('C001','20240315','K1',1,1,'P1',2,2,20000), ('C001','20240315','K2',2,1,'P2',3,3,30000)");
        var f = new frmCAR2100();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "15";
        // With the customer left empty, the search shows the day's lines of every customer: two
        // rows.
        Get<TextBox>(f, "txtCust").Text = "";
        Get<ToolStripButton>(f, "btnSearch").PerformClick();
        Assert.Equal(2, Rows(Get<DataGridView>(f, "dgv")).Count);

        using (var answers = new YesAnswerer())
        {
            // Saving with no customer chosen must keep each line's own customer rather than
            // dropping or reassigning it.
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }
        // Still exactly two rows for the day, with K1 holding P1 and K2 holding P2.
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR260 WHERE saup_260='C001' AND ymd_260='20240315'"));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR260 WHERE custcd_260='K1' AND jpcd_260='P1'"));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR260 WHERE custcd_260='K2' AND jpcd_260='P2'"));
    }

    [Fact]
    public void Customer_SaveNeedsTheLoginPriceGrades_ThenWritesCar030WithItsDefaults()
    {
        var f = new frmCAR0030();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtCustCd").Text = "K9";
        Get<TextBox>(f, "txtSangho").Text = "새가게";

        // With the login price grades empty, the save is refused with a box and nothing is
        // written.
        AppGlobals.LogIBGoGb = ""; AppGlobals.LogSaleGb = "";
        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("본사주문/출고단가 구분이 등록되어야 합니다."));
        }
        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR030 WHERE custcd_030='K9'"));

        // Any non-empty grades let the same save go through.
        AppGlobals.LogIBGoGb = "A"; AppGlobals.LogSaleGb = "B";
        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("저장 되었습니다."));
        }
        // a blank tax name is the business name, a blank head office is the customer itself
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR030 WHERE saup_030='C001' AND custcd_030='K9' AND sangho_030='새가게' AND sesangho_030='새가게' AND boncd_030='K9'"));
        // After the save the grid reloads with the new customer in it.
        Assert.Contains(Rows(Get<DataGridView>(f, "dgv")), r => r[0] == "K9" && r[1] == "새가게");
    }

    [Fact]
    public void Customer_NewWhileTheHighestCodeHasALetter_ProposesAFreeCode()
    {
        // K1 sorts above 0001 as text, so the highest code contains a letter; ProNew must still
        // propose 0002, one above the numeric code.
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030) VALUES ('C001','0001','숫자가게','매출처')");
        var f = new frmCAR0030();
        f.Show();
        TestDb.Until(() => f.Visible);
        TestDb.Call(f, "ProNew");
        Assert.Equal("0002", Get<TextBox>(f, "txtCustCd").Text);
    }

    [Fact]
    public void Customer_SavesForTheSeededAdministrator_WithTheSeedsPriceGrades()
    {
        // Logs in as the seeded administrator, and the test expects the save to take that login's
        // price grades; a non-null main form means the login succeeded.
        Assert.NotNull(Start.LoginTests.Login("QUATAFEN", "admin", "0000").main);
        var f = new frmCAR0030();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtCustCd").Text = "K9";
        Get<TextBox>(f, "txtSangho").Text = "새가게";

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("저장 되었습니다."));
        }
        // The business code is read from AppGlobals at assert time rather than assumed to be C001,
        // and the two grades are joined with | so one scalar checks both.
        Assert.Equal("H|H", TestDb.Scalar<string>("SELECT ibgb_030||'|'||slgb_030 FROM CAR030 WHERE saup_030=@S AND custcd_030='K9'", new { S = AppGlobals.CarSaupCD }));
    }

    [Fact]
    public void Customer_SavedAsVatExempt_ReloadsAsExempt_AndItsQuoteLineCarriesNoVat()
    {
        AppGlobals.LogIBGoGb = "A"; AppGlobals.LogSaleGb = "B";
        var f = new frmCAR0030();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtCustCd").Text = "K9";
        Get<TextBox>(f, "txtSangho").Text = "새가게";
        // The VAT and receivable types are set by their display text.
        Get<ComboBox>(f, "cboVat").Text = "면세";
        Get<ComboBox>(f, "cboMiSu").Text = "미관리";
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();

        // A second instance of the screen loads from the database, so the check reads saved
        // values, not the first form's controls.
        var g = new frmCAR0030();
        g.Show();
        TestDb.Until(() => g.Visible);
        var dgv = Get<DataGridView>(g, "dgv");
        // Setting CurrentCell to K9's row fills the detail combos from that row.
        dgv.CurrentCell = dgv.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(r.Cells[0].Value) == "K9").Cells[1];
        Assert.Equal("면세|미관리", Get<ComboBox>(g, "cboVat").Text + "|" + Get<ComboBox>(g, "cboMiSu").Text);

        var q = new frmCAR2100Q();
        q.Show();
        TestDb.Until(() => q.Visible);
        // K9 is picked by its code. Because the customer is exempt, the line must carry no VAT
        // even though it is typed as 과세 below.
        Get<ComboBox>(q, "cboCust").Text = "K9";
        Get<Button>(q, "btnPickCust").PerformClick();
        Get<TextBox>(q, "txtVatGb").Text = "과세"; Get<TextBox>(q, "txtEaQty").Text = "1"; Get<TextBox>(q, "txtEaGa").Text = "2,000";
        // Enter in the unit price box computes the line from 1 unit at 2,000.
        TestDb.Call(q, "txtEaGa_KeyDown", q, new KeyEventArgs(Keys.Enter));
        // net, VAT (a zero shows blank) and total of a taxed product's line of 2,000
        Assert.Equal(new[] { "2,000", "", "2,000" }, new[] { "txtAMT", "txtVAT", "txtHAP" }.Select(n => Get<TextBox>(q, n).Text));
    }

    [Fact]
    public void ContractPrices_SavedAfterAnotherCustomerCodeIsTyped_AreNotWrittenUnderIt()
    {
        // K1 has one contract price for P1 at 1,500 per unit, and K2 has none.
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030) VALUES ('C001','K2','차량가게2','매출처')");
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020) VALUES ('P1','사과')");
        TestDb.Exec("INSERT INTO CAR060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060) VALUES ('C001','K1','P1',0,1500)");
        var f = new frmCAR0060();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtCustCd").Text = "K1";
        // ProSearch loads K1's single price into the grid.
        TestDb.Call(f, "ProSearch");
        Assert.Single(Rows(Get<DataGridView>(f, "dgv")));

        // Typing K2 without searching leaves K1's rows in the grid, and the save must not copy
        // them under K2.
        Get<TextBox>(f, "txtCustCd").Text = "K2";
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();
        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR060 WHERE custcd_060='K2'"));
        // K1's price stays as it was, and nothing is written for K2.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR060 WHERE custcd_060='K1' AND jpcd_060='P1' AND eaga_060=1500"));
    }

    [Fact]
    public void ContractPrices_FractionalPricesKeepTheirCentsWhenTheyPassThroughTheGrid()
    {
        AppGlobals.LogSaleGb = "";                                      // the product's price column H
        // Using 144.25 in both the product and the contract price checks that the two decimal
        // places survive the round trip.
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, stop_020, eagah_020) VALUES ('P1','사과','',144.25)");
        TestDb.Exec("INSERT INTO CAR060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060) VALUES ('C001','K1','P1',0,144.25)");
        var f = new frmCAR0060();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtCustCd").Text = "K1";
        TestDb.Call(f, "ProSearch");
        var dgv = Get<DataGridView>(f, "dgv");
        dgv.CurrentCell = dgv.Rows[0].Cells[2];                         // the row's prices fill the panel
        TestDb.Call(f, "txtEAGA_Leave", f, EventArgs.Empty);             // leaving 낱개가 writes the panel back
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();
        // After the grid and panel round trip, the save must write 144.25, not a rounded value.
        Assert.Equal(144.25m, TestDb.Scalar<decimal>("SELECT eaga_060 FROM CAR060 WHERE custcd_060='K1' AND jpcd_060='P1'"));
        // CommitProduct takes the product from lblJPCD and the price from txtEAGA; 2.5 replaces
        // 144.25 without a Save click.
        Get<Control>(f, "lblJPCD").Text = "P1"; Get<TextBox>(f, "txtEAGA").Text = "2.5";
        TestDb.Call(f, "CommitProduct");                                 // Enter in 낱개가 saves the row at once
        Assert.Equal(2.5m, TestDb.Scalar<decimal>("SELECT eaga_060 FROM CAR060 WHERE custcd_060='K1' AND jpcd_060='P1'"));

        var g = new frmCAR0061();                                        // 매출상품목록: a product added by its name
        g.Show();
        TestDb.Until(() => g.Visible);
        Get<TextBox>(g, "txtCustCd").Text = "K1";
        TestDb.Call(g, "ProSearch");
        Get<TextBox>(g, "txtJEPUM").Text = "사과";
        // AddRowFromJepum adds P1 by the name typed in txtJEPUM.
        TestDb.Call(g, "AddRowFromJepum");
        using (new YesAnswerer()) Get<ToolStripButton>(g, "btnSave").PerformClick();
        // The price saved to CAR061 must again be 144.25, with its cents intact.
        Assert.Equal(144.25m, TestDb.Scalar<decimal>("SELECT eaga_061 FROM CAR061 WHERE custcd_061='K1' AND jpcd_061='P1'"));
    }

    [Fact]
    public void Quote_CostOfALineIsSplitIntoNetAndVat_OnlyWhenTheSaleLineCarriesVat()
    {
        // P1's box cost is 10,001 and P2's is 5,000, with no unit costs.
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, boxgaa_020, eagaa_020) VALUES ('P1','사과',10001,0), ('P2','쌀',5000,0)");
        var f = new frmCAR2100Q();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "15";
        Get<ComboBox>(f, "cboCust").Text = "차량가게1";
        var dgv = Get<DataGridView>(f, "dgv");
        dgv.Rows.Clear();
        // Each line sells one box: P1 as 과세 with VAT, P2 as 면세 with none.
        dgv.Rows.Add("P1", "", "사과", "", "", "", "BOX", "1", "1", "0", "1", "", "20,000", "2,000", "22,000", "과세", "", "20,000");
        dgv.Rows.Add("P2", "", "쌀", "", "", "", "BOX", "1", "1", "0", "1", "", "9,000", "0", "9,000", "면세", "", "9,000");

        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();

        // cost 10,001 on a taxed line: net truncated 9,091, VAT the rest 910; an exempt line keeps its cost as net
        Assert.Equal("9091|910|10001", TestDb.Scalar<string>("SELECT CAST(ibamt_260 AS INT)||'|'||CAST(ibvat_260 AS INT)||'|'||CAST(ibhap_260 AS INT) FROM CAR260 WHERE jpcd_260='P1'"));
        // P2's sale is exempt, so its cost of 5,000 stays entirely net, with zero VAT.
        Assert.Equal("5000|0|5000", TestDb.Scalar<string>("SELECT CAST(ibamt_260 AS INT)||'|'||CAST(ibvat_260 AS INT)||'|'||CAST(ibhap_260 AS INT) FROM CAR260 WHERE jpcd_260='P2'"));
    }

    [Fact]
    public void BillBatch_ListsTheMonthsSumsOfCustomersWithATaxNo_AndSavesTheChosenOnesAsCar240()
    {
        TestDb.Exec("UPDATE CAR030 SET taxno_030='4445566666', name_030='김대표' WHERE custcd_030='K1'");
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030, taxno_030) VALUES ('C001','K2','번호없음','매출처','')");
        // K1 has 면세 sales of 3,000 and 4,000 in March, a 과세 sale of 800, and an April sale of
        // 5,000; K2 has 9,000 but a blank tax number.
        TestDb.Exec(@"INSERT INTO CAR120 (saup_120, custcd_120, ymd_120, hap_120, vatgb_120) VALUES ('C001','K1','20240305',3000,'면세'),
            ('C001','K1','20240320',4000,'면세'), ('C001','K1','20240320',800,'과세'), ('C001','K2','20240305',9000,'면세'), ('C001','K1','20240405',5000,'면세')");
        var f = new frmCARTAXBATCH_02();
        f.Show();
        TestDb.Until(() => f.Visible);
        // March 31 sets both the month searched and the date the batch rows get.
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "31";

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSearch").PerformClick();     // pg_CAR350_sum sums the month's 면세 sales
            // A first search for the month shows no box at all.
            Assert.Empty(answers.Texts);
        }
        var dgv = Get<DataGridView>(f, "dgv");
        var row = Rows(dgv).Single();                                  // K2 has no tax number
        // Only K1's March 면세 sales count: 3,000 + 4,000 = 7,000. The 800 taxed sale and the April
        // 5,000 are left out, and 99 and 99 fill the number and sequence.
        Assert.Equal(new[] { "20240331", "K1", "차량가게1", "99", "99", "식자재외", "7,000", "청구", "4445566666", "김대표" }, row.Skip(1).Take(10));

        // Ticking the first cell selects the row to save.
        dgv.Rows[0].Cells[0].Value = true;
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSave").PerformClick();
        // custcd1 holds the business code itself and custcd2 the customer.
        Assert.Equal(7000, TestDb.Scalar<decimal>("SELECT amt_240 FROM CAR240 WHERE saup_240='C001' AND ymd_240='20240331' AND custcd1_240='C001' AND custcd2_240='K1' AND no_240=99 AND seq_240=99"));

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSearch").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("작업한 자료가 있습니다."));   // the saved batch is shown again
        }
        // Cell 7 of the reloaded row shows the stored 7,000.
        Assert.Equal("7,000", Rows(dgv).Single()[7]);
    }

    [Fact]
    public void BillBatch_TheSavedRowsShownFollowTheDepartmentChosen()
    {
        // Two departments, with K1 in 10 and K2 in 20, each holding a saved batch row for March
        // 31.
        TestDb.Exec("INSERT INTO CAR010 (saup_010, gubun_010, code_010, name_010) VALUES ('C001','P','10','영업1팀'), ('C001','P','20','영업2팀')");
        TestDb.Exec("UPDATE CAR030 SET buse_030='10' WHERE custcd_030='K1'");
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030, buse_030) VALUES ('C001','K2','차량가게2','매출처','20')");
        TestDb.Exec("INSERT INTO CAR240 (saup_240, ymd_240, custcd1_240, custcd2_240, no_240, seq_240, amt_240) VALUES ('C001','20240331','C001','K1',99,99,7000), ('C001','20240331','C001','K2',99,99,9000)");
        var f = new frmCARTAXBATCH_02();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "31";
        Get<ComboBox>(f, "cboBuse").SelectedIndex = 1;                 // 10 영업1팀

        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSearch").PerformClick();

        // Only K1's saved row is shown; cell 2 holds the customer code.
        Assert.Equal(new[] { "K1" }, Rows(Get<DataGridView>(f, "dgv")).Select(r => r[2]));
    }

    [Fact]
    public void CarSalesSlip_SearchReadsCar120OfTheCarBusiness_TheDaysOrderClosingBlocksTheSave_ThenTheSaveRewritesCar120()
    {
        TestDb.Exec("INSERT INTO CAR010 (saup_010, gubun_010, code_010, name_010) VALUES ('C001','M','01','본점센터'), ('C001','P','10','영업1팀')");
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020, vat_020) VALUES ('P1','사과','10kg','BOX',10,'과세'), ('P2','배','5kg','BOX',5,'면세')");
        // Slip 1 of K1 on March 15 has two lines: P1 taxed, 1,091 + 109 = 1,200, and P2 exempt at
        // 1,500.
        TestDb.Exec(@"INSERT INTO CAR120 (saup_120, ymd_120, custcd_120, junno_120, seq_120, jpcd_120, danwi_120, cnt_120, boxqty_120, eaqty_120, sleaga_120, amt_120, vat_120, hap_120, vatgb_120, gubun_120, center_120, buse_120, memo_120) VALUES
            ('C001','20240315','K1',1,1,'P1','BOX',10,1,2,100,1091,109,1200,'과세','매출','01','10',''),
            ('C001','20240315','K1',1,2,'P2','BOX',5,0,3,500,1500,0,1500,'면세','매출','01','10','')");
        var f = new frmCAR1200();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03"; Get<TextBox>(f, "txtDD").Text = "15";
        Get<Control>(f, "txtCustCd").Text = "K1";
        Get<Control>(f, "cboJunNo").Text = "1";
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSearch").PerformClick();
        var g = Get<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1", "P2" }, Rows(g).Select(r => r[0]));
        foreach (var (cbo, code) in new[] { ("cboCenterCd", "01"), ("cboBuseCd", "10") })
        {
            var c = Get<ComboBox>(f, cbo);
            // Selects the item whose text begins with the code; when nothing matches, FindIndex
            // gives -1, which clears the selection.
            c.SelectedIndex = c.Items.Cast<object>().ToList().FindIndex(i => (Convert.ToString(i) ?? "").StartsWith(code));
        }
        // Removing P1 leaves P2 as the only line to save.
        g.Rows.RemoveAt(0);

        // A WJ960 row for that day makes the save stop with the closing message.
        TestDb.Exec("INSERT INTO WJ960 (saup_960, ymd_960, magam_960, sys_update) VALUES ('0001','20240315',1,'17:00')");
        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("주문 마감되었습니다."));
        }
        // Both original lines are still stored, so the refused save changed nothing.
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR120 WHERE custcd_120='K1' AND junno_120=1"));

        // With the closing row deleted, the same save can proceed.
        TestDb.Exec("DELETE FROM WJ960");
        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            // A condition that never holds makes Until wait out its 300 timeout, giving the save
            // time to finish before the checks.
            TestDb.Until(() => false, 300);
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }
        // Only P2 is left in slip 1, so the removed line was deleted from CAR120.
        Assert.Equal("P2", TestDb.Scalar<string>("SELECT group_concat(jpcd_120) FROM CAR120 WHERE saup_120='C001' AND custcd_120='K1' AND junno_120=1"));
        Assert.Equal(0, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ120"));      // the car slip stays in the car tables
        // After the save, one CAR1201 row is expected for the slip.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR1201 WHERE custcd_1201='K1' AND junno_1201=1"));
    }

    [Fact]
    public void TaxInvoiceBatch_RegistersTheCheckedInvoices_ThenIssuesTheRegisteredOnes()
    {
        TestDb.Exec(@"INSERT INTO CAR000 (code_000, sangho_000, name_000, taxno_000, taxid_000, taxpw_000, taxkey_000)
                      VALUES ('C001','차량사업장','대표','1112233333','popid','poppw','key')");
        TestDb.Exec("UPDATE CAR030 SET taxno_030='4445566666', name_030='김대표', email_030='k1@example.com' WHERE custcd_030='K1'");
        // Two 청구 invoices for K1, one in March and one in April.
        TestDb.Exec(@"INSERT INTO CAR230 (saup_230, ymd_230, custcd1_230, custcd2_230, no_230, seq_230, jpnm_230, amt_230, vat_230, hap_230, tranchk_230) VALUES
            ('C001','20240310','C001','K1',1,1,'사과',10000,1000,11000,'청구'),
            ('C001','20240420','C001','K1',1,1,'배',5000,500,5500,'청구')");
        var f = new frmCARTAXTRANS_01();
        f.Show();
        TestDb.Until(() => f.Visible);
        // Only year and month are set, and the search returns the March invoice.
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03";
        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnSearch").PerformClick();
        var dgv = Get<DataGridView>(f, "dgv");
        Assert.Equal("사과", Rows(dgv).Single()[4]);                    // only March

        using (var answers = new YesAnswerer())
        {
            Get<Button>(f, "btnEmailSend").PerformClick();                // nothing registered yet
            // The email send reports on its own schedule, so the test waits up to 5000 for the
            // first box to appear.
            TestDb.Until(() => answers.Texts.Count > 0, 5000);
            // Either message is accepted, because with nothing registered the send stops at one of
            // these two checks.
            Assert.Contains(answers.Texts, t => t.Contains("선택된 행이 없습니다.") || t.Contains("등록)된 세금계산서가 없습니다."));
        }
        dgv.Rows[0].Cells[0].Value = true;
        string doc = "";
        using (new YesAnswerer())
        {
            Get<Button>(f, "btnWebSend").PerformClick();
            // Each poll stores its read in doc and stops once trandoc_230 is set, so doc holds the
            // registered key afterwards.
            TestDb.Until(() => !string.IsNullOrEmpty(doc = TestDb.Scalar<string>("SELECT trandoc_230 FROM CAR230 WHERE ymd_230='20240310'")));
        }
        Assert.False(string.IsNullOrEmpty(doc));
        // Cell 1 of the first grid row shows the same key.
        Assert.Equal(doc, Rows(dgv)[0][1]);

        dgv.Rows[0].Cells[0].Value = true;
        using (new YesAnswerer())
        {
            Get<Button>(f, "btnEmailSend").PerformClick();
            // Issuing is asynchronous, so the test waits until cell 2 reads 발행완료.
            TestDb.Until(() => Rows(dgv)[0][2] == "발행완료", 5000);
        }
        Assert.Equal("발행완료", Rows(dgv)[0][2]);
    }

    [Fact]
    public void MonthClosing_WithTheCustomerEmptied_CarriesEveryCustomersBalance()
    {
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030) VALUES ('C001','K2','차량가게2','매출처')");
        // One March sale each for K1 (1,000) and K2 (2,000).
        TestDb.Exec("INSERT INTO CAR120 (saup_120, ymd_120, custcd_120, hap_120, gubun_120) VALUES ('C001','20240310','K1',1000,'매출'), ('C001','20240310','K2',2000,'매출')");
        var f = new frmCARMAGAM();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024"; Get<TextBox>(f, "txtMM").Text = "03";
        Get<CheckBox>(f, "chkMisu").Checked = true;
        Get<TextBox>(f, "txtCode").Text = "K1";                          // picked earlier, its name since cleared
        Get<TextBox>(f, "txtCust").Text = "";
        // Enter on the emptied name box is what a user would press; the run must then treat the
        // customer as unset, even though txtCode still holds K1.
        TestDb.Call(f, "txtCust_KeyDown", f, new KeyEventArgs(Keys.Enter));

        using (new YesAnswerer()) Get<ToolStripButton>(f, "btnRun").PerformClick();

        // Two CAR320 rows dated 20240400, one for each customer, show that every customer's
        // balance was carried, not only K1's.
        Assert.Equal(2, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR320 WHERE saup_320='C001' AND ymd_320='20240400'"));
    }
}
