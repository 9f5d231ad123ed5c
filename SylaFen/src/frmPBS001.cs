/*
 * Shows, for one trade partner and one year-month, a grid of daily sales, purchase, collection and
 * payment amounts with a running outstanding balance, plus a one-row totals grid below it.
 * InitializeComponent_Impl builds every control through property setters that also wire their
 * event handlers. Load restores the saved window bounds and defaults the year and month to today.
 * Picking a partner fills its name and code and runs ProSearch, which reads the rows from a local
 * repository or the API and fills both grids. The print and Excel commands pass both grids to
 * GridReportHelper, and bounds are saved to the registry on resize and close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SylaFen.Core.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 매출매입집계 (PBS001) — 거래처(매출입) 1명만, 일자별 매출/매입/수금/지급 집계
/// </summary>
[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmPBS001 : Form
{
    /// <summary>
    /// Per-user registry key holding only the four form-bound values written by SaveSettings and
    /// read by RestoreSettings.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmPBS001";

    #region === Form 이벤트 ===

    /// <summary>
    /// Controls are created before the lifecycle handlers are attached, so Form_Load can rely on
    /// txtYY and txtMM already existing.
    /// </summary>
    public frmPBS001()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }
    /// <summary>
    /// Bounds are restored first, then the year and month are reset to the current date, so the
    /// period is never carried over from an earlier session.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        InitDateInputs();
    }

    /// <summary>
    /// Stays false until the form is first shown, so that Form_Resize ignores the resizes caused by
    /// building the form and by RestoreSettings.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Focus goes to the partner name box because a search cannot run until a partner code has been
    /// filled.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtCustNm.Focus();
    }

    /// <summary>
    /// Bounds are not saved while minimized, because the minimized position and size are not the
    /// user's layout.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // The tab key passed to RemoveMenuTab is the same string assigned to Tag in
        // InitializeComponent_Impl.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMPBS001");
    }

    /// <summary>
    /// Every resize after the first show is written to the registry, so the last normal size is
    /// kept even if the form is closed while minimized.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized)
            return;
        SaveSettings();
    }

    /// <summary>
    /// Runs before the focused control sees the key (KeyPreview is also on), so F6, F9, F10 and Esc
    /// work from any field; Enter is not handled here and reaches the text box handlers.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                ProSearch(); return true;
            case Keys.F9:
                // Prints whatever the grids currently hold, including empty grids when no search
                // has run yet.
                GridReportHelper.PrintSale002Report(this, dgv, dgvHap, "매출매입집계", BuildPeriodStr(), BuildOptStr()); return true;
            case Keys.F10:
                GridReportHelper.ExcelExportSale002(this, dgv, dgvHap, "매출매입집계", BuildPeriodStr(), BuildOptStr()); return true;
            case Keys.Escape:
                Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>년월 기본(올해/이번달).</summary>
    private void InitDateInputs()
    {
        // Year is four digits and month is two digits with a leading zero, matching the widths
        // ProSearch pads to.
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }

    /// <summary>처리한다 txtCustNm_KeyDown 이벤트를 처리한다.</summary>
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both open the partner popup; SuppressKeyPress keeps the key from reaching
        // the text box, so Enter does not beep.
        Keys key = e.KeyCode;
        if (key == Keys.Return)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        else if (key == Keys.F1)
        {
            // Handled is also set so that F1 is not passed on for further processing.
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    /// <summary>처리한다 txtCustNm_TextChanged 이벤트를 처리한다.</summary>
    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Changing the name also clears the code, so a stale code cannot be searched under a
        // different or empty name.
        txtCustCd.Text = "";
    }

    /// <summary>처리한다 btnPickCust_Click 이벤트를 처리한다.</summary>
    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    /// <summary>처리한다 btnCal_Click 이벤트를 처리한다.</summary>
    private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    /// <summary>거래처 팝업 — CUST_CD / SANGHO 를 조건행에 기입.</summary>
    private void DoCustSearch()
    {
        // An empty keyword opens no popup; focus simply returns to the name box.
        string kw = txtCustNm.Text?.Trim() ?? "";
        if (kw.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        try
        {
            // Returns null when the popup is closed without a choice, and in that case the name
            // and code boxes are left as they were.
            CustSearchResult r = CustSearchHelper.Search(kw, "매출입만", "", this);
            if (r == null)
                return;
            // The name must be set before the code, because setting the name raises TextChanged,
            // which clears txtCustCd; reversing the two lines would leave the code empty.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmPBS001.DoCustSearch", ex);
        }
    }

    #endregion

    #region === 조건 핸들러 ===

    /// <summary>처리한다 ymd_KeyDown 이벤트를 처리한다.</summary>
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Only Enter is handled; other keys keep their normal behavior.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Defines the Enter-key tab order. txtCustNm is never the sender here, since its KeyDown
        // goes to txtCustNm_KeyDown, so it only serves as the target reached from txtMM.
        var order = new TextBox[] { txtYY, txtMM, txtCustNm, txtCustCd };
        for (int i = 0; i < order.Length; i++)
        {
            if (sender == order[i])
            {
                // Enter in the last field runs the search instead of moving focus.
                if (sender == txtCustCd) { ProSearch(); return; }
                int next = i + 1;
                if (next < order.Length)
                {
                    order[next].Focus();
                    order[next].SelectAll();
                }
                return;
            }
        }
    }

    /// <summary>
    /// SelectAll is deferred with BeginInvoke so it runs after the focus change finishes; otherwise
    /// a mouse click that places the caret would undo the selection.
    /// </summary>
    private void txt_Enter(object sender, EventArgs e)
    {
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    #endregion

    #region === 조회 ===

    /// <summary>
    /// Clears both grids and then refills them from the query result. The detail grid gets one row
    /// per returned day, carrying a running balance, and the totals grid gets one summed row.
    /// </summary>
    private void ProSearch()
    {
        // Trimmed input is zero-padded, so year "24" becomes "0024" and month "3" becomes "03",
        // giving "002403"; an empty year becomes "0000".
        string yyPart = txtYY.Text.Trim().PadLeft(4, '0');
        string mmPart = txtMM.Text.Trim().PadLeft(2, '0');
        string ym = yyPart + mmPart;          // YYYYMM
        // Only the code is checked, not the name; because editing the name clears the code, a
        // partner must be chosen through the popup before a search can run.
        string custCd = txtCustCd.Text.Trim();
        string saup = AppGlobals.SaupCd;

        if (custCd.Length == 0)
        {
            MessageBox.Show("매출입 거래처를 입력 후 조회하세요.", Text);
            txtCustNm.Focus();
            return;
        }

        try
        {
            // Layout is suspended while rows are added; the finally block resumes it and restores
            // the cursor on every exit path, including the early return for empty results.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Grids are cleared before the query, so an empty or failed search leaves no stale
            // rows from the previous partner.
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();

            decimal hapSale = 0;
            decimal hapBal = 0;
            decimal hapPaySale = 0;
            decimal hapHalin = 0;
            decimal hapPurchase = 0;
            decimal hapPurRetn = 0;
            decimal hapPayBuy = 0;
            decimal hapBuyHalin = 0;
            decimal hapMichool = 0;
            var query = new SylaFen.Core.Models.LedgerQuery { Saup = saup, Ym = ym, CustCd = custCd };
            // Uses the local SalesService and database when the API client is not logged in, and
            // the API otherwise; both take the same LedgerQuery, and the API call is waited on
            // synchronously on the UI thread.
            IReadOnlyList<SylaFen.Core.Models.Pbs001DayRow> rows = !QuatafenApiClient.Instance.IsLoggedIn
                ? new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSalePurchaseDailyByCust(query)
                : QuatafenApiClient.Instance.GetSalePurchaseDailyByCustAsync(query).GetAwaiter().GetResult();

            // With no rows, the totals grid also stays empty and the status line shows no counts.
            if (rows.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이타가 없습니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Each returned row becomes one grid row in the order the source returns it, so the
            // running balance depends on that order.
            foreach (var row in rows)
            {
                // Null amounts count as zero so that the sums and the balance never become null.
                decimal slhap = row.slhap_320 ?? 0;
                decimal slbphap = row.slbphap_320 ?? 0;
                decimal slcash = row.slcash_320 ?? 0;
                decimal slcard = row.slcard_320 ?? 0;
                decimal slbank = row.slbank_320 ?? 0;
                decimal slbill = row.slbill_320 ?? 0;
                decimal slhalin = row.slhalin_320 ?? 0;
                decimal ibhap = row.ibhap_320 ?? 0;
                decimal ibbphap = row.ibbphap_320 ?? 0;
                decimal ibcash = row.ibcash_320 ?? 0;
                decimal ibbill = row.ibbill_320 ?? 0;
                decimal ibhalin = row.ibhalin_320 ?? 0;

                // raisang is the 수금 column, the sum of the four sl* payment fields; slisang is the
                // 지급 column, the sum of ibcash and ibbill.
                decimal raisang = slcash + slcard + slbank + slbill;
                decimal slisang = ibcash + ibbill;
                // hapMichool is a running total that is never reset inside the loop. For example,
                // slhap 500,000, slcash 200,000, ibhap 100,000 and ibcash 50,000 with everything
                // else zero add 250,000, and the next row adds its own change on top.
                hapMichool += (slhap + slbphap) - slcash - slcard - slbank - slbill - slhalin - ibhap + ibbphap + ibcash + ibbill + ibhalin;

                // A value whose characters 6–7 are "00" is shown as "기초". An eight-character value
                // with "03" at positions 4–5 and "15" at 6–7 shows as "03-15", and a shorter value
                // is shown unchanged.
                string ymd = (row.ymd_320 ?? "").Trim();
                string disp;
                if (ymd.Length >= 8 && ymd.Substring(6, 2) == "00")
                    disp = "기초";
                else
                    disp = ymd.Length >= 8
                        ? ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2)
                        : ymd;

                // The ten values must stay in the same order as the ten columns created for dgv in
                // InitializeComponent_Impl; zero amounts show as blank cells.
                dgv.Rows.Add(
                    disp,
                    FmtN(slhap),
                    FmtN(slbphap),
                    FmtN(raisang),
                    FmtN(slhalin),
                    FmtN(ibhap),
                    FmtN(ibbphap),
                    FmtN(slisang),
                    FmtN(ibhalin),
                    FmtN(hapMichool));

                hapSale += slhap;
                hapBal += slbphap;
                hapPaySale += raisang;
                hapHalin += slhalin;
                hapPurchase += ibhap;
                hapPurRetn += ibbphap;
                hapPayBuy += slisang;
                hapBuyHalin += ibhalin;
            }

            // Nine values matching dgvHap's nine columns. The last is the final running balance,
            // not a sum of the per-row balance cells.
            dgvHap.Rows.Add(
                FmtN(hapSale),
                FmtN(hapBal),
                FmtN(hapPaySale),
                FmtN(hapHalin),
                FmtN(hapPurchase),
                FmtN(hapPurRetn),
                FmtN(hapPayBuy),
                FmtN(hapBuyHalin),
                FmtN(hapMichool));
            // This is the only row in dgvHap, because the grid was cleared at the start of the
            // search.
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

            // Rows[0] is the same totals row, styled after it is added.
            var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
            hapStyle.BackColor = Color.FromArgb(255, 245, 220);
            hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hapStyle.ForeColor = Color.Black;

            // The row count is formatted with thousands separators, for example 1234 rows shows as
            // "1,234건".
            lblStatus.Text = $"  조회 완료 — 명세 {dgv.Rows.Count:#,##0}건  /  거래처 [{custCd}]  /  년월 {ym}";
        }
        catch (Exception ex)
        {
            // Rows added before the exception stay in the grids, and the status line keeps its
            // previous text.
            ErrorLogger.Log("frmPBS001.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs on success, on the empty-result return and on an exception, so the grids never
            // stay suspended and the cursor never stays on wait.
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// A null or zero value gives an empty string; any other value gets thousands separators and up
    /// to two decimals, for example 1234.5 becomes "1,234.5".
    /// </summary>
    private static string FmtN(decimal? v)
    {
        if (!v.HasValue || v.Value == 0) return "";
        return v.Value.ToString("#,##0.##");
    }

    /// <summary>
    /// Same rule for non-nullable values. Zero becomes "", so zero amounts appear as blank cells in
    /// both grids.
    /// </summary>
    private static string FmtN(decimal v)
    {
        if (v == 0) return "";
        return v.ToString("#,##0.##");
    }

    /// <summary>인쇄·엑셀 공용 — 매출매입집계(거래처) 조건 문자열.</summary>
    private string BuildPeriodStr()
        => txtYY.Text + "-" + txtMM.Text;

    /// <summary>
    /// Builds the partner line for print and Excel from the current box contents, which may have
    /// been edited since the last search.
    /// </summary>
    private string BuildOptStr()
    {
        string nm = (txtCustNm.Text ?? "").Trim();
        string cd = (txtCustCd.Text ?? "").Trim();
        // Four cases: both empty gives "전체", both present gives "name (code)", and otherwise
        // whichever one is present is shown.
        if (nm.Length == 0 && cd.Length == 0) return "전체";
        if (cd.Length > 0 && nm.Length > 0) return "매출입 : " + nm + " (" + cd + ")";
        if (nm.Length > 0) return "매출입 : " + nm;
        return "매출입 : " + cd;
    }

    #endregion

    #region === 버튼 핸들러 ===

    /// <summary>처리한다 btnSearch_Click 이벤트를 처리한다.</summary>
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    /// <summary>처리한다 btnPrint_Click 이벤트를 처리한다.</summary>
    private void btnPrint_Click(object sender, EventArgs e)
        => GridReportHelper.PrintSale002Report(this, dgv, dgvHap, "매출매입집계", BuildPeriodStr(), BuildOptStr());

    /// <summary>처리한다 btnExcel_Click 이벤트를 처리한다.</summary>
    private void btnExcel_Click(object sender, EventArgs e)
        => GridReportHelper.ExcelExportSale002(this, dgv, dgvHap, "매출매입집계", BuildPeriodStr(), BuildOptStr());

    /// <summary>처리한다 btnPrintSetup_Click 이벤트를 처리한다.</summary>
    private void btnPrintSetup_Click(object sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    /// <summary>처리한다 btnClose_Click 이벤트를 처리한다.</summary>
    private void btnClose_Click(object sender, EventArgs e) => Close();

    #endregion

    #region === 설정 저장/복원 ===

    /// <summary>현재 화면의 경계(폼 크기·위치)를 저장한다.</summary>
    private void SaveSettings()
    {
        // CreateSubKey opens the key or creates it, and any registry failure is silently ignored.
        try
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // Values are stored as DWORDs, so negative positions on a monitor left of or above the
            // primary one are also kept.
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>저장된 폼 경계를 복원한다.</summary>
    private void RestoreSettings()
    {
        // When the key does not exist, the constructor's 1500×820 size is kept and no position is
        // set.
        try
        {
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Each missing value falls back to its default. A value that cannot be converted
            // throws and is caught below, leaving the bounds untouched.
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820));
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
            int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
            // Size is raised to at least MinimumSize, so a stored width of 1000 is restored as
            // 1400.
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }
    #endregion

    #region === UI 초기화 ===

    private ToolStrip _tsMain;
    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    /// <summary>
    /// This setter pattern is repeated for each wired control: it detaches the handler from the old
    /// control and attaches it to the new one, so assigning a control is what connects its events.
    /// </summary>
    private ToolStripButton _btnSearch;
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

    private ToolStripButton _btnPrint;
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

    private ToolStripButton _btnExcel;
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

    private ToolStripButton _btnPrintSetup;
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

    private ToolStripButton _btnClose;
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

    private TextBox _txtYY;
    private TextBox txtYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }

    private TextBox _txtMM;
    private TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }

    private TextBox _txtCustNm;
    private TextBox txtCustNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustNm;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // The name box has its own KeyDown handler, which opens the popup, plus TextChanged to
            // clear the code and the shared select-all on enter.
            if (_txtCustNm != null) { _txtCustNm.KeyDown -= txtCustNm_KeyDown; _txtCustNm.TextChanged -= txtCustNm_TextChanged; _txtCustNm.Enter -= txt_Enter; }
            _txtCustNm = value;
            if (_txtCustNm != null) { _txtCustNm.KeyDown += txtCustNm_KeyDown; _txtCustNm.TextChanged += txtCustNm_TextChanged; _txtCustNm.Enter += txt_Enter; }
        }
    }

    private TextBox _txtCustCd;
    private TextBox txtCustCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // The code box shares ymd_KeyDown with the date boxes, which makes Enter in it run the
            // search.
            if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; }
            _txtCustCd = value;
            if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; }
        }
    }

    private Button _btnPickCust;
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

    private Button _btnCal;
    private Button btnCal
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnCal;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null) _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += btnCal_Click;
        }
    }

    /// <summary>
    /// The detail and totals grids have no event handlers, so their setters only store the value.
    /// </summary>
    private DataGridView _dgv;
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgv;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }
    private DataGridView _dgvHap;
    private DataGridView dgvHap
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgvHap;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgvHap = value;
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel pnlSearch;
    private System.Windows.Forms.Splitter splitter;
    private System.Windows.Forms.StatusStrip stBar;
    private System.Windows.Forms.ToolStripStatusLabel lblStatus;

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // base.Dispose runs in finally, so the form is disposed even if disposing the component
        // container throws.
        try
        {
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// Creates the controls through the wiring properties, so every handler is attached as each
    /// control is assigned; it must run before Load because Form_Load and InitDateInputs use txtYY
    /// and txtMM.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        dgv = new DataGridView();
        dgvHap = new DataGridView();
        splitter = new Splitter();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        Text = "매출매입집계";
        Tag = "FRMPBS001";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1400, 720);
        // KeyPreview lets ProcessCmdKey and the form see function keys even while a text box has
        // focus.
        KeyPreview = true;
        Size = new Size(1500, 820);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // The renderer paints the tool strip a flat dark color; without it the professional
        // renderer draws its default gradient over BackColor.
        tsMain.Renderer = new DarkRenderer();

        // The icons are single white letters drawn by Ic on a transparent 20×20 bitmap, the same
        // as ImageScalingSize.
        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 조건행 — 년월 / 거래처 한 줄
        SaleReportHelper.PlaceMonthInline(pnlSearch, "년월", 0, 1, 23, txtYY, txtMM, btnCal);
        // Numbers are the x offset, row and height passed to the shared layout helper; 200 and 60
        // are passed as the widths for the name and code boxes.
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출입", 120, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60);

        // The totals grid has the detail grid's columns except 일자, in the same order, so the two
        // line up column for column.
        ConfigGrid(dgvHap, rowH: 30);
        dgvHap.Dock = DockStyle.Bottom;
        dgvHap.Height = 60;
        dgvHap.Columns.Add(NewCol("매출", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출반품", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("수금", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출할인", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매입", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매입반품", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("지급", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매입할인", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgvHap.Columns)
            c.SortMode = DataGridViewColumnSortMode.NotSortable;

        splitter.Dock = DockStyle.Bottom;
        splitter.Height = 4;
        splitter.BackColor = Color.FromArgb(180, 190, 220);

        ConfigGrid(dgv, rowH: 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("일자", 80, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("매출", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출반품", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출할인", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입반품", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("지급", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입할인", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Programmatic sort mode means a header click does not reorder rows by itself, which keeps
        // the running balance in the row order it was computed in.
        foreach (DataGridViewColumn c in dgv.Columns)
            c.SortMode = DataGridViewColumnSortMode.Programmatic;

        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // WinForms docks controls in reverse order of addition. stBar, added last, takes the
        // bottom edge first, then tsMain and pnlSearch stack at the top, dgvHap sits above the
        // status bar, the splitter sits directly above dgvHap so it can resize it, and dgv fills
        // the rest.
        Controls.Add(dgv);
        Controls.Add(splitter);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Input formatting for the year and month boxes is attached by DateInputFormatter.
        DateInputFormatter.AttachYY(txtYY);
        DateInputFormatter.AttachMM(txtMM);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Makes a grid read-only with single full-row selection, and hides row headers, so the header
    /// text set on the totals row is not shown.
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
        g.Font = new Font("굴림", 10, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        // Header visual styles must be off, or the header BackColor and ForeColor set below are
        // ignored.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        // Alternate rows use the same white background as the grid, so no striping appears.
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width,
                                              ContentAlignment align, bool isLabel = false)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes MiddleLeft.
        DataGridViewContentAlignment al = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        var style = new DataGridViewCellStyle
        {
            Alignment = al,
            ForeColor = Color.Black
        };
        // Label columns get a shaded background and a bold font on top of the alignment style.
        if (isLabel)
        {
            style.BackColor = Color.FromArgb(230, 235, 248);
            style.Font = new Font("굴림", 10, FontStyle.Bold);
        }
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // AutoSize is off so every tool strip button keeps the same 110×32 size whatever its text.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg;
        b.ForeColor = Color.White; b.Font = new Font("굴림", 10, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // The returned bitmap is not disposed here, because the button that receives it keeps
        // using it.
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }

    /// <summary>
    /// The renderer and color table together give the tool strip the same flat color as its
    /// BackColor, because the gradient start, middle, end and border all use one value.
    /// </summary>
    private sealed class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
    #endregion
}
