/*
 * Lists purchase lines for the selected customer sorted by date, then product name, then product
 * code, with a day total after each date and a grand total. ProSearch fetches rows from the API
 * client when it is logged in, or from the local service otherwise, and sorts them in memory. It
 * writes one grid row per line while summing three quantities and three amounts per day and
 * overall. Repeated date, code and name values are blanked so each shows once per block. AddDay
 * writes the day-total row, and Dispose releases the components container before the base form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SylaFen.Core.Models;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCARBUY006 : CarReportBase
    {
        private System.ComponentModel.IContainer components;
        private readonly CarYmdBox dtpSt = new("St", true);
        private readonly CarYmdBox dtpEd = new("Ed", true);

        public frmCARBUY006() : base("frmCARBUY006", "본사상품순매입원장(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Height = 48; p.Padding = new Padding(0);
            p.BackColor = SaleReportHelper.PanelBg;
            // The range defaults to the first day of the current month through today.
            dtpSt.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtpEd.Value = DateTime.Today;
            SaleReportHelper.PlaceDateRangeInline(p, "매입기간", 0, 1, 23,
                dtpSt.YY, dtpSt.MM, dtpSt.DD, dtpEd.YY, dtpEd.MM, dtpEd.DD,
                dtpSt.Pick, dtpEd.Pick);
            DateInputFormatter.Attach(dtpSt.YY, dtpSt.MM, dtpSt.DD);
            DateInputFormatter.Attach(dtpEd.YY, dtpEd.MM, dtpEd.DD);
        }

        protected override void BuildColumns(DataGridView g)
        {
            var L = DataGridViewContentAlignment.MiddleLeft;
            var C = DataGridViewContentAlignment.MiddleCenter;
            var R = DataGridViewContentAlignment.MiddleRight;

            g.Columns.Add(CarFormHelper.ColTxt("일자",   80, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("품번",   80, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("품명",  220, true, L));
            g.Columns.Add(CarFormHelper.ColTxt("규격",   80, true, L));
            // The grid has 14 columns. Detail, day and grand rows all supply 14 values, with
            // quantities at indexes 4 to 6, unit prices at 7 and 8, and amounts at 9 to 11.
            foreach (var (h, w) in new[] {
                ("박스수",60),("낱개수",60),("총수량",70),
                ("박스단가",80),("낱개단가",80),("공급가",95),
                ("부가세",85),("금액",100)})
                g.Columns.Add(CarFormHelper.ColTxt(h, w, true, R));
            g.Columns.Add(CarFormHelper.ColTxt("구분",  55, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("과세",  55, true, C));
        }

        protected override string BuildCondition()
            => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

        protected override void ProSearch()
        {
            string cust = CarHqSale.CustOrWarn(Text);
            // An empty customer code returns before the grid is cleared, so the previous results
            // remain.
            if (cust.Length == 0) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                var q = new SalesQuery
                {
                    Saup = AppGlobals.SaupCd,
                    StartYmd = dtpSt.Value.ToString("yyyyMMdd"),
                    EndYmd = dtpEd.Value.ToString("yyyyMMdd"),
                    CustCd = cust
                };
                // The API call is waited on synchronously; both sources take the same query.
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetProductLedgerAsync(q).GetAwaiter().GetResult()
                    : CarHqSale.Service().GetProductLedger(q);

                // Sorting makes each date one contiguous block, so the day-total logic below sees
                // each date once. Dates compare ordinally, which follows calendar order only while
                // all date strings share one fixed-width layout. Names compare by current culture.
                var ordered = rows.Rows
                    .OrderBy(x => (x.ymd ?? "").Trim(), System.StringComparer.Ordinal)
                    .ThenBy(x => (x.jpnm_020 ?? "").Trim(), System.StringComparer.CurrentCulture)
                    .ThenBy(x => (x.jpcd_120 ?? "").Trim(), System.StringComparer.Ordinal)
                    .ToList();

                // Slots 0 to 2 hold box, piece and total quantities, and slots 3 to 5 hold supply
                // amount, tax and total. Unit prices are not summed, so total rows leave those
                // columns blank.
                decimal[] day = new decimal[6], grand = new decimal[6];
                // prevYmd starts as null so the first row never emits a day total.
                string prevYmd = null, prevJpcd = "";
                foreach (var r in ordered)
                {
                    string ymd = (r.ymd ?? "").Trim();
                    string jpcd = (r.jpcd_120 ?? "").Trim();
                    bool newDay = ymd != prevYmd;
                    if (prevYmd != null && newDay)
                    {
                        AddDay(prevYmd, day);
                        Array.Clear(day, 0, day.Length);
                    }
                    // Example: three rows on one day with codes A, A and B show the code and name
                    // on the first and third rows only. A new day always shows them again.
                    bool showCode = newDay || jpcd != prevJpcd;
                    dgv.Rows.Add(
                        newDay ? CarHqSale.Ymd(ymd) : "",
                        showCode ? jpcd : "",
                        showCode ? (r.jpnm_020 ?? "").Trim() : "",
                        (r.unit_020 ?? "").Trim(),
                        CarHqSale.N(r.boxqty_120),
                        CarHqSale.N(r.eaqty_120),
                        CarHqSale.N(r.totqty_120),
                        CarHqSale.N(r.slboxga_120),
                        CarHqSale.N(r.sleaga_120),
                        CarHqSale.N(r.amt_120),
                        CarHqSale.N(r.vat_120),
                        CarHqSale.N(r.hap_120),
                        CarHqSale.Gubun(r.gubun_120),
                        CarHqSale.VatGb(r.vatgb_120));

                    // Null quantities and amounts count as zero in both the day and grand sums.
                    decimal[] v = {
                        r.boxqty_120 ?? 0, r.eaqty_120  ?? 0, r.totqty_120 ?? 0,
                        r.amt_120   ?? 0, r.vat_120    ?? 0, r.hap_120    ?? 0
                    };
                    for (int i = 0; i < 6; i++) { day[i] += v[i]; grand[i] += v[i]; }
                    prevYmd = ymd;
                    prevJpcd = jpcd;
                }
                // With no rows, no day total or grand total is written, and the status reports
                // zero lines.
                if (prevYmd != null)
                {
                    // The last day's total is written here because no later date arrives to
                    // trigger it.
                    AddDay(prevYmd, day);
                    int ti = dgv.Rows.Add(
                        "", "", "[합계]", "",
                        CarHqSale.N(grand[0]), CarHqSale.N(grand[1]), CarHqSale.N(grand[2]),
                        "", "", CarHqSale.N(grand[3]),
                        CarHqSale.N(grand[4]), CarHqSale.N(grand[5]), "합계", "");
                    CarHqSale.Paint(dgv, ti, CarHqSale.TotBg, true);
                }
                // The count is of detail lines only, excluding day-total and grand-total rows.
                lblStatus.Text = $"  조회 완료 — {ordered.Count:#,##0}건  /  매입 {grand[5]:N0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(Tag + ".ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Unlike the detail rows, the day-total row repeats the date in the date column. Callers
        /// must run it before clearing s.
        /// </summary>
        private void AddDay(string ymd, decimal[] s)
        {
            int i = dgv.Rows.Add(
                CarHqSale.Ymd(ymd), "", "[일계]", "",
                CarHqSale.N(s[0]), CarHqSale.N(s[1]), CarHqSale.N(s[2]),
                "", "",
                CarHqSale.N(s[3]), CarHqSale.N(s[4]), CarHqSale.N(s[5]),
                "일계", "");
            CarHqSale.Paint(dgv, i, CarHqSale.SubBg, false);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The container is released only on explicit disposal, and base.Dispose runs in
                // finally even if that throws.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
