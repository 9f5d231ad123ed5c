/*
 * Saves sales lines for this form and keeps the slip header, customer prices and an action log in
 * step, using Dapper over a SQL Server connection. SaveLineImmediate checks the form's date,
 * customer and slip inputs and then opens one transaction. Inside it, ReadIbGa reads the item's
 * cost price and box count, and CalcIb turns them into cost amounts. Slip and line numbers come
 * from MAX+1 queries, the line is written by InsertWj120, and UpsertWJ1201 refreshes the header
 * for the first line before the commit. After the commit, three stored procedures and SaveLog run
 * outside the transaction, and their failures are only logged.
 */
using Microsoft.Data.SqlClient;
using System;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
namespace SylaFen
{
    public partial class frmDN1211 : Form
    {
        private static void InsertWj120(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno, int seq, string jpcd, string danwi, decimal cnt, decimal box, decimal ea, decimal tot, decimal ibeaga, decimal eaga, decimal amt, decimal vat, decimal hap, string center, string gubun, string vatgb, string buse, string sacd, int chasu, string dangb, decimal ibamt, decimal ibvat, decimal ibhap, string memo, bool includePrt, decimal box1 = 0m, decimal ea1 = 0m, decimal tot1 = 0m, decimal sleaga1 = 0m)
        {
            danwi = SafeDanwi(danwi);
            memo = SafeText(memo, 100);
            // 원본 Prt_120GShow(A)='오전'
            string cols = "saup_120,ymd_120,posno_120,login_120,custcd_120,junno_120,dno_120,seq_120,jpcd_120,danwi_120,cnt_120,boxqty_120,eaqty_120,ibeaga_120,sleaga_120,amt_120,vat_120,hap_120,boxqty1_120,eaqty1_120,totqty1_120,sleaga1_120,ibamt_120,ibvat_120,ibhap_120,center_120,gubun_120,vatgb_120,chk_120,buse_120,sacd_120,chasu_120,dangb_120,memo_120,";
            string vals = "@SAUP,@ymd,@cust,@user,@cust,@junno,'C',@seq,@jpcd,@danwi,@cnt,@box,@ea,@ibeaga,@sleaga,@amt,@vat,@hap,@box1,@ea1,@tot1,@sleaga1,@ibamt,@ibvat,@ibhap,@center,@gubun,@vatgb,0,@buse,@sacd,@chasu,@dangb,@memo,";
            // Prt_120 is written only when includePrt is true; SaveLineImmediate passes false, so
            // its lines leave the column out.
            if (includePrt)
            {
                cols += "Prt_120,";
                vals += "'오전',";
            }
            // The audit columns come last; the insert, update and delete stamps all get the same
            // GETDATE() text in style 20 (yyyy-mm-dd hh:mi:ss).
            cols += "sys_user,sys_insert,sys_update,sys_delete";
            vals += "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";
            string sql = "INSERT INTO WJ120 (" + cols + ") VALUES (" + vals + ")";
            cn.Execute(sql, new { SAUP = AppGlobals.SaupCd, ymd = acymd, cust = custcd, user = AppGlobals.EmpCd, junno, seq, jpcd, danwi, cnt, box, ea, tot, ibeaga, sleaga = eaga, amt, vat, hap, box1, ea1, tot1, sleaga1, ibamt, ibvat, ibhap, center, gubun, vatgb, buse, sacd, chasu, dangb, memo }, tx);
        }

        /// <summary>
        /// Writes one WJ1204 row for a line. newseq_120 and order_120 both take the line's seq, and
        /// posno_120 takes the customer code.
        /// </summary>
        private static void InsertWj1204(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno, int seq, int chasu, string jpcd, string danwi, decimal cnt, string dangb, decimal box1, decimal ea1, decimal tot1, decimal sleaga1, decimal box, decimal ea, decimal tot, decimal ibeaga, decimal sleaga, decimal amt, decimal vat, decimal hap, decimal ibamt, decimal ibvat, decimal ibhap, string center, string gubun, string vatgb, string buse, string sacd, string memo)
        {
            danwi = SafeDanwi(danwi);
            memo = SafeText(memo, 100);
            // seq1_120 counts across the whole slip (business, date, customer, slip number), not
            // per line. With existing values 1 to 3 the result is 4; with none, ISNULL gives
            // 0+1=1.
            int ps = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(seq1_120),0)+1 FROM WJ1204 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd, J = junno }, tx) ?? 1;
            string c1 = "saup_120,ymd_120,custcd_120,junno_120,seq_120,seq1_120,newseq_120,chasu_120,posno_120,login_120,dno_120,order_120,jpcd_120,danwi_120,cnt_120,dangb_120,boxqty1_120,eaqty1_120,totqty1_120,sleaga1_120,boxqty_120,eaqty_120,totqty_120,ibeaga_120,sleaga_120,amt_120,vat_120,hap_120,ibamt_120,ibvat_120,ibhap_120,center_120,buse_120,sacd_120,gubun_120,vatgb_120,memo_120,chk_120,sys_user,sys_insert,sys_update,sys_delete";
            string v1 = "@SAUP,@ymd,@cust,@junno,@seq,@ps,@seq,@chasu,@cust,@user,'C',@seq,@jpcd,@danwi,@cnt,@dangb,@box1,@ea1,@tot1,@sleaga1,@box,@ea,@tot,@ibeaga,@sleaga,@amt,@vat,@hap,@ibamt,@ibvat,@ibhap,@center,@buse,@sacd,@gubun,@vatgb,@memo,0,@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";
            cn.Execute("INSERT INTO WJ1204 (" + c1 + ") VALUES (" + v1 + ")", new { SAUP = AppGlobals.SaupCd, ymd = acymd, cust = custcd, junno, seq, ps, chasu, user = AppGlobals.EmpCd, jpcd, danwi, cnt, dangb, box1, ea1, tot1, sleaga1, box, ea, tot, ibeaga, sleaga, amt, vat, hap, ibamt, ibvat, ibhap, center, buse, sacd, gubun, vatgb, memo }, tx);
        }
        /// <summary>
        /// When no WJ020 row matches, QueryFirstOrDefault returns the default tuple with both
        /// fields null, so the cost becomes 0 and the box count becomes 1.
        /// </summary>
        private static void ReadIbGa(SqlConnection cn, SqlTransaction tx, string jpcd, ref decimal ibeaga, ref decimal boxCnt)
        {
            var row = cn.QueryFirstOrDefault<(decimal? Ibeaga, decimal? Cnt)>("SELECT eagaa_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx);
            ibeaga = row.Ibeaga ?? 0m;
            boxCnt = row.Cnt ?? 0m;
            if (boxCnt <= 0m) boxCnt = 1m;
        }
        private static void CalcIb(decimal ibeaga, decimal tot, bool taxable, ref decimal ibamt, ref decimal ibvat, ref decimal ibhap)
        {
            //  과세 = Fix(총액/1.1) (부가세 역산), 면세 = 총액 전액
            ibhap = QtyRule.Won(ibeaga * tot);
            // Example: if QtyRule.Won(ibeaga*tot) yields 3000 and the line is taxable, ibamt =
            // Truncate(2727.27…) = 2727 and ibvat = 273. The two parts always add back to ibhap.
            if (taxable) { ibamt = Math.Truncate(ibhap / 1.1m); ibvat = ibhap - ibamt; }
            else { ibvat = 0; ibamt = ibhap; }
        }

        /// <summary>
        /// Returns false on a failed input check or any exception before the commit. Once the line
        /// commits it returns true, even if the follow-up procedures fail. The amounts passed in
        /// are overwritten locally when gubun is a zero type.
        /// </summary>
        private bool SaveLineImmediate(string jpcd, string danwi, string gubun, decimal box, decimal ea, decimal tot, decimal eaga, decimal amt, decimal vat, decimal hap, string vatgb, string memo, bool isFirst)
        {
            string acymd = CurAcYmd();
            if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return false; }
            string custcd = txtCustCd.Text.Trim();
            if (custcd.Length == 0) return false;
            // Conversion.Val reads the leading number, so a blank combo gives 0, which later
            // triggers a new slip number.
            int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
            if (!PassSaveGates(acymd, custcd, junno)) return false;
            string center = CodeOf(cboCenterCd), buse = CodeOf(cboBuseCd), sacd = CodeOf(cboSaCd);
            int chasu = (int)Math.Round(Conversion.Val((cboChasu.Text ?? "").Trim()));
            string dangb = (cboDanGb.Text ?? "").Trim().ToUpper();
            // An empty gubun is chosen by sign: hap -5000 gives "반품", and hap 0 or more gives
            // "매출".
            if (gubun.Length == 0) gubun = hap < 0 ? "반품" : "매출";
            if (danwi.Length == 0) danwi = "EA";
            // Normalises vatgb. It becomes "면세" only when vat is 0 and vatgb is not already "과세".
            // So vat 0 with "과세" stays "과세", and vat 100 with "면세" becomes "과세".
            vatgb = vat == 0 && (vatgb ?? "").Trim() != "과세" ? "면세" : "과세";
            // 원본 frmDN1211.SaveNew: IsZero(Gubun) → EAGA=0, AMT/VAT/HAP=0 (frmDN1211)
            if (IsZeroGubun(gubun)) { eaga = 0; amt = 0; vat = 0; hap = 0; }
            try
            {
                // Both the connection and the transaction are disposed on leaving the try. A
                // transaction that has not been committed is rolled back on dispose, so a failure
                // before Commit leaves nothing written.
                using var cn = DbHelper.GetMainConnection();
                using var tx = cn.BeginTransaction();
                // WJ020 원가(IBEAGA/IBAMT/IBVAT/IBHAP) — 원본 Select WJ020: Case cnt0<=0 Then 1 Else cnt0 (나눗셈 0 방지)
                decimal ibeaga = 0m, boxCntV = 0m;
                ReadIbGa(cn, tx, jpcd, ref ibeaga, ref boxCntV);
                decimal ibamt = 0m, ibvat = 0m, ibhap = 0m;
                // Taxability comes from the normalised vatgb, not from the vat amount passed in.
                CalcIb(ibeaga, tot, vatgb == "과세", ref ibamt, ref ibvat, ref ibhap);
                // Cost is cleared after CalcIb so that zero-type lines carry no cost, matching the
                // cleared sale amounts.
                if (IsZeroGubun(gubun)) { ibamt = 0; ibvat = 0; ibhap = 0; }
                // Slip number 0 means a new slip: take the next number for this business, date and
                // customer. _suppressJun is true only while that number is written back into
                // cboJunNo.
                if (junno == 0)
                {
                    junno = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(junno_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd }, tx) ?? 1;
                    _suppressJun = true;
                    cboJunNo.Text = junno.ToString();
                    _suppressJun = false;
                }
                int seq = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(seq_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd, J = junno }, tx) ?? 1;
                // The WJ020 box count goes into cnt_120, and gubun is converted by GubunToDb
                // before storage.
                InsertWj120(cn, tx, acymd, custcd, junno, seq, jpcd, danwi, boxCntV, box, ea, tot, ibeaga, eaga, amt, vat, hap, center, GubunToDb(gubun), vatgb, buse, sacd, chasu, dangb, ibamt, ibvat, ibhap, memo, false);
                // The slip header is written only for the first line of a save.
                if (isFirst) { UpsertWJ1201(cn, tx, acymd, custcd, junno); }
                // The commit comes before the summary procedures so they can see the new line.
                tx.Commit();
                try
                {
                    // These procedures run on the same connection without the transaction; an
                    // error here is logged and does not undo the committed line.
                    cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ310_sum @S,@Y,@Ce,@J,@U", new { S = AppGlobals.SaupCd, Y = acymd, Ce = center, J = jpcd, U = AppGlobals.EmpCd });
                    cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U", new { S = AppGlobals.SaupCd, C = custcd, U = AppGlobals.EmpCd });
                    SaveLog(cn, null, acymd, "ProSaveMax", custcd, junno);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDN1211.SaveLineImmediate.proc", ex); }
                return true;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.SaveLineImmediate", ex); MessageBox.Show("저장 오류: " + ex.Message, Text); return false; }
        }
        /// <summary>
        /// Stores the unit price for the current customer and item, choosing the table by the text
        /// of lblCustMg. "직판" writes WJ060, and only when eaga is nonzero. "중상" or "영업" writes
        /// WJ061 even when eaga is 0. Any other value writes nothing but still commits. Errors are
        /// logged without a message to the user.
        /// </summary>
        private void SaveSpecialPrice(string jpcd, decimal eaga)
        {
            string div = (lblCustMg.Text ?? "").Trim();
            string custcd = txtCustCd.Text.Trim();
            if (custcd.Length == 0 || jpcd.Length == 0) return;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                using var tx = cn.BeginTransaction();
                if (div == "직판")
                {
                    // 원본: 소비자가(직판) — EAGA(낱개 납품단가)는 UPDATE, 없으면 INSERT
                    if (eaga != 0)
                    {
                        // Execute returns the number of affected rows; 0 means no price row exists
                        // yet, so one is inserted with boxga 0.
                        if (cn.Execute("UPDATE WJ060 SET eaga_060=@E, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J", new { SAUP = AppGlobals.SaupCd, E = eaga, C = custcd, J = jpcd }, tx) <= 0)
                            cn.Execute("INSERT INTO WJ060 (saup_060,custcd_060,jpcd_060,boxga_060,eaga_060,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = AppGlobals.SaupCd, C = custcd, J = jpcd, E = eaga, U = AppGlobals.EmpCd }, tx);
                    }
                }
                else if (div == "중상" || div == "영업")
                {
                    // 원본: 특별단가 — BOXGA는 0 고정, EAGA만 UPDATE/INSERT
                    if (cn.Execute("UPDATE WJ061 SET boxga_061=0, eaga_061=@E, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J", new { SAUP = AppGlobals.SaupCd, E = eaga, U = AppGlobals.EmpCd, C = custcd, J = jpcd }, tx) <= 0)
                        cn.Execute("INSERT INTO WJ061 (saup_061,custcd_061,jpcd_061,boxga_061,eaga_061,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = AppGlobals.SaupCd, C = custcd, J = jpcd, E = eaga, U = AppGlobals.EmpCd }, tx);
                }
                tx.Commit();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.SaveSpecialPrice", ex); }
        }
        /// <summary>
        /// Builds the header summary from the first non-new grid row's column 1. If rows &gt; 1, it
        /// appends " 외" plus the row count and "건". For example, 3 rows starting with "A" give "A
        /// 외3건". delchk_1201 becomes 1 when no visible rows remain. An update that hits no row
        /// falls through to an insert.
        /// </summary>
        private void UpsertWJ1201(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno)
        {
            int rows = VisibleRowCount();
            string item = "";
            if (rows > 0) { foreach (DataGridViewRow r in dgv.Rows) { if (r.IsNewRow) continue; item = Conversions.ToString(r.Cells[1].Value ?? "").Trim(); break; } if (rows > 1) item += " 외" + rows + "건"; }
            string memo = (cboMemo.Text ?? "").Trim();
            item = SafeText(item, 100); memo = SafeText(memo, 100);
            int upd = cn.Execute("UPDATE WJ1201 SET delchk_1201=@dc, item_1201=@it, memo_1201=@memo, sys_delete=@user, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J", new { SAUP = AppGlobals.SaupCd, dc = rows <= 0 ? 1 : 0, it = item, memo, user = AppGlobals.EmpCd, Y = acymd, C = custcd, J = junno }, tx);
            if (upd <= 0)
            {
                // ymdseq_1201 is numbered per business and date across all customers, not per
                // slip.
                int ys = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y", new { SAUP = AppGlobals.SaupCd, Y = acymd }, tx) ?? 1;
                cn.Execute("INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@seq,@C,@J,@it,0,0,@memo,@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user)", new { SAUP = AppGlobals.SaupCd, Y = acymd, seq = ys, C = custcd, J = junno, it = item, memo, user = AppGlobals.EmpCd }, tx);
            }
        }
        /// <summary>
        /// Swallows every exception so that a failed log insert never affects the caller. The
        /// employee code fills both sacd_950 and sys_user.
        /// </summary>
        private static void SaveLog(SqlConnection cn, SqlTransaction tx, string ymd, string action, string custcd, int junno)
        {
            try { cn.Execute("INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@U,'frmDN1211',@G,@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = custcd, J = junno }, tx); } catch { }
        }
        private void ProSaveAll()
        {
            // Reloads the screen and moves focus to the customer name only when SaveGridCore
            // reports success.
            if (SaveGridCore(true)) { ProSearch(); txtCustNm.Focus(); txtCustNm.SelectAll(); }
        }
    }
}
