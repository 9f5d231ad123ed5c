/*
 * Shows a stock adjustment report as of a chosen date: for each product it lists opening stock,
 * inward and outward movements, adjustments, current stock and stock value, and sums the value
 * into a total box. On load the form restores its saved bounds, fills the centre and top category
 * lists from the database and sets the date boxes to today. The category combos cascade through
 * their change handlers, all sharing the _loadingSort guard. ProSearch runs when the user presses
 * F6, clicks the search button or completes a product lookup. It builds a StockQuery from the
 * date, combos and product code, fetches rows from the local service or the API client, and fills
 * the grid through StockQtyColumns. Print and Excel export take the grid and the condition text
 * from BuildCond, and the window bounds are saved to the registry on resize and close.
 */
using static SylaFen.SaleReportHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// Controls are created in code by InitializeComponent_Impl. Their event handlers are attached
    /// in the property setters near the end of the class, so assigning a control to its property is
    /// what connects it.
    /// </summary>
    [DesignerGenerated]
    public class frmSTOCKTT10 : Form
    {
        public frmSTOCKTT10()
        {
            InitializeComponent();
            // The designer part only wires form events; all controls are built in the second call,
            // which must run after it.
            InitializeComponent_Impl();
        }

        /// <summary>
        /// This key sits under HKEY_CURRENT_USER and holds only the window's left, top, width and
        /// height; SaveSettings writes it and RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT10";
        /// <summary>
        /// Set once in Form_Shown and never reset. Until then Form_Resize saves nothing, so the
        /// SetBounds call in RestoreSettings during Load cannot write the bounds straight back.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Guard shared by LoadCombos and both category handlers; while it is true, the
        /// SelectedIndexChanged handlers return at once.
        /// </summary>
        private bool _loadingSort;
        /// <summary>
        /// These static fonts are shared by every instance; the bold 9pt one is for header labels
        /// and the 10pt one for text boxes and combos.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        // 재고 수량 컬럼 쌍(전재고~현재고, 9개) — 수량/박스 전환 대상
        private readonly List<StockQtyColumns.Pair> _qtyPairs = new List<StockQtyColumns.Pair>();
        /// <summary>
        /// Starts as null and is passed by reference to StockQtyColumns.EnsureMode, once at build
        /// time and again before every search, so that helper can read and change it.
        /// </summary>
        private bool? _qtyBoxMode;

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>폼 로드</summary>
        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored first, then the database lists are filled, then the date boxes
            // are set. No search runs on load, so the grid stays empty until the first search.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // The year box starts the Enter-key chain: year, month, day, centre, then product
            // name.
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // When the form closes while minimized, the bounds saved by the last resize in normal
            // state are kept.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();

            // Closing removes this screen's tab from the main window; the key must match the Tag
            // set on the form.
            if (this.MdiParent is SylaFen.frmMain frmF)
                frmF.RemoveMenuTab("FRMSTOCKTT10");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Size is saved only after the form is first shown and never while minimized, so the
            // layout pass during loading and the minimized bounds do not overwrite the stored
            // position.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Shortcut keys are handled here so they work whichever control has focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes the key so the focused control never sees it. F9 and F10
            // pass the same title and BuildCond text as the toolbar buttons, and any other key
            // goes to the base class.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9:
                    GridReportHelper.PrintGrid(this, dgv, "재고조정현황", BuildCond()); return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, "재고조정현황", BuildCond()); return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape:
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDateInputs()
        {
            // The year is written as four digits, and the month and day as two digits with a
            // leading zero. These are the same parts that ProSearch joins into an eight-character
            // date.
            var n = DateTime.Now;
            txtYY.Text = n.ToString("yyyy");
            txtMM.Text = n.ToString("MM");
            txtDD.Text = n.ToString("dd");
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ── 콤보: 물류센터 전체, 분류 1→2→3 계단 ──────────────────────
        private void LoadCombos()
        {
            // The flag stops the category change handlers from running while the lists are rebuilt
            // and their indexes reset below.
            _loadingSort = true;
            // Each list starts with a no-filter entry: "전체" for centres and a blank for the
            // categories. CodeOf turns both into an empty code.
            cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
            cboSort1.Items.Clear(); cboSort1.Items.Add("");
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            try
            {
                // Both queries share one connection, disposed at the end of the try. If the second
                // query fails, the centre items already added stay, and the error is only logged.
                using var conn = DbHelper.GetMainConnection();
                // Centres are filtered by the current business code and a fixed type value. Each
                // item is "code name" trimmed, so a blank name leaves just the code, which CodeOf
                // reads back.
                foreach (var r in conn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList())
                    cboCenterCd.Items.Add((r.Code + " " + r.Name).Trim());
                // Top categories are listed by name.
                foreach (var r in conn.Query<(string Code, string Name)>(
                    "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC").AsList())
                    cboSort1.Items.Add((r.Code + " " + r.Name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT10.LoadCombos", ex); }
            finally { _loadingSort = false; }

            // The centre list always has its "전체" entry, even when the query fails, so the guard
            // only protects against an unexpected empty list.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            // The list was just cleared, so selecting index 0 changes the selection and runs
            // cboSort1's handler with the blank entry. That handler rebuilds both lower lists to
            // their blank item and selects it, so the next two lines find index 0 already
            // selected.
            cboSort1.SelectedIndex = 0;
            cboSort2.SelectedIndex = 0;
            cboSort3.SelectedIndex = 0;
        }

        /// <summary>
        /// Combo items are stored as "code name"; the code is the text before the first space. The
        /// "전체" entry and the blank entry both mean no filter and yield an empty string.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t == "전체" || t.Length == 0) return "";
            // Only the first space counts, so "10 Dry Goods" yields "10". Text without a space is
            // returned whole, and after Trim a space cannot sit at index 0.
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-entry guard: resetting the lower levels below would otherwise fire the
            // second-level handler and query again.
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                // Choosing a new top category always clears both lower levels, so a stale middle
                // or low category can never be combined with a different top category.
                cboSort2.Items.Clear(); cboSort2.Items.Add("");
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1);
                // With the blank top entry chosen no query runs, and the middle list keeps only
                // its blank entry.
                if (s1.Length > 0)
                {
                    using var conn = DbHelper.GetMainConnection();
                    // Middle categories are filtered by business code and the chosen top code,
                    // then listed by name.
                    foreach (var r in conn.Query<(string Code, string Name)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC",
                        new { SP = AppGlobals.SaupCd, S = s1 }).AsList())
                        cboSort2.Items.Add((r.Code + " " + r.Name).Trim());
                }
                // Both indexes are set while the guard is on, so cboSort2's handler does not run
                // here. The low-level list stays blank until the user picks a middle category.
                cboSort2.SelectedIndex = 0;
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT10.cboSort1", ex); }
            finally { _loadingSort = false; }
        }

        private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                // An item whose text has no space yields its whole text as the code, and that code
                // goes into the query as is.
                string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2);
                // The low-level list needs both upper codes; with either one blank it stays at its
                // single blank entry.
                if (s1.Length > 0 && s2.Length > 0)
                {
                    using var conn = DbHelper.GetMainConnection();
                    // Low categories are keyed by business code and both upper codes, then listed
                    // by code.
                    foreach (var r in conn.Query<(string Code, string Name)>(
                        "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
                        new { S = AppGlobals.SaupCd, S1 = s1, S2 = s2 }).AsList())
                        cboSort3.Items.Add((r.Code + " " + r.Name).Trim());
                }
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT10.cboSort2", ex); }
            finally { _loadingSort = false; }
        }

        // ── 품명 엔터키 조회 ──────────────────────────────────
        private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both start the product lookup, and SuppressKeyPress keeps the key from
            // reaching the box as input. Every other key types normally.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    DoJpSearchSt();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJpSearchSt();
                    break;
            }
        }

        private void txtStJpNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the code, including the assignment in DoJpSearchSt, so
            // a code stays only when it was written after the name.
            txtStJpCd.Text = "";
        }

        private void DoJpSearchSt()
        {
            string kw = (txtStJpNm.Text ?? "").Trim();
            // An empty product name runs the search over all products instead of opening the
            // product lookup.
            if (kw.Length == 0) { ProSearch(); return; }
            try
            {
                var res = JepumSearchHelper.SearchAll(kw, this);
                // When the lookup is cancelled or finds nothing the code is cleared and the name
                // is selected for retyping, and no search is run.
                if (res == null) { txtStJpCd.Text = ""; txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
                // The name is written before the code because setting the name raises TextChanged,
                // which clears the code. Swapping these two lines would run the search with an
                // empty product code.
                txtStJpNm.Text = res.JpNm;
                txtStJpCd.Text = res.JpCd;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT10.DoJpSearchSt", ex); }
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled; it moves focus one step along year, month, day and centre and
            // selects the next box's text. Each sender matches exactly one of the tests below.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) cboCenterCd.Focus();
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // Deferred with BeginInvoke because selecting text directly in Enter is undone by the
            // mouse click that focused the box.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cboCenterCd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the centre combo jumps straight to the product name and skips the three
            // category combos.
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                txtStJpNm.Focus();
            }
        }

        // ── 조회 ───────────────────────────────────────────────────────
        private void ProSearch()
        {
            // The three date boxes are joined and left-padded with '0' to eight characters; if the
            // joined text is longer than eight it is passed through unchanged and the period start
            // falls back to the same value.
            string yyyymmdd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Period start is the as-of date with its day replaced by "00", e.g. 20240315 becomes
            // 20240300, so the query covers the month up to the chosen day.
            string startYmd = yyyymmdd.Length == 8 ? yyyymmdd.Substring(0, 6) + "00" : yyyymmdd;

            // A product name cleared by hand must not leave a stale code behind, otherwise the
            // search would still filter on the old product.
            if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";
            // "전체" gives an empty centre code, so the query then has no centre filter.
            string center = CodeOf(cboCenterCd);
            string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2), s3 = CodeOf(cboSort3);
            // The product range start and end are the same single code; an empty code leaves both
            // ends empty.
            string sf = txtStJpCd.Text.Trim(), st = sf;

            try
            {
                // The wait cursor is set inside the try, so the finally block restores the default
                // cursor on both success and failure.
                Cursor = Cursors.WaitCursor;
                // The quantity columns are brought into the current count/box mode before rows are
                // built, so each row is filled for the layout the grid shows.
                StockQtyColumns.EnsureMode(dgv, _qtyPairs, ref _qtyBoxMode);
                dgv.SuspendLayout();
                // Old rows are removed before the query runs, so a query that throws leaves no
                // rows from the previous result.
                dgv.Rows.Clear();
                // n counts the grid rows and totalAmt sums their stock value, including rows whose
                // value is missing and counted as 0.
                int n = 0; decimal totalAmt = 0;

                // The query carries the business code from AppGlobals together with the screen's
                // filters; a filter with nothing chosen is passed as an empty string.
                var q = new SylaFen.Core.Models.StockQuery
                {
                    Saup = AppGlobals.SaupCd,
                    AsOfYmd = yyyymmdd,
                    PeriodStartYmd = startYmd,
                    Center = center,
                    StartJpCd = sf,
                    EndJpCd = st,
                    Sort1 = s1,
                    Sort2 = s2,
                    Sort3 = s3
                };

                IReadOnlyList<SylaFen.Core.Models.MonthlyStockRow> rows;
                // Without an API login the query runs directly against the database through the
                // local service; with a login it goes through the API client, blocking the UI
                // thread until the call completes.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new SylaFen.Core.Services.StockService(
                        new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance)).GetAdjustment(q).Rows;
                else
                    rows = QuatafenApiClient.Instance.GetAdjustmentStockAsync(q).GetAwaiter().GetResult().Rows;

                foreach (var r in rows)
                {
                    // A missing or non-positive pack count is forced to 1 so the box conversion in
                    // the quantity columns never divides by zero; the grid also shows that 1.
                    decimal cnt = r.cnt ?? 0m;
                    if (cnt <= 0m) cnt = 1m;

                    // A missing stock value becomes 0; the row is still added and counted.
                    decimal amt = r.eaamt ?? 0m;
                    // Values are set by position, and indexes 0 to 4 and 14 follow the column
                    // order in InitializeComponent_Impl.
                    var row = StockQtyColumns.NewRow(dgv);
                    row[0] = (r.jpcd ?? "").Trim();
                    row[1] = (r.jpnm ?? "").Trim();
                    row[2] = (r.unit ?? "").Trim();
                    row[3] = (r.danwi ?? "").Trim();
                    row[4] = FmtN(cnt);
                    // The order of these nine values must match the column pairs added for grid
                    // columns 5 to 13: previous stock, purchase, transfer in, purchase return,
                    // sale, sale return, transfer out, adjustment, current stock.
                    decimal[] vals = {
                        r.eajun ?? 0m, r.eaibgo ?? 0m, r.eamvibgo ?? 0m, r.eaibbp ?? 0m,
                        r.easale ?? 0m, r.easlbp ?? 0m, r.eamvchulgo ?? 0m, r.easilsa ?? 0m,
                        r.eahun ?? 0m
                    };
                    // _qtyPairs[v] is the pair for grid column 5 + v. The loop relies on
                    // InitializeComponent_Impl having added exactly nine pairs, one per value.
                    for (int v = 0; v < vals.Length; v++)
                        StockQtyColumns.Put(row, _qtyPairs[v], vals[v], cnt);
                    // Column 14 is the stock value; its sum over all rows becomes the grand total
                    // shown in the total box.
                    row[14] = FmtN(amt);                              // toAmt
                    dgv.Rows.Add(row);
                    // The total is summed from the raw decimal values, not from the formatted cell
                    // text, so rounding in the display does not change it.
                    totalAmt += amt;
                    n++;
                }

                // With no rows the total box shows "0", because FmtN formats zero as "0".
                txtHapAmt.Text = FmtN(totalAmt);
                // The count uses thousands separators, e.g. 1234 rows shows as "1,234건", followed
                // by the padded date actually sent to the query.
                lblStatus.Text = $"  조회 완료 — {n:#,##0}건   /   조회일 {yyyymmdd}";
                // An empty result is still a completed search: the grid and total are cleared and
                // the user is told there is no data.
                if (n == 0) MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Rows added before the exception stay in the grid; the error is logged and its
                // message is shown.
                ErrorLogger.Log("frmSTOCKTT10.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Up to two decimals, dropped when zero: 1234.5 shows as "1,234.5" and 1200 as "1,200".
        /// </summary>
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Builds the condition line for the print and Excel headers from the box texts as they are
        /// now. It does not use the padded date from the last search, so edits made after searching
        /// show up here.
        /// </summary>
        private string BuildCond()
        {
            string c = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string center = (cboCenterCd.Text ?? "").Trim();
            // The "전체" entry is non-empty and is printed as is.
            if (center.Length > 0) c += "    물류센터 : " + center;
            string sortCond = (cboSort1.Text ?? "").Trim();
            // Only the top category's full "code name" text appears; the middle and low categories
            // are not listed.
            if (sortCond.Length > 0) c += "    분류 : " + sortCond;
            string jp = (txtStJpNm.Text ?? "").Trim();
            // Only the product name is printed, not its code.
            if (jp.Length > 0) c += "    상품 : " + jp;
            return c;
        }

        // ── 버튼 ───────────────────────────────────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// The toolbar buttons call the same methods as F6, F9, F10, F12 and Escape in
        /// ProcessCmdKey.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        { GridReportHelper.PrintGrid(this, dgv, "재고조정현황", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e)
        { GridReportHelper.ExcelExport(this, dgv, "재고조정현황", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 설정 저장/복원 ───────────────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if it does not exist. The four values
                // are stored as DWORDs, and any registry error is swallowed so saving never
                // interrupts resizing or closing.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet, and the form then keeps
                // its designer size of 1480 by 800.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Stored width and height are raised to the minimum size so a bad value cannot
                    // shrink the window below its usable layout; missing values fall back to 50,
                    // 50, 1320 and 780.
                    SetBounds(Convert.ToInt32(key.GetValue("FORM_LEFT", 50)),
                              Convert.ToInt32(key.GetValue("FORM_TOP", 50)),
                              Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                              Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 780)), MinimumSize.Height));
                }
            }
            catch { }
        }

        // ── 디자이너 UI hook ────────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // ── 툴스트립 ─────────────────────────────────────────────────
            this.tsMain = new ToolStrip();
            // Each assignment runs the property setter that attaches the control's handlers, so
            // the handlers are in place before any styling or data loading.
            this.btnSearch = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.btnExcel = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose = new ToolStripButton();

            // ── 검색 패널 ────────────────────────────────────────────────
            this.pnlSearch = new Panel();
            // The three date boxes are separate controls and ProSearch pads and joins them;
            // DateInputFormatter is attached to them as a group further down.
            this.txtYY = new TextBox();
            this.txtMM = new TextBox();
            this.txtDD = new TextBox();
            this.btnCal = new Button();
            this.cboCenterCd = new ComboBox();
            this.cboSort1 = new ComboBox();
            this.cboSort2 = new ComboBox();
            this.cboSort3 = new ComboBox();
            this.txtStJpNm = new TextBox();
            this.txtStJpCd = new TextBox();
            this.txtHapAmt = new TextBox();

            // ── 그리드 ────────────────────────────────────────────────────
            this.dgv = new DataGridView();
            this.stBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();

            // Paired with ResumeLayout(false) and PerformLayout at the end, so the layout is
            // computed once after all controls are added.
            SuspendLayout();

            // ── 폼 ──────────────────
            Text = "재고조정현황";
            Tag = "FRMSTOCKTT10";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // This minimum is also the lower bound that RestoreSettings applies to the stored
            // width and height.
            MinimumSize = new Size(1280, 680);
            KeyPreview = true;
            Size = new Size(1480, 800);

            // ── 툴스트립 버튼 ────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the strip in one solid colour that matches its BackColor.
            tsMain.Renderer = new DarkRenderer();

            // Ic draws a single white letter as a 20 by 20 icon, matching ImageScalingSize, and
            // each call creates a new bitmap.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            // The separators split the strip into three groups: search, output, then setup and
            // close.
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnPrintSetup, btnClose
            });

            // ── 검색 패널 (2행) ──────────────────────────────────────────
            // 1행: 조회일 / 물류센터 / 대분류 / 중분류 / 소분류
            // 2행: 품명 / 재고금액합
            pnlSearch.Dock = DockStyle.Top;
            // The height of 96 fits two rows. Headers sit at y 1 and 49 and are 22 tall, inputs
            // start at 23 and 71 and are 24 tall, so the lowest input ends at 95.
            pnlSearch.Height = 96;
            pnlSearch.BackColor = PanelBg;

            // Each header spans its inputs' x-range. The date block covers 2 to 164, and the four
            // combos, 150 wide each, start at 164, 314, 464 and 614 so they meet edge to edge.
            AddHdr(pnlSearch, "조회일", 2, 1, 162);
            // Year covers 2 to 56, month 56 to 92 and day 92 to 128, leaving 128 to 164 for the
            // calendar button.
            StyleNum(txtYY, 2, 54, 23); StyleNum(txtMM, 56, 36, 23); StyleNum(txtDD, 92, 36, 23);
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(128, 23, 36, 24); btnCal.Text = "📅";
            btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatAppearance.BorderSize = 0; btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
            // With the calendar button out of the tab order, Tab and Enter move between the input
            // boxes only.
            btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

            AddHdr(pnlSearch, "물류센터", 164, 1, 150);
            StyleCbo(cboCenterCd, 164, 150, 23);
            AddHdr(pnlSearch, "대분류", 314, 1, 150);
            StyleCbo(cboSort1, 314, 150, 23);
            AddHdr(pnlSearch, "중분류", 464, 1, 150);
            StyleCbo(cboSort2, 464, 150, 23);
            AddHdr(pnlSearch, "소분류", 614, 1, 150);
            StyleCbo(cboSort3, 614, 150, 23);
            pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboSort1, cboSort2, cboSort3 });

            AddHdr(pnlSearch, "품명", 2, 49, 320);
            StyleTb(txtStJpNm, 2, 240, 71);
            // The product name box opens in Korean input mode.
            txtStJpNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtStJpCd, 242, 80, 71);
            // The code box is read-only and filled only by a product lookup.
            txtStJpCd.ReadOnly = true; txtStJpCd.TabStop = false;

            AddHdr(pnlSearch, "재고금액합", 322, 49, 150);
            StyleNum(txtHapAmt, 322, 150, 71);
            txtHapAmt.ReadOnly = true;
            txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);
            txtHapAmt.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtStJpNm, txtStJpCd, txtHapAmt });

            // ── 그리드 ──────────────────────────────────────────────────
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번", 72, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("관리단위", 66, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전재고", 82, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입", 76, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이동입고", 78, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입반품", 78, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출", 76, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출반품", 78, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이동출고", 78, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("조정", 82, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고", 82, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("재고금액", 100, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // This runs before the quantity pairs are added, so it applies only to the fifteen
            // columns listed above.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 전재고~현재고(9컬럼) 수량 쌍
            for (int v = 5; v <= 13; v++)
                _qtyPairs.Add(StockQtyColumns.AddPair(dgv, v, null, 62, 58));
            // Sets the initial count/box mode right after the pairs exist so the grid shows the
            // right columns before the first search.
            StockQtyColumns.EnsureMode(dgv, _qtyPairs, ref _qtyBoxMode);

            // ── 상태바 ──────────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docked controls are laid out in reverse add order, so the grid added first fills
            // whatever space the panel, toolbar and status bar leave.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            // ResumeLayout(false) skips an immediate layout, and PerformLayout then lays out
            // everything once.
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 컨트롤 생성 헬퍼 ──────────────────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // The label's width is the measured text width plus 14 pixels, and its height is fixed
            // at 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // The height of 22 makes a header end exactly where its input starts: 1 + 22 = 23 and
            // 49 + 22 = 71.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// The parameters are x, width, y, in an order unlike SetBounds. For example,
        /// StyleTb(txtStJpNm, 2, 240, 71) places the box at x 2, y 71, 240 wide, and the height is
        /// always 24.
        /// </summary>
        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            // Same layout as StyleTb, with the text aligned right for numbers and amounts.
            StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right;
        }

        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            // DropDownList lets the user pick only listed items, so CodeOf always sees an item's
            // text or the empty text of the blank entry.
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StylePick(Button b, int x, int y)
        {
            // The button is a fixed 30 by 24 flat button in the same colours as the calendar
            // button, and it is left out of the tab order.
            b.SetBounds(x, y, 30, 24); b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            // The grid is read-only with single full-row selection, and rows can only be added by
            // code.
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            // Header cells take their font from AppFontManager, while body cells use the fixed
            // font set above.
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            var a = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                  : align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                  : DataGridViewContentAlignment.MiddleLeft;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // A fixed 110 by 32 size gives every toolbar button the same width, whatever its text.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            // The Graphics, font and string format are disposed, but the bitmap is returned
            // undisposed because the button keeps displaying it.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        // ── 디자이너 ──────────────────────────────────────────────────────
        protected override void Dispose(bool disposing)
        {
            try
            {
                // base.Dispose sits in finally, so it runs even if disposing the container throws.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Only form-level events are wired here; control events are attached by the property
        /// setters below.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
            AutoScaleMode = AutoScaleMode.None;
        }

        // ── 컨트롤 및 이벤트 연결 ──────────────────────────────────────────
        internal virtual ToolStrip tsMain { get; set; }

        private ToolStripButton _btnSearch;
        /// <summary>
        /// Each setter detaches the handler from the old control before attaching it to the new
        /// one, so reassigning a property never leaves a handler on two controls or on one control
        /// twice.
        /// </summary>
        internal virtual ToolStripButton btnSearch
        {
            get => _btnSearch;
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton _btnPrint;
        internal virtual ToolStripButton btnPrint
        {
            get => _btnPrint;
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton _btnExcel;
        internal virtual ToolStripButton btnExcel
        {
            get => _btnExcel;
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton _btnPrintSetup;
        internal virtual ToolStripButton btnPrintSetup
        {
            get => _btnPrintSetup;
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton _btnClose;
        internal virtual ToolStripButton btnClose
        {
            get => _btnClose;
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        internal virtual Panel pnlSearch { get; set; }

        private TextBox _txtYY;
        /// <summary>
        /// The year, month and day boxes share the Enter-key chain and the select-all on focus.
        /// </summary>
        internal virtual TextBox txtYY
        {
            get => _txtYY;
            set
            {
                if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
                _txtYY = value;
                if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
            }
        }

        private TextBox _txtMM;
        internal virtual TextBox txtMM
        {
            get => _txtMM;
            set
            {
                if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
                _txtMM = value;
                if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
            }
        }

        private TextBox _txtDD;
        internal virtual TextBox txtDD
        {
            get => _txtDD;
            set
            {
                if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
                _txtDD = value;
                if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
            }
        }

        private Button _btnCal;
        internal virtual Button btnCal
        {
            get => _btnCal;
            set
            {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }

        private ComboBox _cboCenterCd;
        /// <summary>
        /// The centre combo only handles Enter; changing the centre runs no query until a search.
        /// </summary>
        internal virtual ComboBox cboCenterCd
        {
            get => _cboCenterCd;
            set
            {
                if (_cboCenterCd != null) _cboCenterCd.KeyDown -= cboCenterCd_KeyDown;
                _cboCenterCd = value;
                if (_cboCenterCd != null) _cboCenterCd.KeyDown += cboCenterCd_KeyDown;
            }
        }

        private ComboBox _cboSort1;
        internal virtual ComboBox cboSort1
        {
            get => _cboSort1;
            set
            {
                if (_cboSort1 != null) _cboSort1.SelectedIndexChanged -= cboSort1_SelectedIndexChanged;
                _cboSort1 = value;
                if (_cboSort1 != null) _cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
            }
        }

        private ComboBox _cboSort2;
        internal virtual ComboBox cboSort2
        {
            get => _cboSort2;
            set
            {
                if (_cboSort2 != null) _cboSort2.SelectedIndexChanged -= cboSort2_SelectedIndexChanged;
                _cboSort2 = value;
                if (_cboSort2 != null) _cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// There is no handler here, so choosing a low category only takes effect at the next
        /// search.
        /// </summary>
        internal virtual ComboBox cboSort3 { get; set; }

        private TextBox _txtStJpNm;
        /// <summary>
        /// The name box is the only control with three handlers: the lookup keys, clearing the code
        /// on edit, and select-all on focus.
        /// </summary>
        internal virtual TextBox txtStJpNm
        {
            get => _txtStJpNm;
            set
            {
                if (_txtStJpNm != null)
                {
                    _txtStJpNm.KeyDown -= txtStJpNm_KeyDown;
                    _txtStJpNm.TextChanged -= txtStJpNm_TextChanged;
                    _txtStJpNm.Enter -= txt_Enter;
                }
                _txtStJpNm = value;
                if (_txtStJpNm != null)
                {
                    _txtStJpNm.KeyDown += txtStJpNm_KeyDown;
                    _txtStJpNm.TextChanged += txtStJpNm_TextChanged;
                    _txtStJpNm.Enter += txt_Enter;
                }
            }
        }

        /// <summary>
        /// No events are wired to the code box. DoJpSearchSt writes it, and name edits and
        /// ProSearch clear it.
        /// </summary>
        internal virtual TextBox txtStJpCd { get; set; }
        internal virtual TextBox txtHapAmt { get; set; }
        internal virtual DataGridView dgv { get; set; }
        internal virtual StatusStrip stBar { get; set; }
        internal virtual ToolStripStatusLabel lblStatus { get; set; }

        // ── 툴스트립 다크 테마 ────────────────────────────────────────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// The professional renderer draws from the colour table it is given, so DarkColors
            /// decides the strip's colours.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end are the same colour, so the gradient fill shows as a flat navy
            /// matching the border and the status bar.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
