/*
 * Shows a stock asset listing for one date, optionally filtered by a center, and totals the stock
 * amounts. ProSearch builds a StockQuery from the date boxes and the two combos. It fetches rows
 * through the web API client when logged in, and through a local StockService otherwise. It then
 * writes one grid row per result and sums the amounts into the read-only total box. Print and
 * Excel export pass the grid and a condition line from BuildCond to GridReportHelper. Window
 * bounds are kept under a per-program key in HKCU: restored on Load, and saved on Resize (after
 * Shown) and on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmSTOCK40 : Form
{
    /// <summary>
    /// Program id; it is used as the form Tag, as the menu tab key removed on close, and as the
    /// source of the registry path.
    /// </summary>
    private readonly string _progId;
    /// <summary>
    /// Everything after the first three characters of the program id goes after "frm". So
    /// "FRMSTOCK40" gives a path ending in "frmSTOCK40". Substring(3) throws for an id shorter than
    /// three characters.
    /// </summary>
    private readonly string _regRoot;
    /// <summary>
    /// Stays false until Shown, so the SetBounds in RestoreSettings and the layout passes during
    /// startup do not write bounds back to the registry through Form_Resize.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Static, so every instance of this form shares these header and input fonts, and they are
    /// never disposed.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
    /// <summary>
    /// Filled once in InitializeComponent_Impl with the current-stock pair. ProSearch reads element
    /// 0, so this list must not be empty when a search runs.
    /// </summary>
    private readonly List<StockQtyColumns.Pair> _qtyPairs = new List<StockQtyColumns.Pair>();
    /// <summary>
    /// Starts as null and is passed by reference to StockQtyColumns.EnsureMode both at build time
    /// and before each search, so that method can read and change it.
    /// </summary>
    private bool? _qtyBoxMode;

    private System.ComponentModel.IContainer components;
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
    private ComboBox cboCenterCd;
    private ComboBox cboSearch;
    private TextBox txtHapAmt;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// InitializeComponent is empty; InitializeComponent_Impl builds every control. The events are
    /// hooked only afterwards, so nothing fires while the layout is being built.
    /// </summary>
    public frmSTOCK40(string progId = "FRMSTOCK40")
    {
        _progId = progId;
        _regRoot = "SOFTWARE\\QUATAFEN\\SETTINGS\\frm" + progId.Substring(3);
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Bounds are restored before the date boxes are filled. The date defaults to today, so a
    /// search run straight away lists current stock.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        DateTime now = DateTime.Now;
        this.txtYY.Text = now.ToString("yyyy");
        this.txtMM.Text = now.ToString("MM");
        this.txtDD.Text = now.ToString("dd");
    }

    /// <summary>
    /// Setting the flag here, not in Load, is what allows later resizes to persist the bounds.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        this.txtYY.Focus();
    }

    /// <summary>
    /// Bounds are skipped while minimized, so the minimized placement is not stored. The MDI
    /// parent, when it is a frmMain, is then told to drop this form's menu tab.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (base.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab(_progId);
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || base.WindowState == FormWindowState.Minimized)
            return;
        SaveSettings();
    }

    /// <summary>
    /// The function keys mirror the toolbar buttons: F6 search, F9 print, F10 Excel, F12 printer
    /// setup, Esc close. Returning true stops further handling of the key; every other key goes to
    /// the base class.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, this.dgv, "재고자산명세서", BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, this.dgv, "재고자산명세서", BuildCond());
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape:
                base.Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    private void btnCal_Click(object sender, EventArgs e)
    {
        SaleReportHelper.ShowDatePicker(this.btnCal, this.txtYY, this.txtMM, this.txtDD);
    }

    /// <summary>
    /// The center combo always starts with the "전체" entry, and then one "code name" item per row of
    /// the query. If the query fails, the error is logged and only "전체" remains, so the selection
    /// below still succeeds.
    /// </summary>
    private void LoadCombos()
    {
        this.cboCenterCd.Items.Clear();
        this.cboCenterCd.Items.Add("전체");
        try
        {
            using (SqlConnection connection = DbHelper.GetMainConnection())
            {
                // Trim removes the trailing space when a name is empty, so the item holds just the
                // code.
                foreach ((string code, string name) in connection.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                    this.cboCenterCd.Items.Add((code + " " + name).Trim());
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK40.LoadCombos", ex);
        }
        if (this.cboCenterCd.Items.Count > 0)
            this.cboCenterCd.SelectedIndex = 0;
        this.cboSearch.Items.Clear();
        // Index 0 (blank) and index 1 are the only choices; ProSearch maps index 1 to
        // StockSearchMode.Sonik and anything else to Exist.
        this.cboSearch.Items.AddRange(new object[2] { "", "거래재고" });
        this.cboSearch.SelectedIndex = 0;
    }

    /// <summary>콤보에서 코드만 추출(앞쪽 공백까지의 토큰). '전체'/빈값 → 빈값.</summary>
    private static string CodeOf(ComboBox cbo)
    {
        string text = (cbo.Text ?? "").Trim();
        if (text == "전체" || text.Length == 0)
            return "";
        int sp = text.IndexOf(' ');
        return sp > 0 ? text.Substring(0, sp) : text;
    }

    /// <summary>
    /// Enter moves focus YY, then MM, then DD, then the center combo. The sender does not change
    /// when focus moves, so only one of the three checks matches. Suppressing the key stops the
    /// beep and the newline.
    /// </summary>
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return)
            return;
        e.SuppressKeyPress = true;
        if (ReferenceEquals(sender, this.txtYY))
        {
            this.txtMM.Focus();
            this.txtMM.SelectAll();
        }
        if (ReferenceEquals(sender, this.txtMM))
        {
            this.txtDD.Focus();
            this.txtDD.SelectAll();
        }
        if (ReferenceEquals(sender, this.txtDD))
            this.cboCenterCd.Focus();
    }

    /// <summary>
    /// SelectAll is posted with BeginInvoke, so it runs after the click or focus handling has
    /// finished. Run directly, a mouse click could reset the caret and undo the selection.
    /// </summary>
    private void txt_Enter(object sender, EventArgs e)
    {
        TextBox tb = sender as TextBox;
        if (tb != null)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>
    /// Enter in either combo runs the search right away.
    /// </summary>
    private void cbo_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return)
            return;
        e.SuppressKeyPress = true;
        ProSearch();
    }

    private void ProSearch()
    {
        // Month and day are padded to two digits before joining, so "2024"+"5"+"7" gives
        // "20240507".
        string asOf = (this.txtYY.Text.Trim() + this.txtMM.Text.Trim().PadLeft(2, '0') + this.txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The period start is the as-of month with day "00". For example, "20240507" gives
        // "20240500". If the joined date is not eight characters long (such as a five-digit year),
        // the as-of value itself is used.
        string priorEnd = asOf.Length == 8 ? (asOf.Substring(0, 6) + "00") : asOf;
        string center = CodeOf(this.cboCenterCd);
        try
        {
            this.Cursor = Cursors.WaitCursor;
            // Called before the rows are cleared, so the grid's column layout matches the current
            // quantity mode before new rows are built from it.
            StockQtyColumns.EnsureMode(this.dgv, _qtyPairs, ref _qtyBoxMode);
            // ResumeLayout in the finally block balances this call even when the fetch throws.
            this.dgv.SuspendLayout();
            this.dgv.Rows.Clear();
            int count = 0;
            decimal hap = 0m;
            var query = new SylaFen.Core.Models.StockQuery
            {
                Saup = AppGlobals.SaupCd,
                AsOfYmd = asOf,
                PeriodStartYmd = priorEnd,
                Center = center,
                Mode = this.cboSearch.SelectedIndex == 1 ? SylaFen.Core.Models.StockSearchMode.Sonik : SylaFen.Core.Models.StockSearchMode.Exist
            };
            System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.AssetStockRow> rows;
            // 로그인 중이면 WebApi 로, 오프라인이면 직접 DB.
            if (!SylaFen.QuatafenApiClient.Instance.IsLoggedIn)
            {
                // A new service and repository are built for each search on the offline path.
                var svc = new SylaFen.Core.Services.StockService(new SylaFen.Core.Data.StockRepository(SylaFen.WinFormsDbConnectionProvider.Instance));
                rows = svc.GetAsset(query).Rows;
            }
            else
                rows = SylaFen.QuatafenApiClient.Instance.GetAssetStockAsync(query).GetAwaiter().GetResult().Rows;
            // A null number becomes 0 and a null text becomes an empty string, so a sparse row
            // still renders. Column 4 is left to StockQtyColumns.Put through the quantity pair.
            foreach (var r in rows)
            {
                decimal amt = r.eaamt ?? 0m;
                decimal qty = r.eahun ?? 0m;
                object[] cells = StockQtyColumns.NewRow(this.dgv);
                cells[0] = (r.jpcd ?? "").Trim();
                cells[1] = (r.jpnm ?? "").Trim();
                cells[2] = (r.unit ?? "").Trim();
                // Format "#,##0.##" groups thousands and shows at most two decimals, dropping
                // trailing zeros. For example, 1234.5 becomes "1,234.5".
                cells[3] = (r.danga ?? 0m).ToString("#,##0.##");
                StockQtyColumns.Put(cells, _qtyPairs[0], qty, r.cnt ?? 0m);
                cells[5] = amt.ToString("#,##0.##");
                this.dgv.Rows.Add(cells);
                hap += amt;
                count++;
            }
            // The total is the sum of the amounts shown, with nulls counted as zero, so it matches
            // the grid.
            this.txtHapAmt.Text = hap.ToString("#,##0.##");
            lblStatus.Text = $"  조회 완료 — {count:#,##0}건   /   조회일 {asOf}";
            // An empty result still clears the grid and sets the total to "0" before the message
            // appears.
            if (count == 0)
                MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK40.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            this.dgv.ResumeLayout();
            this.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// The text fields are used as typed, without padding. The center part is added whenever the
    /// combo has text, "전체" included, and the mode part only when a non-blank mode is chosen.
    /// Example: "조회일 : 2024-05-07    물류센터 : 전체".
    /// </summary>
    private string BuildCond()
    {
        string cond = $"조회일 : {this.txtYY.Text}-{this.txtMM.Text}-{this.txtDD.Text}";
        string center = (this.cboCenterCd.Text ?? "").Trim();
        if (center.Length > 0)
            cond = cond + "    물류센터 : " + center;
        string mode = (this.cboSearch.Text ?? "").Trim();
        if (mode.Length > 0)
            cond = cond + "    조회조건 : " + mode;
        return cond;
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        GridReportHelper.PrintGrid(this, this.dgv, "재고자산명세서", BuildCond());
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        GridReportHelper.ExcelExport(this, this.dgv, "재고자산명세서", BuildCond());
    }

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        base.Close();
    }

    /// <summary>
    /// CreateSubKey opens the key or creates it. Any registry error is swallowed, so a failed save
    /// never interrupts a resize or a close.
    /// </summary>
    private void SaveSettings()
    {
        try
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_regRoot))
            {
                if (key == null)
                    return;
                key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// With no stored key, the form keeps the 1080×780 size set in InitializeComponent_Impl. The
    /// defaults below apply only to missing values. Width and height are raised to the 980×640
    /// minimum, so a smaller stored size cannot shrink the form.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_regRoot))
            {
                if (key == null)
                    return;
                int left = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 50));
                int top = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 50));
                int width = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1080));
                int height = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                base.SetBounds(left, top, Math.Max(width, this.MinimumSize.Width), Math.Max(height, this.MinimumSize.Height));
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Creates the controls, wires the handlers, and lays out the toolbar, search panel, grid and
    /// status bar. The panel positions are absolute pixels, since AutoScaleMode is None.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        this.tsMain = new ToolStrip();
        this.btnSearch = new ToolStripButton();
        this.btnPrint = new ToolStripButton();
        this.btnExcel = new ToolStripButton();
        this.btnPrintSetup = new ToolStripButton();
        this.btnClose = new ToolStripButton();
        this.pnlSearch = new Panel();
        this.txtYY = new TextBox();
        this.txtMM = new TextBox();
        this.txtDD = new TextBox();
        this.btnCal = new Button();
        this.cboCenterCd = new ComboBox();
        this.cboSearch = new ComboBox();
        this.txtHapAmt = new TextBox();
        this.dgv = new DataGridView();
        this.stBar = new StatusStrip();
        this.lblStatus = new ToolStripStatusLabel();
        this.btnSearch.Click += btnSearch_Click;
        this.btnPrint.Click += btnPrint_Click;
        this.btnExcel.Click += btnExcel_Click;
        this.btnPrintSetup.Click += btnPrintSetup_Click;
        this.btnClose.Click += btnClose_Click;
        this.txtYY.KeyDown += ymd_KeyDown;
        this.txtYY.Enter += txt_Enter;
        this.txtMM.KeyDown += ymd_KeyDown;
        this.txtMM.Enter += txt_Enter;
        this.txtDD.KeyDown += ymd_KeyDown;
        this.txtDD.Enter += txt_Enter;
        this.btnCal.Click += btnCal_Click;
        this.cboCenterCd.KeyDown += cbo_KeyDown;
        this.cboSearch.KeyDown += cbo_KeyDown;
        base.SuspendLayout();
        this.Text = "재고자산명세서";
        this.Tag = _progId;
        this.BackColor = Color.FromArgb(240, 242, 248);
        base.AutoScaleMode = AutoScaleMode.None;
        this.MinimumSize = new Size(980, 640);
        // KeyPreview lets the form see key events before the focused control does.
        base.KeyPreview = true;
        base.Size = new Size(1080, 780);

    this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
    this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
    this.tsMain.Renderer = new DarkRenderer();
    this.tsMain.ShowItemToolTips = false;
    this.tsMain.ImageScalingSize = new Size(20, 20);
    SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
    SetTsBtn(this.btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
    SetTsBtn(this.btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
    SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
    SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
    this.tsMain.Items.AddRange(new ToolStripItem[7]
    {
      this.btnSearch,
      new ToolStripSeparator(),
      this.btnPrint,
      this.btnExcel,
      new ToolStripSeparator(),
      this.btnPrintSetup,
      this.btnClose
    });

    // The panel has two rows: headers at y=1 and y=49, with their inputs at y=23 and y=71. The
    // date boxes and the calendar button share the 152-pixel "조회일" header.
    this.pnlSearch.Dock = DockStyle.Top;
    this.pnlSearch.Height = 96;
    this.pnlSearch.BackColor = SaleReportHelper.PanelBg;
    AddHdr(this.pnlSearch, "조회일", 2, 1, 152);
    StyleNum(this.txtYY, 2, 48, 23);
    StyleNum(this.txtMM, 50, 34, 23);
    StyleNum(this.txtDD, 84, 34, 23);
    this.txtYY.TextAlign = HorizontalAlignment.Center;
    this.txtMM.TextAlign = HorizontalAlignment.Center;
    this.txtDD.TextAlign = HorizontalAlignment.Center;
    this.btnCal.SetBounds(120, 23, 34, 24);
    this.btnCal.Text = "📅";
    this.btnCal.Font = new Font("Segoe UI Symbol", 10f);
    this.btnCal.FlatAppearance.BorderSize = 0;
    this.btnCal.FlatStyle = FlatStyle.Flat;
    this.btnCal.BackColor = Color.FromArgb(60, 80, 120);
    this.btnCal.ForeColor = Color.White;
    this.btnCal.TabStop = false;
    this.pnlSearch.Controls.AddRange(new Control[4] { this.txtYY, this.txtMM, this.txtDD, this.btnCal });

    AddHdr(this.pnlSearch, "물류센터", 154, 1, 160);
    StyleCbo(this.cboCenterCd, 154, 160, 23);
    this.pnlSearch.Controls.Add(this.cboCenterCd);

    AddHdr(this.pnlSearch, "조회조건", 2, 49, 130);
    StyleCbo(this.cboSearch, 2, 130, 71);
    AddHdr(this.pnlSearch, "재고금액합", 132, 49, 130);
    StyleNum(this.txtHapAmt, 132, 130, 71);
    this.txtHapAmt.ReadOnly = true;
    this.txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);
    this.pnlSearch.Controls.AddRange(new Control[2] { this.cboSearch, this.txtHapAmt });

    // The columns are created in the order 0–5, which is the order of the cell indexes ProSearch
    // fills. Adding, removing or reordering a column means changing those indexes too.
    ConfigGrid(this.dgv, 26);
    this.dgv.Dock = DockStyle.Fill;
    this.dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleLeft));
    this.dgv.Columns.Add(NewCol("품명", 330, ContentAlignment.MiddleLeft));
    this.dgv.Columns.Add(NewCol("규격", 130, ContentAlignment.MiddleLeft));
    this.dgv.Columns.Add(NewCol("단가", 90, ContentAlignment.MiddleRight));
    this.dgv.Columns.Add(NewCol("현재고", 95, ContentAlignment.MiddleRight));
    this.dgv.Columns.Add(NewCol("재고금액", 110, ContentAlignment.MiddleRight));
    this.dgv.DefaultCellStyle.ForeColor = Color.Black;
    foreach (DataGridViewColumn col in this.dgv.Columns)
      col.SortMode = DataGridViewColumnSortMode.NotSortable;
    // Column 4 is passed to AddPair, and the returned pair becomes the _qtyPairs[0] used by
    // ProSearch.
    _qtyPairs.Add(StockQtyColumns.AddPair(this.dgv, 4, "현재고", 72, 66));
    StockQtyColumns.EnsureMode(this.dgv, _qtyPairs, ref _qtyBoxMode);

    this.stBar.BackColor = Color.FromArgb(51, 68, 100);
    this.stBar.SizingGrip = false;
    this.lblStatus.ForeColor = Color.White;
    this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
    this.lblStatus.AutoSize = true;
    this.lblStatus.Spring = true;
    this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
    this.stBar.Items.Add(lblStatus);

    // Docking is applied in reverse order of addition. So the status bar takes the bottom, the
    // toolbar the top, and the panel sits below the toolbar. The grid fills what remains.
    base.Controls.Add(this.dgv);
    base.Controls.Add(this.pnlSearch);
    base.Controls.Add(this.tsMain);
    base.Controls.Add(this.stBar);
    // Attached after the boxes exist. The box order is year, month, day.
    DateInputFormatter.Attach(this.txtYY, this.txtMM, this.txtDD);
    base.ResumeLayout(false);
    base.PerformLayout();
  }

    /// <summary>
    /// The label width follows the measured text plus 14 pixels of padding, unlike AddHdr, which
    /// takes a fixed width.
    /// </summary>
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label();
        lbl.Text = text;
        lbl.Font = _lblFont;
        lbl.AutoSize = false;
        lbl.ForeColor = Color.FromArgb(50, 60, 80);
        lbl.TextAlign = ContentAlignment.MiddleCenter;
        lbl.BackColor = Color.FromArgb(214, 219, 227);
        lbl.BorderStyle = BorderStyle.FixedSingle;
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// A fixed-width header label 22 pixels high, placed directly on the parent. The label is not
    /// kept in a field.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label();
        lbl.Text = text;
        lbl.Font = _lblFont;
        lbl.AutoSize = false;
        lbl.ForeColor = Color.FromArgb(50, 60, 80);
        lbl.TextAlign = ContentAlignment.MiddleCenter;
        lbl.BackColor = Color.FromArgb(214, 219, 227);
        lbl.BorderStyle = BorderStyle.FixedSingle;
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// The argument order is x, width, y; the height is fixed at 24.
    /// </summary>
    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Right;
    }

    /// <summary>
    /// DropDownList stops typed text, so Text is always one of the items. CodeOf and BuildCond rely
    /// on this.
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// The grid is read-only with single full-row selection and no new-row line, so Rows holds only
    /// search results when it is printed or exported.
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
        DataGridViewCellStyle style = g.ColumnHeadersDefaultCellStyle;
        style.BackColor = Color.FromArgb(51, 68, 100);
        style.ForeColor = Color.White;
        style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment falls back to
    /// MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment dgvAlign = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter:
                dgvAlign = DataGridViewContentAlignment.MiddleCenter;
                break;
            case ContentAlignment.MiddleRight:
                dgvAlign = DataGridViewContentAlignment.MiddleRight;
                break;
        }
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = dgvAlign, ForeColor = Color.Black };
        return col;
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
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
    /// Draws a white letter centered on a transparent 20×20 bitmap. Each call returns a new image,
    /// which the receiving button keeps.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using (Graphics g = Graphics.FromImage((Image)bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (var font = new Font("굴림", 10f, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(letter, font, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
        }
        return (Image)bmp;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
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

    /// <summary>
    /// All the gradient stops and the border use the toolbar's own back color, so the professional
    /// renderer paints a flat bar.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin { get { return Color.FromArgb(51, 68, 100); } }
        public override Color ToolStripGradientMiddle { get { return Color.FromArgb(51, 68, 100); } }
        public override Color ToolStripGradientEnd { get { return Color.FromArgb(51, 68, 100); } }
        public override Color ToolStripBorder { get { return Color.FromArgb(51, 68, 100); } }
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
}
}
