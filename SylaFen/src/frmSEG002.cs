/*
 * Builds and runs a month-based screen that lists bill work rows in a grid with a checkbox column
 * and a closing total row. The user picks a year, a month and an optional sales department.
 * ProSearch then loads rows either from the API client when logged in or from a local
 * SalesService, and sums the amount column into both the total row and a read-only text box.
 * Toolbar buttons and hotkeys print or export the grid, passing a condition caption from
 * BuildCond. The window's bounds are restored from the current user's registry on Load and saved
 * on resize and close. All controls are built in code by InitializeComponent_Impl, which must run
 * before any handler touches them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmSEG002 : Form
{
    // frmSEG002 - 계산서작성 (면세)

    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG002";

    public frmSEG002()
    {
        // The controls are created here, before the form events are wired, because every handler
        // below reads these fields.
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Set only in Form_Shown, so Form_Resize ignores the size changes made during Load, including
    /// the SetBounds call in RestoreSettings.
    /// </summary>
    private bool _formShown;
    // 그리드 열 인덱스
    private const int G_SEL = 0;
    /// <summary>
    /// These indices follow the order in which InitializeComponent_Impl adds columns: the checkbox
    /// column at 0, then the text columns in the same order. Reordering the columns there means
    /// updating these constants.
    /// </summary>
    private const int G_CODE = 1;
    private const int G_SANGHO = 2;
    private const int G_YMD = 3;
    private const int G_NO = 4;
    private const int G_JPNM = 5;
    private const int G_CNT = 6;
    private const int G_DANGA = 7;
    private const int G_AMT = 8;
    private const int G_TDOC = 9;

    // Py g.FormFonts.Label() / TXT()
    private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
    /// <summary>
    /// Shared by AddLbl, StyleNum and StyleTxt. AddLbl measures label text with this same font, so
    /// each label's width fits its text.
    /// </summary>
    private static readonly Font _tbFont = new Font("굴림", 10, FontStyle.Bold);

    // ─────────────────────────────── Designer 필드 ───────────────────────────────

    private System.ComponentModel.IContainer? components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnForm;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlTop;
    private TextBox txtYY;
    private TextBox txtMM;
    private Button btnCal;
    private TextBox txtSaup;
    private TextBox txtCode1;
    private ComboBox cboBuse;
    private TextBox txtTotAmt;
    private Button btnSelAll;
    private Button btnSelNone;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    [System.Diagnostics.DebuggerNonUserCode]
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

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// Bounds are restored first, then the year and month default to today (for example "2024" and
    /// "03"), then ProCompany may replace the preset workplace text, then the department combo is
    /// filled.
    /// </summary>
    private void Form_Load(object? sender, EventArgs e)
    {
        RestoreSettings();

        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        // Trim keeps the text clean when either global is empty, for example a code with no name.
        txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();

        ProCompany();
        LoadCombos();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    // Py Unload: SaveWinPos + DisableFormTab("FRMSEG002").
    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window's bounds do not reflect its normal size, so they are not stored.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        // DisableFormTab("FRMSEG002")
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG002");
    }

    // Py WindowState==no-op guard: skip while minimized.
    private void Form_Resize(object? sender, EventArgs e)
    {
        // Skips saving before the first Shown and while minimized, so only real user resizes are
        // persisted.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Handled keys return true so they do not reach the focused control. keyData includes
    /// modifiers, so Shift+F6 falls through to the base handler. F9 and F10 do the same as the
    /// Print and Excel buttons.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // hotkeys: F6 조회 / F9 인쇄 / F10 엑셀 / F12 설정 / ESC 닫기
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, "계산서작성", BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, "계산서작성", BuildCond());
                return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // 기본 사업장 = AppGlobals.SaupCd, WJ000 에서 상호 조회
    private void ProCompany()
    {
        // txtCode1 is set from the global before the query, so it keeps a value even when the
        // query fails or finds no row.
        string code = AppGlobals.SaupCd;
        txtCode1.Text = code;
        try
        {
            using Microsoft.Data.SqlClient.SqlConnection con = DbHelper.GetMainConnection();
            // With no matching row, QueryFirstOrDefault returns a default tuple whose fields are
            // null, which the next check catches.
            var row = con.QueryFirstOrDefault<(string code, string sangho)>(
                "SELECT code_000 AS code, sangho_000 AS sangho FROM WJ000 WHERE code_000=@S",
                new { S = AppGlobals.SaupCd });
            // A blank or missing code leaves the text that Form_Load set from the globals.
            if (row.code != null && !string.IsNullOrEmpty(row.code.Trim()))
            {
                txtCode1.Text = row.code.Trim();
                txtSaup.Text = (row.code.Trim() + " " + (row.sangho ?? "").Trim()).Trim();
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmSEG002.ProCompany", ex); }
    }

    // ─────────────────────────────── 콤보박스 ───────────────────────────────

    // 영업부서 콤보 (WJ010, gubun_010='P')
    private void LoadCombos()
    {
        // On an exception the combo keeps no items, and CboVal then returns "", which is the same
        // as no department filter.
        try
        {
            using Microsoft.Data.SqlClient.SqlConnection con = DbHelper.GetMainConnection();
            FillCombo(cboBuse, con.Query<(string code, string name)>(
                "SELECT code_010 AS code, name_010 AS name FROM WJ010 "
                + "WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList());
        }
        catch (Exception ex) { ErrorLogger.Log("frmSEG002.LoadCombos", ex); }
    }

    // frmSEG002.frm user code의 CboChk()
    private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows)
    {
        // A blank first entry is inserted and selected, so the default selection means every
        // department. Its ToString shows it as the "(전체)" entry.
        cbo.Items.Clear();
        cbo.Items.Add(new ComboItem("", ""));
        foreach ((string code, string name) in rows)
            cbo.Items.Add(new ComboItem((code ?? "").Trim(), (name ?? "").Trim()));
        cbo.SelectedIndex = 0;
    }

    /// <summary>
    /// Returns "" when nothing is selected or the item is the blank entry. ProSearch passes that as
    /// the Buse filter, and BuildCond omits the department line.
    /// </summary>
    private static string CboVal(ComboBox cbo) =>
        cbo.SelectedItem is ComboItem ci ? ci.Code : "";

    // 콤보 항목
    private class ComboItem
    {
        public readonly string Code;
        public readonly string Name;
        public ComboItem(string c, string n) { Code = c; Name = n; }
        /// <summary>
        /// The combo displays this text, "code name" for real entries.
        /// </summary>
        public override string ToString() =>
            !string.IsNullOrEmpty(Code) ? Code + " " + Name : "(전체)";
    }

    private class QRow
    {
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public string? ymd { get; set; }
        public decimal? no_240 { get; set; }
        public string? jpnm { get; set; }
        public decimal? cnt { get; set; }
        public decimal? danga { get; set; }
        public decimal? amt { get; set; }
        public string? trandoc { get; set; }
    }

    // ─────────────────────────────── 조회 ───────────────────────────────

    // 작성월·영업부서 기준 계산서 작업 목록 조회 + 합계행.
    // 로그인 상태면 API, 아니면 로컬 DB(SalesService) 경로.
    private void ProSearch()
    {
        // Conversion.Val reads the leading number, so "2024" gives 2024 and "abc" gives 0, which
        // then fails the year check below.
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }
        // Builds a six-digit key, for example 2024 and 3 give "202403".
        string ym = yy.ToString("0000") + mm.ToString("00");
        string saup = AppGlobals.SaupCd;
        string cboValue = CboVal(cboBuse);

        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout stays suspended while rows are added and is resumed in finally, even when
            // loading throws.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            decimal tot = 0m;

            IReadOnlyList<BillWorkRow> workRows;
            // When not logged in, the query runs through the local repository and connection
            // provider. When logged in, the same query object goes to the API.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                var salesService = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance));
                workRows = salesService.GetBillWork(new LedgerQuery { Saup = saup, Ym = ym, Buse = cboValue });
            }
            else
            {
                // Blocks until the API call finishes, so the grid is filled on the calling thread.
                workRows = QuatafenApiClient.Instance.GetBillWorkAsync(new LedgerQuery
                {
                    Saup = saup, Ym = ym, Buse = cboValue
                }).GetAwaiter().GetResult();
            }
            // Null fields become "" or 0, so every row has a value in each text cell, and each
            // amount adds to the running total.
            foreach (var r in workRows)
            {
                decimal amt = r.amt ?? 0m;
                int i = dgv.Rows.Add();
                DataGridViewRow row = dgv.Rows[i];
                row.Cells[G_SEL].Value = false;
                row.Cells[G_CODE].Value = (r.custcd ?? "").Trim();
                row.Cells[G_SANGHO].Value = (r.sangho ?? "").Trim();
                row.Cells[G_YMD].Value = (r.ymd ?? "").Trim();
                // The "0" format prints the number with no separators or decimals.
                row.Cells[G_NO].Value = (r.no_240 ?? 0m).ToString("0");
                row.Cells[G_JPNM].Value = (r.jpnm ?? "").Trim();
                // "#,##0.##" groups thousands and keeps up to two decimals, for example 1234.5
                // becomes "1,234.5" and 1000 becomes "1,000".
                row.Cells[G_CNT].Value = (r.cnt ?? 0m).ToString("#,##0.##");
                row.Cells[G_DANGA].Value = (r.danga ?? 0m).ToString("#,##0.##");
                row.Cells[G_AMT].Value = amt.ToString("#,##0.##");
                row.Cells[G_TDOC].Value = (r.trandoc ?? "").Trim();
                tot += amt;
            }

            // Counted before the total row is added, so goods is the number of data rows only.
            // This relies on AllowUserToAddRows being false in ConfigGrid.
            int goods = dgv.Rows.Count;
            if (goods > 0)
            {
                int ti = dgv.Rows.Add();
                DataGridViewRow total = dgv.Rows[ti];
                total.Cells[G_SANGHO].Value = "합계";
                total.Cells[G_AMT].Value = tot.ToString("#,##0.##");
                // The read-only flag is what makes SetAllChecks skip this row, so its checkbox
                // cell is never set.
                total.ReadOnly = true;
                total.DefaultCellStyle.BackColor = Color.FromArgb(232, 238, 250);
                total.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);
            }
            // Set even when no rows came back, in which case it shows "0".
            txtTotAmt.Text = tot.ToString("#,##0.##");
            lblStatus.Text = $"  조회 완료 — {ym}   {goods}건";
            if (goods == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex)
        {
            // Rows added before the failure stay in the grid.
            ErrorLogger.Log("frmSEG002.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ─────────────────────────────── 그리드 ───────────────────────────────

    // 체크박스 셀 변경 즉시 커밋
    private void dgv_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
    {
        // A checkbox edit is otherwise committed only when the cell loses focus. Committing at
        // once makes the cell Value match what the user sees.
        if (dgv.IsCurrentCellDirty &&
            dgv.CurrentCell is DataGridViewCheckBoxCell)
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void btnSelAll_Click(object? sender, EventArgs e) => SetAllChecks(true);
    private void btnSelNone_Click(object? sender, EventArgs e) => SetAllChecks(false);

    private void SetAllChecks(bool value)
    {
        // The read-only total row is skipped, so only data rows are checked or cleared.
        foreach (DataGridViewRow row in dgv.Rows)
            if (!row.ReadOnly) row.Cells[G_SEL].Value = value;
    }

    // ─────────────────────────────── 버튼 ───────────────────────────────

    private string BuildCond()
    {
        // Uses the raw text of the year and month boxes, for example "2024" and "03" give "작성월
        // 2024-03 (면세)".
        var lines = new List<string> { $"작성월 {txtYY.Text}-{txtMM.Text} (면세)" };
        // The department text is added only when a real department is chosen, and parts are joined
        // with three spaces.
        if (!string.IsNullOrEmpty(CboVal(cboBuse)))
            lines.Add("영업부서 " + cboBuse.Text);
        return string.Join("   ", lines);
    }

    private void btnCal_Click(object? sender, EventArgs e)
    {
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    // txtYY: Enter → 월 입력칸으로 이동·전체선택
    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        // Suppressing the key stops the Enter press from reaching the text box.
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        txtMM.Focus(); txtMM.SelectAll();
    }

    // txtMM: Enter → 조회, F3 → 연도 입력칸으로 이동·전체선택
    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter in the month box runs the search directly, and F3 goes back to the year box.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); return; }
        if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
    }

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    private void btnForm_Click(object? sender, EventArgs e)
    {
        // Prints the same grid as btnPrint but with a different report title.
        GridReportHelper.PrintGrid(this, dgv, "계산서(A4)", BuildCond());
    }

    private void btnPrint_Click(object? sender, EventArgs e) =>
        GridReportHelper.PrintGrid(this, dgv, "계산서작성", BuildCond());

    private void btnExcel_Click(object? sender, EventArgs e) =>
        GridReportHelper.ExcelExport(this, dgv, "계산서작성", BuildCond());

    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    private void SaveSettings()
    {
        try
        {
            using RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // With no saved key, the size set in InitializeComponent_Impl stays.
            if (key == null) return;
            // A missing value falls back to 50, 50, 1000 and 700. Width and height are raised to
            // MinimumSize, so a stored width of 800 becomes 960.
            SetBounds(
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1000)), MinimumSize.Width),
                Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
        }
        catch { }
    }

    // Py _dotpatt_renderer — 표준 툴바 (다크 배경)
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Paints the toolbar with the DarkColors table, so the strip has no visible gradient or
        /// border.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    // ═══════════════════ Designer 대체 — 컨트롤 구성 + 스타일 ═══════════════════
    // 상단 조건 패널 + DockStyle.Fill 그리드

    private void InitializeComponent_Impl()
    {
        // Every control is created before any handler is attached or any property is set.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnForm = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlTop = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        txtSaup = new TextBox();
        txtCode1 = new TextBox();
        cboBuse = new ComboBox();
        txtTotAmt = new TextBox();
        btnSelAll = new Button();
        btnSelNone = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click;
        btnForm.Click += btnForm_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtYY.KeyDown += txtYY_KeyDown;
        txtMM.KeyDown += txtMM_KeyDown;
        btnCal.Click += btnCal_Click;
        btnSelAll.Click += btnSelAll_Click;
        btnSelNone.Click += btnSelNone_Click;
        dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;

        // Layout is suspended while the form is built and resumed with PerformLayout at the end.
        SuspendLayout();

        Text = "계산서작성";
        Tag = "FRMSEG002";
        BackColor = Color.FromArgb(240, 242, 248);
        // With no automatic scaling, the pixel positions below are used exactly as written.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(960, 640);
        KeyPreview = true;
        Size = new Size(1000, 700);

        // ── 표준 툴바 ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnForm, "계산서(A4)", Ic("A"), Color.FromArgb(70, 90, 130));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(), btnForm, btnPrint, btnExcel,
            new ToolStripSeparator(), btnPrintSetup, btnClose
        });

        // ── 조회 조건(상단 패널, 76px) — 2줄 조건 행 ──
        pnlTop.Dock = DockStyle.Top;
        // The height fits two condition rows, one at y 6 to 10 and one at y 42 to 46.
        pnlTop.Height = 76;
        pnlTop.BackColor = SaleReportHelper.PanelBg;
        // 1행
        AddLbl(pnlTop, "작성월", 8, 10);
        // StyleNum takes x, width and y, in that order, unlike SetBounds.
        StyleNum(txtYY, 56, 50, 6);
        StyleNum(txtMM, 110, 36, 6);
        btnCal.SetBounds(150, 6, 24, 22);
        btnCal.Text = "…";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;
        AddLbl(pnlTop, "사업장", 196, 10);
        StyleTxt(txtSaup, 240, 280, 6);
        // The workplace box is display-only and is filled by Form_Load and ProCompany.
        txtSaup.ReadOnly = true;
        txtSaup.BackColor = Color.FromArgb(235, 238, 245);
        AddLbl(pnlTop, "공급가 합계(면세)", 521, 10);
        // Read-only, and written only by ProSearch with the formatted total.
        StyleNum(txtTotAmt, 650, 150, 6);
        txtTotAmt.ReadOnly = true;
        // (txtCode1 — 숨김 보관용)
        txtCode1.Visible = false;
        // 2행
        AddLbl(pnlTop, "영업부서", 8, 46);
        StyleCbo(cboBuse, 81, 180, 42);
        // These buttons call SetAllChecks, which only affects non-read-only rows.
        btnSelAll.SetBounds(278, 44, 84, 26);
        btnSelAll.Text = "전체선택";
        StyleMiniBtn(btnSelAll, Color.FromArgb(0, 110, 70));
        btnSelNone.SetBounds(368, 44, 84, 26);
        btnSelNone.Text = "전체해제";
        StyleMiniBtn(btnSelNone, Color.FromArgb(120, 80, 40));
        // AddLbl adds its labels to the panel itself, so only the input controls are listed here.
        pnlTop.Controls.AddRange(new Control[]
        {
            txtYY, txtMM, btnCal, txtSaup, txtCode1, cboBuse, txtTotAmt,
            btnSelAll, btnSelNone
        });

        // ── 계산서 그리드 (Dock Fill) ──
        ConfigGrid(dgv, 22);
        dgv.Dock = DockStyle.Fill;
        // This is column 0 (G_SEL) and the only editable column, because every NewCol call below
        // passes a read-only flag of true.
        var cSel = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 44 };
        dgv.Columns.Add(cSel);
        // The order of these columns must match the G_ constants above.
        dgv.Columns.Add(NewCol("거래처", 70, ContentAlignment.MiddleCenter, true));
        dgv.Columns.Add(NewCol("상호", 240, ContentAlignment.MiddleLeft, true));
        dgv.Columns.Add(NewCol("작성일", 100, ContentAlignment.MiddleCenter, true));
        dgv.Columns.Add(NewCol("계산서번호", 80, ContentAlignment.MiddleCenter, true));
        dgv.Columns.Add(NewCol("품목", 220, ContentAlignment.MiddleLeft, true));
        dgv.Columns.Add(NewCol("수량", 70, ContentAlignment.MiddleRight, true));
        dgv.Columns.Add(NewCol("단가", 100, ContentAlignment.MiddleRight, true));
        dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight, true));
        dgv.Columns.Add(NewCol("전자문서번호", 130, ContentAlignment.MiddleLeft, true));

        // ── 상태바 ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The controls added later claim their edges first. The grid therefore fills what remains,
        // and tsMain, added after pnlTop, sits above the panel.
        Controls.Add(dgv);                 // Fill 먼저
        Controls.Add(pnlTop);              // Top
        Controls.Add(tsMain);              // Top
        Controls.Add(stBar);               // Bottom
        // 일자 입력칸 없음 — 월(txtMM)까지만 부착
        DateInputFormatter.Attach(txtYY, txtMM, null);
        // Layout is resumed without an immediate pass, and then PerformLayout applies the docking
        // once.
        ResumeLayout(false);
        PerformLayout();
    }

    // Py _add_lbl — Label 굴림9 Bold, Center + 외곽선
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // The width is the measured text width plus 14 px of padding, and the height is fixed at
        // 20.
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    // Py _add_hdr — AddLbl 과 같되 폭 지정, 높이 22
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    // 숫자 입력칸(흰색, 굴림10 Bold, 우측정렬)
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        // The height is fixed at 24 px. Right alignment suits the numeric boxes, including the
        // year, month and total.
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleTxt(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    // 콤보박스(굴림9 Bold)
    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        // DropDownList allows only listed entries, so SelectedItem is always a ComboItem or null.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        cbo.Font = new Font("굴림", 9, FontStyle.Bold);
    }

    // 보조 버튼(굴림9 Bold)
    private static void StyleMiniBtn(Button b, Color bg)
    {
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 9, FontStyle.Bold);
        // Kept out of the tab order, so Tab moves between the input boxes only.
        b.TabStop = false;
    }

    // 그리드 공통 (Py _cfg_grid): 격자선(#D2D7E6), 머리 #334464/흰색/Bold, 교대행 #F7F9FC
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        // Disabling the new-row placeholder keeps dgv.Rows.Count and SetAllChecks limited to real
        // rows.
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.CellSelect;
        g.MultiSelect = false;
        // Cells open for editing only on a keystroke or F2. The checkbox still toggles on click.
        g.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        g.Font = new Font("굴림", 10, FontStyle.Regular);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        // The row template must be set before rows are added, so every row ProSearch adds gets
        // this height.
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool ro)
    {
        // Only MiddleCenter and MiddleRight are mapped. Any other alignment becomes MiddleLeft.
        DataGridViewContentAlignment a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        var c = new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width, ReadOnly = ro,
            SortMode = DataGridViewColumnSortMode.NotSortable,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
        return c;
    }

    // 상단 툴바 버튼 공통 — 20px 아이콘 + 굴림10 Bold
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // AutoSize is off, so every toolbar button has the same 104×32 size whatever its text.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    // 글자 아이콘 — 20x20, 흰 글자
    private static Image Ic(string letter)
    {
        // The bitmap is returned to the caller, while the Graphics, font and format objects are
        // disposed when the method ends.
        var bmp = new Bitmap(20, 20);
        using Graphics g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    // 다크 툴스트립 색상
    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All four colors are the toolbar's background color, so the strip appears flat with no
        /// border.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
