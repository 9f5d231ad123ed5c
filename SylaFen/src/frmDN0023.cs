/*
 * Maintains a three-level code hierarchy. The two linked combo boxes list WJ021 codes and names.
 * The chosen code filters WJ022 rows into the left grid, and the selected left row together with
 * that code filters WJ023 rows into the right grid. The selected right row fills the code and name
 * inputs used by save and delete. The chosen codes live in _curDaeCd and _curMidCd, which both
 * grid queries, the save and the delete read, so selection events must cascade in order: combo,
 * then left grid, then right grid. Toolbar buttons and function keys reach the same ProNew,
 * ProSave and ProDelete paths, gated by a per-user permission string, and window bounds and column
 * widths persist in the current user's registry.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;

namespace SylaFen;

/// <summary>frmDN0023 - 소분류</summary>
public partial class frmDN0023 : global::System.Windows.Forms.Form
{
    /// <summary>
    /// The designer properties already wire the control events, so only form-level events are
    /// attached here. Load therefore runs permissions and settings restore before Shown loads any
    /// data.
    /// </summary>
    public frmDN0023()
    {
        InitializeComponent();
        Load += frmDN0023_Load;
        Shown += frmDN0023_Shown;
        FormClosed += frmDN0023_FormClosed;
        Resize += frmDN0023_Resize;
    }

    // ================================================================
    // 필드
    // ================================================================
    private bool  _formShown    = false;
    /// <summary>
    /// Reentrancy guard, set while the combos are filled or while one combo copies its index into
    /// the other. While it is set, both SelectedIndexChanged handlers return at once instead of
    /// reloading the grids twice or recursing.
    /// </summary>
    private bool  _updatingCbo  = false;
    /// <summary>
    /// Opened under HKEY_CURRENT_USER by SaveAllSettings and RestoreSettings, so each Windows user
    /// keeps separate bounds and column widths.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0023";
    /// <summary>
    /// Code of the selected combo item. It is empty until a combo selection is made, and while it
    /// is blank the grid loads, save and delete all return early.
    /// </summary>
    private string _curDaeCd = "";
    /// <summary>
    /// Tag of the selected left-grid row. It is reset to empty whenever the combo selection changes
    /// or the left grid comes back empty.
    /// </summary>
    private string _curMidCd = "";

    // ================================================================
    // DATA 클래스
    // ================================================================
    private class Wj021Row
    {
        /// <summary>
        /// Dapper fills these properties by matching the SELECT column names, so a renamed property
        /// or column simply stays null instead of failing.
        /// </summary>
        public string? code_021 { get; set; }
        public string? name_021 { get; set; }
    }
    private class Wj022Row
    {
        public string? code_022 { get; set; }
        public string? name_022 { get; set; }
    }
    private class Wj023Row
    {
        public string? code_023 { get; set; }
        public string? name_023 { get; set; }
    }

    // ================================================================
    // Form Event 핸들러
    // ================================================================
    private void frmDN0023_Load(object sender, EventArgs e)
    {
        // Permissions are applied before the form is visible, so buttons the user may not use are
        // never shown. RestoreSettings then sets the saved bounds before the first paint.
        ApplyMenuPermission();
        RestoreSettings();
    }

    private void frmDN0023_Shown(object sender, EventArgs e)
    {
        ApplyFont();
        // The flag is raised here so later resize and column-width events save settings. Layout
        // changes made during InitializeComponent and RestoreSettings happen before this point and
        // are not saved.
        _formShown = true;
        LoadDaeCombos();
        // Selecting index 0 fires cboDaeCd_SelectedIndexChanged, because the guard is already off
        // again after LoadDaeCombos. That cascades into ProSearchLeft and, through the left grid's
        // row selection, into ProSearchRight.
        if (cboDaeCd.Items.Count > 0)
            cboDaeCd.SelectedIndex = 0;
    }

    private void frmDN0023_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Settings are written before the tab is removed. The key passed to RemoveMenuTab is the
        // same string as the form's Tag.
        SaveAllSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN0023");
    }

    private void frmDN0023_Resize(object sender, EventArgs e)
    {
        // Ignores resizes that happen before Shown and any minimise, so a minimised size or
        // position is never written to the registry.
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveAllSettings();
    }

    // ================================================================
    // ProcessCmdKey
    // ================================================================
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Keys handled here return true, so the focused control never receives them. Each function
        // key acts only when its toolbar button is visible and enabled, matching the permission
        // state; otherwise it falls through to base processing.
        switch (keyData)
        {
            case Keys.F6:
                // Unlike btnSearch_Click, F6 only refills the combos and selects no item, so the
                // grids keep their current rows and _curDaeCd keeps its value.
                if (btnSearch.Visible && btnSearch.Enabled) { LoadDaeCombos(); return true; }
                break;
            case Keys.F7:
                if (btnNew.Visible && btnNew.Enabled) { ProNew(); return true; }
                break;
            case Keys.F8:
                if (btnSave.Visible && btnSave.Enabled)
                {
                    // Returns true even when the user answers No, so F8 is consumed either way.
                    if (MessageBox.Show("저장 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                }
                break;
            case Keys.F11:
                if (btnDelete.Visible && btnDelete.Enabled)
                {
                    if (DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProDelete();
                    return true;
                }
                break;
            case Keys.Escape:
                // Escape is handled regardless of permissions, because the close button is never
                // hidden.
                if (MessageBox.Show($"{Text} 종료 하시겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ================================================================
    // 권한 제어
    // ================================================================
    private void ApplyMenuPermission()
    {
        // All four buttons start hidden and disabled, so they stay off if the query below throws.
        // The close button is not part of the permission scheme.
        HidePermBtn(btnSearch); HidePermBtn(btnNew);
        HidePermBtn(btnSave);   HidePermBtn(btnDelete);
        try
        {
            using var conn = DbHelper.GetMainConnection();
            string? useKey = conn.QueryFirstOrDefault<string?>(
                "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0023" });
            // No MENU021 row, or an empty use_key, grants all four buttons.
            if (string.IsNullOrEmpty(useKey))
            {
                ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                ShowPermBtn(btnSave,   true); ShowPermBtn(btnDelete, true);
                return;
            }
            // Each character of use_key switches one button by position. For example, "1011" shows
            // search, save and delete and hides new.
            ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
            ShowPermBtn(btnNew,    GetPermBit(useKey, 2));
            ShowPermBtn(btnSave,   GetPermBit(useKey, 3));
            ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
        }
        catch (Exception ex)
        {
            // On any failure the four buttons stay off and the error is only logged; the user sees
            // no message.
            ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
            ShowPermBtn(btnSave,   false); ShowPermBtn(btnDelete, false);
            ErrorLogger.Log("frmDN0023.ApplyMenuPermission", ex);
        }
    }

    private static void HidePermBtn(ToolStripButton btn) { btn.Visible = false; btn.Enabled = false; }
    private static void ShowPermBtn(ToolStripButton btn, bool hasPermission) { btn.Visible = hasPermission; btn.Enabled = hasPermission; }
    private static bool GetPermBit(string useKey, int pos)
    {
        // A key shorter than pos denies that right: for "10", positions 3 and 4 return false. Any
        // character other than '0' counts as granted.
        if (useKey.Length < pos) return false;
        return useKey[pos - 1] != '0';
    }

    // ================================================================
    // 콤보 로딩
    // ================================================================
    public void LoadDaeCombos()
    {
        try
        {
            // The guard is raised before the lists are cleared, so any SelectedIndexChanged raised
            // while clearing or filling is ignored.
            _updatingCbo = true;
            cboDaeCd.Items.Clear();
            cboDaeNm.Items.Clear();
            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<Wj021Row>(
                "SELECT code_021, name_021 FROM WJ021 WHERE saup_021 = @saup ORDER BY code_021",
                new { saup = AppGlobals.SaupCd });
            foreach (var r in rows)
            {
                // Codes and names are added in the same order, so index i in one combo matches
                // index i in the other. Both SelectedIndexChanged handlers rely on this pairing.
                cboDaeCd.Items.Add(r.code_021?.Trim());
                cboDaeNm.Items.Add(r.name_021?.Trim());
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged, which can leave the combos empty or partly filled. The guard
            // is still cleared in finally.
            ErrorLogger.Log("frmDN0023.LoadDaeCombos", ex);
        }
        finally
        {
            _updatingCbo = false;
        }
    }

    // ================================================================
    // ProSearchLeft - 중분류(WJ022) dgvLeft 로딩
    // ================================================================
    public void ProSearchLeft()
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            // The grid is cleared before the blank-code check, so a blank _curDaeCd leaves an
            // empty grid. The early return still runs finally and restores the cursor.
            dgvLeft.Rows.Clear();
            if (string.IsNullOrWhiteSpace(_curDaeCd)) return;
            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<Wj022Row>(
                "SELECT code_022, name_022 FROM WJ022 " +
                "WHERE saup_022 = @saup AND sort_022 = @da " +
                "ORDER BY code_022",
                new { saup = AppGlobals.SaupCd, da = _curDaeCd });
            int cnt = 0;
            foreach (var r in rows)
            {
                cnt++;
                // The trimmed code is also stored in the row Tag, because dgvLeft_SelectionChanged
                // reads the code from the Tag rather than from the cell.
                int idx = dgvLeft.Rows.Add(r.code_022?.Trim(), r.name_022?.Trim());
                dgvLeft.Rows[idx].Tag = r.code_022?.Trim();
            }
            // The format groups thousands with the current culture's separator, for example 1234
            // rows shows as 1,234.
            lblStatus.Text = $"DataCount : {cnt:#,##0}";
            if (dgvLeft.Rows.Count > 0)
            {
                // Selecting row 0 raises dgvLeft_SelectionChanged, which sets _curMidCd and loads
                // the right grid. This selection is what continues the cascade.
                dgvLeft.ClearSelection();
                dgvLeft.Rows[0].Selected = true;
                dgvLeft.CurrentCell = dgvLeft.Rows[0].Cells[0];
            }
            else
            {
                // With no WJ022 rows, no selection event will fire, so the mid-level state, the
                // right grid and the inputs are reset here by hand.
                dgvRight.Rows.Clear();
                cboMidNm.Text = "";
                _curMidCd = "";
                ProNew();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0023.ProSearchLeft", ex);
            MessageBox.Show($"중분류 조회 오류: {ex.Message}", "소분류",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ================================================================
    // ProSearchRight - 소분류(WJ023) dgvRight 로딩
    // ================================================================
    public void ProSearchRight()
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            dgvRight.Rows.Clear();
            // Both parent codes are required; if either is blank the grid stays empty and the
            // inputs are left as they were.
            if (string.IsNullOrWhiteSpace(_curDaeCd) || string.IsNullOrWhiteSpace(_curMidCd)) return;
            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<Wj023Row>(
                "SELECT code_023, name_023 FROM WJ023 " +
                "WHERE saup_023 = @saup AND sort1_023 = @da AND sort2_023 = @mi " +
                "ORDER BY code_023",
                new { saup = AppGlobals.SaupCd, da = _curDaeCd, mi = _curMidCd });
            int cnt = 0;
            foreach (var r in rows)
            {
                cnt++;
                int idx = dgvRight.Rows.Add(r.code_023?.Trim(), r.name_023?.Trim());
                dgvRight.Rows[idx].Tag = r.code_023?.Trim();
            }
            // This overwrites the count written by ProSearchLeft, so after a full cascade the
            // status bar shows the right grid's count.
            lblStatus.Text = $"DataCount : {cnt:#,##0}";
            if (dgvRight.Rows.Count > 0)
            {
                dgvRight.ClearSelection();
                dgvRight.Rows[0].Selected = true;
                dgvRight.CurrentCell = dgvRight.Rows[0].Cells[0];
                // The first row is loaded into the inputs. When there are no rows, ProNew clears
                // the inputs instead.
                LoadRightRowToInput(dgvRight.Rows[0].Tag?.ToString());
            }
            else
            {
                ProNew();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0023.ProSearchRight", ex);
            MessageBox.Show($"소분류 조회 오류: {ex.Message}", "소분류",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ================================================================
    // 선택된 소분류 → 입력 패널 로딩
    // ================================================================
    private void LoadRightRowToInput(string? code)
    {
        // Re-reads the row from WJ023 by the full four-part key instead of copying grid cells, so
        // the inputs show the stored values. If no row matches, the inputs are left unchanged.
        if (string.IsNullOrWhiteSpace(code)) return;
        try
        {
            using var conn = DbHelper.GetMainConnection();
            var row = conn.QueryFirstOrDefault<Wj023Row>(
                "SELECT code_023, name_023 FROM WJ023 " +
                "WHERE saup_023 = @saup AND sort1_023 = @da AND sort2_023 = @mi AND code_023 = @code",
                new { saup = AppGlobals.SaupCd, da = _curDaeCd, mi = _curMidCd, code = code.Trim() });
            if (row != null)
            {
                txtSmCd.Text = row.code_023?.Trim();
                txtSmNm.Text = row.name_023?.Trim();
                txtSmCd.ReadOnly = false;
                txtSmCd.BackColor = Color.White;
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0023.LoadRightRowToInput", ex);
        }
    }

    // ================================================================
    // ProNew - 입력 초기화
    // ================================================================
    public void ProNew()
    {
        // Clearing the inputs is all that "new" means. ProSave chooses insert or update only by
        // whether the typed code already exists under the current parent codes.
        txtSmCd.Text = "";
        txtSmNm.Text = "";
        txtSmCd.ReadOnly  = false;
        txtSmCd.BackColor = Color.White;
        // Taking focus runs txtSmCd_GotFocus, which selects the text and writes the input hint to
        // the status bar.
        txtSmCd.Focus();
    }

    // ================================================================
    // ProSave - 소분류 저장 (신규 INSERT / 기존 UPDATE)
    // ================================================================
    public void ProSave()
    {
        // Checks run in order: top-level code, mid-level code, input code, name. The first failure
        // shows a warning and returns without touching the database.
        if (string.IsNullOrWhiteSpace(_curDaeCd))
        {
            MessageBox.Show("대분류를 먼저 선택하세요.", "소분류",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        if (string.IsNullOrWhiteSpace(_curMidCd))
        {
            MessageBox.Show("중분류를 먼저 선택하세요.", "소분류",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // The code is trimmed and upper-cased before use, so " ab1 " is looked up and saved as
        // "AB1". The name is only trimmed.
        string sCd = txtSmCd.Text.Trim().ToUpper();
        string sNm = txtSmNm.Text.Trim();
        if (string.IsNullOrWhiteSpace(sCd))
        {
            MessageBox.Show("소분류 코드가 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtSmCd.Focus();
            return;
        }
        if (string.IsNullOrWhiteSpace(sNm))
        {
            MessageBox.Show("소분류명이 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtSmNm.Focus();
            return;
        }
        try
        {
            Cursor = Cursors.WaitCursor;
            using var conn = DbHelper.GetMainConnection();
            // COUNT(1) over the four-part key decides the path: 0 means insert, and any other
            // count means update of that key's row.
            int exists = conn.QueryFirstOrDefault<int>(
                "SELECT COUNT(1) FROM WJ023 WHERE saup_023 = @saup AND sort1_023 = @da AND sort2_023 = @mi AND code_023 = @code",
                new { saup = AppGlobals.SaupCd, da = _curDaeCd, mi = _curMidCd, code = sCd });
            if (exists == 0)
            {
                // All three timestamp columns receive the server's GETDATE converted with style
                // 20, which is text of the form yyyy-mm-dd hh:mi:ss.
                conn.Execute(
                    "INSERT INTO WJ023 (saup_023, sort1_023, sort2_023, code_023, name_023, " +
                    "sys_user, sys_insert, sys_update, sys_delete) " +
                    "VALUES (@saup, @sort1_023, @sort2_023, @code_023, @name_023, " +
                    "@sys_user, CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), " +
                    "CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), " +
                    "CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))",
                    new { sort1_023 = _curDaeCd, sort2_023 = _curMidCd, code_023 = sCd,
                          name_023 = sNm, sys_user = AppGlobals.EmpCd, saup = AppGlobals.SaupCd });
            }
            else
            {
                // The key columns are not changed, so an existing row can only be renamed here,
                // never moved to another code.
                conn.Execute(
                    "UPDATE WJ023 SET " +
                    "  name_023   = @name_023, " +
                    "  sys_delete = @sys_user, " +
                    "  sys_update = CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) " +
                    "WHERE saup_023 = @saup AND sort1_023 = @sort1_023 " +
                    "  AND sort2_023 = @sort2_023 AND code_023 = @code_023",
                    new { sort1_023 = _curDaeCd, sort2_023 = _curMidCd, code_023 = sCd,
                          name_023 = sNm, sys_user = AppGlobals.EmpCd, saup = AppGlobals.SaupCd });
            }
            // The reload refills the inputs from the right grid's first row, then ProNew clears
            // them again, leaving the form ready for the next entry.
            ProSearchRight();
            ProNew();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0023.ProSave", ex);
            MessageBox.Show("저장이 되지 않았습니다. 확인바랍니다.\r\n" + ex.Message,
                "소분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ================================================================
    // ProDelete - 소분류 삭제
    // ================================================================
    public void ProDelete()
    {
        if (string.IsNullOrWhiteSpace(_curDaeCd) || string.IsNullOrWhiteSpace(_curMidCd))
        {
            MessageBox.Show("대분류/중분류를 먼저 선택하세요.", Text,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // The row deleted is the code currently in the input box, not necessarily the selected
        // grid row.
        string smCd = txtSmCd.Text.Trim();
        if (string.IsNullOrWhiteSpace(smCd))
        {
            MessageBox.Show("삭제할 자료가 없습니다. 확인바랍니다.", Text,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            dgvRight.Focus();
            return;
        }
        try
        {
            using var conn = DbHelper.GetMainConnection();
            int rows = conn.Execute(
                "DELETE FROM WJ023 WHERE saup_023 = @saup " +
                "AND sort1_023 = @da AND sort2_023 = @mi AND code_023 = @code",
                new { saup = AppGlobals.SaupCd, da = _curDaeCd, mi = _curMidCd, code = smCd });
            // Execute returns the affected row count; 0 means no row matched the key.
            if (rows >= 1)
            {
                MessageBox.Show($"코드 {smCd} 를 삭제하였습니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The inputs are cleared first. ProSearchRight then fills them from the first
                // remaining row, or calls ProNew again if no rows remain.
                ProNew();
                ProSearchRight();
            }
            else
            {
                MessageBox.Show("삭제가 되지 않았습니다. 확인바랍니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0023.ProDelete", ex);
            MessageBox.Show($"삭제 오류: {ex.Message}", "소분류",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // ================================================================
    // ComboBox 이벤트
    // ================================================================
    private void cboDaeCd_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Returns while the guard is set, so when the sync below changes the partner combo's
        // index, that combo's handler does nothing.
        if (_updatingCbo) return;
        if (cboDaeCd.SelectedIndex < 0) return;
        _updatingCbo = true;
        try
        {
            _curDaeCd = cboDaeCd.SelectedItem?.ToString();
            // Copies the index into the name combo. The count check keeps the assignment in range
            // if the two lists differ in length.
            if (cboDaeNm.Items.Count > cboDaeCd.SelectedIndex)
                cboDaeNm.SelectedIndex = cboDaeCd.SelectedIndex;
        }
        finally { _updatingCbo = false; }
        // The reload runs after the guard is cleared. ProSearchLeft refills dgvLeft, and its row
        // selection is what loads the right grid.
        dgvLeft.Rows.Clear();
        dgvRight.Rows.Clear();
        cboMidNm.Text = "";
        _curMidCd = "";
        ProSearchLeft();
    }

    /// <summary>
    /// Mirrors cboDaeCd_SelectedIndexChanged but is driven from the name list. _curDaeCd is still
    /// read from cboDaeCd, so it holds the code and not the name.
    /// </summary>
    private void cboDaeNm_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_updatingCbo) return;
        if (cboDaeNm.SelectedIndex < 0) return;
        _updatingCbo = true;
        try
        {
            if (cboDaeCd.Items.Count > cboDaeNm.SelectedIndex)
            {
                cboDaeCd.SelectedIndex = cboDaeNm.SelectedIndex;
                _curDaeCd = cboDaeCd.SelectedItem?.ToString();
            }
        }
        finally { _updatingCbo = false; }
        dgvLeft.Rows.Clear();
        dgvRight.Rows.Clear();
        cboMidNm.Text = "";
        _curMidCd = "";
        ProSearchLeft();
    }

    // ================================================================
    // dgvLeft 이벤트
    // ================================================================
    private void dgvLeft_SelectionChanged(object sender, EventArgs e)
    {
        // With full-row single selection at most one row is selected. After Rows.Clear or
        // ClearSelection the count is zero and the handler returns.
        if (dgvLeft.SelectedRows.Count == 0) return;
        var row = dgvLeft.SelectedRows[0];
        string? midCd = row.Tag?.ToString();
        string? midNm = row.Cells[1].Value?.ToString();
        // A row with an empty Tag is ignored and the previous _curMidCd is kept.
        if (!string.IsNullOrWhiteSpace(midCd))
        {
            _curMidCd = midCd;
            // Shows the code, two spaces, then the name in brackets, for example "A01  [name]".
            cboMidNm.Text = $"{midCd}  [{midNm}]";
            dgvRight.Rows.Clear();
            ProSearchRight();
        }
    }

    private void dgvLeft_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
    {
        // Column widths are saved on every change made after the form is shown.
        if (!_formShown) return;
        SaveAllSettings();
    }

    // ================================================================
    // dgvRight 이벤트
    // ================================================================
    private void dgvRight_SelectionChanged(object sender, EventArgs e)
    {
        if (dgvRight.SelectedRows.Count == 0) return;
        var row = dgvRight.SelectedRows[0];
        // Selecting a right-grid row reloads that code into the inputs. An empty selection leaves
        // the inputs as they are.
        string? code = row.Tag?.ToString();
        if (!string.IsNullOrWhiteSpace(code))
            LoadRightRowToInput(code);
    }

    private void dgvRight_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
    {
        if (!_formShown) return;
        SaveAllSettings();
    }

    // ================================================================
    // 입력 패널 이벤트
    // ================================================================
    private void txtSmCd_GotFocus(object sender, EventArgs e)
    {
        // Selecting all the text means the first keystroke replaces the whole code.
        txtSmCd.SelectAll();
        lblStatus.Text = "소분류 코드를 입력합니다. 영숫자(3)  >> 쓰트로 이동시는 End를 치세요.";
    }

    private void txtSmCd_LostFocus(object sender, EventArgs e)
    {
        // Upper-cases any non-empty text when the box loses focus.
        if (!string.IsNullOrEmpty(txtSmCd.Text))
            txtSmCd.Text = txtSmCd.Text.ToUpper();
    }

    private void txtSmCd_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and Tab both move focus to the name box. SuppressKeyPress keeps the key from also
        // reaching the text box.
        if (e.KeyCode is Keys.Enter or Keys.Tab)
        {
            txtSmNm.Focus();
            e.Handled = true; e.SuppressKeyPress = true;
        }
        else if (e.KeyCode == Keys.End)
        {
            dgvRight.Focus();
        }
    }

    private void txtSmNm_GotFocus(object sender, EventArgs e)
    {
        txtSmNm.SelectAll();
        lblStatus.Text = "소분류명을 입력합니다. 한글(20), 영문(40)";
    }

    private void txtSmNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter asks to save only when the save button is permitted, but the key is swallowed
        // either way.
        if (e.KeyCode == Keys.Enter)
        {
            e.Handled = true; e.SuppressKeyPress = true;
            if (btnSave.Visible && btnSave.Enabled)
            {
                if (MessageBox.Show("저장 하겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProSave();
            }
        }
        else if (e.KeyCode == Keys.End)
        {
            dgvRight.Focus();
        }
    }

    // ================================================================
    // 버튼 이벤트
    // ================================================================
    private void btnSearch_Click(object sender, EventArgs e)
    {
        // Unlike F6, this also selects the first item, which restarts the whole cascade down to
        // the inputs.
        LoadDaeCombos();
        if (cboDaeCd.Items.Count > 0)
            cboDaeCd.SelectedIndex = 0;
    }

    private void btnNew_Click(object sender, EventArgs e) => ProNew();

    private void btnSave_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("저장 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSave();
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProDelete();
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show($"{Text} 종료 하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            Close();
    }

    // ================================================================
    // ApplyFont
    // ================================================================
    public void ApplyFont()
    {
        // Reads the app-wide font settings. Toolbar items and column headers always use bold,
        // while cells are bold only when FontBold is set.
        string name = AppFontManager.FontName;
        float size = AppFontManager.FontSize;
        System.Drawing.FontStyle baseStyle = AppFontManager.FontBold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;
        Font menuFont = new Font(name, size, FontStyle.Bold);
        Font cellFont = new Font(name, size, baseStyle);
        // The same two Font objects are shared by every toolbar item and by both grids.
        foreach (ToolStripItem item in tsMain.Items) item.Font = menuFont;
        foreach (var dgv in new DataGridView[] { dgvLeft, dgvRight })
        {
            dgv.ColumnHeadersDefaultCellStyle.Font = menuFont;
            dgv.DefaultCellStyle.Font = cellFont;
            dgv.AlternatingRowsDefaultCellStyle.Font = cellFont;
            dgv.Font = cellFont;
            // Row height stays fixed at 24 whatever the font size, both for the row template and
            // for rows already in the grid.
            dgv.RowTemplate.Height = 24;
            foreach (DataGridViewRow r in dgv.Rows) r.Height = 24;
        }
    }

    // ================================================================
    // SaveAllSettings / RestoreSettings
    // ================================================================
    private void SaveAllSettings()
    {
        try
        {
            // CreateSubKey opens the key, or creates it on the first save.
            using var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // Bounds are stored only in the Normal state, so a maximised window keeps the last
            // normal position and size for the next restore.
            if (WindowState == FormWindowState.Normal)
            {
                rk.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            rk.SetValue("FORM_STATE", (int)WindowState, Microsoft.Win32.RegistryValueKind.DWord);
            // Widths are saved by column index. RestoreSettings reads them back under the same
            // LCOL_W_i and RCOL_W_i names.
            for (int i = 0; i < dgvLeft.Columns.Count; i++)
                rk.SetValue($"LCOL_W_{i}", dgvLeft.Columns[i].Width, Microsoft.Win32.RegistryValueKind.DWord);
            for (int i = 0; i < dgvRight.Columns.Count; i++)
                rk.SetValue($"RCOL_W_{i}", dgvRight.Columns[i].Width, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0023.SaveAllSettings", ex); }
    }

    private void RestoreSettings()
    {
        try
        {
            using var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // When the key does not exist yet, the designer size of 1300x800 is kept.
            if (rk == null) return;
            int w = RegGetInt(rk, "FORM_WIDTH",  900);
            int h = RegGetInt(rk, "FORM_HEIGHT", 600);
            int l = RegGetInt(rk, "FORM_LEFT",   100);
            int t = RegGetInt(rk, "FORM_TOP",    100);
            // Width and height are raised to at least MinimumSize, so a stored width of 600
            // becomes 800.
            w = Math.Max(w, MinimumSize.Width);
            h = Math.Max(h, MinimumSize.Height);
            var wa = Screen.PrimaryScreen!.WorkingArea;
            // A left edge more than 200 pixels short of the right edge of the primary working area
            // snaps back to 100. With a 1920-wide area, l = 1800 becomes 100 and l = 1700 stays.
            // The top edge is checked the same way against the height.
            if (l < 0 || l > wa.Width - 200)  l = 100;
            if (t < 0 || t > wa.Height - 200) t = 100;
            SetBounds(l, t, w, h);
            // Only Maximized (2) is restored. A stored Minimized (1), or any other value, opens
            // the form in Normal state.
            if (RegGetInt(rk, "FORM_STATE", 0) == (int)FormWindowState.Maximized)
                WindowState = FormWindowState.Maximized;
            else
                WindowState = FormWindowState.Normal;
            // The presence of the first column's width decides whether widths are restored. Column
            // auto-fill is turned off so the stored widths hold, and stored widths of 10 or less
            // are ignored.
            if (rk.GetValue("LCOL_W_0") != null)
            {
                dgvLeft.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < dgvLeft.Columns.Count; i++)
                {
                    int cw = RegGetInt(rk, $"LCOL_W_{i}", 0);
                    if (cw > 10) dgvLeft.Columns[i].Width = cw;
                }
            }
            if (rk.GetValue("RCOL_W_0") != null)
            {
                dgvRight.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < dgvRight.Columns.Count; i++)
                {
                    int cw = RegGetInt(rk, $"RCOL_W_{i}", 0);
                    if (cw > 10) dgvRight.Columns[i].Width = cw;
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0023.RestoreSettings", ex); }
    }

    private static int RegGetInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
    {
        // Accepts any stored value whose text parses as an int, so a DWord 900 and a string "900"
        // both give 900. A missing or unparsable value returns defaultVal.
        var v = rk.GetValue(name);
        if (v == null) return defaultVal;
        if (int.TryParse(v.ToString(), out int r)) return r;
        return defaultVal;
    }

    private void SelectRightGridRow(string? code)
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
}
