/*
 * Maintains the CAR010 item list for one fixed category: it lists the rows for the current
 * business code and category, and inserts, updates or deletes one row from the three text boxes.
 * On Load, permission flags read from menu021 hide toolbar buttons and registry values restore the
 * window bounds; on Shown, the category name is read from WJ009 and the list is searched.
 * _curGubun carries the category into every query, and search, save and delete do nothing until it
 * is non-empty. Selecting a grid row copies its cells into the text boxes, and save and delete
 * re-run the search and then clear the inputs. Window size and splitter position go back to the
 * registry on resize and close.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SylaFen
{
    public class frmCAR0010 : Form
    {

        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings
        /// reads the window bounds and splitter distance.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmCAR0010";

        /// <summary>
        /// Set only in Form_Shown; until then Form_Resize ignores resizes, so the SetBounds call
        /// made by RestoreSettings during Load does not write back to the registry.
        /// </summary>
        private bool _formShown;

        private const bool SHOW_GUBUN_LIST = false;

        // 고정값: WJ009 A = "안내문"
        private const string FIXED_GUBUN = "A";

        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnNew;
        private ToolStripButton btnSave;
        private ToolStripButton btnDelete;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private DataGridView spEtc;
        private Label lblHdr;
        private Panel pnlInput;
        private Label lblTitle;
        private TextBox txtCode;
        private TextBox txtName;
        private TextBox txtFmCode;
        private DataGridView spList;
        private SplitContainer split;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Category code used in the WHERE clause of every CAR010 query; the empty string means no
        /// category is chosen yet and makes ProSearch, ProSave and ProDelete return early.
        /// </summary>
        private string _curGubun = "";

        // 분류 목록 행 (code + name) — Dapper 결과 분리용
        private class W009Row
        {
            /// <summary>
            /// Dapper maps result columns to properties by name, so these property names must match
            /// the column names in the SELECT.
            /// </summary>
            public string code_009 { get; set; }
            public string name_009 { get; set; }
        }

        // CAR010 행 (code + name + fmcode) — Dapper 결과 분리용
        private class C010Row
        {
            /// <summary>
            /// These names match the three columns selected in ProSearch; renaming either side
            /// leaves the matching cells null in the grid.
            /// </summary>
            public string code_010   { get; set; }
            public string name_010   { get; set; }
            public string fmcode_010 { get; set; }
        }

        /// <summary>
        /// Handlers are attached after the controls are built, so sizing done inside
        /// InitializeComponent_Impl raises no Resize handler.
        /// </summary>
        public frmCAR0010()
        {
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        protected override void Dispose(bool disposing)
        {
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

        private void Form_Load(object sender, EventArgs e)
        {
            // Permissions are applied before the settings restore, so buttons are already hidden
            // when the form first appears.
            ApplyMenuPermission();
            RestoreSettings();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // The font is applied before _formShown is set, so any resize it causes is not saved.
            AppFontManager.Apply(this);
            _formShown = true;
            // Loads the category name and the first item list only once the form is visible, so a
            // slow query does not hold up the first paint.
            SelectFixedGubun();
        }

        // WJ009에서 code=A의 이름을 조회(없으면 "안내문") → 고정값 설정
        private void SelectFixedGubun()
        {
            // Fallback title text, kept when WJ009 has no row for the code, returns a blank name
            // or the query throws.
            string gubunName = "안내문";
            try
            {
                using var conn = DbHelper.GetMainConnection();
                const string sql = "SELECT name_009 FROM WJ009 WHERE code_009=@C";
                var nm = conn.QueryFirstOrDefault<string>(sql, new { C = FIXED_GUBUN });
                if (!string.IsNullOrWhiteSpace(nm)) gubunName = nm.Trim();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0010.SelectFixedGubun", ex);
            }

            // The category is set even when the name lookup failed, so the search below still runs
            // against CAR010.
            _curGubun = FIXED_GUBUN;
            lblTitle.Text = $"{gubunName}  [{FIXED_GUBUN}]";
            // Clearing the inputs before the search keeps an earlier entry from being saved under
            // this category.
            ProNew();
            ProSearch();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not stored while minimized, so a minimized window's size and position are
            // not the ones restored next time.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("frmCAR0010");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saving on every resize keeps the registry current even if the form is closed while
            // minimized, when Form_FormClosed does not save.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // The save and delete keys follow the button visibility set by
                // ApplyMenuPermission, so a hidden save or delete button cannot be reached from
                // the keyboard.
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F7:
                    ProNew();
                    return true;
                case Keys.F8:
                    // Available is false for a hidden button, so the key does nothing when the
                    // permission bit turned the save button off.
                    if (btnSave.Available && MessageBox.Show("저장 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                case Keys.F11:
                    if (btnDelete.Available && DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProDelete();
                    return true;
                case Keys.F9:
                    // F9 and F10 pass the same title as the toolbar buttons, so a printout and an
                    // export carry the same heading.
                    GridReportHelper.PrintGrid(this, spList, BuildReportTitle());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, spList, BuildReportTitle());
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            // Keys not handled above fall through so normal editing and navigation in the text
            // boxes and grids still work.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void ApplyMenuPermission()
        {
            try
            {
                string useKey = "";
                using var conn = DbHelper.GetMainConnection();
                const string sql =
                    "SELECT TOP 1 use_key FROM menu021 " +
                    "WHERE saupgb=@S AND EMPCD=@E AND ProgID=@P";
                // use_key is a string of flags, one character per button in the order search, new,
                // save, delete, print, Excel; with no row the result is null.
                useKey = conn.QueryFirstOrDefault<string>(sql, new
                {
                    S = AppGlobals.SaupCd,
                    E = AppGlobals.PermEmpCd,
                    P = "frmCAR0010"
                });

                // Without a permission row every button keeps its default visible state.
                if (string.IsNullOrEmpty(useKey)) return;
                btnSearch.Visible = GetBit(useKey, 1);
                btnNew.Visible    = GetBit(useKey, 2);
                btnSave.Visible   = GetBit(useKey, 3);
                btnDelete.Visible = GetBit(useKey, 4);
                btnPrint.Visible  = GetBit(useKey, 5);
                // Printer setup has no flag of its own and shares the print flag at position 5.
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible  = GetBit(useKey, 6);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0010.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Reads the 1-based position idx of the flag string: any character other than '0' counts
        /// as allowed. For example, with "1101", idx 3 gives "0" and returns false, idx 4 gives "1"
        /// and returns true, and idx 6 lies beyond the length and returns true.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            // A missing string, or a position past its end, counts as allowed, so a short flag
            // string hides only the buttons it covers.
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        private void LoadGubunList()
        {
            try
            {
                spEtc.Rows.Clear();
                using var conn = DbHelper.GetMainConnection();
                const string sql = "SELECT code_009, name_009 FROM WJ009 ORDER BY code_009";
                var dt = conn.Query<W009Row>(sql);
                foreach (var r in dt)
                    spEtc.Rows.Add(r.code_009, r.name_009);
                if (spEtc.Rows.Count > 0)
                    spEtc.CurrentCell = spEtc.Rows[0].Cells[0];
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0010.LoadGubunList", ex);
                MessageBox.Show("대분류 조회 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Header clicks have RowIndex -1 and are ignored.
        /// </summary>
        private void spEtc_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            UpdateSelection(e.RowIndex);
        }

        private void spEtc_CurrentCellChanged(object sender, EventArgs e)
        {
            // CurrentRow is null while the grid is empty or being cleared.
            if (spEtc.CurrentRow == null || spEtc.CurrentRow.Index < 0) return;
            UpdateSelection(spEtc.CurrentRow.Index);
        }

        /// <summary>
        /// Takes code and name from the row's first two cells, trims them, makes the code the
        /// current category and reloads the item list for it.
        /// </summary>
        private void UpdateSelection(int rowIdx)
        {
            // A null cell becomes the empty string, which leaves _curGubun empty and stops
            // ProSearch.
            string gubun = (spEtc.Rows[rowIdx].Cells[0].Value?.ToString() ?? "").Trim();
            string name  = (spEtc.Rows[rowIdx].Cells[1].Value?.ToString() ?? "").Trim();
            _curGubun = gubun;
            lblTitle.Text = $"{name}  [{gubun}]";
            ProNew();
            ProSearch();
        }

        private void ProSearch()
        {
            // Without a category there is nothing to filter on, so the existing grid contents stay
            // as they are.
            if (_curGubun.Length == 0) return;
            try
            {
                // Rows are cleared before the query, so after a failure the grid stays empty or
                // partly filled.
                spList.Rows.Clear();
                using var conn = DbHelper.GetMainConnection();
                const string sql =
                    "SELECT code_010, name_010, fmcode_010 FROM CAR010  " +
                    "WHERE saup_010=@S AND gubun_010=@G  " +
                    "ORDER BY code_010";
                // Rows are limited to the car business code in AppGlobals and to the current
                // category, sorted by code_010; the grid columns cannot be sorted, so this order
                // is what the user sees.
                var dt = conn.Query<C010Row>(sql, new { S = AppGlobals.CarSaupCD, G = _curGubun });
                foreach (var r in dt)
                    spList.Rows.Add(r.code_010, r.name_010, r.fmcode_010);
                // AllowUserToAddRows is off, so Rows.Count is the number of fetched rows; the
                // format inserts thousands separators, for example 1234 shows as "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {spList.Rows.Count:#,##0}건  대분류 [{_curGubun}]";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0010.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
        }

        /// <summary>
        /// Fires when a selection moves and also when ProSearch refills the grid, so the text boxes
        /// follow whichever row becomes current.
        /// </summary>
        private void spList_CurrentCellChanged(object sender, EventArgs e)
        {
            if (spList.CurrentRow == null || spList.CurrentRow.Index < 0) return;
            var row = spList.CurrentRow;
            txtCode.Text   = row.Cells[0].Value?.ToString() ?? "";
            txtName.Text   = row.Cells[1].Value?.ToString() ?? "";
            txtFmCode.Text = row.Cells[2].Value?.ToString() ?? "";
        }

        private void ProNew()
        {
            txtCode.Text   = "";
            txtName.Text   = "";
            txtFmCode.Text = "";
            // Focus goes to the code box, which is the key for the next save or delete.
            txtCode.Focus();
        }

        /// <summary>
        /// Validates the inputs, then inserts or updates one CAR010 row keyed by business code,
        /// category and item code, reloads the list and reselects the saved code.
        /// </summary>
        private void ProSave()
        {
            // CarFormHelper decides whether a save may go ahead for the current business code; on
            // false the method stops before any validation or database work.
            if (!CarFormHelper.CheckCarSaup(Text)) return;
            if (_curGubun.Length == 0)
            {
                MessageBox.Show("관리항목을 먼저 선택하세요.", "필수입력");
                spEtc.Focus();
                return;
            }

            // Values are trimmed before both validation and storage, so an input of only spaces
            // counts as missing and "  A1 " is stored as "A1".
            string code   = (txtCode.Text   ?? "").Trim();
            string name   = (txtName.Text   ?? "").Trim();
            string fmCode = (txtFmCode.Text ?? "").Trim();

            if (code.Length == 0) { MessageBox.Show("항목코드가 입력되지 않았습니다.", "필수입력"); txtCode.Focus(); return; }
            // fmcode may be left empty and is then stored as an empty string.
            if (name.Length == 0) { MessageBox.Show("항목명이 입력되지 않았습니다.", "필수입력");   txtName.Focus(); return; }

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var conn = DbHelper.GetMainConnection())
                {
                    const string selSql =
                        "SELECT code_010 FROM CAR010  " +
                        "WHERE saup_010=@S AND gubun_010=@G AND code_010=@C";
                    // A null result means no row has this key, which selects the INSERT path; a
                    // found row selects the UPDATE path.
                    var scalar = conn.QueryFirstOrDefault<string>(selSql,
                        new { S = AppGlobals.CarSaupCD, G = _curGubun, C = code });

                    if (string.IsNullOrEmpty(scalar))
                    {
                        // All three timestamps take the server's current time as text through
                        // convert style 20, which gives "yyyy-mm-dd hh:mi:ss", for example
                        // "2000-01-31 14:05:09".
                        const string ins =
                            "INSERT INTO CAR010 (saup_010, gubun_010, code_010, name_010, fmcode_010,  " +
                            "sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@S, @G, @C, @N, @F, @U,  " +
                            "convert(varchar(50),cast(getdate() as datetime),20),  " +
                            "convert(varchar(50),cast(getdate() as datetime),20),  " +
                            "convert(varchar(50),cast(getdate() as datetime),20))";
                        conn.Execute(ins, new
                        {
                            S = AppGlobals.CarSaupCD,
                            G = _curGubun,
                            C = code,
                            N = name,
                            F = fmCode,
                            U = AppGlobals.EmpCd
                        });
                    }
                    else
                    {
                        // The key columns are not updated, only the name, fmcode and audit
                        // columns, so changing the code in the text box saves a new row instead of
                        // renaming the old one.
                        const string upd =
                            "UPDATE CAR010 SET name_010=@N, fmcode_010=@F,  " +
                            "sys_delete=@U, sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                            "WHERE saup_010=@S AND gubun_010=@G AND code_010=@C";
                        conn.Execute(upd, new
                        {
                            N = name,
                            F = fmCode,
                            U = AppGlobals.EmpCd,
                            S = AppGlobals.CarSaupCD,
                            G = _curGubun,
                            C = code
                        });
                    }
                }

                // Reloads so the grid shows the saved values as stored.
                ProSearch();
                // The code is matched ignoring case, so a stored "a1" is found for an input of
                // "A1"; setting CurrentCell scrolls to that row and fills the text boxes.
                foreach (DataGridViewRow r in spList.Rows)
                    if (string.Equals((r.Cells[0].Value?.ToString() ?? "").Trim(), code, StringComparison.OrdinalIgnoreCase))
                    { spList.CurrentCell = r.Cells[0]; break; }

                // Runs after the reselect, so the highlighted row stays but the text boxes it
                // filled are cleared for the next entry.
                ProNew();
                lblStatus.Text = "  저장이 되었습니다.";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0010.ProSave", ex);
                MessageBox.Show("저장이 되지 않았습니다." + Environment.NewLine + ex.Message, Text);
            }
            finally
            {
                // Restores the cursor on both the success and the failure path.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Deletes the CAR010 row whose key is the current business code, the current category and
        /// the code in txtCode, then reloads and clears the inputs.
        /// </summary>
        private void ProDelete()
        {
            if (!CarFormHelper.CheckCarSaup(Text)) return;
            // The key comes from the text box and not from the selected grid row, so a code typed
            // by hand is deleted as typed.
            string code = (txtCode.Text ?? "").Trim();
            if (code.Length == 0)
            {
                MessageBox.Show("삭제할 자료가 없습니다.", Text);
                spList.Focus();
                return;
            }
            // Checked after the code test, so an empty code reports the missing data even when no
            // category is set.
            if (_curGubun.Length == 0) return;

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    const string del =
                        "DELETE FROM CAR010 WHERE saup_010=@S AND gubun_010=@G AND code_010=@C";
                    conn.Execute(del, new { S = AppGlobals.CarSaupCD, G = _curGubun, C = code });
                }

                // Reload first, then clear, so the list no longer shows the deleted code when the
                // inputs empty out.
                ProSearch();
                ProNew();
                lblStatus.Text = "  삭제 완료 — " + code;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0010.ProDelete", ex);
                MessageBox.Show("삭제가 되지 않았습니다." + Environment.NewLine + ex.Message, Text);
            }
        }

        /// <summary>
        /// Combines the form caption with the category label, for example a caption and a label
        /// "안내문  [A]" joined by "  -  ".
        /// </summary>
        private string BuildReportTitle() => Text + "  -  " + lblTitle.Text;

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnNew_Click(object sender, EventArgs e) => ProNew();
        /// <summary>
        /// Asks for confirmation before saving; unlike F8 this handler does not check button
        /// availability, since a hidden button cannot be clicked.
        /// </summary>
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
        private void btnPrint_Click(object sender, EventArgs e)
            => GridReportHelper.PrintGrid(this, spList, BuildReportTitle());
        private void btnExcel_Click(object sender, EventArgs e)
            => GridReportHelper.ExcelExport(this, spList, BuildReportTitle());
        private void btnPrintSetup_Click(object sender, EventArgs e)
            => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if it is missing, so the first save
                // also sets up the path.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,                RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,                 RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,               RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height,              RegistryValueKind.DWord);
                // All five values are stored as DWORD integers, which RestoreSettings reads back
                // through Conversions.ToInteger.
                key.SetValue("SPLIT_DIST",  split.SplitterDistance, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet, leaving the designed
                // size of 1100 by 660 in place.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Each missing value falls back to the form's current value, so a partly written
                // key changes only the values it holds.
                int w   = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  this.Width));
                int h   = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", this.Height));
                int l   = Conversions.ToInteger(key.GetValue("FORM_LEFT",   this.Left));
                int t   = Conversions.ToInteger(key.GetValue("FORM_TOP",    this.Top));
                // Width and height are raised to at least MinimumSize, for example a stored width
                // of 800 becomes 1000.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                int sd  = Conversions.ToInteger(key.GetValue("SPLIT_DIST",  320));
                // The splitter is kept at least 200 pixels from both edges: with a width of 1100,
                // a stored 320 is applied, while 150 or 950 leaves the default of 320.
                if (sd > 200 && sd < Width - 200) split.SplitterDistance = sd;
            }
            catch { }
        }

        // ====== 화면 초기화 ======
        private void InitializeComponent_Impl()
        {
            // Builds the header labels that sit above each input box at y = 2, with the box placed
            // at y = 26 just below; the x offsets 0, 180, 280 and 580 line labels and boxes up in
            // columns.
            static Label Hdr(string text, int x, int w) => new Label
            {
                Text = text, Location = new Point(x, 2), Size = new Size(w, 24),
                AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80), BorderStyle = BorderStyle.FixedSingle
            };

            tsMain        = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnNew        = new ToolStripButton();
            btnSave       = new ToolStripButton();
            btnDelete     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();
            split         = new SplitContainer();
            spEtc         = new DataGridView();
            lblHdr        = new Label();
            pnlInput      = new Panel();
            lblTitle      = new Label();
            txtCode       = new TextBox();
            txtName       = new TextBox();
            txtFmCode     = new TextBox();
            spList        = new DataGridView();
            stBar         = new StatusStrip();
            lblStatus     = new ToolStripStatusLabel();

            btnSearch.Click     += btnSearch_Click;
            btnNew.Click        += btnNew_Click;
            btnSave.Click       += btnSave_Click;
            btnDelete.Click     += btnDelete_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            spEtc.CellClick          += spEtc_CellClick;
            spEtc.CurrentCellChanged += spEtc_CurrentCellChanged;
            spList.CurrentCellChanged += spList_CurrentCellChanged;

            // Layout is suspended while the properties are set, so docking is worked out once at
            // ResumeLayout and PerformLayout.
            SuspendLayout();

            // Form
            Text = "관리항목";
            Tag = "frmCAR0010";
            BackColor     = Color.FromArgb(240, 242, 248);
            MinimumSize   = new Size(1000, 600);
            // KeyPreview lets the form see key presses before the focused text box or grid does.
            KeyPreview    = true;
            // Typing starts in Hangul input mode, for entering names.
            ImeMode       = ImeMode.Hangul;
            Size          = new Size(1100, 660);

            // 툴바
            tsMain.BackColor   = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle   = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer takes over drawing of the toolbar; SetTsBtn gives each button its
            // caption, icon and color.
            tsMain.Renderer    = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",    Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew,        "입력(F7)",    Ic("N"), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)",    Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete,     "삭제(F11)",   Ic("X"), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",    Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)",   Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)",   Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)",   Ic("X"), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnNew, btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // SplitContainer (좌 대분류 + 우 항목)
            split.Dock = DockStyle.Fill;
            // Default splitter position, which RestoreSettings may replace with a saved value.
            split.SplitterDistance = 320;
            split.Panel1.BackColor = Color.FromArgb(240, 242, 248);
            split.Panel2.BackColor = Color.FromArgb(240, 242, 248);

            // 좌: 대분류 목록 (라벨 + 그리드) — 기본 숨김
            lblHdr.Text = "관리항목 분류";
            lblHdr.Dock = DockStyle.Top;
            lblHdr.Height = 28;
            lblHdr.BackColor = Color.FromArgb(51, 68, 100);
            lblHdr.ForeColor = Color.White;
            lblHdr.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblHdr.TextAlign = ContentAlignment.MiddleCenter;

            ConfigureGrid(spEtc);
            spEtc.Dock = DockStyle.Fill;
            spEtc.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("코드",    80, true,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("관리명", 200, true,  DataGridViewContentAlignment.MiddleLeft)
            });
            split.Panel1.Controls.Add(spEtc);
            split.Panel1.Controls.Add(lblHdr);
            // The category panel starts collapsed, leaving the item list and input panel to fill
            // the whole width.
            split.Panel1Collapsed = true;

            // 우상: 입력 패널
            pnlInput.Dock      = DockStyle.Top;
            pnlInput.Height    = 54;
            pnlInput.BackColor = Color.FromArgb(240, 244, 252);
            pnlInput.Padding   = new Padding(0, 2, 4, 2);

            var lblGubun = Hdr("관리구분", 0, 180);
            lblTitle.AutoSize    = false;
            lblTitle.Location    = new Point(0, 26);
            lblTitle.Size        = new Size(180, 24);
            lblTitle.Font        = new Font("굴림", 10f, FontStyle.Bold);
            lblTitle.ForeColor   = Color.FromArgb(51, 68, 100);
            lblTitle.BackColor   = Color.FromArgb(224, 224, 224);
            lblTitle.BorderStyle = BorderStyle.FixedSingle;
            lblTitle.AutoEllipsis= true;
            lblTitle.Text        = "좌측에서 분류를 선택하세요";
            lblTitle.TextAlign   = ContentAlignment.MiddleCenter;

            var lblCode = Hdr("항목코드", 180, 100);
            txtCode.Location    = new Point(180, 26);
            txtCode.Size        = new Size(100, 24);
            txtCode.Font        = new Font("굴림", 10f, FontStyle.Bold);
            txtCode.BorderStyle = BorderStyle.FixedSingle;
            // MaxLength limits only what is typed, not text set from code; a longer code loaded
            // from the grid is kept whole.
            txtCode.MaxLength   = 10;

            var lblName = Hdr("항목명", 280, 300);
            txtName.Location    = new Point(280, 26);
            txtName.Size        = new Size(300, 24);
            txtName.Font        = new Font("굴림", 10f, FontStyle.Bold);
            txtName.BorderStyle = BorderStyle.FixedSingle;
            txtName.MaxLength   = 50;

            var lblFm = Hdr("fmcode", 580, 120);
            txtFmCode.Location    = new Point(580, 26);
            txtFmCode.Size        = new Size(120, 24);
            txtFmCode.Font        = new Font("굴림", 10f, FontStyle.Bold);
            txtFmCode.BorderStyle = BorderStyle.FixedSingle;
            txtFmCode.MaxLength   = 20;

            // Labels are added before the boxes they head; the boxes at y = 26 fill the 54-pixel
            // panel below the 24-pixel headers.
            pnlInput.Controls.AddRange(new Control[] { lblGubun, lblTitle, lblCode, txtCode, lblName, txtName, lblFm, txtFmCode });

            // 우하: 목록 그리드
            ConfigureGrid(spList);
            spList.Dock = DockStyle.Fill;
            spList.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("항목코드", 100, true, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("항목명",   280, true, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("fmcode",   160, true, DataGridViewContentAlignment.MiddleLeft),
            });
            // The Fill grid is added before the Top panel so docking places the panel first and
            // the grid takes the remaining space beneath it.
            split.Panel2.Controls.Add(spList);
            split.Panel2.Controls.Add(pnlInput);

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the status label take up all free width of the status strip.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking runs from the last added control back to the first, so the toolbar (Top) and
            // status strip (Bottom) take their edges before the Fill split container takes what is
            // left.
            Controls.Add(split);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shared look and behavior for both grids: one selectable full row at a time, no
        /// user-added or user-deleted rows and no row headers.
        /// </summary>
        private void ConfigureGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // With the new-row line off, every row in Rows holds data, which the row count in the
            // status bar and the loop in ProSave rely on.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;
            var headerStyle = g.ColumnHeadersDefaultCellStyle;
            headerStyle.BackColor = Color.FromArgb(51, 68, 100);
            headerStyle.ForeColor = Color.White;
            // Header font comes from AppFontManager, while cell font is set above as bold
            // 10-point.
            headerStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            g.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            g.DefaultCellStyle.SelectionForeColor = Color.Black;
        }

        /// <summary>
        /// Makes a fixed-width text column; ro sets ReadOnly, every column here is created
        /// read-only, and sorting is disabled so rows keep the order of the SQL ORDER BY.
        /// </summary>
        private DataGridViewTextBoxColumn ColTxt(string header, int width, bool ro, DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn
            {
                HeaderText = header,
                ReadOnly = ro,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = width,
                MinimumWidth = 30,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            };
            c.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding = new Padding(4, 0, 4, 0),
            };
            return c;
        }

        /// <summary>
        /// Draws a 16 by 16 white line icon for a toolbar button; "S", "N", "V" and "P" each have a
        /// shape, and any other value, null included, draws an X.
        /// </summary>
        private Image Ic(string kind)
        {
            // The bitmap is returned to the caller and is not disposed here; the toolbar scales it
            // to the 20 by 20 ImageScalingSize.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                // Anti-aliasing softens the 2-pixel white lines on the dark toolbar.
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (var p = new Pen(Color.White, 2f))
                {
                    switch (kind ?? "")
                    {
                        case "S": g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14); break;
                        case "N": g.DrawLine(p, 8, 2, 8, 14); g.DrawLine(p, 2, 8, 14, 8); break;
                        case "V": g.DrawRectangle(p, 2, 2, 11, 11); g.DrawLine(p, 5, 2, 5, 6); g.DrawLine(p, 10, 2, 10, 6); g.DrawLine(p, 5, 6, 10, 6); g.DrawRectangle(p, 4, 9, 7, 4); break;
                        case "P": g.DrawRectangle(p, 3, 2, 9, 4); g.DrawRectangle(p, 1, 6, 13, 6); g.DrawRectangle(p, 4, 9, 7, 5); break;
                        default: g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); break;
                    }
                }
            }
            return bmp;
        }
    }
}
