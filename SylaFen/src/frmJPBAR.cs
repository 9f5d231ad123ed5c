/*
 * Shows a searchable list of product barcodes and prices in an MDI child form. The user types a
 * code, barcode or name fragment, picks a price tier A–H and a sort order, and a search queries
 * WJ020 through Dapper and fills a read-only grid. Load applies per-user button permissions from
 * MENU021, restores window bounds and column widths from the current-user registry, and then fills
 * the tier combo. Shown marks the form ready, and only after that do resizes save the layout and
 * tier changes re-run the search. Print and Excel pass the rows already in the grid, plus a
 * condition caption, to GridReportHelper.
 */
using Dapper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SylaFen
{
    public class frmJPBAR : Form
    {
        #region ── 상수 ──

        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that holds window bounds, window state and
        /// per-column widths; SaveAllSettings creates it, and RestoreSettings reads it only if it
        /// already exists.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPBAR";
        /// <summary>
        /// Size of the value array each grid row is built from; it must equal the eleven columns
        /// added in InitializeComponent_Impl, because Rows.Add maps values to columns by position.
        /// </summary>
        private const int COL_COUNT = 11;               // No + 10 data columns

        #endregion

        #region ── 컨트롤 선언 ──

        private IContainer components;

        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;

        private Panel pnlSearch;
        private TextBox      txtBar;
        private ComboBox     cboDANGB;
        private RadioButton  optSortCode;
        private RadioButton  optSortName;

        private DataGridView dgv;
        private StatusStrip  stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Stays false until Shown fires, so the resizes caused by RestoreSettings and the combo
        /// selection made by LoadDanGb during Load neither write settings nor start a search.
        /// </summary>
        private bool _formShown;

        #endregion

        #region ── 생성자 ──

        public frmJPBAR()
        {
            // The empty InitializeComponent runs first and InitializeComponent_Impl then creates
            // every control; both finish before Load, which matters because RestoreSettings reads
            // MinimumSize and dgv.Columns.
            InitializeComponent();
            InitializeComponent_Impl();

            this.Load        += frmJPBAR_Load;
            this.Shown       += frmJPBAR_Shown;
            this.FormClosed  += frmJPBAR_FormClosed;
            this.Resize      += frmJPBAR_Resize;
        }

        /// <summary>
        /// The component container is disposed only on an explicit dispose; base.Dispose sits in
        /// finally so the form's own resources are released even if that step throws.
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

        private void InitializeComponent()
        {
        }

        #endregion

        #region ── Load / Shown ──

        /// <summary>
        /// Order matters: permissions settle the toolbar first, then the saved layout is applied
        /// before first display, then the tier list is filled. Setting the combo index fires
        /// SelectedIndexChanged, which returns at once because _formShown is still false.
        /// </summary>
        private void frmJPBAR_Load(object sender, EventArgs e)
        {
            ApplyMenuPermission();
            RestoreSettings();
            LoadDanGb();
        }

        private void frmJPBAR_Shown(object sender, EventArgs e)
        {
            AppFontManager.Apply(this);
            // The flag is set only after AppFontManager.Apply returns, so any resize that pass
            // causes is not written to the registry.
            _formShown = true;
            txtBar.Focus();
        }

        /// <summary>
        /// A minimized window's layout is not saved. The form then asks a frmMain MDI parent to
        /// drop the tab keyed "FRMJPBAR", the same string set as this form's Tag.
        /// </summary>
        private void frmJPBAR_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMJPBAR");
        }

        private void frmJPBAR_Resize(object sender, EventArgs e)
        {
            // Once the form is shown, each resize that leaves it normal or maximized rewrites the
            // full layout, including every column width.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        /// <summary>
        /// ProcessCmdKey sees command keys before the focused control does. A function key acts
        /// only while its toolbar button is visible and enabled, so a button hidden by
        /// ApplyMenuPermission also loses its shortcut; Escape always closes the form.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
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

        #endregion

        #region ── 권한 ──

        /// <summary>
        /// Reads one permission string per company, employee and program. Each 1-based character
        /// position controls a button: 1 Search, 5 both Print and Print setup, 6 Excel.
        /// </summary>
        private void ApplyMenuPermission()
        {
            try
            {
                string useKey = "";
                using (var conn = DbHelper.GetMainConnection())
                {
                    useKey = Dapper.SqlMapper.QueryFirstOrDefault<string>(conn,
                        @"SELECT TOP 1 use_key FROM MENU021
                          WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPBAR" }) ?? "";
                }

                // When there is no row or the key is empty, every button stays visible as created.
                // A failed query is logged by the catch below and has the same result.
                if (string.IsNullOrEmpty(useKey)) return;

                // Example: use_key "110010" shows Search (position 1 is '1') and Print and Setup
                // (position 5 is '1'), and hides Excel (position 6 is '0').
                btnSearch.Visible = GetBit(useKey, 1);
                btnPrint.Visible = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPBAR.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// Only a literal '0' at position idx denies the button. An empty key, or a position past
        /// the end of the string, counts as allowed, so a short key such as "1" still shows Print
        /// and Excel.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        #endregion

        #region ── 콤보 초기화 ──
        /// <summary>A~H 단가구분</summary>
        private void LoadDanGb()
        {
            cboDANGB.Items.Clear();
            foreach (var c in new[] { "A", "B", "C", "D", "E", "F", "G", "H" })
                cboDANGB.Items.Add(c);
            // Index 1 is "B", which is also the tier ProSearch falls back to when the text is
            // empty or outside A–H.
            cboDANGB.SelectedIndex = 1;   // B 기본
        }

        #endregion

        #region ── 조회 ──

        private void ProSearch()
        {
            try
            {
                // The grid is cleared before the query, so a search that returns nothing or throws
                // leaves it empty.
                dgv.Rows.Clear();

                var dan = (cboDANGB.Text ?? "B").Trim().ToUpperInvariant();
                if (dan.Length == 0) dan = "B";
                // Example: tier "C" gives danKey "c", which selects boxgac_020 and eagac_020 as
                // boxga and eaga. Any first letter outside a–h becomes "b", so only these eight
                // suffixes ever reach the SQL text.
                var danKey = dan.Substring(0, 1).ToLowerInvariant();     // a~h
                if ("abcdefgh".IndexOf(danKey, StringComparison.Ordinal) < 0)
                    danKey = "b";

                var t = txtBar.Text.Trim();

                var sql = new StringBuilder();
                sql.AppendLine("SELECT jpcd_020, jpnm_020, unit_020, danwi_020, cnt_020,");
                sql.AppendLine("       vat_020, boxbarcode_020, eabarcode_020,");
                // The tier is spliced into the column names because a query parameter cannot name
                // a column; the a–h check above limits what can appear here.
                sql.AppendLine($"       boxga{danKey}_020 AS boxga, eaga{danKey}_020 AS eaga");
                sql.AppendLine("  FROM WJ020");
                sql.AppendLine(" WHERE 1=1");
                // The code is matched as a prefix, and the EA barcode and the name as substrings.
                // Example: input "880" gives jpcd_020 LIKE '880%' OR eabarcode_020 LIKE '%880%' OR
                // jpnm_020 LIKE '%880%'. An empty box gives '%', which matches every row that
                // passes the stop_020 filter.
                sql.AppendLine("   AND (jpcd_020      LIKE @BarStart");
                sql.AppendLine("     OR eabarcode_020 LIKE @BarAny");
                sql.AppendLine("     OR jpnm_020      LIKE @BarAny)");
                // Rows whose stop_020 holds the word for suspended are left out.
                sql.AppendLine("   AND stop_020 <> N'중단'");

                // Code order is the default because optSortCode starts checked; the two radio
                // buttons share pnlSearch, so exactly one is on.
                if (optSortName.Checked)
                    sql.AppendLine(" ORDER BY jpnm_020 ASC");
                else
                    sql.AppendLine(" ORDER BY jpcd_020 ASC");

                var p = new DynamicParameters();
                p.Add("Saup",     AppGlobals.SaupCd);
                p.Add("BarStart", t + "%");
                p.Add("BarAny",   "%" + t + "%");

                List<IDictionary<string, object>> rows;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Dapper's non-generic Query returns dynamic rows that can be cast to
                    // IDictionary<string, object>; SafeStr and SafeDec look values up in these by
                    // column name or alias.
                    rows = conn.Query(sql.ToString(), p)
                               .Cast<IDictionary<string, object>>()
                               .ToList();
                }

                if (rows.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // The cursor and layout are restored in finally, so an exception while rows are
                // added still resets the cursor before the outer catch shows the error.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    int no = 0;
                    foreach (var row in rows)
                    {
                        no++;
                        var vals = new object[COL_COUNT];

                        // No is a 1-based running count in result order, so it follows the chosen
                        // sort.
                        vals[0]  = no;
                        vals[1]  = SafeStr(row, "jpcd_020");           // 코드
                        vals[2]  = SafeStr(row, "jpnm_020");           // 품명
                        vals[3]  = SafeStr(row, "unit_020");           // 규격
                        vals[4]  = SafeStr(row, "danwi_020");          // 단위
                        // Numeric cells go through FmtN, so a null or zero value shows as a blank
                        // cell rather than 0.
                        vals[5]  = FmtN(SafeDec(row, "cnt_020"));      // 입수
                        vals[6]  = SafeStr(row, "vat_020");            // 부가세
                        vals[7]  = SafeStr(row, "boxbarcode_020");     // BOX
                        vals[8]  = SafeStr(row, "eabarcode_020");      // EA
                        vals[9]  = FmtN(SafeDec(row, "boxga"));        // 박스가
                        vals[10] = FmtN(SafeDec(row, "eaga"));         // 낱개가

                        int rIdx = dgv.Rows.Add(vals);
                        // The product code is also stored in the row Tag, apart from the displayed
                        // cell text.
                        dgv.Rows[rIdx].Tag = SafeStr(row, "jpcd_020");
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    Cursor = Cursors.Default;
                }

                // The format #,##0 adds thousands separators, so 1234 rows show as 1,234건.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPBAR.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A missing key, null and DBNull all become an empty string. Any other value is converted
        /// with ToString and trimmed, which also removes the padding of fixed-width character
        /// columns.
        /// </summary>
        private static string SafeStr(IDictionary<string, object> d, string key)
        {
            if (!d.TryGetValue(key, out var v) || v == null || v == DBNull.Value) return "";
            return v.ToString()!.Trim();
        }
        /// <summary>
        /// Returns null instead of throwing when the key is missing, when the value is null or
        /// DBNull, or when Convert.ToDecimal fails, for example on non-numeric text.
        /// </summary>
        private static decimal? SafeDec(IDictionary<string, object> d, string key)
        {
            if (!d.TryGetValue(key, out var v) || v == null || v == DBNull.Value) return null;
            try { return Convert.ToDecimal(v); } catch { return null; }
        }
        private static string FmtN(decimal? v)
        {
            // Zero is shown blank, just like a missing value.
            if (v == null || v == 0m) return "";
            var d = v.Value;
            // Whole numbers get group separators and no decimals, so 1200 becomes "1,200".
            if (d == Math.Truncate(d)) return d.ToString("N0");   // 정수
            // Fractional values keep up to four decimals with trailing zeros trimmed: 12.5 gives
            // "12.5000" and then "12.5".
            var s = d.ToString("N4").TrimEnd('0');
            // A value that N4 rounds to a whole number, such as 2.00001, gives "2.0000" and then
            // "2."; this line removes the leftover point, leaving "2".
            if (s.EndsWith(".")) s = s.TrimEnd('.');
            return s;
        }
        #endregion

        #region ── 인쇄 / 엑셀 ──

        private void ProPrint()
        {
            // Print and Excel both use the rows currently in the grid rather than running a new
            // query, and the form title and the condition text go with them.
            GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition());
        }

        private void ProExcel()
        {
            GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());
        }
        private void ProPrintSetup()
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }
        /// <summary>
        /// Example: search "abc" with tier B gives "[ 검색: abc   단가구분: B ]"; with both parts empty
        /// the result is an empty string.
        /// </summary>
        private string BuildReportCondition()
        {
            var parts = new List<string>();

            if (!string.IsNullOrEmpty(txtBar.Text.Trim()))
                parts.Add("검색: " + txtBar.Text.Trim());

            if (!string.IsNullOrEmpty(cboDANGB.Text.Trim()))
                parts.Add("단가구분: " + cboDANGB.Text.Trim());

            if (parts.Count == 0) return "";
            return "[ " + string.Join("   ", parts) + " ]";
        }

        #endregion

        #region ── 버튼/키 이벤트 ──

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => ProPrint();
        private void btnExcel_Click(object sender, EventArgs e) => ProExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click(object sender, EventArgs e) => Close();

        private void txtBar_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops Enter from also reaching the text box after it starts the
            // search.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
        }

        private void cboDANGB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formShown) return;
            // Changing the tier re-runs the search only when results are already shown, so the
            // price columns switch to the new tier; an empty grid stays empty.
            if (dgv.Rows.Count > 0) ProSearch();
        }
        #endregion

        #region ── 레지스트리 ──

        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if it is absent. Any registry error is
                // logged and swallowed so that it does not interrupt closing or resizing.
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;

                rk.SetValue("FORM_LEFT",   Left,  RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,   RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width, RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                rk.SetValue("FORM_STATE",  (int)WindowState, RegistryValueKind.DWord);

                // Widths are stored by column index as COL_W_0 to COL_W_10, so they depend on the
                // column order built in InitializeComponent_Impl.
                for (int i = 0; i < dgv.Columns.Count; i++)
                    rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPBAR.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // When no key has been saved yet, the form keeps the size and position set in
                // InitializeComponent_Impl.
                if (rk == null) return;

                // Each missing or unparseable value falls back on its own: 1100×700 at (60,60).
                int w = RegGetInt(rk, "FORM_WIDTH", 1100);
                int h = RegGetInt(rk, "FORM_HEIGHT", 700);
                int l = RegGetInt(rk, "FORM_LEFT", 60);
                int t = RegGetInt(rk, "FORM_TOP", 60);

                // Stored sizes below MinimumSize, which is 1000×640, are raised to it.
                w = Math.Max(w, MinimumSize.Width);
                h = Math.Max(h, MinimumSize.Height);

                var screen = Screen.PrimaryScreen!.WorkingArea;
                // Example: on a 1920-wide working area a saved left of 1800 exceeds 1720 and is
                // reset to 60. A negative left is reset the same way, so the title bar stays
                // reachable.
                if (l < 0 || l > screen.Width - 200) l = 60;
                if (t < 0 || t > screen.Height - 200) t = 60;

                SetBounds(l, t, w, h);
                int state = RegGetInt(rk, "FORM_STATE", 0);
                // Only Maximized is restored; a saved Minimized value, or any other value, opens
                // the form Normal.
                WindowState = state == (int)FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;

                // Widths are applied only when COL_W_0 exists. AutoSizeColumnsMode is set to None
                // so the stored widths are not recalculated, and a missing value or a width of 10
                // or less keeps the column's built-in width.
                if (rk.GetValue("COL_W_0") != null)
                {
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        int cw = RegGetInt(rk, $"COL_W_{i}", 0);
                        if (cw > 10) dgv.Columns[i].Width = cw;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPBAR.RestoreSettings", ex); }
        }

        /// <summary>
        /// Handles DWORD values and numeric strings alike by parsing ToString; anything that does
        /// not parse returns defaultVal.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            if (int.TryParse(v.ToString(), out int result)) return result;
            return defaultVal;
        }

        #endregion

        #region ── 디자이너 코드 ──

        /// <summary>
        /// Creates every control in code, wires their events and adds them to the form; it runs
        /// from the constructor, before Load.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            #region tsMain

            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;

            // Paired with ResumeLayout(false) and PerformLayout at the end, so docking is
            // calculated once, after all controls are added.
            SuspendLayout();

            this.Text = "상품바코드";
            // This key matches the one frmJPBAR_FormClosed passes to RemoveMenuTab.
            Tag = "FRMJPBAR";
            BackColor     = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize   = new Size(1000, 640);
            KeyPreview    = true;
            ImeMode       = ImeMode.Hangul;

            // 최초 기본 크기 — RestoreSettings()가 레지스트리 값으로 덮어씀
            WindowState   = FormWindowState.Normal;
            Size          = new Size(1200, 720);

            // ToolBar
            tsMain.BackColor  = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle  = ToolStripGripStyle.Hidden;
            tsMain.Padding    = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer   = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)", DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            // Print setup reuses the print icon with its own colour.
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(), btnPrint,
                btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
            });

            #endregion

            #region pnlSearch

            pnlSearch = new Panel();
            txtBar    = new TextBox();
            cboDANGB  = new ComboBox();
            optSortCode = new RadioButton();
            optSortName = new RadioButton();

            txtBar.KeyDown += txtBar_KeyDown;
            cboDANGB.SelectedIndexChanged += cboDANGB_SelectedIndexChanged;

            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 56;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding   = new Padding(4, 2, 4, 2);

            var fLabel   = new Font("굴림", 10.0f, FontStyle.Bold);
            var bgHdr    = Color.FromArgb(214, 219, 227);
            // Header labels sit at y=4 and inputs at y=28; each input uses the same x and width as
            // its label (8/300 for the search box, 308/90 for the tier combo).
            int lbY      = 4, cbTop = 28;

            int x = 8;
            pnlSearch.Controls.Add(MakeHdr("바코드 / 품명 검색", x, lbY, 300, fLabel, bgHdr)); x += 300;
            txtBar.Location  = new Point(8, cbTop); txtBar.Size = new Size(300, 24);
            txtBar.MaxLength = 50; txtBar.Font = fLabel; txtBar.BackColor = Color.White;

            pnlSearch.Controls.Add(MakeHdr("단가구분", 308, lbY, 90, fLabel, bgHdr));
            cboDANGB.Location    = new Point(308, cbTop); cboDANGB.Size = new Size(90, 24);
            // DropDownList limits the tier to the eight letters LoadDanGb adds, so free text
            // cannot be typed.
            cboDANGB.DropDownStyle = ComboBoxStyle.DropDownList; cboDANGB.Font = fLabel;

            optSortCode.Text     = "코드순";
            optSortCode.Location = new Point(414, cbTop + 2); optSortCode.Size = new Size(76, 20);
            optSortCode.Font     = new Font("굴림", 9f, FontStyle.Bold);
            optSortCode.Checked  = true;

            optSortName.Text     = "상품명순";
            optSortName.Location = new Point(414 + 80, cbTop + 2); optSortName.Size = new Size(88, 20);
            optSortName.Font     = new Font("굴림", 9f, FontStyle.Bold);

            pnlSearch.Controls.Add(optSortCode);
            pnlSearch.Controls.Add(optSortName);
            pnlSearch.Controls.AddRange(new Control[] { txtBar, cboDANGB });

            #endregion

            #region dgv

            dgv = new DataGridView();

            dgv.Dock                  = DockStyle.Fill;
            dgv.BackgroundColor       = Color.White;
            dgv.BorderStyle            = BorderStyle.None;
            dgv.RowHeadersVisible      = false;
            dgv.AllowUserToAddRows     = false;
            dgv.AllowUserToDeleteRows  = false;
            dgv.ReadOnly               = true;
            dgv.SelectionMode          = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect            = false;
            dgv.Font                   = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor              = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle        = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode    = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight    = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height     = 26;

            var hStyle = dgv.ColumnHeadersDefaultCellStyle;
            hStyle.BackColor = Color.FromArgb(51, 68, 100);
            hStyle.ForeColor = Color.White;
            hStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // The eleven columns are in the same order as the vals indices in ProSearch: No, code,
            // name, spec, unit, pack quantity, VAT, box barcode, EA barcode, box price, unit
            // price.
            dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                ColTxt("No",      40,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("품번",   110,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명",   260,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격",   120,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",    60,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",    60,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("부가세",  60,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("BOX바코드", 140, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("EA바코드",  140, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("박스가",  100, DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",  100, DataGridViewContentAlignment.MiddleRight)
            });

            var _groups = new List<(string, int[])>();
            var _subs   = new Dictionary<int, string>();
            // Columns 7 and 8 always share a 바코드 group header with 박스/낱개 sub-labels.
            _groups.Add(("바코드",   new[] { 7, 8 })); _subs[7] = "박스"; _subs[8] = "낱개";
            // Columns 9 and 10 get a 단가 group header only when ProductPriceRule.HideFor returns
            // false for this form's key.
            if (!ProductPriceRule.HideFor("FRMJPBAR"))
            {
                _groups.Add(("단가",     new[] { 9, 10 })); _subs[9] = "박스"; _subs[10] = "낱개";
            }
            GridGroupHeader.Attach(dgv, _groups, _subs);

            #endregion

            #region stBar

            stBar          = new StatusStrip();
            lblStatus      = new ToolStripStatusLabel();

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font  = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the label take the remaining width of the status strip.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;

            stBar.Items.Add(lblStatus);

            #endregion

            // WinForms docks the last-added control first, so stBar takes the bottom edge and
            // tsMain the top edge, pnlSearch docks under the toolbar, and dgv fills the space that
            // is left.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        // ── 헬퍼 ──

        private static Label MakeHdr(string text, int x, int y, int w, Font f, Color back)
        {
            // Builds a fixed 22-pixel-high, bordered, centred label of width w, used as the
            // caption above each search input.
            return new Label
            {
                Text = text, AutoSize = false, Size = new Size(w, 22),
                Location = new Point(x, y), TextAlign = ContentAlignment.MiddleCenter,
                Font = f, BackColor = back, BorderStyle = BorderStyle.FixedSingle
            };
        }

        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
        {
            // Every column is read-only, unsortable and fixed-width with a 30-pixel minimum, so
            // row order always comes from the SQL ORDER BY and the No column stays sequential.
            var c = new DataGridViewTextBoxColumn { HeaderText = header };
            c.ReadOnly = true; c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.Width = width; c.MinimumWidth = 30;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            c.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding   = new Padding(4, 0, 4, 0)
            };
            return c;
        }

        // ── 아이콘 ──

        private Image DrawIcon_Search()
        {
            // Each icon is a new 16×16 transparent bitmap drawn in white for the dark toolbar. The
            // Graphics object is disposed here, but the bitmap is returned for the button to keep.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2);
                g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14);
            }
            return bmp;
        }

        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 1.5f);
                // Draws three outlined rectangles: a small one at the top, a wide body in the
                // middle, and a sheet below overlapping the body.
                g.DrawRectangle(p, 3, 2, 9, 4); g.DrawRectangle(p, 1, 6, 13, 6);
                g.DrawRectangle(p, 4, 9, 7, 5);
            }
            return bmp;
        }

        private Image DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2);
                // Draws two crossing diagonals, from (3,3) to (12,12) and from (12,3) to (3,12).
                g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12);
            }
            return bmp;
        }

        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2);
                // Draws the same crossing diagonals as DrawIcon_Excel, with a 2-pixel white pen.
                g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12);
            }
            return bmp;
        }

        #endregion
    }
}
