namespace SylaFen.Tests.Misc;

/// <summary>매입계산서등록 (FRMSEG2401): a purchase bill (tax-exempt, so no VAT) from the chosen supplier to the
/// signed-in business, numbered per day and supplier; the list then shows it.</summary>
public class InvoiceEntryTests : IDisposable
{
    public InvoiceEntryTests()
    {
        TestDb.Fresh();
        MiscData.InsertDay();
    }

    public void Dispose() => MiscUi.CloseAll();

    [Fact]
    public void SavedBills_HaveNoVat_AndTakeTheNextNumberOfTheDay()
    {
        var f = MiscUi.Open(MiscUi.Login(), "FRMSEG2401");
        MiscUi.Get<TextBox>(f, "txtJpnm").Text = "배";
        MiscUi.Get<TextBox>(f, "txtAmt").Text = "16,000";
        Assert.Contains(MiscUi.Click(f, "btnSave"), t => t.Contains("공급자(매입처)를 선택하세요."));

        foreach (var amt in new[] { "16,000", "5,000" })
        {
            MiscUi.Get<TextBox>(f, "txtCode1").Text = "V1";            // as the supplier search fills it
            MiscUi.Get<TextBox>(f, "txtJpnm").Text = "배";
            MiscUi.Get<TextBox>(f, "txtCnt").Text = "2";
            MiscUi.Get<TextBox>(f, "txtAmt").Text = amt;
            MiscUi.Click(f, "btnSave");
        }

        var bills = TestDb.Scalar<string>(@"SELECT GROUP_CONCAT(no_240 || ':' || CAST(amt_240 AS INT) || ':' || CAST(vat_240 AS INT) || ':' || CAST(hap_240 AS INT), ' ')
                                            FROM (SELECT * FROM WJ240 WHERE custcd1_240='V1' AND jpnm_240='배' ORDER BY no_240)");
        Assert.Equal("2:16000:0:16000 3:5000:0:5000", bills);          // the day already holds bill 1 of V1 (MiscData)
    }
}
