namespace SylaFen
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;
    using Dapper;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.Win32;

    /// <summary>
    /// frmCHULTOT14 — 출고장(차수, 통합).
    /// 기능 요약:
    ///   - 조회: pg_WJ120_buse 프로시저 실행 후 WJ120 판매 자료를 품목별(박스/낱개) 집계 → 품목 그리드.
    ///   - 출고확정: WJ126 확정 행 갱신/생성, 차수 0 자료에 확정 차수 부여 후 인쇄.
    ///   - 인쇄/엑셀/인쇄설정, 폼 위치·크기 레지스트리 기억.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmCHULTOT14 : Form
    {
        #region 생성자 / 폼 라이프사이클

        /// <summary>프로젝트 표준 레지스트리 위치 — 폼 크기/위치 기억.</summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHULTOT14";

        /// <summary>폼 표시 완료 여부 — 표시 전 Resize 에서는 위치를 저장하지 않는다.</summary>
        private bool _formShown = false;

        /// <summary>콤보 초기화 중 이벤트 재진입 방지.</summary>
        private bool _loadingCbo = false;

        /// <summary>마지막 조회 시점의 조회 조건 — 그리드 내용과 현재 조건 일치 여부 확인용.</summary>
        private string _searchKey = null;

        public frmCHULTOT14()
        {
            InitializeComponent();
            // The designer method is empty. All controls are created and wired here, before the
            // form events are subscribed.
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        /// <summary>폼 로드 — 위치 복원, 콤보 채움, 기본값 설정.</summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        /// <summary>폼 표시 후 연도 입력칸에 포커스.</summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds taken while minimized are not the normal window position, so they are not
            // saved.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMCHULTOT14");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Shown has not fired while Load restores the bounds, so the SetBounds there does not
            // write intermediate sizes back. Minimized bounds are never stored.
            if (!_formShown || this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
            { return; }
            SaveSettings();
        }

        /// <summary>ESC=닫기, F6=조회.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled here rather than in a KeyDown handler, so Escape and F6 work whichever
            // control has focus.
            if (keyData == Keys.Escape) { this.Close(); return true; }
            if (keyData == Keys.F6)
            {
                ProSearch();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>매출일 기본값 = 오늘.</summary>
        private void InitDefaults()
        {
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        /// <summary>영업부서(WJ010 gubun_010='P') 콤보 채움, 차수 콤보는 빈 항목 하나로 초기화.</summary>
        private void LoadCombos()
        {
            // Setting SelectedIndex below raises cboBuse_SelectedIndexChanged. The flag keeps that
            // handler from querying chasu before InitDefaults has filled the date.
            _loadingCbo = true;
            cboBuse.Items.Clear();
            cboBuse.Items.Add("");   // 전체
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    foreach (var r in conn.Query<(string Code, string Name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' AND saup_010=@S ORDER BY code_010 ASC",
                        new { S = AppGlobals.SaupCd }))
                    {
                        // Items are "code name"; CodeOf later takes the part before the first
                        // space as the department code. On a query error only the blank item
                        // remains.
                        cboBuse.Items.Add($"{r.Code} {r.Name}".Trim());
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHULTOT14.LoadCombos", ex); }
            cboBuse.SelectedIndex = 0;

            cboChasu.Items.Clear();
            cboChasu.Items.Add("");
            cboChasu.SelectedIndex = 0;

            _loadingCbo = false;
        }

        /// <summary>영업부서 변경 시 차수 콤보 재산출 + 그리드 비움.</summary>
        private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the chasu query and grid clearing while the combos are being filled.
            if (_loadingCbo) return;
            RefreshChasu();
            dgv.Rows.Clear();
        }

        /// <summary>일자·영업부서·매출처 기준 WJ120 에 존재하는 차수 목록(내림차순) + 빈 항목.
        /// 이전 선택값이 목록에 있으면 유지하고, 없으면 빈 항목을 선택한다.</summary>
        private void RefreshChasu()
        {
            _loadingCbo = true;
            // The current choice is kept as text so it can be reselected after the list is
            // rebuilt.
            string keep = cboChasu.Text ?? "";
            cboChasu.Items.Clear();
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sb = new StringBuilder();
                    sb.Append("SELECT DISTINCT chasu_120 FROM WJ120 WHERE ymd_120 = @YMD");
                    string buse = BuseCode();
                    if (buse.Length > 0) { sb.Append(" AND buse_120 = @BUSE"); }
                    string cust = Ss(txtCustCd.Text);
                    if (cust.Length > 0) { sb.Append(" AND custcd_120 = @C"); }
                    sb.Append(" ORDER BY chasu_120 DESC");
                    foreach (var ch in conn.Query<int?>(sb.ToString(),
                        new { YMD = Ymd(), BUSE = buse, C = cust }))
                    {
                        // A null chasu is listed as "0", so "0" and the blank item both mean chasu
                        // 0.
                        cboChasu.Items.Add((ch ?? 0).ToString());
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHULTOT14.RefreshChasu", ex); }
            // The blank item goes last, so when the previous choice is no longer in the list, the
            // blank (read as chasu 0) is selected.
            cboChasu.Items.Add("");
            // A kept blank matches the appended blank item.
            int idx = cboChasu.Items.IndexOf(keep);
            cboChasu.SelectedIndex = idx >= 0 ? idx : cboChasu.Items.Count - 1;
            _loadingCbo = false;
        }

        #endregion

        #region 매출처 검색

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;   // 폼 기본버튼 발동 차단
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;            // 폼 도움말(F1) 발동 차단
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Clearing the name also drops the customer filter, since every query reads the code
            // box.
            if (txtCustNm.Text.Trim().Length == 0) { txtCustCd.Text = ""; }
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            DoCustSearch();
        }

        /// <summary>공통 매출처 검색창 — 선택한 경우에만 코드 설정 + 차수 재산출 + 조회.</summary>
        private void DoCustSearch()
        {
            string key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var result = CustSearchHelper.Search(key, "매출처", "", this);
                if (result == null) { return; }
                // The code is set before the name. Setting the name raises TextChanged, which
                // clears the code again only when the returned name is blank.
                txtCustCd.Text = result.CustCd;
                txtCustNm.Text = result.Sangho;
                RefreshChasu();
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHULTOT14.DoCustSearch", ex); }
        }

        #endregion

        #region 날짜 선택기 / Enter 이동

        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        /// <summary>Enter → 다음 칸(YY→MM→DD), 일 칸에서는 차수 재산출 후 영업부서로 이동.</summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var order = new TextBox[] { txtYY, txtMM, txtDD };
            int i = Array.IndexOf(order, sender);
            if (i >= 0 && i < order.Length - 1)
            {
                order[i + 1].Focus();
                order[i + 1].SelectAll();
            }
            else
            {
                // Enter in the day box, the last field, rebuilds the chasu list for the new date
                // before moving to the department combo.
                RefreshChasu();
                cboBuse.Focus();
            }
        }

        #endregion

        #region 조회/출력/엑셀

        /// <summary>조회: pg_WJ120_buse 프로시저 실행 후 WJ120 을 품목별(위치/품번/품명/입수/박스/낱개/단위)로 집계.
        /// 반품·선출 구분은 제외하며, 선택한 차수(빈 값 = 0)의 자료만 집계한다.</summary>
        public void ProSearch()
        {
            string date = Ymd();
            if (!IsYmd8(date))
            {
                MessageBox.Show("조회일자를 확인하세요.", this.Text);
                return;
            }

            string buse = BuseCode();
            string cust = Ss(txtCustCd.Text);
            int chasu = Val0(cboChasu.Text);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                using (var conn = DbHelper.GetMainConnection())
                {
                    // 집계 프로시저 — 실패해도 기록만 하고 조회는 계속한다.
                    try
                    {
                        // The procedure runs before the select on every search. If it throws, the
                        // error is only logged and the grid is filled from whatever WJ120 already
                        // holds.
                        conn.Execute(@"EXEC pg_WJ120_buse @S, @G, @ED, @C, @U",
                            new { S = AppGlobals.SaupCd, G = "1", ED = date, C = cust, U = AppGlobals.EmpCd });
                    }
                    catch (Exception exSp) { ErrorLogger.Log("frmCHULTOT14.ProSearch.pg_WJ120_buse", exSp); }

                    var sb = new System.Text.StringBuilder();
                    sb.Append("SELECT dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
                    sb.Append("       t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, ");
                    sb.Append("       j.danwi_020 AS danwi_020, j.cnt_020 AS cnt_020, ");
                    sb.Append("       SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty ");
                    sb.Append("  FROM WJ120 t ");
                    sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
                    sb.Append(" WHERE t.ymd_120 = @ED ");
                    if (buse.Length > 0) { sb.Append(" AND t.buse_120 = @BUSE "); }
                    if (cust.Length > 0) { sb.Append(" AND t.custcd_120 = @C "); }
                    // Chasu is always filtered. A blank chasu combo becomes 0, so the grid then
                    // shows only rows not yet given a chasu.
                    sb.Append("   AND t.chasu_120 = @CHASU ");
                    sb.Append("   AND RTRIM(t.gubun_120) <> '반품' ");
                    sb.Append("   AND RTRIM(t.gubun_120) <> '선출' ");
                    sb.Append(" GROUP BY j.lot_020, t.jpcd_120, j.jpnm_020, j.danwi_020, j.cnt_020 ");
                    sb.Append(" ORDER BY j.lot_020, j.jpnm_020 ASC");

                    int n = 0;
                    decimal totBox = 0, totEaQ = 0;
                    foreach (var r in conn.Query<SumRow>(sb.ToString(),
                        new { SAUP = AppGlobals.SaupCd, ED = date, BUSE = buse, C = cust, CHASU = chasu }))
                    {
                        n++;
                        // Null sums count as 0 in both the row and the totals.
                        decimal box = r.boxqty ?? 0, ea = r.eaqty ?? 0;
                        dgv.Rows.Add(n.ToString(), Ss(r.lotnm), Ss(r.jpcd_120), Ss(r.jpnm_020),
                            FmtN(r.cnt_020 ?? 0), FmtQ(box), FmtQ(ea), Ss(r.danwi_020));
                        totBox += box; totEaQ += ea;
                    }
                    // The totals row is added only when at least one item row exists, and it
                    // counts toward dgv.Rows.Count.
                    if (n > 0)
                    {
                        // The label sits in the 품명 column, and only the quantity columns carry
                        // totals.
                        int ti = dgv.Rows.Add("", "", "", "합계", "", FmtQ(totBox), FmtQ(totEaQ), "");
                        var ts = dgv.Rows[ti].DefaultCellStyle;
                        ts.BackColor = Color.FromArgb(220, 226, 240);
                        ts.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                    }
                    // Stored even when nothing was found; an empty grid still stops confirmation
                    // through the row count.
                    _searchKey = SearchKey();
                    lblStatus.Text = $"  집계 완료 — {n:#,##0}품목  /  {date}  차수 {chasu}";
                    if (n == 0) { MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information); }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT14.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>출고확정: 이미 확정된 자료 검사(출력허용 권한자 제외) → 차수 0 이면 신규 차수 산정 →
        /// WJ126 확정 행 갱신/삽입 → 차수 0 판매 자료(WJ1201/WJ120)에 확정 차수 부여 → 인쇄.</summary>
        private void ProPrint()
        {
            string date = Ymd();
            if (!IsYmd8(date)) { MessageBox.Show("조회일자를 확인하세요.", this.Text); return; }
            // The grid must come from a search with exactly the current conditions. Changing the
            // date, department, customer code or name, or chasu after searching blocks
            // confirmation until the user searches again.
            if (dgv.Rows.Count == 0 || _searchKey != SearchKey()) { MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", this.Text); return; }

            string buse = BuseCode();
            string cust = Ss(txtCustCd.Text);
            int chasu = Val0(cboChasu.Text);   // 0 = 신규 차수 산정
            string emp = Ss(AppGlobals.EmpCd);

            try
            {
                this.Cursor = Cursors.WaitCursor;

                // 이미 출고확정된 자료면 중단 (출력허용 권한자는 제외)
                if (!ChkSep020(5))
                {
                    using (var conn = DbHelper.GetMainConnection())
                    {
                        var cnt = new StringBuilder();
                        cnt.Append("SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y");
                        if (buse.Length > 0) cnt.Append(" AND buse_126 = @B");
                        if (cust.Length > 0) cnt.Append(" AND custcd_126 = @C");
                        cnt.Append(" AND chasu_126 = @CH");
                        // Reads the print flag of the first matching WJ126 row. No row gives null
                        // and so 0, which lets the confirmation go ahead. With chasu 0 this checks
                        // the row stored under chasu 0, not a newly assigned number.
                        int exist = conn.ExecuteScalar<int?>(cnt.ToString(),
                            new { SAUP = AppGlobals.SaupCd, Y = date, B = buse, C = cust, CH = chasu }) ?? 0;
                        if (exist >= 1)
                        {
                            MessageBox.Show("이미 출고지시한 자료입니다. 다시 출력 할 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                using (var conn = DbHelper.GetMainConnection())
                {
                    int cnfChasu = chasu;
                    if (chasu == 0)
                    {
                        // A new chasu is one more than the highest chasu confirmed in WJ126 for
                        // this date under this business code or '0000', across every department
                        // and customer. With 3 as the highest the new one is 4, and with no rows
                        // it is 1.
                        cnfChasu = conn.ExecuteScalar<int?>(
                            "SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = date }) ?? 0;
                        cnfChasu += 1;
                    }

                    // WJ126 확정행 갱신/삽입
                    var up = new StringBuilder();
                    up.Append("UPDATE WJ126 SET print_126 = 1, ");
                    up.Append("                 sys_user   = @U, ");
                    up.Append("                 sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) ");
                    up.Append(" WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y ");
                    if (buse.Length > 0) up.Append(" AND buse_126 = @B ");
                    if (cust.Length > 0) up.Append(" AND custcd_126 = @C ");
                    up.Append(" AND chasu_126 = @CH");
                    // Execute returns the affected row count. A row is inserted only when no WJ126
                    // row matched, so confirming the same chasu again updates the same row. An
                    // empty department or customer is stored as an empty string in the inserted
                    // row.
                    if (conn.Execute(up.ToString(),
                        new { SAUP = AppGlobals.SaupCd, U = emp, Y = date, B = buse, C = cust, CH = cnfChasu }) <= 0)
                    {
                        conn.Execute(
                            "INSERT INTO WJ126 " +
                            " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, " +
                            "  sys_user, sys_insert, sys_update, sys_delete) " +
                            " VALUES (@SAUP,@Y, @B, @C, @CH, 1, @U, " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))",
                            new { SAUP = AppGlobals.SaupCd, Y = date, B = buse, C = cust, CH = cnfChasu, U = emp });
                    }

                    // 차수 0 이었으면 확정 차수를 판매 자료에도 반영
                    if (chasu == 0)
                    {
                        // Only rows still at chasu 0 are stamped, so rows already given an earlier
                        // chasu keep it. The department filter here goes through the customer
                        // master (buse_030) joined on this business code, while the search filters
                        // on buse_120.
                        var upT = new StringBuilder();
                        upT.Append("UPDATE TT SET TT.chasu_1201 = @CH, ");
                        upT.Append("              TT.sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) ");
                        upT.Append(" FROM WJ1201 TT ");
                        upT.Append(" INNER JOIN WJ030 SS ON SS.custcd_030 = TT.custcd_1201 AND SS.saup_030 = @S ");
                        upT.Append(" WHERE TT.ymd_1201 = @Y ");
                        if (buse.Length > 0) upT.Append(" AND SS.buse_030 = @BUSE ");
                        if (cust.Length > 0) upT.Append(" AND TT.custcd_1201 = @C ");
                        upT.Append(" AND TT.chasu_1201 = 0");
                        conn.Execute(upT.ToString(),
                            new { CH = cnfChasu, S = AppGlobals.SaupCd, Y = date, BUSE = buse, C = cust });
                        // WJ120 gets the same chasu as WJ1201, so the chasu list rebuilt
                        // afterwards from WJ120 includes the new number.
                        var upU = new StringBuilder();
                        upU.Append("UPDATE TT SET TT.chasu_120 = @CH, ");
                        upU.Append("              TT.sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) ");
                        upU.Append(" FROM WJ120 TT ");
                        upU.Append(" INNER JOIN WJ030 SS ON SS.custcd_030 = TT.custcd_120 AND SS.saup_030 = @S ");
                        upU.Append(" WHERE TT.ymd_120 = @Y ");
                        if (buse.Length > 0) upU.Append(" AND SS.buse_030 = @BUSE ");
                        if (cust.Length > 0) upU.Append(" AND TT.custcd_120 = @C ");
                        upU.Append(" AND TT.chasu_120 = 0");
                        conn.Execute(upU.ToString(),
                            new { CH = cnfChasu, S = AppGlobals.SaupCd, Y = date, BUSE = buse, C = cust });
                    }
                    lblStatus.Text = $"  출고확정 완료 — 차수 {cnfChasu}  /  매출일 {date}";
                }

                if (dgv.Rows.Count > 0)
                {
                    GridReportHelper.PrintGrid(this, dgv, "출고장(차수, 통합)", BuildCond());
                }

                // Rebuilt before the combo text is set, so the chasu just stamped is among the
                // items.
                RefreshChasu();
                // 출력한 차수를 표시 (신규 산정이면 확정 원장의 최대 차수)
                int shownChasu;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // For a new chasu, the highest WJ126 chasu for the date is read again after
                    // stamping. A chasu the user picked is shown unchanged.
                    shownChasu = conn.ExecuteScalar<int?>(
                        "SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y",
                        new { SAUP = AppGlobals.SaupCd, Y = date }) ?? 0;
                }
                if (chasu != 0) shownChasu = chasu;
                cboChasu.Text = shownChasu.ToString();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT14.ProPrint", ex);
                MessageBox.Show("출고확정 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>권한 확인 — 슈퍼관리자 계정 또는 SEP020 항목 == 1.
        /// gubun→컬럼: 1=마감, 2=전표저장, 3=전표출력, 4=출고저장, 5=출고출력, 6=세금계산서(segum_020).</summary>
        private static bool ChkSep020(int gubun)
        {
            string emp = AppGlobals.EmpCd.Trim().ToUpper();
            // These two employee codes pass every check without a database lookup.
            if (emp == "QUATAFEN" || emp == "1000") { return true; }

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
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The column name is interpolated, but it can only be one of the six names
                    // above, because any other gubun has already returned false. A missing row
                    // reads as 0 and any exception as false, so only a stored value of 1 grants
                    // the right.
                    int val = conn.ExecuteScalar<int?>($"SELECT {col} FROM SEP020 WHERE sacd_020=@C",
                        new { C = AppGlobals.EmpCd }) ?? 0;
                    return val == 1;
                }
            }
            catch { return false; }
        }

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // Confirmation writes to WJ126 and the sales tables, so it asks first.
            if (MessageBox.Show("출고지시(출고장) 확정/인쇄 하시겠습니까?", "확인",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ProPrint();
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
            // Prints the current grid only; nothing is written and no chasu is assigned.
            GridReportHelper.PrintGrid(this, dgv, "출고장(차수, 통합)", BuildCond());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
            GridReportHelper.ExcelExport(this, dgv, "출고장(차수,통합) " + Ymd(), "", "");
        }

        /// <summary>프린터 설정.</summary>
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }

        private void btnClose_Click(object sender, EventArgs e) { this.Close(); }

        /// <summary>출력 조건 문자열 — "[ 매출일 : ...  영업부서 : ...  매출처 : ...  차수 : ... ]".</summary>
        private string BuildCond()
        {
            var conds = new List<string>();
            conds.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            string buse = BuseCode();
            conds.Add(buse.Length > 0 ? "영업부서 : " + cboBuse.Text.Trim() : "영업부서 : 전체");
            string cust = Ss(txtCustNm.Text);
            if (cust.Length > 0) conds.Add("매출처 : " + cust);
            conds.Add($"차수 : {Val0(cboChasu.Text)}");
            return "[ " + string.Join("   ", conds) + " ]";
        }

        #endregion

        #region 파라미터 해소 도우미

        /// <summary>
        /// Month and day are padded to two digits, so the year text with "3" and "7" gives the year
        /// followed by "0307". The whole string is then left-padded to eight; IsYmd8 decides
        /// whether it is a real day.
        /// </summary>
        private string Ymd() => (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        /// <summary>현재 조회 조건 문자열(매출일/영업부서/매출처/차수).</summary>
        private string SearchKey() => $"{Ymd()}|{BuseCode()}|{Ss(txtCustCd.Text)}|{Ss(txtCustNm.Text)}|{Val0(cboChasu.Text)}";

        /// <summary>영업부서 콤보 선택값에서 부서코드 해소 — 빈 항목 또는 '전체' 는 "".</summary>
        private string BuseCode()
        {
            string v = CodeOf(cboBuse);
            // The first combo item is blank rather than "전체", so both lead to "" and to no
            // department filter.
            return v == "전체" ? "" : v;
        }

        /// <summary>콤보박스 선택값 → 코드 토큰(첫 공백 앞까지).</summary>
        private static string CodeOf(ComboBox cbo)
        {
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int sp = s.IndexOf(' ');
            // Takes the text before the first space: "A12 Name" gives "A12". Text without a space
            // is returned whole.
            return (sp > 0 ? s.Substring(0, sp) : s).Trim();
        }

        private static string Ss(string s) => (s ?? "").Trim();

        /// <summary>
        /// Blank or non-numeric text gives 0, which is also the value meaning a new chasu.
        /// </summary>
        private static int Val0(string s) => int.TryParse(Ss(s), out int n) ? n : 0;

        /// <summary>YYYYMMDD 존재일 8자리 완전 일치 검사.</summary>
        private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd",
            CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        /// <summary>
        /// Zero shows blank; 1234.5 shows as "1,234.5", and 12.345 rounds to "12.35".
        /// </summary>
        private static string FmtQ(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

        private static string FmtN(int v) => v == 0 ? "" : v.ToString("#,##0.##");

        /// <summary>Dapper 행 매핑용 집계 행.</summary>
        private class SumRow
        {
            public string lotnm { get; set; }      // 위치명(fnGetSearch)
            public string jpcd_120 { get; set; }   // 품번
            public string jpnm_020 { get; set; }   // 품명
            public string danwi_020 { get; set; }
            public int? cnt_020 { get; set; }
            public decimal? boxqty { get; set; }
            public decimal? eaqty { get; set; }
        }
        #endregion

        #region 폼 위치 저장/복원

        private void SaveSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Missing values fall back to 40, 40 and 1320 by 760. Width and height are
                    // raised to MinimumSize (1100 by 600), which InitializeComponent_Impl set
                    // before Load. A value that does not convert throws, and the bounds stay as
                    // built.
                    this.SetBounds(
                        Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1320)), this.MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), this.MinimumSize.Height));
                }
            }
            catch { }
        }

        #endregion

        #region 화면 구성

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnConfirm = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            cboChasu = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            btnSearch.Click += btnSearch_Click;
            btnConfirm.Click += btnConfirm_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtYY.KeyDown += ymd_KeyDown;
            txtMM.KeyDown += ymd_KeyDown;
            txtDD.KeyDown += ymd_KeyDown;
            btnCal.Click += btnCal_Click;
            cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            btnPickCust.Click += btnPickCust_Click;

            this.SuspendLayout();
            this.Text = "출고장(차수, 통합)";
            this.Tag = "FRMCHULTOT14";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1100, 600);
            this.KeyPreview = true;
            this.Size = new Size(1320, 760);

            // 상단 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnConfirm, "출고확정", Color.FromArgb(20, 40, 120));
            SetTsBtn(btnPrint, "인쇄", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, btnConfirm, new ToolStripSeparator(),
                btnPrint, btnExcel, btnPrintSetup, new ToolStripSeparator(),
                btnClose
            });

            // 검색 패널
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
            AddHdr(pnlSearch, "매출일", 2, 1, 156);
            StyleNum(txtYY, 2, 23, 50);
            StyleNum(txtMM, 52, 23, 36);
            StyleNum(txtDD, 88, 23, 36);
            // StyleNum sets left alignment, so centering has to come after it.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 124, 23);
            AddHdr(pnlSearch, "영업부서", 158, 1, 150);
            StyleCbo(cboBuse, 158, 23, 150);
            AddHdr(pnlSearch, "매출처", 308, 1, 284);
            StyleTxt(txtCustNm, 308, 23, 170);
            txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTxt(txtCustCd, 478, 23, 80);
            txtCustCd.ReadOnly = true;
            txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
            StylePick(btnPickCust, 558, 23);
            // StylePick sets the calendar glyph and symbol font, so the text and font are replaced
            // after it.
            btnPickCust.Text = "찾기";
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            AddHdr(pnlSearch, "차수", 592, 1, 70);
            StyleCbo(cboChasu, 592, 23, 70);
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal, cboBuse, txtCustNm, txtCustCd, btnPickCust, cboChasu
            });

            // 조회 그리드
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("순번", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("위치", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번", 120, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 300, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("입수", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스수", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위", 70, ContentAlignment.MiddleCenter));
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                // Columns cannot be sorted, so the totals row added by ProSearch stays at the
                // bottom.
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // 상태 표시줄
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The Fill grid is added first, so it takes only the space left by the docked bars
            // added after it. tsMain is added after pnlSearch, so it docks above the search panel.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region UI 스타일 보조

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _ctlFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>자동 폭 제목 라벨.</summary>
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
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>날짜 입력칸.</summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _ctlFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>텍스트 입력칸 — 왼쪽 정렬.</summary>
        private static void StyleTxt(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _ctlFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _ctlFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>📅 달력 버튼(Segoe UI Symbol 10pt, TabStop=false).</summary>
        private static void StylePick(Button btn, int x, int y)
        {
            btn.Text = "\U0001F4C5";
            btn.SetBounds(x, y, 34, 26);
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = Color.FromArgb(60, 80, 120);
            btn.ForeColor = Color.White;
            btn.Font = new Font("Segoe UI Symbol", 10, FontStyle.Regular);
            btn.Cursor = Cursors.Hand;
            btn.TabStop = false;
        }

        /// <summary>조회 그리드 공통 설정 — 읽기전용, 행 전체 선택.</summary>
        private void ConfigGrid(DataGridView g)
        {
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
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>수량 그룹(박스수+낱개수[+총수량]) / 단가 그룹(박스가+낱개가) 헤더 — 인접한 컬럼일 때만 적용.</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both columns were found and column l is displayed immediately to the
            // right of column a.
            Func<int, int, bool> adj = (a, l) => a >= 0 && l >= 0 &&
                g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                int izBox = -1, izEa = -1, izSum = -1, izPrBox = -1, izPrEa = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": izBox = c.Index; break;
                        case "낱개수": izEa = c.Index; break;
                        case "총수량": izSum = c.Index; break;
                        case "박스가": izPrBox = c.Index; break;
                        case "낱개가": izPrEa = c.Index; break;
                    }
                }
                var titles = new System.Collections.Generic.List<ValueTuple<string, int[]>>();
                var caps = new System.Collections.Generic.Dictionary<int, string>();
                // In this grid 박스수 and 낱개수 are adjacent and there is no 총수량 or price column, so a
                // single two-column "수량" group is attached.
                if (adj(izBox, izEa))
                {
                    caps[izBox] = "박스"; caps[izEa] = "낱개";
                    if (adj(izEa, izSum)) { titles.Add(("수량", new[] { izBox, izEa, izSum })); caps[izSum] = "총수량"; }
                    else { titles.Add(("수량", new[] { izBox, izEa })); }
                }
                if (adj(izPrBox, izPrEa))
                {
                    titles.Add(("단가", new[] { izPrBox, izPrEa })); caps[izPrBox] = "박스"; caps[izPrEa] = "낱개";
                }
                if (titles.Count > 0) { GridGroupHeader.Attach(g, titles, caps); }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHULTOT14.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than the two below maps to MiddleLeft.
            DataGridViewContentAlignment da = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: da = DataGridViewContentAlignment.MiddleRight; break;
            }
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = da, ForeColor = Color.Black
            };
            return c;
        }

        /// <summary>표준 상단 툴바 버튼.</summary>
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

        /// <summary>표준 상단 툴바 테두리/내부선 숨김 렌더러.</summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All four colors equal the toolbar background, so no gradient or border line shows.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
        #endregion

        #region 컨트롤 선언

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
        private ComboBox cboBuse;
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private ComboBox cboChasu;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
