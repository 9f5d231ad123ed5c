/*
 * Shows a stock survey grid for one as-of date, with optional filters for logistics center,
 * location range, supplier and survey status. On load it restores the saved window bounds, fills
 * the center and location combos from WJ010, and sets the date boxes to today. ProSearch turns the
 * inputs into a StockQuery and gets rows from the API client when logged in, or from a local
 * StockService otherwise. It writes one grid row per result, and PutQty splits current stock into
 * box and each columns. Those extra columns are built once during construction; _beCols and
 * _beOrder link them to PutQty and ApplyBoxEaHeader. The toolbar and the function keys both lead
 * to the same search, print and Excel calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 재고조사표.
/// 조회일자/물류센터/위치(코드)/매입처/실사기준 → 위치별 재고.
/// 재고 조회는 <see cref="StockService"/> (Core) 또는 QuatafenApiClient(로그인 시).
/// </summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmSTOCKTT06 : Form
{
    /// <summary>
    /// Used as the form's Tag and as the key passed to frmMain.RemoveMenuTab when the form closes.
    /// </summary>
    private const string PROG_ID = "FRMSTOCKTT06";
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER that holds the window bounds written by SaveSettings
    /// and read by RestoreSettings.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT06";

    // ── 대화상자 공통 폰트 (굴림) ──────────────────────────────────────────
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    /// <summary>
    /// Static fonts shared by every instance: _lblFont is used by the header labels, _tbFont by the
    /// text boxes, the combos and the "~" label.
    /// </summary>
    private static readonly Font _tbFont  = new("굴림", 10f, FontStyle.Bold);

    private System.ComponentModel.IContainer? components;

    // ── 기능 버튼 — ToolStrip ─────────────────────────────────────────────────
    private ToolStrip       tsMain;
    /// <summary>
    /// Each button calls the same method as its function key in ProcessCmdKey.
    /// </summary>
    private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;

    // ── 조회 컨트롤 ─────────────────────────────────────────────────────────────
    private Panel pnlSearch;
    private TextBox  txtYY, txtMM, txtDD;   // 조회일자 (YYYY MM DD 분리 입력)
    private Button   btnCal;                 // 달력 보조 선택(날짜↔Text 동기화)
    /// <summary>
    /// Items in all three combos read "code name". The center filter is sent as the code part
    /// (CodeOf), but the location range is sent as the name part (NameOf2).
    /// </summary>
    private ComboBox cboCenterCd, cboLotSt, cboLotEd;
    /// <summary>
    /// txtCustCd holds the supplier code set by the search dialog. It is cleared whenever the name
    /// text changes.
    /// </summary>
    private TextBox  txtCustNm, txtCustCd;
    private Button   btnPickCust;
    /// <summary>
    /// Entries are blank, 실사 and 미실사. The selected text is sent as is, and blank means no survey
    /// filter.
    /// </summary>
    private ComboBox cboSilsa;

    // ── 결과 그리드 ─────────────────────────────────────────────────────────────
    private DataGridView dgv;

    // ── 상태바 ───────────────────────────────────────────────────────────────────
    private StatusStrip       stBar;
    private ToolStripStatusLabel lblStatus;

    // ── 박스수/개수(재고) 분리 컬럼 ────────────────────────────────────────────
    private readonly Dictionary<int, (int Box, int Ea)> _beCols = new();
    /// <summary>
    /// Quantity columns in the order they were split; used to place the display order and to build
    /// the grouped header.
    /// </summary>
    private readonly List<int> _beOrder = new();
    /// <summary>
    /// Read once from AppSetting.StockBoxDisp in SetupBoxEaColumns, so a later setting change does
    /// not affect an open form.
    /// </summary>
    private bool _beBox;                     // 체크=박스/개수 쪼갬, 미체크=토탈수량
    /// <summary>
    /// Set in Form_Shown so that resizes during construction and load do not write to the registry.
    /// </summary>
    private bool _formShown;


    public frmSTOCKTT06()
    {
        // The designer method is empty; every control is created in InitializeComponent_Impl, so
        // that call must come before the event hookups that follow.
        InitializeComponent();
        InitializeComponent_Impl();
        Load       += Form_Load;
        Shown      += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize     += Form_Resize;
    }

    // ── Form 이벤트 ──────────────────────────────────────────────────────────────
    private void Form_Load(object sender, EventArgs e)
    {
        // Restores bounds, fills the combos and defaults the date; no search runs until the user
        // asks for one.
        RestoreSettings(); LoadCombos(); InitDateInputs();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are skipped while minimized so that the minimized window's coordinates are not
        // stored as the saved position.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(PROG_ID);
    }


    private void Form_Resize(object sender, EventArgs e)
    {
        // Saves on every resize after the form is shown, so the last size survives a later crash.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ═════════════════════════════════════════════════════════════════════════
    // 키보드 지원: 조회=F6, 인쇄=F9, 엑셀=F10, 설정=F12, 종료=ESC
    // ═════════════════════════════════════════════════════════════════════════
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // ProcessCmdKey sees these keys before the focused control does; returning true consumes
        // them, so Escape closes the form even from inside a text box.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            // F9 and F10 pass the same title and condition line as the toolbar buttons.
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "재고조사표", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "재고조사표", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 날짜 기본값: 오늘 ─────────────────────────────────────────────────────
    private void InitDateInputs()
    {
        DateTime now = DateTime.Now;
        // Today's date is split over the three boxes: four-digit year, two-digit month, two-digit
        // day.
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    private void btnCal_Click(object sender, EventArgs e)
    {
        // Passes the three date boxes to the shared picker helper, anchored to the calendar
        // button.
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
    }

    // ── 콤보 ─────────────────────────────────────────────────────────────────────
    private void LoadCombos()
    {
        // The center combo gets no blank entry, whereas both location combos start with a blank
        // entry that means no bound on that side.
        cboCenterCd.Items.Clear();
        cboLotSt.Items.Clear(); cboLotSt.Items.Add("");
        cboLotEd.Items.Clear(); cboLotEd.Items.Add("");
        try
        {
            // The connection is disposed when the try block ends, including when a query throws.
            using var cn = DbHelper.GetMainConnection();
            // 물류센터(gubun='M', saup 별)
            foreach (var r in cn.Query<(string Cd, string Nm)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
                cboCenterCd.Items.Add((r.Cd + " " + r.Nm).Trim());
            // 보관위치(gubun='L', saup 무관)
            foreach (var r in cn.Query<(string Cd, string Nm)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
            {
                string v = (r.Cd + " " + r.Nm).Trim();
                cboLotSt.Items.Add(v); cboLotEd.Items.Add(v);
            }
        }
        catch (Exception ex)
        {
            // A failure is only logged. The location combos still hold their blank entry, so
            // selecting index 0 below still works.
            ErrorLogger.Log("frmSTOCKTT06.LoadCombos", ex);
        }
        // Guarded because the center list can be empty; the location combos always have at least
        // the blank item.
        if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
        cboLotSt.SelectedIndex = 0;
        cboLotEd.SelectedIndex = 0;

        // 실사기준: 전체/실사/미실사
        cboSilsa.Items.Clear();
        // Blank at index 0 is the default and means all records.
        cboSilsa.Items.AddRange(new object[] { "", "실사", "미실사" });
        cboSilsa.SelectedIndex = 0;
    }

    /// <summary>
    /// Returns the text before the first space, e.g. "C01 본사" gives "C01". Text with no space comes
    /// back whole, and blank text gives "".
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return sp > 0 ? t.Substring(0, sp) : t;
    }

    /// <summary>
    /// Returns the trimmed text after the first space, e.g. "L01 A동 1열" gives "A동 1열". Text with no
    /// space comes back whole.
    /// </summary>
    private static string NameOf2(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return sp > 0 ? t.Substring(sp + 1).Trim() : t;
    }

    // ── 매입처 검색 (CustSearchHelper) ───────────────────────────────────────
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both open the supplier search; SuppressKeyPress keeps the key from reaching
        // the text box.
        switch (e.KeyCode)
        {
            case Keys.Return:
                e.SuppressKeyPress = true;
                DoCustSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true; e.Handled = true;
                DoCustSearch();
                break;
        }
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Clearing the code whenever the name changes stops a stale code from filtering the search
        // after the name is edited by hand.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    /// <summary>
    /// A blank name skips the dialog and searches with no supplier filter. A cancelled dialog
    /// (null) changes nothing, and a chosen supplier fills both boxes and then searches.
    /// </summary>
    private void DoCustSearch()
    {
        string hint = (txtCustNm.Text ?? "").Trim();
        if (hint.Length == 0) { ProSearch(); return; }
        try
        {
            CustSearchResult? r = CustSearchHelper.Search(hint, "매입처", owner: this);
            if (r == null) return;
            // The name is set before the code because setting the name fires TextChanged, which
            // clears txtCustCd; reversing these two lines would lose the code.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT06.DoCustSearch", ex);
        }
    }

    // ── 날짜 입력 칸 이동 ──────────────────────────────────────────────────────
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves focus from year to month to day, then to the center combo, selecting the
        // next box's text.
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        if (sender == txtDD) { cboCenterCd.Focus(); }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is posted with BeginInvoke so that it runs after the focus change and any
        // mouse click have been handled; otherwise the click's caret placement would replace the
        // selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ── 엔터 → 조회 ──────────────────────────────────────────────────────────
    private void cbo_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter in any filter combo runs the search right away.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); }
    }

    // ══ 조회 — 계산은 StockService(Core) 또는 API, UI는 그리드 채우기만 ══
    private void ProSearch()
    {
        // 날짜(YYYYMMDD)
        string asof = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The as-of string pads month and day to two digits, e.g. "yyyy", "3", "5" gives
        // "yyyy0305". The period start keeps the first six characters and adds "00", giving
        // "yyyy0300". Input that does not come out at eight characters is passed through
        // unchanged.
        string v1 = asof.Length == 8 ? asof.Substring(0, 6) + "00" : asof;

        // 매입처: 이름이 비면 코드도 비움
        if (txtCustNm.Text.Trim().Length == 0) txtCustCd.Text = "";

        // The center goes as a code, the locations as names, and the survey filter as the
        // displayed text.
        string center = CodeOf(cboCenterCd);
        string cust = txtCustCd.Text.Trim();
        string silsa = (cboSilsa.Text ?? "").Trim();   // 전체/실사/미실사
        string lotSt = NameOf2(cboLotSt);
        string lotEd = NameOf2(cboLotEd);

        try
        {
            // The wait cursor and the suspended layout are undone in finally, so both are reset
            // even when the fetch fails.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Old rows are cleared before the fetch, so on an error the grid is left empty rather
            // than showing stale results.
            dgv.Rows.Clear();
            int n = 0;
            var query = new StockQuery
            {
                Saup = AppGlobals.SaupCd, AsOfYmd = asof, PeriodStartYmd = v1,
                Center = center, CustCd = cust, Silsa = silsa, LotStart = lotSt, LotEnd = lotEd,
            };
            // When logged in, the API call is awaited synchronously with GetAwaiter().GetResult().
            // Otherwise a StockService over the WinForms connection provider computes the same
            // survey locally, and both paths yield Rows.
            IReadOnlyList<StockSurveyRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetStockSurveyAsync(query).GetAwaiter().GetResult().Rows
                : new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance))
                    .GetSurvey(query).Rows;
            foreach (StockSurveyRow sr in rows)
            {
                // cnt is the per-box count (입수). A null, zero or negative value becomes 1, so the
                // 입수 column shows 1 and SplitQty puts the whole quantity into 낱개.
                decimal cnt = sr.cnt ?? 0m;
                if (cnt <= 0) cnt = 1m;
                // The eleven values match the eleven base columns. Column 6 is left blank here for
                // PutQty, 1차, 2차 and 합계 stay blank, and the box and each columns added later are
                // filled only by PutQty.
                int idx = dgv.Rows.Add(
                    (sr.lotnm ?? "").Trim(), (sr.jpcd ?? "").Trim(), (sr.jpnm ?? "").Trim(),
                    (sr.unit ?? "").Trim(), (sr.danwi ?? "").Trim(), FmtN(cnt),
                    "", "", "", "", (sr.stopgb ?? "").Trim());
                // Column 6 is 현재고; its total comes from hunea, with null treated as zero.
                PutQty(dgv.Rows[idx], 6, sr.hunea ?? 0m, cnt);
                n++;
            }

            // The row count uses a thousands separator, and the as-of string is shown as built.
            lblStatus.Text = $"  조회 완료 — {n:#,##0}건   /   조회일 {asof}";
            if (n == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT06.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ════ 박스수/개수(재고) ════
    private static bool StockBoxDisp => AppSetting.StockBoxDisp();

    // 토탈수량 열을 [박스/개수]로 나눔(박스=절사(tot/입수), 개수=tot-박스*입수)
    private void SetupBoxEaColumns(params int[] qtyCols)
    {
        // This setting decides whether the total or the split columns stay visible for the whole
        // life of the form.
        _beBox = StockBoxDisp;
        foreach (int ci in qtyCols)
        {
            DataGridViewColumn src = dgv.Columns[ci];
            string hdr = (src.HeaderText ?? "").Trim();
            // Each split column is two-thirds of the source width but at least 56 pixels, e.g. 현재고
            // at 90 gives 60.
            int bw = Math.Max(56, src.Width * 2 / 3);
            DataGridViewTextBoxColumn cBox = NewCol(hdr + " 박스", bw, ContentAlignment.MiddleRight);
            DataGridViewTextBoxColumn cEa = NewCol(hdr + " 낱개", bw, ContentAlignment.MiddleRight);
            cBox.SortMode = src.SortMode; cEa.SortMode = src.SortMode;
            // The new columns are appended at the end of the collection. Their indices are stored
            // so PutQty can address them even though they are displayed elsewhere.
            int bi = dgv.Columns.Add(cBox);
            int ei = dgv.Columns.Add(cEa);
            _beCols[ci] = (bi, ei);
            _beOrder.Add(ci);
        }
        foreach (int w in _beOrder)
        {
            (int bi, int ei) = _beCols[w];
            // Only the display order changes: the box column appears right after the total and the
            // each column right after the box column.
            dgv.Columns[bi].DisplayIndex = dgv.Columns[w].DisplayIndex + 1;
            dgv.Columns[ei].DisplayIndex = dgv.Columns[bi].DisplayIndex + 1;
            // With splitting on, the total column is hidden; with it off, both split columns are
            // hidden instead.
            if (_beBox)
                GridColumnChooser.SetSystemHidden(dgv.Columns[w], true);   // 토탈수량 숨김
            else
            {
                GridColumnChooser.SetSystemHidden(dgv.Columns[bi], true);  // 미체크=토탈수량
                GridColumnChooser.SetSystemHidden(dgv.Columns[ei], true);
            }
        }
    }

    // 2단 헤더 — 재고→[박스|낱개]. (SetupBoxEaColumns 직후 호출)
    private void ApplyBoxEaHeader()
    {
        try
        {
        // Does nothing when splitting is off or no column was split, so the header stays
        // single-row.
        if (!_beBox || _beOrder.Count == 0) return;
        var spans = new List<(string Group, int[] Cols)>();
        var cellText = new Dictionary<int, string>();
        foreach (int w in _beOrder)
        {
            (int bi, int ei) = _beCols[w];
            // Each group is titled with the source column's header and spans its box and each
            // columns; the lower cells read 박스 and 낱개.
            spans.Add(((dgv.Columns[w].HeaderText ?? "").Trim(), new[] { bi, ei }));
            cellText[bi] = "박스";
            cellText[ei] = "낱개";
        }
        // The whole body is in try, so a header failure is only logged and the grid still works
        // with plain headers.
        GridGroupHeader.Attach(dgv, spans, cellText);
        }
        catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ApplyBoxEaHeader", ex); }
    }

    private void PutQty(DataGridViewRow row, int qi, decimal tot, decimal cnt)
    {
        // The total cell is always written, even when hidden, and zero shows as blank.
        row.Cells[qi].Value = tot == 0 ? "" : FmtN(tot);
        if (!_beCols.TryGetValue(qi, out var p)) return;
        // Columns without a split mapping stop here. Split cells are blanked when splitting is off
        // or the total is zero.
        if (!_beBox || tot == 0)
        {
            row.Cells[p.Box].Value = "";
            row.Cells[p.Ea].Value = "";
            return;
        }
        // For example, a total of 25 with 12 per box shows 2 in 박스 and 1 in 낱개. A zero part shows
        // as blank.
        SplitQty(tot, cnt, out var b, out var e);
        row.Cells[p.Box].Value = b == 0 ? "" : FmtN(b);
        row.Cells[p.Ea].Value = e == 0 ? "" : FmtN(e);
    }

    /// <summary>
    /// Works on the absolute value and re-applies the sign to both parts, e.g. -25 at 12 per box
    /// gives -2 boxes and -1 each. A count of 1 or less puts everything into each.
    /// </summary>
    private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
    {
        decimal a = Math.Abs(tot);
        if (cnt <= 1) { box = 0; ea = a; }
        else { box = Math.Truncate(a / cnt); ea = a - box * cnt; }
        if (tot < 0) { box = -box; ea = -ea; }
    }

    /// <summary>
    /// Uses thousands separators and up to two decimals without trailing zeros, e.g. 1234.5 gives
    /// "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    // 인쇄 조건 표시줄
    private string BuildCond()
    {
        // Date parts are printed as typed, without the zero padding ProSearch adds.
        string cond = $"조회일자 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
        string center = (cboCenterCd.Text ?? "").Trim();
        if (center.Length > 0) cond += "    물류센터 : " + center;
        string ls = (cboLotSt.Text ?? "").Trim();
        string le = (cboLotEd.Text ?? "").Trim();
        // The location range appears only when an end location is set; a blank start prints as
        // nothing before the tilde.
        if (le.Length > 0) cond += "    위치 : " + ls + " ~ " + le;
        string cust = (txtCustNm.Text ?? "").Trim();
        if (cust.Length > 0) cond += "    매입처 : " + cust;
        string silsa = (cboSilsa.Text ?? "").Trim();
        // Center, supplier and survey status are printed as their full displayed text, and each is
        // left out when blank.
        if (silsa.Length > 0) cond += "    실사기준 : " + silsa;
        return cond;
    }

    // ── 버튼 핸들러 ───────────────────────────────────────────────────────────
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object sender, EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, "재고조사표", BuildCond());

    private void btnExcel_Click(object sender, EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, "재고조사표", BuildCond());

    private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
    private void btnClose_Click(object sender, EventArgs e) => Close();

    /// <summary>
    /// CreateSubKey opens the key or creates it. Any registry error is swallowed, so saving never
    /// interrupts closing or resizing.
    /// </summary>
    private void SaveSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// A missing key keeps the default size. Missing values fall back to 50, 50, 1280 and 800, and
    /// width and height are raised to at least the minimum size of 1180 by 680.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            SetBounds(
                Convert.ToInt32(key.GetValue("FORM_LEFT", 50)),
                Convert.ToInt32(key.GetValue("FORM_TOP", 50)),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1280)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
        }
        catch { }
    }

    /// <summary>
    /// Builds the whole form in code: it creates the controls, wires their events, then sets layout
    /// and styles inside one suspended layout pass.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        // ── tsMain (기능버튼 ToolStrip) ────────────────────────────────────
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        // ── pnlSearch ────────────────────────────────────────────────────────
        pnlSearch   = new Panel();
        txtYY       = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        btnCal      = new Button();
        cboCenterCd = new ComboBox(); cboLotSt = new ComboBox(); cboLotEd = new ComboBox();
        txtCustNm   = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
        cboSilsa    = new ComboBox();

        // ── dgv + stBar ──────────────────────────────────────────────────────
        dgv      = new DataGridView();
        stBar    = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ── 이벤트 연결 ──────────────────────────────────────────────────────
        btnSearch.Click     += btnSearch_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        txtYY.KeyDown += ymd_KeyDown; txtYY.Enter += txt_Enter;
        txtMM.KeyDown += ymd_KeyDown; txtMM.Enter += txt_Enter;
        txtDD.KeyDown += ymd_KeyDown; txtDD.Enter += txt_Enter;
        btnCal.Click += btnCal_Click;
        cboCenterCd.KeyDown += cbo_KeyDown;
        cboLotSt.KeyDown    += cbo_KeyDown;
        cboLotEd.KeyDown    += cbo_KeyDown;
        txtCustNm.KeyDown     += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter       += txt_Enter;
        btnPickCust.Click += btnPickCust_Click;
        cboSilsa.KeyDown  += cbo_KeyDown;

        SuspendLayout();

        // ── Form ────────────────────────────────────────────────────────────────
        Text = "재고조사표";
        Tag  = PROG_ID;
        BackColor = Color.FromArgb(240, 242, 248);
        // Scaling is off so that the fixed pixel positions used below are not rescaled.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize   = new Size(1180, 680);
        KeyPreview    = true;
        Size          = new Size(1280, 800);

        // ── tsMain ────────────────────────────────────────────────────────────
        tsMain.BackColor  = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle  = ToolStripGripStyle.Hidden;
        tsMain.ShowItemToolTips = false;
        tsMain.ImageScalingSize = new Size(20, 20);
        // The custom renderer paints the strip a solid dark color that matches its BackColor.
        tsMain.Renderer = new DarkRenderer();

        // Ic draws a single white letter as the button icon; the Excel and close buttons both use
        // "X".
        SetTsBtn(btnSearch,     "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
            new ToolStripSeparator(), btnPrintSetup, btnClose,
        });

        // ── pnlSearch ────────────────────────────────────────────────────────
        pnlSearch.Dock       = DockStyle.Top;
        // The panel holds two rows: header labels at y 1 and 49, inputs at y 23 and 71.
        pnlSearch.Height     = 96;
        pnlSearch.BackColor  = SaleReportHelper.PanelBg;

        // 조회일자 (좌상)
        AddHdr(pnlSearch, "조회일자",  2,  1, 162);
        // StyleNum takes x, width, then y; the three date boxes sit side by side at the same y.
        StyleNum(txtYY, 2, 54, 23);     // YYYY
        StyleNum(txtMM, 56, 36, 23);    // MM
        StyleNum(txtDD, 92, 36, 23);    // DD
        // Overrides the right alignment that StyleNum sets.
        txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(128, 23, 36, 24);
        btnCal.Text = "\U0001F4C5";
        btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

        // 물류센터
        AddHdr(pnlSearch, "물류센터", 164, 1, 160);
        StyleCbo(cboCenterCd, 164, 160, 23);

        // 위치 ~
        AddHdr(pnlSearch, "위치", 324, 1, 356);
        StyleCbo(cboLotSt, 324, 170, 23);
        // Plain "~" label placed between the start and end location combos.
        pnlSearch.Controls.Add(new Label
        {
            Text = "~", Location = new Point(494, 23), Size = new Size(16, 24),
            TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont,
        });
        StyleCbo(cboLotEd, 510, 170, 23);

        pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboLotSt, cboLotEd });

        // 매입처 (2행 좌측)
        AddHdr(pnlSearch, "매입처", 2, 49, 370);
        // StyleTb takes x, width, then y; name, code and picker button line up on the second row.
        StyleTb(txtCustNm, 2, 260, 71);
        StyleTb(txtCustCd, 262, 80, 71);
        // The name box opens in Hangul input mode.
        txtCustNm.ImeMode = ImeMode.Hangul;
        StylePick(btnPickCust, 342, 71);
        btnPickCust.Text = "…";

        AddHdr(pnlSearch, "실사기준", 372, 49, 120);
        StyleCbo(cboSilsa, 372, 120, 71);      // 전체/실사/미실사

        pnlSearch.Controls.AddRange(new Control[] { txtCustNm, txtCustCd, btnPickCust, cboSilsa });

        // ── dgv ─────────────────────────────────────────────────────────────────
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        // Column order fixes the indices ProSearch relies on: 0 위치 through 10 구분, with 6 as 현재고.
        dgv.Columns.Add(NewCol("위치",    95,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번",   72,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",   270, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",   100, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",    62, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수",    50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현재고", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("1차",     75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("2차",     75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("합계",    80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분",    55, ContentAlignment.MiddleCenter));
        // 셀 글자색 검정
        dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        // Sorting is turned off before the split so that the new box and each columns copy
        // NotSortable from column 6.
        foreach (DataGridViewColumn _gc in dgv.Columns) _gc.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 재고(COL=6) 박스/개수 분리 — [박스|낱개]
        SetupBoxEaColumns(6);
        ApplyBoxEaHeader();
        // The grouped header is applied again after the form is shown, posted with BeginInvoke so
        // it runs once Shown handling has finished.
        Shown += (_, _) => BeginInvoke(new Action(ApplyBoxEaHeader));

        // ── 상태바 ───────────────────────────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Form에 컨트롤 등록 ────────────────────────────────────────────────────
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        // Layout resumes without an immediate pass, then one explicit PerformLayout applies all
        // the bounds and docking set above.
        ResumeLayout(false);
        PerformLayout();
    }

    // ════ 헬퍼 메서드 ════════════════════════════════════════════════════════

    private void AddLbl(Control parent, string text, int x, int y)
    {
        // 폭 = 글자폭 + 14
        int w = TextRenderer.MeasureText(text, _lblFont).Width + 14;
        var lbl = new Label
        {
            Text = text, Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        lbl.SetBounds(x, y, w, 20);
        parent.Controls.Add(lbl);
    }

    // ── 조회 패널 라벨 — 지정 폭, 높이 22 ──
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // Header label with a width the caller supplies and a fixed height of 22, placed directly
        // above its input.
        var lbl = new Label
        {
            Text = text, Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Parameter order is x, width, y; the height is always 24.
    /// </summary>
    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = System.Drawing.Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // DropDownList limits each combo to its loaded items, so Text is always a "code name"
        // entry or blank, which CodeOf and NameOf2 rely on.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button b, int x, int y)
    {
        // Square picker button, 30 by 24, that is skipped by Tab.
        b.SetBounds(x, y, 30, 24);
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop = false;
    }

    /// <summary>
    /// Read-only, single full-row selection with no new-row placeholder, so every grid row is a
    /// data row.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = System.Drawing.Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
        // 자동채움 없이 넘치면 가로스크롤
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;   // 고정 헤더 높이
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        hs.ForeColor = System.Drawing.Color.White;
        // The header font comes from AppFontManager, while the cell font is set directly above.
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
    }

    /// <summary>
    /// Any alignment other than MiddleRight or MiddleCenter maps to MiddleLeft in the grid.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        col.DefaultCellStyle = new DataGridViewCellStyle
        {
            Alignment = align switch
            {
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                _ => DataGridViewContentAlignment.MiddleLeft,
            },
            ForeColor = Color.Black,   // 셀 글자색 검정
        };
        return col;
    }

    // ── 툴바 버튼 (이미지 + 텍스트) ────────────────────
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        // Fixed 110 by 32 so every toolbar button has the same width whatever its label.
        b.AutoSize = false;     // 고정 크기
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    // 툴바 아이콘 — 글자 하나를 그린 20x20 이미지
    private static Image Ic(string letter)
    {
        // Returns a new 20 by 20 bitmap that matches the strip's ImageScalingSize. The graphics,
        // font and format are disposed here, and the bitmap belongs to the button.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, System.Drawing.Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Disposes components only on an explicit dispose; the base dispose always runs
            // through finally.
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Left empty; every control is built in InitializeComponent_Impl.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // ── 툴바 Renderer ────────────────────────────────────────────────
    private sealed class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Paints with the DarkColors table below.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private sealed class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All gradient stops and the border use the toolbar's background color, so the strip draws
        /// flat with no gradient or visible edge.
        /// </summary>
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }
}
