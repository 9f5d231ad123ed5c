/*
 * A Windows Forms MDI child that lists, adds, edits and deletes WJ021 rows (a short code plus a
 * name) for the business key AppGlobals.SaupCd. On Load it hides toolbar buttons that the MENU021
 * permission string does not grant, and it restores window bounds and column widths from the
 * current user's registry. On Shown it applies the shared font and runs the first search.
 * Searching fills the grid, and selecting a row reloads that code from the database into the two
 * text boxes; saving and deleting work from those boxes and then search again. Toolbar clicks and
 * the keys F6, F7, F8, F11 and Escape route to the same ProSearch, ProNew, ProSave and ProDelete
 * methods, and window geometry is written back on resize, column width change and close, but only
 * once the form has been shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    public class frmDN0021 : Form
    {
        /// <summary>
        /// Stays false until Shown has applied the font. Resize and ColumnWidthChanged check it so
        /// that layout changes made during construction and RestoreSettings cannot overwrite the
        /// stored settings before the form is visible.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Per-user key under HKEY_CURRENT_USER holding FORM_LEFT, FORM_TOP, FORM_WIDTH,
        /// FORM_HEIGHT, FORM_STATE and one COL_W_n value per grid column.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0021";

        public frmDN0021()
        {
            // InitializeComponent has no body. InitializeComponent_Impl builds every control, and
            // assigning them through the wrapper properties at the bottom of the class attaches
            // their event handlers.
            InitializeComponent();
            InitializeComponent_Impl();
            Load += frmDN0021_Load;
            Shown += frmDN0021_Shown;
            FormClosed += frmDN0021_FormClosed;
            Resize += frmDN0021_Resize;
        }

        private void frmDN0021_Load(object sender, EventArgs e)
        {
            // Permissions are applied before settings are restored and before Shown, so buttons
            // the user may not use are hidden before the form first appears.
            ApplyMenuPermission();
            RestoreSettings();
        }

        private void frmDN0021_Shown(object sender, EventArgs e)
        {
            // The font is applied before _formShown is set, so any layout it causes does not write
            // settings. The initial search runs last, so the rows it adds take the 24-pixel
            // template height that ApplyFont sets.
            ApplyFont();
            _formShown = true;
            ProSearch();
        }

        private void frmDN0021_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are also saved on close, so the final column widths and window state
            // persist even when no resize followed the last change. Afterwards, if the MDI parent
            // is a frmMain, it is asked to remove the tab keyed "FRMDN0021", the same string set
            // as this form's Tag.
            SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0021");
        }

        private void frmDN0021_Resize(object sender, EventArgs e)
        {
            // During Load, SetBounds and the WindowState assignment in RestoreSettings raise
            // Resize; returning here keeps those calls from re-saving half-restored values.
            if (!_formShown) return;
            // A minimized window is skipped, so FORM_STATE is not overwritten with the minimized
            // value and the column widths are left as they were.
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // ── 키보드 단축키 ──────────────────────────────────────────────

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key runs its action only when the matching toolbar button is both
            // visible and enabled, mirroring ApplyMenuPermission. Returning true consumes the key,
            // while a key for a hidden button falls through to base handling. F8 and F11 are
            // consumed whether or not the confirmation is accepted, and Escape is always consumed.
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
                    break;
                case Keys.F7:
                    if (btnNew.Visible && btnNew.Enabled) { ProNew(); return true; }
                    break;
                case Keys.F8:
                    if (btnSave.Visible && btnSave.Enabled)
                    {
                        if (MessageBox.Show("저장 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
                        return true;
                    }
                    break;
                case Keys.F11:
                    if (btnDelete.Visible && btnDelete.Enabled)
                    {
                        // Delete confirmation goes through DeleteConfirm.Show, as in
                        // btnDelete_Click, and ProDelete runs only on Yes.
                        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete();
                        return true;
                    }
                    break;
                case Keys.Escape:
                    if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ApplyMenuPermission()
        {
            // All four buttons start hidden and disabled, so they stay unusable if anything below
            // throws before a decision is made.
            HidePermBtn(btnSearch);
            HidePermBtn(btnNew);
            HidePermBtn(btnSave);
            HidePermBtn(btnDelete);

            try
            {
                // Looks up the permission string for this business key, AppGlobals.PermEmpCd and
                // the program id. TOP 1 means only one matching row is read even if several exist.
                using (var conn = DbHelper.GetMainConnection())
                {
                    string useKey = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 " +
                        "WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0021" });

                    // With no row (QueryFirstOrDefault gives null) or an empty string, every
                    // button is granted.
                    if (string.IsNullOrEmpty(useKey))
                    {
                        ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                        ShowPermBtn(btnSave, true);   ShowPermBtn(btnDelete, true);
                        return;
                    }
                    // Characters 1 to 4 of the string map to search, new, save and delete in that
                    // order. For example, "1101" shows search, new and delete and hides save.
                    ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
                    ShowPermBtn(btnNew,    GetPermBit(useKey, 2));
                    ShowPermBtn(btnSave,   GetPermBit(useKey, 3));
                    ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
                }
            }
            catch (Exception ex)
            {
                // Any database error falls back to hiding all four buttons. The error is only
                // logged, with no message to the user.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
                ShowPermBtn(btnSave, false);   ShowPermBtn(btnDelete, false);
                ErrorLogger.Log("frmDN0021.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Hides and disables together. Visible plus Enabled is what ProcessCmdKey and
        /// txtName_KeyDown test before acting.
        /// </summary>
        private static void HidePermBtn(ToolStripButton btn)
        {
            btn.Visible = false;
            btn.Enabled = false;
        }

        private static void ShowPermBtn(ToolStripButton btn, bool hasPermission)
        {
            btn.Visible = hasPermission;
            btn.Enabled = hasPermission;
        }

        /// <summary>
        /// pos is 1-based. A string shorter than pos denies that permission, and any character
        /// other than '0' grants it. With "1X", position 2 is granted because 'X' is not '0', and
        /// positions 3 and 4 are denied by length.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos)
        {
            if (useKey.Length < pos) return false;
            return useKey[pos - 1] != '0';
        }

        // ── 조회 ───────────────────────────────────────────────────────

        public void ProSearch()
        {
            // Rows are cleared first, so a failed query leaves the grid empty rather than showing
            // stale rows.
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();

                using (var conn = DbHelper.GetMainConnection())
                {
                    // Reads only rows for the current business key, ordered by code_021. Codes and
                    // names are trimmed for display.
                    var rows = conn.Query<Wj021Row>(
                        "SELECT code_021, name_021 FROM WJ021 " +
                        "WHERE saup_021 = @saup ORDER BY code_021",
                        new { saup = AppGlobals.SaupCd });

                    int cnt = 0;
                    foreach (var r in rows)
                    {
                        cnt++;
                        int ri = dgv.Rows.Add(r.code_021?.Trim(), r.name_021?.Trim());
                        // The trimmed code is kept in the row Tag. dgv_SelectionChanged,
                        // LoadRowToInput and SelectGridRow use the Tag as the row key instead of
                        // reading cell text.
                        dgv.Rows[ri].Tag = r.code_021?.Trim();
                    }
                    // The count is formatted with thousands separators; for example, 1234 rows
                    // show as "DataCount : 1,234".
                    lblStatus.Text = $"DataCount : {cnt:#,##0}";
                }

                // With rows, the first one is selected and loaded into the inputs. Selecting it
                // can also raise SelectionChanged, which loads the same code, and the direct call
                // fills the inputs either way. With no rows, ProNew clears the inputs.
                if (dgv.Rows.Count > 0)
                {
                    dgv.ClearSelection();
                    dgv.Rows[0].Selected = true;
                    dgv.CurrentCell = dgv.Rows[0].Cells[0];
                    LoadRowToInput(dgv.Rows[0].Tag?.ToString());
                }
                else
                {
                    ProNew();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user; the finally block restores the cursor
                // in every case.
                ErrorLogger.Log("frmDN0021.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "대분류",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Reads the row again from the database by business key and code rather than copying grid
        /// cells, so the inputs show the stored values. If no row is found the inputs keep their
        /// previous contents, and errors are only logged.
        /// </summary>
        private void LoadRowToInput(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    var r = conn.QueryFirstOrDefault<Wj021Row>(
                        "SELECT code_021, name_021 FROM WJ021 WHERE saup_021 = @saup AND code_021 = @code",
                        new { saup = AppGlobals.SaupCd, code = code.Trim() });

                    if (r != null)
                    {
                        txtCode.Text = r.code_021?.Trim();
                        txtName.Text = r.name_021?.Trim();
                        // The code stays editable after loading. Because ProSave chooses between
                        // INSERT and UPDATE by code, editing the code of a loaded row and saving
                        // adds a row under the new code and leaves the old one in place.
                        txtCode.ReadOnly = false;
                        txtCode.BackColor = Color.White;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0021.LoadRowToInput", ex); }
        }

        // ── 입력 초기화 ────────────────────────────────────────────────

        public void ProNew()
        {
            // Resets both inputs for a new entry and leaves txtCode editable and focused. The grid
            // selection is not changed.
            txtCode.Text = "";
            txtName.Text = "";
            txtCode.ReadOnly = false;
            txtCode.BackColor = Color.White;
            txtCode.Focus();
        }

        // ── 저장 (INSERT or UPDATE) ────────────────────────────────────

        public void ProSave()
        {
            // The code is trimmed and uppercased before use, so " a1 " is saved as "A1"; the name
            // is only trimmed.
            string code = txtCode.Text.Trim().ToUpper();
            string name = txtName.Text.Trim();

            // Both fields are required. A blank one shows a warning, moves focus to that field and
            // returns without touching the database.
            if (string.IsNullOrWhiteSpace(code)) { MessageBox.Show("코드가 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning); txtCode.Focus(); return; }
            if (string.IsNullOrWhiteSpace(name)) { MessageBox.Show("분류명이 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning); txtName.Focus(); return; }

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // A count on business key plus code chooses between INSERT and UPDATE. The
                    // check and the write are separate statements on the same connection.
                    int exists = conn.QueryFirstOrDefault<int>(
                        "SELECT COUNT(1) FROM WJ021 WHERE saup_021 = @saup AND code_021 = @code",
                        new { saup = AppGlobals.SaupCd, code });

                    if (exists == 0)
                    {
                        // A new row gets sys_user from AppGlobals.EmpCd, and sys_insert,
                        // sys_update and sys_delete are stamped with the server's current time as
                        // CONVERT style 20 text ('yyyy-mm-dd hh:mi:ss').
                        conn.Execute(
                            "INSERT INTO WJ021 (saup_021, code_021, name_021, sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@saup, @code_021, @name_021, @sys_user, CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))",
                            new { code_021 = code, name_021 = name, sys_user = AppGlobals.EmpCd, saup = AppGlobals.SaupCd });
                    }
                    else
                    {
                        // An existing row keeps its key columns. The name is rewritten and
                        // sys_update gets the current server time in the same text format.
                        conn.Execute(
                            "UPDATE WJ021 SET " +
                            "  name_021   = @name_021, " +
                            "  sys_delete = @sys_user, " +
                            "  sys_update = CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) " +
                            "WHERE saup_021 = @saup AND code_021 = @code_021",
                            new { name_021 = name, sys_user = AppGlobals.EmpCd, saup = AppGlobals.SaupCd, code_021 = code });
                    }
                }
                // ProSearch reloads the grid and fills the inputs from its first row, then ProNew
                // clears them. After a save, the inputs are therefore empty with focus on txtCode.
                ProSearch();
                ProNew();
            }
            catch (Exception ex)
            {
                // On failure nothing is reloaded, so the typed values stay in the inputs for
                // another attempt.
                ErrorLogger.Log("frmDN0021.ProSave", ex);
                MessageBox.Show("저장이 되지 않았습니다. 확인바랍니다." + Environment.NewLine + ex.Message,
                    "대분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        // ── 삭제 ───────────────────────────────────────────────────────

        public void ProDelete()
        {
            // The code comes from txtCode, not from the grid selection, so whatever code is in
            // that box is the one deleted.
            string code = txtCode.Text.Trim();
            if (string.IsNullOrWhiteSpace(code))
            {
                MessageBox.Show("삭제할 자료가 없습니다. 확인바랍니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                dgv.Focus();
                return;
            }

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Execute returns the number of rows removed; zero means no row with this code
                    // existed for the business key.
                    int affected = conn.Execute(
                        "DELETE FROM WJ021 WHERE saup_021 = @saup AND code_021 = @code",
                        new { saup = AppGlobals.SaupCd, code });

                    if (affected >= 1)
                    {
                        MessageBox.Show("코드 " + code + " 를 삭제하였습니다.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // The order is the reverse of ProSave. ProNew clears first, then ProSearch
                        // loads the first remaining row into the inputs, or calls ProNew again
                        // when no rows remain.
                        ProNew();
                        ProSearch();
                    }
                    else
                    {
                        MessageBox.Show("삭제가 되지 않았습니다. 확인바랍니다.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0021.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, "대분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ── 그리드 이벤트 ──────────────────────────────────────────────

        private void dgv_SelectionChanged(object sender, EventArgs e)
        {
            // A row without a code in its Tag is ignored. Each selection change triggers a fresh
            // database read through LoadRowToInput.
            if (dgv.SelectedRows.Count == 0) return;
            string code = dgv.SelectedRows[0].Tag?.ToString();
            if (!string.IsNullOrWhiteSpace(code)) LoadRowToInput(code);
        }

        /// <summary>
        /// Width changes are ignored until Shown, so fill sizing and RestoreSettings do not write
        /// to the registry during startup. After that, each width change saves all settings.
        /// </summary>
        private void dgv_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!_formShown) return;
            SaveAllSettings();
        }

        // ── 입력 필드 이벤트 ───────────────────────────────────────────

        private void txtCode_GotFocus(object sender, EventArgs e)
        {
            // Selecting all the text on entry lets the next keystroke replace the current code.
            txtCode.SelectAll();
            lblStatus.Text = "코드를 입력합니다.영숫자(3)  >> 쓰트로 이동시는 End를";
        }

        /// <summary>
        /// An empty box is left as is. Otherwise the text is forced to uppercase, matching the
        /// uppercasing ProSave applies before saving.
        /// </summary>
        private void txtCode_LostFocus(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtCode.Text))
                txtCode.Text = txtCode.Text.ToUpper();
        }

        /// <summary>
        /// Enter or Tab moves focus to txtName, and the key is marked handled and suppressed so the
        /// text box does not receive it. End moves focus to the grid.
        /// </summary>
        private void txtCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter/Tab으로 이름 필드 이동
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
            {
                txtName.Focus();
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.End) dgv.Focus();
        }


        /// <summary>
        /// Same select-all behaviour as txtCode, plus an input hint in the status bar.
        /// </summary>
        private void txtName_GotFocus(object sender, EventArgs e)
        {
            txtName.SelectAll();
            lblStatus.Text = "분류명을 입력합니다. 한글(15), 영문(30)";
        }

        /// <summary>
        /// Enter is always swallowed. The save runs only if btnSave is usable under the permissions
        /// and the user confirms, so without save permission Enter does nothing.
        /// </summary>
        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter 시 저장 다이얼로그
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (btnSave.Visible && btnSave.Enabled &&
                    MessageBox.Show("저장 하겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProSave();
                return;
            }
            if (e.KeyCode == Keys.End) dgv.Focus();
        }

        // ── 버튼 핸들러 ────────────────────────────────────────────────

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// These toolbar handlers are attached by the button property setters. Save and delete ask
        /// for confirmation first, as the F8 and F11 keys do.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)    => ProNew();

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete();
        }

        /// <summary>
        /// Close asks first, as Escape does; closing then runs frmDN0021_FormClosed, which saves
        /// settings.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) Close();
        }

        // ── AppFontManager / Registry ──────────────────────────────────

        public void ApplyFont()
        {
            // Reads the shared font settings once. Toolbar items and column headers are always
            // bold, while cells follow AppFontManager.FontBold.
            string fn = AppFontManager.FontName;
            float  fs = AppFontManager.FontSize;
            var    normalStyle = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            foreach (ToolStripItem item in tsMain.Items)
                item.Font = new Font(fn, fs, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
            dgv.DefaultCellStyle.Font              = new Font(fn, fs, normalStyle);
            dgv.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs, normalStyle);
            dgv.Font        = new Font(fn, fs, normalStyle);
            // Rows already in the grid keep their old height, so each one is reset to 24 along
            // with the template used for new rows.
            dgv.RowTemplate.Height = 24;
            foreach (DataGridViewRow row in dgv.Rows) row.Height = 24;
        }

        /// <summary>
        /// CreateSubKey creates the key if it is absent. Bounds are stored only in the Normal
        /// state, so a maximized window keeps the last normal position and size for the next
        /// restore. The state and each column width (COL_W_0, COL_W_1, ...) are written every time,
        /// and failures are only logged.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using (var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (WindowState == FormWindowState.Normal)
                    {
                        rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                        rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                        rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                        rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                    }
                    rk.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0021.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                // A missing key means nothing was saved yet, so the size from
                // InitializeComponent_Impl and the Normal state are kept.
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    // Each value falls back to its own default when it is missing or cannot be
                    // parsed.
                    int w = RegGetInt(rk, "FORM_WIDTH", 700);
                    int h = RegGetInt(rk, "FORM_HEIGHT", 500);
                    int l = RegGetInt(rk, "FORM_LEFT", 100);
                    int t = RegGetInt(rk, "FORM_TOP", 100);
                    // The size is raised to at least MinimumSize (800x500), so a stored or default
                    // 700x500 becomes 800x500.
                    w = Math.Max(w, MinimumSize.Width);
                    h = Math.Max(h, MinimumSize.Height);
                    var wa = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                    // The stored position must lie between 0 and the primary working-area size
                    // minus 200. For example, on a 1920-wide area a left of 1800 exceeds 1720 and
                    // is reset to 100; negative values are also reset to 100.
                    if (l < 0 || l > wa.Width  - 200) l = 100;
                    if (t < 0 || t > wa.Height - 200) t = 100;
                    SetBounds(l, t, w, h);
                    // Only Maximized is restored; any other stored state, including minimized,
                    // opens as Normal.
                    if (RegGetInt(rk, "FORM_STATE", 0) == (int)FormWindowState.Maximized)
                        WindowState = FormWindowState.Maximized;
                    else
                        WindowState = FormWindowState.Normal;

                    // 컬럼 너비 복원
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        // Widths are restored only when COL_W_0 exists, and the grid-level
                        // auto-size mode is set to None first so the stored widths can apply.
                        // Values of 10 or less, including the 0 default for a missing entry, leave
                        // that column's width unchanged.
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < dgv.Columns.Count; i++)
                        {
                            int cw = RegGetInt(rk, $"COL_W_{i}", 0);
                            if (cw > 10) dgv.Columns[i].Width = cw;
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0021.RestoreSettings", ex); }
        }

        /// <summary>
        /// Accepts any stored value whose text parses as an int, so both DWord values and numeric
        /// strings work. Missing or non-numeric values return defaultVal.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            if (int.TryParse(v.ToString(), out int r)) return r;
            return defaultVal;
        }

        /// <summary>
        /// Finds the first row whose Tag equals code, treating a null Tag or null code as an empty
        /// string, and makes it the selected and current row. If no row matches, the selection is
        /// left as it is.
        /// </summary>
        private void SelectGridRow(string code)
        {
            foreach (DataGridViewRow row in dgv.Rows)
                if ((row.Tag?.ToString() ?? "") == (code ?? ""))
                {
                    dgv.ClearSelection(); row.Selected = true;
                    dgv.CurrentCell = row.Cells[0]; return;
                }
        }

        // ── UI ─────────────────────────────────────────────────────────

        private void InitializeComponent_Impl()
        {
            // Assigning through the properties (tsMain, btnSearch, dgv, txtCode and so on) runs
            // their setters, which attach the Click, SelectionChanged, ColumnWidthChanged, focus
            // and key handlers. Assigning the backing fields directly would leave those controls
            // without handlers.
            tsMain     = new ToolStrip();
            btnSearch  = new ToolStripButton();
            btnNew     = new ToolStripButton();
            btnSave    = new ToolStripButton();
            btnDelete  = new ToolStripButton();
            btnClose   = new ToolStripButton();
            pnlInput   = new Panel();
            dgv        = new DataGridView();
            stBar      = new StatusStrip();
            lblStatus  = new ToolStripStatusLabel();
            txtCode    = new TextBox();
            txtName    = new TextBox();

            // Layout is suspended while properties are set and resumed at the end, so docking is
            // computed once.
            SuspendLayout();

            Text            = "대분류";
            // The Tag matches the key passed to RemoveMenuTab when the form closes.
            Tag             = "FRMDN0021";
            Font            = new Font("굴림", 10F, FontStyle.Bold);
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            // MinimumSize is also the floor RestoreSettings applies to stored sizes.
            MinimumSize     = new Size(800, 500);
            KeyPreview      = true;
            ImeMode         = ImeMode.Hangul;
            WindowState     = FormWindowState.Normal;
            Size            = new Size(1300, 800);

            tsMain.BackColor    = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            tsMain.Padding      = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer     = new DarkRenderer();

            // Each button gets its label, a runtime-drawn icon and a colour from ToolBarHelper.
            // The BackColor assignments that follow are the last values written to the buttons.
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)",   DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew,    "입력(F7)",   DrawIcon_New(),    ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave,   "저장(F8)",   DrawIcon_Save(),   ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)",  DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnClose,  "종료(ESC)",  DrawIcon_Close(),  ToolBarHelper.TbColorClose);
            btnSearch.BackColor  = Color.FromArgb( 30, 100, 200);
            btnNew.BackColor     = Color.FromArgb( 40, 140,  60);
            btnSave.BackColor    = Color.FromArgb( 20,  40, 120);
            btnDelete.BackColor  = Color.FromArgb(190,  30,  30);
            btnClose.BackColor   = Color.FromArgb(140,  30,  30);
            // This array sets the toolbar's left-to-right order, with separators between search,
            // the edit actions and close.
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnNew, btnSave, btnDelete, new ToolStripSeparator(),
                btnClose });

            pnlInput.Dock      = DockStyle.Top;
            pnlInput.Height    = 54;
            pnlInput.BackColor = Color.FromArgb(230, 235, 248);
            pnlInput.Padding   = new Padding(0, 2, 4, 2);

            var lblCode = new Label
            {
                Text      = "코드",
                Location  = new Point(0, 2), Size = new Size(100, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font      = new Font("굴림", 10F, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle
            };
            txtCode.Location    = new Point(0,  26);
            txtCode.Size        = new Size(100, 24);
            // Codes are at most three characters and are uppercased as they are typed.
            txtCode.MaxLength   = 3;
            txtCode.CharacterCasing = CharacterCasing.Upper;
            txtCode.Font        = new Font("굴림", 10F, FontStyle.Bold);
            txtCode.BackColor   = Color.White;

            var lblName = new Label
            {
                Text      = "대분류명",
                Location  = new Point(100, 2), Size = new Size(240, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font      = new Font("굴림", 10F, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle
            };
            txtName.Location = new Point(100, 26);
            txtName.Size     = new Size(240, 24);
            // Names are capped at 15 characters.
            txtName.MaxLength = 15;
            txtName.Font     = new Font("굴림", 10F, FontStyle.Bold);
            txtName.BackColor = Color.White;
            txtName.Anchor   = AnchorStyles.Top | AnchorStyles.Left;

            pnlInput.Controls.AddRange(new Control[] { lblCode, txtCode, lblName, txtName });

            // The grid is read-only with single full-row selection, so SelectedRows[0] in
            // dgv_SelectionChanged is the one selected row.
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor          = Color.White;
            dgv.BorderStyle              = BorderStyle.None;
            dgv.RowHeadersVisible        = false;
            dgv.AllowUserToAddRows       = false;
            dgv.AllowUserToDeleteRows    = false;
            dgv.ReadOnly                 = true;
            dgv.SelectionMode            = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect              = false;
            dgv.Font                     = new Font("굴림", 10F, FontStyle.Bold);
            dgv.GridColor                = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle          = DataGridViewCellBorderStyle.SingleHorizontal;
            // Grid-level Fill sizing stays in effect until RestoreSettings switches it to None
            // when stored widths exist.
            dgv.AutoSizeColumnsMode      = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.EnableHeadersVisualStyles= false;
            dgv.ColumnHeadersHeight      = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height       = 24;
            dgv.AllowUserToResizeColumns = true;

            var hs = dgv.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor       = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor       = Color.Black;

            // The code column starts at a fixed 80 pixels and the name column fills the rest.
            // Sorting is disabled, so rows stay in the code_021 order ProSearch read them in.
            dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                new DataGridViewTextBoxColumn { HeaderText = "코드",
                    ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable,
                    Width = 80, MinimumWidth = 40,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    DefaultCellStyle = new DataGridViewCellStyle {
                        Alignment=DataGridViewContentAlignment.MiddleLeft,Padding=new Padding(4,0,4,0) } },
                new DataGridViewTextBoxColumn { HeaderText = "분류명",
                    ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, MinimumWidth = 80,
                    DefaultCellStyle = new DataGridViewCellStyle {
                        Alignment=DataGridViewContentAlignment.MiddleLeft,Padding=new Padding(4,0,4,0) } },
            });
            GridStyleHelper.ShowRowNumbers(dgv);

            stBar.BackColor  = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is applied from the last-added control back to the first. The status bar and
            // toolbar take their edges first, then the input panel at the top, and the grid, added
            // first, fills what remains.
            Controls.Add(dgv);
            Controls.Add(pnlInput);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        // ── 아이콘 (16×16 픽셀 아트) ─────────────────────────────────

        private Image DrawIcon_Search()
        {
            // Each icon is drawn at runtime on a transparent 16x16 bitmap: a magnifier here, then
            // a plus, a disk, and crosses for delete and close.
            var bmp = new Bitmap(16,16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var p=new Pen(Color.White,2f)) { g.DrawEllipse(p,1,1,9,9); g.DrawLine(p,9,9,14,14); }
            }
            return bmp;
        }
        private Image DrawIcon_New()
        {
            var bmp = new Bitmap(16,16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var p=new Pen(Color.White,2f)) { g.DrawLine(p,8,2,8,14); g.DrawLine(p,2,8,14,8); }
            }
            return bmp;
        }
        private Image DrawIcon_Save()
        {
            var bmp = new Bitmap(16,16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var b=new SolidBrush(Color.White)) g.FillRectangle(b,2,2,12,12);
                // The cut-outs use the toolbar background colour (51, 68, 100), so they read as
                // holes in the white square.
                using (var b=new SolidBrush(Color.FromArgb(51,68,100)))
                { g.FillRectangle(b,4,2,6,5); g.FillRectangle(b,3,9,10,5); }
            }
            return bmp;
        }
        private Image DrawIcon_Delete()
        {
            var bmp = new Bitmap(16,16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var p=new Pen(Color.White,2f)) { g.DrawLine(p,3,3,13,13); g.DrawLine(p,13,3,3,13); }
            }
            return bmp;
        }
        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16,16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                // Light red distinguishes the close cross from the white delete cross.
                using (var p=new Pen(Color.FromArgb(255,120,120),2f)) { g.DrawLine(p,3,3,13,13); g.DrawLine(p,13,3,3,13); }
            }
            return bmp;
        }

        /// <summary>
        /// components is not assigned in this class, so the null check guards the Dispose call;
        /// base.Dispose runs even if that call throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Has no body. All construction happens in InitializeComponent_Impl, which the constructor
        /// calls right after this method.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ── 필드 ───────────────────────────────────────────────────────
        private IContainer components;
        /// <summary>
        /// Backing fields for the controls whose properties manage event subscriptions. pnlInput,
        /// stBar and lblStatus have no handlers and stay plain fields.
        /// </summary>
        private ToolStrip            _tsMain;
        private ToolStripButton      _btnSearch, _btnNew, _btnSave, _btnDelete, _btnClose;
        private Panel                pnlInput;
        private DataGridView         _dgv;
        private StatusStrip          stBar;
        private ToolStripStatusLabel lblStatus;
        private TextBox _txtCode, _txtName;

        private ToolStrip            tsMain    { get => _tsMain;   set => _tsMain=value; }
        /// <summary>
        /// Each setter detaches its handler from the old control before storing the new one and
        /// attaches it to the new one. Reassigning a control moves the event wiring with it, and
        /// assigning null only detaches.
        /// </summary>
        private ToolStripButton      btnSearch {
            get => _btnSearch;
            set { if (_btnSearch!=null) _btnSearch.Click-=btnSearch_Click; _btnSearch=value; if (_btnSearch!=null) _btnSearch.Click+=btnSearch_Click; }
        }
        private ToolStripButton      btnNew {
            get => _btnNew;
            set { if (_btnNew!=null) _btnNew.Click-=btnNew_Click; _btnNew=value; if (_btnNew!=null) _btnNew.Click+=btnNew_Click; }
        }
        private ToolStripButton      btnSave {
            get => _btnSave;
            set { if (_btnSave!=null) _btnSave.Click-=btnSave_Click; _btnSave=value; if (_btnSave!=null) _btnSave.Click+=btnSave_Click; }
        }
        private ToolStripButton      btnDelete {
            get => _btnDelete;
            set { if (_btnDelete!=null) _btnDelete.Click-=btnDelete_Click; _btnDelete=value; if (_btnDelete!=null) _btnDelete.Click+=btnDelete_Click; }
        }
        private ToolStripButton      btnClose {
            get => _btnClose;
            set { if (_btnClose!=null) _btnClose.Click-=btnClose_Click; _btnClose=value; if (_btnClose!=null) _btnClose.Click+=btnClose_Click; }
        }
        /// <summary>
        /// Wires both SelectionChanged and ColumnWidthChanged, so a replaced grid still loads
        /// inputs on selection and saves widths.
        /// </summary>
        private DataGridView         dgv {
            get => _dgv;
            set { if (_dgv!=null) { _dgv.SelectionChanged-=dgv_SelectionChanged; _dgv.ColumnWidthChanged-=dgv_ColumnWidthChanged; }
                  _dgv=value;
                  if (_dgv!=null) { _dgv.SelectionChanged+=dgv_SelectionChanged; _dgv.ColumnWidthChanged+=dgv_ColumnWidthChanged; } }
        }
        /// <summary>
        /// txtCode gets focus, lost-focus and key handlers. txtName below has no LostFocus handler,
        /// so its text is not uppercased.
        /// </summary>
        private TextBox txtCode {
            get => _txtCode;
            set { if (_txtCode!=null) { _txtCode.GotFocus-=txtCode_GotFocus; _txtCode.LostFocus-=txtCode_LostFocus; _txtCode.KeyDown-=txtCode_KeyDown; }
                  _txtCode=value;
                  if (_txtCode!=null) { _txtCode.GotFocus+=txtCode_GotFocus; _txtCode.LostFocus+=txtCode_LostFocus; _txtCode.KeyDown+=txtCode_KeyDown; } }
        }
        private TextBox txtName {
            get => _txtName;
            set { if (_txtName!=null) { _txtName.GotFocus-=txtName_GotFocus; _txtName.KeyDown-=txtName_KeyDown; }
                  _txtName=value;
                  if (_txtName!=null) { _txtName.GotFocus+=txtName_GotFocus; _txtName.KeyDown+=txtName_KeyDown; } }
        }

        // inner type
        private class Wj021Row { public string code_021 { get; set; } public string name_021 { get; set; } }
    }
}
