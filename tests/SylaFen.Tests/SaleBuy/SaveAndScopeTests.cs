using SylaFen.Tests.Car;

namespace SylaFen.Tests.SaleBuy;

/// <summary>The screens that write (월기초미지급, 세금계산서 전자발행) and the employee scope of the ledgers, each on a
/// fresh database with its own login.</summary>
public class SaveAndScopeTests : IDisposable
{
    public SaveAndScopeTests() => TestDb.Fresh();

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    [Fact]
    public void MonthStartPayables_SaveWritesWj320DayZero_AndTheSearchShowsIt()
    {
        TestDb.Exec(@"INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, stop_030) VALUES
            ('0001','V1','농장1','매입처',''), ('0001','V2','농장2','매입처','중단'), ('0001','C1','가게1','매출처','')");
        var f = SaleBuy.Open(SaleBuy.Login(), "FRMBUY320");
        SaleBuy.Box(f, "txtYY")!.Text = "2024";
        SaleBuy.Box(f, "txtMM")!.Text = "03";
        Assert.Empty(SaleBuy.Search(f));
        var dgv = SaleBuy.Grid(f, "dgv");
        Assert.Equal(new[] { "V1", "농장1", "0" }, SaleBuy.Rows(dgv).Single().Take(3));   // stopped and sales customers are not listed

        dgv.Rows[0].Cells[2].Value = "7,000";
        using (var answers = new YesAnswerer())
        {
            SaleBuy.Get<ToolStripButton>(f, "btnSave").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("저장 되었습니다."));
        }

        Assert.Equal(7000m, TestDb.Scalar<decimal>("SELECT ibhap_320 FROM WJ320 WHERE saup_320='0001' AND ymd_320='20240300' AND custcd_320='V1'"));
        SaleBuy.Search(f);
        Assert.Equal("7,000", SaleBuy.Rows(dgv).Single()[2]);
    }

    [Fact]
    public void MonthStartPayables_SaveLeavesTheSameCodesRowOfAnotherBusinessAlone()
    {
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, stop_030) VALUES ('0001','V1','농장1','매입처','')");
        TestDb.Exec("INSERT INTO WJ320 (saup_320, ymd_320, custcd_320, ibhap_320) VALUES ('0000','20240300','V1',5000)");
        var f = SaleBuy.Open(SaleBuy.Login(), "FRMBUY320");
        SaleBuy.Box(f, "txtYY")!.Text = "2024";
        SaleBuy.Box(f, "txtMM")!.Text = "03";
        SaleBuy.Search(f);
        SaleBuy.Grid(f, "dgv").Rows[0].Cells[2].Value = "7,000";
        using (new YesAnswerer()) SaleBuy.Get<ToolStripButton>(f, "btnSave").PerformClick();

        Assert.Equal(5000m, TestDb.Scalar<decimal>("SELECT ibhap_320 FROM WJ320 WHERE saup_320='0000' AND ymd_320='20240300' AND custcd_320='V1'"));
        Assert.Equal(7000m, TestDb.Scalar<decimal>("SELECT ibhap_320 FROM WJ320 WHERE saup_320='0001' AND ymd_320='20240300' AND custcd_320='V1'"));
    }

    [Fact]
    public void TaxInvoiceIssue_SendsTheMonthsUnsentInvoiceToPopbill_AndMarksItSent()
    {
        TestDb.Exec("UPDATE WJ000 SET name_000='대표', taxno_000='1112233333', taxid_000='popid', taxpw_000='poppw', taxkey_000='key' WHERE code_000='0001'");
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, taxno_030, name_030) VALUES ('0001','C1','가게1','매출처','4445566666','김대표')");
        TestDb.Exec(@"INSERT INTO WJ230 (saup_230, ymd_230, custcd1_230, custcd2_230, no_230, jpnm_230, amt_230, vat_230, hap_230, tranymd_230, trandoc_230) VALUES
            ('0001','20240315','0001','C1',1,'사과 외',10000,1000,11000,'',''), ('0001','20240415','0001','C1',1,'다음달',5000,500,5500,'','')");
        var f = SaleBuy.Open(SaleBuy.Login(), "FRMTAXTRANS_01");
        SaleBuy.Box(f, "txtYY")!.Text = "2024";
        SaleBuy.Box(f, "txtMM")!.Text = "03";
        Assert.Empty(SaleBuy.Search(f));
        var dgv = SaleBuy.Grid(f, "dgv");
        Assert.Contains("(미전송)", SaleBuy.Rows(dgv).Single());

        using (var answers = new YesAnswerer())
        {
            SaleBuy.Get<Button>(f, "btnWebSend").PerformClick();
            Assert.Contains(answers.Texts, t => t.Contains("성공 1건, 실패 0건"));
        }

        string doc = TestDb.Scalar<string>("SELECT trandoc_230 FROM WJ230 WHERE ymd_230='20240315'");
        Assert.Equal("0001" + SaleBuy.Today + "0001", doc);
        Assert.Equal("", TestDb.Scalar<string>("SELECT trandoc_230 FROM WJ230 WHERE ymd_230='20240415'"));
        SaleBuy.Search(f);
        Assert.Contains("전송 " + SaleBuy.Today, SaleBuy.Rows(dgv).Single());
    }

    [Fact]
    public void EmployeeWithOwnScope_SeesOnlyTheirCustomers_AndIsRefusedAnotherOfficesCustomer()
    {
        SaleBuy.SeedRows();
        TestDb.Exec("INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320) VALUES ('0001','C2',@D,1100,0,0,0,0,0,0)", new { D = SaleBuy.Today });
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0001','2001','영업1','pw')");
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050, scope_050) VALUES ('0001','2001','영업1',1)");
        TestDb.Exec(@"INSERT INTO MENU021 (saupgb, empcd, funcgb, unitgb, progid)
                      SELECT '0001','2001', funcgb, unitgb, progid FROM MENU020 WHERE progid IN ('FRMSALE001','FRMSALE002')");
        var main = SaleBuy.Login("2001", "pw");

        var summary = SaleBuy.Open(main, "FRMSALE002");
        Assert.Empty(SaleBuy.Search(summary));
        Assert.Equal(new[] { "C1" }, SaleBuy.Rows(SaleBuy.Grid(summary, "dgv")).Select(r => r[0]));   // own customer only, no office subtotal

        var daily = SaleBuy.Open(main, "FRMSALE001");
        SaleBuy.Box(daily, "txtCustNm")!.Text = "가게2";
        SaleBuy.Box(daily, "txtCustCd")!.Text = "C2";
        Assert.Contains(SaleBuy.Search(daily), m => m.Contains("본인 담당 매출처가 아닙니다."));
        Assert.Empty(SaleBuy.Rows(SaleBuy.Grid(daily, "dgv")));
    }

    [Fact]
    public void AnnualProductSales_OfAnEmployeeWithOwnScope_CountOnlyTheirCustomersSales()
    {
        SaleBuy.SeedRows();
        TestDb.Exec("INSERT INTO SEP010 (saupgb, empcd, empnm, password) VALUES ('0001','2001','영업1','pw')");
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050, scope_050) VALUES ('0001','2001','영업1',1)");
        TestDb.Exec(@"INSERT INTO MENU021 (saupgb, empcd, funcgb, unitgb, progid)
                      SELECT '0001','2001', funcgb, unitgb, progid FROM MENU020 WHERE progid = 'FRMSALE026'");
        var f = SaleBuy.Open(SaleBuy.Login("2001", "pw"), "FRMSALE026");
        Assert.Empty(SaleBuy.Search(f));

        var rows = SaleBuy.Rows(SaleBuy.Grid(f, "dgv"));
        Assert.Equal(new[] { "P1", "사과", "2,200", "2,200" }, rows[0].Take(2).Concat(rows[0].Skip(13)));   // this month's column and total: C1 only, not C2's 1,100
        Assert.Equal(new[] { "", "합계", "2,700", "2,700" }, rows[2].Take(2).Concat(rows[2].Skip(13)));
    }
}
