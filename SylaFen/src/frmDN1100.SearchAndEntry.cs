/*
 * Loads and edits one purchase voucher, identified by business unit, date, supplier code and
 * voucher number. ProSearch reads the voucher's header, memo and detail lines into the grid, then
 * works out running balances from the ledger, payment and promissory tables. DoJepumSearch fills
 * the item-entry boxes for a chosen product, with current stock from LoadCurJaego and unit prices
 * from LoadDanga. The Enter-key handlers then walk through the quantity and price boxes: they make
 * quantities negative for returns, fill empty prices, recalculate amounts and move focus according
 * to _qtyRule. The prices that the product search caches in _curBoxGa and _curEaGa are the values
 * later written back into empty price boxes.
 */
using System;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen;

/// <summary>
/// 매입등록현황 (frmDN1100) — 매입 전표 등록.
/// </summary>
public partial class frmDN1100 : Form
{
    private void ProSearch()
    {
        string ymd = CurAcYmd();
        string custCd = txtCustCd.Text.Trim();
        // The voucher number comes from the combo text through Conversion.Val, so non-numeric text
        // gives 0 and "3.6" rounds to 4. With no supplier code the search returns silently,
        // without a status message.
        int junNo = (int)Math.Round(Conversion.Val(cboJunNo.Text.Trim()));
        if (custCd.Length == 0) return;
        if (!IsYmd8(ymd))
        {
            lblStatus.Text = "  매입일을 확인하세요 (YYYY/MM/DD)";
            return;
        }

        try
        {
            // The grid is emptied and _gridSyncing raised before any query runs. The finally block
            // lowers the flag and restores layout and cursor even when a query throws.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            _gridSyncing = true;

            using var conn = DbHelper.GetMainConnection();

            // Header values come from the first matching line row, with no ORDER BY, so they are
            // expected to be the same on every line of the voucher. With no rows the three combos
            // keep their previous selection and only the round text is cleared.
            var hdr = conn.QueryFirstOrDefault<HdrRow>(
                @"SELECT TOP 1 sacd_110 AS sacd, center_110 AS center, buse_110 AS buse, chasu_110 AS chasu
                    FROM WJ110 WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C AND junno_110=@J",
                new { S = SAUP, Y = ymd, C = custCd, J = junNo });
            if (hdr != null)
            {
                SelectByCode(cboSaCd, _saMap, hdr.sacd);
                SelectByCode(cboCenterCd, _centerMap, hdr.center);
                SelectByCode(cboBuseCd, _buseMap, hdr.buse);
                cboChasu.Text = hdr.chasu?.ToString() ?? "";
            }
            else
            {
                cboChasu.Text = "";
            }

            // 전표메모
            var mm = conn.QueryFirstOrDefault<MemoRow>(
                @"SELECT memo_1101 AS memo, sys_insert, dbo.fnGetSearch(@S,'사원명',sys_user) AS sanm,
                        sys_update, dbo.fnGetSearch(@S,'사원명',sys_delete) AS lstsanm, ymdseq_1101 AS ymdseq
                    FROM WJ1101 WHERE saup_1101=@S AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J AND delchk_1101=0",
                new { S = SAUP, Y = ymd, C = custCd, J = junNo });
            // Only memo rows not flagged deleted are read. When none exists, the first-input label
            // shows the logged-in user as the one who will create the voucher.
            if (mm != null)
            {
                cboMemo.Text = (mm.memo ?? "").Trim();
                txtYmdSeq.Text = mm.ymdseq?.ToString() ?? "";
                lblSysIns.Text = "최초입력 [" + (mm.sys_insert ?? "").Trim() + " " + (mm.sanm ?? "").Trim() + "]";
                lblSysUpd.Text = "최종입력 [" + (mm.sys_update ?? "").Trim() + " " + (mm.lstsanm ?? "").Trim() + "]";
            }
            else
            {
                cboMemo.Text = "";
                txtYmdSeq.Text = "";
                lblSysIns.Text = "최초입력 [" + AppGlobals.SaCD + " " + AppGlobals.SaNm + "]";
                lblSysUpd.Text = "최종입력 [ ]";
            }

            // 기존 명세 라인
            var lines = conn.Query<LineRow>(
                @"SELECT t.jpcd_110 AS jpcd, j.eabarcode_020 AS barcode, j.jpnm_020 AS jpnm, j.unit_020 AS unit,
                       CASE WHEN t.boxqty_110<>0 THEN 'BOX' ELSE 'EA' END AS danwi, t.gubun_110 AS gubun, t.cnt_110 AS cnt,
                       t.boxqty_110 AS boxqty, t.eaqty_110 AS eaqty, t.boxga_110 AS boxga, t.eaga_110 AS eaga,
                       t.amt_110 AS amt, t.vat_110 AS vat, t.hap_110 AS hap, j.vat_020 AS vatgb, t.memo_110 AS memo
                   FROM WJ110 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_110
                  WHERE t.saup_110=@S AND t.ymd_110=@Y AND t.custcd_110=@C AND t.junno_110=@J
                  ORDER BY t.seq_110 ASC",
                new { S = SAUP, Y = ymd, C = custCd, J = junNo }).AsList();

            // The unit column shows BOX when a line has a box quantity, otherwise EA. The three
            // totals are summed from the stored line amounts, not recomputed from quantity and
            // price, and a null amount counts as 0.
            decimal ibAmt = 0, ibVat = 0, ibHap = 0;
            foreach (var x in lines)
            {
                decimal amt = x.amt ?? 0, vat = x.vat ?? 0, hap = x.hap ?? 0;
                int idx = dgv.Rows.Add(
                    SS(x.jpcd), SS(x.jpnm), SS(x.unit), SS(x.danwi), SS(x.gubun),
                    FmtN(x.cnt), FmtN(x.boxqty), FmtN(x.eaqty), FmtN(x.boxga), FmtN(x.eaga),
                    WonInput.Fmt(amt), WonInput.Fmt(vat), WonInput.Fmt(hap),
                    SS(x.vatgb), SS(x.memo));
                SetGridTot(dgv.Rows[idx]);
                ibAmt += amt; ibVat += vat; ibHap += hap;
            }
            txtIbAmt.Text = WonInput.Fmt(ibAmt);
            txtIbVat.Text = WonInput.Fmt(ibVat);
            txtIbHap.Text = WonInput.Fmt(ibHap);

            // 매입잔액(당월 전일까지) + (당일 이전 전표 합 - 결제) == 이전잔액
            string m = ymd.Substring(0, 6);
            // Using the YYYYMM prefix as the lower bound works because every 8-digit date of that
            // month compares greater than its 6-character prefix as a string. That covers day 01
            // up to the day before the voucher date. GROUP BY means no row at all comes back when
            // nothing matches, rather than a NULL sum.
            decimal mB = ScalarD(conn,
                @"SELECT SUM(ibhap_320 + ibbphap_320 - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320)
                  FROM WJ320 WHERE saup_320=@S AND ymd_320>=@MS AND ymd_320<@Y AND custcd_320=@C GROUP BY custcd_320",
                new { S = SAUP, MS = m, Y = ymd, C = custCd });
            // Vouchers earlier on the same day, those with lower numbers, are added on top of the
            // month-to-date figure.
            decimal mA = ScalarD(conn,
                @"SELECT SUM(hap_110) FROM WJ110 WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C AND junno_110<@J GROUP BY custcd_110",
                new { S = SAUP, Y = ymd, C = custCd, J = junNo });
            // QueryFirstOrDefault gives null here when no earlier payment exists, and PayVal is
            // called with that value as it is.
            var pBefore = conn.QueryFirstOrDefault<PayRow>(
                @"SELECT SUM(kum_130) AS kum, SUM(cash_130) AS cash, SUM(card_130) AS card, SUM(bank_130) AS bank, SUM(halin_130) AS halin
                  FROM WJ130 WHERE saup_130=@S AND ymd_130=@Y AND custcd_130=@C AND junno_130<@J GROUP BY custcd_130",
                new { S = SAUP, Y = ymd, C = custCd, J = junNo });
            // Previous balance = month-to-date balance + same-day earlier voucher totals − their
            // payments − their discounts. For example, 500,000 + 120,000 − 200,000 − 20,000 =
            // 400,000.
            decimal junJango = mB + mA - PayVal(pBefore, "kum") - PayVal(pBefore, "halin");
            txtJunJango.Text = WonInput.Fmt(junJango);

            // 전표 합계
            decimal mCur = ScalarD(conn,
                @"SELECT SUM(hap_110) FROM WJ110 WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C AND junno_110=@J GROUP BY custcd_110",
                new { S = SAUP, Y = ymd, C = custCd, J = junNo });
            var pCur = conn.QueryFirstOrDefault<PayRow>(
                @"SELECT SUM(kum_130) AS kum, SUM(cash_130) AS cash, SUM(card_130) AS card, SUM(bank_130) AS bank, SUM(halin_130) AS halin
                  FROM WJ130 WHERE saup_130=@S AND ymd_130=@Y AND custcd_130=@C AND junno_130=@J GROUP BY custcd_130",
                new { S = SAUP, Y = ymd, C = custCd, J = junNo });
            // These payment boxes show only what was paid against this voucher number, not the
            // earlier ones.
            txtCash.Text = WonInput.Fmt(PayVal(pCur, "cash"));
            txtCard.Text = WonInput.Fmt(PayVal(pCur, "card"));
            txtBank.Text = WonInput.Fmt(PayVal(pCur, "bank"));
            txtHal.Text = WonInput.Fmt(PayVal(pCur, "halin"));

            // The current balance carries the previous one forward. For example, 400,000 + this
            // voucher 80,000 − paid 50,000 − discount 0 = 430,000.
            decimal hunJango = junJango + mCur - PayVal(pCur, "kum") - PayVal(pCur, "halin");
            txtHunJango.Text = WonInput.Fmt(hunJango);

            // 미결재 약속금액 합계
            decimal bill = ScalarD(conn,
                @"SELECT SUM(kum_150) FROM WJ150 WHERE saup_150=@S AND custcd_150=@C AND chkymd_150<=@Y AND gbkum_150='입금' AND check_150='미결재'",
                new { S = SAUP, C = custCd, Y = ymd });
            // Unlike the other figures, this total has no start date: every unsettled incoming
            // promise dated on or before the voucher date is counted.
            txtBill.Text = WonInput.Fmt(bill);

            // The entry line is cleared after loading, so a product from the previously shown
            // voucher does not remain in the item boxes.
            ClearItemEntry();
            // The date is cut into YYYY-MM-DD by position, which relies on ymd having already
            // passed IsYmd8.
            lblStatus.Text = $"{$"  조회 완료 — 명세 {lines.Count:#,##0}건  /  {ymd.Substring(0,4)}-{ymd.Substring(4,2)}-{ymd.Substring(6,2)}"}  전표 {junNo}";
        }
        catch (Exception ex)
        {
            // Errors are logged and shown. The grid and boxes keep whatever was filled before the
            // failing query.
            ErrorLogger.Log("frmDN1100.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            _gridSyncing = false;
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private void ProNew()
    {
        // Starting a new item only clears the entry boxes and cached prices; grid and voucher
        // totals stay as they are.
        ClearItemEntry();
        txtJpNm.Focus();
    }

    private void ClearItemEntry()
    {
        foreach (var tb in new[] { txtJpNm, txtJpCd, txtBar, txtUnit, txtDanwi, txtLot, txtCnt, txtBoxQty,
                txtEaQty, txtTotQty, txtBoxGa, txtEaGa, txtIbGa, txtAmt, txtVat, txtHap, txtMemo,
                txtHunBox, txtHunEa, txtVatGb })
            tb.Text = "";
        // The cached prices go back to 0, so FillPricesIfEmpty writes 0 until the next product
        // search loads new ones.
        _curBoxGa = 0;
        _curEaGa = 0;
    }

    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter searches within the supplier's management class. F5 searches the whole product
        // master and is also marked handled so the key goes no further.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtJpNm.Text, false); }
        else if (e.KeyCode == Keys.F5) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(txtJpNm.Text, true); }
    }

    private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtJpCd.Text, false); }
        else if (e.KeyCode == Keys.F5) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(txtJpCd.Text, true); }
    }

    /// <summary>이 화면에서 상품목록(FRMJPLIST) 바로 열기.</summary>
    private void OpenJpList()
        => (MdiParent as frmMain)?.OpenMenuForm("FRMJPLIST", "상품목록");

    /// <summary>
    /// The barcode box reacts only to Enter, so it always searches with the supplier's management
    /// class.
    /// </summary>
    private void txtBar_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtBar.Text, false); }
    }

    /// <summary>
    /// 매입처의 관리구분으로 상품 검색·선택 (JepumSearchHelper).
    /// 빈 검색어는 조회 생략, F5 + 빈 검색어 = 상품목록 열기. allMaster면 관리구분 없이 검색.
    /// 선택 후: 수량·단가·금액 칸 지움 → 상품 정보 표시 → 현재고 계산 → 단가 로드 → 수량 입력 칸으로 이동.
    /// 선택 취소 시 상품코드를 비우고 상품명 칸으로 돌아감.
    /// </summary>
    private void DoJepumSearch(string kw, bool allMaster = false)
    {
        // A supplier is required because the search filters by supplier and the prices later
        // depend on it.
        if (txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("매입처를 먼저 선택하세요.", Text);
            txtCustNm.Focus();
            return;
        }
        kw = (kw ?? "").Trim();
        if (kw.Length == 0)
        {
            if (allMaster) OpenJpList(); // F5 빈 검색어 = 상품목록 바로 열기
            return;
        }
        try
        {
            // An empty management class is what removes the class filter for the F5 search.
            string custMg = allMaster ? "" : lblCustMg.Text.Trim();
            var r = JepumSearchHelper.Search(kw, txtCustCd.Text.Trim(), "매입처", custMg,
                "전체", cboDanGb.Text.Trim(), this);
            if (r == null)
            {
                // 선택 없음 → 상품코드 비움 후 상품명으로 커서
                txtJpCd.Text = "";
                txtJpNm.Focus();
                txtJpNm.SelectAll();
                return;
            }

            // ── 현재 상품 칸 지움 ──
            foreach (var tb in new[] { txtBoxQty, txtEaQty, txtTotQty, txtBoxGa, txtEaGa,
                    txtAmt, txtVat, txtHap })
                tb.Text = "";

            // ── 상품 정보 ──
            txtJpCd.Text = r.JpCd;
            txtJpNm.Text = r.JpNm;
            txtUnit.Text = r.Unit;
            txtDanwi.Text = r.Danwi;
            txtBar.Text = r.EaBarcode;
            // The previous product's quantity, price and amount boxes were blanked just above, so
            // none of them carry over to the new product.
            txtCnt.Text = FmtN(r.BoxCnt); // 입수량
            cboDanwi.Text = "EA";
            txtVatGb.Text = (r.VatGb ?? "").Trim();

            // Stock is looked up before prices, and its boxes are filled even if price loading
            // later fails.
            LoadCurJaego(r.JpCd); // 현재고 확인

            // 단가 로드 — case·낱개 따로
            var d = LoadDanga(txtCustCd.Text.Trim(), r.JpCd, cboDanGb.Text.Trim());
            _curBoxGa = d.BoxGa; // 비어 있는 단가 칸은 여기서 다시 채움
            _curEaGa = d.EaGa;
            txtIbGa.Text = FmtN2(d.IbEaGa); // 낱개 입고단가(참고)

            // Under rule '2' prices are filled later, one side at a time, by ApplyBoxEaPrices once
            // quantities are known. Under other rules both price boxes are pre-filled here.
            if (_qtyRule != '2') FillPricesIfEmpty();

            if (NumOf(txtCnt) <= 0) txtCnt.Text = "1"; // 입수량이 0 이하면 1

            // By this point the pack count is at least 1, and QtyCursorRule.First reads it to pick
            // the first quantity box.
            FocusSlot(QtyEntryBox(), true);
        }
        catch (Exception ex)
        {
            // Failures are only logged, so focus stays where it was and the boxes may be partly
            // filled.
            ErrorLogger.Log("frmDN1100.DoJepumSearch", ex);
        }
    }

    /// <summary>수량 입력 규칙에 따른 첫 수량 입력 칸.</summary>
    private Control QtyEntryBox() => SlotCtl(QtyCursorRule.First(_qtyRule, _custDanwi, NumOf(txtCnt)));

    /// <summary>수량 칸 식별자 → 컨트롤.</summary>
    private Control SlotCtl(QtySlot s) => s switch
    {
        QtySlot.BoxQty => txtBoxQty,
        QtySlot.EaQty => txtEaQty,
        QtySlot.TotQty => txtTotQty,
        QtySlot.BoxGa => txtBoxGa,
        QtySlot.EaGa => txtEaGa,
        QtySlot.Amt => txtAmt,
        _ => txtMemo
    };

    /// <summary>
    /// 수량 입력 규칙에 따른 다음 칸으로 커서 이동.
    /// 공급가액 칸이 포커스 불가이거나 읽기전용이면 메모로 간다.
    /// </summary>
    private void FocusNext(QtySlot from)
    {
        // The next slot depends on the quantity rule and the supplier's unit. Any slot not listed
        // in SlotCtl falls to the memo box.
        QtySlot next = QtyCursorRule.Next(_qtyRule, _custDanwi, from);
        if (next == QtySlot.Amt && (!CanFocus(txtAmt) || txtAmt.ReadOnly))
            next = QtySlot.Memo; // 공급가액 포커스 불가/읽기전용 → 메모로
        if (next == QtySlot.Memo) { txtMemo.Focus(); return; }
        FocusSlot(SlotCtl(next), true);
    }

    /// <summary>
    /// 상품 단가 로드 — case·낱개 단가 따로.
    /// 거래처 특별단가(WJ070) 우선, 0이면 단가구분에 따른 WJ020 단가 열에서 가져옴.
    /// 낱개 입고단가와 A단가(case)도 함께 반환.
    /// </summary>
    private DangaResult LoadDanga(string custCd, string jpcd, string dangb)
    {
        // The result starts at zero and is returned even after a caught exception, so a failed
        // load gives zero prices rather than an error.
        var r = new DangaResult();
        try
        {
            using var conn = DbHelper.GetMainConnection();

            // A단가(낱개·case)
            var a = conn.QueryFirstOrDefault<AGaRow>(
                "SELECT eagaa_020 AS aeaga, boxgaa_020 AS aboxga FROM WJ020 WHERE jpcd_020=@J",
                new { J = jpcd });
            // IbEaGa and ABoxGa always come from the A price columns, whatever dangb is.
            if (a != null)
            {
                r.IbEaGa = a.aeaga ?? 0;
                r.ABoxGa = a.aboxga ?? 0;
            }

            // 거래처 특별단가(WJ070) 우선, 0이면 단가구분 열 값으로 폴백
            var sp = conn.QueryFirstOrDefault<SpecialPriceRow>(
                "SELECT boxga_070 AS boxga, eaga_070 AS eaga FROM WJ070 WHERE saup_070=@S AND custcd_070=@C AND jpcd_070=@J",
                new { S = SAUP, C = custCd, J = jpcd });
            // Case and piece prices fall back separately. A special case price of 12,000 with
            // piece price 0 and dangb "c" keeps 12,000 and reads the piece price from eagac_020. A
            // missing special-price row counts as 0 for both.
            decimal box = sp?.boxga ?? 0, ea = sp?.eaga ?? 0;
            if (box == 0)
            {
                // The column name is put into the SQL text directly. It is built only from
                // "box"/"ea" and one letter A to H, so it names one of WJ020's price columns.
                string? dbox = DangbCol(dangb, "box");
                if (dbox != null)
                    box = conn.ExecuteScalar<decimal?>($"SELECT {dbox} FROM WJ020 WHERE jpcd_020=@J",
                        new { J = jpcd }) ?? 0;
            }
            if (ea == 0)
            {
                string? dea = DangbCol(dangb, "ea");
                if (dea != null)
                    ea = conn.ExecuteScalar<decimal?>($"SELECT {dea} FROM WJ020 WHERE jpcd_020=@J",
                        new { J = jpcd }) ?? 0;
            }

            r.BoxGa = box;
            r.EaGa = ea;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1100.LoadDanga", ex);
        }
        return r;
    }

    /// <summary>단가구분 정규화: A..H 한 글자만 허용, 그 외는 'A'.</summary>
    private static string NormDangb(string dangb)
    {
        // Case and spaces are folded: " b" gives "B", while "AB", "Z" or empty all give "A".
        string d = (dangb ?? "").Trim().ToUpper();
        return d.Length != 1 || "ABCDEFGH".IndexOf(d) < 0 ? "A" : d;
    }

    /// <summary>
    /// 단가구분(NormDangb) + 단가종류(box/ea) → WJ020 단가 열 이름 (예: boxgaa_020, eagab_020).
    /// </summary>
    private static string? DangbCol(string dangb, string kind)
    {
        string n = NormDangb(dangb);
        // For example, ("c","ea") gives "eagac_020" and ("","box") gives "boxgaa_020".
        return kind + "ga" + n.ToLower() + "_020";
    }

    /// <summary>당월 수불로 현재고(case·낱개) 계산.</summary>
    private void LoadCurJaego(string jpcd)
    {
        try
        {
            // Day "00" as the start date makes BETWEEN cover day 01 through the accounting date of
            // the month typed in the year and month boxes.
            string jYmd = txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + "00";
            string acYmd = CurAcYmd();
            using var conn = DbHelper.GetMainConnection();
            // A pack count of 0 or less is read as 1, so the division below never uses a zero
            // divisor.
            var r = conn.QueryFirstOrDefault<JaegoRow>(
                @"SELECT CASE WHEN cnt_020<=0 THEN 1 ELSE cnt_020 END AS ibsu, SUM(eahun_310) AS junea
                   FROM WJ310, WJ020 WHERE saup_310=@SAUP AND ymd_310 BETWEEN @G AND @A AND jpcd_310=@J AND jpcd_310=jpcd_020 GROUP BY cnt_020",
                new { SAUP, G = jYmd, A = acYmd, J = jpcd });
            decimal hunBox = 0, hunEa = 0, ibsu = 0, junEa = 0;
            if (r != null)
            {
                ibsu = r.ibsu ?? 1;
                junEa = r.junea ?? 0;
                // For example, 53 pieces at 12 per case gives 4 cases and 5 pieces. Truncate
                // rounds toward zero, so -13 pieces gives -1 case and -1 piece. With a pack count
                // of 1 the whole stock shows as cases, and with no movement row both boxes show 0.
                if (ibsu > 1) { hunBox = Math.Truncate(junEa / ibsu); hunEa = junEa - hunBox * ibsu; }
                else { hunBox = junEa; hunEa = 0; }
            }
            txtHunBox.Text = FmtN(hunBox);
            txtHunEa.Text = FmtN(hunEa);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1100.LoadCurJaego", ex);
        }
    }

    private void txtCnt_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter in the pack-count box always goes to the case-quantity box, without consulting
        // QtyCursorRule.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtBoxQty.Focus(); txtBoxQty.SelectAll(); }
    }

    private void txtBoxQty_KeyDown(object sender, KeyEventArgs e)
    {
        // F3 steps back to the product name box for a new search.
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        string gbX = GubunText();
        // The sign is set by the line type, not by what was typed. On a normal line "-3" becomes
        // 3, and on a return (반품) 3 becomes -3.
        decimal bx = Math.Abs(NumOf(txtBoxQty));
        decimal ea = Math.Abs(NumOf(txtEaQty));
        if (gbX == "반품") { bx = -bx; ea = -ea; }
        txtBoxQty.Text = FmtN(bx);
        txtEaQty.Text = FmtN(ea);
        // Under rule '2', ApplyBoxEaPrices already ends with CalcAmount, so the amount is
        // calculated twice on that path.
        if (_qtyRule == '2') ApplyBoxEaPrices(); else FillPricesIfEmpty();
        CalcAmount();
        FocusNext(QtySlot.BoxQty);
    }

    /// <summary>
    /// 수량이 있는 쪽(case·낱개)의 단가 채움: 증정이면 0, 단가가 비어 있으면 LoadDanga 값,
    /// 수량이 없으면 단가 0. 필요 시 단가를 다시 로드한 뒤 금액 계산.
    /// </summary>
    private void ApplyBoxEaPrices()
    {
        // On gift (증정) lines both prices are forced to "0".
        string g = GubunText();
        bool hasBox = NumOf(txtBoxQty) != 0, hasEa = NumOf(txtEaQty) != 0;
        bool needBox = hasBox && g != "증정" && NumOf(txtBoxGa) == 0;
        bool needEa = hasEa && g != "증정" && NumOf(txtEaGa) == 0;
        // Prices are reloaded only when a side with a quantity has an empty price and a product
        // code exists. Otherwise the cached prices are used.
        if ((needBox || needEa) && txtJpCd.Text.Trim().Length > 0)
        {
            var d = LoadDanga(txtCustCd.Text.Trim(), txtJpCd.Text.Trim(), cboDanGb.Text.Trim());
            _curBoxGa = d.BoxGa; _curEaGa = d.EaGa;
        }
        // For example, 2 cases, 0 pieces and an empty case price give case price = _curBoxGa and
        // piece price 0.00.
        if (!hasBox) txtBoxGa.Text = FmtN2(0);
        else if (g == "증정") txtBoxGa.Text = "0";
        else if (NumOf(txtBoxGa) == 0) txtBoxGa.Text = FmtN2(_curBoxGa);
        if (!hasEa) txtEaGa.Text = FmtN2(0);
        else if (g == "증정") txtEaGa.Text = "0";
        else if (NumOf(txtEaGa) == 0) txtEaGa.Text = FmtN2(_curEaGa);
        CalcAmount();
    }

    private void txtEaQty_KeyDown(object sender, KeyEventArgs e)
    {
        // F3 steps back to the case-quantity box.
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtBoxQty.Focus(); txtBoxQty.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        string gbX = GubunText();
        decimal bx = Math.Abs(NumOf(txtBoxQty));
        decimal ea = Math.Abs(NumOf(txtEaQty));
        if (gbX == "반품") { bx = -bx; ea = -ea; }

        // 빈 수량 검사
        if (QtyValidator.BlockIfEmpty(this, _qtyRule, txtBoxQty, txtEaQty, txtTotQty)) return;

        // The normalised quantities are written back only after the empty check passes. If it
        // blocks, the typed text stays as it was.
        txtBoxQty.Text = FmtN(bx);
        txtEaQty.Text = FmtN(ea);
        if (_qtyRule == '2') ApplyBoxEaPrices(); else FillPricesIfEmpty();
        CalcAmount();
        FocusNext(QtySlot.EaQty);
    }

    private void txtBoxGa_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtEaQty.Focus(); txtEaQty.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        // A manually typed case price is used as entered, and only the amount is recalculated.
        CalcAmount();
        FocusNext(QtySlot.BoxGa);
    }

    private void txtEaGa_KeyDown(object sender, KeyEventArgs e)
    {
        // F3 steps back to the case-price box.
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtBoxGa.Focus(); txtBoxGa.SelectAll(); return; }
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        CalcAmount();
        FocusNext(QtySlot.EaGa);
    }

    private void txtTotQty_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; e.Handled = true; txtEaQty.Focus(); txtEaQty.SelectAll(); return; }
        // Enter is ignored while the total box is read-only.
        if (e.KeyCode != Keys.Return || txtTotQty.ReadOnly) return;
        e.SuppressKeyPress = true;
        // A zero total, including empty text, is refused before the split so no line with zero
        // quantity is priced.
        if (Math.Abs(NumOf(txtTotQty)) == 0)
        {
            MessageBox.Show("수량이 없습니다.", "☞ 매입수량확인 ☜", MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtTotQty.Focus();
            txtTotQty.SelectAll();
            return;
        }
        // The split comes first so that the price fill and the amount see the new case and piece
        // quantities.
        SplitTotToBoxEa();
        FillPricesIfEmpty();
        CalcAmount();
        FocusNext(QtySlot.TotQty);
    }

    /// <summary>
    /// 합계수량 → case 수량·낱개 수량으로 나눔: case = FLOOR(합계÷입수량), 낱개 = 합계 % 입수량.
    /// 입수량이 1 이하면 case 0·낱개 = 합계수량.
    /// </summary>
    private static void SplitTot(decimal tot, decimal cnt, out decimal box, out decimal ea)
    {
        // For example, a total of 27 at 12 per case gives 2 cases and 3 pieces. With a pack count
        // of 0 or 1, 27 stays as 27 pieces. Callers pass a non-negative total, so Floor here
        // equals truncation.
        if (cnt <= 1) { box = 0; ea = tot; }
        else { box = Math.Floor(tot / cnt); ea = tot % cnt; }
    }

    private void SplitTotToBoxEa()
    {
        // The split uses the absolute total, and the return sign is applied afterwards to both
        // parts.
        SplitTot(Math.Abs(NumOf(txtTotQty)), NumOf(txtCnt), out decimal bx, out decimal ea);
        if (GubunText() == "반품") { bx = -bx; ea = -ea; }
        txtBoxQty.Text = FmtN(bx);
        txtEaQty.Text = FmtN(ea);
    }

    /// <summary>
    /// 구분이 '증정'이면 case·낱개 단가 0 / 그 외 단가가 비어 있으면 로드해 둔 단가로 채움.
    /// </summary>
    private void FillPricesIfEmpty()
    {
        // A gift line overwrites both prices with 0, even ones typed by hand.
        if (GubunText() == "증정")
        {
            txtBoxGa.Text = "0";
            txtEaGa.Text = "0";
            return;
        }
        // Only empty or zero prices are replaced, so a price the user entered is kept. The values
        // used come from the last LoadDanga call.
        if (NumOf(txtBoxGa) == 0) txtBoxGa.Text = FmtN2(_curBoxGa);
        if (NumOf(txtEaGa) == 0) txtEaGa.Text = FmtN2(_curEaGa);
    }
}
