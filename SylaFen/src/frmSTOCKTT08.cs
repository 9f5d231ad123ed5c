using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;

namespace SylaFen;

// ═══════════════════════════════════════════════════════════
// 미실사품목재고
// ═══════════════════════════════════════════════════════════
[DesignerGenerated]
public class frmSTOCKTT08 : Form
{
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT08";

    private bool _formShown;

    private System.ComponentModel.IContainer components;

    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton _btnClose;
    private Panel pnlSearch;
    private TextBox _txtYY;
    private TextBox _txtMM;
    private TextBox _txtDD;
    private Button _btnCal;
    private ComboBox _cboCenterCd;
    private ComboBox _cboLot;
    private ComboBox _cboLot1;
    private TextBox _txtCust;
    private TextBox _txtCustCd;
    private Button _btnPickCust;
    private TextBox _txtStJpNm;
    private TextBox _txtStJpCd;
    private TextBox txtHapAmt;
    private DataGridView _dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // ── 공용 폰트
    private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
    private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);

    public frmSTOCKTT08()
    {
        this.InitializeComponent();
        // InitializeComponent is empty. All controls are created and wired in
        // InitializeComponent_Impl, which must run before Load handlers touch them.
        this.InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored before the combos and date load. _formShown is still false here, so
        // the resize this causes is not saved.
        this.RestoreSettings();
        this.LoadCombos();
        this.InitDateInputs();
    }

    /// <summary>
    /// _formShown is set from here on, so later resizes are persisted.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtYY.Focus(); }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are saved only when not minimized, for the same reason as Form_Resize.
        if (this.WindowState != FormWindowState.Minimized)
            this.SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCKTT08");
    }

    /// <summary>
    /// Skipped before the first Shown so the SetBounds in RestoreSettings during Load does not
    /// write back at once. Skipped while minimized so minimized bounds are never stored.
    /// </summary>
    private void Form_Resize(object? sender, System.EventArgs? e) { if (!_formShown || WindowState == FormWindowState.Minimized) { return; } SaveSettings(); }

    /// <summary>
    /// F-keys and Escape are handled at form level and return true, so the focused control never
    /// receives them.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "미실사품목재고", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "미실사품목재고", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 조회일 기본값 ─────────────────────
    private void InitDateInputs()
    {
        // Local time is used for the default lookup date.
        var today = DateTime.Now;
        txtYY.Text = today.ToString("yyyy"); txtMM.Text = today.ToString("MM"); txtDD.Text = today.ToString("dd");
    }

    // ── 달력 팝업 ────────────────────────────────────
    private void btnCal_Click(object? sender, System.EventArgs? e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

    // ── 콤보 로드 ──────────────────────────────────
    private void LoadCombos()
    {
        // Each combo starts with a fixed first entry. This keeps SelectedIndex 0 valid even when
        // the query below fails, which is why the lot combos set index 0 without a count check.
        cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
        cboLot.Items.Clear(); cboLot.Items.Add("");
        cboLot1.Items.Clear(); cboLot1.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Centre entries are limited to the current saup and kept in code order.
            foreach (var (code, name) in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                cboCenterCd.Items.Add((code + " " + name).Trim());
            // Location entries come from a fixed saup code rather than AppGlobals.SaupCd and are
            // ordered by name, matching the name-based range passed by NameOf2.
            foreach (var (code, name) in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010").AsList())
            {
                var text = (code + " " + name).Trim();
                cboLot.Items.Add(text); cboLot1.Items.Add(text);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT08.LoadCombos", ex); }
        if (cboCenterCd.Items.Count > 0) { cboCenterCd.SelectedIndex = 0; }
        cboLot.SelectedIndex = 0; cboLot1.SelectedIndex = 0;
    }

    /// <summary>
    /// "전체" and an empty selection both mean no filter and return "". Otherwise the text before the
    /// first space is the code, so "A01 name" gives "A01". Text without a space is returned whole.
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        var t = (cbo.Text ?? "").Trim();
        if (t == "전체") { return ""; }
        if (t.Length == 0) { return ""; }
        var p = t.IndexOf(' ');
        return p > 0 ? t.Substring(0, p) : t;
    }

    /// <summary>
    /// Returns the part after the first space. The location filter therefore sends names, not
    /// codes, as the range bounds. Text without a space is returned whole.
    /// </summary>
    private static string NameOf2(ComboBox cbo)
    {
        var t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) { return ""; }
        var p = t.IndexOf(' ');
        return p > 0 ? t.Substring(p + 1).Trim() : t;
    }

    // ── 매입처 검색 ────────────────────────────────
    private void txtCust_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
            // F1 also sets Handled so no other key handling acts on it after the search.
            case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
        }
    }
    private void txtCust_TextChanged(object? sender, EventArgs e) { txtCustCd.Text = ""; }
    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        var keyword = (txtCust.Text ?? "").Trim();
        if (keyword.Length == 0) { txtCustCd.Text = ""; return; }
        try
        {
            var res = CustSearchHelper.Search(keyword, "매입처", "", this, null, null, null, false);
            // A cancelled customer pick clears the code, so the search then runs without a
            // customer filter.
            if (res == null) { txtCustCd.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return; }
            // Setting txtCust.Text fires TextChanged, which clears txtCustCd. The code must
            // therefore be assigned after the name, or it is wiped at once.
            txtCust.Text = res.Sangho; txtCustCd.Text = res.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT08.DoCustSearch", ex); }
    }

    // ── 품명 검색 ────────────
    private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter: e.SuppressKeyPress = true; DoJpSearchSt(); break;
            case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoJpSearchSt(); break;
        }
    }
    private void txtStJpNm_TextChanged(object? sender, EventArgs e) { txtStJpCd.Text = ""; }

    private void DoJpSearchSt()
    {
        var keyword = (txtStJpNm.Text ?? "").Trim();
        // An empty product name runs the search with no product filter instead of opening the
        // picker.
        if (keyword.Length == 0) { ProSearch(); return; }
        try
        {
            var res = JepumSearchHelper.SearchAll(keyword, this);
            // When the picker is cancelled, the code is cleared and focus returns to the name so
            // it can be retyped.
            if (res == null) { txtStJpCd.Text = ""; txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
            // Same ordering as in DoCustSearch: the name assignment clears txtStJpCd through
            // TextChanged, so the code is set second.
            txtStJpNm.Text = res.JpNm; txtStJpCd.Text = res.JpCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT08.DoJpSearchSt", ex); }
    }

    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) { return; }
        e.SuppressKeyPress = true;
        if (ReferenceEquals(sender, txtYY)) { txtMM.Focus(); txtMM.SelectAll(); }
        if (ReferenceEquals(sender, txtMM)) { txtDD.Focus(); txtDD.SelectAll(); }
        // Enter moves focus year, then month, then day, then centre. The ifs are checked against
        // the original sender, so only one branch runs.
        if (ReferenceEquals(sender, txtDD)) { cboCenterCd.Focus(); }
    }

    private void txt_Enter(object? sender, EventArgs? e)
    {
        // SelectAll is posted rather than run directly, so it happens after the focus change
        // finishes. A mouse click would otherwise place the caret and drop the selection.
        if (sender is TextBox tb) { BeginInvoke(new Action(() => tb.SelectAll())); }
    }

    private void cboCenterCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
    }

    private void cbo_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
    }

    // ── 조회 ──────────────────
    private void ProSearch()
    {
        // Month and day are padded to two digits, so a month typed as "3" becomes "03". The whole
        // string is then left-padded to 8 characters, so a year with fewer than four digits still
        // gives an 8-character key.
        var ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The period start keeps year and month and puts "00" in place of the day. If the year was
        // typed with more than four digits, ymd is longer than 8 and is passed through unchanged.
        var perStart = ymd.Length == 8 ? ymd.Substring(0, 6) + "00" : ymd;

        // Typing and then erasing a name leaves no stale code behind. TextChanged already clears
        // it, and this also covers a cleared box.
        if (txtStJpNm.Text.Trim().Length == 0) { txtStJpCd.Text = ""; } // 빈입력=전체

        var center = CodeOf(cboCenterCd);
        var custCd = txtCustCd.Text.Trim();
        var lot = NameOf2(cboLot);
        var lot1 = NameOf2(cboLot1);
        var startJp = txtStJpCd.Text.Trim();
        // Start and end product codes are the same, so a chosen product limits the range to that
        // single item.
        var endJp = startJp; // 단건
        var startNm = "";
        var endNm = "";

        // endNm is always empty at this point, so the end name sent to the query is always this
        // fixed value.
        if (endNm.Length == 0) { endNm = "희희희희"; }

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid is cleared before the query, so a failed search leaves it empty rather than
            // showing old rows.
            dgv.Rows.Clear();
            var rowCount = 0;
            var hapAmt = 0.0m;

            var cond = new Core.Models.StockQuery
            {
                Saup = AppGlobals.SaupCd, AsOfYmd = ymd, PeriodStartYmd = perStart,
                Center = center, StartJpCd = startJp, EndJpCd = endJp,
                StartJpNm = startNm, EndJpNm = endNm, CustCd = custCd,
                LotStart = lot, LotEnd = lot1
            };
            IReadOnlyList<Core.Models.StockRow> list;
            // When not logged in to the API, the query runs through the local repository. Both
            // paths return the same row type, so the grid code below is shared.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                list = new Core.Services.StockService(new Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance))
                    .GetUnaudited(cond).Rows;
            }
            else
            {
                // Blocks the UI thread until the API call completes. The form stays unresponsive
                // for that time, and any fault surfaces in the catch below.
                list = QuatafenApiClient.Instance.GetUnauditedStockAsync(cond).GetAwaiter().GetResult().Rows;
            }
            foreach (var row in list)
            {
                // A null or non-positive per-box count is treated as 1. SplitQty then shows the
                // whole quantity as loose units instead of dividing by zero or by a negative
                // count.
                var cnt = row.cnt ?? 0m; if (cnt <= 0m) { cnt = 1m; }
                var amt = row.eaamt ?? 0m;
                // Values follow grid columns 0 to 7. Column 6 (현재고) is passed as "" and filled by
                // PutQty, which also writes its box/loose cells.
                var i = dgv.Rows.Add(
                    (row.lotnm ?? "").Trim(), (row.jpcd ?? "").Trim(), (row.jpnm ?? "").Trim(),
                    (row.unit ?? "").Trim(), (row.danwi ?? "").Trim(), FmtN(cnt), "", amt.ToString("#,##0.##"));
                // Column 6 is the column registered by SetupBoxEaColumns(6), so its split cells
                // are found in _beCols.
                PutQty(dgv.Rows[i], 6, row.eahun ?? 0m, cnt);
                // The total adds each row's amount as returned, including negative amounts. It
                // uses the same format as the cells.
                hapAmt += amt;
                rowCount++;
            }
            txtHapAmt.Text = hapAmt.ToString("#,##0.##");

            lblStatus.Text = $"  조회 완료 — {rowCount:#,##0}건   /   조회일 {ymd}";
            // The status line is updated before this message, so it shows the 0 count behind the
            // dialog.
            if (rowCount == 0) { MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT08.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    // ═══════════════════════════════════════════════════
    // 박스/낱개 분할 표시
    //   수량 컬럼 옆에 박스/낱개 2컬럼씩 삽입. 헤더 1단=컬럼명, 2단=박스/낱개
    // ═══════════════════════════════════════════════════
    private bool _beBox;
    /// <summary>
    /// Maps a quantity column index to the grid indices of its box and loose columns. _beOrder
    /// keeps the order in which they were registered.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<int, (int Box, int Ea)> _beCols = new();
    private readonly System.Collections.Generic.List<int> _beOrder = new();

    /// <summary>
    /// Read from application settings on every access, not cached.
    /// </summary>
    private static bool StockBoxDisp => AppSetting.StockBoxDisp();

    /// <summary>
    /// New box/loose columns are appended at the end of the grid and then moved by DisplayIndex to
    /// sit right after their quantity column. Cell indices stay those returned by Columns.Add. The
    /// display mode is read once here, so a changed setting only takes effect on a new form.
    /// </summary>
    private void SetupBoxEaColumns(params int[] qtyCols)
    {
        _beBox = StockBoxDisp;
        foreach (var qi in qtyCols)
        {
            var col = dgv.Columns[qi];
            var bare = (col.HeaderText ?? "").Trim();
            // Each split column gets two thirds of the source width, but never less than 56. A
            // 100-wide column gives 66.
            var w = Math.Max(56, col.Width * 2 / 3);
            var boxCol = NewCol(bare + " 박스", w, ContentAlignment.MiddleRight);
            var eaCol = NewCol(bare + " 낱개", w, ContentAlignment.MiddleRight);
            boxCol.SortMode = col.SortMode; eaCol.SortMode = col.SortMode;
            var bi = dgv.Columns.Add(boxCol);
            var ei = dgv.Columns.Add(eaCol);
            _beCols[qi] = (bi, ei);
            _beOrder.Add(qi);
        }
        foreach (var qi in _beOrder)
        {
            var (bi, ei) = _beCols[qi];
            dgv.Columns[bi].DisplayIndex = dgv.Columns[qi].DisplayIndex + 1;
            dgv.Columns[ei].DisplayIndex = dgv.Columns[bi].DisplayIndex + 1;
            // In box mode the original quantity column is hidden and only the split pair shows.
            // Otherwise the pair is hidden and the original shows.
            if (_beBox)
            {
                GridColumnChooser.SetSystemHidden(dgv.Columns[qi], true);
            }
            else
            {
                GridColumnChooser.SetSystemHidden(dgv.Columns[bi], true);
                GridColumnChooser.SetSystemHidden(dgv.Columns[ei], true);
            }
        }
    }

    private void ApplyBoxEaHeader()
    {
        try
        {
            // The two-level header is only attached in box mode and when split columns exist.
            // Errors are logged so a header failure does not stop the form.
            if (!_beBox || _beOrder.Count == 0) { return; }
            var groups = new System.Collections.Generic.List<(string Title, int[] ColIdx)>();
            var subMap = new System.Collections.Generic.Dictionary<int, string>();
            foreach (var qi in _beOrder)
            {
                var (bi, ei) = _beCols[qi];
                // The group title is the original quantity header, and the two sub-headers read 박스
                // and 낱개.
                groups.Add(((dgv.Columns[qi].HeaderText ?? "").Trim(), new[] { bi, ei }));
                subMap[bi] = "박스"; subMap[ei] = "낱개";
            }
            GridGroupHeader.Attach(dgv, groups, subMap);
        }
        catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ApplyBoxEaHeader", ex); }
    }

    /// <summary>
    /// A zero total leaves the quantity and both split cells blank. Outside box mode the split
    /// cells are always blank.
    /// </summary>
    private void PutQty(DataGridViewRow row, int qi, decimal tot, decimal cnt)
    {
        row.Cells[qi].Value = tot == 0m ? "" : FmtN(tot);
        if (!_beCols.TryGetValue(qi, out var bc)) { return; }
        if (!_beBox || tot == 0m)
        {
            row.Cells[bc.Box].Value = ""; row.Cells[bc.Ea].Value = "";
            return;
        }
        SplitQty(tot, cnt, out var bx, out var ea);
        row.Cells[bc.Box].Value = bx == 0m ? "" : FmtN(bx);
        row.Cells[bc.Ea].Value = ea == 0m ? "" : FmtN(ea);
    }

    private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
    {
        var abv = Math.Abs(tot);
        if (cnt <= 1m)
        {
            box = 0m; ea = abv;
        }
        else
        {
            // Truncate runs on the absolute value, so the box count rounds toward zero. For
            // example, tot=25 and cnt=12 give box=2 and ea=25-24=1.
            box = Math.Truncate(abv / cnt); ea = abv - box * cnt;
        }
        // The sign is put back on both parts, so -25 with cnt=12 shows as -2 boxes and -1 loose,
        // not -3 boxes and +11 loose.
        if (tot < 0m) { box = -box; ea = -ea; }
    }

    // 셀/합계 동일 자리수(#,##0.##)
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    // ── 인쇄/엑셀 조건 문자열 ───────────────────────
    private string BuildCond()
    {
        // Uses the raw text of each input, so printed conditions show the combo text with codes
        // and names as displayed.
        var parts = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
        var c = (cboCenterCd.Text ?? "").Trim(); if (c.Length > 0) { parts += "    물류센터 : " + c; }
        var l = (cboLot.Text ?? "").Trim(); var l1 = (cboLot1.Text ?? "").Trim();
        // The location range is printed when either end is set, with an empty side left blank
        // around "~".
        if (l.Length > 0 || l1.Length > 0) { parts += "    위치 : " + l + " ~ " + l1; }
        var cust = (txtCust.Text ?? "").Trim(); if (cust.Length > 0) { parts += "    매입처 : " + cust; }
        var jp = (txtStJpNm.Text ?? "").Trim(); if (jp.Length > 0) { parts += "    상품 : " + jp; }
        return parts;
    }

    private void btnSearch_Click(object? sender, EventArgs? e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs? e) => GridReportHelper.PrintGrid(this, dgv, "미실사품목재고", BuildCond());
    private void btnExcel_Click(object? sender, EventArgs? e) => GridReportHelper.ExcelExport(this, dgv, "미실사품목재고", BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs? e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs? e) => Close();

    // ── 환경설정 ──────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // Bounds are stored per user as DWORDs. Registry errors are swallowed so closing or
            // resizing never fails on them.
            using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // CreateSubKey can return null, and nothing is saved in that case.
            if (k == null) { return; }
            k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) { return; }
            // The fallback values apply only when the key exists but a value is missing. With no
            // key at all, the 1440x800 size set in InitializeComponent_Impl stays. Width and
            // height are never restored below MinimumSize.
            SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 50)), Conversions.ToInteger(k.GetValue("FORM_TOP", 50)),
                      Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                      Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
        }
        catch { }
    }

    // ── 폼 UI 구성 ──
    private void InitializeComponent_Impl()
    {
        this.tsMain = new System.Windows.Forms.ToolStrip();
        this.btnSearch = new System.Windows.Forms.ToolStripButton();
        this.btnPrint = new System.Windows.Forms.ToolStripButton();
        this.btnExcel = new System.Windows.Forms.ToolStripButton();
        this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
        this.btnClose = new System.Windows.Forms.ToolStripButton();
        this.pnlSearch = new System.Windows.Forms.Panel();
        this.txtYY = new System.Windows.Forms.TextBox();
        this.txtMM = new System.Windows.Forms.TextBox();
        this.txtDD = new System.Windows.Forms.TextBox();
        this.btnCal = new System.Windows.Forms.Button();
        this.cboCenterCd = new System.Windows.Forms.ComboBox();
        this.cboLot = new System.Windows.Forms.ComboBox();
        this.cboLot1 = new System.Windows.Forms.ComboBox();
        this.txtCust = new System.Windows.Forms.TextBox();
        this.txtCustCd = new System.Windows.Forms.TextBox();
        this.btnPickCust = new System.Windows.Forms.Button();
        this.txtStJpNm = new System.Windows.Forms.TextBox();
        this.txtStJpCd = new System.Windows.Forms.TextBox();
        this.txtHapAmt = new System.Windows.Forms.TextBox();
        this.dgv = new System.Windows.Forms.DataGridView();
        this.stBar = new System.Windows.Forms.StatusStrip();
        this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
        this.SuspendLayout();

        // ── 폼 ──
        this.Text = "미실사품목재고";
        this.Tag = "FRMSTOCKTT08";
        this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
        // Layout uses fixed pixel coordinates, and these are not rescaled for system font or DPI.
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.MinimumSize = new System.Drawing.Size(1240, 680);
        this.KeyPreview = true;
        this.Size = new System.Drawing.Size(1440, 800);

        // ══════════════════════════════════════════
        //  ToolStrip (상단 도구모음)
        // ══════════════════════════════════════════
        this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.tsMain.ShowItemToolTips = false;
        this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.tsMain.Renderer = new DarkRenderer();
        // ── 순서: 조회,구분,인쇄,엑셀,구분,설정,종료 ──
        SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
        SetTsBtn(this.btnPrint, "인쇄(F9)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
        SetTsBtn(this.btnExcel, "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
        SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
        SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));
        this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.btnSearch, new System.Windows.Forms.ToolStripSeparator(), this.btnPrint, this.btnExcel, new System.Windows.Forms.ToolStripSeparator(), this.btnPrintSetup, this.btnClose });

        // ══════════════════════════════════════════
        //  검색 패널 — 조회조건
        // ══════════════════════════════════════════
        this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
        this.pnlSearch.Height = 96;
        this.pnlSearch.BackColor = SylaFen.SaleReportHelper.PanelBg;

        // 조회일 (1행 x=2)
        this.AddHdr(this.pnlSearch, "조회일", 2, 1, 162);
        StyleNum(this.txtYY, 2, 54, 23);
        StyleNum(this.txtMM, 56, 36, 23); StyleNum(this.txtDD, 92, 36, 23);
        this.txtYY.TextAlign = HorizontalAlignment.Center; this.txtMM.TextAlign = HorizontalAlignment.Center; this.txtDD.TextAlign = HorizontalAlignment.Center;
        this.btnCal.SetBounds(128, 23, 36, 24);
        this.btnCal.Text = "📅"; this.btnCal.Font = new System.Drawing.Font("Segoe UI Symbol", 10F);
        this.btnCal.FlatAppearance.BorderSize = 0; this.btnCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnCal.BackColor = System.Drawing.Color.FromArgb(60, 80, 120); this.btnCal.ForeColor = Color.White; this.btnCal.TabStop = false;
        this.pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtYY, this.txtMM, this.txtDD, this.btnCal });

        // 물류센터 (1행 x=164)
        this.AddHdr(this.pnlSearch, "물류센터", 164, 1, 150);
        StyleCbo(this.cboCenterCd, 164, 150, 23);

        // 위치 (1행 x=314)
        this.AddHdr(this.pnlSearch, "위치", 314, 1, 356);
        StyleCbo(this.cboLot, 314, 170, 23);
        this.pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(484, 23), Size = new Size(16, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
        StyleCbo(this.cboLot1, 500, 170, 23);
        this.pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] { this.cboCenterCd, this.cboLot, this.cboLot1 });

        // 매입처 (2행 x=2)
        this.AddHdr(this.pnlSearch, "매입처", 2, 49, 300);
        StyleTb(this.txtCust, 2, 200, 71);                 // 명칭(우선) — 검색 대상 컬럼
        this.txtCust.ImeMode = ImeMode.Hangul;
        StyleTb(this.txtCustCd, 202, 70, 71);              // 코드
        StylePick(this.btnPickCust, 272, 71); 
        this.btnPickCust.Text = "…";

        // 품명 (2행 x=302)
        this.AddHdr(this.pnlSearch, "품명", 302, 49, 224);
        StyleTb(this.txtStJpNm, 302, 160, 71);             // 품명(우선)
        this.txtStJpNm.ImeMode = ImeMode.Hangul;
        StyleTb(this.txtStJpCd, 462, 64, 71);
        this.txtStJpCd.ReadOnly = true; this.txtStJpCd.TabStop = false;

        // 재고금액합 (2행 x=526)
        this.AddHdr(this.pnlSearch, "재고금액합", 526, 49, 130);
        StyleNum(this.txtHapAmt, 526, 130, 71);
        this.txtHapAmt.ReadOnly = true; this.txtHapAmt.TabStop = false; this.txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);

        this.pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtCust, this.txtCustCd, this.btnPickCust, this.txtStJpNm, this.txtStJpCd, this.txtHapAmt });

        // ══════════════════════════════════════════
        //  DataGridView (그리드)
        // ══════════════════════════════════════════
        this.ConfigGrid(this.dgv, 26);
        this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dgv.Columns.Add(this.NewCol("위치", 110, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(this.NewCol("품번", 80, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(this.NewCol("품명", 280, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(this.NewCol("규격", 110, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(this.NewCol("관리단위", 70, System.Drawing.ContentAlignment.MiddleCenter));
        this.dgv.Columns.Add(this.NewCol("입수", 56, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("현재고", 100, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("현재고금액", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Runs before SetupBoxEaColumns so the added box/loose columns copy NotSortable from their
        // source column.
        foreach (DataGridViewColumn col in this.dgv.Columns) { col.SortMode = DataGridViewColumnSortMode.NotSortable; }
        this.SetupBoxEaColumns(6);
        this.ApplyBoxEaHeader();
        // The group header is applied during construction and again queued once the form is first
        // displayed.
        this.Shown += (_, __) => BeginInvoke(new Action(this.ApplyBoxEaHeader));

        // ══════════════════════════════════════════
        //  StatusStrip (하단 상태바)
        // ══════════════════════════════════════════
        this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        this.stBar.SizingGrip = false;
        this.lblStatus.ForeColor = System.Drawing.Color.White;
        this.lblStatus.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        this.lblStatus.AutoSize = true;
        this.lblStatus.Spring = true;
        this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.stBar.Items.Add(this.lblStatus);

        // Docked controls are laid out in reverse order of adding. The status bar and toolbar
        // claim their edges first, then the search panel, and the Fill grid takes what remains.
        this.Controls.Add(this.dgv);
        this.Controls.Add(this.pnlSearch);
        this.Controls.Add(this.tsMain);
        this.Controls.Add(this.stBar);

        // 날짜 입력 포매터 부착
        SylaFen.DateInputFormatter.Attach(this.txtYY, this.txtMM, this.txtDD);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    // ── UI 헬퍼 ──────────────────
    private void AddLbl(System.Windows.Forms.Control parent, string text, int x, int y)
    {
        var lbl = new System.Windows.Forms.Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
        };
        // The label is sized to the measured text plus 14 pixels of padding.
        lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    // 헤더 라벨: 입력 컨트롤 위에 지정 폭으로 표시
    private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
    {
        var hdr = new System.Windows.Forms.Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
        };
        hdr.SetBounds(x, y, w, 22);
        parent.Controls.Add(hdr);
    }

    private static void StyleTb(System.Windows.Forms.TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleNum(System.Windows.Forms.TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
    }

    private static void StyleCbo(System.Windows.Forms.ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    }

    private static void StylePick(System.Windows.Forms.Button b, int x, int y)
    {
        b.SetBounds(x, y, 30, 24);
        b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        b.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
        b.ForeColor = System.Drawing.Color.White;
        b.TabStop = false;
    }

    private void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH)
    {
        g.BackgroundColor = System.Drawing.Color.White;
        g.BorderStyle = System.Windows.Forms.BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        hs.ForeColor = System.Drawing.Color.White;
        hs.Font = SylaFen.AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
        hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
    {
        var al = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: al = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: al = DataGridViewContentAlignment.MiddleRight; break;
        }
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = al, ForeColor = Color.Black } };
    }

    private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt, System.Drawing.Image icon, System.Drawing.Color bg)
    {
        b.Text = txt;
        b.AutoSize = false; b.Size = new System.Drawing.Size(110, 32);
        b.Image = icon; b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft; b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = System.Drawing.Color.White;
        b.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        b.Padding = new System.Windows.Forms.Padding(4, 0, 8, 0);
    }

    // ── 도구모음 버튼용 아이콘(20x20) 생성 ──────────────
    private static System.Drawing.Image Ic(string letter)
    {
        // The bitmap is returned undisposed because the toolbar button keeps using it as its
        // image.
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (var f = new Font("굴림", 10F, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
        }
        return bmp;
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Only the components container is disposed here. The shared static fonts live for the
            // whole process.
            if (disposing && components != null) { components.Dispose(); }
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

    // ── 컨트롤 속성 + 이벤트 연결 ──────────────────
    private ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }

    /// <summary>
    /// Each setter unhooks the handler from the old control and hooks it to the new one. Assigning
    /// the field in InitializeComponent_Impl is the only place events get wired.
    /// </summary>
    private ToolStripButton btnSearch
    {
        get => _btnSearch;
        set
        {
            if (_btnSearch != null) { _btnSearch.Click -= btnSearch_Click; }
            _btnSearch = value;
            if (_btnSearch != null) { _btnSearch.Click += btnSearch_Click; }
        }
    }

    private ToolStripButton btnPrint
    {
        get => _btnPrint;
        set
        {
            if (_btnPrint != null) { _btnPrint.Click -= btnPrint_Click; }
            _btnPrint = value;
            if (_btnPrint != null) { _btnPrint.Click += btnPrint_Click; }
        }
    }

    private ToolStripButton btnExcel
    {
        get => _btnExcel;
        set
        {
            if (_btnExcel != null) { _btnExcel.Click -= btnExcel_Click; }
            _btnExcel = value;
            if (_btnExcel != null) { _btnExcel.Click += btnExcel_Click; }
        }
    }

    private ToolStripButton btnPrintSetup
    {
        get => _btnPrintSetup;
        set
        {
            if (_btnPrintSetup != null) { _btnPrintSetup.Click -= btnPrintSetup_Click; }
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) { _btnPrintSetup.Click += btnPrintSetup_Click; }
        }
    }

    private ToolStripButton btnClose
    {
        get => _btnClose;
        set
        {
            if (_btnClose != null) { _btnClose.Click -= btnClose_Click; }
            _btnClose = value;
            if (_btnClose != null) { _btnClose.Click += btnClose_Click; }
        }
    }

    private TextBox txtYY
    {
        get => _txtYY;
        set
        {
            if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }

    private TextBox txtMM
    {
        get => _txtMM;
        set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }

    private TextBox txtDD
    {
        get => _txtDD;
        set
        {
            if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
            _txtDD = value;
            if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
        }
    }

    private Button btnCal
    {
        get => _btnCal;
        set
        {
            if (_btnCal != null) { _btnCal.Click -= btnCal_Click; }
            _btnCal = value;
            if (_btnCal != null) { _btnCal.Click += btnCal_Click; }
        }
    }

    private ComboBox cboCenterCd
    {
        get => _cboCenterCd;
        set
        {
            if (_cboCenterCd != null) { _cboCenterCd.KeyDown -= cboCenterCd_KeyDown; }
            _cboCenterCd = value;
            if (_cboCenterCd != null) { _cboCenterCd.KeyDown += cboCenterCd_KeyDown; }
        }
    }

    private ComboBox cboLot
    {
        get => _cboLot;
        set
        {
            if (_cboLot != null) { _cboLot.KeyDown -= cbo_KeyDown; }
            _cboLot = value;
            if (_cboLot != null) { _cboLot.KeyDown += cbo_KeyDown; }
        }
    }

    private ComboBox cboLot1
    {
        get => _cboLot1;
        set
        {
            if (_cboLot1 != null) { _cboLot1.KeyDown -= cbo_KeyDown; }
            _cboLot1 = value;
            if (_cboLot1 != null) { _cboLot1.KeyDown += cbo_KeyDown; }
        }
    }

    private TextBox txtCust
    {
        get => _txtCust;
        set
        {
            if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.TextChanged -= txtCust_TextChanged; _txtCust.Enter -= txt_Enter; }
            _txtCust = value;
            if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.TextChanged += txtCust_TextChanged; _txtCust.Enter += txt_Enter; }
        }
    }

    /// <summary>
    /// No events are wired. The code box is only written by the customer search and cleared by
    /// txtCust_TextChanged.
    /// </summary>
    private TextBox txtCustCd { get => _txtCustCd; set => _txtCustCd = value; }

    private Button btnPickCust
    {
        get => _btnPickCust;
        set
        {
            if (_btnPickCust != null) { _btnPickCust.Click -= btnPickCust_Click; }
            _btnPickCust = value;
            if (_btnPickCust != null) { _btnPickCust.Click += btnPickCust_Click; }
        }
    }

    private TextBox txtStJpNm
    {
        get => _txtStJpNm;
        set
        {
            if (_txtStJpNm != null) { _txtStJpNm.KeyDown -= txtStJpNm_KeyDown; _txtStJpNm.TextChanged -= txtStJpNm_TextChanged; _txtStJpNm.Enter -= txt_Enter; }
            _txtStJpNm = value;
            if (_txtStJpNm != null) { _txtStJpNm.KeyDown += txtStJpNm_KeyDown; _txtStJpNm.TextChanged += txtStJpNm_TextChanged; _txtStJpNm.Enter += txt_Enter; }
        }
    }

    /// <summary>
    /// Read-only and filled only by the product search, so the code always comes from a pick.
    /// </summary>
    private TextBox txtStJpCd { get => _txtStJpCd; set => _txtStJpCd = value; }

    private DataGridView dgv { get => _dgv; set => _dgv = value; }

    // ── 도구모음 프로페셔널 렌더러 ──────────────────
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All gradient and border colours equal the toolbar BackColor, so the bar renders as one
        /// flat colour.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

}
