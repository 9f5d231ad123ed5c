/*
 * Shows a month grid of customers against days 1 to 31, marking each day on which a customer had
 * sales, collections or both, with the month's sales total and outstanding balance per customer.
 * On F6 or the search button, ProSearch checks the year and month and builds a LedgerQuery from
 * the business code, the month and an optional department. It lets Scope adjust or refuse that
 * query, then fetches data through the API client when logged in, or through SalesService
 * otherwise. The day rows are folded into one grid row per customer code, and a separate totals
 * list fills the amount columns. The form restores and saves its bounds in the current user's
 * registry, and the same grid and condition text feed printing and Excel export.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen {
    /// <summary>
    /// frmSALE020 — 월방문현황.
    /// 원본: frmSALE020.frm + bsSALE020.cls PRO_SEARCH/PRO_SETDBGRIDS.
    /// 조회월의 최대 31일 동안 거래처별 방문(거래) 발생 정도를
    /// ● 매출발생 / ▲ 수금발생 / ◎ 매출+수금발생 으로 표시하고, 월 매출액합과 미수를 제공.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmSALE020 : Form {
        /// <summary>
        /// Pairs with DarkColors so the toolbar paints in one flat colour instead of the gradient
        /// and border the professional renderer would otherwise draw.
        /// </summary>
        private sealed class DarkRenderer : ToolStripProfessionalRenderer {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private sealed class DarkColors : ProfessionalColorTable {
            /// <summary>
            /// Begin, middle, end and border all use the same colour, so the gradient collapses to
            /// a solid fill that matches tsMain.BackColor and the status bar.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set once the form has been shown; Form_Resize checks it so that size changes during
        /// construction and loading do not overwrite the saved bounds.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Static fonts shared by every instance of the form: _lblFont is used for header labels,
        /// and _tbFont for the inputs, the combo and the legend.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        #region -- 화면별 영역 저장/복원 (레지스트리: CurrentUser\SOFTWARE\QUATAFEN\SETTINGS\<Form.Name>) --

        /// <summary>
        /// Built from the runtime type name, so a derived form keeps its bounds under its own
        /// subkey rather than sharing this one.
        /// </summary>
        private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;

        /// <summary>
        /// Writes the current bounds as DWORD values; any registry failure is swallowed, so closing
        /// or resizing the form never raises from here.
        /// </summary>
        private void SaveSettings() {
            try {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            } catch { }
        }

        /// <summary>
        /// Reads the saved bounds, with defaults of 40, 40, 1280 and 760 for missing values. Width
        /// and height are raised to MinimumSize, so a stored width of 900 becomes 1100. If the key
        /// is missing or a value fails to convert, the form keeps the size set in
        /// InitializeComponent_Impl.
        /// </summary>
        private void RestoreSettings() {
            try {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                SetBounds(
                    Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                    Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                    Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1280)), MinimumSize.Width),
                    Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
            } catch { }
        }

        #endregion

        #region -- 데이터 범위(권한 scope) — frmSALE050/051 과 같은 패턴 --
        /// <summary>
        /// Created per user by default. ProSearch hands each query to it for approval, BuildCond
        /// passes the print condition through it, and Form_Load reads HasSacd to decide whether the
        /// department combo is shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        /// <summary>
        /// Empty hook called in Form_Load after the bounds are restored and before the year and
        /// month defaults are filled in; a derived form can override it.
        /// </summary>
        protected virtual void ApplyScope() { }
        #endregion
        /// <summary>
        /// InitializeComponent is empty, so every control comes from InitializeComponent_Impl,
        /// which must run before the handlers below are attached because they touch those controls.
        /// </summary>
        public frmSALE020() {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        #region Designer 이월

        /// <summary>
        /// Fills the year and month from the current date and loads the department list; no search
        /// runs until the user asks for one.
        /// </summary>
        private void Form_Load(object sender, EventArgs e) {
            RestoreSettings();
            ApplyScope();
            var today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            LoadBuse();
            // 영업부서를 고정받은 사용자는 부서 선택 자체를 숨긴다(조회는 무시되므로).
            if (Scope.HasSacd) SearchHide.HideCombo(pnlSearch, cboBuse);
        }

        /// <summary>
        /// Focus is set here rather than in Load, because the controls are not yet visible during
        /// Load.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e) {
            _formShown = true;
            txtYY.Focus();
        }

        /// <summary>
        /// Skips saving when minimized, since a minimized window's position is not its normal
        /// position; the tab removal only applies when the form sits in a frmMain MDI parent.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }
        /// <summary>
        /// Saves only after Form_Shown and only when not minimized; moving the form without
        /// resizing it does not reach here, so the position is captured on close.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// KeyPreview is on, so these keys are handled for the whole form before any control sees
        /// them, and returning true stops further processing. F2 and F3 fall through to base and
        /// reach the controls' KeyDown handlers.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            switch (keyData) {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "월방문현황", BuildCond(), true, null, null, "", PrintWidths(), null); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "월방문현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: this.Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) =>
            GridReportHelper.PrintGrid(this, dgv, "월방문현황", BuildCond(), true, null, null, "", PrintWidths(), null);
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "월방문현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => this.Close();

        /// <summary>
        /// Fills the combo with a blank entry, then one "code name" entry per department row for
        /// the current business code, in code order. The blank entry at index 0 means all
        /// departments. If the query throws, the error is logged and the combo is left with only
        /// the blank entry and no selection.
        /// </summary>
        private void LoadBuse() {
            try {
                cboBuse.Items.Clear();
                cboBuse.Items.Add("");
                using var conn = DbHelper.GetMainConnection();
                foreach (var row in conn.Query(
                             @"SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010 
                               WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                             new { S = AppGlobals.SaupCd }))
                    cboBuse.Items.Add($"{row.cd} {row.nm}");
                cboBuse.SelectedIndex = 0;
            } catch (Exception ex) { ErrorLogger.Log("frmSALE020.LoadBuse", ex); }
        }

        /// <summary>
        /// Returns the text before the first space of the selected item, or of the combo text when
        /// nothing is selected. "10 Sales" gives "10", an item with no space is returned whole, and
        /// the blank entry gives an empty string.
        /// </summary>
        private static string CodeOf(ComboBox cbo) {
            string s = (cbo.SelectedItem != null ? Convert.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int p = s.IndexOf(' ');
            return (p > 0 ? s.Substring(0, p) : s).Trim();
        }
        /// <summary>
        /// Counterpart of CodeOf that returns the text after the first space. "10 Sales" gives
        /// "Sales"; an item without a space, or the blank entry, gives an empty string, which
        /// BuildCondCore reports as all departments.
        /// </summary>
        private static string NameOf2(ComboBox cbo) {
            string s = (cbo.SelectedItem != null ? Convert.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int p = s.IndexOf(' ');
            return (p > 0 ? s.Substring(p + 1) : "").Trim();
        }

        private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        /// <summary>
        /// Enter moves from the year to the month with the month text selected; SuppressKeyPress
        /// keeps the key from producing a character or beep.
        /// </summary>
        private void txtYY_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                e.SuppressKeyPress = true;
                txtMM.Focus();
                txtMM.SelectAll();
            }
        }
        /// <summary>
        /// Enter advances to the department combo, and F3 steps back to the year field.
        /// </summary>
        private void txtMM_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                e.SuppressKeyPress = true;
                cboBuse.Focus();
            } else if (e.KeyCode == Keys.F3) {
                txtYY.Focus();
                txtYY.SelectAll();
            }
        }
        private void cboBuse_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F3) {
                txtMM.Focus();
                txtMM.SelectAll();
            } else if (e.KeyCode == Keys.F2) {
                cboBuse.DroppedDown = true;
            }
        }
        /// <summary>TAB/클릭 진입 시 입력칸 내용 전체선택(SelectAll이 클릭 처리에 밀리지 않게 BeginInvoke).</summary>
        private void txt_Enter(object sender, EventArgs e) {
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void ProSearch() {
            // 월: 옛 도구는 매출월을 '월 콤보박스(01~12)' 하나로 받아 연·월 형식이 어긋나던(buwol='07' 로만 조회
            // → 방문 0건) 문제가 있었다. 오라클 작업의 형식(년 YYYY · 월 MM, WJ202에 연·월 저장)으로 분리한다.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim())), mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // Conversion.Val reads the leading number, so "07" gives 7 and letters give 0. The
            // year only needs to be 1900 or later, the month must be 1 to 12, and a failing value
            // returns before the grid is touched.
            if (yy < 1900 || mm < 1 || mm > 12) {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }
            // Year 2024 and month 7 give "202407", the six-digit month key sent in the query.
            string ym = $"{yy:0000}{mm:00}";
            string buse = CodeOf(cboBuse);
            // A return inside this try still runs the finally block, so the layout is resumed and
            // the cursor restored on every path.
            try {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();   // 재조회 시 이전 행이 남지 않도록 비운다

                // 조회는 데스크톱 앱과 **동일한 경로**를 탄다(읽기 경로 통일·단일 소스).
                //  로그인 시 → API 서버 조회 / 미로그인 시 → 직접 DB 조회(SalesService).
                var query = new LedgerQuery { Saup = AppGlobals.SaupCd, Ym = ym, Buse = buse.Length > 0 ? buse : null };
                if (!Scope.Apply(query, this, Text)) return;   // 비관리 사용자는 본인 담당만, 담당 없으면 조회 차단
                // Waits synchronously for the API result. Both branches yield the same type, which
                // is read below through Days and Totals.
                var v = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetMonthlyVisitAsync(query).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetMonthlyVisit(query);
                var days = v.Days;
                // An empty Days list stops here with the grid left empty, even if Totals has rows.
                if (days.Count == 0) {
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    lblStatus.Text = "  조회 데이타가 없습니다.";
                    return;
                }

                decimal totHap = 0, totMisu = 0;
                // 거래처별 매출액합/미수는 명시 합계표(별도 레코드셋)로 정확히 채운다 — 원본이 월매출에 의지해 비움.
                var monMap = new Dictionary<string, (decimal hap, decimal misu)>();
                // Only the first total for each trimmed code is kept; a null code is stored under
                // an empty key, and null amounts count as zero.
                foreach (var tm in v.Totals) {
                    string tcd = (tm.custcd ?? "").Trim();
                    if (!monMap.ContainsKey(tcd)) monMap[tcd] = (tm.hap ?? 0, tm.jango ?? 0);
                }

                // Indexed directly by day number, so slot 0 stays unused; it holds the marks of
                // the customer currently being accumulated.
                var marks = new string[32];  // 1..31
                string? curCd = null; string curNm = "";
                // Writes the accumulated customer as one grid row and clears the marks for the
                // next customer; the first call, before any customer is seen, does nothing. Cells
                // run code, name, days 1 to 31 at indexes 2 to 32, then sales and receivable, so
                // day 5 lands in cells[6] under header "5". A customer with no entry in Totals
                // gets zero amounts, and "#,##0.##" shows 1234.5 as "1,234.5".
                void flush() {  // bsSALE020.Rec_ok 의 그리드 반영부
                    if (curCd == null) return;
                    var t = monMap.TryGetValue(curCd, out var m) ? m : (hap: 0m, misu: 0m);
                    var cells = new object[35];
                    cells[0] = curCd; cells[1] = curNm;
                    for (int d = 1; d <= 31; d++) cells[1 + d] = marks[d] ?? "";
                    cells[33] = t.hap.ToString("#,##0.##"); cells[34] = t.misu.ToString("#,##0.##");
                    dgv.Rows.Add(cells);
                    totHap += t.hap; totMisu += t.misu;
                    Array.Clear(marks, 0, marks.Length);
                }

                totHap = 0; totMisu = 0;
                // Rows must arrive grouped by customer code. A new grid row starts each time the
                // trimmed code changes, so a code that reappears after another one produces a
                // second row, and customers found only in Totals never appear.
                foreach (var row in days) {
                    string cd = (row.custcd ?? "").Trim();
                    if (curCd == null || cd != curCd) {  // 거래처 그룹 깨짐(==) — flush 는 누적된 이전 거래처분 Rec_ok 반영
                        flush();  // bsSALE020.Rec_ok
                        curCd = cd; curNm = row.sangho ?? "";
                    }
                    // The day text goes through Val like the year and month; a missing day is read
                    // as 0 and skipped by the range check.
                    int dd = (int)Math.Round(Conversion.Val(row.dd ?? "0"));
                    if (dd >= 1 && dd <= 31) {  // dd=0 또는 31 초과는 원본 미표시
                        decimal hap = row.hap ?? 0, cash = row.cash ?? 0;
                        // Later assignments win within one row: hap 1000 with cash 0 gives ●, hap
                        // 0 with cash 500 gives ▲, both non-zero give ◎, and both zero leave the
                        // day as it was.
                        if (hap != 0) marks[dd] = "●";
                        if (cash != 0) marks[dd] = "▲";
                        if (hap != 0 && cash != 0) marks[dd] = "◎";
                    }
                }
                // Writes the last customer, which the loop itself only flushes when a following
                // code differs.
                flush();

                // The totals here round to whole units, while the grid cells keep up to two
                // decimals; the count is the number of customer rows written.
                lblStatus.Text = $"  조회 완료 — {ym}   거래처 {dgv.Rows.Count:#,##0}건   매출액합 {totHap:#,##0}   미수합 {totMisu:#,##0}";
            } catch (Exception ex) {
                ErrorLogger.Log("frmSALE020.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            } finally {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Keys match the grid header text for the code, name and two amount columns; the day
        /// columns have no entry here.
        /// </summary>
        private static Dictionary<string, float> PrintWidths() => new() {
            ["코드"] = 55, ["상호"] = 130, ["매출액"] = 125, ["미수"] = 125
        };

        /// <summary>
        /// The condition line printed and exported with the grid, passed through Scope.AppendTo
        /// before use.
        /// </summary>
        private string BuildCond() => Scope.AppendTo(BuildCondCore());
        /// <summary>
        /// Uses the year and month text as typed rather than the values checked in ProSearch, and
        /// shows the department name, or the all-departments label when none is chosen.
        /// </summary>
        private string BuildCondCore() {
            string vBuse = NameOf2(cboBuse);
            return $"조회월 : {txtYY.Text}-{txtMM.Text}   영업부서 : {(vBuse.Length > 0 ? vBuse : "전체")}   (● 매출발생  ▲ 수금발생  ◎ 매출+수금발생)";
        }
        #endregion

        // -------------------- UI 구성 --------------------

        [DebuggerStepThrough]
        private void InitializeComponent() { }
        /// <summary>
        /// Disposes the designer container when disposing; the finally block makes sure the base
        /// form is disposed even if that throws.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            try {
                if (disposing && components != null) components.Dispose();
            } finally {
                base.Dispose(disposing);
            }
        }

        private ToolStrip _tsMain;
        /// <summary>
        /// Each control is reached through a property with synchronized accessors, which lock on
        /// the form instance.
        /// </summary>
        private ToolStrip tsMain {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _tsMain;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }

        private ToolStripButton _btnSearch;
        /// <summary>
        /// The setter detaches Click from the old button and attaches it to the new one, so
        /// assigning through this property in InitializeComponent_Impl is what wires the handler.
        /// Writing the backing field directly would leave the button without its handler. The other
        /// wrapped controls below follow the same pattern.
        /// </summary>
        private ToolStripButton btnSearch {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        private System.Windows.Forms.Panel pnlSearch;
        private TextBox _txtYY;
        /// <summary>
        /// Hooks both the Enter-key navigation and the select-all-on-entry handler.
        /// </summary>
        private TextBox txtYY {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtYY;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; }
                _txtYY = value;
                if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; }
            }
        }
        private TextBox _txtMM;
        private TextBox txtMM {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtMM;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; }
                _txtMM = value;
                if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; }
            }
        }
        private Button _btnCal;
        private Button btnCal {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnCal;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }
        private ComboBox _cboBuse;
        private ComboBox cboBuse {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboBuse;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown;
                _cboBuse = value;
                if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown;
            }
        }
        private DataGridView _dgv;
        private DataGridView dgv {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Builds every control in code; because the properties are assigned here, their setters
        /// attach the event handlers at this point.
        /// </summary>
        private void InitializeComponent_Impl() {
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel(); txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button(); cboBuse = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // AutoScaleMode None keeps the fixed pixel coordinates below from being rescaled, and
            // the minimum size set here is what RestoreSettings clamps to.
            this.Text = "월방문현황"; Tag = "FRMSALE020"; this.BackColor = Color.FromArgb(240, 242, 248); this.AutoScaleMode = AutoScaleMode.None; this.MinimumSize = new Size(1100, 620); this.KeyPreview = true; Size = new Size(1280, 760);
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120)); SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80)); SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // The header spans 2 to 120 and covers the year box at 2 to 50, the month box at 50 to
            // 84 and the calendar button at 84 to 118. The department header and combo then run
            // from 120 to 270, where the legend begins.
            AddHdr(pnlSearch, "년월", 2, 1, 118);
            StyleNum(txtYY, 2, 48, 23);  // "2026" 4자리
            StyleNum(txtMM, 50, 34, 23);     // "07"
            // Overrides the right alignment that StyleNum applies, so this line must stay after
            // those calls.
            txtYY.TextAlign = txtMM.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 84, 23);
            // DropDownList stops free typing, so the department code comes from the loaded
            // entries.
            AddHdr(pnlSearch, "영업부서", 120, 1, 150); cboBuse.SetBounds(120, 23, 150, 24); cboBuse.DropDownStyle = ComboBoxStyle.DropDownList; cboBuse.Font = _tbFont; cboBuse.FlatStyle = FlatStyle.Flat;
            AddHdr(pnlSearch, "표시기호", 270, 1, 360);
            pnlSearch.Controls.Add(new Label { Text = "●  매출발생     ▲  수금발생     ◎  매출+수금발생", Bounds = new Rectangle(270, 23, 360, 24), AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White, Font = _tbFont, ForeColor = Color.FromArgb(60, 70, 90) });
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse });

            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            // Column order must match the cells array built in flush: code, name, 31 day columns
            // headed 1 to 31, then the two amounts, 35 in all.
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
            for (int mi = 1; mi <= 31; mi++) dgv.Columns.Add(NewCol(mi.ToString(), 30, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("매출액", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미수", 110, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is disabled on every column, so rows stay in the order flush writes them.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last-added control back to the first. The status bar
            // and toolbar take their edges, the search panel docks under the toolbar, and the
            // grid, added first, fills the remaining space.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);  // 메뉴바↔검색창 사이 (옛 폼: 검색창 바로 위)
            Controls.Add(stBar);

            // Attaches formatting to the year and month boxes after they are created and placed.
            DateInputFormatter.Attach(txtYY, txtMM);

            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y) {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Draws a fixed-width header label 22 pixels high; the caller places the matching input at
        /// y 23, just below it.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w) {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Square icon button kept out of the tab order, so Tab moves from the month to the
        /// department without stopping on it.
        /// </summary>
        private static void StylePick(Button b, int x, int y) {
            b.SetBounds(x, y, 34, 24); b.Text = "📅"; b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
            b.TabStop = false; b.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// The argument order is x, width, y; the height is fixed at 24.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y) {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        /// Read-only, single full-row selection, with no user-added rows; setting the alternating
        /// row colour to white as well leaves the grid unstriped.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH) {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 9f, FontStyle.Bold);      // 그리드 본문 글꼴
            g.GridColor = Color.FromArgb(210, 215, 230);       // 그리드선: 셀 테두리 (로컬)
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;  // 머리글 높이·행 높이는 로컬 의도치.
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Any alignment other than MiddleRight or MiddleCenter falls back to MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align) {
            var a = align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight : align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleLeft;
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
        }

        /// <summary>
        /// Fixed size of 110 by 32, with the icon on the left and the text on the right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg) {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Returns a new 20 by 20 bitmap with the letter centred. The caller keeps it as the button
        /// image, so it is not disposed here, while the graphics, font and format are.
        /// </summary>
        private static Image Ic(string letter) {   // 글자 한 자를 그린 툴바 아이콘
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }
    }
}
