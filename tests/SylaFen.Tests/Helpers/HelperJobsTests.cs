/*
 * Runs the program's helper jobs directly, each test from a fresh database with AppSetting
 * invalidated. Popups are answered by timers: PickFirstRowOf double-clicks the first row of a
 * pick-list, while MessageBoxCatcher or BoxAnswerer handle message boxes. Statement pages are
 * counted through a PreviewPrintController rather than printed. The settings tests delete the
 * registry keys they create, and the update test restores App.dat afterwards.
 */
using System.Drawing.Printing;
using System.Net;
using Microsoft.Win32;
using SylaFen.Update;

namespace SylaFen.Tests.Helpers;

/// <summary>Statement printing, customer search, settings backup, error log, update check, protocol registration.</summary>
public class HelperJobsTests : IDisposable
{
    public HelperJobsTests()
    {
        TestDb.Fresh();
        // Invalidated beside the fresh database, since the statement test saves its form choice
        // through AppSetting.
        AppSetting.Invalidate();
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    private static SaleStmtBatch.Voucher Voucher(string cust, int lines)
    {
        var v = new SaleStmtBatch.Voucher { Ymd = "20260105", CustCd = cust, JunNo = 1 };
        v.H.Sangho = "가람상사";
        // Line i sells i pieces at 1,000, so its amount and total are 1,000 × i.
        for (int i = 1; i <= lines; i++)
            v.Lines.Add(new SaleStmtBatch.Line { Seq = i, Jpnm = "상품" + i, Cnt = 10, EaQty = i, EaGa = 1000, Amt = 1000 * i, Hap = 1000 * i });
        return v;
    }

    private static int Pages(SaleStmtBatch b)
    {
        using var doc = new PrintDocument();
        b.Attach(doc);
        // Rendering through a preview controller keeps the pages in memory, where
        // GetPreviewPageInfo counts them.
        var pc = new PreviewPrintController();
        doc.PrintController = pc;
        doc.Print();
        return pc.GetPreviewPageInfo().Length;
    }

    [Fact]
    public void StatementBatch_PagesFollowTheFormChosenInSettings()
    {
        TestDb.Exec("UPDATE WJ000 SET taxno_000 = '123-45-67890' WHERE code_000 = '0001'");
        var b = new SaleStmtBatch();
        b.Vouchers.Add(Voucher("C001", 25));   // 10 lines a page on the standard form
        b.Vouchers.Add(Voucher("C002", 5));

        Assert.Equal("1", SaleDocForms.Selected("STMT"));
        // At 10 lines a page, the 25-line voucher takes 3 pages and the 5-line one takes 1, so 4
        // in all.
        Assert.Equal(4, Pages(b));

        Assert.True(AppSetting.Save(SaleDocForms.SettingKey("STMT"), "3", "거래명세서 출력양식"));   // A5: 25 lines a page
        Assert.Equal("3", SaleDocForms.Selected("STMT"));
        // At 25 lines a page, each voucher fits on one page, so 2 in all.
        Assert.Equal(2, Pages(b));
    }

    [Fact]
    public void CustomerSearch_OneMatchReturnsTheCustomerAndNoneSaysSo()
    {
        // Only 1002 is stopped, matching the 중단 passed as Search's third argument, whose customers
        // the test expects to be left out.
        TestDb.Exec(@"INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, stop_030, slgb_030) VALUES
                      ('0001', '1001', '가람상사', '', 'B'), ('0001', '1002', '나래유통', '중단', 'A'), ('0001', '1003', '다온식품', '', 'C')");
        var owner = new Form { Text = "매출등록" };
        owner.Show();

        var r = CustSearchHelper.Search("가람", "", "중단", owner);
        Assert.NotNull(r);
        Assert.Equal(("1001", "가람상사", "B"), (r!.CustCd, r.Sangho, r.SlGb));
        Assert.Equal("1003", CustSearchHelper.Search("1003", "", "중단", owner)!.CustCd);   // exact code

        // Catches the message box that a search with no match shows instead of returning a
        // customer.
        using var boxes = new MessageBoxCatcher();
        Assert.Null(CustSearchHelper.Search("나래", "", "중단", owner));                   // stopped customers left out
        Assert.Contains(boxes.Texts, t => t.Contains("일치하는 거래처를 찾을 수 없습니다."));
    }

    /// <summary>Double-clicks the first row of the pick-list popup T when it opens.</summary>
    private static System.Windows.Forms.Timer PickFirstRowOf<T>() where T : Form
    {
        var t = new System.Windows.Forms.Timer { Interval = 50 };
        t.Tick += (_, _) =>
        {
            var f = Application.OpenForms.OfType<T>().FirstOrDefault();
            // The popup's grid is read from its private dgv field. Ticks return early until it has
            // rows, so the pick waits for the list to load.
            var dgv = f == null ? null : TestDb.Field<DataGridView>(f, "dgv");
            if (dgv == null || dgv.Rows.Count == 0) return;
            // Stops itself before picking, so the pick happens once. The caller's using disposes
            // the timer if no popup ever opened.
            t.Stop();
            dgv.Rows[0].Selected = true;
            dgv.CurrentCell = dgv.Rows[0].Cells[0];
            // Calls the double-click handler by reflection with row 0 selected and current, as a
            // user's double-click on it would.
            TestDb.Call(f!, "dgv_CellDoubleClick", dgv, new DataGridViewCellEventArgs(0, 0));
        };
        t.Start();
        return t;
    }

    [Fact]
    public void ProductSearch_OneMatchReturnsAtOnceAndSeveralOpenThePickList()
    {
        TestDb.Exec(@"INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020, vat_020, stop_020, boxgab_020, eagab_020) VALUES
                      ('J001', '사과주스', '1L', 'EA', 12, '과세', '', 12000, 1000),
                      ('J002', '사과식초', '500ml', 'EA', 20, '과세', '', 20000, 1000),
                      ('J003', '배주스', '1L', 'EA', 12, '면세', '', 12000, 1000),
                      ('J004', '포도주스', '1L', 'EA', 12, '과세', '중단', 12000, 1000)");
        var owner = new Form { Text = "매출등록" };
        owner.Show();

        // Only J002 matches 식초, so it is returned without a popup; BoxCnt comes from the 20 in
        // cnt_020.
        var r = JepumSearchHelper.Search("식초", "", "매출처", "", "거래", "B", owner, false);
        Assert.Equal(("J002", "사과식초", "500ml", 20m), (r!.JpCd, r.JpNm, r.Unit, r.BoxCnt));
        Assert.Equal("J003", JepumSearchHelper.Search("J003", "", "매출처", "", "거래", "B", owner, false)!.JpCd);

        using (PickFirstRowOf<frmSearchJepum>())                         // 사과주스, 배주스: stopped 포도주스 left out
            Assert.Equal("J003", JepumSearchHelper.Search("주스", "", "매출처", "", "거래", "B", owner, false)!.JpCd);
    }

    [Fact]
    public void DealSearch_ListsTheDaysStatementsAndReturnsThePickedOne()
    {
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030) VALUES ('0001', '1001', '가람상사')");
        // One statement with day sequence 3 and slip number 2 for customer 1001; the expected name
        // 가람상사 is in WJ030, not in this row.
        TestDb.Exec(@"INSERT INTO WJ1201 (saup_1201, ymd_1201, ymdseq_1201, custcd_1201, junno_1201, item_1201, sale_1201, kum_1201, prtcnt_1201, delchk_1201)
                      VALUES ('0001', '20260105', '3', '1001', '2', '사과주스 외', 22000, '22000', 0, '0')");
        var owner = new Form { Text = "매출등록" };
        owner.Show();

        DealSearchResult? r;
        using (PickFirstRowOf<frmSearchDeal>())
            r = DealSearchHelper.Search("20260105", owner);
        Assert.Equal((3, "1001", "가람상사", 2), (r!.Seq, r.CustCd, r.CustNm, r.JunNo));

        using var boxes = new MessageBoxCatcher();
        // A day with no statements returns null and shows a message naming that day.
        Assert.Null(DealSearchHelper.Search("20260106", owner));
        Assert.Contains(boxes.Texts, t => t.Contains("해당 일자(2026/01/06)의 명세서가 없습니다."));
    }

    [Fact]
    public void TaxInvoice_RegisteredIssuedCancelledAndDeletedThroughPopbill()
    {
        // Fills the business row with the tax-invoice account fields, so LoadSupplier can report
        // it as configured.
        TestDb.Exec(@"UPDATE WJ000 SET taxno_000 = '123-45-67890', name_000 = '김대표', taxid_000 = 'sylafen', taxpw_000 = 'pw', taxkey_000 = 'KEY'
                      WHERE code_000 = '0001'");
        TestDb.Exec(@"INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, taxno_030, damemail_030)
                      VALUES ('0001', '1001', '가람상사', '222-33-44444', 'tax@garam.test')");
        var sup = PopbillTaxHelper.LoadSupplier("0001")!;
        Assert.True(sup.Configured);
        using var cn = DbHelper.GetMainConnection();
        var rcv = PopbillTaxHelper.LoadReceiver(cn, "0001", "1001")!;
        // The day's first key is the business code, today as yyyyMMdd and the sequence 0001.
        string key = PopbillTaxHelper.NextMgtNo(cn, "0001");
        Assert.Equal("0001" + DateTime.Now.ToString("yyyyMMdd") + "0001", key);

        var inv = PopbillTaxHelper.Build(sup, rcv, key, "20260105", "과세", "청구", "사과주스", "10", "1,000", "10,000", "1,000", "", false, false, "");
        // The dashes are stripped from the receiver's number, and 10,000 supply + 1,000 tax gives
        // 11,000 total.
        Assert.Equal(("2223344444", "11000"), (inv.invoiceeCorpNum, inv.totalAmount));
        Assert.True(PopbillTaxHelper.Register(sup, inv).Ok);
        Assert.False(PopbillTaxHelper.Register(sup, inv).Ok);                         // the same key twice
        Assert.True(PopbillTaxHelper.Issue(sup, key).Ok);
        Assert.Equal("발행완료", PopbillTaxHelper.StateMemo(PopbillTaxHelper.GetInfo(sup, key)));
        Assert.True(PopbillTaxHelper.SendEmail(sup, key, rcv.Email).Ok);
        Assert.False(PopbillTaxHelper.Delete(sup, key).Ok);                           // issued: cancel first
        Assert.True(PopbillTaxHelper.CancelIssue(sup, key).Ok);
        Assert.True(PopbillTaxHelper.Delete(sup, key).Ok);
        // Once the invoice is deleted, GetInfo finds nothing for the key and returns null.
        Assert.Null(PopbillTaxHelper.GetInfo(sup, key));
    }

    [Fact]
    public void SettingsBackup_UploadsThisPcsSettingsAndRestoresThem()
    {
        AppGlobals.MainDbDataSource = "127.0.0.1";
        const string key = @"SOFTWARE\QUATAFEN\SETTINGS\frmTestBackup";
        // One DWORD and one string value, so the restore must bring back both kinds.
        using (var k = Registry.CurrentUser.CreateSubKey(key)) { k.SetValue("FORM_WIDTH", 900, RegistryValueKind.DWord); k.SetValue("TITLE", "매출 일보"); }

        Assert.True(SettingsBackup.Backup(true, out var err), err);
        Assert.Contains(SettingsBackup.List(out _), row => row.pcnm == SettingsBackup.PcName);

        Registry.CurrentUser.DeleteSubKeyTree(key);
        // RestoreFrom returns a count, which must cover at least the two values written above; the
        // DWORD reads back as an int.
        Assert.True(SettingsBackup.RestoreFrom(SettingsBackup.PcName, SettingsBackup.WinUser, out err) >= 2, err);
        using (var k = Registry.CurrentUser.OpenSubKey(key))
        {
            Assert.Equal(900, (int)k!.GetValue("FORM_WIDTH")!);
            Assert.Equal("매출 일보", k.GetValue("TITLE"));
        }
        Registry.CurrentUser.DeleteSubKeyTree(key);
    }

    [Fact]
    public void SettingsBackup_ExitButtonBacksUpOnTheWayOut()
    {
        const string key = @"SOFTWARE\QUATAFEN\SETTINGS\frmTestExit";
        // A fresh GUID value ensures there is a setting on this PC for the exit's backup to carry.
        using (var k = Registry.CurrentUser.CreateSubKey(key)) k.SetValue("STAMP", Guid.NewGuid().ToString());
        var (_, main) = Start.LoginTests.Login("QUATAFEN", "admin");
        using (new DN1.BoxAnswerer())
        {
            TestDb.Field<ToolStripButton>(main!, "btnExit").PerformClick();
            TestDb.Until(() => false, 300);                              // takes the exit's quit message off the queue
        }
        Registry.CurrentUser.DeleteSubKeyTree(key);
        // A single row in WJ006 shows that the exit made one backup.
        Assert.Equal(1, TestDb.Scalar<int>("SELECT COUNT(*) FROM WJ006"));
    }

    [Fact]
    public void ErrorLogger_AppendsTheDaysLog()
    {
        // Today's log lies under Logs beside the program, one file per day.
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", $"error_{DateTime.Today:yyyyMMdd}.log");
        // A new GUID as the message makes the assert match this call's line rather than an earlier
        // entry of the same day.
        string mark = Guid.NewGuid().ToString("N");
        ErrorLogger.Log("HelperJobsTests", new InvalidOperationException(mark));
        Assert.Contains("[HelperJobsTests] " + mark, File.ReadAllText(file));
    }

    [Fact]
    public void GridAutoStretch_ANarrowGridKeepsEveryColumnAtItsMinimumWidth()
    {
        var f = new Form { Width = 200 };
        var g = new DataGridView { Dock = DockStyle.Fill, RowHeadersVisible = false };
        // Ten columns at their 30 px minimum need 300 px, more than a 200 px form holds, so each
        // column is expected to stay at 30.
        for (int i = 0; i < 10; i++) g.Columns.Add(new DataGridViewTextBoxColumn { Width = 40, MinimumWidth = 30 });
        f.Controls.Add(g);
        f.Show();

        GridAutoStretch.Attach(g);                                   // shrinking to 24 px would be below 30

        Assert.All(g.Columns.Cast<DataGridViewColumn>(), c => Assert.Equal(30, c.Width));
    }

    [Fact]
    public void UpdateCheck_OffersANewerManifestAndNothingForTheSameVersion()
    {
        // A random port from 18000 to 19999 for the local listener.
        int port = 18000 + new Random().Next(2000);
        string manifest = "";
        using var http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{port}/");
        http.Start();
        var serve = Task.Run(() =>
        {
            while (http.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once finally stops the listener, which ends the loop and the
                // task.
                try { c = http.GetContext(); } catch { return; }
                // Each request gets whatever manifest holds at that moment, so the test changes
                // the reply just by assigning it.
                var body = System.Text.Encoding.UTF8.GetBytes(manifest);
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        });
        string appDat = Path.Combine(AppContext.BaseDirectory, "App.dat");
        // The old App.dat is kept aside, then restored or deleted in finally with AppConfig
        // reloaded, so later tests read the old settings.
        string? before = File.Exists(appDat) ? File.ReadAllText(appDat) : null;
        try
        {
            File.WriteAllText(appDat, $"UpdateManifestUrl=http://127.0.0.1:{port}/manifest.json\n");
            AppConfig.Load();
            var cur = UpdateService.CurrentVersion;

            // A major version one above the running one makes this manifest newer, so Check
            // returns it.
            manifest = $"{{\"version\":\"{cur.Major + 1}.0.0\",\"url\":\"http://127.0.0.1:{port}/SylaFen.exe\",\"notes\":\"새 기능\"}}";
            var m = UpdateService.Check();
            Assert.NotNull(m);
            Assert.Equal($"{cur.Major + 1}.0.0", m!.Version);

            // The running version itself is not newer, so Check returns null.
            manifest = $"{{\"version\":\"{cur}\",\"url\":\"http://127.0.0.1:{port}/SylaFen.exe\"}}";
            Assert.Null(UpdateService.Check());
        }
        finally
        {
            if (before == null) File.Delete(appDat); else File.WriteAllText(appDat, before);
            AppConfig.Load();
            http.Stop();
        }
    }

    [Fact]
    public void ProtocolRegistrar_RegistersThisProgramForQuatafenLinks()
    {
        ProtocolRegistrar.EnsureRegistered();
        using var cmd = Registry.CurrentUser.OpenSubKey(@"Software\Classes\quatafen\shell\open\command");
        // The open command starts this executable with the clicked link passed as %1.
        Assert.Equal("\"" + Application.ExecutablePath + "\" \"%1\"", cmd?.GetValue(""));
        using var root = Registry.CurrentUser.OpenSubKey(@"Software\Classes\quatafen");
        // An empty URL Protocol value marks the key as a URL scheme for Windows.
        Assert.Equal("", root?.GetValue("URL Protocol"));
    }
}
