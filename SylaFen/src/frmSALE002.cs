/*
 * Shows a per-customer sales summary for a date range, filtered by two department combos and an
 * "all / sales occurred" choice. On load the form restores its saved bounds, runs the overridable
 * ApplyScope hook, fills the combos from WJ010, and sets both dates to today. A search (F6 or the
 * button) builds a LedgerQuery and lets Scope veto or adjust it. It then takes rows from the API
 * client when logged in, or from the local SalesService otherwise. Customer rows go into dgv, with
 * a department subtotal row whenever the department code changes, and dgvHap gets a day-total row
 * and a monthly-total row. Double-clicking a customer opens the ledger form, and the window bounds
 * are kept in the registry.
 */
using System.ComponentModel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using ClosedXML.Excel;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core;
using SylaFen.Core.Data;

namespace SylaFen;

/// <summary>
/// Derived forms can override ApplyScope, LedgerProgId and LedgerProgNm; everything else in the
/// search, layout and persistence path is private to this class.
/// </summary>
[DesignerGenerated]
public class frmSALE002 : Form
{
    /// <summary>
    /// Set only by Shown, so the Resize events raised while Load applies SetBounds and the initial
    /// layout do not overwrite the stored bounds before the form is visible.
    /// </summary>
    private bool _formShown;

    private IContainer? components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtStYY;
    private TextBox txtStMM;
    private TextBox txtStDD;
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnStPick;
    private Button btnEdPick;
    private ComboBox cboBuseCd;
    private ComboBox cboCarCd;
    private ComboBox cboSearch;
    private DataGridView dgvHap;
    private Splitter splitter;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Built from GetType(), which returns the runtime type, so a derived form stores its bounds
    /// under its own subkey of the current-user hive rather than sharing this form's key.
    /// </summary>
    private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

    /// <summary>매출 조회 범위.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal SalesScope Scope { get; set; } = SalesScope.ForUser();

    // 영업/배송부서 코드 맵 (표시값 -> 코드)
    private Dictionary<string, string> _buseMap = new(StringComparer.Ordinal);
    /// <summary>
    /// Both maps turn the combo display text ("code name") into the bare code, and both start with
    /// a "" to "" entry for the blank "no filter" item. When two rows share a display text, the
    /// first code wins.
    /// </summary>
    private Dictionary<string, string> _carMap = new(StringComparer.Ordinal);

    public frmSALE002()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        // InitializeComponent_Impl is what creates dgv and dgvHap, so this attach has to come
        // after it; the designer InitializeComponent above creates nothing.
        SumGridSync.Attach(dgv, dgvHap);
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Order matters here: bounds are restored before the form is shown, the scope hook runs before
    /// the combos are filled, and the date boxes are defaulted last, so both start and end show
    /// today and a first search covers a single day.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        ApplyScope();
        LoadCombos();
        InitDateInputs();
    }

    /// <summary>하위 화면이 오버라이드해 Scope를 화면에 반영하는 지점.</summary>
    protected virtual void ApplyScope()
    {
    }

    private void Form_Shown(object sender, EventArgs e) => _formShown = true;

    /// <summary>
    /// Bounds are not saved while minimized, because a minimized window reports placeholder
    /// coordinates rather than its normal position. The MDI parent's tab is removed using the
    /// program id that AppGlobals derives from this form.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
    }

    /// <summary>
    /// Saves on every resize after the form is first shown, skipping the minimized state for the
    /// same reason as on close.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Returning true consumes the key, so F6, F9, F10 and Esc never reach the focused control. F9
    /// and F10 pass exactly the same title, period and option strings as the Print and Excel
    /// buttons.
    /// </summary>
    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintSale002Report(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false); return true;
            case Keys.F10: GridReportHelper.ExcelExportSale002(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ===== 날짜 초기화 =====
    private void InitDateInputs()
    {
        // Each part is written with its own format, so month and day are always two digits, e.g. 5
        // March gives "03" and "05".
        DateTime now = DateTime.Now;
        txtStYY.Text = now.ToString("yyyy");
        txtStMM.Text = now.ToString("MM");
        txtStDD.Text = now.ToString("dd");
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    // ===== 콤보 로드 =====
    private void LoadCombos()
    {
        // Items and maps are cleared together so a repeated call does not duplicate entries, and
        // the combo list and its map stay in step.
        cboBuseCd.Items.Clear();
        _buseMap.Clear();
        cboCarCd.Items.Clear();
        _carMap.Clear();

        // The blank first item means "no filter": GetBuseCd/GetCarCd return "" for it, and
        // ProSearch turns "" into a null filter.
        cboBuseCd.Items.Add("");
        _buseMap.Add("", "");
        cboCarCd.Items.Add("");
        _carMap.Add("", "");

        try
        {
            // The connection is disposed when the try block ends. On any failure the exception is
            // only logged, and the combos keep the blank item plus whatever rows were added before
            // the failure.
            using var conn = DbHelper.GetMainConnection();

            // 영업부서: WJ010 gubun_010 = 'P'
            var busenms = conn.Query<(string cd, string nm)>(
                "SELECT code_010, name_010 FROM WJ010 " +
                " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList();

            foreach (var (cd, nm) in busenms)
            {
                // Code and name are joined by one space and trimmed, e.g. code "01" with name "A"
                // gives "01 A", while an empty name gives just "01".
                string display = $"{cd} {nm}".Trim();
                cboBuseCd.Items.Add(display);
                // A repeated display text still appears in the combo, but only its first code is
                // mapped.
                if (!_buseMap.ContainsKey(display)) _buseMap.Add(display, cd);
            }

            // 배송부서: WJ010 gubun_010 = 'C'
            var carnms = conn.Query<(string cd, string nm)>(
                "SELECT code_010, name_010 FROM WJ010 " +
                " WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList();

            foreach (var (cd, nm) in carnms)
            {
                string display = $"{cd} {nm}".Trim();
                cboCarCd.Items.Add(display);
                if (!_carMap.ContainsKey(display)) _carMap.Add(display, cd);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE002.LoadCombos", ex);
        }

        // Selecting index 0 picks the blank item, so a fresh form searches without department
        // filters.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;

        cboSearch.Items.Clear();
        // Index 0 means all rows; any other index sets BuyOccurredOnly in ProSearch.
        cboSearch.Items.AddRange(new object[] { "전체", "매출발생" });
        cboSearch.SelectedIndex = 0;
    }

    /// <summary>부서명 → 코드 추출</summary>
    private string GetBuseCd()
    {
        // The code comes from the map first. If the text is missing from the map, it falls back to
        // the text before the first space, e.g. "01 A" gives "01", and text with no space is
        // returned whole.
        string text = (cboBuseCd.Text ?? "").Trim();
        if (text.Length == 0) return "";
        if (_buseMap.TryGetValue(text, out string? code)) return code;
        int sp = text.IndexOf(' ');
        return sp > 0 ? text[..sp] : text;
    }

    private string GetCarCd()
    {
        string text = (cboCarCd.Text ?? "").Trim();
        if (text.Length == 0) return "";
        if (_carMap.TryGetValue(text, out string? code)) return code;
        int sp = text.IndexOf(' ');
        return sp > 0 ? text[..sp] : text;
    }

    // ===== 이벤트 핸들러 =====
    private void txt_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves focus through the six date boxes in order and selects the next box's text.
        // On the last box (end day) there is no next box, so the key is only suppressed.
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        TextBox[] all = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
        for (int i = 0; i < all.Length; i++)
        {
            if (sender != all[i]) continue;
            if (i + 1 < all.Length) { all[i + 1].Focus(); all[i + 1].SelectAll(); }
            break;
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is posted rather than called now so it runs after the focus change finishes;
        // otherwise the mouse click that gave focus would reset the selection to a caret.
        if (sender is TextBox tb) BeginInvoke(new Action(tb.SelectAll));
    }

    // ===== 조회 =====
    private void ProSearch()
    {
        // Each part is trimmed, and month and day are left-padded to two digits with '0':
        // "2024" + "1" + "5" becomes "20240105". The year is used as typed, so the length check
        // below fails when the combined text is not exactly 8 characters.
        string stDate = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
        string edDate = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');

        // When either date is the wrong length, a message is shown and focus moves to the start
        // year. Nothing is cleared, so the grids keep the previous results.
        if (stDate.Length != 8 || edDate.Length != 8)
        {
            MessageBox.Show("일자(YYYYMMDD)를 정확히 입력하여 주십시오.", Text);
            txtStYY.Focus();
            return;
        }

        string buse = GetBuseCd();
        string car = GetCarCd();
        string saup = AppGlobals.SaupCd;

        // Empty department codes become null so that no filter is applied for them;
        // BuyOccurredOnly follows the third combo's index.
        var query = new LedgerQuery
        {
            Saup = saup,
            StartYmd = stDate,
            EndYmd = edDate,
            Buse = buse.Length > 0 ? buse : null,
            Car = car.Length > 0 ? car : null,
            BuyOccurredOnly = cboSearch.SelectedIndex != 0,
        };
        // Scope may refuse the query. This return comes before the cursor change and the grid
        // clearing, so a refused search leaves the screen unchanged.
        if (!Scope.Apply(query, this, Text)) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            // Both grids are cleared before fetching, so an empty or failed search leaves no stale
            // rows from an earlier search.
            dgv.Rows.Clear();
            dgvHap.Rows.Clear();

            decimal sumJun = 0, sumSale = 0, sumBpsale = 0, sumSunsale = 0;
            decimal sumCash = 0, sumCard = 0, sumBank = 0, sumKum = 0;
            decimal sumHalin = 0, sumHun = 0;

            // The source depends on the login state. The API call is awaited synchronously, so the
            // UI thread blocks until it returns; otherwise a SalesService over the WinForms
            // connection provider computes the same summary.
            var result = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetSaleSummaryAsync(query).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSummary(query);
            var saleRows = result.Rows;

            // An empty result shows a message and returns. The finally block still restores the
            // cursor, and dgvHap stays empty with no total rows.
            if (saleRows.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // An empty lastBuseCd means "no department seen yet". A subtotal is emitted each time
            // a row's code differs from the previous row's, so rows A, A, B give A, A, [A
            // subtotal], B, [B subtotal]. A department that appears in two separate runs gets two
            // subtotal rows.
            string lastBuseCd = "";
            string lastBuseNm = "";
            // The ten slots follow the amount columns in order (jun through hun), which is the
            // order AddToSum and AddSubtotalRow use.
            decimal[] buseSubSum = new decimal[10];

            foreach (var r in saleRows)
            {
                string rowBuse = (r.busecd ?? "").Trim();

                // 범위가 사원으로 고정되지 않았으면 부서가 바뀔 때 부서별 소계 행 삽입
                if (!Scope.HasSacd && lastBuseCd.Length > 0)
                {
                    if (rowBuse != lastBuseCd)
                    {
                        AddSubtotalRow(lastBuseNm, buseSubSum);
                        Array.Clear(buseSubSum, 0, buseSubSum.Length);
                    }
                }
                // A row with an empty department code resets lastBuseCd to "", so no subtotal is
                // cut at the next row. With rows "", A, the blank row's amounts end up inside the
                // subtotal labeled with A's name.
                lastBuseCd = rowBuse;
                lastBuseNm = (r.busenm ?? "").Trim();

                // The twelve values match dgv's columns: code, name, then ten amounts, with null
                // or zero shown as blank.
                dgv.Rows.Add(
                    (r.custcd ?? "").Trim(),
                    (r.sangho ?? "").Trim(),
                    FmtN(r.jun),
                    FmtN(r.sale),
                    FmtN(r.bpsale),
                    FmtN(r.sunsale),
                    FmtN(r.slcash),
                    FmtN(r.slcard),
                    FmtN(r.slbank),
                    FmtN(r.slkum),
                    FmtN(r.halin),
                    FmtN(r.hun));

                // The department subtotal and the grand sums add the same ten fields, with null
                // counted as zero.
                AddToSum(buseSubSum, r);
                // 전체합 누적
                sumJun   += r.jun.GetValueOrDefault();
                sumSale  += r.sale.GetValueOrDefault();
                sumBpsale += r.bpsale.GetValueOrDefault();
                sumSunsale += r.sunsale.GetValueOrDefault();
                sumCash  += r.slcash.GetValueOrDefault();
                sumCard  += r.slcard.GetValueOrDefault();
                sumBank  += r.slbank.GetValueOrDefault();
                sumKum   += r.slkum.GetValueOrDefault();
                sumHalin += r.halin.GetValueOrDefault();
                sumHun   += r.hun.GetValueOrDefault();
            }

            // 마지막 부서 소계
            if (!Scope.HasSacd && lastBuseCd.Length > 0)
                AddSubtotalRow(lastBuseNm, buseSubSum);

            // 일계 행 (전체)
            dgvHap.Rows.Add("일계",
                FmtN(sumJun), FmtN(sumSale), FmtN(sumBpsale), FmtN(sumSunsale),
                FmtN(sumCash), FmtN(sumCard), FmtN(sumBank), FmtN(sumKum),
                FmtN(sumHalin), FmtN(sumHun));

            // dgvHap row 0 is the day total summed from the rows above, and row 1 is the monthly
            // total taken as-is from result.Monthly, not recomputed from the grid.
            ProSearchHap320(result.Monthly);

            // The count includes the subtotal rows, e.g. 5 customers in 2 departments give 7 rows.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행  /  기간 {stDate} ~ {edDate}";
        }
        catch (Exception ex)
        {
            // The grids may keep the rows that were added before the exception.
            ErrorLogger.Log("frmSALE002.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// 월계 행(dgvHap 2번 행)을 채운다.
    /// </summary>
    private void ProSearchHap320(SaleMonthlyTotal m)
    {
        try
        {
            // Any exception is only logged; for example, a null m throws here and leaves dgvHap
            // with the day-total row alone.
            dgvHap.Rows.Add("월계",
                FmtN(m.jun),    FmtN(m.sale),   FmtN(m.bpsale), FmtN(m.sunsale),
                FmtN(m.slcash), FmtN(m.slcard), FmtN(m.slbank), FmtN(m.slkum),
                FmtN(m.halin),  FmtN(m.hun));
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE002.ProSearchHap320", ex);
        }
    }

    /// <summary>부서별 소계 누적</summary>
    private void AddToSum(decimal[] arr, SaleReportRow r)
    {
        // Slot order: 0 jun, 1 sale, 2 bpsale, 3 sunsale, 4 slcash, 5 slcard, 6 slbank, 7 slkum, 8
        // halin, 9 hun.
        arr[0] += r.jun.GetValueOrDefault();
        arr[1] += r.sale.GetValueOrDefault();
        arr[2] += r.bpsale.GetValueOrDefault();
        arr[3] += r.sunsale.GetValueOrDefault();
        arr[4] += r.slcash.GetValueOrDefault();
        arr[5] += r.slcard.GetValueOrDefault();
        arr[6] += r.slbank.GetValueOrDefault();
        arr[7] += r.slkum.GetValueOrDefault();
        arr[8] += r.halin.GetValueOrDefault();
        arr[9] += r.hun.GetValueOrDefault();
    }

    /// <summary>부서 소계 행 삽입</summary>
    private void AddSubtotalRow(string buseNm, decimal[] sum)
    {
        // The empty code cell and the "[" prefix on the name are both what dgv_DoubleClick checks
        // to ignore subtotal rows. The tinted background sets them apart from customer rows.
        int rowIdx = dgv.Rows.Add("", "[소계] " + buseNm,
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), FmtN(sum[3]),
            FmtN(sum[4]), FmtN(sum[5]), FmtN(sum[6]), FmtN(sum[7]),
            FmtN(sum[8]), FmtN(sum[9]));
        var st = dgv.Rows[rowIdx].DefaultCellStyle;
        st.BackColor = Color.FromArgb(232, 240, 252);
        st.ForeColor = Color.Black;
    }

    /// <summary>
    /// Null and zero both show as blank. Otherwise thousands separators are used with up to two
    /// decimals, e.g. 1234567.5 gives "1,234,567.5" and -1500 gives "-1,500".
    /// </summary>
    private static string FmtN(decimal? v)
    {
        if (!v.HasValue || v.Value == 0) return "";
        return v.Value.ToString("#,##0.##");
    }

    /// <summary>
    /// Overload for the non-null running sums, with the same blank-for-zero rule.
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Uses the box text as typed, with none of the zero padding that BuildPeriodStr applies.
    /// </summary>
    private string BuildCond()
        => $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}" +
           $"   영업부서: {cboBuseCd.Text}   배송부서: {cboCarCd.Text}   조건: {cboSearch.Text} ]";

    /// <summary>인쇄·엑셀 헤더용 기간 문자열</summary>
    private string BuildPeriodStr()
    {
        // Pads the same way as ProSearch, e.g. year "2024", month "1", day "5" gives "2024-01-05",
        // joined to the end date as "start ~ end".
        string st = txtStYY.Text.Trim() + "-" + txtStMM.Text.Trim().PadLeft(2, '0') + "-" + txtStDD.Text.Trim().PadLeft(2, '0');
        string ed = txtEdYY.Text.Trim() + "-" + txtEdMM.Text.Trim().PadLeft(2, '0') + "-" + txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{st} ~ {ed}";
    }

    /// <summary>조회조건 문자열. 매출 범위(Scope)를 덧붙인다(인쇄·엑셀 헤더 공용).</summary>
    private string BuildOptionStr() => Scope.AppendTo(BuildOptionStrCore());

    /// <summary>
    /// A blank combo is reported as "전체" (all). The three parts are joined with four spaces, and
    /// BuildOptionStr then lets Scope append its own text.
    /// </summary>
    private string BuildOptionStrCore()
    {
        var parts = new List<string>();
        string buse = (cboBuseCd.Text ?? "").Trim();
        string car = (cboCarCd.Text ?? "").Trim();
        string search = (cboSearch.Text ?? "").Trim();
        parts.Add("영업부서 : " + (buse.Length > 0 ? buse : "전체"));
        parts.Add("배송부서 : " + (car.Length > 0 ? car : "전체"));
        parts.Add("조회조건 : " + (search.Length > 0 ? search : "전체"));
        return string.Join("    ", parts);
    }

    /// <summary>행 더블클릭 → 매출원장 화면으로 이동</summary>
    private void dgv_DoubleClick(object sender, EventArgs e)
    {
        // Cells 0 and 1 hold the customer code and name for customer rows only.
        if (dgv.CurrentRow == null) return;

        string custcd = (dgv.CurrentRow.Cells[0].Value ?? "").ToString()!.Trim();
        string custnm = (dgv.CurrentRow.Cells[1].Value ?? "").ToString()!.Trim();
        // Subtotal rows have an empty code and a name starting with "[", so they are skipped.
        if (custcd.Length == 0 || custnm.StartsWith("[")) return;

        // This only works when the form is hosted in frmMain; otherwise the double-click does
        // nothing.
        if (MdiParent is not frmMain mdi) return;

        // After the menu form is opened, the MDI children are scanned for an frmSALE004 whose Tag
        // equals LedgerProgId, ignoring case. Only the first match receives the unpadded date box
        // text plus the customer code and name.
        mdi.OpenMenuForm(LedgerProgId, LedgerProgNm);

        // 매출원장 폼이 열려 있으면 SearchFrom 호출
        foreach (Form child in mdi.MdiChildren)
        {
            if (child is frmSALE004 ledger &&
                string.Equals((child.Tag ?? "").ToString()!.Trim(),
                              LedgerProgId, StringComparison.OrdinalIgnoreCase))
            {
                ledger.SearchFrom(txtStYY.Text, txtStMM.Text, txtStDD.Text,
                                  txtEdYY.Text, txtEdMM.Text, txtEdDD.Text,
                                  custcd, custnm);
                break;
            }
        }
    }

    /// <summary>
    /// Virtual: a derived form changes both which program OpenMenuForm opens and which child Tag
    /// dgv_DoubleClick matches.
    /// </summary>
    protected virtual string LedgerProgId => "FRMSALE004";
    protected virtual string LedgerProgNm => "매출처원장";

    // ===== 버튼 핸들러 =====
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    /// <summary>
    /// Same arguments as the F9 and F10 keys, so the button and the key produce identical output.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e) =>
        GridReportHelper.PrintSale002Report(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false);
    private void btnExcel_Click(object sender, EventArgs e) =>
        GridReportHelper.ExcelExportSale002(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false);
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ===== 레지스트리 저장/복원 =====
    private void SaveSettings()
    {
        // CreateSubKey creates the key when it is missing, and the values are stored as DWORDs.
        // Every exception is swallowed so that closing or resizing never fails on a registry
        // error.
        try
        {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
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
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            // Missing values fall back to 1500x800 at (60,60); a missing key returns early and
            // keeps the constructor's size. Conversions.ToInteger accepts numeric or string
            // values. Width and height are raised to MinimumSize, e.g. a stored width of 1000
            // becomes 1300.
            int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1500));
            int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
            int l = Conversions.ToInteger(k.GetValue("FORM_LEFT", 60));
            int t = Conversions.ToInteger(k.GetValue("FORM_TOP", 60));
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // ==========================================================
    // 화면 정의
    // ==========================================================
    private void InitializeComponent_Impl()
    {
        // Builds every control and wires its handlers; the designer-style InitializeComponent
        // stays empty.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnSearch.Click += btnSearch_Click;
        btnPrint = new ToolStripButton();
        btnPrint.Click += btnPrint_Click;
        btnExcel = new ToolStripButton();
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup = new ToolStripButton();
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose = new ToolStripButton();
        btnClose.Click += btnClose_Click;
        pnlSearch = new Panel();
        txtStYY = new TextBox();
        txtStMM = new TextBox();
        txtStDD = new TextBox();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        foreach (TextBox tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
        {
            tb.KeyDown += txt_KeyDown;
            tb.Enter += txt_Enter;
        }
        btnStPick = new Button();
        btnEdPick = new Button();
        cboBuseCd = new ComboBox();
        cboCarCd = new ComboBox();
        cboSearch = new ComboBox();
        dgvHap = new DataGridView();
        splitter = new Splitter();
        dgv = new DataGridView();
        dgv.DoubleClick += dgv_DoubleClick;
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        // Layout is suspended until ResumeLayout at the end, so the many property changes below do
        // not each trigger a layout pass.
        SuspendLayout();

        // ===== 폼 =====
        Text = "매출집계";
        // Holds the program id string; dgv_DoubleClick identifies the ledger child by comparing a
        // Tag of this kind.
        Tag = "FRMSALE002";
        BackColor = Color.FromArgb(240, 242, 248);
        // With no auto-scaling, every size and position below is used in raw pixels.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1300, 700);
        KeyPreview = true;
        Size = new Size(1500, 800);

        // ===== 툴바 =====
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), TbColorSearch);
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), TbColorPrint);
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), TbColorExcel);
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), TbColorPrintSetup);
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), TbColorClose);
        // Toolbar order: search, separator, print, print setup, excel, separator, close.
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

        // 검색 패널 (Dock.Top, 한 줄)
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // ===== 조회 조건 1줄 배치
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);

        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);

        // Scope에 따라 부서 콤보 숨김
        SaleReportHelper.HideDeptInline(this, () => Scope, pnlSearch, cboBuseCd, cboCarCd);

        cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 596, 1, 23, cboSearch, 134);

        pnlSearch.Height = 48;

        // ===== 합계 그리드 =====
        ConfigureGrid(dgvHap, 28);
        // 88 pixels fit the 28-pixel header plus the two 28-pixel total rows (28 + 56 = 84).
        dgvHap.Dock = DockStyle.Top;
        dgvHap.Height = 88;

        // A label column and then the ten amounts in the same order as dgv columns 2 to 11. The
        // rows added in ProSearch and ProSearchHap320 depend on this order.
        dgvHap.Columns.Add(NewCol("구분", 100, ContentAlignment.MiddleCenter, isLabel: true));
        dgvHap.Columns.Add(NewCol("전미수", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("반품", 110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("순매출", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현금수금", 110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("카드수금", 110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("은행수금", 110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("수금합", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));

        dgvHap.DefaultCellStyle.ForeColor = Color.Black;

        // The total rows must stay in day-then-month order, so header clicks never sort this grid.
        foreach (DataGridViewColumn col in dgvHap.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ===== 스플리터 =====
        splitter.Dock = DockStyle.Top;
        splitter.Height = 4;
        splitter.BackColor = Color.FromArgb(180, 190, 220);

        // ===== 메인 그리드 =====
        ConfigureGrid(dgv, 30);
        dgv.Dock = DockStyle.Fill;

        // 컬럼 정의
        dgv.Columns.Add(NewCol("코드", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전미수", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("반품", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("순매출", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현금수금", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("카드수금", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("은행수금", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금합", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("할인", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현미수", 120, ContentAlignment.MiddleRight));

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // With Programmatic, a header click does not sort the rows by itself, so subtotal rows
        // stay under their customers.
        foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.Programmatic;

        // ===== 상태바 =====
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // WinForms docks the last-added control first. stBar therefore takes the bottom edge and
        // tsMain the top, then pnlSearch, dgvHap and splitter stack beneath it, and dgv fills what
        // is left.
        Controls.Add(dgv);
        Controls.Add(splitter);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ===== UI 유틸 =====
    private void ConfigureGrid(DataGridView g, int rowH)
    {
        // Grids are read-only, with no user-added or deleted rows and a single full-row selection.
        // EnableHeadersVisualStyles is turned off so that the custom header colors actually apply,
        // and the white alternating style removes striping.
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
        DataGridViewCellStyle h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment falls back to
        // MiddleLeft. isLabel adds a tinted bold style for the summary grid's label column.
        DataGridViewContentAlignment aln = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: aln = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: aln = DataGridViewContentAlignment.MiddleRight; break;
        }
        var style = new DataGridViewCellStyle { Alignment = aln, ForeColor = Color.Black };
        if (isLabel)
        {
            style.BackColor = Color.FromArgb(230, 235, 248);
            style.Font = new Font("굴림", 10f, FontStyle.Bold);
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = style
        };
    }
    /// <summary>
    /// AutoSize is turned off so every button gets the fixed 110x36 size regardless of its text
    /// length.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Image img, Color bg)
    {
        btn.Text = txt;
        btn.Image = img;
        btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        btn.TextImageRelation = TextImageRelation.ImageBeforeText;
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
    }

    /// <summary>
    /// Back colors for the five toolbar buttons; print and print setup share the same value.
    /// </summary>
    private static readonly Color TbColorSearch = Color.FromArgb(  0, 100, 180);
    private static readonly Color TbColorPrint  = Color.FromArgb( 80,  90, 120);
    private static readonly Color TbColorExcel  = Color.FromArgb(  0, 130,  80);
    private static readonly Color TbColorPrintSetup = Color.FromArgb(80, 90, 120);
    private static readonly Color TbColorClose  = Color.FromArgb(180,  60,  60);

    /// <summary>
    /// Draws a white 16x16 glyph on a new bitmap on each call, and the caller keeps the bitmap. "S"
    /// draws a magnifier and "P" stacked rectangles; any other key draws a cross, so the Excel and
    /// Close buttons get the same glyph.
    /// </summary>
    private Image Ic(string k)
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using var pen = new Pen(Color.White, 2f);
        switch (k)
        {
            case "S": g.DrawEllipse(pen, 1, 1, 9, 9); g.DrawLine(pen, 9, 9, 14, 14); break;
            case "P": g.DrawRectangle(pen, 3, 2, 9, 4); g.DrawRectangle(pen, 1, 6, 13, 6); g.DrawRectangle(pen, 4, 9, 7, 5); break;
            default: g.DrawLine(pen, 3, 3, 12, 12); g.DrawLine(pen, 12, 3, 3, 12); break;
        }
        return bmp;
    }

    /// <summary>
    /// base.Dispose sits in finally so that it runs even if disposing components throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Left empty: all construction happens in InitializeComponent_Impl, which the constructor
    /// calls right after this.
    /// </summary>
    private void InitializeComponent()
    {
    }
}
