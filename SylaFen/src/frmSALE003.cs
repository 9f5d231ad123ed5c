/*
 * Shows, for a chosen period, one row per day with sales, returns, collections, discounts and a
 * running receivable balance, plus a separate one-row totals grid. Filters are an optional sales
 * department, delivery department and customer. On Load the form restores its window bounds from
 * the registry, applies the user's viewing scope, fills both department combos from WJ010 and
 * defaults the period to the current month. ProSearch then builds a LedgerQuery and reads an
 * opening balance and daily rows, either from the logged-in API client or from a local
 * SalesService. It writes an opening row, the daily rows and the totals row. Virtual members let a
 * derived screen switch the database, the wording and the ledger form opened on double-click, and
 * every control is built in code with its event handlers attached through property setters.
 */
#nullable enable annotations
#nullable disable warnings

// ************************************************
//  frmSALE003.cs  ─  매출처일별집계
//  기준 : VB FrmSALE003.frm
// ************************************************

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using System.Linq;
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>
/// 일자별 매출매입집계 — 관리자(frmSALE003)·공급처(frmBUYER003) 공용
///
///  ToolBar      : 조회 / 인쇄 / 엑셀 / 설정 / 종료
///  상단 조건    : 기간 / 영업부서 / 배송부서 / 매출처  →  1행
///  SFlex        : 13 컬럼 (일자 / 공급가 / 부가세 / ... / 현미수)
///  합계 SFlexHap: 하단 분리 합계 (12 컬럼)
///  강조         : Bold (Font Bold = True 원본 준수)
/// </summary>
[DesignerGenerated]
public class frmSALE003 : Form
{
    /// <summary>
    /// Set only in Form_Shown. Until then Form_Resize does nothing, so the SetBounds call made
    /// while restoring settings during Load cannot write bounds back to the registry before the
    /// form is visible.
    /// </summary>
    private bool _formShown;
    private ComboBox cboCarCd;
    private IContainer components;
    private Panel pnlSearch;
    private Splitter splitter;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // ─────────────────────────────────────────────────────────────
    // 조회할 DB / 거래처코드 / 매입매출 표기(공급처 화면에서 재정의)
    // ─────────────────────────────────────────────────────────────
    /// <summary>연결할 DB — 본사 공용 DB(false) / 본사별 bonsa_{사업자번호} DB(true).</summary>
    protected virtual bool UseBonsa => false;

    /// <summary>활성 DB에 연 연결.</summary>
    protected SqlConnection OpenDb() => UseBonsa ? BonsaDb.Open() : DbHelper.GetMainConnection();

    // ─────────────────────────────────────────────────────────────
    // Core 경로 — 대상 DB / 사업자번호 해석
    // UseBonsa=true 이면 bonsa_{seupCd} DB, false 이면 본사 sylafen DB.
    // ─────────────────────────────────────────────────────────────
    /// <summary>Core 계층이 요구하는 연결 자격 증명. UI는 여기로 넘긴다.</summary>
    protected IDbConnectionProvider DbProvider => UseBonsa
        ? BonsaDbConnectionProvider.Instance
        : WinFormsDbConnectionProvider.Instance;

    /// <summary>쿼리에 넘길 사업자번호 — UseBonsa면 로그인한 본사의 bonsa_* DB를 조회한다.</summary>
    protected string DbSaup => UseBonsa ? BonsaDb.Saup : AppGlobals.SaupCd;

    /// <summary>공급 화면처럼 '매입처' 단일 보기면 true.</summary>
    protected virtual bool BuyerView => false;

    /// <summary>매입/매출 표기 통역(공급 화면=바이 용어) 단축 — 이 화면의 모든 라벨·제목·옵션 문구.</summary>
    private string Rt(string s) => BuyerView ? BuyerTerms.Tr(s) : s;

    // ─────────────────────────────────────────────────────────────
    // 레지스트리 경로는 클래스 이름으로 얻는다.
    // 파생 폼(frmBUYER003)은 각자 고유한 키에 창 크기·위치를 저장한다.
    // ─────────────────────────────────────────────────────────────
    private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;

    // 행 콤보용 매핑: 표시텍스트("010 이름") → 코드
    private Dictionary<string, string> _buseMap = new();
    /// <summary>
    /// Both maps start with a blank key mapped to a blank code. The empty first combo entry
    /// therefore resolves to "", and ProSearch sends no department filter.
    /// </summary>
    private Dictionary<string, string> _carMap = new();

    /// <summary>
    /// 활성 보기 범위 — 로그인 사용자 기준으로 산정.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal SalesScope Scope { get; set; } = SalesScope.ForUser();

    /// <summary>보기 제한: 거래처코드 잠금 → 매출처명·코드 읽기 전용 + 돋보기 숨김.</summary>
    protected virtual void ApplyScope()
    {
        // Hands the customer name box, code box and picker button to the scope object, which
        // decides whether they become read-only and whether the button is hidden.
        Scope.LockCustInputs(txtCustNm, txtCustCd, btnPickCust);
        // 거래처코드가 잠기면 날짜(년~일) 입력칸만 남겨
        // '원하는 날짜만 조회'할 수 있게 한다.
        if (Scope.HasFixCust)
        {
            // 328 is the same left offset at which the 영업부서 combo is placed in
            // InitializeComponent_Impl. The remaining arguments go to the helper as they stand.
            SaleReportHelper.KeepDateConditionOnly(
                pnlSearch, 328, -1, -1);
        }
    }

    // =========================================================
    // 생성자
    // =========================================================
    public frmSALE003()
    {
        // InitializeComponent has an empty body, so every control, column and layout setting comes
        // from InitializeComponent_Impl. That setup must exist before the handlers below run,
        // because Load reads and changes those controls.
        InitializeComponent();
        InitializeComponent_Impl();

        // Load fires before Shown, so settings, scope, combos and default dates are all in place
        // before Form_Shown sets the first focus.
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // =========================================================
    // 폼 이벤트
    // =========================================================
    private void Form_Load(object sender, EventArgs e)
    {
        // Runs first so the window has its stored bounds before scope changes and combo contents
        // are applied. Because _formShown is still false, the Resize raised by SetBounds is
        // ignored.
        RestoreSettings();
        // ApplyScope is virtual, so a derived screen can replace this step. It may lock the
        // customer inputs and trim the search panel before the combos and dates are filled.
        ApplyScope();
        LoadCombos();
        InitDateInputs();
    }

    /// <summary>
    /// Sets the flag that enables saving on Resize, then focuses the first usable input. Under a
    /// fixed-customer scope the customer inputs are locked, so focus goes to the start-year box;
    /// otherwise it goes to the customer name box.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        if (Scope.HasFixCust)
            txtStYY.Focus();
        else
            txtCustNm.Focus();
    }

    /// <summary>닫을 때  창 크기/위치 저장 + MDI 비주얼 탭 정리</summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A form closed while minimized keeps whatever bounds were stored last. The menu tab is
        // removed by program ID in either case.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
    }

    /// <summary>
    /// Resize 핸들러 — 드래그 리사이즈 시 WM_EXITSIZEMOVE가 항상 오지 않을 수 있으므로
    /// Resize에서도 저장하되, _formShown 플래그로 폼 초기 생성 시점 호출은 제외한다.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        // Skips calls made before the form is shown and resizes that end minimized, so the
        // registry keeps the last non-minimized bounds.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ─────────────────────────────────────────────────────────────
    // 단축키 — F6 조회 / F9 인쇄 / F10 엑셀 / ESC 종료
    // ─────────────────────────────────────────────────────────────

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true for these four keys stops them reaching the focused control; every other
        // key goes to the base implementation. F9 and F10 make the same helper calls, with the
        // same Rt-translated title, period and option strings, as the print and Excel buttons.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintSale003Report(this, dgv, dgvHap, Rt("매출처일별집계"), Rt(BuildPeriodStr()), Rt(BuildOptionStr()), BuyerView); return true;
            case Keys.F10: GridReportHelper.ExcelExportSale003(this, dgv, dgvHap, Rt("매출처일별집계"), Rt(BuildPeriodStr()), Rt(BuildOptionStr()), BuyerView); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ─────────────────────────────────────────────────────────────
    // 조회일 TextBox 6개(년/월/일) 기본값
    // ─────────────────────────────────────────────────────────────
    private void InitDateInputs()
    {
        // st 는 "이번 달 1일", ed 는 "오늘"로 고정한다.
        var now = DateTime.Now;
        // The start is always day 1 of the current month and the end is today, so on the 17th the
        // range runs from the 1st to the 17th of that month. On the first day of a month both ends
        // fall on the same date.
        var firstDay = new DateTime(now.Year, now.Month, 1);
        txtStYY.Text = firstDay.ToString("yyyy");
        txtStMM.Text = firstDay.ToString("MM");
        // Written as a literal because firstDay is always the 1st.
        txtStDD.Text = "01";
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    // ─────────────────────────────────────────────────────────────
    // LoadCombos  —  DB → cboBuseCd / cboCarCd
    //   "코드 이름" 표시 + 맨 앞 빈 행(전체)
    // ─────────────────────────────────────────────────────────────
    private void LoadCombos()
    {
        // Each combo is rebuilt from scratch with a blank first entry meaning all departments.
        // Clearing the maps at the same time keeps display texts and codes in step if this method
        // runs again.
        cboBuseCd.Items.Clear(); _buseMap.Clear();
        cboBuseCd.Items.Add("");
        _buseMap[""] = "";

        cboCarCd.Items.Clear(); _carMap.Clear();
        cboCarCd.Items.Add("");
        _carMap[""] = "";

        // A failure to connect or query is only logged. Both combos then hold just the blank
        // entry, and searching runs without department filters.
        try
        {
            using var d = OpenDb();
            // Rows with gubun_010 'P' fill the combo labelled 영업부서 and rows with 'C' fill the one
            // labelled 배송부서. Both lists are limited to the current business number and ordered by
            // code.
            var bList = d.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 " +
                " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = DbSaup });
            foreach (var (code_010, name_010) in bList)
            {
                // The display text is the code and name joined by a space and trimmed, so a row
                // with code "010" and an empty name displays as just "010".
                var disp = (code_010 + " " + name_010).Trim();
                cboBuseCd.Items.Add(disp);
                // If two rows produce the same display text, both appear in the list but the map
                // keeps the first code, so selecting either one sends that code.
                if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, code_010);
            }
            var cList = d.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 " +
                "WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                new { S = DbSaup });
            foreach (var (code_010, name_010) in cList)
            {
                var disp = (code_010 + " " + name_010).Trim();
                cboCarCd.Items.Add(disp);
                if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, code_010);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE003.LoadCombos", ex); }

        // Index 0 always exists because the blank entry was added before the try block, even when
        // the queries fail.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;
    }

    /// <summary>콤보 선택값에서 코드 추출 — 전체는 빈 문자열</summary>
    private string GetBuseCd()
    {
        // Lookup order: blank text means no filter, and text found in the map gives its stored
        // code. Otherwise the part before the first space is taken, so "010 Name" yields "010",
        // and text with no space is returned whole. Because the text is trimmed, a space can never
        // sit at index 0.
        string sel = (cboBuseCd.Text ?? "").Trim();
        if (sel.Length == 0) return "";
        if (_buseMap.TryGetValue(sel, out string? code)) return code;
        int sp = sel.IndexOf(' ');
        return sp > 0 ? sel.Substring(0, sp) : sel;
    }
    /// <summary>
    /// Same lookup as GetBuseCd, applied to the delivery-department combo and _carMap.
    /// </summary>
    private string GetCarCd()
    {
        string sel = (cboCarCd.Text ?? "").Trim();
        if (sel.Length == 0) return "";
        if (_carMap.TryGetValue(sel, out string? code)) return code;
        int sp = sel.IndexOf(' ');
        return sp > 0 ? sel.Substring(0, sp) : sel;
    }

    // ─────────────────────────────────────────────────────────────
    // 검색/돋보기  —  Enter / F1 / 돋보기 버튼
    // ─────────────────────────────────────────────────────────────
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both start the customer lookup. SuppressKeyPress keeps the key from
        // reaching the TextBox as a character, and for F1 Handled is also set.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    /// <summary>
    /// 원본 txtCustNm_Change — 사용자가 텍스트를 바꾸면 hidden 코드도 같이 비운다.
    /// </summary>
    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name also clears the code, so ProSearch then runs without a customer
        // filter until a customer is picked again.
        txtCustCd.Text = "";
    }

    /// <summary>
    /// The magnifier button runs the same lookup as Enter or F1 in the name box.
    /// </summary>
    private void btnPickCust_Click(object sender, EventArgs e)
    {
        DoCustSearch();
    }

    /// <summary>
    /// Flow: the lookup is blocked under a fixed-customer scope, and a blank keyword just refocuses
    /// the name box. If CustExists finds no match a message is shown; otherwise the search dialog
    /// opens, limited to Scope.Sacd, and the chosen name and code are copied back.
    /// </summary>
    private void DoCustSearch()
    {
        if (Scope.HasFixCust) return; // 거래처 보기 제한 — 조회 폼 실행 자체를 막는다
        string kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        try
        {
            // The existence check comes first so no dialog opens for a keyword with no match. On a
            // database error CustExists returns true, so the dialog opens anyway.
            if (!CustExists(kw))
            {
                MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCustNm.SelectAll();
                return;
            }

            // The search receives the keyword, the '매출처' customer kind, this form and Scope.Sacd;
            // the remaining arguments are passed empty or null.
            var r = CustSearchHelper.Search(
                kw,
                "매출처",
                "",
                this,
                null,
                Scope.Sacd,
                null);
            // A null result leaves both boxes as they were.
            if (r == null) return;
            // The name must be written before the code. Setting txtCustNm.Text fires
            // txtCustNm_TextChanged, which clears txtCustCd, so the reverse order would leave the
            // code empty.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE003.DoCustSearch", ex); }
    }

    /// <summary>입력값이 거래처 코드 또는 상호에 포함되는지 COUNT 조회</summary>
    private bool CustExists(string kw)
    {
        // A blank or whitespace keyword counts as no match and runs no query.
        if (string.IsNullOrWhiteSpace(kw)) return false;
        try
        {
            using var d = OpenDb();
            // Matches either an exact customer code or a name containing the keyword. Results are
            // limited to the current business number and to customers whose custgb_030 is '매출처' or
            // '매출입'. For example, keyword "A1" matches code "A1" and any name containing "A1".
            int cnt = d.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM WJ030 " +
                "WHERE saup_030 = @S " +
                " AND (custcd_030 = @K OR sangho_030 LIKE @KL) " +
                " AND (custgb_030 = '매출처' OR custgb_030 = '매출입')",
                new { S = DbSaup, K = kw, KL = "%" + kw + "%" });
            // Any positive count is enough; the matching rows themselves are fetched later by
            // CustSearchHelper.
            return cnt > 0;
        }
        catch { return true; }
    }

    // =========================================================
    // ProSearch  —  조회실행
    //      ① 기초잔액 + 일자별 집계 : 로그인 API 또는 Core 서비스
    //      ② dgv 일자별 행 + 누적 잔액
    //      ③ dgvHap 합계 1행
    // =========================================================
    private void ProSearch()
    {
        // Month and day are left-padded to two digits, then the three boxes are joined and
        // left-padded to 8 characters. Example: "2025" + "1" + "5" gives "20250105".
        string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // Built with the same padding as the start date, so a typed day "7" becomes "07".
        string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // An empty code means no customer filter. The code is only set from a picker result and is
        // cleared whenever the name is edited.
        string custCd = txtCustCd.Text.Trim();
        string buseCd = GetBuseCd();
        string carCd = GetCarCd();
        string saup = DbSaup;

        // Starts at zero and is replaced by the opening balance from the result. It then carries
        // the running balance shown in the last column of every row and in the totals row.
        decimal baLance = 0;    // 원본 vLance : 누적잔액

        try
        {
            // The wait cursor is restored in finally on every exit, including the early return
            // when the scope rejects the query.
            Cursor = Cursors.WaitCursor;
            // Both grids are emptied before the scope check and the data call, so a rejected or
            // failed search leaves them blank rather than showing earlier results.
            dgv.Rows.Clear();
            dgvHap.Rows.Clear();

            // Blank codes are sent as null rather than as empty strings.
            var q = new LedgerQuery
            {
                Saup = saup,
                StartYmd = stYmd,
                EndYmd = edYmd,
                CustCd = custCd.Length > 0 ? custCd : null,
                Buse = buseCd.Length > 0 ? buseCd : null,
                Car = carCd.Length > 0 ? carCd : null,
            };
            // Scope.Apply receives the query and this form. When it returns false, nothing is
            // loaded and the grids stay empty.
            if (!Scope.Apply(q, this, Text)) return; // 담당자 범위 밖

            // The API is used only when the client is logged in and no delivery department is
            // chosen. With a delivery department, or when not logged in, the local SalesService
            // reads through DbProvider instead. The API call is waited on synchronously, so the UI
            // thread blocks until it returns.
            Sale003Result res = QuatafenApiClient.Instance.IsLoggedIn && carCd.Length == 0
                ? QuatafenApiClient.Instance.GetSaleDailyByCustAsync(q).GetAwaiter().GetResult()
                : new global::SylaFen.Core.Services.SalesService(new global::SylaFen.Core.Data.SalesRepository(DbProvider)).GetDailyByCust(q);

            // In the opening row the date column reads 기초, the eleven amount columns are blank,
            // and only the last column shows this balance.
            baLance = res.OpeningBalance;

            // BEGIN  기초
            dgv.Rows.Add(
                "기초", "", "", "", "", "", "", "", "", "", "", "",
                FmtN(baLance));
            // 기초행 색상
            dgv.Rows[0].DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);

            // 합계 누적용
            decimal[] sum = new decimal[9]; // slamt, slvat, slhap, bphap, slcash, slcard, slbank, slbill, halin

            // Each row adds sales and returns, then subtracts cash, card, bank, bill and discount.
            // For example, an opening balance of 1,000 with slhap 500, bphap 0, slcash 200 and
            // halin 50 gives 1,000 + 500 - 200 - 50 = 1,250 on that row, and the next row starts
            // from 1,250.
            foreach (var r in res.Rows)
            {
                // Null amounts count as zero, both in the balance and in the sums.
                decimal vSLHap = r.slhap.GetValueOrDefault(0);
                decimal vBPHap = r.bphap.GetValueOrDefault(0);
                decimal vSLcash = r.slcash.GetValueOrDefault(0);
                decimal vSLcard = r.slcard.GetValueOrDefault(0);
                decimal vSLbank = r.slbank.GetValueOrDefault(0);
                decimal vSLbill = r.slbill.GetValueOrDefault(0);
                decimal vHalin = r.halin.GetValueOrDefault(0);
                baLance += vSLHap + vBPHap - vSLcash - vSLcard - vSLbank - vSLbill - vHalin;

                // 일자 포맷 (yyyyMMdd → MM-dd, Mid(rs("ymd"),5,2))
                string ymd = (r.ymd_320 ?? "").Trim();
                // Only month and day are shown, and any value shorter than 8 characters is shown
                // unchanged. The full value is kept in the row Tag for the double-click.
                string ymdShow = ymd.Length >= 8
                    ? ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2)
                    : ymd;

                // The thirteen values must stay in the order of the thirteen columns added in
                // InitializeComponent_Impl. 순매출 is sales plus returns, and 수금합 is the four
                // collection amounts added together.
                int idx = dgv.Rows.Add(
                    ymdShow,
                    FmtN(r.slamt),
                    FmtN(r.slvat),
                    FmtN(vSLHap),
                    FmtN(vBPHap),
                    FmtN(vSLHap + vBPHap),           // 매출합
                    FmtN(vSLcash), FmtN(vSLcard), FmtN(vSLbank), FmtN(vSLbill),
                    FmtN(vSLcash + vSLcard + vSLbank + vSLbill), // 수금합 (현금+카드+은행+어음 합계)
                    FmtN(vHalin),
                    FmtN(baLance));

                // 원장 이동용 일자(yyyyMMdd)
                dgv.Rows[idx].Tag = ymd;

                // 합계 누적
                sum[0] += r.slamt.GetValueOrDefault(0);
                sum[1] += r.slvat.GetValueOrDefault(0);
                sum[2] += vSLHap;
                sum[3] += vBPHap;
                sum[4] += vSLcash;
                sum[5] += vSLcard;
                sum[6] += vSLbank;
                sum[7] += vSLbill;
                sum[8] += vHalin;
            }

            // 합계(하단 분리 그리드 1행)
            dgvHap.Rows.Add(
                FmtN(sum[0]), FmtN(sum[1]),
                FmtN(sum[2]), FmtN(sum[3]),
                FmtN(sum[2] + sum[3]),
                FmtN(sum[4]), FmtN(sum[5]), FmtN(sum[6]), FmtN(sum[7]),
                FmtN(sum[4] + sum[5] + sum[6] + sum[7]),
                FmtN(sum[8]),
                FmtN(baLance));
            // The row just added has twelve values for the twelve columns from 공급가 to 현미수, and its
            // last cell is the final running balance, not a sum. The label goes on the last row,
            // which is the only row because the grid was cleared at the start.
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

            // Subtracting 1 leaves out the opening row, so the count equals the number of daily
            // rows returned.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count - 1:#,##0}일자  /  현잔액 {baLance:N0}";
        }
        catch (Exception ex)
        {
            // Errors are logged and shown to the user. Rows added before the failure stay in the
            // grid.
            ErrorLogger.Log("frmSALE003.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// 상세 행을 더블클릭하면 해당 일자·거래처의 원장 폼을 연다.
    /// 현재 조건(일자/거래처)을 같은 MDI에 귀속된 원장 폼에 넘긴다.
    /// </summary>
    private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // Rejects header clicks, whose row index is -1.
        if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;

        // ProSearch에서 YYYYMMDD를 Tag에 넣어 둔 값
        string ymd = (dgv.Rows[e.RowIndex].Tag ?? "").ToString()!.Trim();
        string custCd = txtCustCd.Text.Trim();
        // The opening row has no Tag, so it yields an empty string and is ignored. Nothing opens
        // either when no customer code is set, for example after a name was typed but never
        // picked.
        if (ymd.Length != 8 || custCd.Length == 0) return;

        // Nothing opens unless the MDI parent is a frmMain.
        var mdi = MdiParent as frmMain;
        if (mdi is null) return;

        // 1) 원장 프로그램을 연다.
        mdi.OpenMenuForm(LedgerProgId, LedgerProgNm);

        // 2) 그 프로그램에 귀속된 인스턴스에 조건을 넘긴다.
        foreach (Form f in mdi.MdiChildren)
        {
            // 원장 전용 폼만
            if (f is not frmSALE004 led4) continue;

            // 프로그램 ID(Tag)가 같은 것만
            if (!string.Equals((f.Tag ?? "").ToString()!.Trim(), LedgerProgId,
                StringComparison.OrdinalIgnoreCase)) continue;

            // The clicked day becomes both the start and the end of the ledger search, and the
            // customer code and name go along. The ledger therefore shows just that day for that
            // customer.
            string sy = ymd.Substring(0, 4), sm = ymd.Substring(4, 2), sd = ymd.Substring(6, 2);
            led4.SearchFrom(sy, sm, sd, sy, sm, sd, custCd, txtCustNm.Text.Trim());
            // Only the first matching ledger instance receives the conditions.
            break;
        }
    }

    /// <summary>이동할 원장 프로그램 — 공급 화면(frmBUYER003)에서 재정의</summary>
    protected virtual string LedgerProgId => "FRMSALE004";
    /// <summary>
    /// Together with LedgerProgId, selects the menu entry opened on double-click. The loop in
    /// dgv_CellDoubleClick only accepts frmSALE004 instances whose Tag equals LedgerProgId.
    /// </summary>
    protected virtual string LedgerProgNm => "매출처원장";

    /// <summary>숫자 출력 규칙(VB 원본과 동일)</summary>
    private static string FmtN(decimal? v)
        => v is null || v == 0 ? "" : v.Value.ToString("#,##0.##");
    /// <summary>
    /// Zero prints as blank. Other values get thousands separators and at most two decimals: 1234.5
    /// gives "1,234.5", 1234.567 gives "1,234.57", and -300 gives "-300". The nullable overload
    /// also prints null as blank.
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>필터 요약 문자열 (인쇄 머릿글용)</summary>
    private string BuildCond()
    {
        string c = (cboCarCd.Text ?? "").Trim();
        return
            $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ " +
            $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}" +
            (c.Length > 0 ? "   배송부서: " + c : "") +
            $"   거래처: {txtCustCd.Text} {txtCustNm.Text} ]";
    }

    /// <summary>인쇄·엑셀 공용 — 조회기간만 분리</summary>
    private string BuildPeriodStr()
    {
        // Month and day are left-padded to two digits, so "3" and "7" become "03" and "07". The
        // year is used as typed.
        string sy = txtStYY.Text.Trim();
        string sm = txtStMM.Text.Trim().PadLeft(2, '0');
        string sd = txtStDD.Text.Trim().PadLeft(2, '0');
        string ey = txtEdYY.Text.Trim();
        string em = txtEdMM.Text.Trim().PadLeft(2, '0');
        string ed = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{sy}-{sm}-{sd} ~ {ey}-{em}-{ed}";
    }

    /// <summary>
    /// 인쇄·엑셀 공용 — 조회기간을 뺀 필터 조건만.
    /// 보기 제한 안내는 공통 접미에서 이어 붙인다(Scope.AppendTo).
    /// </summary>
    private string BuildOptionStr() => Scope.AppendTo(BuildOptionStrCore());

    /// <summary>
    /// Always yields three parts joined by four spaces: 영업부서, 배송부서 and 매출처, each shown as 전체 when
    /// empty. The department parts use the full combo text, code and name, not the code alone. The
    /// customer part is "name (code)" when both are set, otherwise whichever one is present.
    /// </summary>
    private string BuildOptionStrCore()
    {
        var parts = new List<string>();

        string buse = (cboBuseCd.Text ?? "").Trim();
        string nm = (txtCustNm.Text ?? "").Trim();
        string cd = (txtCustCd.Text ?? "").Trim();
        parts.Add("영업부서 : " + (buse.Length > 0 ? buse : "전체"));

        string car = (cboCarCd.Text ?? "").Trim();
        parts.Add("배송부서 : " + (car.Length > 0 ? car : "전체"));

        if (nm.Length > 0 || cd.Length > 0)
        {
            string label = (cd.Length > 0 && nm.Length > 0) ? nm + " (" + cd + ")"
                         : nm.Length > 0 ? nm : cd;
            parts.Add("매출처 : " + label);
        }
        else
        {
            parts.Add("매출처 : 전체");
        }
        return string.Join("    ", parts);
    }

    // ─────────────────────────────────────────────────────────────
    // 단축 버튼 핸들러
    // ─────────────────────────────────────────────────────────────
    private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
    /// <summary>
    /// Print and Excel take identical arguments. Rt swaps in buyer wording when BuyerView is true,
    /// and BuyerView itself is also passed to the helper.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintSale003Report(this, dgv, dgvHap, Rt("매출처일별집계"), Rt(BuildPeriodStr()), Rt(BuildOptionStr()), BuyerView); }
    private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExportSale003(this, dgv, dgvHap, Rt("매출처일별집계"), Rt(BuildPeriodStr()), Rt(BuildOptionStr()), BuyerView); }
    /// <summary>
    /// Opens the shared printer setup dialog with this form as the argument.
    /// </summary>
    private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
    private void btnClose_Click(object sender, EventArgs e) { Close(); }

    // =========================================================
    // TextBox 포커스/Enter 핸들러 — Enter = 다음 칸
    // =========================================================

    /// <summary>위치 확인 Enter — 마지막 칸에서 조회실행, 그렇지 않으면 다음 칸으로 이동</summary>
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Only Enter is handled; other keys reach the box normally.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;

        // 거래처 보기 제한 — 날짜만 남긴 화면에서는 거래처 칸이 없으므로
        // 마지막 날짜 칸(dd)에서 곧바로 조회를 실행한다.
        if (Scope.HasFixCust && sender == txtEdDD)
        {
            // Under a fixed customer the customer boxes are locked, so Enter on the end-day box
            // searches at once instead of moving on.
            ProSearch();
            return;
        }

        // Enter follows this order: start year, month, day, end year, month, day, customer name,
        // customer code. This handler is not attached to txtCustNm, so Enter there goes to
        // txtCustNm_KeyDown instead.
        var seq = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
        for (int i = 0; i < seq.Length; i++)
        {
            if (sender == seq[i])
            {
                // Enter on the code box, the last entry, runs the search. The i + 1 bound keeps
                // focus from moving past the end of the list.
                if (sender == txtCustCd)
                {
                    ProSearch();
                }
                else if (i + 1 < seq.Length)
                {
                    // Selecting the content lets the next value be typed straight over it.
                    seq[i + 1].Focus();
                    seq[i + 1].SelectAll();
                }
                return;
            }
        }
    }

    /// <summary>포커스 진입 시 TextBox 전체선택  (원본 GotFocus 동작)</summary>
    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke, so it runs after the Enter event has finished
        // rather than inside it.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // =========================================================
    // 창 설정  (위치/크기 = 레지스트리 저장)
    // =========================================================
    private void SaveSettings()
    {
        // CreateSubKey opens or creates the per-class key under HKEY_CURRENT_USER. Any registry
        // error is swallowed and not raised to the caller.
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
    /// If the key is missing, the form keeps the 1500 x 800 size from InitializeComponent_Impl. If
    /// the key exists, each absent value falls back to its own default.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int sw = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
            int sh = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
            int sl = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
            int st = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
            // Width and height are raised to MinimumSize, so a stored width of 1000 becomes 1300;
            // the position is applied as stored.
            SetBounds(sl, st, Math.Max(sw, MinimumSize.Width),
                             Math.Max(sh, MinimumSize.Height));
        }
        catch { }
    }

    // ─────────────────────────────────────────────────────────────
    // InitializeComponent 구현
    //   AutoScaleMode.None 강제 이유?  VB Twips÷15 환산이 1:1 px 매핑
    // ─────────────────────────────────────────────────────────────
    private void InitializeComponent_Impl()
    {
        // ── ToolStrip 버튼 ───────────────────────────────────────
        tsMain = new ToolStrip();
        // Each assignment goes through a property setter at the end of the class. Where that
        // setter wires events, the new control gets its handlers here.
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        // ── 상단 검색 패널 ─ VB SSTab1Frame1 ────────────────────
        pnlSearch = new Panel();
        txtStYY = new TextBox();
        txtStMM = new TextBox();
        txtStDD = new TextBox();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        // The date-picker buttons are handed to the layout helper; their setters attach no
        // handlers.
        btnStPick = new Button();
        btnEdPick = new Button();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        cboBuseCd = new ComboBox();
        cboCarCd = new ComboBox();

        // ── 두 그리드 ────────────────────────────────────────────
        dgvHap = new DataGridView();
        splitter = new Splitter();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // 메인 폼 — 크기/색상/폰트
        // ──────────────────────────────────────────────────
        Text = "매출처일별집계";
        // Tag holds the program ID. dgv_CellDoubleClick identifies the ledger form by its Tag in
        // the same way.
        Tag = "FRMSALE003";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1300, 700);
        KeyPreview = true;
        Size = new Size(1500, 800);

        // ── ToolStrip ────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);

        // 기본 렌더러는 btn.BackColor 를 무시하므로 DarkRenderer 사용
        tsMain.Renderer = new DarkRenderer();

        // The captions name the shortcut keys; F6, F9, F10 and Escape are handled in
        // ProcessCmdKey.
        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

        // Separators split the toolbar into three groups: search, then print, setup and Excel,
        // then close.
        tsMain.Items.AddRange(new ToolStripItem[]{
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(),
            btnClose
        });

        // ── 상단 조건 행 ─────────────────────────────────────────
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 줄1: 조회기간 / 영업부서 / 배송부서 / 매출처
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD,
            txtEdYY, txtEdMM, txtEdDD,
            btnStPick, btnEdPick);

        // 영업부서
        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        // The fields sit on one row at x 0, 328, 462 and 596. The last argument, 134, equals the
        // step between consecutive positions: 328 + 134 = 462 and 462 + 134 = 596.
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서",
            328, 1, 23, cboBuseCd, 134);

        // 배송부서
        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서",
            462, 1, 23, cboCarCd, 134);

        // 보기 범위에 따라 부서 콤보 칸을 숨긴다.
        SaleReportHelper.HideDeptInline(this, () => Scope,
                                        pnlSearch, cboBuseCd, cboCarCd);

        // 매출처 (상호 + 코드)
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처",
            596, 1, 23,
            txtCustNm, txtCustCd, btnPickCust,
            200, 60);

        // One row high, matching the single row of fields placed above.
        pnlSearch.Height = 48;

        // ── 합계 그리드 (하단 분리) ─ VB SFlexHap ───────────────
        ConfigGrid(dgvHap, rowH: 30);
        // Docked to the bottom, with 60 pixels holding the 28-pixel header and one 30-pixel row.
        dgvHap.Dock = DockStyle.Bottom;
        dgvHap.Height = 60;

        // Has no 일자 column, so this grid holds twelve columns against dgv's thirteen.
        dgvHap.Columns.Add(NewCol("공급가", 115, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("부가세", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출", 115, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("반품", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("순매출", 115, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현금", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("카드", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("은행", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("어음", 80, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("수금합", 115, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
        // 셀 색상/스타일
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        // 컬럼 정렬 제거
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 스플리터 ─────────────────────────────────────────────
        splitter.Dock = DockStyle.Bottom;
        splitter.Height = 4;
        splitter.BackColor = Color.FromArgb(180, 190, 220);

        // ── 그리드 ───────────────────────────────────────────────
        ConfigGrid(dgv, rowH: 30);
        // Fill takes whatever space the docked toolbar, panel, totals grid, splitter and status
        // bar leave. The dgv property setter attaches no handler, so the double-click handler is
        // wired directly below.
        dgv.Dock = DockStyle.Fill;
        // 더블클릭 → 해당 일자의 거래처 원장(Sale004)
        dgv.CellDoubleClick += dgv_CellDoubleClick;

        // VB SFlex 13 컬럼  (일자 / 공급가 / 부가세 / ... / 현미수)
        dgv.Columns.Add(NewCol("일자", 70, ContentAlignment.MiddleCenter));
        // The columns after 일자 mirror dgvHap's twelve columns. ProSearch writes values by
        // position, so a change here needs the same change there and in the row values.
        dgv.Columns.Add(NewCol("공급가", 115, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출", 115, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("반품", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("순매출", 115, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현금", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("카드", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("은행", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("어음", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금합", 115, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));

        dgv.DefaultCellStyle.ForeColor = Color.Black;

        // ── StatusBar ───────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Controls 순서  (Dock 충돌 방지)  ────────────────────
        // Dock=Fill 우선 등록 → 이후 Dock 컨트롤이 남은 영역 분배
        // 마지막에 add 된 게 가장 바깥쪽으로 분배됨
        Controls.Add(dgv);
        Controls.Add(splitter);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 날짜 입력 3개를 '2025 - 01 - 01' 형태로 묶는다.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── 파생 유틸 멤버 ─────────────────────────────────────────
    /// <summary>공통 DataGridView 스타일 설정</summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        // Applied to both grids with the same row height.
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;   // VB SFlex 행 숫자 줄 숨김
        // Users can neither add nor delete rows, and the grid is read-only, so rows come only from
        // ProSearch.
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        // 행 전체 선택 · 단일 선택 · 읽기 전용
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10, FontStyle.Bold); // 본문 굵게 (Bold)
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        // Turned off so the header background and text colours set below are used instead of the
        // system style.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;

        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        // The header font comes from AppFontManager, while the cells use the fixed font set above.
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>DataGridView 컬럼 헬퍼</summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment becomes
        // MiddleLeft.
        DataGridViewContentAlignment aln = DataGridViewContentAlignment.MiddleLeft;
        if (align == ContentAlignment.MiddleCenter)
            aln = DataGridViewContentAlignment.MiddleCenter;
        else if (align == ContentAlignment.MiddleRight)
            aln = DataGridViewContentAlignment.MiddleRight;

        var cellStyle = new DataGridViewCellStyle
        {
            Alignment = aln,
            ForeColor = Color.Black
        };

        // A label column gets a tinted background and a bold font on its cells.
        if (isLabel)
        {
            cellStyle.BackColor = Color.FromArgb(230, 235, 248);
            cellStyle.Font = new Font("굴림", 10, FontStyle.Bold);
        }

        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = cellStyle
        };
    }

    /// <summary>ToolStripButton 일괄 초기화</summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        // AutoSize is turned off so the fixed 110 x 36 size holds. BackColor shows because the
        // toolbar uses DarkRenderer.
        btn.Text = txt;
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    // ─────────────────────────────────────────────────────────────
    // Dispose / InitializeComponent  ( VB 표준 패턴 )
    // ─────────────────────────────────────────────────────────────
    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        // Disposes the components container only when disposing is true. base.Dispose runs in
        // finally even if that call throws.
        try
        {
            if (disposing && components != null)
                components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    /// <summary>
    /// Empty body; InitializeComponent_Impl does the real setup.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent() { }

    // ─────────────────────────────────────────────────────────────
    // 이벤트 연결 컨트롤 속성  (WithEvents 패턴)
    // ─────────────────────────────────────────────────────────────
    private ToolStrip _tsMain = default!;
    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    /// <summary>
    /// The setter detaches Click from the current button before replacing it and attaches it to the
    /// new one, so a replaced button keeps no handler from this form. Synchronized locks the
    /// instance around each get and set, and the properties below follow the same pattern.
    /// </summary>
    private ToolStripButton _btnSearch = default!;
    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton _btnPrint = default!;
    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton _btnExcel = default!;
    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton _btnPrintSetup = default!;
    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton _btnClose = default!;
    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnClose;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    // 매출기간 시작 년/월/일 (VB fmtDate(0) / (1) / (2))
    private TextBox _txtStYY = default!;
    private TextBox txtStYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtStYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStYY != null)
            {
                _txtStYY.KeyDown -= ymd_KeyDown;
                _txtStYY.Enter -= txt_Enter;
            }
            _txtStYY = value;
            if (_txtStYY != null)
            {
                // The six date boxes share ymd_KeyDown for Enter navigation and txt_Enter for
                // select-on-focus.
                _txtStYY.KeyDown += ymd_KeyDown;
                _txtStYY.Enter += txt_Enter;
            }
        }
    }

    private TextBox _txtStMM = default!;
    private TextBox txtStMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtStMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown -= ymd_KeyDown;
                _txtStMM.Enter -= txt_Enter;
            }
            _txtStMM = value;
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown += ymd_KeyDown;
                _txtStMM.Enter += txt_Enter;
            }
        }
    }

    private TextBox _txtStDD = default!;
    private TextBox txtStDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtStDD;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown -= ymd_KeyDown;
                _txtStDD.Enter -= txt_Enter;
            }
            _txtStDD = value;
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown += ymd_KeyDown;
                _txtStDD.Enter += txt_Enter;
            }
        }
    }

    // 매출기간 종료 년/월/일 (VB fmtDate(3) / (4) / (5))
    private TextBox _txtEdYY = default!;
    private TextBox txtEdYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtEdYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown -= ymd_KeyDown;
                _txtEdYY.Enter -= txt_Enter;
            }
            _txtEdYY = value;
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown += ymd_KeyDown;
                _txtEdYY.Enter += txt_Enter;
            }
        }
    }

    private TextBox _txtEdMM = default!;
    private TextBox txtEdMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtEdMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown -= ymd_KeyDown;
                _txtEdMM.Enter -= txt_Enter;
            }
            _txtEdMM = value;
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown += ymd_KeyDown;
                _txtEdMM.Enter += txt_Enter;
            }
        }
    }

    private TextBox _txtEdDD = default!;
    private TextBox txtEdDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtEdDD;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown -= ymd_KeyDown;
                _txtEdDD.Enter -= txt_Enter;
            }
            _txtEdDD = value;
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown += ymd_KeyDown;
                _txtEdDD.Enter += txt_Enter;
            }
        }
    }

    // 달력 팝업 버튼
    private Button _btnStPick = default!;
    private Button btnStPick
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnStPick;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _btnStPick = value;
    }

    private Button _btnEdPick = default!;
    private Button btnEdPick
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnEdPick;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _btnEdPick = value;
    }

    // 매출처 상호 검색
    private TextBox _txtCustNm = default!;
    private TextBox txtCustNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustNm;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                _txtCustNm.Enter -= txt_Enter;
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                // The name box has its own KeyDown handler for the lookup and a TextChanged
                // handler that clears the code, rather than ymd_KeyDown.
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
                _txtCustNm.TextChanged += txtCustNm_TextChanged;
                _txtCustNm.Enter += txt_Enter;
            }
        }
    }

    // 매출처 코드
    private TextBox _txtCustCd = default!;
    private TextBox txtCustCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustCd != null)
            {
                _txtCustCd.KeyDown -= ymd_KeyDown;
                _txtCustCd.Enter -= txt_Enter;
            }
            _txtCustCd = value;
            if (_txtCustCd != null)
            {
                // The code box uses ymd_KeyDown, where Enter runs ProSearch as the last stop in
                // the sequence.
                _txtCustCd.KeyDown += ymd_KeyDown;
                _txtCustCd.Enter += txt_Enter;
            }
        }
    }

    // 매출처 돋보기
    private Button _btnPickCust = default!;
    private Button btnPickCust
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPickCust;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
            _btnPickCust = value;
            if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
        }
    }

    /// <summary>
    /// The department combo and both grids wire no events in their setters. The grid's double-click
    /// is attached in InitializeComponent_Impl.
    /// </summary>
    private ComboBox _cboBuseCd = default!;
    private ComboBox cboBuseCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboBuseCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboBuseCd = value;
    }

    private DataGridView _dgvHap = default!;
    private DataGridView dgvHap
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgvHap;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgvHap = value;
    }

    private DataGridView _dgv = default!;
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgv;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }
}
