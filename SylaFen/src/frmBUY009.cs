/*
 * Shows a purchase payment ledger. The search panel collects a date range, a supplier, two
 * department filters and a payment-kind filter. ProSearch fetches ledger rows through the local
 * purchase service, or through the API client when that client is logged in. It narrows the rows
 * by payment kind, writes them into the detail grid with department and date subtotal rows
 * inserted at each break, and puts the grand totals in a one-row total grid above it. Print and
 * Excel export hand both grids, plus period and filter strings, to GridReportHelper, and the
 * form's bounds are kept in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

/// <summary>
/// frmBUY009 — 지급원장 (구매대금 지급원장)
///  - F6:조회, F9:인쇄, F10:엑셀, ESC:닫기
///  - 폼 크기/위치 Registry 저장/복원
///  - 도구 버튼 굴림 10pt Bold + 배경색, lblStatus 굴림 10pt Bold
/// </summary>
[DesignerGenerated]
public class frmBUY009 : Form
{
    /// <summary>
    /// Registry key under HKEY_CURRENT_USER holding FORM_LEFT, FORM_TOP, FORM_WIDTH and FORM_HEIGHT
    /// for this form.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY009";

    private System.ComponentModel.IContainer? components = null;

    // ── 도구모음 ─────────────────────────────────────────────────────────
    private ToolStrip _tsMain = null!;
    /// <summary>
    /// Each button's Click handler is wired in InitializeComponent_Impl; search, print, Excel and
    /// close also have keyboard shortcuts in ProcessCmdKey.
    /// </summary>
    private ToolStripButton _btnSearch    = null!;
    private ToolStripButton _btnPrint     = null!;
    private ToolStripButton _btnExcel     = null!;
    private ToolStripButton _btnPrintSetup = null!;
    private ToolStripButton _btnClose     = null!;

    // ── 조회 패널 ─────────────────────────────────────────────────────────
    private Panel _pnlSearch = null!;
    /// <summary>
    /// Date parts sit in separate boxes; ProSearch and BuildPeriodStr join them as year, two-digit
    /// month and two-digit day.
    /// </summary>
    private TextBox _txtStYY = null!, _txtStMM = null!, _txtStDD = null!;
    private TextBox _txtEdYY = null!, _txtEdMM = null!, _txtEdDD = null!;
    private Button _btnStPick = null!, _btnEdPick = null!;
    /// <summary>
    /// The query filters on _txtCustCd, which DoCustSearch fills; _txtCustNm is only the search key
    /// and the display name.
    /// </summary>
    private TextBox _txtCustNm = null!, _txtCustCd = null!;
    private Button _btnPickCust = null!;
    private ComboBox _cboBuseCd = null!;
    private ComboBox _cboCarCd  = null!;
    private ComboBox _cboPayGb  = null!;
    /// <summary>
    /// Maps a combo's display text ("code name") back to its code; the empty entry maps to an empty
    /// code, which ProSearch turns into no filter.
    /// </summary>
    private Dictionary<string, string> _buseMap = new();
    private Dictionary<string, string> _carMap  = new();

    // ── 그리드 ────────────────────────────────────────────────────────────
    private DataGridView _dgv    = null!;
    /// <summary>
    /// One-row grand-total grid docked above the detail grid; its five columns match the amount
    /// columns of _dgv.
    /// </summary>
    private DataGridView _dgvHap = null!;

    // ── 상태바 ────────────────────────────────────────────────────────────
    private StatusStrip _stBar = null!;
    private ToolStripStatusLabel _lblStatus = null!;

    // ══════════════════════════════════════════════════════════════════════
    // 생성자
    // ══════════════════════════════════════════════════════════════════════
    public frmBUY009()
    {
        // InitializeComponent is empty and InitializeComponent_Impl creates every control, so it
        // must run before SumGridSync.Attach receives the two grids.
        InitializeComponent();
        InitializeComponent_Impl();
        SumGridSync.Attach(_dgv, _dgvHap);
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // The bounds are restored before the form is shown, so the Resize this raises does not
        // save, because _formShown is still false.
        RestoreSettings();
        LoadCombos();
        InitDate();
    }
    private void Form_Shown(object? sender, EventArgs e) => _formShown = true;
    /// <summary>
    /// Set once the form is first shown, so Resize events raised during construction and during the
    /// restore in Form_Load do not write back to the registry.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// A minimized form's bounds are not saved, so the stored size stays the last normal one. The
    /// tab key removed from the parent matches the Tag set in InitializeComponent_Impl.
    /// </summary>
    private void Form_FormClosed(object? sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY009"); }
    private void Form_Resize(object? sender, EventArgs e) { if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings(); }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // With KeyPreview on, shortcut keys reach this method before the focused control does.
        // Returning true marks the key as handled, so Escape closes the form even while a text box
        // has focus.
        switch (keyData)
        {
            case Keys.F6:      ProSearch(); return true;
            case Keys.F9:      GridReportHelper.PrintBuy009Report(this, _dgv, _dgvHap, "지급원장", BuildPeriodStr(), BuildOptStr()); return true;
            case Keys.F10:     GridReportHelper.ExcelExportBuy009(this, _dgv, _dgvHap, "지급원장", BuildPeriodStr(), BuildOptStr()); return true;
            case Keys.Escape:  Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ══════════════════════════════════════════════════════════════════════
    // 초기화
    // ══════════════════════════════════════════════════════════════════════
    private void InitDate()
    {
        // The default range runs from the first of the current month to today; on the 17th the
        // start day is "01" and the end day "17".
        var now = DateTime.Now;
        var st = new DateTime(now.Year, now.Month, 1);
        _txtStYY.Text = st.ToString("yyyy"); _txtStMM.Text = st.ToString("MM"); _txtStDD.Text = "01";
        _txtEdYY.Text = now.ToString("yyyy"); _txtEdMM.Text = now.ToString("MM"); _txtEdDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        // Each combo starts with an empty entry mapped to an empty code, so index 0 means no
        // department filter.
        _cboBuseCd.Items.Clear(); _buseMap.Clear();
        _cboBuseCd.Items.Add(""); _buseMap.Add("", "");
        _cboCarCd.Items.Clear(); _carMap.Clear();
        _cboCarCd.Items.Add(""); _carMap.Add("", "");

        try
        {
            // Two lookups on WJ010 for this business unit: gubun_010 'P' fills the sales
            // department combo and 'C' fills the delivery department combo, each sorted by code.
            using var con = DbHelper.GetMainConnection();
            var buse = con.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList();
            foreach (var (code, name) in buse)
            {
                // Display text is "code name", trimmed so a blank name leaves just the code. If
                // two rows give the same text, the combo lists both but the map keeps the first
                // code.
                string disp = $"{code} {name}".Trim();
                _cboBuseCd.Items.Add(disp);
                if (!_buseMap.ContainsKey(disp))
                    _buseMap.Add(disp, code);  // 화면표시 → 코드
            }

            // 배송부서: WJ010 gubun_010 = 'C'
            var car = con.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList();
            foreach (var (code, name) in car)
            {
                string disp = $"{code} {name}".Trim();
                _cboCarCd.Items.Add(disp);
                if (!_carMap.ContainsKey(disp))
                    _carMap.Add(disp, code);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUY009.LoadCombos", ex); }

        // This runs even when the query fails, leaving only the empty entry, which is selected.
        if (_cboBuseCd.Items.Count > 0) _cboBuseCd.SelectedIndex = 0;
        if (_cboCarCd.Items.Count > 0)  _cboCarCd.SelectedIndex  = 0;
    }

    // 콤보에서 선택된 표시 텍스트 → 실제 코드값 변환
    // _buseMap: "코드 명칭" → 코드
    // _carMap:  "코드 명칭" → 코드
    private string GetBuseCd()
    {
        // Returns an empty string when nothing is chosen; ProSearch sends that as null.
        string disp = (_cboBuseCd.Text ?? "").Trim();
        if (disp.Length == 0) return "";
        if (_buseMap.TryGetValue(disp, out string? code)) return code;
        // fallback: 공백 앞 코드 파싱
        int idx = disp.IndexOf(' ');
        // When the text is not in the map, the part before the first space is taken as the code,
        // so "P01 Head" gives "P01". Text with no space is returned whole.
        return idx > 0 ? disp[..idx] : disp;
    }

    /// <summary>
    /// Same lookup as GetBuseCd, against the delivery department combo and _carMap.
    /// </summary>
    private string GetCarCd()
    {
        string disp = (_cboCarCd.Text ?? "").Trim();
        if (disp.Length == 0) return "";
        if (_carMap.TryGetValue(disp, out string? code)) return code;
        int idx = disp.IndexOf(' ');
        return idx > 0 ? disp[..idx] : disp;
    }

    // ══════════════════════════════════════════════════════════════════════
    // 매입처 검색
    // ══════════════════════════════════════════════════════════════════════
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both open the supplier search; SuppressKeyPress keeps the key from reaching
        // the text box.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
        if (e.KeyCode == Keys.F1)    { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
    }
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Clearing the name also clears the code, so the next search no longer filters on the
        // previous supplier.
        if (_txtCustNm.Text.Trim().Length == 0) _txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // An empty name does not open the search dialog; focus returns to the name box instead.
        string k = (_txtCustNm.Text ?? "").Trim();
        if (k.Length == 0) { _txtCustNm.Focus(); return; }
        try
        {
            var r = CustSearchHelper.Search(k, "매입처", "", this);
            // A null result leaves both boxes unchanged.
            if (r == null) return;
            _txtCustCd.Text = r.CustCd;
            _txtCustNm.Text = r.Sangho;
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUY009.DoCustSearch", ex); }
    }

    // ══════════════════════════════════════════════════════════════════════
    // ProSearch
    //
    // 그리드 컬럼 9개: 일자 / 코드 / 상호 / 현금 / 카드 / 은행 / 할인 / 지급합 / 참고사항
    // 브레이크 로직:
    //   1. 일자(ymd) 변경 시        → 부서소계행 [부서명 소계] + 일자소계행 [YYYY/MM/DD 소계] 표시 후 둘 다 초기화
    //   2. 같은 일자 내 영업부서(busecd) 변경 시 → 부서소계행 [부서명 소계] 표시 + 부서 누적 초기화
    // 음영: 부서소계 연파랑, 일자소계 연초록.
    // ══════════════════════════════════════════════════════════════════════
    private List<SylaFen.Core.Models.PaymentLedgerRow> FilterPayGb(IReadOnlyList<SylaFen.Core.Models.PaymentLedgerRow> src)
    {
        // Works on a copy, so the caller's list is never modified. With "전체" or nothing selected,
        // every row is returned.
        var list = new List<SylaFen.Core.Models.PaymentLedgerRow>(src);
        string gb = (_cboPayGb?.Text ?? "").Trim();
        if (gb.Length == 0 || gb == "전체") return list;

        var filtered = new List<SylaFen.Core.Models.PaymentLedgerRow>();
        foreach (var e in list)
        {
            // Keeps a row only if its amount in the chosen payment column is non-null and
            // non-zero, so "카드" keeps rows with a card amount. Any other option text yields 1 and
            // keeps the row. A kept row still shows and sums all of its amount columns.
            decimal v = gb switch
            {
                "현금" => e.cash ?? 0,
                "카드" => e.card ?? 0,
                "은행" => e.bank ?? 0,
                "할인" => e.halin ?? 0,
                _ => 1
            };
            if (v != 0) filtered.Add(e);
        }
        return filtered;
    }

    /// <summary>
    /// Runs the ledger query for the current inputs and rebuilds both grids; F6, the search button
    /// and Enter in the supplier code box call it.
    /// </summary>
    private void ProSearch()
    {
        // Month and day are padded to two digits before the parts are joined and left-padded to
        // eight characters, so "2026"+"3"+"5" becomes "20260305".
        string stYmd  = (_txtStYY.Text.Trim() + _txtStMM.Text.Trim().PadLeft(2, '0') + _txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // A two-digit year is padded at the front too: "26"+"03"+"05" becomes "00260305".
        string edYmd  = (_txtEdYY.Text.Trim() + _txtEdMM.Text.Trim().PadLeft(2, '0') + _txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string buseCd = GetBuseCd();
        string carCd  = GetCarCd();
        string custCd = (_txtCustCd.Text ?? "").Trim();
        try
        {
            // Both grids are cleared before the query, so after an empty result they stay empty.
            Cursor = Cursors.WaitCursor;
            _dgv.SuspendLayout(); _dgv.Rows.Clear();
            _dgvHap.SuspendLayout(); _dgvHap.Rows.Clear();

            // Empty filters are sent as null rather than as empty strings.
            var query = new SylaFen.Core.Models.LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                StartYmd = stYmd,
                EndYmd = edYmd,
                Buse = buseCd.Length > 0 ? buseCd : null,
                Car = carCd.Length > 0 ? carCd : null,
                CustCd = custCd.Length > 0 ? custCd : null
            };
            IReadOnlyList<SylaFen.Core.Models.PaymentLedgerRow> rows;
            // Without an API login, the ledger is read through the local purchase service and
            // repository. With a login, the API call is waited on synchronously, blocking the UI
            // thread until it returns.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
                rows = new SylaFen.Core.Services.PurchaseService(
                    new SylaFen.Core.Data.PurchaseRepository(
                        WinFormsDbConnectionProvider.Instance))
                    .GetPaymentLedger(query);
            else
                rows = QuatafenApiClient.Instance.GetPaymentLedgerAsync(query).GetAwaiter().GetResult();

            // Filtering happens before the break loop, so subtotals and totals include only rows
            // that pass the payment-kind filter.
            rows = FilterPayGb(rows);

            if (rows.Count == 0)
            {
                _lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text);
                // The finally block still resumes layout and restores the cursor after this early
                // return.
                return;
            }

            // 소계 누적 변수
            decimal deptCash = 0, deptCard = 0, deptBank = 0, deptHalin = 0, deptSum = 0;
            // There are three levels of running totals: department (reset at any department or
            // date break), date (reset at a date break) and grand total (never reset).
            decimal ymdCash  = 0, ymdCard  = 0, ymdBank  = 0, ymdHalin  = 0, ymdSum  = 0;
            decimal totCash  = 0, totCard  = 0, totBank  = 0, totHalin  = 0, totSum  = 0;

            // These hold the previous row's keys for break detection; the first iteration seeds
            // them with its own values, so no subtotal appears before the first data row.
            string prevYmd  = "";
            string prevBuse = "";
            string prevBusenm = "";

            for (int i = 0; i < rows.Count; i++)
            {
                var r      = rows[i];
                string ymd     = r.ymd     ?? "";
                string busecd  = (r.busecd ?? "").Trim();
                string busenm  = (r.busenm ?? "").Trim();
                if (busenm.Length == 0) busenm = busecd; // 부서명 미조인 시 코드 대체

                // 첫 행은 변수 초기화만 수행
                if (i == 0) { prevYmd = ymd; prevBuse = busecd; prevBusenm = busenm; }

                // ── 일자/부서 변경 감지 → 소계행 추가 ──────────
                if (prevYmd != ymd)
                {
                    // 날짜가 바뀌면 부서소계 → 일자소계 순으로 출력
                    AddSubRow($"{prevBusenm} 소계", deptCash, deptCard, deptBank, deptHalin, deptSum, Color.FromArgb(232, 240, 250));
                    // Breaks compare only with the previous row, so rows must arrive grouped by
                    // date and then department. Rows (0301,A),(0301,A),(0301,B),(0302,B) give: the
                    // two A rows, "A 소계", the B row, "B 소계" and "2026/03/01 소계", the 0302 row,
                    // then after the loop "B 소계" and "2026/03/02 소계".
                    AddSubRow($"{FormatYmdFull(prevYmd)} 소계", ymdCash, ymdCard, ymdBank, ymdHalin, ymdSum, Color.FromArgb(245, 250, 240));
                    // The totals are cleared only after the subtotal rows are written, because
                    // AddSubRow reads them.
                    deptCash = 0; deptCard = 0; deptBank = 0; deptHalin = 0; deptSum = 0;
                    ymdCash  = 0; ymdCard  = 0; ymdBank  = 0; ymdHalin  = 0; ymdSum  = 0;
                }
                else if (prevBuse != busecd)
                {
                    // 같은 날짜 내 부서 변경
                    AddSubRow($"{prevBusenm} 소계", deptCash, deptCard, deptBank, deptHalin, deptSum, Color.FromArgb(232, 240, 250));
                    // Date totals carry on across a department change within the same day.
                    deptCash = 0; deptCard = 0; deptBank = 0; deptHalin = 0; deptSum = 0;
                }

                // ── 데이터 행 금액 변환 ─────────────────────────
                decimal cash  = r.cash  ?? 0;
                // Null amounts count as zero.
                decimal card  = r.card  ?? 0;
                decimal bank  = r.bank  ?? 0;
                decimal halin = r.halin ?? 0;
                // With cash 100, card 50, bank 0 and halin 10, the sum here is 150, and the 10
                // shows only in the discount column.
                decimal rowSum = cash + card + bank; // 지급합 = 현금+카드+은행 (할인 제외)

                // prevYmd still holds the previous row's date at this point, so the date appears
                // only on the first row of each date. On i == 0 prevYmd was just set to ymd, which
                // is why the first row needs its own check.
                string dispYmd = (i == 0 || prevYmd != ymd) ? FormatYmdShort(ymd) : "";
                _dgv.Rows.Add(
                    dispYmd,
                    (r.custcd ?? "").Trim(),
                    (r.sangho ?? "").Trim(),
                    FmtN(cash),
                    FmtN(card),
                    FmtN(bank),
                    FmtN(halin),
                    FmtN(rowSum),
                    (r.memo ?? "").Trim()
                );

                // ── 소계 누적 ────────────────────────────────
                deptCash += cash;  deptCard += card;  deptBank += bank;  deptHalin += halin;  deptSum += rowSum;
                ymdCash  += cash;  ymdCard  += card;  ymdBank += bank;   ymdHalin  += halin;  ymdSum  += rowSum;
                totCash  += cash;  totCard  += card;  totBank += bank;   totHalin  += halin;  totSum  += rowSum;

                // 다음 행 비교용 상태 갱신
                prevYmd   = ymd;
                prevBuse  = busecd;
                prevBusenm = busenm;
            }

            // ── 마지막 소계 출력 ─────────────────────────────────────
            AddSubRow($"{prevBusenm} 소계", deptCash, deptCard, deptBank, deptHalin, deptSum, Color.FromArgb(232, 240, 250));
            // After the loop, the last department and date groups are still open, so both
            // subtotals are written here; rows.Count is at least one at this point.
            AddSubRow($"{FormatYmdFull(prevYmd)} 소계", ymdCash, ymdCard, ymdBank, ymdHalin, ymdSum, Color.FromArgb(245, 250, 240));

            // ── 합계행 출력 ──────────────────────────────────────────
            _dgvHap.Rows.Add(
                FmtN(totCash),
                FmtN(totCard),
                FmtN(totBank),
                FmtN(totHalin),
                FmtN(totSum)
            );
            // 합계행 헤더 텍스트
            _dgvHap.Rows[_dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

            // 합계행 스타일 — 구매도메인: 노란배경(255,245,220) + 검정볼드
            var hapRow = _dgvHap.Rows[0];
            // Rows[0] is the row just added, because _dgvHap was cleared at the start.
            hapRow.DefaultCellStyle.BackColor = Color.FromArgb(255, 245, 220);
            hapRow.DefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hapRow.DefaultCellStyle.ForeColor = Color.Black;

            // The count covers every row in _dgv, subtotal rows included.
            _lblStatus.Text = $"  조회 완료 — {_dgv.Rows.Count:#,##0}행";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY009.ProSearch", ex);
            // A failure in the query or the grid fill is logged and shown; rows added before it
            // stay in the grid.
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally
        {
            // Runs on every exit path, including the early return for no data.
            _dgv.ResumeLayout(); _dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // 소계행 추가 헬퍼 (배경색 bg + Bold)
    private void AddSubRow(string label, decimal cash, decimal card, decimal bank, decimal halin, decimal sumv, Color bg)
    {
        // A subtotal row puts its label in the name column and leaves date, code and memo empty;
        // zero amounts show blank through FmtN.
        int idx = _dgv.Rows.Add("", "", label,
                              FmtN(cash), FmtN(card), FmtN(bank), FmtN(halin), FmtN(sumv), "");
        var row = _dgv.Rows[idx];
        row.DefaultCellStyle.BackColor = bg;
        row.DefaultCellStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        row.DefaultCellStyle.ForeColor = Color.Black;
    }

    // 일자 표시: 20260101 → 01-01 (short, 일자행용)
    private static string FormatYmdShort(string? ymd)
    {
        // Strings.Mid is 1-based, so positions 5 and 7 take month and day: "20260305" gives
        // "03-05". Strings shorter than eight characters come back unchanged, and null comes back
        // as "".
        if (ymd is null || ymd.Length < 8) return ymd ?? "";
        // yyyyMMdd → MM-DD
        return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
    }

    // 소계행 표시용 전체 yyyy/MM/dd
    private static string FormatYmdFull(string? ymd)
    {
        // Same guard as FormatYmdShort; "20260305" gives "2026/03/05".
        if (ymd is null || ymd.Length < 8) return ymd ?? "";
        return Strings.Mid(ymd,1,4) + "/" + Strings.Mid(ymd,5,2) + "/" + Strings.Mid(ymd,7,2);
    }

    /// <summary>
    /// Zero and null show as empty cells; other values get thousands separators and up to two
    /// decimals, so 1234.5 becomes "1,234.5".
    /// </summary>
    private static string FmtN(decimal? v) => (v is null || v == 0) ? "" : v.Value.ToString("#,##0.##");
    private static string FmtN(decimal v)  => v == 0 ? "" : v.ToString("#,##0.##");

    private string BuildPeriodStr()
    {
        // As in ProSearch, each part is trimmed and padded here, so the printed period matches the
        // query when a field is only one digit.
        string st = _txtStYY.Text.Trim() + "-" + _txtStMM.Text.Trim().PadLeft(2,'0') + "-" + _txtStDD.Text.Trim().PadLeft(2,'0');
        // Produces a header such as "2026-03-01 ~ 2026-03-17" for the report.
        string ed = _txtEdYY.Text.Trim() + "-" + _txtEdMM.Text.Trim().PadLeft(2,'0') + "-" + _txtEdDD.Text.Trim().PadLeft(2,'0');
        return st + " ~ " + ed;
    }
    /// <summary>
    /// Builds the report's filter line from the on-screen texts, joining only the filled filters
    /// with three spaces, as in "매입처:name(code)   지급구분:카드". Department parts use the combo display
    /// text, not the code.
    /// </summary>
    private string BuildOptStr()
    {
        var parts  = new List<string>();
        string cust  = (_txtCustNm.Text ?? "").Trim();
        string custCd = (_txtCustCd.Text ?? "").Trim();
        string buse  = (_cboBuseCd.Text ?? "").Trim();
        string car   = (_cboCarCd.Text ?? "").Trim();
        string gb    = (_cboPayGb?.Text ?? "").Trim();
        if (cust.Length > 0)
            parts.Add(custCd.Length > 0 ? $"매입처:{cust}({custCd})" : $"매입처:{cust}");
        if (buse.Length > 0)  parts.Add($"영업부서:{buse}");
        if (car.Length > 0)   parts.Add($"배송부서:{car}");
        if (gb.Length > 0 && gb != "전체") parts.Add($"지급구분:{gb}");
        return string.Join("   ", parts);
    }

    // ══════════════════════════════════════════════════════════════════════
    // 도구모음 이벤트
    // ══════════════════════════════════════════════════════════════════════
    private void btnSearch_Click(object? s, EventArgs e) => ProSearch();
    /// <summary>
    /// Print and Excel use whatever the grids hold now, with the period and filter strings read
    /// from the inputs at the time of the click.
    /// </summary>
    private void btnPrint_Click(object? s, EventArgs e)  => GridReportHelper.PrintBuy009Report(this, _dgv, _dgvHap, "지급원장", BuildPeriodStr(), BuildOptStr());
    private void btnExcel_Click(object? s, EventArgs e)  => GridReportHelper.ExcelExportBuy009(this, _dgv, _dgvHap, "지급원장", BuildPeriodStr(), BuildOptStr());
    private void btnPrintSetup_Click(object? s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? s, EventArgs e)  => Close();

    // ESC 처리: Form.KeyPreview = true + ProcessCmdKey 오버라이드로 처리.

    private void ymd_KeyDown(object? s, KeyEventArgs e)
    {
        // Enter moves focus to the next box in the tab array and selects its text. In the supplier
        // code box, the last entry, it runs ProSearch instead.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // _txtCustNm is in the array only as the box after the end day. Its own Enter key goes to
        // txtCustNm_KeyDown, because ymd_KeyDown is not attached to it.
        var tabs = new[] { _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _txtCustNm, _txtCustCd };
        for (int i = 0; i < tabs.Length; i++)
        {
            if (s != tabs[i]) continue;
            if (s == _txtCustCd) ProSearch();
            if (i + 1 < tabs.Length) { tabs[i + 1].Focus(); tabs[i + 1].SelectAll(); }
            return;
        }
    }

    /// <summary>
    /// SelectAll is queued with BeginInvoke, so it runs after the focus change has finished rather
    /// than inside the Enter event.
    /// </summary>
    private void txt_Enter(object? s, EventArgs e)
    { if (s is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll())); }

    // ══════════════════════════════════════════════════════════════════════
    // Registry 설정
    // ══════════════════════════════════════════════════════════════════════
    private void SaveSettings()
    {
        // Errors are swallowed, so a registry failure never stops closing or resizing.
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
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
            // With no saved key, the size set in InitializeComponent_Impl stays. Saved sizes below
            // MinimumSize are raised to it, so a stored width of 900 becomes 1200.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1300));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  800));
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",     60));
            int t = Conversions.ToInteger(key.GetValue("FORM_TOP",      60));
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // ══════════════════════════════════════════════════════════════════════
    // InitializeComponent_Impl
    // ══════════════════════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        // Every control is created before events are wired and layout starts, so no field is still
        // null when later code uses it.
        _tsMain = new ToolStrip();
        _btnSearch     = new ToolStripButton();
        _btnPrint      = new ToolStripButton();
        _btnExcel      = new ToolStripButton();
        _btnPrintSetup = new ToolStripButton();
        _btnClose      = new ToolStripButton();

        _pnlSearch  = new Panel();
        _txtStYY = new TextBox(); _txtStMM = new TextBox(); _txtStDD = new TextBox();
        _txtEdYY = new TextBox(); _txtEdMM = new TextBox(); _txtEdDD = new TextBox();
        _btnStPick = new Button(); _btnEdPick = new Button();
        _txtCustNm = new TextBox(); _txtCustCd = new TextBox(); _btnPickCust = new Button();
        _cboBuseCd = new ComboBox(); _cboCarCd = new ComboBox(); _cboPayGb = new ComboBox();

        _dgv    = new DataGridView();
        _dgvHap = new DataGridView();

        _stBar      = new StatusStrip();
        _lblStatus  = new ToolStripStatusLabel();

        // ── 이벤트 연결 ──────────────────────────────────────────────
        _btnSearch.Click     += btnSearch_Click;
        _btnPrint.Click      += btnPrint_Click;
        _btnExcel.Click      += btnExcel_Click;
        _btnPrintSetup.Click += btnPrintSetup_Click;
        _btnClose.Click      += btnClose_Click;
        // The date boxes and the supplier code box share the Enter-to-next handler and the
        // select-all-on-focus handler.
        foreach (var tb in new[] { _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _txtCustCd })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter   += txt_Enter;
        }
        _txtCustNm.KeyDown     += txtCustNm_KeyDown;
        _txtCustNm.TextChanged += txtCustNm_TextChanged;
        _txtCustNm.Enter       += txt_Enter;
        _btnPickCust.Click     += btnPickCust_Click;

        SuspendLayout();

        Text            = "지급원장";
        Tag             = "FRMBUY009";
        BackColor       = Color.FromArgb(240, 242, 248);
        AutoScaleMode   = AutoScaleMode.None;
        MinimumSize     = new Size(1200, 700);
        KeyPreview      = true;
        Size            = new Size(1300, 800);

        // ── ToolStrip ──────────────────────────────────────────────
        _tsMain.BackColor  = Color.FromArgb(51, 68, 100);
        _tsMain.GripStyle  = ToolStripGripStyle.Hidden;
        _tsMain.Renderer   = new DarkRenderer();

        SetTsBtn(_btnSearch,     "조회(F6)",  Color.FromArgb(0, 100, 180));
        SetTsBtn(_btnPrint,      "인쇄(F9)",  Color.FromArgb(80, 90, 120));
        SetTsBtn(_btnExcel,      "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(_btnPrintSetup, "설정(F12)",  Color.FromArgb(80, 90, 120));
        SetTsBtn(_btnClose,      "종료(ESC)", Color.FromArgb(180, 60, 60));

        _tsMain.Items.AddRange(new ToolStripItem[]
        {
            _btnSearch, new ToolStripSeparator(),
            _btnPrint, _btnPrintSetup, _btnExcel, new ToolStripSeparator(),
            _btnClose
        });

        // ── 조회 패널 ────────────────────────────────────────────────
        _pnlSearch.Dock = DockStyle.Top;
        _pnlSearch.Height = 48;
        _pnlSearch.BackColor = SaleReportHelper.PanelBg;

        SaleReportHelper.PlaceDateRangeInline(_pnlSearch, "매입기간", 0, 1, 23,
            _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _btnStPick, _btnEdPick);

        SaleReportHelper.PlaceCustInline(_pnlSearch, "매입처", 328, 1, 23,
            _txtCustNm, _txtCustCd, _btnPickCust, 200, 60, false);

        _cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(_pnlSearch, "영업부서", 588, 1, 23, _cboBuseCd, 134);

        _cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(_pnlSearch, "배송부서", 722, 1, 23, _cboCarCd, 134);

        _cboPayGb.DropDownStyle = ComboBoxStyle.DropDownList;
        // "전체" at index 0 is the default; FilterPayGb and BuildOptStr treat it as no payment-kind
        // filter.
        _cboPayGb.Items.AddRange(new object[] { "전체", "현금", "카드", "은행", "할인" });
        _cboPayGb.SelectedIndex = 0;
        SaleReportHelper.PlaceComboInline(_pnlSearch, "지급구분", 856, 1, 23, _cboPayGb, 100);

        // ── 합계 그리드 (상단 고정) ───────────────────────────────────
        ConfigGrid(_dgvHap);
        // The total grid has no date, code, name or memo columns, only the five amount columns.
        _dgvHap.Dock   = DockStyle.Top;
        _dgvHap.Height = 60;
        _dgvHap.Columns.Add(NewCol("현금",   170, ContentAlignment.MiddleRight));
        _dgvHap.Columns.Add(NewCol("카드",   170, ContentAlignment.MiddleRight));
        _dgvHap.Columns.Add(NewCol("은행",   170, ContentAlignment.MiddleRight));
        _dgvHap.Columns.Add(NewCol("할인",   150, ContentAlignment.MiddleRight));
        _dgvHap.Columns.Add(NewCol("지급합", 200, ContentAlignment.MiddleRight));
        // Header sorting is off here and set to programmatic on the detail grid, so clicking a
        // header does not reorder rows and pull data rows away from their subtotal rows.
        foreach (DataGridViewColumn c in _dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
        _dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        _dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

        // ── 상세 그리드 (Fill) ────────────────────────────────────────
        ConfigGrid(_dgv);
        _dgv.Dock = DockStyle.Fill;
        _dgv.Columns.Add(NewCol("일자",    70,  ContentAlignment.MiddleCenter));
        _dgv.Columns.Add(NewCol("코드",    70,  ContentAlignment.MiddleLeft));
        _dgv.Columns.Add(NewCol("상호",   220,  ContentAlignment.MiddleLeft));
        _dgv.Columns.Add(NewCol("현금",   110,  ContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("카드",   110,  ContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("은행",   110,  ContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("할인",    95,  ContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("지급합", 130,  ContentAlignment.MiddleRight));
        _dgv.Columns.Add(NewCol("참고사항", 180, ContentAlignment.MiddleLeft));
        _dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in _dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

        // ── 상태바 ───────────────────────────────────────────────────
        _stBar.BackColor = Color.FromArgb(51, 68, 100);
        _stBar.SizingGrip = false;
        _lblStatus.ForeColor = Color.White;
        _lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        _lblStatus.AutoSize  = true;
        _lblStatus.Spring    = true;
        _lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        _stBar.Items.Add(_lblStatus);

        // Docking is laid out from the last-added control back to the first. The status strip
        // takes the bottom, then the toolbar, search panel and total grid stack at the top, and
        // the Fill grid, added first, gets the remaining space; changing this order changes the
        // layout.
        Controls.Add(_dgv);
        Controls.Add(_dgvHap);
        Controls.Add(_pnlSearch);
        Controls.Add(_tsMain);
        Controls.Add(_stBar);

        DateInputFormatter.Attach(_txtStYY, _txtStMM, _txtStDD);
        DateInputFormatter.Attach(_txtEdYY, _txtEdMM, _txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    private void ConfigGrid(DataGridView g)
    {
        // Shared setup for both grids; AllowUserToAddRows is off, so there is no blank new row and
        // Rows.Count counts only added rows.
        g.BackgroundColor        = Color.White;
        g.BorderStyle            = BorderStyle.None;
        g.RowHeadersVisible      = false;
        g.AllowUserToAddRows     = false;
        g.AllowUserToDeleteRows  = false;
        g.SelectionMode          = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect            = false;
        g.ReadOnly               = true;
        g.Font                   = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor              = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode    = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight    = 28;
        g.RowTemplate.Height     = 28;

        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor  = Color.FromArgb(51, 68, 100);
        hs.ForeColor  = Color.White;
        hs.Font       = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment  = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // ContentAlignment values other than MiddleCenter and MiddleRight fall back to MiddleLeft.
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        var dsc = DataGridViewContentAlignment.MiddleLeft;
        if (align == ContentAlignment.MiddleCenter) dsc = DataGridViewContentAlignment.MiddleCenter;
        else if (align == ContentAlignment.MiddleRight) dsc = DataGridViewContentAlignment.MiddleRight;
        col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = dsc, ForeColor = Color.Black };
        return col;
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text         = txt;
        // AutoSize is off, so the fixed 110 by 36 size holds whatever the text length.
        btn.AutoSize     = false;
        btn.Size         = new Size(110, 36);
        btn.Font         = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor    = Color.White;
        btn.BackColor    = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Disposes the designer container if it exists, then always calls the base Dispose.
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Left empty; all control setup lives in InitializeComponent_Impl, which the constructor calls
    /// right after this.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }
}
