/*
 * Saves payment amounts for a purchase slip, deletes a slip, and supplies the small helpers the
 * form relies on. A slip is keyed by business unit (SAUP), accounting date, customer code and slip
 * number; both main routines rebuild that key from the form's text boxes. Each routine first
 * writes rows inside one transaction and commits. It then runs the summary stored procedures on
 * the same connection, where failures are only logged, so committed rows stay even when a summary
 * fails. The remaining helpers check SEP020 permission flags, format and parse values, cut text by
 * byte width, and keep the window bounds in the registry.
 */
using System;
using System.Data;
using System.Data.Common;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace SylaFen;

public partial class frmDN1100 : Form
{
    // ------------------------------------------------------------
    //  전표 저장 (지급 전표 — WJ130)
    // ------------------------------------------------------------

    private void ProSaveWJ130()
    {
        // The date comes from the YY/MM/DD boxes; an impossible date such as 20240231 fails IsYmd8
        // and stops the save before any database work.
        var acYmd = CurAcYmd();
        if (!IsYmd8(acYmd))
        {
            MessageBox.Show("매입일이 잘못되었습니다.", Text);
            return;
        }
        var custCd = txtCustCd.Text.Trim();
        if (custCd.Length == 0) return;

        // Conversion.Val reads only the leading number, so "3번" gives 3 and an empty box gives 0.
        int junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        // Short-circuit: the WJ970 close flag is queried only for users without the SEP020 close
        // permission; a failed query makes ScalarI return 0, which counts as not closed.
        if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { S = SAUP, Y = acYmd }) >= 1)
        {
            MessageBox.Show(YmdDash(acYmd) + " 정산마감 되었습니다. 작업 권한 없습니다.", Text);
            txtDD.Focus();
            return;
        }

        decimal cash = WonInput.Parse(txtCash.Text);
        decimal card = WonInput.Parse(txtCard.Text);
        decimal bank = WonInput.Parse(txtBank.Text);
        decimal hal = WonInput.Parse(txtHal.Text);

        try
        {
            using var cn = DbHelper.GetMainConnection();
            using (var tx = cn.BeginTransaction())
            {
                // The count and the following insert or update run in the same transaction, so
                // together they act as an upsert on the four key columns.
                int exists = cn.ExecuteScalar<int?>(
                    "SELECT COUNT(*) FROM WJ130 WHERE saup_130=@S AND ymd_130=@Y AND custcd_130=@C AND junno_130=@J",
                    new { S = SAUP, Y = acYmd, C = custCd, J = junNo }, tx) ?? 0;
                // A new payment row gets dno 'C' and chk 0; an existing row keeps those and only
                // has its amounts and memo replaced.
                if (exists <= 0)
                    cn.Execute(
                        "INSERT INTO WJ130 (saup_130,ymd_130,posno_130,login_130,custcd_130,junno_130,dno_130,cash_130,card_130,bank_130,halin_130,memo_130,chk_130," +
                        "sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@S,@Y,@C,@U,@C,@J,'C',@cash,@card,@bank,@hal,'매입전표지급',0,@U," +
                        "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new { S = SAUP, Y = acYmd, C = custCd, U = AppGlobals.EmpCd, J = junNo, cash, card, bank, hal, tot = cash + card + bank }, tx);
                else
                    cn.Execute(
                        "UPDATE WJ130 SET cash_130=@cash, card_130=@card, bank_130=@bank, halin_130=@hal, memo_130='매입전표지급', " +
                        "sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                        "WHERE saup_130=@S AND ymd_130=@Y AND custcd_130=@C AND junno_130=@J",
                        new { cash, card, bank, hal, tot = cash + card + bank, U = AppGlobals.EmpCd,
                              S = SAUP, Y = acYmd, C = custCd, J = junNo }, tx);
                // Committing before the procedures means the saved amounts persist even if a
                // summary below throws.
                tx.Commit();
            }

            // 후처리
            try
            {
                // The summary may run long, hence the 300-second timeout; both calls share one
                // try, so if the first fails the second is skipped.
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new { S = SAUP, Y = acYmd, C = custCd, U = AppGlobals.EmpCd },
                    commandTimeout: 300);
                cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U",
                    new { S = SAUP, C = custCd, U = AppGlobals.EmpCd });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ProSaveWJ130.proc", ex); }
            // This status is shown even when a procedure failed, because the inner catch only
            // logs.
            lblStatus.Text = "  지급 저장 완료";
        }
        catch (Exception ex)
        {
            // Errors from opening the connection or inside the transaction land here; the
            // transaction is disposed without Commit, so its changes roll back.
            ErrorLogger.Log("frmDN1100.ProSaveWJ130", ex);
            MessageBox.Show("지급 저장 오류: " + ex.Message, Text);
        }
    }

    /// <summary>
    /// Without a customer code nothing is deleted and focus moves to the customer name box so one
    /// can be chosen.
    /// </summary>
    private void DoDelete()
    {
        if (txtCustCd.Text.Trim().Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProDeleteJun();
    }

    /// <summary>
    /// Deletes one slip: WJ110 lines are removed outright, while WJ1101 detail rows are kept and
    /// flagged delchk_1101=1 as a deletion record.
    /// </summary>
    private void ProDeleteJun()
    {
        var acYmd = CurAcYmd();
        if (!IsYmd8(acYmd))
        {
            MessageBox.Show("매입일이 잘못되었습니다.", Text);
            return;
        }
        var custCd = txtCustCd.Text.Trim();
        if (custCd.Length == 0) return;

        int junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        // The center code is read before the gates and transaction because only the WJ310 summary
        // after the commit uses it.
        string? debtBuse = CodeOf(cboCenterCd);

        // PassSaveGates runs in delete mode and its failure ends the routine before any row is
        // touched.
        if (!PassSaveGates(acYmd, custCd, junNo, forDelete: true))
            return;

        try
        {
            // The finally block restores the cursor on every exit path, including errors.
            Cursor = Cursors.WaitCursor;

            using var cn = DbHelper.GetMainConnection();
            using (var tx = cn.BeginTransaction())
            {
                cn.Execute(
                    "DELETE FROM WJ110 WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C AND junno_110=@J",
                    new { S = SAUP, Y = acYmd, C = custCd, J = junNo }, tx);

                // Execute returns the number of rows affected, which decides whether a history row
                // must be added below.
                int rec1101 = cn.Execute(
                    "UPDATE WJ1101 SET delchk_1101=1, sys_deluser=@U, " +
                    "sys_delete=CONVERT(varchar(50),GETDATE(),20) " +
                    "WHERE saup_1101=@S AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J",
                    new { U = AppGlobals.EmpCd, S = SAUP, Y = acYmd, C = custCd, J = junNo }, tx);

                // 상세 행이 없으면 삭제 이력 행을 남긴다
                if (rec1101 <= 0)
                {
                    // The next ymdseq counts per business unit and date: if the highest existing
                    // value is 5 this gives 6, and with no rows ISNULL makes it 0+1 = 1.
                    var maxSeq = cn.ExecuteScalar<int?>(
                        "SELECT ISNULL(MAX(ymdseq_1101),0)+1 FROM WJ1101 WHERE saup_1101=@S AND ymd_1101=@Y",
                        new { S = SAUP, Y = acYmd }, tx) ?? 1;
                    // The history row has an empty item, zero sale and amount, the memo from
                    // cboMemo, and is already flagged deleted.
                    cn.Execute(
                        "INSERT INTO WJ1101 (saup_1101,ymd_1101,ymdseq_1101,custcd_1101,junno_1101,item_1101,sale_1101,kum_1101,memo_1101,sys_user,sys_insert,sys_update,sys_delete,delchk_1101,sys_deluser) " +
                        "VALUES (@S,@Y,@seq,@C,@J,'',0,0,@memo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@U,1,@U)",
                        new { S = SAUP, Y = acYmd, seq = maxSeq, C = custCd, J = junNo, memo = (cboMemo.Text ?? "").Trim(), U = AppGlobals.EmpCd }, tx);
                }

                tx.Commit();
            }

            // 후처리 (트랜잭션 밖; 실패해도 삭제는 이미 커밋됨)
            try
            {
                // The five calls share one try, so a failure stops the rest, including the WJ950
                // log entry; both WJ030 variants '1' and '2' run here, while the payment save runs
                // only '1'.
                cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U",
                    new { S = SAUP, Y = acYmd, Ce = debtBuse, U = AppGlobals.EmpCd }, commandTimeout: 300);
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new { S = SAUP, Y = acYmd, C = custCd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U",
                    new { S = SAUP, C = custCd, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U",
                    new { S = SAUP, C = custCd, U = AppGlobals.EmpCd });
                SaveLog(cn, acYmd, "ProDelete", custCd, junNo);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ProDeleteJun.proc", ex); }

            // Only for business unit "0000" and customer "09026", the matching WJ120 slip with the
            // same date and number is also removed.
            if (AppGlobals.SaupCd == "0000" && custCd == "09026")
                ProDeleteWJ120(acYmd, junNo);

            // The grid is emptied and totals recomputed before the slip list is reloaded, so no
            // deleted lines stay on screen.
            dgv.Rows.Clear();
            RecalcGridTotals();
            lblStatus.Text = "  전표 삭제 완료";
            MessageBox.Show("삭제 되었습니다.", Text);
            LoadJunList();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1100.ProDeleteJun", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, Text);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Removes the WJ120 and WJ1201 rows for customer "90000" with the given date and slip number
    /// in one transaction, then refreshes summaries under business unit "0001". Errors are only
    /// logged and never shown, so the caller's delete message appears either way.
    /// </summary>
    private void ProDeleteWJ120(string acymd, int junno)
    {
        try
        {
            using var cn = DbHelper.GetMainConnection();
            using (var tx = cn.BeginTransaction())
            {
                cn.Execute(
                    "DELETE FROM WJ120 WHERE ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                    new { S = "0001", Y = acymd, C = "90000", J = junno }, tx);
                cn.Execute(
                    "DELETE FROM WJ1201 WHERE ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                    new { S = "0001", Y = acymd, C = "90000", J = junno }, tx);
                tx.Commit();
            }
            try
            {
                // An empty center code is passed to the WJ310 summary here, unlike the caller's
                // call, which passes the selected center.
                cn.Execute("EXEC pg_WJ310_summary @S,@Y,'',@U",
                    new { S = "0001", Y = acymd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new { S = "0001", Y = acymd, C = "90000", U = AppGlobals.EmpCd }, commandTimeout: 300);
                cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U",
                    new { S = "0001", C = "90000", U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ120_buse @S,'2',@Y,@C,@U",
                    new { S = "0001", Y = acymd, C = "90000", U = AppGlobals.EmpCd });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ProDeleteWJ120.proc", ex); }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1100.ProDeleteWJ120", ex);
        }
    }

    /// <summary>
    /// Writes one WJ950 audit row naming this form and the action label; it runs on the caller's
    /// connection without a transaction, and any error is swallowed so logging never interrupts a
    /// delete.
    /// </summary>
    private static void SaveLog(SqlConnection cn, string ymd, string action, string custcd, int junno)
    {
        try
        {
            cn.Execute(
                "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950," +
                "sys_user,sys_insert,sys_update,sys_delete) " +
                "VALUES (@SAUP,@Y,@U,'frmDN1100',@G,@C,@J,@U," +
                "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = custcd, J = junno });
        }
        catch { }
    }

    // ------------------------------------------------------------
    //  공용 - SEP020 정산마감 게이트
    // ------------------------------------------------------------

    // gubun: 1=정산마감(magam_020) 2=전표저장(junsave_020) 3=전표출력(junprt_020)
    //        4=출고저장(outsave_020) 5=출고출력(outprt_020) 6=세금계산서(segum_020)
    private static bool ChkSep020(int gubun)
    {
        // The ID is trimmed and upper-cased only for this bypass comparison; the query below uses
        // AppGlobals.EmpCd as stored.
        var emp = AppGlobals.EmpCd.Trim().ToUpper();
        if (emp == "QUATAFEN" || emp == "1000") return true;

        string col;
        // The column name can only be one of these six literals, so the interpolated SQL never
        // contains user text; any other gubun returns false without a query.
        switch (gubun)
        {
            case 1: col = "magam_020"; break;
            case 2: col = "junsave_020"; break;
            case 3: col = "junprt_020"; break;
            case 4: col = "outsave_020"; break;
            case 5: col = "outprt_020"; break;
            case 6: col = "segum_020"; break;
            default: return false;
        }
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // A missing SEP020 row, a NULL value or a query error all give false; only a value of
            // exactly 1 grants the right.
            int v = cn.ExecuteScalar<int?>(
                $"SELECT {col} FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd }) ?? 0;
            return v == 1;
        }
        catch { return false; }
    }

    /// <summary>
    /// Opens its own connection for each call and returns 0 for a NULL result or any error.
    /// </summary>
    private static int ScalarI(string sql, object prm)
    {
        try
        {
            using var cn = DbHelper.GetMainConnection();
            return cn.ExecuteScalar<int?>(sql, prm) ?? 0;
        }
        catch { return 0; }
    }

    /// <summary>
    /// "20240315" becomes "24-03-15"; any string not 8 characters long is returned unchanged.
    /// </summary>
    private static string YmdDash(string s) =>
        s.Length == 8 ? $"{s.Substring(2, 2)}-{s.Substring(4, 2)}-{s.Substring(6, 2)}" : s;

    // ------------------------------------------------------------
    //  공용 - 문자열 바이트 절단
    // ------------------------------------------------------------

    private static string SafeText(string s, int maxBytes)
    {
        // 한글 2바이트 기준 바이트 수 절단
        s ??= "";
        var sb = new System.Text.StringBuilder();
        int bytes = 0;
        foreach (char ch in s)
        {
            // Any char above 127 counts as 2 bytes: with maxBytes 5, "가나abc" keeps 가(2), 나(4),
            // a(5) and stops at b, giving "가나a"; a character is never split.
            int w = ch > 127 ? 2 : 1;
            if (bytes + w > maxBytes) break;
            sb.Append(ch);
            bytes += w;
        }
        return sb.ToString();
    }

    /// <summary>
    /// Each part is zero-padded: "2024", "3", "5" gives "20240305", and empty boxes give
    /// "00000000", which IsYmd8 rejects.
    /// </summary>
    private string CurAcYmd()
        => txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Exact parsing needs all 8 digits and a real calendar date.
    /// </summary>
    private static bool IsYmd8(string s)
        => DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

    /// <summary>
    /// Uses the caller's connection; NULL or any error gives 0.
    /// </summary>
    private static decimal ScalarD(SqlConnection cn, string sql, object prm)
    {
        try { return cn.ExecuteScalar<decimal?>(sql, prm) ?? 0m; }
        catch { return 0m; }
    }

    // ---------------------------------------------------------------
    //  공용 헬퍼
    // ---------------------------------------------------------------
    private static decimal PayVal(PayRow p, string which)
    {
        // A null row, a null amount or an unknown key all yield 0, so callers can sum results
        // without null checks.
        if (p == null) return 0m;
        return which switch
        {
            "kum"   => p.kum ?? 0m,
            "cash"  => p.cash ?? 0m,
            "card"  => p.card ?? 0m,
            "bank"  => p.bank ?? 0m,
            "halin" => p.halin ?? 0m,
            _       => 0m
        };
    }

    private static decimal ParseN(object? v)
    {
        // Thousand separators are stripped first, so "1,234.5" becomes 1234.5; null, DBNull and
        // unparsable text give 0.
        if (v == null || v == DBNull.Value) return 0m;
        return decimal.TryParse(v.ToString()!.Replace(",", "").Trim(),
                                out var d) ? d : 0m;
    }

    /// <summary>
    /// Null becomes an empty string; other input is trimmed.
    /// </summary>
    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>숫자 셀 표시 포맷: 0 이면 빈칸(가시성), 그 외 천단위 쉼표.</summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
    /// <summary>
    /// A null amount is treated as 0 and therefore shows as a blank cell.
    /// </summary>
    private static string FmtN(decimal? v) => FmtN(v ?? 0m);

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key under HKCU, creating it if missing; bounds are stored as
            // DWORD values.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { /* 레지스트리 저장 실패는 무시 */ }
    }

    private void RestoreSettings()
    {
        try
        {
            // OpenSubKey returns null when nothing was saved, leaving the designer bounds in
            // place.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            // Missing values fall back to 40, 40, 1600 and 860, and width and height are never set
            // below MinimumSize.
            SetBounds(
                Convert.ToInt32(key.GetValue("FORM_LEFT", 40)),
                Convert.ToInt32(key.GetValue("FORM_TOP", 40)),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1600)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 860)), MinimumSize.Height));
        }
        catch { /* 레지스트리 복원 실패는 무시 */ }
    }
}
