/*
 * A sales ledger window for one customer over a date range. Form_Load restores saved bounds,
 * applies the user's sales scope and fills in the dates. ProSearch then gets the ledger through
 * the API client when logged in, or through the local service otherwise. It writes an
 * opening-balance row, one row per line, and a subtotal row per date into the main grid, keeping a
 * running balance. It writes the totals into the lower grid. Print and Excel export read both
 * grids together with the period and customer strings built from the inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Models;

namespace SylaFen
{
    public class frmSALE004 : Form
    {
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
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private DataGridView dgvHap;
        private Splitter splitter;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Overriding this switches OpenDb, DbProvider and DbSaup to the other data source
        /// together, so the connection, the provider and the business-unit code always come from
        /// the same source.
        /// </summary>
        protected virtual bool UseBonsa => false;

        protected Microsoft.Data.SqlClient.SqlConnection OpenDb()
        {
            if (!UseBonsa) return DbHelper.GetMainConnection();
            return BonsaDb.Open();
        }

        protected SylaFen.Core.Data.IDbConnectionProvider DbProvider
        {
            get
            {
                if (!UseBonsa) return WinFormsDbConnectionProvider.Instance;
                return BonsaDbConnectionProvider.Instance;
            }
        }

        protected string DbSaup => !UseBonsa ? AppGlobals.SaupCd : BonsaDb.Saup;

        /// <summary>
        /// When a subclass turns this on, Rt passes titles and header strings through BuyerTerms.Tr
        /// before printing or export; otherwise strings are used unchanged.
        /// </summary>
        protected virtual bool BuyerView => false;

        private string Rt(string s) => !BuyerView ? s : BuyerTerms.Tr(s);

        /// <summary>
        /// The registry key is built from the runtime type name, so each subclass keeps its own
        /// saved window bounds.
        /// </summary>
        private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

        /// <summary>
        /// With a fixed customer, the customer inputs are locked and the search panel is reworked
        /// to dates only. The summary panel is then placed again at x 328, where
        /// InitializeComponent_Impl puts the customer inputs, so it replaces the one placed at 588.
        /// </summary>
        protected virtual void ApplyScope()
        {
            Scope.LockCustInputs(txtCustNm, txtCustCd, new Control[] { btnPickCust });
            if (Scope.HasFixCust)
            {
                SaleReportHelper.KeepDateConditionOnly(pnlSearch, 328, -1, -1);
                _sum = SaleSumPanel.PlaceExt(pnlSearch, 328, 1, 23, 100);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        /// <summary>
        /// InitializeComponent is empty; all controls and event wiring come from
        /// InitializeComponent_Impl, which must run before any handler is attached.
        /// </summary>
        public frmSALE004()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Order matters: bounds are restored first, the scope may then rearrange the search panel,
        /// and the dates are filled last.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyScope();
            InitDateInputs();
        }

        private bool _formShown;
        SaleSumPanel? _sum;

        /// <summary>
        /// _formShown keeps Form_Resize from saving bounds during startup layout and the SetBounds
        /// call in RestoreSettings.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            if (Scope.HasFixCust) txtStYY.Focus(); else txtCustNm.Focus();
        }
        /// <summary>
        /// Bounds of a minimized window are not a usable restore size, so saving is skipped in that
        /// state.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }
        /// <summary>
        /// KeyPreview is set in InitializeComponent_Impl, so these keys reach here from any focused
        /// control. They repeat the toolbar actions for search, print and Excel, and Escape closes
        /// the form.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintSale004Report(this, dgv, dgvHap,
                    Rt("매출처원장"), Rt(BuildPeriodStr()), Rt(BuildCustDisplay()), BuyerView); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale004(this, dgv, dgvHap,
                    Rt("매출처원장"), Rt(BuildPeriodStr()), Rt(BuildCustDisplay()), BuyerView); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // 조회 화면에서 코드 입력
        internal void SearchFrom(string sy, string sm, string sd, string ey, string em, string ed, string custCd, string custNm)
        {
            // The date text is copied as given, without validation; ProSearch pads and joins it
            // later.
            txtStYY.Text = sy; txtStMM.Text = sm; txtStDD.Text = sd;
            txtEdYY.Text = ey; txtEdMM.Text = em; txtEdDD.Text = ed;
            // The name is set before the code because changing the name clears the code in
            // txtCustNm_TextChanged. With a fixed customer, the locked inputs keep their values.
            if (!Scope.HasFixCust) { txtCustNm.Text = custNm; txtCustCd.Text = custCd; }
            ProSearch();
        }

        /// <summary>
        /// The default range runs from the first of the current month to today, so on the 15th of
        /// March 2024 the range is 2024-03-01 to 2024-03-15.
        /// </summary>
        private void InitDateInputs()
        {
            var today = DateTime.Now;
            var first = new DateTime(today.Year, today.Month, 1);
            txtStYY.Text = first.ToString("yyyy"); txtStMM.Text = first.ToString("MM"); txtStDD.Text = "01";
            txtEdYY.Text = today.ToString("yyyy"); txtEdMM.Text = today.ToString("MM"); txtEdDD.Text = today.ToString("dd");
        }

        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true; e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            // Any change of the name also clears the code, so an old pick cannot be searched with an
            // empty or different name.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

        /// <summary>
        /// The search needs a non-empty keyword. A quick count query first screens out keywords
        /// that match nothing, so no empty picker opens. The picker result then fills both the name
        /// and the code.
        /// </summary>
        private void DoCustSearch()
        {
            if (Scope.HasFixCust) return;
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                // A null result means the picker closed without a choice, and the inputs stay as
                // they are.
                var r = CustSearchHelper.Search(kw, "매출처", "", this, null, Scope.Sacd, null, false);
                if (r == null) return;
                // The name must be written before the code, because setting the name fires
                // txtCustNm_TextChanged, which blanks the code.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE004.DoCustSearch", ex); }
        }

        /// <summary>
        /// A customer matches by exact code or by a name containing the keyword. Only rows of the
        /// two customer kinds listed are counted, within the current business unit.
        /// </summary>
        private bool CustExists(string kw)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using var db = OpenDb();
                // If the query throws, this reports true, so the picker still opens and does its
                // own search.
                return db.ExecuteScalar<int>(
                    @"SELECT COUNT(*) FROM WJ030 WHERE saup_030 = @S
                      AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                      AND (custgb_030 = '매출처' OR custgb_030 = '매출입')",
                    new { S = DbSaup, K = kw, KL = "%" + kw + "%" }) > 0;
            }
            catch { return true; }
        }

        private void ProSearch()
        {
            // Each part is trimmed and month and day are left-padded to two digits, so year 2024,
            // month 3 and day 5 give 20240305.
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // PadLeft(8) only acts on short input: year "24", month "3" and day "5" give "240305"
            // and then "00240305".
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string custCd = txtCustCd.Text.Trim();

            // Only the code is checked, and the name field clears it on every edit, so a typed
            // name must be confirmed through the picker before searching.
            if (custCd.Length == 0) { MessageBox.Show("거래처를 입력 후 조회하세요.", Text); txtCustNm.Focus(); return; }

            string saup = DbSaup;
            decimal prevBalance = 0;

            try
            {
                Cursor = Cursors.WaitCursor;
                // The grids and the summary are emptied before the scope check. A return from that
                // check leaves them blank, and the finally block still restores layout and the
                // cursor.
                dgv.SuspendLayout();
                dgvHap.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.Rows.Clear();
                _sum?.Clear();

                var q = new LedgerQuery { Saup = saup, StartYmd = stDate, EndYmd = edDate, CustCd = custCd };
                if (!Scope.Apply(q, this, Text)) return;
                // The API call is awaited synchronously, so the window stays blocked until the
                // ledger arrives.
                SaleLedgerData data = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleLedgerAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(DbProvider)).GetSaleLedger(q);
                prevBalance = data.PrevBalance;
                AddInitialRow(prevBalance);

                // Lines are grouped by date string and sorted by key. Eight-digit dates therefore
                // come out in date order, and lines within a date keep the order they arrived in.
                var dateGroups = data.Lines
                    .GroupBy(d => d.ymd_120)
                    .OrderBy(g => g.Key)
                    .ToList();

                decimal totRowAmt = 0, totRowVat = 0, totRowHap = 0;

                foreach (var dg in dateGroups)
                {
                    string dateStr = dg.Key;
                    var rows = dg.ToList();
                    decimal subAmt = 0, subVat = 0, subHap = 0;

                    string saleDt = YmdShort(dateStr);

                    foreach (var dt in rows)
                    {
                        // The balance runs across all dates: starting at 1,000 with lines of 500
                        // and -200, the rows show 1,500 and 1,300.
                        prevBalance += dt.hap_120 ?? 0;

                        // Only an exact trimmed match is shown in these two columns; any other
                        // value shows blank. _sum still receives the raw type value.
                        string gubun = (dt.gubun_120 ?? "").Trim() == "반품" ? "반품" : "";
                        string vatGb = (dt.vatgb_120 ?? "").Trim() == "면세" ? "면세" : "";

                        dgv.Rows.Add(
                            saleDt,
                            (dt.jpcd_120 ?? "").Trim(),
                            (dt.jpnm_020 ?? "").Trim(),
                            (dt.unit_020 ?? "").Trim(),
                            FmtN(dt.boxqty_120),
                            FmtN(dt.eaqty_120),
                            FmtN(dt.totqty_120),
                            FmtN(dt.slboxga_120),
                            FmtN(dt.sleaga_120),
                            FmtN(dt.amt_120),
                            FmtN(dt.vat_120),
                            FmtN(dt.hap_120),
                            FmtN(prevBalance),
                            gubun,
                            vatGb
                        );

                        subAmt += dt.amt_120 ?? 0;
                        subVat += dt.vat_120 ?? 0;
                        subHap += dt.hap_120 ?? 0;
                        _sum?.AddLine(dt.gubun_120, dt.vatgb_120 ?? "", dt.amt_120 ?? 0, dt.vat_120 ?? 0, dt.hap_120 ?? 0);
                    }

                    // 일자 소계
                    if (rows.Count > 0)
                    {
                        // The subtotal row sums this date's lines and repeats the balance after
                        // its last line, so the example above shows 300 and 1,300.
                        int si = dgv.Rows.Add("", "", $"[소계 {FormatYmd(dateStr)}]",
                            "", "", "", "", "", "",
                            FmtN(subAmt), FmtN(subVat), FmtN(subHap), FmtN(prevBalance), "", "");
                        var sr = dgv.Rows[si];
                        sr.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
                        sr.DefaultCellStyle.ForeColor = Color.Black;
                    }

                    totRowAmt += subAmt;
                    totRowVat += subVat;
                    totRowHap += subHap;
                }

                // The lower grid gets one row with the sums of every line and, in the last column,
                // the final running balance.
                dgvHap.Rows.Add(FmtN(totRowAmt), FmtN(totRowVat), FmtN(totRowHap), FmtN(prevBalance));
                var totRow = dgvHap.Rows[dgvHap.Rows.Count - 1];
                totRow.HeaderCell.Value = "매출합";

                _sum?.Show();
                // FmtN leaves zero blank, while the N0 format prints a zero balance as "0".
                lblStatus.Text = $"  조회 완료 — 매출액 {FmtN(totRowHap)}  /  최종잔액 {prevBalance:N0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE004.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout(); dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// This row carries only the opening balance in the balance column and uses the subtotal
        /// colour. It must be added before any line, because every later balance builds on it.
        /// </summary>
        private void AddInitialRow(decimal bal)
        {
            // 기초잔액 행
            int i = dgv.Rows.Add("", "", "기초", "", "", "", "", "", "", "", "", "", FmtN(bal), "", "");
            var r = dgv.Rows[i];
            r.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
            r.DefaultCellStyle.ForeColor = Color.Black;
        }

        /// <summary>
        /// "20240305" becomes "24-03-05". A null, or a string shorter than eight characters, is
        /// returned as is, with null turned into "".
        /// </summary>
        private static string YmdShort(string ymd)
        {
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return $"{ymd.Substring(2,2)}-{ymd.Substring(4,2)}-{ymd.Substring(6,2)}";
        }
        /// <summary>
        /// "20240305" becomes "2024년03월05일". A short string is returned unchanged, and null stays
        /// null.
        /// </summary>
        private static string FormatYmd(string ymd)
        {
            if (ymd == null || ymd.Length < 8) return ymd;
            return Strings.Mid(ymd, 1, 4) + "년" + Strings.Mid(ymd, 5, 2) + "월" + Strings.Mid(ymd, 7, 2) + "일";
        }
        /// <summary>
        /// Zero and null both show as an empty cell. At most two decimals are kept, so 1234.5 shows
        /// as "1,234.5" and 1234.567 as "1,234.57".
        /// </summary>
        private static string FmtN(decimal? v) => (!v.HasValue || v.Value == 0) ? "" : v.Value.ToString("#,##0.##");
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        /// <summary>인쇄·엑셀 제목 아래 기간 문구 (「01-01-01 ~ 12-31…」과 동일한 하이픈 표기).</summary>
        private string BuildPeriodStr()
        {
            // Unlike ProSearch, the year is not padded, so year "24" appears as "24" in the
            // printed period.
            string yy(TextBox t) => t.Text.Trim();
            string mm(TextBox t) => t.Text.Trim().PadLeft(2, '0');
            string dd(TextBox t) => t.Text.Trim().PadLeft(2, '0');
            return $"{yy(txtStYY)}-{mm(txtStMM)}-{dd(txtStDD)} ~ {yy(txtEdYY)}-{mm(txtEdMM)}-{dd(txtEdDD)}";
        }

        /// <summary>인쇄 header·excel 제목 셀 거래처 줄. 기간 바로 아래.</summary>
        private string BuildCustDisplay()
        {
            return Scope.AppendTo(BuildCustDisplayCore());
        }

        /// <summary>
        /// Both parts give "name (code)", one part gives that part alone, and neither gives "".
        /// </summary>
        private string BuildCustDisplayCore()
        {
            string nm = (txtCustNm.Text ?? "").Trim();
            string cd = (txtCustCd.Text ?? "").Trim();
            if (nm.Length == 0 && cd.Length == 0) return "";
            if (cd.Length > 0 && nm.Length > 0) return nm + " (" + cd + ")";
            return nm.Length > 0 ? nm : cd;
        }

        // 툴바/버튼
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Print and Excel pass both grids, so the report contains whatever the last search left in
        /// them, including the subtotal and opening rows.
        /// </summary>
        private void btnPrint_Click(object? sender, EventArgs e) =>
            GridReportHelper.PrintSale004Report(this, dgv, dgvHap,
                Rt("매출처원장"), Rt(BuildPeriodStr()), Rt(BuildCustDisplay()), BuyerView);
        private void btnExcel_Click(object? sender, EventArgs e) =>
            GridReportHelper.ExcelExportSale004(this, dgv, dgvHap,
                Rt("매출처원장"), Rt(BuildPeriodStr()), Rt(BuildCustDisplay()), BuyerView);
        private void btnPrintSetup_Click(object? sender, EventArgs e) =>
            AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        /// <summary>
        /// Enter moves focus along the date boxes and then to the customer name. The name box has
        /// its own KeyDown handler, so in this list it is only a focus target. Enter in the code
        /// box, or in the last date box when the customer is fixed, runs the search.
        /// </summary>
        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (Scope.HasFixCust && sender == txtEdDD) { ProSearch(); return; }
            var ctrls = new TextBox[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
            for (int i = 0; i < ctrls.Length; i++)
                if (sender == ctrls[i])
                {
                    if (sender == txtCustCd) { ProSearch(); return; }
                    if (i + 1 < ctrls.Length) { ctrls[i + 1].Focus(); ctrls[i + 1].SelectAll(); }
                    return;
                }
        }
        private void txt_Enter(object? sender, EventArgs e)
        {
            // The selection is posted to run after the focus change finishes, so it is not undone
            // by the caret placement that follows the Enter event.
            if (sender is TextBox tb) BeginInvoke(new Action(tb.SelectAll));
        }

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or makes it, and any registry failure is ignored, so
                // closing or resizing never fails over saved settings.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }
        /// <summary>
        /// If the key is missing, the size set in InitializeComponent_Impl stays. A missing value
        /// falls back to 1500x800 at (60, 60), and the size is raised to MinimumSize if it is
        /// smaller.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ================================================================
        // UI 구성
        // ================================================================
        private void InitializeComponent_Impl()
        {
            // Every control is created here rather than in InitializeComponent, so all fields are
            // non-null before the handlers below are attached.
            tsMain = new ToolStrip(); btnSearch = new(); btnPrint = new(); btnExcel = new();
            btnPrintSetup = new(); btnClose = new();
            pnlSearch = new Panel();
            txtStYY = new(); txtStMM = new(); txtStDD = new();
            txtEdYY = new(); txtEdMM = new(); txtEdDD = new(); btnStPick = new(); btnEdPick = new();
            txtCustNm = new(); txtCustCd = new(); btnPickCust = new();
            dgvHap = new(); splitter = new();
            dgv = new();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            // All six date boxes share one Enter-key handler, so focus can step through them in
            // order.
            foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter += txt_Enter;
            // The code box shares the date handler, so Enter there starts the search.
            txtCustCd.KeyDown += ymd_KeyDown;
            txtCustCd.Enter += txt_Enter;
            btnPickCust.Click += btnPickCust_Click;

            SuspendLayout();

            // Form
            Text = "매출처원장"; Tag = "FRMSALE004";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1400, 700);
            KeyPreview = true;
            Size = new Size(1500, 800);

            // ── ToolStrip ────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose
            });

            // ── 조회조건 Panel ──────────────────────────────────────
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // The x offsets 0, 328 and 588 lay the date range, the customer inputs and the summary
            // panel side by side in one row. ApplyScope reuses 328 when the customer inputs are
            // removed.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23,
                txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            _sum = SaleSumPanel.Place(pnlSearch, 588, 1, 23, 115);
            pnlSearch.Height = 48;

            // ── dgvHap ──────────────────────────────────────────────
            ConfigGrid(dgvHap, 30);
            dgvHap.Dock = DockStyle.Bottom;
            dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("공급가", 160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세", 140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("금액", 160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미수", 180, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn dc in dgvHap.Columns) dc.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── splitter ────────────────────────────────────────────
            splitter.Dock = DockStyle.Bottom;
            splitter.Height = 4;
            splitter.BackColor = Color.FromArgb(180, 190, 220);

            // ── dgv 메인 ────────────────────────────────────────────
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            // 데이터 그리드도 조회/인쇄/엑셀에서 같은 컬럼 집합 — AddMainCols 한 곳에서 정의
            AddMainCols(dgv);
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic sort mode stops header clicks from reordering rows. This matters
            // because the balance column depends on row order.
            foreach (DataGridViewColumn dc in dgv.Columns) dc.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── StatusStrip ─────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docked controls are laid out from the last added to the first. So the status strip
            // and toolbar claim their edges first, then the search panel, the totals grid and the
            // splitter, and the fill grid gets what is left.
            Controls.Add(dgv);
            Controls.Add(splitter);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 입력 자동 포맷
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }
        /// <summary>메인 데이터 그리드 컬럼 — 조회 그리드와 인쇄/엑셀이 같은 순서·폭을 공유.</summary>
        private void AddMainCols(DataGridView g)
        {
            g.Columns.Add(NewCol("일자", 70, ContentAlignment.MiddleCenter));
            g.Columns.Add(NewCol("품번", 60, ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("박스수", 50, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("낱개수", 50, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("총수량", 60, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("박스가", 85, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("낱개가", 85, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("부가세", 80, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("현미수", 100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("구분", 60, ContentAlignment.MiddleCenter));
            g.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));
        }

        /// <summary>
        /// Grids are read-only with single full-row selection. Alternating rows are left white, so
        /// only the opening and subtotal rows stand out.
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
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// "수량 / 박스·낱개·총수량" + "단가 / 박스·낱개" 2단 그룹 머리글.
        /// </summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // 좌열 바로 다음에 우열이 붙어 있는지 확인
            bool Adj(int a, int l) => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            // Columns are found by header text, and a group is formed only when its columns sit
            // next to each other by DisplayIndex. With the column order in AddMainCols, the
            // quantity group spans three columns and the price group two. If anything throws, it
            // is logged and the grid keeps plain headers.
            try
            {
                int qtyBox = -1, qtyEa = -1, qtyTot = -1, pxBox = -1, pxEa = -1;
                foreach (DataGridViewColumn c in g.Columns)
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": qtyBox = c.Index; break;
                        case "낱개수": qtyEa = c.Index; break;
                        case "총수량": qtyTot = c.Index; break;
                        case "박스가": pxBox = c.Index; break;
                        case "낱개가": pxEa = c.Index; break;
                    }
                var groups = new List<(string, int[])>();
                var labels = new Dictionary<int, string>();
                // The total-quantity column joins the quantity group only if it directly follows
                // the piece-count column. Otherwise the group covers the box and piece columns
                // alone.
                if (Adj(qtyBox, qtyEa))
                {
                    labels[qtyBox] = "박스"; labels[qtyEa] = "낱개";
                    if (Adj(qtyEa, qtyTot))
                    {
                        groups.Add(("수량", new[] { qtyBox, qtyEa, qtyTot }));
                        labels[qtyTot] = "총수량";
                    }
                    else
                        groups.Add(("수량", new[] { qtyBox, qtyEa }));
                }
                if (Adj(pxBox, pxEa))
                {
                    groups.Add(("단가", new[] { pxBox, pxEa }));
                    labels[pxBox] = "박스"; labels[pxEa] = "낱개";
                }
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, labels);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE004.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            // Any alignment other than MiddleCenter or MiddleRight maps to MiddleLeft.
            var a = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            var style = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
            if (isLabel) { style.BackColor = Color.FromArgb(230, 235, 248); style.Font = new Font("굴림", 10f, FontStyle.Bold); }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // AutoSize is turned off so the fixed 110x36 size applies, giving every toolbar button
            // the same width.
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White; btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        /// <summary>
        /// Standard disposal: components is released only when called with disposing true, and the
        /// base form is always disposed afterwards.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

    }
}
