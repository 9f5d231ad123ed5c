/*
 * Lets the user pick a sales date, delivery department, customer and issue round, lists the
 * matching vouchers in the upper grid (dgvV), and sums the items of the ticked vouchers into the
 * lower grid (dgv) for printing or Excel export. Changing the department, the customer or the last
 * date field rebuilds the round combo through RefreshChasu; department and customer changes then
 * reload the voucher list through LoadVouchers. ProSearch reads the ticked rows through
 * CollectPicks and builds one grouped query from them. Confirming either takes the next round
 * number for the date or reuses the selected round, bumps the WJ126 print counter, and stamps a
 * new round onto the picked vouchers in WJ1201 and WJ120 inside one transaction, then prints and
 * reloads. The _loadingCbo flag keeps combo events quiet while code refills the combos.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

// ============================================================
//  📦 출고장(배송부서) — frmCHUL10
//
//  [기능]
//    1) 조회일자·배송부서·매출처·차수(빈값=신규 / 그 외=재출력) 검색
//    2) 그리드1: 매출발생 거래처별 전표 (선택, 코드, 상호, 전표, 출고차수, 시간대)
//       · 시간대=오후 행은 빨간색 글자
//       · 그리드1의 시간대 컬럼 = 오전/오후
//       · 출고차수는 이력이므로 영구 표시
//    3) 그리드2: 선택 전표 합 품목 (순번, 위치, 품명, 단위, 규격, 수량, 코드)
//    4) 출고확정 — 신규 차수 자동 채번 (WJ126 max + 1) 후
//       WJ126 → WJ1201 → WJ120 순으로 update
//    5) 출력 / 엑셀 / 설정
// ============================================================
public partial class frmCHUL10 : Form
{
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the window
    /// bounds.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL10";

    /// <summary>
    /// Stays false until the Shown event. Form_Resize checks it so that resizes during construction
    /// and the SetBounds call in RestoreSettings do not write bounds back to the registry before
    /// the user sees the form.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// True while LoadCombos or RefreshChasu refill a combo. Both SelectedIndexChanged handlers
    /// return at once while it is set, so clearing Items or setting SelectedIndex from code runs no
    /// queries. RefreshChasu, called from the cboBuse handler, sets it again, so the cboChasu
    /// handler stays silent and LoadVouchers runs only once, from the cboBuse handler.
    /// </summary>
    private bool _loadingCbo;

    /// <summary>
    /// The designer's InitializeComponent body is empty, so InitializeComponent_Impl creates every
    /// control. Each control is assigned through its wrapper property, and each setter attaches
    /// that control's Click, KeyDown or SelectedIndexChanged handler.
    /// </summary>
    public frmCHUL10()
    {
        InitializeComponent();
        InitializeComponent_Impl();

        // Form-level events are wired here, after the controls exist.
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Bounds are restored first. LoadCombos runs with _loadingCbo set, so filling the combos
    /// triggers no query. The grids stay empty until the user loads vouchers or changes a filter.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // From here on, Form_Resize is allowed to save the bounds.
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window reports minimized bounds, so it skips saving them. It then removes
        // the MDI parent's tab, whose key matches the Tag set in InitializeComponent_Impl.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL10");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Nothing is saved before the first Shown event or while minimized; any other resize
        // writes all four bounds at once.
        if (!_formShown || WindowState == FormWindowState.Minimized)
        {
            return;
        }

        SaveSettings();
    }

    /// <summary>ProcessCmdKey — ESC=닫기, F6=조회.</summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // These keys work wherever focus is in the form. Returning true consumes the key, so
        // Escape closes the form and F6 runs ProSearch without the focused control also seeing the
        // key.
        switch (keyData)
        {
            case Keys.Escape:
                Close();
                return true;
            case Keys.F6:
                ProSearch();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ============================================================
    //  기본값/콤보
    // ============================================================
    private void InitDefaults()
    {
        // Fills the three date boxes with today's date: a four-digit year and a two-digit month
        // and day, so month 3 shows as "03".
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    /// <summary>LoadCombos — 배송부서(cboBuse)·출고차수(cboChasu) 셋업.</summary>
    private void LoadCombos()
    {
        _loadingCbo = true;

        // Each department item is "code name", and a leading blank item means all departments.
        // CodeOf later takes the text before the first space as the code, so an item "D01 North"
        // filters on "D01".
        cboBuse.Items.Clear();
        cboBuse.Items.Add(""); // <전체>
        try
        {
            using var cn = DbHelper.GetMainConnection(); // WJ010(@S)
            // Reads the WJ010 rows with gubun_010 'C' for the current business code, ordered by
            // code. On a query failure the error is only logged, and the combo keeps just the
            // blank item.
            foreach ((string code, string name) in cn.Query<(string c, string n)>(
                         "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='C' AND saup_010=@S ORDER BY code_010 ASC",
                         new { S = AppGlobals.SaupCd }).AsList())
            {
                cboBuse.Items.Add((code + " " + name).Trim());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL10.LoadCombos", ex); }
        // Index 0 is always the blank item, because it was added before the try block.
        cboBuse.SelectedIndex = 0;

        cboChasu.Items.Clear();
        // The round combo starts with only the blank item, and Val0 reads it as round 0, the "new
        // issue" case.
        cboChasu.Items.Add(""); // 초기값 — 조회 후 RefreshChasu로 채움
        cboChasu.SelectedIndex = 0;

        _loadingCbo = false;
    }

    /// <summary>
    /// The round list depends on the department, so it is rebuilt first. LoadVouchers then reads
    /// the possibly changed cboChasu text.
    /// </summary>
    private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_loadingCbo)
        {
            return;
        }

        RefreshChasu();
        LoadVouchers();
    }

    /// <summary>
    /// Picking a round reloads the upper grid with the vouchers of that round. A blank or "0" entry
    /// means the unissued vouchers.
    /// </summary>
    private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_loadingCbo)
        {
            return;
        }

        LoadVouchers();
    }

    /// <summary>RefreshChasu — 전표(WJ120)·거래처(WJ030) 기준 출고차수 콤보 재빌드.</summary>
    private void RefreshChasu()
    {
        // Rebuilds the round list from the distinct prtchul_120 values of the vouchers on the
        // date, restricted by department and customer when those are set. Values are listed
        // highest first, and a blank entry is appended last. For example, vouchers in rounds 3, 1
        // and 0 give "3", "1", "0", "". A previous selection of "1" is selected again, while a
        // previous "5" falls back to the blank entry. Its own SelectedIndex change does not reload
        // vouchers; callers run LoadVouchers themselves when needed.
        _loadingCbo = true;
        string prev = cboChasu.Text ?? "";
        cboChasu.Items.Clear();
        try
        {
            using var cn = DbHelper.GetMainConnection();
            var sb = new StringBuilder();
            sb.Append("SELECT DISTINCT prtchul_120 FROM WJ120, WJ030");
            sb.Append(" WHERE ymd_120 = @YMD AND custcd_120 = custcd_030");
            // The BUSE and C parameters are always passed, but the SQL refers to them only when
            // these optional filters are appended.
            if (CodeOf(cboBuse).Length > 0) sb.Append(" AND buse_030 = @BUSE");
            string cust = SS(txtCustCd.Text);
            if (cust.Length > 0) sb.Append(" AND custcd_120 = @C");
            sb.Append(" ORDER BY prtchul_120 DESC");

            foreach (var v in cn.Query<int?>(sb.ToString(),
                         new { YMD = Ymd(), BUSE = CodeOf(cboBuse), C = cust }).AsList())
            {
                // A null round shows as "0", so "0" and the trailing blank both read as round 0
                // through Val0.
                cboChasu.Items.Add((v.GetValueOrDefault(0)).ToString());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL10.RefreshChasu", ex); }

        // The blank entry is added even after a query error, so the combo always has at least one
        // item and a valid fallback index.
        cboChasu.Items.Add(""); // 신규 발행용 (마지막)
        int idx = cboChasu.Items.IndexOf(prev);
        cboChasu.SelectedIndex = (idx >= 0) ? idx : (cboChasu.Items.Count - 1);
        _loadingCbo = false;
    }

    // ============================================================
    //  매출처 검색 — txtCustNm_KeyDown / btnPickCust_Click / DoCustSearch / txtCustNm_TextChanged
    // ============================================================
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Both Enter and F1 open the customer search. SuppressKeyPress stops the key from reaching
        // the text box itself.
        switch (e.KeyCode)
        {
            case Keys.Return:
                e.SuppressKeyPress = true;
                DoCustSearch();
                return;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
                return;
        }
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name clears the read-only code box. Otherwise the filters would keep
        // using the code of a customer no longer shown.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    /// <summary>매출처 검색 → 공통 팝업(CustSearchHelper.Search).</summary>
    private void DoCustSearch()
    {
        // An empty name opens no popup; focus simply returns to the name box.
        string key = (txtCustNm.Text ?? "").Trim();
        if (key.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }

        try
        {
            // A null result (no customer chosen) leaves both boxes and the grids unchanged.
            CustSearchResult? res = CustSearchHelper.Search(key, "매출처", "", this);
            if (res is null) return;
            // The name must be set before the code. Setting the name raises txtCustNm_TextChanged,
            // which clears txtCustCd, so the reverse order would leave the code empty.
            txtCustNm.Text = res.Sangho;
            txtCustCd.Text = res.CustCd;
            // The round list is rebuilt for the new customer before the voucher list, because
            // LoadVouchers reads cboChasu.
            RefreshChasu();
            LoadVouchers();
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL10.DoCustSearch", ex); }
    }

    // ============================================================
    //  달력 버튼 — SaleReportHelper.ShowDatePicker
    // ============================================================
    private void btnCal_Click(object sender, EventArgs e)
    {
        // The picker writes the chosen date back into the three separate boxes.
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
    }

    /// <summary>출고일자 TextBox KeyDown — 엔터 시 다음 파트로 포커스 이동(마지막 파트면 차수 갱신 후 배송부서로).</summary>
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Any key other than Enter passes through unchanged.
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;

        // Enter in the year box moves to the month box, and Enter in the month box moves to the
        // day box, with the text selected for overwriting. Enter in the day box, or any sender not
        // in this array (index -1), falls through to the last-part branch.
        var ts = new[] { txtYY, txtMM, txtDD };
        int idx = Array.IndexOf(ts, sender);
        if (idx >= 0 && idx < ts.Length - 1)
        {
            ts[idx + 1].Focus();
            ts[idx + 1].SelectAll();
            return;
        }

        // 마지막 파트 → 출고차수 갱신 후 배송부서 콤보로 이동
        RefreshChasu();
        cboBuse.Focus();
    }

    // ============================================================
    //  그리드1 하단 버튼 처리 — LoadVouchers / btnInvert / btnNone / SelectByCond
    // ============================================================

    private void btnLoad_Click(object sender, EventArgs e) => LoadVouchers();

    /// <summary>전표 로드 — 매출발생 거래처별로 그리드1을 채운다.</summary>
    private void LoadVouchers()
    {
        // An invalid date returns silently and leaves the old rows in place. For example, an empty
        // year with month "3" and day "5" gives "00000305", which IsYmd8 rejects.
        string ymd = Ymd();
        if (!IsYmd8(ymd)) return;

        string buse = CodeOf(cboBuse);
        string cust = SS(txtCustCd.Text);
        // A blank round reads as 0, so the grid then lists only unissued vouchers.
        int chasu = Val0(cboChasu.Text);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgvV.SuspendLayout();
            // Rows are cleared before the query runs, so a query error leaves the grid empty
            // rather than stale.
            dgvV.Rows.Clear();

            int n = 0;
            using (var cn = DbHelper.GetMainConnection())
            {
                var sb = new StringBuilder();
                sb.Append("SELECT DISTINCT ");
                // prtchk_120 is 1 for vouchers with no round yet, and it drives the initial tick.
                // Because the query also filters on the selected round, round 0 lists every row
                // ticked, and a reprint round lists every row unticked.
                sb.Append(" CASE WHEN prtchul_120 > 0 THEN 0 ELSE 1 END AS prtchk_120, ");
                sb.Append(" custcd_120, sangho_030, junno_120, prtchul_120, prt_120 ");
                sb.Append(" FROM WJ120, WJ030 ");
                sb.Append(" WHERE ymd_120 = @YMD ");
                sb.Append(" AND custcd_120 = custcd_030 ");
                
                if (buse.Length > 0) sb.Append(" AND buse_030 = @BUSE ");
                if (cust.Length > 0) sb.Append(" AND custcd_120 = @C ");
                // Vouchers of customers whose stop_030 is '중단' are never listed.
                sb.Append(" AND stop_030 <> '중단' ");
                sb.Append(" AND prtchul_120 = @CHASU ");
                // Rows are grouped by time slot (prt_120) first, then by round.
                sb.Append(" ORDER BY prt_120, prtchul_120 ASC");

                foreach (var r in cn.Query<VoucherRow>(sb.ToString(),
                             new
                             {
                                 YMD = ymd,
                                 BUSE = buse,
                                 C = cust,
                                 CHASU = chasu,
                             }).AsList())
                {
                    // Rows whose time slot is exactly "오후" after trimming are painted red. Every
                    // other value keeps the grid's black text.
                    bool pm = SS(r.prt_120) == "오후";
                    int idx = dgvV.Rows.Add(
                        r.prtchk_120 == 1,
                        SS(r.custcd_120),
                        SS(r.sangho_030),
                        r.junno_120.HasValue ? r.junno_120.Value.ToString() : "",
                        (r.prtchul_120.GetValueOrDefault(0)).ToString(),
                        SS(r.prt_120));

                    if (pm) dgvV.Rows[idx].DefaultCellStyle.ForeColor = Color.Red;
                    n++;
                }
            }

            // The status line shows the row count, the compact date and the round that was loaded.
            lblStatus.Text = $"  전표 {n:#,##0}건  /  {ymd}  차수 {chasu}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL10.LoadVouchers", ex);
            MessageBox.Show("전표조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Runs on success and on error, so the grid never stays suspended and the wait cursor
            // never sticks.
            dgvV.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private void btnInvert_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow row in dgvV.Rows)
        {
            // Flips the tick of every row, including rows that were never ticked.
            row.Cells[0].Value = !Conversions.ToBoolean(row.Cells[0].Value);
        }
    }

    private void btnNone_Click(object sender, EventArgs e)
    {
        // Unticks every row.
        foreach (object row in dgvV.Rows)
        {
            ((DataGridViewRow)row).Cells[0].Value = false;
        }
    }

    /// <summary>
    /// Each button replaces the whole selection with one time slot, either issued (round ≥ 1) or
    /// unissued (round 0).
    /// </summary>
    private void btnAmYes_Click(object sender, EventArgs e) => SelectByCond("오전", true);
    private void btnAmNo_Click(object sender, EventArgs e) => SelectByCond("오전", false);
    private void btnPmYes_Click(object sender, EventArgs e) => SelectByCond("오후", true);
    private void btnPmNo_Click(object sender, EventArgs e) => SelectByCond("오후", false);

    /// <summary>출고시간대 × 출고여부 조건으로 선택 컬럼을 지정한다.</summary>
    private void SelectByCond(string timeGb, bool issued)
    {
        // Every row is set, not only the matching ones, so earlier ticks are discarded. For
        // example, a row with round "2" and slot "오전" is ticked by ("오전", true) but unticked by
        // ("오전", false) and by ("오후", true). A non-numeric round reads as 0 and so counts as
        // unissued.
        foreach (DataGridViewRow row in dgvV.Rows)
        {
            int cn = Val0(CStrCell(row, 4));
            string pm = CStrCell(row, 5).Trim();
            bool sel = issued
                ? (cn >= 1 && (pm ?? "") == (timeGb ?? ""))
                : (cn == 0 && (pm ?? "") == (timeGb ?? ""));
            row.Cells[0].Value = sel;
        }
    }

    // ============================================================
    //  조회 쿼리 — ProSearch
    // ============================================================

    /// <summary>출고장(배송부서 별) 조회 — 체크된 전표들의 합 품목리스트를 그리드2에 표시.</summary>
    public void ProSearch()
    {
        // Unlike LoadVouchers, an invalid date here shows a message.
        string ymd = Ymd();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("조회일자를 확인하세요.", Text);
            return;
        }

        // Reads the ticks as they are now. An unfinished checkbox edit is committed only when
        // btnConfirm_Click calls EndEdit first.
        var picks = CollectPicks();
        if (picks.Count == 0)
        {
            MessageBox.Show("선택한 전표가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        string buse = CodeOf(cboBuse);
        // Blank and "0" both give round 0. The round filter applies only while chkAll is unticked.
        int chasu = Val0(cboChasu.Text);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // 선택된 전표만 — 동적 OR 조건
            var sb = new StringBuilder();
            // Sums totqty_120 per item (WJ020) over the voucher lines of the picked vouchers,
            // excluding lines whose gubun_120 is '반품'. Lines are matched to customers in WJ030
            // only for the current business code.
            sb.Append("SELECT j.lot_020 AS lot_020, t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, ");
            sb.Append("       j.danwi_020 AS danwi_020, j.unit_020 AS unit_020, ");
            sb.Append("       SUM(t.totqty_120) AS eaqty ");
            sb.Append("  FROM WJ120 t ");
            sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            // 출고장(배송부서) 그룹핑은 WJ030(거래처기본).car_030 사용
            sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append(" WHERE t.ymd_120 = @ED ");
            // The department filter here compares with car_030. RefreshChasu and LoadVouchers
            // compare the same code with buse_030.
            if (buse.Length > 0) sb.Append(" AND c.car_030 = @BUSE ");
            if (!chkAll.Checked) sb.Append(" AND t.chasu_120 = @CH ");
            sb.Append("   AND t.gubun_120 <> '반품' ");

            // All four base parameters are always added, even when their SQL clause was not
            // appended.
            var p = new DynamicParameters();
            p.Add("@S", AppGlobals.SaupCd);
            p.Add("@ED", ymd);
            p.Add("@BUSE", buse);
            p.Add("@CH", chasu);

            var cond = new List<string>();
            // Builds one parenthesised clause per pick, with indexed parameter names, so values
            // are bound and never spliced into the SQL. For example, two picks give "(… @c0 … @p0
            // …) OR (… @c1 … @p1 …)". Each clause also requires the trimmed gubun_120 to equal
            // '매출'.
            for (int k = 0; k < picks.Count; k++)
            {
                var pk = picks[k];
                cond.Add($"(t.custcd_120 = @c{k} AND t.junno_120 = @j{k} AND t.prt_120 = @t{k} AND t.prtchul_120 = @p{k} AND RTRIM(t.gubun_120) = '매출')");
                p.Add($"@c{k}", pk.CustCd);
                p.Add($"@j{k}", pk.Junno);
                p.Add($"@t{k}", pk.TimeGb);
                p.Add($"@p{k}", pk.Chasu);
            }

            // picks is non-empty at this point, so the OR group is never empty.
            sb.Append("   AND (").Append(string.Join(" OR ", cond)).Append(") ");
            sb.Append(" GROUP BY j.lot_020, t.jpcd_120, j.jpnm_020, j.danwi_020, j.unit_020 ");
            sb.Append(" ORDER BY j.lot_020, j.jpnm_020 ASC");

            int n = 0;
            decimal tot = 0m;
            using (var cn = DbHelper.GetMainConnection())
            {
                foreach (var r in cn.Query<SumRow>(sb.ToString(), p).AsList())
                {
                    // Rows are numbered from 1 in the query order: location, then item name. FmtQ
                    // leaves a zero sum blank, but the sum is still added to the total.
                    n++;
                    decimal q = r.eaqty ?? 0m;
                    dgv.Rows.Add(
                        n.ToString(),
                        SS(r.lot_020),
                        SS(r.jpnm_020),
                        SS(r.danwi_020),
                        SS(r.unit_020),
                        FmtQ(q),
                        SS(r.jpcd_120));
                    tot += q;
                }

                // The total row exists only when at least one item row exists. It sits inside dgv,
                // so printing and Excel export include it, and dgv.Rows.Count counts it.
                if (n > 0)
                {
                    int w = dgv.Rows.Add("", "", "합계", "", "", FmtQ(tot), "");
                    var st = dgv.Rows[w].DefaultCellStyle;
                    st.BackColor = Color.FromArgb(220, 226, 240);
                    st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                }
            }

            // The status line shows the item count, the date and how many vouchers were picked.
            lblStatus.Text = $"  집계 완료 — {n:#,##0}품목  /  {ymd}  전표 {picks.Count}건";
            if (n == 0)
            {
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL10.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ============================================================
    //  출고확정 — btnConfirm_Click
    //   1) 차수 발행(신규 = 출고일자별 WJ126.MAX + 1, 재출력 = 선택 차수)
    //   2) WJ126 출력횟수 갱신(없으면 추가)
    //   3) 신규일 때 선택 전표(WJ1201/WJ120)에 차수 기록
    //   4) 품목 집계 후 출력, 차수/전표 목록 갱신
    // ============================================================

    private void btnConfirm_Click(object sender, EventArgs e)
    {
        // Commits a pending checkbox edit in the upper grid. Without it, a tick the user just
        // clicked might not be seen by CollectPicks.
        dgvV.EndEdit();
        string ymd = Ymd();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("조회일자를 확인하세요.", Text);
            return;
        }

        var picks = CollectPicks();
        if (picks.Count == 0)
        {
            MessageBox.Show("선택한 전표가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        if (MessageBox.Show("출고지시(출고장) 확정 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            return;
        }

        // Round 0 (blank or "0" selected) means issue a new round. Any other value reprints that
        // round.
        int chasu = Val0(cboChasu.Text);
        string user = SS(AppGlobals.EmpCd);

        try
        {
            // The summary is built only when dgv is empty. An existing summary is printed as it
            // stands, without rerunning ProSearch for the current ticks. This call runs before the
            // transaction opens.
            if (dgv.Rows.Count == 0)
            {
                ProSearch();
            }

            Cursor = Cursors.WaitCursor;
            using (var cn = DbHelper.GetMainConnection())
            {
                // The round allocation, the WJ126 write and the voucher stamping commit together.
                // An exception before Commit disposes the transaction uncommitted, which rolls all
                // of them back.
                using var tx = cn.BeginTransaction();
                int ch;
                if (chasu == 0)
                {
                    // UPDLOCK with HOLDLOCK keeps the scanned WJ126 rows locked until commit, so
                    // two confirmations for the same date cannot read the same maximum. For
                    // example, a maximum of 4 gives round 5, and no rows (null) gives round 1.
                    int? max = cn.ExecuteScalar<int?>(
                        "SELECT MAX(chasu_126) FROM WJ126 WITH (UPDLOCK, HOLDLOCK) WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd }, tx);
                    ch = max.GetValueOrDefault(0) + 1;
                }
                else
                {
                    ch = chasu;
                }

                // Sets chasu_126 to the value it already matches, increments print_126, and writes
                // the user into sys_delete. Style 20 stores the time as "yyyy-mm-dd hh:mi:ss"
                // text.
                int upd = cn.Execute(
                    "UPDATE WJ126 SET chasu_126 = @CH, " +
                    " print_126 = print_126 + 1, " +
                    " sys_delete = @U, " +
                    " sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) " +
                    " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y AND chasu_126 = @CH",
                    new { SAUP = AppGlobals.SaupCd, CH = ch, U = user, Y = ymd }, tx);
                // No matching row, as for a new round or a reprint round without a WJ126 row,
                // inserts one with print_126 = 1 and blank buse_126 and custcd_126.
                if (upd <= 0)
                {
                    cn.Execute(
                        "INSERT INTO WJ126 " +
                        " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, " +
                        "  sys_user, sys_insert, sys_update, sys_delete) " +
                        " VALUES (@SAUP,@Y, '', '', @CH, 1, @U, " +
                        "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                        "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                        "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, CH = ch, U = user }, tx);
                }

                // Only a new issue stamps vouchers. A reprint changes WJ126 alone.
                if (chasu == 0)
                {
                    foreach (var pk in picks)
                    {
                        // Each picked voucher is matched by date, customer and voucher number; the
                        // pick's own round and time slot are not used here. The "= 0" condition
                        // means vouchers that already carry a round keep it, and WJ1201 is updated
                        // before WJ120 for each voucher.
                        cn.Execute(
                            "UPDATE WJ1201 SET prtchul_1201 = @CH, " +
                            " sys_delete = @U, " +
                            " sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) " +
                            " WHERE ymd_1201 = @Y AND custcd_1201 = @C AND junno_1201 = @J AND prtchul_1201 = 0",
                            new { CH = ch, U = user, Y = ymd, C = pk.CustCd, J = pk.Junno }, tx);
                        cn.Execute(
                            "UPDATE WJ120 SET prtchul_120 = @CH, " +
                            " sys_delete = @U, " +
                            " sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) " +
                            " WHERE ymd_120 = @Y AND custcd_120 = @C AND junno_120 = @J AND prtchul_120 = 0",
                            new { CH = ch, U = user, Y = ymd, C = pk.CustCd, J = pk.Junno }, tx);
                    }
                }

                // Nothing above persists unless this line is reached.
                tx.Commit();
            }

            // Printing happens after commit. A print error reaches the catch block and shows a
            // message, but the committed round stays.
            if (dgv.Rows.Count > 0)
            {
                GridReportHelper.PrintGrid(this, dgv, "출고장(배송부서)", BuildCond());
            }

            // RefreshChasu reselects the previous text. After a new issue the blank entry stays
            // selected, so LoadVouchers lists the vouchers that are still unissued, and the new
            // round appears as its own entry in the combo.
            RefreshChasu();
            LoadVouchers();
            lblStatus.Text = $"  출고확정 완료 — 차수 {Val0(cboChasu.Text)}  /  {ymd}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL10.btnConfirm", ex);
            MessageBox.Show("출고확정 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Turns each ticked upper-grid row into a Pick: customer code (column 1), voucher number
    /// (column 3), round (column 4) and trimmed time slot (column 5). A blank or non-numeric
    /// voucher number or round becomes 0. The result is empty when nothing is ticked.
    /// </summary>
    private List<Pick> CollectPicks()
    {
        var picks = new List<Pick>();
        foreach (DataGridViewRow row in dgvV.Rows)
        {
            if (row.IsNewRow) continue;
            if (!Conversions.ToBoolean(row.Cells[0].Value)) continue;

            picks.Add(new Pick
            {
                CustCd = CStrCell(row, 1),
                Junno = Val0(CStrCell(row, 3)),
                Chasu = Val0(CStrCell(row, 4)),
                TimeGb = CStrCell(row, 5).Trim(),
            });
        }
        return picks;
    }

    /// <summary>조회 버튼 — 체크 전표 합산 → 그리드2.</summary>
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    /// <summary>인쇄 버튼 — GridReportHelper.PrintGrid 호출.</summary>
    private void btnPrint_Click(object sender, EventArgs e)
    {
        // Guards against an empty grid; after a search with results, the total row alone makes the
        // count non-zero.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("인쇄할 자료가 없습니다.", Text);
            return;
        }
        GridReportHelper.PrintGrid(this, dgv, "출고장(배송부서)", BuildCond());
    }

    /// <summary>엑셀 버튼 — GridReportHelper.ExcelExport(dgv, title, cond) 호출.</summary>
    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", Text);
            return;
        }
        // The export title ends with the compact yyyyMMdd date from Ymd.
        GridReportHelper.ExcelExport(this, dgv, "출고장(배송부서) " + Ymd(), BuildCond());
    }

    /// <summary>설정 버튼 — AppGlobals.ShowPrinterSetupDialog 호출.</summary>
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

    /// <summary>btnClose_Click — 폼을 닫는다.</summary>
    private void btnClose_Click(object sender, EventArgs e) => Close();

    /// <summary>인쇄용 조건행 문자열 생성 — 출고일자 + 배송부서 + 매출처 + 차수.</summary>
    private string BuildCond()
    {
        // The date is shown as typed, joined with dashes and not padded. The department appears
        // only when a code is selected, and then as its full "code name" text. The customer
        // appears only when a name is entered.
        var parts = new List<string>();
        parts.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");

        string buse = CodeOf(cboBuse);
        if (buse.Length > 0) parts.Add("배송부서 : " + cboBuse.Text.Trim());

        string cust = SS(txtCustNm.Text);
        if (cust.Length > 0) parts.Add("매출처 : " + cust);

        int chasu = Val0(cboChasu.Text);
        // The round is always shown, so a new issue reads "차수 : 0". The extra tag follows only
        // when chkAll is ticked.
        parts.Add($"차수 : {chasu}");
        if (chkAll.Checked) parts.Add("전체차수");

        // Parts are separated by three spaces inside brackets, for example "[ 매출일 : y-m-d   차수 : 0
        // ]".
        return "[ " + string.Join("   ", parts) + " ]";
    }

    // ============================================================
    //  헬퍼
    // ============================================================
    /// <summary>출고일자 → <c>yyyyMMdd</c> 문자열(분할칸 조합 + 좌측 0 패딩).</summary>
    private string Ymd()
    {
        // Joins the three date fields, month and day padded to two digits, and pads on the left to
        // eight characters.
        return (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
    }

    /// <summary>콤보의 선택 텍스트 → 코드(좌측 토큰). 빈 항목이면 문자열길이 0.</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Returns the text before the first space, or the whole text when there is no space. The
        // blank item gives "". The text is trimmed first, so the space can never be at index 0.
        string s = (cbo.Text ?? "").Trim();
        if (s.Length == 0) return "";
        int sp = s.IndexOf(' ');
        return (sp > 0 ? s.Substring(0, sp) : s).Trim();
    }

    /// <summary>
    /// Turns null into "" and trims, so callers can test Length without a null check.
    /// </summary>
    private static string SS(string s) => (s ?? "").Trim();

    /// <summary>DataGridViewRow → string 셀 값 추출(null 안전).</summary>
    private static string CStrCell(DataGridViewRow row, int col)
    {
        // An empty cell gives "", not null.
        object? v = row.Cells[col].Value;
        return (v ?? "").ToString()!;
    }
    /// <summary>
    /// Trims and parses an integer. "", "x" and values that overflow int all give 0.
    /// </summary>
    private static int Val0(string s) => int.TryParse(SS(s), out int n) ? n : 0;

    /// <summary>
    /// Accepts only an exact eight-digit calendar date in invariant culture, so month 13, day 32 or
    /// a year of 0000 fail.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

    /// <summary>수량 표시 — 0이면 빈칸.</summary>
    private static string FmtQ(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

    // ============================================================
    //  UI 빌더
    // ============================================================

    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    /// <summary>
    /// These fonts are static and shared by every instance of the form.
    /// </summary>
    private static readonly Font _ctlFont = new("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// Every control is created through its wrapper property, which wires the event handlers,
    /// before any styling, so handlers are attached from the start.
    /// </summary>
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
        pnlVbtn = new Panel();
        btnLoad = new Button();
        btnInvert = new Button();
        btnNone = new Button();
        btnAmYes = new Button();
        btnAmNo = new Button();
        btnPmYes = new Button();
        btnPmNo = new Button();
        chkAll = new CheckBox();
        dgvV = new DataGridView();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();
        Text = "출고장(배송부서)";
        // This tag is the key passed to RemoveMenuTab when the form closes.
        Tag = "FRMCHUL10";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1100, 600);
        KeyPreview = true;
        Size = new Size(1320, 760);

        // 리본바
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
            btnClose,
        });

        // 검색조건
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
        // Each header label sits at y = 1 above its input at y = 23, and shares the input's x
        // position.
        AddHdr(pnlSearch, "매출일", 2, 1, 180);
        StyleNum(txtYY, 2, 23, 50);
        pnlSearch.Controls.Add(new Label { Text = "·", Location = new Point(52, 23), Size = new Size(12, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _ctlFont });
        StyleNum(txtMM, 64, 23, 36);
        pnlSearch.Controls.Add(new Label { Text = "·", Location = new Point(100, 23), Size = new Size(12, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _ctlFont });
        StyleNum(txtDD, 112, 23, 36);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        StylePick(btnCal, 148, 23);
        AddHdr(pnlSearch, "배송부서", 182, 1, 150);
        StyleCbo(cboBuse, 182, 23, 150);
        AddHdr(pnlSearch, "매출처", 332, 1, 274);
        StyleTxt(txtCustNm, 332, 23, 160);
        txtCustNm.ImeMode = ImeMode.Hangul;
        StyleTxt(txtCustCd, 492, 23, 80);
        // The code box is read-only. It is filled only by DoCustSearch and cleared whenever the
        // name changes.
        txtCustCd.ReadOnly = true;
        txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
        StylePick(btnPickCust, 572, 23);
        btnPickCust.Text = "찾기";
        btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
        AddHdr(pnlSearch, "차수", 606, 1, 70);
        StyleCbo(cboChasu, 606, 23, 70);
        // Inputs are added after the header labels.
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal, cboBuse, txtCustNm, txtCustCd, btnPickCust, cboChasu });

        // 그리드1 하단 버튼
        pnlVbtn.Dock = DockStyle.Top;
        pnlVbtn.Height = 44;
        pnlVbtn.BackColor = Color.FromArgb(236, 240, 248);
        StyleBtn(btnLoad, "매출발생 거래처 조회", 8, 6, 160, Color.FromArgb(30, 100, 200));
        StyleBtn(btnInvert, "전체선택반전", 176, 6, 110, Color.FromArgb(80, 90, 120));
        StyleBtn(btnNone, "전체취소", 292, 6, 90, Color.FromArgb(80, 90, 120));
        StyleBtn(btnAmYes, "오전 발행", 396, 6, 90, Color.FromArgb(40, 140, 60));
        StyleBtn(btnAmNo, "오전미발행", 490, 6, 90, Color.FromArgb(40, 140, 60));
        StyleBtn(btnPmYes, "오후 발행", 588, 6, 90, Color.FromArgb(190, 90, 30));
        StyleBtn(btnPmNo, "오후미발행", 682, 6, 90, Color.FromArgb(190, 90, 30));
        chkAll.Text = "전체";
        chkAll.SetBounds(786, 12, 70, 24);
        chkAll.Font = new Font("굴림", 9f, FontStyle.Bold);
        chkAll.ForeColor = Color.Red;
        chkAll.BackColor = Color.Transparent;
        pnlVbtn.Controls.AddRange(new Control[] { btnLoad, btnInvert, btnNone, btnAmYes, btnAmNo, btnPmYes, btnPmNo, chkAll });

        // 그리드1 — 전표
        ConfigGrid(dgvV);
        dgvV.Dock = DockStyle.Top;
        dgvV.Height = 230;
        var colSel = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 50 };
        colSel.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgvV.Columns.Add(colSel);
        dgvV.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
        dgvV.Columns.Add(NewCol("상호", 240, ContentAlignment.MiddleLeft));
        dgvV.Columns.Add(NewCol("전표", 70, ContentAlignment.MiddleCenter));
        dgvV.Columns.Add(NewCol("출고차수", 80, ContentAlignment.MiddleCenter));
        dgvV.Columns.Add(NewCol("시간대", 70, ContentAlignment.MiddleCenter));
        dgvV.DefaultCellStyle.ForeColor = Color.Black;
        // The grid is editable, but the loop below locks every column except the selection
        // checkbox at index 0.
        dgvV.ReadOnly = false;
        foreach (DataGridViewColumn col in dgvV.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.ReadOnly = col.Index != 0;
        }

        // 그리드2 — 합 품목
        ConfigGrid(dgv);
        // Fill takes whatever space the docked controls above and below leave over.
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("순번", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("위치", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 280, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 60, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("규격", 130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("코드", 110, ContentAlignment.MiddleLeft));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn col in dgv.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.ReadOnly = true;
        }

        // 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls are laid out from the last added to the first. Adding dgv first and the
        // status and tool strips last places the toolbar, the search panel, the button panel and
        // the voucher grid from the top down, and the summary grid fills the rest.
        Controls.Add(dgv);
        Controls.Add(dgvV);
        Controls.Add(pnlVbtn);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false);
        PerformLayout();
    }

    // [A] ToolStrip 렌더러 — 남색 단색 배경
    private sealed class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Giving the gradient start, middle and end the same colour renders a flat solid toolbar
        /// background.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    // [B] 라벨
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lb = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(40, 60, 100),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        lb.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lb);
    }

    /// <summary>검색조건 헤더 라벨 — 연회색 톤 통일. 폭 w 고정.</summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // Header label with a fixed width w and a height of 22. Callers pass the width of the
        // controls below it so the header spans them.
        var lb = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        lb.SetBounds(x, y, w, 22);
        parent.Controls.Add(lb);
    }

    // [D] 슬롯
    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _ctlFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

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

    private static void StylePick(Button btn, int x, int y)
    {
        // Every picker button gets the calendar glyph. btnPickCust overwrites its text and font
        // right after this call.
        btn.Text = "📅";
        btn.SetBounds(x, y, 34, 26);
        btn.FlatStyle = FlatStyle.Flat;
        btn.BackColor = Color.FromArgb(60, 80, 120);
        btn.ForeColor = Color.White;
        btn.Font = new Font("Segoe UI Symbol", 10f, FontStyle.Regular);
        btn.Cursor = Cursors.Hand;
        // Picker buttons are left out of the tab order, so Tab moves between the inputs only.
        btn.TabStop = false;
    }

    // [E] 버튼
    private static void StyleBtn(Button btn, string text, int x, int y, int w, Color bg)
    {
        btn.Text = text;
        btn.SetBounds(x, y, w, 32);
        btn.FlatStyle = FlatStyle.Flat;
        btn.BackColor = bg;
        btn.ForeColor = Color.White;
        btn.Font = new Font("굴림", 9f, FontStyle.Bold);
        btn.Cursor = Cursors.Hand;
        // Removes the flat button border, so only the background colour shows.
        btn.FlatAppearance.BorderSize = 0;
    }

    // [F] 그리드 헤더
    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        // Users cannot add or delete grid rows, so rows come only from code.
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

        DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    // [G] 텍스트 컬럼
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes MiddleLeft.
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
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = a,
                ForeColor = Color.Black,
            },
        };
    }

    // [H] ToolStrip 버튼 — [D6] 108 × 36 (260520 리본바 가이드)
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt;
        // AutoSize is turned off so the fixed 108 × 36 size holds regardless of the label length.
        btn.AutoSize = false;
        btn.Size = new Size(108, 36); // [D6] 리본 버튼 108 × 36
        btn.Font = new Font("굴림", 10f, FontStyle.Bold); // [D6] 굴림 10
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    // ============================================================
    //  데이터 행
    // ============================================================
    private class VoucherRow
    {
        /// <summary>
        /// Property names match the SQL column names so Dapper can map them. prtchk_120 is 1 for
        /// vouchers with no round yet.
        /// </summary>
        public int? prtchk_120 { get; set; }
        public string? custcd_120 { get; set; }
        public string? sangho_030 { get; set; }
        public int? junno_120 { get; set; }
        public int? prtchul_120 { get; set; }
        public string? prt_120 { get; set; }
    }

    private class SumRow
    {
        public string? lot_020 { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? danwi_020 { get; set; }
        public string? unit_020 { get; set; }
        /// <summary>
        /// eaqty holds SUM(totqty_120), which is null-tolerant on read and treated as 0 by
        /// ProSearch.
        /// </summary>
        public decimal? eaqty { get; set; }
    }

    /// <summary>
    /// Fields copied from one ticked voucher row. ProSearch matches on all four; btnConfirm_Click
    /// uses CustCd and Junno only.
    /// </summary>
    private struct Pick
    {
        public string CustCd;
        public int Junno;
        public int Chasu;
        public string TimeGb;
    }
}
