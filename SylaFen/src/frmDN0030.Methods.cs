/*
 * Saves the customer record on this form into WJ030 for the current WorkSaup. The flow runs in
 * order: required-field check, automatic code numbering when the code is blank, a length check for
 * new codes, handling of invalid characters, and a warning on a duplicate tax number. It then
 * fills defaults and builds one parameter set, tries an UPDATE and falls back to an INSERT when no
 * row matched. Optional columns are written afterwards only if the table has them. Any exception
 * is logged and shown, and the cursor is always restored.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
namespace SylaFen;

public partial class frmDN0030
{
    public void ProSave()
    {
        // When required fields fail, the method returns before the try block, so the cursor and
        // the data are left untouched.
        if (!PassRequired()) return;
        try
        {
            // The wait cursor is set inside the try block so that the finally block restores it
            // after every early return below as well as after errors.
            Cursor = Cursors.WaitCursor;

            // The parts are joined as typed, with no padding or separators, so a one-digit month
            // or day gives a shorter string than a two-digit one.
            string aDate = txtSTYY.Text.Trim() + txtSTMM.Text.Trim() + txtSTDD.Text.Trim();
            string bDate = txtEDYY.Text.Trim() + txtEDMM.Text.Trim() + txtEDDD.Text.Trim();
            string jumin = txtJumin1.Text.Trim() + txtJumin2.Text.Trim();                       // 주민번호 앞뒤 합쳐서 저장
            if (string.IsNullOrEmpty(txtCustCd.Text.Trim()))
            {
                using var autoConn0 = DbHelper.GetMainConnection();
                // MAX runs on the text column, so the comparison is by string, and codes starting
                // with P or S are left out of the search.
                string mx = autoConn0.QueryFirstOrDefault<string>(
                    "SELECT MAX(custcd_030) FROM WJ030 WHERE saup_030=@saup AND SUBSTRING(custcd_030,1,1)<>'P' AND SUBSTRING(custcd_030,1,1)<>'S'", new { saup = WorkSaup });
                // If MAX returns "0041", it parses to 41 and the next code is 42, shown as "0042".
                // A null or non-numeric MAX starts numbering at 1, giving "0001".
                int no = int.TryParse(mx, out int v0) ? int.Parse(mx) + 1 : 1;       // 최대코드+1 (P/S 코드 제외)
                txtCustCd.Text = no.ToString("0000");
                // The probe counts rows with that code within the same WorkSaup and reuses the
                // open connection.
                Func<string, bool> taken = c => autoConn0.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ030 WHERE saup_030=@saup AND custcd_030=@c", new { saup = WorkSaup, c }) > 0;
                // NextFreeCode gets the raw MAX value and this probe, so it can test candidates
                // against the table.
                if (taken(txtCustCd.Text)) txtCustCd.Text = CodeInputRule.NextFreeCode("", null, mx, taken);   // 최대코드가 숫자가 아니어서 이미 있는 코드가 나오면 다음 빈 코드로
            }
            { string cPre = txtCustCd.Text.Trim();                                  // 입력한 거래처코드가 이미 있으면(수정) 자릿수 검사 제외
              // This block is scoped so its connection closes before the next check opens its own.
              if (cPre.Length > 0)
              {
                  using var conPre = DbHelper.GetMainConnection();
                  // Only codes not yet in the table get the length check, so existing records keep
                  // whatever length they already have.
                  if (conPre.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ030 WHERE saup_030=@saup AND custcd_030=@cd",
                          new { saup = WorkSaup, cd = cPre }) == 0)
                  {
                      // Collects every distinct trimmed code length in this WorkSaup; if all codes
                      // have four characters, the list is [4].
                      var pcodes = conPre.Query<int>("SELECT DISTINCT LEN(RTRIM(custcd_030)) FROM WJ030 WHERE saup_030=@saup", new { saup = WorkSaup }).AsList();
                      // Returning here still runs the finally block, so the cursor comes back.
                      if (!CodeInputRule.CheckLength(this, txtCustCd, "거래처코드", pcodes)) return;  // 기존 코드 자릿수와 다르면 등록 막음
                  }
              }
            }
            // This check also applies to a code that was just generated automatically above.
            if (!CodeInputRule.IsValid(txtCustCd.Text))                             // 영문/숫자 외 → 거래중단 전환
            {
                using var con2 = DbHelper.GetMainConnection();
                // A code that does not exist yet counts as a new customer.
                if (con2.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ030 WHERE saup_030=@saup AND custcd_030=@cd", new { saup = WorkSaup, cd = txtCustCd.Text.Trim() }) == 0)
                {
                    CodeInputRule.Check(this, txtCustCd, "거래처코드");                    // 신규일 때만 안내 후 저장중단
                    return;
                }
                else
                {
                    cboStop.Text = "중단";                                          // 기존 고객은 코드 보존, 거래구분만 중단
                    // This method sets the flag but never clears it, so it stays true for the rest
                    // of the form's life.
                    _codeInvalid = true;
                    MessageBox.Show("거래처코드에 쓸 수 없는 문자가 있어 거래구분을 [중단] 으로 저장합니다." + System.Environment.NewLine
                                  + "영문 대문자와 숫자만 쓸 수 있습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            // This is only a warning. The query skips the current code and reports the lowest
            // other code that shares the same tax number.
            if (!string.IsNullOrEmpty(txtTaxNo.Text.Trim()))                       // 같은 사업자번호로 등록된 다른 거래처(코드·상호·대표자) 안내
            {
                using var dupCon = DbHelper.GetMainConnection();
                dynamic? d = dupCon.QueryFirstOrDefault(
                    "SELECT custcd_030, sangho_030, name_030 FROM WJ030 WHERE saup_030=@saup AND custcd_030<>@cd AND taxno_030=@tn ORDER BY custcd_030",
                    new { saup = WorkSaup, cd = txtCustCd.Text.Trim(), tn = txtTaxNo.Text.Trim() });
                if (d != null)
                {
                    // Dapper's dynamic rows implement IDictionary<string, object>, which lets S
                    // read each column by name.
                    var r = (IDictionary<string, object>)d;
                    MessageBox.Show("코드: " + S(r, "custcd_030") + System.Environment.NewLine
                                  + "상호: " + S(r, "sangho_030") + System.Environment.NewLine
                                  + "대표자: " + S(r, "name_030") + System.Environment.NewLine
                                  + "이미 등록된 사업자 번호입니다." + System.Environment.NewLine
                                  + "(저장은 그대로 진행합니다)", "중복 확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            // These defaults fill empty combos before ApplyComboDefaults runs, so it sees them
            // already filled.
            if (string.IsNullOrEmpty(cboVat.Text.Trim())) cboVat.Text = "과세";
            if (string.IsNullOrEmpty(cboDANWI.Text.Trim())) cboDANWI.Text = "B/E";
            if (string.IsNullOrEmpty(cboStop.Text.Trim())) cboStop.Text = "거래";
            ApplyComboDefaults();
            if (string.IsNullOrEmpty(txtSeSangho.Text.Trim())) txtSeSangho.Text = txtSangho.Text.Trim();
            // The head-office code falls back to the customer's own code.
            if (string.IsNullOrEmpty(cboBonCd.Text.Trim())) cboBonCd.Text = txtCustCd.Text.Trim();
            if (string.IsNullOrEmpty(txtSaUpCd.Text.Trim())) txtSaUpCd.Text = WorkSaup;
            // Commas are stripped first, so "1,500,000" becomes 1500000; text that cannot be
            // parsed leaves hankum at 0.
            long hankum = 0; long.TryParse(txtHanKum.Text.Replace(",", ""), out hankum);
            int seqNo;
            // A blank or non-numeric order sequence is stored as 99.
            if (string.IsNullOrWhiteSpace(txtOrderSeq.Text) || !int.TryParse(txtOrderSeq.Text.Trim(), out seqNo))
                seqNo = 99;
            var args = new DynamicParameters();
            args.Add("custcd", txtCustCd.Text.Trim());
            args.Add("sangho", txtSangho.Text.Trim());
            args.Add("saup", WorkSaup);
            args.Add("boncd", cboBonCd.Text.Trim());
            args.Add("sesangho", txtSeSangho.Text.Trim());
            args.Add("yakname", txtYakName.Text.Trim());
            args.Add("name", txtName.Text.Trim());
            args.Add("upte", txtUpte.Text.Trim());
            args.Add("jong", txtJong.Text.Trim());
            // Hyphens are removed, so "123-45-67890" is stored as "1234567890".
            args.Add("taxno", txtTaxNo.Text.Replace("-", "").Trim());
            args.Add("juminno", jumin);                                              // 합쳐진 주민번호
            args.Add("telno1", txtTelno1.Text.Trim());
            args.Add("telno2", txtTelno2.Text.Trim());
            args.Add("faxno", txtFaxNo.Text.Trim());
            args.Add("zip1", txtZip1.Text.Trim());
            args.Add("addr11", txtAddr11.Text.Trim());
            args.Add("addr12", txtAddr12.Text.Trim());
            args.Add("zip2", txtZip2.Text.Trim());
            args.Add("addr21", txtAddr21.Text.Trim());
            args.Add("addr22", txtAddr22.Text.Trim());
            args.Add("stymd", aDate);
            args.Add("edymd", bDate);
            args.Add("slgb", cboSLGB.Text.Trim());
            args.Add("ibgb", cboIBGB.Text.Trim());
            args.Add("gbvat", cboGBVAT.Text.Trim());
            args.Add("gbvat1", cboGBVAT1.Text.Trim());
            args.Add("myung", cboMYUNG.Text.Trim());
            args.Add("center", cboCenterCd.Text.Trim());
            args.Add("buse", cboBuseCd.Text.Trim());
            args.Add("sacd", cboSaCd.Text.Trim());
            // HasStaffCols decides whether the sacdfrn and sacdgumae columns appear in the SQL.
            // Their parameters are added either way, and when the columns are left out the SQL
            // simply does not reference them.
            bool staffOk = HasStaffCols;
            args.Add("sacdfrn", cboFrnCd.Text.Trim());
            args.Add("sacdgumae", cboGumaeCd.Text.Trim());
            args.Add("custgb", cboCustGb.Text.Trim());
            args.Add("custmg", cboGubun.Text.Trim());
            args.Add("memo", txtMemo.Text.Trim());
            args.Add("hankum", hankum);
            args.Add("stop", cboStop.Text.Trim());
            args.Add("car", cboCarCd.Text.Trim());
            args.Add("vat", cboVat.Text.Trim());
            args.Add("danwi", cboDANWI.Text.Trim());
            args.Add("orgb", cboOrGb.Text.Trim());
            args.Add("fmcode", txtFmCode.Text.Trim());
            args.Add("label", cboLabel.Text.Trim());
            args.Add("sugb", cboSuGbNm.Text.Trim());
            args.Add("yakchk", chkYak.Checked ? 1 : 0);
            // The misu value is always written as "정상", whatever the form shows.
            args.Add("misu", "정상");
            args.Add("email", txtEmail.Text.Trim());
            args.Add("team", cboTeamCd.Text.Trim());
            args.Add("custtype", cboCustType.Text.Trim());
            args.Add("custupte", cboCustUpte.Text.Trim());
            args.Add("sms", cboSMS.Text.Trim());
            args.Add("taxjong", txtTaxJong.Text.Trim());
            args.Add("seq030", seqNo);
            args.Add("sys_user", AppGlobals.EmpCd);
            // Besides copying the form values, the UPDATE resets chk_030 to 0, writes the same
            // email into both email_030 and damemail_030, and stores sys_update as text in style
            // 20, which is "yyyy-mm-dd hh:mi:ss".
            string upSql = "UPDATE WJ030 SET sangho_030=@sangho, saup_030=@saup, boncd_030=@boncd, sesangho_030=@sesangho, yakname_030=@yakname, name_030=@name, upte_030=@upte, jong_030=@jong, taxno_030=@taxno, juminno_030=@juminno, telno1_030=@telno1, telno2_030=@telno2, faxno_030=@faxno, zip1_030=@zip1, addr11_030=@addr11, addr12_030=@addr12, zip2_030=@zip2, addr21_030=@addr21, addr22_030=@addr22, stymd_030=@stymd, edymd_030=@edymd, slgb_030=@slgb, ibgb_030=@ibgb, gbvat_030=@gbvat, gbvat1_030=@gbvat1, myung_030=@myung, center_030=@center, buse_030=@buse, sacd_030=@sacd, " + (staffOk ? "sacdfrn_030=@sacdfrn, sacdgumae_030=@sacdgumae, " : "") + "custgb_030=@custgb, custmg_030=@custmg, memo_030=@memo, hankum_030=@hankum, chk_030=0, stop_030=@stop, car_030=@car, vat_030=@vat, danwi_030=@danwi, orgb_030=@orgb, fmcode_030=@fmcode, sugb_030=@sugb, yakchk_030=@yakchk, misu_030=@misu, email_030=@email, damemail_030=@email, team_030=@team, custtype_030=@custtype, custupte_030=@custupte, sms_030=@sms, taxjong_030=@taxjong, label_030=@label, seq_030=@seq030, sys_delete=@sys_user, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)";
            // Every UPDATE below shares this tail, so they all touch the same WorkSaup and code
            // row.
            string upTail = " WHERE saup_030=@saup AND custcd_030=@custcd";
            using (var conn = DbHelper.GetMainConnection())
            {
                // Execute returns the number of affected rows; zero means the code is new and the
                // INSERT runs instead.
                int n = conn.Execute(upSql + upTail, args);
                if (n <= 0)
                {
                    // The column list and the value list must stay in the same order. The staff
                    // pair is inserted at the same position in both.
                    string cols = "custcd_030,yakname_030,sangho_030,saup_030,boncd_030,sesangho_030,name_030,upte_030,jong_030,taxno_030,juminno_030,telno1_030,telno2_030,faxno_030,zip1_030,addr11_030,addr12_030,zip2_030,addr21_030,addr22_030,stymd_030,edymd_030,slgb_030,ibgb_030,gbvat_030,gbvat1_030,myung_030,center_030,buse_030,sacd_030," + (staffOk ? "sacdfrn_030,sacdgumae_030," : "") + "custgb_030,custmg_030,memo_030,hankum_030,chk_030,stop_030,car_030,vat_030,danwi_030,orgb_030,fmcode_030,sugb_030,yakchk_030,misu_030,email_030,damemail_030,team_030,custtype_030,custupte_030,sms_030,taxjong_030,label_030,seq_030,sys_user,sys_insert,sys_update,sys_delete";
                    // On insert, sys_insert, sys_update and sys_delete all receive the same
                    // formatted current time.
                    string vals = "@custcd,@yakname,@sangho,@saup,@boncd,@sesangho,@name,@upte,@jong,@taxno,@juminno,@telno1,@telno2,@faxno,@zip1,@addr11,@addr12,@zip2,@addr21,@addr22,@stymd,@edymd,@slgb,@ibgb,@gbvat,@gbvat1,@myung,@center,@buse,@sacd," + (staffOk ? "@sacdfrn,@sacdgumae," : "") + "@custgb,@custmg,@memo,@hankum,0,@stop,@car,@vat,@danwi,@orgb,@fmcode,@sugb,@yakchk,@misu,@email,@email,@team,@custtype,@custupte,@sms,@taxjong,@label,@seq030,@sys_user,CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)";
                    conn.Execute(string.Format("INSERT INTO WJ030 ({0}) VALUES ({1})", cols, vals), args);
                }
                // This column is checked at runtime and runs after the insert or update. It
                // overwrites damemail_030, and email_030 too, when a contact email is given.
                if (SaleTables.HasColumn("WJ030", "damname_030"))
                {   // 담당자 이름/전화/이메일, 담당자 이메일이 있으면 대표 이메일도 그 값으로
                    string dem = txtDamEmail.Text.Trim();
                    args.Add("damname", txtDamName.Text.Trim());
                    args.Add("damtelno", txtDamTelNo.Text.Trim());
                    args.Add("damemail", dem);
                    conn.Execute("UPDATE WJ030 SET damname_030=@damname, damtelno_030=@damtelno, damemail_030=@damemail" + (dem.Length > 0 ? ", email_030=@damemail" : "") + upTail, args);
                    // The screen email is changed to match what was written to email_030.
                    if (dem.Length > 0) txtEmail.Text = dem;
                }
                // Each optional column gets its own UPDATE, guarded by its own column check, on
                // the same connection.
                if (SaleTables.HasColumn("WJ030", "pass_030"))        { args.Add("webpw", txtWebPw.Text.Trim()); conn.Execute("UPDATE WJ030 SET pass_030=@webpw" + upTail, args); }
                if (SaleTables.HasColumn("WJ030", "webuser_030"))     { args.Add("webuser", chkWebUser.Checked ? 1 : 0); conn.Execute("UPDATE WJ030 SET webuser_030=@webuser" + upTail, args); }
            }
            // The success message only appears when every statement above completed without an
            // exception.
            MessageBox.Show("저장이 완료되었습니다.", "거래처등록", MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtCustCd.Focus();                                                                                    // 저장 후 다음 입력을 위해 코드칸으로 이동
        }
        catch (Exception ex)
        {
            // The method name is passed as the log location before the message is shown to the
            // user.
            ErrorLogger.Log("frmDN0030.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, "거래처등록",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }
}
