/*
 * Lets the user pick a sales customer, load that customer's WJ062 item rows joined to WJ020 item
 * details, edit the order-number column, save rows by trying an update and inserting when nothing
 * matched, and delete single rows. A customer is chosen either through the name box, where
 * DoCustSearch checks for a match and opens the CustSearchHelper popup, or by typing a code into
 * txtCustCd. Clearing the code whenever the name text changes means every place that writes the
 * name must write the code afterwards. On load, a MENU021 permission string hides toolbar buttons
 * and the registry restores the layout. After the form is shown, each resize and the close store
 * the layout again.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    /// <summary>일배주문순서 설정 폼 -- WJ062 (Dapper).</summary>
    public partial class frmDN0062 : Form
    {
        /// <summary>
        /// Set in Shown. It keeps Resize events raised during load, including the SetBounds in
        /// RestoreSettings, from overwriting the stored layout before it has been read.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Opened under HKEY_CURRENT_USER, so the layout is kept per Windows user on each PC.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0062";

        // ══════════════════════════════════════════════════════════════
        // Form 로드 / 단축키
        // ══════════════════════════════════════════════════════════════
        private void frmDN0062_Load(object sender, EventArgs e)
        {
            // Runs before the first display. Since ProcessCmdKey checks Visible, a hidden button
            // also disables its shortcut key.
            ApplyMenuPermission();
            RestoreSettings();   // per-PC 폼/그리드 layout (registry, HKEY_CURRENT_USER)
        }

        private void frmDN0062_Shown(object sender, EventArgs e)
        {
            // From here on, Resize events start saving the layout.
            _formShown = true;

            // 포커스는 매출처 '명칭' 텍스트박스(txtCustNm)로.
            this.txtCustNm.Focus();
        }

        private void frmDN0062_FormClosed(object sender, FormClosedEventArgs e)
        {
            // While minimized, Left, Top and size hold minimized bounds rather than the normal
            // layout, so nothing is saved in that state. The menu tab is removed only when the MDI
            // parent is a frmMain.
            if (this.WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN0062");
        }

        // ══════════════════════════════════════════════════════════════
        // Resize / Move → 설정 저장
        // ══════════════════════════════════════════════════════════════
        private void frmDN0062_Resize(object sender, EventArgs e)
        {
            // Ignores resizes that happen before the form is shown, such as the one
            // RestoreSettings causes.
            if (!_formShown) return;
            if (this.WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // ══════════════════════════════════════════════════════════════
        // 단축키
        // ══════════════════════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused control sees the key, so these shortcuts work from the grid
            // and the text boxes. Returning true consumes the key; a break falls through to the
            // base handling.
            switch (keyData)
            {
                case Keys.F6:  if (btnSearch.Visible) { ProSearch();    return true; } break;
                // F8 is consumed whether the user answers Yes or No; only Yes saves.
                case Keys.F8:  if (btnSave.Visible) { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); return true; } break;
                case Keys.F11: if (btnDelete.Visible) { ProDeleteRow(); return true; } break;
                case Keys.F9:  if (btnPrint.Visible) { GridReportHelper.PrintGrid(this, this.dgv, this.Text, BuildReportCondition()); return true; } break;
                case Keys.F10: if (btnExcel.Visible) { GridReportHelper.ExcelExport(this, this.dgv, this.Text, BuildReportCondition()); return true; } break;
                // F12 and Escape do not check button visibility.
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════════════════════════════════════════
        // 메뉴 권한
        // ══════════════════════════════════════════════════════════════
        private void ApplyMenuPermission()
        {
            try
            {
                string useKey = "";
                using (var cn = DbHelper.GetMainConnection())
                {
                    // With no matching row the query yields null, which becomes an empty string.
                    useKey = Dapper.SqlMapper.QueryFirstOrDefault<string>(cn,
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0062" }) ?? "";
                }

                // With no permission row, or an empty string, every button keeps the visibility
                // set by the designer.
                if (string.IsNullOrEmpty(useKey)) return;

                // Positions are 1-based. For example, "101101" shows search (position 1), save
                // (3), delete (4) and Excel (6), and hides print and print setup (5).
                btnSearch.Visible    = GetBit(useKey, 1);
                btnSave.Visible      = GetBit(useKey, 3);
                btnDelete.Visible    = GetBit(useKey, 4);
                btnPrint.Visible     = GetBit(useKey, 5);
                // Print setup shares position 5 with print.
                btnPrintSetup.Visible= GetBit(useKey, 5);
                btnExcel.Visible     = GetBit(useKey, 6);
            }
            catch (Exception ex)
            {
                // A failing permission query is logged and leaves the buttons as designed.
                ErrorLogger.Log("frmDN0062.ApplyMenuPermission", ex);
            }
        }

        /// <summary>
        /// Only a literal "0" hides a button. An empty string or a position beyond the end counts
        /// as allowed, so "10" with idx 5 returns true.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        // ══════════════════════════════════════════════════════════════
        // 조회 → WJ062 JOIN
        // ══════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // A search needs a code; the name alone is not enough.
            string custCd = txtCustCd.Text.Trim();
            if (custCd.Length == 0)
            {
                MessageBox.Show("거래처를 입력해주세요.", this.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                // The grid is cleared before the query, so a failed or empty search leaves it
                // empty.
                dgv.Rows.Clear();

                var sql = new StringBuilder();
                sql.AppendLine("SELECT t.jpcd_062 AS jpcd, j.jpnm_020 AS jpnm,");
                sql.AppendLine("       j.unit_020 AS unit, j.danwi_020 AS danwi,");
                sql.AppendLine("       t.no_062   AS no");
                sql.AppendLine("  FROM WJ062 t");
                // The LEFT JOIN keeps WJ062 rows whose item is missing from WJ020; those rows show
                // empty name, spec and unit.
                sql.AppendLine("  LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_062");
                sql.AppendLine(" WHERE t.saup_062 = @Saup AND t.custcd_062 = @Cust");

                // Both orders sort by no_062 first. The option only decides ties among equal order
                // numbers: item name when checked, item code otherwise.
                if (optSortName.Checked)
                    sql.AppendLine(" ORDER BY t.no_062, j.jpnm_020 ASC");
                else
                    sql.AppendLine(" ORDER BY t.no_062, t.jpcd_062 ASC");

                List<OrderRow> rows;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 거래처명 자동 세팅
                    txtCustNm.Text = Dapper.SqlMapper.QueryFirstOrDefault<string>(cn,
                        "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C",
                        new { C = custCd }) ?? "";
                    // Writing txtCustNm fires its TextChanged, which clears txtCustCd, so the
                    // trimmed code is written back here.
                    txtCustCd.Text = custCd;

                    rows = Dapper.SqlMapper.Query<OrderRow>(cn, sql.ToString(),
                        new { Saup = AppGlobals.SaupCd, Cust = custCd }).AsList();
                }

                // An empty result shows a message and leaves the grid cleared.
                if (rows.Count == 0)
                {
                    MessageBox.Show("등록된 일배 자료가 없습니다.", this.Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // rn is only the displayed 1-based row number. It is independent of the stored
                // no_062.
                int rn = 0;
                foreach (var r in rows)
                {
                    rn++;
                    // The cells fill columns 0 to 5 in order. Item code lands in Cells[1] and the
                    // order number in Cells[5]; save and delete read those indexes.
                    int idx = dgv.Rows.Add(
                        rn, r.jpcd, r.jpnm, r.unit, r.danwi,
                        r.no.HasValue ? r.no.Value.ToString() : "");
                    dgv.Rows[idx].Tag = r.jpcd;
                }

                // The count is formatted with thousands separators, so 1234 rows show as "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0062.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Dapper fills these properties by matching the SQL column aliases. no is nullable because
        /// no_062 can be NULL.
        /// </summary>
        private class OrderRow
        {
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public int? no { get; set; }
        }

        // ══════════════════════════════════════════════════════════════
        // 저장
        // ══════════════════════════════════════════════════════════════
        private void ProSave()
        {
            // Commits a cell edit that is still in progress, so a value just typed into the
            // order-number column is read below.
            dgv.EndEdit();
            string custCd = txtCustCd.Text.Trim();
            // Returns without a message when no customer code is set.
            if (custCd.Length == 0) return;

            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("저장할 자료가 없습니다.", this.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    int saved = 0;
                    int no = dgv.Rows.Count;
                    // k is the 1-based grid position and is written as seq_062 on insert; the
                    // upsert matches stored rows by company, customer and item only.
                    for (int k = 1; k <= no; k++)
                    {
                        DataGridViewRow row = dgv.Rows[k - 1];
                        // Rows without an item code are skipped and not counted in saved.
                        string jpcd = row.Cells[1].Value?.ToString();
                        if (string.IsNullOrEmpty(jpcd)) continue;

                        int qty = 0;
                        // Text that int.TryParse rejects, such as an empty cell or "1,200", leaves
                        // qty at 0, and 0 is stored.
                        int.TryParse(row.Cells[5].Value?.ToString(), out qty);

                        // UPSERT: UPDATE 시도, 없으면 INSERT
                        var updated = Dapper.SqlMapper.Execute(cn,
                            "UPDATE WJ062 SET no_062 = @No, " +
                            " sys_user = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) " +
                            " WHERE saup_062 = @Saup AND custcd_062 = @C AND jpcd_062 = @J",
                            new { Saup = AppGlobals.SaupCd, C = custCd, J = jpcd, Seq = k, No = qty, User = AppGlobals.EmpCd });

                        // Zero rows updated means no row matched this company, customer and
                        // item, so a new row is inserted with both insert and update stamps
                        // set to now.
                        if (updated == 0)
                        {
                            // Each row is written with its own command and no transaction. An
                            // exception partway through leaves the earlier rows written and
                            // reports the error.
                            Dapper.SqlMapper.Execute(cn,
                                "INSERT INTO WJ062 (" +
                                "saup_062, custcd_062, jpcd_062, seq_062, no_062, " +
                                " sys_user, sys_insert, sys_update) VALUES (" +
                                "@Saup, @C, @J, @Seq, @No, @User, " +
                                " CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))",
                                new { Saup = AppGlobals.SaupCd, C = custCd, J = jpcd, Seq = k, No = qty, User = AppGlobals.EmpCd });
                        }

                        // Updates and inserts are counted alike.
                        saved++;
                    }

                    lblStatus.Text = $"  저장 완료 — {saved}건";
                }

                MessageBox.Show("저장이 완료되었습니다.", this.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0062.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Restores the cursor on both success and error.
                Cursor = Cursors.Default;
            }
        }

        private void ProDeleteRow()
        {
            // CurrentRow is null when the grid has no rows.
            if (dgv.CurrentRow == null) return;
            string custCd = txtCustCd.Text.Trim();
            string jpcd = dgv.CurrentRow.Cells[1].Value?.ToString();
            if (string.IsNullOrEmpty(custCd) || string.IsNullOrEmpty(jpcd)) return;

            // Button2 (No) is the default, so pressing Enter on the prompt does not delete.
            if (DeleteConfirm.Show($"상품 [{jpcd}] 일배 자료를 삭제하시겠습니까?", this.Text,
                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                   MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Removes every WJ062 row that matches the company, customer and item.
                    Dapper.SqlMapper.Execute(cn,
                        "DELETE FROM WJ062 WHERE saup_062 = @Saup AND custcd_062 = @C AND jpcd_062 = @J",
                        new { Saup = AppGlobals.SaupCd, C = custCd, J = jpcd });
                }

                // The grid row is removed only after the DELETE returns. An exception leaves the
                // row shown.
                dgv.Rows.RemoveAt(dgv.CurrentRow.Index);
                lblStatus.Text = "  삭제 완료 — " + jpcd;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0062.ProDeleteRow", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string BuildReportCondition()
        {
            // With no code, prints and exports carry no condition line. Otherwise code and name
            // are joined, e.g. "C1" and "AB" give "[ 거래처: C1 AB ]".
            if (string.IsNullOrEmpty(txtCustCd.Text.Trim())) return "";
            return $"[ 거래처: {txtCustCd.Text.Trim()} {txtCustNm.Text.Trim()} ]";
        }

        // ══════════════════════════════════════════════════════════════
        // 이벤트 핸들러
        // ══════════════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }
        private void btnDelete_Click(object sender, EventArgs e) => ProDeleteRow();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, this.dgv, this.Text, BuildReportCondition());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, this.dgv, this.Text, BuildReportCondition());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => this.Close();

        /// <summary>
        /// The designer gives this button zero size and hides it. The popup type is resolved by
        /// name at run time; when the type is absent or anything throws, the not-ready message is
        /// shown instead.
        /// </summary>
        private void btnPickCust_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = Type.GetType("SylaFen.frmSearchCust");
                if (frm != null)
                {
                    using (var f = (Form)Activator.CreateInstance(frm))
                    {
                        if (f.ShowDialog(this) == DialogResult.OK)
                        {
                            // The chosen code comes back in the dialog's Tag. Only the code box is
                            // filled; the name updates when txtCustCd_Leave fires.
                            string code = f.Tag?.ToString();
                            if (!string.IsNullOrEmpty(code)) txtCustCd.Text = code;
                        }
                    }
                    return;
                }
            }
            catch { /* fall through */ }
            MessageBox.Show("거래처 검색 팝업은 준비 중입니다.", this.Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            // Searches directly by code. SuppressKeyPress stops the Enter key from reaching the
            // text box.
            if (e.KeyCode == Keys.Enter) { ProSearch(); e.SuppressKeyPress = true; }
        }

        private void txtCustNm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // ★ Enter / F1 — CustSearchHelper 로 매출처 검색.
            switch (e.KeyCode)
            {
                // Enter and F1 both start the name search; F1 also sets Handled.
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the code, so a later search asks for a customer.
            txtCustCd.Text = "";
        }

        // ── 매출처 '명칭' → CustSearchHelper 팝업
        private void DoCustSearch()
        {
            // An empty keyword only returns focus to the name box.
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                // Checks for a match before opening the popup, so an unmatched keyword shows a
                // message and selects the text for retyping.
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.",
                                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }

                // Returns null when the user cancels the popup, which leaves both boxes unchanged.
                var selected = CustSearchHelper.Search(kw, "매출처", "",
                    this, null, null);
                if (selected == null) return;

                // The name is written before the code, because writing the name clears txtCustCd
                // through TextChanged.
                txtCustNm.Text = selected.Sangho;
                txtCustCd.Text = selected.CustCd;

                // 거래처 확정 → 그리드 자동 조회
                if (string.IsNullOrWhiteSpace(selected.CustCd))
                {
                    MessageBox.Show("등록된 거래처가 아닙니다.", "확인",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log(Name + ".DoCustSearch", ex); }
        }

        // ── 거래처 존재 여부 — 검색어가 거래처코드/명칭 중 하나라도 일치하면 true
        private bool CustExists(string kw)
        {
            // A blank keyword counts as no match without querying.
            if (string.IsNullOrWhiteSpace(kw)) return false;

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // A match is an exact code or a name containing the keyword, restricted to
                    // this company and to the two sales customer kinds. For example, "AB" becomes
                    // the pattern "%AB%".
                    int cnt = cn.ExecuteScalar<int>(
                        @"SELECT COUNT(*) FROM WJ030
                           WHERE saup_030 = @S
                             AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                             AND (custgb_030 = '매출처' OR custgb_030 = '매출입')",
                        new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" });
                    return cnt > 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(Name + ".CustExists", ex);
                return true; // 에러 시 팝업으로 위임
            }
        }

        private void txtCustCd_Leave(object sender, EventArgs e)
        {
            string custCd = txtCustCd.Text.Trim();
            // An empty code clears the name. Clearing the name fires TextChanged, which writes the
            // already empty code again.
            if (custCd.Length == 0) { txtCustNm.Text = ""; return; }
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Writing the name clears txtCustCd through TextChanged, so the trimmed code
                    // is written back on the next line.
                    txtCustNm.Text = Dapper.SqlMapper.QueryFirstOrDefault<string>(cn,
                        "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C",
                        new { C = custCd }) ?? "";
                    txtCustCd.Text = custCd;
                }
            }
            catch { /* ignore */ }
        }

        // ══════════════════════════════════════════════════════════════
        // Form Layout Persist (per-PC, registry HKEY_CURRENT_USER)
        // Form 위치/크기/윈도우상태 + dgv 컬럼 폭 자동 영속화.
        // ══════════════════════════════════════════════════════════════
        private void SaveAllSettings()
        {
            try
            {
                // Opens the key for writing, or creates it on first save.
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT, writable: true)
                              ?? Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                    // Stores the FormWindowState value as an integer; RestoreSettings honours only
                    // Maximized.
                    rk.SetValue("FORM_STATE", (int)this.WindowState, RegistryValueKind.DWord);

                    // Widths are stored by column position as COL_W_0, COL_W_1 and so on, so
                    // inserting or reordering columns shifts which width goes to which column.
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue("COL_W_" + i, dgv.Columns[i].Width, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0062.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // Without a stored key the designer size of 1300 by 800 stays. The defaults
                    // below apply only to values missing from an existing key.
                    if (rk == null) return;

                    int w = RegGetInt(rk, "FORM_WIDTH", 900);
                    int h = RegGetInt(rk, "FORM_HEIGHT", 700);
                    int l = RegGetInt(rk, "FORM_LEFT", 60);
                    int t = RegGetInt(rk, "FORM_TOP", 60);

                    // Raises stored sizes below MinimumSize, e.g. a stored width of 600 becomes
                    // 800.
                    w = Math.Max(w, this.MinimumSize.Width);
                    h = Math.Max(h, this.MinimumSize.Height);

                    var screen = Screen.PrimaryScreen!.WorkingArea;
                    // Positions outside the primary screen's working area, less a 200-pixel
                    // margin, fall back to 60. On a 1920-wide area a stored left of 1800 exceeds
                    // 1720 and becomes 60; negative positions from other monitors also reset.
                    if (l < 0 || l > screen.Width - 200) l = 60;
                    if (t < 0 || t > screen.Height - 200) t = 60;
                    this.SetBounds(l, t, w, h);

                    int state = RegGetInt(rk, "FORM_STATE", (int)FormWindowState.Normal);
                    // Any stored state other than Maximized restores as Normal.
                    this.WindowState = state == (int)FormWindowState.Maximized
                        ? FormWindowState.Maximized : FormWindowState.Normal;

                    // Column widths are applied only when at least the first width was saved.
                    // Values of 10 or less keep the designer width.
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < dgv.Columns.Count; i++)
                        {
                            int cw = RegGetInt(rk, "COL_W_" + i, 0);
                            if (cw > 10) dgv.Columns[i].Width = cw;
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0062.RestoreSettings", ex); }
        }

        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            // Reading through ToString accepts both DWORD and string values. A missing or
            // unparseable value returns defaultVal.
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int n) ? n : defaultVal;
        }
    }
}
