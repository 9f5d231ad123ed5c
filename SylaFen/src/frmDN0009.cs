/*
 * Maintains the WJ009 code and name table through one form hosted as an MDI child. A grid lists
 * every row, a two-field input panel edits one row, and toolbar buttons or the keys F6 to F12 run
 * search, new, save, delete, print preview, printer setup and Excel export. Load hides or shows
 * buttons from the per-user MENU021 permission key and restores window bounds and column widths
 * from the registry. Shown then applies fonts, sets _formShown and runs the first search. Each
 * grid row's Tag holds its code, which selection uses to reload the inputs from the database and
 * lock the code box until ProNew unlocks it. Saving inserts or updates by code and refreshes the
 * grid, while printing copies grid rows into _printData and pages through them.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using System.Data;
using System.Drawing.Printing;

namespace SylaFen
{
    public class frmDN0009 : Form
    {
        // ── 상태 변수 ───────────────────────────────────────
        private bool _formShown = false;
        private int _sortCol = -1;
        private bool _sortAsc = true;
        /// <summary>
        /// Copy of the grid's code and name cells taken by ProPrint. PrintDoc_PrintPage reads its
        /// pages from this list, so refreshing the grid during a preview does not change the pages.
        /// </summary>
        private List<Wj009Row> _printData;

        /// <summary>
        /// Registry path under HKEY_CURRENT_USER. SaveAllSettings writes window bounds, state and
        /// COL_W_n column widths here and RestoreSettings reads them, so each Windows user keeps
        /// their own layout.
        /// </summary>
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0009";
        /// <summary>
        /// Index of the next _printData row to draw. Each PrintPage call advances it by one page of
        /// rows, and it returns to 0 after the last page.
        /// </summary>
        private int _printPageIndex = 0;
        /// <summary>
        /// Replaced by a new PrintDocument on every ProPrint. ShowPrinterSetup binds its dialog to
        /// whichever instance is current.
        /// </summary>
        private PrintDocument _printDoc = new PrintDocument();

        // ── 화면 컨트롤 ─────────────────────────────────────
        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose;
        private Panel pnlLeft;
        private DataGridView dgv;
        private Splitter splitter;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        private TextBox txtCode, txtName;

        // ── 생성자 ──────────────────────────────────────────
        public frmDN0009()
        {
            InitializeComponent();
            // Creates all controls, lays them out and wires their event handlers. The form-level
            // handlers hooked next all assume these controls already exist.
            InitializeComponent_Impl();
            // Load runs before the form is visible and Shown runs after it appears, so the first
            // database query happens only once the window is on screen.
            Load += frmDN0009_Load;
            Shown += frmDN0009_Shown;
            FormClosed += frmDN0009_FormClosed;
            Resize += frmDN0009_Resize;
        }

        #region ── 폼 이벤트 ────────────────────────────────

        private void frmDN0009_Load(object sender, EventArgs e)
        {
            // Permissions come first so that restricted buttons are already hidden when the form
            // appears. RestoreSettings then positions and sizes the window.
            ApplyMenuPermission();
            RestoreSettings();
        }

        private void frmDN0009_Shown(object sender, EventArgs e)
        {
            ApplyFont();
            // Set only after ApplyFont. Any resize or column-width events raised up to this point
            // skip the registry save, and from here on they trigger it.
            _formShown = true;
            ProSearch();
        }

        private void frmDN0009_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are saved before the parent removes its menu tab. "FRMDN0009" is the same
            // string this form sets as its Tag.
            SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0009");
        }

        private void frmDN0009_Resize(object sender, EventArgs e)
        {
            // Skipped while minimized, so Minimized is never written as FORM_STATE.
            // SaveAllSettings itself stores position and size only in the Normal state.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key is honoured only if the matching toolbar button is both visible
            // and enabled, so actions hidden by permission cannot be reached from the keyboard. A
            // handled key returns true and is consumed; otherwise the key falls through to base.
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
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ProSave();
                        // Returns true whether the user answers Yes or No, so F8 never reaches the
                        // focused control while the save button is available.
                        return true;
                    }
                    break;
                case Keys.F9:
                    if (btnPrint.Visible && btnPrint.Enabled)
                    {
                        if (MessageBox.Show("출력 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ProPrint();
                        return true;
                    }
                    break;
                case Keys.F10:
                    if (btnExcel.Visible && btnExcel.Enabled)
                    {
                        if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ExportToExcel();
                        return true;
                    }
                    break;
                case Keys.F11:
                    if (btnDelete.Visible && btnDelete.Enabled)
                    {
                        // Delete confirmation goes through DeleteConfirm rather than MessageBox.
                        // Only a Yes result runs ProDelete.
                        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            ProDelete();
                        return true;
                    }
                    break;
                case Keys.F12:
                    if (btnPrintSetup.Visible && btnPrintSetup.Enabled)
                    {
                        ShowPrinterSetup();
                        return true;
                    }
                    break;
                // Escape is always consumed, even when the user declines to close, so it never
                // reaches child controls.
                case Keys.Escape:
                    if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region ── 권한 ──────────────────────────────────────

        /// <summary>
        /// Every action button starts hidden and disabled, so nothing is usable until the
        /// permission result is known. btnClose is never touched here and stays available.
        /// </summary>
        private void ApplyMenuPermission()
        {
            HidePermBtn(btnSearch); HidePermBtn(btnNew); HidePermBtn(btnSave);
            HidePermBtn(btnDelete); HidePermBtn(btnPrint); HidePermBtn(btnExcel);
            HidePermBtn(btnPrintSetup);
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Looks up use_key for the current site, the permission employee and this program
                // id. QueryFirstOrDefault gives null when no row matches.
                string useKey = cn.QueryFirstOrDefault<string>(
                    @"SELECT TOP 1 use_key FROM MENU021
                      WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                    new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0009" });
                // When there is no row or the key is empty, every button is granted.
                if (string.IsNullOrEmpty(useKey))
                {
                    ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true); ShowPermBtn(btnSave, true);
                    ShowPermBtn(btnDelete, true); ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                    ShowPermBtn(btnPrintSetup, true); return;
                }
                // Each button maps to a 1-based character of use_key: 1 search, 2 new, 3 save, 4
                // delete, 5 print, 6 excel. For example, "110101" shows search, new, delete and
                // excel and hides save and print.
                ShowPermBtn(btnSearch, GetPermBit(useKey, 1)); ShowPermBtn(btnNew, GetPermBit(useKey, 2));
                ShowPermBtn(btnSave, GetPermBit(useKey, 3)); ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
                ShowPermBtn(btnPrint, GetPermBit(useKey, 5)); ShowPermBtn(btnExcel, GetPermBit(useKey, 6));
                // Printer setup has no bit of its own and follows the result for the print button.
                ShowPermBtn(btnPrintSetup, btnPrint.Visible);
            }
            catch (Exception ex)
            {
                // When the query throws, search, new, save and delete stay hidden while print,
                // Excel and printer setup are shown. The exception is logged without a message to
                // the user.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false); ShowPermBtn(btnSave, false);
                ShowPermBtn(btnDelete, false); ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                ShowPermBtn(btnPrintSetup, true);
                ErrorLogger.Log("frmDN0009.ApplyMenuPermission", ex);
            }
        }

        private static void HidePermBtn(ToolStripButton btn) { btn.Visible = false; btn.Enabled = false; }
        private static void ShowPermBtn(ToolStripButton btn, bool hasPermission) { btn.Visible = hasPermission; btn.Enabled = hasPermission; }
        /// <summary>
        /// Position is 1-based. A key shorter than pos gives false, and any character other than
        /// '0' counts as granted, so "1", "Y" and "X" all allow the action.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos) { if (useKey.Length < pos) return false; return useKey[pos - 1] != '0'; }

        #endregion

        #region ── 조회 / 입력 / 저장 / 삭제 ────────────────

        /// <summary>
        /// Reloads the whole WJ009 table, ordered by code, into the grid. It then shows the first
        /// row in the inputs, or clears the inputs for a new entry when the table is empty.
        /// </summary>
        public void ProSearch()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // Old rows are cleared before the query, so a failing query leaves an empty grid
                // rather than stale rows.
                dgv.Rows.Clear();
                using var cn = DbHelper.GetMainConnection();
                var list = cn.Query<Wj009Row>(
                    @"SELECT code_009, name_009 FROM WJ009 ORDER BY code_009");
                int cnt = 0;
                foreach (var r in list)
                {
                    // Cells show trimmed values, while Tag keeps the code exactly as the query
                    // returned it. LoadRowToInput and dgv_SelectionChanged read the code from Tag,
                    // not from the cell.
                    int ri = dgv.Rows.Add(r.code_009?.Trim(), r.name_009?.Trim());
                    dgv.Rows[ri].Tag = r.code_009;
                    cnt++;
                }
                // The count uses thousands grouping; 1234 rows show as "DataCount : 1,234".
                lblStatus.Text = $"DataCount : {cnt:#,##0}";
                // Selecting row 0 can raise SelectionChanged, which fills the inputs and locks
                // txtCode. LoadRowToInput is also called directly, so the first row's values are
                // shown either way.
                if (dgv.Rows.Count > 0) { dgv.ClearSelection(); dgv.Rows[0].Selected = true; dgv.CurrentCell = dgv.Rows[0].Cells[0]; LoadRowToInput(dgv.Rows[0].Tag?.ToString()); }
                else ProNew();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0009.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "관리분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Reads one row by trimmed code from the database rather than the grid, so the inputs show
        /// the stored values. A blank code or no match leaves the inputs unchanged, and errors are
        /// only logged.
        /// </summary>
        private void LoadRowToInput(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var r = cn.QueryFirstOrDefault<Wj009Row>(
                    @"SELECT code_009, name_009 FROM WJ009 WHERE code_009 = @code", new { code = code.Trim() });
                if (r != null) { txtCode.Text = r.code_009?.Trim(); txtName.Text = r.name_009?.Trim(); }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0009.LoadRowToInput", ex); }
        }

        /// <summary>
        /// Clears both inputs and makes the code box white and editable again, undoing the lock set
        /// by dgv_SelectionChanged, so a new code can be typed.
        /// </summary>
        public void ProNew()
        {
            txtCode.Text = ""; txtName.Text = "";
            txtCode.ReadOnly = false;
            txtCode.BackColor = Color.White;
            txtCode.Focus();
        }

        public void ProSave()
        {
            // The code is uppercased before both the existence check and the write, so "ab" and
            // "AB" resolve to the same row.
            string code = txtCode.Text.Trim().ToUpper();
            string name = txtName.Text.Trim();
            if (string.IsNullOrWhiteSpace(code)) { MessageBox.Show("코드가 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning); txtCode.Focus(); return; }
            if (string.IsNullOrWhiteSpace(name)) { MessageBox.Show("명이 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning); txtName.Focus(); return; }
            try
            {
                Cursor = Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();
                // The count decides the branch. Zero inserts a new row and stamps sys_user and the
                // three sys_* time columns with getdate() in style 20 text (yyyy-mm-dd hh:mi:ss).
                // Otherwise the existing row is updated by code.
                int cnt = cn.QueryFirstOrDefault<int>(
                    @"SELECT COUNT(1) FROM WJ009 WHERE code_009 = @code", new { code });
                if (cnt == 0)
                    cn.Execute(@"INSERT INTO WJ009 (code_009, name_009, sys_user, sys_insert, sys_update, sys_delete) VALUES (@code_009, @name_009, @sys_user, convert(varchar(50),cast(getdate() as datetime),20), convert(varchar(50),cast(getdate() as datetime),20), convert(varchar(50),cast(getdate() as datetime),20))",
                        new { code_009 = code, name_009 = name, sys_user = AppGlobals.EmpCd });
                else
                    cn.Execute(@"UPDATE WJ009 SET name_009 = @name_009, sys_delete = @sys_user, sys_update = convert(varchar(50),cast(getdate() as datetime),20) WHERE code_009 = @code_009",
                        new { code_009 = code, name_009 = name, sys_user = AppGlobals.EmpCd });
                // ProSearch reloads the grid and selects the first row, which fills and locks the
                // inputs. ProNew then clears and unlocks them, so the form ends ready for the next
                // entry.
                ProSearch();
                ProNew();
                txtCode.Focus();
                lblStatus.Text = "저장이 되었습니다.";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0009.ProSave", ex);
                MessageBox.Show("저장이 되지 않았습니다. 확인바랍니다." + Environment.NewLine + ex.Message, "관리분류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        public void ProDelete()
        {
            // Uses the code box text, trimmed, as the key for the delete.
            string code = txtCode.Text.Trim();
            if (string.IsNullOrWhiteSpace(code)) { MessageBox.Show("삭제할 자료가 없습니다. 확인바랍니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); dgv.Focus(); return; }
            try
            {
                using var cn = DbHelper.GetMainConnection();
                int r = cn.Execute("DELETE FROM WJ009 WHERE code_009 = @code", new { code });
                // Execute returns the number of affected rows, and 0 means no row had that code.
                // On success, ProNew clears the inputs and ProSearch then reloads, which refills
                // the inputs from the new first row if there is one.
                if (r >= 1) { MessageBox.Show("코드 " + code + " 를 삭제하였습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); ProNew(); ProSearch(); }
                else MessageBox.Show("삭제가 되지 않았습니다. 확인바랍니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0009.ProDelete", ex); MessageBox.Show("삭제 오류: " + ex.Message, "관리분류", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        #endregion

        #region ── 그리드 이벤트 ────────────────────────────

        /// <summary>
        /// Fires on every selection change, including those ProSearch makes. An empty selection or
        /// a row with a blank Tag is ignored.
        /// </summary>
        private void dgv_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv.SelectedRows.Count == 0) return;
            string code = dgv.SelectedRows[0].Tag?.ToString();
            // Once a stored row is shown, the code box turns read-only and grey, so Save can only
            // change that code's name. ProNew is the way back to entering a new code.
            if (!string.IsNullOrWhiteSpace(code)) { LoadRowToInput(code); txtCode.ReadOnly = true; txtCode.BackColor = Color.FromArgb(0xE0, 0xE0, 0xE0); }
        }

        /// <summary>
        /// After the form is shown, every column-width change writes all settings to the registry.
        /// </summary>
        private void dgv_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e) { if (!_formShown) return; SaveAllSettings(); }

        #endregion

        #region ── 입력 이벤트 ──────────────────────────────

        /// <summary>
        /// Uppercases letters as they are typed. txtCode also uses CharacterCasing.Upper, LostFocus
        /// uppercases again, and ProSave uppercases before writing.
        /// </summary>
        private void txtCode_KeyPress(object sender, KeyPressEventArgs e) { if (char.IsLetter(e.KeyChar)) e.KeyChar = char.ToUpper(e.KeyChar); }
        /// <summary>
        /// Enter and Tab move to the name box and are suppressed, so no default key handling
        /// follows. End jumps to the grid.
        /// </summary>
        private void txtCode_KeyDown(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab) { txtName.Focus(); e.Handled = true; e.SuppressKeyPress = true; } else if (e.KeyCode == Keys.End) { dgv.Focus(); } }
        private void txtCode_GotFocus(object sender, EventArgs e) { txtCode.SelectAll(); }
        private void txtCode_LostFocus(object sender, EventArgs e) { if (!string.IsNullOrEmpty(txtCode.Text)) txtCode.Text = txtCode.Text.ToUpper(); }

        private void txtName_GotFocus(object sender, EventArgs e) { txtName.SelectAll(); }
        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter asks to save only when the save button is permitted, and the key is suppressed
            // either way.
            if (e.KeyCode == Keys.Enter) { e.Handled = true; e.SuppressKeyPress = true; if (btnSave.Visible && btnSave.Enabled && MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); }
            else if (e.KeyCode == Keys.End) { dgv.Focus(); }
        }

        #endregion

        #region ── 버튼 클릭 이벤트 ─────────────────────────

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnNew_Click(object sender, EventArgs e) { ProNew(); }
        private void btnSave_Click(object sender, EventArgs e) { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); }
        private void btnDelete_Click(object sender, EventArgs e) { if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete(); }
        private void btnPrint_Click(object sender, EventArgs e) { if (MessageBox.Show("출력 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProPrint(); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { ShowPrinterSetup(); }
        private void btnExcel_Click(object sender, EventArgs e) { if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ExportToExcel(); }
        private void btnClose_Click(object sender, EventArgs e) { if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) Close(); }

        #endregion

        #region ── 인쇄 ─────────────────────────────────────

        /// <summary>
        /// Needs at least one grid row. Copies the grid rows in display order, builds a fresh A4
        /// portrait document and shows it in a maximised preview whose pages come from
        /// PrintDoc_PrintPage.
        /// </summary>
        public void ProPrint()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            _printData = new List<Wj009Row>();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                _printData.Add(new Wj009Row
                {
                    code_009 = row.Cells[0].Value?.ToString(),
                    name_009 = row.Cells[1].Value?.ToString()
                });
            }

            _printDoc = new PrintDocument();
            // Reset here so every new print starts from the first row.
            _printPageIndex = 0;
            // AppGlobals.ApplyPrinter runs before the page settings. The portrait orientation,
            // paper size and margins below are assigned after it.
            AppGlobals.ApplyPrinter(_printDoc, this);
            _printDoc.DefaultPageSettings.Landscape = false;
            // PaperSize takes hundredths of an inch, so 827 x 1169 is the 8.27 x 11.69 in A4
            // sheet. The margins are 0.8 in on each side.
            _printDoc.DefaultPageSettings.PaperSize =
                new System.Drawing.Printing.PaperSize("A4", 827, 1169);
            _printDoc.DefaultPageSettings.Margins =
                new System.Drawing.Printing.Margins(80, 80, 80, 80);
            // With OriginAtMargins, the graphics origin sits at the top-left margin corner, which
            // is why PrintDoc_PrintPage draws from 0,0.
            _printDoc.OriginAtMargins = true;
            _printDoc.PrintPage += PrintDoc_PrintPage;

            using (var preview = new System.Windows.Forms.PrintPreviewDialog())
            {
                preview.Document = _printDoc;
                preview.WindowState = FormWindowState.Maximized;
                AppGlobals.HookPreviewPrintButton(preview, _printDoc);
                preview.ShowDialog(this);
            }
            // Detached after the preview dialog has closed, when rendering and any printing
            // started from the preview have finished.
            _printDoc.PrintPage -= PrintDoc_PrintPage;
        }

        /// <summary>
        /// Draws one page: a centred title with a double rule, a header row, as many 20-point data
        /// rows as fit starting at _printPageIndex, and a footer. The footer shows the printing
        /// employee, the page number and the date. It is called once per page until HasMorePages is
        /// false.
        /// </summary>
        private void PrintDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            // Drawing uses points (1/72 in), while MarginBounds is in hundredths of an inch, hence
            // the *72/100. With A4 and 80 margins, the width 827-160 = 667 becomes 480.24 pt and
            // the height 1169-160 = 1009 becomes 726.48 pt.
            g.PageUnit = System.Drawing.GraphicsUnit.Point;

            float left = 0f;
            float top  = 0f;
            float right  = e.MarginBounds.Width  * 72f / 100;
            float bottom = e.MarginBounds.Height * 72f / 100;
            // left and top are 0 because the origin is already at the margin corner.
            float printWidth  = right - left;

            var titleFont  = new System.Drawing.Font("굴림", 16, System.Drawing.FontStyle.Bold);
            var headerFont = new System.Drawing.Font("굴림", 9,  System.Drawing.FontStyle.Bold);
            var rowFont    = new System.Drawing.Font("굴림", 9,  System.Drawing.FontStyle.Bold);
            var footerFont = new System.Drawing.Font("굴림", 9,  System.Drawing.FontStyle.Bold);

            var penBold   = new System.Drawing.Pen(System.Drawing.Color.Black, 1.5f);
            var penThin   = new System.Drawing.Pen(System.Drawing.Color.Black, 0.8f);
            var penBorder = new System.Drawing.Pen(System.Drawing.Color.Black, 0.7f);
            var brushHeader = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(51, 68, 100));
            var brushStripe = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(245, 247, 253));
            var brushBlack  = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            var brushGray   = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(90, 90, 90));

            var sfCenter = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center };
            var sfLeft   = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Near,   LineAlignment = System.Drawing.StringAlignment.Center, Trimming = System.Drawing.StringTrimming.EllipsisCharacter };

            float y = top;

            string title = "관  리  분  류  현  황";
            var titleSize = g.MeasureString(title, titleFont);
            g.DrawString(title, titleFont, brushBlack, left + (printWidth - titleSize.Width) / 2, y);
            // The title height plus 4 points of gap is followed by a 1.5-point rule and a
            // 0.8-point rule 3 points apart, then 8 points before the header row.
            y += titleSize.Height + 4;

            g.DrawLine(penBold, left, y, right, y); y += 3;
            g.DrawLine(penThin, left, y, right, y); y += 8;

            // Column widths and x positions come from GridReportHelper for this grid and
            // printWidth. If fewer than two widths come back, the code column gets 80 points at
            // the left and the name column takes the rest.
            float[] colWidths = GridReportHelper.ColWidthsByGridAll(dgv, printWidth);
            float wCode = colWidths.Length >= 2 ? colWidths[0] : 80f;
            float wName = colWidths.Length >= 2 ? colWidths[1] : printWidth - wCode;

            float[] colXs = colWidths.Length >= 2 ? GridReportHelper.ColXsByGridAll(dgv, colWidths, left) : null;
            float xCode = colXs != null ? colXs[0] : left;
            float xName = colXs != null ? colXs[1] : left + wCode;

            float rowH = 20f;
            // A column with zero or negative width is skipped in both the header and the data
            // rows.
            if (wCode > 0)
            {
                g.FillRectangle(brushHeader, xCode, y, wCode, rowH);
                g.DrawString("코드",   headerFont, System.Drawing.Brushes.White, new System.Drawing.RectangleF(xCode, y, wCode, rowH), sfCenter);
                g.DrawRectangle(penBorder, xCode, y, wCode, rowH);
            }
            if (wName > 0)
            {
                g.FillRectangle(brushHeader, xName, y, wName, rowH);
                g.DrawString("관리명", headerFont, System.Drawing.Brushes.White, new System.Drawing.RectangleF(xName + 4, y, wName - 8, rowH), sfLeft);
                g.DrawRectangle(penBorder, xName, y, wName, rowH);
            }
            y += rowH;

            // Counts the rows that fit between the header and the bottom, keeping 28 points for
            // the footer. Both values are rounded and the long division truncates. For instance,
            // with the header ending at y = 70, 726.48 - 70 - 28 = 628.48 rounds to 628, and 628 /
            // 20 gives 31 rows per page.
            int rowsPerPage = (int)((long)Math.Round(bottom - y - 28) / (long)Math.Round(rowH));
            int startRow = _printPageIndex;
            // The last page stops at the end of _printData; 100 rows at 31 per page print as pages
            // of 31, 31, 31 and 7 rows.
            int endRow   = Math.Min(startRow + rowsPerPage, _printData.Count);

            for (int i = startRow; i < endRow; i++)
            {
                var d = _printData[i];
                if (wCode > 0)
                {
                    g.DrawString(d.code_009?.Trim(), rowFont, brushBlack, new System.Drawing.RectangleF(xCode + 2, y, wCode - 4, rowH), sfCenter);
                    g.DrawRectangle(penBorder, xCode, y, wCode, rowH);
                }
                if (wName > 0)
                {
                    g.DrawString(d.name_009?.Trim(), rowFont, brushBlack, new System.Drawing.RectangleF(xName + 4, y, wName - 8, rowH), sfLeft);
                    g.DrawRectangle(penBorder, xName, y, wName, rowH);
                }

                y += rowH;
            }

            // The next PrintPage call resumes from here.
            _printPageIndex = endRow;

            y += 4;
            g.DrawLine(penThin, left, y, right, y); y += 2;
            g.DrawLine(penBold, left, y, right, y); y += 6;
            string emp     = "출력사원 : " + AppGlobals.SaNm;
            // The page number is derived from the rows printed so far. In the example above, the
            // fourth page gives 100 / 31 = 3.23, which rounds up to 4.
            string pageStr = $"- {Math.Ceiling((double)_printPageIndex / rowsPerPage)} -";
            string printDt = $"출력일 : {DateTime.Now:yyyy년 MM월 dd일}";
            var printDtSize = g.MeasureString(printDt, footerFont);
            g.DrawString(emp, footerFont, brushGray, left, y);
            g.DrawString(pageStr, footerFont, brushGray, left + (printWidth - g.MeasureString(pageStr, footerFont).Width) / 2, y);
            g.DrawString(printDt, footerFont, brushGray, right - printDtSize.Width, y);

            // There are more pages while rows remain. After the last page the index goes back to
            // 0, so a second rendering pass, such as printing from the preview after it was
            // displayed, starts again at the first row.
            e.HasMorePages = _printPageIndex < _printData.Count;
            if (!e.HasMorePages) _printPageIndex = 0;

            // Every font, pen, brush and string format created for this page is disposed at the
            // end of the call.
            titleFont.Dispose(); headerFont.Dispose(); rowFont.Dispose(); footerFont.Dispose();
            penBold.Dispose(); penThin.Dispose(); penBorder.Dispose();
            brushHeader.Dispose(); brushStripe.Dispose(); brushBlack.Dispose(); brushGray.Dispose();
            sfCenter.Dispose(); sfLeft.Dispose();
        }

        /// <summary>
        /// Opens the printer dialog on the current _printDoc and preselects the printer stored for
        /// this form by AppGlobals.PrinterFor. If setting that saved name throws, the error is
        /// ignored and the dialog still opens. OK stores the chosen printer for this form.
        /// </summary>
        public void ShowPrinterSetup()
        {
            using var dlg = new System.Windows.Forms.PrintDialog();
            dlg.Document = _printDoc;
            dlg.AllowSomePages = false; dlg.AllowSelection = false; dlg.UseEXDialog = true;
            string saved = AppGlobals.PrinterFor(this);
            if (!string.IsNullOrEmpty(saved)) { try { dlg.PrinterSettings.PrinterName = saved; } catch { } }
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                AppGlobals.SavePrinterName(dlg.PrinterSettings.PrinterName, this);
                MessageBox.Show("프린터가 설정되었습니다." + Environment.NewLine + "선택 프린터 : " + AppGlobals.PrinterFor(this), "프린터", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region ── 엑셀 ─────────────────────────────────────

        /// <summary>
        /// Writes the grid's columns to a new .xlsx file with ClosedXML. The default folder is
        /// "excel" under the application directory, created if missing, and the default file name
        /// carries a timestamp. Cancelling the save dialog returns without writing.
        /// </summary>
        private void ExportToExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            string excelDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            if (!System.IO.Directory.Exists(excelDir)) System.IO.Directory.CreateDirectory(excelDir);
            using var sfd = new SaveFileDialog
            {
                Filter = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName = $"관리분류현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = excelDir,
                Title = "엑셀 저장"
            };
            if (sfd.ShowDialog() != DialogResult.OK) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                using var wb = new ClosedXML.Excel.XLWorkbook();
                var ws = wb.Worksheets.Add("관리분류현황");
                // cols counts the visible columns and sets how far the title in row 2 is merged;
                // two visible columns merge A2:B2.
                int cols = dgv.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);
                var titleCell = ws.Cell(2,1); titleCell.Value="관리분류현황"; titleCell.Style.Font.Bold=true; titleCell.Style.Font.FontSize=16; titleCell.Style.Alignment.Horizontal=ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                if (cols>1) ws.Range(2,1,2,cols).Merge();
                int xc=1;
                // Headers go in row 4 in the order given by
                // GridReportHelper.OrderedVisibleIndexes, skipping hidden columns. xc is the next
                // sheet column, so the sheet has no gaps.
                foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv)) { if(!dgv.Columns[i].Visible)continue; var c=ws.Cell(4,xc); c.Value=dgv.Columns[i].HeaderText; c.Style.Font.Bold=true; c.Style.Fill.BackgroundColor=ClosedXML.Excel.XLColor.FromArgb(0x33,0x44,0x64); c.Style.Font.FontColor=ClosedXML.Excel.XLColor.White; c.Style.Alignment.Horizontal=ClosedXML.Excel.XLAlignmentHorizontalValues.Center; c.Style.Border.BottomBorder=ClosedXML.Excel.XLBorderStyleValues.Thin; xc++; }
                // Data starts in row 5, so grid row r goes to sheet row r + 5, and values are
                // written as text. Odd grid rows (r = 1, 3, …) get the light fill.
                for (int r=0;r<dgv.Rows.Count;r++) { xc=1; foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv)) { if(!dgv.Columns[i].Visible)continue; var c=ws.Cell(r+5,xc); c.Value=dgv.Rows[r].Cells[i].Value?.ToString(); c.Style.Border.BottomBorder=ClosedXML.Excel.XLBorderStyleValues.Hair; if(r%2==1)c.Style.Fill.BackgroundColor=ClosedXML.Excel.XLColor.FromArgb(0xF5,0xF7,0xFD); xc++; } }
                // Sheet column widths are the grid pixel widths divided by 7.5, capped at 40. A
                // 150 px column gets 20 and a 600 px column gets 40.
                int wc=1; foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv)) ws.Column(wc++).Width=Math.Min(dgv.Columns[i].Width/7.5,40);
                wb.SaveAs(sfd.FileName);
                GridReportHelper.NotifySavedAndMaybeOpen(sfd.FileName);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0009.ExportToExcel", ex); MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            finally { Cursor = Cursors.Default; }
        }

        #endregion

        #region ── 설정 저장 / 복원 ─────────────────────────

        /// <summary>
        /// Applies the app-wide font settings from AppFontManager. Toolbar items and grid headers
        /// are always bold, and cells are bold or regular depending on FontBold. Row heights are
        /// set back to 24 for the template and every existing row.
        /// </summary>
        public void ApplyFont()
        {
            string name = AppFontManager.FontName; float size = AppFontManager.FontSize; FontStyle bold = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            foreach (ToolStripItem item in tsMain.Items) item.Font = new Font(name, size, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(name, size, FontStyle.Bold);
            dgv.DefaultCellStyle.Font = new Font(name, size, bold);
            dgv.AlternatingRowsDefaultCellStyle.Font = new Font(name, size, bold);
            dgv.Font = new Font(name, size, bold);
            dgv.RowTemplate.Height = 24;
            foreach (DataGridViewRow row in dgv.Rows) row.Height = 24;
        }

        /// <summary>
        /// CreateSubKey opens the key, creating it if needed. Position and size are stored only in
        /// the Normal state, so maximising does not overwrite the restore bounds. FORM_STATE and
        /// every column width (COL_W_0, COL_W_1, …) are stored in any state, and errors are only
        /// logged.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (WindowState == FormWindowState.Normal)
                {
                    rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
                rk.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);
                for (int i = 0; i < dgv.Columns.Count; i++) rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0009.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // With no saved key the form keeps the 1300x800 size set in
                // InitializeComponent_Impl.
                if (rk == null) return;
                int w = RegGetInt(rk, "FORM_WIDTH", 800), h = RegGetInt(rk, "FORM_HEIGHT", 550), l = RegGetInt(rk, "FORM_LEFT", 100), t = RegGetInt(rk, "FORM_TOP", 100);
                // Missing values default to 800x550 at 100,100, and the size is raised to at least
                // MinimumSize (800x500).
                w = Math.Max(w, MinimumSize.Width); h = Math.Max(h, MinimumSize.Height);
                var screen = Screen.PrimaryScreen.WorkingArea;
                // A left or top that is negative, or closer than 200 pixels to the right or bottom
                // edge of the primary working area, is reset to 100. On a 1920-wide area, a stored
                // left of 1800 (above 1720) becomes 100.
                if (l < 0 || l > screen.Width - 200) l = 100; if (t < 0 || t > screen.Height - 200) t = 100;
                SetBounds(l, t, w, h);
                // Only Maximized is restored. Any other stored state, including Minimized, opens
                // as Normal.
                WindowState = RegGetInt(rk, "FORM_STATE", 0) == (int)FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
                // Saved widths are applied only when COL_W_0 exists. Fill mode is turned off first
                // so the widths stay as set instead of being recomputed from FillWeight, and
                // widths of 10 or less are ignored.
                if (rk.GetValue("COL_W_0") != null)
                {
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int i = 0; i < dgv.Columns.Count; i++) { int cw = RegGetInt(rk, $"COL_W_{i}", 0); if (cw > 10) dgv.Columns[i].Width = cw; }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0009.RestoreSettings", ex); }
        }

        /// <summary>
        /// Reads a registry value by converting it to text and parsing it. A missing or unparsable
        /// value gives defaultVal.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            var val = rk.GetValue(name); if (val == null) return defaultVal;
            return int.TryParse(val.ToString(), out int n) ? n : defaultVal;
        }

        /// <summary>
        /// Selects the first row whose Tag equals code, treating null as empty on both sides, and
        /// stops at that match.
        /// </summary>
        private void SelectGridRow(string code)
        {
            foreach (DataGridViewRow row in dgv.Rows)
                if ((row.Tag?.ToString() ?? "") == (code ?? ""))
                { dgv.ClearSelection(); row.Selected = true; dgv.CurrentCell = row.Cells[0]; return; }
        }

        #endregion

        #region ── 화면 구성 (코드 생성) ────────────────────

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Disposes the components container when disposing, and base.Dispose runs even if that
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Builds every control in code and wires the event handlers, then sets up the toolbar, the
        /// input panel, the grid and the status bar.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnNew = new ToolStripButton();
            btnSave = new ToolStripButton(); btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlLeft = new Panel();
            dgv = new DataGridView();
            splitter = new Splitter();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            txtCode  = new TextBox();
            txtName = new TextBox();

            btnSearch.Click += btnSearch_Click; btnNew.Click += btnNew_Click;
            btnSave.Click += btnSave_Click; btnDelete.Click += btnDelete_Click;
            btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            dgv.SelectionChanged += dgv_SelectionChanged;
            dgv.ColumnWidthChanged += dgv_ColumnWidthChanged;
            txtCode.KeyPress += txtCode_KeyPress; txtCode.KeyDown += txtCode_KeyDown;
            txtCode.GotFocus += txtCode_GotFocus; txtCode.LostFocus += txtCode_LostFocus;
            txtName.GotFocus += txtName_GotFocus; txtName.KeyDown += txtName_KeyDown;
            // Layout is suspended while properties are set and resumed at the end with
            // PerformLayout.
            SuspendLayout();

            Text = "관리분류";
            Tag = "FRMDN0009";
            Font = new Font("굴림", 10F, FontStyle.Bold);
            BackColor = Color.FromArgb(0xF0, 0xF2, 0xF8);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(800, 500);
            KeyPreview = true;
            // Sets Hangul as the default input mode for the form.
            ImeMode = ImeMode.Hangul;
            WindowState = FormWindowState.Normal;
            Size = new Size(1300, 800);

            tsMain.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            // Button captions show the same keys that ProcessCmdKey handles.
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew, "입력(F7)", DrawIcon_New(), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", DrawIcon_Save(), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
            btnSearch.BackColor = Color.FromArgb(0x1E, 0x64, 0xC8); btnNew.BackColor = Color.FromArgb(0x28, 0x8C, 0x3C);
            btnSave.BackColor = Color.FromArgb(0x14, 0x28, 0x78); btnDelete.BackColor = Color.FromArgb(0xBE, 0x1E, 0x1E);
            btnPrint.BackColor = Color.FromArgb(0x64, 0x6E, 0x78); btnExcel.BackColor = Color.FromArgb(0x21, 0x73, 0x46);
            btnPrintSetup.BackColor = Color.FromArgb(0x5A, 0x64, 0x6E); btnClose.BackColor = Color.FromArgb(0x8C, 0x1E, 0x1E);
            // Separators split the toolbar into search, editing, output and close groups.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnNew, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            pnlLeft.Dock = DockStyle.Top;
            pnlLeft.Height = 54;
            pnlLeft.BackColor = Color.FromArgb(0xF0, 0xF2, 0xF8);
            pnlLeft.Padding = new Padding(0, 2, 4, 2);

            // inH is the label height, and rowH2 is both the text box height and the step down to
            // the box row. Labels sit at y = 2 and boxes at y = 26.
            int inH = 24, rowH2 = 24;

            int cw0 = 100;
            int ez0 = 0;

            {
              // 코드
              var lbCode = new Label
              {
                  Text = "코드", Location = new Point(ez0, 2),
                  Size = new Size(cw0, inH), TextAlign = ContentAlignment.MiddleRight,
                  Font = new Font("굴림", 10F, FontStyle.Bold)
              };
              txtCode.Location = new Point(ez0, 2 + rowH2);
              txtCode.Size = new Size(cw0, rowH2);
              // Codes are limited to two characters, and CharacterCasing.Upper shows them in
              // uppercase.
              txtCode.MaxLength = 2;
              txtCode.Font = new Font("굴림", 10F, FontStyle.Bold);
              txtCode.BackColor = Color.White;
              txtCode.CharacterCasing = CharacterCasing.Upper;
              lbCode.TextAlign = ContentAlignment.MiddleCenter;
              lbCode.BackColor = Color.FromArgb(0xD6, 0xDB, 0xE3);
              lbCode.ForeColor = Color.FromArgb(0x32, 0x3C, 0x50);
              lbCode.BorderStyle = BorderStyle.FixedSingle;
              pnlLeft.Controls.Add(lbCode);
              pnlLeft.Controls.Add(txtCode);
          }

            // 관리명
            int nameWd = 240;
            {
                int xc = ez0 + cw0;   // ez0 + cw0 사용 (ez0 = 0이므로 0 + cw0 = 100)

                var lbName = new Label
                {
                    Text = "관리명", Location = new Point(xc, 2),
                    Size = new Size(nameWd, inH), TextAlign = ContentAlignment.MiddleRight,
                    Font = new Font("굴림", 10F, FontStyle.Bold)
                };
                txtName.Location = new Point(xc, 2 + rowH2);
                txtName.Size = new Size(nameWd, rowH2);
                // Names are limited to 30 characters.
                txtName.MaxLength = 30;
                txtName.Font = new Font("굴림", 10F, FontStyle.Bold);
                txtName.BackColor = Color.White;
                lbName.TextAlign = ContentAlignment.MiddleCenter;
                lbName.BackColor = Color.FromArgb(0xD6, 0xDB, 0xE3);
                lbName.ForeColor = Color.FromArgb(0x32, 0x3C, 0x50);
                lbName.BorderStyle = BorderStyle.FixedSingle;
                pnlLeft.Controls.Add(lbName);
                pnlLeft.Controls.Add(txtName);
            }

            // Splitter 숨김
            splitter.Dock    = DockStyle.Left;
            splitter.Width   = 5;
            splitter.BackColor   = Color.FromArgb(0xB4, 0xBE, 0xD2);
            splitter.Cursor      = Cursors.VSplit;
            // The splitter is docked to the left edge but not shown.
            splitter.Visible     = false;

            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White; dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false; dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false; dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect; dgv.MultiSelect = false;
            dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(0xD2, 0xD7, 0xE6); dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            // Fill mode divides the width by FillWeight. Weights of 25 and 75 give the code column
            // a quarter and the name column three quarters, e.g. 250 and 750 px of a 1000 px grid,
            // subject to MinimumWidth 40.
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28; dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 24;
            dgv.AllowUserToResizeColumns = true;
            var hs = dgv.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(0x33, 0x44, 0x64); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;   // 제목 중앙
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(0xE0, 0xE0, 0xE0);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            var colDefs = new[] {
                ("코드", DataGridViewContentAlignment.MiddleCenter, 25),
                ("관리명", DataGridViewContentAlignment.MiddleLeft, 75)};
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            foreach (var (hdr, align, fw) in colDefs)
            {
                var col = new DataGridViewTextBoxColumn
                {
                    HeaderText = hdr,
                    ReadOnly = true,
                    SortMode = DataGridViewColumnSortMode.Programmatic,
                    FillWeight = (float)fw,
                    MinimumWidth = 40,
                    DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) }
                };
                dgv.Columns.Add(col);
            }

            stBar.BackColor = Color.FromArgb(0x33, 0x44, 0x64); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // WinForms docks controls in reverse order of addition. stBar, added last, takes the
            // bottom edge first; tsMain and then pnlLeft stack at the top, the splitter takes the
            // left edge, and dgv fills what remains.
            Controls.Add(dgv);
            Controls.Add(splitter);
            Controls.Add(pnlLeft);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 툴바 아이콘 생성 ──────────────────────────────
        private Image DrawIcon_Search()
        {
            // Each icon method returns a new 16x16 bitmap drawn on a transparent background, and
            // the caller keeps the bitmap.
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            // A white circle with a diagonal handle.
            using var p = new Pen(Color.White, 2f); g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14); return bmp;
        }
        private Image DrawIcon_New()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            // A white plus sign through the centre.
            using var p = new Pen(Color.White, 2f); g.DrawLine(p, 8, 2, 8, 14); g.DrawLine(p, 2, 8, 14, 8); return bmp;
        }
        private Image DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            // A white square with two cut-outs painted in the toolbar colour.
            using var fill = new SolidBrush(Color.White); g.FillRectangle(fill, 2, 2, 12, 12);
            using var inner = new SolidBrush(Color.FromArgb(0x33, 0x44, 0x64)); g.FillRectangle(inner, 4, 2, 6, 5); g.FillRectangle(inner, 3, 9, 10, 5); return bmp;
        }
        private Image DrawIcon_Delete()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            // A white X from corner to corner.
            using var p = new Pen(Color.White, 2f); g.DrawLine(p, 3, 3, 13, 13); g.DrawLine(p, 13, 3, 3, 13); return bmp;
        }
        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 1.5f);
            // Three overlapping outlined rectangles.
            g.DrawRectangle(p, 2, 5, 12, 7); g.DrawRectangle(p, 4, 2, 8, 4); g.DrawRectangle(p, 4, 10, 8, 4);
            return bmp;
        }
        private Image DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            // A green square with a white X inside it.
            using var bg = new SolidBrush(Color.FromArgb(0x21, 0x73, 0x46)); g.FillRectangle(bg, 1, 1, 14, 14);
            using var p = new Pen(Color.White, 1.5f); g.DrawLine(p, 4, 4, 12, 12); g.DrawLine(p, 12, 4, 4, 12); return bmp;
        }
        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            // A light red X, so the close icon differs from the white delete X.
            using var p = new Pen(Color.FromArgb(255, 120, 120), 2f);
            g.DrawLine(p, 3, 3, 13, 13); g.DrawLine(p, 13, 3, 3, 13);
            return bmp;
        }

        #endregion

        // ── 내부 전용 DTO ─────────────────────────────────

        private class Wj009Row
        {
            /// <summary>
            /// Property names match the selected column names, so Dapper maps the columns by name.
            /// </summary>
            public string code_009 { get; set; }
            public string name_009 { get; set; }
        }

    }
}
