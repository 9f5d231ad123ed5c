/*
 * Shows a read-only product price grid. A search builds a GaItemQuery from the search panel and
 * fetches rows, through the API client when logged in or through a repository-backed service
 * otherwise, then fills 31 text columns. Sixteen of those columns are box and each prices for
 * tiers A–H, toggled in pairs by eight checkboxes. Load applies per-user button permissions from
 * MENU021, restores window bounds, column widths and tier checkboxes from the current user's
 * registry key, then fills the trade-status combo. Shown sets _formShown, which the resize and
 * checkbox handlers wait for, and settings are written back on every later resize and on close
 * unless minimized.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using SylaFen.Core.Models;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen;

// ── frmJPLIST02.cs : 상품단가리스트 (품목코드별) ─────────────────────

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmJPLIST02 : Form
{
    /// <summary>
    /// Stays false until Shown fires. Resize and checkbox handlers return early while it is false,
    /// so SetBounds and the checkbox restores in RestoreSettings during Load neither write settings
    /// back nor rebuild column visibility before the form is displayed.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Disposed in Dispose only when not null.
    /// </summary>
    private System.ComponentModel.IContainer? components;

    // ── 컨트롤 ────────────────────────────────────────────────────
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtSearch;
    private TextBox txtStJpCd;
    private TextBox txtEdJpCd;
    private TextBox txtStJepum;
    private TextBox txtEdJepum;
    private TextBox txtCustCd;
    private TextBox txtCustNm;
    private ComboBox cboStopGb;
    private RadioButton optSortCode;
    private RadioButton optSortName;
    private Button btnPickJepum;
    private Button btnPickCust;
    private CheckBox chkDanA;
    private CheckBox chkDanB;
    private CheckBox chkDanC;
    private CheckBox chkDanD;
    private CheckBox chkDanE;
    private CheckBox chkDanF;
    private CheckBox chkDanG;
    private CheckBox chkDanH;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmJPLIST02()
    {
        // InitializeComponent has an empty body; InitializeComponent_Impl builds every control.
        // That is why it must run before the lifecycle handlers are attached, since they touch
        // those controls.
        InitializeComponent();
        InitializeComponent_Impl();
        Load    += frmJPLIST02_Load;
        Shown   += frmJPLIST02_Shown;
        FormClosed += frmJPLIST02_FormClosed;
        Resize  += frmJPLIST02_Resize;
    }

    // ── Lifecycle ─────────────────────────────────────────────────

    private void frmJPLIST02_Load(object? sender, EventArgs e)
    {
        // Permissions come first so hidden buttons also disable their function keys. Checkbox
        // states restored here reach the grid columns only in the Shown handler.
        ApplyMenuPermission();
        RestoreSettings();
        LoadCboStopGb();
    }

    // ★ Shown 이벤트 — 폼 완전 렌더 후 포커스 설정
    private void frmJPLIST02_Shown(object? sender, EventArgs e)
    {
        // The flag is set before syncing columns with the restored checkbox states, so later
        // checkbox clicks take effect immediately.
        _formShown = true;
        ApplyDanColumnVisibility();
        txtSearch.Focus();
    }

    private void frmJPLIST02_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Skipping the save while minimized keeps minimized bounds out of the stored
        // FORM_LEFT/TOP/WIDTH/HEIGHT. The tab key passed next matches the Tag set in
        // InitializeComponent_Impl.
        if (WindowState != FormWindowState.Minimized)
            SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMJPLIST02");
    }

    private void frmJPLIST02_Resize(object? sender, EventArgs e)
    {
        // Returns until Shown so bounds set by RestoreSettings are not immediately written back.
        // After that, every resize event, including each step of a drag, rewrites the whole
        // settings key.
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveAllSettings();
    }

    /// <summary>
    /// HKEY_CURRENT_USER subkey shared by SaveAllSettings and RestoreSettings, so settings are per
    /// Windows user.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST02";

    // ── 키보드 단축키 ─────────────────────────────────────────────

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // KeyPreview is on, and ProcessCmdKey runs before the focused control sees the key. The
        // shortcuts therefore work from any text box. Each key acts only when its toolbar button
        // is visible and enabled, so a button hidden by ApplyMenuPermission also blocks its key,
        // which then falls through to base. Escape always closes.
        switch (keyData)
        {
            case Keys.F6:
                if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
                break;
            case Keys.F9:
                if (btnPrint.Visible && btnPrint.Enabled) { ProPrint(); return true; }
                break;
            case Keys.F10:
                if (btnExcel.Visible && btnExcel.Enabled) { ProExcel(); return true; }
                break;
            case Keys.F12:
                if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ProPrintSetup(); return true; }
                break;
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 메뉴 권한 ─────────────────────────────────────────────────

    private void ApplyMenuPermission()
    {
        try
        {
            string useKey;
            using var conn = DbHelper.GetMainConnection();
            // QueryFirstOrDefault yields null when the user has no MENU021 row for this program.
            // Positions used in this key: 1 search, 5 print and print setup, 6 Excel; the close
            // button is never gated.
            useKey = conn.QueryFirstOrDefault<string>(
                "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST02" });
            // A missing or empty key leaves every button visible as built.
            if (string.IsNullOrEmpty(useKey)) return;
            btnSearch.Visible = GetBit(useKey, 1);
            btnPrint.Visible = GetBit(useKey, 5);
            btnPrintSetup.Visible = GetBit(useKey, 5);
            btnExcel.Visible = GetBit(useKey, 6);
        }
        catch (Exception ex) { ErrorLogger.Log("frmJPLIST02.ApplyMenuPermission", ex); }
    }

    /// <summary>
    /// Reads the 1-based character idx of useKey. Only a literal "0" hides; an empty key or an
    /// index past the end counts as allowed. Example with "10001": idx 1 gives true, idx 2 gives
    /// false, idx 6 is past the end and gives true.
    /// </summary>
    private static bool GetBit(string? useKey, int idx)
    {
        if (string.IsNullOrEmpty(useKey)) return true;
        if (idx < 1 || idx > useKey.Length) return true;
        return useKey.Substring(idx - 1, 1) != "0";
    }

    private void LoadCboStopGb()
    {
        // Item 0 is blank, meaning no status filter: an empty StopGb goes into the query and is
        // left out of the report condition. Index 1 is selected by default.
        cboStopGb.Items.Clear();
        cboStopGb.Items.Add("");
        cboStopGb.Items.Add("거래");
        cboStopGb.Items.Add("중단");
        cboStopGb.SelectedIndex = 1; // 기본: 거래
    }

    // ── 체크박스 토글 처리 ────────────────────────────────────────

    // 박스가/낱개가 열 인덱스
    // Col: 6,7=A / 8,9=B / 10,11=C / 12,13=D / 14,15=E / 16,17=F / 18,19=G / 20,21=H
    private static readonly int[] DAN_BOX_COL_IDX = { 6, 8, 10, 12, 14, 16, 18, 20 };
    /// <summary>
    /// Entry i of both arrays belongs to checkbox i in ApplyDanColumnVisibility; for example i = 2
    /// (C) maps to columns 10 and 11. Both arrays must follow the column order defined in
    /// InitializeComponent_Impl.
    /// </summary>
    private static readonly int[] DAN_EA_COL_IDX  = { 7, 9, 11, 13, 15, 17, 19, 21 };

    // chkDan CheckedChanged — 폼 Shown 이후에만 동작
    private void chkDan_CheckedChanged(object? sender, EventArgs e)
    {
        if (!_formShown) return;
        ApplyDanColumnVisibility();
    }

    private void ApplyDanColumnVisibility()
    {
        // Array order must match DAN_BOX_COL_IDX and DAN_EA_COL_IDX. Runs from Shown, on each
        // checkbox change after Shown, and after each search, hiding or showing both columns of a
        // tier together.
        CheckBox[] dans = { chkDanA, chkDanB, chkDanC, chkDanD, chkDanE, chkDanF, chkDanG, chkDanH };
        for (int i = 0; i < 8; i++)
        {
            bool show = dans[i].Checked;
            dgv.Columns[DAN_BOX_COL_IDX[i]].Visible = show;
            dgv.Columns[DAN_EA_COL_IDX[i]].Visible  = show;
        }
    }

    // ── 조회 ──────────────────────────────────────────────────────

    private void ProSearch()
    {
        try
        {
            // Clearing first leaves the grid empty when the search finds nothing.
            dgv.Rows.Clear();

            // StCd and EdCd come from text boxes created hidden, and SortByCode follows
            // optSortCode, which starts unchecked, so name order is the default.
            var query = new GaItemQuery
            {
                Kw = txtSearch.Text.Trim(),
                CustCd = txtCustCd.Text.Trim(),
                StCd = txtStJpCd.Text.Trim(),
                EdCd = txtEdJpCd.Text.Trim(),
                StopGb = cboStopGb.Text.Trim(),
                SortByCode = optSortCode.Checked,
            };

            // The API call is awaited synchronously on the UI thread through
            // GetAwaiter().GetResult(), so the form blocks until it returns. Exceptions from
            // either branch reach the catch below.
            var results = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult()
                : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList();

            // With no rows, the message and status text are set and the method returns before
            // touching the cursor or layout.
            if (results.Count == 0)
            {
                MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                lblStatus.Text = "  조회 결과 없음";
                return;
            }

            // 체크박스 상태 캡처
            bool chkA = chkDanA.Checked, chkB = chkDanB.Checked, chkC = chkDanC.Checked,
                 chkD = chkDanD.Checked, chkE = chkDanE.Checked, chkF = chkDanF.Checked,
                 chkG = chkDanG.Checked, chkH = chkDanH.Checked;

            // The finally restores layout and the default cursor even if Rows.Add throws midway.
            // The outer catch then reports the error, and rows added so far stay in the grid.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            try
            {
                // Running 1-based counter for column 0, which InitializeComponent_Impl hides in
                // favour of GridStyleHelper.ShowRowNumbers.
                int no = 0;
                foreach (var r in results)
                {
                    no++;
                    // Values are positional and must follow columns 0–30 exactly. Tiers unchecked
                    // at search time are stored as empty strings instead of formatted prices.
                    int rowIdx = dgv.Rows.Add(
                        no,
                        r.jpcd_020,    // 품번
                        r.jpnm_020,    // 품명
                        r.unit_020,    // 규격
                        r.danwi_020,   // 단위
                        FmtN(r.cnt_020, 0),   // 입수
                        chkA ? FmtN(r.boxgaa_020, 0) : "",  // 박스가A
                        chkA ? FmtN(r.eagaa_020, 0)  : "",  // 낱개가A
                        chkB ? FmtN(r.boxgab_020, 0) : "",  // 박스가B
                        chkB ? FmtN(r.eagab_020, 0)  : "",  // 낱개가B
                        chkC ? FmtN(r.boxgac_020, 0) : "",  // 박스가C
                        chkC ? FmtN(r.eagac_020, 0)  : "",  // 낱개가C
                        chkD ? FmtN(r.boxgad_020, 0) : "",  // 박스가D
                        chkD ? FmtN(r.eagad_020, 0)  : "",  // 낱개가D
                        chkE ? FmtN(r.boxgae_020, 0) : "",  // 박스가E
                        chkE ? FmtN(r.eagae_020, 0)  : "",  // 낱개가E
                        chkF ? FmtN(r.boxgaf_020, 0) : "",  // 박스가F
                        chkF ? FmtN(r.eagaf_020, 0)  : "",  // 낱개가F
                        chkG ? FmtN(r.boxgag_020, 0) : "",  // 박스가G
                        chkG ? FmtN(r.eagag_020, 0)  : "",  // 낱개가G
                        chkH ? FmtN(r.boxgah_020, 0) : "",  // 박스가H
                        chkH ? FmtN(r.eagah_020, 0)  : "",  // 낱개가H
                        r.silsa_020,                         // 실사
                        r.vat_020,                           // 과세
                        r.dae_nm,                            // 대분류
                        r.mid_nm,                            // 중분류
                        r.sm_nm,                             // 소분류
                        FmtN(r.ancnt_020, 0),                // 적정재고
                        r.stop_020,                          // 중단
                        r.memo_020,                          // 참고사항
                        r.loc_nm                             // 위치
                    );
                    // 중단(stop_020='중단') 행: 빨간색 강조
                    if ((r.stop_020 ?? "").Trim() == "중단")
                        dgv.Rows[rowIdx].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;

                    // The row Tag holds the raw item code alongside the displayed cells.
                    dgv.Rows[rowIdx].Tag = r.jpcd_020;
                }
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }

            // 가격 유형 표시/숨김
            ApplyDanColumnVisibility();
            // AllowUserToAddRows is false, so Rows.Count equals the number of results with no
            // placeholder row; 1234 rows shows as "1,234".
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
        }
        catch (Exception ex)
        {
            // Errors are logged and shown without rethrowing, so the form stays usable.
            ErrorLogger.Log("frmJPLIST02.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message,
                Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Null and zero both give "", so zero prices appear as blank cells. Whole values use N0
    /// grouping, for example 1500 gives "1,500". Other values are formatted with at least four
    /// decimals, then trailing zeros and a dangling separator are removed: 1234.5 gives
    /// "1,234.5000" then "1,234.5", and 5.00001 gives "5.0000", then "5.", then "5". Every caller
    /// passes dec = 0, so four decimals are used.
    /// </summary>
    private static string FmtN(decimal? v, int dec)
    {
        if (!v.HasValue || v.Value == 0) return "";
        var d = v.Value;
        if (d == Math.Truncate(d)) return d.ToString("N0");
        int sd = Math.Max(dec, 4);
        var s = d.ToString($"N{sd}").TrimEnd('0');
        if (s.EndsWith(".")) s = s.TrimEnd('.');
        return s;
    }

    // ── 엑셀 / 인쇄 ───────────────────────────────────────────────

    private void ProExcel()
    {
        // Exports what the grid currently holds, headed by the condition line from
        // BuildReportCondition.
        GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition(), "");
    }

    private void ProPrint()
    {
        // Prints the grid contents with the same condition line as the Excel export.
        GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition(), true, 35, 10f, "", null, null);
    }

    /// <summary>
    /// Includes only the search text, status and supplier code, leaving blanks out; all three blank
    /// gives "". Example: search "abc" with status "거래" gives "[ 검색: abc   구분: 거래 ]", with three
    /// spaces between parts.
    /// </summary>
    private string BuildReportCondition()
    {
        var conds = new List<string>();
        if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
            conds.Add("검색: " + txtSearch.Text.Trim());
        if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
            conds.Add("구분: " + cboStopGb.Text.Trim());
        if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))
            conds.Add("거래처: " + txtCustCd.Text.Trim());
        if (conds.Count == 0) return "";
        return "[ " + string.Join("   ", conds) + " ]";
    }

    private void ProPrintSetup()
    {
        try
        {
            // The dialog result is ignored, and any exception from showing it is swallowed by the
            // empty catch.
            using var dlg = new PrintDialog();
            dlg.ShowDialog(this);
        }
        catch { }
    }

    // ── 행 클래스 ─────────────────────────────────────────────────

    private class JpRow
    {
        public string? jpcd_020 { get; set; }    // 품번
        public string? jpnm_020 { get; set; }    // 품명
        public string? unit_020 { get; set; }    // 규격
        public string? danwi_020 { get; set; }   // 단위
        public decimal? cnt_020 { get; set; }    // 입수
        // 낱개가 A~H
        public decimal? eagaa_020 { get; set; }
        public decimal? eagab_020 { get; set; }
        public decimal? eagac_020 { get; set; }
        public decimal? eagad_020 { get; set; }
        public decimal? eagae_020 { get; set; }
        public decimal? eagaf_020 { get; set; }
        public decimal? eagag_020 { get; set; }
        public decimal? eagah_020 { get; set; }
        // 박스가 A~H
        public decimal? boxgaa_020 { get; set; }
        public decimal? boxgab_020 { get; set; }
        public decimal? boxgac_020 { get; set; }
        public decimal? boxgad_020 { get; set; }
        public decimal? boxgae_020 { get; set; }
        public decimal? boxgaf_020 { get; set; }
        public decimal? boxgag_020 { get; set; }
        public decimal? boxgah_020 { get; set; }
        public string? silsa_020 { get; set; }   // 실사
        public string? vat_020 { get; set; }     // 과세
        public string? sort1_020 { get; set; }
        public string? sort2_020 { get; set; }
        public string? sort3_020 { get; set; }
        public string? dae_nm { get; set; }      // 대분류명
        public string? mid_nm { get; set; }      // 중분류명
        public string? sm_nm { get; set; }       // 소분류명
        public decimal? ancnt_020 { get; set; }  // 적정재고
        public string? stop_020 { get; set; }    // 중단
        public string? memo_020 { get; set; }    // 참고사항
        public string? lot_020 { get; set; }     // 사용로트
        public string? loc_nm { get; set; }      // 위치명
    }

    // ── 버튼 핸들러 ───────────────────────────────────────────────

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => ProPrint();
    private void btnExcel_Click(object? sender, EventArgs e) => ProExcel();
    private void btnPrintSetup_Click(object? sender, EventArgs e) => ProPrintSetup();
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    /// <summary>
    /// btnPickJepum is created with Visible = false, so this message appears only if the button is
    /// made visible elsewhere.
    /// </summary>
    private void btnPickJepum_Click(object? sender, EventArgs e)
    {
        MessageBox.Show("품명검색 팝업은 준비 중입니다.\r\n현재는 품명검색란에 직접 입력해주세요.",
            Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void btnPickCust_Click(object? sender, EventArgs e)
    {
        // The supplier code takes priority as the search keyword; the name is used only when the
        // code is blank.
        var kw = txtCustCd.Text;
        if (string.IsNullOrWhiteSpace(kw)) kw = txtCustNm.Text;
        OpenCustPick(kw);
    }

    // ★ 거래처명 입력란: Enter 누르면 CustSearchHelper 팝업, F3 누르면 품명검색란으로 이동
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter runs a supplier lookup and then a search. A null pick clears the code and
        // reselects the name. A pick with a blank code shows a message and skips the search.
        // Otherwise the code and name are filled in and ProSearch runs filtered by that supplier.
        // Each break inside the braces leaves the switch, not a loop.
        switch (e.KeyCode)
        {
            case Keys.Enter:
                // Suppressing the key press stops Enter from also reaching the text box.
                e.SuppressKeyPress = true;
                {
                    string inputKw = (txtCustNm.Text ?? "").Trim();
                    if (inputKw.Length == 0) { txtCustNm.Focus(); break; }
                    try
                    {
                        var pick = CustSearchHelper.Search(inputKw, "매입처", "중단", this);
                        if (pick == null) { txtCustCd.Text = ""; txtCustNm.Focus(); txtCustNm.SelectAll(); break; }
                        txtCustCd.Text = pick.CustCd;
                        txtCustNm.Text = pick.Sangho;
                        if (string.IsNullOrWhiteSpace(pick.CustCd))
                            MessageBox.Show("등록된 고객이 아닙니다.", "확인",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            ProSearch();
                    }
                    catch (Exception ex) { ErrorLogger.Log(Name + ".txtCustNm_KeyDown", ex); }
                }
                break;
            case Keys.F3:
                e.SuppressKeyPress = true;
                // F3 jumps from the supplier name to the search box without running a lookup.
                txtSearch?.Focus();
                break;
        }
    }

    /// <summary>
    /// Unlike Enter in the name box, this never runs a search. An empty keyword clears both
    /// supplier fields, and a null pick keeps the previous values.
    /// </summary>
    private void OpenCustPick(string keyword)
    {
        try
        {
            var kw = (keyword ?? "").Trim();
            if (kw.Length == 0)
            {
                txtCustCd.Text = "";
                txtCustNm.Text = "";
                txtCustNm.Focus();
                return;
            }
            var pick = CustSearchHelper.Search(kw, "매입처", "중단", this);
            if (pick == null) return;
            txtCustCd.Text = pick.CustCd;
            txtCustNm.Text = pick.Sangho;
        }
        catch (Exception ex) { ErrorLogger.Log(Name + ".OpenCustPick", ex); }
    }

    // ── 품명검색 Enter 조회 ───────────────────────────────────────

    private void txtSearch_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter in the search box searches with the current conditions; SuppressKeyPress keeps the
        // key from reaching the text box.
        if (e.KeyCode == Keys.Enter) { ProSearch(); e.SuppressKeyPress = true; }
    }

    // ── 설정 저장/복원 ────────────────────────────────────────────

    private void SaveAllSettings()
    {
        try
        {
            // CreateSubKey creates the key on first save. Column widths are keyed by position
            // (COL_W_0, COL_W_1, ...), so inserting or reordering columns shifts which width is
            // restored to which column. Tier checkboxes are stored as 1 or 0.
            using var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk == null) return;
            rk.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("FORM_STATE", (int)WindowState, Microsoft.Win32.RegistryValueKind.DWord);
            for (int ci = 0; ci < dgv.Columns.Count; ci++)
                rk.SetValue($"COL_W_{ci}", dgv.Columns[ci].Width, Microsoft.Win32.RegistryValueKind.DWord);
            // 검색조건 체크박스
            rk.SetValue("DAN_A", chkDanA.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("DAN_B", chkDanB.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("DAN_C", chkDanC.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("DAN_D", chkDanD.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("DAN_E", chkDanE.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("DAN_F", chkDanF.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("DAN_G", chkDanG.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("DAN_H", chkDanH.Checked ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch (Exception ex) { ErrorLogger.Log("frmJPLIST02.SaveAllSettings", ex); }
    }

    private void RestoreSettings()
    {
        try
        {
            // With no saved key, the designer defaults stand: 1300x800 and all tiers checked.
            using var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null) return;
            int w = RegGetInt(rk, "FORM_WIDTH", 1300);
            int h = RegGetInt(rk, "FORM_HEIGHT", 720);
            int lft = RegGetInt(rk, "FORM_LEFT", 60);
            int top = RegGetInt(rk, "FORM_TOP", 60);
            // Clamped to MinimumSize (1300x800), so the fallback height of 720 becomes 800.
            w = Math.Max(w, MinimumSize.Width);
            h = Math.Max(h, MinimumSize.Height);
            // Only the primary screen's working area is checked. A left or top that is negative,
            // or within 200 px of the far edge, resets to 60; on a 1920-wide area, a saved left of
            // 1800 becomes 60.
            var sc = Screen.PrimaryScreen!.WorkingArea;
            if (lft < 0 || lft > sc.Width - 200) lft = 60;
            if (top < 0 || top > sc.Height - 200) top = 60;
            SetBounds(lft, top, w, h);
            // Saved state 2 (Maximized) restores maximized; any other value gives Normal, so a
            // window is never restored minimized.
            WindowState = RegGetInt(rk, "FORM_STATE", 0) == (int)FormWindowState.Maximized
                ? FormWindowState.Maximized : FormWindowState.Normal;
            // Widths apply only when at least COL_W_0 exists. Missing or unparsable entries read
            // as 0, and widths of 10 or less are skipped, so those columns keep their built width.
            if (rk.GetValue("COL_W_0") != null)
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int ciR = 0; ciR < dgv.Columns.Count; ciR++)
                {
                    int colW = RegGetInt(rk, $"COL_W_{ciR}", 0);
                    if (colW > 10) dgv.Columns[ciR].Width = colW;
                }
            }
            // Missing values default to 1 (checked). These assignments raise CheckedChanged, but
            // _formShown is still false, so the columns update only in Shown.
            chkDanA.Checked = RegGetInt(rk, "DAN_A", 1) == 1;
            chkDanB.Checked = RegGetInt(rk, "DAN_B", 1) == 1;
            chkDanC.Checked = RegGetInt(rk, "DAN_C", 1) == 1;
            chkDanD.Checked = RegGetInt(rk, "DAN_D", 1) == 1;
            chkDanE.Checked = RegGetInt(rk, "DAN_E", 1) == 1;
            chkDanF.Checked = RegGetInt(rk, "DAN_F", 1) == 1;
            chkDanG.Checked = RegGetInt(rk, "DAN_G", 1) == 1;
            chkDanH.Checked = RegGetInt(rk, "DAN_H", 1) == 1;
        }
        catch (Exception ex) { ErrorLogger.Log("frmJPLIST02.RestoreSettings", ex); }
    }

    /// <summary>
    /// Parses through ToString, so both DWORD and string registry values work. A missing or
    /// unparsable value returns defaultVal.
    /// </summary>
    private static int RegGetInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
    {
        var val = rk.GetValue(name);
        if (val is null) return defaultVal;
        if (int.TryParse(val.ToString(), out var v)) return v;
        return defaultVal;
    }

    /// <summary>
    /// Several search controls created in this first block (txtSearch, the range and supplier
    /// boxes, cboStopGb and both pick buttons) are created again further down with initializers.
    /// Those later instances are the ones placed in pnlSearch and wired to events.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        // ── ToolStrip ─────────────────────────────────────────────
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        // ── 검색조건 패널 ─────────────────────────────────────────
        pnlSearch = new Panel();

        txtSearch = new TextBox();
        txtStJpCd = new TextBox();
        txtEdJpCd = new TextBox();
        txtStJepum = new TextBox();
        txtEdJepum = new TextBox();
        txtCustCd = new TextBox();
        txtCustNm = new TextBox();
        cboStopGb = new ComboBox();
        optSortCode = new RadioButton();
        optSortName = new RadioButton();
        btnPickJepum = new Button();
        btnPickCust = new Button();
        chkDanA = new CheckBox();
        chkDanB = new CheckBox();
        chkDanC = new CheckBox();
        chkDanD = new CheckBox();
        chkDanE = new CheckBox();
        chkDanF = new CheckBox();
        chkDanG = new CheckBox();
        chkDanH = new CheckBox();

        // ── DataGridView ──────────────────────────────────────────
        dgv = new DataGridView();

        // ── 하단 상태바 ───────────────────────────────────────────
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // Layout stays suspended until every control is configured and added, then
        // ResumeLayout(false) and PerformLayout apply it in one pass.
        SuspendLayout();

        // ════════════════════════════════════════════════════════
        // Form
        // ════════════════════════════════════════════════════════
        Text = "상품단가";
        // Must match the key passed to RemoveMenuTab in the FormClosed handler.
        Tag = "FRMJPLIST02";
        BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
        // With scaling off, the hard-coded pixel layout below is used as written.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new System.Drawing.Size(1300, 800);
        // Required for ProcessCmdKey shortcuts to fire while a child control has focus.
        KeyPreview = true;
        ImeMode = ImeMode.Hangul;
        WindowState = FormWindowState.Normal;
        Size = new System.Drawing.Size(1300, 800);

        // ════════════════════════════════════════════════════════
        // ToolStrip
        // ════════════════════════════════════════════════════════
        tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        // The print setup button reuses the print icon; only its label and colour differ.
        ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose
        });

        // ════════════════════════════════════════════════════════
        // pnlSearch
        // ════════════════════════════════════════════════════════
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 96;
        pnlSearch.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
        pnlSearch.Padding = new Padding(0, 2, 4, 2);

        var fntMain = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        var sColor = System.Drawing.Color.FromArgb(214, 219, 227);
        const int SL1 = 2;   // 1행 레이블 y
        const int SF1 = 24;  // 1행 컨트롤 y
        const int X_CODE = 0;
        const int W_CODE = 130;
        const int X_NAME = W_CODE;
        const int W_NAME = 200;
        const int W_CUST = 60;
        const int X_CUST = X_NAME + W_NAME;
        const int X_CUST_NM = X_CUST + W_CUST;
        const int W_GUBUN = 65;
        const int SL2 = 48; // 2행 레이블 y
        const int SF2 = 70; // 2행 라디오 y
        const int X_PRICE = X_CODE;
        const int W_PRICE = 448; // A(56)+B(56)+C(56)+D(56)+E(56)+F(56)+G(56)+H(56)
        // Derived x positions: X_NAME 130, X_CUST 330, X_CUST_NM 390, X_SORT 455. Row 1 labels sit
        // at y 2 with controls at 24, and row 2 at 48 and 70; W_PRICE is 8 × 56.
        const int X_SORT = X_CUST_NM + W_GUBUN;

        // 1행 좌측
        // 품명검색
        var lblCode = new Label { Text = "품명검색", AutoSize = false, Size = new System.Drawing.Size(W_CODE, 22), Location = new System.Drawing.Point(X_CODE, SL1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fntMain, BackColor = sColor, BorderStyle = BorderStyle.FixedSingle };
        txtSearch = new TextBox { Location = new System.Drawing.Point(X_CODE, SF1), Size = new System.Drawing.Size(W_CODE, 24), MaxLength = 20, Font = fntMain, BackColor = System.Drawing.Color.White };

        // 단가 체크박스 (박스가/낱개가 토글, 각각 56px)
        var lblPrice = new Label { Text = "단가", AutoSize = false, Size = new System.Drawing.Size(W_PRICE, 22), Location = new System.Drawing.Point(X_PRICE, SL2), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fntMain, BackColor = sColor, BorderStyle = BorderStyle.FixedSingle };
        var danChks = new[] { chkDanA, chkDanB, chkDanC, chkDanD, chkDanE, chkDanF, chkDanG, chkDanH };
        var danLabels = new[] { "A", "B", "C", "D", "E", "F", "G", "H" };
        int chkW = 56;
        for (int di = 0; di < 8; di++)
        {
            danChks[di].Text = danLabels[di];
            // Checked here before the CheckedChanged handlers are attached at the end of this
            // method, so the initial state fires no handler.
            danChks[di].Checked = true;
            // Checkbox di sits at x = 4 + di × 56; for example H (di = 7) is at x 396 on row 2.
            danChks[di].Location = new System.Drawing.Point(X_PRICE + 4 + di * chkW, SF2 + 2);
            danChks[di].Size = new System.Drawing.Size(chkW, 20);
            danChks[di].Font = fntMain;
        }

        // 정렬 라디오
        optSortCode.Text = "코드"; optSortCode.Location = new System.Drawing.Point(X_SORT + 4, SF1 + 2); optSortCode.Size = new System.Drawing.Size(56, 20); optSortCode.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold); optSortCode.Checked = false;
        optSortName.Text = "상품명"; optSortName.Location = new System.Drawing.Point(X_SORT + 64, SF1 + 2); optSortName.Size = new System.Drawing.Size(70, 20); optSortName.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold); optSortName.Checked = true;

        // 품명 범위 (숨김)
        const int W_JP = 230; const int X_JP = 0;
        // The hidden range label and boxes share x 0 with the search field, so they are never
        // shown.
        var lblJp = new Label { Text = "", Visible = false, AutoSize = false, Size = new System.Drawing.Size(W_JP, 22), Location = new System.Drawing.Point(X_JP, SL1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fntMain, BackColor = sColor, BorderStyle = BorderStyle.FixedSingle };
        txtStJpCd = new TextBox { Location = new System.Drawing.Point(X_JP, SF1), Size = new System.Drawing.Size(W_JP / 2, 24), Visible = false };
        txtEdJpCd = new TextBox { Location = new System.Drawing.Point(X_JP + W_JP / 2, SF1), Size = new System.Drawing.Size(W_JP / 2, 24), Visible = false };
        txtStJepum = new TextBox { Location = new System.Drawing.Point(X_JP, SF1), Size = new System.Drawing.Size(W_JP / 2, 24), Visible = false };
        txtEdJepum = new TextBox { Location = new System.Drawing.Point(X_JP + W_JP / 2, SF1), Size = new System.Drawing.Size(W_JP / 2, 24), Visible = false };
        btnPickJepum = new Button { Visible = false };

        // 거래처
        var lblCust = new Label { Text = "매입처", AutoSize = false, Size = new System.Drawing.Size(W_NAME + W_CUST, 22), Location = new System.Drawing.Point(X_NAME, SL1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fntMain, BackColor = sColor, BorderStyle = BorderStyle.FixedSingle };
        // The supplier name box is editable and drives the Enter lookup; the code box sits to its
        // right within the 260 px label.
        txtCustNm = new TextBox { Location = new System.Drawing.Point(X_NAME, SF1), Size = new System.Drawing.Size(W_NAME, 24), ReadOnly = false, BackColor = System.Drawing.Color.White, Font = fntMain, TabStop = true };
        txtCustCd = new TextBox { Location = new System.Drawing.Point(X_NAME + W_NAME, SF1), Size = new System.Drawing.Size(W_CUST, 24), MaxLength = 20, Font = fntMain, BackColor = System.Drawing.Color.White };
        // Zero-sized and hidden, so btnPickCust_Click is reached only if the button is shown
        // elsewhere.
        btnPickCust = new Button { Text = "…", Location = new System.Drawing.Point(X_NAME + W_NAME + W_CUST, SF1), Size = new System.Drawing.Size(0, 0), Visible = false, Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold), FlatStyle = FlatStyle.Flat, BackColor = System.Drawing.Color.FromArgb(60, 80, 120), ForeColor = System.Drawing.Color.White };

        // 1행 우측
        // 거래구분
        var lblStopGb = new Label { Text = "거래구분", AutoSize = false, Size = new System.Drawing.Size(W_GUBUN, 22), Location = new System.Drawing.Point(X_CUST_NM, SL1), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = fntMain, BackColor = sColor, BorderStyle = BorderStyle.FixedSingle };
        // DropDownList restricts Text to the items from LoadCboStopGb.
        cboStopGb = new ComboBox { Location = new System.Drawing.Point(X_CUST_NM, SF1), Size = new System.Drawing.Size(W_GUBUN, 24), DropDownStyle = ComboBoxStyle.DropDownList, Font = fntMain };

        pnlSearch.Controls.AddRange(new Control[]
        {
            lblCode, txtSearch,                              // 품명검색 입력
            lblPrice, chkDanA, chkDanB, chkDanC,
            chkDanD, chkDanE, chkDanF, chkDanG, chkDanH,   // 단가 토글
            optSortCode, optSortName,                        // 정렬 라디오
            lblJp, txtStJpCd, txtEdJpCd, txtStJepum, txtEdJepum, btnPickJepum,
            lblCust, txtCustNm, txtCustCd, btnPickCust,
            lblStopGb, cboStopGb,
        });

        // ════════════════════════════════════════════════════════
        // DataGridView
        // ════════════════════════════════════════════════════════
        dgv.Dock = DockStyle.Fill;
        dgv.BackgroundColor = System.Drawing.Color.White;
        dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        // The grid is display-only: no edits, adds or deletes, with single full-row selection.
        dgv.ReadOnly = true;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect = false;
        dgv.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        dgv.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        // Manual column sizing lets the widths from RestoreSettings persist.
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight = 28;
        dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgv.RowTemplate.Height = 30;

        var hStyle = dgv.ColumnHeadersDefaultCellStyle;
        hStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        hStyle.ForeColor = System.Drawing.Color.White;
        hStyle.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        dgv.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;

        // 컬럼 정의
        dgv.Columns.AddRange(
        [
            ColTxt("No",      40,  DataGridViewContentAlignment.MiddleCenter),   //  0
            ColTxt("품번",    100,  DataGridViewContentAlignment.MiddleLeft),     //  1
            ColTxt("품명",    220,  DataGridViewContentAlignment.MiddleLeft),     //  2
            ColTxt("규격",     90,  DataGridViewContentAlignment.MiddleLeft),     //  3
            ColTxt("단위",     60,  DataGridViewContentAlignment.MiddleCenter),   //  4
            ColTxt("입수",     60,  DataGridViewContentAlignment.MiddleRight),    //  5
            ColTxt("박스가A",  72,  DataGridViewContentAlignment.MiddleRight),    //  6
            ColTxt("낱개가A",  72,  DataGridViewContentAlignment.MiddleRight),    //  7
            ColTxt("박스가B",  72,  DataGridViewContentAlignment.MiddleRight),    //  8
            ColTxt("낱개가B",  72,  DataGridViewContentAlignment.MiddleRight),    //  9
            ColTxt("박스가C",  72,  DataGridViewContentAlignment.MiddleRight),    // 10
            ColTxt("낱개가C",  72,  DataGridViewContentAlignment.MiddleRight),    // 11
            ColTxt("박스가D",  72,  DataGridViewContentAlignment.MiddleRight),    // 12
            ColTxt("낱개가D",  72,  DataGridViewContentAlignment.MiddleRight),    // 13
            ColTxt("박스가E",  72,  DataGridViewContentAlignment.MiddleRight),    // 14
            ColTxt("낱개가E",  72,  DataGridViewContentAlignment.MiddleRight),    // 15
            ColTxt("박스가F",  72,  DataGridViewContentAlignment.MiddleRight),    // 16
            ColTxt("낱개가F",  72,  DataGridViewContentAlignment.MiddleRight),    // 17
            ColTxt("박스가G",  72,  DataGridViewContentAlignment.MiddleRight),    // 18
            ColTxt("낱개가G",  72,  DataGridViewContentAlignment.MiddleRight),    // 19
            ColTxt("박스가H",  72,  DataGridViewContentAlignment.MiddleRight),    // 20
            ColTxt("낱개가H",  72,  DataGridViewContentAlignment.MiddleRight),    // 21
            ColTxt("실사",     50,  DataGridViewContentAlignment.MiddleCenter),   // 22
            ColTxt("과세",     60,  DataGridViewContentAlignment.MiddleCenter),   // 23
            ColTxt("대분류",   90,  DataGridViewContentAlignment.MiddleLeft),     // 24
            ColTxt("중분류",   90,  DataGridViewContentAlignment.MiddleLeft),     // 25
            ColTxt("소분류",   90,  DataGridViewContentAlignment.MiddleLeft),     // 26
            ColTxt("적정재고", 70,  DataGridViewContentAlignment.MiddleRight),    // 27
            ColTxt("중단",     50,  DataGridViewContentAlignment.MiddleCenter),   // 28
            ColTxt("참고사항", 160, DataGridViewContentAlignment.MiddleLeft),     // 29
            ColTxt("위치",     100, DataGridViewContentAlignment.MiddleLeft),     // 30
        ]);
        // Column 0 (No) is hidden, and row numbers are drawn through
        // GridStyleHelper.ShowRowNumbers instead.
        dgv.Columns[0].Visible = false;
        GridStyleHelper.ShowRowNumbers(dgv);
        // 숨김 컬럼
        foreach (int idx in new[] { 23, 24, 25, 26, 27, 28, 29, 30 })
            dgv.Columns[idx].Visible = false;

        // ════════════════════════════════════════════════════════
        // StatusStrip
        // ════════════════════════════════════════════════════════
        stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = System.Drawing.Color.White;
        lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ════════════════════════════════════════════════════════
        // Form 조립
        // ════════════════════════════════════════════════════════
        Controls.Add(dgv);
        // The Fill grid is added first so it is docked last. The controls added after it claim
        // their edges first, which places the toolbar above the search panel, and the grid fills
        // what remains.
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        ResumeLayout(false);
        PerformLayout();

        // ════════════════════════════════════════════════════════
        // 이벤트 연결
        // ════════════════════════════════════════════════════════
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtSearch.KeyDown += txtSearch_KeyDown;
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        btnPickJepum.Click += btnPickJepum_Click;
        btnPickCust.Click += btnPickCust_Click;
        // Attached only after the initial Checked = true assignments so construction fires no
        // handler. RestoreSettings still raises these events during Load, which the _formShown
        // guard ignores.
        foreach (var chk in danChks)
            chk.CheckedChanged += chkDan_CheckedChanged;

        // ════════════════════════════════════════════════════════
        // 생성 헬퍼 (정적)
        // ════════════════════════════════════════════════════════

        static DataGridViewTextBoxColumn ColTxt(
            string header, int width, DataGridViewContentAlignment align)
            => new()
            {
                HeaderText = header,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.Programmatic,
                Width = width,
                MinimumWidth = 30,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align,
                    Padding = new Padding(4, 0, 4, 0),
                },
            };
    }

    // ── 아이콘 ────────────────────────────────────────────────────

    private Image DrawIcon_Search()
    {
        // Returns a new 16x16 bitmap, a circle with a diagonal handle, which is passed straight to
        // ToolBarHelper.SetTsBtn. The Graphics and Pen are disposed here; the bitmap is not.
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.Clear(System.Drawing.Color.Transparent);
        using var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f);
        g.DrawEllipse(p, 1, 1, 9, 9);
        g.DrawLine(p, 9, 9, 14, 14);
        return bmp;
    }

    /// <summary>
    /// Three overlapping outlined rectangles on a transparent 16x16 bitmap.
    /// </summary>
    private Image DrawIcon_Print()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.Clear(System.Drawing.Color.Transparent);
        using var p = new System.Drawing.Pen(System.Drawing.Color.White, 1.5f);
        g.DrawRectangle(p, 3, 2, 9, 4);
        g.DrawRectangle(p, 1, 6, 13, 6);
        g.DrawRectangle(p, 4, 9, 7, 5);
        return bmp;
    }

    /// <summary>
    /// Draws two crossing diagonals in white on a transparent 16x16 bitmap.
    /// </summary>
    private Image DrawIcon_Excel()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.Clear(System.Drawing.Color.Transparent);
        using var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f);
        g.DrawLine(p, 3, 3, 12, 12);
        g.DrawLine(p, 12, 3, 3, 12);
        return bmp;
    }

    private Image DrawIcon_Close()
    {
        // Builds the close icon as a fresh transparent 16x16 bitmap with two white diagonals.
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.Clear(System.Drawing.Color.Transparent);
        using var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f);
        g.DrawLine(p, 3, 3, 12, 12);
        g.DrawLine(p, 12, 3, 3, 12);
        return bmp;
    }

    // ── 디자이너 ──────────────────────────────────────────────────

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // base.Dispose runs in finally so the form is disposed even if disposing components
        // throws.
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

    /// <summary>
    /// The body is empty; the constructor calls it and then InitializeComponent_Impl, which builds
    /// every control.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }
}
