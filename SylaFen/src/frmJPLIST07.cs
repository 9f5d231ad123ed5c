/*
 * Shows a read-only grid of product prices where the user picks, in up to eight combo boxes, which
 * of the price tiers A to H to display as box-price and unit-price column pairs. Load applies menu
 * permissions, fills the combos and restores window bounds, column widths and combo choices from
 * the current user's registry key. Shown then sets the flag that lets combo changes relabel the
 * grid columns. A search reads the filter controls into a GaItemQuery, fetches rows through the
 * API client when logged in or through the local repository otherwise, and writes each row into 22
 * grid cells. Function keys map to the toolbar actions, and resize and close events write the
 * settings back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    public partial class frmJPLIST07 : Form
    {
        /// <summary>
        /// Stays false through Load, so the Resize raised by SetBounds and the SelectedIndexChanged
        /// raised while combos are filled or restored do nothing; Shown sets it to true.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Registry path opened under HKEY_CURRENT_USER by both SaveAllSettings and
        /// RestoreSettings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST07";
        private const int NUM_VISIBLE_DAN = 5;
        private const int DAN_FIRST = 6;
        private int _sortCol = -1;
        private bool _sortAsc = true;

        // A~H 단가 컬럼 매핑
        private static readonly string[] DAN_NAMES   = { "A", "B", "C", "D", "E", "F", "G", "H" };
        /// <summary>
        /// Parallel to DAN_NAMES: entry k of each array is tier k, and a price combo at
        /// SelectedIndex k+1 selects it, since index 0 is the (없음) entry. DAN_COLS holds the
        /// unit-price names and DAN_BOX_COLS the box-price names, both resolved through hlp.
        /// </summary>
        private static readonly string[] DAN_COLS    = { "eagaa_020","eagab_020","eagac_020","eagad_020","eagae_020","eagaf_020","eagag_020","eagah_020" };
        private static readonly string[] DAN_BOX_COLS= { "boxgaa_020","boxgab_020","boxgac_020","boxgad_020","boxgae_020","boxgaf_020","boxgag_020","boxgah_020" };

        // decimal helper for switch pattern on property
        internal static decimal? hlp(JpListRow r, string col)
        {


            // Maps a column name to the matching JpListRow property; any name not in the two lists
            // yields null, which FmtN then shows as an empty cell.
            return col switch
            {
                "eagaa_020" => r.eagaa_020,
                "eagab_020" => r.eagab_020,
                "eagac_020" => r.eagac_020,
                "eagad_020" => r.eagad_020,
                "eagae_020" => r.eagae_020,
                "eagaf_020" => r.eagaf_020,
                "eagag_020" => r.eagag_020,
                "eagah_020" => r.eagah_020,
                "boxgaa_020"=> r.boxgaa_020,
                "boxgab_020"=> r.boxgab_020,
                "boxgac_020"=> r.boxgac_020,
                "boxgad_020"=> r.boxgad_020,
                "boxgae_020"=> r.boxgae_020,
                "boxgaf_020"=> r.boxgaf_020,
                "boxgag_020"=> r.boxgag_020,
                "boxgah_020"=> r.boxgah_020,
                _ => null
            };
        }

        public frmJPLIST07()
        {
            // InitializeComponent is empty; InitializeComponent_Impl builds the controls, and
            // assigning them through the properties attaches their Click, KeyDown and
            // SelectedIndexChanged handlers.
            InitializeComponent();
            InitializeComponent_Impl();
            Load  += (_, _) => { frmJPLIST07_Load(this, EventArgs.Empty); };
            Shown += (_, _) => { frmJPLIST07_Shown(this, EventArgs.Empty); };
            FormClosed += (_, e) => { frmJPLIST07_FormClosed(this, e); };
            Resize += (_, _) => { frmJPLIST07_Resize(this, EventArgs.Empty); };
        }

        #region 이벤트

        /// <summary>
        /// Order matters: the combos must hold their items before RestoreSettings sets a saved
        /// SelectedIndex, because it only accepts indexes below Items.Count.
        /// </summary>
        private void frmJPLIST07_Load(object sender, EventArgs e)
        {
            ApplyMenuPermission();
            LoadCboStopGb();
            LoadCboDan();
            RestoreSettings();
        }

        /// <summary>
        /// Headers are applied here once, after the combo selections from Load and the registry are
        /// in place, since the change handler ignored them until now.
        /// </summary>
        private void frmJPLIST07_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            ApplyDanColumnHeaders();
            txtSearch.Focus();
        }

        private void frmJPLIST07_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized form's position and size are not its normal bounds, so settings are
            // written only when it is not minimized.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            // Removes this form's tab from the main MDI window when that window is the parent.
            if (MdiParent is frmMain _mdiMain) _mdiMain.RemoveMenuTab("frmJPLIST07");
        }

        private void frmJPLIST07_Resize(object sender, EventArgs e)
        {
            // Skips the resizes caused while the form is built and by SetBounds in
            // RestoreSettings; after Shown, each resize rewrites all settings to the registry.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        /// <summary>
        /// Returning true consumes the key so it does not reach the focused control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    // A function key runs its action only when the matching toolbar button is
                    // visible and enabled, so a button hidden by ApplyMenuPermission also disables
                    // its key; otherwise the key falls through to the base handler.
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
                // Escape closes the form regardless of permissions.
                case Keys.Escape:
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region 권한

        /// <summary>
        /// Reads one permission string for the company, employee and this program id from MENU021.
        /// On a missing or empty string, or on an error (which is logged), the buttons keep their
        /// designer visibility.
        /// </summary>
        private void ApplyMenuPermission()
        {
            try
            {
                string useKey = "";
                using (var conn = DbHelper.GetMainConnection())
                    useKey = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST07" });

                if (string.IsNullOrEmpty(useKey)) return;
                // Positions are 1-based: 1 controls search, 5 both print and print setup, 6 Excel.
                // For use_key "1000010", search shows, print and print setup hide, and Excel
                // shows.
                btnSearch.Visible    = GetBit(useKey, 1);
                btnPrint.Visible     = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible     = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST07.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// Only the character "0" turns a position off; an empty key or an index outside 1..Length
        /// counts as allowed.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        #endregion

        #region 콤보 초기화

        private void LoadCboStopGb()
        {
            cboStopGb.Items.Clear();
            cboStopGb.Items.Add("");
            cboStopGb.Items.Add("거래");
            cboStopGb.Items.Add("중단");
            // Items are blank, 거래 and 중단; index 1 makes 거래 the default filter, and choosing the
            // blank entry sends an empty StopGb.
            cboStopGb.SelectedIndex = 1; // 기본값: 거래
        }

        /// <summary>
        /// Every combo gets nine items: (없음) at index 0 followed by A to H at indexes 1 to 8.
        /// </summary>
        private void LoadCboDan()
        {
            var cbos = GetCboDans();
            for (int i = 0; i < 8; i++)
            {
                cbos[i].Items.Clear();
                cbos[i].Items.Add("(없음)");
                foreach (var d in DAN_NAMES) cbos[i].Items.Add(d);
            }
            // 0~4번 콤보=단가A~E, 5~7번 콤보=(없음)
            for (int i = 0; i < 8; i++)
            {
                // Combo i for i from 0 to 4 gets index i+1, e.g. combo 2 gets index 3, which is C.
                // Combos 5 to 7, which the designer hides, get (없음), so their columns stay hidden.
                if (i < 5) cbos[i].SelectedIndex = (i % 8) + 1; // A~E
                else       cbos[i].SelectedIndex = 0;             // (없음)
            }
        }

        private ComboBox[] GetCboDans() => new[] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };

        /// <summary>
        /// Shared by all eight price combos.
        /// </summary>
        private void cboDan_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (!_formShown) return;
            ApplyDanColumnHeaders();
        }

        // ── 단가 콤보 변경 시 컬럼 헤더 즉시 갱신 ───────────────────────
        private void ApplyDanColumnHeaders()
        {
            var cbos = GetCboDans();
            for (int i = 0; i < 8; i++)
            {
                // Uses the displayed text, so both (없음) and an unselected combo hide the pair.
                string selName = cbos[i].Text; // A, B, ... (없음)
                // Combo i owns grid columns 6+2i (box price) and 7+2i (unit price); combo 7 maps
                // to 20 and 21, the last of the 22 columns.
                int boxColIdx = 6 + i * 2;     // dgv 컬럼 인덱스 (No:0, 품번:1, 품명:2, 규격:3, 단위:4, 입수:5, 박스가/낱개가...)
                int gaColIdx  = 6 + i * 2 + 1;
                if (string.IsNullOrEmpty(selName) || selName == "(없음)")
                {
                    dgv.Columns[boxColIdx].Visible = false;
                    dgv.Columns[gaColIdx].Visible = false;
                }
                else
                {
                    dgv.Columns[boxColIdx].HeaderText = $"박스가{selName}";
                    dgv.Columns[gaColIdx].HeaderText  = $"낱개가{selName}";
                    // The unit-price column shows for any chosen tier; the box-price column also
                    // depends on the shared ProductPriceRule.HideBoxPrice flag.
                    dgv.Columns[boxColIdx].Visible = !ProductPriceRule.HideBoxPrice;
                    dgv.Columns[gaColIdx].Visible = true;
                }
            }
        }

        #endregion

        #region 조회

        /// <summary>
        /// Clears the grid, resolves the chosen tiers, fetches, and fills one row per item. Any
        /// exception is logged and shown in a message box, and whatever rows were already added
        /// stay in the grid.
        /// </summary>
        private void ProSearch()
        {
            try
            {
                // The grid is emptied first, so an empty result or an error leaves no rows from
                // the previous search.
                dgv.Rows.Clear();

                var cbos = GetCboDans();
                var selCols = new string[8];

                for (int i = 0; i < 8; i++)
                {
                    // SelectedIndex 0, the (없음) entry, gives -1 and an unselected combo gives -2;
                    // both are stored as an empty name. Index 3 gives 2, which is eagac_020.
                    int selIdx = cbos[i].SelectedIndex - 1; // 없음=0이므로 -1
                    if (selIdx < 0 || selIdx >= DAN_NAMES.Length) { selCols[i] = ""; continue; }
                    selCols[i] = DAN_COLS[selIdx]; // 거래가
                }

                var query = new GaItemQuery
                {
                    Kw        = txtSearch.Text.Trim(),
                    CustCd    = txtCustCd.Text.Trim(),
                    StCd      = txtStJpCd.Text.Trim(),
                    EdCd      = txtEdJpCd.Text.Trim(),
                    StopGb    = cboStopGb.Text.Trim(),
                    SortByCode = optSortCode.Checked,
                };

                // Uses the API client when it reports a login, blocking until its async call
                // returns; otherwise it queries through GaInquiryService over the WinForms
                // connection provider. Both paths yield a List<JpListRow>.
                List<JpListRow> items = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult()
                    : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList();

                // No rows: the user is told, the status label is set, and the method stops with
                // the grid already cleared.
                if (items.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    int seq = 0;
                    foreach (var r in items)
                    {
                        seq++;
                        // One cell per grid column: 0 is the sequence, 1 the code, 2 the name, 3
                        // unit_020, 4 danwi_020, 5 the count, then 16 price cells.
                        var row = new object[22];
                        row[0] = seq;
                        row[1] = (r.jpcd_020 ?? "").Trim();
                        row[2] = (r.jpnm_020 ?? "").Trim();
                        row[3] = (r.unit_020 ?? "").Trim();
                        row[4] = (r.danwi_020 ?? "").Trim();
                        row[5] = FmtN(r.cnt_020, 0);

                        // 박스가/낱개가 쌍: 6+i*2=박스가, 6+i*2+1=낱개가
                        for (int i = 0; i < 8; i++)
                        {
                            int boxColIdx = 6 + i * 2;
                            int gaColIdx  = 6 + i * 2 + 1;
                            if (!string.IsNullOrEmpty(selCols[i]))
                            {
                                // Recovers the tier index from the stored unit-price name to find
                                // its box-price partner; for selCols[i] "eagac_020" this gives 2,
                                // so the box cell reads boxgac_020.
                                int selIdx = Array.IndexOf(DAN_COLS, selCols[i]);
                                row[boxColIdx] = selIdx >= 0 ? FmtN(hlp(r, DAN_BOX_COLS[selIdx]), 0) : "";
                                row[gaColIdx]  = FmtN(hlp(r, selCols[i]), 0);
                            }
                            else
                            {
                                row[boxColIdx] = "";
                                row[gaColIdx]  = "";
                            }
                        }

                        int ri = dgv.Rows.Add(row);
                        // Rows whose stop_020 trims to 중단 are drawn in red, and each row's Tag
                        // keeps the trimmed product code.
                        if ((r.stop_020 ?? "").Trim() == "중단")
                            dgv.Rows[ri].DefaultCellStyle.ForeColor = Color.Red;
                        dgv.Rows[ri].Tag = (r.jpcd_020 ?? "").Trim();
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    Cursor = Cursors.Default;
                }

                // The count is formatted with thousands separators, e.g. 1234 rows shows as
                // 1,234건.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST07.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A missing key or null value yields an empty string; anything else yields its ToString,
        /// trimmed.
        /// </summary>
        private static string SafeStr(IDictionary<string, object> d, string key)
        {
            object? v = null;
            if (!d.TryGetValue(key, out v) || v == null) return "";
            return v.ToString()!.Trim();
        }

        /// <summary>
        /// A missing key, null or DBNull yields null, as does any value Convert.ToDecimal cannot
        /// convert.
        /// </summary>
        private static decimal? SafeDec(IDictionary<string, object> d, string key)
        {
            object v = null;
            if (!d.TryGetValue(key, out v) || v == null || v == DBNull.Value) return null;
            try { return Convert.ToDecimal(v); } catch { return null; }
        }

        /// <summary>
        /// Formats a price for display: null and zero become blank, whole numbers get group
        /// separators and no decimals, and fractions show up to max(dec, 4) places with trailing
        /// zeros removed.
        /// </summary>
        private static string FmtN(decimal? v, int dec)
        {
            if (v == null || v == 0m) return "";
            decimal val = v.Value;
            if (val == Math.Truncate(val)) return val.ToString("N0");
            // With '.' as the decimal separator, 12.5 becomes "12.5000" and then "12.5". A value
            // that rounds to zero at four places, such as 0.00001, becomes "0.0000", then "0.",
            // then "0".
            string result = val.ToString("N" + Math.Max(dec, 4));
            result = result.TrimEnd('0');
            if (result.EndsWith(".")) result = result.TrimEnd('.');
            return result;
        }

        #endregion

        #region 엑셀

        private void ProExcel() => GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition());
        #endregion

        #region 인쇄

        private void ProPrint() => GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition(), true, 35, 10f);
        #endregion

        #region 보고서 조건 조립

        /// <summary>
        /// Builds the subtitle passed to print and Excel from the search text, the trade filter and
        /// the customer code, skipping blank ones and returning an empty string when all are blank.
        /// For example, search abc with 거래 gives "[ 검색: abc   구분: 거래 ]".
        /// </summary>
        private string BuildReportCondition()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))    parts.Add("검색: " + txtSearch.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))     parts.Add("구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))     parts.Add("거래처: " + txtCustCd.Text.Trim());
            if (parts.Count == 0) return "";
            return "[ " + string.Join("   ", parts) + " ]";
        }

        #endregion

        #region 설정

        /// <summary>
        /// Shows the standard print dialog; its result is not read here, and any exception is
        /// ignored.
        /// </summary>
        private void ProPrintSetup()
        {
            try
            {
                using var dlg = new PrintDialog();
                dlg.ShowDialog(this);
            }
            catch { }
        }

        #endregion

        #region ToolStrip 버튼 이벤트

        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object? sender, EventArgs e) => ProPrint();
        private void btnExcel_Click(object? sender, EventArgs e) => ProExcel();
        private void btnPrintSetup_Click(object? sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        #endregion

        #region 거래처 코드도움

        /// <summary>
        /// Prefers the customer code as the search keyword and falls back to the name when the code
        /// is blank.
        /// </summary>
        private void btnPickCust_Click(object? sender, EventArgs e)
        {
            string kw = txtCustCd.Text;
            if (string.IsNullOrWhiteSpace(kw)) kw = txtCustNm.Text;
            OpenCustPick(kw);
        }

        /// <summary>
        /// Enter looks up a supplier by the typed name and, on a match with a code, runs the
        /// search; F3 moves focus to the item search box.
        /// </summary>
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    string kw = (txtCustNm.Text ?? "").Trim();
                    // The key press is already suppressed, so an empty name just keeps focus in
                    // this box.
                    if (kw.Length == 0) { txtCustNm.Focus(); return; }
                    try
                    {
                        var result = CustSearchHelper.Search(kw, "매입처", "중단", this);
                        // No match clears the code and selects the name text for retyping; the
                        // search is not run.
                        if (result == null)
                        {
                            txtCustCd.Text = "";
                            txtCustNm.Focus();
                                txtCustNm.SelectAll();
                            return;
                        }
                        txtCustCd.Text = result.CustCd;
                        txtCustNm.Text = result.Sangho;
                        // A result with a blank code still fills both boxes, but only a non-blank
                        // code triggers ProSearch.
                        if (string.IsNullOrWhiteSpace(result.CustCd))
                        {
                            MessageBox.Show("등록된 고객이 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            ProSearch();
                        }
                    }
                    catch (Exception ex) { ErrorLogger.Log(Name + ".txtCustNm_KeyDown", ex); }
                    break;
                case Keys.F3:
                    e.SuppressKeyPress = true;
                    if (txtSearch != null) txtSearch.Focus();
                    break;
            }
        }

        /// <summary>
        /// Unlike the Enter path, this fills code and name without searching. A blank keyword
        /// clears both boxes, and a null result leaves them as they were.
        /// </summary>
        private void OpenCustPick(string keyword)
        {
            try
            {
                string kw = (keyword ?? "").Trim();
                if (kw.Length == 0)
                {
                    txtCustCd.Text = "";
                    txtCustNm.Text = "";
                    txtCustNm.Focus();
                    return;
                }
                var result = CustSearchHelper.Search(kw, "매입처", "중단", this);
                if (result == null) return;

                txtCustCd.Text = result.CustCd;
                txtCustNm.Text = result.Sangho;
            }
            catch (Exception ex) { ErrorLogger.Log(Name + ".OpenCustPick", ex); }
        }

        #endregion

        #region txtSearch

        /// <summary>
        /// Enter runs the search, and suppressing the key press keeps the TextBox from handling the
        /// keystroke itself.
        /// </summary>
        private void txtSearch_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ProSearch();
                e.SuppressKeyPress = true;
            }
        }

        #endregion

        #region 설정 저장 / 로드 (Registry)

        /// <summary>
        /// Writes bounds, window state, every column width and each combo's SelectedIndex as
        /// DWORDs, creating the key if it is absent; errors are logged and otherwise ignored.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using (var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;

                    rk.SetValue("FORM_LEFT",    this.Left,    RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",     this.Top,     RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",   this.Width,   RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT",  this.Height,  RegistryValueKind.DWord);
                    // The state is stored as its enum value; RestoreSettings only reacts to the
                    // Maximized value.
                    rk.SetValue("FORM_STATE",   (int)this.WindowState, RegistryValueKind.DWord);

                    // 컬럼 너비 (22컬럼: No + 품번+품명+규격+단위+입수 + 박스가+낱개가×8쌍)
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);

                    // 콤보 선택값
                    var cbos = GetCboDans();
                    // Stores the raw SelectedIndex, so 0 means (없음) and 1 to 8 mean A to H.
                    for (int i = 0; i < 8; i++)
                        rk.SetValue($"DAN_SEL_{i}", cbos[i].SelectedIndex, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST07.SaveAllSettings", ex); }
        }

        /// <summary>
        /// Runs during Load, before Shown sets _formShown, so the SetBounds resize and combo
        /// changes here neither save settings nor relabel columns.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // OpenSubKey gives null when nothing has been saved yet, and the designer size
                    // then stays.
                    if (rk == null) return;

                    int w = RegGetInt(rk, "FORM_WIDTH",  1300);
                    // Height defaults to 720 but is raised to the 800 minimum below; a stored
                    // width of 1000 likewise becomes 1300.
                    int h = RegGetInt(rk, "FORM_HEIGHT", 720);
                    int l = RegGetInt(rk, "FORM_LEFT",   60);
                    int t = RegGetInt(rk, "FORM_TOP",    60);

                    w = Math.Max(w, MinimumSize.Width);
                    h = Math.Max(h, MinimumSize.Height);

                    var scr = Screen.PrimaryScreen!.WorkingArea;
                    // A left or top outside 0 to (working-area size minus 200) resets to 60; on a
                    // 1920-wide area, a saved left of 1800 becomes 60.
                    if (l < 0 || l > scr.Width  - 200) l = 60;
                    if (t < 0 || t > scr.Height - 200) t = 60;
                    SetBounds(l, t, w, h);

                    int stateVal = RegGetInt(rk, "FORM_STATE", 0);
                    // Only a saved Maximized state is restored; a saved Minimized or any other
                    // value opens Normal.
                    WindowState = (stateVal == (int)FormWindowState.Maximized)
                                ? FormWindowState.Maximized : FormWindowState.Normal;

                    // 컬럼 너비: 자동 크기 해제 후 저장값 적용
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < dgv.Columns.Count; i++)
                        {
                            int colW = RegGetInt(rk, $"COL_W_{i}", 0);
                            // Widths of 10 or less, and missing entries (read as 0), keep the
                            // designer width.
                            if (colW > 10) dgv.Columns[i].Width = colW;
                        }
                    }

                    // 콤보 선택값
                    var cbos = GetCboDans();
                    for (int i = 0; i < 8; i++)
                    {
                        if (rk.GetValue($"DAN_SEL_{i}") != null)
                        {
                            int sel = RegGetInt(rk, $"DAN_SEL_{i}", 0);
                            // Out-of-range indexes are ignored; valid ones are 0 to 8 for the nine
                            // items.
                            if (sel >= 0 && sel < cbos[i].Items.Count)
                                cbos[i].SelectedIndex = sel;
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST07.RestoreSettings", ex); }
        }

        /// <summary>
        /// Parses the value's text as an int; a missing value, or text that is not an integer,
        /// gives defaultVal.
        /// </summary>
        private static int RegGetInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
        {
            object val = rk.GetValue(name);
            if (val == null) return defaultVal;
            if (int.TryParse(val.ToString(), out int iResult)) return iResult;
            return defaultVal;
        }

        #endregion
    }
}
