using Dapper;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmBUY003 : Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY003";
        private bool _formShown;

        private System.ComponentModel.IContainer? components = null;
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
        private System.Windows.Forms.TextBox txtCustNm;
        private System.Windows.Forms.TextBox txtCustCd;
        private System.Windows.Forms.Button btnPickCust;
        private System.Windows.Forms.ComboBox cboBuseCd;
        private System.Windows.Forms.DataGridView dgvHap;
        private System.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        public frmBUY003()
        {
            InitializeComponent();
            // The controls are created and wired in InitializeComponent_Impl; InitializeComponent
            // has no body.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Bounds are restored before the combos and dates are filled. The date boxes always start
        /// at the first of this month and end today.
        /// </summary>
        private void Form_Load(object sender, System.EventArgs e) { RestoreSettings(); LoadCombos(); InitDateInputs(); }

        private void Form_Shown(object sender, System.EventArgs e)
        {
            _formShown = true;
            txtCustNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Minimized bounds are not kept, so the next open restores the last normal size.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMBUY003");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Resize also fires while the form is built and while RestoreSettings calls SetBounds.
            // Saving before Shown would store intermediate bounds. Minimized bounds are never
            // stored.
            if (!_formShown || WindowState == System.Windows.Forms.FormWindowState.Minimized)
                return;

            SaveSettings();
        }

        /// <summary>
        /// These keys run the same actions as the toolbar buttons. KeyPreview is set, so they work
        /// from any focused control.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    GridReportHelper.PrintBuy003Report(this, dgv, dgvHap, "매입처일별집계", BuildPeriodStr(), BuildOptionStr());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExportBuy003(this, dgv, dgvHap, "매입처일별집계", BuildPeriodStr(), BuildOptionStr());
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void InitDateInputs()
        {
            var now = DateTime.Now;
            var first = new DateTime(now.Year, now.Month, 1);
            txtStYY.Text = first.ToString("yyyy");
            txtStMM.Text = first.ToString("MM");
            // The start day is always the 1st of the current month.
            txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        private Dictionary<string, string> _buseMap = new();

        private void LoadCombos()
        {
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            cboBuseCd.Items.Add("");
            // The blank entry maps to "", which ProSearch turns into "no department filter".
            _buseMap.Add("", "");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var list = cn.Query<(string P, string N)>(
                    @"SELECT code_010, name_010 FROM WJ010
                       WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList();
                foreach (var (p, n) in list)
                {
                    string disp = (p + " " + n).Trim();
                    cboBuseCd.Items.Add(disp);
                    // Duplicate display texts keep the first code. The duplicate still appears in
                    // the list.
                    if (!_buseMap.ContainsKey(disp))
                        _buseMap.Add(disp, p);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY003.LoadCombos", ex); }
            // The blank entry is always present, so index 0 is valid even when the query failed.
            cboBuseCd.SelectedIndex = 0;
        }

        private string GetBuseCd()
        {
            string t = (cboBuseCd.Text ?? "").Trim();
            if (t.Length == 0) return "";
            // The display text maps back to the department code. If the text is not in the map,
            // the part before the first space is used, or the whole text if there is no space.
            if (_buseMap.TryGetValue(t, out string? c)) return c!;
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Keeps the Enter key from reaching the text box after it is handled here.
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

        private void txtCustNm_TextChanged(object sender, System.EventArgs e)
        {
            // Any edit to the name drops the picked code. A search then never filters on a code
            // that no longer matches the visible name.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, System.EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                // Checks for at least one code or partial-name match before opening the dialog.
                // Because the keyword goes into LIKE as "%kw%", any % or _ it contains acts as a
                // wildcard.
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                var r = CustSearchHelper.Search(kw, "매입처", "", this, null, null, null, false);
                if (r == null) return;
                // Setting the name fires TextChanged, which clears the code. The code must
                // therefore be assigned after the name, or it is wiped.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex)
            { ErrorLogger.Log("frmBUY003.DoCustSearch", ex); }
        }

        private bool CustExists(string kw)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                int cnt = cn.ExecuteScalar<int>(
                    @"SELECT COUNT(*) FROM WJ030 WHERE saup_030 = @S
                       AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                       AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                    new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" });
                return cnt > 0;
            }
            catch { return true; }
        }

        private void ProSearch()
        {
            // Builds yyyyMMdd from the three boxes. Year "2024", month "3", day "5" gives
            // "20240305". The outer pad only matters when the year is short, e.g. an empty year
            // gives "00000305".
            string fromDt = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string toDt   = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string custCd = txtCustCd.Text.Trim();
            string buseCd = GetBuseCd();
            string saupCodeLocal = AppGlobals.SaupCd;
            decimal balance = 0m;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are cleared first, so a failed query leaves them empty rather than
                // showing stale results.
                dgv.Rows.Clear();
                dgvHap.Rows.Clear();

                var q = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup      = saupCodeLocal,
                    StartYmd  = fromDt,
                    EndYmd    = toDt,
                    CustCd    = !string.IsNullOrEmpty(custCd) ? custCd : null,
                    Buse      = !string.IsNullOrEmpty(buseCd) ? buseCd : null
                };

                SylaFen.Core.Models.Buy003Result result;
                // Logged in, the API supplies the data; otherwise the local repository does. Both
                // paths yield the same Buy003Result, so the rendering below does not depend on the
                // source.
                if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    // Blocks the UI thread until the API returns. GetResult rethrows the original
                    // exception rather than an AggregateException, so the catch below shows its
                    // own message.
                    result = QuatafenApiClient.Instance.GetDailyByCustAsync(q).GetAwaiter().GetResult();
                }
                else
                {
                    var purSvc = new SylaFen.Core.Services.PurchaseService(
                        new SylaFen.Core.Data.PurchaseRepository(WinFormsDbConnectionProvider.Instance));
                    result = purSvc.GetDailyByCust(q);
                }

                /* ----- 행 렌더 (서비스 결과 그대로) ----- */
                balance = result.OpeningBalance;
                // The opening-balance row always sits at index 0 and gets no Tag. The status count
                // subtracts it, and a double-click on it is ignored because its empty Tag fails
                // the 8-character check.
                dgv.Rows.Add("기초", "", "", "", "", "", "", "", "", "", "", FmtN(balance));
                dgv.Rows[0].DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);

                // Totals in column order: 0 supply, 1 VAT, 2 purchase, 3 return, 4 cash, 5 card, 6
                // bank, 7 bill, 8 discount.
                decimal[] g = new decimal[9];
                foreach (var r in result.Rows)
                {
                    decimal cibhap   = r.ibhap ?? 0;
                    decimal cbphap   = r.bphap ?? 0;
                    decimal cibcash  = r.ibcash ?? 0;
                    decimal cibcard  = r.ibcard ?? 0;
                    decimal cibbank  = r.ibbank ?? 0;
                    decimal cibbill  = r.ibbill ?? 0;
                    decimal chalin   = r.halin ?? 0;
                    // Running unpaid balance: each day adds purchases and the returns column and
                    // subtracts cash, card, bank, bill and discount. For example, opening 1,000
                    // plus purchase 500 minus cash 300 gives 1,200. Null amounts count as zero.
                    balance += cibhap + cbphap - cibcash - cibcard - cibbank - cibbill - chalin;
                    // Mid is 1-based, so "20240315" shows as "03-15". The year is dropped, so
                    // ranges that cross a year can show repeated month-day labels.
                    string dispDate = Microsoft.VisualBasic.Strings.Mid(r.ymd_320, 5, 2) + "-" + Microsoft.VisualBasic.Strings.Mid(r.ymd_320, 7, 2);
                    int idx = dgv.Rows.Add(dispDate,
                        FmtN(r.ibamt), FmtN(r.ibvat),
                        FmtN(cibhap), FmtN(cbphap), FmtN(cibhap + cbphap),
                        FmtN(cibcash), FmtN(cibcard), FmtN(cibbank),
                        FmtN(cibbill), FmtN(chalin), FmtN(balance));
                    // The raw date is kept in the Tag because the first column shows only "MM-dd".
                    // A double-click reads it back and needs all 8 characters.
                    dgv.Rows[idx].Tag = (r.ymd_320 ?? "").Trim();
                    g[0] += r.ibamt ?? 0; g[1] += r.ibvat ?? 0;
                    g[2] += cibhap; g[3] += cbphap;
                    g[4] += cibcash; g[5] += cibcard; g[6] += cibbank; g[7] += cibbill; g[8] += chalin;
                }
                // Net purchase is purchase plus return. The last column is the closing balance,
                // not a sum of the rows.
                dgvHap.Rows.Add(FmtN(g[0]), FmtN(g[1]), FmtN(g[2]), FmtN(g[3]),
                                FmtN(g[2]+g[3]), FmtN(g[4]), FmtN(g[5]), FmtN(g[6]),
                                FmtN(g[7]), FmtN(g[8]), FmtN(balance));
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

                // The day count excludes the opening row, e.g. 11 rows give "10일자".
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count - 1:#,##0}일자  /  현잔액 {balance:N0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY003.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        private static string FmtN(decimal? v)
        {
            // Zero and null print as blank. Values get thousands separators and up to two
            // decimals, e.g. 1234.5 gives "1,234.5".
            if (!v.HasValue || v.Value == 0) return "";
            return v.Value.ToString("#,##0.##");
        }
        private static string FmtN(decimal v)
        {
            if (v == 0) return "";
            return v.ToString("#,##0.##");
        }

        private string BuildCond() => $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}   거래처: {txtCustCd.Text} {txtCustNm.Text} ]";

        private string BuildPeriodStr()
        {
            string sy = txtStYY.Text.Trim(), sm = txtStMM.Text.Trim().PadLeft(2, '0'), sd = txtStDD.Text.Trim().PadLeft(2, '0');
            string ey = txtEdYY.Text.Trim(), em = txtEdMM.Text.Trim().PadLeft(2, '0'), ed = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{sy}-{sm}-{sd} ~ {ey}-{em}-{ed}";
        }
        private string BuildOptionStr()
        {
            var parts = new System.Collections.Generic.List<string>();
            string busTxt = (cboBuseCd.Text ?? "").Trim();
            string custCdV = (txtCustCd.Text ?? "").Trim();
            string custNmV = (txtCustNm.Text ?? "").Trim();
            parts.Add("영업부서 : " + (busTxt.Length > 0 ? busTxt : "전체"));
            if (custNmV.Length > 0 || custCdV.Length > 0)
            {
                string cd2 = custCdV.Length > 0 && custNmV.Length > 0 ? $"{custNmV} ({custCdV})" : (custNmV.Length > 0 ? custNmV : custCdV);
                parts.Add("매입처 : " + cd2);
            }
            else parts.Add("매입처 : 전체");
            return string.Join("    ", parts);
        }

        private void btnSearch_Click(object sender, System.EventArgs e)      => ProSearch();
        private void btnPrint_Click(object sender, System.EventArgs e)       => GridReportHelper.PrintBuy003Report(this, dgv, dgvHap, "매입처일별집계", BuildPeriodStr(), BuildOptionStr());
        private void btnExcel_Click(object sender, System.EventArgs e)       => GridReportHelper.ExcelExportBuy003(this, dgv, dgvHap, "매입처일별집계", BuildPeriodStr(), BuildOptionStr());
        private void btnPrintSetup_Click(object sender, System.EventArgs e) =>AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, System.EventArgs e)       => Close();

        private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count) return;
            string ymd = (dgv.Rows[e.RowIndex].Tag ?? "").ToString()!.Trim();
            string custCdV = txtCustCd.Text.Trim();
            // Drill-down needs a picked customer code as well as a real date row.
            if (ymd.Length != 8 || custCdV.Length == 0) return;
            var mdi = this.MdiParent as frmMain;
            if (mdi == null) return;
            mdi.OpenMenuForm("FRMBUY004", "매입처원장");
            frmBUY004? child = null;
            foreach (Form w in mdi.MdiChildren)
                if (w is frmBUY004 c && string.Equals((w.Tag ?? "").ToString()!.Trim(), "FRMBUY004", StringComparison.OrdinalIgnoreCase)) { child = c; break; }
            if (child == null) return;
            // The ledger opens for a single day: that date is both the start and the end.
            string yyyy = ymd.Substring(0, 4), mm = ymd.Substring(4, 2), dd = ymd.Substring(6, 2);
            child.SearchFrom(yyyy, mm, dd, yyyy, mm, dd, custCdV, txtCustNm.Text.Trim());
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter moves through the fields in this order. Enter on the code box runs the search.
            // txtCustNm has its own handler, so it is reached here only as a focus target.
            var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
            for (int i = 0; i < order.Length; i++)
            {
                if (sender == order[i])
                {
                    if (sender == txtCustCd) { ProSearch(); return; }
                    if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                    return;
                }
            }
        }
        private void txt_Enter(object sender, System.EventArgs e)
        { if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll())); }

        private void SaveSettings()
        {
            try
            {
                using var rkRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rkRoot == null) return;
                rkRoot.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                rkRoot.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                rkRoot.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                rkRoot.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var rkRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rkRoot == null) return;
                int w = Convert.ToInt32(rkRoot.GetValue("FORM_WIDTH", 1500));
                int h = Convert.ToInt32(rkRoot.GetValue("FORM_HEIGHT", 800));
                int l = Convert.ToInt32(rkRoot.GetValue("FORM_LEFT", 60));
                int t = Convert.ToInt32(rkRoot.GetValue("FORM_TOP", 60));
                // Widens stored sizes below MinimumSize up to it. Missing values fall back to the
                // defaults given here. If the key itself is missing, the designed size of 1500x800
                // stays.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        private void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip(); this.btnSearch = new System.Windows.Forms.ToolStripButton(); this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton(); this.btnPrintSetup = new System.Windows.Forms.ToolStripButton(); this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new System.Windows.Forms.Panel(); this.txtStYY = new System.Windows.Forms.TextBox(); this.txtStMM = new System.Windows.Forms.TextBox(); this.txtStDD = new System.Windows.Forms.TextBox();
            this.txtEdYY = new System.Windows.Forms.TextBox(); this.txtEdMM = new System.Windows.Forms.TextBox(); this.txtEdDD = new System.Windows.Forms.TextBox();
            this.btnStPick = new System.Windows.Forms.Button(); this.btnEdPick = new System.Windows.Forms.Button(); this.txtCustNm = new System.Windows.Forms.TextBox(); this.txtCustCd = new System.Windows.Forms.TextBox(); this.btnPickCust = new System.Windows.Forms.Button(); this.cboBuseCd = new System.Windows.Forms.ComboBox(); this.dgvHap = new System.Windows.Forms.DataGridView(); this.splitter = new System.Windows.Forms.Splitter(); this.dgv = new System.Windows.Forms.DataGridView(); this.stBar = new System.Windows.Forms.StatusStrip(); this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click; btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
            txtStYY.KeyDown += ymd_KeyDown; txtStYY.Enter += txt_Enter; txtStMM.KeyDown += ymd_KeyDown; txtStMM.Enter += txt_Enter; txtStDD.KeyDown += ymd_KeyDown; txtStDD.Enter += txt_Enter;
            txtEdYY.KeyDown += ymd_KeyDown; txtEdYY.Enter += txt_Enter; txtEdMM.KeyDown += ymd_KeyDown; txtEdMM.Enter += txt_Enter; txtEdDD.KeyDown += ymd_KeyDown; txtEdDD.Enter += txt_Enter;
            txtCustNm.KeyDown += txtCustNm_KeyDown; txtCustNm.TextChanged += txtCustNm_TextChanged; txtCustNm.Enter += txt_Enter;
            txtCustCd.KeyDown += ymd_KeyDown; txtCustCd.Enter += txt_Enter; btnPickCust.Click += btnPickCust_Click;
            SuspendLayout();
            // The Tag "FRMBUY003" identifies this window to the main form's tab list, and
            // MinimumSize is the floor RestoreSettings uses.
            Text = "매입처일별집계"; Tag = "FRMBUY003"; BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None; MinimumSize = new Size(1300, 700); KeyPreview = true; Size = new Size(1500, 800);
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180)); SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120)); SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80)); SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120)); SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList; SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매입처", 462, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            ConfigGrid(dgvHap, 30); dgvHap.Dock = DockStyle.Bottom; dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("공급가", 115, align: ContentAlignment.MiddleRight)); dgvHap.Columns.Add(NewCol("부가세", 100, align: ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매입", 115, align: ContentAlignment.MiddleRight)); dgvHap.Columns.Add(NewCol("반품", 100, align: ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("순매입", 115, align: ContentAlignment.MiddleRight)); dgvHap.Columns.Add(NewCol("현금", 100, align: ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("카드", 100, align: ContentAlignment.MiddleRight)); dgvHap.Columns.Add(NewCol("은행", 100, align: ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("어음", 80, align: ContentAlignment.MiddleRight)); dgvHap.Columns.Add(NewCol("할인", 100, align: ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미지급", 140, align: ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // The summary grid has a single totals row, so sorting is turned off.
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            splitter.Dock = DockStyle.Bottom; splitter.Height = 4; splitter.BackColor = Color.FromArgb(180, 190, 220);
            ConfigGrid(dgv, 30); dgv.Dock = DockStyle.Fill; dgv.CellDoubleClick += new DataGridViewCellEventHandler(dgv_CellDoubleClick);
            dgv.Columns.Add(NewCol("일자", 70, align: ContentAlignment.MiddleCenter)); dgv.Columns.Add(NewCol("공급가", 115, align: ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("부가세", 100, align: ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입", 115, align: ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("반품", 100, align: ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("순매입", 115, align: ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현금", 100, align: ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("카드", 100, align: ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("은행", 100, align: ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("어음", 80, align: ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("할인", 100, align: ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현미지급", 140, align: ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft; stBar.Items.Add(lblStatus);
            // Docked controls are laid out from the last added to the first. Adding the Fill grid
            // first leaves it the space left by the status bar, toolbar, search panel, summary
            // grid and splitter.
            Controls.Add(dgv); Controls.Add(splitter); Controls.Add(dgvHap); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            ResumeLayout(false); PerformLayout();
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true; g.Font = new Font("굴림", 10F, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle; hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White; hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            // Any alignment other than center or right becomes middle-left.
            var dgvAlign = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                         : align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                         : DataGridViewContentAlignment.MiddleLeft;
            var style = new DataGridViewCellStyle { Alignment = dgvAlign, ForeColor = Color.Black };
            if (isLabel) { style.BackColor = Color.FromArgb(230, 235, 248); style.Font = new Font("굴림", 10F, FontStyle.Bold); }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        { btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36); btn.Font = new Font("굴림", 10F, FontStyle.Bold); btn.ForeColor = Color.White; btn.BackColor = bg; btn.DisplayStyle = ToolStripItemDisplayStyle.Text; }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }
    }
}
