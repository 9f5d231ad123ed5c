/*
 * Implements the quote screen's database actions on the CAR260 detail table. ProSearch reads one
 * quote into the grid. ProSave rewrites it inside a transaction by deleting the rows for date,
 * customer name and quote number and inserting the grid rows again. ProDelete removes it. Separate
 * buttons copy grid prices into CAR060 and CAR061 and upsert a payment row in CAR140. Every
 * database action opens its own connection, shows a wait cursor, and logs failures before showing
 * a message box.
 */
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

/// <summary>
/// 영업(매출) 견적서 등록 — 견적서 명세는 CAR260 에 저장/조회한다.
///
///  [저장 방식]
///    cboJUNNO(전표) 드롭다운의 전표번호 **그대로** 저장
///    → 사용자는 「조회」(ProSearch)로 기존 전표를 세팅한 뒤 수정/저장한다.
///    그래서 저장 시 기존 행을 DELETE → 전표번호 그대로 재삽입.
///    (전표=0/빈값일 때는 MAX+1 자동 채번)
///
///  [공용]
///    8자리 날짜(Combine). cboCENTER / cboBuse / cboSacd 는 전표 조회 시 해당 전표값에 맞춰 SelectByCode.
/// </summary>
public partial class frmCAR2100Q
{
    // ====================================================================
    //  조회 — vb6 ProSearch : 선택한 전표(날짜×견적처×전표)의 저장된 명세를 불러온다.
    // ====================================================================
    private void ProSearch()
    {
        // Date, customer text and quote number together form the key of every CAR260 query below,
        // so all three must come from the same screen state.
        var ymd = Combine();
        var cust = SS(cboCust.Text);
        var junno = ToInt(cboJUNNO.Text);
        // Returns silently, with no message, when the date is not a valid 8-digit date or no
        // customer is entered; the grid is left as it was.
        if (!IsYmd8(ymd) || cust.Length == 0) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Clearing happens before the query, so if the query fails the grid stays empty rather
            // than holding the previous quote.
            dgv.Rows.Clear();

            using var conn = DbHelper.GetMainConnection();

            // 조회된 전표의 견적형태/센터/부서 값으로 콤보 위치를 복원 (cboSacd/cboCENTER/cboBuse).
            var hdr = conn.QueryFirstOrDefault<(string? sacd, string? center, string? buse, int? chasu)>(
                @"SELECT TOP 1 sacd_260, center_260, buse_260, chasu_260
                  FROM CAR260
                  WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N AND junno_260=@J",
                new { SP = CarSaup, Y = ymd, N = cust, J = junno });
            // QueryFirstOrDefault on a value tuple yields an all-null tuple when no row matches,
            // so a null sacd means nothing was found or no form code was stored; the combos are
            // then left untouched.
            if (hdr.sacd != null)
            {
                SelectByCode(cboSacd, hdr.sacd);
                SelectByCode(cboCENTER, hdr.center);
                SelectByCode(cboBuse, hdr.buse);
            }

            // The inner join drops any CAR260 row whose product code has no WJ020 match, so such
            // rows never appear on screen.
            const string sql =
@"SELECT a.jpcd_260, b.eabarcode_020, b.jpnm_020, b.unit_020, b.danwi_020,
         a.gubun_260, a.danwi_260, a.cnt_260, a.boxqty_260, a.eaqty_260, a.totqty_260,
         a.slboxga_260, a.sleaga_260, a.amt_260, a.vat_260, a.hap_260, a.vatgb_260, a.memo_260
  FROM CAR260 a
  INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_260
  WHERE a.saup_260=@SP AND a.ymd_260=@Y AND a.sangho_260=@N AND a.junno_260=@J
  ORDER BY a.seq_260 ASC";

            foreach (var r in conn.Query<QuoteRow>(sql, new { SP = CarSaup, Y = ymd, N = cust, J = junno }).AsList())
            {
                // The value order must match the grid's column order exactly; the box price comes
                // last even though it is read earlier in the row. Zero quantities and prices show
                // as blank through FmtN.
                var n = dgv.Rows.Add(
                    SS(r.jpcd_260),
                    SS(r.eabarcode_020),
                    SS(r.jpnm_020),
                    SS(r.unit_020),
                    SS(r.danwi_020),
                    SS(r.gubun_260),
                    SS(r.danwi_260),
                    FmtN(r.cnt_260 ?? 0m),
                    FmtN(r.boxqty_260 ?? 0m),
                    FmtN(r.eaqty_260 ?? 0m),
                    FmtN(r.totqty_260 ?? 0m),
                    FmtN(r.sleaga_260 ?? 0m),
                    WonInput.Fmt(r.amt_260 ?? 0m),
                    WonInput.Fmt(r.vat_260 ?? 0m),
                    WonInput.Fmt(r.hap_260 ?? 0m),
                    SS(r.vatgb_260),
                    SS(r.memo_260),
                    FmtN(r.slboxga_260 ?? 0m));
                // The product code is also kept in the row Tag, separate from the editable cell.
                dgv.Rows[n].Tag = SS(r.jpcd_260);
            }

            // Footer totals are rebuilt from the rows just loaded.
            RecalcTotals();
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건  /  {ymd} {cust} 전표{junno}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Pairs with the SuspendLayout above and runs whether or not the query succeeded.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ====================================================================
    //  저장 — vb6 ProSave
    //  전표번호를 cboJUNNO 드롭다운 그대로 사용 (빈칸이면 MAX+1).
    //  기존 행을 먼저 DELETE 한 뒤 새 명세를 INSERT 한다.
    // ====================================================================
    private void ProSave()
    {
        // The screen's business-unit check runs before any input validation.
        if (!CarFormHelper.CheckCarSaup(Text)) return;

        var ymd = Combine();
        var code = CodeOf(cboCode);
        var cust = SS(cboCust.Text);
        if (!IsYmd8(ymd)) { MessageBox.Show("견적일을 확인하세요.", Text); return; }
        if (!RequireCust()) return;

        // A blank or zero quote number becomes 0 here and triggers automatic numbering below.
        var junno = ToInt(cboJUNNO.Text);
        var center = CodeOf(cboCENTER);
        var buse = CodeOf(cboBuse);
        var sacd = CodeOf(cboSacd);

        try
        {
            Cursor = Cursors.WaitCursor;
            using var conn = DbHelper.GetMainConnection();
            // Deleting, numbering and inserting all share this transaction. If anything throws
            // before Commit, disposing the uncommitted SqlTransaction rolls back the delete, so
            // the old rows survive a failed save.
            using var tran = conn.BeginTransaction();

            if (junno == 0)
            {
                // Addition binds before ??, so the result is MAX+1, or 1 when no quote exists yet
                // for this date and customer. For example, existing numbers 1..3 give 4.
                junno = conn.ExecuteScalar<int?>(
                    @"SELECT MAX(junno_260) FROM CAR260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N",
                    new { SP = CarSaup, Y = ymd, N = cust }, tran) + 1 ?? 1;
            }

            // 기존 전표 삭제 후 재삽입
            conn.Execute(
                @"DELETE FROM CAR260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N AND junno_260=@J",
                new { SP = CarSaup, Y = ymd, N = cust, J = junno }, tran);

            // seq counts only rows that are actually inserted, so stored sequence numbers run 1..n
            // with no gaps even when grid rows are skipped.
            var seq = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // Rows without a product code or with a total quantity of 0 are not saved. A grid
                // with no qualifying rows therefore leaves the quote deleted after commit.
                if (row.IsNewRow) continue;

                var jpcd = SS(row.Cells[G_JPCD].Value?.ToString());
                var tot = ParseN(row.Cells[G_TOT].Value?.ToString());
                if (jpcd.Length == 0 || tot == 0) continue;

                seq++;
                var gubun = SS(row.Cells[G_GUBUN].Value?.ToString());
                // Defaults are applied when the cell is blank: the sale type falls back to a fixed
                // label and the management unit falls back to EA.
                if (gubun.Length == 0) gubun = "매출";
                var danwi = SS(row.Cells[G_MGMTDW].Value?.ToString());
                if (danwi.Length == 0) danwi = "EA";
                var cnt = ParseN(row.Cells[G_CNT].Value?.ToString());
                var boxQty = ParseN(row.Cells[G_BOX].Value?.ToString());
                var eaQty = ParseN(row.Cells[G_EA].Value?.ToString());
                var sleaga = ParseN(row.Cells[G_DANGA].Value?.ToString());
                var slBoxga = ParseN(row.Cells[G_BOXGA].Value?.ToString());
                var amt = WonInput.Parse(row.Cells[G_AMT].Value);
                var vat = WonInput.Parse(row.Cells[G_VAT].Value);
                var hap = WonInput.Parse(row.Cells[G_HAP].Value);
                var vatgb = SS(row.Cells[G_VATGB].Value?.ToString());

                // 입고단가는 원가(WJ020)로 산출
                var (ibEa, ibBox) = conn.QueryFirstOrDefault<(decimal? ea, decimal? box)>(
                    "SELECT eagaa_020, boxgaa_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tran);
                var ibEaga = ibEa ?? 0m;
                var ibBoxga = ibBox ?? 0m;
                // Cost amount is box cost times box quantity plus each cost times each quantity,
                // passed through QtyRule.Won.
                var ibAmt = QtyRule.Won(ibBoxga * boxQty + ibEaga * eaQty);

                // 과세(vat≠0 : amt=hap/1.1, vat=hap-amt) / 면세(ibvat=0)
                decimal ibVat, ibAmt2;
                // Whether the cost is taxed follows the sale row's VAT, not any product flag.
                // Taxed example: ibAmt 25500 gives ibAmt2 = Truncate(23181.81...) = 23181 and
                // ibVat = 2319, which sum back to 25500.
                if (vat != 0)
                {
                    ibAmt2 = Math.Truncate(ibAmt / 1.1m);
                    ibVat = ibAmt - ibAmt2;
                }
                else
                {
                    ibVat = 0m; ibAmt2 = ibAmt;
                }

                // Customer code goes into custcd_260 and the typed customer text into sangho_260;
                // all lookups here key on sangho_260. ibhap_260 receives the tax-inclusive cost
                // ibAmt, and ibamt_260 receives the net part. dno, chk, chasu and prt are fixed
                // literals.
                conn.Execute(@"
INSERT INTO CAR260 (saup_260,ymd_260,custcd_260,sangho_260,junno_260,dno_260,seq_260,jpcd_260,danwi_260,
  cnt_260,boxqty_260,eaqty_260,totqty_260,ibboxga_260,ibeaga_260,slboxga_260,sleaga_260,amt_260,vat_260,hap_260,
  ibamt_260,ibvat_260,ibhap_260,center_260,gubun_260,vatgb_260,chk_260,buse_260,sacd_260,chasu_260,prt_260,memo_260,
  sys_user,sys_insert,sys_update,sys_delete)
VALUES (@SP,@Y,@cust,@nm,@junno,'C',@seq,@jp,@danwi,@cnt,@box,@ea,@tot,@pibBox,@pibEa,@slbox,@slea,@amt,@vat,@hap,
  @ibAmt,@ibVat,@ibHap,@center,@gubun,@vatgb,0,@buse,@sacd,@chasu,'오전',@memo,
  @U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                    new
                    {
                        SP = CarSaup, Y = ymd, cust = code, nm = cust, junno, seq, jp = jpcd, danwi,
                        cnt, box = boxQty, ea = eaQty, tot, pibBox = ibBoxga, pibEa = ibEaga,
                        slbox = slBoxga, slea = sleaga, amt, vat, hap, ibAmt = ibAmt2, ibVat, ibHap = ibAmt,
                        center, gubun, vatgb, buse, sacd, chasu = 0,
                        memo = SS(row.Cells[G_MEMO].Value?.ToString()),
                        U = AppGlobals.EmpCd
                    }, tran);
            }

            // Commit comes only after every row has been inserted; a partial grid is never stored.
            tran.Commit();
            MessageBox.Show("저장 되었습니다.", Text);
            // ProMaxNo is called with the number just used, including one that was assigned
            // automatically above.
            ProMaxNo(junno);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ====================================================================
    //  삭제 — vb6 ProDelete
    // ====================================================================
    private void ProDelete()
    {
        // Runs as a single statement without a transaction; it also clears the screen after the
        // delete.
        if (!CarFormHelper.CheckCarSaup(Text)) return;

        var ymd = Combine();
        var cust = SS(cboCust.Text);
        // A blank quote number becomes 0, so only rows stored with number 0 are deleted in that
        // case.
        var junno = ToInt(cboJUNNO.Text);
        if (!IsYmd8(ymd) || cust.Length == 0)
        {
            MessageBox.Show("견적일/견적처를 확인하세요.", Text);
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            using var conn = DbHelper.GetMainConnection();
            conn.Execute(
                @"DELETE FROM CAR260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N AND junno_260=@J",
                new { SP = CarSaup, Y = ymd, N = cust, J = junno });
            // The grid, totals and entry fields are cleared only after the delete succeeds; an
            // exception skips them and the screen keeps its data.
            dgv.Rows.Clear();
            RecalcTotals();
            ClearEntry();
            MessageBox.Show("삭제 되었습니다.", Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.ProDelete", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ====================================================================
    //  수금 저장 — btnSugum_Click
    //  CAR140 = 수금원장  (없으면 insert / 있으면 update / 액이 모두 0 이면 delete)
    //  신규: saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,
    //        cash_140,card_140,bank_140,halin_140,memo_140='견적전표수금',chk_140=0
    //  수정: cash_140,card_140,bank_140,halin_140,sys_delete/sys_update
    // ====================================================================
    private void btnSugum_Click(object sender, EventArgs e)
    {
        // Payments are keyed by customer code (custcd_140), unlike the quote rows, which are keyed
        // by customer text.
        if (!CarFormHelper.CheckCarSaup(Text)) return;
        var ymd = Combine();
        var code = CodeOf(cboCode);
        var junno = ToInt(cboJUNNO.Text);
        // Only the code is required here; the customer text is not checked.
        if (!IsYmd8(ymd) || code.Length == 0)
        {
            MessageBox.Show("견적일/견적처를 확인하세요.", Text);
            return;
        }

        var cash = WonInput.Parse(txtCash.Text);
        var card = WonInput.Parse(txtCard.Text);
        var bank = WonInput.Parse(txtBank.Text);
        var hal = WonInput.Parse(txtHAL.Text);

        try
        {
            Cursor = Cursors.WaitCursor;
            using var conn = DbHelper.GetMainConnection();
            // The count picks the branch: no row plus any non-zero amount inserts, an existing row
            // plus any non-zero amount updates, and an existing row with all four amounts at zero
            // deletes. No row with all zeros writes nothing.
            var cnt = conn.ExecuteScalar<int>(
                @"SELECT COUNT(*) FROM CAR140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                new { SP = CarSaup, Y = ymd, C = code, J = junno });
            if (cnt == 0)
            {
                if (cash != 0m || card != 0m || bank != 0m || hal != 0m)
                {
                    // The customer code fills both posno_140 and custcd_140.
                    conn.Execute(
                        @"INSERT INTO CAR140 (saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,cash_140,card_140,bank_140,halin_140,memo_140,chk_140,sys_user,sys_insert,sys_update,sys_delete)
VALUES (@SP,@Y,@C,@U,@C,@J,'C',@cash,@card,@bank,@hal,'견적전표수금',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                        new { SP = CarSaup, Y = ymd, C = code, U = AppGlobals.EmpCd, J = junno, cash, card, bank, hal });
                }
            }
            else if (cash != 0m || card != 0m || bank != 0m || hal != 0m)
            {
                conn.Execute(
                    @"UPDATE CAR140 SET cash_140=@cash, card_140=@card, bank_140=@bank, halin_140=@hal, memo_140='견적전표수금', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                    new { SP = CarSaup, cash, card, bank, hal, U = AppGlobals.EmpCd, Y = ymd, C = code, J = junno });
            }
            else
            {
                conn.Execute(
                    @"DELETE FROM CAR140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                    new { SP = CarSaup, Y = ymd, C = code, J = junno });
            }

            // The summary procedure runs after every branch, including the no-op one, with a
            // 300-second timeout. Its exceptions are swallowed, so the success message still
            // appears when it fails.
            try { conn.Execute(@"EXEC pg_CAR320_summary @S,@Y,@C,@U", new { S = CarSaup, Y = ymd, C = code, U = AppGlobals.EmpCd }, commandTimeout: 300); } catch { /* 매출합계 갱신 실패는 무시 */ }
            MessageBox.Show("수금이 저장되었습니다.", Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.btnSugum", ex);
            MessageBox.Show("수금 저장 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ====================================================================
    //  특단가 저장 — 그리드 단가를
    //  거래처 특단가(CAR060/eaga_060·boxga_060)로 저장한다.
    // ====================================================================
    private void btnTukga_Click(object sender, EventArgs e)
    {
        // Each grid row becomes one upsert on CAR060 for this customer and product, run without a
        // transaction, so rows before a failure stay written.
        if (!CarFormHelper.CheckCarSaup(Text)) return;
        var code = CodeOf(cboCode);
        if (code.Length == 0) { MessageBox.Show("견적처를 확인하세요.", Text); return; }
        if (MessageBox.Show("그리드 단가를 견적처 특단가(CAR060)로 저장 하겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            var done = 0;
            var skipped = 0;
            using var conn = DbHelper.GetMainConnection();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                var jpcd = SS(row.Cells[G_JPCD].Value?.ToString());
                if (jpcd.Length == 0) continue;
                var ea = ParseN(row.Cells[G_DANGA].Value?.ToString());
                // The box price is read only when the row has that many cells; otherwise it counts
                // as 0.
                var box = row.Cells.Count > G_BOXGA ? ParseN(row.Cells[G_BOXGA].Value?.ToString()) : 0m;
                // Rows with both prices at 0 are counted as skipped and never touch the table.
                if (ea == 0m && box == 0m) { skipped++; continue; }

                // A zero each price or box price keeps the stored value through the CASE, so a row
                // with only a box price changes only boxga_060.
                var upd = conn.Execute(
                    @"UPDATE CAR060 SET eaga_060=CASE WHEN @E<>0 THEN @E ELSE eaga_060 END, boxga_060=CASE WHEN @B<>0 THEN @B ELSE boxga_060 END, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                    new { SAUP = CarSaup, E = ea, B = box, U = AppGlobals.EmpCd, C = code, J = jpcd });
                // An update count of 0 means no price row exists yet, so one is inserted with
                // kgga_060 = 0. A product repeated in the grid inserts once, then updates with the
                // later row.
                if (upd <= 0)
                {
                    conn.Execute(
                        @"INSERT INTO CAR060 (saup_060,custcd_060,jpcd_060,eaga_060,boxga_060,kgga_060,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,@E,@B,0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                        new { SAUP = CarSaup, C = code, J = jpcd, E = ea, B = box, U = AppGlobals.EmpCd });
                }
                // done counts inserts and updates alike.
                done++;
            }
            MessageBox.Show($"특단가 저장 완료 ({done:#,##0}건)" + (skipped > 0 ? $"{Environment.NewLine}단가 0 이라 제외 : {skipped:#,##0}건" : ""), Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.btnTukga", ex);
            MessageBox.Show("특단가 저장 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ====================================================================
    //  매출품목 저장 — 그리드 품목을 매출품목(CAR061)에
    //  단가(EA)·박스=0 으로 저장한다.
    // ====================================================================
    private void btnMaechul_Click(object sender, EventArgs e)
    {
        // Same update-then-insert pattern as the special-price button, but nothing is skipped for
        // zero prices.
        if (!CarFormHelper.CheckCarSaup(Text)) return;
        var code = CodeOf(cboCode);
        if (code.Length == 0) { MessageBox.Show("견적처를 확인하세요.", Text); return; }
        if (MessageBox.Show("그리드 단가를 매출품목(CAR061)으로 저장 하겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            var done = 0;
            using var conn = DbHelper.GetMainConnection();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                var jpcd = SS(row.Cells[G_JPCD].Value?.ToString());
                if (jpcd.Length == 0) continue;
                // A blank price parses to 0 and is written as 0; boxga_061 is always set to 0.
                var ea = ParseN(row.Cells[G_DANGA].Value?.ToString());
                var upd = conn.Execute(
                    @"UPDATE CAR061 SET boxga_061=0, eaga_061=@E, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J",
                    new { SAUP = CarSaup, E = ea, U = AppGlobals.EmpCd, C = code, J = jpcd });
                if (upd <= 0)
                {
                    conn.Execute(
                        @"INSERT INTO CAR061 (saup_061,custcd_061,jpcd_061,boxga_061,eaga_061,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)",
                        new { SAUP = CarSaup, C = code, J = jpcd, E = ea, U = AppGlobals.EmpCd });
                }
                done++;
            }
            MessageBox.Show($"매출품목 저장 완료 ({done:#,##0}건)", Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.btnMaechul", ex);
            MessageBox.Show("매출품목 저장 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ====================================================================
    //  조회/신규/저장/삭제/출력/엑셀
    // ====================================================================
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnNew_Click(object sender, EventArgs e) => ProNew();

    /// <summary>
    /// Clears the entry fields, then moves focus to the customer box when it is empty, otherwise to
    /// the product box.
    /// </summary>
    private void ProNew()
    {
        ClearEntry();
        if (SS(cboCust.Text).Length == 0)
        {
            cboCust.Focus();
            cboCust.SelectAll();
            lblStatus.Text = "  신규 입력 — 견적처를 입력하세요";
        }
        else
        {
            txtJEPUM.Focus();
            lblStatus.Text = "  신규 입력 — 상품을 입력하세요";
        }
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSave();
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
        if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProDelete();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // The QUOTE document type is selected before printing.
        SaleDocForms.Selected("QUOTE");
        DoQuotePrint();
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        // The check uses Rows.Count, so a grid holding only the new-row placeholder can still
        // pass.
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        DoQuoteExcel();
    }

    private void btnSettings_Click(object sender, EventArgs e) => SaleDocForms.ShowSetupMenu(this, "QUOTE");
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ====================================================================
    //  헬퍼
    // ====================================================================
    private string Combine() => txtYY.Text.Trim().PadLeft(4, '0')
                              + txtMM.Text.Trim().PadLeft(2, '0')
                              + txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>「코드 이름」 콤보에서 앞 코드만 추출.</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Takes the text before the first space. For example, "A01 Name" gives "A01", and text
        // with no space is returned whole.
        var t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        var i = t.IndexOf(' ');
        return (i > 0 ? t.Substring(0, i) : t).Trim();
    }

    /// <summary>코드의 앞자리가 일치하는 항목을 콤보에서 선택한다 (코드만 저장된 경우에도 위치를 잡기 위함).</summary>
    private static void SelectByCode(ComboBox cbo, string? code)
    {
        // An empty code selects the first item, or nothing when the list is empty.
        code = (code ?? "").Trim();
        if (code.Length == 0) { cbo.SelectedIndex = cbo.Items.Count > 0 ? 0 : -1; return; }
        for (var i = 0; i < cbo.Items.Count; i++)
        {
            var item = (cbo.Items[i]?.ToString() ?? "").Trim();
            // Requiring "code " or an exact match stops code "A1" from matching an item "A10 ...".
            if (item.StartsWith(code + " ") || item == code)
            {
                cbo.SelectedIndex = i;
                return;
            }
        }
        // 목록에 없는 값이면 텍스트만 표시
        cbo.Text = code;
    }

    /// <summary>
    /// Null becomes an empty string and surrounding whitespace is removed; the rest of the code
    /// tests emptiness through this.
    /// </summary>
    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>
    /// Accepts exactly eight digits forming a real calendar date; a month of 13 or a day that does
    /// not exist fails.
    /// </summary>
    private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd",
        System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);

    /// <summary>숫자를 화면 표시용으로 (#,##0.##) — 0 이면 빈 칸.</summary>
    private static string FmtN(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Thousands separators are stripped before parsing, so "1,234" gives 1234. Blank or unparsable
    /// text gives 0, which the save code treats as "skip" or "no value". Parsing uses the current
    /// culture.
    /// </summary>
    private static decimal ParseN(string? s)
    {
        if (decimal.TryParse((s ?? "").Replace(",", "").Trim(), out var v)) return v;
        return 0m;
    }
}
