using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmJPLIST031 : Form
    {
        private global::System.ComponentModel.IContainer components;

        /// <summary>
        /// Grid index of the first grade column. Columns 0..5 are No (hidden, but still counted),
        /// 품번, 품명, 규격, 단위 and 입수, so grades A..H occupy 6..13.
        /// </summary>
        private const int DAN_FIRST =  6;
        /// <summary>
        /// The order must match DAN_HEAD and the column list. DanVal turns each name into the
        /// matching JpListRow property.
        /// </summary>
        private static readonly string[] DAN_COLS = { "eagaa_020", "eagab_020", "eagac_020", "eagad_020", "eagae_020", "eagaf_020", "eagag_020", "eagah_020" };
        private static readonly string[] DAN_HEAD = { "단가A", "단가B", "단가C", "단가D", "단가E", "단가F", "단가G", "단가H" };

        /// <summary>
        /// 14 and 15 follow the eight grade columns (6 + 8 = 14). COL_COUNT 16 has to equal the
        /// number of grid columns, or each row gets the wrong cell count.
        /// </summary>
        private const int COL_TBOX =  14;
        private const int COL_TEA =  15;
        private const int COL_COUNT =  16;

        private bool _formShown = false;
        private int  _sortCol = -1;
        private bool _sortAsc  = true;

        /// <summary>
        /// A fixed key name, so this form's settings do not follow the menu tag.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmJPLIST031";

        public frmJPLIST031()
        {
            // InitializeComponent is empty. InitializeComponent_Impl builds the controls, and its
            // property assignments wire their events before the form events are hooked.
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            this.Load        += new EventHandler(this.frmJPLIST031_Load);
            this.Shown       += new EventHandler(this.frmJPLIST031_Shown);
            this.FormClosed  += new FormClosedEventHandler(this.frmJPLIST031_FormClosed);
            this.Resize      += new EventHandler(this.frmJPLIST031_Resize);
        }

        private void frmJPLIST031_Load(object sender, EventArgs e)
        {
            // Permissions run first during Load, so buttons are hidden before the user can act.
            // With no MENU021 row, or an empty use_key, every button stays visible.
            this.ApplyMenuPermission();
            this.RestoreSettings();
            this.LoadCboStopGb();
        }

        private void frmJPLIST031_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            this.txtSearch.Focus();
        }

        private void frmJPLIST031_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Minimized bounds are not the normal ones, so they are not saved.
            if (this.WindowState != FormWindowState.Minimized)
                this.SaveAllSettings();
            var main = this.MdiParent as frmMain;
            if (main != null) main.RemoveMenuTab("FRMJPLIST031");
        }

        private void frmJPLIST031_Resize(object sender, EventArgs e)
        {
            // Resize also fires from SetBounds and WindowState during Load. Waiting for Shown
            // keeps those from saving over the stored values.
            if (!_formShown) return;
            if (this.WindowState == FormWindowState.Minimized) return;
            this.SaveAllSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    // A shortcut works only while its button is visible and enabled, so hiding a
                    // button by permission also disables its key. Otherwise the key goes on to
                    // base handling.
                    if (this.btnSearch.Visible && this.btnSearch.Enabled) { this.ProSearch(); return true; }
                    break;
                case Keys.F9:
                    if (this.btnPrint.Visible && this.btnPrint.Enabled) { this.ProPrint(); return true; }
                    break;
                case Keys.F10:
                    if (this.btnExcel.Visible && this.btnExcel.Enabled) { this.ProExcel(); return true; }
                    break;
                case Keys.F12:
                    if (this.btnPrintSetup.Visible && this.btnPrintSetup.Enabled) { this.ProPrintSetup(); return true; }
                    break;
                case Keys.Escape:
                    // Escape always closes, whatever the permissions.
                    this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ========================================================
        //  버튼 가시성 — MENU021 권한
        // ========================================================

        private void ApplyMenuPermission()
        {
            try
            {
                string key = "";
                using (var conn = DbHelper.GetMainConnection())
                {
                    // One row per company, permission employee and program. The program ID here is
                    // the lowercase form name, not the menu tag.
                    key = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST031" });
                }
                if (string.IsNullOrEmpty(key)) return;
                this.btnSearch.Visible   = GetBit(key, 1);
                // Print and printer setup share position 5 of use_key.
                this.btnPrint.Visible    = GetBit(key, 5);
                this.btnPrintSetup.Visible = GetBit(key, 5);
                this.btnExcel.Visible    = GetBit(key, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST031.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// Reads one character of use_key, 1-based. Only "0" hides a button; an empty key or a
        /// position past the end counts as allowed. With "11110", position 5 is hidden, and
        /// position 6 is allowed because the key has only five characters.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        // ========================================================
        //  구분 콤보 로드
        // ========================================================

        private void LoadCboStopGb()
        {
            this.cboStopGb.Items.Clear();
            this.cboStopGb.Items.Add("");
            this.cboStopGb.Items.Add("거래");
            this.cboStopGb.Items.Add("중단");
            this.cboStopGb.SelectedIndex = 1; // 기본 '거래'
        }

        // ========================================================
        //  F6 — 조회 → 행 채우기
        // ========================================================

        private void ProSearch()
        {
            // Maps a column name to one of the eight grade prices. An unknown name returns null,
            // which FmtN shows as blank.
            decimal? DanVal(JpListRow r, string col)
            {
                switch (col)
                {
                    case "eagaa_020": return r.eagaa_020;
                    case "eagab_020": return r.eagab_020;
                    case "eagac_020": return r.eagac_020;
                    case "eagad_020": return r.eagad_020;
                    case "eagae_020": return r.eagae_020;
                    case "eagaf_020": return r.eagaf_020;
                    case "eagag_020": return r.eagag_020;
                    case "eagah_020": return r.eagah_020;
                }
                return null;
            }
            try
            {
                // The grid is cleared first, so an empty or failed result leaves it blank.
                this.dgv.Rows.Clear();

                string vCustCd = this.txtCustCd.Text.Trim();

                // Anything other than 상품명순 sorts by code. The customer, item range and keyword are
                // passed trimmed, and blank fields go through as empty strings.
                var query = new GaItemQuery
                {
                    Saup     = AppGlobals.SaupCd,
                    Kw       = this.txtSearch.Text.Trim(),
                    StCd     = this.txtStJpCd.Text.Trim(),
                    EdCd     = this.txtEdJpCd.Text.Trim(),
                    CustCd   = vCustCd,
                    StopGb   = this.cboStopGb.Text.Trim(),
                    SortByCode = this.optSortName.Checked == false,
                };
                List<JpListRow> data;
                if (QuatafenApiClient.Instance.IsLoggedIn)
                    data = QuatafenApiClient.Instance.GetGaJpPriceSpecialListAsync(query).GetAwaiter().GetResult();
                else
                {
                    var repo = new GaRepository(WinFormsDbConnectionProvider.Instance);
                    data = new GaInquiryService(repo).GetJpPriceSpecialList(query).ToList();
                }

                // With no rows, the grid stays empty from the Clear above and only the status
                // changes. The wait cursor and suspended layout are used only for the fill.
                if (data.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                this.Cursor = Cursors.WaitCursor;
                // Layout is resumed and the cursor restored in finally, so a row that throws still
                // leaves the grid usable.
                this.dgv.SuspendLayout();
                try
                {
                    int no = 0;
                    foreach (var R in data)
                    {
                        no++;
                        // Positions 0..5 are fixed, grades start at DAN_FIRST, and the two special
                        // prices go to COL_TBOX and COL_TEA. Any other slot would stay null.
                        var cells = new object[COL_COUNT];
                        cells[0] = no;                                          // No
                        cells[1] = (R.jpcd_020 ?? "").Trim();                   // 품번
                        cells[2] = (R.jpnm_020 ?? "").Trim();                   // 품명
                        cells[3] = (R.unit_020 ?? "").Trim();                   // 규격
                        cells[4] = (R.danwi_020 ?? "").Trim();                  // 단위
                        cells[5] = FmtN(R.cnt_020);                             // 입수
                        for (int i = 0, n = DAN_COLS.Length; i < n; i++)
                            cells[DAN_FIRST + i] = FmtN(DanVal(R, DAN_COLS[i]));
                        cells[COL_TBOX] = FmtN(R.tboxga_060);
                        cells[COL_TEA]  = FmtN(R.teaga_060);

                        int r = this.dgv.Rows.Add(cells);
                        // An item marked 중단 is shown in red across the whole row.
                        if ((R.stop_020 ?? "").Trim() == "중단")
                            this.dgv.Rows[r].DefaultCellStyle.ForeColor = Color.Red;
                        // The row Tag holds the trimmed item code, separate from the displayed
                        // cell text.
                        this.dgv.Rows[r].Tag = (R.jpcd_020 ?? "").Trim();
                    }
                }
                finally
                {
                    this.dgv.ResumeLayout();
                    this.Cursor = Cursors.Default;
                }

                // The count comes from the grid. AllowUserToAddRows is off, so no blank new row is
                // counted.
                this.lblStatus.Text = $"  조회 완료 — 총 {this.dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST031.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static string SafeStr(IDictionary<string, object> d, string key)
        {
            object v = null;
            if (!d.TryGetValue(key, out v) || v == null || v == DBNull.Value)
                return "";
            return v.ToString().Trim();
        }

        private static decimal? SafeDec(IDictionary<string, object> d, string key)
        {
            object v = null;
            if (!d.TryGetValue(key, out v) || v == null || v == DBNull.Value)
                return null;
            try { return Convert.ToDecimal(v); } catch { return null; }
        }

        /// <summary>
        /// Null and zero both show blank. Whole numbers use N0; other values keep up to four
        /// decimal places with trailing zeros removed. So 1234 gives "1,234", 1234.5 gives
        /// "1,234.5", and 0.125 gives "0.125".
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (!v.HasValue || v.Value == 0m) return "";
            decimal d = v.Value;
            if (d == Math.Truncate(d)) return d.ToString("N0");
            string s = d.ToString("N4").TrimEnd('0');
            // This is needed when the fraction rounds away at four places: 1.00001 gives "1.0000",
            // then "1." and finally "1".
            if (s.EndsWith(".")) s = s.TrimEnd('.');
            return s;
        }

        private void ProExcel()
        {
            GridReportHelper.ExcelExport(this, this.dgv, this.Text, BuildReportCondition(), "");
        }

        private void ProPrint()
        {
            GridReportHelper.PrintGrid(this, this.dgv, this.Text,
                BuildReportCondition());
        }

        /// <summary>
        /// Lists the keyword, 구분 and 매입처 name for the print and Excel header. It returns "" without
        /// brackets when none is set. The item range and sort order are not included.
        /// </summary>
        private string BuildReportCondition()
        {
            var sb = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(this.txtSearch.Text.Trim()))
                sb.Add("검색: " + this.txtSearch.Text.Trim());
            if (!string.IsNullOrEmpty(this.cboStopGb.Text.Trim()))
                sb.Add("구분: " + this.cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(this.txtCustNm.Text.Trim()))
                sb.Add("매입처: " + this.txtCustNm.Text.Trim());
            if (sb.Count == 0) return "";
            return "[ " + string.Join("   ", sb) + " ]";
        }

        private void ProPrintSetup()
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        // ========================================================
        //  UI 이벤트
        // ========================================================

        private void btnSearch_Click(object sender, EventArgs e)     { this.ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e)      { this.ProPrint(); }
        private void btnExcel_Click(object sender, EventArgs e)      { this.ProExcel(); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { this.ProPrintSetup(); }
        private void btnClose_Click(object sender, EventArgs e)      { this.Close(); }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                this.ProSearch();
            }
        }

        private void txtStJepum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                this.PickStartJepum();
            }
            else if (e.KeyCode == Keys.F1)
            {
                // Handled is set as well as SuppressKeyPress, so F1 goes no further than opening
                // the picker.
                e.SuppressKeyPress = true;
                e.Handled = true;
                this.PickStartJepum();
            }
        }

        private void PickStartJepum()
        {
            // An empty keyword only refocuses the box. A previously picked code stays in place.
            var kw = this.txtStJepum.Text.Trim();
            if (kw.Length == 0) { txtStJepum.Focus(); return; }
            try
            {
                var r = JepumSearchHelper.SearchAll(kw, this);
                // Clearing the code also empties txtStJepum through txtStJpCd_TextChanged, unless
                // the code was already empty.
                if (r == null)
                {
                    this.txtStJpCd.Text   = "";
                    this.txtStJepum.Focus();
                    this.txtStJepum.SelectAll();
                    return;
                }
                this.txtStJpCd.Text   = r.JpCd ?? "";
                this.txtStJepum.Text  = r.JpNm ?? "";
                // 기본값 ST = ED
                this.txtEdJpCd.Text   = r.JpCd ?? "";
                this.txtEdJepum.Text  = r.JpNm ?? "";
                this.txtEdJepum.Focus();
                this.txtEdJepum.SelectAll();
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST031.PickStartJepum", ex); }
        }

        private void txtEdJepum_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                this.PickEndJepum();
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                this.PickEndJepum();
            }
        }

        private void PickEndJepum()
        {
            var kw = this.txtEdJepum.Text.Trim();
            if (kw.Length == 0) { txtEdJepum.Focus(); return; }
            try
            {
                var r = JepumSearchHelper.SearchAll(kw, this);
                if (r == null)
                {
                    this.txtEdJpCd.Text  = "";
                    this.txtEdJepum.Focus();
                    this.txtEdJepum.SelectAll();
                    return;
                }
                this.txtEdJpCd.Text  = r.JpCd ?? "";
                this.txtEdJepum.Text = r.JpNm ?? "";
                // Picking the end item runs the search straight away.
                this.ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST031.PickEndJepum", ex); }
        }

        /// <summary>
        /// Keeps a name from showing without a code. The code box is read-only, so it changes only
        /// through the pickers.
        /// </summary>
        private void txtStJpCd_TextChanged(object sender, EventArgs e)
        {
            if (this.txtStJpCd.Text.Trim().Length == 0)
                this.txtStJepum.Text = "";
        }

        private void txtEdJpCd_TextChanged(object sender, EventArgs e)
        {
            if (this.txtEdJpCd.Text.Trim().Length == 0)
                this.txtEdJepum.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            // Falls back to the code text when the name is blank. The button only fills the fields
            // and never runs the search.
            string kw = this.txtCustNm.Text;
            if (string.IsNullOrWhiteSpace(kw))
                kw = this.txtCustCd.Text;
            this.OpenCustPick(kw, false);
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    // Enter picks a customer and then searches.
                    this.OpenCustPick(this.txtCustNm.Text, true);
                    break;
                case Keys.F3:
                    // 조회조건(품명)으로 포커스 이동
                    e.SuppressKeyPress = true;
                    if (this.txtSearch != null) this.txtSearch.Focus();
                    break;
            }
        }

        private void OpenCustPick(string keyword, bool doSearch)
        {
            string kw = (keyword ?? "").Trim();
            // A blank keyword clears both customer fields, which removes the customer condition
            // from the next search.
            if (kw.Length == 0)
            {
                this.txtCustCd.Text = "";
                this.txtCustNm.Text = "";
                this.txtCustNm.Focus();
                return;
            }
            try
            {
                var r = CustSearchHelper.Search(kw, "매입처", "중단", this);
                if (r == null)
                {
                    // No match clears only the code, leaving the typed name selected for another
                    // try.
                    this.txtCustCd.Text = "";
                    this.txtCustNm.Focus();
                    this.txtCustNm.SelectAll();
                    return;
                }
                this.txtCustCd.Text = r.CustCd;
                this.txtCustNm.Text = r.Sangho;
                // A result without a code still fills in the name, but no search runs. txtCustCd
                // is blank, so a later ProSearch passes no customer.
                if (string.IsNullOrWhiteSpace(r.CustCd))
                {
                    MessageBox.Show("등록된 고객이 아닙니다.", "확인",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (doSearch) this.ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST031.OpenCustPick", ex); }
        }

        // ========================================================
        //  레지스트리
        // ========================================================

        private void SaveAllSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                    // The state is saved so a maximized window reopens maximized. Minimized is
                    // never saved, because both the close and resize handlers skip that state.
                    rk.SetValue("FORM_STATE",  (int)this.WindowState, RegistryValueKind.DWord);
                    // Widths are keyed by index (COL_W_0, COL_W_1, …), so inserting or reordering
                    // columns applies stored widths to different columns.
                    for (int i = 0; i < this.dgv.Columns.Count; i++)
                        rk.SetValue("COL_W_" + i, this.dgv.Columns[i].Width, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST031.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    int w = RegGetInt(rk, "FORM_WIDTH",  1320);
                    int h = RegGetInt(rk, "FORM_HEIGHT",  760);
                    int l = RegGetInt(rk, "FORM_LEFT",     60);
                    int t = RegGetInt(rk, "FORM_TOP",      60);
                    // With no stored height, the default 760 is raised to the MinimumSize height
                    // of 800.
                    w = Math.Max(w, this.MinimumSize.Width);
                    h = Math.Max(h, this.MinimumSize.Height);
                    var wa = Screen.PrimaryScreen.WorkingArea;
                    // A position that is negative, or within 200 px of the primary screen's
                    // working-area width or height, resets to 60. On a 1920-wide area, left 1800
                    // becomes 60. Other screens are not considered.
                    if (l < 0 || l > wa.Width  - 200) l = 60;
                    if (t < 0 || t > wa.Height - 200) t = 60;
                    this.SetBounds(l, t, w, h);
                    int s = RegGetInt(rk, "FORM_STATE", 0);
                    // Only Maximized is restored; any other stored value opens as Normal.
                    this.WindowState = (s == (int)FormWindowState.Maximized) ? FormWindowState.Maximized : FormWindowState.Normal;
                    // Stored widths are applied only if COL_W_0 exists, and widths of 10 or less
                    // are ignored.
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        this.dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < this.dgv.Columns.Count; i++)
                        {
                            int cw = RegGetInt(rk, "COL_W_" + i, 0);
                            if (cw > 10) this.dgv.Columns[i].Width = cw;
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST031.RestoreSettings", ex); }
        }

        /// <summary>
        /// Values are written as DWORDs but read through ToString and TryParse, so a non-numeric
        /// value of any type falls back to the default.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            object v = rk.GetValue(name);
            if (v == null) return defaultVal;
            int iv;
            return int.TryParse(v.ToString(), out iv) ? iv : defaultVal;
        }

        // ========================================================
        //  폼 컨트롤 초기화
        // ========================================================

        private void InitializeComponent_Impl()
        {
            this.tsMain       = new ToolStrip();
            this.btnSearch    = new ToolStripButton();
            this.btnPrint     = new ToolStripButton();
            this.btnExcel     = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose     = new ToolStripButton();
            this.pnlSearch    = new Panel();
            this.txtSearch    = new TextBox();
            this.txtStJepum   = new TextBox();
            this.txtStJpCd    = new TextBox();
            this.txtEdJepum   = new TextBox();
            this.txtEdJpCd    = new TextBox();
            this.txtCustCd    = new TextBox();
            this.txtCustNm    = new TextBox();
            this.btnPickCust  = new Button();
            this.cboStopGb    = new ComboBox();
            this.optSortCode  = new RadioButton();
            this.optSortName  = new RadioButton();
            this.dgv          = new DataGridView();
            this.stBar        = new StatusStrip();
            this.lblStatus    = new ToolStripStatusLabel();

            this.SuspendLayout();

            // 폼 자체
            this.Text        = "상품단가1";
            this.Tag         = "FRMJPLIST031";
            this.BackColor   = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            // The 1320x800 minimum is also the floor applied to restored sizes.
            this.MinimumSize = new Size(1320, 800);
            this.KeyPreview  = true;
            // Starts keyboard input in Hangul mode.
            this.ImeMode     = ImeMode.Hangul;
            this.WindowState = FormWindowState.Normal;
            this.Size        = new Size(1320, 800);

            // ---- ToolStrip ----
            this.tsMain.BackColor    = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            this.tsMain.Padding      = new Padding(2, 0, 0, 0);
            this.tsMain.ImageScalingSize = new Size(20, 20);
            this.tsMain.Renderer     = new DarkRenderer();

            ToolBarHelper.SetTsBtn(this.btnSearch,     "조회(F6)",  this.DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(this.btnPrint,      "인쇄(F9)",  this.DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(this.btnExcel,      "엑셀(F10)", this.DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(this.btnPrintSetup, "설정(F12)", this.DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(this.btnClose,      "종료(ESC)", this.DrawIcon_Close(),  ToolBarHelper.TbColorClose);

            this.tsMain.Items.AddRange(new ToolStripItem[]
            {
                this.btnSearch,
                new ToolStripSeparator(),
                this.btnPrint,
                this.btnPrintSetup,
                this.btnExcel,
                new ToolStripSeparator(),
                this.btnClose
            });

            // ============================================================
            //  pnlSearch — 2행 조건 패널
            // ============================================================
            this.pnlSearch.Dock      = DockStyle.Top;
            this.pnlSearch.Height    = 104;
            this.pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            this.pnlSearch.Padding   = new Padding(4, 2, 4, 2);

            var hdrFont = new Font("굴림", 10F, FontStyle.Bold);
            var tbBdr   = Color.FromArgb(214, 219, 227);

            // Row 1 puts headers at y 4 and inputs at 28; row 2 puts headers at 56 and inputs at
            // 78. The last input ends at 78 + 24 = 102, inside the 104 px panel.
            const int R1y = 4, R2y = 28;   // row1 라벨/입력 y
            const int R3y = 56, R4y = 78;  // row2 라벨/입력 y

            // ---------------- Row 1 ----------------
            // 품명 검색 (~=200px)
            const int X_KW = 8;
            const int W_KW = 200;
            this.pnlSearch.Controls.Add(MakeHdr("품명검색", X_KW, R1y, W_KW, hdrFont, tbBdr));
            this.txtSearch.Location = new Point(X_KW, R2y);
            this.txtSearch.Size     = new Size(W_KW, 24);
            this.txtSearch.MaxLength = 50;
            this.txtSearch.Font      = hdrFont;
            this.txtSearch.BackColor = Color.White;

            // 상품 시작 ~ 끝
            int X_ST = X_KW + W_KW;        // 208
            const int W_JEPUM = 200, W_JPCD = 90;
            // 200 + 90 + 6 = 296, which covers the name box, a 4 px gap, the code box and a small
            // margin.
            int groupW = W_JEPUM + W_JPCD + 6;  // 296
            // The header spans both groups and the tilde: 296 × 2 + 18 = 610, running from 208 to
            // 818.
            this.pnlSearch.Controls.Add(MakeHdr("상품 시작 ~ 끝", X_ST, R1y, groupW * 2 + 18, hdrFont, tbBdr));
            // ST jepum
            this.txtStJepum.Location = new Point(X_ST, R2y);
            this.txtStJepum.Size     = new Size(W_JEPUM, 24);
            this.txtStJepum.Font     = hdrFont;
            this.txtStJepum.BackColor = Color.White;
            // ST jpcd (readonly)
            this.txtStJpCd.Location  = new Point(X_ST + W_JEPUM + 4, R2y);
            this.txtStJpCd.Size      = new Size(W_JPCD, 24);
            this.txtStJpCd.Font      = hdrFont;
            this.txtStJpCd.BackColor = Color.FromArgb(245, 245, 245);
            this.txtStJpCd.ReadOnly  = true;
            this.txtStJpCd.TabStop   = false;
            // "~"
            var lblTilde = new Label
            {
                Text      = "~",
                AutoSize  = false,
                Size      = new Size(14, 24),
                Location  = new Point(X_ST + groupW, R2y + 2),
                TextAlign = ContentAlignment.MiddleCenter,
                Font      = hdrFont,
            };
            this.pnlSearch.Controls.Add(lblTilde);
            // ED jepum
            int X_ED = X_ST + groupW + 18;
            this.txtEdJepum.Location = new Point(X_ED, R2y);
            this.txtEdJepum.Size     = new Size(W_JEPUM, 24);
            this.txtEdJepum.Font     = hdrFont;
            this.txtEdJepum.BackColor = Color.White;
            this.txtEdJpCd.Location  = new Point(X_ED + W_JEPUM + 4, R2y);
            this.txtEdJpCd.Size      = new Size(W_JPCD, 24);
            this.txtEdJpCd.Font      = hdrFont;
            this.txtEdJpCd.BackColor = Color.FromArgb(245, 245, 245);
            this.txtEdJpCd.ReadOnly  = true;
            this.txtEdJpCd.TabStop   = false;

            // 정렬 옵션 (코드순 / 상품명순)
            int X_SORT = X_ED + groupW + 16;
            this.optSortCode.Text     = "코드순";
            this.optSortCode.Location = new Point(X_SORT, R2y + 2);
            this.optSortCode.Size     = new Size(72, 20);
            this.optSortCode.Font     = new Font("굴림", 9F, FontStyle.Bold);
            // Code order is checked by default, which makes code the default sort in ProSearch.
            this.optSortCode.Checked  = true;
            this.optSortName.Text     = "상품명순";
            this.optSortName.Location = new Point(X_SORT + 76, R2y + 2);
            this.optSortName.Size     = new Size(84, 20);
            this.optSortName.Font     = new Font("굴림", 9F, FontStyle.Bold);
            this.pnlSearch.Controls.Add(this.optSortCode);
            this.pnlSearch.Controls.Add(this.optSortName);

            // ---------------- Row 2 ----------------
            // 매입처 (상호 + 코드 + 버튼)
            int rowW = W_JEPUM + W_JPCD + 28 + 12;  // 330

            this.pnlSearch.Controls.Add(MakeHdr("매입처", X_KW, R3y, rowW, hdrFont, tbBdr));
            this.txtCustNm.Location  = new Point(X_KW,            R4y);
            this.txtCustNm.Size      = new Size(W_JEPUM,          24);
            this.txtCustNm.Font      = hdrFont;
            this.txtCustNm.BackColor = Color.White;
            this.txtCustCd.Location  = new Point(X_KW + W_JEPUM + 4, R4y);
            this.txtCustCd.Size      = new Size(W_JPCD,           24);
            this.txtCustCd.MaxLength = 20;
            this.txtCustCd.Font      = hdrFont;
            this.txtCustCd.BackColor = Color.White;

            // 호출(...) 버튼 — 매입처 검색
            this.btnPickCust.Text      = "…";
            // 8 + 200 + 90 + 10 = 308. The button ends at 336, just before 구분 at 338.
            this.btnPickCust.Location  = new Point(X_KW + W_JEPUM + W_JPCD + 10, R4y);
            this.btnPickCust.Size      = new Size(28, 24);
            this.btnPickCust.Font      = new Font("굴림", 9F, FontStyle.Bold);
            this.btnPickCust.FlatStyle = FlatStyle.Flat;
            this.btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
            this.btnPickCust.ForeColor = Color.White;

            // 구분 콤보
            int X_GB = X_KW + rowW;
            int W_GB = 110;
            this.pnlSearch.Controls.Add(MakeHdr("거래", X_GB, R3y, W_GB, hdrFont, tbBdr));
            this.cboStopGb.Location      = new Point(X_GB, R4y);
            this.cboStopGb.Size          = new Size(W_GB, 24);
            this.cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboStopGb.Font          = hdrFont;

            this.pnlSearch.Controls.AddRange(new Control[]
            {
                this.txtSearch,
                this.txtStJepum, this.txtStJpCd,
                this.txtEdJepum, this.txtEdJpCd,
                this.txtCustNm,  this.txtCustCd,
                this.btnPickCust,
                this.cboStopGb,
            });

            // ---- DataGridView ----
            this.dgv.Dock                       = DockStyle.Fill;
            this.dgv.BackgroundColor            = Color.White;
            this.dgv.BorderStyle                = BorderStyle.None;
            this.dgv.RowHeadersVisible          = false;
            this.dgv.AllowUserToAddRows         = false;
            this.dgv.AllowUserToDeleteRows      = false;
            this.dgv.ReadOnly                   = true;
            this.dgv.SelectionMode              = DataGridViewSelectionMode.FullRowSelect;
            this.dgv.MultiSelect                = false;
            this.dgv.Font                       = new Font("굴림", 10F, FontStyle.Bold);
            this.dgv.GridColor                  = Color.FromArgb(210, 215, 230);
            this.dgv.CellBorderStyle            = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv.AutoSizeColumnsMode        = DataGridViewAutoSizeColumnsMode.None;
            this.dgv.EnableHeadersVisualStyles  = false;
            this.dgv.ColumnHeadersHeight        = 28;
            this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv.RowTemplate.Height         = 30;

            var hdrStyle = this.dgv.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor = Color.FromArgb(51, 68, 100);
            hdrStyle.ForeColor = Color.White;
            hdrStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            this.dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            this.dgv.DefaultCellStyle.SelectionBackColor       = Color.FromArgb(224, 224, 224);
            this.dgv.DefaultCellStyle.SelectionForeColor       = Color.Black;

            // 컬럼 — No / 품번 / 품명 / 규격 / 단위 / 입수 / 단가A~H / 특단가BOX / 특단가EA
            this.dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                ColTxt("No",  40, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("품번", 110, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명", 240, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격", 100, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",  60, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",  60, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[0], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[1], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[2], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[3], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[4], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[5], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[6], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt(DAN_HEAD[7], 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("특단가BOX", 100, DataGridViewContentAlignment.MiddleRight),
                ColTxt("특단가EA",  100, DataGridViewContentAlignment.MiddleRight),
            });
            // No 컬럼 숨김
            this.dgv.Columns[0].Visible = false;

            // 헤더 행번호 표시 (GridStyleHelper 공통)
            SylaFen.GridStyleHelper.ShowRowNumbers(this.dgv);

            // ---- StatusStrip ----
            this.stBar.BackColor    = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip   = false;
            this.lblStatus.ForeColor = Color.White;
            this.lblStatus.Font      = new Font("굴림", 10F, FontStyle.Bold);
            this.lblStatus.AutoSize  = true;
            this.lblStatus.Spring    = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // Docked controls are laid out in reverse of the order added. The status strip and
            // toolbar claim their edges first, the search panel sits under the toolbar, and the
            // grid fills what remains.
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static Label MakeHdr(string text, int x, int y, int w, Font f, Color back)
        {
            return new Label
            {
                Text      = text,
                AutoSize  = false,
                Size      = new Size(w, 22),
                Location  = new Point(x, y),
                TextAlign = ContentAlignment.MiddleCenter,
                Font      = f,
                BackColor = back,
                BorderStyle = BorderStyle.FixedSingle,
            };
        }

        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
        {
            var col = new DataGridViewTextBoxColumn { HeaderText = header };
            col.ReadOnly = true;
            // With Programmatic, header clicks do not sort on their own, so rows keep the query's
            // order unless code sorts them.
            col.SortMode = DataGridViewColumnSortMode.Programmatic;
            col.Width    = width;
            col.MinimumWidth = 30;
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            col.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding   = new Padding(4, 0, 4, 0),
            };
            return col;
        }

        // ========================================================
        //  툴바 아이콘
        // ========================================================

        private Image DrawIcon_Search()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawEllipse(p, 1, 1, 9, 9);
                    g.DrawLine(p, 9, 9, 14, 14);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Print()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 1.5f))
                {
                    g.DrawRectangle(p, 3, 2, 9, 4);
                    g.DrawRectangle(p, 1, 6, 13, 6);
                    g.DrawRectangle(p, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Excel()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        private Image DrawIcon_Close()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        // ========================================================
        //  컨트롤 필드
        // ========================================================

        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtSearch;
        private TextBox _txtStJepum;
        private TextBox _txtStJpCd;
        private TextBox _txtEdJepum;
        private TextBox _txtEdJpCd;
        private TextBox _txtCustCd;
        private TextBox _txtCustNm;
        private Button _btnPickCust;
        private ComboBox _cboStopGb;
        private RadioButton _optSortCode;
        private RadioButton _optSortName;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._tsMain; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { this._tsMain = value; }
        }
        /// <summary>
        /// Each setter detaches the handler from the old control and attaches it to the new one.
        /// The assignments in InitializeComponent_Impl therefore wire every control event, and
        /// adding the same handler again elsewhere would make it run twice.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._btnSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._btnSearch != null) this._btnSearch.Click -= new EventHandler(this.btnSearch_Click);
                this._btnSearch = value;
                if (this._btnSearch != null) this._btnSearch.Click += new EventHandler(this.btnSearch_Click);
            }
        }
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._btnPrint; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._btnPrint != null) this._btnPrint.Click -= new EventHandler(this.btnPrint_Click);
                this._btnPrint = value;
                if (this._btnPrint != null) this._btnPrint.Click += new EventHandler(this.btnPrint_Click);
            }
        }
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._btnExcel; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._btnExcel != null) this._btnExcel.Click -= new EventHandler(this.btnExcel_Click);
                this._btnExcel = value;
                if (this._btnExcel != null) this._btnExcel.Click += new EventHandler(this.btnExcel_Click);
            }
        }
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._btnPrintSetup; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._btnPrintSetup != null) this._btnPrintSetup.Click -= new EventHandler(this.btnPrintSetup_Click);
                this._btnPrintSetup = value;
                if (this._btnPrintSetup != null) this._btnPrintSetup.Click += new EventHandler(this.btnPrintSetup_Click);
            }
        }
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._btnClose; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._btnClose != null) this._btnClose.Click -= new EventHandler(this.btnClose_Click);
                this._btnClose = value;
                if (this._btnClose != null) this._btnClose.Click += new EventHandler(this.btnClose_Click);
            }
        }
        private TextBox txtSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._txtSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._txtSearch != null) this._txtSearch.KeyDown -= new KeyEventHandler(this.txtSearch_KeyDown);
                this._txtSearch = value;
                if (this._txtSearch != null) this._txtSearch.KeyDown += new KeyEventHandler(this.txtSearch_KeyDown);
            }
        }
        private TextBox txtStJepum
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._txtStJepum; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._txtStJepum != null) this._txtStJepum.KeyDown -= new KeyEventHandler(this.txtStJepum_KeyDown);
                this._txtStJepum = value;
                if (this._txtStJepum != null) this._txtStJepum.KeyDown += new KeyEventHandler(this.txtStJepum_KeyDown);
            }
        }
        /// <summary>
        /// This code box is read-only, so it wires TextChanged rather than KeyDown. That handler
        /// clears the name whenever the code is emptied.
        /// </summary>
        private TextBox txtStJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._txtStJpCd; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._txtStJpCd != null) this._txtStJpCd.TextChanged -= new EventHandler(this.txtStJpCd_TextChanged);
                this._txtStJpCd = value;
                if (this._txtStJpCd != null) this._txtStJpCd.TextChanged += new EventHandler(this.txtStJpCd_TextChanged);
            }
        }
        private TextBox txtEdJepum
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._txtEdJepum; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._txtEdJepum != null) this._txtEdJepum.KeyDown -= new KeyEventHandler(this.txtEdJepum_KeyDown);
                this._txtEdJepum = value;
                if (this._txtEdJepum != null) this._txtEdJepum.KeyDown += new KeyEventHandler(this.txtEdJepum_KeyDown);
            }
        }
        private TextBox txtEdJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._txtEdJpCd; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._txtEdJpCd != null) this._txtEdJpCd.TextChanged -= new EventHandler(this.txtEdJpCd_TextChanged);
                this._txtEdJpCd = value;
                if (this._txtEdJpCd != null) this._txtEdJpCd.TextChanged += new EventHandler(this.txtEdJpCd_TextChanged);
            }
        }
        private TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._txtCustCd; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { this._txtCustCd = value; }
        }
        private TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._txtCustNm; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._txtCustNm != null) this._txtCustNm.KeyDown -= new KeyEventHandler(this.txtCustNm_KeyDown);
                this._txtCustNm = value;
                if (this._txtCustNm != null) this._txtCustNm.KeyDown += new KeyEventHandler(this.txtCustNm_KeyDown);
            }
        }
        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._btnPickCust; }
            [MethodImpl(MethodImplOptions.Synchronized)] set
            {
                if (this._btnPickCust != null) this._btnPickCust.Click -= new EventHandler(this.btnPickCust_Click);
                this._btnPickCust = value;
                if (this._btnPickCust != null) this._btnPickCust.Click += new EventHandler(this.btnPickCust_Click);
            }
        }
        private ComboBox cboStopGb
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._cboStopGb; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { this._cboStopGb = value; }
        }
        private RadioButton optSortCode
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._optSortCode; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { this._optSortCode = value; }
        }
        private RadioButton optSortName
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._optSortName; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { this._optSortName = value; }
        }
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return this._dgv; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { this._dgv = value; }
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && this.components != null) this.components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }
    }
}
