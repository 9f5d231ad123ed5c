/*
 * Runs a month-end close for the vehicle business. The user picks a year and month and can narrow
 * the run to one customer or product through search helpers. The F8 key or the run button goes
 * through ConfirmRun, which asks for a Yes. RunMagam then derives the date keys and calls the
 * stock procedures before the receivables ones through Dapper, writing each step to a timestamped
 * log box and the status bar. The form's bounds are restored from the current user's registry on
 * load and saved on resize and on close.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 월마감(차량) frmCARMAGAM.
    ///   체크된 항목(미수/재고)을 선행 제거(recovery) 후 다음달로 이월(move)합니다.
    ///   경비는 비활성(실제 동작 없음).
    /// </summary>
    public class frmCARMAGAM : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that holds the form's left, top, width and height,
        /// written by SaveSettings and read by RestoreSettings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARMAGAM";
        /// <summary>
        /// Command timeout in seconds, passed to every Execute call in RunMagam, so each procedure
        /// may run up to five minutes before it fails.
        /// </summary>
        private const int PROC_TIMEOUT = 300;

        private ToolStrip tsMain { get; set; } = null!;
        private ToolStripButton btnRun { get; set; } = null!;
        private ToolStripButton btnPrintSetup { get; set; } = null!;
        private ToolStripButton btnClose { get; set; } = null!;

        private Panel pnlSearch = null!;
        private TextBox txtYY = null!, txtMM = null!;
        private TextBox txtCust { get; set; } = null!;
        /// <summary>
        /// Read-only customer code filled by the customer search. When it is empty, the receivables
        /// move runs for all customers through pg_CAR320_move instead of pg_CAR320_movecust.
        /// </summary>
        private TextBox txtCode = null!;
        private TextBox txtJepum { get; set; } = null!;
        /// <summary>
        /// Read-only product code filled by the product search. When it is empty, the stock move
        /// runs through pg_CAR310_move instead of pg_CAR310_movejpcd.
        /// </summary>
        private TextBox txtJpCd = null!;
        private Button btnCal { get; set; } = null!;
        /// <summary>
        /// StyleChk checks all three boxes, but the form setup then hides and unchecks chkStock and
        /// chkExp, so as built the user sees and can toggle chkMisu alone.
        /// </summary>
        private CheckBox chkMisu = null!, chkStock = null!, chkExp = null!;
        private TextBox txtLog = null!;
        private StatusStrip stBar = null!;
        private ToolStripStatusLabel lblStatus = null!;

        public frmCARMAGAM()
        {
            // Controls are created before the handlers are wired, so the Size set during setup
            // raises no Resize into Form_Resize.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            base.Resize += Form_Resize;
        }

        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored first. The year and month boxes are then reset to the current
            // month on every open.
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
        }

        /// <summary>
        /// Stays false until the form first shows, so the Resize raised by SetBounds in
        /// RestoreSettings during Load writes nothing back to the registry.
        /// </summary>
        private bool _formShown;
        private void Form_Shown(object? sender, EventArgs e) { _formShown = true; txtYY.Focus(); }
        /// <summary>
        /// Saving is skipped while minimized because the minimized bounds are not the normal window
        /// position. The MDI parent's tab is removed only when the parent is a frmMain.
        /// </summary>
        private void Form_FormClosed(object? sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab(nameof(frmCARMAGAM)); }
        private void Form_Resize(object? sender, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }

        /// <summary>
        /// Runs before the focused control sees the key. Returning true marks F8, F12 and Escape as
        /// handled, so a text box never receives them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F8: ConfirmRun(); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // 달력 버튼
        private void btnCal_Click(object? sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        // 조회
        private void txtCust_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Stops the Enter key from reaching the text box, where it would otherwise beep.
                e.SuppressKeyPress = true;
                // An empty customer with Enter means all customers. The code box is cleared
                // here, so an earlier pick does not stay in effect.
                if (string.IsNullOrEmpty(txtCust.Text.Trim())) { txtCode.Text = ""; txtJepum.Focus(); return; }   // 비우고 Enter = 전체
                // A found customer fills both the name and the code. No match clears both and
                // returns focus, so the code box never keeps a code whose name was not confirmed.
                var r = CustSearchHelper.Search(txtCust.Text, "매출입", "", this);
                if (r != null) { txtCode.Text = r.CustCd; txtCust.Text = r.Sangho; txtJepum.Focus(); }
                else { txtCust.Text = ""; txtCode.Text = ""; txtCust.Focus(); }
            }
        }
        private void txtJepum_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                // 상품은 비워도 돼요(월마감 상품=전체)
                if (string.IsNullOrEmpty(txtJepum.Text.Trim())) return;
                // Same pattern as the customer search: a hit fills the product name and code, and
                // no hit clears both.
                var r = JepumSearchHelper.Search(txtJepum.Text, "", "", "", "", "", this);
                if (r != null) { txtJpCd.Text = r.JpCd; txtJepum.Text = r.JpNm; }
                else { txtJepum.Text = ""; txtJpCd.Text = ""; }
            }
        }

        // ---------- 월마감 ----------
        private void ConfirmRun()
        {
            // Collects a label for each checked item. The labels appear only in the confirmation
            // text and do not steer what RunMagam runs.
            var picks = new System.Collections.Generic.List<string>();
            if (chkMisu.Checked) picks.Add("미수(거래처)");
            if (chkStock.Checked) picks.Add("재고");
            if (chkExp.Checked) picks.Add("경비(비활성)");
            if (picks.Count == 0) { MessageBox.Show("마감할 항목을 한 가지 이상 체크하세요.", Text); return; }
            if (MessageBox.Show(txtYY.Text + "-" + txtMM.Text + " 월마감을 실행 하시겠습니까?" + Environment.NewLine +
                "대상: " + string.Join(", ", picks) + Environment.NewLine + "(이월/정리 후에는 되돌리기 어려우니 주의)",
                "월마감 확인", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                RunMagam();
        }

        // 순서: 재고 먼저, 미수 나중.
        //   IF chkStock  : pg_CAR120_center(gbn='2') → pg_CAR310_recovery → pg_CAR310_move/movejpcd
        //   IF chkMisu   : pg_CAR320_recovery → pg_CAR320_move/movecust → pg_CAR120_vatgb(gbn=2) →
        //                  pg_CAR350_sum → pg_CAR325_recovery → pg_CAR324_recovery
        // 경비(chkExp)는 비활성.
        private void RunMagam()
        {
            // Any false result from the business check ends the run before any date is parsed or
            // any procedure is called.
            if (!CarFormHelper.CheckCarSaup(Text)) return;
            // Conversion.Val reads the leading number and ignores trailing text, so "12abc" gives
            // 12, while empty or non-numeric input gives 0 and fails the check below.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12) { MessageBox.Show("마감년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return; }

            // The year is zero-padded to four digits and the month to two, so month 3 becomes
            // "03". st then ends in day 00, ed in day 01 and mvDate in day 31.
            string cur = string.Format("{0:0000}{1:00}", yy, mm);           // 당월 YYYYMM
            string st = cur + "00", ed = cur + "01", mvDate = cur + "31";   // 당월 00 / 1일 / 말일
            // Starting from day 1 keeps AddMonths from clamping a day. Month 12 rolls to month 01
            // of the next year, so mv becomes the next year's number followed by "0100".
            var nextMonth = new DateTime(yy, mm, 1).AddMonths(1);
            string mv = string.Format("{0:yyyyMM}", nextMonth) + "00";      // 다음달 YYYYMM00 = 이월일시
            string custCode = txtCode.Text.Trim(), jpCode = txtJpCd.Text.Trim();

            // Shared parameters for every recovery call and for pg_CAR350_sum. They cover the
            // range from ed (day 01) to mvDate (day 31), while the move calls use st and mv
            // instead.
            var pRec = new { S = AppGlobals.CarSaupCD, ST = ed, ED = mvDate, U = AppGlobals.SaCD };          // recovery류
            try
            {
                // The finally block restores the default cursor whether the run succeeds or
                // throws.
                Cursor = Cursors.WaitCursor;
                Log($"월마감 시작 — {cur}  (이월 → {mv})");

                // ★ 재고먼저 → 미수나중 ★
                if (chkStock.Checked)
                {
                    // Each section opens its own connection and disposes it when the block ends.
                    // No transaction is opened in this method, so an exception stops the chain
                    // after whatever calls already ran.
                    using var conn = DbHelper.GetMainConnection();
                    Log("재고 — pg_CAR120_center ...");
                    // GB is sent as the string "2" and BUSE as an empty string. The range is the
                    // same ed-to-mvDate pair that pRec carries.
                    conn.Execute("EXEC pg_CAR120_center @S,@GB,@ST,@ED,@BUSE,@U",
                        new { S = AppGlobals.CarSaupCD, GB = "2", ST = ed, ED = mvDate, BUSE = "", U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                    Log("재고 — pg_CAR310_recovery ...");
                    conn.Execute("EXEC pg_CAR310_recovery @S,@ST,@ED,@U", pRec, commandTimeout: PROC_TIMEOUT);
                    // An empty product code moves stock for every product. Otherwise only the
                    // selected code is passed as @J.
                    if (string.IsNullOrEmpty(jpCode))
                    {
                        Log("재고 — pg_CAR310_move ...");
                        conn.Execute("EXEC pg_CAR310_move @S,@CUR,@MV,@U",
                            new { S = AppGlobals.CarSaupCD, CUR = st, MV = mv, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                    }
                    else
                    {
                        Log("재고 — pg_CAR310_movejpcd (" + jpCode + ") ...");
                        conn.Execute("EXEC pg_CAR310_movejpcd @S,@CUR,@MV,@J,@U",
                            new { S = AppGlobals.CarSaupCD, CUR = st, MV = mv, J = jpCode, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                    }
                }

                if (chkMisu.Checked)
                {
                    using var conn = DbHelper.GetMainConnection();
                    Log("미수 — pg_CAR320_recovery ...");
                    conn.Execute("EXEC pg_CAR320_recovery @S,@ST,@ED,@U", pRec, commandTimeout: PROC_TIMEOUT);
                    // Chooses between the all-customer move and the single-customer move from the
                    // code set by the customer search.
                    if (string.IsNullOrEmpty(custCode))
                    {
                        Log("미수 — pg_CAR320_move ...");
                        conn.Execute("EXEC pg_CAR320_move @S,@CUR,@MV,@U",
                            new { S = AppGlobals.CarSaupCD, CUR = st, MV = mv, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                    }
                    else
                    {
                        Log("미수 — pg_CAR320_movecust (" + custCode + ") ...");
                        conn.Execute("EXEC pg_CAR320_movecust @S,@CUR,@MV,@C,@U",
                            new { S = AppGlobals.CarSaupCD, CUR = st, MV = mv, C = custCode, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                    }

                    Log("미수 — pg_CAR120_vatgb ...");
                    // VG is sent as an integer 2, while the center call above passes its flag as a
                    // string.
                    conn.Execute("EXEC pg_CAR120_vatgb @S,@VG,@ST,@ED,@BUSE,@U",
                        new { S = AppGlobals.CarSaupCD, VG = 2, ST = ed, ED = mvDate, BUSE = "", U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                    Log("미수 — pg_CAR350_sum ...");
                    conn.Execute("EXEC pg_CAR350_sum @S,@ST,@ED,@U", pRec, commandTimeout: PROC_TIMEOUT);
                    Log("미수 — pg_CAR325_recovery ...");
                    conn.Execute("EXEC pg_CAR325_recovery @S,@ST,@ED,@U", pRec, commandTimeout: PROC_TIMEOUT);
                    Log("미수 — pg_CAR324_recovery ...");
                    conn.Execute("EXEC pg_CAR324_recovery @S,@ST,@ED,@U", pRec, commandTimeout: PROC_TIMEOUT);
                }

                // Checking the expense item only writes a log line. No database call is made for
                // it.
                if (chkExp.Checked)
                {
                    Log("경비 — 차량 월마감에서 경비 이월은 비활성(VB6 주석 처리)입니다. 미적용.");
                }

                // 원격 집계(ProSum)는 보류 — 안내 로그만
                ProSumDeferred();
                Log("월마감 완료");
                MessageBox.Show("월마감 완료 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARMAGAM.RunMagam", ex);
                Log("오류: " + ex.Message);
                MessageBox.Show("월마감 오류가 발생했습니다. 다시 작업바랍니다." + Environment.NewLine + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        // 원격 집계/ProSum — 로컬 DB 마감과 별개(보류 단계)
        private void ProSumDeferred()
        {
            try
            {
                // Only logs a notice; nothing is sent anywhere. The key comes from the VB settings
                // area, under "QUATAFEN" or "QUATAFEN_" plus DbGubun.
                if (ReadVbSetting(string.IsNullOrEmpty(AppGlobals.DbGubun) ? "QUATAFEN" : "QUATAFEN_" + AppGlobals.DbGubun, "settings", "SERVERON").Trim().ToUpper() == "ON")
                    Log("※ 원격 집계(ProSum)는 보류 단계 — fnDeCode/원격 LOG320 미이식 (로컬 마감만 적용)");
            }
            catch { }
        }

        /// <summary>
        /// Reads the same per-user registry area that VB's SaveSetting and GetSetting use. A
        /// missing key, a missing value or any exception yields an empty string.
        /// </summary>
        private static string ReadVbSetting(string app, string section, string key)
        {
            try { using var vbKey = Registry.CurrentUser.OpenSubKey(@"Software\VB and VBA Program Settings\" + app + @"\" + section); return (vbKey?.GetValue(key) ?? "").ToString()!; }
            catch { return ""; }
        }

        private void Log(string msg)
        {
            // Each entry is stamped with the time as HH:mm:ss and mirrored into the status bar,
            // which shows only the latest message.
            txtLog.AppendText($"[{DateTime.Now:HH:mm:ss}] {msg}{Environment.NewLine}");
            lblStatus.Text = "  " + msg;
            // Repaints the log between long procedure calls, without handling input, so F8
            // can't start a second close while one is already running.
            Refresh();
        }

        // ---------- 버튼 ----------
        private void btnRun_Click(object? sender, EventArgs e) => ConfirmRun();
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ---------- 레지스트리 ----------
        private void SaveSettings()
        {
            // All four bounds are stored as DWORD values. Registry errors are ignored, so settings
            // are lost silently rather than interrupting the form.
            try { using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (key == null) return;
                  key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                  key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            } catch { }
        }
        private void RestoreSettings()
        {
            // With no saved key the form keeps the size from setup and the default position. Each
            // missing value falls back on its own: 60 for left and top, 880 for width and 560 for
            // height. Width and height are raised to at least MinimumSize, so a stored width of
            // 600 becomes 800.
            try { using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (key == null) return;
                  SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                      Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 880)), MinimumSize.Width), Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 560)), MinimumSize.Height));
            } catch { }
        }

        // ---------- UI 구성 ----------
        private static readonly Font _lblFont = new Font("굴림", 9.0f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10.0f, FontStyle.Bold);

        /// <summary>
        /// Builds and wires every control in code. txtLog is added before the panel, toolbar and
        /// status strip, so its Fill docking takes only the space those docked controls leave.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnRun = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            btnRun.Click += btnRun_Click; btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
            pnlSearch = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
            btnCal.Click += btnCal_Click;
            chkMisu = new CheckBox(); chkStock = new CheckBox(); chkExp = new CheckBox();
            txtCust = new TextBox(); txtCode = new TextBox(); txtJepum = new TextBox(); txtJpCd = new TextBox();
            txtCust.KeyDown += txtCust_KeyDown; txtJepum.KeyDown += txtJepum_KeyDown;
            txtLog = new TextBox(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // Form — 880 x 560 (Size + MinimumSize)
            Text = "월마감(차량)"; Tag = "frmCARMAGAM";
            // With scaling turned off, the fixed pixel coordinates below do not change with the
            // system DPI.
            BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(800, 500); KeyPreview = true;
            Size = new Size(880, 560);

            // Toolbar
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // The custom renderer keeps the toolbar a flat single colour that matches its
            // BackColor.
            tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnRun, "월마감실행(F8)", Ic("S"), Color.FromArgb(40, 140, 60));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnRun, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // SearchPanel — 초기 높이 118 (2행 구성)
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 118; pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // Row 1: 마감년월 + 달력 + 미수 + 재고 + 경비
            AddHdr(pnlSearch, "마감년월", 2, 1, 116);
            // The helper's parameters are x, width, y, so txtYY sits at x=2 with width 48, and
            // txtMM starts at 50, right after it.
            StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23);
            btnCal.SetBounds(84, 23, 34, 24); btnCal.Text = "\uD83D\uDCC5"; btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = FlatStyle.Flat; btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.TabStop = false;

            // Each checkbox is placed 3 pixels below the y given here.
            StyleChk(chkMisu, "미수", 130, 20); StyleChk(chkStock, "재고", 220, 20); StyleChk(chkExp, "경비", 310, 20);
            chkStock.Visible = chkExp.Visible = false; chkStock.Checked = chkExp.Checked = false;

            // Row 2: 거래처 + 상품
            AddHdr(pnlSearch, "거래처", 2, 64, 270); StyleTxt(txtCust, 2, 180, 88); txtCust.ImeMode = ImeMode.Hangul; StyleTxt(txtCode, 182, 90, 88); txtCode.ReadOnly = true; txtCode.BackColor = Color.FromArgb(238, 240, 246);
            AddHdr(pnlSearch, "상품", 272, 64, 270); StyleTxt(txtJepum, 272, 180, 88); txtJepum.ImeMode = ImeMode.Hangul; StyleTxt(txtJpCd, 452, 90, 88); txtJpCd.ReadOnly = true; txtJpCd.BackColor = Color.FromArgb(238, 240, 246);

            // The header labels were already added to the panel by AddHdr, so only the input
            // controls are added here.
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, chkMisu, chkStock, chkExp, txtCust, txtCode, txtJepum, txtJpCd });

            // Log + StatusStrip
            txtLog.Dock = DockStyle.Fill; txtLog.Multiline = true; txtLog.ScrollBars = ScrollBars.Vertical; txtLog.ReadOnly = true;
            txtLog.BackColor = Color.White; txtLog.Font = new Font("굴림", 10.0f, FontStyle.Regular);
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10.0f, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(txtLog); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM);
            // Layout is resumed without an immediate pass and then laid out once with all controls
            // in place.
            ResumeLayout(false); PerformLayout();
        }

        /// <summary>
        /// The label width is the measured text width plus 14 pixels of padding, and the height is
        /// fixed at 20.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lb = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lb.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lb);
        }
        /// <summary>
        /// The header width is given by the caller rather than measured, so one header can span
        /// several input boxes. The height is fixed at 22.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lb = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lb.SetBounds(x, y, w, 22);
            parent.Controls.Add(lb);
        }
        private static void StyleNum(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right; }
        private static void StyleTxt(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
        /// <summary>
        /// Every box starts checked. Callers that want it off must uncheck it afterward, as the
        /// form setup does for stock and expense.
        /// </summary>
        private static void StyleChk(CheckBox c, string text, int x, int y) { c.SetBounds(x, y + 3, 84, 22); c.Text = text; c.Checked = true; c.Font = new Font("굴림", 10f, FontStyle.Bold); c.ForeColor = Color.FromArgb(40, 50, 70); }
        /// <summary>
        /// The fixed 130 by 32 size keeps all toolbar buttons the same width whatever their text.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg) { b.Text = txt; b.AutoSize = false; b.Size = new Size(130, 32); b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10.0f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0); }
        /// <summary>
        /// Draws a single white letter centred on a 20 by 20 bitmap, which matches the toolbar's
        /// ImageScalingSize, so no scaling occurs.
        /// </summary>
        private static Image Ic(string letter) { var bmp = new Bitmap(20, 20); using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit; using (var f = new Font("굴림", 10.0f, FontStyle.Bold)) using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }) g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf); } return bmp; }

        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        /// <summary>
        /// All four overrides return the toolbar's own background colour, so the gradient draws
        /// flat and the border is invisible.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
