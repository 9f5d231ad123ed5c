using System.Reflection;
using Dapper;
using Microsoft.Data.SqlClient;

// WinForms under Mono is driven from one thread: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SylaFen.Tests;

/// <summary>A fresh database folder per test class (SYLAFEN_DATA), the program's login state pointed at it,
/// and small helpers to insert rows and drive forms as a user would.</summary>
public static class TestDb
{
    /// <summary>New empty data folder: the stand-in makes SylaFenLogin.db / SylaFen.db from db/*.sql on first open.
    /// Logs in as the seeded administrator's business place (saup 0001) without the login screen.</summary>
    public static void Fresh()
    {
        var dir = Path.Combine(Path.GetTempPath(), "sylafen-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("SYLAFEN_DATA", dir);
        Environment.SetEnvironmentVariable("SYLAFEN_LOGIN_PROBES", "127.0.0.1:9");
        StrayDialogs.Watch();
        ResetTaxInvoiceService();
        AppGlobals.ClearAll();
        AppGlobals.IsStore = false;
        AppGlobals.MainDbDataSource = "127.0.0.1";
        AppGlobals.MainDbDatabase = "SylaFen";
        AppGlobals.MainDbUid = "sa";
        AppGlobals.SaupCd = "0001";
        AppGlobals.EmpCd = "QUATAFEN";
    }

    /// <summary>The e-tax-invoice stand-in keeps its invoices for the whole process, as the service keeps an
    /// account's: a fresh database starts it empty too, or a key numbered again from 0001 would collide.</summary>
    private static void ResetTaxInvoiceService()
    {
        var t = typeof(Popbill.Taxinvoice.TaxinvoiceService);
        foreach (var name in new[] { "_docs", "_sent" })
            (t.GetField(name, BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null) as System.Collections.IList)?.Clear();
        (t.GetField("_docs", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null) as System.Collections.IDictionary)?.Clear();
    }

    public static int Exec(string sql, object? param = null)
    {
        using var cn = DbHelper.GetMainConnection();
        return cn.Execute(sql, param);
    }

    public static T Scalar<T>(string sql, object? param = null)
    {
        using var cn = DbHelper.GetMainConnection();
        return cn.ExecuteScalar<T>(sql, param);
    }

    /// <summary>Pumps the UI message loop until the condition holds (or the time runs out).</summary>
    public static bool Until(Func<bool> cond, int ms = 10000)
    {
        UseUiContext();
        var end = DateTime.Now.AddMilliseconds(ms);
        while (!cond())
        {
            if (DateTime.Now > end) return false;
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return true;
    }

    /// <summary>Awaits in the program's handlers resume on this (UI) thread, as under Application.Run,
    /// rather than on xunit's own context; call before pressing a button whose handler awaits.</summary>
    public static void UseUiContext()
    {
        if (SynchronizationContext.Current is not WindowsFormsSynchronizationContext)
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
    }

    public static T Field<T>(object o, string name)
        => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.GetValue(o)!;

    public static object? Call(object o, string name, params object[] args)
        => o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(o, args);
}

/// <summary>Closes the message boxes a form shows while it runs, and keeps their texts.</summary>
public sealed class MessageBoxCatcher : IDisposable
{
    public readonly List<string> Texts = new();
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 50 };

    public MessageBoxCatcher()
    {
        _timer.Tick += (_, _) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || f.GetType().Namespace?.StartsWith("SylaFen") == true) continue;
                // Mono's message box paints its text from a private field rather than a label.
                var fields = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string);
                Texts.Add(string.Join(" ", All(f).Select(c => c.Text).Concat(fields).Append(f.Text)));
                f.Close();
            }
        };
        _timer.Start();
    }

    private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    public void Dispose() { _timer.Stop(); _timer.Dispose(); }
}

/// <summary>Closes a message box that no test catches (open for 3 s), so one stray dialog cannot
/// hold the whole run; its text goes to the console.</summary>
internal static class StrayDialogs
{
    [ThreadStatic] private static System.Windows.Forms.Timer? _timer;
    private static readonly Dictionary<Form, DateTime> _seen = new();

    public static void Watch()
    {
        if (_timer != null) return;
        _timer = new System.Windows.Forms.Timer { Interval = 500 };
        _timer.Tick += (_, _) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || f.GetType().Namespace?.StartsWith("SylaFen") == true) continue;
                if (!_seen.TryGetValue(f, out var first)) { _seen[f] = DateTime.Now; continue; }
                if ((DateTime.Now - first).TotalSeconds < 3) continue;
                Console.WriteLine("closed a stray dialog: " + f.Text);
                _seen.Remove(f);
                f.Close();
            }
        };
        _timer.Start();
    }
}
