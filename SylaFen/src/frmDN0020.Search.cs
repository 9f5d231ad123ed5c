/*
 * Searches the WJ020 item table with filters built from the form's controls, fills the result
 * grid, then loads the full detail of the first item. ProSearch builds parameterized SQL, adds one
 * grid row per item and stores its code in the row Tag. It copies the first row's code into
 * _fdsJpCd and calls ProSearchPumMok, which reads that item on a new connection into the edit
 * controls. ProSearchPumMok then fills the sale and buy price grids on the same connection. The
 * grid-cell text goes through the S, FormatNumber, FormatKg and FmtPrice helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public partial class frmDN0020
    {
        /// <summary>
        /// Rebuilds the result grid from the current filter controls and ends by loading the first
        /// row's detail once. The grid stays hidden and in layout suspension while it is filled.
        /// </summary>
        public void ProSearch()
        {
            try
            {
                // Held true while the grid is cleared and refilled, and reset in finally so an
                // exception cannot leave it set.
                _suppressRowLoad = true;
                this.Cursor = Cursors.WaitCursor; // Use .Cursor here since UI-Thread
                dgv.SuspendLayout();
                dgv.Visible = false;
                dgv.Rows.Clear();
                lblStatus.Text = "";

                using (var conn = DbHelper.GetMainConnection())
                {
                    string keyword = txtSearchNm.Text.Trim();
                    // 검색어 없으면 필터로 결과가 너무 많을 수 있으니 목록형에서도 TOP 200 유지
                    // (검색어가 있으면 일치 건수만 나오므로 TOP 200이 그 결과를 자를 수 있어 제외)
                    string top = string.IsNullOrEmpty(keyword) ? "TOP 200 " : "";
                    // Only the TOP prefix and the filter clauses vary, so the grid column order
                    // always matches this fixed select list.
                    string sql = "SELECT " + top + "jpcd_020, jpnm_020, yakname_020, carname_020, unit_020, danwi_020, cnt_020, boxgaa_020, boxgab_020, boxgac_020, boxgad_020, boxgae_020, boxgaf_020, boxgag_020, boxgah_020, eagaa_020, eagab_020, eagac_020, eagad_020, eagae_020, eagaf_020, eagag_020, eagah_020, saup_020, custcd_020, sort1_020, stop_020 " +
                        "FROM WJ020 WHERE 1=1 ";

                    // Each filter adds its clause and its parameter together, so no user text is
                    // placed into the SQL string.
                    var p = new DynamicParameters();
                    p.Add("saup", AppGlobals.SaupCd);

                    if (!string.IsNullOrEmpty(keyword))
                    {
                        sql += " AND (jpcd_020 LIKE @s OR jpnm_020 LIKE @s) ";
                        // The keyword is wrapped in % on both sides: "ab" becomes "%ab%" and
                        // matches any code or name containing it.
                        p.Add("s", $"%{keyword}%");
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

                    // 추가필터 (FDsLot/FLot/FSort1~3)
                    string fScd1 = FilterCode(cboFDsLot);
                    // FilterCode reads the extra filter combos, and an empty result adds no
                    // clause. The cboFSort1 filter and the cboSCD1 filter both test sort1_020, so
                    // with both filled a row must equal both values.
                    if (!string.IsNullOrEmpty(fScd1)) { sql += " AND dslot_020 = @fdslot"; p.Add("fdslot", fScd1); }
                    string fLot = FilterCode(cboFLot);
                    if (!string.IsNullOrEmpty(fLot)) { sql += " AND lot_020 = @flot"; p.Add("flot", fLot); }
                    string fS1 = FilterCode(cboFSort1);
                    if (!string.IsNullOrEmpty(fS1)) { sql += " AND sort1_020 = @fs1"; p.Add("fs1", fS1); }
                    string fS2 = FilterCode(cboFSort2);
                    if (!string.IsNullOrEmpty(fS2)) { sql += " AND sort2_020 = @fs2"; p.Add("fs2", fS2); }
                    string fS3 = FilterCode(cboFSort3);
                    if (!string.IsNullOrEmpty(fS3)) { sql += " AND sort3_020 = @fs3"; p.Add("fs3", fS3); }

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
                    // The sort radio decides the order: by item code when optSortCode is checked,
                    // otherwise by item name.
                    sql += optSortCode.Checked ? " ORDER BY jpcd_020 ASC" : " ORDER BY jpnm_020 ASC";

                    var rows = conn.Query(sql, p);
                    int count = 0;

                    foreach (dynamic r in rows)
                    {
                        var d = (IDictionary<string, object>)r;
                        // The values are passed in grid column order: six text fields, then cnt
                        // and the eight box and eight each prices, all formatted with thousands
                        // separators.
                        int i = dgv.Rows.Add(
                            S(d, "jpcd_020"), S(d, "jpnm_020"), S(d, "yakname_020"), S(d, "carname_020"), S(d, "unit_020"), S(d, "danwi_020"),
                            FormatNumber(S(d, "cnt_020")), FormatNumber(S(d, "boxgaa_020")), FormatNumber(S(d, "boxgab_020")), FormatNumber(S(d, "boxgac_020")), FormatNumber(S(d, "boxgad_020")), FormatNumber(S(d, "boxgae_020")), FormatNumber(S(d, "boxgaf_020")), FormatNumber(S(d, "boxgag_020")), FormatNumber(S(d, "boxgah_020")), FormatNumber(S(d, "eagaa_020")), FormatNumber(S(d, "eagab_020")), FormatNumber(S(d, "eagac_020")), FormatNumber(S(d, "eagad_020")), FormatNumber(S(d, "eagae_020")), FormatNumber(S(d, "eagaf_020")), FormatNumber(S(d, "eagag_020")), FormatNumber(S(d, "eagah_020"))
                        );
                        // 행에 품목코드를 보관(상세 조회에 사용)
                        dgv.Rows[i].Tag = S(d, "jpcd_020");
                        // Rows whose stop_020 equals the literal "중단" are drawn in red. A NULL
                        // column gives null from S, which never matches.
                        if (S(d, "stop_020") == "중단") dgv.Rows[i].DefaultCellStyle.ForeColor = Color.Red;
                        count++;
                    }
                    // The count uses a group pattern, so 1234 rows show as "DataCount : 1,234".
                    lblStatus.Text = $"DataCount : {count:#,##0}";
                }
                // 전부 채운 뒤 첫 행을 선택하고 상세는 한 번만 조회한다
                if (dgv.Rows.Count > 0)
                {
                    // Selection and CurrentCell are set while the grid is still hidden. When the
                    // search returns nothing, the detail controls keep their earlier contents.
                    dgv.ClearSelection();
                    dgv.Rows[0].Selected = true;
                    dgv.CurrentCell = dgv.Rows[0].Cells[0];
                    // If the user keeps unsaved sale-price edits, the method returns here: the
                    // grid stays refilled but the detail panel is not reloaded. finally still
                    // runs.
                    if (!ConfirmSalePriceDiscard("다른 상품으로 이동")) return;
                    _salePriceDirty = false;
                    // The Tag set during filling holds the trimmed item code, and this becomes the
                    // key that ProSearchPumMok and both price grids query by.
                    _fdsJpCd = dgv.Rows[0].Tag?.ToString();
                    ProSearchPumMok();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and shown. Any rows already added stay in the grid, which
                // finally makes visible again.
                ErrorLogger.Log("frmDN0020.ProSearch", ex);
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
        /// A missing key gives "". A present key whose value is null gives null, because ?. skips
        /// both ToString and Trim. Otherwise the trimmed text is returned, so "A01  " becomes
        /// "A01".
        /// </summary>
        private static string S(IDictionary<string, object> d, string key)
        {
            return d.ContainsKey(key) ? d[key]?.ToString().Trim() : "";
        }

        /// <summary>
        /// Loads the item in _fdsJpCd into every edit control, resolves combo names and customer
        /// names, recalculates rates, then reloads both price grids. Errors are only logged, with
        /// no message box.
        /// </summary>
        public void ProSearchPumMok()
        {
            // 매출가 미저장 변경이 있으면 다른 상품으로 이동하기 전에 확인
            if (!ConfirmSalePriceDiscard("다른 상품으로 이동")) return;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    string sql = @"SELECT j.*,
       cust.sangho_030 AS _custnm,
       made.sangho_030 AS _madenm
  FROM WJ020 j
  LEFT JOIN WJ030 cust ON cust.saup_030 = '0000' AND cust.custcd_030 = j.custcd_020
  LEFT JOIN WJ030 made ON made.custcd_030 = j.madecust_020
 WHERE j.jpcd_020 = @cd";
                    // Both LEFT JOINs keep the item row when no customer or maker matches, and the
                    // names then come back null.
                    dynamic row = conn.QueryFirstOrDefault(sql, new { cd = _fdsJpCd.Trim() });

                    // No matching item clears the form and sets one box with KG 1, formatted by
                    // FormatKg to "1".
                    if (row == null)
                    {
                        // 해당 품목 없음: 입력 항목 모두 초기화
                        ClearAllFields(true);
                        // 기본값 셋팅
                        txtBOXCNT.Text = "1";
                        txtKG.Text = FormatKg("1");
                        return;
                    }

                    var d = (IDictionary<string, object>)row;
                    txtJpCd.Text = S(d, "jpcd_020");
                    // _codeInvalid is set before cboStop is filled below, because an invalid code
                    // forces the stop value shown there.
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
                    // 코드 입력이 잘못된 품목은 중단 상태로 표시
                    cboStop.Text = _codeInvalid ? "중단" : S(d, "stop_020");
                    cboOrGb.Text = S(d, "orgb_020");
                    // Any label value other than the literal "발행", including null, selects index
                    // 1.
                    cboLabel.SelectedIndex = (S(d, "label_020") == "발행") ? 0 : 1;
                    txtBOXGAa.Text = FormatNumber(S(d, "boxgaa_020")); txtBOXGAb.Text = FormatNumber(S(d, "boxgab_020")); txtBOXGAc.Text = FormatNumber(S(d, "boxgac_020"));
                    txtBOXGAd.Text = FormatNumber(S(d, "boxgad_020")); txtBOXGAe.Text = FormatNumber(S(d, "boxgae_020")); txtBOXGAf.Text = FormatNumber(S(d, "boxgaf_020"));
                    txtBOXGAg.Text = FormatNumber(S(d, "boxgag_020")); txtBOXGAh.Text = FormatNumber(S(d, "boxgah_020"));
                    txtEAGAa.Text = FormatNumber(S(d, "eagaa_020")); txtEAGAb.Text = FormatNumber(S(d, "eagab_020")); txtEAGAc.Text = FormatNumber(S(d, "eagac_020"));
                    txtEAGAd.Text = FormatNumber(S(d, "eagad_020")); txtEAGAe.Text = FormatNumber(S(d, "eagae_020")); txtEAGAf.Text = FormatNumber(S(d, "eagaf_020"));
                    txtEAGAg.Text = FormatNumber(S(d, "eagag_020")); txtEAGAh.Text = FormatNumber(S(d, "eagah_020"));
                    txtSuYul.Text = S(d, "suyul_020");
                    txtPoint.Text = S(d, "point_020");
                    txtANCNT.Text = FormatNumber(S(d, "ancnt_020"));
                    // Val is applied to the text from S, and any nonzero result checks the box.
                    chkGong.Checked = Val(S(d, "chkgong_020")) != 0;
                    chkChange.Checked = Val(S(d, "chkchange_020")) != 0;
                    mskStYmd.Text = S(d, "stymd_020"); mskEdYmd.Text = S(d, "edymd_020");
                    mskdealStYmd.Text = S(d, "dealstymd_020"); mskdealEdYmd.Text = S(d, "dealedymd_020");
                    txtLastYmd.Text = S(d, "lastymd_020");
                    // 반품구분(danGb) 컬럼이 WJ020에 없어 로드하지 않으며 콤보는 건드리지 않는다

                    // 분류 코드 & 명칭 매핑
                    SetComboByCode(cboDSCD, cboDSNM, S(d, "sort1_020"));
                    // The sort codes are set in level order. sort2 is looked up only after
                    // LoadJungBunRyu runs, and sort3 only after LoadSoBunRyu, so each lookup
                    // searches the lists those calls leave in the combos.
                    LoadJungBunRyu();
                    SetComboByCode(cboJSCD, cboJSNM, S(d, "sort2_020"));
                    LoadSoBunRyu();
                    SetComboByCode(cboSSCD, cboSSNM, S(d, "sort3_020"));

                    SetComboByCode(cboSuGbCd, cboSuGbNm, S(d, "sugb_020"));
                    SetComboByCode(cboLotCd, cboLotNm, S(d, "lot_020"));
                    SetComboByCode(cboPCd2, cboPNm2, S(d, "sort11_020"));

                    // 거래처 명칭
                    txtCust.Text = S(d, "_custnm");
                    // These names come from the join aliases _custnm and _madenm, so no extra
                    // query is needed.
                    txtMadeCust.Text = S(d, "_madenm");

                    // The second customer's name needs its own query. txtCust1 is emptied first,
                    // so a blank code or a failed lookup leaves it empty, and the rest of the load
                    // continues.
                    txtCode1.Text = S(d, "custcd1_020");
                    txtCust1.Text = "";
                    string c1 = txtCode1.Text.Trim();
                    if (!string.IsNullOrEmpty(c1))
                    {
                        try { txtCust1.Text = (conn.QueryFirstOrDefault<string>("SELECT sangho_030 FROM WJ030 WHERE saup_030='0001' AND custcd_030=@cd", new { cd = c1 }) ?? "").Trim(); } catch { }
                    }

                    // 원가 계산 비율을 재계산
                    RecalcRatesOnLoad();

                    // Both grids reuse the open connection and key on _fdsJpCd, so they must run
                    // after it is set and inside this using block.
                    LoadSalePriceGrid(conn);
                    LoadBuyPriceGrid(conn);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020.ProSearchPumMok", ex);
            }
        }

        /// <summary>
        /// Lists the per-customer sale prices of the current item, restricted to this saup and to
        /// customers typed as sale or sale-and-buy. The text from Scope.SqlCustIn is spliced in
        /// before ORDER BY, and Scope.Sacd is passed as the sacd parameter.
        /// </summary>
        private void LoadSalePriceGrid(SqlConnection conn)
        {
            dgvSalePrice.Rows.Clear();
            string sql = @"SELECT w.custcd_060, s.sangho_030, w.boxga_060, w.eaga_060
  FROM WJ060 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_060 AND s.custcd_030=w.custcd_060
 WHERE w.saup_060=@saup AND w.jpcd_060=@cd
   AND (s.custgb_030 = '매출처' OR s.custgb_030 = '매출입') " + Scope.SqlCustIn("w.custcd_060", "w.saup_060") + @"
 ORDER BY w.custcd_060";
            // The sacd parameter goes with the query for the Scope clause spliced above.
            foreach (dynamic r in conn.Query(sql, new { saup = AppGlobals.SaupCd, cd = _fdsJpCd.Trim(), sacd = Scope.Sacd }))
            {
                var d = (IDictionary<string, object>)r;
                // The prices are read straight from the row, so a NULL price reaches FmtPrice as
                // null and shows as blank.
                dgvSalePrice.Rows.Add(S(d, "custcd_060"), S(d, "sangho_030"), FmtPrice(d["boxga_060"]), FmtPrice(d["eaga_060"]));
            }
            // The grid now matches the database, so ConfirmSalePriceDiscard has no pending edits
            // to warn about until the grid is edited again.
            _salePriceDirty = false;  // 로딩 후 변경 플래그 초기화(방금 읽은 상태)
        }

        /// <summary>
        /// Commas are stripped before parsing. "1,234.50" becomes 1234.50 and is shown as
        /// "1,234.5". Text that cannot be parsed is returned unchanged.
        /// </summary>
        private static string FmtPrice(object v)
        {
            if (v == null) return "";
            decimal d;
            return decimal.TryParse(v.ToString().Replace(",", ""), out d) ? d.ToString("#,##0.##") : v.ToString();
        }

        /// <summary>
        /// Lists the buy prices of the current item. The join matches on the item code only, with
        /// no saup filter, so rows from every saup appear.
        /// </summary>
        private void LoadBuyPriceGrid(SqlConnection conn)
        {
            dgvBuyPrice.Rows.Clear();
            string sql = "SELECT w.*, s.sangho_030, j.jpnm_020, j.unit_020, j.danwi_020 " +
                         "FROM WJ070 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_070 AND s.custcd_030=w.custcd_070 " +
                         "LEFT JOIN WJ020 j ON j.jpcd_020=w.jpcd_070 WHERE w.jpcd_070=@cd";
            foreach (dynamic r in conn.Query(sql, new { cd = _fdsJpCd.Trim() }))
            {
                var d = (IDictionary<string, object>)r;
                dgvBuyPrice.Rows.Add(S(d, "custcd_070"), S(d, "sangho_030"), S(d, "jpcd_070"), S(d, "jpnm_020"), S(d, "unit_020"), S(d, "danwi_020"), FormatNumber(S(d, "boxga_070")), FormatNumber(S(d, "eaga_070")));
            }
        }

        /// <summary>
        /// The code and name combos are paired by index, so item i of the name list must describe
        /// item i of the code list. A code that is not in the list leaves the name empty. Both are
        /// first cleared with Text = null: "" keeps the old index under Mono.
        /// </summary>
        private void SetComboByCode(ComboBox cboCd, ComboBox cboNm, string code)
        {
            cboNm.Text = cboCd.Text = null;
            cboCd.Text = code;
            int idx = cboCd.Items.IndexOf(code);
            // The bound check covers a name list shorter than the code list. There, as for an
            // unknown code, the name is left blank while the code text stays as given.
            if (idx >= 0 && idx < cboNm.Items.Count) cboNm.SelectedIndex = idx;
            else cboNm.Text = "";
        }

        /// <summary>
        /// Rounds to two places before formatting, so "1,234.567" becomes "1,234.57". Math.Round on
        /// decimal rounds a midpoint to even, so 1.005 gives "1". Unparseable input, including
        /// null, is returned as given.
        /// </summary>
        private static string FormatKg(string s)
        {
            string t = (s ?? "").Replace(",", "");
            decimal v;
            return decimal.TryParse(t, out v) ? Math.Round(v, 2).ToString("#,##0.##") : s;
        }

        /// <summary>
        /// Two decimals at most and no trailing zeros: "1234.500" becomes "1,234.5" and "12.00"
        /// becomes "12". Null or non-numeric text is returned unchanged.
        /// </summary>
        private string FormatNumber(string s)
        {
            decimal _val;
            return decimal.TryParse(s, out _val) ? _val.ToString("#,##0.##") : s;
        }
    }
}
