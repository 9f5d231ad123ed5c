/*
 * Saves the product on the form to the WJ020 table in one pass that fills in missing values,
 * validates, then writes. When the code box is blank, it first generates a product code, then
 * checks the name, code length, code characters and both barcodes against existing rows, stopping
 * at the first failure. Blank or unparsable fields get defaults, and all values go into one
 * parameter set shared by an UPDATE and, when no row matched, an INSERT. Special prices marked
 * unsaved by `_salePriceDirty` are only warned about, never written here.
 */
using System;
using Microsoft.Data.SqlClient;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen;

namespace SylaFen
{
	public partial class frmDN0020B : System.Windows.Forms.Form
	{
		/// <summary>
		/// Every early return still runs the finally block, so the wait cursor is reset and the
		/// connection disposed however the save ends.
		/// </summary>
		public void ProSave()
		{
			// This warning does not stop the save; after OK the product is still written without
			// the special prices.
			if (_salePriceDirty)
			{
				System.Windows.Forms.MessageBox.Show("특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.\n(상품 저장에는 특별단가가 포함되지 않습니다.)", "특별단가", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
			}
			try
			{
				Cursor = System.Windows.Forms.Cursors.WaitCursor;
				// One connection serves every lookup and the final write, and the `using`
				// declaration disposes it when the try block is left.
				using var conn = DbHelper.GetMainConnection();

				// jpcd_020 자동 채번 (WJ020 MAX + 1)
				if (string.IsNullOrEmpty(txtJpCd.Text.Trim()))
				{
					// With no typed code, the next code is the highest existing one plus one. The
					// first character is kept as a prefix and the rest is incremented with its
					// width kept, so "A0099" becomes "A0100". A maximum with a non-numeric tail
					// ("AB0001") has its trailing number raised instead. A maximum one character
					// long, or an empty table, starts at "10001".
					var maxCd = conn.QueryFirstOrDefault<string>("SELECT TOP 1 jpcd_020 FROM WJ020 ORDER BY LEN(jpcd_020) DESC, jpcd_020 DESC");
					// Ordering by length first makes the longer code win, so "A10000" is chosen
					// over "A9999" although it sorts lower as text.
					if (!string.IsNullOrEmpty(maxCd) && maxCd.Length > 1)
					{
						string prefix = maxCd.Substring(0, 1);
						string numStr = maxCd.Substring(1);
						long number = 0;
						if (long.TryParse(numStr, out number))
						{
							number++;
							// The format string is as many zeros as the tail has characters, so
							// the width holds until the number outgrows it: "A9999" gives 10000
							// and becomes "A10000".
							txtJpCd.Text = prefix + number.ToString(new string('0', maxCd.Length - 1));
						}
						else txtJpCd.Text = CodeInputRule.NextFreeCode("", null, maxCd, c => conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = c }) > 0);
					}
					else
						txtJpCd.Text = "10001";
				}

				// Numbering runs before this check, so a code generated above stays in the box
				// when the save stops for a missing name.
				if (string.IsNullOrEmpty(txtJPNM.Text.Trim()))
				{
					System.Windows.Forms.MessageBox.Show("상품명을 입력하세요.", "상품정보", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
					txtJPNM.Focus();
					return;
				}

				// 약품명: 비어 있으면 상품명을 기본값으로 채움
				if (string.IsNullOrEmpty(txtYakName.Text.Trim()))
				{
					txtYakName.Text = txtJPNM.Text.Trim();
				}

				// BOX수량: 미입력/0이면 1로 보정
				int boxCnt = 0;
				// A failed parse leaves 0, so text that is not a number is also replaced by 1
				// below; a negative count is kept as typed.
				int.TryParse(txtBOXCNT.Text.Trim(), out boxCnt);
				if (boxCnt == 0)
				{
					boxCnt = 1;
					txtBOXCNT.Text = "1";
				}

				// 미등록 코드 자리수 검증
				string newCd = txtJpCd.Text.Trim();
				// Only a code not yet in the table is length-checked, against the distinct trimmed
				// lengths already stored; an existing product keeps its code whatever its length.
				if (newCd.Length > 0
				    && conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd", new { cd = newCd }) == 0)
				{
					var regLens = conn.Query<int>("SELECT DISTINCT LEN(RTRIM(jpcd_020)) FROM WJ020").AsList();
					// A false result from the length rule ends the save with nothing written.
					if (!CodeInputRule.CheckLength(this, txtJpCd, "상품코드", regLens))
					{
						return;
					}
				}

				// 코드 글자 규칙 위반 ⇒ 미등록 코드는 저장 중단, 등록된 코드는 [중단] 으로 강제 저장
				if (!CodeInputRule.IsValid(txtJpCd.Text))
				{
					// A new code with bad characters is refused. An existing one is still saved,
					// so its row can be updated but is marked as stopped.
					if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@cd",
					                            new { cd = txtJpCd.Text.Trim() }) == 0)
					{
						CodeInputRule.Check(this, txtJpCd, "상품코드");
						return;
					}
					// This runs before the default below, so the forced value is not replaced by
					// "거래".
					cboStop.Text = "중단";
					// `_codeInvalid` is set only here in this method and is never cleared in it.
					_codeInvalid = true;
					System.Windows.Forms.MessageBox.Show(
						"상품코드에 쓸 수 없는 문자가 있어 거래구분을 [중단] 으로 저장합니다." + System.Environment.NewLine +
						"영문 대문자와 숫자만 쓸 수 있습니다.",
						this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				}

				// Blank combo boxes get a fixed default, so these columns are never saved empty.
				if (string.IsNullOrEmpty(cboStop.Text.Trim()))
				{
					cboStop.Text = "거래";
				}

				if (string.IsNullOrEmpty(cboSilsa.Text.Trim())) cboSilsa.Text = "미실사";
				if (string.IsNullOrEmpty(cboVat.Text.Trim())) cboVat.Text = "과세";

				// 바코드 중복 체크
				if (!string.IsNullOrEmpty(txtBoxBar.Text.Trim()))
				{
					// Excluding the current code lets a product be saved again with its own
					// barcode; only another product holding the same box barcode blocks the save,
					// and the message names that product.
					var dup = conn.QueryFirstOrDefault<string>(
						"SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND boxbarcode_020=@bar",
						new { cd = txtJpCd.Text.Trim(), bar = txtBoxBar.Text.Trim() });
					if (!string.IsNullOrEmpty(dup))
					{
						System.Windows.Forms.MessageBox.Show($"박스바코드 [{txtBoxBar.Text}]가 상품코드 [{dup}]에 등록되어 있습니다.", "중복", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}
				}
				// The single-item barcode gets the same check against its own column,
				// independently of the box barcode.
				if (!string.IsNullOrEmpty(txtEaBar.Text.Trim()))
				{
					var dup = conn.QueryFirstOrDefault<string>(
						"SELECT jpcd_020 FROM WJ020 WHERE jpcd_020<>@cd AND eabarcode_020=@bar",
						new { cd = txtJpCd.Text.Trim(), bar = txtEaBar.Text.Trim() });
					if (!string.IsNullOrEmpty(dup))
					{
						System.Windows.Forms.MessageBox.Show($"낱개바코드 [{txtEaBar.Text}]가 상품코드 [{dup}]에 등록되어 있습니다.", "중복", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}
				}

				// 숫자 파싱
				long boxGaA = 0, boxGaB = 0, boxGaC = 0, boxGaD = 0, boxGaE = 0, boxGaF = 0, boxGaG = 0, boxGaH = 0;
				// Thousands separators are removed before parsing, so "1,200" is stored as 1200;
				// text that still fails to parse is stored as 0 rather than stopping the save.
				long.TryParse(txtBOXGAa.Text.Replace(",", ""), out boxGaA);
				long.TryParse(txtBOXGAb.Text.Replace(",", ""), out boxGaB);
				long.TryParse(txtBOXGAc.Text.Replace(",", ""), out boxGaC);
				long.TryParse(txtBOXGAd.Text.Replace(",", ""), out boxGaD);
				long.TryParse(txtBOXGAe.Text.Replace(",", ""), out boxGaE);
				long.TryParse(txtBOXGAf.Text.Replace(",", ""), out boxGaF);
				long.TryParse(txtBOXGAg.Text.Replace(",", ""), out boxGaG);
				long.TryParse(txtBOXGAh.Text.Replace(",", ""), out boxGaH);
				long eaGaA = 0, eaGaB = 0, eaGaC = 0, eaGaD = 0, eaGaE = 0, eaGaF = 0, eaGaG = 0, eaGaH = 0;
				long.TryParse(txtEAGAa.Text.Replace(",", ""), out eaGaA);
				long.TryParse(txtEAGAb.Text.Replace(",", ""), out eaGaB);
				long.TryParse(txtEAGAc.Text.Replace(",", ""), out eaGaC);
				long.TryParse(txtEAGAd.Text.Replace(",", ""), out eaGaD);
				long.TryParse(txtEAGAe.Text.Replace(",", ""), out eaGaE);
				long.TryParse(txtEAGAf.Text.Replace(",", ""), out eaGaF);
				long.TryParse(txtEAGAg.Text.Replace(",", ""), out eaGaG);
				long.TryParse(txtEAGAh.Text.Replace(",", ""), out eaGaH);
				decimal kg = 0m;
				decimal.TryParse(txtKG.Text.Replace(",", ""), out kg);
				decimal suyul = 0m;
				decimal.TryParse(txtSuYul.Text.Replace(",", ""), out suyul);
				int anCnt = 0;
				int.TryParse(txtANCNT.Text.Replace(",", ""), out anCnt);

				// One parameter set feeds both the UPDATE and the INSERT; names used by neither
				// statement are simply left unused.
				var p = new DynamicParameters();
				p.Add("jpcd", txtJpCd.Text.Trim());
				// The site code comes from application state, not the form, and is written only by
				// the INSERT; an update leaves it unchanged.
				p.Add("saup", AppGlobals.SaupCd);
				p.Add("jpnm", txtJPNM.Text.Trim());
				p.Add("yakname", txtYakName.Text.Trim());
				p.Add("carname", txtCarName.Text.Trim());
				p.Add("unit", txtUNIT.Text.Trim());
				p.Add("danwi", txtDANWI.Text.Trim());
				p.Add("cnt", boxCnt);
				p.Add("kg", kg);
				// The sequence and point values are parsed inline, falling back to 0 like the
				// other numbers.
				p.Add("seq", decimal.TryParse(txtSeq.Text.Replace(",", ""), out decimal sq) ? sq : 0m);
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
				p.Add("boxgaa", boxGaA); p.Add("boxgab", boxGaB); p.Add("boxgac", boxGaC);
				p.Add("boxgad", boxGaD); p.Add("boxgae", boxGaE); p.Add("boxgaf", boxGaF);
				p.Add("boxgag", boxGaG); p.Add("boxgah", boxGaH);
				p.Add("eagaa", eaGaA); p.Add("eagab", eaGaB); p.Add("eagac", eaGaC);
				p.Add("eagad", eaGaD); p.Add("eagae", eaGaE); p.Add("eagaf", eaGaF);
				p.Add("eagag", eaGaG); p.Add("eagah", eaGaH);
				p.Add("suyul", suyul);
				p.Add("point", decimal.TryParse(txtPoint.Text.Replace(",", ""), out decimal pt3) ? pt3 : 0m);
				p.Add("ancnt", anCnt);
				p.Add("gong", chkGong.Checked ? 1 : 0);
				p.Add("change", chkChange.Checked ? 1 : 0);
				// The date boxes are saved as trimmed text exactly as shown, without conversion to
				// a date type.
				p.Add("stymd", mskStYmd.Text.Trim());
				p.Add("edymd", mskEdYmd.Text.Trim());
				p.Add("dealstymd", mskdealStYmd.Text.Trim());
				p.Add("dealedymd", mskdealEdYmd.Text.Trim());
				p.Add("custcd1", txtCode1.Text.Trim());
				p.Add("lastymd", txtLastYmd.Text.Trim());
				string sortCd = txtSortJpCd.Text.Trim();
				// With no sort code typed, the product code is used, so the sort code is never
				// empty.
				if (string.IsNullOrEmpty(sortCd)) sortCd = txtJpCd.Text.Trim();
				p.Add("sortjpcd", sortCd);
				// The current employee code is written to sys_delete by the UPDATE and to sys_user
				// by the INSERT.
				p.Add("sys_user", AppGlobals.EmpCd);

				// The time is written with CONVERT style 20, text in the form yyyy-mm-dd hh:mi:ss,
				// into sys_update only.
				string updateSql = @"UPDATE WJ020 SET sortjpcd_020=@sortjpcd, jpnm_020=@jpnm, yakname_020=@yakname, carname_020=@carname, unit_020=@unit, danwi_020=@danwi, cnt_020=@cnt, kg_020=@kg, seq_020=@seq, fmcode_020=@fmcode, mccode_020=@mccode, custcd_020=@custcd, custcd1_020=@custcd1, madecust_020=@madecust, silsa_020=@silsa, vat_020=@vat, stop_020=@stop, orgb_020=@orgb, label_020=@label, sugb_020=@sugb, sort1_020=@sort1, sort11_020=@sort11, sort2_020=@sort2, sort3_020=@sort3, dslot_020=@dslot, lot_020=@lot, origin1_020=@origin1, origin2_020=@origin2, life1_020=@life, life2_020=@life2, pojang_020=@pojang, keepway1_020=@keepway1, keepway2_020=@keepway2, calcul1_020=@calcul, calcul2_020=@calcul2, boxbarcode_020=@boxbar, eabarcode_020=@eabar, memo_020=@memo, boxgaa_020=@boxgaa, boxgab_020=@boxgab, boxgac_020=@boxgac, boxgad_020=@boxgad, boxgae_020=@boxgae, boxgaf_020=@boxgaf, boxgag_020=@boxgag, boxgah_020=@boxgah, eagaa_020=@eagaa, eagab_020=@eagab, eagac_020=@eagac, eagad_020=@eagad, eagae_020=@eagae, eagaf_020=@eagaf, eagag_020=@eagag, eagah_020=@eagah, suyul_020=@suyul, point_020=@point, ancnt_020=@ancnt, chkgong_020=@gong, chkchange_020=@change, stymd_020=@stymd, edymd_020=@edymd, dealstymd_020=@dealstymd, dealedymd_020=@dealedymd, lastymd_020=@lastymd, sys_delete=@sys_user, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE jpcd_020=@jpcd";
				// Execute returns the number of affected rows, so 0 means no row has this code and
				// the product is inserted instead. The two statements run separately without a
				// transaction.
				if (conn.Execute(updateSql, p) <= 0)
				{
					// A new row gets the same server time in its insert, update and delete time
					// columns.
					string insertSql = @"INSERT INTO WJ020 (jpcd_020,sortjpcd_020,saup_020,jpnm_020,yakname_020,carname_020,unit_020,danwi_020,cnt_020,kg_020,seq_020,fmcode_020,mccode_020,custcd_020,custcd1_020,madecust_020,silsa_020,vat_020,stop_020,orgb_020,label_020,sugb_020,sort1_020,sort11_020,sort2_020,sort3_020,dslot_020,lot_020,origin1_020,origin2_020,life1_020,life2_020,pojang_020,keepway1_020,keepway2_020,calcul1_020,calcul2_020,boxbarcode_020,eabarcode_020,memo_020,boxgaa_020,boxgab_020,boxgac_020,boxgad_020,boxgae_020,boxgaf_020,boxgag_020,boxgah_020,eagaa_020,eagab_020,eagac_020,eagad_020,eagae_020,eagaf_020,eagag_020,eagah_020,suyul_020,point_020,ancnt_020,chkgong_020,chkchange_020,stymd_020,edymd_020,dealstymd_020,dealedymd_020,lastymd_020,sys_user,sys_insert,sys_update,sys_delete) VALUES (@jpcd,@sortjpcd,@saup,@jpnm,@yakname,@carname,@unit,@danwi,@cnt,@kg,@seq,@fmcode,@mccode,@custcd,@custcd1,@madecust,@silsa,@vat,@stop,@orgb,@label,@sugb,@sort1,@sort11,@sort2,@sort3,@dslot,@lot,@origin1,@origin2,@life,@life2,@pojang,@keepway1,@keepway2,@calcul,@calcul2,@boxbar,@eabar,@memo,@boxgaa,@boxgab,@boxgac,@boxgad,@boxgae,@boxgaf,@boxgag,@boxgah,@eagaa,@eagab,@eagac,@eagad,@eagae,@eagaf,@eagag,@eagah,@suyul,@point,@ancnt,@gong,@change,@stymd,@edymd,@dealstymd,@dealedymd,@lastymd,@sys_user,CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))";
					conn.Execute(insertSql, p);
				}

				// Focus returns to the code box only after a successful write; the early returns
				// set focus on the failing control or leave it alone.
				txtJpCd.Focus();
			}
			catch (Exception ex)
			{
				// Any exception, from a query or a control, is logged and shown to the user and
				// not rethrown, so the caller cannot tell a failed save from a successful one.
				ErrorLogger.Log("frmDN0020B.ProSave", ex);
				System.Windows.Forms.MessageBox.Show("저장 오류: " + ex.Message, "상품정보", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally
			{
				// Restoring the cursor here covers success, validation returns and exceptions
				// alike.
				Cursor = System.Windows.Forms.Cursors.Default;
			}
		}
	}
}
