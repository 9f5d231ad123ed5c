/*
 * Lists CAR260 ledger rows joined with WJ020 product data for one business code over a date range,
 * in a grid with per-customer subtotals and a grand total. Load restores window bounds from the
 * registry, fills the VAT and top category combos, sets both dates to today, loads customer names
 * for that range, then hides toolbar buttons by permission bits. The first two category combos
 * each reload the next, and _loadingCbo stops the customer combo refill from starting a search.
 * ProSearch collects the filters and QueryLedger runs one parameterized Dapper query. Quote
 * options read after Shown hide columns and set grouped headers.
 */
using System.Text;
using System.Runtime.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// Each control is held behind a property whose setter removes the handler from the old
    /// instance and adds it to the new one. Assigning controls in InitializeComponent_Impl is
    /// therefore what wires the button clicks, the date-box KeyDown events and the category
    /// cascade. The exception is cboCust, whose handler is attached directly.
    /// </summary>
    [DesignerGenerated()]
    public class frmCAR2102Q : Form
    {
        /// <summary>
        /// These static fonts are built once and shared by every instance of the form; AddLbl,
        /// AddHdr, StyleNum, StyleCbo and the tilde label use them.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        /// <summary>
        /// The subkey lives under HKEY_CURRENT_USER. SaveSettings writes the form's left, top,
        /// width and height there as DWORDs, and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR2102Q";

        /// <summary>본 화면 권한 코드</summary>
        private const string PERM_ID = "frmCAR2102";

        /// <summary>화면·출력 타이틀 문구</summary>
        private const string RPT_TITLE = "견적원장(차량)";

        /// <summary>
        /// This stays false until Shown fires. Resize events raised while the form is built and
        /// positioned (the Size assignment and the SetBounds in RestoreSettings) therefore never
        /// reach the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// RefreshCustList sets this while it refills cboCust, and all three combo handlers check
        /// it. Without it, clearing and reselecting customers would run ProSearch on every refill.
        /// </summary>
        private bool _loadingCbo;
        /// <summary>
        /// This is the first item of both cboVat and cboCust. ProSearch turns it into an empty
        /// customer filter. As a VAT value it matches neither branch in QueryLedger, so it adds no
        /// VAT clause.
        /// </summary>
        private const string CUST_ALL = "전체";
        /// <summary>
        /// InitializeComponent has an empty body, so every control is created by
        /// InitializeComponent_Impl. Those controls must exist before the form-level events below
        /// can touch them.
        /// </summary>
        public frmCAR2102Q()
        {
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            Load += new EventHandler(Form_Load);
            Shown += new EventHandler(Form_Shown);
            FormClosed += new FormClosedEventHandler(Form_FormClosed);
            Resize += new EventHandler(Form_Resize);
        }

        /// <summary>
        /// The order matters. Bounds are restored first. LoadCombos must run before InitDefaults,
        /// because InitDefaults refreshes cboCust, and that needs the date boxes filled.
        /// Permissions are applied last, to buttons that already exist.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDefaults();
            ApplyPerm();
        }

        // ――――― 유틸 ―――――

        private static string CarSaup => (AppGlobals.CarSaupCD ?? "").Trim();

        /// <summary>화면-권한 (권한 키가 없으면 전부 허용)</summary>
        private void ApplyPerm()
        {
            // An empty key leaves all buttons visible. Otherwise bit 1 governs search, bit 5 both
            // print and printer settings, and bit 6 Excel export, each tested through
            // CarFormHelper.HasBit.
            string key = CarFormHelper.GetUseKey(PERM_ID);
            if (string.IsNullOrEmpty(key)) return;
            btnSearch.Visible = CarFormHelper.HasBit(key, 1);
            btnPrint.Visible = CarFormHelper.HasBit(key, 5);
            btnSettings.Visible = CarFormHelper.HasBit(key, 5);
            btnExcel.Visible = CarFormHelper.HasBit(key, 6);
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Setting the flag here turns on SaveSettings in Form_Resize from now on.
            _formShown = true;
            // BeginInvoke posts ApplyQuoteOption to the message queue, so it runs after this
            // handler returns, once the grid has been shown and its columns exist on screen.
            BeginInvoke(new System.Action(ApplyQuoteOption));
            txtSTYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window does not report its normal position and size, so those values are
            // not saved.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The key passed here is the same text set as the form's Tag in
            // InitializeComponent_Impl.
            if (MdiParent is frmMain f) f.RemoveMenuTab("FRMCAR2102");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Each size change after Shown writes the bounds at once. That keeps the registry
            // current even when the form is maximized or restored and never closed normally.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees these keys whichever control has focus. Returning true consumes
            // them, so Escape closes the form and F6 searches from anywhere.
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6) { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            // One DateTime.Now value feeds all six boxes, so start and end hold the same day, and
            // the first search covers today only.
            DateTime now = DateTime.Now;
            txtSTYY.Text = now.ToString("yyyy");
            txtSTMM.Text = now.ToString("MM");
            txtSTDD.Text = now.ToString("dd");
            txtEDYY.Text = now.ToString("yyyy");
            txtEDMM.Text = now.ToString("MM");
            txtEDDD.Text = now.ToString("dd");
            RefreshCustList();
        }

        private void LoadCombos()
        {
            cboVat.Items.Clear();
            // The VAT combo reuses CUST_ALL as its no-filter entry. The other two texts are the
            // ones QueryLedger compares against.
            cboVat.Items.AddRange(new object[] { CUST_ALL, "과세", "면세" });
            cboVat.SelectedIndex = 0;

            // Each category combo starts with a blank entry. CodeOf returns "" for it, and
            // QueryLedger then drops that category filter.
            cboDS.Items.Clear(); cboDS.Items.Add("");
            cboJS.Items.Clear(); cboJS.Items.Add("");
            cboSS.Items.Clear(); cboSS.Items.Add("");

            try
            {
                // Any database error is only logged, which leaves cboDS holding just the blank
                // entry.
                using var cn = DbHelper.GetMainConnection();
                const string sql = "SELECT code_021, name_021 FROM WJ021 WHERE saup_021=@S ORDER BY name_021 ASC";
                // Items are stored as code, space, name. CodeOf later recovers the code as the
                // text before the first space.
                foreach (var r in cn.Query<(string code, string name)>(sql, new { S = AppGlobals.SaupCd }))
                    cboDS.Items.Add((r.code + " " + r.name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2102Q.LoadCombos", ex); }

            // Moving cboDS from -1 to 0 raises cboDS_SelectedIndexChanged. With a blank code, that
            // resets cboJS, whose own change in turn resets cboSS. The two following lines then
            // reselect index 0, which is already current.
            cboDS.SelectedIndex = 0;
            cboJS.SelectedIndex = 0;
            cboSS.SelectedIndex = 0;
        }

        /// <summary>
        /// Reloads the middle categories for the chosen top category, filtered by AppGlobals.SaupCd
        /// and sort_022. Selecting index 0 at the end cascades on into cboJS_SelectedIndexChanged.
        /// </summary>
        private void cboDS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            string ds = CodeOf(cboDS);
            cboJS.Items.Clear(); cboJS.Items.Add("");
            // A blank top category leaves only the blank middle entry, so the sub-category below
            // also ends up blank.
            if (ds.Length > 0)
            {
                try
                {
                    using var cn = DbHelper.GetMainConnection();
                    const string sql = "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@S AND sort_022=@DS ORDER BY name_022 ASC";
                    foreach (var r in cn.Query<(string code, string name)>(sql, new { S = AppGlobals.SaupCd, DS = ds }))
                        cboJS.Items.Add((r.code + " " + r.name).Trim());
                }
                catch (Exception ex) { ErrorLogger.Log("frmCAR2102Q.cboDS", ex); }
            }
            cboJS.SelectedIndex = 0;
        }

        /// <summary>
        /// The third combo is filled only when both the top and middle codes are set. Its rows come
        /// from WJ023, matched by sort1_023 and sort2_023.
        /// </summary>
        private void cboJS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            string ds = CodeOf(cboDS);
            string js = CodeOf(cboJS);
            cboSS.Items.Clear(); cboSS.Items.Add("");
            if (ds.Length > 0 && js.Length > 0)
            {
                try
                {
                    using var cn = DbHelper.GetMainConnection();
                    const string sql = "SELECT code_023, name_023 FROM WJ023 WHERE sort1_023=@DS AND sort2_023=@JS ORDER BY name_023 ASC";
                    foreach (var r in cn.Query<(string code, string name)>(sql, new { DS = ds, JS = js }))
                        cboSS.Items.Add((r.code + " " + r.name).Trim());
                }
                catch (Exception ex) { ErrorLogger.Log("frmCAR2102Q.cboJS", ex); }
            }
            // cboSS has no SelectedIndexChanged handler, so the cascade stops here.
            cboSS.SelectedIndex = 0;
        }

        /// <summary>조회기간 내 CAR260 거래처(상호) 콤보 갱신</summary>
        private void RefreshCustList()
        {
            // Setting the flag first matters: the Clear and the index changes below raise
            // SelectedIndexChanged, which would otherwise run ProSearch partway through the
            // refill.
            _loadingCbo = true;
            // The previous text is kept so the same customer stays selected when the date range
            // changes and the name is still in the new list.
            string prev = cboCust.Text ?? "";
            cboCust.Items.Clear();
            cboCust.Items.Add(CUST_ALL);
            try
            {
                using var cn = DbHelper.GetMainConnection();
                const string sql =
                    "SELECT DISTINCT sangho_260 FROM CAR260 WHERE saup_260=@S " +
                    "AND ymd_260 BETWEEN @ST AND @ED AND sangho_260 IS NOT NULL ORDER BY sangho_260";
                // The range uses the current StYmd/EdYmd strings and filters by CarSaup, not
                // AppGlobals.SaupCd as the category queries do. Names are trimmed, and blank ones
                // are skipped.
                foreach (var nm in cn.Query<string>(sql, new { S = CarSaup, ST = StYmd(), ED = EdYmd() }))
                {
                    string t = SS(nm);
                    if (t.Length > 0) cboCust.Items.Add(t);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2102Q.RefreshCustList", ex); }
            // Index 0 (CUST_ALL) is selected first. The previous customer is then restored only if
            // it appears again in the new list.
            cboCust.SelectedIndex = 0;
            if (prev.Length > 0 && cboCust.Items.Contains(prev)) cboCust.Text = prev;
            // Failures inside the try are caught and logged, so the flag is still cleared here
            // after a database error.
            _loadingCbo = false;
        }

        /// <summary>
        /// Picking a customer by hand searches at once. Programmatic refills are filtered out by
        /// _loadingCbo.
        /// </summary>
        private void cboCust_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            ProSearch();
        }

        /// <summary>
        /// Enter moves focus along the six date boxes in order. From the last box, or from any
        /// sender not in the chain, it refreshes the customer list for the new range and moves to
        /// cboDS.
        /// </summary>
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Suppressing the key press keeps the Enter character from reaching the text box.
            e.SuppressKeyPress = true;
            TextBox[] chain = new[] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD };
            int i = System.Array.IndexOf(chain, sender);
            // For example, Enter in txtSTDD (index 2) focuses txtEDYY and selects its text, so
            // typing replaces the old year.
            if (i >= 0 && i < chain.Length - 1) { chain[i + 1].Focus(); chain[i + 1].SelectAll(); }
            else
            {
                // Customer names are reloaded only here and in InitDefaults. Changing a date by
                // mouse alone leaves cboCust showing names from the old range.
                RefreshCustList();
                cboDS.Focus();
            }
        }

        // ――――― 조회 ―――――

        private void ProSearch()
        {
            // Invalid dates stop the search before the grid is cleared. A start later than the end
            // is not rejected; the query then simply returns no rows.
            string dSt = StYmd(), dEd = EdYmd();
            // IsYmd8 demands a real calendar day in exactly eight digits, so a month of 13 or a
            // three-digit day fails here.
            if (!IsYmd8(dSt) || !IsYmd8(dEd))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }
            // A blank category combo yields "", and QueryLedger then leaves that filter out.
            string ds = CodeOf(cboDS), js = CodeOf(cboJS), ss = CodeOf(cboSS);
            string cust = SS(cboCust.Text);
            if (cust == CUST_ALL) cust = "";
            // The VAT text is passed as shown. Only the two specific texts change the query, while
            // CUST_ALL leaves VAT unfiltered.
            string vat = SS(cboVat.Text);

            Cursor = Cursors.WaitCursor;
            // Layout is suspended while rows are added one by one. The finally block resumes it
            // even when the query throws.
            dgv.SuspendLayout();
            try
            {
                dgv.Rows.Clear();
                // The s* sums (quantity, supply amount, VAT, total) reset at each customer change.
                // The g* sums run across all rows for the grand total.
                decimal sQ = 0, sA = 0, sV = 0, sH = 0;
                decimal gQ = 0, gA = 0, gV = 0, gH = 0;
                // lastCust starts null so no subtotal row is written before the first detail row.
                string? lastCust = null;
                int cnt = 0;

                // Rows arrive ordered by date, then customer code, so a break happens whenever two
                // consecutive rows differ in trimmed name. For example, names A, A, B, A give
                // three subtotals: after the two A rows, after B, and after the last A.
                foreach (var r in QueryLedger(dSt, dEd, cust, ds, js, ss, vat))
                {
                    string c = SS(r.sangho_260);
                    // The break is checked before the current row is added, so each subtotal
                    // covers only the rows above it.
                    if (lastCust != null && lastCust != c)
                    {
                        AddSumRow("소계", sQ, sA, sV, sH);
                        sQ = 0; sA = 0; sV = 0; sH = 0;
                    }

                    // Null quantities and amounts count as zero. Totals sum totqty_260, not box or
                    // piece counts.
                    decimal qty = r.totqty_260 ?? 0, amt = r.amt_260 ?? 0, vat2 = r.vat_260 ?? 0, hap = r.hap_260 ?? 0;
                    // These 18 values must match the column order built in
                    // InitializeComponent_Impl. Index 2 is the trimmed name that also drives the
                    // subtotal breaks.
                    dgv.Rows.Add(
                        SS(r.ymd), SS(r.custcd_260), c, SS(r.jpcd_260),
                        SS(r.jpnm_020), SS(r.unit_020), SS(r.danwi_260),
                        FmtQ(r.cnt_260), FmtQ(r.boxqty_260), FmtQ(r.eaqty_260), FmtQ(qty),
                        FmtN(r.slboxga_260 ?? 0), FmtN(r.sleaga_260 ?? 0),
                        FmtN(amt), FmtN(vat2), FmtN(hap),
                        SS(r.gubun_260), SS(r.vatgb_260));

                    sQ += qty; sA += amt; sV += vat2; sH += hap;
                    gQ += qty; gA += amt; gV += vat2; gH += hap;
                    lastCust = c;
                    cnt++;
                }

                // With no rows, no summary rows are written, so the grid stays empty and the print
                // and Excel buttons refuse to run.
                if (cnt > 0)
                {
                    AddSumRow("소계", sQ, sA, sV, sH);
                    AddSumRow("합계", gQ, gA, gV, gH);
                }

                // cnt counts detail rows only. For example, 1234 rows show as "1,234", and
                // subtotal rows are not included.
                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건  /  {dSt}~{dEd}";
                if (cnt == 0) MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                // An exception can arrive after some rows were added. Those rows stay in the grid,
                // but no total rows are written.
                ErrorLogger.Log("frmCAR2102Q.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The SQL text gains a clause only for each non-empty filter. All values go in as
        /// parameters, including those whose clause was left out.
        /// </summary>
        private static List<CarQuoteLedgerRow> QueryLedger(string dSt, string dEd, string cust, string ds, string js, string ss, string vat)
        {
            // Without a business code no query runs. ProSearch then sees zero rows and shows its
            // no-data message.
            if (CarSaup.Length == 0) return new List<CarQuoteLedgerRow>();

            var sb = new StringBuilder();
            // The 8-character yyyyMMdd key is reshaped into yyyy-MM-dd for display. The range
            // filter still compares the raw column.
            sb.Append("SELECT SUBSTRING(a.ymd_260,1,4)+'-'+SUBSTRING(a.ymd_260,5,2)+'-'+SUBSTRING(a.ymd_260,7,2) AS ymd, ");
            sb.Append("       a.custcd_260, a.sangho_260, a.jpcd_260, j.jpnm_020, j.unit_020, a.danwi_260, ");
            sb.Append("       a.cnt_260, a.boxqty_260, a.eaqty_260, a.totqty_260, a.slboxga_260, a.sleaga_260, ");
            sb.Append("       a.amt_260, a.vat_260, a.hap_260, a.gubun_260, a.vatgb_260 ");
            // The inner join drops ledger rows whose product code has no WJ020 row. The category
            // filters below act on that product row.
            sb.Append("  FROM CAR260 a INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_260 ");
            // Text comparison gives a correct date range only because both bounds and ymd_260 are
            // eight-digit, zero-padded yyyyMMdd strings.
            sb.Append(" WHERE a.saup_260 = @SP AND a.ymd_260 >= @ST AND a.ymd_260 <= @ED ");
            if (!string.IsNullOrEmpty(cust))
                sb.Append(" AND a.sangho_260 = @CUST ");
            if (!string.IsNullOrEmpty(ds))
                sb.Append(" AND j.sort1_020 = @DS ");
            if (!string.IsNullOrEmpty(js))
                sb.Append(" AND j.sort2_020 = @JS ");
            if (!string.IsNullOrEmpty(ss))
                sb.Append(" AND j.sort3_020 = @SS ");
            // "과세" keeps every row whose vatgb_260 is not "면세", and "면세" keeps only those that
            // are. In SQL a NULL vatgb_260 satisfies neither comparison, so such rows appear only
            // with the no-filter choice.
            if (vat == "과세") sb.Append(" AND a.vatgb_260 <> N'면세' ");
            else if (vat == "면세") sb.Append(" AND a.vatgb_260 = N'면세' ");
            // ProSearch relies on this order for its subtotal breaks. Adding junno_260 and seq_260
            // keeps rows within one date and customer in a stable order.
            sb.Append(" ORDER BY a.ymd_260, a.custcd_260, a.junno_260, a.seq_260 ASC");

            using var cn = DbHelper.GetMainConnection();
            // Dapper maps columns to CarQuoteLedgerRow properties by name, so the ymd alias and
            // every selected column must keep matching a property there.
            return cn.Query<CarQuoteLedgerRow>(sb.ToString(),
                new { SP = CarSaup, ST = dSt, ED = dEd, CUST = cust, DS = ds, JS = js, SS = ss })
                .ToList();
        }

        /// <summary>
        /// Property names match the selected column names for Dapper's by-name mapping. Every
        /// property is nullable, so NULL columns map without error and are zeroed or blanked in
        /// ProSearch.
        /// </summary>
        private class CarQuoteLedgerRow
        {
            public string? ymd { get; set; }
            public string? custcd_260 { get; set; }
            public string? sangho_260 { get; set; }
            public string? jpcd_260 { get; set; }
            public string? jpnm_020 { get; set; }
            public string? unit_020 { get; set; }
            public string? danwi_260 { get; set; }
            public decimal? cnt_260 { get; set; }
            public decimal? boxqty_260 { get; set; }
            public decimal? eaqty_260 { get; set; }
            public decimal? totqty_260 { get; set; }
            public decimal? slboxga_260 { get; set; }
            public decimal? sleaga_260 { get; set; }
            public decimal? amt_260 { get; set; }
            public decimal? vat_260 { get; set; }
            public decimal? hap_260 { get; set; }
            public string? gubun_260 { get; set; }
            public string? vatgb_260 { get; set; }
        }

        /// <summary>
        /// The label goes in column 6 and the quantity in column 10 (the total-quantity column).
        /// The amounts go in columns 13 to 15, and FmtQ/FmtN leave zero sums blank.
        /// </summary>
        private void AddSumRow(string label, decimal qty, decimal amt, decimal vat, decimal hap)
        {
            int idx = dgv.Rows.Add(
                "", "", "", "", "", "", label, "", "", "", FmtQ(qty), "", "",
                FmtN(amt), FmtN(vat), FmtN(hap), "", "");
            // The grand-total shade is chosen purely by comparing the label text with "합계".
            bool grand = label == "합계";
            var st = dgv.Rows[idx].DefaultCellStyle;
            st.BackColor = grand ? Color.FromArgb(220, 226, 240) : Color.FromArgb(236, 240, 248);
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        /// <summary>
        /// The quantity rule character defaults to '2' and the amount flag to true when the
        /// settings are absent. Columns are matched by header text, so renaming a header in
        /// InitializeComponent_Impl takes it out of this logic.
        /// </summary>
        private void ApplyQuoteOption()
        {
            try
            {
                char qr = AppSetting.QtyRuleOf("QTY_QUOTE", '2');
                bool showAmt = AppSetting.YnOf("AMT_QUOTE", true);
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    if (h == "박스수") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseBoxQty(qr));
                    else if (h == "총수량") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseTotQty(qr));
                    else if (h == "박스가") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseBoxGa(qr));
                    else if (h == "공급가" || h == "부가세") GridColumnChooser.SetSystemHidden(c, !showAmt);
                }
                // The group header is rebuilt with the same rule that chose which columns to show.
                ApplyGridGroupHeader(qr);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2102Q.ApplyQuoteOption", ex); }
        }

        /// <summary>
        /// Locates the quantity and unit-price columns by header text, then builds two-level
        /// headers. Each span is a top label over several columns, and each band is the lower label
        /// for a single column.
        /// </summary>
        private void ApplyGridGroupHeader(char rule)
        {
            try
            {
                // -1 marks a header that was not found. Any missing column required by a rule
                // drops that rule's header.
                int iBox = -1, iEa = -1, iTot = -1, iBoxGa = -1, iEaGa = -1;
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBox = c.Index; break;
                        case "낱개수": iEa = c.Index; break;
                        case "총수량": iTot = c.Index; break;
                        case "박스가": iBoxGa = c.Index; break;
                        case "낱개가": iEaGa = c.Index; break;
                    }
                }

                var spans = new List<(string Label, int[] Cols)>();
                var bands = new Dictionary<int, string>();
                // With the grid as built, rule '2' spans "수량" over columns 8 and 9 and "단가" over
                // columns 11 and 12. The price span is added only when both price columns exist.
                if (rule == '2' && iBox >= 0 && iEa >= 0)
                {
                    spans.Add(("수량", new[] { iBox, iEa }));
                    bands[iBox] = "박스";
                    bands[iEa] = "낱개";
                    if (iBoxGa >= 0 && iEaGa >= 0)
                    {
                        spans.Add(("단가", new[] { iBoxGa, iEaGa }));
                        bands[iBoxGa] = "박스";
                        bands[iEaGa] = "낱개";
                    }
                }
                else if (rule == '3' && iBox >= 0 && iEa >= 0 && iTot >= 0)
                {
                    spans.Add(("수량", new[] { iBox, iEa, iTot }));
                    bands[iBox] = "박스";
                    bands[iEa] = "낱개";
                    bands[iTot] = "총수량";
                }

                // Any other rule, or a missing column, detaches the group header, so no stale
                // header is left from an earlier call.
                if (spans.Count > 0) GridGroupHeader.Attach(dgv, spans, bands);
                else GridGroupHeader.Detach(dgv);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2102Q.ApplyGridGroupHeader", ex); }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The row count includes subtotal and total rows, but those are added only alongside
            // detail rows.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            // The title is built from the date boxes as they read at click time.
            GridReportHelper.PrintGrid(this, dgv, $"{RPT_TITLE} {StYmd()}~{EdYmd()}", "", null, null, null, "", null, null);
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The export uses the same title pattern as printing.
            GridReportHelper.ExcelExport(this, dgv, $"{RPT_TITLE} {StYmd()}~{EdYmd()}", "", "");
        }

        private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Each part is trimmed and left-padded but never cut short. For example, month "3" and day
        /// "7" become "03" and "07", while a three-character month yields more than eight
        /// characters and fails IsYmd8.
        /// </summary>
        private string StYmd() => txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0');
        private string EdYmd() => txtEDYY.Text.Trim().PadLeft(4, '0') + txtEDMM.Text.Trim().PadLeft(2, '0') + txtEDDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Returns the leading code of a "code name" item, such as "A01" from "A01 Name". Text
        /// without a space is returned whole, and blank text returns "".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int i = t.IndexOf(' ');
            return (i > 0 ? t.Substring(0, i) : t).Trim();
        }

        /// <summary>
        /// Turns null into "" and trims, so string comparisons in this form never see null or edge
        /// spaces.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();
        /// <summary>
        /// Exact parsing with the invariant culture accepts only eight digits forming a real
        /// calendar day.
        /// </summary>
        private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Zero shows as an empty cell. Other values get thousands separators and up to two
        /// decimals, so 1234.5 shows as "1,234.5".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Works like FmtN but also accepts null, which shows blank like zero.
        /// </summary>
        private static string FmtQ(decimal? v) { decimal d = v ?? 0; return d == 0 ? "" : d.ToString("#,##0.##"); }

        // ――――― 창 위치·크기 저장 / 복원 ―――――

        private void SaveSettings()
        {
            // Any registry failure is swallowed, so a read-only or missing key never stops a
            // resize or close.
            try
            {
                using RegistryKey? rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // CreateSubKey opens the key, or creates it if absent, before the four values are
                // written.
                if (rk == null) return;
                rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Without the key, the 1300x700 size set in InitializeComponent_Impl stays. A missing
        /// value falls back to 30, 30, 1300 or 700.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey? rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                // Width and height are raised to at least MinimumSize (1100x560), so a stored
                // width of 900 restores as 1100. Position is used as stored.
                SetBounds(Conversions.ToInteger(rk.GetValue("FORM_LEFT", 30)), Conversions.ToInteger(rk.GetValue("FORM_TOP", 30)), Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1300)), MinimumSize.Width), Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
            }
            catch { }
        }

        // ――――― UI 구성 ―――――

        private void InitializeComponent_Impl()
        {
            // Assigning through the properties wires the event handlers: clicks for the five
            // buttons, KeyDown for the six date boxes, and SelectedIndexChanged for cboDS and
            // cboJS.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSTYY = new TextBox();
            txtSTMM = new TextBox();
            txtSTDD = new TextBox();
            txtEDYY = new TextBox();
            txtEDMM = new TextBox();
            txtEDDD = new TextBox();
            cboDS = new ComboBox();
            cboJS = new ComboBox();
            cboSS = new ComboBox();
            cboCust = new ComboBox();
            cboVat = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text = RPT_TITLE;
            // This Tag text is the same key passed to RemoveMenuTab when the form closes.
            Tag = "FRMCAR2102";
            BackColor = Color.FromArgb(240, 242, 248);
            // With scaling off, every hard-coded coordinate below stays in raw pixels on any DPI.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1100, 560);
            KeyPreview = true;
            // This size is the default that RestoreSettings keeps when no bounds were saved.
            Size = new Size(1300, 700);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The renderer's color table paints the toolbar background and border in the same
            // solid color as BackColor.
            tsMain.Renderer = new DarkRenderer();

            // Ic draws a letter on the fly. Excel and Close both use "X", told apart only by their
            // background colors.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
                new ToolStripSeparator(), btnSettings, btnClose});

            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // Header labels sit at y=1 with height 22 and inputs at y=23 with height 24, which
            // fits the 48-pixel panel. The date header spans both date groups, and the category
            // headers begin at x=334.
            AddHdr(pnlSearch, "견적기간", 2, 1, 332);
            StyleNum(txtSTYY, 2, 23, 48);
            StyleNum(txtSTMM, 50, 23, 34);
            StyleNum(txtSTDD, 84, 23, 34);
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(158, 23), Size = new Size(16, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleNum(txtEDYY, 180, 23, 48);
            StyleNum(txtEDMM, 228, 23, 34);
            StyleNum(txtEDDD, 262, 23, 34);

            AddHdr(pnlSearch, "대분류", 334, 1, 150);
            StyleCbo(cboDS, 334, 23, 150);
            AddHdr(pnlSearch, "중분류", 484, 1, 150);
            StyleCbo(cboJS, 484, 23, 150);
            AddHdr(pnlSearch, "소분류", 634, 1, 150);
            StyleCbo(cboSS, 634, 23, 150);
            AddHdr(pnlSearch, "견적처", 784, 1, 200);
            StyleCbo(cboCust, 784, 23, 200);
            // cboCust's property setter wires no handler, so its auto-search handler is attached
            // here.
            cboCust.SelectedIndexChanged += new EventHandler(cboCust_SelectedIndexChanged);

            AddHdr(pnlSearch, "과세", 984, 1, 80);
            StyleCbo(cboVat, 984, 23, 80);

            pnlSearch.Controls.AddRange(new Control[] {
                txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD,
                cboDS, cboJS, cboSS, cboCust, cboVat });

            // The row height of 23 goes into RowTemplate, so it applies to every row added later.
            ConfigGrid(dgv, 23);
            dgv.Dock = DockStyle.Fill;
            // This column order is the value order in ProSearch and AddSumRow. The header texts
            // are what ApplyQuoteOption and ApplyGridGroupHeader search for, so changing either
            // breaks those matches.
            dgv.Columns.Add(NewCol("일자", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 150, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번", 100, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 170, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스수", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 60, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Columns are not sortable, which keeps each subtotal row directly under the rows it
            // sums.
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The fill-docked grid is added first, so it is docked last and takes whatever space
            // the status bar, toolbar and search panel leave.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The label width is the measured text width plus 14 pixels of padding, at a fixed height
        /// of 20.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            Label l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Unlike AddLbl, the width here comes from the caller, so the header lines up with the
        /// input beneath it.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            Label l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            // DropDownList lets the user pick only listed items, so the combo text always keeps
            // the "code name" form CodeOf expects.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            // Setting ReadOnly on the grid, together with the per-column ReadOnly in
            // InitializeComponent_Impl, keeps users from editing report rows.
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Header visual styles must be off, or the custom header background and font colors
            // are ignored.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            DataGridViewCellStyle h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100);
            h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped. Any other ContentAlignment becomes
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment da = DataGridViewContentAlignment.MiddleLeft;
            switch (align) { case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break; case ContentAlignment.MiddleRight: da = DataGridViewContentAlignment.MiddleRight; break; }
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black };
            return col;
        }

        /// <summary>
        /// A fixed 96x32 size with AutoSize off gives every toolbar button the same width whatever
        /// its text.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image? icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(96, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// The 20x20 bitmap matches the toolbar's ImageScalingSize, so the icon is drawn unscaled.
        /// The bitmap is handed to the button, not disposed here.
        /// </summary>
        private static Image Ic(string letter)
        {
            Bitmap bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var fnt = new Font("굴림", 10f, FontStyle.Bold))
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, fnt, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        /// <summary>
        /// The base renderer draws with the supplied color table, so these overrides control how
        /// the toolbar is painted.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// Start, middle and end share one color, so the gradient shows as a flat fill with a
        /// border of the same color.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        private System.ComponentModel.IContainer? components;

        /// <summary>
        /// base.Dispose sits in finally, so it runs even if disposing components throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The body is empty. All controls come from InitializeComponent_Impl, called right after
        /// this in the constructor.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// null! marks these as assigned before use; InitializeComponent_Impl creates them during
        /// construction.
        /// </summary>
        private Panel pnlSearch = null!;
        private StatusStrip stBar = null!;
        private ToolStripStatusLabel lblStatus = null!;

        private ToolStrip? _tsMain;

        /// <summary>
        /// MethodImplOptions.Synchronized makes each accessor hold a lock on this form instance
        /// while it runs.
        /// </summary>
        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }

        private ToolStripButton? _btnSearch;

        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }

            // The old button's handler is removed before the new one is stored. Reassigning the
            // property therefore leaves exactly one subscription, on the current button only.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += btnSearch_Click;
                }
            }
        }

        private ToolStripButton? _btnPrint;

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }

            // The same swap keeps btnPrint_Click bound to whichever button the property currently
            // holds.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                {
                    _btnPrint.Click -= btnPrint_Click;
                }

                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += btnPrint_Click;
                }
            }
        }

        private ToolStripButton? _btnExcel;

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }

            // The same swap keeps btnExcel_Click bound to whichever button the property currently
            // holds.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                {
                    _btnExcel.Click -= btnExcel_Click;
                }

                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += btnExcel_Click;
                }
            }
        }

        private ToolStripButton? _btnSettings;

        private ToolStripButton btnSettings
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSettings;
            }

            // The same swap keeps btnSettings_Click bound to whichever button the property
            // currently holds.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSettings != null)
                {
                    _btnSettings.Click -= btnSettings_Click;
                }

                _btnSettings = value;
                if (_btnSettings != null)
                {
                    _btnSettings.Click += btnSettings_Click;
                }
            }
        }

        private ToolStripButton? _btnClose;

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            // The same swap keeps btnClose_Click bound to whichever button the property currently
            // holds.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                {
                    _btnClose.Click -= btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }

        private TextBox? _txtSTYY;

        private TextBox txtSTYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtSTYY;
            }

            // All six date boxes share date_KeyDown, which finds the sender's place in its focus
            // chain with Array.IndexOf.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTYY != null)
                {
                    _txtSTYY.KeyDown -= date_KeyDown;
                }

                _txtSTYY = value;
                if (_txtSTYY != null)
                {
                    _txtSTYY.KeyDown += date_KeyDown;
                }
            }
        }

        private TextBox? _txtSTMM;

        private TextBox txtSTMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtSTMM;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTMM != null)
                {
                    _txtSTMM.KeyDown -= date_KeyDown;
                }

                _txtSTMM = value;
                if (_txtSTMM != null)
                {
                    _txtSTMM.KeyDown += date_KeyDown;
                }
            }
        }

        private TextBox? _txtSTDD;

        private TextBox txtSTDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtSTDD;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTDD != null)
                {
                    _txtSTDD.KeyDown -= date_KeyDown;
                }

                _txtSTDD = value;
                if (_txtSTDD != null)
                {
                    _txtSTDD.KeyDown += date_KeyDown;
                }
            }
        }

        private TextBox? _txtEDYY;

        private TextBox txtEDYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtEDYY;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEDYY != null)
                {
                    _txtEDYY.KeyDown -= date_KeyDown;
                }

                _txtEDYY = value;
                if (_txtEDYY != null)
                {
                    _txtEDYY.KeyDown += date_KeyDown;
                }
            }
        }

        private TextBox? _txtEDMM;

        private TextBox txtEDMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtEDMM;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEDMM != null)
                {
                    _txtEDMM.KeyDown -= date_KeyDown;
                }

                _txtEDMM = value;
                if (_txtEDMM != null)
                {
                    _txtEDMM.KeyDown += date_KeyDown;
                }
            }
        }

        private TextBox? _txtEDDD;

        private TextBox txtEDDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtEDDD;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEDDD != null)
                {
                    _txtEDDD.KeyDown -= date_KeyDown;
                }

                _txtEDDD = value;
                if (_txtEDDD != null)
                {
                    _txtEDDD.KeyDown += date_KeyDown;
                }
            }
        }

        private ComboBox? _cboDS;

        private ComboBox cboDS
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboDS;
            }

            // This wiring is what makes a top-category change reload cboJS.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDS != null)
                {
                    _cboDS.SelectedIndexChanged -= cboDS_SelectedIndexChanged;
                }

                _cboDS = value;
                if (_cboDS != null)
                {
                    _cboDS.SelectedIndexChanged += cboDS_SelectedIndexChanged;
                }
            }
        }

        private ComboBox? _cboJS;

        private ComboBox cboJS
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboJS;
            }

            // This wiring is what makes a middle-category change reload cboSS.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboJS != null)
                {
                    _cboJS.SelectedIndexChanged -= cboJS_SelectedIndexChanged;
                }

                _cboJS = value;
                if (_cboJS != null)
                {
                    _cboJS.SelectedIndexChanged += cboJS_SelectedIndexChanged;
                }
            }
        }

        private ComboBox? _cboSS;

        private ComboBox cboSS
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSS;
            }

            // No handler is wired here, so changing the sub-category filters only the next search.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboSS = value;
            }
        }

        private ComboBox? _cboCust;

        private ComboBox cboCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboCust;
            }

            // This plain setter wires nothing. The search-on-select handler is added in
            // InitializeComponent_Impl instead.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboCust = value;
            }
        }

        private ComboBox? _cboVat;

        private ComboBox cboVat
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboVat;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboVat = value;
            }
        }

        private DataGridView? _dgv;

        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            // The grid's setter wires no events. Grid behavior comes from ConfigGrid, the columns
            // and ApplyQuoteOption.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _dgv = value;
            }
        }
    }
}
