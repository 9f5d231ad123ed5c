using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;

namespace SylaFen;

public class frmCARPRO003 : Form
{
    private const string PROG_ID = "frmCARPRO003";
    private const string TAG_ID  = "FRMCARPRO003";
    private const string MENU_NM = "일자별이익원장";
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARPRO003";
    private const string RPT_TITLE = "일자별이익원장";

    private bool _formShown = false;

    private ToolStrip tsMain;
    private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;

    private Panel pnlSearch;
    private TextBox txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd;

    private DataGridView dgv;      // 라인 (매출일·매출처 순서 정렬, 일자별 소계·총합계)
    private DataGridView dgvHap;   // 하단 합계
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    private bool _canSearch = true, _canPrint = true, _canExcel = true;
    private readonly CarYmdBox dtpSt = new("St"), dtpEd = new("Ed");

    /// <summary>조회 결과 행 — Dapper 가 SELECT 컬럼 별칭 이름으로 매핑한다.</summary>
    private class LineRow
    {
        public string? ymd { get; set; }
        public string? custcd_120 { get; set; }
        public string? sangho_030 { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? unit_020 { get; set; }
        public string? danwi_020 { get; set; }
        public decimal? boxqty_120 { get; set; }
        public decimal? eaqty_120 { get; set; }
        public decimal? totqty_120 { get; set; }
        public decimal? slboxga_120 { get; set; }
        public decimal? sleaga_120 { get; set; }
        public decimal? amt_120 { get; set; }
        public decimal? vat_120 { get; set; }
        public decimal? hap_120 { get; set; }
        public decimal? ibhap_120 { get; set; }
        public string? gubun_120 { get; set; }
        public string? vatgb_120 { get; set; }
        public string? memo_120 { get; set; }
    }

    public frmCARPRO003()
    {
        InitializeComponent_Impl();
        // Must run after InitializeComponent_Impl, because it finds the columns by header text.
        ApplyGridGroupHeader(dgv); // 수량·단가 상위 그룹 헤더
        this.Load   += Form_Load;
        this.Shown  += Form_Shown;
        this.FormClosed += Form_FormClosed;
        this.Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        ApplyPerm(); RestoreSettings(); InitDateInputs();
    }
    private void Form_Shown(object? sender, EventArgs e) { _formShown = true; txtStYY.Focus(); }
    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, because they are not the window's normal bounds.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab(TAG_ID);
    }
    private void Form_Resize(object? sender, EventArgs e)
    {
        // Resize events raised before the form is first shown, such as during construction or
        // RestoreSettings, must not overwrite the stored bounds.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            // Each key returns true even without the permission, so it is swallowed rather than
            // passed on.
            case Keys.F6:  if (_canSearch) ProSearch(); return true;
            case Keys.F9:  if (_canPrint) GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond()); return true;
            case Keys.F10: if (_canExcel) GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond()); return true;
            case Keys.F12: if (_canPrint) AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void ApplyPerm()
    {
        var key = CarFormHelper.GetUseKey(PROG_ID);
        // An empty use key leaves every permission at its default of true. Otherwise bits 1, 5 and
        // 6 control search, print and Excel.
        if (string.IsNullOrEmpty(key)) return;
        _canSearch = CarFormHelper.HasBit(key, 1);
        _canPrint = CarFormHelper.HasBit(key, 5);
        _canExcel = CarFormHelper.HasBit(key, 6);
        btnSearch.Visible = _canSearch; btnPrint.Visible = _canPrint; btnPrintSetup.Visible = _canPrint; btnExcel.Visible = _canExcel;
    }

    private void InitDateInputs()
    {
        dtpSt.Value = DateTime.Today; dtpEd.Value = DateTime.Today;
    }

    /// <summary>다른 폼(frmCAR3000)에서 호출 — 메뉴 폼을 열고, 열린 인스턴스에 기간·매출처를 넘겨 조회한다.</summary>
    internal static void OpenFrom(Form owner, string stY, string stM, string stD,
        string edY, string edM, string edD, string custCd, string custNm)
    {
        // Does nothing unless the owner is an MDI child of frmMain.
        if (owner?.MdiParent is not frmMain main) return;
        main.OpenMenuForm(TAG_ID, RPT_TITLE);
        // The instance is found by its Tag, which InitializeComponent_Impl sets to TAG_ID. If no
        // child matches, no query runs.
        foreach (Form f in main.MdiChildren)
            if (f is frmCARPRO003 f14
                && string.Equals((f.Tag ?? "").ToString()!.Trim(), TAG_ID, StringComparison.OrdinalIgnoreCase))
            {
                f14.OpenForCustomer(stY, stM, stD, edY, edM, edD, custCd, custNm);
                return;
            }
    }

    /// <summary>외부(frmCAR3000 등)에서 동일 폼을 재호출할 때 — 기간·매출처를 채우고 자동 조회.</summary>
    public void OpenForCustomer(string stY, string stM, string stD, string edY, string edM, string edD,
        string custCd, string custNm)
    {
        txtStYY.Text = stY; txtStMM.Text = stM; txtStDD.Text = stD;
        txtEdYY.Text = edY; txtEdMM.Text = edM; txtEdDD.Text = edD;
        // Setting txtCustNm.Text fires txtCustNm_TextChanged, which empties txtCustCd. The name
        // must therefore be set before the code, or the passed code is lost.
        txtCustNm.Text = custNm; txtCustCd.Text = custCd;
        // The product filter is cleared, so the automatic query covers all products for this
        // customer.
        txtJpNm.Text = ""; txtJpCd.Text = "";
        if (_canSearch) ProSearch();
    }

    // ───── 매출처 검색
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Return: e.SuppressKeyPress = true; DoCustSearch(); break;
            case Keys.F1:     e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
        }
    }
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Any edit to the name drops the chosen code, so a code is only ever the result of a
        // search.
        txtCustCd.Text = "";
    }
    private void DoCustSearch()
    {
        string kw = (txtCustNm.Text ?? "").Trim();
        // An empty customer name skips the search, clears the code and moves on to the product
        // box.
        if (kw.Length == 0) { txtCustCd.Text = ""; FocusNext(txtJpNm); return; }
        try {
            // 매출 거래처만 검색.
            var hit = CarCustSearchHelper.SearchSales(kw, true);
            if (hit == null) { StayHere(txtCustNm); return; }
            // Assigning the name raises TextChanged, which clears txtCustCd, so the code is
            // written only after the name.
            txtCustNm.Text = (hit.Name ?? "").Trim();
            txtCustCd.Text = (hit.Code ?? "").Trim();
            FocusNext(txtJpNm);
        } catch (Exception ex) { ErrorLogger.Log("frmCARPRO003.DoCustSearch", ex); }
    }

    // ───── 상품 검색
    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Return: e.SuppressKeyPress = true; DoJpSearch(); break;
            case Keys.F1:     e.SuppressKeyPress = true; e.Handled = true; DoJpSearch(); break;
        }
    }
    private void txtJpNm_TextChanged(object? sender, EventArgs e)
    {
        txtJpCd.Text = "";
    }
    private void DoJpSearch()
    {
        // 상품 미입력 시 Enter/F1은 조회 실행.
        string kw = (txtJpNm.Text ?? "").Trim();
        // With the product name empty, Enter or F1 runs the query instead of opening a search.
        if (kw.Length == 0) { txtJpCd.Text = ""; if (_canSearch) ProSearch(); return; }
        try {
            var hit = JepumSearchHelper.SearchAll(kw, this);
            if (hit == null) { StayHere(txtJpNm); return; }
            // Same rule as the customer search: the name goes in first, because its TextChanged
            // clears txtJpCd.
            txtJpNm.Text = (hit.JpNm ?? "").Trim();
            txtJpCd.Text = (hit.JpCd ?? "").Trim();
            if (_canSearch) ProSearch();   // 선택 후 자동 조회
        } catch (Exception ex) { ErrorLogger.Log("frmCARPRO003.DoJpSearch", ex); }
    }

    // 포커스 이동 헬퍼
    private static void FocusNext(TextBox tb) { tb.Focus(); tb.SelectAll(); }
    /// <summary>
    /// Focus is deferred until the current key event has finished, so the focus change is not
    /// overridden while that event completes.
    /// </summary>
    private void StayHere(TextBox tb)
        => BeginInvoke(new Action(() => { tb.Focus(); tb.SelectAll(); }));

    /// <summary>
    /// 매출기간 년/월/일 박스는 CarYmdBox 가 숫자만·자동이동·유효성 검증을 처리한다.
    /// Enter → 다음 박스가 포커스를 받도록만 유지.
    /// </summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        TextBox[] seq = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm };
        // txtCustNm is only a target: Enter in the last date box moves to the customer name.
        // Senders not in the list are ignored.
        for (int i = 0; i < seq.Length - 1; i++)
            if (sender == seq[i]) { seq[i + 1].Focus(); seq[i + 1].SelectAll(); break; }
    }

    /// <summary>입력 박스 포커스 시 전체 선택 (읽기전용 박스 제외).</summary>
    private void txt_Enter(object? sender, EventArgs e)
    {
        if (sender is TextBox tb && !tb.ReadOnly)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ───── 조회
    private void ProSearch()
    {
        // 빈 거래처/상품명은 코드도 비운다.
        if (txtCustNm.Text.Trim().Length == 0) txtCustCd.Text = "";
        if (txtJpNm.Text.Trim().Length == 0) txtJpCd.Text = "";

        // Month and day are padded to two digits, then the whole string is padded to eight. For
        // example, "24", "3", "5" gives "240305" and then "00240305". A two-digit year is not
        // expanded.
        string stDt = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string edDt = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string custCd = txtCustCd.Text.Trim();
        string jpCd = txtJpCd.Text.Trim();
        string saup = AppGlobals.CarSaupCD;

        try {
            Cursor = Cursors.WaitCursor;
            // Both grids are cleared before the query. On a query error they stay empty, and
            // finally resumes their layout.
            dgv.SuspendLayout(); dgv.Rows.Clear();
            dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

            // 총합계 누적 (전체 행 단위)
            decimal sumAmt = 0, sumVat = 0, sumHap = 0, sumWon = 0, sumPrf = 0;
            // 일자 소계 누적 (날짜 row)
            decimal dAmt = 0, dVat = 0, dHap = 0, dWon = 0, dPrf = 0;

            string? prevYmd = null;
            string? prevCust = null;
            int total = 0;

            // Dapper + named 파라미터 — 컬럼 별칭 이름으로 LineRow 에 매핑.
            StringBuilder _mSql = new();
            _mSql.Append("SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd_120, c.sangho_030 AS sangho_030, ");
            _mSql.Append("       t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, ");
            _mSql.Append("       t.boxqty_120 AS boxqty_120, t.eaqty_120 AS eaqty_120, t.totqty_120 AS totqty_120, ");
            _mSql.Append("       t.slboxga_120 AS slboxga_120, t.sleaga_120 AS sleaga_120, ");
            _mSql.Append("       t.amt_120 AS amt_120, t.vat_120 AS vat_120, t.hap_120 AS hap_120, t.ibhap_120 AS ibhap_120, ");
            _mSql.Append("       t.gubun_120 AS gubun_120, t.vatgb_120 AS vatgb_120, t.memo_120 AS memo_120 ");
            _mSql.Append("  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            // With inner joins, lines whose product is missing from WJ020, or whose customer is
            // missing from CAR030 for this saup, never appear in the results or the totals.
            _mSql.Append("  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
            // The bounds are compared as yyyyMMdd strings, and BETWEEN includes both ends.
            _mSql.Append(" WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ");
            // @C and @JP are always sent as parameters but are referenced only when these filters
            // are appended.
            if (custCd.Length > 0) _mSql.Append(" AND t.custcd_120 = @C ");
            if (jpCd.Length > 0) _mSql.Append(" AND t.jpcd_120 = @JP ");
            // The day subtotals and the blank date and customer cells depend on this sort. Rows
            // must arrive grouped by ymd_120, then custcd_120, because the loop only compares each
            // row with the one before it. Changing the order would split one day into several
            // subtotals.
            _mSql.Append(" ORDER BY t.ymd_120, t.custcd_120, t.jpcd_120, t.junno_120, t.seq_120");

            List<LineRow> rows;
            using (var conn = DbHelper.GetMainConnection())
            {
                // The timeout is 300 seconds. A long range with no customer or product filter can
                // return many lines.
                rows = conn.Query<LineRow>(_mSql.ToString(), new
                {
                    S = saup, ST = stDt, ED = edDt, C = custCd, JP = jpCd
                }, commandTimeout: 300).AsList();
            }

            foreach (var d in rows)
            {
                decimal amt = d.amt_120 ?? 0m;
                decimal vatAmt = d.vat_120 ?? 0m;
                decimal hap = d.hap_120 ?? 0m;
                decimal ibh = d.ibhap_120 ?? 0m;
                // Profit is 매출합계 minus 원가 for each line. It may be negative.
                decimal profit = hap - ibh;

                string gubun = (d.gubun_120 ?? "").Trim();
                string vat = (d.vatgb_120 ?? "").Trim();

                string ymd = (d.ymd ?? "").Trim();

                // 일자가 바뀌면 전일자 소계행 삽입
                if (prevYmd != null && prevYmd != ymd)
                {
                    AddDaySum(prevYmd, dAmt, dVat, dHap, dWon, dPrf);
                    dAmt = dVat = dHap = dWon = dPrf = 0;
                }

                string custK = (d.custcd_120 ?? "").Trim();
                // 일자는 날짜가 바뀌는 행에만, 코드/상호는 거래처가 바뀌는 행(첫 행 포함)에만 표시.
                bool newDay = prevYmd == null || !string.Equals(prevYmd, ymd, StringComparison.Ordinal);
                // A new day always shows the customer again, even when it matches the last
                // customer of the previous day.
                bool newCust = newDay || custK != prevCust;
                string ymdShow = newDay ? FormatYmdYY(ymd) : "";
                string custCdShow = newCust ? custK : "";
                string custNmShow = newCust ? (d.sangho_030 ?? "").Trim() : "";

                dgv.Rows.Add(new object[]
                {
                    ymdShow,
                    custCdShow,
                    custNmShow,
                    (d.jpcd_120 ?? "").Trim(),
                    (d.jpnm_020 ?? "").Trim(),
                    (d.unit_020 ?? "").Trim(),
                    (d.danwi_020 ?? "").Trim(),
                    FmtN(d.boxqty_120),
                    FmtN(d.eaqty_120),
                    FmtN(d.totqty_120),
                    FmtN(d.slboxga_120),
                    FmtN(d.sleaga_120),
                    FmtN(amt),
                    FmtN(vatAmt),
                    FmtN(hap),
                    FmtN(ibh),
                    FmtN(profit),
                    FmtRate(profit, hap),
                    gubun == "매출" ? "" : gubun,
                    vat == "과세" ? "" : vat,
                    (d.memo_120 ?? "").Trim()
                });
                total++;

                // 누적
                dAmt += amt; dVat += vatAmt; dHap += hap; dWon += ibh; dPrf += profit;
                sumAmt += amt; sumVat += vatAmt; sumHap += hap; sumWon += ibh; sumPrf += profit;
                prevYmd = ymd; prevCust = custK;
            }

            // 마지막 일자 소계
            if (prevYmd != null) AddDaySum(prevYmd, dAmt, dVat, dHap, dWon, dPrf);

            // 총합계 row
            if (total > 0)
            {
                int gi = dgv.Rows.Add(SumValues("[합계]", sumAmt, sumVat, sumHap, sumWon, sumPrf));
                var gs = dgv.Rows[gi].DefaultCellStyle;
                gs.BackColor = Color.FromArgb(255, 245, 220);
                gs.Font = AppFontManager.GridRowFont(FontStyle.Bold); gs.ForeColor = Color.Black;
            }

            // 하단 합계 — 총합계 행 1건
            // 6컬럼: 공급가/부가세/매출/원가/이익/이익율
            dgvHap.Rows.Add(new object[]
            {
                FmtN(sumAmt),
                FmtN(sumVat),
                FmtN(sumHap),
                FmtN(sumWon),
                FmtN(sumPrf),
                FmtRate(sumPrf, sumHap)
            });
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
            var hs = dgvHap.Rows[0].DefaultCellStyle;
            hs.BackColor = Color.FromArgb(255, 245, 220);
            hs.Font = new Font("굴림", 10f, FontStyle.Bold); hs.ForeColor = Color.Black;

            lblStatus.Text = $"  조회 완료 — 전체자료수:{total:#,##0}건   /   매출일 {stDt}~{edDt}";
            if (total == 0)
                MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARPRO003.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
        finally { dgv.ResumeLayout(); dgvHap.ResumeLayout(); Cursor = Cursors.Default; }
    }

    private object[] SumValues(string label, decimal amt, decimal vat, decimal hap, decimal won, decimal prf)
    {
        var vals = new object[dgv.Columns.Count];
        for (int i = 0; i < vals.Length; i++) vals[i] = "";
        // These indexes follow the column order built in InitializeComponent_Impl: 2 is 상호, and 12
        // to 17 are 공급가 to 이익율. Inserting a column before 이익율 shifts them, and the totals land in
        // the wrong cells.
        vals[2] = label;                          // 상호(index 2) 자리에 [합계]/소계 제목
        vals[12] = FmtN(amt);    // 공급가
        vals[13] = FmtN(vat);    // 부가세
        vals[14] = FmtN(hap);    // 매출합계
        vals[15] = FmtN(won);    // 원가
        vals[16] = FmtN(prf);    // 이익
        vals[17] = FmtRate(prf, hap); // 이익율
        return vals;
    }

    private void AddDaySum(string ymd, decimal amt, decimal vat, decimal hap, decimal won, decimal prf)
    {
        int i = dgv.Rows.Add(SumValues("▶ 소계 [" + FormatYmdYY(ymd) + "]", amt, vat, hap, won, prf));
        var cs = dgv.Rows[i].DefaultCellStyle;
        cs.BackColor = Color.FromArgb(226, 234, 248);
        cs.Font = AppFontManager.GridRowFont(FontStyle.Bold); cs.ForeColor = Color.Black;
    }

    private static string FormatYmdYY(string ymd)
    {
        // Keeps only the digits and drops the first two. "12345678" becomes "34-56-78". With fewer
        // than eight digits, the trimmed input is returned as is.
        string d = new string((ymd ?? "").Where(char.IsDigit).ToArray());
        if (d.Length < 8) return (ymd ?? "").Trim();
        // 앞 2자 ("20") 제외, YY-MM-DD
        return $"{d.Substring(2, 2)}-{d.Substring(4, 2)}-{d.Substring(6, 2)}";
    }
    /// <summary>
    /// Shows at most two decimals with no trailing zeros: 1234.5 → "1,234.5", 0 → "0". Null counts
    /// as zero.
    /// </summary>
    private static string FmtN(decimal? v) => (v ?? 0m).ToString("#,##0.##");
    private static string FmtN(decimal v) => v.ToString("#,##0.##");
    private static string FmtRate(decimal profit, decimal baseAmt)
    {
        // A zero base avoids division by zero. Note that this path returns "0.00", while a
        // computed zero formats as "0".
        if (baseAmt == 0) return "0.00";
        // 백분율을 소수 둘째 자리에서 절사
        return (Math.Truncate(profit / baseAmt * 100m * 100m) / 100m).ToString("0.##");
    }

    private string BuildCond()
    {
        string stY = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
        string edY = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        string s = "매출일 : " + stY + " ~ " + edY;
        string cn = (txtCustNm.Text ?? "").Trim();
        if (cn.Length > 0) s += "    매출처 : " + cn;
        string jp = (txtJpNm.Text ?? "").Trim();
        if (jp.Length > 0) s += "    상품 : " + jp;
        return s;
    }

    // ───── 버튼
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ───── 폼 위치·크기 저장 / 복원
    private void SaveSettings()
    {
        try
        {
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            // ToInteger accepts whatever type the stored value has. Any failure leaves the default
            // bounds in place.
            int left   = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_LEFT",   50));
            int top    = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_TOP",    50));
            // Width and height fall back to 1600x820 when no value is stored, and are never
            // allowed below MinimumSize.
            int width  = Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1600)), this.MinimumSize.Width);
            int height = Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 820)), this.MinimumSize.Height);
            SetBounds(left, top, width, height);
        }
        catch { }
    }

    private void InitializeComponent_Impl()
    {
        // 상단 툴바: 조회(F6) / 인쇄(F9) / 설정(F12) / 엑셀(F10) / 종료(ESC).
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        // These text boxes are the CarYmdBox parts themselves, so setting dtpSt.Value or
        // dtpEd.Value fills them.
        txtStYY = dtpSt.YY; txtStMM = dtpSt.MM; txtStDD = dtpSt.DD;
        txtEdYY = dtpEd.YY; txtEdMM = dtpEd.MM; txtEdDD = dtpEd.DD;
        txtCustNm = new TextBox { Name = "txtCustNm" };
        txtCustCd = new TextBox { Name = "txtCustCd" };
        txtJpNm = new TextBox { Name = "txtJpNm" };
        txtJpCd = new TextBox { Name = "txtJpCd" };
        dgv = new DataGridView { Name = "dgv" };
        dgvHap = new DataGridView { Name = "dgvHap" };
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ───── 폼 기본 속성 (Tag = 메뉴 키)
        Text = "일자별이익원장(차량)";
        Tag = TAG_ID;
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        ImeMode = ImeMode.Hangul;
        MinimumSize = new Size(1500, 720);              // 이익 컬럼 2개 추가 → 폭 확장
        KeyPreview = true;                              // 단축키는 ProcessCmdKey 에서 구현
        Size = new Size(1600, 820);

        // ───── 버튼 이벤트
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;

        // ───── 텍스트박스 이벤트
        foreach (TextBox _dt in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
        {
            _dt.KeyDown += ymd_KeyDown;
            _dt.Enter += txt_Enter;
        }
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter += txt_Enter;
        txtJpNm.KeyDown += txtJpNm_KeyDown;
        txtJpNm.TextChanged += txtJpNm_TextChanged;
        txtJpNm.Enter += txt_Enter;

        // ═══════════ 상단 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose
        });

        // ───── pnlSearch — 조회 조건 인라인 한 줄.
        //             매출기간 (년·월·일) ~ (년·월·일) | 매출처 (NM, CD) | 상품 (NM, CD)
        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, dtpSt.Pick, dtpEd.Pick);
        // 매출처 / 상품: 이름 입력 박스 + 읽기전용 코드 박스
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23, txtCustNm, txtCustCd, null, 200, 60, false);
        SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 588, 1, 23, txtJpNm, txtJpCd, null, 200, 60, false);
        // Code boxes are filled only by the searches, so the user cannot type a code directly.
        foreach (TextBox cd in new[] { txtCustCd, txtJpCd }) { cd.ReadOnly = true; cd.TabStop = false; cd.BackColor = Color.FromArgb(238, 240, 246); }

        CarYmdBox.KeepLook(this, pnlSearch);

        // dgvHap (하단 합계) — 6컬럼.
        //   공급가 / 부가세 / 매출합계 / 원가 / 이익 / 이익율.
        ConfigGrid(dgvHap, 30);
        dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
        dgvHap.Columns.Add(NewCol("공급가", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("부가세", 120, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("원가", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익율", 80, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn _c in dgvHap.Columns) _c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // dgv (라인)
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("일자", 85, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("코드", 55, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 150, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번", 55, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 75, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 40, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스수", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량", 55, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스가", 65, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개가", 65, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("원가", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항", 90, ContentAlignment.MiddleLeft));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn _c in dgv.Columns) _c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking
        Controls.Add(dgv);    // Fill 먼저 추가
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>수량(박스수|낱개수[|총수량])·단가(박스가|낱개가) 상위 그룹 헤더.
    ///  GridGroupHeader.Attach 래핑(실패해도 폼은 정상). 컬럼명으로 실측 인덱스를 잡으므로 앞 컬럼이 늘어도 안전.</summary>
    private static void ApplyGridGroupHeader(DataGridView g)
    {
        try
        {
            int iBox = -1, iEaF = -1, iTot = -1, iBoxGa = -1, iEaGa = -1;
            foreach (DataGridViewColumn c in g.Columns)
                switch ((c.HeaderText ?? "").Trim())
                {
                    case "박스수": iBox = c.Index; break;
                    case "낱개수": iEaF = c.Index; break;
                    case "총수량":
                    case "수량":   iTot = c.Index; break;
                    case "박스가": iBoxGa = c.Index; break;
                    case "낱개가": iEaGa = c.Index; break;
                }
            var groups = new List<(string Caption, int[] Idx)>();
            var sub = new Dictionary<int, string>();
            // Each group is built only when its columns are adjacent. Otherwise the header would
            // span unrelated columns.
            if (iBox >= 0 && iEaF == iBox + 1)
            {
                bool totalGrand = iTot == iEaF + 1;
                groups.Add(("수량", totalGrand ? new[] { iBox, iEaF, iTot } : new[] { iBox, iEaF }));
                sub[iBox] = "박스"; sub[iEaF] = "낱개"; if (totalGrand) sub[iTot] = "총수량";
            }
            if (iBoxGa >= 0 && iEaGa == iBoxGa + 1)
            {
                groups.Add(("단가", new[] { iBoxGa, iEaGa }));
                sub[iBoxGa] = "박스"; sub[iEaGa] = "낱개";
            }
            if (groups.Count > 0) GridGroupHeader.Attach(g, groups, sub);
            else GridGroupHeader.Detach(g);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARPRO003.ApplyGridGroupHeader", ex); }
    }

    // ───── 그리드 공통 설정
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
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
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
    {
        // ContentAlignment → DataGridViewContentAlignment 매핑 (기타는 MiddleLeft)
        DataGridViewContentAlignment dgvA = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: dgvA = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight:  dgvA = DataGridViewContentAlignment.MiddleRight; break;
            default:                             dgvA = DataGridViewContentAlignment.MiddleLeft; break;
        }
        var s = new DataGridViewCellStyle { Alignment = dgvA, ForeColor = Color.Black };
        if (isLabel)
        {
            s.BackColor = Color.FromArgb(230, 235, 248);
            s.Font = new Font("굴림", 10f, FontStyle.Bold);
        }
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = s };
    }

    // 툴바 버튼 / 아이콘 / 렌더러
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
