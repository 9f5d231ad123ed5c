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
        for (int i = 1; i <= lines; i++)
            v.Lines.Add(new SaleStmtBatch.Line { Seq = i, Jpnm = "상품" + i, Cnt = 10, EaQty = i, EaGa = 1000, Amt = 1000 * i, Hap = 1000 * i });
        return v;
    }

    private static int Pages(SaleStmtBatch b)
    {
        using var doc = new PrintDocument();
        b.Attach(doc);
        var pc = new PreviewPrintController();
        doc.PrintController = pc;
        doc.Print();
        return pc.GetPreviewPageInfo().Length;
    }

    [Fact]
    public void StatementBatch_PagesFollowTheFormChosenInSettings()
    {
        TestDb.Exec("INSERT INTO WJ000 (code_000, sangho_000, taxno_000) VALUES ('0001', '실라상사', '123-45-67890')");
        var b = new SaleStmtBatch();
        b.Vouchers.Add(Voucher("C001", 25));   // 10 lines a page on the standard form
        b.Vouchers.Add(Voucher("C002", 5));

        Assert.Equal("1", SaleDocForms.Selected("STMT"));
        Assert.Equal(4, Pages(b));

        Assert.True(AppSetting.Save(SaleDocForms.SettingKey("STMT"), "3", "거래명세서 출력양식"));   // A5: 25 lines a page
        Assert.Equal("3", SaleDocForms.Selected("STMT"));
        Assert.Equal(2, Pages(b));
    }

    [Fact]
    public void CustomerSearch_OneMatchReturnsTheCustomerAndNoneSaysSo()
    {
        TestDb.Exec(@"INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, stop_030, slgb_030) VALUES
                      ('0001', '1001', '가람상사', '', 'B'), ('0001', '1002', '나래유통', '중단', 'A'), ('0001', '1003', '다온식품', '', 'C')");
        var owner = new Form { Text = "매출등록" };
        owner.Show();

        var r = CustSearchHelper.Search("가람", "", "중단", owner);
        Assert.NotNull(r);
        Assert.Equal(("1001", "가람상사", "B"), (r!.CustCd, r.Sangho, r.SlGb));
        Assert.Equal("1003", CustSearchHelper.Search("1003", "", "중단", owner)!.CustCd);   // exact code

        using var boxes = new MessageBoxCatcher();
        Assert.Null(CustSearchHelper.Search("나래", "", "중단", owner));                   // stopped customers left out
        Assert.Contains(boxes.Texts, t => t.Contains("일치하는 거래처를 찾을 수 없습니다."));
    }

    [Fact]
    public void SettingsBackup_UploadsThisPcsSettingsAndRestoresThem()
    {
        AppGlobals.MainDbDataSource = "127.0.0.1";
        const string key = @"SOFTWARE\QUATAFEN\SETTINGS\frmTestBackup";
        using (var k = Registry.CurrentUser.CreateSubKey(key)) { k.SetValue("FORM_WIDTH", 900, RegistryValueKind.DWord); k.SetValue("TITLE", "매출 일보"); }

        Assert.True(SettingsBackup.Backup(true, out var err), err);
        Assert.Contains(SettingsBackup.List(out _), row => row.pcnm == SettingsBackup.PcName);

        Registry.CurrentUser.DeleteSubKeyTree(key);
        Assert.True(SettingsBackup.RestoreFrom(SettingsBackup.PcName, SettingsBackup.WinUser, out err) >= 2, err);
        using (var k = Registry.CurrentUser.OpenSubKey(key))
        {
            Assert.Equal(900, (int)k!.GetValue("FORM_WIDTH")!);
            Assert.Equal("매출 일보", k.GetValue("TITLE"));
        }
        Registry.CurrentUser.DeleteSubKeyTree(key);
    }

    [Fact]
    public void ErrorLogger_AppendsTheDaysLog()
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", $"error_{DateTime.Today:yyyyMMdd}.log");
        string mark = Guid.NewGuid().ToString("N");
        ErrorLogger.Log("HelperJobsTests", new InvalidOperationException(mark));
        Assert.Contains("[HelperJobsTests] " + mark, File.ReadAllText(file));
    }

    [Fact]
    public void UpdateCheck_OffersANewerManifestAndNothingForTheSameVersion()
    {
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
                try { c = http.GetContext(); } catch { return; }
                var body = System.Text.Encoding.UTF8.GetBytes(manifest);
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        });
        string appDat = Path.Combine(AppContext.BaseDirectory, "App.dat");
        string? before = File.Exists(appDat) ? File.ReadAllText(appDat) : null;
        try
        {
            File.WriteAllText(appDat, $"UpdateManifestUrl=http://127.0.0.1:{port}/manifest.json\n");
            AppConfig.Load();
            var cur = UpdateService.CurrentVersion;

            manifest = $"{{\"version\":\"{cur.Major + 1}.0.0\",\"url\":\"http://127.0.0.1:{port}/SylaFen.exe\",\"notes\":\"새 기능\"}}";
            var m = UpdateService.Check();
            Assert.NotNull(m);
            Assert.Equal($"{cur.Major + 1}.0.0", m!.Version);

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
        Assert.Equal("\"" + Application.ExecutablePath + "\" \"%1\"", cmd?.GetValue(""));
        using var root = Registry.CurrentUser.OpenSubKey(@"Software\Classes\quatafen");
        Assert.Equal("", root?.GetValue("URL Protocol"));
    }
}
