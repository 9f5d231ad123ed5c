/*
 * Delivery-sheet screen: the user picks a delivery date, a sales department and a round (chasu),
 * and a search reads WJ120 joined to WJ020 and WJ030 into a read-only grid grouped by customer.
 * Printing sends that grid to a report, then marks the date/department/round as printed in WJ126,
 * so users without the print flag cannot print it again. _srchKey ties a print to the conditions
 * of the last search, and _loadingCbo keeps combo refills from firing searches. The round list is
 * rebuilt whenever the date or department changes. Window bounds are saved to and restored from
 * the registry.
 */
#nullable disable
using System;
using System.Drawing;
using System.Windows.Forms;

using Dapper;

namespace SylaFen;

public partial class frmCHUL18 : Form
{
    private System.ComponentModel.IContainer components;
    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton _btnClose;
    private Panel pnlSearch;
    private TextBox _txtYY;
    private TextBox _txtMM;
    private TextBox _txtDD;
    private Button _btnDtPick;
    private ComboBox _cboBuse;
    private ComboBox _cboChasu;
    private DataGridView _dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
    /// <summary>
    /// Holds "ymd|department code|round text" from the last ProSearch; ProPrint rebuilds the same
    /// string from the controls and refuses to print on mismatch. For example, all departments and
    /// a blank round give "yyyyMMdd||".
    /// </summary>
    private string _srchKey;

    /// <summary>
    /// InitializeComponent is empty, so InitializeComponent_Impl creates every control; the
    /// property setters it assigns through attach the control event handlers.
    /// </summary>
    public frmCHUL18()
    {
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ═══════════════════════════════════════════════════════════
    //  폼 이벤트
    // ═══════════════════════════════════════════════════════════
    private void Form_Load(object sender, EventArgs e)
    {
        // The order matters: InitDefaults must set the date before LoadCombos, because LoadCombos
        // ends in ReloadChasu, which queries rounds for Ymd8().
        RestoreSettings();
        InitDefaults();
        LoadCombos();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // Set only here, so Resize events raised while RestoreSettings applies bounds during Load
        // do not write back to the registry.
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds of a minimized window are skipped, so a later restore does not reopen it at
        // minimized coordinates; the menu tab is removed only when the MDI parent is a frmMain.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL18");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Saves the bounds on every resize after the form has been shown, except while minimized.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Handles Escape and F6 whichever control has focus; every other key goes to the base
    /// handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.Escape: Close(); return true;
            case Keys.F6: ProSearch(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ═══════════════════════════════════════════════════════════
    //  초기화
    // ═══════════════════════════════════════════════════════════

    /// <summary>배송일 = 오늘(시스템 날짜).</summary>
    private void InitDefaults()
    {
        // Fills the three date boxes with today's date, zero-padded to four, two and two digits.
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    /// <summary>영업부서(주문) 콤보 — 첫 항목 공백. 이어서 차수 로드.</summary>
    private void LoadCombos()
    {
        // Guards the SelectedIndex assignment below; ReloadChasu is called once, explicitly, at
        // the end.
        _loadingCbo = true;

        cboBuse.Items.Clear();
        // The blank first entry means all departments: CodeOf returns "" for it, and the queries
        // then leave out the buse_120 filter.
        cboBuse.Items.Add("");          // [0] 전체
        try
        {
            using var cn = DbHelper.GetMainConnection();
            foreach (var r in cn.Query<(string code, string name)>(
                         "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' " +
                         "ORDER BY code_010 ASC",
                         new { S = AppGlobals.SaupCd }))
            {
                // Shows each item as "code name"; CodeOf later takes the text before the first
                // space as the code.
                cboBuse.Items.Add((r.code + " " + r.name).Trim());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL18.LoadCombos.buse", ex); }

        // Index 0 is the blank item added before the query, so this works even when the query
        // failed and only that item exists.
        cboBuse.SelectedIndex = 0;
        _loadingCbo = false;

        ReloadChasu();
    }

    private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skips programmatic changes; a change made by the user rebuilds the round list for the
        // new department.
        if (_loadingCbo) return;
        ReloadChasu();
    }

    private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Choosing a round by hand runs a search at once; refills done under _loadingCbo do not.
        if (_loadingCbo) return;
        ProSearch();
    }

    /// <summary>현재 조건의 차수 콤보 = WJ120 DISTINCT chasu_120 (내림차순) + 공백.</summary>
    private void ReloadChasu()
    {
        // The previous round text is kept so the refill can select it again when the new date and
        // department still have that round.
        _loadingCbo = true;
        string prev = cboChasu.Text ?? "";
        cboChasu.Items.Clear();

        string ymd = Ymd8();
        string buse = CodeOf(cboBuse);
        try
        {
            using var cn = DbHelper.GetMainConnection();
            var sql = new System.Text.StringBuilder();
            sql.Append("SELECT DISTINCT t.chasu_120 FROM WJ120 t INNER JOIN WJ030 c ");
            sql.Append("ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sql.Append("WHERE t.ymd_120 = @Y ");
            // Filters by department only when a specific one is chosen; the blank entry lists
            // rounds for all departments.
            if (buse.Length > 0) sql.Append("AND t.buse_120 = @BUSE ");
            sql.Append("ORDER BY t.chasu_120 DESC");

            var chasuList = cn.Query<int?>(sql.ToString(),
                new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse });
            // A NULL round is listed as "0", which matches the ISNULL(t.chasu_120, 0) comparison
            // used by the search.
            foreach (int? c in chasuList)
                cboChasu.Items.Add((c ?? 0).ToString());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL18.ReloadChasu", ex); }

        // The blank entry comes last and means no round filter. Rounds 3 and 1 give items "3",
        // "1", "" and, with no earlier choice, "3" (the highest) is selected.
        cboChasu.Items.Add("");   // 차수 없음
        // Runs while _loadingCbo is still true, so restoring or defaulting the selection does not
        // start a search. After a failed query only "" remains, and it is selected.
        if (prev.Length > 0 && cboChasu.Items.Contains(prev))
            cboChasu.Text = prev;
        else if (cboChasu.Items.Count > 0)
            cboChasu.SelectedIndex = 0;

        _loadingCbo = false;
    }

    /// <summary>
    /// The picker changes the date boxes, so the rounds are queried again for the new date.
    /// </summary>
    private void btnDtPick_Click(object sender, EventArgs e)
    {
        SaleReportHelper.ShowDatePicker(btnDtPick, txtYY, txtMM, txtDD);
        ReloadChasu();
    }

    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Only Enter is handled; SuppressKeyPress keeps the key from also reaching the text box.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        // Enter on the day box is where the date is complete, so rounds are reloaded there before
        // focus moves to the department combo.
        if (sender == txtDD) { ReloadChasu(); cboBuse.Focus(); }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // BeginInvoke defers SelectAll until the focus change being processed has finished, so the
        // whole value is selected after focus settles.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ═══════════════════════════════════════════════════════════
    //  조회 — HD274F04 FormProc("SEARCH")
    // ═══════════════════════════════════════════════════════════
    private void ProSearch()
    {
        string ymd = Ymd8();
        // Ymd8 pads each part (month "3" becomes "03"), and the exact yyyyMMdd parse rejects
        // impossible days and non-numeric text.
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        string buse = CodeOf(cboBuse);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Rows are cleared before the query, so after an error the grid is empty and
            // ProPrint's row check blocks printing.
            dgv.Rows.Clear();

            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT t.custcd_120, c.sangho_030, c.yakname_030, t.jpcd_120, ");
            sb.Append("       j.jpnm_020, j.yakname_020, j.unit_020, j.danwi_020, t.eaqty_120 ");
            sb.Append("  FROM WJ120 t ");
            sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append(" WHERE t.ymd_120 = @Y ");
            if (buse.Length > 0) sb.Append(" AND t.buse_120 = @BUSE ");
            string chasuTxt = SS(cboChasu.Text);
            // A blank round adds no filter; "0" matches rows whose round is NULL or 0.
            if (chasuTxt.Length > 0) sb.Append(" AND ISNULL(t.chasu_120, 0) = @C ");
            sb.Append(" ORDER BY t.custcd_120 ASC, c.yakname_030 ASC");
            // The key is recorded from the same trimmed texts that ProPrint later compares.
            _srchKey = ymd + "|" + buse + "|" + chasuTxt;

            int cnt = 0;
            decimal totQty = 0;
            string cur = null;

            using var cn = DbHelper.GetMainConnection();
            var rows = cn.Query<DeliverLine>(sb.ToString(),
                new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse, C = ValI(chasuTxt) });

            foreach (var r in rows)
            {
                string cust = SS(r.custcd_120);
                // Rows arrive ordered by customer code, so a header row goes in each time the code
                // changes. cur starts as null, so the first row always gets one. Customers A, A, B
                // give header A, two lines, header B, one line.
                if (cur == null || (cur ?? "") != (cust ?? ""))
                {
                    AddCustHeader(SS(r.sangho_030));
                    cur = cust;
                }
                // A NULL quantity counts as 0 in the total, and FmtN shows 0 as a blank cell.
                decimal q = r.eaqty_120 ?? 0;
                dgv.Rows.Add(SS(r.jpcd_120), SS(r.yakname_030), SS(r.yakname_020),
                             SS(r.jpnm_020), SS(r.unit_020), FmtN(q), SS(r.danwi_020));
                totQty += q;
                cnt++;
            }

            // cnt and totQty count item lines only; customer header rows are not included.
            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건  /  배송일 {ymd}  /  수량합 {totQty:#,##0}";
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL18.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Runs on success and on error, so the grid's layout and the cursor are always
            // restored.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>HD274F04 FormProc("INSERT_LINE") — 거래처별 소계줄.</summary>
    private void AddCustHeader(string sangho)
    {
        // The header is an ordinary grid row holding "[customer name]" in the fourth column and
        // blanks elsewhere, so printing, export and dgv.Rows.Count include it.
        int i = dgv.Rows.Add("", "", "", "[" + sangho + "]", "", "", "");
        var st = dgv.Rows[i].DefaultCellStyle;
        st.BackColor = Color.FromArgb(232, 240, 252);
        st.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        st.ForeColor = Color.Black;
    }

    // ═══════════════════════════════════════════════════════════
    //  출력 / 출고지시 — HD274F04 FormProc("PRINT") + Set_WJ126()
    //  1) 프린트 Y/N — WJ126(배송일·부서·차수) 출력여부 1↑ 이면 재출력 차단
    //  2) 조회 그리드로 보고서 출력
    //  3) 출력확인 — UPDATE, 없으면 INSERT
    // ═══════════════════════════════════════════════════════════

    /// <summary>SEP020 보안 체크박스 확인. sacd=QUATAFEN/1000 이면 항상 허가.</summary>
    private static bool ChkSep020(int gubun)
    {
        // Two fixed employee codes are allowed every permission number without reading SEP020.
        string sacd = AppGlobals.EmpCd.Trim().ToUpper();
        if (sacd == "QUATAFEN" || sacd == "1000") return true;

        // Maps permission numbers 1–6 to SEP020 column names; the column is only ever taken from
        // this table, and any other number is denied.
        string col = gubun switch
        {
            1 => "magam_020", 2 => "junsave_020", 3 => "junprt_020",
            4 => "outsave_020", 5 => "outprt_020", 6 => "segum_020",
            _ => ""
        };
        if (col == "") return false;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            int val = cn.ExecuteScalar<int?>(
                "SELECT " + col + " FROM SEP020 WHERE sacd_020=@C",
                new { C = AppGlobals.EmpCd }) ?? 0;
            // Only a stored value of exactly 1 grants permission; no row, NULL, or any exception
            // denies it.
            return val == 1;
        }
        catch { return false; }
    }

    private void ProPrint()
    {
        string ymd = Ymd8();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        string buse = CodeOf(cboBuse);
        // Search allows all departments, but printing requires one specific department because the
        // WJ126 record is kept per department.
        if (buse.Length == 0)
        {
            MessageBox.Show("영업부서를 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        // Rows.Count includes customer header rows, so any search that returned items passes.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
            return;
        }
        // Stops a print whose date, department or round changed after the grid was filled, so the
        // WJ126 record matches what is printed.
        if (_srchKey != ymd + "|" + buse + "|" + SS(cboChasu.Text))
        {
            MessageBox.Show("조회 조건이 변경되었습니다. 먼저 조회하세요.", Text);
            return;
        }
        // A blank round is recorded in WJ126 as round 0.
        int chasu = ValI(cboChasu.Text);

        try
        {
            // ── 1) 프린트 Y/N ──────────────────────────────────
            if (!ChkSep020(5))
            {
                using (var cn0 = DbHelper.GetMainConnection())
                {
                    // Matches rows for the current business code or '0000'; ExecuteScalar reads
                    // the first row's first column, and no row or NULL counts as not printed.
                    int printed = cn0.ExecuteScalar<int?>(
                        "SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, C = chasu }) ?? 0;

                    if (printed >= 1)
                    {
                        MessageBox.Show("이미 출력한 자료입니다. 다시 출력 할 수 없습니다.",
                                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }

            // ── 2) 보고서 출력 ────────────────────────────────
            GridReportHelper.PrintGrid(this, dgv, "배송장", BuildCond());

            // ── 3) 출력 이력 저장 ──────────────────────────────
            string nowStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string user   = AppGlobals.EmpCd;

            using var cn = DbHelper.GetMainConnection();
            // The existing record is updated first; n is the number of rows changed. sys_update
            // uses the server clock in style 20 (yyyy-mm-dd hh:mi:ss), the same layout as nowStr.
            int n = cn.Execute(
                "UPDATE WJ126 SET print_126=1, sys_user=@U," +
                " sys_update=convert(varchar(50),cast(getdate() as datetime),20)" +
                " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                new
                {
                    SAUP = AppGlobals.SaupCd,
                    U = user,
                    Y = ymd,
                    B = buse,
                    C = chasu
                });
            // With no row to update, a new one is inserted with a blank customer code and the
            // client timestamp in all three sys_ columns.
            if (n <= 0)
            {
                cn.Execute(
                    "INSERT INTO WJ126" +
                    " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126," +
                    "  sys_user, sys_insert, sys_update, sys_delete)" +
                    " VALUES (@SAUP,@Y, @B, '', @C, 1, @U, @T, @T, @T)",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        Y = ymd,
                        B = buse,
                        C = chasu,
                        U = user,
                        T = nowStr
                    });
            }

            lblStatus.Text = $"  출고지시 완료 — 차수 {chasu} / 출력 1회  /  배송일 {ymd}";
            // Rebuilds the round list; the current round is selected again because ReloadChasu
            // keeps the previous text when it is still present.
            ReloadChasu();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL18.ProPrint", ex);
            MessageBox.Show("출고지시 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // ═══════════════════════════════════════════════════════════
    //  버튼
    // ═══════════════════════════════════════════════════════════
    private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // ProPrint writes a print record, so it runs only after the user confirms.
        if (MessageBox.Show("출력 하겠습니까?", Text, MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) == DialogResult.Yes)
            ProPrint();
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", Text);
            return;
        }
        // The export title adds the padded yyyyMMdd date from Ymd8.
        GridReportHelper.ExcelExport(this, dgv, "배송장 " + Ymd8(), BuildCond());
    }

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object sender, EventArgs e) { Close(); }

    // ═══════════════════════════════════════════════════════════
    //  보조
    // ═══════════════════════════════════════════════════════════
    private string BuildCond()
    {
        // Builds the condition line for the report and the export. The date comes from the raw box
        // texts, not padded; department and round are added only when chosen. Example: "[ 배송일 :
        // yyyy-MM-dd   영업부서 : code name ]".
        var p = new System.Collections.Generic.List<string>();
        p.Add($"배송일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
        if (CodeOf(cboBuse).Length > 0)
            p.Add("영업부서 : " + cboBuse.Text.Trim());
        if (SS(cboChasu.Text).Length > 0)
            p.Add("차수 : " + cboChasu.Text.Trim());
        return "[ " + string.Join("   ", p) + " ]";
    }

    /// <summary>
    /// Trims and left-pads each box with zeros; it does not validate, so callers check the result
    /// with IsYmd8.
    /// </summary>
    private string Ymd8() =>
        txtYY.Text.Trim().PadLeft(4, '0') +
        txtMM.Text.Trim().PadLeft(2, '0') +
        txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Returns the text before the first space, or the whole trimmed text when there is no space;
    /// "10 Sales" gives "10", and a blank item gives "".
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int i = t.IndexOf(' ');
        return (i > 0 ? t.Substring(0, i) : t).Trim();
    }

    private static string SS(string s) => (s ?? "").Trim();

    /// <summary>
    /// Anything that does not parse as an integer, including blank text, becomes 0.
    /// </summary>
    private static int ValI(string s)
    { if (!int.TryParse(SS(s), out int v)) v = 0; return v; }

    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

    /// <summary>
    /// Zero shows as blank; other values get thousands separators and at most two decimals, so
    /// 1234.5 gives "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ═══════════════════════════════════════════════════════════
    //  레지스트리 저장/복원
    // ═══════════════════════════════════════════════════════════
    private void SaveSettings()
    {
        try
        {
            // Creates the key under HKEY_CURRENT_USER when missing; any registry error is ignored.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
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
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 1040×720 at 50,50; width and height are raised to
            // MinimumSize, which InitializeComponent_Impl has already set in the constructor.
            int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1040));
            int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720));
            int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 50));
            int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 50));
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // ═══════════════════════════════════════════════════════════
    //  InitializeComponent — 실제 컨트롤 초기화
    // ═══════════════════════════════════════════════════════════
    private static readonly Font _lblFont = new Font("굴림", 9.0f, FontStyle.Bold);
    /// <summary>
    /// Shared label and input fonts; static, so every instance of the form uses the same objects.
    /// </summary>
    private static readonly Font _tbFont  = new Font("굴림", 10.0f, FontStyle.Bold);

    /// <summary>
    /// Controls are assigned through the wrapper properties, not the backing fields, so that the
    /// property setters attach the event handlers.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        // ── 툴바 버튼 ──
        tsMain         = new ToolStrip();
        btnSearch      = new ToolStripButton();
        btnPrint       = new ToolStripButton();
        btnExcel       = new ToolStripButton();
        btnPrintSetup  = new ToolStripButton();
        btnClose       = new ToolStripButton();

        // ── 조회 패널 ──
        pnlSearch = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        btnDtPick = new Button();
        cboBuse = new ComboBox(); cboChasu = new ComboBox();

        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ═══ Form ═══
        Text                 = "배송장";
        Tag                  = "FRMCHUL18";
        BackColor            = Color.FromArgb(240, 242, 248);
        AutoScaleMode        = AutoScaleMode.None;
        // RestoreSettings clamps restored bounds to this minimum.
        MinimumSize          = new Size(960, 640);
        KeyPreview           = true;
        Size                 = new Size(1040, 720);

        // ═══ 상단 툴바 ═══
        tsMain.BackColor    = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle    = ToolStripGripStyle.Hidden;
        tsMain.Renderer     = new DarkRenderer();

        SetTsBtn(btnSearch,     "조회(F6)",   Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "출고지시",    Color.FromArgb(180, 90, 30));
        SetTsBtn(btnExcel,      "엑셀",       Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정",       Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose,      "종료(ESC)",  Color.FromArgb(180, 60, 60));

        // The toolbar order (print, setup, Excel) differs from the button creation order.
        tsMain.Items.AddRange(new ToolStripItem[]
        { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
          new ToolStripSeparator(), btnClose });

        // ═══ 조회 패널 ═══
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 배송일 [ YY ] - [ MM ] - [ DD ] [...]
        AddHdr(pnlSearch, "배송일", 2, 1, 152);
        // The four controls line up under the 152-wide date header: year 2–54, month 54–90, day
        // 90–126, picker 126–154.
        StyleNum(txtYY, 2,   23, 52);
        StyleNum(txtMM, 54,  23, 36);
        StyleNum(txtDD, 90,  23, 36);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        btnDtPick.SetBounds(126, 23, 28, 26);
        btnDtPick.Text = "▼";
        btnDtPick.Font = new Font("굴림", 9.0f, FontStyle.Bold);
        btnDtPick.FlatStyle = FlatStyle.Flat;

        // 영업부서
        AddHdr(pnlSearch, "영업부서", 154, 1, 190);
        StyleCbo(cboBuse, 154, 23, 190);

        // 차수
        AddHdr(pnlSearch, "차수", 344, 1, 80);
        StyleCbo(cboChasu, 344, 23, 80);

        // The header labels were already added to the panel by AddHdr; only the input controls are
        // added here.
        pnlSearch.Controls.AddRange(new Control[] {
            txtYY, txtMM, txtDD, btnDtPick, cboBuse, cboChasu });

        // ═══ 그리드 ═══
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드",  110, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호",  160, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("약어명", 130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",  280, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",  120, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량",  100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단위",   80, ContentAlignment.MiddleCenter));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off so customer header rows stay directly above their own item lines.
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        // ═══ 상태줄 ═══
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ═══ Controls ═══
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ═══════════════════════════════════════════════════════════
    //  헬퍼
    // ═══════════════════════════════════════════════════════════
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(40, 60, 100),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Width is the measured text width plus 14 pixels; height is fixed at 20.
        lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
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
            BorderStyle = BorderStyle.FixedSingle
        };
        // Unlike AddLbl, the width is supplied by the caller so the header spans the input
        // controls placed beneath it.
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 26);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 26);
        cbo.Font = _tbFont;
        // DropDownList limits Text to listed items, which CodeOf and the Contains check in
        // ReloadChasu rely on.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = 24;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped; every other alignment falls back to
        // MiddleLeft.
        var a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(108, 36);
        btn.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        btn.ForeColor = Color.White; btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    /// <summary>다크 렌더러.</summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Uses the single-color table below so the toolbar is drawn flat in the same color as its
        /// BackColor.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// Begin, middle and end share one color, so the gradient has no visible change.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    // ═══════════════════════════════════════════════════════════
    //  디자이너
    // ═══════════════════════════════════════════════════════════
    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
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
    /// Left empty; all control setup is in InitializeComponent_Impl, which the constructor calls
    /// right after this.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    private ToolStrip tsMain
    {
        get => _tsMain;
        set => _tsMain = value;
    }

    private ToolStripButton btnSearch
    {
        get => _btnSearch;
        // Detaches the handler from the old button before attaching it to the new one, so
        // reassigning the property never subscribes twice; the other wrapper properties follow the
        // same pattern.
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton btnPrint
    {
        get => _btnPrint;
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton btnExcel
    {
        get => _btnExcel;
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton btnPrintSetup
    {
        get => _btnPrintSetup;
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton btnClose
    {
        get => _btnClose;
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private TextBox txtYY
    {
        get => _txtYY;
        set
        {
            // All three date boxes share ymd_KeyDown, which tells them apart by sender, and
            // txt_Enter.
            if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
        }
    }

    private TextBox txtMM
    {
        get => _txtMM;
        set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
        }
    }

    private TextBox txtDD
    {
        get => _txtDD;
        set
        {
            if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
            _txtDD = value;
            if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
        }
    }

    private Button btnDtPick
    {
        get => _btnDtPick;
        set
        {
            if (_btnDtPick != null) _btnDtPick.Click -= btnDtPick_Click;
            _btnDtPick = value;
            if (_btnDtPick != null) _btnDtPick.Click += btnDtPick_Click;
        }
    }

    private ComboBox cboBuse
    {
        get => _cboBuse;
        set
        {
            if (_cboBuse != null) _cboBuse.SelectedIndexChanged -= cboBuse_SelectedIndexChanged;
            _cboBuse = value;
            if (_cboBuse != null) _cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
        }
    }

    private ComboBox cboChasu
    {
        get => _cboChasu;
        set
        {
            // Only user selections reach the handler's search, because refills run with
            // _loadingCbo set.
            if (_cboChasu != null) _cboChasu.SelectedIndexChanged -= cboChasu_SelectedIndexChanged;
            _cboChasu = value;
            if (_cboChasu != null) _cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;
        }
    }

    private DataGridView dgv
    {
        get => _dgv;
        set => _dgv = value;
    }
}
