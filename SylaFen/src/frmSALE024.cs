/*
 * Shows, for one chosen year and month, the sales, purchase, cost and profit amounts with a profit
 * rate for each middle category, plus a one-row totals grid below the toolbar. On load it restores
 * the window bounds from the current user's registry, fills the year and month boxes with today,
 * and loads the top-category filter combo from table WJ021. ProSearch checks the year and month,
 * builds a LedgerQuery, lets SalesScope adjust or cancel it, then fetches rows from the API client
 * or the local SalesService. It fills dgv one row at a time and adds the raw amounts into dgvHap.
 * Print and Excel export pass both grids and the period and condition text to GridReportHelper,
 * and the window bounds are saved on resize after Shown and on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

// 중분류현황 — 대분류·중분류별 매출/매입/원가/이익 현황 화면
[DesignerGenerated]
public class frmSALE024 : Form
{
    /// <summary>
    /// Per-user registry key where SaveSettings writes and RestoreSettings reads the four
    /// form-bound values.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE024";

    /// <summary>
    /// Created once per form. ProSearch uses it to restrict or cancel the query, and its HasSacd
    /// flag picks local aggregation. BuildCondStr uses it to extend the condition text for reports.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    /// <summary>
    /// Set only in Form_Shown. Form_Resize checks it, so resizes raised during construction and
    /// load, including the SetBounds call in RestoreSettings, do not overwrite the saved bounds.
    /// </summary>
    private bool _formShown = false;

    private IContainer? components;
    private Panel pnlSearch;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    public frmSALE024()
    {
        // InitializeComponent is empty, so InitializeComponent_Impl creates every control. The
        // handlers below depend on those controls existing.
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the inputs are filled. LoadSort1 queries the database again
        // each time the form loads.
        RestoreSettings();
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        LoadSort1();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // While minimized, Left, Top, Width and Height do not describe the normal window, so
        // saving is skipped. The tab is removed only when the MDI parent is a frmMain.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE024");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Skipped before the form is shown and while minimized, for the same reasons as in
        // Form_Load and Form_FormClosed.
        if (!_formShown || WindowState == FormWindowState.Minimized)
        {
            return;
        }

        SaveSettings();
    }

    /// <summary>
    /// Handles the function keys whichever control has focus. Returning true consumes the key. F9
    /// and F10 make the same calls as the Print and Excel buttons.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintSale024Report(this, dgv, dgvHap, "중분류현황", BuildPeriodStr(), BuildCondStr());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExportSale024(this, dgv, dgvHap, "중분류현황", BuildPeriodStr(), BuildCondStr());
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape:
                Close();
                return true;
        }

        // Every other key gets the default handling.
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // 대분류 WJ021 — 코드/명칭 한줄 병기 (중분류 필터)
    private void LoadSort1()
    {
        // The first item is an empty string meaning all categories. When it is chosen, CodeOf
        // returns "" and ProSearch sends a null Sort1. Each later item reads "code name", ordered
        // by name. Errors are logged and the combo keeps whatever was added before the failure.
        try
        {
            cboSort1.Items.Clear();
            cboSort1.Items.Add("");   // 전체
            using (Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection())
            {
                foreach (dynamic row in cn.Query("SELECT RTRIM(code_021) AS cd, RTRIM(name_021) AS nm FROM WJ021 ORDER BY name_021 ASC").AsList())
                {
                    cboSort1.Items.Add($"{row.cd} {row.nm}");
                }
            }

            cboSort1.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE024.LoadSort1", ex);
        }
    }

    // 콤보 항목 "코드 명칭" 에서 코드만 (명칭 안에 공백 포함 가능 → 첫 공백 앞까지)
    private static string CodeOf(ComboBox cbo)
    {
        // Reads the selected item, or the text when nothing is selected. It returns the part
        // before the first space, so "A01 Dry Goods" gives "A01". A string without a space,
        // including the empty "all" item, is returned whole.
        string s = (cbo.SelectedItem != null ? Convert.ToString(cbo.SelectedItem) : cbo.Text)?.Trim() ?? "";
        int i = s.IndexOf(' ');
        return (i > 0 ? s.Substring(0, i) : s).Trim();
    }

    // 콤보 항목 "코드 명칭" 에서 명칭만
    private static string NameOf2(ComboBox cbo)
    {
        // Returns the part after the first space, so "A01 Dry Goods" gives "Dry Goods". With no
        // space, as with the empty "all" item, it returns "".
        string s = (cbo.SelectedItem != null ? Convert.ToString(cbo.SelectedItem) : cbo.Text)?.Trim() ?? "";
        int i = s.IndexOf(' ');
        return (i > 0 ? s.Substring(i + 1) : "").Trim();
    }

    private void btnCal_Click(object? sender, EventArgs e)
    {
        // Month selection is handed to the shared picker, anchored at the calendar button and
        // given both input boxes.
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves focus from year to month to the combo. SuppressKeyPress keeps the Return
        // keystroke from reaching the text box.
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            txtMM.Focus();
            txtMM.SelectAll();
        }
    }

    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            cboSort1.Focus();
        }
        else if (e.KeyCode == Keys.F3)
        {
            txtYY.Focus();
            txtYY.SelectAll();
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        if (sender is TextBox tb)
        {
            // SelectAll is deferred with BeginInvoke so it runs after focus handling finishes. A
            // selection made directly in Enter can be reset by the mouse click that gave focus.
            BeginInvoke(new Action(() => tb.SelectAll()));
        }
    }

    private void ProSearch()
    {
        // Conversion.Val reads the leading numeric part: "2024" gives 2024, and empty text gives
        // 0, which fails the check below.
        int nYear = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int nMonth = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // The year has only a lower bound, while the month must be 1 to 12.
        if (nYear < 1900 || nMonth < 1 || nMonth > 12)
        {
            MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }

        // For example, year 2024 and month 3 give "202403".
        string ym = $"{nYear:0000}{nMonth:00}";

        // An empty code becomes a null Sort1 below, meaning no top-category filter.
        string sort1 = CodeOf(cboSort1);

        try
        {
            // The cursor is restored in finally on every exit path, including the early return
            // after Scope.Apply.
            Cursor = Cursors.WaitCursor;

            // 조회 후처리와 렌더를 묶어 계산한 뒤, 레이아웃 재계산과 다시 그리기를 한 번만 실행
            dgv.SuspendLayout();
            // Both grids are cleared before the query, so a cancelled scope or a failed fetch
            // leaves them empty or partly filled.
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();

            // Totals are added from the decimal values, not from the formatted cell strings, so no
            // rounding builds up.
            decimal hapSlAmt = 0, hapIbAmt = 0, hapWonAmt = 0, hapProAmt = 0;   // 중분류현황 합계

            LedgerQuery q = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ym = ym,
                SortLevel = 2,
                Sort1 = sort1.Length > 0 ? sort1 : null
            };
            // A false result cancels the search. The finally block still resumes layout and resets
            // the cursor.
            if (!Scope.Apply(q, this, Text))
            {
                return;
            }

            // API 로그인 시 서버 집계, 로그인하지 않았거나 sacd 관리자는 로컬 집계.
            IReadOnlyList<SortSumRow> rows = QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                ? QuatafenApiClient.Instance.GetSortSumAsync(q).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSortSum(q);
            // The API call is awaited synchronously with GetAwaiter().GetResult(), so this method
            // blocks until the rows arrive. Exceptions from either source reach the catch below.
            foreach (SortSumRow row in rows)
            {
                // A null amount counts as zero, both in its row and in the totals.
                decimal slAmt = row.slhap ?? 0;   // 매출금액
                decimal ibAmt = row.ibhap ?? 0;   // 매입금액
                decimal wonAmt = row.wonhap ?? 0; // 원가금액
                decimal proAmt = row.prohap ?? 0; // 이익금액

                // The row rate is profit over sales times 100, rounded to two places. Profit 250
                // on sales 1000 gives 25.00, shown as "25". Zero sales gives 0 rather than a
                // decimal divide-by-zero exception.
                decimal sLRate = slAmt != 0m ? Math.Round(proAmt / slAmt * 100m, 2) : 0m;

                // Values must follow the seven-column order built in InitializeComponent_Impl.
                // "#,##0.##" shows 1234567.5 as "1,234,567.5" and 0 as "0".
                dgv.Rows.Add(row.nm ?? "", row.nm1 ?? "",
                    slAmt.ToString("#,##0.##"), ibAmt.ToString("#,##0.##"),
                    wonAmt.ToString("#,##0.##"), proAmt.ToString("#,##0.##"), sLRate.ToString("0.##"));

                hapSlAmt += slAmt;
                hapIbAmt += ibAmt;
                hapWonAmt += wonAmt;
                hapProAmt += proAmt;
            }

            // The total rate comes from the summed amounts, not from the average of the row rates.
            // Rows (sales 1000, profit 100) and (sales 3000, profit 900) give 1000 / 4000 * 100 =
            // 25, not 20. The rate is not rounded here; "0.##" rounds it only for display.
            decimal hapSLRate = hapSlAmt != 0m ? hapProAmt / hapSlAmt * 100m : 0m; // 합계 이익율 = 합계 이익 / 합계 매출 * 100

            // These five values match the five dgvHap columns.
            dgvHap.Rows.Add(hapSlAmt.ToString("#,##0.##"), hapIbAmt.ToString("#,##0.##"),
                hapWonAmt.ToString("#,##0.##"), hapProAmt.ToString("#,##0.##"), hapSLRate.ToString("0.##"));

            // dgvHap was cleared above and holds only this row, so Rows[Count - 1] and Rows[0] are
            // the same totals row.
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
            DataGridViewCellStyle hapStyle = dgvHap.Rows[0].DefaultCellStyle;
            hapStyle.BackColor = Color.FromArgb(232, 236, 246);
            hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            // dgv.Rows.Count counts only data rows, because ConfigGrid turns off the new-row
            // placeholder.
            lblStatus.Text = $"  조회 완료 — {nYear:0000}-{nMonth:00}   중분류 {dgv.Rows.Count:#,##0}건   매출합 {hapSlAmt:#,##0}   이익합 {hapProAmt:#,##0}";
        }
        catch (Exception ex)
        {
            // The error is logged and shown. Rows added before the failure stay in dgv, and dgvHap
            // stays empty.
            ErrorLogger.Log("frmSALE024.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs after the early return as well, so SuspendLayout is always paired with
            // ResumeLayout.
            dgvHap.ResumeLayout();
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // GridReportHelper 인쇄/엑셀용 기간·조건 문구
    private string BuildPeriodStr() => txtYY.Text + "-" + txtMM.Text;

    /// <summary>
    /// Uses the name part of the current combo item, or the label for all when it is empty, and
    /// lets Scope append its own condition. It reads the controls when the report is made, not when
    /// the search was run.
    /// </summary>
    private string BuildCondStr()
    {
        string sort1Nm = NameOf2(cboSort1);
        return Scope.AppendTo(sort1Nm.Length > 0 ? "대분류 : " + sort1Nm : "대분류 : 전체");
    }

    private void btnSearch_Click(object? sender, EventArgs e)
    {
        ProSearch();
    }

    /// <summary>
    /// The same call as F9 in ProcessCmdKey.
    /// </summary>
    private void btnPrint_Click(object? sender, EventArgs e)
    {
        GridReportHelper.PrintSale024Report(this, dgv, dgvHap, "중분류현황", BuildPeriodStr(), BuildCondStr());
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        // The same call as F10 in ProcessCmdKey.
        GridReportHelper.ExcelExportSale024(this, dgv, dgvHap, "중분류현황", BuildPeriodStr(), BuildCondStr());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object? sender, EventArgs e)
    {
        Close();
    }

    // 폼 위치/크기만 저장
    private void SaveSettings()
    {
        // CreateSubKey opens the key or creates it. Each value is stored as a DWORD. Any registry
        // exception is swallowed, so a failed save never interrupts resizing or closing.
        try
        {
            using Microsoft.Win32.RegistryKey? key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null)
            {
                return;
            }

            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch
        {
        }
    }

    private void RestoreSettings()
    {
        try
        {
            using Microsoft.Win32.RegistryKey? key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // When the key is missing, the 1040 x 760 size set in InitializeComponent_Impl stays.
            // Missing values fall back to the defaults given.
            if (key == null)
            {
                return;
            }

            // Saved sizes are raised to MinimumSize. A stored width of 800 becomes 960, and a
            // stored height of 500 becomes 620. Left and Top are used as stored.
            int formW = Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1040)), MinimumSize.Width);
            int formH = Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height);
            SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(key.GetValue("FORM_TOP", 60)), formW, formH);
        }
        catch
        {
        }
    }

    // ============================================================
    // UI 빌드
    // ============================================================

    private static readonly Font _lblFont = new Font("굴림", 9.0F, FontStyle.Bold);
    /// <summary>
    /// Static fonts shared by every instance of this form, used for header labels, the number boxes
    /// and the combo.
    /// </summary>
    private static readonly Font _tbFont = new Font("굴림", 10.0F, FontStyle.Bold);

    /// <summary>
    /// Assigning each control through its wrapper property below also attaches that control's event
    /// handlers. This is why the assignment runs before any other setup.
    /// </summary>
    private void InitializeComponent_Impl()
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
        cboSort1 = new ComboBox();
        dgvHap = new DataGridView();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // Layout stays suspended until all controls are added, then runs once at the end.
        SuspendLayout();

        // Form
        Text = "중분류현황";
        // This tag is the same string Form_FormClosed passes to RemoveMenuTab.
        Tag = "FRMSALE024";
        BackColor = Color.FromArgb(240, 242, 248);
        // Scaling is off, so the pixel positions and sizes below are used exactly as written.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(960, 620);
        // KeyPreview lets the form see keys first, alongside the ProcessCmdKey override.
        KeyPreview = true;
        Size = new Size(1040, 760);

        // ---- Toolbar ----
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        // Each button gets a 20 x 20 letter icon from Ic, matching ImageScalingSize.
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange([btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
            new ToolStripSeparator(), btnPrintSetup, btnClose]);

        // ---- Search Panel (회색 배경) ----
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // The header label sits above the year, month and calendar button group, which spans x 2
        // to 118.
        AddHdr(pnlSearch, "년월", 2, 1, 118);

        // The arguments to StyleNum are x, width, then y, which differs from the x, y order in
        // AddHdr.
        StyleNum(txtYY, 2, 48, 23);
        StyleNum(txtMM, 50, 34, 23);
        // StyleNum right-aligns the text, and these lines change it to centered.
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;

        btnCal.SetBounds(84, 23, 34, 24);
        btnCal.Text = "📅";
        btnCal.Font = new Font("Segoe UI Symbol", 10.0F);
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;

        AddHdr(pnlSearch, "대분류", 120, 1, 150);
        cboSort1.SetBounds(120, 23, 150, 24);
        // DropDownList blocks typing, so the combo text is always one of the items LoadSort1
        // loaded.
        cboSort1.DropDownStyle = ComboBoxStyle.DropDownList;
        cboSort1.Font = _tbFont;
        cboSort1.FlatStyle = FlatStyle.Flat;

        pnlSearch.Controls.AddRange([txtYY, txtMM, btnCal, cboSort1]);

        // ---- DataGridView 합계 (간이) ----
        ConfigGrid(dgvHap, 28);
        dgvHap.Dock = DockStyle.Top;
        dgvHap.Height = 60;
        dgvHap.ScrollBars = ScrollBars.None;

        dgvHap.Columns.Add(NewCol("매출", 175, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매입", 175, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("원가", 175, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익", 175, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익율", 110, ContentAlignment.MiddleRight));

        dgvHap.DefaultCellStyle.ForeColor = Color.Black;

        // Sorting is turned off so the totals grid keeps its single row as built.
        foreach (DataGridViewColumn col in dgvHap.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        // ---- DataGridView (메인 7 컬럼) ----
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;

        dgv.Columns.Add(NewCol("대분류", 140, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("중분류", 140, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("매출", 140, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입", 140, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("원가", 140, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익", 140, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율", 100, ContentAlignment.MiddleRight));

        dgv.DefaultCellStyle.ForeColor = Color.Black;

        // Sorting is turned off, so rows stay in the order the data source returned them.
        foreach (DataGridViewColumn col in dgv.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        // ---- StatusBar ----
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10.0F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ---- Z-order: Fill first, then Top controls top-to-bottom, ToolStrip last ----
        Controls.Add(dgv);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 년월 입력 자동 포맷
        DateInputFormatter.Attach(txtYY, txtMM, null);

        // Resumes without an immediate layout, then runs a single PerformLayout.
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Adds a fixed 22-pixel-high centered header label at (x, y) with width w to parent.
    /// </summary>
    private static void AddHdr(Control parent, string text, int x, int y, int w)
    {
        Label lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Places a number box 24 pixels high and applies the shared bold font, single border and right
    /// alignment.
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
    /// Makes a grid read-only, with single full-row selection and no user-added or deleted rows.
    /// Turning off EnableHeadersVisualStyles lets the custom header colors take effect. rowH sets
    /// the data row height, and the header height is fixed at 28.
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
        g.Font = new Font("굴림", 10.0F, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;

        DataGridViewCellStyle? hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// Maps the three ContentAlignment values used here to their grid equivalents. Any other value
    /// falls back to MiddleLeft. Each column's cells are also set to black text.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment a = align switch
        {
            ContentAlignment.MiddleLeft => DataGridViewContentAlignment.MiddleLeft,
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
        return col;
    }

    /// <summary>
    /// Fixes toolbar buttons at 110 x 32 by turning off AutoSize, with the icon on the left and the
    /// text on the right.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new System.Drawing.Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10.0F, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws a white letter centered in a new 20 x 20 bitmap. The Graphics, Font and StringFormat
    /// are disposed here, and the bitmap is returned to the caller.
    /// </summary>
    private static Image Ic(string letter)
    {
        Bitmap bmp = new Bitmap(20, 20);
        using Graphics g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using Font f = new Font("굴림", 10.0F, FontStyle.Bold);
        using StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// A professional renderer driven by the solid color table below.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// Giving the same color to the gradient begin, middle and end and to the border paints the
    /// toolbar as one flat color.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    /// <summary>
    /// The wrapper properties below lock on the instance through MethodImplOptions.Synchronized.
    /// The toolbar needs no handlers, so its setter only stores the value.
    /// </summary>
    private ToolStrip? _tsMain;
    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    private ToolStripButton? _btnSearch;
    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Setters with handlers detach them from the old control before storing the new one
            // and attaching them again. Replacing a control therefore moves its events instead of
            // doubling them.
            if (_btnSearch != null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }

    private ToolStripButton? _btnPrint;
    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
            {
                _btnPrint.Click -= btnPrint_Click;
            }

            _btnPrint = value;
            if (_btnPrint != null)
            {
                _btnPrint.Click += btnPrint_Click;
            }
        }
    }

    private ToolStripButton? _btnExcel;
    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }

            _btnExcel = value;
            if (_btnExcel != null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }

    private ToolStripButton? _btnPrintSetup;
    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            }

            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
    }

    private ToolStripButton? _btnClose;
    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnClose;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }

    private TextBox? _txtYY;
    private TextBox txtYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null)
            {
                // The year box shares txt_Enter with the month box, and each has its own KeyDown
                // handler.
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

    private TextBox? _txtMM;
    private TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

    private Button? _btnCal;
    private Button btnCal
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnCal;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null)
            {
                _btnCal.Click -= btnCal_Click;
            }

            _btnCal = value;
            if (_btnCal != null)
            {
                _btnCal.Click += btnCal_Click;
            }
        }
    }

    /// <summary>
    /// The combo has no handlers. A new filter takes effect only on F6 or the Search button.
    /// </summary>
    private ComboBox? _cboSort1;
    private ComboBox cboSort1
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboSort1;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboSort1 = value;
    }

    private DataGridView? _dgvHap;
    /// <summary>
    /// The totals grid and main grid have no handlers. ProSearch fills them and the report helpers
    /// read them.
    /// </summary>
    private DataGridView dgvHap
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgvHap;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgvHap = value;
    }

    private DataGridView? _dgv;
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgv;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // The base Dispose also disposes the child controls in Controls. This class never
            // assigns components, so this branch only covers a container set elsewhere.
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
    /// Left empty; InitializeComponent_Impl builds the whole form.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }
}
