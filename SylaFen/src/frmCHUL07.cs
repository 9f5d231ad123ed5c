/*
 * Shows a packing list for one sales date as a read-only grid. Detail lines are grouped by product
 * number, with a quantity subtotal row after each product and a department row after each
 * department. The filters are date boxes, start and end customer fields filled through a customer
 * search popup, and department and order-type combos loaded from WJ010 when the form loads.
 * ProSearch builds a LedgerQuery, fetches rows from the API client when logged in or from the
 * local sales service otherwise, and walks them once while tracking the previous product and
 * department. The grid is printed or exported with a condition line from BuildCond, and window
 * bounds persist in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Timer = System.Windows.Forms.Timer;

using System.Linq;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
namespace SylaFen;

/// <summary>frmCHUL07 – 패킹 리스트 조회 (매출처별 품목 + 영업부서 그룹)</summary>
public class frmCHUL07 : Form
{
    /// <summary>
    /// Registry key under HKEY_CURRENT_USER that holds the form's last position and size.
    /// SaveSettings creates it if needed and RestoreSettings only reads it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL07";

    // ════════════════════════════════════════════════════════
    #region Fields

    private bool _formShown = false;
    private bool _loadingCbo = false;
    private static readonly System.Drawing.Font _lblFont = new("굴림", 9F, FontStyle.Bold);

    #endregion

    #region Constructor / Load / Form events

    /// <summary>
    /// InitializeComponent runs first: it creates the components container and hooks Load, Shown,
    /// FormClosed and Resize. InitializeComponent_Impl then creates the controls, and each
    /// control's property setter attaches its handlers. Form_Load therefore always sees fully built
    /// controls.
    /// </summary>
    public frmCHUL07()
    {
        InitializeComponent();
        InitializeComponent_Impl();
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // RestoreSettings runs while _formShown is still false. The Resize raised by its SetBounds
        // call therefore does not write the bounds straight back.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // From here on, Form_Resize saves the bounds on every resize.
        _formShown = true;
        txtEdYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, so minimized coordinates never replace the last
        // normal size. The tab key passed to RemoveMenuTab matches the Tag set in
        // InitializeComponent_Impl.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL07");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Skips resizes that happen before the first Shown, which includes the SetBounds in
        // RestoreSettings, and skips resizes while minimized.
        if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    #endregion

    #region ProcessCmdKey

    /// <summary>
    /// ProcessCmdKey sees keys before the focused control does, so these shortcuts work from any
    /// text box or the grid. Returning true stops the key here, and every other key goes to the
    /// base handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch();  return true;
            case Keys.F9: DoPrint();    return true;
            case Keys.F10: DoExcel();   return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    #endregion

    #region Defaults / Load data

    private void InitDefaults()
    {
        // The date defaults to today on every load, after RestoreSettings. Only the window bounds
        // are persisted, not the search date.
        var today = DateTime.Now;
        txtEdYY.Text = today.ToString("yyyy");
        txtEdMM.Text = today.ToString("MM");
        txtEdDD.Text = today.ToString("dd");
    }

    private void LoadCombos()
    {
        _loadingCbo = true;

        // 영업부서
        cboBuse.Items.Clear();
        // A blank code in the first slot stands for all departments: BuseCode then returns "" and
        // BuildCond prints 전체.
        cboBuse.Items.Add(new CodeItem("", ""));   // 전체
        try
        {
            // Each combo uses its own connection and its own try block. A failed query is logged
            // and leaves only the blank first entry, so SelectedIndex = 0 below is always valid.
            using var conn = DbHelper.GetMainConnection();
            // Loads the departments of the current business (AppGlobals.SaupCd) with gubun_010
            // 'P', ordered by code. Both columns are trimmed through Ss before they are wrapped in
            // CodeItem.
            var rows = conn.Query<(string cd, string nm)>(@"
SELECT code_010, name_010
FROM   WJ010
WHERE  saup_010=@S AND gubun_010='P'
ORDER  BY code_010 ASC",
                new { S = AppGlobals.SaupCd }).AsList();
            foreach (var r in rows) cboBuse.Items.Add(new CodeItem(Ss(r.cd), Ss(r.nm)));
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL07.LoadCombos.buse", ex); }
        cboBuse.SelectedIndex = 0;

        // 주문구분
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Order types are not filtered by business. GROUP BY collapses repeated names, each
            // name is ordered by its smallest code, and blank names are skipped below. This item
            // order decides which index ProSearch treats as 1, 2 or 3.
            var rows = conn.Query<string>(@"
SELECT name_010 FROM WJ010 WHERE gubun_010='O'
GROUP BY name_010 ORDER BY MIN(code_010) ASC").AsList();
            foreach (var r in rows) if (Ss(r).Length > 0) cboOrGb.Items.Add(Ss(r));
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL07.LoadCombos.orgb", ex); }
        cboOrGb.SelectedIndex = 0;

        _loadingCbo = false;
    }

    #endregion

    #region 매출처 자동완성 헬퍼

    private void txtStCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both open the customer search for the start side. SuppressKeyPress keeps
        // the key from reaching the text box.
        if (e.KeyCode == Keys.Enter)        { e.SuppressKeyPress = true; DoCustSearch(true);  }
        else if (e.KeyCode == Keys.F1)      { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(true);  }
    }

    private void txtEdCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Same key handling for the end customer; the false argument makes DoCustSearch write into
        // the end pair only.
        if (e.KeyCode == Keys.Enter)        { e.SuppressKeyPress = true; DoCustSearch(false); }
        else if (e.KeyCode == Keys.F1)      { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(false); }
    }

    /// <summary>
    /// Any change of the name clears the code, so a stale code cannot keep filtering the search
    /// after the name is changed.
    /// </summary>
    private void txtStCustNm_TextChanged(object? sender, EventArgs e)
    {
        txtStCustCd.Text = "";
    }

    private void txtEdCustNm_TextChanged(object? sender, EventArgs e)
    {
        txtEdCustCd.Text = "";
    }

    private void btnPickStCust_Click(object? sender, EventArgs e) => DoCustSearch(true);
    private void btnPickEdCust_Click(object? sender, EventArgs e) => DoCustSearch(false);

    private void DoCustSearch(bool isStart)
    {
        // isStart chooses which name/code pair is read and written.
        TextBox nmTb = isStart ? txtStCustNm : txtEdCustNm;
        TextBox cdTb = isStart ? txtStCustCd : txtEdCustCd;

        string kw = (nmTb.Text ?? "").Trim();
        // An empty keyword only returns focus to the name box; no popup is opened.
        if (kw.Length == 0) { nmTb.Focus(); return; }

        try
        {
            // "매출처" is passed as the customer type. A null result means nothing was picked, and
            // both boxes keep their current text.
            var result = CustSearchHelper.Search(kw, "매출처", "", this);
            if (result == null) return;

            // The order matters: setting the name raises TextChanged, which clears the code box,
            // so the code must be assigned after the name. Swapping these lines would always leave
            // the code empty.
            nmTb.Text  = result.Sangho;
            cdTb.Text  = result.CustCd;

            // 시작을 고르면 종료도 동일하게
            if (isStart)
            {
                // Picking a start customer also copies it into the end pair, giving a one-customer
                // range by default. Here too the end name's TextChanged clears the end code before
                // the next line sets it.
                txtEdCustNm.Text = result.Sangho;
                txtEdCustCd.Text = result.CustCd;
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged; the user sees no message and the boxes keep whatever was
            // already assigned.
            ErrorLogger.Log("frmCHUL07.DoCustSearch", ex);
        }
    }

    #endregion

    #region 조회

    /// <summary>
    /// Validates the date, reads the filters, clears and refills the grid, and writes the status
    /// line. It runs from F6 and from the search button.
    /// </summary>
    private void ProSearch()
    {
        // One date serves as both the start and the end of the query range.
        string before = EdYmd();
        if (!IsYmd8(before))
        {
            MessageBox.Show("조회일자를 확인하세요.", this.Text);
            return;
        }

        // The filters come from the code boxes, not the names. A name typed without picking from
        // the popup has had its code cleared by TextChanged, so an empty code is sent.
        string stCustCd = (txtStCustCd.Text ?? "").Trim();
        string edCustCd = (txtEdCustCd.Text ?? "").Trim();
        string buse     = BuseCode();
        int    orIdx    = cboOrGb.SelectedIndex;   // 0=전체, 1/2=공장(orgb), 3=외주그룹
        string orStr    = Ss(cboOrGb.Text);
        string saup     = AppGlobals.SaupCd;

        try
        {
            // The finally block restores the cursor and resumes layout even when the fetch or the
            // row building throws.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Rows are cleared before the fetch, so a failed fetch leaves an empty grid or a
            // partly filled one.
            dgv.Rows.Clear();

            // total counts detail lines only. prodSum accumulates the current product's quantity.
            // The prev* values hold the previous row's keys and names, and prevCd being null marks
            // the first row.
            int total = 0;
            decimal prodSum = 0;    // 품번 소계 누계
            string? prevCd   = null;
            string? prevBuse = null;
            string prevBuseNm = "";
            string prevJpNm  = "";

            // Orgb carries the combo text only for index 1 or 2. Index 3 sends OrgbGroup = true
            // with an empty Orgb, and index 0 sends neither.
            var query = new LedgerQuery
            {
                Saup = saup, StartYmd = before, EndYmd = before,
                CustCd = stCustCd, CustCdEnd = edCustCd, Buse = buse,
                Orgb = (orIdx is 1 or 2) ? orStr : "", OrgbGroup = orIdx == 3
            };

            // When logged in, the API call is awaited synchronously through
            // GetAwaiter().GetResult(), which blocks the UI thread until it returns. Otherwise a
            // SalesService over the WinForms connection provider reads the rows directly. Both
            // paths yield the same row type, so the loop below is shared.
            IReadOnlyList<PackingListRow> rawLines = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetPackingListAsync(query).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetPackingList(query);

            // Rows are assumed to arrive sorted by department and then by product number; a change
            // in product number or department closes the previous product's subtotal. Nothing here sorts them,
            // so an unsorted source splits a product into several subtotal rows.
            foreach (var dr in rawLines)
            {
                string jpCd   = Ss(dr.jpcd_120);
                string jpNm   = Ss(dr.jpnm_020);
                string buseCd = Ss(dr.buse_030);
                string buseNm = Ss(dr.name_010);

                // 품번 소계 행 (품번 변경 시)
                if (prevCd != null && (prevCd != jpCd || prevBuse != buseCd))
                {
                    AddProductSumRow(prevJpNm, prodSum);
                    prodSum = 0;
                }

                // 부서 소계 행 (부서 변경 시)
                if (prevBuse != null && prevBuse != buseCd)
                    AddBuseHeaderRow(prevBuseNm);

                // A null quantity counts as 0 in the subtotal; FmtQ shows it as a blank cell.
                decimal eaQty = dr.eaqty_120 ?? 0;
                // The eight values follow the eight grid columns in the order they are added in
                // InitializeComponent_Impl.
                dgv.Rows.Add(
                    jpCd, jpNm,
                    Ss(dr.custcd_120), Ss(dr.sangho_030),
                    Ss(dr.unit_020),
                    Ss(dr.danwi_020),
                    FmtQ(eaQty),
                    Ss(dr.memo_120));
                prodSum += eaQty;

                prevCd    = jpCd;
                prevJpNm  = jpNm;
                prevBuse  = buseCd;
                prevBuseNm = buseNm;
                total++;
            }

            // 마지막 품번·부서 소계
            if (total > 0)
            {
                // These close the last open product and department. The whole block is skipped
                // when no rows came back, so an empty result adds no summary rows.
                AddProductSumRow(prevJpNm, prodSum);
                AddBuseHeaderRow(prevBuseNm);
            }

            // For 1234 detail lines this shows "1,234건"; subtotal and department rows are not
            // counted.
            lblStatus.Text = $"  조회 완료 — {total:#,##0}건  /  매출일 {before}";
            if (total == 0)
                MessageBox.Show("조회 데이타가 없습니다.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Rows added before the failure stay in the grid.
            ErrorLogger.Log("frmCHUL07.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Product subtotal row: the name goes in the 품명 column inside angle brackets and the total in
    /// the 수량 column, on a pale blue bold row. A zero total shows as a blank cell, through FmtQ.
    /// </summary>
    private void AddProductSumRow(string jpNm, decimal qty)
    {
        int idx = dgv.Rows.Add("", $"<{jpNm}>", "", "", "", "", FmtQ(qty), "");
        var t = dgv.Rows[idx].DefaultCellStyle;
        t.BackColor = Color.FromArgb(232, 240, 252);
        t.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        t.ForeColor = System.Drawing.Color.Black;
    }

    /// <summary>
    /// Department row: the name goes in the 상호 column inside angle brackets, on a pale amber bold
    /// row, with every other cell empty.
    /// </summary>
    private void AddBuseHeaderRow(string buseNm)
    {
        int idx = dgv.Rows.Add("", "", "", $"<{buseNm}>", "", "", "", "");
        var t = dgv.Rows[idx].DefaultCellStyle;
        t.BackColor = Color.FromArgb(255, 245, 220);
        t.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        t.ForeColor = System.Drawing.Color.Black;
    }

    #endregion

    #region Toolbar button handlers

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => DoPrint();
    private void btnExcel_Click(object? sender, EventArgs e) => DoExcel();

    private void btnPrintSetup_Click(object? sender, EventArgs e) =>
        AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    #endregion

    #region Export

    private void DoPrint()
    {
        // The grid disallows the new-row placeholder, so a count of 0 means no search has filled
        // it. The summary rows are handed over as ordinary grid rows.
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
        GridReportHelper.PrintGrid(this, dgv, "패킹리스트", BuildCond());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
        // The title takes its date from the boxes as they are now, which is the searched date only
        // if they were not edited after the search.
        GridReportHelper.ExcelExport(this, dgv, "패킹리스트 " + EdYmd(), BuildCond());
    }

    /// <summary>
    /// Produces one line such as "[ 매출일 : yyyy-MM-dd   영업부서 : 전체 ]", with parts joined by three
    /// spaces. The date parts are used as typed, without padding. Only the start customer name is
    /// added, and only when it is not blank.
    /// </summary>
    private string BuildCond()
    {
        var parts = new System.Collections.Generic.List<string>();
        parts.Add($"매출일 : {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}");
        string buseNm = BuseName();
        parts.Add(buseNm.Length > 0 ? "영업부서 : " + buseNm : "영업부서 : 전체");
        string custNm = (txtStCustNm.Text ?? "").Trim();
        if (custNm.Length > 0) parts.Add("매출처 : " + custNm);
        return "[ " + string.Join("   ", parts) + " ]";
    }

    #endregion

    #region Keyboard helpers

    /// <summary>
    /// Enter moves focus from year to month to day and selects the next box's text; Enter on the
    /// day box moves to the start customer name. Other keys pass through untouched.
    /// </summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        TextBox[] boxes = { txtEdYY, txtEdMM, txtEdDD };
        for (int i = 0; i < boxes.Length; i++)
        {
            if (sender != boxes[i]) continue;
            if (i + 1 < boxes.Length) { boxes[i + 1].Focus(); boxes[i + 1].SelectAll(); }
            else txtStCustNm.Focus();
            break;
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // BeginInvoke defers SelectAll until after the Enter event and the focus handling that
        // follows, which could otherwise reset the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    #endregion

    #region Utility

    /// <summary>
    /// Month and day are left-padded to two digits: "2024", "3", "5" gives "20240305". An empty
    /// month becomes "00", which IsYmd8 rejects.
    /// </summary>
    private string EdYmd() =>
        (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

    /// <summary>
    /// Returns "" when nothing is selected or when the blank all-departments entry is selected.
    /// </summary>
    private string BuseCode() =>
        cboBuse.SelectedItem is CodeItem ci ? ci.Code : "";

    private string BuseName() =>
        cboBuse.SelectedItem is CodeItem ci ? ci.Name : "";

    /// <summary>
    /// Turns null into "" and trims, so every column read from the data is safe for Length checks
    /// and string concatenation.
    /// </summary>
    private static string Ss(string? s) => (s ?? "").Trim();

    /// <summary>
    /// Needs exactly eight digits that form a real calendar date, so "20230230" fails.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

    /// <summary>
    /// Zero becomes a blank cell. Otherwise 1234.5 gives "1,234.5", 1234 gives "1,234", and 1.239
    /// rounds to "1.24".
    /// </summary>
    private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    #endregion

    #region Settings persistence

    /// <summary>
    /// CreateSubKey opens the key or creates it. Values are written as DWORDs, and any exception is
    /// swallowed so that a registry problem never interrupts a resize or close.
    /// </summary>
    private void SaveSettings()
    {
        try
        {
            using RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// With no key, the size set in InitializeComponent_Impl stays. A missing value falls back to
    /// the default given here, and width and height are raised to MinimumSize, so a stored 800x400
    /// opens as 1000x560.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int w  = Convert.ToInt32(key.GetValue("FORM_WIDTH",  1100));
            int h  = Convert.ToInt32(key.GetValue("FORM_HEIGHT",  700));
            int x  = Convert.ToInt32(key.GetValue("FORM_LEFT",    40));
            int y  = Convert.ToInt32(key.GetValue("FORM_TOP",     40));
            SetBounds(x, y, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    #endregion

    #region InitializeComponent

    /// <summary>
    /// Each assignment below goes through a property whose setter attaches that control's event
    /// handlers, so creating a control also wires it.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        // ── 컨트롤 생성 ───────────────────────────────────────
        tsMain              = new ToolStrip();
        btnSearch           = new ToolStripButton();
        btnPrint            = new ToolStripButton();
        btnExcel            = new ToolStripButton();
        btnPrintSetup       = new ToolStripButton();
        btnClose            = new ToolStripButton();

        pnlSearch           = new Panel();
        txtEdYY             = new TextBox();
        txtEdMM             = new TextBox();
        txtEdDD             = new TextBox();
        btnEdPick           = new Button();
        txtStCustNm         = new TextBox();
        txtStCustCd         = new TextBox();
        btnPickStCust       = new Button();
        txtEdCustNm         = new TextBox();
        txtEdCustCd         = new TextBox();
        btnPickEdCust       = new Button();
        cboBuse             = new ComboBox();
        cboOrGb             = new ComboBox();

        dgv                 = new DataGridView();
        stBar               = new StatusStrip();
        lblStatus           = new ToolStripStatusLabel();

        SuspendLayout();

        // ── Form ──────────────────────────────────────────────
        Text                    = "패킹리스트";
        // The same string is passed to RemoveMenuTab in Form_FormClosed.
        Tag                     = "FRMCHUL07";
        BackColor               = System.Drawing.Color.FromArgb(240, 242, 248);
        // With no auto-scaling, the fixed pixel x positions and widths below are used as given.
        AutoScaleMode           = AutoScaleMode.None;
        // RestoreSettings also uses this as the lower bound for a restored size.
        MinimumSize             = new System.Drawing.Size(1000, 560);
        KeyPreview              = true;
        Size                    = new System.Drawing.Size(1180, 720);

        // ── ToolStrip ─────────────────────────────────────────
        tsMain.BackColor        = System.Drawing.Color.FromArgb(51, 68, 100);
        tsMain.GripStyle        = ToolStripGripStyle.Hidden;
        // DarkRenderer paints the strip in one flat color through DarkColors.
        tsMain.Renderer         = new DarkRenderer();

        SetTsBtn(btnSearch,    "조회(F6)",   Color.FromArgb(30, 100, 200));
        SetTsBtn(btnPrint,     "인쇄(F9)",   Color.FromArgb(100, 110, 120));
        SetTsBtn(btnExcel,     "엑셀(F10)",  Color.FromArgb(33, 115, 70));
        SetTsBtn(btnPrintSetup,"설정(F12)",  Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,     "종료(ESC)",  Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch,
            new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(),
            btnClose
        });

        // ── Search panel ──────────────────────────────────────
        pnlSearch.Dock          = DockStyle.Top;
        pnlSearch.Height        = 48;
        pnlSearch.BackColor     = SaleReportHelper.PanelBg;

        const int FH = 23;   // field height

        SaleReportHelper.PlaceDateInline(pnlSearch, "매출일",
            x: 0, hy: 1, vy: FH,
            txtEdYY, txtEdMM, txtEdDD, btnEdPick);

        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처(시작)",
            x: 152, hy: 1, vy: FH,
            txtStCustNm, txtStCustCd, btnPickStCust,
            nmW: 200, cdW: 60);

        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처(종료)",
            x: 412, hy: 1, vy: FH,
            txtEdCustNm, txtEdCustCd, btnPickEdCust,
            nmW: 200, cdW: 60);

        // DropDownList allows only loaded items to be chosen, so cboBuse's selection is always a
        // CodeItem.
        cboBuse.DropDownStyle   = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서",
            x: 672, hy: 1, vy: FH, cboBuse, w: 134);

        cboOrGb.DropDownStyle   = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분",
            x: 806, hy: 1, vy: FH, cboOrGb, w: 134);

        // ── Grid ──────────────────────────────────────────────
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // The column order here is the order that ProSearch and the two summary-row helpers pass
        // their eight values in.
        dgv.Columns.Add(NewCol("품번",   130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",   240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("코드",    90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호",   220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",   120, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",    70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("수량",   100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("참고사항",200, ContentAlignment.MiddleLeft));

        dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        // Sorting is disabled because the subtotal and department rows depend on their position
        // after the detail lines they summarize.
        foreach (DataGridViewColumn c in dgv.Columns)
        { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        // ── StatusBar ─────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = System.Drawing.Color.White;
        lblStatus.Font      = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── 컨트롤 추가 ───────────────────────────────────────
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        // Layout suspended at the start is resumed without an immediate pass; PerformLayout then
        // runs a single layout over everything added.
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    #region UI Helpers

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text      = text,
            Font      = _lblFont,
            AutoSize  = false,
            ForeColor = Color.FromArgb(40, 60, 100),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text      = text,
            Font      = _lblFont,
            AutoSize  = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font          = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// Read-only grid with full-row selection and no user-added rows; DoPrint and DoExcel rely on
    /// the last setting for their empty check.
    /// </summary>
    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor              = System.Drawing.Color.White;
        g.BorderStyle                  = BorderStyle.None;
        g.RowHeadersVisible            = false;
        g.AllowUserToAddRows           = false;
        g.AllowUserToDeleteRows        = false;
        g.SelectionMode                = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect                  = false;
        g.ReadOnly                     = true;
        g.Font                         = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
        g.GridColor                    = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode          = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles    = false;
        g.ColumnHeadersHeight          = 28;
        g.RowTemplate.Height           = 24;
        var  hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = System.Drawing.Color.White;
        hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight are mapped. Every other ContentAlignment falls back to
    /// MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var colAlign = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: colAlign = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight:  colAlign = DataGridViewContentAlignment.MiddleRight;  break;
        }
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        col.DefaultCellStyle = new DataGridViewCellStyle
        {
            Alignment = colAlign,
            ForeColor = System.Drawing.Color.Black
        };
        return col;
    }

    /// <summary>
    /// Fixes each toolbar button at 110x36 with white text on the given background color.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, System.Drawing.Color bg)
    {
        btn.Text             = txt;
        btn.AutoSize         = false;
        btn.Size             = new System.Drawing.Size(110, 36);
        btn.Font             = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
        btn.ForeColor        = System.Drawing.Color.White;
        btn.BackColor        = bg;
        btn.DisplayStyle     = ToolStripItemDisplayStyle.Text;
    }

    #endregion

    #region Nested types

    private class PackLine
    {
        public string? buse_030 { get; set; }
        public string? name_010 { get; set; }
        public string? custcd_120 { get; set; }
        public string? sangho_030 { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? unit_020 { get; set; }
        public string? danwi_020 { get; set; }
        public decimal? eaqty_120 { get; set; }
        public string? memo_120 { get; set; }
    }

    /// <summary>
    /// ToString returns Name, so the combo shows department names, while Code is what BuseCode
    /// sends to the query.
    /// </summary>
    private sealed class CodeItem
    {
        public readonly string Code, Name;
        public CodeItem(string code, string name) { Code = code; Name = name; }
        public override string ToString() => Name;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// Using one color for the gradient begin, middle and end and for the border makes the toolbar
    /// a single flat band.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        private static readonly Color C = Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientBegin => C;
        public override Color ToolStripGradientMiddle => C;
        public override Color ToolStripGradientEnd    => C;
        public override Color ToolStripBorder         => C;
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Disposes the components container and always calls base.Dispose, even when that throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try { if (disposing && components != null) components.Dispose(); }
        finally { base.Dispose(disposing); }
    }

    // ── 컨트롤 필드 선언 ─────────────────────────────────────
    private System.ComponentModel.IContainer? components;
    /// <summary>
    /// Backing fields for the synchronized properties further down; the code reads and assigns
    /// controls through those properties, not through these fields.
    /// </summary>
    private ToolStrip?        _tsMain;
    private ToolStripButton?  _btnSearch;
    private ToolStripButton?  _btnPrint;
    private ToolStripButton?  _btnExcel;
    private ToolStripButton?  _btnPrintSetup;
    private ToolStripButton?  _btnClose;

    private Panel?            _pnlSearch;
    private TextBox?          _txtEdYY;
    private TextBox?          _txtEdMM;
    private TextBox?          _txtEdDD;
    private Button?           _btnEdPick;
    private TextBox?          _txtStCustNm;
    private TextBox?          _txtStCustCd;
    private Button?           _btnPickStCust;
    private TextBox?          _txtEdCustNm;
    private TextBox?          _txtEdCustCd;
    private Button?           _btnPickEdCust;
    private ComboBox?         _cboBuse;
    private ComboBox?         _cboOrGb;

    private DataGridView?     _dgv;
    private StatusStrip?      _stBar;
    private ToolStripStatusLabel? _lblStatus;

    /// <summary>
    /// Hooks the form-level events. Load, Shown, FormClosed and Resize are attached only here.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode()]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
        this.AutoScaleMode = AutoScaleMode.None;
    }

    /// <summary>
    /// Each accessor is Synchronized, which locks on the form instance. Properties that carry
    /// events detach the handlers from the old control before attaching them to the new one.
    /// </summary>
    internal virtual ToolStrip? tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain; [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value; }
    /// <summary>
    /// Assigning a button here moves btnSearch_Click onto it; btnPrint, btnExcel, btnPrintSetup and
    /// btnClose follow the same pattern with their own handlers.
    /// </summary>
    internal virtual ToolStripButton? btnSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch is not null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch is not null) _btnSearch.Click += btnSearch_Click; } }
    internal virtual ToolStripButton? btnPrint { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrint is not null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint is not null) _btnPrint.Click += btnPrint_Click; } }
    internal virtual ToolStripButton? btnExcel { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnExcel is not null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel is not null) _btnExcel.Click += btnExcel_Click; } }
    internal virtual ToolStripButton? btnPrintSetup { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrintSetup is not null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup is not null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
    internal virtual ToolStripButton? btnClose { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose is not null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose is not null) _btnClose.Click += btnClose_Click; } }
    internal virtual Panel? pnlSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => _pnlSearch; [MethodImpl(MethodImplOptions.Synchronized)] set => _pnlSearch = value; }
    /// <summary>
    /// All three date boxes share ymd_KeyDown for moving with Enter and txt_Enter for selecting
    /// their text on focus.
    /// </summary>
    internal virtual TextBox? txtEdYY { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdYY; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtEdYY is not null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; } _txtEdYY = value; if (_txtEdYY is not null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; } } }
    internal virtual TextBox? txtEdMM { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdMM; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtEdMM is not null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; } _txtEdMM = value; if (_txtEdMM is not null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; } } }
    internal virtual TextBox? txtEdDD { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdDD; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtEdDD is not null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; } _txtEdDD = value; if (_txtEdDD is not null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; } } }
    internal virtual Button? btnEdPick { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnEdPick; [MethodImpl(MethodImplOptions.Synchronized)] set => _btnEdPick = value; }
    /// <summary>
    /// The customer name boxes get KeyDown for the search popup, TextChanged for clearing the code,
    /// and Enter for selection. The code boxes only get Enter.
    /// </summary>
    internal virtual TextBox? txtStCustNm { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStCustNm; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtStCustNm is not null) { _txtStCustNm.KeyDown -= txtStCustNm_KeyDown; _txtStCustNm.TextChanged -= txtStCustNm_TextChanged; _txtStCustNm.Enter -= txt_Enter; } _txtStCustNm = value; if (_txtStCustNm is not null) { _txtStCustNm.KeyDown += txtStCustNm_KeyDown; _txtStCustNm.TextChanged += txtStCustNm_TextChanged; _txtStCustNm.Enter += txt_Enter; } } }
    internal virtual TextBox? txtStCustCd { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStCustCd; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtStCustCd is not null) { _txtStCustCd.Enter -= txt_Enter; } _txtStCustCd = value; if (_txtStCustCd is not null) { _txtStCustCd.Enter += txt_Enter; } } }
    internal virtual Button? btnPickStCust { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickStCust; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPickStCust is not null) _btnPickStCust.Click -= btnPickStCust_Click; _btnPickStCust = value; if (_btnPickStCust is not null) _btnPickStCust.Click += btnPickStCust_Click; } }
    internal virtual TextBox? txtEdCustNm { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdCustNm; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtEdCustNm is not null) { _txtEdCustNm.KeyDown -= txtEdCustNm_KeyDown; _txtEdCustNm.TextChanged -= txtEdCustNm_TextChanged; _txtEdCustNm.Enter -= txt_Enter; } _txtEdCustNm = value; if (_txtEdCustNm is not null) { _txtEdCustNm.KeyDown += txtEdCustNm_KeyDown; _txtEdCustNm.TextChanged += txtEdCustNm_TextChanged; _txtEdCustNm.Enter += txt_Enter; } } }
    internal virtual TextBox? txtEdCustCd { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdCustCd; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtEdCustCd is not null) { _txtEdCustCd.Enter -= txt_Enter; } _txtEdCustCd = value; if (_txtEdCustCd is not null) { _txtEdCustCd.Enter += txt_Enter; } } }
    internal virtual Button? btnPickEdCust { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickEdCust; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPickEdCust is not null) _btnPickEdCust.Click -= btnPickEdCust_Click; _btnPickEdCust = value; if (_btnPickEdCust is not null) _btnPickEdCust.Click += btnPickEdCust_Click; } }
    internal virtual ComboBox? cboBuse { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboBuse; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboBuse = value; }
    internal virtual ComboBox? cboOrGb { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboOrGb; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboOrGb = value; }
    internal virtual DataGridView? dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value; }
    internal virtual StatusStrip? stBar { [MethodImpl(MethodImplOptions.Synchronized)] get => _stBar; [MethodImpl(MethodImplOptions.Synchronized)] set => _stBar = value; }
    internal virtual ToolStripStatusLabel? lblStatus { [MethodImpl(MethodImplOptions.Synchronized)] get => _lblStatus; [MethodImpl(MethodImplOptions.Synchronized)] set => _lblStatus = value; }

    #endregion
}
