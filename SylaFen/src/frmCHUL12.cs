/*
 * Builds and runs a batch daily sales report screen. The upper grid lists customers that have
 * WJ120 sales rows on the entered date, filtered by a customer code range and an optional
 * department, and every row starts checked. The lower grid gets one report block per checked
 * customer. Control flows from the toolbar or function keys into LoadCustList, then ProSearch,
 * which gets each customer's Sale001Result from the API client when logged in, or from
 * SalesService otherwise, and passes it to AppendCustReport. The two grids are the shared state,
 * so LoadCustList must run before ProSearch, and ProSearch before printing or exporting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// "일보관리" 프로그램 [영업일보일괄(FRMCHUL12)] - 다중 거래처 영업일보 일괄출력.
///
/// 기능: 조회일 기준 당일 매출이 있는 거래처 목록(좌측 상단, 출력체크) 조회 → 조회일·매출처 범위·영업부서
///       조건 입력 후 선택한 거래처 전부의 영업일보(Sale001Result) 내용을 하단 상세 그리드에 거래처별 연결 누적.
///       인쇄/엑셀. 폼 위치/크기는 레지스트리(FORM_LEFT/TOP/WIDTH/HEIGHT)에 저장.
///
/// DB 매핑:
///   거래처목록(WJ030):  [WJ120 매출 이력에 등장한 거래처 → 거래처마스터(WJ030) 조인]
///       SELECT DISTINCT a.custcd_120, b.sangho_030, b.name_030, b.upte_030, b.jong_030
///       FROM WJ120 a INNER JOIN WJ030 b ON b.custcd_030 = a.custcd_120
///       WHERE a.saup_120=@S AND b.saup_030=@S AND a.ymd_120=@Y
///         AND a.custcd_120 BETWEEN @ST AND @ED
///         [AND b.buse_030=@buse]      -- 영업부서
///       ORDER BY a.custcd_120
///   상세/합계는 거래처마다 GetDailyReport(API 또는 SalesService) 결과로 채운다.
/// </summary>
public partial class frmCHUL12
{
    /// <summary>
    /// Registry path under the current user hive where SaveSettings and RestoreSettings keep the
    /// window bounds.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL12";

    /// <summary>
    /// Stays false until Shown fires, so the resize events raised by SetBounds during Load do not
    /// save bounds that are still being restored.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Index of the checkbox column in dgvCust; the code (1) and name (2) columns are indexed as
    /// literals in CheckedCustCodes and CustNameOf.
    /// </summary>
    private const int COL_CHK = 0;  // 체크 열

    // ================= UI 빌드 =================

    public frmCHUL12()
    {
        // Builds nothing; the designer method is empty and every control comes from
        // InitializeComponent_Impl on the next line.
        InitializeComponent();
        // Assigning the controls through the designer's wrapper properties is what attaches their
        // Click, KeyDown and TextChanged handlers, so controls must be assigned through those
        // properties and not through the backing fields.
        InitializeComponent_Impl();

        // Form-level handlers are attached after the controls exist, because Load reads and fills
        // several of them.
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Shared static fonts for the labels and text boxes; they live as long as the process and are
    /// never disposed per form.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    // ================= 폼 핸들러 =================

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored first, while _formShown is still false, so the resulting Resize
        // events do not write the same values straight back.
        RestoreSettings();
        // The department combo must be filled before any search, because CodeOf reads its text for
        // the department filter.
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // From here on, resizes are persisted by Form_Resize.
        _formShown = true;
        txtYY.Focus();
        txtYY.SelectAll();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized form reports minimized coordinates and size, so saving is skipped to keep
        // the last normal bounds.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL12");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Skips the restore phase during Load and the minimize transition; every other resize
        // rewrites all four registry values.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Because KeyPreview is on, these keys work whichever control has focus; returning true
        // stops the key from reaching that control.
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                DoPrint();
                return true;
            case Keys.F10:
                DoExcel();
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

    /// <summary>조회일 기본값: 오늘 일자.</summary>
    private void InitDefaults()
    {
        // The date is split into three boxes: four-digit year, then two-digit month and day.
        DateTime d = DateTime.Now;
        txtYY.Text = d.ToString("yyyy");
        txtMM.Text = d.ToString("MM");
        txtDD.Text = d.ToString("dd");
    }

    /// <summary>영업부서 콤보(WJ010 gubun_010='P').</summary>
    private void LoadCombos()
    {
        // An empty first item means "all departments": with it selected, CodeOf returns "" and
        // LoadCustList adds no department clause.
        cboBuse.Items.Clear();
        cboBuse.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Only gubun_010 'P' rows for the current business code are read, ordered by code, so
            // the combo order follows the codes.
            var rows = conn.Query<(string Code, string Name)>(
                "SELECT code_010, name_010 FROM WJ010 " +
                "WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010 ASC",
                new { S = AppGlobals.SaupCd }).AsList();
            // Each item is "code name", the form CodeOf later splits on its first space; Trim
            // removes the trailing space when a name is empty.
            foreach (var r in rows) cboBuse.Items.Add((r.Code + " " + r.Name).Trim());
        }
        catch (Exception ex)
        {
            // A failed query is only logged, leaving the combo with just the blank item.
            ErrorLogger.Log("frmCHUL12.LoadCombos", ex);
        }

        // Selecting index 0 is safe even after a failure, because the blank item was added before
        // the query.
        cboBuse.SelectedIndex = 0;
    }

    // ================= 일자 입력 =================

    private void date_KeyDown(object? sender, KeyEventArgs e)
    {
        // Only Enter is handled; all other keys keep their normal behaviour in the date boxes.
        if (e.KeyCode != Keys.Enter) return;
        // Suppressing the key press stops the Enter character from reaching the text box.
        e.SuppressKeyPress = true;
        // Focus order is year → month → day, then on to the start customer name.
        TextBox[] order = { txtYY, txtMM, txtDD };
        int idx = System.Array.IndexOf(order, sender);
        // The month and year boxes move to the next date box; the day box, or any sender not in
        // the array (index -1), jumps to txtStCust.
        if (idx >= 0 && idx < order.Length - 1)
        {
            order[idx + 1].Focus();
            order[idx + 1].SelectAll();
        }
        else
        {
            txtStCust.Focus();
        }
    }

    private void date_Enter(object? sender, EventArgs e)
    {
        // SelectAll is posted with BeginInvoke so it runs after focus handling finishes; a mouse
        // click into the box would otherwise move the caret and drop the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void btnCal_Click(object? sender, EventArgs e)
    {
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
    }

    // ================= 매출처 ST/ED 이벤트 =================

    private void txtStCust_TextChanged(object? sender, EventArgs e)
    {
        // Fully emptying the name also clears its read-only code, which removes that end of the
        // range; any other edit keeps the code from the last search.
        if (txtStCust.Text.Trim().Length == 0) txtStCode.Text = "";
    }

    private void txtEdCust_TextChanged(object? sender, EventArgs e)
    {
        if (txtEdCust.Text.Trim().Length == 0) txtEdCode.Text = "";
    }

    private void txtStCust_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both run the lookup; F1 is also marked handled so it goes no further.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(isStart: true); return; }
        if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(isStart: true); }
    }

    private void txtEdCust_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(isStart: false); return; }
        if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(isStart: false); }
    }

    private void btnPickSt_Click(object? sender, EventArgs e) => DoCustSearch(isStart: true);

    private void btnPickEd_Click(object? sender, EventArgs e) => DoCustSearch(isStart: false);

    /// <summary>거래처 검색(CustSearchHelper): 선택 시 코드/명 세팅. 시작검색은 종료도 같은 거래처로, 종료검색은 종료만 갱신.</summary>
    private void DoCustSearch(bool isStart)
    {
        // The typed name is the lookup seed, and the result fills the read-only code box and
        // replaces the name.
        TextBox tb = isStart ? txtStCust : txtEdCust;
        string seed = (tb.Text ?? "").Trim();
        // An empty seed runs no lookup and just returns focus to the box.
        if (seed.Length == 0) { tb.Focus(); return; }
        try
        {
            // A null result means nothing was chosen, and the existing code and name stay as they
            // were.
            CustSearchResult? sel = CustSearchHelper.Search(seed, "매출처", "", this);
            if (sel is null) return;
            // Choosing a start customer also sets the end to the same customer, which narrows the
            // range to that single code until the end is changed.
            if (isStart)
            {
                txtStCode.Text = sel.CustCd;
                txtStCust.Text = sel.Sangho;
                // 종료도 같은 거래처로 맞춘다
                txtEdCode.Text = sel.CustCd;
                txtEdCust.Text = sel.Sangho;
            }
            else
            {
                txtEdCode.Text = sel.CustCd;
                txtEdCust.Text = sel.Sangho;
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL12.DoCustSearch", ex);
        }
    }

    // ================= 거래처 목록(WJ030) =================

    /// <summary>
    /// 조회일·ST~ED·영업부서 조건과 WJ120(당일 매출 이력) 에 등장한 거래처(실제로 매출이 발생한
    /// 거래처)만 WJ030(거래처마스터) 에 조인해 출력체크(기본 Checked)+거래처코드+상호를 채운다.
    /// </summary>
    private void LoadCustList()
    {
        string ymd = QueryYmd();
        if (!IsYmd8(ymd)) { MessageBox.Show("조회일자를 확인하세요.", Text); txtYY.Focus(); return; }

        // An empty start code gives BETWEEN '' AND ..., so the range has no lower limit.
        string st = SS(txtStCode.Text);
        string ed = SS(txtEdCode.Text);
        // An empty end code is replaced by a run of Z's, so the range runs upward from the start
        // code with no set upper end.
        if (ed.Length == 0) ed = "ZZZZZZZZZZ";
        // For a selected item such as "A1 Dept", the filter value is "A1".
        string buse = CodeOf(cboBuse);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgvCust.SuspendLayout();
            // The detail grid is cleared too, because its blocks belong to the previous customer
            // list.
            dgvCust.Rows.Clear();
            // After a new list load, ProSearch must run again before printing or exporting.
            dgv.Rows.Clear();

            int shown = 0;
            using var conn = DbHelper.GetMainConnection();

            // The department condition is added only when a code is chosen; the buse parameter is
            // passed in both cases.
            string buseWhere = buse.Length > 0 ? " AND b.buse_030=@buse" : "";
            // 당일 매출(WJ120) 발생 거래처만: WJ120 에 등장한 custcd_120 을 WJ030 에 조인
            string sql =
                "SELECT DISTINCT a.custcd_120 AS custcd, b.sangho_030 AS sangho, b.name_030 AS name, " +
                "b.upte_030 AS upte, b.jong_030 AS jong " +
                "FROM WJ120 a INNER JOIN WJ030 b ON b.custcd_030 = a.custcd_120 " +
                "WHERE a.saup_120=@S AND b.saup_030=@S AND a.ymd_120=@Y " +
                "AND a.custcd_120 BETWEEN @ST AND @ED" + buseWhere +
                " ORDER BY a.custcd_120 ASC";

            // DISTINCT collapses the many WJ120 rows a customer can have on one day into one row
            // per customer.
            var rows = conn.Query<CustRow>(sql, new { S = AppGlobals.SaupCd, Y = ymd, ST = st, ED = ed, buse }).AsList();

            foreach (var r in rows)
            {
                // Every customer starts checked; the cell order must match the dgvCust columns
                // (check, code, name, representative, business type, item).
                dgvCust.Rows.Add(new object[] { true, SS(r.custcd), SS(r.sangho), SS(r.name), SS(r.upte), SS(r.jong) });
                shown++;
            }

            // With nothing yet in dgv, the status shows zero report rows.
            UpdateStatus(shown);
            if (shown == 0)
            {
                MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL12.LoadCustList", ex);
            MessageBox.Show("거래처조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgvCust.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ================= 일보조회 =================

    /// <summary>
    /// 선택된(체크) 거래처 전부의 영업일보를 조회해 하단 그리드에 거래처별 연결 누적한다.
    /// 거래처마다 GetDailyReport(API 로그인 시 API, 아니면 SalesService) 결과를 AppendCustReport 로 추가한다.
    /// </summary>
    private void ProSearch()
    {
        // Requires a customer list from LoadCustList; the checks are read straight from dgvCust.
        if (dgvCust.Rows.Count == 0)
        {
            MessageBox.Show("먼저 [거래처조회]로 당일 매출 거래처를 조회하세요.", Text);
            return;
        }

        // Codes come back in grid order, which is the SQL order by customer code, so the report
        // blocks come out in code order.
        List<string> targets = CheckedCustCodes();
        if (targets.Count == 0)
        {
            MessageBox.Show("일보를 집계할 거래처를 선택(체크)하세요.", Text);
            return;
        }

        string ymd = QueryYmd();
        // The date is validated again because the boxes can change after the list was loaded; the
        // list is not reloaded to match.
        if (!IsYmd8(ymd)) { MessageBox.Show("조회일자를 확인하세요.", Text); return; }
        // Day "00" makes a month start key, e.g. YYYYMMDD becomes YYYYMM00, used as StartYmd for
        // the month-to-date part of the query.
        string ipYmd = ymd[..6] + "00";          // 월 선행일(월계용)
        string saup = AppGlobals.SaupCd;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // 비고 행(WJ010 gubun_010='R') 표시명 - 거래처마다 재사용하도록 미리 로드.
            using var conn = DbHelper.GetMainConnection();
            // The notice labels are loaded once and reused for every customer's block instead of
            // being queried per customer.
            List<string> notices = conn.Query<string>(
                "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='R' ORDER BY code_010 ASC",
                new { S = saup }).AsList();

            // An exception for one customer goes to the outer catch, which stops the loop; blocks
            // already appended stay in the grid.
            foreach (string custCd in targets)
            {
                // The name is looked up in the list grid, not queried again, so it shows the name
                // loaded by LoadCustList.
                string custNm = CustNameOf(custCd);
                // StartYmd is the month start key and EndYmd the query date, so the report covers
                // both the day and the month to date.
                var query = new LedgerQuery { Saup = saup, StartYmd = ipYmd, EndYmd = ymd, CustCd = custCd };
                // API 로그인 시 API 로 조회, 비로그인 시 DB 경로(SalesService). 거래처마다 1회 호출해 거래처별 블록으로 추가.
                Sale001Result data = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleDailyReportAsync(query).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetDailyReport(query);
                // A null result or one with no detail rows adds nothing for that customer.
                AppendCustReport(data, custCd, custNm, notices);
            }

            // The count is all listed customers, not only the checked ones; the text appended next
            // gives the number processed.
            UpdateStatus(dgvCust.Rows.Count);
            // Reports how many customers were processed, whether or not each one added rows.
            lblStatus.Text += $"   /   집계거래처 {targets.Count:#,##0}개";

            // An empty grid here means every checked customer returned no detail rows.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("선택한 거래처의 당일 매출자료가 없습니다.", Text);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL12.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// 거래처 1곳분의 영업일보(거래처헤더+상품상세+일계+월계+비고)를
    /// 하단 상세 그리드에 "연결(누적)" 추가한다.
    /// </summary>
    /// <param name="data">거래처 1개의 영업일보(GetDailyReport)</param>
    /// <param name="custCd">거래처 코드(WJ030.custcd_030)</param>
    /// <param name="custNm">거래처명(거래처 목록의 상호)</param>
    /// <param name="notices">비고(WJ010 gubun_010='R') 표시명 리스트</param>
    private void AppendCustReport(Sale001Result? data, string custCd, string custNm, List<string> notices)
    {
        // Customers with no detail rows are skipped entirely, so no header, totals or notices are
        // written for them.
        if (data is null || data.Details is null || data.Details.Count == 0) return;

        // 거래처 헤더 행 + 상세 행(거래처 기준)
        AddRow(custCd, custNm, "[ 거래처일보 ]", "", "", "", "", "", "", "", "", isHeader: true);
        foreach (var d in data.Details)
        {
            // A nonzero each-quantity selects EA with eaqty and sleaga; a null or zero one falls
            // back to BOX with boxqty and slboxga. For example, eaqty 0 and boxqty 3 show "BOX"
            // with 3.
            bool isEa = (d.eaqty ?? 0m) != 0m;
            string danwi = isEa ? "EA" : "BOX";
            // Quantity and unit price always come from the same unit, so EA and box values are
            // never mixed on one row.
            decimal? qty = isEa ? d.eaqty : d.boxqty;
            decimal? unit = isEa ? d.sleaga : d.slboxga;
            AddRow("", custNm, SS(d.jpnm), SS(d.unit), danwi, FmtN(qty), FmtN(unit), FmtN(d.amt), FmtN(d.vat), FmtN(d.hap), SS(d.gubun));
        }

        // The same six variables are reused for the day total and then the month total.
        decimal pan, bp, sumHap, ibgum, halin, misu;

        // 일계(자료 없으면 0) - 미수 = Ipwol + 매출합 − 입금합 − 할인합
        var ds = data.DaySum ?? new Sale001HapRow();
        // A missing DaySum becomes an empty row whose null fields count as 0, so the day line
        // still shows 0s.
        pan = ds.slhap ?? 0m;
        bp = ds.bphap ?? 0m;
        sumHap = pan + bp;
        ibgum = ds.ibgum ?? 0m;
        halin = ds.halin ?? 0m;
        // Example: Ipwol 1000, slhap 300, bphap -20 gives sumHap 280; with ibgum 200 and halin 10,
        // misu = 1000 + 280 - 200 - 10 = 1070.
        misu = data.Ipwol + sumHap - ibgum - halin;
        AddSumRow("일계", custNm, pan, bp, sumHap, ibgum, halin, misu);

        // 월계(당월) - 미수 = WolIpSl + 매출합 − 입금합 − 할인합
        var ms = data.MonSum ?? new Sale001HapRow();
        pan = ms.slhap ?? 0m;
        bp = ms.bphap ?? 0m;
        sumHap = pan + bp;
        ibgum = ms.ibgum ?? 0m;
        halin = ms.halin ?? 0m;
        // The month line starts from WolIpSl instead of Ipwol; otherwise it uses the same sum as
        // the day line, applied to MonSum.
        misu = data.WolIpSl + sumHap - ibgum - halin;
        AddSumRow("월계", custNm, pan, bp, sumHap, ibgum, halin, misu);

        // 비고 행. 이미 조회된 리스트 재사용.
        foreach (var n in notices)
        {
            // Blank notice labels are skipped, so only non-empty ones produce rows.
            if (SS(n).Length == 0) continue;
            AddRow("", custNm, SS(n), "", "", "", "", "", "", "", "", isNotice: true);
        }
    }

    // ---------------- 하단 그리드 추가 헬퍼 ----------------

    private void AddRow(string code, string sangho, string jpnm, string unit, string danwi, string qty, string danga, string amt, string vat, string hap, string gubun = "", bool isHeader = false, bool isNotice = false)
    {
        // Values go in column order: code, name, item or section, spec, unit, quantity, price,
        // supply, VAT, total, kind.
        int ri = dgv.Rows.Add(new object[] { code, sangho, jpnm, unit, danwi, qty, danga, amt, vat, hap, gubun });
        DataGridViewRow row = dgv.Rows[ri];
        // Header rows get a blue tint and notice rows brown text; a plain detail row keeps the
        // grid's default style.
        if (isHeader)
        {
            row.DefaultCellStyle.BackColor = Color.FromArgb(225, 232, 246);
            row.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            row.DefaultCellStyle.ForeColor = Color.FromArgb(30, 50, 90);
        }
        else if (isNotice)
        {
            row.DefaultCellStyle.ForeColor = Color.FromArgb(120, 80, 30);
        }
    }

    private void AddSumRow(string gubun, string sangho, decimal pan, decimal bp, decimal netpan, decimal ibgum, decimal halin, decimal misu)
    {
        // Total rows reuse the detail columns, as the double headers show: misu goes in the unit
        // column, deposits in the price column, sales, returns and net in the supply, VAT and
        // total columns, and the discount in the kind column with a label.
        int ri = dgv.Rows.Add(new object[] { "", sangho, gubun, "", FmtD(misu), "", FmtD(ibgum), FmtD(pan), FmtD(bp), FmtD(netpan), "할인:" + FmtD(halin) });
        DataGridViewRow row = dgv.Rows[ri];
        // FmtD is used instead of FmtN so zero totals print as 0 rather than blank.
        row.DefaultCellStyle.BackColor = Color.FromArgb(244, 247, 252);
        row.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
        row.DefaultCellStyle.ForeColor = Color.Black;
    }

    // ================= 상태표시줄 =================

    private void UpdateStatus(int totalCust)
    {
        // The selection count is worked out from dgvCust on every call, so the status line always
        // follows the current checks.
        int chk = CheckedCount();
        lblStatus.Text = $"  거래처 {totalCust:#,##0}개   /   선택 {chk:#,##0}개   /   조회일 {FmtYmd(QueryYmd())}   /   일보 {dgv.Rows.Count:#,##0}행";
    }

    // ================= 체크 상태 =================

    private int CheckedCount()
    {
        int n = 0;
        foreach (DataGridViewRow r in dgvCust.Rows)
        {
            if (r.IsNewRow) continue;
            // A null cell counts as unchecked; other values are turned into a boolean by
            // Conversions.ToBoolean.
            if (Conversions.ToBoolean(r.Cells[COL_CHK].Value ?? false)) n++;
        }
        return n;
    }

    /// <summary>체크된 거래처 코드 목록(거래처코드 열=1).</summary>
    private List<string> CheckedCustCodes()
    {
        var list = new List<string>();
        foreach (DataGridViewRow r in dgvCust.Rows)
        {
            if (r.IsNewRow) continue;
            if (!Conversions.ToBoolean(r.Cells[COL_CHK].Value ?? false)) continue;
            // Checked rows with a blank code are left out and never requested.
            string cd = SS(Conversions.ToString(r.Cells[1].Value));
            if (cd.Length > 0) list.Add(cd);
        }
        return list;
    }

    /// <summary>거래처 목록에서 코드에 해당하는 상호 조회.</summary>
    private string CustNameOf(string custCd)
    {
        foreach (DataGridViewRow r in dgvCust.Rows)
        {
            if (r.IsNewRow) continue;
            // Linear scan that returns the first row whose trimmed code matches; a code not in the
            // list gives "".
            if ((SS(Conversions.ToString(r.Cells[1].Value)) ?? "") == (custCd ?? "")) return SS(Conversions.ToString(r.Cells[2].Value));
        }
        return "";
    }

    private void dgvCust_CellContentClick(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
        // Clicking the checkbox commits at once instead of waiting for the cell to lose focus.
        dgvCust.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void dgvCust_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
    {
        // Committing on dirty state makes CellValueChanged fire right after each toggle, which
        // keeps the selection count in the status line current.
        if (dgvCust.IsCurrentCellDirty && dgvCust.CurrentCell is not null && dgvCust.CurrentCell.ColumnIndex == COL_CHK)
            dgvCust.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void dgvCust_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
        // Only changes in the check column refresh the status line.
        UpdateStatus(dgvCust.Rows.Count);
    }

    /// <summary>전체선택/전체취소 — 거래처 그리드 체크 열 일괄 변경.</summary>
    private void btnCheckAll_Click(object? sender, EventArgs e) { SetAllChecks(true); }
    private void btnCheckNone_Click(object? sender, EventArgs e) { SetAllChecks(false); }

    /// <summary>
    /// Sets the value of every list row; each change can raise CellValueChanged, and the final call
    /// refreshes the status once more.
    /// </summary>
    private void SetAllChecks(bool state)
    {
        foreach (DataGridViewRow r in dgvCust.Rows)
        {
            if (r.IsNewRow) continue;
            r.Cells[COL_CHK].Value = state;
        }
        UpdateStatus(dgvCust.Rows.Count);
    }

    // ================= 인쇄 / 엑셀 =================

    private void DoPrint()
    {
        // Printing needs report rows from ProSearch, not just a customer list.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("출력할 일보 자료가 없습니다. 먼저 [조회]하세요.", Text);
            return;
        }
        // The title carries the date as now shown in the boxes, which may differ from the date the
        // grid was filled with.
        GridReportHelper.PrintGrid(this, dgv, "영업일보일괄 " + FmtYmd(QueryYmd()));
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 일보 자료가 없습니다. 먼저 [조회]하세요.", Text);
            return;
        }
        GridReportHelper.ExcelExport(this, dgv, "영업일보일괄 " + FmtYmd(QueryYmd()), Text);
    }

    private void btnList_Click(object? sender, EventArgs e) => LoadCustList();

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object? sender, EventArgs e) => DoPrint();

    private void btnExcel_Click(object? sender, EventArgs e) => DoExcel();

    private void btnSettings_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ================= 헬퍼 =================

    /// <summary>조회일 3칸 값 → YYYYMMDD 문자열(자리수 보장).</summary>
    private string QueryYmd()
    {
        // Each part is left-padded with zeros, so month "3" and day "7" become "03" and "07".
        // Non-digit text passes through and is caught later by IsYmd8.
        return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
    }

    /// <summary>콤보 텍스트 "코드 명칭" → 코드만 추출(빈칸=공백).</summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        // The text is trimmed first, so a space found here separates the code from the name.
        int sp = t.IndexOf(' ');
        // With no space, the whole text is taken as the code.
        return (sp > 0 ? t.Substring(0, sp) : t).Trim();
    }

    /// <summary>
    /// Turns null into "" and trims, so callers can test Length == 0 for both.
    /// </summary>
    private static string SS(string? s) => (s ?? "").Trim();

    private static bool IsYmd8(string s)
    {
        // Needs exactly eight digits forming a real calendar date; a month of 13 or a day of 00
        // fails.
        return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);
    }

    private static string FmtYmd(string? ymd)
    {
        // Shorter or null input is returned unchanged, or as "" for null.
        if (ymd is null || ymd.Length < 8) return ymd ?? "";
        // Drops the century and adds dashes, e.g. "12345678" becomes "34-56-78".
        return ymd[2..4] + "-" + ymd[4..6] + "-" + ymd[6..8];
    }

    /// <summary>0/NULL=공백 표시.</summary>
    private static string FmtN(decimal? v)
    {
        // Null and zero both show as blank, so empty quantities and amounts do not fill the detail
        // rows with zeros.
        if (!v.HasValue || v.Value == 0m) return "";
        // Thousands separators with up to two decimals, rounded, e.g. 1234.567 becomes "1,234.57".
        return v.Value.ToString("#,##0.##");
    }

    /// <summary>
    /// Same format as FmtN, but zero stays visible as "0".
    /// </summary>
    private static string FmtD(decimal v) => v.ToString("#,##0.##");

    // ---------------- 레지스트리 ----------------

    private void SaveSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // CreateSubKey creates the key if it is missing; all four values are stored as DWORDs.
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
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k is null) return;
            // Each value falls back to a default when missing; a missing key skips restoring and
            // keeps the constructor's size.
            int left = Conversions.ToInteger(k.GetValue("FORM_LEFT", 40));
            int top = Conversions.ToInteger(k.GetValue("FORM_TOP", 40));
            int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1200));
            int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 740));
            // Width and height are raised to at least MinimumSize, so saved values smaller than it
            // are not applied. Any failure here is silently ignored.
            SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // ================= UI 빌드 구현 =================

    private void InitializeComponent_Impl()
    {
        // Each assignment here goes through a wrapper property, which is what attaches the
        // control's handlers.
        tsMain = new ToolStrip();
        btnList = new ToolStripButton();
        btnSearch = new ToolStripButton();
        btnCheckAll = new ToolStripButton();
        btnCheckNone = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnSettings = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        btnCal = new Button();
        cboBuse = new ComboBox();
        txtStCode = new TextBox();
        txtStCust = new TextBox();
        btnPickSt = new Button();
        txtEdCode = new TextBox();
        txtEdCust = new TextBox();
        btnPickEd = new Button();
        dgvCust = new DataGridView();
        splitter = new Splitter();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // Layout is suspended while dozens of controls and columns are set up, then applied once
        // at the end.
        SuspendLayout();

        Text = "영업일보일괄";
        Tag = "FRMCHUL12";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1040, 600);
        // KeyPreview lets ProcessCmdKey see function keys before the focused control does.
        KeyPreview = true;
        Size = new Size(1200, 740);

        // --- 툴바 ---
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // A custom color table paints the toolbar in one flat color to match the status bar.
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnList, "거래처조회", Ic("L"), Color.FromArgb(0, 120, 160));
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnCheckAll, "전체선택", Ic("A"), Color.FromArgb(70, 90, 130));
        SetTsBtn(btnCheckNone, "전체취소", Ic("N"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        // Separators split the buttons into list and report, check all or none, output, and
        // settings or close groups.
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnList, btnSearch, new ToolStripSeparator(), btnCheckAll, btnCheckNone,
            new ToolStripSeparator(), btnPrint, btnExcel,
            new ToolStripSeparator(), btnSettings, btnClose
        });

        // --- 조건 패널 (채도 낮은 라벤더 배경) ---
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        AddHdr(pnlSearch, "조회일", 2, 1, 150);
        StyleNum(txtYY, 2, 23, 48);
        StyleNum(txtMM, 50, 23, 34);
        StyleNum(txtDD, 84, 23, 34);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        StyleCalBtn(btnCal, 120, 23);

        AddHdr(pnlSearch, "영업부서", 152, 1, 150);
        StyleCbo(cboBuse, 152, 23, 150);

        AddHdr(pnlSearch, "매출처", 302, 1, 522);
        StyleCode(txtStCode, 452, 23, 70);
        StyleName(txtStCust, 302, 23, 150);
        txtStCust.ImeMode = ImeMode.Hangul;
        StylePickBtn(btnPickSt, 522, 23);

        // The "~" label sits between the two customer name boxes to show the range.
        pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(556, 23), Size = new Size(14, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });

        StyleCode(txtEdCode, 720, 23, 70);
        StyleName(txtEdCust, 570, 23, 150);
        txtEdCust.ImeMode = ImeMode.Hangul;
        StylePickBtn(btnPickEd, 790, 23);

        // The header labels were added to the panel earlier by AddHdr; the inputs are added after
        // them.
        pnlSearch.Controls.AddRange(new Control[]
        {
            txtYY, txtMM, txtDD, btnCal, cboBuse,
            txtStCode, txtStCust, btnPickSt,
            txtEdCode, txtEdCust, btnPickEd
        });

        // --- 거래처 목록 그리드 (체크) ---
        ConfigGrid(dgvCust, 24);
        // Docked to the top under the search panel; the splitter below it resizes this grid.
        dgvCust.Dock = DockStyle.Top;
        dgvCust.Height = 200;
        {
            // Checkbox column at index COL_CHK; it is the only column the user can edit.
            var chk = new DataGridViewCheckBoxColumn { HeaderText = "출력", Width = 50, Name = "colChk", SortMode = DataGridViewColumnSortMode.NotSortable };
            chk.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvCust.Columns.Add(chk);
            dgvCust.Columns.Add(NewCol("코드", 100, ContentAlignment.MiddleLeft));
            dgvCust.Columns.Add(NewCol("상호", 230, ContentAlignment.MiddleLeft));
            dgvCust.Columns.Add(NewCol("대표자", 120, ContentAlignment.MiddleLeft));
            dgvCust.Columns.Add(NewCol("업태", 180, ContentAlignment.MiddleLeft));
            dgvCust.Columns.Add(NewCol("종목", 180, ContentAlignment.MiddleLeft));
        }
        dgvCust.DefaultCellStyle.ForeColor = Color.Black;
        dgvCust.ReadOnly = false;
        // Sorting is turned off on every column; the order stays the SQL order by code, which
        // ProSearch follows.
        foreach (DataGridViewColumn c in dgvCust.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Only the checkbox column can be edited, even though the grid as a whole is editable.
            c.ReadOnly = c.Index != COL_CHK;
        }

        // --- 스플리터 ---
        splitter.Dock = DockStyle.Top;
        // A top-docked splitter resizes the control docked just before it, here dgvCust.
        splitter.Height = 4;
        splitter.BackColor = Color.FromArgb(180, 190, 220);

        // --- 일보내용 그리드 ---
        ConfigGrid(dgv, 24);
        dgv.Dock = DockStyle.Fill;
        // The report grid is read-only; it is filled only by AddRow and AddSumRow.
        dgv.ReadOnly = true;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 150, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상품명/구분", 230, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
        // Headers with a slash name two meanings: the detail row value first, then the value
        // AddSumRow puts there on total rows.
        dgv.Columns.Add(NewCol("단위/현미수", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수량", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단가/입금", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가/매출액", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세/반품액", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("합계/순매출액", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분/할인", 100, ContentAlignment.MiddleLeft));

        dgv.DefaultCellStyle.ForeColor = Color.Black;

        // --- 상태표시줄 ---
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // WinForms docks in reverse order of addition, so the status bar, toolbar, search panel,
        // list grid and splitter dock first, and the Fill grid added first takes the remaining
        // space. Changing this order changes the layout.
        Controls.Add(dgv);
        Controls.Add(splitter);
        Controls.Add(dgvCust);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Date input formatting for the three boxes is attached after they are created.
        DateInputFormatter.AttachYY(txtYY);
        DateInputFormatter.AttachMM(txtMM);
        DateInputFormatter.AttachDD(txtDD);

        // Layout is resumed without an immediate pass; PerformLayout then applies the whole layout
        // once.
        ResumeLayout(false);
        PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),  // 한 단계 진한 회색
            BorderStyle = BorderStyle.FixedSingle
        };
        // Width is the measured text plus 14 pixels of padding, at a fixed 20-pixel height.
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),  // 한 단계 진한 회색
            BorderStyle = BorderStyle.FixedSingle
        };
        // Unlike AddLbl, the width is given by the caller, so a header can span the inputs below
        // it; "매출처" spans 522 pixels over both range rows.
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    /// <summary>코드 표시칸 - 회색(읽기전용) 배경, 짧은 폭.</summary>
    private static void StyleCode(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.FromArgb(235, 235, 235); // 연한 회색
        tb.TextAlign = HorizontalAlignment.Left;
        // Code boxes are read-only, so codes are set only by the customer lookup or cleared by
        // emptying the name.
        tb.ReadOnly = true; // 이 폼은 명칭 입력+코드 표시
    }

    private static void StyleName(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // DropDownList stops free typing, so CodeOf only ever sees loaded items or the blank first
        // item.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StyleCalBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "\U0001F4C5";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.Cursor = Cursors.Hand;
        // The calendar and lookup buttons are left out of the tab order, so Tab moves between the
        // text inputs only.
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

    private static void StylePickBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "\U0001F50D";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        // With no new-row placeholder, the IsNewRow checks in the loops never match.
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.CellSelect;
        g.MultiSelect = false;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;

        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        // The header font comes from the shared AppFontManager instead of the grid's own font.
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        // Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment becomes
        // MiddleLeft.
        DataGridViewContentAlignment a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
        return c;
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        // AutoSize is turned off so every toolbar button keeps the fixed 108×32 size.
        b.AutoSize = false;
        b.Size = new Size(108, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 6, 0);
    }

    /// <summary>영문자 아이콘 - 20×20 이미지 생성.</summary>
    private static Image Ic(string letter)
    {
        // Draws one white letter centered on a transparent 20×20 bitmap, matching the toolbar's
        // ImageScalingSize.
        var bmp = new Bitmap(20, 20);
        using Graphics g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// Dapper maps the SQL aliases custcd, sangho, name, upte and jong to these properties by name;
    /// renaming either side breaks the mapping.
    /// </summary>
    private class CustRow
    {
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public string? name { get; set; }
        public string? upte { get; set; }
        public string? jong { get; set; }
    }

    // ---------------- 다크 헤더 렌더러 ----------------
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// The professional renderer draws with the color table below instead of the system
        /// defaults.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// The gradient start, middle and end and the border all use the same color, so the toolbar
        /// is one flat color.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
