/*
 * Runs the quote screen's database work and toolbar buttons: it loads a quote's lines into the
 * grid, saves them back, deletes them, and copies grid prices or payment amounts into other
 * tables. Each database action builds its key from the form: a yyyyMMdd date from Combine, the
 * customer name text, and the number in cboJUNNO. Each one opens its own connection from
 * DbHelper.GetMainConnection. ProSearch adds grid values by position, and ProSave and the price
 * buttons read them back through the G_ column indexes, so the two sides have to line up. Only
 * ProSave wraps its writes in a transaction; the other writes run statement by statement. The
 * database actions show a wait cursor, restore it in finally, and log failures through ErrorLogger
 * before showing a message box.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

public partial class frmDN2100 : Form
{
    /// <summary>
    /// Loads one quote into the grid, keyed by business code, date, customer name and number. It
    /// returns without any message when the date does not parse as yyyyMMdd or the name is empty.
    /// Whatever ToInt returns for the number box is used as the key as is.
    /// </summary>
    private void ProSearch()
    {
        string ymd = Combine();
        string name = SS(((System.Windows.Forms.Control)cboCust).Text);
        int junNo = ToInt(((System.Windows.Forms.Control)cboJUNNO).Text);
        if (!IsYmd8(ymd) || name.Length == 0)
            return;
        try
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid is cleared before the scope check below, so a refused quote leaves an empty
            // grid rather than the previously shown lines.
            dgv.Rows.Clear();
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                // One key object feeds both the header query and the line query, so both read
                // exactly the same quote.
                var key = new { SP = AppGlobals.SaupCd, Y = ymd, N = name, J = junNo };
                // The first matching line supplies salesperson, center and department. When the
                // quote has no lines the tuple comes back with all nulls, which skips both the
                // scope check and the combo selection below.
                var head = cn.QueryFirstOrDefault<(string Sacd, string Center, string Buse, int? Chasu)>(
                    "SELECT TOP 1 sacd_260, center_260, buse_260, chasu_260 FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N AND junno_260=@J", key);
                // 영업사원 본인 범위면 다른 사원이 작성한 견적은 열지 않는다.
                if (Scope.HasSacd && head.Sacd != null && !string.Equals(head.Sacd.Trim(), Scope.Sacd, StringComparison.OrdinalIgnoreCase))
                {
                    // Returning here still runs the finally block, so layout is resumed and the
                    // cursor reset.
                    lblStatus.Text = "  본인이 작성한 견적이 아닙니다 — 조회할 수 없습니다.";
                    return;
                }
                if (head.Sacd != null)
                {
                    // SelectByCode falls back to the first combo item for a blank code and to
                    // plain combo text for a code not found in the list.
                    SelectByCode(cboSacd, head.Sacd);
                    SelectByCode(cboCENTER, head.Center);
                    SelectByCode(cboBuse, head.Buse);
                }
                // The inner join drops any line whose product code has no WJ020 row. Ordering by
                // seq_260 shows the lines in the order ProSave numbered them.
                var rows = cn.Query<QuoteRow>(
                    "SELECT a.jpcd_260, b.eabarcode_020, b.jpnm_020, b.unit_020, b.danwi_020, a.gubun_260, a.danwi_260, a.cnt_260, a.boxqty_260, a.eaqty_260, a.totqty_260, a.slboxga_260, a.sleaga_260, a.amt_260, a.vat_260, a.hap_260, a.vatgb_260, a.memo_260 FROM WJ260 a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_260 WHERE a.saup_260=@SP AND a.ymd_260=@Y AND a.sangho_260=@N AND a.junno_260=@J ORDER BY a.seq_260 ASC", key).AsList();
                foreach (QuoteRow q in rows)
                {
                    // Values are added by position, so this argument order must match the grid's
                    // column order; the box price slboxga_260 goes last even though the EA price
                    // comes earlier. Null numbers show as zero through GetValueOrDefault.
                    int idx = dgv.Rows.Add(
                        SS(q.jpcd_260),
                        SS(q.eabarcode_020),
                        SS(q.jpnm_020),
                        SS(q.unit_020),
                        SS(q.danwi_020),
                        SS(q.gubun_260),
                        SS(q.danwi_260),
                        FmtN(q.cnt_260.GetValueOrDefault()),
                        FmtN(q.boxqty_260.GetValueOrDefault()),
                        FmtN(q.eaqty_260.GetValueOrDefault()),
                        FmtN(q.totqty_260.GetValueOrDefault()),
                        FmtN(q.sleaga_260.GetValueOrDefault()),
                        WonInput.Fmt(q.amt_260.GetValueOrDefault()),
                        WonInput.Fmt(q.vat_260.GetValueOrDefault()),
                        WonInput.Fmt(q.hap_260.GetValueOrDefault()),
                        SS(q.vatgb_260),
                        SS(q.memo_260),
                        FmtN(q.slboxga_260.GetValueOrDefault()));
                    // The row Tag keeps the trimmed product code next to the visible cell.
                    dgv.Rows[idx].Tag = SS(q.jpcd_260);
                }
            }
            // Totals are recalculated only after all rows are in, and the status line reports the
            // grid's row count with the key that was searched.
            RecalcTotals();
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건  /  {ymd} {name} 전표{junNo}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN2100.ProSearch", ex);
            System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            // ResumeLayout sits in finally so it always pairs with SuspendLayout, even after an
            // exception or the scope-refusal return.
            dgv.ResumeLayout();
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Replaces the whole stored quote with the grid's current lines. Nothing is written unless the
    /// date parses and both RequireCust and QuoteScopeOk pass. Lines are keyed by the name text,
    /// while the customer code from cboCode is stored alongside on every line.
    /// </summary>
    private void ProSave()
    {
        string ymd = Combine();
        string cust = CodeOf(cboCode);
        string name = SS(((System.Windows.Forms.Control)cboCust).Text);
        if (!IsYmd8(ymd))
        {
            System.Windows.Forms.MessageBox.Show("견적일을 확인하세요.", this.Text);
            return;
        }
        if (!RequireCust())
            return;
        int junNo = ToInt(((System.Windows.Forms.Control)cboJUNNO).Text);
        string center = CodeOf(cboCENTER);
        string buse = CodeOf(cboBuse);
        // A user limited to a salesperson scope always saves under that scope's code, whatever
        // cboSacd shows.
        string sacd = Scope.HasSacd ? Scope.Sacd : CodeOf(cboSacd);
        if (!QuoteScopeOk(ymd, name, junNo))
            return;
        try
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            using (SqlTransaction tx = cn.BeginTransaction())
            {
                // 전표번호가 없으면 같은 날짜·견적처의 마지막 번호 다음으로 채번
                if (junNo == 0)
                {
                    // Runs inside the transaction. Example: if numbers 1 and 2 exist for this date
                    // and name, the new quote gets 3; if none exist, MAX returns null and the
                    // quote gets 1.
                    int? maxNo = cn.ExecuteScalar<int?>("SELECT MAX(junno_260) FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N",
                        new { SP = AppGlobals.SaupCd, Y = ymd, N = name }, tx);
                    junNo = maxNo.GetValueOrDefault(0) + 1;
                }
                // Deleting every existing line for the key first means grid rows the user removed
                // disappear and kept rows are renumbered. If any later insert throws, disposing
                // the uncommitted transaction rolls this delete back.
                cn.Execute("DELETE FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N AND junno_260=@J",
                    new { SP = AppGlobals.SaupCd, Y = ymd, N = name, J = junNo }, tx);
                int seq = 0;
                foreach (System.Windows.Forms.DataGridViewRow rw in dgv.Rows)
                {
                    // Skips the grid's blank new-row placeholder.
                    if (rw.IsNewRow)
                        continue;
                    string jp = SS(Conversions.ToString(rw.Cells[G_JPCD].Value));
                    decimal tot = ParseN(Conversions.ToString(rw.Cells[G_TOT].Value));
                    // Rows without a product code or with a zero total quantity are not saved, and
                    // seq counts only kept rows. Example: rows A (total 5), B (total 0) and C
                    // (total 2) are stored as A with seq 1 and C with seq 2.
                    if (jp.Length == 0 || tot == decimal.Zero)
                        continue;
                    seq++;
                    string gubun = SS(Conversions.ToString(rw.Cells[G_GUBUN].Value));
                    // A blank type or unit falls back to a fixed default before insert.
                    if (gubun.Length == 0)
                        gubun = "매출";
                    string danwi = SS(Conversions.ToString(rw.Cells[G_MGMTDW].Value));
                    if (danwi.Length == 0)
                        danwi = "EA";
                    decimal cnt = ParseN(Conversions.ToString(rw.Cells[G_CNT].Value));
                    decimal box = ParseN(Conversions.ToString(rw.Cells[G_BOX].Value));
                    decimal ea = ParseN(Conversions.ToString(rw.Cells[G_EA].Value));
                    decimal danga = ParseN(Conversions.ToString(rw.Cells[G_DANGA].Value));
                    decimal boxga = ParseN(Conversions.ToString(rw.Cells[G_BOXGA].Value));
                    // Money cells go through WonInput.Parse on the raw cell value, while quantity
                    // and price cells are converted to strings and parsed with ParseN.
                    decimal amt = WonInput.Parse(rw.Cells[G_AMT].Value);
                    decimal vat = WonInput.Parse(rw.Cells[G_VAT].Value);
                    decimal hap = WonInput.Parse(rw.Cells[G_HAP].Value);
                    string vatgb = SS(Conversions.ToString(rw.Cells[G_VATGB].Value));

                    // 매입원가 = 상품 마스터의 박스/EA 원가 × 수량. 부가세 행이면 1.1 로 나눠 공급가/부가세 분리
                    var cost = cn.QueryFirstOrDefault<(decimal? EaCost, decimal? BoxCost)>("SELECT eagaa_020, boxgaa_020 FROM WJ020 WHERE jpcd_020=@J",
                        new { J = jp }, tx);
                    // A product code missing from WJ020 yields a tuple of nulls, so both costs
                    // become 0.
                    decimal eaCost = cost.EaCost.GetValueOrDefault();
                    decimal boxCost = cost.BoxCost.GetValueOrDefault();
                    // Purchase total is box cost × box quantity plus EA cost × EA quantity, passed
                    // through QtyRule.Won.
                    decimal ibHap = QtyRule.Won(boxCost * box + eaCost * ea);
                    decimal ibAmt, ibVat;
                    // The split follows whether the sales VAT on this row is non-zero. Example:
                    // ibHap 11000 gives 10000 and VAT 1000. ibHap 1000 gives 1000/1.1 = 909.09,
                    // truncated to 909, so VAT is 91. Truncation always leaves the remainder in
                    // VAT.
                    if (vat != decimal.Zero)
                    {
                        ibAmt = Math.Truncate(ibHap / 1.1m);
                        ibVat = ibHap - ibAmt;
                    }
                    else
                    {
                        ibVat = decimal.Zero;
                        ibAmt = ibHap;
                    }
                    // The grid EA price goes to sleaga_260 and the box price to slboxga_260, and
                    // the master costs go to ibboxga_260 and ibeaga_260. dno, chk and chasu are
                    // constants. Both timestamps get server time as style 20 text, and sys_user
                    // and sys_delete both get EmpCd.
                    cn.Execute("INSERT INTO WJ260 (saup_260,ymd_260,custcd_260,sangho_260,junno_260,dno_260,seq_260,jpcd_260,danwi_260,cnt_260,boxqty_260,eaqty_260,totqty_260,ibboxga_260,ibeaga_260,slboxga_260,sleaga_260,amt_260,vat_260,hap_260,ibamt_260,ibvat_260,ibhap_260,center_260,gubun_260,vatgb_260,chk_260,buse_260,sacd_260,chasu_260,prt_260,memo_260,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SP,@Y,@cust,@nm,@junno,'C',@seq,@jp,@danwi,@cnt,@box,@ea,@tot,@pibBox,@pibEa,@slbox,@slea,@amt,@vat,@hap,@ibAmt,@ibVat,@ibHap,@center,@gubun,@vatgb,0,@buse,@sacd,@chasu,'오전',@memo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)", new
                    {
                        SP = AppGlobals.SaupCd,
                        Y = ymd,
                        cust = cust,
                        nm = name,
                        junno = junNo,
                        seq = seq,
                        jp = jp,
                        danwi = danwi,
                        cnt = cnt,
                        box = box,
                        ea = ea,
                        tot = tot,
                        pibBox = boxCost,
                        pibEa = eaCost,
                        slbox = boxga,
                        slea = danga,
                        amt = amt,
                        vat = vat,
                        hap = hap,
                        ibAmt = ibAmt,
                        ibVat = ibVat,
                        ibHap = ibHap,
                        center = center,
                        gubun = gubun,
                        vatgb = vatgb,
                        buse = buse,
                        sacd = sacd,
                        chasu = 0,
                        memo = SS(Conversions.ToString(rw.Cells[G_MEMO].Value)),
                        U = AppGlobals.EmpCd
                    }, tx);
                }
                // The commit comes only after every row is inserted. The success message and
                // ProMaxNo run only after it, so an exception anywhere above leaves the stored
                // quote as it was.
                tx.Commit();
            }
            System.Windows.Forms.MessageBox.Show("저장 되었습니다.", this.Text);
            // ProMaxNo receives the number actually used, including one just assigned by the MAX+1
            // step.
            ProMaxNo(junNo);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN2100.ProSave", ex);
            System.Windows.Forms.MessageBox.Show("저장 오류: " + ex.Message, this.Text);
        }
        finally
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Removes every line of the quote key with one statement and no transaction. Only after it
    /// succeeds does it clear the grid, totals and entry fields.
    /// </summary>
    private void ProDelete()
    {
        string ymd = Combine();
        string name = SS(((System.Windows.Forms.Control)cboCust).Text);
        int junNo = ToInt(((System.Windows.Forms.Control)cboJUNNO).Text);
        if (!IsYmd8(ymd) || name.Length == 0)
        {
            System.Windows.Forms.MessageBox.Show("견적일/견적처를 확인하세요.", this.Text);
            return;
        }
        if (!QuoteScopeOk(ymd, name, junNo))
            return;
        try
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                // The key uses the number as read from the box, so a number of 0 matches lines
                // stored under 0.
                cn.Execute("DELETE FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N AND junno_260=@J",
                    new { SP = AppGlobals.SaupCd, Y = ymd, N = name, J = junNo });
            }
            dgv.Rows.Clear();
            RecalcTotals();
            ClearEntry();
            System.Windows.Forms.MessageBox.Show("삭제 되었습니다.", this.Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN2100.ProDelete", ex);
            System.Windows.Forms.MessageBox.Show("삭제 오류: " + ex.Message, this.Text);
        }
        finally
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Stores cash, card, bank and discount amounts for the quote into WJ140, then runs
    /// pg_WJ320_summary for the same business, date and customer. The customer code is required
    /// here, not the name.
    /// </summary>
    private void btnSugum_Click(object sender, System.EventArgs e)
    {
        string ymd = Combine();
        string cust = CodeOf(cboCode);
        int junNo = ToInt(((System.Windows.Forms.Control)cboJUNNO).Text);
        if (!IsYmd8(ymd) || cust.Length == 0)
        {
            System.Windows.Forms.MessageBox.Show("견적일/견적처를 확인하세요.", ((System.Windows.Forms.Form)this).Text);
            return;
        }
        decimal cash = WonInput.Parse(((System.Windows.Forms.Control)txtCash).Text);
        decimal card = WonInput.Parse(((System.Windows.Forms.Control)txtCard).Text);
        decimal bank = WonInput.Parse(((System.Windows.Forms.Control)txtBank).Text);
        decimal hal = WonInput.Parse(((System.Windows.Forms.Control)txtHAL).Text);
        try
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                // The count picks one of four outcomes. No row and all four amounts zero writes
                // nothing. No row and any amount non-zero inserts. An existing row and any amount
                // non-zero updates. An existing row and all amounts zero deletes. A discount of
                // 500 alone counts as non-zero.
                int exists = cn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J", new
                {
                    SP = AppGlobals.SaupCd,
                    Y = ymd,
                    C = cust,
                    J = junNo
                });
                // Payments are keyed by customer code, not by the name that quote lines use. If no
                // row exists, one is inserted only when cash, card, bank or discount is non-zero.
                if (exists <= 0)
                {
                    if (cash != decimal.Zero || card != decimal.Zero || bank != decimal.Zero || hal != decimal.Zero)
                        cn.Execute("INSERT INTO WJ140 (saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,cash_140,card_140,bank_140,halin_140,memo_140,chk_140,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SP,@Y,@C,@U,@C,@J,'C',@cash,@card,@bank,@hal,'견적전표수금',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)", new
                        {
                            SP = AppGlobals.SaupCd,
                            Y = ymd,
                            C = cust,
                            U = AppGlobals.EmpCd,
                            J = junNo,
                            cash = cash,
                            card = card,
                            bank = bank,
                            hal = hal
                        }, null, null);
                }
                else if (cash != decimal.Zero || card != decimal.Zero || bank != decimal.Zero || hal != decimal.Zero)
                {
                    // All four amounts are overwritten, so a field the user cleared to zero is
                    // stored as zero while the row is kept.
                    cn.Execute("UPDATE WJ140 SET cash_140=@cash, card_140=@card, bank_140=@bank, halin_140=@hal, memo_140='견적전표수금', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J", new
                    {
                        SP = AppGlobals.SaupCd,
                        Y = ymd,
                        C = cust,
                        U = AppGlobals.EmpCd,
                        J = junNo,
                        cash = cash,
                        card = card,
                        bank = bank,
                        hal = hal
                    },
                        null, null);
                }
                else
                {
                    // Reached only when a row exists and every amount is zero, so the row is
                    // removed rather than left with zeros.
                    cn.Execute("DELETE FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J", new
                    {
                        SP = AppGlobals.SaupCd,
                        Y = ymd,
                        C = cust,
                        J = junNo
                    }, null, null);
                }
                try
                {
                    // 300 is Dapper's command timeout in seconds. The summary is keyed by date and
                    // customer, not by quote number.
                    cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new
                    {
                        S = AppGlobals.SaupCd,
                        Y = ymd,
                        C = cust,
                        U = AppGlobals.EmpCd
                    }, null, 300);
                }
                catch
                {
                }
            }
            System.Windows.Forms.MessageBox.Show("수금이 저장되었습니다.", ((System.Windows.Forms.Form)this).Text);
            return;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN2100.btnSugum", ex);
            System.Windows.Forms.MessageBox.Show("수금 저장 오류: " + ex.Message, ((System.Windows.Forms.Form)this).Text);
        }
        finally
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Copies each grid row's EA and box prices into WJ060 for the customer code after a Yes
    /// confirmation. Each row's update-or-insert runs on its own, so an error midway leaves earlier
    /// rows already written.
    /// </summary>
    private void btnTukga_Click(object sender, System.EventArgs e)
    {
        string cust = CodeOf(cboCode);
        if (cust.Length == 0)
        {
            System.Windows.Forms.MessageBox.Show("견적처를 확인하세요.", ((System.Windows.Forms.Form)this).Text);
            return;
        }
        if (System.Windows.Forms.MessageBox.Show("그리드 단가를 견적처 특단가(WJ060)로 저장 하겠습니까?", ((System.Windows.Forms.Form)this).Text, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
            return;
        try
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            int n = 0, skipped = 0;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                foreach (System.Windows.Forms.DataGridViewRow rw in dgv.Rows)
                {
                    if (rw.IsNewRow)
                        continue;
                    string jp = SS(Conversions.ToString(rw.Cells[G_JPCD].Value));
                    if (jp.Length == 0)
                        continue;
                    decimal ea = ParseN(Conversions.ToString(rw.Cells[G_DANGA].Value));
                    // The column-count check yields a box price of zero when the grid has no cell
                    // at the G_BOXGA index.
                    decimal box = rw.Cells.Count > G_BOXGA ? ParseN(Conversions.ToString(rw.Cells[G_BOXGA].Value)) : decimal.Zero;
                    if (ea == decimal.Zero && box == decimal.Zero)  // 둘 다 0 이면 특단가에 넣지 않음
                    {
                        skipped++;
                        continue;
                    }
                    // 있으면 UPDATE, 없으면 INSERT.
                    // 0 이 아닌 단가만 반영.
                    int upd = cn.Execute("UPDATE WJ060 SET eaga_060=CASE WHEN @E<>0 THEN @E ELSE eaga_060 END, boxga_060=CASE WHEN @B<>0 THEN @B ELSE boxga_060 END, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J", new
                    {
                        SAUP = AppGlobals.SaupCd,
                        E = ea,
                        B = box,
                        U = AppGlobals.EmpCd,
                        C = cust,
                        J = jp
                    }, null, null);
                    // Zero rows updated means no WJ060 row exists yet, so one is inserted with
                    // both grid prices as they are (a zero stays zero) and kgga 0. Example of the
                    // update path: stored EA 1200 and box 14000 with grid EA 1300 and box 0 leaves
                    // box 14000 and sets EA to 1300.
                    if (upd <= 0)
                        cn.Execute("INSERT INTO WJ060 (saup_060,custcd_060,jpcd_060,eaga_060,boxga_060,kgga_060,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,@E,@B,0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)", new
                        {
                            SAUP = AppGlobals.SaupCd,
                            C = cust,
                            J = jp,
                            E = ea,
                            B = box,
                            U = AppGlobals.EmpCd
                        }, null, null);
                    // n counts rows written by either the update or the insert.
                    n += 1;
                }
            }
            // The skipped count is appended only when at least one row had both prices zero.
            System.Windows.Forms.MessageBox.Show($"특단가 저장 완료 ({n:#,##0}건)" + (skipped > 0 ? $"{Environment.NewLine}단가 0 이라 제외 : {skipped:#,##0}건" : ""), ((System.Windows.Forms.Form)this).Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN2100.btnTukga", ex);
            System.Windows.Forms.MessageBox.Show("특단가 저장 오류: " + ex.Message, ((System.Windows.Forms.Form)this).Text);
        }
        finally
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// 그리드 단가 → 상품별 매출단가(WJ061) UPSERT.
    /// </summary>
    private void btnMaechul_Click(object sender, System.EventArgs e)
    {
        string cust = CodeOf(cboCode);
        if (cust.Length == 0)
        {
            System.Windows.Forms.MessageBox.Show("견적처를 확인하세요.", ((System.Windows.Forms.Form)this).Text);
            return;
        }
        if (System.Windows.Forms.MessageBox.Show("그리드 단가를 매출품목(WJ061)으로 저장 하겠습니까?", ((System.Windows.Forms.Form)this).Text, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
            return;
        try
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            int n = 0;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                foreach (System.Windows.Forms.DataGridViewRow rw in dgv.Rows)
                {
                    if (rw.IsNewRow)
                        continue;
                    string jp = SS(Conversions.ToString(rw.Cells[G_JPCD].Value));
                    if (jp.Length == 0)
                        continue;
                    decimal ea = ParseN(Conversions.ToString(rw.Cells[G_DANGA].Value));
                    // Unlike the WJ060 path, no row is skipped for a zero price: the EA price is
                    // written even when it is 0, and the box price is always set to 0.
                    int upd = cn.Execute("UPDATE WJ061 SET boxga_061=0, eaga_061=@E, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J", new
                    {
                        SAUP = AppGlobals.SaupCd,
                        E = ea,
                        U = AppGlobals.EmpCd,
                        C = cust,
                        J = jp
                    }, null, null);
                    // Nothing updated means no row exists for this customer and product, so one is
                    // inserted.
                    if (upd <= 0)
                        cn.Execute("INSERT INTO WJ061 (saup_061,custcd_061,jpcd_061,boxga_061,eaga_061,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U)", new
                        {
                            SAUP = AppGlobals.SaupCd,
                            C = cust,
                            J = jp,
                            E = ea,
                            U = AppGlobals.EmpCd
                        }, null, null);
                    // n counts every row that has a product code.
                    n += 1;
                }
            }
            System.Windows.Forms.MessageBox.Show($"매출품목 저장 완료 ({n:#,##0}건)", ((System.Windows.Forms.Form)this).Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN2100.btnMaechul", ex);
            System.Windows.Forms.MessageBox.Show("매출품목 저장 오류: " + ex.Message, ((System.Windows.Forms.Form)this).Text);
        }
        finally
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    private void btnSearch_Click(object sender, System.EventArgs e)
    {
        ProSearch();
    }

    private void btnNew_Click(object sender, System.EventArgs e)
    {
        ProNew();
    }

    private void ProNew()
    {
        // After ClearEntry, focus depends on whether the customer box still holds text: an empty
        // box gets focus and selection, otherwise focus goes to the product field.
        ClearEntry();
        if (SS(((System.Windows.Forms.Control)cboCust).Text).Length == 0)
        {
            ((System.Windows.Forms.Control)cboCust).Focus();
            cboCust.SelectAll();
            ((System.Windows.Forms.ToolStripItem)lblStatus).Text = "  신규 입력 — 견적처를 입력하세요";
        }
        else
        {
            ((System.Windows.Forms.Control)txtJEPUM).Focus();
            ((System.Windows.Forms.ToolStripItem)lblStatus).Text = "  신규 입력 — 상품을 입력하세요";
        }
    }

    private void btnSave_Click(object sender, System.EventArgs e)
    {
        // ProSave runs only on a Yes answer; any other answer leaves the data untouched.
        if (System.Windows.Forms.MessageBox.Show("저장 하겠습니까?", ((System.Windows.Forms.Form)this).Text, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            ProSave();
    }

    private void btnDelete_Click(object sender, System.EventArgs e)
    {
        // Deletion proceeds only when DeleteConfirm.Show returns Yes.
        if (DeleteConfirm.Show("삭제 하겠습니까?", ((System.Windows.Forms.Form)this).Text, System.Windows.Forms.MessageBoxButtons.YesNo,
            System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            ProDelete();
    }

    private void btnPrint_Click(object sender, System.EventArgs e)
    {
        // The QUOTE document type is selected before DoQuotePrint runs.
        SaleDocForms.Selected("QUOTE");
        DoQuotePrint();
    }

    private void btnExcel_Click(object sender, System.EventArgs e)
    {
        // Export is refused when the grid has no rows.
        if (dgv.Rows.Count == 0)
        {
            System.Windows.Forms.MessageBox.Show("내보낼 자료가 없습니다.", ((System.Windows.Forms.Form)this).Text);
            return;
        }
        DoQuoteExcel();
    }

    private void btnSettings_Click(object sender, System.EventArgs e)
    {
        SaleDocForms.ShowSetupMenu(this, "QUOTE");
    }

    private void btnClose_Click(object sender, System.EventArgs e)
    {
        this.Close();
    }

    private string Combine()
    {
        // Each part is trimmed and left-padded with zeros, so a one-digit month such as 3 becomes
        // 03, and empty boxes give 00000000. Padding never shortens, so a three-digit part makes a
        // string longer than 8, which IsYmd8 rejects.
        return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
    }

    // "코드 이름" 형식 콤보 텍스트에서 앞의 코드만 꺼낸다.
    private static string CodeOf(System.Windows.Forms.ComboBox cbo)
    {
        string text = (cbo.Text ?? "").Trim();
        if (text.Length == 0)
            return "";
        // Example: "A01 Some Name" gives "A01". Text without a space is returned whole. Because
        // the text is already trimmed, a space can never be at index 0.
        int sp = text.IndexOf(' ');
        return (sp > 0 ? text.Substring(0, sp) : text).Trim();
    }

    /// <summary>
    /// Selects the combo item whose text starts with the code followed by a space, or equals the
    /// code. Code "A0" therefore does not match "A01 x". A blank code selects the first item (or -1
    /// when the list is empty), and an unmatched code is placed as plain combo text.
    /// </summary>
    private static void SelectByCode(System.Windows.Forms.ComboBox cbo, string code)
    {
        code = (code ?? "").Trim();
        if (code.Length == 0)
        {
            cbo.SelectedIndex = cbo.Items.Count > 0 ? 0 : -1;
            return;
        }
        for (int i = 0; i < cbo.Items.Count; i++)
        {
            string item = Conversions.ToString(cbo.Items[i]).Trim();
            if (item.StartsWith(code + " ") || item == code)
            {
                cbo.SelectedIndex = i;
                return;
            }
        }
        cbo.Text = code;
    }

    private static string SS(string s)
    {
        // Turns null into an empty string and trims, so callers can test Length without a null
        // check.
        return (s ?? "").Trim();
    }

    private static bool IsYmd8(string s)
    {
        // Accepts exactly eight digits forming a real calendar day, so 00000000 from empty boxes,
        // month 13 and day 31 in a 30-day month all return false.
        return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
    }
}
