/*
 * Shows one day's purchase quantities per item in a read-only grid, grouped by customer, with a
 * subtotal after each customer and a grand total at the end. On load it restores the window bounds
 * from the registry, fills the department, car and order-type combos from WJ010, and sets the date
 * boxes to today. F6 or the search button runs ProSearch, which reads the date boxes and combos
 * and fetches rows from one of three sources. It then writes data rows into the grid, inserting a
 * styled header row before each customer and sum rows after. Print and Excel export hand the
 * filled grid and a filter summary to GridReportHelper. Window bounds are saved on resize and on
 * close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// MDI child form; InitializeComponent hooks the form events, and InitializeComponent_Impl
    /// builds and wires every control through the property setters below.
    /// </summary>
    [DesignerGenerated]
    public class frmCHUL06 : Form
    {
        /// <summary>
        /// HKCU subkey where SaveSettings writes, and RestoreSettings reads, the four window-bound
        /// values.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL06";

        /// <summary>
        /// Stays false until Form_Shown, so Form_Resize does not save bounds while the form is
        /// still being sized during construction and RestoreSettings' SetBounds.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Car filter combo; index 0 holds the all-entries placeholder, which GetCarCd treats as no
        /// filter.
        /// </summary>
        private ComboBox cboCar;
        private System.ComponentModel.IContainer components;
        internal ToolStrip tsMain;
        private ToolStripButton _btnSearch;

        /// <summary>
        /// Synchronized locks the form instance around each get and set; the setter moves the Click
        /// handler from the old button to the new one, so assigning a new ToolStripButton in
        /// InitializeComponent_Impl is what wires btnSearch_Click.
        /// </summary>
        internal ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Unhooking first keeps a replaced button from still raising btnSearch_Click.
                if (_btnSearch != null)
                    _btnSearch.Click -= new EventHandler(btnSearch_Click);
                _btnSearch = value;
                if (_btnSearch != null)
                    _btnSearch.Click += new EventHandler(btnSearch_Click);
            }
        }

        private ToolStripButton _btnPrint;

        internal ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                    _btnPrint.Click -= new EventHandler(btnPrint_Click);
                _btnPrint = value;
                if (_btnPrint != null)
                    _btnPrint.Click += new EventHandler(btnPrint_Click);
            }
        }

        private ToolStripButton _btnExcel;

        internal ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                    _btnExcel.Click -= new EventHandler(btnExcel_Click);
                _btnExcel = value;
                if (_btnExcel != null)
                    _btnExcel.Click += new EventHandler(btnExcel_Click);
            }
        }

        private ToolStripButton _btnSettings;

        internal ToolStripButton btnSettings
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSettings;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSettings != null)
                    _btnSettings.Click -= new EventHandler(btnSettings_Click);
                _btnSettings = value;
                if (_btnSettings != null)
                    _btnSettings.Click += new EventHandler(btnSettings_Click);
            }
        }

        private ToolStripButton _btnClose;

        internal ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                    _btnClose.Click -= new EventHandler(btnClose_Click);
                _btnClose = value;
                if (_btnClose != null)
                    _btnClose.Click += new EventHandler(btnClose_Click);
            }
        }

        internal Panel pnlSearch;

        private TextBox _txtYY;

        /// <summary>
        /// The three date boxes share date_KeyDown and txt_Enter; those handlers work out which box
        /// raised the event from the sender.
        /// </summary>
        internal TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtYY;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null)
                {
                    _txtYY.KeyDown -= new KeyEventHandler(date_KeyDown);
                    _txtYY.Enter -= new EventHandler(txt_Enter);
                }
                _txtYY = value;
                if (_txtYY != null)
                {
                    _txtYY.KeyDown += new KeyEventHandler(date_KeyDown);
                    _txtYY.Enter += new EventHandler(txt_Enter);
                }
            }
        }

        private TextBox _txtMM;

        internal TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtMM;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null)
                {
                    _txtMM.KeyDown -= new KeyEventHandler(date_KeyDown);
                    _txtMM.Enter -= new EventHandler(txt_Enter);
                }
                _txtMM = value;
                if (_txtMM != null)
                {
                    _txtMM.KeyDown += new KeyEventHandler(date_KeyDown);
                    _txtMM.Enter += new EventHandler(txt_Enter);
                }
            }
        }

        private TextBox _txtDD;

        internal TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtDD;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null)
                {
                    _txtDD.KeyDown -= new KeyEventHandler(date_KeyDown);
                    _txtDD.Enter -= new EventHandler(txt_Enter);
                }
                _txtDD = value;
                if (_txtDD != null)
                {
                    _txtDD.KeyDown += new KeyEventHandler(date_KeyDown);
                    _txtDD.Enter += new EventHandler(txt_Enter);
                }
            }
        }

        private Button _btnCal;

        internal Button btnCal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnCal;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCal != null)
                    _btnCal.Click -= new EventHandler(btnCal_Click);
                _btnCal = value;
                if (_btnCal != null)
                    _btnCal.Click += new EventHandler(btnCal_Click);
            }
        }

        internal ComboBox cboBuse;
        internal ComboBox cboOrGb;

        private DataGridView _dgv;

        /// <summary>
        /// Unlike the buttons, the grid property attaches no handlers; it only stores the control.
        /// </summary>
        internal DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }

        internal StatusStrip stBar;

        private ToolStripStatusLabel _lblStatus;

        internal ToolStripStatusLabel lblStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _lblStatus;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblStatus = value;
        }

        // ════════════════════════════════════════════════════════════
        // ★  Constructor
        // ════════════════════════════════════════════════════════════
        public frmCHUL06()
        {
            // InitializeComponent must run first: it creates the components container and hooks
            // Load, Shown, FormClosed and Resize. InitializeComponent_Impl then builds the
            // controls and replaces its 1100x700 ClientSize with a 1000x700 Size.
            this.InitializeComponent();
            InitializeComponent_Impl();
        }

        // ════════════════════════════════════════════════════════════
        // ★  Form events
        // ════════════════════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the form is shown; the combos and default date follow,
            // and no search runs until the user asks for one.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on, Form_Resize starts saving bounds.
            _formShown = true;
            txtYY.Focus();
            txtYY.SelectAll();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Minimized bounds are not stored, so the next open does not restore a minimized
            // position.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL06");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Skips saving before the first show and while minimized; a normal or maximized resize
            // writes the current bounds at once.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyPreview is on, and ProcessCmdKey sees these keys whichever control has focus.
            // Returning true marks the key handled, so Escape or F6 does not also reach a combo or
            // text box.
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

        // ════════════════════════════════════════════════════════════
        // ★  Init
        // ════════════════════════════════════════════════════════════
        private void InitDefaults()
        {
            // Each box gets its own part of today's date, so StYmd rebuilds an eight-digit date
            // without needing any padding.
            var d = DateTime.Now;
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
        }

        private void LoadCombos()
        {
            // A blank first item means no filter; CodeOf and SS both return "" for it.
            cboBuse.Items.Clear();
            cboBuse.Items.Add("");
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Department entries ('P') for the current saup code are shown as "code name";
                    // ProSearch and BuildCond later recover the code with CodeOf, which splits at
                    // the first space.
                    foreach (var r in cn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }))
                        cboBuse.Items.Add($"{r.code_010} {r.name_010}".Trim());

                    // Order types ('O') are shown by name only, once per distinct name, ordered by
                    // each name's smallest code. ProSearch therefore passes the trimmed display
                    // text itself as the orgb filter.
                    foreach (var nm in cn.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)",
                        new { S = AppGlobals.SaupCd }))
                    {
                        // Blank names are skipped, so the leading empty item stays the only blank
                        // choice.
                        var s = SS(nm);
                        if (s.Length > 0)
                            cboOrGb.Items.Add(s);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL06.LoadCombos", ex);
            }

            cboBuse.SelectedIndex = 0;
            cboOrGb.SelectedIndex = 0;
            // The car combo is reloaded with the other filters.
            LoadCarCombo();
        }

        private void LoadCarCombo()
        {
            cboCar.Items.Clear();
            // The placeholder is added before the query, so index 0 exists even when the query
            // fails.
            cboCar.Items.Add("(전체)");
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Car entries ('C') for the current saup code, shown as "code name".
                    foreach (var r in cn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }))
                        cboCar.Items.Add($"{r.code_010} {r.name_010}".Trim());
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL06.LoadCarCombo", ex);
            }

            cboCar.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns "" for the placeholder (index 0) or for no selection (-1). Otherwise it returns
        /// the code part; for example, "C01 North" gives "C01".
        /// </summary>
        private string GetCarCd()
        {
            if (cboCar == null || cboCar.SelectedIndex <= 0)
                return "";
            return CodeOf(cboCar);
        }

        /// <summary>배송부서 필터가 있을 때의 매입장 쿼리.</summary>
        private List<PurchaseBookItemRow> QueryPurchaseBookByCar(
            string saup,
            string ymd,
            string busecd,
            string orgb,
            string carcd)
        {
            // Only the optional WHERE clauses are concatenated into the SQL; every value is sent
            // as a Dapper parameter.
            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT j.custcd_020, c.sangho_030 AS sangho, a.jpcd_120, j.jpnm_020, j.danwi_020, ");
            sb.Append("       SUM(a.totqty_120) AS totqty, ");
            // For each date and item, the subquery joins every nonzero WJ120 quantity into one
            // string. Each quantity is truncated to an integer (ROUND with function 1) and
            // prefixed with '/', and STUFF drops the first character. Quantities 3, 5.7 and 2 give
            // "/3/5/2", which becomes "3/5/2".
            sb.Append("       STUFF((SELECT '/' + CONVERT(varchar(40), CONVERT(bigint, ROUND(z.totqty_120,0,1))) ");
            sb.Append("                FROM WJ120 z ");
            // The subquery joins WJ030 on the car code the same way the outer query does, so the
            // listed parts come only from customers assigned to the selected car.
            sb.Append("                INNER JOIN WJ030 zc ON zc.saup_030 = @S AND zc.custcd_030 = z.custcd_120 AND zc.car_030 = @CAR ");
            sb.Append("               WHERE z.ymd_120 = a.ymd_120 AND z.jpcd_120 = a.jpcd_120 ");
            sb.Append("                 AND ISNULL(z.totqty_120,0) <> 0 ");
            // The department filter is repeated inside the subquery, so the breakdown uses the
            // same WJ120 rows that the outer SUM totals, apart from zero quantities.
            if (busecd.Length > 0)
                sb.Append("             AND z.buse_120 = @B ");
            sb.Append("               FOR XML PATH('')), 1, 1, '') AS psqty ");
            sb.Append("  FROM WJ120 a INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_120 ");
            // The INNER JOIN on ac keeps only rows whose ordering customer has car_030 = @CAR. The
            // LEFT JOIN on c supplies the item customer's name, which is NULL when there is no
            // match; SS then turns that into "".
            sb.Append("  INNER JOIN WJ030 ac ON ac.saup_030 = @S AND ac.custcd_030 = a.custcd_120 AND ac.car_030 = @CAR ");
            sb.Append("  LEFT JOIN WJ030 c ON c.saup_030 = @S AND c.custcd_030 = j.custcd_020 ");
            sb.Append(" WHERE a.ymd_120 = @Y ");
            if (busecd.Length > 0)
                sb.Append("   AND a.buse_120 = @B ");
            if (orgb.Length > 0)
                sb.Append("   AND j.orgb_020 = @O ");
            // a.ymd_120 is grouped because the correlated subquery refers to it.
            sb.Append(" GROUP BY j.custcd_020, c.sangho_030, a.ymd_120, a.jpcd_120, j.jpnm_020, j.danwi_020 ");
            // Ordering by customer first keeps each customer's rows together, which ProSearch's
            // header and subtotal logic relies on; otherwise a customer would appear in several
            // blocks.
            sb.Append(" ORDER BY j.custcd_020, a.jpcd_120 ASC");

            // Dapper maps the aliased columns (sangho, totqty, psqty) and the raw column names
            // onto PurchaseBookItemRow properties of the same names.
            using (var cn = DbHelper.GetMainConnection())
                return cn.Query<PurchaseBookItemRow>(sb.ToString(),
                    new { S = saup, Y = ymd, B = busecd, O = orgb, CAR = carcd }).AsList();
        }

        // ════════════════════════════════════════════════════════════
        // ★  Date tx-boxes
        // ════════════════════════════════════════════════════════════
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            // Stops the Enter key from reaching the text box once it has been used for navigation.
            e.SuppressKeyPress = true;

            // Enter in txtYY (index 0) moves to txtMM, and Enter in txtMM moves to txtDD. Enter in
            // txtDD (index 2, the last) moves to the department combo.
            var ctrls = new TextBox[] { txtYY, txtMM, txtDD };
            int idx = Array.IndexOf(ctrls, sender);
            if (idx >= 0 && idx < ctrls.Length - 1)
            {
                ctrls[idx + 1].Focus();
                ctrls[idx + 1].SelectAll();
            }
            else
            {
                cboBuse.Focus();
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until the current focus handling has finished, so the
            // selection is not reset when the box is entered by a mouse click.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            // The helper receives the button, for placement, and the three boxes that make up the
            // date.
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ════════════════════════════════════════════════════════════
        // ★  Search
        // ════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // StYmd left-pads the trimmed boxes to 4, 2 and 2 digits, so a month typed as 3
            // becomes 03. IsYmd8 then rejects any value that is not a real calendar date, such as
            // month 13 or a day past the month's end. On rejection the grid is left untouched.
            string ymd = StYmd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("매입일을 확인하세요.", Text);
                txtYY.Focus();
                return;
            }

            // All filters are read once before fetching: busecd is the code before the first
            // space, orgb is the whole trimmed text, and carcd is "" for the placeholder.
            string saup = AppGlobals.SaupCd;
            string busecd = CodeOf(cboBuse);
            string orgb = SS(cboOrGb.Text);
            string carcd = GetCarCd();

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the fetch, so a failed search leaves it empty.
                dgv.Rows.Clear();

                // prevCust null marks the first row. custQty resets at each customer change,
                // totalQty runs across all rows, and printed counts data rows only, not header or
                // sum rows.
                string prevCust = null;
                decimal custQty = 0;
                decimal totalQty = 0;
                int printed = 0;

                IReadOnlyList<PurchaseBookItemRow> rows;
                // A car filter always uses the direct SQL query, even when logged in. Without one,
                // the API is used when logged in and the local service otherwise; both receive the
                // same LedgerQuery, which has no car field.
                if (carcd.Length > 0)
                {
                    // 배송부서(WJ030.car_030) 필터는 로컬 DB에서 직접 조회.
                    rows = QueryPurchaseBookByCar(saup, ymd, busecd, orgb, carcd);
                }
                else if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    var query = new SylaFen.Core.Models.LedgerQuery
                    {
                        Saup = saup, Ymd = ymd, Buse = busecd, Orgb = orgb,
                    };
                    // Blocks the UI thread until the API returns; GetResult rethrows the call's
                    // own exception, which reaches the catch below.
                    rows = QuatafenApiClient.Instance.GetPurchaseBookAsync(query).GetAwaiter().GetResult();
                }
                else
                {
                    // A new service and repository are built for each search, on top of the shared
                    // connection provider.
                    var svc = new SylaFen.Core.Services.SalesService(
                        new SylaFen.Core.Data.SalesRepository(
                            WinFormsDbConnectionProvider.Instance));
                    rows = svc.GetPurchaseBook(new SylaFen.Core.Models.LedgerQuery
                    {
                        Saup = saup, Ymd = ymd, Buse = busecd, Orgb = orgb,
                    });
                }
                // For rows of customers A, A, B with quantities 2, 3 and 4, the grid gets: header
                // A, the row for 2, the row for 3, subtotal 5, header B, the row for 4, then
                // (after the loop) subtotal 4 and a total of 9.
                foreach (var row in rows)
                {
                    string curCust = SS(row.custcd_020);
                    if (prevCust == null)
                    {
                        AddHeaderRow(SS(row.sangho));
                    }
                    else if ((prevCust ?? "") != (curCust ?? ""))
                    {
                        // Closes the previous customer's block before the new header; the subtotal
                        // resets only after it has been written.
                        AddSumRow("소계", custQty, false);
                        custQty = 0;
                        AddHeaderRow(SS(row.sangho));
                    }

                    string psqty = SS(row.psqty);
                    // A null total counts as zero in both the row and the sums.
                    decimal qty = row.totqty ?? 0m;

                    // The five cells follow the column order: item code, name, per-customer
                    // breakdown, formatted total and unit. FmtQ leaves the total blank when it is
                    // zero.
                    dgv.Rows.Add(SS(row.jpcd_120), SS(row.jpnm_020), psqty, FmtQ(qty), SS(row.danwi_020));

                    custQty += qty;
                    totalQty += qty;
                    prevCust = curCust;
                    printed++;
                }

                // The last customer's subtotal and the grand total are added only when at least
                // one data row was shown, so an empty result leaves the grid with no rows.
                if (printed > 0)
                {
                    AddSumRow("소계", custQty, false);
                    AddSumRow("합계", totalQty, true);
                }

                // The count uses thousands separators, and the date is shown in FmtYmd's short
                // form.
                lblStatus.Text = $"  조회 완료 — {printed:#,##0}건  /  매입일 {FmtYmd(ymd)}";
                if (printed == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                // The logger call has its own guard, so a logging failure cannot stop the error
                // message from showing.
                try
                {
                    ErrorLogger.Log("frmCHUL06.ProSearch", ex);
                }
                catch
                {
                }

                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on both success and failure, so the layout and cursor are always restored.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void AddHeaderRow(string sangho)
        {
            // The customer name goes in the item-name column and the other cells stay blank. A
            // row's own DefaultCellStyle takes precedence over the grid's alternating-row color.
            int idx = dgv.Rows.Add("", sangho, "", "", "");
            var st = dgv.Rows[idx].DefaultCellStyle;
            st.BackColor = Color.FromArgb(224, 230, 244);
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            st.ForeColor = Color.Black;
        }

        private void AddSumRow(string label, decimal qty, bool isTotal)
        {
            // The label goes in the name column and the quantity in the total column; isTotal
            // picks the darker background for the grand total.
            int idx = dgv.Rows.Add("", label, "", FmtQ(qty), "");
            var st = dgv.Rows[idx].DefaultCellStyle;
            st.BackColor = isTotal ? Color.FromArgb(220, 226, 240) : Color.FromArgb(236, 240, 248);
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            st.ForeColor = Color.Black;
        }

        // ════════════════════════════════════════════════════════════
        // ★  Toolbar events
        // ════════════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // An empty search leaves zero rows, because header and sum rows exist only when data
            // rows were shown.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }

            GridReportHelper.PrintGrid(this, dgv, "매입장2 " + FmtYmd(StYmd()), BuildCond());
        }

        /// <summary>
        /// Lists only the filters that are set, using the current combo texts. With only a
        /// department chosen, for example, the result is one bracketed part; with no filters, it is
        /// "". Parts are joined by three spaces.
        /// </summary>
        private string BuildCond()
        {
            var parts = new List<string>();
            if (CodeOf(cboBuse).Length > 0)
                parts.Add("영업부서 : " + SS(cboBuse.Text));
            if (GetCarCd().Length > 0)
                parts.Add("배송부서 : " + SS(cboCar.Text));
            if (SS(cboOrGb.Text).Length > 0)
                parts.Add("주문구분 : " + SS(cboOrGb.Text));
            return parts.Count > 0 ? "[ " + string.Join("   ", parts) + " ]" : "";
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }

            // Uses the same title and filter summary as printing.
            GridReportHelper.ExcelExport(this, dgv, "매입장2 " + FmtYmd(StYmd()), BuildCond(), "");
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ════════════════════════════════════════════════════════════
        // ★  Helpers
        // ════════════════════════════════════════════════════════════
        private string StYmd() => txtYY.Text.Trim().PadLeft(4, '0')
                                  + txtMM.Text.Trim().PadLeft(2, '0')
                                  + txtDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Returns the text before the first space, or the whole trimmed text when there is no
        /// space: "P01 Sales" gives "P01", and "Sales" gives "Sales". Because the text is trimmed
        /// first, sp is never 0.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            var t = (cbo.Text ?? "").Trim();
            if (t.Length == 0)
                return "";
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        /// <summary>
        /// Turns null into "" and trims everything else; it is used throughout so that comparisons
        /// and Length checks never meet null.
        /// </summary>
        private static string SS(string s)
        {
            return (s ?? "").Trim();
        }

        private static bool IsYmd8(string s)
        {
            // The exact format with the invariant culture needs eight digits forming a real date;
            // non-digits or impossible days fail.
            return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime _);
        }

        private static string FmtYmd(string ymd)
        {
            // Values shorter than eight characters are returned unchanged (null becomes "").
            if (ymd == null || ymd.Length < 8)
                return ymd ?? "";
            // Keeps characters 3–4, 5–6 and 7–8 joined with hyphens, dropping the century.
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        private static string FmtQ(decimal v)
        {
            // Zero is shown blank, so empty totals read as empty cells.
            if (v == 0) return "";
            // Up to two decimals, with current-culture separators: 1234.5 gives "1,234.5", and
            // 1234.567 gives "1,234.57".
            return v.ToString("#,##0.##");
        }

        // ════════════════════════════════════════════════════════════
        // ★  Registry
        // ════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            // CreateSubKey opens or creates the key; any registry failure is ignored, so saving
            // never interrupts resizing or closing.
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null before the first save, and the form then keeps the Size
                // set in InitializeComponent_Impl.
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Each missing value falls back on its own: 30, 30, 1000 and 700.
                    int left = Conversions.ToInteger(key.GetValue("FORM_LEFT", 30));
                    int top = Conversions.ToInteger(key.GetValue("FORM_TOP", 30));
                    int width = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1000));
                    int height = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700));
                    // Width and height are raised to at least the 900x560 MinimumSize; position
                    // values are applied as stored.
                    SetBounds(left, top, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ════════════════════════════════════════════════════════════
        // ★  UI BUILD
        // ════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Assigning through the properties is what attaches the Click, KeyDown and Enter
            // handlers.
            this.tsMain = new ToolStrip();
            this.btnSearch = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.btnExcel = new ToolStripButton();
            this.btnSettings = new ToolStripButton();
            this.btnClose = new ToolStripButton();
            this.pnlSearch = new Panel();
            this.txtYY = new TextBox();
            this.txtMM = new TextBox();
            this.txtDD = new TextBox();
            this.btnCal = new Button();
            this.cboBuse = new ComboBox();
            this.cboCar = new ComboBox();
            this.cboOrGb = new ComboBox();
            this.dgv = new DataGridView();
            this.stBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // The Tag is the same key Form_FormClosed passes to RemoveMenuTab.
            this.Text = "매입장2";
            this.Tag = "FRMCHUL06";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(900, 560);
            // Needed only for ProcessCmdKey-independent key handling on the form; the Escape and
            // F6 shortcuts work through ProcessCmdKey.
            this.KeyPreview = true;
            this.Size = new Size(1000, 700);

            // ── Toolbar ───────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The renderer paints the toolbar in the same navy as its BackColor.
            tsMain.Renderer = new DarkRenderer();

            // Ic draws a single letter as the icon, so the Excel and Close buttons share the "X"
            // glyph.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

            // ── Search / Condition panel ─────────────────────
            pnlSearch.Dock = DockStyle.Top;
            // Header labels sit at y=1 with a height of 22, and inputs sit directly below at y=23;
            // each input group starts at its header's x.
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            AddHdr(pnlSearch, "매입일", 2, 1, 150);
            StyleNum(txtYY, 2, 23, 48);
            StyleNum(txtMM, 50, 23, 34);
            StyleNum(txtDD, 84, 23, 34);
            // Centering overrides the left alignment that StyleNum sets.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 120, 23);

            AddHdr(pnlSearch, "영업부서", 152, 1, 200);
            StyleCbo(cboBuse, 152, 23, 200);

            AddHdr(pnlSearch, "배송부서", 352, 1, 200);
            StyleCbo(cboCar, 352, 23, 200);

            AddHdr(pnlSearch, "주문구분", 552, 1, 160);
            StyleCbo(cboOrGb, 552, 23, 160);

            // The header labels were already added by AddHdr; only the inputs are added here.
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal, cboBuse, cboCar, cboOrGb });

            // ── Grid ──────────────────────────────────────────────────
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            // The column order must match the five values that ProSearch, AddHeaderRow and
            // AddSumRow pass to Rows.Add.
            dgv.Columns.Add(NewCol("품번", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("수량", 220, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("합계", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위", 90, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // Sorting is disabled because it would separate header and sum rows from the data
                // rows they belong to.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }

            // ── StatusStrip ──────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Order: Fill first, then edges ────────────────────────
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // Each date box also gets DateInputFormatter's per-field handling, alongside
            // date_KeyDown and txt_Enter.
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);
            DateInputFormatter.AttachDD(txtDD);

            ResumeLayout(false);
            PerformLayout();
        }

        // ════════════════════════════════════════════════════════════
        // ★  Layout helpers
        // ════════════════════════════════════════════════════════════
        private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new("굴림", 10, FontStyle.Bold);

        /// <summary>
        /// The width is the measured text width plus 14 pixels, and the height is fixed at 20.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Header label with the caller's width and a fixed height of 22, styled like AddLbl's.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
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
        /// DropDownList limits Text to loaded items, so CodeOf and SS only ever parse "code name"
        /// entries, names or blanks.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StyleCalBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text = "📅";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font = new Font("Segoe UI Symbol", 10);
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Makes the grid read-only, with single full-row selection and no user-added rows; rowH
        /// becomes every new row's height (24 here).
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
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;

            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// MiddleCenter and MiddleRight map to their grid equivalents; every other alignment
        /// becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var dga = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter:
                    dga = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    dga = DataGridViewContentAlignment.MiddleRight;
                    break;
            }

            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black }
            };
        }

        /// <summary>
        /// Fixed 96x32 buttons with white bold text over the given background, the icon on the left
        /// and the text on the right.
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
            b.Font = new Font("굴림", 10, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Returns a new 20x20 bitmap for each call, which is handed to the button; the Graphics
        /// object, font and format are disposed when the method ends.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            using var f = new Font("굴림", 10, FontStyle.Bold);
            using var sf = new StringFormat
                { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        // ════════════════════════════════════════════════════════════
        // ★  Designer
        // ════════════════════════════════════════════════════════════
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally, so the form is still disposed if disposing components
            // throws.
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
            this.components = new System.ComponentModel.Container();
            SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1100, 700);
            this.Name = "frmCHUL06";
            this.Text = "매입장2";
            this.Load += new EventHandler(Form_Load);
            this.Shown += new EventHandler(Form_Shown);
            this.FormClosed += new FormClosedEventHandler(Form_FormClosed);
            this.Resize += new EventHandler(Form_Resize);
            ResumeLayout(false);
        }

        private class ItemRow
        {
            public string custcd_020 { get; set; }
            public string sangho { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string danwi_020 { get; set; }
        }

        /// <summary>
        /// Toolbar renderer that takes all its colors from DarkColors.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors())
            {
            }
        }

        /// <summary>
        /// Gradient begin, middle and end and the border all use the toolbar navy, so the strip
        /// paints as one flat color.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
