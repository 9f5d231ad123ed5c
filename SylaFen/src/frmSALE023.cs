/*
 * A WinForms report form that shows, for one year and month, five totals per row in a list grid
 * (the grid headed 분류명, 매출, 매입, 원가, 이익, 이익율), with a one-row grand total grid above it. The user
 * types a year and month or picks them from the calendar button, then runs ProSearch with F6,
 * Enter in the month box or the toolbar. ProSearch checks the input, builds a LedgerQuery, lets
 * the per-user SalesScope adjust or veto it, and reads rows either from the logged-in API client
 * or from a local SalesService. It fills both grids and the status bar. Print and Excel hand both
 * grids and a period string to GridReportHelper. Window bounds live in a per-user registry key,
 * restored on Load and saved on resize and close.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

// 대분류현황
[DesignerGenerated]
public class frmSALE023 : Form
{
    /// <summary>
    /// SaveSettings and RestoreSettings both use this per-user registry path, so changing it makes
    /// the form forget its saved position and size.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE023";
    /// <summary>
    /// Set in Form_Shown. Form_Resize ignores every resize before that, so the layout during
    /// construction and the SetBounds call in RestoreSettings never write back to the registry.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// One scope per form instance. ProSearch uses it to gate and adjust the query and to pick the
    /// data source, and BuildPeriodStr uses it to label printouts and exports.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();
    /// <summary>
    /// Shared by every instance and never disposed. The header label helpers use it for their text
    /// and for measuring width.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9F, FontStyle.Bold);
    /// <summary>
    /// StyleNum applies this shared font to the year and month boxes.
    /// </summary>
    private static readonly Font _tbFont = new("굴림", 10F, FontStyle.Bold);

    private IContainer? components;
    private ToolStrip? _tsMain;
    private ToolStripButton? _btnSearch;
    private ToolStripButton? _btnPrint;
    private ToolStripButton? _btnExcel;
    private ToolStripButton? _btnPrintSetup;
    private ToolStripButton? _btnClose;
    private Panel? pnlSearch;
    private TextBox? _txtYY;
    private TextBox? _txtMM;
    private Button? _btnCal;
    private DataGridView? _dgvHap;   // 1행 합계
    private DataGridView? _dgv;      // 대분류 목록
    private StatusStrip? stBar;
    private ToolStripStatusLabel? lblStatus;

    public frmSALE023()
    {
        // The designer stub is empty. InitializeComponent_Impl builds every control, and it must
        // run before the event hookups below and before any handler touches a control.
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ───── Form 이벤트 ─────
    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the defaults are filled in. A missing or unreadable key
        // leaves the 980x760 size set in InitializeComponent_Impl.
        RestoreSettings();
        var now = DateTime.Now;
        // Defaults to the current year as four digits and the current month zero-padded to two, so
        // March shows "03".
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // Marks the point from which resizes are persisted. Focus goes to the year box so the user
        // can type at once.
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window reports a parked position and a tiny size, so saving here would
        // overwrite the last real bounds.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE023");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Runs on every resize step after the form is shown, writing the registry each time.
        // Minimized states are skipped for the same reason as on close.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ───── 키 처리 ─────
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true consumes the key so controls never see it. F9 and F10 call the same
        // helpers as the Print and Excel buttons, with the same title and period string.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintSale023Report(this, dgv, dgvHap, "대분류현황", BuildPeriodStr()); return true;
            case Keys.F10: GridReportHelper.ExcelExportSale023(this, dgv, dgvHap, "대분류현황", BuildPeriodStr()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ───── 년월 달력 ─────
    private void btnCal_Click(object? sender, EventArgs e)
    {
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        // SuppressKeyPress stops the Enter key from reaching the box. Focus then moves to the
        // month box with its text selected, ready to overwrite.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
    }

    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter in the month box runs the search. F3 steps back to the year box.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); return; }
        if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        if (sender is not TextBox tb) return;
        // Selection is deferred with BeginInvoke so it runs after focus handling finishes.
        // Otherwise the mouse click that gave focus could clear the selection again.
        BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ───── 조회 ─────
    private void ProSearch()
    {
        // Conversion.Val reads only the leading numeric part, so "12x" gives 12 and text with no
        // digits gives 0, which then fails the check below.
        int nYr = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int nMo = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // The year has a lower bound of 1900 and no upper bound. The month must be 1 to 12.
        if (nYr < 1900 || nMo < 1 || nMo > 12)
        {
            MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }
        // The query key is a four-digit year followed by a two-digit month, so month 7 ends in
        // "07".
        string sYm = $"{nYr:0000}{nMo:00}";

        try
        {
            // Both grids are cleared before the query. On an error or a scope veto they stay empty
            // rather than showing the previous result.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();

            decimal tSl = 0, tIb = 0, tWon = 0, tPg = 0;

            // SortLevel is fixed at 1 and the business code comes from AppGlobals. Scope.Apply may
            // change the query further.
            var query = new LedgerQuery { Saup = AppGlobals.SaupCd, Ym = sYm, SortLevel = 1 };
            // When the scope rejects the query, the method returns here. The finally block still
            // resumes layout and resets the cursor.
            if (!Scope.Apply(query, this, Text)) return;

            // The remote API is used only when logged in and the scope has no Sacd. Otherwise the
            // local service runs. GetAwaiter().GetResult() blocks the UI thread until the call
            // ends and rethrows the original exception into the catch below.
            var rows = QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                ? QuatafenApiClient.Instance.GetSortSumAsync(query).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSortSum(query);

            foreach (var rs in rows)
            {
                // Null amounts count as zero in both the row and the running totals.
                decimal sl = rs.slhap ?? 0, ib = rs.ibhap ?? 0, wn = rs.wonhap ?? 0, pg = rs.prohap ?? 0;
                // The row percent is the fourth amount over the first, times 100, rounded to 2
                // places. For example, 300 over 2000 gives 15. A zero first amount gives 0 instead
                // of dividing by zero.
                decimal pct = sl != 0 ? Math.Round(pg / sl * 100M, 2) : 0;
                // "#,##0.##" adds thousands separators and at most two decimals without trailing
                // zeros, so 1234.5 shows "1,234.5". A null name shows as an empty cell.
                dgv.Rows.Add(rs.nm ?? "", sl.ToString("#,##0.##"), ib.ToString("#,##0.##"),
                             wn.ToString("#,##0.##"), pg.ToString("#,##0.##"), pct.ToString("0.##"));
                tSl += sl; tIb += ib; tWon += wn; tPg += pg;
            }

            // The total percent comes from the summed amounts, not from averaging row percents.
            // Rows (100, 10) and (300, 90) give 100/400 = 25, not the average of 10 and 30, which
            // is 20. Rounding happens only through the "0.##" format.
            decimal totalPct = tSl != 0 ? tPg / tSl * 100M : 0;
            dgvHap.Rows.Add(tSl.ToString("#,##0.##"), tIb.ToString("#,##0.##"),
                            tWon.ToString("#,##0.##"), tPg.ToString("#,##0.##"), totalPct.ToString("0.##"));
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
            // Rows[0] is the total row, because the grid was cleared and exactly one row was
            // added.
            var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
            hapStyle.BackColor = Color.FromArgb(232, 236, 246);
            hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);

            // The status totals use "#,##0", so decimals are rounded away here even though the
            // grids show up to two.
            lblStatus.Text = $"  조회 완료 — {nYr:0000}-{nMo:00}   대분류 {dgv.Rows.Count:#,##0}건   매출합 {tSl:#,##0}   이익합 {tPg:#,##0}";
        }
        catch (Exception ex)
        {
            // The error is logged under this method's name before the message box, so it is
            // recorded even if the user dismisses the dialog.
            ErrorLogger.Log("frmSALE023.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // These calls pair with the SuspendLayout calls above. The finally block runs them on
            // success, on error and on the scope-veto return.
            dgvHap.ResumeLayout();
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private string BuildPeriodStr()
    {
        // Uses the box text as typed, without ProSearch's validation or padding. Scope appends its
        // own description to it.
        return Scope.AppendTo($"{txtYY.Text}-{txtMM.Text}");
    }

    // ───── 버튼 ─────
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintSale023Report(this, dgv, dgvHap, "대분류현황", BuildPeriodStr());
    private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExportSale023(this, dgv, dgvHap, "대분류현황", BuildPeriodStr());
    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ───── 레지스트리 저장/복원 ─────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if missing. Any registry failure is
            // swallowed by the empty catch.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            // Stored as DWord values, which RestoreSettings reads back through
            // Conversions.ToInteger.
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
            // OpenSubKey returns null when nothing has been saved yet. The form then keeps its
            // built-in size. The defaults below apply only to single values missing from an
            // existing key.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 980)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
        }
        catch { }
    }

    // ═══════════════ UI 초기화 ═══════════════
    private void InitializeComponent_Impl()
    {
        // These assignments go through the synchronized properties, whose setters attach the
        // Click, KeyDown and Enter handlers to each new control.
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
        dgvHap = new DataGridView();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        Text = "대분류현황";
        Tag = "FRMSALE023";
        BackColor = Color.FromArgb(240, 242, 248);
        // Scaling is off because every control below is placed by fixed pixel coordinates.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(880, 620);
        KeyPreview = true;
        Size = new Size(980, 760);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        // Each icon is a white letter drawn by Ic on a 20x20 bitmap, matching ImageScalingSize.
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // The 118-pixel header spans the year box (x 2 to 50), the month box (50 to 84) and the
        // calendar button (84 to 118).
        AddHdr(pnlSearch, "년월", 2, 1, 118);
        // StyleNum takes x, width, then y. Both boxes sit at y 23, just below the 22-pixel header
        // at y 1.
        StyleNum(txtYY, 2, 48, 23);
        StyleNum(txtMM, 50, 34, 23);
        // This overrides the right alignment that StyleNum sets.
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;

        btnCal.SetBounds(84, 23, 34, 24);
        btnCal.Text = "📅";
        btnCal.Font = new Font("Segoe UI Symbol", 10F);
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;

        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal });

        // The total grid is fixed at 60 pixels with no scroll bars, enough for the header and its
        // single row.
        ConfigGrid(dgvHap, 28);
        dgvHap.Dock = DockStyle.Top;
        dgvHap.Height = 60;
        dgvHap.ScrollBars = ScrollBars.None;
        dgvHap.Columns.Add(NewCol("매출", 165, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매입", 165, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("원가", 165, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익", 165, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익율", 110, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        // Header clicks cannot sort, so the row order stays as the data source returned it.
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("분류명", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("매출", 150, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입", 150, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("원가", 150, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익", 150, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율", 110, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // z-order: Fill 먼저 추가 → Top 도킹 컨트롤 순서
        Controls.Add(dgv);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // The formatter is attached after both boxes exist and are placed on the panel.
        DateInputFormatter.Attach(txtYY, txtMM, null);

        // Layout was suspended while controls were added. One pass now applies docking to all of
        // them.
        ResumeLayout(false);
        PerformLayout();
    }

    // ───── UI 헬퍼 ─────
    private void AddLbl(Control parent, string text, int x, int y)
    {
        // Same look as AddHdr, but the width follows the text: its measured width plus 14 pixels
        // of padding, at a fixed height of 20.
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    // 헤더 라벨
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        // The caller sets the width. The height is fixed at 22.
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        // Only the height is fixed, at 24. The caller supplies position and width.
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }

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
        // Each call creates a new Font for the grid. Row and header fonts come from AppFontManager
        // instead.
        g.Font = new Font("굴림", 10F, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        // Rows added later take this height from the template.
        g.RowTemplate.Height = rowH;
        var ch = g.ColumnHeadersDefaultCellStyle;
        ch.BackColor = Color.FromArgb(51, 68, 100);
        ch.ForeColor = Color.White;
        ch.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        ch.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleRight and MiddleCenter map directly. Every other alignment becomes
        // MiddleLeft.
        var cellAlign = align switch
        {
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = cellAlign, ForeColor = Color.Black }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        // AutoSize is turned off so every toolbar button is the same 110x32, whatever its text.
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10F, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws the letter in white, centred on a transparent 20x20 bitmap. The graphics, font and
    /// format objects are disposed here, and the bitmap goes to the caller.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10F, FontStyle.Bold);
        using var sf = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing) { try { if (disposing && components != null) components.Dispose(); } finally { base.Dispose(disposing); } }
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent() { }

    // ═══════════════ 컨트롤 (C# 프로퍼티) ═══════════════
    private ToolStrip? tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain; [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value; }
    /// <summary>
    /// The setter unhooks Click from the old button before hooking the new one, so reassigning
    /// never double-wires or leaves a stale handler.
    /// </summary>
    private ToolStripButton? btnSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
    private ToolStripButton? btnPrint { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
    private ToolStripButton? btnExcel { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
    private ToolStripButton? btnPrintSetup { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
    private ToolStripButton? btnClose { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
    /// <summary>
    /// The year box gets two handlers: KeyDown for Enter navigation and Enter for select-all. Both
    /// move with the control on reassignment.
    /// </summary>
    private TextBox? txtYY { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; } } }
    private TextBox? txtMM { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; } } }
    private Button? btnCal { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnCal; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
    /// <summary>
    /// The grids carry no event handlers, so their setters only store the field.
    /// </summary>
    private DataGridView? dgvHap { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgvHap; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgvHap = value; }
    private DataGridView? dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value; }

    /// <summary>
    /// Paints the toolbar with DarkColors, so its background and border show the same flat colour
    /// as tsMain.BackColor.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// Begin, middle and end are all equal, so the gradient renders as one solid colour.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
