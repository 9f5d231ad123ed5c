/*
 * Shows stock for one as-of date as a grid with one row per product and quantity columns for each
 * logistics center plus a total. On load it restores window bounds from the registry, fills the
 * location and classification combos from the database, and sets the date boxes to today.
 * ProSearch reads the center list, rebuilds the columns through BuildGridColumns, fetches stock
 * rows through the API client or the local StockService, and pivots consecutive rows that share a
 * product code into one grid row. The three classification combos cascade, and _loadingSort stops
 * a refill of one combo from re-triggering the next. Print and Excel export reuse the grid with a
 * condition line from BuildCond.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    public class frmSTOCKTT11 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that holds the window's left, top, width and
        /// height; SaveSettings writes it and RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT11";
        /// <summary>
        /// _formShown stays false until the first Shown event, so resizes during construction and
        /// load save nothing. _loadingSort suppresses the cascade handlers while combos are
        /// refilled. _qtyBoxMode caches the box-display setting read in BuildGridColumns, and flush
        /// reuses it when filling cells, so columns and cells agree within one search.
        /// </summary>
        private bool _formShown = false, _loadingSort = false, _qtyBoxMode = false;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
        private Panel pnlSearch;
        private TextBox txtYY, txtMM, txtDD;
        private Button btnCal;
        private ComboBox cboLot, cboSearch;
        private Button btnPrevDay, btnNextDay;
        private ComboBox cboSort1, cboSort2, cboSort3;
        private TextBox txtStJpNm, txtStJpCd;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmSTOCKTT11()
        {
            // All controls exist before the handlers are attached; Load later restores the bounds
            // and fills the combos.
            InitializeComponent_Impl();
            Load += Form_Load; Shown += Form_Shown; FormClosed += Form_FormClosed; Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Runs after the constructor has set a 1500 by 820 size, so a missing registry key
            // leaves that size in place and stored values override it.
            RestoreSettings();
            LoadCombos();
            // No search runs on load, so the grid starts with only the fixed columns and the total
            // block built in InitializeComponent_Impl.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy"); txtMM.Text = now.ToString("MM"); txtDD.Text = now.ToString("dd");
        }

        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtYY.Focus(); }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, so the minimized position does not overwrite
            // the last normal bounds. The menu tab is removed with the same key that is stored in
            // Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCKTT11");
        }
        /// <summary>
        /// Saves on every resize once the form has been shown, but never while it is minimized.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }

        // ── 단축키 ───────────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Function keys mirror the toolbar buttons. Returning true consumes the key so the
            // focused control does not also receive it.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "센터별고현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "센터별고현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ── 날짜 ─────────────────────────────────────────────────────────
        private void btnCal_Click(object sender, EventArgs e)
        { SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD); }

        private void btnPrevDay_Click(object sender, EventArgs e) { ShiftDay(-1); }
        private void btnNextDay_Click(object sender, EventArgs e) { ShiftDay(1); }
        private void ShiftDay(int days)
        {
            // Year, month and day are joined with month and day padded to two digits, so a month
            // typed as 3 reads as 03. Any text that is not a valid yyyyMMdd date falls back to
            // today before the shift.
            if (!DateTime.TryParseExact((txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')),
                "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime d))
                d = DateTime.Today;
            d = d.AddDays(days);
            txtYY.Text = d.ToString("yyyy"); txtMM.Text = d.ToString("MM"); txtDD.Text = d.ToString("dd");
            // Each shift reruns the search, so the grid follows the displayed date.
            ProSearch();
        }

        // ── 콤보 데이터 ──────────────────────────────────────────────────
        private void LoadCombos()
        {
            // Set before clearing so the Clear calls, which can change SelectedIndex, do not run
            // the cascade handlers during the reload. Each combo starts with a blank item that
            // means no filter.
            _loadingSort = true;
            cboLot.Items.Clear(); cboLot.Items.Add(""); cboSort1.Items.Clear(); cboSort1.Items.Add("");
            cboSort2.Items.Clear(); cboSort2.Items.Add(""); cboSort3.Items.Clear(); cboSort3.Items.Add("");
            try
            {
                using var cnn = DbHelper.GetMainConnection();
                // The location list filters by a literal business value instead of
                // AppGlobals.SaupCd. Each item is stored as "code name" text so CodeOf can recover
                // the code from the part before the first space.
                foreach (var r in cnn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010")
                    .AsList()) cboLot.Items.Add((r.code + " " + r.name).Trim());
                // The top-level classification list has no business filter. The middle and small
                // lists are loaded on demand by the cascade handlers.
                foreach (var r in cnn.Query<(string code, string name)>(
                    "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC").AsList())
                    cboSort1.Items.Add((r.code + " " + r.name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT11.LoadCombos", ex); }
            finally { _loadingSort = false; }
            // These assignments run after _loadingSort is reset, so selecting cboSort1's blank
            // item fires cboSort1_SelectedIndexChanged. That handler refills cboSort2 and cboSort3
            // with only their blank item, and its own guard keeps cboSort2's handler from running.
            cboLot.SelectedIndex = 0; cboSort1.SelectedIndex = 0; cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;

            // 조회조건
            cboSearch.Items.Clear();
            // Index 1 selects the inventory-only mode in ProSearch; the blank item maps to the
            // in-out mode.
            cboSearch.Items.AddRange(new object[] { "", "거래재고" });
            cboSearch.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the code part of a "code name" item: the text up to the first space, or the
        /// whole text when there is no space. Blank text and the 전체 label give an empty code. For
        /// example "A01 Snacks" yields "A01".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string s = (cbo.Text ?? "").Trim();
            if (s == "전체") return "";
            if (s.Length == 0) return "";
            int p = s.IndexOf(' ');
            return p > 0 ? s.Substring(0, p) : s;
        }

        private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The guard is checked and set in one step, because the SelectedIndex changes below
            // would otherwise re-enter this handler and cboSort2's handler.
            if (_loadingSort) return; _loadingSort = true;
            try
            {
                cboSort2.Items.Clear(); cboSort2.Items.Add(""); cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1);
                // With no top-level code, the middle and small lists keep only their blank item.
                if (s1.Length > 0)
                {
                    using var cnn = DbHelper.GetMainConnection();
                    foreach (var r in cnn.Query<(string code, string name)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC",
                        new { SP = AppGlobals.SaupCd, S = s1 }).AsList())
                        cboSort2.Items.Add((r.code + " " + r.name).Trim());
                }
                // Resetting both to blank leaves no middle or small selection from the previous
                // top-level choice.
                cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT11.cboSort1", ex); }
            finally { _loadingSort = false; }
        }

        private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingSort) return; _loadingSort = true;
            try
            {
                // Small classifications depend on both parents, so they load only when both codes
                // are present. This list is ordered by code, not by name.
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2);
                if (s1.Length > 0 && s2.Length > 0)
                {
                    using var cnn = DbHelper.GetMainConnection();
                    foreach (var r in cnn.Query<(string code, string name)>(
                        "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
                        new { S = AppGlobals.SaupCd, S1 = s1, S2 = s2 }).AsList())
                        cboSort3.Items.Add((r.code + " " + r.name).Trim());
                }
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT11.cboSort2", ex); }
            finally { _loadingSort = false; }
        }

        // ── 품명 검색 ────────────────────────────────────────────────────
        private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
        { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJpSearchSt(); } }

        /// <summary>
        /// Changing the name also clears the code, since the read-only code box cannot be edited by
        /// hand.
        /// </summary>
        private void txtStJpNm_TextChanged(object sender, EventArgs e)
        { txtStJpCd.Text = ""; }

        /// <summary>
        /// Resolves the typed product name to one product through JepumSearchHelper and then
        /// searches. A blank name searches with no product filter. A null result clears the code
        /// and reselects the name so it can be retyped.
        /// </summary>
        private void DoJpSearchSt()
        {
            string keyword = (txtStJpNm.Text ?? "").Trim();
            if (keyword.Length == 0) { ProSearch(); return; }
            try
            {
                var result = JepumSearchHelper.Search(keyword, "", "", "", "", "", this);
                if (result == null) { txtStJpCd.Text = ""; txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
                // The name must be set before the code, because assigning the name fires
                // txtStJpNm_TextChanged, which empties the code box; the reverse order would lose
                // the code.
                txtStJpNm.Text = result.JpNm; txtStJpCd.Text = result.JpCd;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT11.DoJpSearchSt", ex); }
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves from year to month to day and then to the location combo instead of
            // submitting.
            if (e.KeyCode != Keys.Enter) return; e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) cboLot.Focus();
        }
        /// <summary>
        /// SelectAll is posted with BeginInvoke so it runs after the current focus processing
        /// completes, not inside the Enter event.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e)
        { if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll())); }
        private void cbo_KeyDown(object sender, KeyEventArgs e)
        { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); } }

        // ── 조회 ─────────────────────────────────────────────────────────
        private void ProSearch()
        {
            // The date is built as yyyyMMdd and left-padded to eight characters. The period start
            // keeps the year and month and replaces the day with 00. When the text is longer than
            // eight characters, the period start equals asOf.
            string asOf = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string periodStart = asOf.Length == 8 ? asOf.Substring(0, 6) + "00" : asOf;
            // A blank name clears any leftover code, so the search is not filtered by a product
            // that is no longer shown.
            if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";

            string lot = CodeOf(cboLot), sort1 = CodeOf(cboSort1),
                   sort2 = CodeOf(cboSort2), sort3 = CodeOf(cboSort3);
            // The start and end product codes are the same single code, or both empty when no
            // product was picked.
            string jpSt = txtStJpCd.Text.Trim(), jpEn = jpSt;

            try
            {
                // Layout is suspended while rows are added. The finally block resumes it and
                // restores the cursor on every exit, including the early returns.
                Cursor = Cursors.WaitCursor; dgv.SuspendLayout();
                using var cnn = DbHelper.GetMainConnection();
                // Centers are read on every search in code order. That order sets both the column
                // order and the vals index used when pivoting.
                var centers = cnn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList();
                // With no centers, the grid keeps its previous contents and no stock query runs.
                if (centers.Count == 0)
                { MessageBox.Show("물류센터가 없습니다. 관리항목에 확인 바랍니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

                // Columns are rebuilt before the rows are cleared, so the column set matches the
                // current center list and box setting.
                BuildGridColumns(centers);
                dgv.Rows.Clear();

                var query = new StockQuery
                {
                    Saup = AppGlobals.SaupCd,
                    AsOfYmd = asOf,
                    PeriodStartYmd = periodStart,
                    Center = "",
                    StartJpCd = jpSt,
                    EndJpCd = jpEn,
                    Sort1 = sort1,
                    Sort2 = sort2,
                    Sort3 = sort3,
                    Lot = lot,
                    Mode = cboSearch.SelectedIndex == 1 ? StockSearchMode.InventoryOnly : StockSearchMode.InOutHasStock,
                };
                // With IsModeA, both the API request and the local StockService call go to
                // ApiOrLocal.Call, along with a logging label; otherwise only the local service
                // runs. The async API call is blocked on with GetAwaiter().GetResult() inside its
                // lambda.
                var result = ApiOrLocal.IsModeA
                    ? ApiOrLocal.Call(
                        () => QuatafenApiClient.Instance.GetCenterStockAsync(query).GetAwaiter().GetResult(),
                        () => new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance)).GetCenterStock(query),
                        "frmSTOCKTT11.ProSearch")
                    : new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance)).GetCenterStock(query);

                // An empty result leaves the newly built, empty grid and reports that there is no
                // data.
                var List = result.Rows.ToList();
                if (List.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Pivot state: curCd is the product being accumulated and is null before the first
                // row. vals holds one quantity per center by index, and tot holds their sum.
                int prodCnt = 0;
                int n = centers.Count;
                decimal[] vals = new decimal[n]; decimal tot = 0;
                string curCd = null, curNm = "", curUnit = "", curDanwi = "";
                decimal curCnt = 0;

                // Writes the accumulated product as one row: five fixed cells, then the cells for
                // each center and for the total from StockQtyColumns.AddCells. It then zeroes vals
                // and tot for the next product. A pack count of zero or less is passed to AddCells
                // as 1.
                void flush()
                {
                    if (curCd == null) return;
                    decimal o = curCnt <= 0 ? 1 : curCnt;
                    var row = new List<object> { curCd, curNm, curUnit, curDanwi, FmtN(curCnt) };
                    for (int i = 0; i < n; i++) { StockQtyColumns.AddCells(row, vals[i], o, _qtyBoxMode); vals[i] = 0; }
                    StockQtyColumns.AddCells(row, tot, o, _qtyBoxMode);
                    tot = 0; dgv.Rows.Add(row.ToArray()); prodCnt++;
                }

                // Rows must arrive grouped by product code, since a new grid row starts whenever
                // the code differs from the previous row. With centers A and B, the rows (P1, A,
                // 5), (P1, B, 3), (P2, B, 2) give P1 with A 5, B 3, total 8, and P2 with A 0, B 2,
                // total 2.
                foreach (var r in List)
                {
                    string cd = (r.jpcd ?? "").Trim();
                    if (curCd != null && cd != curCd) flush();
                    if (curCd == null || cd != curCd)
                    {
                        curCd = cd; curNm = (r.jpnm ?? "").Trim();
                        curUnit = (r.unit ?? "").Trim(); curDanwi = (r.danwi ?? "").Trim();
                        curCnt = r.cnt ?? 0m;
                    }
                    // Center codes are compared after trimming. A row whose center matches no
                    // listed center adds nothing to any cell or to the total.
                    string ct = (r.center ?? "").Trim();
                    for (int i = 0; i < n; i++)
                        if ((centers[i].code.Trim() ?? "") == (ct ?? ""))
                        { vals[i] = r.eahun ?? 0m; tot += r.eahun ?? 0m; break; }
                }
                // Writes the last product, which the loop flushes only when a different code
                // follows it.
                flush();

                lblStatus.Text = $"  조회 완료 — 상품 {prodCnt:#,##0}건   /   조회일 {asOf}";
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT11.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        private void BuildGridColumns(List<(string code, string name)> centers)
        {
            // The setting is read on each rebuild, so a changed box-display setting takes effect
            // at the next search.
            _qtyBoxMode = AppSetting.StockBoxDisp();
            var groups = new List<(string text, int[] cols)>();
            var meta = new Dictionary<int, string>();
            dgv.Columns.Clear();
            // Five fixed columns come before the dynamic ones. flush builds each row array in this
            // same count and order.
            dgv.Columns.Add(NewCol("품번", 72, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 230, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 62, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 46, ContentAlignment.MiddleRight));
            // AddDynamic appends each center's quantity columns and records the header groups and
            // metadata in groups and meta. The total block is appended last, matching the last
            // AddCells call in flush.
            foreach (var c in centers)
                StockQtyColumns.AddDynamic(dgv, c.name.Trim(), 86, _qtyBoxMode, groups, meta);
            StockQtyColumns.AddDynamic(dgv, "합계", 92, _qtyBoxMode, groups, meta);

            // Header-click sorting is turned off on every column, including the dynamic ones.
            foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;
            // The grouped header is attached only in box mode and removed otherwise, so switching
            // modes between searches leaves no old header behind.
            if (_qtyBoxMode && groups.Count > 0) GridGroupHeader.Attach(dgv, groups, meta);
            else GridGroupHeader.Detach(dgv);
        }
        /// <summary>
        /// Thousands separators with up to two decimals: 1234.5 shows as 1,234.5 and 12 shows as
        /// 12.
        /// </summary>
        private static string FmtN(decimal v) { return v.ToString("#,##0.##"); }

        /// <summary>
        /// Builds the condition line for print and Excel export. It holds the date as typed, then
        /// the location and product name only when they are not blank.
        /// </summary>
        private string BuildCond()
        {
            string c = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string l = (cboLot.Text ?? "").Trim(); if (l.Length > 0) c += "    위치 : " + l;
            string n = (txtStJpNm.Text ?? "").Trim(); if (n.Length > 0) c += "    상품 : " + n;
            return c;
        }

        // ── 버튼/메뉴 ────────────────────────────────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "센터별고현황", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, "센터별고현황", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens or creates the key and the bounds are stored as DWORDs. Any
                // registry error is swallowed, so saving never interrupts closing or resizing.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }
        private void RestoreSettings()
        {
            try
            {
                // Missing values fall back to 50, 50, 1380 and 800. Width and height are raised to
                // MinimumSize, so stored values below 1280 by 680 are not applied. On any error
                // the current bounds stay.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (key == null) return;
                SetBounds(Convert.ToInt32(key.GetValue("FORM_LEFT", 50)),
                          Convert.ToInt32(key.GetValue("FORM_TOP", 50)),
                          Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1380)), MinimumSize.Width),
                          Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
            }
            catch { }
        }

        // ── UI 생성 ──────────────────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Every control is created before handlers are attached and styled, since the handlers
            // reference other controls.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
            btnCal = new Button();
            cboLot = new ComboBox(); cboSearch = new ComboBox();
            btnPrevDay = new Button(); btnNextDay = new Button();
            cboSort1 = new ComboBox(); cboSort2 = new ComboBox(); cboSort3 = new ComboBox();
            txtStJpNm = new TextBox(); txtStJpCd = new TextBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
            foreach (var tb in new[] { txtYY, txtMM, txtDD }) { tb.KeyDown += ymd_KeyDown; tb.Enter += txt_Enter; }
            btnCal.Click += btnCal_Click;
            cboLot.KeyDown += cbo_KeyDown; cboSearch.KeyDown += cbo_KeyDown;
            btnPrevDay.Click += btnPrevDay_Click; btnNextDay.Click += btnNextDay_Click;
            cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
            cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
            // The product name box gets Enter for selection and TextChanged to clear the code.
            // Changes to cboSort3 and the date boxes do not start a search by themselves.
            txtStJpNm.KeyDown += txtStJpNm_KeyDown; txtStJpNm.TextChanged += txtStJpNm_TextChanged; txtStJpNm.Enter += txt_Enter;

            SuspendLayout();
            Text = "센터별고현황";
            // Tag holds the key that FormClosed passes to RemoveMenuTab.
            Tag = "FRMSTOCKTT11";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1280, 680);
            KeyPreview = true;
            Size = new Size(1500, 820);

            // 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // 조회 패널
            pnlSearch.Dock = DockStyle.Top;
            // The panel holds two rows of labelled inputs, with headers at y 1 and 49 and inputs
            // at y 23 and 71.
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            AddHdr(pnlSearch, "조회일", 2, 1, 162);
            StyleNum(txtYY, 2, 54, 23); StyleNum(txtMM, 56, 36, 23); StyleNum(txtDD, 92, 36, 23);
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(128, 23, 36, 24);
            btnCal.Text = "📅";
            btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

            AddHdr(pnlSearch, "위치", 164, 1, 160);
            StyleCbo(cboLot, 164, 160, 23);
            AddHdr(pnlSearch, "조회조건", 324, 1, 110);
            StyleCbo(cboSearch, 324, 110, 23);
            btnPrevDay.SetBounds(438, 23, 76, 24); btnPrevDay.Text = "◀ 이전일";
            btnNextDay.SetBounds(518, 23, 76, 24); btnNextDay.Text = "이후일 ▶";
            foreach (var b in new[] { btnPrevDay, btnNextDay })
            {
                b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
                b.TabStop = false; b.Font = new Font("굴림", 9f, FontStyle.Bold);
            }
            pnlSearch.Controls.AddRange(new Control[] { cboLot, cboSearch, btnPrevDay, btnNextDay });

            AddHdr(pnlSearch, "대분류", 2, 49, 130);
            StyleCbo(cboSort1, 2, 130, 71);
            AddHdr(pnlSearch, "중분류", 132, 49, 130);
            StyleCbo(cboSort2, 132, 130, 71);
            AddHdr(pnlSearch, "소분류", 262, 49, 130);
            StyleCbo(cboSort3, 262, 130, 71);
            AddHdr(pnlSearch, "품명", 392, 49, 240);
            StyleTb(txtStJpNm, 392, 170, 71);
            txtStJpNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtStJpCd, 562, 70, 71);
            // The code box is filled only by DoJpSearchSt and cleared by edits to the name, so it
            // is read-only and skipped by Tab.
            txtStJpCd.ReadOnly = true; txtStJpCd.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { cboSort1, cboSort2, cboSort3, txtStJpNm, txtStJpCd });

            // 그리드
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            // Builds the fixed columns and the total block with no centers, so the grid has
            // headers before the first search.
            BuildGridColumns(new List<(string code, string name)>());
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking lays out the last added control first, so the status bar, toolbar and search
            // panel take their edges and the grid, added first, fills the rest.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally so the form is released even if disposing components
            // throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Shared static fonts for every header label and input, created once instead of per
        /// control.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }
        /// <summary>
        /// Header labels take an explicit width that spans the inputs below them. For example, 162
        /// covers the three date boxes plus the calendar button, from x 2 to 164.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
        }
        private static void StyleTb(TextBox tb, int x, int w, int y)
        { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
        /// <summary>
        /// Numeric boxes are right-aligned, but the date boxes are changed to centered after this
        /// styling.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y)
        { StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right; }
        /// <summary>
        /// DropDownList prevents typing, so Text is always one of the loaded items that CodeOf can
        /// parse.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        { cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList; }
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24); b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false;
        }

        /// <summary>
        /// The grid is read-only with full-row single selection and no add or delete rows; only
        /// ProSearch fills it.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold); h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Any alignment other than middle center or middle right becomes middle left.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment da = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: da = DataGridViewContentAlignment.MiddleRight; break;
            }
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black };
            return c;
        }

        /// <summary>
        /// Buttons have a fixed 110 by 32 size, with the icon on the left and the caption on the
        /// right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32); b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws one white letter centered on a transparent 20 by 20 bitmap, matching the toolbar's
        /// ImageScalingSize. The bitmap is returned undisposed for the button to keep, while the
        /// graphics, font and format are disposed here.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }
        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        /// <summary>
        /// Every gradient stop and the border use the toolbar's back color, so the professional
        /// renderer draws a flat bar with no gradient or border line.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientMiddle { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientEnd { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripBorder { get { return Color.FromArgb(51, 68, 100); } }
        }
    }
}
