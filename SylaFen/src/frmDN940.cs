/*
 * Per-employee program-permission editor: a WinForms form that lists the programs assigned to one
 * employee and shows eight permission flags per program as checkboxes, with the flags stored in
 * table WJ940. On load it restores the window bounds from the registry and fills two parallel
 * combos (employee code and name) from WJ050. Selecting the first entry, or any later change in
 * either combo, syncs the other combo and runs ProSearch. ProSearch joins menu020/menu021 for the
 * program list and overlays any WJ940 rows. ProSave replaces every WJ940 row for the employee, and
 * ProDelete removes one program's row; all of these are scoped by AppGlobals.SaupCd.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    public class frmDN940 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER where SaveSettings writes the window's left,
        /// top, width and height and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN940";
        /// <summary>
        /// Set only in Form_Shown; until then Form_Resize skips saving, so the SetBounds call in
        /// RestoreSettings during Load does not write bounds back to the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Also held true while LoadEmp clears and refills both combos, so the SelectedIndexChanged
        /// handlers cannot mirror indexes or search against half-filled lists.
        /// </summary>
        private bool _suppressEmp;  // 연쇄 이벤트 방지
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Dapper maps the aliased columns cd and nm of the WJ050 query onto these properties by
        /// name.
        /// </summary>
        private class EmpRow { public string cd { get; set; } public string nm { get; set; } }
        private class ProgRow { public string progid { get; set; } public string prognm { get; set; } }
        /// <summary>
        /// One WJ940 row as read by ProSearch; any nonzero flag value is shown as a checked box and
        /// a zero value as unchecked.
        /// </summary>
        private class PermRow
        {
            public string pgid_940 { get; set; }
            public int save_940 { get; set; }
            public int search_940 { get; set; }
            public int delete_940 { get; set; }
            public int excel_940 { get; set; }
            public int prn_940 { get; set; }
            public int reprn_940 { get; set; }
            public int resave_940 { get; set; }
            public int magam_940 { get; set; }
        }

        /// <summary>
        /// Controls must exist before the handlers below are attached, so InitializeComponent_Impl
        /// runs first.
        /// </summary>
        public frmDN940()
        {
            InitializeComponent_Impl();
            btnSearch.Click += btnSearch_Click;
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            cboSaNm.SelectedIndexChanged += cboSaNm_SelectedIndexChanged;
            cboSaCd.SelectedIndexChanged += cboSaCd_SelectedIndexChanged;
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ══════════════════════════════════════════════════════════
        // Form_Load
        // ══════════════════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e)
        {
            // LoadEmp runs after the bounds are restored; it selects the first employee, which
            // fires cboSaNm_SelectedIndexChanged and so performs the first search.
            RestoreSettings();
            LoadEmp();
        }

        private void Form_Shown(object sender, EventArgs e) => _formShown = true;
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not stored while minimized, so a minimized window's position and size
            // never become the next restore values; the menu tab is removed only when the MDI
            // parent is a frmMain.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("frmDN940");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after the form is shown, including maximize and restore.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Keyboard shortcuts matching the toolbar labels; returning true consumes the key so the
        /// grid or focused control never sees it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8:
                    if (MessageBox.Show("저장 하겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); return true;
                case Keys.F11: ProDelete(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, Text, BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, Text, BuildCond()); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════════════════════════════════════
        // 사원 콤보 초기화 (WJ050)
        // ══════════════════════════════════════════════════════════
        private void LoadEmp()
        {
            try
            {
                // Both combos are filled from the same ordered list, so index i in cboSaCd and
                // index i in cboSaNm always describe the same employee; the sync handlers rely on
                // this.
                using (var cn = DbHelper.GetMainConnection())
                {
                    const string sql = "SELECT sacd_050 AS cd, sanm_050 AS nm FROM WJ050 ORDER BY sacd_050";
                    var list = cn.Query<EmpRow>(sql).AsList();

                    _suppressEmp = true;
                    cboSaCd.Items.Clear();
                    cboSaNm.Items.Clear();
                    foreach (var r in list)
                    {
                        cboSaCd.Items.Add(r.cd);
                        cboSaNm.Items.Add(r.nm);
                    }
                    _suppressEmp = false;
                    // Runs after suppression is cleared so that the handler fires, syncs cboSaCd
                    // and loads the grid; with no employees nothing is selected and no search
                    // runs. Errors are only logged.
                    if (cboSaCd.Items.Count > 0) cboSaNm.SelectedIndex = 0;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN940.LoadEmp", ex); }
        }

        /// <summary>
        /// Mirrors the index into cboSaCd while the flag blocks cboSaCd's handler, so one selection
        /// causes exactly one ProSearch; the finally block resets the flag even if the assignment
        /// throws.
        /// </summary>
        private void cboSaNm_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressEmp) return;
            _suppressEmp = true;
            try { cboSaCd.SelectedIndex = cboSaNm.SelectedIndex; }
            finally { _suppressEmp = false; }
            ProSearch();
        }
        /// <summary>
        /// Same pattern in reverse: mirrors the code combo's index into the name combo, then runs a
        /// single search.
        /// </summary>
        private void cboSaCd_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressEmp) return;
            _suppressEmp = true;
            try { cboSaNm.SelectedIndex = cboSaCd.SelectedIndex; }
            finally { _suppressEmp = false; }
            ProSearch();
        }

        // ══════════════════════════════════════════════════════════
        // 조회 — 프로그램 목록 + 권한값 조회
        // ══════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // The employee code comes from the code combo's text; if it is blank the method
            // returns before clearing the grid, so the existing rows stay.
            string saCd = (cboSaCd.Text ?? "").Trim();
            if (saCd.Length == 0) return;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();

                using (var cn = DbHelper.GetMainConnection())
                {
                    // Programs linked to the employee in menu021 under the current SaupCd, joined
                    // on progid, funcgb and unitgb, with funcgb 'A' and 'E', menuyn other than 'Y'
                    // and a use_key of '000000' filtered out, sorted by id.
                    const string progSql =
                         "SELECT A.progid, A.prognm " +
                         "  FROM menu020 A INNER JOIN menu021 B " +
                         "    ON A.progid=B.progid AND A.funcgb=B.funcgb AND A.unitgb=B.unitgb " +
                         " WHERE B.saupgb=@S AND B.empcd=@E " +
                         "   AND A.funcgb<>'A' AND A.funcgb<>'E' " +
                         "   AND A.menuyn='Y' AND B.use_key<>'000000' " +
                         " ORDER BY A.progid";

                    var progList = cn.Query<ProgRow>(progSql, new { S = AppGlobals.SaupCd, E = saCd }).AsList();

                    const string permSql =
                        "SELECT pgid_940, save_940, search_940, delete_940, excel_940, " +
                        "       prn_940, reprn_940, resave_940, magam_940 " +
                        "  FROM WJ940 WHERE saup_940=@SP AND sacd_940=@E";

                    // Keyed by trimmed program id; two WJ940 rows whose ids are equal after
                    // trimming make ToDictionary throw, and a null id throws too, and either error
                    // lands in the catch block below.
                    var permDict = cn.Query<PermRow>(permSql,
                        new { SP = AppGlobals.SaupCd, E = saCd })
                        .AsList()
                        .ToDictionary(p => p.pgid_940.Trim(), p => p);

                    foreach (var prog in progList)
                    {
                        // Both sides are trimmed so that padded ids from the two tables still
                        // match.
                        string pgId = prog.progid.Trim();
                        // A program with no WJ940 row leaves perm null, and all eight flags below
                        // become false.
                        permDict.TryGetValue(pgId, out var perm);

                        bool save = perm != null ? perm.save_940 != 0 : false;
                        bool search = perm != null ? perm.search_940 != 0 : false;
                        bool delete = perm != null ? perm.delete_940 != 0 : false;
                        bool excel = perm != null ? perm.excel_940 != 0 : false;
                        bool prn = perm != null ? perm.prn_940 != 0 : false;
                        bool reprn = perm != null ? perm.reprn_940 != 0 : false;
                        bool resave = perm != null ? perm.resave_940 != 0 : false;
                        bool magam = perm != null ? perm.magam_940 != 0 : false;

                        // Cell order is id, name, then save, search, delete, excel, print,
                        // reprint, resave, magam in cells 2 to 9; ProSave and ProDelete read the
                        // flags by these indexes.
                        dgv.Rows.Add(pgId, prog.prognm, save, search, delete,
                                     excel, prn, reprn, resave, magam);
                    }
                }

                // The count is formatted with thousands separators, e.g. 1234 rows shows as
                // "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건  " +
                                 $"사원 [{cboSaNm.Text}]";
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the grid; the error is logged and also
                // shown to the user.
                ErrorLogger.Log("frmDN940.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        // ══════════════════════════════════════════════════════════
        // 저장 — DELETE+INSERT
        // ══════════════════════════════════════════════════════════
        private static int ToInt(object? v) =>
            v != null && Conversions.ToBoolean(v) ? 1 : 0;

        /// <summary>
        /// Replace-all save: it deletes every WJ940 row for this SaupCd and employee, then inserts
        /// one row for each grid row, so programs left all unchecked still get a row of zeros.
        /// </summary>
        private void ProSave()
        {
            string saCd = (cboSaCd.Text ?? "").Trim();
            if (saCd.Length == 0) return;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                using (var cn = DbHelper.GetMainConnection())
                {
                    // Commits a checkbox the user is still editing, so that the cell's value read
                    // below includes the last click.
                    dgv.EndEdit();
                    // 기존 권한 삭제
                    cn.Execute(
                        "DELETE FROM WJ940 WHERE saup_940=@SP AND sacd_940=@E",
                        new { SP = AppGlobals.SaupCd, E = saCd });

                    // 프로그램ID가 있는 행 INSERT
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        string pgId = (row.Cells[0].Value?.ToString() ?? "").Trim();
                        // Rows with a blank program id are skipped and get no WJ940 row.
                        if (pgId.Length == 0) continue;

                        // The three sys_ timestamps all receive the server's current time as text
                        // in SQL Server convert style 20 (yyyy-mm-dd hh:mi:ss).
                        const string ins =
                         "INSERT INTO WJ940 (saup_940, sacd_940, pgid_940, " +
                         " save_940, search_940, delete_940, excel_940, " +
                         " prn_940, reprn_940, resave_940, magam_940, " +
                         " sys_user, sys_insert, sys_update, sys_delete) " +
                         "VALUES (@SP, @E, @P, @SA, @SC, @DE, @EX, @PN, @RP, @RS, @MG, @U, " +
                         " convert(varchar(50),cast(getdate() as datetime),20), " +
                         " convert(varchar(50),cast(getdate() as datetime),20), " +
                         " convert(varchar(50),cast(getdate() as datetime),20))";

                        // ToInt turns each checkbox cell into 0 or 1: null gives 0, otherwise
                        // Conversions.ToBoolean decides, so true gives 1. E is the selected
                        // employee, while U is AppGlobals.EmpCd.
                        cn.Execute(ins, new
                        {
                            SP = AppGlobals.SaupCd,
                            E = saCd,
                            P = pgId,
                            SA = ToInt(row.Cells[2].Value),
                            SC = ToInt(row.Cells[3].Value),
                            DE = ToInt(row.Cells[4].Value),
                            EX = ToInt(row.Cells[5].Value),
                            PN = ToInt(row.Cells[6].Value),
                            RP = ToInt(row.Cells[7].Value),
                            RS = ToInt(row.Cells[8].Value),
                            MG = ToInt(row.Cells[9].Value),
                            U = AppGlobals.EmpCd,
                        });
                    }
                }

                MessageBox.Show("저장 완료.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN940.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        // ══════════════════════════════════════════════════════════
        // 삭제
        // ══════════════════════════════════════════════════════════
        private void ProDelete()
        {
            // Acts only on the row holding the current cell; with no current row or a blank id
            // nothing happens.
            if (dgv.CurrentRow == null) return;
            string pgId = (dgv.CurrentRow.Cells[0].Value?.ToString() ?? "").Trim();
            if (pgId.Length == 0) return;

            string saCd = (cboSaCd.Text ?? "").Trim();
            // The default button is No (Button2), so pressing Enter cancels the delete.
            if (DeleteConfirm.Show("[" + pgId + "] 권한을 삭제하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    cn.Execute(
                        "DELETE FROM WJ940 WHERE saup_940=@SP AND pgid_940=@P AND sacd_940=@E",
                        new { SP = AppGlobals.SaupCd, P = pgId, E = saCd });
                }
                // 현재 행 체크 초기화
                for (int c = 2; c <= 9; c++)
                    dgv.CurrentRow.Cells[c].Value = false;

                // Errors after confirmation are only logged, with no message box shown.
                lblStatus.Text = "  삭제 완료 — " + pgId;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN940.ProDelete", ex); }
        }

        // ══════════════════════════════════════════════════════════
        // 공통 함수
        // ══════════════════════════════════════════════════════════
        private string BuildCond() =>
            $"[ 사원: {cboSaNm.Text} ({cboSaCd.Text}) ]";

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Same confirmation as the F8 shortcut before ProSave runs.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }
        private void btnDelete_Click(object sender, EventArgs e) => ProDelete();
        /// <summary>
        /// Print and Excel pass the grid, the form title and the employee condition text from
        /// BuildCond.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, Text, BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, Text, BuildCond());

        /// <summary>
        /// Opens the shared printer setup dialog with this form as owner.
        /// </summary>
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // =====================================================================
        // SAVE_REGISTRY / RESTORE_REGISTRY
        // =====================================================================
        private void SaveSettings()
        {
            // CreateSubKey opens the key or creates it if missing; the four values are stored as
            // DWORDs, and any registry error is ignored.
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null before the first save, leaving the 1300x800 size set in
                // InitializeComponent_Impl. A missing value inside an existing key falls back to
                // 1200x720 at (60,60), which Math.Max then raises to the 1300x800 minimum, e.g.
                // width Max(1200,1300)=1300. Left and top are used as stored.
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1200));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        /// <summary>
        /// Disposes the components container when it is set and managed disposal is requested; the
        /// base Dispose runs in finally either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        // ══════════════════════════════════════════════════════════
        // UI
        // ══════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Builds every control field before layout is suspended; the constructor attaches its
            // handlers only after this method has run.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnSave = new ToolStripButton(); btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            cboSaNm = new ComboBox(); cboSaCd = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            Text = "일자권한관리"; Tag = "frmDN940";
            BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None;
            // The form cannot be resized below 1300x800, and RestoreSettings clamps stored sizes
            // to this same minimum.
            MinimumSize = new Size(1300, 800); KeyPreview = true;
            Size = new Size(1300, 800);

            // ToolBar
            tsMain.BackColor = Color.FromArgb(051, 068, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            // Each button gets its label with the shortcut key, a 16x16 glyph from Ic and a
            // colour; delete, excel and close all use the same cross glyph.
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", Ic("X"), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", Ic("X"), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnSave, btnDelete,
                new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // 조회 영역
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);

            var lblSaNm = new Label
            {
                Text = "사원명",
                Location = new Point(8, 1),
                Size = new Size(180, 22),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("굴림", 9f, FontStyle.Bold),
                ForeColor = Color.FromArgb(50, 60, 80),
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // DropDownList style keeps each combo's Text equal to one of its items, so ProSearch,
            // ProSave and ProDelete always read a loaded employee code.
            cboSaNm.Location = new Point(8, 23);
            cboSaNm.Size = new Size(180, 24);
            cboSaNm.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSaNm.Font = new Font("굴림", 10f, FontStyle.Bold);

            var lblSaCd = new Label
            {
                Text = "사번",
                Location = new Point(188, 1),
                Size = new Size(110, 22),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("굴림", 9f, FontStyle.Bold),
                ForeColor = Color.FromArgb(50, 60, 80),
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            cboSaCd.Location = new Point(188, 23);
            cboSaCd.Size = new Size(110, 24);
            cboSaCd.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSaCd.Font = new Font("굴림", 10f, FontStyle.Bold);

            pnlSearch.Controls.AddRange(new Control[] { lblSaNm, cboSaNm, lblSaCd, cboSaCd });

            // DataGridView
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            // No blank new-row placeholder, so grid rows come only from ProSearch.
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 24;
            var hst = dgv.ColumnHeadersDefaultCellStyle;
            hst.BackColor = Color.FromArgb(51, 68, 100); hst.ForeColor = Color.White;
            hst.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hst.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // The two read-only text columns plus the eight checkbox columns give the 10 cells
            // that ProSearch adds per row, in the same order.
            dgv.Columns.AddRange(
                new DataGridViewTextBoxColumn { HeaderText = "프로그램ID", ReadOnly = true, Width = 110, SortMode = DataGridViewColumnSortMode.NotSortable },
                new DataGridViewTextBoxColumn { HeaderText = "프로그램명", ReadOnly = true, Width = 280, SortMode = DataGridViewColumnSortMode.NotSortable });
            foreach (string h in new[] { "저장", "조회", "삭제", "엑셀", "인쇄", "재인쇄", "재저장", "마감" })
                dgv.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = h, Width = 70, SortMode = DataGridViewColumnSortMode.NotSortable });

            stBar.BackColor = Color.FromArgb(051, 068, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // WinForms docks controls in reverse order of addition: stBar and tsMain, added last,
            // take the bottom and top edges first, then pnlSearch docks below the toolstrip and
            // dgv fills what remains.
            Controls.Add(dgv); Controls.Add(pnlSearch);
            Controls.Add(tsMain); Controls.Add(stBar);
            ResumeLayout(false); PerformLayout();
        }

        /// <summary>
        /// Draws a 16x16 white glyph on a new bitmap, such as a magnifier for "S", a disk shape for
        /// "V" and a printer shape for "P". The Graphics and the pen are disposed here, but the
        /// returned bitmap belongs to the caller.
        /// </summary>
        private Image Ic(string kind)
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using var pen = new Pen(Color.White, 2f);
            // A null or unrecognised kind falls through to the default cross glyph.
            switch (kind ?? "")
            {

                case "S": { g.DrawEllipse(pen, 1, 1, 9, 9); g.DrawLine(pen, 9, 9, 14, 14); break; }
                case "V": { g.DrawRectangle(pen, 2, 2, 11, 11); g.DrawLine(pen, 5, 2, 5, 6); g.DrawLine(pen, 10, 2, 10, 6); g.DrawLine(pen, 5, 6, 10, 6); g.DrawRectangle(pen, 4, 9, 7, 4); break; }
                case "P": { g.DrawRectangle(pen, 3, 2, 9, 4); g.DrawRectangle(pen, 1, 6, 13, 6); g.DrawRectangle(pen, 4, 9, 7, 5); break; }
                default: { g.DrawLine(pen, 3, 3, 12, 12); g.DrawLine(pen, 12, 3, 3, 12); break; }
            }
            return bmp;
        }

        /// <summary>
        /// These control fields are assigned in InitializeComponent_Impl; every handler and
        /// shortcut in the form depends on them being created there first.
        /// </summary>
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnSave;
        private ToolStripButton btnDelete;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private ComboBox cboSaNm;
        private ComboBox cboSaCd;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
    }
}
