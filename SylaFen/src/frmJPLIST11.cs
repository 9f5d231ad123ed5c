/*
 * Shows a read-only grid of items whose unit price changed on or after a chosen date, filtered by
 * a three-level category cascade and a fixed price-grade letter. Load applies per-user button
 * visibility from MENU021, restores window bounds and column widths from the current-user
 * registry, fills the grade and top-level category combos, and then sets the start date to seven
 * days ago. A search builds a GaItemQuery and gets rows from the API client when it is logged in,
 * or otherwise from a local repository service, then fills the grid and colors the new-price cell.
 * Print and Excel hand the grid and a condition line to GridReportHelper. Window and column
 * settings are written back on resize once the form has been shown, and again on close.
 */
#nullable disable warnings

using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Popbill;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;

namespace SylaFen
{
/// <summary>
/// A derived form can change its table name, registry root, program id and control layout by
/// overriding the virtual members.
/// </summary>
[DesignerGenerated()]
    // ============================================================
    //  frmJPLIST11 — 단가변경현황 조회표
    // ============================================================
public class frmJPLIST11 : Form
{
/// <summary>
/// InitializeComponent is empty, so InitializeComponent_Impl builds every control. Assigning the
/// controls through their properties wires the Click and SelectedIndexChanged handlers. The form's
/// own events are attached after that, so Load always runs against fully created controls.
/// </summary>
public frmJPLIST11()
{
InitializeComponent();
InitializeComponent_Impl();
base.Load += frmJPLIST11_Load;
base.Shown += frmJPLIST11_Shown;
base.FormClosed += frmJPLIST11_FormClosed;
base.Resize += frmJPLIST11_Resize;
}

/// <summary>
/// Stays false until Shown fires. Resize and both category-cascade handlers check it, so the layout
/// changes from RestoreSettings and the SelectedIndex = 0 set by LoadCboDae during Load neither
/// save settings nor query subcategories.
/// </summary>
private bool _formShown;
/// <summary>
/// Subkey under HKEY_CURRENT_USER that holds this form's bounds, window state and COL_W_n column
/// widths.
/// </summary>
private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST11";
private int _sortCol = -1;
private bool _sortAsc = true;

protected virtual string TableName
{
get { return "WJ020"; }
}

protected virtual string RegRoot
{
get
{
                return REG_ROOT;
            }
}

/// <summary>
/// Used as the MENU021 ProgID filter and as the prefix for error-log entries. Upper-cased, it is
/// also the key of the main window's menu tab that is removed on close, which matches the form's
/// Tag "FRMJPLIST11".
/// </summary>
protected virtual string ProgId
{
get
{
                return "frmJPLIST11";
            }
}

    // ============================================================
    //  폼 로드 / 닫기
    // ============================================================
private void frmJPLIST11_Load(object sender, EventArgs e)
{
// Permissions run first, so buttons are hidden before the user can act. RestoreSettings runs
// before the combos are filled. The date default comes last, so every load starts at today minus
// seven days; the date is not saved to the registry.
ApplyMenuPermission();
RestoreSettings();
LoadCboDanGb();
LoadCboDae();

            // 변경일 기본: 최근 7일
            dtpFrom.Value = DateTime.Today.AddDays(-7);
}
private void frmJPLIST11_Shown(object sender, EventArgs e)
{
_formShown = true;
}
private void frmJPLIST11_FormClosed(object sender, FormClosedEventArgs e)
{
// Bounds are not saved while minimized, because a minimized window's position and size are not a
// layout worth restoring.
if (this.WindowState != FormWindowState.Minimized)
SaveAllSettings();
(this.MdiParent as frmMain)?.RemoveMenuTab(ProgId.ToUpperInvariant());
}
private void frmJPLIST11_Resize(object sender, EventArgs e)
{
// Layout changes during construction and Load come before Shown. They must not overwrite the saved
// values that RestoreSettings has just applied.
if (!_formShown)
return;
if (this.WindowState == FormWindowState.Minimized)
return;
SaveAllSettings();
}

    // ============================================================
    //  단축키
    // ============================================================
protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
{
// A function key runs its action only when the matching toolbar button is visible and enabled, so
// a button hidden by MENU021 also disables its shortcut. Returning true consumes the key. Escape
// always closes the form, whatever the permissions.
switch (keyData)
{
case Keys.F6:
if (btnSearch.Visible && btnSearch.Enabled)
{
ProSearch();
return true;
}

break;
case Keys.F9:
if (btnPrint.Visible && btnPrint.Enabled)
{
ProPrint();
return true;
}

break;
case Keys.F10:
if (btnExcel.Visible && btnExcel.Enabled)
{
ProExcel();
return true;
}

break;
case Keys.F12:
if (btnPrintSetup.Visible && btnPrintSetup.Enabled)
{
ProPrintSetup();
return true;
}

break;
case Keys.Escape:
this.Close();
return true;
}

return base.ProcessCmdKey(ref msg, keyData);
}

    // ============================================================
    //  권한 (MENU021)
    // ============================================================
private void ApplyMenuPermission()
{
try
{
// An empty string stays when no row matches. The check below then leaves every button as the
// designer created it, which is visible.
string useKeyStr = "";
using (var _conn = DbHelper.GetMainConnection())
{
// The lookup is keyed by business code, permission employee code and program id, and only the
// first row is used.
useKeyStr = _conn.QueryFirstOrDefault<string>("SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog", new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = ProgId });
}
if (string.IsNullOrEmpty(useKeyStr))
return;
// One-based positions in use_key: 1 is search, 5 covers both print and print setup, 6 is Excel.
// For example, "110001" gives search visible, print and setup hidden, and Excel visible.
btnSearch.Visible = GetBit(useKeyStr, 1);
btnPrint.Visible = GetBit(useKeyStr, 5);
btnPrintSetup.Visible = GetBit(useKeyStr, 5);
btnExcel.Visible = GetBit(useKeyStr, 6);
}
catch (Exception ex)
{
// On a database error the buttons keep their current visibility; the error is only logged.
ErrorLogger.Log(ProgId + ".ApplyMenuPermission", ex);
}
}
/// <summary>
/// Returns true, meaning allowed, for an empty key or for a position beyond the key's length. Any
/// character other than '0' also counts as allowed. For example, key "1" with idx 5 gives true,
/// because the key is too short.
/// </summary>
private static bool GetBit(string useKey, int idx)
{
if (string.IsNullOrEmpty(useKey))
return true;
if (idx < 1 || idx > useKey.Length)
return true;
return useKey.Substring(idx - 1, 1) != "0";
}

    // ============================================================
    //  cbo 로드
    // ============================================================
private void LoadCboDanGb()
{
cboDanGb.Items.Clear();
// The grade comes from the login globals, trimmed and upper-cased, and defaults to "A" when blank.
// For example, " b " becomes "B". The combo holds only this one item and is disabled, so the user
// cannot pick another grade.
string dan = (AppGlobals.LogIBGoGb ?? "").ToUpper().Trim();
if (dan.Length == 0)
dan = "A";
cboDanGb.Items.Add(dan);
cboDanGb.SelectedIndex = 0;
cboDanGb.Enabled = false;
}
private void LoadCboDae()
{
try
{
using (var _conn = DbHelper.GetMainConnection())
{
// The blank first entry means no top-level filter. Each entry is "code name", so ExtractCode can
// recover the code from the displayed text.
cboSCD1.Items.Clear();
cboSCD1.Items.Add("");
foreach (var code in _conn.Query<(string Code, string Name)>("SELECT code_021, name_021 FROM WJ021 ORDER BY code_021"))
cboSCD1.Items.Add(code.Code + " " + code.Name);
cboSCD1.SelectedIndex = 0;
}
}
catch (Exception ex)
{
ErrorLogger.Log(ProgId + ".LoadCboDae", ex);
}
}

    // ============================================================
    //  조회 — 변경일 이후 단가가 바뀐 품목
    // ============================================================
private void ProSearch()
{
try
{
// The grid is cleared before any check, so a failed or empty search leaves an empty grid.
dgv.Rows.Clear();

            // 단가구분
            string danGb = (cboDanGb.Text ?? "").ToUpper().Trim();
// This guard stops the search before any query when the grade text is blank.
if (danGb.Length == 0)
{
MessageBox.Show("상품 단가구분이 설정되지 않았습니다. 전산관리자님께 문의하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
return;
}

            // DanGb sends the lower-cased first letter of the grade; for example, "B" is sent as
            // "b". The date is sent as yyyy-MM-dd. Each Sort code is "" when its combo shows the
            // blank entry. SortByCode is true only when the code-order radio is checked; otherwise
            // rows come back in change-date order.
            var sp = new SylaFen.Core.Models.GaItemQuery
            {
                DanGb = char.ToLowerInvariant(danGb[0]).ToString(),
                ChgFromDate = dtpFrom.Value.ToString("yyyy-MM-dd"),
                Sort1 = ExtractCode(cboSCD1.Text),
                Sort2 = ExtractCode(cboSCD2.Text),
                Sort3 = ExtractCode(cboSCD3.Text),
                SortByCode = optSortCode.Checked
            };
            List<SylaFen.Core.Models.JpPriceChangeRow> rows;
            // When logged in, the async API call is waited on synchronously, so the UI thread
            // blocks until it returns. Both paths end with a List, so the count check below works
            // the same way for either source.
            if (QuatafenApiClient.Instance.IsLoggedIn)
                rows = QuatafenApiClient.Instance.GetGaJpPriceChangeListAsync(sp).GetAwaiter().GetResult();
            else
                rows = new SylaFen.Core.Services.GaInquiryService(new SylaFen.Core.Data.GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpPriceChangeList(sp).ToList();

            // The empty case returns before the wait cursor is set, so there is nothing to
            // restore.
            if (rows.Count == 0)
            {
                MessageBox.Show("조건에 해당하는 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                lblStatus.Text = "  조회 결과 없음";
                return;
            }

// The finally block below restores the cursor and layout even if adding a row throws.
this.Cursor = Cursors.WaitCursor;
dgv.SuspendLayout();

            try
            {
                // The 1-based counter fills the hidden No column; the visible row numbers come
                // from GridStyleHelper instead.
                int no = 0;
                foreach (var r in rows)
                {
                    no++;
                    // Nulls count as zero only for the price difference and the color test. The
                    // cells get FmtN of the raw nullable values, which shows both null and 0 as
                    // blank.
                    decimal oldDan = r.old_dan ?? 0m, newDan = r.new_dan ?? 0m;
                    decimal chgAmt = newDan - oldDan;

                    // The nine values must stay in the same order as the nine columns added in
                    // InitializeComponent_Impl. Cell index 7 below is the new-price column.
                    int ri = dgv.Rows.Add(
                        no,                       // No
                        r.edymd_020,              // 변경일
                        r.jpcd_020,               // 상품코드
                        r.jpnm_020,               // 상품명
                        r.unit_020,               // 규격
                        r.danwi_020,              // 단위
                        FmtN(r.old_dan, 0),       // 단가(기존)
                        FmtN(r.new_dan, 0),       // 단가(변경)
                        r.eabarcode_020);         // 바코드
// Tag 저장
                    dgv.Rows[ri].Tag = r.jpcd_020;
                    // A drop from a positive old price turns the new price red, and any rise turns
                    // it blue. For example, 1000→900 is red, 500→0 is red, 0→500 is blue, and 0→0
                    // or 800→800 keeps the default color.
                    if (oldDan > 0 && newDan < oldDan)
                        dgv.Rows[ri].Cells[7].Style.ForeColor = Color.Red;
                    else if (newDan > oldDan)
                        dgv.Rows[ri].Cells[7].Style.ForeColor = Color.Blue;
                }
            }
            finally { dgv.ResumeLayout(); this.Cursor = Cursors.Default; }

            // AllowUserToAddRows is false, so Rows.Count equals the number of rows added. For
            // example, 1234 rows show as "1,234". The grade is shown upper-cased, as it appears in
            // the combo.
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건 (단가{danGb})";
}
catch (Exception ex)
{
// Any failure, including one from the API or the repository, is logged and shown. Rows added
// before the failure stay in the grid.
ErrorLogger.Log(ProgId + ".ProSearch", ex);
MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
}
}
/// <summary>
/// Has the same property names and nullable price types as the row fields that ProSearch reads from
/// JpPriceChangeRow.
/// </summary>
private class ChgRow
{
public string edymd_020 { get; set; }
public string jpcd_020 { get; set; }
public string jpnm_020 { get; set; }
public string unit_020 { get; set; }
public string danwi_020 { get; set; }
public string eabarcode_020 { get; set; }
public decimal? old_dan { get; set; }
public decimal? new_dan { get; set; }
}

    // ============================================================
    //  유틸
    // ============================================================
private static string ExtractCode(string text)
{
if (string.IsNullOrEmpty(text))
return "";
string s = text.Trim();
int sp = s.IndexOf(' ');
return sp > 0 ? s.Substring(0, sp) : s;
}
// 단가 숫자 포맷: null/0 -> "", 정수 -> "N0", 소수 -> 끝자리 0 제거
private static string FmtN(decimal? v, int dec)
{
if (v == null || v == 0)
return "";
decimal d = v.Value;
// Whole values return before the zero trimming below, which would otherwise strip significant
// zeros. For example, 1500 gives "1,500", not "1,5".
if (d == Math.Truncate(d))
return d.ToString("N0");
// At least four decimals are kept, and dec only raises that number; the callers pass 0. For
// example, 12.5 formats as "12.5000" and trims to "12.5", and 0.123456 rounds to "0.1235".
int digitsToDisplay = Math.Max(dec, 4);
string raw = d.ToString("N" + digitsToDisplay);
string trimmed = raw.TrimEnd('0');
if (trimmed.EndsWith("."))
trimmed = trimmed.TrimEnd('.');
return trimmed;
}

    // ============================================================
    //  Excel / 인쇄 / 인쇄설정
    //  모두 GridReportHelper 사용.
    // ============================================================
private void ProExcel()
{
// The form title is the report title, and the grid is exported as it is currently shown.
GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());
}

private void ProPrint()
{
// Prints 45 rows per page with a 10-point data font, using the same condition line as the Excel
// export.
GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition(),
rowsPerPage: 45, dataFontSize: 10f);
}

private string BuildReportCondition()
{
    // Built from the controls' current values when the export or print runs, so changing a filter
    // after a search changes this line but not the grid. Only the top-level category is included.
    return $"[ 변경일 >= {dtpFrom.Value:yyyy-MM-dd}   단가구분: {cboDanGb.Text}   분류: {cboSCD1.Text} ]";
}

    // 인쇄설정: 프린터 선택 대화상자
private void ProPrintSetup()
{
try
{
// The dialog result is not read here, and any exception from showing the dialog is swallowed.
using (var pd = new PrintDialog())
pd.ShowDialog(this);
}
catch
{
}
}

    // ============================================================
    //  이벤트 핸들러
    // ============================================================
private void btnSearch_Click(object sender, EventArgs e)
{
    ProSearch();
}

private void btnPrint_Click(object sender, EventArgs e)
{
    ProPrint();
}

private void btnExcel_Click(object sender, EventArgs e)
{
    ProExcel();
}

private void btnPrintSetup_Click(object sender, EventArgs e)
{
    ProPrintSetup();
}

private void btnClose_Click(object sender, EventArgs e)
{
    this.Close();
}

private void cboSCD1_SelectedIndexChanged(object sender, EventArgs e)
{
// Before Shown, the SelectedIndex = 0 set by LoadCboDae must not trigger a query. Both child
// combos are rebuilt with a blank first entry, so an empty top-level code leaves them with the
// blank entry only.
if (!_formShown)
return;
string dae = ExtractCode(cboSCD1.Text);
cboSCD2.Items.Clear();
cboSCD2.Items.Add("");
cboSCD3.Items.Clear();
cboSCD3.Items.Add("");
if (string.IsNullOrEmpty(dae))
{
cboSCD2.SelectedIndex = 0;
cboSCD3.SelectedIndex = 0;
return;
}
try
{
using (var _conn = DbHelper.GetMainConnection())
{
// Subcategories are filtered by business code and by the selected top-level code.
foreach (var code in _conn.Query<(string Code, string Name)>("SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@S AND sort_022 = @S1 ORDER BY code_022", new { @S = AppGlobals.SaupCd, @S1 = dae }))
cboSCD2.Items.Add(code.Code + " " + code.Name);
}

// Moving cboSCD2 from -1 to the blank entry raises its own handler. With an empty mid-level code,
// that handler resets cboSCD3 to the blank entry only.
cboSCD2.SelectedIndex = 0;
cboSCD3.SelectedIndex = 0;
}
catch (Exception ex)
{
ErrorLogger.Log(ProgId + ".cboSCD1_SelectedIndexChanged", ex);
}
}

private void cboSCD2_SelectedIndexChanged(object sender, EventArgs e)
{
// Both parent codes are needed; if either is blank, the small-category combo keeps only its blank
// entry.
if (!_formShown)
return;
string dae = ExtractCode(cboSCD1.Text);
string dan = ExtractCode(cboSCD2.Text);
cboSCD3.Items.Clear();
cboSCD3.Items.Add("");
if (string.IsNullOrEmpty(dae) || string.IsNullOrEmpty(dan))
{
cboSCD3.SelectedIndex = 0;
return;
}
try
{
using (var _conn = DbHelper.GetMainConnection())
{
// Small categories are filtered by business code and by both parent codes.
foreach (var code in _conn.Query<(string Code, string Name)>("SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023 = @S1 AND sort2_023 = @S2 ORDER BY code_023", new { @S = AppGlobals.SaupCd, @S1 = dae, @S2 = dan }))
cboSCD3.Items.Add(code.Code + " " + code.Name);
}

cboSCD3.SelectedIndex = 0;
}
catch (Exception ex)
{
ErrorLogger.Log(ProgId + ".cboSCD2_SelectedIndexChanged", ex);
}
}

    // ============================================================
    //  설정 저장 / 복원
    // ============================================================
private void SaveAllSettings()
{
// CreateSubKey opens the key or creates it. Bounds, window state and every column width are saved,
// including the hidden No column. Width keys are named by column index, so they only line up while
// the column order stays the same.
try
{
using (var rk = Registry.CurrentUser.CreateSubKey(RegRoot))
{
if (rk is null)
return;
rk.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
rk.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
rk.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
rk.SetValue("FORM_STATE", (int)this.WindowState, RegistryValueKind.DWord);
int c;
var lastCol = dgv.Columns.Count - 1;
c = 0;
while (c <= lastCol)
{
rk.SetValue("COL_W_" + c, dgv.Columns[c].Width, RegistryValueKind.DWord);
checked { ++c; }
}
}
}
catch (Exception ex)
{
    ErrorLogger.Log(ProgId + ".SaveAllSettings", ex);
}
}
/// <summary>
/// If the key is missing, the designer size and state are kept.
/// </summary>
private void RestoreSettings()
{
try
{
using (var rk = Registry.CurrentUser.OpenSubKey(RegRoot))
{
if (rk is null)
return;
// The stored size is raised to at least MinimumSize. For example, the default width of 1100
// becomes 1300 and the default height of 700 becomes 800.
int w = Math.Max(RegGetInt(rk, "FORM_WIDTH", 1100), this.MinimumSize.Width);
int h = Math.Max(RegGetInt(rk, "FORM_HEIGHT", 700), this.MinimumSize.Height);
int lx = RegGetInt(rk, "FORM_LEFT", 60);
int ly = RegGetInt(rk, "FORM_TOP", 60);
var wa = Screen.PrimaryScreen.WorkingArea;
// A position outside the primary working area, or within 200 px of its right or bottom edge,
// resets to 60. For example, with a working width of 1920, a left of 1800 is more than 1720 and
// becomes 60.
if (lx < 0 || lx > wa.Width - 200)
lx = 60;
if (ly < 0 || ly > wa.Height - 200)
ly = 60;
this.SetBounds(lx, ly, w, h);
int ws = RegGetInt(rk, "FORM_STATE", 0);
// Only Maximized is restored; a saved Minimized or any other value opens as Normal.
this.WindowState = ws == (int)FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;

                // 컬럼 너비 복원
                if (rk.GetValue("COL_W_0") is not null)
{
dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
int c;
var lastCol = dgv.Columns.Count - 1;
c = 0;
while (c <= lastCol)
{
int wcol = RegGetInt(rk, "COL_W_" + c, 0);
// 최솟값(10) 이하/0/파싱 실패는 무시 → 디자이너 기본폭 유지
if (wcol > 10)
dgv.Columns[c].Width = wcol;
checked { ++c; }
}
}
}
}
catch (Exception ex)
{
ErrorLogger.Log(ProgId + ".RestoreSettings", ex);
}
}
/// <summary>
/// Goes through ToString, so both DWORD and string values parse. A missing value or a non-integer
/// returns the default.
/// </summary>
private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
{
object val = rk.GetValue(name);
if (val is null)
return defaultVal;
if (int.TryParse(val.ToString(), out int n))
return n;
return defaultVal;
}

    // ============================================================
    //  WinForms Designer 영역
    // ============================================================
    private System.ComponentModel.IContainer components;

    // ── 컨트롤 필드 ──
    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton _btnClose;
    private Panel pnlSearch;
    private DateTimePicker _dtpFrom;
    private ComboBox _cboSCD1;
    private ComboBox _cboSCD2;
    private ComboBox _cboSCD3;
    private ComboBox _cboDanGb;
    private RadioButton _optSortDate;
    private RadioButton _optSortCode;
    private DataGridView _dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // ── 툴바 ──
    private ToolStrip tsMain
    {
        // Synchronized locks on the form instance for each get and set.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _tsMain; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _tsMain = value; }
    }
    /// <summary>
    /// The setter moves btnSearch_Click from the old button to the new one, so assigning the
    /// control in InitializeComponent_Impl is what wires the click. The other buttons and the
    /// cboSCD1/cboSCD2 properties follow the same pattern with their own handlers.
    /// </summary>
    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnSearch; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch is not null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch is not null) _btnSearch.Click += btnSearch_Click;
        }
    }
    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrint; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint is not null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint is not null) _btnPrint.Click += btnPrint_Click;
        }
    }
    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnExcel; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel is not null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel is not null) _btnExcel.Click += btnExcel_Click;
        }
    }
    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrintSetup; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup is not null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup is not null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }
    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnClose; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose is not null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose is not null) _btnClose.Click += btnClose_Click;
        }
    }

    // ── 조회 옵션 ──
    private DateTimePicker dtpFrom
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _dtpFrom; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _dtpFrom = value; }
    }
    private ComboBox cboSCD1
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboSCD1; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSCD1 is not null) _cboSCD1.SelectedIndexChanged -= cboSCD1_SelectedIndexChanged;
            _cboSCD1 = value;
            if (_cboSCD1 is not null) _cboSCD1.SelectedIndexChanged += cboSCD1_SelectedIndexChanged;
        }
    }
    private ComboBox cboSCD2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboSCD2; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSCD2 is not null) _cboSCD2.SelectedIndexChanged -= cboSCD2_SelectedIndexChanged;
            _cboSCD2 = value;
            if (_cboSCD2 is not null) _cboSCD2.SelectedIndexChanged += cboSCD2_SelectedIndexChanged;
        }
    }
    private ComboBox cboSCD3
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboSCD3; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _cboSCD3 = value; }
    }
    private ComboBox cboDanGb
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboDanGb; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _cboDanGb = value; }
    }
    private RadioButton optSortDate
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _optSortDate; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _optSortDate = value; }
    }
    private RadioButton optSortCode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _optSortCode; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _optSortCode = value; }
    }

    // ── DataGridView ──
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _dgv; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _dgv = value; }
    }

    // ============================================================
    //  InitializeComponent_Impl
    // ============================================================
    protected virtual void InitializeComponent_Impl()
    {
        // Each control is assigned through its property, so the event wiring in the setters
        // happens here.
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        dtpFrom       = new DateTimePicker();
        cboSCD1       = new ComboBox();
        cboSCD2       = new ComboBox();
        cboSCD3       = new ComboBox();
        cboDanGb      = new ComboBox();
        optSortDate   = new RadioButton();
        optSortCode   = new RadioButton();
        dgv           = new DataGridView();
        stBar         = new StatusStrip();
        lblStatus     = new ToolStripStatusLabel();
        SuspendLayout();

        // frmJPLIST11
        Text            = "단가변경현황";
        Tag             = "FRMJPLIST11";
        BackColor       = Color.FromArgb(240, 242, 248);
        AutoScaleMode   = AutoScaleMode.None;
        // DPI 자동 스케일 미사용 → 100% 레이아웃 고정
        MinimumSize     = new Size(1300, 800);
        KeyPreview      = true;
        ImeMode         = ImeMode.Hangul;
        WindowState     = FormWindowState.Normal;
        // The starting size equals MinimumSize.
        Size            = new Size(1300, 800);

        // tsMain
        tsMain.BackColor    = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle    = ToolStripGripStyle.Hidden;
        tsMain.Padding      = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer     = new DarkRenderer();

        ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)", DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
        // Print setup reuses the print icon.
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint,  btnPrintSetup,  btnExcel, new ToolStripSeparator(),
            btnClose
        });

        // pnlSearch
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        pnlSearch.Padding   = new Padding(0, 2, 4, 2);

        var fLbl = new Font("굴림", 10f, FontStyle.Bold);
        var lblBoColor = Color.FromArgb(214, 219, 227);  // 라벨 배경색
        int labelY = 2, ctlY = 24;
        int wDate = 130, wDanGb = 80, wDae = 170, wDan = 170, wScd = 170;
        // The x positions add up the widths: date 0, large category 130, mid category 300, small
        // category 470, grade 640, and sort radios from 720. Labels sit at y 2 and their controls
        // at y 24.
        int x0 = 0, x1 = x0 + wDate, x2 = x1 + wDae, x3 = x2 + wDan, x4 = x3 + wScd, x5 = x4 + wDanGb;

        // 라벨
        var lblFrom = new Label {
            Text = "변경일 이후", AutoSize = false, Size = new Size(wDate, 22), Location = new Point(x0, labelY), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl,
            BackColor = lblBoColor, BorderStyle = BorderStyle.FixedSingle
        };
        dtpFrom.Location = new Point(x0, ctlY); dtpFrom.Size = new Size(wDate, 24); dtpFrom.Format = DateTimePickerFormat.Custom; dtpFrom.CustomFormat = "yyyy-MM-dd"; dtpFrom.Font = fLbl;
        var lblDan = new Label {
            Text = "단가", AutoSize = false, Size = new Size(wDanGb, 22), Location = new Point(x4, labelY), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl,
            BackColor = lblBoColor, BorderStyle = BorderStyle.FixedSingle
        };
        cboDanGb.Location = new Point(x4, ctlY); cboDanGb.Size = new Size(wDanGb, 24); cboDanGb.DropDownStyle = ComboBoxStyle.DropDownList; cboDanGb.Font = fLbl;
        var lblD = new Label {
            Text = "대분류", AutoSize = false, Size = new Size(wDae, 22), Location = new Point(x1, labelY), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl,
            BackColor = lblBoColor, BorderStyle = BorderStyle.FixedSingle
        };
        cboSCD1.Location = new Point(x1, ctlY); cboSCD1.Size = new Size(wDae, 24); cboSCD1.DropDownStyle = ComboBoxStyle.DropDownList; cboSCD1.Font = fLbl;
        var lblU = new Label {
            Text = "중분류", AutoSize = false, Size = new Size(wDan, 22), Location = new Point(x2, labelY), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl,
            BackColor = lblBoColor, BorderStyle = BorderStyle.FixedSingle
        };
        cboSCD2.Location = new Point(x2, ctlY); cboSCD2.Size = new Size(wDan, 24); cboSCD2.DropDownStyle = ComboBoxStyle.DropDownList; cboSCD2.Font = fLbl;
        var lblP = new Label {
            Text = "소분류", AutoSize = false, Size = new Size(wScd, 22), Location = new Point(x3, labelY), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl,
            BackColor = lblBoColor, BorderStyle = BorderStyle.FixedSingle
        };
        cboSCD3.Location = new Point(x3, ctlY); cboSCD3.Size = new Size(wScd, 24); cboSCD3.DropDownStyle = ComboBoxStyle.DropDownList; cboSCD3.Font = fLbl;
        var lblSort = new Label { Visible = false, Size = new Size(0, 0), Location = new Point(0, 0) };

        // 정렬 라디오 버튼
        int xSort = x5;
        optSortDate.Text     = "변경일순";
        optSortDate.Location = new Point(xSort + 4, ctlY + 2);
        optSortDate.Size     = new Size(80, 20);
        // Both radios sit in pnlSearch, so they are mutually exclusive. Date order is the default,
        // and ProSearch sends SortByCode from optSortCode.
        optSortDate.Checked  = true;
        optSortDate.Font     = new Font("굴림", 9f, FontStyle.Bold);
        optSortDate.BackColor = Color.Transparent;

        optSortCode.Text     = "코드순";
        optSortCode.Location = new Point(xSort + 86, ctlY + 2);
        optSortCode.Size     = new Size(70, 20);
        optSortCode.Font     = new Font("굴림", 9f, FontStyle.Bold);
        optSortCode.BackColor = Color.Transparent;

        pnlSearch.Controls.AddRange(new Control[] {
            lblFrom, dtpFrom, lblDan, cboDanGb,
            lblD, cboSCD1, lblU, cboSCD2, lblP, cboSCD3, lblSort, optSortDate, optSortCode
        });

        // DataGridView
        dgv.Dock = DockStyle.Fill;
        dgv.BackgroundColor     = Color.White;
        dgv.BorderStyle         = BorderStyle.None;
        dgv.RowHeadersVisible   = false;
        dgv.AllowUserToAddRows  = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.ReadOnly            = true;
        dgv.SelectionMode       = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect         = false;
        dgv.Font                = new Font("굴림", 10f, FontStyle.Bold);
        dgv.GridColor           = Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle     = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight = 28;
        dgv.RowTemplate.Height  = 24;

        var hdr = dgv.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(51, 68, 100);
        hdr.ForeColor = Color.White;
        hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;

        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);  // 회색 선택 음영
        dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

        // 사양:          No 변경일 품번      품명      규격       단위 기존단가   변경단가   바코드
        dgv.Columns.AddRange(new DataGridViewColumn[] {
            ColTxt("No",     40,  DataGridViewContentAlignment.MiddleCenter),
            ColTxt("변경일", 100, DataGridViewContentAlignment.MiddleCenter),
            ColTxt("품번",    110, DataGridViewContentAlignment.MiddleLeft),
            ColTxt("품명",    280, DataGridViewContentAlignment.MiddleLeft),
            ColTxt("규격",   100, DataGridViewContentAlignment.MiddleLeft),
            ColTxt("단위",   70,  DataGridViewContentAlignment.MiddleCenter),
            ColTxt("기존단가", 90, DataGridViewContentAlignment.MiddleRight),
            ColTxt("변경단가", 90, DataGridViewContentAlignment.MiddleRight),
            ColTxt("바코드", 120, DataGridViewContentAlignment.MiddleLeft),
        });
        // No 컬럼은 숨기고 행 번호 표시로 대체
        dgv.Columns[0].Visible = false;
        GridStyleHelper.ShowRowNumbers(dgv);

        // stBar
        stBar.BackColor  = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking follows z-order from the last added control, so the status strip and toolbar
        // dock first. The search panel docks below the toolbar, and the Fill grid, added first,
        // takes the remaining space.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        ResumeLayout(false);
        PerformLayout();
    }

    // ============================================================
    //  헬퍼 — DataGridViewColumn 생성
    // ============================================================
    private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
    {
        // Programmatic sort mode keeps header clicks from reordering the rows. MinimumWidth 30
        // limits how narrow the user can drag a column.
        var c = new DataGridViewTextBoxColumn { HeaderText = header };
        c.ReadOnly    = true;
        c.SortMode    = DataGridViewColumnSortMode.Programmatic;
        c.Width       = width;
        c.MinimumWidth = 30;
        c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        c.DefaultCellStyle = new DataGridViewCellStyle
        {
            Alignment = align,
            Padding   = new Padding(4, 0, 4, 0)
        };
        return c;
    }

    // ============================================================
    //  버튼 아이콘
    // ============================================================
    private Image DrawIcon_Search()
    {
        // Draws a 16×16 white magnifier on a transparent background. The returned bitmap belongs
        // to the caller, which here is the toolbar button.
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
#pragma warning disable CA1416  // 윈도우 전용 API 경고 무시
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawEllipse(p, 1, 1, 9, 9);
                g.DrawLine(p, 9, 9, 14, 14);
            }
#pragma warning restore CA1416
        }
        return bmp;
    }

    private Image DrawIcon_Print()
    {
        // Three outlined rectangles drawn in white form the printer shape.
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        {
#pragma warning disable CA1416
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 1.5f))
            {
                g.DrawRectangle(p, 3, 2, 9, 4);
                g.DrawRectangle(p, 1, 6, 13, 6);
                g.DrawRectangle(p, 4, 9, 7, 5);
            }
#pragma warning restore CA1416
        }
        return bmp;
    }

    private Image DrawIcon_Excel()
    {
        // Two crossing white lines on a 16×16 transparent bitmap.
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        {
#pragma warning disable CA1416
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawLine(p, 3, 3, 12, 12);
                g.DrawLine(p, 12, 3, 3, 12);
            }
#pragma warning restore CA1416
        }
        return bmp;
    }

    private Image DrawIcon_Close()
    {
        // Two crossing white lines on a 16×16 transparent bitmap.
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        {
#pragma warning disable CA1416
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawLine(p, 3, 3, 12, 12);
                g.DrawLine(p, 12, 3, 3, 12);
            }
#pragma warning restore CA1416
        }
        return bmp;
    }
    /// <summary>
    /// The finally block makes sure the base Form is disposed even if disposing the components
    /// container throws.
    /// </summary>
    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components is not null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Left empty; InitializeComponent_Impl builds the whole layout.
    /// </summary>
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }
}
}
