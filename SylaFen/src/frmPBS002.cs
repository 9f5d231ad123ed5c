/*
 * Shows a sales and purchase ledger for a date range and an optional customer, with a running
 * balance on each row and a one-row totals grid underneath. The constructor builds every control
 * in code and attaches the quantity group header. Load then restores the saved bounds and fills
 * the dates, and Shown sets the flag that lets Resize save bounds. Choosing a customer fills the
 * code box and runs ProSearch, which builds a LedgerQuery, gets the ledger from the remote API or
 * the local sales service, and fills dgv and dgvHap. Print and Excel pass both grids and their
 * captions to GridReportHelper.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using System.ComponentModel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmPBS002 : Form
    {
        /// <summary>
        /// Lifecycle handlers are hooked last, so Load, Shown, FormClosed and Resize never run
        /// against controls that are only partly built; the Size set during construction fires
        /// Resize before any handler is attached.
        /// </summary>
        public frmPBS002()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            // Runs after the columns have been created, because it finds its groups by looking up
            // header text.
            ApplyGridGroupHeader(dgv);
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Back colours for the five toolbar buttons, applied through SetTsBtn; print and print
        /// setup share the same colour.
        /// </summary>
        private static readonly Color TbColorSearch = Color.FromArgb(0, 100, 180);
        private static readonly Color TbColorPrint = Color.FromArgb(80, 90, 120);
        private static readonly Color TbColorExcel = Color.FromArgb(0, 130, 80);
        private static readonly Color TbColorPrintSetup = Color.FromArgb(80, 90, 120);
        private static readonly Color TbColorClose = Color.FromArgb(180, 60, 60);
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings
        /// reads the form's left, top, width and height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmPBS002";
        /// <summary>
        /// Stays false until Form_Shown runs; Form_Resize checks it so layout passes during
        /// construction and loading do not write bounds to the registry.
        /// </summary>
        private bool _formShown;

        /// <summary>
        /// Paints the tool strip with DarkColors, whose gradient and border colours all equal the
        /// strip's BackColor, so the professional renderer draws a flat dark bar instead of its
        /// default gradient.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin  => Color.FromArgb(51,68,100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51,68,100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51,68,100);
            public override Color ToolStripBorder         => Color.FromArgb(51,68,100);
        }

        #region Controls

        private IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtStYY;
        private TextBox _txtStMM;
        private TextBox _txtStDD;
        private Button _btnStPick;
        private TextBox _txtEdYY;
        private TextBox _txtEdMM;
        private TextBox _txtEdDD;
        private Button _btnEdPick;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private DataGridView _dgv;
        private DataGridView _dgvHap;
        private Splitter splitter;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }

        /// <summary>
        /// Each wrapped control's setter detaches the handlers from the old instance before
        /// attaching them to the new one, so reassigning a control never leaves a handler on a
        /// discarded control or attached twice; the properties below follow the same pattern.
        /// </summary>
        private ToolStripButton btnSearch
        {
            get => _btnSearch;
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            get => _btnPrint;
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            get => _btnExcel;
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton btnPrintSetup
        {
            get => _btnPrintSetup;
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton btnClose
        {
            get => _btnClose;
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        /// <summary>
        /// The six date boxes all share ymd_KeyDown for Enter navigation and txt_Enter for
        /// selecting their text on focus.
        /// </summary>
        private TextBox txtStYY
        {
            get => _txtStYY;
            set
            {
                if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
                _txtStYY = value;
                if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; }
            }
        }

        private TextBox txtStMM
        {
            get => _txtStMM;
            set
            {
                if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
                _txtStMM = value;
                if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; }
            }
        }

        private TextBox txtStDD
        {
            get => _txtStDD;
            set
            {
                if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
                _txtStDD = value;
                if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; }
            }
        }

        private Button btnStPick { get => _btnStPick; set => _btnStPick = value; }

        private TextBox txtEdYY
        {
            get => _txtEdYY;
            set
            {
                if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
                _txtEdYY = value;
                if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; }
            }
        }

        private TextBox txtEdMM
        {
            get => _txtEdMM;
            set
            {
                if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
                _txtEdMM = value;
                if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; }
            }
        }

        private TextBox txtEdDD
        {
            get => _txtEdDD;
            set
            {
                if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
                _txtEdDD = value;
                if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; }
            }
        }

        private Button btnEdPick { get => _btnEdPick; set => _btnEdPick = value; }

        /// <summary>
        /// The name box has its own key handler, so Enter or F1 here runs the customer search
        /// instead of moving focus.
        /// </summary>
        private TextBox txtCustNm
        {
            get => _txtCustNm;
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown     -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.Enter       -= txt_Enter;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown     += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter       += txt_Enter;
                }
            }
        }

        /// <summary>
        /// The code box uses ymd_KeyDown, which runs ProSearch on Enter because this box is last in
        /// that handler's order.
        /// </summary>
        private TextBox txtCustCd
        {
            get => _txtCustCd;
            set
            {
                if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; }
                _txtCustCd = value;
                if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; }
            }
        }

        private Button btnPickCust
        {
            get => _btnPickCust;
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }

        /// <summary>
        /// dgv holds the ledger rows; dgvHap holds only the single totals row that ProSearch adds.
        /// </summary>
        private DataGridView dgv { get => _dgv; set => _dgv = value; }
        private DataGridView dgvHap { get => _dgvHap; set => _dgvHap = value; }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // base.Dispose sits in the finally block, so it still runs when disposing the
                // components container throws.
                if (disposing && components != null) components.Dispose();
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

        #endregion

        #region Form Events

        /// <summary>
        /// Bounds are restored before the dates are set; the dates are reset to the current month
        /// on every open rather than being restored.
        /// </summary>
        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); InitDateInputs(); }
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Focus starts in the customer name box, so a name can be typed and Enter pressed
            // straight away.
            txtCustNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimised window is not saved, so its minimised bounds cannot replace the last
            // normal ones.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMPBS002");
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            // Ignores resizes during construction and while minimised. This keeps the startup or
            // minimised bounds from overwriting the saved position.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyPreview lets these shortcuts work whichever control has focus. Returning true
            // stops the key from reaching that control.
            switch (keyData)
            {
                // Each shortcut does the same as its toolbar button; any other key goes on to the
                // base handler.
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    // Uses the same title and captions as btnPrint_Click; the two calls must be
                    // kept in step.
                    GridReportHelper.PrintSale004Report(this, dgv, dgvHap, "매출매입원장", BuildPeriodStr(), BuildCustDisplay());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExportSale004(this, dgv, dgvHap, "매출매입원장", BuildPeriodStr(), BuildCustDisplay());
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>조회기간 시작일/종료일 기본값 — 당월 1일 ~ 당일</summary>
        private void InitDateInputs()
        {
            // The start is day 01 of the current month and the end is today, with the year, month
            // and day written as four, two and two digits.
            var now  = DateTime.Now;
            var from = new DateTime(now.Year, now.Month, 1);
            txtStYY.Text = from.ToString("yyyy");
            txtStMM.Text = from.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        #endregion

        #region Cust 통합검색

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // SuppressKeyPress keeps the Enter key from producing a KeyPress in the box; F1
                // also sets Handled so that no other handler processes the key.
                case Keys.Return:
                {
                    e.SuppressKeyPress = true;
                    this.DoCustSearch();
                    break;
                }
                case Keys.F1:
                {
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    this.DoCustSearch();
                    break;
                }
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the code, so a changed or blanked name cannot leave a
            // stale customer filter behind.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // An empty or blank name only returns focus to the box; no search and no message
            // follow.
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0)
            {
                txtCustNm.Focus();
                return;
            }
            try
            {
                // Checking first avoids opening the search dialog when it would have nothing to
                // list.
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                var picked = CustSearchHelper.Search(kw, "매출입만", "", this, null, null, null, false);
                // A null result means the picker was cancelled; the fields are left as they are
                // and no search runs.
                if (picked == null) return;
                // The name must be set before the code: assigning the name fires
                // txtCustNm_TextChanged, which clears txtCustCd, so setting the code first would
                // wipe it out.
                txtCustNm.Text = picked.Sangho;
                txtCustCd.Text = picked.CustCd;
                ProSearch();
            }
            catch (Exception ex)
            {
                // Failures are logged without a message to the user, and the boxes keep whatever
                // they held at that point.
                ErrorLogger.Log("frmPBS002.DoCustSearch", ex);
            }
        }

        /// <summary>WJ030 직접 조회 — 매출입 거래처 존재 여부</summary>
        private bool CustExists(string kw)
        {
            // A blank keyword counts as no match, so DoCustSearch shows its not-found message.
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                // Counts WJ030 rows for the current AppGlobals.SaupCd with type 매출입 where the code
                // equals the keyword or the name contains it; for example, the keyword 상사 matches
                // any name with 상사 in it. The values are passed as Dapper parameters.
                using var con = DbHelper.GetMainConnection();
                int cnt = con.ExecuteScalar<int>(
                    "SELECT COUNT(*) FROM WJ030 WHERE saup_030 = @S " +
                    " AND custgb_030 = N'매출입' " +
                    " AND (custcd_030 = @K OR sangho_030 LIKE @KL)",
                    new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" });
                // Any failure returns true, so a database error does not stop DoCustSearch from
                // going on to open the picker.
                return cnt > 0;
            }
            catch { return true; }
        }
        #endregion

        #region Event Handlers

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Enter moves focus through this fixed order. Enter in the customer code box runs the
            // search instead of moving on.
            var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
            // The sender is found by reference, and a sender that is not in the list does nothing.
            // txtCustNm is reached here only as the target after txtEdDD, because its own KeyDown
            // handler takes its Enter key.
            for (int i = 0; i < order.Length; i++)
                if (sender == (object)order[i])
                {
                    if (sender == (object)txtCustCd) { ProSearch(); return; }
                    // Selecting the next box's text lets typing replace the old value straight
                    // away.
                    if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                    return;
                }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until focus handling has finished; called directly, a
            // mouse click that focused the box would place the caret and clear the selection.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        #endregion

        #region SP_PBS002 조회

        /// <summary>
        /// Reads the filter boxes, clears both grids, fetches the ledger and rebuilds the rows, the
        /// running balance and the totals row. Errors are logged and shown in a message box, and
        /// the finally block always resumes layout and restores the cursor.
        /// </summary>
        private void ProSearch()
        {
            // Concatenates the date text boxes, month and day padded to two digits, and left-pads
            // the result to eight characters with zeros.
            string stDate    = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // A month of "3" and a day of "5" become "03" and "05". The outer PadLeft matters only
            // when the year has fewer than four digits: year "24" gives a value starting "0024".
            string edDate    = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Day "00" of the start month is used as the query's GiYmd. For example, a start year
            // of 2024 and month 03 give "20240300".
            string giljaZero = $"{txtStYY.Text.Trim()}{txtStMM.Text.Trim().PadLeft(2, '0')}00".PadLeft(8, '0');
            // An empty code is sent as null instead of an empty string.
            string custCd    = txtCustCd.Text.Trim();
            string saupCd    = AppGlobals.SaupCd;

            try
            {
                // Both grids are cleared before the fetch, so a failed query leaves them empty
                // instead of showing the previous result.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                // bBalance starts from the opening balance and becomes the running balance; the
                // four sums feed the totals row.
                decimal bBalance = 0, sumSale = 0, sumPurch = 0, sumCollect = 0, sumPay = 0;

                var q = new SylaFen.Core.Models.LedgerQuery {
                    Saup = saupCd, GiYmd = giljaZero, StartYmd = stDate, EndYmd = edDate,
                    CustCd = custCd.Length > 0 ? custCd : null,
                };
                // Uses the remote API when the client is logged in and otherwise queries the local
                // database; both return the same ledger shape, so the rest of the method does not
                // care which source answered. The API call is blocked on synchronously, so the UI
                // thread waits for the result.
                var ledger = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSalesPurchaseLedgerAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSalesPurchaseLedger(q);
                decimal baseSale = ledger.BaseSale, basePurch = ledger.BasePurchase;
                // The opening balance is base sales minus base purchases. For example, a base sale
                // of 1,000,000 and a base purchase of 400,000 give an opening balance of 600,000.
                bBalance = baseSale - basePurch;
                // The opening-balance row is added only when the balance is nonzero. Its sale,
                // purchase and balance cells line up with the 매출, 매입 and 현미수 columns, and its last
                // cell lands in 구분.
                if (bBalance != 0) dgv.Rows.Add("", "", "", "", "", "", "", "", "", FmtN(baseSale), FmtN(basePurch), FmtN(bBalance), "기초");

                var rows = ledger.Rows;
                // Nothing to show only when there are no rows and no opening balance. A nonzero
                // opening balance with no movements still shows its single row and skips the
                // message.
                if (rows.Count == 0 && bBalance == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // This return still runs the finally block, which resumes layout and restores
                    // the cursor.
                    return;
                }

                foreach (var row in rows)
                {
                    // Only the month and day are shown; a value shorter than eight characters
                    // gives a blank date cell.
                    string ymd = FmtYmd(row.ymd);
                    decimal sale = 0, purch = 0;
                    // A gubun outside the three known values leaves the sale and purchase at zero
                    // and the balance unchanged, but the row is still listed.
                    switch ((row.gubun ?? "").Trim())
                    {
                        // Sales add to the running balance and purchases subtract from it, as in
                        // the opening balance, which is sales minus purchases.
                        case "매입": purch = row.amt2 ?? 0; sumPurch += purch; bBalance -= purch; break;
                        case "매출": sale = row.amt1 ?? 0; sumSale += sale; bBalance += sale; break;
                        // For 잔고 rows, amt1 counts as a collection and amt2 as a payment. The
                        // balance moves by payment minus collection. For example, a collection of
                        // 300 and a payment of 100 lower the running balance by 200.
                        case "잔고": sale = row.amt1 ?? 0; purch = row.amt2 ?? 0; sumCollect += sale; sumPay += purch; bBalance += purch - sale; break;
                    }
                    // The balance cell shows the running total after this row, so the order of the
                    // rows decides every intermediate figure.
                    dgv.Rows.Add(ymd, (row.jpcd ?? "").Trim(), (row.jpnm ?? "").Trim(), (row.unit ?? "").Trim(), (row.danwi ?? "").Trim(), FmtN(row.boxqty), FmtN(row.eaqty), FmtN(row.totqty), FmtN(row.danga), FmtN(sale), FmtN(purch), FmtN(bBalance), (row.subgb ?? "").Trim());
                }

                // 합계 행: 매출, 매입, 수금, 지급, 현미수
                dgvHap.Rows.Add(FmtN(sumSale), FmtN(sumPurch), FmtN(sumCollect), FmtN(sumPay), FmtN(bBalance));
                // Only one totals row ever exists because the grid is cleared first, so the header
                // cell and Rows[0] are the same row. The header text stays hidden because
                // ConfigGrid turns row headers off.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                // The style is set again on every search because Rows.Clear discards the previous
                // totals row and its style.
                var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
                hapStyle.BackColor = Color.FromArgb(255, 245, 220);
                hapStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
                hapStyle.ForeColor = Color.Black;

                // The count includes the opening-balance row when one was added.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건 / 거래처 [{custCd}] / 기간 {stDate}~{edDate}";
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the grids; the status label keeps its
                // previous text.
                ErrorLogger.Log("frmPBS002.ProSearch", ex);
                MessageBox.Show($"조회 오류: {ex.Message}", this.Text);
            }
            finally { dgv.ResumeLayout(); dgvHap.ResumeLayout(); Cursor = Cursors.Default; }
        }

        private static string FmtN(decimal? v)
        {
            // Zero and null both show as an empty cell, so zero quantities and amounts are left
            // blank. Up to two decimals are shown, with no trailing zeros.
            if (v == null || v == 0m) return "";
            // Extra decimals are rounded for display: 1234.567 shows as 1,234.57 and 1234.50 as
            // 1,234.5. Negative balances keep their minus sign, as in -600,000.
            return v.Value.ToString("#,##0.##");
        }
        /// <summary>
        /// Overload for the non-nullable sums and balances; a zero balance shows blank, the same as
        /// a zero amount.
        /// </summary>
        private static string FmtN(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");
        private static string FmtYmd(string ymd)
            => ymd != null && ymd.Length >= 8 ? ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2) : "";

        /// <summary>
        /// Uses the box text exactly as typed, without the padding ProSearch applies, so a month
        /// typed as "3" appears as "3" in the report caption.
        /// </summary>
        private string BuildPeriodStr()
            => $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        /// <summary>
        /// The customer caption for the printed and exported reports.
        /// </summary>
        private string BuildCustDisplay()
        {
            string nm = (txtCustNm.Text ?? "").Trim();
            string cd = (txtCustCd.Text ?? "").Trim();
            // Shows "name (code)" when both are set, otherwise whichever one is present.
            if (nm.Length == 0 && cd.Length == 0) return "";
            if (cd.Length > 0 && nm.Length > 0) return nm + " (" + cd + ")";
            return nm.Length > 0 ? nm : cd;
        }

        #endregion

        #region Toolbar Events

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Print and Excel hand over the grids as ProSearch last filled them; the period and
        /// customer captions are built from the boxes at the moment of the click.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
            => GridReportHelper.PrintSale004Report(this, dgv, dgvHap, "매출매입원장", BuildPeriodStr(), BuildCustDisplay());
        private void btnExcel_Click(object sender, EventArgs e)
            => GridReportHelper.ExcelExportSale004(this, dgv, dgvHap, "매출매입원장", BuildPeriodStr(), BuildCustDisplay());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        #endregion

        #region Save/Restore

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if it is missing. This runs on every
                // resize after Shown and on close; a move without a resize is saved only on close.
                // Registry errors are ignored.
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // When the key does not exist yet, the form keeps the size set in
                // InitializeComponent_Impl and its default location.
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                // The defaults match the form's initial Size. They apply only when the key exists
                // but a value is missing.
                int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH",  1500));
                int h = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 820));
                int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT",   60));
                int t = Conversions.ToInteger(rk.GetValue("FORM_TOP",    60));
                // Width and height are raised to at least MinimumSize. This keeps an undersized
                // saved value from shrinking the form below the layout's minimum.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        #endregion

        #region InitializeComponent_Impl

        /// <summary>
        /// Every control is created first and assigned through its property, which attaches its
        /// event handlers; configuration follows inside a single SuspendLayout and ResumeLayout
        /// pair.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain        = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();
            pnlSearch     = new Panel();
            txtStYY   = new TextBox(); txtStMM   = new TextBox(); txtStDD   = new TextBox();
            btnStPick = new Button();
            txtEdYY   = new TextBox(); txtEdMM   = new TextBox(); txtEdDD   = new TextBox();
            btnEdPick = new Button();
            txtCustNm = new TextBox(); txtCustCd = new TextBox();
            btnPickCust   = new Button();
            dgv       = new DataGridView();
            dgvHap    = new DataGridView();
            splitter  = new Splitter();
            stBar     = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ── Form ──────────────────────────────────────────────────────
            Text           = "매출매입원장";
            // This Tag value is the same key Form_FormClosed passes to RemoveMenuTab.
            Tag            = "FRMPBS002";
            BackColor      = Color.FromArgb(240, 242, 248);
            AutoScaleMode  = AutoScaleMode.None;
            // AutoScaleMode is None, so these pixel sizes are used as they are, without DPI
            // scaling.
            MinimumSize    = new Size(1400, 700);
            KeyPreview     = true;
            Size           = new Size(1500, 820);

            // ── ToolStrip ─────────────────────────────────────────────────
            tsMain.BackColor    = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer     = new DarkRenderer();
            // Each button gets a letter icon from Ic and a label that names its shortcut key; the
            // buttons are added to the strip in a different order from the order they are set up.
            SetTsBtn(btnSearch,     "조회(F6)", Ic("S"), TbColorSearch);
            SetTsBtn(btnPrint,      "인쇄(F9)", Ic("P"), TbColorPrint);
            SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), TbColorExcel);
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), TbColorPrintSetup);
            SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
            });

            // ── 조회 패널 ──────────────────────────────────────────────────
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출입기간", 0,   1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출입", 328, 1, 23,
                txtCustNm, txtCustCd, btnPickCust, 200, 60);

            // ── 합계 그리드 ────────────────────────────────────────────────
            ConfigGrid(dgvHap, 30);
            dgvHap.Dock   = DockStyle.Bottom;
            dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("매출",   160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매입",   160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("수금",   140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("지급",   140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미수", 160, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // The totals row is a single fixed summary, so sorting is disabled entirely.
            foreach (DataGridViewColumn _c in dgvHap.Columns) _c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // Splitter
            splitter.Dock      = DockStyle.Bottom;
            splitter.Height    = 4;
            splitter.BackColor = Color.FromArgb(180, 190, 220);

            // ── 메인 그리드 ────────────────────────────────────────────────
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;

            dgv.Columns.Add(NewCol("일자",   60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번",   70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",  220, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",   80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위",   60, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 65, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출",  110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입",  110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현미수",120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분",   60, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic sort mode stops a header click from re-sorting the rows, which would
            // break the running balance.
            foreach (DataGridViewColumn _c in dgv.Columns) _c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── 상태바 ─────────────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // 컨트롤 추가
            Controls.Add(dgv);
            Controls.Add(splitter);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            // Layout is suspended until every control has been added and configured, then runs
            // once.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>GridGroupHeader — 박스수/낱개수/(총수량) / 박스가/낱개가 그룹헤더.</summary>
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                // An index stays -1 when no column has that header; if two columns share a header,
                // the later one's index wins. Both 수량 and 총수량 count as the total-quantity column.
                int iBoxQty = -1, iEaQty = -1, iTotQty = -1, iBoxGa = -1, iEaGa = -1;
                foreach (DataGridViewColumn c in g.Columns)
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBoxQty = c.Index; break;
                        case "낱개수": iEaQty  = c.Index; break;
                        case "총수량": case "수량": iTotQty = c.Index; break;
                        case "박스가": iBoxGa = c.Index; break;
                        case "낱개가": iEaGa  = c.Index; break;
                    }
                var groups = new List<(string, int[])>();
                // Pairs each grouped column's index with a shorter label, such as 박스 for 박스수, and
                // is handed to GridGroupHeader together with the groups.
                var subMap = new Dictionary<int, string>();
                // A group is formed only when its columns sit next to each other. 총수량 joins the
                // quantity group only if it comes right after 낱개수.
                if (iBoxQty >= 0 && iEaQty == iBoxQty + 1)
                {
                    bool totAdj = iTotQty == iEaQty + 1;
                    groups.Add(("수량", totAdj ? new[] { iBoxQty, iEaQty, iTotQty } : new[] { iBoxQty, iEaQty }));
                    subMap[iBoxQty] = "박스"; subMap[iEaQty] = "낱개";
                    if (totAdj) subMap[iTotQty] = "총수량";
                }
                // In dgv, 박스수, 낱개수 and 총수량 are columns 5, 6 and 7, and there is no 박스가 column. So
                // only the 수량 group over three columns is built, and iBoxGa stays -1.
                if (iBoxGa >= 0 && iEaGa == iBoxGa + 1)
                { groups.Add(("단가", new[] { iBoxGa, iEaGa })); subMap[iBoxGa] = "박스"; subMap[iEaGa] = "낱개"; }
                // With no group found, the grid's group header is detached; any exception is
                // logged and the form still opens.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, subMap);
                else GridGroupHeader.Detach(g);
            }
            catch (Exception ex) { ErrorLogger.Log("frmPBS002.ApplyGridGroupHeader", ex); }
        }

        /// <summary>
        /// Settings shared by both grids: read-only, single full-row selection, no row headers, and
        /// no user-added or deleted rows. EnableHeadersVisualStyles must be false for the custom
        /// header colours to take effect.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor           = Color.White;
            g.BorderStyle               = BorderStyle.None;
            g.RowHeadersVisible         = false;
            g.AllowUserToAddRows        = false;
            g.AllowUserToDeleteRows     = false;
            g.SelectionMode             = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect               = false;
            g.ReadOnly                  = true;
            g.Font                      = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor                 = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode       = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight       = 28;
            g.RowTemplate.Height        = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            var ca = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: ca = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: ca = DataGridViewContentAlignment.MiddleRight; break;
            }
            var style = new DataGridViewCellStyle { Alignment = ca, ForeColor = Color.Black };
            // A label column gets a light blue-grey background and a bold font on top of the base
            // style.
            if (isLabel)
            {
                style.BackColor = Color.FromArgb(230, 235, 248);
                style.Font      = new Font("굴림", 10F, FontStyle.Bold);
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text          = txt;
            // AutoSize is off, so every button has the same fixed 110×32 size whatever its label
            // length.
            b.AutoSize      = false;
            b.Size          = new Size(110, 32);
            b.Image         = icon;
            b.ImageAlign    = ContentAlignment.MiddleLeft;
            b.TextAlign     = ContentAlignment.MiddleRight;
            b.BackColor     = bg;
            b.ForeColor     = Color.White;
            b.Font          = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding       = new Padding(4, 0, 8, 0);
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Color bg) => SetTsBtn(b, txt, null, bg);

        private static Image Ic(string letter)
        {
            // Draws the letter in white, centred on a transparent 20×20 bitmap that matches the
            // strip's ImageScalingSize. The Graphics, font and format are disposed here, but the
            // bitmap is returned for the caller to keep.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10F, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        #endregion
    }
}
