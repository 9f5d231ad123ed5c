/*
 * Each test runs on a freshly reset database, seeded by the constructor with two products and two
 * accounts, adds the rows its one job needs, builds a Core service directly over its repository
 * and the shared connection provider, and checks the figures the screens would show. Async service
 * methods are run to completion with GetAwaiter().GetResult(). Dates are eight-character strings,
 * and a day of "00" marks a month's carried-in row, as the opening-balance and stock tests rely
 * on. Only the login test uses its own connection string instead of the shared provider.
 */
using SylaFen.Contracts;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen.Tests.Core;

/// <summary>One job of each other Core service, built as the screens build it, on rows inserted here.</summary>
public class OtherJobsTests
{
    /// <summary>
    /// The provider every service in this class is built over, except the login service.
    /// </summary>
    private static IDbConnectionProvider Db => WinFormsDbConnectionProvider.Instance;

    /// <summary>
    /// xUnit makes a new instance for each test, so the reset and the seed rows below run before
    /// every test and no test sees another's inserts.
    /// </summary>
    public OtherJobsTests()
    {
        TestDb.Fresh();
        // P1's 10 per box and its value of 100 feed the worked totals below (3 boxes x 10 + 5 =
        // 35, 8 EA x 100 = 800). P2's name 배 sorting before 사과 fixes the item search's expected
        // order.
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020, eagaa_020, carname_020, stop_020) VALUES ('P1','사과','10kg','BOX',10,100,'','사용'), ('P2','배','5kg','BOX',5,200,'','사용')");
        // C1 is a sales customer and V1 a supplier, both in business 0001. Later tests attach
        // products to V1 and check that V1's rows stay out of C1's figures.
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, custgb_030, buse_030) VALUES ('0001','C1','가게1','매출처','B1'), ('0001','V1','농장1','매입처','B1')");
    }

    [Fact]
    public void DailyPurchasesByDay_OpeningBalanceAndOneRowPerDay()
    {
        // Worked figures: the 0300 carry-in of 700, plus March 5's 1100 less its 400 cash, all
        // fall before the 06 start, giving 1400. The two March 6 rows merge into one day: 550 +
        // 220 = 770, with the 100 paid by bank showing as slkum.
        TestDb.Exec(@"INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, ibamt_320, ibvat_320, ibhap_320, ibbphap_320, ibcash_320, ibcard_320, ibbank_320, ibbill_320, ibhalin_320) VALUES
            ('0001','V1','20240300',0,0,700,0,0,0,0,0,0),
            ('0001','V1','20240305',1000,100,1100,0,400,0,0,0,0),
            ('0001','V1','20240306',500,50,550,0,0,0,0,0,0),
            ('0001','V1','20240306',200,20,220,0,0,0,100,0,0)");

        var r = new PurchaseService(new PurchaseRepository(Db)).GetDailyByCust(new LedgerQuery { Saup = "0001", StartYmd = "20240306", EndYmd = "20240331" });

        Assert.Equal(700 + 1100 - 400, r.OpeningBalance);             // month carry-in plus days before the start
        var day = Assert.Single(r.Rows);
        Assert.Equal("20240306", day.ymd_320);
        Assert.Equal(770, day.ibhap);
        Assert.Equal(100, day.slkum);
    }

    [Fact]
    public void DailyStock_PivotsTheDayAndTotalsTheAmount_ModeDropsIdleItems()
    {
        TestDb.Exec(@"INSERT INTO WJ310 (saup_310, center_310, jpcd_310, ymd_310, eaibgo_310, eamvibgo_310, eaibbp_310, easale_310, easlbp_310, eamvchulgo_310, easilsa_310) VALUES
            ('0001','M1','P1','20240300',5,0,0,0,0,0,0),
            ('0001','M1','P1','20240315',8,0,0,5,0,0,0),
            ('0001','M1','P2','20240300',0,0,0,0,0,0,0)");
        var svc = new StockService(new StockRepository(Db));

        // Worked for P1: the carry-in of 5 is eajun, the 15th brings in 8 and sells 5, so eahun is
        // 5 + 8 - 5 = 8. All mode still counts P2, which has no movement and no stock, giving a
        // total count of 2.
        var all = svc.GetStock(new StockQuery { Saup = "0001", PeriodStartYmd = "20240300", AsOfYmd = "20240315", Mode = StockSearchMode.All });
        Assert.Equal(2, all.TotalCount);
        var p1 = all.Rows.Single(x => x.jpcd == "P1");
        Assert.Equal(5, p1.eajun);
        Assert.Equal(8, p1.eaibgo);
        Assert.Equal(8, p1.eahun);
        Assert.Equal(800, all.TotalAmt);                               // 8 EA x 100

        // The same day in InOutHasStock mode drops P2, leaving only the product that moved.
        var moved = svc.GetStock(new StockQuery { Saup = "0001", PeriodStartYmd = "20240300", AsOfYmd = "20240315", Mode = StockSearchMode.InOutHasStock });
        Assert.Equal(new[] { "P1" }, moved.Rows.Select(x => x.jpcd));
    }

    [Fact]
    public void Procurement_SalesPeriodFromAnEarlierMonth_CountsThatMonthsSalesButNotItsStock()
    {
        TestDb.Exec(@"INSERT INTO WJ310 (saup_310, center_310, jpcd_310, ymd_310, eaibgo_310, eaibbp_310, easale_310, easlbp_310) VALUES
            ('0001','M1','P1','20240220',0,0,10,0),
            ('0001','M1','P1','20240300',5,0,0,0),
            ('0001','M1','P1','20240310',0,0,2,0)");

        // The sales period starts in February, but stock still starts from March's carry-in row.
        // That gives a sale of 10 + 2 = 12, a stock of 5 - 2 = 3, and the bu of 9 asserted below.
        var r = new StockService(new StockRepository(Db)).GetProcurement(new StockQuery { Saup = "0001", PeriodStartYmd = "20240201", AsOfYmd = "20240315", Mode = StockSearchMode.All });

        var p1 = Assert.Single(r.Rows);
        Assert.Equal(12, p1.sale);                                     // February's 10 and March's 2
        Assert.Equal(3, p1.eahun);                                     // stock from March's opening only
        Assert.Equal(9, p1.bu);
    }

    [Fact]
    public void DailySalesPreview_CarriesBothBalances_AndEmptyDayLeavesSumsNull()
    {
        // The 0300 row of 300 is both the month carry-in and, as nothing falls between it and the
        // 10th, the previous carryover for that day. The 90 cash received on the 10th is what the
        // month sum reports as ibgum.
        TestDb.Exec(@"INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slamt_320, slvat_320, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320, ibhap_320) VALUES
            ('0001','C1','20240300',0,0,300,0,0,0,0,0,0,0),
            ('0001','C1','20240310',900,90,990,0,90,0,0,0,0,0)");
        TestDb.Exec("INSERT INTO WJ120 (ymd_120, custcd_120, junno_120, seq_120, jpcd_120, eaqty_120, hap_120) VALUES ('20240310','C1','1',1,'P1',10,990)");
        var svc = new SalesDailyReportService(Db);

        SalesDailyReport day = svc.GetForCustomerAsync("0001", "20240310", "20240300", "C1").GetAwaiter().GetResult();
        Assert.Equal(300, day.PrevCarryover);
        Assert.Equal(300, day.MonthCarryIn);
        Assert.Equal("사과", Assert.Single(day.Details).jpnm);
        Assert.Equal(990, day.DaySum!.slhap);
        Assert.Equal(90, day.MonthSum!.ibgum);

        // The 11th has no rows, so DaySum comes back null. Its carryover takes in the 10th: 300 +
        // 990 - 90 = 1200.
        var quiet = svc.GetForCustomerAsync("0001", "20240311", "20240300", "C1").GetAwaiter().GetResult();
        Assert.Null(quiet.DaySum);
        Assert.Equal(300 + 990 - 90, quiet.PrevCarryover);
    }

    [Fact]
    public void ExpenseLedger_ShowsDashedDatesAndNamesInDateOrder_FilteredByAccount()
    {
        // Kind G rows name the expense accounts and kind D rows name the managers, and the ledger
        // joins both names onto each expense. The expenses are inserted newest first, so the
        // ascending dashed dates prove the result is sorted rather than kept in insert order.
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','G','210','식대'), ('0001','G','220','유류'), ('0001','D','M1','홍길동')");
        TestDb.Exec(@"INSERT INTO WJ200 (saup_200, ymd_200, seq_200, code_200, manager_200, ibgum_200, chulgum_200, memo_200) VALUES
            ('0001','20240312',1,'220','M1',0,30000,'주유'), ('0001','20240311',1,'210','M1',0,12000,'점심')");
        var svc = new ExpenseService(new ExpenseRepository(Db));

        var rows = svc.GetExpenseLedger(new LedgerQuery { Saup = "0001", StartYmd = "20240301", EndYmd = "20240331" });
        Assert.Equal(new[] { "2024-03-11", "2024-03-12" }, rows.Select(r => r.ymd));
        Assert.Equal("식대", rows[0].gname);
        Assert.Equal("홍길동", rows[0].mname);

        // Setting AcctCd narrows the same month to account 220, the fuel line of 30000.
        var fuel = svc.GetExpenseLedger(new LedgerQuery { Saup = "0001", StartYmd = "20240301", EndYmd = "20240331", AcctCd = "220" });
        Assert.Equal(30000, Assert.Single(fuel).chulgum);
    }

    [Fact]
    public void MoveLedger_TotalsBoxesAsUnits_AndFiltersTheReceivingCentre()
    {
        // Filtering by M2 matches the receiving centre, yet the row reports M1, the sender. The
        // move to M3 falls outside the filter.
        TestDb.Exec("INSERT INTO WJ160 (ymd_160, frcenter_160, tocenter_160, jpcd_160, boxqty_160, eaqty_160) VALUES ('20240305','M1','M2','P1',3,5), ('20240306','M1','M3','P2',1,0)");
        var svc = new MoveService(new MoveRepository(Db));

        var toM2 = svc.GetMoveLedger(new LedgerQuery { Saup = "0001", StartYmd = "20240301", EndYmd = "20240331", Center = "M2" });
        var row = Assert.Single(toM2);
        Assert.Equal("M1", row.center);                                 // shows the sending side
        Assert.Equal(35, row.totqty);                                   // 3 boxes x 10 + 5
    }

    [Fact]
    public void ItemSearch_MatchesCodeOrName_InNameOrder()
    {
        // The keyword 배 matches only P2. With no keyword both products come back in name order.
        var rows = new GaInquiryService(new GaRepository(Db)).GetItemList(new GaItemQuery { Saup = "0001", Kw = "배" });
        Assert.Equal("P2", Assert.Single(rows).jpcd);
        var all = new GaInquiryService(new GaRepository(Db)).GetItemList(new GaItemQuery { Saup = "0001" });
        Assert.Equal(new[] { "배", "사과" }, all.Select(r => r.jpnm));
    }

    [Fact]
    public void ChangePassword_UpdatesEmployeeAndSalesRep_AndRefusesWrongOldPassword()
    {
        // The wrong old password must return ok false with the message and change nothing. The
        // right one must write the new password to both SEP010 and WJ050, which the two scalar
        // reads check.
        TestDb.Exec("INSERT INTO WJ050 (saup_050, sacd_050, sanm_050, pass_050) VALUES ('0001','QUATAFEN','관리자','admin')");
        var svc = new AccountService(Db);

        var wrong = svc.ChangePasswordAsync("QUATAFEN", "nope", "newpw").GetAwaiter().GetResult();
        Assert.False(wrong.ok);
        Assert.Equal("현재 비밀번호가 맞지 않습니다.", wrong.message);

        var ok = svc.ChangePasswordAsync("QUATAFEN", "admin", "newpw").GetAwaiter().GetResult();
        Assert.True(ok.ok);
        Assert.Equal("newpw", TestDb.Scalar<string>("SELECT password FROM SEP010 WHERE empcd='QUATAFEN'"));
        Assert.Equal("newpw", TestDb.Scalar<string>("SELECT pass_050 FROM WJ050 WHERE sacd_050='QUATAFEN'"));
    }

    [Fact]
    public void CarDailySalesByDay_OpeningBalanceFromTheMonthStart()
    {
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030) VALUES ('0001','K1','차량거래처')");
        // The 1000 carried into March is the whole opening balance for a period starting the 15th,
        // since nothing falls on days 1 to 14. The sale on the 20th is the period's only row.
        TestDb.Exec(@"INSERT INTO CAR320 (saup_320, custcd_320, ymd_320, slamt_320, slvat_320, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320) VALUES
            ('0001','K1','20240300',0,0,1000,0,0,0,0,0,0), ('0001','K1','20240320',400,40,440,0,0,40,0,0,0)");

        var r = new CarSalesService(new CarSalesRepository(Db)).GetDailyByCust(new LedgerQuery { Saup = "0001", StartYmd = "20240315", EndYmd = "20240331" });

        Assert.Equal(1000, r.OpeningBalance);
        Assert.Equal(440, Assert.Single(r.Rows).slhap);
    }

    [Fact]
    public void DeliverySupplierPurchase_ListsEachDaysQuantitiesPerItem()
    {
        // Every product is tied to supplier V1, so each row carries V1's name. P1's two EA lines
        // of 2 and 3 are listed as "2.0/3.0" and total 5. P2's line has only a box quantity.
        TestDb.Exec("UPDATE WJ020 SET custcd_020='V1'");
        TestDb.Exec("INSERT INTO WJ120 (ymd_120, custcd_120, jpcd_120, eaqty_120, boxqty_120, cnt_120) VALUES ('20240305','C1','P1',2,0,0), ('20240305','C1','P1',3,0,0), ('20240305','C1','P2',0,1,5)");

        var rows = new DeliveryService(new DeliveryRepository(Db)).GetDeliverySaupPurchase(new LedgerQuery { Saup = "0001", Ymd = "20240305" });

        Assert.Equal(new[] { "P1", "P2" }, rows.Select(r => r.jpcd_120));
        Assert.Equal("농장1", rows[0].sangho);
        Assert.Equal("2.0/3.0", rows[0].qtyList);
        Assert.Equal(5, rows[0].totQty);
        Assert.Equal(0, rows[1].totQty);                                // lines without EA quantity are left out
    }

    [Fact]
    public void DeliveryProfitSummary_OpeningBalanceNetsOffCardAndBankReceipts()
    {
        // The sale on the 10th lies before the 15th start, so the opening unpaid amount is 1000 -
        // 300 - 200 = 500. Nothing happens inside the period, so the closing amount stays 500.
        TestDb.Exec("INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slhap_320, slcash_320, slcard_320, slbank_320) VALUES ('0001','C1','20240310',1000,0,300,200)");

        var row = Assert.Single(new DeliveryService(new DeliveryRepository(Db)).GetDeliveryProfitSummary(new LedgerQuery { Saup = "0001", StartYmd = "20240315", EndYmd = "20240331" }));

        Assert.Equal(500, row.junmisu);                                 // 1000 sold, 300 by card and 200 by bank paid
        Assert.Equal(500, row.hunmisu);
    }

    [Fact]
    public void LatestNotice_IsTheHighestSequence_AndNullWhenNone()
    {
        // With AS020 empty the tip is null. Once rows exist, the tip of sequence 2 wins over
        // sequence 1.
        var svc = new AsInquiryService(new AsRepository(Db));
        Assert.Null(svc.GetLatestNoticeTip());
        TestDb.Exec("INSERT INTO AS020 (seq_020, tip_020) VALUES (1,'옛 공지'), (2,'새 공지')");
        Assert.Equal("새 공지", svc.GetLatestNoticeTip());
    }

    [Fact]
    public void CarHqPurchaseSummary_IsTheHeadOfficeAccountOfThisBusiness_MonthLineWorksOutTheBalance()
    {
        // LogCust C1 selects that account alone, so V1's 999 row must not appear. The monthly
        // balance is the carry-in of 100, plus 50 sold and 10 in slbphap, less 30 cash and 5
        // halin, which comes to 125.
        TestDb.Exec(@"INSERT INTO WJ320 (saup_320, custcd_320, ymd_320, slhap_320, slbphap_320, slcash_320, slcard_320, slbank_320, slbill_320, slhalin_320) VALUES
            ('0001','C1','20240300',100,0,0,0,0,0,0), ('0001','C1','20240310',50,10,30,0,0,0,5), ('0001','V1','20240310',999,0,0,0,0,0,0)");

        var r = new CarPurchaseService(new CarPurchaseRepository(Db)).GetSummary(new LedgerQuery { Saup = "0001", LogCust = "C1", StartYmd = "20240301", EndYmd = "20240331" });

        var row = Assert.Single(r.Rows);
        Assert.Equal("C1", row.custcd);
        Assert.Equal(100 + 50 + 10 - 30 - 5, r.Monthly.hun);
    }

    [Fact]
    public void StockAudit_SummaryProcedureFailureIsSwallowed_InventoryOnlyKeepsDifferences()
    {
        // P1 was counted at 8 against a book figure of 10, a difference of -2, while P2's count
        // matches. InventoryOnly keeps only P1, so the totals are 10 x 100 = 1000 and -2 x 100 =
        // -200.
        TestDb.Exec("INSERT INTO WJ190 (saup_190, center_190, jpcd_190, ymd_190, hunea_190, silsaea_190, buea_190) VALUES ('0001','M1','P1','20240315',10,8,-2), ('0001','M1','P2','20240315',5,5,0)");

        // EmpCd set: pg_WJ310_summary is called first and fails (not in this database); the figures already there are read
        var r = new StockService(new StockRepository(Db)).GetAudit(new StockQuery { Saup = "0001", AsOfYmd = "20240315", EmpCd = "QUATAFEN", Mode = StockSearchMode.InventoryOnly });

        Assert.Equal("P1", Assert.Single(r.Rows).jpcd);
        Assert.Equal(1000, r.TotalHunAmt);
        Assert.Equal(-200, r.TotalBuAmt);
    }

    [Fact]
    public void CarReceiptLedger_MergesReceiptsAndDepositedBills_InDateOrder()
    {
        TestDb.Exec("INSERT INTO CAR030 (saup_030, custcd_030, sangho_030) VALUES ('0001','K1','차가게')");
        TestDb.Exec("INSERT INTO CAR140 (saup_140, custcd_140, ymd_140, cash_140, card_140, bank_140, halin_140, memo_140) VALUES ('0001','K1','20240312',100,0,0,0,'현금')");
        // The ledger merges the CAR140 cash receipt of the 12th with the CAR150 bill of the 5th
        // marked 입금, in date order. The 출금 row of the 6th is left out.
        TestDb.Exec("INSERT INTO CAR150 (saup_150, custcd_150, ymd_150, kum_150, gbkum_150, memo_150) VALUES ('0001','K1','20240305',500,'입금','어음'), ('0001','K1','20240306',900,'출금','')");

        var rows = new CarSalesService(new CarSalesRepository(Db)).GetReceiptLedger(new LedgerQuery { Saup = "0001", StartYmd = "20240301", EndYmd = "20240331" });

        Assert.Equal(new[] { "20240305", "20240312" }, rows.Select(x => x.ymd));
        Assert.Equal(500, rows[0].bill);
        Assert.Equal(100, rows[1].cash);
    }

    [Fact]
    public void Login_FindsTheMainDatabaseThroughLog000_AndChecksThePassword()
    {
        // The login database holds LOG000, where the service looks up the main database's
        // connection string. The later asserts check that this lookup points to the SylaFen
        // database and that a wrong password is refused with the fixed message.
        var svc = new LoginService("Server=127.0.0.1;Database=SylaFenLogin;User Id=sa;Password=;");      // the login database holding LOG000

        var ok = svc.LoginAsync("SYLAFEN", "0001", "QUATAFEN", "admin").GetAwaiter().GetResult()!;
        Assert.True(ok.Success, ok.Message);
        Assert.True(ok.MainDbConnectionString!.Contains("Database=SylaFen;"));

        var bad = svc.LoginAsync("SYLAFEN", "0001", "QUATAFEN", "nope").GetAwaiter().GetResult()!;
        Assert.False(bad.Success);
        Assert.Equal("사원번호와 비밀번호를 확인해 주십시오.", bad.Message);
    }
}
