/*
 * Lists one day's WJ120 lines, joined to WJ020 and WJ030, in a four-column read-only grid for a
 * chosen date, cboBuse code, optional cboCar code and chasu, and can print the result. On load it
 * restores the window bounds from the registry, fills in today's date and fills cboBuse and cboCar
 * from WJ010. It then calls ReloadChasu, which lists the distinct chasu values that exist for that
 * date. The shared _loadingCbo flag keeps the SelectedIndexChanged handlers quiet while a combo is
 * being refilled, so choosing a chasu by hand starts a search and refilling the combo does not.
 * btnPrintOnly prints the grid as it is. ProPrint also checks a print flag in WJ126 and then sets
 * it. The window bounds are written back to the registry on resize and on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    public class frmCHUL17 : Form
    {
        /// <summary>
        /// All controls and their handlers are built in InitializeComponent_Impl. Load, Shown,
        /// FormClosed and Resize are wired only after that, so the load sequence always finds the
        /// controls in place.
        /// </summary>
        public frmCHUL17()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Key under HKEY_CURRENT_USER that holds the window position and size. SaveSettings writes
        /// it and RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL17";
        /// <summary>
        /// Becomes true on the first Shown. Resize events raised before then, including the one
        /// from RestoreSettings' SetBounds during Load, are ignored so they don't write bounds back
        /// to the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Set while combo items are being rebuilt. Clearing a combo or setting its SelectedIndex
        /// would otherwise fire ReloadChasu or ProSearch partway through the rebuild.
        /// </summary>
        private bool _loadingCbo;

        /// <summary>배송부서 콤보</summary>
        private ComboBox cboCar;
        private ToolStripButton btnPrintOnly;

        private IContainer components;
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
        private ComboBox cboChasu;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Shared by AddHdr, StyleNum and StyleCbo. Because the fonts are static they are created
        /// once for all instances of the form.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10, FontStyle.Bold);

        /// <summary>
        /// The order matters: LoadCombos ends in ReloadChasu, which reads the date boxes, so
        /// InitDefaults must fill them first.
        /// </summary>
        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); InitDefaults(); LoadCombos(); }
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtYY.Focus(); }
        /// <summary>
        /// Bounds are saved only when the form isn't minimized, so a minimized position is never
        /// stored. The ?. makes the tab removal do nothing when the form has no frmMain MDI parent.
        /// The key matches the form's Tag.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL17"); }
        /// <summary>
        /// Saves the bounds on every resize once the form is shown, unless the form is minimized.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }
        /// <summary>
        /// Runs before the focused control sees the key. Returning true consumes Escape and F6, so
        /// a combo or text box never receives them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6) { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 콤보 / 차수 ──────────────────────────────────────────────
        private void InitDefaults()
        {
            // Splits today into a four-digit year and two-digit month and day, the form Ymd8
            // expects.
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// Each item reads "code name", trimmed, so CodeOf can recover the code as the text before
        /// the first space. Both queries filter WJ010 on AppGlobals.SaupCd, with gubun_010 'P' for
        /// cboBuse and 'C' for cboCar. If a query fails, the error is logged and the combo keeps
        /// only its first item.
        /// </summary>
        private void LoadCombos()
        {
            // Setting cboBuse.SelectedIndex below would otherwise call ReloadChasu before cboCar
            // is filled. ReloadChasu runs once at the end instead.
            _loadingCbo = true;

            // 영업부서: 코드 P (WHERE gubun_010='P')
            cboBuse.Items.Clear();
            // Index 0 is blank. CodeOf returns "" for it, so searches and the chasu list apply no
            // cboBuse filter.
            cboBuse.Items.Add("");
            try
            {
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    foreach (var r in cn.Query(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010 ASC",
                        new { S = AppGlobals.SaupCd }).AsList())
                        cboBuse.Items.Add((r.code_010 + " " + (r.name_010 ?? "")).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL17.LoadCombos.buse", ex); }
            // Index 0 always exists because it was added before the query, even when the query
            // failed.
            cboBuse.SelectedIndex = 0;

            // 배송부서: 코드 C, "(전체)" 선두
            cboCar.Items.Clear();
            // Index 0 means no filter. GetCarCd tests the index rather than the text, because
            // CodeOf("(전체)") finds no space and would return the whole label as a code.
            cboCar.Items.Add("(전체)");
            try
            {
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    foreach (var r in cn.Query(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010 ASC",
                        new { S = AppGlobals.SaupCd }).AsList())
                        cboCar.Items.Add((r.code_010 + " " + (r.name_010 ?? "")).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL17.LoadCombos.car", ex); }
            cboCar.SelectedIndex = 0;

            _loadingCbo = false;
            ReloadChasu();
        }

        /// <summary>배송부서 코드 — "(전체)" 이면 공란(조회는 AND 조건 생략)</summary>
        private string GetCarCd()
        {
            // Returns "" for index 0 or for no selection, so callers leave out the car_030
            // condition.
            return (cboCar != null && cboCar.SelectedIndex > 0) ? CodeOf(cboCar) : "";
        }

        /// <summary>
        /// A new cboBuse choice only rebuilds the chasu list. It doesn't search.
        /// </summary>
        private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            ReloadChasu();
        }
        /// <summary>
        /// A chasu chosen by the user searches at once. Choosing the trailing blank item searches
        /// with no chasu filter.
        /// </summary>
        private void cboChasu_SelectedIndexChanged(object sender, EventArgs e) { if (_loadingCbo) return; ProSearch(); }

        /// <summary>DISTINCT 차수를 내림차순 콤보에 채우고, 이전 선택값이 있으면 복원, 없으면 맨 위(최대 차수) 선택.</summary>
        private void ReloadChasu()
        {
            // Keeps Items.Clear and the SelectedIndex set below from starting ProSearch, so a
            // reload never triggers a search by itself.
            _loadingCbo = true;
            // Read before Clear, because clearing the items also clears the text.
            string prev = cboChasu.Text ?? "";
            cboChasu.Items.Clear();

            // The list depends only on the date and the optional cboBuse code. cboCar doesn't
            // narrow it.
            string ymd = Ymd8();
            string buse = CodeOf(cboBuse);
            try
            {
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    var sb = new StringBuilder();
                    sb.Append("SELECT DISTINCT t.chasu_120 FROM WJ120 t INNER JOIN WJ030 c ");
                    sb.Append("ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
                    sb.Append("WHERE t.ymd_120 = @Y ");
                    if (buse.Length > 0) sb.Append("AND t.buse_120 = @BUSE ");
                    sb.Append("ORDER BY t.chasu_120 DESC");

                    // A NULL chasu shows as "0", which matches ProSearch's ISNULL(t.chasu_120, 0)
                    // = @CH. For example, values 3, 1 and NULL give the items "3", "1", "0",
                    // because SQL Server sorts NULL last in a descending order.
                    foreach (int? ch in cn.Query<int?>(sb.ToString(), new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse }).AsList())
                        cboChasu.Items.Add(ch.GetValueOrDefault(0).ToString());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL17.ReloadChasu", ex); }

            // The blank item is always last. Choosing it means ProSearch adds no chasu condition
            // and ProPrint keys on chasu 0.
            cboChasu.Items.Add("");   // 빈 항목

            // The old choice comes back only if it is still listed. Otherwise index 0 is chosen,
            // which is the highest chasu, or the blank item when the query returned nothing or
            // failed. Because the blank item is always present, the else branch always has
            // something to select.
            if (prev.Length > 0 && cboChasu.Items.Contains(prev)) cboChasu.Text = prev;
            else if (cboChasu.Items.Count > 0) cboChasu.SelectedIndex = 0;

            _loadingCbo = false;
        }

        /// <summary>
        /// The picker writes into the three date boxes, so the chasu list is rebuilt for the new
        /// date.
        /// </summary>
        private void btnDtPick_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnDtPick, txtYY, txtMM, txtDD);
            ReloadChasu();
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves the focus YY → MM → DD. SuppressKeyPress stops the key from also
            // reaching the text box. Focus changes don't change sender, so only one of the
            // branches below runs.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (ReferenceEquals(sender, txtYY)) { txtMM.Focus(); txtMM.SelectAll(); }
            if (ReferenceEquals(sender, txtMM)) { txtDD.Focus(); txtDD.SelectAll(); }
            // Leaving the date fields refreshes the chasu list for the finished date before the
            // focus moves on.
            if (ReferenceEquals(sender, txtDD)) { ReloadChasu(); cboBuse.Focus(); }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is deferred until the focus change has finished. A mouse click that gives
            // focus would otherwise undo the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ── 조회: dv01 (주문내역) ───────────────────────────────────
        private void ProSearch()
        {
            // The date is checked first. IsYmd8 rejects impossible dates such as month 13 or day
            // 31 in a 30-day month, and rejects parts longer than their width.
            string ymd = Ymd8();
            if (!IsYmd8(ymd)) { MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            string buse = CodeOf(cboBuse);
            string car = GetCarCd();
            string chasuTxt = SS(cboChasu.Text);
            // A blank chasu gives 0 here, but the filter is only added when chasuTxt isn't blank.
            // Blank therefore means all chasu, while the "0" item matches only NULL or 0 rows.
            int chasu = ValI(chasuTxt);

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the query, so if the query fails the grid stays empty
                // rather than showing the old result.
                dgv.Rows.Clear();

                var sb = new StringBuilder();
                sb.Append("SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, ");
                sb.Append("       j.unit_020, j.danwi_020, t.boxqty_120, t.eaqty_120 ");
                sb.Append("  FROM WJ120 t ");
                sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
                sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
                sb.Append(" WHERE t.ymd_120 = @Y ");
                if (buse.Length > 0) sb.Append(" AND t.buse_120 = @BUSE ");
                if (car.Length > 0) sb.Append(" AND c.car_030 = @CAR ");
                if (chasuTxt.Length > 0) sb.Append(" AND ISNULL(t.chasu_120, 0) = @CH ");
                // Ordering by custcd_120 keeps each customer's rows together, which the sangho
                // grouping below relies on.
                sb.Append(" ORDER BY t.custcd_120 ASC, t.jpcd_120 ASC");

                int cnt = 0;
                decimal sBox = 0, sEa = 0;
                // Holds the previous row's custcd. The sangho is shown only on the first row of
                // each customer. For example, customers A, A, B put a name in rows 1 and 3 and
                // leave row 2 blank.
                string grpKey = null;

                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    foreach (DeliverLine r in cn.Query<DeliverLine>(
                        sb.ToString(), new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse, CAR = car, CH = chasu }).AsList())
                    {
                        string custcd = SS(r.custcd_120);
                        // NULL quantities count as 0 in the totals, and FmtN shows them as empty
                        // cells.
                        decimal box = r.boxqty_120.GetValueOrDefault();
                        decimal ea = r.eaqty_120.GetValueOrDefault();

                        // 거래처가 바뀔 때만 상호 표시
                        string sangho = "";
                        if (grpKey == null || grpKey != custcd)
                        {
                            sangho = SS(r.sangho_030);
                            grpKey = custcd;
                        }

                        dgv.Rows.Add(sangho, SS(r.jpnm_020), FmtN(box), FmtN(ea));
                        sBox += box;
                        sEa += ea;
                        cnt++;
                    }
                }

                // The totals are shown rounded to whole numbers with thousands separators, so
                // 12345 shows as "12,345". The status line is updated even when no rows came back.
                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건  /  배송일 {ymd}  /  BOX합 {sBox:#,##0}  /  EA합 {sEa:#,##0}";
                if (cnt == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL17.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs even after an error, so the grid layout and the cursor are always restored.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ── 출고지시(영구 출력확정) dv01_print ──────────────────────
        private static bool ChkSep020(int gubun)
        {
            string cd = AppGlobals.EmpCd.Trim().ToUpper();
            if (cd == "QUATAFEN" || cd == "1000") return true;
            string col;
            switch (gubun)
            {
                case 1: col = "magam_020"; break;
                case 2: col = "junsave_020"; break;
                case 3: col = "junprt_020"; break;
                case 4: col = "outsave_020"; break;
                case 5: col = "outprt_020"; break;
                case 6: col = "segum_020"; break;
                default: return false;
            }
            try
            {
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    int v = cn.ExecuteScalar<int?>("SELECT " + col + " FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd }) ?? 0;
                    return v == 1;
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Needs a valid date, a cboBuse code and rows already in the grid from a search. The print
        /// record is keyed on date, cboBuse and chasu only.
        /// </summary>
        private void ProPrint()
        {
            string ymd = Ymd8();
            if (!IsYmd8(ymd)) { MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            string buse = CodeOf(cboBuse);
            if (buse.Length == 0) { MessageBox.Show("영업부서를 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            if (dgv.Rows.Count == 0) { MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text); return; }

            // A blank chasu becomes 0, so that print is recorded as chasu 0.
            int chasu = ValI(cboChasu.Text);

            try
            {
                // QUATAFEN/1000 은 출력확정 검사를 통과
                if (!ChkSep020(5))
                {
                    using (SqlConnection cn = DbHelper.GetMainConnection())
                    {
                        // Matches a row for the current SaupCd or for '0000'. ExecuteScalar takes
                        // the first row's print_126, and a missing row counts as 0.
                        int printed = cn.ExecuteScalar<int?>(
                            "SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, C = chasu }) ?? 0;
                        if (printed >= 1)
                        {
                            MessageBox.Show("이미 출력한 자료입니다. 다시 출력 할 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                // Printing comes before the flag is written, so an exception from PrintGrid leaves
                // WJ126 unchanged.
                GridReportHelper.PrintGrid(this, dgv, "배송장", BuildCond());

                // Used only by the INSERT below. The UPDATE instead stamps sys_update from the
                // server clock with style 20, the same yyyy-MM-dd HH:mm:ss shape.
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string user = AppGlobals.EmpCd;
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    int n = cn.Execute(
                        "UPDATE WJ126 SET print_126=1, sys_user=@U,  sys_update=convert(varchar(50),cast(getdate() as datetime),20)  WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@CH",
                        new { U = user, SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CH = chasu });

                    // No existing row matched, so one is inserted under the current SaupCd with a
                    // blank custcd_126 and print_126 already set to 1.
                    if (n <= 0)
                    {
                        cn.Execute(
                            "INSERT INTO WJ126 " +
                            " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, " +
                            "  sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@SAUP,@Y, @B, '', @CH, 1, @U, @T, @T, @T)",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CH = chasu, U = user, T = now });
                    }

                    lblStatus.Text = $"  출고지시 완료 — 차수 {chasu} / 출력 확정  /  배송일 {ymd}";
                }

                // Rebuilds the chasu list after printing. It doesn't search again.
                ReloadChasu();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL17.ProPrint", ex);
                MessageBox.Show("출고지시 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ── 버튼 ─────────────────────────────────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Asks for confirmation first, because ProPrint records the print in WJ126. btnPrint
            // is created hidden in InitializeComponent_Impl.
            if (MessageBox.Show("출력 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProPrint();
        }

        /// <summary>배송지시(확정 없이) 인쇄 — 화면에 보이는 현재 결과(단순 미리보기·인쇄)</summary>
        private void btnPrintOnly_Click(object sender, EventArgs e)
        {
            // Prints the grid as shown, without reading or writing WJ126.
            if (dgv.Rows.Count == 0) { MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text); return; }
            try { GridReportHelper.PrintGrid(this, dgv, "배송장", BuildCond()); }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL17.btnPrintOnly", ex); MessageBox.Show("인쇄 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The export title carries the padded date. This call has no try/catch of its own.
            GridReportHelper.ExcelExport(this, dgv, "배송장 " + Ymd8(), BuildCond(), "");
        }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ── 조건 문자열 [ 배송일 : YYYY-MM-DD   배송부서 : XXXX ] ──
        private string BuildCond()
        {
            // The date part uses the raw box text, so a month typed as "7" prints as "-7-" here
            // even though Ymd8 pads it to "07". cboBuse and cboCar show their full "code name"
            // text, and each appears only when it acts as a filter. The chasu appears only when it
            // isn't blank. The parts are joined with three spaces and wrapped in "[ " and " ]".
            var parts = new List<string>();
            parts.Add($"배송일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            string buse = CodeOf(cboBuse);
            if (buse.Length > 0) parts.Add("영업부서 : " + cboBuse.Text.Trim());
            string car = GetCarCd();
            if (car.Length > 0) parts.Add("배송부서 : " + cboCar.Text.Trim());
            if (SS(cboChasu.Text).Length > 0) parts.Add("차수 : " + cboChasu.Text.Trim());
            return "[ " + string.Join("   ", parts) + " ]";
        }

        // ── 값/포맷 도우미 ───────────────────────────────────────────
        private string Ymd8()
        {
            // Pads each part with leading zeros, so month "7" and day "9" become "07" and "09".
            // Longer input isn't cut, so IsYmd8 rejects it.
            return txtYY.Text.Trim().PadLeft(4, '0')
                 + txtMM.Text.Trim().PadLeft(2, '0')
                 + txtDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>"코드 이름" → "코드" (첫 공백 앞까지)</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // For "101 Name" the result is "101". Text with no space, such as "(전체)", comes back
            // whole. Empty text gives "".
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int p = s.IndexOf(' ');
            return (p > 0 ? s.Substring(0, p) : s).Trim();
        }

        private static string SS(string s) { return (s ?? "").Trim(); }
        /// <summary>
        /// Blank or non-numeric text gives 0.
        /// </summary>
        private static int ValI(string s) { int i; return int.TryParse(SS(s), out i) ? i : 0; }
        private static bool IsYmd8(string s)
        {
            DateTime dt;
            // Accepts exactly eight digits forming a real calendar date. The invariant culture
            // makes the result independent of the machine's locale.
            return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
        }
        /// <summary>
        /// Zero shows as an empty cell. Otherwise the format shows up to two decimals, so 1234.5
        /// gives "1,234.5" and 3 gives "3".
        /// </summary>
        private static string FmtN(decimal v) { return v == 0 ? "" : v.ToString("#,##0.##"); }

        private void SaveSettings()
        {
            // CreateSubKey creates the key if it is missing. Any registry error is ignored, so
            // saving can never stop the form.
            try { using (var k = Registry.CurrentUser.CreateSubKey(REG_ROOT)) { if (k == null) return;
                k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord); } }
            catch { }
        }

        private void RestoreSettings()
        {
            // When the key is missing, the 980x720 size set in InitializeComponent_Impl stays.
            // Missing values fall back to the defaults shown. Width and height are raised to
            // MinimumSize, so a stored width of 800 becomes 900.
            try { using (var k = Registry.CurrentUser.OpenSubKey(REG_ROOT)) { if (k == null) return;
                int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH",    980));
                int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT",   720));
                int l = Conversions.ToInteger(k.GetValue("FORM_LEFT",      50));
                int t = Conversions.ToInteger(k.GetValue("FORM_TOP",       50));
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height)); } }
            catch { }
        }

        // ══════════════════════════════════════════════════════════════
        // UI 구축
        // ══════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ToolStrip
            tsMain = new ToolStrip();
            btnSearch    = new ToolStripButton();
            btnPrint     = new ToolStripButton();
            btnExcel     = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose     = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
            btnDtPick = new Button();
            cboBuse = new ComboBox();
            cboCar = new ComboBox();
            btnPrintOnly = new ToolStripButton();
            // btnPrintOnly's Click is wired here, apart from the other buttons below.
            btnPrintOnly.Click += btnPrintOnly_Click;
            cboChasu = new ComboBox();
            dgv = new DataGridView();

            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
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
            // cboCar has no change handler, so a new choice there takes effect on the next search.
            cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;

            SuspendLayout();
            Text = "배송장";
            Tag = "FRMCHUL17";
            BackColor = Color.FromArgb(240, 242, 248);
            // Scaling is off, so the fixed pixel positions below are used as written.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(900, 640);
            KeyPreview = true;
            Size = new Size(980, 720);

            // tsMain — 네이비 다크 테마
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "출고지시", Color.FromArgb(180, 90, 30));
            // btnPrint stays in the ToolStrip but is hidden. btnPrintOnly is the visible print
            // button.
            btnPrint.Visible = false;
            SetTsBtn(btnPrintOnly, "인쇄", Color.FromArgb(180, 90, 30));
            SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint,
                btnPrintOnly,
                btnPrintSetup,  btnExcel,
                new ToolStripSeparator(),
                btnClose });

            // pnlSearch
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // Each header label sits at y=1 over its input at y=23, and the inputs run on from one
            // another along x. The date boxes are 2+52=54, 54+36=90 and 90+36=126, then the picker
            // ends at 154. cboBuse runs to 354, cboCar to 554 and cboChasu to 624.
            AddHdr(pnlSearch, "배송일", 2, 1, 152);
            StyleNum(txtYY, 2, 23, 52);
            StyleNum(txtMM, 54, 23, 36);
            StyleNum(txtDD, 90, 23, 36);
            // Overrides the left alignment that StyleNum just set.
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
            btnDtPick.SetBounds(126, 23, 28, 26);
            btnDtPick.Text = "▼";
            btnDtPick.Font = new Font("굴림", 9, FontStyle.Bold);
            btnDtPick.FlatStyle = FlatStyle.Flat;

            AddHdr(pnlSearch, "영업부서", 154, 1, 200);
            StyleCbo(cboBuse, 154, 23, 200);
            AddHdr(pnlSearch, "배송부서", 354, 1, 200);
            StyleCbo(cboCar, 354, 23, 200);
            AddHdr(pnlSearch, "차수", 554, 1, 70);
            StyleCbo(cboChasu, 554, 23, 70);

            pnlSearch.Controls.AddRange(new Control[] {
                txtYY, txtMM, txtDD, btnDtPick,
                cboBuse, cboCar, cboChasu });

            // dgv
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("상호", 250, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 330, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 110, ContentAlignment.MiddleRight));
            // Must run after the columns are added, because it finds them by header text. Here 박스수
            // and 낱개수 are next to each other and there is no 총수량, so one two-column group is made.
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Stopping sorting keeps the query's customer order, which the blank sangho cells
            // depend on.
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

            // stBar
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docked controls are laid out starting from the last one added. So stBar takes the
            // bottom, tsMain the top, pnlSearch sits under tsMain, and dgv, added first, fills
            // what is left.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false); PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Fixed-width header label for a search field. The label and its input share the same x
        /// and width.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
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
            // DropDownList limits Text to a listed item, which CodeOf and the chasu parsing rely
            // on.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 24;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>마지막 헤더행 병합: [수량 = 박스수+낱개수], [단가 = 박스가+낱개가]</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both columns were found and column l is shown immediately to the
            // right of column a.
            bool Adj(int a, int l) { return a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1; }
            try
            {
                int iBox = -1, iEa = -1, iTot = -1, iBoxPrc = -1, iEaPrc = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    // Finds the column indices by trimmed header text. Headers that are absent
                    // keep the value -1.
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBox = c.Index; break;
                        case "낱개수": iEa = c.Index; break;
                        case "총수량": iTot = c.Index; break;
                        case "박스가": iBoxPrc = c.Index; break;
                        case "낱개가": iEaPrc = c.Index; break;
                    }
                }
                var groups = new List<(string, int[])>();
                var lastRowMap = new Dictionary<int, string>();
                // 박스수 and 낱개수 next to each other form the group 수량, which grows to three columns
                // when 총수량 follows directly after. lastRowMap gives each grouped column its lower
                // header text.
                if (Adj(iBox, iEa))
                {
                    lastRowMap[iBox] = "박스"; lastRowMap[iEa] = "낱개";
                    if (Adj(iEa, iTot)) { groups.Add(("수량", new[] { iBox, iEa, iTot })); lastRowMap[iTot] = "총수량"; }
                    else groups.Add(("수량", new[] { iBox, iEa }));
                }
                if (Adj(iBoxPrc, iEaPrc))
                {
                    groups.Add(("단가", new[] { iBoxPrc, iEaPrc }));
                    lastRowMap[iBoxPrc] = "박스"; lastRowMap[iEaPrc] = "낱개";
                }
                // GridGroupHeader is attached only when at least one group was found.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, lastRowMap);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL17.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are carried over. Every other alignment becomes
            // MiddleLeft.
            DataGridViewContentAlignment da = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter : (align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft);
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black } };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // Fixed 108x36 buttons with white text on the given background colour.
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(108, 36);
            btn.Font = new Font("굴림", 10, FontStyle.Bold); btn.ForeColor = Color.White; btn.BackColor = bg;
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

        /// <summary>
        /// Dapper fills rows by matching column names to property names, so each property must keep
        /// the exact name of its SELECT column. The quantities are nullable so NULL values map
        /// without error.
        /// </summary>
        private class DeliverLine
        {
            public string custcd_120 { get; set; }
            public string sangho_030 { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public decimal? boxqty_120 { get; set; }
            public decimal? eaqty_120 { get; set; }
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// The gradient and border all use one navy colour, so the ToolStrip paints flat in the
            /// same colour as stBar.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
