/*
 * Builds a report form that loads per-customer balance and purchase amounts up to one date and
 * shows them in a main grid, with department subtotal rows, under a one-row totals grid. Rows come
 * from the local PurchaseService and repository, or from the API client when it is logged in. On
 * Load the form restores its saved bounds from the registry, fills the filter combos from table
 * WJ010 and sets the date boxes to today. ProSearch then reads those controls, groups consecutive
 * rows by department code and adds up subtotals and grand totals. Print and Excel export pass both
 * grids, with period and filter text, to GridReportHelper. Controls are created in code, and the
 * wrapper properties at the end hook their events as each control is assigned.
 */
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.ComponentModel;
using SylaFen;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmBUY010 : Form
    {
        public frmBUY010()
        {
            // InitializeComponent has an empty body and InitializeComponent_Impl builds every
            // control, so it must run before the Load handler below touches any of them.
            InitializeComponent();
            InitializeComponent_Impl();

            // 이벤트 수동 연결
            base.Load += Form_Load;
            base.Shown += Form_Shown;
            base.FormClosed += Form_FormClosed;
            base.Resize += Form_Resize;
        }

        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings
        /// reads this form's position and size.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY010";
        /// <summary>
        /// Set once the form is first shown. Until then Resize events, including any raised by
        /// SetBounds inside RestoreSettings, do not write to the registry.
        /// </summary>
        private bool _formShown = false;

        /// <summary>
        /// Maps each department combo display text ("code name") to its code, with the blank entry
        /// mapped to an empty code. LoadCombos rebuilds it and GetBuseCd reads it.
        /// </summary>
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Same mapping as _buseMap for the delivery-department combo, read by GetCarCd.
        /// </summary>
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        // ── 초기화 ────────────────────────────────────────────────────
        private void Form_Load(object sender, EventArgs e)
        {
            // No query runs here; the grids stay empty until F6 or the search button calls
            // ProSearch.
            RestoreSettings();
            LoadCombos();
            InitDate();
        }

        private void Form_Shown(object sender, EventArgs e) => _formShown = true;

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds of a minimized window are not stored, so the last non-minimized bounds stay
            // in the registry for the next open.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY010");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after first show, so the registry tracks the size even if
            // closing is skipped while minimized.
            if (_formShown && WindowState != FormWindowState.Minimized)
                SaveSettings();
        }

        /// <summary>
        /// Handles shortcut keys before the focused control sees them. A handled key returns true
        /// so it is not processed further; other keys go to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                // F9 and F10 pass the same arguments as the print and Excel toolbar buttons, so
                // both paths produce identical output.
                case Keys.F9: GridReportHelper.PrintBuy010Report(this, dgv, dgvHap, "미지급현황", BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.F10: GridReportHelper.ExcelExportBuy010(this, dgv, dgvHap, "미지급현황", BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.Escape: Close(); return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 날짜 초기화 ───────────────────────────────────────────────
        private void InitDate()
        {
            // Defaults the cut-off date to today, split into a four-digit year and two-digit month
            // and day.
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        // ── 콤보 로드 ─────────────────────────────────────────────────
        private void LoadCombos()
        {
            // Both department combos start with a blank item mapped to an empty code, which
            // ProSearch turns into a null filter.
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");

            cboCarCd.Items.Clear();
            _carMap.Clear();
            cboCarCd.Items.Add("");
            _carMap.Add("", "");

            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Dapper fills the value tuple by column position, so code_010 must stay the
                    // first selected column and name_010 the second.
                    foreach (var r in conn.Query<(string code, string name)>(
                        @"SELECT code_010, name_010 FROM WJ010
                          WHERE saup_010 = @S AND gubun_010 = 'P'
                          ORDER BY code_010", new { S = AppGlobals.SaupCd }))
                    {
                        // Trim drops the trailing space left by a blank name; for example, code
                        // "A1" with an empty name displays as "A1".
                        string display = (r.code + " " + r.name).Trim();
                        cboBuseCd.Items.Add(display);
                        // When two rows produce the same display text, only the first code is
                        // kept. The later duplicate still appears in the list but resolves to that
                        // first code.
                        if (!_buseMap.ContainsKey(display)) _buseMap.Add(display, r.code);
                    }

                    foreach (var r in conn.Query<(string code, string name)>(
                        @"SELECT code_010, name_010 FROM WJ010
                          WHERE saup_010 = @S AND gubun_010 = 'C'
                          ORDER BY code_010", new { S = AppGlobals.SaupCd }))
                    {
                        string display = (r.code + " " + r.name).Trim();
                        cboCarCd.Items.Add(display);
                        if (!_carMap.ContainsKey(display)) _carMap.Add(display, r.code);
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY010.LoadCombos", ex); }

            cboSearch.Items.Clear();
            // ProSearch sets MisuOnly only when index 1 is selected; index 0, the blank item,
            // clears it.
            cboSearch.Items.AddRange(new[] { "", "미지급" });
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
            // Each combo gets its default selection only after its items exist, so the indexes are
            // always in range.
            cboSearch.SelectedIndex = 1;
        }

        // ── 콤보 표시 → 코드 ──────────────────────────────────────────
        private string GetBuseCd()
        {
            // Resolves the combo text to a code, trying a map hit first and otherwise taking the
            // text before the first space. For example, "P01 Sales" gives "P01", while text with
            // no space is returned whole and blank text gives "".
            string txt = (cboBuseCd.Text ?? "").Trim();
            if (txt.Length == 0) return "";
            if (_buseMap.TryGetValue(txt, out string v)) return v;
            int sp = txt.IndexOf(' ');
            return sp > 0 ? txt.Substring(0, sp) : txt;
        }

        private string GetCarCd()
        {
            // Same rule as GetBuseCd, applied to the delivery-department combo and _carMap.
            string txt = (cboCarCd.Text ?? "").Trim();
            if (txt.Length == 0) return "";
            if (_carMap.TryGetValue(txt, out string v)) return v;
            int sp = txt.IndexOf(' ');
            return sp > 0 ? txt.Substring(0, sp) : txt;
        }

        // ── 조회 ──────────────────────────────────────────────────────
        private void ProSearch()
        {
            // The date is built from three text boxes. Month and day are each zero-padded to two
            // digits, and the whole is left-padded to 8 characters. For example, "2024"+"3"+"05"
            // gives "20240305".
            string aymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Codes are resolved before the try block; an empty code means no department filter.
            string buse = GetBuseCd();
            string car = GetCarCd();

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while both grids are rebuilt. The finally block resumes it
                // on every exit, including the early return for an empty result.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                // Empty department codes are sent as null rather than as empty strings.
                LedgerQuery q = new LedgerQuery
                {
                    Saup = SylaFen.AppGlobals.SaupCd,
                    EndYmd = aymd,
                    Buse = (buse.Length > 0 ? buse : null),
                    Car = (car.Length > 0 ? car : null),
                    MisuOnly = (cboSearch.SelectedIndex == 1),
                };

                IReadOnlyList<BuyMisuRow> rows;
                // Without an API login the query goes through the local PurchaseService and
                // repository. Otherwise it calls the API and blocks the UI thread until the task
                // completes, and an exception from the call lands in the catch below.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new PurchaseService(new PurchaseRepository((IDbConnectionProvider)WinFormsDbConnectionProvider.Instance)).GetMisu(q);
                else
                    rows = QuatafenApiClient.Instance.GetBuyMisuAsync(q).GetAwaiter().GetResult();

                // An empty result leaves both grids cleared and shows a message box; the return
                // still runs the finally block.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
                    return;
                }

                // The cur* values hold the running subtotal of the current department group, and
                // the grand* values hold totals over all rows.
                decimal curMisuG = 0, curMisuJ = 0, curSaleJ = 0, curSaleH = 0;
                decimal grandMisuG = 0, grandMisuJ = 0, grandSaleJ = 0, grandSaleH = 0;

                string prevBuse = "", prevName = "";
                for (int i = 0; i < rows.Count; i++)
                {
                    var r = rows[i];
                    // The trimmed department code is the grouping key; null becomes "" and forms
                    // its own group.
                    string buse2 = (r.busecd ?? "").Trim();
                    string name2 = (r.busenm ?? "").Trim();
                    // A blank department name falls back to its code for the subtotal label.
                    if (name2.Length == 0) name2 = buse2;
                    // Seeding prev from the first row stops the change check below from emitting a
                    // subtotal before any detail row.
                    if (i == 0) { prevBuse = buse2; prevName = name2; }

                    // Groups are formed only from consecutive rows. A subtotal is emitted each
                    // time the code changes, so rows must arrive sorted by department or one
                    // department yields several subtotal rows.
                    if (prevBuse != buse2)
                    {
                        AddSubRow($"<{prevName}>소계", curMisuG, curMisuJ, curSaleJ, curSaleH,
                                  Color.FromArgb(232, 240, 250));
                        // Subtotals reset after being written, so the current row starts the new
                        // group.
                        curMisuG = curMisuJ = curSaleJ = curSaleH = 0;
                    }

                    // Null amounts count as zero in both the display and the sums.
                    decimal hunmisu = r.hunmisu ?? 0, junmisu = r.junmisu ?? 0;
                    decimal junsale = r.junsale ?? 0, hunsale = r.hunsale ?? 0;
                    // Turnover days multiply junmisu divided by junsale by 30.5 and round to a
                    // whole number using decimal banker's rounding. For example, 1,000,000 /
                    // 2,000,000 × 30.5 = 15.25 rounds to 15. A zero junsale gives 0, which FmtN
                    // shows as blank.
                    decimal turnday = junsale != 0 ? Math.Round(junmisu / junsale * 30.5m, 0) : 0;

                    // The eight values follow the column order built for dgv in
                    // InitializeComponent_Impl: code, name, phone, four amounts and turnover.
                    dgv.Rows.Add(
                        (r.custcd ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        (r.telno1 ?? "").Trim(),
                        FmtN(hunmisu), FmtN(junmisu),
                        FmtN(junsale), FmtN(hunsale), FmtN(turnday));

                    curMisuG += hunmisu; curMisuJ += junmisu; curSaleJ += junsale; curSaleH += hunsale;
                    grandMisuG += hunmisu; grandMisuJ += junmisu; grandSaleJ += junsale; grandSaleH += hunsale;
                    prevBuse = buse2; prevName = name2;
                }

                // The loop emits a subtotal only when the code changes, so the last group's
                // subtotal is added here. Because rows is non-empty at this point, prevName
                // already holds the last group's name.
                AddSubRow($"<{prevName}>소계", curMisuG, curMisuJ, curSaleJ, curSaleH, Color.FromArgb(232, 240, 250));

                // The totals grid gets exactly one row, in the same amount order as dgvHap's four
                // columns.
                dgvHap.Rows.Add(FmtN(grandMisuG), FmtN(grandMisuJ), FmtN(grandSaleJ), FmtN(grandSaleH));
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                // Rows[0] is the row just added, because dgvHap was cleared at the start of the
                // search.
                var hs = dgvHap.Rows[0].DefaultCellStyle;
                hs.BackColor = Color.FromArgb(255, 245, 220);
                hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                hs.ForeColor = Color.Black;

                // The row count includes subtotal rows as well as customer rows.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
            }
            catch (Exception ex)
            {
                // On failure the grids may hold the rows added so far; the error is logged and its
                // message shown.
                ErrorLogger.Log("frmBUY010.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Appends a bold subtotal row in the given background color. The label goes in the name
        /// column, and the code, phone and turnover cells are left blank.
        /// </summary>
        private void AddSubRow(string label,
            decimal hun, decimal jun, decimal jsale, decimal hsale, Color bg)
        {
            int idx = dgv.Rows.Add("", label, "",
                FmtN(hun), FmtN(jun), FmtN(jsale), FmtN(hsale), "");
            var s = dgv.Rows[idx].DefaultCellStyle;
            s.BackColor = bg;
            s.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            s.ForeColor = Color.Black;
        }

        /// <summary>
        /// Null and zero both display as empty text. Other values get group separators and up to
        /// two decimals; for example, 1234567.5 gives "1,234,567.5" and 1000 gives "1,000".
        /// </summary>
        private static string FmtN(decimal? v) =>
            (!v.HasValue || v.Value == 0) ? "" : v.Value.ToString("#,##0.##");

        /// <summary>
        /// Non-nullable overload with the same rule; the plain decimal arguments used in this form
        /// bind here.
        /// </summary>
        private static string FmtN(decimal v) => (v == 0) ? "" : v.ToString("#,##0.##");

        // ── 리포트 문구 ───────────────────────────────────────────────
        private string BuildPeriodStr()
        {
            // Formats the date boxes for report headers; for example, "2024", "3" and "5" give
            // "2024-03-05". Unlike ProSearch, the year is not padded.
            string yy = txtYY.Text.Trim();
            string mm = txtMM.Text.Trim().PadLeft(2, '0');
            string dd = txtDD.Text.Trim().PadLeft(2, '0');
            return $"{yy}-{mm}-{dd}";
        }

        /// <summary>
        /// Lists only the filters whose combo text is non-blank, using the display text rather than
        /// resolved codes, joined by three spaces. With every filter blank the result is empty.
        /// </summary>
        private string BuildOptStr()
        {
            var parts = new List<string>();
            string buse = (cboBuseCd.Text ?? "").Trim();
            string car = (cboCarCd.Text ?? "").Trim();
            string state = (cboSearch.Text ?? "").Trim();
            if (buse.Length > 0) parts.Add("영업부서:" + buse);
            if (car.Length > 0) parts.Add("배송부서:" + car);
            if (state.Length > 0) parts.Add("미지급조건:" + state);
            return string.Join("   ", parts);
        }

        // ── 버튼 핸들러 ───────────────────────────────────────────────
        private void btnSearch_Click(object s, EventArgs e) => ProSearch();

        private void btnPrint_Click(object s, EventArgs e) =>
            GridReportHelper.PrintBuy010Report(this, dgv, dgvHap, "미지급현황", BuildPeriodStr(), BuildOptStr());

        private void btnExcel_Click(object s, EventArgs e) =>
            GridReportHelper.ExcelExportBuy010(this, dgv, dgvHap, "미지급현황", BuildPeriodStr(), BuildOptStr());

        private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object s, EventArgs e) => Close();

        // ── 엔터키 자동 이동 + 전체선택 ───────────────────────────────
        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            // Only Enter is handled here; SuppressKeyPress keeps the key from reaching the text
            // box as input.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter moves focus from year to month to day and selects the next box's text; in the
            // day box it does nothing more.
            TextBox[] boxes = { txtYY, txtMM, txtDD };
            for (int i = 0; i < boxes.Length; i++)
            {
                if (s == boxes[i])
                {
                    if (i + 1 < boxes.Length)
                    {
                        boxes[i + 1].Focus();
                        boxes[i + 1].SelectAll();
                    }
                    return;
                }
            }
        }

        private void txt_Enter(object s, EventArgs e)
        {
            if (s is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ── 레지스트리 ────────────────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it on the first save. All four values are
                // stored as DWORDs.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (k == null) return;

                    k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // Before the first save the key is absent, and the design-time size of
                    // 1300×800 stays in place.
                    if (k == null) return;

                    // Each missing value falls back separately: 1300×800 at (60, 60).
                    int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1300));
                    int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
                    int l = Conversions.ToInteger(k.GetValue("FORM_LEFT", 60));
                    int t = Conversions.ToInteger(k.GetValue("FORM_TOP", 60));
                    // Width and height are raised to MinimumSize, set to 1200×700 in
                    // InitializeComponent_Impl before Load runs. For example, a stored width of
                    // 1000 becomes 1200.
                    SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        #region UI 설계
        /// <summary>
        /// Creates each control through its wrapper property, whose setter attaches the click, key
        /// and focus handlers, then styles the controls and lays out the form.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new System.Windows.Forms.ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnDatePick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            cboSearch = new ComboBox();
            dgv = new DataGridView();
            dgvHap = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Form
            SuspendLayout();
            Text = "미지급현황";
            // This Tag is the same key Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMBUY010";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings clamps restored sizes to this minimum.
            MinimumSize = new Size(1200, 700);
            KeyPreview = true;
            Size = new Size(1300, 800);

            // 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // pnlSearch
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateInline(pnlSearch, "조회일자", 0, 1, 23,
                txtYY, txtMM, txtDD, btnDatePick);

            // With DropDownList the text is always one of the loaded items, so GetBuseCd normally
            // resolves it through the map.
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 152, 1, 23, cboBuseCd, 134);

            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 286, 1, 23, cboCarCd, 134);

            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "미지급조건", 420, 1, 23, cboSearch, 134);

            // dgvHap (상단 합계 그리드)
            ConfigGrid(dgvHap);
            dgvHap.Dock = DockStyle.Top;
            dgvHap.Height = 60;
            // The four totals columns line up with dgv's four amount columns, in the order
            // ProSearch adds the totals row.
            dgvHap.Columns.Add(NewCol("미지급금", 220, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("전월미지급금", 220, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("전월순매입", 220, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("당월순매입", 220, ContentAlignment.MiddleRight));
            foreach (DataGridViewColumn c in dgvHap.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // dgv 메인
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전화번호", 140, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("미지급금", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전월미지급금", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전월순매입", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("당월순매입", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("회전일", 70, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // statusBar
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Controls.Add 순서: Fill → Top(dgvHap) → Top(pnlSearch) → Top(tsMain) → Bottom(stBar)
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Applies the shared look to both grids: read-only, single full-row selection, no row
        /// headers and no user-added or user-deleted rows.
        /// </summary>
        private void ConfigGrid(DataGridView g)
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
            g.RowTemplate.Height = 28;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight carry over; any other ContentAlignment becomes
            // MiddleLeft.
            var dgvAlign = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = dgvAlign,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>
        /// Gives each toolbar button a fixed 110×36 size with white text on its own background
        /// color; AutoSize is turned off so the size holds.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base.Dispose runs even if disposing the components
            // container throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox _txtMM;
        private TextBox _txtDD;
        private Button _btnDatePick;
        private ComboBox _cboBuseCd;
        private ComboBox _cboCarCd;
        private ComboBox _cboSearch;
        private DataGridView _dgv;
        private DataGridView _dgvHap;
        private System.Windows.Forms.StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ToolStrip tsMain
        {
            // The Synchronized attribute makes each get and set lock on this form instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _tsMain;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }
        /// <summary>
        /// The setter removes the Click handler from the old button and adds it to the new one.
        /// Assigning the button in InitializeComponent_Impl is therefore what wires
        /// btnSearch_Click, and the same pattern covers the other toolbar buttons.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= new EventHandler(btnSearch_Click);
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += new EventHandler(btnSearch_Click);
            }
        }
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= new EventHandler(btnPrint_Click);
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += new EventHandler(btnPrint_Click);
            }
        }
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= new EventHandler(btnExcel_Click);
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += new EventHandler(btnExcel_Click);
            }
        }
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= new EventHandler(btnPrintSetup_Click);
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click);
            }
        }
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= new EventHandler(btnClose_Click);
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += new EventHandler(btnClose_Click);
            }
        }
        /// <summary>
        /// The setter moves both the Enter-key navigation and the select-all-on-focus handlers to
        /// the assigned box; txtMM and txtDD follow the same pattern.
        /// </summary>
        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null)
                {
                    _txtYY.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                    _txtYY.Enter -= new EventHandler(txt_Enter);
                }
                _txtYY = value;
                if (_txtYY != null)
                {
                    _txtYY.KeyDown += new KeyEventHandler(ymd_KeyDown);
                    _txtYY.Enter += new EventHandler(txt_Enter);
                }
            }
        }
        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null)
                {
                    _txtMM.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                    _txtMM.Enter -= new EventHandler(txt_Enter);
                }
                _txtMM = value;
                if (_txtMM != null)
                {
                    _txtMM.KeyDown += new KeyEventHandler(ymd_KeyDown);
                    _txtMM.Enter += new EventHandler(txt_Enter);
                }
            }
        }
        private TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null)
                {
                    _txtDD.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                    _txtDD.Enter -= new EventHandler(txt_Enter);
                }
                _txtDD = value;
                if (_txtDD != null)
                {
                    _txtDD.KeyDown += new KeyEventHandler(ymd_KeyDown);
                    _txtDD.Enter += new EventHandler(txt_Enter);
                }
            }
        }
        private Button btnDatePick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnDatePick;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _btnDatePick = value;
        }
        private ComboBox cboBuseCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboBuseCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboBuseCd = value;
        }
        private ComboBox cboCarCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboCarCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboCarCd = value;
        }
        private ComboBox cboSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboSearch;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboSearch = value;
        }
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }
        private DataGridView dgvHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgvHap;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgvHap = value;
        }
        #endregion UI 설계
    }
}
