/*
 * Shows each supplier's purchase amount for a chosen month next to the month before, with the
 * difference and growth rate per row and in total. The constructor builds every control, then Load
 * restores the window bounds, fills the year and month from the clock and loads the department
 * combo. ProSearch validates the year and month and derives the previous month. It builds a
 * LedgerQuery, passes it through the ApplyScope and FetchRows hooks, and writes formatted rows
 * into dgv and one total row into the hidden dgvHap. Print and Excel hand both grids to the report
 * helpers. Window bounds are written to the current user's registry on resize and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic; // Val
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;
using Dapper;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 월매입 신장 조회.
    ///  - 전월·당월 거래처별 매입금액 비교, 신장금액·신장율 계산
    ///  - 툴스트립: 조회 F6 / 인쇄 F9 / 엑셀 F10 / 설정 F12 / 종료 ESC
    ///  - 보고서 추출은 GridReportHelper.PrintBuy015Report / ExcelExportBuy015 사용
    /// </summary>
    public class frmBUY015 : Form
    {
        /// <summary>
        /// The key ends in the runtime type name, so a derived form stores its bounds under its own
        /// key, separate from this one.
        /// </summary>
        private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;

        // ── 폰트 정의 ──────────────────────────────────────────────────────
        private static readonly Font _lblFont = new Font("굴림", 9f,  FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>
        /// Set only in Shown, so resizes during construction and the SetBounds call in
        /// RestoreSettings don't write bounds back before the form is visible.
        /// </summary>
        private bool _formShown;

        // ── 컨트롤 ──────────────────────────────────────────────────────
        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private Button btnCal;
        private ComboBox cboBuse;
        /// <summary>
        /// Protected, so derived forms can read the result and total grids.
        /// </summary>
        protected DataGridView dgvHap;
        protected DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // ── 진입 ──────────────────────────────────────────────────────────
        public frmBUY015()
        {
            InitializeComponent();
            // Creates every control; it must run before the Load handler, which writes to txtYY,
            // txtMM and cboBuse.
            InitializeComponent_Impl();

            Load       += Form_Load;
            Shown      += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize     += Form_Resize;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                // Runs in finally so the base form is disposed even if disposing the container
                // throws.
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
        }

        // ────────────────────────────────────────────────
        //  폼 이벤트
        // ────────────────────────────────────────────────

        private void Form_Load(object sender, EventArgs e)
        {
            // With no saved key, the 1040×760 size set in InitializeComponent_Impl stays.
            RestoreSettings();

            // Defaults the period to the current year and month; MM pads to two digits, so month 3
            // shows as "03".
            var today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");

            LoadBuse();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Skipped while minimized so the minimized window's position and size are not stored
            // as the bounds to restore.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // Removes this form's tab from the MDI parent, keyed by its program id.
            if (MdiParent is frmMain main) main.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Only size changes reach this; a move without a resize is saved only when the form
            // closes.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ─────────────────────────────────────────────────────────────────
        //  단축키 (F6/F9/F10/F12/ESC)
        // ─────────────────────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData carries modifier bits, so only the bare keys match; Shift+F6, for example,
            // falls through to the base. F9 and F10 call the virtual click handlers, so a derived
            // form's override also runs from the shortcut.
            switch (keyData)
            {
                case Keys.F6:  ProSearch();           return true;
                case Keys.F9:  btnPrint_Click(this, EventArgs.Empty); return true;
                case Keys.F10: btnExcel_Click(this, EventArgs.Empty); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ─────────────────────────────────────────────────────────────────
        //  영업부서 콤보 로딩
        // ─────────────────────────────────────────────────────────────────
        private void LoadBuse()
        {
            try
            {
                cboBuse.Items.Clear();
                // The blank first item means all departments: CodeOf returns "" for it, and
                // ProSearch then sends a null department.
                cboBuse.Items.Add("");

                using var cn = DbHelper.GetMainConnection();
                // Loads only rows of the current business site whose gubun_010 is 'P', trimmed and
                // ordered by code. Each item becomes "code name", which CodeOf and NameOf2 later
                // split at the first space.
                var rows = cn.Query(@"
                    SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010
                     WHERE saup_010 = @S AND gubun_010 = 'P'
                     ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList();
                foreach (var r in rows)
                    cboBuse.Items.Add($"{(string)r.cd} {(string)r.nm}");

                // On a failed query the combo may hold only the blank item; the error is logged
                // and nothing is shown to the user.
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY015.LoadBuse", ex); }
        }

        /// <summary>콤보 항목의 코드부분 추출 (공백 앞까지)</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // Uses the selected item, or the typed text when nothing is selected, and keeps the
            // part before the first space. For example, "A01 Purchasing" gives "A01", text with no
            // space is returned whole, and a blank item gives "".
            string text = (cbo.SelectedItem != null
                ? Conversions.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int idx = text.IndexOf(' ');
            return (idx > 0 ? text.Substring(0, idx) : text).Trim();
        }

        /// <summary>콤보 항목의 코드명 부분 추출 (공백 뒤)</summary>
        private static string NameOf2(ComboBox cbo)
        {
            // Keeps everything after the first space, so "A01 Purchasing Team" gives "Purchasing
            // Team"; with no space the result is "", which BuildCondStr reports as all
            // departments.
            string text = (cbo.SelectedItem != null
                ? Conversions.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int idx = text.IndexOf(' ');
            return (idx > 0 ? text.Substring(idx + 1) : "").Trim();
        }

        // ─────────────────────────────────────────────────────────────────
        //  달력 버튼 이벤트
        // ─────────────────────────────────────────────────────────────────
        private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        // ── 키 입력 이동 (Enter / F3 / F2) ──────────────────────────────
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves the focus year → month → department and F3 moves back one field.
            // SuppressKeyPress stops the Enter from also reaching the text box.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboBuse.Focus(); return; }
            if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }
        private void cboBuse_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); return; }
            // F2 opens the department list from the keyboard.
            if (e.KeyCode == Keys.F2) cboBuse.DroppedDown = true;
        }

        // ── txt 포커스 전체 선택 ──────────────────────────────────────────
        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until focus handling finishes; selecting at once would
            // be undone when a mouse click places the caret.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ═══════════════════════════════════════════════════════════════
        //  F6 – 조회 버튼 (월매입 신장 조회 의 ProSearch)
        // ═══════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Val reads only the leading number, so "12ab" gives 12 and an empty box gives 0,
            // which the range check below rejects.
            int yy   = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim()));
            int mm   = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));
            // Accepts years from 1900 and months 1–12; anything else warns and returns before
            // either grid is cleared.
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }

            // Both periods are yyyyMM strings. January wraps to December of the year before, so
            // year Y with month 1 gives ym1 "(Y-1)12", and month 7 gives ym1 with month "06".
            string ym0 = $"{yy:0000}{mm:00}";
            string ym1 = (mm == 1) ? $"{(yy - 1):0000}12" : $"{yy:0000}{(mm - 1):00}";

            string buseCd = CodeOf(cboBuse);

            try
            {
                Cursor = Cursors.WaitCursor;
                // Suspends layout while rows are added; the finally block resumes it on every
                // path, including an early return or an error.
                dgv.SuspendLayout();
                // Both grids are emptied before fetching, so after an error or a scope refusal
                // they stay empty.
                dgv.Rows.Clear();
                dgvHap.Rows.Clear();

                decimal hapJunM = 0, hapDangM = 0;

                // An empty department code is sent as null, not as an empty string.
                var query = new LedgerQuery
                {
                    Saup  = AppGlobals.SaupCd,
                    Ym0   = ym0,
                    Ym1   = ym1,
                    Buse  = buseCd.Length > 0 ? buseCd : null,
                };
                // A false result ends the search with the grids empty and the status text
                // unchanged.
                if (!ApplyScope(query)) return;
                foreach (var r in FetchRows(query))
                {
                    // Null amounts count as zero. Suppliers with zero in both months are skipped
                    // and excluded from the row count and the totals.
                    decimal junM = r.jun ?? 0, dangM = r.dang ?? 0;
                    if (junM == 0 && dangM == 0) continue;
                    decimal shinJang = dangM - junM;
                    // The rate is the percentage change. For example, 200 last month and 250 this
                    // month give 250/200×100−100 = 25, and a drop to 0 gives −100. With nothing
                    // last month the rate is shown as 0, even when this month has purchases.
                    decimal rate     = (junM != 0)
                        ? ((dangM / junM) * 100M - 100M) : 0M;
                    // Cells hold formatted strings, not numbers, and the report helpers read these
                    // strings. For example, 1234.5 is written as "1,234.5", and the rate keeps at
                    // most two decimals.
                    dgv.Rows.Add(
                        (r.custcd ?? "").Trim(), r.sangho ?? "",
                        junM.ToString("#,##0.##"),
                        dangM.ToString("#,##0.##"),
                        shinJang.ToString("#,##0.##"),
                        rate.ToString("0.##")
                    );
                    hapJunM  += junM;
                    hapDangM += dangM;
                }

                // The total rate comes from the summed amounts, not from averaging row rates. Rows
                // 100→200 (100%) and 300→300 (0%) total 400→500, which gives 25.
                decimal hapRate = (hapJunM != 0)
                    ? ((hapDangM / hapJunM) * 100M - 100M) : 0M;
                dgvHap.Rows.Add(
                    hapJunM.ToString("#,##0.##"),
                    hapDangM.ToString("#,##0.##"),
                    (hapDangM - hapJunM).ToString("#,##0.##"),
                    hapRate.ToString("0.##")
                );
                // dgvHap does not allow the new-row placeholder, so the last row is the total row
                // just added.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

                // The status line rounds the sums to whole numbers, while the grid cells keep up
                // to two decimals.
                lblStatus.Text =
                    $"  조회 완료 — 전월 {ym1} / 당월 {ym0}   {dgv.Rows.Count:#,##0}건" +
                    $"   전월합 {hapJunM:#,##0}   당월합 {hapDangM:#,##0}" +
                    $"   신장 {hapDangM - hapJunM:#,##0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY015.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                // Restores the cursor whether the search finished, returned early or failed.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>조회 전 거래처 범위 적용 (매입은 제한 없음).</summary>
        protected virtual bool ApplyScope(LedgerQuery query) => true;

        /// <summary>
        /// Virtual data source. When the API client is logged in, it blocks the UI thread until the
        /// async call returns; otherwise it queries through the local purchase service and
        /// repository.
        /// </summary>
        protected virtual IReadOnlyList<SylaFen.Core.Models.Buy015Row> FetchRows(LedgerQuery query)
        {
            if (QuatafenApiClient.Instance.IsLoggedIn)
                return QuatafenApiClient.Instance.GetMonthlyGrowthAsync(query).GetAwaiter().GetResult();
            var svc = new PurchaseService(new SylaFen.Core.Data.PurchaseRepository(WinFormsDbConnectionProvider.Instance));
            return svc.GetMonthlyGrowth(query);
        }

        /// <summary>
        /// Uses the raw box text, not padded, so a month typed as "3" prints as "-3".
        /// </summary>
        protected string BuildPeriodStr() => $"{txtYY.Text}-{txtMM.Text}";

        protected string BuildCondStr()
        {
            string buseName = NameOf2(cboBuse);
            // The blank department item has no name part, so it reads as all departments.
            return buseName.Length > 0 ? "영업부서 : " + buseName : "영업부서 : 전체";
        }

        // ─────────────────────────────────────────────────────────────────
        //  조회 / 인쇄 / 엑셀 / 설정 / 종료 버튼 이벤트
        // ─────────────────────────────────────────────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        /// <summary>
        /// Prints whatever the grids currently show; it does not run the search again.
        /// </summary>
        protected virtual void btnPrint_Click(object sender, EventArgs e)
        {
            GridReportHelper.PrintBuy015Report(this, dgv, dgvHap, "월매입신장",
                BuildPeriodStr(), BuildCondStr());
        }
        /// <summary>
        /// Exports the current grid contents, with the same title, period and condition strings as
        /// printing.
        /// </summary>
        protected virtual void btnExcel_Click(object sender, EventArgs e)
        {
            GridReportHelper.ExcelExportBuy015(this, dgv, dgvHap, "월매입신장",
                BuildPeriodStr(), BuildCondStr());
        }
        private void btnPrintSetup_Click(object sender, EventArgs e)
            => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ═══════════════════════════════════════════════════════════════
        //  폼 상태 저장/복원
        // ═══════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Any registry failure is swallowed, so
                // saving never interrupts a resize or close.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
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
                // OpenSubKey returns null on the first run, so the designer size stays. The
                // 60/1040/760 fallbacks apply only to values missing from an existing key.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Width and height are raised to at least the 960×620 MinimumSize. A non-numeric
                // stored value throws inside the try, and the form keeps its current bounds.
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT",   60)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP",    60)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1040)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  760)), MinimumSize.Height));
            }
            catch { }
        }

        // ═══════════════════════════════════════════════════════════════
        //  UI 초기화
        // ═══════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ── 컨트롤 생성 ──
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();
            pnlSearch     = new Panel();
            txtYY         = new TextBox();
            txtMM         = new TextBox();
            btnCal        = new Button();
            cboBuse       = new ComboBox();
            dgvHap        = new DataGridView();
            dgv           = new DataGridView();
            stBar         = new StatusStrip();
            lblStatus     = new ToolStripStatusLabel();

            // ── 이벤트 연결 ──
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            txtYY.KeyDown       += txtYY_KeyDown;
            txtYY.Enter         += txt_Enter;
            txtMM.KeyDown       += txtMM_KeyDown;
            txtMM.Enter         += txt_Enter;
            btnCal.Click        += btnCal_Click;
            cboBuse.KeyDown     += cboBuse_KeyDown;

            // Layout is suspended while every control is configured and is performed once at the
            // end.
            SuspendLayout();

            // ── 폼 기본 ──
            Text            = "월매입신장";
            Tag             = "FRMBUY015";
            BackColor       = Color.FromArgb(240, 242, 248);
            // No automatic scaling, so the fixed pixel positions below stay the same at any DPI.
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(960, 620);
            KeyPreview      = true;
            Size            = new Size(1040, 760);

            // ── 툴스트립 ──
            tsMain = new ToolStrip
            {
                BackColor  = Color.FromArgb(51, 68, 100),
                GripStyle  = ToolStripGripStyle.Hidden,
                ImageScalingSize = new Size(20, 20),
                Renderer   = new DarkRenderer(),
            };
            // Each icon is a single letter drawn by Ic; Excel and Close both use "X" and differ
            // only in color.
            SetTsBtn(btnSearch,   "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,    "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,    "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup,"설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,    "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnPrintSetup, btnClose,
            });

            // ── 조회조건 패널 ──
            pnlSearch.Dock       = DockStyle.Top;
            pnlSearch.Height     = 48;
            pnlSearch.BackColor  = SaleReportHelper.PanelBg;

            // 년월
            AddHdr(pnlSearch, "년월", 2, 1, 118);
            // StyleNum takes x, width, y in that order: the year box sits at x=2 and is 48 wide,
            // and the month box sits at x=50 and is 34 wide.
            StyleNum(txtYY, 2,    48, 23);
            StyleNum(txtMM, 50,   34, 23);
            // Replaces the right alignment that StyleNum just set.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 84, 23);

            // 영업부서
            AddHdr(pnlSearch, "영업부서", 120, 1, 150);
            cboBuse.SetBounds(120, 23, 150, 24);
            // DropDownList blocks typing, so the combo's text always matches a listed item for
            // CodeOf and NameOf2.
            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBuse.Font          = _tbFont;
            cboBuse.FlatStyle     = FlatStyle.Flat;

            pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[]
            {
                txtYY, txtMM, btnCal, cboBuse,
            });

            // ── dgvHap : 합계 그리드 ──
            dgvHap.Visible = false;
            dgvHap.Columns.Add(NewCol("전월매입", 150, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("당월매입", 150, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("신장",    150, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("신장율",  100, ContentAlignment.MiddleRight));
            dgvHap.AllowUserToAddRows = false;

            // ── dgv ──
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드",   80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호",  280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전월매입", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("당월매입", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("신장",    150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("신장율",  100, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is off, so rows stay in the order FetchRows returned them.
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 컨트롤 추가 ──
            Controls.Add(dgv);               // Dock Fill → 나머지 채우기
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);            // ToolStrip — 폼 최상단
            Controls.Add(stBar);             // StatusBar — 폼 하단
            Controls.Add(dgvHap);

            // 날짜 입력 포맷
            DateInputFormatter.Attach(txtYY, txtMM, null);

            // Applies the suspended layout once, now that every control is in place.
            ResumeLayout(false);
            PerformLayout();
        }

        // ═══════════════════════════════════════════════════════════════
        //  헬퍼: 라벨/입력/그리드/버튼 생성
        // ═══════════════════════════════════════════════════════════════

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text      = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The width is the measured text plus 14 pixels of padding, and the height is fixed at
            // 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text      = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Unlike AddLbl, the width is supplied by the caller and the height is 22, to match
            // the header row.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StylePick(Button b, int x, int y)
        {
            // Fixed 34×24 size; TabStop off, so Tab moves from the month box straight to the
            // department combo.
            b.SetBounds(x, y, 34, 24);
            b.Text      = "📅";
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.TabStop   = false;
            b.Cursor    = Cursors.Hand;
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            // The height is fixed at 24 and text is right-aligned by default.
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            tb.TextAlign   = HorizontalAlignment.Right;
        }

        /// <summary>
        /// Makes the grid read-only, with single full-row selection and no row headers or
        /// user-added rows. Column headers are fixed at 28 high and rowH sets the row height.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor   = Color.White;
            g.BorderStyle       = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows    = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode     = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect       = false;
            g.ReadOnly          = true;
            g.Font              = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor         = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight       = 28;
            g.RowTemplate.Height        = rowH;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped; any other alignment falls back to
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            var da = DataGridViewContentAlignment.MiddleLeft;
            if      (align == ContentAlignment.MiddleCenter) da = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight)  da = DataGridViewContentAlignment.MiddleRight;
            col.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = da,
                ForeColor = Color.Black,
            };
            return col;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text   = txt;
            // AutoSize is off, so every button keeps the fixed 110×32 size, with the icon on the
            // left and the text on the right.
            b.AutoSize = false;
            b.Size   = new Size(110, 32);
            b.Image  = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign  = ContentAlignment.MiddleRight;
            b.BackColor  = bg;
            b.ForeColor  = Color.White;
            b.Font       = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding    = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws one white, centered letter on a 20×20 transparent bitmap. The graphics, font and
        /// string format are disposed on return; the bitmap goes to the caller.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode   = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        // ── 툴스트립 어두운 테마 ──
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Supplies the color table below to the professional renderer.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// All three gradient stops and the border use the toolstrip's own background color, so the
        /// bar draws as one flat color.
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
