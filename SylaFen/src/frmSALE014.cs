/*
 * Builds a daily sales screen: the constructor builds all controls in code and hooks form events,
 * and Load then restores the saved window bounds, fills the weekday and branch combos and puts
 * today's date in the year, month and day boxes. A search, started by the toolbar, F6 or Enter in
 * the day box, checks the inputs, builds a query, lets the sales scope adjust or veto it, and
 * fetches rows from either the local database service or the API client. Rows fill the grid and
 * are summed into the total box and status bar. Print and Excel export hand the grid and a
 * condition caption from BuildCond to a shared report helper, and window size and position are
 * kept in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// 프로그램명 : 일일매출(frmSALE014)
/// ─────────────────────────────────────────────────────────────────
/// 일 단위 매출. 사용자가 연월일을 직접 입력.
/// 행 → 번호 / 코드 / 상호 / 매장전화 / 휴대폰 / 매출액
/// </summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmSALE014 : Form
{
    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the combos and dates are filled; RestoreSettings clamps
        // against the MinimumSize that InitializeComponent_Impl has already set.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    /// <summary>
    /// Built once per form, so every search and caption uses the same user scope.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    private readonly Color TbColorSearch = Color.FromArgb(0, 100, 180);
    private readonly Color TbColorPrint = Color.FromArgb(80, 90, 120);
    private readonly Color TbColorExcel = Color.FromArgb(0, 130, 80);
    private readonly Color TbColorPrintSetup = Color.FromArgb(80, 90, 120);
    private readonly Color TbColorClose = Color.FromArgb(180, 60, 60);

    public frmSALE014()
    {
        // The designer InitializeComponent is empty; InitializeComponent_Impl creates the
        // controls, and assigning them through the designer properties wires their Click, KeyDown
        // and Enter handlers.
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE014";
    /// <summary>
    /// Stays false until Shown, so Form_Resize ignores layout and SetBounds calls made during
    /// construction and Load.
    /// </summary>
    private bool _formShown;

    private void Form_Shown(object? sender, EventArgs e) => _formShown = true;
    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window reports minimized bounds, so saving then would overwrite the last
        // normal size and position.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE014");
    }
    private void Form_Resize(object? sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on, so these keys work whichever control has focus; returning true consumes
    /// the key so the focused control never sees it.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, Text, BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, Text, BuildCond()); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void LoadCombos()
    {
        cboWeek.Items.Clear();
        cboWeek.Items.AddRange(new object[] { "일", "월", "화", "수", "목", "금", "토" });
        // Items run Sunday to Saturday, the same order as DayOfWeek (Sunday = 0), so the enum
        // value is a valid index; on a Wednesday it selects index 3.
        cboWeek.SelectedIndex = (int)DateTime.Now.DayOfWeek;

        cboBuseCd.Items.Clear();
        // The blank first item means no branch filter, and it is added before the query so index 0
        // exists even when loading fails.
        cboBuseCd.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            const string sql = "SELECT DISTINCT car_030 FROM WJ030 " +
                               " WHERE saup_030 = @S AND ISNULL(car_030,'') <> '' " +
                               " ORDER BY car_030";
            // Only non-empty, distinct codes for the current business code are listed, sorted by
            // code.
            foreach (var s in conn.Query<string>(sql, new { S = AppGlobals.SaupCd }).AsList())
                cboBuseCd.Items.Add(s);
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE014.LoadCombos.Buse", ex); }
        // A database error is only logged, leaving just the blank item, so the search still runs
        // unfiltered.
        cboBuseCd.SelectedIndex = 0;
    }

    private void InitDateInputs()
    {
        DateTime today = DateTime.Now;
        txtYY.Text = today.ToString("yyyy");
        txtMM.Text = today.ToString("MM");
        txtDD.Text = today.ToString("dd");
    }

    private void ProSearch()
    {
        string yy = txtYY.Text.Trim();
        // Single-digit entries are zero-padded so ymd always has two-digit month and day parts: a
        // month typed as "7" becomes "07".
        string mm = txtMM.Text.Trim().PadLeft(2, '0');
        string dd = txtDD.Text.Trim().PadLeft(2, '0');

        // Only the year is checked here, and it must be exactly four digits that parse as an int.
        if (yy.Length != 4 || !int.TryParse(yy, out _))
        {
            MessageBox.Show("연도(YYYY)를 정확히 입력하여 주십시오.", Text);
            txtYY.Focus(); return;
        }
        string ymd = yy + mm + dd;

        int weekIdx = cboWeek.SelectedIndex;
        // Without a valid selection, today's weekday is used rather than passing an out-of-range
        // index.
        if (weekIdx < 0 || weekIdx > 6) weekIdx = (int)DateTime.Now.DayOfWeek;

        // An empty string becomes a null Car in the query below, which means all branches.
        string buseCd = cboBuseCd.Text.Trim();

        try
        {
            Cursor = Cursors.WaitCursor;
            // The grid and total are cleared before the scope check, so a vetoed search leaves
            // them empty; the finally block still restores the cursor.
            dgv.Rows.Clear();
            txtHapSale.Text = "";

            var q = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ymd = ymd,
                WeekIdx = weekIdx,
                Car = buseCd.Length > 0 ? buseCd : null,
            };
            // The scope may change the query or refuse it; on false this returns with the grid and
            // total empty.
            if (!Scope.Apply(q, this, Text)) return;

            IReadOnlyList<DailySaleRow> items;
            // The local database service is used when the API client is not logged in or the scope
            // carries a sacd value; otherwise the API call is waited on synchronously on the UI
            // thread.
            if (!QuatafenApiClient.Instance.IsLoggedIn || Scope.HasSacd)
                items = new SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetDailySales(q);
            else
                items = QuatafenApiClient.Instance.GetDailySalesAsync(q).GetAwaiter().GetResult();

            int idx = 0;
            decimal hap = 0m;
            foreach (DailySaleRow r in items)
            {
                idx++;
                decimal sale = r.sale;
                // Cells are added in the same order as the six columns from
                // InitializeComponent_Impl; null text fields become empty strings.
                dgv.Rows.Add(
                    idx,
                    (r.custcd_030 ?? "").Trim(),
                    (r.sangho_030 ?? "").Trim(),
                    (r.telno1_030 ?? "").Trim(),
                    (r.telno2_030 ?? "").Trim(),
                    sale == 0 ? "" : sale.ToString("N0"));
                hap += sale;
            }
            txtHapSale.Text = hap.ToString("N0");

            // AllowUserToAddRows is false, so Rows.Count equals the number of returned items, with
            // no extra new-row line.
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건  /  매출합계 {hap:N0}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE014.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Builds the caption used by print and Excel from the current, unpadded input text, followed
    /// by any text the scope appends.
    /// </summary>
    private string BuildCond()
    {
        string date = $"{txtYY.Text.Trim()}-{txtMM.Text.Trim()}-{txtDD.Text.Trim()}";
        // The selected weekday name, with the weekday suffix, appears in parentheses only when a
        // weekday is selected.
        string weekStr = cboWeek.SelectedIndex >= 0 ? "(" + cboWeek.Text + "요일)" : "";
        string buseStr = cboBuseCd.Text.Trim().Length > 0 ? "  사업장: " + cboBuseCd.Text.Trim() : "";
        return Scope.AppendTo($"[ 일자: {date} {weekStr}{buseStr} ]");
    }

    // ═════════════════════════════════════════════════════
    // 이벤트 핸들러
    // ═════════════════════════════════════════════════════
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, Text, BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, Text, BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // YYYY → MM → DD 자동 이동
    private void txtYY_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // Suppressing the key press keeps the Enter character out of the box and stops the default
        // beep.
        e.SuppressKeyPress = true;
        txtMM.Focus();
        txtMM.SelectAll();
    }
    private void txtMM_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        txtDD.Focus();
        txtDD.SelectAll();
    }
    private void txtDD_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter in the day box ends the entry sequence by running the same search as F6.
        ProSearch();
    }

    /// <summary>
    /// Shared Enter handler for all three date boxes.
    /// </summary>
    private void txtYY_Enter(object? sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke because a mouse click that gives focus would
        // otherwise set the caret after the Enter event and clear the selection.
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ─── 폼 크기 저장/복원 ──────────────────────
    private void SaveSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // CreateSubKey creates the key if it is missing; any registry error is swallowed, so a
            // failed save never interrupts closing or resizing.
            if (k == null) return;
            k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // With no saved key, the 1300 x 800 size set in InitializeComponent_Impl is kept.
            if (k == null) return;
            // Missing values fall back to these defaults; a value that is not a DWORD fails the
            // int cast, and the catch leaves the bounds unchanged.
            int w = (int)k.GetValue("FORM_WIDTH", 1300);
            int h = (int)k.GetValue("FORM_HEIGHT", 800);
            int left = (int)k.GetValue("FORM_LEFT", 60);
            int top = (int)k.GetValue("FORM_TOP", 60);
            // Stored sizes below the minimum are raised to it: a saved width of 900 becomes 1000.
            SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    private void InitializeComponent_Impl()
    {
        this.tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        btnDatePick = new Button();
        cboWeek = new ComboBox();
        cboBuseCd = new ComboBox();
        txtHapSale = new TextBox();

        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        Text = "일일매출";
        // This Tag matches the key that Form_FormClosed passes to RemoveMenuTab.
        Tag = "FRMSALE014";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1000, 700);
        // Needed so ProcessCmdKey shortcuts reach the form before the focused control.
        KeyPreview = true;
        Size = new Size(1300, 800);

        // ── 툴바 ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), TbColorSearch);
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), TbColorPrint);
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), TbColorExcel);
        // The print setup button uses the same printer icon as the print button.
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), TbColorPrintSetup);
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), TbColorClose);
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch,
            new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(),
            btnClose
        });

        // ── 조회 조건 패널 ──
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        SaleReportHelper.PlaceDateInline(pnlSearch, "매출일", 0, 1, 23,
            txtYY, txtMM, txtDD, btnDatePick);

        cboWeek.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "요일", 152, 1, 23,
            cboWeek, 134);

        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "사업장", 286, 1, 23,
            cboBuseCd, 134);

        // 매출합계 — 11pt
        txtHapSale.Font = new Font("굴림", 11, FontStyle.Bold);
        txtHapSale.ReadOnly = true;
        txtHapSale.BackColor = Color.FromArgb(255, 255, 220);
        txtHapSale.TextAlign = HorizontalAlignment.Right;
        txtHapSale.ForeColor = Color.FromArgb(190, 30, 30);
        txtHapSale.BorderStyle = BorderStyle.FixedSingle;
        SaleReportHelper.PlaceInfoInline(pnlSearch, "매출합계", 420, 1, 23,
            txtHapSale, 120);

        // ── DataGridView ──
        dgv.Dock = DockStyle.Fill;
        dgv.BackgroundColor = Color.White;
        dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect = false;
        dgv.ReadOnly = true;
        dgv.Font = new Font("굴림", 10, FontStyle.Bold);
        dgv.GridColor = Color.FromArgb(210, 215, 230);
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight = 28;
        dgv.RowTemplate.Height = 30;
        dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgv.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "No", Width = 50,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter } });
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "코드", Width = 90,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter } });
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "상호", Width = 280 });
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "매장전화", Width = 130 });
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "휴대폰", Width = 130 });
        dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "매출액", Width = 130,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });

        // ── 상태바 ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Form 컨트롤 추가 ──
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Runs after every date box exists and is placed on the panel.
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false);
        PerformLayout();
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Image img, Color bg)
    {
        btn.Text = txt; btn.Image = img; btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        btn.TextImageRelation = TextImageRelation.ImageBeforeText;
        btn.ImageAlign = ContentAlignment.MiddleLeft; btn.TextAlign = ContentAlignment.MiddleLeft;
        // AutoSize is off so every toolbar button keeps the fixed 110 x 36 size whatever its text.
        btn.AutoSize = false; btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10, FontStyle.Bold);
        btn.ForeColor = Color.White; btn.BackColor = bg;
    }

    /// <summary>
    /// Returns a new 16 x 16 white line icon that the caller keeps; "X" and any other kind fall to
    /// the default cross, and a null kind is treated as empty.
    /// </summary>
    private Image Ic(string kind)
    {
        Bitmap bmp = new(16, 16);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            using Pen p = new(Color.White, 2f);

            switch (kind ?? "")
            {
                case "S": // 搜索：放大镜图标 (圆 + 手柄)
                    g.DrawEllipse(p, 1, 1, 9, 9);
                    g.DrawLine(p, 9, 9, 14, 14);
                    break;
                case "P": // 打印：打印机机身图标
                    g.DrawRectangle(p, 3, 2, 9, 4);
                    g.DrawRectangle(p, 1, 6, 13, 6);
                    g.DrawRectangle(p, 4, 9, 7, 5);
                    break;
                default:  // 关闭/默认：X 叉号
                    g.DrawLine(p, 3, 3, 12, 12);
                    g.DrawLine(p, 12, 3, 3, 12);
                    break;
            }
        }
        return bmp;
    }
}
