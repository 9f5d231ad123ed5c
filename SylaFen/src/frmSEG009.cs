using System;

namespace SylaFen
{
    /// <summary>
    /// Purchase tax invoice list for one month (작성월). Each returned record becomes one row with
    /// issue date, customer, supply amount, VAT and total, followed by a total row. Title and data
    /// source are virtual, so a derived form can reuse the screen.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSEG009  : System.Windows.Forms.Form
    {
        /// <summary>
        /// The key name follows the runtime type, so a derived form keeps its bounds under its own
        /// key rather than this one's.
        /// </summary>
        private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;
        /// <summary>
        /// Stays false until Shown, so the Resize raised by SetBounds in RestoreSettings during
        /// Load is ignored.
        /// </summary>
        private bool _formShown;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Static fonts are shared by every instance and never disposed.
        /// </summary>
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

        // ─── JSON 매핑 모델 ────────────────────────────────────────────────
        private sealed class QRow
        {
            public string? ymd { get; set; }
            public string? custcd { get; set; }
            public string? sangho { get; set; }
            public string? name { get; set; }
            public string? taxno { get; set; }
            public decimal? amt { get; set; }
            public decimal? vat { get; set; }
            public decimal? hap { get; set; }
        }

        // ─── 다크 렌더러 ──────────────────────────────────────────────────
        private class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// All gradient stops and the border use the tool strip's BackColor, so the strip paints
        /// flat.
        /// </summary>
        private class DarkColors : System.Windows.Forms.ProfessionalColorTable
        {
            public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientEnd => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripBorder => System.Drawing.Color.FromArgb(51, 68, 100);
        }

        // ─── Constructor ───────────────────────────────────────────────────
        public frmSEG009()
        {
            InitializeComponent();
            // Controls are built before the form events are attached, so the Size set during
            // construction never reaches Form_Resize.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ─── Events ────────────────────────────────────────────────────────
        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored first; the month fields then always start at the current year
            // and month.
            RestoreSettings();
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtSaup.Text = $"{AppGlobals.SaupCd} {AppGlobals.SaupNm}".Trim();
        }
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }
        private void Form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // The bounds of a minimized window are not its normal bounds, so they are not saved.
            // The menu tab is then removed by the program id that AppGlobals.ProgIdOf returns for
            // this form.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == System.Windows.Forms.FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        /// <summary>
        /// Handles the function keys for the whole form, even while a text box has focus; returning
        /// true stops the key. Modified keys such as Shift+F6 fall through. Print and Excel use
        /// ReportTitle, so a derived form's title applies.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {
                case System.Windows.Forms.Keys.F6: ProSearch(); return true;
                case System.Windows.Forms.Keys.F9:
                    GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());
                    return true;
                case System.Windows.Forms.Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond());
                    return true;
                case System.Windows.Forms.Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case System.Windows.Forms.Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void btnCal_Click(object? sender, EventArgs e)
            => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        // Enter → 조회 (mm) / F3 → 작성월(yyyy) / 작성월(yyyy) Enter → mm
        private void txtMM_KeyDown(object? sender, System.Windows.Forms.KeyEventArgs e)
        {
            // SuppressKeyPress keeps the Enter from reaching the text box as a key press. F3
            // returns to the year box with its text selected, so typing replaces it.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
            else if (e.KeyCode == System.Windows.Forms.Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }
        /// <summary>
        /// Enter moves on to the month with its text selected; other keys are left to the box.
        /// </summary>
        private void txtYY_KeyDown(object? sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                e.SuppressKeyPress = true;
                txtMM.Focus();
                txtMM.SelectAll();
            }
        }

        // 서비스 조회 (SQL은 Core 서비스값)
        private void ProSearch()
        {
            // Conversion.Val reads the leading number and gives 0 for text without one, which then
            // fails the check below. For example, "2024년" gives 2024 and "2.6" rounds to 3.
            int yy = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));
            // Accepted range is year 1900 or later and month 1 to 12. The check runs before the
            // grid is cleared, so a bad month keeps the previous result.
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                System.Windows.Forms.MessageBox.Show("작성월을 확인하세요.", Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // Example: yy 2024 and mm 3 give "202403"; the month is zero-padded to two digits.
            string ac = $"{yy:0000}{mm:00}";

            try
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // Layout is suspended while rows are added and resumed in finally, even after an
                // error.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                decimal sumAmt = 0, sumVat = 0, sumHap = 0;
                var query = new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.SaupCd, Ym = ac };
                // Goes through the virtual FetchMonthly, so a derived form can change the source
                // without touching this loop.
                System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.InvoiceMonthlyRow> res = FetchMonthly(query);

                foreach (var r in res)
                {
                    // A missing amount counts as zero, both in the row and in the totals.
                    decimal amt = r.amt ?? 0, vat = r.vat ?? 0, hap = r.hap ?? 0;
                    // Values are positional and must follow the column order: date, code, name,
                    // representative, business number, supply, VAT, total. Fmt adds thousands
                    // separators and keeps at most two decimals, so 1234.5678 becomes "1,234.57"
                    // and 1000 becomes "1,000".
                    dgv.Rows.Add(
                        (r.ymd ?? "").Trim(),
                        (r.custcd ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        (r.name ?? "").Trim(),
                        (r.taxno ?? "").Trim(),
                        Fmt(amt), Fmt(vat), Fmt(hap));
                    sumAmt += amt; sumVat += vat; sumHap += hap;
                }

                // 합계행
                if (dgv.Rows.Count > 0)
                {
                    // Added only when data exists. The label sits in the third column (상호), and
                    // the index returned by Rows.Add is used to style the row.
                    int ri = dgv.Rows.Add("", "", "합계", "", "", Fmt(sumAmt), Fmt(sumVat), Fmt(sumHap));
                    var tr = dgv.Rows[ri];
                    tr.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(232, 238, 250);
                    tr.DefaultCellStyle.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
                }

                // The count leaves out the total row, and Math.Max keeps an empty grid at 0 rather
                // than -1. For example, 5 records give 6 rows and "5건".
                lblStatus.Text = $"  조회 완료 — {ac}   {Math.Max(0, dgv.Rows.Count - 1)}건";
                // Empty only when nothing was returned, because the total row is added only
                // together with data.
                if (dgv.Rows.Count == 0)
                    System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.", Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                // Errors are logged and shown; rows added before the failure stay in the grid.
                ErrorLogger.Log("frmSEG009.ProSearch", ex);
                System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        // ── 헬퍼: 숫자 서식·조건 문자열 ──────────────────────────────────
        private static string Fmt(decimal v) => v.ToString("#,##0.##");
        /// <summary>
        /// Built from the raw text of the month boxes, so the printed condition shows what was
        /// typed rather than the parsed month.
        /// </summary>
        private string BuildCond() => "작성월 " + txtYY.Text + "-" + txtMM.Text;
        /// <summary>
        /// Title for print and Excel output; a derived form overrides it together with
        /// FetchMonthly.
        /// </summary>
        protected virtual string ReportTitle => "매입세금계산서월현황";
        /// <summary>
        /// When logged in, the API call is waited on synchronously and blocks the UI thread until
        /// it returns. GetAwaiter().GetResult() rethrows the original exception rather than an
        /// AggregateException, so ProSearch shows that message. Otherwise the query runs on the
        /// local database.
        /// </summary>
        protected virtual System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.InvoiceMonthlyRow> FetchMonthly(SylaFen.Core.Models.LedgerQuery query)
            => QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetTaxInvoicePurchaseMonthlyAsync(query).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetTaxInvoicePurchaseMonthly(query);

        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object? sender, EventArgs e)
            => GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());
        private void btnExcel_Click(object? sender, EventArgs e)
            => GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond());
        private void btnPrintSetup_Click(object? sender, EventArgs e)
            => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Any registry error is swallowed, so
                // saving bounds is best effort.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }
        private void RestoreSettings()
        {
            try
            {
                // No key yet means first run, so the size set in InitializeComponent_Impl stays.
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;

                // Defaults cover each missing value separately. A value that Conversions.ToInteger
                // cannot convert throws, and the catch then skips SetBounds entirely.
                int left   = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT",   50));
                int top    = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP",    50));
                int width  = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH",  940));
                int height = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 680));

                // 최소 크기 보장
                width  = Math.Max(width,  MinimumSize.Width);
                // Raised to MinimumSize (880x620), so a stored height of 500 opens at 620; the
                // position is used as stored.
                height = Math.Max(height, MinimumSize.Height);

                SetBounds(left, top, width, height);
            }
            catch { }
        }

        // ─── InitializeComponent_Impl ──────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Assigning through the properties attaches Click handlers to the buttons and KeyDown
            // handlers to txtYY and txtMM.
            tsMain       = new System.Windows.Forms.ToolStrip();
            btnSearch    = new System.Windows.Forms.ToolStripButton();
            btnPrint     = new System.Windows.Forms.ToolStripButton();
            btnExcel     = new System.Windows.Forms.ToolStripButton();
            btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            btnClose     = new System.Windows.Forms.ToolStripButton();
            pnlTop       = new System.Windows.Forms.Panel();
            txtYY        = new System.Windows.Forms.TextBox();
            txtMM        = new System.Windows.Forms.TextBox();
            btnCal       = new System.Windows.Forms.Button();
            txtSaup      = new System.Windows.Forms.TextBox();
            dgv          = new System.Windows.Forms.DataGridView();
            stBar        = new System.Windows.Forms.StatusStrip();
            lblStatus    = new System.Windows.Forms.ToolStripStatusLabel();
            SuspendLayout();

            // Form
            Text = "매입세금계산서 월현황";
            Tag = "FRMSEG009";
            BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            // No automatic scaling, so every coordinate below is a raw pixel value.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize = new System.Drawing.Size(880, 620);
            KeyPreview = true;
            Size = new System.Drawing.Size(940, 680);

            // tsMain
            tsMain.BackColor      = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle      = System.Windows.Forms.ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer       = new DarkRenderer();
            tsMain.ShowItemToolTips = false;

            SetTsBtn(btnSearch,     "조회(F6)",  Ic("V"), System.Drawing.Color.FromArgb(0,100,180));
            SetTsBtn(btnPrint,      "인쇄(F9)",  Ic("P"), System.Drawing.Color.FromArgb(80,90,120));
            SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0,130,80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90,100,110));
            SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140,30,30));

            tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                btnSearch, new System.Windows.Forms.ToolStripSeparator(),
                btnPrint, btnExcel,
                new System.Windows.Forms.ToolStripSeparator(),
                btnPrintSetup, btnClose
            });

            // pnlTop — 헤더 바 1줄: 작성월(YYYY + MM + 📅), 사업장
            pnlTop.Dock      = System.Windows.Forms.DockStyle.Top;
            pnlTop.Height    = 48;
            pnlTop.BackColor = SaleReportHelper.PanelBg;

            // The header label spans x 2 to 120, the width of the three controls below it: txtYY
            // 2+48 = 50, txtMM 50+34 = 84, btnCal 84+36 = 120.
            AddHdr(pnlTop, "작성월", 2, 1, 118);
            // StyleNum takes (x, width, y), not (x, y, width).
            StyleNum(txtYY, 2,  48, 23);
            StyleNum(txtMM, 50, 34, 23);
            btnCal.SetBounds(84, 23, 36, 24);
            btnCal.Text      = "📅";
            btnCal.Font      = new System.Drawing.Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle  = System.Windows.Forms.FlatStyle.Flat;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = System.Drawing.Color.White;
            btnCal.Cursor    = System.Windows.Forms.Cursors.Hand;
            btnCal.TabStop   = false;

            AddHdr(pnlTop, "사업장", 120, 1, 260);
            StyleTxt(txtSaup, 120, 260, 23);
            txtSaup.ReadOnly  = true; txtSaup.TabStop = false;
            txtSaup.BackColor = System.Drawing.Color.FromArgb(245,247,252);

            // Labels occupy y 1 to 23 and the inputs start at 23 with height 24, so they end at 47
            // inside the 48-high panel.
            pnlTop.Controls.AddRange(new System.Windows.Forms.Control[]
                { txtYY, txtMM, btnCal, txtSaup });

            // dgv — 결과 그리드
            ConfigGrid(dgv, 22);
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            // This column order must match the positional values in ProSearch, including the total
            // row's label in the third column.
            dgv.Columns.Add(NewCol("발행일",    100, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드",      70,  System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호",      250, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("대표자",    90,  System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("사업자번호",120, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("공급가",    120, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세",    110, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",      130, System.Drawing.ContentAlignment.MiddleRight));

            // StatusBar
            stBar.BackColor = System.Drawing.Color.FromArgb(51,68,100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font      = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize  = true; lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is applied from the last added control back to the first. dgv, added first,
            // therefore fills only what the status bar, tool strip and panel leave. tsMain docks
            // above pnlTop because it is added later.
            Controls.Add(dgv);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 입력 지원
            DateInputFormatter.Attach(txtYY, txtMM, null);

            // Layout resumes without an immediate pass and is then performed once with all
            // controls in place.
            ResumeLayout(false);
            PerformLayout();
        }

        // panel 레이블
        private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lbl = new System.Windows.Forms.Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50,60,80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(214,219,227),
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        private static void StyleNum(System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = frmSEG009._tbFont; tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor = System.Drawing.Color.White;
            tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        }
        private static void StyleTxt(System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = frmSEG009._tbFont; tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Read-only grid with single full-row selection; users cannot add or delete rows.
        /// </summary>
        private void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH)
        {
            g.BackgroundColor = System.Drawing.Color.White;
            g.BorderStyle = System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new System.Drawing.Font("굴림", 10.0f, System.Drawing.FontStyle.Regular);
            g.GridColor = System.Drawing.Color.FromArgb(210,215,230);
            g.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = System.Drawing.Color.FromArgb(51,68,100);
            hs.ForeColor = System.Drawing.Color.White;
            hs.Font = SylaFen.AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(247,249,252);
        }
        /// <summary>
        /// Alignments other than MiddleCenter and MiddleRight become MiddleLeft. Sorting is
        /// disabled so the total row stays at the bottom.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(
            string text, int width, System.Drawing.ContentAlignment align)
        {
            System.Windows.Forms.DataGridViewContentAlignment dga =
                align == System.Drawing.ContentAlignment.MiddleCenter ? System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter :
                align == System.Drawing.ContentAlignment.MiddleRight  ? System.Windows.Forms.DataGridViewContentAlignment.MiddleRight   :
                System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            var col = new System.Windows.Forms.DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Alignment = dga, ForeColor = System.Drawing.Color.Black }
            };
            return col;
        }
        /// <summary>
        /// A fixed 104x32 size with AutoSize off keeps every toolbar button the same width whatever
        /// its caption.
        /// </summary>
        private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt,
            System.Drawing.Image icon, System.Drawing.Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(104, 32);
            b.Image = icon; b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = System.Drawing.Color.White;
            b.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            b.Padding = new System.Windows.Forms.Padding(4,0,8,0);
        }
        /// <summary>
        /// Draws the letter in white, centered, on a 20x20 bitmap that matches the tool strip's
        /// ImageScalingSize, so the icon is not rescaled. The bitmap goes to the caller and is not
        /// disposed here.
        /// </summary>
        private static System.Drawing.Image Ic(string letter)
        {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using var g = System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            using var fmt = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center };
            g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0,0,20,20), fmt);
            return bmp;
        }

        // ─── Field declarations ────────────────────────────────────────────
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("tsMain")]
        private System.Windows.Forms.ToolStrip _tsMain;
        /// <summary>
        /// Synchronized takes a lock on the form instance for each get and set.
        /// </summary>
        private System.Windows.Forms.ToolStrip tsMain { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._tsMain; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._tsMain = value; } }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnSearch")]
        private System.Windows.Forms.ToolStripButton _btnSearch;
        /// <summary>
        /// Reassigning the button moves the Click handler: it is detached from the old instance
        /// before the new one is stored, so a button never carries the handler twice.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnSearch { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnSearch; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnSearch != null) { _btnSearch.Click -= btnSearch_Click; } this._btnSearch = value; if (_btnSearch != null) { _btnSearch.Click += btnSearch_Click; } } }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnPrint")]
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton btnPrint { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnPrint; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnPrint != null) { _btnPrint.Click -= btnPrint_Click; } this._btnPrint = value; if (_btnPrint != null) { _btnPrint.Click += btnPrint_Click; } } }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnExcel")]
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton btnExcel { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnExcel; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnExcel != null) { _btnExcel.Click -= btnExcel_Click; } this._btnExcel = value; if (_btnExcel != null) { _btnExcel.Click += btnExcel_Click; } } }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnPrintSetup")]
        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnPrintSetup { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnPrintSetup; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) { _btnPrintSetup.Click -= btnPrintSetup_Click; } this._btnPrintSetup = value; if (_btnPrintSetup != null) { _btnPrintSetup.Click += btnPrintSetup_Click; } } }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnClose")]
        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.ToolStripButton btnClose { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnClose; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnClose != null) { _btnClose.Click -= btnClose_Click; } this._btnClose = value; if (_btnClose != null) { _btnClose.Click += btnClose_Click; } } }

        private System.Windows.Forms.Panel pnlTop;

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("txtYY")]
        private System.Windows.Forms.TextBox _txtYY;
        /// <summary>
        /// The KeyDown handler moves with the text box: it is detached from the old one and
        /// attached to the new one.
        /// </summary>
        private System.Windows.Forms.TextBox txtYY { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtYY; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; } this._txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; } } }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("txtMM")]
        private System.Windows.Forms.TextBox _txtMM;
        private System.Windows.Forms.TextBox txtMM { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtMM; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; } this._txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; } } }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnCal")]
        private System.Windows.Forms.Button _btnCal;
        private System.Windows.Forms.Button btnCal { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnCal; } [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnCal != null) { _btnCal.Click -= btnCal_Click; } this._btnCal = value; if (_btnCal != null) { _btnCal.Click += btnCal_Click; } } }

        /// <summary>
        /// Auto-properties, so txtSaup and dgv carry no handlers.
        /// </summary>
        private System.Windows.Forms.TextBox txtSaup { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }
        private System.Windows.Forms.DataGridView dgv { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set; }

        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        // ─── Framework ─────────────────────────────────────────────────────
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally, so the form is disposed even if disposing the
            // component container throws.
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

        /// <summary>
        /// Kept empty; every control is created in InitializeComponent_Impl.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }
    }
}
