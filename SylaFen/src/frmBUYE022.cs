/*
 * Builds a WinForms report window that totals, for a chosen base year and month, the twelve months
 * ending there from WJ320 rows, optionally narrowed by the cboBuse selection and a customer picked
 * through CustSearchHelper. Inputs flow from the search panel into ProSearch, which derives the
 * month list, runs two grouped SQL queries through Dapper, merges their results per month in a
 * dictionary, and fills the grid with twelve month rows plus total and average rows. The print and
 * Excel actions pass that grid to GridReportHelper together with a condition line from BuildCond.
 * Window bounds persist per user in the registry: they are restored on load, saved on resize once
 * the form has been shown, and saved again on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// frmBUYE022 — 년간매출집계
/// 조건: 년월 + 영업부서 + 매출처 / 기능: 조회 / 인쇄 / 엑셀
/// 컬럼: 년월 / 매출액 / 입금액 / 미수 (기준월 포함 직전 12개월: 오래된 달 → 최근 달)
/// </summary>
public class frmBUYE022 : Form
{
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings reads
    /// the form's left, top, width and height.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUYE022";
    /// <summary>
    /// Stays false until Shown fires, so Resize events raised while the form is built, or by
    /// RestoreSettings calling SetBounds during Load, do not write bounds back to the registry.
    /// </summary>
    private bool _formShown;

    private System.ComponentModel.IContainer? components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtYY;
    private TextBox txtMM;
    private Button btnCal;
    private ComboBox cboBuse;
    private TextBox txtCust;
    private TextBox txtCode;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmBUYE022()
    {
        InitializeComponent();
        this.Load += Form_Load;
        this.Shown += Form_Shown;
        this.FormClosed += Form_FormClosed;
        this.Resize += Form_Resize;
    }

    // ══════════════════════════════════════════════════════════
    //  FORM EVENTS
    // ══════════════════════════════════════════════════════════
    private void Form_Load(object sender, EventArgs e)
    {
        // Restore runs before the defaults below and only changes bounds, so the year, month and
        // cboBuse contents are set fresh on every open.
        RestoreSettings();

        var now = DateTime.Now;
        // The base year and month default to the current month, so the first search covers the
        // eleven preceding months plus this one.
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        LoadBuse();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized; otherwise the last position is stored here even if
        // Resize never fired.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMBUYE022");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Returning true stops the shortcut key from reaching the focused control; all other keys fall
    /// through to the base handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "년간매출집계", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "년간매출집계", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ══════════════════════════════════════════════════════════
    //  부서
    // ══════════════════════════════════════════════════════════
    private void LoadBuse()
    {
        // If the connection or query fails, the error is only logged, leaving the blank entry with
        // no selected index.
        try
        {
            cboBuse.Items.Clear();
            // The blank first item means no cboBuse filter: CodeOf returns an empty string for it,
            // and ProSearch then omits the buse_030 condition.
            cboBuse.Items.Add("");
            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<dynamic>(
                "SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010  WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd });
            // Each item is the code and name joined by one space; CodeOf relies on that first
            // space to recover the code.
            foreach (var r in rows) cboBuse.Items.Add($"{r.cd} {r.nm}");
            cboBuse.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUYE022.LoadBuse", ex); }
    }

    /// <summary>
    /// Takes the text before the first space, e.g. "101 abc" gives "101"; text with no space is
    /// returned whole, and the blank item gives an empty string.
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
        int p = t.IndexOf(' ');
        return (p > 0 ? t.Substring(0, p) : t).Trim();
    }

    // ══════════════════════════════════════════════════════════
    //  달력
    // ══════════════════════════════════════════════════════════
    private void btnCal_Click(object sender, EventArgs e)
        => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    // ══════════════════════════════════════════════════════════
    //  KEY NAVIGATION
    // ══════════════════════════════════════════════════════════
    private void txtYY_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves forward through the inputs and F3 moves back; SuppressKeyPress keeps the
        // Enter from being passed on as a key press.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtMM.Focus(); txtMM.SelectAll();
        }
    }

    private void txtMM_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            cboBuse.Focus();
        }
        else if (e.KeyCode == Keys.F3)
        {
            txtYY.Focus(); txtYY.SelectAll();
        }
    }

    private void cboBuse_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtCust.Focus(); txtCust.SelectAll();
        }
        else if (e.KeyCode == Keys.F3)
        {
            txtMM.Focus(); txtMM.SelectAll();
        }
        else if (e.KeyCode == Keys.F2)
        {
            cboBuse.DroppedDown = true;
        }
    }

    private void txtCust_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both run the customer lookup; F1 also sets Handled so the key is not
        // processed further.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F3)
        {
            cboBuse.Focus();
        }
    }

    /// <summary>
    /// Setting txtCust.Text in code also raises this event, which is why DoCustSearch must assign
    /// the name before the code.
    /// </summary>
    private void txtCust_TextChanged(object sender, EventArgs e)
    {
        // 매출처명이 바뀌면 code도 즉시 비우기.
        txtCode.Text = "";
    }

    // ══════════════════════════════════════════════════════════
    //  FOCUS — 입력 진입 시 전체 선택
    // ══════════════════════════════════════════════════════════
    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke, so it runs after the current focus change is
        // processed rather than inside the Enter event.
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ══════════════════════════════════════════════════════════
    //  매출처 조회 — CustSearchHelper 로 선택 후 바로 조회
    // ══════════════════════════════════════════════════════════
    private void DoCustSearch()
    {
        string kw = txtCust.Text.Trim();
        if (kw.Length == 0)
        {
            txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return;
        }

        try
        {
            CustSearchResult? sel = CustSearchHelper.Search(kw, "매출처", "", this, null, null, null, false);
            // A null result, when nothing is chosen, clears the code so a later search covers all
            // customers, and leaves the typed text selected for editing.
            if (sel == null)
            {
                txtCode.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return;
            }
            // Order matters: assigning txtCust.Text fires txtCust_TextChanged, which blanks
            // txtCode, so the code must be written afterwards or the search would run for all
            // customers.
            txtCust.Text = sel.Sangho;
            txtCode.Text = sel.CustCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUYE022.DoCustSearch", ex); }
    }

    // ══════════════════════════════════════════════════════════
    //  조회
    //  기준년월 (yy, mm) 을 마지막 달로 하는 직전 12개월 행.
    //  예) 입력 2024년 12월 → 2024-01 ~ 2024-12, 입력 2024년 5월 → 2023-06 ~ 2024-05.
    //  매출 = SUM(slhap_320 + slbphap_320), 입금 = 현금+카드+은행+어음.
    //  미수 = slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320.
    // ══════════════════════════════════════════════════════════
    private void ProSearch()
    {
        // Conversion.Val reads the leading number and yields 0 for non-numeric text, e.g. "2024a"
        // gives 2024 and "" gives 0, which the range check below rejects.
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("년월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus(); return;
        }

        // 시작월: 12월이면 같은 해 1월, 아니면 전년도 (mm+1)월
        int startY = yy;
        int startM = mm;
        // For example, a base of 2025/01 gives a start of 2024/02.
        if (startM == 12) { startM = 1; }
        else { startY--; startM++; }

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            var ymList = new List<string>();
            int y = startY, m = startM;
            // Builds exactly twelve yyyyMM keys, rolling the year when the month passes 12; a
            // start of 2024/02 yields 202402 through 202501. These strings serve both as the SQL
            // range ends and as the dictionary keys.
            for (int i = 0; i < 12; i++)
            {
                ymList.Add($"{y:0000}{m:00}");
                m++;
                if (m > 12) { m = 1; y++; }
            }

            string custCode = txtCode.Text.Trim();
            string buseCode = CodeOf(cboBuse);

            // Limits rows to customers whose WJ030 record has the same saup and custgb_030 '매출처'
            // or '매출입'; the buse_030 condition is added only when cboBuse has a code. Both queries
            // below get the same filters, so their results cover the same customers.
            string saleWInner = " AND custcd_320 IN (SELECT custcd_030 FROM WJ030 " +
                "      WHERE saup_030 = @S AND (custgb_030 = '매출처' OR custgb_030 = '매출입') " +
                (buseCode.Length > 0 ? "        AND buse_030 = @B " : "") +
                ") ";
            // The @C clause is added only when a customer code has been chosen. txtCode is cleared
            // whenever the customer name changes, so a blank name means all customers.
            string custCdFilter = (custCode.Length > 0) ? " AND custcd_320 = @C " : "";

            // Maps yyyyMM to the month's three totals: the first loop fills sl and su, the second
            // fills misu, and each loop keeps the other's values for that key.
            var byYm = new Dictionary<string, (decimal sl, decimal su, decimal misu)>();
            using (var conn = DbHelper.GetMainConnection())
            {
                // Dates are yyyyMMdd strings compared as text, so ED ending in 31 covers every day
                // of the last month even when the month is shorter. ST starts at day 01, while ST0
                // starts at day 00; for a 2025/01 base they are 20240201, 20240200 and 20250131.
                var p = new
                {
                    S = AppGlobals.SaupCd,
                    B = buseCode,
                    C = custCode,
                    ST = ymList[0] + "01",
                    ST0 = ymList[0] + "00",
                    ED = ymList[11] + "31",
                };

                // 매출/입금 집계 — slhap + slbphap 합산
                var slRows = conn.Query<YmRow>(
                    @"SELECT SUBSTRING(ymd_320,1,6) AS ym,
                        SUM(slhap_320 + slbphap_320) AS sl,
                        SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320) AS su
                   FROM WJ320  WHERE saup_320=@S AND ymd_320 BETWEEN @ST AND @ED
                    AND SUBSTRING(ymd_320,7,2) <> '00' " + custCdFilter + saleWInner +
                    " GROUP BY SUBSTRING(ymd_320,1,6)", p);
                // Day-00 rows are kept out of the sales and receipt sums here by both ST and the
                // SUBSTRING test, but the misu query below includes them.
                foreach (var r in slRows)
                {
                    string k = (r.ym ?? "").Trim();
                    // Keys that are not six characters long are dropped, and null sums count as 0.
                    if (k.Length != 6) continue;
                    var cur = byYm.ContainsKey(k) ? byYm[k] : (sl: 0m, su: 0m, misu: 0m);
                    byYm[k] = (r.sl ?? 0, r.su ?? 0, cur.misu);
                }

                // 미수 — slhap+slbphap-slcash-slcard-slbank-slbill-slhalin (00일자 포함)
                var msRows = conn.Query<YmRow>(
                    @"SELECT SUBSTRING(ymd_320,1,6) AS ym,
                        SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) AS misu
                   FROM WJ320  WHERE saup_320=@S AND ymd_320 BETWEEN @ST0 AND @ED " + custCdFilter + saleWInner +
                    " GROUP BY SUBSTRING(ymd_320,1,6)", p);
                foreach (var r in msRows)
                {
                    string k = (r.ym ?? "").Trim();
                    if (k.Length != 6) continue;
                    var cur = byYm.ContainsKey(k) ? byYm[k] : (sl: 0m, su: 0m, misu: 0m);
                    // A month that only has misu rows still gets an entry, with sl and su left at
                    // 0.
                    byYm[k] = (cur.sl, cur.su, r.misu ?? 0);
                }
            }

            decimal sumSl = 0m, sumSu = 0m, sumMs = 0m;
            // Iterating ymList rather than byYm keeps the rows in month order, oldest first, and
            // gives months with no data a row of zeros.
            foreach (var ym in ymList)
            {
                var v = byYm.ContainsKey(ym) ? byYm[ym] : (sl: 0m, su: 0m, misu: 0m);
                dgv.Rows.Add(
                    ym.Substring(0, 4) + "년 " + ym.Substring(4, 2) + "월",
                    FmtN(v.sl), FmtN(v.su), FmtN(v.misu));
                sumSl += v.sl; sumSu += v.su; sumMs += v.misu;
            }

            // Two summary rows follow the twelve months, 14 rows in all; Add returns the new row's
            // index, which is used to fetch the row for styling.
            var rSum = dgv.Rows[dgv.Rows.Add("합계", FmtN(sumSl), FmtN(sumSu), FmtN(sumMs))];
            // The average always divides by 12, empty months included, and Math.Round with 0
            // digits rounds halves to even, e.g. a total of 30 gives 2.5 and then 2.
            var rAvg = dgv.Rows[dgv.Rows.Add("평균",
                FmtN(Math.Round(sumSl / 12m, 0)),
                FmtN(Math.Round(sumSu / 12m, 0)),
                FmtN(Math.Round(sumMs / 12m, 0)))];
            foreach (var r in new[] { rSum, rAvg })
            {
                r.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
                r.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            }

            // The status line shows the yyyyMM range and whole-number totals, while the grid cells
            // keep up to two decimals through FmtN.
            lblStatus.Text = $"  조회 완료 — 기간 {ymList[0]} ~ {ymList[11]}   매출합 {sumSl:#,##0}   입금합 {sumSu:#,##0}   미수합 {sumMs:#,##0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUYE022.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs after success or failure, so the grid layout always resumes and the wait cursor
            // is cleared.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private string BuildCond()
    {
        string buseTxt = cboBuse.Text.Trim();
        string cond = $"매출월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   영업부서 : {(buseTxt.Length > 0 ? buseTxt : "전체")}";
        if (txtCode.Text.Trim().Length > 0) cond += "   매출처 : " + txtCust.Text.Trim();
        return cond;
    }

    /// <summary>
    /// Thousands separators with up to two decimals and none when whole, e.g. 1234567.5 gives
    /// "1,234,567.5" and 0 gives "0".
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    // ══════════════════════════════════════════════════════════
    //  TOOLBAR / BUTTON CLICKS
    // ══════════════════════════════════════════════════════════
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object sender, EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, "년간매출집계", BuildCond());

    private void btnExcel_Click(object sender, EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, "년간매출집계", BuildCond());

    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ══════════════════════════════════════════════════════════
    //  REGISTRY SETTINGS
    // ══════════════════════════════════════════════════════════
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if absent; values are stored as DWORDs, and
            // any registry error is ignored, so resizing or closing never fails on it.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch
        {
        }
    }

    private void RestoreSettings()
    {
        try
        {
            // If the key has never been written, the form keeps the 900 x 760 size from
            // InitializeComponent. A missing single value falls back to 60, 60, 900 or 760, and
            // width and height are raised to at least MinimumSize, 820 x 620.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 900)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
        }
        catch
        {
        }
    }

    // ══════════════════════════════════════════════════════════
    //  UI BUILD
    // ══════════════════════════════════════════════════════════
    private void InitializeComponent()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        cboBuse = new ComboBox();
        txtCust = new TextBox();
        txtCode = new TextBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtYY.KeyDown += txtYY_KeyDown;
        txtYY.Enter += txt_Enter;
        txtMM.KeyDown += txtMM_KeyDown;
        txtMM.Enter += txt_Enter;
        btnCal.Click += btnCal_Click;
        cboBuse.KeyDown += cboBuse_KeyDown;
        txtCust.KeyDown += txtCust_KeyDown;
        txtCust.TextChanged += txtCust_TextChanged;
        txtCust.Enter += txt_Enter;

        SuspendLayout();
        Text = "년간매출집계";
        Tag = "FRMBUYE022";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(820, 620);
        KeyPreview = true;
        Size = new Size(900, 760);

        // 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose
        });

        // 조건 패널
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        AddHdr(pnlSearch, "년월", 2, 1, 122);
        StyleNum(txtYY, 2, 56, 23);
        StyleNum(txtMM, 58, 40, 23);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(98, 23, 26, 24);
        btnCal.Text = "…";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;

        AddHdr(pnlSearch, "영업부서", 124, 1, 170);
        cboBuse.SetBounds(124, 23, 170, 24);
        cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
        cboBuse.Font = _tbFont;
        cboBuse.FlatStyle = FlatStyle.Flat;

        AddHdr(pnlSearch, "매출처", 294, 1, 320);
        txtCust.SetBounds(294, 23, 250, 24);
        txtCust.Font = _tbFont;
        txtCust.BorderStyle = BorderStyle.FixedSingle;
        txtCust.BackColor = Color.White;
        txtCust.ImeMode = ImeMode.Hangul;
        txtCode.SetBounds(544, 23, 70, 24);
        txtCode.Font = _tbFont;
        txtCode.BorderStyle = BorderStyle.FixedSingle;
        txtCode.ReadOnly = true;
        txtCode.BackColor = Color.FromArgb(235, 238, 244);
        txtCode.TabStop = false;
        txtCode.TextAlign = HorizontalAlignment.Left;
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode });

        // 그리드
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("년 월", 150, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("매출액", 190, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("입금액", 190, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("미수", 190, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns)
            c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // 상태바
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

        DateInputFormatter.Attach(txtYY, txtMM, null);
        ResumeLayout(false);
        PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // base.Dispose runs in finally even if disposing components throws.
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    // ══════════════════════════════════════════════════════════
    //  UI BUILD HELPERS
    //
    //  라벨/입력 폰트: 굴림 Bold (라벨 9pt, 입력 10pt).
    // ══════════════════════════════════════════════════════════
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    /// <summary>
    /// These two fonts are shared by every label and input the helpers style, so each is created
    /// once for the type.
    /// </summary>
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Width is the measured text plus 14 pixels of padding, unlike AddHdr, which takes a fixed
        // width.
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Headers are 22 high at y 1 and span the inputs below them; the year-month header at x 2
        // with width 122 covers txtYY (2 to 58), txtMM (58 to 98) and btnCal (98 to 124).
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Arguments are x, width, then y, so StyleNum(txtYY, 2, 56, 23) places the box at x 2, y 23
    /// with width 56; the year and month boxes then override the right alignment with centring.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }

    /// <summary>
    /// EnableHeadersVisualStyles is false so that the custom header colours set below actually take
    /// effect.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hdr = g.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(51, 68, 100);
        hdr.ForeColor = Color.White;
        hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment falls back to
        // MiddleLeft.
        var al = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = al, ForeColor = Color.Black }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        // AutoSize false keeps every toolbar button at the fixed 110 x 32 size, with the icon on
        // the left and the text on the right.
        b.AutoSize = false;
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws one white letter centred on a transparent 20 x 20 bitmap, matching
    /// tsMain.ImageScalingSize; the bitmap goes to the caller, while the graphics, font and format
    /// are disposed here.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>ToolStrip 렌더러 — 배경색(51,68,100) 버튼 외부 테두리 제거</summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>ProfessionalColorTable — 툴바 전체를 배경색과 동일하게 통일</summary>
    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// Begin, middle, end and border all equal tsMain.BackColor, so the renderer paints a flat
        /// strip with no visible gradient or edge.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    /// <summary>
    /// 월별 집계 DTO.
    /// 컬럼 별칭: ym(char6) / sl(매출액) / su(입금액) / misu(미수).
    /// </summary>
    private class YmRow
    {
        /// <summary>
        /// Dapper fills these by matching the SQL aliases. The first query leaves misu null and the
        /// second leaves sl and su null; the loops read null sums as 0.
        /// </summary>
        public string? ym { get; set; }
        public decimal? sl { get; set; }
        public decimal? su { get; set; }
        public decimal? misu { get; set; }
    }
}
