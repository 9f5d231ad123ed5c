/*
 * Shows a monthly list of tax-invoice work rows for the current business site and an optional
 * sales department, with a check column for picking rows, a bold totals row, and totals in
 * read-only boxes. The constructor builds every control in code, and assigning controls through
 * the wrapper properties is what hooks their event handlers. On load the form restores its saved
 * bounds from the registry, fills in the current year and month, looks up the site name and loads
 * the department list. A search (F6, the toolbar button or Enter in the month box) reads rows from
 * the remote API client when it is logged in, or from the local sales service otherwise. Print, A4
 * form and Excel export hand the grid and a condition summary to a shared report helper.
 */
#nullable disable
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// Tax-invoice work form; all layout is built in InitializeComponent_Impl, and window position
    /// and size persist per user under REG_ROOT.
    /// </summary>
    [DesignerGenerated]
    public class frmSEG001 : Form
    {
        // ══ 세금계산서작성 ══
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSEG001";
        /// <summary>
        /// Set only once the form has been shown, so the Resize events raised while the form is
        /// still being created and positioned do not overwrite the saved bounds.
        /// </summary>
        private bool _formShown;

        /// <summary>
        /// Shared fonts: AddLbl uses the label font, and StyleNum and StyleTxt use the text-box
        /// font for every input and total box.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        // grid column indexes (0=선택)
        private const int G_SEL = 0, G_CODE = 1, G_SANGHO = 2, G_YMD = 3, G_NO = 4,
            G_JPNM = 5, G_CNT = 6, G_DANGA = 7, G_AMT = 8, G_VAT = 9, G_HAP = 10;

        /// <summary>
        /// Container released in Dispose when it is not null.
        /// </summary>
        private IContainer components;

        public frmSEG001()
        {
            // InitializeComponent_Impl creates the controls and sets MinimumSize, so it must run
            // before Load, where RestoreSettings clamps the size against that minimum.
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            this.Load += this.Form_Load;
            this.Shown += this.Form_Shown;
            this.FormClosed += this.Form_FormClosed;
            this.Resize += this.Form_Resize;
        }

        /// <summary>
        /// Load order: restore the saved bounds, default the month to today, resolve the site, then
        /// fill the department combo so the default "(전체)" entry is selected.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            this.RestoreSettings();

            // 작성월 = 현재 년월
            var now = DateTime.Now;
            this._txtYY.Text = now.ToString("yyyy");
            this._txtMM.Text = now.ToString("MM");

            // Provisional site text from the globals; ProCompany replaces it with the trimmed code
            // and name from WJ000 when a row is found.
            this._txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();
            this.ProCompany();

            this.LoadCombos();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From this point on, Resize events persist the window bounds.
            this._formShown = true;
            this._txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized because a minimized form does not report its
            // normal window bounds.
            if (this.WindowState != FormWindowState.Minimized)
                this.SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSEG001");
        }

        /// <summary>
        /// Saves on every resize after Shown, so the last size is kept even if closing happens
        /// while minimized.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!this._formShown || this.WindowState == FormWindowState.Minimized)
                return;
            this.SaveSettings();
        }

        /// <summary>
        /// KeyPreview is on, so these keys work while any child control has focus; returning true
        /// consumes the key so the focused control never receives it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    this.ProSearch();
                    return true;
                case Keys.F9:
                    // F9 and the print button produce the same report title and condition line;
                    // F10 matches the Excel button.
                    GridReportHelper.PrintGrid(this, this.dgv, "세금계산서작성", this.BuildCond());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, this.dgv, "세금계산서작성", this.BuildCond());
                    return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case Keys.Escape:
                    this.Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // 사업장 코드·상호 조회. 초기값=전역 사업장코드
        private void ProCompany()
        {
            // Seeds the hidden code box with the global site code so it keeps a value even when
            // the query fails or finds no row.
            this.txtCode1.Text = AppGlobals.SaupCd;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // With no matching row the tuple comes back with default (null) fields, and the
                // check below then leaves both boxes unchanged.
                var row = conn.QueryFirstOrDefault<(string code, string sangho)>(
                    "SELECT code_000 AS code, sangho_000 AS sangho FROM WJ000 WHERE code_000=@S", new { S = AppGlobals.SaupCd });
                if (row.code != null && !string.IsNullOrWhiteSpace(row.code))
                {
                    this.txtCode1.Text = row.code.Trim();
                    this._txtSaup.Text = (row.code.Trim() + " " + (row.sangho ?? "").Trim()).Trim();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG001.ProCompany", ex); }
        }

        /// <summary>
        /// Loads the departments for the current site whose gubun_010 is 'P', ordered by code; on a
        /// database error the combo stays empty and the error is only logged.
        /// </summary>
        private void LoadCombos()
        {
            try
            {
                using var conn = DbHelper.GetMainConnection();
                FillCombo(this._cboBuse, conn.Query<(string code, string name)>(
                    "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG001.LoadCombos", ex); }
        }

        /// <summary>
        /// Rebuilds the combo with a blank-code entry first and selects it, so CboVal returns ""
        /// until the user picks a department.
        /// </summary>
        private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows)
        {
            cbo.Items.Clear();
            cbo.Items.Add(new ComboItem("", ""));
            foreach (var r in rows) cbo.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
            cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the code of the selected entry, or "" when nothing is selected or the blank
        /// entry is chosen.
        /// </summary>
        private static string CboVal(ComboBox cbo) => cbo.SelectedItem is ComboItem ci ? ci.Code : "";

        private sealed class ComboItem
        {
            public readonly string Code, Name;
            public ComboItem(string c, string n) { Code = c; Name = n; }
            /// <summary>
            /// Display text for the DropDownList: an entry with code "10" and name "영업1" shows as
            /// "10 영업1", and the blank entry shows as "(전체)".
            /// </summary>
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Code + " " + Name;
        }

        // 작성월: Enter→다음 칸/조회, F3→연도
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops the Enter key from reaching the text box after focus moves to
            // the month box with its text selected.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; this._txtMM.Focus(); this._txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the month box runs the search directly; the return skips the F3 check.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; this.ProSearch(); return; }
            if (e.KeyCode == Keys.F3) { this._txtYY.Focus(); this._txtYY.SelectAll(); }
        }

        private void btnSearch_Click(object sender, EventArgs e) => this.ProSearch();
        private void btnForm_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, this.dgv, "세금계산서(A4)", this.BuildCond());
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, this.dgv, "세금계산서작성", this.BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, this.dgv, "세금계산서작성", this.BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => this.Close();

        // 조회: 작성월·영업부서 조건으로 세금계산서 작성 대상 목록 + 합계행
        private void ProSearch()
        {
            // Conversion.Val reads the leading number of the text, so "2024" gives 2024 and
            // non-numeric text gives 0, which then fails the range check.
            int yy = (int)Math.Round(Conversion.Val(this._txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(this._txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12)
            { System.Windows.Forms.MessageBox.Show("작성월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); this._txtYY.Focus(); return; }
            // Zero-pads both parts into the query month: year 2024 and month 3 give "202403".
            string yymm = string.Format("{0:0000}{1:00}", yy, mm);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Layout is suspended while the rows are rebuilt; the finally block resumes it and
                // restores the cursor even after an error.
                this.dgv.SuspendLayout();
                this.dgv.Rows.Clear();

                decimal totAmt = 0m, totVat = 0m, totHap = 0m;
                var ledgerQuery = new LedgerQuery { Saup = AppGlobals.SaupCd, Ym = yymm, Buse = CboVal(this._cboBuse) };
                // GetResult blocks the UI thread until the API call returns; the branch depends
                // only on whether the shared API client reports a login.
                IReadOnlyList<TaxInvoiceWorkRow> q = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetTaxInvoiceWorkAsync(ledgerQuery).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetTaxInvoiceWork(ledgerQuery);

                foreach (var r in q)
                {
                    // Null amounts count as zero both in the cells and in the running totals.
                    decimal amt = r.amt ?? 0m, vat = r.vat ?? 0m, hap = r.hap ?? 0m;
                    int i = this.dgv.Rows.Add();
                    var row = this.dgv.Rows[i];
                    // Every data row starts unchecked; the check column is the only editable
                    // column in a data row.
                    row.Cells[G_SEL].Value = false;
                    row.Cells[G_CODE].Value = (r.custcd ?? "").Trim();
                    row.Cells[G_SANGHO].Value = (r.sangho ?? "").Trim();
                    row.Cells[G_YMD].Value = (r.ymd ?? "").Trim();
                    // The invoice number is shown without decimals: 12 shows as "12".
                    row.Cells[G_NO].Value = (r.no_230 ?? 0m).ToString("0");
                    row.Cells[G_JPNM].Value = (r.jpnm ?? "").Trim();
                    // Cells hold formatted strings, not numbers: 1234.5 shows as "1,234.5" and
                    // 1000 shows as "1,000", and printing and export read this text.
                    row.Cells[G_CNT].Value = (r.cnt ?? 0m).ToString("#,##0.##");
                    row.Cells[G_DANGA].Value = (r.danga ?? 0m).ToString("#,##0.##");
                    row.Cells[G_AMT].Value = amt.ToString("#,##0.##");
                    row.Cells[G_VAT].Value = vat.ToString("#,##0.##");
                    row.Cells[G_HAP].Value = hap.ToString("#,##0.##");
                    totAmt += amt; totVat += vat; totHap += hap;
                }

                // Counted before the totals row is added, and AllowUserToAddRows is off, so this
                // is exactly the number of data rows; the status line reports this number.
                int count = this.dgv.Rows.Count;
                if (count > 0)
                {
                    // The totals row is added only when there is data, so an empty result leaves
                    // the grid empty; its check cell is left unset.
                    int i = this.dgv.Rows.Add();
                    var row = this.dgv.Rows[i];
                    row.Cells[G_SANGHO].Value = "합계";
                    row.Cells[G_AMT].Value = totAmt.ToString("#,##0.##");
                    row.Cells[G_VAT].Value = totVat.ToString("#,##0.##");
                    row.Cells[G_HAP].Value = totHap.ToString("#,##0.##");
                    // Marking the row read-only is what makes SetAllChecks skip it.
                    row.ReadOnly = true;
                    row.DefaultCellStyle.BackColor = Color.FromArgb(232, 238, 250);
                    row.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
                }

                // The header total boxes are updated even when nothing was found, which resets
                // them to "0".
                this.txtTotAmt.Text = totAmt.ToString("#,##0.##");
                this.txtTotVat.Text = totVat.ToString("#,##0.##");
                this.txtTotHap.Text = totHap.ToString("#,##0.##");
                this.lblStatus.Text = $"  조회 완료 — {yymm}   {count}건";
                if (count == 0)
                    System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSEG001.ProSearch", ex);
                System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally { this.dgv.ResumeLayout(); this.Cursor = Cursors.Default; }
        }
        /// <summary>
        /// Row shape with the same field names as the TaxInvoiceWorkRow values read in ProSearch.
        /// </summary>
        private sealed class QRow
        {
            public string custcd { get; set; }
            public string sangho { get; set; }
            public string ymd { get; set; }
            public decimal? no_230 { get; set; }
            public string jpnm { get; set; }
            public decimal? cnt { get; set; }
            public decimal? danga { get; set; }
            public decimal? amt { get; set; }
            public decimal? vat { get; set; }
            public decimal? hap { get; set; }
        }

        // 선택 체크박스 즉시 커밋
        private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check-box cell normally keeps its new value only until it loses focus; committing
            // on the dirty-state change makes the value update as soon as the box is clicked.
            if (this.dgv.IsCurrentCellDirty && this.dgv.CurrentCell is DataGridViewCheckBoxCell)
                this.dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void btnSelAll_Click(object sender, EventArgs e) => this.SetAllChecks(true);
        private void btnSelNone_Click(object sender, EventArgs e) => this.SetAllChecks(false);

        /// <summary>
        /// Sets the check column on every row except read-only ones, which in this grid is only the
        /// totals row.
        /// </summary>
        private void SetAllChecks(bool value)
        {
            foreach (DataGridViewRow row in this.dgv.Rows)
            {
                if (row.ReadOnly) continue;
                row.Cells[G_SEL].Value = value;
            }
        }

        // 필터 요약문: 작성월·영업부서
        private string BuildCond()
        {
            // Builds the condition line for printing and export from the raw box text, for example
            // "작성월 2024-03   영업부서 10 영업1"; the department part appears only when a department is
            // selected.
            var parts = new List<string>();
            parts.Add("작성월 " + this._txtYY.Text + "-" + this._txtMM.Text);
            if (!string.IsNullOrEmpty(CboVal(this._cboBuse))) parts.Add("영업부서 " + this._cboBuse.Text);
            return string.Join("   ", parts);
        }

        // 만세력(…) : 월 선택
        private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(this._btnCal, this._txtYY, this._txtMM);

        // 창 위치·크기 저장/복원 (레지스트리 오류는 무시)
        private void SaveSettings()
        {
            // CreateSubKey opens the key, or creates it if it does not exist; any registry error
            // is swallowed so a failure never blocks resizing or closing.
            try
            {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Does nothing on a first run (no key); missing values fall back to 50,50 and 1040x700,
        /// and width and height are raised to at least MinimumSize (1000x640).
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                this.SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1040)), this.MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)), this.MinimumSize.Height));
            }
            catch { }
        }

        // ─────────── 레이아웃 ═══════════════════════════════════════════════════
        private ToolStrip _tsMain; private ToolStripButton _btnSearch, _btnForm, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
        /// <summary>
        /// txtCode1 is hidden and only holds the resolved site code; _txtSaup shows the code and
        /// name.
        /// </summary>
        private Panel pnlTop; private TextBox _txtYY, _txtMM, _txtSaup, txtCode1;
        private Button _btnCal, _btnSelAll, _btnSelNone; private ComboBox _cboBuse;
        private TextBox txtTotAmt, txtTotVat, txtTotHap;
        private DataGridView _dgv;
        private StatusStrip stBar; private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Controls are assigned through the wrapper properties (tsMain, btnSearch, txtYY, dgv and
        /// so on), whose setters attach the event handlers; styling and placement then go through
        /// the backing fields.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // Assigning through these properties hooks the Click and KeyDown handlers at the
            // moment each control is created.
            this.tsMain = new ToolStrip(); this.btnSearch = new ToolStripButton(); this.btnForm = new ToolStripButton(); this.btnPrint = new ToolStripButton(); this.btnExcel = new ToolStripButton(); this.btnPrintSetup = new ToolStripButton(); this.btnClose = new ToolStripButton();
            this.pnlTop = new Panel(); this.txtYY = new TextBox(); this.txtMM = new TextBox(); this.btnCal = new Button(); this.txtSaup = new TextBox(); this.txtCode1 = new TextBox(); this.cboBuse = new ComboBox(); this.txtTotAmt = new TextBox(); this.txtTotVat = new TextBox(); this.txtTotHap = new TextBox(); this.btnSelAll = new Button(); this.btnSelNone = new Button();
            this.dgv = new DataGridView();
            this.stBar = new StatusStrip(); this.lblStatus = new ToolStripStatusLabel();
            this.SuspendLayout();

            this.Text = "세금계산서작성"; this.Tag = "FRMSEG001"; this.BackColor = Color.FromArgb(240, 242, 248);
            // Fixed pixel layout: automatic scaling is off, and RestoreSettings clamps the size to
            // this minimum.
            AutoScaleMode = AutoScaleMode.None; this.MinimumSize = new System.Drawing.Size(1000, 640);
            this.KeyPreview = true; this.Size = new System.Drawing.Size(1040, 700);

            // The custom renderer paints the toolbar one solid color; the 20x20 image size matches
            // the bitmaps made by Ic.
            this._tsMain.BackColor = Color.FromArgb(51, 68, 100); this._tsMain.GripStyle = ToolStripGripStyle.Hidden; this._tsMain.ImageScalingSize = new System.Drawing.Size(20, 20); this._tsMain.Renderer = new DarkRenderer();
            SetTsBtn(this._btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(this._btnForm, "세금계산서(A4)", Ic("A"), Color.FromArgb(70, 90, 130));
            SetTsBtn(this._btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(this._btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(this._btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(this._btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            // The A4 form button gets more width than the 104 pixels SetTsBtn applies, to fit its
            // longer caption.
            this._btnForm.AutoSize = false; this._btnForm.Size = new System.Drawing.Size(124, 32);
            this._tsMain.Items.AddRange(new ToolStripItem[] { this._btnSearch, new ToolStripSeparator(), this._btnForm, this._btnPrint, this._btnExcel, new ToolStripSeparator(), this._btnPrintSetup, this._btnClose });

            // 상단 조건: 작성월, 사업장(텍스트박스), 영업부서(콤보) + 합계 + 전체선택/해제
            this.pnlTop.Dock = DockStyle.Top; this.pnlTop.Height = 76; this.pnlTop.BackColor = SaleReportHelper.PanelBg;
            AddLbl(this.pnlTop, "작성월", 8, 10); StyleNum(this._txtYY, 56, 50, 6); StyleNum(this._txtMM, 110, 36, 6);
            this._btnCal.SetBounds(150, 6, 24, 22); this._btnCal.Text = "…"; this._btnCal.FlatStyle = FlatStyle.Flat; this._btnCal.BackColor = Color.FromArgb(60, 80, 120); this._btnCal.ForeColor = Color.White; this._btnCal.TabStop = false;
            // Read-only site text in a tinted box; the code box is part of the panel but stays
            // hidden.
            AddLbl(this.pnlTop, "사업장(공급자)", 196, 10); StyleTxt(this._txtSaup, 296, 250, 6); this._txtSaup.ReadOnly = true; this._txtSaup.BackColor = Color.FromArgb(235, 238, 245); this.txtCode1.Visible = false;
            AddLbl(this.pnlTop, "공급가", 554, 10); StyleNum(this.txtTotAmt, 610, 120, 6); this.txtTotAmt.ReadOnly = true;
            AddLbl(this.pnlTop, "세액", 735, 10); StyleNum(this.txtTotVat, 778, 110, 6); this.txtTotVat.ReadOnly = true;
            AddLbl(this.pnlTop, "금액", 891, 10); StyleNum(this.txtTotHap, 934, 120, 6); this.txtTotHap.ReadOnly = true;
            AddLbl(this.pnlTop, "영업부서", 8, 46); StyleCbo(this._cboBuse, 81, 180, 42);
            this._btnSelAll.SetBounds(278, 44, 84, 26); this._btnSelAll.Text = "전체선택"; StyleMiniBtn(this._btnSelAll, Color.FromArgb(0, 110, 70));
            this._btnSelNone.SetBounds(368, 44, 84, 26); this._btnSelNone.Text = "전체해제"; StyleMiniBtn(this._btnSelNone, Color.FromArgb(120, 80, 40));
            // The labels are added directly to the panel by AddLbl; this adds the inputs, total
            // boxes and selection buttons.
            this.pnlTop.Controls.AddRange(new Control[] { this._txtYY, this._txtMM, this._btnCal, this._txtSaup, this.txtCode1, this._cboBuse, this.txtTotAmt, this.txtTotVat, this.txtTotHap, this._btnSelAll, this._btnSelNone });

            // 그리드 컬럼: 선택 | 거래처 | 상호 | 작성일 | 계산서번호 | 품목 | 수량 | 단가 | 공급가 | 세액 | 금액
            ConfigGrid(this._dgv, 22);
            this._dgv.Dock = DockStyle.Fill;
            // The only column not created read-only, so it is the only place a user can edit a
            // data row.
            var colSel = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 44 };
            this._dgv.Columns.Add(colSel);
            this._dgv.Columns.Add(NewCol("거래처", 70, ContentAlignment.MiddleCenter, true));
            this._dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft, true));
            this._dgv.Columns.Add(NewCol("작성일", 100, ContentAlignment.MiddleCenter, true));
            this._dgv.Columns.Add(NewCol("계산서번호", 80, ContentAlignment.MiddleCenter, true));
            this._dgv.Columns.Add(NewCol("품목", 190, ContentAlignment.MiddleLeft, true));
            this._dgv.Columns.Add(NewCol("수량", 70, ContentAlignment.MiddleRight, true));
            this._dgv.Columns.Add(NewCol("단가", 100, ContentAlignment.MiddleRight, true));
            this._dgv.Columns.Add(NewCol("공급가", 110, ContentAlignment.MiddleRight, true));
            this._dgv.Columns.Add(NewCol("세액", 100, ContentAlignment.MiddleRight, true));
            this._dgv.Columns.Add(NewCol("금액", 120, ContentAlignment.MiddleRight, true));

            this.stBar.BackColor = Color.FromArgb(51, 68, 100); this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White; this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); this.lblStatus.AutoSize = true; this.lblStatus.Spring = true; this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // WinForms docks controls in reverse order of addition, so the status bar takes the
            // bottom, the toolbar and then the panel take the top, and the grid, added first,
            // fills what is left.
            this.Controls.Add(this._dgv); this.Controls.Add(this.pnlTop); this.Controls.Add(this._tsMain); this.Controls.Add(this.stBar);

            // 작성월 입력 포맷
            DateInputFormatter.Attach(this._txtYY, this._txtMM);
            // Layout was suspended at the start of this method; this applies all the bounds and
            // docking at once.
            this.ResumeLayout(false); this.PerformLayout();
        }

        // ── 레이아웃 헬퍼 ────────────────────────────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            // Labels get a fixed height of 20 and the measured text width plus 14 pixels of
            // padding.
            var lb = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lb.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20); parent.Controls.Add(lb);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            // Same label style as AddLbl, but with a caller-given width and a height of 22.
            var lb = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lb.SetBounds(x, y, w, 22); parent.Controls.Add(lb);
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            // Right-aligned text box used for the year, the month and the three total boxes.
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right;
        }
        private static void StyleTxt(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            // DropDownList allows only listed entries, so the selected item is always a ComboItem
            // or nothing.
            cbo.SetBounds(x, y, w, 24); cbo.DropDownStyle = ComboBoxStyle.DropDownList; cbo.Font = new Font("굴림", 9f, FontStyle.Bold);
        }
        private static void StyleMiniBtn(Button b, Color bg)
        {
            b.FlatStyle = FlatStyle.Flat; b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 9f, FontStyle.Bold); b.TabStop = false;
        }
        /// <summary>
        /// Without a new-row placeholder or user deletion, the only rows are the ones ProSearch
        /// adds; cells are selected one at a time, and editing starts on a keystroke or F2.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect; g.MultiSelect = false;
            g.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            g.Font = new Font("굴림", 10f, FontStyle.Regular); g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White; hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }
        /// <summary>
        /// Maps MiddleCenter and MiddleRight to the grid alignment of the same name; any other
        /// value falls back to MiddleLeft.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool ro)
        {
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            // Sorting is turned off, so users cannot reorder the rows and the totals row stays
            // last.
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width, ReadOnly = ro, SortMode = DataGridViewColumnSortMode.NotSortable };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
            return c;
        }
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // Fixed 104x32 button with the icon on the left and the caption on the right.
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(104, 32); b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws one white letter centered on a new transparent 20x20 bitmap; the toolbar button
        /// that receives it keeps it.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
        /// <summary>
        /// Renders the toolbar with the flat color table below instead of the default gradient.
        /// </summary>
        private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        /// <summary>
        /// Gradient begin, middle, end and border all use the same color, giving a flat bar that
        /// matches the status bar and grid headers.
        /// </summary>
        private sealed class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure the base Form cleanup runs even if disposing the
            // container throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Synchronized accessors around the toolbar field; no handlers are attached here.
        /// </summary>
        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._tsMain;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => this._tsMain = value;
        }

        /// <summary>
        /// Each event-bearing property follows the same pattern: the setter unhooks the handler
        /// from the old control before storing the new one, and hooks it only when the new value is
        /// not null, so a control never carries the handler twice.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnSearch;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnSearch != null)
                    this._btnSearch.Click -= this.btnSearch_Click;
                this._btnSearch = value;
                if (this._btnSearch == null)
                    return;
                this._btnSearch.Click += this.btnSearch_Click;
            }
        }

        private ToolStripButton btnForm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnForm;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnForm != null)
                    this._btnForm.Click -= this.btnForm_Click;
                this._btnForm = value;
                if (this._btnForm == null)
                    return;
                this._btnForm.Click += this.btnForm_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnPrint;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnPrint != null)
                    this._btnPrint.Click -= this.btnPrint_Click;
                this._btnPrint = value;
                if (this._btnPrint == null)
                    return;
                this._btnPrint.Click += this.btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnExcel;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnExcel != null)
                    this._btnExcel.Click -= this.btnExcel_Click;
                this._btnExcel = value;
                if (this._btnExcel == null)
                    return;
                this._btnExcel.Click += this.btnExcel_Click;
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnPrintSetup;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnPrintSetup != null)
                    this._btnPrintSetup.Click -= this.btnPrintSetup_Click;
                this._btnPrintSetup = value;
                if (this._btnPrintSetup == null)
                    return;
                this._btnPrintSetup.Click += this.btnPrintSetup_Click;
            }
        }

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnClose;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnClose != null)
                    this._btnClose.Click -= this.btnClose_Click;
                this._btnClose = value;
                if (this._btnClose == null)
                    return;
                this._btnClose.Click += this.btnClose_Click;
            }
        }

        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._txtYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtYY != null)
                    this._txtYY.KeyDown -= this.txtYY_KeyDown;
                this._txtYY = value;
                if (this._txtYY == null)
                    return;
                this._txtYY.KeyDown += this.txtYY_KeyDown;
            }
        }

        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._txtMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtMM != null)
                    this._txtMM.KeyDown -= this.txtMM_KeyDown;
                this._txtMM = value;
                if (this._txtMM == null)
                    return;
                this._txtMM.KeyDown += this.txtMM_KeyDown;
            }
        }

        private Button btnCal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnCal;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnCal != null)
                    this._btnCal.Click -= this.btnCal_Click;
                this._btnCal = value;
                if (this._btnCal == null)
                    return;
                this._btnCal.Click += this.btnCal_Click;
            }
        }

        /// <summary>
        /// Plain accessors: the site box has no event handlers.
        /// </summary>
        private TextBox txtSaup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._txtSaup;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => this._txtSaup = value;
        }

        /// <summary>
        /// Plain accessors: the department combo has no handlers, and its selection is read only
        /// when a search or condition line is built.
        /// </summary>
        private ComboBox cboBuse
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._cboBuse;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => this._cboBuse = value;
        }

        private Button btnSelAll
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnSelAll;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnSelAll != null)
                    this._btnSelAll.Click -= this.btnSelAll_Click;
                this._btnSelAll = value;
                if (this._btnSelAll == null)
                    return;
                this._btnSelAll.Click += this.btnSelAll_Click;
            }
        }

        private Button btnSelNone
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._btnSelNone;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnSelNone != null)
                    this._btnSelNone.Click -= this.btnSelNone_Click;
                this._btnSelNone = value;
                if (this._btnSelNone == null)
                    return;
                this._btnSelNone.Click += this.btnSelNone_Click;
            }
        }

        /// <summary>
        /// Hooks the dirty-state handler that commits check-box clicks at once; replacing the grid
        /// moves that handler to the new instance.
        /// </summary>
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => this._dgv;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (this._dgv != null)
                    this._dgv.CurrentCellDirtyStateChanged -= this.dgv_CurrentCellDirtyStateChanged;
                this._dgv = value;
                if (this._dgv == null)
                    return;
                this._dgv.CurrentCellDirtyStateChanged += this.dgv_CurrentCellDirtyStateChanged;
            }
        }
    }
}
