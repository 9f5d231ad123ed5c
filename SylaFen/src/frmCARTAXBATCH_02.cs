using Dapper;
using ClosedXML.Excel;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// frmCARTAXBATCH_02 — 계산서 일괄등록(차량)  (면세: 식자재외)
    ///    · CAR240 = 거래명세표 행  (키: custcd2_240 = CAR030.custcd_030)
    ///    · CAR350 = 월결산
    ///    · CAR030 = 거래처(차량)
    ///  - 식별키: SAUP_CD = AppGlobals.CarSaupCD
    ///  - CAR240 직접 INSERT/DELETE
    ///  - pg_CAR350_sum(@SAUP,@ST,@ED,@U) = 월집계
    ///  - MDI 탭 키 = "frmCARTAXBATCH_02"
    /// </summary>
    public class frmCARTAXBATCH_02 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that holds the form's left, top, width and height;
        /// SaveSettings writes it and RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARTAXBATCH_02";
        /// <summary>
        /// Set only in Form_Shown, so Resize events raised during construction and by
        /// RestoreSettings' SetBounds in Load do not write the bounds back before the form is on
        /// screen.
        /// </summary>
        private bool _formShown = false;

        // grid columns
        private const int G_SEL = 0, G_YMD = 1, G_CODE = 2, G_SANGHO = 3, G_NO = 4, G_SEQ = 5,
                          G_JPNM = 6, G_AMT = 7, G_CASH = 8, G_TAXNO = 9, G_NAME = 10,
                          G_ADDR = 11, G_JONG = 12, G_UPTE = 13, G_DAMNM = 14, G_DAMTEL = 15,
                          G_DAMMAIL = 16, G_DAMMSG = 17, G_TRANNO = 18;

        // ── Toolbar
        private ToolStrip _tsMain;
        private ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }
        private ToolStripButton _btnSearch;
        /// <summary>
        /// Each button property setter unhooks the Click handler from the old instance and hooks it
        /// to the new one, so assigning a new control in InitializeComponent_Impl is enough to wire
        /// its handler.
        /// </summary>
        private ToolStripButton btnSearch { get => _btnSearch; set { if (_btnSearch != null) _btnSearch.Click -= new EventHandler(btnSearch_Click); _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += new EventHandler(btnSearch_Click); } }
        private ToolStripButton _btnSave;
        private ToolStripButton btnSave { get => _btnSave; set { if (_btnSave != null) _btnSave.Click -= new EventHandler(btnSave_Click); _btnSave = value; if (_btnSave != null) _btnSave.Click += new EventHandler(btnSave_Click); } }
        private ToolStripButton _btnDelete;
        private ToolStripButton btnDelete { get => _btnDelete; set { if (_btnDelete != null) _btnDelete.Click -= new EventHandler(btnDelete_Click); _btnDelete = value; if (_btnDelete != null) _btnDelete.Click += new EventHandler(btnDelete_Click); } }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint { get => _btnPrint; set { if (_btnPrint != null) _btnPrint.Click -= new EventHandler(btnPrint_Click); _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += new EventHandler(btnPrint_Click); } }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel { get => _btnExcel; set { if (_btnExcel != null) _btnExcel.Click -= new EventHandler(btnExcel_Click); _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += new EventHandler(btnExcel_Click); } }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup { get => _btnPrintSetup; set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= new EventHandler(btnPrintSetup_Click); _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click); } }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose { get => _btnClose; set { if (_btnClose != null) _btnClose.Click -= new EventHandler(btnClose_Click); _btnClose = value; if (_btnClose != null) _btnClose.Click += new EventHandler(btnClose_Click); } }

        // ── Top condition panel
        private Panel pnlTop;
        /// <summary>
        /// Year, month and day of the issue date; Ymd reads all three, and ProSearch uses the first
        /// six digits as the month to query.
        /// </summary>
        private TextBox txtYY, txtMM, txtDD;
        private Button _btnCal; private Button btnCal { get => _btnCal; set { if (_btnCal != null) _btnCal.Click -= new EventHandler(btnCal_Click); _btnCal = value; if (_btnCal != null) _btnCal.Click += new EventHandler(btnCal_Click); } }
        private TextBox txtJpnm;
        private Button _btnSetItem; private Button btnSetItem { get => _btnSetItem; set { if (_btnSetItem != null) _btnSetItem.Click -= new EventHandler(btnSetItem_Click); _btnSetItem = value; if (_btnSetItem != null) _btnSetItem.Click += new EventHandler(btnSetItem_Click); } }
        /// <summary>
        /// Filter combos: their first item has an empty code that means no filter, and the chosen
        /// codes go into the SQL parameters through CboVal.
        /// </summary>
        private ComboBox cboBuse, cboCar, cboSa, cboGbvat;
        private Button _btnSelAll; private Button btnSelAll { get => _btnSelAll; set { if (_btnSelAll != null) _btnSelAll.Click -= new EventHandler(btnSelAll_Click); _btnSelAll = value; if (_btnSelAll != null) _btnSelAll.Click += new EventHandler(btnSelAll_Click); } }
        private Button _btnSelNone; private Button btnSelNone { get => _btnSelNone; set { if (_btnSelNone != null) _btnSelNone.Click -= new EventHandler(btnSelNone_Click); _btnSelNone = value; if (_btnSelNone != null) _btnSelNone.Click += new EventHandler(btnSelNone_Click); } }
        /// <summary>
        /// Read-only sum of the amount column over every grid row, filled by ProSegumHap.
        /// </summary>
        private TextBox txtTotAmt;

        // ── Grid
        private DataGridView _dgv;
        /// <summary>
        /// Besides storing the grid, the setter wires CellEndEdit for amount reformatting and
        /// CurrentCellDirtyStateChanged for instant checkbox commits.
        /// </summary>
        private DataGridView dgv { get => _dgv; set { if (_dgv != null) { _dgv.CellEndEdit -= new DataGridViewCellEventHandler(dgv_CellEndEdit); _dgv.CurrentCellDirtyStateChanged -= new EventHandler(dgv_CurrentCellDirtyStateChanged); } _dgv = value; if (_dgv != null) { _dgv.CellEndEdit += new DataGridViewCellEventHandler(dgv_CellEndEdit); _dgv.CurrentCellDirtyStateChanged += new EventHandler(dgv_CurrentCellDirtyStateChanged); } } }

        // ── Status
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // ================================================================
        public frmCARTAXBATCH_02()
        {
            // Must run first: the WonInput calls and the event wiring below need txtTotAmt, dgv
            // and the other controls to exist already.
            InitializeComponent_Impl();
            WonInput.Attach(txtTotAmt);
            WonInput.AttachGrid(dgv, G_AMT);
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Load runs after construction, so MinimumSize from InitializeComponent_Impl is already
        /// set when RestoreSettings clamps the stored size.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            // The date boxes default to today, so the first search covers the current month and
            // draft rows carry today's date.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            // Same item text that AddSumRow writes into each draft row; btnSetItem copies whatever
            // this box holds into every row.
            txtJpnm.Text = "식자재외";  // 면세 품목명
            LoadCombos();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, so the stored size stays the last normal one.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("frmCARTAXBATCH_02");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Ignores resizes before the form is first shown and while it is minimized; every
            // other resize stores the new bounds at once.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ================================================================
        // SHORTCUTS
        // ================================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Function keys are handled here before the focused control sees them, and returning
            // true consumes the key; each key mirrors a toolbar button.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: ConfirmSave(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "계산서일괄등록(차량)", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "계산서일괄등록(차량)", BuildCond()); return true;
                case Keys.F11: ConfirmDelete(); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ================================================================
        // COMBOS — CAR010 지점/부서(gubun P/C) + 사원 WJ050
        // ================================================================
        private void LoadCombos()
        {
            // One connection serves all three lookups. If any query throws, the error is logged
            // and the combos filled so far keep their items, while cboGbvat below is still filled
            // because it sits outside the try.
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // gubun_010 'C' rows fill the combo labelled as the delivery department (cboCar)
                // and 'P' rows the one labelled as the sales department (cboBuse); both are
                // limited to the vehicle SAUP code.
                FillCombo(cboCar, cn.Query<(string code, string name)>(
                    "SELECT code_010 AS code, name_010 AS name FROM CAR010 " +
                    "WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010", new { S = AppGlobals.CarSaupCD }).AsList());
                FillCombo(cboBuse, cn.Query<(string code, string name)>(
                    "SELECT code_010 AS code, name_010 AS name FROM CAR010 " +
                    "WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new { S = AppGlobals.CarSaupCD }).AsList());
                // Employee list is limited to codes whose first character is a digit from 0 to 6.
                FillCombo(cboSa, cn.Query<(string code, string name)>(
                    "SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 " +
                    "WHERE SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050").AsList());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARTAXBATCH_02.LoadCombos", ex); }

            // These items carry the label text as Code and an empty Name, so CboVal returns the
            // label itself, which the queries compare directly with gbvat_030; for example,
            // choosing the monthly item sends that exact text as @GBVAT.
            cboGbvat.Items.Add(new ComboItem("", ""));
            foreach (var g in new[] { "월발행", "일발행", "구간" })
                cboGbvat.Items.Add(new ComboItem(g, ""));
            cboGbvat.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the combo with an empty-code first item, then one item per row with nulls
        /// turned into empty strings and trimmed, and selects the empty item.
        /// </summary>
        private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows)
        {
            cbo.Items.Clear();
            cbo.Items.Add(new ComboItem("", ""));
            foreach (var r in rows) cbo.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
            cbo.SelectedIndex = 0;
        }

        private static string CboVal(ComboBox cbo) => (cbo.SelectedItem as ComboItem)?.Code ?? "";

        // ================================================================
        // CALENDAR
        // ================================================================
        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ================================================================
        // QUERY — pro_SEARCH (면세)
        // ================================================================
        private void ProSearch()
        {
            // Ymd returns null after it has already shown a warning, so the search simply stops;
            // for "20240315" the month key ym is "202403".
            string ymd = Ymd();
            if (ymd == null) return;
            string ym = ymd.Substring(0, 6);
            try
            {
                Cursor = Cursors.WaitCursor;
                // The grid is cleared before any query, so the later Rows.Count check reflects
                // only rows added by this search; if a query throws, the grid stays empty or
                // partly filled.
                dgv.SuspendLayout(); dgv.Rows.Clear();

                // A single parameter object serves the existing-row query and ProSaleSum's summary
                // query, and Dapper binds its property names to @SAUP, @YM, @GBVAT, @BUSE, @CAR
                // and @SA.
                var flt = new { SAUP = AppGlobals.CarSaupCD, YM = ym, GBVAT = CboVal(cboGbvat), BUSE = CboVal(cboBuse), CAR = CboVal(cboCar), SA = CboVal(cboSa) };

                // The existing-row query keeps only CAR240 lines whose custcd1 equals the SAUP
                // code and whose number and line are both 99, which are exactly the values the
                // drafts from AddSumRow save with.
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 1) 기작업 CAR240
                    var exist = cn.Query<ExistRow>(
                        "SELECT t.ymd_240, t.custcd2_240, c.sesangho_030, t.no_240, t.seq_240, " +
                        "  t.jpnm_240, t.amt_240, t.cashchk_240, " +
                        "  c.taxno_030, c.name_030, (c.addr11_030 + c.addr12_030) AS addr, c.jong_030, c.upte_030, " +
                        "  c.damname_030, c.damtelno_030, c.damemail_030, c.dammsg_030, t.tranno_240 " +
                        "  FROM CAR240 t INNER JOIN CAR030 c ON c.saup_030=@SAUP AND c.custcd_030=t.custcd2_240 " +
                        " WHERE t.saup_240=@SAUP AND SUBSTRING(t.ymd_240,1,6)=@YM AND t.custcd1_240=@SAUP " +
                        "   AND t.no_240=99 AND t.seq_240=99 AND (@GBVAT='' OR c.gbvat_030=@GBVAT) " +
                        "   AND (@BUSE='' OR c.buse_030=@BUSE) AND (@CAR='' OR c.car_030=@CAR) AND (@SA='' OR c.sacd_030=@SA) " +
                        " ORDER BY t.ymd_240, t.no_240, t.seq_240, c.sesangho_030 ASC", flt).AsList();
                    // Existing rows are loaded only on Yes. On No the grid stays empty, so the
                    // block below rebuilds fresh drafts from CAR350 beside the saved lines still
                    // in the database.
                    if (exist.Count > 0)
                    {
                        var ask = MessageBox.Show("작업한 자료가 있습니다. 조회 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (ask == DialogResult.Yes) foreach (var r in exist) AddExistRow(r);
                    }

                    // 2) 신규: 기작업 없으면 CAR350 집계 → 작업행 생성
                    if (dgv.Rows.Count <= 0)
                        ProSaleSum(cn, ymd, ym, flt);
                }

                // The total is summed again from the grid so it matches whatever was just loaded,
                // including zero when nothing matched.
                ProSegumHap();
                lblStatus.Text = $"  조회 완료 — {ym}   {dgv.Rows.Count}건";
            }
            catch (Exception ex)
            {
                // On any failure, including a pg_CAR350_sum error passed on by ProSaleSum, the
                // error is logged and shown; the finally block still resumes layout and restores
                // the cursor.
                ErrorLogger.Log("frmCARTAXBATCH_02.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
                return;
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>VB pro_SALE_SUM — pg_CAR350_sum(월집계) 후 CAR350 집계행으로 새 작업행 생성.</summary>
        private void ProSaleSum(SqlConnection cn, string stYmd, string ym, object flt)
        {
            try
            {
                // pg_CAR350_sum is given the whole month as the first to the 31st regardless of
                // month length, because ymd values are compared as yyyyMMdd strings and no real
                // date is built here. A failure is logged and passed on to the caller, so no draft
                // lines are built from whatever CAR350 already holds for the month.
                cn.Execute("EXEC pg_CAR350_sum @S,@ST,@ED,@U",
                    new { S = AppGlobals.CarSaupCD, ST = ym + "01", ED = ym + "31", U = AppGlobals.SaCD }, commandTimeout: 300);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARTAXBATCH_02.pg_CAR350_sum", ex); throw; }

            // Sums CAR350 per customer over the month, skipping zero-amount rows and customers
            // with a blank tax number. Grouping on every selected customer column gives one row
            // per customer; for example, entries of 10000, 25000 and -5000 become one row of
            // 30000. Rows come back ordered by business name.
            var sum = cn.Query<SumRow>(
                "SELECT s.custcd_350, c.sangho_030, c.taxno_030, c.name_030, (c.addr11_030 + c.addr12_030) AS addr, " +
                "  c.jong_030, c.upte_030, c.damname_030, c.damtelno_030, c.damemail_030, c.dammsg_030, " +
                "  SUM(s.amt_350) AS amt " +
                "  FROM CAR350 s INNER JOIN CAR030 c ON c.saup_030=@SAUP AND c.custcd_030=s.custcd_350 " +
                " WHERE s.saup_350=@SAUP AND SUBSTRING(s.ymd_350,1,6)=@YM AND s.amt_350<>0 AND RTRIM(c.taxno_030)<>'' " +
                "   AND (@GBVAT='' OR c.gbvat_030=@GBVAT) AND (@BUSE='' OR c.buse_030=@BUSE) " +
                "   AND (@CAR='' OR c.car_030=@CAR) AND (@SA='' OR c.sacd_030=@SA) " +
                " GROUP BY s.custcd_350, c.sangho_030, c.taxno_030, c.name_030, c.addr11_030, c.addr12_030, " +
                "   c.jong_030, c.upte_030, c.damname_030, c.damtelno_030, c.damemail_030, c.dammsg_030 " +
                " ORDER BY c.sangho_030", flt).AsList();
            // Each draft carries the full date typed in the boxes (stYmd), not the first of the
            // month, and that date is later saved as ymd_240.
            foreach (var r in sum) AddSumRow(r, stYmd);
        }

        /// <summary>
        /// Copies one stored CAR240 line into a new grid row. The document number goes into the
        /// hidden last column, and save and delete both skip any row where it is present.
        /// </summary>
        private void AddExistRow(ExistRow r)
        {
            int i = dgv.Rows.Add(); var row = dgv.Rows[i];
            row.Cells[G_SEL].Value = false;
            row.Cells[G_YMD].Value = (r.ymd_240 ?? "").Trim();
            row.Cells[G_CODE].Value = (r.custcd2_240 ?? "").Trim();
            row.Cells[G_SANGHO].Value = (r.sesangho_030 ?? "").Trim();
            // A null number or line falls back to 99, and the "0" format drops decimals, so a
            // stored 99 shows as "99".
            row.Cells[G_NO].Value = (r.no_240 ?? 99).ToString("0");
            row.Cells[G_SEQ].Value = (r.seq_240 ?? 99).ToString("0");
            row.Cells[G_JPNM].Value = (r.jpnm_240 ?? "").Trim();
            // The amount is shown with thousands separators, for example 1234567 as "1,234,567";
            // ParseNum strips the commas again when the value is read back.
            row.Cells[G_AMT].Value = QtyRule.Won(r.amt_240 ?? 0).ToString("#,##0");
            row.Cells[G_CASH].Value = (r.cashchk_240 ?? "").Trim();
            row.Cells[G_TAXNO].Value = (r.taxno_030 ?? "").Trim();
            row.Cells[G_NAME].Value = (r.name_030 ?? "").Trim();
            row.Cells[G_ADDR].Value = (r.addr ?? "").Trim();
            row.Cells[G_JONG].Value = (r.jong_030 ?? "").Trim();
            row.Cells[G_UPTE].Value = (r.upte_030 ?? "").Trim();
            row.Cells[G_DAMNM].Value = (r.damname_030 ?? "").Trim();
            row.Cells[G_DAMTEL].Value = (r.damtelno_030 ?? "").Trim();
            row.Cells[G_DAMMAIL].Value = (r.damemail_030 ?? "").Trim();
            row.Cells[G_DAMMSG].Value = (r.dammsg_030 ?? "").Trim();
            row.Cells[G_TRANNO].Value = (r.tranno_240 ?? "").Trim();
        }

        private void AddSumRow(SumRow r, string stYmd)
        {
            decimal amt = QtyRule.Won(r.amt ?? 0);
            int i = dgv.Rows.Add(); var row = dgv.Rows[i];
            row.Cells[G_SEL].Value = false;
            row.Cells[G_YMD].Value = stYmd;
            row.Cells[G_CODE].Value = (r.custcd_350 ?? "").Trim();
            row.Cells[G_SANGHO].Value = (r.sangho_030 ?? "").Trim();
            row.Cells[G_NO].Value = "99"; row.Cells[G_SEQ].Value = "99";
            row.Cells[G_JPNM].Value = "식자재외";   // 면세
            row.Cells[G_AMT].Value = amt.ToString("#,##0");
            row.Cells[G_CASH].Value = "청구";
            row.Cells[G_TAXNO].Value = (r.taxno_030 ?? "").Trim();
            row.Cells[G_NAME].Value = (r.name_030 ?? "").Trim();
            row.Cells[G_ADDR].Value = (r.addr ?? "").Trim();
            row.Cells[G_JONG].Value = (r.jong_030 ?? "").Trim();
            row.Cells[G_UPTE].Value = (r.upte_030 ?? "").Trim();
            row.Cells[G_DAMNM].Value = (r.damname_030 ?? "").Trim();
            row.Cells[G_DAMTEL].Value = (r.damtelno_030 ?? "").Trim();
            row.Cells[G_DAMMAIL].Value = (r.damemail_030 ?? "").Trim();
            row.Cells[G_DAMMSG].Value = (r.dammsg_030 ?? "").Trim();
            row.Cells[G_TRANNO].Value = "";
        }

        /// <summary>
        /// Adds the parsed amount of every row, selected or not, and writes it formatted; an empty
        /// grid gives "0".
        /// </summary>
        private void ProSegumHap()
        {
            decimal tot = 0;
            foreach (System.Windows.Forms.DataGridViewRow row in dgv.Rows) tot += ParseNum(row.Cells[G_AMT].Value);
            txtTotAmt.Text = tot.ToString("#,##0");
        }

        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row events (index -1) are ignored.
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == G_AMT)
            {
                // Only the amount column is normalised: "1500000" becomes "1,500,000", and text
                // that does not parse, such as "12a", becomes "0"; the total is then summed again.
                dgv.Rows[e.RowIndex].Cells[G_AMT].Value = ParseNum(dgv.Rows[e.RowIndex].Cells[G_AMT].Value).ToString("#,##0");
                ProSegumHap();
            }
        }

        private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits a checkbox click at once, so the selected value is in the cell when save or
            // delete read G_SEL without the user first leaving the cell.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell is System.Windows.Forms.DataGridViewCheckBoxCell)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Select all also ticks rows that have a document number; save and delete still skip those
        /// rows.
        /// </summary>
        private void btnSelAll_Click(object sender, EventArgs e) { foreach (System.Windows.Forms.DataGridViewRow r in dgv.Rows) r.Cells[G_SEL].Value = true; }
        private void btnSelNone_Click(object sender, EventArgs e) { foreach (System.Windows.Forms.DataGridViewRow r in dgv.Rows) r.Cells[G_SEL].Value = false; }
        /// <summary>
        /// Writes the trimmed item text into every row, but it only reaches the database for rows
        /// that are selected and have no document number when saved.
        /// </summary>
        private void btnSetItem_Click(object sender, EventArgs e)
        {
            string v = txtJpnm.Text.Trim();
            foreach (System.Windows.Forms.DataGridViewRow r in dgv.Rows) r.Cells[G_JPNM].Value = v;
        }

        // ================================================================
        // SAVE / DELETE — CAR240 직접 INSERT/DELETE
        // ================================================================
        private void ConfirmSave()
        {
            // With no rows, the confirmation is not shown and nothing happens.
            if (dgv.Rows.Count == 0) return;
            var r = MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r == DialogResult.Yes) ProSave();
        }

        private void ConfirmDelete()
        {
            if (dgv.Rows.Count == 0) return;
            var r = DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r == DialogResult.Yes) ProDelete();
        }

        /// <summary>
        /// For each selected row without a document number, the matching CAR240 key is deleted and
        /// the row is inserted again, so saving the same draft twice leaves a single line. Rows are
        /// handled in grid order on one connection.
        /// </summary>
        private void ProSave()
        {
            // When the SAUP check fails, the method returns before any database work and shows no
            // completion message.
            if (!CarFormHelper.CheckCarSaup(Text)) return;   // 차량 SAUP 체크
            int saved = 0;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Ends a pending cell edit so an amount or item still being typed is included in
                // the parameters.
                dgv.EndEdit();
                using var cn = DbHelper.GetMainConnection();
                foreach (System.Windows.Forms.DataGridViewRow row in dgv.Rows)
                {
                    // A null checkbox value counts as not selected.
                    if (!Convert.ToBoolean(row.Cells[G_SEL].Value ?? false)) continue;
                    if (!string.IsNullOrEmpty((row.Cells[G_TRANNO].Value ?? "").ToString().Trim())) continue;  // 기작업 skip
                    // The same parameter object supplies the six key columns to the DELETE and the
                    // item, amount and user to the INSERT.
                    var p = RowParams(row);
                    // 더블포스트 방지: 일치 행 제거 후 삽입
                    cn.Execute("DELETE FROM CAR240 WHERE saup_240=@SAUP AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO AND seq_240=@SQ", p);
                    // Quantity, unit price and VAT are written as 0 and the total as the amount,
                    // because the whole amount is tax-exempt; start and end dates both take the
                    // row date, and the three sys_ time columns get the server time as style-20
                    // text (yyyy-mm-dd hh:mi:ss).
                    cn.Execute(
                        "INSERT INTO CAR240 (saup_240,ymd_240,custcd1_240,custcd2_240,no_240,seq_240," +
                        "   jpnm_240,cnt_240,danga_240,amt_240,vat_240,hap_240,stymd_240,edymd_240," +
                        "   sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@C1,@C2,@NO,@SQ," +
                        "   @JP,0,0,@AM,0,@AM,@Y,@Y," +
                        "   @U,  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)," +
                        "   CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)," +
                        "   CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))", p);
                    // Counts rows processed. An exception stops the loop, shows the error and
                    // returns before the status line and completion message.
                    saved++;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARTAXBATCH_02.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
                return;
            }
            finally { Cursor = Cursors.Default; }
            lblStatus.Text = $"  저장 완료 — {saved}건";
            MessageBox.Show("저장 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Deletes the CAR240 line keyed by each selected row that has no document number. The grid
        /// rows stay on screen until the next search.
        /// </summary>
        private void ProDelete()
        {
            if (!CarFormHelper.CheckCarSaup(Text)) return;   // 차량 SAUP 체크
            int cnt = 0;
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.EndEdit();
                using var cn = DbHelper.GetMainConnection();
                foreach (System.Windows.Forms.DataGridViewRow row in dgv.Rows)
                {
                    if (!Convert.ToBoolean(row.Cells[G_SEL].Value ?? false)) continue;
                    if (!string.IsNullOrEmpty((row.Cells[G_TRANNO].Value ?? "").ToString().Trim())) continue;  // 기작업 skip
                    cn.Execute("DELETE FROM CAR240 WHERE saup_240=@SAUP AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO AND seq_240=@SQ", RowParams(row));
                    // Counts DELETE statements run, not rows affected, because the Execute result
                    // is not checked.
                    cnt++;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARTAXBATCH_02.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
                return;
            }
            finally { Cursor = Cursors.Default; }
            lblStatus.Text = $"  삭제 완료 — {cnt}건";
            MessageBox.Show("작업 완료 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Builds the key and value parameters from one grid row: both customer codes use the SAUP
        /// code for C1, and Conversion.Val reads the leading number of the number and line text, so
        /// "99" gives 99 and a null cell falls back to "99". AM goes through ParseNum, so "1,234"
        /// becomes 1234.
        /// </summary>
        private object RowParams(System.Windows.Forms.DataGridViewRow row) => new
        {
            SAUP = AppGlobals.CarSaupCD,
            Y = (row.Cells[G_YMD].Value ?? "").ToString().Trim(),
            C1 = AppGlobals.CarSaupCD,
            C2 = (row.Cells[G_CODE].Value ?? "").ToString().Trim(),
            NO = (int)Math.Round(Conversion.Val((row.Cells[G_NO].Value ?? "99").ToString())),
            SQ = (int)Math.Round(Conversion.Val((row.Cells[G_SEQ].Value ?? "99").ToString())),
            JP = (row.Cells[G_JPNM].Value ?? "").ToString().Trim(),
            AM = ParseNum(row.Cells[G_AMT].Value),
            U = AppGlobals.SaCD
        };

        private string Ymd()
        {
            // Conversion.Val returns 0 for text that does not start with a number, and that fails
            // the range check below.
            int y = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int m = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            int dd = (int)Math.Round(Conversion.Val(txtDD.Text.Trim()));
            // Day is only checked to be within 1 to 31 for any month, so the string is built
            // without checking that the date exists.
            if (y < 1900 || m < 1 || m > 12 || dd < 1 || dd > 31)
            { MessageBox.Show("작성일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return null; }
            // Zero-pads to yyyyMMdd; year 2024, month 3, day 5 gives "20240305".
            return $"{y:0000}{m:00}{dd:00}";
        }

        /// <summary>
        /// Turns a cell value or text into an amount: nulls become empty, commas are removed, and
        /// text that does not parse gives 0; parsed values pass through QtyRule.Won before they are
        /// returned.
        /// </summary>
        private static decimal ParseNum(object v)
        {
            var s = (v ?? "").ToString().Replace(",", "").Trim();
            return decimal.TryParse(s, out var d) ? QtyRule.Won(d) : 0;
        }

        /// <summary>
        /// Condition line passed to the print and Excel helpers, showing the month typed in the
        /// boxes and the item text.
        /// </summary>
        private string BuildCond() =>
            $"작성월 {txtYY.Text}-{txtMM.Text} (면세)   품목 {txtJpnm.Text}";

        // ================================================================
        // TOOLBAR
        // ================================================================
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        /// <summary>
        /// Toolbar handlers call the same methods as the F-key shortcuts, so the confirmations and
        /// checks are identical either way.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e) { ConfirmSave(); }
        private void btnDelete_Click(object sender, EventArgs e) { ConfirmDelete(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "계산서일괄등록(차량)", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, "계산서일괄등록(차량)", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ================================================================
        // REGISTRY
        // ================================================================
        private void SaveSettings()
        {
            // Bounds are stored as DWORD values; a null key or any registry exception is ignored,
            // so a failed save never interrupts resizing or closing.
            try { using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (k == null) return;
                k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            } catch { }
        }
        private void RestoreSettings()
        {
            // A missing key keeps the design size. Missing values default to 40, 40, 980 and 720,
            // and width and height are raised to MinimumSize, so a stored or default width of 980
            // becomes 1280.
            try { using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (k == null) return;
                SetBounds(Convert.ToInt32(k.GetValue("FORM_LEFT", 40)), Convert.ToInt32(k.GetValue("FORM_TOP", 40)),
                          Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 980)), MinimumSize.Width),
                          Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
            } catch { }
        }

        // ================================================================
        // UI FACTORY
        // ================================================================
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        /// <summary>
        /// Static fonts are shared by every instance of the form.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>
        /// Builds every control by code; assigning through the properties wires their event
        /// handlers as a side effect.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // ── Toolbar ────────────────────────────────────────────────
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnSave = new ToolStripButton(); btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();

            // ── Top panel ──────────────────────────
            pnlTop = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); btnCal = new Button();
            txtJpnm = new TextBox(); btnSetItem = new Button();
            cboBuse = new ComboBox(); cboCar = new ComboBox(); cboSa = new ComboBox(); cboGbvat = new ComboBox();
            btnSelAll = new Button(); btnSelNone = new Button();
            txtTotAmt = new TextBox();

            // ── Grid & status ──────────────────────────────────────────
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // Layout is suspended while controls are created and positioned, and resumed at the
            // end with a single PerformLayout.
            SuspendLayout();

            // ── Form ───────────────────────────────────────────────────
            Text = "계산서 일괄등록(차량)"; Tag = "frmCARTAXBATCH_02"; BackColor = Color.FromArgb(240, 242, 248);
            // MinimumSize is set here so RestoreSettings in Load can clamp to it.
            AutoScaleMode = AutoScaleMode.None; MinimumSize = new Size(1280, 660); KeyPreview = true; Size = new Size(1290, 720);

            // ToolStrip
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // DarkRenderer paints the toolbar background and border in one flat color instead of
            // the default gradient.
            tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(150, 60, 30));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // pnlTop
            pnlTop.Dock = DockStyle.Top; pnlTop.Height = 97; pnlTop.BackColor = SaleReportHelper.PanelBg;
            AddHdr(pnlTop, "작성일", 2, 1, 152);
            // StyleNum takes x, width, then y, so these three boxes sit side by side on the row at
            // y 23, under the header at y 1.
            StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23); StyleNum(txtDD, 84, 34, 23);
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(118, 23, 36, 24); btnCal.Text = "\U0001F4C5"; btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = FlatStyle.Flat; btnCal.FlatAppearance.BorderSize = 0; btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.Cursor = Cursors.Hand; btnCal.TabStop = false;
            AddHdr(pnlTop, "품목", 154, 1, 300); StyleTxt(txtJpnm, 154, 300, 23);
            btnSetItem.SetBounds(458, 23, 80, 24); btnSetItem.Text = "품목세팅";
            StyleMiniBtn(btnSetItem, Color.FromArgb(70, 90, 130));
            // The total box is read only and skipped by Tab, so it only changes through
            // ProSegumHap.
            AddHdr(pnlTop, "합계 금액", 1132, 1, 130); StyleNum(txtTotAmt, 1132, 130, 23); StyleRO(txtTotAmt);
            // row2
            AddHdr(pnlTop, "영업부서", 2, 49, 150); StyleCbo(cboBuse, 2, 150, 71);
            AddHdr(pnlTop, "배송부서", 152, 49, 150); StyleCbo(cboCar, 152, 150, 71);
            AddHdr(pnlTop, "사원", 302, 49, 150); StyleCbo(cboSa, 302, 150, 71);
            AddHdr(pnlTop, "계산서구분", 452, 49, 150); StyleCbo(cboGbvat, 452, 150, 71);
            btnSelAll.SetBounds(606, 71, 84, 24); btnSelAll.Text = "전체선택"; StyleMiniBtn(btnSelAll, Color.FromArgb(0, 110, 70));
            btnSelNone.SetBounds(692, 71, 84, 24); btnSelNone.Text = "전체해제"; StyleMiniBtn(btnSelNone, Color.FromArgb(120, 80, 40));

            // Header labels were already added to pnlTop by AddHdr, so only the inputs are added
            // here.
            pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal, txtJpnm, btnSetItem, txtTotAmt, cboBuse, cboCar, cboSa, cboGbvat, btnSelAll, btnSelNone });

            // Grid
            ConfigGrid(dgv, 22);
            dgv.Dock = DockStyle.Fill;
            // Columns must be added in the order of the G_ constants, because every read and write
            // uses those fixed indexes.
            var colSel = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 44 };
            dgv.Columns.Add(colSel); // col0
            dgv.Columns.Add(NewCol("작성일", 80, ContentAlignment.MiddleCenter, true));
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter, true));
            dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft, true));
            dgv.Columns.Add(NewCol("전표", 46, ContentAlignment.MiddleCenter, true));
            dgv.Columns.Add(NewCol("행", 40, ContentAlignment.MiddleCenter, true));
            // Only the item and amount columns are editable (read-only false); the selection
            // checkbox is editable as well.
            dgv.Columns.Add(NewCol("품목", 160, ContentAlignment.MiddleLeft, false));
            dgv.Columns.Add(NewCol("금액", 120, ContentAlignment.MiddleRight, false));
            dgv.Columns.Add(NewCol("영수청구", 60, ContentAlignment.MiddleCenter, true));
            dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter, true));
            dgv.Columns.Add(NewCol("대표자", 90, ContentAlignment.MiddleLeft, true));
            // These eight hidden columns are indexes 11 to 18 (G_ADDR to G_TRANNO). They are
            // filled on load and never shown; the last holds the document number that save and
            // delete check.
            foreach (var hn in new[] { "주소", "업종", "업태", "담당자", "담당폰", "담당이메일", "전달메세지", "전자문서번호" })
            { var c = NewCol(hn, 100, ContentAlignment.MiddleLeft, true); c.Visible = false; dgv.Columns.Add(c); }

            // StatusStrip
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is applied from the last control added backwards, so the status bar takes
            // the bottom, the toolbar and then the panel take the top, and the grid fills what is
            // left.
            Controls.Add(dgv); Controls.Add(pnlTop); Controls.Add(tsMain); Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            ResumeLayout(false); PerformLayout();
        }

        /// <summary>
        /// Draws a 22-pixel-high header label at the given spot; each input sits one row lower at y
        /// plus 22.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
        }
        private static void StyleNum(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right; }
        private static void StyleTxt(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
        private static void StyleRO(TextBox tb) { tb.ReadOnly = true; tb.TabStop = false; tb.BackColor = Color.FromArgb(245, 247, 252); }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y) { cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList; }
        private static void StyleMiniBtn(Button b, Color bg) { b.FlatStyle = FlatStyle.Flat; b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 9f, FontStyle.Bold); b.TabStop = false; }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            // Users cannot add or remove grid rows, so rows come only from ProSearch.
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect; g.MultiSelect = false;
            // Cells enter edit mode on a keystroke or F2, not on a single click.
            g.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            g.Font = new Font("굴림", 10f, FontStyle.Regular); g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 26; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle; hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }

        /// <summary>
        /// Maps the three ContentAlignment values used here to their DataGridView equivalents, with
        /// any other value treated as left. Columns are not sortable, so rows keep the order they
        /// were loaded in.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool ro)
        {
            var dgvAlign = align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                         : align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                         : DataGridViewContentAlignment.MiddleLeft;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
      Width = width,
                ReadOnly = ro,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = dgvAlign, ForeColor = Color.Black }
            };
        }

        // ================================================================
        // ICON HELPERS
        // ================================================================
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        { b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32); b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0); }
        /// <summary>
        /// Draws one white letter centred on a transparent 20 by 20 bitmap, used as a toolbar
        /// button image.
        /// </summary>
        private static Image Ic(string letter)
        { var bmp = new Bitmap(20, 20); using var g = Graphics.FromImage(bmp); g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit; using var f = new Font("굴림", 10f, FontStyle.Bold); using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }; g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf); return bmp; }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// Returns the same color for the three toolbar gradient stops and the border, so the
        /// toolbar looks flat.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            Color c = Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientBegin => c;
            public override Color ToolStripGradientMiddle => c;
            public override Color ToolStripGradientEnd => c;
            public override Color ToolStripBorder => c;
        }

        // ── Types ───────────────────────────────────────────────────────
        private class ExistRow
        {
            /// <summary>
            /// Property names match the aliases of the existing-row query so Dapper maps columns by
            /// name; number, line and amount are nullable decimals, and AddExistRow treats null as
            /// 99 or 0.
            /// </summary>
            public string ymd_240 { get; set; }
            public string custcd2_240 { get; set; }
            public string sesangho_030 { get; set; }
            public decimal? no_240 { get; set; }
            public decimal? seq_240 { get; set; }
            public string jpnm_240 { get; set; }
            public decimal? amt_240 { get; set; }
            public string cashchk_240 { get; set; }
            public string taxno_030 { get; set; }
            public string name_030 { get; set; }
            public string addr { get; set; }
            public string jong_030 { get; set; }
            public string upte_030 { get; set; }
            public string damname_030 { get; set; }
            public string damtelno_030 { get; set; }
            public string damemail_030 { get; set; }
            public string dammsg_030 { get; set; }
            public string tranno_240 { get; set; }
        }
        private class SumRow
        {
            /// <summary>
            /// Matches the summary query's columns, with amt holding the SUM for the customer; a
            /// null amt becomes 0 in AddSumRow.
            /// </summary>
            public string custcd_350 { get; set; }
            public string sangho_030 { get; set; }
            public string taxno_030 { get; set; }
            public string name_030 { get; set; }
            public string addr { get; set; }
            public string jong_030 { get; set; }
            public string upte_030 { get; set; }
            public string damname_030 { get; set; }
            public string damtelno_030 { get; set; }
            public string damemail_030 { get; set; }
            public string dammsg_030 { get; set; }
            public decimal? amt { get; set; }
        }
        private class ComboItem
        {
            public readonly string Code; public readonly string Name;
            public ComboItem(string c, string n) { Code = c; Name = n; }
            /// <summary>
            /// Items with an empty code display as the all label; others show code and name, so the
            /// invoice-type items display with a trailing space.
            /// </summary>
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : (Code + " " + Name);
        }
    }
}
