/*
 * Shows one customer's daily sales report for a chosen day: item lines for the period in the upper
 * grid, and a two-row daily and month-to-date summary in the lower grid. ProSearch reads the year,
 * month and day boxes and a customer code. It checks them against Scope and gets a
 * CarSale001Result through FetchReport, from the API client when logged in and from a local
 * repository otherwise. It then fills both grids. The customer name box runs a lookup that writes
 * the code and starts ProSearch itself. Print and Excel pass both grids with header text from
 * BuildSaleYmd and BuildCustDisplay, and window bounds are stored per form type under the current
 * user's registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 매출일보(일일매출조회).
///   - 상단 명세: 12열 (품번/품명/규격/단위/수량/단가/공급가/부가세/매출합계/구분/과세/참고사항)
///   - 하단 합계: 가로형 2행 일계 / 월계, 8열 — 구분, 전미수, 공급가, 부가세, 매출액, 수금액, 할인액, 현미수
/// 로그인 상태면 API 서버, 아니면 직접 DB 로 조회한다.
/// </summary>
public class frmCARSALE028 : Form
{
    /// <summary>
    /// The key ends with the runtime type name, so a subclass stores its window bounds under its
    /// own key instead of sharing this one.
    /// </summary>
    private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;
    /// <summary>
    /// Stays false until Shown, so Resize events raised while the form is built and RestoreSettings
    /// applies bounds in Load are not written back to the registry.
    /// </summary>
    private bool _formShown;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStrip tsMain;
    private System.Windows.Forms.ToolStripButton btnSearch;
    private System.Windows.Forms.ToolStripButton btnPrint;
    private System.Windows.Forms.ToolStripButton btnExcel;
    private System.Windows.Forms.ToolStripButton btnPrintSetup;
    private System.Windows.Forms.ToolStripButton btnClose;
    private System.Windows.Forms.Panel pnlSearch;
    private System.Windows.Forms.TextBox txtYY;
    private System.Windows.Forms.TextBox txtMM;
    private System.Windows.Forms.TextBox txtDD;
    private System.Windows.Forms.Button btnDatePick;
    private System.Windows.Forms.TextBox txtCustNm;
    private System.Windows.Forms.TextBox txtCustCd;
    private System.Windows.Forms.Button btnPickCust;
    private System.Windows.Forms.DataGridView dgv;
    private System.Windows.Forms.DataGridView dgvHap;
    private System.Windows.Forms.Splitter splitter;
    private System.Windows.Forms.StatusStrip stBar;
    private System.Windows.Forms.ToolStripStatusLabel lblStatus;

    private readonly System.Drawing.Color TbColorSearch     = System.Drawing.Color.FromArgb(0, 100, 180);
    private readonly System.Drawing.Color TbColorPrint      = System.Drawing.Color.FromArgb(80, 90, 120);
    private readonly System.Drawing.Color TbColorExcel      = System.Drawing.Color.FromArgb(0, 130, 80);
    private readonly System.Drawing.Color TbColorPrintSetup = System.Drawing.Color.FromArgb(80, 90, 120);
    private readonly System.Drawing.Color TbColorClose      = System.Drawing.Color.FromArgb(180, 60, 60);

    /// <summary>
    /// Starts as SalesScope.None. It decides whether the customer boxes are locked, which code
    /// ProSearch uses and whether a search is allowed.
    /// </summary>
    internal SalesScope Scope { get; set; } = SalesScope.None;

    public frmCARSALE028()
    {
        InitializeComponent();
        // The empty designer method runs first, and then the code-built layout creates every
        // control before the event handlers below can touch them.
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        RestoreSettings();
        // Runs after RestoreSettings and before the date boxes are filled. Scope can lock the
        // customer name, code and picker button when a customer is fixed.
        Scope.LockCustInputs(txtCustNm, txtCustCd, btnPickCust);
        InitDateInputs();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;

        // 폰트 적용 — Shown에서
        AppFontManager.Apply(this);

        txtCustNm.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, because they would not describe the normal window.
        // The menu tab is removed only when the MDI parent is a frmMain.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Saves on every resize once the form has been shown, but skips the minimized state for
        // the same reason as FormClosed.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ===================== 키보드 =====================
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // These keys are handled at the form level before any focused control sees them. Returning
        // true consumes the key, so F6 in a text box does not also reach that box. F9 and F10 call
        // the same helpers with the same arguments as the Print and Excel buttons.
        switch (keyData)
        {
            case Keys.F6: // 조회
                ProSearch();
                return true;
            case Keys.F9: // 인쇄
                GridReportHelper.PrintSale001Report(this, dgv, dgvHap,
                    "매출일보", BuildSaleYmd(), BuildCustDisplay(), false, false);
                return true;
            case Keys.F10: // 엑셀
                GridReportHelper.ExcelExportSale001(this, dgv, dgvHap,
                    "매출일보", BuildSaleYmd(), BuildCustDisplay(), false);
                return true;
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDateInputs()
    {
        // Defaults the search to today. The day box holds two digits, so ProSearch builds the
        // current month from the 1st up to today.
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    // ===================== 매출처 =====================
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter = 매출처 검색
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }

        // F1 = 매출처 검색
        if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); return; }
    }

    /// <summary>
    /// Any edit to the name, whether typed or set in code, clears the code. A stale code therefore
    /// never stays beside a changed name, and DoCustSearch must write the code after the name.
    /// </summary>
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // 매출처명을 바꾸면 선택 코드도 비움
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e)
    {
        // [F1] 버튼 = 매출처 검색
        DoCustSearch();
    }

    /// <summary>
    /// 매출처 검색 — 매출처를 선택하면 명세를 자동 조회한다.
    /// </summary>
    private void DoCustSearch()
    {
        // A fixed customer from Scope disables the lookup entirely. An empty name only returns
        // focus to the box and shows no message.
        if (Scope.HasFixCust) return;
        string nm = (txtCustNm.Text ?? "").Trim();
        if (nm.Length == 0) { txtCustNm.Focus(); return; }

        try
        {
            // A null result means no customer matched. The code is cleared and the name is
            // selected so the user can retype it.
            var sel = SearchCust(nm);
            if (sel == null)
            {
                MessageBox.Show("등록된 매출처가 아닙니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCustCd.Text = "";
                txtCustNm.SelectAll();
                return;
            }

            // The name is set before the code. TextChanged clears the code whenever the name
            // changes, so the code is set afterwards.
            txtCustNm.Text = sel.Name;   // 정식 매출처명으로 교체
            txtCustCd.Text = sel.Code;
            // A successful pick runs the report straight away with the newly set code.
            ProSearch();
        }
        catch (Exception ex)
        {
            // Errors from the lookup or the search it starts are only logged here. ProSearch shows
            // its own message for failures it catches.
            ErrorLogger.Log("frmCARSALE028.DoCustSearch", ex);
        }
    }
    private void txtCustCd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter in the code box searches with the code as it stands, without a name lookup.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
    }

    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves year to month to day to customer name, selecting each box's text so the next
        // keystroke replaces it.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
    }
    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtDD.Focus(); txtDD.SelectAll(); }
    }
    private void txtDD_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCustNm.Focus(); }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so it runs after focus handling finishes. A mouse
        // click that gave focus would otherwise place the caret and drop the selection.
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ===================== 조회 =====================
    /// <summary>
    /// 조회 — 해당 월 1일 ~ 입력일자 기준으로 명세와 일계/월계 합계를 가져온다.
    /// </summary>
    private void ProSearch()
    {
        // 일자는 txtYY/txtMM/txtDD 로 분리 입력
        string yyyy = txtYY.Text.Trim();
        // Month and day are padded but not range-checked. A month of "3" becomes "03", while only
        // the year is tested for four digits.
        string mm   = txtMM.Text.Trim().PadLeft(2, '0');
        string dd   = txtDD.Text.Trim().PadLeft(2, '0');

        if (yyyy.Length != 4 || !int.TryParse(yyyy, out _))
        {
            MessageBox.Show("연도(YYYY)를 정확히 입력하여 주십시오.", Text);
            txtYY.Focus();
            return;
        }
        // An empty name box forces the code empty as well, so a leftover code cannot be searched
        // without a visible name.
        if (string.IsNullOrEmpty(txtCustNm.Text.Trim()))
            txtCustCd.Text = "";

        // Scope maps the typed code to the code actually queried. With a fixed customer it may
        // return that code even when the box is empty, and an empty result stops the search.
        string custCode = Scope.CustFor(txtCustCd.Text.Trim());
        if (custCode.Length == 0)
        {
            MessageBox.Show("매출처를 입력 후 조회하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCustNm.Focus();
            return;
        }
        // Scope.Check gets the form and its caption, so it can report a refusal itself. This
        // method simply returns when it says no.
        if (!Scope.Check(custCode, this, Text)) return;

        // Using "00" as the day gives an eight-digit key lower than any real day "01" to "31". A
        // period compared as YYYYMMDD text therefore starts at the 1st of the month.
        string startYmd = yyyy + mm + "00"; // 월 1일 ~ 입력일을 감싸기 위해
        string endYmd   = yyyy + mm + dd;
        string saup     = Saup;

        try
        {
            Cursor = Cursors.WaitCursor;
            // Both grids are cleared before the fetch. A failed or empty result leaves them empty
            // rather than showing the previous customer.
            dgv.Rows.Clear();
            dgvHap.Rows.Clear();

            var q = new LedgerQuery
            {
                Saup       = saup,
                StartYmd   = startYmd,
                EndYmd     = endYmd,
                CustCd     = custCode,
            };
            // Runs synchronously on the UI thread. The wait cursor stays until the result arrives,
            // and the finally block restores it on every exit, including the early return below.
            CarSale001Result res = FetchReport(q);

            decimal ipwol = res.Ipwol;
            var details = res.Details;
            // An empty detail list ends the search before any summary is built, even if the totals
            // or opening balance are non-zero.
            if (details.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // 명세 그리드 — 구분 "매출" / 과세 "과세" 는 빈칸으로 표시
            foreach (var d in details)
            {
                string gubun = (d.gubun ?? "").Trim();
                string vatgb = (d.vatgb ?? "").Trim();
                // The usual values (sale type "매출", taxed "과세") are shown blank, so only
                // exceptional rows stand out in these two columns.
                string gubunCell = (gubun == "매출") ? "" : gubun;
                string vatCell = (vatgb == "과세") ? "" : vatgb;

                dgv.Rows.Add(
                    (d.jpcd   ?? "").Trim(),
                    (d.jpnm   ?? "").Trim(),
                    (d.unit   ?? "").Trim(),
                    (d.danwi  ?? "").Trim(),
                    FmtN(d.eaqty),
                    FmtN(d.sleaga),
                    FmtN(d.amt),
                    FmtN(d.vat),
                    FmtN(d.hap),
                    gubunCell,
                    vatCell,
                    (d.memo ?? "").Trim()
                );
            }

            // 합계 — 일계 / 월계 한 행씩
            var day = res.DaySum;
            // Each day figure adds the sl amount to its bp counterpart. A null DaySum or a null
            // field counts as 0 through D.
            decimal d_amt = D(day?.slamt) + D(day?.slbpamt);
            decimal d_vat = D(day?.slvat) + D(day?.slbpvat);
            decimal d_hap = D(day?.slhap) + D(day?.bphap);
            decimal d_coll = D(day?.ibgum);
            decimal d_dc = D(day?.halin);
            // Closing receivable = opening + sales total − collected − discount. For example,
            // 100,000 + 55,000 − 30,000 − 5,000 = 120,000.
            decimal d_end = ipwol + d_hap - d_coll - d_dc;

            // The month row uses its own opening balance (WolIp), not Ipwol, and the same formula
            // applied to MonSum.
            decimal mipwol = res.WolIp;
            var month = res.MonSum;
            decimal m_amt = D(month?.slamt) + D(month?.slbpamt);
            decimal m_vat = D(month?.slvat) + D(month?.slbpvat);
            decimal m_hap = D(month?.slhap) + D(month?.bphap);
            decimal m_coll = D(month?.ibgum);
            decimal m_dc = D(month?.halin);
            decimal m_end = mipwol + m_hap - m_coll - m_dc;

            // Cell order must match the eight dgvHap columns built in InitializeComponent_Impl:
            // label, opening, supply, VAT, sales, collected, discount, closing.
            dgvHap.Rows.Add("일계",
                FmtN(ipwol), FmtN(d_amt), FmtN(d_vat), FmtN(d_hap), FmtN(d_coll), FmtN(d_dc), FmtN(d_end));
            dgvHap.Rows.Add("월계",
                FmtN(mipwol), FmtN(m_amt), FmtN(m_vat), FmtN(m_hap), FmtN(m_coll), FmtN(m_dc), FmtN(m_end));

            // The row count equals the detail count because users cannot add rows, so no
            // placeholder new row is counted.
            lblStatus.Text = $"  조회 완료 — 명세 {dgv.Rows.Count:#,##0}건  /  매출처 [{custCode}]  /  일자 {endYmd}";
        }
        catch (Exception ex)
        {
            // Any failure is logged and shown with its message. The grids stay cleared from the
            // start of the search.
            ErrorLogger.Log("frmCARSALE028.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Virtual members let a subclass change the business unit, the customer lookup and the data
    /// source while keeping the grid filling logic.
    /// </summary>
    protected virtual string Saup => AppGlobals.CarSaupCD;

    protected virtual CarCustResult SearchCust(string nm) => CarCustSearchHelper.SearchSales(nm, true);

    // 로그인 상태면 API 서버, 아니면 직접 DB 조회
    protected virtual CarSale001Result FetchReport(LedgerQuery q) => QuatafenApiClient.Instance.IsLoggedIn
        ? QuatafenApiClient.Instance.GetCarSaleDailyReportAsync(q).GetAwaiter().GetResult()
        : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetDailyReport(q);

    /// <summary>
    /// Treats a missing amount as zero so the summary arithmetic never deals with nulls.
    /// </summary>
    private static decimal D(decimal? v) => v ?? 0m;

    /// <summary>그리드 셀용: 0 은 빈칸, 나머지는 #,##0.##</summary>
    private static string FmtN(decimal? v)
        => (!v.HasValue || v.Value == 0m) ? "" : v.Value.ToString("#,##0.##");

    /// <summary>인쇄/엑셀 머리글용 조회일자 — YYYY-MM-DD.</summary>
    private string BuildSaleYmd()
    {
        // Uses the boxes as they are now, not the values of the last search. A year that is not
        // four characters, or a month or day longer than two, gives an empty header date.
        string yyyy = txtYY.Text.Trim();
        string mm   = txtMM.Text.Trim().PadLeft(2, '0');
        string dd   = txtDD.Text.Trim().PadLeft(2, '0');
        if (yyyy.Length == 4 && mm.Length == 2 && dd.Length == 2)
            return $"{yyyy}-{mm}-{dd}";
        return "";
    }

    /// <summary>인쇄/엑셀 머리글용 매출처 — "이름 (코드)" 또는 코드만(입력값 그대로).</summary>
    private string BuildCustDisplay()
    {
        string nm   = (txtCustNm.Text ?? "").Trim();
        string code = (txtCustCd.Text ?? "").Trim();
        // Shows "name (code)" when both boxes are filled, and otherwise whichever one is filled.
        if (nm.Length == 0 && code.Length == 0) return "";
        if (code.Length > 0 && nm.Length > 0) return nm + " (" + code + ")";
        return nm.Length > 0 ? nm : code;
    }

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    // ===================== 인쇄 / 엑셀 =====================
    private void btnPrint_Click(object? sender, EventArgs e)
    {
        GridReportHelper.PrintSale001Report(this, dgv, dgvHap,
            "매출일보", BuildSaleYmd(), BuildCustDisplay(), false, false);
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        GridReportHelper.ExcelExportSale001(this, dgv, dgvHap,
            "매출일보", BuildSaleYmd(), BuildCustDisplay(), false);
    }

    /// <summary>프린터 설정 — 공용 AppGlobals.ShowPrinterSetupDialog.</summary>
    private void btnPrintSetup_Click(object? sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ===================== 설정 저장/복원 =====================
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Any registry failure is swallowed, so
            // saving bounds never interrupts a resize or close.
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
            {
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
            {
                if (key == null) return;
                // The defaults apply only when the key exists but a value is missing. With no key
                // at all, the Size set in InitializeComponent_Impl stays.
                int w = Convert.ToInt32(key.GetValue("FORM_WIDTH",  1300));
                int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800));
                int l = Convert.ToInt32(key.GetValue("FORM_LEFT",   60));
                int t = Convert.ToInt32(key.GetValue("FORM_TOP",    60));
                // Width and height are clamped to MinimumSize, which is set before Load. A stored
                // width of 900 becomes 1100, and the position is used unchanged.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
        }
        catch { }
    }

    // =================================================================
    // UI 초기화 — 리소스 없이 모든 텍스트/아이콘을 코드로 구성.
    // =================================================================
    private void InitializeComponent_Impl()
    {
        // All controls are created before any event is wired or any property is set.
        this.tsMain          = new System.Windows.Forms.ToolStrip();
        this.btnSearch       = new System.Windows.Forms.ToolStripButton();
        this.btnPrint        = new System.Windows.Forms.ToolStripButton();
        this.btnExcel        = new System.Windows.Forms.ToolStripButton();
        this.btnPrintSetup   = new System.Windows.Forms.ToolStripButton();
        this.btnClose        = new System.Windows.Forms.ToolStripButton();
        this.pnlSearch       = new System.Windows.Forms.Panel();

        // --- 조회 입력: 매출일 [YYYY][ - ][MM][ - ][DD][달력] + 매출처[이름][코드][F1] ---
        this.txtYY          = new System.Windows.Forms.TextBox();
        this.txtMM          = new System.Windows.Forms.TextBox();
        this.txtDD          = new System.Windows.Forms.TextBox();
        this.btnDatePick    = new System.Windows.Forms.Button();
        this.txtCustNm      = new System.Windows.Forms.TextBox();
        this.txtCustCd      = new System.Windows.Forms.TextBox();
        this.btnPickCust    = new System.Windows.Forms.Button();

        this.dgv          = new System.Windows.Forms.DataGridView();
        this.dgvHap       = new System.Windows.Forms.DataGridView();
        this.splitter     = new System.Windows.Forms.Splitter();
        this.stBar        = new System.Windows.Forms.StatusStrip();
        this.lblStatus    = new System.Windows.Forms.ToolStripStatusLabel();

        // ---------- 이벤트 연결 ----------
        this.btnSearch.Click      += btnSearch_Click;
        this.btnPrint.Click       += btnPrint_Click;
        this.btnExcel.Click       += btnExcel_Click;
        this.btnPrintSetup.Click  += btnPrintSetup_Click;
        this.btnClose.Click       += btnClose_Click;
        this.txtYY.KeyDown        += txtYY_KeyDown;
        this.txtYY.Enter          += txt_Enter;
        this.txtMM.KeyDown        += txtMM_KeyDown;
        this.txtMM.Enter          += txt_Enter;
        this.txtDD.KeyDown        += txtDD_KeyDown;
        this.txtDD.Enter          += txt_Enter;
        this.txtCustNm.KeyDown    += txtCustNm_KeyDown;
        // TextChanged is wired here, so every later write to the name box, including
        // DoCustSearch's, clears the code box.
        this.txtCustNm.TextChanged += txtCustNm_TextChanged;
        this.txtCustNm.Enter      += txt_Enter;
        this.txtCustCd.KeyDown    += txtCustCd_KeyDown;
        this.txtCustCd.Enter      += txt_Enter;
        this.btnPickCust.Click    += btnPickCust_Click;

        this.SuspendLayout();

        // ---------- 폼 ----------
        this.Text            = "매출일보";
        this.Tag             = "FRMCARSALE028";
        this.BackColor       = System.Drawing.Color.FromArgb(240, 242, 248);
        this.AutoScaleMode   = System.Windows.Forms.AutoScaleMode.None;
        this.MinimumSize     = new System.Drawing.Size(1100, 700);
        // KeyPreview lets the form see keystrokes first. The shortcuts in ProcessCmdKey work
        // regardless.
        this.KeyPreview      = true;
        this.Size            = new System.Drawing.Size(1300, 800);

        // ---------- 툴바 ----------
        // ERP 기조색 51,68,100(#334464) + 버튼별 용도색.
        this.tsMain.BackColor   = System.Drawing.Color.FromArgb(51, 68, 100);
        this.tsMain.GripStyle   = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.tsMain.Renderer    = new DarkRenderer();

        // Print setup reuses the printer glyph. Close and Excel both get the cross glyph, since Ic
        // draws a cross for every kind other than S and P.
        this.SetTsBtn(this.btnSearch,    "조회(F6)",     Ic("S"), TbColorSearch);
        this.SetTsBtn(this.btnPrint,     "인쇄(F9)",     Ic("P"), TbColorPrint);
        this.SetTsBtn(this.btnExcel,     "엑셀(F10)",    Ic("X"), TbColorExcel);
        this.SetTsBtn(this.btnPrintSetup,"설정(F12)",    Ic("P"), TbColorPrintSetup);
        this.SetTsBtn(this.btnClose,     "종료(ESC)",    Ic("X"), TbColorClose);

        this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSearch, new System.Windows.Forms.ToolStripSeparator(),
            this.btnPrint, this.btnPrintSetup, this.btnExcel,
            new System.Windows.Forms.ToolStripSeparator(), this.btnClose,
        });

        // ---------- 조회 입력 패널 ----------
        this.pnlSearch.Dock      = System.Windows.Forms.DockStyle.Top;
        this.pnlSearch.Height    = 48;
        this.pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 매출일(YYYY [-] MM [-] DD [달력]) + 매출처([이름][코드][F1]) — 인라인
        SaleReportHelper.PlaceDateInline(this.pnlSearch, "매출일", 0, 1, 23,
            this.txtYY, this.txtMM, this.txtDD, this.btnDatePick);
        SaleReportHelper.PlaceCustInline(this.pnlSearch, "매출처", 152, 1, 23,
            this.txtCustNm, this.txtCustCd, this.btnPickCust, 200, 60, false);

        // ---------- 하단 합계 그리드 (가로형 2행, 고정 8열) ----------
        ConfigureCommonGrid(this.dgvHap, 30);
        // The summary grid is 88 pixels tall: 28 for the header and two 30-pixel rows.
        this.dgvHap.Dock   = System.Windows.Forms.DockStyle.Bottom;
        this.dgvHap.Height = 88;
        this.dgvHap.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn()
        {
            HeaderText = "구분", Width = 70,
            DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle()
            {
                Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(230, 235, 248),
            },
        });
        this.dgvHap.Columns.Add(NewCol("전미수", 140, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(NewCol("공급가", 130, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(NewCol("부가세", 120, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(NewCol("매출액", 140, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(NewCol("수금액", 130, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(NewCol("할인액", 120, System.Drawing.ContentAlignment.MiddleRight));
        // The closing balance column gets its own bold style, unlike the NewCol columns.
        this.dgvHap.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn()
        {
            HeaderText = "현미수", Width = 150,
            DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle()
            {
                Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
                ForeColor = System.Drawing.Color.Black,
                Font      = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold),
            },
        });
        this.dgvHap.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;

        // ---------- 분리선 ----------
        this.splitter.Dock      = System.Windows.Forms.DockStyle.Bottom;
        this.splitter.Height    = 4;
        this.splitter.BackColor = System.Drawing.Color.FromArgb(180, 190, 220);

        // ---------- 명세 그리드 (고정 12열) ----------
        ConfigureCommonGrid(this.dgv, 30);
        // Fill takes whatever space the docked toolbar, panel, status bar, summary grid and
        // splitter leave.
        this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dgv.Columns.Add(NewCol("품번",       90,  System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(NewCol("품명",       240, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(NewCol("규격",       90,  System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(NewCol("단위",       70,  System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(NewCol("수량",       80,  System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(NewCol("단가",       90,  System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(NewCol("공급가",     110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(NewCol("부가세",     90,  System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(NewCol("매출합계",   120, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(NewCol("구분",       70,  System.Drawing.ContentAlignment.MiddleCenter));
        this.dgv.Columns.Add(NewCol("과세",       60,  System.Drawing.ContentAlignment.MiddleCenter));
        this.dgv.Columns.Add(NewCol("참고사항",   180, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;

        // ---------- 상태바 ----------
        this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        this.stBar.SizingGrip = false;
        this.lblStatus.ForeColor = System.Drawing.Color.White;
        this.lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        this.lblStatus.AutoSize = true;
        this.lblStatus.Spring = true;
        this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.stBar.Items.Add(this.lblStatus);

        // ---------- 폼에 컨트롤 추가 ----------
        this.Controls.Add(this.dgv);
        this.Controls.Add(this.splitter);
        this.Controls.Add(this.dgvHap);
        this.Controls.Add(this.pnlSearch);
        this.Controls.Add(this.tsMain);
        this.Controls.Add(this.stBar);

        // 날짜(YYYY/MM/DD) 입력 보조
        DateInputFormatter.Attach(this.txtYY, this.txtMM, this.txtDD);

        this.ResumeLayout(false);
        this.PerformLayout();
    }

    // ---------- 그리드 공통 설정 ----------
    private void ConfigureCommonGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor    = System.Drawing.Color.White;
        g.BorderStyle        = System.Windows.Forms.BorderStyle.None;
        g.RowHeadersVisible  = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode      = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect        = false;
        g.ReadOnly           = true;
        g.Font               = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        g.GridColor          = System.Drawing.Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode= System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
        // Visual styles are turned off so the header BackColor and ForeColor below actually apply.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;

        var hdrStyle = g.ColumnHeadersDefaultCellStyle;
        hdrStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        hdrStyle.ForeColor = System.Drawing.Color.White;
        hdrStyle.Font      = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
        hdrStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        // Alternating rows are set to the same white, so the grids show no banding.
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
    }

    private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
    {
        return new System.Windows.Forms.DataGridViewTextBoxColumn()
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle()
            {
                Alignment = ToDgvAlign(align),
            },
        };
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight are mapped. Every other ContentAlignment falls back to
    /// MiddleLeft.
    /// </summary>
    private System.Windows.Forms.DataGridViewContentAlignment ToDgvAlign(System.Drawing.ContentAlignment a)
    {
        switch (a)
        {
            case System.Drawing.ContentAlignment.MiddleCenter: return System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            case System.Drawing.ContentAlignment.MiddleRight:  return System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            default: return System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        }
    }

    // ---- 툴바 버튼 공용 설정 ----
    private void SetTsBtn(System.Windows.Forms.ToolStripButton btn, string txt, System.Drawing.Image img, System.Drawing.Color bg)
    {
        btn.Text                = txt;
        btn.Image               = img;
        btn.DisplayStyle        = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
        btn.TextImageRelation   = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        btn.ImageAlign          = System.Drawing.ContentAlignment.MiddleCenter;
        btn.TextAlign           = System.Drawing.ContentAlignment.MiddleCenter;
        // AutoSize is off so the fixed 110 by 36 size holds for each button regardless of text
        // length.
        btn.AutoSize            = false;
        btn.Size                = new System.Drawing.Size(110, 36);
        btn.Font                = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        btn.ForeColor           = System.Drawing.Color.White;
        btn.BackColor           = bg;
    }

    // ---- 그리기용 아이콘(Graphics 로 직접 그림) ----
    private System.Drawing.Image Ic(string kind)
    {
        // The icons are drawn at 16 by 16, and the toolbar's ImageScalingSize of 20 by 20 scales
        // them when shown.
        var bmp = new System.Drawing.Bitmap(16, 16);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2))
            {
                // A null kind is treated as empty and falls to the default cross.
                switch (kind ?? "")
                {
                    case "S": // 조회 — 돋보기
                        g.DrawEllipse(pen, 1, 1, 9, 9);
                        g.DrawLine(pen, 9, 9, 14, 14);
                        break;
                    case "P": // 인쇄 — 프린터
                        g.DrawRectangle(pen, 3, 2, 9, 4);
                        g.DrawRectangle(pen, 1, 6, 13, 6);
                        g.DrawRectangle(pen, 4, 9, 7, 5);
                        break;
                    default: // X — 종료
                        g.DrawLine(pen, 3, 3, 12, 12);
                        g.DrawLine(pen, 12, 3, 3, 12);
                        break;
                }
            }
        }
        return bmp;
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // base.Dispose sits in finally, so it runs even if disposing the container throws.
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    private void InitializeComponent()
    {
    }
}
