/*
 * Shows a product price list in a grid. The search panel collects a keyword, a customer code, a
 * trading-status filter, a sort choice and up to eight price-tier selections. ProSearch turns
 * these into a GaItemQuery, fetches rows from the logged-in API client or from a local
 * repository-backed service, and writes each row into fixed grid columns. Each tier slot owns a
 * pair of grid columns (box price, then unit price) starting at column 6, and
 * ApplyDanColumnHeaders renames or hides those pairs to match the tier combo boxes. Load applies
 * per-user button permissions from MENU021, restores geometry from the current user's registry and
 * fills the combos, while _formShown keeps the combo and resize handlers idle until Shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    public class frmJPLIST04 : Form
    {
        /// <summary>
        /// Stays false through construction and Load, so the SelectedIndex changes made by
        /// LoadCboDan and the size changes made by RestoreSettings neither rebuild column headers
        /// nor write settings back to the registry; the Shown handler sets it.
        /// </summary>
        private bool _formShown = false;

        /// <summary>창 상태 레지스트리 경로</summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmJPLIST04";

        // 동적 단 영역 상수
        private const int NUM_VISIBLE_DAN = 2;   // 초기 노출 단 수
        /// <summary>
        /// Grid index of the first tier column. Slot i uses column DAN_FIRST + 2i for the box price
        /// and DAN_FIRST + 2i + 1 for the unit price, so slot 0 uses 6 and 7 and slot 7 uses 20 and
        /// 21, which matches the 22 columns built in InitializeComponent_Impl.
        /// </summary>
        private const int DAN_FIRST = 6;    // 첫 단 컬럼 인덱스

        // 단 콤보 항목 (A~H)
        private static readonly string[] DAN_NAMES = { "A", "B", "C", "D", "E", "F", "G", "H" };
        // 단가 DB 컬럼명 (eaga: 낱개가, boxga: 박스가)
        private static readonly string[] DAN_COLS = { "eagaa_020", "eagab_020", "eagac_020", "eagad_020",
                                                       "eagae_020", "eagaf_020", "eagag_020", "eagah_020" };
        /// <summary>
        /// Kept in the same tier order as DAN_COLS, so the index of a unit-price column name in
        /// DAN_COLS also picks the box-price column of the same tier.
        /// </summary>
        private static readonly string[] DAN_BOX_COLS = { "boxgaa_020", "boxgab_020", "boxgac_020", "boxgad_020",
                                                           "boxgae_020", "boxgaf_020", "boxgag_020", "boxgah_020" };

        /// <summary>
        /// -1 means no sort column; ProSearch resets it to -1 each time the grid is reloaded.
        /// </summary>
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
        // ──────────────────────────────────────────
        public frmJPLIST04()
        {
            // InitializeComponent is empty; every control is created in InitializeComponent_Impl,
            // which must run before the handlers attached below, since they all touch those
            // controls.
            InitializeComponent();
            InitializeComponent_Impl();
            Load += frmJPLIST04_Load;
            Shown += frmJPLIST04_Shown;
            FormClosed += frmJPLIST04_FormClosed;
            Resize += frmJPLIST04_Resize;
        }

        /// <summary>
        /// Disposes the container when there is one and always lets the base Form release its
        /// resources, even if the container's Dispose throws.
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

        /// <summary>
        /// Permissions and saved geometry are applied before the combo boxes are filled. The tier
        /// selections set by LoadCboDan fire SelectedIndexChanged while _formShown is still false,
        /// so the column headers are applied once, in Shown.
        /// </summary>
        private void frmJPLIST04_Load(object sender, EventArgs e)
        {
            ApplyMenuPermission();
            RestoreSettings();
            LoadCboStopGb();
            LoadCboDan();
        }

        /// <summary>
        /// Applying headers here means the grid shows the tier defaults (slots 1 and 2 on A and B,
        /// the rest none) the first time it is visible; focus then goes to the keyword box.
        /// </summary>
        private void frmJPLIST04_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            ApplyDanColumnHeaders();
            txtSearch.Focus();
        }

        /// <summary>
        /// Geometry is not saved while minimized, since those bounds would be useless for
        /// restoring. The form then asks the MDI parent, if it is a frmMain, to drop this form's
        /// menu tab.
        /// </summary>
        private void frmJPLIST04_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("frmJPLIST04");
        }

        /// <summary>
        /// Saves on every size change after Shown, so the registry holds the latest size even
        /// without a normal close; a minimized window is ignored, as on close.
        /// </summary>
        private void frmJPLIST04_Resize(object sender, EventArgs e)
        {
            if (!_formShown) return;
            if (this.WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }
        // ──────────────────────────────────────────
        // ProcessCmdKey
        // ──────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key runs its action only when its toolbar button is both visible and
            // enabled, so a button hidden by ApplyMenuPermission also loses its shortcut. When the
            // check fails, the key falls through to the base handler; Escape closes the form
            // unconditionally.
            switch (keyData)
            {
                case Keys.F6:   if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; } break;
                case Keys.F9:   if (btnPrint.Visible && btnPrint.Enabled) { ProPrint(); return true; } break;
                case Keys.F10:  if (btnExcel.Visible && btnExcel.Enabled) { ProExcel(); return true; } break;
                case Keys.F12:  if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ProPrintSetup(); return true; } break;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ──────────────────────────────────────────
        // 메뉴 버튼 권한 적용
        // ──────────────────────────────────────────
        private void ApplyMenuPermission()
        {
            // Reads the first use_key for the current business unit, permission employee and this
            // program ID. A missing row or empty key leaves every button at its default
            // visibility, and a database error is logged without changing any button.
            try
            {
                string useKey = "";
                // The connection is disposed as soon as the single value has been read.
                using (var cn = DbHelper.GetMainConnection())
                {
                    useKey = cn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmJPLIST04" });
                }

                if (string.IsNullOrEmpty(useKey)) return;

                // Each flag is a 1-based character position in use_key. For example, with "10101"
                // search shows (position 1 is '1'), print and print setup show (position 5 is
                // '1'), and Excel shows because position 6 lies past the end.
                btnSearch.Visible = GetBit(useKey, 1);
                btnPrint.Visible = GetBit(useKey, 5);
                // Print and print setup read the same position, so they are shown or hidden
                // together.
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST04.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Returns true for an empty key or a position outside 1..Length, so missing flags default
        /// to visible; within range, only the character '0' hides a button and any other character
        /// shows it.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        // ──────────────────────────────────────────
        // 콤보박스 로드
        // ──────────────────────────────────────────
        private void LoadCboStopGb()
        {
            // ProSearch sends the empty first entry's text as an empty StopGb, and
            // BuildReportCondition leaves it out of the report line. Index 1 is selected by
            // default, so a fresh form starts with the second entry's text as StopGb.
            cboStopGb.Items.Clear();
            cboStopGb.Items.Add("");     // index 0: 전체
            cboStopGb.Items.Add("거래"); // index 1: 거래
            cboStopGb.Items.Add("중단"); // index 2: 중단
            cboStopGb.SelectedIndex = 1; // 기본: 거래
        }

        /// <summary>
        /// 단 콤보 8개 로드 (A~H 와 (없음))
        /// cboDan1/2 = 기본 A/B, cboDan3~8 = (없음)
        /// </summary>
        private void LoadCboDan()
        {
            // Every slot gets the same nine items: the none entry at index 0, then A to H at
            // indexes 1 to 8. ProSearch relies on this layout when it subtracts 1 from
            // SelectedIndex to get a DAN_COLS index.
            var cboDans = GetCboDans();
            for (int i = 0; i < 8; i++)
            {
                cboDans[i].Items.Clear();
                cboDans[i].Items.Add("(없음)");
                foreach (var n in DAN_NAMES) cboDans[i].Items.Add(n);
            }
            // 기본 선택: cboDan1=A, cboDan2=B, 나머지=(없음)
            for (int i = 0; i < 8; i++)
            {
                // i=0→index1(A), i=1→index2(B), i≥2→index0((없음))
                cboDans[i].SelectedIndex = i < NUM_VISIBLE_DAN ? (i % 8) + 1 : 0;
            }
        }

        /// <summary>
        /// Returns the tier combos in slot order and builds a new array on each call. Position i
        /// decides which grid column pair the slot controls, so the order must stay cboDan1 to
        /// cboDan8.
        /// </summary>
        private ComboBox[] GetCboDans() =>
            new[] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };

        /// <summary>
        /// Ignored until Shown, so the selections made during Load do not touch the grid. After
        /// that, any slot change relabels the columns at once but does not reload the data already
        /// shown.
        /// </summary>
        private void cboDan_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formShown) return;
            ApplyDanColumnHeaders();
        }

        // ──────────────────────────────────────────
        // 단 컬럼 헤더 & 표시 갱신
        // ──────────────────────────────────────────
        private void ApplyDanColumnHeaders()
        {
            // Works from each combo's display text: an empty text or the none entry hides both
            // columns of the slot; otherwise both headers get the tier letter appended. For
            // example, slot 2 (index 2) set to D relabels and shows columns 10 and 11 with headers
            // ending in D.
            var cboDans = GetCboDans();
            for (int i = 0; i < 8; i++)
            {
                string danName = cboDans[i].Text;
                int boxColIdx = DAN_FIRST + i * 2;
                int unitColIdx = DAN_FIRST + i * 2 + 1;

                if (string.IsNullOrEmpty(danName) || danName == "(없음)")
                {
                    dgv.Columns[boxColIdx].Visible = false;
                    dgv.Columns[unitColIdx].Visible = false;
                }
                else
                {
                    dgv.Columns[boxColIdx].HeaderText = "박스가" + danName;
                    dgv.Columns[unitColIdx].HeaderText = "낱개가" + danName;
                    // The box-price column appears only when ProductPriceRule.HideBoxPrice is
                    // false, while the unit-price column of a chosen tier is shown in either case.
                    dgv.Columns[boxColIdx].Visible = !ProductPriceRule.HideBoxPrice;
                    dgv.Columns[unitColIdx].Visible = true;
                }
            }
        }

        // ──────────────────────────────────────────
        // 조회
        // ──────────────────────────────────────────
        private void ProSearch()
        {
            try
            {
                // Clearing first means an empty or failed search leaves an empty grid rather than
                // stale rows.
                dgv.Rows.Clear();
                _sortCol = -1;

                // 선택된 단 컬럼명 목록
                var cboDans = GetCboDans();
                // selDans[i] holds the unit-price DB column name for slot i, or an empty string
                // for the none entry or no selection. For example, a slot on C has SelectedIndex
                // 3, so danIdx is 2 and the slot maps to eagac_020; SelectedIndex -1 gives danIdx
                // -2 and an empty name.
                string[] selDans = new string[8];
                for (int i = 0; i < 8; i++)
                {
                    int selIdx = cboDans[i].SelectedIndex;
                    int danIdx = selIdx - 1; // 0 = (없음), 1-8 = A-H
                    if (danIdx < 0 || danIdx > 7)
                    {
                        selDans[i] = "";
                    }
                    else
                    {
                        selDans[i] = DAN_COLS[danIdx];
                    }
                }

                // All inputs are trimmed. The code-range boxes are hidden on the panel, so the
                // user cannot type into them. SortByCode is true when the code radio button is
                // checked.
                var query = new GaItemQuery
                {
                    Kw = txtSearch.Text.Trim(),
                    CustCd = txtCustCd.Text.Trim(),
                    StCd = txtStJpCd.Text.Trim(),
                    EdCd = txtEdJpCd.Text.Trim(),
                    StopGb = cboStopGb.Text.Trim(),
                    SortByCode = optSortCode.Checked
                };

                // When the API client reports a login, rows come from its async call, which is
                // waited on synchronously on the UI thread. Otherwise a GaInquiryService over a
                // GaRepository built on the WinForms connection provider supplies them, and ToList
                // gathers them into a list.
                List<JpListRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult()
                    : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList();

                // With no rows the user gets a message and the status bar says so. The method
                // returns before the wait cursor is set, and the grid has already been cleared.
                if (rows.Count == 0)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.",
                        this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // The wait cursor and suspended layout cover only the filling of the grid, not the
                // fetch above; the finally block restores both even if adding a row throws.
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    int no = 0;
                    foreach (var r in rows)
                    {
                        no++;

                        // Holds one cell per grid column, 22 in all: six fixed columns, then eight
                        // box/unit pairs. Text fields are null-guarded and trimmed, and the pack
                        // count goes through FmtN, so a zero count shows as blank.
                        object?[] cells = new object?[22];
                        cells[0] = no;
                        cells[1] = (r.jpcd_020 ?? "").Trim();
                        cells[2] = (r.jpnm_020 ?? "").Trim();
                        cells[3] = (r.unit_020 ?? "").Trim();
                        cells[4] = (r.danwi_020 ?? "").Trim();
                        cells[5] = FmtN(r.cnt_020, 0);

                        // 단 컬럼들 (박스가 + 낱개가)
                        for (int i = 0; i < 8; i++)
                        {
                            // For a chosen slot, the unit column name is found in DAN_COLS to get
                            // the matching box column, and DanVal reads both values from the row.
                            // For example, eagab_020 is at index 1, so the box cell uses
                            // boxgab_020. Null or zero values show as blank.
                            int boxIdx = DAN_FIRST + i * 2;
                            int unitIdx = DAN_FIRST + i * 2 + 1;
                            if (!string.IsNullOrEmpty(selDans[i]))
                            {
                                int danArrIdx = Array.IndexOf(DAN_COLS, selDans[i]);
                                cells[boxIdx] = danArrIdx >= 0 ? FmtN(DanVal(r, DAN_BOX_COLS[danArrIdx]), 0) : "";
                                cells[unitIdx] = FmtN(DanVal(r, selDans[i]), 0);
                            }
                            else
                            {
                                cells[boxIdx] = "";
                                cells[unitIdx] = "";
                            }
                        }

                        // Rows.Add returns the new row's index, which is used to style that row. A
                        // stop_020 equal to the third cboStopGb entry paints the row red, and Tag
                        // keeps the same trimmed product code as column 1.
                        int ri = dgv.Rows.Add(cells);
                        if ((r.stop_020 ?? "").Trim() == "중단")
                            dgv.Rows[ri].DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
                        dgv.Rows[ri].Tag = (r.jpcd_020 ?? "").Trim();
                    }

                    try
                    {
                        // Columns 0 to 5 are only widened to these minimums, never narrowed, so
                        // widths restored from the registry or dragged by the user survive a
                        // search. Errors here are swallowed so they cannot abort an otherwise
                        // complete load.
                        dgv.Columns[0].Width = Math.Max(dgv.Columns[0].Width, 45);
                        dgv.Columns[1].Width = Math.Max(dgv.Columns[1].Width, 100);
                        dgv.Columns[2].Width = Math.Max(dgv.Columns[2].Width, 200);
                        dgv.Columns[3].Width = Math.Max(dgv.Columns[3].Width, 70);
                        dgv.Columns[4].Width = Math.Max(dgv.Columns[4].Width, 50);
                        dgv.Columns[5].Width = Math.Max(dgv.Columns[5].Width, 45);
                    }
                    catch { }
                }
                finally
                {
                    dgv.ResumeLayout();
                    this.Cursor = Cursors.Default;
                }

                // Counts grid rows with thousands grouping; for example, 1234 rows shows as 1,234.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                // A failure while clearing, querying or filling is logged and shown to the user;
                // any rows added before the failure stay in the grid.
                ErrorLogger.Log("frmJPLIST04.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // 컬럼명 → 단가 값
            static decimal? DanVal(JpListRow q, string col)
            {
                // Maps a DB column name to the matching JpListRow property; a name not in the list
                // returns null, which FmtN renders as blank.
                switch (col)
                {
                    case "eagaa_020": return q.eagaa_020;
                    case "eagab_020": return q.eagab_020;
                    case "eagac_020": return q.eagac_020;
                    case "eagad_020": return q.eagad_020;
                    case "eagae_020": return q.eagae_020;
                    case "eagaf_020": return q.eagaf_020;
                    case "eagag_020": return q.eagag_020;
                    case "eagah_020": return q.eagah_020;
                    case "boxgaa_020": return q.boxgaa_020;
                    case "boxgab_020": return q.boxgab_020;
                    case "boxgac_020": return q.boxgac_020;
                    case "boxgad_020": return q.boxgad_020;
                    case "boxgae_020": return q.boxgae_020;
                    case "boxgaf_020": return q.boxgaf_020;
                    case "boxgag_020": return q.boxgag_020;
                    case "boxgah_020": return q.boxgah_020;
                    default: return null;
                }
            }
        }

        // ──────────────────────────────────────────
        // 헬퍼
        // ──────────────────────────────────────────
        private static string SafeStr(IDictionary<string, object?> d, string key)
        {
            // A missing key or a null value gives an empty string; otherwise the value's text is
            // trimmed.
            if (!d.TryGetValue(key, out object? v) || v == null) return "";
            return v.ToString()?.Trim() ?? "";
        }

        private static decimal? SafeDec(IDictionary<string, object?> d, string key)
        {
            // Missing, null and DBNull all give null, and a value Convert.ToDecimal cannot convert
            // also gives null instead of throwing.
            if (!d.TryGetValue(key, out object? v) || v == null || v == DBNull.Value) return null;
            try { return Convert.ToDecimal(v); } catch { return null; }
        }

        private static string FmtN(decimal? v, int dec)
        {
            // Null and zero both format as blank, so an unset price and a zero price look the same
            // in the grid.
            if (!v.HasValue || v == 0m) return "";
            decimal n = v.Value;
            // Whole numbers get thousands grouping and no decimals. Other values get at least four
            // decimals (dec is 0 at every call here, so four), and then trailing zeros are
            // trimmed. For example, with comma grouping and a period decimal, 1234.5 becomes
            // 1,234.5000 and then 1,234.5.
            if (n == Math.Truncate(n)) return n.ToString("N0");
            int dp = Math.Max(dec, 4);
            var s = n.ToString("N" + dp).TrimEnd('0');
            // If trimming zeros leaves a bare decimal point, it goes too. For example, 1.00001
            // formats as 1.0000, trims to "1." and ends as 1.
            return s.EndsWith(".") ? s.TrimEnd('.') : s;
        }

        private void ProExcel()
        {
            // Exports the grid as displayed, titled with the form caption and headed by the filter
            // summary from BuildReportCondition.
            GridReportHelper.ExcelExport(this, dgv, this.Text,
                BuildReportCondition(), "");
        }

        private void ProPrint()
        {
            GridReportHelper.PrintGrid(this, dgv, this.Text,
                BuildReportCondition(), false,
                45, 10f);
        }

        /// <summary>
        /// Builds the report filter line from the non-empty keyword, status text and customer code
        /// only, joined by three spaces inside square brackets. With no filters set it returns an
        /// empty string.
        /// </summary>
        private string BuildReportCondition()
        {
            var parts = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim())) parts.Add("검색: " + txtSearch.Text.Trim());
            if (!string.IsNullOrEmpty(cboStopGb.Text.Trim())) parts.Add("구분: " + cboStopGb.Text.Trim());
            if (!string.IsNullOrEmpty(txtCustCd.Text.Trim())) parts.Add("거래처: " + txtCustCd.Text.Trim());
            return parts.Count == 0 ? "" : "[ " + string.Join("   ", parts) + " ]";
        }

        private void ProPrintSetup()
        {
            try
            {
                // Shows the system print dialog modally, owned by this form, and disposes it
                // afterwards; any exception from the dialog is swallowed.
                using (var pd = new PrintDialog()) { pd.ShowDialog(this); }
            }
            catch { }
        }

        // ──────────────────────────────────────────
        // 버튼 이벤트
        // ──────────────────────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => ProPrint();
        private void btnExcel_Click(object sender, EventArgs e) => ProExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => ProPrintSetup();
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ──────────────────────────────────────────
        // ☑ 거래처 검색 (WinForm) - Enter / 버튼
        // ──────────────────────────────────────────
        private void btnPickCust_Click(object sender, EventArgs e)
        {
            // Searches by the typed customer code when there is one, otherwise by the name text.
            string kw = txtCustCd.Text;
            if (string.IsNullOrWhiteSpace(kw))
                kw = txtCustNm.Text;
            OpenCustPick(kw);
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Suppressing the key press keeps Enter from reaching the text box itself.
                    e.SuppressKeyPress = true;

                    string kw = (txtCustNm.Text ?? "").Trim();
                    // An empty name does not start a lookup; focus simply stays in the box.
                    if (kw.Length == 0)
                    {
                        txtCustNm.Focus();
                        break;
                    }

                    try
                    {
                        // The helper receives the trimmed name with fixed customer-type and stop
                        // texts. A null result means nothing was picked, so the code is cleared
                        // and the name is selected for retyping.
                        var r = CustSearchHelper.Search(
                            keyword:    kw,
                            custGb:     "매입처",
                            custStop:   "중단",
                            owner:      this
                        );
                        if (r == null)
                        {
                            txtCustCd.Text = "";
                            txtCustNm.Focus();
                            txtCustNm.SelectAll();
                            break;
                        }

                        txtCustCd.Text = r.CustCd;
                        txtCustNm.Text = r.Sangho;

                        // A result with a blank code is treated as an unregistered customer and
                        // only shows a message. A real code fills both boxes and immediately
                        // reruns the product search.
                        if (string.IsNullOrWhiteSpace(r.CustCd))
                            MessageBox.Show("등록된 고객이 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else
                            ProSearch();
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(Name + ".txtCustNm_KeyDown", ex);
                    }
                    break;

                // F2 moves focus to the keyword box and suppresses the key.
                case Keys.F2:
                    e.SuppressKeyPress = true;
                    txtSearch?.Focus();
                    break;
            }
        }

        /// <summary>
        /// Unlike the Enter path in txtCustNm_KeyDown, this never reruns the search, and a blank
        /// keyword clears both customer fields instead of searching.
        /// </summary>
        private void OpenCustPick(string? keyword)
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

                var r = CustSearchHelper.Search(
                    keyword:    kw,
                    custGb:     "매입처",
                    custStop:   "중단",
                    owner:      this
                );
                // A null result leaves the current code and name untouched.
                if (r == null) return;

                txtCustCd.Text = r.CustCd;
                txtCustNm.Text = r.Sangho;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(Name + ".OpenCustPick", ex);
            }
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the keyword box runs the search, and the key press is suppressed so it does
            // not reach the box.
            if (e.KeyCode == Keys.Enter) { ProSearch(); e.SuppressKeyPress = true; }
        }

        // ──────────────────────────────────────────
        // 레지스트리 저장/복원
        // ──────────────────────────────────────────
        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens the current-user key or creates it, so the first save also
                // creates the path that RestoreSettings reads.
                using (var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    // Position, size and the integer value of WindowState are stored as DWORDs.
                    rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                    rk.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);

                    // Widths are keyed by grid index, COL_W_0 to COL_W_21, so changing the column
                    // order or count shifts which saved width lands on which column.
                    for (int c = 0; c < dgv.Columns.Count; c++)
                        rk.SetValue($"COL_W_{c}", dgv.Columns[c].Width, RegistryValueKind.DWord);

                    // 단 선택값 저장
                    var cboDans = GetCboDans();
                    // Each tier slot's combo index is stored as DAN_SEL_0 to DAN_SEL_7.
                    for (int i = 0; i < 8; i++)
                        rk.SetValue($"DAN_SEL_{i}", cboDans[i].SelectedIndex, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST04.SaveAllSettings", ex);
            }
        }

        private void RestoreSettings()
        {
            try
            {
                // With no saved key, the form keeps the size and position set in
                // InitializeComponent_Impl.
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;

                    int w = RegGetInt(rk, "FORM_WIDTH", 1300);
                    int h = RegGetInt(rk, "FORM_HEIGHT", 720);
                    int l = RegGetInt(rk, "FORM_LEFT", 60);
                    int t = RegGetInt(rk, "FORM_TOP", 60);

                    // Saved sizes below MinimumSize (1300 by 800) are raised to it, so the 720
                    // default height itself becomes 800.
                    w = Math.Max(w, MinimumSize.Width);
                    h = Math.Max(h, MinimumSize.Height);

                    var scr = Screen.PrimaryScreen.WorkingArea;
                    // A saved left or top that is negative, or more than 200 pixels short of the
                    // primary working area's width or height, resets to 60. For example, on an
                    // area 1920 wide, a left of 1800 resets because it exceeds 1720.
                    if (l < 0 || l > scr.Width - 200) l = 60;
                    if (t < 0 || t > scr.Height - 200) t = 60;

                    // Position and size are applied before WindowState, so a form restored as
                    // maximized still keeps these normal bounds for when it is un-maximized.
                    SetBounds(l, t, w, h);

                    int state = RegGetInt(rk, "FORM_STATE", (int)FormWindowState.Normal);
                    // Only Maximized is restored; any other stored state, Minimized included,
                    // opens as Normal.
                    WindowState = state == (int)FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;

                    // Widths are restored only if at least COL_W_0 was ever saved, and auto-sizing
                    // is switched off so they stick. A stored width of 10 or less, or a missing
                    // entry read as 0, leaves that column at its built-in width.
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
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST04.RestoreSettings", ex);
            }
        }

        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            // A missing value gives the default, and so does any value whose text does not parse
            // as an integer, instead of throwing.
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int i) ? i : defaultVal;
        }

        // ──────────────────────────────────────────
        //  UI 코드 (Designer 대체)
        // ──────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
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

            // ── 이벤트 연결 ──
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtSearch.KeyDown += txtSearch_KeyDown;
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            btnPickCust.Click += btnPickCust_Click;
            // All eight tier combos share one handler, which rereads every slot, so it does not
            // matter which combo fired.
            cboDan1.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan2.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan3.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan4.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan5.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan6.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan7.SelectedIndexChanged += cboDan_SelectedIndexChanged;
            cboDan8.SelectedIndexChanged += cboDan_SelectedIndexChanged;

            SuspendLayout();

            // ── Form ──
            Text = "상품단가2";
            Tag = "frmJPLIST04";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // Equal to the default Size, so the form cannot be shrunk below its opening size;
            // RestoreSettings also clamps saved sizes to this.
            MinimumSize = new System.Drawing.Size(1300, 800);
            KeyPreview = true;
            // Text input starts in Hangul IME mode.
            ImeMode = ImeMode.Hangul;
            WindowState = FormWindowState.Normal;
            Size = new System.Drawing.Size(1300, 800);

            // ── ToolStrip ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ── 조회 조건 패널 ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 50;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding = new System.Windows.Forms.Padding(0, 2, 4, 2);

            var labelFont = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            var labelBg = Color.FromArgb(214, 219, 227);

            // Row 0 (y=2 라벨, y=24 입력) — 공통 너비 상수 (품명검색·매입처·단가·거래구분)
            int LABEL_H = 22;
            int LABEL_W = 130;  // 폭동일
            int DAN_CBO_W = 80;   // 단 ComboBox 너비
            int DAN_GAP = 4;    // 단 ComboBox 간격
            // With two visible slots, the tier area is 2 × (80 + 4) = 168 pixels wide.
            int DAN_ROW_W = NUM_VISIBLE_DAN * (DAN_CBO_W + DAN_GAP);
            int CUST_NM_W = 200;
            int CUST_CD_W = 60;

            int LABEL_X = 0;

            int X1 = LABEL_X;        // 품명검색
            int X8 = X1 + LABEL_W;   // 매입처
            // X positions chain left to right: keyword at 0, customer at 130, tier combos at 130 +
            // 200 + 60 = 390, and the status filter at 390 + 168 = 558.
            int X9 = X8 + CUST_NM_W + CUST_CD_W; // 단 위치
            int STOP_OPT_W = 65;  // 거래구분 ComboBox 폭
            int X10 = X9 + DAN_ROW_W;// 거래구분 라벨

            // Row 0
            var lblStp = new Label { Text = "품명검색", AutoSize = false,
                Size = new System.Drawing.Size(LABEL_W, LABEL_H), Location = new System.Drawing.Point(X1, 2),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = labelFont,
                BackColor = labelBg, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            txtSearch.Location = new System.Drawing.Point(X1, 24);
            txtSearch.Size = new System.Drawing.Size(LABEL_W, 24);
            txtSearch.MaxLength = 20;
            txtSearch.Font = labelFont;
            txtSearch.BackColor = System.Drawing.Color.White;

            // 단 콤보 (8개, 초기 노출 단만 표시)
            var lblDan = new Label { Text = "단가", AutoSize = false,
                Size = new System.Drawing.Size(DAN_ROW_W, LABEL_H), Location = new System.Drawing.Point(X9, 2),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = labelFont,
                BackColor = labelBg, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            var cboDans = new[] { cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8 };
            for (int i = 0; i < 8; i++)
            {
                // Slots beyond the visible count are still placed in the same row every 84 pixels,
                // but they are hidden, so the user cannot change their selection.
                cboDans[i].Location = new System.Drawing.Point(X9 + i * (DAN_CBO_W + DAN_GAP), 24);
                cboDans[i].Size = new System.Drawing.Size(DAN_CBO_W, 24);
                cboDans[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cboDans[i].Font = labelFont;
                cboDans[i].Visible = i < NUM_VISIBLE_DAN;  // 초기 노출 단만 표시
            }

            // 거래구분 (X10)
            var lblStp2 = new Label { Text = "거래구분", AutoSize = false,
                Size = new System.Drawing.Size(STOP_OPT_W, LABEL_H), Location = new System.Drawing.Point(X10, 2),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = labelFont,
                BackColor = labelBg, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            cboStopGb.Location = new System.Drawing.Point(X10, 24);
            cboStopGb.Size = new System.Drawing.Size(STOP_OPT_W, 24);
            cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStopGb.Font = labelFont;

            // 검색 범위 (숨김)
            int FULL_W = 320;
            // The range label and the two code-range boxes sit at y 56 and 80, below the 50-pixel
            // panel, and are hidden as well, so the user cannot reach them.
            var lblRng = new Label { Text = "", Visible = false, AutoSize = false,
                Size = new System.Drawing.Size(FULL_W, LABEL_H), Location = new System.Drawing.Point(X1, 56),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = labelFont,
                BackColor = labelBg, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            txtStJpCd.Location = new System.Drawing.Point(X1, 80);
            txtStJpCd.Size = new System.Drawing.Size(120, 22);
            txtStJpCd.Visible = false;

            txtEdJpCd.Location = new System.Drawing.Point(X1 + 130, 80);
            txtEdJpCd.Size = new System.Drawing.Size(120, 22);
            txtEdJpCd.Visible = false;

            // 매입처 (X8)
            var lblCust = new Label { Text = "매입처", AutoSize = false,
                Size = new System.Drawing.Size(CUST_NM_W + CUST_CD_W, LABEL_H), Location = new System.Drawing.Point(X8, 2),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = labelFont,
                BackColor = labelBg, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            txtCustNm.Location = new System.Drawing.Point(X8, 24);
            txtCustNm.Size = new System.Drawing.Size(CUST_NM_W, 24);
            txtCustNm.ReadOnly = false;
            txtCustNm.BackColor = System.Drawing.Color.White;
            txtCustNm.Font = labelFont;
            txtCustNm.TabStop = true;

            txtCustCd.Location = new System.Drawing.Point(X8 + CUST_NM_W, 24);
            txtCustCd.Size = new System.Drawing.Size(CUST_CD_W, 24);
            txtCustCd.MaxLength = 20;
            txtCustCd.Font = labelFont;
            txtCustCd.BackColor = System.Drawing.Color.White;


            // btnPickCust 숨김 (매입처명 Enter 검색으로 대체)
            btnPickCust.Text = "…";
            btnPickCust.Location = new System.Drawing.Point(X8 + CUST_NM_W + CUST_CD_W, 24);
            // Zero-sized and hidden: its Click handler stays wired, but the user cannot press it.
            btnPickCust.Size = new System.Drawing.Size(0, 0);
            btnPickCust.Visible = false;
            btnPickCust.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat;
            btnPickCust.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnPickCust.ForeColor = System.Drawing.Color.White;

            // 정렬
            optSortCode.Text = "코드";
            // The sort radios sit right of the status combo, at 558 + 65 + 8 = 631 for the code
            // option and 56 pixels further for the name option. Sharing pnlSearch makes them one
            // exclusive group.
            optSortCode.Location = new System.Drawing.Point(X10 + 65 + 8, 24 + 2);
            optSortCode.Size = new System.Drawing.Size(56, 20);
            optSortCode.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
            optSortCode.Checked = true;

            optSortName.Text = "상품명";
            optSortName.Location = new System.Drawing.Point(X10 + 65 + 8 + 56, 24 + 2);
            optSortName.Size = new System.Drawing.Size(70, 20);
            optSortName.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);

            pnlSearch.Controls.AddRange(new Control[] {
                lblStp, txtSearch,
                lblDan, cboDan1, cboDan2, cboDan3, cboDan4, cboDan5, cboDan6, cboDan7, cboDan8,
                lblStp2, cboStopGb,
                lblRng, txtStJpCd, txtEdJpCd,
                lblCust, txtCustNm, txtCustCd, btnPickCust,
                optSortCode, optSortName
            });

            // ── DataGridView ──
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 30;

            var hStyle = dgv.ColumnHeadersDefaultCellStyle;
            hStyle.BackColor = Color.FromArgb(51, 68, 100);
            hStyle.ForeColor = Color.White;
            hStyle.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // The column order is fixed: six data columns, then eight box/unit pairs. DAN_FIRST,
            // ApplyDanColumnHeaders and the 22-cell arrays in ProSearch all depend on exactly this
            // layout.
            dgv.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("No",      40,  DataGridViewContentAlignment.MiddleCenter),  // idx 0 no
                ColTxt("품번",   110,  DataGridViewContentAlignment.MiddleLeft),    // idx 1 jpcd
                ColTxt("품명",   240,  DataGridViewContentAlignment.MiddleLeft),    // idx 2 jpnm
                ColTxt("규격",   100,  DataGridViewContentAlignment.MiddleLeft),    // idx 3 unit
                ColTxt("단위",    60,  DataGridViewContentAlignment.MiddleCenter),  // idx 4 danwi
                ColTxt("입수",    60,  DataGridViewContentAlignment.MiddleRight),   // idx 5 cnt
                // 단 컬럼 1~8 (박스가 + 낱개가 쌍, idx 6~21)
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 6  (단가 A)
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 7
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 8  (단가 B)
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 9
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 10 DAN3
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 11
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 12 DAN4
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 13
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 14 DAN5
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 15
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 16 DAN6
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 17
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 18 DAN7
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 19
                ColTxt("박스가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 20 DAN8
                ColTxt("낱개가",  80,  DataGridViewContentAlignment.MiddleRight),   // idx 21
            });

            dgv.Columns[0].Visible = false; // No는 GridStyleHelper가 행번호로 표시
            GridStyleHelper.ShowRowNumbers(dgv);

            // ── Status bar ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;

            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring stretches the status label across the strip's remaining width.
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            stBar.Items.Add(lblStatus);

            // The fill-docked grid is added first and the docked bars after it. WinForms docks in
            // reverse z-order, so the status strip, toolbar and search panel claim their edges
            // before the grid fills what is left.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// With Programmatic sort mode, clicking a header does not sort on its own. MinimumWidth
        /// keeps users from dragging a column narrower than 30 pixels.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align) => new DataGridViewTextBoxColumn
        {
            HeaderText = header,
            ReadOnly = true,
            SortMode = DataGridViewColumnSortMode.Programmatic,
            Width = width,
            MinimumWidth = 30,
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new System.Windows.Forms.Padding(4, 0, 4, 0) }
        };

        /// <summary>
        /// Draws a white 16-pixel magnifier, a circle with a handle, on a transparent background so
        /// it shows on the dark toolbar.
        /// </summary>
        private System.Drawing.Image DrawIcon_Search()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawEllipse(pen, 1, 1, 9, 9);
                    g.DrawLine(pen, 9, 9, 14, 14);
                }
            }
            return bmp;
        }

        /// <summary>
        /// Draws three outlined white rectangles stacked into a printer shape; the print setup
        /// button uses the same icon.
        /// </summary>
        private System.Drawing.Image DrawIcon_Print()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 1.5f))
                {
                    g.DrawRectangle(pen, 3, 2, 9, 4);
                    g.DrawRectangle(pen, 1, 6, 13, 6);
                    g.DrawRectangle(pen, 4, 9, 7, 5);
                }
            }
            return bmp;
        }

        /// <summary>
        /// Draws a white diagonal cross, the same shape that DrawIcon_Close draws.
        /// </summary>
        private System.Drawing.Image DrawIcon_Excel()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(pen, 3, 3, 12, 12);
                    g.DrawLine(pen, 12, 3, 3, 12);
                }
            }
            return bmp;
        }

        private System.Drawing.Image DrawIcon_Close()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2f))
                {
                    g.DrawLine(pen, 3, 3, 12, 12);
                    g.DrawLine(pen, 12, 3, 3, 12);
                }
            }
            return bmp;
        }
    }
}
