/*
 * Shows a year-long sales summary: for the twelve months ending at the chosen year and month, it
 * lists sales, collections and outstanding amounts per month, then adds a total row and an average
 * row. On load the form restores its saved window bounds, fills the year and month with today and
 * loads the department list. ProSearch works out the twelve month keys and builds a LedgerQuery
 * from the department and customer filters. It lets the user's SalesScope adjust or veto that
 * query, fetches rows from the web API or the local sales service, and fills the grid. Print and
 * Excel export reuse the grid along with a condition line from BuildCond.
 */
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>년간매출현황 (frmSALE022) — 년간매출현황 (ex/pas). 조회년월 기준 직전 12개월의 매출·수금·미수를 월별로 표시 + 합계/평균.</summary>
[DesignerGenerated]
public class frmSALE022 : Form
{
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER that holds this form's last position and size.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE022";
    /// <summary>
    /// Set only once the form is shown, so the Resize raised by RestoreSettings' SetBounds during
    /// Load does not write the bounds straight back.
    /// </summary>
    private bool _formShown;
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// Fixed for the form's lifetime. Its Sacd limits customer lookup, its Apply can change or
    /// reject a query, and HasSacd picks the data path in ProSearch.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();   // 로그인 사용자 매출 범위(ex)
    public frmSALE022()
    {
        InitializeComponent();
        // The real control construction happens here. Each control is assigned through its
        // property, whose setter also hooks that control's event handlers.
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ══════════ 폼 수명주기 ══════════
    private void Form_Load(object sender, EventArgs e)
    {
        // Runs before the date defaults, so restored bounds apply before the form is first shown.
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        LoadBuse();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds read while minimized are not the normal window size, so they are not saved.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE022");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Saves on every resize after the form is shown. Minimized resizes are skipped for the
        // same reason as on close.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on, so these shortcuts work whichever child control has focus. Returning true
    /// stops the key from reaching that control.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "년간매출현황", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "년간매출현황", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ══════════ 콤보/유틸 ══════════
    private void LoadBuse()
    {
        try
        {
            cboBuse.Items.Clear();
            // The blank first item means "all departments": CodeOf returns an empty string for it,
            // and ProSearch then sends a null department.
            cboBuse.Items.Add("");
            using var conn = DbHelper.GetMainConnection();
            // Only rows of gubun 'P' for the current business are listed, shown as "code name" so
            // CodeOf can split the code back out.
            foreach (dynamic row in conn.Query("SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010  WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                cboBuse.Items.Add($"{row.cd} {row.nm}");
            cboBuse.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE022.LoadBuse", ex); }
    }

    /// <summary>
    /// Returns the text before the first space of the selected item, or the whole text when there
    /// is no space. For example, "P01 영업1팀" gives "P01".
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
        int i = t.IndexOf(' ');
        return (i > 0 ? t.Substring(0, i) : t).Trim();
    }

    // ══════════ 이벤트: ▦달력 / Enter 이동 ══════════
    private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    private void txtYY_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
    }

    private void txtMM_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboBuse.Focus(); }
        else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
    }

    private void cboBuse_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); }
        else if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
        else if (e.KeyCode == Keys.F2) { cboBuse.DroppedDown = true; }
    }

    private void txtCust_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
        else if (e.KeyCode == Keys.F3) { cboBuse.Focus(); }
    }

    /// <summary>
    /// Any edit to the customer name drops the confirmed code, so a retyped name is never searched
    /// with the old customer's code.
    /// </summary>
    private void txtCust_TextChanged(object sender, EventArgs e) => txtCode.Text = "";

    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so it runs after focus handling finishes, rather
        // than inside the Enter event.
        if (sender is TextBox tb) BeginInvoke(new Action(tb.SelectAll));
    }

    // ══════════ 매출처 도움말 ══════════
    private void DoCustSearch()
    {
        string key = txtCust.Text.Trim();
        // An empty key clears both the name and the code, which makes the next search cover all
        // customers.
        if (key.Length == 0) { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }
        try
        {
            // The scope's Sacd goes to the lookup, so the help dialog can limit which customers it
            // offers.
            var r = CustSearchHelper.Search(key, "매출처", "", this, null, Scope.Sacd);
            if (r == null) { txtCode.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return; }
            // The name is set before the code on purpose. Setting Text fires txtCust_TextChanged,
            // which blanks txtCode; reversing these two lines would wipe the new code.
            txtCust.Text = r.Sangho;
            txtCode.Text = r.CustCd;
            ProSearch();               // Enter로 매출처 확정 → 조회 자동 시작
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE022.DoCustSearch", ex); }
    }

    // ══════════ 조회 (ProSearch) ══════════
    private void ProSearch()
    {
        // Conversion.Val reads only the leading number, so text like "20a4" becomes 20 and fails
        // the year check below.
        int year = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int month = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (year < 1900 || month < 1 || month > 12)
        { MessageBox.Show("년월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return; }

        int sy = year, sm = month;
        // Finds the first month of the window so that the chosen month is the last of twelve. For
        // example, 2024-03 gives a start of 2023-04 (window 202304..202403), and 2024-12 gives
        // 2024-01 (window 202401..202412).
        if (sm == 12) sm = 1; else { sy -= 1; sm += 1; }

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Rows are cleared before any early return below, so a vetoed search leaves an empty
            // grid.
            dgv.Rows.Clear();

            var months = new List<string>();
            int ty = sy, tm = sm;
            // Builds the twelve "yyyyMM" keys and rolls into the next year after month 12.
            // months[0] and months[11] also serve as the query range and the status text.
            for (int k = 0; k < 12; k++) { months.Add($"{ty:0000}{tm:00}"); tm++; if (tm > 12) { tm = 1; ty++; } }

            string custCd = txtCode.Text.Trim();
            string buse = CodeOf(cboBuse);
            var q = new SylaFen.Core.Models.LedgerQuery
            {
                Saup = AppGlobals.SaupCd, StartYmd = months[0], EndYmd = months[11],
                Buse = buse.Length > 0 ? buse : null,
                CustCd = custCd.Length > 0 ? custCd : null
            };
            // When the scope rejects the query the method returns here. The finally block still
            // resumes layout and restores the cursor.
            if (!Scope.Apply(q, this, Text)) return;
            IReadOnlyList<SylaFen.Core.Models.AnnualSaleAmtRow> res;
            // The web API is used only when logged in and the scope carries no Sacd; otherwise the
            // local repository is queried. The async call is waited on synchronously on the UI
            // thread.
            if (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd)                 // ★ 웹 버전
                res = QuatafenApiClient.Instance.GetSaleAnnualAmountAsync(q).GetAwaiter().GetResult();
            else
                res = new SylaFen.Core.Services.SalesService(
                    new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetAnnualAmount(q);

            var map = new Dictionary<string, (decimal sl, decimal su, decimal misu)>();
            foreach (var r in res)
            {
                string ym = (r.ym ?? "").Trim();
                // Only keys that are exactly six characters after trimming are used, and only the
                // first row for a given month is kept. Null amounts count as zero.
                if (ym.Length == 6 && !map.ContainsKey(ym)) map[ym] = (r.sl ?? 0m, r.su ?? 0m, r.misu ?? 0m);
            }

            decimal tSl = 0, tSu = 0, tMi = 0;
            foreach (var ym in months)
            {
                // A month with no returned row still gets a grid row, with zeros, so the grid
                // always shows twelve months.
                var v = map.TryGetValue(ym, out var pv) ? pv : (sl: 0m, su: 0m, misu: 0m);
                string label = ym.Substring(0, 4) + "년 " + ym.Substring(4, 2) + "월";
                // "#,##0.##" adds thousands separators and up to two decimals, and leaves out
                // trailing zero decimals.
                dgv.Rows.Add(label, v.sl.ToString("#,##0.##"), v.su.ToString("#,##0.##"), v.misu.ToString("#,##0.##"));
                tSl += v.sl; tSu += v.su; tMi += v.misu;
            }
            var sum = dgv.Rows[dgv.Rows.Add("합계", tSl.ToString("#,##0.##"), tSu.ToString("#,##0.##"), tMi.ToString("#,##0.##"))];
            // The divisor is always 12, even when some months are zero, and each result is rounded
            // to a whole number. Math.Round uses banker's rounding by default. For example, a
            // sales total of 100 gives 8.33, shown as 8.
            var avg = dgv.Rows[dgv.Rows.Add("평균", Math.Round(tSl / 12m, 0).ToString("#,##0.##"), Math.Round(tSu / 12m, 0).ToString("#,##0.##"), Math.Round(tMi / 12m, 0).ToString("#,##0.##"))];
            // Only the total and average rows get this background and bold font, which sets them
            // apart from the month rows.
            foreach (var row in new[] { sum, avg })
            {
                row.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
                row.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            }

            // Unlike the grid, the status line shows the totals without decimals.
            lblStatus.Text = $"  조회 완료 — 기간 {months[0]} ~ {months[11]}   매출합 {tSl:#,##0}   수금합 {tSu:#,##0}   미수합 {tMi:#,##0}";
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE022.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    private string BuildCond()
    {
        // Uses the full combo text ("code name"), not CodeOf, so printouts show the department
        // name. An empty text prints as all departments.
        string buse = cboBuse.Text.Trim();
        string cond = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   영업부서 : {(buse.Length > 0 ? buse : "전체")}";
        // The customer is printed only when a code was actually confirmed, not merely when a name
        // was typed.
        if (txtCode.Text.Trim().Length > 0 && txtCust.Text.Trim().Length > 0) cond += "   매출처 : " + txtCust.Text.Trim();
        // The scope adds its own restriction text to the condition line.
        return Scope.AppendTo(cond);
    }

    // ══════════ 버튼 ══════════
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "년간매출현황", BuildCond());
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "년간매출현황", BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ══════════ 설정 저장/복원 ══════════
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Any registry failure is swallowed, because
            // saving the layout is optional.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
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
            if (key is null) return;
            // Missing values fall back to 60, 60, 900 and 760. Width and height are raised to
            // MinimumSize so a bad saved size cannot shrink the form below 820×620. If the key
            // does not exist, the designer size stays as it is.
            SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                      Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                      Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 900)), MinimumSize.Width),
                      Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
        }
        catch { }
    }

    private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    /// <summary>
    /// Begin, middle and end share one color, so the toolbar is drawn as a flat bar that matches
    /// its BackColor.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    // ══════════ Designer (수동) ══════════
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
        cboBuse = new ComboBox();
        txtCust = new TextBox(); txtCode = new TextBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();
        // The Tag value matches the key passed to RemoveMenuTab on close.
        Text = "년간매출현황"; Tag = "FRMSALE022";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(820, 620);
        // Needed so ProcessCmdKey's function-key shortcuts reach the form first.
        KeyPreview = true;
        Size = new Size(900, 760);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        // Uses the same "X" glyph as the Excel button; only the color tells the two apart.
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        AddHdr(pnlSearch, "년월", 2, 1, 118);
        // StyleNum takes its arguments as (x, width, y); for txtYY that means x 2, width 48, y 23.
        StyleNum(txtYY, 2, 48, 23);
        StyleNum(txtMM, 50, 34, 23);
        // Overrides the right alignment that StyleNum just set.
        txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(84, 23, 34, 24);
        btnCal.Text = "📅"; btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatStyle = FlatStyle.Flat; btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.TabStop = false;
        AddHdr(pnlSearch, "영업부서", 120, 1, 150);
        cboBuse.SetBounds(120, 23, 150, 24);
        cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
        cboBuse.Font = _tbFont; cboBuse.FlatStyle = FlatStyle.Flat;
        AddHdr(pnlSearch, "매출처", 270, 1, 320);
        txtCust.SetBounds(270, 23, 250, 24);
        txtCust.Font = _tbFont; txtCust.BorderStyle = BorderStyle.FixedSingle; txtCust.BackColor = Color.White;
        txtCust.ImeMode = ImeMode.Hangul;
        txtCode.SetBounds(520, 23, 70, 24);
        txtCode.Font = _tbFont; txtCode.BorderStyle = BorderStyle.FixedSingle;
        // Read-only and out of the tab order, because only DoCustSearch fills this box.
        txtCode.ReadOnly = true;
        txtCode.BackColor = Color.FromArgb(245, 247, 252);
        txtCode.TabStop = false; txtCode.TextAlign = HorizontalAlignment.Left;
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode });

        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("년월", 150, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("매출", 190, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금", 190, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("미수", 190, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off so the total and average rows stay at the bottom, below the months
        // in order.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking is laid out starting from the last control added. The status bar and toolbar are
        // docked first, then the search panel, and the grid, added first, fills whatever space is
        // left.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        // Attaches the shared date input handling to the year and month boxes, with no day box.
        DateInputFormatter.Attach(txtYY, txtMM, null);
        ResumeLayout(false);
        PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        // Sized to its measured text plus 14 pixels of padding, unlike AddHdr, which takes a fixed
        // width.
        var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }
    /// <summary>
    /// Draws a 22-pixel-high caption strip of the given width above an input field on the search
    /// panel.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }
    /// <summary>
    /// Makes the grid read-only with full-row, single selection and no user add or delete. rowH
    /// sets each data row's height.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }
    /// <summary>
    /// Converts a layout ContentAlignment to the grid's alignment. Anything other than MiddleCenter
    /// or MiddleRight becomes MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var dga = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black }
        };
    }
    /// <summary>
    /// Every toolbar button gets a fixed 110×32 size with the icon on the left and the text on the
    /// right.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
    }
    /// <summary>
    /// Draws one white letter centered on a transparent 20×20 bitmap. The bitmap is returned to the
    /// caller and is not disposed here.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), fmt);
        return bmp;
    }

    private System.ComponentModel.IContainer components = null;
    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // base.Dispose sits in finally, so it still runs if disposing the container throws.
        try { if (disposing && components != null) components.Dispose(); }
        finally { base.Dispose(disposing); }
    }
    [DebuggerStepThrough]
    private void InitializeComponent() { }

    private Panel pnlSearch;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    private ToolStrip _tsMain;
    private ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
    }
    private ToolStripButton _btnSearch;
    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch;
        // Unhooks Click from the old button before the swap and hooks it to the new one, so a
        // replaced button keeps the handler and the old one drops it. The Synchronized attribute
        // locks on this form instance for each access.
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }
    private ToolStripButton _btnPrint;
    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }
    private ToolStripButton _btnExcel;
    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }
    private ToolStripButton _btnClose;
    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private TextBox _txtYY;
    private TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            // Both KeyDown for Enter and F3 navigation and Enter for select-all move along with
            // the text box whenever it is replaced.
            if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }
    private TextBox _txtMM;
    private TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }
    private Button _btnCal;
    private Button btnCal
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnCal;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnCal != null) _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += btnCal_Click;
        }
    }
    private ComboBox _cboBuse;
    private ComboBox cboBuse
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _cboBuse;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown;
            _cboBuse = value;
            if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown;
        }
    }
    private TextBox _txtCust;
    private TextBox txtCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCust;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            // Besides key navigation and select-all, this also wires TextChanged, which is what
            // clears txtCode when the name is edited.
            if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.Enter -= txt_Enter; _txtCust.TextChanged -= txtCust_TextChanged; }
            _txtCust = value;
            if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Enter += txt_Enter; _txtCust.TextChanged += txtCust_TextChanged; }
        }
    }
    private TextBox _txtCode;
    private TextBox txtCode
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCode;
        // No handlers are wired here; the box only displays the code that DoCustSearch sets.
        [MethodImpl(MethodImplOptions.Synchronized)] set => _txtCode = value;
    }
    private DataGridView _dgv;
    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv;
        // ProSearch fills this grid and the print and Excel helpers read it, but no events are
        // attached to it.
        [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value;
    }
}
