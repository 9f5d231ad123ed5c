/*
 * Shows a profit ledger of sales by day for a date range, with optional department, delivery
 * department, customer and product filters. ProSearch gets the sales rows from the web API client
 * when it is logged in, or from the local database otherwise. It lists each row with profit as the
 * sale total minus the cost total, adds a subtotal row after each run of one day and a grand total
 * row, and fills a separate one-row totals grid. OpenFrom and OpenForBuse let a form under the
 * same frmMain open this form, fill its filters on the open instance and run the search. Window
 * bounds are kept in the current user's registry. The two combos are backed by maps from display
 * text to code, filled by LoadCombos.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    [DesignerGenerated()]
    public class frmPRO003 : Form
    {

        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that holds the form's last left, top, width and
        /// height; SaveSettings writes it and RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmPRO003";
        /// <summary>
        /// Set only in Form_Shown. Until then Form_Resize skips saving, so size changes during
        /// construction and RestoreSettings are not written back to the registry.
        /// </summary>
        private bool _formShown;
        private System.ComponentModel.IContainer components;

        // 부서/배송부서 콤보 백킹
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Both maps go from a combo's display text ("code name") to the bare code. The blank entry
        /// maps to an empty code, and SelectComboByCode can add entries for codes that were not
        /// loaded from the table.
        /// </summary>
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        /// <summary>
        /// The order matters here. ApplyGridGroupHeader finds its columns by header text, so it has
        /// to run after InitializeComponent_Impl has added the grid columns. The form events are
        /// hooked last.
        /// </summary>
        public frmPRO003()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            ApplyGridGroupHeader(dgv);
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ══════════════════════════════════════════════
        //  폼 이벤트
        // ══════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored in Load, after InitializeComponent_Impl has set MinimumSize,
            // which RestoreSettings uses as the lower limit for width and height.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From this point on, every resize that is not a minimize saves the bounds.
            _formShown = true;
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's bounds are not stored, so the registry keeps the last
            // non-minimized values. The tab key removed from the parent matches the Tag set in
            // InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMPRO003");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Each qualifying resize rewrites all four registry values, so the stored bounds
            // follow the last resize.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ══════════════════════════════════════════════
        //  키 처리
        // ══════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F6 searches. F9 prints and F10 exports the main grid with the condition line from
            // BuildCond. F12 opens printer setup and Escape closes the form. Handled keys return
            // true so they go no further, and every other key falls through to the base handling.
            switch (keyData)
            {
                case Keys.F6: ProSearch();                                                         return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "일자별이익원장", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "일자별이익원장", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this);                             return true;
                case Keys.Escape: Close();                                                         return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════════════════════════
        //  초기화
        // ══════════════════════════════════════════════
        private void InitDateInputs()
        {
            // 시작일·종료일 모두 당일로 채운다.
            var now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy"); txtStMM.Text = now.ToString("MM"); txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy"); txtEdMM.Text = now.ToString("MM"); txtEdDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// MDI 메뉴로 일자별이익원장을 열고 
        /// 매출일자 + 매출처 채우고 조회 자동 실행.
        /// </summary>
        internal static void OpenFrom(Form owner,
            string stY, string stM, string stD,
            string edY, string edM, string edD,
            string custCd, string custNm)
        {
            // Works only when the caller is an MDI child of a frmMain; in any other case it
            // returns without opening anything.
            var mf = owner?.MdiParent as frmMain;
            if (mf == null) return;
            // OpenMenuForm is given the same key that InitializeComponent_Impl puts in Tag. The
            // loop then picks the first MDI child that is a frmPRO003 with that Tag and stops. If
            // none matches, nothing is searched.
            mf.OpenMenuForm("FRMPRO003", "일자별이익원장");
            // 열린 MDI 자식 중 FRMPRO003 인스턴스를 찾아 조회.
            foreach (Form ch in mf.MdiChildren)
            {
                if (ch is frmPRO003 frm && string.Equals((ch.Tag ?? "").ToString().Trim(), "FRMPRO003", StringComparison.OrdinalIgnoreCase))
                {
                    frm.OpenForCustomer(stY, stM, stD, edY, edM, edD, custCd, custNm);
                    return;
                }
            }
        }

        /// <summary>열려 있는 폼에 매출일자·매출처를 채우고 조회.</summary>
        public void OpenForCustomer(string stY, string stM, string stD,
            string edY, string edM, string edD,
            string custCd, string custNm)
        {
            // The six date texts go in as given; ProSearch pads month and day itself.
            txtStYY.Text = stY; txtStMM.Text = stM; txtStDD.Text = stD;
            txtEdYY.Text = edY; txtEdMM.Text = edM; txtEdDD.Text = edD;
            // The name is written before the code, because the name's TextChanged handler clears
            // txtCustCd on any change.
            txtCustNm.Text = custNm; txtCustCd.Text = custCd;
            ProSearch();
        }

        /// <summary>
        /// MDI 메뉴로 일자별이익원장을 열고, 열려 있는 인스턴스에서
        /// 부서/배송부서 조건으로 조회 실행.
        /// </summary>
        internal static void OpenForBuse(Form owner,
            string stY, string stM, string stD,
            string edY, string edM, string edD,
            string buseCd, string carCd)
        {
            // Same lookup as OpenFrom, but it passes department and delivery codes to
            // SearchForBuse instead of a customer.
            var mf = owner?.MdiParent as frmMain;
            if (mf == null) return;
            mf.OpenMenuForm("FRMPRO003", "일자별이익원장");
            foreach (Form ch in mf.MdiChildren)
            {
                if (ch is frmPRO003 frm && string.Equals((ch.Tag ?? "").ToString().Trim(), "FRMPRO003", StringComparison.OrdinalIgnoreCase))
                {
                    frm.SearchForBuse(stY, stM, stD, edY, edM, edD, buseCd, carCd);
                    return;
                }
            }
        }

        /// <summary>OpenForBuse가 호출 — 부서/배송부서 콤보를 선택하고 매출처/상품 조건을 비운 뒤 조회 실행.</summary>
        internal void SearchForBuse(string stY, string stM, string stD,
            string edY, string edM, string edD,
            string buseCd, string carCd)
        {
            txtStYY.Text = stY; txtStMM.Text = stM; txtStDD.Text = stD;
            txtEdYY.Text = edY; txtEdMM.Text = edM; txtEdDD.Text = edD;
            // SelectComboByCode turns each code back into the combo's display entry, and adds an
            // entry when the code was not loaded.
            SelectComboByCode(cboBuseCd, _buseMap, buseCd);
            SelectComboByCode(cboCarCd,  _carMap,  carCd);
            // Clearing the name boxes fires their TextChanged handlers, which also clear the
            // codes. The codes are then cleared directly as well, so this search runs with no
            // customer or product filter.
            txtCustNm.Text = ""; txtCustCd.Text = "";
            txtJpNm.Text = "";   txtJpCd.Text = "";
            ProSearch();
        }

        /// <summary>
        /// Selects the combo entry whose mapped code equals the given code. A code that is found in
        /// the map but whose display text is not an item moves on to the next match. A code with no
        /// usable match is added as its own entry.
        /// </summary>
        private static void SelectComboByCode(ComboBox cbo, Dictionary<string, string> map, string code)
        {
            code = (code ?? "").Trim();
            // A null or blank code selects index 0, which LoadCombos always fills with the empty
            // entry, meaning no filter.
            if (code.Length == 0) { if (cbo.Items.Count > 0) cbo.SelectedIndex = 0; return; }
            // 매핑에 있으면 그 key, 없으면 code 자체로 Items 찾기
            foreach (var kv in map)
            {
                // The code is compared with the trimmed map values, ignoring case. The map key is
                // the display text, and it has to be an item for the selection to take, because
                // both combos are DropDownList.
                if (string.Equals((kv.Value ?? "").Trim(), code, StringComparison.OrdinalIgnoreCase))
                {
                    int idx = cbo.Items.IndexOf(kv.Key);
                    if (idx >= 0) { cbo.SelectedIndex = idx; return; }
                }
            }
            // Unknown code, for example "Z9": the map gets "Z9"→"Z9", an item "Z9" is added if it
            // is missing, and that item is selected, so GetBuseCd or GetCarCd later returns "Z9".
            // ContainsKey avoids a duplicate-key exception when the same code comes in again.
            if (!map.ContainsKey(code)) map.Add(code, code);
            int i2 = cbo.Items.IndexOf(code);
            if (i2 < 0) i2 = cbo.Items.Add(code);
            cbo.SelectedIndex = i2;
        }

        private void LoadCombos()
        {
            // Both combos and maps are reset and start with an empty entry at index 0, so index 0
            // exists even when the query below fails.
            cboBuseCd.Items.Clear(); _buseMap.Clear();
            cboBuseCd.Items.Add(""); _buseMap.Add("", "");
            cboCarCd.Items.Clear(); _carMap.Clear();
            cboCarCd.Items.Add(""); _carMap.Add("", "");
            try
            {
                // Both lists come from the same table, told apart by gubun_010 ('P' for the
                // department combo, 'C' for the delivery combo). Each is filtered by the current
                // AppGlobals.SaupCd and ordered by code.
                using (var conn = DbHelper.GetMainConnection())
                {
                    var buseList = conn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var r in buseList)
                    {
                        // The display text is code and name joined by a space and trimmed; for
                        // example, code "10" and name "Sales" give "10 Sales". When two rows give
                        // the same display text, both are listed, but the map keeps the code of
                        // the first.
                        string disp = (r.code_010 + " " + r.name_010).Trim();
                        cboBuseCd.Items.Add(disp);
                        if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, r.code_010);
                    }
                    var carList = conn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var r in carList)
                    {
                        string disp = (r.code_010 + " " + r.name_010).Trim();
                        cboCarCd.Items.Add(disp);
                        if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, r.code_010);
                    }
                }
            }
            catch (System.Exception ex) { ErrorLogger.Log("frmPRO003.LoadCombos", ex); }
            // Reached whether or not loading failed. Errors are only logged, which leaves just the
            // blank entries to select.
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
        }

        /// <summary>
        /// Gives the department filter code. Blank text gives an empty code, meaning no filter. A
        /// display text in the map gives its mapped code. Any other text gives the part before the
        /// first space, for example "20 Warehouse" gives "20". Because the text is trimmed first,
        /// text without a space is returned whole.
        /// </summary>
        private string GetBuseCd()
        {
            string disp = (cboBuseCd.Text ?? "").Trim();
            if (disp.Length == 0) return "";
            if (_buseMap.TryGetValue(disp, out var code)) return code;
            // "X 영업부" 형식 — 첫 토큰
            int sp = disp.IndexOf(' ');
            return sp > 0 ? disp.Substring(0, sp) : disp;
        }

        /// <summary>
        /// Same rules as GetBuseCd, applied to the delivery combo and _carMap.
        /// </summary>
        private string GetCarCd()
        {
            string disp = (cboCarCd.Text ?? "").Trim();
            if (disp.Length == 0) return "";
            if (_carMap.TryGetValue(disp, out var code)) return code;
            int sp = disp.IndexOf(' ');
            return sp > 0 ? disp.Substring(0, sp) : disp;
        }

        // ══════════════════════════════════════════════
        //  매출처 / 상품검색 이벤트
        // ══════════════════════════════════════════════
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both open the customer search. SuppressKeyPress keeps the key from
            // reaching the text box.
            switch (e.KeyCode)
            {
                case Keys.Return:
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

        /// <summary>
        /// Changing the name also drops the stored code, so a changed or cleared field no longer
        /// filters the search by the old customer.
        /// </summary>
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            DoCustSearch();
        }

        /// <summary>
        /// An empty name only moves focus back to the box. Otherwise the name is the search key. A
        /// null result leaves both boxes as they were, and an exception is logged without any
        /// message to the user.
        /// </summary>
        private void DoCustSearch()
        {
            string key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0)
            {
                txtCustNm.Focus();
                return;
            }

            try
            {
                var r = CustSearchHelper.Search(key, "매출처", "", this);
                if (r == null) return;
                // The name is set before the code. Setting the name fires txtCustNm_TextChanged,
                // which clears the code, so the reverse order would leave the code empty.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("frmPRO003.DoCustSearch", ex);
            }
        }

        /// <summary>
        /// Same key handling as txtCustNm_KeyDown, but for the product search.
        /// </summary>
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    DoJpSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJpSearch();
                    break;
            }
        }

        /// <summary>
        /// Like the customer name, changing the product name clears the stored product code, so an
        /// edited name no longer filters by the old product.
        /// </summary>
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e)
        {
            DoJpSearch();
        }

        /// <summary>
        /// Same flow as DoCustSearch, using JepumSearchHelper: an empty name refocuses the box, a
        /// null result changes nothing, and errors are only logged.
        /// </summary>
        private void DoJpSearch()
        {
            string key = (txtJpNm.Text ?? "").Trim();
            if (key.Length == 0)
            {
                txtJpNm.Focus();
                return;
            }
            try
            {
                var r = JepumSearchHelper.Search(key, "", "", "", "", "", this);
                if (r == null) return;
                // The name is set before the code for the same reason as in DoCustSearch:
                // txtJpNm_TextChanged clears txtJpCd.
                txtJpNm.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("frmPRO003.DoJpSearch", ex);
            }
        }

        // ══════════════════════════════════════════════
        //  날짜 Enter 이동 + 포커스 이벤트
        // ══════════════════════════════════════════════
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Attached to the six date boxes and the two code boxes. Enter moves focus to the next
            // box in the array and selects its text. On txtJpCd, the last box, it runs the search
            // instead. For example, Enter in txtEdDD moves to txtCustNm, and Enter in txtCustCd
            // moves to txtJpNm.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            var boxes = new TextBox[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
            for (int i = 0; i < boxes.Length; i++)
            {
                if (sender == boxes[i])
                {
                    if (sender == txtJpCd) { ProSearch(); break; }
                    if (i + 1 < boxes.Length) { boxes[i + 1].Focus(); boxes[i + 1].SelectAll(); }
                    break;
                }
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is posted with BeginInvoke, so it runs after the Enter event has returned
            // rather than inside it.
            if (sender is TextBox tb)
                BeginInvoke(new System.Action(() => tb.SelectAll()));
        }

        // ══════════════════════════════════════════════
        //  PRO_Search — 매출장 + 이익 계산
        // ══════════════════════════════════════════════
        private void ProSearch()
        {
            // Month and day are padded to two digits before the year, month and day texts are
            // joined, for example "2026"+"1"+"31" gives "20260131".
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The outer PadLeft(8) only adds zeros in front when the whole string is shorter than
            // eight characters. For example, a year "26" with "1" and "5" gives "260105" and then
            // "00260105".
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The filters use the code boxes, not the names. A name typed without picking a search
            // result leaves its code empty, and so it does not filter.
            string custCd = txtCustCd.Text.Trim();
            string jpCd   = txtJpCd.Text.Trim();
            string buseCd = GetBuseCd();
            string carCd  = GetCarCd();
            string saup   = AppGlobals.SaupCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are emptied before the query, so after an error they show only what
                // was added before it. ResumeLayout in the finally block matches these
                // SuspendLayout calls.
                dgv.SuspendLayout(); dgv.Rows.Clear();
                dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

                // Grand totals over all data rows. They feed both the [합계] row and the single
                // dgvHap row.
                decimal gransAmt = 0, gransVat = 0, gransHap = 0, gransWon = 0, gransPrf = 0;
                // 일자별 소계용
                decimal dayAmt = 0, dayVat = 0, dayHap = 0, dayWon = 0, dayPrf = 0;
                // prevYmd stays null until the first row is handled, which marks the first row as
                // the start of a new day.
                string prevYmd = null;
                string prevCustCd = null;
                int totalRows = 0;

                // 로그인 상태면 WebApi, 아니면 로컬 DB에서 직접 조회.
                var query = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = saup, StartYmd = stDate, EndYmd = edDate,
                    CustCd = custCd.Length > 0 ? custCd : null,
                    JpCd = jpCd.Length > 0 ? jpCd : null,
                    Buse = buseCd.Length > 0 ? buseCd : null,
                    Car = carCd.Length > 0 ? carCd : null
                };
                // Empty filters go into the query as null. When the client is logged in, the API
                // result is waited on synchronously, so the UI thread blocks until the rows
                // arrive.
                System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.SalesRow> rows;
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                               .GetProfitLedger(query);
                else
                {
                    var res = QuatafenApiClient.Instance.GetSaleProfitLedgerAsync(query).GetAwaiter().GetResult();
                    rows = res;
                }

                foreach (var d in rows)
                {
                    // Null amounts count as zero in the cells and in all totals.
                    decimal amt = d.amt_120.GetValueOrDefault();
                    decimal vat = d.vat_120.GetValueOrDefault();
                    decimal hap = d.hap_120.GetValueOrDefault();
                    decimal ibh = d.ibhap_120.GetValueOrDefault();   // 원가 합계
                    // Profit is the sale total (hap) minus the cost total (ibhap); for example,
                    // hap 11,000 and ibhap 8,000 give 3,000.
                    decimal ibp = d.hap_120.GetValueOrDefault() - ibh;
                    string gubun   = (d.gubun_120  ?? "").Trim();
                    string vatgb   = (d.vatgb_120  ?? "").Trim();
                    string ymdStr  = (d.ymd ?? "").Trim();
                    string custCdRow = (d.custcd_120 ?? "").Trim();

                    // 일자 그룹 변경 → 전날 소계
                    if (prevYmd != null && (prevYmd ?? "") != (ymdStr ?? ""))
                    {
                        // A subtotal is added whenever the date differs from the previous row's
                        // date, so grouping follows runs of consecutive rows. Getting one subtotal
                        // per day needs the rows to arrive ordered by date. The day totals reset
                        // right after each subtotal.
                        AddDaySum(prevYmd, dayAmt, dayVat, dayHap, dayWon, dayPrf);
                        dayAmt = 0; dayVat = 0; dayHap = 0; dayWon = 0; dayPrf = 0;
                    }

                    // 일자는 일자 변경 시, 매출처는 일자 또는 매출처 변경 시만 표시
                    bool ymdChanged = (prevYmd ?? "") != (ymdStr ?? "") || prevYmd == null;
                    // Trace with rows (0131, C1), (0131, C1), (0131, C2), (0201, C2). The first
                    // row shows the date and C1, the second shows neither, and the third shows
                    // only C2. Then the 0131 subtotal is added, and the fourth row shows the date
                    // and C2 again, because a new day always reprints the customer.
                    bool custChanged = ymdChanged || custCdRow != prevCustCd;

                    string dayCell = ymdChanged ? FormatYmdYY(ymdStr) : "";
                    string custCdCell = custChanged ? custCdRow : "";
                    string custNmCell = custChanged ? (d.sangho_030 ?? "").Trim() : "";

                    // The cells follow the 21 columns in the order InitializeComponent_Impl adds
                    // them. A gubun of "매출" and a vatgb of "과세" are left blank; all other values
                    // are shown as given.
                    dgv.Rows.Add(
                        dayCell,
                        custCdCell,
                        custNmCell,
                        (d.jpcd_120 ?? "").Trim(),
                        (d.jpnm_020 ?? "").Trim(),
                        (d.unit_020 ?? "").Trim(),
                        (d.danwi_020 ?? "").Trim(),
                        FmtN(d.boxqty_120),
                        FmtN(d.eaqty_120),
                        FmtN(d.totqty_120),
                        FmtN(d.slboxga_120),
                        FmtN(d.sleaga_120),
                        FmtN(amt),
                        FmtN(vat),
                        FmtN(hap),
                        FmtN(ibh),
                        FmtN(ibp),
                        FmtRate(ibp, hap),
                        gubun == "매출" ? "" : gubun,
                        vatgb == "과세" ? "" : vatgb,
                        (d.memo_120 ?? "").Trim()
                    );
                    totalRows++;

                    // Day totals and grand totals add the same five values from each row.
                    dayAmt += amt; dayVat += vat; dayHap += hap; dayWon += ibh; dayPrf += ibp;
                    gransAmt += amt; gransVat += vat; gransHap += hap; gransWon += ibh; gransPrf += ibp;

                    prevYmd = ymdStr;
                    prevCustCd = custCdRow;
                }

                // 마지막 일자 소계
                if (prevYmd != null)
                    AddDaySum(prevYmd, dayAmt, dayVat, dayHap, dayWon, dayPrf);

                // ══ 종합 합계 row (원가 포함) ══
                if (totalRows > 0)
                {
                    // The grand total row is added only when there are data rows, after the last
                    // day subtotal. It uses the same 21-cell layout as AddDaySum, with its label
                    // in the 상호 column.
                    int rIdx = dgv.Rows.Add(
                        "", "", "[합계]",
                        "", "", "", "",
                        "", "", "",
                        "", "",
                        FmtN(gransAmt),
                        FmtN(gransVat),
                        FmtN(gransHap),
                        FmtN(gransWon),
                        FmtN(gransPrf),
                        FmtRate(gransPrf, gransHap),
                        "", "", ""
                    );
                    var sumCs = dgv.Rows[rIdx].DefaultCellStyle;
                    sumCs.BackColor = Color.FromArgb(255, 245, 220);
                    sumCs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                    sumCs.ForeColor = Color.Black;
                }

                // ══ 이익계산 박스 행 ══
                dgvHap.Rows.Add(
                    FmtN(gransAmt),
                    FmtN(gransVat),
                    FmtN(gransHap),
                    FmtN(gransWon),
                    FmtN(gransPrf),
                    FmtRate(gransPrf, gransHap)
                );
                // dgvHap gets one row on each search that does not fail, all zeros when nothing
                // matched, because it was cleared above.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

                // Row 0 is the row just added, since the grid was cleared at the start of the
                // search.
                var hapCs = dgvHap.Rows[0].DefaultCellStyle;
                hapCs.BackColor = Color.FromArgb(255, 245, 220);
                hapCs.Font = new Font("굴림", 10F, FontStyle.Bold);
                hapCs.ForeColor = Color.Black;

                // The count covers data rows only; subtotal and total rows are not counted. The
                // dates shown are the padded ones sent in the query.
                lblStatus.Text = $"  조회 완료 — 전체자료수:{totalRows:#,##0}건   /   매출일 {stDate}~{edDate}";
                if (totalRows == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (System.Exception ex)
            {
                // Any failure while loading or filling is logged and shown in a message box. Rows
                // added before the failure stay in the grids.
                ErrorLogger.Log("frmPRO003.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                dgv.ResumeLayout(); dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>일자 소계 row.</summary>
        private void AddDaySum(string ymd, decimal amt, decimal vat, decimal hap, decimal won, decimal prf)
        {
            // Called from ProSearch before the first row of a new day and once after the loop. It
            // adds a row labelled with the short date, for example "▶ 소계 [26-01-31]", with the
            // five day totals and their rate in the money columns.
            int rIdx = dgv.Rows.Add(
                "", "", "▶ 소계 [" + FormatYmdYY(ymd) + "]",
                "", "", "", "",
                "", "", "",
                "", "",
                FmtN(amt),
                FmtN(vat),
                FmtN(hap),
                FmtN(won),
                FmtN(prf),
                FmtRate(prf, hap),
                "", "", ""
            );
            var cs = dgv.Rows[rIdx].DefaultCellStyle;
            cs.BackColor = Color.FromArgb(226, 234, 248);
            cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            cs.ForeColor = Color.Black;
        }

        /// <summary>"20260131" → "26-01-31"</summary>
        private static string FormatYmdYY(string ymd)
        {
            // Non-digits are removed first, so "2026-01-31" also gives "26-01-31". With fewer than
            // eight digits, the trimmed input is returned unchanged. Only the first eight digits
            // are used.
            string n = new string((ymd ?? "").Where(char.IsDigit).ToArray());
            if (n.Length < 8) return (ymd ?? "").Trim();
            return n.Substring(2, 2) + "-" + n.Substring(4, 2) + "-" + n.Substring(6, 2);
        }

        /// <summary>
        /// Up to two decimals, with thousands separators and no trailing zeros; for example, 1234.5
        /// gives "1,234.5" and 1000 gives "1,000". A null value prints as "0".
        /// </summary>
        private static string FmtN(decimal? v) => (v ?? 0M).ToString("#,##0.##");
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// The rate is a percent, truncated toward zero to two decimals. Profit 1,234 on 5,000
        /// gives 1234/5000×10000 = 2468, then 24.68. Profit -1 on 3 gives -33.33. A zero base
        /// returns "0.00", while zero profit on a nonzero base prints "0".
        /// </summary>
        private static string FmtRate(decimal profit, decimal @base)
        {
            if (@base == 0) return "0.00";
            decimal r = Math.Truncate(profit / @base * 100m * 100m) / 100m;
            return r.ToString("0.##");
        }

        // ══════════════════════════════════════════════
        //  조회조건 텍스트
        // ══════════════════════════════════════════════
        private string BuildCond()
        {
            // The raw box texts are used here, without padding, so the printed condition shows the
            // dates as typed, for example "2026-1-5". The combos add their display text, not their
            // code.
            string st = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
            string ed = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            string cond = "매출일 : " + st + " ~ " + ed;
            string bu = (cboBuseCd.Text ?? "").Trim();
            if (bu.Length > 0) cond += "    영업부서 : " + bu;
            string ca = (cboCarCd.Text ?? "").Trim();
            if (ca.Length > 0) cond += "    배송부서 : " + ca;
            string c1 = (txtCustNm.Text ?? "").Trim();
            if (c1.Length > 0) cond += "    매출처 : " + c1;
            string c2 = (txtJpNm.Text ?? "").Trim();
            if (c2.Length > 0) cond += "    상품 : " + c2;
            return cond;
        }

        // ══════════════════════════════════════════════
        //  툴바 버튼
        // ══════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        /// <summary>
        /// These toolbar buttons call the same actions as F9, F10, F12 and Escape in ProcessCmdKey.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "일자별이익원장", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, "일자별이익원장", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ══════════════════════════════════════════════
        //  레지스트리
        // ══════════════════════════════════════════════
        private void SaveSettings()
        {
            // Writes the current Left, Top, Width and Height as DWORD values, creating the key if
            // it is missing. Any exception is ignored.
            try
            {
                using (var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // A missing key leaves the size set in InitializeComponent_Impl. A missing value
                // falls back to 50, 50, 1600 or 820. Width and height are raised to at least
                // MinimumSize; left and top are used as stored. A conversion error skips SetBounds
                // entirely.
                using (var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    SetBounds(
                        Conversions.ToInteger(rk.GetValue("FORM_LEFT",   50)),
                        Conversions.ToInteger(rk.GetValue("FORM_TOP",    50)),
                        Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH",  1600)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 820)),  MinimumSize.Height));
                }
            }
            catch { }
        }

        // ══════════════════════════════════════════════
        //  UI 생성
        // ══════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Builds the whole UI in code: toolbar, search panel, totals grid, main grid and
            // status bar. Assigning each control to its property also attaches its event handlers
            // through the property setter.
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
            btnStPick = new Button();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnEdPick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            dgv = new DataGridView();
            dgvHap = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text = "일자별이익원장";
            // Tag is the key OpenFrom and OpenForBuse match when they look for this form among the
            // MDI children.
            Tag = "FRMPRO003";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // MinimumSize is also the lower limit RestoreSettings applies to the stored width and
            // height.
            MinimumSize = new Size(1500, 720);
            KeyPreview = true;
            Size = new Size(1600, 820);

            // ── 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            // Each button gets a letter icon drawn by Ic and its own background color. The
            // captions list the same keys that ProcessCmdKey handles.
            SetTsBtn(btnSearch,     "조회(F6)",  Ic("S"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,      "인쇄(F9)",  Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // ── 검색 패널
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            // DropDownList allows only listed entries, which is why SelectComboByCode adds a
            // missing code as an item before selecting it.
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 596, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 856, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);

            // ── 이익계산 박스
            ConfigGrid(dgvHap, 30);
            // The totals grid uses the same six headers, in the same order, as the main grid's
            // money columns, and the values ProSearch writes follow that order.
            dgvHap.Dock = DockStyle.Top;
            dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("공급가", 140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출",   140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("원가",   140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익",   130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익율",  80, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn col in dgvHap.Columns)
                col.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 본 그리드
            ConfigGrid(dgv, 28);
            // The column order here is the cell order that ProSearch and AddDaySum write.
            // ApplyGridGroupHeader finds the quantity and price pairs by these header texts.
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("일자",      85, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드",      55, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",     150, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번",      55, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",     180, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",      75, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위",      40, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수",    50, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수",    50, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량",    55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가",    65, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가",    65, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가",    85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세",    75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출",      85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("원가",      85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익",      80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익율",    50, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분",      45, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세",      45, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항",  90, ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is off for every column. Sorting would move subtotal and total rows away
            // from the rows they sum.
            foreach (DataGridViewColumn col in dgv.Columns)
                col.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docked controls are laid out from the last added to the first. The status bar and
            // toolbar take their edges first, the search panel and totals grid stack under the
            // toolbar, and dgv, added first, fills the space that is left.
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Toolbar renderer whose color table paints the gradient and the border in the toolbar's
        /// own dark blue, so the bar looks flat.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        /// <summary>
        /// 그리드 상단에 선택적 2차 헤더행(그룹 헤더) 부착.
        /// 헤더 텍스트가 "박스수"+"낱개수"인 인접 컬럼 쌍에는 "수량" 그룹이 붙고,
        /// "박스가"+"낱개가" 쌍에 "단가" 그룹이 붙는다. 해당 컬럼이 없으면 그 그룹만 생략.
        /// 박스수→낱개수 쌍에 "총수량"이 바로 따라오면 "수량" 그룹을 3칸(박스/낱개/총수량)으로 확장.
        /// </summary>
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                // For this form's grid, the headers give 박스수 7, 낱개수 8, 총수량 9, 박스가 10 and 낱개가 11,
                // so 수량 spans columns 7 to 9 and 단가 spans 10 and 11. A header "수량" also counts as
                // the total column, and if a header appears twice, the later index wins.
                int boxQtyIdx = -1, eaQtyIdx = -1, totQtyIdx = -1, boxGaIdx = -1, eaGaIdx = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": boxQtyIdx = c.Index; break;
                        case "낱개수": eaQtyIdx = c.Index; break;
                        case "총수량": case "수량": totQtyIdx = c.Index; break;
                        case "박스가": boxGaIdx = c.Index; break;
                        case "낱개가": eaGaIdx = c.Index; break;
                    }
                }
                var groups = new System.Collections.Generic.List<(string text, int[] cols)>();
                var subHeaders = new System.Collections.Generic.Dictionary<int, string>();
                if (boxQtyIdx >= 0 && eaQtyIdx == boxQtyIdx + 1)
                {
                    bool hasTot = totQtyIdx == eaQtyIdx + 1;
                    groups.Add(("수량", hasTot ? new[] { boxQtyIdx, eaQtyIdx, totQtyIdx } : new[] { boxQtyIdx, eaQtyIdx }));
                    subHeaders[boxQtyIdx] = "박스";
                    subHeaders[eaQtyIdx] = "낱개";
                    if (hasTot) subHeaders[totQtyIdx] = "총수량";
                }
                if (boxGaIdx >= 0 && eaGaIdx == boxGaIdx + 1)
                {
                    groups.Add(("단가", new[] { boxGaIdx, eaGaIdx }));
                    subHeaders[boxGaIdx] = "박스";
                    subHeaders[eaGaIdx] = "낱개";
                }
                // When no pair is found, the grid is passed to Detach instead. Any exception here
                // is only logged.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, subHeaders);
                else
                    GridGroupHeader.Detach(g);
            }
            catch (System.Exception ex) { ErrorLogger.Log("frmPRO003.ApplyGridGroupHeader", ex); }
        }

        /// <summary>
        /// Read-only grid with single full-row selection, no row headers, and no rows added or
        /// deleted by the user. rowH sets the row template height: 30 for the totals grid and 28
        /// for the main grid.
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
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hd = g.ColumnHeadersDefaultCellStyle;
            hd.BackColor = Color.FromArgb(51, 68, 100); hd.ForeColor = Color.White;
            hd.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hd.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight carry over; every other ContentAlignment becomes
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            var a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
            }
            var cs = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
            if (isLabel)
            {
                cs.BackColor = Color.FromArgb(230, 235, 248);
                cs.Font = new Font("굴림", 10F, FontStyle.Bold);
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = cs };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // Fixed 110 by 32 size with the icon on the left and the caption on the right; the
            // text is white on the given background.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            // Draws the letter in white, centered on a 20 by 20 bitmap, which matches the
            // toolbar's ImageScalingSize.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10F, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        #region Windows Form Designer generated code

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        // ── 툴바
        private ToolStrip _tsMain;
        internal virtual ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _tsMain; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _tsMain = value; }
        }

        private ToolStripButton _btnSearch;
        /// <summary>
        /// Setting the property moves the Click handler from the old button to the new one. This is
        /// how the assignments in InitializeComponent_Impl wire each toolbar button.
        /// </summary>
        internal virtual ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }

        private ToolStripButton _btnPrint;
        internal virtual ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPrint; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; }
        }

        private ToolStripButton _btnExcel;
        internal virtual ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnExcel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; }
        }

        private ToolStripButton _btnPrintSetup;
        internal virtual ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPrintSetup; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; }
        }

        private ToolStripButton _btnClose;
        internal virtual ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnClose; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }

        // ── 검색 패널 컨트롤
        private Panel pnlSearch;

        private TextBox _txtStYY;
        /// <summary>
        /// Each date box gets ymd_KeyDown for Enter navigation and txt_Enter for selecting its text
        /// on focus.
        /// </summary>
        internal virtual TextBox txtStYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtStYY; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; } _txtStYY = value; if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; } }
        }

        private TextBox _txtStMM;
        internal virtual TextBox txtStMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtStMM; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; } _txtStMM = value; if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; } }
        }

        private TextBox _txtStDD;
        internal virtual TextBox txtStDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtStDD; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; } _txtStDD = value; if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; } }
        }

        private Button _btnStPick;
        internal virtual Button btnStPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnStPick; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _btnStPick = value; }
        }

        private TextBox _txtEdYY;
        internal virtual TextBox txtEdYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtEdYY; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; } _txtEdYY = value; if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; } }
        }

        private TextBox _txtEdMM;
        internal virtual TextBox txtEdMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtEdMM; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; } _txtEdMM = value; if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; } }
        }

        private TextBox _txtEdDD;
        internal virtual TextBox txtEdDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtEdDD; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; } _txtEdDD = value; if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; } }
        }

        private Button _btnEdPick;
        internal virtual Button btnEdPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnEdPick; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _btnEdPick = value; }
        }

        private ComboBox _cboBuseCd;
        internal virtual ComboBox cboBuseCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboBuseCd; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _cboBuseCd = value; }
        }

        private ComboBox _cboCarCd;
        internal virtual ComboBox cboCarCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboCarCd; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _cboCarCd = value; }
        }

        private TextBox _txtCustNm;
        /// <summary>
        /// The customer name box gets its own KeyDown for the search and a TextChanged handler that
        /// clears the code. It does not get ymd_KeyDown, so Enter here searches instead of moving
        /// on.
        /// </summary>
        internal virtual TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtCustNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null) { _txtCustNm.KeyDown -= txtCustNm_KeyDown; _txtCustNm.TextChanged -= txtCustNm_TextChanged; _txtCustNm.Enter -= txt_Enter; }
                _txtCustNm = value;
                if (_txtCustNm != null) { _txtCustNm.KeyDown += txtCustNm_KeyDown; _txtCustNm.TextChanged += txtCustNm_TextChanged; _txtCustNm.Enter += txt_Enter; }
            }
        }

        private TextBox _txtCustCd;
        /// <summary>
        /// The code boxes use ymd_KeyDown, so Enter in txtCustCd moves on to txtJpNm and Enter in
        /// txtJpCd runs the search.
        /// </summary>
        internal virtual TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtCustCd; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; } _txtCustCd = value; if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; } }
        }

        private Button _btnPickCust;
        internal virtual Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPickCust; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click; _btnPickCust = value; if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click; }
        }

        private TextBox _txtJpNm;
        internal virtual TextBox txtJpNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtJpNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtJpNm != null) { _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm.TextChanged -= txtJpNm_TextChanged; _txtJpNm.Enter -= txt_Enter; } _txtJpNm = value; if (_txtJpNm != null) { _txtJpNm.KeyDown += txtJpNm_KeyDown; _txtJpNm.TextChanged += txtJpNm_TextChanged; _txtJpNm.Enter += txt_Enter; } }
        }

        private TextBox _txtJpCd;
        internal virtual TextBox txtJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtJpCd; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtJpCd != null) { _txtJpCd.KeyDown -= ymd_KeyDown; _txtJpCd.Enter -= txt_Enter; } _txtJpCd = value; if (_txtJpCd != null) { _txtJpCd.KeyDown += ymd_KeyDown; _txtJpCd.Enter += txt_Enter; } }
        }

        private Button _btnPickJp;
        internal virtual Button btnPickJp
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPickJp; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click; _btnPickJp = value; if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click; }
        }

        // ── 그리드
        private DataGridView _dgvHap;
        /// <summary>
        /// Holds the one-row totals grid that ProSearch clears and refills on each search.
        /// </summary>
        internal virtual DataGridView dgvHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _dgvHap; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _dgvHap = value; }
        }

        private DataGridView _dgv;
        internal virtual DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _dgv; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _dgv = value; }
        }

        // ── 상태바
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        #endregion
    }
}
