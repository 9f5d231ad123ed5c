/*
 * Loads the product whose code is in _fdsJpCd from WJ020 into the form's controls, then fills the
 * sale-price grid from WJ060 and the buy-price grid from WJ070. ProSearchPumMok is the entry
 * point: it reads one joined row, formats numeric fields through FormatNumber and FormatKg, sets
 * paired code/name combos with SetComboByCode, and then calls both grid loaders on the same open
 * connection. It relies on form state such as _fdsJpCd for the key, _codeInvalid for the stop flag
 * and _salePriceDirty, which the sale grid loader resets. Any exception is logged and swallowed,
 * so a failure partway leaves some controls updated and others unchanged.
 */
#nullable enable
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using DataTable = System.Data.DataTable;
using System;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public partial class frmDN00201 : Form
    {
        public void ProSearchPumMok()
        {
            // When the guard returns false the method exits before any query, so every control
            // keeps its current values.
            if (!ConfirmSalePriceDiscard("다른 상품으로 이동")) return;
            try
            {
                // The connection lives until the end of the try block and is handed to both grid
                // loaders, so they have to be called inside this block.
                using var conn = DbHelper.GetMainConnection();
                // The customer-name join is limited to saup_030 '0000' but the maker join has no
                // saup filter, so several WJ030 rows with the same maker code give several result
                // rows, and QueryFirstOrDefault keeps only the first.
                string sql = @"SELECT j.*,
                                       cust.sangho_030 AS _custnm,
                                       made.sangho_030 AS _madenm
                                  FROM WJ020 j
                                  LEFT JOIN WJ030 cust ON cust.saup_030 = '0000' AND cust.custcd_030 = j.custcd_020
                                  LEFT JOIN WJ030 made ON made.custcd_030 = j.madecust_020
                                 WHERE j.jpcd_020 = @cd";
                var row = conn.QueryFirstOrDefault(sql, new { cd = _fdsJpCd.Trim() });
                // No matching product clears the form through ClearAllFields(true) and skips both
                // grids.
                if (row == null) { ClearAllFields(true); return; }
                // Dapper's dynamic rows can be cast to a dictionary, which lets S read each column
                // by name.
                var d = (IDictionary<string, object?>)row;

                txtJpCd.Text        = S(d, "jpcd_020");
                // The flag is worked out from the code just loaded and used further down to force
                // the stop combo.
                _codeInvalid = !CodeInputRule.IsValid(txtJpCd.Text);
                txtJPNM.Text           = S(d, "jpnm_020");
                txtYakName.Text        = S(d, "yakname_020");
                txtCarName.Text        = S(d, "carname_020");
                txtUNIT.Text           = S(d, "unit_020");
                txtDANWI.Text          = S(d, "danwi_020");
                txtBOXCNT.Text      = FormatNumber(S(d, "cnt_020"));
                txtKG.Text          = FormatKg(S(d, "kg_020"));
                txtSeq.Text         = S(d, "seq_020");
                txtFmcode.Text      = S(d, "fmcode_020");
                txtMcCode.Text      = S(d, "mccode_020");
                txtCode.Text        = S(d, "custcd_020");
                txtMadeCode.Text    = S(d, "madecust_020");
                txtOrigin1.Text     = S(d, "origin1_020");
                txtOrigin2.Text     = S(d, "origin2_020");
                txtLife.Text        = S(d, "life1_020");
                cboLife.Text        = S(d, "life2_020");
                cboPojang.Text      = S(d, "pojang_020");
                cboKeepway1.Text    = S(d, "keepway1_020");
                cboKeepway2.Text    = S(d, "keepway2_020");
                txtCalcul.Text      = S(d, "calcul1_020");
                cboCalcul.Text      = S(d, "calcul2_020");
                txtBoxBar.Text      = S(d, "boxbarcode_020");
                txtEaBar.Text       = S(d, "eabarcode_020");
                txtMEMO.Text        = S(d, "memo_020");
                cboSilsa.Text       = S(d, "silsa_020");
                cboVat.Text         = S(d, "vat_020");
                // 코드 규칙 위반 상품은 중단으로 표시
                cboStop.Text        = _codeInvalid ? "중단" : S(d, "stop_020");
                cboOrGb.Text        = S(d, "orgb_020");
                // Only the exact value "발행" selects index 0; empty or any other value selects
                // index 1.
                cboLabel.SelectedIndex = (S(d, "label_020") == "발행") ? 0 : 1;
                txtBOXGAa.Text      = FormatNumber(S(d, "boxgaa_020"));
                txtBOXGAb.Text      = FormatNumber(S(d, "boxgab_020"));
                txtBOXGAc.Text      = FormatNumber(S(d, "boxgac_020"));
                txtBOXGAd.Text      = FormatNumber(S(d, "boxgad_020"));
                txtBOXGAe.Text      = FormatNumber(S(d, "boxgae_020"));
                txtBOXGAf.Text      = FormatNumber(S(d, "boxgaf_020"));
                txtBOXGAg.Text      = FormatNumber(S(d, "boxgag_020"));
                txtBOXGAh.Text      = FormatNumber(S(d, "boxgah_020"));
                txtEAGAa.Text       = FormatNumber(S(d, "eagaa_020"));
                txtEAGAb.Text       = FormatNumber(S(d, "eagab_020"));
                txtEAGAc.Text       = FormatNumber(S(d, "eagac_020"));
                txtEAGAd.Text       = FormatNumber(S(d, "eagad_020"));
                txtEAGAe.Text       = FormatNumber(S(d, "eagae_020"));
                txtEAGAf.Text       = FormatNumber(S(d, "eagaf_020"));
                txtEAGAg.Text       = FormatNumber(S(d, "eagag_020"));
                txtEAGAh.Text       = FormatNumber(S(d, "eagah_020"));
                txtSuYul.Text       = S(d, "suyul_020");
                txtPoint.Text       = S(d, "point_020");
                txtANCNT.Text       = FormatNumber(S(d, "ancnt_020"));
                // Any value that Val turns into something other than zero checks the box.
                chkGong.Checked     = Val(S(d, "chkgong_020")) != 0;
                chkChange.Checked   = Val(S(d, "chkchange_020")) != 0;
                mskStYmd.Text       = S(d, "stymd_020");
                mskEdYmd.Text       = S(d, "edymd_020");
                mskdealStYmd.Text   = S(d, "dealstymd_020");
                mskdealEdYmd.Text   = S(d, "dealedymd_020");
                txtLastYmd.Text     = S(d, "lastymd_020");

                // Order matters here: each SetComboByCode call searches whatever items its combo
                // holds at that moment, and LoadJungBunRyu and LoadSoBunRyu run between the
                // levels, after the level above has been set.
                SetComboByCode(cboDSCD, cboDSNM, S(d, "sort1_020"));
                LoadJungBunRyu();
                SetComboByCode(cboJSCD, cboJSNM, S(d, "sort2_020"));
                LoadSoBunRyu();
                SetComboByCode(cboSSCD, cboSSNM, S(d, "sort3_020"));
                SetComboByCode(cboSuGbCd, cboSuGbNm, S(d, "sugb_020"));
                SetComboByCode(cboLotCd, cboLotNm, S(d, "lot_020"));
                SetComboByCode(cboPCd2, cboPNm2, S(d, "sort11_020"));

                // 거래처명은 JOIN 결과 사용
                txtCust.Text = S(d, "_custnm");
                // 생산업체명도 JOIN 결과 사용
                txtMadeCust.Text = S(d, "_madenm");

                // The secondary customer name comes from a separate lookup under saup_030 '0001'.
                // It is cleared first, so an empty code, no match or a failed query all leave it
                // blank.
                txtCode1.Text = S(d, "custcd1_020");
                txtCust1.Text = "";
                string cust1cd = txtCode1.Text.Trim();
                if (!string.IsNullOrEmpty(cust1cd))
                {
                    try
                    {
                        txtCust1.Text = (conn.QueryFirstOrDefault<string>(
                            "SELECT sangho_030 FROM WJ030 WHERE saup_030='0001' AND custcd_030=@cd",
                            new { cd = cust1cd }) ?? "").Trim();
                    }
                    catch { }
                }

                // Runs after all price and rate fields are filled, since it reads from the
                // controls.
                RecalcRatesOnLoad();

                LoadSalePriceGrid(conn);
                LoadBuyPriceGrid(conn);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN00201.ProSearchPumMok", ex); }
        }

        /// <summary>
        /// The WHERE test on s.custgb_030 drops WJ060 rows with no WJ030 match, so in practice the
        /// LEFT JOIN acts as an inner join. Rows are filtered by AppGlobals.SaupCd and sorted by
        /// customer code.
        /// </summary>
        private void LoadSalePriceGrid(Microsoft.Data.SqlClient.SqlConnection conn)
        {
            dgvSalePrice.Rows.Clear();
            var rows = conn.Query(
                "SELECT w.custcd_060, s.sangho_030, w.boxga_060, w.eaga_060 " +
                "FROM WJ060 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_060 AND s.custcd_030=w.custcd_060 " +
                "WHERE w.saup_060=@saup AND w.jpcd_060=@cd " +
                "  AND (s.custgb_030 = '매출처' OR s.custgb_030 = '매출입') ORDER BY w.custcd_060",
                new { saup = AppGlobals.SaupCd, cd = _fdsJpCd.Trim() });
            foreach (dynamic row in rows)
            {
                var d = (IDictionary<string, object?>)row;
                dgvSalePrice.Rows.Add(new object[] {
                    S(d,"custcd_060"), S(d,"sangho_030"),
                    FmtPrice(d["boxga_060"]), FmtPrice(d["eaga_060"])
                });
            }
            // Reset after the refill so the freshly loaded rows count as unchanged.
            _salePriceDirty = false;
        }

        // 판매 단가 표시 형식 "#,##0.##" (표시 전용)
        private static string FmtPrice(object? v)
        {
            // Commas are stripped before parsing, so an already formatted "1,200" still parses.
            // The format rounds to two places: 12500.5 gives "12,500.5", 1000 gives "1,000", 3.456
            // gives "3.46". A value that does not parse is shown as it is.
            if (v == null) return "";
            if (decimal.TryParse(v.ToString()!.Replace(",", ""), out decimal num))
                return num.ToString("#,##0.##");
            return v.ToString() ?? "";
        }

        private void LoadBuyPriceGrid(Microsoft.Data.SqlClient.SqlConnection conn)
        {
            // Unlike the sale grid this query has no saup filter, joins WJ020 again for the name
            // and unit columns, and formats prices with FormatNumber instead of FmtPrice.
            dgvBuyPrice.Rows.Clear();
            var rows = conn.Query(
                "SELECT w.*, s.sangho_030, j.jpnm_020, j.unit_020, j.danwi_020 " +
                "FROM WJ070 w " +
                "LEFT JOIN WJ030 s ON s.saup_030=w.saup_070 AND s.custcd_030=w.custcd_070 " +
                "LEFT JOIN WJ020 j ON j.jpcd_020=w.jpcd_070 WHERE w.jpcd_070=@cd",
                new { cd = _fdsJpCd.Trim() });
            foreach (dynamic row in rows)
            {
                var d = (IDictionary<string, object?>)row;
                dgvBuyPrice.Rows.Add(new object[] {
                    S(d,"custcd_070"), S(d,"sangho_030"),
                    S(d,"jpcd_070"),   S(d,"jpnm_020"),
                    S(d,"unit_020"),   S(d,"danwi_020"),
                    FormatNumber(S(d,"boxga_070")), FormatNumber(S(d,"eaga_070"))
                });
            }
        }

        private void SetComboByCode(ComboBox cboCd, ComboBox cboNm, string code)
        {
            // The code combo and the name combo are parallel lists matched by index. For example,
            // a code at index 3 selects name index 3. The code text is set even when it is not in
            // the list, and in that case, or when the name list is shorter, the name is cleared.
            cboCd.Text = code;
            int idx = cboCd.Items.IndexOf(code);
            if (idx >= 0 && idx < cboNm.Items.Count) cboNm.SelectedIndex = idx;
            else cboNm.Text = "";
        }

        // KG는 소수점 둘째 자리 반올림 표시.
        // 정수형 값도 있어 2자리 고정 포맷은 금지 — "#,##0.##" 패턴.
        private static string FormatKg(string s)
        {
            // Math.Round uses midpoint-to-even by default, so 2.345 becomes 2.34. As an example,
            // "1,234.567" becomes 1234.57 and is shown as "1,234.57", while "5" stays "5". Text
            // that does not parse is returned unchanged.
            if (decimal.TryParse((s ?? "").Replace(",", ""), out decimal v))
                return Math.Round(v, 2).ToString("#,##0.##");
            return s;
        }

        // 금액 표시 전용 포맷 "#,##0.##".
        private string FormatNumber(string s)
        {
            // For example, "15000" gives "15,000" and "0" gives "0". The format drops anything
            // past two decimals by rounding, and empty or non-numeric text is returned unchanged.
            if (decimal.TryParse(s, out decimal v))
                return v.ToString("#,##0.##");
            return s;
        }
    }
}
