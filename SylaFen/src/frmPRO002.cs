/*
 * Shows a per-item sales profit report for a date range, filtered by sales department, delivery
 * department, customer and tax type. On Load the form restores its saved window bounds, fills the
 * department combos from table WJ010 and sets both dates to today. ProSearch builds a LedgerQuery
 * and fetches rows, from the local SalesService when the API client is not logged in and from
 * QuatafenApiClient when it is. It then fills the detail grid with a bold total row and a separate
 * one-row totals grid. Print and Excel export hand the detail grid and a BuildCond header line to
 * GridReportHelper, and the window bounds are written to the registry on resize and on close.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using SylaFen.Core.Services;

namespace SylaFen;

public class frmPRO002 : Form
{
    // ── 창 위치·크기 레지스트리 설정 (DWORD) ─────────────────────
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmPRO002";
    /// <summary>
    /// Stays false until Form_Shown runs, so Form_Resize does not save the resizes made during
    /// construction or by SetBounds in RestoreSettings.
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
    private TextBox txtStYY;
    private TextBox txtStMM;
    private TextBox txtStDD;
    private Button btnStPick;
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnEdPick;
    private ComboBox cboBuseCd;
    private ComboBox cboCarCd;
    private TextBox txtCustNm;
    private TextBox txtCustCd;
    private Button btnPickCust;
    private ComboBox cboVatGb;
    private DataGridView dgvHap;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Keys are the trimmed "code name" strings shown in the combo. The blank first entry maps to
    /// an empty code, which ProSearch turns into a null filter.
    /// </summary>
    private Dictionary<string, string> _buseMap = new();  // 표시값 → 코드
    private Dictionary<string, string> _carMap = new();

    /// <summary>
    /// InitializeComponent_Impl must run before ApplyGridGroupHeader, because the header is
    /// attached by finding columns through their header text. With no columns yet it would find
    /// none and detach.
    /// </summary>
    public frmPRO002()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        ApplyGridGroupHeader(dgv);
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Bounds are restored first, then the combos are loaded, and the dates are set last.
    /// </summary>
    private void Form_Load(object sender, EventArgs e) { RestoreSettings(); LoadCombos(); InitDateInputs(); }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        // Focus is set here rather than in Load, because a control can only take focus once the
        // form is visible.
        txtStYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window's Left and Top are not its normal placement, so saving then would
        // store the wrong position.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMPRO002");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // This skips the resizes made before the form is first shown and the minimize itself.
        // Every other size change is written immediately.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Function keys are handled at form level before the focused control sees them. Returning true
    /// consumes the key, and any other key falls through to the base handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, "매출처이익현황", BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, "매출처이익현황", BuildCond());
                return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 날짜 초기화 ──────────────────────────────────────────────────────────
    private void InitDateInputs()
    {
        // Both ends default to today, so a search made without changes covers a single day.
        var now = DateTime.Now;
        txtStYY.Text = now.ToString("yyyy"); txtStMM.Text = now.ToString("MM"); txtStDD.Text = now.ToString("dd");
        txtEdYY.Text = now.ToString("yyyy"); txtEdMM.Text = now.ToString("MM"); txtEdDD.Text = now.ToString("dd");
    }

    // ── 콤보 초기화 ──────────────────────────────────────────────────────────
    private void LoadCombos()
    {
        // Each combo starts with a blank item meaning no filter. It is selected at the end of this
        // method.
        cboBuseCd.Items.Clear(); _buseMap.Clear();
        cboBuseCd.Items.Add(""); _buseMap[""] = "";
        cboCarCd.Items.Clear(); _carMap.Clear();
        cboCarCd.Items.Add(""); _carMap[""] = "";

        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Type 'P' rows fill the sales department combo and type 'C' rows fill the delivery
            // department combo, each limited to the current AppGlobals.SaupCd and sorted by code.
            var buseItems = conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList();
            foreach (var (code, name) in buseItems)
            {
                // For example, code "01" and name "A" give "01 A". A null name concatenates as
                // empty, so after Trim the item is just "01".
                var display = (code + " " + name).Trim();
                cboBuseCd.Items.Add(display);
                // When two rows produce the same text, both appear in the combo but the map keeps
                // the code of the first.
                if (!_buseMap.ContainsKey(display)) _buseMap[display] = code;
            }

            var carItems = conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList();
            foreach (var (code, name) in carItems)
            {
                var display = (code + " " + name).Trim();
                cboCarCd.Items.Add(display);
                if (!_carMap.ContainsKey(display)) _carMap[display] = code;
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmPRO002.LoadCombos", ex); }

        cboVatGb.Items.Clear();
        cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });

        // Index 0 is the blank entry, so every filter starts empty.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;
        cboVatGb.SelectedIndex = 0;
    }

    /// <summary>
    /// The code comes from the map when the text is found there. Otherwise the text before the
    /// first space is used, or the whole text when there is no space after the first character. For
    /// example, "07 East" missing from the map gives "07", and blank text gives "".
    /// </summary>
    private string GetBuseCd()
    {
        var txt = (cboBuseCd.Text ?? "").Trim();
        if (txt.Length == 0) return "";
        if (_buseMap.TryGetValue(txt, out var cd)) return cd;
        var sp = txt.IndexOf(' ');
        return sp > 0 ? txt[..sp] : txt;
    }

    /// <summary>
    /// Same lookup as GetBuseCd, using _carMap and the delivery department combo.
    /// </summary>
    private string GetCarCd()
    {
        var txt = (cboCarCd.Text ?? "").Trim();
        if (txt.Length == 0) return "";
        if (_carMap.TryGetValue(txt, out var cd)) return cd;
        var sp = txt.IndexOf(' ');
        return sp > 0 ? txt[..sp] : txt;
    }

    // ── 매출처 검색 이벤트 ────────────────────────────────────────────────────
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both start the customer lookup. SuppressKeyPress keeps the key from
        // reaching the text box as input.
        switch (e.KeyCode)
        {
            case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
                break;
        }
    }

    /// <summary>
    /// Changing the name also clears the code, so a stale customer code is not sent as a filter
    /// after the name is changed or erased.
    /// </summary>
    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // With no keyword, the lookup dialog is not opened and focus returns to the name box.
        var keyword = (txtCustNm.Text ?? "").Trim();
        if (keyword.Length == 0) { txtCustNm.Focus(); return; }

        try
        {
            // A null result means no customer was chosen, and both fields stay as they were.
            var result = CustSearchHelper.Search(keyword, "매출처", "", this);
            if (result == null) return;
            // The name must be set before the code: setting the name fires txtCustNm_TextChanged,
            // which empties txtCustCd. Reversing these two lines would lose the code.
            txtCustNm.Text = result.Sangho;
            txtCustCd.Text = result.CustCd;
            // Choosing a customer runs the report at once with that customer as the filter.
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmPRO002.DoCustSearch", ex); }
    }

    // ── 검색 조건 숫자 엔터키 이동 ───────────────────────────────────────────
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // This is the Enter order through the filter boxes. txtCustNm has its own KeyDown handler
        // and is never the sender here, but Enter on txtEdDD moves focus to it.
        TextBox[] flow = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
        for (int i = 0; i < flow.Length; i++)
        {
            if (sender != flow[i]) continue;
            if (sender == txtCustCd) { ProSearch(); return; }                // 마지막 필드에서 Enter → 조회
            // Selecting the whole text lets the next keystrokes replace the old value.
            if (i + 1 < flow.Length) { flow[i + 1].Focus(); flow[i + 1].SelectAll(); }
            return;
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // BeginInvoke defers SelectAll until the focus change has finished, so a mouse click that
        // gave focus does not reset the selection to a caret.
        if (sender is System.Windows.Forms.TextBox tb) BeginInvoke(() => tb.SelectAll());
    }

    // ── 조회 ─────────────────────────────────────────────────────────────────
    private void ProSearch()
    {
        // Dates are joined with month and day padded to two digits, and left-padded to 8 digits
        // with zeros, so year 2024, month 3, day 7 becomes "20240307".
        string start = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // For example, year "2024", month "12", day "5" become "20241205". The end date is built
        // the same way as the start date.
        string end = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        // Empty filter values stay as "" here and become null in the LedgerQuery below.
        var custCd = txtCustCd.Text.Trim();
        var buse = GetBuseCd();
        var car = GetCarCd();
        var vatGbSel = (cboVatGb.Text ?? "").Trim();
        var saup = AppGlobals.SaupCd;

        try
        {
            // Both grids are cleared before fetching, so a failed fetch leaves them empty instead
            // of showing old results.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();

            // Totals cover only money columns and profit. Quantities and unit prices are not
            // summed.
            decimal totAmt = 0, totVat = 0, totHap = 0, totIb = 0, totProfit = 0;
            int rowCount = 0;

            // Start and end dates are always sent. Each other filter is null when empty, meaning
            // it is not applied.
            var lq = new SylaFen.Core.Models.LedgerQuery
            {
                Saup = saup,
                StartYmd = start,
                EndYmd = end,
                CustCd = custCd.Length > 0 ? custCd : null,
                Buse = buse.Length > 0 ? buse : null,
                Car = car.Length > 0 ? car : null,
                VatGb = vatGbSel.Length > 0 ? vatGbSel : null
            };
            IReadOnlyList<SylaFen.Core.Models.SalesRow> rows;
            // When not logged in, rows come from SalesService over the local repository. When
            // logged in, the API call is awaited synchronously, so the UI thread waits until it
            // returns.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
                rows = new SylaFen.Core.Services.SalesService(
                    new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetProfitLines(lq);
            else
                rows = QuatafenApiClient.Instance.GetSaleProfitLinesAsync(lq).GetAwaiter().GetResult();

            foreach (var r in rows)
            {
                // Null amounts count as zero, both in the cells and in the totals.
                var amt = r.amt_120 ?? 0m;
                var vat = r.vat_120 ?? 0m;
                var hap = r.hap_120 ?? 0m;
                var ib = r.ibhap_120 ?? 0m;
                // For example, sales 11,000 and cost 8,000 give profit 3,000. FmtRate then gives
                // 3000 / 11000 × 10000 = 2727.27, truncated to 2727 and divided by 100, shown as
                // "27.27".
                var profit = hap - ib;
                var jpcd = (r.jpcd_120 ?? "").Trim();
                var jpnm = (r.jpnm_020 ?? "").Trim();
                var unit = (r.unit_020 ?? "").Trim();
                var danwi = (r.danwi_020 ?? "").Trim();
                var gubun = (r.gubun_120 ?? "").Trim();
                var vatGb = (r.vatgb_120 ?? "").Trim();
                var memo = (r.memo_120 ?? "").Trim();

                // Values follow the order of the 18 columns added in InitializeComponent_Impl. The
                // common values 매출 and 과세 are shown blank, so only other values appear in those
                // two columns.
                dgv.Rows.Add(
                    jpcd, jpnm, unit, danwi,
                    FmtN(r.boxqty_120), FmtN(r.eaqty_120), FmtN(r.totqty_120),
                    FmtN(r.slboxga_120), FmtN(r.sleaga_120),
                    FmtN(amt), FmtN(vat), FmtN(hap), FmtN(ib),
                    FmtN(profit), FmtRate(profit, hap),
                    gubun == "매출" ? "" : gubun,
                    vatGb == "과세" ? "" : vatGb,
                    memo
                );
                rowCount++;

                // Totals add the raw decimals, not the formatted cell strings, so no rounding
                // builds up.
                totAmt += amt; totVat += vat; totHap += hap; totIb += ib; totProfit += profit;
            }

            // The total row is added only when data exists. Because it is a row of dgv itself, it
            // goes along with the grid to print and Excel export.
            if (rowCount > 0)
            {
                // 합계 행
                int si = dgv.Rows.Add(
                    "", "[합계]", "", "",
                    "", "", "",
                    "", "",
                    FmtN(totAmt), FmtN(totVat), FmtN(totHap), FmtN(totIb),
                    FmtN(totProfit), FmtRate(totProfit, totHap),
                    "", "", ""
                );
                // The total row gets a pale background and a bold font so it stands apart from the
                // data rows.
                var sumStyle = dgv.Rows[si].DefaultCellStyle;
                sumStyle.BackColor = Color.FromArgb(255, 245, 220);
                sumStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                sumStyle.ForeColor = Color.Black;
            }

            // ── 합계 그리드 (dgvHap) ─────────────────────────────────
            dgvHap.Rows.Add(FmtN(totAmt), FmtN(totVat), FmtN(totHap), FmtN(totIb), FmtN(totProfit), FmtRate(totProfit, totHap));
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
            // dgvHap was cleared above and gets exactly one row per search, so Rows[0] is that
            // row. With no results it shows zeros and a rate of "0.00".
            var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
            hapStyle.BackColor = Color.FromArgb(255, 245, 220);
            hapStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            hapStyle.ForeColor = Color.Black;

            // The count shown is data rows only; the total row is not counted.
            lblStatus.Text = $"  조회 완료 — 전체자료수:{rowCount:#,##0}건   /   매출일 {start}~{end}";

            // The message comes after both grids are filled, so the empty grids and zero totals
            // are already visible behind it.
            if (rowCount == 0)
                MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Errors are logged and shown. The grids stay cleared from the start of the search.
            ErrorLogger.Log("frmPRO002.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            // The finally block resumes layout and restores the cursor whether the search
            // succeeded or failed.
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Uses thousands separators and at most two decimals, dropping trailing zeros: 1234.5 gives
    /// "1,234.5", and null gives "0".
    /// </summary>
    private static string FmtN(decimal? v) => (v ?? 0m).ToString("#,##0.##");
    private static string FmtN(decimal v) => v.ToString("#,##0.##");
    /// <summary>
    /// Gives a percentage truncated toward zero at two decimals. For example, profit -500 on base
    /// 2000 gives "-25", and a zero base gives "0.00" without dividing.
    /// </summary>
    private static string FmtRate(decimal profit, decimal @base) =>
        @base != 0 ? (Math.Truncate(profit / @base * 100 * 100) / 100).ToString("0.##") : "0.00";

    // 인쇄/엑셀 제목줄 — 사용자가 선택한 기간·부서·매출처만 표시 (빈 값은 생략)
    private string BuildCond()
    {
        // Joins the raw text box contents with dashes. Unlike ProSearch, the month and day are not
        // padded here.
        var start = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
        var end   = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        var parts = new List<string> { "매출일 : " + start + " ~ " + end };
        string buse = (cboBuseCd.Text ?? "").Trim();
        if (buse.Length > 0) parts.Add("영업부서 : " + buse);
        string cust = (txtCustNm.Text ?? "").Trim();
        if (cust.Length > 0) parts.Add("매출처 : " + cust);
        // Parts are separated by four spaces.
        return string.Join("    ", parts);
    }

    /// <summary>
    /// These toolbar handlers call the same actions as F6, F9, F10, F12 and Esc in ProcessCmdKey.
    /// </summary>
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "매출처이익현황", BuildCond());
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "매출처이익현황", BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ── 창 크기·위치 레지스트리 (REG_DWORD) ───────────────────────────
    private void SaveSettings()
    {
        // Any registry failure is swallowed, so window placement is never saved partially with an
        // error shown.
        try
        {
            // CreateSubKey opens the key, creating it on first save.
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k is null) return;
            k.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch
        {
            /* 레지스트리 쓰기 실패 무시 */
        }
    }
    private void RestoreSettings()
    {
        try
        {
            using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k is null) return;
            // Defaults apply to each value that is missing: position 60,60 and size 1500×820.
            int l = Convert.ToInt32(k.GetValue("FORM_LEFT", 60));
            int t = Convert.ToInt32(k.GetValue("FORM_TOP", 60));
            // The size is raised to MinimumSize (1400×720). For example, a stored width of 1200
            // restores as 1400.
            int w = Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1500)), MinimumSize.Width);
            int h = Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height);
            // SetBounds is called only when the stored bounds differ from the current ones, which
            // avoids a needless resize.
            if (new Rectangle(l, t, w, h) != DesktopBounds)
            {
                SetBounds(l, t, w, h);
            }
        }
        catch
        {
            /* 레지스트리 읽기/보정 실패 무시 */
        }
    }

    // ── UI 초기화 ─────────────────────────────────────────────────────────────
    private void InitializeComponent_Impl()
    {
        // Creates every control first, then wires events, then sets properties and layout between
        // SuspendLayout and ResumeLayout.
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
        btnStPick = new Button();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        btnEdPick = new Button();
        cboBuseCd = new ComboBox();
        cboCarCd = new ComboBox();
        cboVatGb = new ComboBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        dgv = new DataGridView();
        dgvHap = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // 이벤트 연결
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        // The date boxes and txtCustCd share Enter navigation and select-on-focus. txtCustNm is
        // wired separately below so that Enter runs the customer lookup.
        foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustCd })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter += txt_Enter;
        }
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter += txt_Enter;
        btnPickCust.Click += btnPickCust_Click;

        SuspendLayout();

        // Form
        Text = "매출처이익현황";
        Tag = "FRMPRO002";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;   // 자동 스케일링 금지 — 추가 DPI 리플로우가 부속서명/라벨을 기하급수 팽창시킴
        MinimumSize = new Size(1400, 720);
        KeyPreview = true;                  // F-key 처리
        Size = new Size(1500, 820);

        // ── 툴바 ─────────────────────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // With DarkRenderer, the toolbar's gradient and border are all painted in the same dark
        // blue as its BackColor.
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch,
            new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(),
            btnClose
        });

        // ── 검색조건 패널 (48px) ─────────────────────────────────────────────
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 매출기간: [yyyy][mm][dd] ~ [yyyy][mm][dd] (SaleReportHelper.PlaceDateRangeInline → 3칸 입력창)
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

        // 영업부서
        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        // The department combos are drop-down lists, so their Text is always a loaded item.
        // GetBuseCd and GetCarCd then normally resolve it through the maps.
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);

        // 배송부서
        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);

        // 매출처
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 596, 1, 23, txtCustNm, txtCustCd, btnPickCust, nmW: 200, cdW: 60);

        // 과세
        cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 856, 1, 23, cboVatGb, 70);

        // ── 합계 그리드 (60px) — Dock Top ──
        ConfigGrid(dgvHap, 30);
        // Docked below the search panel and above the detail grid, with space for the header and
        // one total row.
        dgvHap.Dock = DockStyle.Top;
        dgvHap.Height = 60;
        dgvHap.Columns.Add(NewCol("공급가", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("부가세", 120, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("원가", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익율", 80, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        // The totals grid holds a single row, so header sorting is switched off.
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 그리드 (Fill) ────────────────────────────────────────────────────
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;

        // 열 구성(총 18열)
        dgv.Columns.Add(NewCol("품번", 60, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스수", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스가", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개가", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("원가", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율", 55, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항", 120, ContentAlignment.MiddleLeft));

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // With Programmatic sort mode, a header click does not sort the rows automatically, so the
        // appended total row stays last.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

        // 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls added later are laid out first. tsMain therefore sits at the very top,
        // then pnlSearch, then dgvHap, and dgv fills what is left above stBar.
        Controls.Add(dgv);       // Fill 최하단
        Controls.Add(dgvHap);    // Top 60px 합계 그리드
        Controls.Add(pnlSearch); // Top 48px
        Controls.Add(tsMain);    // Top
        Controls.Add(stBar);     // Bottom

        // Each formatter is attached to one year/month/day triple, one for the start date and one
        // for the end date.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── 그룹 헤더(수량/단가) 부착
    private static void ApplyGridGroupHeader(DataGridView g)
    {
        try
        {
            int iBox = -1, iEa = -1, iTot = -1, iBoxUp = -1, iEaUp = -1;
            foreach (DataGridViewColumn c in g.Columns)
            {
                switch ((c.HeaderText ?? "").Trim())
                {
                    case "박스수": iBox = c.Index; break;
                    case "낱개수": iEa = c.Index; break;
                    case "총수량": case "수량": iTot = c.Index; break;
                    case "박스가": iBoxUp = c.Index; break;
                    case "낱개가": iEaUp = c.Index; break;
                }
            }
            var spans = new List<(string Header, int[] Columns)>();
            var unit = new Dictionary<int, string>();
            if (iBox >= 0 && iEa == iBox + 1) // 박스|낱개 (+ 총수량)
            {
                // 총수량 joins the quantity group only when it directly follows 낱개수. Otherwise the
                // group covers just the two columns.
                bool withTot = iTot == iEa + 1;
                spans.Add(("수량", withTot ? new[] { iBox, iEa, iTot } : new[] { iBox, iEa }));
                unit[iBox] = "박스"; unit[iEa] = "낱개";
                if (withTot) unit[iTot] = "총수량";
            }
            if (iBoxUp >= 0 && iEaUp == iBoxUp + 1) // 박스가|낱개가
            {
                spans.Add(("단가", new[] { iBoxUp, iEaUp }));
                unit[iBoxUp] = "박스"; unit[iEaUp] = "낱개";
            }
            if (spans.Count > 0) GridGroupHeader.Attach(g, spans, unit);
            else GridGroupHeader.Detach(g);
        }
        catch (Exception ex) { ErrorLogger.Log("frmPRO002.ApplyGridGroupHeader", ex); }
    }

    /// <summary>
    /// Makes the grid read-only with single full-row selection and no adding or deleting rows. rowH
    /// is 30 for dgvHap and 28 for dgv.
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
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        // Header BackColor and ForeColor take effect only when visual styles for headers are off.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;

        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// MiddleCenter and MiddleRight keep their alignment, and every other value falls back to
    /// MiddleLeft. isLabel adds a shaded bold style, but no call in this form passes it.
    /// </summary>
    private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
    {
        var dgvAlign = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        var cs = new DataGridViewCellStyle
        {
            Alignment = dgvAlign,
            ForeColor = Color.Black
        };
        if (isLabel)
        {
            cs.BackColor = Color.FromArgb(230, 235, 248);
            cs.Font = new Font("굴림", 10f, FontStyle.Bold);
        }
        return new System.Windows.Forms.DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = cs
        };
    }

    /// <summary>
    /// The button gets a fixed 110×32 size with the icon on the left, white text on the right, and
    /// the given background color.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws the letter in white, centered on a transparent 20×20 bitmap. The Graphics, Font and
    /// StringFormat are disposed here, but the returned bitmap stays with the button that uses it.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// Disposes the designer container when present, and base.Dispose runs even if that throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    private void InitializeComponent()
    {
    }

    /// <summary>
    /// DarkColors returns one dark blue for the toolbar gradient's start, middle and end and for
    /// its border, so the toolbar is painted a flat color.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
