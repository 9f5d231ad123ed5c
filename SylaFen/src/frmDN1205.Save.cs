/*
 * Saves, deletes and collects payment for one sales voucher, keyed by business code, date,
 * customer code and voucher number, and stores the window bounds. SaveGridCore reads the voucher's
 * old WJ120 rows, deletes them and reinserts each grid line with reread cost amounts. It logs
 * changed lines to WJ1204, updates WJ1201 and commits. ProSaveWJ140 inserts or updates the
 * voucher's WJ140 payment row, and ProDeleteJun deletes the lines and flags WJ1201 as deleted.
 * Each of the three then runs the summary procedures after the commit, and a failure there is only
 * logged.
 */
using System;
using System.Data;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// frmDN1205 — 저장(+WJ1204/수금) / 삭제 / 설정.
/// </summary>
public partial class frmDN1205 : Form
{
    /// <summary>
    /// Returns true only after the commit. It returns false on a bad date, a failed gate check or
    /// an exception. With an empty customer code it returns false silently. showStatus only decides
    /// whether the status label is updated.
    /// </summary>
    private bool SaveGridCore(bool showStatus)
    {
        string vY = CurAcYmd();
        if (!IsYmd8(vY)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return false; }
        string vCusCd = txtCustCd.Text.Trim();
        if (vCusCd.Length == 0) return false;

        // 전표번호: 0 이면 MAX+1 로 채번
        int vJun = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
        // Val reads the leading number of the combo text, so blank text gives 0. A 0 takes the
        // next number for this business, date and customer, outside any transaction. For example,
        // existing vouchers 1 and 2 give 3.
        if (vJun == 0)
            vJun = ScalarI("SELECT ISNULL(MAX(junno_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                new { SAUP = AppGlobals.SaupCd, Y = vY, C = vCusCd });

        // The gates see the resolved number, so a new voucher is checked under the number it is
        // about to get.
        if (!PassSaveGates(vY, vCusCd, vJun)) return false;

        string center = CodeOf(cboCenterCd), buse = CodeOf(cboBuseCd), sa = CodeOf(cboSaCd);
        int chasu = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboChasu.Text ?? "").Trim()));
        string dangb = (cboDanGb.Text ?? "").Trim().ToUpper();

        try
        {
            Cursor = Cursors.WaitCursor;
            using var cn = DbHelper.GetMainConnection();
            using var tx = cn.BeginTransaction();
            // The combo is rewritten with the resolved number while _suppressJun is raised for
            // just that write.
            _suppressJun = true; cboJunNo.Text = vJun.ToString(); _suppressJun = false;

            // 기존 행 값 보존(DELETE 전)
            var prev = new System.Collections.Generic.Dictionary<string, decimal[]>();
            // Captures each old line's box, each, total and price by trimmed product code before
            // the delete, so reinserted lines can carry their previous values. A duplicate code
            // keeps the last row read.
            foreach (var r0 in cn.Query<(string jp, decimal box, decimal ea, decimal tot, decimal sleaga)>(
                "SELECT jpcd_120,boxqty_120,eaqty_120,totqty_120,sleaga_120 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                new { SAUP = AppGlobals.SaupCd, Y = vY, C = vCusCd, J = vJun }, tx))
                prev[(r0.jp ?? "").Trim()] = new[] { r0.box, r0.ea, r0.tot, r0.sleaga };

            // The delete and the reinserts share one transaction, so an exception before the
            // commit leaves the old rows in place.
            cn.Execute("DELETE FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                new { SAUP = AppGlobals.SaupCd, Y = vY, C = vCusCd, J = vJun }, tx);

            // seq is raised for every filled grid row and lowered again for skipped ones, so
            // stored sequences stay contiguous. For example, rows A, blank, B are saved as 1 and
            // 2.
            int seq = 0;
            decimal ibeaga = 0, cnt = 0, point = 0, ibamt = 0, ibvat = 0, ibhap = 0;
            foreach (DataGridViewRow gr in dgv.Rows)
            {
                if (gr.IsNewRow) continue;
                seq++;
                // Grid columns read: 0 product code, 3 unit, 4 type, 6–9 box, each, total and unit
                // price, 10–12 amount, VAT and total, 13 tax flag, 14 memo.
                string jp = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(gr.Cells[0].Value ?? "").Trim();
                string danwi = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(gr.Cells[3].Value ?? "").Trim();
                string gubun = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(gr.Cells[4].Value ?? "").Trim();
                decimal box = ParseN(gr.Cells[6].Value);
                decimal ea = ParseN(gr.Cells[7].Value);
                decimal tot = ParseN(gr.Cells[8].Value);
                decimal eaga = ParseN(gr.Cells[9].Value);
                decimal amt = WonInput.Parse(gr.Cells[10].Value);
                decimal vat = WonInput.Parse(gr.Cells[11].Value);
                decimal hap = WonInput.Parse(gr.Cells[12].Value);
                string memo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(gr.Cells[14].Value ?? "").Trim();
                // Lines without a product code or with a zero total quantity are not stored.
                if (jp.Length == 0 || tot == 0) { seq--; continue; }

                // A blank type becomes a return when the total is negative, and a sale
                // otherwise.
                if (gubun.Length == 0) gubun = hap < 0m ? "반품" : "매출";
                // A blank unit is stored as EA.
                if (danwi.Length == 0) danwi = "EA";
                // A line is tax-exempt unless it has a VAT amount or column 13 already says
                // taxable.
                string vatgb = (vat == 0 && (Microsoft.VisualBasic.CompilerServices.Conversions.ToString(gr.Cells[13].Value ?? "").Trim()) != "과세")
                    ? "면세" : "과세";

                // Deferred-delivery and sample lines carry no unit price, amount, VAT or
                // total.
                if (gubun == "미송" || gubun == "샘플")
                { eaga = 0; amt = 0; hap = 0; vat = 0; }

                // 원가/재고금액 — 상품단가 재조회
                ReadIbGa(cn, tx, jp, out ibeaga, out cnt, out point);
                // Cost amounts come from the unit cost reread inside the transaction, times the
                // total quantity, with VAT only for taxable lines.
                CalcIb(ibeaga, tot, vatgb == "과세", out ibamt, out ibvat, out ibhap);
                // Deferred-delivery and sample lines also store zero cost amounts.
                if (gubun == "미송" || gubun == "샘플") { ibamt = 0; ibvat = 0; ibhap = 0; }

                // A product that was not on the old voucher gets four zeros. Its previous total is
                // then 0, so it never produces a WJ1204 row.
                decimal[] pv = prev.ContainsKey(jp) ? prev[jp] : new decimal[4];

                // The type label is converted by GubunToDb before storage. The old box, each,
                // total and price ride along in the pv values.
                InsertWj120(cn, tx, vY, vCusCd, vJun, seq, jp, danwi, cnt, box, ea, tot, ibeaga,
                    eaga, amt, vat, hap, center, GubunToDb(gubun), vatgb, buse, sa, chasu, dangb, ibamt, ibvat, ibhap,
                    memo, true, null, pv[0], pv[1], pv[2], pv[3], 0m, point, 0, 0);

                // 기존 행과 수량이 달라졌을 때 WJ1204 기록
                if (pv[2] != 0m && eaga != 0m)
                    if (tot != pv[2] || eaga != pv[3])
                    {
                        // Written only when the old total and the new price are nonzero and either
                        // the total or the price changed. For example, old 10 at 500 and new 8 at
                        // 500 is recorded. An error here is logged and the loop goes on to the
                        // next line.
                        try { InsertWj1204(cn, tx, vY, vCusCd, vJun, seq, chasu, jp, danwi, cnt, dangb, pv[0], pv[1], pv[2], pv[3],
                            box, ea, tot, ibeaga, eaga, amt, vat, hap, ibamt, ibvat, ibhap, center, GubunToDb(gubun), vatgb, buse, sa, memo); }
                        catch (Exception ex) { ErrorLogger.Log("frmDN1205.WJ1204", ex); }
                    }
            }

            // WJ1201 사후관리
            UpsertWJ1201(cn, tx, vY, vCusCd, vJun);
            // The commit happens only after every line and the WJ1201 update have run without
            // error.
            tx.Commit();

            // 저장 후속 처리 (집계 + 로그)
            try
            {
                // These run on the same connection outside the transaction. A failure here is
                // logged, and the method still reports success.
                cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U", new { S = AppGlobals.SaupCd, Y = vY, Ce = center, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = vY, C = vCusCd, U = AppGlobals.EmpCd });
                // The save passes mode '2' here, the payment save passes '1', and the delete runs
                // both.
                cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U", new { S = AppGlobals.SaupCd, C = vCusCd, U = AppGlobals.EmpCd });
                SaveLog(cn, null, vY, "ProSave", vCusCd, vJun);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1205.SaveGridCore.proc", ex); }

            if (showStatus) lblStatus.Text = "  저장 완료";
            return true;
        }
        catch (Exception ex)
        {
            // Any exception before the commit leaves the transaction uncommitted, and disposing it
            // rolls back the delete and inserts.
            ErrorLogger.Log("frmDN1205.SaveGridCore", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
            return false;
        }
        finally { Cursor = Cursors.Default; }
    }

    // ---- ProSaveWJ140: 수금 -> WJ140 ----
    private void ProSaveWJ140()
    {
        // Checks the date and customer like the save but skips PassSaveGates, and only checks the
        // day closing.
        string vY = CurAcYmd();
        if (!IsYmd8(vY)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string vCusCd = txtCustCd.Text.Trim();
        if (vCusCd.Length == 0) return;
        // No number is assigned here, so a blank voucher number records payment against voucher 0.
        int vJun = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
        // The closing check is skipped when ChkSep020(1) is true. Otherwise magam_970 of 1 or more
        // for the date blocks the save.
        if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = vY }) >= 1)
        { MessageBox.Show($"{YmdDash(vY)} 일자마감되었습니다. 작업할 수 없습니다.", Text); txtDD.Focus(); return; }

        decimal cash = WonInput.Parse(txtCash.Text), card = WonInput.Parse(txtCard.Text),
                bank = WonInput.Parse(txtBank.Text), hal = WonInput.Parse(txtHal.Text);
        try
        {
            using var cn = DbHelper.GetMainConnection();
            using var tx = cn.BeginTransaction();
            // The row count decides between insert and update. A null count is treated as 0.
            int exists = cn.ExecuteScalar<int?>(
                "SELECT COUNT(*) FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                new { SP = AppGlobals.SaupCd, Y = vY, C = vCusCd, J = vJun }, tx) ?? 0;
            if (exists <= 0)
            {
                // The customer code fills both posno_140 and custcd_140, and the employee code
                // fills login_140 and sys_user.
                cn.Execute(
                    @"INSERT INTO WJ140 (saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,cash_140,card_140,bank_140,halin_140,memo_140,chk_140,sys_user,sys_insert,sys_update,sys_delete)
VALUES (@SP,@Y,@C,@U,@C,@J,'C',@cash,@card,@bank,@hal,'매출전표수금',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SP = AppGlobals.SaupCd, Y = vY, C = vCusCd, U = AppGlobals.EmpCd, J = vJun, cash, card, bank, hal }, tx);
            }
            else
            {
                // The update overwrites all four amounts rather than adding to them.
                cn.Execute(
                    @"UPDATE WJ140 SET cash_140=@cash, card_140=@card, bank_140=@bank, halin_140=@hal, memo_140='매출전표수금', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                    new { SP = AppGlobals.SaupCd, cash, card, bank, hal, U = AppGlobals.EmpCd, Y = vY, C = vCusCd, J = vJun }, tx);
            }
            tx.Commit();
            try
            {
                // The same after-commit pattern as the save: summary failures are logged and the
                // status still reports success.
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = vY, C = vCusCd, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U", new { S = AppGlobals.SaupCd, C = vCusCd, U = AppGlobals.EmpCd });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1205.ProSaveWJ140.proc", ex); }
            lblStatus.Text = "  수금 저장 완료";
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1205.ProSaveWJ140", ex); MessageBox.Show("수금 저장 오류: " + ex.Message, Text); }
    }

    // ---- ProDeleteJun ----
    private void ProDeleteJun()
    {
        string vY = CurAcYmd();
        if (!IsYmd8(vY)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string vCusCd = txtCustCd.Text.Trim();
        if (vCusCd.Length == 0) return;
        // A blank voucher number stays 0, and the delete then targets voucher 0.
        int vJun = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
        string center = CodeOf(cboCenterCd);
        // The same gates as the save, checked before any connection is opened.
        if (!PassSaveGates(vY, vCusCd, vJun)) return;
        try
        {
            Cursor = Cursors.WaitCursor;
            using var cn = DbHelper.GetMainConnection();
            using var tx = cn.BeginTransaction();
            cn.Execute("DELETE FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                new { SAUP = AppGlobals.SaupCd, Y = vY, C = vCusCd, J = vJun }, tx);
            // 사후관리 삭제 표시
            int upd = cn.Execute(
                @"UPDATE WJ1201 SET delchk_1201=1, sys_deluser=@U, sys_delete=CONVERT(varchar(50),GETDATE(),20)
WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, Y = vY, C = vCusCd, J = vJun }, tx);
            // When no WJ1201 row exists, a row already marked deleted is inserted with the next
            // daily sequence for the business. For example, a maximum of 4 gives 5, and no rows
            // gives 1.
            if (upd <= 0)
            {
                int seq = cn.ExecuteScalar<int?>(
                    "SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y",
                    new { SAUP = AppGlobals.SaupCd, Y = vY }, tx) ?? 1;
                cn.Execute(
                    @"INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete,delchk_1201,sys_deluser)
VALUES (@SAUP,@Y,@seq,@C,@J,'',0,0,@memo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),1,@U)",
                    new { SAUP = AppGlobals.SaupCd, Y = vY, seq, C = vCusCd, J = vJun, memo = (cboMemo.Text ?? "").Trim(), U = AppGlobals.EmpCd }, tx);
            }
            tx.Commit();
            try
            {
                // Both WJ030 modes are run because the delete affects sales and payment figures.
                cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U", new { S = AppGlobals.SaupCd, Y = vY, Ce = center, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = vY, C = vCusCd, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ030_ymd @S,'1',@C,@U", new { S = AppGlobals.SaupCd, C = vCusCd, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U", new { S = AppGlobals.SaupCd, C = vCusCd, U = AppGlobals.EmpCd });
                SaveLog(cn, null, vY, "ProDelete", vCusCd, vJun);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1205.ProDeleteJun.proc", ex); }
            // The grid is cleared, totals recomputed and the voucher list reloaded only after a
            // successful commit.
            dgv.Rows.Clear(); RecalcGridTotals();
            lblStatus.Text = "  전표 삭제 완료";
            LoadJunList();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1205.ProDeleteJun", ex); MessageBox.Show("삭제 오류: " + ex.Message, Text); }
        finally { Cursor = Cursors.Default; }
    }

    // ---- 설정 저장/복원 ----
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens or creates the key under HKCU. Bounds are stored as DWORDs, and
            // any registry error is swallowed.
            using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// Leaves the form as it is when the key is missing. A missing value falls back to 40, 40, 1600
    /// by 860, and any read or conversion error is swallowed.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            // 크기는 최소값 이상으로 보정한다.
            int w = Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1600)), MinimumSize.Width);
            int h = Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 860)), MinimumSize.Height);
            // Only the size is raised to MinimumSize: a stored width of 800 with a minimum of 1000
            // gives 1000. The left and top values are used as stored.
            SetBounds(
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_LEFT", 40)),
                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_TOP", 40)),
                w, h);
        }
        catch { }
    }
}
