/*
 * Builds a stock-movement ledger screen. The user sets a date range, a logistics center, an out/in
 * basis and optionally a product; ProSearch turns these into a LedgerQuery, passes it to the
 * virtual Fetch, and fills a nine-column detail grid plus a one-row totals grid. Fetch uses the
 * Web API client when it reports a login and otherwise calls the core MoveService over a
 * repository, so subclasses override only Fetch and reuse the whole screen. Window bounds are kept
 * per screen in the current user's registry: restored on Load, saved on resize and close. Function
 * keys and toolbar buttons share the same search, print, Excel, printer-setup and close actions.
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
/// 이동원장(제품) (MOVE001). Runs MoveService.GetMoveLedger / QuatafenApiClient.GetMoveLedgerAsync, laid out like the
/// delivery and stock report screens. frmMOVE002 and frmMOVE003 show the by-location ledger and
/// the product summary of the same WJ160 rows through Fetch.
/// </summary>
public class frmMOVE001 : Form
{
    /// <summary>
    /// Screen id: used to build the registry key, stored in Tag, and passed to the MDI parent when
    /// the menu tab is removed on close.
    /// </summary>
    private readonly string _progId;
    private readonly string _title;
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER where this screen's window bounds are kept.
    /// </summary>
    private readonly string _regRoot;

    /// <summary>
    /// Stays false until Shown, so the Resize events raised by the initial Size assignment and by
    /// RestoreSettings' SetBounds do not write bounds back before the form is visible.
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
    private TextBox txtStYY;
    private TextBox txtStMM;
    private TextBox txtStDD;
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnStPick;
    private Button btnEdPick;
    private ComboBox cboCenterCd;
    private ComboBox cboBase;
    private TextBox txtJpNm;
    private TextBox txtJpCd;
    /// <summary>
    /// One-row totals grid docked above the detail grid; its columns are sized to line up under the
    /// quantity columns of dgv.
    /// </summary>
    private DataGridView dgvHap;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Default screen; subclasses call the protected constructor with their own id and title.
    /// </summary>
    public frmMOVE001() : this("FRMMOVE001", "이동원장(제품)") { }

    protected frmMOVE001(string progId, string title)
    {
        _progId  = progId;
        _title   = title;
        // Drops the first three characters of the id, e.g. "FRMMOVE001" gives
        // "...\SETTINGS\frmMOVE001". The id must be at least three characters long or Substring
        // throws.
        _regRoot = @"SOFTWARE\QUATAFEN\SETTINGS\frm" + progId.Substring(3);
        InitializeComponent();
        // The designer-style InitializeComponent is empty, so all controls are created and wired
        // here; this must run before the handlers below, which use those controls.
        InitializeComponent_Impl();
        Load         += Form_Load;
        Shown        += Form_Shown;
        FormClosed   += Form_FormClosed;
        Resize       += Form_Resize;
    }

    /// <summary>이동원장 조회 — 로그인 시 Web API, 그 외에는 Core MoveService.</summary>
    protected virtual IReadOnlyList<MoveLedgerRow> Fetch(LedgerQuery q) =>
        QuatafenApiClient.Instance.IsLoggedIn
            ? QuatafenApiClient.Instance.GetMoveLedgerAsync(q).GetAwaiter().GetResult() ?? new List<MoveLedgerRow>()
            : new SylaFen.Core.Services.MoveService(
                new SylaFen.Core.Data.MoveRepository(SylaFen.WinFormsDbConnectionProvider.Instance)).GetMoveLedger(q);

    private void Form_Load(object sender, EventArgs e){
        // Bounds are restored before the combos and dates are filled; the resulting Resize is
        // ignored because _formShown is still false.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    /// <summary>
    /// From this point on, resizes persist the bounds; focus starts on the start-year box.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e){ _formShown = true; txtStYY.Focus(); }

    private void Form_FormClosed(object sender, FormClosedEventArgs e){
        // Skipped when minimized so that the minimized geometry does not overwrite the last normal
        // bounds.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(_progId);
    }

    private void Form_Resize(object sender, EventArgs e){
        // Only a resize saves during the session; a move alone is stored at close.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Handles the function keys before the focused control sees them; returning true consumes the
    /// key. The keys mirror the toolbar buttons.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData){
        switch (keyData){
            case Keys.F6:  ProSearch(); return true;
            case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, _title, BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, _title, BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape:  Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ════════════════ 초기 세팅 ════════════════

    private void InitDateInputs(){
        // Default range runs from the 1st of the current month to today, e.g. day 17 gives day
        // boxes "01" and "17" in the current year and month.
        var dt = DateTime.Now;
        txtStYY.Text = dt.ToString("yyyy");
        txtStMM.Text = dt.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = dt.ToString("yyyy");
        txtEdMM.Text = dt.ToString("MM");
        txtEdDD.Text = dt.ToString("dd");
    }

    /// <summary>물류센터(WJ010 'M') 콤보, 기준(출고/입고) 콤보.</summary>
    private void LoadCombos(){
        // "전체" is added first, so SelectedIndex 0 is valid even if the query below fails; CodeOf
        // maps it to an empty code.
        cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
        try {
            using var conn = DbHelper.GetMainConnection();
            foreach (var r in conn.Query<(string c, string n)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
                cboCenterCd.Items.Add((r.c + " " + r.n).Trim());
        } catch (Exception ex) {
            // A failed center lookup is only logged; the combo keeps the single "전체" entry.
            ErrorLogger.Log(GetType().Name + ".LoadCombos", ex);
        }
        cboCenterCd.SelectedIndex = 0;
        cboBase.Items.Clear();
        cboBase.Items.AddRange(new object[] { "출고기준", "입고기준" });
        cboBase.SelectedIndex = 0;
    }

    // 콤보 항목 "코드 명칭" 형태 → 코드 부분 추출
    private static string CodeOf(ComboBox cbo)
    {
        // Example: "A01 센터명" yields "A01". Text with no space is returned whole, and "전체" or blank
        // yields "".
        var t = (cbo.Text ?? "").Trim();
        if (t == "전체") return "";
        if (t.Length == 0) return "";
        int p = t.IndexOf(' ');
        return p > 0 ? t.Substring(0, p) : t;
    }

    // ════════════════ 키보드/포커스 ════════════════

    private void ymd_KeyDown(object sender, KeyEventArgs e){
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter walks the six date boxes in order, selecting each box's text; Enter on the end-day
        // box moves to the center combo. SuppressKeyPress stops the Enter key from reaching the
        // box.
        var boxes = new[]{ txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
        for (int n = 0; n < boxes.Length; n++){
            if (sender == boxes[n]){
                if (n + 1 < boxes.Length){ boxes[n+1].Focus(); boxes[n+1].SelectAll(); }
                else { cboCenterCd.Focus(); }
                return;
            }
        }
    }

    private void txt_Enter(object sender, EventArgs e){
        // Deferred with BeginInvoke so the select-all runs after focus handling finishes and is
        // not undone by the caret placed by a mouse click.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void cbo_KeyDown(object sender, KeyEventArgs e){
        // Moves to the next tab-stop control, wrapping around, as Tab would.
        if (e.KeyCode == Keys.Enter){ e.SuppressKeyPress = true; SelectNextControl((Control)sender, true, true, true, true); }
    }

    // ─────────────────── 품명검색 ───────────────────
    private void txtJpNm_KeyDown(object sender, KeyEventArgs e){
        // Enter or F1 in the product-name box runs the lookup, which also starts a search.
        if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1){ e.SuppressKeyPress = true; DoJpSearch(); }
    }

    private void txtJpNm_TextChanged(object sender, EventArgs e){
        // Any edit to the name discards the chosen code, so ProSearch never filters by a code that
        // no longer matches the name shown.
        txtJpCd.Text = "";
    }

    private void DoJpSearch(){
        string name = (txtJpNm.Text ?? "").Trim();
        // An empty name searches with no product code, because TextChanged has already blanked it.
        if (name.Length == 0) { ProSearch(); return; }
        try {
            var r = JepumSearchHelper.Search(name, "", "", "", "", "", this);
            // A null result clears the code and returns focus to the name box with its text
            // selected, with no search.
            if (r == null) { txtJpCd.Text = ""; txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
            // Setting the name raises TextChanged, which blanks txtJpCd, so the code has to be
            // assigned after the name.
            txtJpNm.Text = r.JpNm;
            txtJpCd.Text = r.JpCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".DoJpSearch", ex); }
    }

    // ════════════════ 조회 ════════════════

    private void ProSearch(){
        // Builds yyyyMMdd from the three boxes, padding month and day to two digits; the outer
        // PadLeft zero-fills a short year, e.g. "99","3","7" gives "990307" and then "00990307".
        // The digits are not checked as a real date.
        string startYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string endYmd   = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // Also drops a code left behind when the name is blank.
        if (txtJpNm.Text.Trim().Length == 0) txtJpCd.Text = "";
        // Only index 1 ("입고기준") selects the in basis; index 0 and any other value select the out
        // basis.
        bool outBase = cboBase.SelectedIndex != 1;
        var q = new LedgerQuery {
            Saup = AppGlobals.SaupCd, StartYmd = startYmd, EndYmd = endYmd,
            Center = CodeOf(cboCenterCd), JpCd = txtJpCd.Text.Trim(), MoveOutBase = outBase };

        try {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended while the rows are rebuilt; the finally block resumes it and
            // restores the cursor even when Fetch throws.
            dgv.SuspendLayout(); dgvHap.SuspendLayout();
            dgv.Rows.Clear(); dgvHap.Rows.Clear();
            // 출고기준이면 받는 센터, 입고기준이면 보낸 센터가 표시된다.
            dgv.Columns[1].HeaderText = outBase ? "입고센터" : "출고센터";

            int cnt = 0;
            decimal hBox = 0, hEa = 0, hTot = 0;
            foreach (var r in Fetch(q)){
                // Null quantities count as zero in both the cells and the totals.
                decimal box = r.boxqty ?? 0, ea = r.eaqty ?? 0, tot = r.totqty ?? 0;
                // The nine values follow dgv's nine columns in order; center code and name are
                // joined with a space and trimmed, so a missing name leaves only the code.
                dgv.Rows.Add(
                    FmtYmd(r.ymd), ((r.center ?? "").Trim() + " " + (r.centernm ?? "").Trim()).Trim(),
                    (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(),
                    FmtN(box), FmtN(ea), FmtN(tot));
                cnt++;
                // Totals are summed from the decimals, not from the formatted cell text.
                hBox += box; hEa += ea; hTot += tot;
            }

            // The totals row is added even with no data, in which case FmtN leaves all three
            // quantity cells blank.
            dgvHap.Rows.Add("합계", FmtN(hBox), FmtN(hEa), FmtN(hTot));
            // Rows[0] is the totals row, since the grid was cleared above and only this row is
            // added.
            var hsty = dgvHap.Rows[0].DefaultCellStyle;
            hsty.BackColor = Color.FromArgb(255, 245, 220);
            hsty.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hsty.ForeColor = Color.Black;

            // Count uses #,##0, e.g. 1234 shows as "1,234"; the dates are the padded yyyyMMdd
            // strings sent in the query.
            lblStatus.Text = $"  조회 완료 — 전체자료수:{cnt:#,##0}건   /   이동일 {startYmd}~{endYmd}";
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex){
            ErrorLogger.Log(GetType().Name + ".ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally {
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Zero shows as blank; otherwise thousands separators and up to two decimals, e.g. 1234.5 →
    /// "1,234.5", 12 → "12".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    private static string FmtYmd(string? ymd)
    {
        string s = (ymd ?? "").Trim();
        // Only an 8-character value is split into yyyy-MM-dd, e.g. "12345678" → "1234-56-78"; any
        // other length is shown trimmed but unchanged.
        return s.Length == 8 ? $"{s.Substring(0, 4)}-{s.Substring(4, 2)}-{s.Substring(6, 2)}" : s;
    }

    /// <summary>
    /// Condition caption passed to print and Excel export. It uses the raw box text, so unlike
    /// ProSearch the month and day are not padded.
    /// </summary>
    private string BuildCond(){
        string stYmd = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
        string edYmd = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        string cond = $"이동일 : {stYmd} ~ {edYmd}     물류센터 : {(cboCenterCd.Text ?? "").Trim()}     {(cboBase.Text ?? "").Trim()}";
        // The product is mentioned only when a name is entered.
        string nm = (txtJpNm.Text ?? "").Trim(); if (nm.Length > 0) cond += "     상품 : " + nm;
        return cond;
    }

    // ════════════════ 달력 ════════════════

    private void btnStPick_Click(object sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);

    /// <summary>
    /// Each picker button is passed with its own three date boxes; the start button does the same
    /// with the start boxes.
    /// </summary>
    private void btnEdPick_Click(object sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);

    /// <summary>
    /// The toolbar buttons run the same actions as F6, F9, F10, F12 and Escape in ProcessCmdKey.
    /// </summary>
    private void btnSearch_Click(object sender, EventArgs e)     => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e)      => GridReportHelper.PrintGrid(this, dgv, _title, BuildCond());
    private void btnExcel_Click(object sender, EventArgs e)      => GridReportHelper.ExcelExport(this, dgv, _title, BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e)      => Close();

    /// <summary>
    /// Writes left, top, width and height as DWORD values, creating the key if missing; it is
    /// called on each resize after Shown and on close when not minimized.
    /// </summary>
    private void SaveSettings(){
        try {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(_regRoot);
            // A null key means nothing is written.
            if (k == null) return;
            k.SetValue("FORM_LEFT",   Left,          RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,           RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,         RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height,        RegistryValueKind.DWord);
        } catch { /* 저장 실패 시 무시 */ }
    }

    /// <summary>
    /// With no saved key, the form keeps the 1300×820 size set during control setup.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(_regRoot);
            if (k == null) return;
            // A single missing value falls back to its own default; a value that cannot be
            // converted throws, and the catch then skips the whole restore.
            int w       = Convert.ToInt32(k.GetValue("FORM_WIDTH",  1300));
            int h       = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820));
            int left    = Convert.ToInt32(k.GetValue("FORM_LEFT",    60));
            int top     = Convert.ToInt32(k.GetValue("FORM_TOP",     60));
            // The size is clamped to the 1200×720 MinimumSize, e.g. a stored width of 1000 is
            // restored as 1200.
            SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { /* 복원 실패 시 무시 */ }
    }

    /// <summary>
    /// Creates every control, attaches the event handlers, then sets up the toolbar, search panel,
    /// both grids and the status bar before adding them to the form.
    /// </summary>
    private void InitializeComponent_Impl(){
        tsMain = new ToolStrip(); btnSearch=new ToolStripButton(); btnPrint=new ToolStripButton();
        btnExcel=new ToolStripButton(); btnPrintSetup=new ToolStripButton(); btnClose=new ToolStripButton();
        pnlSearch=new Panel();
        txtStYY=new TextBox(); txtStMM=new TextBox(); txtStDD=new TextBox(); btnStPick=new Button();
        txtEdYY=new TextBox(); txtEdMM=new TextBox(); txtEdDD=new TextBox(); btnEdPick=new Button();
        cboCenterCd=new ComboBox(); cboBase=new ComboBox(); txtJpNm=new TextBox(); txtJpCd=new TextBox();
        dgv=new DataGridView(); dgvHap=new DataGridView();
        stBar=new StatusStrip(); lblStatus=new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
        // All six date boxes share the Enter-to-advance and select-on-focus handlers.
        foreach (var tb in new[]{ txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD }){
            tb.KeyDown += ymd_KeyDown; tb.Enter += txt_Enter;
        }
        btnStPick.Click += btnStPick_Click; btnEdPick.Click += btnEdPick_Click;
        cboCenterCd.KeyDown += cbo_KeyDown; cboBase.KeyDown += cbo_KeyDown;
        txtJpNm.KeyDown += txtJpNm_KeyDown; txtJpNm.TextChanged += txtJpNm_TextChanged; txtJpNm.Enter += txt_Enter;

        SuspendLayout();

        Text=_title; Tag=_progId; BackColor=Color.FromArgb(240, 242, 248);
        // Scaling is off, so all pixel sizes and offsets below are used as written;
        // RestoreSettings reads MinimumSize.
        AutoScaleMode=AutoScaleMode.None; MinimumSize=new Size(1200,720);
        KeyPreview = true;
        Size=new Size(1300,820);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        // Icons are one-letter bitmaps: print and printer setup both use "P", Excel and close both
        // use "X".
        SetTsBtn(btnSearch, "조회(F6)",  Ic("S"), Color.FromArgb(  0,100,180));
        SetTsBtn(btnPrint,  "인쇄(F9)",  Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnExcel,  "엑셀(F10)", Ic("X"), Color.FromArgb(  0,130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnClose,  "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
        // Display order differs from setup order: printer setup sits between print and Excel.
        tsMain.Items.AddRange(new ToolStripItem[]{
            btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(), btnClose
        });

        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "이동기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        cboCenterCd.DropDownStyle = ComboBoxStyle.DropDownList;
        // Inline x offsets chain together: the center combo at 328 with width 150 ends at 478,
        // where the basis combo starts, and 478 + 100 = 578 is where the product field starts.
        SaleReportHelper.PlaceComboInline(pnlSearch, "물류센터", 328, 1, 23, cboCenterCd, 150);
        cboBase.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "기준", 478, 1, 23, cboBase, 100);
        SaleReportHelper.PlaceCustInline(pnlSearch, "품명", 578, 1, 23, txtJpNm, txtJpCd, new Button(), 200, 80, false);
        // The code box cannot be typed into or tabbed to; it is filled only by the product lookup
        // and read by ProSearch.
        txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
        txtJpNm.ImeMode = ImeMode.Hangul;

        ConfigGrid(dgvHap, 30);
        // A height of 60 fits the 28-pixel header plus one 30-pixel totals row.
        dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
        // Width 758 equals the first six dgv columns (96+170+80+240+110+62), so the three total
        // columns sit under 박스, 낱개 and 총수량.
        dgvHap.Columns.Add(NewCol("",        758, ContentAlignment.MiddleCenter, true));
        dgvHap.Columns.Add(NewCol("박스",     80, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("낱개",     80, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("총수량",   90, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("이동일",   96, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입고센터", 170, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번",     80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",    240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",    110, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",     62, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스",     80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개",     80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량",   90, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is off, so rows stay in the order Fetch returns them.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51,68,100); stBar.SizingGrip = false;
        lblStatus.ForeColor=Color.White; lblStatus.Font=new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize=true; lblStatus.Spring=true; lblStatus.TextAlign=ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls are laid out from the last added to the first: the status bar takes the
        // bottom, then the toolbar, search panel and totals grid stack from the top, and dgv,
        // added first, fills what remains.
        Controls.Add(dgv); Controls.Add(dgvHap); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        // Layout is resumed without an immediate pass, then one explicit PerformLayout applies the
        // docking above.
        ResumeLayout(false); PerformLayout();
    }

    // ════════════════ 헬퍼 ════════════════

    private void ConfigGrid(DataGridView g, int rowH){
        // Shared grid setup: read-only, single full-row selection, no row headers, no new-row
        // line, and a dark header matching the toolbar.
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
        // Alternate rows are also white, so the grid shows no striping.
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false){
        // ContentAlignment → DataGridViewContentAlignment 변환
        DataGridViewContentAlignment ga = align switch {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        // Alignments other than MiddleCenter and MiddleRight become MiddleLeft; label columns
        // additionally get a shaded background and bold font.
        var style = new DataGridViewCellStyle { Alignment = ga, ForeColor = Color.Black };
        if (isLabel){ style.BackColor = Color.FromArgb(230,235,248); style.Font = new Font("굴림", 10f, FontStyle.Bold); }
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
    }

private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg){
        // Fixed 110×32 size with AutoSize off, so all buttons are equal width whatever their
        // caption.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4,0,8,0);
    }

    private static Image Ic(string letter){
        // Drawn at 20×20 to match the toolbar's ImageScalingSize, so the icon is not rescaled; the
        // Graphics is disposed before the bitmap is returned.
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
            // The base disposal runs in finally even if disposing the container throws.
            base.Dispose(disposing);
        }
    }

    private void InitializeComponent()
    {
    }

    // ── 툴바용 dark 팔레트/렌더러 ──
    private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    /// <summary>
    /// All three gradient stops and the border use the same color as tsMain.BackColor, so the
    /// toolbar draws flat with no visible border.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin                  => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientMiddle                 => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientEnd                    => Color.FromArgb(51,68,100);
        public override Color ToolStripBorder                         => Color.FromArgb(51,68,100);
    }
}
