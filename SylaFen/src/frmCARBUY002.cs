/*
 * Builds a two-line purchase summary for one customer over a date range by querying WJ320 directly
 * with Dapper on the main connection, with no API path. SQL gives the period line: its opening
 * balance sums every row from the start month's yyyyMM00 row to the day before the start date, and
 * its activity columns sum the dated rows from start to end. SQL_MON gives the month line: its
 * opening balance is only the yyyyMM00 row, and its activity runs from the 1st of the start month
 * to the end date. Both results are mapped into Row, turned into grid values by Values, and closed
 * by the same balance formula in Hun.
 */
using System;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen;

namespace SylaFen
{
    // 본사매입집계(차량) v2.2.6 (PB d_1270b) : 구분/전잔액/매입/반품/순매입/현금·카드·은행지급/지급합/할인/현잔액
    // 기간 행 + 월계 행. WJ320 에서 사업자·거래처 조건으로 직접 집계.
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCARBUY002 : CarReportBase
    {
        public frmCARBUY002() : base("frmCARBUY002", "본사매입집계(차량)") { }

        private System.ComponentModel.IContainer components;

        /// <summary>기간 라인: 전잔액/매입/지급 (v2.2.6 PB d_1270b)</summary>
        private const string SQL = @"SELECT ISNULL(SUM(CASE WHEN t.ymd_320 < @ST THEN t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320 ELSE 0 END), 0) AS jun,
        ISNULL(SUM(CASE WHEN t.ymd_320 >= @ST AND SUBSTRING(t.ymd_320,7,2) <> '00' THEN t.slhap_320 ELSE 0 END), 0) AS sale,
        ISNULL(SUM(CASE WHEN t.ymd_320 >= @ST AND SUBSTRING(t.ymd_320,7,2) <> '00' THEN t.slbphap_320 ELSE 0 END), 0) AS bpsale,
        ISNULL(SUM(CASE WHEN t.ymd_320 >= @ST AND SUBSTRING(t.ymd_320,7,2) <> '00' THEN t.slcash_320 ELSE 0 END), 0) AS slcash,
        ISNULL(SUM(CASE WHEN t.ymd_320 >= @ST AND SUBSTRING(t.ymd_320,7,2) <> '00' THEN t.slcard_320 ELSE 0 END), 0) AS slcard,
        ISNULL(SUM(CASE WHEN t.ymd_320 >= @ST AND SUBSTRING(t.ymd_320,7,2) <> '00' THEN t.slbank_320 ELSE 0 END), 0) AS slbank,
        ISNULL(SUM(CASE WHEN t.ymd_320 >= @ST AND SUBSTRING(t.ymd_320,7,2) <> '00' THEN t.slbill_320 ELSE 0 END), 0) AS slbill,
        ISNULL(SUM(CASE WHEN t.ymd_320 >= @ST AND SUBSTRING(t.ymd_320,7,2) <> '00' THEN t.slhalin_320 ELSE 0 END), 0) AS halin
  FROM WJ320 t
 WHERE t.saup_320 = @S AND t.custcd_320 = @C
   AND t.ymd_320 >= @G AND t.ymd_320 <= @ED";
        // 월계 라인: 전잔액 = 월 기초(@G) 행, 매입·지급·할인 = @SM(월 1일) 부터 누계.
        private const string SQL_MON = @"SELECT ISNULL(SUM(CASE WHEN t.ymd_320 = @G THEN t.slhap_320 + t.slbphap_320 - t.slcash_320 - t.slcard_320 - t.slbank_320 - t.slbill_320 - t.slhalin_320 ELSE 0 END), 0) AS jun,
        ISNULL(SUM(CASE WHEN SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @SM THEN t.slhap_320 ELSE 0 END), 0) AS sale,
        ISNULL(SUM(CASE WHEN SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @SM THEN t.slbphap_320 ELSE 0 END), 0) AS bpsale,
        ISNULL(SUM(CASE WHEN SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @SM THEN t.slcash_320 ELSE 0 END), 0) AS slcash,
        ISNULL(SUM(CASE WHEN SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @SM THEN t.slcard_320 ELSE 0 END), 0) AS slcard,
        ISNULL(SUM(CASE WHEN SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @SM THEN t.slbank_320 ELSE 0 END), 0) AS slbank,
        ISNULL(SUM(CASE WHEN SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @SM THEN t.slbill_320 ELSE 0 END), 0) AS slbill,
        ISNULL(SUM(CASE WHEN SUBSTRING(t.ymd_320,7,2) <> '00' AND t.ymd_320 >= @SM THEN t.slhalin_320 ELSE 0 END), 0) AS halin
  FROM WJ320 t
 WHERE t.saup_320 = @S AND t.custcd_320 = @C
   AND t.ymd_320 >= @G AND t.ymd_320 <= @ED";

        private readonly CarYmdBox dtpSt = new CarYmdBox("St"), dtpEd = new CarYmdBox("Ed");

        /// <summary>
        /// The range defaults to the first of the current month through today.
        /// </summary>
        protected override void BuildFilters(Panel p)
        {
            p.Height = 48; p.Padding = new Padding(0); p.BackColor = SaleReportHelper.PanelBg;
            dtpSt.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtpEd.Value = DateTime.Today;
            SaleReportHelper.PlaceDateRangeInline(p, "매입기간", 0, 1, 23, dtpSt.YY, dtpSt.MM, dtpSt.DD, dtpEd.YY, dtpEd.MM, dtpEd.DD, dtpSt.Pick, dtpEd.Pick);
            DateInputFormatter.Attach(dtpSt.YY, dtpSt.MM, dtpSt.DD); DateInputFormatter.Attach(dtpEd.YY, dtpEd.MM, dtpEd.DD);
        }

        protected override void BuildColumns(DataGridView g)
        {
            const DataGridViewContentAlignment C = DataGridViewContentAlignment.MiddleCenter, R = DataGridViewContentAlignment.MiddleRight;
            g.Columns.Add(CarFormHelper.ColTxt("구분", 170, true, C));
            // These ten columns follow the label column and must stay in the order Values returns,
            // 11 cells in all, since rows are added positionally.
            foreach ((string h, int w) in new[] { ("전잔액", 110), ("매입", 110), ("반품", 90), ("순매입", 110), ("현금지급", 95), ("카드지급", 95), ("은행지급", 95), ("지급합", 105), ("할인", 90), ("현잔액", 120) })
                g.Columns.Add(CarFormHelper.ColTxt(h, w, true, R));
        }

        protected override string BuildCondition() => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

        protected override void ProSearch()
        {
            string cust = CarHqSale.CustOrWarn(Text);   // 거래처 미지정 시 차단
            if (cust.Length == 0) return;
            try
            {
                Cursor = Cursors.WaitCursor; dgv.Rows.Clear(); ClearSum();
                string st = dtpSt.Value.ToString("yyyyMMdd"), ed = dtpEd.Value.ToString("yyyyMMdd");
                // For a start date on day 10, drt is "yyyyMM00" (the month-opening row) and sm is
                // "yyyyMM01"; both are bound into the queries below.
                string drt = st.Substring(0, 6) + "00";   // 시작월의 기초(이월) 일자 — yyyyMM00
                string sm = st.Substring(0, 6) + "01";   // 월계 매입 누계 시작일
                Row row, mrow;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // SUM without GROUP BY yields one row, but the ?? keeps a zeroed Row if none
                    // comes back; both queries share one connection.
                    row = conn.QueryFirstOrDefault<Row>(SQL, new { S = AppGlobals.SaupCd, C = cust, G = drt, ST = st, ED = ed }) ?? new Row();
                    mrow = conn.QueryFirstOrDefault<Row>(SQL_MON, new { S = AppGlobals.SaupCd, C = cust, G = drt, SM = sm, ED = ed }) ?? new Row();   // 월계 라인 — 기초 + 월 누계
                }
                decimal tot = Hun(row);
                // Only the period line is tested, so a zero period with month activity still ends
                // as "no data" and shows neither row.
                if (row.jun == 0 && row.sale == 0 && row.bpsale == 0 && row.slcash == 0 && row.slcard == 0 && row.slbank == 0 && row.slbill == 0 && row.halin == 0 && tot == 0)
                {
                    lblStatus.Text = "  조회 결과 없음"; MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return;
                }
                // The period line is labelled with its range in yy-MM-dd form and added as a
                // normal row.
                dgv.Rows.Add(Values($"{dtpSt.Value:yy-MM-dd} ~ {dtpEd.Value:yy-MM-dd}", row));
                // The month line goes in through the base class's summary-row method rather than
                // as a detail row.
                AddSumRow(Values("월계", mrow), CarHqSale.TotBg);   // 월계 행 강조 배경
                // Purchases here include returns and payments include bills, matching the 순매입 and
                // 지급합 columns.
                lblStatus.Text = $"  조회 완료 — 매입 {row.sale + row.bpsale:N0}  /  지급 {row.slcash + row.slcard + row.slbank + row.slbill:N0}  /  현잔액 {tot:N0}";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Property names must match the SQL column aliases for Dapper to map them; a renamed alias
        /// on either side leaves that property at 0.
        /// </summary>
        private class Row
        {
            public decimal jun { get; set; }
            public decimal sale { get; set; }
            public decimal bpsale { get; set; }
            public decimal slcash { get; set; }
            public decimal slcard { get; set; }
            public decimal slbank { get; set; }
            public decimal slbill { get; set; }
            public decimal halin { get; set; }
        }
        /// <summary>
        /// Closing balance; e.g. opening 1,000 + purchases 500 − cash 200 − bank 100 − discount 20
        /// gives 1,180.
        /// </summary>
        private static decimal Hun(Row r) => r.jun + r.sale + r.bpsale - r.slcash - r.slcard - r.slbank - r.slbill - r.halin;
        /// <summary>
        /// Produces the 11 cells in column order; net purchase is purchases plus returns, and the
        /// payment total also counts bills, which have no column of their own.
        /// </summary>
        private static object?[] Values(string label, Row r) => new object?[] { label,
            CarHqSale.N(r.jun), CarHqSale.N(r.sale), CarHqSale.N(r.bpsale), CarHqSale.N(r.sale + r.bpsale),
            CarHqSale.N(r.slcash), CarHqSale.N(r.slcard), CarHqSale.N(r.slbank),
            CarHqSale.N(r.slcash + r.slcard + r.slbank + r.slbill), CarHqSale.N(r.halin), CarHqSale.N(Hun(r)) };

        /// <summary>
        /// Components are released first, and the finally ensures the base Dispose runs even if
        /// that throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }
    }
}
