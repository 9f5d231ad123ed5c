/*
 * Maintains one opening balance per account for a chosen year and month. A search lists the
 * accounts of the current business from WJ010 and shows beside each the summed ibgum_200 of the
 * WJ200 rows keyed to that month's "00" day. A save writes the edited amounts back inside one
 * transaction, updating existing WJ200 rows or inserting new ones. Both steps build their key from
 * CurYmd, so a save writes to whatever month the boxes show at that moment, not necessarily the
 * month last searched. Window bounds persist under a per-user registry key, and all controls are
 * built in code by InitializeComponent_Impl.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN2000 : Form
    {
        // ── REGISTRY ─────────────────────────────────────────
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN2000";

        // ── GRID COLUMNS ─────────────────────────────────────
        private const int CCODE = 0, CBANK = 1, CJANGO = 2;

        // ── STATE ────────────────────────────────────────────
        private bool _formShown = false;

        // ── FONTS ────────────────────────────────────────────
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        /// <summary>
        /// Both fonts are static and shared by every instance of the form, so no single form
        /// disposes them.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        // ── WONINPUT ─────────────────────────────────────────
        // 경비기초는 장고금만 숫자 셀

        // ═══════════════════════════════════════════════════════
        //  CONSTRUCTOR
        // ═══════════════════════════════════════════════════════
        public frmDN2000()
        {
            // InitializeComponent is empty; InitializeComponent_Impl creates every control and
            // must run before AttachGrid or any handler touches dgv, txtYY or txtMM, which are
            // null until then.
            InitializeComponent();
            InitializeComponent_Impl();
            WonInput.AttachGrid(dgv, new[] { CJANGO });
            // Load restores bounds and fills the year and month; Shown runs after it and is the
            // point where _formShown turns on.
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        // ═══════════════════════════════════════════════════════
        //  FORM LIFECYCLE
        // ═══════════════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); InitDefaults(); }

        /// <summary>
        /// The flag is set only once the form is visible, so the Resize raised by RestoreSettings'
        /// SetBounds during Load is not written back to the registry.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtYY.Focus(); }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports its minimized position and size, so saving then would
            // overwrite the last normal bounds.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The tab name matches the Tag set in InitializeComponent_Impl; when the form is not
            // an MDI child of frmMain nothing is removed.
            if (MdiParent is frmMain f) f.RemoveMenuTab("FRMDN2000");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Every resize step after Shown, including each step of a drag, rewrites the registry;
            // minimized states are skipped for the same reason as on close.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F6, F8 and Escape are handled at form level so they act whichever control has focus;
            // returning true keeps the key from that control. Other keys, Return included, go on
            // to normal handling.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: DoSave(); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ═══════════════════════════════════════════════════════
        //  INIT
        // ═══════════════════════════════════════════════════════
        private void InitDefaults()
        {
            // March 2024, for example, fills 2024 and 03.
            var now = System.DateTime.Now;
            this.txtYY.Text = now.ToString("yyyy");
            this.txtMM.Text = now.ToString("MM");
        }

        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps the Return from reaching the box, so Enter walks year, then
            // month, then search.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; this.txtMM.Focus(); this.txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); }
        }

        /// <summary>
        /// Selecting on focus lets typed digits replace the old value instead of appending.
        /// </summary>
        private void txtYY_GotFocus(object sender, EventArgs e) => this.txtYY.SelectAll();
        private void txtMM_GotFocus(object sender, EventArgs e) => this.txtMM.SelectAll();

        /// <summary>
        /// Each part is trimmed and left-padded with zeros, then "00" is appended: "2024" and "3"
        /// give "20240300". PadLeft never truncates, so "12345" and "3" give "123450300".
        /// </summary>
        private string CurYmd() => this.txtYY.Text.Trim().PadLeft(4, '0') + this.txtMM.Text.Trim().PadLeft(2, '0') + "00";

        // ═══════════════════════════════════════════════════════
        //  BUTTON HANDLERS
        // ═══════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnSave_Click(object sender, EventArgs e) => DoSave();

        private void btnExcel_Click(object sender, EventArgs e)
        {
            // AllowUserToAddRows is off, so Rows.Count counts only real rows.
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The name uses the raw box text, unpadded: "2024" and "3" give a name ending in
            // "2024-3".
            string fName = "경비기초 " + txtYY.Text + "-" + txtMM.Text;
            GridReportHelper.ExcelExport(this, dgv, fName, "", "");
        }

        private void btnSettings_Click(object sender, EventArgs e)
            => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ═══════════════════════════════════════════════════════
        //  PROC_SEARCH — 은행 목록 + 기초잔고
        // ═══════════════════════════════════════════════════════
        private void ProSearch()
        {
            string ymd = CurYmd();
            // A failed check stops before the grid is cleared, so the rows already shown stay.
            if (!IsYmd6(ymd))
            {
                MessageBox.Show("년월을 확인하세요.", Text);
                this.txtMM.Focus();
                return;
            }

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                this.dgv.SuspendLayout();
                // Rows are cleared before the database is touched, so a failed query leaves an
                // empty grid rather than rows from another month.
                this.dgv.Rows.Clear();

                using var sqlMain = DbHelper.GetMainConnection();

                // 은행 목록
                var banks = sqlMain.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='K' ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd }).AsList();

                // Dapper fills the tuple by column position, code_010 then name_010.
                foreach (var (rawCode, rawName) in banks)
                {
                    // SS trims and turns null into an empty string.
                    string code = SS(rawCode);
                    string name = SS(rawName);

                    // WJ200의 ibgum_200 합계
                    decimal ibgum = sqlMain.ExecuteScalar<decimal?>(
                        "SELECT SUM(ibgum_200) FROM WJ200 WHERE saup_200=@SP AND ymd_200=@Y AND bankno_200=@B",
                        new { SP = AppGlobals.SaupCd, Y = ymd, B = name }).GetValueOrDefault(0);

                    // One scalar query runs per account. SUM over no matching rows returns NULL,
                    // read as a null decimal? and turned into 0, so an account with no WJ200 row
                    // for the month still appears with a zero balance. The match is on the account
                    // name, the same value the save writes to bankno_200.
                    dgv.Rows.Add(code, name, FmtN(ibgum));
                }

                // With ymd "20240300" the tail reads "2024-03"; the count uses thousands
                // separators.
                this.lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건  /  {ymd.Substring(0, 4)}-{ymd.Substring(4, 2)} 기초";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2000.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on success and on error, so layout always resumes and the cursor always
                // resets.
                this.dgv.ResumeLayout();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        // ═══════════════════════════════════════════════════════
        //  PROC_SAVE
        // ═══════════════════════════════════════════════════════
        private void DoSave()
        {
            // Commits a cell still in edit mode, for example when F8 is pressed while typing, so
            // its value is read below.
            dgv.EndEdit();
            if (VisibleRowCount() == 0)
            { MessageBox.Show("저장할 계좌가 없습니다. 먼저 조회하세요.", Text); return; }

            if (MessageBox.Show("저장 하겠습니까?", this.Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            string ymd = CurYmd();

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                int saved = 0;

                using var sqlMain = DbHelper.GetMainConnection();
                // If any statement throws, Commit is never reached and disposing the uncommitted
                // transaction rolls back the rows already written, so a save is all or nothing.
                using var tran = sqlMain.BeginTransaction();
                foreach (DataGridViewRow row in this.dgv.Rows)
                {
                    if (row.IsNewRow) continue;
                    string code = SS(Conversions.ToString(row.Cells[CCODE].Value));
                    string bankName = SS(Conversions.ToString(row.Cells[CBANK].Value));
                    decimal jango = ParseN(row.Cells[CJANGO].Value);
                    // Rows without an account name are skipped and not counted in saved.
                    if (bankName.Length == 0) continue;

                    // The 1-based grid position, used only when a row is inserted.
                    int seq = row.Index + 1;

                    // 기존 레코드 UPDATE (ibgum_200 = 기초잔고)
                    const string uSql =
                        "UPDATE WJ200 SET ibgum_200=@J, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)"
                        + " WHERE saup_200=@SP AND ymd_200=@Y AND RTRIM(bankno_200)=@B";
                    const string iSql =
                        "INSERT INTO WJ200 (saup_200,ymd_200,manager_200,code_200,junno_200,seq_200,"
                        + "ibgum_200,chulgum_200,gubun_200,no_200,bankno_200,memo_200,sys_user,sys_insert,sys_update,sys_delete)"
                        + " VALUES (@SP,@Y,'','',0,@seq,@J,0,'',@no,@B,'',@U,CONVERT(varchar(50),GETDATE(),20),"
                        + "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))";

                    // ret is the number of rows matched for this business, month and trimmed
                    // account name, and each of them receives the same amount. Zero means none
                    // exists yet, so one row is inserted with the account code in no_200 and zero
                    // in chulgum_200.
                    int ret = sqlMain.Execute(uSql,
                        new { SP = AppGlobals.SaupCd, J = jango, U = AppGlobals.EmpCd, Y = ymd, B = bankName },
                        transaction: tran);
                    if (ret <= 0)
                        sqlMain.Execute(iSql,
                            new
                            {
                                SP = AppGlobals.SaupCd, Y = ymd, seq,
                                J = jango, B = bankName, U = AppGlobals.EmpCd, no = code
                            },
                            transaction: tran);

                    // Counts updated and inserted rows alike, zero balances included.
                    saved++;
                }

                tran.Commit();
                this.lblStatus.Text = $"  저장 완료 — {saved:#,##0}건";
                MessageBox.Show("저장 되었습니다.", this.Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2000.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text);
            }
            finally { this.Cursor = System.Windows.Forms.Cursors.Default; }
        }

        // ═══════════════════════════════════════════════════════
        //  CELL EVENTS
        // ═══════════════════════════════════════════════════════
        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report row -1; edits outside the balance column are left alone.
            if (e.RowIndex < 0 || e.ColumnIndex != CJANGO) return;
            // Round-trips the text: "abc" parses to 0 and is shown as FmtN(0); "1,500" loses its
            // comma, parses to 1500, passes through QtyRule.Won and is formatted again.
            this.dgv.Rows[e.RowIndex].Cells[CJANGO].Value = FmtN(ParseN(this.dgv.Rows[e.RowIndex].Cells[CJANGO].Value));
        }

        // ═══════════════════════════════════════════════════════
        //  HELPERS
        // ═══════════════════════════════════════════════════════
        private int VisibleRowCount()
        {
            // Excludes the new-row placeholder; with AllowUserToAddRows off this equals
            // Rows.Count.
            int n = 0; foreach (DataGridViewRow r in this.dgv.Rows) if (!r.IsNewRow) n++;
            return n;
        }

        private static bool IsYmd6(string s)
        {
            // Only the first six characters are checked; the "00" day is ignored. "20241300" fails
            // on month 13, while a padded year such as "0024" passes.
            if (s.Length < 6) return false;
            return int.TryParse(s.Substring(0, 4), out _) &&
                   int.TryParse(s.Substring(4, 2), out int m) && m >= 1 && m <= 12;
        }

        private static decimal ParseN(object? v)
        {
            // Null, DBNull and unparseable text all become 0; a parsed value goes through
            // QtyRule.Won before it is returned.
            if (v == null || v == DBNull.Value) return 0m;
            return decimal.TryParse(v.ToString()!.Replace(",", "").Trim(), out decimal d) ? QtyRule.Won(d) : 0m;
        }

        private static string SS(string? s) => (s ?? "").Trim();
        /// <summary>
        /// Display format comes from WonInput.Fmt; the nullable overload maps null to 0 first.
        /// </summary>
        private static string FmtN(decimal v) => WonInput.Fmt(v);
        private static string FmtN(decimal? v) => FmtN(v ?? 0);

        // ═══════════════════════════════════════════════════════
        //  REGISTRY
        // ═══════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key under the current user or creates it; any registry
                // error is swallowed and the bounds simply are not kept.
                using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k is null) return;
                k.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null before the first save, leaving the Size set in
                // InitializeComponent_Impl.
                using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k is null) return;
                // 60, 60, 620 and 600 apply only to missing values. Width and height are floored
                // to MinimumSize, so a stored width of 300 becomes 520; position is not checked
                // against the screen.
                this.SetBounds(
                    Conversions.ToInteger(k.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(k.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 620)), this.MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 600)), this.MinimumSize.Height));
            }
            catch { }
        }

        // ═══════════════════════════════════════════════════════
        //  INITIALIZE COMPONENT
        // ═══════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ── TOOLSTRIP ────────────────────────────────────
            this.tsMain = new System.Windows.Forms.ToolStrip();
            // Each assignment goes through the designer property, whose setter attaches handlers:
            // btnSave, btnSearch, btnExcel, btnSettings, btnClose, txtYY, txtMM and dgv get them,
            // while btnNew, btnDelete and btnPrint get none.
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnSettings = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();

            // ── SEARCH PANEL ─────────────────────────────────
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtYY = new System.Windows.Forms.TextBox();
            this.txtMM = new System.Windows.Forms.TextBox();

            // ── GRID ─────────────────────────────────────────
            this.dgv = new System.Windows.Forms.DataGridView();

            // ── STATUS BAR ───────────────────────────────────
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            this.SuspendLayout();

            // ══ FORM ══════════════════════════════════════════
            this.Text = "경비기초등록";
            // RemoveMenuTab on close uses this same name.
            this.Tag = "FRMDN2000";
            this.BackColor = Color.FromArgb(240, 242, 248);
            // With scaling off, the pixel sizes and positions below are used as written.
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(520, 420);
            this.KeyPreview = true;
            this.Size = new Size(620, 600);

            // ══ TOOLSTRIP ════════════════════════════════════
            this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the strip's gradient and border in the same colour as its
            // BackColor.
            this.tsMain.Renderer = new DarkRenderer();

            SetTsBtn(this.btnNew, "입력", Ic("N"), Color.FromArgb(40, 140, 60));
            SetTsBtn(this.btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(this.btnDelete, "삭제", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(this.btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(this.btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(this.btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            // These three have no Click handler and stay disabled.
            this.btnNew.Enabled = false;
            this.btnDelete.Enabled = false;
            this.btnPrint.Enabled = false;

            this.tsMain.Items.AddRange(new ToolStripItem[]
            {
                this.btnNew, this.btnSave, this.btnDelete,
                new ToolStripSeparator(),
                this.btnSearch, this.btnPrint, this.btnExcel,
                new ToolStripSeparator(),
                this.btnSettings, this.btnClose
            });

            // ══ SEARCH PANEL ═════════════════════════════════
            this.pnlSearch.Dock = DockStyle.Top;
            this.pnlSearch.Height = 48;
            this.pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // The header spans x 2 to 134 at y 1, above the boxes placed at y 23.
            AddHdr(this.pnlSearch, "년월", 2, 1, 132);

            // StyleNum takes x, width, y in that order: year at x 2 with width 58, month at x 60
            // with width 38.
            StyleNum(this.txtYY, 2, 58, 23);
            StyleNum(this.txtMM, 60, 38, 23);

            // Must follow StyleNum, which sets left alignment.
            this.txtYY.TextAlign = HorizontalAlignment.Center;
            this.txtMM.TextAlign = HorizontalAlignment.Center;

            // 달력 버튼
            var btnCal = new Button();
            btnCal.SetBounds(106, 23, 34, 24);
            btnCal.Text = "📅";
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.Cursor = Cursors.Hand;
            // Kept out of the tab order so Tab moves between the two boxes.
            btnCal.TabStop = false;
            btnCal.FlatAppearance.BorderSize = 0;
            // Both boxes are passed so the picker can fill year and month.
            btnCal.Click += (s, e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

            this.pnlSearch.Controls.AddRange(new Control[] { this.txtYY, this.txtMM, btnCal });

            // ══ GRID ═════════════════════════════════════════
            ConfigGrid(this.dgv, 26);
            this.dgv.Dock = DockStyle.Fill;

            // The order of these adds must match CCODE, CBANK and CJANGO.
            this.dgv.Columns.Add(NewCol("코드", 100, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("계좌번호", 300, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("기초잔고", 140, ContentAlignment.MiddleRight));
            this.dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is off, so row order stays as searched and row.Index + 1 in DoSave follows
            // the query's code order.
            foreach (DataGridViewColumn col in this.dgv.Columns) { col.SortMode = DataGridViewColumnSortMode.NotSortable; col.ReadOnly = true; }
            // The balance is the only editable column; the grid-level ReadOnly stays false so this
            // per-column flag decides.
            this.dgv.Columns[CJANGO].ReadOnly = false;
            this.dgv.Columns[CJANGO].DefaultCellStyle.BackColor = Color.White;

            // ══ STATUS BAR ═══════════════════════════════════
            this.stBar.BackColor = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White;
            this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            // Spring makes the label take the strip's remaining width.
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // ── ADD TO FORM ────────────────────────────────────
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);

            // Layout was suspended while controls were added; PerformLayout applies docking once.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ═══════════════════════════════════════════════════════
        //  UI HELPERS
        // ═══════════════════════════════════════════════════════
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var fnt = _lblFont;
            var lbl = new Label { Text = text, Font = fnt, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Width is the measured text plus 14 pixels; height is fixed at 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, fnt).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var fnt = _lblFont;
            var lbl = new Label { Text = text, Font = fnt, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Same look as AddLbl but with a caller-given width and height 22.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            // Height is fixed at 24 whatever the caller passes.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // Rows come only from ProSearch; users cannot add or delete them.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect = false;
            g.ReadOnly = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any other alignment, top and bottom variants included, falls back to MiddleLeft.
            DataGridViewContentAlignment dga = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black } };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // AutoSize is off so the fixed 92 by 32 size holds.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(92, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            // The bitmap starts transparent and is returned undisposed; the button it is assigned
            // to keeps it.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        // ── DARK RENDERER ─────────────────────────────────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Uses DarkColors in place of the default professional colour table.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All three gradient stops and the border share the toolbar colour, giving a flat
            /// strip.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
