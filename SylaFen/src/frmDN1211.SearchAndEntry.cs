/*
 * Loads one sales slip (customer, sales date and slip number) into the grid, header combos, memo
 * labels and the receivable boxes, and runs keyboard entry of a new slip line. Entry starts with a
 * product lookup that fills the line's product fields, lot, current stock and unit prices. Enter
 * then moves through box count, loose count, total quantity, unit price and memo, recomputing
 * quantities and the supply/VAT split on the way, and Enter on memo or total calls AddLineToGrid.
 * F3 steps back one field and F5 opens the product list. Fields are shared only through the form's
 * controls and members such as _gridSyncing and _custVat.
 */
using Dapper;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN1211 : Form
{
    // 조회
    private void ProSearch()
    {
        // CurAcYmd must give an eight-digit yyyyMMdd string, because it is validated below and
        // later cut with Substring into year-month and display parts.
        var yr = CurAcYmd();
        var custCd = txtCustCd.Text.Trim();
        // Conversion.Val reads the leading number of the combo text and gives 0 for text that is
        // not numeric, so a blank slip number queries slip 0.
        var junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        var saup = AppGlobals.SaupCd;
        // With no customer selected the search returns without a message or any change to the
        // screen.
        if (custCd.Length == 0)
            return;

        if (!DateTime.TryParseExact(yr, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _))
        {
            lblStatus.Text = "  매출일을 확인하세요 (YYYY/MM/DD)";
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended while rows are cleared and re-added; the finally block resumes
            // it and restores the cursor even when a query throws.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            using var con = DbHelper.GetMainConnection();

            // 전표 헤더
            var hdr = con.QueryFirstOrDefault<HdrRow>(
                @"SELECT TOP 1 sacd_120 AS sacd, center_120 AS center, buse_120 AS buse, chasu_120 AS chasu
                  FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                new { SAUP = AppGlobals.SaupCd, Y = yr, C = custCd, J = junNo });
            // When the slip has no header row, the three code combos keep their current selection
            // and only the round number is cleared.
            if (hdr != null)
            {
                SelectByCode(cboSaCd, _saMap, hdr.sacd);
                SelectByCode(cboCenterCd, _centerMap, hdr.center);
                SelectByCode(cboBuseCd, _buseMap, hdr.buse);
                cboChasu.Text = hdr.chasu == null ? "" : hdr.chasu.Value.ToString();
            }
            else cboChasu.Text = "";

            // 전표 메모
            var memo = con.QueryFirstOrDefault<MemoRow>(
                @"SELECT memo_1201 AS memo, sys_insert, dbo.fnGetSearch(@S,'사원명',sys_user) AS sanm,
                         sys_update, dbo.fnGetSearch(@S,'사원명',sys_delete) AS lstsanm
                  FROM WJ1201 WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J AND delchk_1201=0",
                new { S = saup, Y = yr, C = custCd, J = junNo });
            // Only memo rows with delchk_1201 = 0 count; when none exists, the first-entry label
            // shows the logged-in user as the person who will create it.
            if (memo != null)
            {
                cboMemo.Text = (memo.memo ?? "").Trim();
                lblSysIns.Text = "최초입력 [" + (memo.sys_insert ?? "").Trim() + " " + (memo.sanm ?? "").Trim() + "]";
                lblSysUpd.Text = "최종입력 [" + (memo.sys_update ?? "").Trim() + " " + (memo.lstsanm ?? "").Trim() + "]";
            }
            else
            {
                cboMemo.Text = "";
                lblSysIns.Text = "최초입력 [" + AppGlobals.SaCD + " " + AppGlobals.SaNm + "]";
                lblSysUpd.Text = "최종입력 [ ]";
            }

            // 명세 라인
            var lines = con.Query<LineRow>(
                @"SELECT t.jpcd_120 AS jpcd, j.eabarcode_020 AS barcode, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi,
                         t.gubun_120 AS gubun, t.cnt_120 AS cnt, t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.totqty_120 AS totqty,
                         t.sleaga_120 AS sleaga, t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap, t.vatgb_120 AS vatgb, t.memo_120 AS memo
                  FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120
                  WHERE t.saup_120=@SAUP AND t.ymd_120=@Y AND t.custcd_120=@C AND t.junno_120=@J
                  ORDER BY t.seq_120 ASC",
                new { SAUP = AppGlobals.SaupCd, Y = yr, C = custCd, J = junNo }).AsList();

            decimal famt = 0, fvat = 0, fhap = 0;
            foreach (var it in lines)
            {
                // Null money columns count as 0, both in the row display and in the slip totals
                // below.
                decimal amt = it.amt ?? 0, vat = it.vat ?? 0, hap = it.hap ?? 0;
                // Mono raises CellValueChanged for the cells of an added row; loading a line is not an edit to sync and save.
                _gridSyncing = true;
                // The finally block resets the flag even if Rows.Add throws, so later user edits
                // are not ignored.
                try
                {
                // The values are passed in the grid's column order: code, name, unit, danwi,
                // gubun, then counts, price, amount, VAT, total, VAT type and memo.
                dgv.Rows.Add((it.jpcd ?? "").Trim(), (it.jpnm ?? "").Trim(), (it.unit ?? "").Trim(),
                    (it.danwi ?? "").Trim(), GubunToUi(it.gubun), FmtN(it.cnt), FmtN(it.boxqty),
                    FmtN(it.eaqty), FmtN(it.totqty), FmtN2(it.sleaga ?? 0),
                    WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap),
                    (it.vatgb ?? "").Trim(), (it.memo ?? "").Trim());
                }
                finally { _gridSyncing = false; }
                // Slip totals add the stored amounts of each line; they are not recomputed from
                // quantity times price.
                famt += amt; fvat += vat; fhap += hap;
            }
            txtIbAmt.Text = WonInput.Fmt(famt);
            txtIbVat.Text = WonInput.Fmt(fvat);
            txtIbHap.Text = WonInput.Fmt(fhap);

            // ── 채권현황 ──
            var ym = yr.Substring(0, 6);
            // Opening balance is the customer's net (sales minus payments) less (purchases minus
            // payments) for the days of this month before the sales date. Because of GROUP BY, a
            // customer with no rows yields no result row rather than a NULL sum.
            decimal creDan = ScalarD(con, @"SELECT SUM((slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) -
                    (ibhap_320+ibbphap_320-ibcash_320-ibcard_320-ibbank_320-ibbill_320-ibhalin_320))
                 FROM WJ320 WHERE saup_320=@SP AND ymd_320 LIKE @M + '%' AND ymd_320<@Y AND custcd_320=@C GROUP BY custcd_320",
                new { SP = AppGlobals.SaupCd, M = ym, Y = yr, C = custCd });
            // Sales on the same date with a lower slip number count as part of the balance before
            // this slip.
            decimal curCu1 = ScalarD(con, @"SELECT SUM(hap_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120<@J GROUP BY custcd_120",
                new { SAUP = AppGlobals.SaupCd, Y = yr, C = custCd, J = junNo });
            // Payments on the same date and lower slip numbers, summed by kind; only kum and halin
            // are taken off the balance.
            var pay1 = con.QueryFirstOrDefault<PayRow>(
                @"SELECT SUM(kum_140) AS kum, SUM(cash_140) AS cash, SUM(card_140) AS card, SUM(bank_140) AS bank, SUM(halin_140) AS halin
                  FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140<@J GROUP BY custcd_140",
                new { SP = AppGlobals.SaupCd, Y = yr, C = custCd, J = junNo });
            // Example: opening 100,000 + earlier slips 50,000 − received 30,000 − discount 0 gives
            // a balance of 120,000 before this slip.
            decimal junJango = creDan + curCu1 - PayVal(pay1, "kum") - PayVal(pay1, "halin");
            txtJunJango.Text = WonInput.Fmt(junJango);

            // Same query as above but for this slip number only, giving this slip's sales total.
            decimal curCu2 = ScalarD(con, @"SELECT SUM(hap_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J GROUP BY custcd_120",
                new { SAUP = AppGlobals.SaupCd, Y = yr, C = custCd, J = junNo });
            // Payments recorded against this slip itself; their parts fill the cash, card, bank
            // and discount boxes.
            var pay2 = con.QueryFirstOrDefault<PayRow>(
                @"SELECT SUM(kum_140) AS kum, SUM(cash_140) AS cash, SUM(card_140) AS card, SUM(bank_140) AS bank, SUM(halin_140) AS halin
                  FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J GROUP BY custcd_140",
                new { SP = AppGlobals.SaupCd, Y = yr, C = custCd, J = junNo });
            txtCash.Text = WonInput.Fmt(PayVal(pay2, "cash"));
            txtCard.Text = WonInput.Fmt(PayVal(pay2, "card"));
            txtBank.Text = WonInput.Fmt(PayVal(pay2, "bank"));
            txtHal.Text = WonInput.Fmt(PayVal(pay2, "halin"));
            // Continuing the example, this slip's 40,000 sale with 10,000 received gives 120,000 +
            // 40,000 − 10,000 = 150,000 after the slip.
            decimal hunJango = junJango + curCu2 - PayVal(pay2, "kum") - PayVal(pay2, "halin");
            txtHunJango.Text = WonInput.Fmt(hunJango);

            // Sums bills of type '입금' still marked '미결재' whose check date is on or before the
            // sales date, for any slip.
            decimal bill = ScalarD(con, @"SELECT SUM(kum_150) FROM WJ150 WHERE saup_150=@SP AND custcd_150=@C AND chkymd_150<=@Y AND gbkum_150='입금' AND check_150='미결재'",
                new { SP = AppGlobals.SaupCd, C = custCd, Y = yr });
            txtBill.Text = WonInput.Fmt(bill);

            // The date is shown as yyyy-MM-dd by cutting the eight-digit string into 4, 2 and 2
            // characters.
            lblStatus.Text = $"  조회 완료 — 명세 {lines.Count:#,##0}건  /  {yr.Substring(0, 4)}-{yr.Substring(4, 2)}-{yr.Substring(6, 2)}  전표 {junNo}";
        }
        catch (Exception ex)
        {
            // Errors are both logged and shown; the screen keeps whatever parts were filled before
            // the failure.
            ErrorLogger.Log("frmDN1211.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // 신규 — 입력행 초기화
    private void ProNew()
    {
        // Clears the nineteen line-entry boxes, including the stock boxes and VAT type, but leaves
        // cboDanwi and the slip-level fields as they are.
        foreach (var t in new[] { txtJpNm, txtJpCd, txtBar, txtUnit, txtDanwi, txtLot, txtCnt, txtBoxQty, txtEaQty,
                txtTotQty, txtIbGa, txtEaGa, txtAmt, txtVat, txtHap, txtMemo, txtHunBox, txtHunEa, txtVatGb })
            t.Text = "";
        // Gubun goes back to its first item so a new line does not inherit the previous line's
        // type, such as a return.
        cboGubun.SelectedIndex = 0;
        txtJpNm.Focus();
    }

    // ---- 키 처리 ----
    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter searches by the typed name; SuppressKeyPress keeps the key from also reaching the
        // text box.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtJpNm.Text); return; }
        if (e.KeyCode == Keys.F5)
        {
            e.SuppressKeyPress = true; e.Handled = true; OpenJpList();
        }
    }

    /// <summary>
    /// Same keys as the name box: Enter searches with the code text, F5 opens the product list.
    /// </summary>
    private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtJpCd.Text); return; }
        if (e.KeyCode == Keys.F5) { e.SuppressKeyPress = true; e.Handled = true; OpenJpList(); }
    }

    // 상품목록 새 창 열기
    private void OpenJpList()
    {
        (MdiParent as frmMain)?.OpenMenuForm("FRMJPLIST", "상품목록");
    }

    /// <summary>
    /// A scanned barcode usually ends with Enter, which starts the same product search.
    /// </summary>
    private void txtBar_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtBar.Text); }
    }

    /// <summary>ENTER/바코드 → 상품검색 창 호출.</summary>
    private void DoJepumSearch(string kw)
    {
        // Price and first-shipment checks depend on the customer, so a product search needs a
        // customer first.
        if (txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("거래처를 먼저 선택하세요.", Text);
            txtCustNm.Focus();
            return;
        }
        // Whitespace-only input does nothing and leaves the fields unchanged.
        kw = (kw ?? "").Trim();
        if (kw.Length == 0) return;
        try
        {
            var custMg = (lblCustMg.Text ?? "").Trim();
            var r = JepumSearchHelper.Search(kw, txtCustCd.Text.Trim(), "매출처", custMg, "거래",
                (cboDanGb.Text ?? "").Trim(), this, false);
            // A null result (no match or cancelled lookup) clears only the code and puts the
            // cursor back on the name for retyping.
            if (r == null)
            {
                txtJpCd.Text = ""; txtJpNm.Focus(); txtJpNm.SelectAll(); return;
            }
            txtJpCd.Text = r.JpCd;
            txtJpNm.Text = r.JpNm;
            txtUnit.Text = r.Unit;
            txtDanwi.Text = r.Danwi;
            txtBar.Text = r.EaBarcode;
            txtCnt.Text = FmtN(r.BoxCnt);
            cboDanwi.Text = "EA";
            txtVatGb.Text = (r.VatGb ?? "").Trim();
            // A tax-exempt customer overrides the product's VAT type, so every line for that
            // customer is priced as exempt.
            if (_custVat == "면세") txtVatGb.Text = "면세";
            // The four loads run in this order after the product fields are filled; each one logs
            // its own errors, so one failure does not stop the rest.
            LoadLot(r.JpCd);
            CheckFirstShip(r.JpCd, custMg);
            LoadCurJaego(r.JpCd);
            var dg = LoadDanga(txtCustCd.Text.Trim(), r.JpCd, (cboDanGb.Text ?? "").Trim());
            txtIbGa.Text = FmtN2(dg.IbEaGa);
            txtEaGa.Text = FmtN2(dg.EaGa);
            txtBoxQty.Focus();
            txtBoxQty.SelectAll();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.DoJepumSearch", ex); }
    }

    /// <summary>
    /// Writes the product's lot text, or empty when the product is missing or the function returns
    /// NULL.
    /// </summary>
    private void LoadLot(string jpcd)
    {
        try
        {
            using var con = DbHelper.GetMainConnection();
            txtLot.Text = (con.ExecuteScalar<string>(
                "SELECT dbo.fnGetSearch('0000','L',lot_020) FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? "").Trim();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.LoadLot", ex); }
    }

    /// <summary>
    /// Shows a notice when the customer has never been given this product before. The table checked
    /// depends on the customer's management type.
    /// </summary>
    private void CheckFirstShip(string jpcd, string custMg)
    {
        try
        {
            var custCd = txtCustCd.Text.Trim();
            if (custCd.Length == 0 || jpcd.Length == 0) return;
            string sql;
            switch ((custMg ?? "").Trim())
            {
                case "직판":
                    sql = "SELECT COUNT(*) FROM WJ060 WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J"; break;
                case "영업":
                case "중상":
                    sql = "SELECT COUNT(*) FROM WJ061 WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J"; break;
                // Customers of any other management type skip the check without a message.
                default: return;
            }
            using var con = DbHelper.GetMainConnection();
            // COUNT(*) always returns a row; the null fallback only applies if ExecuteScalar
            // yields null.
            int cnt = con.ExecuteScalar<int?>(sql, new { SAUP = AppGlobals.SaupCd, C = custCd, J = jpcd }) ?? 0;
            if (cnt <= 0)
                MessageBox.Show("처음 출고되는 상품입니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.CheckFirstShip", ex); }
    }

    /// <summary>
    /// Returns the buying price (the product's A-tier EA price) and the selling EA price. On
    /// failure the fields not yet set keep their initial values, so the caller still gets a result.
    /// </summary>
    private DangaResult LoadDanga(string custCd, string jpcd, string dangb)
    {
        var r = new DangaResult();
        try
        {
            using var con = DbHelper.GetMainConnection();
            // 매입 단가 — WJ020 A단가
            var aga = con.QueryFirstOrDefault<AGaRow>(
                "SELECT eagaa_020 AS aeaga, boxgaa_020 AS aboxga FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd });
            if (aga != null)
                r.IbEaGa = aga.aeaga ?? 0;
            // 특별단가 — WJ060
            var spc = con.QueryFirstOrDefault<SpecialPriceRow>(
                "SELECT boxga_060 AS boxga, eaga_060 AS eaga FROM WJ060 WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                new { SAUP = AppGlobals.SaupCd, C = custCd, J = jpcd });
            // A customer special price of 0 or no WJ060 row both mean no special price, so the
            // price tier is used instead.
            decimal spcEaGa = spc?.eaga ?? 0;
            if (spcEaGa == 0)
            {
                // Example: price tier "c" gives the column eagac_020; an invalid tier returns null
                // and the selling price stays 0.
                var eaCol = DangbCol(dangb, "ea");
                if (eaCol != null)
                    spcEaGa = con.ExecuteScalar<decimal?>("SELECT " + eaCol + " FROM WJ020 WHERE jpcd_020=@J",
                        new { J = jpcd }) ?? 0;
            }
            r.EaGa = spcEaGa;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.LoadDanga", ex); }
        return r;
    }

    /// <summary>
    /// Builds a WJ020 price column name that goes straight into SQL text. Only a single letter A to
    /// H is accepted, so eight column names per kind are possible, and anything else returns null.
    /// </summary>
    private static string? DangbCol(string dangb, string kind)
    {
        var g = (dangb ?? "").Trim().ToUpper();
        if (g.Length != 1 || "ABCDEFGH".IndexOf(g) < 0) return null;
        return kind + "ga" + g.ToLower() + "_020";
    }

    // 현재고 — 센터별 당월 초~매출일 재고, 박스/낱개 = 재고수량/입수
    private void LoadCurJaego(string jpcd)
    {
        try
        {
            // Day "00" makes the start key sort before every real date of the month, so BETWEEN
            // covers the first of the month up to the accounting end date.
            var yr = txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + "00";
            var acEnd = CurAcYmd();
            var center = CodeOf(cboCenterCd);
            using var con = DbHelper.GetMainConnection();
            // Sums the center's stock movements for this product in that range, keeping the pack
            // count with the sum; a pack count of 0 or less is read as 1.
            var jj = con.QueryFirstOrDefault<JaegoRow>(
                @"SELECT CASE WHEN cnt_020<=0 THEN 1 ELSE cnt_020 END AS ibsu, SUM(eahun_310) AS junea
                  FROM WJ310, WJ020
                  WHERE saup_310=@SAUP AND ymd_310 BETWEEN @G AND @A AND jpcd_310=@J
                    AND center_310=@C AND jpcd_310=jpcd_020
                  GROUP BY cnt_020",
                new { SAUP = AppGlobals.SaupCd, G = yr, A = acEnd, J = jpcd, C = center });
            decimal box = 0, ea = 0;
            if (jj != null)
            {
                decimal ibsu = jj.ibsu ?? 1, junea = jj.junea ?? 0;
                // Example: 25 units with 12 per box gives 2 boxes and 1 loose. Truncate rounds
                // toward zero, so −25 gives −2 and −1. A pack count of 1 puts the whole quantity
                // in boxes.
                if (ibsu != 1 && ibsu != 0)
                {
                    box = Math.Truncate(junea / ibsu);
                    ea = junea - box * ibsu;
                }
                else { box = junea; ea = 0; }
            }
            txtHunBox.Text = FmtN(box);
            txtHunEa.Text = FmtN(ea);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.LoadCurJaego", ex); }
    }

    /// <summary>
    /// Enter on the pack count only moves on; the total is recomputed when the box count is
    /// confirmed.
    /// </summary>
    private void txtCnt_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            txtBoxQty.Focus();
            txtBoxQty.SelectAll();
        }
    }

    /// <summary>
    /// F3 goes back to the product name; Enter confirms the box count and recomputes the total.
    /// </summary>
    private void txtBoxQty_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        CalcFromBoxEa();
        txtEaQty.Focus();
        txtEaQty.SelectAll();
    }

    /// <summary>
    /// F3 goes back to the box count; Enter recomputes the total and moves on to the total
    /// quantity.
    /// </summary>
    private void txtEaQty_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtBoxQty.Focus(); txtBoxQty.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        CalcFromBoxEa();
        txtTotQty.Focus();
        txtTotQty.SelectAll();
    }

    /// <summary>
    /// Enter splits the typed total into boxes and loose units and also prices the line.
    /// </summary>
    private void txtTotQty_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtEaQty.Focus(); txtEaQty.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        CalcFromTot();
        txtEaGa.Focus();
        txtEaGa.SelectAll();
    }

    /// <summary>박스+낱개 → 총수량 (반품은 부호 반전).</summary>
    private void CalcFromBoxEa()
    {
        // Absolute values let the user type counts without a sign; the sign comes only from gubun.
        // Example: 12 per box, 2 boxes, 3 loose gives 27, or −2, −3 and −27 for a return.
        decimal cnt = NumOf(txtCnt), box = Math.Abs(NumOf(txtBoxQty)), ea = Math.Abs(NumOf(txtEaQty));
        decimal tot = cnt * box + ea;
        if (GubunText() == "반품") { box = -box; ea = -ea; tot = -tot; }
        txtBoxQty.Text = FmtN(box);
        txtEaQty.Text = FmtN(ea);
        txtTotQty.Text = FmtN(tot);
    }

    /// <summary>총수량 → 박스/낱개 분해.</summary>
    private void CalcFromTot()
    {
        // The total is read as positive here and signed again below, so retyping a negative total
        // does not flip it twice.
        decimal cnt = NumOf(txtCnt), tot = Math.Abs(NumOf(txtTotQty));
        decimal box, ea;
        // A pack count of 0 or 1 has no box unit, so the whole total counts as loose units.
        // Example: 27 with 12 per box gives 2 boxes and 3 loose.
        if (cnt <= 1) { box = 0; ea = tot; }
        else { box = Math.Floor(tot / cnt); ea = tot % cnt; }
        var gb = GubunText();
        if (gb == "반품") { box = -box; ea = -ea; tot = -tot; }
        txtBoxQty.Text = FmtN(box);
        txtEaQty.Text = FmtN(ea);
        txtTotQty.Text = FmtN(tot);

        // 금액 — 과세면 공급가=합/1.1, 부가세=합-공급가
        decimal ga = NumOf(txtEaGa);
        // tot is already signed, so a return line gets negative amounts.
        SplitSaleAmount(gb, txtVatGb.Text, tot * ga, out var amt, out var vat, out var hap);
        txtAmt.Text = WonInput.Fmt(amt);
        txtVat.Text = WonInput.Fmt(vat);
        txtHap.Text = WonInput.Fmt(hap);
    }

    /// <summary>
    /// Enter prices the line from total quantity and unit price, then jumps to memo; F3 goes back
    /// to the total.
    /// </summary>
    private void txtEaGa_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtTotQty.Focus(); txtTotQty.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        CalcAmount();
        txtMemo.Focus();
    }

    /// <summary>
    /// A typed supply amount does not change VAT; only the total is rebuilt from the two boxes.
    /// </summary>
    private void txtAmt_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        // 공급가 입력 → 합 재계산
        txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
        txtVat.Focus();
        txtVat.SelectAll();
    }

    /// <summary>
    /// Same as for the supply amount: VAT entered by hand is kept and the total becomes supply plus
    /// VAT.
    /// </summary>
    private void txtVat_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
        txtMemo.Focus();
    }

    /// <summary>
    /// Enter on the total adds the line as it stands, without recomputing it from quantity and
    /// price.
    /// </summary>
    private void txtHap_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; AddLineToGrid(); }
    }

    private void txtMemo_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter adds the line; F3 goes back to the unit price.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; AddLineToGrid(); return; }
        if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            txtEaGa.Focus();
            txtEaGa.SelectAll();
        }
    }

    /// <summary>공급가·부가세 산출.
    /// 금액 없는 구분이면 모두 0 / 과세면 공급가=합계/1.1·부가세=합−공급가, 면세면 부가세=0</summary>
    private static void SplitSaleAmount(string gub, string vatgb, decimal hapIn, out decimal amt, out decimal vat, out decimal hap)
    {
        // Gubun values that carry no amount set all three outputs to zero, whatever the quantity
        // and price.
        if (IsZeroGubun(gub)) { amt = 0; vat = 0; hap = 0; return; }
        // The total is rounded to won first, and the supply and VAT parts are derived from that
        // rounded total.
        hap = QtyRule.Won(hapIn);
        if ((vatgb == null ? "" : vatgb.Trim()) == "과세")
        {
            // Example: a total of 11,000 gives supply 11,000 / 1.1 = 10,000 and VAT 1,000. Taking
            // VAT as the remainder keeps supply plus VAT equal to the total after rounding.
            amt = QtyRule.Won(hap / 1.1m);
            vat = hap - amt;
        }
        else
        {
            amt = hap;
            vat = 0;
        }
    }

    /// <summary>공급가·부가세·합계 재계산.</summary>
    private void CalcAmount()
    {
        // Uses the total already in its box, with its sign, so Enter on the unit price prices
        // returns as negative.
        decimal qty = NumOf(txtTotQty), ga = NumOf(txtEaGa);
        SplitSaleAmount(GubunText(), txtVatGb.Text, qty * ga, out var amt, out var vat, out var hap);
        txtAmt.Text = WonInput.Fmt(amt);
        txtVat.Text = WonInput.Fmt(vat);
        txtHap.Text = WonInput.Fmt(hap);
    }
}
