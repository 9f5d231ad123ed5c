/*
 * Windows Forms screen for keeping the SEP010 user rows of one business site, shown as a grid of
 * code, name, second name, password, four Y/blank flags and a remark. Load fills the site combo,
 * and Shown runs the first ProSearch; after that the combo, F6 or the search button, and the two
 * panel filter buttons rerun it, with _empFilter choosing all codes, codes not starting with '9',
 * or codes starting with '9'. ProSearch records every loaded code in _origKeys, and CellEndEdit
 * and ProSave use that set to tell existing rows (UPDATE, no checks) from new ones (INSERT after
 * duplicate and WJ050 checks). Deletion removes a code from SEP010, menu021 and menu022 in one
 * transaction, and the window bounds are kept per user in the registry.
 */
using Dapper;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class menuSEP010 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads for
        /// the window position and size.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\menuSEP010";
        /// <summary>
        /// Stays false until Form_Shown. While it is false, Resize does not save bounds, and the
        /// combo change that LoadSaup raises during Load does not start a search.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Stored in a row's Tag to mark the row for deletion; MarkedEmpCds only tests Tag for
        /// non-null, so the text itself is never compared.
        /// </summary>
        private const string DEL_MARK = "DEL";
        /// <summary>
        /// When Scope.HasSacd is true, ProSearch limits the query to the single empcd given by
        /// Scope.Sacd.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();
        /// <summary>
        /// Holds the trimmed, upper-cased codes from the last ProSearch. Any code in this set
        /// counts as existing: save updates it and the edit checks skip it. ProSearch clears and
        /// refills the set, including after every save and delete.
        /// </summary>
        private System.Collections.Generic.HashSet<string> _origKeys = new(); // 최초 로드된 사원(PK=empcd) — 신규/기존 판별
        /// <summary>
        /// Dapper maps the ProSearch SELECT columns by name onto these properties; the four flag
        /// columns arrive as strings, and only an exact "Y" becomes a checked box.
        /// </summary>
        private class RowSep10 { public string empcd { get; set; } public string empnm { get; set; } public string empsnm { get; set; } public string password { get; set; } public string sup { get; set; } public string emp { get; set; } public string act { get; set; } public string mng { get; set; } public string remark { get; set; } }
        /// <summary>
        /// Row of the LoadSaup query: code is a distinct saupgb value, and sangho is its WJ000 name
        /// or an empty string when no name joins.
        /// </summary>
        private class SaupRow { public string code { get; set; } public string sangho { get; set; } }
        // 전체(0) / 본사사원(1, empcd 첫글자≠'9') / 가맹점(2, empcd 첫글자='9')
        private int _empFilter;

        /// <summary>
        /// Not assigned anywhere in this class; Dispose checks it for null before disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing fields for the controls. The private properties at the end of the class wrap
        /// them, and the setters for the buttons, combo and grid attach the event handlers, so
        /// controls must be assigned through those properties, as InitializeComponent_Impl does.
        /// </summary>
        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton _btnNew;
        private System.Windows.Forms.ToolStripButton _btnSave;
        private System.Windows.Forms.ToolStripButton _btnDelete;
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.ComboBox _cboSaup;
        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl builds every control; the
        /// form-level handlers are attached once the controls exist.
        /// </summary>
        public menuSEP010()
        {
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            this.Load += new System.EventHandler(this.Form_Load);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_FormClosed);
            this.Resize += new System.EventHandler(this.Form_Resize);
        }

        private void Form_Load(object sender, System.EventArgs e)
        {
            // Bounds are restored before the site list loads. LoadSaup selecting index 0 does not
            // search yet, because _formShown is still false.
            RestoreSettings();
            LoadSaup();
        }

        private void Form_Shown(object sender, System.EventArgs e)
        {
            // Set before the first search so that later Resize events save bounds and later combo
            // changes trigger a search.
            _formShown = true;
            // Makes the password column (index 3) visible when the form first appears.
            this.dgv.Columns[3].Visible = true;
            // The first query runs with _empFilter at its default of 0, which means no code
            // filter.
            ProSearch();
        }

        private void Form_FormClosed(object? sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Bounds are saved only from a window that is not minimized, because a minimized form
            // reports off-screen Left and Top values that would otherwise be restored next time.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("menuSEP010");
        }

        private void Form_Resize(object? sender, System.EventArgs e)
        {
            // Ignores resizes that happen during construction and Load, before the form is shown,
            // as well as resizes while the form is minimized.
            if (!_formShown || this.WindowState == System.Windows.Forms.FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Function keys act as toolbar shortcuts. Handled keys return true so the grid does not
        /// also act on them, and every other key goes to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {
                // F6 resets the filter to all rows, the same as the search button; only the two
                // panel buttons set filter 1 or 2.
                case System.Windows.Forms.Keys.F6: _empFilter = 0; ProSearch(); return true;
                case System.Windows.Forms.Keys.F7: ProNew(); return true;
                case System.Windows.Forms.Keys.F8: ProSaveConfirm(); return true;
                case System.Windows.Forms.Keys.F11: ProDelete(); return true;
                case System.Windows.Forms.Keys.F9: GridReportHelper.PrintGrid(this, this.dgv, this.Text); return true;
                case System.Windows.Forms.Keys.F10: GridReportHelper.ExcelExport(this, this.dgv, this.Text); return true;
                // Closing raises FormClosed, which saves the bounds and removes the menu tab.
                case System.Windows.Forms.Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Fills the site combo with one entry for each distinct saupgb in SEP010, written as the
        /// code, two spaces, then the WJ000 name when that name is non-empty (for example "01
        /// name", or just "01"). TruncSaup later takes the code back out of that text.
        /// </summary>
        private void LoadSaup()
        {
            cboSaup.Items.Clear();
            try
            {
                // Any connection or query exception is swallowed, so the combo may be left empty
                // for the fallback below.
                using var cn = DbHelper.GetMainConnection();
                var list = cn.Query<SaupRow>(
                    @"SELECT X.saupgb AS code, ISNULL(W.sangho_000, '') AS sangho
                      FROM (SELECT DISTINCT saupgb FROM SEP010) X
                      LEFT OUTER JOIN WJ000 W ON W.code_000 = X.saupgb
                      ORDER BY X.saupgb").AsList();
                foreach (var r in list)
                {
                    var code = (r.code ?? "").Trim();
                    var nm   = (r.sangho ?? "").Trim();
                    cboSaup.Items.Add(nm.Length > 0 ? code + "  " + nm : code);
                }
            }
            catch { }
            // If the query failed or returned nothing, AppGlobals.SaupCd is added so that index 0
            // exists and searches still have a site code.
            if (cboSaup.Items.Count == 0) cboSaup.Items.Add(AppGlobals.SaupCd);
            // This raises SelectedIndexChanged, which is ignored during Load because _formShown is
            // still false.
            cboSaup.SelectedIndex = 0;
        }

        /// <summary>
        /// Takes the site code from the combo text by cutting at the first space: "01  name" gives
        /// "01", "01" stays "01", and null or empty text falls back to AppGlobals.SaupCd. Because
        /// the test is p &gt; 0, a space at index 0 is not a separator, and such text is only
        /// trimmed.
        /// </summary>
        private string TruncSaup(string? s)
        {
            if (string.IsNullOrEmpty(s)) return AppGlobals.SaupCd;
            int p = s.IndexOf(' ');
            return p > 0 ? s.Substring(0, p).Trim() : s.Trim();
        }

        private void cboSaup_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Changing the site reruns the search with the current _empFilter, so a head-office or
            // '9'-code filter carries over to the new site.
            if (_formShown) ProSearch();
        }

        /// <summary>
        /// Rebuilds the grid and _origKeys from SEP010 for the selected site, adding SQL conditions
        /// for the system account, _empFilter and the user scope, ordered by empcd. Clearing the
        /// rows first drops any deletion marks and any unsaved new rows. Errors are logged and
        /// shown, and any rows added before the failure stay in the grid.
        /// </summary>
        private void ProSearch()
        {
            try
            {
                dgv.Rows.Clear();
                _origKeys.Clear();
                string saup = TruncSaup(cboSaup.Text);
                // The login code, trimmed and never null, is compared against the two system codes
                // and against the current date formatted yyyyMMdd.
                string me = (AppGlobals.EmpCd ?? "").Trim();
                // 관리자 계정(시스템 계정/1000/날짜)만 시스템 계정 행까지 조회
                bool viewOther = me.Equals("QUATAFEN", System.StringComparison.OrdinalIgnoreCase)
                    || me == "1000"
                    || me == System.DateTime.Now.ToString("yyyyMMdd");
                string sql = @"SELECT empcd, empnm, empsnm, password, sup, emp, act, mng, remark
                      FROM SEP010 WHERE saupgb=@S ";
                // For any other login, the named system account's row is left out of the result.
                if (!viewOther) sql += " AND empcd <> 'QUATAFEN' ";
                // Filter 1 keeps codes whose first character is not '9', and filter 2 keeps codes
                // starting with '9'; filter 0 adds no condition.
                if (_empFilter == 1) sql += " AND substring(empcd,1,1) <> '9' ";       // 본사사원
                else if (_empFilter == 2) sql += " AND substring(empcd,1,1) = '9' ";    // 가맹점
                // @ME is always passed, but it is used only when the scope has a code, which
                // limits the list to that one employee's row.
                if (Scope.HasSacd) sql += " AND empcd = @ME ";
                sql += " ORDER BY empcd";
                using var cn = DbHelper.GetMainConnection();
                foreach (var r in cn.Query<RowSep10>(sql, new { S = saup, ME = Scope.Sacd }).AsList())
                {
                    // The cell order must match the columns built in InitializeComponent_Impl:
                    // code, name, second name, password, four checkboxes, remark. A flag is
                    // checked only when it is stored as "Y".
                    dgv.Rows.Add(r.empcd, r.empnm, r.empsnm, r.password,
                                 r.sup == "Y", r.emp == "Y", r.act == "Y", r.mng == "Y", r.remark);
                    // Keys are trimmed and upper-cased, and CellEndEdit and ProSave normalise the
                    // same way, so lookups ignore case and padding.
                    _origKeys.Add((r.empcd ?? "").Trim().ToUpperInvariant());
                }
                string gubun = _empFilter == 1 ? "본사사원" : _empFilter == 2 ? "가맹점" : "전체";
                // The count uses the #,##0 format, so 1234 rows show as 1,234.
                lblStatus.Text = $"  조회 완료({gubun}) — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("menuSEP010.ProSearch", ex);
                System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Appends a blank row with unchecked flags at the end of the grid and opens its code cell
        /// for editing. The new row's index is at least the number of loaded rows, which is at
        /// least _origKeys.Count; the existing-row test in CellEndEdit relies on this.
        /// </summary>
        private void ProNew()
        {
            int ri = dgv.Rows.Add("", "", "", "", false, false, false, false, "");
            dgv.CurrentCell = dgv.Rows[ri].Cells[0];
            dgv.BeginEdit(true);
        }

        // ✅ 사원번호 입력 완료(exit) 시 중복 체크 → 비밀번호로 이동
        //    사업장은 현재 콤보가 담당하므로 여기서는 사원번호만 점검한다.
        private void dgv_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Only edits to the code column of a real row are checked. A blank code is left alone
            // here and is caught by the save check if the row has other input.
            if (e.ColumnIndex != 0 || e.RowIndex < 0) return;
            var row = dgv.Rows[e.RowIndex];
            string empcd = (row.Cells[0].Value?.ToString() ?? "").Trim();
            if (empcd.Length == 0) return;
            // ✅ 기존(최초 로드) 사원은 수정 대상 — 중복 체크 안 함 (그리드 조회용 행 보호)
            if (e.RowIndex < _origKeys.Count && _origKeys.Contains(empcd.ToUpperInvariant())) return;

            // 화면 상 중복(같은 사원번호가 다른 행에 존재)
            foreach (System.Windows.Forms.DataGridViewRow other in dgv.Rows)
            {
                // The row being edited is skipped so it does not match itself.
                if (other.Index == e.RowIndex) continue;
                string o = (other.Cells[0].Value?.ToString() ?? "").Trim();
                // The comparison ignores case, and blank codes in other rows never count as
                // duplicates.
                if (o.Length > 0 && o.Equals(empcd, System.StringComparison.OrdinalIgnoreCase))
                {
                    System.Windows.Forms.MessageBox.Show("중복 입력되었습니다. 확인 후 다시 입력해 주십시오.",
                        "확인", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    // The code, both names, the password and the remark are blanked while the
                    // flags keep their values, and the code cell is reopened for a new entry.
                    ClearEmpRow(row);
                    dgv.CurrentCell = row.Cells[0];
                    dgv.BeginEdit(true);
                    return;
                }
            }

            // DB 중복 체크 (SaupGb 사용)
            string saup = TruncSaup(cboSaup.Text);
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Counts SEP010 rows for this site and code. Any match rejects the entry, even one
                // hidden from the grid by the current filter or scope.
                int dup = cn.ExecuteScalar<int>(
                    "SELECT COUNT(*) FROM SEP010 WHERE saupgb = @S AND empcd = @E",
                    new { S = saup, E = empcd });
                if (dup > 0)
                {
                    System.Windows.Forms.MessageBox.Show("이미 등록된 사용자입니다. 확인 후 다시 입력해 주십시오.",
                        "확인", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    ClearEmpRow(row);
                    dgv.CurrentCell = row.Cells[0];
                    dgv.BeginEdit(true);
                    return;
                }

                // ✅ 인사관리(WJ050)에 입력된 사원만 허용. 사번·성명 자동표시
                string? nm = cn.QueryFirstOrDefault<string>(
                    @"SELECT TOP 1 sanm_050 FROM WJ050
                       WHERE RTRIM(sacd_050) = @E
                         AND (saup_050 IS NULL OR saup_050 = '' OR saup_050 = @S)",
                    new { E = empcd, S = saup });
                // A code is accepted only if WJ050 has a name for it, matched on the right-trimmed
                // code and on a site that is null, blank or equal to the selected one; an empty
                // name also counts as no match.
                if (string.IsNullOrWhiteSpace(nm))
                {
                    System.Windows.Forms.MessageBox.Show("인사관리에 입력된 사원이 아닙니다.",
                        "확인", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    ClearEmpRow(row);
                    dgv.CurrentCell = row.Cells[0];
                    dgv.BeginEdit(true);
                    return;
                }

                // 성명·영문명 채우기 + 비밀번호로 이동
                var rowRef = row;
                // The trimmed name fills both the name and the second-name cells.
                string nnm = nm.Trim();
                // The fill and the move to the password cell are posted with BeginInvoke, so they
                // run after this CellEndEdit handler and the grid's end-edit processing have
                // returned rather than changing the current cell in the middle of them.
                BeginInvoke(new System.Action(() =>
                {
                    rowRef.Cells[1].Value = nnm;   // 성명
                    rowRef.Cells[2].Value = nnm;   // 영문명 기본 동일
                    // Repaints the row so the values set outside the edit cycle show at once.
                    dgv.InvalidateRow(rowRef.Index);
                    dgv.CurrentCell = rowRef.Cells[3];  // 비밀번호(col 3)
                    dgv.BeginEdit(true);
                }));
            }
            catch (System.Exception ex)
            {
                // Database failures are only logged; the typed code stays in the row, and the
                // names are not filled.
                ErrorLogger.Log("menuSEP010.dgv_CellEndEdit", ex);
            }
        }

        /// <summary>
        /// Blanks cells 0–3 and 8; the checkbox cells 4–7 keep their values.
        /// </summary>
        private void ClearEmpRow(System.Windows.Forms.DataGridViewRow row)
        {
            row.Cells[0].Value = ""; row.Cells[1].Value = ""; row.Cells[2].Value = "";
            row.Cells[3].Value = ""; row.Cells[8].Value = "";
        }

        // ✅ SEP010 비밀번호를 WJ050(인사관리)에도 일치시킴.
        //    사원번호가 '9' 시작(가맹점)이면 saup 무시하고 empcd로만 매칭.
        private static void SyncWj050Pass(System.Data.IDbConnection cn, string saup, string empcd, string pwd)
        {
            // An empty code updates nothing.
            if (string.IsNullOrEmpty(empcd)) return;
            // For a code starting with '9', every WJ050 row with that code gets the password,
            // whatever its site; any other code updates only the row for this site. If no row
            // matches, nothing happens and no error is raised.
            bool isFr = empcd.StartsWith("9");
            if (isFr)
                cn.Execute("UPDATE WJ050 SET pass_050=@P WHERE sacd_050=@E", new { P = pwd, E = empcd });
            else
                cn.Execute("UPDATE WJ050 SET pass_050=@P WHERE saup_050=@S AND sacd_050=@E", new { P = pwd, S = saup, E = empcd });
        }

        // bool? → "Y" / " " (공백 사용)
        private static string YN(object? v)
            => v is not null && Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(v) ? "Y" : " ";

        /// <summary>
        /// EndEdit commits the cell still being edited, so its value reaches ProSave and the
        /// CellEndEdit checks run first; the save proceeds only if the user answers Yes.
        /// </summary>
        private void ProSaveConfirm()
        {
            dgv.EndEdit();
            if (System.Windows.Forms.MessageBox.Show("저장 하겠습니까?", "확인",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)
                == System.Windows.Forms.DialogResult.Yes)
                ProSave();
        }

        /// <summary>
        /// Validates the rows, then writes every row that has a code: codes in _origKeys are
        /// updated, all others inserted, and each write also copies the password to WJ050 through
        /// SyncWj050Pass. On success it shows a message and reloads with ProSearch, which rebuilds
        /// _origKeys so newly inserted codes count as existing next time.
        /// </summary>
        private void ProSave()
        {
            // The site is read from the combo when saving, so every row is written under the site
            // selected at that moment.
            string saup = TruncSaup(cboSaup.Text);

            // 저장 전 검증
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                var row = dgv.Rows[i];
                string empcd = (row.Cells[0].Value?.ToString() ?? "").Trim();
                // ✅ 기존(로드 시) 사원은 검증 제외 — 신규 입력('행 추가' 등)만 필수 검증
                bool isExisting = _origKeys.Contains(empcd.ToUpperInvariant());

                bool anyInput = false;
                // Looks in cells 1–8 for any value that is non-blank and not the text "False". An
                // unchecked checkbox (false or null) is not input; a checked one is.
                for (int c = 1; c < row.Cells.Count; c++)
                {
                    if (row.Cells[c].Value != null && row.Cells[c].Value.ToString()!.Trim().Length > 0
                        && row.Cells[c].Value.ToString() != "False") { anyInput = true; break; }
                }
                // A row with an empty code and only a remark stops the save at that row. A fully
                // blank row passes this check and is skipped by the write loop.
                if (empcd.Length == 0 && anyInput && !isExisting)
                {
                    System.Windows.Forms.MessageBox.Show("사원번호는 필수입력 항목입니다.",
                        this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    dgv.CurrentCell = row.Cells[0];
                    dgv.BeginEdit(true);
                    return;
                }
            }

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();
                foreach (System.Windows.Forms.DataGridViewRow row in dgv.Rows)
                {
                    string empcd = (row.Cells[0].Value?.ToString() ?? "").Trim();
                    // Rows without a code are never written, so blank rows added by ProNew
                    // disappear on reload.
                    if (empcd.Length == 0) continue;

                    string empnm  = row.Cells[1].Value?.ToString() ?? "";
                    string empsnm = row.Cells[2].Value?.ToString() ?? "";
                    string pwd    = row.Cells[3].Value?.ToString() ?? "";
                    // Flags are written as "Y" when checked and a single space otherwise;
                    // ProSearch reads back only "Y" as checked.
                    string sup    = YN(row.Cells[4].Value);
                    string emp    = YN(row.Cells[5].Value);
                    string act    = YN(row.Cells[6].Value);
                    string mng    = YN(row.Cells[7].Value);
                    string remark2= row.Cells[8].Value?.ToString() ?? "";

                    // ✅ 기존 행은 UPDATE, 신규만 INSERT
                    bool isOld = _origKeys.Contains(empcd.ToUpperInvariant());
                    // A loaded row whose code was edited to a new value is not in _origKeys, so it
                    // is inserted as a new row, and the row under its old code stays in SEP010.
                    if (isOld)
                    {
                        // Updates by site and code as typed. Every loaded row is rewritten,
                        // whether or not it changed.
                        cn.Execute(
                            "UPDATE SEP010 SET empnm=@N, empsnm=@SN, password=@P, " +
                            " sup=@SU, emp=@EM, act=@AC, mng=@MG, remark=@R " +
                            "WHERE saupgb=@S AND empcd=@E",
                            new { N = empnm, SN = empsnm, P = pwd, SU = sup, EM = emp, AC = act, MG = mng, R = remark2, S = saup, E = empcd });

                        // ✅ WJ050(인사관리) 비밀번호도 동기화
                        SyncWj050Pass(cn, saup, empcd, pwd);
                    }
                    else
                    {
                        // Inserts under the selected site with the same flag encoding as the
                        // update.
                        cn.Execute(
                            "INSERT INTO SEP010 (saupgb, empcd, empnm, empsnm, password, " +
                            " sup, emp, act, mng, remark) " +
                            "VALUES (@S, @E, @N, @SN, @P, @SU, @EM, @AC, @MG, @R)",
                            new { S = saup, E = empcd, N = empnm, SN = empsnm, P = pwd, SU = sup, EM = emp, AC = act, MG = mng, R = remark2 });
                        SyncWj050Pass(cn, saup, empcd, pwd);
                    }
                }
                System.Windows.Forms.MessageBox.Show("저장 완료.", this.Text,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                // Reloading replaces the grid, so it clears deletion marks and shows the stored
                // values.
                ProSearch();
            }
            catch (System.Exception ex)
            {
                // On failure the grid is not reloaded, so the user's entries stay on screen.
                ErrorLogger.Log("menuSEP010.ProSave", ex);
                System.Windows.Forms.MessageBox.Show("저장 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // The wait cursor is reset whether the save succeeds or fails.
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        // 행 헤더 더블클릭 → 삭제 표시 토글 (삭제 시 일괄 반영). 시스템 사용자는 보호
        private static bool IsSystemUser(string empcd)
            => empcd.Equals("QUATAFEN", System.StringComparison.OrdinalIgnoreCase) || empcd == "1000";

        /// <summary>
        /// Toggles a row's deletion mark. The first double-click sets Tag to DEL_MARK and tints the
        /// row red; the second clears Tag and restores the default colours. Rows with blank codes
        /// and the two system accounts are ignored, and the status bar shows how many rows are
        /// marked.
        /// </summary>
        private void dgv_RowHeaderMouseDoubleClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0) return;
            var row = dgv.Rows[e.RowIndex];
            string empcd = (row.Cells[0].Value?.ToString() ?? "").Trim();
            if (empcd.Length == 0) return;
            if (IsSystemUser(empcd)) { System.Windows.Forms.MessageBox.Show("시스템 사용자는 삭제할 수 없습니다.", this.Text); return; }
            // A null Tag means the row is not yet marked, so this click marks it.
            bool marked = row.Tag == null;
            row.Tag = marked ? DEL_MARK : null;
            row.DefaultCellStyle.BackColor = marked ? System.Drawing.Color.FromArgb(255, 205, 205) : System.Drawing.Color.Empty;
            row.DefaultCellStyle.ForeColor = marked ? System.Drawing.Color.Firebrick : System.Drawing.Color.Empty;
            lblStatus.Text = $"  삭제 표시 {MarkedEmpCds().Count:#,##0}건";
        }

        /// <summary>
        /// Collects the trimmed codes of tagged rows in grid order; Rows.Clear in ProSearch drops
        /// all marks.
        /// </summary>
        private System.Collections.Generic.List<string> MarkedEmpCds()
        {
            var list = new System.Collections.Generic.List<string>();
            foreach (System.Windows.Forms.DataGridViewRow r in dgv.Rows)
                if (r.Tag != null) list.Add((r.Cells[0].Value?.ToString() ?? "").Trim());
            return list;
        }

        /// <summary>
        /// Deletes either every marked row or, when none are marked, the current row, after a
        /// confirmation whose default button is No. For each code it removes the rows in SEP010,
        /// menu021 and menu022 for the selected site, all in one transaction, then reloads the
        /// grid.
        /// </summary>
        private void ProDelete()
        {
            var emps = MarkedEmpCds();
            // With no marks, the current row is used. Only this path checks for system accounts,
            // because marking already refuses them.
            if (emps.Count == 0)
            {
                // 더블클릭 표시 없으면 현재 행 1건
                if (dgv.CurrentRow == null) return;
                string cur = (dgv.CurrentRow.Cells[0].Value?.ToString() ?? "").Trim();
                if (cur.Length == 0) return;
                if (IsSystemUser(cur)) { System.Windows.Forms.MessageBox.Show("시스템 사용자는 삭제할 수 없습니다.", this.Text); return; }
                emps.Add(cur);
            }

            // The comma-joined codes go into the confirmation text and then the status text.
            string list = string.Join(", ", emps);
            if (DeleteConfirm.Show("사원 " + emps.Count + "명 [" + list + "] 을 삭제하시겠습니까?\r\n"
                + "(SEP010 / menu021 / menu022 모두 삭제됩니다)", "확인",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes)
                return;

            string saup = TruncSaup(cboSaup.Text);
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // All deletes for all codes share one transaction; an exception before Commit
                // skips it, and the catch logs and shows the error.
                using var tx = cn.BeginTransaction();
                foreach (var empcd in emps)
                {
                    cn.Execute("DELETE FROM SEP010 WHERE saupgb=@S AND empcd=@E", new { S = saup, E = empcd }, tx);
                    cn.Execute("DELETE FROM menu021 WHERE saupgb=@S AND empcd=@E", new { S = saup, E = empcd }, tx);
                    cn.Execute("DELETE FROM menu022 WHERE saupgb=@S AND empcd=@E", new { S = saup, E = empcd }, tx);
                }
                tx.Commit();
                // Reloads the grid and _origKeys so the deleted codes are no longer treated as
                // existing.
                ProSearch();
                // Replaces the row-count message that ProSearch just set.
                lblStatus.Text = "  삭제 완료 — " + list;
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("menuSEP010.ProDelete", ex);
                System.Windows.Forms.MessageBox.Show("삭제 오류: " + ex.Message, this.Text);
            }
        }

        /// <summary>
        /// The search button also resets the filter to all rows, as F6 does.
        /// </summary>
        private void btnSearch_Click(object sender, System.EventArgs e) { _empFilter = 0; ProSearch(); }
        private void btnNew_Click(object sender, System.EventArgs e) => ProNew();
        private void btnSave_Click(object sender, System.EventArgs e) => ProSaveConfirm();
        private void btnDelete_Click(object sender, System.EventArgs e) => ProDelete();
        private void btnPrint_Click(object sender, System.EventArgs e) => GridReportHelper.PrintGrid(this, this.dgv, this.Text);
        private void btnExcel_Click(object sender, System.EventArgs e) => GridReportHelper.ExcelExport(this, this.dgv, this.Text);
        /// <summary>
        /// The printer setup button has no key case in ProcessCmdKey.
        /// </summary>
        private void btnPrintSetup_Click(object sender, System.EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, System.EventArgs e) => this.Close();

        /// <summary>
        /// Writes the position and size as DWORD values. CreateSubKey creates the key on first use,
        /// and any registry error is ignored.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Reads the saved bounds, using 1100x660 at (60,60) for any missing value, then raises
        /// width and height to at least MinimumSize. With the 1300x800 minimum, the defaults of
        /// 1100 and 660 become 1300 and 800. If the key does not exist the method returns early,
        /// leaving the size set in InitializeComponent_Impl.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1100));
                int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 660));
                int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                this.SetBounds(l, t, System.Math.Max(w, this.MinimumSize.Width), System.Math.Max(h, this.MinimumSize.Height));
            }
            catch { }
        }

        /// <summary>
        /// Builds the whole UI in code. Controls are assigned through the private properties so
        /// their setters attach the Click, SelectedIndexChanged and CellEndEdit handlers. The
        /// grid's nine columns fix the cell indices used across the class.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();

            this.pnlSearch = new System.Windows.Forms.Panel();
            this.cboSaup = new System.Windows.Forms.ComboBox();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            this.SuspendLayout();
            this.Text = "사용자관리";
            this.Tag = "menuSEP010";
            this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            // RestoreSettings clamps the restored size to this minimum, so saved sizes below
            // 1300x800 are raised.
            this.MinimumSize = new System.Drawing.Size(1300, 800);
            this.KeyPreview = true;
            this.Size = new System.Drawing.Size(1300, 800);

            // 툴바
            tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            // Ic knows the kinds "S", "N", "V" and "P"; any other letter, here "X", gets the cross
            // shape.
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew, "입력(F7)", Ic("N"), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", Ic("X"), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", Ic("X"), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.btnSearch, new System.Windows.Forms.ToolStripSeparator(),
                this.btnNew, this.btnSave, this.btnDelete, new System.Windows.Forms.ToolStripSeparator(),
                this.btnPrint, this.btnPrintSetup, this.btnExcel,
                new System.Windows.Forms.ToolStripSeparator(), this.btnClose });

            // pnlSearch — 사업장 콤보 + 본사사원/가맹점 그리드 필터 버튼
            pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            pnlSearch.Padding = new System.Windows.Forms.Padding(0, 2, 4, 2);
            pnlSearch.Height = 50;
            pnlSearch.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);

            // A 260px header label above the combo, which takes the row below it at y 24.
            AddHdr(pnlSearch, "사업장", 0, 2, 260);
            cboSaup.Location = new System.Drawing.Point(0, 24);
            cboSaup.Size = new System.Drawing.Size(260, 24);
            // DropDownList keeps the text equal to one of the LoadSaup entries, which is the
            // format TruncSaup parses.
            cboSaup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboSaup.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            pnlSearch.Controls.Add(cboSaup);

            var btnMain = new System.Windows.Forms.Button
            {
                Text = "본사사원",
                Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold),
                FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                UseVisualStyleBackColor = true,
            };
            btnMain.SetBounds(280, 2, 92, 22);
            // Sets filter 1 (codes not starting with '9') and searches the current site.
            btnMain.Click += (s, e2) => { _empFilter = 1; ProSearch(); };

            var btnFr = new System.Windows.Forms.Button
            {
                Text = "가맹점",
                Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold),
                FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                UseVisualStyleBackColor = true,
            };
            btnFr.SetBounds(280, 24, 92, 24);
            // Sets filter 2 (codes starting with '9') and searches the current site.
            btnFr.Click += (s, e2) => { _empFilter = 2; ProSearch(); };

            pnlSearch.Controls.Add(btnMain);
            pnlSearch.Controls.Add(btnFr);

            // DataGridView (Dock=Fill)
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.BackgroundColor = System.Drawing.Color.White;
            dgv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dgv.RowHeadersVisible = false;
            // With user-added rows off, the grid has no placeholder new row, so every loop over
            // Rows sees only real rows, and new rows come only from ProNew.
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            // This handler is attached directly; CellEndEdit is wired through the dgv property
            // setter instead.
            dgv.RowHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_RowHeaderMouseDoubleClick);
            dgv.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            dgv.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 24;
            var hs10 = dgv.ColumnHeadersDefaultCellStyle;
            hs10.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hs10.ForeColor = System.Drawing.Color.White;
            hs10.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            hs10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;

            // 컬럼: 사번, 성명, 영문명, 비밀번호, 본사, 인사, 회계, 경영, 비고
            var cEmpcd = new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "사번", Width = 90, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable };
            var cEmpnm = new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "성명", Width = 110, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable };
            var cEmpsnm = new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "영문명", Width = 110, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable };
            // The password cell accepts at most 10 characters.
            var cPwd = new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "비밀번호", Width = 100, MaxInputLength = 10, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable };
            var cRemark = new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = "참고사항", Width = 240, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable };
            // The order here is the one ProSearch, ClearEmpRow and ProSave rely on: 0 code, 1
            // name, 2 second name, 3 password, 4–7 flags, 8 remark.
            dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                cEmpcd, cEmpnm, cEmpsnm, cPwd,
                new System.Windows.Forms.DataGridViewCheckBoxColumn { HeaderText = "본사관리", Width = 80, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable },
                new System.Windows.Forms.DataGridViewCheckBoxColumn { HeaderText = "인사관리", Width = 80, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable },
                new System.Windows.Forms.DataGridViewCheckBoxColumn { HeaderText = "회계관리", Width = 80, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable },
                new System.Windows.Forms.DataGridViewCheckBoxColumn { HeaderText = "경영정보", Width = 80, SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable },
                cRemark
            });
            // Passes the four checkbox columns, indices 4 to 7, to
            // GridColumnChooser.SetSystemHidden with true.
            for (int gc = 4; gc <= 7; gc++) GridColumnChooser.SetSystemHidden(dgv.Columns[gc], true);

            // 상태바
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last-added control backwards, so the status strip,
            // toolbar and search panel claim their edges first, and the Fill grid, added first,
            // takes the space that remains.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Adds a 22px-high bordered, centred label at x, y with width w to the parent.
        /// </summary>
        private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var l = new System.Windows.Forms.Label
            {
                Text = text, Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold),
                AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        // 단순 16px 아이콘
        private System.Drawing.Image Ic(string kind)
        {
            // Draws a 16x16 glyph with a white 2px anti-aliased pen. The returned bitmap is not
            // disposed here.
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2f);
                switch (kind)
                {
                    // "S" is a circle with a diagonal handle, "N" a plus sign, "V" and "P"
                    // combinations of rectangles, and any other kind a diagonal cross.
                    case "S": g.DrawEllipse(pen, 1, 1, 9, 9); g.DrawLine(pen, 9, 9, 14, 14); break;
                    case "N": g.DrawLine(pen, 8, 2, 8, 14); g.DrawLine(pen, 2, 8, 14, 8); break;
                    case "V": g.DrawRectangle(pen, 2, 2, 11, 11); g.DrawLine(pen, 5, 2, 5, 6); g.DrawLine(pen, 10, 2, 10, 6); g.DrawLine(pen, 5, 6, 10, 6); g.DrawRectangle(pen, 4, 9, 7, 4); break;
                    case "P": g.DrawRectangle(pen, 3, 2, 9, 4); g.DrawRectangle(pen, 1, 6, 13, 6); g.DrawRectangle(pen, 4, 9, 7, 5); break;
                    default: g.DrawLine(pen, 3, 3, 12, 12); g.DrawLine(pen, 12, 3, 3, 12); break;
                }
            }
            return bmp;
        }

        // Required by the Windows Form Designer
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// base.Dispose runs in finally, so the form is torn down even if disposing components
        /// throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Synchronized makes each accessor lock on the form instance. The toolbar needs no
        /// handler, so its setter only stores the value.
        /// </summary>
        private global::System.Windows.Forms.ToolStrip tsMain
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnSearch
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }

            // Unhooks Click from the previous button before storing and hooking the new one, so
            // swapping a control never leaves the handler on both or attaches it twice; null on
            // either side is skipped.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= new global::System.EventHandler(btnSearch_Click);
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += new global::System.EventHandler(btnSearch_Click);
                }
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnNew
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnNew;
            }

            // Same pattern as btnSearch, wiring Click to btnNew_Click.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnNew != null)
                {
                    _btnNew.Click -= new global::System.EventHandler(btnNew_Click);
                }

                _btnNew = value;
                if (_btnNew != null)
                {
                    _btnNew.Click += new global::System.EventHandler(btnNew_Click);
                }
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnSave
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSave;
            }

            // Same pattern, wiring Click to btnSave_Click.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave != null)
                {
                    _btnSave.Click -= new global::System.EventHandler(btnSave_Click);
                }

                _btnSave = value;
                if (_btnSave != null)
                {
                    _btnSave.Click += new global::System.EventHandler(btnSave_Click);
                }
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnDelete
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnDelete;
            }

            // Same pattern, wiring Click to btnDelete_Click.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete != null)
                {
                    _btnDelete.Click -= new global::System.EventHandler(btnDelete_Click);
                }

                _btnDelete = value;
                if (_btnDelete != null)
                {
                    _btnDelete.Click += new global::System.EventHandler(btnDelete_Click);
                }
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnPrint
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }

            // Same pattern, wiring Click to btnPrint_Click.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                {
                    _btnPrint.Click -= new global::System.EventHandler(btnPrint_Click);
                }

                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += new global::System.EventHandler(btnPrint_Click);
                }
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnExcel
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }

            // Same pattern, wiring Click to btnExcel_Click.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                {
                    _btnExcel.Click -= new global::System.EventHandler(btnExcel_Click);
                }

                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += new global::System.EventHandler(btnExcel_Click);
                }
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }

            // Same pattern, wiring Click to btnPrintSetup_Click.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click -= new global::System.EventHandler(btnPrintSetup_Click);
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click += new global::System.EventHandler(btnPrintSetup_Click);
                }
            }
        }
        private global::System.Windows.Forms.ToolStripButton btnClose
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            // Same pattern, wiring Click to btnClose_Click.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                {
                    _btnClose.Click -= new global::System.EventHandler(btnClose_Click);
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += new global::System.EventHandler(btnClose_Click);
                }
            }
        }
        private global::System.Windows.Forms.ComboBox cboSaup
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSaup;
            }

            // Wires SelectedIndexChanged, so the combo assignment in InitializeComponent_Impl is
            // what lets site changes rerun the search.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboSaup != null)
                {
                    _cboSaup.SelectedIndexChanged -= new global::System.EventHandler(cboSaup_SelectedIndexChanged);
                }

                _cboSaup = value;
                if (_cboSaup != null)
                {
                    _cboSaup.SelectedIndexChanged += new global::System.EventHandler(cboSaup_SelectedIndexChanged);
                }
            }
        }
        private global::System.Windows.Forms.DataGridView dgv
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            // Wires CellEndEdit, the hook for the code checks and the name fill;
            // RowHeaderMouseDoubleClick is attached separately in InitializeComponent_Impl.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv != null)
                {
                    _dgv.CellEndEdit -= new global::System.Windows.Forms.DataGridViewCellEventHandler(dgv_CellEndEdit);
                }

                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.CellEndEdit += new global::System.Windows.Forms.DataGridViewCellEventHandler(dgv_CellEndEdit);
                }
            }
        }
    }
}
