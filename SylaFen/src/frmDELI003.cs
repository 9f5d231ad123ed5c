/*
 * Shows a sales ledger for a date range and fills a read-only grid with one row per sales line,
 * followed by subtotal rows and a grand-total row. Filters come from the search panel: the date
 * boxes, a customer code picked through a name search, and four code combos plus a tax combo. Load
 * restores the saved window bounds, fills the combos and sets both dates to today, and Shown then
 * puts focus on the start year. The rows come from the remote API client when it is logged in, and
 * from the local sales service otherwise. Print and Excel export both work from what the grid
 * currently holds. The window bounds are written to the registry whenever the form is resized or
 * closed in the normal state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

#nullable disable
namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmDELI003 : Form
{
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER that holds this form's saved bounds, used by
    /// SaveSettings and RestoreSettings.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI003";
    /// <summary>
    /// Stays false until Shown runs, so Form_Resize does not save the bounds set during
    /// construction and by RestoreSettings in Load.
    /// </summary>
    private bool _formShown = false;
    /// <summary>
    /// While true, cboDS_SelectedIndexChanged returns at once, so filling the combos in LoadCombos
    /// does not also reload cboJS.
    /// </summary>
    private bool _loadingCbo;

    // ── Controls ──────────────────────────────────────────────────────────────
    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
    private ToolStrip tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get => this._tsMain; [MethodImpl(MethodImplOptions.Synchronized)] set => this._tsMain = value; }
    /// <summary>
    /// Each wrapper property like this removes the click handler from the control it held before
    /// and attaches it to the new one, so assigning a control in InitializeComponent_Impl is what
    /// wires its event.
    /// </summary>
    private ToolStripButton btnSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnSearch; [MethodImpl(MethodImplOptions.Synchronized)] set { EventHandler val = btnSearch_Click; var btnSearch1 = this._btnSearch; if (btnSearch1 != null) btnSearch1.Click -= val; this._btnSearch = value; var btnSearch2 = this._btnSearch; if (btnSearch2 != null) btnSearch2.Click += val; } }
    private ToolStripButton btnPrint { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnPrint; [MethodImpl(MethodImplOptions.Synchronized)] set { EventHandler val = btnPrint_Click; var btnPrint1 = this._btnPrint; if (btnPrint1 != null) btnPrint1.Click -= val; this._btnPrint = value; var btnPrint2 = this._btnPrint; if (btnPrint2 != null) btnPrint2.Click += val; } }
    private ToolStripButton btnExcel { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnExcel; [MethodImpl(MethodImplOptions.Synchronized)] set { EventHandler val = btnExcel_Click; var btnExcel1 = this._btnExcel; if (btnExcel1 != null) btnExcel1.Click -= val; this._btnExcel = value; var btnExcel2 = this._btnExcel; if (btnExcel2 != null) btnExcel2.Click += val; } }
    private ToolStripButton btnPrintSetup { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnPrintSetup; [MethodImpl(MethodImplOptions.Synchronized)] set { EventHandler val = btnPrintSetup_Click; var btnPrintSetup1 = this._btnPrintSetup; if (btnPrintSetup1 != null) btnPrintSetup1.Click -= val; this._btnPrintSetup = value; var btnPrintSetup2 = this._btnPrintSetup; if (btnPrintSetup2 != null) btnPrintSetup2.Click += val; } }
    private ToolStripButton btnClose { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnClose; [MethodImpl(MethodImplOptions.Synchronized)] set { EventHandler val = btnClose_Click; var btnClose1 = this._btnClose; if (btnClose1 != null) btnClose1.Click -= val; this._btnClose = value; var btnClose2 = this._btnClose; if (btnClose2 != null) btnClose2.Click += val; } }

    private Panel pnlSearch;
    private TextBox _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD;

    /// <summary>
    /// The six date boxes share ymd_KeyDown, which moves focus on Enter, and txt_Enter, which
    /// selects the whole text when the box gets focus.
    /// </summary>
    private TextBox txtStYY { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtStYY; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = ymd_KeyDown; EventHandler val2 = txt_Enter; var txtStYY1 = this._txtStYY; if (txtStYY1 != null) { txtStYY1.KeyDown -= val; txtStYY1.Enter -= val2; } this._txtStYY = value; var txtStYY2 = this._txtStYY; if (txtStYY2 != null) { txtStYY2.KeyDown += val; txtStYY2.Enter += val2; } } }
    private TextBox txtStMM { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtStMM; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = ymd_KeyDown; EventHandler val2 = txt_Enter; var txtStMM1 = this._txtStMM; if (txtStMM1 != null) { txtStMM1.KeyDown -= val; txtStMM1.Enter -= val2; } this._txtStMM = value; var txtStMM2 = this._txtStMM; if (txtStMM2 != null) { txtStMM2.KeyDown += val; txtStMM2.Enter += val2; } } }
    private TextBox txtStDD { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtStDD; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = ymd_KeyDown; EventHandler val2 = txt_Enter; var txtStDD1 = this._txtStDD; if (txtStDD1 != null) { txtStDD1.KeyDown -= val; txtStDD1.Enter -= val2; } this._txtStDD = value; var txtStDD2 = this._txtStDD; if (txtStDD2 != null) { txtStDD2.KeyDown += val; txtStDD2.Enter += val2; } } }
    private TextBox txtEdYY { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtEdYY; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = ymd_KeyDown; EventHandler val2 = txt_Enter; var txtEdYY1 = this._txtEdYY; if (txtEdYY1 != null) { txtEdYY1.KeyDown -= val; txtEdYY1.Enter -= val2; } this._txtEdYY = value; var txtEdYY2 = this._txtEdYY; if (txtEdYY2 != null) { txtEdYY2.KeyDown += val; txtEdYY2.Enter += val2; } } }
    private TextBox txtEdMM { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtEdMM; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = ymd_KeyDown; EventHandler val2 = txt_Enter; var txtEdMM1 = this._txtEdMM; if (txtEdMM1 != null) { txtEdMM1.KeyDown -= val; txtEdMM1.Enter -= val2; } this._txtEdMM = value; var txtEdMM2 = this._txtEdMM; if (txtEdMM2 != null) { txtEdMM2.KeyDown += val; txtEdMM2.Enter += val2; } } }
    private TextBox txtEdDD { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtEdDD; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = ymd_KeyDown; EventHandler val2 = txt_Enter; var txtEdDD1 = this._txtEdDD; if (txtEdDD1 != null) { txtEdDD1.KeyDown -= val; txtEdDD1.Enter -= val2; } this._txtEdDD = value; var txtEdDD2 = this._txtEdDD; if (txtEdDD2 != null) { txtEdDD2.KeyDown += val; txtEdDD2.Enter += val2; } } }
    private Button _btnStPick, _btnEdPick;
    private Button btnStPick { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnStPick; [MethodImpl(MethodImplOptions.Synchronized)] set => this._btnStPick = value; }
    private Button btnEdPick { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnEdPick; [MethodImpl(MethodImplOptions.Synchronized)] set => this._btnEdPick = value; }

    private TextBox _txtCustNm, _txtCustCd;
    private Button _btnPickCust;
    private TextBox txtCustNm { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtCustNm; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = txtCustNm_KeyDown; EventHandler val2 = txtCustNm_TextChanged; EventHandler val3 = txt_Enter; var txtCustNm1 = this._txtCustNm; if (txtCustNm1 != null) { txtCustNm1.KeyDown -= val; txtCustNm1.TextChanged -= val2; txtCustNm1.Enter -= val3; } this._txtCustNm = value; var txtCustNm2 = this._txtCustNm; if (txtCustNm2 != null) { txtCustNm2.KeyDown += val; txtCustNm2.TextChanged += val2; txtCustNm2.Enter += val3; } } }
    /// <summary>
    /// The code box reuses ymd_KeyDown, so pressing Enter here runs the search instead of moving
    /// focus.
    /// </summary>
    private TextBox txtCustCd { [MethodImpl(MethodImplOptions.Synchronized)] get => this._txtCustCd; [MethodImpl(MethodImplOptions.Synchronized)] set { KeyEventHandler val = ymd_KeyDown; EventHandler val2 = txt_Enter; var txtCustCd1 = this._txtCustCd; if (txtCustCd1 != null) { txtCustCd1.KeyDown -= val; txtCustCd1.Enter -= val2; } this._txtCustCd = value; var txtCustCd2 = this._txtCustCd; if (txtCustCd2 != null) { txtCustCd2.KeyDown += val; txtCustCd2.Enter += val2; } } }
    private Button btnPickCust { [MethodImpl(MethodImplOptions.Synchronized)] get => this._btnPickCust; [MethodImpl(MethodImplOptions.Synchronized)] set { EventHandler val = btnPickCust_Click; var btnPickCust1 = this._btnPickCust; if (btnPickCust1 != null) btnPickCust1.Click -= val; this._btnPickCust = value; var btnPickCust2 = this._btnPickCust; if (btnPickCust2 != null) btnPickCust2.Click += val; } }

    private ComboBox _cboCar, _cboBuse, _cboDS, _cboJS, _cboVat;
    private ComboBox cboCar { [MethodImpl(MethodImplOptions.Synchronized)] get => this._cboCar; [MethodImpl(MethodImplOptions.Synchronized)] set => this._cboCar = value; }
    private ComboBox cboBuse { [MethodImpl(MethodImplOptions.Synchronized)] get => this._cboBuse; [MethodImpl(MethodImplOptions.Synchronized)] set => this._cboBuse = value; }
    private ComboBox cboDS { [MethodImpl(MethodImplOptions.Synchronized)] get => this._cboDS; [MethodImpl(MethodImplOptions.Synchronized)] set { EventHandler val = cboDS_SelectedIndexChanged; var cboDS1 = this._cboDS; if (cboDS1 != null) cboDS1.SelectedIndexChanged -= val; this._cboDS = value; var cboDS2 = this._cboDS; if (cboDS2 != null) cboDS2.SelectedIndexChanged += val; } }
    private ComboBox cboJS { [MethodImpl(MethodImplOptions.Synchronized)] get => this._cboJS; [MethodImpl(MethodImplOptions.Synchronized)] set => this._cboJS = value; }
    private ComboBox cboVat { [MethodImpl(MethodImplOptions.Synchronized)] get => this._cboVat; [MethodImpl(MethodImplOptions.Synchronized)] set => this._cboVat = value; }

    private DataGridView _dgv;
    private DataGridView dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => this._dgv; [MethodImpl(MethodImplOptions.Synchronized)] set => this._dgv = value; }

    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmDELI003()
    {
        // The layout is built by InitializeComponent_Impl. The lifecycle handlers are attached
        // after it, so no layout step can trigger them.
        this.InitializeComponent();
        this.InitializeComponent_Impl();

        this.Load += new EventHandler(this.Form_Load);
        this.Shown += new EventHandler(this.Form_Shown);
        this.FormClosed += new FormClosedEventHandler(this.Form_FormClosed);
        this.Resize += new EventHandler(this.Form_Resize);
    }

    // ── Lifecycle ─────────────────────────────────────────────────────────────
    private void Form_Load(object sender, EventArgs e)
    {
        // Order matters: the bounds are restored first, then the combos are filled, then the dates
        // are set. RestoreSettings clamps the size against MinimumSize, which
        // InitializeComponent_Impl has already set.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    // Initial focus is set in Shown: a focus set in Load can be stolen when the form is activated.
    private void Form_Shown(object sender, EventArgs e)
    {
        this._formShown = true;
        txtStYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // The bounds are saved only when the state is Normal, because a minimized or maximized
        // window would save the wrong size. The MDI tab is removed only when the parent is the
        // main form.
        if (this.WindowState == FormWindowState.Normal)
            this.SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDELI003");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // 최소화(WindowState=Minimized)되면 OnResize가 Bounds를 (-32000,-32000)/(160,28)로 덮어써
        // SaveSettings가 그 값을 저장 → 복원 시 0좌표 최소창으로 뜸.
        if (!this._formShown || this.WindowState != FormWindowState.Normal)
            return;
        // Runs on every resize in the normal state after Shown, so the registry always holds the
        // most recent size and position.
        this.SaveSettings();
    }
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Only F6, F9, F10 and Esc are handled here; returning true stops the key from going on to
        // the focused control. Every other key goes to the base handler.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: DoPrint(); return true;
            case Keys.F10: DoExcel(); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── Init / Combos ─────────────────────────────────────────────────────────
    private void InitDefaults()
    {
        // Both ends of the range are set to today, so the first search covers a single day.
        var now = DateTime.Now;
        txtStYY.Text = now.ToString("yyyy");
        txtStMM.Text = now.ToString("MM");
        txtStDD.Text = now.ToString("dd");
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        // Every code combo starts with an empty entry at index 0, which CodeOf reads as "" and the
        // search treats as no filter.
        _loadingCbo = true;
        cboVat.Items.Clear();
        // Index 0 "전체" means no tax filter. ProSearch passes only the other two texts through.
        cboVat.Items.AddRange(new object[] { "전체", "과세", "면세" });
        cboVat.SelectedIndex = 0;

        // 배송부서(차량) — WJ010(gubun='C')
        cboCar.Items.Clear(); cboCar.Items.Add("");
        // Each entry is "code name" trimmed, which is the format CodeOf splits on the first space.
        // If the query fails, the error is logged and the combo keeps only its empty entry.
        try { using var cn = DbHelper.GetMainConnection(); foreach (var r in cn.Query<(string Cd, string Nm)>("SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='C' AND saup_010=@S ORDER BY code_010 ASC", new { S = AppGlobals.SaupCd })) cboCar.Items.Add((r.Cd + " " + r.Nm).Trim()); }
        catch (Exception ex) { ErrorLogger.Log("frmDELI003.LoadCombos.car", ex); }
        cboCar.SelectedIndex = 0;

        // 영업부서 — WJ010 gubun='P'
        cboBuse.Items.Clear(); cboBuse.Items.Add("");
        try { using var cn = DbHelper.GetMainConnection(); foreach (var r in cn.Query<(string Cd, string Nm)>("SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' AND saup_010=@S ORDER BY code_010 ASC", new { S = AppGlobals.SaupCd })) cboBuse.Items.Add((r.Cd + " " + r.Nm).Trim()); }
        catch (Exception ex) { ErrorLogger.Log("frmDELI003.LoadCombos.buse", ex); }
        cboBuse.SelectedIndex = 0;

        // 품목분류 — WJ021 대분류, WJ022 중분류
        cboDS.Items.Clear(); cboDS.Items.Add("");
        // The top-level category list comes from WJ021. Choosing an entry here fills cboJS through
        // cboDS_SelectedIndexChanged once loading is over.
        try { using var cn = DbHelper.GetMainConnection(); foreach (var r in cn.Query<(string Cd, string Nm)>("SELECT code_021, name_021 FROM WJ021 WHERE saup_021=@S ORDER BY code_021 ASC", new { S = AppGlobals.SaupCd })) cboDS.Items.Add((r.Cd + " " + r.Nm).Trim()); }
        catch (Exception ex) { ErrorLogger.Log("frmDELI003.LoadCombos.ds", ex); }
        cboDS.SelectedIndex = 0;

        // The sub-category list starts with only the empty entry, because no top-level category is
        // chosen yet.
        cboJS.Items.Clear(); cboJS.Items.Add("");
        cboJS.SelectedIndex = 0;
        _loadingCbo = false;
    }

    private void cboDS_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Returns during LoadCombos, where setting cboDS.SelectedIndex to 0 would otherwise raise
        // this event.
        if (_loadingCbo) return;
        string ds = CodeOf(cboDS);
        // The old sub-categories are always cleared, so picking the empty top-level entry leaves
        // cboJS with just its empty entry.
        cboJS.Items.Clear(); cboJS.Items.Add("");
        if (ds.Length > 0)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Sub-categories are filtered by the chosen top-level code and sorted by name, not
                // by code as the other combos are.
                foreach (var r in cn.Query<(string Cd, string Nm)>("SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@S AND sort_022=@DS ORDER BY name_022 ASC",
                                       new { S = AppGlobals.SaupCd, DS = ds }))
                    cboJS.Items.Add((r.Cd + " " + r.Nm).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmDELI003.cboDS", ex); }
        }
        // Resetting to the empty entry drops any earlier sub-category, so the search cannot
        // combine a new top level with a stale sub level.
        cboJS.SelectedIndex = 0;
    }

    // ── 매출처 검색 ───────────────────────────────────────────────────────────
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // F1 and Enter both open the customer search. For F1, Handled is also set, so the key is
        // not processed any further.
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
    }

    /// <summary>
    /// Any change of the name clears the code, so the customer filter cannot remain after the
    /// visible name has been changed.
    /// </summary>
    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // This also fires when DoCustSearch writes the chosen name, which is why the code must be
        // written after the name.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // An empty name opens no search dialog; focus simply returns to the name box.
        string sKw = (txtCustNm.Text ?? "").Trim();
        if (sKw.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            // The result is null when nothing is chosen, and then both boxes keep their current
            // text.
            var res = CustSearchHelper.Search(sKw, "매출처", "", this, null, null, null, false);
            if (res == null) return;
            // Name first, then code: setting the name raises TextChanged, which clears the code,
            // and the next line fills it again.
            txtCustNm.Text = res.Sangho;
            txtCustCd.Text = res.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDELI003.DoCustSearch", ex); }
    }

    // ── 조회 ──────────────────────────────────────────────────────────────────
    private class SaleLine
    {
        public string ymd { get; set; }
        public string custcd_120 { get; set; }
        public string sangho_030 { get; set; }
        public string junno_120 { get; set; }
        public int? seq_120 { get; set; }
        public string jpcd_120 { get; set; }
        public string jpnm_020 { get; set; }
        public string unit_020 { get; set; }
        public string danwi_020 { get; set; }
        public decimal? eaqty_120 { get; set; }
        public decimal? sleaga_120 { get; set; }
        public decimal? amt_120 { get; set; }
        public decimal? vat_120 { get; set; }
        public decimal? hap_120 { get; set; }
        public string gubun_120 { get; set; }
        public string vatgb_120 { get; set; }
        public string memo_120 { get; set; }
    }

    private void ProSearch()
    {
        // The date parts are padded and joined before checking, so a one-digit month such as "3"
        // still makes a valid eight-digit value.
        string stYmd = StYmd(), edYmd = EdYmd();
        if (!IsYmd8(stYmd) || !IsYmd8(edYmd)) { MessageBox.Show("조회일자를 확인하세요.", this.Text); return; }

        string sCust = (txtCustCd.Text ?? "").Trim();
        string sCar  = CodeOf(cboCar);
        string sBuse = CodeOf(cboBuse);
        string sDs   = CodeOf(cboDS);
        string sJs   = CodeOf(cboJS);
        // The tax filter is read from the visible text, not from a code, because its items have no
        // code part.
        string vatTxt = (cboVat.Text ?? "").Trim();

        string sAryear = AppGlobals.SaupCd;
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid is cleared before the query, so if the query fails the grid stays empty
            // rather than showing the previous result.
            dgv.Rows.Clear();

            // Empty filter strings are passed as they are. The tax filter becomes null for "전체",
            // so only "과세" and "면세" narrow the query.
            var qry = new Core.Models.LedgerQuery
            {
                Saup = sAryear,
                StartYmd = stYmd,
                EndYmd = edYmd,
                CustCd = sCust,
                Car = sCar,
                Buse = sBuse,
                Sort1 = sDs,
                Sort2 = sJs,
                VatGb = (vatTxt == "과세" || vatTxt == "면세") ? vatTxt : null,
            };
            IReadOnlyList<Core.Models.SaleLineDaily> lines;
            // The API call is awaited synchronously on the UI thread, so the form is blocked until
            // the data arrives. The local path builds its service and repository on every search.
            if (QuatafenApiClient.Instance.IsLoggedIn)
                lines = QuatafenApiClient.Instance.GetDailySalesLedgerAsync(qry).GetAwaiter().GetResult();
            else
                lines = new Core.Services.SalesService(
                            new Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetDailySalesLedger(qry);

            // 행 채우기 — 배송부서 그룹별
            int rowCnt = 0;
            // Group sums are reset at each group change, while the totals run across all lines.
            decimal grpAmt = 0, grpVat = 0, grpHap = 0;
            decimal totAmt = 0, totVat = 0, totHap = 0;
            // A null prevKey marks that no line has been read yet, so no subtotal is written
            // before the first group.
            string prevKey = null;
            string grpSangho = "";
            string prevYmd = null;

            foreach (var l in lines)
            {
                string custCd = SS(l.custcd_120);
                string sangho = SS(l.sangho_030);

                // 배송부서 그룹 전환 → 소계 행 (최초 그룹 시작 전에는 없음)
                if (prevKey != null && prevKey != custCd)
                {
                    AddSumRow("소계", grpSangho, grpAmt, grpVat, grpHap, false);
                    grpAmt = grpVat = grpHap = 0;
                }

                bool newGroup = prevKey == null || prevKey != custCd;
                bool newYmd = prevYmd == null || prevYmd != SS(l.ymd);
                bool firstOfKey = newGroup || newYmd;
                string dispYmd = firstOfKey ? SS(l.ymd) : "";
                string dispDeli = firstOfKey ? custCd : "";
                string dispSangho = firstOfKey ? sangho : "";

                // A nonzero EA quantity selects EA quantity and EA price. Otherwise the box values
                // are used, so a line with EA 0 and box 3 shows "BOX" and 3.
                bool useEa = l.eaqty_120.GetValueOrDefault() != 0;
                string unitTxt = useEa ? "EA" : "BOX";
                decimal? qty = useEa ? l.eaqty_120 : l.boxqty_120;
                decimal? unitGa = useEa ? l.sleaga_120 : l.slboxga_120;

                string gubun   = SS(l.gubun_120);
                // The most common values, "매출" and "과세", are shown as blank, so only the
                // exceptions stand out in these columns.
                string gubunOut = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;
                string vatGb    = SS(l.vatgb_120);
                string vatGbOut = (string.IsNullOrEmpty(vatGb) || vatGb == "과세") ? "" : vatGb;

                dgv.Rows.Add(
                    dispYmd,                                    // 일자
                    dispDeli,                                   // 코드
                    dispSangho,                                 // 상호
                    SS(l.junno_120),                            // 전표번호
                    l.seq_120.HasValue ? l.seq_120.Value.ToString() : "", // 순번
                    SS(l.jpcd_120),                             // 품번
                    SS(l.jpnm_020),                             // 품명
                    SS(l.unit_020),                             // 규격
                    unitTxt,                                    // 단위 (EA/BOX)
                    FmtN(qty),                                  // 수량
                    FmtN(unitGa),                               // 단가
                    FmtN(l.amt_120),                            // 공급가
                    FmtN(l.vat_120),                            // 부가세
                    FmtN(l.hap_120),                            // 합계
                    gubunOut,                                   // 구분
                    vatGbOut,                                   // 과세
                    SS(l.memo_120)                              // 참고사항
                );

                // Null amounts count as zero in the sums, while the cells above show them as
                // blank.
                decimal a = l.amt_120.GetValueOrDefault();
                decimal v = l.vat_120.GetValueOrDefault();
                decimal h = l.hap_120.GetValueOrDefault();

                grpAmt += a; grpVat += v; grpHap += h;
                totAmt += a; totVat += v; totHap += h;

                // The key, name and date are taken from the line just added, so the next subtotal
                // is labelled with the name of the last line in its group.
                prevKey = custCd;
                grpSangho = sangho;
                prevYmd = SS(l.ymd);
                rowCnt++;
            }

            // 마지막 소계 + 합계
            if (rowCnt > 0)
            {
                // After the loop the last group still needs its subtotal; with no lines, neither
                // the subtotal nor the total row is added.
                AddSumRow("소계", grpSangho, grpAmt, grpVat, grpHap, false);
                AddSumRow("합계", "", totAmt, totVat, totHap, true);
            }

            // rowCnt counts only sales lines, not the subtotal and total rows.
            lblStatus.Text = $"  조회 완료 — {rowCnt:#,##0}건  /  {stYmd}~{edYmd}";
            if (rowCnt == 0) MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDELI003.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Runs on success and on failure alike, so the grid layout and the cursor are always
            // restored.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // 그룹 소계/합계 행 (공급가·부가세·합계만 채움)
    private void AddSumRow(string label, string sangho, decimal amt, decimal vat, decimal hap, bool isTotal)
    {
        // The label goes in the name column: a subtotal shows "<<소계>>" followed by the group's
        // name, and the total shows "합계".
        string memo = isTotal ? "합계" : ("<<소계>>" + sangho).Trim();
        // The 17 values match the column order of the grid. Only supply amount, VAT and total are
        // filled, and the label goes into the 구분 column.
        int r = dgv.Rows.Add(
            "", "", memo, "", "", "", "", "", "", "", "",
            FmtN(amt), FmtN(vat), FmtN(hap),
            label, "", ""
        );
        var row = dgv.Rows[r];
        // The total row gets a warm background and each subtotal a blue one, so they stand apart
        // from the sales lines.
        var bg = isTotal ? System.Drawing.Color.FromArgb(255, 245, 220) : System.Drawing.Color.FromArgb(232, 240, 252);
        var cs = row.DefaultCellStyle;
        cs.BackColor = bg;
        cs.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
        cs.ForeColor = System.Drawing.Color.Black;
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => DoPrint();
    private void btnExcel_Click(object sender, EventArgs e) => DoExcel();
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    private void DoPrint()
    {
        // The count includes the subtotal and total rows, but those exist only when there are
        // sales lines, so an empty result still shows this message.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("인쇄할 자료가 없습니다.", this.Text);
            return;
        }

        GridReportHelper.PrintGrid(this, dgv, "배송부서일자별원장", BuildCond());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", this.Text);
            return;
        }

        // The file title uses the padded eight-digit dates, while the condition line shows the
        // date parts exactly as typed.
        GridReportHelper.ExcelExport(this, dgv, "배송부서일자별원장 " + StYmd() + "~" + EdYmd(), BuildCond());
    }

    private string BuildCond()
    {
        var parts = new System.Collections.Generic.List<string>();
        // The dates appear in the condition line as typed, joined with dashes, without padding.
        parts.Add($"매출일 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}");
        // A department shows its full combo text when chosen; otherwise "전체" is shown. The sales
        // department is added only when one is chosen.
        parts.Add(CodeOf(cboCar).Length > 0 ? "배송부서 : " + cboCar.Text.Trim() : "배송부서 : 전체");

        string custNm = (txtCustNm.Text ?? "").Trim();
        // The customer is shown by its name text, even when no code has been picked for it.
        parts.Add(custNm.Length > 0 ? "매출처 : " + custNm : "매출처 : 전체");
        if (CodeOf(cboBuse).Length > 0)
            parts.Add("영업부서 : " + cboBuse.Text.Trim());
        return "[ " + string.Join("   ", parts) + " ]";
    }

    // ── Key Events / Focus ────────────────────────────────────────────────────
    // Enter → next control
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Only the date boxes and the code box use this handler. The name box handles its own
        // Enter in txtCustNm_KeyDown, so Enter on the last date box moves to the name box.
        var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
        for (int i = 0; i < order.Length; i++)
        {
            if (sender == order[i])
            {
                // Enter on the code box runs the search; on any other listed box, it moves focus
                // to the next box and selects its text.
                if (sender == txtCustCd) { ProSearch(); return; }
                if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                return;
            }
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // The selection is deferred with BeginInvoke until the current focus message has been
        // handled, so the focus change does not undo it.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ── Utilities ─────────────────────────────────────────────────────────────
    private string StYmd() => (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
    /// <summary>
    /// Both date helpers work the same way: month and day are padded to two digits and the whole
    /// string to eight with leading zeros, and IsYmd8 then checks the result.
    /// </summary>
    private string EdYmd() => (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

    // "코드 이름" 형식에서 코드만 추출 (빈 항목이면 "")
    private static string CodeOf(ComboBox cbo)
    {
        // An empty entry gives "". Otherwise the text up to the first space is the code: "01 본사"
        // gives "01", and text without a space is returned whole.
        string s = (cbo.Text ?? "").Trim();
        if (s.Length == 0) return "";
        int idx = s.IndexOf(' ');
        return (idx > 0 ? s.Substring(0, idx) : s).Trim();
    }

    /// <summary>
    /// Turns null into "" and trims, so every value written to the grid is a non-null string.
    /// </summary>
    private static string SS(string s) => (s ?? "").Trim();
    /// <summary>
    /// Only exact yyyyMMdd strings that form a real calendar day pass, so a month 13 or day 32 is
    /// rejected before the search runs.
    /// </summary>
    private static bool IsYmd8(string s)
        => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
               System.Globalization.DateTimeStyles.None, out _);

    private static string FmtN(decimal? v)
    {
        // Null and zero both show as blank. Other values get thousands separators and up to two
        // decimals, so 1234.567 becomes "1,234.57" and 1234.5 becomes "1,234.5".
        if (v == null || v == 0) return "";
        return v.Value.ToString("#,##0.##");
    }

    // ==========================================================================
    // REGISTRY PERSISTENCE — 값: FORM_LEFT/FORM_TOP/FORM_WIDTH/FORM_HEIGHT. 예외는 삼킴.
    // 저장은 Form_FormClosed/Form_Resize, 복원은 Form_Load.
    // ==========================================================================
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if it is missing, so the first save also
            // creates the path.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   this.Left,   Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    this.Top,    Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  this.Width,  Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { /* no throw */ }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Any value that is missing falls back to the defaults here, but a missing key returns
            // above with the designer size unchanged.
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1500));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  800));
            int x = Conversions.ToInteger(key.GetValue("FORM_LEFT",    60));
            int y = Conversions.ToInteger(key.GetValue("FORM_TOP",     60));
            // Width and height are raised to at least MinimumSize, while the position is used as
            // stored.
            this.SetBounds(x, y, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
        }
        catch { /* no throw */ }
    }
}
