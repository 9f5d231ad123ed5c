/*
 * A Windows Forms report window totals sales, returns, collections, discounts, outstanding
 * balance, cost and profit per sales team over a date range typed into six year/month/day boxes. A
 * search runs one query for the team list, then one aggregate query per team. Each team's figures
 * fill the detail grid, and their sums fill the single-row total grid above it. Print and Excel
 * export take the detail grid plus a condition line built from the same boxes. The window's
 * position and size are kept in a per-user registry key, saved on resize and close and restored on
 * load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;
using Dapper;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmTEAM02 : Form
{
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER where SaveSettings writes the window bounds and
    /// RestoreSettings reads them back.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTEAM02";
    /// <summary>
    /// Stays false until the Shown event. Form_Resize checks it so that the SetBounds call made by
    /// RestoreSettings during Load does not write the bounds straight back to the registry.
    /// </summary>
    private bool _formShown;

    public frmTEAM02()
    {
        // InitializeComponent is empty, so all controls are built in InitializeComponent_Impl. The
        // form-level events are attached after the controls exist.
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // UI ================================================
    private System.Windows.Forms.ToolStrip tsMain;
    private System.Windows.Forms.ToolStripButton btnSearch;
    private System.Windows.Forms.ToolStripButton btnPrint;
    private System.Windows.Forms.ToolStripButton btnExcel;
    private System.Windows.Forms.ToolStripButton btnPrintSetup;
    private System.Windows.Forms.ToolStripButton btnClose;
    private System.Windows.Forms.Panel pnlSearch;
    private System.Windows.Forms.TextBox txtStYY;
    private System.Windows.Forms.TextBox txtStMM;
    private System.Windows.Forms.TextBox txtStDD;
    private System.Windows.Forms.TextBox txtEdYY;
    private System.Windows.Forms.TextBox txtEdMM;
    private System.Windows.Forms.TextBox txtEdDD;
    private Button btnStPick;
    private Button btnEdPick;
    private DataGridView dgvHap;
    private DataGridView dgv;
    private System.Windows.Forms.StatusStrip stBar;
    private System.Windows.Forms.ToolStripStatusLabel lblStatus;
    private System.ComponentModel.IContainer components;

    [global::System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        // Disposes only the components container. The controls themselves are disposed by the base
        // Form through its Controls collection.
        try { if (disposing && components != null) components.Dispose(); } finally { base.Dispose(disposing); }
    }

    [global::System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// Builds the toolbar, the date panel, the two grids and the status bar, and wires their
    /// events. SuspendLayout and ResumeLayout bracket the property setting so docking is computed
    /// once at the end.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        this.tsMain = new System.Windows.Forms.ToolStrip();
        this.btnSearch = new System.Windows.Forms.ToolStripButton();
        this.btnPrint = new System.Windows.Forms.ToolStripButton();
        this.btnExcel = new System.Windows.Forms.ToolStripButton();
        this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
        this.btnClose = new System.Windows.Forms.ToolStripButton();
        this.pnlSearch = new System.Windows.Forms.Panel();
        this.txtStYY = new System.Windows.Forms.TextBox();
        this.txtStMM = new System.Windows.Forms.TextBox();
        this.txtStDD = new System.Windows.Forms.TextBox();
        this.btnStPick = new System.Windows.Forms.Button();
        this.txtEdYY = new System.Windows.Forms.TextBox();
        this.txtEdMM = new System.Windows.Forms.TextBox();
        this.txtEdDD = new System.Windows.Forms.TextBox();
        this.btnEdPick = new System.Windows.Forms.Button();
        this.dgv = new System.Windows.Forms.DataGridView();
        this.dgvHap = new System.Windows.Forms.DataGridView();
        this.stBar = new System.Windows.Forms.StatusStrip();
        this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

        // ── 이벤트 연결 ───────────────────────────────
        this.btnSearch.Click += btnSearch_Click;
        this.btnPrint.Click += btnPrint_Click;
        this.btnExcel.Click += btnExcel_Click;
        this.btnPrintSetup.Click += btnPrintSetup_Click;
        this.btnClose.Click += btnClose_Click;
        this.btnStPick.Click += btnStPick_Click;
        this.btnEdPick.Click += btnEdPick_Click;
        // All six date boxes share one Enter-key handler that moves focus forward, and one focus
        // handler that selects the box's text.
        foreach (var tb in new[] { this.txtStYY, this.txtStMM, this.txtStDD, this.txtEdYY, this.txtEdMM, this.txtEdDD })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter += txt_Enter;
        }

        this.SuspendLayout();

        // ── Form ─────────────────────────────────────
        this.Text = "팀이익집계";
        // The same tag string is passed to RemoveMenuTab when the form closes, so the two must
        // stay equal.
        this.Tag = "FRMTEAM02";
        this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.MinimumSize = new System.Drawing.Size(1400, 720);
        // ProcessCmdKey handles the function keys whether or not this is set, so F6, F9, F10, F12
        // and Esc work even while a text box has focus.
        this.KeyPreview = true;
        this.Size = new System.Drawing.Size(1500, 820);

        // ── 툴바 ─────────────────────────────────────
        this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
        // The custom renderer paints the toolbar background and border in the same solid colour as
        // BackColor. Without it the professional renderer would draw its default gradient.
        this.tsMain.Renderer = new DarkRenderer();
        SetTsBtn(this.btnSearch, "조회(F6)", Ic("S"), System.Drawing.Color.FromArgb(0, 100, 180));
        SetTsBtn(this.btnPrint, "인쇄(F9)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
        SetTsBtn(this.btnExcel, "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
        SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
        SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(180, 60, 60));
        this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
        {
            this.btnSearch, new System.Windows.Forms.ToolStripSeparator(),
            this.btnPrint, this.btnPrintSetup, this.btnExcel,
            new System.Windows.Forms.ToolStripSeparator(), this.btnClose,
        });

        // ── 조회 조건 패널 (매출기준일 한 줄) ───────────
        this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
        this.pnlSearch.Height = 48;
        this.pnlSearch.BackColor = SaleReportHelper.PanelBg;
        // The helper positions the six date boxes and both picker buttons on the panel in one row.
        // Its numeric arguments are passed through as given.
        SaleReportHelper.PlaceDateRangeInline(this.pnlSearch, "매출기간", 0, 1, 23,
            this.txtStYY, this.txtStMM, this.txtStDD, this.txtEdYY, this.txtEdMM, this.txtEdDD, this.btnStPick, this.btnEdPick);

        // ── 헤더행 DGV ───────────────────────────────
        this.ConfigGrid(this.dgvHap, 30);
        this.dgvHap.Dock = System.Windows.Forms.DockStyle.Top;
        this.dgvHap.Height = 60;
        // The unlabelled first column is 270 wide, which equals the 70 plus 200 of the detail
        // grid's code and name columns. The remaining ten headers and widths repeat the detail
        // grid's remaining columns in the same order.
        this.dgvHap.Columns.Add(this.NewCol("", 270, System.Drawing.ContentAlignment.MiddleCenter, true));
        this.dgvHap.Columns.Add(this.NewCol("전미수", 120, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("매출", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("반품", 100, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("순매출", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("수금", 100, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("할인", 90, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("현미수", 120, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("원가", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("이익", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.Columns.Add(this.NewCol("이익율", 70, System.Drawing.ContentAlignment.MiddleRight));
        this.dgvHap.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        // Sorting is turned off because rows are added as preformatted strings. A column sort
        // would order text such as "1,200" alphabetically rather than by value.
        foreach (DataGridViewColumn c in this.dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 상세 DGV ─────────────────────────────────
        this.ConfigGrid(this.dgv, 28);
        this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dgv.Columns.Add(this.NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(this.NewCol("팀명", 200, System.Drawing.ContentAlignment.MiddleLeft));
        this.dgv.Columns.Add(this.NewCol("전미수", 120, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("매출", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("반품", 100, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("순매출", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("수금", 100, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("할인", 90, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("현미수", 120, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("원가", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("이익", 110, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.Columns.Add(this.NewCol("이익율", 70, System.Drawing.ContentAlignment.MiddleRight));
        this.dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        foreach (DataGridViewColumn c in this.dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 상태바 ───────────────────────────────────
        this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        this.stBar.SizingGrip = false;
        this.lblStatus.ForeColor = System.Drawing.Color.White;
        this.lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        this.lblStatus.AutoSize = true;
        this.lblStatus.Spring = true;
        this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.stBar.Items.Add(this.lblStatus);

        // WinForms docks controls starting from the last one added. The status bar and toolbar
        // therefore claim the bottom and top edges first, then the search panel and the total grid
        // stack below the toolbar. The detail grid, added first, fills whatever space is left.
        this.Controls.Add(this.dgv);       // Fill 제일 먼저
        this.Controls.Add(this.dgvHap);
        this.Controls.Add(this.pnlSearch);
        this.Controls.Add(this.tsMain);
        this.Controls.Add(this.stBar);

        // Attaches the date-input behaviour to each year/month/day triple separately, once for the
        // start date and once for the end date.
        DateInputFormatter.Attach(this.txtStYY, this.txtStMM, this.txtStDD);
        DateInputFormatter.Attach(this.txtEdYY, this.txtEdMM, this.txtEdDD);

        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Applies the shared read-only, full-row-select look to a grid. rowH sets only the row
    /// template height: 30 for the total grid and 28 for the detail grid. The header style is set
    /// through the column-header default style, so it covers columns added before or after this
    /// call.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = System.Drawing.Color.White;
        g.BorderStyle = System.Windows.Forms.BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        hs.ForeColor = System.Drawing.Color.White;
        hs.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
    }

    /// <summary>
    /// Creates an unbound text column. Its cell style carries the alignment and black text, and a
    /// shaded bold background when isLabel is set.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align, bool isLabel = false)
    {
        DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
        // Only MiddleCenter and MiddleRight are translated. Any other ContentAlignment value falls
        // back to MiddleLeft.
        switch (align)
        {
            case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
        }
        var style = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
        if (isLabel) { style.BackColor = Color.FromArgb(230, 235, 248); style.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold); }
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        col.DefaultCellStyle = style;
        return col;
    }

    /// <summary>
    /// Gives every toolbar button a fixed 110×32 size with the icon on the left and the caption on
    /// the right. Without AutoSize off, the buttons would size to their text.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32); b.Image = icon;
        b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws one white letter centred on a transparent 20×20 bitmap, the toolbar's
    /// ImageScalingSize. The bitmap is returned undisposed because the button keeps using it as its
    /// image.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            using (var f = new Font("굴림", 10, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }

    /// <summary>
    /// Toolstrip renderer that takes its colours from DarkColors.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// Overrides the three gradient stops and the border with one colour, so the toolbar is drawn
    /// flat.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    // ================================================
    private void Form_Load(object sender, EventArgs e) { RestoreSettings(); InitDateInputs(); }
    /// <summary>
    /// Setting the flag here rather than in Load lets the bounds restored during Load pass through
    /// Resize without being saved.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtStYY.Focus(); }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are skipped while minimized, because they would describe the minimized window
        // rather than its normal size.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMTEAM02");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Every resize after the form is shown writes the bounds immediately. The registry
        // therefore already holds the last size even if the close handler is never reached.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Routes the shortcut keys to the same actions as the toolbar buttons and returns true so the
    /// key goes no further. All other keys follow the normal processing.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "팀이익집계", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "팀이익집계", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Defaults both the start and end date to today, so a first search covers a single day.
    /// </summary>
    private void InitDateInputs()
    {
        var now = System.DateTime.Now;
        this.txtStYY.Text = now.ToString("yyyy"); this.txtStMM.Text = now.ToString("MM"); this.txtStDD.Text = now.ToString("dd");
        this.txtEdYY.Text = now.ToString("yyyy"); this.txtEdMM.Text = now.ToString("MM"); this.txtEdDD.Text = now.ToString("dd");
    }

    // ── 조회 ────────────────────────────────────────
    private void ProSearch()
    {
        // Opening-balance lower bound: the start year and month with day "00", which sorts before
        // any real day of that month. For start 2024/3/5 this gives "20240300". The balance then
        // sums only rows from day 00 up to, but not including, "20240305".
        string stYMD = (this.txtStYY.Text.Trim() + this.txtStMM.Text.Trim().PadLeft(2, '0') + "00").PadLeft(8, '0');
        // Month and day are zero-padded to two digits, so year "2024", month "3", day "5" becomes
        // "20240305". The SQL compares these as text against the ymd column.
        string startDay = (this.txtStYY.Text.Trim() + this.txtStMM.Text.Trim().PadLeft(2, '0') + this.txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The end date is built from the end year, month and day boxes. For start 2024/03/05 and
        // end 2024/04/10 this gives "20240410".
        string endDay = (this.txtEdYY.Text.Trim() + this.txtEdMM.Text.Trim().PadLeft(2, '0') + this.txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // Both the team list and every aggregate are filtered by this business code.
        string saup = AppGlobals.SaupCd;
        try
        {
            this.Cursor = Cursors.WaitCursor;
            // Both grids are cleared before querying. An error partway through therefore leaves
            // them empty or partly filled rather than showing the old results.
            dgv.SuspendLayout(); dgv.Rows.Clear();
            dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

            // Running sums over the teams that are shown. Teams skipped as all-zero add nothing.
            decimal tj = 0, ts = 0, tr = 0, tu = 0, ti = 0, th = 0, tg = 0, to = 0, te = 0;
            int cnt = 0;

            using (var cn = DbHelper.GetMainConnection())
            {
                // 매출처 팀 코드(WJ010, gubun_010='N') 순회
                var teams = cn.Query<(string code010, string name010)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'N' ORDER BY code_010",
                    new { S = saup }).AsList();

                foreach (var t in teams)
                {
                    string teamCode = (t.code010 ?? "").Trim();
                    string teamName = (t.name010 ?? "").Trim();

                    // One aggregate round trip per team on the same open connection. A SUM query
                    // with no matching rows still returns one row, with NULL columns, which is why
                    // TeamRow uses nullable fields.
                    var aggR = cn.QueryFirstOrDefault<TeamRow>(BuildTeamSql(),
                        new { S = saup, GI = stYMD, ST = startDay, ED = endDay, B = teamCode });

                    // Missing or NULL sums become zero, so a team with no sales in range ends up
                    // all zero and is skipped.
                    decimal jango = aggR?.jango ?? 0m;
                    decimal slAmt = aggR?.slamt ?? 0m;
                    decimal bpAmt = aggR?.bpamt ?? 0m;
                    // Net sales adds the return amount to the sales amount as stored. For sales
                    // 1,000,000 and returns -100,000 this gives 900,000.
                    decimal bpSlAmt = slAmt + bpAmt;
                    decimal ibgum = aggR?.ibgum ?? 0m;
                    decimal halin = aggR?.halin ?? 0m;
                    decimal wonga = aggR?.wonga ?? 0m;

                    // Outstanding balance = opening balance + sales + returns − collections −
                    // discounts. For 500,000 + 1,000,000 − 100,000 − 600,000 − 20,000 this gives
                    // 780,000. Profit is net sales minus discounts and cost, and realMae (net
                    // sales minus discounts) is the base for the profit rate.
                    decimal hijunMs = jango + slAmt + bpAmt - ibgum - halin; // 현미수
                    decimal sunMae = bpSlAmt - halin - wonga;                // 이익
                    decimal realMae = bpSlAmt - halin;

                    // A team is listed only if at least one of its nine figures is non-zero.
                    if (jango == 0 && slAmt == 0 && bpAmt == 0 && bpSlAmt == 0 && ibgum == 0 && halin == 0
                        && hijunMs == 0 && wonga == 0 && sunMae == 0)
                        continue;

                    // Values go into the grid as formatted strings, with zero shown as blank. The
                    // columns follow the order in which NewCol added them.
                    dgv.Rows.Add(teamCode, teamName,
                        FmtN(jango), FmtN(slAmt), FmtN(bpAmt), FmtN(bpSlAmt), FmtN(ibgum), FmtN(halin),
                        FmtN(hijunMs), FmtN(wonga), FmtN(sunMae), FmtRate(sunMae, realMae));
                    // cnt counts listed rows only, which is the figure shown in the status bar.
                    cnt++;
                    tj += jango; ts += slAmt; tr += bpAmt; tu += bpSlAmt;
                    ti += ibgum; th += halin; tg += hijunMs; to += wonga; te += sunMae;
                }

                // 합계행
                decimal hapRealMae = tu - th;
                // The total rate is recomputed from the summed profit and the summed
                // net-of-discount sales, not averaged from the team rates. With team profits 100
                // and 300 over bases 1,000 and 2,000, it is 400 / 3,000 = 13.33.
                dgvHap.Rows.Add("합계", FmtN(tj), FmtN(ts), FmtN(tr), FmtN(tu), FmtN(ti), FmtN(th),
                    FmtN(tg), FmtN(to), FmtN(te), FmtRate(te, hapRealMae));
                // Row 0 always exists here because exactly one total row was just added, even when
                // no team was listed.
                var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
                hapStyle.BackColor = Color.FromArgb(255, 245, 220);
                hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                hapStyle.ForeColor = Color.Black;
            }

            // The popup appears after every successful search, including one that listed no teams.
            lblStatus.Text = $"  조회 완료 — 전체자료수:{cnt:#,##0}건   /   매출일 {startDay}~{endDay}";
            MessageBox.Show("조회 되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex) { ErrorLogger.Log("frmTEAM02.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
        finally { dgv.ResumeLayout(); dgvHap.ResumeLayout(); this.Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Holds one aggregate result row. Dapper matches properties to the SQL column aliases by name,
    /// so renaming either side breaks the mapping.
    /// </summary>
    private sealed class TeamRow { public decimal? jango { get; set; } public decimal? slamt { get; set; } public decimal? bpamt { get; set; } public decimal? ibgum { get; set; } public decimal? halin { get; set; } public decimal? wonga { get; set; } }

    // 집계 SQL: WJ320 ⋈ WJ030, 매출처 IN(매출처,매출입)
    private string BuildTeamSql()
    {
        // Builds a single-row aggregate for one team. Parameters: S is the business code, GI the
        // opening-balance start, ST and ED the sales period, and B the team code.
        var sb = new StringBuilder();
        sb.Append("SELECT ");
        // Opening balance covers rows dated from GI up to but not including ST. For each row it
        // takes sales plus returns minus the four collection types and discount.
        sb.Append("  SUM(CASE WHEN aa.ymd_320 >= @GI AND aa.ymd_320 < @ST ");
        sb.Append("           THEN (aa.slhap_320 + aa.slbphap_320 - aa.slcash_320 - aa.slcard_320 - aa.slbank_320 - aa.slbill_320 - aa.slhalin_320) ");
        sb.Append("           ELSE 0 END) AS jango, ");
        // The remaining five sums count only rows inside ST..ED inclusive.
        sb.Append("  SUM(CASE WHEN aa.ymd_320 >= @ST AND aa.ymd_320 <= @ED THEN aa.slhap_320   ELSE 0 END) AS slamt, ");
        sb.Append("  SUM(CASE WHEN aa.ymd_320 >= @ST AND aa.ymd_320 <= @ED THEN aa.slbphap_320 ELSE 0 END) AS bpamt, ");
        sb.Append("  SUM(CASE WHEN aa.ymd_320 >= @ST AND aa.ymd_320 <= @ED ");
        sb.Append("           THEN (aa.slcash_320 + aa.slcard_320 + aa.slbank_320 + aa.slbill_320) ELSE 0 END) AS ibgum, ");
        sb.Append("  SUM(CASE WHEN aa.ymd_320 >= @ST AND aa.ymd_320 <= @ED THEN aa.slhalin_320  ELSE 0 END) AS halin, ");
        sb.Append("  SUM(CASE WHEN aa.ymd_320 >= @ST AND aa.ymd_320 <= @ED THEN aa.slwonhap_320 ELSE 0 END) AS wonga ");
        // An implicit inner join on the customer code. Rows whose customer is missing from WJ030
        // are dropped.
        sb.Append("FROM WJ320 aa, WJ030 bb ");
        sb.Append("WHERE aa.saup_320 = @S AND bb.saup_030 = @S ");
        sb.Append("  AND aa.custcd_320 = bb.custcd_030 ");
        // Customers are attributed to a team through buse_030, and only those with one of the two
        // listed customer kinds count.
        sb.Append("  AND bb.custgb_030 IN ('매출처','매출입') ");
        sb.Append("  AND bb.buse_030 = @B ");
        // The outer range GI..ED limits the rows to those that at least one CASE can count.
        sb.Append("  AND aa.ymd_320 >= @GI AND aa.ymd_320 <= @ED");
        return sb.ToString();
    }

    /// <summary>
    /// Zero is shown as blank. Other values use thousands separators and up to two decimals, so
    /// 1234567.5 becomes "1,234,567.5".
    /// </summary>
    private static string FmtN(decimal v) { return v == 0m ? "" : v.ToString("#,##0.##"); }
    private static string FmtRate(decimal profit, decimal realSale)
    {
        // A zero base returns "0.00" and avoids a division by zero.
        if (realSale == 0m) return "0.00";
        // The percentage is truncated, not rounded, to two decimals. Profit 1,234 over 9,999 gives
        // 12.3412…, which becomes 12.34. Truncate moves toward zero, so negative rates are cut the
        // same way.
        decimal r = Math.Truncate(profit / realSale * 100m * 100m) / 100m;
        return r.ToString("0.##");
    }

    /// <summary>
    /// Uses the raw box text without padding, so month "3" prints as "2024-3-5" while the query
    /// used "20240305".
    /// </summary>
    private string BuildCond()
    {
        string s = this.txtStYY.Text + "-" + this.txtStMM.Text + "-" + this.txtStDD.Text;
        // The condition text builds the end date from the end boxes as the query does, so the
        // printed range matches what was searched.
        string e = this.txtEdYY.Text + "-" + this.txtEdMM.Text + "-" + this.txtEdDD.Text;
        return "매출일 : " + s + " ~ " + e;
    }

    private void btnStPick_Click(object sender, EventArgs e) { SaleReportHelper.ShowDatePicker(this.btnStPick, this.txtStYY, this.txtStMM, this.txtStDD); }
    private void btnEdPick_Click(object sender, EventArgs e) { SaleReportHelper.ShowDatePicker(this.btnEdPick, this.txtEdYY, this.txtEdMM, this.txtEdDD); }

    /// <summary>
    /// Enter walks through the six date boxes in on-screen order, and Enter in the last box (end
    /// day) starts the search.
    /// </summary>
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // Suppressing the key press stops the single-line text box from beeping on Enter.
        e.SuppressKeyPress = true;
        var boxes = new[] { this.txtStYY, this.txtStMM, this.txtStDD, this.txtEdYY, this.txtEdMM, this.txtEdDD };
        for (int i = 0; i < boxes.Length; i++)
            if (sender == boxes[i])
            {
                if (i + 1 < boxes.Length) { boxes[i + 1].Focus(); boxes[i + 1].SelectAll(); }
                else ProSearch();
                return;
            }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        if (!(sender is TextBox tb)) return;
        // SelectAll is queued with BeginInvoke so it runs after the focus change has finished.
        // Called directly, the caret placement from a mouse click would undo the selection.
        BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
    private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "팀이익집계", BuildCond()); }
    private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, "팀이익집계", BuildCond()); }
    private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
    private void btnClose_Click(object sender, EventArgs e) { Close(); }

    // 창 크기 저장/복원
    private void SaveSettings()
    {
        // Registry failures are swallowed, so saving bounds can never interrupt resizing or
        // closing.
        try
        {
            using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
            {
                // The key is opened for writing and created if absent. Left, Top, Width and Height
                // are stored as DWORD values.
                if (key == null) return;
                key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
        }
        catch { }
    }

    /// <summary>
    /// When the key does not exist yet, the form keeps the size set in InitializeComponent_Impl.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
            {
                if (key == null) return;
                // The defaults apply only when the key exists but a value is missing. The VB
                // conversion accepts the stored DWORD or any value convertible to an integer.
                int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820));
                int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                // Width and height are raised to MinimumSize if smaller, so a stored 800×600 opens
                // at 1400×720. Position is used as stored.
                SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
            }
        }
        catch { }
    }
}
