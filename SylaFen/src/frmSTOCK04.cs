/*
 * Shows a one-day stock report in a read-only grid. Each row holds an item with its per-box count,
 * current, target and shortage quantities, and a shortage amount; a total of the amounts is shown
 * beside the filters. The constructor builds every control in code and wires the handlers. Load
 * restores the window bounds from the registry, fills the filter combos from the database and puts
 * today's date into the three date boxes. ProSearch reads the filters into a StockQuery, gets rows
 * from the web API client when it is logged in or from a local StockService otherwise, and refills
 * the grid. When the box display setting is on, each of the three quantity columns is hidden and
 * replaced by a box column and a loose-piece column under a merged header.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 적정재고현황
/// </summary>
public class frmSTOCK04 : Form
{
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER. SaveSettings creates it and RestoreSettings reads
    /// it, so both depend on this one path.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCK04";

    // 표시용 폰트
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    // 박스/낱개 컬럼 인덱스
    private int[]? _qtyCols;
    /// <summary>
    /// Index of the added box column for each quantity. It is null when the box display setting is
    /// off, and then FillBoxEa and ApplyGridGroupHeader do nothing.
    /// </summary>
    private int[]? _boxCol;
    private int[]? _eaCol;

    // ---- 컨트롤 ----
    private System.ComponentModel.IContainer? components;
    private ToolStrip tsMain = null!;
    private ToolStripButton btnSearch = null!;
    private ToolStripButton btnPrint = null!;
    private ToolStripButton btnExcel = null!;
    private ToolStripButton btnPrintSetup = null!;
    private ToolStripButton btnClose = null!;
    private Panel pnlSearch = null!;
    private TextBox txtYY = null!;
    private TextBox txtMM = null!;
    private TextBox txtDD = null!;
    private Button btnCal = null!;
    private ComboBox cboCenterCd = null!;
    private TextBox txtCustNm = null!;
    private TextBox txtCustCd = null!;
    private Button btnPickCust = null!;
    private ComboBox cboLot = null!;
    private TextBox txtJpNm = null!;
    private TextBox txtJpCd = null!;
    private ComboBox cboSilsa = null!;
    private ComboBox cboStop = null!;
    private CheckBox chkAll = null!;
    private Button btnPrevDay = null!;
    private Button btnNextDay = null!;
    private TextBox txtHapAmt = null!;
    private DataGridView dgv = null!;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;

    /// <summary>
    /// InitializeComponent_Impl must run here, before Load, because RestoreSettings clamps to the
    /// MinimumSize it sets and LoadCombos fills the combos it creates.
    /// </summary>
    public frmSTOCK04()
    {
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // =========================================================================
    //  Form Events
    // =========================================================================

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the date is filled in. If the registry key is missing, the
        // size set in InitializeComponent_Impl stays.
        RestoreSettings();
        LoadCombos();
        var d = DateTime.Now;
        txtYY.Text = d.ToString("yyyy");
        txtMM.Text = d.ToString("MM");
        txtDD.Text = d.ToString("dd");
    }

    /// <summary>
    /// Set only once Shown fires. It stops Resize from saving bounds, and the all-rows checkbox
    /// from querying, while the form is still being built and loaded.
    /// </summary>
    private bool _formShown;
    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, so a minimized size is never stored as the restore
        // size. The tab key passed to RemoveMenuTab matches the Tag set in
        // InitializeComponent_Impl.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCK04");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// These function keys mirror the toolbar buttons. Returning true consumes the key, so the
    /// focused control never receives it.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "적정재고현황", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "적정재고현황", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // =========================================================================
    //  Search bar events
    // =========================================================================

    private void btnCal_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

    private void btnPrevDay_Click(object? sender, EventArgs e) => ShiftDay(-1);
    private void btnNextDay_Click(object? sender, EventArgs e) => ShiftDay(1);

    /// <summary>
    /// Rebuilds the date from the three boxes, padding month and day to two digits so a month typed
    /// as 3 still parses. A date that does not parse falls back to today before the shift. AddDays
    /// rolls over month and year ends, and the new date is written back and queried at once.
    /// </summary>
    private void ShiftDay(int days)
    {
        if (!DateTime.TryParseExact(txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0'),
            "yyyyMMdd", null, DateTimeStyles.None, out var baseDate))
            baseDate = DateTime.Today;
        baseDate = baseDate.AddDays(days);
        txtYY.Text = baseDate.ToString("yyyy");
        txtMM.Text = baseDate.ToString("MM");
        txtDD.Text = baseDate.ToString("dd");
        ProSearch();
    }

    /// <summary>
    /// Each item is shown as "code name" so that CodeOf can cut the code back off. The first entry
    /// of each combo means no filter.
    /// </summary>
    private void LoadCombos()
    {
        // 물류센터 — "전체" + WJ010(gubun='M', saup_010=회사코드)
        cboCenterCd.Items.Clear();
        cboCenterCd.Items.Add("전체");
        cboLot.Items.Clear();
        cboLot.Items.Add(""); // 위치 공백=전체
        // If a query fails, the error is logged and the combos keep only their blank or 전체 entry,
        // so a search can still run without filters.
        try
        {
            using var cnn = DbHelper.GetMainConnection();
            // Dapper maps the two selected columns by position onto the tuple. A null code or name
            // becomes empty and the joined text is trimmed, so an item with no name shows just its
            // code.
            foreach (var (code, name) in cnn.Query<(string?, string?)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList())
                cboCenterCd.Items.Add(((code ?? "") + " " + (name ?? "")).Trim());
            foreach (var (code, name) in cnn.Query<(string?, string?)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010").AsList())
                cboLot.Items.Add(((code ?? "") + " " + (name ?? "")).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK04.LoadCombos", ex); }

        if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;  // 전체
        // Index 0 is the blank entry added above, which CodeOf turns into an empty location
        // filter.
        cboLot.SelectedIndex = 0; // 공백=전체

        // 실사기준: 공백=전체 / 실사 / 미실사
        cboSilsa.Items.Clear();
        cboSilsa.Items.AddRange(new object[] { "", "실사", "미실사" });
        cboSilsa.SelectedIndex = 0;
        // 중단: 공백=전체 / 거래 / 중단
        cboStop.Items.Clear();
        cboStop.Items.AddRange(new object[] { "", "거래", "중단" });
        // The stop filter starts on 거래 rather than blank, so the first search is already narrowed
        // by that value.
        cboStop.SelectedIndex = 1;
    }

    /// <summary>콤보 '코드 명칭' 표시값에서 앞의 코드만('전체'=공백)</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Example: "C01 본사센터" gives "C01", while "전체" or blank gives an empty string. Text without
        // a space is returned whole.
        var t = (cbo.Text ?? "").Trim();
        if (t == "전체") return "";                 // 물류센터
        if (t.Length == 0) return "";
        int s = t.IndexOf(' ');
        return s > 0 ? t.Substring(0, s) : t;
    }

    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both open the supplier search; F1 also marks the key as handled.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoCustSearch(); }
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true; e.Handled = true;
            DoCustSearch();
        }
    }

    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Typing in the name drops any code picked earlier. The blank code then reaches the query
        // as no supplier filter until a new search picks one.
        txtCustCd.Text = "";   // 이름이 바뀌면 코드 비움(공백=전체)
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    /// <summary>매입처 검색도움 → 코드/명칭 자동입력. 공백=전체</summary>
    private void DoCustSearch()
    {
        // A blank name skips the search dialog and runs the query with no supplier filter.
        string key = (txtCustNm.Text ?? "").Trim();
        if (key.Length == 0) { ProSearch(); return; }
        try
        {
            var r = CustSearchHelper.Search(key, "매입처", "", this);
            if (r == null) return; // 취소
            // The name must be set before the code. Setting the name fires TextChanged, which
            // clears the code, so the reverse order would lose the picked code.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
            // 자동 조회하지 않고 품명으로 포커스 이동
            txtJpNm.Focus();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK04.DoCustSearch", ex); }
    }

    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJpSearch(); }
    }

    private void txtJpNm_TextChanged(object? sender, EventArgs e)
    {
        txtJpCd.Text = ""; // 이름이 바뀌면 코드 비움(공백=전체)
    }

    /// <summary>품번 검색도움 → 품번/품명 자동입력</summary>
    private void DoJpSearch()
    {
        string key = (txtJpNm.Text ?? "").Trim();
        if (key.Length == 0) { ProSearch(); return; }
        try
        {
            var r = JepumSearchHelper.Search(key, "", "", "", "", "", this);
            // On cancel, the code is cleared and the name is selected for retyping; no query runs.
            if (r == null) { txtJpCd.Text = ""; txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
            // Same order as in DoCustSearch, name first, because its TextChanged clears the code.
            // Unlike the supplier search, a pick here runs the query at once.
            txtJpNm.Text = r.JpNm;
            txtJpCd.Text = r.JpCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK04.DoJpSearch", ex); }
    }

    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter walks from year to month to day, then to the center combo. The three date boxes
        // share this handler, and it tells them apart by reference.
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        if (ReferenceEquals(sender, txtYY)) { txtMM.Focus(); txtMM.SelectAll(); }
        if (ReferenceEquals(sender, txtMM)) { txtDD.Focus(); txtDD.SelectAll(); }
        if (ReferenceEquals(sender, txtDD)) cboCenterCd.Focus();
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // The select is deferred with BeginInvoke so that it runs after a mouse click that gave
        // focus has placed the caret. Otherwise that click would clear the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void cboCenterCd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtCustNm.Focus(); }
    }

    private void cbo_KeyDown(object? sender, KeyEventArgs e)
    {
        // Shared by the location, stock-check and stop combos: Enter in any of them runs the
        // query.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); }
    }

    // =========================================================================
    //  ProSearch — 조회일자 기준 적정재고 조회
    // =========================================================================

    private void chkAll_CheckedChanged(object? sender, EventArgs e)
    {
        // Checking or unchecking switches the query between all rows and the default mode, so the
        // grid refreshes at once, but only after the form is shown.
        if (_formShown) ProSearch();
    }

    private void ProSearch()
    {
        // 조회일자 = 년+월+일. 기간시작일 = yyyyMM00
        string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The period start keeps year and month and sets the day to "00". After PadLeft the string
        // is never shorter than 8 characters. Only when it is longer, such as a year typed with
        // extra digits, is it passed on unchanged.
        string syMd = ymd.Length == 8 ? ymd[..6] + "00" : ymd;

        // 명칭을 지우면 코드도 초기화
        if (txtJpNm.Text.Trim().Length == 0) txtJpCd.Text = "";
        if (txtCustNm.Text.Trim().Length == 0) txtCustCd.Text = "";

        string center = CodeOf(cboCenterCd);
        string lot = CodeOf(cboLot);
        string jpcd = txtJpCd.Text.Trim();
        string cust = txtCustCd.Text.Trim();
        // The stock-check and stop filters are sent as their display text, not as a code; blank
        // means no filter.
        string silsa = (cboSilsa.Text ?? "").Trim(); // 공백=전체/실사/미실사
        string stop = (cboStop.Text ?? "").Trim(); // 공백=전체/거래/중단

        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended while rows are cleared and added again. The finally block
            // resumes it and restores the cursor even when the query throws.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            int cnt = 0; decimal hapAmt = 0m;

            // 로그인 상태면 웹 API, 아니면 로컬 StockService 로 조회
            var q = new StockQuery
            {
                AsOfYmd = ymd, PeriodStartYmd = syMd,
                Center = center, StartJpCd = jpcd, Lot = lot, CustCd = cust,
                Silsa = silsa, Stop = stop,
                Mode = chkAll.Checked ? StockSearchMode.All : StockSearchMode.Proper,
                Saup = AppGlobals.SaupCd, EmpCd = AppGlobals.EmpCd
            };
            IReadOnlyList<ProperStockRow> rows;
            // The API call is waited on synchronously on the UI thread, so the form does not
            // respond until rows arrive. Both paths yield the same row type.
            if (QuatafenApiClient.Instance.IsLoggedIn)
            {
                var res = QuatafenApiClient.Instance.GetProperStockAsync(q).GetAwaiter().GetResult();
                rows = res.Rows;
            }
            else
            {
                rows = new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance)).GetProper(q).Rows;
            }
            foreach (var it in rows)
            {
                // The per-box count falls back to 1 when it is missing or not positive. That same
                // value fills the 입수 column and drives the box split of every quantity in the row.
                decimal stock = it.cnt is { } sc && sc > 0 ? sc : 1m;
                decimal buamt = it.buamt ?? 0m;
                // Cell values go in column order 0 to 8. Zero quantities show blank, while 입수 and
                // the amount always show a number, e.g. 1234.5 as "1,234.5".
                int r = dgv.Rows.Add(
                    (it.jpcd ?? "").Trim(), (it.jpnm ?? "").Trim(), (it.unit ?? "").Trim(),
                    (it.danwi ?? "").Trim(),
                    FmtN(stock), QtyTxt(it.eahun ?? 0m), QtyTxt(it.ancnt ?? 0m), QtyTxt(it.bu ?? 0m),
                    buamt.ToString("#,##0.##"));
                DataGridViewRow row = dgv.Rows[r];
                // The three quantities must be passed in the order given to SetupBoxEaColumns(5,
                // 6, 7): current, target, then shortage.
                FillBoxEa(row, stock, it.eahun ?? 0m, it.ancnt ?? 0m, it.bu ?? 0m);
                hapAmt += buamt;
                cnt++;
            }

            // Sum of the shortage amounts of the rows shown, with null amounts counted as zero.
            txtHapAmt.Text = hapAmt.ToString("#,##0.##");
            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건   /   조회일 {ymd}   /   {(chkAll.Checked ? "전체" : "부족재고만")}";
            // An empty result still sets the total to "0" and updates the status line before the
            // message box appears.
            if (cnt == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK04.ProSearch", ex);
            // The error is logged and shown. The grid keeps any rows added before the failure.
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // =========================================================================
    //  박스수량/개수 표시 — 현재고/적정재고/과부족 그리드
    // =========================================================================

    private static bool StockBoxDisp => AppSetting.StockBoxDisp();

    /// <summary>수량 표시 — 0 공백, #,##0.##</summary>
    private static string QtyTxt(decimal tot) => NumBlank(tot);
    /// <summary>
    /// Zero returns an empty string; anything else gets thousands separators and at most two
    /// decimals.
    /// </summary>
    private static string NumBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>tot를 박스/낱개로 분할: 입수 0 이하는 1로 보고, 입수 1이면 전부 낱개.
    /// box = Int(|tot|/cnt), ea = |tot| - box*cnt.
    /// 음수는 부호를 보존해 두 값을 더하면 tot.</summary>
    private static void SplitBoxEa(decimal tot, decimal cnt, out decimal box, out decimal ea)
    {
        // Example with tot = -25 and cnt = 12: abs is 25, box = 2 and ea = 1, both then negated to
        // -2 and -1. Then -2 * 12 + -1 gives back -25. Splitting the absolute value keeps box and
        // ea with the same sign.
        if (cnt <= 0) cnt = 1m;                    // 미기재 방지(에러 띄우지 않음)
        // With one piece per box, or a count that was missing or not positive, the whole quantity
        // is loose pieces and the box cell stays blank.
        if (cnt == 1m) { box = 0m; ea = tot; return; } // 입수 1 이하 = 낱개
        decimal abs = Math.Abs(tot);
        box = Math.Truncate(abs / cnt);            // Int(|tot|/cnt)
        ea = abs - box * cnt;                      // 나머지(낱개)
        if (tot < 0m) { box = -box; ea = -ea; }    // 두 값 더하면 원래 수량(부호 포함)
    }

    /// <summary>지정 수량 컬럼별 박스/낱개 컬럼 생성 + 원래 수량 컬럼 숨김.</summary>
    private void SetupBoxEaColumns(params int[] qtyCols)
    {
        // The quantity indexes are stored even when the setting is off; only the box and piece
        // arrays stay null then.
        _qtyCols = qtyCols;
        _boxCol = null; _eaCol = null;
        if (!StockBoxDisp) return; // OFF = 박스/낱개 컬럼 없음
        _boxCol = new int[qtyCols.Length];
        _eaCol = new int[qtyCols.Length];
        for (int k = 0; k < qtyCols.Length; k++)
        {
            var q = dgv.Columns[qtyCols[k]];
            string head = (q.HeaderText ?? "").Trim();
            // Each new column is 14 narrower than the quantity it replaces, but at least 58 wide.
            // A 95-wide quantity gives two 81-wide columns.
            int bw = Math.Max(58, q.Width - 14);
            var bc = NewCol(head + " 박스", bw, ContentAlignment.MiddleRight);
            var ec = NewCol(head + " 낱개", bw, ContentAlignment.MiddleRight);
            bc.SortMode = DataGridViewColumnSortMode.NotSortable; // 표시 전용(읽기)
            ec.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Columns.Add returns the new index. Added after the nine base columns, these take
            // indexes 9 to 14, box then piece for each quantity in turn.
            _boxCol[k] = dgv.Columns.Add(bc);
            _eaCol[k] = dgv.Columns.Add(ec);
        }
        // 수량 컬럼 숨김 후 그 자리에 박스/낱개 배치
        for (int i = 0; i < qtyCols.Length; i++)
        {
            var q = dgv.Columns[qtyCols[i]];
            // Moving the box column to the hidden quantity's display index pushes later columns
            // right. The piece column then takes the next slot, so the pair sits where the
            // quantity was.
            int di = q.DisplayIndex;
            SylaFen.GridColumnChooser.SetSystemHidden(q, true);
            dgv.Columns[_boxCol[i]].DisplayIndex = di;
            dgv.Columns[_eaCol[i]].DisplayIndex = di + 1;
        }
        // 그룹 헤더 — 수량 자리에 2행(상단 병합 수량명 + 하단 '박스'/'낱개').
        // Shown 시점에 한 번 더 적용
        ApplyGridGroupHeader();
        // The header is applied once more after the form is shown. BeginInvoke defers that call
        // until the current Shown handling has finished.
        Shown += (_, _) => BeginInvoke(new Action(ApplyGridGroupHeader));
    }

    /// <summary>박스/낱개 그룹 헤더 적용</summary>
    private void ApplyGridGroupHeader()
    {
        // Returns at once when the box display setting is off, since no box columns exist then.
        if (_boxCol == null || _qtyCols == null) return;
        try
        {
            var tops = new System.Collections.Generic.List<(string label, int[] cols)>();
            var subs = new System.Collections.Generic.Dictionary<int, string>();
            for (int k = 0; k < _qtyCols.Length; k++)
            {
                // Each quantity's own header text becomes the merged top label over its box and
                // piece columns. Those two columns get 박스 and 낱개 as the lower row.
                tops.Add(((dgv.Columns[_qtyCols[k]].HeaderText ?? "").Trim(), new[] { _boxCol[k], _eaCol![k] }));
                subs[_boxCol[k]] = "박스";
                subs[_eaCol[k]] = "낱개";
            }
            GridGroupHeader.Attach(dgv, tops, subs);
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK04.ApplyGridGroupHeader", ex); }
    }

    /// <summary>행의 박스/낱개 열 채움(tots = 수량들, cnt = 입수)</summary>
    private void FillBoxEa(DataGridViewRow row, decimal cnt, params decimal[] tots)
    {
        if (_boxCol == null) return; // OFF = 표시 없음
        // Stops at the shorter of the values passed and the box columns set up, so extra values
        // are ignored.
        for (int k = 0; k < tots.Length && k < _boxCol.Length; k++)
        {
            SplitBoxEa(tots[k], cnt, out decimal box, out decimal ea);
            row.Cells[_boxCol[k]].Value = NumBlank(box);
            row.Cells[_eaCol![k]].Value = NumBlank(ea);
        }
    }

    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    /// <summary>
    /// Builds the condition line that goes with a print or Excel export of the grid. It uses the
    /// displayed texts, not codes, and always starts with the date and ends with the
    /// all-or-shortage mode.
    /// </summary>
    private string BuildCond()
    {
        string cond = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
        string c = (cboCenterCd.Text ?? "").Trim();
        // The center combo always holds some text, so this part is added even when it reads 전체.
        if (c.Length > 0) cond += "    물류센터 : " + c;
        string t = (txtCustNm.Text ?? "").Trim();
        if (t.Length > 0) cond += "    매입처 : " + t;
        string l = (cboLot.Text ?? "").Trim();
        if (l.Length > 0) cond += "    위치 : " + l;
        string s = (cboSilsa.Text ?? "").Trim();
        if (s.Length > 0) cond += "    실사기준 : " + s;
        string sp = (cboStop.Text ?? "").Trim();
        if (sp.Length > 0) cond += "    중단 : " + sp;
        cond += "    " + (chkAll.Checked ? "전체표시" : "부족재고만");
        return cond;
    }

    // =========================================================================
    //  Toolbar handlers
    // =========================================================================

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "적정재고현황", BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "적정재고현황", BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // =========================================================================
    //  SaveSettings / RestoreSettings  (폼 위치·크기만. 컬럼 폭 제외)
    // =========================================================================

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it when missing. The four bounds are stored as
            // 32-bit integers, and any failure is ignored.
            using var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk == null) return;
            rk.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { /* 저장 실패 무시 */ }
    }

    private void RestoreSettings()
    {
        try
        {
            using var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null) return;
            // Missing values fall back to 50, 50, 1280 and 800. Width and height are never set
            // below the MinimumSize, and any read or conversion error keeps the current bounds.
            SetBounds(
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_LEFT", 50)),
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_TOP", 50)),
                Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1280)), MinimumSize.Width),
                Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
        }
        catch { /* 복원 실패 무시 */ }
    }

    // -------------------------------------------------------------------------
    //  InitializeComponent_Impl()   (화면 구성)
    // -------------------------------------------------------------------------
    private void InitializeComponent_Impl()
    {
        // ---- 컴포넌트 생성 ----
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        btnCal = new Button();
        cboCenterCd = new ComboBox();
        txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
        cboLot = new ComboBox();
        txtJpNm = new TextBox(); txtJpCd = new TextBox();
        cboSilsa = new ComboBox(); cboStop = new ComboBox();
        chkAll = new CheckBox();
        btnPrevDay = new Button(); btnNextDay = new Button();
        txtHapAmt = new TextBox();

        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ---- 이벤트 연결 ----
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        // The three date boxes share one KeyDown handler that moves focus forward and one Enter
        // handler that selects their text.
        foreach (var tb in new[] { txtYY, txtMM, txtDD })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter += txt_Enter;
        }
        btnCal.Click += btnCal_Click;
        cboCenterCd.KeyDown += cboCenterCd_KeyDown;
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter += txt_Enter;
        btnPickCust.Click += btnPickCust_Click;
        cboLot.KeyDown += cbo_KeyDown;
        txtJpNm.KeyDown += txtJpNm_KeyDown;
        txtJpNm.TextChanged += txtJpNm_TextChanged;
        txtJpNm.Enter += txt_Enter;
        cboSilsa.KeyDown += cbo_KeyDown;
        cboStop.KeyDown += cbo_KeyDown;
        chkAll.CheckedChanged += chkAll_CheckedChanged;
        btnPrevDay.Click += btnPrevDay_Click;
        btnNextDay.Click += btnNextDay_Click;

        // Layout is suspended while controls are sized and added, then resumed with a single
        // PerformLayout at the end.
        SuspendLayout();

        // ---- Form ----
        Text = "적정재고현황";
        // This tag matches the key passed to RemoveMenuTab when the form closes.
        Tag = "FRMSTOCK04";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1240, 680);
        // KeyPreview lets the form see key events before the focused control does.
        KeyPreview = true;
        Size = new Size(1320, 800);

        // ---- ToolStrip (navy) ----
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ShowItemToolTips = false;
        tsMain.ImageScalingSize = new Size(20, 20);
        // The custom renderer paints the strip in one flat color instead of the default gradient.
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose });

        // ---- 검색 패널 ----
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 96;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 조회일
        AddHdr(pnlSearch, "조회일", 2, 1, 152);
        // StyleNum and StyleTb take x, width, then y, not x, y, width.
        StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23); StyleNum(txtDD, 84, 34, 23);
        txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(120, 23, 34, 24);
        btnCal.Text = "📅"; btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatAppearance.BorderSize = 0; btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.TabStop = false;
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

        // 물류센터
        AddHdr(pnlSearch, "물류센터", 154, 1, 150);
        StyleCbo(cboCenterCd, 154, 150, 23);

        // 매입처
        AddHdr(pnlSearch, "매입처", 304, 1, 336);
        StyleTb(txtCustNm, 304, 230, 23); StyleTb(txtCustCd, 534, 76, 23);
        txtCustNm.ImeMode = ImeMode.Hangul;
        StylePick(btnPickCust, 610, 23); btnPickCust.Text = "…";
        pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, txtCustNm, txtCustCd, btnPickCust });

        // 위치 | 품명 | 실사기준 | 중단 | 재고조건 (2행)
        AddHdr(pnlSearch, "위치", 2, 49, 130);
        StyleCbo(cboLot, 2, 130, 71);
        AddHdr(pnlSearch, "품명", 132, 49, 306);
        StyleTb(txtJpNm, 132, 200, 71); StyleTb(txtJpCd, 332, 106, 71);
        // The item code is filled only by the item search, so it cannot be typed into or reached
        // with Tab.
        txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
        txtJpNm.ImeMode = ImeMode.Hangul;
        AddHdr(pnlSearch, "실사기준", 438, 49, 86);
        StyleCbo(cboSilsa, 438, 86, 71);
        AddHdr(pnlSearch, "중단", 524, 49, 80);
        StyleCbo(cboStop, 524, 80, 71);
        AddHdr(pnlSearch, "재고조건", 604, 49, 92);
        // When checked, all rows are queried; when unchecked, the default mode is used (see
        // ProSearch).
        chkAll.SetBounds(610, 71, 86, 24);
        chkAll.Text = "부족재고";
        chkAll.Font = _lblFont; chkAll.ForeColor = Color.FromArgb(50, 60, 80);

        // 일자이동 | 과부족금액
        AddHdr(pnlSearch, "일자이동", 696, 49, 152);
        btnPrevDay.SetBounds(696, 71, 76, 24); btnPrevDay.Text = "◀ 이전일";
        btnNextDay.SetBounds(772, 71, 76, 24); btnNextDay.Text = "이후일 ▶";
        foreach (var db in new[] { btnPrevDay, btnNextDay })
        {
            db.FlatStyle = FlatStyle.Flat; db.BackColor = Color.FromArgb(60, 80, 120); db.ForeColor = Color.White;
            db.TabStop = false; db.Font = new Font("굴림", 9f, FontStyle.Bold);
        }
        AddHdr(pnlSearch, "과부족금액", 848, 49, 110);
        StyleNum(txtHapAmt, 848, 110, 71);
        // Read-only; ProSearch writes the summed shortage amount here.
        txtHapAmt.ReadOnly = true; txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);
        pnlSearch.Controls.AddRange(new Control[] { cboLot, txtJpNm, txtJpCd, cboSilsa, cboStop,
            chkAll, btnPrevDay, btnNextDay, txtHapAmt });

        // ---- 그리드 ----
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        // 컬럼: 품번/품명/규격/단위/입수/현재고/적정재고/과부족/과부족금액
        dgv.Columns.Add(NewCol("품번", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 300));
        dgv.Columns.Add(NewCol("규격", 110));
        dgv.Columns.Add(NewCol("단위", 66, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수", 52, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현재고", 95, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("적정재고", 95, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과부족", 95, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과부족금액", 110, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off on every base column, so rows stay in the order the query returned
        // them.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 박스/낱개 표시: 수량 컬럼(현재고 5, 적정재고 6, 과부족 7)을 입수 기준으로 분할.
        // 행 추가 후 입수(cnt)로 계산
        SetupBoxEaColumns(5, 6, 7); // 현재고, 적정재고, 과부족

        // ---- StatusStrip ----
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ---- Controls ----
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Attached only after the three date boxes have been created and styled.
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // =========================================================================
    //  Designer 스타일 헬퍼
    // =========================================================================

    private void AddLbl(Control parent, string text, int x, int y)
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
        // The width follows the measured text plus 14 pixels of padding.
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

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
        // Unlike AddLbl, the caller gives the width, so the header can span the inputs below it.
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

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // DropDownList makes the combos pick-only, so CodeOf only ever sees texts added in
        // LoadCombos.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 30, 24);
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop = false;
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        // The whole grid is read-only with single full-row selection; row height comes from rowH,
        // which is 26 here.
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var ch = g.ColumnHeadersDefaultCellStyle;
        ch.BackColor = Color.FromArgb(51, 68, 100);
        ch.ForeColor = Color.White;
        ch.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        ch.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width,
        ContentAlignment align = ContentAlignment.MiddleLeft)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes MiddleLeft.
        var a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    // ---- 툴바 버튼 헬퍼 ----
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // With AutoSize off, every toolbar button gets the same 110 by 32 size whatever its text.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // Draws the letter centered in white on a transparent 20 by 20 bitmap, matching the
        // ImageScalingSize. The bitmap goes back to the caller and is not disposed here.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // base.Dispose sits in finally so it still runs if disposing the container throws.
            if (disposing && components != null) components.Dispose();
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
    /// Uses the color table below; it is set as the toolbar renderer in InitializeComponent_Impl.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// Gradient start, middle and end share one color, so the strip is flat and matches its
        /// BackColor and the status strip.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
