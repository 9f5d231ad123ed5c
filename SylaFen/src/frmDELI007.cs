/*
 * Shows a purchase ledger for one date, grouped by supplier. The user enters a year, month and day
 * and can pick a delivery department and an order kind, both loaded from WJ010. A supplier name
 * can also be resolved to a code. ProSearch then fetches rows from the API client when it is
 * logged in, or from a local DeliveryService otherwise. It fills the grid with a shaded header row
 * whenever the supplier code changes, followed by that supplier's item rows. Print and Excel hand
 * the grid and the BuildCond text to GridReportHelper, and the window bounds persist per user in
 * the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 배송부서별 매입처별 사입 매입장
    /// </summary>
    public class frmDELI007 : Form
    {
        /// <summary>
        /// Per-user key under HKEY_CURRENT_USER that holds the four bound values written by
        /// SaveSettings and read back by RestoreSettings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI007";

        /// <summary>
        /// Static, so one instance of each font is shared by every instance of this form.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>
        /// Stays false until the form is first shown, so Resize events raised while building and
        /// restoring bounds do not write settings.
        /// </summary>
        private bool _formShown;

        public frmDELI007()
        {
            // The designer part runs first and wires Load, Shown, FormClosed and Resize. The
            // second part creates the controls and sets MinimumSize, which RestoreSettings later
            // clamps against.
            InitializeComponent();
            InitializeComponent_Impl();
        }

        // ── Load / Shown ─────────────────────────────────────────────────

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the combos and date defaults are filled, so the form is
            // placed before any data work begins.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on, resizes are persisted.
            _formShown = true;
            txtYY.Focus();
            txtYY.SelectAll();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized because they would not describe the window's
            // normal position.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDELI007");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Ignores the resize raised by SetBounds in RestoreSettings during Load.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // Returning true marks the key as handled, so Escape and F6 act from any focused
            // control and go no further.
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6) { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 초기화 / 콤보 ─────────────────────────────────────────────────

        private void InitDefaults()
        {
            // The date boxes start at today, zero-padded by the format strings.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        private void LoadCombos()
        {
            // The leading empty entry lets the user leave a filter blank; BuildCond labels a blank
            // filter as 전체.
            cboCar.Items.Clear();
            cboCar.Items.Add("");
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");

            try
            {
                // One connection serves both queries and is disposed at the end of the try block.
                using var conn = DbHelper.GetMainConnection();

                // Department names come from WJ010 rows with gubun 'C', in code order. Duplicate
                // names are not removed here.
                var cars = conn.Query<(string code_010, string name_010)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' " +
                    "ORDER BY code_010", new { S = AppGlobals.SaupCd });
                foreach (var r in cars)
                {
                    string nm = SS(r.name_010);
                    // Blank or whitespace-only names are skipped, so the only empty item is the
                    // leading one.
                    if (nm.Length > 0)
                        cboCar.Items.Add(nm);
                }

                // Order kinds come from gubun 'O'. GROUP BY keeps one entry per name, and ORDER BY
                // MIN(code_010) sorts each name by its lowest code.
                var orders = conn.Query<string>(
                    "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O' " +
                    "GROUP BY name_010 ORDER BY MIN(code_010)", new { S = AppGlobals.SaupCd });
                foreach (var s in orders)
                {
                    string nm = SS(s);
                    if (nm.Length > 0)
                        cboOrGb.Items.Add(nm);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDELI007.LoadCombos", ex); }

            // Runs even after a failed query, when each combo holds just its empty item, so a
            // valid selection always exists.
            cboCar.SelectedIndex = 0;
            // The order-kind filter defaults to the "시장사입" entry when it was loaded; otherwise it
            // falls back to the blank entry.
            int idx = cboOrGb.Items.IndexOf("시장사입");
            cboOrGb.SelectedIndex = idx >= 0 ? idx : 0;
        }

        // ── 이벤트 — 날짜 ────────────────────────────────────────────────

        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled here. Other keys reach the box unchanged.
            if (e.KeyCode != Keys.Enter) return;
            // Stops the Enter character from reaching the text box, so no beep sounds.
            e.SuppressKeyPress = true;
            TextBox[] tbs = { txtYY, txtMM, txtDD };
            // Enter moves focus from year to month to day, and from the day box on to the supplier
            // name.
            int i = Array.IndexOf(tbs, sender);
            if (i >= 0 && i < tbs.Length - 1)
            {
                tbs[i + 1].Focus();
                tbs[i + 1].SelectAll();
            }
            else
            {
                // Also reached when the sender is not one of the three boxes, since IndexOf then
                // returns -1.
                txtCustNm.Focus();
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // The SelectAll call is posted rather than run at once, so it runs after focus
            // handling finishes and a mouse click that focused the box does not clear the
            // selection.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            // The picker receives the three date boxes directly.
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ── 이벤트 — 매입처 ──────────────────────────────────────────────

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the code, so a changed name never searches with a
            // leftover supplier code.
            txtCustCd.Text = "";
        }

        /// <summary>
        /// Enter and F1 both start the supplier lookup.
        /// </summary>
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        /// <summary>
        /// The code box is read-only (see StyleCode), so Enter here only starts a search with the
        /// current code.
        /// </summary>
        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        /// <summary>
        /// Looks up a supplier by the typed name. On a pick it fills both the name and the code,
        /// then searches.
        /// </summary>
        private void DoCustSearch()
        {
            string q = txtCustNm.Text?.Trim() ?? "";
            // An empty name does not open the lookup; focus returns to the name box instead.
            if (q.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var result = CustSearchHelper.Search(q, "매입처", "", this);
                // A null result means nothing was chosen, so both boxes keep their current text.
                if (result == null) return;
                // The name must be set before the code: setting the name fires TextChanged, which
                // blanks the code, and the code is then written afterwards.
                txtCustNm.Text = result.Sangho;
                txtCustCd.Text = result.CustCd;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDELI007.DoCustSearch", ex); }
        }

        // ── ProSearch ─────────────────────────────────────────────────────

        private void ProSearch()
        {
            // StYmd pads each part, so a month typed as 3 becomes 03. IsYmd8 then rejects anything
            // that is not a real calendar day, such as day 30 in month 02.
            string ymd = StYmd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("매입일을 확인하세요.", Text);
                txtYY.Focus();
                return;
            }

            string saup = AppGlobals.SaupCd;
            // The combos are DropDownList, so each Text is either a loaded name or the empty
            // leading item. Empty text is passed on as an empty string.
            string car = SS(cboCar.Text);
            string orgb = SS(cboOrGb.Text);
            // Holds the resolved code only. A typed name without a pick leaves it empty, because
            // TextChanged clears it.
            string custcd = SS(txtCustCd.Text);

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before fetching, so an exception leaves it empty or holding
                // only the rows added before the failure.
                dgv.Rows.Clear();

                // API 로그인 시 API 우선, 미로그인 시 로컬 서비스 폴백.
                var q = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = saup, Ymd = ymd, Car = car, Orgb = orgb, CustCd = custcd,
                };
                // The API path waits synchronously on its task, so the form stays busy until the
                // result arrives.
                IReadOnlyList<SylaFen.Core.Models.DeliveryPurchaseRow> raw =
                    QuatafenApiClient.Instance.IsLoggedIn
                        ? QuatafenApiClient.Instance.GetDeliverySaupPurchaseAsync(q).GetAwaiter().GetResult()
                        : new DeliveryService(new DeliveryRepository(WinFormsDbConnectionProvider.Instance))
                            .GetDeliverySaupPurchase(q);

                // A null start forces a header before the first row.
                string? prevCustCd = null;
                int total = 0;

                // A header row is added whenever the supplier code differs from the previous row's
                // code. If one supplier's rows are not consecutive, that supplier gets a header
                // before each run.
                foreach (var r in raw)
                {
                    string curCustCd = SS(r.custcd_020);

                    if (prevCustCd == null || prevCustCd != curCustCd)
                        AddHeaderRow(SS(r.sangho));

                    // Values are added in column order: item code, name, quantity list, total,
                    // unit. A null or zero total shows as blank through FmtQ.
                    dgv.Rows.Add(
                        SS(r.jpcd_120),
                        SS(r.jpnm_020),
                        r.qtyList ?? "",
                        FmtQ(r.totQty.GetValueOrDefault(0m)),
                        SS(r.danwi_020)
                    );

                    prevCustCd = curCustCd;
                    // Counts item rows only; header rows are not included in the total.
                    total++;
                }

                // For example, 1234 item rows show as 1,234건, followed by the date in yy-MM-dd
                // form.
                lblStatus.Text = $"  조회 완료 — {total:#,##0}건  /  매입일 {FmtYmd(ymd)}";

                if (total == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDELI007.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and on error, so layout is always resumed and the wait cursor
                // always cleared.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 그룹 헤더 행 (매입처가 바뀔 때마다 상호 표시)
        private void AddHeaderRow(string sangho)
        {
            // The supplier name goes in the item-name column, and the other cells stay empty.
            int ri = dgv.Rows.Add("", sangho, "", "", "");
            // Settings on the row's own DefaultCellStyle take precedence over the grid's
            // alternating-row color, so every header row keeps this shade.
            var st = dgv.Rows[ri].DefaultCellStyle;
            st.BackColor = Color.FromArgb(224, 230, 244);
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            st.ForeColor = Color.Black;
        }

        // ── 버튼 이벤트 ───────────────────────────────────────────────────

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Rows.Count includes header rows.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv, "배송부서매입처사입매입장", BuildCond());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The file title carries the date from the current text boxes, formatted by FmtYmd.
            GridReportHelper.ExcelExport(this, dgv, "배송부서매입처사입매입장 " + FmtYmd(StYmd()), BuildCond());
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 유틸 ──────────────────────────────────────────────────────────

        private string BuildCond()
        {
            // The text is built from the current inputs. A blank department or order kind is shown
            // as 전체, and the supplier part is left out when no name is entered.
            var parts = new List<string>();
            parts.Add("매입일 : " + FmtYmd(StYmd()));
            string car = SS(cboCar.Text);
            parts.Add(car.Length > 0 ? "배송부서 : " + car : "배송부서 : 전체");
            string orgb = SS(cboOrGb.Text);
            parts.Add(orgb.Length > 0 ? "주문구분 : " + orgb : "주문구분 : 전체");
            string nm = SS(txtCustNm.Text);
            if (nm.Length > 0) parts.Add("매입처 : " + nm);
            // The parts are joined with three spaces and wrapped in brackets.
            return "[ " + string.Join("   ", parts) + " ]";
        }

        /// <summary>
        /// Each part is trimmed and left-padded with zeros, so a year 2, month 3 and day 5 give
        /// 00020305. Longer input is not cut, so IsYmd8 catches the wrong length.
        /// </summary>
        private string StYmd() =>
            txtYY.Text.Trim().PadLeft(4, '0') +
            txtMM.Text.Trim().PadLeft(2, '0') +
            txtDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Turns null into empty and trims, so callers can test Length safely.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// The invariant culture and an exact yyyyMMdd format accept only eight digits that form a
        /// real calendar date.
        /// </summary>
        private static bool IsYmd8(string s)
            => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                                      System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Takes characters 2-3, 4-5 and 6-7, so yyyyMMdd becomes yy-MM-dd. Shorter strings are
        /// returned unchanged, and null becomes empty.
        /// </summary>
        private static string FmtYmd(string ymd)
            => ymd != null && ymd.Length >= 8
                ? ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2)
                : ymd ?? "";

        /// <summary>
        /// Zero shows as blank. Otherwise thousands are grouped and at most two decimals are kept,
        /// so 1234.5 gives 1,234.5 and 3 gives 3.
        /// </summary>
        private static string FmtQ(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

        private class ItemRow
        {
            public string custcd_020   { get; set; }
            public string sangho       { get; set; }
            public string jpcd_120     { get; set; }
            public string jpnm_020     { get; set; }
            public string danwi_020    { get; set; }
        }

        // ── Settings (HKCU 레지스트리) ───────────────────────────────────

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if missing. The values are stored as
                // DWORD integers.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key is null) return;
                key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // When the key does not exist, the form keeps the 1100x700 size set in
                // InitializeComponent_Impl.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key is null) return;
                // Missing values fall back to 30, 30, 1100 and 700. Width and height are raised to
                // at least MinimumSize (900x560), while left and top are used as stored.
                SetBounds(
                    (int)key.GetValue("FORM_LEFT",   30),
                    (int)key.GetValue("FORM_TOP",    30),
                    Math.Max((int)key.GetValue("FORM_WIDTH",  1100), MinimumSize.Width),
                    Math.Max((int)key.GetValue("FORM_HEIGHT",  700), MinimumSize.Height)
                );
            }
            catch { }
        }

        // ── Controls ──────────────────────────────────────────────────────

        private System.ComponentModel.IContainer components;
        internal ToolStrip tsMain;
        internal ToolStripButton btnSearch;
        internal ToolStripButton btnPrint;
        internal ToolStripButton btnExcel;
        internal ToolStripButton btnSettings;
        internal ToolStripButton btnClose;
        internal Panel pnlSearch;
        internal TextBox txtYY;
        internal TextBox txtMM;
        internal TextBox txtDD;
        internal Button btnCal;
        internal ComboBox cboCar;
        internal ComboBox cboOrGb;
        internal TextBox txtCustCd;
        internal TextBox txtCustNm;
        internal Button btnPickCust;
        internal DataGridView dgv;
        internal StatusStrip stBar;
        internal ToolStripStatusLabel lblStatus;

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container before the base form.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Only sets the base form size and wires the lifecycle events. InitializeComponent_Impl
        /// builds all the controls.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            ClientSize    = new Size(1100, 700);
            Name          = "frmDELI007";
            Text          = "배송부서매입처사입매입장";
            Load        += Form_Load;
            Shown       += Form_Shown;
            FormClosed  += Form_FormClosed;
            Resize      += Form_Resize;
            ResumeLayout(false);
        }

        /// <summary>
        /// All controls are created first, then their handlers are wired, then they are styled and
        /// added.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain      = new ToolStrip();
            btnSearch   = new ToolStripButton();
            btnPrint    = new ToolStripButton();
            btnExcel    = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose    = new ToolStripButton();
            pnlSearch   = new Panel();
            txtYY       = new TextBox();
            txtMM       = new TextBox();
            txtDD       = new TextBox();
            btnCal      = new Button();
            cboCar      = new ComboBox();
            cboOrGb     = new ComboBox();
            txtCustCd   = new TextBox();
            txtCustNm   = new TextBox();
            btnPickCust = new Button();
            dgv         = new DataGridView();
            stBar       = new StatusStrip();
            lblStatus   = new ToolStripStatusLabel();

            btnSearch.Click   += btnSearch_Click;
            btnPrint.Click    += btnPrint_Click;
            btnExcel.Click    += btnExcel_Click;
            btnSettings.Click += btnSettings_Click;
            btnClose.Click    += btnClose_Click;
            // All three date boxes share one KeyDown handler, which finds its position through
            // Array.IndexOf.
            txtYY.KeyDown     += date_KeyDown;
            txtYY.Enter       += txt_Enter;
            txtMM.KeyDown     += date_KeyDown;
            txtMM.Enter       += txt_Enter;
            txtDD.KeyDown     += date_KeyDown;
            txtDD.Enter       += txt_Enter;
            btnCal.Click      += btnCal_Click;
            txtCustCd.KeyDown += txtCustCd_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            btnPickCust.Click += btnPickCust_Click;

            SuspendLayout();

            Text            = "배송부서매입처사입매입장";
            Tag             = "FRMDELI007";
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(900, 560);
            // Lets the form see key events before the focused control does.
            KeyPreview      = true;
            Size            = new Size(1100, 700);

            // ── 툴바
            tsMain.BackColor     = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle     = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The renderer's color table paints the toolbar in the same single color as its
            // BackColor.
            tsMain.Renderer      = new DarkRenderer();

            SetTsBtn(btnSearch,   "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,    "인쇄",     Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,    "엑셀",     Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정",     Ic("T"), Color.FromArgb(90, 100, 110));
            // Uses the same icon letter as Excel, with a different color.
            SetTsBtn(btnClose,    "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnSettings, btnClose,
            });

            // ── 조회 패널
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // Each header is 22 high at y=1, and its inputs sit below at y=23. The 150-wide date
            // header spans the year (2-50), month (50-84), day (84-118) and calendar button
            // (118-152).
            AddHdr(pnlSearch, "매입일",   2, 1, 150);
            StyleNum(txtYY,   2,   23,  48);
            StyleNum(txtMM,   50,  23,  34);
            StyleNum(txtDD,   84,  23,  34);
            // Overrides the left alignment set by StyleNum.
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 118, 23);

            AddHdr(pnlSearch, "배송부서", 152,  1, 150);
            StyleCbo(cboCar, 152, 23, 150);

            AddHdr(pnlSearch, "주문구분", 302,   1, 120);
            StyleCbo(cboOrGb, 302, 23, 120);

            // The 314-wide header spans the name box (422-622), the code box (622-702) and the
            // pick button (702-736).
            AddHdr(pnlSearch, "매입처",   422,   1, 314);
            StyleName(txtCustNm, 422, 23, 200);
            StyleCode(txtCustCd, 622, 23,  80);
            // Switches the input method to Hangul when the name box gets focus.
            txtCustNm.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickCust, 702, 23);

            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal,
                cboCar, cboOrGb,
                txtCustCd, txtCustNm, btnPickCust,
            });

            // ── DataGridView
            ConfigGrid(dgv, 24);
            // Fill docking gives the grid whatever space the toolbar, panel and status bar leave.
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번",   130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",   280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("수량",   240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("합계",   120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위",    90, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is turned off because it would separate item rows from their supplier header
            // rows.
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // ── StatusStrip
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor  = Color.White;
            lblStatus.Font       = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize   = true;
            // Spring lets the label take the strip's free width.
            lblStatus.Spring     = true;
            lblStatus.TextAlign  = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Added first, the grid sits at the top of the z-order and is docked last, so it fills
            // the remaining space. The toolbar is added after the panel, so it docks first and
            // sits above the panel.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // The date boxes are handed to the shared formatter only after they are created and
            // placed.
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);
            DateInputFormatter.AttachDD(txtDD);

            ResumeLayout(false);
            PerformLayout();
        }

        // ── UI 헬퍼 ───────────────────────────────────────────────────────

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var cap = new Label
            {
                Text      = text,
                Font      = _lblFont,
                AutoSize  = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            cap.SetBounds(x, y,
                TextRenderer.MeasureText(text, _lblFont).Width + 14,
                20);
            parent.Controls.Add(cap);
        }

        /// <summary>
        /// The header label has a fixed width set by the caller, unlike a label sized to its text.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var cap = new Label
            {
                Text        = text,
                Font        = _lblFont,
                AutoSize    = false,
                ForeColor   = Color.FromArgb(50, 60, 80),
                TextAlign   = ContentAlignment.MiddleCenter,
                BackColor   = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            cap.SetBounds(x, y, w, 22);
            parent.Controls.Add(cap);
        }

        /// <summary>
        /// The text is left-aligned here; the date boxes override this afterwards.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            tb.TextAlign   = HorizontalAlignment.Left;
        }

        /// <summary>
        /// The code box is read-only and grey, so it can only be filled by the supplier lookup or
        /// cleared by editing the name.
        /// </summary>
        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.FromArgb(235, 235, 235);
            tb.TextAlign   = HorizontalAlignment.Left;
            tb.ReadOnly    = true;
        }

        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font          = _tbFont;
            // DropDownList allows only loaded items, so Text never holds free text.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StyleCalBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text      = "📅";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.Cursor    = Cursors.Hand;
            // The calendar button is skipped by Tab, so Tab moves between the input boxes.
            b.TabStop   = false;
            b.FlatAppearance.BorderSize = 0;
        }

        private static void StylePickBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text      = "🔍";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.Cursor    = Cursors.Hand;
            b.TabStop   = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// rowH sets the template height used for every row added later.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor  = Color.White;
            g.BorderStyle      = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows   = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode    = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect      = false;
            g.ReadOnly         = true;
            g.Font             = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor        = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Visual styles are turned off so the custom header back color and font take effect.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height  = rowH;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Maps the drawing alignment to the grid alignment. Only MiddleCenter and MiddleRight map
        /// through; every other value falls back to MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var dc = new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align switch
                    {
                        ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                        ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                        _                             => DataGridViewContentAlignment.MiddleLeft,
                    },
                    ForeColor = Color.Black,
                },
            };
            return dc;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text       = txt;
            // With AutoSize off, every toolbar button keeps the same 96x32 size whatever its
            // caption.
            b.AutoSize   = false;
            b.Size       = new Size(96, 32);
            b.Image      = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign  = ContentAlignment.MiddleRight;
            b.BackColor  = bg;
            b.ForeColor  = Color.White;
            b.Font       = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding    = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Draws the letter in white, centred on a 20x20 transparent bitmap that matches
        /// ImageScalingSize. The bitmap is returned to the caller and not disposed here.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        /// <summary>
        /// Supplies DarkColors to the professional renderer so the toolbar background is drawn from
        /// that table.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// The gradient begin, middle and end use one color, so the toolbar is drawn flat. The
        /// border uses the same color, so no edge shows.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
        }
    }
}
