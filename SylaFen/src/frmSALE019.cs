/*
 * A report form that lists, for each customer, taxed and tax-free sales and collections split into
 * cash, card, bank and discount over a date range, with optional filters for sales department and
 * a single customer. On load it restores its bounds from a per-user registry key, puts today's
 * date in both date triplets and fills the department combo from WJ010. ProSearch builds a
 * LedgerQuery from the boxes, lets SalesScope approve it, then gets rows from the API client or
 * from the local SalesService and writes them into the grid, followed by a bold totals row. Print
 * and Excel export reuse that grid, with a heading built by BuildCond. The form's position and
 * size are written back to the registry on resize and on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 매출처별 매출 수금(결재) 현황 — 영업부서·매출처·기간으로 조회.
/// </summary>
public class frmSALE019 : Form
{
    /// <summary>
    /// HKCU subkey shared by SaveSettings and RestoreSettings; it holds the form's left, top, width
    /// and height as DWORD values.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE019";
    /// <summary>
    /// Set only in Form_Shown, so Resize events raised earlier, such as the one from SetBounds in
    /// RestoreSettings during Load, do not write to the registry.
    /// </summary>
    private bool _formShown;

    private IContainer? components;
    private ToolStrip tsMain = null!;
    private ToolStripButton btnSearch = null!;
    private ToolStripButton btnPrint = null!;
    private ToolStripButton btnExcel = null!;
    private ToolStripButton btnPrintSetup = null!;
    private ToolStripButton btnClose = null!;
    private Panel pnlSearch = null!;
    private TextBox txtSTYY = null!;
    private TextBox txtSTMM = null!;
    private TextBox txtSTDD = null!;
    private Button btnStCal = null!;
    private TextBox txtEDYY = null!;
    private TextBox txtEDMM = null!;
    private TextBox txtEDDD = null!;
    private Button btnEdCal = null!;
    private ComboBox cboBuse = null!;
    private TextBox txtCust = null!;
    private TextBox txtCode = null!;
    private DataGridView dgv = null!;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;

    public frmSALE019()
    {
        InitializeComponent();
        // All controls are created and laid out in InitializeComponent_Impl.
        InitializeComponent_Impl();

        // The handlers are attached after the UI is built, so the Size assignment inside
        // InitializeComponent_Impl runs before Resize is hooked and cannot reach SaveSettings.
        Load   += Form_Load;
        Shown  += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Restores bounds before the dates are filled; if the key is missing, the 1120x760 size
        // set in InitializeComponent_Impl stays.
        RestoreSettings();
        // Both ends of the period get today's date, so a search run without edits covers only the
        // current day.
        var now = DateTime.Now;
        txtSTYY.Text = now.ToString("yyyy");
        txtSTMM.Text = now.ToString("MM");
        txtSTDD.Text = now.ToString("dd");
        txtEDYY.Text = now.ToString("yyyy");
        txtEDMM.Text = now.ToString("MM");
        txtEDDD.Text = now.ToString("dd");
        LoadBuse();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtSTYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are not stored while minimized, so the next opening does not reuse the minimized
        // window's position and size.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        // The tab key "FRMSALE019" matches the Tag set in InitializeComponent_Impl.
        if (MdiParent is frmMain fm) fm.RemoveMenuTab("FRMSALE019");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// The function keys do the same work as the toolbar buttons. Returning true marks the key as
    /// handled so the focused control does not also act on it; every other key goes to the base
    /// class.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, "기간결재현황", BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, "기간결재현황", BuildCond());
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape:
                Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// Created once for the form. DoCustSearch passes its Sacd value and BuildCond uses its
    /// AppendTo, while ProSearch builds its own SalesScope for each search.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();
    /// <summary>
    /// Fills cboBuse with "code name" entries for the current SaupCd where gubun_010 is 'P',
    /// ordered by code. CodeOf and NameOf2 later split these entries. On an error the problem is
    /// only logged, and the combo keeps the items added so far with no selection.
    /// </summary>
    private void LoadBuse()
    {
        try
        {
            cboBuse.Items.Clear();
            // The blank first entry means "all departments": CodeOf returns "" for it and
            // ProSearch then sends a null Buse.
            cboBuse.Items.Add("");
            using var conn = DbHelper.GetMainConnection();
            foreach (var row in conn.Query(
                "SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010 " +
                " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList())
                cboBuse.Items.Add($"{row.cd} {row.nm}");
            cboBuse.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE019.LoadBuse", ex);
        }
    }

    /// <summary>
    /// Returns the text before the first space, so "D01 Sales" gives "D01". Text with no space is
    /// returned whole, and the blank entry gives "". It reads SelectedItem when there is one and
    /// falls back to Text otherwise.
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string s = (cbo.SelectedItem != null ? cbo.SelectedItem.ToString() ?? "" : cbo.Text).Trim();
        int sp = s.IndexOf(' ');
        return (sp > 0 ? s.Substring(0, sp) : s).Trim();
    }

    /// <summary>
    /// The counterpart of CodeOf: it returns the text after the first space, so "D01 Sales" gives
    /// "Sales". Text with no space gives "", which BuildCond shows as the all-departments label.
    /// </summary>
    private static string NameOf2(ComboBox cbo)
    {
        string s = (cbo.SelectedItem != null ? cbo.SelectedItem.ToString() ?? "" : cbo.Text).Trim();
        int sp = s.IndexOf(' ');
        return (sp > 0 ? s.Substring(sp + 1) : "").Trim();
    }

    // ── EventHandlers ─────────────────────────────────────────────────────

    private void btnStCal_Click(object? sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnStCal, txtSTYY, txtSTMM, txtSTDD);

    private void btnEdCal_Click(object? sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnEdCal, txtEDYY, txtEDMM, txtEDDD);

    // 기간 입력란 Enter 흐름
    // (Enter → 다음 칸, F3 → 이전 칸)
    private void txtSTYY_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtSTMM.Focus();
            txtSTMM.SelectAll();
        }
    }
    private void txtSTMM_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtSTDD.Focus(); txtSTDD.SelectAll(); }
        else if (e.KeyCode == Keys.F3)  { txtSTYY.Focus(); txtSTYY.SelectAll(); }
    }
    private void txtSTDD_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtEDYY.Focus(); txtEDYY.SelectAll(); }
        else if (e.KeyCode == Keys.F3)  { txtSTMM.Focus(); txtSTMM.SelectAll(); }
    }
    private void txtEDYY_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtEDMM.Focus(); txtEDMM.SelectAll(); }
        else if (e.KeyCode == Keys.F3)  { txtSTDD.Focus(); txtSTDD.SelectAll(); }
    }
    private void txtEDMM_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtEDDD.Focus(); txtEDDD.SelectAll(); }
        else if (e.KeyCode == Keys.F3)  { txtEDYY.Focus(); txtEDYY.SelectAll(); }
    }
    private void txtEDDD_KeyDown(object? sender, KeyEventArgs e)
    {
        // The department combo is a drop-down list, so focus moves to it without SelectAll.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboBuse.Focus(); return; }
        if (e.KeyCode == Keys.F3)  { txtEDMM.Focus(); txtEDMM.SelectAll(); }
    }
    // 영업부서 콤보
    // Enter → 매출처 텍스트(txtCust)로 이동, F3 → 종료일, F2 → 목록 열기.
    private void cboBuse_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtCust.Focus();
            txtCust.SelectAll();
            return;
        }
        if (e.KeyCode == Keys.F3)
        {
            txtEDDD.Focus();
            txtEDDD.SelectAll();
            return;
        }
        if (e.KeyCode == Keys.F2)
        {
            // F2 opens the department list from the keyboard.
            cboBuse.DroppedDown = true;
        }
    }
    // 매출처 텍스트(txtCust)
    // Enter → CustSearchHelper.Search 호출, F3 → cboBuse.
    private void txtCust_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter starts the customer lookup instead of moving on; DoCustSearch decides where focus
        // goes next.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
            return;
        }
        if (e.KeyCode == Keys.F3)
            cboBuse.Focus();
    }

    /// <summary>
    /// When the name is changed, the stale code is dropped too. Otherwise the next search would
    /// still filter by the previous customer.
    /// </summary>
    private void txtCust_TextChanged(object? sender, EventArgs e)
    {
        // Any edit of the name, including one made by code, clears the code, so the name and the
        // code can only agree after a lookup.
        txtCode.Text = "";
    }
    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so it runs after the focus change has finished;
        // otherwise a mouse click that gives focus could place the caret and undo the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>
    /// Resolves the typed text to one customer through CustSearchHelper. A blank entry clears both
    /// boxes. A cancelled or empty lookup clears only the code and keeps the typed text selected
    /// for another try. Exceptions are logged without a message to the user.
    /// </summary>
    private void DoCustSearch()
    {
        string key = txtCust.Text.Trim();
        if (key.Length == 0)
        {
            txtCode.Text = "";
            txtCust.Text = "";
            txtCust.Focus();
            return;
        }
        try
        {
            // The form-level scope's Sacd value is passed along with the key and the "매출처"
            // caption.
            var sel = CustSearchHelper.Search(key, "매출처", "", this, null, Scope.Sacd);
            if (sel == null)
            {
                txtCode.Text = "";
                txtCust.Focus();
                txtCust.SelectAll();
                return;
            }
            // The order matters: setting txtCust.Text raises TextChanged, which clears txtCode, so
            // the code has to be written after the name or it would be lost.
            txtCust.Text = sel.Sangho;
            txtCode.Text = sel.CustCd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE019.DoCustSearch", ex);
        }
    }

    /// <summary>
    /// Left-pads the year to 4 digits and the month and day to 2 each, then pads on the right and
    /// cuts the result to exactly 8 characters. For example, month "7" and day "9" give the year
    /// followed by "0709", and empty boxes give "00000000". The calendar date is not checked, and a
    /// year longer than 4 characters pushes the day's last digit past the cut.
    /// </summary>
    private string Ymd8(TextBox yy, TextBox mm, TextBox dd) =>
        (yy.Text.Trim().PadLeft(4, '0') + mm.Text.Trim().PadLeft(2, '0') + dd.Text.Trim().PadLeft(2, '0')).PadRight(8)[..8];

    // ── 조회 ──────────────────────────────────────────────────────────────

    /// <summary>기간·영업부서·매출처로 결재 현황을 구해 표에 채운다.</summary>
    private void ProSearch()
    {
        string stYmd = Ymd8(txtSTYY, txtSTMM, txtSTDD);
        string edYmd = Ymd8(txtEDYY, txtEDMM, txtEDDD);
        string buse  = CodeOf(cboBuse);
        // The filter comes from txtCode, not the typed name. A name typed without a lookup has its
        // code cleared by TextChanged, so it does not filter the search.
        string cust  = txtCode.Text.Trim();   // txtCode 에 선택된 매출처코드

        try
        {
            Cursor = Cursors.WaitCursor;
            // The grid is cleared before the query runs, so a rejected or failed search leaves it
            // empty or partly filled; finally always resumes layout and restores the cursor.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // cust 가 있으면 단일 매출처, Buse 에 부서 코드 입력
            var scope = SalesScope.ForUser();
            var q = new LedgerQuery
            {
                Saup     = AppGlobals.SaupCd,
                StartYmd = stYmd,
                EndYmd   = edYmd,
                CustCd   = cust.Length > 0 ? cust : null,
                Buse     = buse.Length > 0 ? buse : null,
            };
            // When Apply returns false the method returns here with the grid already cleared; the
            // finally block still runs.
            if (!scope.Apply(q, this, Text)) return;
            IReadOnlyList<SettlementRow> rows;
            // The API is used only when the client is logged in and the scope has no Sacd; in
            // every other case the local repository is queried. GetResult blocks until the call
            // ends, and its exceptions reach the catch below.
            if (QuatafenApiClient.Instance.IsLoggedIn && !scope.HasSacd)
            {
                // 서버 로그인 상태면 API 호출.
                rows = QuatafenApiClient.Instance.GetSettlementAsync(q).GetAwaiter().GetResult();
            }
            else
            {
                rows = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance))
                    .GetSettlement(q);
            }

            // Running totals for the totals row and the status line.
            decimal sumGW = 0, sumMN = 0, sumTotal = 0, sumCash = 0, sumCard = 0, sumBank = 0, sumHalin = 0;

            foreach (var r in rows)
            {
                // Null amounts count as zero. The total column is taxed plus tax-free, so gw
                // 1,000,000 and mn 250,000 give 1,250,000.
                decimal gw  = r.gw   ?? 0m;
                decimal mn  = r.mn   ?? 0m;
                decimal tot = gw + mn;
                decimal cash = r.cash  ?? 0m;
                decimal card = r.card  ?? 0m;
                decimal bank = r.bank  ?? 0m;
                decimal hal  = r.halin ?? 0m;

                // The values follow the order of the ten grid columns. "#,##0.##" shows up to two
                // decimals, so 1234.5 appears as "1,234.5".
                dgv.Rows.Add(
                    (r.custcd ?? "").Trim(),
                    r.sangho,
                    r.taxno,
                    gw.ToString("#,##0.##"),
                    mn.ToString("#,##0.##"),
                    tot.ToString("#,##0.##"),
                    cash.ToString("#,##0.##"),
                    card.ToString("#,##0.##"),
                    bank.ToString("#,##0.##"),
                    hal.ToString("#,##0.##"));

                // The sums are added from the same null-to-zero values that were shown, so the
                // totals row matches the rows above it.
                sumGW += gw; sumMN += mn; sumTotal += tot;
                sumCash += cash; sumCard += card; sumBank += bank; sumHalin += hal;
            }

            // 합계 행
            DataGridViewRow totRow = dgv.Rows[dgv.Rows.Add(
                "", "합계", "",
                sumGW.ToString("#,##0.##"), sumMN.ToString("#,##0.##"), sumTotal.ToString("#,##0.##"),
                sumCash.ToString("#,##0.##"), sumCard.ToString("#,##0.##"),
                sumBank.ToString("#,##0.##"), sumHalin.ToString("#,##0.##"))];
            // The totals row is always added, even when no rows came back, so print and export
            // also include it.
            totRow.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
            totRow.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);

            // rows.Count counts customers only and leaves out the totals row. The "#,##0" format
            // drops decimals, so a sum of 1,234.5 is shown rounded.
            lblStatus.Text = $"  조회 완료 — {stYmd} ~ {edYmd}   매출처 {rows.Count:#,##0}건   합계 {sumTotal:#,##0}   현금 {sumCash:#,##0}   카드 {sumCard:#,##0}   은행 {sumBank:#,##0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE019.ProSearch", ex);
            // The exception is logged and also shown to the user; rows already added stay without
            // a totals row.
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// This only builds the heading text for print and export. It shows the typed customer name
    /// only when txtCode is set, as the query filters by txtCode.
    /// </summary>
    private string BuildCond()
    {
        string stYmd = Ymd8(txtSTYY, txtSTMM, txtSTDD);
        string edYmd = Ymd8(txtEDYY, txtEDMM, txtEDDD);
        string bname = NameOf2(cboBuse);

        // A blank department name is shown as "전체".
        string cond = $"기간 : {stYmd} ~ {edYmd}   영업부서 : {(bname.Length > 0 ? bname : "전체")}";
        if (txtCode.Text.Trim().Length > 0)
            cond += "   매출처 : " + txtCust.Text.Trim();
        // AppendTo comes from the form-level scope, not the one built inside ProSearch.
        return Scope.AppendTo(cond);
    }

    // ── ToolBar ───────────────────────────────────────────────────────────
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    /// <summary>
    /// The print and export buttons use the same title and BuildCond heading as the F9 and F10
    /// keys.
    /// </summary>
    private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "기간결재현황", BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "기간결재현황", BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ── Settings ──────────────────────────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// A missing key leaves the current bounds unchanged. Missing values fall back to 50, 50, 1120
    /// and 760. Width and height are raised to at least MinimumSize (1040x620, set earlier in
    /// InitializeComponent_Impl), so a stored width of 800 opens at 1040. A bad value is ignored
    /// through the empty catch.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            SetBounds(
                Convert.ToInt32(k.GetValue("FORM_LEFT",   50)),
                Convert.ToInt32(k.GetValue("FORM_TOP",    50)),
                Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH",  1120)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 760)),  MinimumSize.Height));
        }
        catch { }
    }

    // ── UI Init ───────────────────────────────────────────────────────────

    private void InitializeComponent_Impl()
    {
        // ── ToolStrip ─────────────────────────────────────────────────
        tsMain = new ToolStrip();
        btnSearch   = new ToolStripButton();
        btnPrint    = new ToolStripButton();
        btnExcel    = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose    = new ToolStripButton();
        // ── Search panel ──────────────────────────────────────────────
        pnlSearch = new Panel();

        // 수금기간 (시작 ~ 종료)
        txtSTYY = new TextBox(); txtSTMM = new TextBox(); txtSTDD = new TextBox();
        btnStCal = new Button();
        txtEDYY = new TextBox(); txtEDMM = new TextBox(); txtEDDD = new TextBox();
        btnEdCal = new Button();

        // 영업부서 + 매출처
        cboBuse    = new ComboBox();
        txtCust    = new TextBox();      // 매출처 입력
        txtCode    = new TextBox();      // 선택된 매출처코드

        // ── DataGridView ──────────────────────────────────────────────
        dgv = new DataGridView();

        // ── StatusStrip ───────────────────────────────────────────────
        stBar    = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ── Events ────────────────────────────────────────────────────
        btnSearch.Click     += btnSearch_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        txtSTYY.KeyDown += txtSTYY_KeyDown; txtSTYY.Enter += txt_Enter;
        txtSTMM.KeyDown += txtSTMM_KeyDown; txtSTMM.Enter += txt_Enter;
        txtSTDD.KeyDown += txtSTDD_KeyDown; txtSTDD.Enter += txt_Enter;
        btnStCal.Click  += btnStCal_Click;
        txtEDYY.KeyDown += txtEDYY_KeyDown; txtEDYY.Enter += txt_Enter;
        txtEDMM.KeyDown += txtEDMM_KeyDown; txtEDMM.Enter += txt_Enter;
        txtEDDD.KeyDown += txtEDDD_KeyDown; txtEDDD.Enter += txt_Enter;
        btnEdCal.Click  += btnEdCal_Click;
        cboBuse.KeyDown += cboBuse_KeyDown;
        txtCust.KeyDown += txtCust_KeyDown;
        txtCust.TextChanged += txtCust_TextChanged;
        txtCust.Enter   += txt_Enter;

        SuspendLayout();

        // Form
        Text          = "기간결재현황";
        // This Tag is the same key that Form_FormClosed passes to RemoveMenuTab.
        Tag           = "FRMSALE019";
        BackColor     = Color.FromArgb(240, 242, 248);
        // With scaling off, the fixed pixel positions below are used as written.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize   = new Size(1040, 620);
        KeyPreview    = true;
        Size          = new Size(1120, 760);

        // ToolStrip
        tsMain.BackColor        = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle        = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer         = new DarkRenderer();
        SetTsBtn(btnSearch,     "조회(F6)",  Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",  Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose
        });

        // Search panel
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // Each header is as wide as the controls under it. The period header spans 2 to 320,
        // covering the date boxes and the end calendar button (284 + 34 = 318). The department
        // header spans 318 to 468, like the combo. The customer header's 290 equals the name box's
        // 230 plus the code box's 60.
        AddHdr(pnlSearch, "수금기간", 2, 1, 318);
        StyleNum(txtSTYY, 2, 48, 23);
        StyleNum(txtSTMM, 50, 34, 23);
        StyleNum(txtSTDD, 84, 34, 23);
        // These Center settings must come after StyleNum, which sets Right alignment.
        txtSTYY.TextAlign = HorizontalAlignment.Center;
        txtSTMM.TextAlign = HorizontalAlignment.Center;
        txtSTDD.TextAlign = HorizontalAlignment.Center;
        StylePick(btnStCal, 118, 23);
        pnlSearch.Controls.Add(new Label
        {
            Text      = "~",
            Location  = new Point(152, 23),
            Size      = new Size(16, 24),
            TextAlign = ContentAlignment.MiddleCenter,
            Font      = _tbFont,
        });
        StyleNum(txtEDYY, 168, 48, 23);
        StyleNum(txtEDMM, 216, 34, 23);
        StyleNum(txtEDDD, 250, 34, 23);
        txtEDYY.TextAlign = HorizontalAlignment.Center;
        txtEDMM.TextAlign = HorizontalAlignment.Center;
        txtEDDD.TextAlign = HorizontalAlignment.Center;
        StylePick(btnEdCal, 284, 23);

        AddHdr(pnlSearch, "영업부서", 318, 1, 150);
        cboBuse.SetBounds(318, 23, 150, 24);
        // DropDownList allows only the listed entries, so CodeOf and NameOf2 always see the "code
        // name" format or the blank entry.
        cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
        cboBuse.Font          = _tbFont;
        cboBuse.FlatStyle     = FlatStyle.Flat;

        AddHdr(pnlSearch, "매출처", 468, 1, 290);
        txtCust.SetBounds(468, 23, 230, 24);
        txtCust.Font        = _tbFont;
        txtCust.BorderStyle = BorderStyle.FixedSingle;
        txtCust.BackColor   = Color.White;
        txtCust.ImeMode     = ImeMode.Hangul;
        // The code box is read-only and has no tab stop. Only DoCustSearch fills it, and any edit
        // of txtCust clears it.
        txtCode.SetBounds(698, 23, 60, 24);
        txtCode.Font        = _tbFont;
        txtCode.BorderStyle = BorderStyle.FixedSingle;
        txtCode.ReadOnly    = true;
        txtCode.BackColor   = Color.FromArgb(245, 247, 252);
        txtCode.TabStop     = false;
        txtCode.TextAlign   = HorizontalAlignment.Left;

        pnlSearch.Controls.AddRange(new Control[]
        {
            txtSTYY, txtSTMM, txtSTDD, btnStCal, txtEDYY, txtEDMM, txtEDDD, btnEdCal, cboBuse, txtCust, txtCode
        });

        // Grid
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드",       70,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호",       180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세",       120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("면세",       120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("합계",       120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현금",       110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("카드",       110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("은행",       110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("할인",       110, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // With sorting off, the totals row cannot be moved in among the customer rows by a header
        // click.
        foreach (DataGridViewColumn col in dgv.Columns)
            col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // Status bar
        stBar.BackColor    = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip   = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls are laid out from the last added to the first, so the grid, added first,
        // fills the space left by the status strip, toolbar and search panel.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 입력칸 자동 날짜 포맷팅
        DateInputFormatter.Attach(txtSTYY, txtSTMM, txtSTDD);
        DateInputFormatter.Attach(txtEDYY, txtEDMM, txtEDDD);

        // Layout is resumed only after every control is added, so docking is worked out once.
        ResumeLayout(false);
        PerformLayout();
    }

    // ── Search Panel ──────────────────────────────────────────────────────
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// Width is the measured text width plus 14 px padding, with a fixed height of 20.
    /// </summary>
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text      = text,
            Font      = _lblFont,
            AutoSize  = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Like AddLbl, but with a width given by the caller and a height of 22, so it can line up with
    /// the controls beneath it.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text      = text,
            Font      = _lblFont,
            AutoSize  = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// A 34x24 flat calendar button with no tab stop, so Tab moves only between the input boxes.
    /// </summary>
    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 24);
        b.Text = "📅";
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.FlatStyle = FlatStyle.Flat;
        b.FlatAppearance.BorderSize = 0;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop   = false;
        b.Cursor    = Cursors.Hand;
    }

    /// <summary>
    /// The arguments are x, width, y in that order: the width comes before the y position.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }

    /// <summary>
    /// Makes the grid a read-only list with single full-row selection. Users cannot add or delete
    /// rows, and the header row is 28 px with white text on the toolbar's dark blue.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor         = Color.White;
        g.BorderStyle             = BorderStyle.None;
        g.RowHeadersVisible       = false;
        g.AllowUserToAddRows      = false;
        g.AllowUserToDeleteRows   = false;
        g.SelectionMode           = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect             = false;
        g.ReadOnly                = true;
        g.Font                    = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor               = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode     = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight     = 28;
        g.RowTemplate.Height      = rowH;
        var d = g.ColumnHeadersDefaultCellStyle;
        d.BackColor = Color.FromArgb(51, 68, 100);
        d.ForeColor = Color.White;
        d.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        d.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    // 셀 글자 검정 — 그리드 공통
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment a = align == ContentAlignment.MiddleCenter
            ? DataGridViewContentAlignment.MiddleCenter
            : (align == ContentAlignment.MiddleRight
                ? DataGridViewContentAlignment.MiddleRight
                : DataGridViewContentAlignment.MiddleLeft);
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = a,
                ForeColor = Color.Black
            },
        };
    }

    /// <summary>
    /// Every toolbar button gets the same fixed 110x32 size, white bold text and an icon on the
    /// left.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text        = txt;
        b.AutoSize    = false;
        b.Size        = new Size(110, 32);
        b.Image       = icon;
        b.ImageAlign  = ContentAlignment.MiddleLeft;
        b.TextAlign   = ContentAlignment.MiddleRight;
        b.BackColor   = bg;
        b.ForeColor   = Color.White;
        b.Font        = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding     = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws the letter centred in white on a transparent 20x20 bitmap, which matches the toolbar's
    /// ImageScalingSize so the icon is not rescaled.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f  = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// base.Dispose runs in finally, so it still runs if disposing components throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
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

    private void InitializeComponent()
    {
    }

    // ToolStrip 배경색과 일치하는 커스텀 렌더러
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Uses the colour table below so the professional renderer paints the toolbar in its flat
        /// background colour.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }
    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// The gradient begin, middle and end and the border all use the same colour as
        /// tsMain.BackColor, so no gradient or border line shows.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
