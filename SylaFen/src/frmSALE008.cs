/*
 * Shows sales totalled per product over a date range, with optional filters for sales department,
 * delivery department, order type, VAT type, customer and product. The rows go into a grid with a
 * box/loose quantity split and a totals row, and amounts also go to a summary panel. The
 * constructor builds the layout and wires the handlers. Load restores the window bounds, applies
 * the user's scope, fills the filter combos from WJ010 and sets default dates. ProSearch builds a
 * LedgerQuery, lets Scope amend or cancel it, fetches rows from the API client or the local sales
 * service, and fills the grid. Double-clicking a row opens the single-product ledger for that
 * product and period. Protected virtual properties let subclasses switch the database, narrow
 * products, swap terminology and choose which ledger form opens.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
namespace SylaFen
{
    /// <summary>
    /// Subclasses change behaviour only by overriding the protected virtual properties. These are
    /// read at each call, so the combos filled at Load and every later search use whatever value
    /// they return at that moment.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSALE008 : Form
    {
        /// <summary>
        /// Set only in Form_Shown. Form_Resize checks it so that resizes during construction and
        /// the SetBounds in RestoreSettings do not write bounds back to the registry before the
        /// form is visible.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Placed first by InitializeComponent_Impl and replaced in ApplyScope when the customer is
        /// fixed. ProSearch uses null-conditional calls on it, so searching still works if
        /// placement returns null.
        /// </summary>
        private SaleSumPanel _sum;
        private IContainer components;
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
        private ComboBox cboBuseCd;
        private ComboBox cboCarCd;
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
        /// When true, OpenDb, DbProvider and DbSaup all switch together, so the combos, the product
        /// filter and the local query read the same source and business-site code.
        /// </summary>
        protected virtual bool UseBonsa => false;

        /// <summary>
        /// Passed to JepumSearchHelper.UseSort1 during product lookup and to FrnJepum.FilterRows
        /// after each search, so a non-null override narrows both the picker and the results.
        /// </summary>
        protected virtual string OnlySort1 => null;

        /// <summary>
        /// The caller owns the returned connection. LoadCombos disposes it with using, and
        /// ProSearch hands this method itself to FilterRows as a connection factory.
        /// </summary>
        protected SqlConnection OpenDb() => UseBonsa
            ? BonsaDb.Open()
            : DbHelper.GetMainConnection();

        protected IDbConnectionProvider DbProvider => UseBonsa ? BonsaDbConnectionProvider.Instance : WinFormsDbConnectionProvider.Instance;

        protected string DbSaup => UseBonsa ? BonsaDb.Saup : AppGlobals.SaupCd;

        /// <summary>
        /// When true, Rt passes the report title, period and option text through BuyerTerms.Tr, and
        /// the flag itself is forwarded to the print and Excel helpers.
        /// </summary>
        protected virtual bool BuyerView => false;

        string Rt(string s) => BuyerView ? BuyerTerms.Tr(s) : s;

        /// <summary>
        /// Built from the runtime type name, so each subclass keeps its own saved window bounds
        /// under HKCU.
        /// </summary>
        private string REG_ROOT { get { return @"SOFTWARE\QUATAFEN\SETTINGS\" + this.GetType().Name; } }

        /// <summary>
        /// Runs on Load after RestoreSettings and before LoadCombos. The customer inputs are always
        /// locked through Scope. When a customer is fixed, the search panel is rearranged: only the
        /// date condition stays, a wider sum panel goes at x 588, and the product picker moves onto
        /// the first row at x 328.
        /// </summary>
        protected virtual void ApplyScope()
        {
            Scope.LockCustInputs(txtCustNm, txtCustCd, btnPickCust);
            if (Scope.HasFixCust)
            {
                // 판매원장 체계 — 기간 아래, 매출처/상품 가로 한 줄(매출처 고정), 우측 금액 합계
                SaleReportHelper.KeepDateConditionOnly(pnlSearch, 328, -1, -1);
                // Replaces the panel created during construction, so ProSearch writes totals to
                // this wider panel.
                _sum = SaleSumPanel.PlaceExt(pnlSearch, 588, 1, 23, 100);
                SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 328, 1, 23,
                    txtJpNm, txtJpCd, btnPickJp, 200, 60);
                // The product inputs are shown again after the relayout. The name box takes Tab
                // focus while the code box is skipped, because codes are filled only by the
                // picker.
                txtJpNm.Visible = true;
                txtJpNm.TabStop = true;
                txtJpCd.Visible = true;
                txtJpCd.TabStop = false;
            }
        }

        /// <summary>
        /// Defaults to the current user's scope and is hidden from designer serialization. It can
        /// be replaced through an object initializer before the form loads, and ApplyScope reads it
        /// on Load.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        /// <summary>
        /// Maps the combo text "code name" back to the code. The blank entry maps to blank, which
        /// means no filter.
        /// </summary>
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl does all control creation. The
        /// form-level events are subscribed only after the controls exist.
        /// </summary>
        public frmSALE008()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += new System.EventHandler(Form_Load);
            Shown += new System.EventHandler(Form_Shown);
            FormClosed += new FormClosedEventHandler(Form_FormClosed);
            Resize += new System.EventHandler(Form_Resize);
        }

        /// <summary>
        /// Order matters here. Bounds are restored first, ApplyScope moves controls before the
        /// combos are filled, and InitDateInputs runs last so the default dates are always
        /// month-to-date.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyScope();
            LoadCombos();
            InitDateInputs();
        }

        /// <summary>
        /// With a fixed customer the customer inputs are locked, so focus starts at the start-year
        /// box. Otherwise it starts at the customer name.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            if (Scope.HasFixCust) txtStYY.Focus();
            else txtCustNm.Focus();
        }

        /// <summary>
        /// Bounds are not saved while minimized, which keeps the next restore from using the
        /// minimized size. The menu tab is removed only when the MDI parent is a frmMain.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        /// <summary>
        /// Saves after every resize once the form is shown, so the last size survives even without
        /// a normal close.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Runs before the focused control sees the key, so F6, F9, F10 and Esc work from any
        /// input. Returning true keeps the key from reaching that control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintSale008Report(this, dgv, null, Rt("매출상품집계"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale008(this, dgv, null, Rt("매출상품집계"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); return true;
                case Keys.Escape: this.Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Defaults to month-to-date. For example, if today is day 17, the start is day 01 of the
        /// same month and the end is day 17.
        /// </summary>
        private void InitDateInputs()
        {
            DateTime now = DateTime.Now;
            DateTime firstDay = new DateTime(now.Year, now.Month, 1);
            txtStYY.Text = firstDay.ToString("yyyy");
            txtStMM.Text = firstDay.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// Each of the three database combos starts with a blank entry meaning no filter. WJ010 is
        /// read three times for the same business site with gubun 'P', 'C' and 'O'. If the database
        /// fails, the error is logged and those combos keep only the blank entry, while the VAT
        /// combo is still filled and all four select index 0.
        /// </summary>
        private void LoadCombos()
        {
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");
            cboCarCd.Items.Clear();
            _carMap.Clear();
            cboCarCd.Items.Add("");
            _carMap.Add("", "");
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");
            try
            {
                using (SqlConnection conn = OpenDb())
                {
                    foreach (var row in conn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                        new { S = DbSaup }).AsList())
                    {
                        // Trim means a row with a null or empty name gives just the code. For
                        // example, code "A10" with a null name yields "A10", not "A10 ".
                        string item = (row.code_010 + " " + row.name_010).Trim();
                        cboBuseCd.Items.Add(item);
                        // Two rows with the same display text both appear in the combo, but the
                        // map keeps the first row's code and Add does not throw on the duplicate.
                        if (!_buseMap.ContainsKey(item)) _buseMap.Add(item, row.code_010);
                    }
                    foreach (var row in conn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                        new { S = DbSaup }).AsList())
                    {
                        string item = (row.code_010 + " " + row.name_010).Trim();
                        cboCarCd.Items.Add(item);
                        if (!_carMap.ContainsKey(item)) _carMap.Add(item, row.code_010);
                    }
                    // Only names are stored here. ProSearch sends the selected name itself as
                    // Orgb, so there is no map.
                    foreach (string name in conn.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010",
                        new { S = DbSaup }).AsList())
                        cboOrGb.Items.Add(name);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE008.LoadCombos", ex); }
            // These fixed choices are outside the try, so they are available even when the
            // database load failed.
            cboVatGb.Items.Clear();
            cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
            cboOrGb.SelectedIndex = 0;
            cboVatGb.SelectedIndex = 0;
        }

        /// <summary>
        /// Looks the text up in _buseMap first. For unmapped text it falls back to the part before
        /// the first space: "A10 North" gives "A10", and text without a space is returned whole.
        /// </summary>
        private string GetBuseCd()
        {
            string sel = (cboBuseCd.Text ?? "").Trim();
            if (sel.Length == 0) return "";
            string val;
            if (_buseMap.TryGetValue(sel, out val)) return val;
            int idx = sel.IndexOf(' ');
            return idx > 0 ? sel.Substring(0, idx) : sel;
        }

        /// <summary>
        /// Uses the same lookup and fallback as GetBuseCd, against _carMap.
        /// </summary>
        private string GetCarCd()
        {
            string sel = (cboCarCd.Text ?? "").Trim();
            if (sel.Length == 0) return "";
            string val;
            if (_carMap.TryGetValue(sel, out val)) return val;
            int idx = sel.IndexOf(' ');
            return idx > 0 ? sel.Substring(0, idx) : sel;
        }

        /// <summary>
        /// Enter and F1 both open the customer picker. SuppressKeyPress keeps the key from being
        /// typed into the box.
        /// </summary>
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the code, so a stale code is not used as a filter.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        /// <summary>
        /// Does nothing when the scope fixes the customer. Empty text only puts focus back on the
        /// name box.
        /// </summary>
        private void DoCustSearch()
        {
            // 범위 한정: 매출처 고정 — 검색 무력화
            if (Scope.HasFixCust) return;
            string sch = (txtCustNm.Text ?? "").Trim();
            if (sch.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                CustSearchResult r = CustSearchHelper.Search(sch, "매출처", "", this, null, Scope.Sacd);
                if (r == null) return;
                // The name must be set before the code. Setting the name fires
                // txtCustNm_TextChanged, which clears the code box, so assigning the code first
                // would lose it.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE008.DoCustSearch", ex); }
        }

        /// <summary>
        /// Same key handling as the customer name, but it opens the product picker.
        /// </summary>
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
        }

        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // Clears the code so an edited name is never sent with the previous product's code.
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e) { DoJepumSearch(); }

        /// <summary>
        /// With a fixed customer, an empty product clears the code and runs an unfiltered search.
        /// Otherwise empty text only refocuses the box. The picker is limited by OnlySort1 for the
        /// duration of the using block.
        /// </summary>
        private void DoJepumSearch()
        {
            string sch = (txtJpNm.Text ?? "").Trim();
            if (sch.Length == 0)
            {
                // 판매원장 체계 — 상품 비었으면 전체 조회
                if (Scope.HasFixCust)
                {
                    txtJpCd.Text = "";
                    ProSearch();
                    return;
                }
                txtJpNm.Focus();
                return;
            }

            try
            {
                JepumSearchResult r;
                using (JepumSearchHelper.UseSort1(OnlySort1))
                    r = JepumSearchHelper.Search(sch, "", "", "", "", "", this);
                if (r == null) return;
                // Name first, then code, for the same TextChanged reason as in DoCustSearch. In
                // fixed-customer mode the search runs as soon as a product is picked.
                txtJpNm.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
                if (Scope.HasFixCust) ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE008.DoJepumSearch", ex); }
        }

        private void ProSearch()
        {
            // The date parts are joined, month and day padded to two digits, and left-padded with
            // zeros to eight characters. The padding only guarantees length, not a valid date.
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // For example, a four-digit year with month "3" and day "5" becomes the year followed
            // by "0305". The result is compared as text in LedgerQuery.
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string buseCd = GetBuseCd();
            string carCd = GetCarCd();
            string orgb = (cboOrGb.Text ?? "").Trim();
            string vatGb = (cboVatGb.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpCd = (txtJpCd.Text ?? "").Trim();
            string saup = DbSaup;

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                _sum?.Clear();
                // Empty filter values become null, which marks that condition as unused.
                var q = new LedgerQuery
                {
                    Saup = saup,
                    StartYmd = stDate,
                    EndYmd = edDate,
                    Buse = buseCd.Length > 0 ? buseCd : null,
                    Car = carCd.Length > 0 ? carCd : null,
                    Orgb = orgb.Length > 0 ? orgb : null,
                    VatGb = vatGb.Length > 0 ? vatGb : null,
                    CustCd = custCd.Length > 0 ? custCd : null,
                    JpCd = jpCd.Length > 0 ? jpCd : null
                };
                // Scope can adjust the query or cancel it. On cancel the grid stays cleared, and
                // the finally block still restores layout and cursor.
                if (!Scope.Apply(q, this, Text)) return;

                // When logged in, the API call is waited on synchronously, so the UI thread blocks
                // until the list arrives. Otherwise the local repository is queried through
                // DbProvider.
                IReadOnlyList<SaleProductSummaryRow> list = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleProductSummaryAsync(q).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(DbProvider)).GetProductSummary(q);
                // Rows are filtered on the product code, using OnlySort1 and OpenDb as the
                // connection factory.
                list = FrnJepum.FilterRows(list, x => x.jpcd_120, OnlySort1, OpenDb);

                // No totals row is added and the cleared sum panel is not shown again.
                if (list.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                decimal tQty = 0, tAmt = 0, tVat = 0, tHap = 0;
                foreach (var r in list)
                {
                    // Null quantity and amount count as 0. A null or zero pack count becomes 1,
                    // which keeps the division safe.
                    decimal qty = r.totqty_120 ?? 0;
                    decimal hap = r.hap_120 ?? 0;
                    decimal cnt020 = r.cnt_020 ?? 1;
                    if (cnt020 == 0) cnt020 = 1;

                    // Example: qty 53 with 12 per box gives 4 boxes and 5 loose. For negative qty
                    // -13, Floor gives -2 boxes and 11 loose.
                    decimal boxQty = Math.Floor(qty / cnt020);
                    decimal nakQty = qty - (boxQty * cnt020);
                    // Example: amount 106000 over qty 53 gives 2000. Math.Round on decimal rounds
                    // halves to even. When qty is 0, the amount itself is shown.
                    decimal avgPrc = qty != 0 ? Math.Round(hap / qty, 0) : hap;

                    string gubunRaw = (r.gubun_120 ?? "").Trim();
                    // Blank or plain sales rows show nothing in the type column; any other type is
                    // displayed.
                    string gubunShow = (string.IsNullOrEmpty(gubunRaw) || gubunRaw == "매출") ? "" : gubunRaw;

                    // Twelve values in the same order as the columns added in
                    // InitializeComponent_Impl. Cell 0, the product code, is read back on
                    // double-click, and zero box or loose counts become blank.
                    dgv.Rows.Add(
                        (r.jpcd_120 ?? "").Trim(),
                        (r.jpnm_020 ?? "").Trim(),
                        (r.unit_020 ?? "").Trim(),
                        (r.danwi_020 ?? "").Trim(),
                        FmtN(boxQty != 0 ? boxQty : null),
                        FmtN(nakQty != 0 ? nakQty : null),
                        FmtN(qty),
                        FmtN(avgPrc),
                        FmtN(r.amt_120),
                        FmtN(r.vat_120),
                        FmtN(r.hap_120),
                        gubunShow
                    );
                    tQty += qty;
                    // Null amount and VAT add 0 to the totals.
                    tAmt += r.amt_120 ?? 0;
                    tVat += r.vat_120 ?? 0;
                    tHap += hap;
                    decimal rowHapms = r.hapms_120 ?? 0;
                    // The summary panel gets the untrimmed type, so it can split totals by kind
                    // alongside the hapms amount.
                    _sum?.AddSplit(r.gubun_120, r.amt_120 ?? 0, r.vat_120 ?? 0, hap, rowHapms);
                }

                // The totals row fills only the amount, VAT, total and type columns. Its empty
                // first cell makes dgv_CellDoubleClick ignore it.
                int tr = dgv.Rows.Add("", "", "", "", "", "", "", "", FmtN(tAmt), FmtN(tVat), FmtN(tHap), "합계");
                DataGridViewCellStyle sTot = dgv.Rows[tr].DefaultCellStyle;
                sTot.BackColor = Color.FromArgb(255, 245, 220);
                sTot.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
                sTot.ForeColor      = Color.Black;
                _sum?.Show();
                // Count minus 1 leaves the totals row out of the item count.
                lblStatus.Text = $"  조회 완료 — 상품 {dgv.Rows.Count - 1:#,##0}품목";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE008.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on the early returns too, so the grid always resumes layout and the cursor
                // resets.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Zero and null show as blank. Otherwise thousands separators and up to two decimals are
        /// used in the current culture: 1234.567 gives "1,234.57" and 1500 gives "1,500".
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (!v.HasValue || v.Value == 0) return "";
            return v.Value.ToString("#,##0.##");
        }

        private static string FmtN(decimal v)
        {
            // Non-nullable overload for computed values, with the same format and blank-on-zero
            // rule.
            if (v == 0) return "";
            return v.ToString("#,##0.##");
        }
        //그리드 그룹헤더 생성
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both columns were found and column l is displayed directly to the
            // right of column a.
            bool Adj(int a, int l) => a >= 0 && l >= 0
                && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                // Columns are located by header text, and -1 means not present. The grid built
                // here has no headers for the price pair, so only the quantity group can form.
                int iBox = -1, iNak = -1, iTot = -1, iGBox = -1, iGNak = -1;
                foreach (DataGridViewColumn col in g.Columns)
                {
                    switch ((col.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBox = col.Index; break;
                        case "낱개수": iNak = col.Index; break;
                        case "총수량": iTot = col.Index; break;
                        case "박스가": iGBox = col.Index; break;
                        case "낱개가": iGNak = col.Index; break;
                    }
                }

                var groups = new List<(string Title, int[] Cols)>();
                var labels = new Dictionary<int, string>();
                // In this grid box, loose and total sit at display positions 4, 5 and 6, so one
                // three-column group forms and each column gets a shorter label. Hiding column 3
                // later does not change these display indexes.
                if (Adj(iBox, iNak))
                {
                    labels[iBox] = "박스";
                    labels[iNak] = "낱개";
                    if (Adj(iNak, iTot))
                    {
                        groups.Add(("수량", new[] { iBox, iNak, iTot }));
                        labels[iTot] = "총수량";
                    }
                    else
                        groups.Add(("수량", new[] { iBox, iNak }));
                }
                if (Adj(iGBox, iGNak))
                {
                    groups.Add(("단가", new[] { iGBox, iGNak }));
                    labels[iGBox] = "박스";
                    labels[iGNak] = "낱개";
                }
                // Attached only when a group exists. Any error is logged and the grid keeps plain
                // headers.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, labels);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE008.ApplyQtyGroupHeader", ex); }
        }
        // ── 출력 / 엑셀 — GridReportHelper 사용 ───────────────────

        private string BuildCond() =>
            $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text} ]";

        /// <summary>
        /// Pads month and day the same way as ProSearch but leaves the year as typed. Month "3" and
        /// day "5" give "-03-05" in the period text.
        /// </summary>
        private string BuildPeriodStr()
        {
            string s1 = txtStYY.Text.Trim(), s2 = txtStMM.Text.Trim().PadLeft(2,'0'), s3 = txtStDD.Text.Trim().PadLeft(2,'0');
            string e1 = txtEdYY.Text.Trim(), e2 = txtEdMM.Text.Trim().PadLeft(2,'0'), e3 = txtEdDD.Text.Trim().PadLeft(2,'0');
            return $"{s1}-{s2}-{s3} ~ {e1}-{e2}-{e3}";
        }

        /// <summary>
        /// Scope.AppendTo adds the scope's own wording to the filter summary used on reports.
        /// </summary>
        private string BuildOptStr() => Scope.AppendTo(BuildOptStrCore());

        /// <summary>
        /// Lists only non-empty filters, separated by three spaces. The customer code appears in
        /// parentheses only after a pick, and the combos contribute their displayed "code name"
        /// text.
        /// </summary>
        private string BuildOptStrCore()
        {
            var parts = new List<string>();

            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpNm   = (txtJpNm.Text ?? "").Trim();
            string buse   = (cboBuseCd.Text ?? "").Trim();
            string car    = (cboCarCd.Text ?? "").Trim();
            string orgb   = (cboOrGb.Text ?? "").Trim();
            string vatGb  = (cboVatGb.Text ?? "").Trim();

            if (custNm.Length > 0) parts.Add(custCd.Length > 0 ? $"매출처 : {custNm} ({custCd})" : "매출처 : " + custNm);
            if (jpNm.Length   > 0) parts.Add("상품 : " + jpNm);
            if (buse.Length   > 0) parts.Add("영업부서:" + buse);
            if (car.Length    > 0) parts.Add("배송부서:" + car);
            if (orgb.Length   > 0) parts.Add("주문:"   + orgb);
            if (vatGb.Length  > 0) parts.Add("세:"     + vatGb);

            return string.Join("   ", parts);
        }

        // 행 더블클릭 → 단품매출원장
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header double-clicks arrive with RowIndex -1.
            if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
            string jpcd120 = (Conversions.ToString(dgv.Rows[e.RowIndex].Cells[0].Value ?? "")).Trim();
            string jpnm020 = (Conversions.ToString(dgv.Rows[e.RowIndex].Cells[1].Value ?? "")).Trim();
            // An empty code means the totals row, so nothing opens.
            if (jpcd120.Length == 0) return;

            // The dates come from the boxes as they are now, which may differ from the last search
            // if they were edited since.
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

            // The ledger opens only when this form is hosted in a frmMain.
            if (this.MdiParent is not frmMain main) return;

            frmSALE007 frm007 = null;
            // First the menu path for LedgerProgId runs, then the search looks for an open
            // frmSALE007 whose Tag matches that id, ignoring case.
            if (!string.IsNullOrEmpty(LedgerProgId))
            {
                main.OpenMenuForm(LedgerProgId, LedgerProgNm);
                foreach (Form child in main.MdiChildren)
                {
                    if (child is frmSALE007 opened
                        && string.Equals((child.Tag ?? "").ToString().Trim(), LedgerProgId, StringComparison.OrdinalIgnoreCase))
                    {
                        frm007 = opened;
                        break;
                    }
                }
            }
            // Falls back to any open frmSALE007 whose scope SameAs reports equal to this one.
            if (frm007 == null)
            {
                foreach (Form child in main.MdiChildren)
                {
                    if (child is frmSALE007 same && same.Scope.SameAs(Scope))
                    {
                        frm007 = same;
                        break;
                    }
                }
            }
            // Otherwise a new ledger is created with this form's Scope and Tag "FRMSALE007",
            // styled and shown, and it is preloaded in every case.
            if (frm007 == null)
            {
                frm007 = new frmSALE007 { Scope = Scope };
                frm007.MdiParent = main;
                frm007.Tag = "FRMSALE007";
                GridStyleHelper.ApplyToForm(frm007);
                frm007.Show();
            }
            frm007.PreloadAndSearch(jpcd120, jpnm020, stDate, edDate, "", "");
            frm007.Activate();
        }

        /// <summary>
        /// An empty or null override skips the menu path, leaving only the scope match or a new
        /// form.
        /// </summary>
        protected virtual string LedgerProgId => "FRMSALE007";

        protected virtual string LedgerProgNm => "단품매출원장";

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintSale008Report(this, dgv, null, Rt("매출상품집계"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExportSale008(this, dgv, null, Rt("매출상품집계"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { this.Close(); }
        /// <summary>
        /// Enter moves focus through a fixed order. The two code boxes share this handler, so Enter
        /// there also runs the search before moving on. The name boxes have their own KeyDown
        /// handlers and are in the array only as targets, and the last entry has no successor.
        /// </summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // 판매원장 체계 — 상품으로 바로 이동(매출처 고정)
            if (Scope.HasFixCust && sender == txtEdDD)
            {
                txtJpNm.Focus();
                txtJpNm.SelectAll();
                return;
            }
            TextBox[] tabs = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
            for (int i = 0; i < tabs.Length; i++)
            {
                if (sender == tabs[i])
                {
                    if (sender == txtJpCd || sender == txtCustCd) ProSearch();
                    if (i + 1 < tabs.Length)
                    {
                        tabs[i + 1].Focus();
                        tabs[i + 1].SelectAll();
                    }
                    break;
                }
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until the current focus message has been processed.
            if (sender is TextBox tb)
                BeginInvoke(new System.Action(() => tb.SelectAll()));
        }

        // ── 설정 저장/복원 (Windows 레지스트리) ─────────────────
        // 저장 키: HKCU\SOFTWARE\<폼 종류별 경로>

        private void SaveSettings()
        {
            // Registry failures are swallowed, so saving never interrupts resizing or closing.
            try
            {
                using RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                k.SetValue("FORM_LEFT", this.Left);
                k.SetValue("FORM_TOP", this.Top);
                k.SetValue("FORM_WIDTH", this.Width);
                k.SetValue("FORM_HEIGHT", this.Height);
            }
            catch { }
        }

        /// <summary>
        /// Missing values fall back to 1500 by 800 at 60,60. The size is clamped to MinimumSize, so
        /// a stored width of 1200 becomes 1400. With no key, the size set at construction stays.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1500));
                int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(k.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(k.GetValue("FORM_TOP", 60));
                // A non-numeric stored value throws in ToInteger, and the catch leaves the bounds
                // unchanged.
                this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
            }
            catch { }
        }

        // ── InitializeComponent (Fixed-Layout) ────────────────────

        private void InitializeComponent_Impl()
        {
            // All controls are created before any handler is wired or placed. Layout is suspended
            // until every control has been added.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            cboOrGb = new ComboBox();
            cboVatGb = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            // ── 이벤트 연결 ──
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            // The six date parts share one Enter-to-next handler and select their text on entry.
            foreach (TextBox ymd in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                ymd.KeyDown += ymd_KeyDown;
                ymd.Enter += txt_Enter;
            }
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter += txt_Enter;
            // The code boxes use the date handler, so Enter in a code box triggers ProSearch.
            txtCustCd.KeyDown += ymd_KeyDown;
            txtCustCd.Enter += txt_Enter;
            btnPickCust.Click += btnPickCust_Click;
            txtJpNm.KeyDown += txtJpNm_KeyDown;
            txtJpNm.TextChanged += txtJpNm_TextChanged;
            txtJpNm.Enter += txt_Enter;
            txtJpCd.KeyDown += ymd_KeyDown;
            txtJpCd.Enter += txt_Enter;
            btnPickJp.Click += btnPickJp_Click;
            dgv.CellDoubleClick += dgv_CellDoubleClick;
            SuspendLayout();
            // ── Form ──
            Text = "매출상품집계";
            Tag = "FRMSALE008";             // MDI 탭 헤더용 메뉴 코드
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;   // 절대좌표 사용 — DPI 스케일링 방지
            // RestoreSettings also clamps the saved size to this minimum.
            MinimumSize = new Size(1400, 700);
            KeyPreview = true;
            Size = new Size(1500, 800);
            // ── tsMain ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            // The toolbar shows print, setup and Excel in that order, between two separators.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose }); 
            // ── pnlSearch ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // 행0 — 매출기간 / 영업부서 / 배송부서 / 주문구분 / 과세 — 가로 한 줄
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD,
                txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
            // 범위 한정 사용자(매출처/상품 전용 화면) — 부서 필터 불필요: 직원에게는 숨김
            SaleReportHelper.HideDeptInline(this, () => Scope, pnlSearch, cboBuseCd, cboCarCd);
            // 행1 — 매출처 / 상품 (직원 단일조건이라 가로 한 줄, 행 높이 확장)
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 0, 49, 71,
                txtCustNm, txtCustCd, btnPickCust, 200, 60);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71,
                txtJpNm, txtJpCd, btnPickJp, 200, 60);
            cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23, cboOrGb, 134);
            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 730, 1, 23, cboVatGb, 70);
            // 행0 우측 — 금액 합계
            _sum = SaleSumPanel.Place(pnlSearch, 800, 1, 23, 115);
            pnlSearch.Height = 96;
            // ── dgv ──
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // The column order must match the values in ProSearch's dgv.Rows.Add. Indexes 0 and 1
            // are read back by the double-click handler.
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 65, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("평균단가", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));

            // Must run after the columns exist, because it finds them by header text.
            ApplyQtyGroupHeader(dgv);
            // The unit column is still filled by ProSearch, only hidden.
            dgv.Columns[3].Visible = false; // 단위
            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;

            // With sorting off, the totals row appended last always stays at the bottom.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ── stBar ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);
            // ── Controls.Add (Dock 순서: Fill → Top → StatusBar 순) ──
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
        /// Read-only, single full-row selection, with no user add or delete rows. Columns fill the
        /// width, and headers use custom colours because visual styles are off.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 28;
            DataGridViewCellStyle hStyle = g.ColumnHeadersDefaultCellStyle;
            hStyle.BackColor = Color.FromArgb(51, 68, 100);
            hStyle.ForeColor = Color.White;
            hStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped; any other alignment becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment cellAlign = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter:
                    {
                        cellAlign = DataGridViewContentAlignment.MiddleCenter;
                        break;
                    }
                case ContentAlignment.MiddleRight:
                    {
                        cellAlign = DataGridViewContentAlignment.MiddleRight;
                        break;
                    }
            }
            var col = new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = cellAlign,
                    ForeColor = System.Drawing.Color.Black
                }
            };
            return col;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            // AutoSize is off so every button keeps the same 110 by 36 size whatever its text.
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The finally block ensures the base form is disposed even if disposing components
            // throws.
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Kept empty; the constructor calls it and then builds everything in
        /// InitializeComponent_Impl.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

    }
}
