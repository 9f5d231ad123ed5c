namespace SylaFen;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SylaFen.Core;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

/// <summary>
/// Purchase invoice summary for the three months ending at the chosen month (작성월). It shows one row
/// per customer with supply amount and VAT for each month, plus a total row. Window bounds are kept
/// per user in the registry.
/// </summary>
[DesignerGenerated()]
public class frmSEG008 : Form
{
    /// <summary>
    /// Fixed key under HKEY_CURRENT_USER holding FORM_LEFT, FORM_TOP, FORM_WIDTH and FORM_HEIGHT as
    /// DWORDs.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG008";

    public frmSEG008()
    {
        InitializeComponent();
        // Controls are built before the form events are attached, so the Size set during
        // construction never reaches Form_Resize.
        InitializeComponent_Impl();
        base.Load += new EventHandler(Form_Load);
        base.Shown += new EventHandler(Form_Shown);
        base.FormClosed += new FormClosedEventHandler(Form_FormClosed);
        base.Resize += new EventHandler(Form_Resize);
    }

    // Form overrides dispose to clean up the component list.
    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        // base.Dispose runs in finally, so the form is disposed even if disposing the component
        // container throws.
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Kept empty; every control is created in InitializeComponent_Impl.
    /// </summary>
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }

    private ToolStrip _tsMain;

    private ToolStrip tsMain
    {
        // Synchronized takes a lock on the form instance for each get and set.
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _tsMain;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    private ToolStripButton _btnSearch;

    /// <summary>
    /// Reassigning the button moves the Click handler: it is detached from the old instance before
    /// the new one is stored, so a button never carries the handler twice.
    /// </summary>
    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSearch;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }

    private ToolStripButton _btnPrint;

    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrint;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
            {
                _btnPrint.Click -= btnPrint_Click;
            }

            _btnPrint = value;
            if (_btnPrint != null)
            {
                _btnPrint.Click += btnPrint_Click;
            }
        }
    }

    private ToolStripButton _btnExcel;

    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnExcel;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }

            _btnExcel = value;
            if (_btnExcel != null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }

    private ToolStripButton _btnPrintSetup;

    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            }

            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
    }

    private ToolStripButton _btnClose;

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnClose;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }

    private Panel pnlTop;
    private TextBox _txtYY;

    private TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtYY;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _txtYY = value;
    }

    private TextBox _txtMM;

    private TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtMM;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _txtMM = value;
    }

    private Button _btnCal;

    /// <summary>
    /// Same rewiring as the toolbar buttons, for the calendar button's Click.
    /// </summary>
    private Button btnCal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnCal;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null)
            {
                _btnCal.Click -= btnCal_Click;
            }

            _btnCal = value;
            if (_btnCal != null)
            {
                _btnCal.Click += btnCal_Click;
            }
        }
    }

    private TextBox _txtSaup;

    private TextBox txtSaup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtSaup;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _txtSaup = value;
    }

    private DataGridView _dgv;

    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _dgv;

        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }

    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
    /// <summary>
    /// Stays false until Shown, so the Resize raised by SetBounds in RestoreSettings during Load
    /// does not write back to the registry.
    /// </summary>
    private bool _formShown = false;
    private IContainer components;

    /// <summary>
    /// Trimmed copy of one result row. The m1, m2 and m3 pairs reach the grid in the same order as
    /// the month headers, oldest first.
    /// </summary>
    private class QRow
    {
        public string custcd { get; set; }
        public string sangho { get; set; }
        public string name { get; set; }
        public string taxno { get; set; }
        public decimal? m1amt { get; set; }
        public decimal? m1vat { get; set; }
        public decimal? m2amt { get; set; }
        public decimal? m2vat { get; set; }
        public decimal? m3amt { get; set; }
        public decimal? m3vat { get; set; }
    }

    // ══════════════════════════════════════════════════════════════
    //  폼 이벤트
    // ══════════════════════════════════════════════════════════════
    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored first; the month fields then always start at the current year and
        // month, not the last search.
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // The bounds of a minimized window are not its normal bounds, so they are not saved. The
        // menu tab key removed below must match the Tag set in InitializeComponent_Impl.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG008");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Same minimized rule as on close; saving on every resize keeps the stored bounds current
        // without waiting for the form to close.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Handles the function keys for the whole form, even while a text box has focus; returning
    /// true stops the key there. keyData carries modifiers, so Shift+F6 and similar combinations
    /// fall through to the base.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:  ProSearch();              return true;
            // This report title must stay the same as the one used by the toolbar print and Excel
            // buttons.
            case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "매입계산서분기집계", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "매입계산서분기집계", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this);  return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    // ══════════════════════════════════════════════════════════════
    //  조회 - 직전3개월 / 공급가+부가세
    // ══════════════════════════════════════════════════════════════
    private void ProSearch()
    {
        // Conversion.Val reads the leading number and gives 0 for text without one, which then
        // fails the check below. For example, "2024년" gives 2024 and "2.6" rounds to 3.
        int y = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int m = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // Accepted range is year 1900 or later and month 1 to 12. The check runs before the grid
        // is touched, so a bad month leaves the previous result on screen.
        if (y < 1900 || m < 1 || m > 12) { MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return; }

        // Example: 2024-02 gives m2 = 2023-12 and m3 = 2024-01, so Ym1..Ym3 are "202312",
        // "202401", "202402". AddMonths carries across the year boundary. Note that m3 is one
        // month back and m2 is two months back.
        var baseDate = new DateTime(y, m, 1);
        var m3 = baseDate.AddMonths(-1);
        var m2 = baseDate.AddMonths(-2);
        var ym1 = m2.ToString("yyyyMM");
        var ym2 = m3.ToString("yyyyMM");
        var ym3 = baseDate.ToString("yyyyMM");

        // 헤더: 직전3개월 = Bdate-2/-1/Bdate 의 월
        QuarterSumGrid.SetHeaders(dgv, false, m2, m3, baseDate);

        // Headers were set before this try, so they show the new months even if the fetch below
        // fails.
        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended while rows are added and resumed in finally, even after an
            // error.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // Grand totals per month of supply amount (t) and VAT (v); the digit follows the month
            // order, with 1 the oldest.
            decimal t1 = 0, v1 = 0, t2 = 0, v2 = 0, t3 = 0, v3 = 0;
            // rn counts customer rows only and also serves as the row index handed to AddCust; the
            // total row is not counted.
            int rn = 0;

            { var _db = new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance); IReadOnlyList<SylaFen.Core.Models.InvoiceQuarterRow> _list;
            // Without an API login the query runs through SalesService on the local database;
            // otherwise the API receives the same Saup and three months.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
                _list = new SylaFen.Core.Services.SalesService(_db).GetBillPurchaseQuarter(new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.SaupCd, Ym1 = ym1, Ym2 = ym2, Ym3 = ym3 });
            else
                _list = QuatafenApiClient.Instance.GetBillPurchaseQuarterAsync(new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.SaupCd, Ym1 = ym1, Ym2 = ym2, Ym3 = ym3 }).GetAwaiter().GetResult();
            foreach (var row in _list)
            {
                // Null text fields become empty strings before trimming, so the grid never
                // receives null for them.
                var qrow = new QRow { custcd = (row.custcd ?? "").Trim(), sangho = (row.sangho ?? "").Trim(), name = (row.name ?? "").Trim(), taxno = (row.taxno ?? "").Trim(), m1amt = row.m1amt, m1vat = row.m1vat, m2amt = row.m2amt, m2vat = row.m2vat, m3amt = row.m3amt, m3vat = row.m3vat };

                // A missing amount counts as zero, both in the row and in the totals.
                decimal a1 = qrow.m1amt ?? 0, v1x = qrow.m1vat ?? 0;
                decimal a2 = qrow.m2amt ?? 0, v2x = qrow.m2vat ?? 0;
                decimal a3 = qrow.m3amt ?? 0, v3x = qrow.m3vat ?? 0;
                decimal ts = a1 + a2 + a3, vs = v1x + v2x + v3x;

                // rn++ hands 0 to the first customer row.
                QuarterSumGrid.AddCust(dgv, false, rn++, (qrow.custcd ?? "").Trim(), (qrow.sangho ?? "").Trim(), (qrow.name ?? "").Trim(), (qrow.taxno ?? "").Trim(), a1, v1x, a2, v2x, a3, v3x);
                t1 += a1; v1 += v1x; t2 += a2; v2 += v2x; t3 += a3; v3 += v3x;
            }}

            // The total row is added only when at least one customer row exists, so an empty
            // result leaves the grid empty.
            if (rn > 0)
                QuarterSumGrid.AddTotal(dgv, false, t1, v1, t2, v2, t3, v3);

            // rn excludes the total row; for example, 4 customers show "4건".
            lblStatus.Text = $"  조회 완료 — {ym1}~{ym3}   {rn}건";
            // Zero rows here means the query returned nothing, because the total row is only added
            // together with data.
            if (dgv.Rows.Count == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex)
        {
            // Errors are logged and shown; rows added before the failure stay in the grid.
            ErrorLogger.Log("frmSEG008.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private static string Fmt(decimal v) => v.ToString("#,##0.##");

    /// <summary>
    /// Built from the raw text of the month boxes, so the printed condition shows what was typed,
    /// such as "2024-2".
    /// </summary>
    private string BuildCond() => $"작성월 {txtYY.Text}-{txtMM.Text} (직전3개월)";

    // ══════════════════════════════════════════════════════════════
    //  버튼
    // ══════════════════════════════════════════════════════════════
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "매입계산서분기집계", BuildCond());

    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "매입계산서분기집계", BuildCond());

    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object sender, EventArgs e) => Close();

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Any registry error is swallowed, so saving
            // bounds is best effort.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // No key yet means first run, so the size set in InitializeComponent_Impl stays.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Defaults cover missing values. Width and height are raised to MinimumSize
            // (1000x640), so a stored width of 800 opens at 1000; the position is used as stored.
            // A value that Conversions.ToInteger cannot convert throws, and the catch then keeps
            // the current bounds.
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1060)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
        }
        catch { }
    }

    // ══════════════════════════════════════════════════════════════
    //  InitializeComponent_Impl
    // ══════════════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        // Assigning through the properties attaches the toolbar and calendar Click handlers.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlTop = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        txtSaup = new TextBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ── Form ──────────────────────────────────────────────────
        Text = "매입계산서 분기집계";
        Tag  = "FRMSEG008";
        BackColor = Color.FromArgb(240, 242, 248);
        // No automatic scaling, so every coordinate below is a raw pixel value.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize   = new Size(1000, 640);
        KeyPreview = true;
        Size = new Size(1060, 700);

        // ── ToolStrip ─────────────────────────────────────────────
        tsMain.BackColor           = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle           = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize    = new Size(20, 20);
        tsMain.Renderer            = new DarkRenderer();
        tsMain.ShowItemToolTips    = false;

        SetTsBtn(btnSearch,     "조회(F6)", Ic("V"),
            Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",       Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)",      Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)",      Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,      "종료(ESC)",      Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange([
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose
        ]);

        // ── pnlTop ────────────────────────────────────────────────
        pnlTop.Dock = DockStyle.Top;
        pnlTop.Height = 48;
        pnlTop.BackColor = SaleReportHelper.PanelBg;
        // The header label spans x 2 to 120, the width of the three controls below it: txtYY 2+48
        // = 50, txtMM 50+34 = 84, btnCal 84+36 = 120.
        AddHdr(pnlTop, "작성월", 2, 1, 118);
        // StyleNum takes (x, width, y), not (x, y, width).
        StyleNum(txtYY, 2, 48, 23);
        StyleNum(txtMM, 50, 34, 23);
        btnCal.SetBounds(84, 23, 36, 24);
        btnCal.Text      = "📅";
        btnCal.Font      = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.Cursor    = Cursors.Hand;
        btnCal.TabStop   = false;
        AddHdr(pnlTop, "사업장", 120, 1, 260);
        StyleTxt(txtSaup, 120, 260, 23);
        txtSaup.ReadOnly  = true;
        txtSaup.TabStop   = false;
        txtSaup.BackColor = Color.FromArgb(245, 247, 252);
        // Labels occupy y 1 to 23 and the inputs start at 23 with height 24, so they end at 47
        // inside the 48-high panel.
        pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, txtSaup });

        // ── DataGridView ──────────────────────────────────────────
        ConfigGrid(dgv, 22);
        dgv.Dock = DockStyle.Fill;

        // These four columns come first. AddCust is given code, name, representative and business
        // number in this same order, and the month columns are appended after them.
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("대표자", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter));
        // 직전3개월 공급가 / 부가세
        QuarterSumGrid.AddColumns(dgv, false, (h, w, a) => NewCol(h, w, a == DataGridViewContentAlignment.MiddleRight ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter));
        

        // ── StatusBar ─────────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking is applied from the last added control back to the first. dgv, added first,
        // therefore takes only the space the status bar, tool strip and panel leave. tsMain is
        // added after pnlTop so it docks above it.
        Controls.Add(dgv);   // Fill → 먼저
        Controls.Add(pnlTop);   // Top
        Controls.Add(tsMain);   // Top (위로)
        Controls.Add(stBar);    // Bottom

        DateInputFormatter.Attach(txtYY, txtMM);

        // Layout resumes without an immediate pass and is then performed once with all controls in
        // place.
        ResumeLayout(false);
        PerformLayout();
    }

    // ── 헬퍼 ─────────────────────────────────────────────────────
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);

    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);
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
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleTxt(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
    }

    /// <summary>
    /// Read-only grid with single full-row selection; users cannot add or delete rows.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor      = Color.White;
        g.BorderStyle          = BorderStyle.None;
        g.RowHeadersVisible    = false;
        g.AllowUserToAddRows   = false;
        g.AllowUserToDeleteRows= false;
        g.SelectionMode        = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect          = false;
        g.ReadOnly             = true;
        g.Font                 = new Font("굴림", 10f, FontStyle.Regular);
        g.GridColor            = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode  = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight  = 28;
        g.RowTemplate.Height   = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
    }

    /// <summary>
    /// Alignments other than MiddleCenter and MiddleRight become MiddleLeft. Sorting is disabled so
    /// the total row stays at the bottom.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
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
            SortMode = DataGridViewColumnSortMode.NotSortable,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    /// <summary>
    /// A fixed 104x32 size with AutoSize off keeps every toolbar button the same width whatever its
    /// caption.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws the letter in white, centered, on a 20x20 bitmap, the same size as the tool strip's
    /// ImageScalingSize, so the icon is not rescaled. The bitmap goes to the caller and is not
    /// disposed here.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors())
        {
        }
    }

    /// <summary>
    /// All gradient stops and the border use the tool strip's BackColor, so the strip paints flat.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
