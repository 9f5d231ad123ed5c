/*
 * Implements a form for correcting one day's sales lines in bulk. ProSearch reads the WJ120 lines
 * for the entered date into a 22-column grid, filtered by customer code, product code and order
 * type. Cell edits recompute the row's totals and add the row to _dirtyRows. ProSave then writes
 * only those rows: an UPDATE, or a DELETE when box and piece quantities are both zero. It then
 * runs pg_WJ320_recovery and a WJ950 log insert for the searched date, and searches again, which
 * clears the dirty set. The quantity rule setting decides which box and total columns are shown
 * and editable, and the registry keeps the window bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;


/// <summary>
/// 매출 명세 일괄 수정 폼 (VB: frmDN1203)
///
/// 그리드 구성: 0 매출일 1 코드 2 상호 3 전표 4 순번 5 품번 6 품명 7 규격
/// 8 단위 9 구분 10 박스수 11 낱개수 12 매입박스가 13 매입낱개가 14 매출박스가 15 매출낱개가
/// 16 공급가 17 부가세 18 금액 19 과세 20 총수량 21 입수
///
/// 저장 버튼은 수정된 행(_dirtyRows)을 WJ120 UPDATE/DELETE 한 뒤 pg_WJ320_recovery 호출 및 WJ950 로그 기록.
/// 폼 위치·크기는 레지스트리에 저장/복원.
/// </summary>
public partial class frmDN1203 : Form
{
    /// <summary>
    /// Key under HKEY_CURRENT_USER that holds the FORM_LEFT/TOP/WIDTH/HEIGHT values written by
    /// SaveSettings and read by RestoreSettings.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1203";

    /// <summary>
    /// Shared static fonts reused by every search-bar label (AddHdr/AddLbl) and text box
    /// (StyleTb/StyleCbo) instead of creating one per control.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    // ── 컬럼 인덱스 ─────────────────────────────────────────────────────────────────────────
    private const int CYMD = 0, CCUST = 1, CSANGHO = 2, CJUNNO = 3, CSEQ = 4, CJPCD = 5, CJPNM = 6,
                      CUNIT = 7, CDANWI = 8, CGUBUN = 9, CBOX = 10, CEA = 11, CIBBOX = 12, CIBEA = 13,
                      CSLBOX = 14, CSLEA = 15, CAMT = 16, CVAT = 17, CHAP = 18, CVATGB = 19, CTOT = 20, CCNT = 21;

    // ── 상태 ───────────────────────────────────────────────────────────────────────────────
    private readonly SalesScope Scope = SalesScope.ForUser();
    /// <summary>
    /// Defaults to '3' until ApplyGridQtyRule reads the QTY_SALE setting; CellEndEdit passes it to
    /// QtyRule.CalcHap, so the rule in force decides how amounts are computed.
    /// </summary>
    private char _qtyRule = '3';     // QTY_SALE
    /// <summary>
    /// Holds row object references, not indexes; ProSearch clears it together with dgv.Rows, so
    /// entries never outlive the rows they point to.
    /// </summary>
    private readonly HashSet<DataGridViewRow> _dirtyRows = new();
    /// <summary>
    /// Text of the cell when editing began (null for header events); CellEndEdit compares against
    /// it to skip edits that leave the value unchanged.
    /// </summary>
    private string _editOrig;        // CellBeginEdit 시점 원본
    /// <summary>
    /// Stays false until Shown, so the Resize events raised by RestoreSettings' SetBounds during
    /// Load do not write the registry.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Null until the first successful date check in ProSearch; ProSave uses it for the recovery
    /// and log date, falling back to the current text boxes.
    /// </summary>
    private string _searchYmd;       // 마지막 조회일

    /// <summary>
    /// The designer InitializeComponent is empty; InitializeComponent_Impl builds every control and
    /// wires the control events, so it must run before any handler touches dgv or the text boxes.
    /// </summary>
    public frmDN1203()
    {
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;

        // CellBeginEdit — 수정 전 값 저장 (수식 계산은 CellEndEdit에서)
        dgv.CellBeginEdit += (s, e) => _editOrig = e.RowIndex >= 0 ? Convert.ToString(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) : null;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Order matters: RestoreSettings first for bounds, then LoadCombos so cboOrGb has items,
        // then InitDefaults, which selects index 0 only when items exist.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        // ApplyGridQtyRule already ran during construction; this posts a second run that happens
        // after the Shown handler returns, re-reading QTY_SALE and rebuilding the group header on
        // the displayed grid.
        BeginInvoke(new MethodInvoker(ApplyGridQtyRule));
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window reports placeholder Left/Top values, so bounds are saved only when it
        // is normal or maximized.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN1203");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Every resize or restore after the form is shown persists bounds immediately, so a crash
        // still keeps the last layout.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>폼 폭·높이·위치 레지스트리 저장 (VB: REG_FORM_LEFT/TOP/WIDTH/HEIGHT)</summary>
    private void SaveSettings()
    {
        // Any registry failure is swallowed; the form simply opens next time with whatever bounds
        // RestoreSettings finds.
        try
        {
            using RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk is null) return;
            rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { /* 저장 실패 무시 */ }
    }

    /// <summary>폼 폭·높이·위치 레지스트리 복원</summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // With no saved key, the form keeps the 1320x720 size set in InitializeComponent_Impl.
            if (rk is null) return;
            // Missing values fall back to 40,40,1320,720, and width/height are raised to
            // MinimumSize (1100x600); a stored width of 800 therefore opens at 1100.
            SetBounds(
                Conversions.ToInteger(rk.GetValue("FORM_LEFT", 40)),
                Conversions.ToInteger(rk.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
        }
        catch { /* 무시 */ }
    }

    /// <summary>
    /// 단축키 — F6 조회, F8 저장, ESC 닫기.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // KeyPreview is on, so these keys work from any control, including while a grid cell is
        // focused; returning true stops further processing.
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F8: DoSave(); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 초기화 (매출일/주문구분 기본값) ──────────────────────────────────────────────────────
    private void InitDefaults()
    {
        // Fills the date boxes with today; the first combo item is the blank entry LoadCombos
        // adds, which means no order-type filter.
        var n = DateTime.Now;
        txtYY.Text = n.ToString("yyyy");
        txtMM.Text = n.ToString("MM");
        txtDD.Text = n.ToString("dd");
        if (cboOrGb.Items.Count > 0) cboOrGb.SelectedIndex = 0;
    }

    /// <summary>주문구분 구성 — WJ010 gubun_010='O' DISTINCT name_010 (VB: "SELECT name_010 FROM WJ010
    /// where gubun_010='O'")</summary>
    private void LoadCombos()
    {
        // The leading blank item lets the user clear the order-type filter; ProSearch skips the
        // filter when the trimmed text is empty.
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            // GROUP BY yields each name once, and ORDER BY MIN(code_010) lists names in the order
            // of their lowest code.
            var rows = cn.Query<string>(
                "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)").AsList();
            foreach (var raw in rows)
            {
                cboOrGb.Items.Add((raw ?? "").Trim());
            }
        }
        catch (Exception ex)
        {
            // A query failure leaves only the blank item, so searches simply run without an
            // order-type filter.
            ErrorLogger.Log("frmDN1203.LoadCombos", ex);
        }
    }

    // ===================================================================
    // 조회
    // ===================================================================

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    /// <summary>
    /// The button, F8 and Escape paths share DoSave and Close, so all checks live in one place.
    /// </summary>
    private void btnSave_Click(object sender, EventArgs e) => DoSave();
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ── 매출처·상품 찾기 ────────────────────────────────────────────────────────────────────
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter on an empty name moves focus on; otherwise it opens the customer search.
        // SuppressKeyPress keeps the Enter from reaching the text box.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            if (txtCustNm.Text.Trim().Length == 0) { SelectNextControl(txtCustNm, true, true, true, true); return; }
            PickCust();
        }
    }
    private void btnPickCust_Click(object sender, EventArgs e) => PickCust();

    /// <summary>매출처 공통검색 — CustSearchHelper, VB sale_cust_sch와 동일 계약("매출처", "중단")</summary>
    private void PickCust()
    {
        var key = txtCustNm.Text.Trim();
        // An empty key just returns focus. It does not clear the code; the TextChanged handler
        // does that.
        if (key.Length == 0) { txtCustNm.Focus(); return; }
        // Scope.Sacd limits the lookup to the user's scope; a null result means the user
        // cancelled, and nothing changes.
        var c = CustSearchHelper.Search(key, "매출처", "중단", this, null, Scope.Sacd, null, false);
        if (c is null) return;
        // The name must be set before the code: setting the name raises TextChanged, which clears
        // txtCustCd, so the reverse order would lose the code.
        txtCustNm.Text = c.Sangho;
        txtCustCd.Text = c.CustCd;
        // Choosing a customer runs the search at once, whereas choosing a product below does not.
        ProSearch();
    }

    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // Same Enter handling as the customer box, but it calls PickJp.
            if (txtJpNm.Text.Trim().Length == 0) { SelectNextControl(txtJpNm, true, true, true, true); return; }
            PickJp();
        }
    }
    private void btnPickJp_Click(object sender, EventArgs e) => PickJp();

    /// <summary>상품 공통검색 — JepumSearchHelper, VB jepm_sch와 동일 계약</summary>
    private void PickJp()
    {
        var key = txtJpNm.Text.Trim();
        // Unlike PickCust, an empty key clears the product code here directly.
        if (key.Length == 0) { txtJpCd.Text = ""; return; }
        var j = JepumSearchHelper.Search(key, "", "", "", "", "", this, false);
        if (j is null) return;
        // Name before code for the same reason as PickCust: txtJpNm_TextChanged would erase a code
        // set first.
        txtJpNm.Text = j.JpNm;
        txtJpCd.Text = j.JpCd;
    }

    /// <summary>
    /// Any change of a name also clears its hidden code. Otherwise the old code would still filter the
    /// next search.
    /// </summary>
    private void txtCustNm_TextChanged(object sender, EventArgs e) { txtCustCd.Text = ""; }
    /// <summary>
    /// Also fires when PickJp writes the chosen name, which is why the code is assigned after it.
    /// </summary>
    private void txtJpNm_TextChanged(object sender, EventArgs e) { txtJpCd.Text = ""; }

    // ── 조회조건 헬퍼 ────────────────────────────────────────────────────────────────────────

    /// <summary>조회일 YYYYMMDD — txtYY/txtMM/txtDD 조합 (VB: ProSearch arrstYMD)</summary>
    private string CurYmd() =>
        txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>YYYYMMDD 유효성</summary>
    private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd",
        System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);

    /// <summary>명세 조회 — WJ120 기간조회 + 조건별 분기(매출처/상품/주문구분) (VB: ProSearch)</summary>
    private void ProSearch()
    {
        // CurYmd pads each part, e.g. month "3" becomes "03"; IsYmd8 then rejects impossible
        // values such as month "13" or a 31st in a 30-day month.
        var ymd = CurYmd();
        if (!IsYmd8(ymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); txtDD.Focus(); return; }

        try
        {
            // The grid and dirty set are cleared before the query, so a failed query leaves an
            // empty grid rather than stale rows that could still be saved.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            _dirtyRows.Clear();
            _searchYmd = ymd;

            // Both ends of the BETWEEN get the same date, so the search always covers exactly one
            // day.
            string sql = "SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd, c.sangho_030 AS sangho, t.junno_120 AS junno, t.seq_120 AS seq," +
                "        t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, t.gubun_120 AS gubun," +
                "        t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.ibboxga_120 AS boxgaa, t.ibeaga_120 AS eagaa," +
                "        t.slboxga_120 AS slboxga, t.sleaga_120 AS sleaga, t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap, t.vatgb_120 AS vatgb, t.cnt_120 AS cnt " +
                "   FROM WJ120 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 " +
                "                INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
                "  WHERE saup_030=@S AND t.saup_120=@S AND t.ymd_120 BETWEEN @ST AND @ED";

            var custCd = txtCustCd.Text.Trim();   // 매출처 찾기(btnPickCust) 선택값
            var jpCd = txtJpCd.Text.Trim();       // 상품 찾기(btnPickJp) 선택값
            var orGb = (cboOrGb.Text ?? "").Trim();

            // Each optional filter is added only when its value is non-empty; the anonymous object
            // always carries every parameter, and unused ones are ignored by the SQL.
            if (custCd.Length > 0) sql += " AND t.custcd_120 = @custcd";
            if (jpCd.Length > 0) sql += " AND t.jpcd_120 = @jpcd";
            if (orGb.Length > 0) sql += " AND j.orgb_020 = @orgb";
            // The column name comes from ScopeCol.Sacd and is placed directly into the SQL; only
            // the value is passed as a parameter.
            if (Scope.HasSacd) sql += $" AND c.{SylaFen.Core.Data.ScopeCol.Sacd} = @ScopeSa";

            sql += " ORDER BY t.ymd_120, j.jpnm_020, t.custcd_120 ASC";

            int n = 0;
            using SqlConnection cn = DbHelper.GetMainConnection();
            // Dapper maps columns to EditRow by the AS aliases, so an alias changed here must also
            // change in EditRow.
            var rows = cn.Query<EditRow>(sql, new
            {
                S = AppGlobals.SaupCd,
                ST = ymd,
                ED = ymd,
                custcd = custCd,
                jpcd = jpCd,
                orgb = orGb,
                ScopeSa = Scope.Sacd,
            }).AsList();

            foreach (var r in rows)
            {
                // Values go in by column index order CYMD..CCNT. The VAT cell shows hap minus amt
                // rather than the stored vat_120, so the three money cells always add up; e.g. amt
                // 10,000 and hap 11,000 show VAT 1,000.
                dgv.Rows.Add(SS(r.ymd), SS(r.custcd), SS(r.sangho),
                    (r.junno ?? 0).ToString(), (r.seq ?? 0).ToString(),
                    SS(r.jpcd), SS(r.jpnm), SS(r.unit), SS(r.danwi), SS(r.gubun),
                    FmtN(r.boxqty), FmtN(r.eaqty), FmtN2(r.boxgaa ?? 0), FmtN2(r.eagaa ?? 0),
                    FmtN2(r.slboxga ?? 0), FmtN2(r.sleaga ?? 0),
                    WonInput.Fmt(QtyRule.Won(r.amt ?? 0)),
                    WonInput.Fmt(QtyRule.Won(r.hap ?? 0) - QtyRule.Won(r.amt ?? 0)),
                    WonInput.Fmt(QtyRule.Won(r.hap ?? 0)),
                    SS(r.vatgb),
                    FmtN(QtyRule.CalcTot(r.boxqty ?? 0, r.eaqty ?? 0, r.cnt ?? 0)),
                    FmtN(r.cnt));
                // n counts rows added, shown in the status bar as e.g. "1,234건" together with the
                // date split as yyyy-MM-dd.
                n++;
            }

            lblStatus.Text = $"  조회 완료 — {n:#,##0}건  /  {ymd.Substring(0, 4)}-{ymd.Substring(4, 2)}-{ymd.Substring(6, 2)}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1203.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Restores layout and cursor on both success and failure.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ===================================================================
    // 그리드 셀 편집 (CellEndEdit)
    // ===================================================================

    /// <summary>수정 행 추적 + 숫자 서식 + 수량/단가 변경 시 합계/공급가/부가세 재산정,
    /// 공급가/부가세 변경 시 금액 재산정 (VB: dgv_CellEndEdit)</summary>
    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        // Column header events carry RowIndex -1 and have no cell to process.
        if (e.RowIndex < 0) return;   // 헤더 행(-1) 무시
        var r = dgv.Rows[e.RowIndex];
        int ci = e.ColumnIndex;

        // 변경 없으면(되돌림) 처리 생략 — 수정 내용이 없을 때 그리드 상태 보존
        if (string.Equals(Convert.ToString(r.Cells[ci].Value), _editOrig, StringComparison.Ordinal))
            return;

        // Added before formatting so any real change marks the row for saving, even in columns
        // such as purchase prices that trigger no recalculation.
        _dirtyRows.Add(r);

        // 숫자 셀 서식 정리 — 단가 #,##0.##, 박스수/낱개수 #,##0.##, 공급가/부가세 원 단위
        if (ci == CIBBOX || ci == CIBEA || ci == CSLBOX || ci == CSLEA)
            r.Cells[ci].Value = FmtN2(ColD(r, ci));
        else if (ci == CEA || ci == CBOX)
            r.Cells[ci].Value = FmtN(ColD(r, ci));
        else if (ci == CAMT || ci == CVAT)
            r.Cells[ci].Value = WonInput.Fmt(WonInput.Parse(r.Cells[ci].Value));

        // 합계/공급가/부가세 재산정 — 박스/낱개/매출단가 수정 시
        switch (ci)
        {
            // Quantity or sales-price edits rebuild total quantity, amount, supply and VAT from
            // the row's current cells.
            case CBOX: case CEA: case CSLBOX: case CSLEA:
            {
                // CCNT is a hidden column filled from cnt_120, used as the count per box in both
                // CalcTot and CalcHap.
                decimal totQty = ColD(r, CCNT); // 입수
                r.Cells[CTOT].Value = FmtN(QtyRule.CalcTot(ColD(r, CBOX), ColD(r, CEA), totQty));
                decimal hap = QtyRule.CalcHap(_qtyRule, ColD(r, CBOX), ColD(r, CEA), totQty, ColD(r, CSLBOX), ColD(r, CSLEA));
                decimal amt, vat;
                // Reads the hidden CVATGB column; only the exact trimmed text "과세" splits out VAT.
                if (SS(Convert.ToString(r.Cells[CVATGB].Value)) == "과세")
                {
                    // Taxed rows back out supply from the gross: hap 11,000 gives 11,000 / 1.1 =
                    // 10,000 supply and 1,000 VAT. VAT is taken as the remainder, so supply plus
                    // VAT always equals hap after Won rounds the supply.
                    amt = QtyRule.Won(hap / 1.1m);
                    vat = hap - amt;
                }
                else
                {
                    // Non-taxed rows put the whole amount in supply with zero VAT.
                    amt = hap;
                    vat = 0;
                }
                r.Cells[CAMT].Value = WonInput.Fmt(amt);
                r.Cells[CVAT].Value = WonInput.Fmt(vat);
                r.Cells[CHAP].Value = WonInput.Fmt(hap);
                break;
            }
            // Editing supply or VAT directly recomputes only the total, e.g. 10,000 + 1,000 =
            // 11,000; quantities and prices are left as they are.
            case CAMT: case CVAT:
                r.Cells[CHAP].Value = WonInput.Fmt(WonInput.Parse(r.Cells[CAMT].Value) + WonInput.Parse(r.Cells[CVAT].Value));
                break;
        }
    }

    // ===================================================================
    // 저장 (WJ120 UPDATE/DELETE + pg_WJ320_recovery + 로그)
    // ===================================================================

    private void DoSave()
    {
        // Committing the current cell first raises CellEndEdit, so an edit still in progress is
        // marked dirty before the count checks below.
        dgv.EndEdit();
        if (VisibleRowCount() == 0) { MessageBox.Show("저장할 명세가 없습니다.", Text); return; }
        if (_dirtyRows.Count == 0) { MessageBox.Show("수정된 명세가 없습니다.", Text); return; }
        if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSave();
    }

    /// <summary>그리드 행 수 — 새 행 제외</summary>
    private int VisibleRowCount()
    {
        // Skips the new-row placeholder, so only real rows count.
        int n = 0;
        foreach (DataGridViewRow r in dgv.Rows)
            if (!r.IsNewRow) n++;
        return n;
    }

    /// <summary>수정된 행을 WJ120 UPDATE(boxqty~vatgb+sys_user/update) 또는 DELETE(박스수·낱개수 모두 0인 건)
    /// 한 뒤 pg_WJ320_recovery + WJ950 로그 insert (VB: ProSave). 조건은 saup+ymd+custcd+junno+seq.</summary>
    private void ProSave()
    {
        // The recovery and log use the date of the last search; if no search has run, the date
        // boxes' current value is used.
        var ymd = _searchYmd ?? CurYmd();
        try
        {
            Cursor = Cursors.WaitCursor;
            int upd = 0, del = 0;

            using SqlConnection cn = DbHelper.GetMainConnection();
            // Walks the grid in display order rather than the HashSet, so statements run in row
            // order and rows removed from the grid are never touched.
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                if (!_dirtyRows.Contains(r)) continue;

                // The row's own date from the hidden column is used for the key. The searched date
                // only decides which day the recovery and the log apply to.
                var st = SS(Convert.ToString(r.Cells[CYMD].Value));
                var custcd = SS(Convert.ToString(r.Cells[CCUST].Value));
                // Conversion.Val reads the leading number of the text, e.g. "12" gives 12 and text
                // with no number gives 0; the result is rounded to an int.
                int junno = (int)Math.Round(Conversion.Val(SS(Convert.ToString(r.Cells[CJUNNO].Value))));
                int seq = (int)Math.Round(Conversion.Val(SS(Convert.ToString(r.Cells[CSEQ].Value))));

                // Rows with no customer code are skipped, since they have no key to update.
                if (custcd.Length == 0) continue;

                decimal box = ColD(r, CBOX), ea = ColD(r, CEA);
                decimal iar = ColD(r, CIBBOX), ieb = ColD(r, CIBEA);
                decimal sdc = ColD(r, CSLBOX), sce = ColD(r, CSLEA);
                decimal sla = WonInput.Parse(r.Cells[CAMT].Value);
                decimal va = WonInput.Parse(r.Cells[CVAT].Value);
                decimal ha = WonInput.Parse(r.Cells[CHAP].Value);
                var vatGb = SS(Convert.ToString(r.Cells[CVATGB].Value));
                // Any nonzero VAT forces "과세"; with zero VAT the row's own flag decides, so a
                // taxed row with VAT edited to 0 stays "과세".
                var gbV = va != 0 ? "과세" : (vatGb == "과세" ? "과세" : "면세");

                // A row whose box and piece quantities are both zero is deleted rather than
                // updated; e.g. clearing the pieces on a row with no boxes removes the line.
                if (box != 0 || ea != 0)
                {
                    // sys_update is written as GETDATE() text in style 20, and sys_user is the
                    // signed-in employee code.
                    cn.Execute(
                        "UPDATE WJ120 SET boxqty_120=@box, eaqty_120=@ea, ibboxga_120=@ibbox, ibeaga_120=@ibea, " +
                        " slboxga_120=@slbox, sleaga_120=@slea, amt_120=@amt, vat_120=@vat, hap_120=@hap, vatgb_120=@vatgb, " +
                        " sys_user=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                        " WHERE saup_120=@SP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@S",
                        new
                        {
                            box, ea, ibbox = iar, ibea = ieb, slbox = sdc, slea = sce,
                            amt = sla, vat = va, hap = ha, vatgb = gbV,
                            U = AppGlobals.EmpCd,
                            Y = st,
                            C = custcd,
                            J = junno,
                            S = seq,
                            SP = AppGlobals.SaupCd,
                        });
                    upd++;
                }
                else
                {
                    // The delete uses the same five-part key as the update.
                    cn.Execute(
                        "DELETE FROM WJ120 WHERE saup_120=@SP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@S",
                        new { SP = AppGlobals.SaupCd, Y = st, C = custcd, J = junno, S = seq });
                    // Any exception inside this loop jumps to the outer catch, so the recovery,
                    // log and re-search below do not run for that save.
                    del++;
                }
            }

            // A failed recovery is only logged; the log insert and re-search still run, and the
            // user still sees the saved message.
            try
            {
                // Recovery runs once per save, with start and end both set to the date of the
                // last search. It is given up to 300 seconds.
                cn.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U",
                    new { S = AppGlobals.SaupCd, ST = ymd, ED = ymd, U = AppGlobals.EmpCd }, commandTimeout: 300);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1203.ProSave.recovery", ex); }

            // Runs on the same open connection as the updates.
            SaveLog(cn, ymd);

            lblStatus.Text = $"  저장 완료 — 수정 {upd:#,##0}건 / 삭제 {del:#,##0}건";
            MessageBox.Show("저장 되었습니다.", Text);
            // Re-searching reloads stored values and clears _dirtyRows, so the same rows are not
            // saved twice.
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1203.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    private static void SaveLog(SqlConnection cn, string ymd)
    {
        // Failures are swallowed so a log problem never reports the save as failed.
        try
        {
            cn.Execute(
                "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950," +
                "sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                "(@SAUP,@Y,@U,'frmDN1203','일괄수정','',0," +
                "@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd });
        }
        catch { /* 로그 실패는 무시 */ }
    }

    // ===================================================================
    // 환경설정 — 수량 규칙
    // ===================================================================

    private void ApplyGridQtyRule()
    {
        try
        {
            // Falls back to '3' when the setting is absent; the QtyRule helpers then decide which
            // optional columns are used.
            _qtyRule = AppSetting.QtyRuleOf("QTY_SALE", '3');
            bool useBox = QtyRule.UseBoxQty(_qtyRule);
            bool useBoxGa = QtyRule.UseBoxGa(_qtyRule);

            // SetSystemHidden toggles visibility of the box quantity, purchase and sales box
            // price, and total columns according to the rule.
            GridColumnChooser.SetSystemHidden(dgv.Columns[CBOX], !useBox);
            GridColumnChooser.SetSystemHidden(dgv.Columns[CIBBOX], !useBoxGa);
            GridColumnChooser.SetSystemHidden(dgv.Columns[CSLBOX], !useBoxGa);
            GridColumnChooser.SetSystemHidden(dgv.Columns[CTOT], !QtyRule.UseTotQty(_qtyRule));

            // Box columns are editable only while shown, and shown ones get the white background
            // that marks editable cells elsewhere in the grid.
            foreach (int ci in new[] { CBOX, CIBBOX, CSLBOX }) // ReadOnly = !보임 + 흰 배경
            {
                bool usable = dgv.Columns[ci].Visible;
                dgv.Columns[ci].ReadOnly = !usable;
                if (usable) dgv.Columns[ci].DefaultCellStyle.BackColor = Color.White;
            }
            // Always read-only because CellEndEdit overwrites it from box, piece and count.
            dgv.Columns[CTOT].ReadOnly = true; // 총수량은 계산값(읽기전용)

            // 묶음 헤더 — 인접한 표시 열끼리만 묶는다
            var groups = new List<(string Title, int[] Cols)>();
            var captions = new Dictionary<int, string>();
            // Groups share one header only when their columns sit side by side on screen. Because
            // CTOT was moved to display index 12, the order runs box, piece, total, so all three
            // join "수량" when total is used.
            if (useBox && Adjacent(CBOX, CEA))
            {
                if (QtyRule.UseTotQty(_qtyRule) && Adjacent(CEA, CTOT))
                {
                    groups.Add(("수량", new[] { CBOX, CEA, CTOT }));
                    captions[CTOT] = "총수량";
                }
                else
                    groups.Add(("수량", new[] { CBOX, CEA }));
                captions[CBOX] = "박스";
                captions[CEA] = "낱개";
            }
            if (useBoxGa && Adjacent(CIBBOX, CIBEA))
            {
                groups.Add(("매입단가", new[] { CIBBOX, CIBEA }));
                captions[CIBBOX] = "박스";
                captions[CIBEA] = "낱개";
            }
            if (useBoxGa && Adjacent(CSLBOX, CSLEA))
            {
                groups.Add(("매출단가", new[] { CSLBOX, CSLEA }));
                captions[CSLBOX] = "박스";
                captions[CSLEA] = "낱개";
            }
            // With no group to show, Detach removes any header attached by an earlier run.
            if (groups.Count > 0) GridGroupHeader.Attach(dgv, groups, captions);
            else GridGroupHeader.Detach(dgv);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1203.ApplyGridQtyRule", ex); }
    }

    /// <summary>두 열이 표시되고 사이에 다른 표시 열이 없는 인접인지 — 묶음 헤더 가능 조건</summary>
    private bool Adjacent(int a, int b)
    {
        // True only when both columns are visible, a comes first on screen, and no visible column
        // sits between them. E.g. with CTOT at display 12 and CIBBOX at 13, Adjacent(CEA, CTOT)
        // holds; if CTOT were hidden, Adjacent(CEA, CTOT) would be false.
        var ca = dgv.Columns[a]; var cb = dgv.Columns[b];
        if (!ca.Visible || !cb.Visible || ca.DisplayIndex >= cb.DisplayIndex) return false;
        foreach (DataGridViewColumn c in dgv.Columns)
            if (c.Visible && c.DisplayIndex > ca.DisplayIndex && c.DisplayIndex < cb.DisplayIndex)
                return false;
        return true;
    }

    // ===================================================================
    // 유틸
    // ===================================================================

    /// <summary>숫자 파싱(0 기본) (VB: ParseN)</summary>
    private static decimal ParseN(object v)
    {
        // Null, DBNull and unparsable text all read as 0; commas are stripped, so "1,234.5" parses
        // as 1234.5.
        if (v is null || v == DBNull.Value) return 0;
        return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out var d) ? d : 0;
    }

    /// <summary>행의 숫자 셀 값 (VB: ColD)</summary>
    private static decimal ColD(DataGridViewRow row, int idx) => ParseN(row.Cells[idx].Value);

    /// <summary>null-safe Trim</summary>
    private static string SS(string s) => (s ?? "").Trim();

    /// <summary>#,##0.## (VB: FmtN)</summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
    /// <summary>
    /// A null quantity shows as an empty cell, the same as zero.
    /// </summary>
    private static string FmtN(decimal? v) => FmtN(v ?? 0);
    private static string FmtN2(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ========================================================================================
    // UI 구성 (Designer 역할)
    // ========================================================================================

    private void InitializeComponent_Impl()
    {
        // Builds every control in code; these fields are declared in the designer file, and the
        // event wiring below must exist before Load fires.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnSave = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        btnPickJp = new Button();
        cboOrGb = new ComboBox();

        dgv = new DataGridView();

        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click;
        btnSave.Click += btnSave_Click;
        btnClose.Click += btnClose_Click;
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        btnPickCust.Click += btnPickCust_Click;
        txtJpNm.KeyDown += txtJpNm_KeyDown;
        txtJpNm.TextChanged += txtJpNm_TextChanged;
        btnPickJp.Click += btnPickJp_Click;
        dgv.CellEndEdit += dgv_CellEndEdit;

        SuspendLayout();

        // Tag "FRMDN1203" is the same key that Form_FormClosed passes to RemoveMenuTab.
        Text = "매출명세 수정";
        Tag = "FRMDN1203";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1100, 600);
        // KeyPreview routes keystrokes through ProcessCmdKey first, which the F6/F8/ESC shortcuts
        // rely on.
        KeyPreview = true;
        Size = new Size(1320, 720);

        // ── 툴바 ─────────────────────────────────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // DarkRenderer paints the strip background in the same color as BackColor, so the toolbar
        // shows as one flat band.
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, new ToolStripSeparator(), btnClose });

        // ── 검색바 ───────────────────────────────────────────────────────────────────────
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        AddHdr(pnlSearch, "매출일", 2, 1, 152);
        // StyleTb takes x, width, y in that order, so these boxes sit at y 23 beneath the header
        // labels at y 1.
        StyleTb(txtYY, 2, 48, 23);
        StyleTb(txtMM, 50, 34, 23);
        StyleTb(txtDD, 84, 34, 23);
        txtYY.ImeMode = ImeMode.Disable;
        txtMM.ImeMode = ImeMode.Disable;
        txtDD.ImeMode = ImeMode.Disable;
        var btnCal = new Button();
        btnCal.SetBounds(126, 23, 34, 24);
        btnCal.Text = "📅";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.Cursor = Cursors.Hand;
        btnCal.TabStop = false;
        btnCal.FlatAppearance.BorderSize = 0;
        // The calendar writes the chosen date straight into the three date boxes; no search runs
        // until the user asks for one.
        btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

        // The code box is read-only and skipped by Tab; it is filled only by PickCust and cleared
        // by txtCustNm_TextChanged.
        AddHdr(pnlSearch, "매출처", 156, 1, 250); StyleTb(txtCustNm, 156, 150, 23); txtCustNm.ImeMode = ImeMode.Hangul; StyleTb(txtCustCd, 306, 70, 23); txtCustCd.ReadOnly = true; txtCustCd.BackColor = Color.FromArgb(245, 247, 252); txtCustCd.TabStop = false; StylePick(btnPickCust, 376, 23);
        AddHdr(pnlSearch, "상품", 406, 1, 270); StyleTb(txtJpNm, 406, 150, 23); txtJpNm.ImeMode = ImeMode.Hangul; StyleTb(txtJpCd, 556, 90, 23); txtJpCd.ReadOnly = true; txtJpCd.BackColor = Color.FromArgb(245, 247, 252); txtJpCd.TabStop = false; StylePick(btnPickJp, 646, 23);
        AddHdr(pnlSearch, "주문구분", 676, 1, 120); StyleCbo(cboOrGb, 676, 120, 23);

        // Labels are already added by AddHdr; this adds the inputs after them.
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal, txtCustNm, txtCustCd, btnPickCust, txtJpNm, txtJpCd, btnPickJp, cboOrGb });

        // ── 그리드 (22컬럼) ──────────────────────────────────────────────────────────────
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("매출일", 80, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 170, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전표", 50, System.Drawing.ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("순번", 45, System.Drawing.ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번", 90, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 220, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 90, System.Drawing.ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 50, System.Drawing.ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("구분", 56, System.Drawing.ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스수", 55, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 70, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입박스가", 80, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입낱개가", 90, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출박스가", 80, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출낱개가", 90, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 100, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 90, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 100, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과세", 50, System.Drawing.ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("총수량", 70, System.Drawing.ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("입수", 50, System.Drawing.ContentAlignment.MiddleRight));

        // 총수량 컬럼을 매입박스가 위치로 이동
        dgv.Columns[CTOT].DisplayIndex = CIBBOX;
        dgv.DefaultCellStyle.ForeColor = Color.Black;

        // 정렬 금지 + 기본 읽기전용
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            // Sorting is off and every column starts read-only; the loops below then open only the
            // chosen columns.
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        // 기본 숨김 컬럼: 매출일·순번·과세·입수
        foreach (int h in new[] { CYMD, CSEQ, CVATGB, CCNT })
        {
            // These hidden columns still carry data: CYMD is part of the save key, CVATGB drives
            // VAT splitting, CCNT feeds the quantity formulas.
            dgv.Columns[h].Visible = false;
        }

        // 낱개수/단가/공급가/부가세 편집 허용
        foreach (int vi in new[] { CEA, CIBEA, CSLEA, CAMT, CVAT })
        {
            // Box columns are left out here; ApplyGridQtyRule makes them editable only when
            // visible.
            dgv.Columns[vi].ReadOnly = false;
            dgv.Columns[vi].DefaultCellStyle.BackColor = Color.White;
        }

        WonInput.AttachGrid(dgv, new[] { CAMT, CVAT });

        // First application of the quantity rule at construction; Form_Shown queues a second one.
        ApplyGridQtyRule();

        // ── 상태바 ───────────────────────────────────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── 컨트롤 추가 순서: Fill(dgv) 먼저 → Top(pnlSearch) → Top(tsMain) → Bottom(stBar) ────
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 매출일 입력 칸 연결
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── UI 헬퍼 ──────────────────────────────────────────────────────────────────────────

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // The label width follows its text, measured in the bold label font plus 14 pixels; the
        // height is fixed at 20.
        l.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Unlike AddLbl, the width is given by the caller, so a header can span the text box and
        // pick button beneath it.
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // DropDownList stops free typing, so cboOrGb.Text is always the blank entry or a name
        // loaded from WJ010.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 30, 24);
        b.Text = "…";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        // Pick buttons are skipped by Tab; Enter in the name box reaches the same search.
        b.TabStop = false;
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        // Rows come only from ProSearch; users cannot add or delete rows in the grid, so removing
        // a line means zeroing both quantities.
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.CellSelect;
        g.MultiSelect = false;
        g.ReadOnly = false;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.ColumnHeadersHeight = 28;
        g.EnableHeadersVisualStyles = false;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter; // 헤더 가운데 정렬
        g.RowTemplate.Height = rowH;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes MiddleLeft.
        DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case System.Drawing.ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
            case System.Drawing.ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, Color bg)
    {
        b.Text = txt;
        // AutoSize is off so all toolbar buttons keep the fixed 104x32 size whatever their text.
        b.AutoSize = false;
        b.Size = new Size(104, 32);
        b.Image = icon;
        b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 6, 0);
    }

    private static System.Drawing.Image Ic(string letter)
    {
        // Draws one white letter centered on a 20x20 transparent bitmap, matching
        // ImageScalingSize; the bitmap is handed to the button and not disposed here.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// Property names match the SQL aliases in ProSearch; nullable types let NULL columns map, and
    /// they are turned into 0 or blank when the grid is filled.
    /// </summary>
    private class EditRow
    {
        public string ymd { get; set; }
        public string custcd { get; set; }
        public string sangho { get; set; }
        public int? junno { get; set; }
        public int? seq { get; set; }
        public string jpcd { get; set; }
        public string jpnm { get; set; }
        public string unit { get; set; }
        public string danwi { get; set; }
        public string gubun { get; set; }
        public decimal? boxqty { get; set; }
        public decimal? eaqty { get; set; }
        public decimal? boxgaa { get; set; }
        public decimal? eagaa { get; set; }
        public decimal? slboxga { get; set; }
        public decimal? sleaga { get; set; }
        public decimal? amt { get; set; }
        public decimal? vat { get; set; }
        public decimal? hap { get; set; }
        public string vatgb { get; set; }
        public decimal? cnt { get; set; }
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    /// <summary>
    /// All gradient stops and the border use the toolbar's BackColor, which removes the default
    /// gradient and border line.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
