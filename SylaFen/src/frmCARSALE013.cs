/*
 * Lists sales detail rows from CAR120 for a date range, joined with item data from WJ020 and
 * customer names from CAR030, and narrows them by the condition picked in the combo box: below
 * cost, zero purchase price, or totals that do not match their quantities. On load the form
 * restores its bounds from the registry, hides toolbar buttons the permission key does not allow,
 * fills the combo and sets default dates. ProSearch builds a yyyyMMdd range and runs
 * QueryBelowCost through Dapper. It then writes one grid row per record, followed by a subtotal
 * row and a total row. Print and Excel pass that grid, with period and condition strings, to
 * GridReportHelper. Window bounds are written back to the registry on resize once the form has
 * been shown, and on close unless it is minimized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core;
using SylaFen.Core.Models;

namespace SylaFen
{
    /// <summary>
    /// frmCARSALE013.frm (Form1) — 원가이하매출(차량).
    /// - MdiParent 기반 open (VB6 frmList.LoadForm 패턴)
    /// - SQL Server (Dapper — QuatafenData 패턴)
    /// - 차량 버전: CAR030(거래처 차량) + CAR120(운반비 차수 행)
    /// </summary>
    public class frmCARSALE013 : Form
    {
        /// <summary>
        /// PROG_ID is the key handed to CarFormHelper.GetUseKey for permissions. REG_ROOT is the
        /// subkey under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the window
        /// bounds.
        /// </summary>
        private const string PROG_ID = "frmCARSALE013";
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARSALE013";

        /// <summary>
        /// Becomes true only after the first Shown event. Until then Form_Resize does nothing, so
        /// the size changes made during construction and by RestoreSettings are not written back as
        /// saved bounds.
        /// </summary>
        private bool _formShown;

        public frmCARSALE013()
        {
            // Controls are created before the handlers are attached, because Form_Load and every
            // handler reach these fields directly.
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored before the form is first shown. The combo and date boxes are
            // filled before any search can read SelectedIndex or the date texts.
            RestoreSettings();
            ApplyPerm();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object? sender, EventArgs e) => _formShown = true;

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Bounds of a minimized window do not describe a usable position, so they are not
            // saved. The last saved values stay in the registry instead.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        private void ApplyPerm()
        {
            // A null or empty key returns early and leaves every toolbar button visible as built.
            string key = CarFormHelper.GetUseKey(PROG_ID);
            if (string.IsNullOrEmpty(key)) return;
            // Bit 1 allows search, bit 5 print and print setup, bit 6 Excel. The function keys in
            // ProcessCmdKey follow the same buttons.
            btnSearch.Visible = CarFormHelper.HasBit(key, 1);
            btnPrint.Visible = CarFormHelper.HasBit(key, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(key, 5);
            btnExcel.Visible = CarFormHelper.HasBit(key, 6);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // Each handled key returns true even when its button is hidden, so the key is
                // consumed either way. Available follows the Visible value set by ApplyPerm, so a
                // button the permission key hides also disables its shortcut.
                case Keys.F6: if (btnSearch.Available) ProSearch(); return true;
                case Keys.F9: if (btnPrint.Available) GridReportHelper.PrintSale013Report(this, dgv, null,
                    "원가이하매출", BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExportSale013(this, dgv, null,
                    "원가이하매출", BuildPeriodStr(), BuildOptStr()); return true;
                // Escape closes the form regardless of permissions.
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>초기 날짜: 당월 1일 ~ 오늘</summary>
        private void InitDateInputs()
        {
            // The default range runs from the first of the current month to today. For example, on
            // the 17th the boxes hold day 01 to day 17 of the same month and year.
            DateTime now = DateTime.Now;
            DateTime firstDay = new DateTime(now.Year, now.Month, 1);
            txtStYY.Text = firstDay.ToString("yyyy");
            txtStMM.Text = firstDay.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        private void LoadCombos()
        {
            cboSearch.Items.Clear();
            // The item order is part of the query. SelectedIndex is passed unchanged as
            // costFilter, so index 0 adds no filter, 1 selects below cost, 2 selects zero cost and
            // 3 selects mismatches. Reordering these items changes which SQL runs.
            cboSearch.Items.AddRange(new object[] { "", "원가이하", "원가 0", "불일치자료" });
            cboSearch.SelectedIndex = 1;
        }

        // ==================== 조회 SQL ====================

        private List<Sale013Row> QueryBelowCost(string saup, string stYmd, string edYmd, int costFilter)
        {
            // The LEFT JOIN to WJ020 keeps sale rows that have no item master; their item columns
            // come back null and show as empty. The INNER JOIN to CAR030 drops rows whose customer
            // is not registered under the same saup. Column names and the ymd alias must match
            // Sale013Row properties for Dapper to map them.
            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030, ");
            sb.Append("       t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
            sb.Append("       t.totqty_120, t.ibeaga_120, t.sleaga_120, ");
            sb.Append("       t.amt_120, t.vat_120, t.hap_120, t.gubun_120 ");
            sb.Append("  FROM CAR120 t LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            sb.Append("  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
            // BETWEEN includes both ends, so sales on the start day and on the end day are both
            // returned. @S is bound once but used in the join and in the WHERE clause.
            sb.Append(" WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ");

            // 0:전체 / 1:원가이하 / 2:원가0 / 3:불일치(박스수량 기반 vs 총수량 기반 차이)
            switch (costFilter)
            {
                // Rows where the purchase price equals the sale price also count as below cost.
                // Rows whose total is zero are excluded. Example: ibeaga 1,000, sleaga 1,000, hap
                // 5,000 is listed, while the same prices with hap 0 are not.
                case 1: sb.Append(" AND t.ibeaga_120 >= t.sleaga_120 AND t.hap_120 <> 0 "); break;
                // Only rows with a zero purchase unit price are selected, whatever their sale
                // price.
                case 2: sb.Append(" AND t.ibeaga_120 = 0 "); break;
                // The total is recomputed from box and piece quantities and compared with hap.
                // Example: 2 boxes at 10,000 plus 3 pieces at 500 gives 21,500, so a row with hap
                // 22,000 is listed. Index 0, or -1 with no selection, adds no condition and
                // returns every row in the range.
                case 3: sb.Append(" AND (t.boxqty_120 * t.slboxga_120 + t.eaqty_120 * t.sleaga_120) <> t.hap_120 "); break;
            }
            // Rows are sorted by date, customer, junno and seq, which keeps the lines of one slip
            // together and in order.
            sb.Append(" ORDER BY t.ymd_120, t.custcd_120, t.junno_120, t.seq_120 ASC");

            // The connection is disposed when the method returns. Dapper opens a closed connection
            // for the duration of the query.
            using var conn = DbHelper.GetMainConnection();
            return conn.Query<Sale013Row>(sb.ToString(),
                new { S = saup, ST = stYmd, ED = edYmd }).AsList();
        }

        // ==================== 조회 ====================

        private void ProSearch()
        {
            // Month and day are each padded to two digits before the parts are joined into yyyyMMdd.
            string stYmd = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
            string edYmd = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
            // A null saup code becomes an empty string before it is bound as @S.
            string saup = (AppGlobals.CarSaupCD ?? "").Trim();
            // The combo's index goes straight to QueryBelowCost as the filter number; see
            // LoadCombos for the order.
            int modeIdx = cboSearch.SelectedIndex;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added. The finally block resumes it and
                // restores the cursor on every exit path, including the early return and
                // exceptions.
                dgv.SuspendLayout();
                // The grid is cleared before the query runs, so an empty or failed search does not
                // leave the previous results on screen.
                dgv.Rows.Clear();

                var list = QueryBelowCost(saup, stYmd, edYmd, modeIdx);

                if (list.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Totals are kept as decimal. Null amounts add zero.
                decimal tamt = 0, tvat = 0, thap = 0;
                foreach (var it in list)
                {
                    // 구분 필드: 공백/'매출'은 표시 안 함, 그 외는 표시
                    string gub = (it.gubun_120 ?? "").Trim();
                    // Example: a gubun of "매출" or blank shows an empty cell, while any other value
                    // is shown trimmed.
                    string gubDisp = string.IsNullOrEmpty(gub) || gub == "매출" ? "" : gub;
                    // Argument order must follow the 14 columns added in InitializeComponent_Impl.
                    // Numeric cells go through FmtN, so zeros appear blank.
                    dgv.Rows.Add(
                        FormatYmdShort((it.ymd ?? "").Trim()),
                        (it.custcd_120 ?? "").Trim(),
                        (it.sangho_030 ?? "").Trim(),
                        (it.jpcd_120 ?? "").Trim(),
                        (it.jpnm_020 ?? "").Trim(),
                        (it.unit_020 ?? "").Trim(),
                        (it.danwi_020 ?? "").Trim(),
                        FmtN(it.totqty_120),
                        FmtN(it.ibeaga_120),
                        FmtN(it.sleaga_120),
                        FmtN(it.amt_120),
                        FmtN(it.vat_120),
                        FmtN(it.hap_120),
                        gubDisp);
                    tamt += it.amt_120 ?? 0;
                    tvat += it.vat_120 ?? 0;
                    thap += it.hap_120 ?? 0;
                }

                // 소계 행
                int subIdx = dgv.Rows.Add("", "", "", "", "", "", "소계",
                    "", "", "", FmtN(tamt), FmtN(tvat), FmtN(thap), "");
                // The subtotal and total rows carry the same three sums, because every row belongs
                // to one group. They differ only in background color and font.
                var subStyle = dgv.Rows[subIdx].DefaultCellStyle;
                subStyle.BackColor = Color.FromArgb(245, 250, 240);
                subStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                subStyle.ForeColor = Color.Black;

                // 합계 행
                int sumIdx = dgv.Rows.Add("", "", "", "", "", "", "합계",
                    "", "", "", FmtN(tamt), FmtN(tvat), FmtN(thap), "");
                var sumStyle = dgv.Rows[sumIdx].DefaultCellStyle;
                sumStyle.BackColor = Color.FromArgb(255, 245, 220);
                // A new Font object is created for the total row on every search.
                sumStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
                sumStyle.ForeColor = Color.Black;

                // Two is subtracted for the subtotal and total rows. Example: 37 records give 39
                // grid rows, and the label shows 37건.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count - 2:#,##0}건";
            }
            catch (Exception ex)
            {
                // The error is logged and shown to the user. Rows added before the failure stay in
                // the grid.
                ErrorLogger.Log("frmCARSALE013.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ==================== 그리드 포맷 ====================

        private static string FormatYmdShort(string ymd)
        {
            // A value shorter than eight characters, including an empty one, is returned
            // unchanged.
            if (ymd == null || ymd.Length < 8) return ymd;
            // Strings.Mid is 1-based, so characters 5–6 and 7–8 of yyyyMMdd become MM-dd.
            return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
        }

        private static string FmtN(decimal? v)
        {
            // Null and zero both show blank. Otherwise the value gets thousands separators and at
            // most two decimals: 1234.5 becomes "1,234.5" and 1234.567 becomes "1,234.57".
            if (v == null || v.Value == 0) return "";
            return v.Value.ToString("#,##0.##");
        }

        /// <summary>
        /// Overload used for the non-nullable subtotal and total sums, with the same blank-for-zero
        /// rule.
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // ==================== 인쇄 제목 라인 ====================

        private string BuildPeriodStr()
        {
            // The parts are padded the same way as in ProSearch. The boxes are read at print time,
            // so the heading shows whatever the boxes hold then, not necessarily the range last
            // searched.
            string sy = txtStYY.Text.Trim(); string sm = txtStMM.Text.Trim().PadLeft(2, '0'); string sd = txtStDD.Text.Trim().PadLeft(2, '0');
            string ey = txtEdYY.Text.Trim(); string em = txtEdMM.Text.Trim().PadLeft(2, '0'); string ed = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{sy}-{sm}-{sd} ~ {ey}-{em}-{ed}";
        }

        private string BuildOptStr()
        {
            var parts = new System.Collections.Generic.List<string>();
            // Index 0 has empty text, so no condition part is added and the result is an empty
            // string. Otherwise the result looks like "조건:원가이하".
            string w = (cboSearch.Text ?? "").Trim();
            if (w.Length > 0) parts.Add("조건:" + w);
            return string.Join("   ", parts);
        }

        // ==================== 이벤트 ====================

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Runs the same call as F9, and the Excel handler on the next line runs the same call as
        /// F10, so the toolbar and keys produce identical output.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintSale013Report(this, dgv, null, "원가이하매출", BuildPeriodStr(), BuildOptStr());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportSale013(this, dgv, null, "원가이하매출", BuildPeriodStr(), BuildOptStr());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ==================== 날짜 자동 이동 ====================

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus through the six date boxes in order. The last box, the end day,
            // keeps focus.
            if (e.KeyCode != Keys.Enter) return;
            // Suppressing the key press stops Enter from reaching the text box as a character.
            e.SuppressKeyPress = true;
            var arr = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
            for (int k = 0; k < arr.Length; k++)
                if (sender == arr[k])
                {
                    if (k + 1 < arr.Length) { arr[k + 1].Focus(); arr[k + 1].SelectAll(); }
                    return;
                }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so that it runs after focus handling finishes.
            // A selection set during Enter can otherwise be replaced, for example by the caret
            // placed by a mouse click.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ==================== 레지스트리 ====================

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it when it does not exist yet.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                // The four bounds are stored as DWORD values, which RestoreSettings reads back
                // through Conversions.ToInteger.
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
                // OpenSubKey returns null when nothing has been saved yet. In that case the
                // 1500×800 size set in InitializeComponent_Impl is kept.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // The defaults apply to any single value that is missing from an existing key.
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                // Width and height are raised to MinimumSize (1400×700), so a stored width of 1200
                // becomes 1400. Left and top are used as stored.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ==================== UI 초기화 ====================

        private ToolStrip tsMain = null!;
        private ToolStripButton btnSearch = null!, btnPrint = null!, btnExcel = null!,
                                btnPrintSetup = null!, btnClose = null!;

        private Panel pnlSearch = null!;
        private TextBox txtStYY = null!, txtStMM = null!, txtStDD = null!;
        private TextBox txtEdYY = null!, txtEdMM = null!, txtEdDD = null!;
        private Button btnStPick = null!, btnEdPick = null!;
        // 조회조건 (원가이하/원가0/불일치 필터)
        private ComboBox cboSearch = null!;

        private DataGridView dgv = null!;
        private StatusStrip stBar = null!;
        private ToolStripStatusLabel lblStatus = null!;

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            pnlSearch = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            cboSearch = new ComboBox();

            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            // Paired with ResumeLayout and PerformLayout at the end, so the form is laid out once
            // after all controls are added.
            SuspendLayout();

            // Form
            this.Text = "원가이하매출(차량)";
            this.Tag = "FRMCARSALE013";
            this.BackColor = Color.FromArgb(240, 242, 248);
            // With scaling off, the pixel sizes and positions set here are not scaled to the
            // display's DPI.
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1400, 700);
            this.KeyPreview = true;
            this.Size = new Size(1500, 800);

            // 상단 도구
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose
            });
            // These Click handlers run the same actions as the keys handled in ProcessCmdKey.
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;

            // 검색 패널
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간",
                0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건",
                328, 1, 23, cboSearch, 134);

            pnlSearch.Height = 48;

            // Every date box gets Enter-to-next navigation and select-all on focus.
            foreach (var tx in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                tx.KeyDown += ymd_KeyDown;
                tx.Enter += txt_Enter;
            }

            // 그리드 (원가이하매출 14컬럼)
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("일자", 55, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드", 65, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번", 60, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("총수량", 65, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입단가", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출단가", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic sorting stops header clicks from sorting the grid, which keeps the
            // subtotal and total rows at the bottom.
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is applied in reverse order of addition. The status bar, added last, takes
            // the bottom edge first, then the toolbar the top, then the search panel below the
            // toolbar, and the grid fills the rest.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            ResumeLayout(false);
            PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            // Read-only, with no user-added or user-deleted rows, so the grid changes only when
            // ProSearch fills it.
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 26;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100);
            h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Alternate rows use the same white background as other rows, so the grid shows no
            // striping.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            var align2 = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) align2 = DataGridViewContentAlignment.MiddleCenter;
            if (align == ContentAlignment.MiddleRight) align2 = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align2,
                    ForeColor = Color.Black
                }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            // AutoSize is turned off so that the fixed 110×36 size takes effect.
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
    }
}
