/*
 * Lets the user edit quantities, purchase and sale unit prices and amounts of WJ120 rows for one
 * day in a grid, then writes back only the rows that changed. A search builds a filtered query
 * from the date boxes, the customer code, the product code, the order-type combo and the user's
 * scope, fills the grid and empties the dirty-row set. CellBeginEdit stores the cell's text so
 * that CellEndEdit can tell a real change, mark the row dirty and recompute the total quantity,
 * supply amount, VAT and sum. Saving updates or deletes each dirty row, runs pg_WJ320_recovery for
 * the searched day, writes one WJ950 log row and searches again. The window's bounds are kept
 * under the current user's registry key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;

namespace SylaFen;

/// <summary>
/// frmDN12031 — 시장사입단가변경(수정 가능).
/// 그리드에서 수정한 행만 WJ120 에 재저장(박스·낱개 수량이 모두 0 이면 삭제)하고
/// pg_WJ320_recovery 로 해당 일자를 재계산한다.
/// </summary>
[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmDN12031 : Form
{

    #region 레지스트리 / 상수
    /// <summary>
    /// Key under HKEY_CURRENT_USER that holds the form bounds; SaveSettings creates or writes it
    /// and RestoreSettings reads it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN12031";

    /// <summary>
    /// Grid column indexes, 0 to 21. They must match the order in which InitializeComponent_Impl
    /// adds the 22 columns and the order of values in ProSearch's Rows.Add, because every cell is
    /// read and written by index.
    /// </summary>
    private const int CYMD = 0;
    private const int CCUST = 1;
    private const int CSANGHO = 2;
    private const int CJUNNO = 3;
    private const int CSEQ = 4;
    private const int CJPCD = 5;
    private const int CJPNM = 6;
    private const int CUNIT = 7;
    private const int CDANWI = 8;
    private const int CGUBUN = 9;
    private const int CBOX = 10;
    private const int CEA = 11;
    private const int CIBBOX = 12;
    private const int CIBEA = 13;
    private const int CSLBOX = 14;
    private const int CSLEA = 15;
    private const int CAMT = 16;
    private const int CVAT = 17;
    private const int CHAP = 18;
    private const int CVATGB = 19;
    private const int CTOT = 20;
    private const int CCNT = 21;
    #endregion

    #region 필드
    /// <summary>
    /// Built once per form. HasSacd adds the department filter to ProSearch's query, and Sacd is
    /// passed to the customer picker.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();
    /// <summary>
    /// Becomes true only in Form_Shown, so the Resize events raised during construction and by
    /// SetBounds in RestoreSettings do not write the registry before the form is on screen.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Rows edited since the last search, compared by object reference. ProSearch clears it
    /// together with the grid, so it never holds rows that have been removed. ProSave writes only
    /// the rows in this set.
    /// </summary>
    private readonly HashSet<DataGridViewRow> _dirtyRows = new HashSet<DataGridViewRow>();
    /// <summary>
    /// yyyyMMdd of the last search, used by ProSave for recovery and logging. It stays empty until
    /// the first valid search.
    /// </summary>
    private string _searchYmd = "";
    private System.ComponentModel.IContainer components;
    #endregion

    #region 생성자
    /// <summary>
    /// Both initializers run before any handler is attached. The grid controls therefore exist when
    /// the handlers on the following lines reference dgv.
    /// </summary>
    public frmDN12031()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
        // Stores the cell's text when editing starts. Convert.ToString of a null cell gives an
        // empty string, so an empty cell is recorded as "" and not null.
        dgv.CellBeginEdit += (s, e) => _editOrig = e.RowIndex >= 0 ? Convert.ToString(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value) : null;
    }

    /// <summary>
    /// base.Dispose runs in the finally block, so the form is released even if disposing the
    /// container throws.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null) components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    /// <summary>
    /// Empty; the controls are built in InitializeComponent_Impl, which the constructor calls right
    /// after this.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }
    #endregion

    #region Form / 키보드
    /// <summary>
    /// The order matters. Bounds are restored first. The combo is filled before InitDefaults,
    /// because InitDefaults selects its item 0.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }
    /// <summary>
    /// BeginInvoke queues ApplyGridQtyRule to run after this handler returns, so it runs a second
    /// time on the shown form's final column layout.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        BeginInvoke(new Action(ApplyGridQtyRule));
        txtYY.Focus();
    }
    /// <summary>
    /// Bounds are not saved when the form is minimized, because they would record the minimized
    /// position.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN12031");
    }
    /// <summary>
    /// Every resize after the form is shown, except a minimize, writes the bounds.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }
    /// <summary>
    /// KeyPreview is on, so F6, F8 and Esc work from any control on the form. Returning true marks
    /// the key as handled.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F8: DoSave(); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
    #endregion

    #region 초기화
    /// <summary>
    /// Starts on today's date. Item 0 of the combo is the blank entry from LoadCombos, which means
    /// no order-type filter.
    /// </summary>
    private void InitDefaults()
    {
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
        if (cboOrGb.Items.Count > 0) cboOrGb.SelectedIndex = 0; // 전체
    }
    /// <summary>
    /// Puts a blank entry first, then one entry per distinct name_010. The names are ordered by
    /// each name's smallest code, and null names become "". If the query fails, the error is logged
    /// and only the blank entry remains.
    /// </summary>
    private void LoadCombos()
    {
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // (그룹화)컬럼 리스트 — DISTINCT+ORDER BY 비호환 → GROUP BY/MIN
            const string sql = "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
            foreach (var nm in cn.Query<string>(sql).AsList())
                cboOrGb.Items.Add((nm ?? "").Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN12031.LoadCombos", ex); }
    }
    #endregion

    #region 툴바 버튼
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnSave_Click(object sender, EventArgs e) => DoSave();
    private void btnClose_Click(object sender, EventArgs e) => Close();
    #endregion

    #region 거래처/상품 검색
    /// <summary>
    /// SuppressKeyPress keeps the Enter key from reaching the text box after the picker opens.
    /// </summary>
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; PickCust(); }
    }
    private void btnPickCust_Click(object sender, EventArgs e) => PickCust();
    /// <summary>
    /// An empty name only moves focus. A null result means nothing was chosen, and both boxes keep
    /// their values. A choice fills the code and name and searches at once, limited to the user's
    /// Sacd.
    /// </summary>
    private void PickCust()
    {
        string nm = txtCustNm.Text.Trim();
        if (nm.Length == 0) { _ = txtCustNm.Focus(); return; }
        var res = CustSearchHelper.Search(nm, "매출처", "중단", this, null, Scope.Sacd);
        if (res == null) return;
        txtCustCd.Text = res.CustCd;
        txtCustNm.Text = res.Sangho;
        ProSearch();
    }
    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; PickJp(); }
    }
    private void btnPickJp_Click(object sender, EventArgs e) => PickJp();
    /// <summary>
    /// An empty name clears the product code, which drops the product filter from the next search.
    /// </summary>
    private void PickJp()
    {
        string nm = txtJpNm.Text.Trim();
        if (nm.Length == 0) { txtJpCd.Text = ""; return; }
        var res = JepumSearchHelper.Search(nm, "", "", "", "", "", this);
        if (res == null) return;
        txtJpCd.Text = res.JpCd;
        txtJpNm.Text = res.JpNm;
        // 품목 선택만으로는 자동 조회하지 않는다 — 주문구분 등 다른 조건 지정 후 F6.
    }
    #endregion

    #region 조회
    /// <summary>
    /// Pads each box with leading zeros. A month of "3" becomes "03" and a day of "5" becomes "05",
    /// giving eight characters when the year has four digits.
    /// </summary>
    private string CurYmd() => txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
    /// <summary>
    /// Needs exactly eight digits forming a real calendar day, read with the invariant culture. A
    /// month of 13 or day 31 of a 30-day month fails, and so does any other length.
    /// </summary>
    private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd", global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.None, out _);

    /// <summary>
    /// The date is checked before the grid is cleared, so an invalid date leaves the current rows
    /// and edits in place.
    /// </summary>
    private void ProSearch()
    {
        string ymd = CurYmd();
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("매출일이 잘못되었습니다.", Text);
            _ = txtDD.Focus();
            return;
        }
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The rows and the dirty set are cleared together, because the set refers to row
            // objects that are about to be removed.
            dgv.Rows.Clear();
            _dirtyRows.Clear();
            // Set before the query runs, so it takes the new day even if the query then fails and
            // the grid stays empty.
            _searchYmd = ymd;
            string sql =
                @"SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd, c.sangho_030 AS sangho, t.junno_120 AS junno, t.seq_120 AS seq,
        t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, t.gubun_120 AS gubun,
        t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.ibboxga_120 AS boxgaa, t.ibeaga_120 AS eagaa,
        t.slboxga_120 AS slboxga, t.sleaga_120 AS sleaga, t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap, t.vatgb_120 AS vatgb, t.cnt_120 AS cnt
   FROM WJ120 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120
                INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120
  WHERE saup_030=@S AND t.saup_120=@S AND t.ymd_120 BETWEEN @ST AND @ED";
            // The blank combo entry yields an empty string and therefore no order-type filter.
            // Each optional filter is appended only when its value is non-empty, while all
            // parameters are always passed.
            string cust = txtCustCd.Text.Trim(), jp = txtJpCd.Text.Trim(), orgb = (cboOrGb.Text ?? "").Trim();
            if (cust.Length > 0) sql += " AND t.custcd_120 = @custcd";
            if (jp.Length > 0) sql += " AND t.jpcd_120 = @jpcd";
            if (orgb.Length > 0) sql += " AND j.orgb_020 = @orgb";
            // 관리담당자부서 권한의 표시/저장 뷰 게이트 (c = WJ030 거래처)
            if (Scope.HasSacd) sql += $" AND c.{ScopeCol.Sacd} = @ScopeSa";
            // The sort key is date, then product name, then customer. Columns are not sortable, so
            // this order stays as shown.
            sql += " ORDER BY t.ymd_120, j.jpnm_020, t.custcd_120 ASC";
            using var cn = DbHelper.GetMainConnection();
            int n = 0;
            // Dapper maps columns to EditRow by their aliases. Start and end are both the same
            // day, so BETWEEN selects a single date.
            foreach (EditRow r in cn.Query<EditRow>(sql, new { S = AppGlobals.SaupCd, ST = ymd, ED = ymd, custcd = cust, jpcd = jp, orgb, ScopeSa = Scope.Sacd }).AsList())
            {
                // The values follow the column constants in order. Zero quantities and prices show
                // as blank. The VAT column shows the rounded sum minus the rounded amount, so a
                // sum of 11,000 with an amount of 10,000 shows 1,000. The total quantity comes
                // from QtyRule.CalcTot using box, loose and cnt.
                _ = dgv.Rows.Add(SS(r.ymd), SS(r.custcd), SS(r.sangho), (r.junno ?? 0).ToString(),
                    (r.seq ?? 0).ToString(), SS(r.jpcd), SS(r.jpnm), SS(r.unit), SS(r.danwi), SS(r.gubun),
                    FmtN(r.boxqty), FmtN(r.eaqty), FmtN2(r.boxgaa ?? 0m), FmtN2(r.eagaa ?? 0m), FmtN2(r.slboxga ?? 0m), FmtN2(r.sleaga ?? 0m),
                    WonInput.Fmt(QtyRule.Won(r.amt ?? 0m)),
                    WonInput.Fmt(QtyRule.Won(r.hap ?? 0m) - QtyRule.Won(r.amt ?? 0m)),
                    WonInput.Fmt(QtyRule.Won(r.hap ?? 0m)),
                    SS(r.vatgb), FmtN(QtyRule.CalcTot(r.boxqty ?? 0m, r.eaqty ?? 0m, r.cnt ?? 0m)), FmtN(r.cnt));
                n++;
            }
            // Shows the row count and the searched day as yyyy-MM-dd.
            lblStatus.Text = $"  조회 완료 — {n:#,##0}건  /  {ymd[..4]}-{ymd.Substring(4, 2)}-{ymd.Substring(6, 2)}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN12031.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // ResumeLayout and the cursor reset run in finally, so a failed query still leaves the
            // grid laid out and the cursor normal.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }
    #endregion

    #region 편집
    /// <summary>
    /// Header cells (row -1) are ignored.
    /// </summary>
    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0) return;
        DataGridViewRow row = dgv.Rows[e.RowIndex];
        int c = e.ColumnIndex;
        // 누르기만 하고 값이 그대로면 수정 아님 — 정규화/재계산하지 않음(0 입력란이 ""→"0" 되는 것 방지)
        if (string.Equals(Convert.ToString(row.Cells[c].Value), _editOrig, StringComparison.Ordinal)) return;
        // Reaching here means the text differs from the text at CellBeginEdit. The row is marked
        // dirty, and the cell is then rewritten in canonical form. A price of "1234.5" becomes
        // "1,234.5", and unparsable text becomes 0, which shows as blank.
        _ = _dirtyRows.Add(row);
        if (c == CIBBOX || c == CIBEA || c == CSLBOX || c == CSLEA) row.Cells[c].Value = FmtN2(ColD(row, c));
        else if (c == CEA || c == CBOX) row.Cells[c].Value = FmtN(ColD(row, c));
        else if (c == CAMT || c == CVAT) row.Cells[c].Value = WonInput.Fmt(WonInput.Parse(row.Cells[c].Value));

        // Edits to quantity or sale price recompute the total, the sum and its split. Purchase
        // price edits (CIBBOX, CIBEA) are only reformatted.
        switch (c)
        {
            case CBOX:
            case CEA:
            case CSLBOX:
            case CSLEA:
                {
                    decimal cnt = ColD(row, CCNT);
                    row.Cells[CTOT].Value = FmtN(QtyRule.CalcTot(ColD(row, CBOX), ColD(row, CEA), cnt));
                    decimal hap = QtyRule.CalcHap(_qtyRule, ColD(row, CBOX), ColD(row, CEA), cnt, ColD(row, CSLBOX), ColD(row, CSLEA));
                    decimal amtV, vatV;
                    // For a taxable row the sum is split into amount and VAT: 11,000 gives 11,000
                    // / 1.1 = 10,000 rounded by QtyRule.Won, with VAT 1,000. Any other flag puts
                    // the whole sum into the amount with zero VAT.
                    if (SS(Conversions.ToString(row.Cells[CVATGB].Value)) == "과세") { amtV = QtyRule.Won(hap / 1.1m); vatV = hap - amtV; }
                    else { amtV = hap; vatV = 0m; }
                    row.Cells[CAMT].Value = WonInput.Fmt(amtV);
                    row.Cells[CVAT].Value = WonInput.Fmt(vatV);
                    row.Cells[CHAP].Value = WonInput.Fmt(hap);
                    break;
                }
            // Editing the amount or the VAT only resets the sum to their total, so 10,000 + 1,000
            // gives 11,000. Quantities and prices are left alone.
            case CAMT:
            case CVAT:
                row.Cells[CHAP].Value = WonInput.Fmt(WonInput.Parse(row.Cells[CAMT].Value) + WonInput.Parse(row.Cells[CVAT].Value));
                break;
        }
    }
    #endregion

    #region 저장
    /// <summary>
    /// EndEdit commits a cell still being edited, so its CellEndEdit runs and can mark the row
    /// dirty before the checks below.
    /// </summary>
    private void DoSave()
    {
        dgv.EndEdit();
        if (VisibleRowCount() == 0) { MessageBox.Show("저장할 명세가 없습니다.", Text); return; }
        if (_dirtyRows.Count == 0) { MessageBox.Show("수정된 명세가 없습니다.", Text); return; }
        if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        ProSave();
    }
    /// <summary>
    /// Skips the placeholder new row when counting. ConfigGrid turns off AllowUserToAddRows.
    /// </summary>
    private int VisibleRowCount()
    {
        int n = 0;
        foreach (DataGridViewRow row in dgv.Rows) if (!row.IsNewRow) n++;
        return n;
    }

    /// <summary>
    /// A failure anywhere in the loop jumps to the catch. Rows already written stay changed, and
    /// recovery, the log and the re-search are skipped.
    /// </summary>
    private void ProSave()
    {
        // The date is the one last searched, so recovery and the log cover the day whose rows are
        // in the grid even if the date boxes were changed afterwards.
        string ymd = _searchYmd;
        try
        {
            Cursor = Cursors.WaitCursor;
            int ok = 0, del = 0;
            using var cn = DbHelper.GetMainConnection();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // Only dirty rows are written; unchanged rows are never sent to the database.
                if (row.IsNewRow || !_dirtyRows.Contains(row)) continue;
                // The key parts come from the hidden date and sequence columns and the slip
                // column. Each row is matched by its own date. Conversion.Val reads the leading
                // number, and Math.Round turns it into an int.
                string rYmd = SS(Conversions.ToString(row.Cells[CYMD].Value));
                string cust = SS(Conversions.ToString(row.Cells[CCUST].Value));
                int jun = (int)Math.Round(Conversion.Val(SS(Conversions.ToString(row.Cells[CJUNNO].Value))));
                int seq = (int)Math.Round(Conversion.Val(SS(Conversions.ToString(row.Cells[CSEQ].Value))));
                if (cust.Length == 0) continue;
                decimal box = ColD(row, CBOX), ea = ColD(row, CEA), ibBox = ColD(row, CIBBOX), ibEa = ColD(row, CIBEA),
                        slBox = ColD(row, CSLBOX), slEa = ColD(row, CSLEA), amt = WonInput.Parse(row.Cells[CAMT].Value),
                        vat = WonInput.Parse(row.Cells[CVAT].Value), hap = WonInput.Parse(row.Cells[CHAP].Value);
                string vatgb = SS(Conversions.ToString(row.Cells[CVATGB].Value));
                // For example, a non-taxable row whose VAT cell holds 500 is saved with the
                // taxable flag, because a non-zero VAT wins over the row's original flag.
                string gubun = vat != 0m ? "과세" : (vatgb == "과세" ? "과세" : "면세"); // 면세면 공급가=합계로 재정의됨
                // A row keeps at least one non-zero box or loose quantity and is updated. A row
                // with both quantities at zero is deleted, and its price and amount edits are not
                // written.
                if (box != 0m || ea != 0m)
                {
                    // sys_update stores the server time as style-20 text, yyyy-mm-dd hh:mi:ss.
                    _ = cn.Execute(@"UPDATE WJ120 SET boxqty_120=@box, eaqty_120=@ea, ibboxga_120=@ibbox, ibeaga_120=@ibea, 
       slboxga_120=@slbox, sleaga_120=@slea, amt_120=@amt, vat_120=@vat, hap_120=@hap, vatgb_120=@vatgb, 
       sys_user=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) 
 WHERE saup_120=@SP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@S",
                        new { box, ea, ibbox = ibBox, ibea = ibEa, slbox = slBox, slea = slEa, amt, vat, hap, vatgb = gubun,
                            U = AppGlobals.EmpCd, Y = rYmd, C = cust, J = jun, S = seq, SP = AppGlobals.SaupCd });
                    ok++;
                }
                else
                {
                    _ = cn.Execute("DELETE FROM WJ120 WHERE saup_120=@SP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@S",
                        new { SP = AppGlobals.SaupCd, Y = rYmd, C = cust, J = jun, S = seq });
                    del++;
                }
            }
            // Recovery runs once for the searched day, with a 300-second timeout. If it fails, the
            // error is logged and the save still reports success.
            try { _ = cn.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U", new { S = AppGlobals.SaupCd, ST = ymd, ED = ymd, U = AppGlobals.EmpCd }, commandTimeout: 300); }
            catch (Exception exRec) { ErrorLogger.Log("frmDN12031.ProSave.recovery", exRec); }
            SaveLog(cn, ymd);

            lblStatus.Text = $"  저장 완료 — 수정 {ok:#,##0}건 / 삭제 {del:#,##0}건";
            _ = MessageBox.Show("저장 되었습니다.", Text);
            // Reloads from the date boxes as they are now, which also clears the dirty set.
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN12031.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Writes one WJ950 row per save, not one per row changed. The employee code fills both the
    /// department and user fields. Any failure is swallowed.
    /// </summary>
    private static void SaveLog(SqlConnection cn, string ymd)
    {
        try
        {
            _ = cn.Execute(@"INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete)
VALUES (@SAUP,@Y,@U,'frmDN12031','일괄수정','',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd });
        }
        catch { }
    }
    #endregion

    #region 그리드 수량 설정
    // 매출전산설정(sale) · 수량설정(qty) 에 따라 박스/입수·낱개/총수량·박스단가/낱개단가 열 표시(QTY_SALE).
    private char _qtyRule = '3';

    /// <summary>
    /// Runs during construction and again after Shown. It reads the QTY_SALE rule, with '3' as the
    /// fallback, and hides box, box-price and total columns through GridColumnChooser. It then
    /// locks the hidden box columns and builds group headers only over visible, adjacent pairs. Any
    /// error is logged and leaves the grid as it was.
    /// </summary>
    private void ApplyGridQtyRule()
    {
        try
        {
            _qtyRule = AppSetting.QtyRuleOf("QTY_SALE", '3');
            bool showBoxEa = QtyRule.UseBoxQty(_qtyRule), showBoxGa = QtyRule.UseBoxGa(_qtyRule);
            // 컬럼선택 > 데이터/설정 메뉴에서도 숨긴 컬럼이 보이도록 시스템 비표시로 표시
            GridColumnChooser.SetSystemHidden(dgv.Columns[CBOX], !showBoxEa);
            GridColumnChooser.SetSystemHidden(dgv.Columns[CIBBOX], !showBoxGa);
            GridColumnChooser.SetSystemHidden(dgv.Columns[CSLBOX], !showBoxGa);
            GridColumnChooser.SetSystemHidden(dgv.Columns[CTOT], !QtyRule.UseTotQty(_qtyRule));
            // 설정에 없는 열은 쓰기 잠금 — 보이는 열만 흰색 입력란
            foreach (int box in new[] { CBOX, CIBBOX, CSLBOX })
            {
                // A box column is editable only while visible. The loose-quantity and loose-price
                // columns are opened in InitializeComponent_Impl regardless of the rule.
                bool on = dgv.Columns[box].Visible;
                dgv.Columns[box].ReadOnly = !on;
                if (on) dgv.Columns[box].DefaultCellStyle.BackColor = Color.White;
            }
            dgv.Columns[CTOT].ReadOnly = true;     // 총수량은 계산값 — 편집 불가
            // 컬럼선택 > 그리드그룹핑: 박스/낱개 쌍(표시·인접)을 그룹 머리로 묶음(단, 수량선택에 따라 표시되는 것만)
            var groups = new List<(string Title, int[] Cols)>();
            var leaves = new Dictionary<int, string>();
            // The quantity group takes in the total column only when the total is shown and sits
            // directly after the loose column. Otherwise it covers just box and loose.
            if (showBoxEa && Adjacent(CBOX, CEA))
            {
                if (QtyRule.UseTotQty(_qtyRule) && Adjacent(CEA, CTOT))
                { groups.Add(("수량", new[] { CBOX, CEA, CTOT })); leaves[CTOT] = "총수량"; }
                else groups.Add(("수량", new[] { CBOX, CEA }));
                leaves[CBOX] = "박스"; leaves[CEA] = "낱개";
            }
            if (showBoxGa && Adjacent(CIBBOX, CIBEA)) { groups.Add(("매입단가", new[] { CIBBOX, CIBEA })); leaves[CIBBOX] = "박스"; leaves[CIBEA] = "낱개"; }
            if (showBoxGa && Adjacent(CSLBOX, CSLEA)) { groups.Add(("매출단가", new[] { CSLBOX, CSLEA })); leaves[CSLBOX] = "박스"; leaves[CSLEA] = "낱개"; }
            // With no qualifying pair, any existing group header is removed.
            if (groups.Count > 0) GridGroupHeader.Attach(dgv, groups, leaves);
            else GridGroupHeader.Detach(dgv);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN12031.ApplyGridQtyRule", ex); }
    }

    // a, b 가 모두 보이고 DisplayIndex 순으로 바로 붙어 있으면(사이에 보이는 열 없음) true
    private bool Adjacent(int a, int b)
    {
        // True only when both columns are visible, a comes first in display order, and no visible
        // column lies between them. Because the total column's DisplayIndex is moved to 12, the
        // following columns shift right by one, so loose (11) and total (12) are adjacent while
        // total and the purchase box price are not.
        var ca = dgv.Columns[a]; var cb = dgv.Columns[b];
        if (!ca.Visible || !cb.Visible || ca.DisplayIndex >= cb.DisplayIndex) return false;
        foreach (DataGridViewColumn col in dgv.Columns)
            if (col.Visible && col.DisplayIndex > ca.DisplayIndex && col.DisplayIndex < cb.DisplayIndex) return false;
        return true;
    }
    #endregion

    #region 헬퍼
    /// <summary>
    /// Null or DBNull gives 0. Commas and spaces are removed before parsing, and text that still
    /// fails to parse gives 0.
    /// </summary>
    private static decimal ColD(DataGridViewRow row, int idx) => ParseN(row.Cells[idx].Value);
    private static decimal ParseN(object v)
    {
        if (v == null || v == global::System.DBNull.Value) return 0m;
        return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out decimal d) ? d : 0m;
    }
    /// <summary>
    /// Treats null as "" and trims, so cell text can be compared and used as a key without null
    /// checks.
    /// </summary>
    private static string SS(string s) => (s ?? "").Trim();
    /// <summary>
    /// Zero shows as blank; other values get thousands separators and at most two decimals, so
    /// 1234.567 shows as "1,234.57".
    /// </summary>
    private static string FmtN(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");
    private static string FmtN(decimal? v) => FmtN(v ?? 0m);
    private static string FmtN2(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");
    #endregion

    #region 레지스트리
    /// <summary>
    /// CreateSubKey opens the key or creates it. Registry errors are ignored, so a failed write
    /// never interrupts a resize or close.
    /// </summary>
    private void SaveSettings()
    {
        try
        {
            using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }
    /// <summary>
    /// Missing values default to 40, 40, 1320 and 720. Width and height are raised to at least
    /// MinimumSize (1100 x 600). If the key is missing, the size set in InitializeComponent_Impl is
    /// kept.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(k.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
        }
        catch { }
    }
    #endregion

    #region 객체 구성(VB InitializeComponent 이식)
    /// <summary>
    /// Shared by the CellBeginEdit lambda, which writes it, and dgv_CellEndEdit, which compares
    /// against it.
    /// </summary>
    private string _editOrig;

    /// <summary>편집행 바인딩 DTO(결측 허용 → ?? 처리).</summary>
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

    private ToolStrip tsMain;
    private ToolStripButton btnSearch, btnSave, btnClose;
    private Panel pnlSearch;
    private TextBox txtYY, txtMM, txtDD, txtCustNm, txtCustCd;
    private Button btnPickCust;
    private TextBox txtJpNm, txtJpCd;
    private Button btnPickJp;
    private ComboBox cboOrGb;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Creates the controls, wires their handlers and lays out the form. The columns are added in
    /// the same order as the column constants.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnSave = new ToolStripButton(); btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); txtCustNm = new TextBox(); txtCustCd = new TextBox();
        btnPickCust = new Button(); txtJpNm = new TextBox(); txtJpCd = new TextBox(); btnPickJp = new Button(); cboOrGb = new ComboBox();
        dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
        btnSearch.Click += btnSearch_Click; btnSave.Click += btnSave_Click; btnClose.Click += btnClose_Click;
        txtCustNm.KeyDown += txtCustNm_KeyDown; btnPickCust.Click += btnPickCust_Click;
        txtJpNm.KeyDown += txtJpNm_KeyDown; btnPickJp.Click += btnPickJp_Click;
        dgv.CellEndEdit += dgv_CellEndEdit;
        SuspendLayout();

        Text = "시장사입단가변경"; Tag = "FRMDN12031";
        BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1100, 600); KeyPreview = true; Size = new Size(1320, 720);

        // ── 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, new ToolStripSeparator(), btnClose });

        // ── 검색패널
        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
        AddHdr(pnlSearch, "매출일", 2, 1, 152);
        StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23); StyleNum(txtDD, 84, 34, 23);
        txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
        var btnCal = new Button();
        btnCal.SetBounds(126, 23, 34, 24); btnCal.Text = "📅"; btnCal.FlatStyle = FlatStyle.Flat; btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
        btnCal.Font = new Font("Segoe UI Symbol", 10f); btnCal.Cursor = Cursors.Hand; btnCal.TabStop = false; btnCal.FlatAppearance.BorderSize = 0;
        btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        AddHdr(pnlSearch, "매출처", 156, 1, 250);
        StyleTb(txtCustNm, 156, 150, 23); txtCustNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtCustCd, 306, 70, 23); txtCustCd.ReadOnly = true; txtCustCd.BackColor = Color.FromArgb(245, 247, 252); txtCustCd.TabStop = false;
        StylePick(btnPickCust, 376, 23);
        AddHdr(pnlSearch, "상품", 406, 1, 270);
        StyleTb(txtJpNm, 406, 150, 23); txtJpNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtJpCd, 556, 90, 23); txtJpCd.ReadOnly = true; txtJpCd.BackColor = Color.FromArgb(245, 247, 252); txtJpCd.TabStop = false;
        StylePick(btnPickJp, 646, 23);
        AddHdr(pnlSearch, "주문구분", 676, 1, 120);
        StyleCbo(cboOrGb, 676, 120, 23);
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal, txtCustNm, txtCustCd, btnPickCust, txtJpNm, txtJpCd, btnPickJp, cboOrGb });

        // ── 그리드
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("매출일", 80, ContentAlignment.MiddleLeft)); // 0
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft)); // 1
        dgv.Columns.Add(NewCol("상호", 170, ContentAlignment.MiddleLeft)); // 2
        dgv.Columns.Add(NewCol("전표", 50, ContentAlignment.MiddleCenter)); // 3
        dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter)); // 4
        dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleLeft)); // 5
        dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft)); // 6
        dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft)); // 7
        dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter)); // 8
        dgv.Columns.Add(NewCol("구분", 56, ContentAlignment.MiddleCenter)); // 9
        dgv.Columns.Add(NewCol("박스수", 55, ContentAlignment.MiddleRight)); // 10
        dgv.Columns.Add(NewCol("낱개수", 70, ContentAlignment.MiddleRight)); // 11
        dgv.Columns.Add(NewCol("매입박스가", 80, ContentAlignment.MiddleRight)); // 12
        dgv.Columns.Add(NewCol("매입낱개가", 90, ContentAlignment.MiddleRight)); // 13
        dgv.Columns.Add(NewCol("매출박스가", 80, ContentAlignment.MiddleRight)); // 14
        dgv.Columns.Add(NewCol("매출낱개가", 90, ContentAlignment.MiddleRight)); // 15
        dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight)); // 16
        dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight)); // 17
        dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight)); // 18
        dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter)); // 19
        dgv.Columns.Add(NewCol("총수량", 70, ContentAlignment.MiddleRight)); // 20
        dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight)); // 21
        // Moving the display index shifts the columns from the purchase box price onward one place
        // to the right. Adjacent relies on this layout.
        dgv.Columns[CTOT].DisplayIndex = CIBBOX; // 총수량을 매입박스가(CIBBOX) 자리로 이동
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Every column starts read-only and unsortable. The lines below open only the loose
        // quantity, loose prices, amount and VAT, and ApplyGridQtyRule opens the visible box
        // columns.
        foreach (DataGridViewColumn col in dgv.Columns) { col.SortMode = DataGridViewColumnSortMode.NotSortable; col.ReadOnly = true; }
        // The hidden date, sequence, tax-flag and cnt columns still hold values that ProSave and
        // the recalculation in dgv_CellEndEdit read.
        foreach (int i in new[] { CYMD, CSEQ, CVATGB, CCNT }) dgv.Columns[i].Visible = false;
        foreach (int i in new[] { CEA, CIBEA, CSLEA, CAMT, CVAT }) { dgv.Columns[i].ReadOnly = false; dgv.Columns[i].DefaultCellStyle.BackColor = Color.White; }
        WonInput.AttachGrid(dgv, new[] { CAMT, CVAT });   // 공급가/부가세: 원 단위 입력
        // First run of the rule, before the form is shown; Form_Shown runs it again.
        ApplyGridQtyRule();

        // ── 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The grid is added before the docked top and bottom bars, so its Fill dock takes only the
        // space they leave.
        Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

        // DateInputFormatter.Attach is given the three date boxes together.
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false); PerformLayout();
    }

    // ── UI 도우미 ──
    private void AddLbl(Control parent, string text, int x, int y)
    {
        // The label is as wide as the measured text plus 14 pixels and 20 pixels high.
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        l.SetBounds(x, y, global::System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // Unlike AddLbl, the width is fixed by the caller, and the label is 22 pixels high.
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }
    /// <summary>
    /// The parameter order is x, width, y. Height is fixed at 24.
    /// </summary>
    private static void StyleTb(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
    private static void StyleNum(TextBox tb, int x, int w, int y) { StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right; }
    /// <summary>
    /// DropDownList allows picking existing entries only, so the order-type filter is always blank
    /// or a loaded name.
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int w, int y) { cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList; }
    private static void StylePick(Button b, int x, int y) { b.SetBounds(x, y, 30, 24); b.Text = "…"; b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false; }

    /// <summary>
    /// Single-cell selection, with no user-added or user-deleted rows. The grid itself is writable,
    /// and per-column ReadOnly decides what can be edited.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.CellSelect; g.MultiSelect = false; g.ReadOnly = false;
        g.Font = new Font("굴림", 10f, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White; hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }
    /// <summary>
    /// The ContentAlignment is mapped to the grid's alignment, and anything other than center or
    /// right becomes left.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // 컬럼 정렬: 글자 왼쪽(Left) / 숫자 오른쪽(Right) / 코드 가운데(Center)
        DataGridViewContentAlignment al = align switch { ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter, ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight, _ => DataGridViewContentAlignment.MiddleLeft };
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = al, ForeColor = Color.Black } };
    }
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32); b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 6, 0);
    }
    /// <summary>
    /// Paints the toolbar background and border in one flat color instead of the default gradient.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
    /// <summary>
    /// Draws the letter centred in white on a new 20 x 20 bitmap. The bitmap is returned to the
    /// caller and is not disposed here.
    /// </summary>
    private static Image Ic(string letter)
    {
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
    /// Static fonts shared by the static style helpers and the label helpers. They are created once
    /// for the type, not per form.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
    #endregion
}
