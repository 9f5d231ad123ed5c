/*
 * Lists branch database connection records in a read-only grid and lets the user test a SQL Server
 * connection to the selected branch. On Load it applies fonts, reads a permission string to decide
 * which toolbar buttons appear, and restores the saved window bounds from the current user's
 * registry. Once the window is shown, it runs the first search. The search takes rows from a local
 * repository, or from the API client when that client reports a login, and fills fourteen columns
 * whose positions the C_ constants name. The connection test reads the current row by those same
 * indexes, and window size and state are written back on resize and on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [DesignerGenerated]
    public class frmAS0030 : Form
    {
        /// <summary>
        /// Holds one value per grid column, in the same order as the C_ column indexes; use_030 is
        /// typed object so that a numeric value, null or DBNull can all be carried.
        /// </summary>
        private sealed class As030Row
        {
            public object use_030 { get; set; }

            public string custcd_030 { get; set; }

            public string sangho_030 { get; set; }

            public string jijumnm { get; set; }

            public string catalog_030 { get; set; }

            public string database_030 { get; set; }

            public string source_030 { get; set; }

            public string driver_030 { get; set; }

            public string provider_030 { get; set; }

            public string pwd_030 { get; set; }

            public string security_030 { get; set; }

            public string server_030 { get; set; }

            public string uid_030 { get; set; }

            public string ver_030 { get; set; }
        }

        /// <summary>
        /// Set only in the Shown handler; until then Resize skips saving, so the SetBounds call
        /// made by RestoreSettings during Load does not write to the registry before the window is
        /// visible.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER for this window's bounds and state;
        /// SaveAllSettings creates it if absent, while RestoreSettings only opens it and returns
        /// when it does not exist.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmAS0030";

        /// <summary>
        /// Grid column indexes; they must match both the order of the cols array in
        /// InitializeComponent_Impl and the argument order of Rows.Add in ProSearch, e.g. C_SOURCE
        /// = 6 is the seventh column, headed "source", filled from source_030.
        /// </summary>
        private const int C_USE = 0,
            C_CUSTCD = 1,
            C_SANGHO = 2,
            C_JIJUM = 3,
            C_CATALOG = 4,
            C_DATABASE = 5,
            C_SOURCE = 6,
            C_DRIVER = 7,
            C_PROVIDER = 8,
            C_PWD = 9,
            C_SECURITY = 10,
            C_SERVER = 11,
            C_UID = 12,
            C_VER = 13;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnConnect;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        private ToolStripStatusLabel lblConn;

        private int _sortCol = -1;
        private bool _sortAsc = true;

        /// <summary>
        /// The controls are built first so that the wrapping property setters attach the button and
        /// grid handlers; Load then runs before Shown, so permissions and bounds are in place
        /// before the first search.
        /// </summary>
        public frmAS0030()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += frmAS0030_Load;
            Shown += frmAS0030_Shown;
            FormClosed += frmAS0030_FormClosed;
            Resize += frmAS0030_Resize;
        }

        /// <summary>
        /// Assigning a button detaches btnSearch_Click from the previous instance and attaches it
        /// to the new one, so the assignment in InitializeComponent_Impl is what wires the click.
        /// </summary>
        private ToolStripButton btnSearch
        {
            get => _btnSearch;
            set
            {
                if (_btnSearch != null)
                    _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null)
                    _btnSearch.Click += btnSearch_Click;
            }
        }

        /// <summary>
        /// Same pattern: moves the btnConnect_Click subscription to whichever button is assigned.
        /// </summary>
        private ToolStripButton btnConnect
        {
            get => _btnConnect;
            set
            {
                if (_btnConnect != null)
                    _btnConnect.Click -= btnConnect_Click;
                _btnConnect = value;
                if (_btnConnect != null)
                    _btnConnect.Click += btnConnect_Click;
            }
        }

        /// <summary>
        /// Same pattern for the printer setup button and btnPrintSetup_Click.
        /// </summary>
        private ToolStripButton btnPrintSetup
        {
            get => _btnPrintSetup;
            set
            {
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        /// <summary>
        /// Same pattern for the close button and btnClose_Click.
        /// </summary>
        private ToolStripButton btnClose
        {
            get => _btnClose;
            set
            {
                if (_btnClose != null)
                    _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null)
                    _btnClose.Click += btnClose_Click;
            }
        }

        /// <summary>
        /// Moves the CellDoubleClick subscription to the assigned grid, so a double-click on a data
        /// row runs the connection test.
        /// </summary>
        private DataGridView dgv
        {
            get => _dgv;
            set
            {
                if (_dgv != null)
                    _dgv.CellDoubleClick -= dgv_CellDoubleClick;
                _dgv = value;
                if (_dgv != null)
                    _dgv.CellDoubleClick += dgv_CellDoubleClick;
            }
        }

        /// <summary>
        /// Disposes the component container when there is one, and calls the base in finally so the
        /// form's own resources are released even if the container throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Empty designer entry point; the controls are actually built in InitializeComponent_Impl.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Runs before the window appears: fonts first, then permission-based button visibility,
        /// then the saved bounds and state.
        /// </summary>
        private void frmAS0030_Load(object sender, EventArgs e)
        {
            AppFontManager.Apply(this);
            ApplyMenuPermission();
            RestoreSettings();
        }

        /// <summary>
        /// Enables saving on resize from here on, then fills the grid for the first time.
        /// </summary>
        private void frmAS0030_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            ProSearch();
        }

        /// <summary>
        /// Saves bounds and state, then asks the MDI parent, if it is a frmMain, to drop the tab
        /// keyed "FRMAS0030", the same value as this form's Tag.
        /// </summary>
        private void frmAS0030_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMAS0030");
        }

        /// <summary>
        /// Skipped before the first Shown and while minimized, so a minimized window never records
        /// its minimized bounds; SaveAllSettings writes bounds only in Normal state.
        /// </summary>
        private void frmAS0030_Resize(object sender, EventArgs e)
        {
            if (!_formShown)
                return;
            if (WindowState == FormWindowState.Minimized)
                return;
            SaveAllSettings();
        }

        /// <summary>
        /// Handles Escape and F6 at form level whichever control has focus; both return true, so
        /// the key is consumed even when the user answers No or the search button is hidden.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool result;
            switch (keyData)
            {
                case Keys.Escape:
                    if (
                        MessageBox.Show(
                            Text + " 종료 하시겠습니까?",
                            "확인",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question
                        ) == DialogResult.Yes
                    )
                    {
                        Close();
                    }

                    result = true;
                    break;
                case Keys.F6:
                    // F6 obeys the same Visible and Enabled state that ApplyMenuPermission sets,
                    // so a user without search permission cannot search by key either.
                    if (btnSearch.Visible && btnSearch.Enabled)
                    {
                        ProSearch();
                    }

                    result = true;
                    break;
                default:
                    result = base.ProcessCmdKey(ref msg, keyData);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Hides both buttons first so they stay hidden if anything fails before a decision is
        /// made. It then reads one use_key string for the current business code, permission
        /// employee and this program ID. A missing or empty value grants both buttons; otherwise
        /// character 1 governs search and character 5 governs printer setup.
        /// </summary>
        private void ApplyMenuPermission()
        {
            HidePermBtn(btnSearch);
            HidePermBtn(btnPrintSetup);
            try
            {
                using var conn = DbHelper.GetMainConnection();
                string sql = "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog";
                string useKey = conn.QueryFirstOrDefault<string>(
                    sql,
                    new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmAS0030" }
                );
                if (string.IsNullOrEmpty(useKey))
                {
                    ShowPermBtn(btnSearch, hasPermission: true);
                    ShowPermBtn(btnPrintSetup, hasPermission: true);
                    return;
                }

                // E.g. use_key "10001": position 1 is '1', so search is shown, and position 5 is
                // '1', so printer setup is shown; with "1000" the key is shorter than 5, so
                // printer setup is hidden.
                ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
                ShowPermBtn(btnPrintSetup, GetPermBit(useKey, 5));
            }
            catch (Exception ex)
            {
                // On a query failure, search is hidden while printer setup stays available; the
                // error is only logged, not shown.
                ShowPermBtn(btnSearch, hasPermission: false);
                ShowPermBtn(btnPrintSetup, hasPermission: true);
                ErrorLogger.Log("frmAS0030.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Sets Visible and Enabled together, so the F6 check in ProcessCmdKey agrees with what the
        /// toolbar shows.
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
        /// pos is 1-based; any character other than '0' counts as granted, and a key shorter than
        /// pos denies. E.g. "1X" with pos 2 reads 'X' and returns true. Callers pass only non-empty
        /// keys.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos)
        {
            if (useKey.Length < pos)
            {
                return false;
            }

            return !(useKey[pos - 1] == '0');
        }

        /// <summary>
        /// Clears the grid and the count before loading, so a failed load leaves an empty grid and
        /// a blank status instead of stale rows.
        /// </summary>
        public void ProSearch()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                lblStatus.Text = "";
                int count = 0;
                IReadOnlyList<SylaFen.Core.Models.As030Row> list;
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    list = new AsInquiryService(new AsRepository(WinFormsDbConnectionProvider.Instance)).GetBranchDbList();
                }
                else
                {
                    // Waits on the UI thread until the list arrives; GetResult rethrows the
                    // original exception rather than an AggregateException, so the catch below
                    // shows its own message.
                    list = QuatafenApiClient.Instance.GetAsBranchDbListAsync().GetAwaiter().GetResult();
                }

                // Values go in C_ column order; string fields are trimmed and nulls become "", so
                // CellStr later never meets a null from this path.
                foreach (SylaFen.Core.Models.As030Row item in list)
                {
                    int index = dgv.Rows.Add(
                        SafeNum(item.use_030),
                        SS(item.custcd_030),
                        SS(item.sangho_030),
                        SS(item.jijumnm),
                        SS(item.catalog_030),
                        SS(item.database_030),
                        SS(item.source_030),
                        SS(item.driver_030),
                        SS(item.provider_030),
                        SS(item.pwd_030),
                        SS(item.security_030),
                        SS(item.server_030),
                        SS(item.uid_030),
                        SS(item.ver_030)
                    );
                    // The row Tag keeps the trimmed customer code alongside the visible cell.
                    dgv.Rows[index].Tag = SS(item.custcd_030);
                    count++;
                }

                // The count is formatted with thousands separators, e.g. 1234 shows as "1,234".
                lblStatus.Text = $"  DataCount : {count:#,##0} 건";
                // Selects the first row and puts the current cell on the name column, so the
                // connect button works right after loading without a click.
                if (dgv.Rows.Count > 0)
                {
                    dgv.ClearSelection();
                    dgv.Rows[0].Selected = true;
                    dgv.CurrentCell = dgv.Rows[0].Cells[C_SANGHO];
                }
            }
            catch (Exception ex)
            {
                // Logs the error and shows its message; the finally block restores the cursor on
                // both paths.
                ErrorLogger.Log("frmAS0030.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "지점 DATABASE 관리", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Needs a current row, then takes the branch name, catalog, login and password from its
        /// cells. The server comes from the source column and falls back to the server column when
        /// source is blank: a source cell of only spaces trims to "", so the server cell is used.
        /// If the server or the catalog is still empty, it warns and stops before asking for
        /// confirmation.
        /// </summary>
        private void ProConnectTest()
        {
            if (dgv.CurrentRow == null)
            {
                MessageBox.Show("연결할 지점을 먼저 선택하세요.", "연결", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                DataGridViewRow currentRow = dgv.CurrentRow;
                string sangho = CellStr(currentRow, C_SANGHO);
                string catalog = CellStr(currentRow, C_CATALOG);
                string server = CellStr(currentRow, C_SOURCE);
                string uid = CellStr(currentRow, C_UID);
                string password = CellStr(currentRow, C_PWD);
                if (server.Length == 0)
                {
                    server = CellStr(currentRow, C_SERVER);
                }

                if (server.Length == 0 || catalog.Length == 0)
                {
                    MessageBox.Show(
                        "서버(source) 또는 catalog 정보가 비어 있어 연결할 수 없습니다.",
                        "연결",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation
                    );
                }
                else if (MessageBox.Show(
                             sangho + " 지점 DATA 연결하겠습니까 ?",
                             "연결",
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Question
                         ) == DialogResult.Yes)
                {
                    // Uses SQL login from the uid and pwd cells; PersistSecurityInfo false keeps
                    // the password out of the connection's ConnectionString once it is open, the
                    // timeout is 30 seconds, and TrustServerCertificate accepts the server
                    // certificate without chain validation.
                    SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder
                    {
                        DataSource = server,
                        InitialCatalog = catalog,
                        UserID = uid,
                        Password = password,
                        PersistSecurityInfo = false,
                        ConnectTimeout = 30,
                        TrustServerCertificate = true,
                    };
                    try
                    {
                        Cursor = Cursors.WaitCursor;
                        // The connection exists only for this check and is disposed when the using
                        // block ends; lblConn records the outcome in the status bar.
                        using (SqlConnection connection = new SqlConnection(sqlConnectionStringBuilder.ConnectionString))
                        {
                            connection.Open();
                            // Open throws when it fails, so a failure normally reaches the catch;
                            // the else branch covers Open returning without an Open state.
                            if (connection.State == ConnectionState.Open)
                            {
                                lblConn.Text = "  ● " + sangho + " 연결됨";
                                lblConn.ForeColor = Color.FromArgb(120, 255, 170);
                                MessageBox.Show(
                                    sangho + " 지점에 정상 연결되었습니다.",
                                    "연결",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk
                                );
                            }
                            else
                            {
                                lblConn.Text = "  ● " + sangho + " 접속오류";
                                lblConn.ForeColor = Color.FromArgb(255, 120, 120);
                            }
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure marks the status label red, logs the error and shows the
                        // message; the return inside try still runs finally, so the cursor is
                        // always reset.
                        lblConn.Text = "  ● " + sangho + " 접속오류";
                        lblConn.ForeColor = Color.FromArgb(255, 120, 120);
                        ErrorLogger.Log("frmAS0030.ProConnectTest", ex);
                        MessageBox.Show(
                            sangho + " 지점 연결 실패:" + Environment.NewLine + ex.Message,
                            "연결",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand
                        );
                        return;
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }
                }
            }
        }

        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the column header, so double-clicking a header does not start a
            // test.
            if (e.RowIndex < 0)
            {
                return;
            }

            // The test runs on the grid's current row, not on e.RowIndex.
            ProConnectTest();
        }

        // 조회(F6)
        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        // DB 연결 확인
        private void btnConnect_Click(object sender, EventArgs e)
        {
            ProConnectTest();
        }

        // 프린터 설정
        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            // Opens the shared printer setup dialog with this form as its owner.
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        // 종료
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Same confirmation as Escape in ProcessCmdKey; closing then runs the FormClosed
            // handler, which saves settings.
            if (
                MessageBox.Show(
                    Text + " 종료 하시겠습니까?",
                    "확인",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question
                ) == DialogResult.Yes
            )
            {
                Close();
            }
        }

        /// <summary>
        /// Turns null into "" and trims, e.g. "  A01 " becomes "A01".
        /// </summary>
        private static string SS(string s)
        {
            return (s ?? "").Trim();
        }

        /// <summary>
        /// Accepts any boxed value; null and DBNull give "", and anything else is shown by its
        /// trimmed ToString, e.g. 1 gives "1".
        /// </summary>
        private static string SafeNum(object v)
        {
            if (v == null || v == DBNull.Value)
            {
                return "";
            }

            return v.ToString().Trim();
        }

        /// <summary>
        /// Returns the trimmed text of a cell, or "" when the cell value is null.
        /// </summary>
        private static string CellStr(DataGridViewRow row, int colIndex)
        {
            object value = row.Cells[colIndex].Value;
            if (value != null)
            {
                return value.ToString().Trim();
            }

            return "";
        }

        /// <summary>
        /// CreateSubKey opens or creates the key. Bounds are written only in Normal state, so a
        /// maximized window keeps its last normal bounds while FORM_STATE records the enum value of
        /// Maximized. Failures are only logged, so closing or resizing never raises an error to the
        /// user.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using Microsoft.Win32.RegistryKey regRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (regRoot == null)
                    return;
                if (WindowState == FormWindowState.Normal)
                {
                    regRoot.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                    regRoot.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                    regRoot.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                    regRoot.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }

                regRoot.SetValue("FORM_STATE", (int)WindowState, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0030.SaveAllSettings", ex);
            }
        }

        /// <summary>
        /// Missing width and height fall back to the current size, and missing position to 80,60.
        /// Size is kept at least MinimumSize, and a position outside the primary screen's working
        /// area less a 200-pixel margin is reset. E.g. a working width of 1920 and a saved left of
        /// 1800 exceed 1720, so left becomes 80. Only Maximized is restored as a state; a saved
        /// Minimized or a missing value opens Normal.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using Microsoft.Win32.RegistryKey regRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (regRoot == null)
                    return;
                int w = RegInt(regRoot, "FORM_WIDTH", Width);
                int h = RegInt(regRoot, "FORM_HEIGHT", Height);
                int left = RegInt(regRoot, "FORM_LEFT", 80);
                int top = RegInt(regRoot, "FORM_TOP", 60);
                w = Math.Max(w, MinimumSize.Width);
                h = Math.Max(h, MinimumSize.Height);
                Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
                if (left < 0 || left > workingArea.Width - 200)
                {
                    left = 80;
                }

                if (top < 0 || top > workingArea.Height - 200)
                {
                    top = 60;
                }

                SetBounds(left, top, w, h);
                int state = RegInt(regRoot, "FORM_STATE", 0);
                WindowState = ((state != (int)FormWindowState.Maximized) ? FormWindowState.Normal : FormWindowState.Maximized);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0030.RestoreSettings", ex);
            }
        }

        /// <summary>
        /// Parses through ToString, so a DWORD or a numeric string both work; a missing or
        /// unparsable value returns defaultVal.
        /// </summary>
        private static int RegInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
        {
            if (rk == null)
                return defaultVal;
            object value = rk.GetValue(name);
            if (value == null)
                return defaultVal;
            return int.TryParse(value.ToString(), out int result) ? result : defaultVal;
        }

        /// <summary>
        /// Assigns buttons and grid through the wrapping properties so their handlers attach, and
        /// suspends layout while all controls are configured.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnConnect = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            lblConn = new ToolStripStatusLabel();
            SuspendLayout();
            Text = "지점 DATABASE 관리";
            Tag = "FRMAS0030";
            BackColor = Color.FromArgb(240, 242, 248);
            MinimumSize = new Size(900, 520);
            // Lets the form see keys first, so ProcessCmdKey acts on Escape and F6 even while the
            // grid has focus.
            KeyPreview = true;
            ImeMode = ImeMode.Hangul;
            WindowState = FormWindowState.Normal;
            Size = new Size(1180, 640);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            // Labels and icons are set through the shared toolbar helper; the icons are drawn in
            // code by the DrawIcon methods below.
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnConnect, "연결테스트", DrawIcon_Connect(), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(
                new ToolStripItem[]
                {
                    btnSearch,
                    new ToolStripSeparator(),
                    btnConnect,
                    new ToolStripSeparator(),
                    btnPrintSetup,
                    btnClose,
                }
            );

            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            // The grid is read-only with single full-row selection, so the current row always
            // names exactly one branch for the connection test.
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 30;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 24;
            dgv.AllowUserToResizeColumns = true;
            dgv.AllowUserToResizeRows = false;
            DataGridViewCellStyle columnHeadersDefaultCellStyle = dgv.ColumnHeadersDefaultCellStyle;
            columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            columnHeadersDefaultCellStyle.ForeColor = Color.White;
            columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(245, 247, 252);
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
            // Header, width and alignment per column; this order is the one the C_ constants and
            // ProSearch rely on.
            var cols = new (string H, int W, DataGridViewContentAlignment Align)[]
            {
                ("중단", 50, DataGridViewContentAlignment.MiddleCenter),
                ("거래처코드", 90, DataGridViewContentAlignment.MiddleCenter),
                ("상호", 180, DataGridViewContentAlignment.MiddleLeft),
                ("지점구분", 70, DataGridViewContentAlignment.MiddleCenter),
                ("catalog", 110, DataGridViewContentAlignment.MiddleLeft),
                ("database", 110, DataGridViewContentAlignment.MiddleLeft),
                ("source", 130, DataGridViewContentAlignment.MiddleLeft),
                ("driver", 90, DataGridViewContentAlignment.MiddleLeft),
                ("provider", 90, DataGridViewContentAlignment.MiddleLeft),
                ("pwd", 90, DataGridViewContentAlignment.MiddleLeft),
                ("security", 70, DataGridViewContentAlignment.MiddleCenter),
                ("server", 130, DataGridViewContentAlignment.MiddleLeft),
                ("uid", 90, DataGridViewContentAlignment.MiddleLeft),
                ("ver", 70, DataGridViewContentAlignment.MiddleCenter),
            };
            foreach (var item in cols)
            {
                DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
                dataGridViewTextBoxColumn.HeaderText = item.H;
                dataGridViewTextBoxColumn.ReadOnly = true;
                // Programmatic mode means a header click does not sort the column by itself.
                dataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                dataGridViewTextBoxColumn.Width = item.W;
                dataGridViewTextBoxColumn.DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = item.Align,
                    Padding = new Padding(4, 0, 4, 0),
                    Font = new Font("굴림", 9f, FontStyle.Regular),
                };
                dgv.Columns.Add(dataGridViewTextBoxColumn);
            }

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 9f, FontStyle.Bold);
            // Spring lets the count label take the remaining width, which pushes the connection
            // label to the right edge.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblConn.ForeColor = Color.FromArgb(200, 210, 230);
            lblConn.Font = new Font("굴림", 9f, FontStyle.Bold);
            lblConn.TextAlign = ContentAlignment.MiddleRight;
            stBar.Items.AddRange(new ToolStripItem[] { lblStatus, lblConn });

            // The Fill grid is added first; docking handles later-added controls first, so the
            // tool strip and status strip take their edges and the grid fills what remains.
            Controls.Add(dgv);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(performLayout: false);
            PerformLayout();
        }

        /// <summary>
        /// Each icon is a 16x16 bitmap cleared to transparent and drawn with white anti-aliased
        /// strokes for the dark toolbar; here a circle with a handle.
        /// </summary>
        private Image DrawIcon_Search()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(Color.Transparent);
                using Pen pen = new Pen(Color.White, 2f);
                graphics.DrawEllipse(pen, 1, 1, 9, 9);
                graphics.DrawLine(pen, 9, 9, 14, 14);
            }

            return bitmap;
        }

        /// <summary>
        /// Two open arcs facing each other, joined by a short line.
        /// </summary>
        private Image DrawIcon_Connect()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(Color.Transparent);
                using Pen pen = new Pen(Color.White, 1.8f);
                graphics.DrawArc(pen, 1, 4, 8, 8, 90, 270);
                graphics.DrawArc(pen, 7, 4, 8, 8, 270, 270);
                graphics.DrawLine(pen, 6, 8, 10, 8);
            }

            return bitmap;
        }

        /// <summary>
        /// Three stacked rectangles for the paper, body and tray.
        /// </summary>
        private Image DrawIcon_Print()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(Color.Transparent);
                using Pen pen = new Pen(Color.White, 1.5f);
                graphics.DrawRectangle(pen, 3, 2, 9, 4);
                graphics.DrawRectangle(pen, 1, 6, 13, 6);
                graphics.DrawRectangle(pen, 4, 9, 7, 5);
            }

            return bitmap;
        }

        /// <summary>
        /// Two crossing diagonals forming an X.
        /// </summary>
        private Image DrawIcon_Close()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(Color.Transparent);
                using Pen pen = new Pen(Color.White, 2f);
                graphics.DrawLine(pen, 3, 3, 13, 13);
                graphics.DrawLine(pen, 13, 3, 3, 13);
            }

            return bitmap;
        }
    }
}
