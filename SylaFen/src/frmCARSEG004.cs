/*
 * Shows a per-customer monthly summary of bills for the vehicle business unit, with count and
 * supply amount only. ProSearch checks the year and month, gets rows from the API client when it
 * is logged in or otherwise from a locally built service, and writes one grid row per customer.
 * YmText builds the yyyyMM key used both in the query and in the condition text.
 */
namespace SylaFen;
public class frmCARSEG004 : CarReportBase
{
    private TextBox txtYY = null!, txtMM = null!;
    private Button btnCal = null!;
    public frmCARSEG004() : base("frmCARSEG004", "계산서월집계(차량)") { }

    // 작성월 — 1줄 배치
    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0); p.BackColor = SaleReportHelper.PanelBg;
        txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
        SaleReportHelper.PlaceMonthInline(p, "작성월", 2, 1, 23, txtYY, txtMM, btnCal);
        // Defaults to the current year and a two-digit current month.
        var n = DateTime.Today; txtYY.Text = n.ToString("yyyy"); txtMM.Text = n.ToString("MM");
        btnCal.Click += (s2, e2) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        txtYY.KeyDown += (s2, e2) => { if (e2.KeyCode == Keys.Enter) { e2.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); } };
        txtMM.KeyDown += (s2, e2) => { if (e2.KeyCode == Keys.Enter) { e2.SuppressKeyPress = true; ProSearch(); } };
    }

    protected override void BuildColumns(DataGridView g)
        => g.Columns.AddRange(new DataGridViewColumn[]
        {
            CarFormHelper.ColTxt("거래처", 100, true, DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("상호", 240, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("건수", 80, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("공급가", 140, true, DataGridViewContentAlignment.MiddleRight),
        });

    protected override string BuildCondition() => "[ 년월: " + YmText() + " ]";

    protected override void ProSearch()
    {
        // Formats an amount with thousands separators but leaves the cell blank when the amount is
        // null or zero. For example, 0 gives empty text and 1234567 gives 1,234,567.
        static string Num(decimal? v) => (v ?? 0m) == 0m ? "" : v!.Value.ToString("N0");
        if (!YmOk()) return;
        try
        {
            dgv.Rows.Clear();
            var q = new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.CarSaupCD, Ym = YmText() };
            // Blocks on the async API call, so the form waits on the UI thread until the rows
            // arrive.
            var rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetCarSaleMonthlyBillSummaryAsync(q).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.CarSalesService(new SylaFen.Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetMonthlyBillSummary(q);
            foreach (var r in rows)
                dgv.Rows.Add((r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), r.cnt == 0 ? "" : r.cnt.ToString("N0"), Num(r.amt));
            lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
        }
        catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
    }

    /// <summary>
    /// Pads the month to two digits, so 2024 and 3 give 202403.
    /// </summary>
    private string YmText() => txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0');
    private bool YmOk()
    {
        // Accepts years 1900 to 2100 and months 1 to 12, then rewrites the month as two digits. On
        // failure it warns and puts the focus back in the year box.
        if (int.TryParse(txtYY.Text.Trim(), out var y) && y >= 1900 && y <= 2100 &&
            int.TryParse(txtMM.Text.Trim(), out var m) && m >= 1 && m <= 12) { txtMM.Text = m.ToString("D2"); return true; }
        MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        txtYY.Focus(); txtYY.SelectAll(); return false;
    }
}
