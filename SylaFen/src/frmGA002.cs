/*
 * Lists per-item box and piece quantities for one sales date and one customer. The constructor
 * builds every control in code, attaches the grouped grid header and wires the form events. Load
 * restores the window bounds from the registry, fills in today's date and the logged-in customer,
 * and lets the sales scope lock the customer inputs. ProSearch joins the date fields, builds a
 * ledger query and loads rows either through the API client, when it is logged in, or through the
 * local sales service, then fills the grid. Print and Excel reuse the grid as it stands, and the
 * window bounds are written back on resize and on close.
 */
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core;
using SylaFen.Core.Services;
using SylaFen.Core.Data;

namespace SylaFen;

/// <summary>
/// 품목검수장 (frmGA002) — 매출일자 / 매출처 기준 품목별 수량 집계
/// </summary>
public partial class frmGA002 : Form
{
    /// <summary>
    /// Current-user registry key for the window bounds: SaveSettings creates or opens it, and
    /// RestoreSettings only reads it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmGA002";
    /// <summary>
    /// Becomes true only in the Shown handler, so Resize events raised earlier, such as the one
    /// from SetBounds in RestoreSettings during Load, do not overwrite the saved bounds.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Replaced in Load by the scope for the logged-in customer; HasFixCust, CustFor and Apply on
    /// it steer the search and the customer inputs.
    /// </summary>
    private SalesScope _scope = SalesScope.None;

    public frmGA002()
    {
        // The designer InitializeComponent is empty; InitializeComponent_Impl creates all controls
        // and columns.
        InitializeComponent();
        InitializeComponent_Impl();
        // Must run after the columns exist because it scans their header texts to find the
        // quantity columns.
        ApplyGridGroupHeader(dgv);
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        RestoreSettings();
        InitDateInputs();
        txtCustNm.Text = (AppGlobals.LogCustNm ?? "").Trim();
        // The code is set after the name on purpose: setting txtCustNm fires TextChanged, which
        // clears txtCustCd.
        txtCustCd.Text = (AppGlobals.LogCustCd ?? "").Trim();

        _scope = SalesScope.ForLogCust();
        // Passes both customer text boxes and the pick button so the scope can lock them together.
        _scope.LockCustInputs(txtCustNm, txtCustCd, new Control[] { btnPickCust });
        if (_scope.HasFixCust)
        {
            // With a fixed customer the search panel keeps only the date condition; 152 is the
            // same offset given to PlaceCustInline for the customer group.
            SaleReportHelper.KeepDateConditionOnly(pnlSearch, 152, -1, -1);
        }
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window would record its minimized position and size instead of the normal
        // ones, so nothing is saved then.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMGA002");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Skips saving until the form is shown and while it is minimized.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Runs before the focused control sees the key; handled keys return true so the control never
    /// gets them. keyData carries modifiers, so Shift+F6 and the like fall through to the base.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            // Print and Excel use the rows already in the grid and do not run a new query.
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "품목검수장", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "품목검수장", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    #region Date / Customer

    private void InitDateInputs()
    {
        // Today's local date; month and day keep their leading zero, so the fields start as
        // "yyyy", "MM", "dd".
        var d = DateTime.Now;
        txtYY.Text = d.ToString("yyyy");
        txtMM.Text = d.ToString("MM");
        txtDD.Text = d.ToString("dd");
    }

    private void btnCal_Click(object? sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                // SuppressKeyPress keeps the Enter key from reaching the text box; F1 is also
                // marked handled before opening the customer search.
                e.SuppressKeyPress = true;
                DoCustSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
                break;
        }
    }

    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Changing the name also clears the code, so a later search cannot use a customer that no
        // longer shows on screen.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // With a fixed customer the name box is locked, so the pick path just runs the query.
        if (_scope.HasFixCust)
        {
            ProSearch();
            return;
        }
        string s = (txtCustNm.Text ?? "").Trim();
        // An empty name only returns focus to the box; no search dialog opens.
        if (s.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        try
        {
            var picked = CustSearchHelper.Search(s, "매출처", "", this);
            // A null result leaves both fields unchanged and runs no query; the code is assigned
            // after the name because setting the name clears the code.
            if (picked is null) return;
            txtCustNm.Text = picked.Sangho;
            txtCustCd.Text = picked.CustCd;
            ProSearch();
        }
        catch (Exception ex)
        {
            // Failures are only logged; the user sees no message here.
            ErrorLogger.Log("frmGA002.DoCustSearch", ex);
        }
    }

    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter moves year to month to day, selecting the text; on the day field it either
        // searches, with a fixed customer, or moves to the customer name.
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        if (sender == txtDD)
        {
            if (_scope.HasFixCust) ProSearch();
            else txtCustNm.Focus();
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // BeginInvoke delays SelectAll until the focus change has finished, so the whole text ends
        // up selected when the box is entered.
        if (sender is TextBox tb) BeginInvoke(new Action(tb.SelectAll));
    }

    #endregion

    private void ProSearch()
    {
        // The year, month and day fields are joined without separators. For example, "2024" + "03"
        // + "05" gives "20240305". Month and day are left-padded with zeros to two digits, so
        // "2024" + "3" + "5" gives "20240305" too.
        var ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        // A blank name means no customer, so its code is cleared and the check below stops the
        // search. A year of "24" gives "240305", which the final PadLeft above turns into
        // "00240305".
        if (!_scope.HasFixCust && txtCustNm.Text.Trim().Length == 0)
            txtCustCd.Text = "";

        // The scope's CustFor gives the customer code used for the query; an empty result or no
        // SaupCd stops with a warning before the grid is touched.
        var cust = _scope.CustFor(txtCustCd.Text.Trim());
        if (string.IsNullOrEmpty(AppGlobals.SaupCd) || cust.Length == 0)
        {
            MessageBox.Show("매출처를 입력 후 조회하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCustNm.Focus();
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid is emptied before querying, so a failed or refused query leaves it blank.
            dgv.Rows.Clear();
            int n = 0;

            var q = new SylaFen.Core.Models.LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ymd = ymd,
                CustCd = cust
            };
            // Apply can refuse the query; the return still passes through finally, which restores
            // the layout and cursor.
            if (!_scope.Apply(q, this, Text)) return;

            // The API call is awaited synchronously, so the UI thread blocks until it returns;
            // without a login the rows come from the local repository through the desktop
            // connection provider.
            var list = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetItemInspectionAsync(q).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.SalesService(
                    new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                    .GetItemInspection(q);

            foreach (var r in list)
            {
                // Cells follow the five column order from InitializeComponent_Impl; text is
                // trimmed and a missing quantity shows as 0.
                dgv.Rows.Add(
                    (r.jpcd_120 ?? "").Trim(),
                    (r.jpnm_020 ?? "").Trim(),
                    (r.unit_020 ?? "").Trim(),
                    FmtN(r.boxqty_120 ?? 0m),
                    FmtN(r.eaqty_120 ?? 0m));
                n++;
            }

            // The row count uses thousands separators, for example 1234 shows as "1,234".
            lblStatus.Text = $"  조회 완료 — 전체자료수:{n:#,##0}건   /   매출일 {ymd}   매출처 {txtCustNm.Text.Trim()}";
            if (n == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmGA002.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Drops trailing zeros and keeps at most two decimals: 1234.5 gives "1,234.5", 12 gives "12",
    /// 0 gives "0", using the current culture's separators.
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    /// <summary>
    /// Uses the raw date fields without padding, so "2024", "3", "5" print as "2024-3-5"; the
    /// customer part is added only when a name is present.
    /// </summary>
    private string BuildCond()
    {
        var parts = $"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
        string nm = (txtCustNm.Text ?? "").Trim();
        if (nm.Length > 0) parts += $"    매출처 : {nm}";
        return parts;
    }

    #region Toolbar

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e) =>
        GridReportHelper.PrintGrid(this, dgv, "품목검수장", BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e) =>
        GridReportHelper.ExcelExport(this, dgv, "품목검수장", BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) =>
        AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    #endregion

    #region Registry

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it; each bound is stored as a DWORD.
            using var sk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (sk == null) return;
            sk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            sk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            sk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            sk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // Without the key the form keeps its 1000x760 size from InitializeComponent_Impl; a
            // missing value falls back to 50, 50, 1000 or 760, and width and height never go below
            // MinimumSize (900x640).
            using var sk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (sk == null) return;
            SetBounds(
                Convert.ToInt32(sk.GetValue("FORM_LEFT", 50)),
                Convert.ToInt32(sk.GetValue("FORM_TOP", 50)),
                Math.Max(Convert.ToInt32(sk.GetValue("FORM_WIDTH", 1000)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(sk.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
        }
        catch { }
    }

    #endregion

    #region Build UI

    /// <summary>
    /// Creates the controls, wires their events and lays them out; must run before anything touches
    /// the controls or the grid columns.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        // ── Object creation ───────────────────────────────────────────
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        btnCal = new Button();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();

        dgv = new DataGridView();

        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ── Events ────────────────────────────────────────────────────
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtYY.KeyDown += ymd_KeyDown;
        txtYY.Enter += txt_Enter;
        txtMM.KeyDown += ymd_KeyDown;
        txtMM.Enter += txt_Enter;
        txtDD.KeyDown += ymd_KeyDown;
        txtDD.Enter += txt_Enter;
        btnCal.Click += btnCal_Click;
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter += txt_Enter;
        btnPickCust.Click += btnPickCust_Click;

        SuspendLayout();

        // ── Form ──────────────────────────────────────────────────────
        Text = "품목검수장";
        // The same "FRMGA002" key is passed to RemoveMenuTab when the form closes.
        Tag = "FRMGA002";
        BackColor = Color.FromArgb(240, 242, 248);
        // No automatic scaling, so all sizes below stay fixed pixel values.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(900, 640);
        // Lets the form preview keys before its controls receive them.
        KeyPreview = true;
        Size = new Size(1000, 760);

        // ── Toolbar ───────────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        // Each icon is a letter drawn by Ic; the buttons share the toolbar colour only through
        // their own back colours.
        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));

        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose
        });

        // ── Search panel (한 줄) ───────────────────────────────────────
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // Date group at x 0 and customer group at x 152 share one row in the 48-pixel panel.
        SaleReportHelper.PlaceDateInline(pnlSearch, "매출일", 0, 1, 23,
            txtYY, txtMM, txtDD, btnCal);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 152, 1, 23,
            txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

        // ── Grid ──────────────────────────────────────────────────────
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;

        // Five columns, indices 0 to 4; ApplyGridGroupHeader finds "박스수" at 3 and "낱개수" at 4.
        dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 320, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("박스수", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 100, ContentAlignment.MiddleRight));

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Header clicks do not re-sort; rows stay in the order the query returned them.
        foreach (DataGridViewColumn col in dgv.Columns)
            col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── Status bar ────────────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Controls ──────────────────────────────────────────────────
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        // Layout was suspended while controls were added; PerformLayout applies the docking once.
        ResumeLayout(false);
        PerformLayout();
    }

    // ── 그룹 헤더 ─────────────────────────────────────────────────────
    private static void ApplyGridGroupHeader(DataGridView g)
    {
        try
        {
            // Each index stays -1 unless a column with that exact trimmed header exists; "총수량" and
            // "수량" both count as the total column.
            int idxBox = -1, idxEa = -1, idxTot = -1;
            int idxBoxPrice = -1, idxEaPrice = -1;
            foreach (DataGridViewColumn c in g.Columns)
            {
                var h = (c.HeaderText ?? "").Trim();
                switch (h)
                {
                    case "박스수": idxBox = c.Index; break;
                    case "낱개수": idxEa = c.Index; break;
                    case "총수량":
                    case "수량":
                        idxTot = c.Index; break;
                    case "박스가": idxBoxPrice = c.Index; break;
                    case "낱개가": idxEaPrice = c.Index; break;
                }
            }

            var defs = new List<(string Title, int[] Cols)>();
            var sub = new Dictionary<int, string>();

            // A "수량" group is made only when the box column is directly left of the piece column,
            // and the total joins only if directly to their right. Here box is 3, piece is 4 and
            // total is -1, so the group covers columns 3 and 4 with subtitles 박스 and 낱개.
            if (idxBox >= 0 && idxEa == idxBox + 1)
            {
                bool includeTotal = idxTot == idxEa + 1;
                defs.Add(("수량", includeTotal
                    ? new[] { idxBox, idxEa, idxTot }
                    : new[] { idxBox, idxEa }));
                sub[idxBox] = "박스";
                sub[idxEa] = "낱개";
                if (includeTotal) sub[idxTot] = "총수량";
            }

            // The "단가" group follows the same adjacency rule; this form has no price columns, so
            // it is skipped.
            if (idxBoxPrice >= 0 && idxEaPrice == idxBoxPrice + 1)
            {
                defs.Add(("단가", new[] { idxBoxPrice, idxEaPrice }));
                sub[idxBoxPrice] = "박스";
                sub[idxEaPrice] = "낱개";
            }

            // With no group found, any header attached earlier is removed.
            if (defs.Count > 0)
                GridGroupHeader.Attach(g, defs, sub);
            else
                GridGroupHeader.Detach(g);
        }
        catch (Exception ex) { ErrorLogger.Log("frmGA002.ApplyGridGroupHeader", ex); }
    }

    /// <summary>
    /// Read-only, single full-row selection; rowH sets the row template height, 28 pixels unless a
    /// caller passes another value.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH = 28)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10F, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        // Header cells take their font from AppFontManager rather than the grid's own font.
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width,
        ContentAlignment align = ContentAlignment.MiddleLeft)
    {
        // Only centre and right map across; every other ContentAlignment becomes middle-left.
        var a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = a,
                ForeColor = Color.Black
            }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // Fixed 110x32 size so every toolbar button is the same width whatever its text.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10F, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws the letter in white, centred, on a transparent 20x20 bitmap; the Graphics, font and
    /// format are disposed here, while the bitmap is returned for the button to use.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10F, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// Renders the toolbar with the flat colour table below instead of the default gradient.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All gradient stops and the border use the toolbar's own back colour, so the strip paints
        /// as one flat colour.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    #endregion

    #region Control fields

    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;

    private Panel pnlSearch;
    private TextBox txtYY;
    private TextBox txtMM;
    private TextBox txtDD;
    private Button btnCal;
    private TextBox txtCustNm;
    private TextBox txtCustCd;
    private Button btnPickCust;

    private DataGridView dgv;

    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    #endregion
}
