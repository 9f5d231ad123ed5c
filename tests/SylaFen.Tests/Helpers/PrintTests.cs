using System.Drawing.Printing;

namespace SylaFen.Tests.Helpers;

/// <summary>Grid report printing: the preview a screen's 인쇄 button opens, and the pages it holds.</summary>
public class PrintTests : IDisposable
{
    public PrintTests() => TestDb.Fresh();

    public void Dispose()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    private static (Form owner, DataGridView dgv) GridForm(int rows)
    {
        var owner = new Form { Text = "매출일보/frmSALE001" };
        var dgv = new DataGridView { AllowUserToAddRows = false };
        dgv.Columns.Add("c1", "거래처");
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "금액", DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight } });
        for (int i = 0; i < rows; i++) dgv.Rows.Add("거래처" + i, (i * 1000).ToString("#,##0"));
        owner.Controls.Add(dgv);
        owner.Show();
        return (owner, dgv);
    }

    /// <summary>Opens the preview as the screen does (미리보기 chosen where asked), takes its document and counts the pages it renders.</summary>
    private static int PreviewPages(Action print)
    {
        int pages = -1;
        var t = new System.Windows.Forms.Timer { Interval = 50 };
        t.Tick += (_, _) =>
        {
            Application.OpenForms.OfType<PrintChoiceDialog>().FirstOrDefault()?.Controls.OfType<Button>().First(b => b.Text == "미리보기").PerformClick();
            var prev = Application.OpenForms.OfType<PrintPreviewDialog>().FirstOrDefault();
            if (prev?.Document == null) return;
            t.Stop();
            // The document still has the report's page handlers while its preview is open.
            var doc = prev.Document;
            var keep = doc.PrintController;
            var pc = new PreviewPrintController();
            doc.PrintController = pc;
            doc.Print();
            doc.PrintController = keep;
            pages = pc.GetPreviewPageInfo().Length;
            prev.Close();
        };
        t.Start();
        print();
        t.Stop();
        return pages;
    }

    [Fact]
    public void PrintGrid_PreviewHoldsFiftyRowsPerPortraitPage()
    {
        var (owner, dgv) = GridForm(120);
        int pages = PreviewPages(() => GridReportHelper.PrintGrid(owner, dgv, "매출일보"));
        Assert.Equal(3, pages);
    }

    /// <summary>The newest CUPS job's number (0 with none): a print that reaches the printer raises it.</summary>
    private static int LastCupsJob()
    {
        var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("lpstat", "-W all -o") { UseShellExecute = false, RedirectStandardOutput = true })!;
        string jobs = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return System.Text.RegularExpressions.Regex.Matches(jobs, @"^\S+-(\d+)\s", System.Text.RegularExpressions.RegexOptions.Multiline)
            .Cast<System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
    }

    /// <summary>The preview's print button asks 미리보기/인쇄 first and its 인쇄 prints the document to the printer,
    /// though the preview left its preview controller on the document (as Mono's does); so does the preview
    /// toolbar's own print button (Mono's preview has a ToolBar, not a ToolStrip).</summary>
    [Fact]
    public void PreviewPrintButton_AsksThenPrints_AsDoesThePreviewsOwnPrintButton()
    {
        var (owner, _) = GridForm(1);
        var pd = new PrintDocument { PrintController = new PreviewPrintController() };
        int pages = 0;
        pd.PrintPage += (_, _) => { if (!pd.PrintController.IsPreview) pages++; };
        PrintOrientationStore.Apply(pd, owner);
        var t = new System.Windows.Forms.Timer { Interval = 50 };
        t.Tick += (_, _) => Application.OpenForms.OfType<Form>().Where(f => f.Modal).SelectMany(f => f.Controls.OfType<Button>())
            .FirstOrDefault(b => b.Text == "인쇄")?.PerformClick();
        t.Start();
        int job = LastCupsJob();
        using var prev = new PrintPreviewDialog();
        AppGlobals.HookPreviewPrintButton(prev, pd);
        Assert.Equal(1, pages);
        Assert.True(LastCupsJob() > job, "no print job");
        var bar = prev.Controls.OfType<ToolBar>().FirstOrDefault();
        if (bar != null)
        {
            TestDb.Call(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(bar.Buttons[0]));
            Assert.Equal(2, pages);
            Assert.True(LastCupsJob() > job + 1, "no print job from the toolbar's button");
        }
        t.Stop();
    }

    /// <summary>The 인쇄 of 관리분류 (FRMDN0009), 관리항목 (FRMDN0010) and 코드관리 (FRMJACODE) opens a preview
    /// whose own print button (Mono's ToolBar) asks the print options and its 인쇄 prints to the printer.</summary>
    [Fact]
    public void CodeScreensPreviews_TheirPrintButtonPrints()
    {
        TestDb.Exec("INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010) VALUES ('0001','P','B1','영업1부')");
        foreach (string progId in new[] { "FRMDN0009", "FRMDN0010", "FRMJACODE" })
        {
            var f = Misc.MiscUi.Open(Misc.MiscUi.Login(), progId);
            if (progId == "FRMJACODE") { Misc.MiscUi.Get<TextBox>(f, "txtGubun").Text = "P"; Misc.MiscUi.Click(f, "btnSearch"); }
            bool pressed = false;
            var t = new System.Windows.Forms.Timer { Interval = 50 };
            t.Tick += (_, _) =>
            {
                Application.OpenForms.OfType<Form>().Where(x => x.Modal).SelectMany(x => x.Controls.OfType<Button>())
                    .FirstOrDefault(b => b.Text == "인쇄")?.PerformClick();
                var prev = Application.OpenForms.OfType<PrintPreviewDialog>().FirstOrDefault();
                var bar = prev?.Controls.OfType<ToolBar>().FirstOrDefault();
                if (bar == null || pressed) return;
                pressed = true;
                // Pressed after this tick, as this timer does not tick again while its handler runs.
                prev!.BeginInvoke(new Action(() => { TestDb.Call(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(bar.Buttons[0])); prev.Close(); }));
            };
            int job = LastCupsJob();
            using (new Misc.YesAnswerer())
            {
                t.Start();
                Misc.MiscUi.Get<ToolStripItem>(f, "btnPrint").PerformClick();
                t.Stop();
            }
            Assert.True(pressed, progId + ": no preview");
            Assert.True(LastCupsJob() > job, progId + ": no print job");
            Misc.MiscUi.CloseAll();
        }
    }
}
