/*
 * Shows a month grid of vehicle-sale customers with one row per customer and one column per day.
 * Each day cell holds a mark for whether that customer had sales, collections or both. ProSearch
 * runs two queries for the entered year and month: one gives daily sales and collection sums per
 * customer, the other gives each customer's month sales and outstanding balance. It folds these
 * into grid rows and status-bar totals. Permission bits decide which toolbar buttons show, and
 * F-key shortcuts only act when the matching button is visible. Printing and Excel export pass the
 * filled grid and a legend line to GridReportHelper, and the window's bounds persist in the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.Interaction;

namespace SylaFen;

public class frmCARSALE020 : Form
{
    /// <summary>
    /// Per-user registry key where SaveSettings writes the form's left, top, width and height and
    /// RestoreSettings reads them back.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARSALE020";
    /// <summary>
    /// PROG_ID is the key for the permission lookup in ApplyPerm; TAB_ID is stored in Tag and
    /// passed to frmMain when the form closes.
    /// </summary>
    private const string PROG_ID = "frmCARSALE020";
    private const string TAB_ID = "FRMCARSALE020";
    /// <summary>
    /// Stays false until Shown fires, so Resize events raised during construction and by SetBounds
    /// in RestoreSettings don't overwrite the stored bounds.
    /// </summary>
    private bool _formShown;

    // ── Fonts ──
    private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10, FontStyle.Bold);

    public frmCARSALE020()
    {
        // InitializeComponent is empty; every control is created and wired in
        // InitializeComponent_Impl, which must run before the event handlers below can touch the
        // controls.
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Order matters: permissions first, then stored bounds, then the year and month boxes
        // default to the current date.
        ApplyPerm();
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, so the minimized size never replaces the last
        // normal size.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(TAB_ID);
    }
    /// <summary>
    /// Saves on every resize after the first show, so the stored bounds stay current even if the
    /// form is not closed normally.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }
    private void ApplyPerm()
    {
        var useKey = CarFormHelper.GetUseKey(PROG_ID);
        // An empty key returns early, so every button stays visible as built. Bit 1 controls
        // search, bit 5 controls both print and print setup, and bit 6 controls Excel.
        if (string.IsNullOrEmpty(useKey)) return;
        btnSearch.Visible = CarFormHelper.HasBit(useKey, 1);
        btnPrint.Visible = CarFormHelper.HasBit(useKey, 5);
        btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
        btnExcel.Visible = CarFormHelper.HasBit(useKey, 6);
    }

    /// <summary>
    /// KeyPreview is on, so these keys arrive here even while a text box has focus. Each handled
    /// key returns true even when its button is hidden, so the key is consumed and does nothing.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: if (btnSearch.Visible) ProSearch(); return true;
            case Keys.F9: if (btnPrint.Visible) DoPrint(); return true;
            case Keys.F10: if (btnExcel.Visible) DoExcel(); return true;
            case Keys.F12: if (btnPrintSetup.Visible) AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    private void txtYY_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves from year to month; SuppressKeyPress keeps the Enter from reaching the text
        // box.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
    }
    private void txtMM_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter in the month box runs the search only if the search button is visible; F3 goes
        // back to the year box.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; if (btnSearch.Visible) ProSearch(); }
        else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
    }
    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is deferred with BeginInvoke so it runs after focus handling finishes; a mouse
        // click that gives focus would otherwise reset the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // 세로 리포트(거래처별 행, 월일별 열) — 조회
    private void ProSearch()
    {
        // Conversion.Val reads the leading number and yields 0 for empty text. For example,
        // "2024x" gives 2024, while an empty month gives 0 and fails the check below.
        int intYY = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int intMM = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (intYY < 1900 || intMM < 1 || intMM > 12) { MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return; }
        if (!CarFormHelper.CheckCarSaup(Text)) return;
        // For year 2024 and month 3 this gives "202403", which is compared with the first six
        // characters of ymd_320.
        var ym = $"{intYY:0000}{intMM:00}";
        var saup = AppGlobals.CarSaupCD;
        try
        {
            Cursor = Cursors.WaitCursor; dgv.SuspendLayout(); dgv.Rows.Clear();
            List<DayRow> items;
            List<MonRow> monItems;
            using (var cn = DbHelper.GetMainConnection())
            {
                // The day query sums per customer and day: hap is amount plus VAT plus slbphap,
                // and cash is the four receipt kinds. Day "00" rows are left out here but still
                // count in the month query, which matches ymd_320 by prefix. Ordering by customer
                // then day is what lets the loop below build one row per customer.
                items = cn.Query<DayRow>(@"SELECT t.custcd_320 AS custcd, RTRIM(j.sangho_030) AS sangho, SUBSTRING(t.ymd_320,7,2) AS dd,
        SUM(t.slamt_320 + t.slvat_320 + t.slbphap_320) AS hap,
        SUM(t.slcash_320 + t.slcard_320 + t.slbank_320 + t.slbill_320) AS cash
   FROM CAR320 t INNER JOIN CAR030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_320
  WHERE t.saup_320 = @S AND SUBSTRING(t.ymd_320,1,6) = @YM AND SUBSTRING(t.ymd_320,7,2) <> '00'
    AND (j.custgb_030 = '매출처' OR j.custgb_030 = '매출입')
  GROUP BY t.custcd_320, j.sangho_030, SUBSTRING(t.ymd_320,7,2)
  ORDER BY t.custcd_320 ASC, SUBSTRING(t.ymd_320,7,2) ASC",
                    new { S = saup, YM = ym }).AsList();
                // 거래처별 당월매출액/미수
                monItems = cn.Query<MonRow>(@"SELECT custcd_320 AS custcd, SUM(slamt_320 + slvat_320 + slbphap_320) AS hap,
        SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) AS jango
   FROM CAR320 WHERE saup_320 = @S AND ymd_320 LIKE @YM + '%' GROUP BY custcd_320",
                    new { S = saup, YM = ym }).AsList();
            }
            // This return is inside the try, so the finally block still resumes layout and resets
            // the cursor. No rows from the day query stops the search even if the month query
            // found rows.
            if (items.Count == 0) { MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); lblStatus.Text = "  조회 데이타가 없습니다."; return; }
            // Keyed by trimmed customer code; if two codes trim to the same key, the first one
            // wins.
            var monMap = new Dictionary<string, (decimal hap, decimal jango)>();
            foreach (var m in monItems)
            {
                var k = (m.custcd ?? "").Trim();
                if (!monMap.ContainsKey(k)) monMap[k] = (m.hap ?? 0, m.jango ?? 0);
            }
            // Index 0 is unused, so a day number indexes the array directly.
            var marks = new string[32];   // 1~31
            string? curCd = null; string curNm = ""; decimal totHap = 0, totMisu = 0;
            // Flushes the current customer as one grid row, adds its month figures to the totals
            // and clears the marks for the next customer. The first call does nothing because
            // curCd is still null.
            void Emit()
            {
                if (curCd == null) return;
                // A customer missing from the month query shows zero sales and zero balance.
                var mm = monMap.ContainsKey(curCd) ? monMap[curCd] : (hap: 0m, jango: 0m);
                // 35 cells in column order: 0 code, 1 name, 2 to 32 days 1 to 31, 33 month sales,
                // 34 balance.
                var vals = new object?[35];
                vals[0] = curCd; vals[1] = curNm;
                for (int d = 1; d <= 31; d++) vals[1 + d] = marks[d] ?? "";
                vals[33] = mm.hap.ToString("#,##0.##");
                vals[34] = mm.jango.ToString("#,##0.##");
                dgv.Rows.Add(vals);
                totHap += mm.hap; totMisu += mm.jango;
                Array.Clear(marks, 0, marks.Length);
            }
            foreach (var r in items)
            {
                var cd = (r.custcd ?? "").Trim();
                // A change of trimmed code flushes the previous customer. This relies on the
                // query's ORDER BY keeping each customer's rows together.
                if (curCd == null || cd != (curCd ?? "")) { Emit(); curCd = cd; curNm = r.sangho ?? ""; }
                int dayN = (int)Math.Round(Conversion.Val(r.dd ?? "0"));
                // Day values that parse outside 1 to 31 are skipped.
                if (dayN >= 1 && dayN <= 31)
                {
                    var hap = r.hap ?? 0; var cash = r.cash ?? 0;
                    // Later lines override earlier ones. Sales 100 with cash 0 gives ●, sales 0
                    // with cash 50 gives ▲, and both nonzero gives ◎. Both zero leaves the cell
                    // blank.
                    if (hap != 0) marks[dayN] = "●";
                    if (cash != 0) marks[dayN] = "▲";
                    if (hap != 0 && cash != 0) marks[dayN] = "◎";
                }
            }
            // Flushes the last customer, which the loop never reaches by a code change.
            Emit();
            // Row count equals customer count, and the totals come from Emit's running sums.
            lblStatus.Text = $"  조회 완료 — {ym}   거래처 {dgv.Rows.Count:#,##0}건   매출액합 {totHap:#,##0}   미수합 {totMisu:#,##0}";
        }
        catch (Exception ex)
        {
            // Errors are logged and shown instead of rethrown; the finally block restores the grid
            // layout and cursor.
            ErrorLogger.Log("frmCARSALE020.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Print widths keyed by header text for the code, name and two amount columns.
    /// </summary>
    private static Dictionary<string, float> PrintWidths() => new()
    {
        ["코드"] = 55, ["상호"] = 130, ["매출액"] = 125, ["미수"] = 125,
    };
    /// <summary>
    /// Puts the mark legend in the condition line, so printouts and exports explain the symbols.
    /// </summary>
    private string BuildCond() => $"조회월 : {txtYY.Text}-{txtMM.Text}   (● 매출발생  ▲ 수금발생  ◎ 매출+수금발생)";
    private void DoPrint() => GridReportHelper.PrintGrid(this, dgv, Text, BuildCond(), printWidths: PrintWidths());
    private void DoExcel() => GridReportHelper.ExcelExport(this, dgv, Text, BuildCond());

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => DoPrint();
    private void btnExcel_Click(object sender, EventArgs e) => DoExcel();
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens or creates the key; any failure is swallowed, so saving bounds
            // never interrupts the user.
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k is null) return;
            k.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }
    private void RestoreSettings()
    {
        try
        {
            using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k is null) return;
            // Missing values default to 40,40 with size 1280x760, and width and height are raised
            // to at least MinimumSize. A non-numeric value throws into the empty catch, which
            // leaves the built size.
            SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(k.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1280)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
        }
        catch { }
    }

    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
        txtYY.KeyDown += txtYY_KeyDown; txtYY.Enter += txt_Enter;
        txtMM.KeyDown += txtMM_KeyDown; txtMM.Enter += txt_Enter;
        btnCal.Click += btnCal_Click;

        // Layout is suspended while controls are built and resumed at the end to avoid repeated
        // relayout.
        SuspendLayout();
        Text = "월방문현황(차량)";
        Tag = TAB_ID;
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1100, 620);
        // Needed so ProcessCmdKey sees function keys before focused child controls.
        KeyPreview = true;
        Size = new Size(1280, 760);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        AddHdr(pnlSearch, "년월", 2, 1, 118);
        // StyleNum takes x, width, then y, so both boxes sit at y 23 under the "년월" header label
        // drawn at y 1 with height 22.
        StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23);
        // Overrides the right alignment that StyleNum sets.
        txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center;
        StylePick(btnCal, 84, 23);
        AddHdr(pnlSearch, "표시기호", 120, 1, 360);
        pnlSearch.Controls.Add(new Label { Text = "●  매출발생     ▲  수금발생     ◎  매출+수금발생", Bounds = new Rectangle(120, 23, 360, 24), AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White, Font = _tbFont, ForeColor = Color.FromArgb(60, 70, 90) });
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal });

        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
        // Always 31 day columns whatever the month's length; days past the month's end stay blank.
        for (int d = 1; d <= 31; d++) dgv.Columns.Add(NewCol(d.ToString(), 30, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("매출액", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("미수", 110, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is off, so rows keep the query's customer order.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking follows reverse add order, so the status strip takes the bottom, the toolbar the
        // top and the search panel sits under it. The grid then fills what is left.
        Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false); PerformLayout();
    }

    /// <summary>
    /// Header label of fixed height 22 drawn at the given position inside parent.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
    }
    /// <summary>
    /// TabStop is off, so Tab moves between the two text boxes without stopping on the calendar
    /// button.
    /// </summary>
    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 24); b.Text = "📅";
        b.Font = new Font("Segoe UI Symbol", 10);
        b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0;
        b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
        b.TabStop = false; b.Cursor = Cursors.Hand;
    }
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }
    /// <summary>
    /// Read-only, single full-row selection, no add or delete rows, with a dark header matching the
    /// toolbar color.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false; g.ReadOnly = true; g.Font = new Font("굴림", 9, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230); g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var h = g.ColumnHeadersDefaultCellStyle; h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White; h.Font = AppFontManager.GridRowFont(FontStyle.Bold); h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }
    /// <summary>
    /// Maps only center and right; every other ContentAlignment becomes middle-left.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment a = align switch
        { ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter, ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight, _ => DataGridViewContentAlignment.MiddleLeft };
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
    }
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
    }
    /// <summary>
    /// Draws the letter in white, centered on a transparent 20x20 bitmap. The bitmap is returned
    /// undisposed because the button keeps using it.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        using var font = new Font("굴림", 10, FontStyle.Bold);
        using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, font, Brushes.White, new RectangleF(0, 0, 20, 20), fmt);
        return bmp;
    }

    protected override void Dispose(bool disposing) { try { if (disposing && components != null) components.Dispose(); } finally { base.Dispose(disposing); } }
    private void InitializeComponent() { }
    private IContainer? components;
    private ToolStrip tsMain; private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
    private Panel pnlSearch; private TextBox txtYY, txtMM; private Button btnCal;
    private DataGridView dgv;
    private StatusStrip stBar; private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Dapper fills these by the query's column aliases; amounts are nullable because SUM can
    /// return NULL.
    /// </summary>
    private class DayRow { public string? custcd { get; set; } public string? sangho { get; set; } public string? dd { get; set; } public decimal? hap { get; set; } public decimal? cash { get; set; } }
    /// <summary>
    /// jango is slhap plus slbphap minus the four receipt kinds and slhalin, summed over the month.
    /// </summary>
    private class MonRow { public string? custcd { get; set; } public decimal? hap { get; set; } public decimal? jango { get; set; } }
    /// <summary>
    /// Gives the toolbar a solid background by using one color for every gradient stop and the
    /// border.
    /// </summary>
    private sealed class DarkRenderer : ToolStripProfessionalRenderer
    { public DarkRenderer() : base(new DarkColors()) { } }
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
