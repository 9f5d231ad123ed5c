/*
 * Shows a purchase ledger grouped by product. The user sets a date range, four combo filters, a
 * supplier and a product, and ProSearch turns these into a LedgerQuery. When the API client
 * reports a logged-in session the rows come from the API; otherwise they come from the local
 * purchase service. ProSearch writes the rows into the grid, adding a subtotal row at each change
 * of product code and a grand-total row at the end. Load fills the combos from the WJ010 code
 * table and builds the display-to-code maps that GetBuseCd and GetCarCd later read. Window bounds
 * are kept in the current user's registry, and print and Excel hand the grid plus period and
 * filter text to GridReportHelper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// The form is set up to be an MDI child of frmMain. When it closes it asks that parent to remove
/// its menu tab; with any other parent, or none, the cast gives null and that step is skipped.
/// </summary>
[DesignerGenerated]
public class frmBUY006 : Form
{
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY006";

    /// <summary>
    /// This stays false through construction and Load, including the SetBounds call in
    /// RestoreSettings. Form_Shown sets it to true once and nothing resets it.
    /// </summary>
    private bool _formShown;

    private IContainer? components;

    /// <summary>
    /// This is the backing field for the tsMain property of the same name. All other code reads and
    /// writes it through that property, and the other fields marked this way follow the same
    /// pattern.
    /// </summary>
    [field: AccessedThroughProperty("tsMain")]
    private ToolStrip? _tsMain;

    [field: AccessedThroughProperty("btnSearch")]
    private ToolStripButton? _btnSearch;

    [field: AccessedThroughProperty("btnPrint")]
    private ToolStripButton? _btnPrint;

    [field: AccessedThroughProperty("btnExcel")]
    private ToolStripButton? _btnExcel;

    [field: AccessedThroughProperty("btnPrintSetup")]
    private ToolStripButton? _btnPrintSetup;

    [field: AccessedThroughProperty("btnClose")]
    private ToolStripButton? _btnClose;

    private Panel pnlSearch;

    [field: AccessedThroughProperty("txtStYY")]
    private TextBox? _txtStYY;

    [field: AccessedThroughProperty("txtStMM")]
    private TextBox? _txtStMM;

    [field: AccessedThroughProperty("txtStDD")]
    private TextBox? _txtStDD;

    [field: AccessedThroughProperty("txtEdYY")]
    private TextBox? _txtEdYY;

    [field: AccessedThroughProperty("txtEdMM")]
    private TextBox? _txtEdMM;

    [field: AccessedThroughProperty("txtEdDD")]
    private TextBox? _txtEdDD;

    [field: AccessedThroughProperty("btnStPick")]
    private Button? _btnStPick;

    [field: AccessedThroughProperty("btnEdPick")]
    private Button? _btnEdPick;

    [field: AccessedThroughProperty("cboBuseCd")]
    private ComboBox? _cboBuseCd;

    [field: AccessedThroughProperty("cboCarCd")]
    private ComboBox? _cboCarCd;

    [field: AccessedThroughProperty("cboOrGb")]
    private ComboBox? _cboOrGb;

    [field: AccessedThroughProperty("cboVatGb")]
    private ComboBox? _cboVatGb;

    [field: AccessedThroughProperty("txtCustNm")]
    private TextBox? _txtCustNm;

    [field: AccessedThroughProperty("txtCustCd")]
    private TextBox? _txtCustCd;

    [field: AccessedThroughProperty("btnPickCust")]
    private Button? _btnPickCust;

    [field: AccessedThroughProperty("txtJpNm")]
    private TextBox? _txtJpNm;

    [field: AccessedThroughProperty("txtJpCd")]
    private TextBox? _txtJpCd;

    [field: AccessedThroughProperty("btnPickJp")]
    private Button? _btnPickJp;

    /// <summary>
    /// The grid is created in InitializeComponent_Impl. ProSearch, AddSubtotal and AddGrandTotal
    /// fill it, and the print and Excel helpers read whatever rows it holds when they are called.
    /// </summary>
    [field: AccessedThroughProperty("dgv")]
    private DataGridView? _dgv;

    private StatusStrip stBar;

    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// This maps each department combo display string, for example "10 Sales", to its code "10".
    /// LoadCombos rebuilds it and GetBuseCd reads it. The blank key maps to an empty code.
    /// </summary>
    private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

    /// <summary>
    /// This is the delivery-combo counterpart of _buseMap. LoadCombos fills it from the 'C' rows
    /// and GetCarCd reads it.
    /// </summary>
    private Dictionary<string, string> _carMap = new Dictionary<string, string>();

    public frmBUY006()
    {
        this.InitializeComponent();
        // This creates every control and grid column. Each control is assigned through its
        // property, and the setter hooks that control's event handlers, so no further wiring is
        // needed here.
        this.InitializeComponent_Impl();
        // This must run after the columns exist. It finds the columns by header text, and with no
        // matching columns it detaches the group header.
        ApplyGridGroupHeader(dgv);
        // The form-level events are attached here, not in the property setters. Load always fires
        // before Shown, so restored bounds, combo contents and date defaults are all in place
        // before focus moves to the supplier box.
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored while _formShown is still false, so the resize raised by SetBounds
        // does not save them straight back. A database failure in LoadCombos is logged inside that
        // method and does not stop the date defaults from being set.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // The flag is set before focus moves, so any resize from here on writes bounds to the
        // registry.
        _formShown = true;
        // Focus starts in the supplier name box, where Enter or F1 opens the supplier lookup.
        txtCustNm.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // The settings save and the tab removal run only on close. The tag "FRMBUY006" must match
        // the tag set in InitializeComponent_Impl.
        if (base.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (base.MdiParent as frmMain)?.RemoveMenuTab("FRMBUY006");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Size and position are saved on each resize only after the form is first shown. This
        // keeps the restore in Form_Load from being overwritten by layout done during startup.
        // Minimised bounds are never saved.
        if (_formShown && base.WindowState != FormWindowState.Minimized)
        {
            SaveSettings();
        }
    }

    /// <summary>
    /// Function keys work from any control because KeyPreview is on and this runs before child
    /// controls see the key.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true marks the key as handled, so F6, F9, F10 and Escape never reach the
        // focused control. keyData includes modifiers, so Shift+F6 or Ctrl+F9 does not match these
        // cases and falls through to the base class. F9 and F10 pass the same title, period and
        // filter text as the Print and Excel buttons.
        switch (keyData)
        {
            case Keys.F6:
                // F6 searches with whatever the boxes hold at that moment. No check of the date
                // parts runs before ProSearch.
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintBuy006Report(this, dgv, null, "상품별매입원장", BuildPeriodStr(), BuildCustDisplay());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExportBuy006(this, dgv, null, "상품별매입원장", BuildPeriodStr(), BuildCustDisplay());
                return true;
            case Keys.Escape:
                // Escape closes the form. This runs Form_FormClosed, which saves the bounds unless
                // the form is minimised.
                this.Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    private void InitDateInputs()
    {
        DateTime now = DateTime.Now;
        // The default range runs from the first of the current month to today.
        DateTime dateTime = new DateTime(now.Year, now.Month, 1);
        // The start date always gets day 01, and the end date gets today's year, month and day. On
        // day 15 of a month the range is day 01 to day 15. On the first of a month both ends are
        // the same day.
        txtStYY.Text = dateTime.ToString("yyyy");
        txtStMM.Text = dateTime.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        // Each combo is cleared together with its map before refilling. Calling LoadCombos a
        // second time therefore neither duplicates entries nor throws on a repeated map key.
        cboBuseCd.Items.Clear();
        _buseMap.Clear();
        cboBuseCd.Items.Add("");
        // The blank entry maps to an empty code, meaning no filter. Index 0 is selected at the
        // end.
        _buseMap.Add("", "");
        cboCarCd.Items.Clear();
        _carMap.Clear();
        cboCarCd.Items.Add("");
        _carMap.Add("", "");
        // The order-type combo has no map. Its blank first entry is the no-filter choice, like the
        // blank entries of the other combos.
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");
        try
        {
            using SqlConnection sqlConnection = DbHelper.GetMainConnection();
            // One connection serves all three queries and is disposed when the try block ends. The
            // queries differ only in the gubun_010 letter: 'P' rows fill the department combo, 'C'
            // rows the delivery combo and 'O' rows the order-type combo. Each query is filtered by
            // AppGlobals.SaupCd and ordered by code. The two selected columns fill the tuple by
            // position, so Item1 is the code and Item2 the name.
            foreach (var item in SqlMapper.AsList(SqlMapper.Query<(string, string)>(sqlConnection, "SELECT code_010, name_010 FROM WJ010 " + " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new
            {
                S = AppGlobals.SaupCd
            }, null, buffered: true, null, null)))
            {
                // The display text is "code name". An empty name leaves just the code, because the
                // string is trimmed.
                string buseDisplay = (item.Item1 + " " + item.Item2).Trim();
                // For code "10" with name "Sales", the combo shows "10 Sales" and the map stores
                // "10 Sales" → "10".
                cboBuseCd.Items.Add(buseDisplay);
                // The first entry wins for duplicate display strings, so the map never throws on
                // repeated rows. The combo still lists both entries.
                if (!_buseMap.ContainsKey(buseDisplay))
                {
                    _buseMap.Add(buseDisplay, item.Item1);
                }
            }
            // This follows the same steps as the department list but fills cboCarCd and _carMap.
            foreach (var carItem in SqlMapper.AsList(SqlMapper.Query<(string, string)>(sqlConnection, "SELECT code_010, name_010 FROM WJ010 " + " WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010", new
            {
                S = AppGlobals.SaupCd
            }, null, buffered: true, null, null)))
            {
                string carDisplay = (carItem.Item1 + " " + carItem.Item2).Trim();
                cboCarCd.Items.Add(carDisplay);
                if (!_carMap.ContainsKey(carDisplay))
                {
                    _carMap.Add(carDisplay, carItem.Item1);
                }
            }
            // Only names are loaded for order type. The chosen name itself is sent as the filter
            // value.
            foreach (string orGb in SqlMapper.AsList(SqlMapper.Query<string>(sqlConnection, "SELECT name_010 FROM WJ010 " + " WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010", new
            {
                S = AppGlobals.SaupCd
            }, null, buffered: true, null, null)))
            {
                // Names are added as returned, without trimming, and a repeated name is listed
                // once for each row.
                cboOrGb.Items.Add(orGb);
            }
        }
        catch (Exception ex)
        {
            // A database failure leaves the combos with only their blank entry. The tax-type list
            // and the selection below still run.
            ErrorLogger.Log("frmBUY006.LoadCombos", ex);
        }
        cboVatGb.Items.Clear();
        // Tax type has fixed choices (blank, taxable, exempt), so it never depends on the
        // database.
        cboVatGb.Items.AddRange(new string[3] { "", "과세", "면세" });
        // Index 0 is always valid because each combo receives its blank entry first. With the
        // DropDownList style the combo text then reads as empty, which ProSearch treats as no
        // filter.
        cboBuseCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;
        cboOrGb.SelectedIndex = 0;
        cboVatGb.SelectedIndex = 0;
    }

    private string GetBuseCd()
    {
        // With the DropDownList style the text is normally one of the loaded display strings, so
        // the map lookup is the usual path. Example: "10 Sales" returns "10" from the map,
        // unmapped "20 Other" returns "20" from the space split, and "Z9" returns "Z9" unchanged.
        string selected = (cboBuseCd.Text ?? "").Trim();
        if (selected.Length == 0)
        {
            return "";
        }
        // Known display strings map back to their stored code. Other text falls back to the part
        // before the first space. Text with no space, or a leading space, is returned whole.
        if (_buseMap.TryGetValue(selected, out string code))
        {
            return code;
        }
        int space = selected.IndexOf(' ');
        if (space <= 0)
        {
            return selected;
        }
        return selected.Substring(0, space);
    }

    private string GetCarCd()
    {
        // This mirrors GetBuseCd step for step, using the delivery combo and _carMap.
        string selected = (cboCarCd.Text ?? "").Trim();
        if (selected.Length == 0)
        {
            return "";
        }
        if (_carMap.TryGetValue(selected, out string code))
        {
            return code;
        }
        int space = selected.IndexOf(' ');
        if (space <= 0)
        {
            return selected;
        }
        return selected.Substring(0, space);
    }

    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both open the supplier lookup. SuppressKeyPress keeps the Enter keystroke
        // from reaching the box itself. F1 is not taken by ProcessCmdKey, so it reaches this
        // handler. Enter does not move focus from this box, because the box is wired to this
        // handler and not to ymd_KeyDown.
        switch (e.KeyCode)
        {
            case Keys.Return:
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

    /// <summary>
    /// Clearing the name also clears the code. This stops a stale code from filtering the search
    /// after the name is erased.
    /// </summary>
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        if (txtCustNm.Text.Trim().Length == 0)
        {
            txtCustCd.Text = "";
        }
    }

    private void btnPickCust_Click(object? sender, EventArgs e)
    {
        DoCustSearch();
    }

    /// <summary>
    /// An empty name only refocuses the box. The lookup dialog is never opened with blank text.
    /// </summary>
    private void DoCustSearch()
    {
        string custNm = (txtCustNm.Text ?? "").Trim();
        if (custNm.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        try
        {
            // A null result, such as a cancelled dialog, leaves both boxes unchanged.
            CustSearchResult custSearchResult = CustSearchHelper.Search(custNm, "매입처", "", this);
            if (custSearchResult != null)
            {
                // Both boxes are overwritten from the result, so the name box shows the name the
                // lookup returned, which may differ from what was typed. Setting the name fires
                // txtCustNm_TextChanged, but a non-empty name leaves the new code in place.
                txtCustCd.Text = custSearchResult.CustCd;
                txtCustNm.Text = custSearchResult.Sangho;
            }
        }
        catch (Exception ex)
        {
            // Errors from the lookup are caught and passed to ErrorLogger. Both boxes keep the
            // values they had before the call.
            ErrorLogger.Log("frmBUY006.DoCustSearch", ex);
        }
    }

    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // The key handling is the same as for the supplier name box, but it opens the product
        // lookup.
        switch (e.KeyCode)
        {
            case Keys.Return:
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
        // Erasing the product name also clears the product code. ProSearch filters by the code
        // box, so after this it no longer filters by product.
        if (txtJpNm.Text.Trim().Length == 0)
        {
            txtJpCd.Text = "";
        }
    }

    private void btnPickJp_Click(object? sender, EventArgs e)
    {
        DoJepumSearch();
    }

    private void DoJepumSearch()
    {
        // A blank name only refocuses the box. Otherwise the product lookup runs with the trimmed
        // name, and every other text argument is an empty string.
        string jpNm = (txtJpNm.Text ?? "").Trim();
        if (jpNm.Length == 0)
        {
            txtJpNm.Focus();
            return;
        }
        try
        {
            JepumSearchResult jepumSearchResult = JepumSearchHelper.Search(jpNm, "", "", "", "", "", this);
            if (jepumSearchResult != null)
            {
                // The code is set before the name. Setting a non-empty name does not trigger the
                // clearing in txtJpNm_TextChanged, so the new code stays.
                txtJpCd.Text = jepumSearchResult.JpCd;
                txtJpNm.Text = jepumSearchResult.JpNm;
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmBUY006.DoJepumSearch", ex);
        }
    }

    private void ProSearch()
    {
        // Month and day are each left-padded to two digits before joining, so "2024" + "3" + "5"
        // becomes "20240305".
        string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The outer PadLeft(8, '0') only changes a result shorter than eight characters. For
        // example, year "24" with month 3 and day 5 gives "240305", which becomes "00240305". The
        // parts are not checked as numbers or as a valid date, and start and end are sent as
        // typed.
        string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // Department and delivery go through the display-to-code maps. Order type and tax type are
        // sent as their shown text.
        string buseCd = GetBuseCd();
        string carCd = GetCarCd();
        string orGb = (cboOrGb.Text ?? "").Trim();
        string vatGb = (cboVatGb.Text ?? "").Trim();
        // The supplier and product filters use the code boxes, not the name boxes. A name typed
        // without running its lookup leaves the code box empty, and then that filter is not
        // applied.
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpCd = (txtJpCd.Text ?? "").Trim();
        // SaupCd is read once here and sent with the query whichever data source is used.
        string saupCd = AppGlobals.SaupCd;
        try
        {
            // The wait cursor and the suspended layout are undone in finally on every path. That
            // includes the early return for no rows and any exception.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The old rows, including earlier subtotal and total rows, are removed before the
            // query runs. A query that fails therefore leaves the grid empty.
            dgv.Rows.Clear();
            // Each empty filter becomes null in the query object, and each non-empty value is
            // passed trimmed. Only the company code and the two eight-character dates are always
            // set.
            LedgerQuery q = new LedgerQuery
            {
                Saup = saupCd,
                StartYmd = stYmd,
                EndYmd = edYmd,
                Buse = (buseCd.Length > 0 ? buseCd : null),
                Car = (carCd.Length > 0 ? carCd : null),
                Orgb = (orGb.Length > 0 ? orGb : null),
                VatGb = (vatGb.Length > 0 ? vatGb : null),
                CustCd = (custCd.Length > 0 ? custCd : null),
                JpCd = (jpCd.Length > 0 ? jpCd : null)
            };
            // When an API session is logged in, the ledger comes from the API. The call blocks the
            // UI thread until it completes. Otherwise the ledger is read directly from the
            // database through the local service.
            PurchaseResult ledgerResult = (QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetPurchaseLedgerAsync(q).GetAwaiter().GetResult()
                : new PurchaseService(new PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetLedger(q));
            // On an empty result this returns early. The finally block still resumes grid layout
            // and restores the cursor.
            if (ledgerResult.Rows.Count == 0)
            {
                // The status label and the message box both report no data, and the grid stays
                // empty.
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", base.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // prevJpCd starts empty, so the first row always shows its code and name and no
            // subtotal is written before it.
            string prevJpCd = "";
            string prevJpNm = "";
            // Both sum arrays use this slot order: 0 box qty, 1 each qty, 2 total qty, 3 supply
            // amount, 4 VAT, 5 amount. AddSubtotal and AddGrandTotal read them in the same order.
            decimal[] sum = new decimal[6];
            decimal[] total = new decimal[6];
            // Example trace for rows with product codes A, A, B. Row A shows its code and name,
            // and the second row A leaves both blank. Then the subtotal for A is written, row B
            // shows its code and name, and after the loop the subtotal for B and the grand total
            // follow. That gives 3 data rows and 3 summary rows.
            foreach (PurchaseRow row in ledgerResult.Rows)
            {
                string jpcd = (row.jpcd_110 ?? "").Trim();
                // A new product code closes the previous group. It only does so once a group
                // exists, so the first row never emits an empty subtotal. This assumes rows arrive
                // ordered by product code; an unsorted result splits one product into several
                // subtotals.
                if (prevJpCd.Length > 0 && jpcd != prevJpCd)
                {
                    AddSubtotal(prevJpNm, sum);
                    Array.Clear(sum, 0, sum.Length);
                }
                // The product code and name are shown only on the first row of each group. Later
                // rows of the same product leave these two cells blank.
                string jpcdCell = ((jpcd != prevJpCd) ? jpcd : "");
                string jpnmCell = ((jpcd != prevJpCd) ? (row.jpnm_020 ?? "").Trim() : "");
                // The date is shown as MM-dd through FormatYmdShort. A value shorter than eight
                // characters is shown as stored.
                string ymd = FormatYmdShort(row.ymd);
                string gubun = (row.gubun_110 ?? "").Trim();
                // An empty order type, or the default purchase type, is shown blank. Only
                // exceptional types appear in the column.
                string gubunCell = ((!string.IsNullOrEmpty(gubun) && !(gubun == "매입")) ? gubun : "");
                string vatgb = (row.vatgb_110 ?? "").Trim();
                // An empty tax type, or the default taxable value, is shown blank, so only exempt
                // or other types stand out.
                string vatgbCell = ((!string.IsNullOrEmpty(vatgb) && !(vatgb == "과세")) ? vatgb : "");
                // This passes 18 values in column order. The grid has 17 columns from the array
                // plus the memo column added separately.
                dgv.Rows.Add(jpcdCell, jpnmCell, ymd, (row.custcd_110 ?? "").Trim(), (row.sangho_030 ?? "").Trim(), (row.unit_020 ?? "").Trim(), (row.danwi_020 ?? "").Trim(), FmtN(row.boxqty_110), FmtN(row.eaqty_110), FmtN(row.totqty_110), FmtN(row.boxga_110), FmtN(row.ibeaga_110), FmtN(row.amt_110), FmtN(row.vat_110), FmtN(row.hap_110), gubunCell, vatgbCell, (row.memo_110 ?? "").Trim());
                // Null amounts and quantities count as zero in the totals. They still display as
                // blank through FmtN.
                decimal lineAmt = row.amt_110.GetValueOrDefault();
                decimal lineVat = row.vat_110.GetValueOrDefault();
                decimal lineHap = row.hap_110.GetValueOrDefault();
                decimal lineBoxQty = row.boxqty_110.GetValueOrDefault();
                decimal lineEaQty = row.eaqty_110.GetValueOrDefault();
                decimal lineTotQty = row.totqty_110.GetValueOrDefault();
                // For two rows of one product with amounts 100 and 250 and VAT 10 and 25, sum[3]
                // is 350 and sum[4] is 35 when that product's subtotal is written. total carries
                // the same amounts into the grand total.
                sum[0] += lineBoxQty;
                sum[1] += lineEaQty;
                sum[2] += lineTotQty;
                sum[3] += lineAmt;
                sum[4] += lineVat;
                sum[5] += lineHap;
                total[0] += lineBoxQty;
                total[1] += lineEaQty;
                total[2] += lineTotQty;
                total[3] += lineAmt;
                total[4] += lineVat;
                total[5] += lineHap;
                // The previous code and name are updated after the row is added. The subtotal for
                // the closing group therefore uses the last name seen for that product, not the
                // next product's name.
                prevJpCd = jpcd;
                prevJpNm = (row.jpnm_020 ?? "").Trim();
            }
            // This flushes the final group, which no later code change can close. The guard only
            // skips it when the last product code is empty.
            if (prevJpCd.Length > 0)
            {
                AddSubtotal(prevJpNm, sum);
            }
            // The grand total is accumulated separately from the per-group sums. Clearing the sums
            // at each group break does not affect it.
            AddGrandTotal(total);
            // The count includes the subtotal and grand-total rows, so it is larger than the
            // number of ledger rows. For the A, A, B trace above it shows 6.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
        }
        catch (Exception ex)
        {
            // Any failure in the query or while filling the grid is logged and shown with the
            // exception message. Rows already added before the failure stay in the grid.
            ErrorLogger.Log("frmBUY006.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, base.Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private void AddSubtotal(string jpnm, decimal[] sum)
    {
        // Only 17 cells are passed, so the last (memo) column stays empty. The box-price and
        // each-price cells are left blank because unit prices are not summed. The group-name and label columns carry
        // the subtotal text.
        int index = dgv.Rows.Add("", "[소계] " + jpnm, "", "", "", "", "", FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "", "", FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]), "소계", "");
        // The style is applied to the row just added, found by the index Rows.Add returned. The
        // values land by position: sum[0] to sum[2] go to the quantity columns 7 to 9, and sum[3]
        // to sum[5] go to the supply, VAT and amount columns 12 to 14. A zero sum shows blank
        // through FmtN.
        DataGridViewCellStyle defaultCellStyle = dgv.Rows[index].DefaultCellStyle;
        defaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
        defaultCellStyle.ForeColor = Color.Black;
    }

    private void AddGrandTotal(decimal[] sum)
    {
        // This uses the same layout as AddSubtotal. The grand total differs only in label, colour
        // and bold font.
        int index = dgv.Rows.Add("", "[합계]", "", "", "", "", "", FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "", "", FmtN(sum[3]), FmtN(sum[4]), FmtN(sum[5]), "합계", "");
        DataGridViewCellStyle defaultCellStyle = dgv.Rows[index].DefaultCellStyle;
        // The bold font comes from the same AppFontManager call that ConfigGrid uses for the
        // column headers. The warm back colour sets the grand total apart from the blue subtotal
        // rows.
        defaultCellStyle.BackColor = Color.FromArgb(255, 245, 220);
        defaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        defaultCellStyle.ForeColor = Color.Black;
    }

    /// <summary>
    /// The value is expected as yyyyMMdd, and only MM-dd is shown. For example, "20240305" becomes
    /// "03-05". Null or shorter values are returned unchanged.
    /// </summary>
    private static string FormatYmdShort(string ymd)
    {
        // Strings.Mid counts from 1. Mid(ymd, 5, 2) takes characters 5 and 6, the month, and
        // Mid(ymd, 7, 2) takes 7 and 8, the day. Any characters after the eighth are ignored.
        if (ymd == null || ymd.Length < 8)
        {
            return ymd;
        }
        return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
    }

    /// <summary>
    /// Zero and null both render as an empty cell. Up to two decimals are shown, so 1234.5 becomes
    /// "1,234.5".
    /// </summary>
    private static string FmtN(decimal? v)
    {
        // The format rounds to at most two decimals and uses the current culture's separators.
        // 0.004 shows as "0", and -1500 shows as "-1,500".
        if (!v.HasValue || v.Value == 0m)
        {
            return "";
        }
        return v.Value.ToString("#,##0.##");
    }

    private string BuildCond()
    {
        return $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}   영업부서: {cboBuseCd.Text}   매입처: {txtCustNm.Text}   상품: {txtJpNm.Text} ]";
    }

    private string BuildPeriodStr()
    {
        // Month and day are padded the same way as in ProSearch, so typed parts 2024, 3, 5 give
        // "2024-03-05". The year is not padded here, unlike the eight-character string sent to the
        // query.
        string stYY = txtStYY.Text.Trim();
        string stMM = txtStMM.Text.Trim().PadLeft(2, '0');
        string stDD = txtStDD.Text.Trim().PadLeft(2, '0');
        string edYY = txtEdYY.Text.Trim();
        string edMM = txtEdMM.Text.Trim().PadLeft(2, '0');
        string edDD = txtEdDD.Text.Trim().PadLeft(2, '0');
        return $"{stYY}-{stMM}-{stDD} ~ {edYY}-{edMM}-{edDD}";
    }

    private string BuildCustDisplay()
    {
        // Only non-empty filters are listed, in a fixed order, joined by three spaces. With no
        // filters the result is an empty string. The supplier shows its code in brackets only when
        // the code box has a value. Department and delivery show the full combo text, code and
        // name, not just the code.
        List<string> list = new List<string>();
        string custNm = (txtCustNm.Text ?? "").Trim();
        string custCd = (txtCustCd.Text ?? "").Trim();
        string jpNm = (txtJpNm.Text ?? "").Trim();
        string buse = (cboBuseCd.Text ?? "").Trim();
        string car = (cboCarCd.Text ?? "").Trim();
        string orGb = (cboOrGb.Text ?? "").Trim();
        string vatGb = (cboVatGb.Text ?? "").Trim();
        if (custNm.Length > 0)
        {
            list.Add((custCd.Length > 0) ? $"매입처: {custNm} ({custCd})" : ("매입처: " + custNm));
        }
        if (jpNm.Length > 0)
        {
            list.Add("상품: " + jpNm);
        }
        if (buse.Length > 0)
        {
            list.Add("영업부서: " + buse);
        }
        if (car.Length > 0)
        {
            list.Add("배송부서: " + car);
        }
        if (orGb.Length > 0)
        {
            list.Add("주문: " + orGb);
        }
        if (vatGb.Length > 0)
        {
            list.Add("세: " + vatGb);
        }
        return string.Join("   ", list);
    }

    private void btnSearch_Click(object? sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnPrint_Click(object? sender, EventArgs e)
    {
        // The rows printed are whatever the grid holds from the last search. The period and filter
        // text are read from the boxes at the moment of printing.
        GridReportHelper.PrintBuy006Report(this, dgv, null, "상품별매입원장", BuildPeriodStr(), BuildCustDisplay());
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        // The arguments match the print path and the F10 key, but they go to the Excel export
        // helper.
        GridReportHelper.ExcelExportBuy006(this, dgv, null, "상품별매입원장", BuildPeriodStr(), BuildCustDisplay());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object? sender, EventArgs e)
    {
        // This closes through the same FormClosed path as Escape, so the bounds are saved there.
        this.Close();
    }

    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Only Enter is acted on. Every other key passes on unchanged.
        if (e.KeyCode != Keys.Return)
        {
            return;
        }
        e.SuppressKeyPress = true;
        // Enter moves focus along this order. Enter on a code box runs the search instead of
        // moving on.
        TextBox[] order = new TextBox[10] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
        // The loop finds the sender's position in the array. Enter in txtEdDD (index 5) moves to
        // txtCustNm (index 6) and selects its text. txtCustNm and txtJpNm are wired to their own
        // KeyDown handlers, so they appear here only as focus targets. Enter in either code box
        // (index 7 or 9) runs the search.
        for (int i = 0; i <= order.Length - 1; i++)
        {
            if (sender == order[i])
            {
                if (sender == txtJpCd || sender == txtCustCd)
                {
                    ProSearch();
                }
                else if (i + 1 < order.Length)
                {
                    order[i + 1].Focus();
                    order[i + 1].SelectAll();
                }
                break;
            }
        }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        if (sender is TextBox tb)
        {
            // SelectAll is queued with BeginInvoke, so it runs after the Enter event and the focus
            // change have been processed, not during them.
            this.BeginInvoke((Action)delegate
            {
                tb.SelectAll();
            });
        }
    }

    private void SaveSettings()
    {
        // Registry errors are swallowed, so a failed save never blocks closing the form.
        try
        {
            using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY006");
            if (registryKey != null)
            {
                // The four values are stored as DWORDs under the form's key in the current user's
                // hive. CreateSubKey creates the key on the first save.
                registryKey.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
        }
        catch
        {
        }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY006");
            if (registryKey != null)
            {
                // Missing values fall back to 1500x800 at (60,60). Width and height never go below
                // MinimumSize (1400x700).
                int width = Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1500));
                int height = Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 800));
                int left = Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 60));
                int top = Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 60));
                // Example: a saved width of 1200 becomes 1400, and a saved height of 900 stays
                // 900. A stored value that Conversions.ToInteger cannot convert throws, and the
                // empty catch leaves the bounds as they were.
                this.SetBounds(left, top, Math.Max(width, base.MinimumSize.Width), Math.Max(height, base.MinimumSize.Height));
            }
        }
        catch
        {
        }
    }

    private void InitializeComponent_Impl()
    {
        // Each assignment goes through a property setter that also hooks that control's events.
        // The controls are configured and added to the form further down.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtStYY = new TextBox();
        txtStMM = new TextBox();
        txtStDD = new TextBox();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        btnStPick = new Button();
        btnEdPick = new Button();
        cboBuseCd = new ComboBox();
        cboCarCd = new ComboBox();
        cboOrGb = new ComboBox();
        cboVatGb = new ComboBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        btnPickJp = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        // Layout stays suspended while the controls are configured and is resumed at the end with
        // PerformLayout.
        this.SuspendLayout();
        this.Text = "상품별매입원장";
        this.Tag = "FRMBUY006";
        this.BackColor = Color.FromArgb(240, 242, 248);
        this.AutoScaleMode = AutoScaleMode.None;
        this.MinimumSize = new Size(1400, 700);
        this.KeyPreview = true;
        ((Control)this).Size = new Size(1500, 800);
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = (ToolStripRenderer)new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", System.Drawing.Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", System.Drawing.Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", System.Drawing.Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", System.Drawing.Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", System.Drawing.Color.FromArgb(180, 60, 60));
        // The toolbar order here differs from the F-key order: print, setup, then Excel.
        tsMain.Items.AddRange(new ToolStripItem[7] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 96;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        // The DropDownList style keeps the combo text to one of the loaded items, which is what
        // the map lookups in GetBuseCd and GetCarCd rely on.
        cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
        cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
        cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23, cboOrGb, 134);
        cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 730, 1, 23, cboVatGb, 70);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매입처", 0, 49, 71, txtCustNm, txtCustCd, btnPickCust, 200, 60);
        SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71, txtJpNm, txtJpCd, btnPickJp, 200, 60);
        // The grid-wide styling is applied before any columns are created.
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        DataGridView dataGridView = dgv;
        // The column order is fixed. ProSearch, AddSubtotal, AddGrandTotal and the hidden-column
        // indexes below all work by position, so inserting or moving a column shifts every one of
        // them. ApplyGridGroupHeader finds its columns by header text instead.
        DataGridViewColumn[] columns = new DataGridViewColumn[17]
        {
            NewCol("품번", 70, System.Drawing.ContentAlignment.MiddleLeft),
            NewCol("품명", 200, System.Drawing.ContentAlignment.MiddleLeft),
            NewCol("일자", 55, System.Drawing.ContentAlignment.MiddleCenter),
            NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleCenter),
            NewCol("상호", 200, System.Drawing.ContentAlignment.MiddleLeft),
            NewCol("규격", 75, System.Drawing.ContentAlignment.MiddleLeft),
            NewCol("단위", 45, System.Drawing.ContentAlignment.MiddleCenter),
            NewCol("박스수", 55, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("낱개수", 55, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("총수량", 60, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("박스가", 75, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("낱개가", 75, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("공급가", 95, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("부가세", 85, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("금액", 100, System.Drawing.ContentAlignment.MiddleRight),
            NewCol("구분", 55, System.Drawing.ContentAlignment.MiddleCenter),
            NewCol("과세", 55, System.Drawing.ContentAlignment.MiddleCenter)
        };
        dataGridView.Columns.AddRange(columns);
        // The memo column is added after the array, at index 17. Data rows fill it, and summary
        // rows leave it empty.
        dgv.Columns.Add(NewCol("참고사항", 120, System.Drawing.ContentAlignment.MiddleLeft));
        // Columns 3 (코드), 6 (단위) and 16 (과세) are hidden. They still receive their values from
        // Rows.Add and stay in the Columns collection.
        dgv.Columns[3].Visible = false;
        dgv.Columns[6].Visible = false;
        dgv.Columns[16].Visible = false;
        dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        foreach (DataGridViewColumn column in dgv.Columns)
        {
            // Programmatic sort mode disables header-click sorting. Sorting would scatter the
            // subtotal rows away from their groups.
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
        }
        stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = System.Drawing.Color.White;
        lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);
        // With docking, the control added last is docked first. The status bar therefore takes the
        // bottom edge, the toolbar the top, and the search panel sits below the toolbar. The grid
        // fills what remains.
        this.Controls.Add(dgv);
        this.Controls.Add(pnlSearch);
        this.Controls.Add(tsMain);
        this.Controls.Add(stBar);
        // Each date triple gets shared input formatting. This runs after the boxes are placed on
        // the panel.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private static void ApplyGridGroupHeader(DataGridView g)
    {
        try
        {
            // Each index starts at -1, meaning not found. If two columns share a header, the later
            // one wins.
            int boxIdx = -1;
            int eaIdx = -1;
            int totIdx = -1;
            int unitBoxIdx = -1;
            int unitEaIdx = -1;
            foreach (DataGridViewColumn column in g.Columns)
            {
                // Headers are matched after trimming. Either 총수량 or 수량 counts as the
                // total-quantity column.
                switch ((column.HeaderText ?? "").Trim())
                {
                    case "박스수":
                        boxIdx = column.Index;
                        break;
                    case "낱개수":
                        eaIdx = column.Index;
                        break;
                    case "총수량":
                    case "수량":
                        totIdx = column.Index;
                        break;
                    case "박스가":
                        unitBoxIdx = column.Index;
                        break;
                    case "낱개가":
                        unitEaIdx = column.Index;
                        break;
                }
            }
            List<(string GroupName, int[] ColIndices)> list = new List<(string, int[])>();
            Dictionary<int, string> subHeaders = new Dictionary<int, string>();
            // Box and each columns are grouped only when they are adjacent, because the header
            // spans consecutive columns. Total qty joins the group only if it follows directly.
            if (boxIdx >= 0 && eaIdx == boxIdx + 1)
            {
                bool withTot = totIdx == eaIdx + 1;
                list.Add(("수량", (withTot ? new int[3]
                {
                    boxIdx,
                    eaIdx,
                    totIdx
                } : new int[2]
                {
                    boxIdx,
                    eaIdx
                })));
                subHeaders[boxIdx] = "박스";
                subHeaders[eaIdx] = "낱개";
                if (withTot)
                {
                    subHeaders[totIdx] = "총수량";
                }
            }
            // Unit price columns are grouped only when box price is immediately followed by each
            // price.
            if (unitBoxIdx >= 0 && unitEaIdx == unitBoxIdx + 1)
            {
                list.Add(("단가", new int[2] { unitBoxIdx, unitEaIdx }));
                subHeaders[unitBoxIdx] = "박스";
                subHeaders[unitEaIdx] = "낱개";
            }
            // In this grid the box, each and total quantities are columns 7, 8 and 9, and box and
            // each price are 10 and 11. Both groups are therefore attached, one spanning 7 to 9
            // and one spanning 10 to 11, each with its own sub-headers.
            if (list.Count > 0)
            {
                GridGroupHeader.Attach(g, list, subHeaders);
            }
            else
            {
                GridGroupHeader.Detach(g);
            }
        }
        catch (Exception ex)
        {
            // Errors are logged, and the grid keeps whatever header state it had before the call.
            ErrorLogger.Log("frmBUY006.ApplyGridGroupHeader", ex);
        }
    }

    private void ConfigGrid(DataGridView g)
    {
        // ReadOnly, no user-added or deleted rows, and single full-row selection leave the grid
        // for display only. Its rows come only from ProSearch and the summary helpers.
        g.BackgroundColor = System.Drawing.Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        // Header visual styles are turned off so that the header colours set below are used
        // instead of the system theme.
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = 26;
        DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
        columnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        columnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
        columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        // Alternating rows are given a white back colour. The summary rows get their own colours
        // from AddSubtotal and AddGrandTotal.
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
    }

    /// <summary>
    /// Only MiddleCenter and MiddleRight are mapped. Any other alignment becomes MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
    {
        // Each column gets its own cell style with black text, and alignment is the only part that
        // varies between columns.
        DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case System.Drawing.ContentAlignment.MiddleCenter:
                alignment = DataGridViewContentAlignment.MiddleCenter;
                break;
            case System.Drawing.ContentAlignment.MiddleRight:
                alignment = DataGridViewContentAlignment.MiddleRight;
                break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = alignment,
                ForeColor = System.Drawing.Color.Black
            }
        };
    }

    /// <summary>
    /// Buttons use a fixed 110x36 size with AutoSize off, so longer captions are clipped.
    /// </summary>
    private void SetTsBtn(ToolStripButton btn, string txt, System.Drawing.Color bg)
    {
        btn.Text = txt;
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        btn.ForeColor = System.Drawing.Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // Base disposal runs in finally, so it still happens if disposing the container throws.
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    private ToolStrip tsMain
    {
        // The accessors are marked Synchronized, so each get and each set takes a lock on this
        // form instance.
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _tsMain!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _tsMain = value; }
    }

    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnSearch!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // The old control is unhooked before the swap, so reassigning the control never leaves
            // duplicate click handlers.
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
        get { return _btnPrint!; }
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
        get { return _btnExcel!; }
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
        get { return _btnPrintSetup!; }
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
        get { return _btnClose!; }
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

    private TextBox txtStYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtStYY!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // Date boxes share the Enter navigation and select-all handlers. Each one must appear
            // in the ymd_KeyDown order array for Enter to move focus.
            if (_txtStYY != null)
            {
                _txtStYY.KeyDown -= ymd_KeyDown;
                _txtStYY.Enter -= txt_Enter;
            }
            _txtStYY = value;
            if (_txtStYY != null)
            {
                _txtStYY.KeyDown += ymd_KeyDown;
                _txtStYY.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtStMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtStMM!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown -= ymd_KeyDown;
                _txtStMM.Enter -= txt_Enter;
            }
            _txtStMM = value;
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown += ymd_KeyDown;
                _txtStMM.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtStDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtStDD!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown -= ymd_KeyDown;
                _txtStDD.Enter -= txt_Enter;
            }
            _txtStDD = value;
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown += ymd_KeyDown;
                _txtStDD.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtEdYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtEdYY!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown -= ymd_KeyDown;
                _txtEdYY.Enter -= txt_Enter;
            }
            _txtEdYY = value;
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown += ymd_KeyDown;
                _txtEdYY.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtEdMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtEdMM!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown -= ymd_KeyDown;
                _txtEdMM.Enter -= txt_Enter;
            }
            _txtEdMM = value;
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown += ymd_KeyDown;
                _txtEdMM.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtEdDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtEdDD!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown -= ymd_KeyDown;
                _txtEdDD.Enter -= txt_Enter;
            }
            _txtEdDD = value;
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown += ymd_KeyDown;
                _txtEdDD.Enter += txt_Enter;
            }
        }
    }

    private Button btnStPick
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnStPick!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _btnStPick = value; }
    }

    private Button btnEdPick
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnEdPick!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _btnEdPick = value; }
    }

    /// <summary>
    /// The combo setters attach no handlers. The combo values are only read when a search, print or
    /// export runs.
    /// </summary>
    private ComboBox cboBuseCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _cboBuseCd!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _cboBuseCd = value; }
    }

    private ComboBox cboCarCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _cboCarCd!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _cboCarCd = value; }
    }

    private ComboBox cboOrGb
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _cboOrGb!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _cboOrGb = value; }
    }

    private ComboBox cboVatGb
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _cboVatGb!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _cboVatGb = value; }
    }

    /// <summary>
    /// The name box gets its own KeyDown and TextChanged handlers instead of ymd_KeyDown. Enter
    /// here opens the supplier lookup, and clearing the name clears the code.
    /// </summary>
    private TextBox txtCustNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtCustNm!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                _txtCustNm.Enter -= txt_Enter;
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
                _txtCustNm.TextChanged += txtCustNm_TextChanged;
                _txtCustNm.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtCustCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtCustCd!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // The supplier code box uses ymd_KeyDown, where Enter runs the search instead of
            // moving focus.
            if (_txtCustCd != null)
            {
                _txtCustCd.KeyDown -= ymd_KeyDown;
                _txtCustCd.Enter -= txt_Enter;
            }
            _txtCustCd = value;
            if (_txtCustCd != null)
            {
                _txtCustCd.KeyDown += ymd_KeyDown;
                _txtCustCd.Enter += txt_Enter;
            }
        }
    }

    private Button btnPickCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnPickCust!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null)
            {
                _btnPickCust.Click -= btnPickCust_Click;
            }
            _btnPickCust = value;
            if (_btnPickCust != null)
            {
                _btnPickCust.Click += btnPickCust_Click;
            }
        }
    }

    private TextBox txtJpNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtJpNm!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown -= txtJpNm_KeyDown;
                _txtJpNm.TextChanged -= txtJpNm_TextChanged;
                _txtJpNm.Enter -= txt_Enter;
            }
            _txtJpNm = value;
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown += txtJpNm_KeyDown;
                _txtJpNm.TextChanged += txtJpNm_TextChanged;
                _txtJpNm.Enter += txt_Enter;
            }
        }
    }

    private TextBox txtJpCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _txtJpCd!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // The product code box uses ymd_KeyDown as well. It is last in that handler's order,
            // and Enter here runs the search.
            if (_txtJpCd != null)
            {
                _txtJpCd.KeyDown -= ymd_KeyDown;
                _txtJpCd.Enter -= txt_Enter;
            }
            _txtJpCd = value;
            if (_txtJpCd != null)
            {
                _txtJpCd.KeyDown += ymd_KeyDown;
                _txtJpCd.Enter += txt_Enter;
            }
        }
    }

    private Button btnPickJp
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnPickJp!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickJp != null)
            {
                _btnPickJp.Click -= btnPickJp_Click;
            }
            _btnPickJp = value;
            if (_btnPickJp != null)
            {
                _btnPickJp.Click += btnPickJp_Click;
            }
        }
    }

    /// <summary>
    /// The grid property hooks no events. The grid is filled and read directly through this
    /// property.
    /// </summary>
    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _dgv!; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _dgv = value; }
    }
}
