using System.Reflection;
using SylaFen.Tests.Start;

namespace SylaFen.Tests.DN0;

/// <summary>Opens a DN0 screen as a user does: log in as the seeded administrator, then the menu's OpenMenuForm.</summary>
internal static class Dn0
{
    public static Form Open(string progId)
    {
        var (_, main) = LoginTests.Login("QUATAFEN", "admin");
        main!.OpenMenuForm(progId, progId);
        Assert.True(TestDb.Until(() => main.MdiChildren.Any(c => (c.Tag as string) == progId)));
        TestDb.Until(() => false, 300);
        return main.MdiChildren.First(c => (c.Tag as string) == progId);
    }

    /// <summary>A control of the form by its field name (or its WithEvents property).</summary>
    public static T F<T>(Form f, string name)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        var fi = f.GetType().GetField(name, all);
        return (T)(fi != null ? fi.GetValue(f) : f.GetType().GetProperty(name, all)!.GetValue(f))!;
    }

    public static void Set(Form f, string name, string text) => F<Control>(f, name).Text = text;

    public static List<string> Column(DataGridView g, int col)
        => g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[col].Value?.ToString() ?? "").ToList();

    public static void CloseAll()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }
}
