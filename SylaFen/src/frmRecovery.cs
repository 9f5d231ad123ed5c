/*
 * Runs a chosen set of stored procedures over a start-to-end date range that must fall within one
 * calendar month, and reports progress in a log box, the status bar and a progress bar. F8 or the
 * run button goes through ConfirmRun to RunRecoveryAsync. RunRecoveryAsync checks the dates with
 * Ymd, builds an ordered list of Step objects from the three checkboxes, and runs each one on a
 * worker thread with its own connection. The shared _running flag, set only through SetRunning,
 * blocks a second run, ESC and closing while steps execute. The form's bounds are saved under the
 * current user's registry key on resize and on close, and restored on load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    public class frmRecovery : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that holds FORM_LEFT, FORM_TOP, FORM_WIDTH and
        /// FORM_HEIGHT.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmRecovery";
        /// <summary>
        /// Passed to Dapper as commandTimeout, which is in seconds, so each procedure call may run
        /// for up to 300 seconds before it fails.
        /// </summary>
        private const int PROC_TIMEOUT = 300;
        /// <summary>
        /// Set only after Shown, so Resize events raised during construction and Load do not
        /// overwrite the saved bounds.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// True from the moment SetRunning(true) is called until the finally block of
        /// RunRecoveryAsync; ConfirmRun, ESC and FormClosing all check it.
        /// </summary>
        private bool _running;

        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnRun;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtSTYY;
        private TextBox txtSTMM;
        private TextBox txtSTDD;
        private Button btnCalSt;
        private TextBox txtEDYY;
        private TextBox txtEDMM;
        private TextBox txtEDDD;
        private Button btnCalEd;
        private CheckBox chkJango;
        private CheckBox chkStock;
        private CheckBox chkVat;
        private TextBox txtLog;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Created here rather than in InitializeComponent_Impl, and hidden there; SetRunning shows
        /// it and sets its range only while a run is active.
        /// </summary>
        private readonly ToolStripProgressBar prgRun = new();

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        public frmRecovery()
        {
            InitializeComponent();
            // InitializeComponent is empty, so every control is created and laid out by
            // InitializeComponent_Impl; the handlers below are wired after it so the controls
            // already exist.
            InitializeComponent_Impl();

            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            // Cancels any close request while steps are running, including one from the MDI
            // parent, so the awaited worker task never outlives the form.
            FormClosing += (s, e) => { if (_running) e.Cancel = true; };
            Resize += Form_Resize;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void InitializeComponent()
        {
        }

        // ================================================================
        //   폼 수명주기
        // ================================================================
        private void Form_Load(object sender, EventArgs e)
        {
            // Restores the saved bounds before the dates are filled in; the date boxes are reset
            // to today on every load and are not persisted.
            RestoreSettings();
            var now = DateTime.Now;
            // 기본값 = 시작·종료 모두 오늘 날짜 (PB와 동일)
            txtSTYY.Text = now.ToString("yyyy"); txtSTMM.Text = now.ToString("MM"); txtSTDD.Text = now.ToString("dd");
            txtEDYY.Text = now.ToString("yyyy"); txtEDMM.Text = now.ToString("MM"); txtEDDD.Text = now.ToString("dd");
        }

        private void Form_Shown(object sender, EventArgs e) => _formShown = true;

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window would report its minimized position, so saving is skipped in that
            // state.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMRECOVERY");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Ignores resizes before the first Shown and while minimized, so only real
            // user-visible bounds reach the registry.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ================================================================
        //   키 처리 (F8=정리, F12=설정, ESC=종료)
        // ================================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes the key so the focused control never sees it; F8 goes
            // through ConfirmRun, which ignores the key when a run is already active.
            switch (keyData)
            {
                case Keys.F8:  ConfirmRun(); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                // ESC is swallowed but does nothing while _running is set, which matches the
                // disabled close button.
                case Keys.Escape: if (!_running) Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ================================================================
        //   달력
        // ================================================================
        private void btnCalSt_Click(object sender, EventArgs e) =>
            SaleReportHelper.ShowDatePicker(btnCalSt, txtSTYY, txtSTMM, txtSTDD);

        /// <summary>
        /// Both picker buttons share the same helper, each passing its own year, month and day
        /// boxes.
        /// </summary>
        private void btnCalEd_Click(object sender, EventArgs e) =>
            SaleReportHelper.ShowDatePicker(btnCalEd, txtEDYY, txtEDMM, txtEDDD);

        // ================================================================
        //   정리 실행 (PB w_recovery.ue_recovery 이식, 전체달력 기준)
        // ================================================================
        private async void ConfirmRun()
        {
            // Guards against re-entry from F8, because only the toolbar button is disabled during
            // a run.
            if (_running) return;
            if (MessageBox.Show("정리작업을 실행 하시겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // ConfirmRun is async void, so only exceptions thrown inside the try block of
            // RunRecoveryAsync are caught and reported; validation before it shows its own
            // messages and returns.
            await RunRecoveryAsync();
        }

        private async Task RunRecoveryAsync()
        {
            string? stYmd = Ymd(txtSTYY, txtSTMM, txtSTDD);
            string? edYmd = Ymd(txtEDYY, txtEDMM, txtEDDD);
            // Ymd has already shown a warning when either date is invalid, so this just stops.
            if (stYmd == null || edYmd == null) return;

            // Compares the yyyyMM prefixes: 20240301 and 20240331 pass, 20240301 and 20240401 are
            // rejected. Start later than end in the same month is not checked here.
            if (stYmd[..6] != edYmd[..6])
            {
                MessageBox.Show("같은 년월로 시작일자와 종료일자를 입력 후 정리하세요.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // At least one box must be checked, which also guarantees the step list below is never
            // empty.
            if (!chkJango.Checked && !chkStock.Checked && !chkVat.Checked)
            {
                MessageBox.Show("정리할 항목을 한 가지 이상 체크하세요.", Text);
                return;
            }

            // Values are read once, so every step of this run uses the same pair even if the
            // globals change mid-run.
            string saup = AppGlobals.SaupCd, user = AppGlobals.SaCD;

            // PB wf_recovery: 공통 파라미터로 pg 호출
            var p = new { S = saup, ST = stYmd, ED = edYmd, U = user };

            // 정리 단계 (PB 순서 그대로: 잔고 → 재고 → 세금)
            var steps = new List<Step>();
            // Steps are added in a fixed order that is also the execution order; all three checked
            // gives 1 + 2 + 4 = 7 steps.
            if (chkJango.Checked)
                steps.Add(new Step("잔고정리", "pg_WJ320_recovery", cn =>
                    cn.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U", p, commandTimeout: PROC_TIMEOUT)));
            if (chkStock.Checked)
            {
                // This call takes its own parameter object with the extra GB and BUSE values, so
                // the shared p is not used.
                steps.Add(new Step("재고정리", "pg_WJ120_center", cn =>
                    cn.Execute("EXEC pg_WJ120_center @GB,@S,@ST,@ED,@BUSE,@U",
                        new { S = saup, GB = "2", ST = stYmd, ED = edYmd, BUSE = "", U = user },
                        commandTimeout: PROC_TIMEOUT)));
                // Reuses the Group text of the previous step; Group is only a label for the log,
                // and Proc names the procedure that actually runs.
                steps.Add(new Step("재고정리", "pg_WJ310_recovery", cn =>
                    cn.Execute("EXEC pg_WJ310_recovery @S,@ST,@ED,@U", p, commandTimeout: PROC_TIMEOUT)));
            }
            if (chkVat.Checked)
            {
                // Here VG is passed as an int, while GB in the stock step is a string; Dapper
                // sends each with the type it finds on the anonymous object.
                steps.Add(new Step("세금정리", "pg_WJ120_vatgb", cn =>
                    cn.Execute("EXEC pg_WJ120_vatgb @VG,@S,@ST,@ED,@BUSE,@U",
                        new { S = saup, VG = 3, ST = stYmd, ED = edYmd, BUSE = "", U = user },
                        commandTimeout: PROC_TIMEOUT)));
                steps.Add(new Step("세금정리", "pg_WJ350_sum", cn =>
                    cn.Execute("EXEC pg_WJ350_sum @S,@ST,@ED,@U", p, commandTimeout: PROC_TIMEOUT)));
                steps.Add(new Step("세금정리", "pg_WJ325_recovery", cn =>
                    cn.Execute("EXEC pg_WJ325_recovery @S,@ST,@ED,@U", p, commandTimeout: PROC_TIMEOUT)));
                steps.Add(new Step("세금정리", "pg_WJ324_recovery", cn =>
                    cn.Execute("EXEC pg_WJ324_recovery @S,@ST,@ED,@U", p, commandTimeout: PROC_TIMEOUT)));
            }

            // Disables the inputs before anything runs and sizes the progress bar to the step
            // count, for example 7 when all boxes are checked.
            SetRunning(true, steps.Count);
            var swAll = System.Diagnostics.Stopwatch.StartNew();
            int done = 0;
            // Steps run one after another and the loop stops at the first exception; nothing here
            // rolls back the steps that already completed.
            try
            {
                txtLog.Clear();
                Log($"정리작업 시작 — 기간 {Fmt(stYmd)} ~ {Fmt(edYmd)}, 총 {steps.Count}단계", ts: true);
                Log(new string('─', 60), ts: false);

                // Each iteration awaits its step before starting the next one, so procedures never
                // overlap.
                for (int i = 0; i < steps.Count; i++)
                {
                    var st = steps[i];
                    Log($"[{i + 1}/{steps.Count}] {st.Group} — {st.Proc} 실행 중...", ts: true);
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    // The database call runs on a pool thread so the UI keeps painting; after the
                    // await, the code resumes on the UI thread, which is why the log and progress
                    // bar can be touched directly.
                    await Task.Run(() =>
                    {
                        // A new connection per step is opened and disposed inside the task, so no
                        // connection is shared across steps or threads.
                        using var cn = DbHelper.GetMainConnection();
                        st.Exec(cn);
                    });
                    // done counts completed steps only; the catch block uses it to report how far
                    // the run got, for example 3/7.
                    prgRun.Value = ++done;
                    Log($"          완료 ({sw.Elapsed.TotalSeconds:0.0}초)", ts: false);
                }

                Log(new string('─', 60), ts: false);
                Log($"정리작업 완료 — {steps.Count}단계, 총 {swAll.Elapsed.TotalSeconds:0.0}초", ts: true);
                MessageBox.Show("정리 작업이 성공적으로 종료되었습니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Error text goes to the shared error log, then to the on-screen log with the
                // count of steps that finished before the failure.
                ErrorLogger.Log("frmRecovery.RunRecovery", ex);
                Log($"          오류 — {ex.Message}", ts: false);
                Log($"정리작업 중단 — {done}/{steps.Count}단계 완료 후 오류", ts: true);
                MessageBox.Show("정리중 오류가 발생했습니다."
                    + Environment.NewLine + ex.Message,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { SetRunning(false, 0); }
        }

        /// <summary>
        /// With on set to false the progress bar is only hidden; its range is reset at the start of
        /// the next run.
        /// </summary>
        private void SetRunning(bool on, int total)
        {
            _running = on;
            // AppStarting shows the busy-but-responsive cursor, which fits the UI staying live
            // while a step runs.
            Cursor = on ? Cursors.AppStarting : Cursors.Default;
            btnRun.Enabled = !on; btnClose.Enabled = !on;
            pnlSearch.Enabled = !on;
            prgRun.Visible = on;
            // Math.Max keeps Maximum at 1 or more, because a maximum of 0 would make the first
            // Value assignment invalid.
            if (on) { prgRun.Minimum = 0; prgRun.Maximum = Math.Max(total, 1); prgRun.Value = 0; }
        }

        /// <summary>
        /// Expects an 8-character yyyyMMdd string as produced by Ymd: 20240305 becomes 2024-03-05.
        /// </summary>
        private static string Fmt(string ymd) => $"{ymd[..4]}-{ymd.Substring(4, 2)}-{ymd.Substring(6, 2)}";

        /// <summary>
        /// Appends one line to the log, with an optional [HH:mm:ss] prefix, and mirrors meaningful
        /// lines to the status bar.
        /// </summary>
        private void Log(string msg, bool ts = true)
        {
            // AppendText also scrolls the box to the newest line.
            txtLog.AppendText((ts ? $"[{DateTime.Now:HH:mm:ss}] " : "") + msg + Environment.NewLine);
            // Blank lines and divider lines of ─ characters stay out of the status label; indented
            // lines such as the per-step completion time are shown trimmed.
            if (msg.Trim().Length > 0 && !msg.StartsWith("─"))
                lblStatus.Text = "  " + msg.Trim();
        }

        /// <summary>yy/mm/dd 입력란 → yyyyMMdd. 범위를 벗어나면 경고 후 null.</summary>
        private string? Ymd(TextBox yy, TextBox mm, TextBox dd)
        {
            // Conversion.Val reads only the leading numeric part and yields 0 for empty or
            // non-numeric text, so an empty year becomes 0 and fails the 1900 check.
            int y = (int)Math.Round(Conversion.Val(yy.Text.Trim()));
            int m = (int)Math.Round(Conversion.Val(mm.Text.Trim()));
            int dy = (int)Math.Round(Conversion.Val(dd.Text.Trim()));
            // Checks ranges only: year 1900 or later, month 1–12 and day 1–31 for any month.
            if (y < 1900 || m < 1 || m > 12 || dy < 1 || dy > 31)
            {
                MessageBox.Show("정리일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // Zero-pads to fixed width: year 2024, month 3 and day 5 give 20240305, which the
            // month comparison and Fmt rely on.
            return $"{y:0000}{m:00}{dy:00}";
        }

        private void btnRun_Click(object sender, EventArgs e) => ConfirmRun();
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        /// <summary>
        /// Closing still goes through the FormClosing guard, although this button is disabled
        /// during a run anyway.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ============================================================
        //   레지스트리 — 폼 위치·크기
        // ============================================================
        private void SaveSettings()
        {
            // Any registry error is swallowed, since losing the window position must not break
            // resizing or closing.
            try
            {
                // CreateSubKey opens the key or creates it, so the first save also creates the
                // path.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing was saved yet, which leaves the 880x560
                // size set in InitializeComponent_Impl.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Each missing value falls back to its own default, so a partial key still
                // restores.
                int left   = Conversions.ToInteger(key.GetValue("FORM_LEFT",   60));
                int top    = Conversions.ToInteger(key.GetValue("FORM_TOP",    60));
                int width  = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  880));
                int height = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 560));
                // Width and height are clamped up to MinimumSize, which is 800x500, so saved
                // values below that cannot shrink the form.
                SetBounds(left, top, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height));
            }
            catch { }
        }

        // ================================================================
        //   UI 생성
        // ================================================================
        private void InitializeComponent_Impl()
        {
            // Creates every field control first, so the event wiring and styling below can refer
            // to them.
            tsMain       = new ToolStrip();
            btnRun       = new ToolStripButton();
            btnPrintSetup= new ToolStripButton();
            btnClose     = new ToolStripButton();
            pnlSearch    = new Panel();
            txtSTYY = new TextBox(); txtSTMM = new TextBox(); txtSTDD = new TextBox(); btnCalSt = new Button();
            txtEDYY = new TextBox(); txtEDMM = new TextBox(); txtEDDD = new TextBox(); btnCalEd = new Button();
            chkJango = new CheckBox(); chkStock = new CheckBox(); chkVat = new CheckBox();
            txtLog = new TextBox(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            btnRun.Click        += btnRun_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            btnCalSt.Click      += btnCalSt_Click;
            btnCalEd.Click      += btnCalEd_Click;

            SuspendLayout();
            Text = "정리작업";
            // Same string that Form_FormClosed passes to RemoveMenuTab on the MDI parent.
            Tag  = "FRMRECOVERY";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(800, 500);
            // Set so the form sees keys before its child controls do.
            KeyPreview = true;
            Size = new Size(880, 560);

            // ---- 툴바 ----
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The renderer repaints the strip in the same solid color as BackColor, so the default
            // professional gradient does not show.
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnRun,       "정리실행(F8)", Ic("S"), Color.FromArgb(40, 140, 60));
            SetTsBtn(btnPrintSetup,"설정(F12)",    Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,     "종료(ESC)",    Ic("X"), Color.FromArgb(140, 30, 30));
            // The separator keeps the run button apart from the settings and close buttons.
            tsMain.Items.AddRange(new ToolStripItem[] { btnRun, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // ---- 검색영역 2줄 ----
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            pnlSearch.Height = 49;

            // The header spans x 2 to 316, the full width of the date row below: three boxes,
            // picker, tilde, three boxes, picker.
            AddHdr (pnlSearch, "정리기간", 2, 1, 314);
            StyleDate(txtSTYY, 2,  48);
            StyleDate(txtSTMM, 50, 34);
            StyleDate(txtSTDD, 84, 34);
            StyleCal(btnCalSt, 118);
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(152, 23), Size = new Size(14, 24),
                TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleDate(txtEDYY, 166, 48);
            StyleDate(txtEDMM, 214, 34);
            StyleDate(txtEDDD, 248, 34);
            StyleCal(btnCalEd, 282);

            // Starts at 316, right where the date header ends.
            AddHdr(pnlSearch, "정리항목", 316, 1, PROC_TIMEOUT);
            // Option GroupBox (간단히 패널로 감싸서 체크박스 3개)
            var grpOpt = new Panel { BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
            grpOpt.SetBounds(316, 23, PROC_TIMEOUT, 24);
            StyleChk(chkJango, "잔고정리", 10);
            StyleChk(chkStock, "재고정리", 106);
            StyleChk(chkVat,   "세금정리", 202);
            // The checkboxes sit in a bordered white panel; StyleChk spaces them 96 pixels apart
            // and checks all three by default.
            grpOpt.Controls.AddRange(new Control[] { chkJango, chkStock, chkVat });

            pnlSearch.Controls.AddRange(new Control[] { txtSTYY, txtSTMM, txtSTDD, btnCalSt,
                txtEDYY, txtEDMM, txtEDDD, btnCalEd, grpOpt });

            // ---- 안내문 ----
            var pnlNote = new Panel { Dock = DockStyle.Top, BackColor = Color.FromArgb(248, 249, 252) };
            var lblBold = new Label
            {
                Text = "※ 정리작업은 시작일자·종료일자 입력 후 실행하면 미지급·미수금·재고·세금 집계 자료를 정리해 줍니다.",
                AutoSize = true, Location = new Point(16, 12),
                Font = new Font("굴림", 10f, FontStyle.Bold), ForeColor = Color.FromArgb(150, 20, 20)
            };
            // The bold first line sits at y 12; numbered notes start at y 46 and step 26 pixels
            // each.
            pnlNote.Controls.Add(lblBold);
            string[] notes =
            {
                "1. 정리일자를 입력하고 정리하고자 하는 잔고정리·재고정리·세금정리를 체크한 후 실행하면 자동정리 됩니다.",
                "2. 과세·면세 원장은 현재 상품마스타 기준이므로, 과거 자료를 정리하면 과세·면세도 현재 기준으로 수정되니 주의 바랍니다.",
                "3. 매입등록·매출등록 업무를 하고 있을 때는 정리작업을 가급적 삼가 바랍니다.",
                "4. 정리작업은 몇 번을 반복해도 업무에 지장 없습니다.",
            };
            for (int i = 0; i < notes.Length; i++)
                pnlNote.Controls.Add(new Label
                {
                    Text = notes[i], AutoSize = true,
                    Location = new Point(34, 46 + i * 26),
                    Font = new Font("굴림", 9.5f, FontStyle.Bold), ForeColor = Color.FromArgb(60, 70, 90)
                });
            // Height follows the number of notes: four notes give 46 + 104 + 10 = 160 pixels.
            pnlNote.Height = 46 + notes.Length * 26 + 10;

            // ---- 진행상황(출력영역) ----
            var lblLog = new Label
            {
                Text = "진행상황", Dock = DockStyle.Top, Height = 22,
                Font = _lblFont, ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };

            // Fill takes whatever space the Top and Bottom docked controls leave, so the log grows
            // with the form.
            txtLog.Dock = DockStyle.Fill;
            txtLog.Multiline = true; txtLog.ScrollBars = ScrollBars.Vertical; txtLog.ReadOnly = true;
            txtLog.BackColor = Color.White;
            txtLog.BorderStyle = BorderStyle.FixedSingle;
            // A fixed-width face keeps the ─ divider lines and indented completion lines aligned.
            txtLog.Font = new Font("굴림체", 10f, FontStyle.Regular);
            txtLog.TabStop = false;

            // ---- 상태바 ----
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            // Spring makes the label take the leftover strip width, which pushes the progress bar
            // to the right end.
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);
            prgRun.Size = new Size(240, 16);
            prgRun.Visible = false;
            stBar.Items.Add(prgRun);

            // ---- Controls.Add (Dock 역순) ----
            Controls.Add(txtLog);       // Fill
            // WinForms docks the last-added control first, so adding in reverse puts the status
            // bar at the bottom, the toolbar topmost, then search, notes and log header, and lets
            // the log fill the rest.
            Controls.Add(lblLog);       // Top
            Controls.Add(pnlNote);      // Top
            Controls.Add(pnlSearch);    // Top
            Controls.Add(tsMain);       // Top
            Controls.Add(stBar);        // Bottom

            // Each call is given one date's year, month and day boxes together.
            DateInputFormatter.Attach(txtSTYY, txtSTMM, txtSTDD);
            DateInputFormatter.Attach(txtEDYY, txtEDMM, txtEDDD);

            // Layout was suspended while controls were added; this resumes it and forces one pass
            // with the final docking order.
            ResumeLayout(false);
            PerformLayout();
        }

        // ================================================================
        //   UI 헬퍼
        // ================================================================
        private void AddLbl(Control parent, string text, int x, int y)
        {
            // Width is measured from the text plus 14 pixels of padding, unlike AddHdr, which
            // takes an explicit width.
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Draws a fixed-height header label of width w at the given position in the parent.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// y defaults to 23, the second row of the 49-pixel search panel, under the 22-pixel
        /// headers at y 1.
        /// </summary>
        private static void StyleDate(TextBox tb, int x, int w, int y = 23)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Center;
        }

        /// <summary>
        /// The glyph comes from a symbol font so it renders on a plain button; TabStop is off so
        /// tabbing moves straight between date boxes.
        /// </summary>
        private static void StyleCal(Button b, int x, int y = 23)
        {
            b.SetBounds(x, y, 34, 24); b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
            b.Cursor = Cursors.Hand; b.TabStop = false;
        }

        /// <summary>
        /// Checked defaults to true, so a freshly opened form runs all seven steps unless boxes are
        /// cleared.
        /// </summary>
        private static void StyleChk(CheckBox c, string text, int x)
        {
            c.SetBounds(x, 1, 90, 20);
            c.Text = text;
            c.Checked = true;
            c.Font = new Font("굴림", 10f, FontStyle.Bold);
            c.ForeColor = Color.FromArgb(40, 50, 70);
        }

        /// <summary>
        /// AutoSize is off so all toolbar buttons share a fixed 120x32 size regardless of text
        /// length.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(120, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Builds a 20x20 icon, matching the strip's ImageScalingSize, with one white letter
        /// centered on a transparent bitmap; the caller keeps the bitmap.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        // ================================================================
        //   다크 렌더러 (다른 폼과 동일)
        // ================================================================
        private sealed class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// All three gradient stops and the border use the toolbar's own color, so the strip paints
        /// as one flat fill.
        /// </summary>
        private sealed class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ================================================================
        //   서브타입
        // ================================================================
        private sealed class Step
        {
            /// <summary>
            /// Display text only; several steps share the same value.
            /// </summary>
            public string Group;
            public string Proc;
            public Action<SqlConnection> Exec;
            /// <summary>
            /// Exec receives an open connection and must run synchronously, since the caller
            /// disposes the connection as soon as the delegate returns.
            /// </summary>
            public Step(string g, string p, Action<SqlConnection> e) { Group = g; Proc = p; Exec = e; }
        }
    }
}
