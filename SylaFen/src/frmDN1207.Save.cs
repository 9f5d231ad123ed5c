/*
 * Writes the converted lines as vouchers. ProSaveSale and ProSaveIBGo follow one shape. Each loads
 * the customer's WJ030 row and deletes earlier rows tagged with AUTO_MEMO for the same business
 * unit, date and customer. It then takes the next voucher number and inserts one detail row per
 * grid line, priced from WJ020 by the customer's price grade. Last, it inserts one header row.
 * Both run on the caller's transaction and throw when the customer is not found, while RunSummary
 * and SaveLog run outside it and only log their errors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    // ===== 전표 저장 =====
    public partial class frmDN1207
    {
        private int ProSaveSale(SqlConnection cn, SqlTransaction tx, string acymd,
                                string custcd, List<GridLine> lines)
        {
            var ci = LoadCustInfo(cn, tx, custcd);
            if (ci == null)
                throw new ApplicationException("등록된 매출처가 아닙니다. 확인 바랍니다.");
            // 단가구분: 매출단가는 거래처 매출단가구분(WJ030.slgb_030, 미설정이면 'I'),
            // 함께 저장하는 매입단가는 매입단가구분(WJ030.ibgb_030).
            string slgb = string.IsNullOrWhiteSpace(ci.slgb) ? "I" : ci.slgb;
            // ibgb is not defaulted here. ReadEaga maps a blank grade, like 'I' or any letter
            // outside A–G, to eagah_020.
            string ibgb = ci.ibgb;

            // 재전환 멱등성: 같은 일자·거래처·전환 전표(memo=AUTO_MEMO)를 먼저 삭제 후 재생성.
            cn.Execute(
                "DELETE FROM WJ120  WHERE saup_120=@SAUP AND ymd_120=@Y  AND custcd_120=@C  AND memo_120=@M",
                new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd, M = AUTO_MEMO }, tx);
            cn.Execute(
                "DELETE FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND memo_1201=@M",
                new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd, M = AUTO_MEMO }, tx);

            // 전표번호(junno) = max(junno)+1, 일자+거래처 단위
            int junno = cn.ExecuteScalar<int?>(
                "SELECT ISNULL(MAX(junno_120),0)+1 FROM WJ120 " +
                "WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd }, tx) ?? 1;

            int seq = 0;
            decimal tmpAmt = 0m, tmpVat = 0m;
            foreach (var ln in lines)
            {
                seq++;
                // A blank unit falls back to 'EA'. The VAT flag keeps only '과세' and turns anything
                // else, including blank, into '면세'.
                string danwi = string.IsNullOrWhiteSpace(ln.danwi) ? "EA" : ln.danwi;
                string gVat  = (ln.vatgb == "과세") ? "과세" : "면세";

                decimal eaga = 0m, packCnt = 1m;
                // Quantity uses the pack count from WJ020, not the grid's 입수 value in ln.boxCnt.
                // That grid value is stored unchanged as cnt_120.
                ReadEaga(cn, tx, ln.jpcd, slgb, out eaga, out packCnt);
                if (packCnt <= 0) packCnt = 1m;
                // Example: 2 boxes at 12 per box plus 3 loose gives 27. At a unit price of 500,
                // the total before QtyRule.Won is 13,500.
                decimal gQty  = ln.boxQty * packCnt + ln.eaQty;     // 총수량 = 박스수×입수 + 낱개수
                decimal hap   = QtyRule.Won(gQty * eaga);
                // SplitVat splits the total only when both the customer and the line are taxable.
                // Otherwise the whole total is supply amount.
                SplitVat(hap, ci.vat, gVat, out tmpAmt, out tmpVat);

                // ib*: 매입단가구분으로 계산한 낱개가/공급가/부가세/합계를 매출행에 함께 저장한다.
                decimal ibEaga = 0m, ibCnt = 1m;
                ReadEaga(cn, tx, ln.jpcd, ibgb, out ibEaga, out ibCnt);
                if (ibCnt == 0) ibCnt = 1m;
                // The purchase-side totals use the same quantity formula with the ibgb price and
                // pack count.
                decimal ibHap = QtyRule.Won((ln.boxQty * ibCnt + ln.eaQty) * ibEaga);
                decimal ibAmt, ibVat;
                // Unlike SplitVat, this ignores the customer's VAT flag and truncates: 1,000 gives
                // 1000/1.1 = 909.09, so supply is 909 and VAT is 91.
                if (gVat == "과세")
                {
                    ibAmt = Math.Truncate(ibHap / 1.1m);
                    ibVat = ibHap - ibAmt;
                }
                else
                {
                    ibVat = 0m;
                    ibAmt = ibHap;
                }

                // Column and value lists must stay in the same order. Literals fill fixed fields
                // such as dno 'C', chk 0, chasu 0 and dangb 'A', and all three sys timestamps get
                // the server time as text (style 20).
                const string colsHead =
                    "saup_120,ymd_120,posno_120,login_120,custcd_120,junno_120,dno_120,seq_120," +
                    "jpcd_120,danwi_120,cnt_120,boxqty_120,eaqty_120," +
                    "ibboxga_120,ibeaga_120,sleaga_120," +
                    "amt_120,vat_120,hap_120,ibamt_120,ibvat_120,ibhap_120," +
                    "center_120,gubun_120,vatgb_120,chk_120,buse_120,sacd_120,chasu_120," +
                    "prt_120,prtchul_120,memo_120,dangb_120,order_120,point_120," +
                    "sys_user,sys_insert,sys_update,sys_delete";
                const string valsHead =
                    "@SAUP,@Y,@posno,@user,@C,@J,'C',@seq,@jpcd,@danwi,@cnt,@box,@ea," +
                    "@ibbg,@ibeg,@sleg,@amt,@vat,@hap,@ibamt,@ibvat,@ibhap," +
                    "@center,@gubun,@vatgb,0,@buse,@sacd,0,'',0,@memo,'A',0,0," +
                    "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";

                // ibboxga is always written as 0. ibeaga gets the purchase-grade price and sleaga
                // the sales-grade price.
                cn.Execute(
                    "INSERT INTO WJ120 (" + colsHead + ") VALUES (" + valsHead + ")",
                    new {
                        SAUP = AppGlobals.SaupCd, Y = acymd, posno = AppGlobals.PosNo, user = AppGlobals.EmpCd,
                        C = custcd, J = junno, seq = seq,
                        jpcd = ln.jpcd, danwi = danwi, cnt = ln.boxCnt,
                        box = ln.boxQty, ea = ln.eaQty,
                        ibbg = 0m, ibeg = ibEaga, sleg = eaga,
                        amt = tmpAmt, vat = tmpVat, hap = hap,
                        ibamt = ibAmt, ibvat = ibVat, ibhap = ibHap,
                        center = ci.center, gubun = "매출", vatgb = gVat, buse = ci.buse, sacd = ci.sacd,
                        memo = AUTO_MEMO
                    }, tx);
            }

            // WJ1201 헤더: item = 대표 품명(최대 100자), memo = AUTO_MEMO, ymdseq = 일자별 max(ymdseq)+1.
            string keyitm = BuildHeaderItem(lines);
            // The header repeats the voucher number of the detail lines. sale and kum are written
            // as 0, and sys_delete receives the user code rather than a timestamp.
            const string h1201cols =
                "saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201," +
                "memo_1201,delchk_1201,prt_1201,prtchul_1201," +
                "sys_user,sys_insert,sys_update,sys_delete";
            const string h1201vals =
                "@SAUP,@Y,@seq,@C,@J,@it,0,0,@memo,0,'',0," +
                "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user";

            // Unlike junno, ymdseq counts across all customers of the business unit for that date.
            int ymdseq = cn.ExecuteScalar<int?>(
                "SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y",
                new { SAUP = AppGlobals.SaupCd, Y = acymd }, tx) ?? 1;

            cn.Execute(
                "INSERT INTO WJ1201 (" + h1201cols + ") VALUES (" + h1201vals + ")",
                new {
                    SAUP = AppGlobals.SaupCd, Y = acymd, seq = ymdseq,
                    C = custcd, J = junno, it = SafeText(keyitm, 100), memo = AUTO_MEMO, user = AppGlobals.EmpCd
                }, tx);

            // The voucher number is returned for the confirmation message and the WJ950 log.
            return junno;
        }

        /// <summary>
        /// Same sequence as ProSaveSale for the purchase side, on WJ110/WJ1101. Each line gets one
        /// price from the purchase grade, with no separate sales-grade columns.
        /// </summary>
        private int ProSaveIBGo(SqlConnection cn, SqlTransaction tx, string acymd,
                                string custcd, List<GridLine> lines)
        {
            var ci = LoadCustInfo(cn, tx, custcd);
            if (ci == null)
                throw new ApplicationException("등록된 매입처가 아닙니다. 확인 바랍니다.");
            // 단가구분: 매입단가구분(WJ030.ibgb_030) — 미설정이면 'I'.
            string ibgb = string.IsNullOrWhiteSpace(ci.ibgb) ? "I" : ci.ibgb;

            // 재전환 멱등성: 같은 일자·거래처·전환 전표(memo=AUTO_MEMO)를 먼저 삭제 후 재생성.
            cn.Execute(
                "DELETE FROM WJ110  WHERE saup_110=@SP AND ymd_110=@Y  AND custcd_110=@C  AND memo_110=@M",
                new { SP = AppGlobals.SaupCd, Y = acymd, C = custcd, M = AUTO_MEMO }, tx);
            cn.Execute(
                "DELETE FROM WJ1101 WHERE saup_1101=@SP AND ymd_1101=@Y AND custcd_1101=@C AND memo_1101=@M",
                new { SP = AppGlobals.SaupCd, Y = acymd, C = custcd, M = AUTO_MEMO }, tx);

            // Voucher numbers on WJ110 are counted separately from WJ120, so the sales and
            // purchase vouchers of one conversion can carry different numbers.
            int junno = cn.ExecuteScalar<int?>(
                "SELECT ISNULL(MAX(junno_110),0)+1 FROM WJ110 WHERE saup_110=@SP AND ymd_110=@Y AND custcd_110=@C",
                new { SP = AppGlobals.SaupCd, Y = acymd, C = custcd }, tx) ?? 1;

            int seq = 0;
            decimal tmpAmt = 0m, tmpVat = 0m;

            foreach (var ln in lines)
            {
                seq++;
                string danwi = string.IsNullOrWhiteSpace(ln.danwi) ? "EA" : ln.danwi;
                string gVat  = (ln.vatgb == "과세") ? "과세" : "면세";
                decimal eaga = 0m, packCnt = 1m;
                // For a product missing from WJ020, ReadEaga returns price 0 and pack count 1, so
                // such a line is saved with zero totals instead of failing.
                ReadEaga(cn, tx, ln.jpcd, ibgb, out eaga, out packCnt);
                if (packCnt <= 0) packCnt = 1m;
                decimal gQty  = ln.boxQty * packCnt + ln.eaQty;     // 총수량 = 박스수×입수 + 낱개수
                decimal hap   = QtyRule.Won(gQty * eaga);
                SplitVat(hap, ci.vat, gVat, out tmpAmt, out tmpVat);

                const string cols =
                    "ymd_110,posno_110,login_110,custcd_110,junno_110,dno_110,seq_110,jpcd_110,danwi_110," +
                    "cnt_110,boxqty_110,eaqty_110,eaga_110,amt_110,vat_110,hap_110," +
                    "center_110,gubun_110,vatgb_110,chk_110,buse_110,sacd_110," +
                    "memo_110,dangb_110," +
                    "sys_user,sys_insert,sys_update,sys_delete";
                const string vals =
                    "@Y,@posno,@user,@C,@J,'C',@seq,@jpcd,@danwi,@cnt,@box,@ea,@eaga,@amt,@vat,@hap," +
                    "@center,@gubun,@vatgb,0,@buse,@sacd," +
                    "@memo,'A'," +
                    "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";

                // saup_110 is put in front of the shared column list here. The names and values
                // still have to match one for one.
                cn.Execute(
                    "INSERT INTO WJ110 (saup_110," + cols + ") VALUES (@SP," + vals + ")",
                    new {
                        SP = AppGlobals.SaupCd, Y = acymd, posno = AppGlobals.PosNo, user = AppGlobals.EmpCd,
                        C = custcd, J = junno, seq = seq,
                        jpcd = ln.jpcd, danwi = danwi,
                        cnt = ln.boxCnt, box = ln.boxQty, ea = ln.eaQty,
                        eaga = eaga, amt = tmpAmt, vat = tmpVat, hap = hap,
                        center = ci.center, gubun = "매입", vatgb = gVat, buse = ci.buse, sacd = ci.sacd,
                        memo = AUTO_MEMO
                    }, tx);
            }

            string keyitm = BuildHeaderItem(lines);

            // WJ1101 헤더: item = 대표 품명(최대 100자), memo = AUTO_MEMO, ymdseq = 일자별 max(ymdseq)+1.
            const string h1101cols =
                "saup_1101,ymd_1101,ymdseq_1101,custcd_1101,junno_1101,item_1101,sale_1101,kum_1101," +
                "memo_1101,delchk_1101,prt_1101,prtchul_1101," +
                "sys_user,sys_insert,sys_update,sys_delete";
            const string h1101vals =
                "@SP,@Y,@seq,@C,@J,@it,0,0,@memo,0,'',0," +
                "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user";

            int ymdseq = cn.ExecuteScalar<int?>(
                "SELECT ISNULL(MAX(ymdseq_1101),0)+1 FROM WJ1101 WHERE saup_1101=@SP AND ymd_1101=@Y",
                new { SP = AppGlobals.SaupCd, Y = acymd }, tx) ?? 1;

            cn.Execute(
                "INSERT INTO WJ1101 (" + h1101cols + ") VALUES (" + h1101vals + ")",
                new {
                    SP = AppGlobals.SaupCd, Y = acymd, seq = ymdseq,
                    C = custcd, J = junno, it = SafeText(keyitm, 100), memo = AUTO_MEMO, user = AppGlobals.EmpCd
                }, tx);

            return junno;
        }

        /// <summary>전표 저장 후 WJ310/WJ320 집계 프로시저를 실행한다.</summary>
        private static void RunSummary(SqlConnection cn, string acymd, string custcd)
        {
            // Each procedure is wrapped separately, so a failure in the WJ310 summary still lets
            // the WJ320 summary run. Both execute without the transaction, and center is always
            // '00'.
            try
            {
                cn.Execute("EXEC pg_WJ310_summary @S,@Y,@center,@U",
                    new { S = AppGlobals.SaupCd, Y = acymd, center = "00", U = AppGlobals.EmpCd });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1207.RunSummary(310)", ex); }

            try
            {
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1207.RunSummary(320)", ex); }
        }

        // ===== 서버 SQL 헬퍼 =====
        private static CustInfo LoadCustInfo(SqlConnection cn, SqlTransaction tx, string custcd)
        {
            // If WJ030 holds several rows for one code, the row of the current business unit is
            // preferred. A null result means the code is not registered and makes the save throw.
            return cn.QueryFirstOrDefault<CustInfo>(
                "SELECT TOP 1 " +
                "       ISNULL(saup_030,'')   AS saup, " +
                "       ISNULL(center_030,'') AS center, " +
                "       ISNULL(buse_030,'')   AS buse, " +
                "       ISNULL(sacd_030,'')   AS sacd, " +
                "       UPPER(ISNULL(RTRIM(ibgb_030),''))  AS ibgb, " +
                "       UPPER(ISNULL(RTRIM(slgb_030),''))  AS slgb, " +
                "       UPPER(ISNULL(RTRIM(vat_030),'')) AS vat " +
                "  FROM WJ030 WHERE custcd_030=@C " +
                " ORDER BY CASE WHEN saup_030=@SAUP THEN 0 ELSE 1 END",
                new { C = custcd, SAUP = AppGlobals.SaupCd }, tx);
        }

        /// <summary>
        /// Grades A to G select the matching WJ020 price column, and anything else, including blank
        /// or 'I', uses eagah_020. The column name comes only from this switch, never from the
        /// caller's text.
        /// </summary>
        private static void ReadEaga(SqlConnection cn, SqlTransaction tx, string jpcd,
                                     string dangb, out decimal eaga, out decimal packCnt)
        {
            eaga = 0m;
            packCnt = 1m;
            string col;
            switch ((dangb ?? "").Trim().ToUpper())
            {
                case "A": col = "eagaa_020"; break;
                case "B": col = "eagab_020"; break;
                case "C": col = "eagac_020"; break;
                case "D": col = "eagad_020"; break;
                case "E": col = "eagae_020"; break;
                case "F": col = "eagaf_020"; break;
                case "G": col = "eagag_020"; break;
                default:  col = "eagah_020"; break;
            }
            // With no WJ020 row the tuple is default, so both values are null and become price 0
            // and pack count 1.
            var row = cn.QueryFirstOrDefault<(decimal? eaga, decimal? cnt)>(
                "SELECT " + col + ", cnt_020 FROM WJ020 WHERE jpcd_020=@J",
                new { J = jpcd }, tx);
            eaga   = row.eaga ?? 0m;
            packCnt = row.cnt ?? 0m;       // WJ020.cnt_020 = 박스당 낱개 수량
            // A zero or negative pack count becomes 1, so box quantities still count as single
            // units.
            if (packCnt <= 0) packCnt = 1m;
        }

        private static void SplitVat(decimal hap, string custVat, string rowVat,
                                     out decimal amt, out decimal vat)
        {
            // The customer's VAT flag arrives trimmed and uppercased from LoadCustInfo. A
            // non-taxable customer never gets VAT, whatever the line says.
            if ((custVat ?? "").Trim() != "과세")
            {
                amt = hap;
                vat = 0m;
                return;
            }

            if ((rowVat ?? "").Trim() == "과세")
            {
                // Example: 11,000 / 1.1 = 10,000 before QtyRule.Won. VAT is taken as the
                // remainder, so amt + vat always equals hap.
                amt = QtyRule.Won(hap / 1.1m);
                vat = hap - amt;
                return;
            }

            amt = hap;
            vat = 0m;
        }

        // ===== 전환로그 (WJ950: pgid=프로그램, gubun=작업 구분, custcd=거래처, junno=전표번호) =====
        private static void SaveLog(SqlConnection cn, string ymd, string action, string custcd, int junno)
        {
            // Runs outside the transaction. Errors are logged and swallowed, so a logging failure
            // does not report the conversion as failed. The user code is written to both sacd and
            // sys_user.
            try
            {
                cn.Execute(
                    "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) " +
                    "VALUES (@SAUP,@Y,@U,'frmDN1207',@G,@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = custcd, J = junno });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1207.SaveLog", ex); }
        }

        /// <summary>
        /// Copies the grid into plain objects before any database work, by column position: 0 code,
        /// 1 name, 3 unit, 5 per-box count, 7 boxes, 8 loose units, 14 VAT flag. A change to the
        /// column order in InitializeComponent_Impl has to be mirrored here.
        /// </summary>
        private List<GridLine> SnapshotRows()
        {
            var lst = new List<GridLine>();
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                string cd = Conversions.ToString(r.Cells[0].Value ?? "").Trim();
                // Rows without a product code are skipped, matching VisibleRowCount.
                if (cd.Length == 0) continue;
                lst.Add(new GridLine
                {
                    jpcd = cd,
                    jpnm = Conversions.ToString(r.Cells[1].Value ?? "").Trim(),
                    danwi = Conversions.ToString(r.Cells[3].Value ?? "").Trim(),
                    vatgb = Conversions.ToString(r.Cells[14].Value ?? "").Trim(),
                    boxCnt = ValD(r.Cells[5].Value),   // 입수 = 박스당 낱개
                    boxQty = ValD(r.Cells[7].Value),
                    eaQty = ValD(r.Cells[8].Value)
                });
            }
            return lst;
        }

        private static string BuildHeaderItem(List<GridLine> lines)
        {
            // Example: three lines starting with product X give "X외2건", and a single line gives
            // just its name. SafeText later cuts the result to 100 characters.
            if (lines == null || lines.Count == 0) return "";
            string first = lines[0].jpnm;
            if (lines.Count > 1)
                first = first + "외" + (lines.Count - 1) + "건";
            return first;
        }
    }
}
