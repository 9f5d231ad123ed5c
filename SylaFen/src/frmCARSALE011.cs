/*
 * Shows one product's sales over a date range, one grid row per customer, with a single totals row
 * in a second grid above. The product is first resolved from its name through a search dialog,
 * which fills a code box that a search requires. The search reads rows from the API client when it
 * is logged in and from the local sales service otherwise. Each row's unit quantity is split into
 * boxes and loose units, and totals are summed into the second grid. Printing and Excel export
 * pass both grids together with the period and product text, and a double-click opens the ledger
 * form for the chosen customer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    public class frmCARSALE011 : Form
    {
        /// <summary>
        /// Program id used here only for the permission lookup in ApplyPerm; the form's Tag holds
        /// the upper-case spelling.
        /// </summary>
        private const string PROG_ID = "frmCARSALE011";
        /// <summary>
        /// Set in Form_Shown so Form_Resize ignores the resizes caused by layout and by SetBounds
        /// in RestoreSettings during Load.
        /// </summary>
        private bool _formShown;

        /// <summary>
        /// One registry key per form type under HKEY_CURRENT_USER, holding the last window bounds.
        /// </summary>
        private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;

        public frmCARSALE011()
        {
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Bounds are restored before permissions and default dates are applied, and all three run
        /// before the form first appears.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyPerm();
            InitDateInputs();
        }
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtJpNm.Focus();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, so the minimized size and position are never
            // restored next time.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        private void ApplyPerm()
        {
            string useKey = CarFormHelper.GetUseKey(PROG_ID);
            // With no permission key, every button keeps its default visibility, which for a
            // ToolStripButton is visible.
            if (string.IsNullOrEmpty(useKey)) return;
            // Print and print setup share bit 5, so both buttons show or hide together.
            btnSearch.Visible      = CarFormHelper.HasBit(useKey, 1);
            btnPrint.Visible       = CarFormHelper.HasBit(useKey, 5);
            btnPrintSetup.Visible  = CarFormHelper.HasBit(useKey, 5);
            btnExcel.Visible       = CarFormHelper.HasBit(useKey, 6);
        }

        /// <summary>
        /// ProcessCmdKey sees these keys before the focused control does.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    // Available turns false once ApplyPerm hides a button, so the shortcut obeys
                    // the same permission as the button. The key is consumed even when the action
                    // is not allowed.
                    if (btnSearch.Available) ProSearch();
                    return true;
                case Keys.F9:
                    if (btnPrint.Available) GridReportHelper.PrintSale011Report(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false);
                    return true;
                case Keys.F10:
                    if (btnExcel.Available) GridReportHelper.ExcelExportSale011(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false);
                    return true;
                case Keys.Escape:
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDateInputs()
        {
            DateTime now = DateTime.Now;
            // The default range runs from the first day of the current month to today.
            DateTime first = new DateTime(now.Year, now.Month, 1);
            txtStYY.Text = first.ToString("yyyy"); txtStMM.Text = first.ToString("MM"); txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");   txtEdMM.Text = now.ToString("MM");   txtEdDD.Text = now.ToString("dd");
        }

        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Enter and F1 both open the product search. SuppressKeyPress stops the key
                    // from reaching the text box.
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

        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name also clears the code, so a stale code cannot be searched against
            // an empty or different name.
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e)
        {
            DoJepumSearch();
        }

        /// <summary>
        /// An empty name returns focus to the box without searching. A null result means nothing
        /// was chosen, so the name is selected for retyping. Exceptions are logged and the user
        /// sees no message.
        /// </summary>
        private void DoJepumSearch()
        {
            string data = (txtJpNm.Text ?? "").Trim();
            if (data.Length == 0) { txtJpNm.Focus(); return; }
            try
            {
                JepumSearchResult r = JepumSearchHelper.Search(data, "", "매출처", "", "", "B", this, false);
                if (r == null) { txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
                // The name must be set before the code: setting it fires txtJpNm_TextChanged,
                // which clears the code box. In the reverse order the code would be wiped at once.
                txtJpNm.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
                txtJpCd.Focus(); txtJpCd.SelectAll();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE011.DoJepumSearch", ex); }
        }

        private void ProSearch()
        {
            // The date parts are joined and left-padded to eight characters. Single-digit months
            // or days are first padded to two digits.
            string startYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // For example, month "3" and day "5" become "03" and "05". A year typed with two
            // digits gives six characters, which PadLeft(8) fills with two leading zeros.
            string endYmd   = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string jpCd     = txtJpCd.Text.Trim();

            // Only the code is checked. A name typed without a pick leaves the code empty, because
            // every name change clears it.
            if (jpCd.Length == 0)
            {
                MessageBox.Show("상품을 입력 후 조회하세요.", Text);
                txtJpNm.Focus();
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Both grids are cleared before the query, so results from an earlier search
                // disappear even when this one returns nothing or fails.
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                var q = new LedgerQuery { Saup = AppGlobals.CarSaupCD, StartYmd = startYmd, EndYmd = endYmd, JpCd = jpCd };
                // When logged in, the API call is waited on synchronously, blocking the form until
                // it returns.
                IReadOnlyList<SingleItemSaleRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleSingleItemSummaryAsync(q).GetAwaiter().GetResult()
                    : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetSingleItemSummary(q);

                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
                    // This return still runs the finally block, so layout resumes and the cursor
                    // is reset.
                    return;
                }

                decimal tBox = 0, tIbox = 0, tEa = 0, tAmt = 0, tVat = 0, tHap = 0;
                foreach (var r in rows)
                {
                    decimal eaTot = r.eaqty_120 ?? 0m;
                    // A missing or zero per-box count is treated as 1, which avoids dividing by
                    // zero; every unit then counts as a full box and the loose count is 0.
                    decimal cnt   = r.cnt_020 ?? 1m; if (cnt == 0m) cnt = 1m;
                    // Example: 25 units with 12 per box give Floor(25/12) = 2 boxes and 25 - 24 =
                    // 1 loose unit.
                    decimal box   = Math.Floor(eaTot / cnt);
                    decimal ibox  = eaTot - box * cnt;
                    // In units-only mode the box split is dropped and the whole quantity goes in
                    // the loose column.
                    if (EaOnly) { box = 0; ibox = eaTot; }
                    string gubun = (r.gubun_120 ?? "").Trim();
                    // A blank type or the plain sales type shows as an empty cell; any other type
                    // is displayed as it is.
                    string gDisp = string.IsNullOrEmpty(gubun) || gubun == "매출" ? "" : gubun;

                    dgv.Rows.Add(
                        (r.custcd_120  ?? "").Trim(),
                        (r.sangho_030  ?? "").Trim(),
                        FmtN(box == 0 ? (decimal?)null : box),
                        FmtN(ibox == 0 ? (decimal?)null : ibox),
                        FmtN(eaTot),
                        FmtN(r.amt_120),
                        FmtN(r.vat_120),
                        FmtN(r.hap_120),
                        gDisp);

                    // The box and loose totals add up the per-row split values, so they follow the
                    // units-only choice made above.
                    tBox  += box;   tIbox += ibox; tEa  += eaTot;
                    tAmt  += r.amt_120  ?? 0m;
                    tVat  += r.vat_120  ?? 0m;
                    tHap  += r.hap_120  ?? 0m;
                }

                dgvHap.Rows.Add(
                    FmtN(tBox == 0 ? (decimal?)null : tBox),
                    FmtN(tIbox == 0 ? (decimal?)null : tIbox),
                    FmtN(tEa), FmtN(tAmt), FmtN(tVat), FmtN(tHap));
                // The grid was cleared before this add, so the only row is both the last row and
                // row 0, and it gets the label and the highlight style.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                var hs = dgvHap.Rows[0].DefaultCellStyle;
                hs.BackColor = Color.FromArgb(255, 245, 220);
                hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
                hs.ForeColor = Color.Black;

                // The count shown is the number of grid rows, one per returned row.
                lblStatus.Text = $"  조회 완료 — 매출처 {dgv.Rows.Count:#,##0}곳";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE011.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Zero or null gives an empty cell. Otherwise the value gets group separators and at most
        /// two decimals: 1234.5 shows as "1,234.5" and 1234 as "1,234".
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (v == null || v.Value == 0m) return "";
            return v.Value.ToString("#,##0.##");
        }
        private static string FmtN(decimal v)
        {
            if (v == 0m) return "";
            return v.ToString("#,##0.##");
        }

        /// <summary>
        /// Builds the period as shown on printed and exported output, with the same two-digit
        /// padding as ProSearch but with dashes between parts and no padding to eight characters.
        /// </summary>
        private string BuildPeriodStr()
        {
            string s = txtStYY.Text.Trim();
            string s2 = txtStMM.Text.Trim().PadLeft(2, '0');
            string s3 = txtStDD.Text.Trim().PadLeft(2, '0');
            string e1 = txtEdYY.Text.Trim();
            string e2 = txtEdMM.Text.Trim().PadLeft(2, '0');
            string e3 = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{s}-{s2}-{s3} ~ {e1}-{e2}-{e3}";
        }
        /// <summary>
        /// Holds only the product part. The code is shown in parentheses when present, and an empty
        /// name gives an empty string.
        /// </summary>
        private string BuildOptStr()
        {
            var parts = new System.Collections.Generic.List<string>();
            string jpNm = (txtJpNm.Text ?? "").Trim();
            string jpCd = (txtJpCd.Text ?? "").Trim();
            if (jpNm.Length > 0) parts.Add(jpCd.Length > 0 ? $"상품 : {jpNm} ({jpCd})" : "상품 : " + jpNm);
            return string.Join("   ", parts);
        }

        /// <summary>그리드 셀 더블클릭 — 단품매출원장(frmCARSALE007) 으로 드릴다운.
        /// 선택된 행의 매출처/상품 + 현재 조회기간 을 원장에 넘기고 즉시 조회한다.</summary>
        private const string LedgerProgId = "FRMCARSALE007";
        private const string LedgerProgNm = "단품매출원장";

        /// <summary>
        /// Passes the customer from the clicked row and the current box values to the ledger. If
        /// the dates or product were edited after the last search, the ledger gets the edited
        /// values rather than those behind the grid.
        /// </summary>
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means the column header was clicked.
            if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
            // Cells 0 and 1 are the customer code and name columns, in the order they were added
            // to dgv.
            string custCd = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[0].Value ?? "").Trim();
            string custNm = Conversions.ToString(dgv.Rows[e.RowIndex].Cells[1].Value ?? "").Trim();
            if (custCd.Length == 0) return;

            string startYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string endYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string jpCd = txtJpCd.Text.Trim();
            string jpNm = txtJpNm.Text.Trim();

            // Drilldown needs a frmMain parent; a form opened any other way ignores the
            // double-click.
            if (!(MdiParent is frmMain main)) return;

            // 원장 폼 확보(없으면 열기)
            frmCARSALE007 led = null;
            // The search after this call looks for a ledger child by its Tag, matched without
            // regard to case, and then falls back to any child of that type; a new one is created
            // only when neither exists.
            main.OpenMenuForm(LedgerProgId, LedgerProgNm);
            foreach (Form f in main.MdiChildren)
                if (f is frmCARSALE007 x && string.Equals((f.Tag ?? "").ToString().Trim(), LedgerProgId, StringComparison.OrdinalIgnoreCase)) { led = x; break; }
            if (led == null)
                foreach (Form f in main.MdiChildren)
                    if (f is frmCARSALE007 x) { led = x; break; }
            if (led == null)
            {
                // The Tag is set so later double-clicks find this same ledger form by Tag.
                led = new frmCARSALE007 { MdiParent = main, Tag = LedgerProgId };
                GridStyleHelper.ApplyToForm(led);
                led.Show();
            }
            led.PreloadAndSearch(jpCd, jpNm, startYmd, endYmd, custCd, custNm);
            led.Activate();
        }
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e)
            => GridReportHelper.PrintSale011Report(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false);
        private void btnExcel_Click(object sender, EventArgs e)
            => GridReportHelper.ExcelExportSale011(this, dgv, dgvHap, "단품매출집계", BuildPeriodStr(), BuildOptStr(), false);
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Enter moves focus through the boxes in this array order and starts a search from the
        /// code box. txtJpNm is listed only as the stop after the end day; its own Enter is handled
        /// by txtJpNm_KeyDown.
        /// </summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var tbs = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd };
            for (int i = 0; i < tbs.Length; i++)
            {
                if (sender != tbs[i]) continue;
                if (sender == txtJpCd) { ProSearch(); return; }
                if (i + 1 < tbs.Length) { tbs[i + 1].Focus(); tbs[i + 1].SelectAll(); }
                return;
            }
        }

        /// <summary>포커스 진입 시 내용 전체 선택.</summary>
        private void txt_Enter(object sender, EventArgs e)
        {
            if (sender is not TextBox tb) return;
            // SelectAll is queued with BeginInvoke so it runs after focus handling ends; selecting
            // inside Enter is commonly undone when a mouse click places the caret.
            BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ====================================================================
        //  Form Designer
        // ====================================================================
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnExcel;
        private System.Windows.Forms.ToolStripButton btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnClose;

        private System.Windows.Forms.Panel pnlSearch;

        private System.Windows.Forms.TextBox txtStYY, txtStMM, txtStDD;
        private System.Windows.Forms.TextBox txtEdYY, txtEdMM, txtEdDD;
        private System.Windows.Forms.Button btnStPick, btnEdPick;

        private System.Windows.Forms.TextBox  txtJpNm, txtJpCd;
        private System.Windows.Forms.Button   btnPickJp;

        private System.Windows.Forms.DataGridView  dgv;
        private System.Windows.Forms.DataGridView  dgvHap;
        private System.Windows.Forms.StatusStrip   stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private void InitializeComponent_Impl()
        {
            tsMain        = new System.Windows.Forms.ToolStrip();
            btnSearch     = new System.Windows.Forms.ToolStripButton();
            btnPrint      = new System.Windows.Forms.ToolStripButton();
            btnExcel      = new System.Windows.Forms.ToolStripButton();
            btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            btnClose      = new System.Windows.Forms.ToolStripButton();

            pnlSearch     = new System.Windows.Forms.Panel();

            txtStYY = new System.Windows.Forms.TextBox(); txtStMM = new System.Windows.Forms.TextBox(); txtStDD = new System.Windows.Forms.TextBox();
            txtEdYY = new System.Windows.Forms.TextBox(); txtEdMM = new System.Windows.Forms.TextBox(); txtEdDD = new System.Windows.Forms.TextBox();
            btnStPick = new System.Windows.Forms.Button(); btnEdPick = new System.Windows.Forms.Button();

            txtJpNm = new System.Windows.Forms.TextBox(); txtJpCd = new System.Windows.Forms.TextBox();
            btnPickJp = new System.Windows.Forms.Button();

            dgv     = new System.Windows.Forms.DataGridView();
            dgvHap  = new System.Windows.Forms.DataGridView();
            stBar   = new System.Windows.Forms.StatusStrip();
            lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            SuspendLayout();

            Text = "단품매출집계";
            // Upper-case program id, the same form of Tag that the drilldown matches when it looks
            // for the ledger form.
            Tag = "FRMCARSALE011";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1200, 700);
            KeyPreview = true;
            Size = new Size(1300, 800);

            // ---------- strip ----------
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer  = new DarkRenderer();
            SetTsBtn(btnSearch,     "조회(F6)",  Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,      "인쇄(F9)",  Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,      "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose,      "종료(ESC)", Color.FromArgb(180, 60, 60));
            // The search button is first and the close button is last, with separators between the
            // groups.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // ---------- search panel ----------
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            // The product name box is 200 wide and the code box 60, placed at x 328 to the right
            // of the date range.
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품 (필수)", 328, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);

            pnlSearch.Height = 48;

            // ---------- hap grid ----------
            ConfigGrid(dgvHap);
            dgvHap.Dock = DockStyle.Top;
            dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("박스수",  90,  ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("낱개수",  90,  ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("총수량",  110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("공급가",  150, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세",  140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("금액",    170, ContentAlignment.MiddleRight));
            // The group header is attached before the height adjustment below, which reads the
            // header height it leaves.
            ApplyQtyGroupHeader(dgvHap);

            // Add height for group-header row so the data row fits
            dgvHap.Height += dgvHap.ColumnHeadersHeight - 28;
            SylaFen.GridGroupHeader.KeepRowsVisible(dgvHap, 1, null);
            // The totals grid holds one row, so sorting is turned off.
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // ---------- main grid ----------
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드",   90,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",   260, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 70,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 70,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 85,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",   140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분",   60,  ContentAlignment.MiddleCenter));
            ApplyQtyGroupHeader(dgv);          // 상단 「수량」 그룹 묶음
            ApplyQtyRuleCols(dgv);
            ApplyQtyRuleCols(dgvHap);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // With Programmatic sorting, a header click does not sort by itself.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ---------- status ----------
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ---------- bind ----------
            btnSearch.Click     += new EventHandler(btnSearch_Click);
            btnPrint.Click      += new EventHandler(btnPrint_Click);
            btnExcel.Click      += new EventHandler(btnExcel_Click);
            btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click);
            btnClose.Click      += new EventHandler(btnClose_Click);

            // txtJpNm is not in this loop because it gets its own KeyDown handler below.
            foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpCd })
            { tb.KeyDown += new KeyEventHandler(ymd_KeyDown); tb.Enter += new EventHandler(txt_Enter); }
            txtJpNm.KeyDown    += new KeyEventHandler(txtJpNm_KeyDown);
            txtJpNm.TextChanged += new EventHandler(txtJpNm_TextChanged);
            txtJpNm.Enter      += new EventHandler(txt_Enter);
            btnPickJp.Click    += new EventHandler(btnPickJp_Click);
            dgv.CellDoubleClick += new DataGridViewCellEventHandler(dgv_CellDoubleClick);

            // Docked controls are laid out from the last added to the first. The fill grid is
            // added first, so it is placed last and takes the space left by the status bar,
            // toolbar, search panel and totals grid.
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Both grids are made read-only with single full-row selection, and users cannot add or
        /// delete rows.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor             = Color.White;
            g.BorderStyle                 = BorderStyle.None;
            g.RowHeadersVisible           = false;
            g.AllowUserToAddRows          = false;
            g.AllowUserToDeleteRows       = false;
            g.SelectionMode               = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect                 = false;
            g.ReadOnly                    = true;
            g.Font                        = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor                   = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode         = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles   = false;
            g.ColumnHeadersHeight         = 28;
            g.RowTemplate.Height          = 28;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// 수량구분(QTY_SALE) 설정이 낱개만('1')이면 박스수·총수량 컬럼을 숨긴다.
        private static bool EaOnly => AppSetting.QtyRuleOf("QTY_SALE", '3') == '1';
        /// <summary>
        /// Columns are found by header text, so renaming the box or total header breaks the match.
        /// When the setting is not units-only, false is passed and the columns are shown again.
        /// </summary>
        private static void ApplyQtyRuleCols(DataGridView g)
        {
            try
            {
                bool ea = EaOnly;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    string ht = (c.HeaderText ?? "").Trim();
                    if (ht == "박스수" || ht == "총수량")
                        GridColumnChooser.SetSystemHidden(c, ea);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE011.ApplyQtyRuleCols", ex); }
        }

        /// 상단 「수량」·「단가」 그룹 머리 — 인접한 박스/낱개 컬럼을 묶는다.
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both columns were found and the second is displayed directly after
            // the first.
            bool Adj(int a, int l) => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            if (EaOnly) return;   // 낱개만 — 그룹 머리 미표시
            try
            {
                int iBox = -1, iIbox = -1, iTot = -1, iBoxP = -1, iIboxP = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    string ht = (c.HeaderText ?? "").Trim();
                    switch (ht)
                    { case "박스수": iBox = c.Index; break;
                      case "낱개수": iIbox = c.Index; break;
                      case "총수량": iTot = c.Index; break;
                      case "박스가": iBoxP = c.Index; break;
                      case "낱개가": iIboxP = c.Index; break; }
                }
                var groups = new System.Collections.Generic.List<(string t, int[] idxs)>();
                var hdrs   = new System.Collections.Generic.Dictionary<int, string>();

                // In dgv the box, loose and total columns sit at indexes 2, 3 and 4, and in dgvHap
                // at 0, 1 and 2; they are adjacent in both, so the quantity group spans all three.
                if (Adj(iBox, iIbox))
                {
                    hdrs[iBox] = "박스"; hdrs[iIbox] = "낱개";
                    if (Adj(iIbox, iTot))
                    { groups.Add(("수량", new[] { iBox, iIbox, iTot })); hdrs[iTot] = "총수량"; }
                    else
                        groups.Add(("수량", new[] { iBox, iIbox }));
                }
                // The price group forms only when a grid has both price columns and they are
                // adjacent.
                if (Adj(iBoxP, iIboxP))
                {
                    groups.Add(("단가", new[] { iBoxP, iIboxP }));
                    hdrs[iBoxP] = "박스"; hdrs[iIboxP] = "낱개";
                }
                // If no group forms, nothing is attached and the header keeps its single row.
                if (groups.Count > 0) SylaFen.GridGroupHeader.Attach(g, groups, hdrs);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE011.ApplyQtyGroupHeader", ex); }
        }

        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment dga = DataGridViewContentAlignment.MiddleLeft;
            // Only center and right map across; every other alignment becomes middle-left.
            switch (align)
            {
                case ContentAlignment.MiddleCenter: dga = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  dga = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black } };
        }
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10F, FontStyle.Bold); btn.ForeColor = Color.White;
            btn.BackColor = bg; btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        // ------------------------------------------------------------
        // Registry helpers
        // ------------------------------------------------------------
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Every exception is swallowed, so a
                // failed save leaves the earlier values in place.
                using (var k = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    k.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }
        private void RestoreSettings()
        {
            try
            {
                using (var k = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    // Missing values fall back to 1300 by 800 at 60,60. When the key itself is
                    // missing, the form keeps the size set at construction.
                    int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1300));
                    int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
                    int l = Conversions.ToInteger(k.GetValue("FORM_LEFT",   60));
                    int t = Conversions.ToInteger(k.GetValue("FORM_TOP",    60));
                    // Width and height are raised to at least the minimum size, so a saved width
                    // of 900 opens at 1200. The position is not adjusted.
                    this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
                }
            }
            catch { }
        }
    }
}
