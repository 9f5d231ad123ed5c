/*
 * Searches products by name, supplier and trade status and lists them in a grid, with F6, F9, F10,
 * F12 and Esc mapped to search, print, Excel export, print setup and close. On load it sets
 * toolbar button visibility from the user's permission string in MENU021, restores window bounds
 * and column widths from the current user's registry key, and fills the trade-status combo. A
 * search builds a query object from the panel fields and gets rows from the web API client when
 * logged in, or otherwise from the inquiry service over a direct database connection. It then
 * writes formatted values into the grid by column position and shows stopped items in red. Window
 * placement and column widths are saved on every resize after the form is first shown, and again
 * on close unless minimized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmJPLIST01 : Form
    {
        /// <summary>
        /// Set only in Shown. RestoreSettings runs during Load and calls SetBounds and sets
        /// WindowState, which raise Resize. This flag makes Resize ignore those events, so nothing
        /// is saved while the stored values are still being applied.
        /// </summary>
        private bool _formShown = false;

        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds FORM_LEFT, FORM_TOP, FORM_WIDTH, FORM_HEIGHT,
        /// FORM_STATE and one COL_W_i value per grid column. SaveAllSettings writes it and
        /// RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST01";

        private int  _sortCol = -1;
        private bool _sortAsc = true;

        public frmJPLIST01()
        {
            InitializeComponent();
            // InitializeComponent is empty. This call creates the controls and attaches the click
            // and key handlers, so it must run before anything touches a control.
            InitializeComponent_Impl();

            Load       += frmJPLIST01_Load;
            Shown      += frmJPLIST01_Shown;
            FormClosed += frmJPLIST01_FormClosed;
            Resize     += frmJPLIST01_Resize;
        }

        // ======== 이벤트 핸들러 ========

        private void frmJPLIST01_Load(object sender, EventArgs e)
        {
            ApplyMenuPermission();
            RestoreSettings();   // registry 만으로 윈도우/그리드 복원 (DB 호출 없음)
            // SelectedIndex 1 picks "거래", so the first search is filtered to that status unless
            // the user switches to the empty item.
            LoadCboStopGb();
        }

        private void frmJPLIST01_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtSearch.Focus();
        }

        private void frmJPLIST01_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds taken while the form is minimized are not its real placement, so they are not
            // saved. The menu tab is removed from the MDI parent in either case.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMJPLIST01");
        }

        private void frmJPLIST01_Resize(object sender, EventArgs e)
        {
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            // Runs on every resize step once the form is shown, rewriting all window and column
            // values each time.
            SaveAllSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // A shortcut works only while its toolbar button is visible and enabled, so buttons
            // hidden by ApplyMenuPermission also turn off their keys. Returning true consumes the
            // key, Escape always closes, and any other key goes on to the base class.
            switch (keyData)
            {
                case Keys.F6: if (btnSearch.Visible    && btnSearch.Enabled)    { ProSearch();    return true; } break;
                case Keys.F9: if (btnPrint.Visible     && btnPrint.Enabled)     { ProPrint();     return true; } break;
                case Keys.F10: if (btnExcel.Visible     && btnExcel.Enabled)     { ProExcel();     return true; } break;
                case Keys.F12: if (btnPrintSetup.Visible&& btnPrintSetup.Enabled){ ProPrintSetup();return true; } break;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ======== 메뉴권한 ========

        private void ApplyMenuPermission()
        {
            try
            {
                string useKey = "";
                // Reads the permission string for the current business code, permission employee
                // code and this program ID. QueryFirstOrDefault returns null when no row matches.
                using (var conn = DbHelper.GetMainConnection())
                    useKey = Dapper.SqlMapper.QueryFirstOrDefault<string>(conn,
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new
                        {
                            saup = AppGlobals.SaupCd,
                            emp = AppGlobals.PermEmpCd,
                            prog = "frmJPLIST01"
                        });

                // With no row or an empty string, every button keeps the visibility set in the
                // designer.
                if (string.IsNullOrEmpty(useKey)) return;

                // Positions are 1-based: 1 is search, 5 is print and print setup together, 6 is
                // Excel. For example, "100001" shows search, hides print and setup (position 5 is
                // '0') and shows Excel.
                btnSearch.Visible     = GetBit(useKey, 1);
                btnPrint.Visible      = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible      = GetBit(useKey, 6);
            }
            catch (System.Exception ex)
            {
                // If the query fails, the error is only logged and the buttons stay as designed.
                ErrorLogger.Log("frmJPLIST01.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Any character other than '0' grants access, and so does a missing string or a position
        /// past its end. For example, GetBit("11", 5) returns true.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        // ======== 거래구분 콤보 ========

        private void LoadCboStopGb()
        {
            cboStopGb.Items.Clear();
            // The empty first item means no status filter, because ProSearch passes the trimmed
            // combo text as StopGb.
            cboStopGb.Items.Add("");
            cboStopGb.Items.Add("거래");
            cboStopGb.Items.Add("중단");
            cboStopGb.SelectedIndex = 1;
        }

        // ======== 조회 ========

        private void ProSearch()
        {
            try
            {
                // The grid is cleared before fetching, so an empty or failed search leaves it
                // empty.
                dgv.Rows.Clear();

                // SortByCode is true when the code radio is checked and false for name order. StCd
                // and EdCd come from the hidden code-range boxes.
                var jpQueryCondition = new Core.Models.GaItemQuery
                {
                    Kw = txtSearch.Text.Trim(),
                    CustCd = txtCustCd.Text.Trim(),
                    StCd = txtStJpCd.Text.Trim(),
                    EdCd = txtEdJpCd.Text.Trim(),
                    StopGb = cboStopGb.Text.Trim(),
                    SortByCode = optSortCode.Checked
                };

                // 로그인 상태면 WebAPI로 조회, 미로그인 시 DB 직접 조회
                List<Core.Models.JpListRow> list;
                if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    // Blocks the UI thread until the API call finishes. GetAwaiter().GetResult()
                    // rethrows the original exception, not an AggregateException, and the catch
                    // below handles it.
                    list = QuatafenApiClient.Instance.GetGaJpListAsync(jpQueryCondition)
                        .GetAwaiter().GetResult();
                }
                else
                {
                    var jpQueryExecutor = new Core.Services.GaInquiryService(
                        new Core.Data.GaRepository(WinFormsDbConnectionProvider.Instance));
                    list = jpQueryExecutor.GetJpList(jpQueryCondition).ToList();
                }

                // An empty result shows a message, sets the status text and returns before the
                // wait cursor is set.
                if (list.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                int rowNo = 0;
                try
                {
                    foreach (var row in list)
                    {
                        rowNo++;
                        // Values are placed by position and must match the 31 columns built in
                        // InitializeComponent_Impl. Index 0 is the hidden row number and indexes 6
                        // to 21 are the A to H box/each price pairs. The group header code
                        // computes 6 + gi * 2 from those same indexes, so they must not shift.
                        int rIdx = dgv.Rows.Add(new object[]
                        {
                            rowNo,
                            row.jpcd_020,
                            row.jpnm_020,
                            row.unit_020,
                            row.danwi_020,
                            FmtN(row.cnt_020,   0),
                            FmtN(row.boxgaa_020),  FmtN(row.eagaa_020),
                            FmtN(row.boxgab_020),  FmtN(row.eagab_020),
                            FmtN(row.boxgac_020),  FmtN(row.eagac_020),
                            FmtN(row.boxgad_020),  FmtN(row.eagad_020),
                            FmtN(row.boxgae_020),  FmtN(row.eagae_020),
                            FmtN(row.boxgaf_020),  FmtN(row.eagaf_020),
                            FmtN(row.boxgag_020),  FmtN(row.eagag_020),
                            FmtN(row.boxgah_020),  FmtN(row.eagah_020),
                            row.silsa_020,
                            row.vat_020,
                            row.dae_nm,
                            row.mid_nm,
                            row.sm_nm,
                            FmtN(row.ancnt_020,0),
                            row.stop_020,
                            row.memo_020,
                            row.loc_nm,
                        });

                        // A null stop flag counts as empty. Only a value that trims to "중단" turns
                        // the row red.
                        if ((row.stop_020 ?? "").Trim() == "중단")
                            dgv.Rows[rIdx].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;

                        dgv.Rows[rIdx].Tag = row.jpcd_020;
                    }
                }
                finally
                {
                    // The finally block resumes layout and restores the cursor even if adding a
                    // row throws. The outer catch then logs the error and shows it.
                    dgv.ResumeLayout();
                    Cursor = Cursors.Default;
                }

                // Rows.Count equals the list count because AllowUserToAddRows is false, so no
                // new-row placeholder is counted. For example, 1234 rows display as "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>숫자 포맷: 0 또는 null 이면 공백</summary>
        private static string FmtN(decimal? v, int dec = 0)
        {
            // Null and zero both display as blank cells.
            if (!v.HasValue || v.Value == 0) return "";
            decimal val = v.Value;
            // Whole values use N0, so 12000 shows as "12,000".
            if (val == System.Math.Truncate(val))
                return val.ToString("N0");
            // Fractional values get at least four decimals, then trailing zeros are trimmed. For
            // example, 1.5 becomes "1.5000" and then "1.5".
            int d = System.Math.Max(dec, 4);
            string s = val.ToString("N" + d).TrimEnd('0');
            // Rounding to four places can leave only zeros: 3.00001 becomes "3.0000", then "3.",
            // then "3".
            if (s.EndsWith(".")) s = s.TrimEnd('.');
            return s;
        }

        /// <summary>F10: 엑셀 내보내기</summary>
        private void ProExcel()
        {
            // Excel export and printing both take the form title and the same condition line.
            GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition());
        }

        private void ProPrint()
        {
            GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition());
        }

        /// <summary>인쇄/엑셀 제목 아래 조건줄 — 검색/구분/거래처</summary>
        private string BuildReportCondition()
        {
            var parts = new System.Collections.Generic.List<string>();
            // Only non-empty fields are included, and the customer appears by code only. For
            // example, search "우유" with status "거래" gives "[ 검색: 우유   구분: 거래 ]", parts joined by
            // three spaces.
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim())) parts.Add("검색: " + txtSearch.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim())) parts.Add("구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim())) parts.Add("거래처: " + txtCustCd.Text.Trim());
            return parts.Count == 0 ? "" : "[ " + string.Join("   ", parts) + " ]";
        }

        /// <summary>F12: 인쇄설정 (간단히 인쇄 대화상자 띄움)</summary>
        private void ProPrintSetup()
        {
            try
            {
                // The dialog opens modally over this form, and any exception from it is discarded.
                using (var dlg = new PrintDialog())
                    dlg.ShowDialog(this);
            }
            catch { /* ignore */ }
        }

        // ======== 버튼 클릭 ========

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click (object sender, EventArgs e) => ProPrint();
        private void btnExcel_Click (object sender, EventArgs e) => ProExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>품명검색 "…" 버튼 → 준비 중 안내</summary>
        private void btnPickJepum_Click(object sender, EventArgs e)
        {
            MessageBox.Show("품명검색 팝업은 준비 중입니다." + Environment.NewLine +
                            "현재는 품명검색란에 직접 입력해주세요.",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>btnPickCust(매입처) "…" 버튼 → 거래처 검색</summary>
        private void btnPickCust_Click(object sender, EventArgs e)
        {
            // The customer code is the preferred keyword, and the name box is used only when the
            // code is blank.
            string keyword = txtCustCd.Text;
            if (string.IsNullOrWhiteSpace(keyword))
                keyword = txtCustNm.Text;
            OpenCustPick(keyword);
        }

        /// <summary>매입처명 Enter → 거래처 Lookup 폼 호출</summary>
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Stops the Enter key from reaching the TextBox.
                    e.SuppressKeyPress = true;
                    string kw = (txtCustNm.Text ?? "").Trim();
                    if (kw.Length == 0)
                    {
                        txtCustNm.Focus();
                        break;
                    }
                    try
                    {
                        var res = CustSearchHelper.Search(kw, "매입처", "중단", this);
                        // No selection clears the customer code, so the next search has no
                        // supplier filter, and selects the name text for retyping.
                        if (res == null)
                        {
                            txtCustCd.Text = "";
                            txtCustNm.Focus();
                            txtCustNm.SelectAll();
                            break;
                        }
                        txtCustCd.Text = res.CustCd;
                        txtCustNm.Text = res.Sangho;

                        // The code box has already been set by this point. A blank code shows the
                        // unregistered message without searching, while a real code runs the
                        // search right away.
                        if (string.IsNullOrWhiteSpace(res.CustCd))
                        {
                            MessageBox.Show("등록된 고객이 아닙니다.", "확인",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            ProSearch();
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(Name + ".txtCustNm_KeyDown", ex);
                    }
                    break;

                case Keys.F3:
                    e.SuppressKeyPress = true;
                    // F3 moves focus back to the product name search box.
                    txtSearch?.Focus();
                    break;
            }
        }

        /// <summary>거래처 Lookup 폼 호출 → 선택 결과를 txtCustCd/txtCustNm에 채움</summary>
        private void OpenCustPick(string keyword)
        {
            try
            {
                string kw = (keyword ?? "").Trim();
                // An empty keyword clears both customer fields, which removes the supplier filter.
                if (kw.Length == 0)
                {
                    txtCustCd.Text = "";
                    txtCustNm.Text = "";
                    txtCustNm.Focus();
                    return;
                }

                var res = CustSearchHelper.Search(kw, "매입처", "중단", this);
                // Unlike the Enter path, a null result here leaves both fields unchanged.
                if (res == null) return;

                txtCustCd.Text = res.CustCd;
                txtCustNm.Text = res.Sangho;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(Name + ".OpenCustPick", ex);
            }
        }
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            ProSearch();
            // Suppression happens after the search has run.
            e.SuppressKeyPress = true;
        }

        // ======== 설정 저장/복원 (레지스트리) ========

        private void SaveAllSettings()
        {
            try
            {
                using (var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT",   Left,                             RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    Top,                              RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  Width,                            RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height,                           RegistryValueKind.DWord);
                    rk.SetValue("FORM_STATE",  (int)WindowState,                 RegistryValueKind.DWord);
                    // Widths are stored by column index, so restoring them is only correct while
                    // the column order stays the same.
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width,                    RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST01.SaveAllSettings", ex);
            }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // With no key at all, the designer size of 1300x800 and the designer column
                    // widths stay in place.
                    if (rk == null) return;

                    int rw = RegGetInt(rk, "FORM_WIDTH",  1300);
                    int rh = RegGetInt(rk, "FORM_HEIGHT", 720);
                    int rl = RegGetInt(rk, "FORM_LEFT",   60);
                    int rt = RegGetInt(rk, "FORM_TOP",    60);

                    // Size is raised to at least MinimumSize. For example, a stored width of 1000
                    // becomes 1300.
                    rw = Math.Max(rw, MinimumSize.Width);
                    rh = Math.Max(rh, MinimumSize.Height);

                    var wa = Screen.PrimaryScreen.WorkingArea;
                    // Only the primary screen is checked. With a working width of 1920, a stored
                    // left of 1800 exceeds 1720 and is reset to 60.
                    if (rl < 0 || rl > wa.Width  - 200) rl = 60;
                    if (rt < 0 || rt > wa.Height - 200) rt = 60;

                    SetBounds(rl, rt, rw, rh);

                    int rs = RegGetInt(rk, "FORM_STATE", (int)FormWindowState.Normal);
                    // Only Maximized is restored, and every other stored state opens as Normal.
                    WindowState = rs == (int)FormWindowState.Maximized
                        ? FormWindowState.Maximized
                        : FormWindowState.Normal;

                    // Widths of 10 or less, including a missing value read as 0, keep the designer
                    // width.
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < dgv.Columns.Count; i++)
                        {
                            int w = RegGetInt(rk, $"COL_W_{i}", 0);
                            if (w > 10) dgv.Columns[i].Width = w;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST01.RestoreSettings", ex);
            }
        }

        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            // Converting through ToString accepts both a boxed DWord and a numeric string.
            // Anything that does not parse gives the default.
            if (int.TryParse(v.ToString(), out int result)) return result;
            return defaultVal;
        }

        // ======== 내부 Row ========

        private class JpRow
        {
            public string  jpcd_020  { get; set; }
            public string  jpnm_020  { get; set; }
            public string  unit_020  { get; set; }
            public string  danwi_020 { get; set; }
            public decimal? cnt_020  { get; set; }
            public decimal? eagaa_020 { get; set; }
            public decimal? eagab_020 { get; set; }
            public decimal? eagac_020 { get; set; }
            public decimal? eagad_020 { get; set; }
            public decimal? eagae_020 { get; set; }
            public decimal? eagaf_020 { get; set; }
            public decimal? eagag_020 { get; set; }
            public decimal? eagah_020 { get; set; }
            public string  silsa_020 { get; set; }
            public string  vat_020   { get; set; }
            public string  sort1_020 { get; set; }
            public string  sort2_020 { get; set; }
            public string  sort3_020 { get; set; }
            public string  dae_nm    { get; set; }
            public string  mid_nm    { get; set; }
            public string  sm_nm     { get; set; }
            public decimal? ancnt_020 { get; set; }
            public string  stop_020  { get; set; }
            public string  memo_020  { get; set; }
            public string  lot_020   { get; set; }
            public string  loc_nm    { get; set; }
        }
    }
}
