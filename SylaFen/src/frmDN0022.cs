/*
 * Maintains mid-level category rows in WJ022 under a top-level category from WJ021, both limited
 * to the current business unit. On Load, toolbar buttons are shown or hidden from the MENU021
 * permission string, and the saved window bounds and column widths are read back from the
 * registry. On Shown, fonts are applied and the left grid is filled. Selecting a left row stores
 * its code in _curDaeCd and reloads the right grid, whose selection fills the code and name boxes.
 * Save and delete act on _curDaeCd plus those boxes, then reload the right grid. Function keys
 * mirror the toolbar buttons and honour their permission state.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;

namespace SylaFen;

// 통합코드 - 중분류 입력 화면

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmDN0022 : Form
{
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER that holds this form's bounds, window state and
    /// per-column grid widths; SaveAllSettings writes it and RestoreSettings reads it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0022";
    /// <summary>
    /// Stays false until the Shown handler runs, so Resize and ColumnWidthChanged events raised
    /// while controls are built and settings are restored don't write a half-built layout back to
    /// the registry.
    /// </summary>
    private bool _formShown = false;
    /// <summary>
    /// Trimmed code of the top-level row selected in the left grid; every WJ022 query, insert,
    /// update and delete is scoped by it, and while it is empty save and delete refuse to run.
    /// </summary>
    private string _curDaeCd = "";

    private System.ComponentModel.IContainer? components = null;
    private ToolStrip tsMain = null!;
    private ToolStripButton btnSearch = null!;
    private ToolStripButton btnNew = null!;
    private ToolStripButton btnSave = null!;
    private ToolStripButton btnDelete = null!;
    private ToolStripButton btnClose = null!;
    private Panel pnlInput = null!;
    private Panel pnlLeft = null!;
    private DataGridView dgvLeft = null!;
    private DataGridView dgvRight = null!;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;
    private TextBox txtDaeDisp = null!;
    private TextBox txtMidCd = null!;
    private TextBox txtMidNm = null!;

    /// <summary>
    /// InitializeComponent has no statements, so InitializeComponent_Impl is the step that creates
    /// and lays out every control.
    /// </summary>
    public frmDN0022()
    {
        //This call is required by the designer.
        InitializeComponent();

        //Add any initialization after the InitializeComponent() call.
        InitializeComponent_Impl();

        // Form handlers are attached once the controls exist: Load restores permissions and layout
        // before the first paint, and Shown loads data after it.
        Load += frmDN0022_Load;
        Shown += frmDN0022_Shown;
        FormClosed += frmDN0022_FormClosed;
        Resize += frmDN0022_Resize;
    }

    #region Form 이벤트

    private void frmDN0022_Load(object sender, EventArgs e)
    {
        ApplyMenuPermission();
        RestoreSettings();
    }

    private void frmDN0022_Shown(object sender, EventArgs e)
    {
        // The flag is raised only after ApplyFont, so any width or layout change caused by
        // swapping fonts is not taken as a user change to persist.
        ApplyFont();
        _formShown = true;

        // Selecting row 0 and setting CurrentCell raises dgvLeft_SelectionChanged, and that
        // handler is what records _curDaeCd and fills the right grid.
        ProSearchLeft();
        if (dgvLeft.Rows.Count > 0)
        {
            dgvLeft.ClearSelection();
            dgvLeft.Rows[0].Selected = true;
            dgvLeft.CurrentCell = dgvLeft.Rows[0].Cells[0];
        }
    }

    private void frmDN0022_FormClosed(object sender, FormClosedEventArgs e)
    {
        // The layout is saved before the MDI parent, if it is a frmMain, is asked to drop the tab
        // keyed by the same id the form stores in its Tag.
        SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0022");
    }

    private void frmDN0022_Resize(object sender, EventArgs e)
    {
        if (!_formShown) return;
        // A minimized window is not saved; otherwise FORM_STATE would record Minimized, although
        // RestoreSettings would still map it back to Normal.
        if (WindowState == FormWindowState.Minimized) return;
        SaveAllSettings();
    }

    /// <summary>
    /// Each function key acts only when its toolbar button is visible and enabled; otherwise the
    /// break passes the key to the base handler. Returning true marks the key handled even when the
    /// user answers No. Escape has no permission check.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                if (!btnSearch.Visible || !btnSearch.Enabled) break;
                ProSearchLeft();
                return true;
            case Keys.F7:
                if (!btnNew.Visible || !btnNew.Enabled) break;
                ProNew();
                return true;
            case Keys.F8:
                if (!btnSave.Visible || !btnSave.Enabled) break;
                if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProSave();
                return true;
            case Keys.F11:
                if (!btnDelete.Visible || !btnDelete.Enabled) break;
                if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProDelete();
                return true;
            case Keys.Escape:
                if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 권한 체크 ──
    private void ApplyMenuPermission()
    {
        // All four buttons start hidden and disabled, so none is usable while the permission query
        // runs.
        HidePermBtn(btnSearch);
        HidePermBtn(btnNew);
        HidePermBtn(btnSave);
        HidePermBtn(btnDelete);
        try
        {
            using var db = DbHelper.GetMainConnection();
            // Permission is looked up by business unit, permission employee code and program id;
            // QueryFirstOrDefault yields null when no row matches.
            string? useKey = db.QueryFirstOrDefault<string>(
                "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0022" });
            // A missing row or an empty key grants all four buttons.
            if (string.IsNullOrEmpty(useKey))
            {
                ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                ShowPermBtn(btnSave, true);   ShowPermBtn(btnDelete, true);
                return;
            }
            // Character positions 1 to 4 map to search, new, save and delete. For example "1101"
            // shows search and new, hides save, and shows delete.
            ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
            ShowPermBtn(btnNew,    GetPermBit(useKey, 2));
            ShowPermBtn(btnSave,   GetPermBit(useKey, 3));
            ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
        }
        catch (Exception ex)
        {
            // If the lookup throws, all four buttons stay hidden, leaving only Close and Escape
            // usable.
            ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
            ShowPermBtn(btnSave, false);   ShowPermBtn(btnDelete, false);
            ErrorLogger.Log("frmDN0022.ApplyMenuPermission", ex);
        }
    }
    private static void HidePermBtn(ToolStripButton btn) { btn.Visible = false; btn.Enabled = false; }
    private static void ShowPermBtn(ToolStripButton btn, bool hasPermission) { btn.Visible = hasPermission; btn.Enabled = hasPermission; }
    /// <summary>
    /// Position is 1-based, and a key shorter than pos counts as denied. Any character other than
    /// '0' grants, so "1X" allows positions 1 and 2 and denies 3 and 4.
    /// </summary>
    private static bool GetPermBit(string useKey, int pos) { if (useKey.Length < pos) return false; return useKey[pos - 1] != '0'; }

    #endregion

    #region 조회/입력/저장/삭제 로직

    // ── 대분류 그리드에 WJ021 전체 행 로드 ──
    public void ProSearchLeft()
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            // Rows are cleared before the query; if this raises SelectionChanged, the handler
            // finds no selected row and returns early.
            dgvLeft.Rows.Clear();

                using var db = DbHelper.GetMainConnection();
            // Ordering by code makes row 0 the lowest code, and that row is auto-selected below.
            var rows = db.Query<Wj021Row>(
                "SELECT code_021, name_021 FROM WJ021 WHERE saup_021 = @saup ORDER BY code_021",
                new { saup = AppGlobals.SaupCd });

            int cnt = 0;
            foreach (var r in rows)
            {
                cnt++;
                // The trimmed code goes into both the first cell and the row Tag; the selection
                // handlers read the Tag, not the cell text.
                int idx = dgvLeft.Rows.Add(r.code_021?.Trim(), r.name_021?.Trim());
                dgvLeft.Rows[idx].Tag = r.code_021?.Trim();
            }
            // The count is formatted with thousands separators, so 1234 rows shows "DataCount :
            // 1,234". ProSearchRight later replaces this text with the right-grid count.
            lblStatus.Text = $"DataCount : {cnt:#,##0}";

            if (dgvLeft.Rows.Count > 0)
            {
                // Selecting row 0 raises SelectionChanged, which sets _curDaeCd and runs
                // ProSearchRight.
                dgvLeft.ClearSelection();
                dgvLeft.Rows[0].Selected = true;
                dgvLeft.CurrentCell = dgvLeft.Rows[0].Cells[0];
            }
            else
            {
                // With no top-level rows, the right grid and the input boxes are emptied.
                dgvRight.Rows.Clear();
                ProNew();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0022.ProSearchLeft", ex);
            MessageBox.Show("대분류 조회 오류: " + ex.Message, "중분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ── 선택된 대분류의 중분류 목록 로드 ──
    public void ProSearchRight()
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            // The right grid is emptied even when no category is selected; the early return below
            // still passes through finally, so the cursor is restored.
            dgvRight.Rows.Clear();

            if (string.IsNullOrWhiteSpace(_curDaeCd)) return;

            using var db = DbHelper.GetMainConnection();
            // sort_022 holds the parent top-level code, so only children of _curDaeCd are listed,
            // in code order.
            var rows = db.Query<Wj022Row>(
                "SELECT code_022, name_022 FROM WJ022 WHERE saup_022 = @saup AND sort_022 = @da ORDER BY code_022",
                new { saup = AppGlobals.SaupCd, da = _curDaeCd });

            int cnt = 0;
            foreach (var r in rows)
            {
                cnt++;
                int idx = dgvRight.Rows.Add(r.code_022?.Trim(), r.name_022?.Trim());
                dgvRight.Rows[idx].Tag = r.code_022?.Trim();
            }
            // The status bar now shows the right-grid count, overwriting the count written by
            // ProSearchLeft.
            lblStatus.Text = $"DataCount : {cnt:#,##0}";

                // The first child row is selected and loaded into the inputs directly; when there
                // are no children, ProNew empties the inputs instead.
                if (dgvRight.Rows.Count > 0)
            {
                dgvRight.ClearSelection();
                dgvRight.Rows[0].Selected = true;
                dgvRight.CurrentCell = dgvRight.Rows[0].Cells[0];
                LoadRightRowToInput(dgvRight.Rows[0].Tag?.ToString());
            }
            else
            {
                ProNew();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0022.ProSearchRight", ex);
            MessageBox.Show("중분류 조회 오류: " + ex.Message, "중분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ── 중분류 행을 입력폼에 로드 ──
    private void LoadRightRowToInput(string? code)
    {
        // A blank code leaves the input boxes as they are.
        if (string.IsNullOrWhiteSpace(code)) return;
        try
        {
            using var db = DbHelper.GetMainConnection();
            // The row is re-read from WJ022 by its full three-part key rather than copied from the
            // grid cells. If it no longer exists, r is null and the inputs keep their previous
            // contents.
            var r = db.QueryFirstOrDefault<Wj022Row>(
                "SELECT code_022, name_022 FROM WJ022 WHERE saup_022 = @saup AND sort_022 = @da AND code_022 = @code",
                new { saup = AppGlobals.SaupCd, da = _curDaeCd, code = code.Trim() });

            if (r != null)
            {
                txtMidCd.Text = r.code_022?.Trim() ?? "";
                txtMidNm.Text = r.name_022?.Trim() ?? "";
                // The code box stays editable; if the user types a different code and saves,
                // ProSave finds no match and inserts a new row rather than renaming this one.
                txtMidCd.ReadOnly = false;
                txtMidCd.BackColor = Color.White;
            }
        }
        catch (Exception ex)
        {
            // Failures here are only logged; no message box is shown.
            ErrorLogger.Log("frmDN0022.LoadRightRowToInput", ex);
        }
    }

    // ── 신규 입력 초기화 ──
    public void ProNew()
    {
        // Only the input boxes are reset; the grid selection and _curDaeCd are unchanged.
        txtMidCd.Text = "";
        txtMidNm.Text = "";
        txtMidCd.ReadOnly = false;
        txtMidCd.BackColor = Color.White;
        txtMidCd.Focus();
    }

    // ── 저장 (INSERT/UPDATE) ──
    public void ProSave()
    {
        // The values are taken once at the start. The code is upper-cased, so "a1" is checked and
        // stored as "A1".
        string daeCd = _curDaeCd;
        string code  = txtMidCd.Text.Trim().ToUpper();
        string name  = txtMidNm.Text.Trim();

        // Checks run in order: category, then code, then name; the first one that fails shows its
        // warning and focuses the matching box where there is one.
        if (string.IsNullOrWhiteSpace(daeCd))
        {
            MessageBox.Show("대분류를 먼저 선택하세요.", "중분류", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        if (string.IsNullOrWhiteSpace(code))
        {
            MessageBox.Show("중분류 코드가 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtMidCd.Focus(); return;
        }
        if (string.IsNullOrWhiteSpace(name))
        {
            MessageBox.Show("중분류명이 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtMidNm.Focus(); return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            using var db = DbHelper.GetMainConnection();

            // 존재 여부 확인
            int cnt = db.QueryFirstOrDefault<int>(
                "SELECT COUNT(1) FROM WJ022 WHERE saup_022 = @saup AND sort_022 = @da AND code_022 = @code",
                new { saup = AppGlobals.SaupCd, da = daeCd, code = code });

            if (cnt == 0)
            {
                // The three sys timestamp columns get the same current server time, formatted with
                // CONVERT style 20 as "yyyy-mm-dd hh:mi:ss" text.
                db.Execute(
                    "INSERT INTO WJ022 (saup_022, sort_022, code_022, name_022, sys_user, sys_insert, sys_update, sys_delete) " +
                    "VALUES (@saup, @sort_022, @code_022, @name_022, @sys_user, CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))",
                    new { sort_022 = daeCd, code_022 = code, name_022 = name, sys_user = AppGlobals.EmpCd, saup = AppGlobals.SaupCd });
            }
            else
            {
                // Only the name and audit columns are set; the three key columns appear only in
                // the WHERE clause, so a row's code cannot change through this path.
                db.Execute(
                    "UPDATE WJ022 SET " +
                    " name_022   = @name_022, " +
                    " sys_delete = @sys_user, " +
                    " sys_update = CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) " +
                    "WHERE saup_022 = @saup AND sort_022 = @sort_022 AND code_022 = @code_022",
                    new { sort_022 = daeCd, code_022 = code, name_022 = name, sys_user = AppGlobals.EmpCd, saup = AppGlobals.SaupCd });
            }

            // The order matters: ProSearchRight loads the first child into the inputs, and ProNew
            // then empties them for the next entry. Swapped, the inputs would be left showing row
            // 0.
            ProSearchRight();
            ProNew();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0022.ProSave", ex);
            MessageBox.Show("저장이 되지 않았습니다. 확인바랍니다." + Environment.NewLine + ex.Message,
                "중분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ── 삭제 ──
    public void ProDelete()
    {
        string daeCd = _curDaeCd;
        // The code is trimmed but not upper-cased here; the delete must match code_022 exactly as
        // stored.
        string code  = txtMidCd.Text.Trim();

        if (string.IsNullOrWhiteSpace(daeCd))
        {
            MessageBox.Show("대분류를 먼저 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        if (string.IsNullOrWhiteSpace(code))
        {
            MessageBox.Show("삭제할 자료가 없습니다. 확인바랍니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            dgvRight.Focus(); return;
        }

        try
        {
            using var db = DbHelper.GetMainConnection();
            // Execute returns the number of affected rows; 0 means no row matched the parent and
            // code.
            int n = db.Execute(
                "DELETE FROM WJ022 WHERE saup_022 = @saup AND sort_022 = @da AND code_022 = @code",
                new { saup = AppGlobals.SaupCd, da = daeCd, code = code });

            if (n >= 1)
            {
                MessageBox.Show("코드 " + code + " 를 삭제하였습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The inputs are cleared first, then ProSearchRight reloads the grid and puts the
                // first remaining child into the inputs, or calls ProNew again if none remain.
                ProNew();
                ProSearchRight();
            }
            else
            {
                MessageBox.Show("삭제가 되지 않았습니다. 확인바랍니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0022.ProDelete", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, "중분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    #endregion

    #region 이벤트 핸들러

    // 좌측 대분류 선택 변경 → 우측 중분류 로드
    private void dgvLeft_SelectionChanged(object? sender, EventArgs e)
    {
        // MultiSelect is off, so SelectedRows holds at most one row.
        if (dgvLeft.SelectedRows.Count == 0) return;
        var row = dgvLeft.SelectedRows[0];
        string? code = row.Tag?.ToString();
        // The name from column 1 is used only for display; code "01" and name "X" show as "01
        // [X]".
        string? name = row.Cells[1].Value?.ToString();

        // A row with a blank Tag leaves the previous category and right grid as they were.
        if (!string.IsNullOrWhiteSpace(code))
        {
            _curDaeCd = code;
            txtDaeDisp.Text = code + "  [" + name + "]";
            ProSearchRight();
        }
    }

    // 우측 중분류 선택 변경 → 입력폼 동기화
    private void dgvRight_SelectionChanged(object? sender, EventArgs e)
    {
        if (dgvRight.SelectedRows.Count == 0) return;
        // The code comes from the row Tag, and LoadRightRowToInput re-reads that row from the
        // database.
        string? code = dgvRight.SelectedRows[0].Tag?.ToString();
        if (!string.IsNullOrWhiteSpace(code))
            LoadRightRowToInput(code);
    }

    private void dgvLeft_ColumnWidthChanged(object? sender, DataGridViewColumnEventArgs e)
    {
        // Once the form is shown, every column resize rewrites all saved widths for both grids.
        if (!_formShown) return;
        SaveAllSettings();
    }
    private void dgvRight_ColumnWidthChanged(object? sender, DataGridViewColumnEventArgs e)
    {
        if (!_formShown) return;
        SaveAllSettings();
    }

    private void txtMidCd_GotFocus(object? sender, EventArgs e)
    {
        // Selecting the whole text on focus lets typing replace the existing code.
        txtMidCd.SelectAll();
        lblStatus.Text = "항목코드를 입력합니다.영숫자(2)  >> 쓰트로 이동시는 End를 치세요.";
    }
    private void txtMidCd_LostFocus(object? sender, EventArgs e)
    {
        // Upper-cases whatever the box holds when focus leaves, including pasted or
        // programmatically set text.
        if (!string.IsNullOrEmpty(txtMidCd.Text))
            txtMidCd.Text = txtMidCd.Text.ToUpper();
    }
    private void txtMidCd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter or Tab moves on to the name box; SuppressKeyPress stops the key from also reaching
        // the text box. End jumps to the right grid.
        if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
        {
            txtMidNm.Focus();
            e.Handled = true; e.SuppressKeyPress = true;
        }
        else if (e.KeyCode == Keys.End)
            dgvRight.Focus();
    }
    private void txtMidNm_GotFocus(object? sender, EventArgs e)
    {
        txtMidNm.SelectAll();
    }
    private void txtMidNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter is always swallowed, but the save prompt appears only when the save button is
        // permitted, matching the F8 rule.
        if (e.KeyCode == Keys.Enter)
        {
            e.Handled = true; e.SuppressKeyPress = true;
            if (btnSave.Visible && btnSave.Enabled)
                if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProSave();
        }
        else if (e.KeyCode == Keys.End)
            dgvRight.Focus();
    }
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearchLeft();
    private void btnNew_Click(object? sender, EventArgs e) => ProNew();
    /// <summary>
    /// The toolbar buttons ask the same confirmations as F8, F11 and Escape in ProcessCmdKey; the
    /// search and new buttons run without a prompt.
    /// </summary>
    private void btnSave_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show("저장 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSave();
    }
    private void btnDelete_Click(object? sender, EventArgs e)
    {
        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProDelete();
    }
    private void btnClose_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            Close();
    }
    #endregion

    #region UI 초기화 / 폰트 / 레지스트리

    public void ApplyFont()
    {
        // Face, size and bold flag come from AppFontManager. The toolbar and column headers are
        // always bold; grid cells follow the bold flag.
        string fn = AppFontManager.FontName;
        float  fs = AppFontManager.FontSize;
        FontStyle fb = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
        // 툴바: 항상 굵게 (메인 메뉴 기준)
        foreach (ToolStripItem item in tsMain.Items) item.Font = new Font(fn, fs, FontStyle.Bold);
        // 그리드: 최상위 설정 따름
        foreach (var g in new DataGridView[] { dgvLeft, dgvRight })
        {
            g.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
            g.DefaultCellStyle.Font              = new Font(fn, fs, fb);
            g.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs, fb);
            g.Font = new Font(fn, fs, fb);
            // The template height affects only rows added later, so existing rows are reset to 24
            // one by one.
            g.RowTemplate.Height = 24;
            foreach (DataGridViewRow row in g.Rows) row.Height = 24;
        }
    }

    private void SaveAllSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if it does not exist; the using statement
            // closes it.
            using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT)!;
            // Bounds are written only in the Normal state, so a maximized size never replaces the
            // stored normal bounds.
            if (WindowState == FormWindowState.Normal)
            {
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            rk.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);
            // Widths are keyed by column position, for example LCOL_W_0 and LCOL_W_1 for the two
            // left columns.
            for (int i = 0; i < dgvLeft.Columns.Count; i++)
                rk.SetValue($"LCOL_W_{i}", dgvLeft.Columns[i].Width, RegistryValueKind.DWord);
            for (int i = 0; i < dgvRight.Columns.Count; i++)
                rk.SetValue($"RCOL_W_{i}", dgvRight.Columns[i].Width, RegistryValueKind.DWord);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0022.SaveAllSettings", ex); }
    }

    private void RestoreSettings()
    {
        try
        {
            // OpenSubKey returns null when nothing has been saved yet; the form then keeps its
            // built-in 1300x800 size.
            using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null) return;
            int w = RegGetInt(rk, "FORM_WIDTH",  800);
            int h = RegGetInt(rk, "FORM_HEIGHT", 550);
            int l = RegGetInt(rk, "FORM_LEFT",   100);
            int t = RegGetInt(rk, "FORM_TOP",    100);
            // Stored sizes are raised to MinimumSize, so a stored width of 600 becomes 800.
            w = Math.Max(w, this.MinimumSize.Width);
            h = Math.Max(h, this.MinimumSize.Height);
            var sa = Screen.PrimaryScreen!.WorkingArea;
            // A position off the working area is reset to 100. With a 1920-wide working area, a
            // stored left of 1800 exceeds 1720 and becomes 100, so at least 200 pixels stay on
            // screen.
            if (l < 0 || l > sa.Width  - 200) l = 100;
            if (t < 0 || t > sa.Height - 200) t = 100;
            SetBounds(l, t, w, h);
            int st = RegGetInt(rk, "FORM_STATE", 0);
            // Only Maximized is restored; any other stored state, Minimized included, opens the
            // form Normal.
            WindowState = (st == (int)FormWindowState.Maximized)
                ? FormWindowState.Maximized : FormWindowState.Normal;
            // The presence of the column-0 value means widths were saved. Auto-sizing is switched
            // off so Fill mode won't override them, and stored widths of 10 or less are ignored.
            if (rk.GetValue("LCOL_W_0") != null)
            {
                dgvLeft.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < dgvLeft.Columns.Count; i++)
                {
                    int sw = RegGetInt(rk, $"LCOL_W_{i}", 0);
                    if (sw > 10) dgvLeft.Columns[i].Width = sw;
                }
            }
            if (rk.GetValue("RCOL_W_0") != null)
            {
                dgvRight.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < dgvRight.Columns.Count; i++)
                {
                    int sw = RegGetInt(rk, $"RCOL_W_{i}", 0);
                    if (sw > 10) dgvRight.Columns[i].Width = sw;
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0022.RestoreSettings", ex); }
    }

    private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
    {
        // The value is parsed through ToString, so both a DWord and a numeric string such as "850"
        // work; a missing or unparsable value gives defaultVal.
        object? v = rk.GetValue(name);
        if (v == null) return defaultVal;
        return int.TryParse(v.ToString(), out int n) ? n : defaultVal;
    }

    /// <summary>
    /// Selects the first right-grid row whose Tag equals code, with null treated as empty, and
    /// makes it current; if no row matches, the selection is unchanged.
    /// </summary>
    private void SelectRightGridRow(string code)
    {
        foreach (DataGridViewRow row in dgvRight.Rows)
        {
            if ((row.Tag?.ToString() ?? "") == (code ?? ""))
            {
                dgvRight.ClearSelection();
                row.Selected = true;
                dgvRight.CurrentCell = row.Cells[0];
                break;
            }
        }
    }

    private void InitializeComponent_Impl()
    {
        // ── 컨트롤 생성 ──
        tsMain     = new ToolStrip();
        btnSearch  = new ToolStripButton();
        btnNew     = new ToolStripButton();
        btnSave    = new ToolStripButton();
        btnDelete  = new ToolStripButton();
        btnClose   = new ToolStripButton();
        pnlInput   = new Panel();
        pnlLeft    = new Panel();
        dgvLeft    = new DataGridView();
        dgvRight   = new DataGridView();
        stBar      = new StatusStrip();
        lblStatus  = new ToolStripStatusLabel();
        txtDaeDisp = new TextBox();
        txtMidCd   = new TextBox();
        txtMidNm   = new TextBox();

        // ── 이벤트 연결 ──
        btnSearch.Click += btnSearch_Click;
        btnNew.Click    += btnNew_Click;
        btnSave.Click   += btnSave_Click;
        btnDelete.Click += btnDelete_Click;
        btnClose.Click  += btnClose_Click;
        dgvLeft.SelectionChanged    += dgvLeft_SelectionChanged;
        dgvLeft.ColumnWidthChanged  += dgvLeft_ColumnWidthChanged;
        dgvRight.SelectionChanged   += dgvRight_SelectionChanged;
        dgvRight.ColumnWidthChanged += dgvRight_ColumnWidthChanged;
        txtMidCd.GotFocus  += txtMidCd_GotFocus;
        txtMidCd.LostFocus += txtMidCd_LostFocus;
        txtMidCd.KeyDown   += txtMidCd_KeyDown;
        txtMidNm.GotFocus  += txtMidNm_GotFocus;
        txtMidNm.KeyDown   += txtMidNm_KeyDown;

        SuspendLayout();

        // ── 폼 ──
        Text            = "중분류";
        Tag = "FRMDN0022";
        // With AutoScaleMode set to None, the fixed pixel positions of the input strip are not
        // rescaled for DPI or font.
        Font            = new Font("굴림", 10F, FontStyle.Bold);
        BackColor       = Color.FromArgb(240, 242, 248);
        AutoScaleMode   = AutoScaleMode.None;
        MinimumSize     = new Size(800, 500);
        KeyPreview      = true;
        ImeMode         = System.Windows.Forms.ImeMode.Hangul;
        WindowState     = FormWindowState.Normal;
        // This size is what the form uses when no registry settings exist.
        Size            = new Size(1300, 800);

        // ── ToolStrip ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding   = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer  = new DarkRenderer();

        // Each button's caption names its shortcut key, matching the keys handled in
        // ProcessCmdKey.
        ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnNew,    "입력(F7)", DrawIcon_New(),    ToolBarHelper.TbColorNew);
        ToolBarHelper.SetTsBtn(btnSave,   "저장(F8)", DrawIcon_Save(),   ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(btnClose,  "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);
        btnSearch.BackColor = Color.FromArgb(30, 100, 200);
        btnNew.BackColor    = Color.FromArgb(40, 140, 60);
        btnSave.BackColor   = Color.FromArgb(20, 40, 120);
        btnDelete.BackColor = Color.FromArgb(190, 30, 30);
        btnClose.BackColor  = Color.FromArgb(140, 30, 30);

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnNew, btnSave, btnDelete,
            new ToolStripSeparator(),
            btnClose
        });

        // ── 입력 패널 ──
        pnlInput.Dock      = DockStyle.Top;
        // The 54-pixel height fits a 24-pixel header row at y=2 above a 24-pixel input row at
        // y=26.
        pnlInput.Height    = 54;
        pnlInput.BackColor = Color.FromArgb(230, 235, 248);
        pnlInput.Padding   = new Padding(0, 2, 4, 2);

        // 대분류 헤더 (읽기전용 표시)
        var lblDae = new Label
        {
            Text      = "대분류",
            Location  = new Point(0, 2),
            Size      = new Size(250, 24),
            TextAlign = ContentAlignment.MiddleCenter,
            Font      = new Font("굴림", 10F, FontStyle.Bold),
            BackColor = Color.FromArgb(214, 219, 227),
            ForeColor = Color.FromArgb(50, 60, 80),
            BorderStyle = BorderStyle.FixedSingle
        };
        var lblMidCdHdr = new Label
        {
            Text      = "중분류코드",
            Location  = new Point(250, 2),
            Size      = new Size(100, 24),
            TextAlign = ContentAlignment.MiddleCenter,
            Font      = new Font("굴림", 10F, FontStyle.Bold),
            BackColor = Color.FromArgb(214, 219, 227),
            ForeColor = Color.FromArgb(50, 60, 80),
            BorderStyle = BorderStyle.FixedSingle
        };
        var lblMidNmHdr = new Label
        {
            Text      = "중분류명",
            Location  = new Point(350, 2),
            Size      = new Size(240, 24),
            TextAlign = ContentAlignment.MiddleCenter,
            Font      = new Font("굴림", 10F, FontStyle.Bold),
            BackColor = Color.FromArgb(214, 219, 227),
            ForeColor = Color.FromArgb(50, 60, 80),
            BorderStyle = BorderStyle.FixedSingle
        };

        // 대분류 표시 (읽기전용)
        txtDaeDisp.Location  = new Point(0, 26);
        txtDaeDisp.Size      = new Size(250, 24);
        txtDaeDisp.ReadOnly  = true;
        txtDaeDisp.BackColor = Color.FromArgb(224, 224, 224);
        txtDaeDisp.Font      = new Font("굴림", 9F, FontStyle.Bold);
        txtDaeDisp.TabStop   = false;

        // 중분류코드
        txtMidCd.Location  = new Point(250, 26);
        txtMidCd.Size      = new Size(100, 24);
        // The code holds at most 3 characters, and typed letters are upper-cased as they are
        // entered.
        txtMidCd.MaxLength = 3;
        txtMidCd.CharacterCasing = CharacterCasing.Upper;
        txtMidCd.Font      = new Font("굴림", 10F, FontStyle.Bold);
        txtMidCd.BackColor = Color.White;

        // 중분류명
        txtMidNm.Location  = new Point(350, 26);
        txtMidNm.Size      = new Size(240, 24);
        // The name holds at most 20 characters.
        txtMidNm.MaxLength = 20;
        txtMidNm.Font      = new Font("굴림", 10F, FontStyle.Bold);
        txtMidNm.BackColor = Color.White;
        txtMidNm.Anchor    = AnchorStyles.Top | AnchorStyles.Left;

        pnlInput.Controls.AddRange(new Control[]
        {
            lblDae, lblMidCdHdr, lblMidNmHdr,
            txtDaeDisp, txtMidCd, txtMidNm
        });

        // ── 좌측 패널 (대분류) ──
        pnlLeft.Dock      = DockStyle.Left;
        pnlLeft.Width     = 250;
        pnlLeft.BackColor = Color.FromArgb(240, 242, 248);

        dgvLeft.Dock                  = DockStyle.Fill;
        dgvLeft.BackgroundColor       = Color.White;
        dgvLeft.BorderStyle           = BorderStyle.None;
        dgvLeft.RowHeadersVisible     = false;
        dgvLeft.AllowUserToAddRows    = false;
        dgvLeft.AllowUserToDeleteRows = false;
        dgvLeft.ReadOnly              = true;
        dgvLeft.SelectionMode         = DataGridViewSelectionMode.FullRowSelect;
        dgvLeft.MultiSelect           = false;
        dgvLeft.Font                  = new Font("굴림", 10F, FontStyle.Bold);
        dgvLeft.GridColor             = Color.FromArgb(210, 215, 230);
        dgvLeft.CellBorderStyle       = DataGridViewCellBorderStyle.SingleHorizontal;
        // In Fill mode, column 0 keeps its fixed 70 pixels and column 1 absorbs the rest of the
        // width; RestoreSettings switches this off when saved widths exist.
        dgvLeft.AutoSizeColumnsMode   = DataGridViewAutoSizeColumnsMode.Fill;
        dgvLeft.EnableHeadersVisualStyles = false;
        dgvLeft.ColumnHeadersHeight       = 28;
        dgvLeft.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvLeft.RowTemplate.Height        = 24;
        dgvLeft.AllowUserToResizeColumns  = true;

        dgvLeft.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        dgvLeft.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        // ApplyFont later replaces this header font when the form is shown.
        dgvLeft.ColumnHeadersDefaultCellStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        dgvLeft.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvLeft.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgvLeft.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgvLeft.DefaultCellStyle.SelectionForeColor = Color.Black;

        // 좌측 그리드 컬럼: 코드 / 대분류명
        dgvLeft.Columns.AddRange(
            new DataGridViewTextBoxColumn()
            {
                HeaderText = "코드", ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic,
                Width = 70,
                MinimumWidth = 40,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleLeft, Padding =  new Padding(4, 0, 4, 0) }
            },
            new DataGridViewTextBoxColumn()
            {
                HeaderText = "대분류명", ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                MinimumWidth = 60,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleLeft, Padding =  new Padding(4, 0, 4, 0) }
            });
        GridStyleHelper.ShowRowNumbers(dgvLeft);

        pnlLeft.Controls.Add(dgvLeft);

        // ── 우측 그리드 (중분류) ──
        dgvRight.Dock                  = DockStyle.Fill;
        dgvRight.BackgroundColor       = Color.White;
        dgvRight.BorderStyle           = BorderStyle.None;
        dgvRight.RowHeadersVisible     = false;
        dgvRight.AllowUserToAddRows    = false;
        dgvRight.AllowUserToDeleteRows = false;
        dgvRight.ReadOnly              = true;
        dgvRight.SelectionMode         = DataGridViewSelectionMode.FullRowSelect;
        dgvRight.MultiSelect           = false;
        dgvRight.Font                  = new Font("굴림", 10F, FontStyle.Bold);
        dgvRight.GridColor             = Color.FromArgb(210, 215, 230);
        dgvRight.CellBorderStyle       = DataGridViewCellBorderStyle.SingleHorizontal;
        dgvRight.AutoSizeColumnsMode   = DataGridViewAutoSizeColumnsMode.Fill;
        dgvRight.EnableHeadersVisualStyles = false;
        dgvRight.ColumnHeadersHeight       = 28;
        dgvRight.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvRight.RowTemplate.Height        = 24;
        dgvRight.AllowUserToResizeColumns  = true;

        dgvRight.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        dgvRight.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgvRight.ColumnHeadersDefaultCellStyle.Font      = new Font("굴림", 10F, FontStyle.Bold);
        dgvRight.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvRight.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgvRight.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgvRight.DefaultCellStyle.SelectionForeColor = Color.Black;

        // 우측 그리드 컬럼: 코드 / 중분류명
        dgvRight.Columns.AddRange(
            new DataGridViewTextBoxColumn()
            {
                HeaderText = "코드", ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic,
                Width = 70,
                MinimumWidth = 40,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleLeft, Padding = new Padding(4, 0, 4, 0) }
            },
            new DataGridViewTextBoxColumn()
            {
                HeaderText = "중분류명", ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                MinimumWidth = 80,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleLeft, Padding = new Padding(4, 0, 4, 0) }
            });
        GridStyleHelper.ShowRowNumbers(dgvRight);

        // ── StatusBar ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── 폼 Controls 추가 (Dock 순서: dgvRight(Fill) → pnlLeft(Left) → pnlInput(Top) → tsMain(Top) → stBar(Bottom)) ──
        Controls.Add(dgvRight);
        Controls.Add(pnlLeft);
        Controls.Add(pnlInput);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Layout is held from SuspendLayout until here, so docking is computed once with all
        // controls in place.
        ResumeLayout(false);
        PerformLayout();
    }

    // ── 버튼 아이콘 ──
    private Image DrawIcon_Search()
    {
        // Each icon is a 16x16 bitmap drawn on a transparent background; the toolbar's 20x20
        // ImageScalingSize scales it up.
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var p = new Pen(Color.White, 2f);
        g.DrawEllipse(p, 1, 1, 9, 9);
        g.DrawLine(p, 9, 9, 14, 14);
        return bmp;
    }
    private Image DrawIcon_New()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var p = new Pen(Color.White, 2f);
        g.DrawLine(p, 8, 2, 8, 14);
        g.DrawLine(p, 2, 8, 14, 8);
        return bmp;
    }
    private Image DrawIcon_Save()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var b = new SolidBrush(Color.White);
        g.FillRectangle(b, 2, 2, 12, 12);
        // The dark fill uses the toolbar's background colour to cut two openings out of the white
        // square.
        using var b2 = new SolidBrush(Color.FromArgb(51, 68, 100));
        g.FillRectangle(b2, 4, 2, 6, 5);
        g.FillRectangle(b2, 3, 9, 10, 5);
        return bmp;
    }
    private Image DrawIcon_Delete()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var p = new Pen(Color.White, 2f);
        g.DrawLine(p, 3, 3, 13, 13);
        g.DrawLine(p, 13, 3, 3, 13);
        return bmp;
    }
    private Image DrawIcon_Close()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        // The close icon uses the same X as delete but with a light red pen instead of white.
        using var p = new Pen(Color.FromArgb(255, 120, 120), 2f);
        g.DrawLine(p, 3, 3, 13, 13);
        g.DrawLine(p, 13, 3, 3, 13);
        return bmp;
    }
    #endregion

    #region Dispose + 디자이너

    // ── Dispose ──
    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // base.Dispose sits in finally, so it runs even if components.Dispose throws.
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
    /// Has no statements; all controls are created in InitializeComponent_Impl.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // Dapper 매핑용
    private class Wj021Row
    {
        /// <summary>
        /// Dapper maps result columns to properties by name, so these names must match the columns
        /// in the WJ021 SELECT.
        /// </summary>
        public string? code_021 { get; set; }
        public string? name_021 { get; set; }
    }
    private class Wj022Row
    {
        /// <summary>
        /// These must match the column names selected from WJ022.
        /// </summary>
        public string? code_022 { get; set; }
        public string? name_022 { get; set; }
    }
    #endregion
}
