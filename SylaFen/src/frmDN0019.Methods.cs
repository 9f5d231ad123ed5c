/*
 * Saves the product record shown on the form into table WJ020, after filling defaults and checking
 * the input. The steps run in order: a product code is issued if none is entered, then the name,
 * box count, code length, code characters and both barcodes are checked, and any failed check
 * returns before anything is written. Text fields and combo boxes are read into one parameter set.
 * An UPDATE keyed on the product code runs first, and an INSERT runs only when no row was changed.
 * After a successful write the list is reloaded through ProSearch, and any exception is logged and
 * shown in a message box.
 */
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Windows.Forms;


namespace SylaFen
{
    public partial class frmDN0019 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Takes no arguments and reports every outcome through message boxes, so callers cannot
        /// tell whether the save succeeded, failed or stopped at a check.
        /// </summary>
        public void ProSave()
        {
            // This is only a warning and the save continues; special prices in the pending state
            // are not part of either statement below.
            if (_salePriceDirty)
                MessageBox.Show("특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.\n(상품 저장에는 특별단가가 포함되지 않습니다.)",
                                "특별단가", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Each early return inside this block still goes through finally, so the wait cursor
            // is always reset.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using var conn = DbHelper.GetMainConnection();

                // 1. 상품코드 자동발급
                if (string.IsNullOrEmpty(txtJpCd.Text.Trim()))
                {
                    // The codes are ordered by length first and then as text, so a longer code
                    // ranks above a shorter one and the highest code is chosen numerically.
                    var maxCode = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 jpcd_020 FROM WJ020 ORDER BY LEN(RTRIM(jpcd_020)) DESC, jpcd_020 DESC");
                    // A code of length 0 or 1 has no numeric part to increment, so it falls
                    // through to the fixed starting code. For example, "A0099" splits into prefix
                    // "A" and number 99, which becomes "A0100" padded to four digits. "A9999"
                    // becomes "A10000" because the padding format only sets a minimum width.
                    if (!string.IsNullOrEmpty(maxCode) && maxCode.Length > 1)
                    {
                        string prefix = maxCode.Substring(0, 1);
                        string numPart = maxCode.Substring(1);
                        // A fully numeric code such as "10001" also works here: prefix "1" plus
                        // 0001 + 1 gives "10002". When the remainder is not a number, the next
                        // code comes from CodeInputRule.NextFreeCode, with an existence query
                        // against WJ020 passed in as the test.
                        if (long.TryParse(numPart, out long num))
                            txtJpCd.Text = prefix + (num + 1).ToString(new string('0', maxCode.Length - 1));
                        else txtJpCd.Text = CodeInputRule.NextFreeCode("", null, maxCode, c => conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = c }) > 0);
                    }
                    else
                        txtJpCd.Text = "10001";
                }
                // The code may already have been issued into txtJpCd above, so it stays in the box
                // even when this check stops the save.
                if (string.IsNullOrEmpty(txtJPNM.Text.Trim()))
                { MessageBox.Show("상품명을 입력하세요.", "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Warning); txtJPNM.Focus(); return; }
                // If no alternate name is given, the product name is copied into it, so that
                // column is not saved empty.
                if (string.IsNullOrEmpty(txtYakName.Text.Trim()))
                    txtYakName.Text = txtJPNM.Text.Trim();

                // 2. BOX입수 = 1로 대체
                int cnt = 0;
                // A blank or non-numeric entry leaves cnt at 0, which is then treated the same as
                // an explicit 0.
                int.TryParse(txtBOXCNT.Text.Trim(), out cnt);
                if (cnt == 0)
                {
                    cnt = 1;
                    // Writing "1" back keeps the screen in line with the value that is saved.
                    txtBOXCNT.Text = "1";
                }

                // 3. 신규 상품코드 자릿수 체크
                string jpCdCheck = txtJpCd.Text.Trim();
                // The length rule applies only to codes not yet in the table, so an existing
                // product whose code has an unusual length can still be re-saved.
                if (jpCdCheck.Length > 0)
                {
                    int exists = conn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = jpCdCheck });
                    if (exists == 0)
                    {
                        var existingLengths = conn.Query<int>(
                            "SELECT DISTINCT LEN(RTRIM(jpcd_020)) FROM WJ020").AsList();
                        // CodeInputRule.CheckLength receives every distinct trimmed length already
                        // used, and a false result stops the save.
                        if (!CodeInputRule.CheckLength(this, txtJpCd, "상품코드", existingLengths)) return;
                    }
                }
                // 4. 임의코드 판정 → 거래구분 [중단] 강제
                if (!CodeInputRule.IsValid(txtJpCd.Text))
                {
                    // Codes that fail CodeInputRule.IsValid are handled in two ways: a new code is
                    // rejected, while an existing one is saved with its trade status forced to 중단.
                    int exists = conn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = txtJpCd.Text.Trim() });
                    if (exists == 0)
                    {
                        CodeInputRule.Check(this, txtJpCd, "상품코드");    // 팝업 표시 + Focus 복귀
                        return;
                    }
                    else
                    {
                        // This is set before SetFirstItemIfEmpty(cboStop) and before the
                        // parameters are read, so the forced value is what gets stored.
                        cboStop.Text = "중단";
                        _codeInvalid = true;
                        MessageBox.Show("상품코드에 쓸 수 없는 문자가 있어 거래구분을 [중단] 으로 저장합니다." +
                            Environment.NewLine + "영문 대문자와 숫자만 쓸 수 있습니다.",
                            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // 5. 콤보박스 빈값 → 첫 항목 기본값
                if (string.IsNullOrEmpty(txtANCNT.Text.Trim())) txtANCNT.Text = "0";
                // These run after the forced stop status above, so a filled cboStop is not
                // overwritten.
                SetFirstItemIfEmpty(cboSilsa);
                SetFirstItemIfEmpty(cboStop);
                SetFirstItemIfEmpty(cboVat);

                // 6. 바코드 중복 체크
                if (!string.IsNullOrEmpty(txtBoxBar.Text.Trim()))
                {
                    // The current code is left out of the search, so re-saving a product with its
                    // own barcode does not count as a duplicate. An empty barcode skips the check,
                    // so many products can share a blank barcode.
                    var dup = conn.QueryFirstOrDefault<string>(
                        "SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND boxbarcode_020=@bar",
                        new { cd = txtJpCd.Text.Trim(), bar = txtBoxBar.Text.Trim() });
                    if (!string.IsNullOrEmpty(dup))
                    { MessageBox.Show($"박스바코드 [{txtBoxBar.Text}]가 상품코드 [{dup}]에 등록되어 있습니다.", "중복", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                }
                if (!string.IsNullOrEmpty(txtEaBar.Text.Trim()))
                {
                    var dup = conn.QueryFirstOrDefault<string>(
                        "SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND eabarcode_020=@bar",
                        new { cd = txtJpCd.Text.Trim(), bar = txtEaBar.Text.Trim() });
                    if (!string.IsNullOrEmpty(dup))
                    { MessageBox.Show($"낱개바코드 [{txtEaBar.Text}]가 상품코드 [{dup}]에 등록되어 있습니다.", "중복", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                }

                // 숫자 수집
                decimal boxA = 0; decimal.TryParse(txtBOXGAa.Text.Replace(",",""), out boxA); boxA = Math.Round(boxA, 2);
                // Each price follows one pattern: commas are removed, a failed parse leaves 0, and
                // the value is rounded to 2 places with .NET's default banker's rounding. For
                // example, 1.005 becomes 1.00 and 1.015 becomes 1.02.
                decimal boxB = 0; decimal.TryParse(txtBOXGAb.Text.Replace(",",""), out boxB); boxB = Math.Round(boxB, 2);
                decimal boxC = 0; decimal.TryParse(txtBOXGAc.Text.Replace(",",""), out boxC); boxC = Math.Round(boxC, 2);
                decimal boxD = 0; decimal.TryParse(txtBOXGAd.Text.Replace(",",""), out boxD); boxD = Math.Round(boxD, 2);
                decimal boxE = 0; decimal.TryParse(txtBOXGAe.Text.Replace(",",""), out boxE); boxE = Math.Round(boxE, 2);
                decimal boxF = 0; decimal.TryParse(txtBOXGAf.Text.Replace(",",""), out boxF); boxF = Math.Round(boxF, 2);
                decimal boxG = 0; decimal.TryParse(txtBOXGAg.Text.Replace(",",""), out boxG); boxG = Math.Round(boxG, 2);
                decimal boxH = 0; decimal.TryParse(txtBOXGAh.Text.Replace(",",""), out boxH); boxH = Math.Round(boxH, 2);
                decimal eaA = 0; decimal.TryParse(txtEAGAa.Text.Replace(",",""), out eaA); eaA = Math.Round(eaA, 2);
                decimal eaB = 0; decimal.TryParse(txtEAGAb.Text.Replace(",",""), out eaB); eaB = Math.Round(eaB, 2);
                decimal eaC = 0; decimal.TryParse(txtEAGAc.Text.Replace(",",""), out eaC); eaC = Math.Round(eaC, 2);
                decimal eaD = 0; decimal.TryParse(txtEAGAd.Text.Replace(",",""), out eaD); eaD = Math.Round(eaD, 2);
                decimal eaE = 0; decimal.TryParse(txtEAGAe.Text.Replace(",",""), out eaE); eaE = Math.Round(eaE, 2);
                decimal eaF = 0; decimal.TryParse(txtEAGAf.Text.Replace(",",""), out eaF); eaF = Math.Round(eaF, 2);
                decimal eaG = 0; decimal.TryParse(txtEAGAg.Text.Replace(",",""), out eaG); eaG = Math.Round(eaG, 2);
                decimal eaH = 0; decimal.TryParse(txtEAGAh.Text.Replace(",",""), out eaH); eaH = Math.Round(eaH, 2);
                decimal weight = 0; decimal.TryParse(txtKG.Text.Replace(",",""), out weight); weight = Math.Round(weight, 2);
                // Unlike the price fields, the rate is stored without rounding, and the count is
                // parsed as an integer, so "1.5" fails and saves 0.
                decimal suyul = 0; decimal.TryParse(txtSuYul.Text.Replace(",",""), out suyul);
                int ancnt = 0; int.TryParse(txtANCNT.Text.Replace(",",""), out ancnt);

                // The same parameter set is used for both the UPDATE and the INSERT. Every @name
                // in either SQL string needs a matching Add here. saup is used only by the INSERT.
                var p = new DynamicParameters();
                p.Add("jpcd", txtJpCd.Text.Trim());
                p.Add("saup", AppGlobals.SaupCd);
                p.Add("jpnm", txtJPNM.Text.Trim());
                p.Add("yakname", txtYakName.Text.Trim());
                p.Add("carname", txtCarName.Text.Trim());
                p.Add("unit", txtUNIT.Text.Trim());
                p.Add("danwi", txtDANWI.Text.Trim());
                p.Add("cnt", cnt);
                p.Add("kg", weight);
                // A sequence entry that cannot be parsed is saved as 0 rather than stopping the
                // save.
                p.Add("seq", decimal.TryParse(txtSeq.Text.Replace(",",""), out decimal seqVal) ? seqVal : 0m);
                p.Add("fmcode", txtFmcode.Text.Trim());
                p.Add("mccode", txtMcCode.Text.Trim());
                p.Add("custcd", txtCode.Text.Trim());
                p.Add("madecust", txtMadeCode.Text.Trim());
                p.Add("silsa", cboSilsa.Text.Trim());
                p.Add("vat", cboVat.Text.Trim());
                p.Add("stop", cboStop.Text.Trim());
                p.Add("orgb", cboOrGb.Text.Trim());
                p.Add("label", cboLabel.Text.Trim());
                p.Add("sugb", cboSuGbCd.Text.Trim());
                p.Add("sort1", cboDSCD.Text.Trim());
                p.Add("sort2", cboJSCD.Text.Trim());
                p.Add("sort3", cboSSCD.Text.Trim());
                p.Add("sort11", cboPCd2.Text.Trim());
                p.Add("lot", cboLotCd.Text.Trim());
                p.Add("dslot", cboDsLotCd.Text.Trim());
                p.Add("origin1", txtOrigin1.Text.Trim());
                p.Add("origin2", txtOrigin2.Text.Trim());
                p.Add("life", txtLife.Text.Trim());
                p.Add("life2", cboLife.Text.Trim());
                p.Add("pojang", cboPojang.Text.Trim());
                p.Add("keepway1", cboKeepway1.Text.Trim());
                p.Add("keepway2", cboKeepway2.Text.Trim());
                p.Add("calcul", txtCalcul.Text.Trim());
                p.Add("calcul2", cboCalcul.Text.Trim());
                p.Add("boxbar", txtBoxBar.Text.Trim());
                p.Add("eabar", txtEaBar.Text.Trim());
                p.Add("memo", txtMEMO.Text.Trim());
                // 박스/낱개 원가
                p.Add("boxgaa", boxA); p.Add("boxgab", boxB); p.Add("boxgac", boxC); p.Add("boxgad", boxD);
                p.Add("boxgae", boxE); p.Add("boxgaf", boxF); p.Add("boxgag", boxG); p.Add("boxgah", boxH);
                p.Add("eagaa", eaA); p.Add("eagab", eaB); p.Add("eagac", eaC); p.Add("eagad", eaD);
                p.Add("eagae", eaE); p.Add("eagaf", eaF); p.Add("eagag", eaG); p.Add("eagah", eaH);
                // 구원가
                for (int oi = 0; oi < 8; oi++)
                    p.Add("oldeaga" + "abcdefgh"[oi], _txtOld != null ? Math.Round(NumD(_txtOld[oi].Text), 2) : 0m);
                p.Add("suyul", suyul);
                p.Add("point", decimal.TryParse(txtPoint.Text.Replace(",",""), out decimal pt2) ? pt2 : 0m);
                p.Add("ancnt", ancnt);
                p.Add("gong", chkGong.Checked ? 1 : 0);
                p.Add("change", chkChange.Checked ? 1 : 0);
                p.Add("stymd", mskStYmd.Text.Trim());
                p.Add("edymd", mskEdYmd.Text.Trim());
                p.Add("dealstymd", mskdealStYmd.Text.Trim());
                p.Add("dealedymd", mskdealEdYmd.Text.Trim());
                p.Add("custcd1", txtCode1.Text.Trim());
                p.Add("lastymd", txtLastYmd.Text.Trim());
                string sortJp = txtSortJpCd.Text.Trim();
                // A blank sort code falls back to the product code, so rows always have a value to
                // sort by.
                if (string.IsNullOrEmpty(sortJp)) sortJp = txtJpCd.Text.Trim();
                p.Add("sortjpcd", sortJp);
                p.Add("sys_user", AppGlobals.EmpCd);
                // 상품정보만 저장 — 특별단가 저장은 [특별단가저장]에서만

                string upSql = "UPDATE WJ020 SET sortjpcd_020=@sortjpcd, jpnm_020=@jpnm, yakname_020=@yakname, carname_020=@carname, " +
                    "unit_020=@unit, danwi_020=@danwi, cnt_020=@cnt, kg_020=@kg, seq_020=@seq, fmcode_020=@fmcode, " +
                    "mccode_020=@mccode, custcd_020=@custcd, custcd1_020=@custcd1, madecust_020=@madecust, silsa_020=@silsa, vat_020=@vat, " +
                    "stop_020=@stop, orgb_020=@orgb, label_020=@label, sugb_020=@sugb, sort1_020=@sort1, " +
                    "sort11_020=@sort11, sort2_020=@sort2, sort3_020=@sort3, dslot_020=@dslot, lot_020=@lot, " +
                    "origin1_020=@origin1, origin2_020=@origin2, life1_020=@life, life2_020=@life2, " +
                    "pojang_020=@pojang, keepway1_020=@keepway1, keepway2_020=@keepway2, calcul1_020=@calcul, " +
                    "calcul2_020=@calcul2, boxbarcode_020=@boxbar, eabarcode_020=@eabar, memo_020=@memo, " +
                    "boxgaa_020=@boxgaa, boxgab_020=@boxgab, boxgac_020=@boxgac, boxgad_020=@boxgad, boxgae_020=@boxgae, boxgaf_020=@boxgaf, boxgag_020=@boxgag, boxgah_020=@boxgah, " +
                    "eagaa_020=@eagaa, eagab_020=@eagab, eagac_020=@eagac, eagad_020=@eagad, eagae_020=@eagae, eagaf_020=@eagaf, eagag_020=@eagag, eagah_020=@eagah, " +
                    "oldeagaa_020=@oldeagaa, oldeagab_020=@oldeagab, oldeagac_020=@oldeagac, oldeagad_020=@oldeagad, oldeagae_020=@oldeagae, oldeagaf_020=@oldeagaf, oldeagag_020=@oldeagag, oldeagah_020=@oldeagah, " +
                    "suyul_020=@suyul, point_020=@point, ancnt_020=@ancnt, chkgong_020=@gong, chkchange_020=@change, " +
                    "stymd_020=@stymd, edymd_020=@edymd, dealstymd_020=@dealstymd, dealedymd_020=@dealedymd, lastymd_020=@lastymd, sys_delete=@sys_user, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE jpcd_020=@jpcd";
                // The return value is the number of rows changed. Zero means no row had this code,
                // which leads to the INSERT below.
                int affected = conn.Execute(upSql, p);

                // The UPDATE does not touch saup_020 or sys_insert, so both keep their
                // first-insert values on later saves.
                if (affected <= 0)
                {
                    string insSql = "INSERT INTO WJ020 (jpcd_020,sortjpcd_020,saup_020,jpnm_020,yakname_020,carname_020,unit_020,danwi_020,cnt_020,kg_020,seq_020,fmcode_020,mccode_020,custcd_020,custcd1_020,madecust_020,silsa_020,vat_020,stop_020,orgb_020,label_020,sugb_020,sort1_020,sort11_020,sort2_020,sort3_020,dslot_020,lot_020,origin1_020,origin2_020,life1_020,life2_020,pojang_020,keepway1_020,keepway2_020,calcul1_020,calcul2_020,boxbarcode_020,eabarcode_020,memo_020," +
                        "boxgaa_020,boxgab_020,boxgac_020,boxgad_020,boxgae_020,boxgaf_020,boxgag_020,boxgah_020," +
                        "eagaa_020,eagab_020,eagac_020,eagad_020,eagae_020,eagaf_020,eagag_020,eagah_020,oldeagaa_020,oldeagab_020,oldeagac_020,oldeagad_020,oldeagae_020,oldeagaf_020,oldeagag_020,oldeagah_020," +
                        "suyul_020,point_020,ancnt_020,chkgong_020,chkchange_020,stymd_020,edymd_020,dealstymd_020,dealedymd_020,lastymd_020,sys_user,sys_insert,sys_update,sys_delete) " +
                    "VALUES (@jpcd,@sortjpcd,@saup,@jpnm,@yakname,@carname,@unit,@danwi,@cnt,@kg,@seq,@fmcode,@mccode,@custcd,@custcd1,@madecust,@silsa,@vat,@stop,@orgb,@label,@sugb,@sort1,@sort11,@sort2,@sort3,@dslot,@lot,@origin1,@origin2,@life,@life2,@pojang,@keepway1,@keepway2,@calcul,@calcul2,@boxbar,@eabar,@memo," +
                        "@boxgaa,@boxgab,@boxgac,@boxgad,@boxgae,@boxgaf,@boxgag,@boxgah," +
                        "@eagaa,@eagab,@eagac,@eagad,@eagae,@eagaf,@eagag,@eagah,@oldeagaa,@oldeagab,@oldeagac,@oldeagad,@oldeagae,@oldeagaf,@oldeagag,@oldeagah," +
                        "@suyul,@point,@ancnt,@gong,@change,@stymd,@edymd,@dealstymd,@dealedymd,@lastymd,@sys_user,CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))";
                    // The three audit columns all get the same current server time, formatted as
                    // varchar with style 20, which is the yyyy-mm-dd hh:mi:ss form.
                    conn.Execute(insSql, p);
                }

                // The list is reloaded only after a successful write, and focus goes back to the
                // code box for the next entry.
                ProSearch();
                txtJpCd.Focus();
            }
            catch (Exception ex)
            {
                // Any database or conversion error ends here. Statements that already ran are not
                // rolled back, because no transaction wraps them.
                ErrorLogger.Log("frmDN0019.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // This runs on success, on every early return and after an exception, so the
                // cursor never stays as the wait cursor.
                this.Cursor = Cursors.Default;
            }
        }
    }
}
