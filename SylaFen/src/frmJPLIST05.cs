/*
 * Shows a product price list in a grid: one row per product, with up to eight price tiers chosen
 * in combo boxes, each tier shown as a box-price and unit-price column pair. The form builds its
 * controls in code, then on Load hides toolbar buttons by the user's menu permission string,
 * restores window bounds and column widths from the registry, and fills the combos. The _formShown
 * flag set in Shown keeps resize saves and combo-driven header updates from running during that
 * setup. A search fetches rows from the API client when it is logged in, or else from the local
 * database service. Window bounds, column widths and tier choices are written back on resize and
 * on close.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 단가관리 > 상품단가3(JPLIST05) — 상품 단가 조회, 인쇄·엑셀·출력설정·종료용 툴바.
    /// </summary>
    public class frmJPLIST05 : Form
    {
        /// <summary>
        /// Stays false until Shown; the Resize and tier-combo handlers check it, so the SetBounds
        /// call in RestoreSettings and the SelectedIndex changes in LoadCboDan neither save
        /// settings nor touch grid headers early.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER that holds this form's bounds, window state,
        /// column widths and tier selections.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST05";
        private const int NUM_VISIBLE_DAN = 3;
        private const int DAN_FIRST = 6;
        private System.ComponentModel.IContainer? components;
        private ToolStrip   tsMain;
        private ToolStripButton btnSearch,btnPrint,btnExcel,btnPrintSetup,btnClose;
        private Panel       pnlSearch;
        private TextBox     txtSearch,txtStJpCd,txtEdJpCd,txtCustCd,txtCustNm;
        private ComboBox    cboStopGb;
        private RadioButton optSortCode,optSortName;
        private Button      btnPickCust;
        private ComboBox    cboDan1,cboDan2,cboDan3,cboDan4,cboDan5,cboDan6,cboDan7,cboDan8;
        private DataGridView dgv;
        private StatusStrip  stBar;
        private ToolStripStatusLabel lblStatus;

        // 단 명칭
        private static readonly string[] DAN_NAMES = { "A","B","C","D","E","F","G","H" };
        // DataGridView 컬럼 순서 (박스가, 낱개가 쌍)
        private static readonly string[] DAN_COLS = { "eagaa_020","eagab_020","eagac_020","eagad_020","eagae_020","eagaf_020","eagag_020","eagah_020" };
        /// <summary>
        /// The three arrays run in parallel: index k means tier DAN_NAMES[k], its unit-price
        /// property DAN_COLS[k] and its box-price property DAN_BOX_COLS[k]. Combo item k+1 selects
        /// that tier, because item 0 is "(없음)".
        /// </summary>
        private static readonly string[] DAN_BOX_COLS = { "boxgaa_020","boxgab_020","boxgac_020","boxgad_020","boxgae_020","boxgaf_020","boxgag_020","boxgah_020" };

        private int _sortCol = -1; private bool _sortAsc = true;

        public frmJPLIST05()
        {
            // The designer method is empty, so InitializeComponent_Impl creates every control; it
            // must run before the handlers below, which use those controls.
            InitializeComponent();
            InitializeComponent_Impl();
            Load   += frmJPLIST05_Load;
            Shown  += frmJPLIST05_Shown;
            FormClosed += frmJPLIST05_FormClosed;
            Resize += frmJPLIST05_Resize;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Frees only the designer container; the controls added to Controls are disposed
                // by base.Dispose.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void InitializeComponent()
        {
        }

        // ─────────────────────────────────────────────────────────────────
        #region Form 이벤트
        private void frmJPLIST05_Load(object sender, EventArgs e)
        {
            // Order matters: permissions need the toolbar buttons, RestoreSettings sizes the form
            // and columns before first paint, and the combos are filled last. LoadCboDan sets
            // fixed defaults, so it replaces tier choices on every load.
            ApplyMenuPermission();
            RestoreSettings();
            LoadCboStopGb();
            LoadCboDan();
        }

        private void frmJPLIST05_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Headers are applied here, not in Load, because the combo handler does nothing before
            // _formShown is set.
            ApplyDanColumnHeaders();
            txtSearch.Focus();
        }

        private void frmJPLIST05_FormClosed(object sender, FormClosedEventArgs e)
        {
            // When minimized, Left/Top/Width/Height hold minimized-window values, so saving would
            // overwrite the last usable layout.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("frmJPLIST05");
        }

        private void frmJPLIST05_Resize(object sender, EventArgs e)
        {
            if (!_formShown) return;
            // Skips minimized sizes for the same reason; any other resize after Shown (including
            // maximize) is persisted at once.
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key works only if its toolbar button is visible and enabled, so a
            // button hidden by ApplyMenuPermission also disables its shortcut. Unhandled keys go
            // to the base class; Escape closes the form regardless of permissions.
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
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        // ─────────────────────────────────────────────────────────────────
        #region 메뉴 권한
        private void ApplyMenuPermission()
        {
            // Reads a per-user, per-program string of digit flags from MENU021. With no row, an
            // empty value or a query failure, the method returns early or logs and leaves every
            // button visible.
            try
            {
                string useKey = "";
                using var conn = DbHelper.GetMainConnection();
                useKey = conn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                    new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST05" })
                    ?? "";

                // Position 1 gates search, 5 gates both print and print setup, 6 gates Excel;
                // other positions are not read here.
                if (string.IsNullOrEmpty(useKey)) return;
                btnSearch.Visible     = GetBit(useKey, 1);   // 조회
                btnPrint.Visible      = GetBit(useKey, 5);   // 인쇄
                btnPrintSetup.Visible = GetBit(useKey, 5);   // 설정(인쇄와 동일 위치인 5번 자리 공유)
                btnExcel.Visible      = GetBit(useKey, 6);   // 엑셀
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST05.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// Positions are 1-based. Any character except '0' grants access, and a position beyond the
        /// string's end also grants it. Example: "100001" shows search, hides print and setup
        /// (position 5 is '0') and shows Excel (position 6 is '1'); "1" alone shows all four.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }
        #endregion

        // ─────────────────────────────────────────────────────────────────
        #region ComboBox 초기화
        private void LoadCboStopGb()
        {
            // The selected text goes unchanged into the query's StopGb and into the report header;
            // the empty item sends an empty filter.
            cboStopGb.Items.Clear();
            cboStopGb.Items.Add("");        // 전체
            cboStopGb.Items.Add("거래");    // 사용 상품만
            cboStopGb.Items.Add("중단");    // 중단 상품만
            cboStopGb.SelectedIndex = 1;    // 기본: 거래만
        }

        /// <summary>
        /// Each of the eight combos gets "(없음)" at index 0 and A–H at indexes 1–8, so SelectedIndex
        /// k maps to DAN_NAMES[k-1] and DAN_COLS[k-1]. Defaults: combos 1–3 pick A, B, C (indexes
        /// 1, 2, 3); combos 4–8 pick index 0. Combos 4–8 are also hidden in the layout, so only
        /// code changes them.
        /// </summary>
        private void LoadCboDan()
        {
            var cbos = GetCboDans();
            for (int i = 0; i <= 7; i++)
            {
                cbos[i].Items.Clear();
                cbos[i].Items.Add("(없음)");
                foreach (var d in DAN_NAMES) cbos[i].Items.Add(d);
            }
            // 기본 선택: 1열~3열만 A~C 표시, 나머지는 (없음)
            for (int i = 0; i <= 7; i++)
                cbos[i].SelectedIndex = i < 3 ? i + 1 : 0;
        }

        /// <summary>
        /// Returns a new array in slot order on each call; slot i always means grid columns 6+2i
        /// and 7+2i. It must not be called before the combos are constructed.
        /// </summary>
        private ComboBox[] GetCboDans() =>
            new[] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };

        private void cboDan_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedIndex in LoadCboDan fires this handler during Load; the flag makes
            // it wait until Shown applies all headers at once.
            if (!_formShown) return;
            ApplyDanColumnHeaders();
        }

        /// <summary>
        /// Only headers and visibility change; cell values stay as the last search left them, so a
        /// new tier choice shows its values only after the next search.
        /// </summary>
        private void ApplyDanColumnHeaders()
        {
            var cbos = GetCboDans();
            for (int i = 0; i <= 7; i++)
            {
                string dan   = cbos[i].Text;
                // Slot i uses grid columns 6+2i (box) and 7+2i (unit). Example: the third combo
                // (i=2) drives columns 10 and 11.
                int    boxCi = 6 + i * 2;
                int    egaCi = 6 + i * 2 + 1;
                // An empty or "(없음)" slot hides both columns but keeps their old header text.
                if (string.IsNullOrEmpty(dan) || dan == "(없음)")
                {
                    dgv.Columns[boxCi].Visible = false;
                    dgv.Columns[egaCi].Visible = false;
                }
                else
                {
                    dgv.Columns[boxCi].HeaderText = "박스가" + dan;
                    dgv.Columns[egaCi].HeaderText = "낱개가" + dan;
                    dgv.Columns[boxCi].Visible    = !ProductPriceRule.HideBoxPrice;   // 낱개 판매 전용: 박스가 숨김
                    dgv.Columns[egaCi].Visible    = true;
                }
            }
        }
        #endregion

        // ─────────────────────────────────────────────────────────────────
        #region 조회
        private void ProSearch()
        {
            // The grid is cleared first, so an empty result or an exception leaves it empty rather
            // than showing stale rows.
            try
            {
                dgv.Rows.Clear();

                // 단 순서 결정 (콤보 선택 기반) — "(없음)"은 빈 문자열로 비활성
                string[] selCols = new string[8];
                // SelectedIndex minus one maps the combo to a DAN_COLS index: "(없음)" gives -1 and
                // no selection gives -2, and both become "". Example: a combo showing "B" has
                // index 2, so si = 1 and the slot gets "eagab_020".
                var cbos = GetCboDans();
                for (int i = 0; i <= 7; i++)
                {
                    int si = cbos[i].SelectedIndex - 1;  // "(없음)"=-1
                    selCols[i] = (si < 0 || si > 7) ? "" : DAN_COLS[si];
                }

                // The product range boxes are hidden in the layout, so StCd and EdCd carry
                // whatever text they hold (empty unless set by code). Sorting by code or by name
                // is left to the query.
                var query = new GaItemQuery
                {
                    Kw       = txtSearch.Text.Trim(),
                    CustCd   = txtCustCd.Text.Trim(),
                    StCd     = txtStJpCd.Text.Trim(),
                    EdCd     = txtEdJpCd.Text.Trim(),
                    StopGb   = cboStopGb.Text.Trim(),
                    SortByCode = optSortCode.Checked,
                };
                // When the API client is logged in, its async call is waited on synchronously, so
                // the UI thread blocks until it returns. Otherwise the local inquiry service reads
                // through the WinForms connection provider.
                var list = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult()
                    : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList();
                // An empty list shows a message and sets the status line, and the wait cursor is
                // never set.
                if (list.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added, and the finally block resumes it and
                // restores the cursor even if adding a row throws.
                dgv.SuspendLayout();
                int n = 0;
                try
                {
                    foreach (var r in list)
                    {
                        n++;
                        // 22 cells in grid-column order: running number, code, name, spec, unit,
                        // pack count (0–5), then 8 box/unit pairs (6–21).
                        object?[] vals = new object?[2 + 4 + 8 * 2];
                        // Goes into column 0, which is hidden.
                        vals[0] = n;
                        vals[1] = (r.jpcd_020 ?? "").Trim();
                        vals[2] = (r.jpnm_020 ?? "").Trim();
                        // unit_020 fills the 규격 column, and danwi_020 on the next line fills 단위.
                        vals[3] = (r.unit_020 ?? "").Trim();
                        vals[4] = (r.danwi_020 ?? "").Trim();
                        // A null or zero pack count shows as blank, because FmtN returns "" for
                        // both.
                        vals[5] = FmtN(r.cnt_020, 0);   // 입수

                        for (int i = 0; i <= 7; i++)
                        {
                            int boxVi = 6 + i * 2, egaVi = 6 + i * 2 + 1;
                            if (!string.IsNullOrEmpty(selCols[i]))
                            {
                                // Finds the box-price name at the same index as the chosen
                                // unit-price name. Example: "eagab_020" is at index 1, so the box
                                // price comes from "boxgab_020".
                                int idx = Array.IndexOf(DAN_COLS, selCols[i]);
                                vals[boxVi] = idx >= 0 ? FmtN(DanVal(r, DAN_BOX_COLS[idx]), 0) : "";
                                vals[egaVi] = FmtN(DanVal(r, selCols[i]), 0);
                            }
                            else { vals[boxVi] = ""; vals[egaVi] = ""; }
                        }

                        // Rows.Add returns the new row's index, used for colouring and Tag; the
                        // Tag keeps the trimmed product code.
                        int ri = dgv.Rows.Add(vals);
                        // 중단 상품 빨간색
                        if ((r.stop_020 ?? "").Trim() == "중단")
                            dgv.Rows[ri].DefaultCellStyle.ForeColor = Color.Red;
                        dgv.Rows[ri].Tag = (r.jpcd_020 ?? "").Trim();
                    }
                }
                finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }

                // The #,##0 format groups thousands: 1234 rows show as "1,234건".
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                // Errors are logged and shown; the grid keeps any rows added before the failure.
                ErrorLogger.Log("frmJPLIST05.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps a property name from DAN_COLS or DAN_BOX_COLS to the matching nullable price on the
        /// row. Any other name returns null, which FmtN shows as blank.
        /// </summary>
        internal static decimal? DanVal(JpListRow r, string col)
        {
            switch (col)
            {
                case "eagaa_020":  return r.eagaa_020;
                case "eagab_020":  return r.eagab_020;
                case "eagac_020":  return r.eagac_020;
                case "eagad_020":  return r.eagad_020;
                case "eagae_020":  return r.eagae_020;
                case "eagaf_020":  return r.eagaf_020;
                case "eagag_020":  return r.eagag_020;
                case "eagah_020":  return r.eagah_020;
                case "boxgaa_020": return r.boxgaa_020;
                case "boxgab_020": return r.boxgab_020;
                case "boxgac_020": return r.boxgac_020;
                case "boxgad_020": return r.boxgad_020;
                case "boxgae_020": return r.boxgae_020;
                case "boxgaf_020": return r.boxgaf_020;
                case "boxgag_020": return r.boxgag_020;
                case "boxgah_020": return r.boxgah_020;
                default:           return null;
            }
        }

        /// <summary>
        /// A missing key or null value gives ""; otherwise the value's ToString is trimmed.
        /// DBNull.Value passes the null check and becomes "" through its ToString.
        /// </summary>
        private static string SafeStr(IDictionary<string, object?> d, string key)
        {
            if (!d.TryGetValue(key, out var v) || v == null) return "";
            return v.ToString()!.Trim();
        }

        /// <summary>
        /// A missing key, null or DBNull gives null, and a value Convert.ToDecimal cannot handle
        /// also gives null instead of throwing.
        /// </summary>
        private static decimal? SafeDec(IDictionary<string, object?> d, string key)
        {
            if (!d.TryGetValue(key, out var v) || v == null || v == DBNull.Value) return null;
            try { return Convert.ToDecimal(v); } catch { return null; }
        }

        /// <summary>
        /// Null and zero both show as blank. Whole numbers use N0 with thousands separators: 12500
        /// gives "12,500". Fractions use at least 4 decimal places, then trailing zeros and a bare
        /// separator are trimmed: 1234.5 gives "1,234.5000" and then "1,234.5"; 1.23456 rounds to
        /// "1.2346". Separators follow the current culture.
        /// </summary>
        private static string FmtN(decimal? v, int dec)
        {
            if (!v.HasValue || v.Value == 0m) return "";
            decimal d = v.Value;
            if (d == Math.Truncate(d)) return d.ToString("N0");
            int digits = Math.Max(dec, 4);
            string s = d.ToString("N" + digits).TrimEnd('0');
            if (s.EndsWith(".")) s = s.TrimEnd('.');
            return s;
        }
        #endregion

        // ─────────────────────────────────────────────────────────────────
        #region 엑셀 / 인쇄 / 인쇄 설정
        private void ProExcel() =>
            GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());

        /// <summary>
        /// Print and Excel both get the grid, the form title and the same condition line from
        /// BuildReportCondition.
        /// </summary>
        private void ProPrint() =>
            GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition(), false, 45, 10f);

        /// <summary>
        /// Only the keyword, the status filter and the customer code are included, joined by three
        /// spaces. Example: keyword "사과" with status "거래" gives "[ 검색: 사과   구분: 거래 ]"; with nothing
        /// set the result is "".
        /// </summary>
        private string BuildReportCondition()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))  parts.Add("검색: " + txtSearch.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))  parts.Add("구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))  parts.Add("거래처: " + txtCustCd.Text.Trim());
            return parts.Count > 0 ? "[ " + string.Join("   ", parts) + " ]" : "";
        }

        private void ProPrintSetup()
        {
            // Opens the print dialog modally over this form; any exception is swallowed so the
            // form stays usable.
            try { using var dlg = new PrintDialog(); dlg.ShowDialog(this); }
            catch { }
        }
        #endregion

        // ─────────────────────────────────────────────────────────────────
        #region 툴바 버튼
        private void btnSearch_Click(object sender, EventArgs e)     => ProSearch();
        /// <summary>
        /// Toolbar clicks and the F-key shortcuts in ProcessCmdKey call the same methods; only the
        /// shortcuts check visibility and enabled state.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)      => ProPrint();
        private void btnExcel_Click(object sender, EventArgs e)      => ProExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click(object sender, EventArgs e) => Close();
        #endregion

        // -----------------------------------------------------------------
        #region 거래처 선택
        private void btnPickCust_Click(object? sender, EventArgs e)
        {
            // The code box wins when it has text; otherwise the name box text is used as the
            // keyword.
            string keyword = string.IsNullOrWhiteSpace(txtCustCd.Text)
                ? txtCustNm.Text
                : txtCustCd.Text;
            OpenCustPick(keyword);
        }

        /// <summary>
        /// Enter looks up the typed name with CustSearchHelper and fills both customer fields. A
        /// null result clears the code and reselects the name for retyping. A blank code shows a
        /// notice, and any other code runs the product search at once. F3 moves focus to the
        /// keyword box.
        /// </summary>
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Suppressing the key press stops the Enter from reaching the text box.
                    e.SuppressKeyPress = true;
                    {
                        var searchNm = (txtCustNm.Text ?? "").Trim();
                        if (searchNm.Length == 0) { txtCustNm.Focus(); break; }
                        try
                        {
                            var result = CustSearchHelper.Search(searchNm,
                                "매입처", "중단", this);
                            if (result == null) { txtCustCd.Text = ""; txtCustNm.Focus(); txtCustNm.SelectAll(); break; }
                            txtCustCd.Text = result.CustCd;
                            txtCustNm.Text = result.Sangho;
                            if (string.IsNullOrWhiteSpace(result.CustCd))
                                MessageBox.Show("등록된 고객이 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                ProSearch();
                        }
                        catch (Exception ex) { ErrorLogger.Log(this.Name + ".txtCustNm_KeyDown", ex); }
                    }
                    // Also reached by the inner breaks in the Enter branch; they all leave the
                    // switch.
                    break;
                case Keys.F3:
                    e.SuppressKeyPress = true;
                    if (txtSearch != null) txtSearch.Focus();
                    break;
            }
        }

        /// <summary>
        /// An empty keyword clears both customer fields. Unlike the Enter path, a null search
        /// result leaves both fields as they were, and no product search follows.
        /// </summary>
        private void OpenCustPick(string? keyword)
        {
            try
            {
                var searchNm = (keyword ?? "").Trim();
                if (searchNm.Length == 0) { txtCustCd.Text = ""; txtCustNm.Text = ""; txtCustNm.Focus(); return; }
                var result = CustSearchHelper.Search(searchNm, "매입처", "중단", this);
                if (result == null) return;
                txtCustCd.Text = result.CustCd;
                txtCustNm.Text = result.Sangho;
            }
            catch (Exception ex) { ErrorLogger.Log(this.Name + ".OpenCustPick", ex); }
        }
        #endregion

        /// <summary>
        /// Enter runs the search with whatever filters are set; SuppressKeyPress stops the key from
        /// reaching the text box.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { ProSearch(); e.SuppressKeyPress = true; }
        }
        #region 설정 저장/복원
        /// <summary>
        /// CreateSubKey opens the key or creates it. Column widths are stored by column index as
        /// COL_W_0, COL_W_1 and so on, and tier combo indexes as DAN_SEL_0 to DAN_SEL_7. Failures
        /// are logged and do not stop the form.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                rk.SetValue("FORM_STATE",  (int)WindowState, RegistryValueKind.DWord);
                for (int c = 0; c < dgv.Columns.Count; c++)
                    rk.SetValue($"COL_W_{c}", dgv.Columns[c].Width, RegistryValueKind.DWord);
                // 단 콤보 선택 저장
                var cbos = GetCboDans();
                for (int i = 0; i <= 7; i++)
                    rk.SetValue($"DAN_SEL_{i}", cbos[i].SelectedIndex, RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST05.SaveAllSettings", ex); }
        }

        /// <summary>
        /// A missing key (first run) leaves the 1300×800 size set in InitializeComponent_Impl. The
        /// saved DAN_SEL values are not read here, and LoadCboDan runs afterwards anyway.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;

                int w = RegGetInt(rk, "FORM_WIDTH",  1300);
                int h = RegGetInt(rk, "FORM_HEIGHT",  720);
                int l = RegGetInt(rk, "FORM_LEFT",      60);
                int t = RegGetInt(rk, "FORM_TOP",       60);
                // Saved sizes cannot go below MinimumSize: a stored width of 1000 becomes 1300.
                w = Math.Max(w, MinimumSize.Width);
                h = Math.Max(h, MinimumSize.Height);
                var workArea = Screen.PrimaryScreen!.WorkingArea;
                // A position that is negative, or within 200 px of the primary work area's right
                // or bottom edge, falls back to 60. Example: with a 1920-wide work area, a saved
                // left of 1800 exceeds 1720 and is reset.
                if (l < 0 || l > workArea.Width - 200)  l = 60;
                if (t < 0 || t > workArea.Height - 200) t = 60;
                SetBounds(l, t, w, h);
                int state = RegGetInt(rk, "FORM_STATE", 0);
                // Only Maximized is restored; a saved Minimized or any other value opens Normal.
                WindowState = (state == (int)FormWindowState.Maximized)
                    ? FormWindowState.Maximized : FormWindowState.Normal;

                // Widths are applied only if at least the first one was saved, and values of 10 or
                // less are skipped. They are matched by index, so adding or reordering grid
                // columns shifts which width each column gets.
                if (rk.GetValue("COL_W_0") != null)
                {
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int c = 0; c < dgv.Columns.Count; c++)
                    {
                        int cw = RegGetInt(rk, $"COL_W_{c}", 0);
                        if (cw > 10) dgv.Columns[c].Width = cw;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST05.RestoreSettings", ex); }
        }

        /// <summary>
        /// Missing values give the default. A stored DWord comes back as an int and round-trips
        /// through ToString; text that does not parse as an int also gives the default.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            var obj = rk.GetValue(name);
            if (obj == null) return defaultVal;
            return int.TryParse(obj.ToString(), out int v) ? v : defaultVal;
        }
        #endregion

        #region UI 초기화
        /// <summary>
        /// Every control is constructed before any handler is attached, because GetCboDans would
        /// return nulls otherwise. Layout is suspended while properties are set and resumed at the
        /// end.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();
            pnlSearch = new Panel();
            txtSearch    = new TextBox();
            txtStJpCd    = new TextBox();
            txtEdJpCd    = new TextBox();
            txtCustCd    = new TextBox();
            txtCustNm    = new TextBox();
            cboStopGb    = new ComboBox();
            optSortCode  = new RadioButton();
            optSortName  = new RadioButton();
            btnPickCust  = new Button();
            cboDan1 = new ComboBox(); cboDan2 = new ComboBox(); cboDan3 = new ComboBox();
            cboDan4 = new ComboBox(); cboDan5 = new ComboBox(); cboDan6 = new ComboBox();
            cboDan7 = new ComboBox(); cboDan8 = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            txtSearch.KeyDown   += txtSearch_KeyDown;
            txtCustNm.KeyDown   += txtCustNm_KeyDown;
            btnPickCust.Click   += btnPickCust_Click;
            foreach (var cbo in GetCboDans()) cbo.SelectedIndexChanged += cboDan_SelectedIndexChanged;

            SuspendLayout();

            // Form
            Text = "상품단가3";
            // The Tag matches the program ID used for the permission lookup and for RemoveMenuTab.
            Tag  = "frmJPLIST05";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1300, 800);
            KeyPreview  = true;
            ImeMode     = ImeMode.Hangul;
            WindowState = FormWindowState.Normal;
            Size        = new Size(1300, 800);

            // 상단 도구모음
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            // DarkRenderer draws the toolbar. The settings button reuses the print icon.
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding   = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",   DrawIcon_Search(),     ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",   DrawIcon_Print(),      ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)",  DrawIcon_Excel(),      ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)",  DrawIcon_Print(),      ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)",  DrawIcon_Close(),      ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // pnlSearch — 검색 조건
            pnlSearch.Dock        = DockStyle.Top;
            // Horizontal layout: keyword 0–130, customer 130–390 (name 200, code 60), tier combos
            // from 390 in 84-px steps (80 wide plus 4), status filter at 642, sort options at 715
            // and 771. Example: dan3W = 3 × 84 = 252, so 390 + 252 = 642.
            pnlSearch.Height      = 50;
            pnlSearch.BackColor   = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding     = new Padding(0, 2, 4, 2);
            var lFont = new Font("굴림", 10F, FontStyle.Bold);
            var lBack = Color.FromArgb(214, 219, 227);
            int lY    = 2, iY = 24, iH = 24, iH2 = 56, iY2 = 80, cw = 80;
            int cboX_KwX = 0, cboX_Kw = 130;
            int dan3W    = 3 * (cw + 4);
            int cboX_CustCdX   = 200;
            int cboX_CustCd    = 60;
            int cboX_JpX = cboX_KwX + cboX_Kw;
            int cboX_JpW = cboX_CustCdX + cboX_CustCd;
            int cboX_DanX = cboX_JpX + cboX_JpW;
            int cboX_StopX = cboX_DanX + dan3W;
            int cboW_Stop = 65;

            // 품명검색
            var fwLbl = new Label {
                Text = "품명검색", AutoSize = false, Size = new Size(cboX_Kw, 22),
                Location = new Point(cboX_KwX, lY), TextAlign = ContentAlignment.MiddleCenter,
                Font = lFont, BackColor = lBack, BorderStyle = BorderStyle.FixedSingle };
            // Labels sit at y=2 and inputs at y=24 in a 50-px panel. The keyword box takes at most
            // 20 characters.
            txtSearch.Location = new Point(cboX_KwX, iY); txtSearch.Size = new Size(cboX_Kw, iH);
            txtSearch.MaxLength = 20; txtSearch.Font = lFont; txtSearch.BackColor = Color.White; 

            // 단가 선택
            var dLbl = new Label {
                Text = "단가", AutoSize = false, Size = new Size(dan3W, 22),
                Location = new Point(cboX_DanX, lY), TextAlign = ContentAlignment.MiddleCenter,
                Font = lFont, BackColor = lBack, BorderStyle = BorderStyle.FixedSingle };
            // Combos 4–8 start at x=642 and beyond, where the status filter sits; they do not
            // overlap it on screen only because they are hidden.
            var cbos8 = new[] { cboDan1,cboDan2,cboDan3,cboDan4,cboDan5,cboDan6,cboDan7,cboDan8 };
            for (int i = 0; i <= 7; i++)
            {
                var cbo = cbos8[i];
                cbo.Location = new Point(cboX_DanX + i * (cw + 4), iY);
                cbo.Size = new Size(cw, iH);
                // DropDownList blocks typed text, so Text is always "" or one of the listed items,
                // which ApplyDanColumnHeaders depends on.
                cbo.DropDownStyle = ComboBoxStyle.DropDownList;
                cbo.Font = lFont;
                if (i >= 3) cbo.Visible = false;   // 처음 3개만 표시, 나머지 숨김
            }

            // 거래구분 (보조)
            var gLbl = new Label {
                Text = "거래구분", AutoSize = false, Size = new Size(cboW_Stop, 22),
                Location = new Point(cboX_StopX, lY), TextAlign = ContentAlignment.MiddleCenter,
                Font = lFont, BackColor = lBack, BorderStyle = BorderStyle.FixedSingle };
            // The status filter combo takes the same label-above-input layout as the other fields.
            cboStopGb.Location = new Point(cboX_StopX, iY); cboStopGb.Size = new Size(cboW_Stop, iH);
            cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList; cboStopGb.Font = lFont;


            // 상품범위 (hidden, 모듈 레벨 유지)
            int stJpLblW = 320;
            // These controls are placed at y=56 and y=80, below the 50-px panel, and are also
            // hidden; the range boxes still feed the query.
            var stJpLbl = new Label {
                Text = "", Visible = false, AutoSize = false, Size = new Size(stJpLblW, 22),
                Location = new Point(cboX_KwX, iH2), TextAlign = ContentAlignment.MiddleCenter,
                Font = lFont, BackColor = lBack, BorderStyle = BorderStyle.FixedSingle };
            txtStJpCd.Location = new Point(cboX_KwX, iY2); txtStJpCd.Size = new Size(120, 22); txtStJpCd.Visible = false;
            txtEdJpCd.Location = new Point(cboX_KwX + 130, iY2); txtEdJpCd.Size = new Size(120, 22); txtEdJpCd.Visible = false;

            // 매입처
            var jpLbl = new Label {
                Text = "매입처", AutoSize = false, Size = new Size(cboX_JpW, 22),
                Location = new Point(cboX_JpX, lY), TextAlign = ContentAlignment.MiddleCenter,
                Font = lFont, BackColor = lBack, BorderStyle = BorderStyle.FixedSingle };
            // The name box is editable so Enter can look up a customer by name; the code box
            // beside it can also be typed into and is used directly as the filter.
            txtCustNm.Location = new Point(cboX_JpX, iY); txtCustNm.Size = new Size(cboX_CustCdX, iH);
            txtCustNm.ReadOnly = false; txtCustNm.BackColor = Color.White; txtCustNm.Font = lFont;
            txtCustNm.TabStop = true;
            txtCustCd.Location = new Point(cboX_JpX +cboX_CustCdX, iY); txtCustCd.Size = new Size(cboX_CustCd, iH);
            txtCustCd.MaxLength = 20; txtCustCd.Font = lFont; txtCustCd.BackColor = Color.White; 
            // 거래처 선택 버튼 (숨김)
            btnPickCust.Text = "…"; btnPickCust.Location = new Point(cboX_JpX + cboX_CustCdX + cboX_CustCd, iY);
            // Zero size and Visible=false leave the picker button unreachable on screen; its click
            // handler is still wired.
            btnPickCust.Size = new Size(0, 0); btnPickCust.Visible = false; btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat; btnPickCust.BackColor = Color.FromArgb(60, 80, 120); btnPickCust.ForeColor = Color.White;

            // 정렬 (보조, 거래구분 우측)
            optSortCode.Text = "코드"; optSortCode.Location = new Point(cboX_StopX + cboW_Stop + 8, iY + 2); optSortCode.Size = new Size(56, 20);
            // Code sort is the default; the two radio buttons share the panel and are mutually
            // exclusive.
            optSortCode.Font = new Font("굴림", 9F, FontStyle.Bold); optSortCode.Checked = true;
            optSortName.Text = "상품명"; optSortName.Location = new Point(cboX_StopX + cboW_Stop + 64, iY + 2); optSortName.Size = new Size(70, 20);
            optSortName.Font = new Font("굴림", 9F, FontStyle.Bold);

            pnlSearch.Controls.AddRange(new Control[] {
                fwLbl, txtSearch,
                dLbl, cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8,
                gLbl, cboStopGb,
                stJpLbl, txtStJpCd, txtEdJpCd, jpLbl, txtCustNm, txtCustCd, btnPickCust,
                optSortCode, optSortName });

            // DataGridView
            dgv.Dock = DockStyle.Fill;
            // The grid is read-only with single full-row selection and no add or delete rows.
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Visual styles are turned off so the custom header colours take effect.
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 30;
            var hdrStyle = dgv.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor = Color.FromArgb(51, 68, 100); hdrStyle.ForeColor = Color.White;
            hdrStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
            // Headers are centred white bold text on the toolbar's dark blue.
            hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // 컬럼 구성 (No 컬럼은 숨기고 GridStyleHelper.ShowRowNumbers로 행 헤더에 줄번호 표시)
            //   5: 입수, 6~21: 단 A~H의 박스가/낱개가 쌍 (숨겨진 단은 Visible=false)
            dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                ColTxt("No",   40, DataGridViewContentAlignment.MiddleCenter),   // 0 — Visible=false
                ColTxt("품번", 110, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명", 240, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격", 100, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",  60, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",  60, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가", 80, DataGridViewContentAlignment.MiddleRight),  ColTxt("낱개가", 80, DataGridViewContentAlignment.MiddleRight),
            });

            // No 컬럼 숨김
            dgv.Columns[0].Visible = false;

            // ① 숨겨진 No 컬럼(col 0) 대신 행 헤더에 줄번호 표시
            GridStyleHelper.ShowRowNumbers(dgv);

            // StatusStrip
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // 폼에 추가 (Fill 먼저, Top 나중 → Top이 우선)
            Controls.Add(dgv);
            // Docking runs from the last control added to the first: the status strip docks to the
            // bottom, then the toolbar and the search panel to the top (toolbar above panel), and
            // the grid fills what remains.
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            // ResumeLayout(false) defers layout, and PerformLayout then runs it once with all
            // controls in place.
            PerformLayout();
        }

        /// <summary>
        /// Every grid column is a read-only text column with fixed width (minimum 30) and 4-px side
        /// padding. Programmatic sort mode means a header click does not sort by itself.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.Programmatic,
                Width = width, MinimumWidth = 30, AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) } };
            return c;
        }

        /// <summary>
        /// Each icon is a new 16×16 transparent bitmap drawn with a white pen; the Graphics and Pen
        /// are disposed here, while the bitmap goes to the caller.
        /// </summary>
        private Image DrawIcon_Search()
        {
            var b = new Bitmap(16,16); using var g = Graphics.FromImage(b);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,2F); g.DrawEllipse(p,1,1,9,9); g.DrawLine(p,9,9,14,14); return b;
        }
        /// <summary>
        /// Three stacked rectangles: paper tray, printer body and output sheet.
        /// </summary>
        private Image DrawIcon_Print()
        {
            var b = new Bitmap(16,16); using var g = Graphics.FromImage(b);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,1.5F); g.DrawRectangle(p,3,2,9,4); g.DrawRectangle(p,1,6,13,6); g.DrawRectangle(p,4,9,7,5); return b;
        }
        /// <summary>
        /// Draws a diagonal cross, the same strokes as DrawIcon_Close.
        /// </summary>
        private Image DrawIcon_Excel()
        {
            var b = new Bitmap(16,16); using var g = Graphics.FromImage(b);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,2F); g.DrawLine(p,3,3,12,12); g.DrawLine(p,12,3,3,12); return b;
        }
        /// <summary>
        /// Two diagonals from (3,3) to (12,12) and from (12,3) to (3,12) form the close cross.
        /// </summary>
        private Image DrawIcon_Close()
        {
            var b = new Bitmap(16,16); using var g = Graphics.FromImage(b);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
            using var p = new Pen(Color.White,2F); g.DrawLine(p,3,3,12,12); g.DrawLine(p,12,3,3,12); return b;
        }
        #endregion
    }
}
