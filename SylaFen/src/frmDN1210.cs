/*
 * Copies a sale document into a mirror record under the fixed business code and customer held in
 * the constants. The copy is kept as detail rows in WJ120 and a header row in WJ1201, and summary
 * procedures and a log row follow. MirrorSave and MirrorDelete both change WJ120 and WJ1201 inside
 * one transaction, commit it, and only then call RunMirrorProcs and MirrorLog. Those later steps
 * catch their own errors, so a failure there leaves the committed mirror rows in place. No
 * exception reaches the caller: each one is logged through ErrorLogger or swallowed.
 */
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public class frmDN1210 : frmDN1200
    {
        /// <summary>
        /// Business code and customer code for the mirror copy, used as keys in the WJ030, WJ120,
        /// WJ1201 and procedure calls so that each save finds and replaces its own earlier rows.
        /// </summary>
        private const string MIRROR_SAUP = "0000";
        private const string MIRROR_CUST = "09027";

        /// <summary>
        /// Truncates toward zero, so 1099/11 (99.9…) becomes 99 and -1099/11 becomes -99.
        /// </summary>
        private static decimal Fix(decimal d) => decimal.Truncate(d);

        #region 미러 저장(Dapper)
        /// <summary>
        /// Deletes the detail rows for this date and document number and writes them again from
        /// CurrentLines, so saving twice replaces the rows instead of duplicating them.
        /// </summary>
        protected override void MirrorSave(string acymd, int junno)
        {
            try
            {
                var lines = CurrentLines();
                using var cn = DbHelper.GetMainConnection();
                // Read before the transaction starts; if the customer row is missing, center, buse
                // and sacd all become empty strings.
                var cust = cn.QueryFirstOrDefault<MirrorCust>(
                    "SELECT center_030, buse_030, sacd_030 FROM WJ030  WHERE saup_030=@S AND custcd_030=@C",
                    new { S = MIRROR_SAUP, C = MIRROR_CUST });
                string center = (cust?.center_030 ?? "").Trim();
                string buse = (cust?.buse_030 ?? "").Trim();
                string sacd = (cust?.sacd_030 ?? "").Trim();
                decimal totHap = 0;

                // Leaving this block before Commit disposes the transaction, which rolls back the
                // delete and any inserts already made.
                using var tx = cn.BeginTransaction();
                cn.Execute("DELETE FROM WJ120 WHERE saup_120=@S AND ymd_120=@Y   AND custcd_120=@C AND junno_120=@J",
                    new { S = MIRROR_SAUP, Y = acymd, C = MIRROR_CUST, J = junno }, tx);
                int dno = 0;
                foreach (var L in lines)
                {
                    // Lines are numbered from 1 in list order and stored in seq_120, while dno_120
                    // always gets the literal 'C'.
                    dno++;
                    var price = cn.QueryFirstOrDefault<MirrorPrice>(
                        "SELECT eagaa_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = L.JpCd }, tx);
                    decimal eagaa = price?.eagaa_020 ?? 0m;
                    decimal cnt = price?.cnt_020 ?? 0m;
                    // A missing, zero or negative unit count from WJ020 is stored as 1.
                    if (cnt <= 0) cnt = 1m;
                    bool vatN = L.VatGb == "면세";
                    decimal ibAmt = QtyRule.Won(eagaa * L.Tot), ibVat, ibHap;
                    // The amount is treated as VAT-inclusive: 3300 gives ibVat 300 and ibHap 3000.
                    // For a 면세 line the whole amount goes into the VAT field and the net is 0.
                    if (!vatN) { ibVat = Fix(ibAmt / 11m); ibHap = ibAmt - ibVat; } else { ibVat = ibAmt; ibHap = 0; }
                    // The sale unit price is the same as the purchase price, so the sale amounts
                    // below repeat the purchase calculation.
                    decimal saEaga = eagaa;
                    decimal saAmt = QtyRule.Won(saEaga * L.Tot), vat, hap;
                    if (!vatN) { vat = Fix(saAmt / 11m); hap = saAmt - vat; } else { vat = saAmt; hap = 0; }
                    // An empty Gubun is set from the sign of the amount: negative becomes 반품,
                    // anything else 매출.
                    string gubun = L.Gubun.Length == 0 ? (saAmt < 0 ? "반품" : "매출") : L.Gubun;
                    // Sample and 미송 lines are stored with zero amounts, and totHap is increased
                    // after this line, so they add nothing to the header sale total either.
                    if (gubun == "샘플" || gubun == "미송") { vat = 0; hap = 0; saAmt = 0; }
                    totHap += saAmt;
                    var danwi = L.Danwi.Length == 0 ? "EA" : L.Danwi;
                    cn.Execute(@"INSERT INTO WJ120 (saup_120,ymd_120,posno_120,login_120,custcd_120,junno_120,dno_120,seq_120,
 jpcd_120,danwi_120,cnt_120,boxqty_120,eaqty_120,ibeaga_120,sleaga_120,
 amt_120,vat_120,hap_120,boxqty1_120,eaqty1_120,totqty1_120,sleaga1_120,
 ibamt_120,ibvat_120,ibhap_120,center_120,gubun_120,vatgb_120,chk_120,
 buse_120,sacd_120,chasu_120,Prt_120,memo_120,dangb_120,
 sys_user,sys_insert,sys_update,sys_delete)
 VALUES (@S,@Y,@posno,@user,@C,@J,'C',@seq,
 @jp,@danwi,@cnt,@box,@ea,@ibeaga,@eaga,
 @amt,@vat,@hap,@box,@ea,@tot,@eaga,
 @ibamt,@ibvat,@ibhap,@center,@gubun,@vatgb,0,
 @buse,@sacd,@chasu,'오전',@memo,@dangb,
 @user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new
                        {
                            S = MIRROR_SAUP, Y = acymd, posno = AppGlobals.PosNo, user = AppGlobals.EmpCd,
                            C = MIRROR_CUST, J = junno, seq = dno, jp = L.JpCd, danwi, cnt,
                            box = L.Box, ea = L.Ea, tot = L.Tot, ibeaga = eagaa, eaga = saEaga,
                            amt = saAmt, vat, hap,
                            ibamt = ibAmt, ibvat = ibVat, ibhap = ibHap, center, gubun, vatgb = L.VatGb,
                            buse, sacd, chasu = ChasuValue, memo = L.Memo, dangb = DanGbText.Length == 0 ? "A" : DanGbText
                        }, tx);
                }
                // A save with no lines passes the delete flag, so the header is marked deleted
                // with a zero total.
                UpsertMirror1201(cn, tx, acymd, junno, lines, totHap, lines.Count == 0);
                tx.Commit();
                // Runs after Commit and outside the transaction. Gubun "2" is passed to
                // pg_WJ030_ymd; a delete runs "1" and then "2".
                RunMirrorProcs(cn, acymd, center, "2");
                MirrorLog(cn, acymd, junno, "ProSave_0000");
            }
            catch (System.Exception ex) { ErrorLogger.Log("frmDN1210.MirrorSave", ex); }
        }

        protected override void MirrorDelete(string acymd, int junno)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var cust = cn.QueryFirstOrDefault<MirrorCust>(
                    "SELECT center_030, buse_030, sacd_030 FROM WJ030  WHERE saup_030=@S AND custcd_030=@C",
                    new { S = MIRROR_SAUP, C = MIRROR_CUST });
                string center = (cust?.center_030 ?? "").Trim();
                using var tx = cn.BeginTransaction();
                cn.Execute("DELETE FROM WJ120 WHERE saup_120=@S AND ymd_120=@Y   AND custcd_120=@C AND junno_120=@J",
                    new { S = MIRROR_SAUP, Y = acymd, C = MIRROR_CUST, J = junno }, tx);
                // An empty line list, a zero total and the delete flag set the header's delchk to
                // 1, its sale to 0 and its item text to empty.
                UpsertMirror1201(cn, tx, acymd, junno, new System.Collections.Generic.List<SaleLine>(), 0, true);
                tx.Commit();
                RunMirrorProcs(cn, acymd, center, "1");
                RunMirrorProcs(cn, acymd, center, "2");
                MirrorLog(cn, acymd, junno, "ProDelete_0000");
            }
            catch (System.Exception ex) { ErrorLogger.Log("frmDN1210.MirrorDelete", ex); }
        }

        /// <summary>
        /// Builds the item text from the first line's product name, or its code when the name is
        /// blank, and adds the count of other lines; three lines give name plus "외 2건". Tries an
        /// UPDATE first and inserts only when no row matched.
        /// </summary>
        private void UpsertMirror1201(SqlConnection cn, SqlTransaction tx, string acymd, int junno,
                                      System.Collections.Generic.List<SaleLine> lines, decimal totHap, bool delChk)
        {
            string item = "";
            if (lines.Count > 0)
            {
                item = lines[0].JpCd;
                var nm = cn.QueryFirstOrDefault<string>("SELECT jpnm_020 FROM WJ020 WHERE jpcd_020=@J", new { J = lines[0].JpCd }, tx);
                if (!string.IsNullOrWhiteSpace(nm)) item = nm.Trim();
                if (lines.Count > 1) item += "외 " + (lines.Count - 1) + "건";
            }
            int upd = cn.Execute(@"UPDATE WJ1201 SET delchk_1201=@dc, sale_1201=@sale, item_1201=@it,
       memo_1201=@memo, memo1_1201=@memo1, sys_delete=@user,
       sys_update=CONVERT(varchar(50),GETDATE(),20)
 WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                new
                {
                    dc = delChk ? 1 : 0, sale = totHap, it = item, memo = MemoText, memo1 = Memo1Text, user = AppGlobals.EmpCd,
                    S = MIRROR_SAUP, Y = acymd, C = MIRROR_CUST, J = junno
                }, tx);
            if (upd <= 0)
            {
                // The next per-date sequence is the day's maximum plus 1, so the first header of a
                // date gets 1. The null fallback also yields 1.
                int seq = cn.ExecuteScalar<int?>("SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@S AND ymd_1201=@Y",
                    new { S = MIRROR_SAUP, Y = acymd }, tx) ?? 1;
                cn.Execute(@"INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,
 item_1201,sale_1201,kum_1201,memo_1201,memo1_1201,delchk_1201,
 sys_user,sys_insert,sys_update,sys_delete)
 VALUES (@S,@Y,@seq,@C,@J,@it,@sale,0,@memo,@memo1,@dc,
 @user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user)",
                    new
                    {
                        S = MIRROR_SAUP, Y = acymd, seq, C = MIRROR_CUST, J = junno,
                        it = item, sale = totHap, memo = MemoText, memo1 = Memo1Text, dc = delChk ? 1 : 0, user = AppGlobals.EmpCd
                    }, tx);
            }
        }

        /// <summary>
        /// Runs four summary procedures in one batch. The first gets the center, the other three
        /// get the mirror customer. Errors are logged, not rethrown.
        /// </summary>
        private static void RunMirrorProcs(SqlConnection cn, string acymd, string center, string gubun)
        {
            try
            {
                cn.Execute(@"EXEC pg_WJ310_summary @S,@Y,@Ce,@U; EXEC pg_WJ320_summary @S,@Y,@C,@U;
 EXEC pg_WJ030_ymd @S,@G,@C,@U; EXEC pg_WJ120_buse @S,'2',@Y,@C,@U;",
                    new { S = MIRROR_SAUP, Y = acymd, Ce = center, C = MIRROR_CUST, G = gubun, U = AppGlobals.EmpCd });
            }
            catch (System.Exception ex) { ErrorLogger.Log("frmDN1210.RunMirrorProcs", ex); }
        }

        /// <summary>
        /// Unlike the other writes, the business code here comes from AppGlobals.SaupCd, and the
        /// employee code fills sacd_950. Every error is ignored.
        /// </summary>
        private static void MirrorLog(SqlConnection cn, string acymd, int junno, string action)
        {
            try
            {
                cn.Execute(@"INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,
 sys_user,sys_insert,sys_update,sys_delete)
 VALUES (@SAUP,@Y,@U,'frmDN1210',@G,@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),
 CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd, U = AppGlobals.EmpCd, G = action, C = MIRROR_CUST, J = junno });
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Dapper maps result columns onto properties by name, so these names must match the
        /// columns selected from WJ030.
        /// </summary>
        private sealed class MirrorCust
        {
            public string center_030 { get; set; }
            public string buse_030 { get; set; }
            public string sacd_030 { get; set; }
        }

        /// <summary>
        /// Nullable so that NULL columns map without error; MirrorSave turns a null into 0.
        /// </summary>
        private sealed class MirrorPrice
        {
            public decimal? eagaa_020 { get; set; }
            public decimal? cnt_020 { get; set; }
        }
    }
}
