/*
 * Shows a per-customer monthly summary of tax invoices for the vehicle business unit, with count,
 * supply amount, VAT and their sum. ProSearch checks the year and month, gets summary rows from
 * the API client when it is logged in or otherwise from a locally built service, and adds one grid
 * row per customer. BuildFilters creates the month boxes that YmText and YmOk read, so it must run
 * before any search.
 */
namespace SylaFen;
public class frmCARSEG003 : CarReportBase
{
    private TextBox txtYY = null!, txtMM = null!; private Button btnCal = null!;
    public frmCARSEG003() : base("frmCARSEG003", "세금계산서월집계(차량)") { }

    // 작성월 — 1줄 배치
    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0); p.BackColor = SaleReportHelper.PanelBg;
        txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
        SaleReportHelper.PlaceMonthInline(p, "작성월", 2, 1, 23, txtYY, txtMM, btnCal);
        // Defaults to the current month. MM always gives two digits, so March becomes 03.
        var n = DateTime.Today; txtYY.Text = n.ToString("yyyy"); txtMM.Text = n.ToString("MM");
        btnCal.Click += (s2, e2) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        // Enter in the year box moves on to the month box, and Enter in the month box starts the
        // search. SuppressKeyPress stops the key from also reaching the box as input.
        txtYY.KeyDown += (s2, e2) => { if (e2.KeyCode == Keys.Enter) { e2.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); } };
        txtMM.KeyDown += (s2, e2) => { if (e2.KeyCode == Keys.Enter) { e2.SuppressKeyPress = true; ProSearch(); } };
    }

    protected override void BuildColumns(DataGridView g)
        => g.Columns.AddRange(new DataGridViewColumn[]
        {
            CarFormHelper.ColTxt("거래처", 100, true, DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("상호", 240, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("건수", 80, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("공급가", 130, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("부가세", 110, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("합계", 130, true, DataGridViewContentAlignment.MiddleRight),
        });

    protected override string BuildCondition() => "[ 년월: " + YmText() + " ]";

    protected override void ProSearch()
    {
        if (!YmOk()) return;
        try
        {
            dgv.Rows.Clear();
            var q = new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.CarSaupCD, Ym = YmText() };
            // The logged-in path blocks on the async call with GetResult, so the UI thread waits
            // until the rows arrive. The other path runs the same query through a service and
            // repository built on each search.
            var rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetCarTaxInvoiceMonthlySummaryAsync(q).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.CarSalesService(new SylaFen.Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetTaxInvoiceMonthlySummary(q);
            foreach (var r in rows)
            {
                // Null amounts count as zero, so the total column is amt plus vat: 1,000,000 and
                // 100,000 give 1,100,000. A zero count shows blank, while zero amounts still show
                // 0.
                var a = r.amt ?? 0m; var v = r.vat ?? 0m;
                dgv.Rows.Add((r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), r.cnt == 0 ? "" : r.cnt.ToString("N0"), a.ToString("N0"), v.ToString("N0"), (a + v).ToString("N0"));
            }
            lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
        }
        catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
    }

    /// <summary>
    /// Pads the month to two digits, so year 2024 and month 3 give 202403. The same key goes into
    /// the query and the condition text.
    /// </summary>
    private string YmText() => txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0');
    private bool YmOk()
    {
        // The year must be 1900 to 2100 and the month 1 to 12. On success the month box is
        // rewritten as two digits, so later YmText calls match what is shown.
        if (int.TryParse(txtYY.Text.Trim(), out var y) && y >= 1900 && y <= 2100 &&
            int.TryParse(txtMM.Text.Trim(), out var m) && m >= 1 && m <= 12) { txtMM.Text = m.ToString("D2"); return true; }
        MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        txtYY.Focus(); txtYY.SelectAll(); return false;
    }
}
