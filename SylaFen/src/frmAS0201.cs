using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmAS0201 : System.Windows.Forms.Form
    {
        public frmAS0201()
        {
            // InitializeComponent is empty. Every control is created in InitializeComponent_Impl,
            // and its property assignments also attach the click and change handlers.
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            ApplyMenuPermission();
            // Runs during Load so stored bounds are applied before the form is first shown.
            RestoreSettings();
            LoadGubun();
            LoadBuse();
        }
        private void Form_Shown(object sender, EventArgs e)
        {
            // Set first so Resize starts saving bounds only from here on. The SetBounds in
            // RestoreSettings fires Resize during Load while this is still false, so those bounds
            // are not written back.
            _formShown = true;
            ProSearch();
            // Loads all employees; Load has already left the department combo at "(전체)".
            LoadEmp(null);
        }

        private void ApplyMenuPermission()
        {
            try
            {
                string useKey = "";
                using (var con = DbHelper.GetMainConnection())
                    useKey = con.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM menu021 WHERE EMPCD = @emp AND ProgID = @prog",
                        new { emp = AppGlobals.PermEmpCd, prog = "frmAS0201" });
                // With no permission row, or an empty use_key, every button stays visible.
                if (string.IsNullOrEmpty(useKey)) return;
                // Positions in use_key are 1-based: 1 search, 2 new, 3 save and edit, 4 delete, 5
                // print and print setup, 6 Excel. For "110101", save, edit, print and print setup
                // are hidden and the rest shown. btnClose is never hidden.
                btnSearch.Visible = GetBit(useKey, 1);
                btnNew.Visible = GetBit(useKey, 2);
                btnSave.Visible = GetBit(useKey, 3);
                btnDelete.Visible = GetBit(useKey, 4);
                btnEdit.Visible = GetBit(useKey, 3);
                btnPrint.Visible = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmAS0201.ApplyMenuPermission", ex); }
        }
        /// <summary>
        /// Any character other than "0" means allowed. A position past the end of the key also
        /// counts as allowed, so a key of "10" hides only the new button.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized form reports a far off-screen position, which would otherwise be stored
            // and restored on the next open.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("frmAS0201");
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            // Resize events before Shown, and while minimized, are not saved.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Returning true marks the key as handled so it does not reach the focused control. Other
        /// keys go to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F7: ProNew(); return true;
                // F8 asks for confirmation here as btnSave does, while F11 confirms inside
                // ProDelete.
                case Keys.F8:
                    if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
                    return true;
                case Keys.F11: ProDelete(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgvList, this.Text); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgvList, this.Text); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void LoadGubun()
        {
            cboGUBUN.Items.Clear();
            // Index 0 "전체" is the default. The selected text itself is what ProSave stores in
            // gubun_020.
            foreach (var s in new[] { "전체", "임원", "관리부", "영업부", "기타", "차량" }) cboGUBUN.Items.Add(s);
            cboGUBUN.SelectedIndex = 0;
        }

        private void LoadBuse()
        {
            try
            {
                using (var con = DbHelper.GetMainConnection())
                {
                    var rows = con.Query<CodeRow>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' ORDER BY code_010").AsList();
                    // The flag keeps both handlers quiet while the lists are refilled.
                    _suppressBuse = true;
                    cboBUSECD.Items.Clear(); cboBUSENM.Items.Clear();
                    // Index 0 is "(전체)" in both combos, so department i of rows sits at index i +
                    // 1 in each.
                    cboBUSECD.Items.Add("(전체)"); cboBUSENM.Items.Add("(전체)");
                    foreach (var r in rows) { cboBUSECD.Items.Add(r.code_010); cboBUSENM.Items.Add(r.name_010); }
                    _suppressBuse = false;
                    // This is set after the flag is cleared, so the change event does run. It
                    // syncs cboBUSECD to index 0 and loads the unfiltered employee list.
                    cboBUSENM.SelectedIndex = 0;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmAS0201.LoadBuse", ex); }
        }

        /// <summary>
        /// cboBUSENM and cboBUSECD hold the same entries in the same order, name and code of one
        /// department per index, so syncing by index keeps them paired.
        /// </summary>
        private void cboBUSENM_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressBuse) return;
            // The flag is raised before the other combo moves, so that combo's
            // SelectedIndexChanged returns at once. LoadEmp then runs once per user change instead
            // of twice.
            _suppressBuse = true;
            try { cboBUSECD.SelectedIndex = cboBUSENM.SelectedIndex; }
            finally { _suppressBuse = false; }
            LoadEmp(GetBuseCd());
        }
        private void cboBUSECD_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressBuse) return;
            _suppressBuse = true;
            try { cboBUSENM.SelectedIndex = cboBUSECD.SelectedIndex; }
            finally { _suppressBuse = false; }
            LoadEmp(GetBuseCd());
        }

        private string GetBuseCd()
        {
            // Index 0 "(전체)", or no selection, gives an empty code, which LoadEmp treats as no
            // filter.
            return cboBUSECD.SelectedIndex <= 0 ? "" : (cboBUSECD.Text ?? "").Trim();
        }

        private void LoadEmp(string buseCd)
        {
            try
            {
                List<EmpRow> rows;
                using (var con = DbHelper.GetMainConnection())
                {
                    string sql = "SELECT sacd_050, sanm_050 FROM WJ050";
                    object p = null;
                    // The parameter object exists only together with the WHERE clause. With a null
                    // or empty code, every WJ050 employee is listed.
                    if (!string.IsNullOrEmpty(buseCd)) { sql += " WHERE buse_050=@B"; p = new { B = buseCd }; }
                    sql += " ORDER BY sacd_050";
                    rows = con.Query<EmpRow>(sql, p).AsList();
                }
                dgvEmp.Rows.Clear();
                foreach (var r in rows)
                    dgvEmp.Rows.Add(false, r.sacd_050, r.sanm_050);
                // Rebuilding the grid drops every check mark, so the stored marks of the current
                // notice are read back from the database. Marks ticked but not yet saved are lost
                // when the department filter changes.
                if (_curSeq > 0) ApplyGongchk(_curSeq);
            }
            catch (Exception ex) { ErrorLogger.Log("frmAS0201.LoadEmp", ex); }
        }

        private void ApplyGongchk(int seq)
        {
            try
            {
                using (var con = DbHelper.GetMainConnection())
                {
                    var gs = con.Query<As0201Row>(
                      "SELECT gongchk_0201, sacd_0201, '' AS sanm, chk_0201, chkymd_0201" +
                      "   FROM AS0201 WHERE seq_0201=@S", new { S = seq }).AsList();
                    // Keys are trimmed employee codes. ToDictionary throws on a duplicate key; the
                    // exception is then logged and the check boxes keep whatever values they had.
                    var dict = gs.ToDictionary(x => (x.sacd_0201 ?? "").Trim(), x => x.gongchk_0201);
                    foreach (DataGridViewRow r in dgvEmp.Rows)
                    {
                        string sa = (r.Cells[1].Value?.ToString() ?? "").Trim();
                        int v = 0;
                        // An employee without an AS0201 row for this notice leaves v at 0 and
                        // shows unchecked.
                        dict.TryGetValue(sa, out v);
                        r.Cells[0].Value = v != 0;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmAS0201.ApplyGongchk", ex); }
        }

        private void ProSearch()
        {
            try
            {
                dgvList.Rows.Clear();
                using (var con = DbHelper.GetMainConnection())
                {
                    // Lists only notices whose sys_user is the current EmpCd, newest code first.
                    var rows = con.Query<As020Row>(
                        "SELECT seq_020, gubun_020, stymd_020, edymd_020, title_020" +
                        "   FROM AS020 WHERE sys_user=@U" +
                        "  ORDER BY seq_020 DESC", new { U = AppGlobals.EmpCd }).AsList();
                    // seq_020 is read as decimal and rounded to int for the code column. The value
                    // order here must match the dgvList columns.
                    foreach (var r in rows)
                        dgvList.Rows.Add((int)Math.Round(r.seq_020), r.gubun_020, r.stymd_020, r.edymd_020, r.title_020);
                }
                // With 1234 rows the count shows as "1,234".
                lblStatus.Text = $"  조회 완료 — 총 {dgvList.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0201.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
        }

        private void dgvList_CurrentCellChanged(object sender, EventArgs e)
        {
            // Clearing and refilling the grid raises CurrentCellChanged with no current row, which
            // is ignored here.
            if (dgvList.CurrentRow == null || dgvList.CurrentRow.Index < 0) return;
            LoadDetail(dgvList.CurrentRow);
        }

        private void LoadDetail(DataGridViewRow row)
        {
            try
            {
                int seq = 0;
                // A blank or non-numeric code cell gives seq 0.
                int.TryParse(row.Cells[0].Value?.ToString() ?? "0", out seq);
                // Kept in _curSeq so a later LoadEmp reapplies the marks of this notice.
                _curSeq = seq;
                txtSeq.Text     = seq.ToString();
                cboGUBUN.Text   = row.Cells[1].Value?.ToString() ?? "";
                SetDateFromYmd(dtpStart, row.Cells[2].Value?.ToString() ?? "");
                SetDateFromYmd(dtpEnd,   row.Cells[3].Value?.ToString() ?? "");
                txtTitle.Text   = row.Cells[4].Value?.ToString() ?? "";

                using (var con = DbHelper.GetMainConnection())
                {
                    // tip_020 is not part of the list query, so the content is read separately for
                    // each selected row.
                    string tip = con.QueryFirstOrDefault<string>(
                        "SELECT tip_020 FROM AS020 WHERE seq_020=@S", new { S = seq });
                    txtTip.Text = tip ?? "";
                }

                ApplyGongchk(seq);
            }
            catch (Exception ex) { ErrorLogger.Log("frmAS0201.LoadDetail", ex); }
        }

        private static void SetDateFromYmd(DateTimePicker dtp, string ymd)
        {
            // Accepts "yyyy-MM-dd", "yyyy/MM/dd" or "yyyyMMdd". Only the first eight characters
            // are used, so a trailing time part is ignored.
            ymd = (ymd ?? "").Replace("-", "").Replace("/", "").Trim();
            // Anything shorter than eight characters, including empty, shows today.
            if (ymd.Length < 8) { dtp.Value = DateTime.Today; return; }
            int y, m, d;
            int.TryParse(ymd.Substring(0, 4), out y);
            int.TryParse(ymd.Substring(4, 2), out m);
            int.TryParse(ymd.Substring(6, 2), out d);
            // A non-numeric part leaves its value at 0, and a 0 or out-of-range month or day makes
            // the DateTime constructor throw. Both cases fall back to today.
            try { dtp.Value = new DateTime(y, m, d); }
            catch { dtp.Value = DateTime.Today; }
        }

        private void ProNew()
        {
            // Cleared first so the LoadEmp calls below do not reapply the previous notice's marks.
            _curSeq = 0;
            // An empty code box is what ProSave reads as a new notice.
            txtSeq.Text = "";
            cboGUBUN.SelectedIndex = 0;
            dtpStart.Value = DateTime.Today;
            // A new notice defaults to ending seven days from today.
            dtpEnd.Value = DateTime.Today.AddDays(7);
            txtTitle.Text = "";
            txtTip.Text = "";
            // This changes the combo only if it was not already at "(전체)". In that case its
            // handler loads the employees once before the explicit LoadEmp below.
            cboBUSENM.SelectedIndex = 0;
            LoadEmp(null);
            foreach (DataGridViewRow r in dgvEmp.Rows) r.Cells[0].Value = false;
            txtTitle.Focus();
        }

        private void ProSave()
        {
            string title = (txtTitle.Text ?? "").Trim();
            // The title is the only required field; whitespace alone counts as empty.
            if (title.Length == 0)
            {
                MessageBox.Show("제목을 입력하세요. 저장을 할 수 없습니다.", "필수입력", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtTitle.Focus();
                return;
            }
            int seq;
            // TryParse leaves seq at 0 on empty or non-numeric text, which the branch below treats
            // as a new notice.
            int.TryParse(txtSeq.Text ?? "", out seq);
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (var con = DbHelper.GetMainConnection())
                {
                    if (seq <= 0)
                    {
                        // A new code is one more than the highest seq_020 in the whole table, not
                        // only the current user's rows. With an empty table ISNULL gives 0 and the
                        // result is 1; with a maximum of 41 it is 42.
                        seq = con.ExecuteScalar<int?>("SELECT ISNULL(MAX(seq_020), 0) + 1 FROM AS020") ?? 1;
                        txtSeq.Text = seq.ToString();
                    }
                    // Dates are stored as "yyyy-MM-dd" text, the shape SetDateFromYmd reads back.
                    string stymd = dtpStart.Value.ToString("yyyy-MM-dd");
                    string edymd = dtpEnd.Value.ToString("yyyy-MM-dd");
                    string gubun = cboGUBUN.Text ?? "";
                    string tip   = txtTip.Text ?? "";

                    // The update matches both the code and the current user. So n is 0 for a new
                    // code and also for a code that exists under another user, and either way the
                    // row is inserted next.
                    int n = con.Execute(
                        "UPDATE AS020 SET gubun_020=@G, stymd_020=@ST, edymd_020=@ED," +
                        " title_020=@T, tip_020=@P," +
                        " sys_delete=@U, sys_update=convert(varchar(50),cast(getdate() as datetime),20)" +
                        " WHERE seq_020=@S AND sys_user=@U",
                        new { G = gubun, ST = stymd, ED = edymd, T = title, P = tip,
                              U = AppGlobals.EmpCd, S = seq });
                    if (n == 0)
                    {
                        // The three timestamp columns get the same text, convert style 20,
                        // "yyyy-mm-dd hh:mi:ss".
                        con.Execute(
                            "INSERT INTO AS020 (saup_020, seq_020, gubun_020, stymd_020, edymd_020, title_020, tip_020," +
                            " sys_user, sys_insert, sys_update, sys_delete) VALUES (@SP, @S, @G, @ST, @ED, @T, @P, @U," +
                            " convert(varchar(50),cast(getdate() as datetime),20)," +
                            " convert(varchar(50),cast(getdate() as datetime),20)," +
                            " convert(varchar(50),cast(getdate() as datetime),20))",
                            new { SP = AppGlobals.SaupCd, S = seq, G = gubun, ST = stymd, ED = edymd, T = title, P = tip,
                                  U = AppGlobals.EmpCd });
                    }

                    // Commits a pending check-box edit in the current cell. Without this, the last
                    // click would not yet be in Cells[0].Value and would be saved with its old
                    // state.
                    dgvEmp.EndEdit();
                    // Only employees currently listed in dgvEmp are written. Rows of employees
                    // hidden by the department filter stay as they were in AS0201.
                    foreach (DataGridViewRow r in dgvEmp.Rows)
                    {
                        bool chk = Conversions.ToBoolean(r.Cells[0].Value ?? false);
                        int gongchk = chk ? 1 : 0;
                        string sacd = (r.Cells[1].Value?.ToString() ?? "").Trim();
                        // Rows without an employee code are skipped, so no AS0201 row is keyed on
                        // an empty code.
                        if (sacd.Length == 0) continue;

                        // Only gongchk_0201 and sys_update change here, so chk_0201 and
                        // chkymd_0201 of an existing row keep their values across saves.
                        int n2 = con.Execute(
                          "UPDATE AS0201 SET gongchk_0201=@C," +
                            "  sys_update=convert(varchar(50),cast(getdate() as datetime),20)" +
                            " WHERE seq_0201=@S AND sacd_0201=@A AND sys_user=@U",
                          new { C = gongchk, S = seq, A = sacd, U = AppGlobals.EmpCd });
                        if (n2 == 0)
                        {
                            // New recipient rows start with chk_0201 at 0 and an empty
                            // chkymd_0201.
                            con.Execute(
                              "INSERT INTO AS0201 (saup_0201, seq_0201, sacd_0201, gongchk_0201, chk_0201, chkymd_0201," +
                                " sys_user, sys_insert, sys_update, sys_delete) VALUES (@SP, @S, @A, @C, 0, '', @U," +
                                " convert(varchar(50),cast(getdate() as datetime),20)," +
                                " convert(varchar(50),cast(getdate() as datetime),20)," +
                                " convert(varchar(50),cast(getdate() as datetime),20))",
                              new { SP = AppGlobals.SaupCd, S = seq, A = sacd, C = gongchk, U = AppGlobals.EmpCd });
                        }
                    }
                }
                // Locks the code box again, ending the mode opened by btnEdit. _curSeq is kept on
                // the saved code so a later department change reapplies its marks.
                _curSeq = seq;
                txtSeq.ReadOnly = true; txtSeq.BackColor = Color.FromArgb(224, 224, 224);
                ProSearch();
                MessageBox.Show("저장이 되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0201.ProSave", ex);
                MessageBox.Show("저장이 되지 않았습니다." + Environment.NewLine + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void ProDelete()
        {
            int seq;
            // The code comes from the code box, not from the list selection, so a code typed after
            // btnEdit can be deleted.
            int.TryParse(txtSeq.Text ?? "", out seq);
            if (seq <= 0)
            {
                MessageBox.Show("삭제할 자료가 없습니다.", this.Text);
                return;
            }
            // Button2 makes "No" the default answer.
            if (DeleteConfirm.Show($"공지 [{seq}] 를 삭제하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            try
            {
                using (var con = DbHelper.GetMainConnection())
                {
                    // Both deletes are limited to rows the current user created. The notice row is
                    // removed before its recipient rows.
                    con.Execute("DELETE FROM AS020 WHERE seq_020=@S AND sys_user=@U", new { S = seq, U = AppGlobals.EmpCd });
                    con.Execute("DELETE FROM AS0201 WHERE seq_0201=@S AND sys_user=@U", new { S = seq, U = AppGlobals.EmpCd });
                }
                ProSearch();
                // Clears the editor and the employee marks after the list has been reloaded.
                ProNew();
                lblStatus.Text = $"  삭제 완료 — seq {seq}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0201.ProDelete", ex);
                MessageBox.Show("삭제가 되지 않았습니다." + Environment.NewLine + ex.Message, this.Text);
            }
        }

        private void btnSelAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in dgvEmp.Rows) r.Cells[0].Value = true;
        }
        private void btnSelInv_Click(object sender, EventArgs e)
        {
            // A null check cell counts as unchecked, so it becomes checked.
            foreach (DataGridViewRow r in dgvEmp.Rows)
                r.Cells[0].Value = !Conversions.ToBoolean(r.Cells[0].Value ?? false);
        }
        private void btnSelNone_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow r in dgvEmp.Rows) r.Cells[0].Value = false;
        }

        /// <summary>
        /// Unlocks the code box so a code can be typed. ProSave then updates that code if the
        /// current user owns it, otherwise inserts under it, and locks the box again.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            txtSeq.ReadOnly = false;
            txtSeq.BackColor = Color.White;
            txtSeq.Focus(); txtSeq.SelectAll();
            lblStatus.Text = "  [수정 모드] 코드 직접 입력 가능";
        }

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnNew_Click(object sender, EventArgs e) { ProNew(); }
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
        }
        private void btnDelete_Click(object sender, EventArgs e) { ProDelete(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgvList, this.Text); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgvList, this.Text); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { this.Close(); }

        /// <summary>
        /// Stores window bounds and splitter position under HKCU\REG_ROOT. CreateSubKey creates the
        /// path if absent, and any registry error is ignored.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("SPLIT_DIST", split.SplitterDistance, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey gives null when nothing has been saved yet, which keeps the designer
                // size of 1300x800.
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Each value has its own fallback when missing: 1300x720 at (60,60), and 700
                    // for the splitter.
                    int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1300));
                    int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720));
                    int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                    int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                    // Width and height are never set below MinimumSize, 800x500.
                    this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
                    int sp = Conversions.ToInteger(key.GetValue("SPLIT_DIST", 700));
                    // The splitter is applied only when strictly between 200 and Width - 200. At a
                    // width of 1300 that is 201 to 1099; otherwise the designer value of 720
                    // stays.
                    if (sp > 200 && sp < this.Width - 200) split.SplitterDistance = sp;
                }
            }
            catch { }
        }

        /// <summary>
        /// Dapper maps columns to properties by name, so these names must match the selected
        /// columns and aliases.
        /// </summary>
        private sealed class As020Row
        {
            public decimal seq_020 { get; set; }
            public string gubun_020 { get; set; }
            public string stymd_020 { get; set; }
            public string edymd_020 { get; set; }
            public string title_020 { get; set; }
        }
        private sealed class As0201Row
        {
            public int gongchk_0201 { get; set; }
            public string sacd_0201 { get; set; }
            /// <summary>
            /// Filled only by the '' AS sanm alias in ApplyGongchk.
            /// </summary>
            public string sanm { get; set; }
            public int chk_0201 { get; set; }
            public string chkymd_0201 { get; set; }
        }
        private sealed class EmpRow
        {
            public string sacd_050 { get; set; }
            public string sanm_050 { get; set; }
        }
        private sealed class CodeRow
        {
            public string code_010 { get; set; }
            public string name_010 { get; set; }
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnNew = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnEdit = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            split = new SplitContainer();
            pnlEdit = new Panel();
            txtSeq = new TextBox();
            cboGUBUN = new ComboBox();
            dtpStart = new DateTimePicker();
            dtpEnd = new DateTimePicker();
            txtTitle = new TextBox();
            txtTip = new TextBox();
            dgvList = new DataGridView();

            pnlEmp = new Panel();
            cboBUSECD = new ComboBox();
            cboBUSENM = new ComboBox();
            btnSelAll = new Button();
            btnSelInv = new Button();
            btnSelNone = new Button();
            dgvEmp = new DataGridView();

            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            this.SuspendLayout();
            this.Text = "공지사항";
            this.Tag = "frmAS0201";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(800, 500);
            this.KeyPreview = true;
            this.ImeMode = ImeMode.Hangul;
            this.Size = new Size(1300, 800);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew, "입력(F7)", Ic("N"), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", Ic("X"), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnEdit, "수정", Ic("V"), Color.FromArgb(80, 100, 140));
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", Ic("X"), ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnNew, btnSave, btnDelete, btnEdit,
                new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose });

            split.Dock = DockStyle.Fill;
            split.SplitterDistance = 720;
            split.FixedPanel = FixedPanel.None;
            split.Panel1.BackColor = Color.FromArgb(240, 242, 248);
            split.Panel2.BackColor = Color.FromArgb(240, 242, 248);

            pnlEdit.Dock = DockStyle.Bottom;
            pnlEdit.Height = 230;
            pnlEdit.BackColor = Color.FromArgb(230, 235, 248);
            pnlEdit.Padding = new Padding(6);

            var lblSeq2 = new Label { Text = "코드", Location = new Point(8, 10), Size = new Size(50, 22), TextAlign = ContentAlignment.MiddleRight, Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold) };
            txtSeq.Location = new Point(60, 8);
            txtSeq.Size = new Size(80, 24);
            txtSeq.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
            // The code box is read-only except after btnEdit.
            txtSeq.ReadOnly = true;
            txtSeq.BackColor = Color.FromArgb(224, 224, 224);
            txtSeq.TextAlign = HorizontalAlignment.Right;

            var lblGUBUN2 = new Label { Text = "구분", Location = new Point(150, 10), Size = new Size(50, 22), TextAlign = ContentAlignment.MiddleRight, Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold) };
            cboGUBUN.Location = new Point(202, 8);
            cboGUBUN.Size = new Size(110, 24);
            // DropDownList limits 구분 to the six LoadGubun entries.
            cboGUBUN.DropDownStyle = ComboBoxStyle.DropDownList;
            cboGUBUN.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);

            var lblStart2 = new Label { Text = "시작일", Location = new Point(322, 10), Size = new Size(60, 22), TextAlign = ContentAlignment.MiddleRight, Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold) };
            dtpStart.Location = new Point(386, 8);
            dtpStart.Size = new Size(110, 24);
            dtpStart.Format = DateTimePickerFormat.Custom;
            dtpStart.CustomFormat = "yyyy-MM-dd";
            dtpStart.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);

            var lblEnd2 = new Label { Text = "종료일", Location = new Point(506, 10), Size = new Size(60, 22), TextAlign = ContentAlignment.MiddleRight, Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold) };
            dtpEnd.Location = new Point(570, 8);
            dtpEnd.Size = new Size(110, 24);
            dtpEnd.Format = DateTimePickerFormat.Custom;
            dtpEnd.CustomFormat = "yyyy-MM-dd";
            dtpEnd.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);

            var lblTitle2 = new Label { Text = "제목", Location = new Point(8, 42), Size = new Size(50, 22), TextAlign = ContentAlignment.MiddleRight, Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold) };
            txtTitle.Location = new Point(60, 40);
            txtTitle.Size = new Size(620, 24);
            txtTitle.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
            txtTitle.MaxLength = 200;

            var lblTip2 = new Label { Text = "내용", Location = new Point(8, 74), Size = new Size(50, 22), TextAlign = ContentAlignment.MiddleRight, Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold) };
            txtTip.Location = new Point(60, 74);
            txtTip.Size = new Size(620, 140);
            txtTip.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Regular);
            txtTip.Multiline = true;
            txtTip.ScrollBars = ScrollBars.Vertical;
            txtTip.AcceptsReturn = true;
            txtTip.WordWrap = true;
            txtTip.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

            pnlEdit.Controls.AddRange(new Control[] { lblSeq2, txtSeq, lblGUBUN2, cboGUBUN, lblStart2, dtpStart, lblEnd2, dtpEnd, lblTitle2, txtTitle, lblTip2, txtTip });

            ConfigureGrid(dgvList);
            dgvList.Dock = DockStyle.Fill;
            // Column order is fixed: 0 code, 1 구분, 2 start, 3 end, 4 title. ProSearch adds values
            // and LoadDetail reads cells by these indexes.
            dgvList.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("코드", 60, true, DataGridViewContentAlignment.MiddleRight),
                ColTxt("구분", 80, true, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("시작일", 100, true, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("종료일", 100, true, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("제목", 380, true, DataGridViewContentAlignment.MiddleLeft)
            });
            // Same rule: dgvList (Fill) is added before pnlEdit (Bottom) so the grid fills the
            // space above the panel.
            split.Panel1.Controls.Add(dgvList);
            split.Panel1.Controls.Add(pnlEdit);

            pnlEmp.Dock = DockStyle.Top;
            pnlEmp.Height = 80;
            pnlEmp.BackColor = Color.FromArgb(230, 235, 248);
            pnlEmp.Padding = new Padding(6);

            var lblBuse2 = new Label { Text = "영업부서", Location = new Point(8, 10), Size = new Size(78, 22), TextAlign = ContentAlignment.MiddleRight, Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold) };
            cboBUSENM.Location = new Point(88, 8); cboBUSENM.Size = new Size(180, 24);
            cboBUSENM.DropDownStyle = ComboBoxStyle.DropDownList; cboBUSENM.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
            cboBUSECD.Location = new Point(272, 8); cboBUSECD.Size = new Size(80, 24);
            cboBUSECD.DropDownStyle = ComboBoxStyle.DropDownList; cboBUSECD.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
            StyleMiniBtn(btnSelAll, "전체선택", new Point(8, 42), Color.FromArgb(40, 140, 60));
            StyleMiniBtn(btnSelInv, "선택반전", new Point(108, 42), Color.FromArgb(80, 100, 140));
            StyleMiniBtn(btnSelNone, "전체취소", new Point(208, 42), Color.FromArgb(140, 30, 30));
            pnlEmp.Controls.AddRange(new Control[] { lblBuse2, cboBUSENM, cboBUSECD, btnSelAll, btnSelInv, btnSelNone });

            ConfigureGrid(dgvEmp);
            dgvEmp.Dock = DockStyle.Fill;
            var chkCol = new DataGridViewCheckBoxColumn
            {
                HeaderText = "공지",
                Width = 60,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Column 0 is the check box and column 1 the employee code. ApplyGongchk, ProSave and
            // the selection buttons read cells by these indexes.
            dgvEmp.Columns.AddRange(new DataGridViewColumn[] {
                chkCol,
                ColTxt("사번", 90, true, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("사원명", 160, true, DataGridViewContentAlignment.MiddleLeft)
            });
            // dgvEmp (Fill) goes in before pnlEmp (Top) for the same reason.
            split.Panel2.Controls.Add(dgvEmp);
            split.Panel2.Controls.Add(pnlEmp);

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last-added control backwards. The Fill split is
            // therefore added first, so it takes only the space left after the tool strip and
            // status strip.
            this.Controls.Add(split);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ConfigureGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            // With AllowUserToAddRows off, Rows holds only data rows, so the loops over dgvEmp
            // never meet an empty new-row placeholder.
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false;
            g.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 24;
            var s = g.ColumnHeadersDefaultCellStyle;
            s.BackColor = Color.FromArgb(51, 68, 100); s.ForeColor = Color.White;
            s.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            s.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            g.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            g.DefaultCellStyle.SelectionForeColor = Color.Black;
        }

        private DataGridViewTextBoxColumn ColTxt(string header, int width, bool ro, DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = ro, SortMode = DataGridViewColumnSortMode.NotSortable };
            c.Width = width; c.MinimumWidth = 30; c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            return c;
        }

        private void StyleMiniBtn(Button b, string txt, Point loc, Color clr)
        {
            b.Text = txt; b.Location = loc; b.Size = new Size(96, 28);
            b.FlatStyle = FlatStyle.Flat; b.BackColor = clr;
            b.ForeColor = Color.White; b.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
        }

        /// <summary>
        /// Draws a 16x16 white glyph. "S", "N", "V" and "P" have their own shapes, and any other
        /// kind, including "X" and null, draws a cross. The bitmap passes to the caller and is not
        /// disposed here.
        /// </summary>
        private Image Ic(string kind)
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.White, 2f))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                switch (kind ?? "")
                {
                    case "S": g.DrawEllipse(pen, 1, 1, 9, 9); g.DrawLine(pen, 9, 9, 14, 14); break;
                    case "N": g.DrawLine(pen, 8, 2, 8, 14); g.DrawLine(pen, 2, 8, 14, 8); break;
                    case "V":
                        g.DrawRectangle(pen, 2, 2, 11, 11);
                        g.DrawLine(pen, 5, 2, 5, 6);
                        g.DrawLine(pen, 10, 2, 10, 6);
                        g.DrawLine(pen, 5, 6, 10, 6);
                        g.DrawRectangle(pen, 4, 9, 7, 4);
                        break;
                    case "P":
                        g.DrawRectangle(pen, 3, 2, 9, 4);
                        g.DrawRectangle(pen, 1, 6, 13, 6);
                        g.DrawRectangle(pen, 4, 9, 7, 5);
                        break;
                    default: g.DrawLine(pen, 3, 3, 12, 12); g.DrawLine(pen, 12, 3, 3, 12); break;
                }
            }
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) { components.Dispose(); }
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmAS0201";
        /// <summary>
        /// False until Shown; Resize saves nothing before that.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Set while one department combo is being moved by code, so neither handler reacts.
        /// </summary>
        private bool _suppressBuse;
        /// <summary>
        /// 0 while a new notice is being entered; otherwise the code whose marks LoadEmp reapplies.
        /// </summary>
        private int _curSeq;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStrip tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _tsMain; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSearch; }
            // The setter moves the Click handler from the old instance to the new one, so
            // assigning the control in InitializeComponent_Impl is what wires btnSearch_Click. The
            // other handler-bearing properties follow the same pattern.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnNew;
        private System.Windows.Forms.ToolStripButton btnNew
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnNew; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnNew != null) _btnNew.Click -= btnNew_Click;
                _btnNew = value;
                if (_btnNew != null) _btnNew.Click += btnNew_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnSave;
        private System.Windows.Forms.ToolStripButton btnSave
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSave; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave != null) _btnSave.Click -= btnSave_Click;
                _btnSave = value;
                if (_btnSave != null) _btnSave.Click += btnSave_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnDelete;
        private System.Windows.Forms.ToolStripButton btnDelete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnDelete; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click;
                _btnDelete = value;
                if (_btnDelete != null) _btnDelete.Click += btnDelete_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnEdit;
        private System.Windows.Forms.ToolStripButton btnEdit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnEdit; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnEdit != null) _btnEdit.Click -= btnEdit_Click;
                _btnEdit = value;
                if (_btnEdit != null) _btnEdit.Click += btnEdit_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnPrint; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnExcel; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnPrintSetup; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnClose; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        private System.Windows.Forms.TextBox _txtSeq;
        private System.Windows.Forms.TextBox txtSeq
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtSeq; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtSeq = value; }
        }

        private System.Windows.Forms.ComboBox _cboGUBUN;
        private System.Windows.Forms.ComboBox cboGUBUN
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboGUBUN; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboGUBUN = value; }
        }

        private System.Windows.Forms.DateTimePicker _dtpStart;
        private System.Windows.Forms.DateTimePicker dtpStart
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _dtpStart; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dtpStart = value; }
        }

        private System.Windows.Forms.DateTimePicker _dtpEnd;
        private System.Windows.Forms.DateTimePicker dtpEnd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _dtpEnd; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dtpEnd = value; }
        }

        private System.Windows.Forms.TextBox _txtTitle;
        private System.Windows.Forms.TextBox txtTitle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtTitle; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtTitle = value; }
        }

        private System.Windows.Forms.TextBox _txtTip;
        private System.Windows.Forms.TextBox txtTip
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtTip; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtTip = value; }
        }

        private System.Windows.Forms.ComboBox _cboBUSECD;
        private System.Windows.Forms.ComboBox cboBUSECD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboBUSECD; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboBUSECD != null) _cboBUSECD.SelectedIndexChanged -= cboBUSECD_SelectedIndexChanged;
                _cboBUSECD = value;
                if (_cboBUSECD != null) _cboBUSECD.SelectedIndexChanged += cboBUSECD_SelectedIndexChanged;
            }
        }

        private System.Windows.Forms.ComboBox _cboBUSENM;
        private System.Windows.Forms.ComboBox cboBUSENM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboBUSENM; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboBUSENM != null) _cboBUSENM.SelectedIndexChanged -= cboBUSENM_SelectedIndexChanged;
                _cboBUSENM = value;
                if (_cboBUSENM != null) _cboBUSENM.SelectedIndexChanged += cboBUSENM_SelectedIndexChanged;
            }
        }

        private System.Windows.Forms.Button _btnSelAll;
        private System.Windows.Forms.Button btnSelAll
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSelAll; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSelAll != null) _btnSelAll.Click -= btnSelAll_Click;
                _btnSelAll = value;
                if (_btnSelAll != null) _btnSelAll.Click += btnSelAll_Click;
            }
        }

        private System.Windows.Forms.Button _btnSelInv;
        private System.Windows.Forms.Button btnSelInv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSelInv; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSelInv != null) _btnSelInv.Click -= btnSelInv_Click;
                _btnSelInv = value;
                if (_btnSelInv != null) _btnSelInv.Click += btnSelInv_Click;
            }
        }

        private System.Windows.Forms.Button _btnSelNone;
        private System.Windows.Forms.Button btnSelNone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSelNone; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSelNone != null) _btnSelNone.Click -= btnSelNone_Click;
                _btnSelNone = value;
                if (_btnSelNone != null) _btnSelNone.Click += btnSelNone_Click;
            }
        }

        private System.Windows.Forms.DataGridView _dgvEmp;
        private System.Windows.Forms.DataGridView dgvEmp
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _dgvEmp; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dgvEmp = value; }
        }

        private System.Windows.Forms.DataGridView _dgvList;
        private System.Windows.Forms.DataGridView dgvList
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _dgvList; }
            // Every change of the current row in the list loads that notice into the editor
            // through this hook.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgvList != null) _dgvList.CurrentCellChanged -= dgvList_CurrentCellChanged;
                _dgvList = value;
                if (_dgvList != null) _dgvList.CurrentCellChanged += dgvList_CurrentCellChanged;
            }
        }

        private System.Windows.Forms.SplitContainer split;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.Panel pnlEdit;
        private System.Windows.Forms.Panel pnlEmp;
    }
}
