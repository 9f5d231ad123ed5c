/*
 * Runs month-end closing for a chosen year and month. After a Yes/No confirmation it calls the
 * stock procedures first, then the receivables procedures, then rebuilds next-period expense
 * balances in WJ200 with plain SQL, each group only when its check box is set. Optional customer
 * and product codes, filled by the search helpers on Enter, narrow the carry-over procedures to
 * one customer or product. The _running flag is set for the whole run and blocks both a second run
 * and closing the form, while Log writes progress to the log box and status bar and pumps
 * messages. Window bounds are kept in the current user's registry and restored on load.
 */
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// frmMAGAM — 월마감. 지정 마감년월에 대해 미수(WJ320) / 재고(WJ310) / 경비(WJ200) 이월·정리 프로시저를 실행한다.
/// </summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmMAGAM : Form
{
    /// <summary>
    /// Registry key under HKEY_CURRENT_USER that holds the window bounds; SaveSettings creates it,
    /// and RestoreSettings only reads it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmMAGAM";
    /// <summary>
    /// Command timeout in seconds (300 = five minutes), passed to every stored procedure call in
    /// RunMagam; the expense DELETE, SELECT, UPDATE and INSERT use Dapper's default timeout
    /// instead.
    /// </summary>
    private const int PROC_TIMEOUT = 300;

    /// <summary>
    /// Stays false until Shown fires, so Resize events raised while the form is built and while
    /// RestoreSettings sets the bounds don't write settings.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// True from the start to the end of RunMagam. While it is set, ConfirmRun returns at once and
    /// FormClosing cancels, which matters because Log pumps messages in the middle of a run.
    /// </summary>
    private bool _running;

    private System.ComponentModel.IContainer? components;
    private ToolStrip tsMain = null!;
    private ToolStripButton btnRun = null!;
    private ToolStripButton btnPrintSetup = null!;
    private ToolStripButton btnClose = null!;
    private Panel pnlSearch = null!;
    private TextBox txtYY = null!;
    private TextBox txtMM = null!;
    private Button btnCal = null!;
    private CheckBox chkMisu = null!;
    private CheckBox chkStock = null!;
    private CheckBox chkExp = null!;
    private TextBox txtCust = null!;
    private TextBox txtCode = null!;
    private TextBox txtJepum = null!;
    private TextBox txtJpCd = null!;
    private TextBox txtLog = null!;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;

    public frmMAGAM()
    {
        // InitializeComponent is empty and InitializeComponent_Impl builds every control, so all
        // controls exist before the handlers below are attached.
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosing += (s, e) => { if (_running) e.Cancel = true; };
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        RestoreSettings();
        var now = DateTime.Now;
        // The month fields start on the current year and month, e.g. 2024 and 03, with the leading
        // zero coming from the MM format.
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window's position and size aren't stored. The tab removed from the parent
        // uses the same text as the form's Tag.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMMAGAM");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            // Returning true consumes the key, so F8, F12 and Escape never reach the focused
            // control.
            case Keys.F8:  ConfirmRun(); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

   // ── 조회 조건 이벤트 ──────────────────────────────────────────
    private void btnCal_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    private void txtCust_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // SuppressKeyPress stops Enter from also reaching the text box as a key press.
        e.SuppressKeyPress = true;
        // An empty customer field means all customers, so focus simply moves on to the product
        // field.
        if (string.IsNullOrEmpty(txtCust.Text.Trim())) { txtJepum.Focus(); return; }
        var result = CustSearchHelper.Search(txtCust.Text, "매출입", "", this);
        if (result != null)
        {
            // The name must be set before the code, because setting txtCust.Text fires its
            // TextChanged handler, which empties txtCode.
            txtCust.Text = result.Sangho;
            txtCode.Text = result.CustCd;
            txtJepum.Focus();
        }
        else
        {
            // A cancelled or failed search clears both boxes, which leaves no customer filter.
            txtCust.Text = ""; txtCode.Text = "";
            txtCust.Focus();
        }
    }

    private void txtJepum_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter on an empty product field does nothing.
        if (string.IsNullOrEmpty(txtJepum.Text.Trim())) return;
        var result = JepumSearchHelper.Search(txtJepum.Text, "", "", "", "", "", this);
        if (result != null)
        {
            // As with the customer, the name goes first because its TextChanged handler empties
            // txtJpCd.
            txtJepum.Text = result.JpNm;
            txtJpCd.Text = result.JpCd;
        }
        else
        {
            txtJepum.Text = ""; txtJpCd.Text = "";
        }
    }

    // ── 실행 ──────────────────────────────────────────────────────
    private void ConfirmRun()
    {
        if (_running) return;
        // Names are collected in check-box order for the prompt only; RunMagam runs stock first,
        // then receivables, then expenses.
        var names = new List<string>();
        if (chkMisu.Checked)  names.Add("미수(거래처)");
        if (chkStock.Checked) names.Add("재고");
        if (chkExp.Checked)   names.Add("경비");
        if (names.Count == 0)
        {
            MessageBox.Show("마감할 항목을 한 가지 이상 체크하세요.", Text);
            return;
        }
        var msg = txtYY.Text + "-" + txtMM.Text + " 월마감을 실행 하시겠습니까?" + Environment.NewLine +
                  "대상: " + string.Join(", ", names) +
                  Environment.NewLine + "(이월/정리 후에는 되돌리기 어려우니 주의)";
        // Only Yes starts the run; any other answer leaves the data untouched.
        if (MessageBox.Show(msg, "월마감 확인", MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) == DialogResult.Yes)
        {
            RunMagam();
        }
    }

    private void RunMagam()
    {
        // Conversion.Val reads leading digits and ignores the rest, so "2024x" gives 2024, while a
        // blank box gives 0 and fails the check below. For the month, "12.6" rounds to 13 and is
        // rejected.
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("마감년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }

        // Worked example for 2024-12: ym is "202412", st is "20241200", ed is "20241201" and day31
        // is "20241231". The day part is fixed text, so day31 ends in "31" even for 30-day months.
        string ym = $"{yy:0000}{mm:00}";              // yymm
        string st = ym + "00";                         // 마감월 시작일
        string ed = ym + "01";                         // 당월 1일 (정리 시작)
        string day31 = ym + "31";                      // 당월 말일(sentinel)

        var firstDay = new DateTime(yy, mm, 1);
        // AddMonths carries the year over, so for 2024-12 mv01 becomes "20250100".
        var nextMonth = firstDay.AddMonths(1);
        string mv01 = nextMonth.ToString("yyyyMM") + "00";   // 이월 기준일(익월 1일)

        // Empty codes select the all-items move procedures; a code selects the per-customer or
        // per-product variant.
        string custCd = txtCode.Text.Trim();
        string jpCd = txtJpCd.Text.Trim();

        var saup = AppGlobals.SaupCd;

        try
        {
            // Setting _running inside the try guarantees the finally block clears it, however the
            // run ends.
            _running = true;
            Cursor = Cursors.WaitCursor;
            Log($"월마감 시작 — {ym}  (이월 → {mv01})");

            // ── 재고 ─────────────────────────────────────────────
            if (chkStock.Checked)
            {
                // Each group opens its own connection, which is disposed when its if block ends.
                // No transaction is opened here, so an exception stops the later steps while the
                // earlier ones keep whatever the procedures already did.
                using var cn = DbHelper.GetMainConnection();
                Log("재고 — pg_WJ120_center ...");
                // The stock steps run in a fixed order: pg_WJ120_center and pg_WJ310_recovery over
                // ed..day31, then one carry-over call from st to mv01.
                cn.Execute("EXEC pg_WJ120_center @GB,@S,@ST,@ED,@BUSE,@U",
                    new { GB = "2", S = saup, ST = ed, ED = day31, BUSE = "", U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                Log("재고 — pg_WJ310_recovery ...");
                cn.Execute("EXEC pg_WJ310_recovery @S,@ST,@ED,@U",
                    new { S = saup, ST = ed, ED = day31, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                if (string.IsNullOrEmpty(jpCd))
                {
                    Log("재고 — pg_WJ310_move ...");
                    cn.Execute("EXEC pg_WJ310_move @S,@CUR,@MV,@U",
                        new { S = saup, CUR = st, MV = mv01, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                }
                else
                {
                    Log("재고 — pg_WJ310_movejpcd (" + jpCd + ") ...");
                    cn.Execute("EXEC pg_WJ310_movejpcd @S,@CUR,@MV,@J,@U",
                        new { S = saup, CUR = st, MV = mv01, J = jpCd, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                }
            }

            // ── 미수 ─────────────────────────────────────────────
            if (chkMisu.Checked)
            {
                using var cn = DbHelper.GetMainConnection();
                // Receivables run recovery first, then the carry-over (for all customers or only
                // custCd), then pg_WJ120_vatgb with VG 3, pg_WJ350_sum, pg_WJ325_recovery and
                // pg_WJ324_recovery, all over ed..day31.
                Log("미수 — pg_WJ320_recovery ...");
                cn.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U",
                    new { S = saup, ST = ed, ED = day31, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                if (string.IsNullOrEmpty(custCd))
                {
                    Log("미수 — pg_WJ320_move ...");
                    cn.Execute("EXEC pg_WJ320_move @S,@CUR,@MV,@U",
                        new { S = saup, CUR = st, MV = mv01, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                }
                else
                {
                    Log("미수 — pg_WJ320_movecust (" + custCd + ") ...");
                    cn.Execute("EXEC pg_WJ320_movecust @S,@CUR,@MV,@C,@U",
                        new { S = saup, CUR = st, MV = mv01, C = custCd, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                }
                Log("미수 — pg_WJ120_vatgb ...");
                cn.Execute("EXEC pg_WJ120_vatgb @VG,@S,@ST,@ED,@BUSE,@U",
                    new { VG = 3, S = saup, ST = ed, ED = day31, BUSE = "", U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                Log("미수 — pg_WJ350_sum ...");
                cn.Execute("EXEC pg_WJ350_sum @S,@ST,@ED,@U",
                    new { S = saup, ST = ed, ED = day31, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                Log("미수 — pg_WJ325_recovery ...");
                cn.Execute("EXEC pg_WJ325_recovery @S,@ST,@ED,@U",
                    new { S = saup, ST = ed, ED = day31, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
                Log("미수 — pg_WJ324_recovery ...");
                cn.Execute("EXEC pg_WJ324_recovery @S,@ST,@ED,@U",
                    new { S = saup, ST = ed, ED = day31, U = AppGlobals.SaCD }, commandTimeout: PROC_TIMEOUT);
            }

            // ── 경비 ─────────────────────────────────────────────
            if (chkExp.Checked)
            {
                using var cn = DbHelper.GetMainConnection();
                Log("경비 — 익월 잔고 초기화 ...");
                // Existing WJ200 rows dated mv01 for this business are removed first, so running
                // the close again rebuilds the next-period balances instead of adding to them.
                cn.Execute("DELETE FROM WJ200 WHERE saup_200=@SP AND ymd_200=@MV", new { SP = saup, MV = mv01 });

                // Balances are summed per no/bankno pair over every row whose date starts with ym.
                // For example, rows with ibgum 100/chulgum 30 and ibgum 50/chulgum 0 give a jangum
                // of 120.
                var rows = cn.Query<JangumRow>(
                    "SELECT no_200 AS no, bankno_200 AS bankno, SUM(ibgum_200 - chulgum_200) AS jangum " +
                    "  FROM WJ200 WHERE saup_200=@SP AND LEFT(ymd_200,6)=@YM GROUP BY no_200, bankno_200",
                    new { SP = saup, YM = ym }).AsList();

                Log($"경비 — 잔금 {rows.Count}건 이월 ...");
                // seqno counts the grouped rows from 1 and becomes the seq_200 of each inserted
                // balance row.
                int seqno = 0;
                foreach (var r in rows)
                {
                    seqno++;
                    // Null columns become an empty string or 0, so the parameters below are never
                    // null.
                    string no = r.no ?? "";
                    string bankno = r.bankno ?? "";
                    decimal jangum = r.jangum ?? 0;

                    // The UPDATE targets a row dated mv01 for the same pair with empty manager_200
                    // and code_200; Execute returns the number of affected rows.
                    int up = cn.Execute(
                        "UPDATE WJ200 SET ibgum_200=@J, sys_delete=@U,   " +
                        "  sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)  " +
                        "WHERE saup_200=@SP AND ymd_200=@MV AND manager_200='' AND code_200='' " +
                        "  AND bankno_200=@BK AND no_200=@NO",
                        new { SP = saup, J = jangum, U = AppGlobals.SaCD, MV = mv01, BK = bankno, NO = no });
                    // When nothing was updated, a new row is inserted with memo '전월잔금', chulgum 0,
                    // and all three sys timestamps set to the server's current time as style-20
                    // text.
                    if (up <= 0)
                    {
                        cn.Execute(
                            "INSERT INTO WJ200 (saup_200,ymd_200,manager_200,code_200,junno_200,seq_200,   " +
                            "  ibgum_200,chulgum_200,no_200,bankno_200,memo_200,   " +
                            "  sys_user,sys_insert,sys_update,sys_delete) VALUES (@SP,@MV,'','',0,@SEQ, " +
                            "  @J,0,@NO,@BK,'전월잔금', @U,  " +
                            "  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),  " +
                            "  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),  " +
                            "  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))",
                            new { SP = saup, MV = mv01, SEQ = seqno, J = jangum, NO = no, BK = bankno, U = AppGlobals.SaCD });
                    }
                }
            }

            // Reached only after every selected group succeeds; an exception above skips it.
            ProSumDeferred();

            Log("월마감 완료");
            MessageBox.Show("월마감 완료 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // The error goes to the error log, the log box and a message box that asks the user to
            // run the close again.
            ErrorLogger.Log("frmMAGAM.RunMagam", ex);
            Log("오류: " + ex.Message);
            MessageBox.Show("월마감 오류가 발생했습니다. 다시 작업바랍니다." + Environment.NewLine + ex.Message,
                Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            _running = false;
            Cursor = Cursors.Default;
        }
    }

    private void ProSumDeferred()
    {
        try
        {
            // An empty DbGubun gives "QUATAFEN"; a value "A" gives "QUATAFEN_A".
            string dbGubun = string.IsNullOrEmpty(AppGlobals.DbGubun) ? "QUATAFEN" : "QUATAFEN_" + AppGlobals.DbGubun;
            string remoteOn = ReadVbSetting(dbGubun, "settings", "SERVERON").Trim().ToUpper();
            if (remoteOn == "ON")
                Log("※ 원격 집계(ProSum)는 보류 단계 — fnDeCode/원격 LOG320 미이식 (로컬 마감만 적용)");
        }
        catch { }
    }

    private static string ReadVbSetting(string app, string section, string key)
    {
        try
        {
            // Reads from the HKCU location used by Visual Basic's SaveSetting/GetSetting, keyed by
            // app and section. A missing key or value, or any exception, gives an empty string.
            using var key2 = Registry.CurrentUser.OpenSubKey(@"Software\VB and VBA Program Settings\" + app + "\\" + section);
            if (key2 == null) return "";
            return (key2.GetValue(key) ?? "").ToString() ?? "";
        }
        catch { return ""; }
    }

    private void Log(string msg)
    {
        // Each entry is stamped with the local time, e.g. "[14:05:09] 월마감 완료", and the newest
        // message also replaces the status bar text.
        txtLog.AppendText("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + msg + Environment.NewLine);
        lblStatus.Text = "  " + msg;
        // DoEvents repaints the log between blocking database calls. It also lets clicks and keys
        // run mid-call, which is why ConfirmRun and FormClosing check _running.
        Application.DoEvents();
    }

    private void btnRun_Click(object? sender, EventArgs e) => ConfirmRun();

    private void btnPrintSetup_Click(object? sender, EventArgs e) =>
        AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    private void SaveSettings()
    {
        try
        {
            // Values are stored as DWORD so that RestoreSettings can unbox them straight to int.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 60,60 and 880x560, and width and height are raised to at
            // least MinimumSize (800x500). A value of another type makes the cast throw; the catch
            // then leaves the designer size in place.
            SetBounds((int)(key.GetValue("FORM_LEFT", 60)),
                      (int)(key.GetValue("FORM_TOP", 60)),
                      Math.Max((int)(key.GetValue("FORM_WIDTH", 880)), MinimumSize.Width),
                      Math.Max((int)(key.GetValue("FORM_HEIGHT", 560)), MinimumSize.Height));
        }
        catch { }
    }

    private void InitializeComponent_Impl()
    {
        // ── 툴바 ─────────────────────────────────────────────────
        tsMain = new ToolStrip();
        btnRun = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        // ── 조회조건 패널 ────────────────────────────────────────
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        chkMisu = new CheckBox();
        chkStock = new CheckBox();
        chkExp = new CheckBox();
        txtCust = new TextBox();
        txtCode = new TextBox();
        txtJepum = new TextBox();
        txtJpCd = new TextBox();

        txtLog = new TextBox();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnRun.Click += btnRun_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        btnCal.Click += btnCal_Click;
        txtCust.KeyDown += txtCust_KeyDown;
        txtJepum.KeyDown += txtJepum_KeyDown;
        // Any change of a name also empties its code box, so an emptied or unpicked name covers all customers/products.
        txtCust.TextChanged += (s, e) => { txtCode.Text = ""; };
        txtJepum.TextChanged += (s, e) => { txtJpCd.Text = ""; };

        SuspendLayout();

        // ── Form ─────────────────────────────────────────────────
        Text = "월마감";
        Tag = "FRMMAGAM";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        MinimumSize = new Size(800, 500);
        KeyPreview = true;
        // 폼 크기는 RestoreSettings()가 런타임에 복원
        Size = new Size(880, 560);

        // ── 툴바 ─────────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        // Toolbar icons are single letters drawn by Ic, and the labels show the same keys that
        // ProcessCmdKey handles.
        SetTsBtn(btnRun, "월마감실행(F8)", Ic("S"), Color.FromArgb(40, 140, 60));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnRun,
            new ToolStripSeparator(),
            btnPrintSetup, btnClose
        });

        // ── 조회조건 패널 ────────────────────────────────────────
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 118;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        AddHdr(pnlSearch, "마감년월", 2, 1, 110);
        StyleNum(txtYY, 2, 50, 23);
        // StyleNum right-aligns the box, so the centering has to come after it.
        txtYY.TextAlign = HorizontalAlignment.Center;
        StyleNum(txtMM, 52, 36, 23);
        txtMM.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(88, 23, 24, 24);
        btnCal.Text = "…";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;
        // StyleChk checks each box, so all three groups are selected when the form opens.
        StyleChk(chkMisu,  "미수", 124, 20);
        StyleChk(chkStock, "재고", 214, 20);
        StyleChk(chkExp,   "경비", 304, 20);

        AddHdr(pnlSearch, "거래처", 2, 64, 270);
        StyleTxt(txtCust, 2, 180, 88);
        txtCust.ImeMode = ImeMode.Hangul;
        StyleTxt(txtCode, 182, 90, 88);
        // The code boxes are read-only; only the search handlers fill them, and the TextChanged
        // handlers empty them.
        txtCode.ReadOnly = true;

        AddHdr(pnlSearch, "상품", 272, 64, 270);
        StyleTxt(txtJepum, 272, 180, 88);
        txtJepum.ImeMode = ImeMode.Hangul;
        StyleTxt(txtJpCd, 452, 90, 88);
        txtJpCd.ReadOnly = true;

        // AddHdr has already added the header labels to pnlSearch; this line adds the input
        // controls.
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, chkMisu, chkStock, chkExp, txtCust, txtCode, txtJepum, txtJpCd });

        // ── 로그 영역 ────────────────────────────────────────────
        txtLog.Dock = DockStyle.Fill;
        txtLog.Multiline = true;
        txtLog.ScrollBars = ScrollBars.Vertical;
        txtLog.ReadOnly = true;
        txtLog.BackColor = Color.White;
        txtLog.Font = new Font("굴림", 10F, FontStyle.Regular);

        // ── 상태바 ───────────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── 폼 컨트롤 추가 ───────────────────────────────────────
        Controls.Add(txtLog);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── 컨트롤 헬퍼 ───────────────────────────────────────────────
    private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
    private static readonly Font _tbFont  = new Font("굴림", 10F, FontStyle.Bold);

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        // The width is the measured text width plus 14 pixels, and the height is fixed at 20.
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        // Unlike AddLbl, the caller gives the width, and the height is 22.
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

    private static void StyleTxt(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleChk(CheckBox c, string text, int x, int y)
    {
        // The box is placed 3 pixels below y with a fixed 84x22 size.
        c.SetBounds(x, y + 3, 84, 22);
        c.Text = text;
        c.Checked = true;
        c.Font = new Font("굴림", 10F, FontStyle.Bold);
        c.ForeColor = Color.FromArgb(40, 50, 70);
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new Size(130, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // Draws the letter centered in white on a transparent 20x20 bitmap, the same size as the
        // toolbar's ImageScalingSize. The bitmap is returned undisposed because the button keeps
        // using it.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10F, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Only components is disposed here, and base.Dispose still runs if that throws.
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // ── 잔금 집계(WJ200) 행 (frmMAGAM 전용) ─────────────────────
    private class JangumRow
    {
        /// <summary>
        /// The property names match the SQL aliases no, bankno and jangum, so Dapper maps the
        /// columns by name. All three are nullable so that NULL results load without error.
        /// </summary>
        public string? no { get; set; }
        public string? bankno { get; set; }
        public decimal? jangum { get; set; }
    }

    // ── 다크 클래식 툴바 렌더러 ───────────────────────────────────
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Passing DarkColors makes the professional renderer paint the toolbar with that color
        /// table.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        private static readonly Color DarkBg = Color.FromArgb(51, 68, 100);
        private static readonly Color DarkBorder = Color.FromArgb(51, 68, 100);

        /// <summary>
        /// All three gradient stops and the border use one color, so the toolbar paints flat.
        /// </summary>
        public override Color ToolStripGradientBegin => DarkBg;
        public override Color ToolStripGradientMiddle => DarkBg;
        public override Color ToolStripGradientEnd => DarkBg;
        public override Color ToolStripBorder => DarkBorder;
    }
}
