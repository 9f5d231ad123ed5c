/*
 * Builds a monthly summary screen that compares each supplier's purchase amounts with the invoices
 * issued against them. The user sets a year and month and can also pick a department from a combo
 * filled from WJ010, or a supplier resolved through a search dialog. ProSearch then fetches rows
 * from the local sales service, or from the API client when logged in, and writes three grid rows
 * per supplier plus three grand-total rows. Toolbar buttons and function keys share the same
 * search, print, Excel, printer-setup and close actions, and print and export reuse BuildCond for
 * their header line. Window bounds are kept under a per-user registry key.
 */
using Dapper;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>frmSEG017 — 매입계산서집계.</summary>
[DesignerGenerated()]
public class frmSEG017 : Form
{
    /// <summary>
    /// Per-user registry subkey holding FORM_LEFT, FORM_TOP, FORM_WIDTH and FORM_HEIGHT, read by
    /// RestoreSettings and written by SaveSettings.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG017";
    /// <summary>
    /// Set in Form_Shown; until then Form_Resize does not save, so resizes during construction and
    /// the SetBounds call in RestoreSettings are not written back to the registry.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Backing fields for the controls whose wrapper properties attach event handlers in their
    /// setters.
    /// </summary>
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton _btnClose;
    private Panel pnlTop;
    private Button _btnCal;
    private TextBox _txtCust;

    //Form은 Dispose를 재정의하여 구성 요소 목록을 정리합니다.
    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
                components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    //Windows Form 디자이너에 필요합니다.
    private System.ComponentModel.IContainer components;

    //참고: 아래 프로시저는 Windows Form 디자이너에 필요합니다.
    //Windows Form 디자이너를 사용하여 수정할 수 있습니다.  
    //코드 편집기를 사용하여 수정하지 마세요.
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }
    private ToolStrip tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
    /// <summary>
    /// Each wrapper setter unhooks the handler from the previous control before storing the new
    /// one, so a replaced control keeps no handler and assigning the same control twice still
    /// leaves one subscription.
    /// </summary>
    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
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

    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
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

    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrintSetup;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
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

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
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

    private TextBox txtYY { [MethodImpl(MethodImplOptions.Synchronized)] get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
    private TextBox txtMM { [MethodImpl(MethodImplOptions.Synchronized)] get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
    private Button btnCal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnCal;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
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

    private ComboBox cboBuseNm { [MethodImpl(MethodImplOptions.Synchronized)] get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
    /// <summary>
    /// Wires two handlers: KeyDown starts the supplier search and TextChanged keeps txtCode in step
    /// with the supplier text.
    /// </summary>
    private TextBox txtCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtCust;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCust != null)
            {
                _txtCust.KeyDown -= txtCust_KeyDown;
                _txtCust.TextChanged -= txtCust_TextChanged;
            }

            _txtCust = value;
            if (_txtCust != null)
            {
                _txtCust.KeyDown += txtCust_KeyDown;
                _txtCust.TextChanged += txtCust_TextChanged;
            }
        }
    }

    private TextBox txtCode { [MethodImpl(MethodImplOptions.Synchronized)] get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
    private DataGridView dgv { [MethodImpl(MethodImplOptions.Synchronized)] get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
    private StatusStrip stBar { get; set; }
    private ToolStripStatusLabel lblStatus { get; set; }

    /// <summary>
    /// InitializeComponent_Impl creates every control before the form events are attached, so Load
    /// and the later handlers can use the controls directly.
    /// </summary>
    public frmSEG017()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Restores the saved bounds first, then defaults the period to the current year and a
    /// two-digit month (March gives "03"), then fills the department combo.
    /// </summary>
    private void Form_Load(object sender, System.EventArgs e)
    {
        RestoreSettings();
        var now = System.DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        LoadBuseCombo();
    }
    private void Form_Shown(object sender, System.EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }
    /// <summary>
    /// Bounds are not saved while minimized, so a minimized position and size never overwrite the
    /// stored normal ones; the form's menu tab is removed only when the MDI parent is a frmMain.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG017");
    }
    private void Form_Resize(object sender, System.EventArgs e)
    {
        // Ignores resizes before the first Shown event and while minimized; every other resize
        // rewrites all four registry values.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Function keys mirror the toolbar: F6 search, F9 print, F10 Excel, F12 printer setup and
    /// Escape close; returning true consumes the key. F9 and F10 call the report helper directly,
    /// without the empty-grid check done by btnPrint_Click and btnExcel_Click.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "매입계산서집계", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "매입계산서집계", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: base.Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Index 0 is an empty entry meaning no department filter. Each other entry is "code name" with
    /// the code first, so CodeOf can take the text before the first space. If the query throws, the
    /// error is logged and only the empty entry remains; SelectedIndex 0 is set either way.
    /// </summary>
    private void LoadBuseCombo()
    {
        cboBuseNm.Items.Clear();
        cboBuseNm.Items.Add("");
        try
        {
            using var con = DbHelper.GetMainConnection();
            foreach (var r in con.Query<(string cd, string nm)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' ORDER BY name_010 ASC"))
            {
                // The outer Trim drops the trailing space when the name is blank, so code "A1"
                // with a null name gives "A1".
                cboBuseNm.Items.Add((r.cd.Trim() + " " + SS(r.nm)).Trim());
            }
        }
        catch (System.Exception ex) { ErrorLogger.Log("frmSEG017.LoadBuseCombo", ex); }
        cboBuseNm.SelectedIndex = 0;
    }

    /// <summary>
    /// Delegates to SaleReportHelper.ShowMonthPicker with the button and both period boxes.
    /// </summary>
    private void btnCal_Click(object sender, EventArgs e)
        => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    // ── 매입처 F1/Enter 검색 ─────────────────────────────────────
    private void txtCust_KeyDown(object sender, KeyEventArgs e)
    {
        // Only Enter and F1 start a search; SuppressKeyPress keeps the key from reaching the
        // TextBox itself.
        if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.F1) return;
        e.SuppressKeyPress = true;
        if (e.KeyCode == Keys.F1) e.Handled = true;
        DoCustSearch();
    }

    /// <summary>
    /// Flow: trim the keyword and return focus if it is empty; run the CustExists pre-check and on
    /// no match show a message and select the text for retyping; otherwise open the search dialog
    /// for the supplier category. A null result leaves both boxes unchanged, while a chosen
    /// supplier fills code and name and runs ProSearch at once. Exceptions are logged only.
    /// </summary>
    private void DoCustSearch()
    {
        var kw = SS(txtCust.Text);
        if (kw.Length == 0) { txtCust.Focus(); return; }
        try
        {
            if (!CustExists(kw))
            {
                MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCust.SelectAll();
                return;
            }
            var result = CustSearchHelper.Search(kw, "매입처", "", this);
            if (result == null) return;
            txtCode.Text = result.CustCd;
            // The code is set before the name, and setting the name fires txtCust_TextChanged,
            // which clears txtCode again if the returned name is blank.
            txtCust.Text = result.Sangho;
            ProSearch();
        }
        catch (System.Exception ex) { ErrorLogger.Log("frmSEG017.DoCustSearch", ex); }
    }

    /// <summary>
    /// Counts WJ030 rows for the current business code that match the keyword exactly as a code or
    /// contain it in the name, limited to custgb_030 매입처 or 매출입; keyword "12" matches code "12" or
    /// any name containing "12". A blank keyword returns false, and any exception returns true so
    /// the dialog still opens.
    /// </summary>
    private bool CustExists(string? kw)
    {
        if (string.IsNullOrWhiteSpace(kw)) return false;
        try
        {
            using var con = DbHelper.GetMainConnection();
            return con.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM WJ030 " +
                " WHERE saup_030 = @S " +
                "   AND (custcd_030 = @K OR sangho_030 LIKE @KL) " +
                "   AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" }) > 0;
        }
        catch { return true; }
    }

    /// <summary>
    /// Emptying the supplier text clears the code, so an empty supplier box means ProSearch applies
    /// no supplier filter.
    /// </summary>
    private void txtCust_TextChanged(object sender, System.EventArgs e)
    {
        if (SS(txtCust.Text).Length == 0) txtCode.Text = "";
    }

    // ── 조회 ────────────────────────────────────────────────────────
    private void ProSearch()
    {
        // Conversion.Val reads only the leading numeric part, so "12ab" gives 12 and text with no
        // leading digits gives 0, which then fails the range check below.
        int yy = (int)System.Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)System.Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("매입월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus(); return;
        }
        // D4 and D2 pad the values, so month 3 gives the four-digit year followed by "03".
        string ym = $"{yy:D4}{mm:D2}";
        string custCd = SS(txtCode.Text);
        // CodeOf returns "" for the empty combo entry, which becomes a null Buse, meaning no
        // department filter.
        string buseCd = CodeOf(cboBuseNm.Text);

        try
        {
            // Layout is suspended while rows are added; the finally block resumes it and restores
            // the cursor even when the query throws.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // 거래처마다 구분(매입/발행/미발행) 3행, 끝에 구분별 합계 3행.
            decimal gSup = 0, gTax = 0, gSum = 0, bSup = 0, bTax = 0, bSum = 0, dSup = 0, dTax = 0, dSum = 0;
            // Counts suppliers rather than grid rows; it decides whether the totals block is added
            // and is shown in the status bar.
            int k = 0;

            // 로그인 상태면 API, 아니면 DB 직접 조회.
            var ledgerQuery = new SylaFen.Core.Models.LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                Ym = ym,
                CustCd = custCd.Length > 0 ? custCd : null,
                Buse = buseCd.Length > 0 ? buseCd : null
            };
            // When not logged in, the local SalesService over a SalesRepository is queried;
            // otherwise the API call is awaited synchronously with GetAwaiter().GetResult(), which
            // blocks the UI thread until it returns. Exceptions from either path reach the catch
            // below.
            var rows = !QuatafenApiClient.Instance.IsLoggedIn
                ? new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetPurchaseInvoiceReconcile(ledgerQuery)
                : QuatafenApiClient.Instance.GetPurchaseInvoiceReconcileAsync(ledgerQuery).GetAwaiter().GetResult();

            foreach (var r in rows)
            {
                // NULL 금액은 0으로 치환.
                decimal gwase = r.gwase ?? 0m, bigwase = r.bigwase ?? 0m, hap = r.hap ?? 0m, seg = r.segum ?? 0m, bi = r.bisegum ?? 0m;
                // Example: gwase 1000, bigwase 100, segum 800 and bisegum 80 give a 발행 total of
                // 880, and 미발행 values of 200, 20 and 220. The 매입 row shows hap as stored, while
                // the other two rows sum their own parts.
                decimal segSum = seg + bi;
                decimal diffA = gwase - seg;
                decimal diffB = bigwase - bi;
                decimal diffSum = diffA + diffB;

                // Only the first row of each three-row group carries the supplier's code, name,
                // representative, business number and phone; the 발행 and 미발행 rows leave those
                // columns blank.
                dgv.Rows.Add(SS(r.custcd), SS(r.sangho), SS(r.name), SS(r.taxno), SS(r.telno1),
                    "매입", FmtN(gwase), FmtN(bigwase), FmtN(hap));
                int iPub = dgv.Rows.Add("", "", "", "", "", "발행", FmtN(seg), FmtN(bi), FmtN(segSum));
                int iUnp = dgv.Rows.Add("", "", "", "", "", "미발행", FmtN(diffA), FmtN(diffB), FmtN(diffSum));
                ShadeDetail(dgv.Rows[iPub]);
                ShadeDetail(dgv.Rows[iUnp]);

                // Each grand total accumulates the same values shown in its matching per-supplier
                // row, so the totals equal the column sums of each row type.
                gSup += gwase; gTax += bigwase; gSum += hap;
                bSup += seg; bTax += bi; bSum += segSum;
                dSup += diffA; dTax += diffB; dSum += diffSum;
                k++;
            }

            // The totals block is added only when at least one supplier row came back; an empty
            // result leaves the grid cleared.
            if (k > 0)
            {
                int iTot = dgv.Rows.Add("", "합계", "", "", "", "매입", FmtN(gSup), FmtN(gTax), FmtN(gSum));
                int iPT = dgv.Rows.Add("", "", "", "", "", "발행", FmtN(bSup), FmtN(bTax), FmtN(bSum));
                int iUT = dgv.Rows.Add("", "", "", "", "", "미발행", FmtN(dSup), FmtN(dTax), FmtN(dSum));
                foreach (int ri in new[] { iTot, iPT, iUT })
                {
                    var rw = dgv.Rows[ri];
                    rw.DefaultCellStyle.BackColor = Color.FromArgb(220, 226, 240);
                    // A new bold Font is created for each total row on every search.
                    rw.DefaultCellStyle.Font = new Font("돋움", 10F, FontStyle.Bold);
                }
            }

            // The count uses a thousands separator, so 1234 suppliers show as "1,234".
            lblStatus.Text = $"  조회 완료 — {yy:D4}-{mm:D2}   거래처 {k:#,##0}건";
            if (k == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (System.Exception ex)
        {
            ErrorLogger.Log("frmSEG017.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Detail rows get a lighter background than the total rows, which use the darker colour set in
    /// ProSearch.
    /// </summary>
    private void ShadeDetail(DataGridViewRow row)
        => row.DefaultCellStyle.BackColor = Color.FromArgb(236, 240, 248);

    /// <summary>
    /// Shape of a result row: supplier identity strings plus nullable amount columns.
    /// </summary>
    private class QRow
    {
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public string? name { get; set; }
        public string? taxno { get; set; }
        public string? telno1 { get; set; }
        public decimal? gwase { get; set; }
        public decimal? bigwase { get; set; }
        public decimal? hap { get; set; }
        public decimal? segum { get; set; }
        public decimal? bisegum { get; set; }
    }

    // ── 조건 요약 (인쇄/엑셀 상단) ────────────────────────────────
    private string BuildCond()
    {
        // Uses the raw text of the year and month boxes, not the validated values. Department and
        // supplier are added only when non-blank, and the supplier appears by its displayed name
        // rather than its code.
        string c = $"매입월 {txtYY.Text}-{txtMM.Text}";
        if (SS(cboBuseNm.Text).Length > 0) c += $"  부서 {SS(cboBuseNm.Text)}";
        if (SS(txtCust.Text).Length > 0) c += $"  매입처 {SS(txtCust.Text)}";
        return c;
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e)
    {
        // The grid is emptied by each search, so this also catches a search that returned nothing.
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
        GridReportHelper.PrintGrid(this, dgv, "매입계산서집계", BuildCond());
    }
    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExport(this, dgv, "매입계산서집계", BuildCond());
    }
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => base.Close();

    /// <summary>
    /// Treats null as empty and trims, so callers can test Length without a null check.
    /// </summary>
    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>
    /// "A1 Sales" gives "A1" and "A1" gives "A1". Because the text is trimmed first, a non-empty
    /// string never starts with a space, so sp &gt; 0 holds whenever a space exists.
    /// </summary>
    private static string CodeOf(string text)
    {
        var t = SS(text);
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t.Substring(0, sp) : t).Trim();
    }

    /// <summary>
    /// Zero shows as a blank cell; 1234.5 gives "1,234.5", 1234.567 gives "1,234.57" and -200 gives
    /// "-200".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ── 레지스트리 위치/크기 ──────────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it; all four values are written as DWORDs.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }
    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 40, 40, 1100 and 700. Width and height are raised to
            // MinimumSize (1000 by 600), so a stored width of 800 becomes 1000. If a value cannot
            // be converted, the catch leaves the form at the size set in InitializeComponent_Impl.
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 40));
            int tp = Conversions.ToInteger(key.GetValue("FORM_TOP", 40));
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1100));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700));
            SetBounds(l, tp, System.Math.Max(w, MinimumSize.Width), System.Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    /// <summary>
    /// Builds every control in code. Assigning through the wrapper properties here is what attaches
    /// the click, key and text handlers.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlTop = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        cboBuseNm = new ComboBox();
        txtCust = new TextBox();
        txtCode = new TextBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();
        Text = "매입계산서집계";
        Tag = "FRMSEG017";
        BackColor = Color.FromArgb(240, 242, 248);
        // Scaling is off, so the fixed pixel positions used below are applied as given.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1000, 600);
        KeyPreview = true;
        Size = new Size(1100, 700);

        // ── ToolStrip ──
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // The custom renderer paints the strip in the same flat colour as BackColor instead of a
        // gradient.
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
            new ToolStripSeparator(), btnPrintSetup, btnClose });

        // ── 상단 패널 ──
        pnlTop.Dock = DockStyle.Top;
        pnlTop.Height = 44;
        pnlTop.BackColor = SaleReportHelper.PanelBg;
        AddLbl(pnlTop, "매입월", 8, 12);
        StyleNum(txtYY, 56, 50, 8);
        StyleNum(txtMM, 110, 36, 8);
        // TabStop is off, so tabbing moves from the month box straight to the department combo.
        btnCal.SetBounds(150, 8, 24, 22); btnCal.Text = "…";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;

        AddLbl(pnlTop, "영업부서", 192, 12);
        StyleCbo(cboBuseNm, 256, 180, 8);

        AddLbl(pnlTop, "매입처", 448, 12);
        StyleTxt(txtCust, 492, 280, 8);
        // Limits the supplier keyword that DoCustSearch sends to the search queries.
        txtCust.MaxLength = 20;

        // 코드는 표시 전용(읽기전용)
        AddLbl(pnlTop, "코드", 782, 12);
        StyleTxt(txtCode, 816, 100, 8);
        txtCode.ReadOnly = true;
        txtCode.BackColor = Color.FromArgb(235, 238, 245);
        txtCode.TextAlign = HorizontalAlignment.Left;

        // Labels were already added by AddLbl; only the input controls are added here.
        pnlTop.Controls.AddRange(new Control[] {
            txtYY, txtMM, btnCal, cboBuseNm, txtCust, txtCode });

        // ── 그리드 ──
        ConfigGrid(dgv, 22); dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("대표자", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("사업자번호", 120, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("전화", 120, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("구분", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("공급가", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 130, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 140, ContentAlignment.MiddleRight));
        // Freezing the code and name columns keeps supplier identity visible while scrolling to
        // the amount columns.
        dgv.Columns[0].Frozen = true;
        dgv.Columns[1].Frozen = true;

        // ── 상태바 ──
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The Fill grid is added first, so the docked status bar, toolbar and top panel reserve
        // their space before the grid takes what is left.
        Controls.Add(dgv);
        Controls.Add(pnlTop);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Shared static fonts for all labels and input boxes on the panel.
    /// </summary>
    private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
    private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label()
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Width is the measured text width plus 14 pixels of padding, and the height is fixed at
        // 20.
        lbl.SetBounds(
            x,
            y,
            System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14,
            20
        );
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Like AddLbl, but with a caller-given width and a height of 22.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label()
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
    /// Parameter order is x, width, y; numeric boxes are right-aligned.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }
    private static void StyleTxt(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }
    /// <summary>
    /// DropDownList makes Text always one of the items, so CodeOf sees either the empty entry or
    /// "code name".
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// Makes the grid read-only, with no user-added or deleted rows and single full-row selection;
    /// the header font comes from AppFontManager.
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
        g.Font = new Font("굴림", 10F, FontStyle.Regular);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
    }

    /// <summary>
    /// MiddleCenter and MiddleRight map to their grid equivalents, and any other alignment becomes
    /// MiddleLeft. Columns cannot be sorted, so header clicks cannot separate the three rows of a
    /// supplier group.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var da = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: da = DataGridViewContentAlignment.MiddleRight; break;
        }
        return new DataGridViewTextBoxColumn()
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle() { Alignment = da, ForeColor = Color.Black },
            SortMode = DataGridViewColumnSortMode.NotSortable
        };
    }

    /// <summary>
    /// Renders the toolbar through DarkColors, whose gradient and border colours all equal
    /// tsMain.BackColor, so the strip looks flat.
    /// </summary>
    private sealed class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    /// <summary>
    /// Every toolbar button gets the same fixed 104 by 32 size, with the icon on the left and the
    /// text on the right.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10F, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }
    /// <summary>
    /// Draws the letter centred in white on a new 20 by 20 bitmap; the bitmap is returned
    /// undisposed for the button to use as its image.
    /// </summary>
    private static Image Ic(string letter)
    {
        const int sz = 20; var bmp = new Bitmap(sz, sz);
        using var g = System.Drawing.Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10F, FontStyle.Bold);
        using var sf = new System.Drawing.StringFormat()
        {
            Alignment = System.Drawing.StringAlignment.Center,
            LineAlignment = System.Drawing.StringAlignment.Center
        };
        g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0, 0, sz, sz), sf);
        return bmp;
    }
}
