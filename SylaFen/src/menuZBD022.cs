/*
 * Shows the current user's rows from menu022, joined to menu020 for program names, in a grid where
 * only the order column can be edited, and writes every grid row back on save. The first search
 * runs when the form is first shown, and F6 or the toolbar runs it again. Saving updates each
 * row's menuseq by its five key columns, inserts the row when no update matched, then reloads.
 * Window position and size are kept under a per-user registry key: restored on Load, saved on
 * resize once shown, and saved on close. Button fields sit behind properties whose setters move
 * the Click handler to the newly assigned button.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Contracts;

namespace SylaFen {

[DesignerGenerated]
public class menuZBD022 : Form {
    // ============================================================
    //  상수 / 레지스트리
    // ============================================================
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\menuZBD022";

    // ============================================================
    //  생성자 / 초기화
    // ============================================================
    public menuZBD022() {
        // InitializeComponent is empty; InitializeComponent_Impl builds every control, so it must
        // run before the event hookups below can fire.
        InitializeComponent();
        InitializeComponent_Impl();
        // Load restores the saved bounds before the window appears; Shown then marks the form as
        // shown and runs the first search.
        this.Load       += Form_Load;
        this.Shown      += Form_Shown;
        this.FormClosed += Form_FormClosed;
        this.Resize     += Form_Resize;
    }

    /// <summary>
    /// Stays false until the first Shown event, so Form_Resize writes nothing to the registry
    /// during load, including the resize caused by SetBounds in RestoreSettings.
    /// </summary>
    private bool _formShown;

    private void Form_Load(object sender, EventArgs e) { RestoreSettings(); }
    private void Form_Shown(object sender, EventArgs e) {
        _formShown = true;
        ProSearch();
    }
    private void Form_FormClosed(object sender, FormClosedEventArgs e) {
        // A minimized window's bounds are not saved, so the last normal size and position stay
        // stored.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("menuZBD022");
    }
    private void Form_Resize(object sender, EventArgs e) {
        // Saves on every resize after the first show, unless the window is being minimized.
        if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ============================================================
    //  단축키
    // ============================================================
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
        // Returning true consumes the key, so the grid never receives these shortcuts. F8 asks for
        // confirmation exactly as btnSave_Click does.
        switch (keyData) {
            case Keys.F6:                 ProSearch();                                             return true;
            case Keys.F8: if (MessageBox.Show("저장 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes) ProSave(); return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, Text, "");
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, Text, "", "");
                return true;
            case Keys.Escape:                                                                      Close();                                                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ============================================================
    //  조회  (Pro_Search)
    // ============================================================
    private void ProSearch() {
        try {
            // The grid is cleared before the query, so if the query throws, the grid is left empty
            // and the status label keeps its old text.
            dgv.Rows.Clear();
            using (var conn = DbHelper.GetMainConnection()) {
                // When AppGlobals.IsQuatafen is set, the menu021 EXISTS filter is dropped and
                // every menu022 row for the user that passes MenuUse.Cond is listed. Otherwise a
                // row must also exist in menu021.
                var rows = conn.Query<Row022>(
                    "SELECT a.saupgb, a.empcd, a.funcgb, a.unitgb, a.progid, b.prognm, a.menuseq " +
                    "  FROM menu022 a INNER JOIN menu020 b " +
                    "    ON a.funcgb=b.funcgb AND a.unitgb=b.unitgb AND a.progid=b.progid" +
                    " WHERE a.saupgb=@S AND a.empcd=@E AND " + MenuUse.Cond("b") + " " +
                    (AppGlobals.IsQuatafen ? "" :
                     "   AND EXISTS (SELECT 1 FROM menu021 r WHERE r.saupgb=a.saupgb AND r.empcd=a.empcd AND r.funcgb=a.funcgb AND r.unitgb=a.unitgb AND r.progid=a.progid) ") +
                    " ORDER BY a.menuseq",
                    new { S = AppGlobals.SaupCd, E = AppGlobals.EmpCd });
                // The values are added in the same order as the seven columns built in
                // InitializeComponent_Impl; ProSave reads them back by index 0–6, and column 5
                // (prognm) is for display only.
                foreach (var r in rows)
                    dgv.Rows.Add(r.saupgb, r.empcd, r.funcgb, r.unitgb, r.progid, r.prognm, r.menuseq);
            }
            // Formats the row count with thousands separators; for example, 1234 rows shows
            // "1,234" and an empty result shows "0".
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
        } catch (Exception ex) {
            // Failures are logged under this method's name and shown to the user; nothing is
            // rethrown.
            ErrorLogger.Log("menuZBD022.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
    }

    // ============================================================
    //  저장  (Pro_Save) — 전체 행 UPDATE
    // ============================================================
    private void ProSave() {
        // Commits any cell still in edit mode, so a freshly typed order value is in Cells[6]
        // before the loop reads it.
        dgv.EndEdit();
        try {
            Cursor = Cursors.WaitCursor;
            using (var conn = DbHelper.GetMainConnection()) {
                foreach (DataGridViewRow row in dgv.Rows) {
                    // Empty key cells fall back to the signed-in user's workplace and employee
                    // code; the other key parts fall back to "".
                    string saupgb = row.Cells[0].Value?.ToString() ?? AppGlobals.SaupCd;
                    string empcd  = row.Cells[1].Value?.ToString() ?? AppGlobals.EmpCd;
                    string funcgb = row.Cells[2].Value?.ToString() ?? "";
                    string unitgb = row.Cells[3].Value?.ToString() ?? "";
                    string progid = row.Cells[4].Value?.ToString() ?? "";
                    int menuseq   = 0;
                    // A non-numeric order such as "abc" makes TryParse fail and leave menuseq at
                    // 0, so that row is saved with order 0.
                    int.TryParse(row.Cells[6].Value?.ToString() ?? "0", out menuseq);
                    // Every grid row is written with its own statement and no transaction. If a
                    // row throws, the rows already written stay committed, the catch runs, and the
                    // grid is not reloaded.
                    int affected = conn.Execute(
                        "UPDATE menu022 SET menuseq=@SQ " +
                        " WHERE saupgb=@S AND empcd=@E AND funcgb=@F AND unitgb=@U AND progid=@P",
                        new { SQ = menuseq, S = saupgb, E = empcd, F = funcgb, U = unitgb, P = progid });
                    // 없으면 INSERT
                    if (affected == 0 && progid.Length > 0) {
                        // Runs only when the UPDATE matched no row and progid is non-empty.
                        // lstempcd is set to the same employee code as the key, and lstdate to the
                        // server's current time.
                        conn.Execute(
                            "INSERT INTO menu022 (saupgb, empcd, funcgb, unitgb, progid, menuseq, lstempcd, lstdate) " +
                            "VALUES (@S, @E, @F, @U, @P, @SQ, @E, getdate())",
                            new { S = saupgb, E = empcd, F = funcgb, U = unitgb, P = progid, SQ = menuseq });
                    }
                }
            }
            MessageBox.Show("저장 완료.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Reloading re-sorts the grid by the order values just saved.
            ProSearch();
        } catch (Exception ex) {
            ErrorLogger.Log("menuZBD022.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
        } finally { Cursor = Cursors.Default; }
    }

    // ============================================================
    //  이벤트
    // ============================================================
    private class Row022 { public string saupgb { get; set; } public string empcd { get; set; } public string funcgb { get; set; } public string unitgb { get; set; } public string progid { get; set; } public string prognm { get; set; } public int menuseq { get; set; } }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    /// <summary>
    /// Asks the same Yes/No question as the F8 shortcut before saving.
    /// </summary>
    private void btnSave_Click(object sender, EventArgs e) { if (MessageBox.Show("저장 하겠습니까?","확인",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes) ProSave(); }
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, Text, "");
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, Text, "", "");
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e)  => Close();

    // ============================================================
    //  설정 저장/복원
    // ============================================================
    private void SaveSettings() {
        try {
            // CreateSubKey opens the key, or creates it on first save. All registry errors are
            // swallowed, so a failed save never interrupts a resize or close.
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            // The four bounds are stored as DWORD values that RestoreSettings reads back.
            k.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        } catch { }
    }

    private void RestoreSettings() {
        try {
            // Before the first save the key does not exist, so the form keeps its designer size of
            // 1300x800.
            using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            // The fallback values apply only when the key exists but a single value is missing.
            int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1000));
            int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT",  600));
            int l = Conversions.ToInteger(k.GetValue("FORM_LEFT",     60));
            int t = Conversions.ToInteger(k.GetValue("FORM_TOP",      60));
            // Width and height are clamped to MinimumSize, so the fallback 1000x600 becomes
            // 1300x800. Left and top are applied unchanged.
            this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width),
                                 Math.Max(h, this.MinimumSize.Height));
        } catch { }
    }

    // ============================================================
    //  Form Designer
    // ============================================================
    [DebuggerStepThrough()]
    private void InitializeComponent() { }

    // ── 컨트롤 변수 ───────────────────────────────────────
    private IContainer      components;
    /// <summary>
    /// Backing fields; code reaches them through the wrapper properties below, which wire up the
    /// Click handlers.
    /// </summary>
    private ToolStrip       _tsMain;
    private ToolStripButton _btnSearch, _btnSave, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
    private DataGridView    _dgv;
    private StatusStrip     stBar;
    private ToolStripStatusLabel lblStatus;

    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing) {
        // The finally makes base.Dispose run even if disposing the components container throws.
        try { if (disposing && components != null) components.Dispose(); } finally { base.Dispose(disposing); }
    }

    // ── 컨트롤 이벤트 래퍼 ─────────────────────────────────
    private ToolStrip tsMain {
        // Synchronized locks on the form instance for each accessor call.
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._tsMain; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { this._tsMain = value; }
    }
    /// <summary>
    /// Assigning a button first detaches btnSearch_Click from the old button, then attaches it to
    /// the new one, so one button never gets two handlers and a replaced button keeps no handler.
    /// </summary>
    private ToolStripButton btnSearch {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._btnSearch; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (this._btnSearch != null) this._btnSearch.Click -= new EventHandler(this.btnSearch_Click);
            this._btnSearch = value;
            if (this._btnSearch != null) this._btnSearch.Click += new EventHandler(this.btnSearch_Click);
        }
    }
    /// <summary>
    /// Same handler-moving pattern as btnSearch, for btnSave_Click.
    /// </summary>
    private ToolStripButton btnSave {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._btnSave; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (this._btnSave != null) this._btnSave.Click -= new EventHandler(this.btnSave_Click);
            this._btnSave = value;
            if (this._btnSave != null) this._btnSave.Click += new EventHandler(this.btnSave_Click);
        }
    }
    /// <summary>
    /// Same handler-moving pattern, for btnPrint_Click.
    /// </summary>
    private ToolStripButton btnPrint {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._btnPrint; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (this._btnPrint != null) this._btnPrint.Click -= new EventHandler(this.btnPrint_Click);
            this._btnPrint = value;
            if (this._btnPrint != null) this._btnPrint.Click += new EventHandler(this.btnPrint_Click);
        }
    }
    /// <summary>
    /// Same handler-moving pattern, for btnExcel_Click.
    /// </summary>
    private ToolStripButton btnExcel {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._btnExcel; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (this._btnExcel != null) this._btnExcel.Click -= new EventHandler(this.btnExcel_Click);
            this._btnExcel = value;
            if (this._btnExcel != null) this._btnExcel.Click += new EventHandler(this.btnExcel_Click);
        }
    }
    /// <summary>
    /// Same handler-moving pattern, for btnPrintSetup_Click.
    /// </summary>
    private ToolStripButton btnPrintSetup {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._btnPrintSetup; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (this._btnPrintSetup != null) this._btnPrintSetup.Click -= new EventHandler(this.btnPrintSetup_Click);
            this._btnPrintSetup = value;
            if (this._btnPrintSetup != null) this._btnPrintSetup.Click += new EventHandler(this.btnPrintSetup_Click);
        }
    }
    /// <summary>
    /// Same handler-moving pattern, for btnClose_Click.
    /// </summary>
    private ToolStripButton btnClose {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._btnClose; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set {
            if (this._btnClose != null) this._btnClose.Click -= new EventHandler(this.btnClose_Click);
            this._btnClose = value;
            if (this._btnClose != null) this._btnClose.Click += new EventHandler(this.btnClose_Click);
        }
    }
    /// <summary>
    /// The grid is assigned directly with no handlers; its editing and saving go through ProSave.
    /// </summary>
    private DataGridView dgv {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return this._dgv; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { this._dgv = value; }
    }
    #region 툴바 아이콘 (GDI+)
    /// <summary>
    /// Each icon is drawn in white on a new transparent 16x16 bitmap. The Graphics object is
    /// disposed at the end of the method, and the caller owns the returned bitmap. This one draws a
    /// 9-pixel circle with a handle running to the lower-right corner.
    /// </summary>
    private Image DrawIcon_Search() {
        var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using var p = new Pen(Color.White, 2);
        g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14); return bmp;
    }
    /// <summary>
    /// Draws an outlined square with a small tab at the top and a rectangle near the bottom.
    /// </summary>
    private Image DrawIcon_Save() {
        var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using var p = new Pen(Color.White, 1.5f);
        g.DrawRectangle(p, 2, 2, 11, 11);
        g.DrawLine(p, 5, 2, 5, 6); g.DrawLine(p, 10, 2, 10, 6);
        g.DrawLine(p, 5, 6, 10, 6);
        g.DrawRectangle(p, 4, 9, 7, 4); return bmp;
    }
    /// <summary>
    /// Draws a stack of three rectangles; the print-setup button reuses this image as well.
    /// </summary>
    private Image DrawIcon_Print() {
        var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using var p = new Pen(Color.White, 1.5f);
        g.DrawRectangle(p, 3, 2, 9, 4);
        g.DrawRectangle(p, 1, 6, 13, 6);
        g.DrawRectangle(p, 4, 9, 7, 5); return bmp;
    }
    /// <summary>
    /// Draws the same diagonal X as DrawIcon_Close.
    /// </summary>
    private Image DrawIcon_Excel() {
        var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using var p = new Pen(Color.White, 2);
        g.DrawLine(p, 3,3,12,12); g.DrawLine(p, 12,3,3,12); return bmp;
    }
    private Image DrawIcon_Close() {
        var bmp = new Bitmap(16, 16); using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using var p = new Pen(Color.White, 2);
        g.DrawLine(p, 3,3,12,12); g.DrawLine(p, 12,3,3,12); return bmp;
    }
    #endregion

    /// <summary>
    /// Every control is created through its property, so the button Click handlers are attached at
    /// this point. Layout is suspended until all properties are set.
    /// </summary>
    private void InitializeComponent_Impl() {
        this.tsMain      = new ToolStrip();
        this.btnSearch   = new ToolStripButton();
        this.btnSave     = new ToolStripButton();
        this.btnPrint    = new ToolStripButton();
        this.btnExcel    = new ToolStripButton();
        this.btnPrintSetup = new ToolStripButton();
        this.btnClose    = new ToolStripButton();
        this.dgv         = new DataGridView();
        this.stBar       = new StatusStrip();
        this.lblStatus   = new ToolStripStatusLabel();
        this.SuspendLayout();

        this.Text        = "나의메뉴순서";
        this.Tag         = "menuZBD022";
        this.BackColor   = Color.FromArgb(240, 242, 248);
        this.AutoScaleMode = AutoScaleMode.None;
        // MinimumSize equals the starting size, so the window can never be made smaller than
        // 1300x800, whether by the user or by RestoreSettings.
        this.MinimumSize = new Size(1300, 800);
        this.KeyPreview  = true;
        this.Size        = new Size(1300, 800);

        // ToolStrip
        tsMain.BackColor  = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle  = ToolStripGripStyle.Hidden;
        // The 16x16 icons are scaled up to 20x20 when drawn.
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer    = new DarkRenderer();
        ToolBarHelper.SetTsBtn(btnSearch,   "조회(F6)",  DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnSave,     "저장(F8)",  DrawIcon_Save(),   ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnPrint,    "인쇄(F9)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,    "엑셀(F10)", DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,    "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(), btnSave, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
        });

        // Grid
        dgv.Dock                      = DockStyle.Fill;
        dgv.BackgroundColor           = Color.White;
        dgv.BorderStyle               = BorderStyle.None;
        dgv.RowHeadersVisible         = false;
        // Users cannot add or remove rows, so a save only touches the rows that the last search
        // loaded.
        dgv.AllowUserToAddRows        = false;
        dgv.AllowUserToDeleteRows     = false;
        dgv.SelectionMode             = DataGridViewSelectionMode.CellSelect;
        dgv.Font                      = new Font("굴림", 10f, FontStyle.Bold);
        dgv.GridColor                 = Color.FromArgb(210, 215, 230);
        dgv.AutoSizeColumnsMode       = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight       = 28;
        dgv.RowTemplate.Height        = 24;
        var hs     = dgv.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        // Only the last column, the order column, is editable. Indexes 0–6 here must stay aligned
        // with Rows.Add in ProSearch and the Cells indexes in ProSave.
        dgv.Columns.AddRange(
            ColTxt("사업장", 60, true), ColTxt("사원코드", 80, true), ColTxt("업무", 50, true),
            ColTxt("단위", 50, true), ColTxt("프로그램ID", 100, true), ColTxt("프로그램명", 260, true),
            ColTxt("순서", 80, false)
        );
        // Right-aligns the numeric order values.
        dgv.Columns[6].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

        // StatusBar
        stBar.BackColor   = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        // Spring makes the label take up the status strip's remaining width.
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The grid is added first, giving it the front z-order. Docking places the tool strip at
        // the top and the status strip at the bottom first, and the Fill grid then takes the space
        // left between them.
        Controls.Add(dgv);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        // ResumeLayout(false) followed by PerformLayout applies a single layout pass after all the
        // controls have been added.
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Columns are not sortable, so the rows keep the menuseq order from the query. Each cell has 4
    /// pixels of padding on the left and right.
    /// </summary>
    private static DataGridViewTextBoxColumn ColTxt(string header, int width, bool ro) => new DataGridViewTextBoxColumn {
        HeaderText = header, ReadOnly = ro, SortMode = DataGridViewColumnSortMode.NotSortable,
        Width = width, MinimumWidth = 30, AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
        DefaultCellStyle = new DataGridViewCellStyle { Padding = new Padding(4, 0, 4, 0) }
    };
}
}
