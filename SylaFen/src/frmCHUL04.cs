/*
 * Shows one department's delivery sheet for a day: item lines from WJ120 grouped under customer
 * header rows, filtered by delivery date, department, order class and round (prtchul_120). The
 * date boxes and the department and order-class combos feed ReloadChasu, which refills the round
 * combo from the rounds present in WJ120 for that date; picking a round runs ProSearch. ProPrint
 * prints the grid, records a print count and round in WJ126, and when round 0 is selected moves
 * the WJ120 rows that have no round yet into a new round. The _loadingCbo flag mutes the
 * combo-change handlers while lists are refilled, and the window bounds are kept in the
 * current-user registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Contracts;
using WinColors = System.Drawing.Color;
using ThisVB  = Microsoft.VisualBasic.Interaction;
using ThisStr = Microsoft.VisualBasic.Strings;

namespace SylaFen
{
    /// <summary>배송장(부서).
    /// 부서별 배송 물량(품목·수량)을 조회 후 인쇄하고 WJ126/WJ120 차수를 배정(출고지시).
    /// </summary>
    [DesignerGenerated]
    public class frmCHUL04 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the
        /// form's left, top, width and height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL04";
        /// <summary>
        /// Set only in Form_Shown; until then Form_Resize skips saving, so the resizes made during
        /// construction and by RestoreSettings' SetBounds do not overwrite the stored bounds.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// True while a combo is being cleared and refilled; the three SelectedIndexChanged
        /// handlers return at once, so filling a list triggers neither ReloadChasu nor ProSearch.
        /// </summary>
        private bool _loadingCbo = false;
        /// <summary>
        /// Static fonts shared by every instance: _lblFont for header labels, _tbFont for the date
        /// boxes and combos.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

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
        private ComboBox cboOrGb;
        private ComboBox cboChasu;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl builds every control; it must
        /// run before the handlers below, which all touch those controls.
        /// </summary>
        public frmCHUL04()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        /// <summary>
        /// Order matters: LoadCombos ends by calling ReloadChasu, which reads the date that
        /// InitDefaults has just written, so swapping the calls would look up rounds for empty date
        /// boxes.
        /// </summary>
        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); InitDefaults(); LoadCombos(); }
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtYY.Focus(); }
        /// <summary>
        /// Bounds are not saved while minimized, so the minimized size and position are never
        /// stored; the menu tab is removed only when the MDI parent is a frmMain.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (this.WindowState != FormWindowState.Minimized) SaveSettings(); (this.MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL04"); }
        /// <summary>
        /// Every resize after the form is shown writes the bounds again, unless the form is
        /// minimized.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        { if (!_formShown) return; if (this.WindowState == FormWindowState.Minimized) return; SaveSettings(); }

        /// <summary>
        /// Esc closes and F6 runs the search from anywhere on the form; returning true consumes the
        /// key so no control also handles it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6) { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 초기화 ──────────────────────────────────────────────
        private void InitDefaults()
        {
            DateTime t = DateTime.Now;
            txtYY.Text = t.ToString("yyyy");
            txtMM.Text = t.ToString("MM");
            txtDD.Text = t.ToString("dd");
        }

        // ── 영업부서/주문구분/차수 콤보 ──────────────────────────
        private void LoadCombos()
        {
            _loadingCbo = true;
            cboBuse.Items.Clear(); cboBuse.Items.Add("");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    var rows = conn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' " +
                        "ORDER BY code_010 ASC", new { S = AppGlobals.SaupCd });
                    // Code and name are joined with one space; CodeOf later takes the text before
                    // the first space as the department code.
                    foreach (var r in rows)
                        cboBuse.Items.Add((r.code_010 + " " + r.name_010).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL04.LoadCombos.buse", ex); }
            // Index 0 is the blank entry; selecting it here does not reload rounds because
            // _loadingCbo is still true.
            cboBuse.SelectedIndex = 0;

            cboOrGb.Items.Clear(); cboOrGb.Items.Add("");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The combo keeps names only, and ProSearch and ProPrint compare that name
                    // text with orgb_020; names are ordered by their smallest code.
                    var names = conn.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE gubun_010='O' " +
                        "GROUP BY name_010 ORDER BY MIN(code_010) ASC", new { S = AppGlobals.SaupCd });
                    foreach (string n in names)
                        if (SS(n).Length > 0) cboOrGb.Items.Add(SS(n));
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL04.LoadCombos.orgb", ex); }
            cboOrGb.SelectedIndex = 0;

            _loadingCbo = false;
            ReloadChasu();
        }

        private void cboBuse_SelectedIndexChanged(object sender, EventArgs e) { if (_loadingCbo) return; ReloadChasu(); }
        private void cboOrGb_SelectedIndexChanged(object sender, EventArgs e) { if (_loadingCbo) return; ReloadChasu(); }
        private void cboChasu_SelectedIndexChanged(object sender, EventArgs e) { if (_loadingCbo) return; ProSearch(); }

        /// <summary>
        /// Lists the distinct rounds found in WJ120 for the date, limited to the department through
        /// the customer's buse_030 in WJ030, highest first, then a trailing blank. The previous
        /// choice is kept when it still exists. Because _loadingCbo is set throughout, changing the
        /// selection here never starts a search.
        /// </summary>
        private void ReloadChasu()
        {
            _loadingCbo = true;
            // Captured before Clear, which empties the combo's text.
            string prev = cboChasu.Text ?? "";
            cboChasu.Items.Clear();

            string ymd = Ymd8();
            // Empty when the blank department is chosen, which drops the department condition
            // below.
            string buse = CodeOf(cboBuse);
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sb = new StringBuilder();
                    sb.Append("SELECT DISTINCT t.prtchul_120 FROM WJ120 t INNER JOIN WJ030 c ");
                    sb.Append("ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
                    sb.Append("WHERE t.ymd_120 = @Y ");
                    if (buse.Length > 0) sb.Append("AND c.buse_030 = @BUSE ");
                    sb.Append("ORDER BY t.prtchul_120 DESC");
                    var rows = conn.Query<int?>(sb.ToString(), new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse });
                    // A NULL round is shown as "0", the same value ValI returns for the blank
                    // entry.
                    foreach (var r in rows) cboChasu.Items.Add((r ?? 0).ToString());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL04.ReloadChasu", ex); }
            // The blank entry is always appended, even after a query error, so the list is never
            // empty; choosing it makes ValI return 0 and the search shows rows with prtchul_120 =
            // 0.
            cboChasu.Items.Add("");

            // Example: previous "2", new rounds 3,1,0 → items "3","1","0","" and "2" is gone, so
            // index 0 ("3") is chosen. A blank previous value also falls to index 0, the highest
            // round.
            if (prev.Length > 0 && cboChasu.Items.Contains(prev)) cboChasu.Text = prev;
            else if (cboChasu.Items.Count > 0) cboChasu.SelectedIndex = 0;

            _loadingCbo = false;
        }

        // ── 달력 팝업 ────────────────────────────────────────────
        private void btnDtPick_Click(object sender, EventArgs e)
        {
            // The picker writes the chosen date into the three boxes; rounds are then recomputed
            // for it, but no search runs because ReloadChasu mutes the handlers.
            SaleReportHelper.ShowDatePicker(btnDtPick, txtYY, txtMM, txtDD);
            ReloadChasu();
        }

        // ── 날짜 Enter 이동 ─────────────────────────────────────
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) { ReloadChasu(); cboBuse.Focus(); }
        }
        /// <summary>
        /// SelectAll is posted with BeginInvoke so it runs after the focus change has been
        /// processed rather than inside the Enter event.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e)
        { if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll())); }

        // ── 조회 ────────────────────────────────────────────────
        private void ProSearch()
        {
            string ymd = Ymd8();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("배송일자를 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string buse  = CodeOf(cboBuse);
            string orgb  = SS(cboOrGb.Text);
            // Blank or non-numeric round text becomes 0, so the search then lists rows not yet
            // assigned to a round.
            int    chasu = ValI(cboChasu.Text);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before querying, so an error leaves it empty rather than
                // showing the previous result.
                dgv.Rows.Clear();

                var sb = new StringBuilder();
                sb.Append("SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, ");
                sb.Append("       j.unit_020, j.danwi_020, t.totqty_120 AS eaqty_120, t.seq_120 ");
                sb.Append("  FROM WJ120 t ");
                sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
                sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
                sb.Append(" WHERE t.ymd_120 = @Y ");
                sb.Append("   AND t.prtchul_120 = @CHASU ");
                // The department is matched through the customer's buse_030, as in ReloadChasu, so
                // the round list and the result agree.
                if (buse.Length > 0) sb.Append(" AND c.buse_030 = @BUSE ");
                if (orgb.Length > 0) sb.Append(" AND j.orgb_020 = @ORGB ");
                sb.Append(" ORDER BY t.custcd_120 ASC, j.jpnm_020 ASC");

                // One parameter object serves every filter combination; BUSE and ORGB are only
                // referenced when their condition was appended.
                var p = new { S = AppGlobals.SaupCd, Y = ymd, CHASU = chasu,
                              BUSE = buse, ORGB = orgb };
                int    cnt  = 0;
                decimal sum = 0;

                using (var conn = DbHelper.GetMainConnection())
                {
                    var rows = conn.Query<DeliverLine>(sb.ToString(), p);
                    // Rows arrive sorted by customer code, so a header is added whenever the code
                    // changes. Example: rows for A, A, B → header A, two items, header B, one
                    // item; cnt = 3.
                    string lastKey = null;
                    foreach (var row in rows)
                    {
                        string cust = SS(row.custcd_120);
                        if (lastKey == null || lastKey != cust)
                        {
                            AddCustHeader(SS(row.sangho_030));
                            lastKey = cust;
                        }
                        // A NULL quantity counts as 0 in the sum and FmtN shows it as an empty
                        // cell.
                        decimal eaqty = row.eaqty_120 ?? 0m;
                        dgv.Rows.Add(SS(row.jpcd_120), SS(row.jpnm_020),
                                     SS(row.unit_020), FmtN(eaqty),
                                     SS(row.danwi_020));
                        sum += eaqty;
                        cnt++;
                    }
                }

                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건  /  배송일 {ymd}  /  수량합 {sum:#,##0}";
                if (cnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL04.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and on error, so the grid layout and the cursor are always
                // restored.
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds a customer header row with the name in the item-name column and the other cells
        /// blank, styled bold on light blue. These rows are ordinary grid rows, so they count in
        /// dgv.Rows.Count, which ProPrint and btnExcel_Click check.
        /// </summary>
        private void AddCustHeader(string sangho)
        {
            int ri = dgv.Rows.Add("", sangho, "", "", "");
            var s = dgv.Rows[ri].DefaultCellStyle;
            s.BackColor = WinColors.FromArgb(232, 240, 252);
            s.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            s.ForeColor = WinColors.Black;
        }

        // ── SEP020 권한 체크 ──
        private static bool ChkSep020(int gubun)
        {
            // Trimmed and upper-cased only for this comparison; the query below uses
            // AppGlobals.EmpCd as it stands.
            string emp = AppGlobals.EmpCd.Trim().ToUpper();
            if (emp == "QUATAFEN" || emp == "1000") return true;
            string col = gubun switch
            {
                1 => "magam_020",
                2 => "junsave_020",
                3 => "junprt_020",
                4 => "outsave_020",
                5 => "outprt_020",
                6 => "segum_020",
                _ => null
            };
            if (col == null) return false;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    int? val = conn.ExecuteScalar<int?>(
                        "SELECT " + col + " FROM SEP020 WHERE sacd_020=@C",
                        new { C = AppGlobals.EmpCd });
                    return val == 1;
                }
            }
            catch { return false; }
        }

        // ── 인쇄 (출고지시: 인쇄 후 WJ126 차수 배정) ──
        private void ProPrint()
        {
            string ymd  = Ymd8();
            if (!IsYmd8(ymd)) { MessageBox.Show("배송일자를 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            string buse = CodeOf(cboBuse);
            if (buse.Length == 0)
            { MessageBox.Show("영업부서를 선택하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            // The count includes customer header rows, so any search that returned data passes.
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", this.Text); return; }

            int chasu = ValI(cboChasu.Text);
            string orgb = SS(cboOrGb.Text);

            try
            {
                if (!ChkSep020(5)) // 권한 없을 경우 이미 출고지시했는지 확인
                {
                    using (var conn = DbHelper.GetMainConnection())
                    {
                        // Dapper's ExecuteScalar<int> gives 0 when there is no row or the value is
                        // NULL, so a round never printed is allowed through.
                        int cn0 = conn.ExecuteScalar<int>(
                            "SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, C = chasu });
                        if (cn0 >= 1)
                        {
                            MessageBox.Show("이미 출고지시한 자료입니다. 다시 출력 할 수 없습니다.",
                                this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                // Printing happens before any database write; if PrintGrid throws, the outer catch
                // runs and nothing is recorded.
                GridReportHelper.PrintGrid(this, dgv, "배송장", BuildCond());

                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string un  = AppGlobals.EmpCd;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Next print count is the highest print_126 for the date and department across
                    // all rounds plus one. Example: max 2 → 3; no rows → MAX is NULL, read as 0 →
                    // 1.
                    int cn = conn.ExecuteScalar<int>(
                        "SELECT MAX(print_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse }) + 1;

                    // Round 0 asks for a new round, one above the highest chasu_126 for the date
                    // and department (rounds 1 and 2 exist → 3; none → 1); any other round is
                    // reprinted under its own number.
                    int ch = chasu == 0
                        ? conn.ExecuteScalar<int>(
                            "SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse }) + 1
                        : chasu;

                    // Updates the WJ126 row for round ch; a new round normally has no row yet, so
                    // upd is 0 and the INSERT below creates it.
                    int upd = conn.Execute(
                        "UPDATE WJ126 SET chasu_126=@CH, print_126=@PR, sys_delete=@U, sys_update=@T " +
                        " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@CH",
                        new { SAUP = AppGlobals.SaupCd, CH = ch, PR = cn, U = un, T = now,
                              Y = ymd, B = buse });
                    // The inserted row has an empty customer code and takes the current timestamp
                    // in all three sys_ time columns.
                    if (upd <= 0)
                        conn.Execute(
                            "INSERT INTO WJ126 " +
                            " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126,  " +
                            "  sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@SAUP,@Y, @B, '', @CH, @PR, @U, @T, @T, @T)",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CH = ch, PR = cn,
                                  U = un, T = now });

                    // Only rows still at prtchul_120=0 are moved into the new round. Rows already
                    // assigned to a round are never renumbered. The department is the customer's
                    // (buse_030), as in the search.
                    if (chasu == 0)
                        conn.Execute(
                            "UPDATE WJ120 SET prtchul_120=@CH, sys_delete=@U, sys_update=@T " +
                            " WHERE ymd_120=@Y AND custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030=@S AND buse_030=@B) AND prtchul_120=0" +
                            (orgb.Length > 0 ? " AND jpcd_120 IN (SELECT jpcd_020 FROM WJ020 WHERE orgb_020=@ORGB)" : ""),
                            new { CH = ch, U = un, T = now, Y = ymd, S = AppGlobals.SaupCd, B = buse, ORGB = orgb });

                    // Shows the round used and the print count just stored.
                    lblStatus.Text = $"  출고지시 완료 — 차수 {ch} / 출력 {cn}회  /  배송일 {ymd}";
                }

                // Reloads the rounds so a newly created round appears in the combo.
                ReloadChasu();

                // After a new round, the combo is set to the highest WJ126 round for the date and
                // department. With a DropDownList, setting Text selects a matching item if one
                // exists; _loadingCbo is false here, so that selection change runs ProSearch on
                // the new round. Errors are ignored because the order has already been recorded.
                if (chasu == 0)
                {
                    try
                    {
                        using (var conn = DbHelper.GetMainConnection())
                        {
                            // MAX returns NULL when no WJ126 row exists, so the nullable read
                            // falls back to 0.
                            int last = conn.ExecuteScalar<int?>(
                                "SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B",
                                new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse }) ?? 0;
                            cboChasu.Text = last.ToString();
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL04.ProPrint", ex);
                MessageBox.Show("출고지시 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        /// <summary>
        /// Asks for confirmation first, because ProPrint also writes rounds and print counts to the
        /// database.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("출고지시(출력) 하겠습니까?", this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProPrint();
        }

        /// <summary>
        /// Exports the grid as it stands, header rows included; the title carries the eight-digit
        /// date from Ymd8.
        /// </summary>
        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
            GridReportHelper.ExcelExport(this, dgv, "배송장 " + Ymd8(), BuildCond(), "");
        }

        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 공통 헬퍼 ────────────────────────────────────────────
        private string BuildCond()
        {
            var parts = new List<string>();
            parts.Add($"배송일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            if (CodeOf(cboBuse).Length > 0)    parts.Add("영업부서 : " + cboBuse.Text.Trim());
            if (SS(cboOrGb.Text).Length > 0)   parts.Add("주문구분 : " + cboOrGb.Text.Trim());
            if (SS(cboChasu.Text).Length > 0)  parts.Add("차수 : " + cboChasu.Text.Trim());
            return "[ " + string.Join("   ", parts) + " ]";
        }
        /// <summary>
        /// Left-pads each part with zeros: month "5" → "05", an empty year → "0000", which IsYmd8
        /// then rejects. Padding never truncates, so a three-digit month gives nine or more
        /// characters and also fails IsYmd8.
        /// </summary>
        private string Ymd8() =>
            txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');

        // "CODE 명칭" → "CODE"
        private static string CodeOf(ComboBox cbo)
        {
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int i = s.IndexOf(' ');
            return (i > 0 ? s.Substring(0, i) : s).Trim();
        }
        private static string SS(string s) => (s ?? "").Trim();
        /// <summary>
        /// Blank or non-numeric text gives 0.
        /// </summary>
        private static int ValI(string s) => int.TryParse(SS(s), out int v) ? v : 0;
        /// <summary>
        /// Accepts exactly eight digits forming a real calendar date, so month 13 or day 31 of a
        /// 30-day month is rejected.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        /// <summary>
        /// Zero becomes an empty string; other values get thousands separators and at most two
        /// decimals, e.g. 1234.5 → "1,234.5".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // ── 레지스트리 저장 / 복원 ────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    k.SetValue("FORM_LEFT",   this.Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP",    this.Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH",  this.Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }
        /// <summary>
        /// On the first run no key exists and the designer size 980×720 stays. Stored width and
        /// height are raised to MinimumSize (900×640), e.g. a stored width of 800 → 900; position
        /// is restored as stored, and read errors are ignored.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    int w = Convert.ToInt32(k.GetValue("FORM_WIDTH",  980));
                    int h = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 720));
                    int l = Convert.ToInt32(k.GetValue("FORM_LEFT",   50));
                    int t = Convert.ToInt32(k.GetValue("FORM_TOP",    50));
                    this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
                }
            }
            catch { }
        }

        // ══════════════════════════════════════════════════════════
        // UI 생성
        // ══════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            this.tsMain      = new ToolStrip();
            this.btnSearch   = new ToolStripButton();
            this.btnPrint    = new ToolStripButton();
            this.btnExcel    = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose    = new ToolStripButton();
            this.pnlSearch   = new Panel();
            this.txtYY       = new TextBox();
            this.txtMM       = new TextBox();
            this.txtDD       = new TextBox();
            this.btnDtPick   = new Button();
            this.cboBuse     = new ComboBox();
            this.cboOrGb     = new ComboBox();
            this.cboChasu    = new ComboBox();
            this.dgv         = new DataGridView();
            this.stBar       = new StatusStrip();
            this.lblStatus   = new ToolStripStatusLabel();

            // ── 이벤트 ──
            this.btnSearch.Click     += btnSearch_Click;
            this.btnPrint.Click      += btnPrint_Click;
            this.btnExcel.Click      += btnExcel_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click      += btnClose_Click;
            this.txtYY.KeyDown += ymd_KeyDown; this.txtYY.Enter += txt_Enter;
            this.txtMM.KeyDown += ymd_KeyDown; this.txtMM.Enter += txt_Enter;
            this.txtDD.KeyDown += ymd_KeyDown; this.txtDD.Enter += txt_Enter;
            this.btnDtPick.Click += btnDtPick_Click;
            this.cboBuse.SelectedIndexChanged  += cboBuse_SelectedIndexChanged;
            this.cboOrGb.SelectedIndexChanged  += cboOrGb_SelectedIndexChanged;
            this.cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;

            this.SuspendLayout();

            // ── 폼 ──
            this.Text      = "배송장(부서)";
            this.Tag       = "FRMCHUL04";
            this.BackColor = WinColors.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(900, 640);
            this.KeyPreview = true;
            this.Size      = new Size(980, 720);

            // ── 툴바 ──
            this.tsMain.BackColor = WinColors.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.Renderer  = new DarkRenderer();
            SetTsBtn(this.btnSearch,     "조회(F6)", WinColors.FromArgb(0, 100, 180));
            SetTsBtn(this.btnPrint,      "출고지시", WinColors.FromArgb(180, 90, 30));
            SetTsBtn(this.btnExcel,      "엑셀",     WinColors.FromArgb(0, 130, 80));
            SetTsBtn(this.btnPrintSetup, "설정",     WinColors.FromArgb(80, 90, 120));
            SetTsBtn(this.btnClose,      "종료(ESC)", WinColors.FromArgb(180, 60, 60));
            this.tsMain.Items.AddRange(new ToolStripItem[]
            {
                this.btnSearch, new ToolStripSeparator(),
                this.btnPrint, this.btnPrintSetup, this.btnExcel, new ToolStripSeparator(),
                this.btnClose
            });

            // ── 검색 패널 ──
            this.pnlSearch.Dock      = DockStyle.Top;
            this.pnlSearch.Height    = 48;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 배송일 (YYYY-MM-DD + 달력)
            AddHdr(this.pnlSearch, "배송일", 2, 1, 152);
            // StyleNum sets left alignment, so the centre alignment below must come after these
            // calls.
            StyleNum(this.txtYY,  2, 23, 52);
            StyleNum(this.txtMM, 54, 23, 36);
            StyleNum(this.txtDD, 90, 23, 36);
            this.txtYY.TextAlign = HorizontalAlignment.Center;
            this.txtMM.TextAlign = HorizontalAlignment.Center;
            this.txtDD.TextAlign = HorizontalAlignment.Center;
            this.btnDtPick.SetBounds(126, 23, 28, 26);
            this.btnDtPick.Text = "▼";
            this.btnDtPick.Font = new Font("굴림", 9f, FontStyle.Bold);
            this.btnDtPick.FlatStyle = FlatStyle.Flat;

            // 영업부서
            AddHdr(this.pnlSearch, "영업부서", 154, 1, 170);
            StyleCbo(this.cboBuse, 154, 23, 170);

            // 주문구분
            AddHdr(this.pnlSearch, "주문구분", 324, 1, 130);
            StyleCbo(this.cboOrGb, 324, 23, 130);

            // 차수
            AddHdr(this.pnlSearch, "차수", 454, 1, 70);
            StyleCbo(this.cboChasu, 454, 23, 70);

            // The header labels were already added by AddHdr; these inputs sit in the row below
            // them at y = 23.
            this.pnlSearch.Controls.AddRange(new Control[]
            {
                this.txtYY, this.txtMM, this.txtDD, this.btnDtPick,
                this.cboBuse, this.cboOrGb, this.cboChasu
            });

            // ── 그리드 ──
            ConfigGrid(this.dgv);
            // Five read-only columns: item code, name, spec, quantity and unit; ProSearch and
            // AddCustHeader add rows with exactly five values in this order.
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.Columns.Add(NewCol("품번", 110, System.Drawing.ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("품명", 320, System.Drawing.ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("규격", 130, System.Drawing.ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("수량", 110, System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("단위",  80, System.Drawing.ContentAlignment.MiddleCenter));
            this.dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            foreach (DataGridViewColumn gc in this.dgv.Columns)
            {
                // Sorting is disabled because sorting would pull item rows away from their
                // customer header rows.
                gc.SortMode = DataGridViewColumnSortMode.NotSortable;
                gc.ReadOnly = true;
            }

            // ── 상태바 ──
            this.stBar.BackColor  = WinColors.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = WinColors.White;
            this.lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            this.lblStatus.AutoSize  = true;
            this.lblStatus.Spring    = true;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // ── 컨트롤 순서 ──
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);

            // Attached last, once all three date boxes exist.
            DateInputFormatter.Attach(this.txtYY, this.txtMM, this.txtDD);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ── UI 헬퍼 ──────────────────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = WinColors.FromArgb(40, 60, 100),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = WinColors.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        /// <summary>
        /// Header label with a fixed width, matching the input placed under it, e.g. 170 for the
        /// department combo.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = WinColors.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = WinColors.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 26);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = WinColors.White;
            tb.TextAlign   = HorizontalAlignment.Left;
        }
        /// <summary>
        /// DropDownList stops typing, so cboChasu.Text can only hold a listed value; setting Text
        /// in ProPrint selects an item only when that value is in the list.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 26);
            cbo.Font          = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        /// <summary>
        /// Grid setup: read-only, single full-row selection, no row headers, no user add or delete,
        /// and fixed 28-pixel headers and 24-pixel rows.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor  = WinColors.White;
            g.BorderStyle      = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows    = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode    = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect      = false;
            g.ReadOnly         = true;
            g.Font             = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor        = WinColors.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height  = 24;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = WinColors.FromArgb(51, 68, 100);
            hs.ForeColor = WinColors.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = WinColors.FromArgb(248, 250, 253);
        }
        /// <summary>
        /// Maps the drawing alignment to the grid's; anything other than MiddleCenter or
        /// MiddleRight becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            var ca = align switch
            {
                System.Drawing.ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                System.Drawing.ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = ca, ForeColor = System.Drawing.Color.Black };
            return col;
        }
        /// <summary>
        /// Gives every toolbar button a fixed 108×36 size, white bold text and its own background
        /// colour.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, WinColors bg)
        {
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(108, 36); btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = System.Drawing.Color.White; btn.BackColor = bg; btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        /// <summary>
        /// Disposes components when set, and base.Dispose always runs through the finally block.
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
        /// Professional renderer driven by DarkColors, so the toolbar is drawn in one flat colour.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// Gradient begin, middle and end and the border all use tsMain's background colour, so no
        /// gradient or contrasting border shows.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override WinColors ToolStripGradientBegin  => WinColors.FromArgb(51, 68, 100);
            public override WinColors ToolStripGradientMiddle => WinColors.FromArgb(51, 68, 100);
            public override WinColors ToolStripGradientEnd    => WinColors.FromArgb(51, 68, 100);
            public override WinColors ToolStripBorder         => WinColors.FromArgb(51, 68, 100);
        }

        /// <summary>
        /// Dapper maps result columns to these properties by name, so eaqty_120 must match the
        /// alias given to totqty_120 in ProSearch's query.
        /// </summary>
        private class DeliverLine
        {
            public string  custcd_120 { get; set; }
            public string  sangho_030 { get; set; }
            public string  jpcd_120   { get; set; }
            public string  jpnm_020   { get; set; }
            public string  unit_020   { get; set; }
            public string  danwi_020  { get; set; }
            public decimal? eaqty_120 { get; set; }
            public int?    seq_120    { get; set; }
        }
    }
}
