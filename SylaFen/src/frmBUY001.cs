using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmBUY001 : System.Windows.Forms.Form
    {
        public frmBUY001()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            // Must run after InitializeComponent_Impl, because it finds the grouped columns by
            // header text and does nothing useful on an empty grid.
            ApplyGridGroupHeader(dgv);
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            InitDateInputs();
        }

        void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtCustNm.Focus();
        }

        void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The same guard as in Form_Resize keeps minimized bounds out of the registry.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMBUY001");
        }

        void Form_Resize(object sender, EventArgs e)
        {
            // Skips saving while the form is being built and restored, since SetBounds in
            // RestoreSettings fires Resize during Load. Also skips while minimized, because a
            // minimized form reports placeholder bounds that would be restored later.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes these keys before the focused control sees them. Any other
            // key goes through normal processing.
            switch (keyData)
            {
                case Keys.F6:  ProSearch(); return true;
                case Keys.F9:  GridReportHelper.PrintBuy001Report(this, dgv, dgvHap, "매입일보", BuildSaleYmd(), BuildCustDisplay(), false); return true;
                case Keys.F10: GridReportHelper.ExcelExportBuy001(this, dgv, dgvHap, "매입일보", BuildSaleYmd(), BuildCustDisplay()); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        void InitDateInputs()
        {
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // SuppressKeyPress stops the Enter key from reaching the single-line box, which
                // would otherwise beep.
                case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
                case Keys.F1:    e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
            }
        }

        void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any edit to the name drops the previously picked code, so ProSearch cannot run with
            // a code that no longer matches the shown name.
            txtCustCd.Text = "";
        }

        void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        private void DoCustSearch()
        {
            var kw = (txtCustNm.Text ?? "").Trim();
            // An empty keyword does not open the picker. It only returns focus.
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                var r = CustSearchHelper.Search(kw, "매입처", "", this, null, null, null, false);
                // Null means the picker was closed without a choice, and the fields are left
                // unchanged.
                if (r == null) return;
                // The name must be set before the code. Setting the name fires TextChanged, which
                // clears txtCustCd, so the reverse order would leave the code empty.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY001.DoCustSearch", ex); }
        }

        private bool CustExists(string kw)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Matches either an exact code or a name containing the keyword, restricted to
                    // the current business and to the supplier customer types.
                    int cnt = Dapper.SqlMapper.ExecuteScalar<int>(conn,
                        @"SELECT COUNT(*) FROM WJ030
                          WHERE saup_030 = @S
                            AND (custcd_030 = @K OR sangho_030 LIKE @KL)
                            AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                        new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" });
                    return cnt > 0;
                }
            }
            catch { return true; }
        }

        void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
        }

        void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtDD.Focus(); txtDD.SelectAll(); }
        }
        void txtDD_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCustNm.Focus(); }
        }
        void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is deferred because a mouse click places the caret after Enter fires,
            // which would undo an immediate selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void ProSearch()
        {
            var yyyy = txtYY.Text.Trim();
            // Month and day are only padded, not range-checked. An empty box becomes "00".
            var mmStr = txtMM.Text.Trim().PadLeft(2, '0');
            var ddStr = txtDD.Text.Trim().PadLeft(2, '0');
            int yyyyN = 0;
            if (yyyy.Length != 4 || !int.TryParse(yyyy, out yyyyN))
            { MessageBox.Show("연도(YYYY)를 정확히 입력하여 주십시오.", Text); txtYY.Focus(); return; }
            var custCd = txtCustCd.Text.Trim();
            // A name alone is not enough. The code is filled only by the picker, or typed by hand.
            if (custCd.Length == 0)
            { MessageBox.Show("거래처를 입력 후 조회하세요.", Text); txtCustNm.Focus(); return; }

            var mon = yyyy + mmStr;
            // Day "00" sorts before every real day, so the range starts at the beginning of the
            // month. For example, month "3" and day "7" give start YYYY0300 and end YYYY0307.
            string start = mon + "00"; string end = yyyy + mmStr + ddStr;
            var saup = AppGlobals.SaupCd;
            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are cleared before fetching, so an error or an empty result leaves
                // them empty rather than showing the previous query.
                dgv.Rows.Clear();
                dgvHap.Rows.Clear();
                var q = new SylaFen.Core.Models.LedgerQuery { Saup = saup, StartYmd = start, EndYmd = end, CustCd = custCd };
                // Uses the remote API when logged in, otherwise the local repository. The call
                // blocks the UI thread until it returns, which is why the wait cursor is set
                // first.
                var ds = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetDailyReportAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.PurchaseService(new SylaFen.Core.Data.PurchaseRepository(WinFormsDbConnectionProvider.Instance))
                          .GetDailyReport(q);
                var ipwol = ds.Ipwol;
                var rows = ds.Details;
                if (rows.Count == 0)
                { lblStatus.Text = "  조회 결과 없음"; MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                foreach (var r in rows)
                {
                    string gb = (r.gubun ?? "").Trim();
                    string ov = (r.vatgb ?? "").Trim();
                    // The usual values are shown blank, so only exceptions stand out in these two
                    // columns.
                    string gDisp = gb == "정상" ? "" : gb;
                    string oDisp = ov == "과세" ? "" : ov;
                    // The value order must match the 15 columns added to dgv in
                    // InitializeComponent_Impl.
                    dgv.Rows.Add(
                        (r.jpcd ?? "").Trim(),
                        (r.jpnm ?? "").Trim(),
                        (r.unit ?? "").Trim(),
                        (r.danwi ?? "").Trim(),
                        FmtN(r.boxqty),
                        FmtN(r.eaqty),
                        FmtN(r.totqty),
                        FmtN(r.boxga),
                        FmtN(r.ibeaga),
                        FmtN(r.amt),
                        FmtN(r.vat),
                        FmtN(r.hap),
                        gDisp,
                        oDisp,
                        (r.memo ?? "").Trim()
                    );
                }
                var dh = ds.DaySum; var dhD = dh;
                // A missing day summary counts as all zeros.
                decimal dIbAmt = dhD?.ibamt ?? 0, dIbVat = dhD?.ibvat ?? 0, dIbHap = dhD?.ibhap ?? 0;
                decimal dBpHap = dhD?.bphap ?? 0;
                decimal dIbGum = dhD?.ibgum ?? 0, dHal = dhD?.halin ?? 0;
                // This is the closing balance: opening plus purchases plus the returns column,
                // minus payments and discounts. For example, 1,000,000 + 550,000 + 0 − 300,000 −
                // 10,000 = 1,240,000.
                decimal dijm = ipwol + dIbHap + dBpHap - dIbGum - dHal;

                // The month row starts from WolIp, while the day row starts from Ipwol.
                decimal ijm = ds.WolIp;
                var mh = ds.MonSum; var mhD = mh;
                decimal mIbAmt = mhD?.ibamt ?? 0, mIbVat = mhD?.ibvat ?? 0, mIbHap = mhD?.ibhap ?? 0;
                decimal mBpHap = mhD?.bphap ?? 0;
                decimal mIbGum = mhD?.ibgum ?? 0, mHal = mhD?.halin ?? 0;
                decimal mijm = ijm + mIbHap + mBpHap - mIbGum - mHal;

                // The nine values must match the nine dgvHap columns, in order.
                dgvHap.Rows.Add(
                    "일계",
                    FmtN(ipwol),
                    FmtN(dIbAmt),
                    FmtN(dIbVat),
                    FmtN(dIbHap),
                    FmtN(dBpHap),
                    FmtN(dIbGum),
                    FmtN(dHal),
                    FmtN(dijm));
                dgvHap.Rows.Add(
                    "월계",
                    FmtN(ijm),
                    FmtN(mIbAmt),
                    FmtN(mIbVat),
                    FmtN(mIbHap),
                    FmtN(mBpHap),
                    FmtN(mIbGum),
                    FmtN(mHal),
                    FmtN(mijm));

                // Rows.Count counts only data rows, because AllowUserToAddRows is off in
                // ConfigureCommonGrid.
                lblStatus.Text = $"  조회 완료 — 명세 {dgv.Rows.Count:#,##0}건  /  거래처 [{custCd}]  /  일자 {end}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY001.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Both null and zero show as blank. Up to two decimals are kept, so 1234.5 becomes
        /// "1,234.5" and 1000 becomes "1,000".
        /// </summary>
        private static string FmtN(decimal? v) { return (v == null || v == 0) ? "" : v.Value.ToString("#,##0.##"); }
        private string BuildCond()
        {
            return $"[ 일자: {txtYY.Text}-{txtMM.Text}-{txtDD.Text}   거래처: {txtCustCd.Text}  {txtCustNm.Text} ]";
        }

        private string BuildSaleYmd()
        {
            var yyyy = txtYY.Text.Trim();
            var mm = txtMM.Text.Trim().PadLeft(2, '0');
            var dd = txtDD.Text.Trim().PadLeft(2, '0');
            // Returns "" unless every part has the expected length. Month "3" is padded to "03"
            // first. The digits themselves are not checked.
            return (yyyy.Length == 4 && mm.Length == 2 && dd.Length == 2) ? $"{yyyy}-{mm}-{dd}" : "";
        }

        private string BuildCustDisplay()
        {
            var nm = (txtCustNm.Text ?? "").Trim();
            var cd = (txtCustCd.Text ?? "").Trim();
            if (nm.Length == 0 && cd.Length == 0) return "";
            // With both parts the result is "name (code)". With one part, that part is returned
            // alone.
            if (cd.Length > 0 && nm.Length > 0) return nm + " (" + cd + ")";
            return nm.Length > 0 ? nm : cd;
        }

        void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        void btnPrint_Click(object sender, EventArgs e)
        {
            GridReportHelper.PrintBuy001Report(this, dgv, dgvHap, "매입일보", BuildSaleYmd(), BuildCustDisplay(), false);
        }
        void btnExcel_Click(object sender, EventArgs e)
        {
            GridReportHelper.ExcelExportBuy001(this, dgv, dgvHap, "매입일보", BuildSaleYmd(), BuildCustDisplay());
        }
        void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        void btnClose_Click(object sender, EventArgs e) { this.Close(); }

        /// <summary>
        /// The key is stored under the current user, so each Windows user keeps separate bounds.
        /// </summary>
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY001";
        bool _formShown;

        void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the key on first save. Any registry failure is ignored,
                // leaving the bounds unsaved.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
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

        void RestoreSettings()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Defaults apply to values missing from the key. If the key itself is missing,
                    // the designer size is kept.
                    int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1300));
                    int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                    int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",   60));
                    int t = Conversions.ToInteger(key.GetValue("FORM_TOP",    60));
                    // Width and height are raised to MinimumSize so a stored smaller size cannot
                    // shrink the form below its layout limit.
                    SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
                }
            }
            catch { }
        }

        readonly Color TbColorSearch    = Color.FromArgb(0,   100, 180);
        readonly Color TbColorPrint     = Color.FromArgb(80,   90, 120);
        readonly Color TbColorExcel     = Color.FromArgb(0,   130,  80);
        readonly Color TbColorPrintSetup = Color.FromArgb(80,  90, 120);
        readonly Color TbColorClose     = Color.FromArgb(180,  60,  60);

        private void InitializeComponent_Impl()
        {
            this.tsMain = new ToolStrip();
            this.btnSearch = new ToolStripButton();
            this.btnPrint  = new ToolStripButton();
            this.btnExcel  = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose  = new ToolStripButton();
            this.pnlSearch = new Panel();
            this.txtYY = new TextBox();
            this.txtMM = new TextBox();
            this.txtDD = new TextBox();
            this.btnDatePick = new Button();
            this.txtCustNm = new TextBox();
            this.txtCustCd = new TextBox();
            this.btnPickCust = new Button();
            this.dgv    = new DataGridView();
            this.dgvHap = new DataGridView();
            this.splitter = new Splitter();
            this.stBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();

            this.btnSearch.Click += btnSearch_Click;
            this.btnPrint.Click += btnPrint_Click;
            this.btnExcel.Click += btnExcel_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click += btnClose_Click;
            this.txtYY.KeyDown += txtYY_KeyDown;
            this.txtYY.Enter += txt_Enter;
            this.txtMM.KeyDown += txtMM_KeyDown;
            this.txtMM.Enter += txt_Enter;
            this.txtDD.KeyDown += txtDD_KeyDown;
            this.txtDD.Enter += txt_Enter;
            this.txtCustNm.KeyDown += txtCustNm_KeyDown;
            this.txtCustNm.TextChanged += txtCustNm_TextChanged;
            this.txtCustNm.Enter += txt_Enter;
            this.txtCustCd.KeyDown += txtCustCd_KeyDown;
            this.txtCustCd.Enter += txt_Enter;
            this.btnPickCust.Click += btnPickCust_Click;

            this.SuspendLayout();

            this.Text = "매입일보";
            // The Tag must match the key passed to RemoveMenuTab on close.
            this.Tag = "FRMBUY001";
            this.BackColor = Color.FromArgb(240, 242, 248);
            // Layout uses fixed pixel sizes and is not rescaled for the system DPI.
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1100, 700);
            this.KeyPreview = true;
            this.Size = new Size(1300, 800);

            // Toolbar
            this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new Size(20, 20);
            this.tsMain.Renderer = new DarkRenderer();
            SetTsBtn(this.btnSearch,    "조회(F6)",  Ic("S"), TbColorSearch);
            SetTsBtn(this.btnPrint,     "인쇄(F9)",  Ic("P"), TbColorPrint);
            SetTsBtn(this.btnExcel,     "엑셀(F10)", Ic("X"), TbColorExcel);
            SetTsBtn(this.btnPrintSetup,"설정(F12)", Ic("P"), TbColorPrintSetup);
            SetTsBtn(this.btnClose,     "종료(ESC)", Ic("X"), TbColorClose);
            this.tsMain.Items.AddRange(new ToolStripItem[] {
                this.btnSearch, new ToolStripSeparator(),
                this.btnPrint, this.btnPrintSetup, this.btnExcel,
                new ToolStripSeparator(), this.btnClose });

            // Search panel
            this.pnlSearch.Dock = DockStyle.Top;
            this.pnlSearch.Height = 48;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateInline(this.pnlSearch, "매입일", 0, 1, 23, this.txtYY, this.txtMM, this.txtDD, this.btnDatePick);
            SaleReportHelper.PlaceCustInline(this.pnlSearch, "매입처", 152, 1, 23, this.txtCustNm, this.txtCustCd, this.btnPickCust, 200, 60, false);

            // Summary grid (bottom)
            ConfigureCommonGrid(dgvHap, 30);
            // dgvHap holds two rows, the day total and the month total.
            this.dgvHap.Dock = DockStyle.Bottom;
            this.dgvHap.Height = 88;
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "구분", Width = 60,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter, BackColor = Color.FromArgb(230, 235, 248) } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "전미지급", Width = 130,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "공급가", Width = 130,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "부가세", Width = 110,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "매입합", Width = 130,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "반품", Width = 110,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "지급", Width = 130,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "할인", Width = 110,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
            this.dgvHap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "현미지급", Width = 140,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight,
                    ForeColor = Color.Black, Font = new Font("굴림", 10F, FontStyle.Bold) } });
            this.dgvHap.DefaultCellStyle.ForeColor = Color.Black;

            // Splitter
            this.splitter.Dock = DockStyle.Bottom;
            this.splitter.Height = 4;
            this.splitter.BackColor = Color.FromArgb(180, 190, 220);

            // Detail grid (fill)
            ConfigureCommonGrid(dgv, 30);
            this.dgv.Dock = DockStyle.Fill;
            this.dgv.Columns.Add(NewCol("품번",       80, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("품명",      220, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("규격",       80, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("단위",       70, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("박스수",     60, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("낱개수",     60, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("총수량",     70, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("박스가",     80, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("낱개가",     80, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("공급가",    100, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("부가세",     90, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("금액",      110, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("구분",       60, ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("과세",       50, ContentAlignment.MiddleCenter));
            // Column order and header text here drive both the Rows.Add order in ProSearch and the
            // header lookup in ApplyGridGroupHeader.
            this.dgv.Columns.Add(NewCol("참고사항",  180, ContentAlignment.MiddleRight));
            this.dgv.DefaultCellStyle.ForeColor = Color.Black;

            // Status bar
            this.stBar.BackColor = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White;
            this.lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // Z-order matters for docking: Fill first, then edge-docked
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.dgvHap);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);
            DateInputFormatter.Attach(this.txtYY, this.txtMM, this.txtDD);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Groups adjacent quantity and price columns under a shared header. Columns are found by
        /// header text, so renaming a header or moving these columns apart silently drops that
        /// group.
        /// </summary>
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                int boxIdx = -1, eaIdx = -1, totIdx = -1;
                int boxGaIdx = -1, eaGaIdx = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    switch (h)
                    {
                        case "박스수":  boxIdx = c.Index; break;
                        case "낱개수":  eaIdx  = c.Index; break;
                        case "총수량":
                        // "수량" is accepted as an alternative header for the total column.
                        case "수량":    totIdx = c.Index; break;
                        case "박스가":  boxGaIdx = c.Index; break;
                        case "낱개가":  eaGaIdx  = c.Index; break;
                    }
                }
                var groups = new System.Collections.Generic.List<(string Title, int[] Indices)>();
                var childLabels = new System.Collections.Generic.Dictionary<int, string>();
                // Grouping requires the box and single-unit columns to be adjacent and in that
                // order. The total column joins only if it comes right after.
                if (boxIdx >= 0 && eaIdx == boxIdx + 1)
                {
                    bool hasTotal = totIdx == eaIdx + 1;
                    groups.Add(("수량", hasTotal
                        ? new[] { boxIdx, eaIdx, totIdx }
                        : new[] { boxIdx, eaIdx }));
                    childLabels[boxIdx] = "박스";
                    childLabels[eaIdx]  = "낱개";
                    if (hasTotal) childLabels[totIdx] = "총수량";
                }
                if (boxGaIdx >= 0 && eaGaIdx == boxGaIdx + 1)
                {
                    groups.Add(("단가", new[] { boxGaIdx, eaGaIdx }));
                    childLabels[boxGaIdx] = "박스";
                    childLabels[eaGaIdx]  = "낱개";
                }
                // When no group applies, any earlier header is detached so the grid is not left
                // with stale group headers.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, childLabels);
                else                  GridGroupHeader.Detach(g);
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY001.ApplyGridGroupHeader", ex); }
        }

        /// <summary>
        /// The grids are read-only with whole-row selection. They display query results and are not
        /// used for entry.
        /// </summary>
        private void ConfigureCommonGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = ToDgvAlign(align) }
            };
        }

        /// <summary>
        /// Any alignment other than MiddleCenter and MiddleRight falls back to MiddleLeft.
        /// </summary>
        private DataGridViewContentAlignment ToDgvAlign(ContentAlignment a)
        {
            switch (a)
            {
                case ContentAlignment.MiddleCenter: return DataGridViewContentAlignment.MiddleCenter;
                case ContentAlignment.MiddleRight:  return DataGridViewContentAlignment.MiddleRight;
                default: return DataGridViewContentAlignment.MiddleLeft;
            }
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Image img, Color bg)
        {
            btn.Text              = txt;
            btn.Image             = img;
            btn.DisplayStyle      = ToolStripItemDisplayStyle.ImageAndText;
            btn.TextImageRelation = TextImageRelation.ImageBeforeText;
            btn.ImageAlign        = ContentAlignment.MiddleCenter;
            btn.TextAlign         = ContentAlignment.MiddleCenter;
            btn.AutoSize          = false;
            btn.Size              = new Size(110, 36);
            btn.Font              = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor         = Color.White;
            btn.BackColor         = bg;
        }

        /// <summary>
        /// Returns a new 16x16 bitmap that the caller keeps. Any kind other than "S" and "P" draws
        /// a cross.
        /// </summary>
        private Image Ic(string kind)
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var p = new Pen(Color.White, 2f))
                {
                    switch (kind)
                    {
                        case "S":
                            g.DrawEllipse(p, 1, 1, 9, 9);
                            g.DrawLine(p, 9, 9, 14, 14);
                            break;
                        case "P":
                            g.DrawRectangle(p, 3, 2, 9, 4);
                            g.DrawRectangle(p, 1, 6, 13, 6);
                            g.DrawRectangle(p, 4, 9, 7, 5);
                            break;
                        default:
                            g.DrawLine(p, 3, 3, 12, 12);
                            g.DrawLine(p, 12, 3, 3, 12);
                            break;
                    }
                }
            }
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // base.Dispose runs in finally, so it runs even if disposing the components
                // throws.
                if (disposing && components != null) components.Dispose();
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

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnExcel;
        private System.Windows.Forms.ToolStripButton btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnClose;

        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtYY;
        private System.Windows.Forms.TextBox txtMM;
        private System.Windows.Forms.TextBox txtDD;
        private System.Windows.Forms.Button btnDatePick;
        private System.Windows.Forms.TextBox txtCustNm;
        private System.Windows.Forms.TextBox txtCustCd;
        private System.Windows.Forms.Button btnPickCust;

        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.DataGridView dgvHap;
        private System.Windows.Forms.Splitter splitter;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
    }
}
