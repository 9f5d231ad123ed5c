/*
 * Tests writing a grid to Excel through a screen's export, and reading a workbook back through
 * ExcelImportHelper. The export test lets SaveThroughDialog press the save dialog and close the
 * message boxes that follow. It learns the written path from the dialog that reports it. The
 * import test writes its own workbook with ClosedXML in the temp folder and reads it back.
 */
using System.Reflection;
using ClosedXML.Excel;

namespace SylaFen.Tests.Helpers;

/// <summary>Excel out (a screen's 엑셀 button: save dialog, xlsx written) and Excel in (ExcelImportHelper).</summary>
public class ExcelTests : IDisposable
{
    public ExcelTests() => TestDb.Fresh();

    public void Dispose()
    {
        // Disposes every form a test left open, so none is still in Application.OpenForms when the
        // next test's timer scans it.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
    }

    /// <summary>Presses Save in the file dialog the program opens (keeping the file name it proposes),
    /// answers the message boxes that follow with their default, and returns the file saved.</summary>
    private static string SaveThroughDialog(Action export)
    {
        string? saved = null;
        // The timer ticks on the UI thread while export() is inside its modal dialogs, whose
        // message loops keep it running.
        var t = new System.Windows.Forms.Timer { Interval = 50 };
        t.Tick += (_, _) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                // Skips non-modal forms and the program's own forms, so only the framework's
                // dialogs are pressed or closed.
                if (!f.Modal || f.GetType().Namespace?.StartsWith("SylaFen") == true) continue;
                if (f.AcceptButton is Button b && f.Text == "엑셀 저장") { b.PerformClick(); continue; }
                // Any other dialog is read by joining its private string fields, to find the text
                // it shows.
                var text = string.Join(" ", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f) as string));
                int at = text.IndexOf(".xlsx", StringComparison.Ordinal);
                // Keeps the text through the five characters of .xlsx, then its last line. For
                // "완료\nout.xlsx 열기" this gives "out.xlsx"; an index of 0 or −1 reads no path.
                if (at > 0) saved = text.Substring(0, at + 5).Split('\n').Last().Trim();
                f.Close();
            }
        };
        t.Start();
        export();
        t.Stop();
        Assert.NotNull(saved);
        return saved!;
    }

    [Fact]
    public void ExcelExport_WritesTheGridAsShownUnderTitleAndConditions()
    {
        var owner = new Form { Text = "매출일보/frmSALE001" };
        var dgv = new DataGridView { AllowUserToAddRows = false };
        dgv.Columns.Add("c1", "거래처");
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "금액", DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight } });
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "숨김", Visible = false });
        dgv.Rows.Add("가람상사", "12,000", "x");
        dgv.Rows.Add("나래유통", "0", "y");
        owner.Controls.Add(dgv);
        owner.Show();
        // The footer's 출력사원 line is expected to carry this name.
        AppGlobals.SaNm = "홍길동";

        string file = SaveThroughDialog(() => GridReportHelper.ExcelExport(owner, dgv, "매출일보", "[2026-01-01 ~ 2026-01-31  거래처 : 전체]"));

        using var wb = new XLWorkbook(file);
        var ws = wb.Worksheet(1);
        Assert.Equal("매출일보", ws.Cell(1, 1).GetString());                  // the menu name, tag cut off
        Assert.Equal("2026-01-01 ~ 2026-01-31", ws.Cell(2, 1).GetString());
        Assert.Equal("거래처 : 전체", ws.Cell(3, 1).GetString());
        Assert.Equal(new[] { "거래처", "금액" }, new[] { ws.Cell(4, 1).GetString(), ws.Cell(4, 2).GetString() });
        Assert.Equal("", ws.Cell(4, 3).GetString());                         // hidden column left out
        Assert.Equal("12,000", ws.Cell(5, 2).GetString());
        Assert.Equal("", ws.Cell(6, 2).GetString());                         // a numeric zero prints blank
        Assert.Equal("출력사원 : 홍길동", ws.Cell(7, 1).GetString());
    }

    [Fact]
    public void ExcelImport_ReadsCellsAndRowsOfTheFirstSheet()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
        using (var wb = new XLWorkbook())
        {
            var ws = wb.Worksheets.Add("주문");
            ws.Cell("A1").Value = "상품코드"; ws.Cell("B1").Value = "수량";
            ws.Cell("A2").Value = "J001"; ws.Cell("B2").Value = 12;
            ws.Cell("A3").Value = "J002"; ws.Cell("B3").Value = 3.5;
            wb.SaveAs(path);
        }

        using var sheet = ExcelImportHelper.OpenFirstSheet(path);
        Assert.Equal("J002", sheet.Text("A3"));
        var rows = sheet.ToRows();
        Assert.Equal(3, rows.Count);
        Assert.Equal(new[] { "J001", "12" }, rows[1]);
        Assert.Equal("3.5", rows[2][1]);
    }
}
