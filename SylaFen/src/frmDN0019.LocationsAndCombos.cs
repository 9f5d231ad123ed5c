/*
 * Edits two columns of WJ020 through the grids dgvOrder (dslot_020) and dgvLot (lot_020), and
 * fills the form's combo boxes. Products enter a grid through an Enter-key search or, for dgvLot,
 * a lot filter query. A row's Tag holds its pending new code; saving writes each row with a
 * non-null Tag in one transaction and then clears Tag. ProSetCombo loads the lookup rows once into
 * _comboBatch, which the Fill methods read by SQL text before they query. Filter combos keep their
 * codes in Tag for FilterCode, the classification levels cascade, and selection on dgv is
 * debounced by a 150 ms timer.
 */
namespace SylaFen
{
    using Dapper;
    using Microsoft.Data.SqlClient;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public partial class frmDN0019 : Form
    {
        /// <summary>
        /// Enter in txtDsJp resolves the keyword to one product through JepumSearchHelper and adds
        /// it to dgvOrder with its current dslot_020 name. A product already in the grid is only
        /// focused, not added twice.
        /// </summary>
        private void txtDsJp_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) { return; }
            // Suppressing the key press keeps Enter from reaching the text box once the handler
            // has dealt with it.
            e.SuppressKeyPress = true;

            var keyword = txtDsJp.Text.Trim();
            if (keyword.Length == 0) return;
            try
            {
                var result = JepumSearchHelper.Search(keyword, "", "", "", "전체", "", this, false);
                // A null result ends the handler and leaves the grid unchanged.
                if (result == null) { return; }
                var jpCd = result.JpCd;

                // Codes are compared trimmed and case-insensitively, so " ab1" in the grid matches
                // "AB1" from the search. The matching row gets the current cell, and the box text
                // is selected for the next entry.
                foreach (DataGridViewRow row in dgvOrder.Rows)
                {
                    var exist = (row.Cells["jpcd"].Value?.ToString() ?? "").Trim();
                    if (string.Equals(exist, jpCd, StringComparison.OrdinalIgnoreCase))
                    {
                        dgvOrder.CurrentCell = row.Cells["jpnm"];
                        txtDsJp.SelectAll();
                        return;
                    }
                }

                // Stays empty when the dslot_020 column is missing. The LEFT JOIN yields '' for a
                // code that has no 'L1' entry, and a product with no WJ020 row gives null, which
                // ?? turns into "".
                var curDs = "";
                using (var conn = DbHelper.GetMainConnection())
                {
                    if (HasDsLotColumn(conn))
                    {
                        curDs = conn.ExecuteScalar<string>(
                            "SELECT ISNULL(w.name_010,'') FROM WJ020 j LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L1' AND w.code_010=j.dslot_020 WHERE j.jpcd_020=@jp",
                            new { saup = AppGlobals.SaupCd, jp = jpCd }) ?? "";
                    }
                }

                // Cells fill in column order: code, name, current name, an empty new-value cell,
                // then true. With Tag null, btnDsSave does not count the row as changed until a
                // new code is put in Tag.
                var newRowIdx = dgvOrder.Rows.Add(jpCd, result.JpNm, curDs.Trim(), "", true);
                dgvOrder.Rows[newRowIdx].Tag = null;
                dgvOrder.CurrentCell = dgvOrder.Rows[newRowIdx].Cells["jpnm"];
                txtDsJp.Clear();
                txtDsJp.Focus();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.txtDsJp", ex);
                MessageBox.Show("상품 추가 오류: " + ex.Message, "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Saves each dgvOrder row whose Tag holds a new code to dslot_020, after a count check and
        /// a Yes/No confirmation.
        /// </summary>
        private void btnDsSave_Click(object sender, EventArgs e)
        {
            var changed = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in dgvOrder.Rows)
            {
                if (row.Tag != null) { changed.Add(row); }
            }

            if (changed.Count == 0)
            {
                MessageBox.Show("변경 담당구역을 지정한 상품이 없습니다." + Environment.NewLine +
                    "상품을 선택하고 [일괄세팅] 으로 변경 담당구역을 넣으세요.",
                    "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The count is shown with group separators, so 1234 rows appears as "1,234".
            if (MessageBox.Show($"{changed.Count:#,##0} 건의 담당구역을 변경 담당구역으로 저장 하겠습니까?", "담당구역",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Checked again on the save connection. Without the column nothing is written,
                    // and the grid keeps its pending values.
                    if (!HasDsLotColumn(conn))
                    {
                        MessageBox.Show("담당구역(dslot_020) 칼럼이 DB 에 없어 저장할 수 없습니다.",
                            "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // All updates share one transaction. If any Execute throws, Commit is never
                    // reached and disposing the uncommitted transaction rolls back the earlier
                    // updates, so none of the batch is applied.
                    using (var tran = conn.BeginTransaction())
                    {
                        foreach (var row in changed)
                        {
                            // The trimmed Tag becomes dslot_020, sys_delete gets AppGlobals.EmpCd,
                            // and sys_update gets the server time as text. Every WJ020 row with
                            // that jpcd_020 is updated.
                            conn.Execute(
                                "UPDATE WJ020 SET dslot_020=@ds, sys_delete=@u, sys_update=convert(varchar(50),cast(getdate() as datetime),20) WHERE jpcd_020=@jp",
                                new
                                {
                                    ds = row.Tag.ToString().Trim(),
                                    u = AppGlobals.EmpCd,
                                    jp = (row.Cells["jpcd"].Value?.ToString() ?? "").Trim()
                                }, tran);
                        }

                        tran.Commit();
                    }
                }

                // The grid changes only after Commit succeeds. The shown new name moves into
                // curds, the new-value cell is emptied and Tag is cleared, so a second save finds
                // nothing to write.
                foreach (var row in changed)
                {
                    row.Cells["curds"].Value = row.Cells["dslot"].Value;
                    row.Cells["dslot"].Value = "";
                    row.Tag = null;
                }

                MessageBox.Show($"{changed.Count:#,##0} 건 담당구역 저장 되었습니다.", "담당구역",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.btnDsSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Reloads dgvLot with products and their current lot name, limited to the lot chosen in
        /// cboSearchLotNm1 when one is chosen. Errors are only logged, so a failed query leaves the
        /// grid cleared with no message.
        /// </summary>
        private void btnLotSearch_Click(object sender, EventArgs e)
        {
            try
            {
                dgvLot.Rows.Clear();
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sql = "SELECT j.jpcd_020, j.jpnm_020, ISNULL(w.name_010,'') AS lotnm, j.lot_020 " +
                              "FROM WJ020 j LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L' AND w.code_010=j.lot_020 " +
                              "WHERE 1=1 ";
                    var p = new DynamicParameters();
                    p.Add("saup", AppGlobals.SaupCd);
                    var lot = "";
                    // The name combo's index picks the code at the same index in cboSearchLotCd1;
                    // this works because FillComboPair fills both lists in step. No selection
                    // (-1), or an index past the code list, leaves lot empty and applies no
                    // filter.
                    if (cboSearchLotNm1.SelectedIndex >= 0 && cboSearchLotNm1.SelectedIndex < cboSearchLotCd1.Items.Count)
                    {
                        lot = cboSearchLotCd1.Items[cboSearchLotNm1.SelectedIndex]?.ToString()?.Trim();
                    }
                    if (!string.IsNullOrEmpty(lot)) { sql += " AND j.lot_020 = @lot "; p.Add("lot", lot); }
                    sql += " ORDER BY j.jpnm_020 ASC";

                    // Dapper's non-generic Query returns dynamic rows that can be read as
                    // IDictionary by column name. Each row is added unchecked, with an empty
                    // new-value cell.
                    foreach (var r in conn.Query(sql, p))
                    {
                        IDictionary<string, object> row = r;
                        dgvLot.Rows.Add(row["jpcd_020"]?.ToString()?.Trim() ?? "", row["jpnm_020"]?.ToString()?.Trim() ?? "",
                            row["lotnm"]?.ToString()?.Trim() ?? "", "", false);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.btnLotSearch", ex);
            }
        }

        private void btnLotAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvLot.Rows)
            {
                row.Cells["chk"].Value = true;
            }
        }

        private void btnLotRev_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvLot.Rows)
            {
                // A chk cell that is still null counts as false, so an untouched row becomes
                // checked.
                bool v = ((bool?)row.Cells["chk"].Value).GetValueOrDefault();
                row.Cells["chk"].Value = !v;
            }
        }

        private void btnLotClear_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvLot.Rows)
            {
                row.Cells["chk"].Value = false;
            }
        }

        /// <summary>
        /// Copies the lot chosen in cboSearchLotNm2 to every checked dgvLot row. The name goes into
        /// the visible lot cell and the code into Tag, which is what btnLotSave writes.
        /// </summary>
        private void btnLotIlgwal_Click(object sender, EventArgs e)
        {
            var lot = cboSearchLotNm2.Text.Trim();
            var lotCd = "";
            // Uses the same index pairing as btnLotSearch. When the name combo has no valid
            // selection, lotCd stays "", and checked rows still get "" in Tag, which btnLotSave
            // counts as changed.
            if (cboSearchLotNm2.SelectedIndex >= 0 && cboSearchLotNm2.SelectedIndex < cboSearchLotCd2.Items.Count)
            {
                lotCd = cboSearchLotCd2.Items[cboSearchLotNm2.SelectedIndex]?.ToString()?.Trim();
            }
            foreach (DataGridViewRow row in dgvLot.Rows)
            {
                // Conversions.ToBoolean accepts a bool or a text such as "True"; a null cell is
                // read as false.
                if (Conversions.ToBoolean(row.Cells["chk"].Value ?? false))
                {
                    row.Cells["lot"].Value = lot;
                    row.Tag = lotCd;
                }
            }

            MessageBox.Show("위치 일괄 세팅 되었습니다.", "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Works like txtDsJp_KeyDown but for dgvLot. It looks up the current name through lot_020
        /// and the WJ010 entries of gubun 'L', and it runs without a column check.
        /// </summary>
        private void txtLotJp_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) { return; }
            e.SuppressKeyPress = true;

            var keyword = txtLotJp.Text.Trim();
            if (keyword.Length == 0) return;
            try
            {
                var result = JepumSearchHelper.Search(keyword, "", "", "", "전체", "", this, false);
                if (result == null) { return; }
                var jpCd = result.JpCd;

                foreach (DataGridViewRow row in dgvLot.Rows)
                {
                    var exist = (row.Cells["jpcd"].Value?.ToString() ?? "").Trim();
                    if (string.Equals(exist, jpCd, StringComparison.OrdinalIgnoreCase))
                    {
                        dgvLot.CurrentCell = row.Cells["jpnm"];
                        txtLotJp.SelectAll();
                        return;
                    }
                }

                var cur = "";
                using (var conn = DbHelper.GetMainConnection())
                {
                    cur = conn.ExecuteScalar<string>(
                        "SELECT ISNULL(w.name_010,'') FROM WJ020 j LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L' AND w.code_010=j.lot_020 WHERE j.jpcd_020=@jp",
                        new { saup = AppGlobals.SaupCd, jp = jpCd }) ?? "";
                }

                // The new row's Tag stays at its default of null, so the row is not saved until
                // btnLotIlgwal sets a code.
                var newRowIdx = dgvLot.Rows.Add(jpCd, result.JpNm, cur.Trim(), "", true);
                dgvLot.CurrentCell = dgvLot.Rows[newRowIdx].Cells["jpnm"];
                txtLotJp.Clear();
                txtLotJp.Focus();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.txtLotJp", ex);
                MessageBox.Show("상품 추가 오류: " + ex.Message, "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Writes the Tag codes of dgvLot rows to lot_020 in one transaction. It follows the same
        /// order as btnDsSave (count, confirm, commit, then update the grid) but has no column
        /// check.
        /// </summary>
        private void btnLotSave_Click(object sender, EventArgs e)
        {
            var changed = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in dgvLot.Rows)
            {
                if (row.Tag != null) { changed.Add(row); }
            }

            if (changed.Count == 0)
            {
                MessageBox.Show("변경위치를 지정한 상품이 없습니다." + Environment.NewLine +
                    "상품을 선택하고 [일괄세팅] 으로 변경위치를 넣으세요.",
                    "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show($"{changed.Count:#,##0} 건의 위치를 변경위치로 저장 하겠습니까?", "위치관리",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    using (var tran = conn.BeginTransaction())
                    {
                        foreach (var row in changed)
                        {
                            conn.Execute(
                                "UPDATE WJ020 SET lot_020=@lot, sys_delete=@u, sys_update=convert(varchar(50),cast(getdate() as datetime),20) WHERE jpcd_020=@jp",
                                new
                                {
                                    lot = row.Tag.ToString().Trim(),
                                    u = AppGlobals.EmpCd,
                                    jp = (row.Cells["jpcd"].Value?.ToString() ?? "").Trim()
                                }, tran);
                        }

                        tran.Commit();
                    }
                }

                foreach (var row in changed)
                {
                    // After the commit, curlot takes the shown new name and the row leaves the
                    // changed set.
                    row.Cells["curlot"].Value = row.Cells["lot"].Value;
                    row.Cells["lot"].Value = "";
                    row.Tag = null;
                }

                MessageBox.Show($"{changed.Count:#,##0} 건 위치 저장 되었습니다.", "위치관리",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.btnLotSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Fills a filter combo with a leading blank item and keeps a matching code list in
        /// cbo.Tag. Index 0 therefore always means no filter, and FilterCode can map any index back
        /// to its code. Rows are read by position, with the first column as the code and the second
        /// as the shown name. Example: rows (A01, Apple) and (B02, Pear) give the items "",
        /// "Apple", "Pear" and the codes "", "A01", "B02".
        /// </summary>
        private void FillFilterCombo(SqlConnection conn, ComboBox cbo, string sql, object param = null)
        {
            var codes = new List<string> { "" };
            // BeginUpdate and EndUpdate in finally hold back redraws while the items change, and
            // redraws resume even if the query throws.
            cbo.BeginUpdate();
            try
            {
                cbo.Items.Clear();
                cbo.Items.Add("");
                // With a null conn only the blank item remains; the LoadFilter methods use this to
                // empty a dependent level.
                if (conn != null)
                {
                    // When Get returns rows for this exact SQL text, those rows from ProSetCombo's
                    // batch are used and param is ignored. Otherwise the query runs on conn with
                    // param.
                    var rows = _comboBatch?.Get(sql) ?? conn.Query(sql, param).ToList();
                    foreach (var row in rows)
                    {
                        var vals = ((IDictionary<string, object>)row).Values.ToArray();
                        codes.Add(vals[0]?.ToString().Trim() ?? "");
                        cbo.Items.Add(vals[1]?.ToString().Trim() ?? "");
                    }
                }

                cbo.Tag = codes;
                cbo.SelectedIndex = 0;
            }
            finally { cbo.EndUpdate(); }
        }

        /// <summary>
        /// Returns the code behind the current selection of a combo filled by FillFilterCombo. It
        /// returns "" for a null combo, a combo without the code list, no selection, or an index
        /// outside the list. Example: selecting "Pear" at index 2 returns "B02".
        /// </summary>
        private static string FilterCode(ComboBox cbo)
        {
            if (cbo == null || !(cbo.Tag is List<string> codes)) { return ""; }
            var idx = cbo.SelectedIndex;
            if (idx < 0 || idx >= codes.Count) { return ""; }
            return codes[idx];
        }

        /// <summary>
        /// Refills the second filter level from the code chosen at the first level. The third level
        /// is emptied first, because its entries depend on the second.
        /// </summary>
        private void LoadFilterJungBunRyu()
        {
            try
            {
                FillFilterCombo(null, cboFSort3, null);
                var s1 = FilterCode(cboFSort1);
                // With no first-level code, the second level is emptied too and no connection is
                // opened.
                if (string.IsNullOrEmpty(s1)) { FillFilterCombo(null, cboFSort2, null); return; }

                using (var conn = DbHelper.GetMainConnection())
                {
                    FillFilterCombo(conn, cboFSort2,
                        "SELECT code_022,name_022 FROM WJ022 WHERE sort_022=@sort1 ORDER BY name_022",
                        new { sort1 = s1 });
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.LoadFilterJungBunRyu", ex); }
        }

        /// <summary>
        /// Refills the third filter level from both upper codes. If either code is blank, the third
        /// level is only emptied.
        /// </summary>
        private void LoadFilterSoBunRyu()
        {
            try
            {
                var s1 = FilterCode(cboFSort1);
                var s2 = FilterCode(cboFSort2);
                if (string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2))
                {
                    FillFilterCombo(null, cboFSort3, null);
                    return;
                }

                using (var conn = DbHelper.GetMainConnection())
                {
                    FillFilterCombo(conn, cboFSort3,
                        "SELECT code_023,name_023 FROM WJ023 WHERE sort1_023=@sort1 AND sort2_023=@sort2 ORDER BY name_023",
                        new { sort1 = s1, sort2 = s2 });
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.LoadFilterSoBunRyu", ex); }
        }

        /// <summary>
        /// Refills the second level's paired code and name combos from the text in cboDSCD,
        /// emptying the third level first. The combo's text, not a selected index, drives the
        /// query; an empty text leaves both levels empty.
        /// </summary>
        private void LoadJungBunRyu()
        {
            try
            {
                cboJSCD.Items.Clear();
                cboJSNM.Items.Clear();
                cboSSCD.Items.Clear();
                cboSSNM.Items.Clear();
                var sortCd = cboDSCD.Text.Trim();
                if (string.IsNullOrEmpty(sortCd)) { return; }
                using (var conn = DbHelper.GetMainConnection())
                {
                    FillComboPair(conn, cboJSCD, cboJSNM,
                        "SELECT code_022,name_022 FROM WJ022 WHERE sort_022=@sort1 ORDER BY name_022",
                        new { sort1 = sortCd });
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.LoadJungBunRyu", ex); }
        }

        /// <summary>
        /// Refills the third-level pairs from the texts of cboDSCD and cboJSCD. The items are
        /// cleared before the check, so a blank code leaves them empty.
        /// </summary>
        private void LoadSoBunRyu()
        {
            try
            {
                cboSSCD.Items.Clear();
                cboSSNM.Items.Clear();
                var sortCd = cboDSCD.Text.Trim();
                var soCd = cboJSCD.Text.Trim();
                if (string.IsNullOrEmpty(sortCd) || string.IsNullOrEmpty(soCd)) { return; }
                using (var conn = DbHelper.GetMainConnection())
                {
                    FillComboPair(conn, cboSSCD, cboSSNM,
                        "SELECT code_023,name_023 FROM WJ023 WHERE sort1_023=@sort1 AND sort2_023=@sort2 ORDER BY name_023",
                        new { sort1 = sortCd, sort2 = soCd });
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.LoadSoBunRyu", ex); }
        }

        /// <summary>
        /// Debounces row loading on dgv. Each SelectionChanged restarts a 150 ms timer, and
        /// LoadCurrentRow runs only on the Tick that follows a pause. Example: moving down five
        /// rows 50 ms apart gives one load, 150 ms after the last move.
        /// </summary>
        private void WireGridRowNav()
        {
            _rowLoadTimer = new Timer();
            _rowLoadTimer.Interval = 150;
            _rowLoadTimer.Tick += (s, e) =>
            {
                // Stopping inside Tick makes the timer fire once per burst of changes instead of
                // every 150 ms.
                _rowLoadTimer.Stop();
                LoadCurrentRow();
            };
            dgv.SelectionChanged += (s, e) => { ScheduleRowLoad(); };
        }

        private void ScheduleRowLoad()
        {
            // Does nothing while _suppressRowLoad is set, or before WireGridRowNav has created the
            // timer.
            if (_suppressRowLoad || _rowLoadTimer == null) { return; }
            // Stop followed by Start restarts the interval from zero.
            _rowLoadTimer.Stop();
            _rowLoadTimer.Start();
        }

        /// <summary>
        /// Passes the trimmed jpcd of dgv's current row on through _fdsJpCd, which is set before
        /// ProSearchPumMok is called. It skips the new-row placeholder, a grid without a jpcd
        /// column and a blank code.
        /// </summary>
        private void LoadCurrentRow()
        {
            try
            {
                var row = dgv.CurrentRow;
                if (row == null || row.Index < 0 || row.IsNewRow) { return; }
                if (!dgv.Columns.Contains("jpcd")) { return; }
                var jpCd = row.Cells["jpcd"].Value?.ToString();
                if (string.IsNullOrWhiteSpace(jpCd)) { return; }

                _fdsJpCd = jpCd.Trim();
                ProSearchPumMok();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.LoadCurrentRow", ex);
            }
        }

        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have RowIndex -1 and are ignored. A click on a row schedules the same
            // debounced load as a selection change.
            if (e.RowIndex < 0) { return; }
            ScheduleRowLoad();
        }

        /// <summary>
        /// Fills the fixed-choice combos, then loads all the lookup queries into one ComboBatch and
        /// fills the code/name combos from it. The Fill methods get the same SQL constants, which
        /// lets them find their rows in _comboBatch by text.
        /// </summary>
        private void ProSetCombo()
        {
            try
            {
                // AddRange appends, so a second call would add the fixed choices again.
                cboSilsa.Items.AddRange(new object[] { "실사", "미실사" });
                cboVat.Items.AddRange(new object[] { "과세", "면세" });
                cboStop.Items.AddRange(new object[] { "", "거래", "중단" });
                cboStopGb.Items.AddRange(new object[] { "", "거래", "중단" });
                cboStopGb.SelectedIndex = 1;
                cboDanGb.Items.AddRange(new object[] { "B", "C", "D", "E", "F", "G", "H" });
                cboDanGb.SelectedIndex = 0;

                const string sqlOrGb = "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
                const string sqlSort = "SELECT code_021,name_021 FROM WJ021 WHERE saup_021=@saup ORDER BY name_021,code_021";
                const string sqlLot = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L' ORDER BY name_010";
                const string sqlLot1 = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L1' ORDER BY name_010";
                const string sqlSuGb = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='E'";
                const string sqlKeep = "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='T'";
                // Unlike sqlOrGb, this query and sqlPc have no saup filter.
                const string sqlOrGb2 = "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
                const string sqlPc = "SELECT code_0211,name_0211 FROM WJ0211 ORDER BY name_0211,code_0211";

                using (var conn = DbHelper.GetMainConnection())
                {
                    // Must run before the Fill calls below so that they read from the batch.
                    // Batched rows reflect the saup given here.
                    _comboBatch = ComboBatch.Load(conn,
                        new[] { sqlOrGb, sqlSort, sqlLot, sqlLot1, sqlSuGb, sqlKeep, sqlOrGb2, sqlPc },
                        new { saup = AppGlobals.SaupCd });

                    // cboSearchOrGb gets a leading blank and then the appended names, and it
                    // starts on the blank.
                    cboSearchOrGb.Items.Clear();
                    cboSearchOrGb.Items.Add("");
                    FillComboSingleAppend(conn, cboSearchOrGb, sqlOrGb, new { saup = AppGlobals.SaupCd });
                    cboSearchOrGb.SelectedIndex = 0;

                    FillComboPair(conn, cboDSCD, cboDSNM, sqlSort, new { saup = AppGlobals.SaupCd });
                    FillComboPair(conn, cboSCD1, cboSNm1, sqlSort, new { saup = AppGlobals.SaupCd });

                    FillFilterCombo(conn, cboFDsLot, sqlLot1, new { saup = AppGlobals.SaupCd });
                    FillFilterCombo(conn, cboFLot, sqlLot, new { saup = AppGlobals.SaupCd });
                    FillFilterCombo(conn, cboFSort1, sqlSort, new { saup = AppGlobals.SaupCd });

                    // A blank item is appended last to both lists, so they keep the same length
                    // and stay index-aligned.
                    FillComboPair(conn, cboLotCd, cboLotNm, sqlLot, new { saup = AppGlobals.SaupCd });
                    cboLotCd.Items.Add("");
                    cboLotNm.Items.Add("");

                    FillComboPair(conn, cboSearchLotCd, cboSearchLotNm, sqlLot, new { saup = AppGlobals.SaupCd });
                    FillComboPair(conn, cboSearchLotCd1, cboSearchLotNm1, sqlLot, new { saup = AppGlobals.SaupCd });
                    FillComboPair(conn, cboSearchLotCd2, cboSearchLotNm2, sqlLot, new { saup = AppGlobals.SaupCd });

                    FillComboPair(conn, cboDsLotCd, cboDsLotNm, sqlLot1, new { saup = AppGlobals.SaupCd });
                    cboDsLotCd.Items.Add("");
                    cboDsLotNm.Items.Add("");

                    FillComboPair(conn, cboSvDsCd, cboSvDsNm, sqlLot1, new { saup = AppGlobals.SaupCd });
                    FillComboPair(conn, cboSuGbCd, cboSuGbNm, sqlSuGb, new { saup = AppGlobals.SaupCd });
                    FillComboSingle(conn, cboKeepway1, sqlKeep, new { saup = AppGlobals.SaupCd });
                    FillComboSingle(conn, cboOrGb, sqlOrGb2, null);
                    FillComboPair(conn, cboPCD1, cboPNm1, sqlPc, null);
                    FillComboPair(conn, cboPCd2, cboPNm2, sqlPc, null);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.ProSetCombo", ex);
            }
        }

        /// <summary>
        /// Clears both combos and fills them in step: each row's first column goes to cboCd and its
        /// second to cboNm at the same index, so a name's index finds its code. Rows come from
        /// _comboBatch when Get returns them, otherwise from a query with param.
        /// </summary>
        private void FillComboPair(SqlConnection conn, ComboBox cboCd, ComboBox cboNm, string sql, object param = null)
        {
            cboCd.Items.Clear();
            cboNm.Items.Clear();
            var rows = _comboBatch?.Get(sql) ?? conn.Query(sql, param).ToList();
            foreach (var row in rows)
            {
                var vals = ((IDictionary<string, object>)row).Values.ToArray();
                cboCd.Items.Add(vals[0]?.ToString().Trim() ?? "");
                cboNm.Items.Add(vals[1]?.ToString().Trim() ?? "");
            }
        }

        /// <summary>
        /// Replaces the items, whereas FillComboSingleAppend keeps the items already there.
        /// </summary>
        private void FillComboSingle(SqlConnection conn, ComboBox cbo, string sql, object param = null)
        {
            cbo.Items.Clear();
            FillComboSingleAppend(conn, cbo, sql, param);
        }

        /// <summary>
        /// Appends only the first column of each row. Rows come from the batch when it has this SQL
        /// text, otherwise from Query&lt;string&gt;, which maps each row's first column to a
        /// string.
        /// </summary>
        private void FillComboSingleAppend(SqlConnection conn, ComboBox cbo, string sql, object param = null)
        {
            var batched = _comboBatch?.Get(sql);
            if (batched != null)
            {
                foreach (var row in batched)
                {
                    // The break stops after the first value, so only the first column is added
                    // even when a row has more.
                    foreach (var v in ((IDictionary<string, object>)row).Values)
                    {
                        cbo.Items.Add(v?.ToString().Trim() ?? "");
                        break;
                    }
                }
                return;
            }

            foreach (var r in conn.Query<string>(sql, param))
            {
                cbo.Items.Add(r?.Trim() ?? "");
            }
        }
    }
}
