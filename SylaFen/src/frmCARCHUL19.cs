/*
 * Shows per-customer totals over a sale-date range: count, sales amount, VAT and their sum.
 * BuildFilters places a start picker defaulting to 30 days before today and an end picker next to
 * it. ProSearch sends both dates as yyyyMMdd with the business code to the API client when it
 * reports a login, or to a local service otherwise, and writes one formatted grid row per
 * customer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    /// <summary>
    //[CAR상세명세서집계(CAR160W)]
    /// </summary>
    public class frmCARCHUL19 : CarReportBase
    {
        private DateTimePicker dtpSt, dtpEd;

        public frmCARCHUL19() : base("frmCARCHUL19", "명세서집계(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Controls.Add(CarFormHelper.MakeLabel("매출기간", new Point(10, 18), 70));
            // The start date goes back 30 days; the end picker keeps the value MakeDateTimePicker
            // gives it.
            dtpSt = CarFormHelper.MakeDateTimePicker(new Point(64, 16)); dtpSt.Value = DateTime.Today.AddDays(-30);
            dtpEd = CarFormHelper.MakeDateTimePicker(new Point(202, 16));
            p.Controls.Add(dtpSt);
            // Tilde label at x 180, between the start picker at 64 and the end picker at 202.
            p.Controls.Add(new Label { Text = "~", Location = new Point(180, 18), Size = new Size(20, 22), TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10F, FontStyle.Bold) });
            p.Controls.Add(dtpEd);
        }

        protected override void BuildColumns(DataGridView g)
        {
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("거래처", 100, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("상호", 240, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("건수",     80, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("매출액", 130, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("부가세", 110, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("합계",   130, true, DataGridViewContentAlignment.MiddleRight),
            });
        }

        protected override string BuildCondition() => $"[ {dtpSt.Value:yyyy-MM-dd} ~ {dtpEd.Value:yyyy-MM-dd} ]";

        protected override void ProSearch()
        {
            try
            {
                dgv.Rows.Clear();
                // Both range ends go in as yyyyMMdd strings, the same format the other forms send.
                var q = new Core.Models.LedgerQuery { Saup = AppGlobals.CarSaupCD, StartYmd = dtpSt.Value.ToString("yyyyMMdd"), EndYmd = dtpEd.Value.ToString("yyyyMMdd") };
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarStatementSummaryAsync(q).GetAwaiter().GetResult()
                    : new Core.Services.CarSalesService(new Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetStatementSummary(q);
                foreach (var r in rows)
                {
                    // A null amount or VAT counts as 0, so the total column is always amt + vat;
                    // for example, amt null and vat 100 show as 0, 100 and 100.
                    decimal amt = r.amt ?? 0;
                    decimal vat = r.vat ?? 0;
                    // cnt is compared to 0 directly, so a zero count shows blank while zero
                    // amounts show "0".
                    dgv.Rows.Add((r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(),
                        r.cnt == 0 ? "" : r.cnt.ToString("N0"), amt.ToString("N0"), vat.ToString("N0"), (amt + vat).ToString("N0"));
                }
                // Counts grid rows, one per customer returned.
                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag.ToString() + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        }
    }
}
