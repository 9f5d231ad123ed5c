/*
 * Saves the purchase voucher shown in the grid. DoSave confirms with the user and calls
 * SaveGridCore110, which checks the closing gates. In one transaction it then replaces all stored
 * WJ110 lines of the voucher with the grid's rows, updates or inserts the WJ1101 header, and
 * records item prices. Each line's cost (ib) figures come from WJ020 values loaded in one batch by
 * LoadIbGaBatch110 and split into supply amount and VAT by CalcIb110. After commit, summary
 * procedures and a log entry run outside the transaction; if they fail, the error is only logged
 * and the save still returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static SylaFen.DbHelper;
using SylaFen.Core;

namespace SylaFen;

public partial class frmDN1100
{
    private void DoSave()
    {
        // Commits the cell being edited so its typed value is in Value before the rows are counted
        // and read; without it the last edit would be lost.
        dgv.EndEdit();
        if (VisibleRowCount() == 0) { MessageBox.Show("저장할 매입 품목이 없습니다.", Text); txtCustNm.Focus(); return; }
        if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        if (!SaveGridCore110()) return;
        // After a successful save the list is re-queried and focus returns to the customer name
        // box with its text selected for the next entry.
        ProSearch(); txtCustNm.Focus(); txtCustNm.SelectAll();
    }

    /// <summary>정산마감 게이트 (삭제 시 추가: 명세서 발행차단 + 확정 수정차단).</summary>
    private bool PassSaveGates(string acymd, string custcd, int junno, bool forDelete)
    {
        // A true ChkSep020(1) short-circuits and skips the check; otherwise a magam_970 of 1 or
        // more for the date blocks the work.
        if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y",
            new { S = SAUP, Y = acymd }) >= 1)
        { MessageBox.Show(YmdDash(acymd) + " 정산마감 되었습니다. 작업 권한 없습니다.", Text); txtDD.Focus(); return false; }
        if (forDelete)
        {
            // A print count of 1 or more blocks the change unless ChkSep020(2) is true.
            if (!ChkSep020(2) && ScalarI("SELECT prtcnt_1101 FROM WJ1101 WHERE saup_1101=@S AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J",
                new { S = SAUP, Y = acymd, C = custcd, J = junno }) >= 1)
            { MessageBox.Show("거래명세서 발행 된 전표로 수정 불가합니다.", Text); txtCustNm.Focus(); return false; }
            // A nonzero number in the chasu box marks confirmed data, which blocks the change
            // unless ChkSep020(4) is true; for example, a text of "3" gives 3.
            if ((int)Math.Round(Conversion.Val(cboChasu.Text.Trim())) != 0 && !ChkSep020(4))
            { MessageBox.Show("매입 확정 자료로 전표 수정 할 수 없습니다.", Text); txtCustNm.Focus(); return false; }
        }
        return true;
    }

    /// <summary>SaveLog. showStatus=true 이면 "저장 완료" 표시(Save). false 면 칼럼확정 등(ProSearch 후 표시).</summary>
    private bool SaveGridCore110(bool showStatus = true)
    {
        string acymd = CurAcYmd();
        if (!IsYmd8(acymd)) { MessageBox.Show("매입일이 잘못되었습니다.", Text); return false; }
        string custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0) return false;
        // Conversion.Val of an empty text gives 0, so a blank number box means a new voucher; if
        // the date and customer already have voucher numbers up to 2, the new one is 3.
        int junno = (int)Math.Round(Conversion.Val(cboJunNo.Text.Trim()));
        bool newJun = junno == 0;
        // An empty or zero voucher number means a new voucher: take the next number for this
        // business unit, date and customer. It is taken again under a lock inside the
        // transaction, so two saves at once cannot pick the same number.
        if (junno == 0)
            junno = ScalarI("SELECT ISNULL(MAX(junno_110),0)+1 FROM WJ110 WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C",
                new { S = SAUP, Y = acymd, C = custcd });
        // On this save path the gate ignores the voucher number, so checking with the provisional
        // number is enough.
        if (!PassSaveGates(acymd, custcd, junno, false)) return false;

        // Header values are read once before the transaction so every inserted line gets the same
        // center, department, chasu and price type.
        string center = CodeOf(cboCenterCd), buse = CodeOf(cboBuseCd), sacd = CodeOf(cboSaCd);
        int chasu = (int)Math.Round(Conversion.Val(cboChasu.Text.Trim()));
        string dangb = cboDanGb.Text.Trim().ToUpper();
        string custMg = lblCustMg.Text.Trim();

        try
        {
            Cursor = Cursors.WaitCursor;
            // Both are disposed at the end of the block; if an exception leaves the transaction
            // uncommitted, disposing it rolls back the delete and the inserts.
            using var cn = GetMainConnection();
            using var tx = cn.BeginTransaction();
            if (newJun)
                junno = cn.ExecuteScalar<int>("SELECT ISNULL(MAX(junno_110),0)+1 FROM WJ110 WITH (UPDLOCK, HOLDLOCK) WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C",
                    new { S = SAUP, Y = acymd, C = custcd }, tx);
            _suppressJun = true; cboJunNo.Text = junno.ToString(); _suppressJun = false;  // 번호입력 재조회 루프 차단(VB 동일)

            // 기존 sale/kum 보존 맵 (jpcd_110 별)
            var prevLines = new Dictionary<string, decimal[]>();
            // Must run before the delete below in the same transaction. Keys are trimmed item
            // codes; if one code is stored twice, the later row's values win.
            foreach (var s in cn.Query<(string jpcd, decimal box1, decimal ea1, decimal boxga1, decimal eaga1)>(
                "SELECT jpcd_110,boxqty1_110,eaqty1_110,boxga1_110,eaga1_110 FROM WJ110 WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C AND junno_110=@J",
                new { S = SAUP, Y = acymd, C = custcd, J = junno }, tx))
                prevLines[(s.jpcd ?? "").Trim()] = new[] { s.box1, s.ea1, s.boxga1, s.eaga1 };

            // Removes every stored line of the voucher; the grid rows are then written again with
            // seq renumbered from 1.
            cn.Execute("DELETE FROM WJ110 WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C AND junno_110=@J",
                new { S = SAUP, Y = acymd, C = custcd, J = junno }, tx);

            // Codes are gathered for one batch cost lookup; empty codes and duplicates are dropped
            // inside LoadIbGaBatch110.
            var jpLoadList = new List<string>();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                string code = Conversions.ToString(row.Cells[0].Value ?? "").Trim();
                if (code.Length > 0) jpLoadList.Add(code);
            }
            var ibGaMap = LoadIbGaBatch110(cn, tx, jpLoadList);

            // Grid columns are read by position: 0 code, 3 unit, 4 type, 6–9 quantities and
            // prices, 10–12 amounts, 13 tax type, 14 memo.
            int seq = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                string jpcd = Conversions.ToString(row.Cells[0].Value ?? "").Trim();
                string danwi = Conversions.ToString(row.Cells[3].Value ?? "").Trim();
                string gubun = Conversions.ToString(row.Cells[4].Value ?? "").Trim();
                decimal box = ParseN(row.Cells[6].Value);
                decimal ea = ParseN(row.Cells[7].Value);
                decimal boxga = ParseN(row.Cells[8].Value);
                decimal eaga = ParseN(row.Cells[9].Value);
                decimal amt = WonInput.Parse(row.Cells[10].Value);
                decimal vat = WonInput.Parse(row.Cells[11].Value);
                decimal hap = WonInput.Parse(row.Cells[12].Value);
                string vatgb = Conversions.ToString(row.Cells[13].Value ?? "").Trim();
                if (vatgb != "면세") vatgb = "과세";            // 과세/면세 둘만 (오전전용)
                string memo = Conversions.ToString(row.Cells[14].Value ?? "").Trim();  // 품목 비고

                // Rows without a code, or with both box and each quantity zero, are skipped before
                // seq++. For example, rows A (box 2), B (both 0) and C (each 5) get seq 1 and 2.
                if (jpcd.Length == 0) continue;
                if (box == 0 && ea == 0) continue;
                seq++;

                // A blank type is taken from the sign of the total: a hap of -5,000 gives "반품",
                // and zero or more gives "매입".
                if (gubun.Length == 0) gubun = hap < 0 ? "반품" : "매입";
                if (danwi.Length == 0) danwi = "EA";
                // Sample, gift and 미송 rows are stored with no amounts. Because vat is zeroed here
                // before CalcIb110, their cost total is not split into supply amount and VAT.
                if (gubun == "샘플" || gubun == "증정" || gubun == "미송") { amt = 0; vat = 0; hap = 0; }

                decimal ibboxga = 0, ibeaga = 0, cnt = 1;
                // An item missing from WJ020 keeps cost prices 0 and box count 1, so its cost
                // total is 0.
                if (ibGaMap.TryGetValue(jpcd, out var iv)) { ibboxga = iv.pibBoxga; ibeaga = iv.pibEaga; cnt = iv.boxCnt; }
                CalcIb110(ibboxga, ibeaga, box, ea, vat, out decimal ibamt, out decimal ibvat, out decimal ibhap);

                decimal box1 = box, ea1 = ea, boxga1 = boxga, eaga1 = eaga;
                // For an existing item the stored original values win over the current grid values; a
                // new item starts from its entry quantities and prices.
                if (prevLines.TryGetValue(jpcd, out var prev)) { box1 = prev[0]; ea1 = prev[1]; boxga1 = prev[2]; eaga1 = prev[3]; }

                // Stores both the current values and the box1/ea1/boxga1/eaga1 originals, plus the
                // computed cost figures.
                InsertWj110(cn, tx, acymd, custcd, junno, seq, jpcd, danwi, cnt,
                            box, ea, ibboxga, ibeaga, boxga, eaga, amt, vat, hap,
                            box1, ea1, boxga1, eaga1, ibamt, ibvat, ibhap,
                            center, gubun, vatgb, buse, sacd, chasu, dangb, memo);
                // Runs per row inside the same transaction, so a failure here rolls back the whole
                // voucher.
                SaveSpecialPrice110(cn, tx, custcd, jpcd, boxga, eaga, custMg);
            }

            // The header is written after the lines and before the commit, so lines and header are
            // committed together.
            UpsertWJ1101(cn, tx, acymd, custcd, junno);
            tx.Commit();

            try
            {
                // Summary procedures get a 300-second timeout. They run on the still-open
                // connection after the commit, so a failure cannot undo the saved voucher.
                cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U", new { S = SAUP, Y = acymd, Ce = center, U = AppGlobals.EmpCd }, commandTimeout: 300);
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = SAUP, Y = acymd, C = custcd, U = AppGlobals.EmpCd }, commandTimeout: 300);
                cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U", new { S = SAUP, C = custcd, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ120_buse @S,'2',@Y,@C,@U", new { S = SAUP, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                SaveLog(cn, acymd, "ProSave", custcd, junno);
            }
            catch (Exception exL) { ErrorLogger.Log("frmDN1100.SaveGridCore110.proc", exL); }
            if (showStatus) lblStatus.Text = "  저장 완료";
            return true;
        }
        catch (Exception ex)
        {
            // Any error before the commit lands here; the transaction is rolled back on disposal
            // and the user sees the exception message.
            ErrorLogger.Log("frmDN1100.SaveGridCore110", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text); return false;
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Reads one item's cost prices. A missing row gives the default tuple, so every null becomes
    /// 0, and a box count of zero or less becomes 1.
    /// </summary>
    private static void ReadIbGa110(SqlConnection cn, SqlTransaction tx, string jpcd,
        out decimal pibBoxga, out decimal pibEaga, out decimal boxCnt)
    {
        var r = cn.QueryFirstOrDefault<(decimal? eagaa, decimal? boxgaa, decimal? cnt)>(
            "SELECT eagaa_020, boxgaa_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx);
        pibEaga = r.eagaa ?? 0;
        pibBoxga = r.boxgaa ?? 0;
        boxCnt = r.cnt ?? 0;
        if (boxCnt <= 0) boxCnt = 1;
    }

    private static Dictionary<string, (decimal pibBoxga, decimal pibEaga, decimal boxCnt)> LoadIbGaBatch110(
        SqlConnection cn, SqlTransaction tx, List<string> jpcds)
    {
        var result = new Dictionary<string, (decimal pibBoxga, decimal pibEaga, decimal boxCnt)>();
        var uniq = new List<string>();
        var seen = new HashSet<string>();
        foreach (var j in jpcds)
        {
            // The HashSet keeps the first occurrence of each code in order, so a code entered on
            // several rows is queried once.
            if (!string.IsNullOrEmpty(j) && seen.Add(j)) uniq.Add(j);
        }

        if (uniq.Count == 0) return result;
        // A failed query is logged and rethrown, so the caller's save fails and rolls back.
        try
        {
            var rows = cn.Query<(string jpcd, decimal? eagaa, decimal? boxgaa, decimal? cnt)>(
                "SELECT jpcd_020, eagaa_020, boxgaa_020, cnt_020 FROM WJ020 WHERE jpcd_020 IN @J",
                new { J = uniq }, tx);
            foreach (var row in rows)
            {
                string k = (row.jpcd ?? "").Trim();
                decimal e = row.eagaa ?? 0, b = row.boxgaa ?? 0, qpc = row.cnt ?? 0;
                // A null or non-positive count becomes 1, so the box count stored per line is
                // never zero.
                if (qpc <= 0) qpc = 1;
                result[k] = (b, e, qpc);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1100.LoadIbGaBatch110", ex);
            throw;
        }

        return result;
    }

    /// <summary>
    /// 입고원가 계산:
    /// ibHap =박스×박스원가 + 낱개×낱개원가. VAT 있으면(과세/영세 과세성) 공급가=TRUNC(합계/1.1)(부가세내포방식,원 단위),
    /// VAT 없으면 합계 전액.
    /// </summary>
    private static void CalcIb110(decimal pibBoxga, decimal pibEaga, decimal box, decimal ea, decimal vat,
        out decimal ibamt, out decimal ibvat, out decimal ibhap)
    {
        ibhap = QtyRule.Won(pibBoxga * box + pibEaga * ea);
        // Only whether VAT is nonzero matters, not its size. For example, a 25,000 total gives
        // 25,000/1.1 = 22,727.27, so ibamt is 22,727 and ibvat is 2,273.
        if (vat != 0)
        {
            // For a return total of -25,000, truncation gives -22,727 and a VAT of -2,273, so the
            // two parts still add up to the total.
            ibamt = Math.Truncate(ibhap / 1.1m);   // VB Int() = 0방향 절삭
            ibvat = ibhap - ibamt;
        }
        else
        {
            ibvat = 0;
            ibamt = ibhap;
        }
    }

    /// <summary>
    /// The cols and vals lists pair by position and must keep the same order. dno is fixed to 'C',
    /// chk to 0 and Prt to '오전', and the three sys timestamps use the same GETDATE text.
    /// </summary>
    private void InsertWj110(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno, int seq,
        string jpcd, string danwi, decimal cnt, decimal box, decimal ea,
        decimal ibboxga, decimal ibeaga, decimal boxga, decimal eaga, decimal amt, decimal vat, decimal hap,
        decimal box1, decimal ea1, decimal boxga1, decimal eaga1, decimal ibamt, decimal ibvat, decimal ibhap,
        string center, string gubun, string vatgb, string buse, string sacd, int chasu, string dangb, string memo)
    {
        // The unit goes through SafeDanwi, and the memo through SafeText with a limit of 100.
        danwi = SafeDanwi(danwi);
        memo = SafeText(memo, 100);
        const string cols = "ymd_110,posno_110,login_110,custcd_110,junno_110,dno_110,seq_110,jpcd_110,danwi_110,cnt_110,boxqty_110,eaqty_110," +
            "ibboxga_110,ibeaga_110,boxga_110,eaga_110,amt_110,vat_110,hap_110,boxqty1_110,eaqty1_110,boxga1_110,eaga1_110," +
            "ibamt_110,ibvat_110,ibhap_110,center_110,gubun_110,vatgb_110,chk_110,buse_110,sacd_110,chasu_110,Prt_110,memo_110,dangb_110," +
            "sys_user,sys_insert,sys_update,sys_delete";
        const string vals = "@ymd,@posno,@user,@cust,@junno,'C',@seq,@jpcd,@danwi,@cnt,@box,@ea,@ibbg,@ibeg,@bg,@eg,@amt,@vat,@hap,@box1,@ea1,@bg1,@eg1," +
            "@ibamt,@ibvat,@ibhap,@center,@gubun,@vatgb,0,@buse,@sacd,@chasu,'오전',@memo,@dangb,@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";
        cn.Execute($"INSERT INTO WJ110 (saup_110,{cols}) VALUES (@S,{vals})", new
        {
            S = SAUP, ymd = acymd, posno = AppGlobals.PosNo, user = AppGlobals.EmpCd, cust = custcd, junno, seq, jpcd, danwi,
            cnt, box, ea, ibbg = ibboxga, ibeg = ibeaga, bg = boxga, eg = eaga, amt, vat, hap, box1, ea1, bg1 = boxga1, eg1 = eaga1,
            ibamt, ibvat, ibhap, center, gubun, vatgb, buse, sacd, chasu, memo, dangb
        }, tx);
    }

    private void UpsertWJ1101(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno)
    {
        // The summary text uses column 1 of the first non-new grid row. With 3 visible rows and a
        // first item of "사과" it becomes "사과외 2건".
        int rows = VisibleRowCount();
        string item1 = ""; if (rows > 0) foreach (DataGridViewRow r in dgv.Rows) { if (!r.IsNewRow) { item1 = Conversions.ToString(r.Cells[1].Value ?? "").Trim(); break; } }
        if (rows > 1) item1 += "외 " + (rows - 1) + "건";
        string memo = cboMemo.Text.Trim();
        item1 = SafeText(item1, 100); memo = SafeText(memo, 100);
        // Updates the header when one exists for the key; with no visible rows delchk is set to 1.
        int upd = cn.Execute(
            "UPDATE WJ1101 SET item_1101=@it, memo_1101=@memo, delchk_1101=@dc, sys_delete=@user, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
            "WHERE saup_1101=@S AND ymd_1101=@Y AND custcd_1101=@C AND junno_1101=@J",
            new { it = item1, memo, dc = rows <= 0 ? 1 : 0, user = AppGlobals.EmpCd, S = SAUP, Y = acymd, C = custcd, J = junno }, tx);
        if (upd <= 0)
        {
            // When no header matched, the next ymdseq for the date is taken, with 1 for the first
            // header that day. A new header starts with sale and kum at 0.
            int ymdseq = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(ymdseq_1101),0)+1 FROM WJ1101 WHERE saup_1101=@S AND ymd_1101=@Y", new { S = SAUP, Y = acymd }, tx) ?? 1;
            cn.Execute(
                "INSERT INTO WJ1101 (saup_1101,ymd_1101,ymdseq_1101,custcd_1101,junno_1101,item_1101,sale_1101,kum_1101,memo_1101,sys_user,sys_insert,sys_update,sys_delete) " +
                "VALUES (@S,@Y,@seq,@C,@J,@it,0,0,@memo,@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user)",
                new { S = SAUP, Y = acymd, seq = ymdseq, C = custcd, J = junno, it = item1, memo, user = AppGlobals.EmpCd }, tx);
        }
    }

    private void SaveSpecialPrice110(SqlConnection cn, SqlTransaction tx, string custcd, string jpcd, decimal boxga, decimal eaga, string custMg)
    {
        // The three price updates below are independent, and each runs only when its condition
        // holds.
        string orgb = (cn.ExecuteScalar<string>("SELECT orgb_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx) ?? "").Trim();
        // For this origin, WJ020 cost prices are overwritten only for nonzero prices: a box price
        // of 12,000 with an each price of 0 updates only boxgaa_020. The cost batch was loaded
        // before the row loop, so these updates do not change this save's cost figures.
        if (orgb == "시장사입")
        {
            var sets = new List<string>();
            if (boxga != 0) sets.Add("boxgaa_020=@bg");
            if (eaga != 0) sets.Add("eagaa_020=@eg");
            if (sets.Count > 0)
                cn.Execute("UPDATE WJ020 SET " + string.Join(",", sets) + " WHERE jpcd_020=@J", new { bg = boxga, eg = eaga, J = jpcd }, tx);
        }
        if (custMg == "직판")
        {
            // Updates only the box price when it is nonzero, otherwise only the each price, even
            // if that is 0. A missing row is inserted with both prices.
            string upd = boxga != 0 ? "boxga_070=@bg" : "eaga_070=@eg";
            int n = cn.Execute("UPDATE WJ070 SET " + upd + " WHERE saup_070=@S AND custcd_070=@C AND jpcd_070=@J",
                new { bg = boxga, eg = eaga, S = SAUP, C = custcd, J = jpcd }, tx);
            if (n <= 0)
                cn.Execute("INSERT INTO WJ070 (saup_070,custcd_070,jpcd_070,boxga_070,eaga_070,sys_user,sys_insert,sys_update,sys_delete) " +
                           "VALUES (@S,@C,@J,@bg,@eg,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { S = SAUP, C = custcd, J = jpcd, bg = boxga, eg = eaga, U = AppGlobals.EmpCd }, tx);
        }
        // WJ071 always takes both prices, zeros included. A "직판" customer updates both WJ070 and
        // WJ071.
        if (custMg == "영업" || custMg == "직판")
        {
            int n = cn.Execute("UPDATE WJ071 SET boxga_071=@bg, eaga_071=@eg, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                               "WHERE saup_071=@S AND custcd_071=@C AND jpcd_071=@J",
                new { bg = boxga, eg = eaga, U = AppGlobals.EmpCd, S = SAUP, C = custcd, J = jpcd }, tx);
            if (n <= 0)
                cn.Execute("INSERT INTO WJ071 (saup_071,custcd_071,jpcd_071,boxga_071,eaga_071,sys_user,sys_insert,sys_update,sys_delete) " +
                           "VALUES (@S,@C,@J,@bg,@eg,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { S = SAUP, C = custcd, J = jpcd, bg = boxga, eg = eaga, U = AppGlobals.EmpCd }, tx);
        }
    }
}
