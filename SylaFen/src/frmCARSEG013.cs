/*
 * Builds a monthly report form that lists sales totals per customer for one business site and one
 * month, with a grand-total row. The year and month boxes, a customer name box with a read-only
 * code box, and an invoice-type dropdown supply the filters. A customer search fills the code and
 * then runs the query right away. ProSearch first runs a recovery procedure over the month's
 * CAR325 rows, then runs SQL_MONTH grouped by customer code and name, adds one grid row per
 * customer, and sums the columns into the last row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using Dapper;

namespace SylaFen;

/// <summary>frmCARSEG013 - 월과세면세매출현황 (차량MIS) — 월별 매출처별 과세/면세/합/은행/카드/현금영수증. 차트 없음.</summary>
public class frmCARSEG013 : CarReportBase
{
    /// <summary>
    /// txtCode holds the confirmed customer code from the search and is the only customer value the
    /// query uses; the name in txtCust is not sent to SQL.
    /// </summary>
    private TextBox txtYY, txtMM, txtCust, txtCode;
    private Button btnCal;
    /// <summary>
    /// Its blank first item is sent as an empty string, which the query reads as no invoice-type
    /// filter.
    /// </summary>
    private ComboBox cboGbvat;

    private const string SQL_MONTH =
        "SELECT t.custcd_325 AS custcd, RTRIM(c.sangho_030) AS sangho, " +
        "       SUM(t.slamt_325) AS gw, SUM(t.slvat_325) AS mn, " +
        "       SUM(t.bank_325) AS bk, SUM(t.card_325) AS cd, SUM(t.cashbill_325) AS cb " +
        "  FROM CAR325 t INNER JOIN CAR030 c ON c.saup_030=t.saup_325 AND c.custcd_030=t.custcd_325 " +
        " WHERE t.saup_325=@S AND SUBSTRING(t.ymd_325,1,6)=@YM AND c.custgb_030 IN ('매출처','매출입') " +
        "   AND (@C='' OR t.custcd_325=@C) AND (@G='' OR c.gbvat_030=@G) " +
        " GROUP BY t.custcd_325, c.sangho_030 ORDER BY c.sangho_030 ASC";

    public frmCARSEG013() : base("frmCARSEG013", "월과세면세매출현황(차량)")
    { MinimumSize = new Size(1020, 620); Size = new Size(1100, 760); }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        txtYY.Focus();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys k)
    {
        // F12 opens printer setup and is consumed, so the base class does not also handle it.
        if (k == Keys.F12) { AppGlobals.ShowPrinterSetupDialog(this); return true; }
        return base.ProcessCmdKey(ref msg, k);
    }

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48;
        p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        // 년월
        txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
        SaleReportHelper.PlaceMonthInline(p, "년월", 2, 1, 23, txtYY, txtMM, btnCal);
        var today = DateTime.Today;
        txtYY.Text = today.ToString("yyyy");
        txtMM.Text = today.ToString("MM");
        btnCal.Click += (s2, e2) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        DateInputFormatter.Attach(txtYY, txtMM);
        txtYY.KeyDown += txtYY_KeyDown; txtMM.KeyDown += txtMM_KeyDown;
        txtYY.Enter += txt_Enter; txtMM.Enter += txt_Enter;

        // 매출처 + 코드
        p.Controls.Add(SaleReportHelper.MakeHdr("매출처", 120, 1, 280));
        txtCust = new TextBox { Font = new Font("굴림", 10f, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White, ImeMode = ImeMode.Hangul };
        txtCust.SetBounds(120, 23, 220, 24);
        txtCode = new TextBox
        { Font = new Font("굴림", 10f, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle, BackColor = Color.FromArgb(245, 247, 252), ReadOnly = true, TabStop = false, TextAlign = HorizontalAlignment.Left };
        txtCode.SetBounds(340, 23, 60, 24);
        txtCust.KeyDown += txtCust_KeyDown;
        txtCust.Leave += txtCust_Leave;
        txtCust.Enter += txt_Enter;
        p.Controls.AddRange(new Control[] { txtCust, txtCode });

        // 계산서발행 드롭박스
        cboGbvat = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };
        // Index 0 is the empty entry, so the form opens with no invoice-type filter.
        cboGbvat.Items.AddRange(new object[] { "", "월발행", "일발행", "구간" });
        cboGbvat.SelectedIndex = 0;
        SaleReportHelper.PlaceComboInline(p, "계산서발행", 400, 1, 23, cboGbvat, 120);
    }

    // ---------- 조회조건 이벤트 ----------
    private void txtYY_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtMM.Focus();
            txtMM.SelectAll();
        }
    }

    /// <summary>
    /// Enter moves on to the customer box and F3 moves back to the year, which gives a simple
    /// keyboard path through the filters.
    /// </summary>
    private void txtMM_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtCust.Focus();
            txtCust.SelectAll();
            return;
        }
        if (e.KeyCode == Keys.F3)
        {
            txtYY.Focus();
            txtYY.SelectAll();
        }
    }

    /// <summary>매출처 텍스트박스 키입력 — Enter 검색, F3 월로 이동.</summary>
    private void txtCust_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
            return;
        }
        if (e.KeyCode == Keys.F3)
        {
            txtMM.Focus();
            txtMM.SelectAll();
        }
    }

    // 매출처명 삭제 시 코드도 비우기.
    private void txtCust_Leave(object sender, EventArgs e)
    {
        // The code is cleared only when the name is blank; a changed but non-empty name keeps the
        // old code until a new search succeeds.
        if (txtCust.Text.Trim().Length == 0) txtCode.Text = "";
    }

    // 입력 칸 진입(탭/클릭) 시 내용 전체 선택.
    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so it runs after the current focus event finishes.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>매출처명으로 검색 — 찾으면 코드/상호를 채우고 바로 조회.</summary>
    private void DoCustSearch()
    {
        string key = txtCust.Text.Trim();
        // An empty name clears the code, so the next query covers all customers.
        if (key.Length == 0) { txtCode.Text = ""; txtCust.Focus(); return; }
        try
        {
            var r = CarCustSearchHelper.SearchSales(key, true);
            if (r == null)
            {
                txtCode.Text = "";
                MessageBox.Show("매출처가 조회 되지 않았습니다.", Text);
                txtCust.Focus();
                txtCust.SelectAll();
                return;
            }
            txtCode.Text = (r.Code ?? "").Trim();
            txtCust.Text = (r.Name ?? "").Trim();
            // The query runs only after a match sets the code. A failed search clears the code and
            // stops, and an exception is only logged.
            ProSearch();                      // 매출처 확정 시 자동 검색
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSEG013.DoCustSearch", ex); }
    }

    protected override void BuildColumns(DataGridView g)
    {
        const DataGridViewContentAlignment C = DataGridViewContentAlignment.MiddleCenter, L = DataGridViewContentAlignment.MiddleLeft, R = DataGridViewContentAlignment.MiddleRight;
        g.ReadOnly = true;
        g.RowTemplate.Height = 26;
        g.DefaultCellStyle.ForeColor = Color.Black;     // 데이터 문자색 검정
        g.Columns.AddRange(
            CarFormHelper.ColTxt("코드", 80, true, C), CarFormHelper.ColTxt("상호", 200, true, L),
            CarFormHelper.ColTxt("과세", 140, true, R), CarFormHelper.ColTxt("면세", 140, true, R),
            CarFormHelper.ColTxt("매출합", 140, true, R), CarFormHelper.ColTxt("은행", 140, true, R),
            CarFormHelper.ColTxt("카드", 140, true, R), CarFormHelper.ColTxt("현금영수증", 130, true, R));
    }

    /// <summary>조건 문구.</summary>
    protected override string BuildCondition()
    {
        string msg = "조회월 : " + txtYY.Text + "-" + txtMM.Text;
        if (cboGbvat.Text.Trim().Length > 0) msg += "   계산서발행 : " + cboGbvat.Text.Trim();
        // The customer is named only when a code was found by search, matching the filter the
        // query actually applied.
        if (txtCode.Text.Trim().Length > 0) msg += "   매출처 : " + txtCust.Text.Trim();
        return msg;
    }

    // ---------- 조회 ----------
    private class CustRow
    {
        /// <summary>
        /// Property names match the column aliases in SQL_MONTH, so Dapper maps each result column
        /// by name; a renamed alias would leave its property null.
        /// </summary>
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public decimal? gw { get; set; }
        public decimal? mn { get; set; }
        public decimal? bk { get; set; }
        public decimal? cd { get; set; }
        public decimal? cb { get; set; }
    }

    /// <summary>월별 매출처별 과세/면세/합/은행/카드/현금영수증.</summary>
    protected override void ProSearch()
    {
        if (!CarFormHelper.CheckCarSaup(Text)) return;   // 차량MIS 사업장코드 선택 가드
        // Conversion.Val reads the leading number and gives 0 for text that is not numeric, which
        // then fails the range check below.
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || mm < 1 || mm > 12)
        { MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return; }
        // For example, year "2024" and month "3" give "202403".
        string ym = $"{yy:0000}{mm:00}";
        string custCd = txtCode.Text.Trim();
        string sGbVat = cboGbvat.Text.Trim();

        try
        {
            Cursor = Cursors.WaitCursor;
            // 월 전체 CAR325 복구.
            try
            {
                using var conn0 = DbHelper.GetMainConnection();
                // The range passed is day 01 to day 31 of the month as strings, for every month. A
                // failure here is only logged, and the query still runs.
                conn0.Execute("EXEC pg_CAR325_recovery @S,@ST,@ED,@U",
                    new { S = AppGlobals.CarSaupCD, ST = ym + "01", ED = ym + "31", U = AppGlobals.EmpCd }, commandTimeout: 300);
            }
            catch (Exception exRec) { ErrorLogger.Log("frmCARSEG013.pg_CAR325_recovery", exRec); }
            // Layout stays suspended while the rows are rebuilt; the finally block resumes it and
            // restores the cursor on both success and error.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            decimal sGw = 0, sMn = 0, sMe = 0, sBk = 0, sCd = 0, sCb = 0;
            int cnt = 0;
            List<CustRow> rows;
            using (var conn = DbHelper.GetMainConnection())
                rows = conn.Query<CustRow>(SQL_MONTH,
                    new { S = AppGlobals.CarSaupCD, YM = ym, C = custCd, G = sGbVat }).AsList();
            foreach (var r in rows)
            {
                // Null sums, as from SUM over all-null values, count as 0, so the row and the
                // totals never hold nulls.
                decimal gw = r.gw ?? 0, mn = r.mn ?? 0, bk = r.bk ?? 0, cd = r.cd ?? 0, cb = r.cb ?? 0;
                // The sales total is gw plus mn, for example 1,000,000 and 50,000 give 1,050,000.
                // The other columns are shown but not added into it.
                decimal me = gw + mn;
                // "#,##0.##" adds thousands separators and up to two decimals, so 1234.5 is shown
                // as "1,234.5".
                dgv.Rows.Add(
                    (r.custcd ?? "").Trim(), r.sangho ?? "",
                    gw.ToString("#,##0.##"), mn.ToString("#,##0.##"), me.ToString("#,##0.##"),
                    bk.ToString("#,##0.##"), cd.ToString("#,##0.##"), cb.ToString("#,##0.##"));
                sGw += gw; sMn += mn; sMe += me; sBk += bk; sCd += cd; sCb += cb;
                cnt++;
            }
            // The total row is added even when no customer matched, and then it shows zeros.
            var tr = dgv.Rows[dgv.Rows.Add("", "합계",
                sGw.ToString("#,##0.##"), sMn.ToString("#,##0.##"), sMe.ToString("#,##0.##"),
                sBk.ToString("#,##0.##"), sCd.ToString("#,##0.##"), sCb.ToString("#,##0.##"))];
            tr.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);   // 합계행 전용
            tr.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            // The status line counts customer rows only, not the total row, and rounds the sums to
            // whole numbers.
            lblStatus.Text = $"  조회 완료 — {ym}   매출처 {cnt:#,##0}건   과세합 {sGw:#,##0}   면세합 {sMn:#,##0}   매출합 {sMe:#,##0}";
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSEG013.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }
}
