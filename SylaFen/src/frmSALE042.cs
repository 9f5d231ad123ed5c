/*
 * Shows, for each product, the quantity bought, the quantity sold and the resulting stock over a
 * date range, and can print the result or export it to Excel. On Load, the window bounds are
 * restored from the registry, the filter combos are filled from WJ010 and both dates are set to
 * today. A search builds a LedgerQuery from the filter controls and lets the user's SalesScope
 * adjust or veto it. It then reads rows from the API client or the local sales repository, fills
 * the grid and appends a totals row. Print and Excel pass that grid, with period and filter text,
 * to GridReportHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    public class frmSALE042 : Form
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings
        /// reads the window position and size.
        /// </summary>
        const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSALE042";
        /// <summary>
        /// Stays false until the form is first shown, so Form_Resize does not write settings for
        /// resizes that happen while the form is being built and loaded.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Created once per form. It feeds the customer search, can veto or adjust each query,
        /// picks the data source, and is appended to the report filter text.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();

        // ★ 코드 인덱스 (표시값 분리·비교 버그 방지)
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Both maps go from a combo's display text to its bare code. Each starts with "" mapped to
        /// "", which means no filter.
        /// </summary>
        private Dictionary<string, string> _carMap  = new Dictionary<string, string>();

        private System.ComponentModel.IContainer components = null;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtStYY;
        private TextBox txtStMM;
        private TextBox txtStDD;
        private TextBox txtEdYY;
        private TextBox txtEdMM;
        private TextBox txtEdDD;
        private Button btnStPick;
        private Button btnEdPick;
        private ComboBox cboBuseCd;
        private ComboBox cboCarCd;
        private ComboBox cboOrGb;
        private ComboBox cboVatGb;
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private TextBox txtJpNm;
        private TextBox txtJpCd;
        private Button btnPickJp;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// The designer stub InitializeComponent is empty. All controls are built in
        /// InitializeComponent_Impl, so it must run before any handler that touches them.
        /// </summary>
        public frmSALE042()
        {
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            this.Load        += Form_Load;
            this.Shown       += Form_Shown;
            this.FormClosed  += Form_FormClosed;
            this.Resize      += Form_Resize;
        }

        /// <summary>
        /// Settings come first, so the bounds are applied while the form is still hidden. Combos
        /// and dates follow, so the first search has valid selections.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDate();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on, Form_Resize may persist the window size.
            _formShown = true;
            txtCustNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized form has off-screen bounds, so they are not saved. The tab key passed to
            // the parent matches this form's Tag.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSALE042");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Each resize or move that changes size rewrites the registry, but only once the form
            // is visible and not minimized.
            if (_formShown && this.WindowState != FormWindowState.Minimized)
                SaveSettings();
        }

        /// <summary>
        /// KeyPreview is on, so these keys work from any child control. Returning true stops the
        /// key from reaching that control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:  ProSearch(); return true;
                case Keys.F9:  DoPrint();   return true;
                case Keys.F10: DoExcel();   return true;
                case Keys.Escape: this.Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Both ends default to today, for example 2024/03/05 to 2024/03/05, so an unchanged search
        /// covers one day.
        /// </summary>
        private void InitDate()
        {
            DateTime now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy"); txtStMM.Text = now.ToString("MM"); txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy"); txtEdMM.Text = now.ToString("MM"); txtEdDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// Combos are rebuilt from scratch on each call, and each map is cleared with its combo so
        /// the two never drift apart.
        /// </summary>
        private void LoadCombos()
        {
            // ★ 부서/차량: "코드 명칭" 표시 + 코드 인덱스로 안전 조회
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            // The blank first entry and its map pair are added before the database read. That way
            // index 0 exists, and stands for all, even if the read fails.
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");
            cboCarCd.Items.Clear();
            _carMap.Clear();
            cboCarCd.Items.Add("");
            _carMap.Add("", "");

            // The order type combo has no map, because its text itself is the filter value.
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");

            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Departments are WJ010 rows with gubun 'P' for the current business unit,
                    // sorted by code.
                    foreach (var r in conn.Query<(string Code, string Name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList())
                    {
                        // Display text is code and name joined by a space. With an empty name, the
                        // trim leaves just the code.
                        string disp = (r.Code + " " + r.Name).Trim();
                        cboBuseCd.Items.Add(disp);
                        // When two rows give the same display text, the combo lists it twice but
                        // the map keeps the code of the first.
                        if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, r.Code);
                    }
                    foreach (var r in conn.Query<(string Code, string Name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList())
                    {
                        string disp = (r.Code + " " + r.Name).Trim();
                        cboCarCd.Items.Add(disp);
                        if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, r.Code);
                    }
                    // Order types are grouped by name, so each distinct name appears once, ordered
                    // by its smallest code.
                    foreach (string og in conn.Query<string>(
                        "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O' " +
                        "GROUP BY name_010 ORDER BY MIN(code_010)",
                        new { S = AppGlobals.SaupCd }).AsList())
                        cboOrGb.Items.Add(og);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is only logged. The combos keep just their blank entry, and
                // the form still opens.
                ErrorLogger.Log("frmSALE042.LoadCombos", ex);
            }

            // The VAT combo is filled outside the try, so it is populated even when the database
            // read fails.
            cboVatGb.Items.Clear();
            cboVatGb.Items.AddRange(new[] { "", "과세", "면세" });
            // Index 0 is always the blank entry added above, so these selections cannot go out of
            // range.
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex  = 0;
            cboOrGb.SelectedIndex   = 0;
            cboVatGb.SelectedIndex  = 0;
        }

        /// <summary>현재 선택(표시값)에서 부서코드 추출 — 없으면 "" (전체)</summary>
        private string GetBuseCd()
        {
            // Blank text means no department filter. Otherwise the map gives the code, for example
            // "P01 Head" gives "P01".
            string sel = (cboBuseCd.Text ?? "").Trim();
            if (sel.Length == 0) return "";
            if (_buseMap.TryGetValue(sel, out string cd)) return cd;
            // If the text is not in the map, the part before the first space is taken as the code.
            // A text without a space is returned whole.
            int sp = sel.IndexOf(' ');
            return sp > 0 ? sel.Substring(0, sp) : sel;
        }

        /// <summary>
        /// Same lookup as GetBuseCd, applied to the delivery combo and its map.
        /// </summary>
        private string GetCarCd()
        {
            string sel = (cboCarCd.Text ?? "").Trim();
            if (sel.Length == 0) return "";
            if (_carMap.TryGetValue(sel, out string cd)) return cd;
            int sp = sel.IndexOf(' ');
            return sp > 0 ? sel.Substring(0, sp) : sel;
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // SuppressKeyPress keeps Enter from going on to the text box after the search
                // starts.
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                // F1 opens the same customer search. Marking it handled stops it from going
                // further.
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the code, so a stale code cannot remain as a hidden
            // filter.
            txtCustCd.Text = "";
        }

        /// <summary>
        /// The button, Enter and F1 in the name box all lead to the same search.
        /// </summary>
        private void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        private void DoCustSearch()
        {
            string findstr = (txtCustNm.Text ?? "").Trim();
            // An empty name opens no dialog; focus just returns to the name box.
            if (findstr.Length == 0)
            {
                txtCustNm.Focus();
                return;
            }

            try
            {
                // The search is limited by the scope's Sacd value.
                var result = CustSearchHelper.Search(findstr, "", "", this, null, Scope.Sacd);
                // A null result leaves both the name and code boxes as they were.
                if (result == null) return;

                // The name is set before the code. The name change fires TextChanged and clears the
                // code, so the code must come after it.
                txtCustNm.Text = result.Sangho;
                txtCustCd.Text = result.CustCd;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE042.DoCustSearch", ex);
            }
        }

        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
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

        /// <summary>
        /// Wired to TextChanged, so any edit to the product name clears the product code.
        /// </summary>
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the product name drops the product code for the same reason.
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e) { DoJepumSearch(); }

        /// <summary>
        /// Works like DoCustSearch, but the product search takes only the typed text and has no
        /// scope argument.
        /// </summary>
        private void DoJepumSearch()
        {
            string findstr = (txtJpNm.Text ?? "").Trim();
            if (findstr.Length == 0)
            {
                txtJpNm.Focus();
                return;
            }

            try
            {
                var result = JepumSearchHelper.SearchAll(findstr, this);
                if (result == null) return;

                // The name must be set before the code, because setting the name fires
                // txtJpNm_TextChanged, which clears the code.
                txtJpNm.Text = result.JpNm;
                txtJpCd.Text = result.JpCd;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE042.DoJepumSearch", ex);
            }
        }

        // -------------------------------------------------------------------
        // 조회 — 상품별 매입·매출수량 + 재고(신 시스템 API/Repository 공용)
        // -------------------------------------------------------------------
        private void ProSearch()
        {
            // Month and day are padded to two digits, so "2024"+"3"+"5" gives "20240305". A date
            // that is not real fails IsYmd8, and the search stops with a message before touching
            // the grid.
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Both ends are checked for a real calendar date only. Nothing here compares one end
            // with the other.
            if (!IsYmd8(stDate) || !IsYmd8(edDate))
            {
                MessageBox.Show("조회일자를 확인하세요.", this.Text);
                return;
            }

            // Codes come from the maps, not from the display text, so the query gets "P01" rather
            // than "P01 Head".
            string buse = GetBuseCd();   // ★ 코드로 추출
            string car  = GetCarCd();    // ★ 코드로 추출
            // For order type and VAT, the selected text itself is sent as the filter value.
            string orgb = (cboOrGb.Text ?? "").Trim();
            string vatGb = (cboVatGb.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpCd = (txtJpCd.Text ?? "").Trim();

            // Each empty filter becomes null, so the query leaves it out instead of matching an
            // empty string.
            LedgerQuery query = new LedgerQuery
            {
                Saup = AppGlobals.SaupCd,
                StartYmd = stDate,
                EndYmd = edDate,
                Buse = buse.Length > 0 ? buse : null,
                Car = car.Length > 0 ? car : null,
                Orgb = orgb.Length > 0 ? orgb : null,
                VatGb = vatGb.Length > 0 ? vatGb : null,
                CustCd = custCd.Length > 0 ? custCd : null,
                JpCd = jpCd.Length > 0 ? jpCd : null,
            };
            // The scope can stop the search here, for example when the user's limits do not allow
            // it. The grid is then left untouched.
            if (!Scope.Apply(query, this, this.Text)) return;

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the fetch. A failed or empty fetch therefore leaves
                // it empty, not showing the previous result.
                dgv.Rows.Clear();

                int cnt = 0;
                decimal tot_ib = 0m, tot_sl = 0m;

                // The API is used only when the client is logged in and the scope has no Sacd;
                // otherwise the local service reads the database. The async call is waited on
                // synchronously, so the UI thread blocks until it returns.
                IReadOnlyList<ProductBuySaleRow> rows = QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                    ? QuatafenApiClient.Instance.GetProductBuySaleQtyAsync(query).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetProductBuySaleQtySummary(query);

                // Returning inside the try still runs the finally, which resumes layout and
                // restores the cursor.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text);
                    return;
                }

                foreach (var r in rows)
                {
                    decimal ibQty = r.ibqty ?? 0m;
                    decimal slQty = r.slqty ?? 0m;
                    // A null quantity counts as zero. For example, 10 bought and 12 sold gives -2,
                    // which shows as "-2".
                    decimal zaeqty = ibQty - slQty;   // 신시스템 계산식: 재고 = 매입 - 매출

                    // The six values must match the six columns added in InitializeComponent_Impl,
                    // in the same order.
                    dgv.Rows.Add(
                        (r.jpcd  ?? "").Trim(),
                        (r.jpnm  ?? "").Trim(),
                        (r.unit  ?? "").Trim(),
                        FmtN(ibQty),
                        FmtN(slQty),
                        FmtSigned(zaeqty)
                    );
                    // The totals cover only bought and sold quantities. The stock total is left
                    // blank in the totals row.
                    tot_ib += ibQty;
                    tot_sl += slQty;
                    cnt++;
                }

                // 합계행
                {
                    // The totals row is an ordinary grid row, so print and Excel output include
                    // it.
                    int tr = dgv.Rows.Add("", "", "합계",
                        FmtN(tot_ib), FmtN(tot_sl), "");
                    var ts = dgv.Rows[tr].DefaultCellStyle;
                    ts.BackColor = Color.FromArgb(255, 245, 220);
                    ts.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
                    ts.ForeColor = Color.Black;
                }

                // The count is products only, excluding the totals row. The period shows the
                // validated yyyyMMdd strings.
                lblStatus.Text = $"  조회 완료 — 상품 {cnt:#,##0}개  /  {stDate}~{edDate}";
            }
            catch (Exception ex)
            {
                // The error is logged and also shown, with the exception message, to the user.
                ErrorLogger.Log("frmSALE042.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // Runs on every path, including the early return for no rows.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Zero shows as a blank cell. Others use group separators and up to two decimals, for
        /// example 1234.5 gives "1,234.5".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Same format as FmtN; a negative value keeps its minus sign, for example -3 gives "-3".
        /// </summary>
        private static string FmtSigned(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        /// <summary>
        /// Parsing is exact and culture-invariant, so "20240230" or "2024035" fails, while
        /// "20240305" passes.
        /// </summary>
        private static bool IsYmd8(string s)
        {
            return DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        }

        // -------------------------------------------------------------------
        // 인쇄 / 엑셀 / 보고서 헬퍼
        // -------------------------------------------------------------------
        private string BuildPeriodStr()
        {
            // The boxes are read again here, not the validated search strings, so the text follows
            // whatever the boxes now hold. For example it gives "2024-03-05 ~ 2024-03-31".
            string fy = txtStYY.Text.Trim();
            string fm = txtStMM.Text.Trim().PadLeft(2, '0');
            string fd = txtStDD.Text.Trim().PadLeft(2, '0');
            string ty = txtEdYY.Text.Trim();
            string tm = txtEdMM.Text.Trim().PadLeft(2, '0');
            string td = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{fy}-{fm}-{fd} ~ {ty}-{tm}-{td}";
        }

        /// <summary>
        /// Only filters with a value are listed, joined by three spaces, and the scope adds its
        /// part at the end.
        /// </summary>
        private string BuildOptStr()
        {
            var opts = new List<string>();
            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            // The customer code is shown in parentheses only when a search has filled it.
            if (custNm.Length > 0) opts.Add(custCd.Length > 0 ? $"매입처:{custNm}({custCd})" : "매입처:" + custNm);

            string jpNm = (txtJpNm.Text ?? "").Trim();
            if (jpNm.Length > 0) opts.Add("상품:" + jpNm);

            // Department and delivery use the full combo text, code and name, as the user saw it.
            string buseTx = (cboBuseCd.Text ?? "").Trim();
            if (buseTx.Length > 0) opts.Add("영업부서:" + buseTx);

            string carTx = (cboCarCd.Text ?? "").Trim();
            if (carTx.Length > 0) opts.Add("배송부서:" + carTx);

            string orgb = (cboOrGb.Text ?? "").Trim();
            if (orgb.Length > 0) opts.Add("주문:" + orgb);

            string vatGb = (cboVatGb.Text ?? "").Trim();
            if (vatGb.Length > 0) opts.Add("세:" + vatGb);
            return Scope.AppendTo(string.Join("   ", opts));
        }

        private void btnStPick_Click(object sender, EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);

        private void btnEdPick_Click(object sender, EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
        private void btnSearch_Click(object s, EventArgs e) => ProSearch();
        private void btnPrint_Click(object s, EventArgs e)  => DoPrint();
        private void btnExcel_Click(object s, EventArgs e)  => DoExcel();
        /// <summary>
        /// F12 appears on this button's label, but ProcessCmdKey has no F12 case, so only the click
        /// opens the dialog.
        /// </summary>
        private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, EventArgs e)  => this.Close();

        private void DoPrint()
        {
            // With user-added rows turned off, a count of zero means no search has filled the
            // grid, or the last one found nothing or failed.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
            // The on-screen grid is passed as it is, so the report holds exactly the displayed
            // rows, the totals row included.
            GridReportHelper.PrintSale042Report(
                this,
                dgv,
                null,
                "상품매입매출집계",
                BuildPeriodStr(),
                BuildOptStr());
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
            // Same input as DoPrint, sent to the Excel export instead of the printer.
            GridReportHelper.ExcelExportSale042(
                this,
                dgv,
                null,
                "상품매입매출집계",
                BuildPeriodStr(),
                BuildOptStr());
        }

        /// <summary>
        /// Moves focus along a fixed order of text boxes when Enter is pressed, selecting the next
        /// box's text.
        /// </summary>
        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The name boxes are in this list only as targets. Their own Enter key goes to their
            // search handlers, not here.
            TextBox[] seq = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                              txtCustNm, txtCustCd, txtJpNm, txtJpCd };
            for (int i = 0; i < seq.Length; i++)
            {
                if (s == seq[i])
                {
                    // Enter in either code box runs the search first. The customer code box then
                    // moves on to the product name box.
                    if (s == txtCustCd || s == txtJpCd)
                        ProSearch();
                    // The product code box is last, so after its search focus stays where it is.
                    if (i + 1 < seq.Length)
                    {
                        seq[i + 1].Focus();
                        seq[i + 1].SelectAll();
                    }
                    break;
                }
            }
        }

        private void txt_Enter(object s, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke, so it runs after the focus change ends. That
            // keeps a mouse click from clearing the selection at once.
            if (s is TextBox tb)
                _ = this.BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // =====================================================================
        // 레지스트리 설정 저장/복원
        // =====================================================================

        private void SaveSettings()
        {
            // Registry errors are ignored, so a failed save never disturbs resizing or closing.
            try
            {
                // CreateSubKey opens the key, or creates it on the first save.
                using (Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT",   this.Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP",    this.Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH",  this.Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // On first use there is no key, so the form keeps its designer size of 1400 by
                    // 800.
                    if (key == null) return;
                    // A missing value falls back to 60, 60, 1300 or 800. Width and height are
                    // raised to the MinimumSize of 1300 by 700 set in InitializeComponent_Impl, so
                    // a saved 1000 wide opens at 1300.
                    this.SetBounds(
                        Convert.ToInt32(key.GetValue("FORM_LEFT",   60)),
                        Convert.ToInt32(key.GetValue("FORM_TOP",    60)),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH",  1300)), this.MinimumSize.Width),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800)),  this.MinimumSize.Height));
                }
            }
            catch { }
        }

        // -------------------------------------------------------------------
        // 디자이너 코드
        // -------------------------------------------------------------------
        private void InitializeComponent_Impl()
        {
            this.tsMain      = new System.Windows.Forms.ToolStrip();
            this.btnSearch   = new System.Windows.Forms.ToolStripButton();
            this.btnPrint    = new System.Windows.Forms.ToolStripButton();
            this.btnExcel    = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose    = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch   = new System.Windows.Forms.Panel();
            this.txtStYY=new System.Windows.Forms.TextBox(); this.txtStMM=new System.Windows.Forms.TextBox(); this.txtStDD=new System.Windows.Forms.TextBox();
            this.txtEdYY=new System.Windows.Forms.TextBox(); this.txtEdMM=new System.Windows.Forms.TextBox(); this.txtEdDD=new System.Windows.Forms.TextBox();
            this.btnStPick = new System.Windows.Forms.Button();
            this.btnEdPick = new System.Windows.Forms.Button();
            this.cboBuseCd  = new System.Windows.Forms.ComboBox(); this.cboCarCd   = new System.Windows.Forms.ComboBox(); this.cboOrGb = new System.Windows.Forms.ComboBox();
            this.cboVatGb   = new System.Windows.Forms.ComboBox();
            this.txtCustNm  = new System.Windows.Forms.TextBox();   this.txtCustCd  = new System.Windows.Forms.TextBox();
            this.btnPickCust= new System.Windows.Forms.Button();
            this.txtJpNm    = new System.Windows.Forms.TextBox();   this.txtJpCd    = new System.Windows.Forms.TextBox();
            this.btnPickJp  = new System.Windows.Forms.Button();
            this.dgv        = new System.Windows.Forms.DataGridView();
            this.stBar      = new System.Windows.Forms.StatusStrip();
            this.lblStatus  = new System.Windows.Forms.ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click     += btnSearch_Click;
            // Handlers are attached before layout. Each date box gets Enter navigation and
            // select-on-focus.
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            foreach (TextBox t in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                t.KeyDown += ymd_KeyDown;
                t.Enter   += txt_Enter;
            }
            btnStPick.Click += btnStPick_Click;
            btnEdPick.Click += btnEdPick_Click;
            // The name boxes use their own KeyDown for searching, and TextChanged so that editing
            // clears the code.
            txtCustNm.KeyDown     += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter       += txt_Enter;
            txtCustCd.KeyDown     += ymd_KeyDown;
            txtCustCd.Enter       += txt_Enter;
            btnPickCust.Click     += btnPickCust_Click;
            txtJpNm.KeyDown       += txtJpNm_KeyDown;
            txtJpNm.TextChanged   += txtJpNm_TextChanged;
            txtJpNm.Enter         += txt_Enter;
            txtJpCd.KeyDown       += ymd_KeyDown;
            txtJpCd.Enter         += txt_Enter;
            btnPickJp.Click       += btnPickJp_Click;

            this.SuspendLayout();

            this.Text              = "상품매입매출집계";
            this.Tag               = "FRMSALE042";
            this.BackColor         = Color.FromArgb(240, 242, 248);
            // KeyPreview lets ProcessCmdKey see F6, F9, F10 and Escape before the focused control.
            this.AutoScaleMode     = AutoScaleMode.None;
            this.MinimumSize       = new Size(1300, 700);
            this.KeyPreview        = true;
            this.Size              = new Size(1400, 800);

            tsMain.BackColor    = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            tsMain.Renderer     = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,  "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,  "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80,90,120));
            SetTsBtn(btnClose,  "종료(ESC)", Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // [1행, y=23] 매출기간
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);

            // [1행, y=23] 영업부서 / 배송부서
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            // DropDownList allows only listed items, so GetBuseCd normally finds its text in the
            // map.
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328,1, 23, cboBuseCd, 134);
            cboCarCd.DropDownStyle  = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462,1, 23, cboCarCd,  134);

            // [2행, y=49] 매입처 / 상품
            SaleReportHelper.PlaceCustInline(pnlSearch, "매입처",
                0, 49, 71, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품",
                260, 49, 71, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);

            // [1행, y=23] 주문구분 / 과세
            cboOrGb.DropDownStyle  = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596,1, 23, cboOrGb,  134);
            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세",    730,1, 23, cboVatGb, 70);

            // Grid style is set before the columns are added, so every column is built on the
            // configured grid.
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // ★ 구 FRMSALE042: 품번/품명/규격/매입수량/매출수량/재고 (6개)
            dgv.Columns.Add(NewCol("품번", 90,  ContentAlignment.MiddleLeft));
            // Widths are fixed, because ConfigGrid turns column auto-size off.
            dgv.Columns.Add(NewCol("품명", 320, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("매입수량", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출수량", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("재고", 120, ContentAlignment.MiddleRight));
            // 셀이 헤더 배경을 상속하지 않도록 명시
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic sort mode means a header click does not reorder rows by itself, so the
            // totals row stays at the bottom.
            foreach (DataGridViewColumn _c in dgv.Columns)
                _c.SortMode = DataGridViewColumnSortMode.Programmatic;

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Controls added later dock first. The status bar, toolbar and panel claim their
            // edges, and the Fill grid takes the space left over.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // ★ 일자 3칸 입력 - 자릿수 채우면 자동 이동 + 숫자만 + Enter
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout is held off until all controls and docking are set, then worked out once.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Applies a read-only, single full-row selection style with dark headers and alternating
        /// row shading.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor              = Color.White;
            g.BorderStyle                  = BorderStyle.None;
            g.RowHeadersVisible            = false;
            // With no new-row placeholder, Rows.Count counts only added rows. DoPrint and DoExcel
            // rely on this for their empty check.
            g.AllowUserToAddRows           = false;
            g.AllowUserToDeleteRows        = false;
            g.SelectionMode                = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect                  = false;
            g.ReadOnly                     = true;
            g.Font                         = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor                    = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode          = DataGridViewAutoSizeColumnsMode.None;
            // Header visual styles must be off for the header BackColor below to take effect.
            g.EnableHeadersVisualStyles    = false;
            g.ColumnHeadersHeight          = 28;
            g.RowTemplate.Height           = 28;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Builds a text column with the given header and width. Only MiddleCenter and MiddleRight
        /// carry over; any other alignment becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  a = DataGridViewContentAlignment.MiddleRight;  break;
            }
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.HeaderText            = text;
            c.Width                 = width;
            c.DefaultCellStyle      = new DataGridViewCellStyle
            {
                Alignment = a,
                ForeColor = Color.Black,
            };
            return c;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text               = txt;
            // AutoSize is turned off so the fixed 110 by 36 size applies to every toolbar button.
            btn.AutoSize           = false;
            btn.Size               = new Size(110, 36);
            btn.Font               = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor          = Color.White;
            btn.BackColor          = bg;
            btn.DisplayStyle       = ToolStripItemDisplayStyle.Text;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposes the container only during explicit disposal; the base always runs
                // through the finally.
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
        }

        /// <summary>
        /// Draws the toolbar with the flat colors from DarkColors.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Gradient begin, middle, end and border all use the tsMain background color, so the
            /// toolbar is drawn as one flat color with no visible border.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
        }
    }
}
