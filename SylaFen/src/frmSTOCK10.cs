/*
 * A window that reports stock adjustments item by item for one chosen date, with optional filters
 * for logistics center, a three-level category and a single item. Load restores the saved window
 * bounds from the registry, fills the center and category combos from the main database and sets
 * the date to today. The category combos cascade, and the `_loadingSort` flag stops their change
 * handlers from re-querying while items are being rebuilt. ProSearch builds a StockQuery and gets
 * rows from the API client when logged in, or otherwise from a StockService over a direct
 * connection. It fills the grid through StockQtyColumns and totals the stock amount. Window bounds
 * are written back to the registry on resize and on close.
 */
using Dapper;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

/// <summary>
/// frmSTOCK10 — 재고조정현황
/// </summary>
[DesignerGenerated()]
public class frmSTOCK10 : Form
{
    // ==================== 초기화/리사이즈 ====================
    public frmSTOCK10()
    {
        // InitializeComponent only hooks the form-level events and creates the components
        // container. InitializeComponent_Impl then builds every control, and its property
        // assignments attach the control event handlers.
        InitializeComponent();
        this.InitializeComponent_Impl();
    }

    /// <summary>
    /// The HKCU subkey that holds the window bounds; SaveSettings and RestoreSettings both use it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCK10";

    /// <summary>
    /// _formShown stays false until Shown, so Resize events raised while the form is built and its
    /// bounds restored are not saved; _loadingSort is the re-entry guard shared by LoadCombos and
    /// the two category handlers.
    /// </summary>
    private bool _formShown, _loadingSort;
    /// <summary>
    /// Passed by ref to StockQtyColumns.EnsureMode together with the grid and the pairs, both when
    /// the grid is built and before each search, so that helper can read and update it between
    /// calls.
    /// </summary>
    private bool? _qtyBoxMode;
    /// <summary>
    /// Holds one entry per quantity column, for columns 5 through 13 in column order; ProSearch
    /// indexes it by position, so its order must match the order of the qtys array there.
    /// </summary>
    private readonly List<StockQtyColumns.Pair> _qtyPairs = new();

    /// <summary>설정 복원 + 물류센터/분류 목록 로드.</summary>
    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored first, then the combos are filled, and only then is the date
        // defaulted; none of these steps reads a value set by another.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // From here on, Resize persists the window bounds.
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized form would store its minimized position and size, so saving is skipped and
        // the last normal bounds already written by Resize are kept.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCK10");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Every resize after Shown rewrites the registry values, so the bounds survive even if
        // FormClosed is skipped.
        if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // The function keys repeat the toolbar actions; returning true consumes the key, and every
        // other key goes on to the base handling.
        switch (keyData)
        {
            case Keys.F6:   ProSearch(); return true;
            // Print and export both work on the rows currently in the grid, using the condition
            // text built from the current filter controls.
            case Keys.F9:   GridReportHelper.PrintGrid(this, dgv, "재고조정현황", BuildCond()); return true;
            case Keys.F10:  GridReportHelper.ExcelExport(this, dgv, "재고조정현황", BuildCond()); return true;
            case Keys.F12:  AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: this.Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDateInputs()
    {
        // Month and day are written as two digits; ProSearch pads them again in case the user
        // typed a single digit.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    private void btnCal_Click(object? sender, EventArgs e)
    {
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
    }

    // ==================== 콤보 채우기 ====================

    /// <summary>물류센터 + 대분류 콤보 로드 (중/소분류는 비움).</summary>
    private void LoadCombos()
    {
        // The flag is set before the items are cleared, so any SelectedIndexChanged raised during
        // the rebuild returns at once instead of querying.
        _loadingSort = true;
        cboCenterCd.Items.Clear();
        // "전체" is the first center entry and means no center filter, because CodeOf turns it into
        // an empty code; the category combos get a blank first entry with the same meaning.
        cboCenterCd.Items.Add("전체");
        cboSort1.Items.Clear(); cboSort1.Items.Add("");
        cboSort2.Items.Clear(); cboSort2.Items.Add("");
        cboSort3.Items.Clear(); cboSort3.Items.Add("");

        // If the database call fails, the error is logged and the combos keep only their first
        // entries.
        try
        {
            using var cn = DbHelper.GetMainConnection();

            // 물류센터 — WJ010 gubun_010='M'
            var centers = cn.Query<(string Code, string Name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' " +
                "ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList();
            // Each item is stored as "CODE NAME" and trimmed, so CodeOf can take the text before
            // the first space; when the name is empty, the item is just the code.
            foreach (var c in centers)
                cboCenterCd.Items.Add($"{c.Code} {c.Name}".Trim());

            // 대분류 — WJ021
            var sorts = cn.Query<(string Code, string Name)>(
                "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC").AsList();
            foreach (var s in sorts)
                cboSort1.Items.Add($"{s.Code} {s.Name}".Trim());
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK10.LoadCombos", ex);
        }
        finally { _loadingSort = false; }

        // The count is at least one here, because "전체" was added before the query.
        if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
        // These assignments run after the flag is cleared, so the cboSort1 handler fires; with the
        // blank entry selected, it resets cboSort2 and cboSort3 to only their blank entries.
        cboSort1.SelectedIndex = 0;
        cboSort2.SelectedIndex = 0;
        cboSort3.SelectedIndex = 0;
    }

    /// <summary>콤보 선택값에서 코드만 추출 — "CODE 이름" 형식.</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Examples: "A01 가구" gives "A01"; "전체" or blank text gives ""; text with no space is
        // returned whole.
        string t = (cbo.Text ?? "").Trim();
        if (t == "전체") return "";
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return sp > 0 ? t[..sp] : t;
    }

    /// <summary>cboSort1 변경 시 cboSort2 갱신.</summary>
    private void cboSort1_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Setting the flag here keeps the cboSort2 handler from running when
        // cboSort2.SelectedIndex is set below, which is why cboSort3 is also cleared in this
        // method.
        if (_loadingSort) return;
        _loadingSort = true;
        try
        {
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            string c1 = CodeOf(cboSort1);
            // WJ022 is queried only when a major category is chosen; otherwise both lower combos
            // keep only their blank entries.
            if (c1.Length > 0)
            {
                using var cn = DbHelper.GetMainConnection();
                // The rows are filtered by the current business code (SaupCd) and the chosen major
                // category code, and ordered by name.
                var rows = cn.Query<(string Code, string Name)>(
                    "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S " +
                    "ORDER BY name_022 ASC", new { SP = AppGlobals.SaupCd, S = c1 }).AsList();
                foreach (var r in rows)
                    cboSort2.Items.Add($"{r.Code} {r.Name}".Trim());
            }
            cboSort2.SelectedIndex = 0;
            cboSort3.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK10.cboSort1", ex);
        }
        finally { _loadingSort = false; }
    }

    /// <summary>cboSort2 변경 시 cboSort3 갱신.</summary>
    private void cboSort2_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_loadingSort) return;
        _loadingSort = true;
        try
        {
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            string c1 = CodeOf(cboSort1);
            string c2 = CodeOf(cboSort2);
            // Minor categories need both the major and the middle code; if either is blank,
            // cboSort3 keeps only its blank entry.
            if (c1.Length > 0 && c2.Length > 0)
            {
                using var cn = DbHelper.GetMainConnection();
                var rows = cn.Query<(string Code, string Name)>(
                    "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@SP AND sort1_023=@S1 " +
                    "AND sort2_023=@S2 ORDER BY code_023 ASC",
                    new { SP = AppGlobals.SaupCd, S1 = c1, S2 = c2 }).AsList();
                foreach (var r in rows)
                    cboSort3.Items.Add($"{r.Code} {r.Name}".Trim());
            }
            cboSort3.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK10.cboSort2", ex);
        }
        finally { _loadingSort = false; }
    }

    // ==================== 품명 Enter/F1 → 품목 검색 ====================

    private void txtStJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both run the item search; SuppressKeyPress keeps the key from reaching the
        // text box as input.
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoJpSearchSt();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoJpSearchSt();
                break;
        }
    }

    /// <summary>
    /// This also fires when DoJpSearchSt writes the chosen name, which is why that method sets the
    /// name before the code.
    /// </summary>
    private void txtStJpNm_TextChanged(object? sender, EventArgs e)
    {
        // 품명이 바뀌면 품번도 비움
        txtStJpCd.Text = "";
    }

    /// <summary>품목 검색 후 조회 (품명이 비어 있으면 바로 조회).</summary>
    private void DoJpSearchSt()
    {
        // An empty name skips the item search and queries without an item filter.
        string keyword = (txtStJpNm.Text ?? "").Trim();
        if (keyword.Length == 0) { ProSearch(); return; }
        try
        {
            var result = JepumSearchHelper.SearchAll(keyword, this);
            // A null result leaves no item chosen: the code is cleared, and the name is refocused
            // and selected so it can be retyped.
            if (result == null) { txtStJpCd.Text = ""; txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
            // The name must be set first, because its TextChanged handler clears txtStJpCd;
            // setting the code first would wipe it.
            txtStJpNm.Text = result.JpNm;
            txtStJpCd.Text = result.JpCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK10.DoJpSearchSt", ex); }
    }

    // ==================== Enter 이동 / 전체선택 ====================

    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves the focus from year to month to day and then to the center combo; any other
        // key is left alone.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        else if (sender == txtDD) cboCenterCd.Focus();
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so that it runs after focus handling finishes; a
        // selection made directly inside Enter can be undone by the click that gave the box focus.
        if (sender is TextBox tb)
            this.BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>물류센터에서 Enter → 품명으로 이동.</summary>
    private void cboCenterCd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // This completes the Enter chain: year, month, day, center, then name.
        txtStJpNm.Focus();
    }

    /// <summary>
    /// 재고조정 조회 — 로그인 상태면 API, 아니면 DB 직결 서비스로 조회.
    /// </summary>
    private void ProSearch()
    {
        // The date is built by concatenation, month and day padded to two digits, and left-padded
        // with '0' to at least 8 characters; it is not validated here, so an input longer than 8
        // characters passes through unchanged.
        string bdgu = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // PeriodStartYmd replaces the day with "00", so YYYYMMDD becomes YYYYMM00; any string that
        // is not 8 characters long is passed unchanged.
        string dategu = bdgu.Length == 8 ? bdgu[..6] + "00" : bdgu;

        // This stops a stale item code from filtering the query after the name has been erased by
        // hand.
        if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";

        string center = CodeOf(cboCenterCd);
        string s1 = CodeOf(cboSort1);
        string s2 = CodeOf(cboSort2);
        string s3 = CodeOf(cboSort3);

        string stjpcd = txtStJpCd.Text.Trim();
        // Start and end item code are the same, so the query covers one item, or both are empty
        // when no item is chosen.
        string stjpend = stjpcd;                 // 종료 품번 (동일 품목 단일 조회)

        try
        {
            Cursor = Cursors.WaitCursor;
            // The EA/BOX column mode is re-applied through the shared helper before any rows are
            // written, so the column layout and the values placed by Put agree.
            StockQtyColumns.EnsureMode(dgv, _qtyPairs, ref _qtyBoxMode);
            // The matching ResumeLayout is in finally, so layout resumes even when the query
            // throws.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // iCnt counts the rows added, and pSum adds up each row's stock amount for txtHapAmt.
            int iCnt = 0;
            decimal pSum = 0;
            var q = new SylaFen.Core.Models.StockQuery
            {
                Saup = AppGlobals.SaupCd,
                AsOfYmd = bdgu,
                PeriodStartYmd = dategu,
                Center = center,
                StartJpCd = stjpcd,
                EndJpCd = stjpend,
                Sort1 = s1,
                Sort2 = s2,
                Sort3 = s3,
            };

            IReadOnlyList<SylaFen.Core.Models.MonthlyStockRow> rows;
            // When not logged in, the query goes through a repository over a direct database
            // connection; when logged in, it goes through the API client, and both paths return
            // MonthlyStockRow lists.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                // 미로그인: DB 직결 조회
                var svc = new SylaFen.Core.Services.StockService(
                    new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance));
                rows = svc.GetAdjustment(q).Rows;
            }
            else
            {
                // The async call is waited on synchronously, so the UI thread blocks until it
                // returns; any exception is rethrown as is and reaches the catch below.
                var res = QuatafenApiClient.Instance.GetAdjustmentStockAsync(q).GetAwaiter().GetResult();
                rows = res.Rows;
            }

            foreach (var row in rows)
            {
                // A null or non-positive pack count is treated as 1, so StockQtyColumns.Put always
                // gets a positive unit; for example, a cnt of 0 is shown as "1".
                decimal iUnit = row.cnt ?? 0;
                if (iUnit <= 0) iUnit = 1;
                decimal pStAmt = row.eaamt ?? 0;                                  // 재고금액

                // NewRow supplies a value array for the grid; fixed text goes to indices 0–4, and
                // the amount goes to 14.
                var vals = StockQtyColumns.NewRow(dgv);
                vals[0] = (row.jpcd ?? "").Trim();                                 // 품번
                vals[1] = (row.jpnm ?? "").Trim();                                 // 품명
                vals[2] = (row.unit ?? "").Trim();                                 // 규격
                vals[3] = (row.danwi ?? "").Trim();                                // 관리단위
                vals[4] = FmtN(iUnit);                                             // 입수
                // This order matches the quantity columns 5–13 and therefore _qtyPairs: 전재고, 매입,
                // 이동입고, 매입반품, 매출, 매출반품, 이동출고, 조정, 현재고.
                decimal?[] qtys =
                {
                    row.eajun, row.eaibgo, row.eamvibgo, row.eaibbp, row.easale,
                    row.easlbp, row.eamvchulgo, row.easilsa, row.eahun,
                };
                for (int qi = 0; qi < qtys.Length; qi++)
                    StockQtyColumns.Put(vals, _qtyPairs[qi], qtys[qi] ?? 0, iUnit);
                vals[14] = FmtN(pStAmt);                                           // 재고금액
                dgv.Rows.Add(vals);

                pSum += pStAmt;
                iCnt++;
            }

            // FmtN drops trailing zero decimals; for example, 1234.50 shows as "1,234.5" and 12
            // shows as "12".
            txtHapAmt.Text = FmtN(pSum);
            lblStatus.Text = $"  조회 완료 — {iCnt:#,##0}건   /   조회일 {bdgu}";
            // The status line is updated before the message box, so it already shows zero rows
            // while the box is open.
            if (iCnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Rows cleared before the failure stay cleared; the exception text is shown in a
            // message box titled with the form caption.
            ErrorLogger.Log("frmSTOCK10.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>천단위 구분, 소수 최대 2자리.</summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    /// <summary>인쇄/엑셀 조건 문자열 — 조회 조건.</summary>
    private string BuildCond()
    {
        // The condition uses the date text exactly as typed, unpadded; the center text is always
        // included, even when it reads "전체"; only the major category is added, not the middle or
        // minor one.
        string s = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
        string c = (cboCenterCd.Text ?? "").Trim();
        if (c.Length > 0) s += $"    물류센터 : {c}";
        string s1 = (cboSort1.Text ?? "").Trim();
        if (s1.Length > 0) s += $"    분류 : {s1}";
        string nm = (txtStJpNm.Text ?? "").Trim();
        if (nm.Length > 0) s += $"    상품 : {nm}";
        return s;
    }

    // ==================== 버튼 ====================

    private void btnSearch_Click(object? sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnPrint_Click(object? sender, EventArgs e)
    {
        GridReportHelper.PrintGrid(this, dgv, "재고조정현황", BuildCond());
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        GridReportHelper.ExcelExport(this, dgv, "재고조정현황", BuildCond());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object? sender, EventArgs e)
    {
        this.Close();
    }

    // ==================== 설정 저장/복원 ====================

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key, or creates it if missing; the four bounds are stored as
            // DWORD values.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // With no saved key, the designer size and position stay as they are; missing values
            // fall back to 50, 50, 1320, 780, and width and height are never set below
            // MinimumSize.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            this.SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1320)), this.MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 780)), this.MinimumSize.Height));
        }
        catch { }
    }

    // ==================== UI 골격 ====================

    // 라벨/입력 폰트
    private static readonly Font _lblFont = new("굴림", 9f,  FontStyle.Bold);
    /// <summary>
    /// Both fonts are static and shared by every label and input this form creates through AddHdr,
    /// StyleTb and StyleCbo.
    /// </summary>
    private static readonly Font _tbFont  = new("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// Each control is created by assigning its property, so each property setter attaches that
    /// control's event handlers at this point.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        // ---- ① ToolStrip ----
        tsMain = new ToolStrip();
        btnSearch   = new ToolStripButton();
        btnPrint    = new ToolStripButton();
        btnExcel    = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose    = new ToolStripButton();

        // ---- ② 검색 패널 ----
        pnlSearch = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        btnCal = new Button();
        cboCenterCd = new ComboBox();
        cboSort1 = new ComboBox(); cboSort2 = new ComboBox(); cboSort3 = new ComboBox();
        txtStJpNm = new TextBox();
        txtStJpCd = new TextBox();      // 품번 — 품목 검색에서 채움
        txtHapAmt = new TextBox();

        // ---- ③ 그리드 / 상태바 ----
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        this.SuspendLayout();
        this.Text = "재고조정현황"; this.Tag = "FRMSTOCK10";
        this.BackColor = Color.FromArgb(240, 242, 248);
        // With AutoScaleMode None, every SetBounds below is in fixed pixels; MinimumSize is also
        // the lower bound that RestoreSettings applies.
        this.AutoScaleMode = AutoScaleMode.None;
        this.MinimumSize = new Size(1280, 680);
        // KeyPreview lets the form see keys before the focused control does.
        this.KeyPreview = true;
        this.Size = new Size(1480, 800);

        // ---- ToolStrip 스타일 ----
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ShowItemToolTips = false;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        // Ic draws a single letter as the button icon; the Excel and Close buttons both use "X".
        SetTsBtn(btnSearch,     "조회(F6)",  Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",  Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose,
        });

        // ---- 검색 패널 (두 줄) ----
        pnlSearch.Dock = DockStyle.Top;
        // A height of 96 holds two rows: row 1 has headers at y 1 and inputs at y 23, and row 2
        // has headers at y 49 and inputs at y 71.
        pnlSearch.Height = 96;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 1행: 조회일 | 물류센터 | 대 | 중 | 소 분류
        AddHdr(pnlSearch, "조회일",     2,  1, 152);
        // StyleNum and StyleTb take x, width and then y, in that order, unlike SetBounds.
        StyleNum(txtYY, 2,  48, 23);
        StyleNum(txtMM, 50, 34, 23);
        StyleNum(txtDD, 84, 34, 23);
        // This overrides the right alignment that StyleNum set on the three date boxes.
        txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(120, 23, 34, 24);
        btnCal.Text = "📅";
        btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        // The calendar button is left out of the tab order, so Tab goes from the date boxes
        // straight to the other inputs.
        btnCal.TabStop = false;
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

        AddHdr(pnlSearch, "물류센터", 154, 1, 150);
        // StyleCbo makes each combo a DropDownList, so its text is always one of the loaded items,
        // which is the format CodeOf expects.
        StyleCbo(cboCenterCd, 154, 150, 23);
        AddHdr(pnlSearch, "대분류", 304, 1, 150);
        StyleCbo(cboSort1, 304, 150, 23);
        AddHdr(pnlSearch, "중분류", 454, 1, 150);
        StyleCbo(cboSort2, 454, 150, 23);
        AddHdr(pnlSearch, "소분류", 604, 1, 150);
        StyleCbo(cboSort3, 604, 150, 23);
        pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboSort1, cboSort2, cboSort3 });

        // 2행: 품명 | 품번 | 재고금액합
        AddHdr(pnlSearch, "품명", 2, 49, 320);
        StyleTb(txtStJpNm, 2, 240, 71);
        // Hangul input mode is set for typing item names.
        txtStJpNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtStJpCd, 242, 80, 71);     // 품번 (읽기 전용)
        // The item code is read-only and set only by the item search, or cleared when the name
        // changes.
        txtStJpCd.ReadOnly = true;
        txtStJpCd.TabStop = false;

        AddHdr(pnlSearch, "재고금액합", 322, 49, 150);
        StyleNum(txtHapAmt, 322, 150, 71);
        txtHapAmt.ReadOnly = true;
        txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);
        txtHapAmt.TabStop = false;

        pnlSearch.Controls.AddRange(new Control[] { txtStJpNm, txtStJpCd, txtHapAmt });

        // ---- ③ 그리드 ----
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        // There are fifteen columns; ProSearch writes text to indices 0–4, quantities to 5–13 and
        // the amount to 14, so reordering them breaks the row fill.
        dgv.Columns.Add(NewCol("품번",    72, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",   240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",    95, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("관리단위", 66, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수",    50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("전재고",  82, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입",    76, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이동입고", 78, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입반품", 78, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출",    76, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출반품", 78, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이동출고", 78, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("조정",    82, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현재고",  82, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("재고금액", 100, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off on every column that exists at this point, before the quantity
        // pairs are added.
        foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // EA/BOX 수량 컬럼쌍 (인덱스 5~13)
        for (int i = 5; i <= 13; i++) _qtyPairs.Add(StockQtyColumns.AddPair(dgv, i, null, 62, 58));
        // The initial EA/BOX mode is applied once the pairs exist; ProSearch calls this again
        // before each fill.
        StockQtyColumns.EnsureMode(dgv, _qtyPairs, ref _qtyBoxMode);

        // ---- 상태바 ----
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ---- 컨트롤 추가 ----
        this.Controls.Add(dgv);
        this.Controls.Add(pnlSearch);
        this.Controls.Add(tsMain);
        this.Controls.Add(stBar);

        // The date formatter is attached after the boxes are styled and added to the panel.
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    // ---------- UI 헬퍼 ----------
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // Each header is a bordered label 22 pixels high, placed directly above its input.
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleLeft,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        // Every styled text box is 24 pixels high, with the shared bold input font.
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        // Alternating rows use the same white as normal rows, so the grid shows no striping.
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        var cs = col.DefaultCellStyle;
        // Any alignment other than MiddleCenter or MiddleRight maps to MiddleLeft.
        cs.Alignment = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft,
        };
        cs.ForeColor = Color.Black;
        return col;
    }

    // ---------- 툴바 아이콘 헬퍼 ----------
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // Every toolbar button has a fixed size of 110 by 32, with the icon on the left and the
        // text on the right.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // The 20 by 20 bitmap matches tsMain.ImageScalingSize; it is returned to the button, while
        // the Graphics, Font and StringFormat are disposed here.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    // ==================== 디자이너 ====================

    private System.ComponentModel.IContainer? components;

    protected override void Dispose(bool disposing)
    {
        try
        {
            // Only the components container is disposed here; the controls belong to the form's
            // Controls collection, which base.Dispose handles.
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// This method wires only form-level events; the controls and their handlers come from
    /// InitializeComponent_Impl.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
        this.AutoScaleMode = AutoScaleMode.None;
    }

    internal virtual ToolStrip tsMain { get; set; } = null!;

    private ToolStripButton _btnSearch = null!;
    /// <summary>
    /// The setter detaches Click from the old button and attaches it to the new one, so a button
    /// assigned again never gets the handler twice; the other wired properties below follow the
    /// same pattern.
    /// </summary>
    internal virtual ToolStripButton btnSearch
    {
        get => _btnSearch;
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton _btnPrint = null!;
    internal virtual ToolStripButton btnPrint
    {
        get => _btnPrint;
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton _btnExcel = null!;
    internal virtual ToolStripButton btnExcel
    {
        get => _btnExcel;
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton _btnPrintSetup = null!;
    internal virtual ToolStripButton btnPrintSetup
    {
        get => _btnPrintSetup;
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton _btnClose = null!;
    internal virtual ToolStripButton btnClose
    {
        get => _btnClose;
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    internal virtual Panel pnlSearch { get; set; } = null!;

    private TextBox _txtYY = null!;
    internal virtual TextBox txtYY
    {
        get => _txtYY;
        set
        {
            // All three date boxes share ymd_KeyDown for Enter navigation and txt_Enter for
            // selecting their text.
            if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }

    private TextBox _txtMM = null!;
    internal virtual TextBox txtMM
    {
        get => _txtMM;
        set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }

    private TextBox _txtDD = null!;
    internal virtual TextBox txtDD
    {
        get => _txtDD;
        set
        {
            if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
            _txtDD = value;
            if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
        }
    }

    private Button _btnCal = null!;
    internal virtual Button btnCal
    {
        get => _btnCal;
        set
        {
            if (_btnCal != null) _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += btnCal_Click;
        }
    }

    private ComboBox _cboCenterCd = null!;
    internal virtual ComboBox cboCenterCd
    {
        get => _cboCenterCd;
        set
        {
            // The center combo handles only Enter; changing the center does not start a search.
            if (_cboCenterCd != null) _cboCenterCd.KeyDown -= cboCenterCd_KeyDown;
            _cboCenterCd = value;
            if (_cboCenterCd != null) _cboCenterCd.KeyDown += cboCenterCd_KeyDown;
        }
    }

    private ComboBox _cboSort1 = null!;
    internal virtual ComboBox cboSort1
    {
        get => _cboSort1;
        set
        {
            // Only cboSort1 and cboSort2 have change handlers, because they fill the combo below
            // them.
            if (_cboSort1 != null) _cboSort1.SelectedIndexChanged -= cboSort1_SelectedIndexChanged;
            _cboSort1 = value;
            if (_cboSort1 != null) _cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
        }
    }

    private ComboBox _cboSort2 = null!;
    internal virtual ComboBox cboSort2
    {
        get => _cboSort2;
        set
        {
            if (_cboSort2 != null) _cboSort2.SelectedIndexChanged -= cboSort2_SelectedIndexChanged;
            _cboSort2 = value;
            if (_cboSort2 != null) _cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
        }
    }

    /// <summary>
    /// cboSort3 has no handlers; its value is read only when ProSearch runs.
    /// </summary>
    internal virtual ComboBox cboSort3 { get; set; } = null!;

    private TextBox _txtStJpNm = null!;
    internal virtual TextBox txtStJpNm
    {
        get => _txtStJpNm;
        set
        {
            // The name box has three handlers: KeyDown runs the search, TextChanged clears the
            // item code and Enter selects the text.
            if (_txtStJpNm != null)
            {
                _txtStJpNm.KeyDown -= txtStJpNm_KeyDown;
                _txtStJpNm.TextChanged -= txtStJpNm_TextChanged;
                _txtStJpNm.Enter -= txt_Enter;
            }
            _txtStJpNm = value;
            if (_txtStJpNm != null)
            {
                _txtStJpNm.KeyDown += txtStJpNm_KeyDown;
                _txtStJpNm.TextChanged += txtStJpNm_TextChanged;
                _txtStJpNm.Enter += txt_Enter;
            }
        }
    }

    /// <summary>
    /// The code box and the total box are plain properties with no handlers; the code comes from
    /// the item search and the total from ProSearch.
    /// </summary>
    internal virtual TextBox txtStJpCd { get; set; } = null!;
    internal virtual TextBox txtHapAmt { get; set; } = null!;
    internal virtual DataGridView dgv { get; set; } = null!;
    internal virtual StatusStrip stBar { get; set; } = null!;
    internal virtual ToolStripStatusLabel lblStatus { get; set; } = null!;

    /// <summary>
    /// ToolStrip 다크 배경 렌더러 (그라데이션 제거)
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// The renderer takes its colors from DarkColors.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All three gradient stops and the border use one color, so the toolbar draws flat,
        /// matching its BackColor and the status bar.
        /// </summary>
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }
}
