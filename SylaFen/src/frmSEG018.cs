namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSEG018 : global::System.Windows.Forms.Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG018";
        private bool _formShown = false;
        private global::System.ComponentModel.IContainer components;
        /// <summary>
        /// Static fonts are shared by every instance of this form and live for the whole process.
        /// </summary>
        private static readonly global::System.Drawing.Font _lblFont = new global::System.Drawing.Font("굴림", 9.0f, global::System.Drawing.FontStyle.Bold);
        private static readonly global::System.Drawing.Font _tbFont = new global::System.Drawing.Font("굴림", 10.0f, global::System.Drawing.FontStyle.Bold);

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                // base.Dispose runs in finally so the form is torn down even if disposing the
                // container throws.
                base.Dispose(disposing);
            }
        }

        public frmSEG018()
        {
            // InitializeComponent is empty; the controls are built in InitializeComponent_Impl.
            // The form's own event handlers are attached afterwards, so none of them fire while
            // the controls are being created and sized.
            InitializeComponent();
            this.InitializeComponent_Impl();
            this.Load      += Form_Load;
            this.Shown     += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize    += Form_Resize;
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        private void Form_Load(object sender, global::System.EventArgs e)
        {
            RestoreSettings();

            // Each load starts on the current year and month.
            var now = global::System.DateTime.Now;
            _txtYY.Text   = now.ToString("yyyy");
            _txtMM.Text   = now.ToString("MM");
            // Trim drops the separating space when the business name is empty.
            _txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();
            LoadCombos();
        }

        private void Form_Shown(object sender, global::System.EventArgs e)
        {
            // Setting the flag here enables saving in Form_Resize. Focus is set on Shown because
            // controls cannot take focus before the form is visible.
            _formShown = true;
            _txtYY.Focus(); _txtYY.SelectAll();
        }

        private void Form_FormClosed(object sender, global::System.Windows.Forms.FormClosedEventArgs e)
        {
            // A minimized form reports bounds that are not its normal size, so saving then would
            // overwrite the last normal position and size. The tab key removed afterwards is the
            // same one set as the form's Tag.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSEG018");
        }

        private void Form_Resize(object sender, global::System.EventArgs e)
        {
            // RestoreSettings runs in Load, and its SetBounds raises Resize before the form is
            // shown; the flag keeps that from writing settings straight back. Minimized bounds are
            // skipped because they are not a usable window size.
            if (!_formShown || this.WindowState == global::System.Windows.Forms.FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ── 키 ────────────────────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref global::System.Windows.Forms.Message msg, global::System.Windows.Forms.Keys keyData)
        {
            // Returning true consumes the key so it does not also reach the focused control. F6,
            // F9, F10, F12 and Escape act from anywhere on the form.
            switch (keyData)
            {
                case global::System.Windows.Forms.Keys.F6:  ProSearch();    return true;
                case global::System.Windows.Forms.Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "매입계산서집계", BuildCond()); return true;
                case global::System.Windows.Forms.Keys.F10: GridReportHelper.ExcelExport(this, dgv, "매입계산서집계", BuildCond()); return true;
                case global::System.Windows.Forms.Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case global::System.Windows.Forms.Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ── 영업부서 콤보 ────────────────────────────────────────────────────
        private void LoadCombos()
        {
            _cboBuse.Items.Clear();
            // The blank first item means all departments. It is added before the query so the list
            // still has an entry to select when loading fails and the error is only logged.
            _cboBuse.Items.Add("");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                var rows = global::Dapper.SqlMapper.Query<(string code, string name)>(conn,
                    "SELECT code_010 AS code, name_010 AS name FROM WJ010 " +
                    "WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd });
                foreach (var r in rows)
                    _cboBuse.Items.Add(((r.code ?? "").Trim() + " " + (r.name ?? "").Trim()).Trim());
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmSEG018.LoadCombos", ex); }
            _cboBuse.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the department code: the text before the first space of a "code name" item, so
        /// "P01 Sales" gives "P01". The blank first item gives "", and an item with no space is
        /// returned whole.
        /// </summary>
        private string CboBuseCd()
        {
            string t = (_cboBuse.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        // ── 월 달력 ──────────────────────────────────────────────────────────
        private void btnCal_Click(object sender, global::System.EventArgs e)
            => SaleReportHelper.ShowMonthPicker(_btnCal, _txtYY, _txtMM);

        // ── YY/MM 키 핸들러 ──────────────────────────────────────────────────
        private void txtYY_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == global::System.Windows.Forms.Keys.Return)
            { e.SuppressKeyPress = true; _txtMM.Focus(); _txtMM.SelectAll(); }
        }

        private void txtMM_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == global::System.Windows.Forms.Keys.Return)
            { e.SuppressKeyPress = true; _cboBuse.Focus(); return; }
            // F3 moves back from the month to the year field.
            if (e.KeyCode == global::System.Windows.Forms.Keys.F3)
            { _txtYY.Focus(); _txtYY.SelectAll(); }
        }

        // ── 거래처 ────────────────────────────────────────────────────────────
        private void txtCustNm_TextChanged(object sender, global::System.EventArgs e)
        {
            // Clearing the customer name drops the customer code, which removes the customer
            // filter from searches and from the print condition.
            if (_txtCustNm.Text.Trim().Length == 0) _txtCustCd.Text = "";
        }

        private void txtCustNm_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == global::System.Windows.Forms.Keys.Return)
            { e.SuppressKeyPress = true; DoCustSearch(); return; }
            // F1 is also marked handled so the key goes no further once the lookup has run.
            if (e.KeyCode == global::System.Windows.Forms.Keys.F1)
            { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        private void txtCustCd_KeyDown(object sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            // The code box is read-only but still takes Enter to run the search.
            if (e.KeyCode == global::System.Windows.Forms.Keys.Return)
            { e.SuppressKeyPress = true; ProSearch(); }
        }

        private void btnPickCust_Click(object sender, global::System.EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string kw = (_txtCustNm.Text ?? "").Trim();
            // With no keyword the lookup is not opened and focus returns to the name box.
            if (kw.Length == 0) { _txtCustNm.Focus(); return; }
            try
            {
                var sel = CustSearchHelper.Search(kw, "매출처", "", this);
                // A null selection means the picker was cancelled; the previous code and name stay
                // as they were.
                if (sel == null) return;
                // The code is set before the name because assigning the name fires TextChanged. A
                // non-empty name leaves the code in place, but a blank Sangho would clear the code
                // just set.
                _txtCustCd.Text = sel.CustCd;
                _txtCustNm.Text = sel.Sangho;
                ProSearch();
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmSEG018.DoCustSearch", ex); }
        }

        // ── 조회 ──────────────────────────────────────────────────────────────
        private void ProSearch()
        {
            // Val reads the leading number and ignores trailing text, so "2024x" gives 2024 and a
            // blank gives 0, which the range check then rejects. Rounding turns "3.6" into 4.
            int yy = (int)global::System.Math.Round(global::Microsoft.VisualBasic.Conversion.Val(_txtYY.Text.Trim()));
            int mm = (int)global::System.Math.Round(global::Microsoft.VisualBasic.Conversion.Val(_txtMM.Text.Trim()));
            if (yy < 1900 || yy > 2100 || mm < 1 || mm > 12)
            {
                global::System.Windows.Forms.MessageBox.Show(
                    "매입월을 확인하세요.", this.Text,
                    global::System.Windows.Forms.MessageBoxButtons.OK,
                    global::System.Windows.Forms.MessageBoxIcon.Warning);
                _txtYY.Focus(); return;
            }
            // Zero-padded to six digits; year 2024 and month 3 give "202403".
            string ym = string.Format("{0:0000}{1:00}", yy, mm);
            string buse = CboBuseCd();
            string cust = (_txtCustCd.Text ?? "").Trim();

            try
            {
                // The finally block restores the cursor and resumes grid layout even when loading
                // fails. A failure partway through leaves the rows added so far in the grid.
                this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                decimal g=0,bg=0,h=0, sg=0,bs=0,sh=0, cg=0,cb=0,ch=0;
                int n = 0;

                // A blank department or customer is passed as null, meaning no filter on that
                // field.
                var query = new SylaFen.Core.Models.LedgerQuery {
                    Saup = AppGlobals.SaupCd, Ym = ym,
                    CustCd = cust.Length > 0 ? cust : null,
                    Buse = buse.Length > 0 ? buse : null };
                global::System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.InvoiceReconcileRow> rows;
                // Without an API session the report is read from the database through the service
                // layer; with one it goes through the API client. That call is waited on
                // synchronously, so the UI thread blocks until it returns. GetResult rethrows the
                // original exception into the catch below rather than an AggregateException.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new SylaFen.Core.Services.SalesService(
                        new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSalesInvoiceReconcile(query);
                else
                    rows = QuatafenApiClient.Instance.GetSalesInvoiceReconcileAsync(query).GetAwaiter().GetResult();

                foreach (var r in rows)
                {
                    // Null amounts from either data source count as zero, so a customer with no
                    // invoices still gets all three rows.
                    decimal getNum(decimal? v) => v.GetValueOrDefault();
                    // The sales total is taken from hap as delivered, while the issued total is
                    // summed here from segum and bisegum.
                    decimal g_=getNum(r.gwase),bg_=getNum(r.bigwase),h_=getNum(r.hap);
                    decimal sg_=getNum(r.segum),bs_=getNum(r.bisegum),sh_=sg_+bs_;
                    // Not issued is sales minus issued for each tax column. For example, taxable
                    // sales of 1,000,000 with 600,000 issued gives 400,000. It goes negative when
                    // more was issued than sold.
                    decimal cg_=g_-sg_,cb_=bg_-bs_,ch_=cg_+cb_;
                    // Each customer yields three rows: sales, issued and not issued. Only the
                    // first carries the customer columns. The blank key cells in the other two
                    // depend on the grid staying unsorted. The nine values must match the column
                    // order set in InitializeComponent_Impl.
                    int r0=dgv.Rows.Add(new object[]{(r.custcd??"").Trim(),(r.sangho??"").Trim(),(r.name??"").Trim(),(r.taxno??"").Trim(),(r.telno1??"").Trim(),"매출",Fmt(g_),Fmt(bg_),Fmt(h_)});
                    int r1=dgv.Rows.Add(new object[]{"","","","","","발행",Fmt(sg_),Fmt(bs_),Fmt(sh_)});
                    int r2=dgv.Rows.Add(new object[]{"","","","","","미발행",Fmt(cg_),Fmt(cb_),Fmt(ch_)});
                    StyleGroup(r0); StyleGroup(r1); StyleGroup(r2);
                    g+=g_;bg+=bg_;h+=h_; sg+=sg_;bs+=bs_;sh+=sh_; cg+=cg_;cb+=cb_;ch+=ch_;
                    n++;
                }
                // The three total rows are added even when nothing matched, so an empty result
                // still shows zero totals.
                int t0=dgv.Rows.Add(new object[]{"","합계","","","","매출",Fmt(g),Fmt(bg),Fmt(h)});
                int t1=dgv.Rows.Add(new object[]{"","","","","","발행",Fmt(sg),Fmt(bs),Fmt(sh)});
                int t2=dgv.Rows.Add(new object[]{"","","","","","미발행",Fmt(cg),Fmt(cb),Fmt(ch)});
                StyleTotal(t0);StyleTotal(t1);StyleTotal(t2);

                // n counts customers, not grid rows; the grid holds 3n + 3 rows including the
                // totals.
                lblStatus.Text = $"  조회 완료 — {ym}   거래처 {n}건";
                if (n == 0) global::System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.",
                    this.Text, global::System.Windows.Forms.MessageBoxButtons.OK,
                    global::System.Windows.Forms.MessageBoxIcon.Warning);
            }
            catch (global::System.Exception ex)
            {
                ErrorLogger.Log("frmSEG018.ProSearch", ex);
                global::System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally { dgv.ResumeLayout(); this.Cursor = global::System.Windows.Forms.Cursors.Default; }
        }

        private void StyleGroup(int rowIndex)
        {
            var r = dgv.Rows[rowIndex];
            r.DefaultCellStyle.BackColor = global::System.Drawing.Color.FromArgb(240, 240, 240);
        }

        private void StyleTotal(int rowIndex)
        {
            var r = dgv.Rows[rowIndex];
            r.DefaultCellStyle.BackColor = global::System.Drawing.Color.FromArgb(232, 238, 250);
            r.DefaultCellStyle.Font = new global::System.Drawing.Font("굴림", 10, global::System.Drawing.FontStyle.Bold);
        }

        /// <summary>
        /// Thousands separators with up to two decimals and no trailing zeros: 1234567.5 shows as
        /// "1,234,567.5" and 0 as "0". Separators follow the current culture.
        /// </summary>
        private static string Fmt(decimal v) => v.ToString("#,##0.##");

        private class QRow
        {
            public string custcd  { get; set; }
            public string sangho  { get; set; }
            public string name    { get; set; }
            public string taxno   { get; set; }
            public string telno1  { get; set; }
            public decimal? gwase  { get; set; }
            public decimal? bigwase{ get; set; }
            public decimal? hap    { get; set; }
            public decimal? segum  { get; set; }
            public decimal? bisegum{ get; set; }
            public decimal? sehap  { get; set; }
            public decimal? chase  { get; set; }
            public decimal? chabi  { get; set; }
            public decimal? chahap { get; set; }
        }

        // ── 인쇄/엑셀 ────────────────────────────────────────────────────────
        private string BuildCond()
        {
            var parts = new global::System.Collections.Generic.List<string>();
            parts.Add("매입월 " + _txtYY.Text + "-" + _txtMM.Text);
            // Department and customer are listed only when a code is set. A typed customer name
            // with no looked-up code is left out, matching how ProSearch filters.
            if (!string.IsNullOrEmpty(CboBuseCd()))           parts.Add("영업부서 " + _cboBuse.Text);
            if (!string.IsNullOrEmpty(_txtCustCd.Text.Trim())) parts.Add("매출처 " + _txtCustCd.Text + " " + _txtCustNm.Text);
            // Parts are joined with three spaces, e.g. "매입월 2024-03   영업부서 P01 ...".
            return string.Join("   ", parts);
        }

        private void btnSearch_Click(object sender, global::System.EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, global::System.EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "매입계산서집계", BuildCond());
        private void btnExcel_Click(object sender, global::System.EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "매입계산서집계", BuildCond());
        private void btnPrintSetup_Click(object sender, global::System.EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, global::System.EventArgs e) => this.Close();

        private void SaveSettings()
        {
            // Registry errors are ignored, so a failure here never interrupts closing or resizing.
            try { using var k = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT); if (k == null) return;
                k.SetValue("FORM_LEFT",   this.Left,   global::Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_TOP",    this.Top,    global::Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH",  this.Width,  global::Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", this.Height, global::Microsoft.Win32.RegistryValueKind.DWord);
            } catch { }
        }
        private void RestoreSettings()
        {
            // On first run the key is missing and the designer size stays. Missing values default
            // to 40, 40, 1080 by 720. Stored width and height are raised to at least MinimumSize,
            // 1000 by 640, so a smaller saved size cannot shrink the form below its fixed layout.
            // ToInteger also accepts values stored as strings.
            try { using var k = global::Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT); if (k == null) return;
                this.SetBounds(
                    global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_LEFT",   40)),
                    global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_TOP",    40)),
                    global::System.Math.Max(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1080)), this.MinimumSize.Width),
                    global::System.Math.Max(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 720)),  this.MinimumSize.Height));
            } catch { }
        }

        private void InitializeComponent_Impl()
        {
            // These assignments go through the wrapper properties, not the fields, because the
            // property setters attach the Click, KeyDown and TextChanged handlers. The styling
            // below then works on the backing fields.
            tsMain        = new global::System.Windows.Forms.ToolStrip();
            btnSearch     = new global::System.Windows.Forms.ToolStripButton();
            btnPrint      = new global::System.Windows.Forms.ToolStripButton();
            btnExcel      = new global::System.Windows.Forms.ToolStripButton();
            btnPrintSetup = new global::System.Windows.Forms.ToolStripButton();
            btnClose      = new global::System.Windows.Forms.ToolStripButton();

            pnlTop     = new global::System.Windows.Forms.Panel();
            txtYY      = new global::System.Windows.Forms.TextBox();
            txtMM      = new global::System.Windows.Forms.TextBox();
            btnCal     = new global::System.Windows.Forms.Button();
            txtSaup    = new global::System.Windows.Forms.TextBox();
            cboBuse    = new global::System.Windows.Forms.ComboBox();
            txtCustCd  = new global::System.Windows.Forms.TextBox();
            txtCustNm  = new global::System.Windows.Forms.TextBox();
            btnPickCust = new global::System.Windows.Forms.Button();
            dgv        = new global::System.Windows.Forms.DataGridView();
            stBar      = new global::System.Windows.Forms.StatusStrip();
            lblStatus  = new global::System.Windows.Forms.ToolStripStatusLabel();

            this.SuspendLayout();
            this.Text          = "매입계산서집계";
            // The Tag holds the same key that Form_FormClosed passes to RemoveMenuTab.
            this.Tag           = "FRMSEG018";
            this.BackColor     = global::System.Drawing.Color.FromArgb(240, 242, 248);
            // Scaling is off because every child below is placed at fixed pixel coordinates.
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize   = new global::System.Drawing.Size(1000, 640);
            this.KeyPreview    = true;
            this.Size          = new global::System.Drawing.Size(1080, 720);

            _tsMain.BackColor    = global::System.Drawing.Color.FromArgb(51, 68, 100);
            _tsMain.GripStyle    = global::System.Windows.Forms.ToolStripGripStyle.Hidden;
            _tsMain.ImageScalingSize = new global::System.Drawing.Size(20,20);
            _tsMain.Renderer     = new DarkRenderer();
            SetTsBtn(_btnSearch,     "조회(F6)",  Ic("V"), global::System.Drawing.Color.FromArgb(0,100,180));
            SetTsBtn(_btnPrint,      "인쇄(F9)",  Ic("P"), global::System.Drawing.Color.FromArgb(80,90,120));
            SetTsBtn(_btnExcel,      "엑셀(F10)", Ic("X"), global::System.Drawing.Color.FromArgb(0,130,80));
            SetTsBtn(_btnPrintSetup, "설정(F12)", Ic("T"), global::System.Drawing.Color.FromArgb(90,100,110));
            SetTsBtn(_btnClose,      "종료(ESC)", Ic("X"), global::System.Drawing.Color.FromArgb(140,30,30));
            _tsMain.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
                _btnSearch, new global::System.Windows.Forms.ToolStripSeparator(),
                _btnPrint, _btnExcel, new global::System.Windows.Forms.ToolStripSeparator(),
                _btnPrintSetup, _btnClose
            });

            pnlTop.Dock      = global::System.Windows.Forms.DockStyle.Top;
            pnlTop.Height    = 44;
            pnlTop.BackColor = SaleReportHelper.PanelBg;
            AddLbl(pnlTop, "매입월", 8, 12);
            StyleNum(_txtYY, 56, 50, 8); StyleNum(_txtMM, 110, 36, 8);
            _btnCal.SetBounds(150, 8, 24, 22); _btnCal.Text = "…";
            _btnCal.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            _btnCal.BackColor = global::System.Drawing.Color.FromArgb(60, 80, 120);
            _btnCal.ForeColor = global::System.Drawing.Color.White;
            _btnCal.TabStop   = false;
            AddLbl(pnlTop, "영업부서", 182, 12); StyleCbo(_cboBuse, 255, 150, 8);
            AddLbl(pnlTop, "매출처", 418, 12);
            // The customer code sits to the right of the name box and is read-only. It is filled
            // only by the customer lookup and cleared when the name is emptied.
            StyleTxt(_txtCustCd, 696, 80, 8); _txtCustCd.ReadOnly = true; _txtCustCd.BackColor = global::System.Drawing.Color.FromArgb(235, 238, 245);
            StyleTxt(_txtCustNm, 462, 230, 8);
            _btnPickCust.SetBounds(780, 8, 28, 24); _btnPickCust.Text = "🔍";
            _btnPickCust.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            _btnPickCust.BackColor = global::System.Drawing.Color.FromArgb(60, 80, 120);
            _btnPickCust.ForeColor = global::System.Drawing.Color.White;
            _btnPickCust.TabStop   = false;
            AddLbl(pnlTop, "사업장", 824, 12);
            StyleTxt(_txtSaup, 868, 220, 8); _txtSaup.ReadOnly = true; _txtSaup.BackColor = global::System.Drawing.Color.FromArgb(235, 238, 245);
            pnlTop.Controls.AddRange(new global::System.Windows.Forms.Control[] {
                _txtYY, _txtMM, _btnCal, _cboBuse, _txtCustCd, _txtCustNm, _btnPickCust, _txtSaup });

            ConfigGrid(_dgv, 22);
            _dgv.Dock = global::System.Windows.Forms.DockStyle.Fill;
            _dgv.Columns.Add(NewCol("코드",        70,  global::System.Drawing.ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("상호",        200, global::System.Drawing.ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("대표자",      90,  global::System.Drawing.ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("사업자번호",  120, global::System.Drawing.ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("전화번호",    120, global::System.Drawing.ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("구분",        70,  global::System.Drawing.ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("과세",        130, global::System.Drawing.ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("면세",        130, global::System.Drawing.ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("합계",        140, global::System.Drawing.ContentAlignment.MiddleRight));
            // The code and name columns stay in view while the amount columns scroll horizontally.
            _dgv.Columns[0].Frozen = true; _dgv.Columns[1].Frozen = true;

            stBar.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = global::System.Drawing.Color.White;
            lblStatus.Font      = new global::System.Drawing.Font("굴림", 10, global::System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize  = true; lblStatus.Spring = true;
            lblStatus.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last-added control back to the first. The status strip
            // takes the bottom, then the toolbar and panel stack at the top, and the Fill grid,
            // added first, gets whatever space remains. Changing this order changes which control
            // claims the edges.
            this.Controls.Add(_dgv);
            this.Controls.Add(pnlTop);
            this.Controls.Add(_tsMain);
            this.Controls.Add(stBar);
            SylaFen.DateInputFormatter.Attach(_txtYY, _txtMM);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void AddLbl(global::System.Windows.Forms.Control parent, string text, int x, int y)
        {
            var lbl = new global::System.Windows.Forms.Label {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = global::System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = global::System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle
            };
            // Width is the measured caption plus 14 pixels of padding. The fields after each label
            // sit at fixed x positions, so a longer caption can run under the next field.
            lbl.SetBounds(x, y, global::System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(global::System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lbl = new global::System.Windows.Forms.Label {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = global::System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = global::System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(global::System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor = global::System.Drawing.Color.White;
            tb.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right;
        }

        private static void StyleTxt(global::System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor = global::System.Drawing.Color.White;
        }

        private static void StyleCbo(global::System.Windows.Forms.ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            // DropDownList limits the text to one of the loaded items, which CboBuseCd relies on
            // when splitting out the code.
            cbo.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbo.Font = new global::System.Drawing.Font("굴림", 9, global::System.Drawing.FontStyle.Bold);
        }

        private void ConfigGrid(global::System.Windows.Forms.DataGridView g, int rowH)
        {
            g.BackgroundColor = global::System.Drawing.Color.White;
            g.BorderStyle     = global::System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode   = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect     = false; g.ReadOnly = true;
            g.Font = new global::System.Drawing.Font("굴림", 10, global::System.Drawing.FontStyle.Regular);
            g.GridColor = global::System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor = global::System.Drawing.Color.White;
            hs.Font = AppFontManager.GridRowFont(global::System.Drawing.FontStyle.Bold);
            hs.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = global::System.Drawing.Color.White;
        }

        private global::System.Windows.Forms.DataGridViewTextBoxColumn NewCol(
            string text, int width, global::System.Drawing.ContentAlignment align)
        {
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            var a = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            if (align == global::System.Drawing.ContentAlignment.MiddleCenter) a = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            else if (align == global::System.Drawing.ContentAlignment.MiddleRight) a = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;

            var c = new global::System.Windows.Forms.DataGridViewTextBoxColumn {
                // Sorting is disabled because each customer's three rows and the total rows must
                // stay in the order ProSearch adds them.
                HeaderText = text, Width = width, SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable
            };
            c.DefaultCellStyle = new global::System.Windows.Forms.DataGridViewCellStyle {
                Alignment = a, ForeColor = global::System.Drawing.Color.Black
            };
            return c;
        }

        private class DarkRenderer : global::System.Windows.Forms.ToolStripProfessionalRenderer
        { public DarkRenderer() : base(new DarkColors()) { } }
        private class DarkColors : global::System.Windows.Forms.ProfessionalColorTable
        {
            /// <summary>
            /// Every gradient stop and the border use one color so the toolbar draws as a flat bar
            /// matching its BackColor.
            /// </summary>
            public override global::System.Drawing.Color ToolStripGradientBegin => global::System.Drawing.Color.FromArgb(51,68,100);
            public override global::System.Drawing.Color ToolStripGradientMiddle => global::System.Drawing.Color.FromArgb(51,68,100);
            public override global::System.Drawing.Color ToolStripGradientEnd => global::System.Drawing.Color.FromArgb(51,68,100);
            public override global::System.Drawing.Color ToolStripBorder => global::System.Drawing.Color.FromArgb(51,68,100);
        }

        private static void SetTsBtn(global::System.Windows.Forms.ToolStripButton b, string txt,
            global::System.Drawing.Image icon, global::System.Drawing.Color bg)
        {
            // The fixed 104 by 32 size lines the toolbar buttons up whatever their caption.
            b.Text = txt; b.AutoSize = false; b.Size = new global::System.Drawing.Size(104, 32);
            b.Image = icon;
            b.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign  = global::System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = global::System.Drawing.Color.White;
            b.Font = new global::System.Drawing.Font("굴림", 10, global::System.Drawing.FontStyle.Bold);
            b.Padding = new global::System.Windows.Forms.Padding(4, 0, 8, 0);
        }
        private static global::System.Drawing.Image Ic(string letter)
        {
            // The 20 by 20 bitmap matches the toolbar ImageScalingSize, so the icon is drawn
            // without rescaling. It is returned undisposed because the button keeps using it.
            var bmp = new global::System.Drawing.Bitmap(20,20);
            using (var g = global::System.Drawing.Graphics.FromImage(bmp)) {
                g.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new global::System.Drawing.Font("굴림", 10, global::System.Drawing.FontStyle.Bold)) {
                    using (var sf = new global::System.Drawing.StringFormat { Alignment = global::System.Drawing.StringAlignment.Center, LineAlignment = global::System.Drawing.StringAlignment.Center }) {
                        g.DrawString(letter, f, global::System.Drawing.Brushes.White, new global::System.Drawing.RectangleF(0,0,20,20), sf);
                    }
                }
            }
            return bmp;
        }

        private global::System.Windows.Forms.ToolStrip _tsMain;
        private global::System.Windows.Forms.ToolStripButton _btnSearch;
        private global::System.Windows.Forms.ToolStripButton _btnPrint;
        private global::System.Windows.Forms.ToolStripButton _btnExcel;
        private global::System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private global::System.Windows.Forms.ToolStripButton _btnClose;
        private global::System.Windows.Forms.Panel pnlTop;
        private global::System.Windows.Forms.TextBox _txtYY;
        private global::System.Windows.Forms.TextBox _txtMM;
        private global::System.Windows.Forms.Button _btnCal;
        private global::System.Windows.Forms.TextBox _txtSaup;
        private global::System.Windows.Forms.ComboBox _cboBuse;
        private global::System.Windows.Forms.TextBox _txtCustCd;
        private global::System.Windows.Forms.TextBox _txtCustNm;
        private global::System.Windows.Forms.Button _btnPickCust;
        private global::System.Windows.Forms.DataGridView _dgv;
        private global::System.Windows.Forms.StatusStrip stBar;
        private global::System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private global::System.Windows.Forms.ToolStrip tsMain
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._tsMain; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._tsMain = value; }
        }

        /// <summary>
        /// Each setter unhooks the handler from the old control before hooking the new one, so
        /// reassigning a control never leaves a handler wired twice or on a discarded control.
        /// </summary>
        private global::System.Windows.Forms.ToolStripButton btnSearch
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnSearch; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnSearch != null) this._btnSearch.Click -= this.btnSearch_Click;
                this._btnSearch = value;
                if (this._btnSearch != null) this._btnSearch.Click += this.btnSearch_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnPrint
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnPrint; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnPrint != null) this._btnPrint.Click -= this.btnPrint_Click;
                this._btnPrint = value;
                if (this._btnPrint != null) this._btnPrint.Click += this.btnPrint_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnExcel
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnExcel; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnExcel != null) this._btnExcel.Click -= this.btnExcel_Click;
                this._btnExcel = value;
                if (this._btnExcel != null) this._btnExcel.Click += this.btnExcel_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnPrintSetup; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnPrintSetup != null) this._btnPrintSetup.Click -= this.btnPrintSetup_Click;
                this._btnPrintSetup = value;
                if (this._btnPrintSetup != null) this._btnPrintSetup.Click += this.btnPrintSetup_Click;
            }
        }

        private global::System.Windows.Forms.ToolStripButton btnClose
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnClose; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnClose != null) this._btnClose.Click -= this.btnClose_Click;
                this._btnClose = value;
                if (this._btnClose != null) this._btnClose.Click += this.btnClose_Click;
            }
        }

        private global::System.Windows.Forms.TextBox txtYY
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtYY; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtYY != null) this._txtYY.KeyDown -= this.txtYY_KeyDown;
                this._txtYY = value;
                if (this._txtYY != null) this._txtYY.KeyDown += this.txtYY_KeyDown;
            }
        }

        private global::System.Windows.Forms.TextBox txtMM
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtMM; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtMM != null) this._txtMM.KeyDown -= this.txtMM_KeyDown;
                this._txtMM = value;
                if (this._txtMM != null) this._txtMM.KeyDown += this.txtMM_KeyDown;
            }
        }

        private global::System.Windows.Forms.Button btnCal
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnCal; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnCal != null) this._btnCal.Click -= this.btnCal_Click;
                this._btnCal = value;
                if (this._btnCal != null) this._btnCal.Click += this.btnCal_Click;
            }
        }

        private global::System.Windows.Forms.TextBox txtSaup
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtSaup; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._txtSaup = value; }
        }

        private global::System.Windows.Forms.ComboBox cboBuse
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._cboBuse; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._cboBuse = value; }
        }

        private global::System.Windows.Forms.TextBox txtCustCd
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtCustCd; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtCustCd != null) this._txtCustCd.KeyDown -= this.txtCustCd_KeyDown;
                this._txtCustCd = value;
                if (this._txtCustCd != null) this._txtCustCd.KeyDown += this.txtCustCd_KeyDown;
            }
        }

        private global::System.Windows.Forms.TextBox txtCustNm
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtCustNm; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._txtCustNm != null)
                {
                    this._txtCustNm.TextChanged -= this.txtCustNm_TextChanged;
                    this._txtCustNm.KeyDown     -= this.txtCustNm_KeyDown;
                }
                this._txtCustNm = value;
                if (this._txtCustNm != null)
                {
                    this._txtCustNm.TextChanged += this.txtCustNm_TextChanged;
                    this._txtCustNm.KeyDown     += this.txtCustNm_KeyDown;
                }
            }
        }

        private global::System.Windows.Forms.Button btnPickCust
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnPickCust; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (this._btnPickCust != null) this._btnPickCust.Click -= this.btnPickCust_Click;
                this._btnPickCust = value;
                if (this._btnPickCust != null) this._btnPickCust.Click += this.btnPickCust_Click;
            }
        }

        private global::System.Windows.Forms.DataGridView dgv
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._dgv; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._dgv = value; }
        }
    }
}
