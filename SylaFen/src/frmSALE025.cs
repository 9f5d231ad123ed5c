/*
 * Shows a one-month sales, purchase, cost and profit report grouped by third-level category, with
 * optional filters for the first- and second-level categories. On load the form restores its
 * window bounds from the HKCU registry, defaults the period to the current year and month, and
 * fills the first combo. Each selection there refills the second combo. ProSearch checks the
 * period, builds a LedgerQuery, applies the user's SalesScope, and reads rows from either the
 * local SalesService or the remote API client. It fills the detail grid and a one-row totals grid,
 * and print and Excel export hand both grids plus period and condition text to GridReportHelper.
 * Window bounds are written back on resize once the form is shown, and again on close unless it is
 * minimized.
 */
using Dapper;
using ExcelDataReader;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 소분류별 매출현황 (frmSALE025).
    /// 년월과 대/중분류 조건으로 소분류 단위 매출·매입·원가·이익·이익율을 조회하여
    /// 하단 DataGridView에 대/중/소분류명 컬럼으로 표시하고, 상단에 합계 행을 표시.
    /// </summary>
    [DesignerGenerated]
    public class frmSALE025 : Form
    {

        /// <summary>
        /// HKCU subkey that SaveSettings and RestoreSettings share for the form's left, top, width
        /// and height.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSALE025";

        /// <summary>
        /// Built once per form instance. ProSearch uses it to veto or adjust a query and to choose
        /// the local data path, and BuildCondStr uses it to extend the printed condition text.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();

        private System.ComponentModel.IContainer components;

        public frmSALE025()
        {
            // InitializeComponent is empty; InitializeComponent_Impl builds every control, and
            // assigning controls through the wrapper properties is what hooks their event
            // handlers.
            InitializeComponent();
            this.InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        /// <summary>
        /// Stays false until Shown fires, so the Resize raised by SetBounds in RestoreSettings
        /// during Load does not write the half-restored bounds straight back to the registry.
        /// </summary>
        private bool _formShown;

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before defaults are set. LoadSort1 ends by setting
            // SelectedIndex, which raises SelectedIndexChanged and so also fills the second combo
            // with the blank first code.
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            LoadSort1();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Function keys are handled here at form level, so they work whichever control has
            // focus; returning true consumes the key so the focused control never sees it.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintSale025Report(this, dgv, dgvHap, "소분류현황", BuildPeriodStr(), BuildCondStr()); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale025(this, dgv, dgvHap, "소분류현황", BuildPeriodStr(), BuildCondStr()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ===== 대분류/중분류 콤보 (CD+NM "CD 명") =====
        private void LoadSort1()
        {
            // The combo is cleared first and gets a blank entry at index 0, meaning no first-level
            // filter. Each following item is "code name", which CodeOf and NameOf2 split at the
            // first space. A database error is only logged, so the combo may stay with just the
            // blank entry.
            try
            {
                cboSort1.Items.Clear();
                cboSort1.Items.Add("");
                using (var cn = DbHelper.GetMainConnection())
                {
                    foreach (var r in cn.Query("SELECT RTRIM(code_021) AS cd, RTRIM(name_021) AS nm FROM WJ021 ORDER BY name_021 ASC"))
                        cboSort1.Items.Add($"{r.cd} {r.nm}");
                }
                cboSort1.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE025.LoadSort1", ex); }
        }

        private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Takes the code part of the selected item, so choosing the blank entry passes an
            // empty code.
            LoadSort2(CodeOf(cboSort1));
        }

        private void LoadSort2(string sort1)
        {
            // Unlike the first-level list, this list is also limited to the current business unit
            // (AppGlobals.SaupCd). Selecting index 0 resets the second filter to blank whenever
            // the first one changes.
            try
            {
                cboSort2.Items.Clear();
                cboSort2.Items.Add("");
                using (var cn = DbHelper.GetMainConnection())
                {
                    foreach (var r in cn.Query("SELECT RTRIM(code_022) AS cd, RTRIM(name_022) AS nm FROM WJ022 " +
                        " WHERE saup_022=@S AND sort_022 = @S1 ORDER BY name_022 ASC", new { S = AppGlobals.SaupCd, S1 = sort1 }))
                        cboSort2.Items.Add($"{r.cd} {r.nm}");
                }
                cboSort2.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE025.LoadSort2", ex); }
        }

        // ===== 코드 파싱 =====
        private static string CodeOf(ComboBox cbo)
        {
            // Uses the selected item when there is one and the typed text otherwise, and returns
            // the part before the first space, e.g. "01 식품" gives "01". Text with no space is
            // returned whole, and the blank entry gives "".
            string v = (cbo.SelectedItem != null ? Conversions.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int idx = v.IndexOf(' ');
            return (idx > 0 ? v.Substring(0, idx) : v).Trim();
        }

        private static string NameOf2(ComboBox cbo)
        {
            // Counterpart of CodeOf that returns the part after the first space, e.g. "01 식품"
            // gives "식품". Text with no space, including the blank entry, gives "", which
            // BuildCondStr treats as no filter.
            string v = (cbo.SelectedItem != null ? Conversions.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int idx = v.IndexOf(' ');
            return (idx > 0 ? v.Substring(idx + 1) : "").Trim();
        }

        // ===== 이벤트 =====
        private void btnCal_Click(object sender, EventArgs e) { SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM); }
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves from the year box to the month box. SuppressKeyPress stops the key from
            // also reaching the TextBox as a character.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            txtMM.Focus();
            txtMM.SelectAll();
        }

        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves on to the first-level combo, and F3 steps back to the year box.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; cboSort1.Focus(); return; }
            if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke delays SelectAll until the focus change has finished, so a mouse click
            // that gave focus does not leave the caret in place of the selection. Shared by the
            // year and month boxes.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void ProSearch()
        {
            // Conversion.Val reads only the leading number, so text like "abc" becomes 0 and fails
            // the check below. A fraction such as "3.6" is rounded to 4 before the range test.
            int yyyy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yyyy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // Zero-pads to six digits: year 2024 and month 3 give "202403".
            string ym = $"{yyyy:0000}{mm:00}";
            string sort1 = CodeOf(cboSort1);
            string sort2 = CodeOf(cboSort2);

            // Both grids are cleared before the query runs, so a scope veto or an error leaves
            // them empty or partly filled. The finally block still resumes layout and restores the
            // cursor on every exit, including the early return after Scope.Apply.
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout(); dgv.Rows.Clear();
                dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

                decimal sl = 0, ib = 0, won = 0, pro = 0;
                // An empty combo code is sent as null rather than "", and SortLevel is fixed at 3
                // for this screen.
                var query = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    Ym = ym,
                    SortLevel = 3,
                    Sort1 = sort1.Length > 0 ? sort1 : null,
                    Sort2 = sort2.Length > 0 ? sort2 : null,
                };
                if (!Scope.Apply(query, this, Text)) return;
                // The local repository is used when there is no API login or when the scope
                // carries a sacd value; otherwise the API is called. Both loops are identical, so
                // any change to how a row is shown or totalled must be made in both.
                if (!QuatafenApiClient.Instance.IsLoggedIn || Scope.HasSacd)
                {
                    var localS = new SylaFen.Core.Services.SalesService(
                        new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance));
                    foreach (var p in localS.GetSortSum(query))
                    {
                        // A null sum counts as 0. The row margin is profit ÷ sales × 100, rounded
                        // to 2 places, and is 0 when sales are 0: sales 1,250,000 and profit
                        // 187,500 give 15. The "#,##0.##" format groups thousands and shows at
                        // most two decimals, so 1234.5 prints "1,234.5".
                        decimal xsl = p.slhap ?? 0, xib = p.ibhap ?? 0, xw = p.wonhap ?? 0, xpr = p.prohap ?? 0;
                        decimal xer = xsl != 0 ? Math.Round(xpr / xsl * 100, 2) : 0;
                        dgv.Rows.Add(p.nm ?? "", p.nm1 ?? "", p.nm2 ?? "",
                            xsl.ToString("#,##0.##"), xib.ToString("#,##0.##"), xw.ToString("#,##0.##"),
                            xpr.ToString("#,##0.##"), xer.ToString("0.##"));
                        sl += xsl; ib += xib; won += xw; pro += xpr;
                    }
                }
                else
                {
                    // GetAwaiter().GetResult() waits for the async call synchronously, so the UI
                    // thread is blocked until the rows arrive.
                    var rows = QuatafenApiClient.Instance.GetSortSumAsync(query).GetAwaiter().GetResult();
                    foreach (var p in rows)
                    {
                        decimal xsl = p.slhap ?? 0, xib = p.ibhap ?? 0, xw = p.wonhap ?? 0, xpr = p.prohap ?? 0;
                        decimal xer = xsl != 0 ? Math.Round(xpr / xsl * 100, 2) : 0;
                        dgv.Rows.Add(p.nm ?? "", p.nm1 ?? "", p.nm2 ?? "",
                            xsl.ToString("#,##0.##"), xib.ToString("#,##0.##"), xw.ToString("#,##0.##"),
                            xpr.ToString("#,##0.##"), xer.ToString("0.##"));
                        sl += xsl; ib += xib; won += xw; pro += xpr;
                    }
                }
                // The total margin is worked out from the summed profit and sales, not by
                // averaging row margins. Rows (sales 100, profit 10) and (300, 90) show 10 and 30
                // but total 100 ÷ 400 × 100 = 25. Only the "0.##" format rounds it.
                decimal er = sl != 0 ? pro / sl * 100 : 0;
                dgvHap.Rows.Add(sl.ToString("#,##0.##"), ib.ToString("#,##0.##"), won.ToString("#,##0.##"),
                    pro.ToString("#,##0.##"), er.ToString("0.##"));
                // ConfigGrid hides row headers, so this "합계" label is not drawn in the grid
                // itself; it is only set on the header cell.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                // The totals grid was cleared above, so index 0 is the same single row that was
                // just labelled.
                var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
                hapStyle.BackColor = Color.FromArgb(232, 236, 246); hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);

                lblStatus.Text = $"  조회 완료 — {yyyy:0000}-{mm:00}   소분류 {dgv.Rows.Count:#,##0}건   매출합 {sl:#,##0}   이익합 {pro:#,##0}";
            }
            catch (Exception ex)
            {
                // The error is logged and shown to the user, and any rows already added stay in
                // the grids.
                ErrorLogger.Log("frmSALE025.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgvHap.ResumeLayout(); dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }
        // 인쇄/엑셀 조건표시: 년월 + 필터명.
        private string BuildPeriodStr() => txtYY.Text + "-" + txtMM.Text;
        /// <summary>
        /// Builds the condition line from category names rather than codes, e.g. "대분류 : 식품   중분류 :
        /// 음료". With no first-level selection it reads "대분류 : 전체", and the second part is left out
        /// when blank. It reads the combos as they are now, so it can differ from the last search.
        /// </summary>
        private string BuildCondStr()
        {
            string c1 = NameOf2(cboSort1);
            string s = c1.Length > 0 ? "대분류 : " + c1 : "대분류 : 전체";
            string c2 = NameOf2(cboSort2);
            if (c2.Length > 0) s += "   중분류 : " + c2;
            return Scope.AppendTo(s);
        }
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }

        // ===== 버튼 =====
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintSale025Report(this, dgv, dgvHap, "소분류현황", BuildPeriodStr(), BuildCondStr()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExportSale025(this, dgv, dgvHap, "소분류현황", BuildPeriodStr(), BuildCondStr()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports off-screen bounds, so nothing is saved in that state. The
            // tab key matches the Tag set in InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE025");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Only size changes raise Resize, so a move with no resize is written only on close.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ===== WinForms 설정 (HKCU 레지스트리) =====
        private void SaveSettings()
        {
            // Writes all four bounds as DWORD values. Any registry failure is swallowed and the
            // form carries on.
            try
            {
                using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                k.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { /* 설정 저장 실패는 영향 없음 */ }
        }

        private void RestoreSettings()
        {
            try
            {
                // A missing key leaves the designed 1120×760 size. A missing value falls back to
                // 60, 60, 1120 or 760, and width and height are raised to at least MinimumSize. A
                // value that cannot convert throws, and the catch then leaves the bounds
                // unchanged.
                using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 60)),
                          Conversions.ToInteger(k.GetValue("FORM_TOP", 60)),
                          Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1120)), MinimumSize.Width),
                          Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
            }
            catch { /* 설정 복원 실패는 영향 없음 */ }
        }

        // ================================================================
        // UI
        // ================================================================
        private static readonly Font _lblFont = new Font("굴림", 9.0f, FontStyle.Bold);
        /// <summary>
        /// Shared by all instances; used for the combos and, through StyleNum, the year and month
        /// boxes.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10.0f, FontStyle.Bold);

        private void InitializeComponent_Impl()
        {
            // Controls are assigned through the wrapper properties, whose setters attach the
            // Click, KeyDown, Enter and SelectedIndexChanged handlers.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
            cboSort1 = new ComboBox(); cboSort2 = new ComboBox();
            dgvHap = new DataGridView(); dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text = "소분류현황"; Tag = "FRMSALE025";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new System.Drawing.Size(1040, 620);
            KeyPreview = true;
            Size = new System.Drawing.Size(1120, 760);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // 조회 바
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // The year header spans x 2 to 120, over the year box, month box and calendar button;
            // the category headers sit at x 120 and 270 over their combos.
            AddHdr(pnlSearch, "년월", 2, 1, 118);
            // StyleNum takes (x, width, y): the year box sits at x 2, 48 wide, and the month box
            // at x 50, 34 wide, both at y 23.
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            // This overrides the right alignment that StyleNum has just set.
            txtYY.TextAlign = txtMM.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(84, 23, 34, 24);
            btnCal.Text = "📅"; btnCal.Font = new Font("Segoe UI Symbol", 10.0f);
            btnCal.FlatStyle = FlatStyle.Flat; btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.TabStop = false;
            AddHdr(pnlSearch, "대분류", 120, 1, 150);
            // DropDownList means the user can only pick listed entries, so CodeOf always reads
            // SelectedItem here rather than typed text.
            cboSort1.SetBounds(120, 23, 150, 24); cboSort1.DropDownStyle = ComboBoxStyle.DropDownList; cboSort1.Font = _tbFont; cboSort1.FlatStyle = FlatStyle.Flat;
            AddHdr(pnlSearch, "중분류", 270, 1, 150);
            cboSort2.SetBounds(270, 23, 150, 24); cboSort2.DropDownStyle = ComboBoxStyle.DropDownList; cboSort2.Font = _tbFont; cboSort2.FlatStyle = FlatStyle.Flat;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboSort1, cboSort2 });

            // 상단 합계 그리드 (행 1개)
            ConfigGrid(dgvHap, 28);
            // One 28-pixel row under 28-pixel headers fits the 60-pixel height without scrolling.
            dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
            dgvHap.ScrollBars = ScrollBars.None;
            dgvHap.Columns.Add(NewCol("매출", 175, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매입", 175, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("원가", 175, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익", 175, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익율", 110, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // 메인 그리드 — 소분류별
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("대분류", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("중분류", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("소분류", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("매출", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("원가", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익율", 100, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize = true;
            lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out in reverse order of adding, so the status bar and toolbar added
            // last claim the outer edges first. The search panel and totals grid then stack below
            // the toolbar, and the detail grid fills what is left.
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, null);
            ResumeLayout(false); PerformLayout();
        }

        // ---------- UI 헬퍼 ----------
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Width follows the measured text plus 14 pixels of padding, unlike AddHdr, which
            // takes an explicit width.
            lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            // Height is fixed at 22, which leaves the inputs at y 23 just below it.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            // Height is fixed at 24 and the alignment defaults to right, which callers may
            // override.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            // Both grids are read-only single-row selection with no user add or delete. The row
            // height comes from rowH, but the header height is always 28.
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped; every other alignment becomes
            // MiddleLeft.
            var dgvAlign = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: dgvAlign = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: dgvAlign = DataGridViewContentAlignment.MiddleRight; break;
            }
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = dgvAlign, ForeColor = Color.Black };
            return c;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // A fixed 110×32 size with AutoSize off keeps every toolbar button the same width
            // whatever its label.
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        // 아이콘: 20x20 비트맵에 굴림 문자 그림
        private static Image Ic(string letter)
        {
            // Each call makes a new bitmap that the caller owns. The letter is drawn in white,
            // centred in the 20×20 area, and the Excel and Close buttons both use "X".
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposes the components container only when disposing and when it exists;
                // base.Dispose runs in finally even if that throws.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private ToolStrip _tsMain;
        private ToolStrip tsMain
        {
            // Synchronized getters and setters lock on the form instance; this wrapper has no
            // events to rewire.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }
        private ToolStripButton _btnSearch;
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The setter detaches Click from the old button before attaching it to the new
                // one, so replacing the control never leaves a handler on both. btnPrint,
                // btnExcel, btnPrintSetup and btnClose follow the same pattern.
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += btnSearch_Click;
                }
            }
        }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                {
                    _btnPrint.Click -= btnPrint_Click;
                }

                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += btnPrint_Click;
                }
            }
        }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                {
                    _btnExcel.Click -= btnExcel_Click;
                }

                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += btnExcel_Click;
                }
            }
        }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click += btnPrintSetup_Click;
                }
            }
        }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                {
                    _btnClose.Click -= btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtYY;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Swaps both KeyDown and Enter to the new control; txtMM's wrapper does the same
                // with its own KeyDown handler.
                if (_txtYY != null)
                {
                    _txtYY.KeyDown -= txtYY_KeyDown;
                    _txtYY.Enter -= txt_Enter;
                }

                _txtYY = value;
                if (_txtYY != null)
                {
                    _txtYY.KeyDown += txtYY_KeyDown;
                    _txtYY.Enter += txt_Enter;
                }
            }
        }
        private TextBox _txtMM;
        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtMM;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null)
                {
                    _txtMM.KeyDown -= txtMM_KeyDown;
                    _txtMM.Enter -= txt_Enter;
                }

                _txtMM = value;
                if (_txtMM != null)
                {
                    _txtMM.KeyDown += txtMM_KeyDown;
                    _txtMM.Enter += txt_Enter;
                }
            }
        }
        private Button _btnCal;
        private Button btnCal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnCal;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCal != null)
                {
                    _btnCal.Click -= btnCal_Click;
                }

                _btnCal = value;
                if (_btnCal != null)
                {
                    _btnCal.Click += btnCal_Click;
                }
            }
        }
        private ComboBox _cboSort1;
        private ComboBox cboSort1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSort1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Rewires SelectedIndexChanged, which is how a first-level selection reloads the
                // second-level combo.
                if (_cboSort1 != null)
                {
                    _cboSort1.SelectedIndexChanged -= cboSort1_SelectedIndexChanged;
                }

                _cboSort1 = value;
                if (_cboSort1 != null)
                {
                    _cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
                }
            }
        }
        private ComboBox _cboSort2;
        private ComboBox cboSort2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSort2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // No handlers are attached here; the second-level selection is read only when
                // searching or building the condition text.
                _cboSort2 = value;
            }
        }
        private DataGridView _dgvHap;
        private DataGridView dgvHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _dgvHap;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _dgvHap = value;
            }
        }
        private DataGridView _dgv;
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _dgv = value;
            }
        }
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Draws the toolbar with the professional renderer but takes its colours from DarkColors.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Gradient start, middle, end and border all use the same navy as the status bar and
            /// grid headers, so the toolbar is painted as one flat colour.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
