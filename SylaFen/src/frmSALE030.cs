/*
 * Lists sales rows for a date range, optionally narrowed to one product and one customer, in a
 * grid with a checkbox per row, and shows two totals (all rows and checked rows) in a small grid
 * above it. ProSearch reads the search boxes into a LedgerQuery, lets the user's sales scope
 * adjust or veto it, and then fetches rows either from the API client or from the local sales
 * service. It fills the grid and records each row's raw quantity in _qtyValues at the same index,
 * and every checkbox change re-sums those values. Print and Excel pass both grids with period and
 * filter text to GridReportHelper, and the window bounds persist per user in the registry.
 */
using System.Data;
using System.Runtime.Versioning;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Services;
using SylaFen.Core.Data;
namespace SylaFen;

/// <summary>
/// Builds its whole UI in code through InitializeComponent_Impl; the designer-style
/// InitializeComponent is left empty.
/// </summary>
[DesignerGenerated]
public class frmSALE030 : Form
{
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER that holds this form's left, top, width and height
    /// between sessions.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE030";
    /// <summary>
    /// Set once the form is first shown, so that resizes raised while Load restores the bounds are
    /// not written back to the registry.
    /// </summary>
    private bool _formShown;

    private System.ComponentModel.IContainer components;
    private ToolStrip            tsMain;
    private ToolStripButton      btnSearch;
    private ToolStripButton      btnPrint;
    private ToolStripButton      btnExcel;
    private ToolStripButton      btnPrintSetup;
    private ToolStripButton      btnClose;
    private Panel                pnlSearch;
    private TextBox              txtStYY;
    private TextBox              txtStMM;
    private TextBox              txtStDD;
    private TextBox              txtEdYY;
    private TextBox              txtEdMM;
    private TextBox              txtEdDD;
    private Button               btnStPick;
    private Button               btnEdPick;
    private TextBox              txtJpNm;
    private TextBox              txtJpCd;
    private Button               btnPickJp;
    private TextBox              txtCustNm;
    private TextBox              txtCustCd;
    private Button               btnPickCust;
    private Button               btnSelectAll;
    private Button               btnDeselectAll;
    private DataGridView         dgv;
    private DataGridView         dgvHap;
    private StatusStrip          stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Unformatted quantity of each grid row, stored at the same index as the row. The grid cells
    /// hold formatted text, so the selected sum is taken from here rather than parsed back out of
    /// the cells.
    /// </summary>
    private List<decimal> _qtyValues = new List<decimal>();
    /// <summary>
    /// Sales scope of the current user; it filters the customer search, can change or cancel each
    /// query, and adds its text to the report options.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    /// <summary>
    /// The controls and their event handlers exist before the form-level handlers are attached, so
    /// Load can safely restore bounds and fill the date boxes.
    /// </summary>
    public frmSALE030()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load        += Form_Load;
        Shown       += Form_Shown;
        FormClosed  += Form_FormClosed;
        Resize      += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored before the first show, and _formShown is still false here, so the
        // SetBounds call does not trigger a save.
        RestoreSettings();
        InitDate();
    }

    /// <summary>
    /// From this point on, Form_Resize may persist the size.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e) => _formShown = true;

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window reports a shrunken off-screen position and size, so saving them would
        // restore a useless window next time. The tab key removed from the main form matches this
        // form's Tag.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE030");
    }

    /// <summary>
    /// Saves on every resize step after the first show, so the last normal size survives even if
    /// the form later closes while minimized.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (_formShown && WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // KeyPreview is on, so these keys reach the form from any child control. Each handled key
        // returns true so the focused control does not also act on it; other keys go to the
        // default handling.
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintSale030Report(this, dgv, dgvHap, "수산물유통이력신고", BuildPeriodStr(), BuildOptStr());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExportSale030(this, dgv, dgvHap, "수산물유통이력신고", BuildPeriodStr(), BuildOptStr());
                return true;
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ─────────────────────────────────────────────────────────
    //  날짜 초기화
    // ─────────────────────────────────────────────────────────
    private void InitDate()
    {
        // Defaults the range to the first day of the current month through today; for example, on
        // the 15th the range runs from day 01 to day 15 of the same month.
        DateTime today = DateTime.Now;
        DateTime from  = new DateTime(today.Year, today.Month, 1);
        txtStYY.Text = from.ToString("yyyy");
        txtStMM.Text = from.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = today.ToString("yyyy");
        txtEdMM.Text = today.ToString("MM");
        txtEdDD.Text = today.ToString("dd");
    }

    // ─────────────────────────────────────────────────────────
    //  매출처 / 상품 검색
    // ─────────────────────────────────────────────────────────
    private void txtCustNm_KeyDown(object s, KeyEventArgs e)
    {
        // Enter and F1 both start the customer lookup. SuppressKeyPress stops the key from
        // reaching the text box, so it neither beeps nor inserts anything.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    private void txtCustNm_TextChanged(object s, EventArgs e)
    {
        // When the name changes, the stale code is cleared too, so the next search is not
        // filtered by a customer that no longer shows.
        txtCustCd!.Text = "";
    }

    private void btnPickCust_Click(object s, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // A blank name opens no lookup and only puts the cursor back in the box; a null result
        // means nothing was picked, and both boxes keep their values.
        string keyword = (txtCustNm.Text ?? "").Trim();
        if (keyword.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            var r = CustSearchHelper.Search(keyword, "매출처", "", this, null, Scope.Sacd, null, false);
            if (r is null) return;
            // The name must be assigned before the code, because the name's TextChanged handler
            // clears the code box and would otherwise wipe the code just picked.
            txtCustNm.Text  = r.Sangho;
            txtCustCd!.Text = r.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE030.DoCustSearch", ex); }
    }

    private void txtJpNm_KeyDown(object s, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoJepumSearch();
        }
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoJepumSearch();
        }
    }

    private void txtJpNm_TextChanged(object s, EventArgs e)
    {
        // Same rule for the product: any change of the name also clears its code.
        txtJpCd!.Text = "";
    }

    private void btnPickJp_Click(object s, EventArgs e) => DoJepumSearch();

    private void DoJepumSearch()
    {
        // Works the same way as the customer lookup, but searches products and is not limited by
        // the sales scope.
        string keyword = (txtJpNm.Text ?? "").Trim();
        if (keyword.Length == 0) { txtJpNm.Focus(); return; }
        try
        {
            var r = JepumSearchHelper.Search(keyword, "", "", "", "", "", this, false);
            if (r is null) return;
            // Name first, then code, for the same reason as in DoCustSearch: setting the name
            // clears the code.
            txtJpNm.Text  = r.JpNm;
            txtJpCd!.Text = r.JpCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSALE030.DoJepumSearch", ex); }
    }

    // ─────────────────────────────────────────────────────────
    //  조회
    // ─────────────────────────────────────────────────────────
    private void ProSearch()
    {
        // The three parts are joined and then padded on the left to 8 characters. A one-digit
        // month or day is first padded to two digits on its own, so the digits do not shift.
        string dtFrom = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string dtTo   = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // An empty code box becomes null in the query, which leaves that filter off rather than
        // matching an empty code.
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpCd   = (txtJpCd.Text   ?? "").Trim();

        try
        {
            // Both grids and the quantity list are cleared together, so row i and _qtyValues[i]
            // stay aligned. A failed or empty search leaves the total grid with no row, which
            // RecalcSelectedSum checks for.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();
            _qtyValues.Clear();

            var query = new global::SylaFen.Core.Models.LedgerQuery
            {
                Saup     = AppGlobals.SaupCd,
                StartYmd = dtFrom,
                EndYmd   = dtTo,
                CustCd   = custCd.Length > 0 ? custCd : null,
                JpCd     = jpCd.Length   > 0 ? jpCd   : null
            };
            // The scope may cancel the search. This return still runs the finally block, so layout
            // resumes and the cursor is reset.
            if (!Scope.Apply(query, this, Text)) return;

            // 로그인 + SACD 미적용 시 API로 조회.
            IReadOnlyList<global::SylaFen.Core.Models.Sale030Row> data;
            // The remote API is used only when the user is logged in and the scope carries no
            // sales-code restriction; in every other case the query runs through the local
            // repository on the WinForms connection provider.
            if (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd)
                data = QuatafenApiClient.Instance.GetDistributionHistory2Async(query)
                    .GetAwaiter().GetResult();
            else
                data = new global::SylaFen.Core.Services.SalesService(
                    new global::SylaFen.Core.Data.SalesRepository(
                        WinFormsDbConnectionProvider.Instance))
                    .GetDistributionHistory2(query);

            // Zero rows leaves both grids empty and shows the no-data message in the status bar
            // and in a dialog.
            if (data.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text);
                return;
            }

            decimal grandTot = 0;
            foreach (var row in data)
            {
                // A null quantity counts as 0 in both totals and is shown as a blank cell.
                decimal qtyV = row.totqty_120 ?? 0;
                _qtyValues.Add(qtyV);

                // Every row starts checked, so right after a search the selected total equals the
                // grand total. Hyphens are removed from the business number, zip code and phone
                // numbers, for example 051-123-4567 becomes 0511234567. The birth date, vehicle
                // number, reason and SMS columns are left blank.
                dgv.Rows.Add(
                    true,
                    (row.custtype    ?? "").Trim(),
                    (row.custupte    ?? "").Trim(),
                    ReplaceAll((row.taxno   ?? "").Trim(), "-", ""),
                    "",
                    "",
                    (row.sangho      ?? "").Trim(),
                    ReplaceAll((row.zip1    ?? "").Trim(), "-", ""),
                    (row.addr        ?? "").Trim(),
                    ReplaceAll((row.telno1  ?? "").Trim(), "-", ""),
                    ReplaceAll((row.telno2  ?? "").Trim(), "-", ""),
                    (row.ymd         ?? "").Trim(),
                    FmtQ(qtyV),
                    "",
                    ""
                );
                grandTot += qtyV;
            }

            // Both cells start at the grand total, because every row is checked. FmtQ shows zero
            // as a blank, and 1234.567 as 1,234.57.
            dgvHap.Rows.Add(FmtQ(grandTot), FmtQ(grandTot));
            var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
            hapStyle.BackColor = Color.FromArgb(255, 245, 220);
            hapStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hapStyle.ForeColor = Color.Black;

            // The count is the number of grid rows, which equals the number of rows returned.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE030.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs on success, on error and on the early returns, so the grids never stay
            // suspended and the wait cursor is always cleared.
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ─────────────────────────────────────────────────────────
    //  선택합계 재계산
    // ─────────────────────────────────────────────────────────
    private void dgv_CellValueChanged(object s, DataGridViewCellEventArgs e)
    {
        // Only edits to the checkbox column (index 0) change the selected total; header events
        // (row -1) and other columns are ignored.
        if (e.RowIndex < 0 || e.ColumnIndex != 0) return;
        RecalcSelectedSum();
    }

    private void dgv_CurrentCellDirtyStateChanged(object s, EventArgs e)
    {
        // A checkbox click only marks the cell dirty, and CellValueChanged would not fire until
        // the cell loses focus. Committing at once makes the total update on each click.
        if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void RecalcSelectedSum()
    {
        // When there is no total row yet (no search, or an empty result), there is nothing to
        // update.
        if (dgvHap.Rows.Count == 0) return;
        decimal selSum = 0;
        for (int i = 0; i < dgv.Rows.Count; i++)
        {
            // Guards against a grid with more rows than recorded quantities, so an index past the
            // list is never read.
            if (i >= _qtyValues.Count) break;
            var chk = dgv.Rows[i].Cells[0].Value;
            // Only a real boolean true counts; a null or unset cell value counts as unchecked.
            if (chk is bool b && b)
                selSum += _qtyValues[i];
        }
        // Only the selected-total cell is rewritten; the grand total stays as set by ProSearch.
        dgvHap.Rows[0].Cells[1].Value = FmtQ(selSum);
    }

    private void btnSelectAll_Click(object s, EventArgs e)
    {
        // Each assignment raises CellValueChanged, which recalculates the total every time; the
        // explicit call afterwards also covers an empty grid.
        for (int i = 0; i < dgv.Rows.Count; i++)
            dgv.Rows[i].Cells[0].Value = true;
        RecalcSelectedSum();
    }

    private void btnDeselectAll_Click(object s, EventArgs e)
    {
        for (int i = 0; i < dgv.Rows.Count; i++)
            dgv.Rows[i].Cells[0].Value = false;
        RecalcSelectedSum();
    }

    // ─────────────────────────────────────────────────────────
    //  유틸
    // ─────────────────────────────────────────────────────────
    private static string FmtQ(decimal v) =>
        v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Returns an empty string for null input, so callers always get text back.
    /// </summary>
    private static string ReplaceAll(string s, string old, string repl) =>
        s != null ? s.Replace(old, repl) : "";

    /// <summary>
    /// Uses the same two-digit padding as ProSearch but joins with hyphens for display, so month 3
    /// and day 5 appear as 03 and 05.
    /// </summary>
    private string BuildPeriodStr()
    {
        string d1 = txtStYY.Text.Trim();
        string m1 = txtStMM.Text.Trim().PadLeft(2, '0');
        string c1 = txtStDD.Text.Trim().PadLeft(2, '0');
        string d2 = txtEdYY.Text.Trim();
        string m2 = txtEdMM.Text.Trim().PadLeft(2, '0');
        string c2 = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{d1}-{m1}-{c1} ~ {d2}-{m2}-{c2}";
    }

    /// <summary>
    /// Describes the active filters for the printed and exported headings, taken from the boxes at
    /// the moment of the call, not from the last search.
    /// </summary>
    private string BuildOptStr()
    {
        var parts   = new List<string>();
        string cnm  = (txtCustNm.Text ?? "").Trim();
        string ccd  = (txtCustCd.Text ?? "").Trim();
        string jnm  = (txtJpNm.Text   ?? "").Trim();
        string jcd  = (txtJpCd.Text   ?? "").Trim();
        // A name typed but not picked from the lookup has no code and is shown without the
        // parenthesised code; an empty name adds no entry.
        if (cnm.Length > 0) parts.Add(ccd.Length > 0 ? $"매출처:{cnm}({ccd})" : "매출처:" + cnm);
        if (jnm.Length > 0) parts.Add(jcd.Length > 0 ? $"상품:{jnm}({jcd})"  : "상품:"  + jnm);
        // Entries are separated by three spaces; with no filters the scope still gets an empty
        // string to append to.
        return Scope.AppendTo(string.Join("   ", parts));
    }

    private void btnSearch_Click(object s, EventArgs e) => ProSearch();
    private void btnPrint_Click(object s, EventArgs e) =>
        GridReportHelper.PrintSale030Report(this, dgv, dgvHap, "수산물유통이력신고", BuildPeriodStr(), BuildOptStr());
    private void btnExcel_Click(object s, EventArgs e) =>
        GridReportHelper.ExcelExportSale030(this, dgv, dgvHap, "수산물유통이력신고", BuildPeriodStr(), BuildOptStr());
    /// <summary>
    /// The toolbar button is the only path to printer setup; ProcessCmdKey does not handle the key
    /// shown on its label.
    /// </summary>
    private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object s, EventArgs e) => Close();

    // ─────────────────────────────────────────────────────────
    //  기간 입력 Enter → 다음 셀/필드 포커스 이동
    // ─────────────────────────────────────────────────────────
    private void ymd_KeyDown(object s, KeyEventArgs e)
    {
        // Any key other than Enter passes through untouched.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter order: start date, end date, product, then customer. The two name boxes have their
        // own KeyDown handlers and appear here only as focus targets.
        var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                            txtJpNm, txtJpCd, txtCustNm, txtCustCd };
        for (int i = 0; i < order.Length; i++)
        {
            if (s == order[i])
            {
                // 코드 입력란 Enter → 바로 조회
                if (s == txtCustCd || s == txtJpCd) ProSearch();
                // Enter in a code box searches first and then moves on. The customer code box is
                // last, so there Enter only runs the search.
                if (i + 1 < order.Length)
                {
                    order[i + 1].Focus();
                    order[i + 1].SelectAll();
                }
                return;
            }
        }
    }

    // 포커스 받으면 전체 선택 — 덮어쓰기 입력 편의
    private void txt_Enter(object? s, EventArgs e)
    {
        // SelectAll is posted to run after the focus change finishes; run directly, a mouse click
        // that gave focus would put the caret back and undo the selection.
        if (s is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ─────────────────────────────────────────────────────────
    //  창 크기·위치 저장/복원
    // ─────────────────────────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if missing. All values are stored as
            // DWORDs, and any registry error is ignored so closing or resizing never fails.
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
            // With no saved key, the default 1500x800 size from InitializeComponent_Impl stays.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            // A missing value falls back to 60, 60, 1500 and 800, and width and height are raised
            // to at least the 1400x700 minimum. A value that cannot be converted throws, and the
            // catch keeps the current bounds.
            SetBounds(
                Convert.ToInt32(key.GetValue("FORM_LEFT",   60)),
                Convert.ToInt32(key.GetValue("FORM_TOP",    60)),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH",  1500)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT",  800)), MinimumSize.Height)
            );
        }
        catch { }
    }

    // ─────────────────────────────────────────────────────────
    //  UI 생성
    // ─────────────────────────────────────────────────────────
    private void InitializeComponent_Impl()
    {
        // All controls are created first, then events are hooked, then properties are set and
        // controls placed.
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
        txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
        btnStPick     = new Button();
        btnEdPick     = new Button();
        txtJpNm = new TextBox(); txtJpCd = new TextBox(); btnPickJp = new Button();
        txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();

        btnSelectAll   = new Button();
        btnDeselectAll = new Button();

        dgv    = new DataGridView();
        dgvHap = new DataGridView();
        stBar      = new StatusStrip();
        lblStatus  = new ToolStripStatusLabel();

        // ── 이벤트 연결 ───────────────────────────────────────
        btnSearch.Click     += btnSearch_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        // The six date boxes share the Enter-to-next handler and select their whole text when
        // focused.
        foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter   += txt_Enter;
        }
        // Name boxes get lookup handlers and a TextChanged that clears their code; code boxes use
        // the Enter-to-next handler, which also starts a search.
        txtJpNm.KeyDown       += txtJpNm_KeyDown;
        txtJpNm.TextChanged   += txtJpNm_TextChanged;
        txtJpNm.Enter         += txt_Enter;
        txtJpCd.KeyDown       += ymd_KeyDown;
        txtJpCd.Enter         += txt_Enter;
        btnPickJp.Click       += btnPickJp_Click;
        txtCustNm.KeyDown     += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter       += txt_Enter;
        txtCustCd.KeyDown     += ymd_KeyDown;
        txtCustCd.Enter       += txt_Enter;
        btnPickCust.Click     += btnPickCust_Click;
        btnSelectAll.Click    += btnSelectAll_Click;
        btnDeselectAll.Click  += btnDeselectAll_Click;
        dgv.CellValueChanged              += dgv_CellValueChanged;
        dgv.CurrentCellDirtyStateChanged  += dgv_CurrentCellDirtyStateChanged;

        // Layout is suspended while many controls and properties change, and resumed once at the
        // end.
        SuspendLayout();
        Text            = "수산물유통이력신고";
        Tag             = "FRMSALE030";
        BackColor       = Color.FromArgb(240, 242, 248);
        AutoScaleMode   = AutoScaleMode.None;
        // RestoreSettings uses this minimum to clamp saved sizes.
        MinimumSize     = new Size(1400, 700);
        // Needed so ProcessCmdKey sees the function keys even while a grid or text box has focus.
        KeyPreview      = true;
        Size            = new Size(1500, 800);

        // ── 툴바 ──────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer  = new DarkRenderer();
        SetTsBtn(btnSearch,     "조회(F6)",  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",  Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose,      "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

        // ── 검색 패널 ─────────────────────────────────────────
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 행1: 매출기간 (x=0,y=1)
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간",
            0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        // 행1: 상품 (x=588)
        SaleReportHelper.PlaceCustInline(pnlSearch, "상품",
            588, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);
        // 행1: 매출처 (x=328)
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처",
            328, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

        // 전체선택/전체해제 버튼
        StyleSelBtn(btnSelectAll,  "전체선택",  new Point(856, 1),  new Size(100, 22));
        StyleSelBtn(btnDeselectAll,"전체해제",  new Point(856, 25), new Size(100, 22));
        pnlSearch.Controls.Add(btnSelectAll);
        pnlSearch.Controls.Add(btnDeselectAll);

        // ── 합계 DGV ─────────────────────────────────────────
        ConfigGrid(dgvHap);
        // The totals grid sits at the right end of the 48-pixel search panel; 46 pixels high gives
        // room for the header and one row.
        dgvHap.Location = new Point(962, 1);
        dgvHap.Size     = new Size(300, 46);
        dgvHap.Columns.Add(NewCol("전체합계", 120, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("선택합계", 120, ContentAlignment.MiddleRight));
        // Sorting is turned off so a header click cannot reorder the single row.
        foreach (DataGridViewColumn c in dgvHap.Columns)
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
        dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        pnlSearch.Controls.Add(dgvHap);

        // ── 데이터 DGV ────────────────────────────────────────
        ConfigGrid(dgv);
        dgv.Dock     = DockStyle.Fill;
        // ConfigGrid made the grid read-only; this makes it editable again so the checkbox column
        // can be toggled, while every other column is created read-only.
        dgv.ReadOnly = false;
        // 선택 체크박스 컬럼
        var chkCol = new DataGridViewCheckBoxColumn
        {
            HeaderText  = "선택",
            Width       = 50,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter }
        };
        // The checkbox column must stay at index 0, because ProSearch, RecalcSelectedSum and the
        // select buttons all address it by that index.
        dgv.Columns.Add(chkCol);

        dgv.Columns.Add(NewROCol("양수자유형", 80,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("업태유형",   80,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("사업자번호", 110, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("생년월일",   85,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("차량등록번호",95, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("상호",       170, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewROCol("우편번호",   65,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("주소",       220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewROCol("전화번호",   100, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("휴대번호",   100, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("거래일자",   85,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewROCol("수량",       70,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewROCol("사유",       100, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewROCol("SMS",        70,  ContentAlignment.MiddleCenter));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // With sorting off, row i always lines up with _qtyValues[i], which RecalcSelectedSum
        // relies on.
        foreach (DataGridViewColumn c in dgv.Columns)
            c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 상태바 ────────────────────────────────────────────
        stBar.BackColor    = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip   = false;
        lblStatus.ForeColor= Color.White;
        lblStatus.Font     = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring   = true;
        lblStatus.TextAlign= ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking processes the last-added controls first, so the status bar and toolbar take
        // their edges, the search panel docks under the toolbar, and the grid fills the remaining
        // space.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Each call links one set of year, month and day boxes of the range.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Shared look for both grids: no user-added or deleted rows, no row headers, single full-row
    /// selection, fixed 28-pixel rows, and read-only by default.
    /// </summary>
    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor       = Color.White;
        g.BorderStyle           = BorderStyle.None;
        g.RowHeadersVisible     = false;
        g.AllowUserToAddRows    = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode         = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect           = false;
        g.ReadOnly              = true;
        g.Font                  = new Font("굴림", 10, FontStyle.Bold);
        g.GridColor             = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode   = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight   = 28;
        g.RowTemplate.Height    = 28;
        var hdr = g.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(51, 68, 100);
        hdr.ForeColor = Color.White;
        hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped; any other alignment, such as TopRight,
        // becomes MiddleLeft.
        var dgvAlign = align switch {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _                             => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width      = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment  = dgvAlign,
                ForeColor  = Color.Black
            }
        };
    }

    private DataGridViewTextBoxColumn NewROCol(string text, int width, ContentAlignment align)
    {
        // Marks the column read-only on its own, so it stays read-only even though the whole grid
        // is editable.
        var col = NewCol(text, width, align);
        col.ReadOnly = true;
        return col;
    }

    /// <summary>
    /// AutoSize is turned off so every toolbar button keeps the fixed 110x36 size.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text        = txt;
        btn.AutoSize    = false;
        btn.Size        = new Size(110, 36);
        btn.Font        = new Font("굴림", 10, FontStyle.Bold);
        btn.ForeColor   = Color.White;
        btn.BackColor   = bg;
        btn.DisplayStyle= ToolStripItemDisplayStyle.Text;
    }

    private void StyleSelBtn(Button btn, string txt, Point loc, Size sz)
    {
        btn.Text        = txt;
        btn.Location    = loc;
        btn.Size        = sz;
        btn.Font        = new Font("굴림", 10, FontStyle.Bold);
        btn.ForeColor   = Color.White;
        btn.BackColor   = Color.FromArgb(80, 110, 150);
        btn.FlatStyle   = FlatStyle.Flat;
        btn.FlatAppearance.BorderSize = 0;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // The base Dispose runs in finally, so it still happens if disposing the components
        // container throws.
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

    /// <summary>
    /// Creates no controls; the constructor calls InitializeComponent_Impl right after it to build
    /// the form.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }
}
