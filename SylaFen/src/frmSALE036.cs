/*
 * Builds a month's balance statement for one sales customer: the user picks a year, a month and a
 * customer (through a popup search), and a query returns an opening balance plus per-day rows.
 * ProSearch writes a running balance into the detail grid and column totals plus the closing
 * balance into the single-row summary grid. Printing and Excel export read both grids as they
 * stand, together with a period string and a customer label. Form bounds live in the current
 * user's registry, restored on Load and saved on resize after first show and on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

public class frmSALE036 : Form
{
    #region === 생성자 / 초기화 ===

    /// <summary>
    /// Registry path under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the form's
    /// left, top, width and height.
    /// </summary>
    const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE036";
    /// <summary>
    /// Set only by Shown, so the Resize raised by SetBounds inside RestoreSettings during Load does
    /// not write bounds back before the form is visible.
    /// </summary>
    private bool _formShown;

    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtSTYY;
    private TextBox txtSTMM;
    private TextBox txtCustNm;
    private TextBox txtCustCd;
    private Button btnPickCust;
    private Button btnCal;
    private DataGridView dgv;
    private DataGridView dgvHap;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Created once per form; its Sacd limits the customer popup, and it can veto or reroute a
    /// query in ProSearch.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    /// <summary>
    /// SumGridSync gets the grids only after InitializeComponent_Impl has created them, because
    /// both fields are null until then.
    /// </summary>
    public frmSALE036()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        SumGridSync.Attach(dgv, dgvHap);
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Bounds are restored first, then the period defaults to the current year and month; "MM"
    /// always gives two digits.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        var now = DateTime.Now;
        txtSTYY.Text = now.ToString("yyyy");
        txtSTMM.Text = now.ToString("MM");
    }
    private void Form_Shown(object sender, EventArgs e) => _formShown = true;
    /// <summary>
    /// After any save, the tab whose key matches this form's Tag is removed from the MDI parent.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window's bounds are not its normal position, so saving them would make the
        // next restore place the form wrongly.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE036");
    }
    private void Form_Resize(object sender, EventArgs e)
    {
        if (_formShown && WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    /// <summary>
    /// Shortcut keys are handled here for whichever control has focus; returning true stops the key
    /// from being processed further.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            // Print and Excel use whatever the grids currently hold; they do not rerun the query,
            // so an empty grid gives an empty report.
            case Keys.F9: GridReportHelper.PrintSale036Report(this, dgv, dgvHap, "잔액확인서", BuildPeriodStr(), BuildOptStr(), txtCustCd.Text.Trim()); return true;
            case Keys.F10: BalanceConfirmExcel.Export(this, dgv, dgvHap, "잔액확인서", BuildPeriodStr(), BuildOptStr(), txtCustCd.Text.Trim()); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 매출처 팝업 검색 ──────────────────────────────────────────
    private void txtCustNm_KeyDown(object s, KeyEventArgs e)
    {
        // Enter and F1 both open the popup; SuppressKeyPress keeps the key from reaching the text
        // box.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }
        if (e.KeyCode == Keys.F1)    { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
    }

    private void txtCustNm_TextChanged(object s, EventArgs e)
    {
        // Changing the name also clears the code, so a search cannot run against a customer who is
        // no longer displayed.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object s, EventArgs e) => DoCustSearch();

    private void btnCal_Click(object s, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtSTYY, txtSTMM);

    /// <summary>
    /// An empty keyword only returns focus to the name box. A null result (popup cancelled) leaves
    /// both fields unchanged. The name must be set before the code, because setting the name raises
    /// TextChanged, which clears the code.
    /// </summary>
    private void DoCustSearch()
    {
        string kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            var result = CustSearchHelper.Search(kw, "매출처", "", this, null, Scope.Sacd, null, false);
            if (result == null) return;
            txtCustNm.Text = result.Sangho;
            txtCustCd.Text = result.CustCd;
        }
        catch (Exception ex)
        {
            // Search failures are logged only; the user gets no message and the fields keep their
            // previous values.
            ErrorLogger.Log("frmSALE036.DoCustSearch", ex);
        }
    }

    // ── 조회 ──────────────────────────────────────────────────────
    private void ProSearch()
    {
        // The month is left-padded, so year text plus month "3" ends in "03"; the year is used as
        // typed.
        string ym = txtSTYY.Text.Trim() + txtSTMM.Text.Trim().PadLeft(2, '0');
        string custCd = (txtCustCd.Text ?? "").Trim();
        // Because editing the name clears the code, a name typed without choosing from the popup
        // leaves the code empty and stops the query here.
        if (custCd.Length == 0)
        {
            MessageBox.Show("매출처 입력 후 조회하세요.", Text);
            txtCustNm.Focus();
            return;
        }
        try
        {
            // Both grids are cleared before the query. An early return or an exception therefore
            // leaves them empty, and the finally block still resumes layout and restores the
            // cursor.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();
            var q = new LedgerQuery { Saup = AppGlobals.SaupCd, CustCd = custCd, Ym = ym };
            // Scope.Apply receives the query, this form and the title; false ends the search with
            // the grids already cleared.
            if (!Scope.Apply(q, this, Text))
                return;
            // 로그인 전이거나 영업사원 범위 필터가 있으면 로컬 경로로 조회한다.
            BalanceConfirmData res;
            // The API call is awaited synchronously with GetResult, so the UI thread is blocked
            // until it completes.
            if (!QuatafenApiClient.Instance.IsLoggedIn || Scope.HasSacd)
                res = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetBalanceConfirm(q);
            else
                res = QuatafenApiClient.Instance.GetBalanceConfirmAsync(q).GetAwaiter().GetResult();
            decimal OpBal = res.OpenBalance;
            var rows = res.Rows;
            // The opening row fills only the last column, with the opening balance.
            dgv.Rows.Add("기초", "", "", "", "", "", "", "", FmtN(OpBal));
            decimal tSlAmt = 0, tSlVat = 0, tSlHap = 0, tBpHap = 0, tSum = 0, tCash = 0, tHappl = 0;
            // The balance carries from row to row, so each row shows the balance after that day.
            decimal run = OpBal;
            foreach (var r in rows)
            {
                decimal slAmt  = r.slamt  ?? 0m;
                decimal slVat  = r.slvat  ?? 0m;
                decimal slHap  = r.slhap  ?? 0m;   // 매출 (공급가+부가세)
                decimal bpHap  = r.bphap  ?? 0m;   // 반품
                decimal cash   = r.slcash ?? 0m;
                decimal card   = r.slcard ?? 0m;
                decimal bank   = r.slbank ?? 0m;
                decimal bill   = r.slbill ?? 0m;
                decimal hap    = r.halin  ?? 0m;
                // The return amount is added as stored, so its sign decides whether it lowers net
                // sales; FmtNSign shows negatives with a minus.
                decimal sale = slHap + bpHap;                 // 매출 + 반품
                // The collection column leaves out bill, but the running balance below also
                // subtracts bill. For opening 1,000, sales 500, returns 0, cash 200, bill 100 and
                // discount 50, the row shows collection 200 and balance 1,150.
                decimal sann = cash + card + bank;             // 현금 + 카드 + 통장 수금
                run = run + slHap + bpHap - cash - card - bank - bill - hap;

                dgv.Rows.Add(FormatYmd(r.ymd_320), FmtN(slAmt), FmtN(slVat), FmtN(slHap),
                    FmtNSign(bpHap), FmtNSign(sale), FmtN(sann),
                    FmtN(hap), FmtN(run));

                // tCash sums the collection column, so bill amounts are not in the collection
                // total.
                tSlAmt += slAmt; tSlVat += slVat; tSlHap += slHap; tBpHap += bpHap;
                tSum += sale; tCash += sann; tHappl += hap;
            }
            // The final column is the last running balance. With no rows it equals the opening
            // balance.
            dgvHap.Rows.Add(FmtN(tSlAmt), FmtN(tSlVat), FmtN(tSlHap),
                FmtNSign(tBpHap), FmtNSign(tSum), FmtN(tCash),
                FmtN(tHappl), FmtN(run));
            // The summary grid holds exactly one row, so styling index 0 after Rows.Add highlights
            // the totals row.
            var refTot = dgvHap.Rows[0].DefaultCellStyle;
            refTot.BackColor = Color.FromArgb(255, 245, 220);
            refTot.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            refTot.ForeColor = Color.Black;
            // The count includes the opening row, so n daily rows report n+1.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE036.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// YYYYMMDD 형식의 날짜를 YYYY-MM-DD 형식으로 변환.
    /// </summary>
    private static string FormatYmd(string? ymd)
    {
        // Null becomes "" and text shorter than 8 characters is returned unchanged. Longer text
        // uses only its first 8 characters, so "12345678" gives "1234-56-78".
        if (ymd == null || ymd.Length < 8) return ymd ?? "";
        return ymd.Substring(0, 4) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
    }

    /// <summary>
    /// Keeps up to two decimals with thousands separators, so 1234.5 becomes "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v == 0m ? "0" : v.ToString("#,##0.##");

    /// <summary>
    /// Rounds to whole units with an explicit minus for negatives, so -1234.56 becomes "-1,235".
    /// </summary>
    private static string FmtNSign(decimal v) => v == 0m ? "0" : v.ToString("#,##0;-#,##0");

    /// <summary>
    /// Runs from day 01 to the month's last day, so month "2" of a leap year ends on 29. If the
    /// year or month does not parse into range, the last day falls back to 31 and the text is used
    /// as typed.
    /// </summary>
    private string BuildPeriodStr()
    {
        string y = txtSTYY.Text.Trim();
        string m = txtSTMM.Text.Trim().PadLeft(2, '0');
        int last = 31;
        if (int.TryParse(y, out int yy) && int.TryParse(m, out int mm) && yy >= 1 && yy <= 9999 && mm >= 1 && mm <= 12)
            last = DateTime.DaysInMonth(yy, mm);
        return $"{y}-{m}-01 ~ {y}-{m}-{last:00}";
    }

    /// <summary>
    /// Report caption for the customer; an empty name gives an empty string rather than a bare
    /// label.
    /// </summary>
    private string BuildOptStr()
    {
        string nm = (txtCustNm.Text ?? "").Trim();
        return nm.Length > 0 ? "매출처:" + nm : "";
    }

    private void btnSearch_Click(object s, EventArgs e) => ProSearch();
    private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintSale036Report(this, dgv, dgvHap, "잔액확인서", BuildPeriodStr(), BuildOptStr(), txtCustCd.Text.Trim());
    private void btnExcel_Click(object s, EventArgs e) => BalanceConfirmExcel.Export(this, dgv, dgvHap, "잔액확인서", BuildPeriodStr(), BuildOptStr(), txtCustCd.Text.Trim());
    private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object s, EventArgs e) => Close();

    /// <summary>
    /// Shared by the year, month and code boxes. Enter moves from year to month to customer name,
    /// and Enter in the code box runs the query. The name box uses its own handler.
    /// </summary>
    private void ymd_KeyDown(object s, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (s == txtSTYY) { txtSTMM.Focus(); txtSTMM.SelectAll(); }
        if (s == txtSTMM) { txtCustNm.Focus(); txtCustNm.SelectAll(); }
        if (s == txtCustCd) ProSearch();
    }

    // ── Enter 시 전체 선택 ───────────────────────────────────────
    private void txt_Enter(object s, EventArgs e)
    {
        // BeginInvoke defers SelectAll until the current focus handling finishes, so a mouse click
        // that set the caret does not undo the selection.
        if (s is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Any registry failure is swallowed, so
            // bounds simply go unsaved.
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
            // With no key the designer size stays. A missing value falls back to 60, 60, 1200 or
            // 800, and width and height are raised to MinimumSize (1100×700) if smaller.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(key.GetValue("FORM_TOP", 60)), Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1200)), MinimumSize.Width), Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
        }
        catch { }
    }

#endregion



    /// <summary>
    /// Creates every control and wires its handlers before any layout properties are set.
    /// Controls.Add order drives docking: the Fill grid is added first, so it is laid out last and
    /// takes the space left by the status bar, toolbar, search panel and summary grid.
    /// </summary>
    private void InitializeComponent_Impl()
    {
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
        txtSTYY = new TextBox();
        txtSTYY.KeyDown += ymd_KeyDown;
        txtSTYY.Enter += txt_Enter;
        txtSTMM = new TextBox();
        txtSTMM.KeyDown += ymd_KeyDown;
        txtSTMM.Enter += txt_Enter;
        btnCal = new Button();
        btnCal.Click += btnCal_Click;
        txtCustNm = new TextBox();
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter += txt_Enter;
        txtCustCd = new TextBox();
        txtCustCd.KeyDown += ymd_KeyDown;
        txtCustCd.Enter += txt_Enter;
        btnPickCust = new Button();
        btnPickCust.Click += btnPickCust_Click;
        dgv = new DataGridView();
        dgvHap = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();
        // Form
        Text = "잔액확인서";
        Tag = "FRMSALE036";
        BackColor = Color.FromArgb(240, 242, 248);
        // Sizes and positions are plain pixels and are not rescaled by font or DPI.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1100, 700);
        KeyPreview = true;
        Size = new Size(1200, 800);

        // tsMain
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch,new ToolStripSeparator(),
            btnPrint,btnPrintSetup,btnExcel,new ToolStripSeparator(),
            btnClose
        });

        // pnlSearch
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // Both search groups are placed on the panel at x offsets 0 and 120 by the shared helper.
        SaleReportHelper.PlaceMonthInline(pnlSearch, "년월", 0, 1, 23, txtSTYY, txtSTMM, btnCal);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처(필수)", 120, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

        ConfigGrid(dgvHap);
        dgvHap.Dock = DockStyle.Top;
        dgvHap.Height = 60;
        // The summary grid has the detail grid's columns minus the date, eight in all, matching
        // the eight values ProSearch adds.
        dgvHap.Columns.Add(NewCol("공급가", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("부가세", 110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("반품", 110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("순매출", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("수금", 110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("할인", 90, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 합계 그리드 — 합계 행 서식은 조회 시 첫 행에 지정
        dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

        // dgv
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("일자", 95, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("반품", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("순매출", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("할인", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현미수", 130, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Programmatic sort means header clicks do not reorder rows, so the opening row stays
        // first and the running balance stays in date order.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

        // stBar
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        Controls.Add(dgv);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.AttachYY(txtSTYY);
        DateInputFormatter.AttachMM(txtSTMM);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Shared read-only, single-row-selection settings for both grids; alternating rows stay white,
    /// so no banding appears.
    /// </summary>
    private void ConfigGrid(DataGridView g)
    {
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
        g.RowTemplate.Height = 28;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// Alignments other than MiddleCenter and MiddleRight become MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    /// <summary>
    /// AutoSize is turned off so the fixed 110×36 size applies to every toolbar button.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt;
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    /// <summary>
    /// base.Dispose runs in finally, so it still runs if disposing the container throws.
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
}
