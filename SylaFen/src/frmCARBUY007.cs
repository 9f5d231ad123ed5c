/*
 * Builds a per-item purchase ledger for one customer over a date range, reading the detail table
 * joined to the item master directly with Dapper. BuildFilters and BuildColumns set up the date
 * inputs and a 14-column grid, and ProSearch fills it. ProSearch walks rows sorted by item code
 * and applies a control break: when the item changes, AddSub writes the finished item's subtotal
 * row. Two arrays carry shared running state, son for the current item and tot for the grand
 * total. A grand-total row and a status line close the run.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>본사단품매입원장(차량)</summary>
public class frmCARBUY007 : CarReportBase
{
    readonly CarYmdBox dtpSt = new CarYmdBox("St");
    readonly CarYmdBox dtpEd = new CarYmdBox("Ed");

    public frmCARBUY007() : base("frmCARBUY007", "본사단품매입원장(차량)") { }

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        // The range defaults to the first of the current month through today; ProSearch reads both
        // Values back as yyyyMMdd strings for the query.
        dtpSt.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        dtpEd.Value = DateTime.Today;

        SaleReportHelper.PlaceDateRangeInline(p, "매입기간", 0, 1, 23,
            dtpSt.YY, dtpSt.MM, dtpSt.DD, dtpEd.YY, dtpEd.MM, dtpEd.DD, dtpSt.Pick, dtpEd.Pick);

        DateInputFormatter.Attach(dtpSt.YY, dtpSt.MM, dtpSt.DD);
        DateInputFormatter.Attach(dtpEd.YY, dtpEd.MM, dtpEd.DD);
    }

    protected override void BuildColumns(DataGridView g)
    {
        var C = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        var L = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        var R = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;

        g.Columns.Add(CarFormHelper.ColTxt("일자", 80, true, C));
        g.Columns.Add(CarFormHelper.ColTxt("전표", 50, true, C));
        g.Columns.Add(CarFormHelper.ColTxt("품번", 80, true, C));
        g.Columns.Add(CarFormHelper.ColTxt("품명", 220, true, L));
        // Cells are filled by position, so this column order must match the object arrays built in
        // ProSearch and AddSub.
        foreach (var (n, w) in ((string, int)[])[("박스수", 60), ("낱개수", 60), ("총수량", 70),
                 ("박스단가", 80), ("낱개단가", 80), ("공급가", 95), ("부가세", 85), ("금액", 95)])
            g.Columns.Add(CarFormHelper.ColTxt(n, w, true, R));
        g.Columns.Add(CarFormHelper.ColTxt("구분", 50, true, C));
        g.Columns.Add(CarFormHelper.ColTxt("과세", 50, true, C));
    }

    protected override string BuildCondition() => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

    protected override void ProSearch()
    {
        // An empty code means no customer is available. The method returns before the try block,
        // so the cursor and grid are left unchanged.
        string cust = CarHqSale.CustOrWarn(Text);
        if (cust.Length == 0) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgv.Rows.Clear();
            // Sorting by jpcd_120 first keeps each item's rows adjacent, which the control break
            // below relies on. The ymd alias and the varchar cast of junno_120 let Dapper bind
            // them to the string properties of Row.
            const string SQL =
                "SELECT t.ymd_120 AS ymd, CONVERT(varchar(20), t.junno_120) AS junno_120, t.jpcd_120, j.jpnm_020, j.unit_020,        t.boxqty_120, t.eaqty_120, t.totqty_120, t.slboxga_120, t.sleaga_120,        t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120   FROM WJ120 t   INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120  WHERE t.ymd_120 BETWEEN @ST AND @ED AND t.custcd_120 = @C  ORDER BY t.jpcd_120, t.ymd_120, t.junno_120, t.seq_120";
            using var dc = DbHelper.GetMainConnection();
            List<Row> rows = new List<Row>(dc.Query<Row>(SQL, new
            {
                ST = dtpSt.Value.ToString("yyyyMMdd"),
                ED = dtpEd.Value.ToString("yyyyMMdd"),
                C = cust
            }));

            decimal[] son = new decimal[6];   // 박스, 낱, 수량, 금액, 부가, 합 (소계)
            decimal[] tot = new decimal[6];
            string? cur = null; string jpnm = ""; int cnt = 0;

            foreach (var r in rows)
            {
                string jpcd = (r.jpcd_120 ?? "").Trim();
                // The code is trimmed before comparing, so padded codes still group together. For
                // items A, A, B the grid reads A, A, [소계] A, B, and then [소계] B is written after
                // the loop.
                if (jpcd != cur)
                {
                    if (cur != null) AddSub(jpnm, son);
                    Array.Clear(son, 0, son.Length);
                    cur = jpcd; jpnm = (r.jpnm_020 ?? "").Trim(); cnt++;
                }
                dgv.Rows.Add(new object?[] {
                    CarHqSale.Ymd(r.ymd), (r.junno_120 ?? "").Trim(), jpcd, jpnm,
                    CarHqSale.N(r.boxqty_120), CarHqSale.N(r.eaqty_120), CarHqSale.N(r.totqty_120),
                    CarHqSale.N(r.slboxga_120), CarHqSale.N(r.sleaga_120),
                    CarHqSale.N(r.amt_120), CarHqSale.N(r.vat_120), CarHqSale.N(r.hap_120),
                    CarHqSale.Gubun(r.gubun_120), CarHqSale.VatGb(r.vatgb_120) });

                // Null amounts count as zero. Unit prices are shown per row but never summed, so
                // subtotal and total rows leave those two cells blank.
                decimal[] v = { r.boxqty_120 ?? 0, r.eaqty_120 ?? 0, r.totqty_120 ?? 0,
                                r.amt_120 ?? 0, r.vat_120 ?? 0, r.hap_120 ?? 0 };
                for (int i = 0; i < 6; i++) { son[i] += v[i]; tot[i] += v[i]; }
            }
            // cur is still null only when the query returned no rows. In that case no subtotal or
            // total is written, and the status line reports zero.
            if (cur != null)
            {
                AddSub(jpnm, son);
                int sum = dgv.Rows.Add(new object?[] { "", "", "", "합계", CarHqSale.N(tot[0]), CarHqSale.N(tot[1]), CarHqSale.N(tot[2]),
                    "", "", CarHqSale.N(tot[3]), CarHqSale.N(tot[4]), CarHqSale.N(tot[5]), "", "" });
                CarHqSale.Paint(dgv, sum, CarHqSale.TotBg, true);
            }
            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}품목 {rows.Count:#,##0}건  /  매입 {tot[5]:N0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log($"{Tag}.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Appends one subtotal row from the six sums in s. It is called only when an item ends, and
    /// the caller clears s afterwards.
    /// </summary>
    void AddSub(string jpnm, decimal[] s)
    {
        int idx = dgv.Rows.Add(new object?[] { "", "", "", "[소계] " + jpnm, CarHqSale.N(s[0]), CarHqSale.N(s[1]), CarHqSale.N(s[2]),
            "", "", CarHqSale.N(s[3]), CarHqSale.N(s[4]), CarHqSale.N(s[5]), "", "" });
        CarHqSale.Paint(dgv, idx, CarHqSale.SubBg, false);
    }

    /// <summary>
    /// Dapper maps result columns to these properties by name, so each property must match a column
    /// name or alias in the SQL.
    /// </summary>
    class Row
    {
        public string? ymd { get; set; }
        public string? junno_120 { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? unit_020 { get; set; }
        public decimal? boxqty_120 { get; set; }
        public decimal? eaqty_120 { get; set; }
        public decimal? totqty_120 { get; set; }
        public decimal? slboxga_120 { get; set; }
        public decimal? sleaga_120 { get; set; }
        public decimal? amt_120 { get; set; }
        public decimal? vat_120 { get; set; }
        public decimal? hap_120 { get; set; }
        public string? gubun_120 { get; set; }
        public string? vatgb_120 { get; set; }
    }
}
