/*
 * Fills the form's code/name combo boxes from lookup tables, runs the product search into the grid
 * `dgv`, and saves location codes for checked rows of `dgvLot`. `ProSetCombo` loads `_comboBatch`
 * first; each combo fill then asks the batch for rows by the same SQL text and queries the
 * connection only when the batch has none. Filter combos keep their codes in a list in `Tag`, and
 * `FilterCode` maps the selected index back to that list. Grid selection changes and cell clicks
 * restart a short timer, so only the row the user settles on is loaded. `ProSearch` turns that
 * path off with `_suppressRowLoad` while it refills the grid, then loads the first row itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Data.SqlClient;
using Dapper;
using System.Drawing;

namespace SylaFen
{
    public partial class frmDN00201 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs one UPDATE per checked `dgvLot` row, setting `lot_020` to the row's first cell for
        /// the product code kept in the row's `Tag`.
        /// </summary>
        private void btnLotSave_Click(object sender, EventArgs e)
        {
            try
            {
                using (var con = DbHelper.GetMainConnection())
                {
                    int cnt = 0;

                    foreach (System.Windows.Forms.DataGridViewRow row in dgvLot.Rows)
                    {
                        // A null check cell counts as unchecked, because `?? false` supplies a
                        // value that `Conversions.ToBoolean` can convert.
                        if (Conversions.ToBoolean(row.Cells["chk"].Value ?? false))
                        {
                            string code = row.Cells[0].Value?.ToString()?.Trim();
                            // With no `Tag`, `jpCd` is "", and the UPDATE then targets rows whose
                            // `jpcd_020` is empty.
                            string jpCd = row.Tag?.ToString()?.Trim() ?? "";
                            if (!string.IsNullOrEmpty(code))
                            {
                                con.Execute(@"UPDATE WJ020 SET lot_020=@lot, sys_delete=@u, sys_update=convert(varchar(50),cast(getdate() as datetime),20) WHERE jpcd_020=@jp", new { saup = AppGlobals.SaupCd, lot = code, jp = jpCd, u = AppGlobals.EmpCd });
                                // This counts the statements that were run, not the rows the
                                // database changed, so a code with no matching product still adds
                                // one to the total.
                                cnt += 1;
                            }
                        }
                    }

                    // The count is formatted with grouping, so 1234 shows as "1,234".
                    MessageBox.Show($"{cnt:#,##0} 건 위치 저장 되었습니다.", "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.btnLotSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds two parallel lists: the visible names in `Items`, and a `List&lt;string&gt;` of
        /// codes in `Tag`. Index 0 is a blank entry with code "" in both. For example, rows (A01,
        /// Apple) and (B02, Banana) give Items ["", "Apple", "Banana"] and Tag ["", "A01", "B02"].
        /// Passing a null connection leaves only the blank entry, which is how the dependent
        /// filters are cleared.
        /// </summary>
        private void FillFilterCombo(SqlConnection conn, System.Windows.Forms.ComboBox cbo, string sql, object param = null)
        {
            var codes = new System.Collections.Generic.List<string>() { "" };
            // Wrapping the fill in `BeginUpdate`/`EndUpdate`, with the end call in `finally`,
            // stops the combo redrawing per item and restores drawing even if the query throws.
            cbo.BeginUpdate();
            try
            {
                cbo.Items.Clear();
                cbo.Items.Add("");
                if (conn is not null)
                {
                    var rows = _comboBatch?.Get(sql);
                    if (rows is null)
                        rows = conn.Query(sql, param).AsList();
                    foreach (var row in rows)
                    {
                        // Columns are read by position from the dynamic row, so each query must
                        // return the code first and the name second.
                        var v = ((IDictionary<string, object>)row).Values.ToArray();
                        codes.Add(v[0]?.ToString().Trim() ?? "");
                        cbo.Items.Add(v[1]?.ToString().Trim() ?? "");
                    }
                }
                cbo.Tag = codes;
                // Setting index 0 selects the blank entry, so `FilterCode` returns "" and the
                // filter is off after each refill.
                cbo.SelectedIndex = 0;
            }
            finally
            {
                cbo.EndUpdate();
            }
        }

        /// <summary>
        /// Returns "" when the combo has no code list, nothing is selected (index -1), or the index
        /// is outside the list; otherwise it returns the code at the selected index.
        /// </summary>
        private static string FilterCode(System.Windows.Forms.ComboBox cbo)
        {
            var codes = cbo?.Tag as System.Collections.Generic.List<string>;
            if (codes is null) return "";

            int idx = cbo.SelectedIndex;
            if (idx < 0 || idx >= codes.Count)
                return "";

            return codes[idx];
        }

        /// <summary>
        /// Refills the middle-level filter from the chosen top-level code. The bottom-level filter
        /// is cleared first because its choices depend on the middle level, which is about to
        /// change.
        /// </summary>
        private void LoadFilterJungBunRyu()
        {
            try
            {
                FillFilterCombo(null, cboFSort3, null);
                string sort1 = FilterCode(cboFSort1);
                if (string.IsNullOrEmpty(sort1))
                {
                    FillFilterCombo(null, cboFSort2, null);
                    return;
                }

                using (var con = DbHelper.GetMainConnection())
                {
                    FillFilterCombo(con, cboFSort2, "SELECT code_022,name_022 FROM WJ022 WHERE sort_022=@sort1 ORDER BY name_022", new { sort1 });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.LoadFilterJungBunRyu", ex);
            }
        }

        /// <summary>
        /// The bottom-level filter needs both upper codes; if either is blank, it is left holding
        /// only the blank entry.
        /// </summary>
        private void LoadFilterSoBunRyu()
        {
            try
            {
                string sort1 = FilterCode(cboFSort1);
                string sort2 = FilterCode(cboFSort2);
                if (string.IsNullOrEmpty(sort1) || string.IsNullOrEmpty(sort2))
                {
                    FillFilterCombo(null, cboFSort3, null);
                    return;
                }

                using (var con = DbHelper.GetMainConnection())
                {
                    FillFilterCombo(con, cboFSort3, "SELECT code_023,name_023 FROM WJ023 WHERE sort1_023=@sort1 AND sort2_023=@sort2 ORDER BY name_023", new { sort1, sort2 });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.LoadFilterSoBunRyu", ex);
            }
        }

        /// <summary>
        /// Unlike the filter combos, this edit-side cascade reads the typed or selected `Text` of
        /// `cboDSCD` as the code, and clears both the middle and bottom code/name pairs before
        /// reloading.
        /// </summary>
        private void LoadJungBunRyu()
        {
            try
            {
                cboJSCD.Items.Clear();
                cboJSNM.Items.Clear();
                cboSSCD.Items.Clear();
                cboSSNM.Items.Clear();
                string dsCode = Conversions.ToString(cboDSCD.Text.Trim());
                if (string.IsNullOrEmpty(dsCode))
                    return;

                using (var con = DbHelper.GetMainConnection())
                {
                    FillComboPair(con, cboJSCD, cboJSNM, "SELECT code_022,name_022 FROM WJ022 WHERE sort_022=@sort1 ORDER BY name_022", new { sort1 = dsCode });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.LoadJungBunRyu", ex);
            }
        }

        /// <summary>
        /// Clears the bottom-level pair and reloads it only when both the top and middle code texts
        /// are non-blank.
        /// </summary>
        private void LoadSoBunRyu()
        {
            try
            {
                cboSSCD.Items.Clear();
                cboSSNM.Items.Clear();
                string dsCode = Conversions.ToString(cboDSCD.Text.Trim());
                string jsCode = Conversions.ToString(cboJSCD.Text.Trim());
                if (string.IsNullOrEmpty(dsCode) || string.IsNullOrEmpty(jsCode))
                    return;

                using (var con = DbHelper.GetMainConnection())
                {
                    FillComboPair(con, cboSSCD, cboSSNM, "SELECT code_023,name_023 FROM WJ023 WHERE sort1_023=@sort1 AND sort2_023=@sort2 ORDER BY name_023", new { sort1 = dsCode, sort2 = jsCode });
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.LoadSoBunRyu", ex);
            }
        }

        /// <summary>
        /// Sets up a 150 ms debounce: every selection change restarts the timer. Holding an arrow
        /// key therefore loads only the row where the selection stops.
        /// </summary>
        private void WireGridRowNav()
        {
            _rowLoadTimer = new System.Windows.Forms.Timer() { Interval = 150 };
            _rowLoadTimer.Tick += (s, e) =>
            {
                // Stopping inside `Tick` makes the timer fire once per schedule instead of
                // repeating every 150 ms.
                _rowLoadTimer.Stop();
                LoadCurrentRow();
            };
            // 방향키/Home/End/PageUp 로 이동해도 선택이 바뀌면 호출됨
            dgv.SelectionChanged += (s, e) =>
            {
                ScheduleRowLoad();
            };
        }

        private void ScheduleRowLoad()
        {
            // Nothing is scheduled while `ProSearch` refills the grid, or before `WireGridRowNav`
            // has created the timer.
            if (_suppressRowLoad || _rowLoadTimer is null)
                return;
            // Stop then Start resets the countdown, so a burst of calls within 150 ms leads to a
            // single load.
            _rowLoadTimer.Stop();
            _rowLoadTimer.Start();
        }

        /// <summary>
        /// Reads the product code from the `jpcd` column of the current row, stores it trimmed in
        /// `_fdsJpCd`, then calls `ProSearchPumMok`. It returns early for no row, the new-row
        /// placeholder, a missing column or a blank code.
        /// </summary>
        private void LoadCurrentRow()
        {
            try
            {
                var row = dgv.CurrentRow;
                if (row is null || row.Index < 0 || row.IsNewRow)
                    return;
                if (!dgv.Columns.Contains("jpcd"))
                    return;

                string jp = row.Cells["jpcd"].Value?.ToString();
                if (string.IsNullOrWhiteSpace(jp))
                    return;

                _fdsJpCd = jp.Trim();
                ProSearchPumMok();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.LoadCurrentRow", ex);
            }
        }

        // 아무 셀이나 클릭해도 그 행의 데이터를 자동으로 불러옴
        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is a header click. Clicking the already-current cell does not
            // change the selection, so this handler schedules the load itself; the timer merges it
            // with any `SelectionChanged` call.
            if (e.RowIndex < 0)
                return;
            ScheduleRowLoad();
        }

        /// <summary>
        /// Fixed-list combos are filled with `AddRange`, which appends without clearing.
        /// `cboStopGb` defaults to index 1 ("거래"), so the first search filters on that value.
        /// </summary>
        private void ProSetCombo()
        {
            try
            {
                cboSilsa.Items.AddRange(new string[] { "실사", "미실사" });
                cboVat.Items.AddRange(new string[] { "과세", "면세" });
                cboStop.Items.AddRange(new string[] { "", "거래", "중단" });
                cboStopGb.Items.AddRange(new string[] { "", "거래", "중단" });
                cboStopGb.SelectedIndex = 1;
                cboDanGb.Items.AddRange(new string[] { "B", "C", "D", "E", "F", "G", "H" });
                cboDanGb.SelectedIndex = 0;

                string oroSql = "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
                string dsSql = "SELECT code_021,name_021 FROM WJ021 WHERE saup_021=@saup ORDER BY name_021,code_021";
                string lotSql = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L' ORDER BY name_010";
                string fdsSql = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L1' ORDER BY name_010";
                string suGbSql = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='E'";
                string keepSql = "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='T'";
                string sopSql = "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
                string pmkSql = "SELECT code_0211,name_0211 FROM WJ0211 ORDER BY name_0211,code_0211";
                using (var con = DbHelper.GetMainConnection())
                {
                    // The SQL strings serve as keys: each fill below passes the identical string
                    // to `_comboBatch.Get`. All eight are preloaded with one `@saup` parameter
                    // object, including two queries that do not reference it.
                    _comboBatch = ComboBatch.Load(con, new[] { oroSql, dsSql, lotSql, fdsSql, suGbSql, keepSql, sopSql, pmkSql }, new { saup = AppGlobals.SaupCd });

                    cboSearchOrGb.Items.Clear();
                    // The blank entry is added before the append call so it sits at index 0 above
                    // the supplier names.
                    cboSearchOrGb.Items.Add("");
                    FillComboSingleAppend(con, cboSearchOrGb, oroSql, new { saup = AppGlobals.SaupCd });
                    cboSearchOrGb.SelectedIndex = 0;

                    FillComboPair(con, cboDSCD, cboDSNM, dsSql, new { saup = AppGlobals.SaupCd });
                    FillComboPair(con, cboSCD1, cboSNm1, dsSql, new { saup = AppGlobals.SaupCd });

                    FillFilterCombo(con, cboFDsLot, fdsSql, new { saup = AppGlobals.SaupCd });
                    FillFilterCombo(con, cboFLot, lotSql, new { saup = AppGlobals.SaupCd });
                    FillFilterCombo(con, cboFSort1, dsSql, new { saup = AppGlobals.SaupCd });

                    FillComboPair(con, cboLotCd, cboLotNm, lotSql, new { saup = AppGlobals.SaupCd });
                    // The blank is appended after the fill, to both combos, so it comes last and
                    // the code and name lists stay aligned by index.
                    cboLotCd.Items.Add("");
                    cboLotNm.Items.Add("");
                    FillComboPair(con, cboSearchLotCd, cboSearchLotNm, lotSql, new { saup = AppGlobals.SaupCd });
                    FillComboPair(con, cboSearchLotCd1, cboSearchLotNm1, lotSql, new { saup = AppGlobals.SaupCd });
                    FillComboPair(con, cboSearchLotCd2, cboSearchLotNm2, lotSql, new { saup = AppGlobals.SaupCd });

                    FillComboPair(con, cboDsLotCd, cboDsLotNm, fdsSql, new { saup = AppGlobals.SaupCd });
                    cboDsLotCd.Items.Add("");
                    cboDsLotNm.Items.Add("");
                    FillComboPair(con, cboSvDsCd, cboSvDsNm, fdsSql, new { saup = AppGlobals.SaupCd });

                    FillComboPair(con, cboSuGbCd, cboSuGbNm, suGbSql, new { saup = AppGlobals.SaupCd });
                    FillComboSingle(con, cboKeepway1, keepSql, new { saup = AppGlobals.SaupCd });
                    FillComboSingle(con, cboOrGb, sopSql);
                    FillComboPair(con, cboPCD1, cboPNm1, pmkSql);
                    FillComboPair(con, cboPCd2, cboPNm2, pmkSql);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.ProSetCombo", ex);
            }
        }

        /// <summary>
        /// Keeps the two combos index-aligned: the code at position i in `cboCd` belongs to the
        /// name at position i in `cboNm`. `conn` is used only when the batch has no rows for `sql`.
        /// </summary>
        private void FillComboPair(SqlConnection conn, System.Windows.Forms.ComboBox cboCd, System.Windows.Forms.ComboBox cboNm, string sql, object param = null)
        {
            cboCd.Items.Clear();
            cboNm.Items.Clear();
            var rows = _comboBatch?.Get(sql);
            if (rows is null)
                rows = conn.Query(sql, param).AsList();
            foreach (var row in rows)
            {
                var v = ((IDictionary<string, object>)row).Values.ToArray();
                cboCd.Items.Add(v[0]?.ToString().Trim() ?? "");
                cboNm.Items.Add(v[1]?.ToString().Trim() ?? "");
            }
        }
        private void FillComboSingle(SqlConnection conn, System.Windows.Forms.ComboBox cbo, string sql, object param = null)
        {
            cbo.Items.Clear();
            FillComboSingleAppend(conn, cbo, sql, param);
        }

        /// <summary>
        /// Adds only the first column of each row; the `break` leaves the inner loop after one
        /// value. The fallback `Query&lt;string&gt;` likewise maps the first column. Existing items
        /// are kept, which lets callers add a leading blank first.
        /// </summary>
        private void FillComboSingleAppend(SqlConnection conn, System.Windows.Forms.ComboBox cbo, string sql, object param = null)
        {
            var rows = _comboBatch?.Get(sql);
            if (rows is not null)
            {
                foreach (var row in rows)
                {
                    foreach (var v in ((IDictionary<string, object>)row).Values)
                    {
                        cbo.Items.Add(v is not null ? v.ToString().Trim() : "");
                        break;
                    }
                }
                return;
            }
            foreach (string item in conn.Query<string>(sql, param))
                cbo.Items.Add(item?.Trim() ?? "");
        }

        public void ProSearch()
        {
            try
            {
                // Suppression is set before `Rows.Clear` and `Rows.Add`, because those change the
                // selection and would otherwise schedule row loads. The `finally` block clears it
                // again.
                _suppressRowLoad = true;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Visible = false;
                dgv.Rows.Clear();
                lblStatus.Text = "";

                using (var con = DbHelper.GetMainConnection())
                {
                    string searchNames = txtSearchNm.Text.Trim();

                    // ★ 검색어가 있으면 TOP 200 제한 없이 전체 검색
                    string topClause = string.IsNullOrEmpty(searchNames) ? "TOP 200 " : "";

                    // `WHERE 1=1` lets every optional condition below be appended with a leading "
                    // AND".
                    string sql = "SELECT " + topClause + "jpcd_020, jpnm_020, yakname_020, carname_020, unit_020, danwi_020, cnt_020, boxgaa_020, boxgab_020, boxgac_020, boxgad_020, boxgae_020, boxgaf_020, boxgag_020, boxgah_020, eagaa_020, eagab_020, eagac_020, eagad_020, eagae_020, eagaf_020, eagag_020, eagah_020, saup_020, custcd_020, sort1_020, stop_020 FROM WJ020 WHERE 1=1 ";

                    var p = new DynamicParameters();
                    p.Add("saup", AppGlobals.SaupCd);

                    if (!string.IsNullOrEmpty(searchNames))
                    {
                        sql += " AND (jpcd_020 LIKE @s OR jpnm_020 LIKE @s) ";
                        // The term is wrapped in wildcards and matched against both code and name,
                        // so "abc" becomes "%abc%".
                        p.Add("s", "%" + searchNames + "%");
                    }
                    if (!string.IsNullOrEmpty(txtCustCd.Text.Trim()))
                    {
                        sql += " AND custcd_020 = @cust";
                        p.Add("cust", txtCustCd.Text.Trim());
                    }
                    // This filter uses the displayed text of `cboSCD1`, while the filters below
                    // use codes mapped through `FilterCode`. When both this and `cboFSort1` are
                    // set, both `sort1_020` conditions apply.
                    if (!string.IsNullOrEmpty(cboSCD1.Text.Trim()))
                    {
                        sql += " AND sort1_020 = @s1";
                        p.Add("s1", cboSCD1.Text.Trim());
                    }

                    string vFdsLot = FilterCode(cboFDsLot);
                    if (!string.IsNullOrEmpty(vFdsLot))
                    {
                        sql += " AND dslot_020 = @fdslot";
                        p.Add("fdslot", vFdsLot);
                    }

                    string vFlot = FilterCode(cboFLot);
                    if (!string.IsNullOrEmpty(vFlot))
                    {
                        sql += " AND lot_020 = @flot";
                        p.Add("flot", vFlot);
                    }
                    string vFs1 = FilterCode(cboFSort1);
                    if (!string.IsNullOrEmpty(vFs1))
                    {
                        sql += " AND sort1_020 = @fs1";
                        p.Add("fs1", vFs1);
                    }
                    string vFs2 = FilterCode(cboFSort2);
                    if (!string.IsNullOrEmpty(vFs2))
                    {
                        sql += " AND sort2_020 = @fs2";
                        p.Add("fs2", vFs2);
                    }
                    string vFs3 = FilterCode(cboFSort3);
                    if (!string.IsNullOrEmpty(vFs3))
                    {
                        sql += " AND sort3_020 = @fs3";
                        p.Add("fs3", vFs3);
                    }

                    if (!string.IsNullOrEmpty(cboStopGb.Text.Trim()))
                    {
                        sql += " AND stop_020 = @stop";
                        p.Add("stop", cboStopGb.Text.Trim());
                    }

                    // 공급업체
                    if (!string.IsNullOrEmpty(cboSearchOrGb.Text.Trim()))
                    {
                        sql += " AND orgb_020 = @orgb";
                        p.Add("orgb", cboSearchOrGb.Text.Trim());
                    }

                    sql += optSortCode.Checked ? " ORDER BY jpcd_020 ASC" : " ORDER BY jpnm_020 ASC";

                    var res = con.Query(sql, p);
                    int cnt = 0;

                    foreach (var r in res)
                    {
                        var d = (IDictionary<string, object>)r;

                        // Values are passed by position and must follow the grid's column order.
                        // The count and price fields go through `FormatNumber`.
                        int i = dgv.Rows.Add(S(d, "jpcd_020"), S(d, "jpnm_020"), S(d, "yakname_020"), S(d, "carname_020"), S(d, "unit_020"), S(d, "danwi_020"),
                                              FormatNumber(S(d, "cnt_020")), FormatNumber(S(d, "boxgaa_020")), FormatNumber(S(d, "boxgab_020")),
                                              FormatNumber(S(d, "boxgac_020")), FormatNumber(S(d, "boxgad_020")), FormatNumber(S(d, "boxgae_020")),
                                              FormatNumber(S(d, "boxgaf_020")), FormatNumber(S(d, "boxgag_020")), FormatNumber(S(d, "boxgah_020")),
                                              FormatNumber(S(d, "eagaa_020")), FormatNumber(S(d, "eagab_020")), FormatNumber(S(d, "eagac_020")),
                                              FormatNumber(S(d, "eagad_020")), FormatNumber(S(d, "eagae_020")), FormatNumber(S(d, "eagaf_020")),
                                              FormatNumber(S(d, "eagag_020")), FormatNumber(S(d, "eagah_020")));

                        // The row `Tag` keeps the product code; `btnLotSave_Click` reads the same
                        // kind of `Tag` from `dgvLot` rows.
                        dgv.Rows[i].Tag = S(d, "jpcd_020");
                        if (S(d, "stop_020") == "중단")
                            dgv.Rows[i].DefaultCellStyle.ForeColor = Color.Red;
                        cnt += 1;
                    }

                    lblStatus.Text = $"DataCount : {cnt:#,##0}";
                }

                // The first row is loaded only when `ConfirmSalePriceDiscard` returns true. It is
                // selected and loaded directly here, because row loads are still suppressed and
                // the timer would not fire.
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
                ErrorLogger.Log("frmDN00201.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.Visible = true;
                dgv.ResumeLayout();
                _suppressRowLoad = false;
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Returns "" when the key is absent. A present key with a null value gives null, since
        /// `?.` stops before `Trim`.
        /// </summary>
        private static string S(IDictionary<string, object> d, string key)
        {
            return d.ContainsKey(key) ? d[key]?.ToString().Trim() : "";
        }
    }
}
