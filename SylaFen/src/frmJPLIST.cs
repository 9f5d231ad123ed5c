/*
 * Shows a searchable product list in a read-only grid, filtered by a keyword, a trade/stop
 * selection and a code-or-name sort, with print, Excel export and printer setup actions. The
 * constructor builds every control in code, then Load hides toolbar buttons from a per-user
 * permission string, restores window bounds and column widths from the current user's registry,
 * and fills the combo. A search reads rows from the API client when it reports a logged-in
 * session, or from a local repository otherwise, and writes each row into the grid as formatted
 * strings. Toolbar buttons and function keys both reach the same Pro* methods, and the window
 * geometry is written back to the registry on resize after first show and on close.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// The Tag set in InitializeComponent_Impl ("FRMJPLIST") is the same key that FormClosed passes
    /// to the parent's RemoveMenuTab.
    /// </summary>
    public class frmJPLIST : Form
    {
        // 컬럼 인덱스
        private const int COL_NO      = 0;
        /// <summary>
        /// These positions follow the order in which InitializeComponent_Impl adds grid columns.
        /// The group header setup refers to the same positions by bare numbers: 7 and 8 for the
        /// barcodes, and 9 and 10 for the prices.
        /// </summary>
        private const int COL_JPCD    = 1;
        private const int COL_JPNM    = 2;
        private const int COL_UNIT    = 3;
        private const int COL_DANWI   = 4;
        private const int COL_CNT     = 5;
        private const int COL_VAT     = 6;
        private const int COL_BBARCD  = 7;
        private const int COL_EBARCD  = 8;
        private const int COL_BOXGA   = 9;
        private const int COL_EAGA    = 10;
        private const int COL_COUNT   = 11;

        private int  _sortCol = -1;
        private bool _sortAsc = true;
        /// <summary>
        /// Stays false until Shown. RestoreSettings calls SetBounds and sets WindowState during
        /// Load, which raises Resize. This flag stops those events from writing half-restored
        /// values back to the registry.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// The key lives under HKEY_CURRENT_USER, so each Windows user keeps their own window and
        /// column layout.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST";

        private System.ComponentModel.IContainer? components = null;
        private ToolStrip            tsMain        = null!;
        private ToolStripButton      btnSearch     = null!;
        private ToolStripButton      btnPrint      = null!;
        private ToolStripButton      btnExcel      = null!;
        private ToolStripButton      btnPrintSetup = null!;
        private ToolStripButton      btnClose      = null!;
        private Panel                pnlSearch     = null!;
        private TextBox              txtSearch     = null!;
        private ComboBox             cboStopGb     = null!;
        private RadioButton          optSortCode   = null!;
        private RadioButton          optSortName   = null!;
        private DataGridView         dgv           = null!;
        private StatusStrip          stBar         = null!;
        private ToolStripStatusLabel lblStatus     = null!;

        /// <summary>
        /// Nullable holder for one product row. The fields map by position to the grid columns:
        /// code, name, spec, unit, pack count, tax flag, box and unit barcodes, and box and unit
        /// prices.
        /// </summary>
        private sealed class JpRow
        {
            public string? jpcd_020          { get; set; }
            public string? jpnm_020          { get; set; }
            public string? unit_020          { get; set; }
            public string? danwi_020         { get; set; }
            public decimal? cnt_020          { get; set; }
            public string? vat_020           { get; set; }
            public string? boxbarcode_020   { get; set; }
            public string? eabarcode_020    { get; set; }
            public decimal? boxga            { get; set; }
            public decimal? eaga             { get; set; }
        }

        /// <summary>
        /// InitializeComponent_Impl must run before the handlers are attached, because Load, Shown
        /// and Resize all touch controls that it creates.
        /// </summary>
        public frmJPLIST()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load         += frmJPLIST_Load;
            Shown        += frmJPLIST_Shown;
            FormClosed   += frmJPLIST_FormClosed;
            Resize       += frmJPLIST_Resize;
        }

        /// <summary>
        /// base.Dispose sits in finally, so the form is still disposed even if disposing the
        /// container throws.
        /// </summary>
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

        /// <summary>
        /// Intentionally empty; every control is built by InitializeComponent_Impl.
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Permissions are applied before the form becomes visible, so hidden buttons never flash
        /// on screen. LoadCboStopGb sets the default selection to index 1.
        /// </summary>
        private void frmJPLIST_Load(object? sender, EventArgs e)
        {
            ApplyMenuPermission();
            RestoreSettings();
            LoadCboStopGb();
        }

        /// <summary>
        /// Focus is set here rather than in Load because the text box cannot take focus until the
        /// form is visible.
        /// </summary>
        private void frmJPLIST_Shown(object? sender, EventArgs e)
        {
            _formShown = true;
            txtSearch.Focus();
        }

        private void frmJPLIST_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Saving is skipped when minimized because a minimized window's position and size are
            // not its normal bounds. RestoreSettings would reject such an off-screen position
            // anyway.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMJPLIST");
        }

        /// <summary>
        /// Every user resize after first show rewrites the whole settings set, including column
        /// widths.
        /// </summary>
        private void frmJPLIST_Resize(object? sender, EventArgs e)
        {
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        /// <summary>
        /// Each function key runs its action only if the matching button is both visible and
        /// enabled. Hiding a button in ApplyMenuPermission therefore also blocks its shortcut.
        /// Escape always closes the form. Returning true consumes the key, and any other key falls
        /// through to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch();      return true; }
                    break;
                case Keys.F9:
                    if (btnPrint.Visible && btnPrint.Enabled) { ProPrint();          return true; }
                    break;
                case Keys.F10:
                    if (btnExcel.Visible && btnExcel.Enabled) { ProExcel();          return true; }
                    break;
                case Keys.F12:
                    if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ProPrintSetup(); return true; }
                    break;
                case Keys.Escape:
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Reads one permission string for the current business code, employee and program. If no
        /// row is found, the string is empty, or the query throws, every button keeps its default
        /// visibility; errors are only logged.
        /// </summary>
        private void ApplyMenuPermission()
        {
            try
            {
                string? useKey = null;
                const string sql = @"SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog";
                using (var conn = DbHelper.GetMainConnection())
                {
                    useKey = conn.QueryFirstOrDefault<string>(sql, new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST" });
                }
                if (string.IsNullOrEmpty(useKey)) return;

                // Position idx is 1-based, and only a '0' at that position hides a button; a
                // string too short to reach it leaves the button visible. Example: "10001" keeps
                // search (position 1 is '1'), keeps print and setup (position 5 is '1'), and keeps
                // Excel (position 6 is past the end).
                bool GetBit(string us, int idx)
                {
                    if (string.IsNullOrEmpty(us)) return true;
                    if (idx < 1 || idx > us.Length) return true;
                    return us.Substring(idx - 1, 1) != "0";
                }
                btnSearch.Visible     = GetBit(useKey, 1);
                btnPrint.Visible      = GetBit(useKey, 5);
                // Printer setup shares bit 5 with print, so the two are always shown or hidden
                // together.
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible      = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// The blank first item means "no filter"; ProSearch sends its empty text, and
        /// BuildReportCondition omits it from the report heading.
        /// </summary>
        private void LoadCboStopGb()
        {
            cboStopGb.Items.Clear();
            cboStopGb.Items.Add("");
            cboStopGb.Items.Add("거래");
            cboStopGb.Items.Add("중단");
            cboStopGb.SelectedIndex = 1; // 기본: 거래
        }

        // ================================================================
        // 조회 — dgv 직접 바인딩
        // ================================================================
        private void ProSearch()
        {
            // Rows are cleared first, so an empty or failed search leaves an empty grid rather
            // than stale results.
            try
            {
                dgv.Rows.Clear();
                string kw      = txtSearch.Text.Trim();
                string stopGb  = cboStopGb.Text.Trim();
                // Code order is the default whenever the name option is not checked.
                bool sortCode  = !optSortName.Checked;
                var query = new GaItemQuery
                {
                    Saup = AppGlobals.SaupCd,
                    Kw = kw,
                    StopGb = stopGb,
                    SortByCode = sortCode,
                };
                // Both branches produce a list so rows.Count works. The API call is awaited
                // synchronously, so the form does not respond until it returns.
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetGaJpMasterListAsync(query).GetAwaiter().GetResult()
                    : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance))
                        .GetJpMasterList(query)
                        .ToList();

                // Returns before the wait cursor is set, so no cursor restore is needed on this
                // path.
                if (rows.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // The finally block restores layout and the cursor even if adding a row throws;
                // that exception then reaches the outer catch and is shown to the user.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    int no = 0;
                    foreach (var row in rows)
                    {
                        // No is a 1-based running counter in result order, not a value from the
                        // data. The values passed to Rows.Add must follow the same column order as
                        // the AddRange in InitializeComponent_Impl. Each row's Tag keeps the
                        // trimmed product code.
                        no++;
                        // 컬럼: No | 품번 | 품명 | 규격 | 단위 | 입수 | 과세 | 박스바코드 | 낱개바코드 | 박스가 | 낱개가
                        int rowIdx = dgv.Rows.Add(
                            no,
                            row.jpcd_020?.Trim()         ?? "",
                            row.jpnm_020?.Trim()         ?? "",
                            row.unit_020?.Trim()         ?? "",
                            row.danwi_020?.Trim()        ?? "",
                            FmtN(row.cnt_020),
                            row.vat_020?.Trim()          ?? "",
                            row.boxbarcode_020?.Trim()  ?? "",
                            row.eabarcode_020?.Trim()   ?? "",
                            FmtN(row.boxga),
                            FmtN(row.eaga));
                        // Tag에 품번 저장
                        dgv.Rows[rowIdx].Tag = row.jpcd_020?.Trim() ?? "";
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    Cursor = Cursors.Default;
                }
                // The count uses thousands grouping; for example, 1234 rows show as "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns a nullable number into grid text with thousands grouping and without trailing zero
        /// decimals.
        /// </summary>
        private static string FmtN(decimal? v)
        {
            // Null and zero both show as a blank cell, so a zero price cannot be told apart from a
            // missing one.
            if (v == null || v.Value == 0) return "";
            // 소수점이 있으면 필요한 만큼만 표시
            decimal d = v.Value;
            // Whole numbers use N0; for example, 1200 gives "1,200".
            if (d == Math.Truncate(d)) return d.ToString("N0");
            // Fractions are rounded to four places before trailing zeros are trimmed. For example,
            // 12.5 becomes "12.5000" and then "12.5". 0.00001 becomes "0.0000", then "0.", then
            // "0".
            string s = d.ToString("N4").TrimEnd('0');
            return s.EndsWith(".") ? s.TrimEnd('.') : s;
        }

        private void ProExcel()
        {
            // Exports whatever the grid currently shows, together with the condition text built
            // from the current inputs.
            GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition());
        }

        // ================================================================
        // 인쇄 — 조회 조건도 표시
        // ================================================================
        private void ProPrint()
        {
            GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition());
        }

        /// <summary>
        /// Builds the heading from the current box and combo text, not from the values of the last
        /// search. For example, keyword "우유" with "거래" gives "[ 검색: 우유   구분: 거래 ]", and two blank
        /// inputs give "".
        /// </summary>
        private string BuildReportCondition()
        {
            var sb = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                sb.Add($"검색: {txtSearch.Text.Trim()}");
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
                sb.Add($"구분: {cboStopGb.Text.Trim()}");
            return sb.Count > 0 ? "[ " + string.Join("   ", sb) + " ]" : "";
        }

        private void ProPrintSetup()
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnSearch_Click (object? sender, EventArgs e) => ProSearch();
        private void btnPrint_Click  (object? sender, EventArgs e) => ProPrint();
        private void btnExcel_Click  (object? sender, EventArgs e) => ProExcel();
        private void btnPrintSetup_Click(object? sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click  (object? sender, EventArgs e) => Close();

        /// <summary>
        /// Enter runs the search, and SuppressKeyPress keeps the key from reaching the text box. F1
        /// opens the product picker instead.
        /// </summary>
        private void txtSearch_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                PickJepum();
            }
        }

        /// <summary>
        /// Empty input only returns focus to the box. A null result from the picker leaves the text
        /// selected for retyping. A chosen product replaces the text with its name and searches at
        /// once. Picker errors are logged without a message.
        /// </summary>
        private void PickJepum()
        {
            string inp = txtSearch.Text.Trim();
            if (inp.Length == 0) { txtSearch.Focus(); return; }
            try
            {
                JepumSearchResult? r = JepumSearchHelper.SearchAll(inp, this);
                if (r == null) { txtSearch.SelectAll(); return; }
                txtSearch.Text = r.JpNm ?? "";
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST.PickJepum", ex); }
        }

        // ================================================================
        // 설정 저장/복원
        // ================================================================
        private void SaveAllSettings()
        {
            // CreateSubKey creates the key the first time it is used. Column widths are stored as
            // COL_W_0, COL_W_1 and so on, in grid column order.
            try
            {
                using (RegistryKey? rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT",   Left,                RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    Top,                 RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  Width,               RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height,              RegistryValueKind.DWord);
                    // The state is stored as the enum's integer; RestoreSettings acts only on the
                    // Maximized value.
                    rk.SetValue("FORM_STATE",  (int)WindowState,    RegistryValueKind.DWord);
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST.SaveAllSettings", ex); }
        }

        /// <summary>
        /// A missing key means nothing has been saved yet, so the 1000x700 defaults from
        /// InitializeComponent_Impl stay in place.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey? rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;

                    int savedW = RegGetInt(rk, "FORM_WIDTH",  1000);
                    int savedH = RegGetInt(rk, "FORM_HEIGHT", 700);
                    int savedX = RegGetInt(rk, "FORM_LEFT",   60);
                    int savedY = RegGetInt(rk, "FORM_TOP",    60);

                    // A saved size is never allowed below MinimumSize; a saved width of 800 is
                    // raised to 1000.
                    savedW = Math.Max(savedW, MinimumSize.Width);
                    savedH = Math.Max(savedH, MinimumSize.Height);

                    // Position is checked against the primary screen's working area only. X or Y
                    // is reset to 60 if it is negative or within 200 pixels of the right or bottom
                    // edge. For example, on a 1920-wide area, X = 1800 exceeds 1720 and becomes
                    // 60.
                    var screen = Screen.PrimaryScreen!.WorkingArea;
                    if (savedX < 0 || savedX > screen.Width  - 200) savedX = 60;
                    if (savedY < 0 || savedY > screen.Height - 200) savedY = 60;

                    SetBounds(savedX, savedY, savedW, savedH);

                    int savedState = RegGetInt(rk, "FORM_STATE", (int)FormWindowState.Normal);
                    // Only Maximized is restored; any other saved state opens the form as Normal.
                    WindowState = savedState == (int)FormWindowState.Maximized
                        ? FormWindowState.Maximized : FormWindowState.Normal;

                    // Widths are restored only if a width has been saved before. A missing value
                    // reads as 0 and, like any width of 10 or less, keeps the built-in width.
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < dgv.Columns.Count; i++)
                        {
                            int savedColW = RegGetInt(rk, $"COL_W_{i}", 0);
                            if (savedColW > 10)   // 합리적 최소값 초과 시만 적용
                                dgv.Columns[i].Width = savedColW;
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST.RestoreSettings", ex); }
        }

        /// <summary>
        /// Accepts any stored value kind by parsing its string form; a missing or non-numeric value
        /// returns defaultVal.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            object? v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int r) ? r : defaultVal;
        }

        // ================================================================
        // UI 생성
        // ================================================================
        private void InitializeComponent_Impl()
        {
            // Every control is created before handlers are attached and properties are set,
            // because the later code refers to all of them.
            tsMain = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();
            pnlSearch = new Panel();
            txtSearch    = new TextBox();
            cboStopGb    = new ComboBox();
            optSortCode  = new RadioButton();
            optSortName  = new RadioButton();
            dgv     = new DataGridView();
            stBar   = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            txtSearch.KeyDown   += txtSearch_KeyDown;

            // Layout is suspended until all controls are added, and resumed with a single
            // PerformLayout at the end.
            SuspendLayout();
            Text            = "상품";
            Tag             = "FRMJPLIST";
            BackColor       = Color.FromArgb(240, 242, 248);
            
            // With scaling off, the fixed pixel coordinates below stay as written at any DPI.
            AutoScaleMode   = AutoScaleMode.None;
            // RestoreSettings also reads this to clamp saved sizes.
            MinimumSize     = new Size(1000, 700);
            
            // KeyPreview lets the form see keys first, even while a child control has focus.
            KeyPreview      = true;
            // The Hangul IME mode lets users type Korean product names directly.
            ImeMode         = ImeMode.Hangul;
            WindowState     = FormWindowState.Normal;
            Size            = new Size(1000, 700);

            // ── 버튼바 ────────────────────────────────────────────────
            tsMain.BackColor           = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle           = ToolStripGripStyle.Hidden;
            tsMain.Padding             = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize    = new Size(20, 20);
            tsMain.Renderer            = new DarkRenderer();

            // The labels show the shortcuts that ProcessCmdKey handles. Printer setup reuses the
            // print icon.
            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",    DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",    DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)",   DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)",   DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)",   DrawIcon_Close(),   ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // ── 검색 바 ────────────────────────────────────────────────
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 56;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding   = new Padding(4, 2, 4, 2);

            var fHdr = new Font("굴림", 10f, FontStyle.Bold);
            var clrHdr = Color.FromArgb(214, 219, 227);

            // 품명/바코드 검색
            int sy = 4, txtY = 28;
            // The header labels sit at y = 4 and the inputs at y = 28, side by side. The text box
            // spans x 8 to 268, the combo spans 268 to 358, and the radios start at 358 + 16 =
            // 374, with the name option at 450.
            int lx1 = 8,   cw1 = 260;
            pnlSearch.Controls.Add(MakeHdr("품명/바코드 검색", lx1, sy, cw1, fHdr, clrHdr));
            txtSearch.Location  = new Point(lx1, txtY);
            txtSearch.Size      = new Size(cw1, 24);
            txtSearch.MaxLength = 50;
            txtSearch.Font      = fHdr;
            txtSearch.BackColor = Color.White;

            // 거래구분
            int lx2 = lx1 + cw1, cw2 = 90;
            pnlSearch.Controls.Add(MakeHdr("거래", lx2, sy, cw2, fHdr, clrHdr));
            cboStopGb.Location        = new Point(lx2, txtY);
            cboStopGb.Size            = new Size(cw2, 24);
            // DropDownList restricts the combo to the three items that LoadCboStopGb adds.
            cboStopGb.DropDownStyle   = ComboBoxStyle.DropDownList;
            cboStopGb.Font            = fHdr;

            // 정렬 라디오
            int rx = lx2 + cw2 + 16;
            optSortCode.Text     = "코드순";
            optSortCode.Location = new Point(rx, txtY + 2);
            optSortCode.Size     = new Size(72, 20);
            optSortCode.Font     = new Font("굴림", 9f, FontStyle.Bold);
            // Checked by default, which matches ProSearch treating "not name order" as code order.
            optSortCode.Checked  = true;

            optSortName.Text     = "상품명순";
            optSortName.Location = new Point(rx + 76, txtY + 2);
            optSortName.Size     = new Size(84, 20);
            optSortName.Font     = new Font("굴림", 9f, FontStyle.Bold);

            // The header labels were already added through MakeHdr; this adds the input controls
            // beside them.
            pnlSearch.Controls.AddRange(new Control[] {
                txtSearch, cboStopGb, optSortCode, optSortName
            });

            // ── DataGridView ────────────────────────────────────────────
            dgv.Dock                        = DockStyle.Fill;
            dgv.BackgroundColor             = Color.White;
            dgv.BorderStyle                 = BorderStyle.None;
            dgv.RowHeadersVisible           = false;
            dgv.AllowUserToAddRows          = false;
            dgv.AllowUserToDeleteRows       = false;
            // The grid is display-only with single full-row selection; rows come only from
            // ProSearch.
            dgv.ReadOnly                    = true;
            dgv.SelectionMode               = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect                 = false;
            dgv.Font                        = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor                   = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle             = DataGridViewCellBorderStyle.SingleHorizontal;
            // Fixed column widths are required so that widths restored from the registry and user
            // resizing both stick.
            dgv.AutoSizeColumnsMode         = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles   = false;
            dgv.ColumnHeadersHeight         = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height          = 30;
            dgv.AllowUserToResizeColumns    = true;

            dgv.ColumnHeadersDefaultCellStyle.BackColor  = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor  = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font       = AppFontManager.GridRowFont(FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment  = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor      = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor      = Color.Black;

            // The column order here defines the COL_* positions, the value order in ProSearch, and
            // the column numbers used by the group header below.
            dgv.Columns.AddRange(
                ColTxt("No",     40,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("품번",   110, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명",   260, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격",   110, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",   60,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",   60,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("과세",   60,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("박스바코드", 120, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("낱개바코드", 120, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("박스가", 100, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가", 100, DataGridViewContentAlignment.MiddleRight));

            // 컬럼 그룹 상단 헤더
            var jpCols = new System.Collections.Generic.List<(string, int[])>
                { ("바코드", new[]{7,8}) };
            // The barcode group always spans columns 7 and 8. The price group over 9 and 10 is
            // added only when ProductPriceRule.HideFor returns false for this form key. The price
            // columns themselves stay in the grid either way.
            var jpCls  = new System.Collections.Generic.Dictionary<int,string>
                { {7,"박스"},{8,"낱개"} };
            if (!ProductPriceRule.HideFor("FRMJPLIST"))
            {
                jpCols.Add(("단가",  new[]{9,10}));
                jpCls[9]="박스"; jpCls[10]="낱개";
            }

            GridGroupHeader.Attach(dgv, jpCols, jpCls);

            // ── StatusBar ─────────────────────────────────────────────
            stBar.BackColor  = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor         = Color.White;
            lblStatus.Font              = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize          = true;
            // Spring makes the status label fill the whole strip's width.
            lblStatus.Spring            = true;
            lblStatus.TextAlign         = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is resolved from the last-added control backward. The status bar and toolbar
            // dock first, the search panel takes the top space below the toolbar, and the grid,
            // added first, fills what remains.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Builds a fixed-height (22 px), bordered, centred caption label that sits above each
        /// search input.
        /// </summary>
        private static Label MakeHdr(string text, int x, int y, int w,
                                      Font f, Color back)
        {
                        return new Label { Text = text, AutoSize = false, Size = new Size(w, 22), Location = new Point(x, y), TextAlign = ContentAlignment.MiddleCenter, Font = f, BackColor = back, BorderStyle = BorderStyle.FixedSingle };
        }

        /// <summary>
        /// With the sort mode set to Programmatic, clicking a header does not reorder rows by
        /// itself. MinimumWidth stops users from dragging a column below 30 px.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(
            string header, int width, DataGridViewContentAlignment align)
        {
            return new DataGridViewTextBoxColumn
            {
                HeaderText   = header,
                ReadOnly     = true,
                SortMode     = DataGridViewColumnSortMode.Programmatic,
                Width        = width,
                MinimumWidth = 30,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align,
                    Padding   = new Padding(4, 0, 4, 0)
                }
            };
        }

        // ── 아이콘 ────────────────────────────────────────────────────
        private Image DrawIcon_Search()
        {
            // Each icon is a 16x16 transparent bitmap drawn with a white pen for the dark toolbar.
            // The Graphics and Pen objects are disposed here, and the bitmap is returned to the
            // caller. This one draws a circle with a diagonal handle.
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawEllipse(p, 1, 1, 9, 9);
            g.DrawLine(p, 9, 9, 14, 14);
            return bmp;
        }
        private Image DrawIcon_Print()
        {
            // Draws three overlapping rectangles in a 1.5 px pen.
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 1.5f);
            g.DrawRectangle(p, 3, 2, 9, 4);
            g.DrawRectangle(p, 1, 6, 13, 6);
            g.DrawRectangle(p, 4, 9, 7, 5);
            return bmp;
        }
        private Image DrawIcon_Excel()
        {
            // Draws an X from two diagonal lines.
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawLine(p, 3, 3, 12, 12);
            g.DrawLine(p, 12, 3, 3, 12);
            return bmp;
        }
        private Image DrawIcon_Close()
        {
            // Draws the same two-diagonal X as the Excel icon.
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawLine(p, 3, 3, 12, 12);
            g.DrawLine(p, 12, 3, 3, 12);
            return bmp;
        }
    }
}
