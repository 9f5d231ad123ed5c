/*
 * Builds a per-center stock report form: the user picks a date, location, category levels and an
 * optional product, and the grid shows one row per product with one quantity group per logistics
 * center plus a total. Form_Load restores the saved window bounds from the registry, fills the
 * lookup combos and sets today's date. ProSearch reads the centers from WJ010, rebuilds the grid
 * columns for them, fetches rows from the API client when logged in or from the local StockService
 * otherwise, and folds consecutive rows for the same product into one grid row. Window bounds are
 * saved back on resize and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Contracts;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace SylaFen
{
    [DesignerGenerated()]
    public class frmSTOCK11 : Form
    {
        /// <summary>
        /// Default progId "FRMSTOCK11" drops its first three characters, so the key becomes
        /// "SOFTWARE\QUATAFEN\SETTINGS\frmSTOCK11"; a progId shorter than three characters makes
        /// Substring throw. InitializeComponent is empty, so InitializeComponent_Impl creates every
        /// control, and its property setters hook the control events as each control is assigned.
        /// </summary>
        public frmSTOCK11(string progId = "FRMSTOCK11")
        {
            _progId = progId;
            _regRoot = "SOFTWARE\\QUATAFEN\\SETTINGS\\frm" + progId.Substring(3);
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ──────────────────────────────────────────────────────────
        // 폼 라이프사이클
        // ──────────────────────────────────────────────────────────

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before anything else; Resize events from SetBounds don't save
            // because _formShown is still false.
            RestoreSettings();
            // The date is filled after the combos, so every query control already holds its blank
            // "all" entry when the first search can run.
            LoadCombos();

            var today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            txtDD.Text = today.ToString("dd");
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Set only once the form is visible, so Resize events raised while the form is built
            // and restored never write bounds back.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window has meaningless bounds, so saving is skipped then and the last
            // normal-state values stay in the registry.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // Only when hosted in a frmMain MDI parent is the matching menu tab removed, using the
            // same progId that was put in Tag.
            if (MdiParent is frmMain mdi) mdi.RemoveMenuTab(_progId);
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Same guard as on close, plus the not-yet-shown check.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each handled key returns true so the key is consumed and doesn't also reach the
            // focused control; unlisted keys fall through to the base class.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    GridReportHelper.PrintGrid(this, dgv, "센터별재고현황", BuildCond());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, "센터별재고현황", BuildCond());
                    return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ──────────────────────────────────────────────────────────
        // ① 조회일 달력 · 일자이동 · 위치/조회조건 로딩
        // ──────────────────────────────────────────────────────────

        private void btnCal_Click(object sender, EventArgs e) { SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD); }

        /// <summary>
        /// Both buttons move the date by one day and search immediately.
        /// </summary>
        private void btnPrevDay_Click(object sender, EventArgs e) { ShiftDay(-1); }
        private void btnNextDay_Click(object sender, EventArgs e) { ShiftDay(+1); }

        /// <summary>
        /// An unparsable date (blank or out-of-range parts) falls back to today before the shift,
        /// so the buttons always produce a valid date. Example: 2024/2/29 plus one day gives
        /// 2024/03/01, written back as "2024", "03", "01".
        /// </summary>
        private void ShiftDay(int days)
        {
            if (!DateTime.TryParseExact(txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0'),
                "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var d))
            {
                d = DateTime.Today;
            }
            d = d.AddDays(days);
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
            ProSearch();
        }

        /// <summary>
        /// Fills the location and top-level category combos, each starting with a blank entry that
        /// CodeOf turns into "" (no filter). A failed query is only logged, leaving just the blank
        /// entries.
        /// </summary>
        private void LoadCombos()
        {
            // Blocks the cascade handlers while items are cleared and added, so cboSort1 doesn't
            // query subcategories mid-fill.
            _loadingSort = true;
            cboLot.Items.Clear(); cboLot.Items.Add("");
            cboSort1.Items.Clear(); cboSort1.Items.Add("");
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");

            try
            {
                using (SqlConnection con = DbHelper.GetMainConnection())
                {
                    // 위치(LOT) — WJ010 WHERE gubun_010='L'
                    foreach (var t in con.Query<(string code, string name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
                        cboLot.Items.Add((t.code + " " + t.name).Trim());

                    // 대분류(품구) — WJ021 사업장 무관
                    foreach (var t in con.Query<(string code, string name)>(
                        "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC"))
                        cboSort1.Items.Add((t.code + " " + t.name).Trim());
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSTOCK11.LoadCombos", ex);
            }
            finally
            {
                // The guard is released before the SelectedIndex assignments below, so setting
                // cboSort1 to its blank entry runs its handler, which resets the lower levels.
                _loadingSort = false;
            }

            cboLot.SelectedIndex = 0;
            cboSort1.SelectedIndex = 0;
            cboSort2.SelectedIndex = 0;
            cboSort3.SelectedIndex = 0;

            // 조회조건: 두 항목 ("" , "거래재고")
            cboSearch.Items.Clear();
            // Index 1 selects StockSearchMode.InventoryOnly in ProSearch; any other index selects
            // InOutHasStock.
            cboSearch.Items.AddRange(new object[] { "", "거래재고" });
            cboSearch.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the code part of a "code name" item: the text before the first space, or the
        /// whole text when there is none. Example: "A01 Drinks" gives "A01". Blank text or "전체"
        /// give "", which the queries treat as no filter.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t == "전체") return "";
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        // ──────────────────────────────────────────────────────────
        // ③ 품구 콤보 → 중분류/소분류 카세이드
        // ──────────────────────────────────────────────────────────

        private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips changes made by code that already holds the guard, such as LoadCombos filling
            // the list or this handler resetting child combos.
            if (_loadingSort) return;
            // Held while cboSort2 is cleared and reset below, so cboSort2's own handler doesn't
            // run a second query for the same change.
            _loadingSort = true;
            try
            {
                cboSort2.Items.Clear(); cboSort2.Items.Add("");
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1);
                // A blank top level leaves the middle and bottom levels with only their blank
                // entry.
                if (s1.Length > 0)
                {
                    using SqlConnection con = DbHelper.GetMainConnection();
                    foreach (var t in con.Query<(string c, string n)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC",
                        new { SP = AppGlobals.SaupCd, S = s1 }))
                        cboSort2.Items.Add((t.c + " " + t.n).Trim());
                }
                // Both children end on the blank entry, so a stale lower code from an earlier
                // parent can't reach ProSearch.
                cboSort2.SelectedIndex = 0;
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSTOCK11.cboSort1", ex);
            }
            finally
            {
                _loadingSort = false;
            }
        }

        /// <summary>
        /// Loads the bottom level for the chosen top and middle codes; unlike the middle level, it
        /// is ordered by code rather than name.
        /// </summary>
        private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1);
                string s2 = CodeOf(cboSort2);
                // Both parent codes are needed, since WJ023 is keyed by company, top and middle
                // codes together.
                if (s1.Length > 0 && s2.Length > 0)
                {
                    using SqlConnection con = DbHelper.GetMainConnection();
                    foreach (var t in con.Query<(string c, string n)>(
                        "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
                        new { S = AppGlobals.SaupCd, S1 = s1, S2 = s2 }))
                        cboSort3.Items.Add((t.c + " " + t.n).Trim());
                }
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSTOCK11.cboSort2", ex);
            }
            finally
            {
                _loadingSort = false;
            }
        }

        // ──────────────────────────────────────────────────────────
        // 품명 입력으로 품번 검색
        // ──────────────────────────────────────────────────────────

        private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers the product lookup; suppressing the key press keeps the TextBox
            // from handling it as well.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            DoJpSearchSt();
        }

        /// <summary>입력란이 바뀌면 코드도 비운다.</summary>
        private void txtStJpNm_TextChanged(object sender, EventArgs e)
        {
            // Any edit invalidates the code chosen for the previous text, so a typed name is never
            // searched with a stale code.
            txtStJpCd.Text = "";
        }

        /// <summary>
        /// Resolves the typed product name to a code through JepumSearchHelper, then searches. An
        /// empty name searches without a product filter.
        /// </summary>
        private void DoJpSearchSt()
        {
            string hyndm = (txtStJpNm.Text ?? "").Trim();
            if (hyndm.Length == 0) { ProSearch(); return; }
            try
            {
                var r = JepumSearchHelper.Search(hyndm, "", "", "", "", "", this, false);
                // No match clears the code and reselects the text for retyping; no search runs.
                if (r == null)
                {
                    txtStJpCd.Text = "";
                    txtStJpNm.Focus();
                    txtStJpNm.SelectAll();
                    return;
                }
                // The name is set before the code because setting Text fires TextChanged, which
                // clears txtStJpCd; the reverse order would lose the code.
                txtStJpNm.Text = r.JpNm;
                txtStJpCd.Text = r.JpCd;
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSTOCK11.DoJpSearchSt", ex);
            }
        }

        // ──────────────────────────────────────────────────────────
        // 키보드 / 포커스
        // ──────────────────────────────────────────────────────────

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter walks year, month, day, then the location combo, selecting each text box's
            // contents as it gets focus.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            else if (sender == txtDD) cboLot.Focus();
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued through BeginInvoke so it runs after the Enter event and focus
            // handling finish; called directly, a mouse click that gave focus could replace the
            // selection with a caret.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cbo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter on either top-row combo runs the search.
            ProSearch();
        }

        // ──────────────────────────────────────────────────────────
        // 조회
        // ──────────────────────────────────────────────────────────

        private void ProSearch()
        {
            // Each part is trimmed, month and day are padded to two digits, and a short result is
            // left-padded with zeros to 8 characters. "2024"+"3"+"5" gives "20240305".
            string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // 기준 시작일: 해당 월의 "00" 일
            string periodStart = ymd.Length == 8 ? ymd.Substring(0, 6) + "00" : ymd;
            // A cleared name also drops any code left in the code box, so the search is not
            // limited to a product the user removed.
            if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";

            // Always empty, so the query never filters by center; each center becomes a column
            // instead.
            string loc = "";
            string lot = CodeOf(cboLot);
            string s1 = CodeOf(cboSort1);
            string s2 = CodeOf(cboSort2);
            string s3 = CodeOf(cboSort3);
            // Start and end codes are equal, so the range is either one product or, when blank, no
            // product filter.
            string jpStart = txtStJpCd.Text.Trim();
            string jpEnd = jpStart;

            try
            {
                // Layout is suspended while columns and rows are rebuilt; the finally block
                // resumes it and restores the cursor on every exit, including the early returns.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();

                using SqlConnection con = DbHelper.GetMainConnection();

                // ① 물류센터 목록 — WJ010 gubun_010='M'
                var centers = con.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='M' ORDER BY code_010").AsList();
                // Without centers there are no quantity columns, so the search stops before the
                // grid is touched.
                if (centers.Count == 0)
                {
                    MessageBox.Show("물류센터가 없습니다. 관리항목에 확인 바랍니다.", Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // ② 그리드 컬럼 재구성
                BuildGridColumns(centers);
                // Columns are rebuilt first so every added row matches the current center list and
                // box mode.
                dgv.Rows.Clear();

                // ③ 합성 — API 우선(fallback StockService)
                var query = new StockQuery
                {
                    Saup = AppGlobals.SaupCd, AsOfYmd = ymd, PeriodStartYmd = periodStart,
                    Center = loc, StartJpCd = jpStart, EndJpCd = jpEnd, Sort1 = s1, Sort2 = s2, Sort3 = s3,
                    Lot = lot, Mode = cboSearch.SelectedIndex == 1 ? StockSearchMode.InventoryOnly : StockSearchMode.InOutHasStock
                };
                // With an API session the async call is waited on synchronously, so the UI thread
                // blocks until it returns; otherwise the same StockQuery goes to a StockService
                // over the local connection provider.
                IReadOnlyList<CenterStockRow> rows;
                if (QuatafenApiClient.Instance.IsLoggedIn)
                    rows = QuatafenApiClient.Instance.GetCenterStockAsync(query).GetAwaiter().GetResult().Rows;
                else
                    rows = new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance))
                           .GetCenterStock(query).Rows;

                // With no rows the grid keeps the new columns but stays empty.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // ④ 품목(jpcd)별 그룹 → 그리드 행
                string? curCd = null;
                // Descriptive fields of the product being accumulated, taken from its first row.
                string curNm = "", curUnit = "", curDanwi = "";
                decimal curCnt = 0m;
                int prodCnt = 0;
                // One quantity slot per center, in the same order as the center columns.
                var vals = new decimal[centers.Count];
                decimal tot = 0m;

                // Writes the pending product as one grid row, then zeroes the accumulators for the
                // next product. Cell order must match BuildGridColumns: code, name, spec, unit,
                // pack count, one cell group per center, then the total.
                void flush()
                {
                    // Null means no product has been started yet, so the first row and empty input
                    // produce no grid row.
                    if (curCd == null) return;
                    // A zero pack count becomes 1 so the box display never uses zero as its
                    // divisor.
                    decimal conv = curCnt > 0 ? curCnt : 1m;         // 단위 박스 계산 분모 입수
                    var row = new System.Collections.Generic.List<object?>
                    {
                        curCd, curNm, curUnit, curDanwi, FmtN(curCnt)
                    };
                    for (int i = 0; i < centers.Count; i++)
                    {
                        StockQtyColumns.AddCells(row, vals[i], conv, _qtyBoxMode);
                        vals[i] = 0m;
                    }
                    // The total uses the same display mode and divisor as the centers. Example: 24
                    // in one center and 12 in another give a total of 36.
                    StockQtyColumns.AddCells(row, tot, conv, _qtyBoxMode);
                    tot = 0m;
                    dgv.Rows.Add(row.ToArray());
                    prodCnt++;
                }

                // Rows are folded by consecutive jpcd, so they must arrive grouped by product; a
                // code that reappears after another product starts a second grid row.
                foreach (var r in rows)
                {
                    string jpcd = (r.jpcd ?? "").Trim();
                    // A new code closes the previous product before its header fields are
                    // overwritten.
                    if (curCd != null && jpcd != curCd) flush();
                    if (curCd == null || jpcd != curCd)
                    {
                        curCd = jpcd;
                        curNm = (r.jpnm ?? "").Trim();
                        curUnit = (r.unit ?? "").Trim();
                        curDanwi = (r.danwi ?? "").Trim();
                        curCnt = r.cnt ?? 0m;
                    }
                    string cc = (r.center ?? "").Trim();
                    // The row's center is matched against the trimmed center codes; a center
                    // missing from the list adds to neither a column nor the total.
                    for (int i = 0; i < centers.Count; i++)
                    {
                        if ((centers[i].code.Trim()) == cc)
                        {
                            vals[i] = r.eahun ?? 0m;
                            tot += r.eahun ?? 0m;
                            break;
                        }
                    }
                }
                // Emits the last product, which the loop never flushes because no later code
                // follows it.
                flush();

                lblStatus.Text = $"  조회 완료 — 상품 {prodCnt:#,##0}건" +
                                 $"   /   조회일 {ymd}";
            }
            catch (Exception ex)
            {
                // Any failure, including API or database errors, is logged and shown; rows already
                // added stay in the grid.
                ErrorLogger.Log("frmSTOCK11.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>수량 표시 모드(AppSetting.StockBoxDisp)에 따라 그리드 컬럼을 구성한다. 박스 모드면 그룹 헤더를 붙인다.</summary>
        private void BuildGridColumns(System.Collections.Generic.List<(string code, string name)> centers)
        {
            // The box-mode setting is read on every rebuild, so a changed setting takes effect at
            // the next search; flush reads the same field for its cells.
            _qtyBoxMode = AppSetting.StockBoxDisp();

            var groups = new System.Collections.Generic.List<(string, int[])>();
            var groupOf = new System.Collections.Generic.Dictionary<int, string>();
            dgv.Columns.Clear();
            dgv.Columns.Add(NewCol("품번", 72, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 230, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 62, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 46, ContentAlignment.MiddleRight));
            // Each center adds its quantity columns through StockQtyColumns, which also records
            // header groups in groups and groupOf for box mode.
            foreach (var c in centers) StockQtyColumns.AddDynamic(dgv, c.name.Trim(), 86, _qtyBoxMode, groups, groupOf);
            StockQtyColumns.AddDynamic(dgv, "합계", 92, _qtyBoxMode, groups, groupOf);

            // Sorting is disabled because column sorting would reorder rows independently of the
            // product grouping.
            foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

            // The group header is attached only in box mode with recorded groups; otherwise any
            // earlier header is detached so it doesn't outlive a mode change.
            if (_qtyBoxMode && groups.Count > 0)
                GridGroupHeader.Attach(dgv, groups, groupOf);
            else
                GridGroupHeader.Detach(dgv);
        }

        /// <summary>
        /// Thousands separators and up to two decimals, with trailing zeros dropped: 1234.5 gives
        /// "1,234.5", 12 gives "12".
        /// </summary>
        private static string FmtN(decimal v) { return v.ToString("#,##0.##"); }

        /// <summary>
        /// Builds the condition line printed or exported with the grid; location and product appear
        /// only when filled. The date uses the raw box text, so "3" shows unpadded.
        /// </summary>
        private string BuildCond()
        {
            string d = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string loc = (cboLot.Text ?? "").Trim();
            if (loc.Length > 0) d += "    위치 : " + loc;
            string jpn = (txtStJpNm.Text ?? "").Trim();
            if (jpn.Length > 0) d += "    상품 : " + jpn;
            return d;
        }

        // ── 툴바 이벤트 ──
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "센터별재고현황", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, "센터별재고현황", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ──────────────────────────────────────────────────────────
        // 설정 저장/복원
        // ──────────────────────────────────────────────────────────

        private void SaveSettings()
        {
            try
            {
                using RegistryKey? k = Registry.CurrentUser.CreateSubKey(_regRoot);
                if (k is null) return;
                k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using RegistryKey? k = Registry.CurrentUser.OpenSubKey(_regRoot);
                // With no saved key the constructor-time Size of 1500x820 stays.
                if (k is null) return;
                // Each missing value falls back to its own default, so a partly written key still
                // restores.
                int l = Conversions.ToInteger(k.GetValue("FORM_LEFT", 50));
                int t = Conversions.ToInteger(k.GetValue("FORM_TOP", 50));
                int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1380));
                int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
                // Width and height are raised to MinimumSize (1280x680), so small saved values
                // can't shrink the form below it.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ──────────────────────────────────────────────────────────
        // 화면 구성
        // ──────────────────────────────────────────────────────────

        private void InitializeComponent_Impl()
        {
            // Assigning through the properties also hooks each control's event handlers, so every
            // control must be created here before the form is shown.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            cboLot = new ComboBox();
            cboSearch = new ComboBox();
            btnPrevDay = new Button();
            btnNextDay = new Button();
            cboSort1 = new ComboBox();
            cboSort2 = new ComboBox();
            cboSort3 = new ComboBox();
            txtStJpNm = new TextBox();
            txtStJpCd = new TextBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();
            Text = "센터별재고현황";
            // The MDI parent can read the program id from Tag; FormClosed uses the same id to
            // remove the menu tab.
            Tag = _progId;
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1280, 680);
            // Key events go to the form before the focused control.
            KeyPreview = true;
            Size = new Size(1500, 820);

            // 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The renderer paints the whole strip in the toolbar color instead of the default
            // gradient.
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            // The close button reuses the "X" glyph drawn for Excel; only its color differs.
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose
            });

            // 조회 패널 — 1행
            pnlSearch.Dock = DockStyle.Top;
            // Two rows of labels and inputs: headers at y 1 and 49, inputs at y 23 and 71.
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            AddHdr(pnlSearch, "조회일", 2, 1, 152);
            // StyleNum and StyleTb take x, width, y, in that order.
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            StyleNum(txtDD, 84, 34, 23);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(120, 23, 34, 24);
            btnCal.Text = "📅";
            btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

            // cboLot and cboSearch sit in the same row, right of the date.
            AddHdr(pnlSearch, "위치", 154, 1, 160);
            StyleCbo(cboLot, 154, 160, 23);
            AddHdr(pnlSearch, "조회조건", 314, 1, 110);
            StyleCbo(cboSearch, 314, 110, 23);

            AddHdr(pnlSearch, "일자이동", 424, 1, 152);
            btnPrevDay.SetBounds(424, 23, 76, 24);
            btnPrevDay.Text = "◀ 이전일";
            btnNextDay.SetBounds(500, 23, 76, 24);
            btnNextDay.Text = "이후일 ▶";
            foreach (Button b in new[] { btnPrevDay, btnNextDay })
            {
                b.FlatStyle = FlatStyle.Flat;
                b.BackColor = Color.FromArgb(60, 80, 120);
                b.ForeColor = Color.White;
                b.TabStop = false;
                b.Font = new Font("굴림", 9f, FontStyle.Bold);
            }
            pnlSearch.Controls.AddRange(new Control[] { cboLot, cboSearch, btnPrevDay, btnNextDay });

            // 조회 패널 — 2행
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
            // The code box only shows the result of the name lookup; it can't be typed into or
            // reached with Tab.
            txtStJpCd.ReadOnly = true;
            txtStJpCd.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { cboSort1, cboSort2, cboSort3, txtStJpNm, txtStJpCd });

            // 그리드
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            // Built with an empty center list so the grid shows its fixed columns and the total
            // before the first search.
            BuildGridColumns(new System.Collections.Generic.List<(string code, string name)>());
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

            // Docked controls are laid out from the last added to the first, so the status bar,
            // toolbar and panel claim their edges before the grid fills the remaining space;
            // changing this order changes the layout.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false);
            PerformLayout();
        }

        // ──────────────────────────────────────────────────────────
        // UI 빌더 (다크 톤)
        // ──────────────────────────────────────────────────────────

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        /// <summary>
        /// Shared by all header labels and input boxes; being static, they are created once and
        /// never disposed.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>
        /// Adds a fixed 22-pixel-high header label above an input; width is chosen by the caller to
        /// cover the inputs below it.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        /// DropDownList keeps users from typing free text, so CodeOf always sees an item built as
        /// "code name".
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Configures a read-only, single full-row-select grid with dark headers and no add or
        /// delete row.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            DataGridViewCellStyle hd = g.ColumnHeadersDefaultCellStyle;
            hd.BackColor = Color.FromArgb(51, 68, 100);
            hd.ForeColor = Color.White;
            hd.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hd.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Maps the ContentAlignment used by callers to the grid's alignment; any value other than
        /// center or right becomes left.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment cs = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) cs = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) cs = DataGridViewContentAlignment.MiddleRight;
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = cs, ForeColor = Color.Black };
            return col;
        }

        /// <summary>
        /// Gives every toolbar button the same fixed 110x32 size, icon on the left and text on the
        /// right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Draws the letter centered in white on a 20x20 bitmap whose background is left unpainted;
        /// the caller owns the returned bitmap.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var f = new Font("굴림", 10f, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
            }
            return bmp;
        }

        /// <summary>
        /// Renders the toolbar with the flat DarkColors table below.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// Begin, middle and end use one color, so the toolbar background has no visible gradient.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components is disposed only when set; the controls are disposed through the
                // form's Controls collection by the base call.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Identifies the form to the MDI parent and derives the registry path.
        /// </summary>
        private readonly string _progId;
        private readonly string _regRoot;
        /// <summary>
        /// False until Shown, so Resize during construction and restore doesn't save bounds.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Reentrancy guard for the category cascade; true while code is changing combo items or
        /// selections.
        /// </summary>
        private bool _loadingSort;
        /// <summary>true = 박스 단위 수량 표시 모드(AppSetting.StockBoxDisp).</summary>
        private bool _qtyBoxMode;

        // ── Designer 필드 ──
        private IContainer components;
        private ToolStrip _tsMain;
        /// <summary>
        /// The Synchronized accessors lock on the form instance for each get and set.
        /// </summary>
        private ToolStrip tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain;[MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value; }
        private ToolStripButton _btnSearch;
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch;
            // Unhooks the old button before replacing it and hooks the new one, so a reassigned
            // button never keeps or duplicates its handler.
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; }
        }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; }
        }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; }
        }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }

        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY;
            // The date boxes share ymd_KeyDown for Enter navigation and txt_Enter for select-all
            // on focus.
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; } }
        }
        private TextBox _txtMM;
        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; } }
        }
        private TextBox _txtDD;
        private TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtDD;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; } _txtDD = value; if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; } }
        }
        private Button _btnCal;
        private Button btnCal
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnCal;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; }
        }
        private ComboBox _cboLot;
        private ComboBox cboLot
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _cboLot;
            // Both top-row combos run the search on Enter via cbo_KeyDown.
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_cboLot != null) _cboLot.KeyDown -= cbo_KeyDown; _cboLot = value; if (_cboLot != null) _cboLot.KeyDown += cbo_KeyDown; }
        }
        private ComboBox _cboSearch;
        private ComboBox cboSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSearch;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_cboSearch != null) _cboSearch.KeyDown -= cbo_KeyDown; _cboSearch = value; if (_cboSearch != null) _cboSearch.KeyDown += cbo_KeyDown; }
        }
        private Button _btnPrevDay;
        private Button btnPrevDay
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrevDay;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrevDay != null) _btnPrevDay.Click -= btnPrevDay_Click; _btnPrevDay = value; if (_btnPrevDay != null) _btnPrevDay.Click += btnPrevDay_Click; }
        }
        private Button _btnNextDay;
        private Button btnNextDay
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnNextDay;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnNextDay != null) _btnNextDay.Click -= btnNextDay_Click; _btnNextDay = value; if (_btnNextDay != null) _btnNextDay.Click += btnNextDay_Click; }
        }
        private ComboBox _cboSort1;
        private ComboBox cboSort1
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSort1;
            // Only the top two category levels have change handlers; the bottom level is read at
            // search time.
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_cboSort1 != null) _cboSort1.SelectedIndexChanged -= cboSort1_SelectedIndexChanged; _cboSort1 = value; if (_cboSort1 != null) _cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged; }
        }
        private ComboBox _cboSort2;
        private ComboBox cboSort2
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSort2;
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_cboSort2 != null) _cboSort2.SelectedIndexChanged -= cboSort2_SelectedIndexChanged; _cboSort2 = value; if (_cboSort2 != null) _cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged; }
        }
        private ComboBox _cboSort3;
        private ComboBox cboSort3 { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSort3; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboSort3 = value; }
        private TextBox _txtStJpNm;
        private TextBox txtStJpNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStJpNm;
            // The name box gets the Enter lookup, the code-clearing TextChanged and select-all on
            // focus.
            [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtStJpNm != null) { _txtStJpNm.KeyDown -= txtStJpNm_KeyDown; _txtStJpNm.TextChanged -= txtStJpNm_TextChanged; _txtStJpNm.Enter -= txt_Enter; } _txtStJpNm = value; if (_txtStJpNm != null) { _txtStJpNm.KeyDown += txtStJpNm_KeyDown; _txtStJpNm.TextChanged += txtStJpNm_TextChanged; _txtStJpNm.Enter += txt_Enter; } }
        }
        private TextBox _txtStJpCd;
        /// <summary>
        /// No handlers are hooked here; the code box is only written by the lookup and cleared by
        /// edits to the name.
        /// </summary>
        private TextBox txtStJpCd { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStJpCd; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtStJpCd = value; }
        private DataGridView _dgv;
        /// <summary>
        /// The grid is rebuilt on every search, but its instance is only assigned once during
        /// setup.
        /// </summary>
        private DataGridView dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value; }
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
    }
}
