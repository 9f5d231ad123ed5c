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
	/// <summary>
	/// Refills the product list from WJ020 with every non-blank filter, then selects and loads the
	/// first row if pending sale-price edits may be discarded. Grid visibility, layout,
	/// _suppressRowLoad and the cursor are restored in finally, even when the query fails.
	/// </summary>
	public void ProSearch()
	{
		try
		{
			// Stays true until finally, covering the selection changes caused by clearing,
			// refilling and reselecting rows.
			_suppressRowLoad = true;
			this.Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			// The grid is hidden and its layout suspended while rows are added one by one, so it
			// isn't redrawn for each row.
			dgv.Visible = false;
			dgv.Rows.Clear();
			lblStatus.Text = "";
			using (SqlConnection sqlConnection = DbHelper.GetMainConnection())
			{
				string keyword = txtSearchNm.Text.Trim();
				// The 200-row cap applies only when there is no keyword; a keyword search returns
				// every match.
				string top = (string.IsNullOrEmpty(keyword) ? "TOP 200 " : "");
				string sql = "SELECT " + top + "jpcd_020, jpnm_020, yakname_020, carname_020, unit_020, danwi_020, cnt_020, boxgaa_020, boxgab_020, boxgac_020, boxgad_020, boxgae_020, boxgaf_020, boxgag_020, boxgah_020, eagaa_020, eagab_020, eagac_020, eagad_020, eagae_020, eagaf_020, eagag_020, eagah_020, saup_020, custcd_020, sort1_020, stop_020 FROM WJ020 WHERE 1=1 ";
				DynamicParameters p = new DynamicParameters();
				p.Add("saup", AppGlobals.SaupCd);
				if (!string.IsNullOrEmpty(keyword))
				{
					// The one @s value matches either code or name, and the % on both sides makes
					// it a contains match.
					sql += " AND (jpcd_020 LIKE @s OR jpnm_020 LIKE @s) ";
					p.Add("s", "%" + keyword + "%");
				}
				if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))
				{
					sql += " AND custcd_020 = @cust";
					p.Add("cust", txtCustCd.Text.Trim());
				}
				if (!string.IsNullOrEmpty(cboSCD1.Text.Trim()))
				{
					sql += " AND sort1_020 = @s1";
					p.Add("s1", cboSCD1.Text.Trim());
				}
				string fdsLot = FilterCode(cboFDsLot);
				if (!string.IsNullOrEmpty(fdsLot))
				{
					sql += " AND dslot_020 = @fdslot";
					p.Add("fdslot", fdsLot);
				}
				string fLot = FilterCode(cboFLot);
				if (!string.IsNullOrEmpty(fLot))
				{
					sql += " AND lot_020 = @flot";
					p.Add("flot", fLot);
				}
				string fSort1 = FilterCode(cboFSort1);
				if (!string.IsNullOrEmpty(fSort1))
				{
					sql += " AND sort1_020 = @fs1";
					p.Add("fs1", fSort1);
				}
				string fSort2 = FilterCode(cboFSort2);
				if (!string.IsNullOrEmpty(fSort2))
				{
					sql += " AND sort2_020 = @fs2";
					p.Add("fs2", fSort2);
				}
				string fSort3 = FilterCode(cboFSort3);
				if (!string.IsNullOrEmpty(fSort3))
				{
					sql += " AND sort3_020 = @fs3";
					p.Add("fs3", fSort3);
				}
				if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
				{
					sql += " AND stop_020 = @stop";
					p.Add("stop", cboStopGb.Text.Trim());
				}
				if (!string.IsNullOrEmpty(cboSearchOrGb.Text.Trim()))
				{
					sql += " AND orgb_020 = @orgb";
					p.Add("orgb", cboSearchOrGb.Text.Trim());
				}
				sql += (optSortCode.Checked ? " ORDER BY jpcd_020 ASC" : " ORDER BY jpnm_020 ASC");
				IEnumerable<dynamic> rows = sqlConnection.Query(sql, p);
				int count = 0;
				foreach (dynamic item in rows)
				{
					global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)item;
					// These 23 values fill grid columns by position, so their order must match the
					// column order.
					int rowIndex = dgv.Rows.Add(new object[23]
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
					// The row Tag carries the product code, which the first-row selection below
					// reads back.
					dgv.Rows[rowIndex].Tag = S(d, "jpcd_020");
					if (S(d, "stop_020") == "중단")
					{
						dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Red;
					}
					count++;
				}
				lblStatus.Text = $"DataCount : {count:#,##0}";
			}
			// If the user keeps the sale-price edits, the list still shows the new results but no
			// row is selected and the detail panel keeps the old product.
			if (dgv.Rows.Count > 0 && ConfirmSalePriceDiscard("다른 상품으로 이동"))
			{
				dgv.ClearSelection();
				dgv.Rows[0].Selected = true;
				dgv.CurrentCell = dgv.Rows[0].Cells[0];
				_fdsJpCd = dgv.Rows[0].Tag?.ToString();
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
			dgv.Visible = true;
			dgv.ResumeLayout();
			_suppressRowLoad = false;
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Returns "" when the column is absent from the row but null when it holds a database NULL;
	/// other values come back as trimmed text.
	/// </summary>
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
		// Nothing is loaded while the user keeps unsaved sale-price edits.
		if (!ConfirmSalePriceDiscard("다른 상품으로 이동"))
		{
			return;
		}
		try
		{
			using SqlConnection conn = DbHelper.GetMainConnection();
			// The customer-name join is limited to saup '0000'; the maker join has no saup
			// condition.
			string sql = "SELECT j.*,        cust.sangho_030 AS _custnm,        made.sangho_030 AS _madenm   FROM WJ020 j   LEFT JOIN WJ030 cust ON cust.saup_030 = '0000' AND cust.custcd_030 = j.custcd_020   LEFT JOIN WJ030 made ON made.custcd_030 = j.madecust_020  WHERE j.jpcd_020 = @cd";
			dynamic row = conn.QueryFirstOrDefault(sql, new { cd = _fdsJpCd.Trim() });
			// For an unknown code the fields are cleared and box count and kg default to 1.
			if (row == null)
			{
				ClearAllFields(true);
				txtBOXCNT.Text = "1";
				txtKG.Text = FormatKg("1");
				return;
			}
			global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)row;
			txtJpCd.Text = S(d, "jpcd_020");
			// A code that fails CodeInputRule forces the stop combo to "중단" below, whatever value
			// is stored.
			_codeInvalid = !CodeInputRule.IsValid(txtJpCd.Text);
			txtJPNM.Text = S(d, "jpnm_020");
			txtYakName.Text = S(d, "yakname_020");
			txtCarName.Text = S(d, "carname_020");
			txtUNIT.Text = S(d, "unit_020");
			txtDANWI.Text = S(d, "danwi_020");
			txtBOXCNT.Text = FormatNumber(S(d, "cnt_020"));
			txtKG.Text = FormatKg(S(d, "kg_020"));
			txtSeq.Text = S(d, "seq_020");
			txtFmcode.Text = S(d, "fmcode_020");
			txtMcCode.Text = S(d, "mccode_020");
			txtCode.Text = S(d, "custcd_020");
			txtMadeCode.Text = S(d, "madecust_020");
			txtOrigin1.Text = S(d, "origin1_020");
			txtOrigin2.Text = S(d, "origin2_020");
			txtLife.Text = S(d, "life1_020");
			cboLife.Text = S(d, "life2_020");
			cboPojang.Text = S(d, "pojang_020");
			cboKeepway1.Text = S(d, "keepway1_020");
			cboKeepway2.Text = S(d, "keepway2_020");
			txtCalcul.Text = S(d, "calcul1_020");
			cboCalcul.Text = S(d, "calcul2_020");
			txtBoxBar.Text = S(d, "boxbarcode_020");
			txtEaBar.Text = S(d, "eabarcode_020");
			txtMEMO.Text = S(d, "memo_020");
			cboSilsa.Text = S(d, "silsa_020");
			cboVat.Text = S(d, "vat_020");
			cboStop.Text = (_codeInvalid ? "중단" : S(d, "stop_020"));
			cboOrGb.Text = S(d, "orgb_020");
			// Index 0 is chosen only for "발행"; any other value, including empty, selects index 1.
			cboLabel.SelectedIndex = (S(d, "label_020") == "발행" ? 0 : 1);
			txtBOXGAa.Text = FormatNumber(S(d, "boxgaa_020"));
			txtBOXGAb.Text = FormatNumber(S(d, "boxgab_020"));
			txtBOXGAc.Text = FormatNumber(S(d, "boxgac_020"));
			txtBOXGAd.Text = FormatNumber(S(d, "boxgad_020"));
			txtBOXGAe.Text = FormatNumber(S(d, "boxgae_020"));
			txtBOXGAf.Text = FormatNumber(S(d, "boxgaf_020"));
			txtBOXGAg.Text = FormatNumber(S(d, "boxgag_020"));
			txtBOXGAh.Text = FormatNumber(S(d, "boxgah_020"));
			txtEAGAa.Text = FormatNumber(S(d, "eagaa_020"));
			txtEAGAb.Text = FormatNumber(S(d, "eagab_020"));
			txtEAGAc.Text = FormatNumber(S(d, "eagac_020"));
			txtEAGAd.Text = FormatNumber(S(d, "eagad_020"));
			txtEAGAe.Text = FormatNumber(S(d, "eagae_020"));
			txtEAGAf.Text = FormatNumber(S(d, "eagaf_020"));
			txtEAGAg.Text = FormatNumber(S(d, "eagag_020"));
			txtEAGAh.Text = FormatNumber(S(d, "eagah_020"));
			// Fills eight old-price boxes, so _txtOld and OldCols need at least eight entries.
			if (_txtOld != null)
			{
				for (int i = 0; i <= 7; i++)
				{
					_txtOld[i].Text = FormatNumber(S(d, OldCols[i]));
				}
			}
			txtSuYul.Text = S(d, "suyul_020");
			txtPoint.Text = S(d, "point_020");
			txtANCNT.Text = FormatNumber(S(d, "ancnt_020"));
			chkGong.Checked = Val(S(d, "chkgong_020")) != 0.0;
			chkChange.Checked = Val(S(d, "chkchange_020")) != 0.0;
			mskStYmd.Text = S(d, "stymd_020");
			mskEdYmd.Text = S(d, "edymd_020");
			mskdealStYmd.Text = S(d, "dealstymd_020");
			mskdealEdYmd.Text = S(d, "dealedymd_020");
			txtLastYmd.Text = S(d, "lastymd_020");
			// Order matters: SetComboByCode looks the code up in the code combo's Items, so
			// LoadJungBunRyu and LoadSoBunRyu sit between the calls, after the parent code is set
			// and before the child lookup.
			SetComboByCode(cboDSCD, cboDSNM, S(d, "sort1_020"));
			LoadJungBunRyu();
			SetComboByCode(cboJSCD, cboJSNM, S(d, "sort2_020"));
			LoadSoBunRyu();
			SetComboByCode(cboSSCD, cboSSNM, S(d, "sort3_020"));
			SetComboByCode(cboSuGbCd, cboSuGbNm, S(d, "sugb_020"));
			SetComboByCode(cboLotCd, cboLotNm, S(d, "lot_020"));
			SetComboByCode(cboPCd2, cboPNm2, S(d, "sort11_020"));
			txtCust.Text = S(d, "_custnm");
			txtMadeCust.Text = S(d, "_madenm");
			txtCode1.Text = S(d, "custcd1_020");
			txtCust1.Text = "";
			string code1 = txtCode1.Text.Trim();
			if (!string.IsNullOrEmpty(code1))
			{
				// A failed name lookup only leaves txtCust1 empty; the rest of the load continues.
				try
				{
					txtCust1.Text = conn.QueryFirstOrDefault<string>("SELECT sangho_030 FROM WJ030 WHERE saup_030='0001' AND custcd_030=@cd", new { cd = code1 }) ?? "";
					txtCust1.Text = txtCust1.Text.Trim();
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
		dgvSalePrice.Rows.Clear();
		foreach (dynamic item in conn.Query("SELECT w.custcd_060, s.sangho_030, w.boxga_060, w.eaga_060 FROM WJ060 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_060 AND s.custcd_030=w.custcd_060 WHERE w.saup_060=@saup AND w.jpcd_060=@cd   AND (s.custgb_030 = '매출처' OR s.custgb_030 = '매출입') " + Scope.SqlCustIn("w.custcd_060", "w.saup_060") + "ORDER BY w.custcd_060", new
		{
			saup = AppGlobals.SaupCd,
			cd = _fdsJpCd.Trim(),
			co = Scope.Sacd
		}))
		{
			global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)item;
			dgvSalePrice.Rows.Add(new object[4]
			{
				S(d, "custcd_060"),
				S(d, "sangho_030"),
				FmtPrice(d["boxga_060"]),
				FmtPrice(d["eaga_060"])
			});
		}
		// The grid now mirrors the database, so no edits are pending.
		_salePriceDirty = false;
	}

	/// <summary>
	/// Separators are stripped before parsing, e.g. "12,500.00" becomes "12,500". Unparsable text
	/// is returned as it is, and null becomes "".
	/// </summary>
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
		dgvBuyPrice.Rows.Clear();
		foreach (dynamic item in conn.Query("SELECT w.*, s.sangho_030, j.jpnm_020, j.unit_020, j.danwi_020 FROM WJ070 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_070 AND s.custcd_030=w.custcd_070 LEFT JOIN WJ020 j ON j.jpcd_020=w.jpcd_070 WHERE w.jpcd_070=@cd", new { cd = _fdsJpCd.Trim() }))
		{
			global::System.Collections.Generic.IDictionary<string, object> d = (global::System.Collections.Generic.IDictionary<string, object>)item;
			dgvBuyPrice.Rows.Add(new object[8]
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

	/// <summary>
	/// Code and name combos pair by index, so both lists must be filled in the same order. A code
	/// that isn't in the list leaves the name blank.
	/// </summary>
	private void SetComboByCode(ComboBox cboCd, ComboBox cboNm, string code)
	{
		cboNm.Text = cboCd.Text = null;	// null, not "": "" keeps the old index under Mono
		cboCd.Text = code;
		int idx = cboCd.Items.IndexOf(code);
		if (idx >= 0 && idx < cboNm.Items.Count)
		{
			cboNm.SelectedIndex = idx;
		}
		else
		{
			cboNm.Text = "";
		}
	}

	/// <summary>
	/// Math.Round's default to-even rule applies before formatting, so "2.345" gives "2.34". Null
	/// or unparsable input comes back unchanged.
	/// </summary>
	private static string FormatKg(string s)
	{
		if (decimal.TryParse((s ?? "").Replace(",", ""), out var result))
		{
			return Math.Round(result, 2).ToString("#,##0.##");
		}
		return s;
	}

	/// <summary>
	/// Parses with the current culture and keeps at most two decimals, e.g. "1234.5" gives
	/// "1,234.5". Null or unparsable text is returned as given.
	/// </summary>
	private string FormatNumber(string s)
	{
		if (decimal.TryParse(s, out var result))
		{
			return result.ToString("#,##0.##");
		}
		return s;
	}
}
