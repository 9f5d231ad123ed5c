/*
 * Shows a per-customer sales, collection, receivable and profit summary for a date range,
 * optionally narrowed by two combo filters, with a pinned totals grid above the detail grid. On
 * load the form restores its saved bounds from the registry, fills both combos from WJ010 and sets
 * both dates to today. ProSearch turns the date boxes into yyyyMMdd keys and the combo text into
 * codes through CodeOf. It then fetches rows from QuatafenApiClient when logged in, or from the
 * local DeliveryService otherwise, and fills both grids. Window bounds are written back to the
 * registry on resize once the form is shown, and on close unless the window is minimized.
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
using static Dapper.SqlMapper;

namespace SylaFen;

public class frmDELI002 : Form
{
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER shared by SaveSettings and RestoreSettings, so both
    /// read and write the same four bound values.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI002";

    /// <summary>
    /// Set only in Form_Shown. Form_Resize checks it so that the resizes raised while building the
    /// form and applying restored bounds in Load do not write settings before the form is
    /// displayed.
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

    // ── 콤보 맵 ─────────────────────────────────────────
    private readonly Dictionary<string, string> _buseMap = new();
    /// <summary>
    /// Like _buseMap, keys are the displayed "code name" text and values the bare code. The blank
    /// first entry maps to "", which ProSearch passes on as an empty filter.
    /// </summary>
    private readonly Dictionary<string, string> _carMap  = new();

    /// <summary>
    /// InitializeComponent is empty, so every control comes from InitializeComponent_Impl. The
    /// form-level events are attached only after those controls exist.
    /// </summary>
    public frmDELI002()
    {
        // 1. 디자이너 초기화
        InitializeComponent();

        // 2. 컨트롤 생성/설정
        InitializeComponent_Impl();

        // 3. 이벤트 연결
        Load         += Form_Load;
        // Shown fires after Load, so focus and the resize-save gate are set only once the restored
        // bounds and combos are in place.
        Shown        += Form_Shown;
        FormClosed   += Form_FormClosed;
        Resize       += Form_Resize;
    }

    /// <summary>
    /// RestoreSettings runs first so the saved size and position apply before the form appears.
    /// Combos and dates are then filled before the user can search.
    /// </summary>
    private void Form_Load(object sender, EventArgs e){
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    /// <summary>
    /// Opening the resize gate here means later user resizes are saved. Focus starts on the
    /// start-year box, which begins the Enter-key chain through the search fields.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e){ _formShown = true; txtStYY.Focus(); }

    /// <summary>
    /// Bounds are skipped while minimized because Left, Top, Width and Height then describe the
    /// minimized window. The MDI parent, when it is a frmMain, is asked to drop the tab keyed by
    /// the same string as the form's Tag.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e){
        if (WindowState != FormWindowState.Minimized) SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDELI002");
    }

    /// <summary>
    /// Saves on every resize after display, so the last size survives even if the form is closed
    /// while minimized.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e){
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Returning true marks the key as handled so the focused control does not also receive it.
    /// Every other key goes to the base implementation.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData){
        switch (keyData){
            case Keys.F6:  ProSearch(); return true;
            // F9 and F10 work on the main grid only, with BuildCond as the heading text. The
            // "[합계]" row that ProSearch appends to dgv is therefore part of the output, while
            // dgvHap is not.
            case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "배송부서이익집계", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "배송부서이익집계", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape:  Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ════════════════ 초기 세팅 ════════════════

    private void InitDateInputs(){
        // Start and end both default to today, so a search without edits covers a single day.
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
        // A blank first item stands for "all" and maps to "". It is added before the query so it
        // stays even if the database call fails.
        cboBuseCd.Items.Clear(); _buseMap.Clear();
        cboBuseCd.Items.Add(""); _buseMap.Add("", "");

        cboCarCd.Items.Clear(); _carMap.Clear();
        cboCarCd.Items.Add(""); _carMap.Add("", "");

        try {
            // One connection serves both queries. On any exception the error is logged and the
            // combos keep whatever items were added before the failure.
            using var conn = DbHelper.GetMainConnection();
            foreach (var b in conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd })){
                // Trim drops the trailing space when the name is empty, e.g. code "P01" with name
                // "" shows as "P01". When two rows give the same text, the first code is kept in
                // the map.
                string disp = (b.code + " " + b.name).Trim();
                cboBuseCd.Items.Add(disp);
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
            ErrorLogger.Log("frmDELI002.LoadCombos", ex);
        }

        // Index 0 always exists because of the blank item, so the initial selection is "no filter"
        // even after a failed load.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;
    }

    /// <summary>콤보 표시값 → 코드. 맵에 없으면 앞토큰, 빈 값은 "".</summary>
    private string CodeOf(ComboBox cbo, Dictionary<string, string> map){
        // Map lookup gives the stored code. When the text is not in the map, the part before the
        // first space is used, e.g. "P01 Seoul" gives "P01", and text without a space is returned
        // whole. Empty text yields "".
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        if (map.TryGetValue(t, out string code)) return code;
        int sp = t.IndexOf(' ');
        return sp > 0 ? t.Substring(0, sp) : t;
    }

    // ════════════════ 키보드/포커스 ════════════════

    private void ymd_KeyDown(object sender, KeyEventArgs e){
        // Enter walks the six date boxes in order and then moves to the department combo.
        // SuppressKeyPress keeps the Enter keystroke from also reaching the text box.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        var boxes = new[]{ txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
        for (int n = 0; n < boxes.Length; n++){
            // The sender is matched by reference against the same six boxes this handler is
            // attached to in InitializeComponent_Impl.
            if (sender == boxes[n]){
                if (n + 1 < boxes.Length){ boxes[n+1].Focus(); boxes[n+1].SelectAll(); }
                else { cboBuseCd.Focus(); }
                return;
            }
        }
    }

    private void txt_Enter(object sender, EventArgs e){
        // BeginInvoke posts SelectAll to run after the focus change completes, so the caret
        // placement done while entering the box does not override the selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>
    /// Enter on the department combo moves on to the delivery combo, continuing the keyboard chain
    /// from the date boxes.
    /// </summary>
    private void cboBuseCd_KeyDown(object sender, KeyEventArgs e){
        if (e.KeyCode == Keys.Enter){ e.SuppressKeyPress = true; cboCarCd.Focus(); }
    }

    /// <summary>
    /// Enter on the last combo ends the chain by running the search directly.
    /// </summary>
    private void cboCarCd_KeyDown(object sender, KeyEventArgs e){
        if (e.KeyCode == Keys.Enter){ e.SuppressKeyPress = true; ProSearch(); }
    }

    // ════════════════ 조회 ════════════════

    private class ProfitRow
    {
        /// <summary>
        /// Property names match the column aliases selected by BuildSql one for one, so a Dapper
        /// query over that SQL can map into this type by name.
        /// </summary>
        public string buse { get; set; }
        public string busenm { get; set; }
        public string custcd { get; set; }
        public string sangho { get; set; }
        /// <summary>
        /// The amounts are nullable because SQL SUM returns NULL when nothing is summed.
        /// </summary>
        public decimal? junmisu { get; set; }
        public decimal? hap { get; set; }
        public decimal? bphap { get; set; }
        public decimal? cash { get; set; }
        public decimal? bill { get; set; }
        public decimal? halin { get; set; }
        public decimal? wonhap { get; set; }
        public decimal? profit { get; set; }
        public decimal? hunmisu { get; set; }
    }

    /// <summary>
    /// DELI002 조회. 전미수/매출/매출반품/순매출/수금/할인/현미수/원가/이익 집계를
    /// 로그인 시 QuatafenApiClient.GetDeliveryProfitSummaryAsync, 그 외에는
    /// Core DeliveryService.GetDeliveryProfitSummary 경유로 가져온다.
    /// </summary>
    private void ProSearch(){
        // Month and day are left-padded to two digits and the concatenation to eight characters
        // with '0', so a short entry still yields an 8-character yyyyMMdd key; e.g. "2024" + "3"
        // + "5" gives "20240305".
        string startYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // Built the same way as startYmd. Both keys are plain strings, so fixed eight-character
        // padding keeps them in yyyyMMdd order.
        string endYmd   = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The blank combo entry gives "", which is passed as is in the query's Buse and Car
        // fields.
        string buse = CodeOf(cboBuseCd, _buseMap);
        string car  = CodeOf(cboCarCd,  _carMap);

        try {
            // Layout is suspended while rows are added. The finally block resumes both grids and
            // restores the cursor even when the fetch throws.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout(); dgv.Rows.Clear();
            dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

            // Running totals, one per numeric column. They feed both the in-grid total row and the
            // pinned dgvHap row.
            decimal hJun = 0, hHap = 0, hBp = 0, hSum = 0, hWon = 0, hPrf = 0, hCash = 0, hHal = 0, hHun = 0;
            int cnt = 0;
            // The async call is blocked on, so the UI thread waits for the result. GetResult
            // rethrows the original exception rather than an AggregateException, so the catch
            // below logs it directly. Both branches build the same LedgerQuery.
            var rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetDeliveryProfitSummaryAsync(
                    new SylaFen.Core.Models.LedgerQuery {
                        Saup = AppGlobals.SaupCd, StartYmd = startYmd, EndYmd = endYmd,
                        Buse = buse, Car = car }).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.DeliveryService(
                    new SylaFen.Core.Data.DeliveryRepository(SylaFen.WinFormsDbConnectionProvider.Instance))
                    .GetDeliveryProfitSummary(new SylaFen.Core.Models.LedgerQuery {
                        Saup = AppGlobals.SaupCd, StartYmd = startYmd, EndYmd = endYmd,
                        Buse = buse, Car = car });
            // Each null amount is treated as 0, so a missing sum shows as "0" and adds nothing to
            // the totals.
            foreach (var r in rows){
                decimal jun   = r.junmisu ?? 0;
                decimal hap   = r.hap ?? 0;
                decimal bp    = r.bphap ?? 0;
                // Returns are added, not subtracted, matching the hap + bphap - wonhap profit
                // formula in BuildSql. For example, sales of 1,000 with returns of -100 give 900.
                decimal sunHap= hap + bp;                 // 순매출 = 매출 + 매출반품
                decimal won   = r.wonhap ?? 0;
                decimal prf   = r.profit ?? 0;
                // Bills are folded into the collection column, e.g. cash 300 and bill 200 show as
                // 500.
                decimal cash  = (r.cash ?? 0) + (r.bill ?? 0); // 수금 = 수금 + 어음
                decimal hal   = r.halin ?? 0;
                decimal hun   = r.hunmisu ?? 0;
                // The twelve values follow dgv's column order: code, name, nine amounts and the
                // rate. A column added to dgv needs a value added here at the same position.
                dgv.Rows.Add(
                    (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(),
                    FmtN(jun), FmtN(hap), FmtN(bp), FmtN(sunHap),
                    FmtN(cash), FmtN(hal), FmtN(hun), FmtN(won), FmtN(prf),
                    FmtRate(prf, sunHap));
                cnt++;
                hJun += jun; hHap += hap; hBp += bp; hSum += sunHap;
                hWon += won; hPrf += prf; hCash += cash; hHal += hal; hHun += hun;
            }
            // The in-grid total row is appended only when there are detail rows, so it is part of
            // print and Excel output. The pinned dgvHap row is added every time and shows zeros on
            // an empty result.
            if (cnt > 0)
                AddSumRow("[합계]", hJun, hHap, hBp, hSum, hCash, hHal, hHun, hWon, hPrf);

            // 합계 고정행
            dgvHap.Rows.Add(
                "합계", FmtN(hJun), FmtN(hHap), FmtN(hBp), FmtN(hSum),
                FmtN(hCash), FmtN(hHal), FmtN(hHun), FmtN(hWon), FmtN(hPrf), FmtRate(hPrf, hSum));
            // dgvHap was cleared above and has user row-adding disabled, so index 0 is the single
            // totals row just added.
            var hsty = dgvHap.Rows[0].DefaultCellStyle;
            hsty.BackColor = Color.FromArgb(255, 245, 220);
            hsty.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hsty.ForeColor = Color.Black;

            // The count excludes the appended total row because cnt is only incremented in the
            // loop.
            lblStatus.Text = $"  조회 완료 — 전체자료수:{cnt:#,##0}건   /   매출일 {startYmd}~{endYmd}";
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex){
            ErrorLogger.Log("frmDELI002.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally {
            // ResumeLayout pairs with the SuspendLayout calls above, which run at the top of the
            // try block before anything can throw.
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>WJ320_VIEW_SALESUM 집계 SQL.</summary>
    private string BuildSql(string buse, string car){
        // Combines two branches with UNION ALL. The first turns each record before @ST (from @GI
        // on) into an opening receivable and zeroes every other amount. The second takes the
        // amounts inside @ST..@ED with zero opening. The outer query groups per department and
        // customer. The caller must bind @S, @GI, @ST and @ED, and @B or @C only when buse or car
        // is non-empty, because only then are those conditions appended.
        var sb = new System.Text.StringBuilder();
        sb.Append("SELECT buse, busenm, custcd, sangho, ");
        sb.Append("       SUM(junmisu) AS junmisu, ");
        sb.Append("       SUM(hap)     AS hap, ");
        sb.Append("       SUM(bphap)   AS bphap, ");
        sb.Append("       SUM(cash)    AS cash, ");
        sb.Append("       SUM(bill)    AS bill, ");
        sb.Append("       SUM(halin)   AS halin, ");
        sb.Append("       SUM(wonhap)  AS wonhap, ");
        // Profit is net sales minus cost. The closing receivable is opening plus sales plus
        // returns minus cash, bills and discount; e.g. 500 + 1,000 - 100 - 300 - 0 - 50 = 1,050.
        sb.Append("       SUM(hap + bphap - wonhap)                        AS profit, ");
        sb.Append("       SUM(junmisu + hap + bphap - cash - bill - halin) AS hunmisu ");
        sb.Append("  FROM ( ");
        // 전일까지 전미수
        sb.Append("    SELECT buse, busenm, custcd, sangho, ");
        sb.Append("           (junmisu + hap + bphap - cash - bill - halin) AS junmisu, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS hap,  CAST(0 AS DECIMAL(18,0)) AS bphap, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS cash, CAST(0 AS DECIMAL(18,0)) AS bill, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS halin, CAST(0 AS DECIMAL(18,0)) AS wonhap ");
        sb.Append("      FROM WJ320_VIEW_SALESUM ");
        sb.Append("     WHERE saup = @S AND ymd >= @GI AND ymd < @ST ");
        if (buse.Length > 0) sb.Append("       AND buse = @B ");
        if (car .Length > 0) sb.Append("       AND car = @C ");
        sb.Append("    UNION ALL ");
        // 기간내 매출/수금
        sb.Append("    SELECT buse, busenm, custcd, sangho, ");
        sb.Append("           CAST(0 AS DECIMAL(18,0)) AS junmisu, ");
        sb.Append("           (hap) AS hap, (bphap) AS bphap, ");
        // Card and bank receipts are added into the cash column here, so the outer SUM(cash)
        // already includes them.
        sb.Append("           (cash + slcard + slbank) AS cash, (bill) AS bill, ");
        sb.Append("           (halin) AS halin, (wonhap) AS wonhap ");
        sb.Append("      FROM WJ320_VIEW_SALESUM ");
        // Keys whose day part is "00" (e.g. 20240300) are left out of the period amounts. The
        // opening-balance branch has no such condition, so such records before @ST still count
        // there.
        sb.Append("     WHERE saup = @S AND ymd BETWEEN @ST AND @ED AND SUBSTRING(ymd,7,2) <> '00' ");
        if (buse.Length > 0) sb.Append("       AND buse = @B ");
        if (car .Length > 0) sb.Append("       AND car = @C ");
        sb.Append("  ) aa ");
        // Grouping on the name columns as well as the codes gives one row per distinct code and
        // name pair.
        sb.Append("  GROUP BY buse, busenm, custcd, sangho ");
        sb.Append("  ORDER BY custcd ASC");
        return sb.ToString();
    }

    private void AddSumRow(string label, decimal jun, decimal sl, decimal bp, decimal sun,
                           decimal cash, decimal hal, decimal hun, decimal won, decimal prf){
        // Rows.Add returns the new row's index, which is used to style that row. The code column
        // is left blank and the label goes in the name column.
        int r = dgv.Rows.Add(
            "", label, FmtN(jun), FmtN(sl), FmtN(bp), FmtN(sun),
            FmtN(cash), FmtN(hal), FmtN(hun), FmtN(won), FmtN(prf),
            FmtRate(prf, sun));
        var st = dgv.Rows[r].DefaultCellStyle;
        st.BackColor = Color.FromArgb(255, 245, 220);
        st.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        st.ForeColor = Color.Black;
    }

    /// <summary>
    /// Adds thousands separators and keeps at most two decimals without trailing zeros, e.g.
    /// 1234567.5 gives "1,234,567.5" and 0 gives "0".
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    private static string FmtRate(decimal profit, decimal sun)
    {
        // Zero net sales short-circuits to avoid division by zero. The result "0.00" is not what
        // the format below would produce for zero, which is "0".
        if (sun == 0) return "0.00";
        // Scales by 10,000, truncates toward zero and divides by 100, giving a percentage cut to
        // two decimals. For example, profit 1 over sales 3 gives 3333.33…, truncated to 3333, so
        // "33.33"; profit -1 over 3 gives "-33.33".
        return (Math.Truncate(profit / sun * 100m * 100m) / 100m).ToString("0.##");
    }

    private string BuildCond(){
        // Uses the raw box text, not the padded keys used for the query, so a month typed as "3"
        // appears as "2024-3-5". The combo display text is used as is, and a blank department
        // shows as "전체".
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
    /// Both pickers use the same helper with their own button and three date boxes, so start and
    /// end stay symmetric.
    /// </summary>
    private void btnEdPick_Click(object sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);

    /// <summary>
    /// Each toolbar button calls the same action as its keyboard shortcut in ProcessCmdKey.
    /// </summary>
    private void btnSearch_Click(object sender, EventArgs e)     => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e)      => GridReportHelper.PrintGrid(this, dgv, "배송부서이익집계", BuildCond());
    private void btnExcel_Click(object sender, EventArgs e)      => GridReportHelper.ExcelExport(this, dgv, "배송부서이익집계", BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e)      => Close();

    /// <summary>
    /// CreateSubKey opens the key or creates it if absent. Every value is written as a DWord, and
    /// any exception is swallowed so a failed save never interrupts closing or resizing.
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

    /// <summary>
    /// When the key does not exist, the 1500×820 size set in InitializeComponent_Impl stays.
    /// Missing single values fall back to the literals here. Width and height are raised to
    /// MinimumSize, so a stored width of 1200 becomes 1400.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (k == null) return;
            int w       = Convert.ToInt32(k.GetValue("FORM_WIDTH",  1500));
            int h       = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820));
            int left    = Convert.ToInt32(k.GetValue("FORM_LEFT",    60));
            int top     = Convert.ToInt32(k.GetValue("FORM_TOP",     60));
            SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { /* 복원 실패 시 무시 */ }
    }

    /// <summary>
    /// Creates every control, wires handlers, and lays out the toolbar, search panel, both grids
    /// and status bar. Layout is suspended throughout and performed once at the end.
    /// </summary>
    private void InitializeComponent_Impl(){
        tsMain = new ToolStrip(); btnSearch=new ToolStripButton(); btnPrint=new ToolStripButton();
        btnExcel=new ToolStripButton(); btnPrintSetup=new ToolStripButton(); btnClose=new ToolStripButton();
        pnlSearch=new Panel();
        txtStYY=new TextBox(); txtStMM=new TextBox(); txtStDD=new TextBox(); btnStPick=new Button();
        txtEdYY=new TextBox(); txtEdMM=new TextBox(); txtEdDD=new TextBox(); btnEdPick=new Button();
        cboBuseCd=new ComboBox(); cboCarCd=new ComboBox();
        dgv=new DataGridView(); dgvHap=new DataGridView();
        stBar=new StatusStrip(); lblStatus=new ToolStripStatusLabel();

        // 이벤트 연결
        btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
        foreach (var tb in new[]{ txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD }){
            tb.KeyDown += ymd_KeyDown; tb.Enter += txt_Enter;
        }
        btnStPick.Click += btnStPick_Click; btnEdPick.Click += btnEdPick_Click;
        cboBuseCd.KeyDown += cboBuseCd_KeyDown; cboCarCd.KeyDown += cboCarCd_KeyDown;

        SuspendLayout();

        // Form
        Text="배송부서이익집계"; Tag="FRMDELI002"; BackColor=Color.FromArgb(240, 242, 248);
        // AutoScaleMode.None keeps all sizes in fixed pixels. MinimumSize is also the lower bound
        // that RestoreSettings clamps to.
        AutoScaleMode=AutoScaleMode.None; MinimumSize=new Size(1400,720);
        KeyPreview = true;                       // ProcessCmdKey(F6/F9/F10/F12/Esc) 수신
        // Used as the window size whenever RestoreSettings finds no saved key.
        Size=new Size(1500,820);

        // Toolbar (다크 툴바: 아이콘 생성자 + 버튼별 색상)
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // DarkRenderer's color table paints the gradient and border in the same color as
        // BackColor, so the toolbar draws flat.
        tsMain.Renderer = new DarkRenderer();
        // Icons are single white letters drawn at runtime by Ic at the toolbar's 20×20 image size.
        SetTsBtn(btnSearch, "조회(F6)",  Ic("S"), Color.FromArgb(  0,100,180));
        SetTsBtn(btnPrint,  "인쇄(F9)",  Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnExcel,  "엑셀(F10)", Ic("X"), Color.FromArgb(  0,130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb( 80, 90,120));
        SetTsBtn(btnClose,  "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]{
            btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(), btnClose
        });

        // ── 조회 조건 한 줄(매출기간 · 영업부서 · 배송부서) — 툴바 바로 아래 ──
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        // DropDownList restricts Text to the loaded items, so CodeOf normally finds the text in
        // its map rather than falling back to splitting on a space.
        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);

        // dgvHap (상단 합계 고정행 — 30px)
        ConfigGrid(dgvHap, 30);
        // A height of 60 fits the 28-pixel header plus one 30-pixel row.
        dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
        // The 270-pixel label column equals dgv's code (70) plus name (200) widths, so every
        // amount column lines up under the same column in the detail grid.
        dgvHap.Columns.Add(NewCol("",        270, ContentAlignment.MiddleCenter, true));
        dgvHap.Columns.Add(NewCol("전미수",  120, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출",    110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출반품", 100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("순매출",  110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("수금",    100, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("할인",     90, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("현미수",  120, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("원가",    110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익",    110, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익율",   70, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is disabled so the values stay in the order ProSearch adds them, with the "[합계]"
        // row kept last in dgv and no string ordering of the formatted numbers.
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // dgv (메인)
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드",     70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호",    200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전미수",  120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출",    110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출반품", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("순매출",  110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금",    100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("할인",     90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현미수",  120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("원가",    110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익",    110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율",   70, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // ConfigGrid 로 이미 세팅된 컬럼 헤더/행 기본 폰트는 유지 (굴림 10pt)
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // StatusBar
        stBar.BackColor = Color.FromArgb(51,68,100); stBar.SizingGrip = false;
        lblStatus.ForeColor=Color.White; lblStatus.Font=new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize=true; lblStatus.Spring=true; lblStatus.TextAlign=ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls are laid out from the last added to the first. The status bar and
        // toolbar therefore take their edges first, then the search panel and totals grid stack
        // under the toolbar, and dgv fills what is left.
        Controls.Add(dgv); Controls.Add(dgvHap); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        // The layout suspended at the start is resumed without an immediate pass, then laid out
        // once explicitly.
        ResumeLayout(false); PerformLayout();
    }

    // ════════════════ 헬퍼 ════════════════

    private void ConfigGrid(DataGridView g, int rowH){
        // Read-only grids with no user add or delete rows, so row indexes and counts reflect only
        // the rows ProSearch adds. The rowH argument sets the template row height.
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
    /// Only MiddleCenter and MiddleRight have their own mapping; any other ContentAlignment becomes
    /// MiddleLeft. isLabel adds a shaded, bold style for the totals label column.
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

/// <summary>
/// A fixed 110×32 size with AutoSize off gives every toolbar button the same width whatever its
/// text.
/// </summary>
private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg){
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4,0,8,0);
    }

    /// <summary>
    /// Draws one white letter centered on a transparent 20×20 bitmap. The Graphics, font and format
    /// are disposed here, while the returned bitmap belongs to the button that shows it.
    /// </summary>
    private static Image Ic(string letter){
        var bmp = new Bitmap(20,20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var fnt = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment=StringAlignment.Center, LineAlignment=StringAlignment.Center };
        g.DrawString(letter, fnt, Brushes.White, new RectangleF(0,0,20,20), sf);
        return bmp;
    }

    /// <summary>
    /// components is disposed only when disposing and not null. The finally block makes sure
    /// base.Dispose runs even if that throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try {
            if (disposing && components != null) components.Dispose();
        } finally {
            base.Dispose(disposing);
        }
    }

    private void InitializeComponent()
    {
    }

    // ── 툴바용 dark 팔레트/렌더러 ──
    private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
    /// <summary>
    /// Overriding the three gradient stops and the border with one color removes the professional
    /// renderer's default gradient from the toolbar.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin                  => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientMiddle                 => Color.FromArgb(51,68,100);
        public override Color ToolStripGradientEnd                    => Color.FromArgb(51,68,100);
        public override Color ToolStripBorder                         => Color.FromArgb(51,68,100);
    }
}
