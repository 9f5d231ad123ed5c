/*
 * Builds a three-month purchase report per supplier from a year/month, an optional sales
 * department and an optional supplier. A search (F6 or the button) first runs a recovery stored
 * procedure. It then fetches summary rows through the API client when logged in, or through the
 * local sales service otherwise, and writes six grid rows per supplier plus a grand-total block.
 * The month boxes, the department combo and the read-only supplier code box are shared state, read
 * both by the search and by the condition text that printing and Excel export put on the report.
 * Form position and size persist under the current user's registry key named after the runtime
 * class: they are restored on Load and saved on resize and close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

using SylaFen.Core;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;
namespace SylaFen;

/// <summary>
/// Report form shown as an MDI child. ReportTitle and QuarterRows are virtual, so a subclass can
/// change the title and the data source without touching the grid logic.
/// </summary>
[DesignerGenerated]
public class frmSEG012 : Form
{
    // 폼 위치·크기 저장 키 (SOFTWARE\QUATAFEN\SETTINGS\클래스명)
    private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

    /// <summary>
    /// Set only when Shown fires. Resize events raised earlier, while InitializeComponent sets Size
    /// or RestoreSettings calls SetBounds, are therefore not written back to the registry.
    /// </summary>
    private bool _formShown;

    private System.ComponentModel.IContainer? components;

    /// <summary>
    /// Static, so every instance of the form shares these two fonts for header labels and input
    /// boxes.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);

    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    public frmSEG012()
    {
        // Must run before the event hookups so the controls exist by the time Load touches them.
        InitializeComponent();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored first, then the month defaults to today and departments are filled.
        // No search runs on load; the user must press F6 or the button.
        RestoreSettings();
        var n = DateTime.Now;
        txtYY.Text = n.ToString("yyyy");
        txtMM.Text = n.ToString("MM");
        LoadBuse();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    /// <summary>
    /// Skipping the save while minimized keeps the bounds from the last normal state. The menu tab
    /// is then removed from the parent frame by this form's program id.
    /// </summary>
    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // 폐 시점에 위치·크기 저장
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this)); // 탭 정리
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // 크기 변경 시 원형 드래그에도 저장
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        // Fires for every size step, so a drag writes the registry many times.
        SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on, so these keys work whichever child has focus. Returning true keeps the key
    /// from reaching that control. F9 and F10 pass the same title and condition text as the toolbar
    /// buttons.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.F6) { ProSearch(); return true; }
        if (keyData == Keys.F9) { GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond()); return true; }

        if (keyData == Keys.F10) { GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond()); return true; }
        if (keyData == Keys.F12) { AppGlobals.ShowPrinterSetupDialog(this); return true; }
        if (keyData == Keys.Escape) { Close(); return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ─── 검색바 헬퍼 ──────────────────────────────────────

    private void LoadBuse()
    {
        // Index 0 is a blank item meaning all departments. Each later item is "code name", so
        // CodeOf and NameOf2 can split on the first space. On a query failure the error is only
        // logged, and the combo keeps the blank item plus any rows added before the failure, with
        // no selection set.
        try
        {
            cboBuse.Items.Clear();
            cboBuse.Items.Add("");
            using var cn = DbHelper.GetMainConnection();
            var rows = cn.Query(
                "SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010 " +
                " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd });
            foreach (var r in rows)
                cboBuse.Items.Add($"{r.cd} {r.nm}");
            cboBuse.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG012.LoadBuse", ex);
        }
    }

    /// <summary>
    /// Returns the text before the first space, or the whole text when there is none. For example
    /// "A01 Sales" gives "A01" and the blank item gives "". After Trim the first space can't be at
    /// index 0, so sp is either positive or -1.
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.SelectedItem is null ? cbo.Text : Conversions.ToString(cbo.SelectedItem)).Trim();
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t[..sp] : t).Trim();
    }

    /// <summary>
    /// Returns everything after the first space, or "" when there is none, so "A01 Sales" gives
    /// "Sales". BuildCond uses it to put the department name on the report header.
    /// </summary>
    private static string NameOf2(ComboBox cbo)
    {
        string t = (cbo.SelectedItem is null ? cbo.Text : Conversions.ToString(cbo.SelectedItem)).Trim();
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t[(sp + 1)..] : "").Trim();
    }

    // ─── 이벤트 ────────────────────────────────────────────

    private void btnCal_Click(object? sender, EventArgs e)
    {
        // Only writes the chosen year and month into the two boxes; the user still has to run the
        // search.
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    /// <summary>
    /// Enter moves forward year → month → department → supplier and F3 moves back. SuppressKeyPress
    /// keeps the Return keystroke from also reaching the text box.
    /// </summary>
    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            txtMM.Focus(); txtMM.SelectAll();
        }
    }

    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            cboBuse.Focus();
        }
        else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
    }

    private void cboBuse_KeyDown(object? sender, KeyEventArgs e)
    {
        // F2 opens the drop-down list without the mouse.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); }
        else if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
        else if (e.KeyCode == Keys.F2) cboBuse.DroppedDown = true;
    }

    private void txtCust_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter runs the supplier lookup, which on success also runs the search.
        if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoCustSearch(); }
        else if (e.KeyCode == Keys.F3) cboBuse.Focus();
    }

    private void txtCust_Leave(object? sender, EventArgs e)
    {
        // Clearing the supplier name also clears the code, so the next search covers all
        // suppliers.
        if (txtCust.Text.Trim().Length == 0) txtCode.Text = "";
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is deferred with BeginInvoke until the focus change has finished. Otherwise
        // the mouse click that gave focus could reset the selection.
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void DoCustSearch()
    {
        string key = txtCust.Text.Trim();
        // An empty key doesn't open the lookup; focus just returns to the box.
        if (key.Length == 0) { txtCust.Focus(); return; }
        try
        {
            var r = CustSearchHelper.Search(key, "매입처", "",
                        this, null, null, null, false);
            // A null result means nothing was picked. The typed text stays selected for retyping
            // and no search runs.
            if (r is null) { txtCust.Focus(); txtCust.SelectAll(); return; }
            // The code goes to the read-only box that the search filters on. The typed text is
            // replaced by the supplier's name, and the search runs at once.
            txtCode.Text = r.CustCd;
            txtCust.Text = r.Sangho;
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG012.DoCustSearch", ex);
        }
    }

    private static string YmAdd(int yy, int mm, int diff)
    {
        // Starts from the first of the month and shifts by diff months, so year boundaries roll
        // over. For example month 1 with diff -2 gives month 11 of the previous year, formatted
        // yyyyMM. An invalid year or month throws, so callers validate first.
        var d = new DateTime(yy, mm, 1).AddMonths(diff);
        return d.ToString("yyyyMM");
    }

    private void ProSearch()
    {
        // ─── 조회월 (과거 폼과 동일: txtYY / txtMM) ───
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // Rejects bad input before any database call. The check also keeps YmAdd's DateTime
        // constructor from throwing.
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }
        // ym0 is the chosen month and ym1/ym2 are one and two months earlier. For month 2, ym1 is
        // month 01 of the same year and ym2 is month 12 of the previous year.
        string ym0 = $"{yy:0000}{mm:00}";
        string ym1 = YmAdd(yy, mm, -1);
        string ym2 = YmAdd(yy, mm, -2);

        string buse = CodeOf(cboBuse);           // 빈 값 = 전체부서
        string custCd = txtCode.Text.Trim();    // 빈 값 = 전체 매입처

        try
        {
            Cursor = Cursors.WaitCursor;

            // AP Recovery — HIS411 집계 이전 diff>5 행 재구축 선행
            try
            {
                // Runs once per search, before the summary query, on its own connection that is
                // closed when this inner block ends. It is given up to 300 seconds, and the day
                // range is passed as yyyyMMdd text from 01 to 31 of ym0.
                using var cnR = DbHelper.GetMainConnection();
                cnR.Execute(
                    "EXEC pg_WJ324_recovery @S,@ST,@ED,@U",
                    new { S = AppGlobals.SaupCd, ST = ym0 + "01", ED = ym0 + "31", U = AppGlobals.EmpCd },
                    commandTimeout: 300);
            }
            catch { /* SP 부재 시 조회 흐름 진행 */ }

            // Rows are cleared before the fetch, so a failed fetch leaves an empty grid rather
            // than the previous result.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // Blank filters are passed as null rather than as empty strings.
            var q = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ym0 = ym0,
                Ym1 = ym1,
                Ym2 = ym2,
                Buse = buse.Length > 0 ? buse : null,
                CustCd = custCd.Length > 0 ? custCd : null
            };

            // 집계를 QuatafenApiClient 경유, 미로그인 시 로컬 서비스 폴백
            IReadOnlyList<TaxExemptSalesSummaryRow> data = QuarterRows(q);

            // Grand-total accumulators. Index 0 is two months back, 1 is one month back and 2 is
            // the current month, matching the grid columns.
            var tG = new decimal[3];
            var tM = new decimal[3];
            var tCd = new decimal[3];
            var tB = new decimal[3];
            int shown = 0;

            foreach (var r in data)
            {
                // Null amounts count as zero. The vat, amt, card and bank fields become the
                // taxable, exempt, card and bank rows in EmitBlock.
                var gw = new[] { r.vat_one ?? decimal.Zero, r.vat_two ?? decimal.Zero, r.vat_three ?? decimal.Zero };
                var mn = new[] { r.amt_one ?? decimal.Zero, r.amt_two ?? decimal.Zero, r.amt_three ?? decimal.Zero };
                var cd = new[] { r.card_one ?? decimal.Zero, r.card_two ?? decimal.Zero, r.card_three ?? decimal.Zero };
                var bk = new[] { r.bank_one ?? decimal.Zero, r.bank_two ?? decimal.Zero, r.bank_three ?? decimal.Zero };

                // 매입·지급 없는 매입처는 행 생략
                if (gw[0] + gw[1] + gw[2] == 0 && mn[0] + mn[1] + mn[2] == 0
                    && cd[0] + cd[1] + cd[2] == 0 && bk[0] + bk[1] + bk[2] == 0)
                    continue;

                // A supplier whose amounts in every category sum to zero over the three months is
                // skipped, even when it has offsetting entries such as 100 and -100. Only
                // suppliers reaching this line are counted in shown and added to the totals.
                EmitBlock((r.custcd ?? "").Trim(), r.sangho ?? "", gw, mn, cd, bk);

                for (int i = 0; i < 3; i++)
                {
                    tG[i] += gw[i]; tM[i] += mn[i]; tCd[i] += cd[i]; tB[i] += bk[i];
                }
                shown++;
            }

            // 총합계
            EmitBlock("", "합계", tG, tM, tCd, tB);

            // The total block is written even when no supplier qualified, giving six rows of
            // zeros. The status bar shows only the taxable and exempt totals; card and bank totals
            // appear only in the grid.
            decimal gAll = tG[0] + tG[1] + tG[2];
            decimal mAll = tM[0] + tM[1] + tM[2];
            lblStatus.Text  = $"  조회 완료 — {ym2} · {ym1} · {ym0}   매입처 {shown:#,##0}건" +
                               $"   과세합 {gAll:#,##0}   면세합 {mAll:#,##0}";
        }
        catch (Exception ex)
        {
            // Logged and shown with the exception text. Rows added before the failure stay in the
            // grid.
            ErrorLogger.Log("frmSEG012.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Restores layout and the cursor on every path that got past the month check.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// When the API client reports a login, the async call is waited on synchronously, blocking
    /// until rows arrive. Otherwise a new service and repository over the WinForms connection
    /// provider are built for each call.
    /// </summary>
    protected virtual IReadOnlyList<TaxExemptSalesSummaryRow> QuarterRows(LedgerQuery q) =>
        QuatafenApiClient.Instance.IsLoggedIn
            ? QuatafenApiClient.Instance.GetSaleQuarterlyTaxExemptBuySummaryAsync(q).GetAwaiter().GetResult()
            : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance))
                .GetQuarterlyTaxExemptBuySummary(q);

    /// <summary>
    /// Used as the title for both printing and Excel export. The window caption is set separately
    /// in InitializeComponent.
    /// </summary>
    protected virtual string ReportTitle => "분기과세면세매입현황";

    // 매입처 한 블록 (6행) 출력: 과세/면세/매입합/카드/은행/지급합
    private void EmitBlock(string code, string name, decimal[] gw, decimal[] mn, decimal[] cd, decimal[] bk)
    {
        // Each category is summed across months: gw = 100, 200, 300 gives gwS = 600. With mn = 10,
        // 20, 30, the purchase subtotal row shows 110, 220, 330 and 660. Only the first row
        // carries code and name, so the six rows read as one supplier.
        decimal gwS = gw[0] + gw[1] + gw[2];
        decimal mnS = mn[0] + mn[1] + mn[2];
        decimal cdS = cd[0] + cd[1] + cd[2];
        decimal bkS = bk[0] + bk[1] + bk[2];

        AddRow(code, name, "과세", gw[0], gw[1], gw[2], gwS, grey: false);
        AddRow("", "", "면세", mn[0], mn[1], mn[2], mnS, grey: false);
        AddRow("", "", "매입합", gw[0] + mn[0], gw[1] + mn[1], gw[2] + mn[2], gwS + mnS, grey: true);
        AddRow("", "", "카드", cd[0], cd[1], cd[2], cdS, grey: false);
        AddRow("", "", "은행", bk[0], bk[1], bk[2], bkS, grey: false);
        AddRow("", "", "지급합", cd[0] + bk[0], cd[1] + bk[1], cd[2] + bk[2], cdS + bkS, grey: true);
    }

    private void AddRow(string code, string name, string gubun,
                        decimal v2, decimal v1, decimal vc, decimal vt, bool grey)
    {
        // v2, v1 and vc fill the two-months-back, one-month-back and current columns. "#,##0.##"
        // adds thousands separators and at most two decimals, so 1234.5 shows "1,234.5" and zero
        // shows "0". The grid stores these strings, so print and export get the formatted text.
        int ri = dgv.Rows.Add(code, name, gubun,
            v2.ToString("#,##0.##"), v1.ToString("#,##0.##"),
            vc.ToString("#,##0.##"), vt.ToString("#,##0.##"));
        if (grey)
            dgv.Rows[ri].DefaultCellStyle.BackColor = Color.FromArgb(224, 224, 224);
    }

    /// <summary>
    /// Rebuilt from the current inputs at print or export time, not from the last search. For month
    /// 3, period reads "yyyy01 ~ yyyy03". Invalid input shows the raw year and month joined by "-".
    /// The supplier part appears only when a code is set.
    /// </summary>
    private string BuildCond()
    {
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        string period = yy >= 1900 && mm >= 1 && mm <= 12
            ? $"{YmAdd(yy, mm, -2)} ~ {yy:0000}{mm:00}"
            : txtYY.Text + "-" + txtMM.Text;
        string buseL = NameOf2(cboBuse);
        string s = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 3개월 {period})" +
                   $"   영업부서 : {(buseL.Length > 0 ? buseL : "전체")}";
        if (txtCode.Text.Trim().Length > 0) s += $"   매입처 : {txtCust.Text.Trim()}";
        return s;
    }

    private void btnSearch_Click(object? sender, EventArgs e) { ProSearch(); }

    private void btnPrint_Click(object? sender, EventArgs e)
    {
        GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }

    private void btnClose_Click(object? sender, EventArgs e) { Close(); }

    // ─── 폼 설정 저장/복원 ────────────────────────
    private void SaveSettings()
    {
        // CreateSubKey opens or creates the key under the current user. Values are stored as
        // DWORDs, and for an MDI child Left and Top are relative to the parent's client area. Any
        // registry error is ignored, so resizing or closing never fails here.
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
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
            // OpenSubKey returns null before the first save, leaving the designer size and default
            // position. Missing values fall back to 60, 60, 940 and 760. Width and height are
            // raised to MinimumSize, so a stored width of 500 becomes 880; position isn't clamped.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            int l = Convert.ToInt32(key.GetValue("FORM_LEFT",   60));
            int t = Convert.ToInt32(key.GetValue("FORM_TOP",    60));
            int w = Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH",  940)), MinimumSize.Width);
            int h = Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height);
            SetBounds(l, t, w, h);
        }
        catch { }
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // base.Dispose runs in the finally block even if disposing components throws.
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Assigning each control to its property runs the setter that hooks its events, so handlers
    /// are attached as controls are created. The grid is added first with Fill, and later-added
    /// docked controls are laid out before it, so the grid takes the space left by the panel,
    /// toolbar and status bar.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        tsMain = new System.Windows.Forms.ToolStrip();
        btnSearch = new System.Windows.Forms.ToolStripButton();
        btnPrint = new System.Windows.Forms.ToolStripButton();
        btnExcel = new System.Windows.Forms.ToolStripButton();
        btnPrintSetup = new System.Windows.Forms.ToolStripButton();
        btnClose = new System.Windows.Forms.ToolStripButton();
        pnlSearch = new System.Windows.Forms.Panel();
        txtYY = new System.Windows.Forms.TextBox();
        txtMM = new System.Windows.Forms.TextBox();
        btnCal = new System.Windows.Forms.Button();
        cboBuse = new System.Windows.Forms.ComboBox();
        txtCust = new System.Windows.Forms.TextBox();
        txtCode = new System.Windows.Forms.TextBox();
        dgv = new System.Windows.Forms.DataGridView();
        stBar = new System.Windows.Forms.StatusStrip();
        lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
        SuspendLayout();

        // ────── 폼 ──────
        Text = "분기과세면세매입현황";
        Tag = "FRMSEG012";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(880, 620);
        KeyPreview = true;
        Size = new Size(940, 760);

        // ────── ToolStrip ──────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose });

        // ────── pnlSearch ──────
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        AddHdr(pnlSearch, "년월", 2, 1, 116);
        StyleNum(txtYY, 2, 48, y: 23);
        StyleNum(txtMM, 50, 34, y: 23);
        StyleCal(btnCal, 84, 23);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        AddHdr(pnlSearch, "영업부서", 118, 1, 150);
        cboBuse.SetBounds(118, 23, 150, 24);
        cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
        cboBuse.Font = _tbFont;
        cboBuse.FlatStyle = FlatStyle.Flat;
        AddHdr(pnlSearch, "매입처", 268, 1, 320);
        txtCust.SetBounds(268, 23, 250, 24);
        txtCust.Font = _tbFont;
        txtCust.BorderStyle = BorderStyle.FixedSingle;
        txtCust.BackColor = Color.White;
        txtCust.ImeMode = ImeMode.Hangul;
        txtCode.SetBounds(518, 23, 70, 24);
        txtCode.Font = _tbFont;
        txtCode.BorderStyle = BorderStyle.FixedSingle;
        txtCode.ReadOnly = true;
        txtCode.BackColor = Color.FromArgb(245, 247, 252);
        txtCode.TabStop = false;
        txtCode.TextAlign = HorizontalAlignment.Left;
        pnlSearch.Controls.AddRange(new Control[] {
            txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode });

        // ────── dgv ──────
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("구분", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("2개월전", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("1개월전", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("당월", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("합계", 150, ContentAlignment.MiddleRight));
        // 그리드 텍스트 검정
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn gcol in dgv.Columns) gcol.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ────── ToolStrip Bottom ──────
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
        DateInputFormatter.Attach(txtYY, txtMM);
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Width is the measured text width plus 14 pixels of padding, at a fixed height of 20.
    /// </summary>
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    /// <summary>
    /// Fixed-width header at y = 1 over inputs at y = 23. Widths match the inputs below: year 48 +
    /// month 34 + calendar 34 = 116, and supplier name 250 + code 70 = 320.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    /// <summary>
    /// TabStop is off, so Tab moves from the month box straight to the department combo.
    /// </summary>
    private static void StyleCal(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 24);
        b.Text = "📅";
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.FlatStyle = FlatStyle.Flat;
        b.FlatAppearance.BorderSize = 0;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
    }

    /// <summary>
    /// Sets right alignment, but InitializeComponent then centers both the year and month boxes.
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
    /// Read-only grid with no added or deleted rows and full-row selection. Header visual styles
    /// are turned off so the dark header colors actually take effect. The row height comes from
    /// rowH, 26 here.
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
        // 그리드 셀 텍스트 굵게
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
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes MiddleLeft.
        DataGridViewContentAlignment a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // 아이콘 왼쪽 배치 + 가로 텍스트 + 폭 110
        b.Text = txt;
        // AutoSize is turned off so the fixed 110×32 size applies and every toolbar button has the
        // same width.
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

    private static Image Ic(string letter)
    {
        // Draws the letter centered in white on a new 20×20 ARGB bitmap, which starts transparent.
        // The caller keeps the bitmap; the graphics, font and format are disposed here.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var font = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, font, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Supplies the flat color table below to the professional renderer.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All three gradient stops and the border use the toolbar's background color, so the strip
        /// draws as one flat band.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    private ToolStrip? _tsMain;
    private ToolStripButton? _btnSearch;
    private ToolStripButton? _btnPrint;
    private ToolStripButton? _btnExcel;
    private ToolStripButton? _btnPrintSetup;
    private ToolStripButton? _btnClose;
    private Panel pnlSearch = null!;
    private TextBox? _txtYY;
    private TextBox? _txtMM;
    private Button? _btnCal;
    private ComboBox? _cboBuse;
    private TextBox? _txtCust;
    private TextBox? _txtCode;
    private DataGridView? _dgv;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;

    private ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain!;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
    }

    /// <summary>
    /// Synchronized accessors lock on the form instance. The setter detaches Click from any
    /// previous button and attaches it to the new one, so the handler follows whichever instance is
    /// assigned. The other button properties below work the same way.
    /// </summary>
    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // Both KeyDown and Enter move from the old box to the new one.
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= txtYY_KeyDown;
                _txtYY.Enter -= txt_Enter;
            }
            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += txtYY_KeyDown;
                _txtYY.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= txtMM_KeyDown;
                _txtMM.Enter -= txt_Enter;
            }
            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += txtMM_KeyDown;
                _txtMM.Enter += txt_Enter;
            }
        }
    }

    private Button btnCal
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnCal!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null) _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += btnCal_Click;
        }
    }

    private ComboBox cboBuse
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _cboBuse!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown;
            _cboBuse = value;
            if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown;
        }
    }

    private TextBox txtCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCust!;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // Three handlers move together: Enter navigation and lookup, Leave clearing the code,
            // and select-all on entry.
            if (_txtCust != null)
            {
                _txtCust.KeyDown -= txtCust_KeyDown;
                _txtCust.Leave -= txtCust_Leave;
                _txtCust.Enter -= txt_Enter;
            }
            _txtCust = value;
            if (_txtCust != null)
            {
                _txtCust.KeyDown += txtCust_KeyDown;
                _txtCust.Leave += txtCust_Leave;
                _txtCust.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtCode
    {
        // No events are hooked. Only the supplier lookup sets it, and leaving an empty supplier
        // box clears it.
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCode!;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _txtCode = value;
    }

    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv!;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value;
    }

    private class AggRow
    {
        public string custcd { get; set; } = null!;
        public string sangho { get; set; } = null!;
        public decimal? gw1 { get; set; }
        public decimal? gw2 { get; set; }
        public decimal? gw3 { get; set; }
        public decimal? mn1 { get; set; }
        public decimal? mn2 { get; set; }
        public decimal? mn3 { get; set; }
        public decimal? cd1 { get; set; }
        public decimal? cd2 { get; set; }
        public decimal? cd3 { get; set; }
        public decimal? bk1 { get; set; }
        public decimal? bk2 { get; set; }
        public decimal? bk3 { get; set; }
    }
}
