/*
 * Shows one combined delivery list for a chosen delivery date, with an optional sales department
 * and round. LoadCombos fills the department list from WJ010, and ReloadChasu fills the rounds
 * found in WJ120 for that date and department. ProSearch reads WJ120 joined with WJ020 and WJ030
 * into a four-column read-only grid, showing each customer name only on that customer's first row.
 * Print, Excel export and ProPrint all send the grid's current contents to GridReportHelper, with
 * a condition line from BuildCond; ProPrint also checks SEP020 permission and reads and writes a
 * printed flag in WJ126. The _loadingCbo flag stops the combo handlers while lists are refilled,
 * and the window bounds are kept in a per-user registry key.
 */
using System;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 배송장(통합) 폼.
    /// 배송일자 + 영업부서로 WJ120 을 조회, 거래처별 품목·박스수·낱개수 통합.
    /// 상단 All-in-One: 상호 | 품명 | 박스수 | 낱개수
    /// 단가/금액 미노출. ESC 닫기, F6 조회.
    /// </summary>
    public class frmCHULTOT17 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings reads the
        /// window position and size.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHULTOT17";

        /// <summary>
        /// Set in Form_Shown. Until then Form_Resize returns early, so layout during construction
        /// and the SetBounds call in RestoreSettings do not overwrite the stored bounds.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// True while LoadCombos or ReloadChasu rebuild the combos. Both SelectedIndexChanged
        /// handlers return early while it is set, so clearing and reselecting items does not start
        /// a nested round reload or a search.
        /// </summary>
        private bool _loadingCbo = false;

        /// <summary>
        /// Static, so every instance of the form shares these two Font objects for header labels
        /// and input boxes.
        /// </summary>
        private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnPrintOnly;
        private System.Windows.Forms.ToolStripButton btnExcel;
        private System.Windows.Forms.ToolStripButton btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtYY;
        private System.Windows.Forms.TextBox txtMM;
        private System.Windows.Forms.TextBox txtDD;
        private System.Windows.Forms.Button btnDtPick;
        private System.Windows.Forms.ComboBox cboBuse;
        private System.Windows.Forms.ComboBox cboChasu;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Controls are built in InitializeComponent_Impl, because the designer InitializeComponent
        /// is empty. They exist before the lifecycle handlers are attached.
        /// </summary>
        public frmCHULTOT17()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        /// <summary>
        /// base.Dispose sits in finally, so it runs even if disposing the container throws.
        /// </summary>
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

        private void InitializeComponent()
        {
        }

        // ══════════════════════════════════════════════════════════════════
        #region ── 폼 수명 ──

        private void Form_Load(object sender, EventArgs e)
        {
            // Order matters here. LoadCombos ends by calling ReloadChasu, which reads the date
            // boxes through Ymd8, so InitDefaults must fill them first.
            RestoreSettings();
            InitDefaults();
            LoadCombos();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Focusing the year box raises txt_Enter, which selects its text so the user can type
            // straight over it.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, because the minimized window's position and
            // size would be stored. The MDI parent is then told to drop this form's tab, keyed by
            // the same string the form uses as its Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHULTOT17");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Every resize after the form is shown rewrites the registry values, so the last size
            // survives even if closing fails to save.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        /// <summary>
        /// Runs before the focused control sees the key. Returning true marks Escape and F6 as
        /// handled, so the key does not also reach the text box or combo.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (keyData == Keys.Escape) { Close(); return true; }                 // ESC 닫기
            if (keyData == Keys.F6) { ProSearch(); return true; }                 // F6 조회
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Today's date fills the boxes as a four-digit year and zero-padded two-digit month and
        /// day, for example "03". This matches the form that Ymd8 builds.
        /// </summary>
        private void InitDefaults()
        {
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// 영업부서(WJ010 부서구분='P')·차수(WJ120 distinct) 콤보.
        /// 차수는 (배송일×영업부서) 영향 → cboBuse 에서도 ReloadChasu 호출.
        /// </summary>
        private void LoadCombos()
        {
            // The flag is set before Clear, Add and SelectedIndex = 0, so none of them fires
            // ReloadChasu through the handler. ReloadChasu is called once, explicitly, after the
            // flag is cleared.
            _loadingCbo = true;
            cboBuse.Items.Clear();
            // The blank first item means all departments. CodeOf returns "" for it, and the
            // queries then leave out the department filter.
            cboBuse.Items.Add("");                                                // 전체 옵션

            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Dapper maps the two selected columns by position into the tuple. Only
                // departments of the current business unit with gubun_010 'P' are listed.
                var list = conn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd }).AsList();

                foreach (var r in list)
                    cboBuse.Items.Add((r.Code + " " + (r.Name ?? "")).Trim());
            }
            catch (Exception ex)
            {
                // If the query fails, the combo keeps only the blank option and the form stays
                // usable.
                ErrorLogger.Log("frmCHULTOT17.LoadCombos.buse", ex);
            }

            // Still under the flag, so selecting the blank item does not start a reload.
            cboBuse.SelectedIndex = 0;                                            // 초기 '전체'
            _loadingCbo = false;
            ReloadChasu();
        }

        /// <summary>
        /// A department change changes which rounds exist, so the round list is rebuilt; no search
        /// runs.
        /// </summary>
        private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            ReloadChasu();
        }

        /// <summary>
        /// Choosing a round runs the search at once, but not while ReloadChasu sets the selection
        /// itself.
        /// </summary>
        private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            ProSearch();
        }

        /// <summary>배송일자·영업부서 확정 후 해당 조건의 WJ120 차수를 재로드.</summary>
        private void ReloadChasu()
        {
            // The current round text is kept so the same round can be selected again if it is
            // still in the new list.
            _loadingCbo = true;
            string keep = cboChasu.Text ?? "";
            cboChasu.Items.Clear();

            // The date is not validated here. An impossible date simply matches no rows and leaves
            // only the blank option.
            string ymd = Ymd8(), buseCd = CodeOf(cboBuse);
            try
            {
                using var conn = DbHelper.GetMainConnection();
                var sb = new StringBuilder();
                sb.Append("SELECT DISTINCT t.chasu_120 ")
                  .Append("FROM WJ120 t INNER JOIN WJ030 c ")
                  .Append("ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ")
                  .Append("WHERE t.ymd_120 = @Y ");
                // The department condition is added only when a code is chosen. Otherwise the
                // rounds of every department on that date are listed.
                if (buseCd.Length > 0)
                    sb.Append("AND c.buse_030 = @BUSE ");
                sb.Append("ORDER BY t.chasu_120 DESC");

                // NULL rounds are shown as "0". This agrees with ProSearch, which compares
                // ISNULL(t.chasu_120, 0).
                var list = conn.Query<int?>(
                    sb.ToString(),
                    new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buseCd }).AsList();

                foreach (var c in list)
                    cboChasu.Items.Add((c ?? 0).ToString());
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT17.ReloadChasu", ex);
            }

            // The blank all-rounds option goes last. After a reload with no kept value, index 0
            // selects the highest round, because the query sorts DESC; the blank item is chosen
            // only when no rounds exist.
            cboChasu.Items.Add("");                                              // 전체 옵션
            // Example: "3" was selected and the new list is 5, 3, 1 and blank, so "3" stays
            // selected. If "3" has disappeared, "5" at index 0 is selected. Because the combo is
            // DropDownList, setting Text to an existing item selects it.
            if (keep.Length > 0 && cboChasu.Items.Contains(keep))
                cboChasu.Text = keep;
            else if (cboChasu.Items.Count > 0)
                cboChasu.SelectedIndex = 0;

            _loadingCbo = false;
        }
        #endregion

        // ══════════════════════════════════════════════════════════════════
        #region ── 배송일자 달력 (공용 팝업) ──

        private void btnDtPick_Click(object sender, EventArgs e)
        {
            // After the shared date popup writes the picked date into the three boxes, the rounds
            // are rebuilt for that date.
            SaleReportHelper.ShowDatePicker(btnDtPick, txtYY, txtMM, txtDD);
            ReloadChasu();
        }
        #endregion

        // ══════════════════════════════════════════════════════════════════
        #region ── 입력 툴 ──

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves from year to month to day. On the day box it reloads the rounds for the
            // finished date and moves focus to the department combo.
            if (e.KeyCode != Keys.Enter) return;
            // Suppressing the key press keeps the Enter character from reaching the text box.
            e.SuppressKeyPress = true;

            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) { ReloadChasu(); cboBuse.Focus(); }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke runs SelectAll after the Enter event's own focus handling has finished,
            // so the selection is not replaced by that handling.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        /// <summary>
        /// Takes the date, department and round from the controls and builds one SQL query. It
        /// refills the grid from the result and writes the row count and quantity totals to the
        /// status bar.
        /// </summary>
        private void ProSearch()
        {
            string ymd = Ymd8();
            // IsYmd8 needs a real calendar date in exactly yyyyMMdd form. Month "13", for example,
            // stops the search here with a message.
            if (!IsYmd8(ymd))
            {
                System.Windows.Forms.MessageBox.Show("배송일자를 확인하세요.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string buse = CodeOf(cboBuse);

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added one by one. The finally block resumes
                // it and resets the cursor, even after an error.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                var sb = new StringBuilder();
                sb.Append("SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, ");
                sb.Append("       j.unit_020, j.danwi_020, t.boxqty_120, t.eaqty_120 ");
                sb.Append("  FROM WJ120 t ");
                sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
                sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
                sb.Append(" WHERE t.ymd_120 = @Y ");
                if (buse.Length > 0)
                    sb.Append(" AND c.buse_030 = @BUSE ");
                // The round condition is added only when the round text is not blank. ISNULL makes
                // round "0" also match rows whose round is NULL.
                string chasuTxt = Ss(cboChasu.Text);
                if (chasuTxt.Length > 0)
                    sb.Append(" AND ISNULL(t.chasu_120, 0) = @CH ");
                // Sorting by customer and then product keeps each customer's rows together, which
                // the name-blanking loop below depends on.
                sb.Append(" ORDER BY t.custcd_120 ASC, t.jpcd_120 ASC");

                int rows = 0;
                decimal totalBox = 0m, totalEa = 0m;

                using var conn = DbHelper.GetMainConnection();
                var list = conn.Query<DeliverLine>(
                    sb.ToString(),
                    new { S = AppGlobals.SaupCd, Y = ymd, BUSE = buse, CH = ValI(chasuTxt) }).AsList();

                // 거래처별 묶음 — 같은 거래처 줄은 상호 반복 대신 공란
                string prevCust = null;
                // Example: customers A, A, B give names "A's name", "", "B's name". prevCust
                // starts null, so the first row always shows its name.
                foreach (var r in list)
                {
                    string cust = Ss(r.custcd_120);
                    // NULL quantities count as 0 in both the totals and the cells, and FmtN shows
                    // them as blank.
                    decimal box = r.boxqty_120 ?? 0m;
                    decimal ea = r.eaqty_120 ?? 0m;

                    string sangho = "";
                    if (prevCust == null || (prevCust ?? "") != (cust ?? ""))
                    {
                        sangho = Ss(r.sangho_030);
                        prevCust = cust;
                    }

                    dgv.Rows.Add(
                        sangho,                                                  // 상호
                        Ss(r.jpnm_020),                                          // 품명
                        FmtN(box),                                               // 박스
                        FmtN(ea));                                               // 낱개

                    totalBox += box;
                    totalEa += ea;
                    rows++;
                }

                // The totals use #,##0, so fractional totals are rounded for display. The cells
                // keep up to two decimals.
                lblStatus.Text = $"  조회 완료 — {rows:#,##0}건  /  배송일 {ymd}  /  BOX합 {totalBox:#,##0}  /  EA합 {totalEa:#,##0}";

                // With no rows, the status line still shows 0 rows before the message appears.
                if (rows == 0)
                    System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // The error is logged and shown. Any rows already added before the failure stay in
                // the grid.
                ErrorLogger.Log("frmCHULTOT17.ProSearch", ex);
                System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// 사용자 권한 체크 — '1'(=True) 이면 슈퍼관리자/명시권한. ChkSep020.
        /// gubun: 1=magam_020 2=junsave_020 3=junprt_020 4=outsave_020 5=outprt_020 6=segum_020
        /// </summary>
        private static bool ChkSep020(int gubun)
        {
            // The bypass compares the trimmed, upper-cased code, but the query below uses
            // AppGlobals.EmpCd exactly as stored.
            string e = AppGlobals.EmpCd.Trim().ToUpper();
            if (e == "QUATAFEN" || e == "1000") return true;

            // The column name is joined into the SQL text, but it can only be one of the six fixed
            // names in the switch.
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
                using var conn = DbHelper.GetMainConnection();
                int? v = conn.ExecuteScalar<int?>(
                    "SELECT " + col + " FROM SEP020 WHERE sacd_020=@C",
                    new { C = AppGlobals.EmpCd });
                return (v ?? 0) == 1;
            }
            catch { return false; }
        }
        #endregion

        // ══════════════════════════════════════════════════════════════════
        #region ── 출고지시 (WJ126 record + 출력) / 인쇄 ──

        /// <summary>
        /// '출고지시' — 현재 그리드 화면 그대로 출력한 뒤 WJ126 에 출력 기록.
        /// 그리드에 행이 없으면 경고.
        /// </summary>
        private void ProPrint()
        {
            // Unlike a search, this needs a specific department as well as a valid date, and the
            // grid must already contain rows.
            string ymd = Ymd8();
            if (!IsYmd8(ymd))
            {
                System.Windows.Forms.MessageBox.Show("배송일자를 확인하세요.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string buse = CodeOf(cboBuse);
            if (buse.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("영업부서를 선택하세요.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (dgv.Rows.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
                return;
            }

            // A blank round gives 0, so printing with all rounds checks and records round 0 in
            // WJ126.
            int chasu = ValI(cboChasu.Text);

            try
            {
                // Users who hold the outprt_020 right skip the already-printed check and may print
                // again.
                bool canReprint = ChkSep020(5);   // outprt_020 — 재출력 가능

                // !canReprint → 출력완료 체크
                if (!canReprint)
                {
                    using (var chk = DbHelper.GetMainConnection())
                    {
                        // Rows for the current business unit or '0000' both match. ExecuteScalar
                        // reads the first row's print_126, and no row or NULL counts as 0, meaning
                        // not yet printed.
                        int printStatus = chk.ExecuteScalar<int?>(
                            "SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, C = chasu }) ?? 0;

                        // A value of 1 or more means this date, department and round was already
                        // printed, so the print is refused.
                        if (printStatus >= 1)
                        {
                            System.Windows.Forms.MessageBox.Show("이미 출력한 자료입니다. 다시 출력 할 수 없습니다.", Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                // 화면 그대로 출력 — 조건행은 현재 검색조건에서 재빌드
                GridReportHelper.PrintGrid(this, dgv,
                    "배송장(통합)",
                    BuildCond());

                // 출력 기록 (WJ126)
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The user code is written to sys_user by both the UPDATE and the INSERT below.
                string user = AppGlobals.EmpCd;

                using (var conn = DbHelper.GetMainConnection())
                {
                    // Printing happens before recording, so a recording error still shows the
                    // error box after the paper is out. The UPDATE stamps sys_update from the
                    // server clock in style-20 form. Only if it changes no rows is a new row
                    // inserted, with an empty customer code and the client-side time string in its
                    // three time columns.
                    int n = conn.Execute(
                        "UPDATE WJ126 SET print_126=1, sys_user=@U,  sys_update=convert(varchar(50),cast(getdate() as datetime),20)  WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@CH",
                        new { SAUP = AppGlobals.SaupCd, U = user, Y = ymd, B = buse, CH = chasu });

                    if (n <= 0)
                    {
                        conn.Execute(
                            "INSERT INTO WJ126 " +
                            " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, " +
                            "  sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@SAUP,@Y, @B, '', @CH, 1, @U, @T, @T, @T)",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, CH = chasu, U = user, T = now });
                    }

                    lblStatus.Text = $"  출고지시 완료 — 차수 {chasu} / 출력 확정  /  배송일 {ymd}";
                }

                // The round list is rebuilt afterwards; the printed round stays selected if it
                // still exists.
                ReloadChasu();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT17.ProPrint", ex);
                System.Windows.Forms.MessageBox.Show("출고지시 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        /// <summary>'출고지시' 버튼 — 화면 그대로 출력.</summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Only a Yes answer goes on to ProPrint's checks and printing.
            if (System.Windows.Forms.MessageBox.Show("출력 하겠습니까?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            ProPrint();
        }

        /// <summary>
        /// '인쇄' 버튼 — 현재 그리드 화면 그대로 인쇄 (WJ126 기록 없음).
        /// 그리드에 행이 없으면 경고.
        /// </summary>
        private void btnPrintOnly_Click(object sender, EventArgs e)
        {
            // This path has no permission check and no WJ126 read or write. It prints whatever the
            // grid shows now.
            if (dgv.Rows.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
                return;
            }

            try
            {
                GridReportHelper.PrintGrid(this, dgv, "배송장(통합)", BuildCond());
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT17.btnPrintOnly", ex);
                System.Windows.Forms.MessageBox.Show("인쇄 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            // The export name is the title followed by the eight-digit date from Ymd8.
            if (dgv.Rows.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }

            GridReportHelper.ExcelExport(this, dgv,
                "배송장(통합) " + Ymd8(), BuildCond());
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>검색조건 표시 문자열 (조건행 + 파일명). Excel 내보내기 등.</summary>
        private string BuildCond()
        {
            // Parts are joined with three spaces inside "[ ]". The date shows the box texts as
            // typed, not zero-padded the way Ymd8 pads them. Department and round appear only when
            // one is chosen.
            var sb = new System.Collections.Generic.List<string>();

            sb.Add($"배송일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");

            string buse = CodeOf(cboBuse);
            if (buse.Length > 0)
                sb.Add("영업부서 : " + cboBuse.Text.Trim());

            string chasu = Ss(cboChasu.Text);
            if (chasu.Length > 0)
                sb.Add("차수 : " + cboChasu.Text.Trim());

            return "[ " + string.Join("   ", sb) + " ]";
        }
        #endregion

        // ══════════════════════════════════════════════════════════════════
        #region ── 유틸 ──

        private string Ymd8() =>
            txtYY.Text.Trim().PadLeft(4, '0') +
            txtMM.Text.Trim().PadLeft(2, '0') +
            txtDD.Text.Trim().PadLeft(2, '0');

        /// <summary>콤보 선택값에서 코드부분만 추출 ('2570 강남' → '2570' / '' → '').</summary>
        private static string CodeOf(System.Windows.Forms.ComboBox cbo)
        {
            // A null Text counts as empty. With no space, the whole trimmed text is the code;
            // after Trim, a space found is never at index 0.
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int i = s.IndexOf(' ');
            return (i > 0 ? s.Substring(0, i) : s).Trim();
        }
        /// <summary>
        /// Turns null into "" so callers can read Length without a null check.
        /// </summary>
        private static string Ss(string s) => s == null ? "" : s.Trim();
        /// <summary>
        /// If TryParse fails, n stays 0, so blank or non-numeric text gives 0.
        /// </summary>
        private static int ValI(string s) { int.TryParse(Ss(s), out int n); return n; }
        /// <summary>
        /// Invariant culture and an exact pattern: 7- or 9-character strings fail, and so does
        /// February 29 in a non-leap year.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>그리드 수량 셀 표시. 0 → 공란, 그 외 #,##0.##.</summary>
        private static string FmtN(decimal v) => v == 0
            ? ""
            : v.ToString("#,##0.##");
        #endregion

        // ══════════════════════════════════════════════════════════════════
        #region ── 폼 위치/크기 저장·복원 ──

        private void SaveSettings()
        {
            // CreateSubKey opens the key or creates it. Any registry error is swallowed, so
            // resizing and closing still work.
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

        private void RestoreSettings()
        {
            // With no stored key, the 980×720 size from InitializeComponent_Impl stays. Missing
            // values fall back to the same defaults.
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;

                int w = Convert.ToInt32(key.GetValue("FORM_WIDTH", 980));
                int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 720));
                int l = Convert.ToInt32(key.GetValue("FORM_LEFT", 50));
                int t = Convert.ToInt32(key.GetValue("FORM_TOP", 50));

                // Width and height are raised to the 900×640 minimum. A stored width of 800, for
                // example, becomes 900.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }
        #endregion

        // ══════════════════════════════════════════════════════════════════
        #region ── 화면 구성 ──

        private void InitializeComponent_Impl()
        {
            // ── 툴바 ──
            tsMain = new System.Windows.Forms.ToolStrip();
            // Each button's Click handler is attached as soon as the button is created, before any
            // styling is applied.
            btnSearch = new System.Windows.Forms.ToolStripButton();
            btnSearch.Click += btnSearch_Click;
            btnPrint = new System.Windows.Forms.ToolStripButton();
            btnPrint.Click += btnPrint_Click;
            btnPrintOnly = new System.Windows.Forms.ToolStripButton();
            btnPrintOnly.Click += btnPrintOnly_Click;
            btnExcel = new System.Windows.Forms.ToolStripButton();
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose = new System.Windows.Forms.ToolStripButton();
            btnClose.Click += btnClose_Click;

            // ── 검색조건 패널 (상단 1단계: 조건들) ──
            pnlSearch = new System.Windows.Forms.Panel();
            txtYY = new System.Windows.Forms.TextBox();
            txtYY.KeyDown += ymd_KeyDown;
            txtYY.Enter += txt_Enter;
            txtMM = new System.Windows.Forms.TextBox();
            txtMM.KeyDown += ymd_KeyDown;
            txtMM.Enter += txt_Enter;
            txtDD = new System.Windows.Forms.TextBox();
            txtDD.KeyDown += ymd_KeyDown;
            txtDD.Enter += txt_Enter;
            btnDtPick = new System.Windows.Forms.Button();
            btnDtPick.Click += btnDtPick_Click;
            cboBuse = new System.Windows.Forms.ComboBox();
            cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
            cboChasu = new System.Windows.Forms.ComboBox();
            cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;

            // ── 그리드 ──
            dgv = new System.Windows.Forms.DataGridView();

            // ── 상태바 ──
            stBar = new System.Windows.Forms.StatusStrip();
            lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            // Layout is suspended while the form and its child controls are configured, then
            // resumed once at the end.
            SuspendLayout();

            // ── Form ──
            Text = "배송장(통합)";
            // The same string is passed to RemoveMenuTab when the form closes.
            Tag = "FRMCHULTOT17";
            BackColor = Color.FromArgb(240, 242, 248);
            // With no auto-scaling, the fixed pixel positions used below are not scaled with the
            // system font or DPI.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize = new Size(900, 640);
            // KeyPreview lets the form receive keys before the focused control.
            KeyPreview = true;
            Size = new Size(980, 720);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            // Without this renderer, the professional renderer would draw its gradient over
            // BackColor.
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "출고지시", Color.FromArgb(180, 90, 30));   // DB 갱신 + record 기록 = 출고지시
            btnPrint.Visible = false;   // 출고지시 숨김
            SetTsBtn(btnPrintOnly, "인쇄", Color.FromArgb(180, 90, 30));   // 화면 그대로 인쇄 (기록 없음)
            SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                btnSearch,
                new System.Windows.Forms.ToolStripSeparator(),
                btnPrint,
                btnPrintOnly,
                btnPrintSetup,
                btnExcel,
                new System.Windows.Forms.ToolStripSeparator(),
                btnClose
            });

            // ── 검색조건 패널 ──
            pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            pnlSearch.Height = 48;   // 헤더(22)+입력(26)
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 배송일: 년 52 + 월 36 + 일 36 + ▼ 28
            AddHdr(pnlSearch, "배송일", 2, 1, 152);
            // Each input starts where the one before it ends: year 2–54, month 54–90, day 90–126,
            // picker button 126–154, department 154–354, round 354–424. The header labels above
            // use the same x positions and widths.
            StyleNum(txtYY, 2, 23, 52);
            StyleNum(txtMM, 54, 23, 36);
            StyleNum(txtDD, 90, 23, 36);
            // Set after StyleNum, because StyleNum resets TextAlign to Left.
            txtYY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtDD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            btnDtPick.SetBounds(126, 23, 28, 26);
            btnDtPick.Text = "▼";
            btnDtPick.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnDtPick.FlatStyle = System.Windows.Forms.FlatStyle.Flat;

            // 영업부서: 폭 200
            AddHdr(pnlSearch, "영업부서", 154, 1, 200);
            StyleCbo(cboBuse, 154, 23, 200);

            // 차수: 폭 70
            AddHdr(pnlSearch, "차수", 354, 1, 70);
            StyleCbo(cboChasu, 354, 23, 70);

            // AddHdr has already added the header labels to the panel; only the inputs are added
            // here.
            pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] {
                txtYY, txtMM, txtDD, btnDtPick, cboBuse, cboChasu
            });

            // ── 그리드 ──
            // 컬럼: 상호250 / 품명330 / 박스수110 / 낱개수110.
            // 가격(박스가/낱개가/단가) 미노출 — 출고지시 표 정책.
            ConfigGrid(dgv);
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            // Column order 0 to 3 must match the order of the four values that ProSearch passes to
            // Rows.Add.
            dgv.Columns.Add(NewCol("상호", 250, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 330, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 110, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 110, System.Drawing.ContentAlignment.MiddleRight));
            // Here only 박스수 and 낱개수 exist and sit next to each other, so a two-column "수량" group
            // is attached. There is no 총수량 or price column.
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            // Sorting is turned off because ProSearch's customer order carries the blank-name
            // grouping, and re-sorting would break it.
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 컨트롤 Add (Dock 순서: Fill → Top → Top 순) ──
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            // ResumeLayout(false) skips a layout pass; the single PerformLayout then lays
            // everything out once.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>라벨 헬퍼 (폭 자동 측정).</summary>
        private void AddLbl(System.Windows.Forms.Control parent, string text, int x, int y)
        {
            var lb = new System.Windows.Forms.Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100),   // 진청색
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), // 연회색청
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
            };
            // The width is the measured text width plus 14 pixels for padding and the border; the
            // height is fixed at 20.
            lb.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lb);
        }

        /// <summary>헤더 라벨 (폭·높이 명시).</summary>
        private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lb = new System.Windows.Forms.Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),    // 헤더 글씨: 진남회색
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), // 헤더 배경: 연회색청
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
            };
            // The 22-pixel height matches the header row of the 48-pixel search panel.
            lb.SetBounds(x, y, w, 22);
            parent.Controls.Add(lb);
        }

        /// <summary>숫자 TextBox 표준 스타일 — 입력 영역 톤(흰 바탕).</summary>
        private static void StyleNum(System.Windows.Forms.TextBox tb, int x, int y, int w)
        {
            // The 26-pixel height matches the combos, so the date boxes and combos line up at y =
            // 23.
            tb.SetBounds(x, y, w, 26);
            tb.Font = _tbFont;
            tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
        }

        private static void StyleCbo(System.Windows.Forms.ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 26);
            cbo.Font = _tbFont;
            // DropDownList keeps the combos read-only, so Text always equals one of the items.
            // ReloadChasu relies on this when it restores the kept round.
            cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        }

        private void ConfigGrid(System.Windows.Forms.DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);   // 10pt 볼드
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            // Visual styles must be off, or the header BackColor and ForeColor below are ignored.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// SPCOL 그룹헤더 — 박스+낱개(인접2)→"수량" 그룹,
        /// 총수량(낱개 다음 1)은 그룹 외. 표시명 박스/낱개/총수량.
        /// </summary>
        private static void ApplyQtyGroupHeader(System.Windows.Forms.DataGridView g)
        {
            // True only when both columns were found and column l is displayed directly to the
            // right of column a, judged by DisplayIndex rather than Index.
            bool Adj(int a, int l) => a >= 0 && l >= 0
                && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                // -1 marks a header that was not found. Adj rejects negative indices before any
                // Columns lookup.
                int i박스 = -1, i낱개 = -1, i총 = -1, i박스가 = -1, i낱개가 = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": i박스 = c.Index; break;
                        case "낱개수": i낱개 = c.Index; break;
                        case "총수량": i총 = c.Index; break;
                        case "박스가": i박스가 = c.Index; break;
                        case "낱개가": i낱개가 = c.Index; break;
                    }
                }

                var spans = new System.Collections.Generic.List<(string, int[])>();
                var childMap = new System.Collections.Generic.Dictionary<int, string>();

                // With the grid built here, 박스수 is at index 2 and 낱개수 at 3, so they are adjacent.
                // i총 is -1, so only the two-column span is added.
                if (Adj(i박스, i낱개))
                {
                    childMap[i박스] = "박스";
                    childMap[i낱개] = "낱개";
                    if (Adj(i낱개, i총))
                    {
                        spans.Add(("수량", new[] { i박스, i낱개, i총 }));
                        childMap[i총] = "총수량";
                    }
                    else spans.Add(("수량", new[] { i박스, i낱개 }));
                }

                // A price group is added only when both price columns exist next to each other;
                // neither exists in this grid.
                if (Adj(i박스가, i낱개가))
                {
                    spans.Add(("단가", new[] { i박스가, i낱개가 }));
                    childMap[i박스가] = "박스";
                    childMap[i낱개가] = "낱개";
                }

                // GridGroupHeader is attached only when at least one span was found. Any error is
                // logged and the grid keeps its plain headers.
                if (spans.Count > 0)
                    GridGroupHeader.Attach(g, spans, childMap);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT17.ApplyQtyGroupHeader", ex);
            }
        }

        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(
            string text, int width, System.Drawing.ContentAlignment align)
        {
            // Only MiddleRight and MiddleCenter are mapped; any other alignment falls back to
            // MiddleLeft.
            var dataAlign = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case System.Drawing.ContentAlignment.MiddleRight:
                    dataAlign = DataGridViewContentAlignment.MiddleRight; break;
                case System.Drawing.ContentAlignment.MiddleCenter:
                    dataAlign = DataGridViewContentAlignment.MiddleCenter; break;
            }

            return new System.Windows.Forms.DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
                {
                    Alignment = dataAlign,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>툴바 버튼 스타일 헬퍼.</summary>
        private void SetTsBtn(System.Windows.Forms.ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            // AutoSize is off, so every toolbar button keeps the same fixed 108×36 size whatever
            // its text.
            btn.Size = new Size(108, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        }
        #endregion

        // ══════════════════════════════════════════════════════════════════
        #region ── 내부 타입 ──

        /// <summary>배송장 조회 행 (WJ120 + WJ020 + WJ030).</summary>
        private class DeliverLine
        {
            /// <summary>
            /// Property names match the selected column names, which is how Dapper fills this
            /// class. The quantities are nullable so NULL columns map without error.
            /// </summary>
            public string custcd_120 { get; set; }
            public string sangho_030 { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public decimal? boxqty_120 { get; set; }
            public decimal? eaqty_120 { get; set; }
        }

        /// <summary>툴바 단색 렌더러.</summary>
        private class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passes DarkColors to the professional renderer so the toolbar is drawn with that
            /// color table.
            /// </summary>
            public DarkRenderer() : base(new DarkColors())
            {
            }
        }

        private class DarkColors : System.Windows.Forms.ProfessionalColorTable
        {
            /// <summary>
            /// All four entries use the toolbar's own BackColor, so the strip draws as one flat
            /// color with no gradient or visible border.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
        #endregion
    }
}
