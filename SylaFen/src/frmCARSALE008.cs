/*
 * Shows a per-product sales summary for a date range. The search panel's dates, order-type and tax
 * combos, and optional customer and product codes go through ProSearch into QueryRows, which
 * groups sale lines by product and type. ProSearch turns each grouped row into box and piece
 * counts, an average price and amounts, then adds one bold total row and feeds the _sum panel with
 * tax-free and taxable parts. Customer and product codes are filled only by the lookup helpers,
 * and editing either name box clears its code. Double-clicking a product row opens or reuses the
 * single-product ledger child and loads it with that product and the current period. Window bounds
 * are saved to a per-form registry key, and permission bits hide toolbar buttons at load.
 */
using System.Data;
using ClosedXML.Excel;
using Dapper;
using SylaFen.Core.Data;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Models;

namespace SylaFen
{
    public class frmCARSALE008 : Form
    {
        // 프로그램 ID — 다른 폼 코드에 재사용하기 (REG_ROOT 등).
        private const string PROG_ID = "frmCARSALE008";


        /// <summary>
        /// Set only in Form_Shown. Until then Form_Resize skips saving, so size changes made while
        /// the form loads and RestoreSettings applies stored bounds are not written back to the
        /// registry.
        /// </summary>
        private bool _formShown;

        // 합계 패널
        private SaleSumPanel _sum;

        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtStYY;
        private TextBox txtStMM;
        private TextBox txtStDD;
        private TextBox txtEdYY;
        private TextBox txtEdMM;
        private TextBox txtEdDD;
        private Button btnStPick;
        private Button btnEdPick;
        private ComboBox cboOrGb;
        private ComboBox cboVatGb;
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private TextBox txtJpNm;
        private TextBox txtJpCd;
        private Button btnPickJp;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Built from the runtime type name and opened under HKEY_CURRENT_USER. RestoreSettings
        /// reads it and SaveSettings creates it, so both always use the same subkey.
        /// </summary>
        private string REG_ROOT { get { return "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name; } }

        /// <summary>
        /// Controls are built first so every field exists before the handlers wired here can run.
        /// Load then restores bounds, applies permissions, fills combos and sets default dates, in
        /// that order.
        /// </summary>
        public frmCARSALE008()
        {
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyPerm();
            LoadCombos();
            InitDateInputs();
        }
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtCustNm.Focus(); }
        /// <summary>
        /// A minimized form's bounds do not describe its normal size, so saving is skipped in that
        /// state. The tab for this form is removed from the MDI parent only when the parent is a
        /// frmMain.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this)); }
        /// <summary>
        /// Saves on every resize after the form is shown, except while minimized, so the last
        /// normal size survives even without a clean close.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }

        private void ApplyPerm()
        {
            string useKey = CarFormHelper.GetUseKey(PROG_ID);
            // With no use key, every toolbar button keeps its default visibility, so no permission
            // limits apply.
            if (string.IsNullOrEmpty(useKey)) return;
            btnSearch.Visible = CarFormHelper.HasBit(useKey, 1);
            btnPrint.Visible = CarFormHelper.HasBit(useKey, 5);
            // Print setup shares bit 5 with print, so the two are always shown or hidden together.
            // The close button is never hidden.
            btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
            btnExcel.Visible = CarFormHelper.HasBit(useKey, 6);
        }

        /// <summary>
        /// Available is false for a button that ApplyPerm made invisible, so the shortcut then does
        /// nothing. Each listed key returns true even in that case, so F6, F9, F10 and Esc are
        /// consumed and never reach the focused control. The F9 and F10 calls pass the same
        /// arguments as the print and Excel toolbar clicks.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Available) ProSearch(); return true;
                case Keys.F9:
                    if (btnPrint.Available) GridReportHelper.PrintSale008Report(this, dgv, null, "매출상품집계", BuildPeriodStr(), BuildOptStr(), false); return true;
                case Keys.F10:
                    if (btnExcel.Available) GridReportHelper.ExcelExportSale008(this, dgv, null, "매출상품집계", BuildPeriodStr(), BuildOptStr(), false); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Defaults the period to the first day of the current month through today. Month and day
        /// use two-digit formats, so they already match the padding ProSearch applies.
        /// </summary>
        private void InitDateInputs()
        {
            DateTime today = DateTime.Now;
            DateTime first = new DateTime(today.Year, today.Month, 1);
            txtStYY.Text = first.ToString("yyyy"); txtStMM.Text = first.ToString("MM"); txtStDD.Text = "01";
            txtEdYY.Text = today.ToString("yyyy"); txtEdMM.Text = today.ToString("MM"); txtEdDD.Text = today.ToString("dd");
        }

        private void LoadCombos()
        {
            // The leading empty item means no order-type filter, because ProSearch adds that
            // condition only for non-empty text. If the query fails, the error is logged and only
            // this blank item remains.
            cboOrGb.Items.Clear(); cboOrGb.Items.Add("");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var gbList = cn.Query<string>("SELECT name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010", new { S = AppGlobals.SaupCd });
                foreach (var gb in gbList) cboOrGb.Items.Add(gb);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE008.LoadCombos", ex); }
            // Fixed tax choices. The blank first item again means no tax filter in QueryRows.
            cboVatGb.Items.Clear(); cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
            cboOrGb.SelectedIndex = 0; cboVatGb.SelectedIndex = 0;
        }

        // 매출처 이름 KeyDown — Enter/F1
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps Enter from being typed into the box or producing a beep.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            // F1 is also marked Handled so the key is not processed any further after the lookup.
            if (e.KeyCode == Keys.F1)    { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name also clears the code, so an empty or retyped name box never leaves a stale
            // customer filter in place.
            txtCustCd.Text = "";
        }
        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // An empty name never opens the lookup. Focus simply returns to the name box.
            string fb = txtCustNm.Text?.Trim() ?? "";
            if (fb.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var r = CarCustSearchHelper.SearchSales(fb, true);
                // A null result leaves the typed name in place and selects it for retyping.
                // Because the code was already cleared by TextChanged, no customer filter applies.
                if (r == null)
                {
                    txtCustNm.Focus(); txtCustNm.SelectAll();
                }
                else
                {
                    // The name must be set before the code: assigning the name fires
                    // txtCustNm_TextChanged, which empties txtCustCd, so setting the code first
                    // would lose it.
                    txtCustNm.Text = (r.Name ?? "").Trim();
                    txtCustCd.Text = (r.Code ?? "").Trim();
                    txtCustCd.Focus(); txtCustCd.SelectAll();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE008.DoCustSearch", ex); }
        }

        // 품명 KeyDown — Enter/F1
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
            if (e.KeyCode == Keys.F1)    { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
        }
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // Same rule as the customer box: any change of the product name removes the product code
            // filter.
            txtJpCd.Text = "";
        }
        private void btnPickJp_Click(object sender, EventArgs e) => DoJepumSearch();

        private void DoJepumSearch()
        {
            // Same flow as DoCustSearch, but through the product lookup helper with this form as
            // owner.
            string fb = txtJpNm.Text?.Trim() ?? "";
            if (fb.Length == 0) { txtJpNm.Focus(); return; }
            try
            {
                var r = JepumSearchHelper.Search(fb, "", "", "", "", "", this, false);
                if (r == null)
                {
                    txtJpNm.Focus(); txtJpNm.SelectAll();
                }
                else
                {
                    // As with the customer, the name is assigned before the code because
                    // TextChanged on the name clears the code box.
                    txtJpNm.Text = r.JpNm;
                    txtJpCd.Text = r.JpCd;
                    txtJpCd.Focus(); txtJpCd.SelectAll();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE008.DoJepumSearch", ex); }
        }

        /// <summary>
        /// Reads every filter from the controls, rebuilds the grid from QueryRows, appends a total
        /// row and refreshes the _sum panel. Errors are logged and shown, and the grid layout and
        /// cursor are always restored in finally.
        /// </summary>
        private void ProSearch()
        {
            // The date parts are concatenated into yyyyMMdd and compared as text against ymd_120
            // in the BETWEEN. Month and day are each padded to two digits so the text compares as
            // a date.
            string _stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The outer PadLeft(8) only matters when the parts are shorter than eight characters.
            // For example, year "24" with month "3" and day "7" becomes "240307" and then
            // "00240307".
            string _edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Blank combo and code texts become empty strings, and QueryRows drops the matching
            // WHERE condition for each of them.
            string _orgb  = (cboOrGb.Text ?? "").Trim();
            string _vatgb = (cboVatGb.Text ?? "").Trim();
            string _custCd = (txtCustCd.Text ?? "").Trim();
            string _jpcd  = (txtJpCd.Text ?? "").Trim();
            string _saup  = (AppGlobals.CarSaupCD ?? "").Trim();

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid and _sum panel are cleared before the query, so an empty or failed
                // search leaves no rows from the previous run.
                dgv.Rows.Clear();
                _sum?.Clear();

                var rows = QueryRows(_saup, _stYmd, _edYmd, _orgb, _vatgb, _custCd, _jpcd);
                // The early return still passes through finally, so layout resumes and the wait
                // cursor is reset.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return;
                }

                decimal grandTotQty = 0, grandAmt = 0, grandVat = 0, grandHap = 0;
                foreach (var r in rows)
                {
                    decimal totqty    = r.totqty_120    ?? 0;
                    decimal hap       = r.hap_120       ?? 0;
                    // A missing or zero pack count becomes 1 so the division below cannot fail.
                    // Every unit then counts as a box and no loose pieces remain.
                    decimal cnt       = r.cnt_020       ?? 1; if (cnt == 0) cnt = 1;
                    // Splits the total into whole boxes and loose pieces. With totqty 25 and cnt
                    // 12, boxQty is 2 and pcsQty is 25 − 24 = 1.
                    decimal boxQty    = Math.Floor(totqty / cnt);
                    decimal pcsQty    = totqty - boxQty * cnt;
                    // Rounds to whole units. With hap 10000 and totqty 3, avgPrice is 3333. With
                    // zero quantity the full amount is shown as the price.
                    decimal avgPrice  = totqty != 0 ? Math.Round(hap / totqty, 0) : hap;
                    string  gubunRaw  = (r.gubun_120    ?? "").Trim();
                    // A blank type or the plain sales type shows as an empty cell, so only other
                    // types are labelled.
                    string  gubunDisp = (string.IsNullOrEmpty(gubunRaw) || gubunRaw == "매출") ? "" : gubunRaw;

                    // Values follow the twelve grid columns in order. Zero box or piece counts
                    // become null, and FmtN shows both null and zero as blank.
                    dgv.Rows.Add(
                        (r.jpcd_120 ?? "").Trim(),
                        (r.jpnm_020  ?? "").Trim(),
                        (r.unit_020  ?? "").Trim(),
                        (r.danwi_020 ?? "").Trim(),
                        FmtN(boxQty == 0 ? null : boxQty),
                        FmtN(pcsQty == 0 ? null : pcsQty),
                        FmtN(totqty),
                        FmtN(avgPrice),
                        FmtN(r.amt_120),
                        FmtN(r.vat_120),
                        FmtN(r.hap_120),
                        gubunDisp);

                    grandTotQty += totqty;
                    grandAmt    += r.amt_120 ?? 0;
                    grandVat    += r.vat_120 ?? 0;
                    grandHap    += hap;

                    // 합계 패널 — 구분별 과세/면세 분리.
                    decimal hapms_row = r.hapms_120 ?? 0;
                    _sum?.Add(r.gubun_120, "면세", hapms_row);
                    _sum?.Add(r.gubun_120, "과세", hap - hapms_row);
                }

                // The quantity and price columns stay blank in the total row. Its first column is
                // empty, which is what makes dgv_CellDoubleClick ignore it.
                int sumIdx = dgv.Rows.Add("", "", "", "", "", "", "", "", FmtN(grandAmt), FmtN(grandVat), FmtN(grandHap), "합계");
                var sr = dgv.Rows[sumIdx].DefaultCellStyle;
                sr.BackColor = Color.FromArgb(255, 245, 220);
                sr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
                sr.ForeColor = Color.Black;

                _sum?.Show();
                // Subtracts 1 to leave out the total row. Because rows are grouped by type too, a
                // product with several types is counted once per type.
                lblStatus.Text = "  조회 완료 — 상품 " + (dgv.Rows.Count - 1).ToString("#,##0") + "품목";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE008.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns one row per product and type, with quantity, supply, VAT and total summed over
        /// the period. The result is ordered by product name.
        /// </summary>
        private static List<SaleProductSummaryRow> QueryRows(
            string saup, string stYmd, string edYmd,
            string orgb, string vatgb, string custCd, string jpcd)
        {
            // The join to CAR030 keeps only sale lines whose customer exists for the same business
            // code. hapms_120 sums the totals of lines whose tax type is the tax-free value.
            string sql =
                "SELECT t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, " +
                "       SUM(t.totqty_120) AS totqty_120, SUM(t.amt_120) AS amt_120, " +
                "       SUM(t.vat_120) AS vat_120, SUM(t.hap_120) AS hap_120, t.gubun_120, " +
                "       SUM(CASE WHEN t.vatgb_120 = '면세' THEN t.hap_120 ELSE 0 END) AS hapms_120 " +
                "  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
                "  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 " +
                " WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ";
            // Each optional filter is appended only for non-empty input, so a blank combo or code
            // means all values for that field.
            if (orgb.Length  > 0) sql += " AND j.orgb_020 = @OG ";
            if (vatgb.Length > 0) sql += " AND t.vatgb_120 = @VG ";
            if (custCd.Length > 0) sql += " AND t.custcd_120 = @C ";
            if (jpcd.Length  > 0) sql += " AND t.jpcd_120 = @J ";
            // The type column is part of the grouping, so one product can produce several rows.
            sql += " GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020, t.gubun_120 ";
            sql += " ORDER BY j.jpnm_020 ASC";
            using var cn = DbHelper.GetMainConnection();
            // All seven parameters are always supplied, whether or not their conditions were
            // appended.
            return cn.Query<SaleProductSummaryRow>(sql,
                new { S = saup, ST = stYmd, ED = edYmd, OG = orgb, VG = vatgb, C = custCd, J = jpcd }).ToList();
        }

        /// <summary>
        /// Zero and null both format as blank. Other values get thousands separators and at most
        /// two decimals, so 1234.5 shows as "1,234.5".
        /// </summary>
        private static string FmtN(decimal? v) => (!v.HasValue || v.Value == 0) ? "" : v.Value.ToString("#,##0.##");
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        /// <summary>
        /// Builds the period text for print and Excel headers from the text boxes as they are now,
        /// padded the same way as in ProSearch.
        /// </summary>
        private string BuildPeriodStr()
        {
            string s = txtStYY.Text.Trim() + "-" + txtStMM.Text.Trim().PadLeft(2, '0') + "-" + txtStDD.Text.Trim().PadLeft(2, '0');
            string e = txtEdYY.Text.Trim() + "-" + txtEdMM.Text.Trim().PadLeft(2, '0') + "-" + txtEdDD.Text.Trim().PadLeft(2, '0');
            return s + " ~ " + e;
        }

        /// <summary>
        /// Lists only the filters that are set, separated by three spaces. The customer's code is
        /// shown in parentheses only when a lookup has filled it. The product appears by name only,
        /// and with no filters the result is an empty string.
        /// </summary>
        private string BuildOptStr()
        {
            var parts = new List<string>();
            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            if (custNm.Length > 0) parts.Add(custCd.Length > 0 ? "매출처 : " + custNm + " (" + custCd + ")" : "매출처 : " + custNm);
            string jpNm = (txtJpNm.Text ?? "").Trim();
            if (jpNm.Length > 0) parts.Add("상품 : " + jpNm);
            string orgb = (cboOrGb.Text ?? "").Trim();
            if (orgb.Length > 0) parts.Add("주문:" + orgb);
            string vatgb = (cboVatGb.Text ?? "").Trim();
            if (vatgb.Length > 0) parts.Add("세:" + vatgb);
            return string.Join("   ", parts);
        }

        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with RowIndex −1 and are ignored.
            if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
            string jpCd  = dgv.Rows[e.RowIndex].Cells[0].Value?.ToString().Trim() ?? "";
            string jpNm  = dgv.Rows[e.RowIndex].Cells[1].Value?.ToString().Trim() ?? "";
            // The total row and any row without a product code stop here.
            if (jpCd.Length == 0) return;
            // The period is taken from the boxes now, which may differ from the period of the last
            // search.
            string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Works only when this form is an MDI child of frmMain.
            if (!(MdiParent is frmMain mdi)) return;
            frmCARSALE007 child = null;
            mdi.OpenMenuForm(LedgerProgId, LedgerProgNm);
            // After asking the parent to open the ledger menu form, this looks first for a ledger
            // child whose Tag matches the ledger id, ignoring case.
            foreach (Form f in mdi.MdiChildren)
                if (f is frmCARSALE007 lf1 && (f.Tag ?? "").ToString().Trim().Equals(LedgerProgId, StringComparison.OrdinalIgnoreCase)) { child = lf1; break; }
            // Falls back to any open ledger child.
            if (child == null) { foreach (Form f in mdi.MdiChildren) if (f is frmCARSALE007 lf2) { child = lf2; break; } }
            // Creates a ledger form only when none exists, tagging it with the ledger id so the
            // Tag lookup above finds it next time.
            if (child == null) { child = new frmCARSALE007(); child.MdiParent = mdi; child.Tag = LedgerProgId; GridStyleHelper.ApplyToForm(child); child.Show(); }
            // The two empty arguments are passed as is, so no other filters from this form carry
            // over to the ledger.
            child.PreloadAndSearch(jpCd, jpNm, stYmd, edYmd, "", "");
            child.Activate();
        }

        private const string LedgerProgId = "FRMCARSALE007";
        private const string LedgerProgNm = "단품매출원장";

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Uses the same arguments as the F9 shortcut, so the printout reflects the current grid
        /// and the current filter text.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            GridReportHelper.PrintSale008Report(this, dgv, null, "매출상품집계", BuildPeriodStr(), BuildOptStr(), false);
        }
        private void btnExcel_Click(object sender, EventArgs e)
        {
            GridReportHelper.ExcelExportSale008(this, dgv, null, "매출상품집계", BuildPeriodStr(), BuildOptStr(), false);
        }
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Enter moves focus along seq and selects the next box's text. Enter in either code box
        /// also runs a search: from the customer code, focus then moves to the product name, and
        /// from the product code, which is last, only the search runs.
        /// </summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TextBox[] seq = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
            for (int i = 0; i < seq.Length; i++)
            {
                if (sender == seq[i])
                {
                    if (sender == txtJpCd || sender == txtCustCd) ProSearch();
                    if (i + 1 < seq.Length) { seq[i + 1].Focus(); seq[i + 1].SelectAll(); }
                    return;
                }
            }
        }
        /// <summary>
        /// Selection is deferred with BeginInvoke so it happens after focus handling finishes;
        /// selecting inside Enter can be undone when focus came from a mouse click.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e) { if (sender is TextBox tb) BeginInvoke((Action)(() => tb.SelectAll())); }

        private void SaveSettings()
        {
            // Bounds are stored as DWORD values. Registry errors are swallowed, so a failed save
            // never interrupts resizing or closing.
            try { using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (key == null) return; key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord); key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord); }
            catch { }
        }
        private void RestoreSettings()
        {
            // Does nothing when no key has been saved yet. Missing values fall back to 1500×800 at
            // (60, 60), and the size is never set below MinimumSize.
            try { using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (key == null) return; int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500)); int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)); int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)); int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60)); SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height)); }
            catch { }
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox(); txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            cboOrGb = new ComboBox(); cboVatGb = new ComboBox();
            txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
            txtJpNm = new TextBox(); txtJpCd = new TextBox(); btnPickJp = new Button();
            dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // The Tag holds the upper-case program id, the same form the ledger lookup in
            // dgv_CellDoubleClick compares against.
            Text = "매출상품집계"; Tag = "FRMCARSALE008";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1400, 700);
            KeyPreview = true;
            Size = new Size(1500, 800);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)",   Color.FromArgb(0,100,180));
            SetTsBtn(btnPrint,  "인쇄(F9)",   Color.FromArgb(80,90,120));
            SetTsBtn(btnExcel,  "엑셀(F10)",  Color.FromArgb(0,130,80));
            SetTsBtn(btnPrintSetup, "설정(F12)",   Color.FromArgb(80,90,120));
            SetTsBtn(btnClose,  "종료(ESC)",  Color.FromArgb(180,60,60));
            // The separators split the buttons into three groups: search, output, and close.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // ── 검색 영역 ──
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            const int wEdit = 200;
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 0, 49, 71, txtCustNm, txtCustCd, btnPickCust, wEdit, 60, false);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71, txtJpNm, txtJpCd, btnPickJp, wEdit, 60, false);

            // 주문구분 / 과세 콤보 — 매출기간 행 오른쪽에 이어 배치.
            const int xRow3 = 328;
            cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", xRow3, 1, 23, cboOrGb, 134);

            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", xRow3 + 134, 1, 23, cboVatGb, 70);

            // Placed just right of the tax combo: 328 + 134 + 70 = 532.
            _sum = SaleSumPanel.Place(pnlSearch, xRow3 + 134 + 70, 1, 23, w: 115).Accent();

            pnlSearch.Height = 96;

            // ── 그리드 ──
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // Column order matters. ProSearch adds values by position, and dgv_CellDoubleClick
            // reads the code from cell 0 and the name from cell 1.
            dgv.Columns.Add(NewCol("품번",   70,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",  240,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",   80,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위",   50,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수", 55,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 55,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 65,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("평균단가", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세",  90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",   110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분",    55, ContentAlignment.MiddleCenter));

            // 단위 컬럼 숨김
            ApplyQtyGroupHeader(dgv);
            dgv.Columns[3].Visible = false;
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic sort mode stops header clicks from sorting, so the total row stays
            // last.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 이벤트 ──
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            // The date and code boxes share one Enter handler. The two name boxes get their own
            // KeyDown handlers, which run the lookups instead.
            foreach (TextBox tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustCd, txtJpCd })
            { tb.KeyDown += ymd_KeyDown; tb.Enter += txt_Enter; }
            txtCustNm.KeyDown    += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter      += txt_Enter;
            btnPickCust.Click    += btnPickCust_Click;
            txtJpNm.KeyDown      += txtJpNm_KeyDown;
            txtJpNm.TextChanged  += txtJpNm_TextChanged;
            txtJpNm.Enter        += txt_Enter;
            btnPickJp.Click      += btnPickJp_Click;
            dgv.CellDoubleClick  += dgv_CellDoubleClick;

            // ── 컨트롤 추가 ──
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The grid is read-only, allows a single full-row selection, and has no row headers or
        /// user-added rows.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 28;
            g.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            g.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            g.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            g.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        // 컬럼 헤더 두 줄 그룹 — 수량·단가 컬럼에 그룹 헤더 자동 적용.
        // 헤더 텍스트로 인덱스를 찾아 서브 컬럼이 인접할 때만 그룹 등록.
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both indices were found and column l is displayed immediately after
            // column a.
            bool Adj(int a, int l) => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                // Each index stays −1 when its header text is absent.
                int iBox = -1, iPcs = -1, iTot = -1, iBx = -1, iPc = -1;
                foreach (DataGridViewColumn c in g.Columns)
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBox = c.Index; break; case "낱개수": iPcs = c.Index; break; case "총수량": iTot = c.Index; break;
                        case "박스가": iBx = c.Index; break; case "낱개가": iPc = c.Index; break;
                    }
                var specs = new List<(string title, int[] cols)>();
                var subs  = new Dictionary<int, string>();
                // With this grid's headers, the box, piece and total quantity columns are
                // adjacent, so one three-column quantity group is built. The box-price and
                // piece-price headers do not exist here, so no price group is built.
                if (Adj(iBox, iPcs))
                {
                    subs[iBox] = "박스"; subs[iPcs] = "낱개";
                    if (Adj(iPcs, iTot)) { specs.Add(("수량", new[] { iBox, iPcs, iTot })); subs[iTot] = "총수량"; }
                    else            { specs.Add(("수량", new[] { iBox, iPcs })); }
                }
                if (Adj(iBx, iPc))
                {
                    specs.Add(("단가", new[] { iBx, iPc }));
                    subs[iBx] = "박스"; subs[iPc] = "낱개";
                }
                // Nothing is attached when no group qualifies. Any failure is only logged, leaving
                // plain one-line headers.
                if (specs.Count > 0) GridGroupHeader.Attach(g, specs, subs);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE008.ApplyQtyGroupHeader", ex); }
        }

        /// <summary>
        /// Only centre and right alignment are mapped. Any other ContentAlignment falls back to
        /// middle-left.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment da = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: da = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black } };
        }
        /// <summary>
        /// Fixes every toolbar button at 110×36 with white bold text on the given colour.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36); btn.Font = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor = Color.White; btn.BackColor = bg; btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
    }
}
