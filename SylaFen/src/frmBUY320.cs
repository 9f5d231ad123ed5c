/*
 * Lets the user pick a base year and month, lists the business's purchase-side customers that are
 * not stopped together with their opening unpaid balance for that month, and writes edited
 * balances back. Load restores the saved window bounds and defaults the month to today; ProSearch
 * (F6, the toolbar, or Enter in the month box) turns the two text boxes into an eight-character
 * key through GetAcYmd and refills the grid. ProSave walks the same grid rows and, for each
 * customer code, updates the WJ320 row or inserts one if none exists. For the admin account only,
 * a checkbox column and a delete button remove every record of the checked customers from four
 * tables and then re-run the search. The C_ column constants tie the grid layout built in
 * InitializeComponent_Impl to the code that reads and writes cells.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    // ============================================================
    //  frmBUY320.cs
    //  월기초미지급 — 기초년월 + 거래처별 기초미지급 일괄 입력.
    //  WJ030 거래처 중 "매입처"/"매출입"이고 "중단"이 아닌 것을 LEFT JOIN(WJ320).
    //  저장 = WJ320 UPDATE/INSERT (ymd+custcd)
    //  거래자료모두삭제 = WJ030/120/140/330 삭제 (관리자만)
    // ============================================================
    [DesignerGenerated()]
    public class frmBUY320 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings
        /// reads the window bounds.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY320";
        /// <summary>
        /// Stays false until Shown fires, so Form_Resize does not save the bounds that
        /// RestoreSettings applies during Load.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Shared by every instance; used by AddLbl and AddHdr for header labels.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        /// <summary>
        /// Evaluated once per form instance: the login code is trimmed, upper-cased and compared
        /// with a fixed account code. It decides whether the delete button and the checkbox column
        /// are visible and whether btnDeleteAll_Click does anything.
        /// </summary>
        private readonly bool _isAdmin = AppGlobals.SaCD.Trim().ToUpper() == "QUATAFEN";

        // 그리드 컬럼 인덱스
        private const int C_CODE = 0;
        /// <summary>
        /// These indexes must match the order of the Columns.Add calls in InitializeComponent_Impl;
        /// reordering the columns without updating them makes search, save and delete read the
        /// wrong cells.
        /// </summary>
        private const int C_NAME = 1;
        private const int C_JANGO = 2;
        private const int C_POINT = 3;
        /// <summary>
        /// This checkbox column exists for every user but is shown only to the admin account.
        /// </summary>
        private const int C_CHK = 4;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnSave;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private Button btnCal;
        private Button btnDeleteAll;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmBUY320()
        {
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            // Load, Shown, FormClosed and Resize handlers are attached after the UI is built, so
            // the initial Size set in InitializeComponent_Impl raises no settings save.
            this.Load += new System.EventHandler(this.Form_Load);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.FormClosed += new FormClosedEventHandler(this.Form_FormClosed);
            this.Resize += new System.EventHandler(this.Form_Resize);
        }
        private void Form_Load(object sender, EventArgs e)
        {
            // Runs before the default month is filled in; any bounds change it causes is ignored
            // by Form_Resize because _formShown is still false.
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Skipped while minimized so the minimized position and size are not stored as the
            // bounds restored on the next Load.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMBUY320");
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            // Each resize or restore-from-minimized writes the bounds, once the form has been
            // shown.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// KeyPreview is on, so these function keys work whatever control has focus; returning true
        /// consumes the key so the focused control never sees it.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: ConfirmSave(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "월기초미지급", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "월기초미지급", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void btnCal_Click(object sender, EventArgs e)
            => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Suppressing the key stops the Enter keystroke from reaching the text box after
                // focus has moved.
                e.SuppressKeyPress = true;
                txtMM.Focus(); txtMM.SelectAll();
            }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
            else if (e.KeyCode == Keys.F3)
            {
                txtYY.Focus(); txtYY.SelectAll();
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ── 조회 ─────────────────────────────────────────────────
        private void ProSearch()
        {
            // GetAcYmd has already shown a warning and focused the year box when it returns null,
            // so the search just stops and the grid keeps its old rows.
            string acYmd = GetAcYmd(); if (acYmd is null) return;

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the query runs, so a failed query leaves it empty
                // rather than showing the previous month's rows.
                dgv.Rows.Clear();

                // The LEFT JOIN keeps every qualifying customer, even one with no WJ320 row for
                // the chosen month; its balance and point then come back NULL and show as 0. Rows
                // are ordered by customer code, and the grid columns are not sortable, so that
                // order is kept.
                const string sql = @"
SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho,
       t.ibhap_320 AS jango, t.point_320 AS point
  FROM WJ030 c
  LEFT JOIN WJ320 t ON t.saup_320=@S AND t.ymd_320=@Y AND t.custcd_320=c.custcd_030
 WHERE c.saup_030=@S AND RTRIM(c.stop_030)<>'중단'
   AND (c.custgb_030='매입처' OR c.custgb_030='매출입')
 ORDER BY c.custcd_030 ASC";

                using (var conn = DbHelper.GetMainConnection())
                    foreach (CustRow r in conn.Query<CustRow>(sql, new { S = AppGlobals.SaupCd, Y = acYmd }).AsList())
                    {
                        int n = dgv.Rows.Add();
                        var row = dgv.Rows[n];
                        // Codes are trimmed here, which is why the delete statements compare
                        // against RTRIM of the stored code.
                        row.Cells[C_CODE].Value = (r.custcd ?? "").Trim();
                        row.Cells[C_NAME].Value = (r.sangho ?? "").Trim();
                        // A balance of 1234567.5 shows as "1,234,567.5"; ParseNum strips the
                        // commas again when saving.
                        row.Cells[C_JANGO].Value = r.jango.GetValueOrDefault(0m).ToString("#,##0.##");
                        row.Cells[C_POINT].Value = r.point.GetValueOrDefault(0m).ToString("0");
                        // Non-admin rows leave the checkbox cell null; btnDeleteAll_Click returns
                        // before reading it for those users.
                        if (_isAdmin) row.Cells[C_CHK].Value = false;
                    }

                // AllowUserToAddRows is off, so Rows.Count equals the number of customers
                // returned.
                lblStatus.Text = $"  조회 완료 — {acYmd}   {dgv.Rows.Count}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY320.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void ConfirmSave()
        {
            // With no rows there is nothing to save, so no confirmation is shown.
            if (dgv.Rows.Count == 0) return;
            if (MessageBox.Show("저장 하겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private void ProSave()
        {
            // The month key is read from the text boxes again at save time, so changing the year
            // or month after searching saves the listed balances under the new month.
            string acYmd = GetAcYmd(); if (acYmd is null) return;

            int cnt = 0;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Commits a value still being edited in the current cell; without it the last
                // typed balance would not be in the cell Value read below.
                dgv.EndEdit();

                using (var conn = DbHelper.GetMainConnection())
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        // Every row with a code is written, including those whose balance is zero,
                        // so a save creates WJ320 rows for every listed customer that lacked one.
                        string custcd = Conversions.ToString(row.Cells[C_CODE].Value ?? "").Trim();
                        if (string.IsNullOrEmpty(custcd)) continue;
                        decimal jango = ParseNum(row.Cells[C_JANGO].Value);

                        // UPDATE first, keyed by business code, month key and customer code. It
                        // sets only the total column from the grid and zeroes the other amount
                        // columns. The hidden point column is not written by this method.
                        int ex = conn.Execute(
                            @"UPDATE WJ320 SET saup_320=@S, ibbphap_320=0, ibcash_320=0, ibbill_320=0,
  ibhalin_320=0, ibamt_320=0, ibvat_320=0, ibhap_320=@J,
  sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_320=@S AND ymd_320=@Y AND custcd_320=@C",
                            new { S = AppGlobals.SaupCd, J = jango, U = AppGlobals.SaCD, Y = acYmd, C = custcd });
                        // When the UPDATE matched no row the record is inserted with the same key;
                        // all three timestamp columns get the current server time as text.
                        if (ex <= 0)
                            conn.Execute(
                                @"INSERT INTO WJ320 (saup_320,ymd_320,custcd_320,ibhap_320,ibbphap_320,ibcash_320,
  ibbill_320,ibhalin_320,ibamt_320,ibvat_320,sys_user,sys_insert,sys_update,sys_delete) VALUES (@S,@Y,@C,@J,0,0,0,0,0,0,@U,
  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),
  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),
  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))",
                                new { S = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = jango, U = AppGlobals.SaCD });

                        // Counts rows processed. Each statement runs on its own, so if an
                        // exception stops the loop midway, the rows already handled stay saved and
                        // the success message and status count are not shown.
                        cnt++;
                    }

                lblStatus.Text = $"  저장 완료 — {acYmd}   {cnt}건";
                MessageBox.Show("저장 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY320.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            // The button is hidden for non-admin users; this check also stops the handler from
            // running for them.
            if (!_isAdmin) return;

            // Collects trimmed codes of rows whose checkbox is ticked and whose code is not blank;
            // a null checkbox cell counts as unchecked.
            var checked_ = dgv.Rows.Cast<DataGridViewRow>()
                              .Where(r => Conversions.ToBoolean(r.Cells[C_CHK].Value ?? false)
                                       && !string.IsNullOrEmpty(Conversions.ToString(r.Cells[C_CODE].Value ?? "").Trim()))
                              .Select(r => Conversions.ToString(r.Cells[C_CODE].Value).Trim())
                              .ToList();

            // Nothing is deleted, and no confirmation is asked, unless at least one customer is
            // checked.
            if (checked_.Count == 0) { MessageBox.Show("삭제할 거래처를 체크하세요.", Text); return; }

            if (DeleteConfirm.Show($"체크한 {checked_.Count}개 거래처의 모든 자료(거래처/매입/수금/잔고)가 삭제됩니다. 삭제하겠습니까?",
                                   "삭제확인", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var conn = DbHelper.GetMainConnection())
                    foreach (string cd in checked_)
                    {
                        // For each code, the customer row and its records in WJ120 and WJ140 are
                        // deleted for the current business code; the WJ330 statement filters on
                        // customer code only. Each statement commits separately, so a failure
                        // partway leaves earlier deletions in place.
                        conn.Execute("DELETE FROM WJ030 WHERE saup_030=@S AND RTRIM(custcd_030)=@C", new { S = AppGlobals.SaupCd, C = cd });
                        conn.Execute("DELETE FROM WJ120 WHERE saup_120=@S AND RTRIM(custcd_120)=@C", new { S = AppGlobals.SaupCd, C = cd });
                        conn.Execute("DELETE FROM WJ140 WHERE saup_140=@S AND RTRIM(custcd_140)=@C", new { S = AppGlobals.SaupCd, C = cd });
                        conn.Execute("DELETE FROM WJ330 WHERE RTRIM(custcd_330)=@C", new { C = cd });
                    }

                MessageBox.Show("정상적으로 삭제되었습니다.", Text);
                // Re-running the search drops the deleted customers from the grid, because their
                // WJ030 rows no longer exist.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY320.DeleteAll", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        // ── 유틸 ──────────────────────────────────────────────────
        private string GetAcYmd()
        {
            // Conversion.Val reads the leading numeric part of the text, so "2024" gives 2024 and
            // "12x" gives 12; non-numeric text gives 0 and fails the range check.
            int y = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int m = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // The year must be at least 1900 and the month 1 to 12; otherwise the user is warned
            // and null tells the caller to stop.
            if (y < 1900 || m < 1 || m > 12)
            {
                MessageBox.Show("기초년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return null;
            }
            // Builds year, two-digit month and a literal "00" day: year 2024 and month 3 give
            // "20240300", the value matched against ymd_320.
            return $"{y:0000}{m:00}00";
        }

        private static decimal ParseNum(object v)
        {
            // Commas from the display format are removed before parsing: "1,234.56" becomes
            // 1234.56.
            string s = Conversions.ToString(v ?? "").Replace(",", "").Trim();
            // The parsed value is rounded to a whole number with .NET's default banker's rounding,
            // so 1234.56 becomes 1235 and 2.5 becomes 2; text that does not parse, or an empty
            // cell, is saved as 0.
            return decimal.TryParse(s, out decimal d) ? Math.Round(d) : 0m;
        }

        /// <summary>
        /// Heading text passed to the print and Excel helpers, built from the raw text box contents
        /// rather than the validated key.
        /// </summary>
        private string BuildCond()
            => "기초월 : " + txtYY.Text + "-" + txtMM.Text;

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnSave_Click(object sender, EventArgs e) => ConfirmSave();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "월기초미지급", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "월기초미지급", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 화면 설정 ──────────────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if missing. Registry errors are
                // swallowed, so failing to save bounds never interrupts a resize or close.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT); if (key is null) return;
                key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }
        /// <summary>
        /// Applies the stored bounds, defaulting to 60, 60, 720 and 680 when a value is missing;
        /// width and height are raised to at least MinimumSize, so a stored width of 500 opens as
        /// 640.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null before any bounds have ever been saved; the form then
                // keeps the size set in InitializeComponent_Impl.
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT); if (key is null) return;
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 720)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 680)), MinimumSize.Height));
            }
            catch { }
        }

        // ── UI 빌드 ────────────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Builds every control in code and wires its events; the constructor calls it right
            // after the empty designer InitializeComponent.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            btnCal = new Button();
            btnDeleteAll = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            btnSearch.Click += btnSearch_Click;
            btnSave.Click += btnSave_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtYY.KeyDown += txtYY_KeyDown;
            txtYY.Enter += txt_Enter;
            txtMM.KeyDown += txtMM_KeyDown;
            txtMM.Enter += txt_Enter;
            btnCal.Click += btnCal_Click;
            btnDeleteAll.Click += btnDeleteAll_Click;

            SuspendLayout();

            Text = "월기초미지급";
            Tag = "FRMBUY320";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(640, 560);
            // Needed so ProcessCmdKey sees the function keys before the focused control does.
            KeyPreview = true;
            Size = new Size(720, 680);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            { btnSearch, btnSave, new ToolStripSeparator(),
              btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // The header label spans x 2 to 124, covering the year box (2 to 58), the month box
            // (58 to 98) and the picker button (98 to 124).
            AddHdr(pnlSearch, "기초년월", 2, 1, 122);

            // StyleNum takes x, width, then y; both boxes sit at y 23, just below the header
            // label.
            StyleNum(txtYY, 2, 56, 23);
            StyleNum(txtMM, 58, 40, 23);
            // Set after StyleNum, which forces right alignment; reversing the order would leave
            // the boxes right-aligned.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;

            btnCal.SetBounds(98, 23, 26, 24);
            btnCal.Text = "…"; btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
            btnCal.TabStop = false;

            btnDeleteAll.SetBounds(134, 23, 130, 26);
            btnDeleteAll.Text = "거래자료모두삭제";
            btnDeleteAll.FlatStyle = FlatStyle.Flat;
            btnDeleteAll.BackColor = Color.FromArgb(140, 30, 30);
            btnDeleteAll.ForeColor = Color.White;
            btnDeleteAll.Font = new Font("굴림", 9f, FontStyle.Bold);
            // Visible only for the admin account; the click handler repeats the check.
            btnDeleteAll.Visible = _isAdmin;
            btnDeleteAll.TabStop = false;

            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, btnDeleteAll });

            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            // Columns are added in the order of C_CODE, C_NAME, C_JANGO, C_POINT and C_CHK; only
            // the balance column is editable.
            dgv.Columns.Add(NewCol("코드", 110, ContentAlignment.MiddleCenter, true));
            dgv.Columns.Add(NewCol("상호", 300, ContentAlignment.MiddleLeft, true));
            dgv.Columns.Add(NewCol("기초미지급", 150, ContentAlignment.MiddleRight, false));
            var cH = NewCol("point", 80, ContentAlignment.MiddleRight, true);
            cH.Visible = false;
            dgv.Columns.Add(cH);
            var cChk = new DataGridViewCheckBoxColumn { HeaderText = "삭제", Width = 50 };
            cChk.Visible = _isAdmin;
            dgv.Columns.Add(cChk);

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out in reverse order of addition: the status bar takes the bottom,
            // the toolbar the top, the search panel sits under the toolbar, and the grid, added
            // first, fills what is left.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // Attached after both boxes exist; it receives the year and month boxes as a pair.
            DateInputFormatter.Attach(txtYY, txtMM);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Sizes the label to its measured text width plus 14 pixels, at a fixed height of 20.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Unlike AddLbl the caller fixes the width; the height is 22.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        /// Shared grid styling; with AllowUserToAddRows off there is no blank new-row placeholder,
        /// so every row the save and delete loops see came from the search.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect = false;
            // Cells enter edit mode only on a keystroke or F2, so clicking a balance cell does not
            // start editing it.
            g.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100);
            h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight map to their grid equivalents; any other
        /// ContentAlignment gives MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool ro)
        {
            var al = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) al = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) al = DataGridViewContentAlignment.MiddleRight;
            // NotSortable keeps the rows in the customer-code order returned by the query.
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width, ReadOnly = ro, SortMode = DataGridViewColumnSortMode.NotSortable };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = al, ForeColor = Color.Black };
            return col;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // Fixed 104 by 32 size with the icon on the left and the label on the right.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Draws one white letter centered on a transparent 20 by 20 bitmap, the same size as the
        /// toolbar's ImageScalingSize, so the icon is not rescaled; the bitmap is handed to the
        /// button.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var font = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, font, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposes designer components only when called from Dispose rather than a
                // finalizer; the base call in finally runs even if that throws.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Dapper maps the query's aliases custcd, sangho, jango and point to these properties by
        /// name; the amounts are nullable because the LEFT JOIN yields NULL when no WJ320 row
        /// exists.
        /// </summary>
        private class CustRow
        {
            public string custcd { get; set; }
            public string sangho { get; set; }
            public decimal? jango { get; set; }
            public decimal? point { get; set; }
        }

        // ── DarkRenderer — 어두운 도구 버튼 팔레트 ─────────────────────
        private sealed class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Supplies the custom color table so the professional renderer paints with it.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private sealed class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// The gradient stops and border all use the toolbar's own back color, so the strip is
            /// painted as one flat color with no visible border.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
