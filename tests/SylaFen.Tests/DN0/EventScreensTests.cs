/*
 * Checks the event head and event line screens against seeded event 5 (봄행사, March), which has one
 * line for P1, and products P1 and P2 of supplier V1. FRMDN0025 is driven through ProNew and
 * ProSave. FRMDN0026 is driven through ProSearch and ProSave after its sequence combo is set. The
 * first two saves must report 저장 완료, and event 5's lines must survive whatever the other event
 * saves.
 */
namespace SylaFen.Tests.DN0;

/// <summary>행사등록 (FRMDN0025) and 행사관리(박스) (FRMDN0026): an event's head (WJ025) and its product prices (WJ026).</summary>
public class EventScreensTests : IDisposable
{
    public EventScreensTests()
    {
        TestDb.Fresh();
        TestDb.Exec(@"INSERT INTO WJ020 (jpcd_020, jpnm_020, boxgab_020, eagab_020, custcd_020) VALUES
            ('P1', '사과', 30000, 3000, 'V1'), ('P2', '배', 20000, 2000, 'V1')");
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030) VALUES ('0001', 'V1', '청과상회')");
        TestDb.Exec("INSERT INTO WJ025 (saup_025, seq_025, event_025, stymd_025, edymd_025) VALUES ('0001', 5, '봄행사', '20240301', '20240331')");
        // Event 5's single line (cnt 1, P1) is the row the new event's save must leave in place.
        TestDb.Exec("INSERT INTO WJ026 (saup_026, seq_026, cnt_026, jpcd_026, slboxga_026, sleaga_026, ibeaga_026) VALUES ('0001', 5, 1, 'P1', 25000, 2500, 2000)");
    }

    public void Dispose() => Dn0.CloseAll();

    [Fact]
    public void Dn0025_NewEventGetsTheNextNumberAndSavesItsLines()
    {
        var f = Dn0.Open("FRMDN0025");
        using var boxes = new MessageBoxCatcher();
        // 5 is the highest seq seeded, so ProNew is expected to offer 6.
        TestDb.Call(f, "ProNew");
        Assert.Equal("6", Dn0.F<ComboBox>(f, "cboSeq").Text);
        Dn0.F<ComboBox>(f, "cboEvent").Text = "가을행사";
        Dn0.F<DateTimePicker>(f, "dtpStart").Value = new DateTime(2024, 9, 1);
        Dn0.F<DateTimePicker>(f, "dtpEnd").Value = new DateTime(2024, 9, 30);
        // Cells follow the grid's column order. The last value, 2,200, must land in sleaga_026 as
        // 2200, as checked below.
        Dn0.F<DataGridView>(f, "dgv").Rows.Add(1, "P2", "배", "", "", "1,800", "2,200");
        TestDb.Call(f, "ProSave");

        Assert.Contains(boxes.Texts, t => t.Contains("저장 완료."));
        Assert.Equal("가을행사/20240901/20240930", TestDb.Scalar<string>("SELECT event_025 || '/' || stymd_025 || '/' || edymd_025 FROM WJ025 WHERE seq_025=6"));
        Assert.Equal(2200, TestDb.Scalar<int>("SELECT sleaga_026 FROM WJ026 WHERE seq_026=6 AND jpcd_026='P2'"));
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ026 WHERE seq_026=5"));   // the other event keeps its lines
    }

    [Fact]
    public void Dn0026_ShowsTheEventsBoxPricesAndSavesChangedOnes()
    {
        var f = Dn0.Open("FRMDN0026");
        using var boxes = new MessageBoxCatcher();
        Dn0.F<ComboBox>(f, "cboSeq").Text = "5";
        TestDb.Call(f, "ProSearch");
        var g = Dn0.F<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1" }, Dn0.Column(g, 2));
        Assert.Equal("30,000", g.Rows[0].Cells[8].Value?.ToString());     // grade B box price of the product

        // Column 6 is edited as the event box price. 24,000 typed with a comma must come back as
        // 24000 in slboxga_026.
        g.Rows[0].Cells[6].Value = "24,000";
        TestDb.Call(f, "ProSave");

        Assert.Contains(boxes.Texts, t => t.Contains("저장 완료."));
        Assert.Equal(24000, TestDb.Scalar<int>("SELECT slboxga_026 FROM WJ026 WHERE seq_026=5 AND jpcd_026='P1'"));
    }

    [Fact]
    public void Dn0026_ALineWhoseProductHasNoSupplierIsListedAndKeptOnSave()
    {
        // P3 has no custcd_020, so a join to the supplier must not drop its line from the list or
        // from the save.
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020) VALUES ('P3', '감')");
        TestDb.Exec("INSERT INTO WJ026 (saup_026, seq_026, cnt_026, jpcd_026, slboxga_026, sleaga_026, ibeaga_026) VALUES ('0001', 5, 2, 'P3', 9000, 900, 800)");
        var f = Dn0.Open("FRMDN0026");
        using var boxes = new MessageBoxCatcher();
        Dn0.F<ComboBox>(f, "cboSeq").Text = "5";
        TestDb.Call(f, "ProSearch");
        Assert.Contains("P3", Dn0.Column(Dn0.F<DataGridView>(f, "dgv"), 2));
        TestDb.Call(f, "ProSave");

        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ026 WHERE seq_026=5 AND jpcd_026='P3'"));
    }
}
