/*
 * Windows Forms screen that lists one sales date's delivery lines (customer name, item name,
 * quantity) from WJ120, filtered by department, category, customer and round, and prints that grid
 * as a dispatch order. On load it restores the saved window bounds, fills the date with today, and
 * fills the department and category lists, then the round list. ReloadChasu refills the round list
 * whenever the date, department or customer changes, and picking a round reruns ProSearch; the
 * _loadingCbo flag keeps these refills from firing searches. ProPrint prints the grid and then
 * marks the date/department/customer/round key as printed in WJ126, which later blocks reprinting
 * for users without the print permission flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using static SylaFen.SaleReportHelper;

namespace SylaFen;

public class frmCHUL21_1124 : Form
{
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER where SaveSettings writes the window's left, top, width and
    /// height and RestoreSettings reads them back.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL21_1124";
    /// <summary>
    /// Set only in Form_Shown, so the Resize events raised while the form is built and while
    /// RestoreSettings calls SetBounds during Load do not write settings back.
    /// </summary>
    private bool _formShown = false;
    /// <summary>
    /// While true, the department and round SelectedIndexChanged handlers return at once.
    /// LoadCombos and ReloadChasu set it around their Clear/Add/select steps so that refilling a
    /// list neither reloads rounds once per item nor starts a search.
    /// </summary>
    private bool _loadingCbo = false;

    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtYY;
    private TextBox txtMM;
    private TextBox txtDD;
    private Button btnDtPick;
    private ComboBox cboBuse;
    private ComboBox cboSort;
    private TextBox txtCust;
    private TextBox txtCustCd;
    private Button btnCustPick;
    private ComboBox cboChasu;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Shared fonts for header labels and input boxes, created once for every instance of the form.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// The controls are built and their events wired in the constructor, before Load runs. That is
    /// why the loading flag is needed when the lists are first filled.
    /// </summary>
    public frmCHUL21_1124()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// The order is fixed: bounds first, then today's date, because LoadCombos ends in ReloadChasu,
    /// which queries rounds for the date already in the boxes.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        InitDefaults();
        LoadCombos();
    }

    /// <summary>
    /// Focus goes to the year box so the user can type a date straight away.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window reports placeholder bounds, so nothing is saved in that state.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL21_1124");
    }

    /// <summary>
    /// Each resize after the form is shown writes the new bounds, so a crash still keeps the last
    /// size.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings();
    }

    /// <summary>
    /// Returning true consumes the key: F6 runs the search and Escape closes the form from any
    /// control, ahead of that control's own key handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ═══════════════════════════════════════════════════════════════
    //  초기값 / 콤보
    // ═══════════════════════════════════════════════════════════════
    private void InitDefaults()
    {
        // The date boxes get zero-padded parts, so a month of 3 shows as 03.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    //  영업부서 = WJ010 gubun='P'(매출부서)
    //  분류     = WJ021
    //  차수:    = WJ120 (매출일/부서/매출처 기준 DISTINCT)
    private void LoadCombos()
    {
        // Both lists start with a blank entry at index 0, meaning "no filter". A failed query is
        // logged and leaves only that blank. The list entries are "code name", so CodeOf can later
        // take the text before the first space.
        _loadingCbo = true;

        cboBuse.Items.Clear();
        cboBuse.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010 ASC",
                new { S = AppGlobals.SaupCd });
            foreach (var r in rows) cboBuse.Items.Add(($"{r.code_010} {r.name_010}").Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL21_1124.LoadCombos.buse", ex); }
        cboBuse.SelectedIndex = 0;

        cboSort.Items.Clear();
        cboSort.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<(string code_021, string name_021)>(
                "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC, code_021 ASC");
            foreach (var r in rows) cboSort.Items.Add($"{r.code_021} {r.name_021}".Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL21_1124.LoadCombos.sort", ex); }
        cboSort.SelectedIndex = 0;

        _loadingCbo = false;

        ReloadChasu();
    }

    private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_loadingCbo) return;
        ReloadChasu();
    }

    private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_loadingCbo) return;
        ProSearch();
    }

    /// <summary>
    /// The rounds come newest first as text; a null round is listed as "0". A trailing blank entry
    /// means "all rounds". The previous choice is kept if it still exists; otherwise the first
    /// entry is selected, which is the highest round, or the blank when none exist. For example,
    /// with rounds 3, 2, 1 the items are "3","2","1","" and a previous "2" stays selected. The flag
    /// stops these changes from starting ProSearch.
    /// </summary>
    private void ReloadChasu()
    {
        _loadingCbo = true;
        var keep = cboChasu.Text ?? "";
        cboChasu.Items.Clear();

        string ymd = Ymd8();
        string buse = CodeOf(cboBuse);
        string custCd = S(txtCustCd.Text);

        try
        {
            using var conn = DbHelper.GetMainConnection();
            var sb = new StringBuilder();
            sb.Append("SELECT DISTINCT chasu_120 FROM WJ120 WHERE ymd_120 = @Y ");
            if (buse.Length > 0) sb.Append("AND buse_120 = @BUSE ");
            if (custCd.Length > 0) sb.Append("AND custcd_120 = @CUST ");
            sb.Append("ORDER BY chasu_120 DESC");
            var rows = conn.Query<int?>(sb.ToString(),
                new { Y = ymd, BUSE = buse, CUST = custCd });
            // GetValueOrDefault turns a null round into 0, which is why ProSearch compares
            // ISNULL(chasu_120, 0).
            foreach (var r in rows) cboChasu.Items.Add(r.GetValueOrDefault(0).ToString());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL21_1124.ReloadChasu", ex); }

        cboChasu.Items.Add("");

        if (keep.Length > 0 && cboChasu.Items.Contains(keep)) cboChasu.Text = keep;
        else if (cboChasu.Items.Count > 0) cboChasu.SelectedIndex = 0;

        _loadingCbo = false;
    }

    // ═══════════════════════════════════════════════════════════════
    //  날짜 / 입력
    // ═══════════════════════════════════════════════════════════════
    private void btnDtPick_Click(object sender, EventArgs e)
    {
        // ShowDatePicker fills the three date boxes; the round list is then rebuilt for the new
        // date.
        ShowDatePicker(btnDtPick, txtYY, txtMM, txtDD);
        ReloadChasu();
    }

    /// <summary>
    /// Enter moves year → month → day, selecting the next box's text. Enter on the day rebuilds the
    /// rounds and moves on to the department. SuppressKeyPress stops the Enter key from also
    /// reaching the text box.
    /// </summary>
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        if (sender == txtDD) { ReloadChasu(); cboBuse.Focus(); }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is deferred with BeginInvoke so it runs after focus handling ends. A direct
        // call can be undone by the mouse click that placed the caret.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void txtCust_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter or F1 in the customer name opens the customer search using the typed text as the
        // keyword.
        if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            if (e.KeyCode == Keys.F1) e.Handled = true;
            DoCustSearch();
        }
    }

    private void btnCustPick_Click(object sender, EventArgs e) => DoCustSearch();

    private void txtCust_TextChanged(object sender, EventArgs e)
    {
        // The code box is read-only and filled only by a customer search. Any change of the name
        // clears the code too, so a stale code cannot filter rounds or printing.
        txtCustCd.Text = "";
    }

    /// <summary>
    /// A null result means the search was cancelled, and the boxes are left unchanged. The name
    /// must be set before the code: writing the name raises TextChanged, which clears the code box.
    /// Reversing the two lines would leave the code empty. After a pick, rounds are rebuilt for
    /// that customer and the search runs.
    /// </summary>
    private void DoCustSearch()
    {
        var res = CustSearchHelper.Search(
            keyword: S(txtCust.Text),
            custGb: "매출처",
            owner: this);
        if (res == null) return;

        txtCust.Text = S(res.Sangho);
        txtCustCd.Text = S(res.CustCd);

        ReloadChasu();
        ProSearch();
    }

    // ═══════════════════════════════════════════════════════════════
    //  조회 / 출력  (VB Pro_Search / Pro_Print)
    //   - 조회: 매출일 + 부서·분류·매출처·차수, gubun='매출'
    //   - 출고지시(출력): 그리드 출력 후 출고지시(확정) 표시. 재출력 방지 가드
    // ═══════════════════════════════════════════════════════════════
    private void ProSearch()
    {
        // A date that does not parse as yyyyMMdd stops the search before the grid is cleared.
        string ymd = Ymd8();
        if (!IsYmd8(ymd)) { MessageBox.Show("매출일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

        string buse = CodeOf(cboBuse);
        string sort = CodeOf(cboSort);
        string custCd = S(txtCustCd.Text);
        string chasu = S(cboChasu.Text);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            //  상호는 고객사 변화 시에만 표시 (VB OLD_CUSTCD 로직)
            var sb = new StringBuilder();
            sb.Append("SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, ");
            sb.Append("       j.unit_020, j.danwi_020, t.boxqty_120, t.eaqty_120 ");
            sb.Append("  FROM WJ120 t ");
            sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append(" WHERE t.ymd_120 = @Y ");
            // Each filter is added only when set, but every parameter is always passed. An unused
            // parameter does no harm, and a blank round reaches ValI as 0 without being used.
            if (buse.Length > 0) sb.Append(" AND c.buse_030 = @BUSE ");
            if (sort.Length > 0) sb.Append(" AND j.sort1_020 = @SORT ");
            if (custCd.Length > 0) sb.Append(" AND t.custcd_120 = @CUST ");
            // A null round is listed as "0", so it matches round 0 here too.
            if (chasu.Length > 0) sb.Append(" AND ISNULL(t.chasu_120, 0) = @CH ");
            sb.Append(" AND t.gubun_120 = N'매출' ");
            sb.Append(" ORDER BY t.custcd_120 ASC, t.jpcd_120 ASC");

            int cnt = 0;
            decimal sumBox = 0m, sumEa = 0m;
            string? oldCust = null;

            using (var conn = DbHelper.GetMainConnection())
            {
                var rows = conn.Query<DeliverLine>(sb.ToString(),
                    new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse, SORT = sort, CUST = custCd, CH = ValI(chasu) });

                foreach (var r in rows)
                {
                    string cust = S(r.custcd_120);
                    decimal box = r.boxqty_120 ?? 0m;
                    decimal ea = r.eaqty_120 ?? 0m;

                    //  고객사가 바뀔 때만 상호 표시
                    string shown = "";
                    // Rows are ordered by customer, so showing the name only when the customer
                    // code changes prints it once per customer group. For example, rows for A, A,
                    // B show the name, a blank, then the name.
                    if (oldCust == null || oldCust != cust) { shown = S(r.sangho_030); oldCust = cust; }

                    dgv.Rows.Add(
                        shown,
                        S(r.jpnm_020),
                        FmtQty(box, ea));

                    // Null quantities count as 0 in both the row text and the totals.
                    sumBox += box; sumEa += ea; cnt++;
                }
            }

            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건  /  매출일 {ymd}  /  BOX합 {sumBox:#,##0}  /  EA합 {sumEa:#,##0}";
            // The status line is updated even when nothing is found, so the counts show zero
            // before the message.
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL21_1124.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Returns true only when the current user's SEP020 row holds 1 in the column picked by gubun.
    /// Two fixed employee codes always get true. An unknown gubun, a missing row or any database
    /// error gives false. The column name added to the SQL comes only from the six switch cases.
    /// </summary>
    private static bool ChkSep020(int gubun)  //  1=마감,2=준비저장,3=준비출력,4=출고저장,5=출고출력,6=세금계산서
    {
        string emp = (AppGlobals.EmpCd ?? "").Trim().ToUpper();
        if (emp == "QUATAFEN" || emp == "1000") return true;

        string field = gubun switch
        {
            1 => "magam_020",
            2 => "junsave_020",
            3 => "junprt_020",
            4 => "outsave_020",
            5 => "outprt_020",
            6 => "segum_020",
            _ => null!
        };
        if (field == null) return false;

        try
        {
            using var conn = DbHelper.GetMainConnection();
            var v = conn.ExecuteScalar<int?>(
                "SELECT " + field + " FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd });
            return v.GetValueOrDefault(0) == 1;
        }
        catch { return false; }
    }

    /// <summary>
    /// Needs a valid date, a chosen department and a filled grid. A blank customer is used as ""
    /// and a blank or non-numeric round as 0, so these also form a WJ126 key.
    /// </summary>
    private void ProPrint()
    {
        string ymd = Ymd8();
        if (!IsYmd8(ymd)) { MessageBox.Show("매출일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

        string buse = CodeOf(cboBuse);
        if (buse.Length == 0) { MessageBox.Show("영업부서를 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

        if (dgv.Rows.Count == 0) { MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text); return; }

        string custCd = S(txtCustCd.Text);
        int chasu = ValI(cboChasu.Text);

        try
        {
            // Only users without print permission 5 are checked against WJ126. A print_126 of 1 or
            // more for this key, under the current site code or '0000', refuses the print. No
            // matching row gives null, which becomes 0 and allows printing.
            if (!ChkSep020(5))
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    int prt = conn.ExecuteScalar<int?>(
                        "SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND custcd_126=@CU AND chasu_126=@CH",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CU = custCd, CH = chasu }) ?? 0;
                    if (prt >= 1)
                    {
                        MessageBox.Show("이미 출고지시한 자료입니다. 다시 출력 할 수 없습니다.",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }

            // Printing comes before marking: an exception from PrintGrid jumps to the catch block,
            // so the key stays unmarked.
            GridReportHelper.PrintGrid(this, dgv, "배송장", BuildCond());

            string nowSys = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string emp = AppGlobals.EmpCd;
            using (var conn = DbHelper.GetMainConnection())
            {
                // The key is marked printed with an update first. If no row matched, a new row is
                // inserted with print_126 = 1. The update stamps sys_update from the server clock,
                // while the insert uses the client's time text.
                int af = conn.Execute(
                    @"UPDATE WJ126 SET print_126=1, sys_user=@U, 
 sys_update=convert(varchar(50),cast(getdate() as datetime),20) 
 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND custcd_126=@CU AND chasu_126=@CH",
                    new { SAUP = AppGlobals.SaupCd, U = emp, Y = ymd, B = buse, CU = custCd, CH = chasu });
                if (af <= 0)
                    conn.Execute(
                        @"INSERT INTO WJ126 
 (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, 
  sys_user, sys_insert, sys_update, sys_delete) 
VALUES (@SAUP,@Y, @B, @CU, @CH, 1, @U, @T, @T, @T)",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CU = custCd, CH = chasu, U = emp, T = nowSys });

                lblStatus.Text = $"  출고지시 완료 — 차수 {chasu} / 출력 확정  /  매출일 {ymd}";
            }

            // Rounds are reloaded so the list matches the database after the write. The current
            // round stays selected if it still exists.
            ReloadChasu();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL21_1124.ProPrint", ex);
            MessageBox.Show("출고지시 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e)
    {
        var r = MessageBox.Show("출력 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (r == DialogResult.Yes) ProPrint();
    }
    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExport(this, dgv, "배송장 " + Ymd8(), BuildCond());
    }
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    //  인쇄 조건 문자열 (VB DATA_PRINT_SELECT 대용)
    private string BuildCond()
    {
        // Builds the condition text printed with the grid and Excel export. The date is always
        // included, and each other filter only when set, as in "[ 매출일 : y-m-d   영업부서 : … ]".
        var parts = new List<string>();
        parts.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
        if (CodeOf(cboBuse).Length > 0) parts.Add("영업부서 : " + cboBuse.Text.Trim());
        if (CodeOf(cboSort).Length > 0) parts.Add("분류 : " + cboSort.Text.Trim());
        if (S(txtCust.Text).Length > 0) parts.Add("매출처 : " + txtCust.Text.Trim());
        if (S(cboChasu.Text).Length > 0) parts.Add("차수 : " + cboChasu.Text.Trim());
        return "[ " + string.Join("   ", parts) + " ]";
    }

    /// <summary>
    /// Each part is trimmed and left-padded with zeros, so a month of "3" becomes "03". Empty boxes
    /// give "00000000", which IsYmd8 rejects.
    /// </summary>
    private string Ymd8() => txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Returns the text before the first space of the trimmed selection, or the whole text when
    /// there is no space; blank gives "". For example, "A01 Sales" gives "A01".
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int i = t.IndexOf(' ');
        return (i > 0 ? t.Substring(0, i) : t).Trim();
    }

    private static string S(string? s) => (s ?? "").Trim();
    /// <summary>
    /// A failed parse leaves v at 0, so blank or non-numeric text means round 0.
    /// </summary>
    private static int ValI(string? s) { int.TryParse(S(s), out int v); return v; }

    /// <summary>
    /// Parses with the invariant culture and the exact yyyyMMdd pattern, so impossible days or
    /// months, such as month 13, give false.
    /// </summary>
    private static bool IsYmd8(string s)
    {
        return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture,
                   DateTimeStyles.None, out _);
    }

    /// <summary>
    /// A Box part is shown only when non-zero, followed by "/" and the EA count when both are set.
    /// For example, box 3 and ea 5 give "3Box/5", box 0 and ea 5 give "5", and both zero give an
    /// empty cell.
    /// </summary>
    private static string FmtQty(decimal box, decimal ea)
    {
        string s = "";
        if (box != 0m) s = NumStr(box) + "Box";
        if (ea != 0m)
        {
            if (s.Length > 0) s += "/" + NumStr(ea); else s = NumStr(ea);
        }
        return s;
    }

    /// <summary>
    /// Up to two decimals with no trailing zeros: 3 gives "3", 2.50 gives "2.5", 1.234 gives
    /// "1.23".
    /// </summary>
    private static string NumStr(decimal v) => v.ToString("0.##");

    // ═══════════════════════════════════════════════════════════════
    //  설정 저장 / 복원
    // ═══════════════════════════════════════════════════════════════
    private void SaveSettings()
    {
        // CreateSubKey opens the key or makes it. The bounds are stored as DWORD values, and any
        // registry error is ignored, so saving never interrupts the user.
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// Missing values fall back to 1000×720 at 50,50. The saved size is raised to MinimumSize,
    /// which InitializeComponent_Impl set in the constructor, so it is already known here during
    /// Load. ToInteger also accepts values stored as strings, and any error keeps the default
    /// bounds.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1000));
            int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720));
            int x = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 50));
            int y = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 50));
            SetBounds(x, y, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // ═══════════════════════════════════════════════════════════════
    //  UI 구성
    // ═══════════════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        btnDtPick = new Button();
        cboBuse = new ComboBox(); cboSort = new ComboBox();
        txtCust = new TextBox(); txtCustCd = new TextBox(); btnCustPick = new Button();
        cboChasu = new ComboBox();

        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // Events are wired before any value is set, so the loading flag and _formShown decide
        // which of these handlers act during setup.
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtYY.KeyDown += ymd_KeyDown; txtYY.Enter += txt_Enter;
        txtMM.KeyDown += ymd_KeyDown; txtMM.Enter += txt_Enter;
        txtDD.KeyDown += ymd_KeyDown; txtDD.Enter += txt_Enter;
        btnDtPick.Click += btnDtPick_Click;
        cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
        txtCust.KeyDown += txtCust_KeyDown; txtCust.TextChanged += txtCust_TextChanged;
        btnCustPick.Click += btnCustPick_Click;
        cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;

        SuspendLayout();

        Text = "배송장";
        Tag = "FRMCHUL21_1124";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(960, 640);
        // KeyPreview lets the form see key presses before the focused control.
        KeyPreview = true;
        Size = new Size(1000, 720);

        //  ── Toolbar ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "출고지시", Color.FromArgb(180, 90, 30));
        SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
        // Toolbar order: search, separator, print, setup, Excel, separator, close.
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(), btnClose });

        //  ── 검색영역: 매출일 / 영업부서 / 분류 / 매출처 / 차수 ──
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        AddHdr(pnlSearch, "매출일", 2, 1, 152);
        StyleNum(txtYY, 2, 23, 52);
        StyleNum(txtMM, 54, 23, 36);
        StyleNum(txtDD, 90, 23, 36);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        btnDtPick.SetBounds(126, 23, 28, 26); btnDtPick.Text = "▼";
        btnDtPick.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnDtPick.FlatStyle = FlatStyle.Flat;

        AddHdr(pnlSearch, "영업부서", 154, 1, 150);
        StyleCbo(cboBuse, 154, 23, 150);

        AddHdr(pnlSearch, "분류", 304, 1, 150);
        StyleCbo(cboSort, 304, 23, 150);

        AddHdr(pnlSearch, "매출처", 454, 1, 248);
        StyleTxt(txtCust, 454, 23, 150);
        txtCust.ImeMode = ImeMode.Hangul;
        btnCustPick.SetBounds(604, 23, 28, 26); btnCustPick.Text = "🔍";
        btnCustPick.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnCustPick.FlatStyle = FlatStyle.Flat;
        StyleTxt(txtCustCd, 632, 23, 70);
        // The code box is filled only by DoCustSearch and cleared when the name changes, so it
        // always holds the code of the last customer picked.
        txtCustCd.ReadOnly = true;
        txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
        txtCustCd.TextAlign = HorizontalAlignment.Left;

        AddHdr(pnlSearch, "차수", 702, 1, 70);
        StyleCbo(cboChasu, 702, 23, 70);

        pnlSearch.Controls.AddRange(new Control[] {
            txtYY, txtMM, txtDD, btnDtPick,
            cboBuse, cboSort,
            txtCust, btnCustPick, txtCustCd,
            cboChasu });

        //  ── 그리드: 상호 / 품명 / 수량 ──
        ConfigGrid(dgv);
        // The grid fills whatever space the docked toolbar, search panel and status bar leave
        // free.
        dgv.Dock = DockStyle.Fill;

        dgv.Columns.Add(NewCol("상호", 280, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 360, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량", 160, ContentAlignment.MiddleRight));

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off because a column sort would break the customer grouping, where the
        // name appears only on each group's first row.
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        //  ── 상태바 ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking is laid out from the last-added control first. Adding the grid first makes it
        // fill only the space the status bar, toolbar and search panel leave, instead of lying
        // under them.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false);
        PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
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
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        // Sets the same 26-pixel height as the other inputs. The alignment set here is overridden
        // to centered for the date boxes.
        tb.SetBounds(x, y, w, 26);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }
    private static void StyleTxt(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 26);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }
    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 26);
        cbo.Font = _tbFont;
        // DropDownList allows only listed items, so setting Text selects a matching item or
        // nothing. ReloadChasu relies on this when it restores the previous round.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        // A read-only, full-row, single-selection grid with no new-row line, so Rows.Count equals
        // the number of data rows that ProPrint and the Excel export check.
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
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
        // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes middle-left.
        DataGridViewContentAlignment a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt;
        // AutoSize is off so the fixed 108×36 size takes effect and all buttons are the same
        // width.
        btn.AutoSize = false;
        btn.Size = new Size(108, 36);
        btn.Font = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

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

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// The begin, middle and end colors are the same, so the professional renderer paints a
        /// flat bar that matches the toolbar and status bar color.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    // ═══════════════════════════════════════════════════════════════
    //  조회 라인 (Dapper → DTO)
    // ═══════════════════════════════════════════════════════════════
    private class DeliverLine
    {
        /// <summary>
        /// Dapper maps result columns to these properties by name, so they must match the SELECT
        /// list in ProSearch. Quantities are nullable so that NULL reads as null and ProSearch can
        /// treat it as 0.
        /// </summary>
        public string? custcd_120 { get; set; }
        public string? sangho_030 { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? unit_020 { get; set; }
        public string? danwi_020 { get; set; }
        public decimal? boxqty_120 { get; set; }
        public decimal? eaqty_120 { get; set; }
    }
}
