/*
 * Shows one day's WJ120 delivery lines as a four-column grid with box and piece totals, filtered
 * by an optional cboBuse code and chasu value, and records a print mark in WJ126 when the grid is
 * printed. Changing the date or cboBuse rebuilds the chasu list through ReloadChasu, and picking a
 * chasu runs ProSearch. The _loadingCbo flag stops the combo handlers from firing while their
 * lists are being refilled. Printing checks a permission column in SEP020 or an existing WJ126
 * mark, prints the grid, then updates or inserts the WJ126 row. The window's bounds are saved to
 * and restored from the current user's registry.
 */
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using static SylaFen.SaleReportHelper;

namespace SylaFen;

[DesignerGenerated]
public class frmTOTCHUL17 : Form
{
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER where SaveSettings writes the form's left, top,
    /// width and height and RestoreSettings reads them back.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTOTCHUL17";
    /// <summary>
    /// Set only in Form_Shown; until then Form_Resize saves nothing, so the SetBounds call in
    /// RestoreSettings during Load cannot overwrite the stored values.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// True while LoadCombos or ReloadChasu refill or reselect combo items, so the
    /// SelectedIndexChanged handlers return instead of recursing into ReloadChasu or firing
    /// ProSearch.
    /// </summary>
    private bool _loadingCbo;
    private IContainer components;

    /// <summary>
    /// Static, so every instance shares them; AddLbl and AddHdr use the label font, and StyleNum
    /// and StyleCbo use the text font.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

    // =========================================================================
    // 윈도우 띄우기 / 닫기 (설정 저장)
    // =========================================================================
    public frmTOTCHUL17()
    {
        // The designer method is empty, so InitializeComponent_Impl builds every control; it runs
        // before the handlers are attached because its property setters are what hook the control
        // events.
        InitializeComponent();
        InitializeComponent_Impl();
        Load        += Form_Load;
        Shown       += Form_Shown;
        FormClosed  += Form_FormClosed;
        Resize      += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Order matters: InitDefaults fills the date boxes before LoadCombos, because LoadCombos
        // ends in ReloadChasu, which reads the date through Ymd8.
        RestoreSettings();
        InitDefaults();
        LoadCombos();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window does not report its restored bounds, so saving is skipped; in either
        // case the menu tab keyed by the same string as this form's Tag is removed from the MDI
        // parent when it is a frmMain.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMTOTCHUL17");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Saves on every resize after the first show; Move is not hooked, so a change of position
        // alone is saved only when the form closes.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // =========================================================================
    // F6 조회 / ESC 닫기
    // =========================================================================
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Handled at form level, so Escape closes and F6 searches whichever control has focus;
        // returning true keeps the key from reaching that control.
        switch (keyData)
        {
            case Keys.Escape: Close();     return true;
            case Keys.F6:     ProSearch(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // =========================================================================
    // 초기화 / 콤보
    // =========================================================================
    private void InitDefaults()
    {
        // The "MM" and "dd" formats give two digits, so Ymd8 needs no padding for these defaults.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        // The blank first item means no cboBuse filter; each other item is "code name", and CodeOf
        // later takes the text before the first space, so "A1 X" filters on "A1".
        _loadingCbo = true;
        cboBuse.Items.Clear();
        cboBuse.Items.Add("");
        try
        {
            using var cn = DbHelper.GetMainConnection();
            foreach (var row in cn.Query<(string Code, string Name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' " +
                "ORDER BY code_010 ASC", new { S = AppGlobals.SaupCd }).AsList())
                cboBuse.Items.Add($"{row.Code} {row.Name}".Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmTOTCHUL17.LoadCombos.buse", ex); }
        // The blank item exists even if the query failed, so index 0 is always valid; because
        // _loadingCbo is still true, this selection does not trigger the handler, and ReloadChasu
        // is called once explicitly instead.
        cboBuse.SelectedIndex = 0;
        _loadingCbo = false;
        ReloadChasu();
    }

    private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignores the selection changes that LoadCombos and ReloadChasu cause while filling lists.
        if (_loadingCbo) return;
        ReloadChasu();
    }

    private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A user-chosen chasu runs the search at once; selections made while reloading are
        // skipped.
        if (_loadingCbo) return;
        ProSearch();
    }

    /// <summary>영업부서 + 배송일자 기준 차수 용 콤보 (DISTINCT chasu_120)</summary>
    private void ReloadChasu()
    {
        // Keeps the current text so it can be reselected after the refill, and raises _loadingCbo
        // so that reselecting does not run ProSearch.
        _loadingCbo = true;
        var cur = cboChasu.Text ?? "";
        cboChasu.Items.Clear();
        string ymd  = Ymd8();
        string buse = CodeOf(cboBuse);
        try
        {
            using var cn = DbHelper.GetMainConnection();
            var sb = new StringBuilder();
            sb.Append("SELECT DISTINCT t.chasu_120 FROM WJ120 t INNER JOIN WJ030 c ");
            sb.Append("ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append("WHERE t.ymd_120 = @Y ");
            // With no cboBuse code, every customer matching saup_030 is included.
            if (buse.Length > 0) sb.Append("AND c.buse_030 = @BUSE ");
            sb.Append("ORDER BY t.chasu_120 DESC");
            // Read as int? so a NULL chasu_120 shows as "0", matching the ISNULL(t.chasu_120, 0)
            // test in ProSearch, so picking "0" finds those rows.
            foreach (int? ch in cn.Query<int?>(sb.ToString(),
                new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse }).AsList())
                cboChasu.Items.Add(ch.GetValueOrDefault(0).ToString());
        }
        catch (Exception ex) { ErrorLogger.Log("frmTOTCHUL17.ReloadChasu", ex); }

        // The blank "no chasu filter" item always goes last; since the list is sorted descending,
        // index 0 is the highest chasu, or the blank item when the date has no rows.
        cboChasu.Items.Add("");
        // A previous value that still exists is kept, otherwise the first item is chosen; for
        // example, with a previous value of "3" and a new list of 2, 1 and blank, the selection
        // becomes "2".
        if (cur.Length > 0 && cboChasu.Items.Contains(cur)) cboChasu.Text = cur;
        else if (cboChasu.Items.Count > 0) cboChasu.SelectedIndex = 0;
        _loadingCbo = false;
    }

    private void btnDtPick_Click(object sender, EventArgs e)
    {
        // ReloadChasu reads Ymd8 after the picker call, so the chasu list follows whatever date
        // the boxes then hold.
        ShowDatePicker(btnDtPick, txtYY, txtMM, txtDD);
        ReloadChasu();
    }

    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves from year to month to day, selecting each box's text; on the day box it
        // rebuilds the chasu list and moves to cboBuse. SuppressKeyPress keeps the key from
        // reaching the text box.
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        // The three tests are separate ifs, but each one compares the same sender, so at most one
        // branch runs per key press.
        if (sender == txtDD) { ReloadChasu(); cboBuse.Focus(); }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // Posted with BeginInvoke so SelectAll runs after the focus change finishes; otherwise the
        // caret placement from a mouse click can clear the selection.
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>
    /// 조회 (WJ120 배송 라인)
    ///   SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020,
    ///          j.unit_020, j.danwi_020, t.boxqty_120, t.eaqty_120
    ///     FROM WJ120 t
    ///     INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120
    ///     INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S
    ///     WHERE t.ymd_120 = @Y ORDER BY ...
    /// </summary>
    private void ProSearch()
    {
        // An impossible date such as month 13 fails IsYmd8 and stops the search before the grid is
        // touched.
        string ymd = Ymd8();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        string buse = CodeOf(cboBuse);

        try
        {
            Cursor = Cursors.WaitCursor;
            // Rows are cleared before the query, so a failed query leaves the grid empty rather
            // than showing the previous result.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            var sb = new StringBuilder();
            sb.Append("SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, ");
            sb.Append("       j.unit_020, j.danwi_020, t.boxqty_120, t.eaqty_120 ");
            sb.Append("  FROM WJ120 t ");
            sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append(" WHERE t.ymd_120 = @Y ");
            if (buse.Length > 0) sb.Append(" AND c.buse_030 = @BUSE ");
            // A blank chasu adds no filter; otherwise the text is parsed by ValI, so a non-numeric
            // value is compared as 0.
            string chasuTxt = SS(cboChasu.Text);
            if (chasuTxt.Length > 0) sb.Append(" AND ISNULL(t.chasu_120, 0) = @CH ");
            // Sorting by customer first keeps each customer's lines together, which the name
            // blanking below depends on.
            sb.Append(" ORDER BY t.custcd_120 ASC, t.jpcd_120 ASC");

            int    cnt = 0;
            decimal sumBox = 0m, sumEa = 0m;
            // Holds the last customer code shown, so the customer name appears only on the first
            // line of each run; customers A, A, B give name, blank, name.
            string? lastCust = null;

            using (var cn = DbHelper.GetMainConnection())
            {
                // AsList reads every row before the grid is filled; the connection stays open
                // until the loop ends.
                foreach (var d in cn.Query<DeliverLine>(sb.ToString(),
                    new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse, CH = ValI(chasuTxt) }).AsList())
                {
                    string cust = SS(d.custcd_120);
                    // NULL quantities count as 0 in the totals and show as blank cells through
                    // FmtN.
                    decimal box = d.boxqty_120 ?? 0m;
                    decimal ea  = d.eaqty_120  ?? 0m;
                    string sh = "";
                    if (lastCust == null || (lastCust ?? "") != (cust ?? ""))
                    { sh = SS(d.sangho_030); lastCust = cust; }
                    // Values are in the order of the four grid columns made in
                    // InitializeComponent_Impl; the unit and code columns are read but not shown.
                    dgv.Rows.Add(sh, SS(d.jpnm_020), FmtN(box), FmtN(ea));
                    sumBox += box; sumEa += ea;
                    cnt++;
                }
            }

            // The "#,##0" format drops the fraction, so a box total of 1234.6 shows as 1,235 in
            // the status text.
            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건  /  배송일 {ymd}  /  BOX합 {sumBox:#,##0}  /  EA합 {sumEa:#,##0}";
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmTOTCHUL17.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Runs on success and failure alike, restoring grid layout and the cursor.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Dapper fills these properties by matching column names, so each name must equal a column in
    /// the ProSearch SELECT; nullable types accept NULL values.
    /// </summary>
    private class DeliverLine
    {
        public string? custcd_120 { get; set; }
        public string? sangho_030 { get; set; }
        public string? jpcd_120   { get; set; }
        public string? jpnm_020   { get; set; }
        public string? unit_020   { get; set; }
        public string? danwi_020  { get; set; }
        public decimal? boxqty_120 { get; set; }
        public decimal? eaqty_120  { get; set; }
    }

    // =========================================================================
    // 출력 — 출력 권한(ChkSep020 5) 확인
    // =========================================================================
    private static bool ChkSep020(int gubun)
    {
        // Two fixed employee codes, compared after trimming and upper-casing, pass without a
        // query; the parameter below uses the untrimmed EmpCd.
        string e = AppGlobals.EmpCd.Trim().ToUpper();
        if (e == "QUATAFEN" || e == "1000") return true;
        // Maps gubun 1 to 6 to a SEP020 column; only names from this switch are placed into the
        // SQL, and any other gubun returns false.
        string col = gubun switch
        {
            1 => "magam_020",
            2 => "junsave_020",
            3 => "junprt_020",
            4 => "outsave_020",
            5 => "outprt_020",
            6 => "segum_020",
            _ => ""
        };
        if (col.Length == 0) return false;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            int? v = cn.ExecuteScalar<int?>(
                $"SELECT {col} FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd });
            // Only a stored 1 grants the right; a missing row, NULL, any other value or a query
            // error all give false.
            return (v ?? 0) == 1;
        }
        catch { return false; }
    }

    private void ProPrint()
    {
        // Three preconditions: a valid date, a chosen cboBuse code (the WJ126 mark is keyed on
        // it), and a grid that already holds rows; the grid is printed as last loaded, not queried
        // again.
        string ymd = Ymd8();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        string buse = CodeOf(cboBuse);
        if (buse.Length == 0)
        {
            MessageBox.Show("영업부서를 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
            return;
        }

        // A blank chasu parses to 0, so an unfiltered print is recorded under chasu 0.
        int chasu = ValI(cboChasu.Text);

        // If PrintGrid succeeds but a later database step throws, the grid has been printed while
        // the mark was not written, and the catch shows the error.
        try
        {
            // 출력 권한(ChkSep020 5) 없으면 WJ126 print 확인
            // 1 이상이면 차단( "이미 출력한 자료입니다." )
            if (!ChkSep020(5))
            {
                // Users without the right are blocked when the first matching WJ126 row, for this
                // SaupCd or '0000', has print_126 of 1 or more; no row or NULL counts as 0. Users
                // with the right skip this check and may print again.
                int pv;
                using (var cn = DbHelper.GetMainConnection())
                {
                    pv = cn.ExecuteScalar<int?>(
                        "SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, C = chasu }) ?? 0;
                }
                if (pv >= 1)
                {
                    MessageBox.Show("이미 출력한 자료입니다. 다시 출력 할 수 없습니다.",
                                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // 그리드 출력
            GridReportHelper.PrintGrid(this, dgv, "배송장", BuildCond());

            // 출력 후 WJ126 print_126=1 저장 (없으면 INSERT)
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // This client-side timestamp fills only the INSERT columns; the UPDATE uses the
            // server's getdate instead.
            string user = AppGlobals.EmpCd;
            using (var cn = DbHelper.GetMainConnection())
            {
                // Update first; zero affected rows means no mark exists yet, so a new row with an
                // empty custcd_126 is inserted, with the same timestamp in all three sys_ time
                // columns.
                int af = cn.Execute(
                    "UPDATE WJ126 SET print_126=1, sys_user=@U, " +
                    " sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                    " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@CH",
                    new { U = user, SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CH = chasu });
                if (af <= 0)
                {
                    cn.Execute(
                        "INSERT INTO WJ126 " +
                        " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126,  " +
                        "  sys_user, sys_insert, sys_update, sys_delete) " +
                        "VALUES (@SAUP,@Y, @B, '', @CH, 1, @U, @T, @T, @T)",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CH = chasu, U = user, T = now });
                }
                lblStatus.Text = $"  출고지시 완료 — 차수 {chasu} / 출력 확정  /  배송일 {ymd}";
            }
            // Rebuilds the chasu list and keeps the current chasu when it still exists;
            // _loadingCbo stops this from re-running the search.
            ReloadChasu();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmTOTCHUL17.ProPrint", ex);
            MessageBox.Show("출고지시 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // Asks for confirmation first, because printing also writes the WJ126 mark.
        if (MessageBox.Show("출력 하겠습니까?", Text,
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        ProPrint();
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        // Exports the grid exactly as displayed; the title carries the eight-digit date from Ymd8.
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExport(this, dgv, "배송장 " + Ymd8(), BuildCond());
    }

    private void btnPrintSetup_Click(object sender, EventArgs e) =>
        AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object sender, EventArgs e) => Close();

    // =========================================================================
    // 헬퍼
    // =========================================================================
    private string BuildCond()
    {
        // Builds the condition line passed to the print and Excel helpers; the date uses the raw
        // box text, and cboBuse and chasu parts are added only when set, joined by three spaces
        // inside brackets.
        var p = new List<string>();
        p.Add($"배송일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
        if (CodeOf(cboBuse).Length > 0) p.Add("영업부서 : " + cboBuse.Text.Trim());
        if (SS(cboChasu.Text).Length > 0) p.Add("차수 : " + cboChasu.Text.Trim());
        return "[ " + string.Join("   ", p) + " ]";
    }

    /// <summary>
    /// Each part is trimmed and left-padded, so a month of "3" becomes "03"; over-long parts are
    /// not cut, so a month of "123" makes a nine-character string that IsYmd8 rejects.
    /// </summary>
    private string Ymd8() => txtYY.Text.Trim().PadLeft(4, '0')
                           + txtMM.Text.Trim().PadLeft(2, '0')
                           + txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Returns the text before the first space, or the whole text when there is no space; "A1 X Y"
    /// gives "A1", and blank gives "".
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t.Substring(0, sp) : t).Trim();
    }

    private static string SS(string? s) => (s ?? "").Trim();
    /// <summary>
    /// " 7 " gives 7, while blank or non-numeric text gives 0.
    /// </summary>
    private static int ValI(string? s) => int.TryParse(SS(s), out int v) ? v : 0;

    /// <summary>
    /// Accepts exactly eight digits forming a real calendar date, using the invariant culture.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

    /// <summary>
    /// Zero shows as blank; other values get thousands separators and up to two decimals, so 1234.5
    /// shows as "1,234.5" and 1234 as "1,234".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key for writing and creates it if missing; errors are
            // swallowed so saving never interrupts resizing or closing.
            using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // With no key, the method returns and the form keeps the 980 by 720 size from
            // InitializeComponent_Impl.
            using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            // Missing values fall back to these defaults; width and height are raised to
            // MinimumSize, so a stored 800 by 600 becomes 900 by 640, while position is applied as
            // stored.
            int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH",  980));
            int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 720));
            int x = Conversions.ToInteger(k.GetValue("FORM_LEFT",   50));
            int y = Conversions.ToInteger(k.GetValue("FORM_TOP",    50));
            SetBounds(x, y,
                Math.Max(w, MinimumSize.Width),
                Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // =========================================================================
    // WinForms Designer 패턴 (UI 초기화)
    // =========================================================================
    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // The finally block makes sure the base form is disposed even if disposing the container
        // throws.
        try { if (disposing && components != null) components.Dispose(); }
        finally { base.Dispose(disposing); }
    }

    /// <summary>
    /// Left empty; the layout lives in InitializeComponent_Impl.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent() { }

    private ToolStrip       _tsMain;
    private ToolStripButton _btnSearch,  _btnPrint, _btnExcel,
                            _btnPrintSetup, _btnClose;
    private ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
    }
    /// <summary>
    /// Like the other event-bearing properties, the setter detaches the handler from the old
    /// control and attaches it to the new one, so assigning the property is what wires the event;
    /// the accessors lock on the instance.
    /// </summary>
    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }
    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }
    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }
    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }
    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private Panel    pnlSearch;
    private TextBox  _txtYY, _txtMM, _txtDD;
    private Button   _btnDtPick;
    private ComboBox _cboBuse, _cboChasu;

    /// <summary>
    /// The three date boxes share ymd_KeyDown for Enter navigation and txt_Enter for
    /// select-on-focus.
    /// </summary>
    private TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtYY;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }
    private TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtMM;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }
    private TextBox txtDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtDD;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
            _txtDD = value;
            if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
        }
    }
    private Button btnDtPick
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnDtPick;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDtPick != null) _btnDtPick.Click -= btnDtPick_Click;
            _btnDtPick = value;
            if (_btnDtPick != null) _btnDtPick.Click += btnDtPick_Click;
        }
    }
    /// <summary>
    /// Hooks SelectedIndexChanged, which rebuilds the chasu list unless _loadingCbo is set.
    /// </summary>
    private ComboBox cboBuse
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _cboBuse;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBuse != null) _cboBuse.SelectedIndexChanged -= cboBuse_SelectedIndexChanged;
            _cboBuse = value;
            if (_cboBuse != null) _cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
        }
    }
    /// <summary>
    /// Hooks SelectedIndexChanged, which runs ProSearch unless _loadingCbo is set.
    /// </summary>
    private ComboBox cboChasu
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _cboChasu;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboChasu != null) _cboChasu.SelectedIndexChanged -= cboChasu_SelectedIndexChanged;
            _cboChasu = value;
            if (_cboChasu != null) _cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;
        }
    }

    private DataGridView _dgv;
    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value;
    }

    private StatusStrip          stBar;
    private ToolStripStatusLabel lblStatus;

    private void InitializeComponent_Impl()
    {
        // Controls are created through the properties, so their events are wired here and not in
        // the constructor.
        tsMain = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        btnDtPick  = new Button();
        cboBuse  = new ComboBox();
        cboChasu = new ComboBox();
        dgv       = new DataGridView();
        stBar     = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        Text = "배송장";
        // This Tag string is the same key passed to RemoveMenuTab when the form closes.
        Tag = "FRMTOTCHUL17";
        BackColor     = Color.FromArgb(240, 242, 248);
        // With no auto-scaling, the pixel positions below are used as written.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize   = new Size(900, 640);
        KeyPreview    = true;
        Size          = new Size(980, 720);

        // TOOLSTRIP
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        // DarkRenderer paints the strip's gradient and border in the same color as its BackColor.
        tsMain.Renderer  = new DarkRenderer();
        SetTsBtn(btnSearch,     "조회(F6)",   Color.FromArgb(0,  100, 180));
        SetTsBtn(btnPrint,      "출고지시", Color.FromArgb(180,  90,  30));
        SetTsBtn(btnExcel,      "엑셀",       Color.FromArgb(0,  130,  80));
        SetTsBtn(btnPrintSetup, "설정",       Color.FromArgb(80,  90, 120));
        SetTsBtn(btnClose,      "종료(ESC)",  Color.FromArgb(180,  60,  60));
        // The toolbar order is search, print, setup, Excel and close, which differs from the order
        // of the SetTsBtn calls.
        tsMain.Items.AddRange([btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose]);

        // 검색바
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = PanelBg;
        AddHdr(pnlSearch, "배송일", 2, 1, 152);
        // The date row fits together edge to edge: year 2 to 54, month 54 to 90, day 90 to 126 and
        // the picker 126 to 154, under a header spanning 2 to 154.
        StyleNum(txtYY,  2, 23, 52); StyleNum(txtMM, 54, 23, 36); StyleNum(txtDD, 90, 23, 36);
        // These override the left alignment that StyleNum sets.
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        btnDtPick.SetBounds(126, 23, 28, 26);
        btnDtPick.Text = "▼";
        btnDtPick.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnDtPick.FlatStyle = FlatStyle.Flat;

        // The cboBuse header and combo span 154 to 354, and the chasu pair starts at 354 with
        // width 70.
        AddHdr(pnlSearch, "영업부서", 154, 1, 200);
        StyleCbo(cboBuse, 154, 23, 200);

        AddHdr(pnlSearch, "차수", 354, 1, 70);
        StyleCbo(cboChasu, 354, 23, 70);

        pnlSearch.Controls.AddRange([txtYY, txtMM, txtDD,
            btnDtPick, cboBuse, cboChasu]);

        // 그리드
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // The four columns (customer name, item name, boxes, pieces) match the value order in
        // ProSearch's Rows.Add; their widths total 800 pixels.
        dgv.Columns.Add(NewCol("상호", 250, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 330, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("박스수", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 110, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off so rows keep the customer order that the name blanking in
        // ProSearch relies on.
        foreach (DataGridViewColumn col in dgv.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.ReadOnly = true;
        }

        // 상태바
        stBar.BackColor   = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls added later are laid out first, so the status bar takes the bottom, the
        // toolbar the top, the search panel sits below it, and the grid fills the rest.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Sizes the label to the measured text width plus 14 pixels, with a fixed height of 20.
    /// </summary>
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text      = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(40, 60, 100),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Header labels have a fixed width and a height of 22, ending just above the inputs placed at
    /// y 23.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text  = text, Font = _lblFont,      AutoSize = false,
            ForeColor = Color.FromArgb( 50,  60,  80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 26);
        tb.Font       = _tbFont;
        tb.BorderStyle= BorderStyle.FixedSingle;
        tb.BackColor  = Color.White;
        tb.TextAlign  = HorizontalAlignment.Left;
    }

    /// <summary>
    /// DropDownList lets the text come only from the items, so CodeOf and ValI see item text only.
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 26);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// Gives a read-only, single-row-selection grid with fixed column widths and custom header
    /// colors; EnableHeadersVisualStyles must be false for those header colors to show.
    /// </summary>
    private void ConfigGrid(DataGridView g)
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
        g.EnableHeadersVisualStyles= false;
        g.ColumnHeadersHeight      = 28;
        g.RowTemplate.Height       = 24;
        var ch = g.ColumnHeadersDefaultCellStyle;
        ch.BackColor          = Color.FromArgb(51, 68, 100);
        ch.ForeColor          = Color.White;
        ch.Font               = AppFontManager.GridRowFont(FontStyle.Bold);
        ch.Alignment          = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width,
                                             ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped; every other alignment becomes MiddleLeft.
        DataGridViewContentAlignment da = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _                             => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText    = text,
            Width         = width,
            DefaultCellStyle = new DataGridViewCellStyle
            { Alignment = da, ForeColor = Color.Black }
        };
    }

    /// <summary>
    /// Fixed 108 by 36 text-only buttons; AutoSize is turned off so that size holds.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text        = txt;
        btn.AutoSize    = false;
        btn.Size        = new Size(108, 36);
        btn.Font        = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor   = Color.White;
        btn.BackColor   = bg;
        btn.DisplayStyle= ToolStripItemDisplayStyle.Text;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// All four overrides return the toolbar color, so the strip draws as one flat band with no
    /// visible border.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }
}
