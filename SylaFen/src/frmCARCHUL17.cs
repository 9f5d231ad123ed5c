/*
 * Lists delivery lines for one sale date, with customer name, item name, and box and piece counts.
 * ProSearch builds a query from the date and the business code, takes rows from the API client
 * when it reports a login or otherwise from a local service, and adds one grid row per result. The
 * customer name is written only when the customer code differs from the previous row's, so a
 * customer's lines appear grouped under one name as long as the rows arrive ordered by customer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    /// <summary>
    //[CAR출고확인(CAR152W)]
    /// </summary>
    public class frmCARCHUL17 : CarReportBase
    {
        private CarYmdBox dtpYmd;

        public frmCARCHUL17() : base("frmCARCHUL17", "배송장(차량)") { }

        // 매출일 1일 (CarYmdBox 날짜 선택팝업)
        protected override void BuildFilters(Panel p)
        {
            p.BackColor = SaleReportHelper.PanelBg;
            p.Height = 48;
            // Starts at today; BuildCondition and ProSearch read its Value.
            dtpYmd = new CarYmdBox("", true); dtpYmd.Value = DateTime.Today;
            SaleReportHelper.PlaceDateInline(p, "매출일", 2, 1, 23, dtpYmd.YY, dtpYmd.MM, dtpYmd.DD, dtpYmd.Pick);
            CarYmdBox.KeepLook(this, p);
        }

        protected override void BuildColumns(DataGridView g)
        {
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("상호", 280, true, DataGridViewContentAlignment.MiddleLeft), CarFormHelper.ColTxt("품명", 320, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("박스수", 100, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개수", 100, true, DataGridViewContentAlignment.MiddleRight),
            });
        }

        protected override string BuildCondition() => $"[ 매출일: {dtpYmd.Value:yyyy-MM-dd} ]";

        private class DeliRow { public string custcd { get; set; } public string sangho { get; set; } public string jpnm { get; set; } public decimal? boxqty { get; set; } public decimal? eaqty { get; set; } }

        protected override void ProSearch()
        {
            string ymd = dtpYmd.Value.ToString("yyyyMMdd");
            string saup = AppGlobals.CarSaupCD;
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                // Sends only the single date, as yyyyMMdd, plus the business code from AppGlobals.
                var q = new Core.Models.LedgerQuery { Saup = saup, Ymd = ymd };
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleDeliveryNoteAsync(q).GetAwaiter().GetResult()
                    : new Core.Services.CarSalesService(new Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetDeliveryNote(q);

                // Holds the previous row's trimmed customer code; null before the first row.
                string prevCust = null;
                foreach (var r in rows)
                {
                    string cur = (r.custcd_120 ?? "").Trim();
                    // Compared against "" while prevCust is null, so a first row with an empty
                    // code gets a blank name; codes arriving as A, A, B, A show name, blank, name,
                    // name.
                    string sangho = cur != (prevCust ?? "") ? (r.sangho_030 ?? "").Trim() : "";
                    dgv.Rows.Add(sangho, (r.jpnm_020 ?? "").Trim(), Z(D(r.boxqty_120)), Z(D(r.eaqty_120)));
                    prevCust = cur;
                }
                // The count is of grid rows, meaning item lines rather than customers.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건  /  {dtpYmd.Value:yyyy-MM-dd}";
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARCHUL17.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Null quantities count as 0.
        /// </summary>
        private static decimal D(decimal? v) => v.GetValueOrDefault(0m);

        /// <summary>
        /// Zero shows as blank; other values get group separators and up to two decimals.
        /// </summary>
        private static string Z(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

    }
}
