/*
 * Shows a yearly purchase-versus-sales report: for an end year and month and a month count, it
 * fills a grid with one row per month (purchase, sales and their difference) plus total and
 * average rows. The constructor builds every control in code, then Load restores the window bounds
 * from HKCU and fills in the current year and month with a count of 12. F6, the search button or
 * Enter in the count box run ProSearch, which checks the inputs and builds a LedgerQuery. It gets
 * rows from the API client when logged in, or from the local car sales service otherwise. Print
 * and Excel hand the filled grid and a condition caption to GridReportHelper, and window bounds
 * are written back on resize after the first show and on close unless minimized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmCARSALE021 : Form
{
    /// <summary>
    /// Built from the runtime type name, so a subclass of this form reads and writes its own
    /// registry key.
    /// </summary>
    private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;
    /// <summary>
    /// Resize also fires when RestoreSettings calls SetBounds during Load. This flag keeps those
    /// early resizes from being written back before the form is first shown.
    /// </summary>
    private bool _formShown = false;

    private IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtYY;
    private TextBox txtMM;
    private Button btnCal;
    private TextBox txtTop;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmCARSALE021()
    {
        // InitializeComponent is empty; InitializeComponent_Impl creates and lays out every
        // control, and must run before the handlers below touch txtYY, dgv and the rest.
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ---------------------------------------------------------
    // 폼 이벤트
    // ---------------------------------------------------------
    private void Form_Load(object sender, EventArgs e)
    {
        // Only the window bounds are restored; the search fields are always reset to today and 12
        // months on each open.
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text  = now.ToString("yyyy");
        txtMM.Text  = now.ToString("MM");
        txtTop.Text = "12";
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // From here on, every non-minimized resize persists the bounds.
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Saving while minimized would store the minimized position and size, so that case is
        // skipped.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ---------------------------------------------------------
    // 디자이너 필드
    // ---------------------------------------------------------
    private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f,  System.Drawing.FontStyle.Bold);
    private static readonly System.Drawing.Font _tbFont  = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

    // ---------------------------------------------------------
    // ProcessCmdKey
    // ---------------------------------------------------------
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true consumes the key, so the focused textbox never sees F6, F9, F10, F12 or
        // Escape. Other keys go to the base handling.
        switch (keyData)
        {
            case Keys.F6:  ProSearch();                                                 return true;
            case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "년간매출매입현황", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "년간매출매입현황", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this);                     return true;
            case Keys.Escape: Close();                                                  return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ---------------------------------------------------------
    // 달력
    // ---------------------------------------------------------
    private void btnCal_Click(object sender, EventArgs e)
    {
        // The picker writes the chosen year and month back into txtYY and txtMM.
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    // ---------------------------------------------------------
    // 키 핸들러
    // ---------------------------------------------------------
    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves to the next field instead of being typed. SuppressKeyPress stops the key
        // from also reaching the textbox.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtMM.Focus(); txtMM.SelectAll();
        }
    }

    /// <summary>
    /// Enter moves forward to the month count and F3 steps back to the year, giving a keyboard path
    /// year, month, count, search.
    /// </summary>
    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtTop.Focus(); txtTop.SelectAll();
        }
        else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
    }

    private void txtTop_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            ProSearch();
        }
        else if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is deferred with BeginInvoke so it runs after focus handling finishes.
        // Otherwise a mouse click that gave focus could reset the caret and drop the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ---------------------------------------------------------
    // 조회
    // ---------------------------------------------------------
    private void ProSearch()
    {
        // Val reads the leading numeric part and returns 0 for text with none. For example "2024"
        // gives 2024, while "abc" gives 0 and fails the check below.
        int    yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int    mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // Only a lower year bound is checked; any year from 1900 upward with a month from 1 to 12
        // is accepted.
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus(); return;
        }

        int    top  = (int)Math.Round(Conversion.Val(txtTop.Text.Trim()));
        // A blank, zero or negative count falls back to 12, and the box is corrected so the
        // caption and printout match.
        if (top < 1) { top = 12; txtTop.Text = "12"; }

        // Six-character year-month, e.g. yy=2024, mm=3 gives "202403"; it is passed as EndYmd even
        // though it has no day.
        string endYm = $"{yy:0000}{mm:00}";

        try
        {
            Cursor = Cursors.WaitCursor;
            // The finally block resumes layout and restores the cursor on every exit, including
            // the early returns below.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            var query = new LedgerQuery { Saup = DbSaup, EndYmd = endYm, TopN = top };

            IReadOnlyList<AnnualSalePurchaseRow> data = FetchRows(query);
            // A null result ends the search with an empty grid and no message; the status text is
            // left unchanged.
            if (data == null) return;

            if (data.Count == 0)
            {
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                lblStatus.Text = "  조회 데이타 없음"; return;
            }

            decimal tBuy = 0, tSale = 0, tAmt = 0;
            foreach (var r in data)
            {
                // Null month strings become empty, and null amounts count as zero in both the row
                // and the totals.
                string ym   = (r.ym ?? "").Trim();
                decimal ib  = r.ib ?? 0;
                decimal sl  = r.sl ?? 0;
                // Difference is sales minus purchase, so a month that bought more than it sold
                // shows a negative value.
                decimal amt = sl - ib;

                // "202403" becomes "2024년 03월". Any value that is not exactly six characters is
                // shown as it came.
                string label = ym.Length == 6 ? ym[..4] + "년 " + ym[4..] + "월" : ym;
                dgv.Rows.Add(label,
                    ib.ToString("#,##0.##"), sl.ToString("#,##0.##"), amt.ToString("#,##0.##"));
                tBuy += ib; tSale += sl; tAmt += amt;
            }

            // 합계/평균
            var rowSum = dgv.Rows[dgv.Rows.Add("합계",
                tBuy.ToString("#,##0.##"), tSale.ToString("#,##0.##"), tAmt.ToString("#,##0.##"))];
            // Averages divide by the requested count, not by the rows returned. With top=12 and
            // only 9 months totalling 900, the average shows 75. Math.Round with decimals rounds
            // midpoints to even, so 2.5 becomes 2.
            var rowAvg = dgv.Rows[dgv.Rows.Add("평균",
                Math.Round(tBuy / top, 0).ToString("#,##0.##"),
                Math.Round(tSale / top, 0).ToString("#,##0.##"),
                Math.Round(tAmt  / top, 0).ToString("#,##0.##"))];

            // Total and average rows get a tinted background and bold font to stand apart from the
            // month rows. Grid sorting is disabled, so they stay last.
            foreach (var r in new[] { rowSum, rowAvg })
            {
                r.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
                r.DefaultCellStyle.Font      = new Font("굴림", 10f, FontStyle.Bold);
            }

            // The status line reports the number of rows actually returned, which can be fewer
            // than the requested count.
            lblStatus.Text = $"  조회 완료 — 매출월 {yy:0000}-{mm:00} 이하 최근 {data.Count}개월   " +
                             $"매입합 {tBuy:#,##0}   매출합 {tSale:#,##0}   차액합 {tAmt:#,##0}";
        }
        catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Virtual so a derived form can point the same screen at a different business code or data
    /// source.
    /// </summary>
    protected virtual string DbSaup => AppGlobals.CarSaupCD;
    /// <summary>
    /// When logged in, the async API call is blocked on synchronously on the UI thread. Otherwise
    /// the local repository is used. Exceptions from either path reach the catch in ProSearch.
    /// </summary>
    protected virtual IReadOnlyList<AnnualSalePurchaseRow> FetchRows(LedgerQuery query) => QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetCarSaleAnnualSalePurchaseAsync(query).GetAwaiter().GetResult()
                : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetAnnualSalePurchase(query);

    /// <summary>
    /// Uses the raw textbox text rather than the validated values. A print or export before
    /// searching captions whatever is currently typed.
    /// </summary>
    private string BuildCond() => $"매출월 : {txtYY.Text}-{txtMM.Text} 이하 (최근 {txtTop.Text.Trim()}개월)";

    // ---------------------------------------------------------
    // 버튼 핸들러
    // ---------------------------------------------------------
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    /// <summary>
    /// Toolbar buttons run the same actions as F9, F10, F12 and Escape in ProcessCmdKey.
    /// </summary>
    private void btnPrint_Click(object? sender, EventArgs e)  => GridReportHelper.PrintGrid(this, dgv, "년간매출매입현황", BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e)  => GridReportHelper.ExcelExport(this, dgv, "년간매출매입현황", BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e)  => Close();

    // ---------------------------------------------------------
    // 레지스트리 (GDI Form, HKCU)
    // ---------------------------------------------------------
    private void SaveSettings()
    {
        // Writes the four bounds as DWORDs under HKCU, creating the key if needed; any failure is
        // silently ignored.
        try
        {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k is null) return;
            k.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { /* 저장 실패는 무시 */ }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k is null) return;
            // Missing values fall back to 60, 60, 900 and 760. The position is not checked against
            // the visible screen.
            int left   = Conversions.ToInteger(k.GetValue("FORM_LEFT",   60));
            int top    = Conversions.ToInteger(k.GetValue("FORM_TOP",    60));
            // Width and height are raised to at least MinimumSize (760 x 620), so a stored width
            // of 500 restores as 760.
            int width  = Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH",  900)), MinimumSize.Width);
            int height = Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height);
            SetBounds(left, top, width, height);
        }
        catch { /* 복원 실패 시 기본 크기 유지 */ }
    }

    // ---------------------------------------------------------
    // UI 초기화 (디자이너 대체)
    // ---------------------------------------------------------
    private void InitializeComponent_Impl()
    {
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        txtYY         = new TextBox(); txtMM = new TextBox();
        btnCal        = new Button();
        txtTop        = new TextBox();
        dgv           = new DataGridView();
        stBar         = new StatusStrip();
        lblStatus     = new ToolStripStatusLabel();

        // Handlers are wired before layout. The three textboxes share txt_Enter but each has its
        // own KeyDown chain.
        btnSearch.Click     += btnSearch_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        txtYY.KeyDown  += txtYY_KeyDown;  txtYY.Enter  += txt_Enter;
        txtMM.KeyDown  += txtMM_KeyDown;  txtMM.Enter  += txt_Enter;
        txtTop.KeyDown += txtTop_KeyDown; txtTop.Enter += txt_Enter;
        btnCal.Click   += btnCal_Click;

        SuspendLayout();

        // Form
        Text = "년간매출매입현황";
        Tag  = "FRMCARSALE021";
        BackColor = Color.FromArgb(240, 242, 248);
        // No auto scaling, so every hard-coded pixel position below is used as is regardless of
        // display DPI.
        AutoScaleMode = AutoScaleMode.None;
        // KeyPreview lets the form see keys before the focused control. The initial 900 x 760 size
        // matches the RestoreSettings defaults.
        MinimumSize = new Size(760, 620); KeyPreview = true; Size = new Size(900, 760);

        // ---- 툴바 ----
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // Without this renderer, the professional renderer would paint its own gradient over the
        // navy BackColor.
        tsMain.Renderer = new DarkRenderer();

        // Each button gets a white letter icon from Ic; the Excel and Close buttons both use "X".
        SetTsBtn(btnSearch,     "조회(F6)", Ic("V"),  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)", Ic("P"),  Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose });

        // ---- 검색 패널 ----
        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // The "년월" header is 122 wide from x=2, covering txtYY (x 2, width 56), txtMM (x 58, width
        // 40) and btnCal (x 98, width 26), which ends at 124.
        AddHdr(pnlSearch, "년월",   2,  1, 122);
        // StyleNum takes x, width, y in that order, so txtYY sits at x=2, 56 wide, 23 from the
        // top.
        StyleNum(txtYY,   2,  56, 23); StyleNum(txtMM, 58, 40, 23);
        // Must come after StyleNum, which sets right alignment; year and month are centered, while
        // the count stays right-aligned.
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(98, 23, 26, 24); btnCal.Text = "…";
        btnCal.FlatStyle = FlatStyle.Flat; btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;  btnCal.TabStop = false;

        AddHdr(pnlSearch, "개월수", 124, 1, 56);
        StyleNum(txtTop, 124, 50, 23);

        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, txtTop });

        // ---- DataGridView ----
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;

        // Column order must match the four values passed to Rows.Add in ProSearch: label,
        // purchase, sales, difference.
        dgv.Columns.Add(NewCol("년월",              160, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("매입액",            200, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출액",            200, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("차액(매출-매입)",   200, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is off so a header click cannot move the total and average rows out of the last
        // two positions.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ---- 상태바 ----
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ---- 폼에 추가 ----
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, null);
        ResumeLayout(false); PerformLayout();
    }

    // ---------------------------------------------------------
    // 공통 헬퍼
    // ---------------------------------------------------------
    private void AddLbl(Control parent, string text, int x, int y)
    {
        // The width is the measured text width plus 14 px of padding, with a fixed height of 20.
        var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Unlike AddLbl, the caller gives the width so a header can span several inputs beneath it;
    /// the height is 22.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// The parameter order is x, width, y, not x, y, width. All boxes are 24 px tall with bold
    /// right-aligned text.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right;
    }

    /// <summary>
    /// The grid is read-only with whole-row, single selection and no user add or delete. rowH sets
    /// the template height for rows added later.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230); g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight are translated; any other ContentAlignment falls back to
    /// left alignment.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        col.DefaultCellStyle = new DataGridViewCellStyle
        {
            Alignment = align == ContentAlignment.MiddleCenter  ? DataGridViewContentAlignment.MiddleCenter :
                        align == ContentAlignment.MiddleRight   ? DataGridViewContentAlignment.MiddleRight :
                                                                   DataGridViewContentAlignment.MiddleLeft,
            ForeColor = Color.Black
        };
        return col;
    }

    /// <summary>
    /// AutoSize is turned off so every toolbar button keeps the same 110 x 32 size whatever its
    /// text length.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32); b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws the letter centered in white on a transparent 20 x 20 bitmap. The graphics, font and
    /// format are disposed here; the returned bitmap is not.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Only the components container is disposed here; base.Dispose in the finally still
            // runs if that throws.
            if (disposing && components != null) components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // ---------------------------------------------------------
    // 다크 렌더러
    // ---------------------------------------------------------
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Supplies DarkColors so the toolbar background and border are drawn flat in the same navy
        /// as tsMain.BackColor.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }
    /// <summary>
    /// Begin, middle and end all share one color, so the gradient renders as a solid fill.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }
}
