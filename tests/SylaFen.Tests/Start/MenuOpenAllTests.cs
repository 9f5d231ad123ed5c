namespace SylaFen.Tests.Start;

/// <summary>Every program of the seeded menu opens from frmMain as an MDI child (or, for the settings id,
/// runs its dialog), as a double-click on its node does.</summary>
public class MenuOpenAllTests : IDisposable
{
    public MenuOpenAllTests() => TestDb.Fresh();

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    [Fact]
    public void EveryMenuProgramOpens()
    {
        var (_, main) = LoginTests.Login("QUATAFEN", "admin");
        var failed = new List<string>();
        foreach (var (id, nm) in TestDb.Scalar<string>("SELECT group_concat(progid || '|' || prognm, '~') FROM MENU020")
                     .Split('~').Select(x => (x.Split('|')[0], x.Split('|')[1])))
        {
            if (id == "FRMDN0001") continue;                       // opens the settings dialog, not a screen
            using var boxes = new MessageBoxCatcher();
            try
            {
                main!.OpenMenuForm(id, nm);
                if (!TestDb.Until(() => main.MdiChildren.Any(c => (c.Tag as string) == id), 5000)) failed.Add(id + " (" + string.Join(" / ", boxes.Texts) + ")");
            }
            catch (Exception ex) { failed.Add(id + ": " + ex.GetBaseException().Message); }
            foreach (var c in main!.MdiChildren) c.Dispose();
        }
        Assert.Empty(failed);
    }
}
