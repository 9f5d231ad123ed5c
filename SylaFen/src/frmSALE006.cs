// frmSALE006 — 상품별매출원장(품번별전표). frmGA006·frmSAWON006 의 기반,
// 조회는 SalesService.GetProductLedger, 출력은 GridReportHelper.PrintSale006Report / ExcelExportSale006.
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
    /// Product sales ledger screen. It reads filter values from the search panel, gets rows from
    /// the API client when logged in or from the local SalesService otherwise, and writes them into
    /// a fixed 18-column grid. Rows are grouped by product code, with a subtotal row after each
    /// product and a grand-total row at the end. The virtual members UseBonsa, OnlySort1, BuyerView
    /// and ApplyScope are the points where derived forms change the database, the product filter,
    /// the report wording and the input locking.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSALE006 : Form
    {
        /// <summary>
        /// Set only in Form_Shown. Form_Resize checks it, so resizes that happen while the form is
        /// being built and restored are not written back to the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Created by SaleSumPanel.Place in InitializeComponent_Impl. Every use goes through ?. so
        /// the grid logic still works if no panel was placed.
        /// </summary>
        private SaleSumPanel _sum;
        /// <summary>
        /// Never assigned in this class. Dispose therefore checks it for null before disposing.
        /// </summary>
        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        /// <summary>
        /// Start and end dates are each split over three boxes (year, month, day). ProSearch and
        /// BuildPeriodStr join them, padding month and day to two digits.
        /// </summary>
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
        /// <summary>
        /// Unlike the two department combos, the order-type text goes into the query as shown. No
        /// code is looked up for it.
        /// </summary>
        private ComboBox cboOrGb;
        private ComboBox cboVatGb;
        private TextBox txtCustNm;
        /// <summary>
        /// Holds the customer code only after a successful search. txtCustNm_TextChanged blanks it
        /// whenever the name text changes.
        /// </summary>
        private TextBox txtCustCd;
        private Button btnPickCust;
        private TextBox txtJpNm;
        private TextBox txtJpCd;
        private Button btnPickJp;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// When true, OpenDb, DbProvider and DbSaup all switch to the BonsaDb side together. This
        /// keeps the combo lookups and the ledger query on the same database and business code.
        /// </summary>
        protected virtual bool UseBonsa => false;

        /// <summary>
        /// Null here. The value is passed to JepumSearchHelper.UseSort1 during product search and
        /// to FrnJepum.FilterRows after each query.
        /// </summary>
        protected virtual string OnlySort1 => null;

        /// <summary>
        /// Returns a new connection each call. LoadCombos disposes it with using, and ProSearch
        /// hands this method itself to FrnJepum.FilterRows as a factory.
        /// </summary>
        protected SqlConnection OpenDb() => UseBonsa
            ? BonsaDb.Open()
            : DbHelper.GetMainConnection();

        /// <summary>
        /// Used only on the offline path, when the API client is not logged in, to build the
        /// SalesRepository.
        /// </summary>
        protected IDbConnectionProvider DbProvider => UseBonsa ? BonsaDbConnectionProvider.Instance : WinFormsDbConnectionProvider.Instance;

        protected string DbSaup => UseBonsa ? BonsaDb.Saup : AppGlobals.SaupCd;

        /// <summary>
        /// When true, the title, period and condition strings for print and Excel pass through Rt.
        /// The flag itself is also handed to GridReportHelper.
        /// </summary>
        protected virtual bool BuyerView => false;

        /// <summary>
        /// Returns s unchanged unless BuyerView is true, in which case the text goes through
        /// BuyerTerms.Tr.
        /// </summary>
        string Rt(string s) => BuyerView ? BuyerTerms.Tr(s) : s;

        /// <summary>
        /// Keyed by the runtime type name, so each derived form keeps its own window bounds. For
        /// this class the key is SOFTWARE\QUATAFEN\SETTINGS\frmSALE006.
        /// </summary>
        private string REG_ROOT { get { return @"SOFTWARE\QUATAFEN\SETTINGS\" + this.GetType().Name; } }

        /// <summary>
        /// Runs in Form_Load after the bounds are restored and before the combos load. The default
        /// only locks the customer name, code and pick button according to Scope.
        /// </summary>
        protected virtual void ApplyScope()
        {
            Scope.LockCustInputs(txtCustNm, txtCustCd, btnPickCust);
        }

        /// <summary>
        /// Hidden from designer serialization, so the value always comes from SalesScope.ForUser()
        /// at construction unless code replaces it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        /// <summary>
        /// Maps the text shown in cboBuseCd ("code name") back to its code. The blank entry maps to
        /// blank, meaning no department filter. _carMap does the same for cboCarCd.
        /// </summary>
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        /// <summary>
        /// InitializeComponent is empty, so every control is built in InitializeComponent_Impl. The
        /// form events are hooked after that, so their handlers always find existing controls.
        /// </summary>
        public frmSALE006()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += new System.EventHandler(Form_Load);
            Shown += new System.EventHandler(Form_Shown);
            FormClosed += new FormClosedEventHandler(Form_FormClosed);
            Resize += new System.EventHandler(Form_Resize);
        }

        /// <summary>
        /// Order matters here. Bounds are restored first, the scope locks inputs next, then the
        /// combos fill and the dates default to this month.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyScope();
            LoadCombos();
            InitDateInputs();
        }

        /// <summary>
        /// With a fixed customer the customer box is locked, so focus starts at the start year
        /// instead.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            if (Scope.HasFixCust) txtStYY.Focus();
            else txtCustNm.Focus();
        }

        /// <summary>
        /// Bounds are skipped while minimized, because a minimized window's position and size are
        /// not its normal bounds. The MDI parent, if it is frmMain, drops this form's menu tab.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        /// <summary>
        /// Bounds are saved on every resize after the form is first shown. Moving the window
        /// without resizing is saved only at close.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Returning true consumes the key, so F6, F9, F10 and Esc work from any focused control.
        /// F9 and F10 pass the same arguments as the Print and Excel buttons.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintSale006Report(this, dgv, null, Rt("상품별매출원장"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale006(this, dgv, null, Rt("상품별매출원장"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); return true;
                case Keys.Escape: this.Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Default range is the first of the current month through today. For example, run on day
        /// 17, the start day is 01 and the end day is 17, both in the current year and month.
        /// </summary>
        private void InitDateInputs()
        {
            DateTime now = DateTime.Now;
            // Only the day differs from now. The start year and month are therefore the same as
            // the end year and month.
            DateTime firstDay = new DateTime(now.Year, now.Month, 1);
            txtStYY.Text = firstDay.ToString("yyyy");
            txtStMM.Text = firstDay.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// Each combo starts with a blank item, which means no filter. Because of that item, the
        /// SelectedIndex = 0 calls below are valid even when the database read fails. A failure is
        /// only logged, leaving the three lookup combos with just the blank entry.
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
                        // Display text is code and name joined by a space, then trimmed. A code of
                        // "A1" with an empty name shows as "A1".
                        string item = (row.code_010 + " " + row.name_010).Trim();
                        cboBuseCd.Items.Add(item);
                        // Dictionary.Add throws on a duplicate key. When two rows produce the same
                        // display text, the first code is kept and the combo still lists both
                        // items.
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
                    // Only names are loaded for the order-type combo, because the selected name
                    // itself becomes SalesQuery.Orgb.
                    foreach (string name in conn.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010",
                        new { S = DbSaup }).AsList())
                        cboOrGb.Items.Add(name);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE006.LoadCombos", ex); }
            // The tax options are a fixed list set outside the try, so they exist even when the
            // lookups fail.
            cboVatGb.Items.Clear();
            cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
            cboOrGb.SelectedIndex = 0;
            cboVatGb.SelectedIndex = 0;
        }

        /// <summary>
        /// Blank text means no filter. A known item returns its mapped code; otherwise the text
        /// before the first space is taken. For example, "B7 East" gives "B7", and text with no
        /// space is returned whole.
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
        /// Same lookup as GetBuseCd, against _carMap and cboCarCd.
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
        /// Enter and F1 both start the customer search. SuppressKeyPress keeps the key from
        /// reaching the box.
        /// </summary>
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        /// <summary>
        /// This also fires when DoCustSearch writes the chosen name. That is why DoCustSearch sets
        /// the name before the code.
        /// </summary>
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the code, so a stale code is not used as a filter.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        /// <summary>
        /// Does nothing when Scope fixes the customer. Empty text just returns focus, and a null
        /// result (the search window was cancelled) leaves both boxes as they were. The search is
        /// limited by Scope.Sacd.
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
                // The name must be written first. Its TextChanged handler blanks txtCustCd, which
                // is then refilled on the next line.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE006.DoCustSearch", ex); }
        }

        /// <summary>
        /// Enter and F1 both start the product search, as in the customer box.
        /// </summary>
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
        }

        /// <summary>
        /// Because any edit blanks the code, a product filter applies only after a pick from the
        /// search window.
        /// </summary>
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e) { DoJepumSearch(); }

        /// <summary>
        /// With a fixed customer, an empty product box runs the query for all products. In other
        /// modes it only refocuses the box. A cancelled search (null) changes nothing.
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
                // The OnlySort1 restriction is scoped to the using block, so it covers this single
                // search call only.
                using (JepumSearchHelper.UseSort1(OnlySort1))
                    r = JepumSearchHelper.Search(sch, "", "", "", "", "", this);
                if (r == null) return;
                // Name before code, for the same TextChanged reason as in DoCustSearch.
                txtJpNm.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
                // In fixed-customer mode a product pick runs the query straight away.
                if (Scope.HasFixCust) ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE006.DoJepumSearch", ex); }
        }

        /// <summary>
        /// Builds a SalesQuery from the panel and lets Scope adjust or reject it. It then fetches
        /// and filters the rows and fills the grid in one pass, keeping product subtotals and a
        /// grand total as it goes.
        /// </summary>
        private void ProSearch()
        {
            // Month and day are padded to two digits, then the whole string to eight. For example,
            // year "24", month "3" and day "5" give "240305", which becomes "00240305".
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Empty values below become null in the query, which means no filter on that field.
            string buseCd = GetBuseCd();
            string carCd = GetCarCd();
            string orgb = (cboOrGb.Text ?? "").Trim();
            string vatGb = (cboVatGb.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpCd = (txtJpCd.Text ?? "").Trim();
            string saup = DbSaup;

            try
            {
                // The finally block restores the cursor and grid layout on every exit, including
                // the early returns for scope rejection and no data.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Old rows and the summary totals are cleared before the query, so a failed or
                // empty query leaves an empty grid.
                dgv.Rows.Clear();
                _sum?.Clear();
                var q = new SalesQuery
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
                // A false result from Scope.Apply stops the query, leaving the grid empty.
                if (!Scope.Apply(q, this, Text)) return;

                // A logged-in client fetches through the API and blocks on the task. Otherwise
                // SalesService reads from the database chosen by DbProvider.
                SalesResult sr = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetProductLedgerAsync(q).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(DbProvider)).GetProductLedger(q);
                // Rows are filtered by product code against OnlySort1, with OpenDb supplied for
                // any database reads FilterRows needs.
                List<SalesRow> rows = FrnJepum.FilterRows(sr.Rows, x => x.jpcd_120, OnlySort1, OpenDb);

                // No rows after filtering shows both a status text and a message box.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Empty start values make the first row with a non-blank product code count as a
                // product change.
                string prevJpcd = "";
                string prevYmd = "";
                // 0 박스 1 낱개 2 총수량 3 공급가 4 부가세 5 금액 — 품번 소계와 합계가 같은 순서를 쓴다.
                var jpSum = new decimal[6];
                // Grand-total sums use the same six-slot layout as jpSum.
                var grandSum = new decimal[6];

                foreach (var r in rows)
                {
                    // Grouping relies on rows arriving ordered by product code. If a code appears
                    // again after another code, it starts a new group with its own subtotal.
                    string curJpcd = (r.jpcd_120 ?? "").Trim();
                    string curYmd = (r.ymd ?? "").Trim();
                    // If the first row's code is blank, this is false. That row then shows no code
                    // or name and joins whatever group follows.
                    bool jpChanged = curJpcd != prevJpcd;

                    // 품번이 바뀌면 앞 품번의 소계를 쓴다. 마지막 품번의 소계는 반복 뒤에 쓴다.
                    if (prevJpcd.Length > 0 && jpChanged)
                    {
                        // A subtotal is written only when a previous group exists. prevYmd is
                        // reset so the first row of the new product always shows its date.
                        AddJpSubtotal(jpSum);
                        Array.Clear(jpSum, 0, jpSum.Length);
                        prevYmd = "";
                    }

                    // 품번·품명은 품번의 첫 행에만, 일자는 일자가 바뀐 첫 행에만 보인다.
                    string dispJpcd = jpChanged ? curJpcd : "";
                    string dispJpnm = jpChanged ? (r.jpnm_020 ?? "").Trim() : "";
                    // For example, three rows of one product on days 05, 05 and 06 show "..-05",
                    // blank, "..-06".
                    string dispDate = (jpChanged || curYmd != prevYmd) ? FormatYmdShort(curYmd) : "";

                    string gubun = (r.gubun_120 ?? "").Trim();
                    // Only values other than the literal 매출 and 과세 are shown. The raw values still
                    // reach the summary panel below.
                    string dispGubun = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;
                    string vg = (r.vatgb_120 ?? "").Trim();
                    string dispVg = (string.IsNullOrEmpty(vg) || vg == "과세") ? "" : vg;

                    // The 18 values follow the column order set up in InitializeComponent_Impl.
                    // The hidden columns 3, 6 and 16 still receive code, unit and tax.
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

                    // The box and each unit prices are left out of the sums. Only quantities and
                    // amounts are totalled, and nulls count as zero.
                    decimal[] v = { r.boxqty_120 ?? 0, r.eaqty_120 ?? 0, r.totqty_120 ?? 0, r.amt_120 ?? 0, r.vat_120 ?? 0, r.hap_120 ?? 0 };
                    // Each row adds into both its product subtotal and the grand total.
                    for (int k = 0; k < 6; k++) { jpSum[k] += v[k]; grandSum[k] += v[k]; }
                    // 요약 패널에는 가리기 전의 구분·과세 값을 넘긴다.
                    _sum?.Add(r.gubun_120, r.vatgb_120 ?? "", r.hap_120 ?? 0);

                    // The current code and date are remembered so the next row can tell whether
                    // the product or the day changed.
                    prevJpcd = curJpcd;
                    prevYmd = curYmd;
                }
                // The loop only writes a subtotal when the code changes, so the last product's
                // subtotal is added here. At least one row exists by this point.
                AddJpSubtotal(jpSum);
                AddGrandTotal(grandSum);

                // The summary panel is shown only after every row has been added to it.
                _sum?.Show();
                // The count is detail rows only, without subtotal or total rows. For example, 1234
                // rows shows "1,234건".
                lblStatus.Text = $"  조회 완료 — {rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                // The grid may keep rows added before the exception.
                ErrorLogger.Log("frmSALE006.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Pairs with SuspendLayout above, so the grid is laid out once with all the new
                // rows.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>품번 소계 행 (연한 파란 배경)</summary>
        private void AddJpSubtotal(decimal[] sum)
        {
            // Sums go into the quantity and amount columns, with the price columns left blank.
            // Column 15 gets the "소계" label.
            int ri = dgv.Rows.Add("", "", "[소계]", "", "", "", "",
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "", "",
                FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]), "소계", "", "");
            var st = dgv.Rows[ri].DefaultCellStyle;
            st.BackColor = Color.FromArgb(232, 240, 252);
            st.ForeColor = Color.Black;
        }

        /// <summary>합계 행 (노란 배경)</summary>
        private void AddGrandTotal(decimal[] sum)
        {
            // Same layout as the subtotal row, in bold with a yellow background.
            int gi = dgv.Rows.Add("", "", "[합계]", "", "", "", "",
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "", "",
                FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]), "합계", "", "");
            var gt = dgv.Rows[gi].DefaultCellStyle;
            gt.BackColor = Color.FromArgb(255, 245, 220);
            gt.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            gt.ForeColor = Color.Black;
        }

        /// <summary>yyyyMMdd → MM-dd</summary>
        private static string FormatYmdShort(string ymd)
        {
            // Null or strings shorter than eight characters are returned unchanged. Otherwise
            // month and day become "MM-dd", for example "....0305" becomes "03-05".
            if (ymd == null || ymd.Length < 8) return ymd;
            return ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        /// <summary>
        /// Zero and null both display as an empty cell. Decimals are kept to two places, so
        /// 1234.567 becomes "1,234.57" and 1234 becomes "1,234".
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (!v.HasValue || v.Value == 0) return "";
            return v.Value.ToString("#,##0.##");
        }

        /// <summary>
        /// Overload for the non-null sums in subtotal and total rows. Zero also displays as an
        /// empty cell.
        /// </summary>
        private static string FmtN(decimal v)
        {
            if (v == 0) return "";
            return v.ToString("#,##0.##");
        }
        //그리드 그룹헤더 생성
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True when both columns were found and column l is displayed directly to the right of
            // column a.
            bool Adj(int a, int l) => a >= 0 && l >= 0
                && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                // -1 marks a header that was not found, which Adj treats as not adjacent.
                int iBox = -1, iNak = -1, iTot = -1, iGBox = -1, iGNak = -1;
                // Columns are found by header text. Renaming a header in InitializeComponent_Impl
                // drops it from the grouping without an error.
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

                // Each group is a title spanning its columns. labels replaces the header text of
                // the grouped columns.
                var groups = new List<(string Title, int[] Cols)>();
                var labels = new Dictionary<int, string>();
                // Box and each units form the quantity group. The total column joins it only if it
                // directly follows the each-unit column.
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
                // Price group for the box and each unit price columns, when they are adjacent.
                if (Adj(iGBox, iGNak))
                {
                    groups.Add(("단가", new[] { iGBox, iGNak }));
                    labels[iGBox] = "박스";
                    labels[iGNak] = "낱개";
                }
                // Nothing is attached when no adjacent pair was found.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, labels);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE006.ApplyQtyGroupHeader", ex); }
        }
        // ── 출력 / 엑셀 — GridReportHelper 사용 ───────────────────

        private string BuildCond() =>
            $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text} ]";

        /// <summary>
        /// Period text for reports. Month and day are padded, so month "3" becomes "03"; the year
        /// is used as typed.
        /// </summary>
        private string BuildPeriodStr()
        {
            string s1 = txtStYY.Text.Trim(), s2 = txtStMM.Text.Trim().PadLeft(2,'0'), s3 = txtStDD.Text.Trim().PadLeft(2,'0');
            string e1 = txtEdYY.Text.Trim(), e2 = txtEdMM.Text.Trim().PadLeft(2,'0'), e3 = txtEdDD.Text.Trim().PadLeft(2,'0');
            return $"{s1}-{s2}-{s3} ~ {e1}-{e2}-{e3}";
        }

        /// <summary>
        /// Scope.AppendTo receives the filter text below.
        /// </summary>
        private string BuildOptStr() => Scope.AppendTo(BuildOptStrCore());

        /// <summary>
        /// Uses the combo display text (code and name), not the code extracted for the query. The
        /// customer code is added in parentheses only when one was picked. An empty result means no
        /// filters, and parts are joined with three spaces.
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

        /// <summary>
        /// The toolbar buttons repeat the F6, F9, F10, F12-labelled and Esc actions.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintSale006Report(this, dgv, null, Rt("상품별매출원장"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExportSale006(this, dgv, null, Rt("상품별매출원장"), Rt(BuildPeriodStr()), Rt(BuildOptStr()), BuyerView); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { this.Close(); }
        /// <summary>
        /// Enter moves through the tab order below instead of inserting text. In the two code boxes
        /// it runs the query first.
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
            // txtCustNm and txtJpNm have their own KeyDown handlers. They appear here only as
            // focus targets.
            TextBox[] tabs = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
            for (int i = 0; i < tabs.Length; i++)
            {
                if (sender == tabs[i])
                {
                    // The query runs before focus moves. txtJpCd is last in the array, so from
                    // there focus stays put.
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

        /// <summary>
        /// BeginInvoke delays SelectAll until focus handling has finished, so a mouse click does
        /// not reset the selection.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
                BeginInvoke(new System.Action(() => tb.SelectAll()));
        }

        // ── 설정 저장/복원 (Windows 레지스트리) ─────────────────
        // 저장 키: HKCU\SOFTWARE\<폼 종류별 경로>

        private void SaveSettings()
        {
            // CreateSubKey makes the form's key if it is missing. Any registry error is ignored,
            // and the bounds are simply not saved.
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
        /// Runs in Form_Load, after MinimumSize (1400×700) is set, and clamps the size to it. With
        /// no key, the size set in InitializeComponent_Impl stays. Defaults apply only to values
        /// missing from an existing key.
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
                this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
            }
            catch { }
        }

        // ── InitializeComponent (Fixed-Layout) ────────────────────

        private void InitializeComponent_Impl()
        {
            // Every control is created here because InitializeComponent is empty.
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
            // Every toolbar button is wired to its click handler here.
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            // The six date boxes share ymd_KeyDown for Enter navigation and txt_Enter for
            // select-on-focus.
            foreach (TextBox ymd in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                ymd.KeyDown += ymd_KeyDown;
                ymd.Enter += txt_Enter;
            }
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter += txt_Enter;
            // The code boxes use ymd_KeyDown, so pressing Enter in them runs the query.
            txtCustCd.KeyDown += ymd_KeyDown;
            txtCustCd.Enter += txt_Enter;
            btnPickCust.Click += btnPickCust_Click;
            txtJpNm.KeyDown += txtJpNm_KeyDown;
            txtJpNm.TextChanged += txtJpNm_TextChanged;
            txtJpNm.Enter += txt_Enter;
            txtJpCd.KeyDown += ymd_KeyDown;
            txtJpCd.Enter += txt_Enter;
            btnPickJp.Click += btnPickJp_Click;
            // Pairs with ResumeLayout(false) and PerformLayout at the end, so the form lays out
            // once.
            SuspendLayout();
            // ── Form ──
            Text = "상품별매출원장";
            Tag = "FRMSALE006";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;   // 절대좌표 사용 — DPI 스케일링 방지
            MinimumSize = new Size(1400, 700);
            // Lets the form see keys before the focused control.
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
            // Button order on the bar is Search, Print, Setup, Excel, Close, with separators
            // around the print group.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose }); 
            // ── pnlSearch ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // 행0 — 매출기간 / 영업부서 / 배송부서 / 주문구분 / 과세 — 가로 한 줄
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD,
                txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);
            // DropDownList stops free typing, so the text is always an item loaded by LoadCombos.
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
            // 범위 한정 사용자(매출처/상품 전용 화면) — 부서 필터 불필요: 직원에게는 숨김
            SaleReportHelper.HideDeptInline(this, () => Scope, pnlSearch, cboBuseCd, cboCarCd);
            // 행1 — 매출처 / 상품 (직원 단일조건이라 가로 한 줄, 행 높이 확장)
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 0, 49, 71,
                txtCustNm, txtCustCd, btnPickCust, 200, 60);
            // Product inputs sit on the second row beside the customer inputs, using the same
            // layout helper.
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71,
                txtJpNm, txtJpCd, btnPickJp, 200, 60);
            cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
            // The order-type and tax combos are placed on the first row after the department
            // combos.
            SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23, cboOrGb, 134);
            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 730, 1, 23, cboVatGb, 70);
            // 행0 우측 — 금액 합계
            _sum = SaleSumPanel.Place(pnlSearch, 800, 1, 23, 115);
            // Height fits the two input rows placed at y 1 and y 49.
            pnlSearch.Height = 96;
            // ── dgv ──
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // Column order here must match the 18-value order in ProSearch, AddJpSubtotal and
            // AddGrandTotal.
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
            // Must run after the columns exist, because it looks them up by header text and
            // display position.
            ApplyQtyGroupHeader(dgv);
            // Hidden columns still hold their values. Their indices (3, 6, 16) depend on the order
            // above.
            dgv.Columns[3].Visible = false; // 매출처코드
            dgv.Columns[6].Visible = false; // 단위
            dgv.Columns[16].Visible = false; // 과세
            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;

            // Sorting is turned off, because it would move subtotal and total rows away from the
            // product rows they sum.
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
            // Date formatting is attached per year/month/day trio, after the boxes are placed on
            // the panel.
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            // Layout runs once here for the whole form.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Read-only, single full-row selection, and no user-added rows. The grid only displays
        /// query results.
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
        /// Only MiddleCenter and MiddleRight are mapped. Any other alignment becomes MiddleLeft.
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

        /// <summary>
        /// Fixed 110×36 size with AutoSize off, so every toolbar button has the same width whatever
        /// its text.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        /// <summary>
        /// Base disposal runs in finally, even if disposing components throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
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
        /// Empty; the constructor still calls it before InitializeComponent_Impl.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

    }
}
