using System.Reflection;

namespace SylaFen.Tests.Misc;

/// <summary>Drives the MISC screens as a user does: log in, open the program from frmMain's menu, press its buttons.</summary>
internal static class MiscUi
{
    public static frmMain Login()
    {
        var (messages, main) = Start.LoginTests.Login("QUATAFEN", "admin");
        Assert.NotNull(main);
        return main!;
    }

    /// <summary>Opens the program through frmMain.OpenMenuForm with its menu name and returns the MDI child it shows.</summary>
    public static Form Open(frmMain main, string progId)
    {
        string nm = TestDb.Scalar<string>("SELECT prognm FROM MENU020 WHERE progid=@progId", new { progId });
        using var boxes = new MessageBoxCatcher();
        main.OpenMenuForm(progId, nm);
        Form? child = null;
        Assert.True(TestDb.Until(() => (child = main.MdiChildren.FirstOrDefault(c => (c.Tag as string) == progId)) != null && child.Visible));
        TestDb.Until(() => false, 300);
        return child!;
    }

    /// <summary>A member of the screen or of its base forms (field or property, any access).</summary>
    public static T Get<T>(object o, string name)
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

    /// <summary>Presses the named tool/button and returns the texts of the message boxes it showed
    /// (a question box is answered 예/Yes, as a user confirming the action).</summary>
    public static List<string> Click(Form f, string button)
    {
        using var yes = new YesAnswerer();
        using var boxes = new MessageBoxCatcher();
        var b = Get<object>(f, button);
        if (b is ToolStripItem t) t.PerformClick(); else ((Button)b).PerformClick();
        TestDb.Until(() => false, 200);
        return boxes.Texts;
    }

    public static object? Call(object o, string name, params object[] args)
        => o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(o, args);

    public static List<string[]> Rows(DataGridView g) =>
        g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
         .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.FormattedValue) ?? "").ToArray()).ToList();

    public static void CloseAll()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }
}

/// <summary>Answers Yes to the question boxes a screen shows (Mono's message box has plain Yes/No buttons).</summary>
internal sealed class YesAnswerer : IDisposable
{
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 20 };

    public YesAnswerer()
    {
        _timer.Tick += (_, _) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || f.GetType().Namespace?.StartsWith("SylaFen") == true) continue;
                var yes = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text is "Yes" or "&Yes" or "예");
                if (yes != null) f.DialogResult = DialogResult.Yes;
            }
        };
        _timer.Start();
    }

    public void Dispose() { _timer.Stop(); _timer.Dispose(); }
}
