/*
 * Shows a read-only grid of products with up to eight selectable price tiers, each shown as a
 * box-price and unit-price column pair. On Load it sets button visibility from a per-user
 * permission string, restores window bounds and column widths from the current user's registry,
 * and fills the stop-status combo and the eight tier combos. On Shown it sets the tier column
 * headers. ProSearch builds a query from the search panel, gets rows from the logged-in API client
 * or else a local repository-backed service, and writes one grid row per product, mapping each
 * combo slot to the matching price fields. Print and Excel pass the grid and a condition string to
 * GridReportHelper, and window settings are written back to the registry on resize and close.
 */
using Dapper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;
using SylaFen.Core.Data;
using SylaFen.Core.Services;
using RepositoryJpListType = SylaFen.Core.Models.JpListRow;

namespace SylaFen
{
    /// <summary>상품단가8 (프로그램ID: frmJPLIST10)</summary>
    public class frmJPLIST10 : Form
    {
        /// <summary>
        /// Set only in the Shown handler. Until then Resize does not save settings and combo
        /// changes do not rewrite column headers, so the SetBounds call in RestoreSettings and the
        /// SelectedIndex assignments in LoadCboDan during Load trigger neither.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER that holds this form's window bounds, window
        /// state, column widths and tier selections.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST10";
        private int _sortCol = -1;
        private bool _sortAsc = true;

        private System.ComponentModel.IContainer? components = null;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtSearch;
        private TextBox txtStJpCd;
        private TextBox txtEdJpCd;
        private TextBox txtCustCd;
        private TextBox txtCustNm;
        private ComboBox cboStopGb;
        private RadioButton optSortCode;
        private RadioButton optSortName;
        private Button btnPickCust;
        private ComboBox cboDan1;
        private ComboBox cboDan2;
        private ComboBox cboDan3;
        private ComboBox cboDan4;
        private ComboBox cboDan5;
        private ComboBox cboDan6;
        private ComboBox cboDan7;
        private ComboBox cboDan8;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // ④⑤ 단가 선택 가능 8종 (A~H)
        private static readonly string[] DAN_NAMES = { "A", "B", "C", "D", "E", "F", "G", "H" };
        /// <summary>
        /// Unit-price field names, index-aligned with DAN_NAMES and DAN_BOX_COLS, so index i is
        /// tier letter DAN_NAMES[i]. ProSearch turns a combo's SelectedIndex minus one into an
        /// index here, then uses Array.IndexOf on this array to find the matching box-price name,
        /// so all three arrays must keep the same order and length.
        /// </summary>
        private static readonly string[] DAN_COLS = { "eagaa_020", "eagab_020", "eagac_020", "eagad_020",
                                                       "eagae_020", "eagaf_020", "eagag_020", "eagah_020" };
        /// <summary>
        /// Box-price field names for the same tiers in the same order as DAN_COLS; for example,
        /// index 2 pairs eagac_020 with boxgac_020.
        /// </summary>
        private static readonly string[] DAN_BOX_COLS = { "boxgaa_020", "boxgab_020", "boxgac_020", "boxgad_020",
                                                           "boxgae_020", "boxgaf_020", "boxgag_020", "boxgah_020" };
        /// <summary>
        /// Number of tier combos and of box/unit column pairs. With DAN_FIRST at 6 the grid needs 6
        /// + 2 * 8 = 22 columns, which matches the 22 columns built in InitializeComponent_Impl and
        /// the 22-cell row array in ProSearch. Changing this value means changing both of those and
        /// GetCboDans, which returns eight combos.
        /// </summary>
        private const int NUM_VISIBLE_DAN = 8;
        /// <summary>
        /// Grid index of the first tier column, after No, code, name, spec, unit and pack count at
        /// indexes 0 to 5.
        /// </summary>
        private const int DAN_FIRST = 6; // 그리드 컬럼 시작 인덱스

        // ==========================================================
        // 폼 초기화
        // ==========================================================
        public frmJPLIST10()
        {
            // InitializeComponent has no body; all controls, layout and event wiring come from
            // InitializeComponent_Impl, which must run before any handler touches the control
            // fields.
            InitializeComponent();
            InitializeComponent_Impl();
            // Lifecycle handlers are attached after the controls exist. Load runs before Shown,
            // and the _formShown flag depends on that order.
            this.Load += frmJPLIST10_Load;
            this.Shown += frmJPLIST10_Shown;
            this.FormClosed += frmJPLIST10_FormClosed;
            this.Resize += frmJPLIST10_Resize;
        }

        /// <summary>
        /// Order matters. Permissions come first, so a hidden button also blocks its hotkey.
        /// RestoreSettings then applies the saved size and column widths. The combos come last, and
        /// their default selections are set while _formShown is still false, so no header update
        /// runs yet.
        /// </summary>
        private void frmJPLIST10_Load(object? sender, EventArgs e)
        {
            ApplyMenuPermission();
            RestoreSettings();
            LoadCboStopGb();
            LoadCboDan();
        }

        private void frmJPLIST10_Shown(object? sender, EventArgs e)
        {
            // Setting the flag before ApplyDanColumnHeaders lets later combo changes refresh the
            // headers. The first refresh runs here, once all eight combos hold their defaults.
            _formShown = true;
            ApplyDanColumnHeaders();
            txtSearch.Focus();
        }

        private void frmJPLIST10_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized form reports off-screen bounds, so settings are saved only for normal or
            // maximized windows. After that, if the form is hosted in frmMain, the menu tab
            // registered under this program id is removed.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("frmJPLIST10");
        }

        /// <summary>
        /// Saves on every resize after the form is shown, so the registry tracks the latest size
        /// and column widths. Resizes during Load are skipped: a save triggered by SetBounds in
        /// RestoreSettings would run before the saved column widths are applied and would overwrite
        /// them. Resizes to minimized are also skipped.
        /// </summary>
        private void frmJPLIST10_Resize(object? sender, EventArgs e)
        {
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        /// <summary>
        /// Function keys run the same action as their toolbar buttons, but only while that button
        /// is visible and enabled, so a permission that hides a button also disables its key.
        /// Returning true stops the key from reaching the focused control. Escape always closes the
        /// form. Other keys, and keys whose button is hidden or disabled, go to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; } break;
                case Keys.F9: if (btnPrint.Visible && btnPrint.Enabled) { ProPrint(); return true; } break;
                case Keys.F10: if (btnExcel.Visible && btnExcel.Enabled) { ProExcel(); return true; } break;
                case Keys.F12: if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ProPrintSetup(); return true; } break;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ==========================================================
        // 권한 + 콤보 초기화
        // ==========================================================
        private void ApplyMenuPermission()
        {
            try
            {
                // Reads one permission string for the current business code, permission employee
                // code and this program id. No row, a null or an empty string returns before any
                // button changes, which leaves every button visible.
                string? useKey = null;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                    useKey = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST10" });
                if (string.IsNullOrEmpty(useKey)) return;
                // Positions are 1-based: position 1 controls search, 5 controls both print and
                // print setup, and 6 controls Excel. For example, "100001" shows search and Excel
                // and hides print and print setup.
                btnSearch.Visible = GetBit(useKey, 1);
                btnPrint.Visible = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST10.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// Returns whether character idx (1-based) of the key is anything other than "0". An empty
        /// key, or a position past its end, counts as allowed, so the key "10" gives true for
        /// position 5.
        /// </summary>
        private static bool GetBit(string? useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        private void LoadCboStopGb()
        {
            // The first item is an empty string and the default is index 1, the second item.
            // ProSearch and BuildReportCondition both use the combo's text, so choosing the empty
            // item sends an empty StopGb and adds no status part to the report condition.
            cboStopGb.Items.Clear();
            cboStopGb.Items.Add("");
            cboStopGb.Items.Add("거래");
            cboStopGb.Items.Add("중단");
            cboStopGb.SelectedIndex = 1;
        }

        /// <summary>④⑤ 단가 콤보 8개 로드 — 인덱스 0=(없음), 1~8=A~H</summary>
        private void LoadCboDan()
        {
            // With all eight slots, k < 8 always holds and slot k gets index k + 1, so the
            // defaults run from A to H in order. Each assignment raises SelectedIndexChanged,
            // which does nothing until the form is shown.
            ComboBox[] dans = GetCboDans();
            for (int k = 0; k < NUM_VISIBLE_DAN; k++)
            {
                // Items are cleared first, so calling this again does not duplicate entries.
                dans[k].Items.Clear();
                // "(없음)" sits at index 0 and the letters follow, so SelectedIndex n (1 to 8) is
                // DAN_NAMES[n - 1]; ProSearch relies on this one-place offset.
                dans[k].Items.Add("(없음)"); // 인덱스 0
                foreach (string dn in DAN_NAMES)
                    dans[k].Items.Add(dn); // 인덱스 1~8
            }
            // 기본: 콤보1=A, 2=B, 3=C, 4=D, 5=E, 6=F, 7=G, 8=H
            for (int k = 0; k < NUM_VISIBLE_DAN; k++)
                dans[k].SelectedIndex = (k < 8) ? k % 8 + 1 : 0;
        }

        /// <summary>
        /// Returns a new array of the eight combos in screen order on each call. Slot k is the
        /// combo whose columns are DAN_FIRST + 2k and DAN_FIRST + 2k + 1.
        /// </summary>
        private ComboBox[] GetCboDans() =>
            new[] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };

        /// <summary>단가 콤보 변경 시 컬럼 헤더 갱신 (④)</summary>
        private void cboDan_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // Ignored during Load, when LoadCboDan sets all eight selections; the Shown handler
            // then applies every header at once.
            if (!_formShown) return;
            ApplyDanColumnHeaders();
        }

        /// <summary>선택된 콤보에 따라 DataGrid 박스가/낱개N 컬럼 헤더를 동적 변경하고, 미선택은 숨김.</summary>
        private void ApplyDanColumnHeaders()
        {
            // Slot k owns the box column DAN_FIRST + 2k and the unit column right after it, so
            // slot 0 uses columns 6 and 7 and slot 7 uses 20 and 21. For example, choosing C in
            // the third combo renames columns 10 and 11 to 박스가C and 낱개가C.
            ComboBox[] dans = GetCboDans();
            for (int k = 0; k < NUM_VISIBLE_DAN; k++)
            {
                string danCd = dans[k].Text;
                int boxIdx = DAN_FIRST + k * 2;
                int ieaIdx = DAN_FIRST + k * 2 + 1;

                // Both columns of a slot set to (없음), or with no selection, are hidden with their
                // old headers kept; ProSearch writes empty cells for such a slot.
                if (string.IsNullOrEmpty(danCd) || danCd == "(없음)")
                {
                    dgv.Columns[boxIdx].Visible = false;
                    dgv.Columns[ieaIdx].Visible = false;
                }
                else
                {
                    dgv.Columns[boxIdx].HeaderText = "박스가" + danCd;
                    dgv.Columns[ieaIdx].HeaderText = "낱개가" + danCd;
                    // A chosen tier always shows its unit column, while its box column also
                    // depends on ProductPriceRule.HideBoxPrice, so a tier can show only its unit
                    // price.
                    dgv.Columns[boxIdx].Visible = !ProductPriceRule.HideBoxPrice;
                    dgv.Columns[ieaIdx].Visible = true;
                }
            }
        }

        // ==========================================================
        // 조회
        // ==========================================================
        private void ProSearch()
        {
            // Maps a field name from DAN_COLS or DAN_BOX_COLS to the matching nullable decimal on
            // the row. Any other name, including an empty string, gives null, which FmtN shows as
            // a blank cell.
            System.Nullable<decimal> DanVal(RepositoryJpListType q, string col)
            {
                return col switch
                {
                    "eagaa_020" => q.eagaa_020,
                    "eagab_020" => q.eagab_020,
                    "eagac_020" => q.eagac_020,
                    "eagad_020" => q.eagad_020,
                    "eagae_020" => q.eagae_020,
                    "eagaf_020" => q.eagaf_020,
                    "eagag_020" => q.eagag_020,
                    "eagah_020" => q.eagah_020,
                    "boxgaa_020" => q.boxgaa_020,
                    "boxgab_020" => q.boxgab_020,
                    "boxgac_020" => q.boxgac_020,
                    "boxgad_020" => q.boxgad_020,
                    "boxgae_020" => q.boxgae_020,
                    "boxgaf_020" => q.boxgaf_020,
                    "boxgag_020" => q.boxgag_020,
                    "boxgah_020" => q.boxgah_020,
                    _ => null
                };
            }

            try
            {
                // The grid is cleared before the query, so an empty result leaves it empty instead
                // of showing the previous results.
                dgv.Rows.Clear();

                // 화면 8슬롯 → DAN_COLS 매핑 (0=(없음), 1~8=A~H)
                string[] danByScreen = new string[NUM_VISIBLE_DAN];
                ComboBox[] dans = GetCboDans();
                for (int k = 0; k < NUM_VISIBLE_DAN; k++)
                {
                    // SelectedIndex minus one turns the combo position into a DAN_COLS index. (없음)
                    // at 0 becomes -1 and maps to an empty string. Index 3 (C) becomes 2, which is
                    // eagac_020. A combo with no selection has SelectedIndex -1, giving -2, which
                    // also maps to empty.
                    int sel = dans[k].SelectedIndex - 1; // 0=A, 7=H
                    danByScreen[k] = (sel >= 0 && sel < 8) ? DAN_COLS[sel] : "";
                }

                // Inputs are trimmed before the query. txtStJpCd and txtEdJpCd are hidden and
                // nothing in this form sets their text, so StCd and EdCd carry their initial text.
                // SortByCode follows the code radio button; checking the name button clears it.
                GaItemQuery query = new GaItemQuery
                {
                    Kw = txtSearch.Text.Trim(),
                    CustCd = txtCustCd.Text.Trim(),
                    StCd = txtStJpCd.Text.Trim(),
                    EdCd = txtEdJpCd.Text.Trim(),
                    StopGb = cboStopGb.Text.Trim(),
                    SortByCode = optSortCode.Checked
                };
                    // When the API client reports a logged-in session, the list comes from its
                    // async call, waited on synchronously, which blocks the UI thread until it
                    // completes. Otherwise a GaInquiryService over a GaRepository reads the list
                    // directly, and ToList materializes it so Count can be read.
                    var list = QuatafenApiClient.Instance.IsLoggedIn
                        ? QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult()
                        : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList();

                    // An empty list shows a notice and updates the status label; the grid stays
                    // empty because it was cleared above.
                    if (list.Count == 0)
                    {
                        MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        lblStatus.Text = "  조회 결과 없음";
                        return;
                    }

                    // The wait cursor and suspended layout cover only filling the grid, not the
                    // query above. The finally block restores both even if adding a row throws,
                    // and the outer catch then logs and reports the error.
                    Cursor = Cursors.WaitCursor;
                    dgv.SuspendLayout();
                    try
                    {
                        int no = 0;
                        foreach (var q in list)
                        {
                            no++;
                            // Twenty-two cells: a running number in cell 0 (a hidden column), five
                            // product cells, then a box/unit pair for each of the eight slots.
                            object[] row = new object[22];
                            row[0] = no;
                            row[1] = (q.jpcd_020 ?? "").Trim();
                            row[2] = (q.jpnm_020 ?? "").Trim();
                            row[3] = (q.unit_020 ?? "").Trim();
                            row[4] = (q.danwi_020 ?? "").Trim();
                            // The pack count goes through FmtN, so a zero or missing count shows
                            // blank rather than 0.
                            row[5] = FmtN(q.cnt_020, 0);
                            for (int k = 0; k < NUM_VISIBLE_DAN; k++)
                            {
                                int boxIdx = DAN_FIRST + k * 2;
                                int ieaIdx = DAN_FIRST + k * 2 + 1;
                                if (!string.IsNullOrEmpty(danByScreen[k]))
                                {
                                    // Finds the tier's position in DAN_COLS to pick the box-price
                                    // name at the same position; for the slot value eagaf_020 the
                                    // position is 5, giving boxgaf_020. The position is always
                                    // found, because this branch runs only for non-empty
                                    // danByScreen entries, which are taken from DAN_COLS.
                                    int boxIdx2 = Array.IndexOf(DAN_COLS, danByScreen[k]);
                                    row[boxIdx] = boxIdx2 >= 0 ? FmtN(DanVal(q, DAN_BOX_COLS[boxIdx2]), 0) : "";
                                    row[ieaIdx] = FmtN(DanVal(q, danByScreen[k]), 0);
                                }
                                else
                                {
                                    row[boxIdx] = "";
                                    row[ieaIdx] = "";
                                }
                            }
                            int rowI = dgv.Rows.Add(row);
                            if ((q.stop_020 ?? "").Trim() == "중단")
                                dgv.Rows[rowI].DefaultCellStyle.ForeColor = Color.Red;
                            // Rows whose stop field trims to 중단 are drawn in red, and each row's
                            // Tag holds the trimmed product code.
                            dgv.Rows[rowI].Tag = (q.jpcd_020 ?? "").Trim();
                        }
                    }
                    finally
                    {
                        dgv.ResumeLayout();
                        Cursor = Cursors.Default;
                    }
                // AllowUserToAddRows is off, so Rows.Count equals the number of products added.
                // Grouping separators format it, so 1234 rows shows as 1,234건.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                // A failure in the query or the row fill is logged under this method's name and
                // shown with the exception message. Rows added before the failure stay in the
                // grid.
                ErrorLogger.Log("frmJPLIST10.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The same field-name lookup as the local function in ProSearch, as an internal static
        /// helper; unknown names return null.
        /// </summary>
        internal static System.Nullable<decimal> GetDanValue(RepositoryJpListType r, string col)
        {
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
                "boxgaa_020" => r.boxgaa_020,
                "boxgab_020" => r.boxgab_020,
                "boxgac_020" => r.boxgac_020,
                "boxgad_020" => r.boxgad_020,
                "boxgae_020" => r.boxgae_020,
                "boxgaf_020" => r.boxgaf_020,
                "boxgag_020" => r.boxgag_020,
                "boxgah_020" => r.boxgah_020,
                _ => null
            };
        }

        // ---- static helpers ----
        private static string SafeStr(IDictionary<string, object> d, string key)
        {
            // A missing key or a null value gives an empty string; otherwise the result is the
            // value's text, trimmed.
            object? v = null;
            if (!d.TryGetValue(key, out v) || v == null) return "";
            return v.ToString()?.Trim() ?? "";
        }

        private static System.Nullable<decimal> SafeDec(IDictionary<string, object> d, string key)
        {
            object? v = null;
            // A missing key, null and DBNull all give null. A value that Convert.ToDecimal cannot
            // convert, such as non-numeric text, is caught and also gives null.
            if (!d.TryGetValue(key, out v) || v == null || v == DBNull.Value) return null;
            try { return Convert.ToDecimal(v); } catch { return null; }
        }

        private static string FmtN(System.Nullable<decimal> v, int dec)
        {
            // Null and zero both give an empty string, so a zero price shows as a blank cell.
            // Whole numbers use N0 with grouping, so 12500 becomes 12,500.
            if (!v.HasValue || v.Value == 0m) return "";
            decimal d = v.Value;
            if (d == Math.Truncate(d)) return d.ToString("N0");
            // Fractions get at least four decimals, because dec is raised to 4. Trailing zeros and
            // then a trailing '.' are removed: 1234.5 becomes 1,234.5000 and then 1,234.5, and
            // 0.123456 rounds to 0.1235. The trim looks for '.', which matches cultures that use a
            // period as the decimal separator.
            int decPlaces = Math.Max(dec, 4);
            string s = d.ToString("N" + decPlaces).TrimEnd('0');
            if (s.EndsWith(".")) s = s.TrimEnd('.');
            return s;
        }

        // ==========================================================
        // ⑧ Excel 출력
        // ==========================================================
        private void ProExcel()
        {
            // Exports the grid as it stands, with the form title and the condition text from
            // BuildReportCondition.
            GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition(), "");
        }

        // ==========================================================
        // ⑨ 인쇄
        // ==========================================================
        private void ProPrint()
        {
            // Prints the current grid in landscape with a 10-point data font, using the same title
            // and condition text as the Excel export.
            GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition(),
                forceLandscape: true, dataFontSize: 10f);
        }

        /// <summary>④ 조회조건 → 리포트/엑셀 전달용 문자열</summary>
        private string BuildReportCondition()
        {
            // Includes only non-empty search text, stop status and supplier code, joined by three
            // spaces inside brackets. For example, search ABC with status 거래 gives "[ 검색: ABC
            // 구분: 거래 ]". With none of them set the result is an empty string. The supplier name
            // and tier selections do not appear.
            var parts = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim())) parts.Add("검색: " + txtSearch.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim())) parts.Add("구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim())) parts.Add("거래처: " + txtCustCd.Text.Trim());
            if (parts.Count == 0) return "";
            return "[ " + string.Join("   ", parts) + " ]";
        }

        // ---- 인쇄 설정 (PrintDialog) ----
        private void ProPrintSetup()
        {
            try
            {
                // The dialog is shown modally and disposed, and this form does not use its result.
                // Any exception from showing it is discarded.
                using (PrintDialog pd = new PrintDialog())
                {
                    pd.ShowDialog(this);
                }
            }
            catch { }
        }

        // ---- Toolbar events ----
        private void btnSearch_Click(object? sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object? sender, EventArgs e) { ProPrint(); }
        private void btnExcel_Click(object? sender, EventArgs e) { ProExcel(); }
        private void btnPrintSetup_Click(object? sender, EventArgs e) { ProPrintSetup(); }
        private void btnClose_Click(object? sender, EventArgs e) { Close(); }

        private void btnPickCust_Click(object? sender, EventArgs e)
        {
            // The supplier code is the keyword when it has non-blank text; otherwise the supplier
            // name is used.
            string? kw = txtCustCd.Text;
            if (string.IsNullOrWhiteSpace(kw)) kw = txtCustNm.Text;
            OpenCustPick(kw);
        }

        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // SuppressKeyPress keeps Enter from reaching the text box as a character.
                    e.SuppressKeyPress = true;
                    string kw = (txtCustNm.Text ?? "").Trim();
                    if (kw.Length == 0) { txtCustNm.Focus(); break; }
                    try
                    {
                        // Looks up a supplier by the typed text, passing 매입처 and 중단. A null hit
                        // clears the code and reselects the name for retyping. A hit with a blank
                        // code shows a not-registered message and does not search.
                        var hit = CustSearchHelper.Search(kw, "매입처", "중단", this);
                        if (hit == null)
                        {
                            txtCustCd.Text = "";
                            txtCustNm.Focus();
                            txtCustNm.SelectAll();
                            break;
                        }
                        txtCustCd.Text = hit.CustCd;
                        txtCustNm.Text = hit.Sangho;
                        if (string.IsNullOrWhiteSpace(hit.CustCd))
                        {
                            MessageBox.Show("등록된 고객이 아닙니다.", "확인",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            break;
                        }
                        // Only a hit with a non-blank code fills both fields and runs the search
                        // straight away.
                        ProSearch();
                    }
                    catch (Exception ex) { ErrorLogger.Log($"{Name}.txtCustNm_KeyDown", ex); }
                    break;

                // F3 moves focus from the supplier name to the product search box.
                case Keys.F3:
                    e.SuppressKeyPress = true;
                    if (txtSearch != null) txtSearch.Focus();
                    break;
            }
        }

        private void OpenCustPick(string? keyword)
        {
            try
            {
                // An empty or whitespace keyword clears both supplier fields instead of searching.
                // Unlike Enter in the name box, a hit here fills the fields without running a
                // search, and a null hit leaves them unchanged.
                string kw = (keyword ?? "").Trim();
                if (kw.Length == 0)
                {
                    txtCustCd.Text = "";
                    txtCustNm.Text = "";
                    txtCustNm.Focus();
                    return;
                }
                var hit = CustSearchHelper.Search(kw, "매입처", "중단", this);
                if (hit == null) return;
                txtCustCd.Text = hit.CustCd;
                txtCustNm.Text = hit.Sangho;
            }
            catch (Exception ex) { ErrorLogger.Log($"{Name}.OpenCustPick", ex); }
        }

        private void txtSearch_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter in the product search box runs the search and suppresses the keystroke.
            if (e.KeyCode == Keys.Enter)
            {
                ProSearch();
                e.SuppressKeyPress = true;
            }
        }

        // ==========================================================
        // 설정 저장 / 복원
        // ==========================================================
        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens the key under HKEY_CURRENT_USER, or creates it. Bounds and
                // the WindowState number are stored as DWORDs.
                using (RegistryKey? rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                    rk.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);
                    // Column widths go to COL_W_0, COL_W_1 and so on by grid index, including the
                    // hidden column 0, and each combo's SelectedIndex goes to DAN_SEL_0 through
                    // DAN_SEL_7.
                    for (int c = 0; c < dgv.Columns.Count; c++)
                        rk.SetValue($"COL_W_{c}", dgv.Columns[c].Width, RegistryValueKind.DWord);
                    ComboBox[] dans = GetCboDans();
                    for (int k = 0; k < NUM_VISIBLE_DAN; k++)
                        rk.SetValue($"DAN_SEL_{k}", dans[k].SelectedIndex, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST10.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey? rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    // Missing values default to 1300 by 720 at 60,60. Width and height are then
                    // raised to MinimumSize (1300 by 800), so the default height ends up 800.
                    int wd = RegGetInt(rk, "FORM_WIDTH", 1300);
                    int ht = RegGetInt(rk, "FORM_HEIGHT", 720);
                    int lf = RegGetInt(rk, "FORM_LEFT", 60);
                    int tp = RegGetInt(rk, "FORM_TOP", 60);
                    wd = Math.Max(wd, MinimumSize.Width);
                    ht = Math.Max(ht, MinimumSize.Height);
                    Rectangle wa = Screen.PrimaryScreen!.WorkingArea;
                    // A saved position that is negative, or greater than the primary working
                    // area's width or height minus 200, resets to 60. On a 1920-pixel-wide working
                    // area, a left of 1800 exceeds 1720 and becomes 60.
                    if (lf < 0 || lf > wa.Width - 200) lf = 60;
                    if (tp < 0 || tp > wa.Height - 200) tp = 60;
                    SetBounds(lf, tp, wd, ht);
                    int st = RegGetInt(rk, "FORM_STATE", 0);
                    // Only Maximized is restored; any other stored state, including Minimized,
                    // opens as Normal.
                    WindowState = (st == (int)FormWindowState.Maximized) ? FormWindowState.Maximized : FormWindowState.Normal;
                    // Column widths are applied only when COL_W_0 exists. A stored width of 10 or
                    // less, or a missing one (read as 0), keeps the width set in
                    // InitializeComponent_Impl.
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int c = 0; c < dgv.Columns.Count; c++)
                        {
                            int width = RegGetInt(rk, $"COL_W_{c}", 0);
                            if (width > 10) dgv.Columns[c].Width = width;
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST10.RestoreSettings", ex); }
        }

        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            // Converts through ToString, so both DWORD and string values parse. A missing value,
            // or text that is not an integer, returns defaultVal.
            object? v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int r) ? r : defaultVal;
        }

        // ==========================================================
        // UI 초기화
        // ==========================================================
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposes the components container when disposing and it exists; base.Dispose
                // sits in finally, so it runs even if that call throws.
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

        private void InitializeComponent_Impl()
        {
            // Every control is created before any handler is attached or any property is set,
            // since later sections refer to several of them together.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSearch = new TextBox();
            txtStJpCd = new TextBox();
            txtEdJpCd = new TextBox();
            txtCustCd = new TextBox();
            txtCustNm = new TextBox();
            cboStopGb = new ComboBox();
            optSortCode = new RadioButton();
            optSortName = new RadioButton();
            btnPickCust = new Button();
            cboDan1 = new ComboBox();
            cboDan2 = new ComboBox();
            cboDan3 = new ComboBox();
            cboDan4 = new ComboBox();
            cboDan5 = new ComboBox();
            cboDan6 = new ComboBox();
            cboDan7 = new ComboBox();
            cboDan8 = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ---- 이벤트 연결 ----
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtSearch.KeyDown += txtSearch_KeyDown;
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            btnPickCust.Click += btnPickCust_Click;
            // All eight tier combos share one handler, which refreshes every slot's headers rather
            // than just the changed one.
            cboDan1.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan2.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan3.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan4.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan5.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan6.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan7.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan8.SelectedIndexChanged += cboDan_SelectedIndexChanged;

            // Layout is suspended while properties and children are set, then resumed and
            // performed once at the end.
            SuspendLayout();

            // ---- Form ----
            Text = "상품단가8";
            Tag = "frmJPLIST10";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // This minimum also bounds the size restored in RestoreSettings.
            MinimumSize = new Size(1300, 800);
            KeyPreview = true;
            ImeMode = ImeMode.Hangul;
            WindowState = FormWindowState.Normal;
            Size = new Size(1300, 800);

            // ---- ToolStrip ----
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
            // Toolbar order is search, print, print setup, Excel and close, with separators after
            // search and after Excel; the F-key labels match ProcessCmdKey.
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ---- pnlSearch (height=50) ----
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 50;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding = new Padding(0, 2, 4, 2);
            var fLbl = new Font("굴림", 10f, FontStyle.Bold);
            Color bgLbl = Color.FromArgb(214, 219, 227);
            // Rows 1 and 2 hold the labels and inputs inside the 50-pixel panel. Rows 3 and 4, at
            // 56 and 80, lie below it and hold only hidden controls.
            int ROW1_Y = 2;
            int ROW2_Y = 24;
            int ROW3_Y = 56;
            int ROW4_Y = 80;

            // Left to right: product search at X 0 (130 wide); supplier at 130 (260 wide: name 200
            // plus code 60); eight tier combos from 390, each 80 wide with a 4-pixel gap (672 in
            // total); then the stop-status combo and sort buttons from 1062.
            int X1 = 0, W1 = 130;
            int DAN_W = 80, DAN_GAP = 4;
            int DAN_TOTAL_W = NUM_VISIBLE_DAN * (DAN_W + DAN_GAP);
            int W2 = 200, W3 = 60;
            int X2 = X1 + W1;
            int W_CUST = W2 + W3;
            int END_X = X2 + W_CUST;
            int RDO_X = END_X + DAN_TOTAL_W;
            const int W_STOP = 65;

            var lblSearch = new Label { Text = "품명검색", AutoSize = false, Size = new Size(W1, 22), Location = new Point(X1, ROW1_Y), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl, BackColor = bgLbl, BorderStyle = BorderStyle.FixedSingle };
            txtSearch.Location = new Point(X1, ROW2_Y);
            txtSearch.Size = new Size(W1, 24);
            txtSearch.MaxLength = 20;
            txtSearch.Font = fLbl;
            txtSearch.BackColor = Color.White;
            var lblDan = new Label { Text = "단가", AutoSize = false, Size = new Size(DAN_TOTAL_W, 22), Location = new Point(END_X, ROW1_Y), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl, BackColor = bgLbl, BorderStyle = BorderStyle.FixedSingle };

            ComboBox[] dans = { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };
            for (int k = 0; k < NUM_VISIBLE_DAN; k++)
            {
                int ki = k;
                ComboBox c = dans[ki];
                // Combo k sits at END_X + 84k, so the eighth combo starts at 978. Each combo is a
                // drop-down list, so its Text is one of its items, or empty with no selection.
                c.Location = new Point(END_X + ki * (DAN_W + DAN_GAP), ROW2_Y);
                c.Size = new Size(DAN_W, 24);
                c.DropDownStyle = ComboBoxStyle.DropDownList;
                c.Font = fLbl;
                c.Visible = ki < 8;
            }

            var lblStopGb = new Label { Text = "거래구분", AutoSize = false, Size = new Size(W_STOP, 22), Location = new Point(RDO_X, ROW1_Y), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl, BackColor = bgLbl, BorderStyle = BorderStyle.FixedSingle };
            cboStopGb.Location = new Point(RDO_X, ROW2_Y);
            cboStopGb.Size = new Size(W_STOP, 24);
            cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStopGb.Font = fLbl;

            int W5 = 320;
            // lblDum, txtStJpCd and txtEdJpCd are created hidden; the two code boxes still feed
            // StCd and EdCd in ProSearch.
            var lblDum = new Label { Text = "", Visible = false, AutoSize = false, Size = new Size(W5, 22), Location = new Point(X1, ROW3_Y), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl, BackColor = bgLbl, BorderStyle = BorderStyle.FixedSingle };
            txtStJpCd.Location = new Point(X1, ROW4_Y);
            txtStJpCd.Size = new Size(120, 22);
            txtStJpCd.Visible = false;
            txtEdJpCd.Location = new Point(X1 + 130, ROW4_Y);
            txtEdJpCd.Size = new Size(120, 22);
            txtEdJpCd.Visible = false;

            var lblCust = new Label { Text = "매입처", AutoSize = false, Size = new Size(W_CUST, 22), Location = new Point(X2, ROW1_Y), TextAlign = ContentAlignment.MiddleCenter, Font = fLbl, BackColor = bgLbl, BorderStyle = BorderStyle.FixedSingle };
            txtCustNm.Location = new Point(X2, ROW2_Y);
            txtCustNm.Size = new Size(W2, 24);
            txtCustNm.ReadOnly = false;
            txtCustNm.BackColor = Color.White;
            txtCustNm.Font = fLbl;
            txtCustNm.TabStop = true;
            txtCustCd.Location = new Point(X2 + W2, ROW2_Y);
            txtCustCd.Size = new Size(W3, 24);
            txtCustCd.MaxLength = 20;
            txtCustCd.Font = fLbl;
            txtCustCd.BackColor = Color.White;
            // The picker button is zero-sized and hidden, so supplier lookup on screen goes
            // through Enter in the name box.
            btnPickCust.Text = "…";
            btnPickCust.Location = new Point(X2 + W2 + W3, ROW2_Y);
            btnPickCust.Size = new Size(0, 0);
            btnPickCust.Visible = false;
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat;
            btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
            btnPickCust.ForeColor = Color.White;

            optSortCode.Text = "코드";
            optSortCode.Location = new Point(RDO_X + W_STOP + 8, ROW2_Y + 2);
            optSortCode.Size = new Size(56, 20);
            optSortCode.Font = new Font("굴림", 9f, FontStyle.Bold);
            // Code sort is the default. Both radio buttons are in pnlSearch, so checking one
            // clears the other.
            optSortCode.Checked = true;
            optSortName.Text = "상품명";
            optSortName.Location = new Point(RDO_X + W_STOP + 64, ROW2_Y + 2);
            optSortName.Size = new Size(70, 20);
            optSortName.Font = new Font("굴림", 9f, FontStyle.Bold);

            pnlSearch.Controls.AddRange(new Control[] {
                lblSearch, txtSearch,
                lblDan, cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8,
                lblStopGb, cboStopGb,
                lblDum, txtStJpCd, txtEdJpCd,
                lblCust, txtCustCd, txtCustNm, btnPickCust,
                optSortCode, optSortName
            });

            // ---- DataGridView ----
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 30;

            var header = dgv.ColumnHeadersDefaultCellStyle;
            header.BackColor = Color.FromArgb(51, 68, 100);
            header.ForeColor = Color.White;
            header.Font = new Font("굴림", 10f, FontStyle.Bold);
            header.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // Twenty-two columns in the order ProSearch fills them: six fixed columns, then eight
            // box/unit pairs from DAN_FIRST. The pair headers here are generic, and
            // ApplyDanColumnHeaders adds the tier letter.
            dgv.Columns.AddRange(new DataGridViewTextBoxColumn[] {
                ColTxt("No",       40,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("품번",    110,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("품명",    240,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("규격",    100,  DataGridViewContentAlignment.MiddleLeft),
                ColTxt("단위",     60,  DataGridViewContentAlignment.MiddleCenter),
                ColTxt("입수",     60,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("박스가",   80,  DataGridViewContentAlignment.MiddleRight),
                ColTxt("낱개가",   80,  DataGridViewContentAlignment.MiddleRight)
            });
            dgv.Columns[0].Visible = false; // 일련번호 숨김
            GridStyleHelper.ShowRowNumbers(dgv);

            // ---- StatusBar ----
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out in reverse order of adding, so the status bar takes the bottom,
            // the toolbar the top, the search panel the space below the toolbar, and the grid
            // fills the rest.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Builds a read-only, fixed-width text column with a 30-pixel minimum width and 4 pixels
        /// of side padding. With programmatic sort mode, a header click does not sort by itself;
        /// sorting happens only when code calls Sort.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = header };
            c.ReadOnly = true;
            c.SortMode = DataGridViewColumnSortMode.Programmatic;
            c.Width = width;
            c.MinimumWidth = 30;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            return c;
        }

        // ==========================================================
        // 툴바 아이콘
        // ==========================================================
        private Image DrawIcon_Search()
        {
            // Draws a white magnifier on a transparent 16 by 16 bitmap; the returned image goes to
            // the toolbar button.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var p = new Pen(Color.White, 2f))
                {
                    g.DrawEllipse(p, 1, 1, 9, 9);
                    g.DrawLine(p, 9, 9, 14, 14);
                }
            }
            return bmp;
        }

        /// <summary>
        /// A white printer outline made of three rectangles; the print setup button uses it too.
        /// </summary>
        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var p = new Pen(Color.White, 1.5f))
                {
                    g.DrawRectangle(p, 3, 2, 9, 4);
                    g.DrawRectangle(p, 1, 6, 13, 6);
                    g.DrawRectangle(p, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        /// <summary>
        /// Two crossed white lines on a transparent 16 by 16 bitmap.
        /// </summary>
        private Image DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var p = new Pen(Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        /// <summary>
        /// The same crossed-line drawing, used for the close button.
        /// </summary>
        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var p = new Pen(Color.White, 2f))
                {
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                }
            }
            return bmp;
        }
    }
}
