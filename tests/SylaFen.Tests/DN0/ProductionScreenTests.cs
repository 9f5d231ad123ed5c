/*
 * Checks the production slip screen. With slip 1 already on 2024-03-15, a new slip typed with
 * number 0 must be saved as number 2. Its BOX line's price of 1,200 must also replace the
 * product's boxgaa_020 of 100. Searching slip 1 afterwards must show the seeded EA line.
 */
namespace SylaFen.Tests.DN0;

/// <summary>생산등록 (FRMDN0099): a production slip (WJ099) gets the day's next number; a BOX line also sets the product's box price A.</summary>
public class ProductionScreenTests : IDisposable
{
    public ProductionScreenTests()
    {
        TestDb.Fresh();
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, boxgaa_020, vat_020) VALUES ('P1', '두부', 100, '과세')");
        TestDb.Exec("INSERT INTO WJ099 (saup_099, ymd_099, custcd_099, junno_099, seq_099, jpcd_099, eaqty_099, boxqty_099, eaga_099, boxga_099) VALUES ('0001', '20240315', '00000', 1, 1, 'P1', 5, 0, 10, 0)");
    }

    public void Dispose() => Dn0.CloseAll();

    [Fact]
    public void Dn0099_NewSlipIsNumberedAfterTheDaysLastAndListed()
    {
        var f = Dn0.Open("FRMDN0099");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtYY", "2024"); Dn0.Set(f, "txtMM", "03"); Dn0.Set(f, "txtDD", "15");
        Dn0.F<ComboBox>(f, "cboJUNNO").Text = "0";
        var g = Dn0.F<DataGridView>(f, "dgv");
        g.Rows.Clear();
        // Quantity 3 at 1,200 gives 3,600 plus 360 VAT = 3,960, which the assert reads back as
        // boxqty, boxga and hap of slip 2.
        g.Rows.Add("P1", "", "두부", "", "", "생산", "BOX", "3", "1,200", "3,600", "360", "3,960", "과세");
        TestDb.Call(f, "ProSave");

        Assert.Contains(boxes.Texts, t => t.Contains("저장 되었습니다."));
        Assert.Equal("3/1200/3960", TestDb.Scalar<string>("SELECT CAST(boxqty_099 AS INT) || '/' || CAST(boxga_099 AS INT) || '/' || CAST(hap_099 AS INT) FROM WJ099 WHERE junno_099=2"));
        Assert.Equal(1200, TestDb.Scalar<int>("SELECT boxgaa_020 FROM WJ020 WHERE jpcd_020='P1'"));

        Dn0.F<ComboBox>(f, "cboJUNNO").Text = "1";
        TestDb.Call(f, "ProSearch");
        Assert.Equal(new[] { "P1" }, Dn0.Column(g, 0));
        Assert.Equal("EA", g.Rows[0].Cells[6].Value);
    }
}
