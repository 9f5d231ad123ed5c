/*
 * Shows each sales customer's outstanding receivable balance as of a chosen date, filtered by
 * sales department, delivery department and an optional receivables-only condition. Load restores
 * the saved window bounds, fills the filter combos from the WJ010 code table and sets today's
 * date. ProSearch builds a LedgerQuery and lets the user scope adjust it. It then fetches rows
 * from the remote client or the local sales service and fills a detail grid and a one-row total
 * grid. Print and Excel output reuse both grids plus period and option strings, and the window
 * bounds are written to the current user's registry on resize and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using CoreSalesService = SylaFen.Core.Services.SalesService;

namespace SylaFen
{
    /// <summary>
    /// 거래처미수리스트_세무용(미수금현황) — 매출처별 미수금액(잔액).
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmSALE040 : Form
    {
        // ═══════════════════════════════════════════════
        //  레지스트리: HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmSALE040
        // ═══════════════════════════════════════════════
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE040";
        /// <summary>
        /// Set only once the form is first shown, so Resize events raised during construction and
        /// by RestoreSettings' SetBounds in Load do not save the bounds before startup finishes.
        /// </summary>
        private bool _formShown;

        // ───────────────────────────────────────────────
        //  생성자 — 화면 초기화
        // ───────────────────────────────────────────────
        public frmSALE040()
        {
            // InitializeComponent is an empty stub, and InitializeComponent_Impl builds every
            // control. It must run before the event hookups below because the handlers use those
            // controls.
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ═══ Form 이벤트 핸들러 ═══════════════════════════

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the form is displayed, then combos are filled, then the
            // date defaults to today, so the first search works without any input.
            RestoreSettings();
            LoadCombos();
            InitDate();
        }
        private void Form_Shown(object sender, EventArgs e) => _formShown = true;
        /// <summary>
        /// A minimized form reports a parked position and size rather than its normal bounds, so
        /// saving is skipped in that state. The tab key passed here matches the Tag assigned in
        /// InitializeComponent_Impl.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings();  (MdiParent as frmMain)?.RemoveMenuTab("FRMSALE040"); }
        /// <summary>
        /// Saves on every resize after the first Shown event, except while minimized, for the same
        /// reason as on close.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) { if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings(); }

        /// <summary>
        /// Returning true consumes the key, so these shortcuts work whichever control has focus and
        /// the key is not passed on.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F6 조회 / F9 인쇄 / F10 엑셀 / ESC 종료
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                // Same call as the print button. The grids are passed as they stand, so printing
                // before a search prints empty grids.
                case Keys.F9: GridReportHelper.PrintSale040Report(this, dgv, dgvHap, "미수금현황(세무용)", BuildPeriodStr(), BuildOptStr(), false); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale040(this, dgv, dgvHap, "미수금현황(세무용)", BuildPeriodStr(), BuildOptStr(), false); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ═══ 초기화 ═══════════════════════════════════════

        private void InitDate()
        {
            // Uses the local clock. For example, 5 March 2024 gives "2024", "03" and "05".
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }


        /// <summary>영업부서·배송·미수조건 콤보. 부서/배송 = WJ010 '코드 명칭' + 숨김 코드 매핑.</summary>
        private void LoadCombos()
        {
            // Each combo starts with a blank item mapped to a blank code, so index 0 means no
            // filter and GetBuseCd/GetCarCd return "" for it.
            cboBuseCd.Items.Clear(); _buseMap.Clear();
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");
            cboCarCd.Items.Clear(); _carMap.Clear();
            cboCarCd.Items.Add("");
            _carMap.Add("", "");
            try
            {
                // One connection serves both code queries and is released when the using block
                // ends.
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 부서 = WJ010.gubun_010 'P'
                    foreach (var r in cn.Query<(string Code, string Name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }))
                    {
                        // The display text is the code and name joined by a space, for example
                        // "P01 Sales1". Trim removes the trailing space when the name is empty.
                        string disp = (r.Code + " " + r.Name).Trim();
                        cboBuseCd.Items.Add(disp);
                        // If two rows produce the same display text, both appear in the list, but
                        // only the first code is mapped.
                        if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, r.Code);
                    }
                    // 배송 = WJ010.gubun_010 'C'
                    foreach (var r in cn.Query<(string Code, string Name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }))
                    {
                        string disp = (r.Code + " " + r.Name).Trim();
                        cboCarCd.Items.Add(disp);
                        if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, r.Code);
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE040.LoadCombos", ex); }
            cboSearch.Items.Clear();
            cboSearch.Items.AddRange(new object[] { "", "미수" });
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
            // Index 1 is "미수", so searches are receivables-only by default. ProSearch checks this
            // index, not the text.
            cboSearch.SelectedIndex = 1;
        }

        /// <summary>
        /// Resolves the selected display text to its code through _buseMap. If the text is not
        /// mapped, it returns the part before the first space, so "P01 Sales1" gives "P01". Text
        /// with no space is returned whole.
        /// </summary>
        private string GetBuseCd()
        {
            string t = (cboBuseCd.Text ?? "").Trim();
            if (t.Length == 0) return "";
            if (_buseMap.TryGetValue(t, out string c)) return c;
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        /// <summary>
        /// Same resolution as GetBuseCd, but against the delivery combo and _carMap.
        /// </summary>
        private string GetCarCd()
        {
            string t = (cboCarCd.Text ?? "").Trim();
            if (t.Length == 0) return "";
            if (_carMap.TryGetValue(t, out string c)) return c;
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        // ═══ 조회 — 거래처별 미수금 ═══
        private void ProSearch()
        {
            // Month and day are padded to two digits before the parts are joined, and the result
            // is then left-padded to eight characters; for example "2024"+"3"+"5" gives
            // "20240305".
            string endYmd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // An empty code means no department filter and is turned into null in the query below.
            string buse = GetBuseCd();
            string car = GetCarCd();

            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are cleared before the query, so after an empty result, an early
                // return or an error they show nothing or only the rows added before the failure.
                dgv.SuspendLayout(); dgv.Rows.Clear();
                dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

                // Blank department or delivery codes are sent as null rather than "".
                var query = new LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    EndYmd = endYmd,
                    Buse = buse.Length > 0 ? buse : null,
                    Car = car.Length > 0 ? car : null,
                    MisuOnly = cboSearch.SelectedIndex == 1   // "미수" 선택 시만 미수 건
                };
                // The user scope may rewrite the query. A false result aborts the search, and the
                // finally block still resumes layout and restores the cursor.
                if (!Scope.Apply(query, this, Text)) return;   // 사원 영업부서 강제(팀/팀원)

                // 로그인 상태면 원격, 아니면 로컬 DB 에서 매출처별 미수잔액 집계.
                // sacd(사원) 강제 시 로컬 DB 로 폴백.
                IReadOnlyList<SaleMisuRow> rows = QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                    ? QuatafenApiClient.Instance.GetSaleMisuTaxAsync(query).GetAwaiter().GetResult()
                    : new CoreSalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetMisuTax(query);

                // An empty result sets the status text and shows a message. The return still runs
                // the finally block.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
                    return;
                }

                decimal total = 0m;
                foreach (var r in rows)
                {
                    // A null balance counts as 0. Such rows are still listed, with a blank amount
                    // cell because of FmtN.
                    decimal mi = r.hunmisu ?? 0m;
                    // Cell order must match the column order built in InitializeComponent_Impl:
                    // code, name, phone, balance.
                    dgv.Rows.Add(
                        (r.custcd ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        (r.telno1 ?? "").Trim(),
                        FmtN(mi));
                    // The total uses the unformatted decimal values, so it does not depend on
                    // display rounding. For example, 1,500 and 2,250.5 give 3,750.5.
                    total += mi;
                }

                // 합계 행 (미수금액 합계 1개)
                dgvHap.Rows.Add(FmtN(total));
                // The total row is the only row in dgvHap because the grid is cleared at the start
                // of the search, so index 0 and Count - 1 refer to the same row.
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                var hapDs = dgvHap.Rows[0].DefaultCellStyle;
                hapDs.BackColor = Color.FromArgb(255, 245, 220);
                hapDs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                hapDs.ForeColor = Color.Black;

                // The count uses a thousands separator, so 1234 customers shows as "1,234".
                lblStatus.Text = $"  조회 완료 — 매출처 {dgv.Rows.Count:#,##0}곳";
            }
            catch (Exception ex)
            {
                // Any failure while querying or filling is logged and shown with its message. Rows
                // added before the failure stay in the grid.
                ErrorLogger.Log("frmSALE040.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so both grids resume
                // layout and the wait cursor is always cleared.
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Zero is shown blank. Other values get thousands separators and up to two decimals, so
        /// 1234567.5 gives "1,234,567.5" and 1000 gives "1,000".
        /// </summary>
        private static string FmtN(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

        // ═══ 리포트 기간/옵션 ═══════════════════════════

        private string BuildPeriodStr()
        {
            // Unlike the search key, the year is not padded. With "2024", "3" and "5" this gives
            // "2024-03-05" for the report header.
            string yy = txtYY.Text.Trim();
            string mm = txtMM.Text.Trim().PadLeft(2, '0');
            string dd = txtDD.Text.Trim().PadLeft(2, '0');
            return $"{yy}-{mm}-{dd}";
        }

        /// <summary>
        /// Builds the report's option line from the visible combo texts, leaving out blank ones.
        /// With only "미수" chosen this gives "미수조건:미수", and parts are separated by three spaces.
        /// Scope.AppendTo then adds the scope text.
        /// </summary>
        private string BuildOptStr()
        {
            var parts = new List<string>();
            string b = (cboBuseCd.Text ?? "").Trim();
            string c = (cboCarCd.Text ?? "").Trim();
            string s = (cboSearch.Text ?? "").Trim();
            if (b.Length > 0) parts.Add("영업부서:" + b);
            if (c.Length > 0) parts.Add("배송:" + c);
            if (s.Length > 0) parts.Add("미수조건:" + s);
            return Scope.AppendTo(string.Join("   ", parts));
        }

        // ═══ 버튼 이벤트 ══════════════════════════════════

        private void btnSearch_Click(object s, EventArgs e) => ProSearch();
        /// <summary>
        /// Same calls as F9 and F10. The final false argument is passed unchanged to both helpers.
        /// </summary>
        private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintSale040Report(this, dgv, dgvHap, "미수금현황(세무용)", BuildPeriodStr(), BuildOptStr(), false);
        private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExportSale040(this, dgv, dgvHap, "미수금현황(세무용)", BuildPeriodStr(), BuildOptStr(), false);
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, EventArgs e) => Close();

        // ── Enter → 다음 칸 이동 ──
        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            // Enter moves focus from year to month to day and selects the next box's text. On the
            // day box, focus stays put. SuppressKeyPress stops the Enter key from reaching the
            // text box.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var order = new[] { txtYY, txtMM, txtDD };
            for (int i = 0; i < order.Length; i++)
                if (s == order[i])
                {
                    if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                    return;
                }
        }

        private void txt_Enter(object s, EventArgs e)
        {
            // SelectAll is posted through BeginInvoke so it runs after focus handling completes.
            // Otherwise the selection set during Enter can be replaced by the caret placed by a
            // mouse click.
            if (s is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ═══════ 레지스트리 ═══════
        private void SaveSettings()
        {
            // CreateSubKey opens the key or creates it if missing. The four bounds are stored as
            // DWORD values, and any registry error is ignored so closing or resizing never fails.
            try
            {
                using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k is null) return;
                k.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// If the key has never been written, OpenSubKey returns null and the designer size stays.
        /// Missing single values fall back to 60, 60, 1100 and 800. Width and height are raised to
        /// MinimumSize, so a stored width of 900 becomes 1000. Errors are ignored.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k is null) return;
                SetBounds(
                    Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_LEFT", 60)),
                    Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_TOP", 60)),
                    Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1100)), MinimumSize.Width),
                    Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
            }
            catch { }
        }

        // ═══════════════════════════════════════════════
        //  Designer 영역 — 컨트롤 생성·배치
        // ═══════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Assigning through the wrapper properties below also attaches their Click, KeyDown
            // and Enter handlers, so creation here is what wires the buttons and date boxes.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnDatePick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            cboSearch = new ComboBox();
            dgv = new DataGridView();
            dgvHap = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout is suspended while the controls are configured and resumed at the end,
            // followed by one PerformLayout.
            SuspendLayout();
            Text = "미수금현황(세무용)";
            // This tag is the key Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMSALE040";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1000, 700);
            KeyPreview = true;
            Size = new Size(1100, 800);

            // ── ToolStrip ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            // Toolbar order is search, print, print setup, Excel and close, with separators after
            // search and before close.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // ── 조회 조건 Panel ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 조회일자 (내부 테두리 입력칸)
            SaleReportHelper.PlaceDateInline(pnlSearch, "조회일자", 0, 1, 23, txtYY, txtMM, txtDD, btnDatePick);

            // 영업부서 (SaleReportHelper 공통)
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 152, 1, 23, cboBuseCd, 134);

            // 배송부서 (SaleReportHelper 공통)
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 286, 1, 23, cboCarCd, 134);

            // 미수조건 (SaleReportHelper 공통)
            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "미수조건", 420, 1, 23, cboSearch, 134);

            // ── 합계 행 미리보기 DataGridView — Panel 오른쪽에 고정 배치 ──
            ConfigGrid(dgvHap);
            dgvHap.Dock = DockStyle.None;          // dock 안하고 Panel 직접 추가
            dgvHap.ScrollBars = ScrollBars.None;
            dgvHap.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvHap.ColumnHeadersHeight = 22;
            dgvHap.RowTemplate.Height = 22;
            dgvHap.RowHeadersWidth = 60;
            dgvHap.AllowUserToResizeRows = false;
            // The preview sits at x 558 inside the 48-pixel search panel. Its 22-pixel header plus
            // one 22-pixel row needs 44 of its 46 pixels of height, and its single 218-pixel
            // column fits in its 282-pixel width.
            dgvHap.SetBounds(558, 1, 282, 46);
            dgvHap.Columns.Add(NewCol("미수금", 218, ContentAlignment.MiddleRight));
            // Each summary column is fixed and unsortable so its width stays exactly as set and
            // the single total row cannot be reordered.
            foreach (DataGridViewColumn col in dgvHap.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable; // 합계 미리보기 — 정렬 불필요
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None; // 정확한 폭 보장
                col.Resizable = DataGridViewTriState.False;             // 사용자가 폭 못 바꾸게
            }
            dgvHap.Anchor = AnchorStyles.Top | AnchorStyles.Right;   // pnlSearch 우측 상단 고정
            // Keeps the preview 2 pixels from the panel's right edge and never left of 0. A
            // 1084-pixel client width gives Left = 1084 - 282 - 2 = 800.
            pnlSearch.Resize += (s0, e0) => dgvHap.Left = Math.Max(0, pnlSearch.ClientSize.Width - dgvHap.Width - 2);
            pnlSearch.Controls.Add(dgvHap);
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // ── 거래처 목록 DataGridView (fill) ──
            ConfigGrid(dgv);
            // The four columns are built in the order that ProSearch passes cell values to
            // Rows.Add.
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 300, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전화번호", 140, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("미수금", 170, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── StatusStrip ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 컨트롤 추가 ──
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false);
            PerformLayout();
        }

        // ── DataGridView 공통 설정 ──
        private void ConfigGrid(DataGridView g)
        {
            // Shared grid settings: read-only, no user-added or deleted rows, single full-row
            // selection, hidden row headers and dark-blue headers with white text.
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
            g.RowTemplate.Height = 28;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Converts a drawing alignment to a grid alignment. Only MiddleCenter and MiddleRight are
        /// kept, and every other value, such as TopRight, becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var ca = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = ca,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>
        /// Buttons get a fixed 110×36 size with AutoSize off, so labels of different lengths
        /// produce equal-width buttons.
        /// </summary>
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

        // ───────────────────────────────────────────────
        //  Dispose
        // ───────────────────────────────────────────────
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The null check covers a components container that is never assigned in this form.
            // base.Dispose runs in finally even if disposing the container throws.
            try
            {
                if (disposing && components is not null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        // ═══════════════════════════════════════════════
        //  Designer 스텁
        // ═══════════════════════════════════════════════
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() { }

        // ───────────────────────────────────────────────
        //  필드
        // ───────────────────────────────────────────────
        private readonly SalesScope Scope = SalesScope.ForUser(); // 사원 영업부서 강제

        // ── 코드콤보(영업부서·배송) 표시 텍스트→코드 매핑 ──
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Together with _buseMap, maps combo display text to the code sent in the query. Both maps
        /// are cleared and refilled by LoadCombos and read by GetBuseCd and GetCarCd.
        /// </summary>
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();
        /// <summary>
        /// Nothing in this form assigns this container, so Dispose's null check skips it.
        /// </summary>
        private IContainer components;
        private Panel pnlSearch;
        private ToolStrip _tsMain;
        /// <summary>
        /// The Synchronized attribute makes each accessor lock the form instance while reading or
        /// writing the backing field.
        /// </summary>
        private ToolStrip tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }

        private ToolStripButton _btnSearch;
        /// <summary>
        /// The setter detaches btnSearch_Click from the old button and attaches it to the new one,
        /// so the handler follows whatever button is assigned and is never attached twice.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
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
        /// <summary>
        /// Same detach-then-attach pattern, which wires btnPrint_Click when the button is created.
        /// </summary>
        private ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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
        /// <summary>
        /// Same pattern for btnExcel_Click.
        /// </summary>
        private ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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
        /// <summary>
        /// Same pattern for btnPrintSetup_Click, which opens the printer setup dialog.
        /// </summary>
        private ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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
        /// <summary>
        /// Same pattern for btnClose_Click, which closes the form like ESC.
        /// </summary>
        private ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private TextBox _txtYY;
        /// <summary>
        /// Assigning a box attaches both the Enter-key navigation and the select-on-focus handler,
        /// and removes them from any box it replaces. The month and day wrappers below do the same.
        /// </summary>
        private TextBox txtYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtYY;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null)
                {
                    _txtYY.KeyDown -= ymd_KeyDown;
                    _txtYY.Enter -= txt_Enter;
                }

                _txtYY = value;
                if (_txtYY != null)
                {
                    _txtYY.KeyDown += ymd_KeyDown;
                    _txtYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtMM;
        /// <summary>
        /// Month box. Its handlers move focus to the day box and select its text on entry.
        /// </summary>
        private TextBox txtMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtMM;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null)
                {
                    _txtMM.KeyDown -= ymd_KeyDown;
                    _txtMM.Enter -= txt_Enter;
                }

                _txtMM = value;
                if (_txtMM != null)
                {
                    _txtMM.KeyDown += ymd_KeyDown;
                    _txtMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtDD;
        /// <summary>
        /// Day box. It is last in the Enter order, so Enter keeps focus here.
        /// </summary>
        private TextBox txtDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtDD;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null)
                {
                    _txtDD.KeyDown -= ymd_KeyDown;
                    _txtDD.Enter -= txt_Enter;
                }

                _txtDD = value;
                if (_txtDD != null)
                {
                    _txtDD.KeyDown += ymd_KeyDown;
                    _txtDD.Enter += txt_Enter;
                }
            }
        }

        private Button _btnDatePick;
        /// <summary>
        /// Plain wrapper. Its setter attaches no handler to the date button.
        /// </summary>
        private Button btnDatePick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnDatePick;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _btnDatePick = value;
            }
        }

        private ComboBox _cboBuseCd;
        /// <summary>
        /// Plain wrapper with no handlers. The department code is read from Text by GetBuseCd and
        /// BuildOptStr.
        /// </summary>
        private ComboBox cboBuseCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboBuseCd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboBuseCd = value;
            }
        }

        private ComboBox _cboCarCd;
        /// <summary>
        /// Plain wrapper. The delivery code is read by GetCarCd and BuildOptStr.
        /// </summary>
        private ComboBox cboCarCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboCarCd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboCarCd = value;
            }
        }

        private ComboBox _cboSearch;
        /// <summary>
        /// Plain wrapper. ProSearch reads its SelectedIndex and BuildOptStr reads its Text.
        /// </summary>
        private ComboBox cboSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSearch;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboSearch = value;
            }
        }

        private DataGridView _dgv;
        /// <summary>
        /// Detail grid filled by ProSearch and passed to the print and Excel helpers.
        /// </summary>
        private DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _dgv = value;
            }
        }

        private DataGridView _dgvHap;
        /// <summary>
        /// One-row total grid placed inside the search panel. It is also passed to the print and
        /// Excel helpers.
        /// </summary>
        private DataGridView dgvHap
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgvHap;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _dgvHap = value;
            }
        }

        /// <summary>
        /// The status label inside this strip shows the result or empty-result text after each
        /// search.
        /// </summary>
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
    }
}
