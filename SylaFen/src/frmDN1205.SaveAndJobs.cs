/*
 * Saves sales-slip lines for this form inside SQL transactions, and keeps the WJ1201 slip header,
 * customer-specific prices and the WJ950 save log in step. SaveLineImmediate handles one line. It
 * validates date, customer and slip number, reads return price data through ReadIbGa, and splits
 * the return amount with CalcIb. It then takes slip and line numbers as MAX+1 on the same
 * transaction and inserts through InsertWj120, upserting the header only on the first line. It
 * commits, then runs summary procedures whose failure is only logged. Every insert stamps sys
 * columns from the server's GETDATE in style 20 text.
 */
using System;
using System.Windows.Forms;

using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen;

public partial class frmDN1205
{
    /// <summary>WJ120 INSERT (ibboxga_120, chk_120 은 0).</summary>
    private static void InsertWj120(SqlConnection cn, SqlTransaction tx,
        string acymd, string custcd, int junno, int seq,
        string jpcd, string danwi, decimal cnt, decimal box, decimal ea, decimal tot,
        decimal ibeaga, decimal eaga, decimal amt, decimal vat, decimal hap,
        string center, string gubun, string vatgb, string buse, string sacd, int chasu,
        string dangb, decimal ibamt, decimal ibvat, decimal ibhap, string memo,
        bool includePrt, string? posno = null,
        decimal box1 = 0, decimal ea1 = 0, decimal tot1 = 0, decimal sleaga1 = 0,
        decimal slboxga = 0, decimal pPoint = 0, int orderNo = 0, int prtchul = 0)
    {
        danwi = SafeDanwi(danwi);
        memo = SafeText(memo, 100);
        // Only a null posno falls back to the global POS number; an empty string passed in is
        // written as is.
        if (posno is null) posno = AppGlobals.PosNo;
        // The column list and the value list below are built in parallel and must keep the same
        // order, position for position; dno_120 is fixed to 'C' and ibboxga_120 and chk_120 to 0.
        // The trailing commas let the optional Prt column and the sys columns be appended.
        var col = "saup_120,ymd_120,posno_120,login_120,custcd_120,junno_120,dno_120,seq_120,jpcd_120,"
            + "danwi_120,cnt_120,boxqty_120,eaqty_120,ibboxga_120,ibeaga_120,slboxga_120,sleaga_120,amt_120,vat_120,hap_120,"
            + "boxqty1_120,eaqty1_120,totqty1_120,sleaga1_120,ibamt_120,ibvat_120,ibhap_120,center_120,gubun_120,vatgb_120,chk_120,"
            + "buse_120,sacd_120,chasu_120,dangb_120,order_120,prtchul_120,point_120,memo_120,";
        var val = "@SAUP,@ymd,@posno,@user,@cust,@junno,'C',@seq,@jpcd,"
            + "@danwi,@cnt,@box,@ea,0,@ibeaga,@slboxga,@sleaga,@amt,@vat,@hap,"
            + "@box1,@ea1,@tot1,@sleaga1,@ibamt,@ibvat,@ibhap,@center,@gubun,@vatgb,0,"
            + "@buse,@sacd,@chasu,@dangb,@orderNo,@prtchul,@pPoint,@memo,";
        // Prt_120 gets the literal '오전' only when includePrt is set.
        if (includePrt) { col += "Prt_120,"; val += "'오전',"; }
        col += "sys_user,sys_insert,sys_update,sys_delete";
        val += "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";
        // The eaga argument is bound to the @sleaga parameter, so the sale unit price lands in
        // sleaga_120, and cnt carries whatever count the caller passes.
        cn.Execute("INSERT INTO WJ120 (" + col + ") VALUES (" + val + ")",
            new { SAUP = AppGlobals.SaupCd, ymd = acymd, posno, cust = custcd, user = AppGlobals.EmpCd, junno, seq,
                  jpcd, danwi, cnt, box, ea, slboxga, ibeaga, sleaga = eaga, amt, vat, hap, box1, ea1, tot1, sleaga1,
                  ibamt, ibvat, ibhap, center, gubun, vatgb, buse, sacd, chasu, dangb, orderNo, prtchul, pPoint, memo }, tx);
    }

    /// <summary>WJ1204 증감 INSERT — seq1_120 은 전표 내 최대+1, newseq_120·order_120 에는 판매행 seq 를 기입.</summary>
    private static void InsertWj1204(SqlConnection cn, SqlTransaction tx,
        string acymd, string custcd, int junno, int seq, int chasu,
        string jpcd, string danwi, decimal cnt, string dangb,
        decimal box1, decimal ea1, decimal tot1, decimal sleaga1,
        decimal box, decimal ea, decimal tot, decimal ibeaga, decimal sleaga,
        decimal amt, decimal vat, decimal hap,
        decimal ibamt, decimal ibvat, decimal ibhap,
        string center, string gubun, string vatgb, string buse, string sacd, string memo)
    {
        danwi = SafeDanwi(danwi);
        memo = SafeText(memo, 100);
        // Next seq1_120 within one slip (business, date, customer, slip number): an existing max
        // of 3 gives 4, and an empty slip gives 1 through ISNULL.
        int ps = cn.ExecuteScalar<int?>(
            "SELECT ISNULL(MAX(seq1_120),0)+1 FROM WJ1204 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
            new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd, J = junno }, tx) ?? 1;
        // The POS number here always comes from AppGlobals, and there is no optional Prt column as
        // in InsertWj120.
        cn.Execute(
            "INSERT INTO WJ1204 (saup_120,ymd_120,custcd_120,junno_120,seq_120,seq1_120,newseq_120,chasu_120,posno_120,login_120,dno_120,order_120,"
            + "jpcd_120,danwi_120,cnt_120,dangb_120,boxqty1_120,eaqty1_120,totqty1_120,sleaga1_120,boxqty_120,eaqty_120,totqty_120,ibeaga_120,sleaga_120,"
            + "amt_120,vat_120,hap_120,ibamt_120,ibvat_120,ibhap_120,center_120,buse_120,sacd_120,gubun_120,vatgb_120,memo_120,chk_120,"
            + "sys_user,sys_insert,sys_update,sys_delete) "
            + "VALUES (@SAUP,@ymd,@cust,@junno,@seq,@ps,@seq,@chasu,@posno,@user,'C',@seq,"
            + "@jpcd,@danwi,@cnt,@dangb,@box1,@ea1,@tot1,@sleaga1,@box,@ea,@tot,@ibeaga,@sleaga,"
            + "@amt,@vat,@hap,@ibamt,@ibvat,@ibhap,@center,@buse,@sacd,@gubun,@vatgb,@memo,0,"
            + "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
            new { SAUP = AppGlobals.SaupCd, ymd = acymd, cust = custcd, junno, seq, ps, chasu, user = AppGlobals.EmpCd, posno = AppGlobals.PosNo,
                  jpcd, danwi, cnt, dangb, box1, ea1, tot1, sleaga1, box, ea, tot, ibeaga, sleaga, amt, vat, hap, ibamt, ibvat, ibhap,
                  center, buse, sacd, gubun, vatgb, memo }, tx);
    }

    /// <summary>WJ020 에서 환입가(eagaa_020)·입수(cnt_020)·포인트(point_020) 조회. 입수가 0 이하이면 1.</summary>
    private static void ReadIbGa(SqlConnection cn, SqlTransaction tx, string jpcd,
        out decimal ibeaga, out decimal boxCnt, out decimal pPoint)
    {
        // When no WJ020 row matches, QueryFirstOrDefault returns a tuple of nulls, so the price
        // and points become 0 and the per-box count becomes 1.
        var w = cn.QueryFirstOrDefault<(decimal? eagaa, decimal? cnt, decimal? point)>(
            "SELECT eagaa_020, cnt_020, point_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx);
        ibeaga = w.eagaa ?? 0m;
        boxCnt = w.cnt ?? 0m;
        if (boxCnt <= 0) boxCnt = 1;
        pPoint = w.point ?? 0m;
    }

    /// <summary>반품환입금·부가세 계산 (과세: 합계/1.1 절사, 면세: 부가세 0).</summary>
    private static void CalcIb(decimal ibeaga, decimal tot, bool taxable,
        out decimal ibamt, out decimal ibvat, out decimal ibhap)
    {
        // The total is the return unit price times the total quantity, passed through QtyRule.Won;
        // the split below keeps ibamt + ibvat equal to ibhap.
        ibhap = QtyRule.Won(ibeaga * tot);
        if (taxable)
        {
            // Example: ibhap 1000 gives 1000/1.1 = 909.09, truncated to 909, so VAT is 91; for
            // -1000 truncation goes toward zero, giving -909 and -91.
            ibamt = Math.Truncate(ibhap / 1.1m);
            ibvat = ibhap - ibamt;
        }
        else
        {
            ibvat = 0;
            ibamt = ibhap;
        }
    }

    /// <summary>단일라인 즉시 저장 — WJ120 행 추가(첫 줄이면 WJ1201 헤더 upsert) 후 요약 프로시저 실행.</summary>
    private bool SaveLineImmediate(string jpcd, string danwi, string gubun,
        decimal box, decimal ea, decimal tot, decimal eaga, decimal amt, decimal vat, decimal hap,
        string vatgb, string memo, bool isFirst)
    {
        string acymd = CurAcYmd();
        if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return false; }
        string custcd = txtCustCd.Text.Trim();
        // An empty customer code aborts without a message.
        if (custcd.Length == 0) return false;
        // Conversion.Val reads the leading number, so "12abc" gives 12 and non-numeric text gives
        // 0, which means a new slip number is allocated below.
        int junno = (int)Math.Round(Conversion.Val(cboJunNo.Text.Trim()));
        if (!PassSaveGates(acymd, custcd, junno)) return false;

        string center = CodeOf(cboCenterCd), buse = CodeOf(cboBuseCd), sacd = CodeOf(cboSaCd);
        int chasu = (int)Math.Round(Conversion.Val(cboChasu.Text.Trim()));
        string dangb = cboDanGb.Text.Trim().ToUpper();
        // An empty kind is chosen from the sign of hap: negative is 반품, and zero or positive is
        // 매출.
        if (gubun.Length == 0) gubun = hap < 0 ? "반품" : "매출";
        if (danwi.Length == 0) danwi = "EA";
        // Any nonzero VAT forces 과세 even if 면세 was passed; a null vatgb counts as not 과세.
        vatgb = (vat != 0 || (vatgb ?? "").Trim() == "과세") ? "과세" : "면세";
        // 미송/샘플은 라인금액 0
        if (gubun == "미송" || gubun == "샘플") { eaga = 0; amt = 0; vat = 0; hap = 0; }

        try
        {
            // Both are disposed at the end of the try block, so an exception before Commit leaves
            // the line uncommitted.
            using var cn = DbHelper.GetMainConnection();
            using var tx = cn.BeginTransaction();
            ReadIbGa(cn, tx, jpcd, out decimal ibeaga, out decimal boxCnt, out decimal pPoint);
            // Taxability follows the normalized vatgb, not the caller's original value.
            CalcIb(ibeaga, tot, vatgb == "과세", out decimal ibamt, out decimal ibvat, out decimal ibhap);
            // Only the amounts are zeroed; ibeaga itself is still written to the row.
            if (gubun == "미송" || gubun == "샘플") { ibamt = 0; ibvat = 0; ibhap = 0; }   // 미송/샘플은 환입금액도 0
            // Slip number 0 means a new slip: the next number for this business, date and
            // customer, shown back in cboJunNo with _suppressJun true only during that assignment.
            if (junno == 0)
            {
                junno = cn.ExecuteScalar<int?>(
                    "SELECT ISNULL(MAX(junno_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd }, tx) ?? 1;
                _suppressJun = true; cboJunNo.Text = junno.ToString(); _suppressJun = false;
            }
            // Next line number within the slip; for a new slip this is 1.
            int seq = cn.ExecuteScalar<int?>(
                "SELECT ISNULL(MAX(seq_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                new { SAUP = AppGlobals.SaupCd, Y = acymd, C = custcd, J = junno }, tx) ?? 1;
            // The per-box count read from WJ020 goes into the cnt column, and the kind is
            // converted with GubunToDb.
            InsertWj120(cn, tx, acymd, custcd, junno, seq, jpcd, danwi, boxCnt, box, ea, tot,
                ibeaga, eaga, amt, vat, hap, center, GubunToDb(gubun), vatgb, buse, sacd, chasu,
                dangb, ibamt, ibvat, ibhap, memo, includePrt: false, pPoint: pPoint);
            // The header is written only for the first line; later lines of the same slip do not
            // refresh WJ1201 here.
            if (isFirst) UpsertWJ1201(cn, tx, acymd, custcd, junno);
            // Committing before the procedures means their failure cannot roll back the saved
            // line.
            tx.Commit();
            try
            {
                // 요약 프로시저 갱신 (실패해도 저장은 유지)
                cn.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, U = AppGlobals.EmpCd });
                // This procedure is keyed by center and item code rather than by customer.
                cn.Execute("EXEC pg_WJ310_sum @S,@Y,@Ce,@J,@U",
                    new { S = AppGlobals.SaupCd, Y = acymd, Ce = center, J = jpcd, U = AppGlobals.EmpCd });
                cn.Execute("EXEC pg_WJ030_ymd @S,'2',@C,@U",
                    new { S = AppGlobals.SaupCd, C = custcd, U = AppGlobals.EmpCd });
                // No transaction is passed because it is already committed; the log runs last, so
                // it is skipped if any procedure throws.
                SaveLog(cn, null, acymd, "ProSaveMax", custcd, junno);
            }
            catch (Exception exp) { ErrorLogger.Log("frmDN1205.SaveLineImmediate.proc", exp); }
            // True is returned even when the summary procedures failed.
            return true;
        }
        catch (Exception exp)
        {
            // Errors before Commit are logged and shown, and the caller gets false.
            ErrorLogger.Log("frmDN1205.SaveLineImmediate", exp);
            MessageBox.Show("저장 오류: " + exp.Message, Text);
            return false;
        }
    }

    /// <summary>매출처유형별 특정단가 upsert (직판=WJ060.eaga / 중상·영업=WJ061.eaga).</summary>
    private void SaveSpecialPrice(string jpcd, decimal eaga)
    {
        // The customer kind comes from the label text; any kind other than the three handled
        // leaves both tables untouched and commits an empty transaction.
        string kind = lblCustMg.Text.Trim();   // 거래처 유형(직판/중상/영업)
        string custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0 || jpcd.Length == 0) return;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            var p = new { SAUP = AppGlobals.SaupCd, C = custcd, J = jpcd, E = eaga, U = AppGlobals.EmpCd };
            using var tx = cn.BeginTransaction();
            if (kind == "직판")
            {
                // For 직판 a zero price writes nothing; otherwise an update that touches no row
                // falls through to an insert.
                if (eaga != 0 && cn.Execute(
                        "UPDATE WJ060 SET eaga_060=@E, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J", p, tx) <= 0)
                    cn.Execute(
                        "INSERT INTO WJ060 (saup_060,custcd_060,jpcd_060,boxga_060,eaga_060,sys_user,sys_insert,sys_update,sys_delete) "
                        + "VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", p, tx);
            }
            else if (kind == "중상" || kind == "영업")
            {
                // For 중상/영업 a zero price is still written, box price is reset to 0, and sys_delete
                // receives the user code.
                if (cn.Execute(
                        "UPDATE WJ061 SET boxga_061=0, eaga_061=@E, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J", p, tx) <= 0)
                    cn.Execute(
                        "INSERT INTO WJ061 (saup_061,custcd_061,jpcd_061,boxga_061,eaga_061,sys_user,sys_insert,sys_update,sys_delete) "
                        + "VALUES (@SAUP,@C,@J,0,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", p, tx);
            }
            tx.Commit();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1205.SaveSpecialPrice", ex); }
    }

    /// <summary>WJ1201 전표 헤더(품목/메모/삭제여부) upsert. 본문이 비었으면 delchk_1201=1.
    /// 신규 행의 ymdseq_1201 은 일자 내 최대+1.</summary>
    private void UpsertWJ1201(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno)
    {
        // The item text is column 1 of the first non-new grid row; with 3 rows and a first item
        // "A" it becomes "A 외3건".
        int nrow = VisibleRowCount();
        string item = "";
        if (nrow > 0)
        {
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (!r.IsNewRow) { item = Convert.ToString(r.Cells[1].Value ?? "").Trim(); break; }
            }
            if (nrow > 1) item = item + " 외" + nrow.ToString() + "건";
        }
        string memo = cboMemo.Text.Trim();
        item = SafeText(item, 100); memo = SafeText(memo, 100);
        // delchk_1201 is 1 when no rows are visible and 0 otherwise; the affected-row count
        // decides whether an insert follows.
        int updRows = cn.Execute(
            "UPDATE WJ1201 SET delchk_1201=@dc, item_1201=@it, memo_1201=@memo, sys_delete=@user, "
            + "sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y "
            + "AND custcd_1201=@C AND junno_1201=@J",
            new { SAUP = AppGlobals.SaupCd, dc = nrow <= 0 ? 1 : 0, it = item, memo, user = AppGlobals.EmpCd, Y = acymd, C = custcd, J = junno }, tx);
        if (updRows <= 0)
        {
            // ymdseq_1201 counts across all customers of the business on that date, not per slip.
            int seq = cn.ExecuteScalar<int?>(
                "SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y",
                new { SAUP = AppGlobals.SaupCd, Y = acymd }, tx) ?? 1;
            // A new header starts with sale_1201 and kum_1201 at 0, and sys_delete holds the user
            // code rather than a timestamp.
            cn.Execute(
                "INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,"
                + "sys_user,sys_insert,sys_update,sys_delete) "
                + "VALUES (@SAUP,@Y,@seq,@C,@J,@it,0,0,@memo,@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user)",
                new { SAUP = AppGlobals.SaupCd, Y = acymd, seq, C = custcd, J = junno, it = item, memo, user = AppGlobals.EmpCd }, tx);
        }
    }

    /// <summary>WJ950 에 저장 로그 기록.</summary>
    private static void SaveLog(SqlConnection cn, SqlTransaction? tx, string ymd, string action, string custcd, int junno)
    {
        // Any exception is swallowed, so a failed log write never reaches the caller.
        try
        {
            cn.Execute("INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,"
                + "sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@U,'frmDN1205',@G,@C,@J,"
                + "@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = custcd, J = junno }, tx);
        }
        catch { /* 로그 실패가 저장 흐름을 깨지 않게 */ }
    }

    /// <summary>전체 저장 — 그리드 저장에 성공하면 재조회 후 거래처명으로 포커스.</summary>
    private void ProSaveAll()
    {
        // The reload and the focus on the customer name happen only when the grid save reports
        // success.
        if (SaveGridCore(true)) { ProSearch(); txtCustNm.Focus(); txtCustNm.SelectAll(); }
    }
}
