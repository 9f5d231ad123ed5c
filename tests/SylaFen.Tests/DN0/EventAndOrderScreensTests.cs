/*
 * Checks the event box-price lookup and the per-customer daily order sequence screen against a
 * shared seed of products P1 and P2 from supplier V1 and customers V1 and C1. The lookup is driven
 * through its combos and its search button, and the order screen through its private ProSearch and
 * ProSave. Message box texts are collected to check the prompts each one shows.
 */
namespace SylaFen.Tests.DN0;

/// <summary>행사박스단가조회 (FRMDN0027) and 일배주문순서 (FRMDN0062).</summary>
public class EventAndOrderScreensTests : IDisposable
{
    public EventAndOrderScreensTests()
    {
        TestDb.Fresh();
        // P1's boxgac_020 of 31,000 is the master price the lookup must show beside the event
        // price when grade C is chosen.
        TestDb.Exec(@"INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, boxgab_020, eagab_020, boxgac_020, custcd_020) VALUES
            ('P1', '사과', '10kg', 30000, 3000, 31000, 'V1'), ('P2', '배', '5kg', 20000, 2000, 21000, 'V1')");
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030) VALUES ('0001', 'V1', '청과상회'), ('0001', 'C1', '가게1')");
    }

    public void Dispose() => Dn0.CloseAll();

    [Fact]
    public void Dn0027_ShowsTheChosenEventsPricesBesideTheMasterPricesOfTheGrade()
    {
        // Two events exist but only 봄행사 (seq 5) is picked, so P2, priced under event 6 only, must
        // not be listed.
        TestDb.Exec("INSERT INTO WJ025 (saup_025, seq_025, event_025) VALUES ('0001', 5, '봄행사'), ('0001', 6, '여름행사')");
        TestDb.Exec(@"INSERT INTO WJ026 (saup_026, seq_026, jpcd_026, cnt_026, slboxga_026, sleaga_026) VALUES
            ('0001', 5, 'P1', 1, 25000, 2500), ('0001', 6, 'P2', 1, 15000, 1500)");
        var f = Dn0.Open("FRMDN0027");
        using var boxes = new MessageBoxCatcher();
        Dn0.F<ComboBox>(f, "cboEvent").SelectedItem = "봄행사";
        Dn0.F<ComboBox>(f, "cboDANGB").SelectedItem = "C";
        Dn0.F<ToolStripButton>(f, "btnSearch").PerformClick();

        Assert.Empty(boxes.Texts);
        var g = Dn0.F<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P1" }, Dn0.Column(g, 1));
        Assert.Equal(new[] { "25,000", "31,000", "청과상회" },
            new[] { g.Rows[0].Cells["slboxga"].Value, g.Rows[0].Cells["mst_box"].Value, g.Rows[0].Cells["sangho"].Value });
    }

    [Fact]
    public void Dn0062_ListsTheCustomersItemsInOrderAndSavesTheNewOrder()
    {
        // C1 has P1 at seq 2 and P2 at seq 1, so the search lists P2 first. C2's row must stay
        // untouched by C1's save.
        TestDb.Exec(@"INSERT INTO WJ062 (saup_062, custcd_062, jpcd_062, seq_062, no_062) VALUES
            ('0001', 'C1', 'P1', 2, 2), ('0001', 'C1', 'P2', 1, 1), ('0001', 'C2', 'P1', 1, 1)");
        var f = Dn0.Open("FRMDN0062");
        using var boxes = new MessageBoxCatcher();
        Dn0.Set(f, "txtCustCd", "C1");
        TestDb.Call(f, "ProSearch");
        var g = Dn0.F<DataGridView>(f, "dgv");
        Assert.Equal(new[] { "P2", "P1" }, Dn0.Column(g, 1));
        Assert.Equal("가게1", Dn0.F<TextBox>(f, "txtCustNm").Text);

        // Column 5 holds the order number. P2's new value 7 is read back from no_062, and the
        // total count of 3 shows the save changed rows in place.
        g.Rows[0].Cells[5].Value = "7";
        TestDb.Call(f, "ProSave");

        Assert.Contains(boxes.Texts, t => t.Contains("저장이 완료되었습니다."));
        Assert.Equal(7, TestDb.Scalar<int>("SELECT no_062 FROM WJ062 WHERE custcd_062='C1' AND jpcd_062='P2' AND seq_062=1"));
        Assert.Equal(3, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ062"));
    }

    [Fact]
    public void Dn0062_WithoutCustomerAsksForOne()
    {
        var f = Dn0.Open("FRMDN0062");
        using var boxes = new MessageBoxCatcher();
        TestDb.Call(f, "ProSearch");
        // The prompt may appear after ProSearch returns, so this polls until a box is caught, with
        // a limit of 2000.
        TestDb.Until(() => boxes.Texts.Count > 0, 2000);
        Assert.Contains(boxes.Texts, t => t.Contains("거래처를 입력해주세요."));
    }
}
