/*
 * Shows a read-only grid of items with up to eight pairs of box and unit prices, filtered by
 * keyword, supplier and trading status. On Load the form applies per-employee button permissions,
 * restores saved bounds and column widths, then fills the status and price-tier combos. On Shown
 * it sets the price column headers, and from then on the _formShown flag lets Resize and combo
 * changes take effect. A search reads rows from the API client when logged in, or from a local
 * service otherwise, and maps each row into 22 grid cells whose price pairs follow the combo
 * selections. Window bounds, column widths and combo indexes are written to the current-user
 * registry on resize and on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Dapper;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;

namespace SylaFen
{
    /// <summary>
    /// Builds its whole UI in code through InitializeComponent_Impl. The grid has exactly 22
    /// columns: six item columns, then eight box/unit price pairs starting at DAN_FIRST. When the
    /// MDI parent is a frmMain, closing the form removes its menu tab there.
    /// </summary>
    [DesignerGenerated()]
    public class frmJPLIST06 : Form
    {
        private IContainer components;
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
        /// <summary>
        /// Trading-status filter. Its Text goes as-is into the query's StopGb, so the blank first
        /// item sends an empty string.
        /// </summary>
        private ComboBox cboStopGb;
        /// <summary>
        /// Its Checked state becomes SortByCode in the query. optSortName only serves as the other
        /// choice in the radio pair.
        /// </summary>
        private RadioButton optSortCode;
        private RadioButton optSortName;
        private Button btnPickCust;
        /// <summary>
        /// Each of the eight tier combos holds "(없음)" followed by A–H. Combo n drives grid columns
        /// DAN_FIRST+2(n−1) and the column after it. Only the first NUM_VISIBLE_DAN combos are
        /// visible on the panel.
        /// </summary>
        private ComboBox cboDan1;
        private ComboBox cboDan2;
        private ComboBox cboDan3;
        private ComboBox cboDan4;
        private ComboBox cboDan5;
        private ComboBox cboDan6;
        private ComboBox cboDan7;
        private ComboBox cboDan8;
        /// <summary>
        /// Rows are rebuilt on every search. Each row's Tag holds the trimmed item code.
        /// </summary>
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmJPLIST06()
        {
            InitializeComponent();
            // InitializeComponent_Impl creates every control and wires the control events. The
            // form-level handlers are attached after it, so Load and Shown find all controls in
            // place.
            this.InitializeComponent_Impl();
            this.Load += this.frmJPLIST06_Load;
            this.Shown += this.frmJPLIST06_Shown;
            this.FormClosed += this.frmJPLIST06_FormClosed;
            this.Resize += this.frmJPLIST06_Resize;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally, so the form is disposed even if disposing the
            // container throws.
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// The order of these calls matters. RestoreSettings sets bounds and column widths before
        /// the combos are filled. LoadCboDan then fires SelectedIndexChanged while _formShown is
        /// still false, so no header work runs until Shown.
        /// </summary>
        private void frmJPLIST06_Load(object sender, EventArgs e)
        {
            ApplyMenuPermission();
            RestoreSettings();
            LoadCboStopGb();
            LoadCboDan();
        }

        /// <summary>
        /// Set once, in Shown. Until then, Resize does not save and combo changes do not touch
        /// headers. This keeps the bounds applied by construction and RestoreSettings from being
        /// written straight back, and lets LoadCboDan pick its defaults silently.
        /// </summary>
        private bool _formShown;

        private void frmJPLIST06_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Headers are applied here rather than in Load because the tier combos only get their
            // defaults in LoadCboDan. This first call also hides the column pairs whose combo
            // shows (없음).
            ApplyDanColumnHeaders();
            txtSearch.Focus();
        }

        private void frmJPLIST06_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized form's bounds are not saved. The menu tab is removed in either case.
            if (this.WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("frmJPLIST06");
        }

        private void frmJPLIST06_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after Shown, so the registry holds the latest size and column
            // widths without waiting for close.
            if (!_formShown) return;
            if (this.WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // ════════════════════════════════════════════════════════════
        // F-key processing
        // ════════════════════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key runs its action only when the matching toolbar button is both
            // visible and enabled. A button hidden by ApplyMenuPermission therefore also disables
            // its key, and the key falls through to base handling. Escape always closes the form.
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; } break;
                case Keys.F9:
                    if (btnPrint.Visible && btnPrint.Enabled) { ProPrint(); return true; } break;
                case Keys.F10:
                    if (btnExcel.Visible && btnExcel.Enabled) { ProExcel(); return true; } break;
                case Keys.F12:
                    if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ProPrintSetup(); return true; } break;
                case Keys.Escape:
                    this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════════════════════════
        // Apply menu permission via SQL
        // ════════════════════════════════════════════════════════════
        private void ApplyMenuPermission()
        {
            try
            {
                // Reads one permission string for this company, employee and program. A missing
                // row or an empty string returns early and leaves every button at its default
                // visibility. A query failure is logged, and the buttons likewise stay as they
                // are.
                string useKey = "";
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    useKey = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST06" }) ?? "";
                }
                if (string.IsNullOrEmpty(useKey)) return;
                // Position 1 controls search, position 5 controls both print and print setup, and
                // position 6 controls Excel. For example, "100001" shows search and Excel and
                // hides print and print setup. "1" shows all four, because positions past the end
                // count as allowed.
                btnSearch.Visible = GetBit(useKey, 1);
                btnPrint.Visible = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmJPLIST06.ApplyMenuPermission", ex); }
        }

        /// <summary>
        /// Positions are 1-based. Any character other than '0' grants, as does an empty key or a
        /// position outside 1..Length, so a key shorter than a position defaults to allowed.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        // ════════════════════════════════════════════════════════════
        // cbostopgb
        // ════════════════════════════════════════════════════════════
        private void LoadCboStopGb()
        {
            // Cleared first so that repeated calls do not duplicate items. The query later
            // receives the selected text, not the index.
            cboStopGb.Items.Clear();
            cboStopGb.Items.Add("");        // idx 0: 전체
            cboStopGb.Items.Add("거래");    // idx 1: 거래 (기본값)
            cboStopGb.Items.Add("중단");    // idx 2: 중단
            cboStopGb.SelectedIndex = 1;    // 거래 default
        }

        // ════════════════════════════════════════════════════════════
        // 단 콤보박스 8개 로드 (A~H)
        // ════════════════════════════════════════════════════════════
        private static readonly string[] DAN_NAMES =
            { "A", "B", "C", "D", "E", "F", "G", "H" };

        /// <summary>
        /// Unit-price column names for tiers A–H, in the same order as DAN_NAMES. DAN_BOX_COLS
        /// holds the box-price names at matching positions, and ProSearch relies on that shared
        /// order to pair them.
        /// </summary>
        private static readonly string[] DAN_COLS =
        { "eagaa_020", "eagab_020", "eagac_020", "eagad_020",
            "eagae_020", "eagaf_020", "eagag_020", "eagah_020" };
        private static readonly string[] DAN_BOX_COLS =
            { "boxgaa_020", "boxgab_020", "boxgac_020", "boxgad_020",
              "boxgae_020", "boxgaf_020", "boxgag_020", "boxgah_020" };

        /// <summary>
        /// Maps a column name to the matching nullable property of the row. An unknown name yields
        /// null, which FmtN turns into an empty cell.
        /// </summary>
        private static decimal? DanVal(JpListRow r, string col) => col switch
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

        /// <summary>
        /// In every combo, index 0 is (없음) and indexes 1–8 are A–H. ProSearch subtracts one from
        /// SelectedIndex to index DAN_COLS.
        /// </summary>
        private void LoadCboDan()
        {
            var combos = GetCboDans();
            for (int i = 0; i < 8; i++)
            {
                combos[i].Items.Clear();
                combos[i].Items.Add("(없음)");
                foreach (string n in DAN_NAMES) combos[i].Items.Add(n);
            }
            // first 4 get A–D, rest (없음)
            for (int i = 0; i < 8; i++)
                combos[i].SelectedIndex = i < 4 ? (i % 8 + 1) : 0;
        }

        private ComboBox[] GetCboDans() =>
            new[] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };

        /// <summary>
        /// Shared by all eight tier combos; it redoes the headers for all of them, not just the
        /// sender.
        /// </summary>
        private void cboDan_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formShown) return;
            ApplyDanColumnHeaders();
        }

        /// <summary>
        /// Combo i owns grid columns DAN_FIRST+2i (box) and DAN_FIRST+2i+1 (unit). With DAN_FIRST
        /// at 6, combo 2 owns columns 10 and 11. A combo reading blank or (없음) hides both columns.
        /// Otherwise both headers get the tier letter appended, for example 박스가B and 낱개가B.
        /// </summary>
        private void ApplyDanColumnHeaders()
        {
            var combos = GetCboDans();
            for (int i = 0; i < 8; i++)
            {
                // Uses the displayed Text, so the headers follow the letter shown rather than the
                // index.
                string danNm = combos[i].Text;
                int boxCol = DAN_FIRST + i * 2;
                int eaCol = DAN_FIRST + i * 2 + 1;

                if (string.IsNullOrEmpty(danNm) || danNm == "(없음)")
                {
                    dgv.Columns[boxCol].Visible = false;
                    dgv.Columns[eaCol].Visible = false;
                }
                else
                {
                    dgv.Columns[boxCol].HeaderText = "박스가" + danNm;
                    dgv.Columns[eaCol].HeaderText = "낱개가" + danNm;
                    // Price policy: ProductPriceRule.HideBoxPrice → box columns hidden
                    dgv.Columns[boxCol].Visible = !ProductPriceRule.HideBoxPrice;
                    dgv.Columns[eaCol].Visible = true;
                }
            }
        }

        // ════════════════════════════════════════════════════════════
        // 조회 (F6)
        // ════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // The grid is cleared first, so an empty result or an exception leaves it empty.
            // Errors are logged and reported in a message box.
            try
            {
                dgv.Rows.Clear();

                // build selected dan column names
                string[] selDanCols = new string[8];
                var combos = GetCboDans();
                for (int i = 0; i < 8; i++)
                {
                    // Index 0, (없음), gives -1 and an empty column name. Index 3, C, gives 2 and
                    // eagac_020.
                    int idx = combos[i].SelectedIndex - 1; // 0-based into DAN_COLS
                    if (idx < 0 || idx >= 8) { selDanCols[i] = ""; continue; }
                    selDanCols[i] = DAN_COLS[idx];
                }

                // The tier selections are not part of the query; they only choose which row
                // properties fill the price cells. The hidden item-code range boxes still feed
                // StCd and EdCd with whatever text they hold.
                var query = new GaItemQuery
                {
                    Kw = txtSearch.Text.Trim(),
                    CustCd = txtCustCd.Text.Trim(),
                    StCd = txtStJpCd.Text.Trim(),
                    EdCd = txtEdJpCd.Text.Trim(),
                    StopGb = cboStopGb.Text.Trim(),
                    SortByCode = optSortCode.Checked,
                };

                // API-first: fallback to local service
                List<SylaFen.Core.Models.JpListRow> rows;
                // The API call is awaited synchronously with GetAwaiter().GetResult(), so
                // ProSearch continues only after the rows arrive, and exceptions reach the catch
                // below unwrapped. When not logged in, a new GaInquiryService over a new
                // GaRepository is built for each search.
                if (QuatafenApiClient.Instance.IsLoggedIn)
                    rows = QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult();
                else
                    rows = new SylaFen.Core.Services.GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList();

                // An empty result shows a message and a status text, and the grid stays cleared.
                if (rows.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // Layout is suspended while rows are added. The finally restores layout and the
                // cursor even if adding a row throws.
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    int no = 0;
                    foreach (var r in rows)
                    {
                        no++;
                        // The 22 slots match the 22 grid columns: 0 is the running number, 1–5 are
                        // the item fields, and 6–21 are the eight price pairs.
                        var vals = new object[22];
                        vals[0] = no;
                        vals[1] = (r.jpcd_020 ?? "").Trim();
                        vals[2] = (r.jpnm_020 ?? "").Trim();
                        vals[3] = (r.unit_020 ?? "").Trim();
                        vals[4] = (r.danwi_020 ?? "").Trim();
                        vals[5] = FmtN(r.cnt_020, 0);

                        for (int di = 0; di < 8; di++)
                        {
                            int boxIdx = DAN_FIRST + di * 2;
                            int eaIdx = DAN_FIRST + di * 2 + 1;
                            // Only tiers with a chosen column are filled. Unchosen pairs get empty
                            // strings, and their columns are hidden by ApplyDanColumnHeaders.
                            if (!string.IsNullOrEmpty(selDanCols[di]))
                            {
                                // Finds the tier position of the unit column, so the box price
                                // comes from DAN_BOX_COLS at the same position. For eagab_020 that
                                // is position 1, giving boxgab_020.
                                int origIdx = Array.IndexOf(DAN_COLS, selDanCols[di]);
                                vals[boxIdx] = origIdx >= 0 ? FmtN(DanVal(r, DAN_BOX_COLS[origIdx]), 0) : "";
                                vals[eaIdx] = FmtN(DanVal(r, selDanCols[di]), 0);
                            }
                            else { vals[boxIdx] = ""; vals[eaIdx] = ""; }
                        }

                        // Rows.Add returns the new row's index, which is then used to colour the
                        // row and set its Tag.
                        int ri = dgv.Rows.Add(vals);
                        // 중단 적용품목 → 빨간색
                        if ((r.stop_020 ?? "").Trim() == "중단")
                            dgv.Rows[ri].DefaultCellStyle.ForeColor = Color.Red;
                        dgv.Rows[ri].Tag = (r.jpcd_020 ?? "").Trim();
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    this.Cursor = Cursors.Default;
                }

                // The count is shown with thousands separators, so 1234 rows appears as 1,234건.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST06.ProSearch", ex);
                MessageBox.Show($"조회 오류: {ex.Message}",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ════════════════════════════════════════════════════════════
        // Helpers
        // ════════════════════════════════════════════════════════════

        // Format number: 정수는 N0, 소수는 최대 4자리 후 끝 0 제거
        private static string FmtN(decimal? v, int dec)
        {
            // Null and zero both become empty text, so zero prices show as blank cells.
            if (v == null || v == 0) return "";
            decimal val = v.Value;
            // Whole values use N0, so 12000 becomes 12,000.
            if (val == Math.Truncate(val)) return val.ToString("N0");
            // dec is raised to at least 4 places, then trailing zeros and a bare separator are
            // trimmed. For example, 12.5 formats as 12.5000 and trims to 12.5. Values with more
            // places are rounded, so 1.23456 gives 1.2346.
            int prec = Math.Max(dec, 4);
            string s = val.ToString("N" + prec.ToString()).TrimEnd('0');
            if (s.EndsWith(".")) s = s.TrimEnd('.');
            return s;
        }

        /// <summary>
        /// Both exports work from the grid's current contents plus the one-line condition built by
        /// BuildReportCondition, so they reflect the last search.
        /// </summary>
        private void ProExcel() => GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());

        private void ProPrint() => GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition(), true, 35, 10f);

        /// <summary>조회조건을 1줄 문자열로 조립합니다 (검색어 / 구분 / 매입처).</summary>
        private string BuildReportCondition()
        {
            // Only non-blank fields are included, joined by three spaces inside brackets. A
            // keyword abc with status 거래 gives "[ 검색: abc   구분: 거래 ]". When all fields are blank
            // the result is an empty string.
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                parts.Add("검색: " + txtSearch.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
                parts.Add("구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))
                parts.Add("거래처: " + txtCustCd.Text.Trim());
            return parts.Count > 0 ? "[ " + string.Join("   ", parts) + " ]" : "";
        }

        private void ProPrintSetup()
        {
            // The dialog's result is not used, and any exception is swallowed.
            try { using var pd = new System.Windows.Forms.PrintDialog(); pd.ShowDialog(this); }
            catch { }
        }

        // ════════════════════════════════════════════════════════════
        // Toolbar events
        // ════════════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => ProPrint();
        private void btnExcel_Click(object sender, EventArgs e) => ProExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click(object sender, EventArgs e) => this.Close();

        // ════════════════════════════════════════════════════════════
        // Customer picker
        // ════════════════════════════════════════════════════════════
        private void btnPickCust_Click(object sender, EventArgs e)
        {
            // Uses the code box as the lookup keyword, falling back to the name box when the code
            // is blank.
            string kw = txtCustCd.Text;
            if (string.IsNullOrWhiteSpace(kw)) kw = txtCustNm.Text;
            OpenCustPick(kw);
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    // Enter on a blank name only refocuses the box. Otherwise a supplier lookup
                    // runs with the typed name.
                    string kw = (txtCustNm.Text ?? "").Trim();
                    if (kw.Length == 0) { txtCustNm.Focus(); return; }
                    try
                    {
                        var r = CustSearchHelper.Search(kw, "매입처", "중단", this);
                        // A null result clears the code but keeps the typed name, selected for
                        // re-entry.
                        if (r == null)
                        {
                            // canceled → clear code and re-enter
                            txtCustCd.Text = "";
                            txtCustNm.Focus();
                            txtCustNm.SelectAll();
                            return;
                        }
                        // A found supplier fills both boxes. The search runs only when the
                        // supplier has a code; without one, a notice is shown and nothing is
                        // searched.
                        txtCustCd.Text = r.CustCd;
                        txtCustNm.Text = r.Sangho;
                        // No cust-code : unregistered customer — no search (re-enter)
                        if (string.IsNullOrWhiteSpace(r.CustCd))
                            MessageBox.Show("등록된 고객이 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            ProSearch();
                    }
                    catch (Exception ex) { ErrorLogger.Log($"{this.Name}.txtCustNm_KeyDown", ex); }
                    break;
                case Keys.F3:
                    // F3: move focus to search box
                    e.SuppressKeyPress = true;
                    if (txtSearch != null) txtSearch.Focus();
                    break;
            }
        }

        /// <summary>
        /// An empty keyword clears both supplier boxes. A null lookup result leaves them unchanged,
        /// whereas the Enter path clears the code, and no search follows a pick here.
        /// </summary>
        private void OpenCustPick(string? keyword)
        {
            try
            {
                string kw = (keyword ?? "").Trim();
                if (kw.Length == 0) { txtCustCd.Text = ""; txtCustNm.Text = ""; txtCustNm.Focus(); return; }
                var r = CustSearchHelper.Search(kw, "매입처", "중단", this);
                if (r == null) return;
                txtCustCd.Text = r.CustCd;
                txtCustNm.Text = r.Sangho;
            }
            catch (Exception ex) { ErrorLogger.Log($"{this.Name}.OpenCustPick", ex); }
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Runs the search directly. The key press is then suppressed so Enter is not passed on
            // to the TextBox.
            if (e.KeyCode == Keys.Enter)
            {
                ProSearch();
                e.SuppressKeyPress = true;
            }
        }

        // ════════════════════════════════════════════════════════════
        // 세팅 레지스트리 저장/복원
        // ════════════════════════════════════════════════════════════
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST06";
        /// <summary>
        /// Number of tier combos shown on the panel. It also sizes the 단가 label: 4 × (80 + 4) = 336
        /// pixels.
        /// </summary>
        private const int NUM_VISIBLE_DAN = 4;
        /// <summary>
        /// Grid index of the first box-price column. Columns 0–5 hold the item fields, so the eight
        /// pairs occupy columns 6–21.
        /// </summary>
        private const int DAN_FIRST = 6;  // first dan-data column index

        /// <summary>
        /// CreateSubKey opens or creates the key under HKCU, and every value is stored as a DWORD.
        /// One COL_W_n is written per grid column (22 in all), plus DAN_SEL_0 to DAN_SEL_7 from the
        /// combos. Failures are only logged.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using RegistryKey? rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;

                rk.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                rk.SetValue("FORM_STATE", (int)this.WindowState, RegistryValueKind.DWord);

                for (int i = 0; i < dgv.Columns.Count; i++)
                    rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);

                var combos = GetCboDans();
                for (int r = 0; r < 8; r++)
                    rk.SetValue($"DAN_SEL_{r}", combos[r].SelectedIndex, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST06.SaveAllSettings", ex);
            }
        }

        /// <summary>
        /// Returns early when the key does not exist yet, leaving the size set in
        /// InitializeComponent_Impl.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey? rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;

                int width = RegGetInt(rk, "FORM_WIDTH", 1300);
                int height = RegGetInt(rk, "FORM_HEIGHT", 720);
                int left = RegGetInt(rk, "FORM_LEFT", 60);
                int top = RegGetInt(rk, "FORM_TOP", 60);
                // Size never drops below MinimumSize (1300×800), so a stored 1000×600 becomes
                // 1300×800.
                width = Math.Max(width, this.MinimumSize.Width);
                height = Math.Max(height, this.MinimumSize.Height);
                Rectangle screen = Screen.PrimaryScreen!.WorkingArea;
                // The location is reset to 60 when it is negative or within 200 pixels of the
                // primary working area's right or bottom edge. On a 1920-wide area, a left of 1800
                // becomes 60.
                if (left < 0 || left > screen.Width - 200) left = 60;
                if (top < 0 || top > screen.Height - 200) top = 60;
                this.SetBounds(left, top, width, height);

                // Only Maximized is restored. A stored Minimized, or any other value, becomes
                // Normal.
                int state = RegGetInt(rk, "FORM_STATE", (int)FormWindowState.Normal);
                this.WindowState = state == (int)FormWindowState.Maximized
                    ? FormWindowState.Maximized : FormWindowState.Normal;

                // Widths are applied only when COL_W_0 exists. A width of 10 or less, a missing
                // value or a non-numeric entry keeps that column's current width.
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
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST06.RestoreSettings", ex);
            }
        }

        /// <summary>
        /// Parses the value's text form, so both DWORDs and numeric strings work. Missing or
        /// unparsable values return defaultVal.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            object? val = rk.GetValue(name);
            if (val == null) return defaultVal;
            return int.TryParse(val.ToString(), out int n) ? n : defaultVal;
        }


        /// <summary>
        /// Creates every control and wires its events before any property is set, then lays out the
        /// toolstrip, search panel, grid and status bar between SuspendLayout and ResumeLayout.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // -- ToolStrip
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            // -- Search panel
            pnlSearch = new Panel();

            // -- Controls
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

            // -- Event wiring
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtSearch.KeyDown += txtSearch_KeyDown;
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            btnPickCust.Click += btnPickCust_Click;
            cboDan1.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan2.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan3.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan4.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan5.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan6.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan7.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan8.SelectedIndexChanged += cboDan_SelectedIndexChanged;

            this.SuspendLayout();
            this.Text = "상품단가4";
            this.Tag = "frmJPLIST06";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1300, 800);
            this.KeyPreview = true;
            this.ImeMode = ImeMode.Hangul;
            this.WindowState = FormWindowState.Normal;
            this.Size = new Size(1300, 800);

            // ── ToolStrip
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            // The print setup button reuses the print icon.
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[]
            {btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose});

            // ── Search panel
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 50;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding = new Padding(0, 2, 4, 2);

            Font ctlFont = new Font("굴림", 10f, FontStyle.Bold);
            Color lbBack = Color.FromArgb(214, 219, 227);
            int topL = 2;
            int topC = 24;
            int topL2 = 56;
            int topC2 = 80;

            int pad = 0;
            int wKw = 130;
            int wDan = 80;
            int gapDan = 4;
            // Panel x positions chain from the left edge. The keyword box sits at 0 with width
            // 130, the supplier block at 130 with width 260, and the tier combos at 390 with width
            // 336. The status combo then sits at 726, and the sort radios follow at 799.
            int wDanTot = NUM_VISIBLE_DAN * (wDan + gapDan);
            int lblCust = 200;
            int lblCd = 60;
            int custStart = pad + wKw;
            int wCust = lblCust + lblCd;
            int danStart = custStart + wCust;
            int xGb = danStart + wDanTot;
            int gb = 65;

            var lblSearch = new Label
            {
                Text = "품명검색",
                AutoSize = false,
                Size = new Size(wKw, 22),
                Location = new Point(pad, topL),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = ctlFont,
                BackColor = lbBack,
                BorderStyle = BorderStyle.FixedSingle,
            };
            txtSearch.Location = new Point(pad, topC);
            txtSearch.Size = new Size(wKw, 24);
            txtSearch.MaxLength = 20;
            txtSearch.Font = ctlFont;
            txtSearch.BackColor = Color.White;

            var lblDan = new Label
            {
                Text = "단가",
                AutoSize = false,
                Size = new Size(wDanTot, 22),
                Location = new Point(danStart, topL),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = ctlFont,
                BackColor = lbBack,
                BorderStyle = BorderStyle.FixedSingle,
            };

            ComboBox[] danCbos = { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };
            for (int i = 0; i < 8; i++)
            {
                // Combos sit 84 pixels apart. Combos 5–8 land to the right of the 단가 label but are
                // hidden.
                danCbos[i].Location = new Point(danStart + i * (wDan + gapDan), topC);
                danCbos[i].Size = new Size(wDan, 24);
                danCbos[i].DropDownStyle = ComboBoxStyle.DropDownList;
                danCbos[i].Font = ctlFont;
                danCbos[i].Visible = i < NUM_VISIBLE_DAN;
            }

            var lblGb = new Label
            {
                Text = "거래구분",
                AutoSize = false,
                Size = new Size(gb, 22),
                Location = new Point(xGb, topL),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = ctlFont,
                BackColor = lbBack,
                BorderStyle = BorderStyle.FixedSingle,
            };
            cboStopGb.Location = new Point(xGb, topC);
            cboStopGb.Size = new Size(gb, 24);
            cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStopGb.Font = ctlFont;

            // row 2 — hidden
            int kwW = 320;
            var lblKw2 = new Label { Text = "", Visible = false, AutoSize = false, Size = new Size(kwW, 22), Location = new Point(pad, topL2), TextAlign = ContentAlignment.MiddleCenter, Font = ctlFont, BackColor = lbBack, BorderStyle = BorderStyle.FixedSingle };
            txtStJpCd.Location = new Point(pad, topC2);
            txtStJpCd.Size = new Size(120, 22);
            txtStJpCd.Visible = false;
            txtEdJpCd.Location = new Point(pad + 130, topC2);
            txtEdJpCd.Size = new Size(120, 22);
            txtEdJpCd.Visible = false;

            var lblCust2 = new Label
            {
                Text = "매입처",
                AutoSize = false,
                Size = new Size(lblCd + lblCust, 22),
                Location = new Point(custStart, topL),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = ctlFont,
                BackColor = lbBack,
                BorderStyle = BorderStyle.FixedSingle,
            };
            // The name box comes first and takes 200 pixels, and the code box takes the next 60.
            // Both sit under the 매입처 label, which spans 260 pixels.
            txtCustNm.Location = new Point(custStart, topC);
            txtCustNm.Size = new Size(lblCust, 24);
            txtCustNm.ReadOnly = false;
            txtCustNm.BackColor = Color.White;
            txtCustNm.Font = ctlFont;
            txtCustNm.TabStop = true;

            txtCustCd.Location = new Point(custStart + lblCust, topC);
            txtCustCd.Size = new Size(lblCd, 24);
            txtCustCd.MaxLength = 20;
            txtCustCd.Font = ctlFont;
            txtCustCd.BackColor = Color.White;

            // The pick button is zero-sized and hidden, so supplier lookup runs through Enter in
            // the name box.
            btnPickCust.Text = "…";
            btnPickCust.Location = new Point(custStart + lblCust + lblCd, topC);
            btnPickCust.Size = new Size(0, 0);
            btnPickCust.Visible = false;
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat;
            btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
            btnPickCust.ForeColor = Color.White;

            // ── inline sort radio buttons on topC (right of 거래구분 combo)
            int sortX = xGb + gb + 8;
            optSortCode.Text = "코드";
            optSortCode.Location = new Point(sortX, topC + 2);
            optSortCode.Size = new Size(56, 20);
            optSortCode.Font = new Font("굴림", 9f, FontStyle.Bold);
            // Code order is the default sort.
            optSortCode.Checked = true;

            optSortName.Text = "상품명";
            optSortName.Location = new Point(sortX + 56, topC + 2);
            optSortName.Size = new Size(70, 20);
            optSortName.Font = new Font("굴림", 9f, FontStyle.Bold);

            pnlSearch.Controls.Add(lblSearch);   // row1 검색
            pnlSearch.Controls.Add(txtSearch);

            pnlSearch.Controls.Add(lblDan);
            pnlSearch.Controls.Add(cboDan1);
            pnlSearch.Controls.Add(cboDan2);
            pnlSearch.Controls.Add(cboDan3);
            pnlSearch.Controls.Add(cboDan4);
            pnlSearch.Controls.Add(cboDan5);
            pnlSearch.Controls.Add(cboDan6);
            pnlSearch.Controls.Add(cboDan7);
            pnlSearch.Controls.Add(cboDan8);
            pnlSearch.Controls.Add(lblGb);
            pnlSearch.Controls.Add(cboStopGb);
            pnlSearch.Controls.Add(lblKw2);
            pnlSearch.Controls.Add(txtStJpCd);
            pnlSearch.Controls.Add(txtEdJpCd);
            pnlSearch.Controls.Add(lblCust2);
            pnlSearch.Controls.Add(txtCustNm);
            pnlSearch.Controls.Add(txtCustCd);
            pnlSearch.Controls.Add(btnPickCust);
            pnlSearch.Controls.Add(optSortCode);
            pnlSearch.Controls.Add(optSortName);

            // ── DataGridView (read-only)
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

            var hs = dgv.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = new Font("굴림", 10f, FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // Column order must match the vals array built in ProSearch and the DAN_FIRST
            // arithmetic. Headers 6–21 are rewritten by ApplyDanColumnHeaders once the form is
            // shown.
            dgv.Columns.AddRange(new DataGridViewTextBoxColumn[]
            {
                ColTxt("No",     40,   DataGridViewContentAlignment.MiddleCenter), // 0
                ColTxt("품번",  110,  DataGridViewContentAlignment.MiddleLeft),   // 1
                ColTxt("품명",  240,  DataGridViewContentAlignment.MiddleLeft),   // 2
                ColTxt("규격",  100,  DataGridViewContentAlignment.MiddleLeft),   // 3
                ColTxt("단위",   60,  DataGridViewContentAlignment.MiddleCenter), // 4
                ColTxt("입수",   60,  DataGridViewContentAlignment.MiddleRight),  // 5
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 6
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 7
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 8
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 9
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 10
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 11
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 12
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 13
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 14
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 15
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 16
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 17
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 18
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 19
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),  // 20
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),  // 21
            });
            // hide No column
            dgv.Columns[0].Visible = false;
            GridStyleHelper.ShowRowNumbers(dgv);

            // ── Status strip
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // WinForms lays out docked controls starting from the last one added. The status strip
            // and toolstrip take the edges first, the search panel docks below the toolstrip, and
            // the grid, added first, fills the remaining space.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Programmatic sort mode stops header clicks from sorting the grid. AutoSizeMode None
        /// keeps the set width, which RestoreSettings may later overwrite.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(string header, int width,
            DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = header };
            c.ReadOnly = true;
            c.SortMode = DataGridViewColumnSortMode.Programmatic;
            c.Width = width;
            c.MinimumWidth = 30;
            c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;  // no Fill
            c.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding = new Padding(4, 0, 4, 0),
            };
            return c;
        }

        // ── SEARCH: magnifying glass ──
        private System.Drawing.Image DrawIcon_Search()
        {
            // A 16×16 bitmap cleared to transparent and drawn with a white pen for the dark
            // toolstrip. The caller receives the bitmap; it is not disposed here.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 2f))
                {
                    g.DrawEllipse(pen, 1, 1, 9, 9);
                    // handle from (9,9) to (14,14)
                    g.DrawLine(pen, 9, 9, 14, 14);
                }
            }
            return bmp;
        }

        // ── PRINT: printer outline — lid, body, paper tray ──
        private System.Drawing.Image DrawIcon_Print()
        {
            // The three rectangles overlap, so the tray (y 9–14) crosses the lower half of the
            // body.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 1.5f))
                {
                    // Top of printer housing (lid)
                    g.DrawRectangle(pen, 3, 2, 9, 4);
                    // Lower print body (slightly wider)
                    g.DrawRectangle(pen, 1, 6, 13, 6);
                    // Paper exit tray (narrow, at bottom)
                    g.DrawRectangle(pen, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        // ── EXCEL: X mark ──
        private System.Drawing.Image DrawIcon_Excel()
        {
            // The two diagonals, (3,3)–(12,12) and (12,3)–(3,12), form an X.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 2f))
                {
                    g.DrawLine(pen, 3, 3, 12, 12);
                    g.DrawLine(pen, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        // ── CLOSE: X mark ──
        private System.Drawing.Image DrawIcon_Close()
        {
            // Drawn with the same two diagonals as DrawIcon_Excel.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 2f))
                {
                    g.DrawLine(pen, 3, 3, 12, 12);
                    g.DrawLine(pen, 12, 3, 3, 12);
                }
            }
            return bmp;
        }
    }
}
