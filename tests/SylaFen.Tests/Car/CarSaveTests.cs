using System.Reflection;

namespace SylaFen.Tests.Car;

/// <summary>Answers the message boxes a form shows with 예 (Yes/OK) and keeps their texts.</summary>
public sealed class YesAnswerer : IDisposable
{
    public readonly List<string> Texts = new();
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 50 };

    public YesAnswerer()
    {
        _timer.Tick += (_, _) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || f.GetType().Namespace?.StartsWith("SylaFen") == true) continue;
                var fields = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string);
                Texts.Add(string.Join(" ", fields.Append(f.Text)));
                // Mono's message box marks its buttons by their text, not by DialogResult.
                var yes = f.Controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.Text is "Yes" or "&Yes" or "예" or "OK" or "확인");
                if (yes != null) yes.PerformClick(); else f.Close();
            }
        };
        _timer.Start();
    }

    public void Dispose() { _timer.Stop(); _timer.Dispose(); }
}

/// <summary>Vehicle entry screens: a save writes the rows that the screen's search then shows.</summary>
public class CarSaveTests : IDisposable
{
    public CarSaveTests()
    {
        TestDb.Fresh();
        AppGlobals.CarSaupCD = "C001";
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030, custgb_030) VALUES ('C001','K1','차량가게1','매출처')");
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    private static T Get<T>(object o, string name) => CarReportTests.Get<T>(o, name);

    private static List<string[]> Rows(DataGridView g) =>
        g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
         .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value) ?? "").ToArray()).ToList();

    [Fact]
    public void Receipt_SaveWritesCar140_AndTheSearchShowsItWithTotals()
    {
        var f = new frmCAR1400();
        f.Show();
        TestDb.Until(() => f.Visible);
        Get<TextBox>(f, "txtYY").Text = "2024";
        Get<TextBox>(f, "txtMM").Text = "03";
        Get<TextBox>(f, "txtDD").Text = "15";
        Get<TextBox>(f, "txtCustCd").Text = "K1";
        Get<TextBox>(f, "txtCustNm").Text = "차량가게1";
        Get<TextBox>(f, "txtCash").Text = "10,000";
        Get<TextBox>(f, "txtHalin").Text = "500";

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("저장 하겠습니까?"));
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }

        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR140 WHERE saup_140='C001' AND ymd_140='20240315' AND custcd_140='K1' AND junno_140=1 AND cash_140=10000 AND halin_140=500"));
        var rows = Rows(Get<DataGridView>(f, "dgv"));
        Assert.Equal(new[] { "K1", "차량가게1", "10,000", "", "", "500", "10,500", "", "1" }, rows.Single());
        Assert.Equal("10,500", Get<TextBox>(f, "txtSumKum").Text);
    }

    [Fact]
    public void TaxInvoice_SaveThenSendToPopbill_MarksTheCar230RowAsSent()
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

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR230 WHERE saup_230='C001' AND ymd_230='20240315' AND custcd2_230='K1' AND no_230=1 AND hap_230=11000 AND vat_230=1000"));
        var dgv = Get<DataGridView>(f, "dgv");
        Assert.Equal("사과 외", Rows(dgv).Single()[1]);

        TestDb.Call(f, "dgv_CellClick", dgv, new DataGridViewCellEventArgs(0, 0));   // the user picks the saved invoice
        using (var answers = new YesAnswerer())
        {
            Get<Button>(f, "btnWebSend").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("팝빌로 정상 등록되었습니다."));
        }
        string doc = TestDb.Scalar<string>("SELECT trandoc_230 FROM CAR230 WHERE custcd2_230='K1' AND no_230=1");
        Assert.False(string.IsNullOrEmpty(doc));
        Assert.Equal(doc, Get<TextBox>(f, "txtTranDoc").Text);
    }

    [Fact]
    public void Quote_SaveNumbersTheSlip_AndItsSearchReloadsTheLines()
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
        // 코드 바코드 품명 규격 단위 구분 단위(견적) 입수 박스 낱개 총수량 단가 금액 부가세 합계 과세 메모 박스가
        dgv.Rows.Add("P1", "880001", "사과", "10kg", "BOX", "", "BOX", "10", "2", "0", "20", "1,000", "20,000", "2,000", "22,000", "과세", "", "10,000");

        using (var answers = new YesAnswerer())
        {
            Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.DoesNotContain(answers.Texts, t => t.Contains("오류"));
        }
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM CAR260 WHERE saup_260='C001' AND ymd_260='20240315' AND sangho_260='차량가게1' AND junno_260=1 AND seq_260=1 AND boxqty_260=2 AND hap_260=22000"));

        dgv.Rows.Clear();
        Get<ComboBox>(f, "cboJUNNO").Text = "1";
        Get<ToolStripButton>(f, "btnSearch").PerformClick();
        var row = Rows(dgv).Single();
        Assert.Equal(new[] { "P1", "880001", "사과", "10kg" }, row.Take(4));
        Assert.Equal("22,000", row[14]);
    }
}
