/*
 * Shows stock per product for one month up to a chosen day, with a one-row totals grid above the
 * detail grid. ProSearch builds a StockQuery from the date boxes, the centre and mode combos, and
 * the product code picked through the name search. It then loads rows from the Web API when logged
 * in, or from the local database otherwise. Each row's nine quantities and its amount feed running
 * totals for the totals grid. Window bounds are kept in a per-program registry key: they are
 * restored on Load, saved on resize once the form is shown, and saved again on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>
/// 월재고현황 (STOCK02). It runs
/// StockService.GetMonthly / QuatafenApiClient.GetMonthlyStockAsync (WJ310, opening balance of the
/// month's "00" row plus the movements from day 01 to the as-of date), laid out like frmSTOCK01.
/// frmSTOCKTT02 is the same screen under its own program id.
/// </summary>
public class frmSTOCK02 : Form
{
    /// <summary>
    /// Program id, used as the form Tag and as the key passed to frmMain.RemoveMenuTab on close.
    /// </summary>
    private readonly string _progId;
    /// <summary>
    /// Per-screen registry key for window bounds. progId must be at least three characters long, or
    /// the Substring in the constructor throws.
    /// </summary>
    private readonly string _regRoot;
    private const string TITLE = "월재고현황";

    /// <summary>
    /// Set in Form_Shown. Until then Form_Resize saves nothing, so the SetBounds in RestoreSettings
    /// during Load does not write back the values it has just read.
    /// </summary>
    private bool _formShown;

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
    private ComboBox cboCenterCd;
    private ComboBox cboSearch;
    private TextBox txtStJpNm;
    private TextBox txtStJpCd;
    /// <summary>
    /// Holds only the single totals row that ProSearch adds.
    /// </summary>
    private DataGridView dgvHap;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmSTOCK02(string progId = "FRMSTOCK02")
    {
        _progId  = progId;
        // Substring(3) drops the first three characters, so the default id FRMSTOCK02 gives a key
        // ending in frmSTOCK02.
        _regRoot = @"SOFTWARE\QUATAFEN\SETTINGS\frm" + progId.Substring(3);
        InitializeComponent();
        // The controls are created here, before Load fires, so Form_Load and RestoreSettings have
        // them to work on.
        InitializeComponent_Impl();
        Load         += Form_Load;
        Shown        += Form_Shown;
        FormClosed   += Form_FormClosed;
        Resize       += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e){
        // Bounds are restored first, then the combos are filled, then the dates are set to today.
        // No search runs here, so the grids stay empty until the user searches.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    /// <summary>
    /// From here on, resizes are saved and the year box has focus.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e){ _formShown = true; txtYY.Focus(); }

    private void Form_FormClosed(object sender, FormClosedEventArgs e){
        // A minimized window's Left, Top, Width and Height are not its normal bounds, so they are
        // not saved.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(_progId);
    }

    private void Form_Resize(object sender, EventArgs e){
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// F6, F9, F10, F12 and Escape return true, so the focused control never receives them; other
    /// keys go to the base. F9 and F10 print or export dgv only, not the totals grid.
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
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    private void LoadCombos(){
        // 전체 is added before the database read, so index 0 exists even when the query fails and
        // the SelectedIndex assignment below still works.
        cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
        try {
            using var conn = DbHelper.GetMainConnection();
            // Reads the WJ010 rows with gubun_010 'M' for the current site. Each item is the code
            // and name joined by a space, which CodeOf later splits apart again.
            foreach (var r in conn.Query<(string c, string n)>(
                @"SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
                cboCenterCd.Items.Add((r.c + " " + r.n).Trim());
        } catch (Exception ex) {
            // The failure is only logged, and the combo keeps just 전체.
            ErrorLogger.Log("frmSTOCK02.LoadCombos", ex);
        }
        cboCenterCd.SelectedIndex = 0;
        cboSearch.Items.Clear();
        // Item order matters: ProSearch maps index 0 and 1 to StockSearchMode and anything else to
        // All.
        cboSearch.Items.AddRange(new object[] { "전체재고", "거래재고", "전체상품" });
        cboSearch.SelectedIndex = 0;
    }

    // 콤보 항목 "코드 명칭" 형태 → 코드 부분 추출
    private static string CodeOf(ComboBox cbo)
    {
        var t = (cbo.Text ?? "").Trim();
        // 전체 or empty text means no centre filter, so the result is an empty code.
        if (t == "전체") return "";
        if (t.Length == 0) return "";
        // The text is already trimmed, so any space found follows the code. An item of code plus
        // name returns the code, and an item with no space returns the whole text.
        int p = t.IndexOf(' ');
        return p > 0 ? t.Substring(0, p) : t;
    }

    // ════════════════ 키보드/포커스 ════════════════

    private void ymd_KeyDown(object sender, KeyEventArgs e){
        if (e.KeyCode != Keys.Enter) return;
        // Suppressed so that Enter is not passed on as a character. Focus then moves from year to
        // month to day to the centre combo.
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        if (sender == txtDD) cboCenterCd.Focus();
    }

    private void txt_Enter(object sender, EventArgs e){
        // SelectAll is posted with BeginInvoke so it runs after the focus change has finished; run
        // directly, the mouse click that gave focus can reset the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void cbo_KeyDown(object sender, KeyEventArgs e){
        // Enter in either combo runs the search at once.
        if (e.KeyCode == Keys.Enter){ e.SuppressKeyPress = true; ProSearch(); }
    }

    // ─────────────────── 품명검색 ───────────────────
    private void txtStJpNm_KeyDown(object sender, KeyEventArgs e){
        if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1){ e.SuppressKeyPress = true; DoJpSearchSt(); }
    }

    private void txtStJpNm_TextChanged(object sender, EventArgs e){
        // Any edit to the name drops the picked code, so a stale code never filters the search.
        txtStJpCd.Text = "";
    }

    private void DoJpSearchSt(){
        string name = (txtStJpNm.Text ?? "").Trim();
        // An empty name runs the search for all products instead of opening the picker.
        if (name.Length == 0) { ProSearch(); return; }
        try {
            var r = JepumSearchHelper.Search(name, "", "", "", "", "", this);
            // If the picker returns nothing, the code is cleared and focus goes back to the name
            // for retyping. No search runs in this case.
            if (r == null) { txtStJpCd.Text = ""; txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
            // The name is set before the code because setting Text fires txtStJpNm_TextChanged,
            // which clears the code. In the other order the code would be lost.
            txtStJpNm.Text = r.JpNm;
            txtStJpCd.Text = r.JpCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK02.DoJpSearchSt", ex); }
    }

    // ════════════════ 조회 ════════════════

    private void ProSearch(){
        // Month and day are padded to two digits and the whole to eight: month 3 and day 5 give
        // yyyy0305. A two-digit year gets leading zeros, and a year longer than four digits yields
        // a string longer than eight.
        string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');      // 재고일
        // The opening balance sits on the month's day 00 row, so yyyy0305 gives a start of
        // yyyy0300. A string that is not exactly eight characters long is passed on unchanged.
        string startYmd = ymd.Length == 8 ? ymd[..6] + "00" : ymd;                        // 월초 이월재고(YYYYMM00)
        // A blank name clears any leftover code, so the search covers all products.
        if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";
        string stCd = txtStJpCd.Text.Trim();
        // Both code bounds get the same value, so a picked product narrows the range to that code,
        // and the name bounds are fixed rather than taken from the name box. Index 0 and 1 are
        // cast straight to StockSearchMode, so the combo order must match the enum's first two
        // values; 전체상품 and no selection (-1) become All.
        var q = new StockQuery
        {
            Saup = AppGlobals.SaupCd,
            AsOfYmd = ymd,
            PeriodStartYmd = startYmd,
            Center = CodeOf(cboCenterCd), StartJpCd = stCd, EndJpCd = stCd,
            StartJpNm = "", EndJpNm = "희희희희",
            Mode = cboSearch.SelectedIndex is 0 or 1 ? (StockSearchMode)cboSearch.SelectedIndex
                                                      : StockSearchMode.All
        };

        try {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgvHap.SuspendLayout();
            // Both grids are cleared before the fetch, so after an error they stay empty.
            dgv.Rows.Clear(); dgvHap.Rows.Clear();

            // ApiServer 연결이면 Web API, 아니면 직접 DB (WinFormsDbConnectionProvider)
            MonthlyStockResult? res = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetMonthlyStockAsync(q).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.StockService(
                    new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance)).GetMonthly(q);

            int cnt = 0;
            // Nine slots, one per qtyHdr column, filled in the same order as v below.
            decimal[] h = new decimal[9];
            decimal hAmt = 0;
            // A null result or null Rows gives an empty loop, which still produces a totals row
            // and the no-data message.
            foreach (var s in res?.Rows ?? new List<MonthlyStockRow>()){
                // Null quantities count as zero, both in the cells and in the totals.
                decimal[] v = { s.eajun ?? 0, s.eaibgo ?? 0, s.eamvibgo ?? 0, s.eaibbp ?? 0, s.easale ?? 0,
                                s.easlbp ?? 0, s.eamvchulgo ?? 0, s.easilsa ?? 0, s.eahun ?? 0 };
                decimal amt = s.eaamt ?? 0;
                // Five trimmed text columns come first, then nine quantities and the amount,
                // matching the column order built in InitializeComponent_Impl.
                dgv.Rows.Add(
                    (s.lotnm ?? "").Trim(), (s.jpcd ?? "").Trim(), (s.jpnm ?? "").Trim(),
                    (s.unit ?? "").Trim(), (s.danwi ?? "").Trim(),
                    NumBlank(v[0]), NumBlank(v[1]), NumBlank(v[2]), NumBlank(v[3]), NumBlank(v[4]),
                    NumBlank(v[5]), NumBlank(v[6]), NumBlank(v[7]), NumBlank(v[8]), FmtN(amt));
                for (int k = 0; k < v.Length; k++) h[k] += v[k];
                hAmt += amt;
                cnt++;
            }

            // The label fills the 528-wide first column, which equals the five text columns of dgv
            // (88+70+220+92+58), so each sum sits under its own column.
            dgvHap.Rows.Add("합계", NumBlank(h[0]), NumBlank(h[1]), NumBlank(h[2]), NumBlank(h[3]), NumBlank(h[4]),
                NumBlank(h[5]), NumBlank(h[6]), NumBlank(h[7]), NumBlank(h[8]), FmtN(hAmt));
            // Rows[0] is the totals row just added, since the grid was cleared above.
            var hsty = dgvHap.Rows[0].DefaultCellStyle;
            hsty.BackColor = Color.FromArgb(255, 245, 220);
            hsty.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hsty.ForeColor = Color.Black;

            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건   /   조회일 {ymd}";
            if (cnt == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex){
            ErrorLogger.Log("frmSTOCK02.ProSearch", ex);
            // The error is logged and shown. The finally block still resumes layout and restores
            // the cursor.
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally {
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Zero quantities show as blank; other values get thousands separators and up to two decimals,
    /// so 1234.5 shows as 1,234.5.
    /// </summary>
    private static string NumBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
    /// <summary>
    /// Unlike NumBlank, zero shows as 0, so the amount cell is never blank.
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    private string BuildCond(){
        // Header line for print and Excel: the raw date box texts, followed by centre, mode and
        // product name wherever they are not empty.
        string cond = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
        string cen = (cboCenterCd.Text ?? "").Trim(); if (cen.Length > 0) cond += "    물류센터 : " + cen;
        string sch = (cboSearch.Text ?? "").Trim();   if (sch.Length > 0) cond += "    조회조건 : " + sch;
        string nm  = (txtStJpNm.Text ?? "").Trim();   if (nm.Length > 0) cond += "    상품 : " + nm;
        return cond;
    }

    private void btnCal_Click(object sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

    private void btnSearch_Click(object sender, EventArgs e)     => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e)      => GridReportHelper.PrintGrid(this, dgv, TITLE, BuildCond());
    private void btnExcel_Click(object sender, EventArgs e)      => GridReportHelper.ExcelExport(this, dgv, TITLE, BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e)      => Close();

    private void SaveSettings(){
        try {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(_regRoot);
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
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(_regRoot);
            // If there is no key yet, the size set in InitializeComponent_Impl is kept.
            if (k == null) return;
            int w       = Convert.ToInt32(k.GetValue("FORM_WIDTH",  1500));
            int h       = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820));
            int left    = Convert.ToInt32(k.GetValue("FORM_LEFT",    50));
            int top     = Convert.ToInt32(k.GetValue("FORM_TOP",     50));
            // Missing values fall back to 1500×820 at 50,50. Width and height are raised to
            // MinimumSize (1280×680), so a stored width of 900 becomes 1280.
            SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { /* 복원 실패 시 무시 */ }
    }

    /// <summary>
    /// Builds every control and wires its handlers in code, which is what the form's layout and
    /// behaviour rest on.
    /// </summary>
    private void InitializeComponent_Impl(){
        tsMain = new ToolStrip(); btnSearch=new ToolStripButton(); btnPrint=new ToolStripButton();
        btnExcel=new ToolStripButton(); btnPrintSetup=new ToolStripButton(); btnClose=new ToolStripButton();
        pnlSearch=new Panel();
        txtYY=new TextBox(); txtMM=new TextBox(); txtDD=new TextBox(); btnCal=new Button();
        cboCenterCd=new ComboBox(); cboSearch=new ComboBox(); txtStJpNm=new TextBox(); txtStJpCd=new TextBox();
        dgv=new DataGridView(); dgvHap=new DataGridView();
        stBar=new StatusStrip(); lblStatus=new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
        foreach (var tb in new[]{ txtYY, txtMM, txtDD }){ tb.KeyDown += ymd_KeyDown; tb.Enter += txt_Enter; }
        btnCal.Click += btnCal_Click;
        cboCenterCd.KeyDown += cbo_KeyDown; cboSearch.KeyDown += cbo_KeyDown;
        txtStJpNm.KeyDown += txtStJpNm_KeyDown; txtStJpNm.TextChanged += txtStJpNm_TextChanged; txtStJpNm.Enter += txt_Enter;

        SuspendLayout();

        Text=TITLE; Tag=_progId; BackColor=Color.FromArgb(240, 242, 248);
        // MinimumSize is also the floor that RestoreSettings applies to stored sizes.
        AutoScaleMode=AutoScaleMode.None; MinimumSize=new Size(1280,680);
        KeyPreview = true;
        Size=new Size(1500,820);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // DarkRenderer paints the strip's background and border in the same colour as BackColor.
        tsMain.Renderer = new DarkRenderer();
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
        SaleReportHelper.PlaceDateInline(pnlSearch, "조회일", 0, 1, 23, txtYY, txtMM, txtDD, btnCal);
        cboCenterCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "물류센터", 152, 1, 23, cboCenterCd, 150);
        cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 302, 1, 23, cboSearch, 110);
        SaleReportHelper.PlaceCustInline(pnlSearch, "품명", 412, 1, 23, txtStJpNm, txtStJpCd, new Button(), 200, 80, false);
        // The code box is read-only and skipped by Tab; only the product search fills it.
        txtStJpCd.ReadOnly = true; txtStJpCd.TabStop = false;
        txtStJpNm.ImeMode = ImeMode.Hangul;

        // Shared by both grids, so their quantity columns match in order and count. It must stay
        // in step with the v array in ProSearch.
        string[] qtyHdr = { "전재고", "매입", "이동입고", "매입반품", "매출", "매출반품", "이동출고", "조정", "현재고" };

        ConfigGrid(dgvHap, 30);
        // A height of 60 fits the 28-pixel header plus one 30-pixel row.
        dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
        dgvHap.Columns.Add(NewCol("", 528, ContentAlignment.MiddleCenter, true));
        foreach (var t in qtyHdr) dgvHap.Columns.Add(NewCol(t, 76, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("재고금액", 100, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("위치",  88, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번",  70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",  92, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",  58, ContentAlignment.MiddleCenter));
        foreach (var t in qtyHdr) dgv.Columns.Add(NewCol(t, 76, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("재고금액", 100, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is off, so rows stay in the order the query returned them.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51,68,100); stBar.SizingGrip = false;
        lblStatus.ForeColor=Color.White; lblStatus.Font=new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize=true; lblStatus.Spring=true; lblStatus.TextAlign=ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // dgv is added first so it is docked last and fills whatever remains after the status
        // strip, toolbar, search panel and totals grid. Reordering these calls changes the layout.
        Controls.Add(dgv); Controls.Add(dgvHap); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false); PerformLayout();
    }

    // ════════════════ 헬퍼 ════════════════

    private void ConfigGrid(DataGridView g, int rowH){
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210,215,230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        // Visual styles are turned off so the custom header colours take effect.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51,68,100); h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight are mapped; any other alignment becomes MiddleLeft.
    /// isLabel gives the tinted bold style used for the totals label column.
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
        // A fixed 110×32 size with AutoSize off gives every toolbar button the same width.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4,0,8,0);
    }

    /// <summary>
    /// Draws one white letter centred on a 20×20 bitmap, matching tsMain.ImageScalingSize. The
    /// bitmap goes to the caller and is not disposed here.
    /// </summary>
    private static Image Ic(string letter){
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
            if (disposing && components != null) components.Dispose();
        } finally {
            base.Dispose(disposing);
        }
    }

    private void InitializeComponent()
    {
    }

    // ── 툴바용 dark 팔레트/렌더러 ──
    private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    /// <summary>
    /// All four overrides return the toolbar's BackColor, so the strip draws flat with no gradient
    /// or contrasting border.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin                  => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientMiddle                 => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientEnd                    => Color.FromArgb(51,68,100);
        public override Color ToolStripBorder                         => Color.FromArgb(51,68,100);
    }
}
