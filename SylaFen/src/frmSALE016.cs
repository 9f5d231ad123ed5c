using System;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSALE016 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Scope limits the query and the printed conditions to the current user's sales scope.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();
        private System.ComponentModel.IContainer components;

        public frmSALE016()
        {
            InitializeComponent();
            // InitializeComponent is empty, and all controls are built here. Assigning each
            // control property runs its setter, which attaches the event handlers.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            // Handlers are attached after construction, so the layout done in
            // InitializeComponent_Impl raises none of them.
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the date defaults and the department list load.
            RestoreSettings();

            var today = DateTime.Now;
            // The period defaults to the current year and month.
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            LoadBuse();
            // A user bound to a sacd doesn't pick a department, so the combo is hidden.
            if (Scope.HasSacd) SearchHide.HideCombo(pnlSearch, cboBuse);
        }
        private bool _formShown;
        private void Form_Shown(object sender, EventArgs e)
        {
            // Resize events fire before this point, including from SetBounds in RestoreSettings.
            // The flag keeps them from writing the registry until the form is shown.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, so a minimized position is never restored.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE016");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Runs before the focused control's KeyDown, so these keys work from any field. F3 and F2
        /// are left to the per-control handlers.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                // Print and export both receive the detail grid and the summary grid, together
                // with the period and condition text.
                case Keys.F9: GridReportHelper.Print016Report(this, dgv, dgvHap, "분기매출신장", BuildPeriodStr(), BuildCondStr()); return true;
                case Keys.F10: GridReportHelper.ExcelExport016(this, dgv, dgvHap, "분기매출신장", BuildPeriodStr(), BuildCondStr()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ===================================================================
        // 영업부서 콤보
        // ===================================================================
        private void LoadBuse()
        {
            try
            {
                cboBuse.Items.Clear();
                // The blank first item stands for all departments, and SelectedIndex 0 below makes
                // it the default.
                cboBuse.Items.Add(""); // 전체 = 공란
                using var cn = DbHelper.GetMainConnection();
                var rows = cn.Query(
                    @"SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010 
                     WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList();
                foreach (var r in rows)
                    cboBuse.Items.Add($"{(string)r.cd} {(string)r.nm}");
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE016.LoadBuse", ex); }
        }

        private static string CodeOf(ComboBox cbo)
        {
            // Combo items are "code name", so the code is the text before the first space. The
            // blank first item yields "", meaning all departments. A code must not contain a
            // space.
            var t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
            int s = t.IndexOf(' ');
            return (s > 0 ? t.Substring(0, s) : t).Trim();
        }
        private static string NameOf2(ComboBox cbo)
        {
            // Everything after the first space is the name, so names may contain spaces. An item
            // without a space yields "".
            var t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
            int s = t.IndexOf(' ');
            return (s > 0 ? t.Substring(s + 1) : "").Trim();
        }

        // ===================================================================
        // 달력 / 키
        // ===================================================================
        private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // Suppressing the key stops the Enter from being processed further, for example as a
            // beep, after focus moves.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; cboBuse.Focus(); }
            else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }
        private void cboBuse_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); }
            else if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
            else if (e.KeyCode == Keys.F2) cboBuse.DroppedDown = true;
        }
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F3) cboBuse.Focus();
        }
        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued until focus handling completes. Otherwise a mouse click that
            // gives focus would replace the selection with a caret.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void DoCustSearch()
        {
            string nm = txtCust.Text.Trim();
            // An empty name clears the code, so the search runs without a customer filter.
            if (nm.Length == 0) { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }
            try
            {
                var r = CustSearchHelper.Search(nm, "매출처", "", this, null, Scope.Sacd, null, false);
                // With no result the code is cleared but the typed text is kept, so it can be
                // corrected and searched again.
                if (r == null) { txtCode.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return; }
                txtCode.Text = r.CustCd;
                txtCust.Text = r.Sangho;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE016.DoCustSearch", ex); }
        }

        // ===================================================================
        // 조회
        // ===================================================================
        private static string YmAdd(int yy, int mm, int diff) => new DateTime(yy, mm, 1).AddMonths(diff).ToString("yyyyMM");

        private void ProSearch()
        {
            // Conversion.Val reads the leading numeric part and yields 0 for text that doesn't
            // start with a number. That 0 fails the year check below. Rounding turns fractional
            // input into a whole number.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // Only years from 1900 and months 1..12 are accepted. YmAdd builds a DateTime from
            // these values, outside the try block.
            if (yy < 1900 || mm < 1 || mm > 12) { MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return; }
            // ym0 is the chosen month and ym1..ym3 step back one, two and three months. YmAdd
            // rolls over the year: month 2 with diff -3 yields month 11 of the previous year.
            string ym0 = $"{yy:0000}{mm:00}", ym1 = YmAdd(yy, mm, -1), ym2 = YmAdd(yy, mm, -2), ym3 = YmAdd(yy, mm, -3);
            // The customer filter comes from txtCode, which only the lookup fills, and not from
            // the typed name. An empty department code means all departments.
            string buse = CodeOf(cboBuse), cod = txtCode.Text.Trim();
            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are emptied before the query. A failed query or a refused scope
                // therefore leaves them empty rather than showing the previous result.
                dgv.SuspendLayout(); dgv.Rows.Clear();
                dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

                var q = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd, Ym0 = ym0, Ym1 = ym1, Ym2 = ym2, Ym3 = ym3,
                    Buse = buse.Length > 0 ? buse : null,
                    CustCd = cod.Length > 0 ? cod : null,
                };
                // Returning here still runs the finally block, so layout and the cursor are
                // restored.
                if (!Scope.Apply(q, this, Text)) return;
                // Uses the local repository when the API client is not logged in or the scope
                // carries a sacd, and the API otherwise. The API call blocks the UI thread until
                // it returns. GetResult rethrows its exception unwrapped into the catch below.
                var db = (!QuatafenApiClient.Instance.IsLoggedIn || Scope.HasSacd)
                    ? new SylaFen.Core.Services.SalesService(
                            new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetQuarterly(q)
                    : QuatafenApiClient.Instance.GetSaleQuarterlyAsync(q).GetAwaiter().GetResult();
                // These are the summary-row totals. savgT is the sum of the unrounded per-row
                // averages, so it can differ from summing the displayed, rounded cells.
                decimal s3 = 0, s2 = 0, s1 = 0, savgT = 0, sdangT = 0, mi3T = 0, mi2T = 0, mi1T = 0, mdangT = 0, miHab = 0;

                foreach (var r in db)
                {
                    string custcd = (r.custcd ?? "").Trim();
                    decimal m3 = r.m3, m2 = r.m2, m1 = r.m1, dang = r.dang;
                    decimal mi3 = r.mi3, mi2 = r.mi2, mi1 = r.mi1, midang = r.midang;
                    // Exact decimal division before formatting. A sum of 100 gives 33.333...,
                    // which shows as 33.33 under "#,##0.##".
                    decimal savg = (m1 + m2 + m3) / 3m;
                    decimal sinja = dang - savg;
                    // Growth rate in percent. Example: m3 = 100, m2 = 200, m1 = 300 gives savg =
                    // 200; dang = 250 gives sinja = 50 and sinjb = 25. A zero average shows 0
                    // instead of dividing by zero, which throws for decimal.
                    decimal sinjb = savg != 0 ? dang / savg * 100m - 100m : 0m;
                    decimal mavg = (mi1 + mi2 + mi3) / 3m;
                    miHab += mi1 + mi2 + mi3;
                    // A row is hidden only when its three-month sales average, current-month sales
                    // and three-month receivable average are all zero. miHab is added before this
                    // skip, but a skipped row always has mi1 + mi2 + mi3 = 0, so the order doesn't
                    // change the total.
                    if (savg == 0 && dang == 0 && mavg == 0) continue;

                    // The argument order must match the 14 columns added to dgv in
                    // InitializeComponent_Impl.
                    dgv.Rows.Add(
                        custcd,
                        (r.sangho ?? "").Trim(), m3.ToString("#,##0.##"), m2.ToString("#,##0.##"),
                        m1.ToString("#,##0.##"), savg.ToString("#,##0.##"), dang.ToString("#,##0.##"),
                        sinja.ToString("#,##0.##"), sinjb.ToString("0.##"),
                        mi3.ToString("#,##0.##"), mi2.ToString("#,##0.##"), mi1.ToString("#,##0.##"),
                        mavg.ToString("#,##0.##"), midang.ToString("#,##0.##"));

                    s3 += m3; s2 += m2; s1 += m1; savgT += savg; sdangT += dang;
                    mi3T += mi3; mi2T += mi2; mi1T += mi1; mdangT += midang;
                }

                decimal sj = sdangT - savgT;
                // The total rate is computed from the summed columns, not averaged from the row
                // rates. Rows with a zero average still add their current-month sales to sdangT.
                decimal sb = savgT != 0 ? sdangT / savgT * 100m - 100m : 0m;
                // Twelve values in the order of dgvHap's columns, which lack the code and name
                // columns of dgv. The receivable average is miHab / 3, the sum of every row's
                // receivable average.
                dgvHap.Rows.Add(
                    s3.ToString("#,##0.##"), s2.ToString("#,##0.##"), s1.ToString("#,##0.##"),
                    savgT.ToString("#,##0.##"), sdangT.ToString("#,##0.##"),
                    sj.ToString("#,##0.##"), sb.ToString("0.##"),
                    mi3T.ToString("#,##0.##"), mi2T.ToString("#,##0.##"), mi1T.ToString("#,##0.##"),
                    (miHab / 3m).ToString("#,##0.##"), mdangT.ToString("#,##0.##"));
                // dgvHap was cleared above and gets one row, so the last row and row 0 are the
                // same row.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                var hap = dgvHap.Rows[0].DefaultCellStyle;
                hap.BackColor = Color.FromArgb(232, 236, 246); hap.Font = AppFontManager.GridRowFont(FontStyle.Bold);

                lblStatus.Text = $"  조회 완료 — 전3월 {ym3} · 전2월 {ym2} · 전월 {ym1} · 당월 {ym0}   {dgv.Rows.Count:#,##0}건   3개월평균합 {savgT:#,##0}   당월합 {sdangT:#,##0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE016.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgvHap.ResumeLayout(); dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private string BuildPeriodStr()
        {
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // With an invalid year or month the raw text is printed as is, so printing and export
            // still work.
            if (yy < 1900 || mm < 1 || mm > 12) return txtYY.Text + "-" + txtMM.Text;
            return $"{txtYY.Text}-{txtMM.Text} (전3월 {YmAdd(yy, mm, -3)} ~ 당월 {yy:0000}{mm:00})";
        }
        private string BuildCondStr()
        {
            string bs = NameOf2(cboBuse);
            var c = bs.Length > 0 ? "영업부서 : " + bs : "영업부서 : 전체";
            // Tests txtCode to match the filter ProSearch applies. Typed text that was never
            // looked up is not printed as a condition.
            if (txtCode.Text.Trim().Length > 0) c += "   매출처 : " + txtCust.Text.Trim();
            return Scope.AppendTo(c);
        }

        // ===================================================================
        // 버튼
        // ===================================================================
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) =>
            GridReportHelper.Print016Report(this, dgv, dgvHap, "분기매출신장", BuildPeriodStr(), BuildCondStr());
        private void btnExcel_Click(object sender, EventArgs e) =>
            GridReportHelper.ExcelExport016(this, dgv, dgvHap, "분기매출신장", BuildPeriodStr(), BuildCondStr());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ===================================================================
        // 설정 저장 / 복원 (레지스트리)
        // ===================================================================
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE016";
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if missing. The using block closes it
                // after writing.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // The defaults match the form's initial Size. Conversions.ToInteger accepts the
                // DWORD values SaveSettings writes and numeric strings.
                int L = Conversions.ToInteger(key.GetValue("FORM_LEFT", 40));
                int T = Conversions.ToInteger(key.GetValue("FORM_TOP", 40));
                int W = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1280));
                int H = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760));
                // Width and height are kept at least MinimumSize. The position is restored without
                // checking that it lies on a screen.
                SetBounds(L, T, Math.Max(W, MinimumSize.Width), Math.Max(H, MinimumSize.Height));
            }
            catch { }
        }

        // ===================================================================
        // UI 구축 (designer 분리)
        // ===================================================================
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9F, FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);

        /// <summary>
        /// The begin, middle and end gradient colours and the border are the same colour as
        /// tsMain.BackColor.
        /// </summary>
        private sealed class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private sealed class DarkColors : ProfessionalColorTable
        {
            public override System.Drawing.Color ToolStripGradientBegin { get { return System.Drawing.Color.FromArgb(51, 68, 100); } }
            public override System.Drawing.Color ToolStripGradientMiddle { get { return System.Drawing.Color.FromArgb(51, 68, 100); } }
            public override System.Drawing.Color ToolStripGradientEnd { get { return System.Drawing.Color.FromArgb(51, 68, 100); } }
            public override System.Drawing.Color ToolStripBorder { get { return System.Drawing.Color.FromArgb(51, 68, 100); } }
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox();
            txtCust = new TextBox();
            txtCode = new TextBox();
            dgvHap = new DataGridView();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();
            Text = "분기매출신장";
            Tag = "FRMSALE016";
            BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            // No auto scaling, because every control below is placed with fixed pixel coordinates.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new System.Drawing.Size(1100, 620);
            KeyPreview = true;
            Size = new System.Drawing.Size(1280, 760);

            // tsMain
            tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            // The renderer paints the strip's gradient and border in its background colour, so the
            // strip looks flat.
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));

            // The bare separators split search, output and setup/close.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // 조회 조건 패널
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            AddHdr(pnlSearch, "년월", 2, 1, 118);
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 84, 23);

            AddHdr(pnlSearch, "영업부서", 120, 1, 150);
            cboBuse.SetBounds(120, 23, 150, 24);
            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBuse.Font = _tbFont;
            cboBuse.FlatStyle = FlatStyle.Flat;

            AddHdr(pnlSearch, "매출처", 270, 1, 320);
            txtCust.SetBounds(270, 23, 250, 24);
            txtCust.Font = _tbFont;
            txtCust.BorderStyle = BorderStyle.FixedSingle;
            txtCust.BackColor = System.Drawing.Color.White;
            // The name field opens in Hangul input mode for typing customer names.
            txtCust.ImeMode = ImeMode.Hangul;

            // txtCode sits right of txtCust inside the 320-pixel 매출처 header. It is read-only and
            // skipped by Tab, so only the customer lookup sets it.
            txtCode.SetBounds(520, 23, 70, 24);
            txtCode.Font = _tbFont;
            txtCode.BorderStyle = BorderStyle.FixedSingle;
            txtCode.ReadOnly = true;
            txtCode.BackColor = System.Drawing.Color.FromArgb(245, 247, 252);
            txtCode.TabStop = false;
            txtCode.TextAlign = HorizontalAlignment.Left;

            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode });

            // 요약 그리드 (상단 1행 합계) — 12열
            ConfigGrid(dgvHap, 28);
            dgvHap.Dock = DockStyle.Top;
            dgvHap.Height = 60;
            // No scrollbars. Height 60 holds the 28-pixel header and the single 28-pixel row.
            dgvHap.ScrollBars = ScrollBars.None;
            dgvHap.Columns.Add(NewCol("3개월전", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("2개월전", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("전월", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("3개월평균", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("당월매출", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("신장액", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("신장율", 70, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미수(3개월전)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미수(2개월전)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미수(전월)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미수(3개월평균)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미수(당월)", 95, System.Drawing.ContentAlignment.MiddleRight));
            // Sorting is off so that rows keep the order the query returned.
            dgvHap.DefaultCellStyle.ForeColor = Color.Black; foreach (DataGridViewColumn _c in dgvHap.Columns) _c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // 본체 그리드 — 14열
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 170, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("3개월전", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("2개월전", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전월", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("3개월평균", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("당월매출", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("신장액", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("신장율", 70, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미수(3개월전)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미수(2개월전)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미수(전월)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미수(3개월평균)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미수(당월)", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black; foreach (DataGridViewColumn _c in dgv.Columns) _c.SortMode = DataGridViewColumnSortMode.NotSortable;

            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Controls added later are docked first. stBar and tsMain take the bottom and top
            // edges, pnlSearch and dgvHap stack below tsMain, and dgv fills what is left.
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 년월 숫자 자동 포맷
            DateInputFormatter.Attach(txtYY, txtMM, null);

            // Layout is resumed once after all controls are added, then PerformLayout docks them
            // in one pass.
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lab = new Label();
            lab.Text = text; lab.Font = _lblFont; lab.AutoSize = false;
            lab.ForeColor = System.Drawing.Color.FromArgb(50, 60, 80);
            lab.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lab.BackColor = System.Drawing.Color.FromArgb(214, 219, 227); lab.BorderStyle = BorderStyle.FixedSingle;
            lab.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lab);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lab = new Label();
            lab.Text = text; lab.Font = _lblFont; lab.AutoSize = false;
            lab.ForeColor = System.Drawing.Color.FromArgb(50, 60, 80);
            lab.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lab.BackColor = System.Drawing.Color.FromArgb(214, 219, 227); lab.BorderStyle = BorderStyle.FixedSingle;
            lab.SetBounds(x, y, w, 22);
            parent.Controls.Add(lab);
        }
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 24);
            b.Text = "📅"; b.Font = new System.Drawing.Font("Segoe UI Symbol", 10F);
            b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0;
            b.BackColor = System.Drawing.Color.FromArgb(60, 80, 120); b.ForeColor = System.Drawing.Color.White;
            b.TabStop = false; b.Cursor = Cursors.Hand;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = System.Drawing.Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }
        /// <summary>
        /// Read-only, single full-row selection with no user-added rows. rowH sets the row height,
        /// and the header height is always 28.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = System.Drawing.Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor = System.Drawing.Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }
        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped, and any other alignment becomes
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            var a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case System.Drawing.ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case System.Drawing.ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = System.Drawing.Color.Black } };
        }

        /// <summary>
        /// Fixed 110×32 buttons with the icon on the left and the text on the right. Padding keeps
        /// the text off the right edge.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, System.Drawing.Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(110, 32);
            b.Image = icon; b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft; b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws a white letter centred on a 20×20 bitmap to match ImageScalingSize. Each call
        /// returns a new bitmap.
        /// </summary>
        private static System.Drawing.Image Ic(string letter)
        {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new System.Drawing.Font("굴림", 10F, FontStyle.Bold))
                using (var sf = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center })
                    g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStrip tsMain { get { return _tsMain; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { _tsMain = value; } }
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton btnSearch { get { return _btnSearch; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton btnPrint { get { return _btnPrint; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton btnExcel { get { return _btnExcel; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnPrintSetup { get { return _btnPrintSetup; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.ToolStripButton btnClose { get { return _btnClose; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }

        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox _txtYY;
        private System.Windows.Forms.TextBox txtYY { get { return _txtYY; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; } } }
        private System.Windows.Forms.TextBox _txtMM;
        private System.Windows.Forms.TextBox txtMM { get { return _txtMM; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; } } }
        private System.Windows.Forms.Button _btnCal;
        private System.Windows.Forms.Button btnCal { get { return _btnCal; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        private System.Windows.Forms.ComboBox _cboBuse;
        private System.Windows.Forms.ComboBox cboBuse { get { return _cboBuse; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown; _cboBuse = value; if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown; } }
        private System.Windows.Forms.TextBox _txtCust;
        private System.Windows.Forms.TextBox txtCust { get { return _txtCust; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.Enter -= txt_Enter; } _txtCust = value; if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Enter += txt_Enter; } } }
        private System.Windows.Forms.TextBox _txtCode;
        private System.Windows.Forms.TextBox txtCode { get { return _txtCode; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { _txtCode = value; } }
        private System.Windows.Forms.DataGridView _dgvHap;
        private System.Windows.Forms.DataGridView dgvHap { get { return _dgvHap; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { _dgvHap = value; } }
        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.DataGridView dgv { get { return _dgv; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { _dgv = value; } }
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
    }
}
