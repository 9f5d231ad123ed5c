/*
 * Runs a per-day sales change ledger search as an MDI child form and shows the results in a
 * read-only grid with a bold totals row at the end. The search uses a date range plus optional
 * sales-department, delivery-department, order-type and product filters. The grid can then be
 * printed or exported to Excel. On load, the form restores its window bounds from the current-user
 * registry, fills the three combos from WJ010, and sets the range from the first of the current
 * month to today. A search builds a LedgerQuery and passes it through the per-user SalesScope,
 * which can cancel the search by returning false. It then reads rows either from the remote API
 * client or from the local SalesService. Control properties attach their event handlers in their
 * setters, so creating controls in InitializeComponent_Impl also wires them.
 */
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// frmSALE034 — 일자별변경원장
/// </summary>
[DesignerGenerated()]
public class frmSALE034 : Form
{
    /// <summary>
    /// Per-form registry subkey under HKEY_CURRENT_USER that holds the saved window left, top,
    /// width and height as DWORDs.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE034";
    /// <summary>
    /// Stays false until the first Shown event, so Resize events raised while the form is built and
    /// restored do not overwrite the saved bounds.
    /// </summary>
    private bool _formShown;

    // ── 생성자 ────────────────────────────────────────────────────────
    public frmSALE034()
    {
        // InitializeComponent is an empty placeholder; InitializeComponent_Impl creates and lays
        // out every control. Both run before the event hooks below, so the controls exist by the
        // time Load fires.
        InitializeComponent();
        InitializeComponent_Impl();
        this.Load            += Form_Load;
        this.Shown           += Form_Shown;
        this.FormClosed      += Form_FormClosed;
        this.Resize          += Form_Resize;
    }

    // ── 폼 이벤트 ────────────────────────────────────────────────────
    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored first, then the combos are filled, then the default dates are set.
        // Nothing here runs a search, so the grid stays empty until F6 or the search button.
        RestoreSettings();
        LoadCombos();
        InitDate();
    }

    /// <summary>
    /// Only sets the flag; from here on, Form_Resize is allowed to persist bounds.
    /// </summary>
    private void Form_Shown(object? sender, EventArgs e) => _formShown = true;

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized form reports meaningless bounds, so they are not saved in that state. The
        // menu tab is removed only when the MDI parent is a frmMain; otherwise the
        // null-conditional skips the call.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSALE034");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Saving on every resize after Shown keeps the registry current even if the process ends
        // without a clean close.
        if (_formShown && this.WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // These keys act form-wide whatever control has focus, and returning true consumes them so
        // the focused control never sees them. Other keys go to the base handler.
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;

            case Keys.F9:
                // Print and export read straight from the grid as it is now, totals row included,
                // with captions built from the current filter fields. They do not re-run the
                // search.
                GridReportHelper.PrintSale034Report(this, dgv, null,
                    "일자별변경원장", BuildPeriodStr(), BuildOptStr());
                return true;

            case Keys.F10:
                GridReportHelper.ExcelExportSale034(this, dgv, null,
                    "일자별변경원장", BuildPeriodStr(), BuildOptStr());
                return true;

            case Keys.Escape:
                Close();
                return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 초기값 ───────────────────────────────────────────────────────
    private void InitDate()
    {
        // Start date is the first of the current month and end date is today; for example, on the
        // 17th the range runs from 01 to 17 of the same month and year.
        var now   = DateTime.Now;
        var start = new DateTime(now.Year, now.Month, 1);
        txtStYY.Text = start.ToString("yyyy");
        txtStMM.Text = start.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    // ── 콤보 로드 ─────────────────────────────────────────────────────
    private void LoadCombos()
    {
        // Each combo starts with a blank first entry meaning "no filter". The two maps link that
        // blank text to an empty code so lookups stay consistent.
        cboBuseCd.Items.Clear(); _buseMap.Clear();
        cboBuseCd.Items.Add("");
        _buseMap.Add("", "");
        cboCarCd.Items.Clear(); _carMap.Clear();
        cboCarCd.Items.Add("");
        _carMap.Add("", "");
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");

        // All three lists share one connection. If the query fails, the error is only logged and
        // the combos keep just their blank entry.
        try
        {
            using var conn = DbHelper.GetMainConnection();

            foreach (var r in conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 " +
                "WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList())
            {
                // Display text is "code name", trimmed, so a row with an empty name shows just the
                // code.
                var item = $"{r.code} {r.name}".Trim();
                cboBuseCd.Items.Add(item);
                // If two rows produce the same display text, the first code is kept; the duplicate
                // still appears in the list but maps back to the first.
                if (!_buseMap.ContainsKey(item)) _buseMap.Add(item, r.code);
            }

            foreach (var r in conn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 " +
                "WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList())
            {
                var item = $"{r.code} {r.name}".Trim();
                cboCarCd.Items.Add(item);
                if (!_carMap.ContainsKey(item)) _carMap.Add(item, r.code);
            }

            // The order-type combo holds names only, with no map, so ProSearch sends the selected
            // name text itself as the Orgb filter.
            foreach (var name in conn.Query<string>(
                "SELECT name_010 FROM WJ010 " +
                "WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }).AsList())
                cboOrGb.Items.Add(name);
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE034.LoadCombos", ex); }

        // Index 0 is the blank entry, which always exists even after a failed load, so each filter
        // starts unset.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex  = 0;
        cboOrGb.SelectedIndex   = 0;
    }

    // "코드 명칭" 또는 "코드" → "코드" 로 변환
    private string GetBuseCd()
    {
        // Resolution order is: empty text gives an empty code, then the map lookup, then the text
        // before the first space. Example: unmapped text "P01 본사" gives "P01", and text with no
        // space is returned whole.
        var raw = (cboBuseCd.Text ?? "").Trim();
        if (raw.Length == 0) return "";
        if (_buseMap.TryGetValue(raw, out var cd)) return cd;
        var sp = raw.IndexOf(' ');
        return sp > 0 ? raw[..sp] : raw;
    }

    /// <summary>
    /// Same resolution as GetBuseCd, using the delivery-department combo and _carMap.
    /// </summary>
    private string GetCarCd()
    {
        var raw = (cboCarCd.Text ?? "").Trim();
        if (raw.Length == 0) return "";
        if (_carMap.TryGetValue(raw, out var cd)) return cd;
        var sp = raw.IndexOf(' ');
        return sp > 0 ? raw[..sp] : raw;
    }

    // ── 상품 피커 ────────────────────────────────────────────────────
    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both open the product search; suppressing the key press keeps the Enter or
        // F1 from also being handled as input by the text box.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoJepumSearch();
            return;
        }

        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoJepumSearch();
        }
    }

    private void txtJpNm_TextChanged(object? sender, EventArgs e)
    {
        // Changing the product name also clears the picked code, so a stale code cannot keep
        // filtering after the name is changed.
        txtJpCd.Text = "";
    }

    private void btnPickJp_Click(object? sender, EventArgs e) => DoJepumSearch();

    /// <summary>
    /// An empty product name does not open the search; focus just returns to the name box.
    /// </summary>
    private void DoJepumSearch()
    {
        var text = (txtJpNm.Text ?? "").Trim();
        if (text.Length == 0) { txtJpNm.Focus(); return; }

        try
        {
            // A null result means the picker closed without a choice, so both boxes keep their
            // current text.
            var result = JepumSearchHelper.Search(text, "", "", "", "", "", this, false);
            if (result == null) return;
            // The name must be set before the code, because setting the name raises TextChanged,
            // which clears txtJpCd. Reversing these two lines would wipe the code just picked.
            txtJpNm.Text = result.JpNm;
            txtJpCd.Text = result.JpCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE034.DoJepumSearch", ex); }
    }

    // ── 조회 ─────────────────────────────────────────────────────────
    private void ProSearch()
    {
        // Date parts are concatenated and the whole string is left-padded to eight characters; a
        // one-digit month or day is first padded to two digits.
        var stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // Example: year "2024", month "5", day "3" gives "20240503". The outer pad to eight only
        // changes short inputs, such as year "24", which gives "00240503".
        var edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        var buse   = GetBuseCd();
        var car    = GetCarCd();
        // Filter values are read before the grid is touched, so they reflect the fields at the
        // moment of the search.
        var orgb   = (cboOrGb.Text ?? "").Trim();
        var jpCd   = (txtJpCd.Text ?? "").Trim();

        try
        {
            // The grid is cleared before the query runs, so a failed or empty search leaves it
            // empty rather than showing the previous results.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // Empty filter fields are sent as null rather than empty strings.
            var query = new SylaFen.Core.Models.LedgerQuery
            {
                Saup    = AppGlobals.SaupCd,
                StartYmd = stDate,
                EndYmd   = edDate,
                Buse    = buse.Length > 0 ? buse : null,
                Car     = car.Length  > 0 ? car  : null,
                Orgb    = orgb.Length > 0 ? orgb : null,
                JpCd    = jpCd.Length > 0 ? jpCd : null
            };
            // If Scope.Apply returns false, the search stops here. The finally block still resumes
            // the grid layout and resets the cursor.
            if (!Scope.Apply(query, this, this.Text))
                return;

            // 로그인 상태가 아니거나 계정권한 사용자이거나 배송부서(car) 필터 적용 시 로컬 DB 사용
            IReadOnlyList<SylaFen.Core.Models.Sale034Row> sale034data;
            // The remote API is used only when all three hold: logged in, no account scope, and no
            // delivery-department filter. For example, a logged-in user filtering by delivery
            // department still reads the local database. The API call is awaited synchronously on
            // the UI thread.
            if (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd && car.Length == 0)
                sale034data = QuatafenApiClient.Instance
                    .GetSaleChangeLedgerAsync(query).GetAwaiter().GetResult();
            else
                sale034data = new SylaFen.Core.Services.SalesService(
                    new SylaFen.Core.Data.SalesRepository(
                        WinFormsDbConnectionProvider.Instance)).GetChangeLedger(query);

            var rows = sale034data;

            // With no rows, the status text is set and a message box shown. The early return still
            // goes through finally.
            if (rows.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", this.Text);
                return;
            }

            // Totals cover supply amount, VAT and total only; quantities and unit prices are not
            // summed.
            decimal totalAmt = 0, totalVat = 0, totalHap = 0;

            // dgv 컬럼 순서:
            // 일자, 코드, 상호, 전표, 현재행, 이전행,
            // 품번, 품명, 규격, 단위,
            // 변경전수량, 현재수량, 변경전단가, 현단가,
            // 공급가, 부가세, 금액,
            // 매출구분, 과세, 참고사항, 시간, 사원
            foreach (var row in rows)
            {
                // The argument order must match the 22 columns added in InitializeComponent_Impl,
                // because values are placed by position.
                dgv.Rows.Add(
                    FormatYmd(row.ymd),
                    (row.custcd_120  ?? "").Trim(),
                    (row.sangho_030  ?? "").Trim(),
                    (row.junno_120   ?? "").Trim(),
                    row.newseq_120.HasValue ? row.newseq_120.Value.ToString() : "",
                    row.seq_120.HasValue    ? row.seq_120.Value.ToString()    : "",
                    (row.jpcd_120    ?? "").Trim(),
                    (row.jpnm_020    ?? "").Trim(),
                    (row.unit_020    ?? "").Trim(),
                    (row.danwi_020   ?? "").Trim(),
                    FmtN(row.totqty1_120),
                    FmtN(row.totqty_120),
                    FmtN(row.sleaga1_120),
                    FmtN(row.sleaga_120),
                    FmtN(row.amt_120),
                    FmtN(row.vat_120),
                    FmtN(row.hap_120),
                    (row.gubun_120  ?? "").Trim(),
                    (row.vatgb_120  ?? "").Trim(),
                    (row.memo_120   ?? "").Trim(),
                    (row.sys_insert ?? "").Trim(),
                    (row.sys_user   ?? "").Trim()
                );

                // Null amounts count as zero, so a missing value adds nothing to the totals and
                // shows as a blank cell through FmtN.
                totalAmt += row.amt_120.GetValueOrDefault();
                totalVat += row.vat_120.GetValueOrDefault();
                totalHap += row.hap_120.GetValueOrDefault();
            }

            // The totals row has 22 values with the label in the 상호 column and the sums in the
            // 공급가, 부가세 and 금액 columns. Zero totals render blank through FmtN.
            int sumIdx = dgv.Rows.Add(
                "", "", "[합계]", "", "", "",
                "", "", "", "",
                "", "", "", "",
                FmtN(totalAmt), FmtN(totalVat), FmtN(totalHap),
                "", "", "", "", ""
            );
            // Styling is set per row, so only the totals row gets the cream background and bold
            // font.
            var sumStyle = dgv.Rows[sumIdx].DefaultCellStyle;
            sumStyle.BackColor = Color.FromArgb(255, 245, 220);
            sumStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            sumStyle.ForeColor = Color.Black;

            // One is subtracted so the count excludes the totals row; for example, 12 data rows
            // show "12건".
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count - 1:#,##0}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE034.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Example: "20240503" becomes "2024/05/03". Null or strings shorter than eight characters are
    /// returned unchanged, and anything past eight characters is dropped.
    /// </summary>
    private static string? FormatYmd(string? ymd)
    {
        if (ymd == null || ymd.Length < 8) return ymd;
        return $"{ymd.Substring(0, 4)}/{ymd.Substring(4, 2)}/{ymd.Substring(6, 2)}";
    }

    /// <summary>
    /// Null and zero both render as an empty cell. Other values get thousands separators and at
    /// most two decimals, so 1234.5 shows "1,234.5" and 1000 shows "1,000".
    /// </summary>
    private static string FmtN(decimal? value)
        => value == null || value == 0 ? "" : value.Value.ToString("#,##0.##");

    // ── 인쇄 / 엑셀 ──────────────────────────────────────────────────
    private string BuildPeriodStr()
    {
        // Unlike ProSearch, the year is not padded, and the parts are joined with dashes for
        // display, for example "2024-05-01 ~ 2024-05-17".
        var stDate = txtStYY.Text.Trim() + "-" + txtStMM.Text.Trim().PadLeft(2, '0') + "-" + txtStDD.Text.Trim().PadLeft(2, '0');
        var edDate = txtEdYY.Text.Trim() + "-" + txtEdMM.Text.Trim().PadLeft(2, '0') + "-" + txtEdDD.Text.Trim().PadLeft(2, '0');
        return stDate + " ~ " + edDate;
    }

    private string BuildOptStr()
    {
        // The caption uses combo display text (code and name), not the resolved code. The product
        // shows as "name(code)" when a code was picked, or just the name otherwise.
        var parts = new List<string>();
        var buse = (cboBuseCd.Text ?? "").Trim();
        var car  = (cboCarCd.Text  ?? "").Trim();
        var orgb = (cboOrGb.Text   ?? "").Trim();
        var jpNm = (txtJpNm.Text   ?? "").Trim();
        var jpCd = (txtJpCd.Text   ?? "").Trim();
        if (buse.Length > 0) parts.Add("영업부서:" + buse);
        if (car.Length  > 0) parts.Add("배송부서:" + car);
        if (orgb.Length > 0) parts.Add("주문:" + orgb);
        if (jpNm.Length > 0) parts.Add(jpCd.Length > 0 ? $"상품:{jpNm}({jpCd})" : "상품:" + jpNm);

        // Filters are joined with three spaces, and Scope.AppendTo then adds whatever it
        // contributes to the string.
        return Scope.AppendTo(string.Join("   ", parts));
    }

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object? sender, EventArgs e)
        => GridReportHelper.PrintSale034Report(this, dgv, null,
               "일자별변경원장", BuildPeriodStr(), BuildOptStr());

    private void btnExcel_Click(object? sender, EventArgs e)
        => GridReportHelper.ExcelExportSale034(this, dgv, null,
               "일자별변경원장", BuildPeriodStr(), BuildOptStr());

    private void btnPrintSetup_Click(object? sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves focus to the next box in the array and selects its text. Only the six date
        // boxes and txtJpCd are hooked to this handler; txtJpNm appears in the array only as a
        // focus target.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        TextBox[] f = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd };
        for (int i = 0; i < f.Length; i++)
        {
            if (sender != f[i]) continue;
            // On the product code box, the last entry, Enter runs the search. The following bounds
            // check then finds no next box, so focus stays put.
            if (sender == txtJpCd) ProSearch();
            if (i + 1 < f.Length) { f[i + 1].Focus(); f[i + 1].SelectAll(); }
            return;
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is queued with BeginInvoke so it runs after the focus change has been fully
        // processed.
        if (sender is TextBox tb) BeginInvoke(() => tb.SelectAll());
    }

    // ── 레지스트리 ────────────────────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if missing. Any registry error is
            // swallowed, so a failed save never interrupts closing or resizing.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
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
            // If the key is missing, for example on first use, the form keeps the 1600x800 size
            // set in InitializeComponent_Impl. The fallback values below apply only when the key
            // exists but lacks a value.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1600));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  800));
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",     60));
            int t = Conversions.ToInteger(key.GetValue("FORM_TOP",      60));
            // Width and height are raised to MinimumSize (1500x700), so a stored width of 1200
            // restores as 1500. Left and top are used as stored.
            SetBounds(l, t, Math.Max(w, MinimumSize.Width),
                             Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // ── UI 초기화 ─────────────────────────────────────────────────────
    private Dictionary<string, string> _buseMap = new();
    /// <summary>
    /// Maps the delivery-department combo text "code name" to its code; it is rebuilt on every
    /// LoadCombos call.
    /// </summary>
    private Dictionary<string, string> _carMap  = new();
    /// <summary>
    /// Scope is created once per form instance for the current user. It gates searches, affects
    /// which data source is used, and adds to report captions.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    private void InitializeComponent_Impl()
    {
        // Each control is assigned through its property, so setters that hook events wire the
        // handlers at this point.
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        txtStYY       = new TextBox();
        txtStMM       = new TextBox();
        txtStDD       = new TextBox();
        txtEdYY       = new TextBox();
        txtEdMM       = new TextBox();
        txtEdDD       = new TextBox();
        btnStPick     = new Button();
        btnEdPick     = new Button();
        cboBuseCd     = new ComboBox();
        cboCarCd      = new ComboBox();
        cboOrGb       = new ComboBox();
        txtJpNm       = new TextBox();
        txtJpCd       = new TextBox();
        btnPickJp     = new Button();
        dgv           = new DataGridView();
        stBar         = new StatusStrip();
        lblStatus     = new ToolStripStatusLabel();

        SuspendLayout();

        // ── Form ──
        Text             = "일자별변경원장";
        // The tag matches the menu-tab key removed in Form_FormClosed.
        Tag              = "FRMSALE034";
        BackColor        = Color.FromArgb(240, 242, 248);
        AutoScaleMode    = AutoScaleMode.None;
        // MinimumSize is also the floor that RestoreSettings applies to the restored width and
        // height.
        MinimumSize      = new Size(1500, 700);
        KeyPreview       = true;
        Size             = new Size(1600, 800);

        // ── ToolStrip ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer  = new DarkRenderer();
        SetTsBtn(btnSearch,     "조회(F6)",  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",  Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose,      "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose
        });

        // ── pnlSearch ──
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        // Both department combos are drop-down lists, so their text is always one of the loaded
        // entries, and the map lookup in GetBuseCd and GetCarCd normally succeeds.
        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
        // Scope is passed as a lambda, so the helper reads it through the delegate rather than
        // receiving it as a value now.
        SaleReportHelper.HideDeptInline(
            this, () => Scope, pnlSearch, cboBuseCd, cboCarCd);
        cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23, cboOrGb, 134);

        SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 730, 1, 23,
            txtJpNm, txtJpCd, btnPickJp, 200, 60, false);

        // ── DataGridView ──
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("일자",       80,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("코드",       65,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호",       160, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전표",       55,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("현재행",     45,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("이전행",     45,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번",       55,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",       180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",       70,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",       55,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("변경전수량", 75,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현재수량",   65,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("변경전단가", 80,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현단가",     75,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가",     95,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세",     80,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액",       100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출구분",   60,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세",       55,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항",   120, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("시간",       140, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("사원",       60,  ContentAlignment.MiddleLeft));
        dgv.DefaultCellStyle.ForeColor = Color.Black;

        // Programmatic sort mode stops header clicks from sorting on their own, so the totals row
        // stays at the bottom of the grid.
        foreach (DataGridViewColumn c in dgv.Columns)
            c.SortMode = DataGridViewColumnSortMode.Programmatic;

        // ── StatusStrip ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The Fill-docked grid is added first and the edge-docked controls after it, so the grid
        // takes the space left after the status bar, toolstrip and search panel have docked.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Each start and end date triple is attached separately, grouping year, month and day per
        // date.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor              = Color.White;
        g.BorderStyle                  = BorderStyle.None;
        g.RowHeadersVisible            = false;
        g.AllowUserToAddRows           = false;
        g.AllowUserToDeleteRows        = false;
        g.SelectionMode                = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect                  = false;
        g.ReadOnly                     = true;
        g.Font                         = new Font("굴림", 9, FontStyle.Bold);
        g.GridColor                    = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode          = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles    = false;
        g.ColumnHeadersHeight          = 28;
        g.RowTemplate.Height           = 26;

        var hdr = g.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(51, 68, 100);
        hdr.ForeColor = Color.White;
        hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight map directly; any other ContentAlignment falls back to
        // MiddleLeft.
        var a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _                             => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText   = text,
            Width        = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = a,
                ForeColor = Color.Black
            }
        };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text        = txt;
        // AutoSize is turned off so the fixed 110x36 size applies to every toolbar button.
        btn.AutoSize    = false;
        btn.Size        = new Size(110, 36);
        btn.Font        = new Font("굴림", 10, FontStyle.Bold);
        btn.ForeColor   = Color.White;
        btn.BackColor   = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    // ── Designer 자리 유지 ────────────────────────────────────────────
    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Only disposes the components container when called from Dispose, then always calls
            // the base class, even if that first step throws.
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [DebuggerStepThrough()]
    private void InitializeComponent() { }

    private System.ComponentModel.IContainer? components;
    private ComboBox cboCarCd;
    private Panel pnlSearch;
    private ToolStrip _tsMain;
    internal virtual ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
    }
    private ToolStripButton _btnSearch;
    internal virtual ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch;
        // The old control is unhooked before the new one is hooked, so reassigning the property
        // never leaves a handler attached twice or on a replaced control.
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }
    private ToolStripButton _btnPrint;
    internal virtual ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }
    private ToolStripButton _btnExcel;
    internal virtual ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }
    private ToolStripButton _btnPrintSetup;
    internal virtual ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }
    private ToolStripButton _btnClose;
    internal virtual ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private TextBox _txtStYY;
    internal virtual TextBox txtStYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStYY;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            // Each date box gets the Enter-key navigation handler and the select-all-on-focus
            // handler, attached and detached together.
            if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
            _txtStYY = value;
            if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; }
        }
    }
    private TextBox _txtStMM;
    internal virtual TextBox txtStMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStMM;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
            _txtStMM = value;
            if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; }
        }
    }
    private TextBox _txtStDD;
    internal virtual TextBox txtStDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStDD;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
            _txtStDD = value;
            if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; }
        }
    }
    private TextBox _txtEdYY;
    internal virtual TextBox txtEdYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdYY;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
            _txtEdYY = value;
            if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; }
        }
    }
    private TextBox _txtEdMM;
    internal virtual TextBox txtEdMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdMM;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
            _txtEdMM = value;
            if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; }
        }
    }
    private TextBox _txtEdDD;
    internal virtual TextBox txtEdDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdDD;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
            _txtEdDD = value;
            if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; }
        }
    }

    private Button _btnStPick;
    internal virtual Button btnStPick
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnStPick;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _btnStPick = value;
    }
    private Button _btnEdPick;
    internal virtual Button btnEdPick
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnEdPick;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _btnEdPick = value;
    }

    private ComboBox _cboBuseCd;
    internal virtual ComboBox cboBuseCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _cboBuseCd;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _cboBuseCd = value;
    }

    private ComboBox _cboOrGb;
    internal virtual ComboBox cboOrGb
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _cboOrGb;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _cboOrGb = value;
    }

    private TextBox _txtJpNm;
    internal virtual TextBox txtJpNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtJpNm;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            // The name box uses its own KeyDown handler for the product picker and clears the code
            // on every text change, instead of using date-style navigation.
            if (_txtJpNm != null) { _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm.TextChanged -= txtJpNm_TextChanged; _txtJpNm.Enter -= txt_Enter; }
            _txtJpNm = value;
            if (_txtJpNm != null) { _txtJpNm.KeyDown += txtJpNm_KeyDown; _txtJpNm.TextChanged += txtJpNm_TextChanged; _txtJpNm.Enter += txt_Enter; }
        }
    }
    private TextBox _txtJpCd;
    internal virtual TextBox txtJpCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _txtJpCd;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            // The code box shares the date boxes' Enter handler, and that handler runs the search
            // when Enter is pressed here.
            if (_txtJpCd != null) { _txtJpCd.KeyDown -= ymd_KeyDown; _txtJpCd.Enter -= txt_Enter; }
            _txtJpCd = value;
            if (_txtJpCd != null) { _txtJpCd.KeyDown += ymd_KeyDown; _txtJpCd.Enter += txt_Enter; }
        }
    }
    private Button _btnPickJp;
    internal virtual Button btnPickJp
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickJp;
        [MethodImpl(MethodImplOptions.Synchronized)] set
        {
            if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click;
            _btnPickJp = value;
            if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click;
        }
    }

    private DataGridView _dgv;
    internal virtual DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv;
        [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value;
    }

    internal StatusStrip stBar;
    internal ToolStripStatusLabel lblStatus;
}
