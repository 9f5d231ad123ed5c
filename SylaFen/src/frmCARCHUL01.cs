/*
 * Shows car sales totals per date and customer for a chosen date range. BuildFilters creates three
 * text boxes for each end of the range, all starting at today. ProSearch turns those boxes back
 * into dates through YmdOf and builds a query from them. It fetches rows from the API client when
 * logged in, or from a local repository otherwise. Each row is added to the grid with its sales
 * amount, tax and their sum.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 명세서일괄발행(차량) — 매출기간 조회.
/// 일자/거래처/상호/매출액/부가세/합계.
/// </summary>
public class frmCARCHUL01 : CarReportBase
{
    public frmCARCHUL01() : base("frmCARCHUL01", "명세서일괄발행(차량)") { }

    private DateTime StDate => YmdOf(txtStYY, txtStMM, txtStDD);
    private DateTime EdDate => YmdOf(txtEdYY, txtEdMM, txtEdDD);

    /// <summary>
    /// Month and day are padded to two digits before parsing, so "3" and "5" become "03" and "05".
    /// If the result cannot be parsed, such as month 13 or an empty box, today is returned instead
    /// of an error, so a mistyped filter quietly searches today.
    /// </summary>
    private static DateTime YmdOf(TextBox yy, TextBox mm, TextBox dd)
    {
        string raw = yy.Text.Trim() + mm.Text.Trim().PadLeft(2, '0') + dd.Text.Trim().PadLeft(2, '0');
        return DateTime.TryParseExact(raw, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime d)
            ? d : DateTime.Today;
    }

    private static void SetYmd(TextBox yy, TextBox mm, TextBox dd, DateTime d)
    {
        yy.Text = d.ToString("yyyy");
        mm.Text = d.ToString("MM");
        dd.Text = d.ToString("dd");
    }

    private TextBox txtStYY = new(), txtStMM = new(), txtStDD = new();
    private TextBox txtEdYY = new(), txtEdMM = new(), txtEdDD = new();
    private Button btnStPick = new(), btnEdPick = new();

    // ============================== Filters ==============================
    protected override void BuildFilters(Panel p)
    {
        p.Height = 48;
        p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        // Both ends start at today, so a search before any edit covers just one day.
        SetYmd(txtStYY, txtStMM, txtStDD, DateTime.Today);
        SetYmd(txtEdYY, txtEdMM, txtEdDD, DateTime.Today);

        SaleReportHelper.PlaceDateRangeInline(p, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
            btnStPick, btnEdPick);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
    }

    // ============================== Columns ==============================
    protected override void BuildColumns(DataGridView g)
    {
        g.Columns.AddRange(
            CarFormHelper.ColTxt("일자",    90, true,  DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("거래처",  100, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("상호",    240, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("매출액",  130, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("부가세",  110, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("합계",    130, true, DataGridViewContentAlignment.MiddleRight));
    }

    protected override string BuildCondition()
        => $"[ {StDate:yyyy-MM-dd} ~ {EdDate:yyyy-MM-dd} ]";

    // ============================== 조회 ==============================
    protected override void ProSearch()
    {
        try
        {
            // Earlier results are cleared first, so repeated searches replace rows instead of
            // adding to them.
            dgv.Rows.Clear();

            var q = new SylaFen.Core.Models.LedgerQuery
            {
                Saup = AppGlobals.CarSaupCD,
                StartYmd = StDate.ToString("yyyyMMdd"),
                EndYmd = EdDate.ToString("yyyyMMdd"),
            };

            IReadOnlyList<SylaFen.Core.Models.CarBatchStatementRow> rows;
            // Without an API login the summary is read through the local service and repository.
            // With a login, the call waits for the API result before filling the grid.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                var svc = new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance));
                rows = svc.GetBatchStatementSummary(q);
            }
            else
            {
                rows = QuatafenApiClient.Instance.GetCarBatchStatementSummaryAsync(q).GetAwaiter().GetResult();
            }

            foreach (var r in rows)
            {
                // A missing amount or tax counts as zero, so the total can still be computed. For
                // example, amt 1000 with a null vat shows 1,000, 0 and 1,000. N0 adds thousands
                // separators and drops decimals.
                decimal amt = r.amt ?? 0m;
                decimal vat = r.vat ?? 0m;
                dgv.Rows.Add(
                    (r.ymd  ?? "").Trim(),
                    (r.custcd ?? "").Trim(),
                    (r.sangho ?? "").Trim(),
                    amt.ToString("N0"),
                    vat.ToString("N0"),
                    (amt + vat).ToString("N0"));
            }

            lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
        }
        catch (Exception ex)
        {
            // The error is logged under the form's Tag and shown in a message box. Rows added
            // before the failure stay in the grid.
            ErrorLogger.Log(Tag + ".ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
    }
}
