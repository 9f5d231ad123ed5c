namespace SylaFen.Tests.Car;

/// <summary>The vehicle menu (funcgb F/G rows of the car screens) as a user opens it after logging in.</summary>
public class CarMenuTests : IDisposable
{
    public CarMenuTests() => TestDb.Fresh();

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    [Fact]
    public void EveryCarMenuId_OpensItsScreenWithoutError()
    {
        var login = new frmLogin();
        login.Show();
        TestDb.Field<TextBox>(login, "txtCustId").Text = "SYLAFEN";
        TestDb.Field<TextBox>(login, "txtSaupCd").Text = "0001";
        TestDb.Field<TextBox>(login, "txtEmpCd").Text = "QUATAFEN";
        TestDb.Field<TextBox>(login, "txtPwd").Text = "admin";
        TestDb.Field<Button>(login, "btnLogin").PerformClick();
        Assert.True(TestDb.Until(() => Application.OpenForms.OfType<frmMain>().Any()));
        var main = Application.OpenForms.OfType<frmMain>().First();
        AppGlobals.CarSaupCD = "C001";

        var ids = Dapper.SqlMapper.Query<(string id, string nm)>(DbHelper.GetMainConnection(),
            "SELECT progid, prognm FROM MENU020 WHERE progid LIKE 'FRMCAR%' ORDER BY progid").ToList();
        Assert.True(ids.Count >= 80);
        var failed = new List<string>();
        foreach (var (id, nm) in ids)
        {
            using var boxes = new MessageBoxCatcher();
            Form? child = null;
            try
            {
                main.OpenMenuForm(id, nm);
                TestDb.Until(() => (child = main.MdiChildren.FirstOrDefault(c => (c.Tag as string) == id)) != null && child.Visible, 5000);
                TestDb.Until(() => false, 200);
            }
            catch (Exception ex) { failed.Add(id + ": " + ex.GetType().Name + " " + ex.Message); }
            if (child == null) failed.Add(id + ": no window");
            if (boxes.Texts.Count > 0) failed.Add(id + ": " + string.Join(" | ", boxes.Texts));
            child?.Close();
            child?.Dispose();
        }
        Assert.True(failed.Count == 0, string.Join("\n", failed));
    }
}
