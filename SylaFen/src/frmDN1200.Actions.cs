/*
 * Handles frmDN1200's toolbar buttons, its money text boxes and their Enter-key chain, and holds
 * the checks and row writers used when a slip is saved or deleted. DoSave commits grid edits, and
 * both DoSave and DoDelete ask Scope.Check and the user before handing off to ProSaveAll or
 * ProDeleteJun. PassSaveGates stops a save at the first closing, printing or balance-check rule
 * that applies, unless the user's SEP020 flag for that rule is 1. InsertWj120 and InsertWj1204
 * write one line each on a connection and transaction owned by the caller, so they commit or roll
 * back with it, while ScalarI and ChkSep020 open their own connections.
 */
using System;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen;

/// <summary>
/// frmDN1200 — 버튼/키 처리, 저장·삭제 게이트, WJ120/WJ1204 행 기록.
/// 같은 계열 화면(frmDN1205/frmDN1211)과 같은 규칙이다.
/// </summary>
public partial class frmDN1200
{
    private void DoSave()
    {
        // Commits a cell still being edited, so the row count and ProSaveAll see the typed value.
        dgv.EndEdit();
        // The checks run in order and && short-circuits, so no confirmation is asked unless
        // Scope.Check passes.
        if (VisibleRowCount() <= 0)
        {
            MessageBox.Show("저장할 명세가 없습니다.", Text);
        }
        else if (Scope.Check(txtCustCd.Text.Trim(), this, Text) && MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProSaveAll();
        }
    }

    private void DoDelete()
    {
        // An empty customer code ends here silently with no message; otherwise Scope.Check runs,
        // then the confirmation.
        if (txtCustCd.Text.Trim().Length != 0 && Scope.Check(txtCustCd.Text.Trim(), this, Text) && DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProDeleteJun();
        }
    }

    // 헤더 일자만 입력하는 화면의 명세서 출력(F9/인쇄) — 인쇄설정의 미리보기/출력을 따른다.
    private void DoPreviewStmt() => DoPrint(null, null);

    private void btnNappum_Click(object sender, EventArgs e) => PrintNapBySetting();

    private void btnChulgo_Click(object sender, EventArgs e) => DoChulgoPrint();

    private void btnExcel_Click(object sender, EventArgs e) => NotYet("엑셀 출력", 3);

    private void btnImportExcel_Click(object sender, EventArgs e) => frmDN1205.ImportFromExcel(this, txtCustCd, txtCustNm, dgv, VisibleRowCount, RecalcGridTotals, lblStatus);

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        // Does nothing in header-date-only mode.
        if (!HeaderDateOnly) SaleDocForms.ShowSetupMenu(this, "STMT");
    }

    private void btnClose_Click(object sender, EventArgs e) => Close();

    private void btnDealList_Click(object sender, EventArgs e)
    {
        // The two list buttons differ only in the flag passed to PickDeal; a null result, such as
        // a cancelled pick, leaves the form unchanged.
        var r = PickDeal(CurAcYmd(), false);
        if (r != null) ApplyPickedDeal(r);
    }

    private void btnUnpubList_Click(object sender, EventArgs e)
    {
        var r = PickDeal(CurAcYmd(), true);
        if (r != null) ApplyPickedDeal(r);
    }

    private void btnOrderCar_Click(object sender, EventArgs e)
    {
        // The fixed customer code is passed only when Scope has one, and a WJ1201 business code
        // only when IsCar; otherwise null goes in.
        var r = DealSearchHelper.Search(CurAcYmd(), this, DealListKind.OrderCar, "", Scope.Sacd,
            Scope.HasFixCust ? Scope.FixCustCd : null, IsCar ? SaupOf("WJ1201") : null);
        if (r != null) ProSearchOrderCar(r);
    }

    private void Money_Enter(object sender, EventArgs e)
    {
        if (sender is TextBox textBox)
        {
            // Strips thousands separators for editing, so "1,234,000" becomes "1234000", then
            // selects it so typing replaces the value.
            textBox.Text = (textBox.Text ?? "").Replace(",", "").Trim();
            textBox.SelectAll();
        }
    }

    private void Money_Leave(object sender, EventArgs e)
    {
        // Parses and reformats through WonInput on leave, so the box shows the parsed amount in
        // display form again.
        if (sender is TextBox textBox)
            textBox.Text = WonInput.Fmt(WonInput.Parse(textBox.Text));
    }

    // Enter: 현금 → 통장 → 카드 → 할인, 할인에서 수금 저장.
    private void txtCash_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        // Totals are recalculated before each move, so they include the amount just entered.
        RecalcGridTotals();
        txtBank.Focus();
        txtBank.SelectAll();
    }

    private void txtBank_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        RecalcGridTotals();
        txtCard.Focus();
        txtCard.SelectAll();
    }

    private void txtCard_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        RecalcGridTotals();
        txtHal.Focus();
        txtHal.SelectAll();
    }

    private void txtHal_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        RecalcGridTotals();
        // Without a customer there is nothing to collect for, so focus returns to product entry
        // with no prompt; after the prompt, focus goes there too, whatever the answer.
        if (txtCustCd.Text.Trim().Length == 0) { txtJpNm.Focus(); return; }
        if (MessageBox.Show("입력한 현금/카드/통장/할인 금액으로 수금 저장하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSaveWJ140();
        txtJpNm.Focus();
    }

    // SEP020 예외권한: 1=마감,2=준비저장,3=준비출력,4=출고저장,5=출고출력,6=세금계산서
    private static bool ChkSep020(int gubun)
    {
        // Two fixed employee codes pass every check without a lookup; this comparison is trimmed
        // and upper-cased, while the query below uses EmpCd as stored.
        string emp = AppGlobals.EmpCd.Trim().ToUpper();
        if (emp == "QUATAFEN" || emp == "1000") return true;
        string col = gubun switch
        {
            1 => "magam_020",
            2 => "junsave_020",
            3 => "junprt_020",
            4 => "outsave_020",
            5 => "outprt_020",
            6 => "segum_020",
            _ => null,
        };
        // An unknown gubun returns false; the column name put into the SQL comes only from the six
        // fixed names above.
        if (col == null) return false;
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            // True only when the flag is exactly 1; no row, a null value or a query error counts
            // as no permission.
            return (cn.ExecuteScalar<int?>("SELECT " + col + " FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd }) ?? 0) == 1;
        }
        catch
        {
            return false;
        }
    }

    private static int ScalarI(string sql, object prm)
    {
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            // Returns 0 for a null result, no row or any exception.
            return cn.ExecuteScalar<int?>(sql, prm) ?? 0;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// True only for exactly 8 characters that form a valid calendar date in yyyyMMdd.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);

    // yyyyMMdd → yy-MM-dd, 8자리가 아니면 그대로.
    private static string YmdDash(string s) =>
        s.Length != 8 ? s : s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);

    // 저장·삭제 전 게이트: 주문마감(WJ960) → 일자마감(WJ970, 권한1) → 명세서 발행(prtcnt, 권한2) → 잔액확인 차수(권한4).
    private bool PassSaveGates(string acymd, string custcd, int junno)
    {
        // The order-close check applies to everyone, with no SEP020 exception; the second query
        // only fetches the close time for the message and leaves it blank on error.
        if (ScalarI("SELECT magam_960 FROM WJ960 WHERE saup_960=@SP AND ymd_960=@Y", new { SP = AppGlobals.SaupCd, Y = acymd }) == 1)
        {
            string t = "";
            try
            {
                using SqlConnection cn = DbHelper.GetMainConnection();
                t = (cn.ExecuteScalar<string>("SELECT TOP 1 sys_update FROM WJ960 WHERE saup_960=@SP AND ymd_960=@Y", new { SP = AppGlobals.SaupCd, Y = acymd }) ?? "").Trim();
            }
            catch { }
            MessageBox.Show(t + " 시간 주문 마감되었습니다. 이후 등록이 불가합니다. 본사에 문의하세요.", Text);
            txtCustNm.Focus();
            return false;
        }
        // The day-close check filters on date only, not on business code; any magam_970 of 1 or
        // more blocks unless flag 1 is set.
        if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1)
        {
            MessageBox.Show(YmdDash(acymd) + " 일자마감되었습니다. 작업할 수 없습니다.", Text);
            txtDD.Focus();
            return false;
        }
        // A slip already printed, with prtcnt_1201 of 1 or more, is locked unless flag 2 is set.
        if (!ChkSep020(2) && ScalarI("SELECT prtcnt_1201 FROM " + Tb("WJ1201") + " WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                new { SAUP = SaupOf("WJ1201"), Y = acymd, C = custcd, J = junno }) >= 1)
        {
            MessageBox.Show("거래명세서 발행 후 전표는 수정할 수 없습니다.", Text);
            txtCustNm.Focus();
            return false;
        }
        // Conversion.Val reads the leading number of the combo text, so empty text gives 0; "2"
        // gives 2, which blocks unless flag 4 is set.
        if ((int)Math.Round(Conversion.Val((cboChasu.Text ?? "").Trim())) != 0 && !ChkSep020(4))
        {
            MessageBox.Show("잔액확인 자료는 전표 수정할 수 없습니다.", Text);
            txtCustNm.Focus();
            return false;
        }
        // Reached only when no gate fired; each failing gate has already shown its message and
        // moved focus.
        return true;
    }

    /// <summary>WJ120 INSERT (ibboxga_120, chk_120 은 0). posno 가 null 이면 이 단말의 POS 번호.</summary>
    private void InsertWj120(SqlConnection cn, SqlTransaction tx,
        string acymd, string custcd, int junno, int seq,
        string jpcd, string danwi, decimal cnt, decimal box, decimal ea, decimal tot,
        decimal ibeaga, decimal eaga, decimal amt, decimal vat, decimal hap,
        string center, string gubun, string vatgb, string buse, string sacd, int chasu,
        string dangb, decimal ibamt, decimal ibvat, decimal ibhap, string memo,
        bool includePrt, string? posno = null,
        decimal box1 = 0, decimal ea1 = 0, decimal tot1 = 0, decimal sleaga1 = 0,
        decimal slboxga = 0)
    {
        danwi = SafeDanwi(danwi);
        memo = SafeText(memo, 100);
        if (posno is null) posno = AppGlobals.PosNo;
        // The column and value lists are built in the same order and must stay aligned; dno_120 is
        // the literal 'C', and the eaga argument is written to sleaga_120.
        var col = "saup_120,ymd_120,posno_120,login_120,custcd_120,junno_120,dno_120,seq_120,jpcd_120,"
            + "danwi_120,cnt_120,boxqty_120,eaqty_120,ibboxga_120,ibeaga_120,slboxga_120,sleaga_120,amt_120,vat_120,hap_120,"
            + "boxqty1_120,eaqty1_120,totqty1_120,sleaga1_120,ibamt_120,ibvat_120,ibhap_120,center_120,gubun_120,vatgb_120,chk_120,"
            + "buse_120,sacd_120,chasu_120,dangb_120,memo_120,";
        var val = "@SAUP,@ymd,@posno,@user,@cust,@junno,'C',@seq,@jpcd,"
            + "@danwi,@cnt,@box,@ea,0,@ibeaga,@slboxga,@sleaga,@amt,@vat,@hap,"
            + "@box1,@ea1,@tot1,@sleaga1,@ibamt,@ibvat,@ibhap,@center,@gubun,@vatgb,0,"
            + "@buse,@sacd,@chasu,@dangb,@memo,";
        // The print column goes into both lists only when includePrt is set, ahead of the sys_*
        // columns.
        if (includePrt) { col += "Prt_120,"; val += "'오전',"; }
        col += "sys_user,sys_insert,sys_update,sys_delete";
        // sys_insert, sys_update and sys_delete all take the server's GETDATE() as style-20 text,
        // yyyy-mm-dd hh:mi:ss.
        val += "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";
        cn.Execute("INSERT INTO " + Tb("WJ120") + " (" + col + ") VALUES (" + val + ")",
            new { SAUP = SaupOf("WJ120"), ymd = acymd, posno, cust = custcd, user = AppGlobals.EmpCd, junno, seq,
                  jpcd, danwi, cnt, box, ea, slboxga, ibeaga, sleaga = eaga, amt, vat, hap, box1, ea1, tot1, sleaga1,
                  ibamt, ibvat, ibhap, center, gubun, vatgb, buse, sacd, chasu, dangb, memo }, tx);
    }

    /// <summary>WJ1204 증감 INSERT — seq1_120 은 전표 내 최대+1.</summary>
    private void InsertWj1204(SqlConnection cn, SqlTransaction tx,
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
        // Read inside the caller's transaction as one more than the highest seq1_120 of this slip,
        // so the first row gets 1 and a slip holding 1 to 3 gets 4.
        int ps = cn.ExecuteScalar<int?>(
            "SELECT ISNULL(MAX(seq1_120),0)+1 FROM " + Tb("WJ1204") + " WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
            new { SAUP = SaupOf("WJ1204"), Y = acymd, C = custcd, J = junno }, tx) ?? 1;
        // seq fills seq_120, newseq_120 and order_120; posno is always this terminal's, since this
        // writer has no override.
        cn.Execute(
            "INSERT INTO " + Tb("WJ1204") + " (saup_120,ymd_120,custcd_120,junno_120,seq_120,seq1_120,newseq_120,chasu_120,posno_120,login_120,dno_120,order_120,"
            + "jpcd_120,danwi_120,cnt_120,dangb_120,boxqty1_120,eaqty1_120,totqty1_120,sleaga1_120,boxqty_120,eaqty_120,totqty_120,ibeaga_120,sleaga_120,"
            + "amt_120,vat_120,hap_120,ibamt_120,ibvat_120,ibhap_120,center_120,buse_120,sacd_120,gubun_120,vatgb_120,memo_120,chk_120,"
            + "sys_user,sys_insert,sys_update,sys_delete) "
            + "VALUES (@SAUP,@ymd,@cust,@junno,@seq,@ps,@seq,@chasu,@posno,@user,'C',@seq,"
            + "@jpcd,@danwi,@cnt,@dangb,@box1,@ea1,@tot1,@sleaga1,@box,@ea,@tot,@ibeaga,@sleaga,"
            + "@amt,@vat,@hap,@ibamt,@ibvat,@ibhap,@center,@buse,@sacd,@gubun,@vatgb,@memo,0,"
            + "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
            new { SAUP = SaupOf("WJ1204"), ymd = acymd, cust = custcd, junno, seq, ps, chasu, user = AppGlobals.EmpCd, posno = AppGlobals.PosNo,
                  jpcd, danwi, cnt, dangb, box1, ea1, tot1, sleaga1, box, ea, tot, ibeaga, sleaga, amt, vat, hap, ibamt, ibvat, ibhap,
                  center, buse, sacd, gubun, vatgb, memo }, tx);
    }

    /// <summary>WJ020 환입가(eagaa_020)·입수(cnt_020). 입수가 0 이하이면 1.</summary>
    private static void ReadIbGa(SqlConnection cn, SqlTransaction tx, string jpcd, ref decimal ibeaga, ref decimal boxCnt)
    {
        var row = cn.QueryFirstOrDefault<(decimal? Ibeaga, decimal? Cnt)>("SELECT eagaa_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx);
        // With no WJ020 row the tuple is default, so the price becomes 0 and the count 0, then 1;
        // cnt_020 of 24 stays 24.
        ibeaga = row.Ibeaga ?? 0m;
        boxCnt = row.Cnt ?? 0m;
        if (boxCnt <= 0m) boxCnt = 1m;
    }
}
