/*
 * Shows a report form that lists sales rows for a date range, optionally narrowed to one sales
 * customer and one product, with a converted-kg figure per row and a check box to select rows.
 * ProSearch builds a LedgerQuery from the search boxes, lets Scope veto or adjust it, and loads
 * rows from either the API client or the local sales service. It then fills the detail grid, the
 * parallel _kgValues list and a one-row totals grid. RecalcSelectedSum reads _kgValues by row
 * index to keep the totals grid's selected-sum cell current as boxes are ticked. Print and Excel
 * pass both grids plus period and filter text built from the current box contents. Window bounds
 * are saved to the current user's registry on resize and close, and restored on load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmSALE029 : Form
{
    /// <summary>
    /// Per-form registry key under HKEY_CURRENT_USER holding only the four window-bound values
    /// written by SaveSettings.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE029";
    /// <summary>
    /// Stays false until Shown fires. Resize events raised earlier, including the one from
    /// SetBounds in RestoreSettings during Load, therefore do not write the registry.
    /// </summary>
    private bool _formShown;
    private System.ComponentModel.IContainer? components;

    private ToolStrip tsMain = null!;
    private ToolStripButton btnSearch = null!;
    private ToolStripButton btnPrint = null!;
    private ToolStripButton btnExcel = null!;
    private ToolStripButton btnPrintSetup = null!;
    private ToolStripButton btnClose = null!;
    private Panel pnlSearch = null!;
    private TextBox txtStYY = null!;
    private TextBox txtStMM = null!;
    private TextBox txtStDD = null!;
    private TextBox txtEdYY = null!;
    private TextBox txtEdMM = null!;
    private TextBox txtEdDD = null!;
    private Button btnStPick = null!;
    private Button btnEdPick = null!;
    private TextBox txtJpNm = null!;
    private TextBox txtJpCd = null!;
    private Button btnPickJp = null!;
    private TextBox txtCustNm = null!;
    private TextBox txtCustCd = null!;
    private Button btnPickCust = null!;
    private Button btnSelectAll = null!;
    private Button btnDeselectAll = null!;
    private DataGridView dgv = null!;
    private DataGridView dgvHap = null!;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;

    /// <summary>
    /// Raw kg per detail row, kept in the same order as dgv rows. The grid cells hold formatted
    /// text that is blank for zero, so sums are taken from this list instead.
    /// </summary>
    private List<decimal> _kgValues = new();
    /// <summary>
    /// Used for four things: Sacd narrows the customer picker, Apply can cancel a search, HasSacd
    /// forces the local data path, and AppendTo adds scope text to the report filter line.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    public frmSALE029()
    {
        // InitializeComponent is empty; InitializeComponent_Impl creates every control and wires
        // the control-level events, so the form events below are attached after the controls
        // exist.
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ══════════════════════════════════════════════════════
    //  Form Events
    // ══════════════════════════════════════════════════════
    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored first, and then the date boxes get their default range.
        RestoreSettings();
        InitDate();
    }

    private void Form_Shown(object? sender, EventArgs e) => _formShown = true;

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Minimized bounds do not describe the normal window, so saving them would restore the
        // form at the wrong place or size next time.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE029");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (_formShown && WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Handled keys return true so the focused control never receives them; other keys go to
        // the base handling.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintSale029Report(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr()); return true;
            case Keys.F10: GridReportHelper.ExcelExportSale029(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr()); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDate()
    {
        // Default range runs from the first of the current month to today; on 15 March 2024 the
        // boxes read 2024/03/01 to 2024/03/15.
        DateTime today = DateTime.Now;
        DateTime first = new DateTime(today.Year, today.Month, 1);
        txtStYY.Text = first.ToString("yyyy");
        txtStMM.Text = first.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = today.ToString("yyyy");
        txtEdMM.Text = today.ToString("MM");
        txtEdDD.Text = today.ToString("dd");
    }

    private void txtCustNm_KeyDown(object? s, KeyEventArgs e)
    {
        // Enter and F1 both open the customer picker; F1 also marks the event handled.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
        if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
    }
    private void txtCustNm_TextChanged(object? s, EventArgs e)
    {
        // Changing the name also clears the code. Otherwise a hidden code would still filter the
        // search after the name is changed or removed.
        txtCustCd.Text = "";
    }
    private void btnPickCust_Click(object? s, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        string kw = (txtCustNm.Text ?? "").Trim();
        // An empty keyword only returns focus to the name box instead of opening the picker.
        if (kw.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            // Searches sales customers only, limited to the scope's Sacd; a null result is treated
            // as no pick and leaves both boxes unchanged.
            var r = CustSearchHelper.Search(kw, "매출처", "", this, sacd: Scope.Sacd);
            if (r == null) return;
            // Name must be set before code, because setting the name raises TextChanged, which
            // clears the code box.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE029.DoCustSearch", ex); }
    }

    private void txtJpNm_KeyDown(object? s, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
        if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
    }
    private void txtJpNm_TextChanged(object? s, EventArgs e)
    {
        // Same rule as the customer name box: editing the product name drops the stale product
        // code so it no longer filters.
        txtJpCd.Text = "";
    }
    private void btnPickJp_Click(object? s, EventArgs e) => DoJepumSearch();

    private void DoJepumSearch()
    {
        string kw = (txtJpNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtJpNm.Focus(); return; }
        try
        {
            // A null result leaves both product boxes as they were.
            var r = JepumSearchHelper.Search(kw, "", "", "", "", "", this, false);
            if (r == null) return;
            // Same order as for customers: the name's TextChanged would wipe a code written before
            // it.
            txtJpNm.Text = r.JpNm;
            txtJpCd.Text = r.JpCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE029.DoJepumSearch", ex); }
    }

    /// <summary>
    /// Builds the query, then clears and refills dgv, _kgValues and dgvHap together so row indexes
    /// stay aligned; failures are logged and shown, and the finally block restores layout and
    /// cursor on every path.
    /// </summary>
    private void ProSearch()
    {
        // The six parts are concatenated into a yyyyMMdd string, with month and day each padded to
        // two digits, then the whole padded to 8 characters with leading zeros. Example: "2024",
        // "3", "1" give "20240301".
        string st = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The boxes are not checked for real dates. A two-digit year also gets zero-filled on the
        // left, so "24","3","1" gives "00240301".
        string ed = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpCd = (txtJpCd.Text ?? "").Trim();
        // Empty codes become null, so an unpicked customer or product adds no filter instead of
        // matching an empty code.
        var q = new LedgerQuery
        {
            Saup = AppGlobals.SaupCd,
            StartYmd = st,
            EndYmd = ed,
            CustCd = custCd.Length > 0 ? custCd : null,
            JpCd = jpCd.Length > 0 ? jpCd : null,
        };
        // Returns before anything is cleared, so a refused query leaves the previous results on
        // screen.
        if (!Scope.Apply(q, this, Text)) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgv.Rows.Clear();
            dgvHap.SuspendLayout(); dgvHap.Rows.Clear();
            _kgValues.Clear();

            IReadOnlyList<Sale029Row> rows;
            // The API is used only when logged in and the scope has no Sacd; otherwise the local
            // repository is queried. The API call is waited on synchronously, blocking the form
            // until it returns.
            if (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd)
                rows = QuatafenApiClient.Instance.GetDistributionHistoryAsync(q).GetAwaiter().GetResult();
            else
                rows = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetDistributionHistory(q);

            // With no rows, both grids stay empty and dgvHap has no row, which makes
            // RecalcSelectedSum return early; the return still runs the finally block.
            if (rows.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text);
                return;
            }

            decimal total = 0;
            foreach (var r in rows)
            {
                string custtype = (r.custtype ?? "").Trim();
                string taxno = ReplaceAll((r.taxno ?? "").Trim(), "-", "");
                string custupte = (r.custupte ?? "").Trim();
                string sangho = (r.sangho ?? "").Trim();
                string zip1 = ReplaceAll((r.zip1 ?? "").Trim(), "-", "");
                string addr = (r.addr ?? "").Trim();
                string repname = (r.repname ?? "").Trim();
                string telno1 = ReplaceAll((r.telno1 ?? "").Trim(), "-", "");
                string telno2 = ReplaceAll((r.telno2 ?? "").Trim(), "-", "");
                string ymd = (r.ymd ?? "").Trim();

                // Converted kg is kg_020 times totqty_120, with null counting as 0; for example
                // 2.5 × 12 gives 30.
                decimal kg = (r.kg_020 ?? 0m) * (r.totqty_120 ?? 0m);
                _kgValues.Add(kg);

                // The first value ticks every new row, so the selected sum starts equal to the
                // overall total.
                dgv.Rows.Add(true, custtype, taxno, custupte, sangho, zip1, addr, repname, telno1, telno2, ymd, FmtKg(kg));
                total += kg;
            }

            // Both cells start with the overall total because every row begins checked.
            dgvHap.Rows.Add(FmtKg(total), FmtKg(total));
            DataGridViewCellStyle hapStyle = dgvHap.Rows[0].DefaultCellStyle;
            hapStyle.BackColor = Color.FromArgb(255, 245, 220);
            hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hapStyle.ForeColor = Color.Black;
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE029.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private void dgv_CellValueChanged(object? s, DataGridViewCellEventArgs e)
    {
        // Only the check-box column, index 0, affects the selected sum; header cells report row -1
        // and are ignored.
        if (e.RowIndex < 0 || e.ColumnIndex != 0) return;
        RecalcSelectedSum();
    }

    private void dgv_CurrentCellDirtyStateChanged(object? s, EventArgs e)
    {
        // A check-box click stays an uncommitted edit until focus leaves the cell. Committing it
        // here raises CellValueChanged at once, so the selected sum updates on each click.
        if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void RecalcSelectedSum()
    {
        // The totals row exists only after a search returned rows.
        if (dgvHap.Rows.Count == 0) return;
        decimal sel = 0;
        for (int i = 0; i <= dgv.Rows.Count - 1; i++)
        {
            // Stops if the grid somehow has more rows than recorded kg values, avoiding an index
            // out of range.
            if (i >= _kgValues.Count) break;
            object? chk = dgv.Rows[i].Cells[0].Value;
            // Only a boxed true counts; null or any other value is treated as unchecked.
            if (chk is bool b && b) sel += _kgValues[i];
        }
        dgvHap.Rows[0].Cells[1].Value = FmtKg(sel);
    }

    private void btnSelectAll_Click(object? s, EventArgs e)
    {
        // Each assignment also raises CellValueChanged, and the closing call sets the sum once
        // more after the loop.
        for (int i = 0; i <= dgv.Rows.Count - 1; i++)
            dgv.Rows[i].Cells[0].Value = true;
        RecalcSelectedSum();
    }

    private void btnDeselectAll_Click(object? s, EventArgs e)
    {
        for (int i = 0; i <= dgv.Rows.Count - 1; i++)
            dgv.Rows[i].Cells[0].Value = false;
        RecalcSelectedSum();
    }

    /// <summary>
    /// Zero shows as a blank cell. Other values get thousands separators and up to two decimals,
    /// for example 1234.5 gives "1,234.5" and 1000 gives "1,000".
    /// </summary>
    private static string FmtKg(decimal v)
    {
        if (v == 0) return "";
        return v.ToString("#,##0.##");
    }

    /// <summary>
    /// Null input becomes an empty string, so callers can chain further string calls safely.
    /// </summary>
    private static string ReplaceAll(string? s, string old, string repl)
    {
        if (s == null) return "";
        return s.Replace(old, repl);
    }

    // ── 마지막 조회 조건 텍스트 ──
    private string BuildPeriodStr()
    {
        string s1 = txtStYY.Text.Trim();
        string s2 = txtStMM.Text.Trim().PadLeft(2, '0');
        string s3 = txtStDD.Text.Trim().PadLeft(2, '0');
        string e1 = txtEdYY.Text.Trim();
        string e2 = txtEdMM.Text.Trim().PadLeft(2, '0');
        string e3 = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{s1}-{s2}-{s3} ~ {e1}-{e2}-{e3}";
    }

    /// <summary>
    /// Adds a customer part and a product part only when their names are filled, with the code in
    /// parentheses only when one was picked. Parts are joined by three spaces, then scope text is
    /// appended.
    /// </summary>
    private string BuildOptStr()
    {
        var parts = new List<string>();
        string custNm = (txtCustNm.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpNm = (txtJpNm.Text ?? "").Trim();
        string jpCd = (txtJpCd.Text ?? "").Trim();
        if (custNm.Length > 0)
            parts.Add(custCd.Length > 0 ? $"매출처:{custNm}({custCd})" : "매출처:" + custNm);
        if (jpNm.Length > 0)
            parts.Add(jpCd.Length > 0 ? $"상품:{jpNm}({jpCd})" : "상품:" + jpNm);
        return Scope.AppendTo(string.Join("   ", parts));
    }

    private void btnSearch_Click(object? s, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? s, EventArgs e) => GridReportHelper.PrintSale029Report(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr());
    private void btnExcel_Click(object? s, EventArgs e) => GridReportHelper.ExcelExportSale029(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr());
    private void btnPrintSetup_Click(object? s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? s, EventArgs e) => Close();

    /// <summary>
    /// Enter moves focus to the next box in the chain and selects its text. Only the six date boxes
    /// and the two code boxes use this handler; the two name boxes appear here only as focus
    /// targets.
    /// </summary>
    private void ymd_KeyDown(object? s, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        TextBox[] chain = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd, txtCustNm, txtCustCd };
        for (int i = 0; i <= chain.Length - 1; i++)
        {
            if (s == chain[i])
            {
                // Enter in either code box also runs the search. For txtJpCd, focus then moves on
                // to txtCustNm; txtCustCd is last in the chain, so focus stays there.
                if (s == txtCustCd || s == txtJpCd) ProSearch();
                if (i + 1 < chain.Length) { chain[i + 1].Focus(); chain[i + 1].SelectAll(); }
                return;
            }
        }
    }

    private void txt_Enter(object? s, EventArgs e)
    {
        // SelectAll is deferred with BeginInvoke so it runs after the focus change completes;
        // called directly in Enter, the selection can be reset by the mouse click that gave focus.
        if (s is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ══════════════════════════════════════════════════════
    //  Settings
    // ══════════════════════════════════════════════════════
    private void SaveSettings()
    {
        // Registry errors are swallowed, so failing to save bounds never interrupts resizing or
        // closing.
        try
        {
            using RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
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
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // With no saved key, the designer size set in InitializeComponent_Impl is kept.
            if (key == null) return;
            // Missing values fall back to 60, 60, 1500 and 800. Width and height are raised to
            // MinimumSize (1400×700), so a stored width of 1200 becomes 1400; position is not
            // clamped.
            int left = Convert.ToInt32(key.GetValue("FORM_LEFT", 60));
            int top = Convert.ToInt32(key.GetValue("FORM_TOP", 60));
            int width = Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1500)), MinimumSize.Width);
            int height = Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height);
            SetBounds(left, top, width, height);
        }
        catch { }
    }

    // ══════════════════════════════════════════════════════
    //  InitializeComponent_Impl
    // ══════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        // All controls are created here rather than in InitializeComponent.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtStYY = new TextBox();
        txtStMM = new TextBox();
        txtStDD = new TextBox();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        btnStPick = new Button();
        btnEdPick = new Button();
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        btnPickJp = new Button();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        btnSelectAll = new Button();
        btnDeselectAll = new Button();
        dgv = new DataGridView();
        dgvHap = new DataGridView();

        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ── 이벤트 연결 ──
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        // These eight boxes share the Enter-chain and select-on-focus handlers; the two name boxes
        // get their own key and text handlers below.
        foreach (TextBox tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpCd, txtCustCd })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter += txt_Enter;
        }
        txtJpNm.KeyDown += txtJpNm_KeyDown;
        txtJpNm.TextChanged += txtJpNm_TextChanged;
        txtJpNm.Enter += txt_Enter;
        btnPickJp.Click += btnPickJp_Click;
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter += txt_Enter;
        btnPickCust.Click += btnPickCust_Click;
        btnSelectAll.Click += btnSelectAll_Click;
        btnDeselectAll.Click += btnDeselectAll_Click;
        dgv.CellValueChanged += dgv_CellValueChanged;
        dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;

        SuspendLayout();

        // Form
        Text = "농산물유통이력신고";
        Tag = "FRMSALE029";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1400, 700);
        KeyPreview = true;
        // Starting size, replaced in Load by RestoreSettings when a saved key exists.
        Size = new Size(1500, 800);

        // ToolStrip
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        // Toolbar order is Search, Print, Print setup, Excel, then Close, with separators between
        // the groups.
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch,
            new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(),
            btnClose
        });

        // ── 조회 패널 ──
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 매출기간: [ [From][To] ]
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        // Product is placed at x 588 and customer at x 328, so on screen the customer filter sits
        // left of the product filter despite the call order.
        SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 588, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60);

        // The two selection buttons are stacked vertically at the same x, filling the panel's
        // 48-pixel height.
        StyleSelBtn(btnSelectAll, "전체선택", new Point(856, 1), new Size(100, 22));
        StyleSelBtn(btnDeselectAll, "전체해제", new Point(856, 25), new Size(100, 22));
        pnlSearch.Controls.Add(btnSelectAll);
        pnlSearch.Controls.Add(btnDeselectAll);

        // ── 합계 그리드 ──
        ConfigGrid(dgvHap);
        // The totals grid sits inside the search panel, right of the selection buttons, with two
        // columns: overall total and selected total.
        dgvHap.Location = new Point(962, 1);
        dgvHap.Size = new Size(300, 46);
        dgvHap.Columns.Add(NewCol("전체합계", 120, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("선택합계", 120, ContentAlignment.MiddleRight));
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
        dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        pnlSearch.Controls.Add(dgvHap);

        // ── 상세 그리드 ──
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // ConfigGrid made the grid read-only; it is reopened here, while every column except the
        // check-box column is added read-only, so only the check boxes can be edited.
        dgv.ReadOnly = false;

        // Column 0 is the check-box column that RecalcSelectedSum, the CellValueChanged filter and
        // the select buttons all rely on.
        var chkCol = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 50 };
        chkCol.DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter };
        dgv.Columns.Add(chkCol);
        dgv.Columns.Add(NewROCol("거래유형", 80, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("사업자번호", 110, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("차량등록번호", 95, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("상호", 180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewROCol("우편번호", 65, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("주소", 280, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewROCol("대표자", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("전화번호", 100, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("휴대번호", 100, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("거래일자", 85, ContentAlignment.MiddleCenter));
        // Column 11 shows FmtKg text; its raw value lives in _kgValues.
        dgv.Columns.Add(NewROCol("환산kg", 70, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── StatusBar ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls are laid out in reverse order of addition: stBar takes the bottom,
        // tsMain the top, pnlSearch the strip below the toolbar, and dgv fills what remains.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Each year/month/day triplet is attached as one date group.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Shared look for both grids: no row headers, no user add or delete, single full-row
    /// selection, fixed 28-pixel rows and read-only by default.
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
        g.Font = new Font("굴림", 10, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = 28;

        DataGridViewCellStyle h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// ContentAlignment is mapped to the grid's alignment enum; any value other than MiddleCenter
    /// or MiddleRight falls back to MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
        if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
        if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
        var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
        return c;
    }

    /// <summary>
    /// Same as NewCol but read-only, which keeps the column fixed even though dgv itself is
    /// editable.
    /// </summary>
    private DataGridViewTextBoxColumn NewROCol(string text, int width, ContentAlignment align)
    {
        DataGridViewTextBoxColumn c = NewCol(text, width, align);
        c.ReadOnly = true;
        return c;
    }

    /// <summary>
    /// Toolbar buttons use a fixed 110×36 size, text only, on the given background colour.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt;
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    /// <summary>
    /// Flat, borderless button at an absolute position inside the search panel.
    /// </summary>
    private void StyleSelBtn(Button btn, string txt, Point loc, Size sz)
    {
        btn.Text = txt;
        btn.Location = loc;
        btn.Size = sz;
        btn.Font = new Font("굴림", 10, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = Color.FromArgb(80, 110, 150);
        btn.FlatStyle = FlatStyle.Flat;
        btn.FlatAppearance.BorderSize = 0;
    }

    [System.Diagnostics.DebuggerNonUserCode]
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

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }
}
