/*
 * Reuses the frmBUY015 monthly-growth screen for sales: it renames the previous-month and
 * current-month columns, limits queries through the user's SalesScope, and copies the fetched
 * sales rows into Buy015Row so the inherited search loop can show them. Printing and Excel export
 * go to the sale-specific report helpers.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 월매출 신장 조회 (SalesService.GetMonthlyGrowth /
/// QuatafenApiClient.GetSaleMonthlyGrowthAsync) = 매입쪽 frmBUY015 상속.
///  - 매출 조회, 담당 거래처 범위(Scope), 보고서 GridReportHelper.PrintSale015Report / ExcelExportSale015 만 다름
/// </summary>
public class frmSALE015 : frmBUY015
{
    internal SalesScope Scope { get; set; } = SalesScope.ForUser();

    public frmSALE015()
    {
        Text = "월매출신장";
        Tag  = "FRMSALE015";
        // The chained assignment gives detail columns 2 and 3 and total columns 0 and 1 the same
        // captions.
        dgv.Columns[2].HeaderText = dgvHap.Columns[0].HeaderText = "전월매출";
        dgv.Columns[3].HeaderText = dgvHap.Columns[1].HeaderText = "당월매출";
    }

    protected override bool ApplyScope(LedgerQuery query) => Scope.Apply(query, this, Text);

    /// <summary>매출 행을 frmBUY015 의 조회 루프가 읽는 행으로 옮긴다 (열이 같다).</summary>
    protected override IReadOnlyList<Buy015Row> FetchRows(LedgerQuery query)
    {
        // Uses the API when logged in, blocking the UI thread until it returns; otherwise
        // SalesService reads the local database.
        IReadOnlyList<Sale015Row> rows = QuatafenApiClient.Instance.IsLoggedIn
            ? QuatafenApiClient.Instance.GetSaleMonthlyGrowthAsync(query).GetAwaiter().GetResult()
            : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetMonthlyGrowth(query);
        // Only custcd, sangho, jun and dang are copied across.
        return rows.Select(r => new Buy015Row { custcd = r.custcd, sangho = r.sangho, jun = r.jun, dang = r.dang }).ToList();
    }

    protected override void btnPrint_Click(object sender, EventArgs e) =>
        GridReportHelper.PrintSale015Report(this, dgv, dgvHap, "월매출신장", BuildPeriodStr(), BuildCondStr());

    protected override void btnExcel_Click(object sender, EventArgs e) =>
        GridReportHelper.ExcelExportSale015(this, dgv, dgvHap, "월매출신장", BuildPeriodStr(), BuildCondStr());
}
