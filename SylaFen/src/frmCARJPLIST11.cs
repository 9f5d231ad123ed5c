/*
 * Lists item price changes over a date range typed into separate year, month and day boxes. StDate
 * and EdDate parse those boxes on every read, so BuildCondition and ProSearch both use whatever is
 * typed at that moment, and unparsable input falls back to today. BuildFilters fills the boxes
 * with the last 30 days, places them with calendar buttons, and attaches the input formatter.
 * ProSearch fetches rows from the API client when it reports a login, or from a local service
 * otherwise, and shows null or zero prices blank.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using ClosedXML.Excel;

namespace SylaFen
{
    /// <summary>
    //[CAR변경내역조회(CAR171W)]
    /// 변경기간: 시작일 ~ 종료일 각각 수기 YY/MM/DD + 달력버튼
    /// </summary>
    public class frmCARJPLIST11 : CarReportBase
    {
        /// <summary>
        /// Parsed again on each access, with no cached value.
        /// </summary>
        private DateTime StDate => YmdOf(txtStYY, txtStMM, txtStDD);
        private DateTime EdDate => YmdOf(txtEdYY, txtEdMM, txtEdDD);
        /// <summary>
        /// Month and day are zero-padded, so "3" and "5" become "03" and "05" before the exact
        /// yyyyMMdd parse; a month of 13, or a day past the end of its month, fails the parse and
        /// returns today's date; the null provider means the current culture.
        /// </summary>
        private static DateTime YmdOf(TextBox yy, TextBox mm, TextBox dd)
        {
            return DateTime.TryParseExact(yy.Text.Trim() + mm.Text.Trim().PadLeft(2, '0') + dd.Text.Trim().PadLeft(2, '0'),
                "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var d) ? d : DateTime.Today;
        }
        /// <summary>
        /// Writes a four-digit year and a two-digit month and day, the form YmdOf reads back.
        /// </summary>
        private static void SetYmd(TextBox yy, TextBox mm, TextBox dd, DateTime d)
        {
            yy.Text = d.ToString("yyyy"); mm.Text = d.ToString("MM"); dd.Text = d.ToString("dd");
        }
        /// <summary>
        /// Created inline, so the boxes exist before BuildFilters fills and places them.
        /// </summary>
        private TextBox txtStYY = new TextBox(), txtStMM = new TextBox(), txtStDD = new TextBox();
        private TextBox txtEdYY = new TextBox(), txtEdMM = new TextBox(), txtEdDD = new TextBox();
        private Button btnStPick = new Button(), btnEdPick = new Button();

        public frmCARJPLIST11() : base("frmCARJPLIST11", "단가변경현황(차량)") { }

        protected override void BuildFilters(Panel p)
        {
            p.Height = 48;
            p.Padding = new Padding(0);
            p.BackColor = SaleReportHelper.PanelBg;
            // The default range runs from 30 days before today up to today.
            SetYmd(txtStYY, txtStMM, txtStDD, DateTime.Today.AddDays(-30));
            SetYmd(txtEdYY, txtEdMM, txtEdDD, DateTime.Today);
            SaleReportHelper.PlaceDateRangeInline(p, "변경기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
        }

        protected override void BuildColumns(DataGridView g)
        {
            g.Columns.AddRange(new DataGridViewColumn[]
            {
                CarFormHelper.ColTxt("일자", 90, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("그룹", 70, true, DataGridViewContentAlignment.MiddleCenter),
                CarFormHelper.ColTxt("품번", 110, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("품명", 240, true, DataGridViewContentAlignment.MiddleLeft),
                CarFormHelper.ColTxt("낱개가A", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개가B", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개가C", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("낱개가D", 90, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("인상A(%)", 80, true, DataGridViewContentAlignment.MiddleRight),
                CarFormHelper.ColTxt("변경자", 90, true, DataGridViewContentAlignment.MiddleCenter),
            });
        }

        protected override string BuildCondition() => $"[ {StDate:yyyy-MM-dd} ~ {EdDate:yyyy-MM-dd} ]";

        protected override void ProSearch()
        {
            // Null and zero become blank; other values get group separators and no decimals, which
            // also applies to the percentage column.
            string Num(decimal? v) => v.GetValueOrDefault() == 0 ? "" : v.Value.ToString("N0");
            try
            {
                dgv.Rows.Clear();
                // Each read of StDate or EdDate parses the text boxes again, so this uses what was
                // typed when the search ran.
                var q = new Core.Models.LedgerQuery { Saup = AppGlobals.CarSaupCD, StartYmd = StDate.ToString("yyyyMMdd"), EndYmd = EdDate.ToString("yyyyMMdd") };
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarJpPriceChangeAsync(q).GetAwaiter().GetResult()
                    : new Core.Services.CarSalesService(new Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetJpPriceChange(q);
                // Each row's text fields are trimmed, and missing text becomes empty before it
                // goes into the grid.
                foreach (var r in rows)
                    dgv.Rows.Add((r.ymd ?? "").Trim(), (r.group ?? "").Trim(), (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(),
                        Num(r.eagaa), Num(r.eagab), Num(r.eagac), Num(r.eagad), Num(r.proa), (r.u ?? "").Trim());
                lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag.ToString() + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        }

        /// <summary>
        /// Applies the same rule as Num inside ProSearch and is reachable from other classes in the
        /// assembly: null or zero gives an empty string, anything else N0 with group separators.
        /// </summary>
        internal static string FormatNum(decimal? v) => v.GetValueOrDefault() == 0 ? "" : v.Value.ToString("N0");
    }
}
