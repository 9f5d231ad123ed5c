/*
 * Builds and runs a per-department sales growth report for one month. The constructor builds the
 * controls in InitializeComponent_Impl and wires the form events. Load restores the saved window
 * bounds and defaults the year and month to today. F6, the toolbar, Enter in the month box or a
 * basis-radio switch all call ProSearch, which runs one Dapper query. It fills the detail grid dgv
 * with a [월계] total row and the one-row summary grid dgvHap. SyncHapColumns keeps dgvHap's columns
 * under dgv's columns 2–5, and _formShown gates both the registry saves and the automatic
 * re-query.
 */
using System;
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;

namespace SylaFen;

/// <summary>
/// 부서신장율 — 부서 단위의 매출 신장율을 조회한다.
/// - "영업(배송)부서" 라디오(buse_030/car_030)에 따라 부서별 전월·당월 매출액,
///   신장액·신장율을 조회해 상세 그리드에 채우고, 그 아래 [월계] 합계 한 줄을 표시한다.
/// - 신장 = 당월매출 − 전월매출, 신장율 = (신장/전월매출)×100 (전월매출이 0이면 0).
/// - KeyPreview F6/F9/F10/F12/ESC + 툴바 버튼 Click,
///   F6 조회 → 요약 DataGridView(dgvHap) + 상세 DataGridView(dgv) 채움, Scroll 연동.
/// </summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmBUSE03 : System.Windows.Forms.Form
{

	/// <summary>
	/// Form events are attached only after InitializeComponent_Impl has created the controls, so
	/// Load and Shown can rely on txtYY, txtMM, dgv and dgvHap already existing.
	/// </summary>
	public frmBUSE03()
	{
		// 이 호출은 Windows Form 디자이너에 필요합니다.
		InitializeComponent();

        // InitializeComponent 호출 후에 초기화 추가

        InitializeComponent_Impl();          // 컨트롤 생성/속성 지정
        // 폼 이벤트 연결(Load/Shown/FormClosed/Resize)
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        // The SetBounds call in RestoreSettings during Load raises Resize before Shown, so
        // _formShown stops those restored bounds from being written straight back to the registry.
        Resize += Form_Resize;
    }

    // 화면 상태(폼 위치·크기) 레지스트리 경로
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUSE03";
    /// <summary>
    /// This flag also gates rdoBasis_CheckedChanged, so switching the basis radio never starts a
    /// query before the form has been shown.
    /// </summary>
    private bool _formShown;   // Shown 전까지 Resize 저장 보류

    /// <summary>
    /// These are the two aggregation-basis choices. rdoBuse starts checked, and IsCarBasis reads
    /// only rdoCar, so any state where rdoCar is unchecked counts as the sales-department basis.
    /// </summary>
    private System.Windows.Forms.RadioButton rdoBuse;
    private System.Windows.Forms.RadioButton rdoCar;
    private System.Windows.Forms.Panel pnlSearch;
    /// <summary>
    /// lblStatus is rewritten after every successful search with the row count, the searched month,
    /// the previous month and the basis name.
    /// </summary>
    private System.Windows.Forms.StatusStrip stBar;
    private System.Windows.Forms.ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Bounds are restored before the form first appears, so it opens at the saved position. The
    /// month text is formatted with two digits to match the PadLeft(2) form that ProSearch builds.
    /// </summary>
    private void Form_Load(object sender, System.EventArgs e)
    {
        RestoreSettings();
        var now = System.DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }

    /// <summary>
    /// Setting the flag here turns on Resize saving and radio-triggered re-queries from this moment
    /// on.
    /// </summary>
    private void Form_Shown(object sender, System.EventArgs e)
    {
        _formShown = true;
        // 최초 표시 시 합계표↔상세표 열 정렬을 맞춤
        SyncHapColumns();
        txtYY.Focus();
    }

    /// <summary>
    /// A minimized window's position and size are not its normal bounds, so they are not stored.
    /// The tab key passed here is the same string assigned to Tag in InitializeComponent_Impl.
    /// </summary>
    private void Form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMBUSE03");  // 컨텐츠 탭 닫기(다른 탭 유지)
    }

    /// <summary>
    /// Each resize step writes the registry, so dragging a border saves repeatedly and the last
    /// size wins.
    /// </summary>
    private void Form_Resize(object sender, System.EventArgs e)
    {
        // Shown 후에만 저장, 최소화 상태는 저장하지 않음
        if (!_formShown || WindowState == System.Windows.Forms.FormWindowState.Minimized)
            return;
        SaveSettings();
    }

    // ── 키 처리 (F6/F9/F10/F12/ESC) ──
    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg,
        System.Windows.Forms.Keys keyData)
    {
        // Only exact key values match, so Shift+F6 or Ctrl+Escape fall through to the base
        // handling. Returning true marks the key as handled so the focused control does not also
        // process it. F9 and F10 build their condition text from the current inputs through
        // BuildCond.
        switch (keyData)
        {
            case System.Windows.Forms.Keys.F6:
                ProSearch();
                return true;
            case System.Windows.Forms.Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, "부서신장율", BuildCond());
                return true;
            case System.Windows.Forms.Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, "부서신장율", BuildCond());
                return true;
            case System.Windows.Forms.Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case System.Windows.Forms.Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // 연도·월 입력란: Enter → 다음/조회
    private void ymd_KeyDown(object? sender, System.Windows.Forms.KeyEventArgs e)
    {
        // SuppressKeyPress stops the Enter key from reaching the text box itself. Any sender other
        // than txtYY, which in practice is txtMM, runs the search.
        if (e.KeyCode != System.Windows.Forms.Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY)
        {
            txtMM.Focus();
            txtMM.SelectAll();
        }
        else
            ProSearch();
    }

    // 연도·월 칸 포커스 시 전체선택
    private void txt_Enter(object? sender, System.EventArgs e)
    {
        // SelectAll is deferred through BeginInvoke so it runs after focus handling finishes; a
        // mouse click that gives focus would otherwise place the caret and drop the selection.
        var tb = sender as System.Windows.Forms.TextBox;
        if (tb != null)
            BeginInvoke(new System.Action(() => tb.SelectAll()));
    }

    // 조회월 [...] 버튼 — 표준 연/월 팝업
    private void btnCal_Click(object? sender, System.EventArgs e)
    {
        // The helper writes the chosen year and month into txtYY and txtMM. This handler itself
        // does not call ProSearch.
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    // 집계기준: 배송부서(car_030) 체크면 true, 아니면 영업부서(buse_030)
    private bool IsCarBasis => rdoCar != null && rdoCar.Checked;
    /// <summary>
    /// Used in both the status line and the print or Excel condition text, so both show the same
    /// basis label.
    /// </summary>
    private static string BasisName(bool car) => car ? "배송부서" : "영업부서";

    // 집계기준 라디오 — 켜질 때, 폼 표시 후 조회 결과가 있으면 자동 재조회
    private void rdoBasis_CheckedChanged(object? sender, System.EventArgs e)
    {
        // CheckedChanged fires on the radio turning off as well as the one turning on, so ignoring
        // the unchecked one gives a single search per switch. If the last search returned no rows,
        // dgv is empty and switching does not re-query.
        if (sender is System.Windows.Forms.RadioButton rb && !rb.Checked) return;   // 켜짐만 1회
        if (_formShown && dgv.Rows.Count > 0)
            ProSearch();
    }
    // 조회 시점 집계기준 스냅샷
    private bool _searchedCar;

    // 부서별 신장율 조회: 조회월 전월 매출(jun)과 당월 매출(dang)을 부서별로 합산해
    // 상세표에 채우고, [월계] 행과 합계표(dgvHap)에 합계를 표시한다.
    private void ProSearch()
    {
        // Short input is zero-padded. For example, month "3" becomes "03" and year "24" becomes
        // "0024", so ym is always year text followed by two month digits when the inputs are no
        // longer than that.
        string yy = txtYY.Text.Trim().PadLeft(4, '0');
        string mm = txtMM.Text.Trim().PadLeft(2, '0');
        string ym = yy + mm;

        // 전월 (jun) — 1월(또는 1 이하)이면 전년 12월
        string junYm;
        // Conversion.Val reads the leading number and yields 0 for non-numeric text, so month text
        // "ab" gives mNum 0.
        int yNum = (int)Math.Round(Conversion.Val(yy));
        int mNum = (int)Math.Round(Conversion.Val(mm));
        // For example, month "01" with year Y gives junYm "(Y−1)12". Month "05" takes the else
        // branch and gives Y + "04", reusing the original yy text.
        if (mNum <= 1)                 // 1월(또는 1 이하) → 전년 12월
            junYm = (yNum - 1).ToString("0000") + "12";
        else
            junYm = yy + (mNum - 1).ToString("00");

        // This value binds to @S, which is used in both halves of the query and inside the
        // department-name function call that BuseSel builds.
        string saup = AppGlobals.SaupCd;
        // The basis is read once, so the SQL column choice and the status-line basis name come
        // from the same value.
        bool carBasis = IsCarBasis;     // 조회 시점 집계기준 스냅샷
        _searchedCar = carBasis;

        // Both grids are cleared before the query. If it fails, they keep whatever rows were added
        // before the exception, and the finally block still resumes layout, re-syncs the columns
        // and restores the cursor.
        try
        {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();

            decimal junTot = 0m;   // 전월 매출액 합계
            decimal dangTot = 0m;  // 당월 매출액 합계
            int totalN = 0;

            // The connection is disposed when the try block exits, including on an exception.
            using var cn = DbHelper.GetMainConnection();

            // 전월(jun)과 당월(dang)을 UNION ALL 로 모아 부서별 합산.
            // 부서 컬럼은 집계기준에 따른 고정 상수로만 조립하고, 값은 @S/@JUN/@DANG 바인딩.
            var sql = new StringBuilder();
            // The inner UNION ALL emits one row per WJ320 record. A previous-month record puts
            // slhap_320 + slbphap_320 into jun with dang 0, and a current-month record does the
            // reverse. The outer GROUP BY sums them per department, so a department with sales in
            // only one month still appears with 0 on the other side. For example, previous-month
            // records of 100 and 50 plus a current-month record of 180 give jun 150 and dang 180.
            sql.Append("SELECT busecd, busenm, SUM(jun) AS jun, SUM(dang) AS dang ");
            sql.Append("  FROM ( ");
            // BuseSel interpolates only fixed literal text, and @S must stay in the parameter
            // object because the fragment uses it.
            sql.Append("    SELECT " + BuseSel(carBasis) + ", ");
            sql.Append("           (t.slhap_320 + t.slbphap_320) AS jun, CAST(0 AS DECIMAL(18,0)) AS dang ");
            sql.Append("      FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
            // Records whose day part (characters 7–8 of ymd_320) is "00" are excluded, and only
            // customers whose custgb_030 is 매출처 or 매출입 count.
            sql.Append("     WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @JUN AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
            sql.Append("       AND c.custgb_030 IN ('매출처','매출입') ");
            sql.Append("    UNION ALL ");
            sql.Append("    SELECT " + BuseSel(carBasis) + ", ");
            sql.Append("           CAST(0 AS DECIMAL(18,0)) AS jun, (t.slhap_320 + t.slbphap_320) AS dang ");
            sql.Append("      FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
            sql.Append("     WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @DANG AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
            sql.Append("       AND c.custgb_030 IN ('매출처','매출입') ");
            sql.Append("  ) aa ");
            sql.Append("  GROUP BY busecd, busenm ");
            // busecd is text, so the ordering is by string comparison.
            sql.Append("  ORDER BY busecd");

            // Dapper maps result columns to GrowthRow by name, so the aliases busecd, busenm, jun
            // and dang must keep matching its property names.
            foreach (var r in cn.Query<GrowthRow>(sql.ToString(), new { S = saup, JUN = junYm, DANG = ym }))
            {
                // A NULL sum, such as when every amount in a group is NULL, is treated as 0.
                decimal jun = r.jun ?? 0m;
                decimal dang = r.dang ?? 0m;
                // For example, jun 150 and dang 180 give sinjang 30 and a CalcYul result of 20,
                // shown as "20".
                decimal sinjang = dang - jun;
                dgv.Rows.Add(new object[]
                {
                    (r.busecd ?? "").Trim(),
                    (r.busenm ?? "").Trim(),
                    FmtN(jun),
                    FmtN(dang),
                    FmtN(sinjang),
                    FmtPct(CalcYul(jun, dang)),
                });
                // totalN counts department rows only. The totals feed both the [월계] row and
                // dgvHap.
                totalN++;
                junTot += jun;
                dangTot += dang;
            }

            // 상세표 맨 아래 [월계] 합계 한 줄(자료가 있을 때만)
            if (totalN > 0)
            {
                // Rows.Add returns the new row's index, which is used to style that row. The first
                // cell is empty and the department column carries the label.
                int sumIdx = dgv.Rows.Add(new object[]
                {
                    "",
                    "[월계]",
                    FmtN(junTot),
                    FmtN(dangTot),
                    FmtN(dangTot - junTot),
                    FmtPct(CalcYul(junTot, dangTot)),
                });
                // The row's own DefaultCellStyle overrides the column styles, so this total row
                // alone gets the tinted background and bold font.
                var sumStyle = dgv.Rows[sumIdx].DefaultCellStyle;
                sumStyle.BackColor = System.Drawing.Color.FromArgb(255, 245, 220);
                sumStyle.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
                sumStyle.ForeColor = System.Drawing.Color.Black;
            }

            // dgvHap always receives exactly one row. With no data it shows 0, 0, 0 and 0, because
            // every total stays 0m and CalcYul returns 0 when jun is 0.
            dgvHap.Rows.Add(new object[]
            {
                FmtN(junTot),       // 전월매출액
                FmtN(dangTot),      // 당월매출액
                FmtN(dangTot - junTot), // 신장액
                FmtPct(CalcYul(junTot, dangTot)), // 신장율
            });
            // The row header shows the label because SyncHapColumns makes dgvHap's row headers
            // visible and sizes them to cover dgv's first two columns.
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
            // Rows[^1] is the same row just labelled. This assignment replaces its whole style
            // object rather than editing fields.
            dgvHap.Rows[^1].DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
            {
                BackColor = System.Drawing.Color.FromArgb(255, 245, 220),
                Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.Black,
            };

            // For example, 12 departments give "전체자료수:12건". The status line shows both the
            // searched month and the computed previous month.
            lblStatus.Text = $"  조회 완료 — 전체자료수:{totalN:#,##0}건   /   조회월 {yy}-{mm}  (전월 {junYm})   /   기준 {BasisName(carBasis)}";
            // The status text is set before this box appears, so even an empty result updates the
            // status bar.
            if (totalN == 0)
                System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.", Text,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);   // 표준 메시지(요약표 항상 표시 유지)
        }
        catch (System.Exception ex)
        {
            // Errors are logged and then shown with the exception message. Nothing is rethrown.
            ErrorLogger.Log("frmBUSE03.ProSearch", ex);
            System.Windows.Forms.MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally
        {
            // Both grids resume layout before the column sync runs, so SyncHapColumns reads
            // settled widths.
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            SyncHapColumns();   // 합계표 열 폭을 상세표 데이터 열 폭에 동기화
            Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    // ── 합계표(dgvHap) ↔ 상세표(dgv) 열 동기화 ──
    // 합계표 열 = 상세표 c2~c5. HorizontalScrollingOffset 도 맞춰 가로 스크롤 무관히
    // 열 경계 정렬 — Scroll/Resize/열 조절/표시 변경/행머리폭 변경 후 + Shown 에서 호출.
    private bool _hapSyncing;
    /// <summary>
    /// The row-header width hw is dgv's row-header width, if visible, plus the visible widths of
    /// dgv columns 0 and 1. With the defaults (row headers hidden, widths 70 and 240), hw is 310,
    /// so dgvHap's four columns start exactly where dgv column 2 starts. _hapSyncing keeps a nested
    /// call from running while one is in progress.
    /// </summary>
    private void SyncHapColumns()
    {
        // The dgv handlers are attached before dgv's columns exist, so this method can run with
        // fewer columns than expected. Both loops are bounded by the column counts.
        if (_hapSyncing || dgv == null || dgvHap == null) return;
        _hapSyncing = true;
        try
        {
            int hw = dgv.RowHeadersVisible ? dgv.RowHeadersWidth : 0;
            for (int i = 0; i < 2 && i < dgv.Columns.Count; i++)
                if (dgv.Columns[i].Visible) hw += dgv.Columns[i].Width;
            // ConfigGrid hides row headers on every grid; dgvHap needs them back because the
            // header cell carries the 합계 label and supplies the left offset.
            dgvHap.RowHeadersVisible = true;
            // A fixed, non-resizable mode keeps the row-header width exactly as assigned below.
            if (dgvHap.RowHeadersWidthSizeMode !=
                System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing)
                dgvHap.RowHeadersWidthSizeMode =
                    System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            // DataGridView rejects a RowHeadersWidth below 4. If both leading columns and dgv's
            // row headers are hidden, hw would be 0 and is raised to 4.
            hw = Math.Max(hw, 4);
            if (dgvHap.RowHeadersWidth != hw) dgvHap.RowHeadersWidth = hw;
            // Summary column i mirrors detail column i+2, so hiding or resizing any dgv column
            // from 2 to 5 is copied here. Reordering dgv's columns would break this pairing.
            for (int i = 0; i < dgvHap.Columns.Count && (i + 2) < dgv.Columns.Count; i++)
            {
                var src = dgv.Columns[i + 2];    // 상세표 뒤 4열(전월/당월/신장/신장율)
                var dst = dgvHap.Columns[i];     // 합계표 4열
                if (dst.Visible != src.Visible) dst.Visible = src.Visible;
                if (dst.Width != src.Width) dst.Width = src.Width;
            }
            // dgvHap has no scrollbars, so copying dgv's offset is what keeps its columns aligned
            // when dgv is scrolled sideways. An exception from this setter is ignored and the
            // previous offset stays.
            try { dgvHap.HorizontalScrollingOffset = dgv.HorizontalScrollingOffset; }
            catch { }
        }
        catch (System.Exception ex)
        {
            // Other failures are only logged, because this method runs from layout and scroll
            // events.
            ErrorLogger.Log("frmBUSE03.SyncHapColumns", ex);
        }
        finally
        {
            // The guard is reset in finally, so an exception cannot leave syncing switched off for
            // good.
            _hapSyncing = false;
        }
    }

    // ── 숫자 표시값 ──
    // 소수점 아래 최대 2자리(0이면 생략) — ##,##0.## 표시.
    private static string FmtN(decimal v) => v.ToString("#,##0.##");
    /// <summary>
    /// Both formats round to at most two decimals and drop trailing zeros: 1234.567 gives
    /// "1,234.57", 20 gives "20" and -30 gives "-30". The percentage string has no % sign.
    /// </summary>
    private static string FmtPct(decimal v) => v.ToString("#,##0.##");

    // ── 신장율 — jun <> 0 일 때만 (dang - jun) / jun × 100, 아니면 0 ──
    // 소수 둘째 자리 반올림.
    private static decimal CalcYul(decimal jun, decimal dang)
    {
        // A zero previous month yields 0 even when the current month has sales. For example, jun
        // 300 and dang 200 give -33.333…, which becomes -33.33. Midpoints round away from zero, so
        // 12.345 becomes 12.35.
        if (jun == 0m) return 0m;
        return Math.Round((dang - jun) / jun * 100m, 2, MidpointRounding.AwayFromZero);
    }

    private static string BuseSel(bool car)
    {
        string col = car ? "c.car_030" : "c.buse_030";
        string kind = car ? "C" : "P";
        return $"{col} AS busecd, dbo.fnGetSearch(@S, '{kind}', {col}) AS busenm";
    }

    // ── 인쇄/엑셀 조건문 ──
    private string BuildCond()
        => $"조회월 : {txtYY.Text}-{txtMM.Text}    집계기준 : {BasisName(IsCarBasis)}";

    // ── 툴바 버튼 Click ──
    private void btnSearch_Click(object? sender, System.EventArgs e) => ProSearch();

    /// <summary>
    /// The toolbar handlers call the same helpers and titles as F9, F10, F12 and Escape, so key and
    /// button behave identically.
    /// </summary>
    private void btnPrint_Click(object? sender, System.EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, "부서신장율", BuildCond());

    private void btnExcel_Click(object? sender, System.EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, "부서신장율", BuildCond());

    private void btnPrintSetup_Click(object? sender, System.EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, System.EventArgs e) => Close();

    // ── 화면 상태(폼 위치) 저장/복원 ──
    private void SaveSettings()
    {
        // CreateSubKey opens the key or creates it. Any registry failure is swallowed, and the
        // form works unchanged.
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// Without the key, the size from InitializeComponent_Impl stays. Missing values fall back to
    /// 60, 60, 1100 and 780. Width and height are raised to MinimumSize, so a stored width of 800
    /// opens at 1000. A value that cannot convert throws, which skips the whole restore.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                System.Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1100)), MinimumSize.Width),
                System.Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 780)), MinimumSize.Height));
        }
        catch { }
    }

    /// <summary>
    /// Each control is assigned through its property, whose setter attaches the Click, KeyDown or
    /// Enter handlers. Creating the controls here is therefore what wires those events.
    /// </summary>
    private void InitializeComponent_Impl()
    {

        // 툴바
        tsMain = new System.Windows.Forms.ToolStrip();
        btnSearch = new System.Windows.Forms.ToolStripButton();
        btnPrint = new System.Windows.Forms.ToolStripButton();
        btnExcel = new System.Windows.Forms.ToolStripButton();
        btnPrintSetup = new System.Windows.Forms.ToolStripButton();
        btnClose = new System.Windows.Forms.ToolStripButton();

        // 검색 패널
        pnlSearch = new System.Windows.Forms.Panel();
        txtYY = new System.Windows.Forms.TextBox();
        txtMM = new System.Windows.Forms.TextBox();
        btnCal = new System.Windows.Forms.Button();

        // 기준 라디오
        rdoBuse = new System.Windows.Forms.RadioButton { Name = "rdoBuse", Text = "영업부서", Checked = true, TabStop = true };
        rdoCar = new System.Windows.Forms.RadioButton { Name = "rdoCar", Text = "배송부서" };
        // rdoBuse is checked in its initializer before this handler is attached, so construction
        // raises no CheckedChanged call.
        rdoBuse.CheckedChanged += rdoBasis_CheckedChanged;
        rdoCar.CheckedChanged += rdoBasis_CheckedChanged;

        dgv = new System.Windows.Forms.DataGridView();
        dgvHap = new System.Windows.Forms.DataGridView();
        stBar = new System.Windows.Forms.StatusStrip();
        lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
        // Layout is suspended while the controls and docking are set up, then resumed once at the
        // end.
        SuspendLayout();
        // 폼 속성
        Text = "부서신장율";
        // The Tag matches the key passed to RemoveMenuTab in Form_FormClosed.
        Tag = "FRMBUSE03";
        BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
        // With scaling off, every size here, including MinimumSize and the column widths, stays in
        // raw pixels.
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        MinimumSize = new System.Drawing.Size(1000, 680);
        KeyPreview = true;                 // F6/F9/F10/F12/ESC 처리
        Size = new System.Drawing.Size(1100, 780);

        // ── 툴바 ──
        tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
        // DarkRenderer paints the strip in the same navy as tsMain.BackColor, keeping the toolbar
        // flat.
        tsMain.Renderer = new DarkRenderer();

        // The letters are drawn by Ic into 20×20 images, matching ImageScalingSize.
        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), System.Drawing.Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(180, 60, 60));

        // The toolbar shows print, setup, then Excel, which differs from the F9/F10/F12 order.
        tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            btnSearch, new System.Windows.Forms.ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new System.Windows.Forms.ToolStripSeparator(),
            btnClose });

        // ── 검색 패널 ──
        pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 1줄 인라인 배치: 조회월 + 집계기준 라디오
        SaleReportHelper.PlaceMonthInline(pnlSearch, "조회월", 0, 1, 23,
            txtYY, txtMM, btnCal);
        SaleReportHelper.PlaceRadioInline(pnlSearch, "영업(배송)부서", 120, 1, 23, 200,
            rdoBuse, rdoCar);

        // ── 요약 그리드(dgvHap) — 검색 패널 아래 고정 1행 합계표 ──
        // 열 정렬: dgvHap 컬럼 4개 = dgv 컬럼 c2~c5(전월/당월/신장/신장율).
        // SyncHapColumns() 가 열 경계를 동기화한다.
        ConfigGrid(dgvHap, 30);
        // Height 60 fits the 28-pixel column header plus one 30-pixel row set by
        // ConfigGrid(dgvHap, 30).
        dgvHap.Dock = System.Windows.Forms.DockStyle.Top;
        dgvHap.Height = 60;
        // These widths equal dgv columns 2–5 (180, 180, 160, 110), so the grids line up before the
        // first sync.
        dgvHap.Columns.Add(NewCol("전월매출액", 180, System.Drawing.ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("당월매출액", 180, System.Drawing.ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("신장액", 160, System.Drawing.ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("신장율", 110, System.Drawing.ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        // The single total row should not move, so header clicks on dgvHap do nothing.
        foreach (System.Windows.Forms.DataGridViewColumn c in dgvHap.Columns)
            c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 합계표 스크롤바 숨김 + 열 폭 조절 금지
        dgvHap.ScrollBars = System.Windows.Forms.ScrollBars.None;
        // Widths come only from SyncHapColumns. User resizing here would be overwritten on the
        // next dgv event.
        dgvHap.AllowUserToResizeColumns = false;
        // 합계표 RowHeader 폭 = 상세표 앞 2열 폭(SyncHapColumns 가 맞춤), "합계" 표시
        dgvHap.RowHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        // This bold font applies to the 합계 row-header label.
        dgvHap.RowHeadersDefaultCellStyle.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);

        // dgv 연동: 상세표가 바뀔 때마다 합계표 열 폭을 다시 맞춤
        dgv.ColumnWidthChanged += (s, e) => SyncHapColumns();
        dgv.ColumnStateChanged += (s, e) => SyncHapColumns();   // Visible 변경
        dgv.RowHeadersWidthChanged += (s, e) => SyncHapColumns();
        // Horizontal scrolling changes dgv.HorizontalScrollingOffset, which SyncHapColumns copies
        // to dgvHap.
        dgv.Scroll += (s, e) => { SyncHapColumns(); };
        dgv.SizeChanged += (s, e) => SyncHapColumns();   // 스크롤바 표시/숨김→클라이언트 폭 변화 흡수

        // ── 상세 그리드(코드/부서/전월/당월/신장/신장율) ──
        ConfigGrid(dgv, 28);
        // dgv fills whatever space the docked toolbar, search panel, summary grid and status bar
        // leave.
        dgv.Dock = System.Windows.Forms.DockStyle.Fill;
        // Columns 0–1 sit under dgvHap's row header and columns 2–5 are mirrored by dgvHap.
        // ProSearch adds six-value rows in this same order.
        dgv.Columns.Add(NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("영업(배송)부서", 240, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전월매출", 180, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("당월매출", 180, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("신장", 160, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("신장율", 110, System.Drawing.ContentAlignment.MiddleRight));
        // With Programmatic sort mode, clicking a header does not reorder rows on its own, which
        // keeps the [월계] row last.
        dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;

        // 컬럼 정렬 모드 = Programmatic
        foreach (System.Windows.Forms.DataGridViewColumn c in dgv.Columns)
            c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;

        // ── 상태바 ──
        stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = System.Drawing.Color.White;
        lblStatus.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        lblStatus.AutoSize = true;
        // Spring lets the label take the remaining status-bar width for the long status line.
        lblStatus.Spring = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // 폼 컨트롤
        Controls.Add(dgv);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 조회월(yyyy/mm) 입력 양식
        DateInputFormatter.AttachYY(txtYY);
        DateInputFormatter.AttachMM(txtMM);

        // ResumeLayout(false) skips an immediate layout and PerformLayout then runs one pass with
        // everything in place.
        ResumeLayout(false);
        PerformLayout();
    }

    // 리포트 폼 그리드 표준: 흰 바탕, 행 단위 선택, 읽기 전용,
    // 컬럼헤더 = 네이비 바탕 + 흰 글씨 Bold 중앙 정렬
    private static void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH)
    {
        // Both grids share these settings. Row headers are hidden here, and SyncHapColumns turns
        // them back on for dgvHap only.
        g.BackgroundColor = System.Drawing.Color.White;
        g.BorderStyle = System.Windows.Forms.BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;   // 행 단위 선택
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
        // Visual styles must be off for the navy header colors set below to be drawn.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);   // 어두운 네이비
        hs.ForeColor = System.Drawing.Color.White;
        hs.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
        hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;  // 헤더 텍스트 중앙
        // Alternate rows use the same white as normal rows, so there is no banding.
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
    }

    // 그리드 열 생성 — isLabel=true: 바탕 하늘색 + 굴림 10 Bold / false: 기본 바탕.
    // 열별 셀 정렬은 DefaultCellStyle.Alignment 로 명시
    private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width,
        System.Drawing.ContentAlignment align, bool isLabel = false)
    {
        // ContentAlignment → DataGridViewContentAlignment 매핑
        System.Windows.Forms.DataGridViewContentAlignment da = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        // Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment, such as
        // TopRight, becomes MiddleLeft.
        switch (align)
        {
            case System.Drawing.ContentAlignment.MiddleCenter:
                da = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
                break;
            case System.Drawing.ContentAlignment.MiddleRight:
                da = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
                break;
            // MiddleLeft / 그 외 → 기본값(MiddleLeft)
        }
        var style = new System.Windows.Forms.DataGridViewCellStyle { Alignment = da, ForeColor = System.Drawing.Color.Black };
        if (isLabel)
        {
            style.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
            style.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        }

        // Each column gets its own style object, so changing one column's style does not affect
        // the others.
        return new System.Windows.Forms.DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = style
        };
    }

    /// <summary>
    /// AutoSize is turned off so the fixed 110×32 size applies to every button and they line up
    /// evenly.
    /// </summary>
    private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt, System.Drawing.Image icon, System.Drawing.Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new System.Drawing.Size(110, 32);
        b.Image = icon;
        b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = System.Drawing.Color.White;
        b.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        b.Padding = new System.Windows.Forms.Padding(4, 0, 8, 0);
    }

    // 아이콘 이미지(20x20) — 흰 글자 글리프
    private static System.Drawing.Image Ic(string letter)
    {
        // The returned bitmap belongs to the caller; only the Graphics, font and StringFormat used
        // to draw it are disposed here.
        var bmp = new System.Drawing.Bitmap(20, 20);
        using var g = System.Drawing.Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        using var sf = new System.Drawing.StringFormat
        {
            Alignment = System.Drawing.StringAlignment.Center,
            LineAlignment = System.Drawing.StringAlignment.Center
        };
        g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// base.Dispose runs in finally so the form's controls are released even if components.Dispose
    /// throws.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    // 필수 디자이너 변수입니다.
    private System.ComponentModel.IContainer components;
	// 참고: 디자이너에는 다음 프로시저가 필요합니다.
	// Windows Form 디자이너를 사용하여 수정할 수 있습니다.
	// 코드 편집기를 사용하여 수정하지 마십시오.

	[System.Diagnostics.DebuggerStepThrough()]
	private void InitializeComponent()
	{
	}

    private System.Windows.Forms.ToolStripButton _btnSearch;

    /// <summary>
    /// The setter detaches Click from the old button before attaching it to the new one, so
    /// reassigning the property never leaves two handlers. The other button properties below follow
    /// the same pattern.
    /// </summary>
    private System.Windows.Forms.ToolStripButton btnSearch
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnSearch; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
                _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null)
                _btnSearch.Click += btnSearch_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnPrint;

    private System.Windows.Forms.ToolStripButton btnPrint
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrint; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
                _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null)
                _btnPrint.Click += btnPrint_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnExcel;

    private System.Windows.Forms.ToolStripButton btnExcel
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnExcel; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
                _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null)
                _btnExcel.Click += btnExcel_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnPrintSetup;

    private System.Windows.Forms.ToolStripButton btnPrintSetup
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrintSetup; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton _btnClose;

    private System.Windows.Forms.ToolStripButton btnClose
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnClose; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
                _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null)
                _btnClose.Click += btnClose_Click;
        }
    }

    private System.Windows.Forms.TextBox _txtYY;

    /// <summary>
    /// txtYY and txtMM share ymd_KeyDown and txt_Enter, and ymd_KeyDown tells them apart by
    /// comparing the sender with txtYY.
    /// </summary>
    private System.Windows.Forms.TextBox txtYY
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtYY; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= ymd_KeyDown;
                _txtYY.Enter -= txt_Enter;
            }
            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += ymd_KeyDown;
                _txtYY.Enter += txt_Enter;
            }
        }
    }

    private System.Windows.Forms.TextBox _txtMM;

    private System.Windows.Forms.TextBox txtMM
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtMM; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= ymd_KeyDown;
                _txtMM.Enter -= txt_Enter;
            }
            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += ymd_KeyDown;
                _txtMM.Enter += txt_Enter;
            }
        }
    }

    private System.Windows.Forms.Button _btnCal;

    private System.Windows.Forms.Button btnCal
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnCal; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null)
                _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null)
                _btnCal.Click += btnCal_Click;
        }
    }

    private System.Windows.Forms.DataGridView _dgvHap;

    /// <summary>
    /// dgvHap and dgv attach no handlers in their setters. dgv's sync handlers are attached in
    /// InitializeComponent_Impl instead.
    /// </summary>
    private System.Windows.Forms.DataGridView dgvHap
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _dgvHap; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _dgvHap = value;
        }
    }

    private System.Windows.Forms.DataGridView _dgv;

    private System.Windows.Forms.DataGridView dgv
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _dgv; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _dgv = value;
        }
    }

    private System.Windows.Forms.ToolStrip _tsMain;

    private System.Windows.Forms.ToolStrip tsMain
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _tsMain; }
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }

    // 조회 결과 한 행(부서별 전월/당월 매출 합계)
    private class GrowthRow
    {
        /// <summary>
        /// The property names match the SQL aliases exactly for Dapper. jun and dang are nullable
        /// because SUM can return NULL.
        /// </summary>
        public string busecd { get; set; }
        public string busenm { get; set; }
        public decimal? jun { get; set; }
        public decimal? dang { get; set; }
    }

    // 툴바 렌더러 — 네이비 단색 배경
    private class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
    {
        /// <summary>
        /// The base renderer takes its colors from DarkColors.
        /// </summary>
        public DarkRenderer() : base(new DarkColors())
        {
        }
    }

    /// <summary>
    /// Setting every gradient stop and the border to one navy makes the professional renderer paint
    /// a solid toolbar.
    /// </summary>
    private class DarkColors : System.Windows.Forms.ProfessionalColorTable
    {
        public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripGradientEnd => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripBorder => System.Drawing.Color.FromArgb(51, 68, 100);
    }

}
