/*
 * Lists one customer's payments over a date range, grouped by date, and ends with a grand total.
 * ProSearch gets rows from the API client when it is logged in and from the local service
 * otherwise. A control break on the trimmed date feeds a per-day sum array through AddDaySub, and
 * a total array runs across all rows.
 */
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>본사수금원장(차량)</summary>
public class frmCARBUY009 : CarReportBase
{
    readonly CarYmdBox dtpSt = new CarYmdBox("St");
    readonly CarYmdBox dtpEd = new CarYmdBox("Ed");

    public frmCARBUY009() : base("frmCARBUY009", "본사수금원장(차량)") { }

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        // Defaults to the first of the current month through today.
        dtpSt.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        dtpEd.Value = DateTime.Today;

        SaleReportHelper.PlaceDateRangeInline(p, "지급기간", 0, 1, 23,
            dtpSt.YY, dtpSt.MM, dtpSt.DD, dtpEd.YY, dtpEd.MM, dtpEd.DD, dtpSt.Pick, dtpEd.Pick);

        DateInputFormatter.Attach(dtpSt.YY, dtpSt.MM, dtpSt.DD);
        DateInputFormatter.Attach(dtpEd.YY, dtpEd.MM, dtpEd.DD);
    }

    protected override void BuildColumns(DataGridView g)
    {
        var C = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        var L = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        var R = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;

        g.Columns.Add(CarFormHelper.ColTxt("일자", 120, true, C));
        foreach (var (n, w) in ((string, int)[])[("현금", 120), ("카드", 120), ("은행", 120),
                 ("할인", 105), ("지급합", 140)])
            g.Columns.Add(CarFormHelper.ColTxt(n, w, true, R));
        g.Columns.Add(CarFormHelper.ColTxt("참고사항", 260, true, L));
    }

    protected override string BuildCondition() => CarHqSale.Cond(dtpSt.Value, dtpEd.Value);

    protected override void ProSearch()
    {
        string cust = CarHqSale.CustOrWarn(Text);
        if (cust.Length == 0) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgv.Rows.Clear();
            var q = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                StartYmd = dtpSt.Value.ToString("yyyyMMdd"),
                EndYmd = dtpEd.Value.ToString("yyyyMMdd"),
                CustCd = cust
            };
            // The asynchronous call is waited on synchronously on the UI thread.
            IReadOnlyList<ReceiptLedgerRow> rows =
                QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetReceiptLedgerAsync(q).GetAwaiter().GetResult()
                    : CarHqSale.Service().GetReceiptLedger(q);

            decimal[] day = new decimal[5], tot = new decimal[5];
            string? cur = null; int cnt = 0;
            foreach (var r in rows)
            {
                string ymd = (r.ymd ?? "").Trim();
                // Rows with equal dates must arrive next to each other. A date that reappears
                // later starts a new group with its own subtotal.
                if (ymd != cur)
                {
                    if (cur != null) AddDaySub(cur, cnt, day);
                    Array.Clear(day, 0, day.Length);
                    cur = ymd; cnt = 0;
                }
                decimal cash = r.cash ?? 0, card = r.card ?? 0, bank = r.bank ?? 0, halin = r.halin ?? 0;
                // The payment total is cash + card + bank. The discount is kept in its own column
                // and is not added in: cash 10000, card 5000, bank 0, discount 500 gives 15000.
                decimal hap = cash + card + bank;
                // cnt is reset for each new date, so the date appears only on a day's first row
                // and later rows leave that cell blank.
                dgv.Rows.Add(new object?[] { cnt == 0 ? CarHqSale.Ymd(ymd) : "", CarHqSale.N(cash), CarHqSale.N(card), CarHqSale.N(bank), CarHqSale.N(halin), CarHqSale.N(hap), (r.memo ?? "").Trim() });
                decimal[] v = { cash, card, bank, halin, hap };
                for (int i = 0; i < 5; i++) { day[i] += v[i]; tot[i] += v[i]; }
                cnt++;
            }
            // When no rows came back, no subtotal or total is added, and the status line shows
            // zero amounts.
            if (cur != null)
            {
                AddDaySub(cur, cnt, day);
                int sum = dgv.Rows.Add(new object?[] { "합계", CarHqSale.N(tot[0]), CarHqSale.N(tot[1]), CarHqSale.N(tot[2]), CarHqSale.N(tot[3]), CarHqSale.N(tot[4]), "" });
                CarHqSale.Paint(dgv, sum, CarHqSale.TotBg, true);
            }
            lblStatus.Text = $"  조회 완료 — {rows.Count:#,##0}건  /  지급 {tot[4]:N0}  할인 {tot[3]:N0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log($"{Tag}.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>
    /// A date with a single payment gets no subtotal, since that subtotal would only repeat the
    /// row. The check uses cnt, the number of rows that date had.
    /// </summary>
    void AddDaySub(string ymd, int cnt, decimal[] s)
    {
        if (cnt < 2) return;
        int idx = dgv.Rows.Add(new object?[] { "[" + CarHqSale.Ymd(ymd) + " 소계]", CarHqSale.N(s[0]), CarHqSale.N(s[1]), CarHqSale.N(s[2]), CarHqSale.N(s[3]), CarHqSale.N(s[4]), "" });
        CarHqSale.Paint(dgv, idx, CarHqSale.SubBg, false);
    }
}
