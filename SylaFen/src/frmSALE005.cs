using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSALE005 : global::System.Windows.Forms.Form
    {
        // ── frmSALE005: 일자별매출원장 ──────────────────────────────────
        private string REG_ROOT { get { return @"SOFTWARE\QUATAFEN\SETTINGS\" + this.GetType().Name; } }
        private bool _formShown = false;

        // ── Scope ─────────────────────────────────────────────────────
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        /// <summary>
        /// Virtual so derived forms can change which inputs the scope locks. It runs in Load after
        /// RestoreSettings and before the combos are filled.
        /// </summary>
        protected virtual void ApplyScope()
        {
            Scope.LockCustInputs(txtCustNm, txtCustCd, btnPickCust);
        }

        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        private SaleSumPanel _sum;

        // ── Controls ──
        private IContainer components;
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
        private ComboBox cboVatGb;
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmSALE005()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            base.Load += this.Form_Load;
            base.Shown += this.Form_Shown;
            base.FormClosed += this.Form_FormClosed;
            base.Resize += this.Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); ApplyScope(); LoadCombos(); InitDateInputs(); }
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtCustNm.Focus(); }
        /// <summary>
        /// Bounds are not saved while minimized, since Left/Top/Width/Height then describe the
        /// minimized window rather than the normal one.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this)); }
        /// <summary>
        /// _formShown keeps the SetBounds call in RestoreSettings, and layout during construction,
        /// from writing window bounds back before the form is visible.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintSale005Report(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay()); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale005(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay()); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void InitDateInputs()
        {
            var today = DateTime.Now;
            // The default period is the first of the current month through today.
            var monthFirst = new DateTime(today.Year, today.Month, 1);
            // 시작일 당월1일, 종료일 당일 기본값
            txtStYY.Text = monthFirst.ToString("yyyy");
            txtStMM.Text = monthFirst.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = today.ToString("yyyy");
            txtEdMM.Text = today.ToString("MM");
            txtEdDD.Text = today.ToString("dd");
        }

        private void LoadCombos()
        {
            // Each combo starts with a blank item mapped to "", so index 0 yields an empty code.
            cboBuseCd.Items.Clear(); _buseMap.Clear();
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");
            cboCarCd.Items.Clear(); _carMap.Clear();
            cboCarCd.Items.Add("");
            _carMap.Add("", "");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Display text is code plus name, trimmed, so a null name leaves just the
                    // code. A duplicate display text still adds a second combo item, but the map
                    // keeps the first code.
                    foreach (var row in conn.Query<(string code, string name)>(
                        "SELECT code_010, name_010 FROM WJ010  WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new { S = AppGlobals.SaupCd }))
                    {
                        string display = (row.code + " " + row.name).Trim();
                        cboBuseCd.Items.Add(display);
                        if (!_buseMap.ContainsKey(display)) _buseMap.Add(display, row.code);
                    }
                    foreach (var row in conn.Query<(string code, string name)>(
                        "SELECT code_010, name_010 FROM WJ010  WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010", new { S = AppGlobals.SaupCd }))
                    {
                        string display = (row.code + " " + row.name).Trim();
                        cboCarCd.Items.Add(display);
                        if (!_carMap.ContainsKey(display)) _carMap.Add(display, row.code);
                    }
                }
            }
            catch (Exception ex) { SylaFen.ErrorLogger.Log("frmSALE005.LoadCombos", ex); }

            // 세구분
            cboVatGb.Items.Clear();
            cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });

            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
            cboVatGb.SelectedIndex = 0;
        }

        private string GetBuseCd() => ComboCode(cboBuseCd, _buseMap);
        private string GetCarCd() => ComboCode(cboCarCd, _carMap);

        /// <summary>콤보에서 코드 추출. 미등록 텍스트(예: "100 본점")는 첫 토큰(코드)으로 폴백.</summary>
        private static string ComboCode(ComboBox cbo, Dictionary<string, string> map)
        {
            var text = (cbo.Text ?? "").Trim();
            if (text.Length == 0) return "";
            string code;
            if (map.TryGetValue(text, out code)) return code;
            int sp = text.IndexOf(' ');
            if (sp > 0) return text.Substring(0, sp);   // "100 본점" → "100"
            return text;
        }

        /// <summary>전달받은 code에 해당하는 콤보 항목 선택. 없으면 code를 텍스트로 직접 설정.</summary>
        private static void SelectComboByCode(ComboBox cbo, Dictionary<string, string> map, string code)
        {
            code = (code ?? "").Trim();
            // An empty code selects the blank first item, which means no filter.
            if (code.Length == 0) { if (cbo.Items.Count > 0) cbo.SelectedIndex = 0; return; }
            // 매핑(코드→표시문) 정확히 찾기
            foreach (var kv in map)
                if (string.Equals((kv.Value ?? "").Trim(), code, StringComparison.OrdinalIgnoreCase))
                {
                    int idx = cbo.Items.IndexOf(kv.Key);
                    if (idx >= 0) { cbo.SelectedIndex = idx; return; }
                }
            // 매핑에 없으면 매핑에 추가하고 표시문은 코드 자체
            if (!map.ContainsKey(code)) map.Add(code, code);
            int found = cbo.Items.IndexOf(code);
            if (found < 0) found = cbo.Items.Add(code);
            cbo.SelectedIndex = found;
        }
        // 해당 부서 조건으로 화면을 열고 재조회
        internal static void OpenForBuse(Form owner, string stY, string stM, string stD,
            string edY, string edM, string edD, string buseCd, string carCd)
        {
            // Does nothing unless the owner is an MDI child of frmMain. After the menu call, the
            // child whose Tag is "FRMSALE005" (set in InitializeComponent_Impl) is searched; only
            // the first match is used.
            if (!(owner?.MdiParent is frmMain main)) return;
            main.OpenMenuForm("FRMSALE005", "일자별매출원장");

            foreach (Form ch in main.MdiChildren)
            {
                if (ch is frmSALE005 f && string.Equals((ch.Tag ?? "").ToString().Trim(), "FRMSALE005", StringComparison.OrdinalIgnoreCase))
                {
                    f.SearchForBuse(stY, stM, stD, edY, edM, edD, buseCd, carCd);
                    break;
                }
            }
        }

        internal void SearchForBuse(string stY, string stM, string stD,
            string edY, string edM, string edD, string buseCd, string carCd)
        {
            txtStYY.Text = stY; txtStMM.Text = stM; txtStDD.Text = stD;
            txtEdYY.Text = edY; txtEdMM.Text = edM; txtEdDD.Text = edD;
            SelectComboByCode(cboBuseCd, _buseMap, buseCd);
            SelectComboByCode(cboCarCd, _carMap, carCd);
            // A drill-down always clears the VAT filter. The customer filter is cleared only when
            // the scope does not pin a customer, so a pinned customer survives.
            if (cboVatGb.Items.Count > 0) cboVatGb.SelectedIndex = 0;
            if (!Scope.HasFixCust)
            {
                txtCustNm.Text = "";
                txtCustCd.Text = "";
            }
            ProSearch();
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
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
        /// Any edit to the name invalidates a previously picked customer code, so a typed name
        /// never searches with a stale code.
        /// </summary>
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            if (Scope.HasFixCust) return;
            var name = (txtCustNm.Text ?? "").Trim();
            if (name.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var result = CustSearchHelper.Search(name, "매출처", "", this, sacd: Scope.Sacd);
                if (result == null) return;
                // Setting txtCustNm.Text raises TextChanged, which clears txtCustCd. The code must
                // therefore be assigned after the name, or it would be wiped.
                txtCustNm.Text = result.Sangho;
                txtCustCd.Text = result.CustCd;
            }
            catch (Exception ex)
            {
                SylaFen.ErrorLogger.Log("frmSALE005.DoCustSearch", ex);
            }
        }

        /// <summary>
        /// Builds both dates as yyyyMMdd from the three boxes. Month and day are left-padded to two
        /// digits, e.g. "2024","3","5" gives "20240305". The outer PadLeft(8) only matters when the
        /// year is short: "24"+"03"+"05" becomes "00240305".
        /// </summary>
        private void ProSearch()
        {
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string buseCd = GetBuseCd();
            string carCd = GetCarCd();
            string vatGb = (cboVatGb.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string saup = AppGlobals.SaupCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                _sum?.Clear();

                var q = new SylaFen.Core.Models.SalesQuery
                {
                    Saup = saup, StartYmd = stDate, EndYmd = edDate,
                    Buse = buseCd, Car = carCd, VatGb = vatGb, CustCd = custCd,
                };
                // The grid and summary are already cleared at this point. If the scope check
                // fails, the screen is left empty, and the finally block still restores layout and
                // cursor.
                if (!Scope.Apply(q, this, this.Text)) return;   // 권한 위반이면 중단

                // Logged-in sessions go through the API client, others query the database
                // directly. GetAwaiter().GetResult() blocks the UI thread until the call finishes.
                // It rethrows the original exception rather than an AggregateException, so the
                // catch below sees the real error.
                var result = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSalesAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSales(q);
                if (result.Rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // ── 2단계 소계(거래처소계 + 일계) + 전체 합계 ──
                string prevDate = "", prevCustCd = "";
                string prevCustName = "";
                decimal[] sumC = new decimal[3];   // 거래처 소계
                decimal[] sumD = new decimal[3];   // 일계
                decimal[] sumT = new decimal[3];   // 전체 합계

                foreach (var rec in result.Rows)
                {
                    string dt = rec.ymd;
                    string cc = rec.custcd_120;

                    // 거래처 경계 → 거래처 소계 출력
                    if (prevCustCd.Length > 0 && ((cc ?? "") != (prevCustCd ?? "") || (dt ?? "") != (prevDate ?? "")))
                    {
                        AddCustSubtotal(prevCustName, sumC);
                        Array.Clear(sumC, 0, sumC.Length);
                    }
                    // 일자 경계 → 일계 출력
                    if (prevDate.Length > 0 && (dt ?? "") != (prevDate ?? ""))
                    {
                        AddDaySubtotal(prevDate, sumD);
                        Array.Clear(sumD, 0, sumD.Length);
                    }

                    string dispDate = (dt ?? "") != (prevDate ?? "") ? FormatYmdShort(dt) : "";
                    string dispCd = (cc ?? "") != (prevCustCd ?? "") ? cc : "";
                    string dispNm = (cc ?? "") != (prevCustCd ?? "") ? (rec.sangho_030 ?? "").Trim() : "";

                    string gubun = (rec.gubun_120 ?? "").Trim();
                    // Ordinary 매출 lines leave 구분 blank; only other kinds are shown.
                    string gubunV = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;
                    // 과세는 공란, 그 외 세구분만 표시
                    string vatgbDisp = (rec.vatgb_120 ?? "").Trim();
                    string vatgbV = (string.IsNullOrEmpty(vatgbDisp) || vatgbDisp == "과세") ? "" : vatgbDisp;
                    dgv.Rows.Add(new object[]
                    {
                        dispDate, dispCd, dispNm,
                        (rec.junno_120 ?? "").Trim(),
                        rec.seq_120.HasValue ? rec.seq_120.Value.ToString() : "",
                        (rec.jpcd_120 ?? "").Trim(),
                        (rec.jpnm_020 ?? "").Trim(),
                        (rec.unit_020 ?? "").Trim(),
                        (rec.danwi_020 ?? "").Trim(),
                        FmtN(rec.boxqty_120), FmtN(rec.eaqty_120), FmtN(rec.totqty_120),
                        FmtN(rec.slboxga_120), FmtN(rec.sleaga_120),
                        FmtN(rec.amt_120), FmtN(rec.vat_120), FmtN(rec.hap_120),
                        gubunV, vatgbV,
                        (rec.memo_120 ?? "").Trim()
                    });

                    // 소계 누적 (amt + vat + hap = 금액소계/부가세소계/합계)
                    decimal hap = rec.hap_120 ?? 0m, amt = rec.amt_120 ?? 0m, vat = rec.vat_120 ?? 0m;
                    sumC[0] += amt; sumC[1] += vat; sumC[2] += hap;
                    sumD[0] += amt; sumD[1] += vat; sumD[2] += hap;
                    sumT[0] += amt; sumT[1] += vat; sumT[2] += hap;
                    // The summary panel gets the raw 구분 value, untrimmed. Only a null 세구분 is
                    // replaced with "".
                    _sum?.Add(rec.gubun_120, rec.vatgb_120 ?? "", hap);

                    prevDate = dt; prevCustCd = cc; prevCustName = (rec.sangho_030 ?? "").Trim();
                }

                // ── 마지막 소계(거래처소계 → 일계) + 합계 출력 ──
                if (prevCustCd.Length > 0) AddCustSubtotal(prevCustName, sumC);
                if (prevDate.Length > 0) AddDaySubtotal(prevDate, sumD);
                AddGrandTotal(sumT);
                _sum?.Show();

                // The count includes subtotal and total rows, not just data lines.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
            }
            catch (Exception ex)
            {
                SylaFen.ErrorLogger.Log("frmSALE005.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>거래처 소계 행 (연한 파랑).</summary>
        private void AddCustSubtotal(string name, decimal[] sum)
        {
            // Each row array has 20 entries matching the grid columns. Sums go to 공급가/부가세/금액, and
            // 구분 carries the row-type marker.
            int r = dgv.Rows.Add(new object[] { "", "", "[거래처소계] " + name, "", "", "", "", "", "", "", "", "", "", "",
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "소계", "", "" });
            var s = dgv.Rows[r].DefaultCellStyle;
            s.BackColor = Color.FromArgb(232, 240, 252);
            s.ForeColor = Color.Black;
        }

        /// <summary>일계 행 (연한 녹색, 굵게).</summary>
        private void AddDaySubtotal(string ymd, decimal[] sum)
        {
            int r = dgv.Rows.Add(new object[] { "", "", "[일계] " + FormatYmdShort(ymd), "", "", "", "", "", "", "", "", "", "", "",
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "일계", "", "" });
            var s = dgv.Rows[r].DefaultCellStyle;
            s.BackColor = Color.FromArgb(232, 246, 232);
            s.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            s.ForeColor = Color.Black;
        }

        /// <summary>전체 합계 행 (노란계열, 굵게).</summary>
        private void AddGrandTotal(decimal[] sum)
        {
            int r = dgv.Rows.Add(new object[] { "[합계]", "", "", "", "", "", "", "", "", "", "", "", "", "",
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "합계", "", "" });
            var s = dgv.Rows[r].DefaultCellStyle;
            s.BackColor = Color.FromArgb(255, 245, 220);
            s.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            s.ForeColor = Color.Black;
        }

        private static string FormatYmdShort(string ymd)
        {
            // "20240305" becomes "03-05". Null or shorter strings are returned unchanged.
            if (ymd == null || ymd.Length < 8) return ymd;
            return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
        }

        /// <summary>
        /// Both null and zero display as blank. Up to two decimals are shown, e.g. 1234.5 gives
        /// "1,234.5" and 1234567 gives "1,234,567".
        /// </summary>
        private static string FmtN(decimal? v) => (!v.HasValue || v.Value == 0) ? "" : v.Value.ToString("#,##0.##");

        // ── 조건 문자열 생성 ──
        private string BuildCond()
        {
            return $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}" +
                   $"   영업부서: {cboBuseCd.Text}   배송부서: {cboCarCd.Text}   세구분: {cboVatGb.Text}" +
                   $"   매출처: {txtCustNm.Text} ]";
        }
        private string BuildPeriodStr()
        {
            // Same padding as the search dates but dash-separated and without the 8-digit padding,
            // e.g. "2024-03-01 ~ 2024-03-31".
            string st = txtStYY.Text.Trim() + "-" + txtStMM.Text.Trim().PadLeft(2, '0') + "-" + txtStDD.Text.Trim().PadLeft(2, '0');
            string ed = txtEdYY.Text.Trim() + "-" + txtEdMM.Text.Trim().PadLeft(2, '0') + "-" + txtEdDD.Text.Trim().PadLeft(2, '0');
            return st + " ~ " + ed;
        }
        private string BuildCustDisplay() => Scope.AppendTo(BuildCustDisplayCore());

        private string BuildCustDisplayCore()
        {
            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string buse = (cboBuseCd.Text ?? "").Trim();
            string car = (cboCarCd.Text ?? "").Trim();
            string vat = (cboVatGb.Text ?? "").Trim();
            var parts = new List<string>();
            // Empty filters are omitted, and parts are joined with three spaces. The code is shown
            // in parentheses only when a customer was actually picked.
            if (custNm.Length > 0) parts.Add(custCd.Length > 0 ? custNm + " (" + custCd + ")" : custNm);
            if (buse.Length > 0) parts.Add("영업부서:" + buse);
            if (car.Length > 0) parts.Add("배송부서:" + car);
            if (vat.Length > 0) parts.Add("세:" + vat);
            return string.Join("   ", parts);
        }

        // ── Events ──
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintSale005Report(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportSale005(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>Enter 키로 다음 입력칸 이동, 매출처코드에서 Enter 시 조회.</summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Enter moves along this order. txtCustNm is not wired to this handler, so Enter there
            // runs the customer search instead. Enter in txtCustCd starts the main search.
            var order = new TextBox[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
            for (int i = 0; i < order.Length; i++)
            {
                if (sender != order[i]) continue;
                if (sender == txtCustCd) { ProSearch(); return; }
                if (i + 1 < order.Length)
                {
                    order[i + 1].Focus();
                    order[i + 1].SelectAll();
                }
                return;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is posted with BeginInvoke so it runs after focus and mouse-click handling
            // finish. Run directly, it could lose the selection to the caret placement.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ── 창 위치/크기 저장·복원 ──
        private void SaveSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    int w = Convert.ToInt32(key.GetValue("FORM_WIDTH", 1500));
                    int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800));
                    int left = Convert.ToInt32(key.GetValue("FORM_LEFT", 60));
                    int top = Convert.ToInt32(key.GetValue("FORM_TOP", 60));
                    // Missing values fall back per value (1500×800 at 60,60). Saved sizes are
                    // raised to MinimumSize (1400×700). With no key at all, the designer size
                    // stays.
                    SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ── 화면 구성 ──
        private void InitializeComponent_Impl()
        {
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
            cboVatGb = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            foreach (var tb in new TextBox[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustCd })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter += txt_Enter;
            btnPickCust.Click += btnPickCust_Click;

            SuspendLayout();
            Text = "일자별매출원장";
            Tag = "FRMSALE005";
            BackColor = Color.FromArgb(240, 242, 248);
            // Placement helpers use absolute pixel offsets. With scaling off, those offsets are
            // not rescaled by font or DPI.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1400, 700);
            KeyPreview = true;
            Size = new Size(1500, 800);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 120);
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 448, 1, 23, cboCarCd, 120);
            // Passes Scope as a lambda so the helper reads the value current when it runs, not the
            // one present during construction. Scope's setter is reachable after the constructor.
            SaleReportHelper.HideDeptInline(this, () => Scope, pnlSearch, new ComboBox[] { cboBuseCd, cboCarCd });
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 568, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 828, 1, 23, cboVatGb, 70);
            _sum = SaleSumPanel.Place(pnlSearch, 898, 1, 23, 115);

            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("일자", 55, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전표", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 55, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항", 120, ContentAlignment.MiddleLeft));
            // Must run after all columns exist. Columns are found by header text, and a group
            // forms only when they are adjacent in display order. 총수량 joins the 수량 group only when
            // it directly follows 낱개수.
            ApplyQtyGroupHeader(dgv);
            // 전표 and 순번 are hidden but still filled, because every row array is positional and
            // must keep 20 values in column order.
            dgv.Columns[3].Visible = false;
            dgv.Columns[4].Visible = false;
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Automatic header sorting is off. Sorting would scatter the interleaved subtotal and
            // total rows away from the lines they summarize.
            foreach (DataGridViewColumn col in dgv.Columns)
                col.SortMode = DataGridViewColumnSortMode.Programmatic;

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out in reverse add order. The status bar takes the bottom first,
            // then the toolbar and the search panel stack at the top, and the grid fills what
            // remains, so the Fill control is added first.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            ResumeLayout(false);
            PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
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
            g.RowTemplate.Height = 26;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Alternating rows keep the same white, so only subtotal and total rows carry a
            // background color.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>수량(박스/낱개/총수량)·단가(박스/낱개) 2단 그룹 헤더.</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            bool Adj(int left, int right) => left >= 0 && right >= 0 && g.Columns[right].DisplayIndex == g.Columns[left].DisplayIndex + 1;
            try
            {
                int boxQty = -1, eaQty = -1, totQty = -1, boxPrice = -1, eaPrice = -1;
                foreach (DataGridViewColumn col in g.Columns)
                {
                    switch ((col.HeaderText ?? "").Trim())
                    {
                        case "박스수": boxQty = col.Index; break;
                        case "낱개수": eaQty = col.Index; break;
                        case "총수량": totQty = col.Index; break;
                        case "박스가": boxPrice = col.Index; break;
                        case "낱개가": eaPrice = col.Index; break;
                    }
                }
                var groups = new List<(string, int[])>();
                var subHeaders = new Dictionary<int, string>();
                if (Adj(boxQty, eaQty))
                {
                    subHeaders[boxQty] = "박스";
                    subHeaders[eaQty] = "낱개";
                    if (Adj(eaQty, totQty))
                    {
                        groups.Add(("수량", new[] { boxQty, eaQty, totQty }));
                        subHeaders[totQty] = "총수량";
                    }
                    else
                    {
                        groups.Add(("수량", new[] { boxQty, eaQty }));
                    }
                }
                if (Adj(boxPrice, eaPrice))
                {
                    groups.Add(("단가", new[] { boxPrice, eaPrice }));
                    subHeaders[boxPrice] = "박스";
                    subHeaders[eaPrice] = "낱개";
                }
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, subHeaders);
            }
            catch (Exception ex)
            {
                SylaFen.ErrorLogger.Log("frmSALE005.ApplyQtyGroupHeader", ex);
            }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var cellAlign = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: cellAlign = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: cellAlign = DataGridViewContentAlignment.MiddleRight; break;
            }
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = cellAlign, ForeColor = Color.Black };
            return col;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private sealed class SaleLine
        {
            public string ymd { get; set; }
            public string custcd_120 { get; set; }
            public string sangho_030 { get; set; }
            public string junno_120 { get; set; }
            public int? seq_120 { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public decimal? boxqty_120 { get; set; }
            public decimal? eaqty_120 { get; set; }
            public decimal? totqty_120 { get; set; }
            public decimal? sleaga_120 { get; set; }
            public decimal? amt_120 { get; set; }
            public decimal? vat_120 { get; set; }
            public decimal? hap_120 { get; set; }
            public string gubun_120 { get; set; }
            public string vatgb_120 { get; set; }
            public string memo_120 { get; set; }
        }

    }
}
