using System.Linq;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

public partial class frmDN0020 : global::System.Windows.Forms.Form
{
    /// <summary>
    /// Enter adds the looked-up product to the order grid with its current zone, or jumps to its
    /// row if the grid already lists that code.
    /// </summary>
    private void txtDsJp_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode != global::System.Windows.Forms.Keys.Return)
            return;

        // Stops the handled Enter key press from reaching the text box.
        e.SuppressKeyPress = true;
        string key = this.txtDsJp.Text.Trim();
        if (key.Length == 0)
            return;

        try
        {
            var search = JepumSearchHelper.Search(key, "", "", "", "전체", "", this, false);
            if (search == null)
                return;

            // Codes are compared trimmed and case-insensitively, so this path never gives one
            // product two rows.
            foreach (global::System.Windows.Forms.DataGridViewRow row2 in (global::System.Collections.IEnumerable)this.dgvOrder.Rows)
            {
                if (string.Equals(
                        ((row2.Cells["jpcd"].Value?.ToString() ?? "").Trim()),
                        search.JpCd, global::System.StringComparison.OrdinalIgnoreCase))
                {
                    this.dgvOrder.CurrentCell = row2.Cells["jpnm"];
                    this.txtDsJp.SelectAll();
                    return;
                }
            }

            string curDs = "";
            using (var conn = DbHelper.GetMainConnection())
            {
                // Without the dslot_020 column, the current zone stays "".
                if (HasDsLotColumn(conn))
                {
                    curDs = conn.ExecuteScalar<string>(
                        "SELECT ISNULL(w.name_010,'') FROM WJ020 j " +
                        "LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L1' AND w.code_010=j.dslot_020 " +
                        "WHERE j.jpcd_020=@jp",
                        new { saup = AppGlobals.SaupCd, jp = search.JpCd }) ?? "";
                }
            }

            // New rows start checked and with a null Tag. btnDsSave writes only rows whose Tag is
            // set, so this row isn't saved until a zone is assigned.
            int newRow = this.dgvOrder.Rows.Add(search.JpCd, search.JpNm, curDs.Trim(), "", true);
            this.dgvOrder.Rows[newRow].Tag = null;
            this.dgvOrder.CurrentCell = this.dgvOrder.Rows[newRow].Cells["jpnm"];
            this.txtDsJp.Clear();
            this.txtDsJp.Focus();
        }
        catch (global::System.Exception ex)
        {
            ErrorLogger.Log("frmDN0020.txtDsJp", ex);
            global::System.Windows.Forms.MessageBox.Show(
                "상품 추가 오류: " + ex.Message, "담당구역",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Hand);
        }
    }

    // ══════════════════════════════════════════════════════════════
    // 담당구역 변경 — 저장 (변경담당구역을 지정한 행 → dslot_020)
    // ══════════════════════════════════════════════════════════════
    private void btnDsSave_Click(object sender, global::System.EventArgs e)
    {
        // A non-null Tag holds the new zone code, and only those rows are written.
        var rows = new global::System.Collections.Generic.List<global::System.Windows.Forms.DataGridViewRow>();
        foreach (global::System.Windows.Forms.DataGridViewRow row in (global::System.Collections.IEnumerable)this.dgvOrder.Rows)
        {
            if (row.Tag != null)
                rows.Add(row);
        }

        if (rows.Count == 0)
        {
            global::System.Windows.Forms.MessageBox.Show(
                "변경 담당구역을 지정한 상품이 없습니다." + global::System.Environment.NewLine +
                                  "상품을 선택하고 [일괄세팅] 으로 변경 담당구역을 넣으세요.",
                "담당구역",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Asterisk);
            return;
        }

        if (global::System.Windows.Forms.MessageBox.Show(
                      $"{rows.Count:#,##0} 건의 담당구역을 변경 담당구역으로 저장 하겠습니까?", "담당구역",
                      global::System.Windows.Forms.MessageBoxButtons.YesNo,
                      global::System.Windows.Forms.MessageBoxIcon.Question) != global::System.Windows.Forms.DialogResult.Yes)
            return;

        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // Checked before the transaction, so a database without dslot_020 gets a message
                // instead of an SQL error.
                if (!HasDsLotColumn(conn))
                {
                    global::System.Windows.Forms.MessageBox.Show(
                        "담당구역(dslot_020) 칼럼이 DB 에 없어 저장할 수 없습니다.",
                        "담당구역", global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }

                // All updates share one transaction; an exception before Commit leaves every row
                // unchanged.
                using (var tran = conn.BeginTransaction())
                {
                    foreach (global::System.Windows.Forms.DataGridViewRow row in rows)
                    {
                        conn.Execute(
                            "UPDATE WJ020 SET dslot_020=@ds, sys_delete=@u, sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                            "WHERE jpcd_020=@jp",
                            new
                            {
                                ds = row.Tag.ToString().Trim(),
                                u = AppGlobals.EmpCd,
                                jp = (row.Cells["jpcd"].Value?.ToString() ?? "").Trim(),
                            }, tran);
                    }
                    tran.Commit();
                }
            }

            // Runs only after Commit: the new name becomes the current one, and Tag is cleared so
            // a repeat save doesn't resend these rows.
            foreach (global::System.Windows.Forms.DataGridViewRow row in rows)
            {
                row.Cells["curds"].Value = row.Cells["dslot"].Value;
                row.Cells["dslot"].Value = "";
                row.Tag = null;
            }
            global::System.Windows.Forms.MessageBox.Show($"{rows.Count:#,##0} 건 담당구역 저장 되었습니다.", "담당구역",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        catch (global::System.Exception ex)
        {
            ErrorLogger.Log("frmDN0020.btnDsSave", ex);
            global::System.Windows.Forms.MessageBox.Show(
                "저장 오류: " + ex.Message, "담당구역",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Hand);
        }
    }

    // ══════════════════════════════════════════════════════════════
    // 위치관리 — 초기화 / 조회
    // ══════════════════════════════════════════════════════════════
    private void btnLotSearch_Click(object sender, global::System.EventArgs e)
    {
        try
        {
            // The grid is cleared before the query, so a failure leaves it empty, and errors are
            // only logged.
            this.dgvLot.Rows.Clear();

            using (var conn = DbHelper.GetMainConnection())
            {
                var sql = "SELECT j.jpcd_020, j.jpnm_020, ISNULL(w.name_010,'') AS lotnm, j.lot_020 " +
                          "FROM WJ020 j LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L' AND w.code_010=j.lot_020 " +
                          "WHERE 1=1 ";
                var p = new Dapper.DynamicParameters();
                p.Add("saup", AppGlobals.SaupCd);

                string searchLotCd = "";
                // The name combo's index picks the code from the parallel code combo; with nothing
                // selected, every product is listed.
                int idx = this.cboSearchLotNm1.SelectedIndex;
                if (idx >= 0 && idx < this.cboSearchLotCd1.Items.Count)
                    searchLotCd = this.cboSearchLotCd1.Items[idx]?.ToString()?.Trim();

                if (!string.IsNullOrEmpty(searchLotCd))
                {
                    sql += "AND j.lot_020 = @lot ";
                    p.Add("lot", searchLotCd);
                }

                sql += "ORDER BY j.jpnm_020 ASC";

                // Rows arrive with the current location name, a blank change column and the
                // checkbox cleared.
                foreach (var r in conn.Query(sql, p))
                {
                    var d = (global::System.Collections.Generic.IDictionary<string, object>)r;
                    this.dgvLot.Rows.Add(
                        d["jpcd_020"]?.ToString()?.Trim() ?? "",
                        d["jpnm_020"]?.ToString()?.Trim() ?? "",
                        d["lotnm"]?.ToString()?.Trim() ?? "",
                        "",
                        false);
                }
            }
        }
        catch (global::System.Exception ex)
        {
            ErrorLogger.Log("frmDN0020.btnLotSearch", ex);
        }
    }

    private void btnLotAll_Click(object sender, global::System.EventArgs e)
    {
        foreach (global::System.Windows.Forms.DataGridViewRow row in (global::System.Collections.IEnumerable)this.dgvLot.Rows)
            row.Cells["chk"].Value = true;
    }

    private void btnLotRev_Click(object sender, global::System.EventArgs e)
    {
        foreach (global::System.Windows.Forms.DataGridViewRow row in (global::System.Collections.IEnumerable)this.dgvLot.Rows)
        {
            // An unset cell counts as unchecked.
            bool curr = ((bool?)row.Cells["chk"].Value).GetValueOrDefault();
            row.Cells["chk"].Value = !curr;
        }
    }

    private void btnLotClear_Click(object sender, global::System.EventArgs e)
    {
        foreach (global::System.Windows.Forms.DataGridViewRow row in (global::System.Collections.IEnumerable)this.dgvLot.Rows)
            row.Cells["chk"].Value = false;
    }

    /// <summary>
    /// Applies the chosen location to every checked row: the name for display, and the code in Tag
    /// for btnLotSave. If no name is selected, cd stays "" and the rows are still tagged, so saving
    /// writes an empty lot_020.
    /// </summary>
    private void btnLotIlgwal_Click(object sender, global::System.EventArgs e)
    {
        string nm = this.cboSearchLotNm2.Text.Trim();
        string cd = "";
        int idx = this.cboSearchLotNm2.SelectedIndex;
        if (idx >= 0 && idx < this.cboSearchLotCd2.Items.Count)
            cd = this.cboSearchLotCd2.Items[idx]?.ToString()?.Trim();

        foreach (global::System.Windows.Forms.DataGridViewRow row in (global::System.Collections.IEnumerable)this.dgvLot.Rows)
        {
            // A never-set checkbox cell is null and is read as false.
            if (Conversions.ToBoolean(row.Cells["chk"].Value ?? false))
            {
                row.Cells["lot"].Value = nm;
                row.Tag = cd;
            }
        }
        global::System.Windows.Forms.MessageBox.Show("위치 일괄 세팅 되었습니다.", "위치관리",
            global::System.Windows.Forms.MessageBoxButtons.OK,
            global::System.Windows.Forms.MessageBoxIcon.Asterisk);
    }

    private void txtLotJp_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode != global::System.Windows.Forms.Keys.Return) return;
        e.SuppressKeyPress = true;
        string key = this.txtLotJp.Text.Trim();
        if (key.Length == 0) return;

        try
        {
            var search = JepumSearchHelper.Search(key, "", "", "", "전체", "", this, false);
            if (search == null) return;

            foreach (global::System.Windows.Forms.DataGridViewRow row2 in (global::System.Collections.IEnumerable)this.dgvLot.Rows)
            {
                if (string.Equals(
                        ((row2.Cells["jpcd"].Value?.ToString() ?? "").Trim()),
                        search.JpCd, global::System.StringComparison.OrdinalIgnoreCase))
                {
                    this.dgvLot.CurrentCell = row2.Cells["jpnm"];
                    this.txtLotJp.SelectAll();
                    return;
                }
            }

            string curLot;
            using (var conn = DbHelper.GetMainConnection())
            {
                curLot = conn.ExecuteScalar<string>(
                    "SELECT ISNULL(w.name_010,'') FROM WJ020 j " +
                    "LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L' AND w.code_010=j.lot_020 " +
                    "WHERE j.jpcd_020=@jp",
                    new { saup = AppGlobals.SaupCd, jp = search.JpCd }) ?? "";
            }
            // As in the zone grid, the added row starts checked with no Tag, so it isn't saved
            // until a location is set.
            int newRow = this.dgvLot.Rows.Add(search.JpCd, search.JpNm, curLot.Trim(), "", true);
            this.dgvLot.CurrentCell = this.dgvLot.Rows[newRow].Cells["jpnm"];
            this.txtLotJp.Clear();
            this.txtLotJp.Focus();
        }
        catch (global::System.Exception ex)
        {
            ErrorLogger.Log("frmDN0020.txtLotJp", ex);
            global::System.Windows.Forms.MessageBox.Show("상품 추가 오류: " + ex.Message, "위치관리",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Hand);
        }
    }

    // ══════════════════════════════════════════════════════════════
    // 위치관리 — 저장 (변경위치를 지정한 행 → lot_020)
    // ══════════════════════════════════════════════════════════════
    private void btnLotSave_Click(object sender, global::System.EventArgs e)
    {
        // Only rows tagged by btnLotIlgwal_Click are saved.
        var rows = new global::System.Collections.Generic.List<global::System.Windows.Forms.DataGridViewRow>();
        foreach (global::System.Windows.Forms.DataGridViewRow row in (global::System.Collections.IEnumerable)this.dgvLot.Rows)
        {
            if (row.Tag != null)
                rows.Add(row);
        }

        if (rows.Count == 0)
        {
            global::System.Windows.Forms.MessageBox.Show(
                "변경위치를 지정한 상품이 없습니다." + global::System.Environment.NewLine +
                                  "상품을 선택하고 [일괄세팅] 으로 변경위치를 넣으세요.",
                "위치관리",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Asterisk);
            return;
        }

        if (global::System.Windows.Forms.MessageBox.Show(
                      $"{rows.Count:#,##0} 건의 위치를 변경위치로 저장 하겠습니까?", "위치관리",
                      global::System.Windows.Forms.MessageBoxButtons.YesNo,
                      global::System.Windows.Forms.MessageBoxIcon.Question) != global::System.Windows.Forms.DialogResult.Yes)
            return;

        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // All UPDATEs share one transaction, committed only after every one of them
                // succeeds.
                using (var tran = conn.BeginTransaction())
                {
                    foreach (global::System.Windows.Forms.DataGridViewRow row in rows)
                    {
                        conn.Execute(
                            "UPDATE WJ020 SET lot_020=@lot, sys_delete=@u, sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                            "WHERE jpcd_020=@jp",
                            new { lot = row.Tag.ToString().Trim(), u = AppGlobals.EmpCd, jp = (row.Cells["jpcd"].Value?.ToString() ?? "").Trim() }, tran);
                    }
                    tran.Commit();
                }
            }

            // Moves the saved name into curlot and clears Tag, so the next save skips these rows.
            foreach (global::System.Windows.Forms.DataGridViewRow row in rows)
            {
                row.Cells["curlot"].Value = row.Cells["lot"].Value;
                row.Cells["lot"].Value = "";
                row.Tag = null;
            }
            global::System.Windows.Forms.MessageBox.Show($"{rows.Count:#,##0} 건 위치 저장 되었습니다.", "위치관리",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        catch (global::System.Exception ex)
        {
            ErrorLogger.Log("frmDN0020.btnLotSave", ex);
            global::System.Windows.Forms.MessageBox.Show("저장 오류: " + ex.Message, "위치관리",
                global::System.Windows.Forms.MessageBoxButtons.OK,
                global::System.Windows.Forms.MessageBoxIcon.Hand);
        }
    }

    // ── 조회 필터 콤보 (코드/명칭 동기) ────────────────────────────
    private void FillFilterCombo(global::Microsoft.Data.SqlClient.SqlConnection conn,
                                 global::System.Windows.Forms.ComboBox cbo, string sql, object param = null)
    {
        // codes[i] is the code for cbo.Items[i]. Both lists start with "", so index 0 means no
        // filter.
        var codes = new global::System.Collections.Generic.List<string> { "" };
        cbo.BeginUpdate();
        try
        {
            cbo.Items.Clear();
            cbo.Items.Add("");
            // A null connection leaves only the blank entry, which is how a dependent combo is
            // reset.
            if (conn != null)
            {
                // Rows batched for this exact SQL text are used first; the query runs only when
                // the batch yields nothing.
                var rows = _comboBatch?.Get(sql) ?? conn.Query(sql, param).AsList();
                foreach (var r in rows)
                {
                    var d = (global::System.Collections.Generic.IDictionary<string, object>)r;
                    // Values are taken by position, so the SELECT must list code first and name
                    // second.
                    var v = d.Values.ToArray();
                    codes.Add(v[0]?.ToString().Trim() ?? "");
                    cbo.Items.Add(v[1]?.ToString().Trim() ?? "");
                }
            }
            // FilterCode reads this code list back from Tag.
            cbo.Tag = codes;
            cbo.SelectedIndex = 0;
        }
        finally
        {
            cbo.EndUpdate();
        }
    }

    /// <summary>
    /// Returns "" for a combo never filled by FillFilterCombo, for one with nothing selected, or
    /// for one with the blank entry selected.
    /// </summary>
    private static string FilterCode(global::System.Windows.Forms.ComboBox cbo)
    {
        if (cbo == null || cbo.Tag is not global::System.Collections.Generic.List<string> codes)
            return "";
        int i = cbo.SelectedIndex;
        return i >= 0 && i < codes.Count ? codes[i] : "";
    }

    private void LoadFilterJungBunRyu()
    {
        try
        {
            // The small-class filter depends on the middle class, so it is reset whenever the
            // middle list is rebuilt.
            FillFilterCombo(null, this.cboFSort3, null);

            string sort1 = FilterCode(this.cboFSort1);
            // With no large class chosen, the middle list keeps only its blank entry.
            if (string.IsNullOrEmpty(sort1))
            {
                FillFilterCombo(null, this.cboFSort2, null);
                return;
            }

            using (var conn = DbHelper.GetMainConnection())
            {
                FillFilterCombo(conn, this.cboFSort2,
                    "SELECT code_022,name_022 FROM WJ022 WHERE sort_022=@sort1 ORDER BY name_022",
                    new { sort1 });
            }
        }
        catch (global::System.Exception ex) { ErrorLogger.Log("frmDN0020.LoadFilterJungBunRyu", ex); }
    }

    private void LoadFilterSoBunRyu()
    {
        try
        {
            string sort1 = FilterCode(this.cboFSort1);
            string sort2 = FilterCode(this.cboFSort2);
            // Both parent codes are needed; if either is missing, only the blank entry remains.
            if (string.IsNullOrEmpty(sort1) || string.IsNullOrEmpty(sort2))
            {
                FillFilterCombo(null, this.cboFSort3, null);
                return;
            }

            using (var conn = DbHelper.GetMainConnection())
            {
                FillFilterCombo(conn, this.cboFSort3,
                    "SELECT code_023,name_023 FROM WJ023 WHERE sort1_023=@sort1 AND sort2_023=@sort2 ORDER BY name_023",
                    new { sort1, sort2 });
            }
        }
        catch (global::System.Exception ex) { ErrorLogger.Log("frmDN0020.LoadFilterSoBunRyu", ex); }
    }

    // ── 상품 상세 콤보 (코드 칸 ↔ 명칭 콤보박스 동기) ────────────
    private void LoadJungBunRyu()
    {
        try
        {
            // Small classes hang off the middle class, so both pairs are emptied together.
            this.cboJSCD.Items.Clear();                                  // 중분류코드
            this.cboJSNM.Items.Clear();                                  // 중분류명
            this.cboSSCD.Items.Clear();                                  // 소분류코드
            this.cboSSNM.Items.Clear();                                  // 소분류명

            // Uses the combo text, so a typed code works as well as one picked from the list.
            string dsCd = this.cboDSCD.Text.Trim();                       // 대분류코드
            if (string.IsNullOrEmpty(dsCd))
                return;

            using (var conn = DbHelper.GetMainConnection())
            {
                FillComboPair(conn, this.cboJSCD, this.cboJSNM,           // 중분류코드 / 중분류명
                    "SELECT code_022,name_022 FROM WJ022 WHERE sort_022=@sort1 ORDER BY name_022",
                    new { sort1 = dsCd });
            }
        }
        catch (global::System.Exception ex) { ErrorLogger.Log("frmDN0020.LoadJungBunRyu", ex); }
    }

    private void LoadSoBunRyu()
    {
        try
        {
            this.cboSSCD.Items.Clear();                                  // 소분류코드
            this.cboSSNM.Items.Clear();                                  // 소분류명

            string dsCd = this.cboDSCD.Text.Trim();                       // 대분류코드
            string jsCd = this.cboJSCD.Text.Trim();                       // 중분류코드
            if (string.IsNullOrEmpty(dsCd) || string.IsNullOrEmpty(jsCd))
                return;

            using (var conn = DbHelper.GetMainConnection())
            {
                FillComboPair(conn, this.cboSSCD, this.cboSSNM,           // 소분류코드 / 소분류명
                    "SELECT code_023,name_023 FROM WJ023 WHERE sort1_023=@sort1 AND sort2_023=@sort2 ORDER BY name_023",
                    new { sort1 = dsCd, sort2 = jsCd });
            }
        }
        catch (global::System.Exception ex) { ErrorLogger.Log("frmDN0020.LoadSoBunRyu", ex); }
    }

    // ── dgv 행 네비게이션 → 상품 검색 ─────────────────────────
    private void WireGridRowNav()
    {
        // debounce Timer: 화살표키 연속 이동 후 150ms 뒤 1회만 전체로드 실행
        this._rowLoadTimer = new global::System.Windows.Forms.Timer { Interval = 150 };
        // Stopping the timer first makes each burst of restarts yield a single LoadCurrentRow.
        this._rowLoadTimer.Tick += (s, e) => { this._rowLoadTimer.Stop(); this.LoadCurrentRow(); };

        // Every selection change restarts the 150ms timer, so a row loads only after a 150ms
        // pause.
        this.dgv.SelectionChanged += (s, e) => this.ScheduleRowLoad();
    }

    private void ScheduleRowLoad()
    {
        // Skipped during bulk refills, and also until WireGridRowNav has created the timer.
        if (this._suppressRowLoad || this._rowLoadTimer == null) return;
        this._rowLoadTimer.Stop();
        this._rowLoadTimer.Start();
    }

    private void LoadCurrentRow()
    {
        try
        {
            var row = this.dgv.CurrentRow;
            if (row == null || row.Index < 0 || row.IsNewRow) return;

            // A grid without a "jpcd" column loads nothing.
            if (!this.dgv.Columns.Contains("jpcd"))
                return;

            string jpCd = row.Cells["jpcd"].Value?.ToString();
            if (string.IsNullOrWhiteSpace(jpCd))
                return;

            // _fdsJpCd 에 상품코드 저장 후 ProSearchPumMok() 호출.
            _fdsJpCd = jpCd.Trim();
            ProSearchPumMok();
        }
        catch (global::System.Exception ex) { ErrorLogger.Log("frmDN0020.LoadCurrentRow", ex); }
    }

    private void dgv_CellClick(object sender, global::System.Windows.Forms.DataGridViewCellEventArgs e)
    {
        // RowIndex -1 is a header click. Clicking the current row raises no SelectionChanged, so
        // the click schedules the load itself.
        if (e.RowIndex < 0) return;
        this.ScheduleRowLoad();
    }

    // ── 콤보 초기화 ────────────────────────────────────────────
    private void ProSetCombo()
    {
        try
        {
            this.cboSilsa.Items.AddRange(new object[] { "실사", "미실사" });
            this.cboVat.Items.AddRange(new object[] { "과세", "면세" });
            this.cboStop.Items.AddRange(new object[] { "", "거래", "중단" });
            // The stop filter starts at "거래", so the first search leaves out "중단" products unless
            // the user changes it.
            this.cboStopGb.Items.AddRange(new object[] { "", "거래", "중단" }); this.cboStopGb.SelectedIndex = 1;
            this.cboDanGb.Items.AddRange(new object[] { "B", "C", "D", "E", "F", "G", "H" }); this.cboDanGb.SelectedIndex = 0;

            // Returns one entry per distinct name_010, ordered by the lowest code carrying that
            // name.
            const string sOrGb = "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
            const string sDS = "SELECT code_021,name_021 FROM WJ021 WHERE saup_021=@saup ORDER BY name_021,code_021";
            const string sLot = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L' ORDER BY name_010";
            const string sDsLot = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L1' ORDER BY name_010";
            const string sSuGb = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='E'";
            const string sKeep = "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='T'";
            // The same list as sOrGb, but across all saup codes.
            const string sOrGbAll = "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)";
            const string sSize = "SELECT code_0211,name_0211 FROM WJ0211 ORDER BY name_0211,code_0211";
            using (var conn = DbHelper.GetMainConnection())
            {
                // Loads all eight queries up front. The Fill calls below pass these same
                // constants, so _comboBatch.Get can match them by text.
                _comboBatch = ComboBatch.Load(conn,
                    new[] { sOrGb, sDS, sLot, sDsLot, sSuGb, sKeep, sOrGbAll, sSize },
                    new { saup = AppGlobals.SaupCd });

                this.cboSearchOrGb.Items.Clear();
                this.cboSearchOrGb.Items.Add("");
                // The blank first entry means no order-type filter; the names are appended after
                // it.
                FillComboSingleAppend(conn, this.cboSearchOrGb, sOrGb, new { saup = AppGlobals.SaupCd });
                this.cboSearchOrGb.SelectedIndex = 0;

                FillComboPair(conn, this.cboDSCD, this.cboDSNM, sDS, new { saup = AppGlobals.SaupCd });
                FillComboPair(conn, this.cboSCD1, this.cboSNm1, sDS, new { saup = AppGlobals.SaupCd });

                FillFilterCombo(conn, this.cboFDsLot, sDsLot, new { saup = AppGlobals.SaupCd });
                FillFilterCombo(conn, this.cboFLot, sLot, new { saup = AppGlobals.SaupCd });
                FillFilterCombo(conn, this.cboFSort1, sDS, new { saup = AppGlobals.SaupCd });

                FillComboPair(conn, this.cboLotCd, this.cboLotNm, sLot, new { saup = AppGlobals.SaupCd });
                // The blank is added to both lists so they stay aligned by index and a blank lot
                // can be chosen.
                this.cboLotCd.Items.Add("");
                this.cboLotNm.Items.Add("");

                FillComboPair(conn, this.cboSearchLotCd, this.cboSearchLotNm, sLot, new { saup = AppGlobals.SaupCd });
                FillComboPair(conn, this.cboSearchLotCd1, this.cboSearchLotNm1, sLot, new { saup = AppGlobals.SaupCd });
                FillComboPair(conn, this.cboSearchLotCd2, this.cboSearchLotNm2, sLot, new { saup = AppGlobals.SaupCd });

                FillComboPair(conn, this.cboDsLotCd, this.cboDsLotNm, sDsLot, new { saup = AppGlobals.SaupCd });
                this.cboDsLotCd.Items.Add("");
                this.cboDsLotNm.Items.Add("");

                FillComboPair(conn, this.cboSvDsCd, this.cboSvDsNm, sDsLot, new { saup = AppGlobals.SaupCd });

                FillComboPair(conn, this.cboSuGbCd, this.cboSuGbNm, sSuGb, new { saup = AppGlobals.SaupCd });
                FillComboSingle(conn, this.cboKeepway1, sKeep, new { saup = AppGlobals.SaupCd });
                FillComboSingle(conn, this.cboOrGb, sOrGbAll);

                FillComboPair(conn, this.cboPCD1, this.cboPNm1,
                    sSize);
                FillComboPair(conn, this.cboPCd2, this.cboPNm2,
                    sSize);
            }
        }
        catch (global::System.Exception ex) { ErrorLogger.Log("frmDN0020.ProSetCombo", ex); }
    }

    /// <summary>
    /// Code and name lists are cleared and filled in lockstep, so index i in one matches index i in
    /// the other; the index-based lookups rely on this.
    /// </summary>
    private void FillComboPair(global::Microsoft.Data.SqlClient.SqlConnection conn,
                                global::System.Windows.Forms.ComboBox cboCd,
                                global::System.Windows.Forms.ComboBox cboNm,
                                string sql, object param = null)
    {
        cboCd.Items.Clear();
        cboNm.Items.Clear();
        // Batched rows are used when present; the SQL must select code first, then name.
        var rows = _comboBatch?.Get(sql) ?? conn.Query(sql, param).AsList();
        foreach (var row in rows)
        {
            var d = (global::System.Collections.Generic.IDictionary<string, object>)row;
            var vals = d.Values.ToArray();
            cboCd.Items.Add(vals[0]?.ToString().Trim() ?? "");
            cboNm.Items.Add(vals[1]?.ToString().Trim() ?? "");
        }
    }

    private void FillComboSingle(global::Microsoft.Data.SqlClient.SqlConnection conn,
                                  global::System.Windows.Forms.ComboBox cbo,
                                  string sql, object param = null)
    {
        cbo.Items.Clear();
        FillComboSingleAppend(conn, cbo, sql, param);
    }

    /// <summary>
    /// Appends without clearing, and keeps only the first column of each row.
    /// </summary>
    private void FillComboSingleAppend(global::Microsoft.Data.SqlClient.SqlConnection conn,
                                        global::System.Windows.Forms.ComboBox cbo,
                                        string sql, object param = null)
    {
        var batched = _comboBatch?.Get(sql);
        if (batched != null)
        {
            foreach (var row in batched)
            {
                var d = (global::System.Collections.Generic.IDictionary<string, object>)row;
                foreach (var val in d.Values)
                { cbo.Items.Add(val?.ToString().Trim() ?? ""); break; }
            }
            return;
        }
        foreach (string name in conn.Query<string>(sql, param))
            cbo.Items.Add(name?.Trim() ?? "");
    }
}
