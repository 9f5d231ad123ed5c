/*
 * Shows a monthly list of tax invoices for the current business site in a read-only grid, with
 * totals, and lets the user print it or export it to Excel. The constructor builds every control
 * in code and wires the form events. Form_Load restores the saved window bounds, fills the year
 * and month with today's date and loads the three filter combos. ProSearch reads the year, month
 * and combo codes, gets the rows from the local SalesService or from QuatafenApiClient, and fills
 * the grid. The window position and size are saved under a current-user registry key while the
 * form is shown and again when it closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmSEG003 : Form
    {
        // 세금계산서 월현황

        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG003";

        /// <summary>
        /// InitializeComponent in the designer part is empty, so InitializeComponent_Impl creates
        /// all the controls. It runs before the event handlers are attached and before Load, and
        /// Form_Load needs txtYY, txtMM and the combos to exist already.
        /// </summary>
        public frmSEG003()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            // Control events
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// RestoreSettings runs first so the saved bounds apply before the form is shown.
        /// LoadCombos runs last, after the site code shown in txtSaup has been read from
        /// AppGlobals.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtSaup.Text = (AppGlobals.SaupCd + " " + AppGlobals.SaupNm).Trim();
            LoadCombos();
        }

        /// <summary>
        /// Stays false until the first Shown event. Until then Form_Resize does not save, so a
        /// resize during load, such as the SetBounds call in RestoreSettings, writes nothing to the
        /// registry.
        /// </summary>
        private bool _formShown;
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        /// <summary>
        /// A minimized form's Left and Top are not its normal position, so bounds are saved only
        /// when the form is not minimized. The tab key "FRMSEG003" is the same value set as the
        /// form's Tag in InitializeComponent_Impl.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG003");
        }

        /// <summary>
        /// Saves on every resize after the form is shown. Minimized sizes are skipped so they never
        /// overwrite the last normal bounds.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// These keys match the labels on the toolbar buttons and call the same actions as the
        /// button handlers. Returning true consumes the key, so the focused control does not also
        /// get it. Other keys go to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "세금계산서월현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "세금계산서월현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ══════════ 콤보 ══════════

        private void LoadCombos()
        {
            // All three lookups share one connection and are filtered by AppGlobals.SaupCd. One
            // try covers all three, so if an earlier query throws, the exception is logged and the
            // later combos are left unfilled. An unfilled combo has no SelectedItem, so CboVal
            // returns "" and the search uses no filter for it.
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 차량
                    FillCombo(cboCar, Dapper.SqlMapper.AsList(Dapper.SqlMapper.Query<(string code, string name)>(cn,
                        "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd })));
                    // 부서
                    FillCombo(cboBuse, Dapper.SqlMapper.AsList(Dapper.SqlMapper.Query<(string code, string name)>(cn,
                        "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd })));
                    // 사원
                    FillCombo(cboSa, Dapper.SqlMapper.AsList(Dapper.SqlMapper.Query<(string code, string name)>(cn,
                        "SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 WHERE saup_050=@S AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050",
                        new { S = AppGlobals.SaupCd })));
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG003.LoadCombos", ex); }
        }

        /// <summary>
        /// A combo entry holding a code and a display name.
        /// </summary>
        private sealed class ComboItem
        {
            public readonly string Code;
            public readonly string Name;
            public ComboItem(string c, string n) { Code = c; Name = n; }
            /// <summary>
            /// ComboBox shows this text, and BuildCond reads it back through cbo.Text. With code
            /// "01" and name "A" it shows "01 A". An empty code shows the all-items placeholder.
            /// </summary>
            public override string ToString() => !string.IsNullOrEmpty(Code) ? Code + " " + Name : "(전체)";
        }

        /// <summary>
        /// Null codes and names become "" before they are trimmed, so a null code from the database
        /// shows up as the placeholder text.
        /// </summary>
        private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows)
        {
            cbo.Items.Clear();
            // The empty-code entry comes first and stands for "no filter".
            cbo.Items.Add(new ComboItem("", "")); // 전체
            foreach (var r in rows)
                cbo.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
            // Selecting index 0 makes every new search start with no filter on this combo.
            cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Gives "" both for the placeholder entry and when nothing is selected. ProSearch and
        /// BuildCond treat "" as no filter.
        /// </summary>
        private static string CboVal(ComboBox cbo) => cbo.SelectedItem is ComboItem it ? it.Code : "";

        private class QRow
        {
            public string ymd { get; set; }
            public string custcd { get; set; }
            public string sangho { get; set; }
            public string name { get; set; }
            public string taxno { get; set; }
            public decimal? amt { get; set; }
            public decimal? vat { get; set; }
            public decimal? hap { get; set; }
        }

        // ══════════ 년월 입력 ══════════

        private void btnCal_Click(object sender, EventArgs e)
        {
            // The month picker is given btnCal and both text boxes. The search reads the year and
            // month back from those boxes.
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        /// <summary>
        /// Enter is the last step of the keyboard path year → month → search. SuppressKeyPress
        /// keeps the key from reaching the text box. F3 moves back to the year box.
        /// </summary>
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
                return;
            }
            if (e.KeyCode == Keys.F3)
            {
                txtYY.Focus();
                txtYY.SelectAll();
            }
        }

        /// <summary>
        /// Enter in the year box only moves focus to the month box and selects its text, so the
        /// user can type over the month.
        /// </summary>
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                txtMM.Focus();
                txtMM.SelectAll();
            }
        }

        // ══════════ 조회 ══════════

        private void ProSearch()
        {
            // Conversion.Val reads the leading number and ignores the rest, so "2024x" gives 2024
            // and "" gives 0. A two-digit year such as "24" gives 24, which fails the 1900 check
            // below.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }
            // Builds the six-character year-month key: yy=2024, mm=3 gives "202403". The checks
            // above keep yy at four digits or more and mm between 1 and 12.
            string ym = $"{yy:0000}{mm:00}";
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the data is fetched, so it stays empty if the fetch
                // throws.
                dgv.Rows.Clear();

                decimal sumAmt = 0, sumVat = 0, sumHap = 0;
                string buse = CboVal(cboBuse), car = CboVal(cboCar), sacd = CboVal(cboSa);

                var q = new Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    Ym = ym,
                    Buse = buse,
                    Car = car,
                    Sacd = sacd,
                };

                IReadOnlyList<Core.Models.InvoiceMonthlyRow> rows;
                // When QuatafenApiClient is not logged in, rows come from the local database
                // through SalesService. Otherwise they come from the API.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    var svc = new Core.Services.SalesService(new Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance));
                    rows = svc.GetTaxInvoiceMonthly(q);
                }
                else
                {
                    // GetAwaiter().GetResult() blocks until the API call ends, so the wait cursor
                    // stays on for the whole request.
                    rows = QuatafenApiClient.Instance.GetTaxInvoiceMonthlyAsync(q).GetAwaiter().GetResult();
                }

                for (int i = 0; i < rows.Count; i++)
                {
                    // A null amount counts as 0, both in its cell and in the running totals.
                    decimal amt = rows[i].amt ?? 0m, vat = rows[i].vat ?? 0m, hap = rows[i].hap ?? 0m;
                    dgv.Rows.Add(
                        (rows[i].ymd ?? "").Trim(),
                        (rows[i].custcd ?? "").Trim(),
                        (rows[i].sangho ?? "").Trim(),
                        (rows[i].name ?? "").Trim(),
                        (rows[i].taxno ?? "").Trim(),
                        Fmt(amt),
                        Fmt(vat),
                        Fmt(hap));
                    sumAmt += amt; sumVat += vat; sumHap += hap;
                }

                // The totals row is added only when there is at least one data row, so an empty
                // result shows no totals row.
                if (dgv.Rows.Count > 0)
                {
                    // Uses the row index that Rows.Add returns to style only the totals row.
                    int r = dgv.Rows.Add("", "", "합계", "", "", Fmt(sumAmt), Fmt(sumVat), Fmt(sumHap));
                    dgv.Rows[r].DefaultCellStyle.BackColor = Color.FromArgb(232, 238, 250);
                    dgv.Rows[r].DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
                }
                // Rows.Count includes the totals row, so one is taken off: 5 data rows give Count
                // 6 and show 5. Math.Max keeps an empty grid at 0 instead of -1.
                lblStatus.Text = $"  조회 완료 — {ym}   {Math.Max(0, dgv.Rows.Count - 1)}건";
                // This check sees 0 only when no data rows came back, because the totals row is
                // added only when data rows exist.
                if (dgv.Rows.Count == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSEG003.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs after success and after a caught error alike. An invalid month returns
                // before the try, so the cursor is never changed in that case.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds group separators and shows at most two decimals, dropping trailing zeros: 1500m
        /// gives "1,500" and 1234.5m gives "1,234.5". The separators follow the current culture.
        /// </summary>
        private static string Fmt(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Builds the one-line condition text passed to printing and Excel export. The year and
        /// month always appear, and each combo adds its display text only when a real item is
        /// chosen. Entries are joined with three spaces.
        /// </summary>
        private string BuildCond()
        {
            var parts = new List<string> { "작성월 " + txtYY.Text + "-" + txtMM.Text };
            if (!string.IsNullOrEmpty(CboVal(cboBuse))) parts.Add("영업부서 " + cboBuse.Text);
            if (!string.IsNullOrEmpty(CboVal(cboCar))) parts.Add("배송 " + cboCar.Text);
            if (!string.IsNullOrEmpty(CboVal(cboSa))) parts.Add("사원 " + cboSa.Text);
            return string.Join("   ", parts);
        }

        // ══════════ 버튼 ══════════

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "세금계산서월현황", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "세금계산서월현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ══════════ 창 위치·크기 ══════════

        private void SaveSettings()
        {
            // Any registry error is swallowed, so a failed save never interrupts a resize or a
            // close.
            try
            {
                // CreateSubKey opens the key, or creates it if it is missing, under
                // HKEY_CURRENT_USER, so each Windows user keeps separate bounds.
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // All four values are stored as DWord, which also holds negative positions
                    // such as a window on a monitor to the left of the primary one.
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the bounds saved by SaveSettings. If the key is missing, the form keeps the size
        /// set in InitializeComponent_Impl.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Each missing value falls back on its own default. Width and height are
                    // clamped to MinimumSize (880×620), so a stored width of 600 becomes 880.
                    SetBounds(
                        Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 940)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 680)), MinimumSize.Height));
                }
            }
            catch { }
        }

        // ══════════ 폼 초기화 ══════════

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        /// <summary>
        /// Static fonts shared by the header labels and the input controls, created once for every
        /// instance of the form.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        private void InitializeComponent_Impl()
        {
            // Controls are assigned through the designer-file properties, whose setters attach the
            // Click and KeyDown handlers. Assigning the backing fields directly would leave the
            // buttons and text boxes with no handlers.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlTop = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            btnCal = new Button();
            txtSaup = new TextBox();
            cboBuse = new ComboBox();
            cboCar = new ComboBox();
            cboSa = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text = "세금계산서 월현황";
            // frmMain's RemoveMenuTab uses this same key when the form closes.
            Tag = "FRMSEG003";
            BackColor = Color.FromArgb(240, 242, 248);
            // With no auto-scaling, all of the pixel coordinates below are used exactly as
            // written.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(880, 620);
            KeyPreview = true;
            Size = new Size(940, 680);

            // ── 상단 액션 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100); // #334464
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false; // 버튼 자체 라벨 표시 — 마우스오버 토글 방지
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the toolbar background and border in the same color as
            // BackColor, so no gradient shows.
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose
            });

            // ── 상단 컨텍스트 패널 ──
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 48;
            pnlTop.BackColor = SaleReportHelper.PanelBg;

            // Header labels sit at y=1 with a height of 22, and their inputs start at y=23
            // directly below them. Their x ranges meet edge to edge: year 2–50, month 50–84,
            // calendar button 84–120, site 120–380, then three 150-pixel combos at 380, 530 and
            // 680.
            AddHdr(pnlTop, "작성월", 2, 1, 118);
            // 작성월: 월력 팝업 달력 + 표시용 텍스트박스 2개
            StyleNum(txtYY, 2, 48, 23); // y=23은 header y=1+22=23
            StyleNum(txtMM, 50, 34, 23);
            btnCal.SetBounds(84, 23, 36, 24);
            btnCal.Text = "📅";
            btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.TabStop = false;

            AddHdr(pnlTop, "사업장", 120, 1, 260);
            StyleTxt(txtSaup, 120, 260, 23);
            // The site box only displays the value set in Form_Load and is left out of the tab
            // order.
            txtSaup.ReadOnly = true;
            txtSaup.TabStop = false;
            txtSaup.BackColor = Color.FromArgb(245, 247, 252);

            AddHdr(pnlTop, "영업부서", 380, 1, 150);
            StyleCbo(cboBuse, 380, 150, 23);
            AddHdr(pnlTop, "배송부서", 530, 1, 150);
            StyleCbo(cboCar, 530, 150, 23);
            AddHdr(pnlTop, "사원", 680, 1, 150);
            StyleCbo(cboSa, 680, 150, 23);

            // The header labels were already added to pnlTop inside AddHdr, so only the input
            // controls are added here.
            pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, txtSaup, cboBuse, cboCar, cboSa });

            // ── 그리드 ──
            ConfigGrid(dgv, 22);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("작성일", 100, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 250, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("대표자", 90, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("사업자번호", 120, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("공급가", 120, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 110, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 130, System.Drawing.ContentAlignment.MiddleRight));

            // ── 상태줄 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100); // #334464
            stBar.SizingGrip = false;
            // 조회 상태는 강조 글씨
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last control added to the first. stBar and tsMain take
            // their edges first, pnlTop then docks under the toolbar, and dgv, added first, fills
            // the space that remains.
            Controls.Add(dgv);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            // 날짜 입력 보정 (작성월 = YY + MM)
            DateInputFormatter.Attach(txtYY, txtMM);

            // Layout is resumed without an immediate pass, and then a single PerformLayout lays
            // out everything once.
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Every header has a fixed height of 22, which is why the inputs are placed at y = 1 +
            // 22.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Styles the year and month boxes. Right alignment lines the digits up at the right edge
        /// of each box.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        }

        private static void StyleTxt(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            // DropDownList allows only listed items, so SelectedItem is always a ComboItem or
            // null, which is what CboVal expects.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
            cbo.Font = _tbFont;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // Without the blank new-row line, Rows.Count holds only the rows ProSearch adds, and
            // its empty-result check and row count depend on that.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Regular); // 셀 데이터 10pt
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Visual styles are turned off so the header BackColor and ForeColor set below are
            // actually drawn.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight are converted. Any other ContentAlignment becomes
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            var ca = DataGridViewContentAlignment.MiddleLeft;
            // NotSortable, set just below, stops header clicks from reordering rows, so the totals
            // row added by ProSearch stays at the bottom.
            switch (align)
            {
                case System.Drawing.ContentAlignment.MiddleCenter: ca = DataGridViewContentAlignment.MiddleCenter; break;
                case System.Drawing.ContentAlignment.MiddleRight: ca = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = ca, ForeColor = Color.Black }
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, Color bg)
        {
            b.Text = txt;
            // AutoSize is off so every toolbar button keeps the fixed 104×32 size whatever its
            // text. The padding keeps the icon and the text clear of the edges.
            b.AutoSize = false;
            b.Size = new Size(104, 32); // 아이콘+텍스트 한 줄 배치 — Left 아이콘 / Right 텍스트
            b.Image = icon;
            b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : System.Windows.Forms.ProfessionalColorTable
        {
            /// <summary>
            /// All four colors equal the toolbar's BackColor, so the strip is drawn as one flat
            /// color with an invisible border.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ---- 아이콘 ----
        private static Image Ic(string letter)
        {
            // Draws the letter in white, centered on a transparent 20×20 bitmap that matches the
            // toolbar's ImageScalingSize. The bitmap is returned without being disposed because
            // the button keeps using it as its image.
            var bmp = new Bitmap(20, 20);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
    }
}
