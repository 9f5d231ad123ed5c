/*
 * Shows a modal list of car quotations from CAR260 for a date range and returns the one the user
 * picks. CarQuoteList.Search opens CarQuoteListForm for a base date, waits for it to close, and
 * returns its SelectedResult. The form runs its query when it loads and whenever the query button
 * is pressed. It fills the grid with one row per date, sangho and junno group, and keeps each
 * CarQuoteListRow in the grid row's Tag so the selection can be read back. Enter, double click,
 * Escape and the close button all end in SelectCurrentRow or CancelClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;

namespace SylaFen;

public partial class frmCAR2100Q : System.Windows.Forms.Form
{
    /// <summary>견적목록(차량) — 기간의 CAR260 견적서를 골라 돌려준다 (frmSearchQuote 의 차량판).</summary>
    private static class CarQuoteList
    {
        /// <summary>
        /// Blocks until the dialog closes. The result is null unless SelectCurrentRow ran, so
        /// closing the window any other way also gives null.
        /// </summary>
        public static QuoteSearchResult Search(DateTime baseDate, Form owner)
        {
            using var dlg = new CarQuoteListForm(baseDate);
            dlg.ShowDialog(owner);
            return dlg.SelectedResult;
        }
    }

    /// <summary>
    /// Dapper fills these properties by the column aliases in DoQuery's SELECT. Cnt is the number
    /// of CAR260 lines in the group and Hap is their summed amount.
    /// </summary>
    private sealed class CarQuoteListRow
    {
        public string Ymd { get; set; } = "";
        public string CustCd { get; set; } = "";
        public string Sangho { get; set; } = "";
        public int JunNo { get; set; }
        public int Cnt { get; set; }
        public decimal? Hap { get; set; }
    }

    private partial class CarQuoteListForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stays null until a row is picked; CancelClose sets it back to null.
        /// </summary>
        public QuoteSearchResult SelectedResult { get; private set; }

        private readonly DateTimePicker dtpFrom = new(), dtpTo = new();
        private readonly Button btnQuery = new(), btnClose = new();
        private readonly DataGridView dgv = new();
        private readonly Panel pnlTop = new();
        private readonly StatusStrip stBar = new();
        private readonly ToolStripStatusLabel lblCount = new();

        public CarQuoteListForm(DateTime baseDate)
        {
            BuildLayout();
            // 기준일이 속한 달 1일 ~ 기준일
            dtpFrom.Value = new DateTime(baseDate.Year, baseDate.Month, 1);
            dtpTo.Value = baseDate.Date;
            // The query runs on Load rather than in the constructor, so the font is applied and
            // the form exists before the grid fills.
            Load += (_, _) => { AppFontManager.Apply(this); DoQuery(); };
            btnQuery.Click += (_, _) => DoQuery();
            btnClose.Click += (_, _) => CancelClose();
            // RowIndex is -1 for the header row, so a double click on a header does not pick
            // anything.
            dgv.CellDoubleClick += (_, e) => { if (e.RowIndex >= 0) SelectCurrentRow(); };
        }

        /// <summary>
        /// Enter is caught at form level so the grid does not move to the next row. On a date
        /// picker or the query button it re-runs the query; anywhere else it picks the selected
        /// row. Returning true marks the key as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                if (dtpFrom.Focused || dtpTo.Focused || btnQuery.Focused) DoQuery(); else SelectCurrentRow();
                return true;
            }
            if (keyData == Keys.Escape) { CancelClose(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Dates are sent as yyyyMMdd strings. Because the width is fixed, the &gt;= and &lt;=
        /// string comparisons in SQL follow date order.
        /// </summary>
        private void DoQuery()
        {
            if (dtpFrom.Value.Date > dtpTo.Value.Date)
            {
                // A reversed range stops here with a warning and no query, and the grid keeps its
                // earlier rows.
                MessageBox.Show(this, "시작일이 종료일보다 늦습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); dtpFrom.Focus(); return;
            }
            List<CarQuoteListRow> rows;
            try
            {
                // Any database error is logged and the grid is shown empty instead of closing the
                // dialog.
                using var conn = DbHelper.GetMainConnection();
                // Lines are grouped by date, sangho and junno. MAX gives one custcd per group even
                // if its lines differ, and null amounts count as 0 in the sum. Newest dates come
                // first.
                rows = conn.Query<CarQuoteListRow>(
                    @"SELECT ymd_260 AS Ymd, MAX(ISNULL(custcd_260,'')) AS CustCd, sangho_260 AS Sangho,
                             junno_260 AS JunNo, COUNT(*) AS Cnt, SUM(ISNULL(hap_260,0)) AS Hap
                      FROM CAR260
                      WHERE saup_260 = @SP AND ymd_260 >= @F AND ymd_260 <= @T
                      GROUP BY ymd_260, sangho_260, junno_260
                      ORDER BY ymd_260 DESC, sangho_260 ASC, junno_260 ASC",
                    new { SP = (AppGlobals.CarSaupCD ?? "").Trim(), F = dtpFrom.Value.ToString("yyyyMMdd"), T = dtpTo.Value.ToString("yyyyMMdd") }).ToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR2100Q.CarQuoteList.DoQuery", ex);
                rows = new List<CarQuoteListRow>();
            }
            dgv.Rows.Clear();
            foreach (var r in rows)
            {
                string ymd = (r.Ymd ?? "").Trim();
                // An 8-character yyyyMMdd value is shown as yyyy/MM/dd; any other length is shown
                // as stored.
                string ymdDisp = ymd.Length == 8 ? $"{ymd.Substring(0, 4)}/{ymd.Substring(4, 2)}/{ymd.Substring(6, 2)}" : ymd;
                int i = dgv.Rows.Add(ymdDisp, (r.Sangho ?? "").Trim(), (r.CustCd ?? "").Trim(), r.JunNo.ToString(), r.Cnt.ToString("#,##0"), (r.Hap ?? 0m).ToString("#,##0"));
                // SelectCurrentRow reads the picked quotation from this Tag, not from the
                // formatted cells.
                dgv.Rows[i].Tag = r;
            }
            lblCount.Text = $"  {dtpFrom.Value:yyyy/MM/dd} ~ {dtpTo.Value:yyyy/MM/dd}   DataCount : {rows.Count:#,##0}";
            // The first row is selected and focused so Enter picks it at once. With no rows, focus
            // goes back to the start date so the user can change the range.
            if (dgv.Rows.Count > 0) { dgv.ClearSelection(); dgv.Rows[0].Selected = true; dgv.CurrentCell = dgv.Rows[0].Cells[0]; dgv.Focus(); }
            else { lblCount.Text += "   (해당 기간의 견적이 없습니다)"; dtpFrom.Focus(); }
        }

        private void SelectCurrentRow()
        {
            // With no selected row, or a row without a CarQuoteListRow tag, nothing happens and
            // the dialog stays open.
            if (dgv.SelectedRows.Count == 0 || dgv.SelectedRows[0].Tag is not CarQuoteListRow r) return;
            SelectedResult = new QuoteSearchResult
            {
                Ymd = (r.Ymd ?? "").Trim(),
                CustCd = (r.CustCd ?? "").Trim(),
                Sangho = (r.Sangho ?? "").Trim(),
                JunNo = r.JunNo
            };
            // Setting DialogResult is what makes ShowDialog return OK to Search.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelClose()
        {
            // Cleared so Search returns null even if a result was set earlier.
            SelectedResult = null;
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
