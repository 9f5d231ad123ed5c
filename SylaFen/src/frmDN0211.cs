/*
 * Keeps a small code-and-name table, WJ0211, for the business unit in AppGlobals.SaupCd: a grid
 * lists its rows and two text boxes edit one row at a time. Toolbar buttons and function keys call
 * search, new, save, delete, print and Excel. Load hides buttons from a per-user flag string in
 * MENU021, then restores window bounds and column widths from the registry. Shown sets _formShown
 * and fills the grid. Picking a grid row copies its code and name into the text boxes, and save
 * and delete work only from those boxes. Each save or delete reloads the grid, then clears the
 * inputs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core;
using Dapper;

namespace SylaFen
{
    // ═══════════════════════════════════════════════════════════════════════════
    // frmDN0211  포스그룹
    // DB:  WJ0211 (code_0211, name_0211)
    // - MENU021 권한 체크
    // ═══════════════════════════════════════════════════════════════════════════
    public class frmDN0211 : Form
    {
        /// <summary>
        /// HKEY_CURRENT_USER subkey that SaveAllSettings writes and RestoreSettings reads. It holds
        /// FORM_* bounds and state plus one COL_W_n value per grid column. Both methods must use
        /// this same path for settings to round-trip.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0211";

        /// <summary>
        /// Nothing is ever added to this container, because InitializeComponent is empty, so
        /// Dispose finds it null and skips it.
        /// </summary>
        private System.ComponentModel.IContainer? components;

        // ── 입력 / 상태바 ───────────────────────────────────────────────────
        private Panel             pnlInput    = null!;
        private StatusStrip       stBar       = null!;
        /// <summary>
        /// The one status line, overwritten in turn by search, new, save, delete and the two
        /// GotFocus hints.
        /// </summary>
        private ToolStripStatusLabel lblStatus = null!;

        public frmDN0211()
        {
            InitializeComponent();
            // Builds every control and assigns them through the wiring properties at the end of
            // the class. It must run before Load, because ApplyMenuPermission and RestoreSettings
            // dereference the buttons and _dgv.
            InitializeComponent_Impl();

            // Resize is hooked only after InitializeComponent_Impl has set Size, so building the
            // form does not reach frmDN0211_Resize.
            Load      += frmDN0211_Load;
            Shown     += frmDN0211_Shown;
            FormClosed += frmDN0211_FormClosed;
            Resize    += frmDN0211_Resize;
        }

        // ═══════════════════════════════════════════════════════════════════
        // 이벤트
        // ═══════════════════════════════════════════════════════════════════

        private void frmDN0211_Load(object? sender, EventArgs e)
        {
            // Runs before the form is first painted, so buttons hidden by MENU021 never appear.
            // RestoreSettings then calls SetBounds and sets WindowState, which raise Resize, but
            // _formShown is still false, so nothing is written back yet.
            ApplyMenuPermission();
            RestoreSettings();
        }

        private void frmDN0211_Shown(object? sender, EventArgs e)
        {
            _formShown = true;        // ★ 이 줄이 없으면 저장 로직 전체 무력화
            ProSearch();              // ★ btnSearch_Click 대신 직접 호출
            // When focus moves here, txtCode_GotFocus replaces the status text with the code-input
            // hint and selects any text.
            txtCode.Focus();
        }

        private void frmDN0211_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized window's Left and Top are not the user's layout, so bounds are kept only
            // from normal or maximized states.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (MdiParent as SylaFen.frmMain)?.RemoveMenuTab("FRMDN0211");
        }

        private void frmDN0211_Resize(object? sender, EventArgs e)
        {
            if (!_formShown) return;          // ← 초기화 전 차단
            // Same rule as on close: minimized bounds are never written.
            if (WindowState == FormWindowState.Minimized) return;
            // Writes on every Resize event after Shown, including each step of a drag, so the
            // registry holds the latest bounds and column widths.
            SaveAllSettings();
        }

        // ── ★ Utility Key 처리 ──────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused control sees the key. Each function key acts only when its
            // button is both visible and enabled, so keys obey the same MENU021 hiding as the
            // toolbar. Returning true consumes the key; unmatched keys fall through to the base
            // handler. Escape closes the form whatever the state of btnClose.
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
                        // Same confirmation as btnSave_Click. The key is consumed even when the
                        // user answers No, so it never reaches the focused text box.
                        if (MessageBox.Show("저장 하겠습니까?", "확인",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                            == DialogResult.Yes)
                            ProSave();
                        return true;
                    }
                    break;
                case Keys.F11:
                    if (btnDelete.Visible && btnDelete.Enabled) { ProDelete(); return true; }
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
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ═══════════════════════════════════════════════════════════════════
        // MENU021 권한
        // ═══════════════════════════════════════════════════════════════════
        private void ApplyMenuPermission()
        {
            // A failed query or connection is only logged, and every button stays visible as
            // built.
            try
            {
                string useKey = "";
                using var conn = DbHelper.GetMainConnection();
                // QueryFirstOrDefault gives null when no MENU021 row matches this business unit,
                // permission employee and program id.
                useKey = conn.QueryFirstOrDefault<string>(
                    @"SELECT TOP 1 use_key FROM MENU021 " +
                    @" WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                    new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0211" });

                // No row, or an empty flag string, leaves all buttons visible.
                if (string.IsNullOrEmpty(useKey)) return;

                // Positions are 1-based. For example, "110101" shows Search and New, hides Save,
                // shows Delete, hides Print and Print Setup, and shows Excel. btnClose is never
                // governed by the flags.
                btnSearch.Visible    = GetBit(useKey, 1);
                btnNew.Visible       = GetBit(useKey, 2);
                btnSave.Visible      = GetBit(useKey, 3);
                btnDelete.Visible    = GetBit(useKey, 4);
                btnPrint.Visible     = GetBit(useKey, 5);
                // Print Setup has no position of its own and follows Print's flag at position 5.
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible     = GetBit(useKey, 6);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0211.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Flag lookup that defaults to visible. A null or empty string, or an index past its end,
        /// returns true. Only the character '0' hides a button, so "1", "Y" or any other character
        /// shows it. Example: GetBit("11", 4) is true because position 4 does not exist.
        /// </summary>
        private static bool GetBit(string? useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey[idx - 1] != '0';
        }

        // ═══════════════════════════════════════════════════════════════════
        // 조회
        // ═══════════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            try
            {
                // Cleared before the query, so a failing query leaves an empty grid and the error
                // box.
                _dgv.Rows.Clear();

                using var conn = DbHelper.GetMainConnection();
                // Dapper maps result columns to Wj0211Row properties by name, so the property
                // names must stay identical to code_0211 and name_0211. AsList materializes every
                // row before the grid is filled.
                var rows = conn.Query<Wj0211Row>(
                    @"SELECT code_0211, name_0211
                       FROM WJ0211
                      WHERE saup_0211 = @Saup
                      ORDER BY code_0211",
                    new { Saup = AppGlobals.SaupCd }).AsList();

                // Running 1-based number for the No column only; it is not stored anywhere.
                int no = 0;
                foreach (var r in rows)
                {
                    no++;
                    // The value order must follow the column order: No, code, name.
                    // dgv_SelectionChanged reads cells 1 and 2.
                    int rowIdx = _dgv.Rows.Add(
                        no,
                        r.code_0211,
                        r.name_0211);
                    // The code is kept in Tag so SelectGridRow can find a row without depending on
                    // the displayed cell text.
                    _dgv.Rows[rowIdx].Tag = r.code_0211;
                }

                // "#,##0" groups thousands, so 1234 rows show as "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {_dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0211.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ═══════════════════════════════════════════════════════════════════
        // 신규
        // ═══════════════════════════════════════════════════════════════════
        private void ProNew()
        {
            // Clears only the inputs; the grid and database are untouched. Save decides between
            // insert and update by code, so clearing is what starts a fresh entry.
            txtCode.Text = "";
            txtName.Text = "";
            txtCode.Focus();
            lblStatus.Text = "  신규 입력 준비";
        }

        // ═══════════════════════════════════════════════════════════════════
        // 저장
        // ═══════════════════════════════════════════════════════════════════
        private void ProSave()
        {
            // Trimmed and uppercased, so " ab " is both looked up and stored as "AB". The name is
            // only trimmed.
            string code = txtCode.Text.Trim().ToUpper();
            string name = txtName.Text.Trim();

            // Both fields are required. Focus goes to the first empty one and nothing is sent to
            // the database.
            if (code.Length == 0)
            {
                MessageBox.Show("코드가 입력되지 않았습니다. 저장을 할 수 없습니다.",
                    "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCode.Focus();
                return;
            }
            if (name.Length == 0)
            {
                MessageBox.Show("관리명이 입력되지 않았습니다. 저장을 할 수 없습니다.",
                    "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtName.Focus();
                return;
            }

            try
            {
                using var conn = DbHelper.GetMainConnection();

                // Counts rows with this business unit and code. Any count above zero takes the
                // update branch; zero inserts.
                int exists = conn.ExecuteScalar<int>(
                    @"SELECT COUNT(*) FROM WJ0211 WHERE saup_0211 = @Saup AND code_0211 = @Code",
                    new { Saup = AppGlobals.SaupCd, Code = code });

                if (exists > 0)
                {
                    // Only the name and the sys_user/sys_update audit columns change, so
                    // sys_insert keeps its original time. Style 20 of CONVERT gives text in the
                    // form yyyy-mm-dd hh:mi:ss.
                    conn.Execute(
                        @"UPDATE WJ0211 SET
                            name_0211 = @Name,
                            sys_user  = @User,
                            sys_update = CONVERT(VARCHAR(50), GETDATE(), 20)
                          WHERE saup_0211 = @Saup AND code_0211 = @Code",
                        new {
                            Saup = AppGlobals.SaupCd,
                            Code = code,
                            Name = name,
                            User = AppGlobals.EmpCd
                        });
                }
                else
                {
                    // A new row gets the same current timestamp text in sys_insert, sys_update and
                    // sys_delete.
                    conn.Execute(
                        @"INSERT INTO WJ0211
                            (saup_0211, code_0211, name_0211, sys_user, sys_insert, sys_update, sys_delete)
                          VALUES (@Saup, @Code, @Name, @User,
                            CONVERT(VARCHAR(50), GETDATE(), 20),
                            CONVERT(VARCHAR(50), GETDATE(), 20),
                            CONVERT(VARCHAR(50), GETDATE(), 20))",
                        new {
                            Saup = AppGlobals.SaupCd,
                            Code = code,
                            Name = name,
                            User = AppGlobals.EmpCd
                        });
                }

                lblStatus.Text = "  저장 완료 — " + code;
                // Reload, then SelectGridRow, then ProNew. Selecting the saved row raises
                // SelectionChanged, which copies it into the text boxes, and ProNew then clears
                // them again. The row stays highlighted while the inputs are ready for the next
                // entry.
                ProSearch();
                SelectGridRow(code);
                ProNew();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0211.ProSave", ex);
                MessageBox.Show("저장이 되지 않았습니다." + Environment.NewLine + ex.Message,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ═══════════════════════════════════════════════════════════════════
        // 삭제
        // ═══════════════════════════════════════════════════════════════════
        private void ProDelete()
        {
            // Trimmed but not uppercased. The code normally arrives here from the grid via
            // dgv_SelectionChanged.
            string code = txtCode.Text.Trim();
            if (code.Length == 0)
            {
                MessageBox.Show("삭제할 자료가 없습니다. 확인바랍니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Button2 is the No button of a YesNo set, so an accidental Enter does not delete.
            if (DeleteConfirm.Show($"코드 [{code}] 를 삭제하시겠습니까?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Removes the row for this business unit and code. A code with no row affects
                // nothing and raises no error; the affected-row count is not checked.
                conn.Execute(
                    "DELETE FROM WJ0211 WHERE saup_0211 = @Saup AND code_0211 = @Code",
                    new { Saup = AppGlobals.SaupCd, Code = code });

                lblStatus.Text = "  삭제 완료 — " + code;
                ProSearch();
                // Clears the inputs so the deleted code is no longer in txtCode.
                ProNew();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0211.ProDelete", ex);
                MessageBox.Show("삭제가 되지 않았습니다." + Environment.NewLine + ex.Message,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ═══════════════════════════════════════════════════════════════════
        // 인쇄 / 엑셀
        // ═══════════════════════════════════════════════════════════════════
        private void ProPrint()
        {
            // Print and Excel both take their condition line from BuildReportCondition, which
            // returns an empty string. The helper also gets the form, the grid and the window
            // title.
            string cond = BuildReportCondition();
            GridReportHelper.PrintGrid(this, _dgv, Text, cond);
        }

        private string BuildReportCondition()
        {
            return "";
        }

        private void ProExcel()
        {
            // Exports the grid as it currently stands, with the form title and the same empty
            // condition text as printing.
            GridReportHelper.ExcelExport(
                this,
                _dgv,
                Text,
                BuildReportCondition());
        }
        private void ProPrintSetup()
        {
            try
            {
                // Any exception from showing the dialog is swallowed, and the `using` disposes the
                // dialog after it closes.
                using var pd = new PrintDialog();
                pd.ShowDialog(this);
            }
            catch { /* ignore */ }
        }

        // ═══════════════════════════════════════════════════════════════════
        // 버튼 핸들러
        // ═══════════════════════════════════════════════════════════════════
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnNew_Click(object? sender, EventArgs e)    => ProNew();

        /// <summary>
        /// Save has three entry points: this button, F8 and Enter in txtName. Each asks the same
        /// Yes/No question before ProSave.
        /// </summary>
        private void btnSave_Click(object? sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private void btnDelete_Click(object? sender, EventArgs e)     => ProDelete();
        private void btnPrint_Click(object? sender, EventArgs e)      => ProPrint();
        private void btnExcel_Click(object? sender, EventArgs e)      => ProExcel();
        private void btnPrintSetup_Click(object? sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click(object? sender, EventArgs e)      => Close();

        private void dgv_SelectionChanged(object? sender, EventArgs e)
        {
            // Guards the moments when the grid has no current row, such as after Rows.Clear.
            if (dgv.CurrentRow == null) return;
            if (dgv.CurrentRow.Index < 0) return;
            // Cell 0 is the No column, so 1 and 2 are code and name. A null cell becomes "". This
            // copy is what makes a later save update, or a delete remove, the selected row.
            txtCode.Text = dgv.CurrentRow.Cells[1].Value?.ToString() ?? "";
            txtName.Text = dgv.CurrentRow.Cells[2].Value?.ToString() ?? "";
        }

        private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // A header double-click has RowIndex -1 and is ignored. Otherwise the row is already
            // selected and copied, so focus goes straight to the name for editing.
            if (e.RowIndex < 0) return;
            txtName.Focus();
        }

        /// <summary>
        /// Linear search on the Tag set by ProSearch, using an exact, case-sensitive string
        /// comparison. ProSave passes the uppercased code. With no match, the selection is left as
        /// it is.
        /// </summary>
        private void SelectGridRow(string? code)
        {
            foreach (DataGridViewRow r in dgv.Rows)
            {
                // A null Tag and a null code both compare as "", so neither throws.
                string? c = r.Tag?.ToString() ?? "";
                if (c == (code ?? ""))
                {
                    dgv.ClearSelection();
                    // Setting the row and CurrentCell raises SelectionChanged, which fills txtCode
                    // and txtName from this row. Setting CurrentCell also scrolls the row into
                    // view.
                    r.Selected = true;
                    dgv.CurrentCell = r.Cells[0];
                    break;
                }
            }
        }

        private void txtCode_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                txtName.Focus();
                // Stops the Enter key from reaching the text box after focus moves to the name.
                e.SuppressKeyPress = true;
            }
        }

        private void txtName_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter in the name field is a save shortcut with the usual confirmation. The key
                // is suppressed whichever answer is given.
                if (MessageBox.Show("저장 하겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    ProSave();
                e.SuppressKeyPress = true;
            }
        }

        private void txtCode_GotFocus(object? sender, EventArgs e)
        {
            // The three-character hint matches txtCode.MaxLength of 3.
            lblStatus.Text = "  코드를 입력합니다. 영숫자(3자)";
            txtCode.SelectAll();
        }

        private void txtName_GotFocus(object? sender, EventArgs e)
        {
            // TextBox.MaxLength counts characters, and txtName allows 30.
            lblStatus.Text = "  관리명을 입력합니다. 한글(15), 영문(30)";
            txtName.SelectAll();
        }

        // ═══════════════════════════════════════════════════════════════════
        // 설정 저장 / 복원
        // ═══════════════════════════════════════════════════════════════════
        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it on first save.
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;

                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                // FormWindowState stored as its enum number: 0 normal, 1 minimized, 2 maximized.
                // RestoreSettings acts only on 2.
                rk.SetValue("FORM_STATE",  (int)WindowState, RegistryValueKind.DWord);

                // Widths are keyed by column index, so reordering or inserting columns changes
                // which column each saved width applies to.
                for (int i = 0; i < _dgv.Columns.Count; i++)
                    rk.SetValue($"COL_W_{i}", _dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0211.SaveAllSettings", ex);
            }
        }

        private void RestoreSettings()
        {
            try
            {
                // Opened read-only. A missing key means no save has happened yet, so the 1300x800
                // size from InitializeComponent_Impl stays.
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;

                // Each value falls back on its own default when missing or unparsable.
                int w  = RegGetInt(rk, "FORM_WIDTH",  900);
                int h  = RegGetInt(rk, "FORM_HEIGHT", 600);
                int l  = RegGetInt(rk, "FORM_LEFT",   100);
                int t  = RegGetInt(rk, "FORM_TOP",    100);

                // Raised to MinimumSize (800x500): a stored width of 600 becomes 800.
                w = Math.Max(w, MinimumSize.Width);
                h = Math.Max(h, MinimumSize.Height);

                // Position is checked against the primary screen's working area, with at least 200
                // pixels kept on screen. Example: with a 1920-wide area, a stored left of 1800
                // exceeds 1720 and is reset to 100; a negative left is reset too.
                var wa = Screen.PrimaryScreen!.WorkingArea;
                if (l < 0 || l > wa.Width  - 200) l = 100;
                if (t < 0 || t > wa.Height - 200) t = 100;

                SetBounds(l, t, w, h);

                int state = RegGetInt(rk, "FORM_STATE", 0);
                // Only a stored 2 restores maximized. 1 (minimized) or any other value opens
                // normal, so the form never starts minimized.
                WindowState = (state == 2) ? FormWindowState.Maximized : FormWindowState.Normal;

                // COL_W_0 marks that widths were saved once. Grid-level Fill is switched off so
                // the stored widths are not redistributed.
                if (rk.GetValue("COL_W_0") != null)
                {
                    _dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int i = 0; i < _dgv.Columns.Count; i++)
                    {
                        int wi = RegGetInt(rk, $"COL_W_{i}", 0);
                        // Widths of 10 or less are ignored, including the 0 returned for a missing
                        // value, so a column never collapses to nothing.
                        if (wi > 10) _dgv.Columns[i].Width = wi;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0211.RestoreSettings", ex);
            }
        }

        /// <summary>
        /// Reads through ToString and int.TryParse, so DWord and string values both work. A missing
        /// or non-numeric value yields defaultVal.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            object? v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int n) ? n : defaultVal;
        }

        // ═══════════════════════════════════════════════════════════════════
        // UI 생성
        // ═══════════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ── 툴바 ──────────
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnNew    = new ToolStripButton();
            btnSave   = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint  = new ToolStripButton();
            btnExcel  = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose  = new ToolStripButton();

            // ── 입력 패널 ──
            pnlInput = new Panel();
            txtCode  = new TextBox();
            txtName  = new TextBox();

            // ── 그리드 ──
            dgv = new DataGridView();

            // ── 상태바 ──
            stBar     = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout is suspended while every control is configured, then run once at the end.
            SuspendLayout();

            // ── Form ──
            Text             = "포스그룹"; // frmDN0211
            // The same key is passed to RemoveMenuTab when the form closes.
            Tag              = "FRMDN0211";
            BackColor        = Color.FromArgb(240, 242, 248);
            // No DPI scaling, so the fixed pixel positions of the labels and text boxes stay
            // exactly as written.
            AutoScaleMode    = AutoScaleMode.None;
            MinimumSize      = new Size(800, 500);
            // KeyPreview lets the form see keys before the focused control does.
            KeyPreview       = true;
            ImeMode          = ImeMode.Hangul;
            WindowState      = FormWindowState.Normal;
            // Starting size, replaced by RestoreSettings whenever the registry key exists.
            Size             = new Size(1300, 800);

            // ── tsMain ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding   = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer comes from project code; this file only installs it on the dark
            // toolbar.
            tsMain.Renderer  = new DarkRenderer();

            // Each caption names the key that ProcessCmdKey maps to the same action. Print Setup
            // reuses the print icon.
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)",    DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew,    "입력(F7)",    DrawIcon_New(),    ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave,   "저장(F8)",    DrawIcon_Save(),   ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)",   DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint,  "인쇄(F9)",    DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,  "엑셀(F10)",   DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,  "종료(ESC)",   DrawIcon_Close(),  ToolBarHelper.TbColorClose);

            // Buttons are grouped by separators: search; new/save/delete; print/setup/Excel;
            // close.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnNew,    btnSave, btnDelete,new ToolStripSeparator(),
                btnPrint,  btnPrintSetup, btnExcel,new ToolStripSeparator(),
                btnClose
            });

            // ── pnlInput ──
            pnlInput.Dock      = DockStyle.Top;
            pnlInput.Height    = 56;
            pnlInput.BackColor = Color.FromArgb(230, 235, 248);
            pnlInput.Padding   = new Padding(4, 4, 4, 4);

            // Each header label shares the x position and width of the text box below it (6/80 and
            // 86/280), so they line up as column headers.
            var lbl위 = new Label { Text = "코드", Location = new Point(6, 4), Size = new Size(80, 22),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Font = new Font("굴림", 9f, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle,
                    BackColor = Color.LightGray };
            var lblName = new Label { Text = "관리명", Location = new Point(86, 4), Size = new Size(280, 22),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Font = new Font("굴림", 9f, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle,
                    BackColor = Color.LightGray };

            txtCode.Location = new Point(6, 28);
            txtCode.Size = new Size(80, 24);
            // Three uppercase characters, and the IME is disabled so codes are typed directly
            // rather than composed.
            txtCode.MaxLength = 3;
            txtCode.CharacterCasing = CharacterCasing.Upper;
            txtCode.Font = new Font("굴림", 10f, FontStyle.Bold);
            txtCode.BackColor = Color.White;
            txtCode.ImeMode = ImeMode.Disable;

            txtName.Location = new Point(86, 28);
            txtName.Size = new Size(280, 24);
            txtName.MaxLength = 30;
            txtName.Font = new Font("굴림", 10f, FontStyle.Bold);
            txtName.BackColor = Color.White;
            // The name box opens in Hangul input mode, unlike the code box.
            txtName.ImeMode = ImeMode.Hangul;

            pnlInput.Controls.AddRange(new Control[] { lbl위, lblName, txtCode, txtName });

            // ── dgv ──
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle     = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows    = false;
            dgv.AllowUserToDeleteRows = false;
            // Read-only, full-row and single selection mean SelectionChanged always describes
            // exactly one row for the text boxes.
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect   = false;
            dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            // Grid-level Fill is overridden per column: No and code use None with fixed widths,
            // and the name column fills the remaining space.
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 24;
            dgv.AllowUserToResizeColumns = true;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // Column order fixes the indexes used elsewhere: 0 No, 1 code, 2 name, matching the
            // Rows.Add values and dgv_SelectionChanged.
            var colNo = new DataGridViewTextBoxColumn
            {
                HeaderText = "No", ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 40, MinimumWidth = 40,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter }
            };
            var colCode = new DataGridViewTextBoxColumn
            {
                HeaderText = "코드", ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic,
                Width = 100, MinimumWidth = 60,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter }
            };
            var colName = new DataGridViewTextBoxColumn
            {
                HeaderText = "관리명", ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, MinimumWidth = 100,
                DefaultCellStyle = new DataGridViewCellStyle {
                    Alignment = DataGridViewContentAlignment.MiddleLeft,
                    Padding   = new Padding(6, 0, 4, 0) }
            };
            dgv.Columns.AddRange(new DataGridViewColumn[] { colNo, colCode, colName });

            // ── stBar ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 폼에 조립 ──
            Controls.Add(dgv);        // Fill 먼저
            Controls.Add(pnlInput);   // Top
            Controls.Add(tsMain);     // Top
            Controls.Add(stBar);      // Bottom (자동)

            ResumeLayout(false);
            PerformLayout();

            // 이벤트 연결 (프로퍼티 setter에서 처리됨)
        }

        // ── 차별화 아이콘 (Path 기반) ─────────────────────────────────────
        private Image DrawIcon_Search()
        {
            // Each icon is a fresh 16x16 bitmap drawn in white on transparent for the dark
            // toolbar. The Graphics and Pen are disposed here, while the bitmap goes to its
            // button. ImageScalingSize of 20x20 scales it up when shown.
            var b = new Bitmap(16, 16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawEllipse(p, 1, 1, 9, 9);
            g.DrawLine(p, 9, 9, 14, 14);
            return b;
        }

        private Image DrawIcon_New()
        {
            // A plus sign drawn from two crossing 2-pixel lines through the centre.
            var b = new Bitmap(16, 16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawLine(p, 8, 2, 8, 14);
            g.DrawLine(p, 2, 8, 14, 8);
            return b;
        }

        private Image DrawIcon_Save()
        {
            // Outlined square with a small top rectangle and a lower rectangle, drawn with a
            // thinner 1.5-pixel pen.
            var b = new Bitmap(16, 16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 1.5f);
            g.DrawRectangle(p, 2, 2, 11, 11);
            g.DrawLine(p, 5, 2, 5, 6);
            g.DrawLine(p, 10, 2, 10, 6);
            g.DrawLine(p, 5, 6, 10, 6);
            g.DrawRectangle(p, 4, 9, 7, 4);
            return b;
        }

        private Image DrawIcon_Delete()
        {
            var b = new Bitmap(16, 16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawLine(p, 3, 3, 12, 12);
            g.DrawLine(p, 12, 3, 3, 12);
            return b;
        }

        private Image DrawIcon_Print()
        {
            // Three stacked rectangles: a top block, a wide body and a lower block.
            var b = new Bitmap(16, 16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 1.5f);
            g.DrawRectangle(p, 3, 2, 9, 4);
            g.DrawRectangle(p, 1, 6, 13, 6);
            g.DrawRectangle(p, 4, 9, 7, 5);
            return b;
        }

        private Image DrawIcon_Excel()
        {
            var b = new Bitmap(16, 16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawLine(p, 3, 3, 12, 12);
            g.DrawLine(p, 12, 3, 3, 12);
            return b;
        }

        private Image DrawIcon_Close()
        {
            var b = new Bitmap(16, 16);
            using var g = Graphics.FromImage(b);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawLine(p, 3, 3, 12, 12);
            g.DrawLine(p, 12, 3, 3, 12);
            return b;
        }

        // ═══════════════════════════════════════════════════════════════════
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The finally clause makes sure the base form is disposed even if disposing the
            // container throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Left empty; all control creation is in InitializeComponent_Impl.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Set only in the Shown handler. Until then frmDN0211_Resize writes nothing, so sizes
        /// applied during Load are never saved over the stored ones.
        /// </summary>
        private bool _formShown  = false;  // ★ Shown 완료 후에만 저장 허용
        // ── 필드 선언 ─────────────────────────────────────────────────────
        private ToolStrip _tsMain = null!;
        /// <summary>
        /// Plain wrapper with no event wiring, unlike the button and text box properties below.
        /// </summary>
        private ToolStrip tsMain { get { return _tsMain; } set { _tsMain = value; } }

        private ToolStripButton _btnSearch = null!;
        /// <summary>
        /// The setter moves the Click handler from the old button to the new one. Assigning a new
        /// ToolStripButton in InitializeComponent_Impl is therefore what connects btnSearch_Click.
        /// Reassigning the same instance removes and re-adds the handler, so it never fires twice.
        /// </summary>
        private ToolStripButton btnSearch
        {
            get { return _btnSearch; }
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                  _btnSearch = value;
                  if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private ToolStripButton _btnNew = null!;
        /// <summary>
        /// The same wiring pattern repeats for every toolbar button, each tied to its own _Click
        /// handler.
        /// </summary>
        private ToolStripButton btnNew { get { return _btnNew; } set { if (_btnNew != null) _btnNew.Click -= btnNew_Click; _btnNew = value; if (_btnNew != null) _btnNew.Click += btnNew_Click; } }
        private ToolStripButton _btnSave = null!;
        private ToolStripButton btnSave { get { return _btnSave; } set { if (_btnSave != null) _btnSave.Click -= btnSave_Click; _btnSave = value; if (_btnSave != null) _btnSave.Click += btnSave_Click; } }
        private ToolStripButton _btnDelete = null!;
        private ToolStripButton btnDelete { get { return _btnDelete; } set { if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click; _btnDelete = value; if (_btnDelete != null) _btnDelete.Click += btnDelete_Click; } }
        private ToolStripButton _btnPrint = null!;
        private ToolStripButton btnPrint { get { return _btnPrint; } set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton _btnExcel = null!;
        private ToolStripButton btnExcel { get { return _btnExcel; } set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton _btnPrintSetup = null!;
        private ToolStripButton btnPrintSetup { get { return _btnPrintSetup; } set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton _btnClose = null!;
        private ToolStripButton btnClose { get { return _btnClose; } set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }

        private TextBox _txtCode = null!;
        /// <summary>
        /// Wires KeyDown (Enter moves to the name) and GotFocus (status hint and select all)
        /// whenever a text box is assigned.
        /// </summary>
        private TextBox txtCode
        {
            get { return _txtCode; }
            set
            {
                if (_txtCode != null)
                {
                    _txtCode.KeyDown -= txtCode_KeyDown;
                    _txtCode.GotFocus -= txtCode_GotFocus;
                }
                _txtCode = value;
                if (_txtCode != null)
                {
                    _txtCode.KeyDown += txtCode_KeyDown;
                    _txtCode.GotFocus += txtCode_GotFocus;
                }
            }
        }

        private TextBox _txtName = null!;
        /// <summary>
        /// Wires KeyDown (Enter asks to save) and GotFocus (status hint and select all) for the
        /// name box.
        /// </summary>
        private TextBox txtName
        {
            get { return _txtName; }
            set
            {
                if (_txtName != null)
                {
                    _txtName.KeyDown -= txtName_KeyDown;
                    _txtName.GotFocus -= txtName_GotFocus;
                }
                _txtName = value;
                if (_txtName != null)
                {
                    _txtName.KeyDown += txtName_KeyDown;
                    _txtName.GotFocus += txtName_GotFocus;
                }
            }
        }

        private DataGridView _dgv = null!;
        /// <summary>
        /// Wires SelectionChanged, which copies the current row into the inputs, and
        /// CellDoubleClick. InitializeComponent_Impl goes through this setter, while other methods
        /// mostly use the _dgv field directly.
        /// </summary>
        private DataGridView dgv
        {
            get { return _dgv; }
            set
            {
                if (_dgv != null)
                {
                    _dgv.SelectionChanged -= dgv_SelectionChanged;
                    _dgv.CellDoubleClick -= dgv_CellDoubleClick;
                }
                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.SelectionChanged += dgv_SelectionChanged;
                    _dgv.CellDoubleClick += dgv_CellDoubleClick;
                }
            }
        }

        /// <summary>
        /// Row shape that Dapper fills in ProSearch. Both properties are nullable, so a NULL column
        /// shows as an empty cell rather than failing.
        /// </summary>
        private class Wj0211Row
        {
            public string? code_0211 { get; set; }
            public string? name_0211 { get; set; }
        }
    }
}
