/*
 * Shows a modal picker that lists order slips from WJ115 for a date range, one grid row per date,
 * customer and slip number, with its line count and the customer name from WJ030. The customer
 * code and name filters are fixed when the form is built, and only the two date boxes can change
 * before a search. Double-click, or Enter on the grid, copies the current row into the Sel*
 * properties and closes with DialogResult.OK, which callers check before reading them. Esc closes
 * with Cancel. LookupCust is a separate static helper that reads one WJ030 row into a
 * CustSearchResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>
    /// 발주목록 (frmDN1150 의 [발주목록] 창) — WJ115 발주 전표를 기간으로 나열하고, 고른 한 건의
    /// 발주일/매입처/상호/전표를 돌려준다. frmDN1150 만 쓴다.
    /// </summary>
    public class frmDN1150List : Form
    {
        /// <summary>
        /// Filled only by Pick; they keep their defaults when the dialog is cancelled.
        /// </summary>
        public string SelYmd { get; private set; } = "";
        public string SelCustCd { get; private set; } = "";
        public string SelSangho { get; private set; } = "";
        public int SelJunno { get; private set; }

        private readonly string _custCd;
        private readonly string _sangho;
        private readonly bool _searchOnLoad;
        private readonly TextBox txtSt = new TextBox();
        private readonly TextBox txtEd = new TextBox();
        private readonly Button btnSearch = new Button();
        private readonly DataGridView dgv = new DataGridView();

        private sealed class OrdRow
        {
            public string ymd { get; set; }
            public string custcd { get; set; }
            public string sangho { get; set; }
            public int junno { get; set; }
            public int cnt { get; set; }
        }

        /// <param name="st">기간 시작</param>
        /// <param name="ed">기간 끝</param>
        /// <param name="custCd">매입처 코드(빈 값: 전체)</param>
        /// <param name="sangho">매입처 상호(빈 값: 전체)</param>
        /// <param name="title">창 제목</param>
        /// <param name="searchOnLoad">창이 열리면 곧바로 조회</param>
        public frmDN1150List(DateTime st, DateTime ed, string custCd, string sangho, string title, bool searchOnLoad)
        {
            // Null is turned into an empty string so the SQL's '' test switches the filter off
            // instead of matching nothing.
            _custCd = (custCd ?? "").Trim();
            _sangho = (sangho ?? "").Trim();
            _searchOnLoad = searchOnLoad;
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(620, 480);
            KeyPreview = true;
            txtSt.SetBounds(8, 8, 90, 24);
            txtEd.SetBounds(120, 8, 90, 24);
            // Dates go in as yyyyMMdd text and are compared with ymd_115 as strings, which sorts
            // in date order for 8-digit values.
            txtSt.Text = st.ToString("yyyyMMdd");
            txtEd.Text = ed.ToString("yyyyMMdd");
            Controls.Add(new Label { Text = "~", Location = new Point(102, 12), AutoSize = true });
            btnSearch.SetBounds(220, 7, 80, 26);
            btnSearch.Text = "조회";
            btnSearch.Click += (s, e) => ProSearch();
            dgv.SetBounds(8, 40, 588, 390);
            dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgv.ReadOnly = true;
            dgv.AllowUserToAddRows = false;
            dgv.RowHeadersVisible = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.Columns.Add("ymd", "발주일");
            dgv.Columns.Add("custcd", "매입처");
            dgv.Columns.Add("sangho", "상호");
            dgv.Columns.Add("junno", "전표");
            dgv.Columns.Add("cnt", "품목수");
            dgv.Columns["sangho"].Width = 220;
            // RowIndex is -1 for the column header, so double-clicking a header does not pick a
            // row.
            dgv.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Pick(); };
            Controls.AddRange(new Control[] { txtSt, txtEd, btnSearch, dgv });
            Load += (s, e) => { if (_searchOnLoad) ProSearch(); };
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) { DialogResult = DialogResult.Cancel; Close(); return true; }
            // Enter picks only while the grid has focus; elsewhere it gets normal handling.
            if (keyData == Keys.Return && dgv.Focused) { Pick(); return true; }
            if (keyData == Keys.F6) { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ProSearch()
        {
            dgv.Rows.Clear();
            try
            {
                using SqlConnection cn = DbHelper.GetMainConnection();
                // The lines of one slip are grouped into one row, and cnt counts the WJ115 lines
                // per slip. The LEFT JOIN keeps slips whose customer is missing from WJ030, with
                // an empty name, unless a name filter is given, since LIKE never matches a null
                // name. MAX just yields one sangho per group.
                var rows = cn.Query<OrdRow>(
                    "SELECT a.ymd_115 AS ymd, a.custcd_115 AS custcd, MAX(c.sangho_030) AS sangho, a.junno_115 AS junno, COUNT(*) AS cnt " +
                    "  FROM WJ115 a LEFT JOIN WJ030 c ON c.custcd_030=a.custcd_115 " +
                    " WHERE a.saup_115=@S AND a.ymd_115>=@ST AND a.ymd_115<=@ED " +
                    "   AND (@C='' OR a.custcd_115=@C) AND (@N='' OR c.sangho_030 LIKE '%'+@N+'%') " +
                    " GROUP BY a.ymd_115, a.custcd_115, a.junno_115 ORDER BY a.ymd_115 DESC, a.custcd_115, a.junno_115",
                    new { S = AppGlobals.SaupCd, ST = txtSt.Text.Trim(), ED = txtEd.Text.Trim(), C = _custCd, N = _sangho });
                // Text values are trimmed; junno stays an int so Pick can convert it back.
                foreach (var r in rows)
                    dgv.Rows.Add((r.ymd ?? "").Trim(), (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), r.junno, r.cnt);
            }
            catch (Exception ex)
            {
                // Errors are logged and shown; the grid stays empty because it was cleared first.
                ErrorLogger.Log("frmDN1150List.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
        }

        private void Pick()
        {
            // With no current row, as in an empty grid, the dialog stays open.
            if (dgv.CurrentRow == null) return;
            var c = dgv.CurrentRow.Cells;
            SelYmd = Convert.ToString(c["ymd"].Value) ?? "";
            SelCustCd = Convert.ToString(c["custcd"].Value) ?? "";
            SelSangho = Convert.ToString(c["sangho"].Value) ?? "";
            SelJunno = Convert.ToInt32(c["junno"].Value);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>매입처 한 곳의 정보(WJ030)를 frmDN1150.ApplyCust 가 받는 모양으로. 없으면 코드/상호만.</summary>
        public static CustSearchResult LookupCust(string custCd, string sangho)
        {
            // Starts from the given code and name, so the caller still gets them when no row is
            // found or the query fails.
            var r = new CustSearchResult { CustCd = custCd, Sangho = sangho };
            try
            {
                using SqlConnection cn = DbHelper.GetMainConnection();
                // Dapper maps the four columns to the tuple by position; with no row the tuple is
                // default with all nulls, so the name check below keeps the passed name and the
                // other fields become empty strings.
                var row = cn.QueryFirstOrDefault<(string sangho, string center, string ibgb, string custmg)>(
                    "SELECT sangho_030, center_030, ibgb_030, custmg_030 FROM WJ030 WHERE custcd_030=@C", new { C = custCd });
                if (row.sangho != null) r.Sangho = row.sangho.Trim();
                r.CenterCd = (row.center ?? "").Trim();
                r.IbGb = (row.ibgb ?? "").Trim();
                r.CustMg = (row.custmg ?? "").Trim();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1150List.LookupCust", ex);
            }
            return r;
        }
    }
}
