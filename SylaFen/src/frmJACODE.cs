/*
 * Maintains the code rows of table WJ010 for one code group, keyed by AppGlobals.SaupCd, the group
 * typed in txtGubun and the code itself, with group names looked up in WJ009. On load it shows or
 * hides toolbar buttons from the MENU021 permission string, fills the group combo and restores
 * window bounds and column widths from the registry, which the close, resize and column-width
 * events write back. ProSearch fills the grid, and the grid selection copies a row into the input
 * fields; ProSave and ProDelete write to WJ010 and then call ProSearch to reload. Toolbar buttons
 * and the F6–F12 keys reach the same methods, with printing done page by page through a preview
 * and export written with ClosedXML. The control properties at the end attach event handlers in
 * their setters, so assigning a control in InitializeComponent_Impl is what wires its events.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core;

namespace SylaFen;

[DesignerGenerated]
public class frmJACODE : Form
{
    /// <summary>
    /// Stays false until Shown fires. Resize and ColumnWidthChanged check it so that the SetBounds
    /// and width changes made by InitializeComponent_Impl and RestoreSettings are not written back
    /// to the registry before the form is displayed.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER that SaveAllSettings creates and writes and RestoreSettings
    /// reads: FORM_LEFT/TOP/WIDTH/HEIGHT, FORM_STATE and one COL_W_n per grid column.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJACODE";
    /// <summary>
    /// ProPrint replaces this with a fresh PrintDocument on every print. The initial instance gives
    /// ShowPrinterSetup a document to attach when nothing has been printed yet.
    /// </summary>
    private PrintDocument _printDoc = new PrintDocument();
    /// <summary>
    /// Next grid row to print. It carries over between PrintPage calls so each page resumes where
    /// the last one stopped. ProPrint and the end of the last page reset it to 0, so a fresh
    /// rendering, such as printing from the preview, starts again at the top.
    /// </summary>
    private int _printRowIndex;
    /// <summary>
    /// Fonts for data cells and the printed header row, created once and reused on every page.
    /// </summary>
    private readonly Font _printFont    = new Font("굴림", 9f);
    private readonly Font _printHdrFont = new Font("굴림", 9f, FontStyle.Bold);

    private IContainer? components;
    /// <summary>
    /// Backing fields start as null! and are filled through the matching properties in
    /// InitializeComponent_Impl; those property setters, not these fields, attach the Click,
    /// KeyDown and grid handlers.
    /// </summary>
    private ToolStrip _tsMain = null!;
    private ToolStripButton _btnSearch = null!;
    private ToolStripButton _btnNew = null!;
    private ToolStripButton _btnSave = null!;
    private ToolStripButton _btnDelete = null!;
    private ToolStripButton _btnPrint = null!;
    private ToolStripButton _btnExcel = null!;
    private ToolStripButton _btnPrintSetup = null!;
    private ToolStripButton _btnClose = null!;
    private Panel pnlTop = null!;
    private Panel pnlInput = null!;
    private DataGridView _dgvList = null!;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;
    private Label lblGubun = null!;
    private TextBox _txtGubun = null!;
    private ComboBox _cboGubun = null!;
    private Label lblGubunNm = null!;
    private Label lblCode = null!;
    private TextBox _txtCode = null!;
    private Label lblName = null!;
    private TextBox _txtName = null!;
    private Label lblFmCode = null!;
    private TextBox _txtFmCode = null!;
    private Label lblCust = null!;
    private TextBox _txtCust = null!;
    private Label lblPrt = null!;
    private ComboBox _cboPrt = null!;
    private Label lblStop = null!;
    private ComboBox _cboStop = null!;

    public frmJACODE()
    {
        // InitializeComponent is empty; InitializeComponent_Impl builds every control, and it must
        // run before Load because every handler touches those controls.
        InitializeComponent();
        InitializeComponent_Impl();
        Load        += frmJACODE_Load;
        Shown       += frmJACODE_Shown;
        FormClosed  += frmJACODE_FormClosed;
        Resize      += frmJACODE_Resize;
    }

    /// <summary>
    /// Runs permissions first, then the group list, then the saved layout. RestoreSettings runs
    /// while _formShown is still false, so its SetBounds does not trigger a save.
    /// </summary>
    private void frmJACODE_Load(object? sender, EventArgs e)
    {
        ApplyMenuPermission();
        LoadGubunCombo();
        RestoreSettings();
    }

    private void frmJACODE_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        // Focus starts on the group box because ProSearch, ProSave and ProDelete all refuse to
        // work until a group is entered.
        txtGubun.Focus();
    }

    private void frmJACODE_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Settings are saved before the parent's menu tab is removed; the key passed to
        // RemoveMenuTab matches the Tag set in InitializeComponent_Impl.
        SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMJACODE");
    }

    private void frmJACODE_Resize(object? sender, EventArgs e)
    {
        // Skipping a minimized window keeps FORM_STATE from ever being stored as Minimized;
        // SaveAllSettings writes bounds only in the Normal state.
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveAllSettings();
    }

    /// <summary>
    /// Runs before the focused child control sees the key, so the function keys work from any
    /// field. Each key re-checks Visible and Enabled, so keys follow the same permissions as the
    /// toolbar. F8 to F12 return true even when the action is unavailable or the user answers No,
    /// so the key is consumed; F6 and F7 pass unavailable keys on to the base class. Escape always
    /// closes.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:   // 조회
                if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
                break;
            case Keys.F7:   // 입력
                if (btnNew.Visible && btnNew.Enabled) { ProNew(); return true; }
                break;
            case Keys.F8:   // 저장
                if (btnSave.Visible && btnSave.Enabled && MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProSave(); }
                return true;
            case Keys.F9:   // 출력
                if (btnPrint.Visible && btnPrint.Enabled && MessageBox.Show("출력 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProPrint(); }
                return true;
            case Keys.F10:  // 엑셀
                if (btnExcel.Visible && btnExcel.Enabled && MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ExportToExcel(); }
                return true;
            case Keys.F11:  // 삭제
                // Delete confirmation goes through DeleteConfirm.Show rather than MessageBox, the
                // same as btnDelete_Click.
                if (btnDelete.Visible && btnDelete.Enabled && DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProDelete(); }
                return true;
            case Keys.F12:  // 프린터 설정
                if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ShowPrinterSetup(); }
                return true;
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Hides all seven permission buttons first, so any path that leaves one untouched keeps it
    /// hidden. btnClose is never touched and always stays visible.
    /// </summary>
    private void ApplyMenuPermission()
    {
        HidePermBtn(btnSearch); HidePermBtn(btnNew);   HidePermBtn(btnSave);
        HidePermBtn(btnDelete); HidePermBtn(btnPrint);  HidePermBtn(btnExcel);
        HidePermBtn(btnPrintSetup);
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Looks up one use_key string for this screen, the current SaupCd and
            // AppGlobals.PermEmpCd; QueryFirstOrDefault gives null when no row matches.
            string? useKey = conn.QueryFirstOrDefault<string>(
                "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND   EMPCD  = @emp  AND   ProgID = @prog ",
                new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJACODE" });
            // No row, or an empty key, means no restriction: every button is shown.
            if (string.IsNullOrEmpty(useKey))
            {
                ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);   ShowPermBtn(btnSave, true);
                ShowPermBtn(btnDelete, true); ShowPermBtn(btnPrint, true);  ShowPermBtn(btnExcel, true);
                ShowPermBtn(btnPrintSetup, true);
                return;
            }
            // Positions 1 to 6 of use_key map to search, new, save, delete, print and excel. For
            // example, "110100" shows search, new and delete and hides save, print and excel.
            ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
            ShowPermBtn(btnNew, GetPermBit(useKey, 2));
            ShowPermBtn(btnSave, GetPermBit(useKey, 3));
            ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
            ShowPermBtn(btnPrint, GetPermBit(useKey, 5));
            ShowPermBtn(btnExcel, GetPermBit(useKey, 6));
            // The printer-setup button has no bit of its own and follows the print button.
            if (!btnPrint.Visible) HidePermBtn(btnPrintSetup);
            else ShowPermBtn(btnPrintSetup, true);
        }
        catch (Exception ex)
        {
            // On any error the search, new, save and delete buttons are hidden, while print, excel
            // and printer setup are shown; the exception is logged and not shown to the user.
            ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);   ShowPermBtn(btnSave, false);
            ShowPermBtn(btnDelete, false); ShowPermBtn(btnPrint, true);  ShowPermBtn(btnExcel, true);
            ShowPermBtn(btnPrintSetup, true);
            ErrorLogger.Log("frmJACODE.ApplyMenuPermission", ex);
        }
    }
    private static void HidePermBtn(ToolStripButton btn) { btn.Visible = false; btn.Enabled = false; }
    private static void ShowPermBtn(ToolStripButton btn, bool hasPermission) { btn.Visible = hasPermission; btn.Enabled = hasPermission; }
    /// <summary>
    /// Position is 1-based. Any character other than '0' grants the permission, and a key shorter
    /// than the position denies it; for example, GetPermBit("11", 3) is false because the length 2
    /// is less than 3.
    /// </summary>
    private static bool GetPermBit(string useKey, int pos) => useKey.Length >= pos && useKey[pos - 1] != '0';

    /// <summary>
    /// The trimmed upper-case group is the key for every WJ010 query, the print and Excel titles
    /// and the export file name.
    /// </summary>
    private string CurGubun() => txtGubun.Text.Trim().ToUpper();

    /// <summary>
    /// Rebuilds the list with a blank first entry followed by "code  name" items, using two spaces,
    /// in code order; cboGubun_SelectedIndexChanged splits the code off at the first space. On a
    /// database error the exception is logged and the list keeps only what was already added.
    /// </summary>
    private void LoadGubunCombo()
    {
        try
        {
            cboGubun.Items.Clear();
            cboGubun.Items.Add("");
            using var conn = DbHelper.GetMainConnection();
            foreach (var r in conn.Query<Wj009Row>(
                "SELECT code_009, name_009 FROM WJ009 ORDER BY code_009"))
            {
                string code = r.code_009?.Trim() ?? "";
                string name = r.name_009?.Trim() ?? "";
                cboGubun.Items.Add(code + "  " + name);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJACODE.LoadGubunCombo", ex);
        }
    }

    private void UpdateGubunName(string gubun)
    {
        // Null or blank input clears the label without a query.
        string keyGubun = (gubun ?? "").Trim();
        if (keyGubun.Length == 0) { lblGubunNm.Text = ""; return; }
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Looks up the name by code only; unlike WJ010, WJ009 is not filtered by SaupCd here.
            string? name = conn.QueryFirstOrDefault<string>(
                "SELECT name_009 FROM WJ009 WHERE code_009 = @G", new { G = keyGubun });
            // Shows "[ name ]" when found and blank when there is no match or the name is blank.
            lblGubunNm.Text = string.IsNullOrWhiteSpace(name) ? "" : "[ " + name.Trim() + " ]";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJACODE.UpdateGubunName", ex);
            lblGubunNm.Text = "";
        }
    }

    /// <summary>
    /// Requires a group, then reloads the grid for SaupCd plus that group in code order. Afterwards
    /// the first row is selected and copied to the inputs, or, when nothing matched, the inputs are
    /// reset with ProNew. All errors are caught and shown here, so callers such as ProSave go on
    /// normally even if the reload fails.
    /// </summary>
    public void ProSearch()
    {
        string keyGubun = CurGubun();
        if (keyGubun.Length == 0)
        {
            MessageBox.Show("코드그룹을 먼저 입력/선택하세요.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtGubun.Focus();
            return;
        }
        try
        {
            Cursor = Cursors.WaitCursor;
            // The grid is cleared before the query, so a failed query leaves it empty rather than
            // showing the previous group.
            dgvList.Rows.Clear();
            UpdateGubunName(keyGubun);

            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<Wj010Row>(
                "SELECT gubun_010, code_010, name_010, fmcode_010, cust_010, prt_010, stop_010 FROM WJ010 WHERE saup_010 = @saup AND gubun_010 = @gubun ORDER BY code_010",
                new { saup = AppGlobals.SaupCd, gubun = keyGubun });

            int cnt = 0;
            foreach (var r in rows)
            {
                // Cell order must match the columns built from defs in InitializeComponent_Impl:
                // code, name, FMCODE, customer, output, stop. FillInputFromRow, PrintDoc_PrintPage
                // and the export all read cells by these positions.
                int idx = dgvList.Rows.Add(
                    r.code_010?.Trim() ?? "",
                    r.name_010?.Trim() ?? "",
                    r.fmcode_010?.Trim() ?? "",
                    r.cust_010?.Trim() ?? "",
                    YesNo(r.prt_010),
                    YesNo(r.stop_010));
                dgvList.Rows[idx].Tag = r.code_010?.Trim() ?? "";
                cnt++;
            }
            // The count is formatted with thousands separators, so 1234 rows show as "DataCount :
            // 1,234".
            lblStatus.Text = $"  코드그룹 [{keyGubun}]  /  DataCount : {cnt:#,##0}";
            if (dgvList.Rows.Count > 0)
            {
                dgvList.ClearSelection();
                // Selecting the row also raises SelectionChanged, which fills the inputs; the
                // explicit FillInputFromRow call below fills them whether or not that event fired.
                dgvList.Rows[0].Selected = true;
                dgvList.CurrentCell = dgvList.Rows[0].Cells[0];
                FillInputFromRow(dgvList.Rows[0]);
            }
            else
            {
                ProNew();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJACODE.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, "각종코드", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Copies cells 0 to 5 into the input controls. The output and stop cells hold "0" or "1" from
    /// YesNo, which match the only items of the DropDownList combos cboPrt and cboStop.
    /// </summary>
    private void FillInputFromRow(DataGridViewRow? row)
    {
        if (row == null) return;
        txtCode.Text = SS(row.Cells[0].Value?.ToString());
        txtName.Text = SS(row.Cells[1].Value?.ToString());
        txtFmCode.Text = SS(row.Cells[2].Value?.ToString());
        txtCust.Text = SS(row.Cells[3].Value?.ToString());
        cboPrt.Text = SS(row.Cells[4].Value?.ToString());
        cboStop.Text = SS(row.Cells[5].Value?.ToString());
    }

    /// <summary>
    /// Clears the inputs for a new entry, with output defaulting to "1" and stop to "0". The grid
    /// selection is left as it is, so a later click or selection change overwrites these fields
    /// again.
    /// </summary>
    public void ProNew()
    {
        txtCode.Text = "";
        txtName.Text = "";
        txtFmCode.Text = "";
        txtCust.Text = "";
        cboPrt.Text = "1";
        cboStop.Text = "0";
        txtCode.Focus();
    }

    /// <summary>
    /// Validates group, code and name, then inserts or updates one WJ010 row keyed by SaupCd, group
    /// and code inside a transaction, reloads the grid, moves the selection to the saved code and
    /// clears the inputs for the next entry. The existence check and the write share the
    /// transaction, so both see the same state.
    /// </summary>
    public void ProSave()
    {
        string keyGubun = CurGubun();
        if (keyGubun.Length == 0)
        {
            MessageBox.Show("코드그룹을 먼저 입력/선택하세요.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtGubun.Focus();
            return;
        }
        if (string.IsNullOrWhiteSpace(txtCode.Text))
        {
            MessageBox.Show("코드가 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCode.Focus();
            return;
        }
        if (string.IsNullOrWhiteSpace(txtName.Text))
        {
            MessageBox.Show("코드명이 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtName.Focus();
            return;
        }

        // The trimmed code is both the row key and the value used to find the saved row again
        // after the reload.
        string code = txtCode.Text.Trim();
        try
        {
            Cursor = Cursors.WaitCursor;
            using var conn = DbHelper.GetMainConnection();
            using var tx = conn.BeginTransaction();
            try
            {
                var p = new
                {
                    saup = AppGlobals.SaupCd, gubun = keyGubun, code,
                    name = txtName.Text.Trim(),
                    fmcode = txtFmCode.Text.Trim(),
                    cust = txtCust.Text.Trim(),
                    prt = PrtVal(cboPrt.Text),
                    stopv = PrtVal(cboStop.Text),
                    sysuser = AppGlobals.EmpCd
                };
                // An empty or missing code_010 result means no row exists for these keys, so the
                // branch inserts; otherwise it updates.
                if (string.IsNullOrEmpty(conn.QueryFirstOrDefault<string>(
                        "SELECT code_010 FROM WJ010 WHERE saup_010 = @saup AND gubun_010 = @gubun AND code_010 = @code", p, transaction: tx)))
                {
                    // Timestamps come from the server's getdate(), converted with style 20 into
                    // "yyyy-mm-dd hh:mi:ss" text. A new row gets that same time in sys_insert,
                    // sys_update and sys_delete.
                    conn.Execute(
                        "INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010, fmcode_010, cust_010, prt_010, stop_010,  SYS_USER, sys_insert, sys_update, sys_delete) VALUES (@saup, @gubun, @code, @name, @fmcode, @cust, @prt, @stopv,  @sysuser,  convert(varchar(50),cast(getdate() as datetime),20),  convert(varchar(50),cast(getdate() as datetime),20),  convert(varchar(50),cast(getdate() as datetime),20))", p, transaction: tx);
                }
                else
                {
                    // Only the data columns and the audit columns change; the three key columns
                    // select the row and are not rewritten.
                    conn.Execute(
                        "UPDATE WJ010 SET  name_010   = @name,  fmcode_010 = @fmcode,  cust_010   = @cust,  prt_010    = @prt,  stop_010   = @stopv,  sys_delete = @sysuser,  sys_update = convert(varchar(50),cast(getdate() as datetime),20) WHERE saup_010 = @saup AND   gubun_010 = @gubun AND   code_010  = @code", p, transaction: tx);
                }
                tx.Commit();
            }
            catch { tx.Rollback(); throw; }

            // ProSearch fills the inputs from the first row. The loop then moves the selection to
            // the saved code, and ProNew clears the inputs so the next entry can be typed at once.
            ProSearch();
            for (int i = 0; i < dgvList.Rows.Count; i++)
            {
                // Grid cell 0 holds the trimmed code, so this compares it directly with the
                // trimmed key.
                if (SS(dgvList.Rows[i].Cells[0].Value?.ToString()) == code)
                {
                    dgvList.ClearSelection();
                    dgvList.Rows[i].Selected = true;
                    dgvList.CurrentCell = dgvList.Rows[i].Cells[0];
                    break;
                }
            }
            ProNew();
            lblStatus.Text = "  저장이 되었습니다.";
            txtCode.Focus();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJACODE.ProSave", ex);
            MessageBox.Show("저장이 되지 않았습니다. 확인바랍니다." + Environment.NewLine + ex.Message,
                "각종코드", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Deletes by the same three keys that ProSave uses, with no transaction. The code comes from
    /// txtCode, not from the grid selection, so whatever code is in the box is what gets deleted.
    /// </summary>
    public void ProDelete()
    {
        string keyGubun = CurGubun();
        if (keyGubun.Length == 0 || string.IsNullOrWhiteSpace(txtCode.Text))
        {
            MessageBox.Show("삭제할 자료가 없습니다. 확인바랍니다.", "각종코드", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            dgvList.Focus();
            return;
        }
        try
        {
            Cursor = Cursors.WaitCursor;
            using var conn = DbHelper.GetMainConnection();
            conn.Execute(
                "DELETE FROM WJ010 WHERE saup_010 = @saup AND   gubun_010 = @gubun AND   code_010  = @code",
                new { saup = AppGlobals.SaupCd, gubun = keyGubun, code = txtCode.Text.Trim() });

            // Reloading repopulates the inputs from the first remaining row; ProNew then clears
            // them so no stale key stays in the fields.
            ProSearch();
            ProNew();
            lblStatus.Text = "  삭제가 되었습니다.";
            dgvList.Focus();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJACODE.ProDelete", ex);
            MessageBox.Show("삭제가 되지 않았습니다. 확인바랍니다." + Environment.NewLine + ex.Message,
                "각종코드", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    private void txtGubun_KeyDown(object? sender, KeyEventArgs e)
    {
        // SuppressKeyPress keeps the Enter from reaching the text box, so it beeps no more and
        // only the search runs.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
    }

    /// <summary>
    /// Takes the code part of a "code  name" item: for "A1  Some name" the first space is at index
    /// 2, so the code is "A1". An item with no inner space is used whole. Choosing the blank first
    /// item returns before anything changes, so txtGubun and the grid keep their values.
    /// </summary>
    private void cboGubun_SelectedIndexChanged(object? sender, EventArgs e)
    {
        string sel = (cboGubun.SelectedItem?.ToString() ?? "").Trim();
        if (sel.Length == 0) return;
        string code = sel;
        int sp = sel.IndexOf(' ');
        if (sp > 0) code = sel.Substring(0, sp).Trim();
        txtGubun.Text = code.ToUpper();
        ProSearch();
    }

    private void dgvList_CellClick(object? sender, DataGridViewCellEventArgs e)
    {
        // Negative row indexes come from header clicks and are ignored.
        if (e.RowIndex < 0) return;
        // Clicking covers the case of re-clicking the row that is already selected, where
        // SelectionChanged does not fire, so the inputs can be reloaded after they were edited.
        FillInputFromRow(dgvList.Rows[e.RowIndex]);
    }

    private void dgvList_SelectionChanged(object? sender, EventArgs e)
    {
        // SelectionChanged also fires with no selection, for example during Rows.Clear, so that
        // case is skipped.
        if (dgvList.SelectedRows.Count == 0) return;
        FillInputFromRow(dgvList.SelectedRows[0]);
    }

    private void dgvList_ColumnWidthChanged(object? sender, DataGridViewColumnEventArgs e)
    {
        // Each width change is saved at once, but only after the form is shown, so the widths set
        // by RestoreSettings are not written back.
        if (!_formShown) return;
        SaveAllSettings();
    }

    private void txtCode_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves through code, name, FMCODE and customer and then wraps back to code; it
        // never saves, which is done with F8 or the toolbar.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtName.Focus(); }
    }
    private void txtName_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtFmCode.Focus(); }
    }
    private void txtFmCode_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); }
    }
    private void txtCust_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCode.Focus(); }
    }

// 버튼 이벤트 핸들러
private void btnSearch_Click(object? sender, EventArgs e) { ProSearch(); }
private void btnNew_Click(object? sender, EventArgs e) { ProNew(); }
/// <summary>
/// The toolbar path asks for the same confirmation as F8. Permission limits are enforced by hiding
/// and disabling the button, not here.
/// </summary>
private void btnSave_Click(object? sender, EventArgs e) { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProSave(); } }
/// <summary>
/// Delete confirmation uses DeleteConfirm.Show, the same as the F11 path.
/// </summary>
private void btnDelete_Click(object? sender, EventArgs e) { if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProDelete(); } }
private void btnPrint_Click(object? sender, EventArgs e) { if (MessageBox.Show("출력 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ProPrint(); } }
private void btnExcel_Click(object? sender, EventArgs e) { if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { ExportToExcel(); } }
private void btnPrintSetup_Click(object? sender, EventArgs e) { ShowPrinterSetup(); }
private void btnClose_Click(object? sender, EventArgs e) { Close(); }

    /// <summary>
    /// Writes the grid as shown: a title on row 2 merged across the visible columns, headers on row
    /// 4 and data from row 5, in the column order given by GridReportHelper.OrderedVisibleIndexes.
    /// The save dialog opens in an "excel" folder under the application base directory, created on
    /// first use, with a default name built from the group and a yyyyMMdd_HHmmss time stamp.
    /// </summary>
    private void ExportToExcel()
    {
        if (dgvList.Rows.Count == 0)
        { MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
        if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
        using var dlg = new SaveFileDialog
        {
            Filter = "Excel 파일 (*.xlsx)|*.xlsx",
            FileName = $"각종코드_{CurGubun()}_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
            InitialDirectory = folder,
            Title = "엑셀 저장"
        };
        if (dlg.ShowDialog() != DialogResult.OK) return;
        try
        {
            Cursor = Cursors.WaitCursor;
            using var wb = new XLWorkbook();
            var ws = wb.Worksheets.Add("각종코드");
            // The visible column count sets the width of the title merge.
            int totalCols = dgvList.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);
            var title = ws.Cell(2, 1);
            title.Value = "각종코드 [" + CurGubun() + "]";
            title.Style.Font.Bold = true;
            title.Style.Font.FontSize = 16;
            title.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
            // Merging is skipped for one or zero columns, where there is no range to merge.
            if (totalCols > 1)
                ws.Range(2, 1, 2, totalCols).Merge();
            int colIdx = 1;
            foreach (int gridIdx in GridReportHelper.OrderedVisibleIndexes(dgvList))
            {
                // Each returned index is checked again for visibility so that the header and data
                // columns line up with colIdx.
                if (dgvList.Columns[gridIdx].Visible)
                {
                    var cell = ws.Cell(4, colIdx);
                    cell.Value = dgvList.Columns[gridIdx].HeaderText;
                    cell.Style.Font.Bold = true;
                    cell.Style.Fill.BackgroundColor = XLColor.FromArgb(51, 68, 100);
                    cell.Style.Font.FontColor = XLColor.White;
                    cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    cell.Style.Border.BottomBorder = XLBorderStyleValues.Thin;
                    colIdx++;
                }
            }
            for (int r = 0; r < dgvList.Rows.Count; r++)
            {
                colIdx = 1;
                foreach (int gridIdx in GridReportHelper.OrderedVisibleIndexes(dgvList))
                {
                    if (dgvList.Columns[gridIdx].Visible)
                    {
                        var cell = ws.Cell(r + 5, colIdx);
                        // Cells receive the grid's displayed text; an empty cell writes null.
                        cell.Value = dgvList.Rows[r].Cells[gridIdx].Value?.ToString();
                        cell.Style.Border.BottomBorder = XLBorderStyleValues.Hair;
                        // Shades every second data row, at r = 1, 3 and so on, matching the grid's
                        // alternating style.
                        if (r % 2 == 1) cell.Style.Fill.BackgroundColor = XLColor.FromArgb(245, 247, 253);
                        colIdx++;
                    }
                }
            }
            colIdx = 1;
            foreach (int gridIdx in GridReportHelper.OrderedVisibleIndexes(dgvList))
            {
                // Converts grid pixels to Excel width units by dividing by 7.5, capped at 40. For
                // example, the 280-pixel name column gives 37.3, while 400 pixels would give 53.3
                // and be capped to 40.
                ws.Column(colIdx++
                    ).Width = Math.Min(dgvList.Columns[gridIdx].Width / 7.5, 40);
            }
            wb.SaveAs(dlg.FileName);
            lblStatus.Text = "  엑셀 저장: " + dlg.FileName;

            // The saved path is passed to GridReportHelper once the file is written.
            GridReportHelper.NotifySavedAndMaybeOpen(dlg.FileName);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmJACODE.ExportToExcel", ex);
            MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    public void ProPrint()
    {
        if (dgvList.Rows.Count == 0)
        { MessageBox.Show("출력할 데이터가 없습니다.", "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
        // A new document each time means no PrintPage handlers or page state carry over from an
        // earlier print. ApplyPrinter is called before the page setup below, so the paper and
        // margins set here are the final values.
        _printDoc = new PrintDocument();
        AppGlobals.ApplyPrinter(_printDoc, this);
        // Sizes are in hundredths of an inch: 827 × 1169 is an 8.27 × 11.69 inch A4 sheet, and the
        // margins are 0.6 inch left, right and bottom and 0.7 inch top.
        _printDoc.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
        _printDoc.DefaultPageSettings.Margins = new Margins(60, 60, 70, 60);
        // With the origin at the margins, PrintDoc_PrintPage draws from (0,0) and limits itself to
        // MarginBounds.Width and Height.
        _printDoc.OriginAtMargins = true;
        _printRowIndex = 0;
        _printDoc.PrintPage += PrintDoc_PrintPage;
        using var preview = new PrintPreviewDialog { Document = _printDoc, WindowState = FormWindowState.Maximized };
        AppGlobals.HookPreviewPrintButton(preview, _printDoc);
        preview.ShowDialog(this);
        // The handler stays attached for the whole preview, including any print started from
        // inside it, and is detached once the dialog closes.
        _printDoc.PrintPage -= PrintDoc_PrintPage;
    }

    /// <summary>
    /// Each page repeats the title and column header, then draws 22-unit rows from _printRowIndex
    /// until the next row would pass the bottom margin, and then asks for another page. Printable
    /// width on A4 is 827 − 120 = 707, and height is 1169 − 130 = 1039.
    /// </summary>
    private void PrintDoc_PrintPage(object? sender, PrintPageEventArgs e)
    {
        var g = e.Graphics!; g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        float lft = 0, top = 0; int pw = e.MarginBounds.Width, ph = e.MarginBounds.Height;
        double[] frac = { 0.12, 0.40, 0.14, 0.14, 0.10, 0.10 };
        string[] hdrs = { "코드", "코드명", "FMCODE", "거래처", "출력", "중단" };
        // When the helper returns one width per column (six), those widths are used; otherwise
        // each column gets a fixed share of pw. For pw = 707 that gives 85, 283, 99, 99, 71 and
        // 71.
        float[] gw = GridReportHelper.ColWidthsByGridAll(dgvList, pw);
        int[] cw = new int[frac.Length];
        for (int c = 0; c < frac.Length; c++)
            cw[c] = gw.Length == frac.Length ? (int)Math.Round(gw[c]) : (int)Math.Round((double)pw * frac[c]);
        var visCols = new List<int>();
        for (int c = 0; c < frac.Length; c++) visCols.Add(c);
        // With grid-based widths the columns print in the grid's DisplayIndex order, so user
        // column reordering carries over; the fixed fallback keeps the order 0 to 5.
        if (gw.Length == frac.Length)
            visCols.Sort((a, b) => dgvList.Columns[a].DisplayIndex.CompareTo(dgvList.Columns[b].DisplayIndex));
        using var blk = new SolidBrush(Color.Black);
        using var hbr = new SolidBrush(Color.FromArgb(215, 222, 240));
        using var pnl = new Pen(Color.Black, 0.7f);
        using var pnb = new Pen(Color.Black, 1.5f);
        var sfC = new System.Drawing.StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        var sfL = new System.Drawing.StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
        float y = top;
        using (var tf = new Font("굴림", 16f, FontStyle.Bold))
        {
            string t = "각종코드 [" + CurGubun() + "]";
            var ts = g.MeasureString(t, tf);
            // The title is centred using its measured width, and a 10-unit gap separates it from
            // the header row.
            g.DrawString(t, tf, blk, lft + (pw - ts.Width) / 2f, y); y += (int)Math.Round(ts.Height) + 10;
        }
        float x = lft;
        g.FillRectangle(hbr, lft, y, pw, 22);
        foreach (int c in visCols)
        {
            // A column whose rounded width is zero or less is not drawn and takes no horizontal
            // space.
            if (cw[c] <= 0) continue;
            g.DrawRectangle(pnl, x, y, cw[c], 22);
            g.DrawString(hdrs[c], _printHdrFont, blk, new RectangleF(x, y, cw[c], 22), sfC);
            x += cw[c];
        }
        // A heavier 1.5 line marks the top of the header; a matching line closes the last row
        // drawn on the final page.
        g.DrawLine(pnb, lft, y, lft + pw, y);
        y += 22;
        while (_printRowIndex < dgvList.Rows.Count)
        {
            // The check comes before drawing, so a row is never split. The index still points at
            // the row that did not fit, and the next page starts with it.
            if (y + 22 > ph) { e.HasMorePages = true; return; }
            var row = dgvList.Rows[_printRowIndex];
            x = lft;
            foreach (int c in visCols)
            {
                string val = SS(row.Cells[c].Value?.ToString());
                if (cw[c] <= 0) continue;
                g.DrawRectangle(pnl, x, y, cw[c], 22);
                // Name (1) and customer (3) are left-aligned and cut with an ellipsis when too
                // long; the short code and flag columns are centred. Text is inset 3 units on each
                // side of its cell.
                var sf = (c is 1 or 3) ? sfL : sfC;
                g.DrawString(val, _printFont, blk, new RectangleF(x + 3, y, cw[c] - 6, 22), sf);
                x += cw[c];
            }
            y += 22; _printRowIndex++;
        }
        g.DrawLine(pnb, lft, y, lft + pw, y);
        // Resetting here lets the same document be rendered again, such as a real print after the
        // preview, starting from the first row.
        e.HasMorePages = false; _printRowIndex = 0;
    }

    /// <summary>
    /// Opens the printer dialog pre-set to the printer saved for this form, and on OK stores the
    /// chosen name through AppGlobals. Any exception while assigning the saved name is ignored, so
    /// the dialog still opens with its default printer.
    /// </summary>
    public void ShowPrinterSetup()
    {
        using var dlg = new PrintDialog { Document = _printDoc, AllowSomePages = false, AllowSelection = false, UseEXDialog = true };
        string saved = AppGlobals.PrinterFor(this);
        if (!string.IsNullOrEmpty(saved)) { try { dlg.PrinterSettings.PrinterName = saved; } catch { } }
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        AppGlobals.SavePrinterName(dlg.PrinterSettings.PrinterName, this);
        // The confirmation reads the name back through PrinterFor, so it shows what was actually
        // stored.
        MessageBox.Show("프린터가 설정되었습니다." + Environment.NewLine +
                        "선택 프린터 : " + AppGlobals.PrinterFor(this), "프린터",
            MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Turns a database flag into "0" or "1": null and DBNull give "0", an integer gives "0" for 0
    /// and "1" for any other value, and text that is not an integer gives "0". For example, "2"
    /// becomes "1" and "Y" becomes "0".
    /// </summary>
    private static string YesNo(object? v)
        => v == null || v == DBNull.Value ? "0"
           : (int.TryParse(v.ToString()!.Trim(), out int n) ? (n == 0 ? "0" : "1") : "0");
    /// <summary>
    /// Turns combo text into the stored flag: "1", "Y" (case-insensitive) or exactly "True" become
    /// 1; blank and anything else become 0.
    /// </summary>
    private static int PrtVal(string? s)
    {
        string t = (s ?? "").Trim();
        return t == "1" || t.ToUpper() == "Y" || t == "True" ? 1 : 0;
    }
    /// <summary>
    /// Null-safe trim used for every cell and input value; null becomes "".
    /// </summary>
    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>
    /// Bounds are written only in the Normal state, so a maximized window does not replace the
    /// remembered normal size with the screen size. State and every column width are always
    /// written. CreateSubKey creates the key on first use. Failures are logged and otherwise
    /// ignored.
    /// </summary>
    private void SaveAllSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            if (WindowState == FormWindowState.Normal)
            {
                key.SetValue("FORM_LEFT", Left);
                key.SetValue("FORM_TOP", Top);
                key.SetValue("FORM_WIDTH", Width);
                key.SetValue("FORM_HEIGHT", Height);
            }
            key.SetValue("FORM_STATE", WindowState.ToString());
            for (int i = 0; i < dgvList.Columns.Count; i++)
                key.SetValue($"COL_W_{i}", dgvList.Columns[i].Width);
        }
        catch (Exception ex) { ErrorLogger.Log("frmJACODE.SaveAllSettings", ex); }
    }

    /// <summary>
    /// With no saved key, the form keeps its built-in 880 × 640 size. Saved sizes are raised to at
    /// least MinimumSize, 720 × 480. A left or top position that is negative or within 100 pixels
    /// of the primary working area's far edge resets to 100; for example, left 1900 on a 1920-wide
    /// area exceeds 1820 and becomes 100.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int left   = Conversions.ToInteger(key.GetValue("FORM_LEFT",   100));
            int top    = Conversions.ToInteger(key.GetValue("FORM_TOP",    100));
            int width  = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  Width));
            int height = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", Height));
            width  = Math.Max(width,  MinimumSize.Width);
            height = Math.Max(height, MinimumSize.Height);
            Rectangle work = Screen.PrimaryScreen!.WorkingArea;
            if (left < 0 || left > work.Width  - 100) left = 100;
            if (top  < 0 || top  > work.Height - 100) top  = 100;
            SetBounds(left, top, width, height);
            string state = key.GetValue("FORM_STATE", "Normal")?.ToString() ?? "Normal";
            // Only "Maximized" is restored as a state; any other stored value leaves the window
            // Normal.
            if      (state == "Maximized") WindowState = FormWindowState.Maximized;
            for (int i = 0; i < dgvList.Columns.Count; i++)
            {
                object? v = key.GetValue($"COL_W_{i}");
                // Saved widths below 20 are ignored. A non-numeric registry value throws in
                // Conversions.ToInteger, which is logged and skips the remaining restores.
                if (v != null) { int cw = Conversions.ToInteger(v); if (cw >= 20) dgvList.Columns[i].Width = cw; }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmJACODE.RestoreSettings", ex); }
    }

    /// <summary>
    /// Creates each control through its property, which wires its handlers, then lays out the
    /// toolbar, the group panel, the input panel, the grid and the status bar.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        tsMain    = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnNew    = new ToolStripButton();
        btnSave   = new ToolStripButton();
        btnDelete = new ToolStripButton();
        btnPrint  = new ToolStripButton();
        btnExcel  = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose  = new ToolStripButton();
        pnlTop    = new Panel();
        pnlInput  = new Panel();
        dgvList   = new DataGridView();
        stBar     = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        lblGubun    = new Label(); txtGubun   = new TextBox(); cboGubun    = new ComboBox(); lblGubunNm = new Label();
        lblCode     = new Label(); txtCode    = new TextBox(); lblName    = new Label(); txtName    = new TextBox();
        lblFmCode   = new Label(); txtFmCode  = new TextBox();
        lblCust     = new Label(); txtCust    = new TextBox(); lblPrt     = new Label(); cboPrt     = new ComboBox();
        lblStop     = new Label(); cboStop    = new ComboBox();
        SuspendLayout();

        Text = "각종코드";
        Name = "frmJACODE"; Tag = "FRMJACODE"; StartPosition = FormStartPosition.Manual;
        // With no auto-scaling, the pixel positions below are used as written at any DPI.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(720, 480);
        Size = new Size(880, 640);
        BackColor = Color.WhiteSmoke;
        Font = new Font("굴림", 10.0F, FontStyle.Bold);
        KeyPreview = true;
        // Hangul is the default input mode for text entry on this form.
        ImeMode = ImeMode.Hangul;

        tsMain.Renderer    = new DarkRenderer();
        tsMain.BackColor   = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle   = ToolStripGripStyle.Hidden;
        tsMain.Padding     = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);

        ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)",   DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnNew,    "입력(F7)",   DrawIcon_New(),    ToolBarHelper.TbColorNew);
        ToolBarHelper.SetTsBtn(btnSave,   "저장(F8)",   DrawIcon_Save(),   ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)",  DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(btnPrint,  "인쇄(F9)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,  "엑셀(F10)", DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,  "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);

        tsMain.Items.AddRange(new ToolStripItem[]
        { btnSearch, new ToolStripSeparator(), btnNew, btnSave, btnDelete, new ToolStripSeparator(),
          btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

        pnlTop.Dock = DockStyle.Top; pnlTop.Height = 42;
        pnlTop.BackColor = Color.FromArgb(240, 244, 252);
        pnlTop.Padding = new Padding(8, 6, 8, 6);

        lblGubun.AutoSize = false; lblGubun.Location = new Point(8, 10); lblGubun.Size = new Size(70, 22);
        lblGubun.Text = "코드그룹"; lblGubun.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        lblGubun.ForeColor = Color.FromArgb(40, 50, 70);
        txtGubun.Location = new Point(82, 8); txtGubun.Size = new Size(80, 24);
        // Upper-case casing and a 10-character limit apply to the group code typed here.
        txtGubun.CharacterCasing = CharacterCasing.Upper; txtGubun.MaxLength = 10; txtGubun.BackColor = Color.White;

        cboGubun.Location = new Point(170, 8); cboGubun.Size = new Size(220, 24);
        // DropDownList permits only listed items, which is why choosing an item is the only way
        // this combo triggers a search.
        cboGubun.DropDownStyle = ComboBoxStyle.DropDownList; cboGubun.FlatStyle = FlatStyle.Standard;
        cboGubun.DropDownWidth = 280;

        lblGubunNm.AutoSize = false; lblGubunNm.Location = new Point(400, 10); lblGubunNm.Size = new Size(300, 22);
        lblGubunNm.Text = ""; lblGubunNm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblGubunNm.ForeColor = Color.FromArgb(51, 68, 100);

        pnlTop.Controls.AddRange(new Control[] { lblGubun, txtGubun, cboGubun, lblGubunNm });

        pnlInput.Dock = DockStyle.Top; pnlInput.Height = 74;
        pnlInput.BackColor = Color.FromArgb(246, 248, 252);
        pnlInput.Padding = new Padding(8, 6, 8, 6);

        lblCode.AutoSize = false; lblCode.Location = new Point(8, 10); lblCode.Size = new Size(60, 22);
        lblCode.Text = "코드"; lblCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        txtCode.Location = new Point(72, 8); txtCode.Size = new Size(90, 24);
        txtCode.MaxLength = 10; txtCode.BackColor = Color.White;

        lblName.AutoSize = false; lblName.Location = new Point(172, 10); lblName.Size = new Size(50, 22);
        lblName.Text = "코드명"; lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        txtName.Location = new Point(226, 8); txtName.Size = new Size(260, 24);
        txtName.MaxLength = 50; txtName.BackColor = Color.White;

        lblFmCode.AutoSize = false; lblFmCode.Location = new Point(496, 10); lblFmCode.Size = new Size(70, 22);
        lblFmCode.Text = "FMCODE"; lblFmCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        txtFmCode.Location = new Point(570, 8); txtFmCode.Size = new Size(110, 24);
        txtFmCode.MaxLength = 20; txtFmCode.BackColor = Color.White;

        lblCust.AutoSize = false; lblCust.Location = new Point(8, 42); lblCust.Size = new Size(60, 22);
        lblCust.Text = "거래처"; lblCust.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        txtCust.Location = new Point(72, 40); txtCust.Size = new Size(90, 24);
        txtCust.MaxLength = 10; txtCust.BackColor = Color.White;

        lblPrt.AutoSize = false; lblPrt.Location = new Point(172, 42); lblPrt.Size = new Size(50, 22);
        lblPrt.Text = "출력"; lblPrt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        cboPrt.Location = new Point(226, 40); cboPrt.Size = new Size(70, 24);
        // The two items "0" and "1" are exactly what ProNew, FillInputFromRow and YesNo produce.
        cboPrt.DropDownStyle = ComboBoxStyle.DropDownList; cboPrt.Items.AddRange(new object[] { "0", "1" });

        lblStop.AutoSize = false; lblStop.Location = new Point(310, 42); lblStop.Size = new Size(50, 22);
        lblStop.Text = "중단"; lblStop.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        cboStop.Location = new Point(364, 40); cboStop.Size = new Size(70, 24);
        cboStop.DropDownStyle = ComboBoxStyle.DropDownList; cboStop.Items.AddRange(new object[] { "0", "1" });

        pnlInput.Controls.AddRange(new Control[]
        {
            lblCode, txtCode, lblName, txtName, lblFmCode, txtFmCode,
            lblCust,  txtCust,  lblPrt,  cboPrt,  lblStop, cboStop
        });

        dgvList.Dock = DockStyle.Fill;
        dgvList.AllowUserToAddRows = false; dgvList.AllowUserToDeleteRows = false;
        dgvList.ReadOnly = true; dgvList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvList.MultiSelect = false; dgvList.RowHeadersVisible = false;
        dgvList.BorderStyle = BorderStyle.None; dgvList.BackgroundColor = Color.White;
        dgvList.GridColor = Color.LightGray; dgvList.EnableHeadersVisualStyles = false;
        dgvList.ColumnHeadersHeight = 26; dgvList.RowTemplate.Height = 28;
        dgvList.AllowUserToResizeColumns = true;
        dgvList.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(80, 100, 140);
        dgvList.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgvList.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
        dgvList.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvList.DefaultCellStyle.BackColor = Color.White;
        dgvList.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgvList.DefaultCellStyle.SelectionForeColor = Color.Black; dgvList.DefaultCellStyle.ForeColor = Color.Black;
        dgvList.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        // This order fixes the cell indexes 0 to 5 used by ProSearch, FillInputFromRow, the print
        // column table and the excel export; the widths are defaults that RestoreSettings may
        // overwrite.
        var defs = new[]
        {
            ("코드", DataGridViewContentAlignment.MiddleCenter,  80),
            ("코드명", DataGridViewContentAlignment.MiddleLeft,   280),
            ("FMCODE", DataGridViewContentAlignment.MiddleCenter, 110),
            ("거래처", DataGridViewContentAlignment.MiddleCenter,  90),
            ("출력", DataGridViewContentAlignment.MiddleCenter,   60),
            ("중단", DataGridViewContentAlignment.MiddleCenter,   60)
        };
        // Without auto-sizing, the widths from defs and the registry stay as set.
        dgvList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        foreach (var (h, a, w) in defs)
        {
            dgvList.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = h, ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic,
                Width = w, MinimumWidth = 30,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, Padding = new Padding(4, 0, 4, 0) }
            });
        }

        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        stBar.Dock = DockStyle.Bottom;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10.0F, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls are laid out from the last added to the first, so tsMain ends up
        // topmost, then pnlTop and pnlInput below it, stBar at the bottom, and the grid filling
        // the rest.
        Controls.Add(dgvList);                // Fill
        Controls.Add(pnlInput);               // Top
        Controls.Add(pnlTop);                 // Top
        Controls.Add(tsMain);                 // Top
        Controls.Add(stBar);                  // Bottom
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Each icon is a 16 × 16 transparent bitmap drawn with white strokes for the dark toolbar and
    /// handed to ToolBarHelper.SetTsBtn, which receives the only reference.
    /// </summary>
    private Image DrawIcon_Search()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 2f);
        g.DrawEllipse(pen, 1, 1, 9, 9); g.DrawLine(pen, 9, 9, 14, 14);
        return bmp;
    }

    private Image DrawIcon_New()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 2f);
        g.DrawLine(pen, 8, 2, 8, 14); g.DrawLine(pen, 2, 8, 14, 8);
        return bmp;
    }

    private Image DrawIcon_Save()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
        using var white = new SolidBrush(Color.White);
        using var navy  = new SolidBrush(Color.FromArgb(51, 68, 100));
        g.FillRectangle(white, 2, 2, 12, 12);
        g.FillRectangle(navy, 4, 2, 6, 5); g.FillRectangle(navy, 3, 9, 10, 5);
        return bmp;
    }

    private Image DrawIcon_Delete()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 2f);
        g.DrawLine(pen, 3, 3, 13, 13); g.DrawLine(pen, 13, 3, 3, 13);
        return bmp;
    }

    /// <summary>
    /// This icon is used for both the print and the printer-setup buttons.
    /// </summary>
    private Image DrawIcon_Print()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 1.5f);
        g.DrawRectangle(pen, 2, 5, 12, 7); g.DrawRectangle(pen, 4, 2, 8, 4); g.DrawRectangle(pen, 4, 10, 8, 4);
        return bmp;
    }

    private Image DrawIcon_Excel()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
        using var b = new SolidBrush(Color.FromArgb(33, 115, 70));
        g.FillRectangle(b, 1, 1, 14, 14);
        using var pen = new Pen(Color.White, 1.5f);
        g.DrawLine(pen, 4, 4, 12, 12); g.DrawLine(pen, 12, 4, 4, 12);
        return bmp;
    }

    private Image DrawIcon_Close()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
        // The close icon alone uses a red stroke, setting it apart from the action buttons.
        using var pen = new Pen(Color.FromArgb(255, 120, 120), 2f);
        g.DrawLine(pen, 3, 3, 13, 13); g.DrawLine(pen, 13, 3, 3, 13);
        return bmp;
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // base.Dispose runs in finally, so the form is disposed even if disposing components
        // throws.
        try
        {
            if (disposing && components != null) components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    #region Controls

    /// <summary>
    /// Each control property locks on the form instance for get and set; tsMain, cboPrt and cboStop
    /// have no handlers to move.
    /// </summary>
    private ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
    }

    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // Handlers move with the control: the old one is detached and the new one attached, so
            // reassigning a button never leaves two buttons bound to one action.
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton btnNew
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnNew;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnNew != null) _btnNew.Click -= btnNew_Click;
            _btnNew = value;
            if (_btnNew != null) _btnNew.Click += btnNew_Click;
        }
    }

    private ToolStripButton btnSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSave;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSave != null) _btnSave.Click -= btnSave_Click;
            _btnSave = value;
            if (_btnSave != null) _btnSave.Click += btnSave_Click;
        }
    }

    private ToolStripButton btnDelete
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnDelete;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click;
            _btnDelete = value;
            if (_btnDelete != null) _btnDelete.Click += btnDelete_Click;
        }
    }

    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private DataGridView dgvList
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _dgvList;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // The grid wires three handlers: click, selection change and column width change,
            // which saves the width.
            if (_dgvList != null)
            {
                _dgvList.CellClick -= dgvList_CellClick;
                _dgvList.SelectionChanged -= dgvList_SelectionChanged;
                _dgvList.ColumnWidthChanged -= dgvList_ColumnWidthChanged;
            }
            _dgvList = value;
            if (_dgvList != null)
            {
                _dgvList.CellClick += dgvList_CellClick;
                _dgvList.SelectionChanged += dgvList_SelectionChanged;
                _dgvList.ColumnWidthChanged += dgvList_ColumnWidthChanged;
            }
        }
    }

    private TextBox txtGubun
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtGubun;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtGubun != null) _txtGubun.KeyDown -= txtGubun_KeyDown;
            _txtGubun = value;
            if (_txtGubun != null) _txtGubun.KeyDown += txtGubun_KeyDown;
        }
    }

    private ComboBox cboGubun
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _cboGubun;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboGubun != null) _cboGubun.SelectedIndexChanged -= cboGubun_SelectedIndexChanged;
            _cboGubun = value;
            if (_cboGubun != null) _cboGubun.SelectedIndexChanged += cboGubun_SelectedIndexChanged;
        }
    }

    private TextBox txtCode
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCode;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCode != null) _txtCode.KeyDown -= txtCode_KeyDown;
            _txtCode = value;
            if (_txtCode != null) _txtCode.KeyDown += txtCode_KeyDown;
        }
    }

    private TextBox txtName
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtName;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtName != null) _txtName.KeyDown -= txtName_KeyDown;
            _txtName = value;
            if (_txtName != null) _txtName.KeyDown += txtName_KeyDown;
        }
    }

    private TextBox txtFmCode
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtFmCode;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtFmCode != null) _txtFmCode.KeyDown -= txtFmCode_KeyDown;
            _txtFmCode = value;
            if (_txtFmCode != null) _txtFmCode.KeyDown += txtFmCode_KeyDown;
        }
    }

    private TextBox txtCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCust;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCust != null) _txtCust.KeyDown -= txtCust_KeyDown;
            _txtCust = value;
            if (_txtCust != null) _txtCust.KeyDown += txtCust_KeyDown;
        }
    }

    private ComboBox cboPrt
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _cboPrt;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _cboPrt = value;
    }

    private ComboBox cboStop
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _cboStop;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _cboStop = value;
    }

    #endregion

    #region Row model

    /// <summary>
    /// Dapper fills these by column name from the ProSearch query. The flag columns are object so
    /// that YesNo can accept null, DBNull, numbers or text without assuming the column type.
    /// </summary>
    private class Wj010Row
    {
        public string? gubun_010 { get; set; }
        public string? code_010 { get; set; }
        public string? name_010 { get; set; }
        public string? fmcode_010 { get; set; }
        public string? cust_010 { get; set; }
        public object? prt_010 { get; set; }
        public object? stop_010 { get; set; }
    }

    /// <summary>
    /// Holds one WJ009 group row for the group combo, filled by name from the code_009 and name_009
    /// columns.
    /// </summary>
    private class Wj009Row
    {
        public string? code_009 { get; set; }
        public string? name_009 { get; set; }
    }

    #endregion
}
