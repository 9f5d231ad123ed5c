/*
 * Shows a sales ledger for a date range in a read-only grid, with optional filters for order
 * category, VAT type, customer and product. On load the form restores its saved bounds from the
 * current-user registry, hides toolbar buttons the user lacks permission for, fills the combos and
 * sets the dates from the first of this month to today. ProSearch builds yyyyMMdd strings from the
 * six date boxes, QueryRows runs a parameterized Dapper query, and the rows are re-sorted in
 * memory by date, product name and product code. The grid then gets detail rows, a subtotal row
 * after each date and a grand total row. Print and Excel export pass the filled grid, a period
 * string and a filter description to GridReportHelper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Data;
using ClosedXML.Excel;
using SylaFen.Core.Models;

namespace SylaFen
{
    public class frmCARSALE006 : Form
    {
        /// <summary>
        /// Key passed to CarFormHelper.GetUseKey in ApplyPerm to look up this screen's permission
        /// bits.
        /// </summary>
        private const string PROG_ID = "frmCARSALE006";
        /// <summary>
        /// Stays false until Shown fires. Form_Resize checks it so that resizes during construction
        /// and Load, including the SetBounds in RestoreSettings, don't write bounds back to the
        /// registry before the form is on screen.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Summary panel created in InitializeComponent_Impl. ProSearch clears it before each
        /// query, adds each row's hap amount with its category and VAT type, then shows it. Every
        /// call is null-conditional.
        /// </summary>
        private SaleSumPanel _sum;

        private string REG_ROOT
        {
            // The key path ends with the runtime type name, so each form class stores its bounds
            // under its own subkey of the current user's hive.
            get { return "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name; }
        }

        public frmCARSALE006()
        {
            // Controls are built before the lifecycle handlers are attached. The handlers use
            // those controls, but none of them runs before Load.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored first. Then permissions hide buttons, the combos are filled and
            // the date defaults are written into boxes that already have DateInputFormatter
            // attached.
            RestoreSettings();
            ApplyPerm();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on, resizes are persisted.
            _formShown = true;
            txtCustNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, so the minimized window's position and size
            // don't overwrite the last normal layout.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Skips resizes before the first Shown and resizes while minimized. Every other resize
            // saves the bounds at once.
            if (!_formShown || this.WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        private void ApplyPerm()
        {
            // An empty or missing key returns early and leaves all buttons visible. Otherwise bit
            // 1 controls search, bit 5 controls both print and print setup, and bit 6 controls
            // Excel.
            string useKey = CarFormHelper.GetUseKey(PROG_ID);
            if (string.IsNullOrEmpty(useKey))
                return;
            btnSearch.Visible = CarFormHelper.HasBit(useKey, 1);
            btnPrint.Visible = CarFormHelper.HasBit(useKey, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
            btnExcel.Visible = CarFormHelper.HasBit(useKey, 6);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F6, F9 and F10 check Available, which is false for a button that ApplyPerm hid, so
            // the hotkeys follow the same permissions as the buttons. The key is consumed (returns
            // true) even when the button is unavailable, so it is never passed on.
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Available) ProSearch();
                    return true;
                case Keys.F9:
                    if (btnPrint.Available)
                        GridReportHelper.PrintSale006Report(this, dgv,
                            null, "상품별매출원장",
                            BuildPeriodStr(), BuildCustDisplay());
                    return true;
                case Keys.F10:
                    if (btnExcel.Available)
                        GridReportHelper.ExcelExportSale006(this, dgv,
                            null, "상품별매출원장",
                            BuildPeriodStr(), BuildCustDisplay());
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            // Any other key goes through normal command handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDateInputs()
        {
            // The start date is day 01 of the current month and the end date is today. Both are
            // two-digit month and day strings, the same form ProSearch pads to.
            DateTime now = DateTime.Now;
            DateTime monthStart = new DateTime(now.Year, now.Month, 1);
            txtStYY.Text = monthStart.ToString("yyyy");
            txtStMM.Text = monthStart.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        private void LoadCombos()
        {
            // The blank first item means "no filter". ProSearch treats an empty combo text as no
            // condition.
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Category names are listed in code order. The selected name text itself is
                    // what ProSearch later compares against j.orgb_020.
                    var orNames = Dapper.SqlMapper.Query<string>(conn,
                        "SELECT name_010 FROM WJ010 " +
                        " WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var nm in orNames) cboOrGb.Items.Add(nm);
                }
            }
            catch (Exception ex)
            {
                // On a database failure the error is only logged. The combo keeps just the blank
                // item, and the VAT combo below is still filled.
                ErrorLogger.Log("frmCARSALE006.LoadCombos", ex);
            }
            cboVatGb.Items.Clear();
            // Fixed VAT choices. The selected text is compared directly with t.vatgb_120, and
            // blank means no filter.
            cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
            // Index 0 always exists here because the blank item is added before the query runs.
            cboOrGb.SelectedIndex = 0;
            cboVatGb.SelectedIndex = 0;
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Enter and F1 both open the customer search. SuppressKeyPress keeps the key from
                // reaching the text box as input.
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name clears the code, so a stale code no longer filters the search.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            DoCustSearch();
        }

        /// <summary>
        /// An empty keyword only returns focus to the name box and opens no search. A null result
        /// leaves the typed text selected for retyping. On success the name is set before the code
        /// because setting txtCustNm.Text fires TextChanged, which clears txtCustCd. Reversing the
        /// two assignments would wipe the chosen code. Focus then moves to the code box, where
        /// Enter runs the search through ymd_KeyDown.
        /// </summary>
        private void DoCustSearch()
        {
            string keyword = (txtCustNm.Text ?? "").Trim();
            if (keyword.Length == 0)
            {
                txtCustNm.Focus();
                return;
            }
            try
            {
                var result = CarCustSearchHelper.SearchSales(keyword, true);
                if (result == null)
                {
                    txtCustNm.Focus();
                    txtCustNm.SelectAll();
                    return;
                }
                txtCustNm.Text = (result.Name ?? "").Trim();
                txtCustCd.Text = (result.Code ?? "").Trim();
                txtCustCd.Focus();
                txtCustCd.SelectAll();
            }
            catch (Exception ex)
            {
                // Lookup failures are logged only. The boxes keep their current text.
                ErrorLogger.Log("frmCARSALE006.DoCustSearch", ex);
            }
        }

        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Same key handling as the customer name box, but it opens the product search.
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoJepumSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJepumSearch();
                    break;
            }
        }

        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // Clears the product code when the name is edited, so an old code can't keep filtering
            // ProSearch.
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e)
        {
            DoJepumSearch();
        }

        /// <summary>
        /// Works like DoCustSearch. The name is assigned before the code because
        /// txtJpNm_TextChanged clears txtJpCd. Unlike the customer path, the result's name and code
        /// are used without trimming.
        /// </summary>
        private void DoJepumSearch()
        {
            string keyword = (txtJpNm.Text ?? "").Trim();
            if (keyword.Length == 0)
            {
                txtJpNm.Focus();
                return;
            }
            try
            {
                var result = JepumSearchHelper.Search(keyword, "", "", "", "", "", this, false);
                if (result == null)
                {
                    txtJpNm.Focus();
                    txtJpNm.SelectAll();
                    return;
                }
                txtJpNm.Text = result.JpNm;
                txtJpCd.Text = result.JpCd;
                txtJpCd.Focus();
                txtJpCd.SelectAll();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE006.DoJepumSearch", ex);
            }
        }

        /// <summary>
        /// Clears the grid and the summary panel, queries, and stops with a status message and
        /// popup when nothing matches. Otherwise it writes detail rows with repeated date and
        /// product cells blanked, a subtotal after each date and a grand total. The finally block
        /// restores layout and the cursor on every path, including the early return.
        /// </summary>
        private void ProSearch()
        {
            // Month and day are padded to two digits and joined after the year; the value is
            // compared as a string in the SQL BETWEEN, so it only orders correctly when it is in
            // yyyyMMdd form.
            string stYmd = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
            // An empty day box pads to "00". Month "3" and day "7" become "03" and "07", appended
            // after the year.
            string edYmd = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
            // An empty string here or in the next three values means the matching SQL condition is
            // left out.
            string orgb = (cboOrGb.Text ?? "").Trim();
            string vatgb = (cboVatGb.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpcd = (txtJpCd.Text ?? "").Trim();
            string saup = (AppGlobals.CarSaupCD ?? "").Trim();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Layout is suspended while many rows are added, then resumed in finally.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                _sum?.Clear();

                List<SylaFen.Core.Models.SalesRow> rows = QueryRows(saup, stYmd, edYmd, orgb, vatgb, custCd, jpcd);
                // QueryRows returns a list even when nothing matches, so Count is safe to check
                // here.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // 일자(ymd) 기준 1차 → 품명(jpnm_020) 2차 → 품번 3차
                var sorted = rows
                    .OrderBy(x => (x.ymd ?? "").Trim(), StringComparer.Ordinal)
                    .ThenBy(x => (x.jpnm_020 ?? "").Trim(), StringComparer.CurrentCulture)
                    .ThenBy(x => (x.jpcd_120 ?? "").Trim(), StringComparer.Ordinal)
                    .ToList();

                // The in-memory sort above replaces the SQL order, which groups by product name
                // first. Grouping below needs all rows of one date to be contiguous. OrderBy is
                // stable, so ties keep the SQL order of customer, slip number and sequence. Both
                // previous keys start empty, so the first row always counts as a date change.
                string prevYmd = "";
                string prevJpcd = "";
                // Slots 0–5 hold box quantity, each quantity, total quantity, supply amount, VAT
                // and total. They feed grid columns 7, 8, 9, 12, 13 and 14 of the subtotal and
                // total rows.
                var daySum = new decimal[6];
                var grandSum = new decimal[6];

                foreach (var r in sorted)
                {
                    string curYmd = (r.ymd ?? "").Trim();
                    string curJpcd = (r.jpcd_120 ?? "").Trim();
                    bool dateChanged = curYmd != prevYmd;

                    // A new date closes the previous date's block with its subtotal row before the
                    // first row of the new date is written, then resets the day sums.
                    if (prevYmd.Length > 0 && dateChanged)
                    {
                        AddDaySubtotal(prevYmd, daySum);
                        Array.Clear(daySum, 0, daySum.Length);
                        prevJpcd = "";
                    }

                    // The date shows only on the first row of each date, and product code and name
                    // only on the first row of each product within a date. Example: rows (d1,A),
                    // (d1,A), (d1,B), (d2,B) show the date on rows 1 and 4 and the product on rows
                    // 1, 3 and 4.
                    string dispDate = dateChanged ? FormatYmdShort(curYmd) : "";
                    bool newJp = dateChanged || curJpcd != prevJpcd;
                    string dispJpcd = newJp ? curJpcd : "";
                    string dispJpnm = newJp ? (r.jpnm_020 ?? "").Trim() : "";

                    string gubun = (r.gubun_120 ?? "").Trim();
                    // The category value "매출" and the VAT value "과세" are shown blank, so only the
                    // other values appear in those cells.
                    string dispGubun = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;
                    string vg = (r.vatgb_120 ?? "").Trim();
                    string dispVg = (string.IsNullOrEmpty(vg) || vg == "과세") ? "" : vg;

                    // The 18 values must stay in the same order as the 18 columns created in
                    // InitializeComponent_Impl. FmtN turns null and zero into blank cells.
                    dgv.Rows.Add(
                        dispDate,
                        dispJpcd,
                        dispJpnm,
                        (r.custcd_120 ?? "").Trim(),
                        (r.sangho_030 ?? "").Trim(),
                        (r.unit_020 ?? "").Trim(),
                        (r.danwi_020 ?? "").Trim(),
                        FmtN(r.boxqty_120),
                        FmtN(r.eaqty_120),
                        FmtN(r.totqty_120),
                        FmtN(r.slboxga_120),
                        FmtN(r.sleaga_120),
                        FmtN(r.amt_120),
                        FmtN(r.vat_120),
                        FmtN(r.hap_120),
                        dispGubun,
                        dispVg,
                        (r.memo_120 ?? "").Trim());

                    // Null amounts and quantities count as zero in the sums.
                    decimal amt = r.amt_120 ?? 0;
                    decimal vat = r.vat_120 ?? 0;
                    decimal hap = r.hap_120 ?? 0;
                    decimal boxQty = r.boxqty_120 ?? 0;
                    decimal eaQty = r.eaqty_120 ?? 0;
                    decimal totQty = r.totqty_120 ?? 0;

                    daySum[0] += boxQty; daySum[1] += eaQty; daySum[2] += totQty; daySum[3] += amt; daySum[4] += vat; daySum[5] += hap;
                    grandSum[0] += boxQty; grandSum[1] += eaQty; grandSum[2] += totQty; grandSum[3] += amt; grandSum[4] += vat; grandSum[5] += hap;

                    // The summary panel receives the untrimmed category, the VAT type with null
                    // turned into empty, and the row total.
                    _sum?.Add(r.gubun_120, r.vatgb_120 ?? "", hap);

                    prevYmd = curYmd;
                    prevJpcd = curJpcd;
                }

                // The last date has no following date change to trigger its subtotal, so it is
                // added after the loop.
                if (prevYmd.Length > 0)
                    AddDaySubtotal(prevYmd, daySum);

                AddGrandTotal(grandSum);

                _sum?.Show();
                // The count includes the subtotal and grand total rows as well as detail rows.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown. Rows already added stay in the grid.
                ErrorLogger.Log("frmCARSALE006.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>조건에 맞는 매출 전표를 DB에서 조회합니다.</summary>
        private static List<SylaFen.Core.Models.SalesRow> QueryRows(string saup, string stYmd, string edYmd,
            string orgb, string vatgb, string custCd, string jpcd)
        {
            // The inner joins drop sales lines whose product has no WJ020 row or whose customer
            // has no CAR030 row for the same business code. BETWEEN on the yyyyMMdd strings
            // includes both end dates.
            string sql =
                "SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030, " +
                "       t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, " +
                "       t.boxqty_120, t.eaqty_120, t.totqty_120, t.sleaga_120, t.slboxga_120, " +
                "       t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120, t.memo_120 " +
                "  FROM CAR120 t " +
                "  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
                "  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 " +
                " WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ";
            // Each filter is appended only when its value is non-empty and is an exact match. The
            // parameter object below always carries all seven values, but only the appended
            // clauses reference OG, VG, C and J.
            if (orgb.Length > 0) sql += " AND j.orgb_020 = @OG ";
            if (vatgb.Length > 0) sql += " AND t.vatgb_120 = @VG ";
            if (custCd.Length > 0) sql += " AND t.custcd_120 = @C ";
            if (jpcd.Length > 0) sql += " AND t.jpcd_120 = @J ";
            // 상품별: 품명(jpnm_020) 기준 1차 정렬
            sql += " ORDER BY j.jpnm_020, t.ymd_120, t.custcd_120, t.junno_120, t.seq_120 ASC";

            // Dapper's buffered query has fully read the rows into the list before the connection
            // is disposed.
            using (var conn = DbHelper.GetMainConnection())
            {
                return Dapper.SqlMapper.Query<SylaFen.Core.Models.SalesRow>(conn, sql,
                    new { S = saup, ST = stYmd, ED = edYmd, OG = orgb, VG = vatgb, C = custCd, J = jpcd }).AsList();
            }
        }

        /// <summary>일계 행 추가 (연한 파란 배경)</summary>
        private void AddDaySubtotal(string ymd, decimal[] sum)
        {
            // The date goes in column 0 and the label in the name column. Quantity and amount sums
            // go into their usual columns. The two unit-price columns stay blank because prices
            // are not summed. The returned index is used to style just this row.
            int ri = dgv.Rows.Add(
                FormatYmdShort(ymd), "", "[일계]",
                "", "", "", "",
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]),
                "", "",
                FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]),
                "일계", "", "");
            var daySt = dgv.Rows[ri].DefaultCellStyle;
            daySt.BackColor = Color.FromArgb(232, 240, 252);
            daySt.ForeColor = Color.Black;
        }

        /// <summary>합계 행 추가 (노란 배경)</summary>
        private void AddGrandTotal(decimal[] sum)
        {
            // Same layout as the day subtotal, with the date cell blank. The row is made bold with
            // the shared grid row font.
            int gi = dgv.Rows.Add(
                "", "", "[합계]",
                "", "", "", "",
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]),
                "", "",
                FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]),
                "합계", "", "");
            var gt = dgv.Rows[gi].DefaultCellStyle;
            gt.BackColor = Color.FromArgb(255, 245, 220);
            gt.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            gt.ForeColor = Color.Black;
        }

        /// <summary>yyyyMMdd → MM-dd 형식 변환</summary>
        private static string FormatYmdShort(string ymd)
        {
            // Null or strings shorter than eight characters come back unchanged. Otherwise
            // characters 5–6 and 7–8 are joined with a dash, so "xxxx0307" becomes "03-07".
            if (ymd == null || ymd.Length < 8) return ymd;
            return ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        /// <summary>숫자 포매터 (null 또는 0 시 빈 문자열)</summary>
        private static string FmtN(decimal? v)
        {
            // Zero and null give an empty cell. Other values use group separators and up to two
            // decimals: 1234.5 gives "1,234.5" and 1000 gives "1,000". A nonzero value below 0.005
            // formats as "0".
            if (!v.HasValue || v.Value == 0) return "";
            return v.Value.ToString("#,##0.##");
        }

        /// <summary>기간 문자열 빌드 (인쇄 헤더용)</summary>
        private string BuildPeriodStr()
        {
            string ys = txtStYY.Text.Trim();
            string ms = txtStMM.Text.Trim().PadLeft(2, '0');
            string ds = txtStDD.Text.Trim().PadLeft(2, '0');
            string ye = txtEdYY.Text.Trim();
            string me = txtEdMM.Text.Trim().PadLeft(2, '0');
            string de = txtEdDD.Text.Trim().PadLeft(2, '0');
            // Uses the same padding as ProSearch but with dashes, so it describes the range the
            // query used as long as the boxes haven't changed since.
            return ys + "-" + ms + "-" + ds + " ~ " + ye + "-" + me + "-" + de;
        }

        /// <summary>매출처·상품 조건 표시 문자열 빌드 (인쇄 헤더용)</summary>
        private string BuildCustDisplay()
        {
            // Only non-empty filters add a part, joined by three spaces. With no filters the
            // result is an empty string. The customer code is added in parentheses only when one
            // is set, and the product code is never included.
            List<string> parts = new List<string>();
            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpNm = (txtJpNm.Text ?? "").Trim();
            string orgb = (cboOrGb.Text ?? "").Trim();
            string vatgb = (cboVatGb.Text ?? "").Trim();

            if (custNm.Length > 0)
                parts.Add(custCd.Length > 0 ? "매출처: " + custNm + " (" + custCd + ")" : "매출처: " + custNm);
            if (jpNm.Length > 0)
                parts.Add("상품: " + jpNm);
            if (orgb.Length > 0)
                parts.Add("주문: " + orgb);
            if (vatgb.Length > 0)
                parts.Add("세: " + vatgb);

            return string.Join("   ", parts);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints whatever the grid currently holds, including an empty grid before any search.
            // The button is hidden when bit 5 is missing, so the permission check happens through
            // visibility.
            GridReportHelper.PrintSale006Report(this, dgv,
                null, "상품별매출원장",
                BuildPeriodStr(), BuildCustDisplay());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            // Same inputs as printing, sent to the Excel export. The grid is exported as it
            // stands.
            GridReportHelper.ExcelExportSale006(this, dgv,
                null, "상품별매출원장",
                BuildPeriodStr(), BuildCustDisplay());
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }


        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled. SuppressKeyPress stops the key from being typed into the box.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The fixed focus order is start year, month, day, end year, month, day, customer
            // name, customer code, product name and product code. Only the date boxes and the two
            // code boxes are wired to this handler. The two name boxes appear here only as the
            // next focus target.
            TextBox[] tbs = {
                txtStYY, txtStMM, txtStDD,
                txtEdYY, txtEdMM, txtEdDD,
                txtCustNm, txtCustCd, txtJpNm, txtJpCd
            };
            for (int i = 0; i < tbs.Length; i++)
            {
                if (sender == tbs[i])
                {
                    // Enter in either code box runs the search instead of moving on. Enter in
                    // txtEdDD moves to txtCustNm, and Enter in txtCustCd searches rather than
                    // moving to txtJpNm.
                    if (sender == txtJpCd || sender == txtCustCd)
                    {
                        ProSearch();
                    }
                    else if (i + 1 < tbs.Length)
                    {
                        tbs[i + 1].Focus();
                        tbs[i + 1].SelectAll();
                    }
                    break;
                }
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke, so it runs after the current focus message has
            // been processed rather than inside the Enter event.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Any registry error is swallowed, so
                // saving never interrupts resizing or closing.
                using (var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// A missing key leaves the designer size of 1500×800. Missing values fall back to 1500,
        /// 800, 60 and 60. Width and height are raised to at least MinimumSize (1400×700), and the
        /// position is used as stored. Errors are ignored.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    int w = Convert.ToInt32(rk.GetValue("FORM_WIDTH", 1500));
                    int h = Convert.ToInt32(rk.GetValue("FORM_HEIGHT", 800));
                    int l = Convert.ToInt32(rk.GetValue("FORM_LEFT", 60));
                    int t = Convert.ToInt32(rk.GetValue("FORM_TOP", 60));
                    this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
                }
            }
            catch { }
        }

        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
        private Panel pnlSearch;
        /// <summary>
        /// Year, month and day boxes for the start and end of the period, combined into yyyyMMdd in
        /// ProSearch.
        /// </summary>
        private TextBox txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD;
        private Button btnStPick, btnEdPick;
        private ComboBox cboOrGb, cboVatGb;
        private TextBox txtCustNm, txtCustCd;
        private Button btnPickCust;
        private TextBox txtJpNm, txtJpCd;
        private Button btnPickJp;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Creates the control instances first because the SaleReportHelper layout calls place
        /// existing controls into pnlSearch. Then it builds the 18 grid columns, wires events and
        /// adds the controls in an order that makes docking work.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            dgv = new DataGridView();
            this.SuspendLayout();

            this.Text = "상품별매출원장";
            this.Tag = "FRMCARSALE006";
            this.BackColor = Color.FromArgb(240, 242, 248);
            // No automatic scaling, so the fixed pixel sizes and positions below are used as
            // written.
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1400, 700);
            this.KeyPreview = true;
            this.Size = new Size(1500, 800);

            tsMain = new ToolStrip
            {
                BackColor = Color.FromArgb(51, 68, 100),
                GripStyle = ToolStripGripStyle.Hidden,
                Renderer = new DarkRenderer()
            };
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
            });

            // 96 pixels fit the two input rows placed at y = 1 and y = 49.
            pnlSearch = new Panel { Dock = DockStyle.Top, Height = 96, BackColor = SaleReportHelper.PanelBg };

            // 행 1: 매출기간 / 주문구분 / 과세
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);

            cboOrGb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 328, 1, 23, cboOrGb, 134);

            cboVatGb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 462, 1, 23, cboVatGb, 70);

            // 행 2: 매출처 / 상품 — SaleReportHelper 헬퍼 재사용
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 0, 49, 71,
                txtCustNm, txtCustCd, btnPickCust,
                nmW: 200, cdW: 60);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71,
                txtJpNm, txtJpCd, btnPickJp,
                nmW: 200, cdW: 60);

            _sum = SaleSumPanel.Place(pnlSearch, 532, 1, 23, 115).Accent();

            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // Column indices 0–17 follow the order of values in the Rows.Add calls in ProSearch,
            // AddDaySubtotal and AddGrandTotal.
            dgv.Columns.Add(NewCol("일자", 55, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 75, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항", 120, ContentAlignment.MiddleLeft));
            // Runs after all columns exist, because it finds columns by header text and checks
            // their display adjacency.
            ApplyQtyGroupHeader(dgv);
            // Hidden columns still get values from every Rows.Add call, so the column count and
            // order must not change.
            dgv.Columns[3].Visible = false; // 매출처코드
            dgv.Columns[6].Visible = false; // 단위(규격칸)
            dgv.Columns[16].Visible = false; // 과세
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is disabled because clicking a header would reorder subtotal and total rows
            // away from the detail rows they summarize.
            foreach (DataGridViewColumn col in dgv.Columns)
                col.SortMode = DataGridViewColumnSortMode.NotSortable;

            stBar = new StatusStrip { BackColor = Color.FromArgb(51, 68, 100), SizingGrip = false };
            lblStatus = new ToolStripStatusLabel
            {
                ForeColor = Color.White, Font = new Font("굴림", 10f, FontStyle.Bold),
                AutoSize = true, Spring = true, TextAlign = ContentAlignment.MiddleLeft
            };
            stBar.Items.Add(lblStatus);

            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            // The name boxes get their own KeyDown handlers below, which open lookups instead of
            // moving focus.
            TextBox[] ymds = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                                txtCustCd, txtJpCd };
            foreach (var tb in ymds)
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter += txt_Enter;
            btnPickCust.Click += btnPickCust_Click;
            txtJpNm.KeyDown += txtJpNm_KeyDown;
            txtJpNm.TextChanged += txtJpNm_TextChanged;
            txtJpNm.Enter += txt_Enter;
            btnPickJp.Click += btnPickJp_Click;

            // The Fill-docked grid is added first, so the top panel, toolbar and status bar take
            // their edges first and the grid fills what is left.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            // 날짜 입력 디스패치(KeyPress/KeyDown/PreviewKeyDown) — 일괄 부착
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout resumes without an immediate pass, then PerformLayout applies all docking at
            // once.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // With no new-row placeholder, Rows.Count counts only rows added in code, which the
            // status label relies on.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 26;

            var hst = g.ColumnHeadersDefaultCellStyle;
            hst.BackColor = Color.FromArgb(51, 68, 100);
            hst.ForeColor = Color.White;
            hst.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hst.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The alternating rows use plain white, so no stripe competes with the colored
            // subtotal and total rows.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>수량(박스·낱개·총수량)·단가(박스가·낱개가) 상위 그룹 헤더 — 컬럼 위치 기준으로 탐색</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both columns were found and column l is displayed immediately to the
            // right of column a.
            bool Adj(int a, int l)
            {
                return a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            }
            try
            {
                // -1 marks a header that was not found. Adj rejects it.
                int iB = -1, iE = -1, iT = -1, iBoxGa = -1, iEaGa = -1;
                foreach (DataGridViewColumn col in g.Columns)
                {
                    switch ((col.HeaderText ?? "").Trim())
                    {
                        case "박스수":
                            iB = col.Index;
                            break;
                        case "낱개수":
                            iE = col.Index;
                            break;
                        case "총수량":
                            iT = col.Index;
                            break;
                        case "박스가":
                            iBoxGa = col.Index;
                            break;
                        case "낱개가":
                            iEaGa = col.Index;
                            break;
                    }
                }
                var groups = new List<(string Title, int[] Cols)>();
                var over = new Dictionary<int, string>();
                // The quantity group needs box and each next to each other. Total quantity joins
                // only when it directly follows each. With the columns built here, 7–9 form the
                // quantity group and 10–11 the unit-price group, and the sub-headers are
                // relabelled through the override map.
                if (Adj(iB, iE))
                {
                    over[iB] = "박스";
                    over[iE] = "낱개";
                    if (Adj(iE, iT))
                    {
                        groups.Add(("수량", new[] { iB, iE, iT }));
                        over[iT] = "총수량";
                    }
                    else
                        groups.Add(("수량", new[] { iB, iE }));
                }
                // 단가(박스가·낱개가)
                if (Adj(iBoxGa, iEaGa))
                {
                    groups.Add(("단가", new[] { iBoxGa, iEaGa }));
                    over[iBoxGa] = "박스";
                    over[iEaGa] = "낱개";
                }
                // When no adjacent pair is found, nothing is attached and the plain headers stay.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, over);
            }
            catch (Exception ex)
            {
                // Failures are logged only, and the grid keeps single-row headers.
                ErrorLogger.Log("frmCARSALE006.ApplyQtyGroupHeader", ex);
            }
        }

        /// <summary>컬럼 생성 (Alignment은 Left/Center/Right 두 목적에 맞게 매핑)</summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            DataGridViewContentAlignment dga = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: dga = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: dga = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            // AutoSize is turned off so the fixed 110×36 size takes effect for every toolbar
            // button.
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
    }
}
