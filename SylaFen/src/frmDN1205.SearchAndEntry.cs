/*
 * Loads one sales slip, picked by date, customer and slip number, into the header controls, the
 * line grid and the balance boxes. It also runs the keyboard-driven entry of one item line.
 * ProSearch does all its reads on a single connection and sets _gridSyncing so the grid fill is
 * not synced back. DoJepumSearch fills the item fields from a picked product, then calls
 * LoadCurJaego for stock and LoadDanga for prices. The quantity and price keys then move focus
 * forward (F3 steps back) and call CalcFromBoxEa, CalcFromTot or CalcAmount, which share
 * SplitSaleAmount for the amount, VAT and total split.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>
    /// 거래명세서 입력/수정.
    ///
    /// 헤더: 날짜/거래처/센터/전표/부서/담당/적요 + 전잔/당일잔/수금/할인.
    /// 품목: 상품코드/상품명/단위/단가구분/수량/단가/금액/부가세/합계/비고.
    ///
    /// 잔액식:
    ///     전 잔 = SUM(WJ320 당월 전일까지 매출-수금) + SUM(WJ120 이전 전표) − SUM(WJ140 이전 전표 kum/halin)
    ///     당일잔 = 전잔 + SUM(WJ120 현재 전표) − SUM(WJ140 현재 전표 kum/halin)
    /// </summary>
    public partial class frmDN1205 : Form
    {
        /// <summary>조회 — 원본 ProSearch.</summary>
        private void ProSearch()
        {
            string acYmd = CurAcYmd();
            string custcd = txtCustCd.Text.Trim();
            // Val reads only the leading numeric part, so "3abc" gives 3 and a blank or
            // non-numeric box gives slip number 0. Math.Round uses banker's rounding, so "2.5"
            // becomes 2.
            int junNo = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            string saup = AppGlobals.SaupCd;
            // With no customer code the method returns before touching the grid, so the previous
            // slip stays on screen.
            if (custcd.Length == 0) return;
            // The date is checked before the grid is cleared, so a bad date only shows the status
            // message and leaves the old rows in place.
            if (!DateTime.TryParseExact(acYmd, "yyyyMMdd", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out _))
            {
                lblStatus.Text = "  매출일을 확인하세요 (YYYY/MM/DD)";
                return;
            }
            // The caller's flag is saved so the finally block restores that value instead of
            // forcing false, which keeps an outer sync-suppression intact.
            bool syncing = _gridSyncing;
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared up front, so if any later query throws, the grid stays empty
                // while the error is shown.
                dgv.Rows.Clear();
                using (var con = DbHelper.GetMainConnection())
                {
                    // ── 헤더 (WJ120 TOP 1 에서 SA/센터/부서/차수) ──
                    var h = con.QueryFirstOrDefault<HdrRow>(
                        "SELECT TOP 1 sacd_120 AS sacd, center_120 AS center, buse_120 AS buse, chasu_120 AS chasu " +
                        "  FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junNo });
                    // When the slip has no WJ120 row, the three code combos keep whatever they
                    // last showed and only the chasu box is cleared.
                    if (h != null)
                    {
                        SelectByCode(cboSaCd, _saMap, h.sacd);
                        SelectByCode(cboCenterCd, _centerMap, h.center);
                        SelectByCode(cboBuseCd, _buseMap, h.buse);
                        // A null chasu shows as an empty box rather than a number.
                        cboChasu.Text = h.chasu?.ToString() ?? "";
                    }
                    else
                    {
                        cboChasu.Text = "";
                    }

                    // ── 적요/직원명 — fnGetSearch('사원명',…) ──
                    var mm = con.QueryFirstOrDefault<MemoRow>(
                        "SELECT memo_1201 AS memo, sys_insert, dbo.fnGetSearch(@S,'사원명',sys_user) AS sanm, " +
                        "       sys_update, dbo.fnGetSearch(@S,'사원명',sys_delete) AS lstsanm " +
                        "  FROM WJ1201 WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J AND delchk_1201=0",
                        new { S = saup, Y = acYmd, C = custcd, J = junNo });
                    // The lookup filters on delchk_1201=0, so a memo row marked deleted counts as
                    // absent. The first-input label then shows the current user's code and name,
                    // and the last-input label stays blank.
                    if (mm != null)
                    {
                        cboMemo.Text = (mm.memo ?? "").Trim();
                        lblSysIns.Text = "최초입력 [" + (mm.sys_insert ?? "").Trim() + " " + (mm.sanm ?? "").Trim() + "]";
                        lblSysUpd.Text = "최종입력 [" + (mm.sys_update ?? "").Trim() + " " + (mm.lstsanm ?? "").Trim() + "]";
                    }
                    else
                    {
                        cboMemo.Text = "";
                        lblSysIns.Text = "최초입력 [" + AppGlobals.SaCD + " " + AppGlobals.SaNm + "]";
                        lblSysUpd.Text = "최종입력 [ ]";
                    }

                    // ── 품목 라인 (WJ120 × WJ020) ──
                    var lines = con.Query<LineRow>(
                        "SELECT t.jpcd_120 AS jpcd, j.eabarcode_020 AS barcode, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, " +
                        "       t.gubun_120 AS gubun, t.cnt_120 AS cnt, t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.totqty_120 AS totqty, " +
                        "       t.sleaga_120 AS sleaga, t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap, t.vatgb_120 AS vatgb, t.memo_120 AS memo " +
                        "  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
                        " WHERE t.saup_120=@SAUP AND t.ymd_120=@Y AND t.custcd_120=@C AND t.junno_120=@J " +
                        " ORDER BY t.seq_120 ASC",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junNo }).AsList();

                    decimal sumAmt = 0, sumVat = 0, sumHap = 0;
                    // The fill raises CellValueChanged; the flag keeps it from syncing (re-saving) the slip it shows.
                    _gridSyncing = true;
                    foreach (var r in lines)
                    {
                        // Null amounts count as 0 both in the grid cells and in the running
                        // totals, so one missing value does not void the slip totals.
                        decimal amt = r.amt ?? 0, vat = r.vat ?? 0, hap = r.hap ?? 0;
                        dgv.Rows.Add(
                            (r.jpcd ?? "").Trim(),
                            (r.jpnm ?? "").Trim(),
                            (r.unit ?? "").Trim(),
                            (r.danwi ?? "").Trim(),
                            GubunToUi(r.gubun),
                            FmtN(r.cnt), FmtN(r.boxqty), FmtN(r.eaqty), FmtN(r.totqty),
                            FmtN2(r.sleaga ?? 0m),
                            WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap),
                            (r.vatgb ?? "").Trim(),
                            (r.memo ?? "").Trim());
                        // These totals come from the fetched rows and feed the three summary boxes
                        // below. They are separate from the myj query further down.
                        sumAmt += amt; sumVat += vat; sumHap += hap;
                    }
                    txtIbAmt.Text = WonInput.Fmt(sumAmt);
                    txtIbVat.Text = WonInput.Fmt(sumVat);
                    txtIbHap.Text = WonInput.Fmt(sumHap);

                    // ── 전잔/당일잔 ──
                    string ym = acYmd.Substring(0, 6);
                    // The LIKE on the month prefix together with ymd_320<@Y covers the first of
                    // the month up to the day before the slip date. Each row adds sales net of its
                    // cash/card/bank/bill/discount columns and subtracts the purchase side netted
                    // the same way. Because of GROUP BY, no matching rows gives no result row at
                    // all rather than a zero.
                    decimal yesunNsinJango   // WJ320 매출-수금 누계(당월 전일까지)
                        = ScalarD(con, "SELECT SUM((slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) - " +
                                       "           (ibhap_320+ibbphap_320-ibcash_320-ibcard_320-ibbank_320-ibbill_320-ibhalin_320)) " +
                                       "  FROM WJ320 WHERE saup_320=@SP AND ymd_320 LIKE @M + '%' AND ymd_320<@Y AND custcd_320=@C GROUP BY custcd_320",
                            new { SP = AppGlobals.SaupCd, M = ym, Y = acYmd, C = custcd });
                    // Only slips of the same customer and day with a lower slip number count here.
                    // Slips numbered above the current one never enter its opening balance.
                    decimal preMyj     // 이전 전표(junno < 현재) 명세서 합
                        = ScalarD(con,
                            "SELECT SUM(hap_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120<@J GROUP BY custcd_120",
                            new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junNo });
                    // These are payments tied to those same lower-numbered slips. Only the kum and
                    // halin sums are used below.
                    var pay1 = con.QueryFirstOrDefault<PayRow>(
                        "SELECT SUM(kum_140) AS kum, SUM(cash_140) AS cash, SUM(card_140) AS card, SUM(bank_140) AS bank, SUM(halin_140) AS halin " +
                        "  FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140<@J GROUP BY custcd_140",
                        new { SP = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junNo });
                    // For example, 100,000 + 50,000 − 30,000 − 2,000 gives an opening balance of
                    // 118,000. The cash, card and bank columns are not subtracted here.
                    decimal junJango = yesunNsinJango + preMyj - PayVal(pay1, "kum") - PayVal(pay1, "halin");
                    txtJunJango.Text = WonInput.Fmt(junJango);

                    // The current slip's total is summed again from WJ120 rather than taken from
                    // sumHap. Both read the same saup/date/customer/slip rows.
                    decimal myj = ScalarD(con,
                            "SELECT SUM(hap_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J GROUP BY custcd_120",
                            new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junNo });
                    var pay = con.QueryFirstOrDefault<PayRow>(
                        "SELECT SUM(kum_140) AS kum, SUM(cash_140) AS cash, SUM(card_140) AS card, SUM(bank_140) AS bank, SUM(halin_140) AS halin " +
                        "  FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J GROUP BY custcd_140",
                        new { SP = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junNo });

                    // Continuing the example, 118,000 + 40,000 − 10,000 − 0 gives 148,000 for the
                    // day balance.
                    decimal hunJango = junJango + myj - PayVal(pay, "kum") - PayVal(pay, "halin");
                    txtHunJango.Text = WonInput.Fmt(hunJango);
                    // The cash, card and bank sums are shown only as a breakdown. They play no
                    // part in either balance.
                    txtCash.Text = WonInput.Fmt(PayVal(pay, "cash"));
                    txtCard.Text = WonInput.Fmt(PayVal(pay, "card"));
                    txtBank.Text = WonInput.Fmt(PayVal(pay, "bank"));
                    txtHal.Text = WonInput.Fmt(PayVal(pay, "halin"));

                    // ── 미결재 입금 어음 합계 ──
                    decimal billAmt = ScalarD(con,
                        "SELECT SUM(kum_150) FROM WJ150 WHERE saup_150=@SP AND custcd_150=@C AND chkymd_150<=@Y AND gbkum_150='입금' AND check_150='미결재'",
                        new { SP = AppGlobals.SaupCd, C = custcd, Y = acYmd });
                    txtBill.Text = WonInput.Fmt(billAmt);

                    // The date in the status text is rebuilt from the validated yyyyMMdd string as
                    // yyyy-MM-dd.
                    lblStatus.Text = $"  조회 완료 — 명세 {lines.Count:#,##0}건  /  {acYmd.Substring(0, 4)}-{acYmd.Substring(4, 2)}-{acYmd.Substring(6, 2)}  전표 {junNo}";
                }
            }
            catch (Exception ex)
            {
                // Any query or UI failure is both logged and shown. The finally block still
                // restores the flag, layout and cursor.
                ErrorLogger.Log("frmDN1205.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                _gridSyncing = syncing;
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>품목 입력칸 초기화 — 원본 ProNew.</summary>
        private void ProNew()
        {
            // Only the item entry fields are blanked. The grid, header and balance boxes keep
            // their values.
            foreach (var t in new[] { txtJpNm, txtJpCd, txtBar, txtUnit, txtDanwi, txtLot,
                                       txtCnt, txtBoxQty, txtEaQty, txtTotQty,
                                       txtIbGa, txtEaGa, txtAmt, txtVat, txtHap, txtMemo,
                                       txtHunBox, txtHunEa, txtVatGb })
                t.Text = "";
            // Resetting the kind combo to its first entry also resets which sign and amount rule
            // the later calculations apply.
            cboGubun.SelectedIndex = 0;
            txtJpNm.Focus();
        }

        /// <summary>상품명 — Enter 검색, F5 상품목록 화면.</summary>
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps Enter from reaching the text box, so it doesn't beep or
            // insert anything. The typed name becomes the search keyword.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoJepumSearch(txtJpNm.Text);
            }
            else if (e.KeyCode == Keys.F5)
            {
                // F5 is marked handled and suppressed so the product list opens without the key
                // also acting in the text box.
                e.SuppressKeyPress = true;
                e.Handled = true;
                OpenJpList();
            }
        }

        /// <summary>상품코드 — Enter 검색, F5 상품목록 화면.</summary>
        private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                // The code box feeds the same search routine as the name box, so the keyword is
                // matched by the search helper, not by this form.
                DoJepumSearch(txtJpCd.Text);
            }
            else if (e.KeyCode == Keys.F5)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                OpenJpList();
            }
        }

        /// <summary>상품목록 화면 열기.</summary>
        private void OpenJpList()
        {
            (MdiParent as frmMain)?.OpenMenuForm("FRMJPLIST", "상품목록");
        }

        /// <summary>바코드 — Enter 검색.</summary>
        private void txtBar_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a barcode search. Every other key passes through unchanged.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            DoJepumSearch(txtBar.Text);
        }

        /// <summary>
        /// 상품 검색 후 선택된 상품으로 품목 입력칸(코드/명/단위/입수/부가세/재고/단가)을 채운다.
        /// 선택이 없으면 상품코드를 비우고 상품명으로 돌아간다.
        /// </summary>
        private void DoJepumSearch(string kw)
        {
            // A customer is required because the search and the later price lookup both depend on
            // the customer code and its 단가구분.
            if (txtCustCd.Text.Trim().Length == 0)
            {
                MessageBox.Show("거래처를 먼저 선택하세요.", Text);
                txtCustNm.Focus();
                return;
            }
            kw = (kw ?? "").Trim();
            // A blank keyword does nothing, which avoids opening the search with no filter.
            if (kw.Length == 0) return;
            try
            {
                string mg = (lblCustMg.Text ?? "").Trim();
                string custcd = txtCustCd.Text.Trim();
                // The customer code, the lblCustMg text and the current 단가구분 combo text are passed
                // through so the helper can filter what it offers.
                var pick = JepumSearchHelper.Search(
                    kw, custcd, "매출처", mg,
                    "거래", (cboDanGb.Text ?? "").Trim(), this, false);

                // When nothing is picked, the code box is cleared and the name stays selected. Any
                // later step then sees no product code for this line.
                if (pick == null)
                {
                    // 선택 없음 — 상품코드 비우고 상품명에 검색어 유지
                    txtJpCd.Text = "";
                    txtJpNm.Focus();
                    txtJpNm.SelectAll();
                    return;
                }

                string jpcd = pick.JpCd;
                txtJpCd.Text = jpcd;
                txtJpNm.Text = pick.JpNm;
                txtUnit.Text = pick.Unit;
                txtDanwi.Text = pick.Danwi;
                txtBar.Text = pick.EaBarcode;
                // The product's per-box count goes into txtCnt, which CalcFromBoxEa and
                // CalcFromTot use as the box-to-piece multiplier.
                txtCnt.Text = FmtN(pick.BoxCnt);             // 입수
                cboDanwi.Text = "EA";                        // 기본 EA

                // 부가세구분 — 상품 것, 거래처가 면세면 면세
                txtVatGb.Text = (pick.VatGb ?? "").Trim();
                // A tax-exempt customer overrides the product's own VAT kind. SplitSaleAmount then
                // puts the whole amount in the supply value with zero VAT.
                if (_custVat == "면세")
                    txtVatGb.Text = "면세";

                // Stock is looked up for the picked code before prices. It uses the centre combo
                // and the year/month boxes as they stand now.
                LoadCurJaego(jpcd);

                // ── 매출단가 조회 ──
                // 우선순위: 26(판매단가) → 63(거래처단가) → 60(전용가) → 단가구분별 상품 단가
                string acymd = CurAcYmd();
                // The slip date from the form is passed on, so date-ranged prices are chosen for
                // that day rather than for today.
                DangaResult dg = LoadDanga(custcd, jpcd, (cboDanGb.Text ?? "").Trim(), acymd);

                txtIbGa.Text = FmtN2(dg.IbEaGa);
                txtEaGa.Text = FmtN2(dg.EaGa);

                // Focus jumps to the box count, which starts the Enter chain box → piece → total →
                // unit price → memo.
                txtBoxQty.Focus();
                txtBoxQty.SelectAll();
            }
            catch (Exception ex)
            {
                // Failures are only logged with no message box, so the item fields may be left
                // partly filled.
                ErrorLogger.Log("frmDN1205.DoJepumSearch", ex);
            }
        }

        /// <summary>
        /// 낱개 단가 조회.
        /// 26(판매단가) → 63(거래처단가) → 60(거래처 전용가 낱개) → 단가구분별 상품 단가.
        /// </summary>
        private DangaResult LoadDanga(string custCd, string jpcd, string dangb, string acymd)
        {
            // A fresh result is returned even when a query throws, so callers always get an object
            // to format.
            var r = new DangaResult();
            try
            {
                using (var con = DbHelper.GetMainConnection())
                {
                    // 상품 A단가 (eagaa_020 / boxgaa_020)
                    var a = con.QueryFirstOrDefault<AGaRow>(
                        "SELECT eagaa_020 AS aeaga, boxgaa_020 AS aboxga FROM WJ020 WHERE jpcd_020=@J",
                        new { J = jpcd });
                    // IbEaGa always comes from the product's eagaa_020 column, whichever tier
                    // later supplies EaGa.
                    if (a != null) r.IbEaGa = a.aeaga ?? 0m;

                    decimal ga26 = 0, ga63 = 0, ga60 = 0;

                    // 1) 26 판매단가
                    ga26 = con.ExecuteScalar<decimal?>(
                        "SELECT TOP 1 sleaga_026 FROM WJ026 WHERE jpcd_026=@J AND stymd_026<=@Y AND edymd_026>=@Y",
                        new { J = jpcd, Y = acymd })
                        ?? 0m;

                    // 2) 63 거래처 특별단가
                    if (ga26 <= 0)
                    {
                        // This tier is queried only when WJ026 gave nothing positive. It is
                        // limited to this business, customer and product within a date range.
                        ga63 = con.ExecuteScalar<decimal?>(
                            "SELECT TOP 1 eaga_063 FROM WJ063 WHERE saup_063=@SAUP AND custcd_063=@C AND jpcd_063=@J " +
                            "  AND stymd_063<=@Y AND edymd_063>=@Y",
                            new { SAUP = AppGlobals.SaupCd, C = custCd, J = jpcd, Y = acymd })
                            ?? 0m;
                    }

                    // 3) 60 거래처 전용가 (낱개)
                    if (ga26 <= 0 && ga63 <= 0)
                    {
                        // WJ060 is matched without any date range. Only its per-piece column is
                        // used.
                        var sp = con.QueryFirstOrDefault<SpecialPriceRow>(
                            "SELECT boxga_060 AS boxga, eaga_060 AS eaga FROM WJ060 " +
                            " WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                            new { SAUP = AppGlobals.SaupCd, C = custCd, J = jpcd });
                        ga60 = sp?.eaga ?? 0m;
                    }

                    // The first positive value among 26 and 63 wins. A 60 price is accepted when
                    // it is any nonzero value. For example, ga26=0 and ga63=1,200 gives EaGa
                    // 1,200.
                    if (ga26 > 0)       r.EaGa = ga26;
                    else if (ga63 > 0)  r.EaGa = ga63;
                    else if (ga60 != 0) r.EaGa = ga60;
                    else
                    {
                        // 상품 단가 (dangb: A~H → 단가구분 컬럼)
                        string colEa = DangbCol(dangb, "ea");
                        // A 단가구분 outside A–H yields no column, so EaGa stays at its default.
                        if (colEa != null)
                        {
                            // The column name interpolated here can only come from DangbCol, which
                            // builds it from a single letter A–H.
                            r.EaGa = con.ExecuteScalar<decimal?>(
                                $"SELECT {colEa} FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? 0m;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so any prices found before the failure stay in
                // the result.
                ErrorLogger.Log("frmDN1205.LoadDanga", ex);
            }
            return r;
        }

        /// <summary>거래처 단가구분(A~H) → WJ020 단가 컬럼명 (그 외는 null).</summary>
        private static string? DangbCol(string dangb, string kind)
        {
            // Case is normalised twice: upper-case for the A–H check and lower-case for the column
            // name. For example, "b" with kind "ea" becomes "eagab_020".
            string d = (dangb ?? "").Trim().ToUpper();
            // Anything not exactly one letter from A to H, including blank, returns null.
            if (d.Length != 1 || "ABCDEFGH".IndexOf(d) < 0)
                return null;
            return kind + "ga" + d.ToLower() + "_020";
        }

        /// <summary>현재재고 (입수단위로 박스/낱개 환산).</summary>
        private void LoadCurJaego(string jpcd)
        {
            try
            {
                // Day "00" sorts before any real day, so BETWEEN covers the first of the typed
                // year/month through the slip date. Year and month are zero-padded to four and two
                // digits.
                string gaYmd = txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + "00";
                string acYmd = CurAcYmd();
                string center = CodeOf(cboCenterCd);
                using (var con = DbHelper.GetMainConnection())
                {
                    // A per-box count of zero or less is reported as 1, so the division below is
                    // never by zero.
                    var row = con.QueryFirstOrDefault<JaegoRow>(
                        "SELECT CASE WHEN cnt_020<=0 THEN 1 ELSE cnt_020 END AS ibsu, SUM(eahun_310) AS junea " +
                        "  FROM WJ310, WJ020 " +
                        " WHERE saup_310=@SAUP AND ymd_310 BETWEEN @G AND @A AND jpcd_310=@J AND center_310=@C " +
                        "   AND jpcd_310=jpcd_020 " +
                        " GROUP BY cnt_020",
                        new { SAUP = AppGlobals.SaupCd, G = gaYmd, A = acYmd, J = jpcd, C = center });
                    decimal box = 0, ea = 0;
                    if (row != null)
                    {
                        // Missing values become a box count of 1 and a quantity of 0.
                        decimal ibsu = row.ibsu ?? 1m, junea = row.junea ?? 0m;
                        // For example, 25 pieces with 12 per box gives 2 boxes and 1 piece.
                        // Truncate rounds toward zero, so −25 gives −2 boxes and −1 piece.
                        if (ibsu != 1m && ibsu != 0m)
                        {
                            box = Math.Truncate(junea / ibsu);
                            ea = junea - box * ibsu;
                        }
                        else
                        {
                            // With one piece per box, the whole quantity is shown as boxes and no
                            // loose pieces.
                            box = junea; ea = 0;
                        }
                    }
                    txtHunBox.Text = FmtN(box);
                    txtHunEa.Text = FmtN(ea);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1205.LoadCurJaego", ex);
            }
        }

        /// <summary>입수수량 — Enter → 박스수.</summary>
        private void txtCnt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter only moves focus here. The per-box count is read later by the quantity
            // calculations.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                txtBoxQty.Focus();
                txtBoxQty.SelectAll();
            }
        }

        private void txtBoxQty_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 steps back to the product name, the reverse of the Enter chain.
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtJpNm.Focus();
                txtJpNm.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Quantities are recomputed before focus moves, so the total box already shows boxes ×
            // count + pieces.
            CalcFromBoxEa();
            txtEaQty.Focus();
            txtEaQty.SelectAll();
        }

        private void txtEaQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtBoxQty.Focus();
                txtBoxQty.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The piece count takes the same box-plus-piece path as the box count.
            CalcFromBoxEa();
            txtTotQty.Focus();
            txtTotQty.SelectAll();
        }

        private void txtTotQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtEaQty.Focus();
                txtEaQty.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The total-quantity Enter splits the total back into boxes and pieces and also
            // computes the amounts, since it calls CalcFromTot.
            CalcFromTot();
            txtEaGa.Focus();
            txtEaGa.SelectAll();
        }

        /// <summary>
        /// 박스수×입수 + 낱개 → 합계수량.
        /// 구분이 '반품'이면 수량 모두 음수.
        /// </summary>
        private void CalcFromBoxEa()
        {
            // Box and piece inputs are made positive, so only the kind decides the sign. The
            // per-box count is used as typed.
            decimal cnt = NumOf(txtCnt), box = Math.Abs(NumOf(txtBoxQty)), ea = Math.Abs(NumOf(txtEaQty));
            // For example, 12 per box, 2 boxes and 3 pieces give a total of 27. Under 반품 the boxes
            // show −2, −3 and −27.
            decimal tot = cnt * box + ea;
            if (GubunText() == "반품")
            {
                box = -box; ea = -ea; tot = -tot;
            }
            txtBoxQty.Text = FmtN(box); txtEaQty.Text = FmtN(ea); txtTotQty.Text = FmtN(tot);
        }

        /// <summary>합계수량 → 박스/낱개 역계산 후 금액 계산.</summary>
        private void CalcFromTot()
        {
            decimal cnt = NumOf(txtCnt), tot = Math.Abs(NumOf(txtTotQty));
            decimal box, ea;
            // A count of 0 or 1 puts the whole total into pieces. Otherwise 27 with 12 per box
            // gives 2 boxes and 3 pieces.
            if (cnt <= 1m) { box = 0; ea = tot; }
            else { box = Math.Floor(tot / cnt); ea = tot % cnt; }
            string g = GubunText();
            // The kind is read once and reused below, so the sign and the amount rule agree.
            if (g == "반품") { box = -box; ea = -ea; tot = -tot; }
            txtBoxQty.Text = FmtN(box); txtEaQty.Text = FmtN(ea); txtTotQty.Text = FmtN(tot);

            // 단가 → 금액/부가세/합계
            decimal ga = NumOf(txtEaGa);
            // For 반품 the total is already negative, so the amount, VAT and total come out negative
            // too.
            SplitSaleAmount(g, txtVatGb.Text, tot * ga, out decimal amt, out decimal vat, out decimal hap);
            txtAmt.Text = WonInput.Fmt(amt); txtVat.Text = WonInput.Fmt(vat); txtHap.Text = WonInput.Fmt(hap);
        }

        private void txtEaGa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtTotQty.Focus();
                txtTotQty.SelectAll();
                return;
            }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // CalcAmount uses the total quantity as it stands, without rebuilding boxes and
            // pieces, before focus moves to the memo.
            CalcAmount();
            txtMemo.Focus();
        }

        /// <summary>금액 입력 후 Enter → 합계 재계산 후 부가세칸.</summary>
        private void txtAmt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The total is recomputed as typed amount plus typed VAT. VAT is not re-derived from
            // the amount here.
            txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
            txtVat.Focus();
            txtVat.SelectAll();
        }

        private void txtVat_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The same amount-plus-VAT total is refreshed before moving to the memo.
            txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
            txtMemo.Focus();
        }

        private void txtHap_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the total box commits the line to the grid.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AddLineToGrid(); }
        }

        private void txtMemo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the memo commits the line. F3 steps back to the unit price.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AddLineToGrid(); return; }
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtEaGa.Focus();
                txtEaGa.SelectAll();
            }
        }

        /// <summary>
        /// 구분별 금액분리.
        /// 금액 0 구분(IsZeroGubun)이면 모두 0. 과세: amt=hap/1.1, vat=hap−amt;
        /// 그 외: amt=hap, vat=0.
        /// </summary>
        private static void SplitSaleAmount(string gub, string vatgb, decimal hapIn,
                                            out decimal amt, out decimal vat, out decimal hap)
        {
            // Kinds that IsZeroGubun accepts produce all-zero amounts whatever the quantity and
            // price.
            if (IsZeroGubun(gub))
            {
                amt = 0m; vat = 0m; hap = 0m;
                return;
            }
            // The input total is rounded by QtyRule.Won first, and the split below works from that
            // rounded figure.
            hap = QtyRule.Won(hapIn);
            if ((vatgb ?? "").Trim() == "과세")
            {
                // For example, a total of 11,000 gives a supply value of 10,000 and VAT of 1,000.
                // Taking VAT as the remainder keeps supply plus VAT equal to the total.
                amt = QtyRule.Won(hap / 1.1m);
                vat = hap - amt;
            }
            else
            {
                // Any VAT kind other than 과세, including blank and 면세, puts the whole total in the
                // supply value.
                amt = hap;
                vat = 0m;
            }
        }

        /// <summary>합계수량 × 단가 → 금액/부가세/합계.</summary>
        private void CalcAmount()
        {
            // The quantity and its sign are read as they stand, so a negative total typed by hand
            // flows straight into the amounts.
            decimal tot = NumOf(txtTotQty), ga = NumOf(txtEaGa);
            SplitSaleAmount(GubunText(), txtVatGb.Text, tot * ga, out decimal amt, out decimal vat, out decimal hap);
            txtAmt.Text = WonInput.Fmt(amt);
            txtVat.Text = WonInput.Fmt(vat);
            txtHap.Text = WonInput.Fmt(hap);
        }
    }
}
