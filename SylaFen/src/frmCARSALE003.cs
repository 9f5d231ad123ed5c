/*
 * Shows a daily sales summary for one sales customer, or for all of them, over a date range. The
 * user sets the range and can look up a customer by name. ProSearch gets an opening balance and
 * per-day totals, from the API client when logged in and from a local service otherwise. It fills
 * the main grid with a running balance and the footer grid with column totals. Double-clicking a
 * day row opens the customer ledger form for that single day. The window's position and size are
 * saved to and restored from the registry for the current user.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

// =============================================================================
// frmCARSALE003.cs — 매출처일별집계
// ProgId: FRMCARSALE003
//
//   ProSearch: 일자별 집계 + 기초잔 + 누적 현잔액
//   합계: 공급가, 부가세, 매출, 반품, 순매출, 현금, 카드, 은행, 어음, 할인, 현미수
//
//   Esc: 종료
//   Enter: 다음 입력칸 이동, 매출처코드에서 조회
// =============================================================================

public class frmCARSALE003 : Form
{
    private const string PermProgId = "frmCARSALE003";
    /// <summary>
    /// The registry key is per form class, so each form type keeps its own saved bounds.
    /// </summary>
    private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

  public frmCARSALE003()
  {
    InitializeComponent_Impl();
    // Load applies permissions, restores bounds and seeds the dates, in that order. Shown only
    // sets the flag that lets Resize start saving bounds.
    Load += Form_Load;
    Shown += Form_Shown;
    FormClosed += Form_FormClosed;
    Resize += Form_Resize;
  }

  private void Form_Load(object? sender, EventArgs e)
  {
    ApplyPerm();
    RestoreSettings();
    InitDateInputs();
  }

  /// <summary>
  /// Stays false until the form is first shown, so the resizes caused by layout and RestoreSettings
  /// do not overwrite the saved bounds.
  /// </summary>
  private bool _formShown = false;

  private void Form_Shown(object? sender, EventArgs e)
  {
    _formShown = true;
        txtCustNm.Focus();
  }

  private void Form_FormClosed(object? sender, FormClosedEventArgs e)
  {
    // A minimized window's bounds are not the ones to restore, so they are not saved.
    if (WindowState != FormWindowState.Minimized)
      SaveSettings();
    (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
  }

  private void Form_Resize(object? sender, EventArgs e)
  {
    if (!_formShown || WindowState == FormWindowState.Minimized) return;
    SaveSettings();
  }

    // ── 권한 ─────────────────────────────────────────────────────
  private void ApplyPerm()
  {
    // With no permission row, the buttons keep their default visibility. Print and print setup
    // share one bit.
    var row = CarFormHelper.GetUseKey(PermProgId);
    if (string.IsNullOrEmpty(row)) return;
    btnSearch.Visible     = CarFormHelper.HasBit(row, 1);
    btnPrint.Visible      = CarFormHelper.HasBit(row, 5);
    btnPrintSetup.Visible = CarFormHelper.HasBit(row, 5);
    btnExcel.Visible      = CarFormHelper.HasBit(row, 6);
  }

    // ── 단축키 ────────────────────────────────────────────────────
  protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
  {
    // Each shortcut runs only while its toolbar button is available, that is, visible after
    // ApplyPerm. It returns true either way, so a hidden command's key is swallowed and goes no
    // further.
    switch (keyData)
    {
                case Keys.F6: if (btnSearch.Available) ProSearch(); return true;
                case Keys.F9: if (btnPrint.Available) GridReportHelper.PrintSale003Report(this, dgv, dgvHap, "매출처일별집계", BuildPeriodStr(), BuildOptionStr(), false); return true;
                case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExportSale003(this, dgv, dgvHap, "매출처일별집계", BuildPeriodStr(), BuildOptionStr(), false); return true;
      case Keys.Escape: Close(); return true;
    }

    return base.ProcessCmdKey(ref msg, keyData);
  }

  // ── 초기화 ────────────────────────────────────────────────────
  private void InitDateInputs()
  {
    // The range defaults to the first of the current month through today. On the 17th, for
    // example, the start day is 01 and the end day is 17.
    var today = DateTime.Now;
    var firstDay = new DateTime(today.Year, today.Month, 1);
    txtStYY.Text = firstDay.ToString("yyyy"); txtStMM.Text = firstDay.ToString("MM"); txtStDD.Text = "01";
    txtEdYY.Text = today.ToString("yyyy");    txtEdMM.Text = today.ToString("MM");    txtEdDD.Text = today.ToString("dd");
  }

    // ── 거래처 F1/Enter ───────────────────────────────────────────
  private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
  {
    // Enter / F1 = 매출처 검색
    switch (e.KeyCode)
    {
            // SuppressKeyPress stops the Enter from reaching the text box, so it cannot beep or
            // insert text.
            case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); return;
            case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); return;
    }
  }

    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Any change of the name also clears the code, so the next query covers all customers rather
        // than a stale one.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    // F1/Enter/클릭: 0건→경고 / 그 외→검색 후 선택 결과로 이름·코드 채움
    private void DoCustSearch()
    {
        // A blank keyword does no search and just returns focus. A count of zero is reported in
        // the status bar without opening the dialog.
        string kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            int cnt = CarCustCount(kw);
            if (cnt == 0)
            {
                lblStatus.Text = "  일치하는 매출처가 없습니다.";
                txtCustNm.Focus(); txtCustNm.SelectAll(); return;
            }
            CarCustResult? r = CarCustSearchHelper.SearchSales(kw, true);
            // A null result means the dialog was cancelled, and the previous name and code are
            // kept.
            if (r == null) { txtCustNm.Focus(); txtCustNm.SelectAll(); return; }  // ESC/취소
            // The name must be set first. Its TextChanged clears the code, and the code is written
            // afterwards.
            txtCustNm.Text = (r.Name ?? "").Trim();
            txtCustCd.Text = (r.Code ?? "").Trim();
            // 코드 포커스 + 전체선택 → Tab/Enter 이동
            txtCustCd.Focus(); txtCustCd.SelectAll();
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSALE003.DoCustSearch", ex); }
    }

    /// <summary>
    /// Counts customers of the current business whose type is sales or sales-and-purchase. A row
    /// matches on an exact code or a name that starts with the keyword, so "AB" matches "ABC".
    /// </summary>
    private static int CarCustCount(string kw)
    {
        if (string.IsNullOrWhiteSpace(kw)) return 0;
        try
        {
            using var conn = DbHelper.GetMainConnection();
      return conn.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM CAR030 WHERE saup_030 = @S " +
                " AND custgb_030 IN ('매출처','매출입') " +
                " AND (custcd_030 = @K OR RTRIM(sangho_030) LIKE @KL)",
                new { S = AppGlobals.CarSaupCD, K = kw, KL = kw + "%" });
    }
    catch { return 1; }
  }

    // =========================================================================
    // ProSearch — 조회
    // 로그인 상태면 API, 아니면 로컬 서비스로 집계·기초잔을 가져온다.
    // 날짜컬럼은 MM-DD 로 표시하고 원본 ymd_320 은 행 Tag 에 둔다.
    // =========================================================================
    private void ProSearch()
    {
        // Month and day are each padded to two digits before the parts are joined.
        string ymdS = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
        // Both bounds are yyyyMMdd strings, so month "3" and day "5" become "03" and "05". The
        // year is used as typed.
        string ymdE = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
        string custCd = txtCustCd.Text.Trim();
        string saup = AppGlobals.CarSaupCD;
        // 현잔 is the running balance. It starts at the opening balance and is carried through each
        // day row in order.
        decimal 현잔, 기초잔 = 0m;

        try
        {
            Cursor = Cursors.WaitCursor;
            // Both grids are cleared before the query, so a failed query leaves them empty.
            dgv.Rows.Clear(); dgvHap.Rows.Clear();

            var q = new LedgerQuery()
            {
                Saup = saup, StartYmd = ymdS, EndYmd = ymdE,
                CustCd = custCd.Length > 0 ? custCd : null,
            };

            // The API call is awaited synchronously on the UI thread. The wait cursor is the only
            // sign of progress.
            Sale003Result res = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetCarSaleDailyByCustAsync(q).GetAwaiter().GetResult()
                : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance))
                    .GetDailyByCust(q); // 로그인 전 폴백

            기초잔 = res.OpeningBalance;
            현잔 = 기초잔;
            // Row 0 is the opening-balance row. It has no Tag, so double-clicking it does nothing,
            // and the status count subtracts it.
            dgv.Rows.Add("기초", "", "", "", "", "", "", "", "", "", "", FmtN(기초잔));
            dgv.Rows[0].DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);

            decimal[] hap = new decimal[9]; // 공급가,부가세,매출,반품,현금,카드,은행,어음,할인
            foreach (var r in res.Rows)
            {
                decimal sl = r.slhap ?? 0, bp = r.bphap ?? 0;
                decimal ih = r.slcash ?? 0, cd = r.slcard ?? 0, bn = r.slbank ?? 0, bl = r.slbill ?? 0, hl = r.halin ?? 0;
                // The day's collections are the sum of cash, card, bank, bill and discount.
                // Missing values count as 0.
                decimal 날수금 = ih + cd + bn + bl + hl;
                // Each day adds sales plus returns minus collections. Opening 1,000, sales 500,
                // returns -100 and cash 200 give 1,000 + 500 - 100 - 200 = 1,200.
                현잔 += sl + bp - 날수금;

                // Strings.Mid is 1-based, so characters 5–6 and 7–8 of yyyyMMdd give MM-DD. A null
                // date shows as just "-".
                string disp = Strings.Mid(r.ymd_320, 5, 2) + "-" + Strings.Mid(r.ymd_320, 7, 2);
                int rn = dgv.Rows.Add(
                    disp, FmtN(r.slamt), FmtN(r.slvat),
                    FmtN(sl), FmtN(bp), FmtN(sl + bp),
                    FmtN(ih), FmtN(cd), FmtN(bn), FmtN(bl), FmtN(hl), FmtN(현잔));
                // The full date stays in the row Tag because the display text has lost the year.
                dgv.Rows[rn].Tag = (r.ymd_320 ?? "").Trim(); // 더블클릭 원장 이동용 (디스플레이는 MM-DD)

                // The hap indices follow the footer columns, except net sales, which is computed
                // as hap[2] + hap[3] when the row is added.
                hap[0] += r.slamt ?? 0; hap[1] += r.slvat ?? 0;
                hap[2] += sl; hap[3] += bp;
                hap[4] += ih; hap[5] += cd; hap[6] += bn; hap[7] += bl; hap[8] += hl;
            }

            // The last footer cell is the closing balance after the final day, not a column sum.
            dgvHap.Rows.Add(FmtN(hap[0]), FmtN(hap[1]), FmtN(hap[2]), FmtN(hap[3]), FmtN(hap[2] + hap[3]),
                            FmtN(hap[4]), FmtN(hap[5]), FmtN(hap[6]), FmtN(hap[7]), FmtN(hap[8]), FmtN(현잔));
            // Row headers are hidden by ConfigGrid, so this label is stored but not displayed in
            // the grid.
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count - 1:#,##0}일자  /  현잔액 {현잔:N0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCARSALE003.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ── 일자 복귀 ─────────────────────────────────────────────────
    private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // The drill-down needs the 8-digit date from the Tag and a selected customer code.
        // Otherwise it returns without opening anything.
        if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
        // 일자컬럼은 디스플레이 MM-DD 이므로 Tag(원본 ymd)에서 복귀일자를 얻는다
        string ymd = (dgv.Rows[e.RowIndex].Tag ?? "").ToString().Trim();
        string custCd = txtCustCd.Text.Trim();
        if (ymd.Length != 8 || custCd.Length == 0) return;
        if (!(MdiParent is frmMain main)) return;

        // OpenMenuForm is called first so the ledger form exists. The loop then finds it among the
        // MDI children by its Tag, which holds the program id.
        main.OpenMenuForm(LedgerProgId, LedgerProgNm);
        foreach (Form child in main.MdiChildren)
        {
            if (child is not frmCARSALE004 ledger) continue;
            if (!string.Equals((child.Tag ?? "").ToString().Trim(), LedgerProgId, StringComparison.OrdinalIgnoreCase)) continue;
            string y = ymd.Substring(0, 4), m = ymd.Substring(4, 2), d = ymd.Substring(6, 2);
            // The same day is passed as both start and end, so the ledger shows only the clicked
            // day.
            ledger.SearchFrom(y, m, d, y, m, d, custCd, txtCustNm.Text.Trim());
            break;
        }
    }

    private const string LedgerProgId = "FRMCARSALE004";
    private const string LedgerProgNm = "매출처원장";

    /// <summary>
    /// Null and zero both display as empty. Non-zero values get thousands separators and up to two
    /// decimals, so 1234.5 shows as "1,234.5".
    /// </summary>
    private static string FmtN(decimal? v)
        => !v.HasValue || v.Value == 0m ? "" : v.Value.ToString("#,##0.##");
    private static string FmtN(decimal v)
        => v == 0m ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Builds the period caption for print and Excel from the text boxes as they are now, not from
    /// the last query.
    /// </summary>
    private string BuildPeriodStr()
    {
      string sY = txtStYY.Text.Trim(), sM = txtStMM.Text.Trim().PadLeft(2, '0'), sD = txtStDD.Text.Trim().PadLeft(2, '0');
      string eY = txtEdYY.Text.Trim(), eM = txtEdMM.Text.Trim().PadLeft(2, '0'), eD = txtEdDD.Text.Trim().PadLeft(2, '0');
      return $"{sY}-{sM}-{sD} ~ {eY}-{eM}-{eD}";
    }

    private string BuildOptionStr()
    {
      string custNm = (txtCustNm.Text ?? "").Trim();
      string custCd = (txtCustCd.Text ?? "").Trim();
      if (custNm.Length > 0 || custCd.Length > 0)
      {
        // When both name and code are present, the label is "name (code)". Otherwise it is
        // whichever one is present, and "전체" when both are empty.
        string label = custCd.Length > 0 && custNm.Length > 0 ? custNm + " (" + custCd + ")"
                     : custNm.Length > 0 ? custNm
                     : custCd;
        return "매출처 : " + label;
      }
      return "매출처 : 전체";
    }

  private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintSale003Report(this, dgv, dgvHap, "매출처일별집계", BuildPeriodStr(), BuildOptionStr(), false);
    private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExportSale003(this, dgv, dgvHap, "매출처일별집계", BuildPeriodStr(), BuildOptionStr(), false);
  private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

  private void btnClose_Click(object? sender, EventArgs e) => Close();

  // ── 날짜 공통 핸들러 ──────────────────────────────────────────
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves focus along the fields in this order. txtCustNm has its own KeyDown handler,
        // so its slot is only the stop after the end day, and Enter on txtCustCd runs the query.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        var fields = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
        for (int i = 0; i < fields.Length; i++)
        {
            if (sender == fields[i])
            {
                if (sender == txtCustCd) { ProSearch(); }
                else if (i + 1 < fields.Length) { fields[i + 1].Focus(); fields[i + 1].SelectAll(); }
                break;
            }
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is posted with BeginInvoke so it runs after the focus change finishes, instead
        // of having its selection reset by it.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ── 위치/크기 저장·복원 ─────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Any registry error is ignored, so saving
            // bounds never interrupts the user.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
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
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 1500×800 at (60,60). Width and height are raised to
            // MinimumSize (1300×700) if smaller.
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
            int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

  // =========================================================================
  // 디자인 — InitializeComponent
  // =========================================================================
    private ToolStrip tsMain = null!;
    private Panel pnlSearch = null!;
    private DataGridView dgvHap = null!;
    private Splitter splitter = null!;
    private DataGridView dgv = null!;
    private StatusStrip stBar = null!;
  private ToolStripStatusLabel lblStatus = null!;
    private ToolStripButton btnSearch = null!;
    private ToolStripButton btnPrint = null!;
    private ToolStripButton btnExcel = null!;
    private ToolStripButton btnPrintSetup = null!;
    private ToolStripButton btnClose = null!;
    private TextBox txtStYY = null!;
    private TextBox txtStMM = null!;
    private TextBox txtStDD = null!;
    private TextBox txtEdYY = null!;
    private TextBox txtEdMM = null!;
    private TextBox txtEdDD = null!;
    private Button btnStPick = null!;
    private Button btnEdPick = null!;
    private TextBox txtCustCd  = null!;
    private TextBox txtCustNm  = null!;
    private Button  btnPickCust = null!;

  private void InitializeComponent_Impl()
  {
    // Layout is suspended while the controls are built and resumed at the end, so docking is
    // calculated once.
    SuspendLayout();

    // ── 툴바 ────────────────────────────────────────────────────
    tsMain = new ToolStrip();
    btnSearch = new ToolStripButton();
    btnPrint = new ToolStripButton();
    btnExcel = new ToolStripButton();
    btnPrintSetup = new ToolStripButton();
    btnClose = new ToolStripButton();

    tsMain.BackColor = Color.FromArgb(51, 68, 100);
    tsMain.GripStyle = ToolStripGripStyle.Hidden;
    tsMain.ImageScalingSize = new Size(20, 20);
    tsMain.Renderer = new DarkRenderer();

    // Each button's caption shows its shortcut key from ProcessCmdKey, except print setup, which
    // has no handler there.
    SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
    SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
    SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
    SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
    SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

    tsMain.Items.AddRange(new ToolStripItem[] {
      btnSearch, new ToolStripSeparator(),
      btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
      btnClose
    });

    btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
    btnPrintSetup.Click += btnPrintSetup_Click;
    btnClose.Click += btnClose_Click;

    // ── 검색패널 ─────────────────────────────────────────────────
    pnlSearch = new Panel();
    txtStYY = new TextBox();
    txtStMM = new TextBox();
    txtStDD = new TextBox();
    txtEdYY = new TextBox();
    txtEdMM = new TextBox();
    txtEdDD = new TextBox();
    btnStPick = new Button();
    btnEdPick = new Button();
    txtCustNm = new TextBox();
    txtCustCd = new TextBox();
    btnPickCust = new Button();
    pnlSearch.Dock = DockStyle.Top;
    pnlSearch.BackColor = SaleReportHelper.PanelBg;
    // 디자인: 매출기간 + 매출처 한 줄 배치.
    SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
    // The customer controls start at x 328, to the right of the date range on the same line.
    SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
    pnlSearch.Height = 48;

    // ── 키/포커스 ────────────────────────────────────────────────
    foreach (var _tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustCd })
    {
      _tb.KeyDown += ymd_KeyDown;
      _tb.Enter   += txt_Enter;
    }
    txtCustNm.KeyDown    += txtCustNm_KeyDown;
    txtCustNm.TextChanged += txtCustNm_TextChanged;  // 이름 바꾸면 코드 초기화 → 새로 검색
    txtCustNm.Enter      += txt_Enter;
    btnPickCust.Click      += btnPickCust_Click;

    // ── 합계 그리드 ─────────────────────────────────────────────
    dgvHap = new DataGridView();
    // The footer grid has the same columns as the main grid minus the date, so its totals line up
    // one column to the left.
    ConfigGrid(dgvHap, 30);
    dgvHap.Dock = DockStyle.Bottom;
    dgvHap.Height = 60;
    dgvHap.Columns.Add(NewCol("공급가", 115, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("부가세", 100, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("매출", 115, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("반품", 100, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("순매출", 115, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("현금", 100, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("카드", 100, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("은행", 100, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("어음", 80, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
    dgvHap.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
    dgvHap.DefaultCellStyle.ForeColor = Color.Black;
    // Sorting is turned off so the single totals row cannot be reordered.
    foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

    // ── Splitter ─────────────────────────────────────────────────
    splitter = new Splitter();
    splitter.Dock = DockStyle.Bottom;
    splitter.Height = 4;
    splitter.BackColor = Color.FromArgb(180, 190, 220);

    // ── 그리드 ───────────────────────────────────────────────────
    dgv = new DataGridView();
    ConfigGrid(dgv, 30);
    dgv.Dock = DockStyle.Fill;
    // The main grid leaves sorting on. Column sorting compares display strings, and the opening
    // row is not kept at the top.
    dgv.CellDoubleClick += dgv_CellDoubleClick;
    dgv.Columns.Add(NewCol("일자", 70, ContentAlignment.MiddleCenter));
    dgv.Columns.Add(NewCol("공급가", 115, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("부가세", 100, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("매출", 115, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("반품", 100, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("순매출", 115, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("현금", 100, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("카드", 100, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("은행", 100, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("어음", 80, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
    dgv.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
    dgv.DefaultCellStyle.ForeColor = Color.Black;

    // ── 상태바 ───────────────────────────────────────────────────
    stBar = new StatusStrip();
    stBar.BackColor = Color.FromArgb(51, 68, 100);
    stBar.SizingGrip = false;
    lblStatus = new ToolStripStatusLabel();
    lblStatus.ForeColor = Color.White;
    lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
    lblStatus.AutoSize = true;
        lblStatus.Spring = true;
      lblStatus.TextAlign = ContentAlignment.MiddleLeft;
    stBar.Items.Add(lblStatus);

    // ── Form 컨트롤 추가 ─────────────────────────────────────────
    Controls.Add(dgv);
    Controls.Add(splitter);
    Controls.Add(dgvHap);
    Controls.Add(pnlSearch);
    Controls.Add(tsMain);
    Controls.Add(stBar);

    // Each date triple is attached to the date input helper as a year, month and day group.
    DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
    DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

    // ── Form 속성 ─────────────────────────────────────────────────
    Text            = "매출처일별집계(차량)";   // 창 제목만 — 화면 텍스트는 손대지 말 것
    // The Tag holds the program id, which is the same convention the drill-down uses to find the
    // ledger form among MDI children.
    Tag             = "FRMCARSALE003";
    BackColor       = Color.FromArgb(240, 242, 248);
    // With no auto-scaling, the pixel sizes and positions given here are used as written.
    AutoScaleMode   = AutoScaleMode.None;
    MinimumSize     = new Size(1300, 700);
    // KeyPreview lets the form see key presses before the focused control does.
    KeyPreview      = true;
    Size            = new Size(1500, 800);

    ResumeLayout(false);
    PerformLayout();
  }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        // The header height is fixed and rows use the given height. Both grids here pass 30.
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var nd = g.ColumnHeadersDefaultCellStyle;
        nd.BackColor = Color.FromArgb(51, 68, 100); nd.ForeColor = Color.White;
        nd.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        nd.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
    {
        // Any alignment other than center or right maps to left.
        var a = align == ContentAlignment.MiddleCenter
            ? DataGridViewContentAlignment.MiddleCenter
            : align == ContentAlignment.MiddleRight
                ? DataGridViewContentAlignment.MiddleRight
                : DataGridViewContentAlignment.MiddleLeft;
        var dcs = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
        if (isLabel) { dcs.BackColor = Color.FromArgb(230, 235, 248); dcs.Font = new Font("굴림", 10f, FontStyle.Bold); }
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = dcs };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        // AutoSize is turned off so every button keeps the fixed 110×36 size.
        btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White; btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }
}
