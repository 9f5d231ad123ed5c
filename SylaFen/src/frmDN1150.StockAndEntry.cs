/*
 * Builds a purchase-order entry grid for one customer's products. For each product it works out an
 * estimated current stock (Hun), sales for the selected month and the four months before it, an
 * average, and a suggested order quantity. ProSearchStock does this in bulk, summing over every
 * WJ010 code with gubun_010 'M', using a few grouped queries that are joined in memory.
 * DoJepumSearch instead fills the single-product entry panel for one center through ProCurJaego
 * and AccumStock. That result is kept in _lastStock; AddRow copies it into a new grid row, and
 * ClearEntry then resets the panel. Key handlers move focus from product search to order quantity,
 * then to memo, then to row adding, and any row with an out or in date blocks further adding.
 */
#pragma warning disable IDE0006
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

// 입고의뢰서(발주서). Port of VB6 frmDN1150.
namespace SylaFen
{
    public partial class frmDN1150 : Form
    {
        // 기간 자료 + 재고공식 계산. scope=센터(거래처 전체 센터분), 거래처 전 품목.
        private void ProSearchStock(SqlConnection cn, string acYmd, string custCd)
        {
            // Loads the customer's products, skipping those whose stop_020 is '중단', ordered by
            // name. Each product becomes one grid row. An empty list ends the method before any
            // other query runs.
            List<(string jp_020, string eb, string nm, string un, string dw, string vat, decimal? cnt)> prods =
                cn.Query<(string, string, string, string, string, string, decimal?)>(
                    "SELECT jpcd_020, eabarcode_020, jpnm_020, unit_020, danwi_020, vat_020, cnt_020 " +
                    "FROM WJ020 WHERE custcd_020=@C AND stop_020<>'중단' ORDER BY jpnm_020 ASC", new { C = custCd }).AsList();
            if (prods.Count == 0)
                return;

            // The center list scopes every later query through IN @Ce, so stock and sales for each
            // product are summed over all of these centers.
            List<string> centers = cn.Query<string>(
                "SELECT code_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010 ASC", new { S = AppGlobals.SaupCd }).AsList();
            // When no center codes are found, center "00" alone is used, so the queries still have
            // a value to match.
            if (centers.Count == 0)
                centers.Add("00");

            // dt0(선택일) 월 산출 (VB6 ACYMD)
            DateTime dt0 = DateTime.ParseExact(acYmd, "yyyyMMdd", CultureInfo.InvariantCulture);
            string prevMonth = acYmd.Substring(0, 6);       // 당월 (선택일 년월)
            // Day "00" sorts below every real day. That lets ymd >= dayGe cover the whole selected
            // month as a plain string range over yyyyMMdd values.
            string dayGe = prevMonth + "00";                // 당월 시작
            // 전월(1달전)/2달전/3달전/4달전 년월 — 선택일 기준
            string m1 = dt0.AddMonths(-1).ToString("yyyyMM"); // 전월
            // AddMonths rolls the year back when needed, so a January selection still gives valid
            // yyyyMM values for the previous year's months.
            string m2 = dt0.AddMonths(-2).ToString("yyyyMM"); // 2달전
            string m3 = dt0.AddMonths(-3).ToString("yyyyMM"); // 3달전
            string m4 = dt0.AddMonths(-4).ToString("yyyyMM"); // 4달전

            // Count totals (silsaea_190) per product, center and day, from the month start up to
            // but not including the selected day.
            List<(string? jpcd, string? center, string? ymd, decimal? amt)> wj190 =
                cn.Query<(string, string, string, decimal?)>(
                    "SELECT s.jpcd_190 AS jp, s.center_190 AS ce, s.ymd_190 AS ymd, SUM(s.silsaea_190) AS amt " +
                    "FROM WJ190 s INNER JOIN WJ020 m ON m.jpcd_020=s.jpcd_190 AND m.custcd_020=@C AND m.stop_020<>'중단' " +
                    "WHERE s.saup_190=@SAUP AND s.ymd_190>=@G AND s.ymd_190<@A AND s.center_190 IN @Ce " +
                    "GROUP BY s.jpcd_190, s.center_190, s.ymd_190",
                    new { SAUP = AppGlobals.SaupCd, C = custCd, G = dayGe, A = acYmd, Ce = centers }).AsList();
            Dictionary<(string, string), string> baseMax = new();
            Dictionary<(string, string), decimal> baseAmt = new();
            foreach (var r in wj190)
            {
                var key = (SS(r.jpcd), SS(r.center));
                string ymd = SS(r.ymd);
                // Keeps only the latest count day and its total for each product and center.
                // Ordinal comparison is chronological because every ymd is a fixed-width yyyyMMdd
                // string. Example: rows on day 05 with 10 and day 12 with 7 leave day 12 and 7.
                if (baseMax.TryGetValue(key, out var cur) == false ||
                    string.Compare(ymd, cur, StringComparison.Ordinal) > 0)
                {
                    baseMax[key] = ymd;
                    baseAmt[key] = r.amt ?? 0m;
                }
            }

            // Net daily movement per product, center and day: the first two WJ310 columns, minus
            // the next two, plus the fifth, minus the sixth. It runs from the month start through
            // the selected day inclusive, unlike the count query, which stops before that day.
            List<(string? jp, string? center, string? ymd, decimal? q)> epgo =
                cn.Query<(string, string, string, decimal?)>(
                    "SELECT x.jpcd_310 AS jp, x.center_310 AS ce, x.ymd_310 AS ymd, " +
                    "SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) AS amt " +
                    "FROM WJ310 x INNER JOIN WJ020 m ON m.jpcd_020=x.jpcd_310 AND m.custcd_020=@C AND m.stop_020<>'중단' " +
                    "WHERE x.saup_310=@SAUP AND x.ymd_310>=@G AND x.ymd_310<=@A AND x.center_310 IN @Ce " +
                    "GROUP BY x.jpcd_310, x.center_310, x.ymd_310",
                    new { SAUP = AppGlobals.SaupCd, C = custCd, G = dayGe, A = acYmd, Ce = centers }).AsList();
            // Groups the movement rows into one list of (day, amount) per product and center, so
            // the product loop can filter them against that pair's count day.
            Dictionary<(string, string), List<(string ymd, decimal amt)>> deltaMap = new();
            foreach (var q in epgo)
            {
                var key = (SS(q.jp), SS(q.center));
                if (deltaMap.TryGetValue(key, out List<(string ymd, decimal amt)>? list) == false)
                {
                    list = new List<(string, decimal)>();
                    deltaMap[key] = list;
                }
                list.Add((SS(q.ymd), q.q ?? 0m));
            }

            // 4개월 전체센터 출고월합 (공식 B 용) — 선택일 기준 dt0.AddMonths(-4).
            string startYm = dt0.AddMonths(-4).ToString("yyyyMM");
            // Monthly easale_310 per product over all centers, from the fourth month back onward.
            // T with day "99" closes the current month, and A cuts it again at acYmd, so the
            // current month counts only up to the selected day.
            List<(string? jp, string? ym, decimal? sale)> sales =
                cn.Query<(string, string, decimal?)>(
                    "SELECT x.jpcd_310 AS jp, SUBSTRING(x.ymd_310,1,6) AS ym, SUM(x.easale_310) AS sale " +
                    "FROM WJ310 x INNER JOIN WJ020 m ON m.jpcd_020=x.jpcd_310 AND m.custcd_020=@C AND m.stop_020<>'중단' " +
                    "WHERE x.saup_310=@SAUP AND x.ymd_310>=@F AND x.ymd_310<=@T AND x.ymd_310<=@A AND x.center_310 IN @Ce " +
                    "GROUP BY x.jpcd_310, SUBSTRING(x.ymd_310,1,6)",
                    new { SAUP = AppGlobals.SaupCd, C = custCd, F = startYm + "00", T = prevMonth + "99", A = acYmd, Ce = centers }).AsList();
            Dictionary<string, Dictionary<string, decimal>> salesMonth = new();
            foreach (var s in sales)
            {
                string jp = SS(s.jp);
                string ym = SS(s.ym);
                if (salesMonth.TryGetValue(jp, out Dictionary<string, decimal>? dict) == false)
                {
                    dict = new Dictionary<string, decimal>();
                    salesMonth[jp] = dict;
                }
                // Adds into per-product month totals. A month with no rows is simply absent and
                // later reads as 0 through GetValueOrDefault.
                dict[ym] = dict.GetValueOrDefault(ym) + (s.sale ?? 0m);
            }

            // Each product gets a fresh StockCalc, so no figures carry over between grid rows.
            foreach (var pdr in prods)
            {
                string jp = SS(pdr.jp_020);
                var sc = new StockCalc();
                foreach (string ce in centers)
                {
                    var k = (jp, SS(ce));
                    // Example for one center: a count of 10 on day 12, with movements of 3 on day
                    // 08 and 5 on day 14, adds 15. The day-08 movement falls before the count and
                    // is skipped.
                    if (baseMax.TryGetValue(k, out string? bmax))
                    {
                        // 일획 = 최근 실사일 WJ190 합 + 실사일 이후 일자 EPGO 합
                        sc.Hun += baseAmt.GetValueOrDefault(k);
                        if (deltaMap.TryGetValue(k, out var dl))
                        {
                            foreach (var d in dl)
                                if (string.Compare(d.ymd, bmax, StringComparison.Ordinal) > 0)
                                    sc.Hun += d.amt;
                        }
                    }
                    else
                    {
                        // 이력 없음: 일획 = 전체 일자 EPGO 합
                        if (deltaMap.TryGetValue(k, out var dl))
                        {
                            foreach (var d in dl)
                                sc.Hun += d.amt;
                        }
                    }
                }
                // Products with no sales rows keep every sales field at 0. The fields are shifted
                // against their names: M1 holds two months back, M2 three and M3 four.
                if (salesMonth.TryGetValue(jp, out Dictionary<string, decimal>? sm))
                {
                    sc.DangSale += sm.GetValueOrDefault(prevMonth);    // 당월(선택일 년월)
                    sc.PrevSale += sm.GetValueOrDefault(m1);           // 전월
                    sc.M1 += sm.GetValueOrDefault(m2);                 // 2달전
                    sc.M2 += sm.GetValueOrDefault(m3);                 // 3달전
                    sc.M3 += sm.GetValueOrDefault(m4);                 // 4달전
                }

                // The average covers months two to four back and leaves out the previous month.
                // Math.Round uses its default to-even rule: 30+20+25 gives 25, while a sum of 7.5
                // gives 2.5, which rounds to 2.
                sc.Avg = Math.Round((sc.M3 + sc.M2 + sc.M1) / 3m, 0);
                // Example: PrevSale 40, Hun 15 and DangSale 10 give 15. A result of zero or less
                // leaves both order cells blank below.
                sc.So = sc.PrevSale - sc.Hun - sc.DangSale;
                sc.Ord = sc.PrevSale - sc.Hun - sc.DangSale; // Ordeq/Jvdaesu=0

                decimal cnt = pdr.cnt ?? 0m;
                string boxFmt = "";
                string Qtyfmt = "";
                if (sc.Ord > 0m)
                {
                    // With box quantities in use, SplitQty takes the order and the box count cnt
                    // and returns a box part and a unit part, which are shown in separate columns.
                    // Otherwise the whole order goes into the unit column.
                    if (QtyRule.UseBoxQty(_qtyRule))
                    {
                        SplitQty(sc.Ord, cnt, out decimal Boxfmt2, out decimal Qtyfmt2);
                        Qtyfmt = FmtN(Qtyfmt2);
                        boxFmt = FmtN(Boxfmt2);
                    }
                    else
                    {
                        Qtyfmt = FmtN(sc.Ord);
                    }
                }
                // Cell order must match the grid columns. The unit order sits at index 15, VAT at
                // 20 and the box order at 22; AddRow builds its rows in the same layout.
                int gr = dgv.Rows.Add(new object?[] { jp, SS(pdr.eb), SS(pdr.nm), SS(pdr.un), SS(pdr.dw),
                    "매입", "EA", FmtN(sc.M3), FmtN(sc.M2), FmtN(sc.M1), FmtN(sc.Avg), FmtN(sc.PrevSale),
                    FmtN(sc.Hun), FmtN(sc.DangSale), FmtN(sc.So), Qtyfmt, "", "", "", "", SS(pdr.vat), "", boxFmt });
                FillSplitCells(dgv.Rows[gr], cnt);
            }
        }

        // 공식.txt §1-2 일획 추산 (품목별/센터별, 단계:포커스아웃). scope: S_CENTER.
        // 일자별 sumYmd WJ190.silsaea_190 + EPGO.sumEptr 가산.
        private void AccumStock(SqlConnection cn, string acYmd, string jpcd, string center, ref StockCalc sc)
        {
            try
            {
                // acYmd must be a yyyyMMdd string. ParseExact throws otherwise, and the catch
                // below logs the error and leaves sc unchanged.
                DateTime dt = DateTime.ParseExact(acYmd, "yyyyMMdd", CultureInfo.InvariantCulture);
                string curYm = acYmd.Substring(0, 6);
                string monStart = curYm + "00";
                string bm = dt.AddMonths(-1).ToString("yyyyMM") + "00";
                string ge = dt.AddMonths(-4).ToString("yyyyMM") + "00";

                // Latest count day for this product and center in the month, before the selected
                // day. An empty result falls back to the month's day "00".
                string cur = SS(cn.ExecuteScalar<string>(
                    "SELECT MAX(ymd_190) FROM WJ190 WHERE saup_190=@SAUP AND ymd_190>=@G AND ymd_190<@A AND jpcd_190=@J AND center_190=@Ce",
                    new { SAUP = AppGlobals.SaupCd, G = monStart, A = acYmd, J = jpcd, Ce = center }));
                if (cur.Length == 0)
                    cur = monStart;

                // 일획 = sumYmd(WJ190.silsaea_190) + EPGO.sumEptr   (공식.txt §1-2)
                // 당월일 때는 EPGO 가 SUM(eaibgo_310 + eaibbp_310 + eamvibgo_310)(거래처 DN0130 의 h) 이라 어긋남(DEVIATIONS §12 참조)
                if (cur.EndsWith("00") == false)
                    sc.Hun += cn.ExecuteScalar<decimal?>(
                        "SELECT SUM(silsaea_190) FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@S AND jpcd_190=@J AND center_190=@Ce",
                        new { SAUP = AppGlobals.SaupCd, S = cur, J = jpcd, Ce = center }) ?? 0m;
                else
                    sc.Hun += cn.ExecuteScalar<decimal?>(
                        "SELECT SUM(eaibgo_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@S AND jpcd_310=@J AND center_310=@Ce",
                        new { SAUP = AppGlobals.SaupCd, S = cur, J = jpcd, Ce = center }) ?? 0m;
                // Adds net movement strictly after cur through the selected day, so the count day
                // itself is not counted twice. Example: a count of 10 on day 12, with nets of 5 on
                // day 14 and 2 on day 15, gives 17.
                sc.Hun += cn.ExecuteScalar<decimal?>(
                    "SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310>@S AND ymd_310<=@A AND jpcd_310=@J AND center_310=@Ce",
                    new { SAUP = AppGlobals.SaupCd, S = cur, A = acYmd, J = jpcd, Ce = center }) ?? 0m;

                // Monthly sales for this single product and center, from the fourth month back up
                // to the selected day. Each month is added into its matching field below.
                List<(string? ym, decimal? sale)> m = cn.Query<(string, decimal?)>(
                    "SELECT SUBSTRING(ymd_310,1,6) AS ym, SUM(easale_310) AS sale FROM WJ310 " +
                    "WHERE saup_310=@SAUP AND ymd_310>=@F AND ymd_310<=@T AND ymd_310<=@A AND jpcd_310=@J AND center_310=@Ce GROUP BY SUBSTRING(ymd_310,1,6)",
                    new { SAUP = AppGlobals.SaupCd, F = ge.Substring(0, 6) + "00", T = curYm + "99", A = acYmd, J = jpcd, Ce = center }).AsList();
                foreach (var r in m)
                {
                    string mm = SS(r.ym);
                    decimal s = r.sale ?? 0m;
                    // A month matches at most one field because the five yyyyMM values all differ.
                    // Months outside them are ignored.
                    if (string.Equals(mm, curYm)) sc.DangSale += s;
                    if (string.Equals(mm, bm.Substring(0, 6))) sc.PrevSale += s;
                    if (string.Equals(mm, dt.AddMonths(-2).ToString("yyyyMM"))) sc.M1 += s;
                    if (string.Equals(mm, dt.AddMonths(-3).ToString("yyyyMM"))) sc.M2 += s;
                    if (string.Equals(mm, dt.AddMonths(-4).ToString("yyyyMM"))) sc.M3 += s;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown, so sc keeps whatever was added before
                // the failing query. Because sc is passed by ref, the caller sees those partial
                // sums.
                ErrorLogger.Log("frmDN1150.AccumStock", ex);
            }
        }

        // VB6 txtJEPUM_KeyDown(KeyCode 40 = 내림) - 타이핑 중 내림누르면 바로 검색창 연다.
        private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Down only suppress the keystroke, while F1 and F5 also mark it handled. F5
            // searches with an empty string in place of lblCustMg's text.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                case Keys.Down:  // 내림(40)
                    e.SuppressKeyPress = true;
                    DoJepumSearch();
                    break;
                case Keys.F1:       // 사전검색 (품목명/코드 단일 입력)
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJepumSearch();
                    break;
                case Keys.F5:       // 전상품 목록
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJepumSearch(allMaster: true);
                    break;
            }
        }

        private void btnPickJp_Click(object? sender, EventArgs e) => DoJepumSearch();

        // txtBar 키(KeyDown 40=Down) — VB6 txtBar_KeyDown(KeyCode=40 → 상품코드 필드+상품검색).
        private void txtBar_KeyDown(object? sender, KeyEventArgs e)
        {
            // Down in the barcode box searches using the barcode text instead of the product name
            // box.
            if (e.KeyCode == Keys.Down)
            {
                e.SuppressKeyPress = true;
                DoJepumSearch(fromBar: true);
            }
        }

        // VB6 상품검색(사전검색). F1/내림=검색창, F5=전체.  DEVIATIONS §10-8~§10-11 참조
        // fromBar=true 이면 txtBar(바코드) 텍스트로 검색+채움(VB6 txtBar_KeyDown 의 상품검색).
        private void DoJepumSearch(bool allMaster = false, bool fromBar = false)
        {
            // A customer code is required because the search is scoped to it. Without one, focus
            // moves to the customer name.
            string custcd = txtCustCd.Text.Trim();
            if (custcd.Length == 0)
            {
                txtCustNm.Focus();   // 거래처코드 부분 빈 칸 → 거래처입력으로
                return;
            }
            TextBox src = fromBar ? txtBar : txtJEPUM;
            string key = (src.Text ?? "").Trim();
            if (key.Length == 0)
            {
                src.Focus();
                return;
            }
            try
            {
                // A null result means nothing was picked, so the source text is reselected for
                // retyping and no field changes.
                JepumSearchResult? r = JepumSearchHelper.Search(key, custcd, "매입처", allMaster ? "" : (lblCustMg.Text ?? "").Trim(), "전체", (cboDanGb.Text ?? "").Trim(), this, false);
                if (r == null)
                {
                    src.Focus();
                    src.SelectAll();
                    return;
                }

                txtJpCd.Text = r.JpCd;
                txtJEPUM.Text = r.JpNm;
                txtBar.Text = r.EaBarcode;
                txtUNIT.Text = r.Unit;
                txtJpDanwi.Text = r.Danwi;
                // The barcode is also kept in Tag. AddRow reads it from there into the grid's
                // second column.
                txtJpDanwi.Tag = r.EaBarcode ?? "";   // VB6 txtJpDanwi.Tag = ctrl(2)
                // An empty VAT value defaults to "과세".
                _jpVatGb = string.IsNullOrEmpty(r.VatGb) ? "과세" : r.VatGb.Trim();
                txtVatGb.Text = _jpVatGb;
                cboGUBUN.Text = "매입";
                cboDANWI.Text = "EA";

                SetPeriodHeaders(Combine());

                // Stock figures come from the single-center path for the center chosen in
                // cboCENTER, unlike the bulk search, which sums all centers.
                StockCalc sc = ProCurJaego(txtJpCd.Text.Trim(), CodeOf(cboCENTER));
                txtM3.Text = FmtN(sc.M3);
                txtM2.Text = FmtN(sc.M2);
                txtM1.Text = FmtN(sc.M1);
                // _jpCnt must be set before the split below, which uses it as the box count.
                // ClearEntry resets it to 0.
                _jpCnt = r.BoxCnt;
                ShowStat(txtAvgB, txtAvg, sc.Avg);
                ShowStat(txtPrevB, txtPrev, sc.PrevSale);
                ShowStat(txtHunB, txtHun, sc.Hun);
                ShowStat(txtDangB, txtDang, sc.DangSale);
                ShowStat(txtSoB, txtSoQty, sc.So);

                txtOrBox.Text = "";
                txtOrQty.Text = "";
                if (sc.Ord > 0m)
                {
                    // Here, whether the box field is visible (not QtyRule) decides if the
                    // suggested order is split into boxes and units.
                    if (txtOrBox.Visible)
                    {
                        SplitQty(sc.Ord, _jpCnt, out decimal bx, out decimal qt);
                        txtOrBox.Text = FmtN(bx);
                        txtOrQty.Text = FmtN(qt);
                    }
                    else
                    {
                        txtOrQty.Text = FmtN(sc.Ord);
                    }
                }
                // AddRow takes its statistics from _lastStock rather than from the displayed text
                // boxes.
                _lastStock = sc;

                TextBox focusTarget = txtOrBox.Visible ? txtOrBox : txtOrQty;
                focusTarget.Focus();
                focusTarget.SelectAll();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1150.DoJepumSearch", ex);
            }
        }

        // 거래처 재고공식 계산 — scope=CENTER(센터별), 단계=포커스아웃.  VB6 ProCurJaego
        // (AccumStock: 일획/월별, 공식.txt §1-2, 공식A)
        private StockCalc ProCurJaego(string jpcd, string center)
        {
            // An empty product code returns an all-zero calculation without touching the database.
            var sc = new StockCalc();
            if (jpcd.Length == 0)
                return sc;
            if (center.Length == 0)
                center = "00";
            try
            {
                using SqlConnection cn = DbHelper.GetMainConnection();
                // pg_WJ310_sum 집계 호출 (실패는 무시) 후 로컬 누적
                try
                {
                    // The stored procedure runs first with a 300-second timeout. Any failure is
                    // swallowed, and AccumStock still reads WJ190 and WJ310 directly.
                    cn.Execute("EXEC pg_WJ310_sum @SAUP,@A,@Ce,@J,@U", new { SAUP = AppGlobals.SaupCd, A = Combine(), Ce = center, J = jpcd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                }
                catch
                {
                }
                // Combine() supplies the selected day, which AccumStock parses as yyyyMMdd.
                AccumStock(cn, Combine(), jpcd, center, ref sc);
                sc.Avg = Math.Round((sc.M3 + sc.M2 + sc.M1) / 3m, 0);
                sc.So = sc.PrevSale - sc.Hun - sc.DangSale;
                sc.Ord = sc.PrevSale - sc.Hun - sc.DangSale;
            }
            catch (Exception ex)
            {
                // On a connection or other failure the error is logged, and sc is still returned
                // with whatever was filled, possibly all zeros.
                ErrorLogger.Log("frmDN1150.ProCurJaego", ex);
            }
            return sc;
        }

        // VB6 tbData_key press 40 → txtOrQty 포커스
        private void txtSoQty_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                e.SuppressKeyPress = true;
                txtOrQty.Focus();      // VB6: txtOrQty.SetFocus
                txtOrQty.SelectAll();
            }
        }

        // VB6 txtOrQty.KeyDown(KeyCode=40) → txtMEMO 포커스  DEVIATIONS §10-14
        private void txtOrQty_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                e.SuppressKeyPress = true;
                // Box mode '2' checks both quantity boxes, while unit mode '1' checks only
                // txtOrQty. A true result keeps focus here instead of moving to the memo.
                if (txtOrBox.Visible ? QtyValidator.BlockIfEmpty(this, '2', txtOrBox, txtOrQty, null) : QtyValidator.BlockIfEmpty(this, '1', null, txtOrQty, null))
                {
                    return;
                }
                txtMEMO.Focus();
            }
        }

        private void txtMEMO_KeyDown(object? sender, KeyEventArgs e)
        {
            // Down or Enter in the memo is the last step of the entry chain and adds the row.
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                AddRow();
            }
        }

        private void btnAdd_Click(object? sender, EventArgs e) => AddRow();

        // VB6 tbData_key press 40 (품목추가) - 데이터 리스트(dgv)에 추가한 뒤 입력폼을 깨끗이 비우고 다음 품목 입력으로.
        private void AddRow()
        {
            // Any confirmed row locks the whole slip against additions.
            if (HasConfirmedRow())
            {
                MessageBox.Show("납품/입고 확정된 전표입니다. 품목을 추가할 수 없습니다.", Text);
                return;
            }
            string jpcd = txtJpCd.Text.Trim();
            if (jpcd.Length == 0)
            {
                MessageBox.Show("상품을 먼저 입력하세요.", Text);
                txtJEPUM.Focus();
                return;
            }
            string danwi = (cboDANWI.Text ?? "EA").Trim();
            if (danwi.Length == 0)
                danwi = "EA";
            // Any value other than "과세", including a blank, is stored as "면세".
            string vat = _jpVatGb == "과세" ? "과세" : "면세";   // VB6: Jpvat=IIf(과세,"과세","면세")

            StockCalc sc = _lastStock;
            decimal so = sc.So;
            decimal cnt = _jpCnt;
            decimal orEa = ParseN(txtOrQty.Text);
            // The box field is read only when box quantities are in use; otherwise it counts as 0.
            decimal orBox = QtyRule.UseBoxQty(_qtyRule) ? ParseN(txtOrBox.Text) : 0m;
            // 발주량: 음수이거나 낱개/Box 모두 0 이면 차단
            if (orEa < 0m || orBox < 0m || (orEa == 0m && orBox == 0m))
            {
                // Example: 0 units with 2 boxes passes, while 0 and 0, or any negative value,
                // stops here. Focus goes to the box field only when it is visible and negative.
                MessageBox.Show("발주량(0 보다 큰 수량)을 입력하세요.", Text);
                TextBox focus = orBox < 0m && txtOrBox.Visible ? txtOrBox : txtOrQty;
                focus.Focus();
                focus.SelectAll();
                return;
            }

            // Tag holds the barcode set by the last search, and it fills the barcode column.
            string jpDanwiCol = SS(Conversions.ToString(txtJpDanwi.Tag ?? ""));

            // grid 행 append: jp, 바코드, 품명, 규격, 단위, 구분, 단위구분, m3, m2, m1, avg, prev, hun, dang, so(=소진수량),
            //   발주낱개, 공란 4칸, vat, Memo, 발주Box, 공란   DEVIATIONS §12
            int gr = dgv.Rows.Add(new object?[]
            {
                jpcd, jpDanwiCol, txtJEPUM.Text.Trim(), txtUNIT.Text.Trim(), txtJpDanwi.Text.Trim(),
                "매입", danwi,
                FmtN(sc.M3), FmtN(sc.M2), FmtN(sc.M1), FmtN(sc.Avg), FmtN(sc.PrevSale),
                FmtN(sc.Hun), FmtN(sc.DangSale), FmtN(so),
                FmtN(orEa), "", "", "", "",
                vat, txtMEMO.Text.Trim(), FmtN(orBox), ""
            });
            FillSplitCells(dgv.Rows[gr], cnt);

            // Clearing after the add keeps the next entry from reusing this product's code, box
            // count or statistics.
            ClearEntry();
            txtJEPUM.Focus();
            lblStatus.Text = $"  추가 — {jpcd}  (행 {dgv.Rows.Count})";
        }

        // 그리드 행 삭제 (VB6: usr_delete, 전표번호/일자 상태 미보유)
        private void dgv_KeyDown(object? sender, KeyEventArgs e)
        {
            // The new-row placeholder can't be removed, so it is excluded.
            if (e.KeyCode == Keys.Delete && dgv.CurrentRow != null && dgv.CurrentRow.IsNewRow == false)
                dgv.Rows.Remove(dgv.CurrentRow);
        }

        // VB6 btnAdd(품목추가) 말미: 입력 필드/재고 필드/발주량/Memo 비우기
        private void ClearEntry()
        {
            // 초기화 목록: 상품코드/상품명/거래처단위명/코드/상품단위(jpdanwi) 포함 — VB6는 txtJEPUM/txtJpCd/txtJpDanwi 도 비움 (DEVIATIONS §10-18)
            txtJpCd.Text = "";
            txtJEPUM.Text = "";
            txtUNIT.Text = "";
            txtJpDanwi.Text = "";
            txtJpDanwi.Tag = "";
            txtBar.Text = "";
            foreach (TextBox t in new[] { txtM3, txtM2, txtM1, txtAvg, txtPrev, txtHun, txtDang, txtAvgB, txtPrevB, txtHunB, txtDangB, txtSoB })
                t.Text = "";
            txtSoQty.Text = "";
            _jpCnt = 0m;
            txtOrQty.Text = "";
            txtOrBox.Text = "";
            txtVatGb.Text = "";
            txtMEMO.Text = "";
            // Setting SelectedIndex to 0 requires both combo boxes to hold at least one item, or
            // it throws.
            cboDANWI.SelectedIndex = 0;   // VB6 txtDANG.Text="EA" (§10-5)
            cboGUBUN.SelectedIndex = 0;   // VB6: cboGUBUN.Text="매입"
            _lastStock = new StockCalc();
        }

        // VB6 저장(btnAdd1): 확인창 후 dgv 기반으로 저장
        private void btnSave_Click(object? sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private static bool IsConfirmedRow(DataGridViewRow gr)
        {
            // A row counts as confirmed once either its out-date cell or its in-date cell holds
            // non-blank text. Null rows and the new-row placeholder never count.
            return gr != null && !gr.IsNewRow
                && (Conversions.ToString(gr.Cells[G_OUTYMD].Value ?? "").Trim().Length > 0
                    || Conversions.ToString(gr.Cells[G_INYMD].Value ?? "").Trim().Length > 0);
        }

        // 전표 단위 확정잠금: 납품일/입고일 있는 행이 하나라도 있으면 차단(VB6에는 없었으나 실수 방지)
        private bool HasConfirmedRow()
        {
            foreach (DataGridViewRow gr in dgv.Rows)
                if (IsConfirmedRow(gr))
                    return true;
            return false;
        }

        // 확정행: 발주수량/Box수량 셀 읽기전용 + 연회색
        private void ApplyConfirmedLock(DataGridViewRow gr)
        {
            // The lock is applied both ways. An unconfirmed row gets Color.Empty back, so the
            // column's default colors show again.
            bool locked = IsConfirmedRow(gr);
            foreach (int ci in new[] { G_OR, G_ORBOX })
            {
                DataGridViewCell c = gr.Cells[ci];
                c.ReadOnly = locked;
                c.Style.BackColor = locked ? LockedQtyBack : Color.Empty;
                c.Style.SelectionBackColor = locked ? Color.FromArgb(160, 160, 160) : Color.Empty;
            }
        }

        private void dgv_CellFormattingTint(object? sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.CellStyle == null)
                return;
            // Only columns with their own default back color are tinted. Header cells, whose index
            // is -1, are skipped above.
            Color tint = dgv.Columns[e.ColumnIndex].DefaultCellStyle.BackColor;
            if (tint.IsEmpty)
                return;   // 일반 열
            var cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // A back color set on the cell itself, such as a whole-row highlight, takes priority
            // over the column tint.
            if (cell.HasStyle && !cell.Style.BackColor.IsEmpty)
                return;   // 행 전체 강조(발주완료)색 우선
            e.CellStyle.BackColor = tint;
        }
    }
}
