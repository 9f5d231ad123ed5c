/*
 * Saves the product record shown on the form to table WJ020, using Dapper over one SQL Server
 * connection. ProSave first fills in blanks: a new code derived from the highest existing one, the
 * short name, the box count and default combo items. It then checks the code's length and
 * characters, and checks that neither barcode belongs to another code, stopping with a message at
 * the first failure. Next it parses the price, weight and other numeric boxes and binds every
 * field into one parameter set. It tries an UPDATE keyed by code and falls back to an INSERT when
 * no row matched. A successful save re-runs the form's search, errors are logged and shown, and
 * the wait cursor is reset on every exit.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN00201
    {
        /// <summary>
        /// 저장 — 상품이 있으면 UPDATE, 없으면 INSERT 한다.
        /// </summary>
        public void ProSave()
        {
            // 특별단가 그리드 편집분(_salePriceDirty)이 아직 저장 전이면 먼저 알린다
            if (_salePriceDirty) MessageBox.Show(
                "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.\n(상품 저장에는 특별단가가 포함되지 않습니다.)",
                "특별단가", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // The unsaved special-price warning above only informs the user, and the save goes on
            // whether or not the grid was saved first.
            try
            {
                // Every exit below, including the early returns after a failed check, passes
                // through finally, which resets the cursor.
                Cursor = Cursors.WaitCursor;

                // The connection is disposed at the end of this block, before ProSearch is called.
                using (SqlConnection connection = DbHelper.GetMainConnection())
                {
                    // 코드 입력란이 비어 있으면 가장 큰 코드에 1을 더해 코드를 만든다
                    if (string.IsNullOrEmpty(txtJpCd.Text.Trim()))
                    {
                        // Longer codes rank first, then text order, so the highest code is picked by
                        // width and value, not by character order alone.
                        string code = connection.QueryFirstOrDefault<string>("SELECT TOP 1 jpcd_020 FROM WJ020 ORDER BY LEN(jpcd_020) DESC, jpcd_020 DESC");
                        // A code of one character or less has no tail to count up, so it is
                        // handled like an empty table and the numbering restarts at 10001.
                        if (!string.IsNullOrEmpty(code) && code.Length > 1)
                        {
                            // The first character is kept as a fixed prefix, and only the
                            // remainder is counted up.
                            string head = code.Substring(0, 1);
                            string digits = code.Substring(1);
                            // If the part after the prefix is not numeric ("AB0001"), the code's
                            // own trailing number is raised instead, as a new item gets it.
                            if (long.TryParse(digits, out long num))
                            {
                                num++;
                                // Example: A0099 splits into A and 99, which is raised to 100 and
                                // padded to four digits as A0100. From A9999 the result is A10000,
                                // one character longer, which the length-first ordering then ranks
                                // highest on the next save.
                                txtJpCd.Text = head + num.ToString(new string('0', code.Length - 1));
                            }
                            else txtJpCd.Text = CodeInputRule.NextFreeCode("", null, code, c => connection.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = c }) > 0);
                        }
                        else
                        {
                            txtJpCd.Text = "10001"; // 첫번째 코드 부여
                        }
                    }

                    // If a code was generated above, it is already written into the box when this
                    // check stops the save, so it stays there for the next attempt.
                    if (string.IsNullOrEmpty(txtJPNM.Text.Trim()))
                    {
                        MessageBox.Show("상품명을 입력하세요.", "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtJPNM.Focus();
                        return;
                    }

                    if (string.IsNullOrEmpty(txtYakName.Text.Trim()))
                    {
                        // The short name falls back to the trimmed product name.
                        txtYakName.Text = txtJPNM.Text.Trim();
                    }

                    // A blank, unparseable or zero count becomes 1, both in the saved value and on
                    // screen. A negative count passes through unchanged.
                    int.TryParse(txtBOXCNT.Text.Trim(), out int cnt);
                    if (cnt == 0)
                    {
                        cnt = 1;
                        txtBOXCNT.Text = "1";
                    }

                    // 처음 만드는 코드면 자릿수 검사 (수정이면 검사 안 함)
                    string jpCdCheck = txtJpCd.Text.Trim();
                    // A code not yet in WJ020 counts as new, so its length is compared with the
                    // distinct trimmed lengths of the codes already stored. Codes that already
                    // exist skip this check.
                    if (jpCdCheck.Length > 0 &&
                        connection.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd",
                            new { cd = jpCdCheck }) == 0)
                    {
                        List<int> lens = connection.Query<int>(
                            "SELECT DISTINCT LEN(RTRIM(jpcd_020)) FROM WJ020").AsList();
                        if (!CodeInputRule.CheckLength(this, txtJpCd, "상품코드", lens)) return;
                    }

                    // 형식이 틀린 코드: 새 코드면 저장을 막고, 이미 있는 코드면 거래구분을 [중단] 으로 바꿔 저장한다
                    if (!CodeInputRule.IsValid(txtJpCd.Text))
                    {
                        // Whether the code already exists decides the outcome. A new code with bad
                        // characters goes to Check for its message and the save stops. An existing
                        // one is saved with its trade status set to stopped.
                        if (connection.ExecuteScalar<int>(
                            "SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd",
                            new { cd = txtJpCd.Text.Trim() }) == 0)
                        { CodeInputRule.Check(this, txtJpCd, "상품코드"); return; }
                        // This assignment must stay ahead of building the parameters, because the
                        // stop value is read from cboStop.Text there.
                        cboStop.Text = "중단"; _codeInvalid = true;
                        MessageBox.Show("상품코드에 쓸 수 없는 문자가 있어 거래구분을 [중단] 으로 저장합니다." + Environment.NewLine + "영문 대문자와 숫자만 쓸 수 있습니다.",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    if (string.IsNullOrEmpty(txtANCNT.Text.Trim()))
                    {
                        // A blank count is shown as 0 here, and the value actually saved is parsed
                        // from this box further down.
                        txtANCNT.Text = "0";
                    }

                    // These calls run before the parameters are built, so whatever they leave in
                    // each combo's text is what gets saved.
                    SetFirstItemIfEmpty(cboSilsa);
                    SetFirstItemIfEmpty(cboStop);
                    SetFirstItemIfEmpty(cboVat);

                    // 다른 코드가 같은 박스바코드·낱개바코드를 쓰지 않게 막는다
                    if (!string.IsNullOrEmpty(txtBoxBar.Text.Trim()))
                    {
                        // The current code is excluded so that an item re-saving its own barcode
                        // does not count as a clash. The match compares trimmed text.
                        string barCode = connection.QueryFirstOrDefault<string>(
                            "SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND boxbarcode_020=@bar",
                            new { cd = txtJpCd.Text.Trim(), bar = txtBoxBar.Text.Trim() });
                        if (!string.IsNullOrEmpty(barCode))
                        {
                            MessageBox.Show($"박스바코드 [{txtBoxBar.Text}]가 상품코드 [{barCode}]에 등록되어 있습니다.", "중복", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }

                    if (!string.IsNullOrEmpty(txtEaBar.Text.Trim()))
                    {
                        // The single-unit barcode follows the same rule as the box barcode,
                        // checked against its own column.
                        string barCode = connection.QueryFirstOrDefault<string>(
                            "SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND eabarcode_020=@bar",
                            new { cd = txtJpCd.Text.Trim(), bar = txtEaBar.Text.Trim() });
                        if (!string.IsNullOrEmpty(barCode))
                        {
                            MessageBox.Show($"낱개바코드 [{txtEaBar.Text}]가 상품코드 [{barCode}]에 등록되어 있습니다.", "중복", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }

                    // --- 숫자 입력값 파싱: 단가는 소수 2자리 반올림 ---
                    decimal ToDec2Round(string v)
                    {
                        // Commas are stripped first, so 1,234.565 parses as 1234.565, and
                        // Math.Round on a decimal rounds halves to even, giving 1234.56. Blank or
                        // unparseable text yields 0 instead of stopping the save.
                        decimal.TryParse(v.Replace(",", ""), out decimal d);
                        return Math.Round(d, 2);
                    }

                    decimal boxgaa = ToDec2Round(txtBOXGAa.Text); decimal boxgab = ToDec2Round(txtBOXGAb.Text);
                    decimal boxgac = ToDec2Round(txtBOXGAc.Text); decimal boxgad = ToDec2Round(txtBOXGAd.Text);
                    decimal boxgae = ToDec2Round(txtBOXGAe.Text); decimal boxgaf = ToDec2Round(txtBOXGAf.Text);
                    decimal boxgag = ToDec2Round(txtBOXGAg.Text); decimal boxgah = ToDec2Round(txtBOXGAh.Text);
                    decimal eagaa = ToDec2Round(txtEAGAa.Text); decimal eagab = ToDec2Round(txtEAGAb.Text);
                    decimal eagac = ToDec2Round(txtEAGAc.Text); decimal eagad = ToDec2Round(txtEAGAd.Text);
                    decimal eagae = ToDec2Round(txtEAGAe.Text); decimal eagaf = ToDec2Round(txtEAGAf.Text);
                    decimal eagag = ToDec2Round(txtEAGAg.Text); decimal eagah = ToDec2Round(txtEAGAh.Text);

                    // 중량은 소수 2자리 반올림, 수율은 입력값 그대로
                    bool _kgParsed = decimal.TryParse(txtKG.Text.Replace(",", ""), out decimal kgDec);
                    // Weight is rounded the same way as the prices, and text that does not parse
                    // is saved as 0.
                    decimal kackValue = Math.Round(kgDec, 2);

                    bool _suParsed = decimal.TryParse(txtSuYul.Text.Replace(",", ""), out decimal suyulDec);
                    // Yield is saved at full precision, unlike the prices and weight.
                    decimal sortKackValue = suyulDec;

                    // Sequence and point also keep full decimal precision and become 0 when their
                    // text is not a number.
                    bool _seqParsed = decimal.TryParse(txtSeq.Text.Replace(",", ""), out decimal seq);
                    bool _pointParsed = decimal.TryParse(txtPoint.Text.Replace(",", ""), out decimal point);
                    _ = _kgParsed; _ = _suParsed; _ = _seqParsed; _ = _pointParsed;
                    // --- 파싱 끝 ---

                    int.TryParse(txtANCNT.Text.Replace(",", ""), out int anCnt);

                    // One parameter set serves both the UPDATE and the INSERT. saup is bound here,
                    // but only the INSERT uses it.
                    var dyn = new DynamicParameters();
                    dyn.Add("jpcd", txtJpCd.Text.Trim());
                    dyn.Add("saup", AppGlobals.SaupCd);
                    dyn.Add("jpnm", txtJPNM.Text.Trim());
                    dyn.Add("yakname", txtYakName.Text.Trim());
                    dyn.Add("carname", txtCarName.Text.Trim());
                    dyn.Add("unit", txtUNIT.Text.Trim());
                    dyn.Add("danwi", txtDANWI.Text.Trim());
                    dyn.Add("cnt", cnt);
                    dyn.Add("kg", kackValue);
                    dyn.Add("seq", seq);
                    dyn.Add("fmcode", txtFmcode.Text.Trim());
                    dyn.Add("mccode", txtMcCode.Text.Trim());
                    dyn.Add("custcd", txtCode.Text.Trim());
                    dyn.Add("madecust", txtMadeCode.Text.Trim());
                    dyn.Add("silsa", cboSilsa.Text.Trim());
                    dyn.Add("vat", cboVat.Text.Trim());
                    dyn.Add("stop", cboStop.Text.Trim());
                    dyn.Add("orgb", cboOrGb.Text.Trim());
                    dyn.Add("label", cboLabel.Text.Trim());
                    dyn.Add("sugb", cboSuGbCd.Text.Trim());
                    dyn.Add("sort1", cboDSCD.Text.Trim());
                    dyn.Add("sort2", cboJSCD.Text.Trim());
                    dyn.Add("sort3", cboSSCD.Text.Trim());
                    dyn.Add("sort11", cboPCd2.Text.Trim());
                    dyn.Add("lot", cboLotCd.Text.Trim());
                    dyn.Add("dslot", cboDsLotCd.Text.Trim());
                    dyn.Add("origin1", txtOrigin1.Text.Trim());
                    dyn.Add("origin2", txtOrigin2.Text.Trim());
                    dyn.Add("life", txtLife.Text.Trim());
                    dyn.Add("life2", cboLife.Text.Trim());
                    dyn.Add("pojang", cboPojang.Text.Trim());
                    dyn.Add("keepway1", cboKeepway1.Text.Trim());
                    dyn.Add("keepway2", cboKeepway2.Text.Trim());
                    dyn.Add("calcul", txtCalcul.Text.Trim());
                    dyn.Add("calcul2", cboCalcul.Text.Trim());
                    dyn.Add("boxbar", txtBoxBar.Text.Trim());
                    dyn.Add("eabar", txtEaBar.Text.Trim());
                    dyn.Add("memo", txtMEMO.Text.Trim());
                    dyn.Add("boxgaa", boxgaa);
                    dyn.Add("boxgab", boxgab);
                    dyn.Add("boxgac", boxgac);
                    dyn.Add("boxgad", boxgad);
                    dyn.Add("boxgae", boxgae);
                    dyn.Add("boxgaf", boxgaf);
                    dyn.Add("boxgag", boxgag);
                    dyn.Add("boxgah", boxgah);
                    dyn.Add("eagaa", eagaa);
                    dyn.Add("eagab", eagab);
                    dyn.Add("eagac", eagac);
                    dyn.Add("eagad", eagad);
                    dyn.Add("eagae", eagae);
                    dyn.Add("eagaf", eagaf);
                    dyn.Add("eagag", eagag);
                    dyn.Add("eagah", eagah);
                    dyn.Add("suyul", sortKackValue);
                    dyn.Add("point", point);
                    dyn.Add("ancnt", anCnt);
                    dyn.Add("gong", chkGong.Checked ? 1 : 0);
                    dyn.Add("change", chkChange.Checked ? 1 : 0);
                    // The date boxes are passed as their masked text, not converted to date
                    // values.
                    dyn.Add("stymd", mskStYmd.Text.Trim());
                    dyn.Add("edymd", mskEdYmd.Text.Trim());
                    dyn.Add("dealstymd", mskdealStYmd.Text.Trim());
                    dyn.Add("dealedymd", mskdealEdYmd.Text.Trim());
                    dyn.Add("custcd1", txtCode1.Text.Trim());
                    dyn.Add("lastymd", txtLastYmd.Text.Trim());

                    string sortJpCd = txtSortJpCd.Text.Trim();
                    if (string.IsNullOrEmpty(sortJpCd))
                    {
                        // With no sort code entered, the item sorts under its own code.
                        sortJpCd = txtJpCd.Text.Trim();
                    }
                    dyn.Add("sortjpcd", sortJpCd);
                    dyn.Add("sys_user", AppGlobals.EmpCd);

                    // The row is matched on code alone, and saup_020 keeps its stored value.
                    string updateSql = "UPDATE WJ020 SET sortjpcd_020=@sortjpcd, jpnm_020=@jpnm, yakname_020=@yakname, carname_020=@carname, unit_020=@unit, danwi_020=@danwi, cnt_020=@cnt, kg_020=@kg, seq_020=@seq, fmcode_020=@fmcode, mccode_020=@mccode, custcd_020=@custcd, custcd1_020=@custcd1, madecust_020=@madecust, silsa_020=@silsa, vat_020=@vat, stop_020=@stop, orgb_020=@orgb, label_020=@label, sugb_020=@sugb, sort1_020=@sort1, sort11_020=@sort11, sort2_020=@sort2, sort3_020=@sort3, dslot_020=@dslot, lot_020=@lot, origin1_020=@origin1, origin2_020=@origin2, life1_020=@life, life2_020=@life2, pojang_020=@pojang, keepway1_020=@keepway1, keepway2_020=@keepway2, calcul1_020=@calcul, calcul2_020=@calcul2, boxbarcode_020=@boxbar, eabarcode_020=@eabar, memo_020=@memo, boxgaa_020=@boxgaa, boxgab_020=@boxgab, boxgac_020=@boxgac, boxgad_020=@boxgad, boxgae_020=@boxgae, boxgaf_020=@boxgaf, boxgag_020=@boxgag, boxgah_020=@boxgah, eagaa_020=@eagaa, eagab_020=@eagab, eagac_020=@eagac, eagad_020=@eagad, eagae_020=@eagae, eagaf_020=@eagaf, eagag_020=@eagag, eagah_020=@eagah, suyul_020=@suyul, point_020=@point, ancnt_020=@ancnt, chkgong_020=@gong, chkchange_020=@change, stymd_020=@stymd, edymd_020=@edymd, dealstymd_020=@dealstymd, dealedymd_020=@dealedymd, lastymd_020=@lastymd, sys_delete=@sys_user, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE jpcd_020=@jpcd";

                    int rows = connection.Execute(updateSql, dyn);
                    // Zero rows updated means no row with this code exists, so the same parameters
                    // are inserted as a new row.
                    if (rows <= 0)
                    {
                        // The insert stamps the three audit time columns with the same current
                        // server time, as text in style 20 (yyyy-mm-dd hh:mi:ss).
                        string insertSql = "INSERT INTO WJ020 (jpcd_020,sortjpcd_020,saup_020,jpnm_020,yakname_020,carname_020,unit_020,danwi_020,cnt_020,kg_020,seq_020,fmcode_020,mccode_020,custcd_020,custcd1_020,madecust_020,silsa_020,vat_020,stop_020,orgb_020,label_020,sugb_020,sort1_020,sort11_020,sort2_020,sort3_020,dslot_020,lot_020,origin1_020,origin2_020,life1_020,life2_020,pojang_020,keepway1_020,keepway2_020,calcul1_020,calcul2_020,boxbarcode_020,eabarcode_020,memo_020,boxgaa_020,boxgab_020,boxgac_020,boxgad_020,boxgae_020,boxgaf_020,boxgag_020,boxgah_020,eagaa_020,eagab_020,eagac_020,eagad_020,eagae_020,eagaf_020,eagag_020,eagah_020,suyul_020,point_020,ancnt_020,chkgong_020,chkchange_020,stymd_020,edymd_020,dealstymd_020,dealedymd_020,lastymd_020,sys_user,sys_insert,sys_update,sys_delete) VALUES (@jpcd,@sortjpcd,@saup,@jpnm,@yakname,@carname,@unit,@danwi,@cnt,@kg,@seq,@fmcode,@mccode,@custcd,@custcd1,@madecust,@silsa,@vat,@stop,@orgb,@label,@sugb,@sort1,@sort11,@sort2,@sort3,@dslot,@lot,@origin1,@origin2,@life,@life2,@pojang,@keepway1,@keepway2,@calcul,@calcul2,@boxbar,@eabar,@memo,@boxgaa,@boxgab,@boxgac,@boxgad,@boxgae,@boxgaf,@boxgag,@boxgah,@eagaa,@eagab,@eagac,@eagad,@eagae,@eagaf,@eagag,@eagah,@suyul,@point,@ancnt,@gong,@change,@stymd,@edymd,@dealstymd,@dealedymd,@lastymd,@sys_user,CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))";

                        connection.Execute(insertSql, dyn);
                    }
                }

                // This line is reached only when the save completed, since the early returns above
                // skip both the refresh and the focus.
                ProSearch();
                txtJpCd.Focus();
            }
            catch (Exception ex)
            {
                // Any failure, whether in a query or a rejected statement, is logged under this
                // method's name and reported to the user. Nothing is retried.
                ErrorLogger.Log("frmDN00201.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
