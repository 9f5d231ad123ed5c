/*
 * Shows a per-customer sales summary for three consecutive months ending at the chosen year and
 * month. Each month has four amounts: taxable, tax-exempt, card and bank, followed by row totals
 * and a shaded grand-total row. ProSearch checks the year and month and builds a LedgerQuery for
 * the month and the two before it, filtered by department and customer code. Rows come from a
 * local SalesService or from the API client, depending on login state and Scope. The control
 * properties attach event handlers when InitializeComponent_Impl assigns them. Window bounds are
 * saved under a current-user registry key and restored on Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// The only state beyond the controls is _formShown and the per-user Scope; everything a search
/// needs is read from the search panel each time ProSearch runs.
/// </summary>
[DesignerGenerated]
public class frmSALE027 : Form
{
    // ReSharper disable once InconsistentNaming
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE027";
    /// <summary>
    /// Shared by every instance and by the static style helpers, so these two fonts are created
    /// once and not disposed with the form.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// Stays false until Shown, so the Resize events raised while Load restores or sets the bounds
    /// do not write those bounds straight back to the registry.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Created in InitializeComponent and disposed in Dispose; none of the hand-built controls are
    /// added to it.
    /// </summary>
    private IContainer components;
    /// <summary>
    /// Backing fields for the properties near the end of the class, whose setters move event
    /// handlers from the old control to the new one.
    /// </summary>
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnSettings;
    private ToolStripButton _btnClose;
    private TextBox _txtYY;
    private TextBox _txtMM;
    private Button _btnCal;
    private TextBox _txtCustCd;
    private TextBox _txtCustNm;
    private Button _btnPickCust;

    /// <summary>
    /// Built once per form. Its Sacd limits the customer search, Apply can veto or adjust a query,
    /// HasSacd picks the data source, and AppendTo adds text to print and Excel output.
    /// </summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    public frmSALE027()
    {
        // This must run first: it creates components and hooks Load, Shown, FormClosed and Resize.
        // The second builder then creates the controls through the property setters, which attach
        // their handlers, and its Size of 1400×720 replaces the ClientSize set here.
        InitializeComponent();
        InitializeComponent_Impl();
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored before the department list is filled and the current month is
        // entered, so the first search the user runs already sees a complete panel.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // From here on a resize is saved; focus starts in the year box with its text selected so
        // it can be overwritten.
        _formShown = true;
        txtYY.Focus();
        txtYY.SelectAll();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Windows reports a minimized window at off-screen coordinates, so saving then would store
        // a useless position for the next open.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE027");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Every completed resize or maximize rewrites the saved bounds, so the last size survives
        // even if the form is later closed while minimized.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Handled here rather than in a KeyDown event so Escape and F6 work whichever control has
        // focus; returning true keeps the key from reaching that control. Shift+F6 or other
        // modified keys do not match, because keyData includes the modifiers.
        if (keyData == Keys.Escape)
        {
            Close();
            return true;
        }

        if (keyData == Keys.F6)
        {
            ProSearch();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDefaults()
    {
        // Two-digit month, so March gives "03"; ProSearch parses both boxes again with Val, so the
        // leading zero does not matter.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }

    private void LoadCombos()
    {
        // The blank first entry means "all departments": CodeOf returns an empty string for it and
        // ProSearch then sends a null Buse.
        cboBuse.Items.Clear();
        cboBuse.Items.Add("");
        try
        {
            using var con = DbHelper.GetMainConnection();
            // Dapper fills the tuple by column position, code_010 then name_010. Each entry
            // becomes "code name", which CodeOf later splits at the first space, and Trim removes
            // the trailing space when the name is empty.
            var rows = con.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd });
            foreach (var r in rows)
                cboBuse.Items.Add((r.code + " " + r.name).Trim());
        }
        catch (Exception ex)
        {
            // On a database failure the list keeps only the blank entry and the error is only
            // logged, so searches still run without a department filter.
            ErrorLogger.Log("frmSALE027.LoadCombos", ex);
        }

        // Always selects the blank entry, whether or not the query succeeded.
        cboBuse.SelectedIndex = 0;
    }

    /// <summary>
    /// Enter moves the year box to the month box and the month box to the department combo.
    /// SuppressKeyPress keeps the Enter key out of the text box.
    /// </summary>
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY)
        {
            txtMM.Focus();
            txtMM.SelectAll();
        }
        else
        {
            cboBuse.Focus();
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // Deferred with BeginInvoke so the selection is applied after focus handling finishes; a
        // mouse click that enters the box would otherwise place the caret and undo an immediate
        // SelectAll.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void btnCal_Click(object sender, EventArgs e)
    {
        // The helper receives both boxes so a chosen month can be written back into them.
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Changing the name also clears the code, so a stale customer code cannot remain as a
        // hidden filter.
        txtCustCd.Text = "";
    }

    /// <summary>
    /// Enter and F1 both start a lookup by the typed name; F1 is also marked Handled so the key is
    /// not processed any further.
    /// </summary>
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    /// <summary>
    /// The code box is read-only, but it can still take focus, so Enter there runs the search with
    /// the current filters.
    /// </summary>
    private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            ProSearch();
        }
    }

    private void btnPickCust_Click(object sender, EventArgs e)
    {
        DoCustSearch();
    }

    /// <summary>
    /// Looks up customers by the typed name, fills both customer boxes from the chosen hit and
    /// searches at once. With a blank name it only returns focus, and a null hit leaves everything
    /// unchanged.
    /// </summary>
    private void DoCustSearch()
    {
        var key = (txtCustNm.Text ?? "").Trim();
        if (key.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }

        try
        {
            // Scope.Sacd is passed so the lookup is limited in the same way as the report.
            var hit = CustSearchHelper.Search(key, "매출처", "", this, null, Scope.Sacd);
            if (hit == null) return;
            // Setting the name fires txtCustNm_TextChanged, which clears the code, so the code
            // must be assigned after the name; swapping these two lines would leave the code
            // empty.
            txtCustNm.Text = hit.Sangho;
            txtCustCd.Text = hit.CustCd;
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSALE027.DoCustSearch", ex);
        }
    }

    // ═════ 조회 ═════
    private void ProSearch()
    {
        // Val reads the leading number and ignores the rest, so "2024" gives 2024, "3x" gives 3,
        // and an empty box gives 0, which then fails the range check below.
        var yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        var mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // This range check also keeps the DateTime constructor below from throwing on a month such
        // as 13.
        if (yy < 1900 || yy > 2100 || mm < 1 || mm > 12)
        {
            MessageBox.Show("조회월이 올바르지 않습니다.", Text);
            txtYY.Focus();
            return;
        }

        // AddMonths handles the year change: for 2024-01 the previous month is "202312" and the
        // one before it is "202311".
        var dangYm = new DateTime(yy, mm, 1);
        var dang   = dangYm.ToString("yyyyMM");
        var jun1   = dangYm.AddMonths(-1).ToString("yyyyMM"); // 1차 비교 = 전월
        var jun2   = dangYm.AddMonths(-2).ToString("yyyyMM"); // 2차 비교 = 2개월전
        var saup   = AppGlobals.SaupCd;
        var buse   = CodeOf(cboBuse);
        var custCd = SS(txtCustCd.Text);

        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout stays suspended while rows are added. The finally block resumes it and resets
            // the cursor on every exit, including the early return after Scope.Apply.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            // Headers are renamed before any data arrives, so even an empty or failed search shows
            // the new months.
            SetMonthHeaders(jun2, jun1, dang);

            // The three groups of accumulators sum the _one, _two and _three values of every shown
            // row, which fill the first, second and third month groups of columns.
            decimal jv1 = 0, ja1 = 0, jk1 = 0, jt1 = 0, jv2 = 0, ja2 = 0, jk2 = 0, jt2 = 0, jv = 0, ja = 0, jk = 0, jt = 0;
            var cnt = 0;

            var query = new LedgerQuery
            {
                Saup = saup,
                Ym0 = dang,
                Ym1 = jun1,
                Ym2 = jun2,
                Buse = buse.Length > 0 ? buse : null,
                CustCd = custCd.Length > 0 ? custCd : null
            };

            // When Scope.Apply returns false the search stops and leaves the cleared grid with the
            // new headers; any message is left to Apply, which receives the form and its title.
            if (!Scope.Apply(query, this, Text)) return;

            IReadOnlyList<TaxExemptSalesSummaryRow> resultRows;
            // The local repository is used when the API client is not logged in or the scope
            // carries an Sacd; otherwise the API call runs synchronously on the UI thread.
            // GetAwaiter().GetResult() rethrows the original exception, so failures reach the
            // catch below unwrapped.
            if (!QuatafenApiClient.Instance.IsLoggedIn || Scope.HasSacd)
            {
                var repo = new SalesRepository(WinFormsDbConnectionProvider.Instance);
                var svc = new SalesService(repo);
                resultRows = svc.GetQuarterlyTaxExemptSummary(query);
            }
            else
                resultRows = QuatafenApiClient.Instance.GetSaleQuarterlyTaxExemptSummaryAsync(query).GetAwaiter().GetResult();

            foreach (var rr in resultRows)
            {
                // Null amounts count as zero in the cell, the row totals and the grand totals.
                var v1t = rr.vat_one ?? 0m;
                var a1t = rr.amt_one ?? 0m;
                var k1t = rr.card_one ?? 0m;
                var t1t = rr.bank_one ?? 0m;
                var v2t = rr.vat_two ?? 0m;
                var a2t = rr.amt_two ?? 0m;
                var k2t = rr.card_two ?? 0m;
                var t2t = rr.bank_two ?? 0m;
                var v3t = rr.vat_three ?? 0m;
                var a3t = rr.amt_three ?? 0m;
                var k3t = rr.card_three ?? 0m;
                var t3t = rr.bank_three ?? 0m;

                // rowS is sales (taxable plus exempt) and rowB is collections (card plus bank).
                // For example, taxable 100, 200 and 0 with exempt 50, 0 and 0 give rowV 300, rowA
                // 50 and rowS 350.
                var rowV = v1t + v2t + v3t;
                var rowA = a1t + a2t + a3t;
                var rowS = rowV + rowA;
                var rowK = k1t + k2t + k3t;
                var rowT = t1t + t2t + t3t;
                var rowB = rowK + rowT;
                // A customer is dropped only when every total is zero. Months that cancel out,
                // such as 100 and then -100, also drop the row even though single cells are
                // non-zero.
                if (rowV == 0 && rowA == 0 && rowS == 0 && rowK == 0 && rowT == 0 && rowB == 0) continue;

                // The 20 values follow the column order built in InitializeComponent_Impl: code,
                // name, twelve month cells, then six totals.
                dgv.Rows.Add(
                    SS(rr.custcd), SS(rr.sangho),
                    FmtN(v1t), FmtN(a1t), FmtN(k1t), FmtN(t1t),
                    FmtN(v2t), FmtN(a2t), FmtN(k2t), FmtN(t2t),
                    FmtN(v3t), FmtN(a3t), FmtN(k3t), FmtN(t3t),
                    FmtN(rowV), FmtN(rowA), FmtN(rowS), FmtN(rowK), FmtN(rowT), FmtN(rowB));

                // Grand totals and cnt include only rows that were actually shown, so skipped
                // all-zero customers neither add nor count.
                jv1 += v1t;
                ja1 += a1t;
                jk1 += k1t;
                jt1 += t1t;
                jv2 += v2t;
                ja2 += a2t;
                jk2 += k2t;
                jt2 += t2t;
                jv += v3t;
                ja += a3t;
                jk += k3t;
                jt += t3t;
                cnt++;
            }

            // The total row is added only when at least one customer was shown. Rows.Add returns
            // its index, which ShadeTotal uses to style it.
            if (cnt > 0)
            {
                var totV = jv1 + jv2 + jv;
                var totA = ja1 + ja2 + ja;
                var totS = totV + totA;
                var totK = jk1 + jk2 + jk;
                var totT = jt1 + jt2 + jt;
                var totB = totK + totT;
                var tot = dgv.Rows.Add("", "합계",
                    FmtN(jv1), FmtN(ja1), FmtN(jk1), FmtN(jt1),
                    FmtN(jv2), FmtN(ja2), FmtN(jk2), FmtN(jt2),
                    FmtN(jv), FmtN(ja), FmtN(jk), FmtN(jt),
                    FmtN(totV), FmtN(totA), FmtN(totS), FmtN(totK), FmtN(totT), FmtN(totB));
                ShadeTotal(tot);
            }

            // cnt is formatted with separators, so 1234 shows as "1,234"; the months appear as
            // yyyy-MM through FmtYm.
            lblStatus.Text = $"  조회 완료 — 매출처 {cnt:#,##0}개" +
                             $"   /   당월 {FmtYm(dang)}  (비교: {FmtYm(jun2)} · {FmtYm(jun1)})";
            if (cnt == 0) MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
        }
        catch (Exception ex)
        {
            // The error is logged and shown; rows added before the failure stay in the grid.
            ErrorLogger.Log("frmSALE027.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>3개월 헤더(2개월전 · 전월 · 당월) × 과세/면세/카드/통장 라벨</summary>
    private void SetMonthHeaders(string jun2Ym, string jun1Ym, string dangYm)
    {
        // Fills grid columns 2 to 13, right after code and name, with three months times four
        // groups in that order. For jun2 "202311", column 2 becomes "2023-11" over "(과세)" and
        // column 13 holds the chosen month's last group.
        string[] groups = ["과세", "면세", "카드", "통장"];
        string[] months = [jun2Ym, jun1Ym, dangYm];
        // Column 2 is the first month cell; the loop assumes the twelve placeholder columns exist
        // in that position.
        var c = 2;
        foreach (var m in months)
        foreach (var g in groups)
        {
            dgv.Columns[c].HeaderText = $"{FmtYm(m)}{Environment.NewLine}({g})";
            c++;
        }
    }

    private void ShadeTotal(int idx)
    {
        // Changes only this row's style, so the alternating row colour and the column alignments
        // are kept.
        var style = dgv.Rows[idx].DefaultCellStyle;
        style.BackColor = Color.FromArgb(220, 226, 240);
        style.Font = SylaFen.AppFontManager.GridRowFont(FontStyle.Bold);
        style.ForeColor = Color.Black;
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // AllowUserToAddRows is off, so there is no empty new row and a count of zero means no
        // search has produced rows.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("인쇄할 자료가 없습니다.", Text);
            return;
        }

        // The title is taken from the boxes as they are now, which may differ from the month last
        // searched if the boxes were edited afterwards.
        GridReportHelper.PrintGrid(this, dgv, "분기매출과세면세 " + txtYY.Text.Trim() + "-" + txtMM.Text.Trim(),
            Scope.AppendTo(""));
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", Text);
            return;
        }

        GridReportHelper.ExcelExport(this, dgv, "분기매출과세면세 " + txtYY.Text.Trim() + "-" + txtMM.Text.Trim(),
            Scope.AppendTo(""));
    }

    private void btnSettings_Click(object sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Returns the text before the first space: "A01 Sales" gives "A01", text without a space is
    /// returned whole, and the blank entry gives "". Because of the Trim, a found space is never at
    /// index 0.
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        var s = (cbo.Text ?? "").Trim();
        if (s.Length == 0) return "";
        var sp = s.IndexOf(' ');
        return (sp > 0 ? s[..sp] : s).Trim();
    }

    private static string SS(string? s)
    {
        return (s ?? "").Trim();
    }

    /// <summary>
    /// Zero becomes an empty cell so the grid shows blanks instead of zeros; other values get
    /// separators and up to two decimals, so 1234567.5 gives "1,234,567.5".
    /// </summary>
    private static string FmtN(decimal v)
    {
        return v == 0 ? "" : v.ToString("#,##0.##");
    }

    /// <summary>
    /// "202403" becomes "2024-03"; shorter strings are returned unchanged and null becomes "".
    /// </summary>
    private static string FmtYm(string ym)
    {
        if (ym == null || ym.Length < 6) return ym ?? "";
        return ym[..4] + "-" + ym.Substring(4, 2);
    }

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it, and each bound is written as a DWORD.
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (k == null) return;
            k.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Each missing value falls back to its own default (20, 20, 1400, 720). Width and height are
    /// raised to MinimumSize, which the builder has already set to 1080×600, while left and top are
    /// used as stored.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // With no saved key the builder's size is kept and Windows chooses the position.
            if (k == null) return;
            SetBounds(
                Conversions.ToInteger(k.GetValue("FORM_LEFT", 20)),
                Conversions.ToInteger(k.GetValue("FORM_TOP", 20)),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1400)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
        }
        catch
        {
        }
    }



    // ═════ 빌더 ═════
    private void InitializeComponent_Impl()
    {
        // Each assignment goes through a property setter, so the controls that have handlers get
        // them attached as they are created.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnSettings = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        cboBuse = new ComboBox();
        txtCustCd = new TextBox();
        txtCustNm = new TextBox();
        btnPickCust = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();
        // 폼
        Text = "분기매출과세면세";
        Tag = "FRMSALE027";
        BackColor = Color.FromArgb(240, 242, 248);
        // Scaling is off, so every pixel position below is used as written.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1080, 600);
        KeyPreview = true;
        // The outer size; a saved size from RestoreSettings replaces it during Load.
        Size = new Size(1400, 720);
        // 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // The custom colour table keeps the strip a flat dark colour instead of the default
        // gradient.
        tsMain.Renderer = new DarkRenderer();
        // Each icon is a letter drawn by Ic; "X" is used for both Excel and Close.
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose
        });
        // 검색 패널
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
        // Every header sits at y 1 above its inputs at y 23 and spans them exactly: 118 covers
        // year 50, month 34 and the calendar button 34.
        AddHdr(pnlSearch, "조회월", 2, 1, 118);
        StyleNum(txtYY, 2, 23, 50);
        StyleNum(txtMM, 52, 23, 34);
        StyleCalBtn(btnCal, 86, 23);
        AddHdr(pnlSearch, "영업부서", 120, 1, 170);
        StyleCbo(cboBuse, 120, 23, 170);
        AddHdr(pnlSearch, "매출처", 290, 1, 334);
        // The code box is read-only, so a customer code gets in only through DoCustSearch.
        StyleName(txtCustNm, 290, 23, 220);
        StyleCode(txtCustCd, 510, 23, 80);
        // Name entry starts with the input method in Hangul mode.
        txtCustNm.ImeMode = ImeMode.Hangul;
        StylePickBtn(btnPickCust, 590, 23);
        pnlSearch.Controls.AddRange(new Control[]
            { txtYY, txtMM, btnCal, cboBuse, txtCustCd, txtCustNm, btnPickCust });
        // Grid — 20열: 코드, 상호, 3월×(과세,면세,카드,통장) = 14, + 합 6(과세,면세,합계,카드,통장,수금)
        ConfigGrid(dgv, 24);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
        // Placeholder titles that SetMonthHeaders replaces on every search; until the first search
        // they read "0000-00".
        for (var i = 0; i < 12; i++)
            dgv.Columns.Add(NewCol("0000-00", 88, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과세합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("면세합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출합", 104, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("카드합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("통장합", 96, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금합", 104, ContentAlignment.MiddleRight));
        dgv.ColumnHeadersHeight = 44;
        dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off so the shaded total row always stays last.
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }
        // StatusStrip
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);
        // The fill grid is added first, so it docks last and takes the space left by the strips
        // and the search panel; tsMain is added after pnlSearch, so it sits above it.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        // Attaches the input formatters for the year and month boxes.
        DateInputFormatter.AttachYY(txtYY);
        DateInputFormatter.AttachMM(txtMM);
        ResumeLayout(false);
        PerformLayout();
    }

    // ═════ 빌더 헬퍼 ═════
    private void AddLbl(Control parent, string text, int x, int y)
    {
        // Sizes the label to its text: the measured width plus 14 pixels of padding, with a fixed
        // height of 20.
        var l = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    /// <summary>
    /// Same look as AddLbl but with a caller-chosen width and a height of 22, so a header can span
    /// several inputs below it.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    /// <summary>
    /// Grey and read-only, marking a box filled by code and not by typing.
    /// </summary>
    private static void StyleCode(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.FromArgb(235, 235, 235);
        tb.TextAlign = HorizontalAlignment.Left;
        tb.ReadOnly = true;
    }

    private static void StyleName(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    /// <summary>
    /// DropDownList allows only list entries, so CodeOf only ever sees "code name" entries or the
    /// blank one.
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// TabStop is off, so tabbing skips this button and it is reached only by mouse.
    /// </summary>
    private static void StyleCalBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "📅";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

    private static void StylePickBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text = "🔍";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
        b.FlatAppearance.BorderSize = 0;
    }

    /// <summary>
    /// Settings shared by this form's grid; read-only with full-row selection and no row headers.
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
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        h.Font = SylaFen.AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    /// <summary>
    /// Maps a ContentAlignment to the grid's own enum; any value other than MiddleRight or
    /// MiddleCenter becomes MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var a = align switch
        {
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
        };
    }

    /// <summary>
    /// Fixed 96×32 buttons, icon on the left and text on the right, so the buttons line up
    /// regardless of label length.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new Size(96, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 6, 0);
    }

    /// <summary>
    /// Draws the letter in white, centred on a transparent 20×20 bitmap that matches the strip's
    /// ImageScalingSize. The Graphics, font and format are disposed here, and the bitmap is
    /// returned for the button to use.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var ft = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, ft, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// Applies DarkColors, in which every gradient stop and the border use the same colour as
    /// tsMain.BackColor.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors())
        {
        }
    }

    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    #region 자동 생성 컨트롤 선언부

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Only the components container is disposed here; base.Dispose runs even if that
            // throws.
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Sets the form's basics and hooks the four form events, which is why it must run before the
    /// Load event fires.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        SuspendLayout();
        AutoScaleMode = AutoScaleMode.None;
        ClientSize = new Size(1400, 720);
        Name = "frmSALE027";
        Text = "분기매출과세면세";
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
        ResumeLayout(false);
    }

    internal virtual ToolStrip tsMain { get; set; }

    /// <summary>
    /// The setter removes the handler from the old button before attaching it to the new one, so
    /// reassigning never leaves two handlers on one button.
    /// </summary>
    internal virtual ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    internal virtual ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    internal virtual ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    internal virtual ToolStripButton btnSettings
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSettings;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSettings != null) _btnSettings.Click -= btnSettings_Click;
            _btnSettings = value;
            if (_btnSettings != null) _btnSettings.Click += btnSettings_Click;
        }
    }

    internal virtual ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    internal virtual Panel pnlSearch { get; set; }

    /// <summary>
    /// The year and month boxes share ymd_KeyDown, which decides what to focus next by comparing
    /// the sender with txtYY.
    /// </summary>
    internal virtual TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtYY;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= ymd_KeyDown;
                _txtYY.Enter -= txt_Enter;
            }

            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += ymd_KeyDown;
                _txtYY.Enter += txt_Enter;
            }
        }
    }

    internal virtual TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtMM;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= ymd_KeyDown;
                _txtMM.Enter -= txt_Enter;
            }

            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += ymd_KeyDown;
                _txtMM.Enter += txt_Enter;
            }
        }
    }

    internal virtual Button btnCal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnCal;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null) _btnCal.Click -= btnCal_Click;
            _btnCal = value;
            if (_btnCal != null) _btnCal.Click += btnCal_Click;
        }
    }

    /// <summary>
    /// Plain property with no handlers; its value is read only when a search runs.
    /// </summary>
    internal virtual ComboBox cboBuse { get; set; }

    internal virtual TextBox txtCustCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtCustCd;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustCd != null) _txtCustCd.KeyDown -= txtCustCd_KeyDown;
            _txtCustCd = value;
            if (_txtCustCd != null) _txtCustCd.KeyDown += txtCustCd_KeyDown;
        }
    }

    /// <summary>
    /// Both handlers move with the control, so the clearing of the code and the Enter/F1 lookup
    /// stay attached to the box in use.
    /// </summary>
    internal virtual TextBox txtCustNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtCustNm;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
            }

            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.TextChanged += txtCustNm_TextChanged;
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
            }
        }
    }

    internal virtual Button btnPickCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPickCust;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
            _btnPickCust = value;
            if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
        }
    }

    internal virtual DataGridView dgv { get; set; }

    internal virtual StatusStrip stBar { get; set; }

    internal virtual ToolStripStatusLabel lblStatus { get; set; }

    #endregion
}
