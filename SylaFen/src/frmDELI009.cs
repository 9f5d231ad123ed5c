// frmDELI009  출고장(차수목록)

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;

#nullable disable
namespace SylaFen;

/// <summary>
/// Provides a WinForms screen for finding and confirming "chasu" numbers for one date, filtered by
/// a delivery department (cboBuse) and a customer. RefreshChasu fills cboChasu from distinct
/// chasu_120 values in WJ120. ProSearch sums eaqty_120 per item for the chosen chasu into the top
/// grid. ProSearchChaSu lists the date's WJ126 rows in the bottom grid. ProConfirm picks a new
/// chasu when none is chosen, records a print in WJ126, stamps the number onto zero-chasu rows in
/// WJ1201 and WJ120, then prints the top grid. The shared _loadingCbo flag stops the combo handlers
/// from re-querying while code refills the combos, and the window's bounds persist in the registry.
/// </summary>
public class frmDELI009 : Form
{
    /// <summary>
    /// Static fonts shared by every instance: _lblFont is used for header labels and _ctlFont for
    /// input boxes, combos and the date separators.
    /// </summary>
    private static readonly System.Drawing.Font _lblFont = new("굴림", 9f, System.Drawing.FontStyle.Bold);
    private static readonly System.Drawing.Font _ctlFont = new("굴림", 10f, System.Drawing.FontStyle.Bold);

    /// <summary>
    /// Current-user registry key that holds the window's left, top, width and height, written by
    /// SaveSettings and read by RestoreSettings.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI009";

    /// <summary>
    /// Becomes true only in Form_Shown, so resize events raised while the form is built or restored
    /// do not overwrite the saved bounds.
    /// </summary>
    private bool _formShown = false;
    /// <summary>
    /// LoadCombos, RefreshChasu and ProConfirm set this around their combo changes so that setting
    /// SelectedIndex does not start a nested refresh or clear the grid.
    /// </summary>
    private bool _loadingCbo = false;   // 콤보 채우는 동안 차수 재계산 억제

    // ── 컨트롤 ──────────────────────────────────────────
    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnConfirm;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtYY;
    private TextBox txtMM;
    private TextBox txtDD;
    private Button btnCal;
    /// <summary>
    /// Items are "code name" strings, with a blank first item meaning no department filter; CodeOf
    /// takes the part before the first space.
    /// </summary>
    private ComboBox cboBuse;
    private TextBox txtCustNm;
    /// <summary>
    /// Read-only; only DoCustSearch fills it, and clearing the customer name empties it. A
    /// non-empty value adds a customer filter to every query.
    /// </summary>
    private TextBox txtCustCd;
    private Button btnPickCust;
    /// <summary>
    /// Holds chasu numbers as text, highest first, plus a trailing blank item. Val0 turns the blank
    /// into 0, which ProSearch queries as unassigned rows and ProConfirm treats as a request for a
    /// new number.
    /// </summary>
    private ComboBox cboChasu;
    /// <summary>
    /// Top grid of per-item totals with a bold total row at the end. Printing, Excel export and
    /// ProConfirm's "has data" check all read it.
    /// </summary>
    private DataGridView dgv;
    /// <summary>
    /// Bottom grid listing the WJ126 rows for the selected date, filled only by ProSearchChaSu.
    /// </summary>
    private DataGridView dgvChasu;
    private SplitContainer splitMain;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // ── 생성자 ──────────────────────────────────────────
    public frmDELI009()
    {
        // InitializeComponent is empty, so InitializeComponent_Impl builds every control. It must
        // run before the Load and Shown handlers, which use those controls.
        InitializeComponent();
        InitializeComponent_Impl();
        // Load fires before Shown, so the window bounds, combos and today's date are in place
        // before Form_Shown runs its first bottom-grid query.
        base.Load         += Form_Load;
        base.Shown        += Form_Shown;
        base.FormClosed   += Form_FormClosed;
        base.Resize       += Form_Resize;
    }

    protected override void Dispose(bool disposing)
    {
        // base.Dispose sits in finally so it runs even if disposing components throws.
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

    private void InitializeComponent()
    {
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // LoadCombos sets its SelectedIndex values under _loadingCbo, so no query runs before
        // InitDefaults writes the date. cboChasu holds only the blank item until a later date,
        // department or customer change calls RefreshChasu.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // Marks the form as visible so later resizes are saved. It then loads the bottom grid for
        // the default date.
        _formShown = true;
        txtYY.Focus();
        ProSearchChaSu();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, so the minimized window's coordinates are never
        // stored. The tab key passed to the MDI parent matches the Tag set in the builder; the
        // "as" cast is null when there is no frmMain parent, and the call is then skipped.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDELI009");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Every resize after the form is shown writes the current bounds, except while minimized.
        if (!_formShown || WindowState == FormWindowState.Minimized)
            return;
        SaveSettings();
    }

    // ESC / F6
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // ProcessCmdKey sees keys before the focused control does, so Esc closes and F6 searches
        // from any field. Returning true keeps the key from reaching that control, and every other
        // key goes on to the base handler.
        if (keyData == Keys.Escape) { Close(); return true; }
        if (keyData == Keys.F6) { ProSearch(); return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ════════════════════════  초기값 / 콤보  ════════════════════════
    private void InitDefaults()
    {
        var now = DateTime.Now;
        // Four-digit year and two-digit month and day, the shape Ymd and IsYmd8 expect.
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        // Suppresses cboBuse_SelectedIndexChanged while items are replaced and the blank item is
        // selected.
        _loadingCbo = true;

        cboBuse.Items.Clear();
        // The blank item is added before the query, so it stays available as "all departments"
        // even when the query fails.
        cboBuse.Items.Add("");   // 공백 1행
        try
        {
            // A connection or query failure is logged and the combo keeps only the blank item.
            using var cnn = DbHelper.GetMainConnection();

            // 배송부서
            foreach (var row in cnn.Query<(string code, string name)>(
                @"SELECT code_010, name_010 FROM WJ010
                  WHERE gubun_010='C' AND saup_010=@S ORDER BY name_010 ASC",
                new { S = AppGlobals.SaupCd }).AsList())
            {
                // Trim removes the trailing space when the name is empty. CodeOf later splits each
                // item at its first space.
                cboBuse.Items.Add((row.code + " " + row.name).Trim());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDELI009.LoadCombos", ex); }
        cboBuse.SelectedIndex = 0;

        // Resets the chasu list to a single blank item, which Val0 reads as 0.
        cboChasu.Items.Clear();
        cboChasu.Items.Add("");
        cboChasu.SelectedIndex = 0;

        _loadingCbo = false;
    }

    // 조건(일자/부서/매출처) 변경 시 차수 후보를 다시 채운다.
    private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The chasu list depends on the department, so it is rebuilt first. The top grid is
        // cleared because its totals no longer match the filters. The bottom grid is reloaded too,
        // though its query filters only by date and AppGlobals.SaupCd.
        if (_loadingCbo) return;
        RefreshChasu();
        dgv.Rows.Clear();
        ProSearchChaSu();
    }

    private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A new chasu only clears the top grid; the totals for it appear after the next F6 or 조회
        // click.
        if (_loadingCbo) return;
        dgv.Rows.Clear();
        ProSearchChaSu();     // 차수 선택 → 하단 출고예정차수 갱신
    }

    // ── 현재 조건에 맞는 차수 목록을 콤보에 채움 ────────────
    private void RefreshChasu()
    {
        // The current text is kept so the same chasu can be reselected after the list is rebuilt.
        _loadingCbo = true;
        string keep = cboChasu.Text ?? "";

        cboChasu.Items.Clear();
        try
        {
            using var cnn = DbHelper.GetMainConnection();
            var sb = new System.Text.StringBuilder();
            // Distinct chasu values for the date. The department code is compared with car_120 and
            // the customer code with custcd_120, each only when non-empty. Dapper still sends all
            // three parameters when a clause is left out.
            sb.Append("SELECT DISTINCT chasu_120 FROM WJ120 WHERE ymd_120 = @YMD");

            string code = CodeOf(cboBuse);
            if (code.Length > 0) sb.Append(" AND car_120 = @BUSE");
            string custcd = SS(txtCustCd.Text);
            if (custcd.Length > 0) sb.Append(" AND custcd_120 = @C");
            // Descending order puts the highest chasu first, which matches where ProConfirm
            // inserts a new number.
            sb.Append(" ORDER BY chasu_120 DESC");

            foreach (var v in cnn.Query<int?>(sb.ToString(),
                         new { YMD = Ymd(), BUSE = code, C = custcd }).AsList())
            {
                // A NULL chasu_120 is listed as "0".
                cboChasu.Items.Add((v ?? 0).ToString());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDELI009.RefreshChasu", ex); }

        // Added after the try, so the blank item exists even when the query fails.
        cboChasu.Items.Add("");
        // Reselects the previous value when it is still listed; otherwise it falls back to the
        // last item, the blank. For example, keep "3" with items "5","3","1","" gives index 1,
        // while keep "4" gives index 3.
        int idx = cboChasu.Items.IndexOf(keep);
        cboChasu.SelectedIndex = idx >= 0 ? idx : (cboChasu.Items.Count - 1);

        _loadingCbo = false;
    }

    // ════════════════════════  매출처 / 기타  ════════════════════════
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both open the customer search; SuppressKeyPress stops the key from reaching
        // the text box.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
        else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Clearing the customer name drops the customer filter and the now-stale totals. The chasu
        // list is not rebuilt here.
        if (txtCustNm.Text.Trim().Length == 0) { txtCustCd.Text = ""; dgv.Rows.Clear(); }
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        string name = (txtCustNm.Text ?? "").Trim();
        // An empty name does not open the search; focus returns to the name box instead.
        if (name.Length == 0) { txtCustNm.Focus(); return; }

        try
        {
            var r = CustSearchHelper.Search(name, "매출처",
                "", this, null, null, null, false);
            // A null result leaves the current customer code and name unchanged.
            if (r == null) return;

            // The code is set before the name. Setting the name fires txtCustNm_TextChanged, which
            // would clear the code again if the returned name were blank.
            txtCustCd.Text = r.CustCd;
            txtCustNm.Text = r.Sangho;
            // Same refresh order as a department change: rebuild the chasu list, clear the totals,
            // reload the bottom grid.
            RefreshChasu();
            dgv.Rows.Clear();
            ProSearchChaSu();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDELI009.DoCustSearch", ex); }
    }

    // 달력 버튼
    private void btnCal_Click(object sender, EventArgs e)
    {
        // The helper is given the button and the three date boxes.
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
    }

    // 날짜칸 엔터 → 다음 칸.  마지막 칸에서는 차수/하단 그리드 갱신 후 배송부서로 이동
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Shared by the year, month and day boxes; any key other than Enter is left alone.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;

        // Enter in the year or month box moves to the next box and selects its text so typing
        // replaces it. Enter in the day box falls through to the refresh below.
        TextBox[] flow = { txtYY, txtMM, txtDD };
        int i = Array.IndexOf(flow, sender);
        if (i >= 0 && i < flow.Length - 1)
        {
            flow[i + 1].Focus();
            flow[i + 1].SelectAll();
            return;
        }
        // 마지막 칸 → 하단 그리드 표시
        RefreshChasu();
        ProSearchChaSu();
        cboBuse.Focus();
    }

    // ════════════════════════  하단 출고예정차수 조회  ════════════════════════
    public void ProSearchChaSu()
    {
        string ymd = Ymd();
        // Ymd builds the date from the three boxes. An invalid date returns before the grid is
        // cleared, so the previous rows stay visible.
        if (!IsYmd8(ymd)) return;

        try
        {
            // The wait cursor and suspended layout are undone in finally, on both success and
            // failure.
            Cursor = Cursors.WaitCursor;
            dgvChasu.SuspendLayout();
            dgvChasu.Rows.Clear();

            using var cnn = DbHelper.GetMainConnection();
            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT buse_126 AS buse_126, ");
            // The SQL function fnGetSearch is called with AppGlobals.SaupCd and a kind literal to
            // fill the department and customer name columns. Rows from AppGlobals.SaupCd and from
            // '0000' are both listed, sorted by customer name and then chasu descending.
            sb.Append("       dbo.fnGetSearch(@S, 'C', buse_126) AS busenm, ");
            sb.Append("       custcd_126 AS custcd_126, ");
            sb.Append("       dbo.fnGetSearch(@S, '상호', custcd_126) AS custnm, ");
            sb.Append("       chasu_126 AS chasu_126 ");
            sb.Append("  FROM WJ126 ");
            sb.Append(" WHERE saup_126 IN (@S,'0000') AND ymd_126 = @ED ");
            sb.Append(" ORDER BY custnm, chasu_126 DESC");

            // Running row number, starting at 1.
            int n = 0;
            foreach (var r in cnn.Query<ChasuRow>(sb.ToString(),
                         new { S = AppGlobals.SaupCd, ED = ymd }).AsList())
            {
                n++;
                // Values go in the six column order set in the builder; a NULL chasu shows as an
                // empty cell.
                dgvChasu.Rows.Add(
                    n.ToString(),
                    SS(r.buse_126),
                    SS(r.busenm),
                    SS(r.custcd_126),
                    SS(r.custnm),
                    r.chasu_126?.ToString() ?? "");
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDELI009.ProSearchChaSu", ex); }
        finally { dgvChasu.ResumeLayout(); Cursor = Cursors.Default; }
    }

    // ════════════════════════  상단 조회 — 선택차수 집계 합계  ════════════════════════
    public void ProSearch()
    {
        string ymd = Ymd();
        // The date check matches ProSearchChaSu, but here a message is shown instead of returning
        // silently.
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("조회일자를 확인하세요.", Text); return;
        }

        string code   = CodeOf(cboBuse);
        string custcd = SS(txtCustCd.Text);
        // A blank chasu becomes 0, so the query then sums rows whose chasu_120 is still 0. Those
        // are the rows ProConfirm stamps with a new number.
        int chasu     = Val0(cboChasu.Text);

        // At least one of department or customer is required, so the query never sums a whole date
        // unfiltered.
        if (code.Length == 0 && custcd.Length == 0)
        {
            MessageBox.Show("배송부서, 매출처 중 하나는 반드시 입력해야 합니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            using var cnn = DbHelper.GetMainConnection();
            var sb = new System.Text.StringBuilder();
            // Sums eaqty_120 per item code from WJ120 joined to WJ020. It keeps only gubun_120
            // '매출' rows for the given chasu and drops items whose stop_020 is '중단' or whose
            // trimmed orgb_020 is '시장사입'. lotnm comes from fnGetSearch with '0000' and 'L'.
            // Results are sorted by lot_020 and then item name.
            sb.Append("SELECT t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, ");
            sb.Append("       j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, ");
            sb.Append("       j.lot_020 AS lot_020, ");
            sb.Append("       dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
            sb.Append("       SUM(t.eaqty_120) AS eaqty ");
            sb.Append("  FROM WJ120 t ");
            sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            sb.Append(" WHERE t.ymd_120 = @ED ");
            if (code.Length > 0) sb.Append(" AND t.car_120 = @BUSE ");
            if (custcd.Length > 0) sb.Append(" AND t.custcd_120 = @C ");
            sb.Append("   AND t.gubun_120 = '매출' ");
            sb.Append("   AND t.chasu_120 = @CHASU ");
            sb.Append("   AND j.stop_020 <> '중단' ");
            sb.Append("   AND RTRIM(j.orgb_020) <> '시장사입' ");
            sb.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.lot_020 ");
            sb.Append(" ORDER BY j.lot_020, j.jpnm_020 ASC");

            int n = 0;
            decimal total = 0m;
            foreach (var r in cnn.Query<SumRow>(sb.ToString(),
                         new { S = AppGlobals.SaupCd, ED = ymd, BUSE = code, C = custcd, CHASU = chasu }).AsList())
            {
                n++;
                // A NULL sum counts as 0, and FmtQ shows it as an empty quantity cell.
                var qty = r.eaqty ?? 0m;
                // The seven values must follow the grid's column order; lotnm fills the last
                // column, headed "위치".
                dgv.Rows.Add(
                    n.ToString(),        // 순번
                    SS(r.jpcd_120),      // 품번
                    SS(r.jpnm_020),      // 품명
                    SS(r.unit_020),      // 규격
                    FmtQ(qty),           // 수량
                    SS(r.danwi_020),     // 단위
                    SS(r.lotnm));        // LOT명
                // The total adds up the unformatted decimals, not the display strings.
                total += qty;
            }

            // 합계행
            if (n > 0)
            {
                // The total row is added only when there are item rows. Rows.Add returns its
                // index, which is used to style it. The label sits in the item-name column and the
                // sum in the quantity column.
                int ti = dgv.Rows.Add("", "", "합계", "", FmtQ(total), "", "");
                var tr = dgv.Rows[ti];
                tr.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(220, 226, 240);
                tr.DefaultCellStyle.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            }

            // The count uses a thousands separator. The chasu shown is the parsed value, so a
            // blank selection appears as 0.
            lblStatus.Text = $"  집계 완료 — {n:#,##0}품목  /  {ymd}  차수 {chasu}";
            if (n == 0)
                MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Query errors are logged and shown to the user; finally still restores the layout and
            // cursor.
            ErrorLogger.Log("frmDELI009.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    // ════════════════════════  출고확정  ════════════════════════
    private void ProConfirm()
    {
        string ymd = Ymd();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("조회일자를 확인하세요.", Text); return;
        }
        // The count includes the total row. Changing the department, customer or chasu clears dgv,
        // so a non-empty grid means ProSearch ran with those three current values.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text); return;
        }

        string code   = CodeOf(cboBuse);
        string custcd = SS(txtCustCd.Text);
        int chasu     = Val0(cboChasu.Text);
        string user   = SS(AppGlobals.EmpCd);

        try
        {
            Cursor = Cursors.WaitCursor;
            using (var cnn = DbHelper.GetMainConnection())
            {
                // 1) 채번(0=신규)
                int newChasu;
                // A chasu of 0 means a new number: the date's highest chasu_126 across
                // AppGlobals.SaupCd and '0000', plus one. For example, a highest value of 2 gives
                // 3, and no rows gives 1. Any other value reuses the selected chasu as a reprint.
                if (chasu == 0)
                {
                    int? cur = cnn.ExecuteScalar<int?>(
                        @"SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd });
                    newChasu = (cur ?? 0) + 1;
                }
                else
                {
                    newChasu = chasu;
                }

                // 2) WJ126 마킹 (출력횟수 +1)
                int updated = cnn.Execute(
                    @"UPDATE WJ126 SET print_126 = print_126 + 1,
                      sys_delete = @U,
                      sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20)
                      WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y AND chasu_126 = @CH",
                    new { SAUP = AppGlobals.SaupCd, U = user, Y = ymd, CH = newChasu });
                // No matching row, as with a newly numbered chasu, inserts one with print_126 = 1
                // and the current department and customer filter codes; prt_126 is left empty.
                if (updated <= 0)
                {
                    cnn.Execute(
                        @"INSERT INTO WJ126
                          (saup_126,ymd_126, buse_126, custcd_126, prt_126, chasu_126, print_126,
                           sys_user, sys_insert, sys_update, sys_delete)
                          VALUES (@SAUP,@Y, @B, @C, '', @CH, 1, @U,
                           CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20),
                           CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20),
                           CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = code, C = custcd, CH = newChasu, U = user });
                }

                // 3) 신규 출고예정건 차수 반영
                if (chasu == 0)
                {
                    // Only for a new number: gives it to WJ1201 rows for the date whose chasu is
                    // still 0. Each row is joined to WJ030 by customer code, and the department
                    // filter uses WJ030.car_030. Rows that already have a chasu keep it.
                    var sb1 = new System.Text.StringBuilder();
                    sb1.Append("UPDATE TT SET TT.chasu_1201 = @CH ");
                    sb1.Append("  FROM WJ1201 TT ");
                    sb1.Append("  INNER JOIN (SELECT custcd_030, buse_030, car_030 FROM WJ030) SS ");
                    sb1.Append("    ON TT.custcd_1201 = SS.custcd_030 ");
                    sb1.Append(" WHERE TT.ymd_1201 = @Y ");
                    if (code.Length > 0) sb1.Append(" AND SS.car_030 = @B ");
                    if (custcd.Length > 0) sb1.Append(" AND TT.custcd_1201 = @C ");
                    sb1.Append("   AND TT.chasu_1201 = 0 ");
                    cnn.Execute(sb1.ToString(), new { CH = newChasu, Y = ymd, B = code, C = custcd });

                    // 4) 출고예정에서 [출고확정]된 건
                    var sb2 = new System.Text.StringBuilder();
                    // Same stamping on WJ120, the table ProSearch reads. Unlike ProSearch, it has
                    // no gubun_120 or item conditions and filters department through WJ030.car_030
                    // instead of car_120. Every zero-chasu row on that date for the customer or
                    // department gets the number.
                    sb2.Append("UPDATE TT SET TT.chasu_120 = @CH ");
                    sb2.Append("  FROM WJ120 TT ");
                    sb2.Append("  INNER JOIN (SELECT custcd_030, buse_030, car_030 FROM WJ030) SS ");
                    sb2.Append("    ON TT.custcd_120 = SS.custcd_030 ");
                    sb2.Append(" WHERE TT.ymd_120 = @Y ");
                    if (code.Length > 0) sb2.Append(" AND SS.car_030 = @B ");
                    if (custcd.Length > 0) sb2.Append(" AND TT.custcd_120 = @C ");
                    sb2.Append("   AND TT.chasu_120 = 0 ");
                    cnn.Execute(sb2.ToString(), new { CH = newChasu, Y = ymd, B = code, C = custcd });
                }

                // 차수 콤보 갱신 후 새 차수 선택
                _loadingCbo = true;
                if (cboChasu.Items.IndexOf(newChasu.ToString()) < 0)
                    cboChasu.Items.Insert(0, newChasu.ToString());
                cboChasu.SelectedIndex = cboChasu.Items.IndexOf(newChasu.ToString());
                _loadingCbo = false;
            }

            // 출고장 출력(그리드=화면 내용)
            if (dgv.Rows.Count > 0)
                GridReportHelper.PrintGrid(this, dgv, "출고장(차수목록)", BuildCond());

            // Reloading the bottom grid shows the WJ126 row just updated or inserted. The status
            // text reads the chasu back from the combo.
            ProSearchChaSu();    // 하단 차수 갱신
            int printed = Val0(cboChasu.Text);
            lblStatus.Text = $"  출고확정 완료 — 차수 {printed}  /  {ymd}";
        }
        catch (Exception ex)
        {
            // Errors are logged, shown to the user and end the confirmation; finally still
            // restores the cursor.
            ErrorLogger.Log("frmDELI009.ProConfirm", ex);
            MessageBox.Show("출고확정 오류: " + ex.Message, Text,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        finally { Cursor = Cursors.Default; }
    }

    // ════════════════════════  도구막대 바인딩  ════════════════════════
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnConfirm_Click(object sender, EventArgs e)
    {
        // ProConfirm runs only when the user answers Yes.
        var ret = MessageBox.Show("출고지시(출고장) 출력 하시겠습니까?",
            "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (ret == DialogResult.Yes) ProConfirm();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // The printed grid includes the total row.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("인쇄할 자료가 없습니다.", Text); return;
        }
        GridReportHelper.PrintGrid(this, dgv, "출고장(차수목록)", BuildCond());
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", Text); return;
        }
        // The export title ends with the eight-digit date from Ymd.
        GridReportHelper.ExcelExport(this, dgv, "출고장(차수목록) " + Ymd(), BuildCond());
    }

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ── 출력 조건 행 ──
    private string BuildCond()
    {
        // Builds a line such as "[ 출고일 : y-m-d   배송부서 : 전체   차수 : 0 ]". The date is the raw box
        // text, the department is the full combo text or "전체" when blank, the customer part is
        // left out when no name is entered, and the chasu goes through Val0.
        var parts = new List<string>();
        parts.Add($"출고일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
        if (CodeOf(cboBuse).Length > 0)
            parts.Add("배송부서 : " + cboBuse.Text.Trim());
        else
            parts.Add("배송부서 : 전체");
        string nm = SS(txtCustNm.Text);
        if (nm.Length > 0) parts.Add("매출처 : " + nm);
        parts.Add($"차수 : {Val0(cboChasu.Text)}");
        return "[ " + string.Join("   ", parts) + " ]";
    }

    // ════════════════════════  유틸  ════════════════════════
    private string Ymd() =>
        (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

    /// <summary>콤보 "0001 이름" → "0001". 빈 문자열은 "".</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Works on the displayed text. Leading spaces are trimmed first, so any space found is
        // past index 0; text with no space is returned whole.
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t.Substring(0, sp) : t).Trim();
    }

    /// <summary>
    /// Null becomes "", and every other string is trimmed.
    /// </summary>
    private static string SS(string s) => (s ?? "").Trim();
    /// <summary>
    /// Blank or non-numeric text gives 0, and " 12 " gives 12.
    /// </summary>
    private static int Val0(string s) => int.TryParse(SS(s), out int n) ? n : 0;

    /// <summary>
    /// Checks the string Ymd builds. Ymd trims each box, left-pads month and day to two digits
    /// (month "3" becomes "03") and pads the whole to eight. An impossible month or day, or a
    /// result longer than eight characters, fails the exact "yyyyMMdd" parse.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

    /// <summary>
    /// Zero shows as empty. Otherwise it uses thousands separators and at most two decimals: 1234.5
    /// → "1,234.5", 1234.567 → "1,234.57", 10 → "10".
    /// </summary>
    private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Dapper maps columns to properties by name, so these names must match the aliases in
    /// ProSearch's SELECT.
    /// </summary>
    private class SumRow
    {
        public string jpcd_120 { get; set; }
        public string jpnm_020 { get; set; }
        public string unit_020 { get; set; }
        public string danwi_020 { get; set; }
        public string lot_020 { get; set; }
        public string lotnm { get; set; }
        public decimal? eaqty { get; set; }
    }

    /// <summary>
    /// Matches the aliases in ProSearchChaSu; a nullable chasu lets a NULL show as an empty cell
    /// instead of 0.
    /// </summary>
    private class ChasuRow
    {
        public string buse_126 { get; set; }
        public string busenm { get; set; }
        public string custcd_126 { get; set; }
        public string custnm { get; set; }
        public int? chasu_126 { get; set; }
    }

    // ── Registry ──────────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it, and each value is stored as a DWORD. The
            // empty catch means a registry failure never interrupts a resize or close.
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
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
            // A missing key keeps the size set in the builder. Missing values fall back to 40, 40,
            // 1320 and 760. Width and height are raised to MinimumSize (1100×600, set in the
            // builder before Load), while left and top are not limited.
            using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            SetBounds(
                Convert.ToInt32(k.GetValue("FORM_LEFT", 40)),
                Convert.ToInt32(k.GetValue("FORM_TOP", 40)),
                Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
        }
        catch { }
    }

    // ════════════════════ UI 빌더 ════════════════════════════

    private void InitializeComponent_Impl()
    {
        // All controls are created first, because the event wiring and layout below use them.
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnConfirm    = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();

        pnlSearch    = new Panel();
        txtYY        = new TextBox();
        txtMM        = new TextBox();
        txtDD        = new TextBox();
        btnCal       = new Button();
        cboBuse      = new ComboBox();
        txtCustNm    = new TextBox();
        txtCustCd    = new TextBox();
        btnPickCust  = new Button();
        cboChasu     = new ComboBox();

        splitMain    = new SplitContainer();
        dgv          = new DataGridView();
        dgvChasu     = new DataGridView();

        stBar    = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ── 이벤트 ──
        btnSearch.Click     += btnSearch_Click;
        btnConfirm.Click    += btnConfirm_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        txtYY.KeyDown       += ymd_KeyDown;
        txtMM.KeyDown       += ymd_KeyDown;
        txtDD.KeyDown       += ymd_KeyDown;
        btnCal.Click        += btnCal_Click;
        cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
        txtCustNm.KeyDown     += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        btnPickCust.Click   += btnPickCust_Click;
        cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;

        SuspendLayout();

        // ── Form ──
        Text            = "출고장(차수목록)";
        Tag             = "FRMDELI009";
        BackColor       = System.Drawing.Color.FromArgb(240, 242, 248);
        // Scaling is off, so the fixed pixel positions below are used as written.
        AutoScaleMode   = AutoScaleMode.None;
        MinimumSize     = new System.Drawing.Size(1100, 600);
        KeyPreview      = true;
        Size            = new System.Drawing.Size(1320, 760);

        // ── tsMain ──
        tsMain.BackColor   = System.Drawing.Color.FromArgb(51, 68, 100);
        tsMain.GripStyle   = ToolStripGripStyle.Hidden;
        // DarkRenderer paints the strip in the same color as BackColor.
        tsMain.Renderer    = new DarkRenderer();
        SetTsBtn(btnSearch,     "조회(F6)",   System.Drawing.Color.FromArgb(  0,100,180));
        SetTsBtn(btnConfirm,    "출고확정",   System.Drawing.Color.FromArgb( 20, 40,120));
        SetTsBtn(btnPrint,      "인쇄",      System.Drawing.Color.FromArgb( 80, 90,120));
        SetTsBtn(btnExcel,      "엑셀",      System.Drawing.Color.FromArgb(  0,130, 80));
        SetTsBtn(btnPrintSetup, "설정",      System.Drawing.Color.FromArgb( 90,100,110));
        SetTsBtn(btnClose,      "종료(ESC)", System.Drawing.Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, btnConfirm, new ToolStripSeparator(),
            btnPrint, btnExcel, btnPrintSetup, new ToolStripSeparator(), btnClose
        });

        // ── pnlSearch  (한 줄: 매출일 · 배송부서 · 매출처 · 차수) ──
        pnlSearch.Dock       = DockStyle.Top;
        pnlSearch.Height     = 48;
        pnlSearch.BackColor  = System.Drawing.Color.FromArgb(228, 232, 242);

        // Headers sit at y=1 (22 high) and inputs at y=23, in blocks laid edge to edge: date
        // 2–184, department 184–334, customer 334–608, chasu 608–678. Inside the date block: year
        // at 2 (48 wide), a dot at 50, month at 66, a dot at 100, day at 116, and the calendar
        // button at 150.
        AddHdr(pnlSearch, "매출일",   2, 1, 182);
        StyleNum(txtYY, 2,   23,  48);
        pnlSearch.Controls.Add(new Label { Text = "·", Location = new System.Drawing.Point(50,  23), Size = new System.Drawing.Size(16, 24), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = _ctlFont });
        StyleNum(txtMM, 66,  23,  34);
        pnlSearch.Controls.Add(new Label { Text = "·", Location = new System.Drawing.Point(100, 23), Size = new System.Drawing.Size(16, 24), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = _ctlFont });
        StyleNum(txtDD, 116, 23,  34);
        // Overrides the left alignment that StyleNum set.
        txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
        StylePick(btnCal, 150, 23);

        AddHdr(pnlSearch, "배송부서",  184, 1, 150);
        StyleCbo(cboBuse, 184, 23, 150);

        AddHdr(pnlSearch, "매출처",    334, 1, 274);
        StyleTxt(txtCustNm, 334, 23, 160);
        // The customer name box starts in Hangul input mode.
        txtCustNm.ImeMode = ImeMode.Hangul;
        StyleTxt(txtCustCd, 494, 23,  80);
        txtCustCd.ReadOnly  = true;
        txtCustCd.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
        StylePick(btnPickCust, 574, 23);
        btnPickCust.Text = "찾기";
        // Reuses the calendar-button styling, then replaces its glyph with text and a smaller
        // font.
        btnPickCust.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);

        AddHdr(pnlSearch, "차수",      608, 1,  70);
        StyleCbo(cboChasu, 608, 23,  70);

        pnlSearch.Controls.AddRange(new Control[]
        {
            txtYY, txtMM, txtDD, btnCal,
            cboBuse,
            txtCustNm, txtCustCd, btnPickCust,
            cboChasu
        });

        // ── splitMain (상: 집계그리드 / 하: 출고예정차수 목록) ──
        splitMain.Dock            = DockStyle.Fill;
        // Horizontal orientation stacks Panel1 (totals) above Panel2 (chasu list).
        splitMain.Orientation     = Orientation.Horizontal;
        splitMain.SplitterWidth   = 5;
        splitMain.BackColor       = System.Drawing.Color.FromArgb(210, 215, 230);

        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // The seven columns must stay in the order ProSearch passes values to Rows.Add.
        dgv.Columns.Add(NewCol("순번",   45,  System.Drawing.ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번",  110,  System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",  230,  System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",  120,  System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량",   90,  System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단위",   70,  System.Drawing.ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("위치",  120,  System.Drawing.ContentAlignment.MiddleLeft));
        dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        // Columns are read-only and cannot be sorted, so the total row stays last and the row
        // numbers stay in order.
        foreach (DataGridViewColumn c in dgv.Columns)
        { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        ConfigGrid(dgvChasu);
        dgvChasu.Dock = DockStyle.Fill;
        // The six columns match the value order in ProSearchChaSu.
        dgvChasu.Columns.Add(NewCol("순번",     45,  System.Drawing.ContentAlignment.MiddleCenter));
        dgvChasu.Columns.Add(NewCol("부서코드", 70,  System.Drawing.ContentAlignment.MiddleLeft));
        dgvChasu.Columns.Add(NewCol("배송부서",110,  System.Drawing.ContentAlignment.MiddleLeft));
        dgvChasu.Columns.Add(NewCol("코드",     80,  System.Drawing.ContentAlignment.MiddleLeft));
        dgvChasu.Columns.Add(NewCol("상호",    160,  System.Drawing.ContentAlignment.MiddleLeft));
        dgvChasu.Columns.Add(NewCol("차수",     55,  System.Drawing.ContentAlignment.MiddleRight));
        dgvChasu.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        foreach (DataGridViewColumn c in dgvChasu.Columns)
        { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        splitMain.Panel1.Controls.Add(dgv);
        splitMain.Panel2.Controls.Add(dgvChasu);

        // ── statusStrip ──
        stBar.BackColor    = System.Drawing.Color.FromArgb(51, 68, 100);
        stBar.SizingGrip   = false;
        lblStatus.ForeColor = System.Drawing.Color.White;
        lblStatus.Font     = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Z-order: Fill(splitMain) → Top(pnlSearch) → Top(tsMain) → Bottom(stBar) ──
        Controls.Add(splitMain);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false);
        PerformLayout();

        try
        {
            // Any exception from this assignment is ignored, leaving the split container's default
            // distance.
            splitMain.SplitterDistance = (int)Math.Round(ClientSize.Width * 0.62);
        }
        catch { }
    }

    // ── 헬퍼 ──
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text        = text,
            Font        = _lblFont,
            AutoSize    = false,
            ForeColor   = System.Drawing.Color.FromArgb(40, 60, 100),
            TextAlign   = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor   = System.Drawing.Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Width is the measured text width plus 14 pixels of padding, and the height is fixed at
        // 20.
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text        = text,
            Font        = _lblFont,
            AutoSize    = false,
            ForeColor   = System.Drawing.Color.FromArgb(50, 60, 80),
            TextAlign   = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor   = System.Drawing.Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Fixed width, so each header spans exactly the block of inputs under it.
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        // All input boxes share the 24-pixel height that lines up with the 22-pixel headers above
        // them.
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _ctlFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = System.Drawing.Color.White;
        tb.TextAlign   = HorizontalAlignment.Left;
    }

    private static void StyleTxt(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _ctlFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = System.Drawing.Color.White;
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font          = _ctlFont;
        // DropDownList stops free typing, so Text is always one of the items that CodeOf and Val0
        // parse.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button btn, int x, int y)
    {
        // TabStop is off, so Tab moves between inputs and skips the picker buttons.
        btn.Text        = "📅";
        btn.SetBounds(x, y, 34, 26);
        btn.FlatStyle   = FlatStyle.Flat;
        btn.BackColor   = System.Drawing.Color.FromArgb(60, 80, 120);
        btn.ForeColor   = System.Drawing.Color.White;
        btn.Font        = new System.Drawing.Font("Segoe UI Symbol", 10f, System.Drawing.FontStyle.Regular);
        btn.Cursor      = Cursors.Hand;
        btn.TabStop     = false;
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor          = System.Drawing.Color.White;
        g.BorderStyle              = BorderStyle.None;
        g.RowHeadersVisible        = false;
        // Users cannot add or delete rows; only code fills these grids.
        g.AllowUserToAddRows       = false;
        g.AllowUserToDeleteRows    = false;
        g.SelectionMode            = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect              = false;
        g.Font                     = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        g.GridColor                = System.Drawing.Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode      = DataGridViewAutoSizeColumnsMode.None;
        // Custom header colors are drawn only when visual styles are off for headers.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight      = 28;
        g.RowTemplate.Height       = 24;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor  = System.Drawing.Color.FromArgb(51, 68, 100);
        hs.ForeColor  = System.Drawing.Color.White;
        hs.Font       = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
        hs.Alignment  = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width,
        System.Drawing.ContentAlignment align)
    {
        DataGridViewContentAlignment al;
        // Only MiddleCenter and MiddleRight are mapped; every other ContentAlignment becomes
        // MiddleLeft.
        switch (align)
        {
            case System.Drawing.ContentAlignment.MiddleCenter: al = DataGridViewContentAlignment.MiddleCenter; break;
            case System.Drawing.ContentAlignment.MiddleRight:  al = DataGridViewContentAlignment.MiddleRight;  break;
            default:                                             al = DataGridViewContentAlignment.MiddleLeft;    break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText       = text,
            Width            = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = al, ForeColor = System.Drawing.Color.Black }
        };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, System.Drawing.Color bg)
    {
        btn.Text         = txt;
        // AutoSize is off, so the fixed 108×36 size applies to every toolbar button.
        btn.AutoSize     = false;
        btn.Size         = new System.Drawing.Size(108, 36);
        btn.Font         = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        btn.ForeColor    = System.Drawing.Color.White;
        btn.BackColor    = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    /// <summary>
    /// Gives the gradient begin, middle and end and the border the same color as tsMain's
    /// background, so the professional renderer draws a flat strip with no gradient or border.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override System.Drawing.Color ToolStripGradientBegin  => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripGradientEnd    => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripBorder         => System.Drawing.Color.FromArgb(51, 68, 100);
    }
}
