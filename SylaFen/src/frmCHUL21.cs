/*
 * Shows a daily sales ledger: the user sets a date range, departments, categories, a VAT kind and
 * a customer range, and ProSearch loads matching lines from the API client when it is logged in,
 * or from the local sales service otherwise. The lines fill a read-only grid, with a customer
 * subtotal row and a day subtotal row after each group. Print and Excel export pass that grid and
 * a condition string from BuildCond to GridReportHelper. The constructor builds the controls
 * first. Load then restores the window bounds, sets today's dates and fills the combos from
 * database tables, with _loadingCbo muting the category handler. Shown allows later resizes to
 * write bounds to the current-user registry.
 */
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
namespace SylaFen
{
    /// <summary>
    /// The controls are built by hand in InitializeComponent_Impl, which the constructor calls
    /// right after the empty InitializeComponent.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmCHUL21 : Form
    {
        /// <summary>
        /// Both fonts are static, so every instance shares them, and the form's Dispose never
        /// releases them.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        // ══════════════════════════════════════════════════════════════════
        //  상태
        // ══════════════════════════════════════════════════════════════════
        private bool _formShown = false;
        /// <summary>
        /// True while combo items are being added or replaced; cboDS_SelectedIndexChanged returns
        /// early while it is set.
        /// </summary>
        private bool _loadingCbo = false;
        /// <summary>
        /// The key sits under Registry.CurrentUser and holds the four window-bound values written
        /// by SaveSettings and read by RestoreSettings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL21";

        // ══════════════════════════════════════════════════════════════════
        //  컨트롤
        // ══════════════════════════════════════════════════════════════════
        private IContainer? components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        /// <summary>
        /// Each date is split into year, month and day boxes; StYmd and EdYmd join them into one
        /// yyyyMMdd string.
        /// </summary>
        private TextBox txtSTYY;
        private TextBox txtSTMM;
        private TextBox txtSTDD;
        private Button btnStCal;
        private TextBox txtEDYY;
        private TextBox txtEDMM;
        private TextBox txtEDDD;
        private Button btnEdCal;
        private ComboBox cboBuse;
        private ComboBox cboCar;
        private ComboBox cboDS;
        private ComboBox cboJS;
        private ComboBox cboVatGb;
        private TextBox txtStCust;
        /// <summary>
        /// The code boxes are read-only and are filled only by DoCustSearch. ProSearch filters on
        /// these codes, not on the typed names.
        /// </summary>
        private TextBox txtStCode;
        private Button btnPickCust;
        private TextBox txtEdCust;
        private TextBox txtEdCode;
        private Button btnPickEdCust;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // ══════════════════════════════════════════════════════════════════
        //  생성자
        // ══════════════════════════════════════════════════════════════════
        public frmCHUL21()
        {
            // InitializeComponent_Impl creates and wires every control, so it must run before any
            // event handler can touch a control.
            InitializeComponent();
            InitializeComponent_Impl();
            // Load fires before the form is visible, so the restored bounds apply before first
            // paint.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// base.Dispose runs in the finally block, so it is still called if disposing the container
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored first. Today's dates and the combo lists do not depend on them.
            RestoreSettings();
            InitDefaults();
            LoadCombos();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Until this flag is set, Form_Resize writes nothing, so the SetBounds call in
            // RestoreSettings does not save itself back.
            _formShown = true;
            txtSTYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized form reports off-screen bounds, so closing while minimized keeps the
            // last stored values. The tab key "FRMCHUL21" matches the Tag set in
            // InitializeComponent_Impl. The cast yields null when the parent is not a frmMain, and
            // then no tab is removed.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL21");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Bounds are saved only after the form has first been shown and never while minimized,
            // so layout during load or a minimized size is not stored.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            // Every resize event writes all four values again.
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // KeyPreview is on, so F6 and Esc reach this form from any control.
                case Keys.F6: ProSearch(); return true;
                // Returning true marks the key as handled, so Esc closes the form and is not
                // passed on.
                case Keys.Escape: Close(); return true;
            }
            // Other keys get default processing, so Enter and F1 still reach the KeyDown handlers
            // of the boxes.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════════════════════════════════════════════
        //  초기화
        // ══════════════════════════════════════════════════════════════════
        private void InitDefaults()
        {
            // Both ends get today, so the default range is one day. The "MM" and "dd" formats
            // zero-pad, e.g. March 5 gives "03" and "05".
            var today = DateTime.Now;
            txtSTYY.Text = today.ToString("yyyy");
            txtSTMM.Text = today.ToString("MM");
            txtSTDD.Text = today.ToString("dd");
            txtEDYY.Text = today.ToString("yyyy");
            txtEDMM.Text = today.ToString("MM");
            txtEDDD.Text = today.ToString("dd");
        }

        // ── 콤보 로드 ─────────────────────────────────────────────────────
        //   영업부서(010,'P')  배송부서(010,'C')  대분류(021)  중분류(022, 대분류 연동)
        private void LoadCombos()
        {
            // While this flag is set the category handler ignores the SelectedIndex changes made
            // by filling; cboJS starts with only the blank item.
            _loadingCbo = true;

            // Both department combos come from the same table and differ only in the gubun value
            // passed to FillBuse.
            FillBuse(cboBuse, "P");   // 영업부서
            FillBuse(cboCar, "C");   // 배송부서

            // 대분류 (WJ021)
            cboDS.Items.Clear();
            cboDS.Items.Add("");
            try
            {
                // Each query opens its own connection, which the using declaration closes. If the
                // query fails, the error is logged and the combo keeps the blank item plus any
                // rows added before the failure.
                using var cn = DbHelper.GetMainConnection();
                // Each item is "code name", trimmed, so a blank name leaves just the code. CodeOf
                // later splits on the first space, e.g. "A1 East" gives "A1".
                foreach (var r in cn.Query<(string, string)>(
                    "SELECT code_021, name_021 FROM WJ021 WHERE saup_021=@S ORDER BY code_021 ASC",
                    new { S = AppGlobals.SaupCd }))
                    cboDS.Items.Add((r.Item1 + " " + r.Item2).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL21.LoadCombos.ds", ex); }
            // This raises cboDS_SelectedIndexChanged, but the flag is still set, so cboJS is not
            // loaded here.
            cboDS.SelectedIndex = 0;

            // 중분류 (WJ022)
            cboJS.Items.Clear();
            cboJS.Items.Add("");
            cboJS.SelectedIndex = 0;

            // 부가세 구분
            cboVatGb.Items.Clear();
            // These items are plain words with no code. ProSearch passes the combo text itself as
            // the VAT filter, and the blank item means no filter.
            cboVatGb.Items.Add("");
            cboVatGb.Items.Add("과세");
            cboVatGb.Items.Add("면세");
            cboVatGb.SelectedIndex = 0;

            // From here on, user changes to cboDS reach the handler and reload cboJS.
            _loadingCbo = false;
        }

        /// <summary>
        /// Used for both department combos. It clears the list, adds a blank first item, then adds
        /// rows for the current AppGlobals.SaupCd and the given gubun, ordered by code.
        /// </summary>
        private void FillBuse(ComboBox cbo, string gubun)
        {
            cbo.Items.Clear();
            cbo.Items.Add("");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                foreach (var r in cn.Query<(string, string)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd, G = gubun }))
                    cbo.Items.Add((r.Item1 + " " + r.Item2).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL21.FillBuse", ex); }
            // The blank item is selected, so CodeOf returns "" and the search applies no
            // department filter.
            cbo.SelectedIndex = 0;
        }

        // ── cboDS 변경 → 중분류 재로드 ────────────────────────────────────
        private void cboDS_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // While combos are being filled this handler is skipped, so adding items does not
            // trigger a reload.
            if (_loadingCbo) return;
            ReloadJungBunryu();
        }

        private void ReloadJungBunryu()
        {
            // The previous flag is saved and restored, so a call made during loading does not
            // clear the flag early.
            bool prevLoading = _loadingCbo;
            _loadingCbo = true;
            // The list is rebuilt from scratch with a blank first item, so "no filter" is always
            // available after a category change.
            cboJS.Items.Clear();
            cboJS.Items.Add("");

            // With no category chosen, cboJS keeps only the blank item. Otherwise it holds the
            // matching WJ022 rows, ordered by name rather than by code.
            string ds = CodeOf(cboDS);
            if (ds.Length > 0)
            {
                try
                {
                    using var cn = DbHelper.GetMainConnection();
                    foreach (var r in cn.Query<(string, string)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE sort_022=@D ORDER BY name_022 ASC",
                        new { D = ds }))
                        cboJS.Items.Add((r.Item1 + " " + r.Item2).Trim());
                }
                catch (Exception ex) { ErrorLogger.Log("frmCHUL21.ReloadJungBunryu", ex); }
            }
            // The selection goes back to blank, so a subcategory from the previous category is
            // never kept.
            cboJS.SelectedIndex = 0;
            _loadingCbo = prevLoading;
        }

        // ── 달력 팝업 ──
        private void btnStCal_Click(object? sender, EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnStCal, txtSTYY, txtSTMM, txtSTDD);

        /// <summary>
        /// Each calendar button passes its own three boxes, so a picked date is written into either
        /// the start parts or the end parts.
        /// </summary>
        private void btnEdCal_Click(object? sender, EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnEdCal, txtEDYY, txtEDMM, txtEDDD);

        // ── Enter 패턴 (YY→MM→DD→다음 필드) ──────────────────────────────
        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Only Enter is handled here; other keys keep their normal behavior.
            if (e.KeyCode != Keys.Return) return;
            // Suppressing the key press stops Enter from also reaching the text box itself.
            e.SuppressKeyPress = true;
            var chain = new[] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD };
            // A sender that is not in the chain gives -1 and takes the else branch. For example,
            // txtSTDD is index 2, so focus moves to txtEDYY.
            int idx = Array.IndexOf(chain, sender as TextBox);
            // Enter moves through YY, MM, DD for the start date and then the end date. The last
            // field goes to the sales-department combo.
            if (idx >= 0 && idx < chain.Length - 1)
            {
                chain[idx + 1].Focus();
                chain[idx + 1].SelectAll();
            }
            else
            {
                cboBuse.Focus();   // 일자 끝 → 영업부서
            }
        }

        /// <summary>
        /// SelectAll is posted with BeginInvoke so it runs after the Enter event has finished, not
        /// during it.
        /// </summary>
        private void txt_Enter(object? sender, EventArgs e)
        {
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ── 매출처 검색 ───────────────────────────────────────────────────
        private void txtStCust_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both search from the start box; F1 also sets Handled so no other
            // handler acts on it.
            switch (e.KeyCode)
            {
                case Keys.Return: e.SuppressKeyPress = true; DoCustSearch(true); break;
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(true); break;
            }
        }

        /// <summary>
        /// Same keys as the start box, but a pick fills only the end customer.
        /// </summary>
        private void txtEdCust_KeyDown(object? sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return: e.SuppressKeyPress = true; DoCustSearch(false); break;
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(false); break;
            }
        }

        // 시작 거래처명 = '전체' 면 코드도 비우기
        private void txtStCust_TextChanged(object? sender, EventArgs e)
        {
            // Clearing the start name also clears the end code, because a search from the start
            // box fills both ends.
            if (SS(txtStCust.Text).Length == 0) { txtStCode.Text = ""; txtEdCode.Text = ""; }
        }

        // 끝 거래처명 = '전체' 면 끝코드만 비우기
        private void txtEdCust_TextChanged(object? sender, EventArgs e)
        {
            // Only the end code is cleared. The start code and name are kept.
            if (SS(txtEdCust.Text).Length == 0) txtEdCode.Text = "";
        }

        /// <summary>
        /// The buttons run the same search as Enter and F1 in the matching name box.
        /// </summary>
        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch(true);
        private void btnPickEdCust_Click(object? sender, EventArgs e) => DoCustSearch(false);

        /// <summary>
        /// The trimmed name is the search keyword. A null result means the dialog was cancelled,
        /// and then no field changes.
        /// </summary>
        private void DoCustSearch(bool isStart)
        {
            var tb = isStart ? txtStCust : txtEdCust;
            string keyword = SS(tb.Text);
            // An empty keyword only returns focus; no search dialog opens.
            if (keyword.Length == 0) { tb.Focus(); return; }
            try
            {
                // Exceptions from the helper are logged in the catch below and are not shown to
                // the user.
                var result = CustSearchHelper.Search(keyword, "매출처", owner: this);
                if (result == null) return;

                // A start pick fills both ends with the same customer, so a single-customer search
                // needs just one pick.
                if (isStart)
                {
                    // Each code is written before its name. Setting the name raises the
                    // TextChanged handlers, which clear the codes again if the name is blank.
                    txtStCode.Text = result.CustCd; txtStCust.Text = result.Sangho;
                    txtEdCode.Text = result.CustCd; txtEdCust.Text = result.Sangho;
                }
                else
                {
                    txtEdCode.Text = result.CustCd; txtEdCust.Text = result.Sangho;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL21.DoCustSearch", ex); }
        }

        // ══════════════════════════════════════════════════════════════════
        //  조회
        // ══════════════════════════════════════════════════════════════════
        public void ProSearch()
        {
            // Both strings are padded before validation. The code does not compare start and end,
            // so a reversed range goes to the query as entered.
            var st = StYmd(); var ed = EdYmd();
            if (!IsYmd8(st) || !IsYmd8(ed))
            {
                MessageBox.Show("매출일자를 확인하세요.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // 시작 거래처명 '전체' 면 시작/끝 거래처코드 제거(전체)
            if (string.IsNullOrEmpty((txtStCust.Text ?? "").Trim()))
            { txtStCode.Text = ""; txtEdCode.Text = ""; }

            // Codes come from the read-only boxes, so a typed name with no pick gives an empty
            // code.
            string custStCd = SS(txtStCode.Text);
            string custEdCd = SS(txtEdCode.Text);
            string buse = CodeOf(cboBuse);
            string car = CodeOf(cboCar);
            string ds = CodeOf(cboDS);
            string js = CodeOf(cboJS);
            // Unlike the other combos, the VAT filter is the selected word, not a code prefix.
            string vatGb = SS(cboVatGb.Text);

            try
            {
                // The cursor and grid layout are reset in the finally block. That also covers the
                // early return when no rows are found.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the query, so a failed or empty search leaves it
                // empty.
                dgv.Rows.Clear();

                // The start code is sent only when an end code exists. For example, start "C001"
                // and end "C050" send a range, but a start code with a cleared end name sends two
                // empty codes, so no customer filter is applied.
                var q = new LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    StartYmd = st,
                    EndYmd = ed,
                    CustCd = custEdCd.Length > 0 ? custStCd : "",
                    CustCdEnd = custEdCd,
                    Buse = buse,
                    Car = car,
                    Sort1 = ds,
                    Sort2 = js,
                    VatGb = vatGb,
                };

                // When the API client is logged in the ledger comes from it, otherwise from the
                // local database. The async call is blocked on so the rest of the method runs
                // synchronously on the UI thread.
                IReadOnlyList<SaleLineDaily> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetDailySalesLedgerAsync(q).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetDailySalesLedger(q);

                // rc counts detail rows. The sub totals cover one customer within one day, and the
                // day totals cover one whole day. Both prev keys are null until the first row.
                int rc = 0;
                decimal subBox = 0, subEa = 0, subAmt = 0, subVat = 0, subHap = 0;
                decimal dayBox = 0, dayEa = 0, dayAmt = 0, dayVat = 0, dayHap = 0;
                string? prevYmd = null, prevCust = null;

                // Rows are expected ordered by date, then customer; a customer subtotal is emitted
                // whenever either key changes, so unordered input would split one customer into
                // several subtotals.
                foreach (var r in rows)
                {
                    // Keys are trimmed, so trailing spaces do not start a new group.
                    string ymd = SS(r.ymd);
                    string cust = SS(r.custcd_120);

                    // 거래처 변경 시 거래처소계
                    if (prevYmd != null)
                    {
                        // A date change closes both the customer group and the day group, customer
                        // first so its subtotal sits above the day subtotal. Both accumulators
                        // restart at zero for the new day.
                        if (prevYmd != ymd)
                        {
                            AddSubtotal("거래처소계", subBox, subEa, subAmt, subVat, subHap);
                            AddSubtotal("일자소계", dayBox, dayEa, dayAmt, dayVat, dayHap);
                            subBox = subEa = subAmt = subVat = subHap = 0;
                            dayBox = dayEa = dayAmt = dayVat = dayHap = 0;
                        }
                        else if (prevCust != cust)
                        {
                            // A customer change within the same day closes only the customer
                            // group; the day totals keep running.
                            AddSubtotal("거래처소계", subBox, subEa, subAmt, subVat, subHap);
                            subBox = subEa = subAmt = subVat = subHap = 0;
                        }
                    }

                    // The date is shown on the first line of each day; the code and name are shown
                    // on the first line of each customer within a day, and also when the day
                    // changes even if the customer is the same.
                    bool showYmd = prevYmd == null || prevYmd != ymd;
                    bool showCust = prevYmd == null || prevCust != cust || prevYmd != ymd;
                    AddDetail(r, showYmd, showCust);

                    // Null quantities and amounts count as zero in both sets of totals.
                    decimal box = r.boxqty_120 ?? 0, ea = r.eaqty_120 ?? 0;
                    decimal amt = r.amt_120 ?? 0, vat = r.vat_120 ?? 0, hap = r.hap_120 ?? 0;
                    subBox += box; subEa += ea; subAmt += amt; subVat += vat; subHap += hap;
                    dayBox += box; dayEa += ea; dayAmt += amt; dayVat += vat; dayHap += hap;

                    // For example, rows (D1,A,100), (D1,A,50), (D1,B,30), (D2,B,20) give: two
                    // details, 거래처소계 150, detail, 거래처소계 30, 일자소계 180, a D2 detail showing B again,
                    // then 거래처소계 20 and 일자소계 20 after the loop.
                    prevYmd = ymd; prevCust = cust;
                    rc++;
                }

                // With no rows the grid stays cleared and no subtotal row is added, so print and
                // export see an empty grid.
                if (rc == 0)
                {
                    lblStatus.Text = "  조회 데이타가 없습니다.";
                    MessageBox.Show("조회 데이타가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Returning here still runs the finally block, which restores the cursor and
                    // layout.
                    return;
                }

                // After the loop the last customer subtotal is added, followed by the final day
                // subtotal row.
                AddSubtotal("거래처소계", subBox, subEa, subAmt, subVat, subHap);
                AddSubtotal("일자소계", dayBox, dayEa, dayAmt, dayVat, dayHap);

                // The count uses thousands separators, e.g. 1234 shows as "1,234", and the period
                // shows the padded yyyyMMdd strings.
                lblStatus.Text = $"  조회 완료 — {rc:#,##0}건  /  기간 {st}~{ed}";
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the grid.
                ErrorLogger.Log("frmCHUL21.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        // 일자는 뒤 5자리, 코드·상호는 일자/거래처 변경 행에만
        private void AddDetail(SaleLineDaily r, bool showYmd, bool showCust)
        {
            // The date also appears on a customer-change line so each customer block carries its
            // date. Right5 keeps the last five characters, e.g. "20240315" gives "40315" and
            // "2024-03-15" gives "03-15".
            string ymdText = (showYmd || showCust) ? Right5(SS(r.ymd)) : "";
            // On continuation lines of the same customer, the code and name cells are blank.
            string custCd = showCust ? SS(r.custcd_120) : "";
            string sangho = showCust ? SS(r.sangho_030) : "";
            // 매출 외 구분값 / 면세 표시
            string gubunLbl = SS(r.gubun_120) != "매출" ? SS(r.gubun_120) : "";
            // 구분 is blank for "매출" and shows any other value. The 면세 column shows only "면세" and is
            // blank for anything else, including "과세".
            string vatLbl = SS(r.vatgb_120) == "면세" ? SS(r.vatgb_120) : "";

            // A unit price is shown only when its quantity is nonzero, e.g. box 0 and each 12
            // leave the box price blank and show the each price.
            decimal b = r.boxqty_120 ?? 0, ea = r.eaqty_120 ?? 0;
            // The 19 values follow the column order set in InitializeComponent_Impl. FmtN leaves
            // zero amounts blank.
            dgv.Rows.Add(
                ymdText, custCd, sangho,
                SS(r.junno_120), NumOrEmpty(r.seq_120), SS(r.jpcd_120),
                SS(r.jpnm_020), SS(r.unit_020), SS(r.danwi_020),
                FmtN(b), FmtN(ea),
                b != 0 ? FmtN(r.slboxga_120 ?? 0) : "",
                ea != 0 ? FmtN(r.sleaga_120 ?? 0) : "",
                FmtN(r.amt_120 ?? 0), FmtN(r.vat_120 ?? 0), FmtN(r.hap_120 ?? 0),
                gubunLbl, vatLbl, SS(r.memo_120));
        }

        /// <summary>
        /// Adds one styled subtotal row. Empty strings fill the columns that have no total.
        /// </summary>
        private void AddSubtotal(string label,
                                 decimal box, decimal ea, decimal amt, decimal vat, decimal hap)
        {
            // The label goes in the 규격 column and "소계" in the 구분 column. The argument count must
            // match the 19 grid columns.
            int idx = dgv.Rows.Add(
                "", "", "", "", "", "", "", label, "", FmtN(box), FmtN(ea), "", "",
                FmtN(amt), FmtN(vat), FmtN(hap), "소계", "", "");
            // The style is set on the row itself, which outranks the grid's alternating-row color,
            // so every subtotal row gets the same background.
            var st = dgv.Rows[idx].DefaultCellStyle;
            st.BackColor = Color.FromArgb(232, 240, 252);
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            st.ForeColor = Color.Black;         // 출력용 흑색 고정
        }

        // ══════════════════════════════════════════════════════════════════
        //  인쇄
        // ══════════════════════════════════════════════════════════════════
        private void ProPrintReport()
        {
            // The date fields are checked again because they may have changed since the last
            // search.
            if (!IsYmd8(StYmd()) || !IsYmd8(EdYmd()))
            {
                MessageBox.Show("매출일자를 확인하세요.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // This checks only the grid row count; it does not check that the grid matches the
            // current date fields.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
                return;
            }
            // The condition line is built from the current fields at print time.
            GridReportHelper.PrintGrid(this, dgv,
                "일자순매출원장", BuildCond());
            // The status is set after PrintGrid returns.
            lblStatus.Text = "  인쇄 완료  /  기간 " + StYmd() + "~" + EdYmd();
        }

        // ══════════════════════════════════════════════════════════════════
        //  버튼 이벤트
        // ══════════════════════════════════════════════════════════════════
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object? sender, EventArgs e)
        {
            // Printing starts only after the user confirms with Yes.
            if (MessageBox.Show("출력 하겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProPrintReport();
        }

        private void btnExcel_Click(object? sender, EventArgs e)
        {
            // As with printing, only the row count is checked before export.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            // The export title includes the period, e.g. "일자순매출원장 20240301~20240331".
            GridReportHelper.ExcelExport(this, dgv,
                "일자순매출원장 " + StYmd() + "~" + EdYmd(), BuildCond());
        }

        /// <summary>
        /// Opens the shared printer setup dialog, owned by this form.
        /// </summary>
        private void btnPrintSetup_Click(object? sender, EventArgs e)
            => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ── 조건 문자열 ───────────────────────────────────────────────────
        private string BuildCond()
        {
            // The date part uses the raw box text without padding, so month "3" shows as "3", not
            // "03".
            var parts = new List<string>();
            parts.Add($"매출일 : {txtSTYY.Text}-{txtSTMM.Text}-{txtSTDD.Text} ~ {txtEDYY.Text}-{txtEDMM.Text}-{txtEDDD.Text}");
            // Departments appear only when a code is selected, and then with their full "code
            // name" text.
            if (CodeOf(cboBuse).Length > 0) parts.Add("영업부서 : " + cboBuse.Text.Trim());
            if (CodeOf(cboCar).Length > 0) parts.Add("배송부서 : " + cboCar.Text.Trim());
            string cust = SS(txtStCust.Text);
            // Only the start customer name is shown, even when an end customer is set.
            if (cust.Length > 0) parts.Add("매출처 : " + cust);
            if (SS(cboVatGb.Text).Length > 0) parts.Add("부가세 : " + cboVatGb.Text.Trim());
            // Parts are joined with three spaces and wrapped in brackets, e.g. "[ 매출일 : 2024-03-01
            // ~ 2024-03-31   영업부서 : A1 East ]".
            return "[ " + string.Join("   ", parts) + " ]";
        }

        // ══════════════════════════════════════════════════════════════════
        //  유틸
        // ══════════════════════════════════════════════════════════════════
        private string StYmd() =>
            txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0');
        /// <summary>
        /// PadLeft only adds zeros. Text longer than its width stays as typed, so a five-digit year
        /// makes nine characters, and IsYmd8 rejects it.
        /// </summary>
        private string EdYmd() =>
            txtEDYY.Text.Trim().PadLeft(4, '0') + txtEDMM.Text.Trim().PadLeft(2, '0') + txtEDDD.Text.Trim().PadLeft(2, '0');

        /// <summary>콤보박스 "코드 이름" 형식에서 코드(앞부분)만 반환</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // Combo text has the form "code name"; the code is the text before the first space.
            // The blank first item gives "", which means no filter.
            string t = (cbo.Text ?? "").Trim();
            // The blank first item lands here and means no filter.
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            // sp is never 0 after the trim. With no space, the whole text is the code, e.g. "A1"
            // gives "A1".
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        /// <summary>
        /// Null becomes "" and surrounding spaces are trimmed; many comparisons in this form rely
        /// on it.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();
        private static string Right5(string s)
        {
            s = SS(s);
            // Text shorter than five characters is returned whole, e.g. "2024" stays "2024".
            return s.Length < 5 ? s : s.Substring(s.Length - 5);
        }
        /// <summary>
        /// A null sequence number shows as an empty cell.
        /// </summary>
        private static string NumOrEmpty(int? v) => v == null ? "" : v.Value.ToString();
        /// <summary>
        /// Both dates must parse as exact yyyyMMdd. StYmd pads each part, so "3" as a month becomes
        /// "03".
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Zero shows as an empty cell, and up to two decimals are kept, e.g. 1234.5 gives
        /// "1,234.5" and 0 gives "".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // ══════════════════════════════════════════════════════════════════
        //  설정 저장 / 복원 (HKCU\...\frmCHUL21)
        // ══════════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // Registry errors are swallowed; losing the window position must not stop the form
                // from closing or resizing.
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // CreateSubKey creates the key when it is missing.
                if (rk == null) return;
                rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved. The form then keeps the
                // 1340x760 size set in InitializeComponent_Impl.
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                // Conversions.ToInteger converts whatever type is stored. If any value fails to
                // convert, the exception is swallowed before SetBounds, so no bounds change.
                int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1320));
                int h = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 760));
                int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT", 40));
                int t = Conversions.ToInteger(rk.GetValue("FORM_TOP", 40));
                // Stored sizes are raised to MinimumSize. The registry defaults are used only when
                // the key exists but a value is missing.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ══════════════════════════════════════════════════════════════════
        //  UI 초기화
        // ══════════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Every control is created first, then events are wired, then layout and styling run
            // between SuspendLayout and ResumeLayout.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSTYY = new TextBox();
            txtSTMM = new TextBox();
            txtSTDD = new TextBox();
            btnStCal = new Button();
            txtEDYY = new TextBox();
            txtEDMM = new TextBox();
            txtEDDD = new TextBox();
            btnEdCal = new Button();
            cboBuse = new ComboBox();
            cboCar = new ComboBox();
            cboDS = new ComboBox();
            cboJS = new ComboBox();
            cboVatGb = new ComboBox();
            txtStCust = new TextBox();
            txtStCode = new TextBox();
            btnPickCust = new Button();
            txtEdCust = new TextBox();
            txtEdCode = new TextBox();
            btnPickEdCust = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ──
            btnSearch.Click += btnSearch_Click;
            // Toolbar buttons call the same methods as the F6 and Esc keys.
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            // Each date box gets the Enter chain and select-on-focus.
            foreach (var tb in new[] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            btnStCal.Click += btnStCal_Click;
            btnEdCal.Click += btnEdCal_Click;
            // Only cboDS has a change handler. The other combos are read when ProSearch runs.
            cboDS.SelectedIndexChanged += cboDS_SelectedIndexChanged;
            txtStCust.KeyDown += txtStCust_KeyDown;
            txtStCust.TextChanged += txtStCust_TextChanged;
            btnPickCust.Click += btnPickCust_Click;
            txtEdCust.KeyDown += txtEdCust_KeyDown;
            txtEdCust.TextChanged += txtEdCust_TextChanged;
            btnPickEdCust.Click += btnPickEdCust_Click;

            // Layout is suspended until the ResumeLayout and PerformLayout calls at the end of
            // this method.
            SuspendLayout();

            // ── Form ──
            Text = "배송장";
            // The tag matches the key passed to RemoveMenuTab when the form closes.
            Tag = "FRMCHUL21";
            BackColor = Color.FromArgb(240, 242, 248);
            // Without auto-scaling, the fixed pixel positions below are used unchanged at any DPI.
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings also raises stored sizes to this minimum.
            MinimumSize = new Size(1100, 620);
            // KeyPreview lets the form see key strokes before the focused control does.
            KeyPreview = true;
            Size = new Size(1340, 760);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // DarkRenderer paints the toolbar in one flat color.
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄", Color.FromArgb(180, 90, 30));
            SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ── 검색 패널 ──
            pnlSearch.Dock = DockStyle.Top;
            // The height fits two rows of headers and inputs; the second row of inputs ends at
            // y=112.
            pnlSearch.Height = 118;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // Row 1 (y=1): 매출일 / 영업부서 / 배송부서 ──────────────────────
            AddHdr(pnlSearch, "매출일", 2, 1, 328);
            // Start year, month and day sit side by side at x=2, 50 and 84, followed by the
            // calendar button at 120.
            StyleNum(txtSTYY, 2, 23, 48);
            StyleNum(txtSTMM, 50, 23, 34);
            StyleNum(txtSTDD, 84, 23, 34);
            // IME input is disabled on the date boxes, since they take digits only.
            txtSTYY.ImeMode = ImeMode.Disable; txtSTMM.ImeMode = ImeMode.Disable; txtSTDD.ImeMode = ImeMode.Disable;
            StylePick(btnStCal, 120, 23);
            pnlSearch.Controls.Add(new Label
            {
                Text = "~",
                Location = new Point(160, 23),
                Size = new Size(12, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = _tbFont
            });
            StyleNum(txtEDYY, 178, 23, 48);
            StyleNum(txtEDMM, 226, 23, 34);
            StyleNum(txtEDDD, 260, 23, 34);
            txtEDYY.ImeMode = ImeMode.Disable; txtEDMM.ImeMode = ImeMode.Disable; txtEDDD.ImeMode = ImeMode.Disable;
            StylePick(btnEdCal, 296, 23);

            AddHdr(pnlSearch, "영업부서", 330, 1, 150); StyleCbo(cboBuse, 330, 23, 150);
            AddHdr(pnlSearch, "배송부서", 480, 1, 150); StyleCbo(cboCar, 480, 23, 150);

            // Row 2 (y=64): 매출처 범위 / 대분류 / 중분류 / 부가세
            AddHdr(pnlSearch, "매출처", 2, 64, 522);
            // The name boxes switch the IME to Hangul so names can be typed directly.
            StyleTxt(txtStCust, 2, 88, 150); txtStCust.ImeMode = ImeMode.Hangul;
            StyleCode(txtStCode, 152, 88, 70);
            StylePick(btnPickCust, 222, 88); btnPickCust.Text = "찾기";
            // Each find button gets a new font after StylePick has set the calendar glyph and its
            // symbol font.
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            pnlSearch.Controls.Add(new Label
            {
                Text = "~",
                Location = new Point(256, 88),
                Size = new Size(14, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = _tbFont
            });
            StyleTxt(txtEdCust, 270, 88, 150); txtEdCust.ImeMode = ImeMode.Hangul;
            StyleCode(txtEdCode, 420, 88, 70);
            StylePick(btnPickEdCust, 490, 88); btnPickEdCust.Text = "찾기";
            btnPickEdCust.Font = new Font("굴림", 9f, FontStyle.Bold);

            AddHdr(pnlSearch, "대분류", 524, 64, 150); StyleCbo(cboDS, 524, 88, 150);
            AddHdr(pnlSearch, "중분류", 674, 64, 150); StyleCbo(cboJS, 674, 88, 150);
            AddHdr(pnlSearch, "부가세", 824, 64, 80); StyleCbo(cboVatGb, 824, 88, 80);

            pnlSearch.Controls.AddRange(new Control[]
            {
                txtSTYY, txtSTMM, txtSTDD, btnStCal,
                txtEDYY, txtEDMM, txtEDDD, btnEdCal,
                cboBuse, cboCar,
                txtStCust, txtStCode, btnPickCust,
                txtEdCust, txtEdCode, btnPickEdCust,
                cboDS, cboJS, cboVatGb
            });

            // ── 그리드 ──
            ConfigGrid(dgv);
            // The grid fills the space the other docked controls leave.
            dgv.Dock = DockStyle.Fill;

            // The 19 columns here set the order that AddDetail and AddSubtotal fill.
            dgv.Columns.Add(NewCol("일자", 72, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드", 84, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전표", 56, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("순", 44, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번", 100, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 56, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
            // The quantity and price columns must stay next to each other for ApplyQtyGroupHeader
            // to group them.
            dgv.Columns.Add(NewCol("박스수", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가", 84, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 84, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 96, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("면세", 56, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항", 140, ContentAlignment.MiddleLeft));

            // Runs after all columns exist, because it finds them by header text.
            ApplyQtyGroupHeader(dgv);
            // Black is kept fixed on the grid, the columns and the subtotal rows so printed output
            // stays black.
            dgv.DefaultCellStyle.ForeColor = Color.Black; // 출력용 흑색 고정
            // Sorting is off so subtotal rows stay below their detail rows.
            foreach (DataGridViewColumn c in dgv.Columns)
            { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            // Spring lets the label take the width left over in the status bar.
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is applied from the last added control to the first. The status bar takes
            // the bottom, the toolbar the top, the panel sits below the toolbar, and the grid
            // fills what remains.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            // Each call ties one year/month/day trio together.
            DateInputFormatter.Attach(txtSTYY, txtSTMM, txtSTDD);
            DateInputFormatter.Attach(txtEDYY, txtEDMM, txtEDDD);
            // Layout was suspended at the start of this method; PerformLayout applies the docking
            // once.
            ResumeLayout(false);
            PerformLayout();
        }

        // ══════════════════════════════════════════════════════════════════
        //  UI 헬퍼
        // ══════════════════════════════════════════════════════════════════
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The width is the text measured in _lblFont plus 14 pixels of padding; the height is
            // fixed at 20.
            lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Header labels take the width passed in and a fixed height of 22.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        // 숫자(년/월/일) 입력칸 — 굴림 Bold, 좌측 정렬
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            // Sets the date boxes' position, size, font, border and left alignment in one call.
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Left;
        }
        private static void StyleTxt(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }
        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            // The code boxes are read-only and grey, so only a customer search can set them.
            tb.ReadOnly = true; tb.BackColor = Color.FromArgb(235, 235, 235); tb.TextAlign = HorizontalAlignment.Left;
        }
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont;
            // DropDownList limits the text to loaded items, so CodeOf only sees "code name"
            // strings or the blank item.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        private static void StylePick(Button btn, int x, int y)
        {
            // Sets the calendar glyph. The customer buttons overwrite this text afterwards.
            // TabStop is off, so Tab skips these buttons.
            btn.Text = "📅"; btn.SetBounds(x, y, 34, 26);
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = Color.FromArgb(60, 80, 120); btn.ForeColor = Color.White;
            btn.Font = new Font("Segoe UI Symbol", 10f, FontStyle.Regular);
            btn.Cursor = Cursors.Hand; btn.TabStop = false;
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            // The grid is read-only as a whole; NewCol's columns are also set read-only.
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            // Header text uses the shared bold grid font, like the subtotal rows.
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Alternating rows are tinted, except subtotal rows, which set their own row color.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>수량/단가 인접 열 상단 그룹("수량/단가")만 추가. 단일 열은 헤더/정렬 변경 없음.</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // Columns are adjacent when their display positions differ by exactly one; a missing
            // column has index -1 and is never adjacent.
            bool Adj(int a, int l) => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                // Each index stays -1 when its header is not found.
                int iBox = -1, iEa = -1, iTot = -1, iBoxGa = -1, iEaGa = -1;
                foreach (DataGridViewColumn c in g.Columns)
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
                // Each span pairs a caption with the column indexes it covers. subHeaders maps a
                // column index to its lower caption.
                var spans = new System.Collections.Generic.List<(string Caption, int[] Idx)>();
                var subHeaders = new System.Collections.Generic.Dictionary<int, string>();
                if (Adj(iBox, iEa))
                {
                    subHeaders[iBox] = "박스"; subHeaders[iEa] = "낱개";
                    // "총수량" joins the quantity group only when it directly follows 낱개수. No such
                    // column is added here, so the group has two columns.
                    if (Adj(iEa, iTot))
                    {
                        spans.Add(("수량", new[] { iBox, iEa, iTot })); subHeaders[iTot] = "총수량";
                    }
                    else spans.Add(("수량", new[] { iBox, iEa }));
                }
                // The price group is checked separately, so it can exist without the quantity
                // group.
                if (Adj(iBoxGa, iEaGa))
                {
                    spans.Add(("단가", new[] { iBoxGa, iEaGa }));
                    subHeaders[iBoxGa] = "박스"; subHeaders[iEaGa] = "낱개";
                }
                // Group headers are attached only when at least one group exists, and a failure is
                // logged, so the grid still works without them.
                if (spans.Count > 0) GridGroupHeader.Attach(g, spans, subHeaders);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL21.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width,
                                                 ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped; every other alignment becomes
            // MiddleLeft.
            var acm = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                    : align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                    : DataGridViewContentAlignment.MiddleLeft;
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle
            { Alignment = acm, ForeColor = Color.Black };   // 출력용 흑색 고정
            return col;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // Every toolbar button gets a fixed 108x36 size, white text and its own background
            // color.
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(108, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White; btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        /// <summary>
        /// The renderer takes its colors from DarkColors instead of the default professional table.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// Begin, middle and end use the same color, so no gradient appears, and the border matches
        /// it.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
