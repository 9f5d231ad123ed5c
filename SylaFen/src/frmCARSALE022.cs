/*
 * Shows twelve months of figures ending at a chosen year and month, one grid row per month plus a
 * total row and an average row, and hands that grid to shared print and Excel helpers. Load
 * restores the window bounds from the current user's registry, fills the year and month boxes with
 * today's values and fills the department combo from CAR010. Shown then lets resizes save the
 * bounds. A search reads the year, month, department code and customer code, builds one
 * LedgerQuery over the twelve month keys and fetches rows through the API client when it is logged
 * in, or through a local service otherwise. Controls are built in code by
 * InitializeComponent_Impl, and each control property's setter wires or unwires that control's
 * handlers.
 */
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

/// <summary>
/// 자동차 관리 매출 년간매출집계 (CarSaleY022).
/// 조회 결과를 화면 DataGridView 표시 + 인쇄/엑셀.
/// </summary>
[DesignerGenerated]
public class frmCARSALE022 : Form
{
    /// <summary>
    /// Per-user registry key under HKEY_CURRENT_USER where SaveSettings writes the form's left,
    /// top, width and height and RestoreSettings reads them back.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARSALE022";
    /// <summary>
    /// Stays false until Shown fires, so Form_Resize ignores the resizes caused while the form is
    /// built and while Load restores its bounds.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Shared by every instance and every header label, so these fonts are created once per process
    /// rather than once per form.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10F, FontStyle.Bold);

    public frmCARSALE022()
    {
        InitializeComponent();
        // Builds every control. It must run before the event subscriptions below, so the Size
        // assignment inside it doesn't reach Form_Resize.
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ── 폼 이벤트 ────────────────────────────────────

    private void Form_Load(object? sender, EventArgs e)
    {
        // Restores bounds before anything else, so the form appears at its saved position. A
        // missing key leaves the 900x760 size set in InitializeComponent_Impl.
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        // Fills the department combo last. Its blank first item stays selected, which means no
        // department filter until the user picks one.
        LoadBuse();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // From here on Form_Resize may write bounds; the SetBounds call in RestoreSettings, made
        // during Load, is not written back.
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are saved again on close so a move without a resize is kept too; minimized
        // bounds are skipped as in the resize path.
        if (this.WindowState != FormWindowState.Minimized) SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMCARSALE022");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Minimized bounds are never stored, so restoring the form later never brings back a
        // collapsed size.
        if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ── 단축키 ───────────────────────────────────────

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // KeyPreview is on, so these keys are seen here whichever control has focus. Returning
        // true consumes the key before the focused control gets it.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            // F9 and F10 pass the grid as it stands now, so they print or export whatever the last
            // search produced, together with the current condition text.
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "년간매출집계", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "년간매출집계", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 영업부서 콤보 + 사업장명 ──────────────────────

    private void LoadBuse()
    {
        try
        {
            // Rebuilds the list from scratch, so calling this again never duplicates entries. The
            // blank entry stays at index 0 as the "all departments" choice.
            cboBuse.Items.Clear();
            cboBuse.Items.Add("");
            using var conn = DbHelper.GetMainConnection();
            // Only rows of the current site code (AppGlobals.CarSaupCD) with gubun_010 'P' are
            // listed, ordered by code. Both columns are right-trimmed so the combo text has no
            // padding.
            var rows = conn.Query<dynamic>(@"SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM CAR010
WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.CarSaupCD });
            foreach (var r in rows)
                cboBuse.Items.Add($"{r.cd} {r.nm}");
            cboBuse.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            // A failure is only logged; the combo then keeps whatever was added before the error,
            // at least the blank entry.
            ErrorLogger.Log("frmCARSALE022.LoadBuse", ex);
        }
    }

    /// <summary>
    /// Returns the text before the first space of the selected item, or of the combo text when
    /// nothing is selected. The blank entry gives "", which ProSearch turns into a null department
    /// filter.
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string s = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
        // sp > 0 rather than >= 0: the string is already trimmed, so a space can't be at index 0,
        // and an item with no space is returned whole.
        int sp = s.IndexOf(' ');
        return (sp > 0 ? s[..sp] : s).Trim();           // "1 영업1팀" → "1"
    }

    // ── 년월 달력 팝업 ──────────────────────────────

    private void btnCal_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    // ── 키보드 네비게이션 (엔터 / F3 / F2) ─────────────

    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        // SuppressKeyPress stops the Enter from beeping or reaching the text box. Enter moves on
        // to the month with its text selected, ready to overwrite.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
    }

    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F3 walk the fields forward and backward: year, month, department, customer.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboBuse.Focus(); return; }
        if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
    }

    private void cboBuse_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); return; }
        if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); return; }
        // F2 opens the department drop-down from the keyboard, since DropDownList style blocks
        // typing a code.
        if (e.KeyCode == Keys.F2) { cboBuse.DroppedDown = true; }
    }

    private void txtCust_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter in the customer box runs the lookup, which on success also runs the search. The
        // customer box is the last field in the chain.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }
        if (e.KeyCode == Keys.F3) { cboBuse.Focus(); }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so it runs after the focus change has finished. A
        // mouse click that gave focus would otherwise set the caret and undo the selection.
        if (sender is TextBox tb) BeginInvoke(() => tb.SelectAll());
    }

    // ── 매출처 다중검색 ──────────────────────────────

    private void DoCustSearch()
    {
        string q = txtCust.Text.Trim();
        // Empty input clears both the name and the hidden code, so the next search runs without a
        // customer filter, and keeps focus in the customer box.
        if (q.Length == 0) { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }
        try
        {
            // Looks customers up by the typed text and returns one pick or null. The true argument
            // is passed as the helper defines it.
            var r = CarCustSearchHelper.SearchSales(q, true);
            if (r == null)
            {
                // No match clears both boxes, so an earlier code can't keep filtering under a name
                // the user has just typed.
                txtCust.Text = ""; txtCode.Text = "";
                MessageBox.Show("매출처가 조회 되지 않았습니다.", this.Text);
                return;
            }
            // The code box, not the name box, drives the filter in ProSearch. Its contents are
            // replaced only here and in the clear paths above.
            txtCode.Text = r.Code;
            txtCust.Text = r.Name;
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCARSALE022.DoCustSearch", ex);
        }
    }

    // ── 조회 ─────────────────────────────────────────

    private void ProSearch()
    {
        // Conversion.Val reads the leading number and gives 0 for text that doesn't start with
        // one, so "abc" becomes 0 and fails the check below rather than throwing.
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // Only the lower bound of the year is checked; the month must be between 1 and 12.
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("년월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }

        // 직전 12개월 시작 산출 (년간매출집계는 항상 직전 12개월)
        int startYY = yy;
        // The window always ends at the entered month. For month 3 of year Y the start is month 4
        // of Y-1. For month 12 the start is month 1 of the same year, so the window is the whole
        // calendar year.
        int startMM = mm;
        if (startMM == 12) startMM = 1;
        else { startYY -= 1; startMM += 1; }

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Rows are cleared before the fetch, so a failed search leaves an empty or partly
            // filled grid rather than the previous result.
            dgv.Rows.Clear();

            // 조회 월 키들 (12개, YYYYMM)
            var months = new List<string>();
            int iy = startYY, im = startMM;
            // Builds the twelve YYYYMM keys in order, rolling to January of the next year after
            // month 12. Starting at (Y-1) month 4, the keys run (Y-1)04 ... (Y-1)12, then Y01 ...
            // Y03. months[0] and months[11] become the query range.
            for (int i = 1; i <= 12; i++)
            {
                months.Add($"{iy:0000}{im:00}");
                im++;
                if (im > 12) { im = 1; iy++; }
            }
            // Taken from the read-only code box, which only DoCustSearch fills; whatever name is
            // typed into the customer box is not used here.
            string cust = txtCode.Text.Trim();
            string buse = CodeOf(cboBuse);

            // Blank department or customer codes are sent as null. The start and end values are
            // the YYYYMM keys, not full dates.
            var query = new SylaFen.Core.Models.LedgerQuery
            {
                Saup = AppGlobals.CarSaupCD,
                StartYmd = months[0],
                EndYmd = months[11],
                Buse = buse.Length > 0 ? buse : null,
                CustCd = cust.Length > 0 ? cust : null
            };
            // The async API call is waited on synchronously, so the UI thread blocks under the
            // wait cursor until the rows return. Either source yields the same AnnualSaleAmtRow
            // list.
            IReadOnlyList<SylaFen.Core.Models.AnnualSaleAmtRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetCarSaleAnnualAmountAsync(query).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.CarSalesService(
                    new SylaFen.Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance))
                    .GetAnnualAmount(query);
            // (년월 → 매출액/수금액/미수) 매핑
            var dict = new Dictionary<string, (decimal Sl, decimal Su, decimal Misu)>();
            foreach (var r in rows)
            {
                string yymm = (r.ym ?? "").Trim();
                // Rows whose month key isn't exactly six characters after trimming are dropped.
                // When a month repeats, the first row for it is kept and later ones are ignored.
                if (yymm.Length != 6 || dict.ContainsKey(yymm)) continue;
                // Null amounts count as zero, so a partly filled row still adds to the totals.
                dict[yymm] = (r.sl ?? 0m, r.su ?? 0m, r.misu ?? 0m);
            }

            // 출력 12행 + 합계/평균
            decimal sumSl = 0, sumSu = 0, sumMisu = 0;
            foreach (var m in months)
            {
                // Months missing from the result still get a row of zeros, so the grid always
                // shows exactly twelve month rows in window order.
                var v = dict.TryGetValue(m, out var t) ? t : (Sl: 0m, Su: 0m, Misu: 0m);
                // Cells hold formatted strings rather than numbers: "#,##0.##" adds thousands
                // separators and keeps up to two decimals, so 1234.5 shows as "1,234.5" and 1000
                // as "1,000".
                dgv.Rows.Add(
                    m[..4] + "년 " + m.Substring(4, 2) + "월",
                    v.Sl.ToString("#,##0.##"),
                    v.Su.ToString("#,##0.##"),
                    v.Misu.ToString("#,##0.##"));
                // Totals are built from the same values shown in the rows, zero-filled months
                // included.
                sumSl += v.Sl; sumSu += v.Su; sumMisu += v.Misu;
            }

            // 합계 / 평균 2행 출력
            var sumRow = dgv.Rows[dgv.Rows.Add("합계",
                sumSl.ToString("#,##0.##"),
                sumSu.ToString("#,##0.##"),
                sumMisu.ToString("#,##0.##"))];
            // The average always divides by 12, whether or not a month had data, and rounds to
            // whole units. A yearly total of 1,000,005 gives 83,333.75, shown as "83,334".
            var avgRow = dgv.Rows[dgv.Rows.Add("평균",
                Math.Round(sumSl / 12m, 0).ToString("#,##0.##"),
                Math.Round(sumSu / 12m, 0).ToString("#,##0.##"),
                Math.Round(sumMisu / 12m, 0).ToString("#,##0.##"))];
            var summaryColor = System.Drawing.Color.FromArgb(232, 236, 246);
            var summaryFont = new Font("굴림", 10F, FontStyle.Bold);
            // Only the two summary rows get the tinted background and bold font, so they stand
            // apart from the month rows.
            foreach (DataGridViewRow row in new[] { sumRow, avgRow })
            {
                row.DefaultCellStyle.BackColor = summaryColor;
                row.DefaultCellStyle.Font = summaryFont;
            }
            // The status line rounds the totals to whole units ("#,##0") and shows the YYYYMM
            // range that was queried.
            lblStatus.Text = $"  조회 완료 — 기간 {months[0]} ~ {months[11]}   매출합 {sumSl:#,##0}   수금합 {sumSu:#,##0}   미수합 {sumMisu:#,##0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCARSALE022.ProSearch", ex);
            // On error the user sees the exception message, and the status line keeps its earlier
            // text.
            MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            // Runs on success and on failure, so layout resumes and the cursor returns to normal
            // either way.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private string BuildCond()
    {
        // Uses the combo's full "code name" text for the printed condition, or "전체" when the blank
        // entry is selected.
        string b = cboBuse.Text.Trim();
        string bb = b.Length > 0 ? b : "전체";
        // The year and month are copied as typed, without the validation ProSearch does.
        string s = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   영업부서 : {bb}";
        // The customer clause is added only when a code was picked, but it shows the name from the
        // customer box.
        if (txtCode.Text.Trim().Length > 0)
            s += $"   매출처 : {txtCust.Text.Trim()}";
        return s;
    }

    // ── 버튼 핸들러 ──────────────────────────────

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object? sender, EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, "년간매출집계", BuildCond());

    private void btnExcel_Click(object? sender, EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, "년간매출집계", BuildCond());

    private void btnPrintSetup_Click(object? sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ── 위치·크기 저장/복원 ───────────────────────

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it when it doesn't exist. Each value is
            // written as a DWord.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            // Any registry failure is swallowed, so a failed save never interrupts a resize or a
            // close.
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Each value falls back to its default (60, 60, 900, 760) when missing. Width and
            // height are raised to at least the 820x620 minimum. A value that can't be converted
            // throws into the empty catch, and the form keeps its current bounds.
            SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                      Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                      Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 900)), this.MinimumSize.Width),
                      Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), this.MinimumSize.Height));
        }
        catch { }
    }

    // ══════════════════════════════════════════════════════════════════
    // 폼 / 컨트롤 셋업
    // ══════════════════════════════════════════════════════════════════

    private void InitializeComponent_Impl()
    {
        // 툴바
        tsMain = new ToolStrip();
        // All controls are created before any property is set. Assigning each one through its
        // property also runs the setter that hooks up its handlers.
        btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        // 검색 패널
        pnlSearch = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
        cboBuse = new ComboBox(); txtCust = new TextBox(); txtCode = new TextBox();

        // 결과 그리드 + 상태바
        dgv = new DataGridView();
        stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ── 폼
        Text = "년간매출집계"; Tag = "FRMCARSALE022";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(820, 620);
        // KeyPreview lets ProcessCmdKey see the function keys before the focused control does.
        KeyPreview = true; Size = new Size(900, 760);

        // ── 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // Paired with the flat BackColor above. The renderer's color table, below, uses that same
        // color for gradients and border, so the strip draws as one solid color.
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose
        });

        // ── 검색 패널
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        // 년월
        AddHdr(pnlSearch, "년월", 2, 1, 122);
        StyleNum(txtYY, 2, 56, 23); StyleNum(txtMM, 58, 40, 23);
        // Overrides the right alignment StyleNum just set, so this must come after those calls.
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;

        btnCal.SetBounds(98, 23, 26, 24);
        btnCal.Text = "…";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;

        // 영업부서
        AddHdr(pnlSearch, "영업부서", 124, 1, 170);
        cboBuse.SetBounds(124, 23, 170, 24);
        cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
        cboBuse.Font = _tbFont;
        cboBuse.FlatStyle = FlatStyle.Flat;

        // 매출처
        AddHdr(pnlSearch, "매출처", 294, 1, 320);
        txtCust.SetBounds(294, 23, 250, 24);
        txtCust.Font = _tbFont;
        txtCust.BorderStyle = BorderStyle.FixedSingle;
        txtCust.BackColor = Color.White;
        txtCust.ImeMode = ImeMode.Hangul;

        txtCode.SetBounds(544, 23, 70, 24);
        txtCode.Font = _tbFont;
        txtCode.BorderStyle = BorderStyle.FixedSingle;
        // Read-only and out of the tab order, so only DoCustSearch can change the code that
        // filters the search.
        txtCode.ReadOnly = true;
        txtCode.BackColor = Color.FromArgb(235, 238, 244);
        txtCode.TabStop = false;
        txtCode.TextAlign = HorizontalAlignment.Left;

        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode });

        // ── 그리드 (읽기 전용, 4열: 년월/매출액/수금액/미수)
        ConfigGrid(dgv, 28);
        // Fill docking takes whatever space the top and bottom strips leave.
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("년월", 160, ContentAlignment.MiddleCenter));          // dr[0]
        dgv.Columns.Add(NewCol("매출액", 200, ContentAlignment.MiddleRight));         // dr[1]
        dgv.Columns.Add(NewCol("수금액", 200, ContentAlignment.MiddleRight));         // dr[2]
        dgv.Columns.Add(NewCol("미수", 200, ContentAlignment.MiddleRight));           // dr[3]
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is switched off, so clicking a header can't move the total and average rows in
        // among the months.
        foreach (DataGridViewColumn col in dgv.Columns)
            col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The fill control is added first and the docked strips after it, so the strips claim
        // their edges first and the grid fills the rest. Because tsMain is added after pnlSearch,
        // the toolbar sits above the search panel.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 년월 입력 포맷터 (4자리 년도 + 2자리 월)
        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── helpers ─────────────────────────────────

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // The label is sized to the measured text plus 14 pixels of padding, at a fixed height of
        // 20.
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Unlike AddLbl, the width is given by the caller, so the header can match the width of
        // the field group beneath it.
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        // Sets right alignment as the default for number boxes; callers may override it
        // afterwards.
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
        g.Font = new Font("굴림", 10F, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        // Row height comes from the parameter (28 here), and the header height is fixed at 28.
        g.RowTemplate.Height = rowH;
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight carry over; every other ContentAlignment becomes
        // MiddleLeft.
        var ha = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = ha,
                ForeColor = Color.Black
            }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        // AutoSize is off, so every toolbar button gets the same fixed 110x32 size whatever its
        // caption.
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10F, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // Draws the letter in white, centered on a transparent 20x20 bitmap that matches
        // ImageScalingSize. The bitmap is returned to the caller, which keeps it as the button
        // image.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10F, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    #region 윈폼 디자이너 호환 정의
    // ─────────────────────────────────────────────────────────────────
    // 윈폼 디자이너 호환 정의 — 본문 InitializeComponent 는 빈 stub (화면 구성은 InitializeComponent_Impl).
    private System.ComponentModel.IContainer? components = null;
    /// <summary>
    /// Disposes the components container when one exists; the finally block makes sure the base
    /// Form is disposed even if that throws.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode] protected override void Dispose(bool disposing) { try { if (disposing && components != null) { components.Dispose(); } } finally { base.Dispose(disposing); } }
    [System.Diagnostics.DebuggerStepThrough] private void InitializeComponent() { }

    private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    /// <summary>
    /// Uses one color for the toolbar's gradient begin, middle and end and for its border, which
    /// removes the professional renderer's gradient and border line.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
    #endregion
    private ToolStrip? _tsMain;
    /// <summary>
    /// Each control property's accessors carry MethodImplOptions.Synchronized, so every get and set
    /// locks on the form instance.
    /// </summary>
    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _tsMain = value;
    }
    private ToolStripButton? _btnSearch;
    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            // Unhooks the click handler from the button being replaced before hooking up the new
            // one, so reassigning the property never leaves two buttons, or two subscriptions,
            // calling the handler.
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }
    private ToolStripButton? _btnPrint;
    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnPrint;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }
    private ToolStripButton? _btnExcel;
    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnExcel;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }
    private ToolStripButton? _btnPrintSetup;
    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnPrintSetup;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }
    private ToolStripButton? _btnClose;
    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnClose;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private Panel? pnlSearch;
    private TextBox? _txtYY;
    private TextBox txtYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            // Both KeyDown and Enter are moved over together, so a replacement text box keeps the
            // Enter/F3 navigation and the select-all on focus.
            if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }
    private TextBox? _txtMM;
    private TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }
    private Button? _btnCal;
    private Button btnCal
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnCal;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            if (_btnCal != null) _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += btnCal_Click;
        }
    }
    private ComboBox? _cboBuse;
    private ComboBox cboBuse
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _cboBuse;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            // Only KeyDown is wired here; picking an item doesn't start a search on its own.
            if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown;
            _cboBuse = value;
            if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown;
        }
    }
    private TextBox? _txtCust;
    private TextBox txtCust
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCust;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set
        {
            if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.Enter -= txt_Enter; }
            _txtCust = value;
            if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Enter += txt_Enter; }
        }
    }
    private TextBox? _txtCode;
    /// <summary>
    /// No handlers are wired; the box is only written by DoCustSearch and read by ProSearch and
    /// BuildCond.
    /// </summary>
    private TextBox txtCode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCode;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _txtCode = value;
    }

    private DataGridView? _dgv;
    /// <summary>
    /// No handlers are wired; rows are filled only by ProSearch and read by the print and Excel
    /// helpers.
    /// </summary>
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _dgv;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _dgv = value;
    }

    private StatusStrip? stBar;
    private ToolStripStatusLabel? lblStatus;
}
