/*
 * Shows purchase-book rows for one chosen date in a grouped grid. Load fills the department and
 * order-type filter lists from WJ010. F6 or the search button runs ProSearch, which fetches rows
 * from the local sales service or from the API client, depending on whether the API client is
 * logged in. It writes a header row per supplier, the item rows, a subtotal whenever the supplier
 * code changes and a grand total at the end, and print and Excel export take that grid as it
 * stands. Control properties hook their handlers in their setters, so controls must be assigned
 * through the properties, and window bounds are kept in a per-form registry key under HKCU.
 */
using System.Data;
using System.Runtime.InteropServices;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmCHUL03 : Form
{
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads. It holds
    /// the four FORM_* bound values for this form only.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL03";

    /// <summary>
    /// Static fonts shared by every instance of the form: header labels use the 9pt one, and the
    /// text boxes and combos use the 10pt one.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont  = new("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// Stays false until Shown fires. Form_Resize checks it, so the resizes raised while the form
    /// is built and RestoreSettings calls SetBounds do not overwrite the saved bounds.
    /// </summary>
    private bool _formShown;

    // 위치는 Windows Form 디자이너에 필요합니다.
    private System.ComponentModel.IContainer components;

    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnSettings;
    private ToolStripButton _btnClose;
    private Panel _pnlSearch;
    private TextBox _txtYY;
    private TextBox _txtMM;
    private TextBox _txtDD;
    private Button _btnCal;
    private ComboBox _cboBuse;
    private ComboBox _cboOrGb;
    private TextBox _txtCustCd;
    private TextBox _txtCustNm;
    private Button _btnPickCust;
    private DataGridView _dgv;
    private StatusStrip _stBar;
    private ToolStripStatusLabel _lblStatus;

    /// <summary>
    /// InitializeComponent hooks the form-level events and sets a 1100x700 client size.
    /// InitializeComponent_Impl then builds the controls and sets Size to 1000x700, so the second
    /// call decides the starting size.
    /// </summary>
    public frmCHUL03()
    {
        InitializeComponent();
        InitializeComponent_Impl();
    }

    /// <summary>
    /// The order matters. Bounds are restored first, against the MinimumSize that
    /// InitializeComponent_Impl has already set. Then the combos are filled, and only then is the
    /// date defaulted to today.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    /// <summary>
    /// Marks the form as shown, which enables bound saving on resize, and puts the caret in the
    /// year box with its text selected.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
        txtYY.SelectAll();
    }

    /// <summary>
    /// Bounds are not saved while minimized, because Left/Top/Width/Height then describe the
    /// minimized window. The tab key passed to the MDI parent matches the Tag set in
    /// InitializeComponent_Impl.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized) SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL03");
    }

    /// <summary>
    /// Saves bounds on every resize after Shown, except while minimized, so a crash still leaves
    /// the last size in the registry.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// ProcessCmdKey sees keys before the focused control does, so Esc closes the form and F6
    /// searches from any field. Returning true stops the key from reaching the control.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape) { Close(); return true; }
        if (keyData == Keys.F6) { ProSearch(); return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // -----------------------------------------------------------------------
    //  초기화
    // -----------------------------------------------------------------------

    private void InitDefaults()
    {
        // One DateTime.Now is read for all three boxes, so year, month and day come from the same
        // instant even across midnight.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    /// <summary>
    /// Each combo starts with an empty item at index 0, which means "no filter". CodeOf and SS turn
    /// that empty item into "", and ProSearch passes that on.
    /// </summary>
    private void LoadCombos()
    {
        cboBuse.Items.Clear(); cboBuse.Items.Add("");
        cboOrGb.Items.Clear(); cboOrGb.Items.Add("");

        try
        {
            using var conn = DbHelper.GetMainConnection();

            // Department items are stored as "code name" text, and CodeOf later sends only the
            // part before the first space to the query.
            var busues = conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList();
            foreach (var (code, name) in busues)
                cboBuse.Items.Add((code + " " + name).Trim());

            // Groups by name, so a name used by several codes appears only once, listed in the
            // order of its smallest code.
            var orgbs = conn.Query<string>(
                "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)",
                new { S = AppGlobals.SaupCd }).AsList();
            // Blank and whitespace-only names are skipped because the empty "no filter" item is
            // already present.
            foreach (var o in orgbs)
                if (SS(o).Length > 0) cboOrGb.Items.Add(SS(o));
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL03.LoadCombos", ex); }

        // Also runs after a failed query, when only the empty item exists, so index 0 is always
        // valid here.
        cboBuse.SelectedIndex = 0;
        cboOrGb.SelectedIndex = 0;
    }

    // -----------------------------------------------------------------------
    //  날짜 이동 — Enter 시 다음 칸 이동
    // -----------------------------------------------------------------------

    private void date_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves the focus year → month → day → supplier name. SuppressKeyPress stops the
        // Enter key from also reaching the text box.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        var fields = new[] { txtYY, txtMM, txtDD };
        // A sender that is not one of the three boxes gives -1 and, like the day box, falls to the
        // else branch, which goes to the supplier name.
        int idx = Array.IndexOf(fields, sender as TextBox);
        if (idx >= 0 && idx < fields.Length - 1)
        {
            fields[idx + 1].Focus();
            fields[idx + 1].SelectAll();
        }
        else
        {
            txtCustNm.Focus();
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so that it runs after the focus change has
        // finished, instead of inside the Enter event itself.
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // -----------------------------------------------------------------------
    //  달력 버튼
    // -----------------------------------------------------------------------

    private void btnCal_Click(object sender, EventArgs e)
    {
        // Hands the button and the three date boxes to the shared picker helper, which handles the
        // picking and writes back into the boxes.
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
    }

    // -----------------------------------------------------------------------
    //  거래처 검색박스
    // -----------------------------------------------------------------------

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name clears the code, so a search never filters by a supplier whose
        // name is no longer shown.
        txtCustCd.Text = "";
    }

    /// <summary>
    /// Enter and F1 both open the supplier lookup. F1 is also marked Handled so the form does not
    /// process it further.
    /// </summary>
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    /// <summary>
    /// The code box is read-only (see StyleCode), so Enter here only re-runs the search with the
    /// code already chosen.
    /// </summary>
    private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            ProSearch();
        }
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    /// <summary>
    /// An empty or whitespace keyword opens no lookup and only returns the focus to the name box. A
    /// null result (nothing picked) leaves both boxes as they were and runs no search.
    /// </summary>
    private void DoCustSearch()
    {
        string keyword = (txtCustNm.Text ?? "").Trim();
        if (keyword.Length == 0) { txtCustNm.Focus(); return; }

        try
        {
            var picked = CustSearchHelper.Search(keyword, "매입처", "", this);
            if (picked == null) return;
            txtCustNm.Text = picked.Sangho;
            txtCustCd.Text = picked.CustCd;
            // Setting the name raises TextChanged, which clears the code, so the name is set
            // first and the code after it.
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL03.DoCustSearch", ex); }
    }

    // -----------------------------------------------------------------------
    //  조회
    // -----------------------------------------------------------------------

    private void ProSearch()
    {
        // Date parts are trimmed and zero-padded before they are joined. For example, month "3"
        // and day "5" become "03" and "05", giving an eight-character yyyyMMdd string.
        string st  = StYmd();
        // The department filter is the code part of the combo text, and the order-type filter is
        // the whole name. Both are "" when the empty item is selected.
        string buse  = CodeOf(cboBuse);
        string orgb  = SS(cboOrGb.Text);
        string custCd = SS(txtCustCd.Text);

        // Only a real calendar date passes. Month 13, day 31 in a 30-day month, letters or a short
        // year all fail IsYmd8, and the search stops before any query or grid change.
        if (!IsYmd8(st)) { MessageBox.Show("매입일을 확인하세요.", Text); txtYY.Focus(); return; }

        string saupCd = AppGlobals.SaupCd;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid is cleared before fetching, so a failed fetch leaves an empty grid rather
            // than the previous results.
            dgv.Rows.Clear();

            // lastCust is null only before the first row. That is how the loop tells "first
            // supplier" apart from "supplier changed".
            string lastCust  = null;
            decimal custSum  = 0;
            decimal grandSum = 0;
            int rowCount = 0;

            var query = new LedgerQuery { Saup = saupCd, Ymd = st, Buse = buse, Orgb = orgb, CustCd = custCd };

            IReadOnlyList<PurchaseBookItemRow> rows;
            // When the API client is not logged in, rows come from the local repository through
            // SalesService. Otherwise they come from the API, and the async call is blocked on
            // synchronously on the UI thread.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
                rows = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetPurchaseBook(query);
            else
                rows = QuatafenApiClient.Instance.GetPurchaseBookAsync(query).GetAwaiter().GetResult();

            // Rows must arrive grouped by supplier code. For example, suppliers A, A, B give:
            // header A, two items, subtotal A, header B, one item, and after the loop subtotal B
            // and the total. Rows out of order would give the same supplier several headers and
            // subtotals.
            foreach (var r in rows)
            {
                string custCd2 = SS(r.custcd_020);

                // 거래처 변경 시 소계
                if (lastCust != null && (lastCust ?? "") != (custCd2 ?? ""))
                {
                    AddSumRow("소계", custSum, false);
                    custSum = 0;
                }

                // 첫 거래처 헤더
                if (lastCust == null || (lastCust ?? "") != (custCd2 ?? ""))
                    AddHeaderRow(SS(r.sangho));

                string psqty = SS(r.psqty);
                // A null total quantity counts as 0. It adds nothing to the sums, and FmtQ shows
                // it as a blank cell.
                decimal q = r.totqty.GetValueOrDefault(0m);
                dgv.Rows.Add(
                    SS(r.jpcd_120), SS(r.jpnm_020),
                    FmtQ(q), SS(r.danwi_020), psqty);

                custSum  += q;
                grandSum += q;
                lastCust  = custCd2;
                rowCount++;
            }

            // The last supplier's subtotal is only written here, because the loop writes a
            // subtotal only when the next supplier begins. With no rows, neither sum row is added.
            if (rowCount > 0)
            {
                AddSumRow("소계", custSum, false);
                AddSumRow("합계", grandSum, true);
            }

            // The row count includes only item rows, not header or sum rows, and is formatted with
            // thousands separators.
            lblStatus.Text = $"  조회 완료 — {rowCount:#,##0}건  /  매입일 {FmtYmd(st)}";
            if (rowCount == 0) MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL03.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs even after an error, so the grid layout and cursor are always restored.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private void AddHeaderRow(string sangho)
    {
        // The supplier name goes in the item-name column, and the other four cells stay empty.
        int i = dgv.Rows.Add("", sangho, "", "", "");
        var style = dgv.Rows[i].DefaultCellStyle;
        style.BackColor = Color.FromArgb(224, 230, 244);
        style.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        style.ForeColor = Color.Black;
    }

    /// <summary>
    /// The label goes in the item-name column and the quantity in the quantity column. The grand
    /// total (isTotal) gets a darker background than a subtotal.
    /// </summary>
    private void AddSumRow(string label, decimal qty, bool isTotal)
    {
        int i = dgv.Rows.Add("", label, FmtQ(qty), "", "");
        var style = dgv.Rows[i].DefaultCellStyle;
        style.BackColor = isTotal
            ? Color.FromArgb(220, 226, 240)
            : Color.FromArgb(236, 240, 248);
        style.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        style.ForeColor = Color.Black;
    }

    // -----------------------------------------------------------------------
    //  버튼 핸들러
    // -----------------------------------------------------------------------

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    /// <summary>
    /// The title uses the date boxes as they are now, which may differ from the date of the last
    /// search if the user has edited them since.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
        GridReportHelper.PrintGrid(this, dgv, "매입장 " + FmtYmd(StYmd()));
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExport(this, dgv, "매입장 " + FmtYmd(StYmd()));
    }

    private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // -----------------------------------------------------------------------
    //  유틸
    // -----------------------------------------------------------------------

    private string StYmd()
        => txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Takes the text before the first space: "A10 Sales" gives "A10", and text with no space is
    /// returned whole. After Trim a space cannot be at index 0, so sp &gt; 0 covers every found
    /// space.
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t[..sp] : t).Trim();
    }

    /// <summary>
    /// Turns null into "" and trims, so callers can compare and test Length without null checks.
    /// </summary>
    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>
    /// Exact eight-digit yyyyMMdd parse with the invariant culture, so the result does not depend
    /// on the user's regional settings.
    /// </summary>
    private static bool IsYmd8(string s)
        => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                                  System.Globalization.DateTimeStyles.None, out _);

    /// <summary>
    /// Turns yyyyMMdd into yy-MM-dd by taking characters 2–4, 4–6 and 6–8. Null gives "", and
    /// anything shorter than 8 is returned unchanged.
    /// </summary>
    private static string FmtYmd(string ymd)
    {
        if (ymd == null || ymd.Length < 8) return ymd ?? "";
        return ymd[2..4] + "-" + ymd[4..6] + "-" + ymd[6..8];
    }

    /// <summary>
    /// Zero shows as blank. Other values get thousands separators and up to two decimals: 1234.5
    /// becomes "1,234.5" and 12 becomes "12".
    /// </summary>
    private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // -----------------------------------------------------------------------
    //  레지스트리
    // -----------------------------------------------------------------------

    private void SaveSettings()
    {
        // CreateSubKey opens the key or creates it. Any registry error is swallowed, so failing to
        // save never interrupts closing or resizing.
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // OpenSubKey returns null when nothing has been saved yet, and the designer size is
            // then kept. Missing values fall back to 30, 30, 1000 and 700, and width and height
            // are raised to at least MinimumSize.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            SetBounds(
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT",   30)),
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP",    30)),
                Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1000)), MinimumSize.Width),
                Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)),  MinimumSize.Height));
        }
        catch { }
    }

    // -----------------------------------------------------------------------
    //  UI 구축 (InitializeComponent_Impl)
    // -----------------------------------------------------------------------

    #region UI Construction

    private void InitializeComponent_Impl()
    {
        // Controls are assigned through the properties, not the backing fields, because the
        // property setters hook the Click, KeyDown, Enter and TextChanged handlers.
        tsMain     = new ToolStrip();
        btnSearch  = new ToolStripButton();
        btnPrint   = new ToolStripButton();
        btnExcel   = new ToolStripButton();
        btnSettings = new ToolStripButton();
        btnClose   = new ToolStripButton();
        pnlSearch  = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        btnCal = new Button();
        cboBuse = new ComboBox(); cboOrGb = new ComboBox();
        txtCustCd = new TextBox(); txtCustNm = new TextBox(); btnPickCust = new Button();
        dgv    = new DataGridView();
        stBar  = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        // ========== Form ==========
        Text            = "매입장";
        // This Tag string is the same key that Form_FormClosed passes to RemoveMenuTab.
        Tag             = "FRMCHUL03";
        BackColor       = Color.FromArgb(240, 242, 248);
        AutoScaleMode   = AutoScaleMode.None;
        // RestoreSettings clamps the saved width and height against this minimum, so it must be
        // set before Load runs.
        MinimumSize     = new Size(900, 560);
        KeyPreview      = true;
        Size            = new Size(1000, 700);

        // ========== ToolStrip ==========
        tsMain.BackColor     = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle     = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer      = new DarkRenderer();

        SetTsBtn(btnSearch,  "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,   "인쇄",     Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,   "엑셀",     Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings,"설정",     Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,   "종료(ESC)",Ic("X"), Color.FromArgb(140, 30, 30));

        // The separators split the toolbar into search, output (print and Excel) and
        // settings/close groups.
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

        // ========== pnlSearch ==========
        // 행1: 매입일(y=23) + 영업부서(y=23) + 주문구분(y=23) + 매입처(y=23)
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;   // header(22) + control rows
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        // 매입일
        AddHdr(pnlSearch, "매입일",   2, 1, 150);
        // Each filter group has a 22px header label at y=1, and its input sits underneath at y=23.
        // The x offsets of the labels and the inputs must stay aligned when a group is moved.
        StyleNum(txtYY,  2,  23, 48);
        StyleNum(txtMM,  50, 23, 34);
        StyleNum(txtDD,  84, 23, 34);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        StyleCalBtn(btnCal, 120, 23);

        // 영업부서
        AddHdr(pnlSearch, "영업부서", 152, 1, 150);
        StyleCbo(cboBuse, 152, 23, 150);

        // 주문구분
        AddHdr(pnlSearch, "주문구분", 302, 1, 120);
        StyleCbo(cboOrGb, 302, 23, 120);

        // 매입처
        AddHdr(pnlSearch, "매입처",  422, 1, 314);
        StyleName(txtCustNm,  422, 23, 200);   // 명칭
        StyleCode(txtCustCd,  622, 23, 80);    // 코드
        // The supplier name box opens in Hangul input mode, because names are typed for the
        // lookup.
        txtCustNm.ImeMode = ImeMode.Hangul;
        StylePickBtn(btnPickCust, 702, 23);

        pnlSearch.Controls.AddRange(new Control[] {
            txtYY, txtMM, txtDD, btnCal,
            cboBuse, cboOrGb,
            txtCustCd, txtCustNm, btnPickCust });

        // ========== DataGridView ==========
        ConfigGrid(dgv, 24);
        dgv.Dock = DockStyle.Fill;

        // Five columns. ProSearch, AddHeaderRow and AddSumRow each add exactly five cell values in
        // this order, so any column change must be matched there.
        dgv.Columns.Add(NewCol("품번",     130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",     280, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량",     120, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("단위",      90, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("수량내역", 220, ContentAlignment.MiddleLeft));

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            // Sorting is turned off because sorting would break the header, item and subtotal
            // order that ProSearch builds.
            c.SortMode  = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly  = true;
        }

        // ========== StatusStrip ==========
        stBar.BackColor  = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ========== Add to Controls ==========
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.AttachYY(txtYY);
        DateInputFormatter.AttachMM(txtMM);
        DateInputFormatter.AttachDD(txtDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ---- Style helpers ----

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        // Label width is the measured text width plus 14px of padding, at a fixed height of 20.
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        // Unlike AddLbl, the width is given by the caller so the header lines up over the controls
        // beneath it.
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    private static void StyleCode(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.FromArgb(235, 235, 235);
        tb.TextAlign = HorizontalAlignment.Left;
        // The code box is read-only and grey. It is filled only by the supplier lookup and cleared
        // by any edit of the name.
        tb.ReadOnly = true;
    }

    private static void StyleName(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // DropDownList keeps Text equal to one of the loaded items, which CodeOf and SS rely on.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StyleCalBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "\U0001F4C5";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.Cursor = Cursors.Hand;
        // Left out of the tab order, so Tab moves between the inputs only.
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

    private static void StylePickBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "\U0001F50D";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

    /// <summary>
    /// Makes the grid read-only and row-selecting, with no user-added rows. Its header style uses
    /// the same dark blue as the toolstrip.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor          = Color.White;
        g.BorderStyle              = BorderStyle.None;
        g.RowHeadersVisible        = false;
        g.AllowUserToAddRows       = false;
        g.AllowUserToDeleteRows    = false;
        g.SelectionMode            = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect              = false;
        g.ReadOnly                 = true;
        g.Font                     = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor                = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode      = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight      = 28;
        g.RowTemplate.Height       = rowH;

        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width,
                                              ContentAlignment align = ContentAlignment.MiddleLeft)
    {
        // Only center and right alignment are mapped. Every other ContentAlignment falls back to
        // middle-left.
        var a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _                             => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    // ---- ToolStrip helpers ----

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text             = txt;
        b.AutoSize         = false;
        b.Size             = new Size(96, 32);
        b.Image            = icon;
        b.ImageAlign       = ContentAlignment.MiddleLeft;
        b.TextAlign        = ContentAlignment.MiddleRight;
        b.BackColor        = bg;
        b.ForeColor        = Color.White;
        b.Font             = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding          = new Padding(4, 0, 6, 0);
    }

    /// <summary>
    /// Draws one white letter centered on a 20x20 bitmap to use as a toolbar icon. The Graphics,
    /// font and format are disposed here, while the bitmap is returned to the caller.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g   = Graphics.FromImage(bmp);
        g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    // ---- 내부 클래스 ----

    private class ItemRow
    {
        public string? custcd_020 { get; set; }
        public string? sangho     { get; set; }
        public string? jpcd_120  { get; set; }
        public string? jpnm_020  { get; set; }
        public string? danwi_020 { get; set; }
    }

    /// <summary>
    /// Uses the color table below so the toolstrip's gradient and border are one flat color
    /// matching its BackColor.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }

    #endregion

    // -----------------------------------------------------------------------
    //  디자이너
    // -----------------------------------------------------------------------

    #region Designer

    // Form이 Dispose될 때 이 멤버를 정리하도록 지정된 Dispose를 재정의합니다.
    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // The finally block makes sure base.Dispose runs even if disposing the components
        // container throws.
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

    /// <summary>
    /// Designer part: creates the components container and subscribes Load, Shown, FormClosed and
    /// Resize. These are the only form-level events handled.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        SuspendLayout();
        AutoScaleMode = AutoScaleMode.None;
        ClientSize    = new Size(1100, 700);
        Name          = "frmCHUL03";
        Text          = "매입장";
        Load         += Form_Load;
        Shown        += Form_Shown;
        FormClosed   += Form_FormClosed;
        Resize       += Form_Resize;
        ResumeLayout(false);
    }

    /// <summary>
    /// Properties without event handlers just pass through to the backing field.
    /// </summary>
    internal virtual ToolStrip tsMain
    {
        get => _tsMain;
        set => _tsMain = value;
    }

    /// <summary>
    /// The setter unhooks the handler from the old control before hooking it to the new one, so
    /// replacing the control moves its Click handler and never attaches it twice.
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

    internal virtual ToolStripButton btnSettings
    {
        get => _btnSettings;
        set
        {
            if (_btnSettings != null) _btnSettings.Click -= btnSettings_Click;
            _btnSettings = value;
            if (_btnSettings != null) _btnSettings.Click += btnSettings_Click;
        }
    }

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

    internal virtual Panel pnlSearch
    {
        get => _pnlSearch;
        set => _pnlSearch = value;
    }

    /// <summary>
    /// The three date boxes share date_KeyDown for moving the focus on Enter and txt_Enter for
    /// selecting the text on focus.
    /// </summary>
    internal virtual TextBox txtYY
    {
        get => _txtYY;
        set
        {
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= date_KeyDown;
                _txtYY.Enter   -= txt_Enter;
            }
            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += date_KeyDown;
                _txtYY.Enter   += txt_Enter;
            }
        }
    }

    internal virtual TextBox txtMM
    {
        get => _txtMM;
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= date_KeyDown;
                _txtMM.Enter   -= txt_Enter;
            }
            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += date_KeyDown;
                _txtMM.Enter   += txt_Enter;
            }
        }
    }

    internal virtual TextBox txtDD
    {
        get => _txtDD;
        set
        {
            if (_txtDD != null)
            {
                _txtDD.KeyDown -= date_KeyDown;
                _txtDD.Enter   -= txt_Enter;
            }
            _txtDD = value;
            if (_txtDD != null)
            {
                _txtDD.KeyDown += date_KeyDown;
                _txtDD.Enter   += txt_Enter;
            }
        }
    }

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

    internal virtual ComboBox cboBuse
    {
        get => _cboBuse;
        set => _cboBuse = value;
    }

    internal virtual ComboBox cboOrGb
    {
        get => _cboOrGb;
        set => _cboOrGb = value;
    }

    /// <summary>
    /// Only KeyDown is hooked here. The code box is cleared through the name box's TextChanged, not
    /// by its own events.
    /// </summary>
    internal virtual TextBox txtCustCd
    {
        get => _txtCustCd;
        set
        {
            if (_txtCustCd != null) _txtCustCd.KeyDown -= txtCustCd_KeyDown;
            _txtCustCd = value;
            if (_txtCustCd != null) _txtCustCd.KeyDown += txtCustCd_KeyDown;
        }
    }

    /// <summary>
    /// TextChanged, which clears the code, and KeyDown, which runs the lookup, are both hooked
    /// here, so a replacement name box keeps both behaviours.
    /// </summary>
    internal virtual TextBox txtCustNm
    {
        get => _txtCustNm;
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                _txtCustNm.KeyDown     -= txtCustNm_KeyDown;
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.TextChanged += txtCustNm_TextChanged;
                _txtCustNm.KeyDown     += txtCustNm_KeyDown;
            }
        }
    }

    internal virtual Button btnPickCust
    {
        get => _btnPickCust;
        set
        {
            if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
            _btnPickCust = value;
            if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
        }
    }

    internal virtual DataGridView dgv
    {
        get => _dgv;
        set => _dgv = value;
    }

    internal virtual StatusStrip stBar
    {
        get => _stBar;
        set => _stBar = value;
    }

    internal virtual ToolStripStatusLabel lblStatus
    {
        get => _lblStatus;
        set => _lblStatus = value;
    }

    #endregion
}
