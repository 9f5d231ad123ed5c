/*
 * Shows sales, cost and profit per product over a date range, optionally narrowed to one 영업부서 and
 * one 배송부서, as a detail grid plus a one-row total. ProSearch builds a LedgerQuery from two date
 * triples and the codes behind the selected combo items. It reads rows from QuatafenApiClient when
 * that client is logged in, otherwise from a local DeliveryService, and fills the detail grid
 * while summing the totals. Combo display text is mapped back to codes through _buseMap and
 * _carMap, which LoadCombos fills alongside the combos. Print and Excel use the detail grid with
 * BuildCond's text, and window bounds persist in the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// 배송부서 제품별 매출순이익 (DELI008). It runs
/// DeliveryService.GetDeliveryProductProfit / QuatafenApiClient.GetDeliveryProductProfitAsync,
/// laid out like its sibling frmDELI002.
/// </summary>
public class frmDELI008 : Form
{
    /// <summary>
    /// HKEY_CURRENT_USER key that holds this form's saved bounds.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI008";
    /// <summary>
    /// Serves as both the window caption and the report title for print and Excel.
    /// </summary>
    private const string TITLE = "제품별매출순이익";

    /// <summary>
    /// Set in Form_Shown, so Form_Resize ignores the resizes caused by SetBounds in RestoreSettings
    /// during Load.
    /// </summary>
    private bool _formShown;

    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtStYY;
    private TextBox txtStMM;
    private TextBox txtStDD;
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnStPick;
    private Button btnEdPick;
    private ComboBox cboBuseCd;
    private ComboBox cboCarCd;
    private DataGridView dgvHap;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Maps each combo item's display text ("code name") to its code, including a blank entry that
    /// maps to an empty code. Only LoadCombos fills these maps, and CodeOf reads them.
    /// </summary>
    private readonly Dictionary<string, string> _buseMap = new();
    private readonly Dictionary<string, string> _carMap  = new();

    public frmDELI008()
    {
        InitializeComponent();
        // InitializeComponent is empty, so every control is created here before the lifecycle
        // handlers are attached.
        InitializeComponent_Impl();
        Load         += Form_Load;
        Shown        += Form_Shown;
        FormClosed   += Form_FormClosed;
        Resize       += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e){
        // No combo here depends on the date, so combos and dates can be filled in either order.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    private void Form_Shown(object sender, EventArgs e){ _formShown = true; txtStYY.Focus(); }

    private void Form_FormClosed(object sender, FormClosedEventArgs e){
        // Minimized bounds are not saved, so the last normal position survives.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDELI008");
    }

    private void Form_Resize(object sender, EventArgs e){
        // After the form is shown, each resize writes the bounds.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// With KeyPreview on, these shortcuts fire before the focused control sees the key, and
    /// returning true consumes it.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData){
        switch (keyData){
            case Keys.F6:  ProSearch(); return true;
            case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, TITLE, BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, TITLE, BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape:  Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ════════════════ 초기 세팅 ════════════════

    private void InitDateInputs(){
        // Start and end both default to today, a one-day range. A single DateTime read keeps all
        // six values consistent.
        var dt = DateTime.Now;
        txtStYY.Text = dt.ToString("yyyy");
        txtStMM.Text = dt.ToString("MM");
        txtStDD.Text = dt.ToString("dd");
        txtEdYY.Text = dt.ToString("yyyy");
        txtEdMM.Text = dt.ToString("MM");
        txtEdDD.Text = dt.ToString("dd");
    }

    /// <summary>영업부서·배송부서를 WJ010 에서 콤보로 로드.</summary>
    private void LoadCombos(){
        // Combos and maps are cleared together and both seeded with a blank entry, the "all"
        // choice that yields an empty code.
        cboBuseCd.Items.Clear(); _buseMap.Clear();
        cboBuseCd.Items.Add(""); _buseMap.Add("", "");
        cboCarCd.Items.Clear(); _carMap.Clear();
        cboCarCd.Items.Add(""); _carMap.Add("", "");
        try {
            using var conn = DbHelper.GetMainConnection();
            // 영업부서 items come from WJ010 rows with gubun_010 = 'P' and 배송부서 items from rows with
            // 'C', each ordered by code.
            foreach (var b in conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd })){
                string disp = (b.code + " " + b.name).Trim();
                cboBuseCd.Items.Add(disp);
                // If two rows produce the same display text, the combo lists it twice but the map
                // keeps the first code.
                if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, b.code);
            }
            foreach (var c in conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                new { S = AppGlobals.SaupCd })){
                string disp = (c.code + " " + c.name).Trim();
                cboCarCd.Items.Add(disp);
                if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, c.code);
            }
        } catch (Exception ex) {
            // On error the only action is logging. The combos keep the items added before the
            // failure, at least the blank one.
            ErrorLogger.Log("frmDELI008.LoadCombos", ex);
        }
        // Both filters start on the blank item.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;
    }

    /// <summary>
    /// The map lookup returns the stored code exactly. Text missing from the map falls back to the
    /// part before the first space, so "P1 ABC" gives "P1", and blank text gives "".
    /// </summary>
    private string CodeOf(ComboBox cbo, Dictionary<string, string> map){
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        if (map.TryGetValue(t, out string code)) return code;
        int sp = t.IndexOf(' ');
        return sp > 0 ? t.Substring(0, sp) : t;
    }

    // ════════════════ 키보드/포커스 ════════════════

    private void ymd_KeyDown(object sender, KeyEventArgs e){
        // Enter walks the six date boxes in order, start year through end day, and then moves to
        // 영업부서.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // The array order defines the focus order; a sender not in the array is ignored.
        var boxes = new[]{ txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
        for (int n = 0; n < boxes.Length; n++){
            if (sender == boxes[n]){
                if (n + 1 < boxes.Length){ boxes[n+1].Focus(); boxes[n+1].SelectAll(); }
                else { cboBuseCd.Focus(); }
                return;
            }
        }
    }

    private void txt_Enter(object sender, EventArgs e){
        // SelectAll is posted with BeginInvoke so it runs after the focus change finishes rather
        // than being undone by it.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void cboBuseCd_KeyDown(object sender, KeyEventArgs e){
        // The Enter chain continues from 영업부서 to 배송부서, and Enter in 배송부서 runs the search.
        if (e.KeyCode == Keys.Enter){ e.SuppressKeyPress = true; cboCarCd.Focus(); }
    }

    private void cboCarCd_KeyDown(object sender, KeyEventArgs e){
        if (e.KeyCode == Keys.Enter){ e.SuppressKeyPress = true; ProSearch(); }
    }

    // ════════════════ 조회 ════════════════

    /// <summary>
    /// DELI008 조회. 로그인 시 QuatafenApiClient.GetDeliveryProductProfitAsync, 그 외에는
    /// Core DeliveryService.GetDeliveryProductProfit 경유.
    /// </summary>
    private void ProSearch(){
        // Each box is trimmed and month and day are padded to two digits, so month "3" and day "7"
        // end in "0307". The outer PadLeft(8,'0') only affects years shorter than four characters.
        string startYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string endYmd   = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // Buse and Car carry codes, not display text, and blank selections give empty codes.
        var q = new SylaFen.Core.Models.LedgerQuery {
            Saup = AppGlobals.SaupCd, StartYmd = startYmd, EndYmd = endYmd,
            Buse = CodeOf(cboBuseCd, _buseMap), Car = CodeOf(cboCarCd, _carMap) };

        try {
            // Layout is suspended during the refill and resumed in finally, which also restores
            // the cursor on error.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgvHap.SuspendLayout();
            dgv.Rows.Clear(); dgvHap.Rows.Clear();

            int cnt = 0;
            // Running totals for the summary row, one for each numeric column.
            decimal hQty = 0, hAmt = 0, hVat = 0, hHap = 0, hWon = 0, hPrf = 0;
            // A logged-in session goes through the API client: the UI thread blocks on the result,
            // and null is treated as an empty list. Otherwise DeliveryService reads through a
            // DeliveryRepository.
            IReadOnlyList<SylaFen.Core.Models.DeliveryProductProfitRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetDeliveryProductProfitAsync(q).GetAwaiter().GetResult()
                  ?? new List<SylaFen.Core.Models.DeliveryProductProfitRow>()
                : new SylaFen.Core.Services.DeliveryService(
                    new SylaFen.Core.Data.DeliveryRepository(SylaFen.WinFormsDbConnectionProvider.Instance))
                    .GetDeliveryProductProfit(q);
            foreach (var r in rows){
                // Null amounts count as 0 in both the cells and the totals. won comes from
                // ibhap_120 and is shown under 원가.
                decimal qty = r.eaqty ?? 0, amt = r.amt_120 ?? 0, vat = r.vat_120 ?? 0, hap = r.hap_120 ?? 0;
                decimal won = r.ibhap_120 ?? 0, prf = r.profit ?? 0;
                // Cell order matches the eleven dgv columns. Each row's rate is derived from that
                // row's profit and its 합계 (hap).
                dgv.Rows.Add(
                    (r.jpcd_120 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(), (r.unit_020 ?? "").Trim(), (r.danwi_020 ?? "").Trim(),
                    FmtN(qty), FmtN(amt), FmtN(vat), FmtN(hap), FmtN(won), FmtN(prf), FmtRate(prf, hap));
                cnt++;
                hQty += qty; hAmt += amt; hVat += vat; hHap += hap; hWon += won; hPrf += prf;
            }

            // The total rate comes from summed profit over summed 합계, not from averaging row
            // rates. Rows with profit 10 on 100 and 0 on 900 give 10/1000, which is 1, not 5.
            dgvHap.Rows.Add("합계", FmtN(hQty), FmtN(hAmt), FmtN(hVat), FmtN(hHap), FmtN(hWon), FmtN(hPrf), FmtRate(hPrf, hHap));
            // dgvHap holds a single row after each search, so Rows[0] is the total row. It is
            // added even with no data, showing all zeros.
            var hsty = dgvHap.Rows[0].DefaultCellStyle;
            hsty.BackColor = Color.FromArgb(255, 245, 220);
            hsty.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hsty.ForeColor = Color.Black;

            // Shows the row count and the yyyyMMdd range actually queried.
            lblStatus.Text = $"  조회 완료 — 전체자료수:{cnt:#,##0}건   /   매출일 {startYmd}~{endYmd}";
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex){
            // Errors are logged and shown, and the grids stay cleared.
            ErrorLogger.Log("frmDELI008.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally {
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Formats with up to two decimals and thousands separators, dropping trailing zeros: 1234.5
    /// gives "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    /// <summary>이익율 = 이익 ÷ 매출합계 × 100 (소수 2자리 절사), 매출 0 이면 "0.00".</summary>
    private static string FmtRate(decimal profit, decimal sale)
    {
        // A zero 합계 returns the fixed text "0.00" instead of dividing by zero.
        if (sale == 0) return "0.00";
        // Scaling by 10000 before Math.Truncate cuts toward zero at two decimals. 1234/5000 → 2468
        // → 24.68, 1/3 → 3333.33 → 33.33 and -1/3 → -33.33. The "0.##" format then drops trailing
        // zeros, so 1/4 prints "25".
        return (Math.Truncate(profit / sale * 100m * 100m) / 100m).ToString("0.##");
    }

    private string BuildCond(){
        // The condition text uses raw, unpadded date box values. A blank 영업부서 is printed as 전체,
        // and a blank 배송부서 is left out.
        string stYmd = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
        string edYmd = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        string buseTxt = (cboBuseCd.Text ?? "").Trim();
        string carTxt = (cboCarCd.Text ?? "").Trim();
        string cond = $"매출일 : {stYmd} ~ {edYmd}     영업부서 : " + (buseTxt.Length > 0 ? buseTxt : "전체");
        if (carTxt.Length > 0) cond += "     배송 : " + carTxt;
        return cond;
    }

    // ════════════════ 달력 ════════════════

    private void btnStPick_Click(object sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);

    /// <summary>
    /// The pickers only write into the date boxes. No list depends on the dates here, so nothing is
    /// refreshed afterwards.
    /// </summary>
    private void btnEdPick_Click(object sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);

    private void btnSearch_Click(object sender, EventArgs e)     => ProSearch();
    /// <summary>
    /// Print and export use the detail grid only; the total row in dgvHap is not included.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e)      => GridReportHelper.PrintGrid(this, dgv, TITLE, BuildCond());
    private void btnExcel_Click(object sender, EventArgs e)      => GridReportHelper.ExcelExport(this, dgv, TITLE, BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e)      => Close();

    /// <summary>
    /// Writes the bounds as DWORDs under REG_ROOT, creating the key when needed. Errors are
    /// swallowed.
    /// </summary>
    private void SaveSettings(){
        try {
            using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT",   Left,          RegistryValueKind.DWord);
            k.SetValue("FORM_TOP",    Top,           RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH",  Width,         RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height,        RegistryValueKind.DWord);
        } catch { /* 저장 실패 시 무시 */ }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // Without a saved key the form keeps the 1500×820 size from InitializeComponent_Impl.
            // The defaults below cover only missing values.
            if (k == null) return;
            int w       = Convert.ToInt32(k.GetValue("FORM_WIDTH",  1500));
            int h       = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820));
            int left    = Convert.ToInt32(k.GetValue("FORM_LEFT",    60));
            int top     = Convert.ToInt32(k.GetValue("FORM_TOP",     60));
            // Size is raised to at least MinimumSize (1400×720), while the position is used as
            // stored.
            SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { /* 복원 실패 시 무시 */ }
    }

    private void InitializeComponent_Impl(){
        tsMain = new ToolStrip(); btnSearch=new ToolStripButton(); btnPrint=new ToolStripButton();
        btnExcel=new ToolStripButton(); btnPrintSetup=new ToolStripButton(); btnClose=new ToolStripButton();
        pnlSearch=new Panel();
        txtStYY=new TextBox(); txtStMM=new TextBox(); txtStDD=new TextBox(); btnStPick=new Button();
        txtEdYY=new TextBox(); txtEdMM=new TextBox(); txtEdDD=new TextBox(); btnEdPick=new Button();
        cboBuseCd=new ComboBox(); cboCarCd=new ComboBox();
        dgv=new DataGridView(); dgvHap=new DataGridView();
        stBar=new StatusStrip(); lblStatus=new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
        // Every date box shares the Enter navigation and select-all on focus. There is no Leave
        // handler, since nothing is refreshed from the dates.
        foreach (var tb in new[]{ txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD }){
            tb.KeyDown += ymd_KeyDown; tb.Enter += txt_Enter;
        }
        btnStPick.Click += btnStPick_Click; btnEdPick.Click += btnEdPick_Click;
        // Only KeyDown is wired on the combos, so changing a selection does nothing until a search
        // runs.
        cboBuseCd.KeyDown += cboBuseCd_KeyDown; cboCarCd.KeyDown += cboCarCd_KeyDown;

        SuspendLayout();

        // Tag matches the key passed to RemoveMenuTab on close.
        Text=TITLE; Tag="FRMDELI008"; BackColor=Color.FromArgb(240, 242, 248);
        AutoScaleMode=AutoScaleMode.None; MinimumSize=new Size(1400,720);
        KeyPreview = true;
        Size=new Size(1500,820);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // DarkRenderer keeps the strip background the same flat color.
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)",  Ic("S"), Color.FromArgb(  0,100,180));
        SetTsBtn(btnPrint,  "인쇄(F9)",  Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnExcel,  "엑셀(F10)", Ic("X"), Color.FromArgb(  0,130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnClose,  "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]{
            btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(), btnClose
        });

        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        // PlaceDateRangeInline lays out both date triples and their picker buttons, and the combos
        // follow at fixed x offsets 328 and 462.
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);

        ConfigGrid(dgvHap, 30);
        dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
        // The 470 label width equals dgv's first four columns (80+220+110+60), and the seven
        // numeric widths repeat dgv's, so each total sits under its detail column.
        dgvHap.Columns.Add(NewCol("",        470, ContentAlignment.MiddleCenter, true));
        dgvHap.Columns.Add(NewCol("수량",     90, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("공급가",  110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("부가세",  100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("합계",    110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("원가",    110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익",    110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익율",   70, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is disabled so detail rows stay in the order they were returned.
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("품번",     80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",    220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",    110, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",     60, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("수량",     90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가",  110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세",  100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("합계",    110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("원가",    110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익",    110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율",   70, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        stBar.BackColor = Color.FromArgb(51,68,100); stBar.SizingGrip = false;
        lblStatus.ForeColor=Color.White; lblStatus.Font=new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize=true; lblStatus.Spring=true; lblStatus.TextAlign=ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking runs in reverse add order. The status bar and toolbar dock first, then the
        // search panel and total grid stack beneath the toolbar, and dgv fills the rest.
        Controls.Add(dgv); Controls.Add(dgvHap); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

        // Each date triple gets its own DateInputFormatter attachment.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false); PerformLayout();
    }

    // ════════════════ 헬퍼 ════════════════

    private void ConfigGrid(DataGridView g, int rowH){
        // Sets up a read-only grid with full-row single selection, no row headers and no user add
        // or delete. Header visual styles are turned off so the dark header colors apply.
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210,215,230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51,68,100); h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    /// <summary>
    /// Label columns get a shaded bold style, used for dgvHap's 합계 caption column. Alignments other
    /// than center and right become left.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false){
        // ContentAlignment → DataGridViewContentAlignment 변환
        DataGridViewContentAlignment ga = align switch {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        var style = new DataGridViewCellStyle { Alignment = ga, ForeColor = Color.Black };
        if (isLabel){ style.BackColor = Color.FromArgb(230,235,248); style.Font = new Font("굴림", 10f, FontStyle.Bold); }
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
    }

private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg){
        // Every button is a fixed 110×32 with the icon on the left and the caption on the right,
        // so all toolbar entries are the same size.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4,0,8,0);
    }

    private static Image Ic(string letter){
        // The icon bitmap matches tsMain.ImageScalingSize (20×20) and holds one centered white
        // letter. Only the Graphics, font and format are disposed; the bitmap goes to the caller.
        var bmp = new Bitmap(20,20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var fnt = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment=StringAlignment.Center, LineAlignment=StringAlignment.Center };
        g.DrawString(letter, fnt, Brushes.White, new RectangleF(0,0,20,20), sf);
        return bmp;
    }

    protected override void Dispose(bool disposing)
    {
        try {
            // base.Dispose runs in finally even if disposing the container throws.
            if (disposing && components != null) components.Dispose();
        } finally {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Empty; the constructor relies on InitializeComponent_Impl for all setup.
    /// </summary>
    private void InitializeComponent()
    {
    }

    // ── 툴바용 dark 팔레트/렌더러 ──
    private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    /// <summary>
    /// Sets the gradient begin, middle and end and the border to the toolbar color, so the
    /// professional renderer draws a flat dark strip.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin                  => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientMiddle                 => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientEnd                    => Color.FromArgb(51,68,100);
        public override Color ToolStripBorder                         => Color.FromArgb(51,68,100);
    }
}
