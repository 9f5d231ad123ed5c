/*
 * Shows a yearly per-goods purchase summary for the twelve months ending at the entered year and
 * month. It sums either quantity or amount from WJ110 joined to WJ020, then pivots the rows into
 * one grid line per goods item, with twelve month columns, a total column and a bold total row.
 * The year/month boxes, the customer and goods name boxes with their read-only code boxes, and the
 * quantity/amount checkbox feed ProSearch. ProSearch runs from the toolbar, from F6, or after a
 * successful goods lookup. In quantity mode, when the purchase quantity rule asks for it,
 * ShowSplitColumns swaps the month columns for paired box and loose columns. The window's bounds
 * are kept in the current user's registry, and print, Excel export and printer setup go to shared
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Microsoft.Data.SqlClient;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// frmBUY026 — 년간상품매입현황 (Year × Goods purchase summary × qty/amt)
    /// Source: SQL WJ110 매입원장 (SUM qty or amt) by year×month × goods code.
    /// 12-month period ending with the entered year/month (months continue across year boundary).
    /// Optional filter: customer (매입처) and/or goods (상품).
    /// Untyped Dapper-style access for WJ110 (qty or amt summation).
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmBUY026 : Form
    {
        // ── Registry root ─────────────────────────────────────
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY026";
        /// <summary>
        /// Set once the form has been shown. Form_Resize checks it so that the resize caused by
        /// RestoreSettings during Load does not write bounds back to the registry.
        /// </summary>
        private bool _formShown = false;
        // 구분박스출력: 월별 박스/낱개 분리 컬럼 — 표시 컬럼 15개 뒤(15~40).
        private const int COL_SPLIT = 15;

        private System.ComponentModel.IContainer? components;

        public frmBUY026()
        {
            // InitializeComponent has no body; every control comes from InitializeComponent_Impl,
            // and the form's own event handlers are attached after both have run.
            InitializeComponent();
            InitializeComponent_Impl();
            Load          += Form_Load;
            Shown         += Form_Shown;
            FormClosed    += Form_FormClosed;
            Resize        += Form_Resize;
        }

        // ─────────────────────────────────────────────────────
        // LIFECYCLE
        // ─────────────────────────────────────────────────────
        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored first, then the year and month boxes are preset to today, so
            // each opening starts at the current month rather than the last query.
            RestoreSettings();
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // From here on, resizes are written to the registry.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized window reports off-screen position values, so saving them then would
            // restore a misplaced window next time. The menu tab matching the form's Tag is
            // removed either way.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY026");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Saves on every resize once the form is visible, skipping the minimized state for the
            // same reason as on close.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ─────────────────────────────────────────────────────
        // HOTKEYS: F6/F9/F10/F12/ESC
        // ─────────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData is compared as a whole, so a function key held with Shift, Ctrl or Alt
            // matches no case and falls through to the base handler. Returning true consumes the
            // key so no control sees it.
            switch (keyData)
            {
                case Keys f when f == Keys.F6:  ProSearch();       return true;
                case Keys f when f == Keys.F9:
                    // F9 and F10 pass the grid as shown, total row and current column visibility
                    // included, along with the condition text from BuildCond.
                    GridReportHelper.PrintGrid(this, dgv, "년간상품매입현황", BuildCond());
                    return true;
                case Keys f when f == Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, "년간상품매입현황", BuildCond());
                    return true;
                case Keys f when f == Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys f when f == Keys.Escape: Close();        return true;
            }
            // Any other key keeps normal handling, which lets the text boxes' own KeyDown handlers
            // see Enter and F3.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ─────────────────────────────────────────────────────
        // 달력 / 집계 토글
        // ─────────────────────────────────────────────────────
        private void btnCal_Click(object? sender, EventArgs e)
            => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        /// <summary>
        /// Unchecked, the initial state, means amount totals and checked means quantity totals;
        /// ProSearch reads Checked, not this label.
        /// </summary>
        private void chkQty_CheckedChanged(object? sender, EventArgs e)
            => chkQty.Text = chkQty.Checked ? "수량집계" : "금액집계";

        // ─────────────────────────────────────────────────────
        // KEYBOARD — Enter 이동/검색 + F3 이전 입력칸
        // ─────────────────────────────────────────────────────
        private void txtYY_KeyDown(object? sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps the Enter keystroke from reaching the box, so no beep or
            // character results. Enter walks year, month, customer, then goods.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }

        private void txtMM_KeyDown(object? sender, KeyEventArgs e)
        {
            // F3 steps back one field, the reverse of the Enter chain.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); }
            else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }

        private void txtCust_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter on the customer box runs the lookup instead of just moving on; focus reaches
            // the goods box only if a customer is picked.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
        }

        private void txtJepum_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter on the goods box runs the lookup, and a successful pick runs the query. F3
            // returns to the customer box, whose Enter handler selects its text.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
            else if (e.KeyCode == Keys.F3) { txtCust.Focus(); }
        }

        private void txtCust_Leave(object? sender, EventArgs e)
        {
            // Emptying the name box also drops the customer code, which is the value ProSearch
            // filters on; the code box changes only here and in DoCustSearch.
            if (txtCust.Text.Trim().Length == 0) txtCode.Text = "";
        }

        private void txtJepum_Leave(object? sender, EventArgs e)
        {
            // Same rule for goods: txtJpCode, not the visible name, drives the goods filter.
            if (txtJepum.Text.Trim().Length == 0) txtJpCode.Text = "";
        }

        private void txt_Enter(object? sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after focus handling completes; run
            // at once, a mouse click that gave the focus would place the caret and clear the
            // selection.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void DoCustSearch()
        {
            string q = txtCust.Text.Trim();
            // An empty entry clears both code and name, so the next query covers all customers.
            if (q.Length == 0) { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }
            // Lookup errors are only logged; the user sees no message and focus stays where it is.
            try
            {
                // The typed text is the search term, restricted to the purchase-customer category;
                // the helper returns the chosen entry or null.
                var pick = CustSearchHelper.Search(q, "매입처", "", this);
                // With no pick, the code is cleared so an earlier customer no longer filters the
                // query, and the typed text is selected for another try.
                if (pick == null) { txtCode.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return; }
                txtCode.Text = pick.CustCd;
                txtCust.Text = pick.Sangho;
                // The box shows the chosen name while txtCode keeps the code the query uses.
                txtJepum.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY026.DoCustSearch", ex); }
        }

        private void DoJepumSearch()
        {
            string q = txtJepum.Text.Trim();
            // Clearing the goods entry removes the goods filter, as with the customer box.
            if (q.Length == 0) { txtJpCode.Text = ""; txtJepum.Text = ""; txtJepum.Focus(); return; }
            try
            {
                // Only the typed text is passed; the other search arguments are left empty.
                var pick = JepumSearchHelper.Search(q, "", "", "", "", "", this);
                if (pick == null) { txtJpCode.Text = ""; txtJepum.Focus(); txtJepum.SelectAll(); return; }
                txtJpCode.Text = pick.JpCd;
                txtJepum.Text = pick.JpNm;
                // Picking a goods item runs the query immediately.
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY026.DoJepumSearch", ex); }
        }

        // ─────────────────────────────────────────────────────
        // SEARCH → Dapper query WJ110 summation by year×month×goods
        // then pivot into wide table
        // ─────────────────────────────────────────────────────
        private void ProSearch()
        {
            // Conversion.Val reads the leading number and yields 0 for non-numeric text, so such
            // input fails the check below. Only the year's lower bound and the month range are
            // tested.
            int yyear = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mon = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yyear < 1900 || mon < 1 || mon > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }

            // 12개월: 조회월로 끝나는 12개월 (전년 다음달부터, 연도 넘김)
            int sy = yyear, sm = mon;
            // The window starts the month after the entered month one year back and ends at the
            // entered month. For 2024 and 3, sy becomes 2023 and sm 4, giving 202304 to 202403.
            // For 2024 and 12, they become 2024 and 1, giving 202401 to 202412.
            if (sm == 12) sm = 1; else { sy--; sm++; }
            var months = new List<string>();
            int y = sy, m = sm;
            for (int i = 0; i < 12; i++)
            {
                // Keys are six-digit yyyyMM strings, the same shape as SUBSTRING(ymd_110,1,6) in
                // the query. The fixed width keeps the string BETWEEN range in calendar order
                // across the year boundary.
                months.Add(y.ToString("0000") + m.ToString("00"));
                m++;
                if (m > 12) { m = 1; y++; }
            }
            var mi = new Dictionary<string, int>();
            // Maps each yyyyMM key to its position 0..11, which is both the Prod.q slot and the
            // grid column offset from 2.
            for (int i = 0; i <= 11; i++) mi[months[i]] = i;

            bool isQty = chkQty.Checked;
            // Filters come from the code boxes, so an empty code means no filter on that side.
            string cust = txtCode.Text.Trim();
            string jpcd = txtJpCode.Text.Trim();

            try
            {
                // Set inside the try so the finally block restores the cursor and resumes grid
                // layout on every exit, including the early return when there is no data.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows and month headers are reset before querying, so a query that finds nothing
                // leaves an empty grid under the new headers.
                dgv.Rows.Clear();
                for (int i = 0; i <= 11; i++)
                    dgv.Columns[2 + i].HeaderText = months[i].Substring(0, 4) + "-" + months[i].Substring(4, 2);

                // ── summation per year×month×goods ───────
                // Source WJ110 매입원장: qty and amt available → hap_110 (금액) or totqty_110 (수량)
                List<QRow> rawRows;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Only the summed column differs between modes, and it is aliased qty in both,
                    // so QRow.qty holds an amount in amount mode. The customer and goods
                    // conditions are appended only when a code is set. The inner join drops WJ110
                    // rows whose goods code has no WJ020 entry. The 300-second timeout allows for
                    // a full year of ledger rows.
                    rawRows = conn.Query<QRow>(
                        "SELECT SUBSTRING(t.ymd_110,1,6) AS ym, RTRIM(t.jpcd_110) AS jpcd, RTRIM(j.jpnm_020) AS jpnm, j.cnt_020 AS cnt, " +
                        (isQty ? "SUM(t.totqty_110)" : "SUM(t.hap_110)") + " AS qty " +
                        "  FROM WJ110 t " +
                        " INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110 " +
                        " WHERE SUBSTRING(t.ymd_110,1,6) BETWEEN @M1 AND @M12 " +
                        (cust.Length > 0 ? "   AND t.custcd_110 = @C " : "") +
                        (jpcd.Length > 0 ? "   AND t.jpcd_110 = @JP " : "") +
                        " GROUP BY SUBSTRING(t.ymd_110,1,6), t.jpcd_110, j.jpnm_020, j.cnt_020",
                        new
                        {
                            M1 = months[0], M12 = months[11],
                            C = cust, JP = jpcd,
                        },
                        commandTimeout: 300).AsList();
                }

                // This return is inside the try, so the finally block still runs.
                if (rawRows.Count == 0)
                {
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    lblStatus.Text = "  조회 데이타가 없습니다.";
                    return;
                }

                // ── pivot into product-grouped structure ─────────
                var prodData = new Dictionary<string, Prod>();
                foreach (var r in rawRows)
                {
                    // One Prod per trimmed goods code; a null code becomes the empty key.
                    string key = (r.jpcd ?? "").Trim();
                    if (!prodData.TryGetValue(key, out var p))
                    {
                        // Name and box size come from the first row seen for a code. A missing or
                        // non-positive box size becomes 1, so later splits never divide by zero.
                        decimal cnt = r.cnt ?? 1;
                        p = new Prod { jpnm = r.jpnm ?? "", cnt = cnt <= 0 ? 1 : cnt };
                        prodData[key] = p;
                    }
                    // A null sum counts as zero.
                    decimal v = r.qty ?? 0;
                    string ym = (r.ym ?? "").Trim();
                    // A row whose month is not one of the twelve keys adds only to the product
                    // total, not to any month cell.
                    if (mi.TryGetValue(ym, out int idx))
                        p.q[idx] += v;
                    p.tot += v;
                }

                // 구분박스출력: 수량집계이고 매입 박스표시 설정일 때만 박스/낱개 분리표시.
                bool split = isQty && BuyBoxDisp;
                // Called before rows are added, so column visibility and headers match this
                // query's mode.
                ShowSplitColumns(split, months);
                var tqSum = new decimal[12];
                decimal totSum = 0;
                // Index 12 of these arrays holds the total, matching mdx 12 in the loops below.
                var tmBox = new decimal[13];   // 월 박스 합 0..11, 합계 12
                var tmEa = new decimal[13];

                // Each row is a full-width array over every column, hidden ones included, so one
                // layout serves both modes.
                int ncol = dgv.Columns.Count;
                // Products are ordered by name, then by code, giving items with the same name a
                // fixed order.
                foreach (var kv in prodData.OrderBy(x => x.Value.jpnm).ThenBy(x => x.Key))
                {
                    var p = kv.Value;
                    var arr = new object[ncol];
                    arr[0] = kv.Key;
                    arr[1] = p.jpnm;
                    decimal cnt = p.cnt;
                    for (int i = 0; i <= 11; i++)
                    {
                        // Cells are stored as formatted strings, so the decimal sums are kept
                        // alongside for the total row.
                        arr[2 + i] = FmtCell(p.q[i], isQty, p.cnt);
                        tqSum[i] += p.q[i];
                    }
                    arr[14] = FmtCell(p.tot, isQty, p.cnt);
                    totSum += p.tot;
                    if (split)
                    {
                        for (int mdx = 0; mdx <= 12; mdx++)
                        {
                            decimal box, ea;
                            // Slots 0..11 split each month's quantity, and slot 12 splits the
                            // product total rather than adding up the monthly splits. With a box
                            // size of 12 and 7 in each of two months, each month shows 0 boxes and
                            // 7 loose, while the total shows 1 box and 2 loose.
                            SplitQty(mdx < 12 ? p.q[mdx] : p.tot, cnt, out box, out ea);
                            arr[COL_SPLIT + 2 * mdx] = box.ToString("#,##0");
                            arr[COL_SPLIT + 2 * mdx + 1] = ea.ToString("#,##0.##");
                            // Grand totals add each product's box and loose counts as plain
                            // counts, whatever each product's box size.
                            tmBox[mdx] += box; tmEa[mdx] += ea;
                        }
                    }
                    dgv.Rows.Add(arr);
                }

                // ── total row (app bold+colored) ──
                string showFmt = isQty ? "#,##0.###" : "#,##0";
                var TR = new object[ncol];
                TR[0] = ""; TR[1] = "합계";
                for (int i = 0; i <= 11; i++) TR[2 + i] = tqSum[i].ToString(showFmt);
                TR[14] = totSum.ToString(showFmt);
                if (split)
                    for (int mdx = 0; mdx <= 12; mdx++)
                    {
                        TR[COL_SPLIT + 2 * mdx] = tmBox[mdx].ToString("#,##0");
                        TR[COL_SPLIT + 2 * mdx + 1] = tmEa[mdx].ToString("#,##0.##");
                    }
                // Rows.Add returns the new row's index, used here to style the total row.
                var totalRow = dgv.Rows[dgv.Rows.Add(TR)];
                totalRow.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(232, 236, 246);
                totalRow.DefaultCellStyle.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);

                // The status line reports the month range, the mode, the number of goods items and
                // the grand total.
                lblStatus.Text = $"  조회 완료 — {months[0]} ~ {months[11]}" +
                                 $"   {(isQty ? "수량" : "금액")}집계   상품 {prodData.Count:#,##0}건   " +
                                 $"총합 {totSum.ToString(showFmt)}";
            }
            catch (Exception ex)
            {
                // Query and grid errors are logged and shown with the exception message; any rows
                // added before the error stay in the grid.
                ErrorLogger.Log("frmBUY026.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Pairs with the SuspendLayout at the start of the try.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>구분박스: 매입 수량규칙(QTY_BUY)이 '2'이면 박스·낱개 병행 표시.</summary>
        private static bool BuyBoxDisp => AppSetting.QtyRuleOf("QTY_BUY", '2') == '2';

        /// <summary>집계 셀 값 포맷 — 0이면 "0", 그 외 소수 2자리까지.</summary>
        private static string FmtCell(decimal q, bool isQty, decimal cnt)
        {
            if (q == 0) return "0";
            // Up to two decimals with thousands separators; for example, 1234.567 becomes
            // "1,234.57".
            return q.ToString("#,##0.##");
        }

        /// <summary>수량을 박스·낱개로 분리.
        /// 몫은 0쪽으로 잘림, 나머지 부호는 수량 부호를 따른다.</summary>
        private static void SplitQty(decimal q, decimal cnt, out decimal box, out decimal ea)
        {
            // For example, q = -25 with cnt 12 gives a = 25, box 2 and ea 1, which are then
            // negated to -2 and -1. q = 30 with cnt 0 is treated as cnt 1, giving 30 boxes and 0
            // loose.
            if (cnt <= 0) cnt = 1;
            decimal a = Math.Abs(q);
            box = Math.Truncate(a / cnt);
            ea = a - box * cnt;
            if (q < 0) { box = -box; ea = -ea; }
        }

        /// <summary>구분박스출력: 박스/낱개 분리컬럼(15~40) 표시·숨김 + 월명 위 그룹헤더(월/월/.../합계).</summary>
        private void ShowSplitColumns(bool split, List<string> months)
        {
            try
            {
                // Columns 2..14 (twelve months plus total) are hidden in split mode and shown
                // otherwise. The split range 15..40 is always set the opposite way.
                for (int ci = 2; ci < COL_SPLIT; ci++)          // 일반 집계 컬럼
                    GridColumnChooser.SetSystemHidden(dgv.Columns[ci], split);
                for (int ci = COL_SPLIT; ci < dgv.Columns.Count; ci++)   // 분리 컬럼
                    GridColumnChooser.SetSystemHidden(dgv.Columns[ci], !split);
                // Without split mode the group header is removed, and the split headers are left
                // as they are while those columns stay hidden.
                if (!split) { GridGroupHeader.Detach(dgv); return; }

                var groups = new List<(string name, int[] cols)>();
                var kind = new Dictionary<int, string>();
                for (int mdx = 0; mdx <= 12; mdx++)
                {
                    // Month labels use the same yyyy-MM form ProSearch puts on the plain columns;
                    // slot 12 is the total.
                    string nm = mdx < 12
                        ? months[mdx].Substring(0, 4) + "-" + months[mdx].Substring(4, 2)
                        : "합계";
                    // bi and ei are the box and loose columns for slot mdx; for example, slot 0
                    // gives 15 and 16.
                    int bi = COL_SPLIT + 2 * mdx, ei = bi + 1;
                    dgv.Columns[bi].HeaderText = nm + " 박스";
                    dgv.Columns[ei].HeaderText = nm + " 낱개";
                    groups.Add((nm, new[] { bi, ei }));
                    kind[bi] = "박스"; kind[ei] = "낱개";
                }
                // Passes one group per month plus the total, each spanning its two columns, with
                // per-column kind labels shown beneath the group name.
                GridGroupHeader.Attach(dgv, groups, kind);
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY026.ShowSplitColumns", ex); }
        }

        // ─────────────────────────────────────────────────────
        // Helpers
        // ─────────────────────────────────────────────────────
        private string BuildCond()
        {
            // Condition line for print and Excel. It shows year and month as typed and the mode
            // from the checkbox, adds the customer name only when a customer code is set, and adds
            // the goods name whenever the goods box has text.
            string s = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   집계 : {(chkQty.Checked ? "수량" : "금액")}";
            if (txtCode.Text.Trim().Length > 0) s += $"   매입처 : {txtCust.Text.Trim()}";
            if (txtJepum.Text.Trim().Length > 0) s += $"   상품 : {txtJepum.Text.Trim()}";
            return s;
        }

        // ─────────────────────────────────────────────────────
        // EVENTS (toolbar)
        // ─────────────────────────────────────────────────────
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Toolbar buttons call the same routines as the F-key shortcuts in ProcessCmdKey.
        /// </summary>
        private void btnPrint_Click(object? sender, EventArgs e)
            => GridReportHelper.PrintGrid(this, dgv, "년간상품매입현황", BuildCond());
        private void btnExcel_Click(object? sender, EventArgs e)
            => GridReportHelper.ExcelExport(this, dgv, "년간상품매입현황", BuildCond());
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ─────────────────────────────────────────────────────
        // Untyped Dapper row models (WJ110 + WJ020)
        // ─────────────────────────────────────────────────────
        private class QRow
        {
            /// <summary>
            /// Property names match the column aliases in ProSearch's query, which is how Dapper
            /// fills them; qty carries either the quantity sum or the amount sum.
            /// </summary>
            public string? ym { get; set; }
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public decimal? cnt { get; set; }
            public decimal? qty { get; set; }
        }

        /// <summary>
        /// Accumulator for one goods code: twelve month slots, the running total, and the box size
        /// used for splitting.
        /// </summary>
        private class Prod
        {
            public string jpnm = "";
            public decimal tot;
            public decimal cnt = 1;
            public decimal[] q = new decimal[12];
        }

        // ─────────────────────────────────────────────────────
        // Registry
        // ─────────────────────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens or creates the key; any registry error is swallowed, so
                // closing or resizing never fails on saving bounds.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // With no saved key, the form keeps the 1300 by 760 size set while building the
                // UI.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Stored width and height are raised to at least MinimumSize (1100 by 620).
                // Position defaults to 30,30 and is otherwise used as stored.
                int sw = Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1300)), MinimumSize.Width);
                int sh = Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height);
                SetBounds(
                    Convert.ToInt32(key.GetValue("FORM_LEFT", 30)),
                    Convert.ToInt32(key.GetValue("FORM_TOP", 30)),
                    sw, sh);
            }
            catch { }
        }

        // ═══════════════════════════════════════════════════════
        // UI BUILD — Programmatic
        // Layout: ToolStripTS → pnlSearch → DataGridView → StatusStrip
        // Search panel fields: 년월 / 매입처 / 상품 / 집계(수량|금액) — No dropdowns
        // Wide grid: 품번(70) + 품명(170) + 12개월(80) + 합계(100) + 박스/낱개 분리 26개(62)
        // First 2 frozen; columns NotSortable
        // ═══════════════════════════════════════════════════════
        private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
        /// <summary>
        /// Static fonts shared by every instance for header labels and input boxes.
        /// </summary>
        private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

        private ToolStrip? _tsMain;
        private ToolStripButton? _btnSearch;
        private ToolStripButton? _btnPrint;
        private ToolStripButton? _btnExcel;
        private ToolStripButton? _btnPrintSetup;
        private ToolStripButton? _btnClose;
        private Panel? pnlSearch;
        private TextBox? _txtYY;
        private TextBox? _txtMM;
        private Button? _btnCal;
        private TextBox? _txtCust;
        private TextBox? _txtCode;
        private TextBox? _txtJepum;
        private TextBox? _txtJpCode;
        private CheckBox? _chkQty;
        private DataGridView? _dgv;
        private StatusStrip? stBar;
        private ToolStripStatusLabel? lblStatus;

        /// <summary>
        /// Each control property wraps a backing field. Setters for controls with handlers detach
        /// them from the old control and attach them to the new one, so assigning a control in
        /// InitializeComponent_Impl is what wires its events.
        /// </summary>
        private ToolStrip tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain!; [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value; }
        private ToolStripButton btnSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton btnPrint { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton btnExcel { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton btnPrintSetup { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton btnClose { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
        /// <summary>
        /// Besides KeyDown, each editable text box shares txt_Enter, which selects its contents on
        /// focus.
        /// </summary>
        private TextBox txtYY { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; } } }
        private TextBox txtMM { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; } } }
        private Button btnCal { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnCal!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        private TextBox txtCust { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCust!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.Leave -= txtCust_Leave; _txtCust.Enter -= txt_Enter; } _txtCust = value; if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Leave += txtCust_Leave; _txtCust.Enter += txt_Enter; } } }
        /// <summary>
        /// The code boxes have no handlers; they are read-only and set only from code.
        /// </summary>
        private TextBox txtCode { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCode!; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtCode = value; }
        private TextBox txtJepum { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtJepum!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtJepum != null) { _txtJepum.KeyDown -= txtJepum_KeyDown; _txtJepum.Leave -= txtJepum_Leave; _txtJepum.Enter -= txt_Enter; } _txtJepum = value; if (_txtJepum != null) { _txtJepum.KeyDown += txtJepum_KeyDown; _txtJepum.Leave += txtJepum_Leave; _txtJepum.Enter += txt_Enter; } } }
        private TextBox txtJpCode { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtJpCode!; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtJpCode = value; }
        private CheckBox chkQty { [MethodImpl(MethodImplOptions.Synchronized)] get => _chkQty!; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_chkQty != null) _chkQty.CheckedChanged -= chkQty_CheckedChanged; _chkQty = value; if (_chkQty != null) _chkQty.CheckedChanged += chkQty_CheckedChanged; } }
        /// <summary>
        /// No grid events are wired; the grid is read-only display.
        /// </summary>
        private DataGridView dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv!; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value; }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components is disposed only when disposing is true; base.Dispose sits in finally
                // so it runs even if that throws.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        #region Designer (programmatic UI build)

        /// <summary>
        /// Builds the whole UI in code: toolbar, search panel, grid and status bar, then docks them
        /// in the order at the end.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // controls
            btnSearch = new ToolStripButton();
            // Assigning through the properties attaches each button's Click handler.
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtCode = new TextBox();
            txtJpCode = new TextBox();
            dgv = new DataGridView();
            SuspendLayout();

            // form basics
            Text = "년간상품매입현황";
            // The Tag value matches the menu tab key that Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMBUY026";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // MinimumSize also bounds the size RestoreSettings applies.
            MinimumSize = new Size(1100, 620);
            KeyPreview = true;
            Size = new Size(1300, 760);

            // ---------- ToolStripTS ----------
            tsMain = new ToolStrip
            {
                BackColor = Color.FromArgb(51, 68, 100),
                GripStyle = ToolStripGripStyle.Hidden,
                ImageScalingSize = new Size(20, 20),
                Renderer = new DarkRenderer(),
            };
            // Ic draws a single letter on a 20 by 20 bitmap as the button icon.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
                new ToolStripSeparator(), btnPrintSetup, btnClose,
            });

            // ---------- pnlSearch ----------
            // Search panel: 년월 / 매입처 / 상품 / 집계(수량|금액)
            // No dropdowns — plain textboxes; Enter = 다음/검색, F3 = 이전 입력칸
            pnlSearch = new Panel { Dock = DockStyle.Top, Height = 48, BackColor = SaleReportHelper.PanelBg };

            // Row 1: 년월 + 매입처 + 상품 + 집계
            AddHdr(pnlSearch, "년월",     2,  1, 118);
            // Year and month share the row at y 23 under one header. StyleNum right-aligns them,
            // and the next line switches both to centered.
            StyleNum(txtYY,    2, 48, 23);    // year (4 digits)
            StyleNum(txtMM,   50, 34, 23);    // month (2 digits)
            txtYY.TextAlign = txtMM.TextAlign = HorizontalAlignment.Center;
            // btnCal's Click opens a month picker that writes into txtYY and txtMM.
            btnCal = new Button
            {
                Left = 84, Top = 23, Width = 36, Height = 24,
                Text = "📅", Font = new Font("Segoe UI Symbol", 10f),
                FlatStyle = FlatStyle.Flat, FlatAppearance = { BorderSize = 0 },
                BackColor = Color.FromArgb(60, 80, 120), ForeColor = Color.White,
                Cursor = Cursors.Hand, TabStop = false,
            };
            AddHdr(pnlSearch, "매입처",    120,  1, 260);
            // Opens in Hangul input mode for typing the customer name to search.
            txtCust = new TextBox { Left = 120, Top = 23, Width = 200, Height = 24, Font = _tbFont, BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White, ImeMode = ImeMode.Hangul };
            // Read-only and skipped by Tab; filled only by DoCustSearch and cleared on Leave.
            StyleRo(txtCode,  320, 60, 23);  // read-only code field for 매입처
            AddHdr(pnlSearch, "상품",        380,  1, 270);
            txtJepum = new TextBox { Left = 380, Top = 23, Width = 200, Height = 24, Font = _tbFont, BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White, ImeMode = ImeMode.Hangul };
            StyleRo(txtJpCode, 580, 70, 23);  // read-only code field for 상품
            AddHdr(pnlSearch, "집계",        650,  1, 110);
            // 집계 panel with Checkbox
            var pnlCb = new Panel { BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
            // The checkbox sits in a bordered white panel so it lines up with the text boxes in
            // the same row.
            pnlCb.SetBounds(650, 23, 110, 24);
            // Starts unchecked with the amount label.
            chkQty = new CheckBox { Left = 10, Top = 1, Width = 94, Height = 20, Text = "금액집계", Font = _tbFont, ForeColor = Color.FromArgb(40, 50, 70) };
            pnlCb.Controls.Add(chkQty);

            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, btnCal,
                txtCust, txtCode, txtJepum, txtJpCode,
                pnlCb,
            });

            // ---------- grid (wide header-arrangement grid: no sort) ----------
            ConfigGrid(dgv, 24);
            // Columns are added in a fixed order that ProSearch relies on: 0 code, 1 name, 2..13
            // months, 14 total, then 26 box/loose columns from COL_SPLIT.
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품명", 170, ContentAlignment.MiddleLeft));
            // These month headers are placeholders; ProSearch replaces them with the yyyy-MM of
            // the queried window.
            for (int i = 1; i <= 12; i++)
                dgv.Columns.Add(NewCol("월" + i.ToString(), 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 100, ContentAlignment.MiddleRight));

            // 박스/낱개 분리 컬럼(15~40) — 구분박스출력일 때만 표시(ShowSplitColumns)
            for (int i = 1; i <= 13; i++)
            {
                string mk = i <= 12 ? "월" + i.ToString() : "합계";
                dgv.Columns.Add(NewCol(mk + " 박스", 62, ContentAlignment.MiddleRight));
                dgv.Columns.Add(NewCol(mk + " 낱개", 62, ContentAlignment.MiddleRight));
            }
            // Split columns start hidden and are shown only by ShowSplitColumns.
            for (int ci = COL_SPLIT; ci < dgv.Columns.Count; ci++)
                GridColumnChooser.SetSystemHidden(dgv.Columns[ci], true);

            // freeze code + name
            dgv.Columns[0].Frozen = true;
            // Code and name stay in view while the wide grid scrolls sideways.
            dgv.Columns[1].Frozen = true;
            // Disable header-click sorting
            foreach (DataGridViewColumn col in dgv.Columns)
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            // ---------- stBar ----------
            stBar = new StatusStrip { BackColor = Color.FromArgb(51, 68, 100) };
            stBar.SizingGrip = false;
            lblStatus = new ToolStripStatusLabel
            {
                ForeColor = Color.White,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                AutoSize = true, Spring = true,
                TextAlign = ContentAlignment.MiddleLeft,
            };
            stBar.Items.Add(lblStatus);

            // ---------- order ----------
            Controls.Add(dgv);
            // Docking follows reverse z-order. dgv, added first, docks last and fills what
            // remains. tsMain, added after pnlSearch, docks above it at the top, and stBar docks
            // at the bottom.
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // date / time format auto-mask on 년월
            DateInputFormatter.Attach(txtYY, txtMM, null);

            // Layout resumes once, after every control is in place.
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle,
            };
            // AddLbl sizes its label to the measured text plus 14 pixels; AddHdr below takes a
            // fixed width instead.
            int w = TextRenderer.MeasureText(text, _lblFont).Width;
            lbl.SetBounds(x, y, w + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle,
            };
            // Headers sit at y 1 above inputs at y 23, and the caller's width spans the inputs
            // beneath.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleRo(TextBox tb, int x, int w, int y)
        {
            // Code boxes are read-only and left out of the Tab order.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.ReadOnly = true;
            tb.TabStop = false;
            tb.BackColor = Color.FromArgb(245, 247, 252);
            tb.TextAlign = HorizontalAlignment.Left;
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        /// Read-only, single full-row selection, no user-added rows and fixed column widths; header
        /// cells use the app's grid row font in bold.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 9f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment da;
            // MiddleCenter and MiddleRight map directly; any other alignment becomes MiddleLeft.
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: da = DataGridViewContentAlignment.MiddleRight; break;
                default: da = DataGridViewContentAlignment.MiddleLeft; break;
            }
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black };
            return c;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image? icon, Color bg)
        {
            b.Text = txt;
            // AutoSize is off so every toolbar button is 110 by 32 regardless of its text.
            b.AutoSize = false;
            b.Size = new Size(110, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image? Ic(string letter)
        {
            // A 20 by 20 bitmap, transparent except for the letter drawn centered in white.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Uses DarkColors so the toolbar paints as one flat color.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All gradient stops and the border use the same color, so no gradient appears.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
        #endregion
    }
}
