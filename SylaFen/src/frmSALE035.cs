/*
 * Builds a sales summary screen that totals sold products by unit price over a date range, with
 * optional filters for sales department, delivery department, order type, tax type, customer and
 * product. On load the form restores its saved bounds, fills the filter combos from the WJ010 code
 * table and sets the period from the first of this month to today. ProSearch turns the inputs into
 * a LedgerQuery, narrows it through the user's SalesScope, and fetches rows either from the API
 * client or from the local sales service. It then fills the grid with a bold total row and feeds
 * the taxable and tax-free split into the summary panel. Print and Excel read the grid together
 * with period and filter captions, a double-click passes the product and period to a frmSALE007
 * window, and the form's bounds are written to the current user's registry when it is resized or
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using Microsoft.Win32;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSALE035 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that SaveSettings writes to and RestoreSettings
        /// reads from; it holds the four FORM_* DWORD values for this form's bounds.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE035";
        /// <summary>
        /// Set only once the form is first shown, so that resize events raised while
        /// RestoreSettings and layout run during load do not save interim bounds over the stored
        /// ones.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Summary box in the search panel, filled per row during ProSearch with amounts keyed by
        /// sales type and 과세/면세. Every call goes through ?. so a null panel just skips the summary.
        /// </summary>
        private SaleSumPanel _sum;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnExcel;
        private System.Windows.Forms.ToolStripButton btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtStYY;
        private System.Windows.Forms.TextBox txtStMM;
        private System.Windows.Forms.TextBox txtStDD;
        private System.Windows.Forms.TextBox txtEdYY;
        private System.Windows.Forms.TextBox txtEdMM;
        private System.Windows.Forms.TextBox txtEdDD;
        private System.Windows.Forms.Button btnStPick;
        private System.Windows.Forms.Button btnEdPick;
        private System.Windows.Forms.ComboBox cboBuseCd;
        private System.Windows.Forms.ComboBox cboCarCd;
        private System.Windows.Forms.ComboBox cboOrGb;
        private System.Windows.Forms.ComboBox cboVatGb;
        private System.Windows.Forms.TextBox txtCustNm;
        private System.Windows.Forms.TextBox txtCustCd;
        private System.Windows.Forms.Button btnPickCust;
        private System.Windows.Forms.TextBox txtJpNm;
        private System.Windows.Forms.TextBox txtJpCd;
        private System.Windows.Forms.Button btnPickJp;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Per-user scope made once per form; ProSearch applies it to each query, BuildOptStr adds
        /// its text to the print caption, and the layout code passes it to the department-hiding
        /// helper.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();

        // 부서/운송 콤보 표시값('코드 이름') → 코드 매핑
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        /// <summary>
        /// InitializeComponent is empty, so the controls are actually built in
        /// InitializeComponent_Impl, before the lifecycle handlers are hooked up.
        /// </summary>
        public frmSALE035()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the combos and dates are filled; MinimumSize has already
            // been set in InitializeComponent_Impl, so the clamp in RestoreSettings works.
            RestoreSettings();   // 폼 위치/크기 복원
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on Form_Resize may save bounds; focus starts in the customer name box so
            // the user can type a search right away.
            _formShown = true;
            this.txtCustNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports a position and size that are not its normal bounds, so
            // nothing is saved in that state.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            // Tells the MDI main window to drop the menu tab with this form's tag; when the form
            // has no frmMain parent this is skipped.
            if (this.MdiParent is frmMain frmMain) frmMain.RemoveMenuTab("FRMSALE035");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Skips both the resizes fired before the first Shown and those from minimizing, so
            // only real user-sized bounds reach the registry.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // F6=조회, F9=인쇄, F10=엑셀, ESC=닫기
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused control sees the key, so the shortcuts work from any text
            // box or the grid; returning true consumes the key.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    // F9 and F10 go to the same helpers as the Print and Excel buttons, with the
                    // same title and captions built from the current inputs.
                    GridReportHelper.PrintSale035Report(this, this.dgv, null, "매출상품집계(단가별)", BuildPeriodStr(), BuildOptStr());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExportSale035(this, this.dgv, null, "매출상품집계(단가별)", BuildPeriodStr(), BuildOptStr());
                    return true;
                case Keys.Escape:
                    this.Close();
                    return true;
            }
            // Every other key keeps its normal handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDateInputs()
        {
            DateTime today = DateTime.Now;
            // The start date is the first day of the current month and the end date is today, each
            // split into year, two-digit month and two-digit day boxes.
            DateTime start = new DateTime(today.Year, today.Month, 1);
            this.txtStYY.Text = start.ToString("yyyy");
            this.txtStMM.Text = start.ToString("MM");
            this.txtStDD.Text = "01";
            this.txtEdYY.Text = today.ToString("yyyy");
            this.txtEdMM.Text = today.ToString("MM");
            this.txtEdDD.Text = today.ToString("dd");
        }

        /// <summary>
        /// Each combo starts with a blank entry that means no filter. The blank entries are added
        /// before the query block, so SelectedIndex = 0 below still works if the database read
        /// fails.
        /// </summary>
        private void LoadCombos()
        {
            // 영업부서 = "XXX 부서명" (WJ010 구분 P)
            cboBuseCd.Items.Clear(); _buseMap.Clear(); cboBuseCd.Items.Add("");
            // Maps the blank display text to an empty code, so GetBuseCd returns "" for it without
            // reaching the space-split fallback.
            _buseMap.Add("", "");

            // 배송부서 = "XXX 운송회사명" (WJ010 구분 C)
            cboCarCd.Items.Clear(); _carMap.Clear(); cboCarCd.Items.Add("");
            _carMap.Add("", "");

            // 주문구분 (WJ010 구분 O)
            cboOrGb.Items.Clear(); cboOrGb.Items.Add("");
            // All three lookups share one connection. Any exception is logged, and the combos keep
            // whatever items were added before the failure.
            try
            {
                using var cn = DbHelper.GetMainConnection();
                foreach (var r in cn.Query<(string code_010, string name_010)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                {
                    // Display text is the code and name joined by a space. Trim keeps a blank name
                    // from leaving a trailing space, so the text is then just the code and still
                    // maps back to it.
                    string full = (r.code_010 + " " + r.name_010).Trim();
                    cboBuseCd.Items.Add(full);
                    // When two rows give the same display text, the map keeps the first row's
                    // code, although both texts are added to the list.
                    if (!_buseMap.ContainsKey(full)) _buseMap.Add(full, r.code_010);
                }
                foreach (var r in cn.Query<(string code_010, string name_010)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                {
                    string full = (r.code_010 + " " + r.name_010).Trim();
                    cboCarCd.Items.Add(full);
                    if (!_carMap.ContainsKey(full)) _carMap.Add(full, r.code_010);
                }
                // Only names are loaded for order type, with no code map, so ProSearch sends the
                // selected name itself as the Orgb filter.
                foreach (string r in cn.Query<string>(
                    "SELECT name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboOrGb.Items.Add(r);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE035.LoadCombos", ex); }

            // 세 구분 = 과세 / 면세 (고정)
            cboVatGb.Items.Clear();
            // Fixed choices; ProSearch sends the chosen text as VatGb, and the blank entry means
            // no tax filter.
            cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });

            // Index 0 is the blank entry in each combo, so a fresh form filters on nothing but the
            // period.
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
            cboOrGb.SelectedIndex = 0;
            cboVatGb.SelectedIndex = 0;
        }

        /// <summary>
        /// Turns the department combo text into a code. It first looks the text up in _buseMap;
        /// when the text is not there it takes everything before the first space, so "A01 Sales"
        /// gives "A01". If the text has no space, the whole text is returned.
        /// </summary>
        private string GetBuseCd()
        {
            string v = (cboBuseCd.Text ?? "").Trim();
            if (v.Length == 0) return "";
            if (_buseMap.TryGetValue(v, out string code)) return code;
            int sp = v.IndexOf(' ');
            return sp > 0 ? v.Substring(0, sp) : v;
        }

        /// <summary>
        /// Same lookup and fallback as GetBuseCd, using the delivery combo and _carMap.
        /// </summary>
        private string GetCarCd()
        {
            string v = (cboCarCd.Text ?? "").Trim();
            if (v.Length == 0) return "";
            if (_carMap.TryGetValue(v, out string code)) return code;
            int sp = v.IndexOf(' ');
            return sp > 0 ? v.Substring(0, sp) : v;
        }

        // 매출처 검색
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is swallowed so the text box does not beep or pass the key on, and it runs the
            // customer lookup instead of the focus-chain handler.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoCustSearch(); return; }
            // F1 also opens the lookup; Handled stops further processing of the key.
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the chosen customer code, so a changed name never
            // filters by an old code.
            txtCustCd.Text = "";
        }
        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        /// <summary>
        /// A blank name does not open a search, it only returns focus to the box. The picked name
        /// is written before the code, because writing the name fires txtCustNm_TextChanged, which
        /// clears the code; setting the code after that keeps it.
        /// </summary>
        private void DoCustSearch()
        {
            string key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                // The search is limited by the scope's Sacd value.
                var rst = CustSearchHelper.Search(key, "매출처", "", this, null, Scope.Sacd);
                // A null result leaves both boxes as they are.
                if (rst == null) return;
                txtCustNm.Text = rst.Sangho;
                txtCustCd.Text = rst.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE035.DoCustSearch", ex); }
        }

        // 제품명 검색
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(); return; }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
        }
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the chosen product code, so a changed name never
            // filters by an old product.
            txtJpCd.Text = "";
        }
        private void btnPickJp_Click(object sender, EventArgs e) => DoJepumSearch();

        /// <summary>
        /// Works like DoCustSearch for products: the name is set first because its TextChanged
        /// handler clears txtJpCd, and the code is set after it.
        /// </summary>
        private void DoJepumSearch()
        {
            string key = (txtJpNm.Text ?? "").Trim();
            if (key.Length == 0) { txtJpNm.Focus(); return; }
            try
            {
                var rst = JepumSearchHelper.Search(key, "", "", "", "", "", this);
                if (rst == null) return;
                txtJpNm.Text = rst.JpNm;
                txtJpCd.Text = rst.JpCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE035.DoJepumSearch", ex); }
        }

        // ================================================================
        // 조회
        // ================================================================
        private void ProSearch()
        {
            // The day, month and year boxes are joined and padded to eight characters, month and
            // day first zero-padded to two digits. Example: "2026"+"4"+"30" gives "20260430".
            string stDate = (this.txtStYY.Text.Trim() + this.txtStMM.Text.Trim().PadLeft(2, '0') + this.txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Built the same way as stDate. Both are passed as plain eight-character strings and
            // are not checked as real dates here.
            string edDate = (this.txtEdYY.Text.Trim() + this.txtEdMM.Text.Trim().PadLeft(2, '0') + this.txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string buse   = GetBuseCd();
            string car    = GetCarCd();
            // Order type and tax type are taken as their display text, while the two departments
            // go through the code maps.
            string orGb   = (this.cboOrGb.Text ?? "").Trim();
            string vatGb  = (this.cboVatGb.Text ?? "").Trim();
            string custCd = (this.txtCustCd.Text ?? "").Trim();
            string jpCd   = (this.txtJpCd.Text ?? "").Trim();
            string saup   = AppGlobals.SaupCd;

            try
            {
                // The grid and the summary panel are cleared before the query runs, so an empty or
                // failed search leaves them blank rather than showing old results.
                Cursor = Cursors.WaitCursor;
                this.dgv.SuspendLayout();
                this.dgv.Rows.Clear();
                _sum?.Clear();

                // Every optional filter left blank is sent as null rather than an empty string, so
                // the query gets only the filters the user actually set.
                var q = new Core.Models.LedgerQuery
                {
                    Saup = saup,
                    StartYmd = stDate,
                    EndYmd = edDate,
                    Buse = buse.Length > 0 ? buse : null,
                    Car = car.Length > 0 ? car : null,
                    Orgb = orGb.Length > 0 ? orGb : null,
                    VatGb = vatGb.Length > 0 ? vatGb : null,
                    CustCd = custCd.Length > 0 ? custCd : null,
                    JpCd = jpCd.Length > 0 ? jpCd : null
                };
                // If the scope check returns false the search stops here; finally still restores
                // the cursor and the grid layout.
                if (!Scope.Apply(q, this, Text)) return;
                IReadOnlyList<Core.Models.SaleProductSummaryByPriceRow> rows;
                // With an API login and no Sacd on the scope, the rows come from the API client,
                // whose async call is waited on synchronously on the UI thread; otherwise they
                // come from the sales service over the local repository.
                if (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd)
                    rows = QuatafenApiClient.Instance.GetSaleProductSummaryByPriceAsync(q).GetAwaiter().GetResult();
                else
                    rows = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetProductSummaryByPrice(q);
                            // With no rows, the status bar and a message box say so, and the grid
                            // stays empty without a total row.
                            if (rows.Count == 0)
                            {
                                lblStatus.Text = "  조회 결과 없음";
                                MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }

                            decimal sumAmt = 0, sumVat = 0, sumHap = 0;
                            foreach (var r in rows)
                            {
                                // 총수량 / 박스당수 → 박스수 + 낱개수
                                decimal totQty = r.totqty_120 ?? 0;
                                // Units per box, with null or zero treated as 1 so the division
                                // below can't fail. With 1 every unit counts as a box and the
                                // piece column comes out blank.
                                decimal boxCnt = r.cnt_020 ?? 1m; if (boxCnt == 0) boxCnt = 1m;
                                // Example: 25 units at 12 per box gives Floor(25/12) = 2 boxes and
                                // 25 - 2*12 = 1 loose piece.
                                decimal boxNo  = Math.Floor(totQty / boxCnt);
                                decimal pcsQty = totQty - boxNo * boxCnt;
                                string gb = (r.gubun_120 ?? "").Trim();
                                // The sales type column stays blank for ordinary 매출 rows and for
                                // blank types, so only other types stand out in the grid.
                                string gbDisp = string.IsNullOrEmpty(gb) || gb == "매출" ? "" : gb;

                                // Cell order must match the columns added in
                                // InitializeComponent_Impl; dgv_CellDoubleClick reads the product
                                // code and name from cells 0 and 1 by position.
                                dgv.Rows.Add(
                                    (r.jpcd_120 ?? "").Trim(),
                                    (r.jpnm_020 ?? "").Trim(),
                                    (r.unit_020 ?? "").Trim(),
                                    (r.danwi_020 ?? "").Trim(),
                                    FmtN(boxNo != 0 ? boxNo : (decimal?)null),
                                    FmtN(pcsQty != 0 ? pcsQty : (decimal?)null),
                                    FmtN(totQty),
                                    FmtN(r.slboxga_120),
                                    FmtN(r.sleaga_120),
                                    FmtN(r.amt_120),
                                    FmtN(r.vat_120),
                                    FmtN(r.hap_120),
                                    gbDisp   // 구분
                                );
                                // Null amounts count as zero in the grand totals shown on the
                                // total row.
                                sumAmt += r.amt_120 ?? 0;
                                sumVat += r.vat_120 ?? 0;
                                sumHap += r.hap_120 ?? 0;

                                // 과세/면세 분리 집계
                                decimal msAmt = r.hapms_120 ?? 0;
                                // Splits each row's total into tax-free and taxable parts for the
                                // summary panel, keyed by the raw sales type. Example: hap 11,000
                                // with hapms 5,000 adds 5,000 as 면세 and 6,000 as 과세.
                                _sum?.Add(r.gubun_120, "면세", msAmt);
                                _sum?.Add(r.gubun_120, "과세", (r.hap_120 ?? 0) - msAmt);
                            }

                // 합계 행
                int rIdx = this.dgv.Rows.Add("", "", "", "", "", "", "", "", "", FmtN(sumAmt), FmtN(sumVat), FmtN(sumHap), "합계");
                // The total row is added last and styled on its own; it has a blank product code,
                // so a double-click on it does nothing.
                var s = this.dgv.Rows[rIdx].DefaultCellStyle;
                s.BackColor = System.Drawing.Color.FromArgb(255, 245, 220);
                s.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
                s.ForeColor = System.Drawing.Color.Black;

                // The panel is shown only after every row has been added to it.
                _sum?.Show();
                // The count leaves out the total row.
                lblStatus.Text = $"  조회 완료 — 단가그룹 {this.dgv.Rows.Count - 1:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE035.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on every path, including the early returns for scope and empty results.
                this.dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Both overloads blank out zero and null values. With format #,##0.## a value of 1234.5
        /// shows as 1,234.5 and 1234 shows as 1,234.
        /// </summary>
        private static string FmtN(decimal? v) => v.HasValue && v.Value != 0 ? v.Value.ToString("#,##0.##") : "";
        private static string FmtN(decimal v) => v != 0 ? v.ToString("#,##0.##") : "";

        // 날짜 표시 문자열 생성 (2026-01-01 ~ 2026-04-30 형식)
        private string BuildPeriodStr()
        {
            // Pads month and day like ProSearch but joins the parts with dashes for the report
            // caption, so a month of "4" shows as "04".
            string sy = this.txtStYY.Text.Trim();
            string sm = this.txtStMM.Text.Trim().PadLeft(2, '0');
            string sd = this.txtStDD.Text.Trim().PadLeft(2, '0');
            string ey = this.txtEdYY.Text.Trim();
            string em = this.txtEdMM.Text.Trim().PadLeft(2, '0');
            string ed = this.txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{sy}-{sm}-{sd} ~ {ey}-{em}-{ed}";
        }

        // 조건 문자열 생성 (선택된 필터 항목만 표시)
        private string BuildOptStr()
        {
            var parts = new System.Collections.Generic.List<string>();

            string custNm = (this.txtCustNm.Text ?? "").Trim();
            string custCd = (this.txtCustCd.Text ?? "").Trim();
            string jpNm   = (this.txtJpNm.Text   ?? "").Trim();
            string buse   = (this.cboBuseCd.Text  ?? "").Trim();
            string car    = (this.cboCarCd.Text   ?? "").Trim();
            string orGb   = (this.cboOrGb.Text    ?? "").Trim();
            string vatGb  = (this.cboVatGb.Text   ?? "").Trim();

            // The customer code is shown in brackets only when a lookup has filled it in. If the
            // name was typed but never looked up, only the name appears.
            if (custNm.Length > 0) parts.Add(custCd.Length > 0 ? $"매출처 : {custNm} ({custCd})" : "매출처 : " + custNm);
            if (jpNm.Length > 0)   parts.Add("상품 : " + jpNm);
            if (buse.Length > 0)   parts.Add("영업부서:" + buse);
            if (car.Length > 0)    parts.Add("배송부서:" + car);
            if (orGb.Length > 0)   parts.Add("주문:" + orGb);
            if (vatGb.Length > 0)  parts.Add("세:" + vatGb);

            return Scope.AppendTo(string.Join("   ", parts));
        }

        // 더블클릭 → frmSALE007 열어 해당 상품·기간으로 조회
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Guards against header clicks, which come with a row index of -1.
            if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
            string jpCd  = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(dgv.Rows[e.RowIndex].Cells[0].Value ?? "").Trim();
            string jpNm  = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(dgv.Rows[e.RowIndex].Cells[1].Value ?? "").Trim();
            // An empty code means the total row or a row without a product, so nothing opens.
            if (jpCd.Length == 0) return;
            // The period is built from the date boxes as they are now, in the same eight-character
            // form as in ProSearch.
            string st = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string ed = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            var main = this.MdiParent as frmMain;
            if (main == null) return;
            frmSALE007 f7 = null;
            // If a frmSALE007 child is already open it is reused, so repeated double-clicks do not
            // stack up windows.
            foreach (System.Windows.Forms.Form f in main.MdiChildren) if (f is frmSALE007 x) { f7 = x; break; }
            // A new window gets the frmSALE007 tag and is shown before it is preloaded.
            if (f7 == null) { f7 = new frmSALE007(); f7.MdiParent = main; f7.Tag = "FRMSALE007"; f7.Show(); }
            // The last two filter arguments are passed as empty strings.
            f7.PreloadAndSearch(jpCd, jpNm, st, ed, "", "");
            f7.Activate();
        }

        // 툴바 버튼 클릭
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintSale035Report(this, dgv, null, "매출상품집계(단가별)", BuildPeriodStr(), BuildOptStr());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportSale035(this, dgv, null, "매출상품집계(단가별)", BuildPeriodStr(), BuildOptStr());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => this.Close();
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is swallowed for every box wired to this handler, even if the sender is not
            // found in the chain.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Order of the focus chain. The two name boxes are in it only as focus targets; they
            // have their own KeyDown handlers and never reach this one.
            TextBox[] chain = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
            for (int i = 0; i < chain.Length; i++)
            {
                if (ReferenceEquals(sender, chain[i]))
                {
                    // Enter in either code box runs the search and then moves focus on. From
                    // txtJpCd, the last box, focus does not move.
                    if (ReferenceEquals(sender, txtJpCd) || ReferenceEquals(sender, txtCustCd))
                        ProSearch();
                    if (i + 1 < chain.Length) { chain[i + 1].Focus(); chain[i + 1].SelectAll(); }
                    return;
                }
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is deferred with BeginInvoke so it runs after the current focus handling
            // is done and the selection is not lost.
            if (sender is TextBox tb)
                BeginInvoke((Action)(() => tb.SelectAll()));
        }

        /// <summary>폼 위치/크기 저장 — HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmSALE035</summary>
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if it is missing. Any registry error
                // is swallowed, so a failed save never interrupts resizing or closing.
                using (var k = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    // Position and size are stored as DWORDs; RestoreSettings reads them back with
                    // the same names.
                    k.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>폼 위치/크기 복원</summary>
        private void RestoreSettings()
        {
            try
            {
                using (var k = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // With no saved key the form keeps the size set at build time and its default
                    // position.
                    if (k == null) return;
                    // Each missing value falls back to its own default: 1500 by 800 at 60, 60.
                    int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1500));
                    int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
                    int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_LEFT", 60));
                    int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_TOP", 60));
                    // Width and height are raised to at least MinimumSize (1400 by 700), while the
                    // position is used as stored.
                    SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates every control, hooks their events, lays out the toolbar, search panel, status
        /// bar and grid, and adds them to the form. The constructor runs it before any Load
        /// handling.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtStYY = new System.Windows.Forms.TextBox();
            this.txtStMM = new System.Windows.Forms.TextBox();
            this.txtStDD = new System.Windows.Forms.TextBox();
            this.txtEdYY = new System.Windows.Forms.TextBox();
            this.txtEdMM = new System.Windows.Forms.TextBox();
            this.txtEdDD = new System.Windows.Forms.TextBox();
            this.btnStPick = new System.Windows.Forms.Button();
            this.btnEdPick = new System.Windows.Forms.Button();
            this.cboBuseCd = new System.Windows.Forms.ComboBox();
            this.cboCarCd = new System.Windows.Forms.ComboBox();
            this.cboOrGb = new System.Windows.Forms.ComboBox();
            this.cboVatGb = new System.Windows.Forms.ComboBox();
            this.txtCustNm = new System.Windows.Forms.TextBox();
            this.txtCustCd = new System.Windows.Forms.TextBox();
            this.btnPickCust = new System.Windows.Forms.Button();
            this.txtJpNm = new System.Windows.Forms.TextBox();
            this.txtJpCd = new System.Windows.Forms.TextBox();
            this.btnPickJp = new System.Windows.Forms.Button();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            // --- 이벤트 연결 ---
            this.btnSearch.Click += btnSearch_Click;
            this.btnPrint.Click += btnPrint_Click;
            this.btnExcel.Click += btnExcel_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click += btnClose_Click;
            // The date boxes and the two code boxes share the Enter-to-next-box handler and
            // select-all-on-focus. The name boxes get their own search handlers below.
            foreach (TextBox tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustCd, txtJpCd })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            // Each name box has three handlers: Enter or F1 searches, any edit clears the matching
            // code, and focus selects all text.
            this.txtCustNm.KeyDown += txtCustNm_KeyDown;
            this.txtCustNm.TextChanged += txtCustNm_TextChanged;
            this.txtCustNm.Enter += txt_Enter;
            this.btnPickCust.Click += btnPickCust_Click;
            this.txtJpNm.KeyDown += txtJpNm_KeyDown;
            this.txtJpNm.TextChanged += txtJpNm_TextChanged;
            this.txtJpNm.Enter += txt_Enter;
            this.btnPickJp.Click += btnPickJp_Click;

            this.SuspendLayout();

            // --- Form ---
            this.Text = "매출상품집계(단가별)";
            this.Tag = "FRMSALE035";
            this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            // This minimum is also the lower limit RestoreSettings applies to saved sizes.
            this.MinimumSize = new System.Drawing.Size(1400, 700);
            this.KeyPreview = true;
            this.Size = new System.Drawing.Size(1500, 800);

            // --- 툴바 ---
            this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.Renderer = new DarkRenderer();

            this.SetTsBtn(this.btnSearch,    "조회(F6)", System.Drawing.Color.FromArgb(0, 100, 180));
            this.SetTsBtn(this.btnPrint,     "인쇄(F9)", System.Drawing.Color.FromArgb(80, 90, 120));
            this.SetTsBtn(this.btnExcel,     "엑셀(F10)", System.Drawing.Color.FromArgb(0, 130, 80));
            this.SetTsBtn(this.btnPrintSetup,"설정(F12)", System.Drawing.Color.FromArgb(80, 90, 120));
            this.SetTsBtn(this.btnClose,     "종료(ESC)", System.Drawing.Color.FromArgb(180, 60, 60));

            // Separators split the toolbar into search, print and export, and close.
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.btnSearch,
                new System.Windows.Forms.ToolStripSeparator(),
                this.btnPrint, this.btnPrintSetup, this.btnExcel,
                new System.Windows.Forms.ToolStripSeparator(),
                this.btnClose
            });

            // --- 검색패널 ---
            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSearch.Height = 96;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 매출기간: 시작일자 ~ 종료일자
            SaleReportHelper.PlaceDateRangeInline(this.pnlSearch, "매출기간", 0, 1, 23,
                this.txtStYY, this.txtStMM, this.txtStDD, this.txtEdYY, this.txtEdMM, this.txtEdDD,
                this.btnStPick, this.btnEdPick);

            // 영업부서/배송부서
            this.cboBuseCd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(this.pnlSearch, "영업부서", 328, 1, 23, this.cboBuseCd, 134);
            this.cboCarCd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(this.pnlSearch, "배송부서", 462, 1, 23, this.cboCarCd, 134);
            // The helper receives the scope as a lambda rather than its current value, together
            // with the panel and both department combos.
            SaleReportHelper.HideDeptInline(this, () => Scope, this.pnlSearch,
                this.cboBuseCd, this.cboCarCd);

            // 매출처 [코드][이름(검색창)][검색] + 상품 [코드][이름][검색]
            SaleReportHelper.PlaceCustInline(this.pnlSearch, "매출처", 0,  49, 71,
                this.txtCustNm, this.txtCustCd, this.btnPickCust, 200, 60, false);
            SaleReportHelper.PlaceCustInline(this.pnlSearch, "상품", 260, 49, 71,
                this.txtJpNm, this.txtJpCd, this.btnPickJp, 200, 60, false);

            // 우측 합계 박스 — 매출구분 × 과세/면세
            this._sum = SaleSumPanel.Place(this.pnlSearch, 800, 1, 23, 115);

            // 주문구분/세 구분
            this.cboOrGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // The tax combo is narrower than the other combos because it holds only three short
            // entries.
            SaleReportHelper.PlaceComboInline(this.pnlSearch, "주문구분", 596, 1, 23, this.cboOrGb, 134);
            this.cboVatGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(this.pnlSearch, "과세", 730, 1, 23, this.cboVatGb, 70);

            // --- 상태바 ---
            this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            // Spring lets the status label take up the free width of the strip.
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // --- DataGridView (Fill 잔여 영역, 2단 헤더) ---
            ConfigGrid(this.dgv);
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv.Columns.Add(NewCol("품번", 70,  System.Drawing.ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("품명", 240, System.Drawing.ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("규격", 80,  System.Drawing.ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("단위", 50,  System.Drawing.ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("박스수",   55, System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("낱개수",   55, System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("총수량", 65, System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("박스가",   75,  System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("낱개가",   75,  System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("공급가",   100,  System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("부가세",   90,  System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("금액",   110, System.Drawing.ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("구분",  55, System.Drawing.ContentAlignment.MiddleCenter));
            // Called after all columns exist, because it finds columns by header text and checks
            // their display order.
            ApplyQtyGroupHeader(this.dgv);
            // The unit column still gets a value in every row but is not shown; hiding it does not
            // change display indices, so the group header check still holds.
            this.dgv.Columns[3].Visible = false;     // 단위열 숨김
            this.dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            foreach (DataGridViewColumn c in this.dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.Programmatic;
            this.dgv.CellDoubleClick += dgv_CellDoubleClick;

            // --- Controls 추가 (z-order: Fill 첫 번째) ---
            this.Controls.Add(this.dgv);
            // WinForms docks controls in reverse of the order they were added, so the toolbar,
            // panel and status bar take their edges first and the grid, added first, fills what is
            // left.
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);

            // 날짜 입력 자동이동
            SylaFen.DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            // Each date is handled as a year, month, day triple for automatic moving between its
            // boxes.
            SylaFen.DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout was suspended during building and is performed once here.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = System.Drawing.Color.White;
            g.BorderStyle = System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            // Read-only, single full-row selection and no user add or delete rows; ProSearch is
            // the only thing that adds rows.
            g.ReadOnly = true;
            g.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            // Fill mode spreads the columns over the grid width, using the column widths given at
            // creation as relative weights.
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 28;

            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            h.ForeColor = System.Drawing.Color.White;
            h.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }

        /// <summary>박스수+낱개수+총수량 / 박스가+낱개가 상위 헤더 2단 (수량/단가)</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            try
            {
                // Column indices start at -1 and stay -1 when a header is not found, so Adj then
                // rejects that pair.
                int ib = -1, ie = -1, it = -1, idcga = -1, inanuga = -1;
                foreach (DataGridViewColumn col in g.Columns)
                {
                    string h = (col.HeaderText ?? "").Trim();
                    if (h == "박스수") ib = col.Index;
                    else if (h == "낱개수") ie = col.Index;
                    else if (h == "총수량") it = col.Index;
                    else if (h == "박스가") idcga = col.Index;
                    else if (h == "낱개가") inanuga = col.Index;
                }

                // Two columns can share a group header only if the second sits directly after the
                // first in display order.
                bool Adj(int a, int b) => a >= 0 && b >= 0 && g.Columns[b].DisplayIndex == g.Columns[a].DisplayIndex + 1;

                var groups = new System.Collections.Generic.List<(string, int[])>();
                var sub = new System.Collections.Generic.Dictionary<int, string>();

                // The quantity group has box and piece and includes the total column only when
                // that column directly follows them. With the columns added here, indices 4, 5 and
                // 6 form it.
                if (Adj(ib, ie))
                {
                    sub[ib] = "박스"; sub[ie] = "낱개";
                    if (Adj(ie, it)) { groups.Add(("수량", new[] { ib, ie, it })); sub[it] = "총수량"; }
                    else groups.Add(("수량", new[] { ib, ie }));
                }
                // The price group is box price and piece price, indices 7 and 8 here; both groups
                // take the sub-header texts from the sub map.
                if (Adj(idcga, inanuga))
                {
                    groups.Add(("단가", new[] { idcga, inanuga }));
                    sub[idcga] = "박스"; sub[inanuga] = "낱개";
                }

                // If neither pair is adjacent, no group header is attached. Any error is logged
                // and the grid keeps its one-row headers.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, sub);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE035.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped; every other alignment falls back to
            // MiddleLeft.
            DataGridViewContentAlignment ca = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case System.Drawing.ContentAlignment.MiddleCenter: ca = DataGridViewContentAlignment.MiddleCenter; break;
                case System.Drawing.ContentAlignment.MiddleRight:  ca = DataGridViewContentAlignment.MiddleRight;  break;
            }
            // The per-column style also sets black text, on top of the grid-wide default.
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = ca, ForeColor = System.Drawing.Color.Black }
            };
        }

        private void SetTsBtn(System.Windows.Forms.ToolStripButton btn, string txt, System.Drawing.Color bg)
        {
            btn.Text = txt;
            // AutoSize is turned off so the fixed 110 by 36 size below applies to every toolbar
            // button.
            btn.AutoSize = false;
            btn.Size = new System.Drawing.Size(110, 36);
            btn.Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            btn.ForeColor = System.Drawing.Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposes only the container field, and the base Dispose runs even if that
                // throws.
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
    }
}
