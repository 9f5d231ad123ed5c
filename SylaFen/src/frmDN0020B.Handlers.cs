/*
 * Event handlers and helpers for a product form, covering product lookup, per-customer contract
 * sale prices, delivery-area assignment, location assignment and cascading category combos. Each
 * database action opens its own connection from DbHelper.GetMainConnection, scopes queries by
 * AppGlobals.SaupCd, and logs caught exceptions through ErrorLogger.Log. Code and name combos come
 * in pairs filled at matching indexes, so the code is read from the code combo at the selected
 * name's index. The sale-price grid shares the _salePriceDirty flag: search and save clear it,
 * MarkSalePriceDirty sets it, and ConfirmSalePriceDiscard asks before unsaved edits are dropped.
 * Choosing a major category reloads middle categories, and choosing a middle category reloads
 * minor ones.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using global::Microsoft.VisualBasic.CompilerServices;
using Dapper;
namespace SylaFen
{
    public partial class frmDN0020B : Form
    {
        // 거래처 매입가능 여부 체크
        // kw: 거래처코드 또는 상호; saup: 사업자코드 (null 이면 활성 사업자 사용)
        // 매입처/매출입이면 true, 그 외는 false
        private bool CustExistsForPurchase(string kw, string? saup = null)
        {
            // A blank or whitespace keyword returns false without opening a connection.
            if (string.IsNullOrWhiteSpace(kw))
                return false;

            try
            {
                // An empty string for saup is treated the same as null, so the active business
                // code is used.
                var s = string.IsNullOrEmpty(saup) ? AppGlobals.SaupCd : saup;
                using var conn = DbHelper.GetMainConnection();

                // Matches an exact customer code or any name containing kw, so kw "Kim" also
                // matches a name such as "Kim Trading"; only purchase or purchase-and-sale
                // customers are counted.
                int cnt = conn.ExecuteScalar<int>(
                    @"SELECT COUNT(*) FROM WJ030  WHERE saup_030 = @S    AND (custcd_030 = @K OR sangho_030 LIKE @KL)    AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                    new { S = s, K = kw, KL = "%" + kw + "%" });
                // Any count above zero, including several partial name matches, gives true.
                return cnt > 0;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020B.CustExistsForPurchase", ex);
                return true;   // 오류 시 거래 차단하지 않음
            }
        }

        private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // ProSearchPumMok reads _fdsJpCd, so the trimmed code must be stored before the
                // call.
                _fdsJpCd = txtJpCd.Text.Trim();
                ProSearchPumMok();
                txtJPNM.Focus();
                // Marking the key handled and suppressing the key press keeps Enter from being
                // processed further by the text box once the search has run.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Each name combo copies its selected index to its paired code combo. The major and middle
        /// category handlers reload the next level only after syncing, so LoadJungBunRyu and
        /// LoadSoBunRyu read the newly selected code.
        /// </summary>
        private void cboSNm1_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboSNm1, cboSCD1);
        private void cboDSNM_SelectedIndexChanged(object sender, EventArgs e) { SyncComboIndex(cboDSNM, cboDSCD); LoadJungBunRyu(); }
        private void cboJSNM_SelectedIndexChanged(object sender, EventArgs e) { SyncComboIndex(cboJSNM, cboJSCD); LoadSoBunRyu(); }
        private void cboSSNM_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboSSNM, cboSSCD);
        private void cboSuGbNm_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboSuGbNm, cboSuGbCd);
        private void cboLotNm_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboLotNm, cboLotCd);
        private void cboPNm1_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboPNm1, cboPCD1);
        private void cboPNm2_SelectedIndexChanged(object sender, EventArgs e) => SyncComboIndex(cboPNm2, cboPCd2);

        private void btnBoxBar_Click(object sender, EventArgs e) => txtBoxBar.Focus();
        private void btnEaBar_Click(object sender, EventArgs e) => txtEaBar.Focus();

        // ── 단가/담당구역 이벤트 ──────────────────────────────

        private void btnDangaSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid is cleared before the empty-code check, so an empty product code leaves
                // an empty grid.
                dgvSalePrice.Rows.Clear();
                string jpcd = txtJpCd.Text.Trim();
                if (string.IsNullOrEmpty(jpcd)) return;

                using var conn = DbHelper.GetMainConnection();
                string mainSaup = AppGlobals.SaupCd;

                // Only customers of the sale or sale-and-purchase type are listed, joined on both
                // business code and customer code, in customer-code order.
                var rows = conn.Query(@"SELECT a.custcd_060, b.sangho_030, a.boxga_060, a.eaga_060
                    FROM WJ060 a INNER JOIN WJ030 b
                      ON b.saup_030 = a.saup_060 AND b.custcd_030 = a.custcd_060
                    WHERE a.saup_060 = @saup AND a.jpcd_060 = @jpcd
                      AND (b.custgb_030 = '매출처' OR b.custgb_030 = '매출입')
                    ORDER BY a.custcd_060",
                    new { saup = mainSaup, jpcd });

                // Dapper's non-generic Query returns rows that can be read as IDictionary<string,
                // object>, so columns are accessed by name; null codes and names become empty
                // strings, and prices go through FmtPrice.
                foreach (IDictionary<string, object> r in rows)
                {
                    dgvSalePrice.Rows.Add(
                        r["custcd_060"]?.ToString()?.Trim() ?? "",
                        r["sangho_030"]?.ToString()?.Trim() ?? "",
                        FmtPrice(r["boxga_060"]),
                        FmtPrice(r["eaga_060"]));
                }
                // A freshly loaded grid matches the database, so nothing is pending.
                _salePriceDirty = false;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020B.btnDangaSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MarkSalePriceDirty() => _salePriceDirty = true;

        /// <summary>
        /// Returns true when nothing is unsaved or the user answers Yes; action is placed into the
        /// prompt text. No is the default button, so pressing Enter keeps the edits and returns
        /// false.
        /// </summary>
        private bool ConfirmSalePriceDiscard(string action)
        {
            if (!_salePriceDirty) return true;
            var r = MessageBox.Show(
                "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.\n\n저장하지 않고 " + action + " 하시겠습니까?",
                "특별단가", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (r != DialogResult.Yes) return false;
            // After an accepted discard the flag is cleared so the next check does not prompt
            // again.
            _salePriceDirty = false;
            return true;
        }

        private void btnDangaSave_Click(object sender, EventArgs e)
        {
            try
            {
                string jpcd = txtJpCd.Text.Trim();
                if (string.IsNullOrEmpty(jpcd))
                {
                    MessageBox.Show("먼저 상품을 조회하세요.", "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                using var conn = DbHelper.GetMainConnection();
                foreach (DataGridViewRow row in dgvSalePrice.Rows)
                {
                    // The new-row placeholder and rows without a customer code are skipped.
                    if (row.IsNewRow) continue;
                    string custcd = row.Cells["custcd_060"].Value?.ToString()?.Trim();
                    if (string.IsNullOrEmpty(custcd)) continue;

                    decimal boxga = 0, eaga = 0;
                    // Commas are removed so "1,200" parses as 1200; an empty or unparsable cell
                    // leaves the value at 0 because TryParse sets its out value to 0 on failure.
                    decimal.TryParse(row.Cells["boxga_060"].Value?.ToString()?.Replace(",", ""), out boxga);
                    decimal.TryParse(row.Cells["eaga_060"].Value?.ToString()?.Replace(",", ""), out eaga);

                    // The update is tried first; it stamps sys_delete with the employee code and
                    // sys_update with the current time as text.
                    int updated = conn.Execute(
                        @"UPDATE WJ060 SET boxga_060=@b, eaga_060=@e,
                        sys_delete=@u, sys_update=convert(varchar(50),cast(getdate() as datetime),20)
                        WHERE saup_060=@saup AND custcd_060=@cust AND jpcd_060=@jpcd",
                        new { b = boxga, e = eaga, u = AppGlobals.EmpCd, saup = AppGlobals.SaupCd, cust = custcd, jpcd });

                    // Zero affected rows means no price exists yet for this customer and product,
                    // so one is inserted with all three time stamps set to the same moment.
                    if (updated <= 0)
                    {
                        conn.Execute(
                            @"INSERT INTO WJ060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060, sys_user,
                              sys_insert, sys_update, sys_delete)
                              VALUES (@saup, @cust, @jpcd, @b, @e, @u,
                              convert(varchar(50),cast(getdate() as datetime),20),
                              convert(varchar(50),cast(getdate() as datetime),20),
                              convert(varchar(50),cast(getdate() as datetime),20))",
                            new { b = boxga, e = eaga, u = AppGlobals.EmpCd, saup = AppGlobals.SaupCd, cust = custcd, jpcd });
                    }

                    // When both prices are 0, the row written just above is deleted. For example,
                    // clearing both cells for a customer removes its special price instead of
                    // storing zeros.
                    if (boxga == 0 && eaga == 0)
                        conn.Execute(@"DELETE FROM WJ060 WHERE saup_060=@saup AND custcd_060=@cust AND jpcd_060=@jpcd",
                            new { saup = AppGlobals.SaupCd, cust = custcd, jpcd });
                }
                // Reached only when every row was processed; an exception goes to the catch block
                // and leaves the flag as it was.
                _salePriceDirty = false;
                MessageBox.Show("저장 되었습니다.", "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020B.btnDangaSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "계약단가", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnDangaIlgwal_Click(object sender, EventArgs e)
        {
            // The typed text is copied as-is into every data row; an empty box leaves that column
            // unchanged. Commas in the text are removed later, when the grid is saved.
            string boxga = txtBoxGa.Text.Trim();
            string eaga  = txtEaGa.Text.Trim();
            foreach (DataGridViewRow row in dgvSalePrice.Rows)
            {
                if (row.IsNewRow) continue;
                if (!string.IsNullOrEmpty(boxga)) row.Cells["boxga_060"].Value = boxga;
                if (!string.IsNullOrEmpty(eaga))  row.Cells["eaga_060"].Value  = eaga;
            }
        }

        private void btnDsSearch_Click(object sender, EventArgs e)
        {
            try
            {
                dgvOrder.Rows.Clear();
                using var conn = DbHelper.GetMainConnection();
                // WHERE 1=1 lets the optional filter be appended with AND; the area column starts
                // empty for every product.
                string sql = @"SELECT j.jpcd_020, j.jpnm_020, '' AS dslotnm
                   FROM WJ020 j WHERE 1=1 ";
                var p = new DynamicParameters();
                p.Add("saup", AppGlobals.SaupCd);

                string lot = "";
                int li = cboSearchLotNm.SelectedIndex;
                // The location code is taken from the code combo at the name combo's index; no
                // selection or an index out of range leaves the filter off.
                if (li >= 0 && li < cboSearchLotCd.Items.Count) lot = cboSearchLotCd.Items[li]?.ToString()?.Trim();
                if (!string.IsNullOrEmpty(lot)) { sql += " AND j.lot_020 = @lot "; p.Add("lot", lot); }
                sql += " ORDER BY j.jpnm_020 ASC";

                var rows = conn.Query(sql, p);
                foreach (IDictionary<string, object> r in rows)
                {
                    int idx = dgvOrder.Rows.Add(
                        r["jpcd_020"]?.ToString()?.Trim() ?? "",
                        r["jpnm_020"]?.ToString()?.Trim() ?? "",
                        r["dslotnm"]?.ToString()?.Trim() ?? "",
                        false);
                    // Tag carries the delivery-area code, which starts empty and is set by
                    // btnDsIlgwal_Click.
                    dgvOrder.Rows[idx].Tag = ""; // 담당구역 코드 초기값
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.btnDsSearch", ex); }
        }

        private void btnDsAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvOrder.Rows) row.Cells["chk"].Value = true;
        }

        private void btnDsRev_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvOrder.Rows)
                row.Cells["chk"].Value = !(row.Cells["chk"].Value is bool b && b);
        }

        private void btnDsClear_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvOrder.Rows) row.Cells["chk"].Value = false;
        }

        private void btnDsIlgwal_Click(object sender, EventArgs e)
        {
            string dsname = cboSvDsNm.Text.Trim();
            string dccd = "";
            // The area code comes from the code combo at the same index as the selected name, and
            // stays empty when nothing valid is selected.
            int idx = cboSvDsNm.SelectedIndex;
            if (idx >= 0 && idx < cboSvDsCd.Items.Count) dccd = cboSvDsCd.Items[idx]?.ToString()?.Trim();

            foreach (DataGridViewRow row in dgvOrder.Rows)
            {
                // Null is replaced with false before Conversions.ToBoolean; unchecked rows keep
                // their previous area.
                if (Conversions.ToBoolean(row.Cells["chk"].Value ?? false))
                {
                    // The area name is shown in the cell, while its code is kept in the row's Tag.
                    row.Cells["dslot"].Value = dsname;
                    row.Tag = dccd; // 담당구역 코드 보관
                }
            }
            MessageBox.Show("담당구역 일괄 세팅 되었습니다.", "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void btnDsSave_Click(object sender, EventArgs e)
        {
            // WJ020.dslot_020 컬럼 미존재로 담당구역 저장 불가
            MessageBox.Show("담당구역(dslot_020) 컬럼이 현 DB에 없어 저장할 수 없습니다.\r\n담당구역 기능을 사용하려면 WJ020.dslot_020 컬럼 복원이 필요합니다.",
                "담당구역", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void btnLotSearch_Click(object sender, EventArgs e)
        {
            try
            {
                dgvLot.Rows.Clear();
                using var conn = DbHelper.GetMainConnection();
                // The LEFT JOIN keeps products with no location or with an unknown location code,
                // showing an empty location name.
                string sql = @"SELECT j.jpcd_020, j.jpnm_020, ISNULL(w.name_010,'') AS lotnm, j.lot_020
                   FROM WJ020 j LEFT JOIN WJ010 w ON w.saup_010=@saup AND w.gubun_010='L' AND w.code_010=j.lot_020
                   WHERE 1=1 ";
                var p = new DynamicParameters();
                p.Add("saup", AppGlobals.SaupCd);

                int li1 = cboSearchLotNm1.SelectedIndex;
                // The location filter is taken from the name combo's index in the paired code
                // combo; anything out of range yields no filter.
                string la1 = li1 >= 0 && li1 < cboSearchLotCd1.Items.Count ? cboSearchLotCd1.Items[li1]?.ToString()?.Trim() : "";
                if (!string.IsNullOrEmpty(la1)) { sql += " AND j.lot_020 = @lot "; p.Add("lot", la1); }
                sql += " ORDER BY j.jpnm_020 ASC";

                var rows = conn.Query(sql, p);
                foreach (IDictionary<string, object> r in rows)
                {
                    int idx = dgvLot.Rows.Add(
                        r["jpcd_020"]?.ToString()?.Trim() ?? "",
                        r["jpnm_020"]?.ToString()?.Trim() ?? "",
                        r["lotnm"]?.ToString()?.Trim() ?? "",
                        false);
                    // Tag keeps the location code, so saving writes the code rather than the
                    // displayed name.
                    dgvLot.Rows[idx].Tag = r["lot_020"]?.ToString()?.Trim() ?? "";
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.btnLotSearch", ex); }
        }

        private void btnLotAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvLot.Rows) row.Cells["chk"].Value = true;
        }

        private void btnLotRev_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvLot.Rows)
                row.Cells["chk"].Value = !(row.Cells["chk"].Value is bool b && b);
        }

        private void btnLotClear_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvLot.Rows) row.Cells["chk"].Value = false;
        }

        private void btnLotIlgwal_Click(object sender, EventArgs e)
        {
            string lotnm = cboSearchLotNm2.Text.Trim();
            string lotcd = "";
            int idx = cboSearchLotNm2.SelectedIndex;
            // The location code is read from the code combo at the selected name's index; with no
            // valid selection it stays empty.
            if (idx >= 0 && idx < cboSearchLotCd2.Items.Count) lotcd = cboSearchLotCd2.Items[idx]?.ToString()?.Trim();

            foreach (DataGridViewRow row in dgvLot.Rows)
            {
                if (Conversions.ToBoolean(row.Cells["chk"].Value ?? false))
                {
                    // The name goes to the visible cell and the code to Tag, which
                    // btnLotSave_Click reads.
                    row.Cells["lot"].Value = lotnm;
                    row.Tag = lotcd;
                }
            }
            MessageBox.Show("위치 일괄 세팅 되었습니다.", "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void btnLotSave_Click(object sender, EventArgs e)
        {
            try
            {
                using var conn = DbHelper.GetMainConnection();
                int cnt = 0;
                foreach (DataGridViewRow row in dgvLot.Rows)
                {
                    // Only checked rows are saved; the product code comes from the first cell and
                    // the location code from Tag, which may be an empty string.
                    if (!Conversions.ToBoolean(row.Cells["chk"].Value ?? false)) continue;
                    string jpcd = row.Cells[0].Value?.ToString()?.Trim();
                    string lotcd = row.Tag?.ToString()?.Trim() ?? "";
                    if (string.IsNullOrEmpty(jpcd)) continue;

                    // The update matches on product code alone and stamps the employee code and
                    // current time.
                    conn.Execute("UPDATE WJ020 SET lot_020=@lot, sys_delete=@u, sys_update=convert(varchar(50),cast(getdate() as datetime),20) WHERE jpcd_020=@jp",
                        new { lot = lotcd, u = AppGlobals.EmpCd, saup = AppGlobals.SaupCd, jp = jpcd });
                    // Counts rows sent to the database, not rows actually changed.
                    cnt++;
                }
                // The count is shown with thousands separators, so 1234 appears as "1,234".
                MessageBox.Show($"{cnt:#,##0} 건 위치 저장 되었습니다.", "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020B.btnLotSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "위치관리", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ── 중분류/소분류 연동 ─────────────────────────────────

        private void LoadJungBunRyu()
        {
            try
            {
                // A new major category invalidates both lower levels, so middle and minor combos
                // are cleared together.
                cboJSCD.Items.Clear(); cboJSNM.Items.Clear();
                cboSSCD.Items.Clear(); cboSSNM.Items.Clear();
                string dsgb = cboDSCD.Text.Trim();
                // With no major code selected, both lower levels stay empty.
                if (string.IsNullOrEmpty(dsgb)) return;
                using var conn = DbHelper.GetMainConnection();
                // Middle categories are filtered by the selected major code and sorted by name.
                FillComboPair(conn, cboJSCD, cboJSNM,
                    @"SELECT code_022,name_022 FROM WJ022 WHERE sort_022=@sort1 ORDER BY name_022",
                    new { sort1 = dsgb });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.LoadJungBunRyu", ex); }
        }

        private void LoadSoBunRyu()
        {
            try
            {
                // Only the minor level is cleared here, since the middle selection is still valid.
                cboSSCD.Items.Clear(); cboSSNM.Items.Clear();
                string dsgb = cboDSCD.Text.Trim();
                string jsgb = cboJSCD.Text.Trim();
                // Both the major and middle codes are needed to filter minor categories; if either
                // is empty the combo stays empty.
                if (string.IsNullOrEmpty(dsgb) || string.IsNullOrEmpty(jsgb)) return;
                using var conn = DbHelper.GetMainConnection();
                FillComboPair(conn, cboSSCD, cboSSNM,
                    @"SELECT code_023,name_023 FROM WJ023 WHERE sort1_023=@sort1 AND sort2_023=@sort2 ORDER BY name_023",
                    new { sort1 = dsgb, sort2 = jsgb });
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.LoadSoBunRyu", ex); }
        }

        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row have a negative row index and are ignored.
            if (e.RowIndex < 0) return;
            var cell = dgv.Rows[e.RowIndex].Cells["jpcd"];
            var val  = cell.Value?.ToString();
            // Rows with an empty product code do nothing; otherwise the code is stored where
            // ProSearchPumMok reads it.
            if (!string.IsNullOrEmpty(val))
            {
                _fdsJpCd = val.Trim();
                ProSearchPumMok();
            }
        }

        private void ProSetCombo()
        {
            try
            {
                // Fixed option lists are appended to whatever items are already present.
                cboSilsa.Items.AddRange(new object[] { "실사", "미실사" });
                cboVat.Items.AddRange(new object[] { "과세", "면세" });
                cboStop.Items.AddRange(new object[] { "", "거래", "중단" });
                cboStopGb.Items.AddRange(new object[] { "", "거래", "중단" });
                // Index 1 selects the first real entry because index 0 is blank.
                cboStopGb.SelectedIndex = 1; // "거래"

                cboDanGb.Items.AddRange(new object[] { "B", "C", "D", "E", "F", "G", "H" });
                // The first price grade is selected by default.
                cboDanGb.SelectedIndex = 0;

                // 주문그룹 검색: 빈 첫 행 + DB 이름
                cboSearchOrGb.Items.Clear();
                // The blank first entry means no order-group filter.
                cboSearchOrGb.Items.Add("");
                // This inner try swallows errors, so a failed query leaves only the blank item and
                // the remaining combos still load.
                try { using var conDU2 = DbHelper.GetMainConnection();
                    // Grouping by name and ordering by MIN(code) lists each name once, ordered by
                    // its lowest code.
                    foreach (var nm in conDU2.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)",
                        new { saup = AppGlobals.SaupCd }))
                        cboSearchOrGb.Items.Add(nm?.Trim() ?? "");
                } catch { }
                // Index 0 is the blank entry, so no filter is selected by default.
                cboSearchOrGb.SelectedIndex = 0;

                // DB에서 콤보 아이템 로드
                using var conn = DbHelper.GetMainConnection();
                string saup = AppGlobals.SaupCd;

                // 상품종류 (WJ021)
                FillComboPair(conn, cboDSCD, cboDSNM,
                    "SELECT code_021,name_021 FROM WJ021 WHERE saup_021=@saup ORDER BY name_021,code_021", new { saup });
                // The same category query fills a second code/name pair for the other category
                // combo.
                FillComboPair(conn, cboSCD1, cboSNm1,
                    "SELECT code_021,name_021 FROM WJ021 WHERE saup_021=@saup ORDER BY name_021,code_021", new { saup });
                // 상품위치 (WJ010 gubun='L')
                const string lotSql = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L' ORDER BY name_010";
                FillComboPair(conn, cboLotCd, cboLotNm, lotSql, new { saup });
                // The blank entry is added at the end of both combos, at the same index, so
                // choosing it syncs to an empty code.
                cboLotCd.Items.Add(""); cboLotNm.Items.Add("");

                // The three search location pairs use the same query but get no blank entry.
                FillComboPair(conn, cboSearchLotCd, cboSearchLotNm, lotSql, new { saup });
                FillComboPair(conn, cboSearchLotCd1, cboSearchLotNm1, lotSql, new { saup });
                FillComboPair(conn, cboSearchLotCd2, cboSearchLotNm2, lotSql, new { saup });
                const string dslotSql = "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='L1' ORDER BY name_010";
                FillComboPair(conn, cboDsLotCd, cboDsLotNm, dslotSql, new { saup });
                // As with the location pair, a blank entry is added to both area combos at the
                // same index.
                cboDsLotCd.Items.Add(""); cboDsLotNm.Items.Add("");
                // The area pair used for bulk assignment has no blank entry.
                FillComboPair(conn, cboSvDsCd, cboSvDsNm, dslotSql, new { saup });
                // 사업자구분 (WJ010 gubun='E')
                FillComboPair(conn, cboSuGbCd, cboSuGbNm,
                    "SELECT code_010,name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='E'", new { saup });
                // 보관방법 (WJ010 gubun='T')
                FillComboSingle(conn, cboKeepway1, "SELECT name_010 FROM WJ010 WHERE saup_010=@saup AND gubun_010='T'", new { saup });
                // 주문그룹
                FillComboSingle(conn, cboOrGb, "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)", null);
                // 대표분류 (WJ0211)
                FillComboPair(conn, cboPCD1, cboPNm1,
                    "SELECT code_0211,name_0211 FROM WJ0211 ORDER BY name_0211,code_0211", null);
                // The second representative-category pair is filled from the same query as the
                // first.
                FillComboPair(conn, cboPCd2, cboPNm2,
                    "SELECT code_0211,name_0211 FROM WJ0211 ORDER BY name_0211,code_0211", null);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.ProSetCombo", ex); }
        }
    }
}
