/*
 * Shows a picking list of WJ120 lines for one shipment date and one 출고차수 round, optionally
 * narrowed by 배송부서 and 주문구분, as a detail grid plus a one-row quantity total. Rows come from
 * QuatafenApiClient when it is logged in, otherwise from a local SalesService. The round combo
 * depends on the date and the 배송부서 code. Form_Load therefore fills the dates, then the other
 * combos, then the rounds, and later date or 배송부서 changes rebuild the rounds through RefreshChasu.
 * _loadingCbo keeps combo events from re-entering those rebuilds. Print and Excel hand the detail
 * grid and BuildCond's text to GridReportHelper, and window bounds persist in the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>
/// 피킹리스트 (CHUL19). It runs
/// SalesService.GetDeliveryPicking / QuatafenApiClient.GetDeliveryPickingAsync (the WJ120 lines of
/// one day and one dispatch round, 출고차수), laid out like the other shipment screens.
/// </summary>
public class frmCHUL19 : Form
{
    /// <summary>
    /// Per-user key under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings reads the
    /// window bounds.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL19";
    /// <summary>
    /// Used both as the window caption and as the report title passed to GridReportHelper for
    /// printing and Excel export.
    /// </summary>
    private const string TITLE = "피킹리스트";

    /// <summary>
    /// Set in Form_Shown. Until then Form_Resize does not save, so the SetBounds call made by
    /// RestoreSettings during Load is not written straight back.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// True while LoadCombos or RefreshChasu repopulate combos. The 배송부서 change handler and the
    /// date Leave handler return early while it is set, so setting SelectedIndex cannot start a
    /// nested RefreshChasu.
    /// </summary>
    private bool _loadingCbo;

    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtYY;
    private TextBox txtMM;
    private TextBox txtDD;
    private Button btnCal;
    private ComboBox cboCarCd;
    private ComboBox cboChasu;
    private ComboBox cboOrGb;
    private DataGridView dgvHap;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmCHUL19()
    {
        InitializeComponent();
        // InitializeComponent is empty. Every control is created and wired here, so this must run
        // before any handler touches a control.
        InitializeComponent_Impl();
        // Lifecycle handlers are attached only after the controls exist.
        Load         += Form_Load;
        Shown        += Form_Shown;
        FormClosed   += Form_FormClosed;
        Resize       += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e){
        // Order matters: the dates must be filled before RefreshChasu because its query uses
        // Ymd(), and LoadCombos must leave cboCarCd selected so CodeOf can read the 배송부서 filter.
        RestoreSettings();
        InitDateInputs();
        LoadCombos();
        RefreshChasu();
    }

    private void Form_Shown(object sender, EventArgs e){ _formShown = true; txtYY.Focus(); }

    private void Form_FormClosed(object sender, FormClosedEventArgs e){
        // A minimized window reports placeholder bounds, so saving is skipped then and the last
        // normal bounds stay in the registry.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL19");
    }

    private void Form_Resize(object sender, EventArgs e){
        // Every resize after the form is shown writes the bounds, so the registry tracks the
        // latest size.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on, so these shortcuts run before the focused control sees the key, and
    /// returning true consumes it. F6 searches, F9 prints and F10 exports the detail grid with the
    /// current condition text, F12 opens printer setup and Escape closes.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData){
        switch (keyData){
            case Keys.F6:  ProSearch(); return true;
            case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, TITLE, BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, TITLE, BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape:  Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ════════════════ 초기 세팅 ════════════════

    private void InitDateInputs(){
        // One DateTime read feeds all three boxes, so year, month and day come from the same
        // instant.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    /// <summary>배송부서(WJ010 'C')·주문구분(WJ010 'O') 콤보.</summary>
    private void LoadCombos(){
        // Guard is on while the items change. Clearing and reselecting cboCarCd raises
        // SelectedIndexChanged, which would otherwise call RefreshChasu mid-load; Form_Load calls
        // it once afterwards instead.
        _loadingCbo = true;
        // Each combo starts with a blank item that means no filter: CodeOf then returns an empty
        // code, and ProSearch passes an empty Orgb.
        cboCarCd.Items.Clear(); cboCarCd.Items.Add("");
        cboOrGb.Items.Clear(); cboOrGb.Items.Add("");
        try {
            using var cn = DbHelper.GetMainConnection();
            // Items are shown as "code name", trimmed. CodeOf later recovers the code as the text
            // before the first space.
            foreach (var r in cn.Query<(string c, string n)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='C' AND saup_010=@S ORDER BY code_010 ASC",
                new { S = AppGlobals.SaupCd }))
                cboCarCd.Items.Add((r.c + " " + r.n).Trim());
            // Grouping by name_010 lists each 주문구분 name once, ordered by the smallest code that
            // carries it. The combo holds names only, and that name text is what ProSearch sends
            // as Orgb.
            foreach (string s in cn.Query<string>(
                "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010) ASC",
                new { S = AppGlobals.SaupCd }))
                if ((s ?? "").Trim().Length > 0) cboOrGb.Items.Add(s.Trim());
        } catch (Exception ex) {
            // A failed query is logged but not shown. The combos keep whatever items were added
            // before the failure, at least the blank one.
            ErrorLogger.Log("frmCHUL19.LoadCombos", ex);
        }
        // Index 0 is the blank item, so both filters start empty.
        cboCarCd.SelectedIndex = 0;
        cboOrGb.SelectedIndex = 0;
        _loadingCbo = false;
    }

    /// <summary>출고일·배송부서 기준 출고차수(WJ120.prtchul_120) 콤보 재빌드.</summary>
    private void RefreshChasu(){
        _loadingCbo = true;
        // Remembers the current round text so the same round stays selected if it is still present
        // in the rebuilt list.
        string prev = cboChasu.Text ?? "";
        cboChasu.Items.Clear();
        try {
            using var cn = DbHelper.GetMainConnection();
            var sb = new StringBuilder();
            // Rounds are the distinct prtchul_120 values of WJ120 rows for the date. WJ120 is
            // joined to WJ030 by customer code to restrict by 사업장 and, when a 배송부서 is chosen, by
            // car_030.
            sb.Append("SELECT DISTINCT prtchul_120 FROM WJ120, WJ030");
            sb.Append(" WHERE ymd_120 = @YMD AND custcd_120 = custcd_030 AND saup_030 = @S");
            // The CAR parameter is supplied on every run, but the SQL only references it when this
            // clause is appended.
            if (CodeOf(cboCarCd).Length > 0) sb.Append(" AND car_030 = @CAR");
            // Descending order puts the highest round first, so it becomes the default when the
            // previous round is absent.
            sb.Append(" ORDER BY prtchul_120 DESC");
            // A null round value is listed as "0".
            foreach (var v in cn.Query<int?>(sb.ToString(), new { YMD = Ymd(), S = AppGlobals.SaupCd, CAR = CodeOf(cboCarCd) }))
                cboChasu.Items.Add(v.GetValueOrDefault(0).ToString());
        } catch (Exception ex) {
            ErrorLogger.Log("frmCHUL19.RefreshChasu", ex);
        }
        // With no rows or a failed query the list holds a single "0", so SelectedIndex 0 is valid
        // and ProSearch gets round 0 from Val0.
        if (cboChasu.Items.Count == 0) cboChasu.Items.Add("0");
        // Example: previous text "2" with rebuilt items "3","2","1" keeps index 1. If "2" has
        // disappeared, index 0 ("3") is chosen.
        int idx = cboChasu.Items.IndexOf(prev);
        cboChasu.SelectedIndex = idx >= 0 ? idx : 0;
        _loadingCbo = false;
    }

    /// <summary>
    /// A different 배송부서 changes which rounds exist, so the round list is rebuilt.
    /// </summary>
    private void cboCarCd_SelectedIndexChanged(object sender, EventArgs e){
        if (_loadingCbo) return;
        RefreshChasu();
    }

    /// <summary>
    /// Leaving any of the three date boxes rebuilds the rounds for the possibly changed date, even
    /// when the text did not change.
    /// </summary>
    private void ymd_Leave(object sender, EventArgs e){
        if (_loadingCbo) return;
        RefreshChasu();
    }

    // 콤보 항목 "코드 명칭" 형태 → 코드 부분 추출
    private static string CodeOf(ComboBox cbo)
    {
        // Takes the text before the first space, so "01 ABC" gives "01". Text without a space is
        // returned whole, and blank text gives an empty code.
        var t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int p = t.IndexOf(' ');
        return p > 0 ? t.Substring(0, p) : t;
    }

    /// <summary>
    /// Builds yyyyMMdd from the three boxes, padding month and day to two digits: "3" and "7"
    /// become "03" and "07". The outer PadLeft(8,'0') only matters when the year text is shorter
    /// than four characters.
    /// </summary>
    private string Ymd() => (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

    /// <summary>
    /// Parses a trimmed integer, e.g. "12" gives 12. Null, blank or non-numeric text such as "abc"
    /// gives 0.
    /// </summary>
    private static int Val0(string s) => int.TryParse((s ?? "").Trim(), out int n) ? n : 0;

    // ════════════════ 키보드/포커스 ════════════════

    private void ymd_KeyDown(object sender, KeyEventArgs e){
        // Enter moves focus YY → MM → DD → 배송부서 combo. SuppressKeyPress keeps the key from
        // reaching the text box.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        if (sender == txtDD) cboCarCd.Focus();
    }

    private void txt_Enter(object sender, EventArgs e){
        // SelectAll is posted with BeginInvoke so it runs after the focus change completes;
        // otherwise the click that gave focus could place the caret and clear the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void cbo_KeyDown(object sender, KeyEventArgs e){
        // Enter in any of the three combos runs the search directly.
        if (e.KeyCode == Keys.Enter){ e.SuppressKeyPress = true; ProSearch(); }
    }

    // ════════════════ 조회 ════════════════

    private void ProSearch(){
        // The round text is parsed to an int (0 when not numeric), the 배송부서 filter uses the code
        // part of its item, and 주문구분 is passed as the displayed name.
        string ymd = Ymd();
        var q = new LedgerQuery {
            Saup = AppGlobals.SaupCd, Ymd = ymd, PrtChul = Val0(cboChasu.Text),
            Car = CodeOf(cboCarCd), Orgb = (cboOrGb.Text ?? "").Trim() };

        try {
            // Layout is suspended while both grids are cleared and refilled. The finally block
            // resumes it and restores the cursor whether or not loading fails.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgvHap.SuspendLayout();
            dgv.Rows.Clear(); dgvHap.Rows.Clear();

            // When the API client is logged in, the UI thread blocks on the server call and a null
            // result is treated as an empty list. Otherwise a SalesService over a SalesRepository
            // reads the database directly.
            IReadOnlyList<DeliveryPickingRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetDeliveryPickingAsync(q).GetAwaiter().GetResult() ?? new List<DeliveryPickingRow>()
                : new SylaFen.Core.Services.SalesService(
                    new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetDeliveryPicking(q);

            int cnt = 0;
            decimal hQty = 0;
            foreach (var r in rows){
                // A null quantity counts as 0, both in the cell and in the total.
                decimal qty = r.eaqty_120 ?? 0;
                // Cell order must match the seven dgv columns built in InitializeComponent_Impl:
                // 코드, 상호, 품번, 품명, 규격, 단위, 수량.
                dgv.Rows.Add(
                    (r.custcd_120 ?? "").Trim(), (r.sangho_030 ?? "").Trim(),
                    (r.jpcd_120 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(), (r.unit_020 ?? "").Trim(), (r.danwi_020 ?? "").Trim(),
                    FmtN(qty));
                hQty += qty;
                cnt++;
            }

            // dgvHap holds exactly one row after a search, so Rows[0] is this total row. It is
            // added even when no rows came back, in which case it shows 0.
            dgvHap.Rows.Add("합계", FmtN(hQty));
            var hsty = dgvHap.Rows[0].DefaultCellStyle;
            hsty.BackColor = Color.FromArgb(255, 245, 220);
            hsty.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hsty.ForeColor = Color.Black;

            // Reports the row count with thousands separators, plus the date and round actually
            // queried.
            lblStatus.Text = $"  조회 완료 — 전체자료수:{cnt:#,##0}건   /   출고일 {ymd}  차수 {q.PrtChul}";
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex){
            // Errors are logged and shown with their message, and the grids stay cleared.
            ErrorLogger.Log("frmCHUL19.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally {
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Uses thousands separators and up to two decimals with trailing zeros dropped: 12345.678
    /// gives "12,345.68" and 5 gives "5".
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    private string BuildCond(){
        // This condition line is printed with reports. It uses the raw, unpadded date box text and
        // the full combo item text rather than the code.
        string cond = $"출고일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}     출고차수 : {(cboChasu.Text ?? "").Trim()}";
        // Blank 배송부서 or 주문구분 filters are left out of the line.
        string car = (cboCarCd.Text ?? "").Trim(); if (car.Length > 0) cond += "     배송 : " + car;
        string og  = (cboOrGb.Text ?? "").Trim();  if (og.Length > 0)  cond += "     주문구분 : " + og;
        return cond;
    }

    private void btnCal_Click(object sender, EventArgs e){
        // The round list is rebuilt after the picker call returns, because the date boxes may have
        // changed.
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        RefreshChasu();
    }

    private void btnSearch_Click(object sender, EventArgs e)     => ProSearch();
    /// <summary>
    /// Print and Excel work on the detail grid only; the total row in dgvHap is not passed.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e)      => GridReportHelper.PrintGrid(this, dgv, TITLE, BuildCond());
    private void btnExcel_Click(object sender, EventArgs e)      => GridReportHelper.ExcelExport(this, dgv, TITLE, BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e)      => Close();

    /// <summary>
    /// Writes left, top, width and height as DWORDs, creating the key if needed. Any registry error
    /// is ignored.
    /// </summary>
    private void SaveSettings(){
        try {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT",   Left,          RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,           RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,         RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height,        RegistryValueKind.DWord);
        } catch { /* 저장 실패 시 무시 */ }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // Without a saved key the form keeps the size set in InitializeComponent_Impl. The
            // defaults below apply only to values missing from an existing key.
            if (k == null) return;
            int w       = Convert.ToInt32(k.GetValue("FORM_WIDTH",  1200));
            int h       = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820));
            int left    = Convert.ToInt32(k.GetValue("FORM_LEFT",    60));
            int top     = Convert.ToInt32(k.GetValue("FORM_TOP",     60));
            // Width and height are raised to at least MinimumSize, while the position is used as
            // stored.
            SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { /* 복원 실패 시 무시 */ }
    }

    private void InitializeComponent_Impl(){
        // Controls are created before any handler below is attached to them.
        tsMain = new ToolStrip(); btnSearch=new ToolStripButton(); btnPrint=new ToolStripButton();
        btnExcel=new ToolStripButton(); btnPrintSetup=new ToolStripButton(); btnClose=new ToolStripButton();
        pnlSearch=new Panel();
        txtYY=new TextBox(); txtMM=new TextBox(); txtDD=new TextBox(); btnCal=new Button();
        cboCarCd=new ComboBox(); cboChasu=new ComboBox(); cboOrGb=new ComboBox();
        dgv=new DataGridView(); dgvHap=new DataGridView();
        stBar=new StatusStrip(); lblStatus=new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
        // All three date boxes share the Enter navigation, select-all on focus and the round
        // refresh on leave.
        foreach (var tb in new[]{ txtYY, txtMM, txtDD }){ tb.KeyDown += ymd_KeyDown; tb.Enter += txt_Enter; tb.Leave += ymd_Leave; }
        btnCal.Click += btnCal_Click;
        // Only cboCarCd has a change handler. Changing cboChasu or cboOrGb triggers nothing until
        // a search runs.
        cboCarCd.SelectedIndexChanged += cboCarCd_SelectedIndexChanged;
        cboCarCd.KeyDown += cbo_KeyDown; cboChasu.KeyDown += cbo_KeyDown; cboOrGb.KeyDown += cbo_KeyDown;

        SuspendLayout();

        // Tag carries the same key that FormClosed passes to RemoveMenuTab.
        Text=TITLE; Tag="FRMCHUL19"; BackColor=Color.FromArgb(240, 242, 248);
        AutoScaleMode=AutoScaleMode.None; MinimumSize=new Size(1100,680);
        KeyPreview = true;
        Size=new Size(1200,820);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // DarkRenderer paints the toolbar flat in the same color set here.
        tsMain.Renderer = new DarkRenderer();
        // Icons are single letters drawn by Ic, and the shortcut in each caption matches
        // ProcessCmdKey.
        SetTsBtn(btnSearch, "조회(F6)",  Ic("S"), Color.FromArgb(  0,100,180));
        SetTsBtn(btnPrint,  "인쇄(F9)",  Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnExcel,  "엑셀(F10)", Ic("X"), Color.FromArgb(  0,130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnClose,  "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]{
            btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(), btnClose
        });

        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        // The filters are laid out by hand, left to right, at fixed x offsets 0, 152, 286 and 376
        // on one row of the search panel.
        SaleReportHelper.PlaceDateInline(pnlSearch, "출고일", 0, 1, 23, txtYY, txtMM, txtDD, btnCal);
        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 152, 1, 23, cboCarCd, 134);
        cboChasu.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "출고차수", 286, 1, 23, cboChasu, 90);
        cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 376, 1, 23, cboOrGb, 134);

        ConfigGrid(dgvHap, 30);
        dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
        // The label column is 750 wide, the sum of dgv's first six columns (70+200+80+220+110+70).
        // This puts the total quantity directly under dgv's 수량 column, which has the same 90
        // width.
        dgvHap.Columns.Add(NewCol("", 750, ContentAlignment.MiddleCenter, true));
        dgvHap.Columns.Add(NewCol("수량", 90, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is disabled on both grids, so detail rows stay in the order they were returned.
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드",   70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호",  200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번",   80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",  220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",  110, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",   70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("수량",   90, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51,68,100); stBar.SizingGrip = false;
        lblStatus.ForeColor=Color.White; lblStatus.Font=new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize=true; lblStatus.Spring=true; lblStatus.TextAlign=ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking follows reverse add order. stBar and tsMain dock first, pnlSearch and dgvHap
        // stack under the toolbar, and dgv, added first, fills what is left.
        Controls.Add(dgv); Controls.Add(dgvHap); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

        // DateInputFormatter is attached to the three date boxes as a group.
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false); PerformLayout();
    }

    // ════════════════ 헬퍼 ════════════════

    private void ConfigGrid(DataGridView g, int rowH){
        // Shared grid setup: read-only, no user add or delete, single full-row selection, no row
        // headers and the given row height. Header visual styles are turned off so the dark header
        // colors apply.
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210,215,230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51,68,100); h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// Columns with isLabel get a shaded background and bold font, used for dgvHap's caption
    /// column. Only MiddleCenter and MiddleRight are mapped; any other alignment falls back to
    /// MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false){
        // ContentAlignment → DataGridViewContentAlignment 변환
        DataGridViewContentAlignment ga = align switch {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        var style = new DataGridViewCellStyle { Alignment = ga, ForeColor = Color.Black };
        if (isLabel){ style.BackColor = Color.FromArgb(230,235,248); style.Font = new Font("굴림", 10f, FontStyle.Bold); }
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
    }

private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg){
        // AutoSize is off, so every toolbar button has the same fixed 110×32 size, with the icon
        // on the left and the caption on the right.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4,0,8,0);
    }

    private static Image Ic(string letter){
        // The 20×20 size matches tsMain.ImageScalingSize. The letter is drawn white and centered
        // on a transparent bitmap; the Graphics, font and format are disposed here, while the
        // bitmap goes to the caller.
        var bmp = new Bitmap(20,20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var fnt = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment=StringAlignment.Center, LineAlignment=StringAlignment.Center };
        g.DrawString(letter, fnt, Brushes.White, new RectangleF(0,0,20,20), sf);
        return bmp;
    }

    protected override void Dispose(bool disposing)
    {
        try {
            // base.Dispose runs in finally, so the form's own resources are released even if
            // disposing the container throws.
            if (disposing && components != null) components.Dispose();
        } finally {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Left empty; all control setup lives in InitializeComponent_Impl.
    /// </summary>
    private void InitializeComponent()
    {
    }

    // ── 툴바용 dark 팔레트/렌더러 ──
    private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    /// <summary>
    /// Overrides the gradient and border colors with the toolbar background, so
    /// ToolStripProfessionalRenderer draws the strip as one flat color.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin                  => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientMiddle                 => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientEnd                    => Color.FromArgb(51,68,100);
        public override Color ToolStripBorder                         => Color.FromArgb(51,68,100);
    }
}
