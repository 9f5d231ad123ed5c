/*
 * Shows twelve months of purchase totals, payments and outstanding balance for the current site
 * (AppGlobals.SaupCd), ending at the entered year and month, optionally narrowed to one department
 * and one supplier. Load restores the saved window bounds from the registry, fills the department
 * list from WJ010 and sets the current year and month. F6, the search button, Enter in the code
 * box or a confirmed supplier pick all run ProSearch. ProSearch builds the twelve month keys, runs
 * two grouped queries on WJ320, merges their results by month key and writes twelve month rows, a
 * total row and an average row. Window bounds are written back on resize once the form is shown,
 * and on close unless minimized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// 년간매입현황 (frmBUY021).
/// WJ010 부서 + WJ030 매입처(custgb='매입처'/'매출입') + WJ320 월별 집계 (12개월 시계열).
///   ibhap = SUM(ibhap_320+ibbphap_320), ibgum = SUM(ibcash_320+ibbill_320)
///   misu  = SUM(ibhap_320+ibbphap_320 - ibcash_320 - ibbill_320 - ibhalin_320)
/// </summary>
public class frmBUY021 : Form
{
    /// <summary>
    /// Per-form key under HKEY_CURRENT_USER that holds the last window position and size.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY021";
    /// <summary>
    /// Stays false until Shown, so the SetBounds call in RestoreSettings during Load does not
    /// trigger a save through Form_Resize.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Shared by all header labels, so each one does not allocate its own font.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

    public frmBUY021()
    {
        InitializeComponent();
        this.Load       += Form_Load;
        this.Shown      += Form_Shown;
        this.FormClosed += Form_FormClosed;
        this.Resize     += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored before the combo and default values are filled, so the form opens at
        // its saved size.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized form reports placeholder bounds, so they are not persisted.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMBUY021");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on, so Escape and F6 reach this override from any focused control.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape) { Close(); return true; }
        if (keyData == Keys.F6)     { ProSearch();  return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Defaults the search to the current year (four digits) and month (two digits, zero-padded).
    /// </summary>
    private void InitDefaults()
    {
        DateTime today = DateTime.Now;
        txtYY.Text = today.ToString("yyyy");
        txtMM.Text = today.ToString("MM");
    }

    // ════════════════════════ 콤보 로딩 ════════════════════════
    private void LoadCombos()
    {
        // Index 0 is always a blank entry, meaning "all departments"; it stays selected even if
        // the query fails.
        cboBuse.Items.Clear();
        cboBuse.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            const string sql =
                @"SELECT code_010, name_010
                  FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010";
            // Each item is "code name", trimmed; CodeOf later takes the text before the first
            // space as the department code.
            var rows = conn.Query<(string code_010, string name_010)>(sql, new { S = AppGlobals.SaupCd }).AsList();
            foreach (var r in rows)
                cboBuse.Items.Add((r.code_010 + " " + r.name_010).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUY021.LoadCombos", ex); }
        cboBuse.SelectedIndex = 0;
    }

    private void txtYY_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves through year, month, department and supplier name, like a tab order.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
    }

    private void txtMM_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboBuse.Focus(); }
    }

    private void cboBuse_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCustNm.Focus(); txtCustNm.SelectAll(); }
    }

    private void btnCal_Click(object sender, EventArgs e)
    {
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }
        // F1 also sets Handled, so no other handler acts on the key.
        if (e.KeyCode == Keys.F1)    { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); return; }
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name also clears the read-only code, so the next search is not filtered to
        // a stale supplier.
        txtCustCd.Text = "";
    }

    private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
    }

    /// <summary>
    /// Looks up a supplier from the name box and, on a confirmed pick, fills name and code and runs
    /// the search at once.
    /// </summary>
    private void DoCustSearch()
    {
        string kw = (txtCustNm.Text ?? "").Trim();
        // An empty keyword only refocuses the name box; no query runs.
        if (kw.Length == 0) { txtCustNm.Focus(); return; }

        try
        {
            // A count query runs first, so the picker dialog opens only when at least one supplier
            // row matches.
            if (!CustExists(kw))
            {
                MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCustNm.SelectAll();
                return;
            }

            var result = CustSearchHelper.Search(kw, "매입처", "", this);
            // A null result leaves both boxes unchanged.
            if (result == null) return;

            // The name must be set before the code: setting the name fires TextChanged, which
            // clears the code box.
            txtCustNm.Text = result.Sangho;
            txtCustCd.Text = result.CustCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUY021.DoCustSearch", ex); }
    }

    /// <summary>
    /// Counts WJ030 rows of this site whose code equals the keyword or whose name contains it,
    /// limited to suppliers typed '매입처' or '매출입'.
    /// </summary>
    private bool CustExists(string kw)
    {
        if (string.IsNullOrWhiteSpace(kw)) return false;
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // 매입처: custgb_030 = '매입처' OR '매출입'
            const string sql =
                @"SELECT COUNT(*) FROM WJ030 
                  WHERE saup_030 = @S 
                    AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                    AND (custgb_030 = '매입처' OR custgb_030 = '매출입')";
            // If the count query throws, the method returns true, so the picker dialog still
            // opens.
            return conn.ExecuteScalar<int>(sql, new { S = AppGlobals.SaupCd, K = kw,
                                                       KL = "%" + kw + "%" }) > 0;
        }
        catch { return true; }
    }

    // ════════════════════════ 조회 ════════════════════════
    private void ProSearch()
    {
        // Unparsable text yields 0, which fails the range check below.
        int yy = Val4(txtYY.Text);
        int mm = Val2(txtMM.Text);
        if (yy < 1900 || yy > 2999 || mm < 1 || mm > 12)
        { MessageBox.Show("조회 년월을 확인하세요.", Text); return; }

        // Empty code means all suppliers; empty department means all departments.
        string custCd = SS(txtCustCd.Text);
        string buseCd = CodeOf(cboBuse);

        // 12개월 시계열: 기준월을 포함한 최근 12개월
        int sy, sm;
        // The window is the twelve months ending at the chosen month: for year Y and month 3 it
        // starts at (Y-1)04; for month 12 it starts at Y01 of the same year.
        if (mm == 12) { sy = yy; sm = 01; }
        else          { sy = yy - 1; sm = mm + 1; }
        var months = new string[12];
        int yW = sy, mW = sm;
        for (int k = 0; k <= 11; k++)
        {
            // Keys are "yyyyMM", matching SUBSTRING(ymd_320,1,6), so BETWEEN compares them as text
            // in calendar order.
            months[k] = yW.ToString("0000") + mW.ToString("00");
            mW++; if (mW > 12) { mW = 1; yW++; }
        }
        // from and to are the first and last keys, used as @ST and @ED.
        string from = months[0], to = months[11];

        try
        {
            Cursor = Cursors.WaitCursor;
            // Rows are cleared inside the layout suspension; the finally block resumes layout and
            // resets the cursor even if a query throws.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // Always limits WJ320 rows to supplier codes whose WJ030 type is '매입처' or '매출입',
            // adding the department condition only when one is chosen.
            string custcdFilter =
                " custcd_320 IN (SELECT custcd_030 FROM WJ030 WHERE (custgb_030='매입처' OR custgb_030='매출입')";
            if (buseCd.Length > 0) custcdFilter += " AND buse_030=@buse";
            custcdFilter += ")";
            // The @code condition is added only when the read-only code box holds a value.
            string codeFilter = custCd.Length > 0 ? " AND custcd_320=@code" : "";

            // Purchase and payment amounts per month; rows whose day part is '00' are skipped
            // here, and misu is a zero placeholder so both queries map to MonthAgg.
            string sqlIbhap =
               @"SELECT SUBSTRING(ymd_320,1,6) AS ym,
                        SUM(ibhap_320 + ibbphap_320)  AS ibhap,
                        SUM(ibcash_320 + ibbill_320)  AS ibgum,
                        CAST(0 AS numeric(18,3))       AS misu
                 FROM WJ320
                 WHERE saup_320=@S AND SUBSTRING(ymd_320,1,6) BETWEEN @ST AND @ED
                   AND SUBSTRING(ymd_320,7,2) <> '00'" + codeFilter +
               @"   AND" + custcdFilter +
               @" GROUP BY SUBSTRING(ymd_320,1,6)";

            // Balance per month: purchases minus cash, bills and discounts; unlike the amount
            // query, rows with day '00' are included.
            string sqlMisu =
               @"SELECT SUBSTRING(ymd_320,1,6) AS ym,
                        CAST(0 AS numeric(18,3)) AS ibhap,
                        CAST(0 AS numeric(18,3)) AS ibgum,
                        SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibbill_320 - ibhalin_320) AS misu
                 FROM WJ320
                 WHERE saup_320=@S AND SUBSTRING(ymd_320,1,6) BETWEEN @ST AND @ED" + codeFilter +
               @"   AND" + custcdFilter +
               @" GROUP BY SUBSTRING(ymd_320,1,6)";

            var ibhapByMonth = new Dictionary<string, MonthAgg>(StringComparer.Ordinal);
            var misuByMonth  = new Dictionary<string, decimal>(StringComparer.Ordinal);
            using (var conn = DbHelper.GetMainConnection())
            {
                var p = new { S = AppGlobals.SaupCd, ST = from, ED = to, code = custCd, buse = buseCd };
                // Month keys are trimmed before use; a blank key is dropped.
                foreach (var r in conn.Query<MonthAgg>(sqlIbhap, p).AsList())
                    if (SS(r.ym).Length > 0) ibhapByMonth[SS(r.ym)] = r;
                foreach (var r in conn.Query<MonthAgg>(sqlMisu, p).AsList())
                    if (SS(r.ym).Length > 0) misuByMonth[SS(r.ym)] = r.misu ?? 0m;
            }

            decimal sS = 0, sJ = 0, sM = 0;
            // Walks the fixed twelve keys rather than the query results, so months with no data
            // still get a row with zeros.
            for (int k = 0; k <= 11; k++)
            {
                string ym = months[k];
                decimal hap = 0, gum = 0, misu = 0;
                if (ibhapByMonth.TryGetValue(ym, out var r0))
                { hap = r0.ibhap ?? 0m; gum = r0.ibgum ?? 0m; }
                // When the month is missing, TryGetValue sets misu to 0.
                misuByMonth.TryGetValue(ym, out misu);

                sS += hap; sJ += gum; sM += misu;
                // The first column shows the key as "yyyy년 MM월".
                dgv.Rows.Add(ym.Substring(0,4) + "년 " + ym.Substring(4,2) + "월",
                             FmtN(hap), FmtN(gum), FmtN(misu));
            }

            // 합계
            int totalRow = dgv.Rows.Add("합계", FmtN(sS), FmtN(sJ), FmtN(sM));
            // Row styles are set by index, so the total and average rows differ from the striped
            // month rows.
            var totalDs = dgv.Rows[totalRow].DefaultCellStyle;
            totalDs.BackColor = Color.FromArgb(220, 226, 240);
            totalDs.Font = AppFontManager.GridRowFont(FontStyle.Bold);

            // 평균 = 합계 / 12
            int avgRow = dgv.Rows.Add("평균",
                FmtN(decimal.Round(sS / 12, 0)),
                FmtN(decimal.Round(sJ / 12, 0)),
                FmtN(decimal.Round(sM / 12, 0)));
            // Averages always divide by 12, empty months included; decimal.Round uses banker's
            // rounding, so 30 / 12 = 2.5 rounds to 2.
            var avgDs = dgv.Rows[avgRow].DefaultCellStyle;
            avgDs.BackColor = Color.FromArgb(236, 240, 248);
            avgDs.Font = new Font("굴림", 10f, FontStyle.Bold);

            // Reports the searched range as the first and last month keys.
            lblStatus.Text = "  조회 완료 — " + months[0] + " ~ " + months[11];
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY021.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>Dapper 매핑 전용 DTO.</summary>
    private class MonthAgg
    {
        /// <summary>
        /// Maps the ym column; the amounts are nullable, and a null is read as 0 when building
        /// rows.
        /// </summary>
        public string ym    { get; set; }
        public decimal? ibhap { get; set; }
        public decimal? ibgum { get; set; }
        public decimal? misu  { get; set; }
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // After any successful search the grid holds 14 rows, so this guard only stops an
        // unsearched or cleared grid.
        if (dgv.Rows.Count == 0)
        { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
        // The report title uses the text of the year and month boxes, not the computed range.
        string ym = "년간매입현황 " + SS(txtYY.Text) + "/" + SS(txtMM.Text);
        GridReportHelper.PrintGrid(this, dgv, ym);
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0)
        { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        string ym = "년간매입현황 " + SS(txtYY.Text) + "/" + SS(txtMM.Text);
        GridReportHelper.ExcelExport(this, dgv, ym);
    }

    private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e)    => Close();

    // ════════════════════════ 유틸 ════════════════════════
    private static int Val4(string s) { int.TryParse(SS(s), out int v); return v; }
    private static int Val2(string s) { int.TryParse(SS(s), out int v); return v; }
    /// <summary>
    /// Returns the text before the first space, e.g. "101 Sales" gives "101"; text with no space is
    /// returned whole, blank text gives "".
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t.Substring(0, sp) : t).Trim();
    }
    private static string SS(string s) => (s ?? "").Trim();
    /// <summary>
    /// Zero is shown as blank; other values get thousands separators and up to two decimals, e.g.
    /// 1234.5 gives "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ════════════════════════ 레지스트리 ════════════════════════
    private void SaveSettings()
    {
        // Any registry error is swallowed, so saving bounds never interrupts resize or close.
        try
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Each stored value falls back to a default when absent; width and height are then
            // clamped to at least MinimumSize.
            int x = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT",   40));
            int y = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP",    40));
            int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH",  MinimumSize.Width));
            int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", MinimumSize.Height));
            SetBounds(x, y, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    #region 화면 구성

    /// <summary>
    /// Builds the controls and wires every event handler before layout starts.
    /// </summary>
    private void InitializeComponent()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnSettings = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        cboBuse = new ComboBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnSearch.Click       += btnSearch_Click;
        btnPrint.Click        += btnPrint_Click;
        btnExcel.Click        += btnExcel_Click;
        btnSettings.Click     += btnSettings_Click;
        btnClose.Click        += btnClose_Click;
        txtYY.KeyDown         += txtYY_KeyDown;
        txtMM.KeyDown         += txtMM_KeyDown;
        btnCal.Click          += btnCal_Click;
        cboBuse.KeyDown       += cboBuse_KeyDown;
        txtCustNm.KeyDown     += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustCd.KeyDown     += txtCustCd_KeyDown;
        btnPickCust.Click     += btnPickCust_Click;

        SuspendLayout();

        Text        = "년간매입현황";
        Tag         = "FRMBUY021";
        BackColor   = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(700, 520);
        KeyPreview  = true;
        Size        = new Size(760, 620);

        // 툴바
        tsMain.BackColor   = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle   = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer    = new DarkRenderer();
        SetTsBtn(btnSearch,   "조회(F6)",        Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,    "인쇄",             Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,    "엑셀",             Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정",             Ic("I"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,    "종료(ESC)",        Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

        // ── 검색 패널 — 레이블은 연한 회색 헤더, 컨트롤은 흰 배경 ──
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 118;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        // 행 1 — 년월 + 영업부서
        AddHdr(pnlSearch, "년월",    2, 1, 116);
        StyleNum(txtYY, 2, 23, 48);
        StyleNum(txtMM, 50, 23, 34);
        btnCal.SetBounds(84, 23, 34, 24); btnCal.Text = "📅";
        btnCal.FlatStyle = FlatStyle.Flat; btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;   btnCal.Font      = new Font("Segoe UI Symbol", 10f);
        btnCal.Cursor    = Cursors.Hand;  btnCal.TabStop   = false;
        btnCal.FlatAppearance.BorderColor = Color.FromArgb(60, 80, 120);

        AddHdr(pnlSearch, "영업부서", 118, 1, 170);
        StyleCbo(cboBuse, 118, 23, 170);

        // 행 2 — 매입처 + 코드
        AddHdr(pnlSearch, "매입처", 2, 64, 360);
        StyleTxt(txtCustNm, 2, 88, 360);
        txtCustNm.TextAlign = HorizontalAlignment.Left;   // 좌측 정렬
        txtCustNm.ImeMode   = ImeMode.Hangul;

        AddHdr(pnlSearch, "코드", 362, 64, 100);
        StyleTxt(txtCustCd, 362, 88, 100); txtCustCd.ReadOnly = true;
        txtCustCd.BackColor = Color.FromArgb(235, 238, 245);

        btnPickCust.SetBounds(462, 88, 34, 26); btnPickCust.Text = "🔍";
        btnPickCust.FlatStyle = FlatStyle.Flat; btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
        btnPickCust.ForeColor = Color.White;    btnPickCust.Font      = new Font("Segoe UI Symbol", 10f);
        btnPickCust.Cursor = Cursors.Hand;      btnPickCust.TabStop   = false;
        btnPickCust.FlatAppearance.BorderColor = Color.FromArgb(60, 80, 120);

        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, txtCustNm, txtCustCd, btnPickCust });

        // 그리드 — 4컬럼
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("년 월",        140, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("매입액",       170, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("입금액",       170, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("미수",         170, ContentAlignment.MiddleRight));
        // 데이터 행 글자색 — 검은색
        dgv.DefaultCellStyle.ForeColor = Color.Black;

        foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        // 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true; lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Sizes the label to the measured text width plus 14 pixels of padding, 20 pixels high.
    /// </summary>
    private void AddLbl(Control parent, string text, int x, int y)
    {
        // 연한 회색(214,219,227) 양각 라벨
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false,
                            ForeColor = Color.FromArgb(50, 60, 80),
                            TextAlign = ContentAlignment.MiddleCenter,
                            BackColor = Color.FromArgb(214, 219, 227),
                            BorderStyle = BorderStyle.FixedSingle };
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20); parent.Controls.Add(l);
    }

    /// <summary>검색 헤더 (연한 회색 배경 + 진한 글씨 + 테두리).</summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // 연한 회색(214,219,227) 양각 라벨
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false,
                            ForeColor = Color.FromArgb(50, 60, 80),
                            TextAlign = ContentAlignment.MiddleCenter,
                            BackColor = Color.FromArgb(214, 219, 227),
                            BorderStyle = BorderStyle.FixedSingle };
        // Unlike AddLbl, width comes from the caller, so headers line up with the input boxes
        // under them.
        l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
    }

    /// <summary>년월 입력 박스 스타일 (흰 배경 BorderStyle.FixedSingle).</summary>
    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        // Year and month boxes are 24 pixels high, with the shared bold text font.
        tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    /// <summary>일반 입력 박스 스타일 (흰 배경 BorderStyle.FixedSingle).</summary>
    private static void StyleTxt(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // DropDownList allows only listed entries, so CodeOf always sees a "code name" item or the
        // blank entry.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// Makes the grid display-only: no row headers, no add or delete, and one full row selected at
    /// a time.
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
        // Fill mode shares the width among columns, so the widths given in NewCol act as relative
        // weights.
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hdrStyle = g.ColumnHeadersDefaultCellStyle;
        hdrStyle.BackColor = Color.FromArgb(51, 68, 100);
        hdrStyle.ForeColor = Color.White;
        hdrStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    /// <summary>
    /// MiddleCenter and MiddleRight map to their grid equivalents; any other value becomes
    /// MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment a = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                                       : align == ContentAlignment.MiddleRight  ? DataGridViewContentAlignment.MiddleRight
                                       : DataGridViewContentAlignment.MiddleLeft;
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            // 컬럼 글자색 명시 — 화면·인쇄 모두 검은색
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black },
        };
    }

    /// <summary>
    /// Each toolbar button has a fixed 96x32 size, white text and its own background color.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, Color bg)
    {
        b.Text        = txt;
        b.AutoSize    = false;
        b.Size        = new Size(96, 32);
        b.Image       = icon;
        b.ImageAlign  = ContentAlignment.MiddleLeft;
        b.TextAlign   = ContentAlignment.MiddleRight;
        b.BackColor   = bg;
        b.ForeColor   = Color.White;
        b.Font        = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding     = new Padding(4, 0, 6, 0);
    }

    /// <summary>
    /// Draws one white letter centered on a new 20x20 bitmap; the graphics, font and format are
    /// disposed here, and the bitmap passes to the caller.
    /// </summary>
    private static System.Drawing.Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    // ─── 다크 툴스트립 렌더러 ───
    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All three gradient stops and the border use one color, so the toolbar paints as a flat
        /// dark band.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
    /// <summary>
    /// Applies DarkColors to the toolbar.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    #endregion

    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnSettings;
    private ToolStripButton btnClose;

    private Panel pnlSearch;
    private TextBox txtYY, txtMM;
    private Button btnCal;
    private ComboBox cboBuse;
    private TextBox txtCustNm, txtCustCd;
    private Button btnPickCust;

    /// <summary>
    /// Rows 0 to 11 are months in time order, row 12 the total, row 13 the average.
    /// </summary>
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
}
