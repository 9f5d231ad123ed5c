using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

public partial class frmDN0019 : Form
{
	public void ProSearch()
	{
		try
		{
			_suppressRowLoad = true;
			((Control)this).Cursor = Cursors.WaitCursor;
			((Control)dgv).SuspendLayout();
			((Control)dgv).Visible = false;
			((DataGridView)dgv).Rows.Clear();
			((ToolStripItem)lblStatus).Text = "";
			using (SqlConnection sqlConnection = DbHelper.GetMainConnection())
			{
				string text = ((Control)txtSearchNm).Text.Trim();
				string text2 = (string.IsNullOrEmpty(text) ? "TOP 200 " : "");
				string text3 = "SELECT " + text2 + "jpcd_020, jpnm_020, yakname_020, carname_020, unit_020, danwi_020, cnt_020, boxgaa_020, boxgab_020, boxgac_020, boxgad_020, boxgae_020, boxgaf_020, boxgag_020, boxgah_020, eagaa_020, eagab_020, eagac_020, eagad_020, eagae_020, eagaf_020, eagag_020, eagah_020, saup_020, custcd_020, sort1_020, stop_020 FROM WJ020 WHERE 1=1 ";
				DynamicParameters val = new DynamicParameters();
				val.Add("saup", (object)AppGlobals.SaupCd, (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				if (!string.IsNullOrEmpty(text))
				{
					text3 += " AND (jpcd_020 LIKE @s OR jpnm_020 LIKE @s) ";
					val.Add("s", (object)("%" + text + "%"), (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				if (!string.IsNullOrEmpty(((Control)txtCustCd).Text.Trim()))
				{
					text3 += " AND custcd_020 = @cust";
					val.Add("cust", (object)((Control)txtCustCd).Text.Trim(), (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				if (!string.IsNullOrEmpty(((Control)cboSCD1).Text.Trim()))
				{
					text3 += " AND sort1_020 = @s1";
					val.Add("s1", (object)((Control)cboSCD1).Text.Trim(), (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				string text4 = FilterCode(cboFDsLot);
				if (!string.IsNullOrEmpty(text4))
				{
					text3 += " AND dslot_020 = @fdslot";
					val.Add("fdslot", (object)text4, (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				string text5 = FilterCode(cboFLot);
				if (!string.IsNullOrEmpty(text5))
				{
					text3 += " AND lot_020 = @flot";
					val.Add("flot", (object)text5, (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				string text6 = FilterCode(cboFSort1);
				if (!string.IsNullOrEmpty(text6))
				{
					text3 += " AND sort1_020 = @fs1";
					val.Add("fs1", (object)text6, (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				string text7 = FilterCode(cboFSort2);
				if (!string.IsNullOrEmpty(text7))
				{
					text3 += " AND sort2_020 = @fs2";
					val.Add("fs2", (object)text7, (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				string text8 = FilterCode(cboFSort3);
				if (!string.IsNullOrEmpty(text8))
				{
					text3 += " AND sort3_020 = @fs3";
					val.Add("fs3", (object)text8, (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				if (!string.IsNullOrEmpty(((Control)cboStopGb).Text.Trim()))
				{
					text3 += " AND stop_020 = @stop";
					val.Add("stop", (object)((Control)cboStopGb).Text.Trim(), (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				if (!string.IsNullOrEmpty(((Control)cboSearchOrGb).Text.Trim()))
				{
					text3 += " AND orgb_020 = @orgb";
					val.Add("orgb", (object)((Control)cboSearchOrGb).Text.Trim(), (DbType?)null, (ParameterDirection?)null, (int?)null, (byte?)null, (byte?)null);
				}
				text3 += (optSortCode.Checked ? " ORDER BY jpcd_020 ASC" : " ORDER BY jpnm_020 ASC");
				IEnumerable<dynamic> val2 = sqlConnection.Query(text3, (object)val, (IDbTransaction)null, true, (int?)null, (CommandType?)null);
				int num = 0;
				foreach (dynamic item in val2)
				{
					global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)item;
					int num2 = ((DataGridView)dgv).Rows.Add(new object[23]
					{
						S(d, "jpcd_020"),
						S(d, "jpnm_020"),
						S(d, "yakname_020"),
						S(d, "carname_020"),
						S(d, "unit_020"),
						S(d, "danwi_020"),
						FormatNumber(S(d, "cnt_020")),
						FormatNumber(S(d, "boxgaa_020")),
						FormatNumber(S(d, "boxgab_020")),
						FormatNumber(S(d, "boxgac_020")),
						FormatNumber(S(d, "boxgad_020")),
						FormatNumber(S(d, "boxgae_020")),
						FormatNumber(S(d, "boxgaf_020")),
						FormatNumber(S(d, "boxgag_020")),
						FormatNumber(S(d, "boxgah_020")),
						FormatNumber(S(d, "eagaa_020")),
						FormatNumber(S(d, "eagab_020")),
						FormatNumber(S(d, "eagac_020")),
						FormatNumber(S(d, "eagad_020")),
						FormatNumber(S(d, "eagae_020")),
						FormatNumber(S(d, "eagaf_020")),
						FormatNumber(S(d, "eagag_020")),
						FormatNumber(S(d, "eagah_020"))
					});
					((DataGridViewRow)((DataGridView)dgv).Rows[num2]).Tag = S(d, "jpcd_020");
					if (S(d, "stop_020") == "중단")
					{
						((DataGridViewBand)((DataGridView)dgv).Rows[num2]).DefaultCellStyle.ForeColor = Color.Red;
					}
					num++;
				}
				((ToolStripItem)lblStatus).Text = $"DataCount : {num:#,##0}";
			}
			if (((DataGridView)dgv).Rows.Count > 0 && ConfirmSalePriceDiscard("다른 상품으로 이동"))
			{
				((DataGridView)dgv).ClearSelection();
				((DataGridViewBand)((DataGridView)dgv).Rows[0]).Selected = true;
				((DataGridView)dgv).CurrentCell = ((DataGridView)dgv).Rows[0].Cells[0];
				_fdsJpCd = ((DataGridViewRow)((DataGridView)dgv).Rows[0]).Tag?.ToString();
				ProSearchPumMok();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN0019.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		finally
		{
			((Control)dgv).Visible = true;
			((Control)dgv).ResumeLayout();
			_suppressRowLoad = false;
			((Control)this).Cursor = Cursors.Default;
		}
	}

	private static string S(global::System.Collections.Generic.IDictionary<string, object> d, string key)
	{
		if (d.ContainsKey(key))
		{
			return d[key]?.ToString().Trim();
		}
		return "";
	}

	public void ProSearchPumMok()
	{
		if (!ConfirmSalePriceDiscard("다른 상품으로 이동"))
		{
			return;
		}
		try
		{
			using SqlConnection conn = DbHelper.GetMainConnection();
			string text = "SELECT j.*,        cust.sangho_030 AS _custnm,        made.sangho_030 AS _madenm   FROM WJ020 j   LEFT JOIN WJ030 cust ON cust.saup_030 = '0000' AND cust.custcd_030 = j.custcd_020   LEFT JOIN WJ030 made ON made.custcd_030 = j.madecust_020  WHERE j.jpcd_020 = @cd";
			dynamic val = conn.QueryFirstOrDefault(text, (object)new { cd = _fdsJpCd.Trim() }, (IDbTransaction)null, (int?)null, (CommandType?)null);
			if (val == null)
			{
				ClearAllFields(true);
				((Control)txtBOXCNT).Text = "1";
				((Control)txtKG).Text = FormatKg("1");
				return;
			}
			global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)val;
			((Control)txtJpCd).Text = S(d, "jpcd_020");
			_codeInvalid = !CodeInputRule.IsValid(((Control)txtJpCd).Text);
			((Control)txtJPNM).Text = S(d, "jpnm_020");
			((Control)txtYakName).Text = S(d, "yakname_020");
			((Control)txtCarName).Text = S(d, "carname_020");
			((Control)txtUNIT).Text = S(d, "unit_020");
			((Control)txtDANWI).Text = S(d, "danwi_020");
			((Control)txtBOXCNT).Text = FormatNumber(S(d, "cnt_020"));
			((Control)txtKG).Text = FormatKg(S(d, "kg_020"));
			((Control)txtSeq).Text = S(d, "seq_020");
			((Control)txtFmcode).Text = S(d, "fmcode_020");
			((Control)txtMcCode).Text = S(d, "mccode_020");
			((Control)txtCode).Text = S(d, "custcd_020");
			((Control)txtMadeCode).Text = S(d, "madecust_020");
			((Control)txtOrigin1).Text = S(d, "origin1_020");
			((Control)txtOrigin2).Text = S(d, "origin2_020");
			((Control)txtLife).Text = S(d, "life1_020");
			((Control)cboLife).Text = S(d, "life2_020");
			((Control)cboPojang).Text = S(d, "pojang_020");
			((Control)cboKeepway1).Text = S(d, "keepway1_020");
			((Control)cboKeepway2).Text = S(d, "keepway2_020");
			((Control)txtCalcul).Text = S(d, "calcul1_020");
			((Control)cboCalcul).Text = S(d, "calcul2_020");
			((Control)txtBoxBar).Text = S(d, "boxbarcode_020");
			((Control)txtEaBar).Text = S(d, "eabarcode_020");
			((Control)txtMEMO).Text = S(d, "memo_020");
			((Control)cboSilsa).Text = S(d, "silsa_020");
			((Control)cboVat).Text = S(d, "vat_020");
			((Control)cboStop).Text = (_codeInvalid ? "중단" : S(d, "stop_020"));
			((Control)cboOrGb).Text = S(d, "orgb_020");
			((ListControl)cboLabel).SelectedIndex = (S(d, "label_020") == "발행" ? 0 : 1);
			((Control)txtBOXGAa).Text = FormatNumber(S(d, "boxgaa_020"));
			((Control)txtBOXGAb).Text = FormatNumber(S(d, "boxgab_020"));
			((Control)txtBOXGAc).Text = FormatNumber(S(d, "boxgac_020"));
			((Control)txtBOXGAd).Text = FormatNumber(S(d, "boxgad_020"));
			((Control)txtBOXGAe).Text = FormatNumber(S(d, "boxgae_020"));
			((Control)txtBOXGAf).Text = FormatNumber(S(d, "boxgaf_020"));
			((Control)txtBOXGAg).Text = FormatNumber(S(d, "boxgag_020"));
			((Control)txtBOXGAh).Text = FormatNumber(S(d, "boxgah_020"));
			((Control)txtEAGAa).Text = FormatNumber(S(d, "eagaa_020"));
			((Control)txtEAGAb).Text = FormatNumber(S(d, "eagab_020"));
			((Control)txtEAGAc).Text = FormatNumber(S(d, "eagac_020"));
			((Control)txtEAGAd).Text = FormatNumber(S(d, "eagad_020"));
			((Control)txtEAGAe).Text = FormatNumber(S(d, "eagae_020"));
			((Control)txtEAGAf).Text = FormatNumber(S(d, "eagaf_020"));
			((Control)txtEAGAg).Text = FormatNumber(S(d, "eagag_020"));
			((Control)txtEAGAh).Text = FormatNumber(S(d, "eagah_020"));
			if (_txtOld != null)
			{
				for (int i = 0; i <= 7; i++)
				{
					((Control)_txtOld[i]).Text = FormatNumber(S(d, OldCols[i]));
				}
			}
			((Control)txtSuYul).Text = S(d, "suyul_020");
			((Control)txtPoint).Text = S(d, "point_020");
			((Control)txtANCNT).Text = FormatNumber(S(d, "ancnt_020"));
			chkGong.Checked = Val(S(d, "chkgong_020")) != 0.0;
			chkChange.Checked = Val(S(d, "chkchange_020")) != 0.0;
			((Control)mskStYmd).Text = S(d, "stymd_020");
			((Control)mskEdYmd).Text = S(d, "edymd_020");
			((Control)mskdealStYmd).Text = S(d, "dealstymd_020");
			((Control)mskdealEdYmd).Text = S(d, "dealedymd_020");
			((Control)txtLastYmd).Text = S(d, "lastymd_020");
			SetComboByCode(cboDSCD, cboDSNM, S(d, "sort1_020"));
			LoadJungBunRyu();
			SetComboByCode(cboJSCD, cboJSNM, S(d, "sort2_020"));
			LoadSoBunRyu();
			SetComboByCode(cboSSCD, cboSSNM, S(d, "sort3_020"));
			SetComboByCode(cboSuGbCd, cboSuGbNm, S(d, "sugb_020"));
			SetComboByCode(cboLotCd, cboLotNm, S(d, "lot_020"));
			SetComboByCode(cboPCd2, cboPNm2, S(d, "sort11_020"));
			((Control)txtCust).Text = S(d, "_custnm");
			((Control)txtMadeCust).Text = S(d, "_madenm");
			((Control)txtCode1).Text = S(d, "custcd1_020");
			((Control)txtCust1).Text = "";
			string text3 = ((Control)txtCode1).Text.Trim();
			if (!string.IsNullOrEmpty(text3))
			{
				try
				{
					((Control)txtCust1).Text = conn.QueryFirstOrDefault<string>("SELECT sangho_030 FROM WJ030 WHERE saup_030='0001' AND custcd_030=@cd", (object)new { cd = text3 }, (IDbTransaction)null, (int?)null, (CommandType?)null) ?? "";
					((Control)txtCust1).Text = ((Control)txtCust1).Text.Trim();
				}
				catch
				{
				}
			}
			RecalcRatesOnLoad();
			LoadSalePriceGrid(conn);
			LoadBuyPriceGrid(conn);
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN0019.ProSearchPumMok", ex);
		}
	}

	private void LoadSalePriceGrid(SqlConnection conn)
	{
		((DataGridView)dgvSalePrice).Rows.Clear();
		foreach (dynamic item in (IEnumerable<dynamic>)conn.Query("SELECT w.custcd_060, s.sangho_030, w.boxga_060, w.eaga_060 FROM WJ060 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_060 AND s.custcd_030=w.custcd_060 WHERE w.saup_060=@saup AND w.jpcd_060=@cd   AND (s.custgb_030 = '매출처' OR s.custgb_030 = '매출입') " + Scope.SqlCustIn("w.custcd_060", "w.saup_060") + "ORDER BY w.custcd_060", (object)new
		{
			saup = AppGlobals.SaupCd,
			cd = _fdsJpCd.Trim(),
			co = Scope.Sacd
		}))
		{
			global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)item;
			((DataGridView)dgvSalePrice).Rows.Add(new object[4]
			{
				S(d, "custcd_060"),
				S(d, "sangho_030"),
				FmtPrice(d["boxga_060"]),
				FmtPrice(d["eaga_060"])
			});
		}
		_salePriceDirty = false;
	}

	private static string FmtPrice(object v)
	{
		if (v == null)
		{
			return "";
		}
		if (decimal.TryParse(v.ToString().Replace(",", ""), out var result))
		{
			return result.ToString("#,##0.##");
		}
		return v.ToString();
	}

	private void LoadBuyPriceGrid(SqlConnection conn)
	{
		((DataGridView)dgvBuyPrice).Rows.Clear();
		foreach (dynamic item in (IEnumerable<dynamic>)conn.Query("SELECT w.*, s.sangho_030, j.jpnm_020, j.unit_020, j.danwi_020 FROM WJ070 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_070 AND s.custcd_030=w.custcd_070 LEFT JOIN WJ020 j ON j.jpcd_020=w.jpcd_070 WHERE w.jpcd_070=@cd", (object)new { cd = _fdsJpCd.Trim() }))
		{
			global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)item;
			((DataGridView)dgvBuyPrice).Rows.Add(new object[8]
			{
				S(d, "custcd_070"),
				S(d, "sangho_030"),
				S(d, "jpcd_070"),
				S(d, "jpnm_020"),
				S(d, "unit_020"),
				S(d, "danwi_020"),
				FormatNumber(S(d, "boxga_070")),
				FormatNumber(S(d, "eaga_070"))
			});
		}
	}

	private void SetComboByCode(ComboBox cboCd, ComboBox cboNm, string code)
	{
		((Control)cboNm).Text = ((Control)cboCd).Text = null;	// null, not "": "" keeps the old index under Mono
		((Control)cboCd).Text = code;
		int num = cboCd.Items.IndexOf((object)code);
		if (num >= 0 && num < cboNm.Items.Count)
		{
			((ListControl)cboNm).SelectedIndex = num;
		}
		else
		{
			((Control)cboNm).Text = "";
		}
	}

	private static string FormatKg(string s)
	{
		if (decimal.TryParse((s ?? "").Replace(",", ""), out var result))
		{
			return Math.Round(result, 2).ToString("#,##0.##");
		}
		return s;
	}

	private string FormatNumber(string s)
	{
		if (decimal.TryParse(s, out var result))
		{
			return ((decimal)result).ToString("#,##0.##");
		}
		return s;
	}
}
