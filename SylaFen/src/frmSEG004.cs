/*
 * Lists one month's invoice rows for the current business site in a read-only grid, filtered by
 * year-month and by three optional code combos, and appends a bold totals row after the data.
 * Form_Load restores the saved window bounds, puts today's year and month in the input boxes and
 * fills the combos. ProSearch then checks the month, builds a LedgerQuery from the selected combo
 * codes and fetches rows through the API client when it is logged in, or through the local
 * SalesService otherwise. Print and Excel export pass the grid and a condition line from BuildCond
 * to GridReportHelper. Window position and size are kept under a per-user registry key on resize
 * and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;
using CoreData = SylaFen.Core.Data;
using CoreServices = SylaFen.Core.Services;

namespace SylaFen {
    // 계산서 월현황

    public class frmSEG004 : Form {
        /// <summary>
        /// Every control is created and wired in InitializeComponent_Impl, so it has to run before
        /// the Load, Shown, FormClosed and Resize handlers attach, because those handlers use the
        /// controls it creates.
        /// </summary>
        public frmSEG004() {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds this form's FORM_LEFT/TOP/WIDTH/HEIGHT values,
        /// written by SaveSettings and read by RestoreSettings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG004";
        /// <summary>
        /// Stays false until Form_Shown, so Resize events raised while the constructor sets Size
        /// and RestoreSettings calls SetBounds do not write those in-between bounds back to the
        /// registry.
        /// </summary>
        private bool _formShown;

        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlTop;
        private TextBox txtYY;
        private TextBox txtMM;
        private Button btnCal;
        private TextBox txtSaup;
        private ComboBox cboBuse;
        private ComboBox cboCar;
        private ComboBox cboSa;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Static fonts shared by every instance, used for the header labels and the input boxes.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

        private void Form_Load(object sender, EventArgs e) {
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text   = now.ToString("yyyy");
            txtMM.Text   = now.ToString("MM");
            txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();
            LoadCombos();
        }

        private void Form_Shown(object sender, EventArgs e) {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e) {
            // When minimized, Left/Top/Width/Height describe the minimized window, so saving is
            // skipped to keep the last normal bounds; the tab key passed to RemoveMenuTab matches
            // the Tag set in InitializeComponent_Impl, and nothing is removed when the parent is
            // not a frmMain.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG004");
        }

        private void Form_Resize(object sender, EventArgs e) {
            // Same guard as on close, plus no saving before the form is first shown.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Function keys mirror the toolbar buttons (F6 search, F9 print, F10 Excel, F12 printer
        /// setup, Esc close); returning true consumes the key so the focused control never receives
        /// it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            switch (keyData) {
                case Keys.F6:  ProSearch(); return true;
                case Keys.F9:
                    GridReportHelper.PrintGrid(this, dgv, "계산서월현황", BuildCond());
                    return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "계산서월현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 콤보 (배송부서/영업부서/사원) ──
        private void LoadCombos() {
            // All three lookups share one connection. A failure in any query is only logged:
            // combos filled before the failure keep their items, and those not reached stay empty,
            // which CboVal reads as "" (no filter).
            try {
                using (var conn = DbHelper.GetMainConnection()) {
                    // WJ010 holds both lists, told apart by gubun_010: 'C' rows feed cboCar and
                    // 'P' rows feed cboBuse; the tuple takes the code and name columns in select
                    // order.
                    FillCombo(cboCar, conn.Query<(string Code, string Name)>(
                        "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList());
                    FillCombo(cboBuse, conn.Query<(string Code, string Name)>(
                        "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList());
                    // Only employees whose code starts with a digit from 0 to 6 are offered.
                    FillCombo(cboSa, conn.Query<(string Code, string Name)>(
                        "SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 WHERE saup_050=@S AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050",
                        new { S = AppGlobals.SaupCd }).AsList());
                }
            } catch (Exception ex) { ErrorLogger.Log("frmSEG004.LoadCombos", ex); }
        }

        // "코드 이름" 항목 + 선택값 2-파트(코드/이름) 유지
        private static void FillCombo(ComboBox cbo, List<(string Code, string Name)> rows) {
            // Index 0 is an empty-code item that ComboItem.ToString shows as "(전체)"; selecting it
            // means "no filter" because CboVal then returns "". Null codes and names become ""
            // before trimming.
            cbo.Items.Clear();
            cbo.Items.Add(new ComboItem("", ""));   // (전체)
            foreach (var r in rows)
                cbo.Items.Add(new ComboItem((r.Code ?? "").Trim(), (r.Name ?? "").Trim()));
            cbo.SelectedIndex = 0;
        }

        private static string CboVal(ComboBox cbo) {
            // Gives the code part only; no selection, or an item that is not a ComboItem, gives
            // "", which ProSearch and BuildCond both treat as no filter.
            return cbo.SelectedItem is ComboItem it ? it.Code : "";
        }

        // ── 달력 ──
        private void btnCal_Click(object sender, EventArgs e) {
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        private void txtMM_KeyDown(object sender, KeyEventArgs e) {
            // Enter in the month box starts the search, and SuppressKeyPress keeps the Enter from
            // reaching the TextBox; F3 jumps back to the year box with its text selected.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
            else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }

        private void txtYY_KeyDown(object sender, KeyEventArgs e) {
            // Enter in the year box moves on to the month box, so typing year, Enter, month, Enter
            // runs a search.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }

        // ── 조회 (월별 집계) ──
        private void ProSearch() {
            // Conversion.Val reads the leading numeric part and gives 0 when there is none, so
            // "2024x" becomes 2024 and an empty box becomes 0, which the check below rejects;
            // Math.Round turns "6.6" into 7.
            int    yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int    mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // The only checks are year at least 1900 and month 1–12; on failure focus goes to the
            // year box and nothing is queried.
            if (yy < 1900 || mm < 1 || mm > 12) {
                MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // Zero-padded year-month key, e.g. yy=2024, mm=3 gives "202403", which goes into
            // LedgerQuery.Ym and the status text.
            var ym = $"{yy:0000}{mm:00}";

            try {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the fetch, so a failed query leaves an empty grid
                // rather than the previous month's rows.
                dgv.Rows.Clear();

                // 조회 데이터소스 = Core InvoiceMonthlyRow, 합계는 폼에서 계산
                var m = new LedgerQuery { Saup = AppGlobals.SaupCd, Ym = ym,
                    Buse = CboVal(cboBuse), Car = CboVal(cboCar), Sacd = CboVal(cboSa) };

                IReadOnlyList<InvoiceMonthlyRow> rows;
                // The data source is chosen on every search from the login state. The API call
                // blocks the UI thread through GetAwaiter().GetResult(), which rethrows the task's
                // own exception, so the catch below shows its message and not an
                // AggregateException.
                if (QuatafenApiClient.Instance.IsLoggedIn)
                    rows = QuatafenApiClient.Instance.GetBillMonthlyAsync(m).GetAwaiter().GetResult();
                else
                    rows = new CoreServices.SalesService(
                               new CoreData.SalesRepository(WinFormsDbConnectionProvider.Instance))
                           .GetBillMonthly(m);

                // Totals are summed here from the rows and not fetched; a null amt, vat or hap
                // counts as 0 both in its cell and in the sum.
                decimal sumA = 0, sumV = 0, sumH = 0;
                foreach (var r in rows) {
                    var amt = r.amt ?? 0;
                    var vat = r.vat ?? 0;
                    var hap = r.hap ?? 0;
                    // The value order must match the eight columns added in
                    // InitializeComponent_Impl: date, code, trade name, representative, business
                    // number, then the three amounts.
                    dgv.Rows.Add(
                        (r.ymd    ?? "").Trim(),
                        (r.custcd ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        (r.name   ?? "").Trim(),
                        (r.taxno  ?? "").Trim(),
                        Fmt(amt), Fmt(vat), Fmt(hap));
                    sumA += amt; sumV += vat; sumH += hap;
                }

                // The totals row is added only when at least one data row came back, so an empty
                // result shows no row at all.
                if (dgv.Rows.Count > 0) {
                    // 합계행 (상호 자리에 "합계")
                    int tr = dgv.Rows.Add("", "", "합계", "", "", Fmt(sumA), Fmt(sumV), Fmt(sumH));
                    var t = dgv.Rows[tr];
                    t.DefaultCellStyle.BackColor = Color.FromArgb(232, 238, 250);
                    t.DefaultCellStyle.Font      = new Font("굴림", 10f, FontStyle.Bold);
                }

                // The count leaves out the totals row: 5 data rows plus totals gives Rows.Count 6
                // and shows 5; with no rows Math.Max keeps it at 0 instead of -1.
                lblStatus.Text = $"  조회 완료 — {ym}   {Math.Max(0, dgv.Rows.Count - 1)}건";
                if (dgv.Rows.Count == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex) {
                // Any failure in the fetch or the fill is logged and shown; the finally block
                // resumes grid layout and resets the cursor on both the success and the error
                // path.
                ErrorLogger.Log("frmSEG004.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Thousands separators with up to two decimals and no trailing zeros, using the current
        /// culture: 1234567.5 gives "1,234,567.5", 1000 gives "1,000", 0 gives "0".
        /// </summary>
        private static string Fmt(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Builds the condition line printed with reports: the year-month as typed, plus each
        /// filter whose code is non-empty, shown with the combo's display text (code and name), all
        /// joined by three spaces.
        /// </summary>
        private string BuildCond() {
            var parts = new List<string> { "작성월 " + txtYY.Text + "-" + txtMM.Text };
            if (!string.IsNullOrEmpty(CboVal(cboBuse))) parts.Add("영업부서 " + cboBuse.Text);
            if (!string.IsNullOrEmpty(CboVal(cboCar)))  parts.Add("배송 " + cboCar.Text);
            if (!string.IsNullOrEmpty(CboVal(cboSa)))   parts.Add("사원 " + cboSa.Text);
            return string.Join("   ", parts);
        }

        // ── 툴바 ──
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Print and Excel take the grid as it is, so the totals row goes out with the data rows.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "계산서월현황", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "계산서월현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 레지스트리 ──
        private void SaveSettings() {
            try {
                // CreateSubKey opens the key or creates it; every exception is swallowed so a
                // registry failure never blocks resizing or closing.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            } catch { }
        }

        /// <summary>
        /// Runs from Form_Load; with no saved key the Size set in InitializeComponent_Impl stays,
        /// and the form's start position is left as is.
        /// </summary>
        private void RestoreSettings() {
            try {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Each missing value takes its own default (50, 50, 940, 680), and width and
                // height are raised to MinimumSize (880×620), which InitializeComponent_Impl has
                // already set by the time Load runs.
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT",   50)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP",    50)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH",  940)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 680)), MinimumSize.Height));
            } catch { }
        }

        // ════════════════════════════════════════════════════════════
        // 폼 콘텐츠 구성
        // ════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl() {
            // All controls are created first, so the event hookups and styling below never work on
            // a null field.
            tsMain        = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();
            pnlTop        = new Panel();
            txtYY         = new TextBox();
            txtMM         = new TextBox();
            btnCal        = new Button();
            txtSaup       = new TextBox();
            cboBuse       = new ComboBox();
            cboCar        = new ComboBox();
            cboSa         = new ComboBox();
            dgv           = new DataGridView();
            stBar         = new StatusStrip();
            lblStatus     = new ToolStripStatusLabel();

            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            txtYY.KeyDown       += txtYY_KeyDown;
            txtMM.KeyDown       += txtMM_KeyDown;
            btnCal.Click        += btnCal_Click;

            SuspendLayout();

            // 폼
            Text            = "계산서 월현황";
            // This Tag is the same key Form_FormClosed passes to RemoveMenuTab.
            Tag             = "FRMSEG004";
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(880, 620);
            // Lets the form see keystrokes before the focused control does.
            KeyPreview      = true;
            Size            = new Size(940, 680);

            // ── 툴바 (다크 네이비 스트립) ──
            tsMain.BackColor     = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle     = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The custom renderer paints the strip in the same navy as BackColor; the default
            // professional renderer's gradient would otherwise cover it.
            tsMain.Renderer      = new DarkRenderer();
            SetTsBtn(btnSearch,    "조회(F6)",   Ic("V"),  Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,     "인쇄(F9)",   Ic("P"),  Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,     "엑셀(F10)",  Ic("X"),  Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup,"설정(F12)",  Ic("T"),  Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,     "종료(ESC)",  Ic("X"),  Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnPrintSetup, btnClose
            });

            // ── pnlTop: 조회바 ──
            // 5필드(작성월/사업장/영업부서/배송부서/사원), y=1 타이틀·y=23 입력
            pnlTop.Dock      = DockStyle.Top;
            pnlTop.Height    = 48;
            pnlTop.BackColor = SaleReportHelper.PanelBg;

            // Header labels sit at y=1 (22 high) and inputs at y=23. Under the 118-wide "작성월"
            // header, year (x 2–50), month (50–84) and the calendar button (84–120) sit side by
            // side.
            AddHdr(pnlTop, "작성월", 2, 1, 118);
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            btnCal.SetBounds(84, 23, 36, 24);
            // The calendar glyph is drawn with the Segoe UI Symbol font set on the next line.
            btnCal.Text      = "📅";
            btnCal.Font      = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.TabStop   = false;

            AddHdr(pnlTop, "사업장", 120, 1, 260);
            StyleTxt(txtSaup, 120, 260, 23);
            txtSaup.ReadOnly  = true;
            txtSaup.TabStop   = false;
            txtSaup.BackColor = Color.FromArgb(245, 247, 252);

            AddHdr(pnlTop, "영업부서", 380, 1, 150);
            StyleCbo(cboBuse, 380, 150, 23);
            AddHdr(pnlTop, "배송부서", 530, 1, 150);
            StyleCbo(cboCar,  530, 150, 23);
            AddHdr(pnlTop, "사원", 680, 1, 150);
            StyleCbo(cboSa,   680, 150, 23);

            // The header labels were already added by AddHdr; only the inputs are added here.
            pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, txtSaup, cboBuse, cboCar, cboSa });

            // ── dgv ──
            ConfigGrid(dgv, 22);
            dgv.Dock = DockStyle.Fill;
            // Column order is the order in which ProSearch passes cell values; adding, removing or
            // moving a column means changing both places.
            dgv.Columns.Add(NewCol("작성일",       100, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드",          70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호",         250, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("대표자",        90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("사업자번호",   120, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("공급가",       120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세",       110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",         130, ContentAlignment.MiddleRight));

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Add (Dock 역순(나중 Add = 먼저 처리)) ──
            Controls.Add(dgv);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM);  // YYYY·MM

            // Layout is suspended while everything is built and run once here, so the docking is
            // worked out a single time.
            ResumeLayout(false);
            PerformLayout();
        }

        // Panel 헤더 라벨
        private void AddHdr(Control parent, string text, int x, int y, int w) {
            // Fixed-size bordered caption that sits above an input; the height is always 22, so
            // inputs start at y=23 when the label is at y=1.
            var lbl = new Label {
                Text      = text,
                Font      = _lblFont,
                AutoSize  = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Argument order is (x, w, y), unlike AddHdr's (x, y, w); swapping them moves the box
        /// without any error.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y) {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            tb.TextAlign   = HorizontalAlignment.Right;
        }

        private static void StyleTxt(TextBox tb, int x, int w, int y) {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int w, int y) {
            cbo.SetBounds(x, y, w, 24);
            // DropDownList allows only listed items, so the combo's Text is always an item's
            // ToString, which BuildCond prints.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
            cbo.Font          = _tbFont;
        }

        // ── DataGridView 공통 설정 ──
        private void ConfigGrid(DataGridView g, int rowH) {
            g.BackgroundColor   = Color.White;
            g.BorderStyle       = System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode     = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect       = false;
            g.ReadOnly          = true;
            g.Font              = new Font("굴림", 10f, FontStyle.Regular);
            g.GridColor         = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            // Row height for every row the grid creates, data rows and the totals row alike.
            g.RowTemplate.Height = rowH;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            // The header font comes from AppFontManager, while cell text uses the fixed 10pt font
            // set above.
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }

        // 정렬 내장 컬럼
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align) {
            // Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment falls back
            // to MiddleLeft.
            var a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn {
                HeaderText   = text,
                Width        = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black },
                SortMode     = DataGridViewColumnSortMode.NotSortable
            };
        }

        /// <summary>
        /// Every toolbar button gets the same fixed 104×32 size, with the icon on the left and the
        /// text on the right on its own color.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg) {
            b.Text          = txt;
            b.AutoSize      = false;
            b.Size          = new Size(104, 32);
            b.Image         = icon;
            b.ImageAlign    = ContentAlignment.MiddleLeft;
            b.TextAlign     = ContentAlignment.MiddleRight;
            b.BackColor     = bg;
            b.ForeColor     = Color.White;
            b.Font          = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding       = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Draws one white letter centered on a 20×20 transparent bitmap, the same size as the
        /// toolbar's ImageScalingSize, so it is not rescaled; the bitmap goes to the caller.
        /// </summary>
        private static Image Ic(string letter) {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f  = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        /// <summary>
        /// Disposes the designer container when there is one; base.Dispose runs in finally so it
        /// runs even if that throws.
        /// </summary>
        protected override void Dispose(bool disposing) {
            try {
                if (disposing && components != null)
                    components.Dispose();
            } finally {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent() {
        }

        /// <summary>
        /// Professional renderer that takes all of its colors from DarkColors.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable {
            /// <summary>
            /// Gradient start, middle, end and border all return the toolbar's navy, so the strip
            /// shows as one flat color.
            /// </summary>
            public override System.Drawing.Color ToolStripGradientBegin  => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientEnd    => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripBorder         => System.Drawing.Color.FromArgb(51, 68, 100);
        }

        // ── 콤보 항목 (ToString=코드+이름) ──
        private class ComboItem {
            // ReSharper disable once InconsistentNaming
            public readonly string Code;
            // ReSharper disable once InconsistentNaming
            public readonly string Name;
            public ComboItem(string c, string n) { Code = c; Name = n; }
            /// <summary>
            /// The combo shows this text: "code name" for real entries and "(전체)" for the
            /// empty-code first item.
            /// </summary>
            public override string ToString() => !string.IsNullOrEmpty(Code) ? Code + " " + Name : "(전체)";
        }
        private class QRow {
            public string ymd { get; set; }
            public string custcd { get; set; }
            public string sangho { get; set; }
            public string name { get; set; }
            public string taxno { get; set; }
            public decimal? amt { get; set; }
            public decimal? vat { get; set; }
            public decimal? hap { get; set; }
        }
    }
}
