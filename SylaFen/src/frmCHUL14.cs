/*
 * Sums shipping quantities per item from WJ120 for one sales date and one round number (chasu),
 * and confirms that round for shipping. Confirming marks WJ126 as printed, stamps the round onto
 * WJ1201 and WJ120 rows still at round 0, and prints the grid. The date boxes, department combo,
 * delivery group combo, customer code and round combo feed both RefreshChasu, which lists the
 * rounds that exist, and ProSearch, which fills the grid. ProSearch stores a key built from those
 * filters in _searchKey, and ProPrint refuses to confirm unless the current filters give the same
 * key. _loadingCbo silences the combo change handlers while code refills them, and the window
 * bounds persist in a current-user registry key.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>frmCHUL14 — 출고장(차수).
    ///   조회: pg_WJ120_buse 로 차수별 합계 → 품번별 SUM(boxqty/eaqty) 집계.
    ///   출고확정: WJ126 print=1 + WJ1201.chasu_1201 / WJ120.chasu_120 UPDATE + 인쇄.</summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCHUL14 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL14";
        /// <summary>
        /// Stays false until Form_Shown, so Form_Resize ignores the resizes caused by construction
        /// and by RestoreSettings' SetBounds and does not write them back.
        /// </summary>
        private bool   _formShown   = false;
        /// <summary>
        /// True while LoadCombos or RefreshChasu refill combos in code; the SelectedIndexChanged
        /// handlers return early while it is set, so a selection made by code neither reloads the
        /// rounds nor clears the grid.
        /// </summary>
        private bool   _loadingCbo  = false;
        /// <summary>
        /// Filter key captured by the last ProSearch. It starts empty, and SearchKey always
        /// contains '|' separators, so ProPrint refuses until at least one search has run.
        /// </summary>
        private string _searchKey   = "";

        /// <summary>
        /// Row shape for the ProSearch query; Dapper maps columns to these properties by the SQL
        /// aliases, so an alias and its property must change together.
        /// </summary>
        private class SumRow
        {
            public string? lotnm { get; set; }
            public string? jpcd_120 { get; set; }
            public string? jpnm_020 { get; set; }
            public string? danwi_020 { get; set; }
            /// <summary>
            /// Units per box from the item master; ProSearch shows 0 or NULL as a blank cell
            /// through FmtN.
            /// </summary>
            public int? cnt_020 { get; set; }
            /// <summary>
            /// SUM over the grouped WJ120 rows; NULL when every summed value is NULL, and ProSearch
            /// turns that into 0.
            /// </summary>
            public decimal? boxqty { get; set; }
            public decimal? eaqty { get; set; }
        }
        /// <summary>
        /// Static, so both fonts are created once and shared by every instance of the form.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _ctlFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>
        /// InitializeComponent is empty; InitializeComponent_Impl creates every control, and the
        /// lifecycle handlers are attached only after the controls exist.
        /// </summary>
        public frmCHUL14()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load        += Form_Load;
            Shown       += Form_Shown;
            FormClosed  += Form_FormClosed;
            Resize      += Form_Resize;
        }

        // ── 라이프사이클 ─────────────────────────────────────────────────────────────
        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored before the combos are filled. InitDefaults sets today's date but
            // does not call RefreshChasu, so the round combo holds only its blank item until the
            // date, department, group or customer changes. A search before that uses round 0.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // From here on, Form_Resize saves the bounds.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // The bounds of a minimized window are not saved. The MDI tab is then removed by the
            // form's tag string; when the form has no frmMain parent, the cast gives null and
            // nothing is removed.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL14");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Saves on every resize once the form is shown; a move without a resize is saved only
            // at close.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees keys before the focused control does, so Escape and F6 work from
            // any field; returning true stops further handling.
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6)     { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            // The year is four digits and the month and day are two, so Ymd() gives an eight-digit
            // date; 7 May 2024 gives "20240507".
            var d = DateTime.Now;
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
        }

        // ── 콤보 로드: 영업부서[P] + 배송부서[C](WJ010)·차수 초기화 ─
        private void LoadCombos()
        {
            _loadingCbo = true;

            // The blank item at index 0 means no department filter, because CodeOf returns "" for
            // blank text.
            cboBuse.Items.Clear();
            cboBuse.Items.Add("");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    const string sql =
                        "SELECT code_010, name_010 FROM WJ010 " +
                        "WHERE gubun_010='P' AND saup_010=@S ORDER BY code_010 ASC";
                    // Each item reads "code name". CodeOf later takes the text before the first
                    // space as the code, so "P01 Sales" yields "P01". If the query fails, the
                    // error is logged and only the blank item remains.
                    foreach (var r in conn.Query<(string Code, string Name)>(sql, new { S = AppGlobals.SaupCd }).AsList())
                        cboBuse.Items.Add((r.Code + " " + r.Name).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL14.LoadCombos", ex); }
            // Selecting index 0 raises cboBuse_SelectedIndexChanged, which returns at once because
            // _loadingCbo is still true.
            cboBuse.SelectedIndex = 0;

            // 배송부서(차량) — WJ010 gubun_010='C'
            // 배송부서 변경 시 차수 재조회 + 그리드 클리어.
            cboCar.Items.Clear();
            // Index 0 means all delivery groups; GetCarCd tests the index, not this text.
            cboCar.Items.Add("(전체)");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    const string sql =
                        "SELECT code_010, name_010 FROM WJ010 " +
                        "WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010";
                    foreach (var r in conn.Query<(string Code, string Name)>(sql, new { S = AppGlobals.SaupCd }).AsList())
                        cboCar.Items.Add((r.Code + " " + r.Name).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL14.LoadCombos.car", ex); }
            // As with the department combo, the change handler returns early here because of
            // _loadingCbo.
            cboCar.SelectedIndex = 0;

            // 차수 초기
            cboChasu.Items.Clear();
            // The round combo starts with a single blank entry; RefreshChasu loads the real rounds
            // later.
            cboChasu.Items.Add("");
            cboChasu.SelectedIndex = 0;

            // From here on, user changes to the department or group combo reload the rounds and
            // clear the grid.
            _loadingCbo = false;
        }

        private void cboBuse_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // Clearing the grid also makes ProPrint refuse, through its Rows.Count test, until the
            // user searches again under the new department.
            if (_loadingCbo) return;
            RefreshChasu();
            dgv.Rows.Clear();
        }

        private void cboCar_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // Same as the department handler: the rounds are reloaded for the new group and the
            // grid is cleared, so a confirm needs a fresh search.
            if (_loadingCbo) return;
            RefreshChasu();
            dgv.Rows.Clear();
        }

        /// <summary>배송부서 콤보에서 코드만 추출.
        ///   선택이 없거나 "(전체)"이면 "".</summary>
        private string GetCarCd()
        {
            // SelectedIndex <= 0 covers both no selection (-1) and the "(전체)" entry, so the
            // all-groups item never yields a code.
            if (cboCar == null || cboCar.SelectedIndex <= 0) return "";
            return CodeOf(cboCar);
        }

        /// <summary>현재 매출일/영업부서/매출처/배송부서 기준 WJ120 DISTINCT chasu_120 로 차수 콤보 갱신.
        ///   현재값이 목록에 있으면 유지, 없으면 마지막 항목 선택.</summary>
        private void RefreshChasu()
        {
            // The current text is kept so the same round can be reselected after the list is
            // rebuilt.
            _loadingCbo = true;
            string keep = cboChasu.Text ?? "";
            cboChasu.Items.Clear();

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sb = new System.Text.StringBuilder(
                        "SELECT DISTINCT chasu_120 FROM WJ120 WHERE ymd_120 = @YMD");
                    // Each filter is appended only when its value is non-empty, so an empty
                    // department, customer or group means no filter on that column.
                    string b = CodeOf(cboBuse);
                    if (b.Length > 0) sb.Append(" AND buse_120 = @BUSE");
                    string cust = SS(txtCustCd.Text);
                    if (cust.Length > 0) sb.Append(" AND custcd_120 = @C");
                    string carCd = GetCarCd();
                    // The delivery group is not stored on WJ120, so it is matched through the
                    // customer master WJ030: only customers assigned to that group in this
                    // business unit qualify.
                    if (carCd.Length > 0)
                        sb.Append(" AND custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S AND car_030 = @CAR)");
                    // Descending order puts the newest round first.
                    sb.Append(" ORDER BY chasu_120 DESC");
                    foreach (var ch in conn.Query<int?>(sb.ToString(),
                        new { YMD = Ymd(), BUSE = b, C = cust, S = AppGlobals.SaupCd, CAR = carCd }).AsList())
                        cboChasu.Items.Add((ch ?? 0).ToString());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL14.RefreshChasu", ex); }

            // The blank entry always comes last, after all real rounds, and stays even when the
            // query fails.
            cboChasu.Items.Add("");

            int idx = cboChasu.Items.IndexOf(keep);
            // Example: the old text is "2" and the rounds found are 3, 2 and 1, giving items
            // "3","2","1",""; index 1 is reselected. If the old text was "5", the last item, the
            // blank, is selected; Val0 reads it as 0, and a confirm then creates a new round.
            cboChasu.SelectedIndex = idx >= 0 ? idx : cboChasu.Items.Count - 1;
            _loadingCbo = false;
        }

        // ── 매출처 검색 ─────────────────────────────────────────────────────────────────
        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both open the customer search; SuppressKeyPress keeps the key from
            // reaching the text box, and F1 is also marked handled.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            // Any change of the name clears the hidden code, so the customer filter is dropped and
            // an old code cannot stay in use.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // An empty keyword only returns focus to the box without opening the search dialog.
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                // A null result leaves both fields unchanged.
                var r = CustSearchHelper.Search(kw, "매출처", "", this);
                if (r == null) return;
                // Order matters: setting the name fires txtCustNm_TextChanged, which blanks the
                // code, so the code must be assigned after the name.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
                // The rounds are reloaded and a search runs at once, so _searchKey matches the new
                // customer and a confirm can follow without another F6.
                RefreshChasu();   // 매출처 변경 시 차수 재조회
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL14.DoCustSearch", ex); }
        }

        // ── 날짜 입력 / 달력 ─────────────────────────────────────────────────────────────
        private void btnCal_Click(object? sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter moves focus year → month → day. From the day box, or from any sender not in
            // the array (index -1), the rounds are reloaded for the new date before the department
            // combo takes focus.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var seq = new TextBox[] { txtYY, txtMM, txtDD };
            int i = Array.IndexOf(seq, sender);
            if (i >= 0 && i < seq.Length - 1) { seq[i + 1].Focus(); seq[i + 1].SelectAll(); }
            else
            {
                RefreshChasu();         // 영업부서 포커스 전에 차수 갱신
                cboBuse.Focus();
            }
        }

        // ── 조회 / 인쇄·확정 / 엑셀 / 페이지설정 ───────────────────────────────────
        public void ProSearch()
        {
            // The date must parse exactly as yyyyMMdd, so a month of "13" or a day of "31" in
            // April stops the search here, before the try block.
            string ds = Ymd();
            if (!IsYmd8(ds))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }
            string buse = CodeOf(cboBuse);
            string cust = SS(txtCustCd.Text);
            // A blank or non-numeric round becomes 0, so the search then returns the rows not yet
            // assigned a round.
            int chasu   = Val0(cboChasu.Text);
            string carCd = GetCarCd();
            // The key is stored before the query runs. If the query returns nothing, or fails, the
            // grid stays empty, so ProPrint still refuses.
            _searchKey = SearchKey();

            try
            {
                Cursor = Cursors.WaitCursor;
                // The grid's layout is suspended while rows are added; the finally block resumes
                // it, even after an error.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                using (var conn = DbHelper.GetMainConnection())
                {
                    // 1) 차수 합계 데이터 갱신용 SP (실패해도 기존 데이터로 진행)
                    try
                    {
                        // The procedure runs on the same connection just before the aggregation,
                        // so anything it writes to WJ120 is visible to the SELECT below. Its
                        // second argument is the fixed string "1".
                        conn.Execute(
                            "EXEC pg_WJ120_buse @S, @G, @ED, @C, @U",
                            new { S = AppGlobals.SaupCd, G = "1", ED = ds, C = cust, U = AppGlobals.EmpCd });
                    }
                    catch (Exception ex) { ErrorLogger.Log("frmCHUL14.ProSearch.pg_WJ120_buse", ex); }

                    // 2) 품번별 SUM(boxqty/eaqty) + lot/jpnm/단위/입수(WJ020 INNER JOIN)
                    var sb = new StringBuilder();
                    // The location column is fnGetSearch applied to the item's lot code, with the
                    // fixed arguments '0000' and 'L'.
                    sb.Append("SELECT dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
                    sb.Append("       t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, ");
                    sb.Append("       j.danwi_020 AS danwi_020, j.cnt_020 AS cnt_020, ");
                    sb.Append("       SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty ");
                    sb.Append("  FROM WJ120 t ");
                    sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
                    // The inner join keeps only rows whose customer belongs to the chosen delivery
                    // group in this business unit.
                    if (carCd.Length > 0)
                        sb.Append("  INNER JOIN WJ030 cc ON cc.saup_030 = @S AND cc.custcd_030 = t.custcd_120 AND cc.car_030 = @CAR ");
                    sb.Append(" WHERE t.ymd_120 = @ED ");
                    if (buse.Length > 0) sb.Append(" AND t.buse_120 = @BUSE ");
                    if (cust.Length > 0) sb.Append(" AND t.custcd_120 = @C ");
                    // The round filter is always applied, even at 0, so the grid never mixes
                    // rounds.
                    sb.Append("   AND t.chasu_120 = @CHASU ");
                    // RTRIM makes a value padded with trailing spaces still match, so rows whose
                    // gubun_120 is 반품 or 선출 are left out of the totals.
                    sb.Append("   AND RTRIM(t.gubun_120) <> '반품' ");
                    sb.Append("   AND RTRIM(t.gubun_120) <> '선출' ");
                    // Grouping on the item code together with its master columns gives one row per
                    // item; ordering by lot then name lists the items in location order.
                    sb.Append(" GROUP BY j.lot_020, t.jpcd_120, j.jpnm_020, j.danwi_020, j.cnt_020 ");
                    sb.Append(" ORDER BY j.lot_020, j.jpnm_020 ASC");

                    int anyCnt = 0;
                    decimal sumBox = 0, sumEa = 0;
                    // buffered: true reads every row before the loop starts adding grid rows.
                    foreach (var row in conn.Query<SumRow>(sb.ToString(),
                        new { S = AppGlobals.SaupCd, ED = ds, BUSE = buse, C = cust, CHASU = chasu, CAR = carCd },
                        buffered: true).AsList())
                    {
                        anyCnt++;
                        // NULL sums count as 0 in the totals and show as blank cells through FmtQ.
                        decimal xbox = row.boxqty ?? 0m;
                        decimal xea  = row.eaqty ?? 0m;
                        // The eight values follow the column order set up in
                        // InitializeComponent_Impl; a column change there requires the same change
                        // here and in the total row.
                        dgv.Rows.Add(
                            anyCnt.ToString(),
                            SS(row.lotnm),
                            SS(row.jpcd_120),
                            SS(row.jpnm_020),
                            FmtN(row.cnt_020 ?? 0),
                            FmtQ(xbox),
                            FmtQ(xea),
                            SS(row.danwi_020)
                        );
                        sumBox += xbox;
                        sumEa  += xea;
                    }

                    // 합계 행 (연한파란 배경)
                    if (anyCnt > 0)
                    {
                        // The total row is an ordinary grid row, so it counts in dgv.Rows.Count
                        // and appears in printing and Excel export. Example: item rows with 3 and
                        // 2.5 boxes give a total of "5.5".
                        int ssr = dgv.Rows.Add("", "", "", "합계", "", FmtQ(sumBox), FmtQ(sumEa), "");
                        var rs = dgv.Rows[ssr].DefaultCellStyle;
                        rs.BackColor = Color.FromArgb(220, 226, 240);
                        rs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                    }

                    // The item count uses thousands separators, so 1234 items show as "1,234".
                    lblStatus.Text = $"  집계 완료 — {anyCnt:#,##0}품목  /  {ds}  차수 {chasu}";
                    if (anyCnt == 0)
                        MessageBox.Show("조회 데이타가 없습니다.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL14.ProSearch", ex);
                // Any error shows its message; the finally block below still restores the layout
                // and the cursor.
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void ProPrint()
        {
            // The same date check as ProSearch runs before any database access.
            string ds = Ymd();
            if (!IsYmd8(ds))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }
            // The grid must hold a search result made under the current filters, so a confirm
            // cannot run on rows that were searched under other filters.
            if (dgv.Rows.Count == 0 || _searchKey != SearchKey())
            {
                MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
                return;
            }

            string buse = CodeOf(cboBuse);
            string cust = SS(txtCustCd.Text);
            // Round 0 means no round was chosen; the confirm then allocates a new round number
            // below.
            int chasu  = Val0(cboChasu.Text);
            // Holds the employee code, which is written to sys_user.
            string day = SS(AppGlobals.EmpCd);

            string carCd = GetCarCd();

            try
            {
                // Returns inside the try block still reach the finally block that restores the
                // cursor.
                Cursor = Cursors.WaitCursor;

                // ── 출고 출력 권한(ChkSep020(5))이 없으면 재출력 여부 확인 ──────────────
                if (!ChkSep020(5))
                {
                    // Users without output permission 5 cannot confirm a set that WJ126 already
                    // marks as printed; users with it may confirm again. The check uses the date,
                    // department, customer and round only. ExecuteScalar reads the first column of
                    // the first row, and no row gives 0, so the confirm proceeds.
                    using (var conn = DbHelper.GetMainConnection())
                    {
                        // 이미 출고지시(print_126 >= 1) → 차단
                        // 사업장: SAUP_CD + 공통코드 '0000' 허용
                        var chk = new StringBuilder();
                        chk.Append("SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y");
                        if (buse.Length > 0) chk.Append(" AND buse_126 = @B");
                        if (cust.Length > 0) chk.Append(" AND custcd_126 = @C");
                        chk.Append(" AND chasu_126 = @CH");
                        int preCount = conn.ExecuteScalar<int?>(chk.ToString(),
                            new { SAUP = AppGlobals.SaupCd, Y = ds, B = buse, C = cust, CH = chasu }) ?? 0;
                        if (preCount >= 1)
                        {
                            MessageBox.Show(
                                "이미 출고지시한 자료입니다. 다시 출력 할 수 없습니다.",
                                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                // The confirm writes run on a second connection. Each Execute completes on its
                // own, so an exception in a later statement leaves the earlier writes in place;
                // the catch block only logs the error and shows a message.
                using (var conn = DbHelper.GetMainConnection())
                {
                    // (2) 차수 미지정 시 +1
                    int cht;
                    // The new round is one more than the highest WJ126 round for the date, across
                    // this business unit and '0000'; with a maximum of 3 it becomes 4, and with
                    // none it becomes 1. Only WJ126 is consulted.
                    if (chasu == 0)
                    {
                        int maxCh = conn.ExecuteScalar<int?>(
                            "SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = ds }) ?? 0;
                        cht = maxCh + 1;
                    }
                    else
                    {
                        cht = chasu;
                    }

                    // (3) WJ126 UPDATE print_126=1 → 0건이면 INSERT
                    var upSql = new StringBuilder();
                    // The update matches saup_126 of either this business unit or '0000', while
                    // the insert below always writes this business unit's code.
                    upSql.Append("UPDATE WJ126 SET print_126 = 1, ");
                    upSql.Append("                 sys_user   = @U, ");
                    upSql.Append("                 sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) ");
                    upSql.Append(" WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y ");
                    if (buse.Length > 0) upSql.Append(" AND buse_126 = @B ");
                    if (cust.Length > 0) upSql.Append(" AND custcd_126 = @C ");
                    upSql.Append(" AND chasu_126 = @CH");
                    int upd = conn.Execute(upSql.ToString(),
                        new { SAUP = AppGlobals.SaupCd, U = day, Y = ds, B = buse, C = cust, CH = cht });
                    // When no WJ126 row matched, one row is inserted for the filters. An empty
                    // department or customer is stored as an empty string. All three timestamps
                    // are the current time as text in SQL Server style 20 (yyyy-mm-dd hh:mi:ss).
                    if (upd <= 0)
                    {
                        const string insSql =
                            "INSERT INTO WJ126 " +
                            " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, " +
                            "  sys_user, sys_insert, sys_update, sys_delete) " +
                            " VALUES (@SAUP,@Y, @B, @C, @CH, 1, @U, " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))";
                        conn.Execute(insSql,
                            new { SAUP = AppGlobals.SaupCd, Y = ds, B = buse, C = cust, CH = cht, U = day });
                    }

                    // (4) chasu = 0 일 때만 WJ1201/WJ120 차수 UPDATE
                    if (chasu == 0)
                    {
                        // The sales department and delivery group filters on WJ1201 use the customer
                        // master WJ030 (buse_030, car_030), not buse_120 on the row. The set of
                        // rows stamped can therefore differ from the set the search grid grouped
                        // by buse_120.
                        var sbA = new StringBuilder();
                        sbA.Append("UPDATE TT SET TT.chasu_1201 = @CH, ");
                        sbA.Append("              TT.sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) ");
                        sbA.Append(" FROM WJ1201 TT ");
                        sbA.Append(" INNER JOIN WJ030 SS ON SS.custcd_030 = TT.custcd_1201 AND SS.saup_030 = @S ");
                        sbA.Append(" WHERE TT.ymd_1201 = @Y ");
                        if (buse.Length > 0) sbA.Append(" AND SS.buse_030 = @BUSE ");
                        if (carCd.Length > 0) sbA.Append(" AND SS.car_030 = @CAR ");  // 배송부서 필터
                        if (cust.Length > 0) sbA.Append(" AND TT.custcd_1201 = @C ");
                        // Only rows still at round 0 receive the new round, so rows confirmed
                        // under an earlier round keep it.
                        sbA.Append(" AND TT.chasu_1201 = 0");
                        // Runs after the WJ126 write; WJ1201 is updated before WJ120.
                        conn.Execute(sbA.ToString(),
                            new { CH = cht, S = AppGlobals.SaupCd, Y = ds, BUSE = buse, C = cust, CAR = carCd });

                        // WJ120 gets the same round as WJ1201 above, with the department filtered
                        // on buse_120 as the search does, so the two tables stay in step. If only one were changed, the search, which
                        // reads WJ120, would no longer agree with WJ1201.
                        var sbB = new StringBuilder();
                        sbB.Append("UPDATE TT SET TT.chasu_120 = @CH, ");
                        sbB.Append("              TT.sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) ");
                        sbB.Append(" FROM WJ120 TT ");
                        sbB.Append(" INNER JOIN WJ030 SS ON SS.custcd_030 = TT.custcd_120 AND SS.saup_030 = @S ");
                        sbB.Append(" WHERE TT.ymd_120 = @Y ");
                        if (buse.Length > 0) sbB.Append(" AND TT.buse_120 = @BUSE ");
                        if (carCd.Length > 0) sbB.Append(" AND SS.car_030 = @CAR ");  // 배송부서 필터
                        if (cust.Length > 0) sbB.Append(" AND TT.custcd_120 = @C ");
                        // The WJ120 statement uses the same round-0 rule, so the rows ProSearch
                        // summed under round 0 are now found under round cht.
                        sbB.Append(" AND TT.chasu_120 = 0");
                        conn.Execute(sbB.ToString(),
                            new { CH = cht, S = AppGlobals.SaupCd, Y = ds, BUSE = buse, C = cust, CAR = carCd });
                    }

                    // Shows the round number actually used, which is the new round when none was
                    // chosen.
                    lblStatus.Text = $"  출고확정 완료 — 차수 {cht}  /  매출일 {ds}";
                }

                // (5) 인쇄
                if (dgv.Rows.Count > 0)
                    GridReportHelper.PrintGrid(this, dgv, "출고장(차수)", BuildCond());

                // (6) 차수 콤보 갱신
                RefreshChasu();

                // 출고확정 후 차수 콤보 — 차수 미지정이었으면 최대 차수 선택
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The grid printed above is the one searched before the confirm. RefreshChasu
                    // has just reloaded the rounds, and here the combo is pointed at the highest
                    // round for the date, so the new round is selected when it appears in the
                    // list. Because the round changed, SearchKey no longer equals _searchKey, and
                    // another confirm needs a fresh search.
                    int maxAfter = conn.ExecuteScalar<int?>(
                        "SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y",
                        new { SAUP = AppGlobals.SaupCd, Y = ds }) ?? 0;
                    int selected = chasu == 0 ? maxAfter : chasu;  // 새로 만든 차수 선택
                    cboChasu.Text = selected.ToString();
                }
            }
            catch (Exception ex)
            {
                // Also reached when an earlier write succeeded and a later one failed; those
                // earlier writes stay committed.
                ErrorLogger.Log("frmCHUL14.ProPrint", ex);
                MessageBox.Show("출고확정 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>SEP020 권한 체크 — gubun 별 권한 컬럼 값이 1이면 통과.
        ///   사원코드 QUATAFEN 또는 1000 이면 모니터링 우회.
        ///   SEP020 행이 없으면 차단.</summary>
        private static bool ChkSep020(int gubun)
        {
            // The employee code is trimmed and uppercased before the comparison; either of the two
            // fixed codes returns true without a query.
            var empUp = AppGlobals.EmpCd.Trim().ToUpper();
            if (empUp == "QUATAFEN" || empUp == "1000") return true;   // 모니터링 우회

            string col;
            // Each permission number maps to one column of SEP020. Any other number returns false.
            // The column name joined into the SQL comes only from this switch.
            switch (gubun)
            {
                case 1: col = "magam_020";   break;
                case 2: col = "junsave_020"; break;
                case 3: col = "junprt_020";  break;
                case 4: col = "outsave_020"; break;
                case 5: col = "outprt_020";  break;
                case 6: col = "segum_020";   break;
                default: return false;
            }
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // No SEP020 row, or a NULL value, becomes 0. Only the value 1 grants the
                    // permission, and any exception denies it.
                    int v = conn.ExecuteScalar<int?>(
                        "SELECT " + col + " FROM SEP020 WHERE sacd_020=@C",
                        new { C = AppGlobals.EmpCd }) ?? 0;
                    return v == 1;
                }
            }
            catch { return false; }
        }

        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

        private void btnConfirm_Click(object? sender, EventArgs e)
        {
            // Only an explicit Yes runs ProPrint; No leaves the database untouched.
            var r = MessageBox.Show("출고지시(출고장) 확정/인쇄 하시겠습니까?",
                "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r == DialogResult.Yes) ProPrint();
        }

        private void btnPrint_Click(object? sender, EventArgs e)
        {
            // Prints the grid as it stands, with no database writes and no check of _searchKey.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv, "출고장(차수)", BuildCond());
        }
        private void btnExcel_Click(object? sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The export title carries the eight-digit date from Ymd().
            GridReportHelper.ExcelExport(this, dgv, "출고장(차수) " + Ymd(), BuildCond());
        }
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();


        // ── 헬퍼 ──────────────────────────────────────────────────────────────────────────
        private string BuildCond()
        {
            // The date appears as typed, so unpadded boxes give "2024-5-7". The department and
            // group appear only when a filter is active. The round is always shown, and a blank
            // round shows as 0.
            var parts = new List<string>();
            parts.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            if (CodeOf(cboBuse).Length > 0) parts.Add("영업부서 : " + cboBuse.Text.Trim());
            if (GetCarCd().Length > 0)       parts.Add("배송부서 : " + cboCar.Text.Trim());
            string custNm = SS(txtCustNm.Text);
            if (custNm.Length > 0) parts.Add("매출처 : " + custNm);
            parts.Add($"차수 : {Val0(cboChasu.Text)}");
            // The parts are separated by three spaces and enclosed in brackets, and the result is
            // printed with the grid.
            return "[ " + string.Join("   ", parts) + " ]";
        }

        /// <summary>
        /// The three boxes are trimmed, month and day are left-padded with '0' to two digits, and
        /// the result to 8 characters. For example, "2024"+"5"+"7" gives "20240507".
        /// </summary>
        private string Ymd() => (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        /// <summary>
        /// The text is trimmed, so a leading space never makes p zero. Without a space the whole
        /// text is the code, so "(전체)" would come back unchanged; GetCarCd therefore tests the
        /// index first. Example: "C10 North" gives "C10".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string raw = (cbo.Text ?? "").Trim();
            if (raw.Length == 0) return "";
            int p   = raw.IndexOf(' ');
            string c = p > 0 ? raw.Substring(0, p) : raw;
            return c.Trim();
        }
        /// <summary>
        /// Example: date 20240507, department P01, no customer, round blank and all groups give
        /// "20240507|P01||0|". A blank round and "0" give the same key because both pass through
        /// Val0.
        /// </summary>
        private string SearchKey() =>
            Ymd() + "|" + CodeOf(cboBuse) + "|" + SS(txtCustCd.Text) + "|" + Val0(cboChasu.Text) + "|" + GetCarCd();
        /// <summary>
        /// Maps null to "" and trims, so callers compare lengths without null checks.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();
        /// <summary>
        /// Anything that does not parse as an int, including blank, becomes 0.
        /// </summary>
        private static int Val0(string? s) => int.TryParse(SS(s), out int v) ? v : 0;
        /// <summary>
        /// Requires exactly eight digits forming a real calendar date, read with the invariant
        /// culture.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Zero shows as blank. Thousands separators are added and at most two decimals kept, so
        /// 1234.5 gives "1,234.5" and 2.346 gives "2.35".
        /// </summary>
        private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Same pattern for whole numbers, so no decimals ever appear.
        /// </summary>
        private static string FmtN(int    v) => v == 0 ? "" : v.ToString("#,##0.##");

        // ── 설정 저장/복원 ───────────────────────────────────────────────────────────────────
        private void SaveSettings()
        {
            // CreateSubKey opens the key or creates it. The four bounds are stored as DWORDs, and
            // any registry error is ignored.
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// On first run the key is missing, so the constructor's size and the default position
        /// stay. Missing values default to 40, 40, 1320 and 760. Width and height are raised to
        /// MinimumSize (1100×600); the position is not checked.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    int l = Convert.ToInt32(key.GetValue("FORM_LEFT",   40));
                    int t = Convert.ToInt32(key.GetValue("FORM_TOP",    40));
                    int w = Convert.ToInt32(key.GetValue("FORM_WIDTH",  1320));
                    int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 760));
                    SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ── dgv 컬럼 빌더 ────────────────────────────────────────────────────────────────────
        private DataGridViewTextBoxColumn NewCol(string text, int width,
            ContentAlignment align = ContentAlignment.MiddleLeft)
        {
            // Only MiddleCenter and MiddleRight are mapped; every other alignment falls back to
            // MiddleLeft.
            var al = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                _                              => DataGridViewContentAlignment.MiddleLeft
            };
            var col = new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = al,
                    ForeColor = Color.Black
                }
            };
            return col;
        }

        /// <summary>
        /// Each call creates its own Font; every toolbar button gets a fixed 108×36 size with white
        /// text.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(108, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        // ============================================================
        // UI 코드 (Designer.cs 대체)
        // ============================================================
        private void InitializeComponent_Impl()
        {
            // ── 메뉴 툴바 ────────────────────────────────────────────────────────────────────
            tsMain = new ToolStrip();
            // Assigning through these properties also attaches each button's Click handler,
            // because the property setters wire the events.
            btnSearch       = new ToolStripButton();
            btnConfirm      = new ToolStripButton();
            btnPrint        = new ToolStripButton();
            btnExcel        = new ToolStripButton();
            btnPrintSetup   = new ToolStripButton();
            btnClose        = new ToolStripButton();

            // ── 검색영역 패널 ────────────────────────────────────────────────────────────────
            pnlSearch = new Panel();
            // The setters for the three date boxes attach ymd_KeyDown, which drives the Enter-key
            // focus chain.
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            // The cboBuse setter attaches its change handler. cboCar is a plain field, so its
            // handler is attached by hand when the search row is built.
            cboBuse = new ComboBox();
            cboCar  = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            cboChasu = new ComboBox();

            // ── 그리드 ──────────────────────────────────────────────────────────────────────
            dgv = new DataGridView();

            // ── 상태바 ──────────────────────────────────────────────────────────────────────
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout is suspended while the controls are configured and resumed at the end of this
            // method.
            SuspendLayout();

            // ── 폼 속성 ──────────────────────────────────────────────────────────────────────
            Text            = "출고장(차수)";
            Tag             = "FRMCHUL14";
            BackColor       = Color.FromArgb(240, 242, 248);
            // With no auto-scaling, the pixel positions used below stay fixed whatever the display
            // DPI.
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(1100, 600);
            KeyPreview      = true;
            Size            = new Size(1320, 760);

            // ── ToolStrip ────────────────────────────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer  = new DarkRenderer();

            SetTsBtn(btnSearch,     "조회(F6)",   Color.FromArgb(0, 100, 180));
            SetTsBtn(btnConfirm,    "출고확정",   Color.FromArgb(20, 40, 120));
            SetTsBtn(btnPrint,      "인쇄",       Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,      "엑셀",       Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정",       Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,      "종료(ESC)",  Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, btnConfirm,
                new ToolStripSeparator(),
                btnPrint, btnExcel, btnPrintSetup,
                new ToolStripSeparator(),
                btnClose,
            });

            // ── 검색영역: 2행 ─────────────────────────────────────────────────────────
            pnlSearch.Dock = DockStyle.Top;
            // Height 48 fits header labels at y=1 (22 px tall) above inputs at y=23 (24 px tall).
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // Row1: 매출일
            AddHdr(pnlSearch, "매출일", 2, 1, 180);
            StyleNum(txtYY,    2,   23,     50);
            // Dot labels between the year, month and day boxes; they are added to the panel
            // directly.
            pnlSearch.Controls.Add(new Label { Text = "·", Location = new Point(52, 23), Size = new Size(12, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _ctlFont });
            StyleNum(txtMM,    64,  23,     36);
            pnlSearch.Controls.Add(new Label { Text = "·", Location = new Point(100, 23), Size = new Size(12, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _ctlFont });
            StyleNum(txtDD,   112,  23,     36);
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal,  148, 23);

            // Row1 확장: 영업부서 / 배송부서 / 매출처 / 검색
            AddHdr(pnlSearch, "영업부서", 182,   1, 150);
            StyleCbo(cboBuse, 182,          23,     150);
            AddHdr(pnlSearch, "배송부서", 332,   1, 150);
            StyleCbo(cboCar,  332,          23,     150);
            // Attached by hand because cboCar has no wiring property.
            cboCar.SelectedIndexChanged += cboCar_SelectedIndexChanged;
            AddHdr(pnlSearch, "매출처", 482,   1, 284);
            StyleTxt(txtCustNm, 482,        23,     170);
            // Starts name entry in Hangul input mode.
            txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTxt(txtCustCd, 652,        23,      80);
            // The code box is read-only. Only DoCustSearch fills it, and any edit of the name
            // clears it.
            txtCustCd.ReadOnly = true;
            txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
            StylePick(btnPickCust,  732,    23);
            btnPickCust.Text = "찾기";
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);

            // 차수
            AddHdr(pnlSearch, "차수", 766,       1,  70);
            StyleCbo(cboChasu, 766,         23,      70);

            // The inputs join the panel after the header labels that AddHdr already added.
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal,
                cboBuse, cboCar, txtCustNm, txtCustCd, btnPickCust,
                cboChasu,
            });

            // ── 그리드 ─────────────────────────────────────────────────────────────────────
            ConfigGrid(dgv);
            dgv.Dock         = DockStyle.Fill;
            // This column order must match the values passed to dgv.Rows.Add in ProSearch,
            // including the total row.
            dgv.Columns.Add(NewCol("순번",    50  , ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("위치",    130));
            dgv.Columns.Add(NewCol("품번",   120));
            dgv.Columns.Add(NewCol("품명",   300));
            dgv.Columns.Add(NewCol("입수",    60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스수", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위",    70, ContentAlignment.MiddleCenter));
            // 박스수 and 낱개수 sit side by side here and there is no 총수량 or price column, so only the
            // 수량 group is attached.
            ApplyQtyGroupHeader(dgv);  // 그룹헤더 — 박스수/낱개수 spanning "수량"
            // 기본 셀 글자색 검정
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            // 정렬/편집 잠금
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                // With sorting disabled, the total row stays last and the sequence numbers stay in
                // order.
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // ── 상태바 ───────────────────────────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 폼 컨트롤 등록 (Dock 역순) ───────────────────────────────────────────────────
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // Attaches the shared date-input behaviour to the three date boxes.
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            // Layout resumes only once every control is configured, and PerformLayout then applies
            // the docking in one pass.
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 헬퍼 (컨트롤 빌더) ──────────────────────────────────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            // The label width is the measured text width plus 14 px of padding, and the height is
            // fixed at 20.
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            int lblW = TextRenderer.MeasureText(text, _lblFont).Width + 14;
            lbl.SetBounds(x, y, lblW, 20);
            parent.Controls.Add(lbl);
        }

        // 테이블 헤더 스타일 — 회색 배경 + 단일선 테두리 + 중앙정렬.
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            // Unlike AddLbl, the caller supplies the width, so the header matches the width of the
            // input below it.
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

        /// <summary>
        /// Date-part style: fixed 24 px height, bold font and single border; the centred alignment
        /// set later overrides the left alignment here.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _ctlFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Same as StyleNum, except the text alignment is left unchanged.
        /// </summary>
        private static void StyleTxt(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _ctlFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        /// <summary>
        /// With DropDownList the text can only be one of the items, so CodeOf and Val0 always parse
        /// list values.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _ctlFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Sets the calendar glyph; callers such as the customer button change the text afterwards.
        /// TabStop is false, so Tab skips these buttons.
        /// </summary>
        private static void StylePick(Button btn, int x, int y)
        {
            btn.Text = "📅";
            btn.SetBounds(x, y, 34, 26);
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = Color.FromArgb(60, 80, 120);
            btn.ForeColor = Color.White;
            btn.Font = new Font("Segoe UI Symbol", 10f, FontStyle.Regular);
            btn.Cursor = Cursors.Hand;
            btn.TabStop = false;
        }

        // 공용 그리드 스타일 (10pt 굴림, 헤더 28 / 행 24)
        private void ConfigGrid(DataGridView g)
        {
            // User row adding and deletion are off, so every row in the grid comes from ProSearch.
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;

            // Header height 28 and row height 24 in pixels.
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            // The header font comes from AppFontManager, the same helper that styles the total
            // row.
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>그룹헤더 헬퍼.
        ///   "박스수","낱개수" 컬럼이 연속이면 위 행에 "수량" 그룹라벨(바로 뒤에 "총수량"이 있으면 함께 묶음).
        ///   "박스가","낱개가" 컬럼이 연속이면 "단가" 그룹라벨.</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both indices were found and column l is displayed immediately to the
            // right of column a.
            bool Adj(int a, int l) => a >= 0 && l >= 0
                && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;

            try
            {
                int iBox = -1, iEa = -1, iTotal = -1;
                int pBox = -1, pEa = -1;
                // Columns are matched by trimmed header text; if two share a header, the later one
                // wins.
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBox   = c.Index; break;
                        case "낱개수": iEa    = c.Index; break;
                        case "총수량": iTotal = c.Index; break;
                        case "박스가": pBox   = c.Index; break;
                        case "낱개가": pEa    = c.Index; break;
                    }
                }
                var spans = new List<(string label, int[] cols)>();
                var subs  = new Dictionary<int, string>();
                // A 총수량 column joins the quantity group only when it directly follows 낱개수;
                // otherwise the group spans two columns.
                if (Adj(iBox, iEa))
                {
                    subs[iBox] = "박스";
                    subs[iEa]  = "낱개";
                    if (Adj(iEa, iTotal))
                    {
                        spans.Add(("수량", new[] { iBox, iEa, iTotal }));
                        subs[iTotal] = "총수량";
                    }
                    else { spans.Add(("수량", new[] { iBox, iEa })); }
                }
                if (Adj(pBox, pEa))
                {
                    spans.Add(("단가", new[] { pBox, pEa }));
                    subs[pBox] = "박스";
                    subs[pEa]  = "낱개";
                }
                // Nothing is attached unless at least one group was found, and any failure is only
                // logged.
                if (spans.Count > 0) GridGroupHeader.Attach(g, spans, subs);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL14.ApplyQtyGroupHeader", ex); }
        }

        // ── 컨트롤 선언 ──────────────────────────────────────────────────────────────────────
        // 검색영역
        private Panel pnlSearch                  = null!;
        /// <summary>
        /// Plain field with no wiring property; its handler is attached in
        /// InitializeComponent_Impl.
        /// </summary>
        private ComboBox cboCar                  = null!;

        // 상태바
        private StatusStrip stBar               = null!;
        /// <summary>
        /// Status label text is replaced after each search and after each confirm.
        /// </summary>
        private ToolStripStatusLabel lblStatus  = null!;

        // ── IContainer ───────────────────────────────────────────────────────────────────────
        private System.ComponentModel.IContainer components = null!;

        /// <summary>
        /// Disposes the container when present. base.Dispose sits in finally, so it runs even if
        /// disposing the container throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Empty on purpose in the sense that InitializeComponent_Impl builds every control; the
        /// constructor still calls both.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ── 컨트롤 속성 ─────────────────────────────────────────────────────────────────
        private ToolStrip? _tsMain;

        /// <summary>
        /// Synchronized accessors lock on the form instance for each get and set.
        /// </summary>
        ToolStrip tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _tsMain!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }

        private ToolStripButton? _btnSearch;
        private ToolStripButton? _btnConfirm;
        private ToolStripButton? _btnPrint;
        private ToolStripButton? _btnExcel;
        private ToolStripButton? _btnPrintSetup;
        private ToolStripButton? _btnClose;

        /// <summary>
        /// The setter detaches the handler from the old button before attaching it to the new one,
        /// so reassigning never leaves two handlers or a handler on a discarded button.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSearch!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton btnConfirm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnConfirm!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnConfirm != null) _btnConfirm.Click -= btnConfirm_Click;
                _btnConfirm = value;
                if (_btnConfirm != null) _btnConfirm.Click += btnConfirm_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrint!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnExcel!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrintSetup!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnClose!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        private TextBox? _txtYY;
        private TextBox? _txtMM;
        private TextBox? _txtDD;
        private Button? _btnCal;
        private ComboBox? _cboBuse;
        private TextBox? _txtCustNm;
        private TextBox? _txtCustCd;
        private Button? _btnPickCust;
        private ComboBox? _cboChasu;

        /// <summary>
        /// The year, month and day properties all route KeyDown to ymd_KeyDown, which uses the
        /// sender's position in the array to move focus.
        /// </summary>
        private TextBox txtYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtYY!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null) _txtYY.KeyDown -= ymd_KeyDown;
                _txtYY = value;
                if (_txtYY != null) _txtYY.KeyDown += ymd_KeyDown;
            }
        }

        private TextBox txtMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtMM!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null) _txtMM.KeyDown -= ymd_KeyDown;
                _txtMM = value;
                if (_txtMM != null) _txtMM.KeyDown += ymd_KeyDown;
            }
        }

        private TextBox txtDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtDD!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null) _txtDD.KeyDown -= ymd_KeyDown;
                _txtDD = value;
                if (_txtDD != null) _txtDD.KeyDown += ymd_KeyDown;
            }
        }

        private Button btnCal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnCal!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }

        private ComboBox cboBuse
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboBuse!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboBuse != null) _cboBuse.SelectedIndexChanged -= cboBuse_SelectedIndexChanged;
                _cboBuse = value;
                if (_cboBuse != null) _cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Wires two handlers: KeyDown runs the customer search, and TextChanged clears the stored
        /// code.
        /// </summary>
        private TextBox txtCustNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtCustNm!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown   -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown   += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                }
            }
        }

        /// <summary>
        /// No handlers; the code changes only through DoCustSearch and the name's TextChanged.
        /// </summary>
        private TextBox txtCustCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtCustCd!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _txtCustCd = value;
        }

        private Button btnPickCust
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPickCust!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }

        /// <summary>
        /// No change handler, so picking another round does not clear the grid; SearchKey includes
        /// the round, so ProPrint still refuses until the user searches again.
        /// </summary>
        private ComboBox cboChasu
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboChasu!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _cboChasu = value;
        }

        private DataGridView? _dgv;

        /// <summary>
        /// No grid events are wired; rows come only from ProSearch.
        /// </summary>
        private DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _dgv!;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }

        // ── 다크 ToolStrip 렌더러 ────────────────────────────────────────────────────
        private sealed class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passes DarkColors to the professional renderer, so the toolbar uses those overridden
            /// colours.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private sealed class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All three gradient stops and the border use one colour, so the toolbar paints flat
            /// with no visible edge.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd   => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder        => Color.FromArgb(51, 68, 100);
        }
    }
}
