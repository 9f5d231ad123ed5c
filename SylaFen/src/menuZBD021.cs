/*
 * Edits per-employee program permissions for the logged-in business unit. On load it fills the
 * business-unit, employee, work-category and unit combos from the database, and each category
 * change reloads the unit combo. Searching lists every menu-enabled program joined to the chosen
 * employee's permission string, shown as six checkbox columns. Saving turns each row back into a
 * six-character "0"/"1" string and deletes, updates or inserts one row per program, but only for
 * the employee last searched, as recorded in _searchedEmp. Permissions can also be granted
 * wholesale or copied from the left employee to the right one, and window bounds persist in the
 * current user's registry.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
// C# 원본 - 사용자권한관리 menuZBD021
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// Each control is reached through a property whose setter unhooks its handler from the old
    /// control and hooks it onto the new one, so assigning the controls in InitializeComponent_Impl
    /// is what connects the click and selection events.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class menuZBD021 : Form
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings reads the
        /// window position and size.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\menuZBD021";
        /// <summary>
        /// Stays false until the form is first shown, so resizes caused by construction or by
        /// RestoreSettings during Load do not overwrite the stored bounds.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Holds the employee code of the last successful search. ProSave refuses to run unless the
        /// selected employee equals it, so grid rows loaded for one employee are never written
        /// under another.
        /// </summary>
        private string _searchedEmp = "";   // 현재 그리드에 조회된 사원
        private System.ComponentModel.IContainer components;
        private Panel pnlSearch;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Handlers are attached after both initialisation calls. The designer method is empty, and
        /// InitializeComponent_Impl creates every control.
        /// </summary>
        public menuZBD021()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        /// <summary>
        /// LoadCombos sets the category combo's index, which raises cboFunGb_SelectedIndexChanged
        /// before LoadCombos resets the unit combo itself. The copy-target combo is filled last
        /// with no filter.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            GridStyleHelper.ExcludeSort(dgv);
            RestoreSettings();
            LoadSaupCombo();
            LoadCombos();
            LoadCopyEmpCombo();
        }
        /// <summary>
        /// Fills the business-unit combo with one "code  name" entry for AppGlobals.SaupCd. If no
        /// row is found, or the query throws, the bare code is shown instead, so the combo ends
        /// with exactly one selected item. No other method reads this combo; every query takes
        /// AppGlobals.SaupCd directly.
        /// </summary>
        private void LoadSaupCombo()
        {
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // 현재 로그인 사업장 1건 (코드 + 상호)
                    var sr = conn.QueryFirstOrDefault<SaupRow>(
                        "SELECT code_000 AS code, sangho_000 AS sangho FROM WJ000 WHERE code_000 = @S",
                        new { S = AppGlobals.SaupCd });
                    cboSaupGb.Items.Clear();
                    if (sr != null)
                    {
                        string code = (sr.code ?? "").Trim();
                        string nm   = (sr.sangho ?? "").Trim();
                        cboSaupGb.Items.Add(code + "  " + nm);
                    }
                    else
                        cboSaupGb.Items.Add(AppGlobals.SaupCd);
                    cboSaupGb.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("menuZBD021.LoadSaupCombo", ex);
                cboSaupGb.Items.Clear();
                cboSaupGb.Items.Add(AppGlobals.SaupCd);
                cboSaupGb.SelectedIndex = 0;
            }
        }

        private void Form_Shown(object sender, EventArgs e) { _formShown = true; }
        /// <summary>
        /// Bounds are saved on close unless the window is minimized, because a minimized window's
        /// position and size are not its normal bounds. The menu tab is then removed, but only if
        /// the MDI parent is an frmMain.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (this.WindowState != FormWindowState.Minimized) SaveSettings(); (this.MdiParent as frmMain)?.RemoveMenuTab("menuZBD021"); }
        /// <summary>
        /// After the first show, every resize rewrites the registry values. Minimizing is skipped
        /// for the same reason as on close.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) { if (!_formShown || this.WindowState == FormWindowState.Minimized) return; SaveSettings(); }

        /// <summary>
        /// Function keys mirror the toolbar: F6 searches, F8 saves after a Yes, F9 prints, F10
        /// exports to Excel and Escape closes. Returning true keeps the handled key from reaching
        /// the focused control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6 : ProSearch(); return true;
                case Keys.F8 : if (MessageBox.Show("저장 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes) ProSave(); return true;
                case Keys.F9 : GridReportHelper.PrintGrid(this, dgv, this.Text, BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, this.Text, BuildCond()); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Rebuilds the employee combo and the work-category combo. Filter "B" keeps employee codes
        /// whose first character is not '9', "J" keeps only those starting with '9', and any other
        /// value, including null or "", keeps all. The employee combo gets no selection, so after a
        /// filter button the user must pick an employee again before ProSearch will accept it. If
        /// the query throws, the error is only logged and combos cleared before the failure stay
        /// empty.
        /// </summary>
        private void LoadCombos(string filter = "")
        {
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // SEP010: 사원 목록, 필터 적용
                    string empSql = "SELECT empcd AS cd, empnm AS nm FROM SEP010 WHERE saupgb=@S ";
                    // QUATAFEN, 1000 또는 오늘 날짜 사원번호는 관리자 — 나머지는 QUATAFEN 제외
                    string today = DateTime.Now.ToString("yyyyMMdd");
                    bool isAdmin = AppGlobals.EmpCd.ToUpper() == "QUATAFEN"
                                || AppGlobals.EmpCd == "1000"
                                || AppGlobals.EmpCd == today;
                    if (!isAdmin)
                        empSql += " AND empcd <> 'QUATAFEN' ";
                    // A null filter is treated as empty and so matches neither case, leaving the
                    // list unfiltered.
                    switch (filter ?? "")
                    {
                        case "B": empSql += " AND SUBSTRING(empcd,1,1) <> '9' "; break;
                        case "J": empSql += " AND SUBSTRING(empcd,1,1) = '9' "; break;
                    }
                    empSql += " ORDER BY empcd";
                    var emps = conn.Query<EmpRow>(empSql, new { S = AppGlobals.SaupCd }).AsList();

                    cboSano.Items.Clear();
                    foreach (var r in emps) cboSano.Items.Add(r.cd + "  " + r.nm);

                    // menu010 (CCode1='funcgb'): 업무구분 코드
                    var funcs = conn.Query<CodeRow>(
                        "SELECT ccode2, ccdnm FROM menu010 " +
                        " WHERE ccode1='funcgb' AND substring(ccode2,2,1)='0' " +
                        " ORDER BY ccode2").AsList();
                    cboFunGb.Items.Clear();
                    cboFunGb.Items.Add("(전체)");
                    foreach (var r in funcs)
                    {
                        string cd = (r.ccode2 ?? "").Trim();
                        // Only rows with '0' as the second character are selected here. Only the
                        // first character is shown and later used as the category code, so ccode2
                        // "A0" appears as "A  " plus its name, and TruncCode returns "A".
                        if (cd.Length >= 1) cboFunGb.Items.Add(cd[..1] + "  " + r.ccdnm);
                    }
                    cboFunGb.SelectedIndex = 0;

                    // The unit combo is reset to its single "(전체)" entry, matching the category
                    // selection just returned to "(전체)".
                    cboUtGb.Items.Clear();
                    cboUtGb.Items.Add("(전체)");
                    cboUtGb.SelectedIndex = 0;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("menuZBD021.LoadCombos", ex); }
        }

        /// <summary>"코드  이름" 형태에서 코드만 추출</summary>
        private string TruncCode(string s)
        {
            // Returns "" for empty text and for placeholder entries that begin with "(", such as
            // "(전체)". Otherwise it returns the text before the first space, so "E01  Sales" yields
            // "E01". Text with no space, or starting with a space, is returned whole.
            if (string.IsNullOrEmpty(s) || s.StartsWith("(")) return "";
            int sp = s.IndexOf(' ');
            return sp > 0 ? s[..sp] : s;
        }

        /// <summary>
        /// Every category change rebuilds the unit list, so the unit selection always drops back to
        /// "(전체)".
        /// </summary>
        private void cboFunGb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 업무구분 변경 시 단위구분 재로드
            LoadUnitCombo();
        }

        /// <summary>
        /// Unit rows share the category's first character and have something other than '0' in the
        /// second position. Only that second character is shown and used as the unit code: with
        /// category "A" selected, ccode2 "A3" is listed as "3  " plus its name. When the category
        /// is "(전체)", only the placeholder remains. Index 0 is selected even after a query error,
        /// so the combo is never left unselected.
        /// </summary>
        private void LoadUnitCombo()
        {
            cboUtGb.Items.Clear();
            cboUtGb.Items.Add("(전체)");
            string fun = TruncCode(cboFunGb.Text);
            if (fun.Length > 0)
            {
                try
                {
                    using (SqlConnection conn = DbHelper.GetMainConnection())
                    {
                        var units = conn.Query<CodeRow>(
                            "SELECT ccode2, ccdnm FROM menu010 " +
                            "WHERE ccode1='funcgb' " +
                            "  AND substring(ccode2,2,1) <> '0' " +
                            "  AND substring(ccode2,1,1) = @F " +
                            "ORDER BY ccode2", new { F = fun }).AsList();
                        foreach (var r in units)
                        {
                            string cd = (r.ccode2 ?? "").Trim();
                            if (cd.Length >= 2) cboUtGb.Items.Add(cd.Substring(1, 1) + "  " + r.ccdnm);
                        }
                    }
                }
                catch (Exception ex) { ErrorLogger.Log("menuZBD021.LoadUnitCombo", ex); }
            }
            cboUtGb.SelectedIndex = 0;
        }
        /// <summary>
        /// Lists menu020 programs with menuyn='Y', left-joined to the employee's menu021 rows on
        /// business unit, program, category and unit. A program with no permission row comes back
        /// with use_key '' and shows all six boxes cleared. The category and unit filters are
        /// prefix LIKE matches, added only when a value is chosen.
        /// </summary>
        private void ProSearch()
        {
            string empCd = TruncCode(cboSano.Text);
            if (empCd.Length == 0) { MessageBox.Show("사원을 선택해 주십시요", this.Text); return; }
            string funcGb = TruncCode(cboFunGb.Text);
            string utGb   = TruncCode(cboUtGb.Text);

            try
            {
                // The searched employee is cleared and the grid emptied before querying. If the
                // query fails, both stay empty and saving is blocked until a search succeeds.
                _searchedEmp = "";
                dgv.Rows.Clear();
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // menu020 전체 목록 LEFT JOIN menu021 (해당 사원 권한)
                    string sql =
                        "SELECT A.progid, A.prognm, A.funcgb, A.unitgb, " +
                        "       ISNULL(B.use_key, '') AS use_key  " +
                        "  FROM menu020 A  " +
                        "  LEFT OUTER JOIN menu021 B    " +
                        "    ON B.saupgb=@S AND A.progid=B.progid AND A.funcgb=B.funcgb " +
                        "       AND A.unitgb=B.unitgb AND B.empcd=@E " +
                        " WHERE A.menuyn='Y' " +
                        (funcGb.Length > 0 ? "   AND A.funcgb LIKE @F + '%' " : "") +
                        (utGb.Length   > 0 ? "   AND A.unitgb LIKE @U + '%' " : "") +
                        " ORDER BY A.progid";
                    var rows = conn.Query<ProgRow>(sql, new { S=AppGlobals.SaupCd, E=empCd, F=funcGb, U=utGb }).AsList();
                    foreach (var r in rows)
                    {
                        // PadRight(6) guarantees six characters, so the Substring calls below
                        // never go out of range for short or empty keys. A longer key has only its
                        // first six characters read. For example, "1101" becomes "1101  ", which
                        // ticks checkbox columns 2, 3 and 5.
                        string k = (r.use_key ?? "").PadRight(6);
                        // Values are added in column order 0 to 9, so the six booleans land in
                        // checkbox columns 2 to 7. The category and unit codes go into the hidden
                        // columns 8 and 9, which ProSave reads back.
                        dgv.Rows.Add(
                            r.progid,
                            r.prognm,
                            k.Substring(0,1) == "1", // 조회
                            k.Substring(1,1) == "1", // 입력
                            k.Substring(2,1) == "1", // 저장
                            k.Substring(3,1) == "1", // 삭제
                            k.Substring(4,1) == "1", // 인쇄
                            k.Substring(5,1) == "1", // 엑셀
                            r.funcgb,
                            r.unitgb
                        );
                    }
                }
                // Set only after every row was added, which marks this employee as safe to save.
                _searchedEmp = empCd;
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건  사원 [{empCd}]";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("menuZBD021.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Converts a checkbox cell value to "1" or "0". A null value, as in a cell that was never
        /// set, counts as "0".
        /// </summary>
        private static string Bit(object v) => v != null && Conversions.ToBoolean(v) ? "1" : "0";

        /// <summary>
        /// Walks every grid row, rebuilds its six-character key from checkbox columns 2 to 7 in
        /// order, and writes it for the employee. Every row is written, changed or not. For
        /// example, with only the first and fifth boxes ticked, the key is "100010".
        /// </summary>
        private void ProSave()
        {
            // Commits an in-progress checkbox edit, so the box clicked last is included in the
            // key.
            dgv.EndEdit();
            string empCd = TruncCode(cboSano.Text);
            if (empCd.Length == 0) return;
            // A different employee may have been picked since the last search, and the grid would
            // then hold the other employee's permissions. Saving is refused until the selection is
            // searched again.
            if (empCd != _searchedEmp) { MessageBox.Show("선택한 사원을 조회한 후 저장하여 주십시오", this.Text); return; }
            try
            {
                Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        string progId = (row.Cells[0].Value?.ToString() ?? "").Trim();
                        if (progId.Length == 0) continue;
                        string k = Bit(row.Cells[2].Value) + Bit(row.Cells[3].Value)
                                 + Bit(row.Cells[4].Value) + Bit(row.Cells[5].Value)
                                 + Bit(row.Cells[6].Value) + Bit(row.Cells[7].Value);
                        string funcGb = row.Cells[8].Value?.ToString()?.Trim() ?? "";
                        string unitGb = row.Cells[9].Value?.ToString()?.Trim() ?? "";
                        // An all-clear key is never stored. The menu021 row and the matching
                        // menu022 rows for that program are deleted instead.
                        if (k == "000000")
                        {
                            conn.Execute(
                                "DELETE FROM menu021 WHERE saupgb=@S AND empcd=@E " +
                                " AND funcgb=@F AND unitgb=@U AND progid=@P",
                                new { S=AppGlobals.SaupCd, E=empCd, F=funcGb, U=unitGb, P=progId });
                            conn.Execute(
                                "DELETE FROM menu022 WHERE saupgb=@S AND empcd=@E " +
                                " AND funcgb=@F AND unitgb=@U AND progid=@P",
                                new { S=AppGlobals.SaupCd, E=empCd, F=funcGb, U=unitGb, P=progId });
                        }
                        else
                        {
                            // Update first. If no row matched, the row is inserted with the
                            // logged-in user in lstempcd and the current time in lstdate, while an
                            // update changes only use_key. No explicit transaction is opened, so
                            // each statement commits as it runs, and an error part way through
                            // stops the loop with earlier rows already written.
                            int upd = conn.Execute(
                                "UPDATE menu021 SET use_key=@K " +
                                " WHERE saupgb=@S AND empcd=@E AND funcgb=@F AND unitgb=@U AND progid=@P",
                                new { K=k, S=AppGlobals.SaupCd, E=empCd, F=funcGb, U=unitGb, P=progId });
                            if (upd == 0)
                                conn.Execute(
                                    "INSERT INTO menu021 (saupgb, empcd, funcgb, unitgb, progid, use_key, lstempcd, lstdate) " +
                                    "VALUES (@S, @E, @F, @U, @P, @K, @LU, getdate())",
                                    new { S=AppGlobals.SaupCd, E=empCd, F=funcGb, U=unitGb, P=progId, K=k, LU=AppGlobals.EmpCd });
                        }
                    }
                }
                // Runs only after all rows are written. The grid is then searched again, so it
                // shows what is actually stored.
                ToolBarHelper.InvalidateUseKey();   // 사원 권한 변경 → KeyMask 캐시 초기화
                MessageBox.Show("저장 완료.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("menuZBD021.ProSave", ex); MessageBox.Show("저장 오류: " + ex.Message, this.Text); }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Caption passed to printing and Excel export, built from the current texts of the
        /// employee, category and unit combos.
        /// </summary>
        private string BuildCond()
            => $"[ 사원: {cboSano.Text}   업무: {cboFunGb.Text}   단위: {cboUtGb.Text} ]";
        /// <summary>
        /// Both employee combos are reloaded with the same filter, and the selection in each is
        /// lost.
        /// </summary>
        private void btnFilterBonsa_Click(object sender, EventArgs e)
        {
            // cboSano + cboSACD 동시 본사필터
            LoadCombos("B"); LoadCopyEmpCombo("B");
        }
        private void btnFilterJungSang_Click(object sender, EventArgs e)
        {
            // cboSano + cboSACD 동시 중상필터
            LoadCombos("J"); LoadCopyEmpCombo("J");
        }
        /// <summary>
        /// Grants every permission on the programs matching the current category and unit filters,
        /// which is why a category is required. The search rebuilds the grid and sets _searchedEmp,
        /// every checkbox is ticked, and ProSave writes the result. If the search fails, the grid
        /// is empty and _searchedEmp is "", so ProSave shows its message and writes nothing.
        /// </summary>
        private void btnGrantAll_Click(object sender, EventArgs e)
        {
            // 전체권한부여 — ProSearch 후 전체체크 → ProSave
            if (TruncCode(cboSano.Text).Length == 0)
            { MessageBox.Show("사원을 선택하여 주십시오", this.Text); return; }
            if (TruncCode(cboFunGb.Text).Length == 0)
            { MessageBox.Show("업무구분을 선택하여 주십시오", this.Text); return; }
            if (MessageBox.Show("선택한 사원에게 모든 프로그램의 모든 권한을 부여하고 저장하시겠습니까?",
                "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            ProSearch();
            foreach (DataGridViewRow r in dgv.Rows)
                for (int c = 2; c <= 7; c++)
                    r.Cells[c].Value = true;
            ProSave();
        }

        /// <summary>
        /// The first row decides the new state of the whole column. If its box is ticked, every row
        /// is cleared; otherwise every row is ticked. For example, values true, false and true all
        /// become false. A null or unconvertible value counts as unchecked.
        /// </summary>
        private void ToggleColumnAll(int col)
        {
            if (col < 2 || col > 7 || dgv.Rows.Count == 0) return;
            bool allChecked = false;
            try { allChecked = Conversions.ToBoolean(dgv.Rows[0].Cells[col].Value); }
            catch { allChecked = false; }
            bool target = !allChecked;
            foreach (DataGridViewRow r in dgv.Rows)
                r.Cells[col].Value = target;
        }

        /// <summary>
        /// Same rule across one row: the row's first checkbox, column 2, decides the state of all
        /// six.
        /// </summary>
        private void ToggleRowAll(int rowIdx)
        {
            // Rejects -1, which the grid reports when the header row is double-clicked.
            if (rowIdx < 0 || rowIdx >= dgv.Rows.Count) return;
            bool first = false;
            try { first = Conversions.ToBoolean(dgv.Rows[rowIdx].Cells[2].Value); }
            catch { first = false; }
            bool target = !first;
            for (int c = 2; c <= 7; c++)
                dgv.Rows[rowIdx].Cells[c].Value = target;
        }

        private void dgv_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex >= 2 && e.ColumnIndex <= 7)
                ToggleColumnAll(e.ColumnIndex);
        }

        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // 프로그램ID(0) / 프로그램명(1) 더블클릭 → 해당 행 권한 전체 토글
            if (e.ColumnIndex == 0 || e.ColumnIndex == 1)
                ToggleRowAll(e.RowIndex);
        }

        /// <summary>
        /// Replaces the right-hand employee's menu021 rows with copies of the left-hand employee's
        /// stored rows, stamped with the logged-in user and the current time. It then deletes the
        /// target's menu022 rows that no longer have a matching menu021 row. The copy reads the
        /// database, not the grid, so unsaved checkbox edits are not copied. The three statements
        /// run without an explicit transaction.
        /// </summary>
        private void btnCopyPerm_Click(object sender, EventArgs e)
        {
            // 원본(cboSano) 권한을 대상(cboSACD)에게 INSERT
            string srcEmp    = TruncCode(cboSano.Text);
            string targetEmp = TruncCode(cboSACD.Text);
            if (srcEmp.Length == 0)
            { MessageBox.Show("원본 사원을 선택하여 주십시오 (좌측 사원)", this.Text); return; }
            if (targetEmp.Length == 0)
            { MessageBox.Show("복사 대상 사원을 선택하여 주십시오 (우측 사원)", this.Text); return; }
            // With equal codes, the delete would remove the source's rows before the INSERT ...
            // SELECT reads them, leaving the employee with no permissions at all.
            if ((srcEmp ?? "") == (targetEmp ?? ""))
            { MessageBox.Show("원본 사원과 복사 대상 사원이 같습니다.", this.Text); return; }
            var ans = DeleteConfirm.ShowAction(
                $"[{srcEmp}] 사원의 모든 권한을 [{targetEmp}] 사원에게 복사하시겠습니까?" + Environment.NewLine + "(복사대상 사원의 기존 권한은 모두 삭제됩니다)",
                "권한복사", "저장");
            // Only a Yes result from the confirmation proceeds; any other result returns with
            // nothing changed.
            if (ans != DialogResult.Yes) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // 대상 사원 기존 권한 삭제
                    conn.Execute("DELETE FROM menu021 WHERE saupgb=@S AND empcd=@E",
                        new { S=AppGlobals.SaupCd, E=targetEmp });
                    // 원본 사원 권한 복사 (INSERT ... SELECT)
                    conn.Execute(
                        "INSERT INTO menu021 (saupgb, empcd, funcgb, unitgb, progid, use_key, lstempcd, lstdate) " +
                        "SELECT saupgb, @D, funcgb, unitgb, progid, use_key, @LU, getdate() " +
                        "  FROM menu021 WHERE saupgb=@S AND empcd=@E",
                        new { S=AppGlobals.SaupCd, E=srcEmp, D=targetEmp, LU=AppGlobals.EmpCd });
                    // menu022: menu021에 없는 고아 행만 삭제
                    conn.Execute(
                        "DELETE m FROM menu022 m " +
                        " WHERE m.saupgb=@S AND m.empcd=@D " +
                        "   AND NOT EXISTS (SELECT 1 FROM menu021 r " +
                        "                   WHERE r.saupgb=m.saupgb AND r.empcd=m.empcd " +
                        "                     AND r.funcgb=m.funcgb AND r.unitgb=m.unitgb AND r.progid=m.progid)",
                        new { S=AppGlobals.SaupCd, D=targetEmp });
                }
                ToolBarHelper.InvalidateUseKey();
                MessageBox.Show("권한복사가 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("menuZBD021.btnCopyPerm_Click", ex);
                MessageBox.Show("권한복사 오류: " + ex.Message, this.Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Fills the copy-target combo with the same "B" and "J" rules as LoadCombos. It lacks the
        /// extra employee exclusion applied there for non-admin users, so this list can hold a code
        /// the left combo omits. As in LoadCombos, no item is selected after a reload.
        /// </summary>
        private void LoadCopyEmpCombo(string filter = "")
        {
            // cboSACD(복사대상 사원) 별도 콤보 — SEP010
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    string sql = "SELECT empcd AS cd, empnm AS nm FROM SEP010 WHERE saupgb=@S ";
                    if (filter == "B") sql += " AND SUBSTRING(empcd,1,1) <> '9' ";
                    else if (filter == "J") sql += " AND SUBSTRING(empcd,1,1) = '9' ";
                    sql += " ORDER BY empcd";
                    var rows = conn.Query<EmpRow>(sql, new { S = AppGlobals.SaupCd }).AsList();
                    cboSACD.Items.Clear();
                    foreach (var r in rows) cboSACD.Items.Add(r.cd + "  " + r.nm);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("menuZBD021.LoadCopyEmpCombo", ex); }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Asks for confirmation before saving, like F8.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e) { if (MessageBox.Show("저장 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes) ProSave(); }
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, this.Text, BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, this.Text, BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => this.Close();

        /// <summary>
        /// Writes the bounds as DWORD values, creating the key if needed. Any registry error is
        /// swallowed, so closing or resizing never fails because of it.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// If the key does not exist, the 1300x800 size set in InitializeComponent_Impl stays. A
        /// missing value falls back to its default, and width and height are raised to at least
        /// MinimumSize. Position is applied as stored.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1100));
                int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 660));
                int l = Conversions.ToInteger(k.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(k.GetValue("FORM_TOP", 60));
                // For example, a default width of 1100 against a minimum of 1300 gives 1300. The
                // 1100 and 660 defaults are both below the minimum, so they are always raised.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }
        /// <summary>
        /// Creates every control, assigning each through its property so its handler is wired, then
        /// lays out the search panel and builds the grid columns. Docked controls are laid out in
        /// reverse order of addition. The status strip docks to the bottom and the toolbar to the
        /// top, the search panel sits below the toolbar, and the grid fills the rest.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            cboSaupGb = new ComboBox();
            cboSano = new ComboBox();
            cboFunGb = new ComboBox();
            cboUtGb = new ComboBox();
            cboSACD = new ComboBox();
            btnFilterBonsa = new Button();
            btnFilterJungSang = new Button();
            btnGrantAll = new Button();
            btnCopyPerm = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();
            Text = "사용권한관리";
            Tag = "menuZBD021";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1300, 800);
            KeyPreview = true;
            Size = new Size(1300, 800);
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", Ic("X"), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnSave, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 50;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding = new Padding(0, 2, 4, 2);
            Font hdr = new Font("굴림", 10f, FontStyle.Bold);
            // x is the running left edge of each header and combo pair. It usually advances by the
            // field width, but some steps add a gap: after the 110-wide unit combo, x grows by
            // 122, leaving 12 pixels.
            int x = 0;
            AddHdr(pnlSearch, "사업장", x, 2, 180);
            cboSaupGb.Location = new Point(x, 24);
            cboSaupGb.Size = new Size(180, 24);
            cboSaupGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSaupGb.Font = hdr;
            cboSaupGb.BackColor = Color.FromArgb(245, 245, 245);
            x += 180;
            AddHdr(pnlSearch, "업무", x, 2, 140);
            cboFunGb.Location = new Point(x, 24);
            cboFunGb.Size = new Size(140, 24);
            cboFunGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboFunGb.Font = hdr;
            x += 140;
            AddHdr(pnlSearch, "단위", x, 2, 110);
            cboUtGb.Location = new Point(x, 24);
            cboUtGb.Size = new Size(110, 24);
            cboUtGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboUtGb.Font = hdr;
            x += 122;
            AddHdr(pnlSearch, "사원", x, 2, 180);
            cboSano.Location = new Point(x, 24);
            cboSano.Size = new Size(180, 24);
            cboSano.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSano.Font = hdr;
            x += 180;
            AddHdr(pnlSearch, "복사대상", x, 2, 180);
            cboSACD.Location = new Point(x, 24);
            cboSACD.Size = new Size(180, 24);
            cboSACD.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSACD.Font = hdr;
            x += 184;
            StyleActionBtn(btnFilterBonsa,    "본사사원",      new Point(x, 24), new Size(80,24),  Color.FromArgb(60,120,180));            x += 84;
            StyleActionBtn(btnFilterJungSang, "중상사원",      new Point(x, 24), new Size(80,24),  Color.FromArgb(60,120,180));            x += 92;
            StyleActionBtn(btnGrantAll,       "전체권한+저장", new Point(x, 24), new Size(120,24), Color.FromArgb(190,30,30));              x += 124;
            StyleActionBtn(btnCopyPerm,       "권한복사(좌→우)", new Point(x, 24), new Size(150,24), Color.FromArgb(40,140,60));
            // Header labels were already added to the panel by AddHdr, so only the combos and
            // buttons are added here.
            pnlSearch.Controls.AddRange(new Control[] { cboSaupGb, cboSano, cboFunGb, cboUtGb, btnFilterBonsa, btnFilterJungSang, btnGrantAll, cboSACD, btnCopyPerm });
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 24;
            DataGridViewCellStyle hs = dgv.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            DataGridViewTextBoxColumn colId = new DataGridViewTextBoxColumn();
            colId.ReadOnly = true;
            colId.Width = 110;
            colId.HeaderText = "프로그램ID";
            colId.SortMode = DataGridViewColumnSortMode.NotSortable;
            DataGridViewTextBoxColumn colNm = new DataGridViewTextBoxColumn();
            colNm.ReadOnly = true;
            colNm.Width = 260;
            colNm.HeaderText = "프로그램명";
            colNm.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgv.Columns.AddRange(new DataGridViewColumn[] { colId, colNm });
            // The six checkbox columns take indices 2 to 7 in this order, matching the use_key
            // character positions read in ProSearch and written in ProSave. ToggleColumnAll,
            // ToggleRowAll and the grant-all loop rely on the same 2 to 7 range.
            string[] ch = new string[6] { "조회", "입력", "저장", "삭제", "인쇄", "엑셀" };
            foreach (string h in ch)
                dgv.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = h, Width = 60, SortMode = DataGridViewColumnSortMode.NotSortable });
            dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "업무", ReadOnly = true, Width = 50, SortMode = DataGridViewColumnSortMode.NotSortable });
            dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "단위", ReadOnly = true, Width = 50, SortMode = DataGridViewColumnSortMode.NotSortable });
            // The category and unit codes stay hidden but must remain at indices 8 and 9, because
            // ProSave reads them as part of each menu021 row's key.
            dgv.Columns[8].Visible = false;
            dgv.Columns[9].Visible = false;
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }
        /// <summary>
        /// Places a 22-pixel-high caption label at y=2, above the control placed at the same x at
        /// y=24.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            Label lbl = new Label
            {
                Text = text,
                Font = new Font("굴림", 9f, FontStyle.Bold),
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private void StyleActionBtn(Button btn, string text, Point loc, Size sz, Color bg)
        {
            btn.Text = text;
            btn.Location = loc;
            btn.Size = sz;
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderColor = Color.FromArgb(100, 130, 180);
            btn.BackColor = bg;
            btn.ForeColor = Color.White;
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Draws a 16x16 white-line glyph: "S" a circle with a diagonal handle, "V" a rectangle
        /// with inner lines, "P" three stacked rectangles. Any other value, including "X" or null,
        /// draws a cross. The caller receives the bitmap and owns it.
        /// </summary>
        private Image Ic(string kind)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (Pen p = new Pen(Color.White, 2f))
                {
                    switch (kind ?? "")
                    {
                        case "S":
                            g.DrawEllipse(p, 1, 1, 9, 9);
                            g.DrawLine(p, 9, 9, 14, 14);
                            break;
                        case "V":
                            g.DrawRectangle(p, 2, 2, 11, 11);
                            g.DrawLine(p, 5, 2, 5, 6);
                            g.DrawLine(p, 10, 2, 10, 6);
                            g.DrawLine(p, 5, 6, 10, 6);
                            g.DrawRectangle(p, 4, 9, 7, 4);
                            break;
                        case "P":
                            g.DrawRectangle(p, 3, 2, 9, 4);
                            g.DrawRectangle(p, 1, 6, 13, 6);
                            g.DrawRectangle(p, 4, 9, 7, 5);
                            break;
                        default:
                            g.DrawLine(p, 3, 3, 12, 12);
                            g.DrawLine(p, 12, 3, 3, 12);
                            break;
                    }
                }
            }
            return bmp;
        }
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container when present. The finally block makes the base
            // disposal run even if that throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }
        [DebuggerStepThrough()]
        private void InitializeComponent() { }

        private ToolStrip _tsMain;
        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _tsMain; }
            [MethodImpl(MethodImplOptions.Synchronized)] set { _tsMain = value; }
        }
        private ToolStripButton _btnSearch;
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private ToolStripButton _btnSave;
        private ToolStripButton btnSave
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnSave; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnSave != null) _btnSave.Click -= btnSave_Click; _btnSave = value; if (_btnSave != null) _btnSave.Click += btnSave_Click; }
        }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPrint; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; }
        }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnExcel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; }
        }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPrintSetup; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; }
        }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnClose; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }
        private ComboBox _cboSaupGb;
        private ComboBox cboSaupGb { [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboSaupGb; } [MethodImpl(MethodImplOptions.Synchronized)] set { _cboSaupGb = value; } }
        private ComboBox _cboSano;
        private ComboBox cboSano { [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboSano; } [MethodImpl(MethodImplOptions.Synchronized)] set { _cboSano = value; } }
        private ComboBox _cboFunGb;
        private ComboBox cboFunGb { [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboFunGb; } [MethodImpl(MethodImplOptions.Synchronized)] set { if (_cboFunGb != null) _cboFunGb.SelectedIndexChanged -= cboFunGb_SelectedIndexChanged; _cboFunGb = value; if (_cboFunGb != null) _cboFunGb.SelectedIndexChanged += cboFunGb_SelectedIndexChanged; } }
        private ComboBox _cboUtGb;
        private ComboBox cboUtGb { [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboUtGb; } [MethodImpl(MethodImplOptions.Synchronized)] set { _cboUtGb = value; } }
        private ComboBox _cboSACD;
        private ComboBox cboSACD { [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboSACD; } [MethodImpl(MethodImplOptions.Synchronized)] set { _cboSACD = value; } }
        private Button _btnFilterBonsa;
        private Button btnFilterBonsa { [MethodImpl(MethodImplOptions.Synchronized)] get{return _btnFilterBonsa;} [MethodImpl(MethodImplOptions.Synchronized)] set{if(_btnFilterBonsa!=null)_btnFilterBonsa.Click-=btnFilterBonsa_Click;_btnFilterBonsa=value;if(_btnFilterBonsa!=null)_btnFilterBonsa.Click+=btnFilterBonsa_Click;} }
        private Button _btnFilterJungSang;
        private Button btnFilterJungSang { [MethodImpl(MethodImplOptions.Synchronized)] get{return _btnFilterJungSang;} [MethodImpl(MethodImplOptions.Synchronized)] set{if(_btnFilterJungSang!=null)_btnFilterJungSang.Click-=btnFilterJungSang_Click;_btnFilterJungSang=value;if(_btnFilterJungSang!=null)_btnFilterJungSang.Click+=btnFilterJungSang_Click;} }
        private Button _btnGrantAll;
        private Button btnGrantAll { [MethodImpl(MethodImplOptions.Synchronized)] get{return _btnGrantAll;} [MethodImpl(MethodImplOptions.Synchronized)] set{if(_btnGrantAll!=null)_btnGrantAll.Click-=btnGrantAll_Click;_btnGrantAll=value;if(_btnGrantAll!=null)_btnGrantAll.Click+=btnGrantAll_Click;} }
        private Button _btnCopyPerm;
        private Button btnCopyPerm { [MethodImpl(MethodImplOptions.Synchronized)] get{return _btnCopyPerm;} [MethodImpl(MethodImplOptions.Synchronized)] set{if(_btnCopyPerm!=null)_btnCopyPerm.Click-=btnCopyPerm_Click;_btnCopyPerm=value;if(_btnCopyPerm!=null)_btnCopyPerm.Click+=btnCopyPerm_Click;} }
        private DataGridView _dgv;
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get { return _dgv; }
            // Hooks both handlers together: header clicks toggle a checkbox column, and
            // double-clicks toggle a row.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            { if (_dgv != null) { _dgv.ColumnHeaderMouseClick -= dgv_ColumnHeaderMouseClick; _dgv.CellDoubleClick -= dgv_CellDoubleClick; }
              _dgv = value;
              if (_dgv != null) { _dgv.ColumnHeaderMouseClick += dgv_ColumnHeaderMouseClick; _dgv.CellDoubleClick += dgv_CellDoubleClick; }
            }
        }

        // Dapper row types
        private class EmpRow  { public string cd { get; set; } public string nm { get; set; } }
        /// <summary>
        /// Dapper fills these by matching column names to property names, which is why the queries
        /// alias columns to cd, nm, code and sangho.
        /// </summary>
        private class CodeRow { public string ccode2 { get; set; } public string ccdnm { get; set; } }
        /// <summary>
        /// use_key is already turned from NULL into '' by ISNULL in the search query, and ProSearch
        /// still guards it against null.
        /// </summary>
        private class ProgRow { public string progid { get; set; } public string prognm { get; set; } public string funcgb { get; set; } public string unitgb { get; set; } public string use_key { get; set; } }
        private class SaupRow { public string code { get; set; } public string sangho { get; set; } }
    }
}
