/*
 * Two car-sales report forms that list quantity and sales amount per category over a chosen sales
 * period: one queries SortLevel 1 and shows one code column, the other SortLevel 2 and two. Each
 * supplies date filters and grid columns to its base class and renders the period as a condition
 * string. On search, each fetches rows from the local repository or the API client, depending on
 * login state, then fills the grid and the status line. The two classes differ only in title,
 * SortLevel and the extra s2 column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;

namespace SylaFen
{
    public class frmCARSALE023 : CarReportBase
    {
        /// <summary>
        /// Created in BuildFilters; BuildCondition and ProSearch read them, so they stay null until
        /// BuildFilters has run.
        /// </summary>
        DateTimePicker dtpSt, dtpEd;

        public frmCARSALE023() : base("frmCARSALE023", "대분류현황(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매출기간", new Point(10, 18), 70));
            dtpSt = CarFormHelper.MakeDateTimePicker(new Point(64, 16));
            // The start defaults to thirty days before today, while the end picker keeps whatever
            // MakeDateTimePicker gives it.
            dtpSt.Value = DateTime.Today.AddDays(-30);
            dtpEd = CarFormHelper.MakeDateTimePicker(new Point(202, 16));
            p.Controls.Add(dtpSt);
            // The label at x 180 fills the gap between the start picker at 64 and the end picker
            // at 202.
            p.Controls.Add(new Label { Text = "~", Location = new Point(180, 18), Size = new Size(20, 22),
                TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) });
            p.Controls.Add(dtpEd);
        }

        /// <summary>
        /// Column order must match the value order in ProSearch's Rows.Add: s1, sortnm, qty, amt.
        /// </summary>
        protected override void BuildColumns(DataGridView g) => g.Columns.AddRange(
            CarFormHelper.ColTxt("대분류",   100, true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("대분류명",  200, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("수량",     100, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("매출액",    140, true, DataGridViewContentAlignment.MiddleRight)
        );

        /// <summary>
        /// Shows both dates with dashes for display, while the query sends them as yyyyMMdd without
        /// dashes.
        /// </summary>
        protected override string BuildCondition()
            => $"[ {dtpSt.Value:yyyy-MM-dd} ~ {dtpEd.Value:yyyy-MM-dd} ]";

        protected override void ProSearch()
        {
            // Any failure in fetching or filling is logged under Tag plus ".ProSearch" and shown
            // in a message box, and rows already added stay in the grid.
            try
            {
                // Cleared first so that a failed search leaves no stale rows from the previous
                // result.
                dgv.Rows.Clear();
                // SortLevel 1 is the only query difference from frmCARSALE024, which sends 2.
                var q = new LedgerQuery { Saup = AppGlobals.CarSaupCD,
                    StartYmd = dtpSt.Value.ToString("yyyyMMdd"), EndYmd = dtpEd.Value.ToString("yyyyMMdd"), SortLevel = 1 };
                IReadOnlyList<CarSortQtyAmtRow> rows;
                // Without an API login, the query runs through the local service and repository.
                // Otherwise the API call is waited on synchronously, and GetAwaiter().GetResult()
                // rethrows any failure directly into the catch.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetSortQtyAmt(q);
                else
                    rows = QuatafenApiClient.Instance.GetCarSaleSortQtyAmtAsync(q).GetAwaiter().GetResult();

                // Null text becomes empty and is trimmed. A null or zero qty or amt shows as a
                // blank cell, and any other value uses N0 formatting, so 1234567.4 shows as
                // 1,234,567 under an en-US culture.
                foreach (var r in rows)
                    dgv.Rows.Add(
                        (r.s1    ?? "").Trim(),
                        (r.sortnm ?? "").Trim(),
                        (r.qty   ?? 0m) != 0 ? r.qty.Value.ToString("N0") : "",
                        (r.amt   ?? 0m) != 0 ? r.amt.Value.ToString("N0") : "");
                // The count covers the rows just added by the loop above.
                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        }
    }

    /// <summary>
    /// Same flow as frmCARSALE023, but it queries SortLevel 2 and shows s2 as a second code column
    /// before the name.
    /// </summary>
    public class frmCARSALE024 : CarReportBase
    {
        DateTimePicker dtpSt, dtpEd;

        public frmCARSALE024() : base("frmCARSALE024", "중분류현황(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매출기간", new Point(10, 18), 70));
            dtpSt = CarFormHelper.MakeDateTimePicker(new Point(64, 16));
            dtpSt.Value = DateTime.Today.AddDays(-30);
            dtpEd = CarFormHelper.MakeDateTimePicker(new Point(202, 16));
            p.Controls.Add(dtpSt);
            p.Controls.Add(new Label { Text = "~", Location = new Point(180, 18), Size = new Size(20, 22),
                TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10, FontStyle.Bold) });
            p.Controls.Add(dtpEd);
        }

        /// <summary>
        /// The five columns match the value order of Rows.Add in ProSearch below: s1, s2, sortnm,
        /// qty, amt.
        /// </summary>
        protected override void BuildColumns(DataGridView g) => g.Columns.AddRange(
            CarFormHelper.ColTxt("대분류",    80,  true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("중분류",    80,  true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("중분류명", 200, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("수량",    100, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("매출액",   140, true, DataGridViewContentAlignment.MiddleRight)
        );

        protected override string BuildCondition()
            => $"[ {dtpSt.Value:yyyy-MM-dd} ~ {dtpEd.Value:yyyy-MM-dd} ]";

        protected override void ProSearch()
        {
            try
            {
                dgv.Rows.Clear();
                // SortLevel 2 is the only query difference from frmCARSALE023.
                var q = new LedgerQuery { Saup = AppGlobals.CarSaupCD,
                    StartYmd = dtpSt.Value.ToString("yyyyMMdd"), EndYmd = dtpEd.Value.ToString("yyyyMMdd"), SortLevel = 2 };
                IReadOnlyList<CarSortQtyAmtRow> rows;
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetSortQtyAmt(q);
                else
                    rows = QuatafenApiClient.Instance.GetCarSaleSortQtyAmtAsync(q).GetAwaiter().GetResult();

                // Applies the same null, trim and zero-to-blank rules as frmCARSALE023, with s2
                // inserted after s1.
                foreach (var r in rows)
                    dgv.Rows.Add(
                        (r.s1    ?? "").Trim(), (r.s2 ?? "").Trim(),
                        (r.sortnm ?? "").Trim(),
                        (r.qty   ?? 0m) != 0 ? r.qty.Value.ToString("N0") : "",
                        (r.amt   ?? 0m) != 0 ? r.amt.Value.ToString("N0") : "");
                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        }
    }
}
