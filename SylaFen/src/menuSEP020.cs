/*
 * Shows and edits five permission flags per employee for one business site (the 사업장 combo); the
 * flags are stored in table SEP020, keyed by site and employee code. On load, the form restores
 * its window bounds from the current user's registry and fills the site combo. Once shown, it runs
 * the first search, and later searches follow site changes, F6 or the toolbar. A search lists
 * every SEP010 employee of the site, with SEP020 flags shown as grid checkboxes. Saving writes
 * every grid row back with an UPDATE, and falls back to an INSERT when no row matched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    [DesignerGenerated]
    public class menuSEP020 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that holds this form's last left, top, width and
        /// height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\menuSEP020";
        /// <summary>
        /// Stays false until the first Shown event. Until then, resize events save nothing and
        /// site-combo changes trigger no search, so filling the combo during Load cannot start an
        /// early query.
        /// </summary>
        private bool _formShown;

        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnSave;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private ComboBox cboSaup;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl builds every control and wires
        /// the control events before the form events are hooked here.
        /// </summary>
        public menuSEP020()
        {
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadSaup();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            ProSearch();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized form reports off-screen bounds, so saving then would restore the window
            // out of view next time.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("menuSEP020");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// KeyPreview is on, so these keys reach the form whichever control has focus; returning
        /// true stops the key from reaching that control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8:
                    if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, this.Text); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, this.Text); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ── 사업장 로드 ────────────────────────────────────────────────────────
        private void LoadSaup()
        {
            // Query errors are swallowed, so a failed or empty lookup still leaves the combo with
            // one item: the global site code.
            cboSaup.Items.Clear();
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Lists each distinct site code that has employees in SEP010, with its name
                    // from WJ000 when one exists; the LEFT JOIN keeps codes that have no WJ000
                    // row, with an empty name.
                    var dt = conn.Query<SaupRow>(
                        "SELECT X.saupgb AS code, ISNULL(W.sangho_000, '') AS sangho " +
                        "  FROM (SELECT DISTINCT saupgb FROM SEP010) X " +
                        "  LEFT OUTER JOIN WJ000 W ON W.code_000 = X.saupgb " +
                        " ORDER BY X.saupgb").AsList();
                    foreach (var r in dt)
                    {
                        string c = (r.code ?? "").Trim(), s = (r.sangho ?? "").Trim();
                        // Items read "code  name" with two spaces, or just the code; TruncSaup
                        // relies on the first space to strip the name back off.
                        cboSaup.Items.Add(s.Length > 0 ? c + "  " + s : c);
                    }
                }
            }
            catch { }

            if (cboSaup.Items.Count == 0) cboSaup.Items.Add(AppGlobals.SaupCd);
            // Selecting index 0 raises SelectedIndexChanged, but during Load _formShown is still
            // false, so the first search waits for Form_Shown.
            cboSaup.SelectedIndex = 0;
        }

        /// <summary>
        /// Recovers the site code from a combo item by cutting at the first space, e.g. "01  Head"
        /// gives "01". An item with no space is returned trimmed, and empty text falls back to the
        /// global site code.
        /// </summary>
        private string TruncSaup(string s)
        {
            if (string.IsNullOrEmpty(s)) return AppGlobals.SaupCd;
            int p = s.IndexOf(' ');
            return p > 0 ? s.Substring(0, p).Trim() : s.Trim();
        }

        private void cboSaup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only user-driven changes after the first show re-query; the initial selection made
            // during Load is skipped.
            if (_formShown) ProSearch();
        }

        // ── 조회 ──────────────────────────────────────────────────────────────
        private void ProSearch()
        {
            // Clears the grid first, so on a query error the grid stays empty while the error is
            // logged and shown.
            try
            {
                dgv.Rows.Clear();
                string saup = TruncSaup(cboSaup.Text);
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Rows for the employee code QUATAFEN are left out of the list unless the
                    // signed-in employee has that same code. The comparison ignores case and
                    // surrounding spaces, and a null code counts as empty. Because hidden rows
                    // never reach the grid, saving never touches their rights.
                    string excl = string.Equals((AppGlobals.EmpCd ?? "").Trim(), "QUATAFEN", StringComparison.OrdinalIgnoreCase)
                                  ? "" : " AND s.empcd <> 'QUATAFEN' ";
                    // The site filter sits in the JOIN condition rather than in WHERE, so
                    // employees with no SEP020 row still appear, with every flag read as 0 through
                    // ISNULL. The same @S value filters both tables.
                    const string sql =
                        "SELECT s.empcd AS empcd, s.empnm AS empnm, " +
                        "       ISNULL(p.magam_020, 0) AS magam_020, " +
                        "       ISNULL(p.junsave_020, 0) AS junsave_020, " +
                        "       ISNULL(p.junprt_020, 0) AS junprt_020, " +
                        "       ISNULL(p.outsave_020, 0) AS outsave_020, " +
                        "       ISNULL(p.outprt_020, 0) AS outprt_020 " +
                        "  FROM SEP010 s " +
                        "  LEFT JOIN SEP020 p ON p.sacd_020 = s.empcd AND p.saup_020 = @S " +
                        " WHERE s.saupgb = @S ";
                    // The optional exclusion is appended between the WHERE clause and ORDER BY, so
                    // it extends the site filter with AND.
                    string q = sql + excl + " ORDER BY s.empnm";
                    foreach (var r in conn.Query<RowSep20>(q, new { S = saup }).AsList())
                    {
                        // Cell order must match the column order built in
                        // InitializeComponent_Impl: code, name, then the five flags in columns 2
                        // to 6. Any nonzero stored flag shows as checked.
                        dgv.Rows.Add(
                            r.empcd,
                            r.empnm,
                            r.magam_020 != 0,
                            r.junsave_020 != 0,
                            r.junprt_020 != 0,
                            r.outsave_020 != 0,
                            r.outprt_020 != 0);
                    }
                }
                // Counts the rows now in the grid, formatted with thousands separators, e.g. 1234
                // rows shows as 1,234.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("menuSEP020.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Turns a checkbox cell value into the 0/1 stored in SEP020: null gives 0, true gives 1,
        /// false gives 0.
        /// </summary>
        private static int ToInt(object v) => v != null && Conversions.ToBoolean(v) ? 1 : 0;

        // ── 저장 ──────────────────────────────────────────────────────────────
        private void ProSave()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The site is read from the combo at save time, so rows are written under
                // whichever site is currently selected.
                string saup = TruncSaup(cboSaup.Text);
                using (var conn = DbHelper.GetMainConnection())
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        string code = (row.Cells[0].Value?.ToString() ?? "").Trim();
                        // Rows without an employee code are skipped, so no SEP020 row is ever
                        // written with an empty code.
                        if (code.Length == 0) continue;
                        // Cells 2 to 6 map in order to magam_020, junsave_020, junprt_020,
                        // outsave_020 and outprt_020, the same order the search used to fill them.
                        int m = ToInt(row.Cells[2].Value);
                        int js = ToInt(row.Cells[3].Value);
                        int jp = ToInt(row.Cells[4].Value);
                        int os = ToInt(row.Cells[5].Value);
                        int op = ToInt(row.Cells[6].Value);
                        int rowsUpd = conn.Execute(
                            "UPDATE SEP020 SET magam_020=@M, junsave_020=@JS, junprt_020=@JP, " +
                            "  outsave_020=@OS, outprt_020=@OP, " +
                            "  sys_delete=@U, sys_update=convert(varchar(50),cast(getdate() as datetime),20) WHERE saup_020=@S AND sacd_020=@C",
                            new { M = m, JS = js, JP = jp, OS = os, OP = op, U = AppGlobals.EmpCd, S = saup, C = code });
                        // Zero affected rows means this site and employee pair has no SEP020 row
                        // yet, so one is inserted with the same flag values. Existing rows are
                        // only ever updated.
                        if (rowsUpd == 0)
                        {
                            conn.Execute(
                                "INSERT INTO SEP020 (saup_020, sacd_020, magam_020, junsave_020, junprt_020, outsave_020, outprt_020, " +
                                "  sys_user, sys_insert, sys_update, sys_delete) VALUES (@S, @C, @M, @JS, @JP, @OS, @OP, @U, " +
                                "  convert(varchar(50),cast(getdate() as datetime),20), " +
                                "  convert(varchar(50),cast(getdate() as datetime),20), " +
                                "  convert(varchar(50),cast(getdate() as datetime),20))",
                                new { S = saup, C = code, M = m, JS = js, JP = jp, OS = os, OP = op, U = AppGlobals.EmpCd });
                        }
                    }
                }
                MessageBox.Show("저장 완료.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Reloads from the database, so the grid shows what was actually stored after the
                // write loop.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("menuSEP020.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        /// <summary>
        /// Same confirmation as the F8 key; choosing No leaves the grid edits unsaved.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, this.Text);
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, this.Text);
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 전체권한 토글 ──────────────────────────────────────────────────────
        private void ToggleAllAuth()
        {
            if (dgv.Rows.Count == 0) return;
            bool anyOff = false;
            foreach (DataGridViewRow r in dgv.Rows)
                for (int c = 2; c <= 6; c++)
                    if (!Conversions.ToBoolean(r.Cells[c].Value)) { anyOff = true; break; }
            bool newVal = anyOff;
            foreach (DataGridViewRow r in dgv.Rows)
                for (int c = 2; c <= 6; c++)
                    r.Cells[c].Value = newVal;
        }

        // 컬럼 헤더 클릭 → 해당 컬럼 전체 토글
        private void Dgv_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the five flag columns react; header clicks on the code or name column, or on an
            // empty grid, do nothing.
            if (e.ColumnIndex < 2 || e.ColumnIndex > 6 || dgv.Rows.Count == 0) return;
            bool anyOff = false;
            // Same rule as ToggleAllAuth, limited to one column: any unchecked cell makes the
            // whole column checked, otherwise the column is cleared.
            foreach (DataGridViewRow r in dgv.Rows)
                if (!Conversions.ToBoolean(r.Cells[e.ColumnIndex].Value)) { anyOff = true; break; }
            bool newVal = anyOff;
            foreach (DataGridViewRow r in dgv.Rows)
                r.Cells[e.ColumnIndex].Value = newVal;
        }

        // 사번/성명 클릭 → 해당 행 권한 전체 토글
        private void Dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on the code or name cell of a data row toggle that row; header clicks
            // have a row index below zero.
            if (e.RowIndex < 0 || e.ColumnIndex > 1) return;
            var row = dgv.Rows[e.RowIndex];
            // The row flips to all unchecked only when all five flags are on; any mix, e.g. three
            // of five checked, becomes all checked.
            bool allOn = true;
            for (int c = 2; c <= 6; c++)
                if (!Conversions.ToBoolean(row.Cells[c].Value)) { allOn = false; break; }
            bool newVal = !allOn;
            for (int c = 2; c <= 6; c++)
                row.Cells[c].Value = newVal;
        }

        // ── 레지스트리 ────────────────────────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if absent, with write access. Any
                // registry error is ignored, so losing the bounds never blocks resizing or
                // closing.
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs in Load, after InitializeComponent_Impl has set MinimumSize to 1300×800, so stored
        /// sizes are raised to at least that, e.g. a stored width of 1000 restores as 1300.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // With no saved key the form keeps the 1300×800 size set during construction;
                    // the defaults below apply only to values missing from an existing key.
                    if (key == null) return;
                    int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1000));
                    int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 600));
                    int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",   60));
                    int t = Conversions.ToInteger(key.GetValue("FORM_TOP",    60));
                    SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ── 폼 구성 ───────────────────────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            this.tsMain = new ToolStrip();
            this.btnSearch = new ToolStripButton();
            this.btnSave = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.btnExcel = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose = new ToolStripButton();
            this.pnlSearch = new Panel();
            this.cboSaup = new ComboBox();

            this.dgv = new DataGridView();

            this.stBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();

            // Buttons are wired here, before layout, because the empty InitializeComponent wires
            // nothing.
            this.btnSearch.Click += btnSearch_Click;
            this.btnSave.Click += btnSave_Click;
            this.btnPrint.Click += btnPrint_Click;
            this.btnExcel.Click += btnExcel_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click += btnClose_Click;
            this.cboSaup.SelectedIndexChanged += cboSaup_SelectedIndexChanged;

            this.SuspendLayout();
            this.Text = "전표권한관리";
            this.Tag = "menuSEP020";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1300, 800);
            this.KeyPreview = true;
            // Size equals MinimumSize, so the form opens at its smallest allowed size unless
            // RestoreSettings later applies saved bounds.
            this.Size = new Size(1300, 800);

            // Toolbar
            this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new Size(20, 20);
            this.tsMain.Renderer = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIc("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", DrawIc("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIc("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIc("X"), ToolBarHelper.TbColorExcel);
            // The print-setup button reuses the print icon, and the close button uses the default
            // cross icon drawn for "X".
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIc("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIc("X"), ToolBarHelper.TbColorClose);
            this.tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnSave, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // Panel — 사업장 셀렉터
            this.pnlSearch.Dock = DockStyle.Top;
            this.pnlSearch.Padding = new Padding(0, 2, 4, 2);
            this.pnlSearch.Height = 50;
            this.pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            AddHdr(pnlSearch, "사업장", 0, 2, 260);
            this.cboSaup.Location = new Point(0, 24);
            this.cboSaup.Size = new Size(260, 24);
            this.cboSaup.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboSaup.Font = new Font("굴림", 10f, FontStyle.Bold);
            // The all-rights button is local: nothing else keeps a reference to it, and its only
            // behaviour is the lambda calling ToggleAllAuth.
            var btnAll = new Button();
            btnAll.Text = "전체권한";
            btnAll.Location = new Point(276, 23);
            btnAll.Size = new Size(100, 26);
            btnAll.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnAll.FlatStyle = FlatStyle.System;
            // Toggling only changes grid cells; nothing reaches the database until a save.
            btnAll.Click += (s, e) => ToggleAllAuth();
            pnlSearch.Controls.Add(cboSaup);
            pnlSearch.Controls.Add(btnAll);

            // Status Bar
            this.stBar.BackColor = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White;
            this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(lblStatus);

            // DataGridView
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.BackgroundColor = Color.White;
            this.dgv.BorderStyle = BorderStyle.None;
            this.dgv.RowHeadersVisible = false;
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AllowUserToDeleteRows = false;
            this.dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
            this.dgv.GridColor = Color.FromArgb(210, 215, 230);
            this.dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.dgv.EnableHeadersVisualStyles = false;
            this.dgv.ColumnHeadersHeight = 44;
            this.dgv.RowTemplate.Height = 24;
            DataGridViewCellStyle hs = dgv.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            hs.WrapMode = DataGridViewTriState.True;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // The code and name columns are read-only, so clicks on them trigger only the row
            // toggle in Dgv_CellClick. Sorting is off on all columns, so header clicks stay free
            // for the column toggle.
            var colEmp = new DataGridViewTextBoxColumn { HeaderText = "사번", ReadOnly = true, Width = 90, SortMode = DataGridViewColumnSortMode.NotSortable };
            var colNm  = new DataGridViewTextBoxColumn { HeaderText = "성명", ReadOnly = true, Width = 140, SortMode = DataGridViewColumnSortMode.NotSortable };
            var colM   = new DataGridViewCheckBoxColumn { HeaderText = "정산수정",          Width = 100, SortMode = DataGridViewColumnSortMode.NotSortable };
            var colJS  = new DataGridViewCheckBoxColumn { HeaderText = "명세서 발행 후 전표수정", Width = 150, SortMode = DataGridViewColumnSortMode.NotSortable };
            var colJP  = new DataGridViewCheckBoxColumn { HeaderText = "명세서 재발행",     Width = 120, SortMode = DataGridViewColumnSortMode.NotSortable };
            var colOS  = new DataGridViewCheckBoxColumn { HeaderText = "출고지시 후 전표수정",  Width = 150, SortMode = DataGridViewColumnSortMode.NotSortable };
            var colOP  = new DataGridViewCheckBoxColumn { HeaderText = "출고지시 재발행", Width = 130, SortMode = DataGridViewColumnSortMode.NotSortable };
            this.dgv.Columns.AddRange(new DataGridViewColumn[] { colEmp, colNm, colM, colJS, colJP, colOS, colOP });

            // 체크박스 즉시 커밋
            this.dgv.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (dgv.IsCurrentCellDirty)
                    dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            this.dgv.ColumnHeaderMouseClick += Dgv_ColumnHeaderMouseClick;
            this.dgv.CellClick += Dgv_CellClick;

            // Docking is laid out from the last added control to the first. The status bar and
            // toolbar therefore claim the bottom and top edges, then the panel takes the top space
            // under the toolbar, and the grid added first fills what remains.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Draws a 22-pixel-high bordered caption label at the given position inside parent; the
        /// site combo is placed directly below it, at y 24.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label();
            lbl.Text = text;
            lbl.Font = new Font("굴림", 9f, FontStyle.Bold);
            lbl.AutoSize = false;
            lbl.ForeColor = Color.FromArgb(50, 60, 80);
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            lbl.BackColor = Color.FromArgb(214, 219, 227);
            lbl.BorderStyle = BorderStyle.FixedSingle;
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Returns a new 16×16 bitmap with a white icon: "S" a magnifier, "V" a save shape, "P" a
        /// printer, and any other value, including null, a cross. The toolbar scales it to its
        /// 20×20 image size.
        /// </summary>
        private Image DrawIc(string kind)
        {
            var bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var p = new Pen(Color.White, 2f))
                {
                    switch (kind ?? "")
                    {
                        case "S":
                            g.DrawEllipse(p, 1, 1, 9, 9);
                            g.DrawLine(p, 9, 9, 14, 14);
                            break;
                        case "V":
                            g.DrawRectangle(p, 2, 2, 11, 11);
                            g.DrawLine(p, 5, 2, 5, 6);
                            g.DrawLine(p, 10, 2, 10, 6);
                            g.DrawLine(p, 5, 6, 10, 6);
                            g.DrawRectangle(p, 4, 9, 7, 4);
                            break;
                        case "P":
                            g.DrawRectangle(p, 3, 2, 9, 4);
                            g.DrawRectangle(p, 1, 6, 13, 6);
                            g.DrawRectangle(p, 4, 9, 7, 5);
                            break;
                        default:
                            g.DrawLine(p, 3, 3, 12, 12);
                            g.DrawLine(p, 12, 3, 3, 12);
                            break;
                    }
                }
            }
            return bmp;
        }

        [DebuggerNonUserCode]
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

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Dapper fills these properties by matching the column aliases in the search query, so
        /// renaming a property or an alias on one side leaves that value at its default.
        /// </summary>
        private class RowSep20
        {
            public string empcd { get; set; }
            public string empnm { get; set; }
            public int magam_020 { get; set; }
            public int junsave_020 { get; set; }
            public int junprt_020 { get; set; }
            public int outsave_020 { get; set; }
            public int outprt_020 { get; set; }
        }

        /// <summary>
        /// Receives the code and sangho aliases from the site query in LoadSaup, matched by name.
        /// </summary>
        private class SaupRow
        {
            public string code { get; set; }
            public string sangho { get; set; }
        }
    }
}
