using System.Reflection;

namespace SylaFen.Tests.DN1;

/// <summary>Shared steps of the DN1 screen tests: a fresh database per test class, the screen shown as frmMain
/// shows it, its members read by name, its grid read as text, and message boxes answered.</summary>
public abstract class Dn1Test : IDisposable
{
    protected Dn1Test()
    {
        TestDb.Fresh();
        ReferenceCache.Clear();
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','M','01','본점센터'), ('0001','P','10','영업1팀')");
        TestDb.Exec("INSERT INTO WJ020 (jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020, vat_020) VALUES ('P1','사과','10kg','BOX',10,'과세'), ('P2','배','5kg','BOX',5,'면세')");
        TestDb.Exec("INSERT INTO WJ030 (saup_030, custcd_030, sangho_030, sacd_030, custgb_030) VALUES ('0001','C1','가게1','S1','매출처'), ('0001','C2','가게2','S2','매출처'), ('0001','B1','도매상','S1','매입처')");
    }

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    protected static T Open<T>() where T : Form, new()
    {
        var f = new T();
        f.Show();
        TestDb.Until(() => f.Visible);
        TestDb.Until(() => false, 200);
        return f;
    }

    /// <summary>A member of the screen or of its base form (fields and properties, any access).</summary>
    protected static T Get<T>(object o, string name)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var fi = t.GetField(name, all);
            if (fi != null) return (T)fi.GetValue(o)!;
            var pi = t.GetProperty(name, all);
            if (pi != null) return (T)pi.GetValue(o)!;
        }
        throw new MissingMemberException(o.GetType().Name, name);
    }

    protected static void Set(object o, string name, string text) => Get<Control>(o, name).Text = text;

    protected static void SetDate(object o, string yy, string mm, string dd, string ymd)
    {
        Set(o, yy, ymd.Substring(0, 4)); Set(o, mm, ymd.Substring(4, 2));
        if (dd.Length > 0) Set(o, dd, ymd.Substring(6, 2));
    }

    /// <summary>Picks the combo item that starts with the code (the screens show "code name").</summary>
    protected static void Pick(object o, string name, string code)
    {
        var c = Get<ComboBox>(o, name);
        c.SelectedIndex = c.Items.Cast<object>().ToList().FindIndex(i => (Convert.ToString(i) ?? "").StartsWith(code));
    }

    protected static List<string[]> Rows(DataGridView g) =>
        g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
         .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.FormattedValue) ?? "").ToArray()).ToList();

    /// <summary>Presses a toolbar or form button and returns the texts of the message boxes it showed
    /// (questions are answered Yes).</summary>
    protected static List<string> Press(object f, string button)
    {
        using var boxes = new BoxAnswerer();
        switch (Get<object>(f, button))
        {
            case ToolStripItem t: t.PerformClick(); break;
            case Button b: b.PerformClick(); break;
        }
        TestDb.Until(() => false, 300);
        return boxes.Texts;
    }
}

/// <summary>Answers the message boxes a screen shows while it runs: Yes where asked, OK otherwise; keeps their texts.</summary>
public sealed class BoxAnswerer : IDisposable
{
    public readonly List<string> Texts = new();
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 50 };

    public BoxAnswerer()
    {
        _timer.Tick += (_, _) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || f.GetType().Namespace?.StartsWith("SylaFen") == true) continue;
                var fields = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string);
                Texts.Add(string.Join(" ", fields.Append(f.Text)));
                var buttons = All(f).OfType<Button>().ToList();
                // Mono's message box buttons carry their result in their click handler, not in DialogResult.
                var yes = buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                if (yes != null) yes.PerformClick(); else f.Close();
            }
        };
        _timer.Start();
    }

    private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    public void Dispose() { _timer.Stop(); _timer.Dispose(); }
}
