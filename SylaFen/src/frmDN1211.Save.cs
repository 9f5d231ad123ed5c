/*
 * Saves a sales slip by deleting and re-inserting all its WJ120 lines in one transaction, writing
 * WJ1204 history for lines whose quantity or unit price changed, and updating the WJ1201 header
 * through UpsertWJ1201. It also saves collection amounts into WJ140 and deletes a slip by removing
 * its lines and flagging the header. Each of the three database methods reads the date, customer
 * and slip number from the form, opens the main connection and a transaction, and commits. After
 * the commit, on the same connection, it runs summary procedures whose errors are logged and
 * ignored. Form position and size are kept under REG_ROOT in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// 매출전표 작성.
/// - 저장 전 WJ120 기존 행 삭제 후 전체 재삽입
/// - 기존 전표와 수량/금액이 달라진 품목은 WJ1204 이력 기록
/// - 수금(WJ140) 저장, 전표 삭제(WJ1201 삭제 표시)
/// </summary>
public partial class frmDN1211 : Form
{
    // ---------------------------------------------------------------------
    //  전표 저장 (기존 행 삭제 후 전체 재삽입)
    // ---------------------------------------------------------------------
    private bool SaveGridCore(bool showStatus)
    {
        string ymd = CurAcYmd();
        if (!IsYmd8(ymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return false; }
        string custCd = txtCustCd.Text.Trim();
        // An empty customer code ends the save with false and shows no message, unlike a bad date.
        if (custCd.Length == 0) return false;

        // Conversion.Val reads only the leading number of the combo text, so text that does not
        // start with a digit gives 0. Zero means a new slip, numbered as the highest existing
        // number for this business, date and customer plus one. For example, existing slips 1 and
        // 3 give 4.
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        if (junno == 0)
            junno = ScalarI("SELECT ISNULL(MAX(junno_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, C = custCd });

        // The gates are checked with the resolved number, so a new slip is checked under the
        // number it will get, and a false result ends the save.
        if (!PassSaveGates(ymd, custCd, junno))
            return false;

        string centerCd = CodeOf(cboCenterCd);
        string buseCd = CodeOf(cboBuseCd);
        string saCd = CodeOf(cboSaCd);
        // The round and price type are read once here and applied to every inserted line.
        int chasu = (int)Math.Round(Conversion.Val((cboChasu.Text ?? "").Trim()));
        string danGbMain = (cboDanGb.Text ?? "").Trim().ToUpper();

        try
        {
            // The wait cursor is restored in the finally block on every path, including failures.
            Cursor = Cursors.WaitCursor;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                using (SqlTransaction tx = cn.BeginTransaction())
                {
                    // The resolved number is written back to the combo so a new slip shows the
                    // number it was saved under. _suppressJun is set only for the duration of that
                    // assignment.
                    _suppressJun = true;
                    cboJunNo.Text = junno.ToString();
                    _suppressJun = false;

                    // 저장 직전 기존 전표값(수량/금액) 미리 확보 — 아래 delete/insert로
                    // WJ120이 전면 재작성되므로, WJ1204 에 "정정 전(before)" 값을 기록하려면 이때 읽어둔다.
                    var prevLines = new Dictionary<string, decimal[]>();   // jpcd -> {boxqty, eaqty, totqty, sleaga}
                    // These reads must come before the DELETE below and use the same transaction.
                    // After the delete, the before values for WJ1204 and the old[] arguments no
                    // longer exist.
                    foreach (var p in cn.Query<(string jpcd, decimal boxQty, decimal eaQty, decimal totQty, decimal sleAga)>(
                        "SELECT jpcd_120,boxqty_120,eaqty_120,totqty_120,sleaga_120 FROM WJ120 " +
                        "WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno }, tx))
                        prevLines[(p.jpcd ?? "").Trim()] = new[] { p.boxQty, p.eaQty, p.totQty, p.sleAga };

                    // 기존 전표 삭제 후 전체 재삽입
                    cn.Execute(
                        "DELETE FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno }, tx);

                    // lineNo counts stored lines from 1 and is decremented again for skipped rows.
                    int lineNo = 0;
                    decimal ibeaga = 0, cnt = 0, ibamt = 0, ibvat = 0, ibhap = 0;
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        // The grid's blank entry row is never saved.
                        if (row.IsNewRow) continue;
                        lineNo++;
                        // Cells 0, 3 and 4 hold code, unit and type. Cells 6 to 9 hold quantities
                        // and unit price, and cells 10 to 12 hold money. Cell 1 only labels the
                        // row in the mismatch message, and cell 13 is read for the tax decision.
                        string jpcd = Convert.ToString(row.Cells[0].Value ?? "").Trim();
                        string danwi = Convert.ToString(row.Cells[3].Value ?? "").Trim();
                        string gubun = Convert.ToString(row.Cells[4].Value ?? "").Trim();
                        decimal box = ParseN(row.Cells[6].Value);
                        decimal ea = ParseN(row.Cells[7].Value);
                        decimal tot = ParseN(row.Cells[8].Value);
                        decimal eaga = ParseN(row.Cells[9].Value);
                        // Money columns go through WonInput.Parse, while quantities and unit price
                        // go through ParseN.
                        decimal amt = WonInput.Parse(row.Cells[10].Value);
                        decimal vat = WonInput.Parse(row.Cells[11].Value);
                        decimal hap = WonInput.Parse(row.Cells[12].Value);
                        string memo = Convert.ToString(row.Cells[14].Value ?? "").Trim();

                        // Rows with no product code or a zero total quantity are skipped and
                        // their number is given back. For example, rows A, blank, B are stored as
                        // lines 1 and 2.
                        if (jpcd.Length == 0 || tot == 0) { lineNo--; continue; }

                        // The check only informs and the row is stored as entered. For example,
                        // 1000 + 100 against a total of 1000 warns but still saves all three
                        // values.
                        if (amt + vat != hap)
                            MessageBox.Show(
                                $"{lineNo}행 {Convert.ToString(row.Cells[1].Value ?? "").Trim()} 공급가 + 부가세 = 금액이 일치하지 않습니다." +
                                $"{Environment.NewLine}{Environment.NewLine}저장은 됩니다. 확인 후 다시 저장 바랍니다.",
                                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                        // An empty type is taken from the sign of the total: negative becomes 반품,
                        // zero or positive becomes 매출.
                        if (gubun.Length == 0) gubun = hap < 0 ? "반품" : "매출";
                        // A blank unit is stored as EA.
                        if (danwi.Length == 0) danwi = "EA";
                        // 면세 is chosen only when VAT is zero and cell 13 is not "과세". A zero-VAT
                        // row marked 과세 stays 과세, and any row with nonzero VAT is 과세 whatever cell
                        // 13 says.
                        string vatgb = (vat == 0 && Convert.ToString(row.Cells[13].Value ?? "").Trim() != "과세") ? "면세" : "과세";

                        // 금액 없는 구분 → 금액류 0
                        if (IsZeroGubun(gubun))
                        {
                            // Quantities are kept and only price and money are cleared. The
                            // mismatch warning above has already used the entered amounts.
                            eaga = 0; amt = 0; vat = 0; hap = 0;
                        }

                        // 매입단가 조회 + IB 계산
                        ReadIbGa(cn, tx, jpcd, ref ibeaga, ref cnt);
                        // ibeaga, cnt and the IB totals are ref variables shared across the
                        // loop. Each row overwrites them through these calls.
                        CalcIb(ibeaga, tot, vatgb == "과세", ref ibamt, ref ibvat, ref ibhap);

                        if (IsZeroGubun(gubun))
                        {
                            // IB is still computed for these types so ibeaga and cnt are filled
                            // for the insert. Only the IB amounts are zeroed.
                            ibamt = 0; ibvat = 0; ibhap = 0;
                        }

                        // Products not on the previous version get an all-zero before array.
                        // Because old[2] is then 0, the history check below skips new products.
                        prevLines.TryGetValue(jpcd, out var old);
                        // The before array is ordered box, each, total, sale price. If a product
                        // appeared on several old lines, the last one read is the one kept.
                        // Duplicate grid rows of one product all compare against that same entry.
                        old ??= new decimal[4];

                        // The compacted lineNo is passed, so skipped rows leave no gaps in WJ120.
                        InsertWj120(cn, tx,
                            ymd, custCd, junno, lineNo,
                            jpcd, danwi,
                            cnt,
                            box, ea, tot, ibeaga,
                            eaga, amt, vat, hap, centerCd,
                            GubunToDb(gubun), vatgb,
                            buseCd, saCd,
                            chasu, danGbMain,
                            ibamt, ibvat, ibhap, memo,
                            true,
                            old[0], old[1], old[2], old[3]);

                        // 단가 변경 이력 (WJ1204) — 기존 전표와 수량/금액이 달라진 품목만 기록.
                        //   before = 저장 직전 WJ120 값
                        //   after  = 이번에 저장하는 전표 값
                        if (old[2] != 0 && eaga != 0 && (tot != old[2] || eaga != old[3]))
                        {
                            // History is written only for products that existed with a nonzero
                            // previous total quantity and still have a nonzero unit price, and whose
                            // values differ from the before values read above.
                            try
                            {
                                // Example: before total 10 at 500, saved as 12 at 500, is written
                                // because the totals differ. A row of a zero-amount type has eaga
                                // 0 and writes nothing.
                                InsertWj1204(cn, tx,
                                    ymd, custCd, junno, lineNo, chasu, jpcd, danwi,
                                    cnt, danGbMain,
                                    old[0], old[1], old[2], old[3],
                                    box, ea, tot, ibeaga,
                                    eaga, amt, vat, hap,
                                    ibamt, ibvat, ibhap,
                                    centerCd, GubunToDb(gubun), vatgb, buseCd, saCd,
                                    memo);
                            }
                            catch (Exception wj1204Ex)
                            {
                                // 이력 저장은 보조 기능 — 실패해도 전표 저장은 유지
                                ErrorLogger.Log("frmDN1211.WJ1204", wj1204Ex);
                            }
                        }
                    }

                    // WJ1201 저장
                    UpsertWJ1201(cn, tx, ymd, custCd, junno);

                    // Nothing is committed until every line and the header are written. An
                    // exception before this disposes the transaction uncommitted, which rolls back
                    // the DELETE so the old lines remain.
                    tx.Commit();
                }

                // 요약 금액 재계산
                // 요약 프로시저가 없을 수 있어 예외를 무시하고 전표 저장 자체는 유지한다.
                try
                {
                    // The calls run in order after the commit, so a failure in one skips the rest,
                    // including SaveLog, while the method still returns true.
                    cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U",
                        new { S = AppGlobals.SaupCd, Y = ymd, Ce = centerCd, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                        new { S = AppGlobals.SaupCd, Y = ymd, C = custCd, U = AppGlobals.EmpCd });
                    // The slip save passes '2' here. The collection save passes '1', and the
                    // delete passes both.
                    cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U",
                        new { S = AppGlobals.SaupCd, C = custCd, U = AppGlobals.EmpCd });
                    SaveLog(cn, null, ymd, "ProSave", custCd, junno);
                }
                catch (Exception sumEx)
                {
                    ErrorLogger.Log("frmDN1211.SaveGridCore.proc", sumEx);
                }
            }

            // Callers that pass false can save without touching the status label.
            if (showStatus) lblStatus.Text = "  저장 완료";
            return true;
        }
        catch (Exception ex)
        {
            // Any failure inside the transaction lands here with nothing committed, and the method
            // returns false.
            ErrorLogger.Log("frmDN1211.SaveGridCore", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
            return false;
        }
        finally { Cursor = Cursors.Default; }
    }

    // ---------------------------------------------------------------------
    //  수금 저장 (ProSaveWJ140)
    // ---------------------------------------------------------------------
    private void ProSaveWJ140()
    {
        string ymd = CurAcYmd();
        if (!IsYmd8(ymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string custCd = txtCustCd.Text.Trim();
        if (custCd.Length == 0) return;
        // Unlike the slip save, a zero number is not replaced with a new one. Empty combo text
        // therefore saves the collection under slip 0.
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        // 일자 마감 확인
        if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = ymd }) >= 1)
        { MessageBox.Show(YmdDash(ymd) + " 일자마감되었습니다. 작업할 수 없습니다.", Text); txtDD.Focus(); return; }

        // The amounts are parsed before any connection is opened.
        decimal cash = WonInput.Parse(txtCash.Text);
        decimal card = WonInput.Parse(txtCard.Text);
        decimal bank = WonInput.Parse(txtBank.Text);
        decimal hal = WonInput.Parse(txtHal.Text);

        try
        {
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                using (SqlTransaction tx = cn.BeginTransaction())
                {
                    // A null count is treated as 0, which leads to an insert.
                    int existing = cn.ExecuteScalar<int?>(
                        "SELECT COUNT(*) FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                        new { SP = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno }, tx) ?? 0;

                    if (existing <= 0)
                    {
                        // All three audit times are set to the same current time as text in
                        // CONVERT style 20, with fixed values for dno, memo and chk.
                        cn.Execute(
                            "INSERT INTO WJ140 (saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,cash_140,card_140,bank_140,halin_140,memo_140,chk_140,sys_user,sys_insert,sys_update,sys_delete) " +
                            "VALUES (@SP,@Y,@C,@U,@C,@J,'C',@cash,@card,@bank,@hal,'매출전표수금',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                            new { SP = AppGlobals.SaupCd, Y = ymd, C = custCd, U = AppGlobals.EmpCd, J = junno,
                                  cash, card, bank, hal }, tx);
                    }
                    else
                    {
                        // Only the four amounts, the memo and the audit columns change, and the
                        // key columns stay as they were.
                        cn.Execute(
                            "UPDATE WJ140 SET cash_140=@cash, card_140=@card, bank_140=@bank, halin_140=@hal, memo_140='매출전표수금', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                            "WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                            new { SP = AppGlobals.SaupCd, Y = ymd, C = custCd, U = AppGlobals.EmpCd, J = junno,
                                  cash, card, bank, hal }, tx);
                    }
                    tx.Commit();
                }
                try
                {
                    // Only the WJ320 and WJ030 procedures run here, and their failure does not
                    // undo the committed collection.
                    cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                        new { S = AppGlobals.SaupCd, Y = ymd, C = custCd, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U",
                        new { S = AppGlobals.SaupCd, C = custCd, U = AppGlobals.EmpCd });
                }
                catch (Exception preEx)
                {
                    ErrorLogger.Log("frmDN1211.ProSaveWJ140.proc", preEx); // 서버 프로시저 오류는 무시
                }
            }
            // The status is set even when the procedures failed, because their errors are only
            // logged.
            lblStatus.Text = "  수금 저장 완료";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1211.ProSaveWJ140", ex);
            MessageBox.Show("수금 저장 오류: " + ex.Message, Text);
        }
    }

    // ---------------------------------------------------------------------
    //  매출전표 삭제 (ProDelete) — 품목 WJ120 삭제, 메모 사유 WJ1201 저장
    // ---------------------------------------------------------------------
    private void ProDeleteJun()
    {
        string ymd = CurAcYmd();
        if (!IsYmd8(ymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string custCd = txtCustCd.Text.Trim();
        if (custCd.Length == 0) return;
        // No new number is taken, so empty text reaches the gates and the DELETE as 0.
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        string centerCd = CodeOf(cboCenterCd);
        // The same gates as the slip save must pass before anything is removed.
        if (!PassSaveGates(ymd, custCd, junno)) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                using (SqlTransaction tx = cn.BeginTransaction())
                {
                    // Lines are removed outright, while the header is kept and only flagged.
                    cn.Execute("DELETE FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = custCd, J = junno }, tx);

                    // The affected-row count shows whether a header already existed for this slip.
                    int updated = cn.Execute(
                        "UPDATE WJ1201 SET delchk_1201=1, sys_deluser=@U, sys_delete=CONVERT(varchar(50),GETDATE(),20) " +
                        "WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                        new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, Y = ymd, C = custCd, J = junno }, tx);

                    // Without a header, a flagged one is inserted with an empty item, zero totals
                    // and the cboMemo text as its memo. Its sequence is the day's highest ymdseq
                    // plus one, for example 7 gives 8.
                    if (updated <= 0)
                    {
                        int ymdSeq = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd }, tx) ?? 1;
                        cn.Execute(
                            "INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete,delchk_1201,sys_deluser) " +
                            "VALUES (@SAUP,@Y,@seq,@C,@J,'',0,0,@memo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),1,@U)",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, seq = ymdSeq, C = custCd, J = junno,
                                  memo = (cboMemo.Text ?? "").Trim(), U = AppGlobals.EmpCd }, tx);
                    }
                    // The line DELETE and the header flag commit together or not at all.
                    tx.Commit();
                }

                try
                {
                    // All four summary calls run here, including both WJ030 modes, because a
                    // delete affects both sales and collections.
                    cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U",
                        new { S = AppGlobals.SaupCd, Y = ymd, Ce = centerCd, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                        new { S = AppGlobals.SaupCd, Y = ymd, C = custCd, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U",
                        new { S = AppGlobals.SaupCd, C = custCd, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U",
                        new { S = AppGlobals.SaupCd, C = custCd, U = AppGlobals.EmpCd });
                    SaveLog(cn, null, ymd, "ProDelete", custCd, junno);
                }
                catch (Exception sumEx)
                {
                    ErrorLogger.Log("frmDN1211.ProDeleteJun.proc", sumEx); // 서버 프로시저 오류 무시
                }
            }
            // The grid is cleared and totals recalculated only after the database work succeeded.
            // On an exception the grid keeps its rows.
            dgv.Rows.Clear();
            RecalcGridTotals();
            lblStatus.Text = "  전표 삭제 완료";
            // The slip list is reloaded so the deleted slip's entry reflects the change.
            LoadJunList();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1211.ProDeleteJun", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ---------------------------------------------------------------------
    //  폼 위치/크기 (SaveSettings/RestoreSettings)
    // ---------------------------------------------------------------------
    private void SaveSettings()
    {
        // CreateSubKey opens the key or creates it, and the bounds are stored as DWORDs. Any
        // registry error is swallowed, so closing the form never fails here.
        try
        {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// A missing key leaves the designer bounds as they are. Missing values fall back to 40, 40,
    /// 1600 by 860. Width and height are raised to at least MinimumSize.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            int l = Convert.ToInt32(k.GetValue("FORM_LEFT", 40));
            int t = Convert.ToInt32(k.GetValue("FORM_TOP", 40));
            int w = Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1600)), MinimumSize.Width);
            int h = Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 860)), MinimumSize.Height);
            // SetBounds runs last, so a value that fails conversion leaves the form's bounds
            // unchanged.
            SetBounds(l, t, w, h);
        }
        catch { }
    }
}
