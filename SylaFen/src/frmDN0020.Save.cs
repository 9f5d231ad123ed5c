/*
 * Validates the product form, fills in defaults and writes one WJ020 row keyed by the product
 * code, all over a single connection opened for the save. Steps run in order: warn about unsaved
 * special prices, generate a code if the box is blank, check name, code length, code characters
 * and barcodes, parse the numeric fields, then UPDATE and fall back to INSERT when no row matched.
 * Any failed check returns early without writing. Exceptions are logged and shown, and the cursor
 * is restored on every exit. After a successful write the list is reloaded through ProSearch.
 */
using System;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using SylaFen.Core;
using Microsoft.VisualBasic;

namespace SylaFen
{
    public partial class frmDN0020 : Form
    {
        /// <summary>
        /// Reads the form's controls directly and also writes back into some of them (generated
        /// code, default abbreviated name, box count, stop status), so those changes stay on screen
        /// even when a later check aborts the save.
        /// </summary>
        public void ProSave()
        {

            // This is only a warning and the save goes on, because the special-price values are
            // not part of the SQL below.
            if (_salePriceDirty)
            {
                MessageBox.Show("특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.\n(상품 저장에는 특별단가가 포함되지 않습니다.)", "특별단가", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            try
            {
                // Set inside the try so the finally block resets it on every path, including the
                // early returns.
                Cursor = Cursors.WaitCursor;

                // The connection is disposed when this block ends, so ProSearch runs after it is
                // closed.
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Auto-generate JPCD if empty
                    if (string.IsNullOrEmpty(txtJpCd.Text.Trim()))
                    {
                        // Longer codes rank first, then text order, so the next code is based on
                        // the widest code's largest value rather than a text-wise maximum.
                        var maxCd = cn.QueryFirstOrDefault<string>("SELECT TOP 1 jpcd_020 FROM WJ020 ORDER BY LEN(jpcd_020) DESC, jpcd_020 DESC");
                        // An empty table or a one-character code falls to the else branch and
                        // starts at "10001".
                        if (!string.IsNullOrEmpty(maxCd) && maxCd.Length > 1)
                        {
                            // Splits the code into a one-character prefix and a numeric remainder
                            // and keeps the remainder's width. Example: "A0099" gives "A0100"; a
                            // remainder like "B0001" that doesn't parse has its trailing number
                            // raised instead ("AB0001" gives "AB0002").
                            string prefix = maxCd.Substring(0, 1);
                            // The first character may itself be a digit: "10001" gives prefix "1"
                            // and remainder "0001", so the next code is "10002".
                            string numPart = maxCd.Substring(1);
                            if (long.TryParse(numPart, out long num))
                            {
                                num++;
                                // The zero pattern is as long as the remainder, so width is kept:
                                // "A0099" has format "0000" and 100 prints as "0100". A full
                                // remainder grows the code, so "A9999" becomes "A10000".
                                txtJpCd.Text = prefix + num.ToString(new string('0', maxCd.Length - 1));
                            }
                            else txtJpCd.Text = CodeInputRule.NextFreeCode("", null, maxCd, c => cn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = c }) > 0);
                        }
                        else
                        {
                            // Fixed first code used when no usable maximum code exists.
                            txtJpCd.Text = "10001";
                        }
                    }

                    // This check runs after code generation, so an abort here leaves the generated
                    // code in the box, and the next attempt keeps it because the box is no longer
                    // empty.
                    if (string.IsNullOrEmpty(txtJPNM.Text.Trim()))
                    {
                        MessageBox.Show("상품명을 입력하세요.", "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtJPNM.Focus();
                        return;
                    }

                    if (string.IsNullOrEmpty(txtYakName.Text.Trim()))
                    {
                        // The abbreviated name defaults to the product name.
                        txtYakName.Text = txtJPNM.Text.Trim();
                    }

                    int boxcnt = 0;
                    // A failed parse leaves 0, so blank, non-numeric and zero counts all become 1;
                    // negative values pass through unchanged.
                    int.TryParse(txtBOXCNT.Text.Trim(), out boxcnt);
                    if (boxcnt == 0)
                    {
                        boxcnt = 1;
                        txtBOXCNT.Text = "1";
                    }

                    // Code-length check (user request 260507) - check physically as typed. New entries only.
                    {
                        // The length rule applies only to codes not yet in WJ020, so rows that
                        // already exist are saved without it.
                        string cdPre = txtJpCd.Text.Trim();
                        if (cdPre.Length > 0
                            && cn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = cdPre }) == 0)
                        {
                            // Every distinct trimmed code length already stored is handed to
                            // CheckLength, and a false result aborts the save.
                            var existLens = cn.Query<int>("SELECT DISTINCT LEN(RTRIM(jpcd_020)) FROM WJ020").AsList();
                            if (!CodeInputRule.CheckLength(this, txtJpCd, "상품코드", existLens)) return;
                        }
                    }

                    // Code-character rule (사장님 260528) - characters not valid (Korean, etc.) -> 거래구분 [중단]
                    if (!CodeInputRule.IsValid(txtJpCd.Text))
                    {
                        // New code (non-existing) -> block save
                        if (cn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd",
                                new { cd = txtJpCd.Text.Trim() }) == 0)
                        {
                            // A new code with disallowed characters is never written.
                            CodeInputRule.Check(this, txtJpCd, "상품코드"); // Alert
                            return;
                        }
                        // Existing code (upgrade) -> keep as-is, stop
                        cboStop.Text = "중단";
                        // Set here and not cleared anywhere in this method.
                        _codeInvalid = true;
                        MessageBox.Show("상품코드에 쓸 수 없는 문자가 있어 거래구분을 [중단] 으로 저장합니다.\r\n" +
                                        "영문 대문자와 숫자만 쓸 수 있습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    if (string.IsNullOrEmpty(txtANCNT.Text.Trim()))
                    {
                        // Blank count text becomes "0" so the box shows what will be stored.
                        txtANCNT.Text = "0";
                    }

                    // Called after the code-character step, which may already have set cboStop.
                    SetFirstItemIfEmpty(cboSilsa);
                    SetFirstItemIfEmpty(cboStop);
                    SetFirstItemIfEmpty(cboVat);

                    // Barcode duplicate check
                    if (!string.IsNullOrEmpty(txtBoxBar.Text.Trim()))
                    {
                        // The row being saved is excluded by code, so a product keeping its own
                        // box barcode is not a duplicate; both sides use trimmed text.
                        var exist = cn.QueryFirstOrDefault<string>(
                            "SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND boxbarcode_020=@bar",
                            new { cd = txtJpCd.Text.Trim(), bar = txtBoxBar.Text.Trim() });
                        // The first other product holding the barcode aborts the save and is named
                        // in the message.
                        if (!string.IsNullOrEmpty(exist))
                        {
                            MessageBox.Show($"박스바코드 [{txtBoxBar.Text}]가 상품코드 [{exist}]에 등록되어 있습니다.", "중복", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    // Same rule as the box barcode, applied to the unit barcode column.
                    if (!string.IsNullOrEmpty(txtEaBar.Text.Trim()))
                    {
                        var exist = cn.QueryFirstOrDefault<string>(
                            "SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND eabarcode_020=@bar",
                            new { cd = txtJpCd.Text.Trim(), bar = txtEaBar.Text.Trim() });
                        if (!string.IsNullOrEmpty(exist))
                        {
                            MessageBox.Show($"낱개바코드 [{txtEaBar.Text}]가 상품코드 [{exist}]에 등록되어 있습니다.", "중복", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }

                    // Parse numeric fields
                    decimal boxGaA = 0, boxGaB = 0, boxGaC = 0, boxGaD = 0, boxGaE = 0, boxGaF = 0, boxGaG = 0, boxGaH = 0;
                    // Commas are stripped so "12,500" parses; a failed parse leaves 0. Each price
                    // is rounded to two places, e.g. "1,234.567" becomes 1234.57.
                    decimal.TryParse(txtBOXGAa.Text.Replace(",", ""), out boxGaA);
                    boxGaA = System.Math.Round(boxGaA, 2);
                    decimal.TryParse(txtBOXGAb.Text.Replace(",", ""), out boxGaB);
                    boxGaB = System.Math.Round(boxGaB, 2);
                    decimal.TryParse(txtBOXGAc.Text.Replace(",", ""), out boxGaC);
                    boxGaC = System.Math.Round(boxGaC, 2);
                    decimal.TryParse(txtBOXGAd.Text.Replace(",", ""), out boxGaD);
                    boxGaD = System.Math.Round(boxGaD, 2);
                    decimal.TryParse(txtBOXGAe.Text.Replace(",", ""), out boxGaE);
                    boxGaE = System.Math.Round(boxGaE, 2);
                    decimal.TryParse(txtBOXGAf.Text.Replace(",", ""), out boxGaF);
                    boxGaF = System.Math.Round(boxGaF, 2);
                    decimal.TryParse(txtBOXGAg.Text.Replace(",", ""), out boxGaG);
                    boxGaG = System.Math.Round(boxGaG, 2);
                    decimal.TryParse(txtBOXGAh.Text.Replace(",", ""), out boxGaH);
                    boxGaH = System.Math.Round(boxGaH, 2);

                    // Unit prices follow the same strip, parse and round steps as the box prices.
                    decimal eaGaA = 0, eaGaB = 0, eaGaC = 0, eaGaD = 0, eaGaE = 0, eaGaF = 0, eaGaG = 0, eaGaH = 0;
                    decimal.TryParse(txtEAGAa.Text.Replace(",", ""), out eaGaA);
                    eaGaA = System.Math.Round(eaGaA, 2);
                    decimal.TryParse(txtEAGAb.Text.Replace(",", ""), out eaGaB);
                    eaGaB = System.Math.Round(eaGaB, 2);
                    decimal.TryParse(txtEAGAc.Text.Replace(",", ""), out eaGaC);
                    eaGaC = System.Math.Round(eaGaC, 2);
                    decimal.TryParse(txtEAGAd.Text.Replace(",", ""), out eaGaD);
                    eaGaD = System.Math.Round(eaGaD, 2);
                    decimal.TryParse(txtEAGAe.Text.Replace(",", ""), out eaGaE);
                    eaGaE = System.Math.Round(eaGaE, 2);
                    decimal.TryParse(txtEAGAf.Text.Replace(",", ""), out eaGaF);
                    eaGaF = System.Math.Round(eaGaF, 2);
                    decimal.TryParse(txtEAGAg.Text.Replace(",", ""), out eaGaG);
                    eaGaG = System.Math.Round(eaGaG, 2);
                    decimal.TryParse(txtEAGAh.Text.Replace(",", ""), out eaGaH);
                    eaGaH = System.Math.Round(eaGaH, 2);

                    decimal kg = 0;
                    decimal.TryParse(txtKG.Text.Replace(",", ""), out kg);
                    // Weight is rounded to two places like the prices.
                    kg = System.Math.Round(kg, 2);

                    decimal suyul = 0;
                    // Unlike the prices and weight, this value is stored without rounding.
                    decimal.TryParse(txtSuYul.Text.Replace(",", ""), out suyul);

                    int ancnt = 0;
                    // Integer parse, so text such as "1.5" fails and stores 0.
                    int.TryParse(txtANCNT.Text.Replace(",", ""), out ancnt);

                    // Upsert
                    var p = new DynamicParameters();
                    p.Add("jpcd", txtJpCd.Text.Trim());
                    // Used only by the INSERT; the UPDATE leaves the stored value as it is.
                    p.Add("saup", AppGlobals.SaupCd);
                    p.Add("jpnm", txtJPNM.Text.Trim());
                    p.Add("yakname", txtYakName.Text.Trim());
                    p.Add("carname", txtCarName.Text.Trim());
                    p.Add("unit", txtUNIT.Text.Trim());
                    p.Add("danwi", txtDANWI.Text.Trim());
                    p.Add("cnt", boxcnt);
                    p.Add("kg", kg);
                    // Parsed inline; any text that does not parse is stored as 0.
                    p.Add("seq", decimal.TryParse(txtSeq.Text.Replace(",", ""), out var seqVal) ? seqVal : 0);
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
                    p.Add("boxgaa", boxGaA);
                    p.Add("boxgab", boxGaB);
                    p.Add("boxgac", boxGaC);
                    p.Add("boxgad", boxGaD);
                    p.Add("boxgae", boxGaE);
                    p.Add("boxgaf", boxGaF);
                    p.Add("boxgag", boxGaG);
                    p.Add("boxgah", boxGaH);
                    p.Add("eagaa", eaGaA);
                    p.Add("eagab", eaGaB);
                    p.Add("eagac", eaGaC);
                    p.Add("eagad", eaGaD);
                    p.Add("eagae", eaGaE);
                    p.Add("eagaf", eaGaF);
                    p.Add("eagag", eaGaG);
                    p.Add("eagah", eaGaH);
                    p.Add("suyul", suyul);
                    // Same inline parse as seq: invalid text stores 0.
                    p.Add("point", decimal.TryParse(txtPoint.Text.Replace(",", ""), out var ptVal) ? ptVal : 0);
                    p.Add("ancnt", ancnt);
                    p.Add("gong", chkGong.Checked ? 1 : 0);
                    p.Add("change", chkChange.Checked ? 1 : 0);
                    p.Add("stymd", mskStYmd.Text.Trim());
                    p.Add("edymd", mskEdYmd.Text.Trim());
                    p.Add("dealstymd", mskdealStYmd.Text.Trim());
                    p.Add("dealedymd", mskdealEdYmd.Text.Trim());
                    p.Add("custcd1", txtCode1.Text.Trim());
                    p.Add("lastymd", txtLastYmd.Text.Trim());
                    // A blank sort code defaults to the product code.
                    string sortVal = txtSortJpCd.Text.Trim();
                    if (string.IsNullOrEmpty(sortVal))
                        sortVal = txtJpCd.Text.Trim();
                    p.Add("sortjpcd", sortVal);
                    // The same parameter fills sys_user on insert and sys_delete on update.
                    p.Add("sys_user", AppGlobals.EmpCd);

                    // Matches on the trimmed code only. The timestamp is written as SQL Server
                    // style 20 text, yyyy-mm-dd hh:mi:ss.
                    string sql = @"UPDATE WJ020 SET sortjpcd_020=@sortjpcd, jpnm_020=@jpnm, yakname_020=@yakname, carname_020=@carname, unit_020=@unit, danwi_020=@danwi, cnt_020=@cnt, kg_020=@kg, seq_020=@seq, fmcode_020=@fmcode, mccode_020=@mccode, custcd_020=@custcd, custcd1_020=@custcd1, madecust_020=@madecust, silsa_020=@silsa, vat_020=@vat, stop_020=@stop, orgb_020=@orgb, label_020=@label, sugb_020=@sugb, sort1_020=@sort1, sort11_020=@sort11, sort2_020=@sort2, sort3_020=@sort3, dslot_020=@dslot, lot_020=@lot, origin1_020=@origin1, origin2_020=@origin2, life1_020=@life, life2_020=@life2, pojang_020=@pojang, keepway1_020=@keepway1, keepway2_020=@keepway2, calcul1_020=@calcul, calcul2_020=@calcul2, boxbarcode_020=@boxbar, eabarcode_020=@eabar, memo_020=@memo, boxgaa_020=@boxgaa, boxgab_020=@boxgab, boxgac_020=@boxgac, boxgad_020=@boxgad, boxgae_020=@boxgae, boxgaf_020=@boxgaf, boxgag_020=@boxgag, boxgah_020=@boxgah, eagaa_020=@eagaa, eagab_020=@eagab, eagac_020=@eagac, eagad_020=@eagad, eagae_020=@eagae, eagaf_020=@eagaf, eagag_020=@eagag, eagah_020=@eagah, suyul_020=@suyul, point_020=@point, ancnt_020=@ancnt, chkgong_020=@gong, chkchange_020=@change, stymd_020=@stymd, edymd_020=@edymd, dealstymd_020=@dealstymd, dealedymd_020=@dealedymd, lastymd_020=@lastymd, sys_delete=@sys_user, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE jpcd_020=@jpcd";

                    // Zero rows affected means no row has this code, so a new row is inserted with
                    // the insert, update and delete timestamps all set to now.
                    int rows = cn.Execute(sql, p);
                    if (rows <= 0)
                    {
                        cn.Execute(@"INSERT INTO WJ020 (jpcd_020,sortjpcd_020,saup_020,jpnm_020,yakname_020,carname_020,unit_020,danwi_020,cnt_020,kg_020,seq_020,fmcode_020,mccode_020,custcd_020,custcd1_020,madecust_020,silsa_020,vat_020,stop_020,orgb_020,label_020,sugb_020,sort1_020,sort11_020,sort2_020,sort3_020,dslot_020,lot_020,origin1_020,origin2_020,life1_020,life2_020,pojang_020,keepway1_020,keepway2_020,calcul1_020,calcul2_020,boxbarcode_020,eabarcode_020,memo_020,boxgaa_020,boxgab_020,boxgac_020,boxgad_020,boxgae_020,boxgaf_020,boxgag_020,boxgah_020,eagaa_020,eagab_020,eagac_020,eagad_020,eagae_020,eagaf_020,eagag_020,eagah_020,suyul_020,point_020,ancnt_020,chkgong_020,chkchange_020,stymd_020,edymd_020,dealstymd_020,dealedymd_020,lastymd_020,sys_user,sys_insert,sys_update,sys_delete) VALUES (@jpcd,@sortjpcd,@saup,@jpnm,@yakname,@carname,@unit,@danwi,@cnt,@kg,@seq,@fmcode,@mccode,@custcd,@custcd1,@madecust,@silsa,@vat,@stop,@orgb,@label,@sugb,@sort1,@sort11,@sort2,@sort3,@dslot,@lot,@origin1,@origin2,@life,@life2,@pojang,@keepway1,@keepway2,@calcul,@calcul2,@boxbar,@eabar,@memo,@boxgaa,@boxgab,@boxgac,@boxgad,@boxgae,@boxgaf,@boxgag,@boxgah,@eagaa,@eagab,@eagac,@eagad,@eagae,@eagaf,@eagag,@eagah,@suyul,@point,@ancnt,@gong,@change,@stymd,@edymd,@dealstymd,@dealedymd,@lastymd,@sys_user,CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))", p);
                    }
                }

                // Reached only after a write; every early return above skips the reload.
                ProSearch();
                txtJpCd.Focus();
            }
            catch (Exception ex)
            {
                // Any exception from the queries or the controls ends up here, tagged with the
                // method name before the message is shown.
                ErrorLogger.Log("frmDN0020.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success, early return and exception alike.
                Cursor = Cursors.Default;
            }
        }
    }
}
