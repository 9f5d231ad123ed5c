/*
 * Shows a purchase ledger for one product over a date range, optionally limited to one supplier.
 * The name boxes open lookup dialogs that fill a code box. ProSearch reads the date boxes and the
 * codes, gets rows from the API client when it is logged in or from the local purchase service
 * otherwise, and fills the grid with detail rows, one subtotal row per date and a grand total row.
 * Print, Excel export and printer setup work on that grid, from the toolbar or function keys. All
 * controls are built in code by InitializeComponent_Impl, and the window bounds are kept in the
 * registry, restored on load and saved on resize and close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

public partial class frmBUY007 : Form
{
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER holding the saved left, top, width and height of this form.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY007";
    /// <summary>
    /// Stays false until Shown, so Resize events raised during construction and by RestoreSettings'
    /// SetBounds do not save bounds.
    /// </summary>
    private bool _formShown;

    public frmBUY007()
    {
        InitializeComponent();
        // InitializeComponent is empty; this builds every control, and assigning them through the
        // designer properties is what attaches their Click, KeyDown, Enter and TextChanged
        // handlers.
        InitializeComponent_Impl();
        // Must run after the columns exist, because it finds them by header text; with no matching
        // columns it detaches the group header instead.
        ApplyGridGroupHeader(dgv);
        this.Load += Form_Load;
        this.Shown += Form_Shown;
        this.FormClosed += Form_FormClosed;
        this.Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the default dates are written; neither depends on the other.
        RestoreSettings();
        InitDateInputs();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        // The product name gets focus first because a product code is required before any search.
        txtJpNm.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Minimized bounds are not stored, so the next open does not restore a minimized-size
        // window.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY007");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Also skips the Minimized state, so the last normal size is kept.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on, so these keys act from any control; returning true stops the key from
    /// reaching the focused control.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: GridReportHelper.PrintBuy007Report(this, dgv, null, "단품매입원장", BuildPeriodStr(), BuildCustDisplay()); return true;
            case Keys.F10: GridReportHelper.ExcelExportBuy007(this, dgv, null, "단품매입원장", BuildPeriodStr(), BuildCustDisplay()); return true;
            case Keys.Escape: Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// Start is the 1st of the current month and end is today; on the 15th, the range runs from the
    /// 1st to the 15th of that month.
    /// </summary>
    private void InitDateInputs()
    {
        var now = DateTime.Now;
        var firstDay = new DateTime(now.Year, now.Month, 1);
        txtStYY.Text = firstDay.ToString("yyyy");
        txtStMM.Text = firstDay.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    /// <summary>
    /// Enter and F1 both run the product lookup; F1 is also marked handled so no other handler
    /// reacts to it.
    /// </summary>
    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoJepumSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoJepumSearch();
                break;
        }
    }

    private void txtJpNm_TextChanged(object? sender, EventArgs e)
    {
        // Any change of the name also clears the code, so a stale code cannot be searched under a blank
        // or different name.
        txtJpCd.Text = "";
    }

    private void btnPickJp_Click(object? sender, EventArgs e) => DoJepumSearch();

    /// <summary>
    /// An empty name only refocuses the box; a cancelled lookup selects the typed text so it can be
    /// retyped, and failures are logged without a message.
    /// </summary>
    private void DoJepumSearch()
    {
        string keyword = (txtJpNm.Text ?? "").Trim();
        if (keyword.Length == 0) { txtJpNm.Focus(); return; }
        try
        {
            var result = JepumSearchHelper.Search(keyword, "", "매입처", "", "", "B", this, false);
            if (result == null) { txtJpNm.SelectAll(); return; }
            // The name is set before the code because setting the name raises TextChanged, which
            // clears the code box.
            txtJpNm.Text = result.JpNm;
            txtJpCd.Text = result.JpCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUY007.DoJepumSearch", ex); }
    }

    /// <summary>
    /// Same key handling as the product name box, for the supplier lookup.
    /// </summary>
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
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
        // Any change of the supplier name also clears its code, which turns the filter back to all
        // suppliers until one is picked.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    /// <summary>
    /// Mirrors DoJepumSearch for suppliers, except a cancelled lookup leaves the text as typed
    /// without selecting it.
    /// </summary>
    private void DoCustSearch()
    {
        string keyword = (txtCustNm.Text ?? "").Trim();
        if (keyword.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            var result = CustSearchHelper.Search(
                keyword,
                "매입처",
                "",
                this,
                null,
                null,
                null,
                false);

            if (result == null) return;

            // Name first, code second, for the same TextChanged reason as in DoJepumSearch.
            txtCustNm.Text = result.Sangho;
            txtCustCd.Text = result.CustCd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY007.DoCustSearch", ex);
        }
    }

    /// <summary>
    /// Only a product code picked through the lookup allows a search; the supplier code is optional
    /// and an empty one means all suppliers.
    /// </summary>
    private void ProSearch()
    {
        // Month and day are zero-padded to two digits and the result to eight, so year 2024, month
        // 3 and day 1 give 20240301.
        string stParts = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string edParts = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string jpCd = (txtJpCd.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();

        // The code box is cleared whenever the name changes, so this also stops a search on a
        // typed name that was never looked up.
        if (jpCd.Length == 0) { MessageBox.Show("상품을 입력 후 조회하세요.", Text); txtJpNm.Focus(); return; }
        string saupCdStr = AppGlobals.SaupCd;

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Old rows are cleared before the query, so a failed or empty search leaves an empty
            // grid.
            dgv.Rows.Clear();

            var query = new SylaFen.Core.Models.LedgerQuery
            {
                Saup        = saupCdStr,
                StartYmd    = stParts,
                EndYmd      = edParts,
                JpCd        = jpCd,
                CustCd      = custCd.Length > 0 ? custCd : null
            };

            // Both branches yield a result with a Rows list; the API call is waited on
            // synchronously on the UI thread.
            var rows = (QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetPurchasesByProductAsync(query).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.PurchaseService(
                    new SylaFen.Core.Data.PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetByProduct(query)).Rows;

            if (rows.Count == 0)
            {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Returning here still runs the finally block, which resumes layout and restores
                // the cursor.
                return;
            }

            string prevYmd = "";
            // Slots in both arrays: 0 box qty, 1 each qty, 2 total qty, 3 supply amount, 4 VAT, 5
            // total amount.
            var daySubtotal = new decimal[6];
            var total = new decimal[6];

            foreach (var buyRow in rows)
            {
                // A subtotal is written when the date changes, so rows of one date must arrive
                // next to each other to get a single subtotal row.
                if (prevYmd.Length > 0 && (buyRow.ymd ?? "") != (prevYmd ?? ""))
                {
                    AddDaySubtotal(prevYmd, daySubtotal);
                    Array.Clear(daySubtotal, 0, daySubtotal.Length);
                }

                // The date is shown only on the first row of each date, and blank on the following
                // rows of that date.
                var showDate = (buyRow.ymd ?? "") != (prevYmd ?? "") ? FormatYmdShort(buyRow.ymd) : "";
                var buyGb = (buyRow.gubun_110 ?? "").Trim();
                // The usual purchase type and the usual taxed VAT type show blank, so only other
                // types stand out.
                string buyGbDisplay = string.IsNullOrEmpty(buyGb) || buyGb == "매입" ? "" : buyGb;
                var vatGb = (buyRow.vatgb_110 ?? "").Trim();
                string vatGbDisplay = string.IsNullOrEmpty(vatGb) || vatGb == "과세" ? "" : vatGb;
                // Twenty values in the grid's column order; the hidden columns 3 to 8 are still
                // filled.
                dgv.Rows.Add(new object[] {
                    showDate,
                    (buyRow.custcd_110 ?? "").Trim(),
                    (buyRow.sangho_030 ?? "").Trim(),
                    (buyRow.junno_110 ?? "").Trim(),
                    buyRow.seq_110.HasValue ? buyRow.seq_110.Value.ToString() : "",
                    (buyRow.jpcd_110 ?? "").Trim(),
                    (buyRow.jpnm_020 ?? "").Trim(),
                    (buyRow.unit_020 ?? "").Trim(),
                    (buyRow.danwi_020 ?? "").Trim(),
                    FmtN(buyRow.boxqty_110),
                    FmtN(buyRow.eaqty_110),
                    FmtN(buyRow.totqty_110),
                    FmtN(buyRow.boxga_110),
                    FmtN(buyRow.ibeaga_110),
                    FmtN(buyRow.amt_110),
                    FmtN(buyRow.vat_110),
                    FmtN(buyRow.hap_110),
                    buyGbDisplay,
                    vatGbDisplay,
                    (buyRow.memo_110 ?? "").Trim()
                });

                // Null amounts count as zero in the sums.
                decimal bx = buyRow.boxqty_110 ?? 0, ea = buyRow.eaqty_110 ?? 0, qty = buyRow.totqty_110 ?? 0;
                decimal amt = buyRow.amt_110 ?? 0, vat = buyRow.vat_110 ?? 0, hap = buyRow.hap_110 ?? 0;

                daySubtotal[0] += bx; daySubtotal[1] += ea; daySubtotal[2] += qty;
                daySubtotal[3] += amt; daySubtotal[4] += vat; daySubtotal[5] += hap;
                total[0] += bx; total[1] += ea; total[2] += qty;
                total[3] += amt; total[4] += vat; total[5] += hap;
                prevYmd = buyRow.ymd;
            }

            // Flushes the subtotal of the last date, which the loop never reaches.
            if (prevYmd.Length > 0) AddDaySubtotal(prevYmd, daySubtotal);
            AddTotal(total);
            // The row count includes the subtotal and total rows, not only purchase lines.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행  /  상품: {txtJpCd.Text} {txtJpNm.Text}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY007.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // 일계 행 (연한 파랑)
    private void AddDaySubtotal(string ymd, decimal[] sum)
    {
        // Sums go to columns 9 to 11 and 14 to 16, with the subtotal label in the type column; the
        // price columns 12 and 13 stay blank because unit prices are not summed.
        int idx = dgv.Rows.Add(new object[] {
            FormatYmdShort(ymd), "", "", "", "", "", "", "", "",
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]),
            "", "", FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]),
            "소계", "", ""
        });

        // The style is set on this row only, so detail rows keep the grid default.
        var style = dgv.Rows[idx].DefaultCellStyle;
        style.BackColor = Color.FromArgb(232, 240, 252);
        style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        style.ForeColor = Color.Black;
    }

    // 합계 행 (연한 노랑)
    private void AddTotal(decimal[] sum)
    {
        // Same layout as a subtotal row but with no date and the total label.
        int idx = dgv.Rows.Add(new object[] {
            "", "", "", "", "", "", "", "", "",
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]),
            "", "", FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]),
            "합계", "", ""
        });

        var style = dgv.Rows[idx].DefaultCellStyle;
        style.BackColor = Color.FromArgb(255, 245, 220);
        style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        style.ForeColor = Color.Black;
    }

    private static string FormatYmdShort(string ymd)
    {
        // Null or short values come back unchanged.
        if (ymd == null || ymd.Length < 8) return ymd;
        // Mid is 1-based, so characters 5 to 6 and 7 to 8 give month and day; a string ending in
        // 0315 becomes 03-15.
        return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
    }

    /// <summary>
    /// Zero and null both show blank; 1234.5 shows as 1,234.5 and at most two decimals are kept.
    /// </summary>
    private static string FmtN(decimal? v) => (v == null || v.Value == 0) ? "" : v.Value.ToString("#,##0.##");

    private string BuildCond() =>
        $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}   상품: {txtJpCd.Text} {txtJpNm.Text}   매입처: {txtCustNm.Text} ]";

    /// <summary>
    /// Pads month and day like ProSearch, so year 2024, month 3 and day 1 show as 2024-03-01; this
    /// text goes to the print and Excel headers.
    /// </summary>
    private string BuildPeriodStr()
    {
        var stY = txtStYY.Text.Trim(); var stM = txtStMM.Text.Trim().PadLeft(2, '0'); var stD = txtStDD.Text.Trim().PadLeft(2, '0');
        var edY = txtEdYY.Text.Trim(); var edM = txtEdMM.Text.Trim().PadLeft(2, '0'); var edD = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{stY}-{stM}-{stD} ~ {edY}-{edM}-{edD}";
    }

    /// <summary>
    /// The product part is left out when its name is empty, while the supplier part always appears,
    /// falling back to all suppliers; each code is added in brackets only when present.
    /// </summary>
    private string BuildCustDisplay()
    {
        var parts = new List<string>();
        string jpNm = (txtJpNm.Text ?? "").Trim(), jpCd = (txtJpCd.Text ?? "").Trim();
        string custNm = (txtCustNm.Text ?? "").Trim(), custCd = (txtCustCd.Text ?? "").Trim();
        if (jpNm.Length > 0) parts.Add(jpCd.Length > 0 ? $"상품 : {jpNm} ({jpCd})" : "상품 : " + jpNm);
        if (custNm.Length > 0) parts.Add(custCd.Length > 0 ? $"매입처 : {custNm} ({custCd})" : "매입처 : " + custNm);
        else parts.Add("매입처 : 전체");
        return string.Join("   ", parts);
    }

    /// <summary>
    /// Lets other forms open this ledger already filled in and searched; name is set before code
    /// because each name change clears its code.
    /// </summary>
    public void PreloadAndSearch(string jpcd, string jpnm, string stYmd, string edYmd, string custCd = "", string custNm = "")
    {
        txtJpNm.Text = jpnm; txtJpCd.Text = jpcd;
        txtCustNm.Text = custNm; txtCustCd.Text = custCd;
        // An eight-character value like yyyyMMdd is split into 4, 2 and 2 characters; shorter
        // values keep the dates already in the boxes.
        if (stYmd.Length >= 8) { txtStYY.Text = stYmd.Substring(0, 4); txtStMM.Text = stYmd.Substring(4, 2); txtStDD.Text = stYmd.Substring(6, 2); }
        if (edYmd.Length >= 8) { txtEdYY.Text = edYmd.Substring(0, 4); txtEdMM.Text = edYmd.Substring(4, 2); txtEdDD.Text = edYmd.Substring(6, 2); }
        ProSearch();
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintBuy007Report(this, dgv, null, "단품매입원장", BuildPeriodStr(), BuildCustDisplay());
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportBuy007(this, dgv, null, "단품매입원장", BuildPeriodStr(), BuildCustDisplay());
    /// <summary>
    /// The F12 label on this button is only text; ProcessCmdKey has no F12 case.
    /// </summary>
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    /// <summary>
    /// Enter moves focus along a fixed chain, and Enter in the supplier code box runs the search.
    /// </summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // The product and supplier name boxes are listed so the chain passes through them, though
        // their own Enter key opens a lookup instead.
        var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd, txtCustNm, txtCustCd };
        for (int i = 0; i < order.Length; i++)
        {
            if (sender == order[i])
            {
                if (sender == txtCustCd)
                {
                    ProSearch();
                }
                else if (i + 1 < order.Length)
                {
                    // Select all so typing replaces the whole field.
                    order[i + 1].Focus();
                    order[i + 1].SelectAll();
                }
                break;
            }
        }
    }

    /// <summary>
    /// SelectAll is deferred with BeginInvoke so focus handling that follows, such as a mouse click
    /// placing the caret, does not undo the selection.
    /// </summary>
    private void txt_Enter(object? sender, EventArgs e)
    {
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>
    /// Any registry error is ignored, so saving bounds never interrupts resizing or closing.
    /// </summary>
    private void SaveSettings() { try { using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (rk == null) return; rk.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord); rk.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord); rk.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord); rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord); } catch { } }
    /// <summary>
    /// With no saved key, the size set in InitializeComponent_Impl stays; saved sizes smaller than
    /// MinimumSize are raised to it, so a stored width of 1000 becomes 1300.
    /// </summary>
    private void RestoreSettings() { try { using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (rk == null) return; int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1500)); int h = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 800)); int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT", 60)); int t = Conversions.ToInteger(rk.GetValue("FORM_TOP", 60)); SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height)); } catch { } }

    /// <summary>
    /// Buttons and text boxes are created first through their properties so handlers are wired
    /// before layout code uses them.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        txtStYY = new TextBox();
        txtStMM = new TextBox();
        txtStDD = new TextBox();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        btnStPick = new Button();
        btnEdPick = new Button();
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        btnPickJp = new Button();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        SuspendLayout();

        this.Text = "단품매입원장";
        // This tag matches the id passed to RemoveMenuTab when the form closes.
        this.Tag = "FRMBUY007";
        this.BackColor = Color.FromArgb(240, 242, 248);
        this.AutoScaleMode = AutoScaleMode.None;
        this.MinimumSize = new Size(1300, 700);
        // Needed so ProcessCmdKey shortcuts work while a child control has focus.
        this.KeyPreview = true;
        this.Size = new Size(1400, 800);

        tsMain = new ToolStrip { BackColor = Color.FromArgb(51, 68, 100), GripStyle = ToolStripGripStyle.Hidden, Renderer = new DarkRenderer() };
        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
        // Separators split search, output and close groups; the print setup button sits between
        // print and Excel.
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

        pnlSearch = new Panel { Dock = DockStyle.Top, Height = 48, BackColor = SaleReportHelper.PanelBg };
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        SaleReportHelper.PlaceCustInline(pnlSearch, "상품",
            328, 1, 23,
            txtJpNm, txtJpCd, btnPickJp,
            200, 60, false);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매입처",
            588, 1, 23,
            txtCustNm, txtCustCd, btnPickCust,
            200, 60, false);

        // Columns are added in the same order as the value arrays in ProSearch, AddDaySubtotal and
        // AddTotal; changing one means changing all four.
        dgv = new DataGridView { Dock = DockStyle.Fill };
        ConfigGrid(dgv);
        dgv.Columns.Add(NewCol("일자", 55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));   // custcd
        dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전표", 80, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 70, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량", 65, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스가", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 95, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));   // vatgb
        dgv.Columns.Add(NewCol("참고사항", 150, ContentAlignment.MiddleLeft));  // memo

        // Slip number, sequence, product code, name, spec and unit are hidden, since one product
        // is shown per search.
        dgv.Columns[3].Visible = false;
        dgv.Columns[4].Visible = false;
        dgv.Columns[5].Visible = false;
        dgv.Columns[6].Visible = false;   // 품명 숨김
        dgv.Columns[7].Visible = false;   // 규격 숨김
        dgv.Columns[8].Visible = false;   // 단위 숨김
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Header clicks do not sort, which keeps subtotal rows under their dates.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

        stBar = new StatusStrip { BackColor = Color.FromArgb(51, 68, 100), SizingGrip = false };
        lblStatus = new ToolStripStatusLabel { ForeColor = Color.White, Font = new Font("굴림", 10f, FontStyle.Bold), AutoSize = true, Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        stBar.Items.Add(lblStatus);

        // The last control added docks first, so the status bar takes the bottom, the toolbar the
        // top, the search panel sits under it, and the grid fills what is left.
        Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        // Layout is suspended at the start of this method and resumed here once every control is
        // placed.
        ResumeLayout(false);
        PerformLayout();
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        // Read-only, single full-row selection; users cannot add or delete rows.
        g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        // Needed so the custom header colors below are drawn instead of the system header style.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 26;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        // Alternate rows stay white, so only subtotal and total rows are tinted.
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    // 매입구분 뎁스: 수량 그룹(박스수·낱개수·총수량) + 단가 그룹(박스가·낱개가)
    private static void ApplyGridGroupHeader(DataGridView g)
    {
        try
        {
            // Minus one means the column was not found; indexes come from the column order, not
            // fixed numbers.
            int bxIdx = -1, eaIdx = -1, qtyIdx = -1, bxPIdx = -1, eaPIdx = -1;
            foreach (DataGridViewColumn col in g.Columns)
            {
                switch ((col.HeaderText ?? "").Trim())
                {
                    case "박스수": bxIdx = col.Index; break;
                    case "낱개수": eaIdx = col.Index; break;
                    // A header of either total quantity text counts as the quantity column.
                    case "총수량": case "수량": qtyIdx = col.Index; break;
                    case "박스가": bxPIdx = col.Index; break;
                    case "낱개가": eaPIdx = col.Index; break;
                }
            }
            var bands = new List<(string Title, int[] Idxs)>();
            var subs = new Dictionary<int, string>();
            // A band is added only when the columns are next to each other; here columns 9, 10 and
            // 11 make the quantity band.
            if (bxIdx >= 0 && eaIdx == bxIdx + 1)
            {
                // Total quantity joins the band only when it directly follows the each-quantity
                // column.
                bool hasQty = qtyIdx == eaIdx + 1;
                bands.Add(("수량", hasQty ? new[] { bxIdx, eaIdx, qtyIdx } : new[] { bxIdx, eaIdx }));
                subs[bxIdx] = "박스"; subs[eaIdx] = "낱개";
                if (hasQty) subs[qtyIdx] = "총수량";
            }
            // Here columns 12 and 13 make the unit price band.
            if (bxPIdx >= 0 && eaPIdx == bxPIdx + 1)
            {
                bands.Add(("단가", new[] { bxPIdx, eaPIdx }));
                subs[bxPIdx] = "박스"; subs[eaPIdx] = "낱개";
            }
            // Any failure is logged and the grid keeps plain headers.
            if (bands.Count > 0) GridGroupHeader.Attach(g, bands, subs);
            else GridGroupHeader.Detach(g);
        }
        catch (Exception ex) { ErrorLogger.Log("frmBUY007.ApplyGridGroupHeader", ex); }
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight are mapped; every other alignment becomes MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment gridAlign = DataGridViewContentAlignment.MiddleLeft;
        if (align == ContentAlignment.MiddleCenter) gridAlign = DataGridViewContentAlignment.MiddleCenter;
        else if (align == ContentAlignment.MiddleRight) gridAlign = DataGridViewContentAlignment.MiddleRight;
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = gridAlign, ForeColor = Color.Black } };
    }

    /// <summary>
    /// Fixed 110 by 36 size with AutoSize off, so all toolbar buttons share one width whatever
    /// their text.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White; btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }
}
