/*
 * Saves, deletes and records receipts for one sales slip, and keeps the form's window bounds in
 * the registry. A slip is keyed by business site, sale date, customer code and slip number. Each
 * write path first checks the date, the customer and the permission gates. It then changes the
 * slip tables inside one transaction and commits. Only after the commit does it run the summary
 * procedures on the same connection, outside the transaction. A failure in those procedures is
 * logged and does not undo or fail the committed change.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using ExcelDataReader;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using static Microsoft.VisualBasic.Interaction;

namespace SylaFen
{
    public partial class frmDN1200 : global::System.Windows.Forms.Form
    {

    /// <summary>
    /// Returns false when a check fails or an exception reaches the outer catch, and true once the
    /// transaction has committed, even if the later summary procedures fail. showStatus only
    /// decides whether the timing text is written to lblStatus.
    /// </summary>
    private bool SaveGridCore(bool showStatus)
    {
        _lastSearchKey = "";                          // 저장 직후 재조회 허용
        string acymd = CurAcYmd();
        if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return false; }
        string custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0) return false;
        if (!CheckCenterBuse()) return false;
        // Conversion.Val reads the leading number of the combo text, so an empty or non-numeric
        // value gives 0. A 0 means a new slip, and its number is computed below.
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        if (junno == 0)
        {
            // The next number is MAX+1 within the same site, date and customer, read before the
            // transaction starts. With slips 1 to 3 already saved this gives 4, and the first slip
            // of the day gives 1.
            junno = ScalarI("SELECT ISNULL(MAX(junno_120),0)+1 FROM " + Tb("WJ120") +
                " WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C", new { SAUP = SaupOf("WJ120"), Y = acymd, C = custcd });
        }
        // The gates receive the final slip number, including one just computed for a new slip.
        if (!PassSaveGates(acymd, custcd, junno)) return false;
        string centerCd = CenterCd();
        string buseCd = BuseCd();
        string saCd = SaCdForSave();
        int chasu = (int)Math.Round(Conversion.Val((cboChasu.Text ?? "").Trim()));
        string danGb = (cboDanGb.Text ?? "").Trim().ToUpper();

        var sw = Stopwatch.StartNew();
        long dbMs = 0, procMs = 0;
        try
        {
            Cursor = Cursors.WaitCursor;
            using (var cn = DbHelper.GetMainConnection())
            {
                using (var tx = cn.BeginTransaction())
                {
                    // Writes the resolved number back into the combo so the screen shows the slip
                    // actually saved. _suppressJun is true only for that one assignment.
                    _suppressJun = true;
                    cboJunNo.Text = junno.ToString();
                    _suppressJun = false;

                    // 기존 전표의 품목별 수량/단가 메모리 보관
                    var prevLines = new System.Collections.Generic.Dictionary<string, decimal[]>();
                    // The old lines are read inside the same transaction, before the delete below
                    // removes them. They are keyed by trimmed item code, so a code that appears
                    // twice keeps the values of the last row read. Each array holds box, each,
                    // total quantity and unit price, in that order.
                    foreach (var e in Dapper.SqlMapper.Query<(string jpcd, decimal boxQty, decimal eaQty, decimal totQty, decimal sleAga)>(
                        cn, "SELECT jpcd_120,boxqty_120,eaqty_120,totqty_120,sleaga_120 FROM " + Tb("WJ120") +
                        " WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new { SAUP = SaupOf("WJ120"), Y = acymd, C = custcd, J = junno }, tx))
                        prevLines[(e.jpcd ?? "").Trim()] = new[] { e.boxQty, e.eaQty, e.totQty, e.sleAga };

                    // Every save rewrites the whole slip, so a row removed from the grid is gone
                    // from the table after the commit.
                    Dapper.SqlMapper.Execute(cn,
                        "DELETE FROM " + Tb("WJ120") + " WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new { SAUP = SaupOf("WJ120"), Y = acymd, C = custcd, J = junno }, tx);

                    // 루프 내 동일 코드 반복조회(N+1) → 그리드 코드 1회 적재 후 일괄 조회
                    var cdsSave = new System.Collections.Generic.List<string>();
                    // Blank codes are left out here. Rows that are later skipped for a zero
                    // quantity still add their code to the batch.
                    foreach (DataGridViewRow vr in dgv.Rows)
                    {
                        if (vr.IsNewRow) continue;
                        string code = Convert.ToString(vr.Cells[0].Value ?? "").Trim();
                        if (code.Length > 0) cdsSave.Add(code);
                    }
                    // Unit prices for all grid codes are loaded in one query. Codes missing from
                    // the result fall back to price 0 and cnt 1 below.
                    var costBySave = LoadCostBatch(cn, tx, cdsSave);

                    // rno counts only the rows that are inserted, so they are numbered 1, 2, 3
                    // with no gaps. Grid rows A, a blank row and B are stored as 1 and 2.
                    int rno = 0;
                    // The three IB values are declared once and passed by reference to CalcIb for
                    // each row. They are what InsertWj120 and InsertWj1204 receive for that row.
                    decimal ibamt = 0, ibvat = 0, ibhap = 0;
                    foreach (DataGridViewRow vr in dgv.Rows)
                    {
                        if (vr.IsNewRow) continue;
                        rno++;
                        string jpcd = Convert.ToString(vr.Cells[0].Value ?? "").Trim();
                        string danwi = Convert.ToString(vr.Cells[3].Value ?? "").Trim();
                        string gubun = Convert.ToString(vr.Cells[4].Value ?? "").Trim();
                        // The grid columns used are 0 code, 3 unit, 4 type, 6 box, 7 each, 8
                        // total, 9 unit price, 10 supply amount, 11 VAT, 12 sum, 13 tax type and
                        // 14 memo.
                        decimal box = ParseN(vr.Cells[6].Value), ea = ParseN(vr.Cells[7].Value), tot = ParseN(vr.Cells[8].Value);
                        decimal eaga = ParseN(vr.Cells[9].Value);
                        // Column 15 is optional. A grid with fewer cells saves slboxga as 0.
                        decimal slboxga = vr.Cells.Count > 15 ? ParseN(vr.Cells[15].Value) : 0m;
                        decimal amt = ParseN(vr.Cells[10].Value), vat = ParseN(vr.Cells[11].Value), hap = ParseN(vr.Cells[12].Value);
                        string bigo = Convert.ToString(vr.Cells[14].Value ?? "").Trim();
                        // Any text other than exactly the taxable label, including an empty cell,
                        // is stored as tax-exempt.
                        string vatgb = Convert.ToString(vr.Cells[13].Value ?? "").Trim() == "과세" ? "과세" : "면세";
                        // 품목코드 공란 또는 수량 0 인 행은 INSERT 없이 건너뜀
                        if (jpcd.Length == 0 || tot == 0) { rno--; continue; }   // INSERT되지 않은 행은 rno 보정
                        // An empty type is inferred from the sign of the total. A negative total is a
                        // return.
                        if (gubun.Length == 0) gubun = hap < 0 ? "반품" : "매출";
                        // An empty unit is saved as EA.
                        if (danwi.Length == 0) danwi = "EA";
                        if (IsZeroGubun(gubun)) { amt = 0; vat = 0; hap = 0; }   // 샘플증정 등 → 공급가/부가/금액/IB 0

                        // When a code is missing from the batch result, the cost price stays 0 and
                        // the count stays 1.
                        decimal ibeaga = 0, cnt = 1;
                        if (costBySave.TryGetValue(jpcd, out var cost)) { ibeaga = cost.Item1; cnt = cost.Item2; }
                        CalcIb(ibeaga, tot, vat, ref ibamt, ref ibvat, ref ibhap);
                        // This zeroing runs after CalcIb, so a zero-type row stores zero cost
                        // amounts even when its item has a cost price.
                        if (IsZeroGubun(gubun)) { ibamt = 0; ibvat = 0; ibhap = 0; }
                        // An item that was not on the old slip gets all-zero old values. Its old
                        // total is then 0, so the history condition below is false for it.
                        var old = prevLines.ContainsKey(jpcd) ? prevLines[jpcd] : new[] { 0m, 0m, 0m, 0m };

                        // The old box, each, total and price are passed along with the new values,
                        // so the line row receives both.
                        InsertWj120(cn, tx, acymd, custcd, junno, rno, jpcd, danwi, cnt, box, ea, tot, ibeaga, eaga, amt, vat, hap,
                            centerCd, GubunToDb(gubun), vatgb, buseCd, saCd, chasu, danGb, ibamt, ibvat, ibhap, bigo, true,
                            null, old[0], old[1], old[2], old[3], slboxga);
                        // 수량/단가 변경 시 WJ1204 이력 — 이력 실패는 메인 저장 무관
                        if (old[2] != 0 && eaga != 0 && (tot != old[2] || eaga != old[3]))
                        {
                            // History is written only when the item existed with a nonzero total,
                            // the new price is nonzero, and the total or price changed. Old 10 at
                            // 500 saved as 12 at 500 writes a history row. Any row with price 0
                            // writes none.
                            try
                            {
                                InsertWj1204(cn, tx, acymd, custcd, junno, rno, chasu, jpcd, danwi, cnt, danGb,
                                    old[0], old[1], old[2], old[3],
                                    box, ea, tot, ibeaga, eaga, amt, vat, hap, ibamt, ibvat, ibhap,
                                    centerCd, GubunToDb(gubun), vatgb, buseCd, saCd, bigo);
                            }
                            catch (Exception exH) { ErrorLogger.Log("frmDN1200.WJ1204", exH); }
                        }
                    }
                    // The slip header is upserted after all lines, inside the same transaction, so
                    // the lines and the header commit together.
                    UpsertWJ1201(cn, tx, acymd, custcd, junno);
                    tx.Commit();
                }
                // dbMs is measured after the transaction is disposed and before the procedures
                // run.
                dbMs = sw.ElapsedMilliseconds;   // 트랜잭션 종료 직후
                try
                {
                    // These calls run after the commit with no transaction. Car mode runs one
                    // summary, and the other mode runs four procedures, all using flag '2' where
                    // one is taken. Both then insert a 'ProSave' row into WJ950. Car mode takes
                    // the program id from LogPgId, while the other mode uses a fixed name.
                    if (IsCar)
                        cn.Execute("EXEC pg_CAR320_summary @CS,@Y,@C,@U; INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@U,@PG,'ProSave',@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20));",
                            new { SAUP = AppGlobals.SaupCd, CS = SaupOf("WJ320"), Y = acymd, C = custcd, J = junno, U = AppGlobals.EmpCd, PG = LogPgId });
                    else
                        cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U; EXEC pg_WJ320_summary @S,@Y,@C,@U; EXEC pg_WJ030_ymd @S,'2',@C,@U; EXEC pg_WJ120_buse @S,'2',@Y,@C,@U; INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@U,'frmDN1200','ProSave',@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20));",
                            new { SAUP = AppGlobals.SaupCd, S = AppGlobals.SaupCd, Y = acymd, Ce = centerCd, C = custcd, J = junno, U = AppGlobals.EmpCd });
                }
                catch (Exception exP) { ErrorLogger.Log("frmDN1200.SaveGridCore.proc", exP); }
                procMs = sw.ElapsedMilliseconds - dbMs;          // 프로시저 단계(EXEC 왕복·서버처리)
            }
            // The label shows total, transaction and procedure times. The total can be slightly
            // larger than the sum of the two, because the clock is still running.
            if (showStatus) lblStatus.Text = $"  저장 완료  ({sw.ElapsedMilliseconds:#,##0}ms · 저장 {dbMs:#,##0} / 집계 {procMs:#,##0})";
            // 저장 지연 진단 로그
            if (sw.ElapsedMilliseconds > 2000)
                ErrorLogger.LogInfo("frmDN1200.저장지연", $"총 {sw.ElapsedMilliseconds}ms (트랜잭션 {dbMs}ms / 집계프로시저 {procMs}ms) 행 {VisibleRowCount()}건");
            // MirrorSave runs only after the database work. If it throws, the outer catch shows an
            // error and returns false although the slip is already committed.
            MirrorSave(acymd, junno);
            return true;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.SaveGridCore", ex); MessageBox.Show("저장 오류: " + ex.Message, Text); return false; }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Stores the cash, card, bank and discount amounts for the current slip in WJ140. It updates
    /// the row for the key if one exists and inserts one otherwise, then reruns the summaries with
    /// flag '1'.
    /// </summary>
    private void ProSaveWJ140()
    {
        // This path checks, in order: receipts allowed on this screen, a valid date, a non-empty
        // customer, scope, write permission, the extra gate and then day closing.
        if (NoReceipt) { MessageBox.Show(this, "이 화면에서는 수금을 등록할 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
        string acymd = CurAcYmd();
        if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0) return;
        if (!ScopeOk(custcd, true, true)) return;
        // 등록 권한/마감 사전조건
        if (!CanWriteGate() || !ExtraSaveGate(acymd)) return;
        // Unlike save, a slip number of 0 is not replaced by a new number and is used as it
        // stands.
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        // Day closing blocks the receipt only when ChkSep020(1) is false and the closing value for
        // the date is 1 or more. This query reads WJ970 directly rather than through Tb.
        if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1) { MessageBox.Show(YmdDash(acymd) + " 일자마감되었습니다. 작업할 수 없습니다.", Text); txtDD.Focus(); return; }
        decimal cash = NumOf(txtCash), card = NumOf(txtCard), bank = NumOf(txtBank), hal = NumOf(txtHal);
        try
        {
            using (var cn = DbHelper.GetMainConnection())
            {
                using (var tx = cn.BeginTransaction())
                {
                    // The count and the following insert or update run in the same transaction, so
                    // the choice between insert and update and the write commit together.
                    int cnt = cn.ExecuteScalar<int>("SELECT COUNT(*) FROM " + Tb("WJ140") + " WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                        new { SP = SaupOf("WJ140"), Y = acymd, C = custcd, J = junno }, tx);
                    // A new row takes the customer code as its POS number and the employee code as
                    // its login, with dno 'C' and chk 0.
                    if (cnt <= 0)
                        cn.Execute("INSERT INTO " + Tb("WJ140") + " (saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,cash_140,card_140,bank_140,halin_140,memo_140,chk_140,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SP,@Y,@C,@U,@C,@J,'C',@cash,@card,@bank,@hal,'매출전표수금',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                            new { SP = SaupOf("WJ140"), Y = acymd, C = custcd, U = AppGlobals.EmpCd, J = junno, cash, card, bank, hal }, tx);
                    else
                        cn.Execute("UPDATE " + Tb("WJ140") + " SET cash_140=@cash, card_140=@card, bank_140=@bank, halin_140=@hal,"
                            + " memo_140='매출전표수금', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)"
                            + " WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                            new { SP = SaupOf("WJ140"), cash, card, bank, hal, U = AppGlobals.EmpCd, Y = acymd, C = custcd, J = junno }, tx);
                    tx.Commit();
                }
                // The summaries run after the commit and use flag '1', while a slip save uses '2'.
                // Their failure is logged only.
                try
                {
                    if (IsCar)
                        cn.Execute("EXEC pg_CAR320_summary @S,@Y,@C,@U", new { S = SaupOf("WJ320"), Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                    else
                    {
                        cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                        cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U", new { S = AppGlobals.SaupCd, C = custcd, U = AppGlobals.EmpCd });
                    }
                }
                catch (Exception exP) { ErrorLogger.Log("frmDN1200.ProSaveWJ140.proc", exP); }
            }
            // This text is set even when the summary procedures failed.
            lblStatus.Text = "  수금 저장 완료";
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.ProSaveWJ140", ex); MessageBox.Show("수금 저장 오류: " + ex.Message, Text); }
    }

    /// <summary>
    /// Deletes the slip's lines and marks its header deleted in one transaction, then reruns the
    /// summaries, writes a 'ProDelete' log, clears the grid and reloads the slip list. A slip
    /// number of 0 is used as it stands.
    /// </summary>
    private void ProDeleteJun()
    {
        _lastSearchKey = "";
        string acymd = CurAcYmd();
        if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0) return;
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        string center = CenterCd();
        if (!PassSaveGates(acymd, custcd, junno)) return;  // 삭제도 저장과 동일한 게이트 적용
        try
        {
            Cursor = Cursors.WaitCursor;
            using (var cn = DbHelper.GetMainConnection())
            {
                using (var tx = cn.BeginTransaction())
                {
                    cn.Execute("DELETE FROM " + Tb("WJ120") + " WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new { SAUP = SaupOf("WJ120"), Y = acymd, C = custcd, J = junno }, tx);
                    // Execute returns the number of header rows it marked. Zero means no header
                    // existed, so a header row is inserted already marked deleted, which still
                    // leaves a record of the deletion.
                    if (cn.Execute(
                        "UPDATE " + Tb("WJ1201") + " SET delchk_1201=1, sys_deluser=@U, sys_delete=CONVERT(varchar(50),GETDATE(),20)"
                        + " WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                        new { SAUP = SaupOf("WJ1201"), U = AppGlobals.EmpCd, Y = acymd, C = custcd, J = junno }, tx) <= 0)
                    {
                        // The header sequence is MAX+1 per site and date, not per customer, so
                        // seven headers that day give 8. ISNULL gives 1 on an empty table, and the
                        // ?? 1 covers a null scalar.
                        int maxSeq = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM " + Tb("WJ1201") + " WHERE saup_1201=@SAUP AND ymd_1201=@Y", new { SAUP = SaupOf("WJ1201"), Y = acymd }, tx) ?? 1;
                        // The inserted row has an empty item text, zero sale and receipt amounts,
                        // and takes its memo from Notice1Ctl.
                        cn.Execute("INSERT INTO " + Tb("WJ1201") + " (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete,delchk_1201,sys_deluser)"
                            + " VALUES (@SAUP,@Y,@seq,@C,@J,'',0,0,@memo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),1,@U)",
                            new { SAUP = SaupOf("WJ1201"), Y = acymd, seq = maxSeq, C = custcd, J = junno, memo = (Notice1Ctl.Text ?? "").Trim(), U = AppGlobals.EmpCd }, tx);
                    }
                    tx.Commit();
                }
                try
                {
                    // A delete touches both sales and receipts, so the non-car mode runs the day
                    // procedure with both '1' and '2'.
                    if (IsCar)
                        cn.Execute("EXEC pg_CAR320_summary @S,@Y,@C,@U", new { S = SaupOf("WJ320"), Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                    else
                    {
                        cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U", new { S = AppGlobals.SaupCd, Y = acymd, Ce = center, U = AppGlobals.EmpCd });
                        cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                        cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U", new { S = AppGlobals.SaupCd, C = custcd, U = AppGlobals.EmpCd });
                        cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U", new { S = AppGlobals.SaupCd, C = custcd, U = AppGlobals.EmpCd });
                    }
                    // SaveLog runs inside the same try, so a logging failure is also only recorded
                    // by ErrorLogger.
                    SaveLog(cn, null, acymd, "ProDelete", custcd, junno);
                }
                catch (Exception exP) { ErrorLogger.Log("frmDN1200.ProDeleteJun.proc", exP); }
            }
            // 사업장 0000·거래처 09026 전표 삭제 시 WJ110/WJ1101 동일 키 행 추가 삭제
            if (!IsCar && AppGlobals.SaupCd == "0000" && custcd == "09026")
                ProDeleteWJ110(acymd, junno, center);
            // The grid is cleared only after the database work returns without an exception
            // reaching this catch.
            dgv.Rows.Clear();
            RecalcGridTotals();
            lblStatus.Text = "  전표 삭제 완료";
            LoadJunList();
            MirrorDelete(acymd, junno);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.ProDeleteJun", ex); MessageBox.Show("삭제 오류: " + ex.Message, Text); }
        finally { Cursor = Cursors.Default; }
    }

    // 사업장 0001·거래처 90000 의 WJ110/WJ1101 동일 키 행 삭제 후 집계 재실행 — 별도 연결에서 단독 실행
    private void ProDeleteWJ110(string acymd, int junno, string center)
    {
        // Errors are only logged and never shown or rethrown, so ProDeleteJun finishes normally
        // even if this cleanup fails.
        try
        {
            using (var cn = DbHelper.GetMainConnection())
            {
                // The site and customer keys here are fixed and do not depend on the caller. Only
                // the date, slip number and center are passed in. The two deletes run without a
                // transaction, so the first can stay done if the second fails.
                cn.Execute("DELETE FROM WJ110  WHERE saup_110=@YS AND ymd_110=@Y "
                    + " AND custcd_110=@C  AND junno_110=@J",
                    new { YS = "0001", Y = acymd, C = "90000", J = junno });
                cn.Execute("DELETE FROM WJ1101 WHERE saup_1101=@YS AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J",
                    new { YS = "0001", Y = acymd, C = "90000", J = junno });
                try
                {
                    // These summaries run for the fixed site and customer, not for the slip that
                    // was deleted.
                    cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U", new { S = "0001", Y = acymd, Ce = center, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = "0001", Y = acymd, C = "90000", U = AppGlobals.EmpCd });
                }
                catch (Exception exP) { ErrorLogger.Log("frmDN1200.ProDeleteWJ110.proc", exP); }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1200.ProDeleteWJ110", ex); }
    }

    // ---------------- 창 위치/크기 저장-복원 ----------------
    private void SaveSettings()
    {
        // CreateSubKey opens the key or creates it. Position and size are stored as DWORD values,
        // and any registry error is ignored.
        try
        {
            using var k = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k is null) return;
            k.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }
    private void RestoreSettings()
    {
        try
        {
            // OpenSubKey returns null when the key is absent, and the form then keeps its designer
            // bounds. Each missing value falls back to its own default, 40, 40, 1600 or 860, and
            // width and height are never set below MinimumSize.
            using var k = global::Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k is null) return;
            SetBounds(
                Convert.ToInt32(k.GetValue("FORM_LEFT", 40)),
                Convert.ToInt32(k.GetValue("FORM_TOP", 40)),
                Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1600)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 860)), MinimumSize.Height));
        }
        catch { }
    }
    }
}
