/*
 * A read-only grid of branch connection records is filled from the logged-in API client, or from a
 * local inquiry service when no API session exists. Search and printer-setup buttons are shown or
 * hidden from a per-user permission string read from MENU021. Window size, position and state are
 * kept in the current user's registry. The constructor builds the controls, Load applies the font,
 * permissions and saved bounds, and Shown sets the shown flag and runs the first search. After
 * that, Resize and FormClosed write the window settings back.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen
{
    // ============================================================
    //  frmAS0040 : 지점정보관리
    // ============================================================
    public class frmAS0040 : Form
    {
        /// <summary>
        /// Resize fires while SetBounds and WindowState run inside RestoreSettings, before the form
        /// is shown. This flag stops those steps from writing half-restored bounds back to the
        /// registry.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that SaveAllSettings writes and RestoreSettings reads.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmAS0040";

        // C-20: 매직넘버 상수화
        private const int C_USE = 0; private const int C_CUSTCD = 1; private const int C_SANGHO = 2;
        /// <summary>
        /// Indices 0 to 12 follow the tuple order in InitializeComponent_Impl and the argument
        /// order of Rows.Add in ProSearch, so all three must change together.
        /// </summary>
        private const int C_JIJUM = 3; private const int C_CATALOG = 4; private const int C_DATABASE = 5;
        private const int C_SOURCE = 6; private const int C_DRIVER = 7; private const int C_PROVIDER = 8;
        private const int C_PWD = 9; private const int C_SECURITY = 10; private const int C_SERVER = 11;
        private const int C_UID = 12;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmAS0040()
        {
            // InitializeComponent has no body, so every control is created and configured in
            // InitializeComponent_Impl.
            InitializeComponent();
            InitializeComponent_Impl();
            // Load and Shown are wired separately so that permissions and saved bounds are in
            // place before Shown runs the first search.
            this.Load += frmAS0040_Load;
            this.Shown += frmAS0040_Shown;
            this.FormClosed += frmAS0040_FormClosed;
            this.Resize += frmAS0040_Resize;
        }

        private void frmAS0040_Load(object sender, EventArgs e)
        {
            AppFontManager.Apply(this);
            // Permissions are set before the first search, because the F6 handler and the toolbar
            // rely on btnSearch's Visible and Enabled state.
            ApplyMenuPermission();
            RestoreSettings();
        }

        private void frmAS0040_Shown(object sender, EventArgs e)
        {
            // The flag is set before searching, so every resize from here on is saved.
            _formShown = true;
            ProSearch();
        }

        private void frmAS0040_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are saved first, while the form still has its final bounds and WindowState.
            SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMAS0040");
        }

        private void frmAS0040_Resize(object sender, EventArgs e)
        {
            if (!_formShown) return;
            // A minimized form is not saved, so the stored state stays Normal or Maximized.
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // ========================================================
        //  키보드 단축키
        // ========================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled so it goes no further. F6 searches only when
            // the permission check left btnSearch visible and enabled.
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) ProSearch();
                    return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case Keys.Escape:
                    // Escape is consumed whether or not the user confirms closing.
                    if (MessageBox.Show(this.Text + " 종료 하시겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ========================================================
        //  권한 적용 (MENU021: use_key[1]=조회, [5]=출력)
        // ========================================================
        private void ApplyMenuPermission()
        {
            // Both buttons start hidden, so they stay hidden until the permission query has
            // finished.
            HidePermBtn(btnSearch);
            HidePermBtn(btnPrintSetup);

            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Dapper returns null when no MENU021 row matches this business code, employee and
                // program.
                var useKey = cn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                    new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmAS0040" });

                // A missing row or an empty key grants both buttons.
                if (string.IsNullOrEmpty(useKey))
                {
                    ShowPermBtn(btnSearch, true); ShowPermBtn(btnPrintSetup, true); return;
                }

                // Positions are 1-based. For "10001", position 1 is '1' and position 5 is '1', so
                // both buttons show. For "1", the key is shorter than 5, so print setup is hidden.
                ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
                ShowPermBtn(btnPrintSetup, GetPermBit(useKey, 5));
            }
            catch (Exception ex)  // C-24
            {
                // If the query fails, search stays hidden and print setup stays available.
                ShowPermBtn(btnSearch, false);
                ShowPermBtn(btnPrintSetup, true);
                ErrorLogger.Log("frmAS0040.ApplyMenuPermission", ex);
            }
        }

        private static void HidePermBtn(ToolStripButton btn) { btn.Visible = false; btn.Enabled = false; }
        private static void ShowPermBtn(ToolStripButton btn, bool hasPermission)
        { btn.Visible = hasPermission; btn.Enabled = hasPermission; }
        private static bool GetPermBit(string useKey, int pos)
        {
            if (useKey.Length < pos) return false;
            // Any character other than '0' counts as granted, so 'Y' or '2' both enable the
            // button.
            return useKey[pos - 1] != '0';
        }

        // ========================================================
        //  ProSearch
        // ========================================================
        public void ProSearch()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The grid and status text are cleared first. If an exception occurs partway
                // through, rows added before it stay in the grid.
                dgv.Rows.Clear();
                lblStatus.Text = "";
                int n = 0;
                // CS-09: Host API 우선, 폴백 로컬
                System.Collections.Generic.IEnumerable<SylaFen.Core.Models.As040Row> rows;
                if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    // The async API call is waited on synchronously, so the UI thread is blocked
                    // until it returns.
                    rows = QuatafenApiClient.Instance.GetAsBranchConn040Async().GetAwaiter().GetResult();
                }
                else
                {
                    // A new service and repository are built on every local search.
                    var localSvc040 = new AsInquiryService(new AsRepository(WinFormsDbConnectionProvider.Instance));
                    rows = localSvc040.GetBranchConn040();
                }
                foreach (var r in rows)
                {
                    // Values are passed in column order. The second string argument fills the 상호
                    // column and is always empty here.
                    int idx = dgv.Rows.Add(
                        SafeNum(r.use_040),
                        SS(r.custcd_040), "",  // C_CUSTCD, C_SANGHO
                        SS(r.jijumnm),
                        SS(r.catalog_040), SS(r.database_040), SS(r.source_040),
                        SS(r.driver_040), SS(r.provider_040), SS(r.pwd_040),
                        SS(r.security_040), SS(r.server_040), SS(r.uid_040));
                    // The row's Tag keeps the trimmed customer code apart from the displayed cell
                    // text.
                    dgv.Rows[idx].Tag = SS(r.custcd_040);
                    n++;
                }
                // The count uses grouping, so 1234 rows display as "1,234".
                lblStatus.Text = $"  DataCount : {n:#,##0} 건";
                // The current cell is placed on column 1 of the first row, the customer code
                // column, and that row is the only one selected.
                if (dgv.Rows.Count > 0) { dgv.ClearSelection(); dgv.Rows[0].Selected = true; dgv.CurrentCell = dgv.Rows[0].Cells[1]; }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0040.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "지점정보관리", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this.Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                Close();
        }

        /// <summary>
        /// Null becomes an empty string, and surrounding whitespace is removed.
        /// </summary>
        private static string SS(string s) => (s ?? "").Trim();
        /// <summary>
        /// Takes object so that a null or DBNull value yields an empty string rather than throwing.
        /// </summary>
        private static string SafeNum(object v)
        {
            if (v == null || v == DBNull.Value) return "";
            return v.ToString().Trim();  // DB VARCHAR
        }

        // === 레지스트리 ===
        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it, so the first save works with no prior
                // entry.
                using var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                // Bounds are written only in Normal state, so a maximized window keeps its last
                // normal size and position on disk.
                if (WindowState == FormWindowState.Normal)
                { rk.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord); rk.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord); rk.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord); rk.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord); }
                // The state is stored as the enum's integer value, whatever the window state is.
                rk.SetValue("FORM_STATE", (int)WindowState, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("frmAS0040.SaveAllSettings", ex); }
        }

        private void RestoreSettings()  // CA-14: 화면 위치 복원
        {
            try
            {
                using var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // With no stored key, the designer size and default position stay as they are.
                if (rk == null) return;
                var screen = Screen.PrimaryScreen.WorkingArea;
                // The stored size is never smaller than MinimumSize (880 by 520). If no value is
                // stored, the current size is used.
                int w = Math.Max(RegInt(rk, "FORM_WIDTH", Width), MinimumSize.Width);
                int h = Math.Max(RegInt(rk, "FORM_HEIGHT", Height), MinimumSize.Height);
                int l = RegInt(rk, "FORM_LEFT", 80);
                int t = RegInt(rk, "FORM_TOP", 60);
                // Only the primary screen's working area is checked. On a 1920-wide area, a left
                // edge above 1720 or below 0 is reset to 80.
                if (l < 0 || l > screen.Width - 200) l = 80;
                if (t < 0 || t > screen.Height - 200) t = 60;
                SetBounds(l, t, w, h);
                int state = RegInt(rk, "FORM_STATE", 0);
                // Only Maximized is restored. Any other stored value, including Minimized, becomes
                // Normal.
                WindowState = state == (int)FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
            }
            catch (Exception ex) { ErrorLogger.Log("frmAS0040.RestoreSettings", ex); }
        }

        private static int RegInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
        {
            if (rk == null) return defaultVal;
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            // The value is parsed through ToString, so both DWORD and string entries are read.
            // Non-numeric text falls back to the default.
            return int.TryParse(v.ToString(), out int r) ? r : defaultVal;
        }

        // ============================================================
        //  UI 초기화
        // ============================================================
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            btnSearch.Click += btnSearch_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;

            // Layout stays suspended until every control has been added, and it resumes at the end
            // of this method.
            SuspendLayout();

            Text = "지점정보관리"; Tag = "FRMAS0040";
            BackColor = Color.FromArgb(240, 242, 248);
            MinimumSize = new Size(880, 520);
            KeyPreview = true; ImeMode = ImeMode.Hangul;
            WindowState = FormWindowState.Normal;
            Size = new Size(1140, 640);

            // === 툴바 ===
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding = new Padding(2, 0, 0, 0); tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch,
                new ToolStripSeparator(), btnPrintSetup, btnClose });

            // === DataGridView ===
            dgv.Dock = DockStyle.Fill; dgv.BackgroundColor = Color.White; dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false; dgv.AllowUserToAddRows = false; dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true; dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect; dgv.MultiSelect = false;
            dgv.GridColor = Color.FromArgb(210, 215, 230); dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 30;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 24;
            dgv.AllowUserToResizeColumns = true; dgv.AllowUserToResizeRows = false;
            var hs = dgv.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(245, 247, 252);
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // Each tuple gives a header, a width in pixels and an alignment, 13 columns in the
            // order the C_ indices use.
            foreach (var (t, w, a) in new[] {
                ("중단",50,DataGridViewContentAlignment.MiddleCenter), ("거래처코드",90,DataGridViewContentAlignment.MiddleCenter), ("상호",160,DataGridViewContentAlignment.MiddleLeft),
                ("지점구분",70,DataGridViewContentAlignment.MiddleCenter), ("catalog",120,DataGridViewContentAlignment.MiddleLeft), ("database",120,DataGridViewContentAlignment.MiddleLeft),
                ("source",140,DataGridViewContentAlignment.MiddleLeft), ("driver",90,DataGridViewContentAlignment.MiddleLeft), ("provider",90,DataGridViewContentAlignment.MiddleLeft),
                ("pwd",90,DataGridViewContentAlignment.MiddleLeft), ("security",70,DataGridViewContentAlignment.MiddleCenter), ("server",140,DataGridViewContentAlignment.MiddleLeft),
                ("uid",90,DataGridViewContentAlignment.MiddleLeft) })
            {
                dgv.Columns.Add(new DataGridViewTextBoxColumn
                {
                    HeaderText = t,
                    ReadOnly = true,
                    SortMode = DataGridViewColumnSortMode.Programmatic,
                    Width = w,
                    DefaultCellStyle = new DataGridViewCellStyle
                    {
                        Alignment = a,
                        Padding = new Padding(4, 0, 4, 0),
                        Font = new Font("굴림", 9f, FontStyle.Regular)
                    }
                });
            }

            // === StatusBar ===
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 9f, FontStyle.Bold); lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.AddRange(new ToolStripStatusLabel[] { lblStatus });

            // Controls added later sit lower in z-order and are docked first. The toolbar and
            // status bar therefore take the top and bottom edges, and the grid fills the space
            // between them.
            Controls.Add(dgv); Controls.Add(tsMain); Controls.Add(stBar);
            ResumeLayout(false); PerformLayout();
        }

        // === 아이콘 ===
        private Image DrawIcon_Search() { var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using var p = new Pen(Color.White, 2f); g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14); return bmp; }
        private Image DrawIcon_Print() { var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using var p = new Pen(Color.White, 1.5f); g.DrawRectangle(p, 3, 2, 9, 4); g.DrawRectangle(p, 1, 6, 13, 6); g.DrawRectangle(p, 4, 9, 7, 5); return bmp; }
        private Image DrawIcon_Close() { var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent); using var p = new Pen(Color.White, 2f); g.DrawLine(p, 3, 3, 13, 13); g.DrawLine(p, 13, 3, 3, 13); return bmp; }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The container is disposed only when present, and the finally block makes sure
                // base disposal always runs.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void InitializeComponent()
        {
        }
    }
}
