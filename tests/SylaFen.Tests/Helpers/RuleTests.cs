namespace SylaFen.Tests.Helpers;

/// <summary>The quantity, price and VAT rules the slip screens compute with.</summary>
public class RuleTests : IDisposable
{
    /// <summary>
    /// Each test starts from a fresh database, because the price-rule test saves quantity settings
    /// that would otherwise carry over.
    /// </summary>
    public RuleTests() => TestDb.Fresh();

    public void Dispose()
    {
        // Copy to a list first: disposing a form removes it from Application.OpenForms, which
        // would change the collection while it is being enumerated.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    [Fact]
    public void QtyRule_AmountFollowsTheCountingRule()
    {
        // 2 boxes of 12 + 3 each; box price 10,000, each price 900
        Assert.Equal(2_700m, QtyRule.CalcHap(QtyRule.Ea, 2, 3, 12, 10_000, 900));        // 낱개만
        // Boxes and singles priced apart: 2 × 10,000 + 3 × 900 = 22,700.
        Assert.Equal(22_700m, QtyRule.CalcHap(QtyRule.BoxEa, 2, 3, 12, 10_000, 900));    // 박스+낱개
        // The box price is ignored here. The boxes become singles: 2 × 12 + 3 = 27, and 27 × 900 =
        // 24,300.
        Assert.Equal(24_300m, QtyRule.CalcHap(QtyRule.TotQty, 2, 3, 12, 10_000, 900));   // 총수량 27 × 900
        // A box count of 0 is treated as 1: 2 × 1 + 3 = 5.
        Assert.Equal(5m, QtyRule.CalcTot(2, 3, 0));                                      // no box count = 1
    }

    [Fact]
    public void VatSplit_TaxedExemptAndSeparateCustomers()
    {
        // VAT is inside the total: 10,001 / 11 gives 909, and the supply amount takes the rest
        // (9,092), so amt + vat still equals 10,001.
        CustVatRule.Split("포함", "과세", 10_001m, out var amt, out var vat, out var hap);
        Assert.Equal((9_092m, 909m, 10_001m), (amt, vat, hap));
        // VAT is added on top: 10,000 + 1,000 = 11,000.
        CustVatRule.Split("별도", "과세", 10_000m, out amt, out vat, out hap);
        Assert.Equal((10_000m, 1_000m, 11_000m), (amt, vat, hap));
        // A tax-exempt customer gets no VAT, even on a taxed product.
        CustVatRule.Split("면세", "과세", 10_000m, out amt, out vat, out hap);
        Assert.Equal((10_000m, 0m, 10_000m), (amt, vat, hap));
        // A tax-exempt product gets no VAT, even for a VAT-inclusive customer.
        CustVatRule.Split("포함", "면세", 10_000m, out amt, out vat, out hap);
        Assert.Equal((10_000m, 0m, 10_000m), (amt, vat, hap));
        CustVatRule.SplitFromHap("별도", "과세", 11_000m, out amt, out vat, out hap);   // the total never grows here
        Assert.Equal((10_000m, 1_000m, 11_000m), (amt, vat, hap));
    }

    [Fact]
    public void QtyValidator_BlocksAnEmptyLineWithTheRulesMessage()
    {
        var frm = new Form { Text = "매출등록" };
        var box = new TextBox { Text = "" };
        var ea = new TextBox { Text = "0" };
        frm.Controls.AddRange(new Control[] { box, ea });
        frm.Show();
        using (var boxes = new MessageBoxCatcher())
        {
            // The rule's message box is caught while the call returns true; wait up to 2 s for its
            // text to arrive.
            Assert.True(QtyValidator.BlockIfEmpty(frm, QtyRule.BoxEa, box, ea, null!));
            TestDb.Until(() => boxes.Texts.Count > 0, 2000);
            Assert.Contains(boxes.Texts, t => t.Contains("박스수 또는 낱개수를 입력하세요."));
        }
        box.Text = "1";
        // Under BoxEa, one box with 0 singles is enough to pass.
        Assert.False(QtyValidator.BlockIfEmpty(frm, QtyRule.BoxEa, box, ea, null!));
        using (var boxes = new MessageBoxCatcher())
        {
            Assert.True(QtyValidator.BlockIfEmpty(frm, QtyRule.Ea, box, ea, null!));      // 낱개만: a box alone is empty
            TestDb.Until(() => boxes.Texts.Count > 0, 2000);
            Assert.Contains(boxes.Texts, t => t.Contains("낱개수량을 입력하세요."));
        }
    }

    [Fact]
    public void ProductPriceRule_ScreensFollowTheirSidesQuantitySetting()
    {
        // Clear the cached settings before saving, and again after, so the rule reads the saved
        // values.
        AppSetting.Invalidate();
        Assert.True(AppSetting.Save("QTY_SALE", "1", "매출전표"));     // 낱개만
        Assert.True(AppSetting.Save("QTY_BUY", "3", "매입전표"));      // 총수량환산
        AppSetting.Invalidate();

        Assert.Equal(ProductPriceRule.Side.Sale, ProductPriceRule.SideOf("frmSALE001"));
        Assert.Equal(ProductPriceRule.Side.Buy, ProductPriceRule.SideOf("frmDN1100"));
        Assert.True(ProductPriceRule.HideFor("frmDN1200"));             // sale side: 낱개만 hides box price
        Assert.False(ProductPriceRule.ShowBoxQtyFor("frmDN1200"));
        Assert.False(ProductPriceRule.HideFor("frmBUY001"));
        Assert.True(ProductPriceRule.ShowTotQtyFor("frmBUY001"));
        Assert.False(ProductPriceRule.HideFor("frmDN0000"));            // both sides: hidden only if both hide
    }
}
