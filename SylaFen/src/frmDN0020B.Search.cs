/*
 * Loads product records from WJ020 into a list grid and a detail panel. ProSearch builds a
 * filtered query from the search controls and fills dgv. If rows come back and
 * ConfirmSalePriceDiscard allows it, ProSearch selects row 0, stores its code in _fdsJpCd and
 * calls ProSearchPumMok. ProSearchPumMok reads that one product with its joined customer names,
 * fills the detail controls and cascades the sort combos, then loads the sale and buy price grids
 * on the same connection. S, FormatNumber and FmtPrice turn raw values into trimmed or
 * thousands-grouped strings, and _salePriceDirty is cleared whenever the sale grid reloads.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN0020B : Form
    {
        /// <summary>
        /// Code and name are taken by position from each row, so the query's first two columns must
        /// be code then name, and a row with fewer than two columns throws. Nulls become "", and
        /// each pair lands at the same index in both combos, which is what SetComboByCode relies
        /// on.
        /// </summary>
        private void FillComboPair(SqlConnection conn, ComboBox cboCd, ComboBox cboNm, string sql, object param = null)
        {
            cboCd.Items.Clear();
            cboNm.Items.Clear();
            foreach (IDictionary<string, object> row in conn.Query(sql, param))
            {
                object[] values = row.Values.ToArray();
                cboCd.Items.Add(values[0]?.ToString().Trim() ?? "");
                cboNm.Items.Add(values[1]?.ToString().Trim() ?? "");
            }
        }

        /// <summary>
        /// Reads only the first column of each row as a string and trims it.
        /// </summary>
        private void FillComboSingle(SqlConnection conn, ComboBox cbo, string sql, object param = null)
        {
            cbo.Items.Clear();
            foreach (string value in conn.Query<string>(sql, param))
            {
                cbo.Items.Add(value?.Trim());
            }
        }

        public void ProSearch()
        {
            try
            {
                // The grid is hidden and its layout suspended while rows are added in bulk; the
                // finally block restores both, even after an error.
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Visible = false;
                dgv.Rows.Clear();
                lblStatus.Text = "";

                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    string searchNm = txtSearchNm.Text.Trim();
                    // The 200-row cap applies only when the name box is empty; with search text,
                    // every match is returned.
                    string top = string.IsNullOrEmpty(searchNm) ? "TOP 200 " : "";
                    // WHERE 1=1 lets every optional filter below be appended uniformly with AND.
                    string sql = "SELECT " + top + "jpcd_020, jpnm_020, yakname_020, carname_020, unit_020, danwi_020, cnt_020, boxgaa_020, boxgab_020, boxgac_020, boxgad_020, boxgae_020, boxgaf_020, boxgag_020, boxgah_020, eagaa_020, eagab_020, eagac_020, eagad_020, eagae_020, eagaf_020, eagag_020, eagah_020, saup_020, custcd_020, sort1_020, stop_020, orgb_020 FROM WJ020 WHERE 1=1 ";

                    DynamicParameters prm = new DynamicParameters();
                    prm.Add("saup", AppGlobals.SaupCd);

                    if (!string.IsNullOrEmpty(searchNm))
                    {
                        // One parameter matches either code or name as a substring, e.g. "ab"
                        // becomes "%ab%" and finds "xabz" in either column.
                        sql += " AND (jpcd_020 LIKE @s OR jpnm_020 LIKE @s) ";
                        prm.Add("s", "%" + searchNm + "%");
                    }
                    // Each filter is skipped when its control is blank after trimming, and its
                    // value is bound as a parameter rather than concatenated.
                    if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))
                    {
                        sql += " AND custcd_020 = @cust";
                        prm.Add("cust", txtCustCd.Text.Trim());
                    }
                    if (!string.IsNullOrEmpty(cboSCD1.Text.Trim()))
                    {
                        sql += " AND sort1_020 = @s1";
                        prm.Add("s1", cboSCD1.Text.Trim());
                    }
                    if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
                    {
                        sql += " AND stop_020 = @stop";
                        prm.Add("stop", cboStopGb.Text.Trim());
                    }
                    if (!string.IsNullOrEmpty(cboSearchOrGb.Text.Trim()))
                    {
                        sql += " AND orgb_020 = @orgb";
                        prm.Add("orgb", cboSearchOrGb.Text.Trim());
                    }
                    sql += optSortCode.Checked ? " ORDER BY jpcd_020 ASC" : " ORDER BY jpnm_020 ASC";

                    IEnumerable<dynamic> rows = conn.Query(sql, prm);
                    int count = 0;
                    foreach (IDictionary<string, object> r in rows)
                    {
                        // These 24 values must follow the grid's column order: six text columns,
                        // the box count, eight box prices, eight each prices, then orgb. saup,
                        // custcd, sort1 and stop are selected but not shown.
                        int idx = dgv.Rows.Add(new object[]
                        {
                            S(r, "jpcd_020"), S(r, "jpnm_020"), S(r, "yakname_020"), S(r, "carname_020"),
                            S(r, "unit_020"), S(r, "danwi_020"), FormatNumber(S(r, "cnt_020")),
                            FormatNumber(S(r, "boxgaa_020")), FormatNumber(S(r, "boxgab_020")), FormatNumber(S(r, "boxgac_020")), FormatNumber(S(r, "boxgad_020")),
                            FormatNumber(S(r, "boxgae_020")), FormatNumber(S(r, "boxgaf_020")), FormatNumber(S(r, "boxgag_020")), FormatNumber(S(r, "boxgah_020")),
                            FormatNumber(S(r, "eagaa_020")), FormatNumber(S(r, "eagab_020")), FormatNumber(S(r, "eagac_020")), FormatNumber(S(r, "eagad_020")),
                            FormatNumber(S(r, "eagae_020")), FormatNumber(S(r, "eagaf_020")), FormatNumber(S(r, "eagag_020")), FormatNumber(S(r, "eagah_020")),
                            S(r, "orgb_020")
                        });
                        // The row's Tag keeps the product code, which is later read into _fdsJpCd
                        // to drive the detail load.
                        dgv.Rows[idx].Tag = S(r, "jpcd_020");
                        // Rows whose stop value equals "중단" are drawn in red; any other value
                        // keeps the default colour.
                        if (S(r, "stop_020") == "중단")
                        {
                            dgv.Rows[idx].DefaultCellStyle.ForeColor = Color.Red;
                        }
                        count++;
                    }
                    // The count uses thousands grouping, e.g. 1234 rows shows "DataCount : 1,234".
                    lblStatus.Text = $"DataCount : {count:#,##0}";
                }

                // The first row is loaded into the detail panel only if the user accepts
                // discarding unsaved sale-price edits; otherwise the panel keeps the previous
                // product. The dirty flag is cleared before ProSearchPumMok, which asks the same
                // confirmation again at its start.
                if (dgv.Rows.Count > 0 && ConfirmSalePriceDiscard("다른 상품으로 이동"))
                {
                    _salePriceDirty = false;
                    dgv.ClearSelection();
                    dgv.Rows[0].Selected = true;
                    dgv.CurrentCell = dgv.Rows[0].Cells[0];
                    _fdsJpCd = dgv.Rows[0].Tag?.ToString();
                    ProSearchPumMok();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown in a message box; the finally block still restores
                // the grid and cursor.
                ErrorLogger.Log("frmDN0020B.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.Visible = true;
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A missing key returns "", but a present key with a null value returns null, since the ?.
        /// chain skips ToString and Trim.
        /// </summary>
        private static string S(IDictionary<string, object> d, string key)
        {
            if (d.ContainsKey(key))
            {
                return d[key]?.ToString().Trim();
            }
            return "";
        }

        public void ProSearchPumMok()
        {
            // Returning here leaves every field untouched when the user declines.
            if (!ConfirmSalePriceDiscard("다른 상품으로 이동"))
            {
                return;
            }
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    string sql = "SELECT j.*,        cust.sangho_030 AS _custnm,        made.sangho_030 AS _madenm   FROM WJ020 j   LEFT JOIN WJ030 cust ON cust.custcd_030 = j.custcd_020   LEFT JOIN WJ030 made ON made.custcd_030 = j.madecust_020  WHERE j.jpcd_020 = @cd";
                    // The code is trimmed before binding. A null _fdsJpCd throws here and ends in
                    // the catch below, which only logs.
                    object row = conn.QueryFirstOrDefault(sql, new { cd = _fdsJpCd.Trim() });
                    if (row == null)
                    {
                        // An unknown code clears the detail fields instead of leaving the previous
                        // product shown.
                        ClearAllFields(true);
                        return;
                    }
                    IDictionary<string, object> d = (IDictionary<string, object>)row;

                    txtJpCd.Text = S(d, "jpcd_020");
                    // The validity result is kept in _codeInvalid and also used below to override
                    // the stop combo.
                    _codeInvalid = !CodeInputRule.IsValid(txtJpCd.Text);
                    txtJPNM.Text = S(d, "jpnm_020");
                    txtYakName.Text = S(d, "yakname_020");
                    txtCarName.Text = S(d, "carname_020");
                    txtUNIT.Text = S(d, "unit_020");
                    txtDANWI.Text = S(d, "danwi_020");
                    txtBOXCNT.Text = FormatNumber(S(d, "cnt_020"));
                    txtKG.Text = FormatNumber(S(d, "kg_020"));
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
                    // An invalid code forces the stop value to "중단", whatever the stored column
                    // holds.
                    cboStop.Text = _codeInvalid ? "중단" : S(d, "stop_020");
                    cboOrGb.Text = S(d, "orgb_020");
                    // Only the exact value "발행" selects index 0; anything else, empty included,
                    // selects index 1.
                    cboLabel.SelectedIndex = S(d, "label_020") == "발행" ? 0 : 1;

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

                    txtSuYul.Text = S(d, "suyul_020");
                    txtPoint.Text = S(d, "point_020");
                    txtANCNT.Text = FormatNumber(S(d, "ancnt_020"));
                    // Any value that Val reads as non-zero ticks the box; zero or an unparsable
                    // value leaves it clear.
                    chkGong.Checked = Val(S(d, "chkgong_020")) != 0d;
                    chkChange.Checked = Val(S(d, "chkchange_020")) != 0d;
                    mskStYmd.Text = S(d, "stymd_020");
                    mskEdYmd.Text = S(d, "edymd_020");
                    mskdealStYmd.Text = S(d, "dealstymd_020");
                    mskdealEdYmd.Text = S(d, "dealedymd_020");
                    txtLastYmd.Text = S(d, "lastymd_020");
                    txtSortJpCd.Text = S(d, "sortjpcd_020");

                    // Order matters here: sort2 is selected only after LoadJungBunRyu runs, and
                    // sort3 only after LoadSoBunRyu. SetComboByCode matches against whatever items
                    // the code combo holds at that moment, so reordering these lines changes which
                    // codes can be found.
                    SetComboByCode(cboDSCD, cboDSNM, S(d, "sort1_020"));
                    LoadJungBunRyu();
                    SetComboByCode(cboJSCD, cboJSNM, S(d, "sort2_020"));
                    LoadSoBunRyu();
                    SetComboByCode(cboSSCD, cboSSNM, S(d, "sort3_020"));
                    SetComboByCode(cboSuGbCd, cboSuGbNm, S(d, "sugb_020"));
                    SetComboByCode(cboLotCd, cboLotNm, S(d, "lot_020"));
                    SetComboByCode(cboPCd2, cboPNm2, S(d, "sort11_020"));

                    // These names come from the LEFT JOINs and stay empty when no WJ030 row
                    // matches.
                    txtCust.Text = S(d, "_custnm");
                    txtMadeCust.Text = S(d, "_madenm");
                    txtCode1.Text = S(d, "custcd1_020");
                    txtCust1.Text = "";
                    string code1 = txtCode1.Text.Trim();
                    if (!string.IsNullOrEmpty(code1))
                    {
                        try
                        {
                            // This lookup uses a fixed saup of '0001' rather than
                            // AppGlobals.SaupCd. Any failure is swallowed and leaves txtCust1
                            // empty.
                            txtCust1.Text = (conn.QueryFirstOrDefault<string>("SELECT sangho_030 FROM WJ030 WHERE saup_030='0001' AND custcd_030=@cd", new { cd = code1 }) ?? "").Trim();
                        }
                        catch
                        {
                        }
                    }

                    SetComboByCode(cboDsLotCd, cboDsLotNm, S(d, "dslot_020"));
                    // The price grids reuse the open connection, so they must run inside this
                    // using block.
                    LoadSalePriceGrid(conn);
                    LoadBuyPriceGrid(conn);
                    RecalcRatesOnLoad();
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged, with no message, and the fields may be left partly
                // filled.
                ErrorLogger.Log("frmDN0020B.ProSearchPumMok", ex);
            }
        }

        /// <summary>
        /// Only customers whose WJ030 type is one of the two listed values appear. Because the
        /// WHERE tests the joined table, price rows with no matching customer are dropped despite
        /// the LEFT JOIN.
        /// </summary>
        private void LoadSalePriceGrid(SqlConnection conn)
        {
            dgvSalePrice.Rows.Clear();
            string sql = "SELECT w.custcd_060, s.sangho_030, w.boxga_060, w.eaga_060 FROM WJ060 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_060 AND s.custcd_030=w.custcd_060 WHERE w.saup_060=@saup AND w.jpcd_060=@cd   AND (s.custgb_030 = '매출처' OR s.custgb_030 = '매출입') ORDER BY w.custcd_060";
            foreach (IDictionary<string, object> r in conn.Query(sql, new { saup = AppGlobals.SaupCd, cd = _fdsJpCd.Trim() }))
            {
                dgvSalePrice.Rows.Add(new object[] { S(r, "custcd_060"), S(r, "sangho_030"), FmtPrice(r["boxga_060"]), FmtPrice(r["eaga_060"]) });
            }
            // The grid now matches the database, so there are no pending sale-price edits to
            // confirm.
            _salePriceDirty = false;
        }

        /// <summary>
        /// Commas are stripped before parsing so an already formatted "1,200" still parses; 1200.50
        /// gives "1,200.5". Null gives "", and non-numeric text is returned unchanged.
        /// </summary>
        private static string FmtPrice(object v)
        {
            if (v == null)
            {
                return "";
            }
            decimal value;
            if (decimal.TryParse(v.ToString().Replace(",", ""), out value))
            {
                return value.ToString("#,##0.##");
            }
            return v.ToString();
        }

        /// <summary>
        /// Rows are filtered by product code only; saup is used just to join customer names, so
        /// prices from every saup are listed.
        /// </summary>
        private void LoadBuyPriceGrid(SqlConnection conn)
        {
            dgvBuyPrice.Rows.Clear();
            string sql = "SELECT w.*, s.sangho_030, j.jpnm_020, j.unit_020, j.danwi_020 FROM WJ070 w LEFT JOIN WJ030 s ON s.saup_030=w.saup_070 AND s.custcd_030=w.custcd_070 LEFT JOIN WJ020 j ON j.jpcd_020=w.jpcd_070 WHERE w.jpcd_070=@cd";
            foreach (IDictionary<string, object> r in conn.Query(sql, new { cd = _fdsJpCd.Trim() }))
            {
                dgvBuyPrice.Rows.Add(new object[]
                {
                    S(r, "custcd_070"), S(r, "sangho_030"), S(r, "jpcd_070"), S(r, "jpnm_020"),
                    S(r, "unit_020"), S(r, "danwi_020"), FormatNumber(S(r, "boxga_070")), FormatNumber(S(r, "eaga_070"))
                });
            }
        }

        /// <summary>
        /// Selection is matched by position, so code and name combos must be filled in the same
        /// order, as FillComboPair does. An unknown code keeps its text in the code box and blanks
        /// the name. Both are first cleared with Text = null: "" keeps the old index under Mono.
        /// </summary>
        private void SetComboByCode(ComboBox cboCd, ComboBox cboNm, string code)
        {
            cboNm.Text = cboCd.Text = null;
            cboCd.Text = code;
            // IndexOf compares by string equality against the trimmed items FillComboPair added,
            // so the code must be trimmed too; S already does this. For example, "A01" found at
            // index 3 selects name index 3.
            int idx = cboCd.Items.IndexOf(code);
            // The bound check keeps a shorter name list from throwing when the two combos differ
            // in length.
            if (idx >= 0 && idx < cboNm.Items.Count)
            {
                cboNm.SelectedIndex = idx;
                return;
            }
            cboNm.Text = "";
        }

        /// <summary>
        /// Parses with the current culture and groups thousands with up to two decimals, e.g.
        /// "1234.500" gives "1,234.5". Null, empty or non-numeric input is returned unchanged.
        /// </summary>
        private string FormatNumber(string s)
        {
            decimal value;
            if (decimal.TryParse(s, out value))
            {
                return value.ToString("#,##0.##");
            }
            return s;
        }
    } // end of frmDN0020B

}
