/*
 * Builds its own controls in code and fills a read-only grid with per-item box and piece
 * quantities for an outgoing date range, optionally filtered by a customer code and a department,
 * and ends the grid with a totals row. A search goes to the API client when it reports a login and
 * to a local sales service otherwise. Printing and spreadsheet export both use the grid as it
 * stands, with a heading built from the current filter controls. Window bounds go to the current
 * user's registry on resize after the form is shown and on close unless minimized, and are
 * restored on load. Function keys and Enter-to-advance across the input boxes trigger the same
 * actions as the toolbar.
 */
#pragma warning disable CA1416
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using SylaFen.Core.Services;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmCHUL20 : Form
    {
        /// <summary>
        /// Current-user registry subkey that holds the four FORM_* bounds values; SaveSettings
        /// writes them and RestoreSettings reads them.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL20";
        /// <summary>
        /// Set only in Form_Shown, so Form_Resize writes nothing before the form first appears,
        /// such as when RestoreSettings calls SetBounds during Load.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Set to true while LoadCombos rebuilds cboBuse. The reset sits after the catch, so it
        /// also runs when the query fails.
        /// </summary>
        private bool _loadingCbo = false;

        public frmCHUL20()
        {
            // The designer-part InitializeComponent has an empty body. All controls come from
            // InitializeComponent_Impl, which must run before Load, because Form_Load touches
            // txtStYY, cboBuse and MinimumSize.
            InitializeComponent();
            InitializeComponent_Impl();
            // The handlers are attached only after the controls are built, so none of them runs
            // against a half-built form.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored first. LoadCombos then fills the department list, and
            // InitDefaults writes today's year, two-digit month and two-digit day into both date
            // trios.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // From here on, Form_Resize may save bounds.
            _formShown = true;
            txtStYY.Focus();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized, because Left, Top, Width and Height would then
            // describe the minimized window. The key passed to RemoveMenuTab equals the Tag set in
            // InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL20");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Once shown, every non-minimized size change rewrites all four registry values.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData is matched exactly, so a key with a modifier such as Shift+F6 falls through
            // to the base. Handled keys return true, so the focused control never receives them.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    DoPrint();
                    return true;
                case Keys.F10:
                    DoExcel();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            // One DateTime.Now read feeds all six boxes, so the start and end dates agree even
            // when the call crosses midnight.
            var now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy");
            txtStMM.Text = now.ToString("MM");
            txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        private void LoadCombos()
        {
            _loadingCbo = true;
            try
            {
                cboBuse.Items.Clear();
                // The blank first item means no department filter, because CodeOf returns an empty
                // string for it.
                cboBuse.Items.Add("");
                // Each row becomes "code name". CodeOf later keeps only the text before the first
                // space, so a code that contained a space would be cut there.
                using (var conn = DbHelper.GetMainConnection())
                    foreach (var r in conn.Query<(string Code, string Name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' ORDER BY code_010 ASC"))
                        cboBuse.Items.Add((r.Code + " " + r.Name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL20.LoadCombos", ex); }
            // This sits outside the try, so after a failed query the blank item still exists and
            // index 0 stays valid.
            cboBuse.SelectedIndex = 0;
            _loadingCbo = false;
        }

        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Both Enter and F1 start the customer search. SuppressKeyPress keeps the key from
                // being processed further by the text box.
                case Keys.Enter:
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
        /// Any change of the customer name clears the hidden code, so an old code cannot keep
        /// filtering a search after the name is changed.
        /// </summary>
        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // An empty keyword opens no search and only returns focus to the name box.
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var r = CustSearchHelper.Search(kw, "매출처", "", this);
                // A null result leaves both the name and the code unchanged.
                if (r == null) return;
                // The name has to be set before the code. Assigning txtCustNm.Text raises
                // txtCustNm_TextChanged, which clears txtCustCd, so the reverse order would lose
                // the code.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL20.DoCustSearch", ex); }
        }

        private void ProSearch()
        {
            string st = StYmd(), ed = EdYmd();
            // Both ends must form a real calendar day. For example, month 2 with day 30 gives an
            // eight-digit string that IsYmd8 rejects, and no query is made.
            if (!IsYmd8(st) || !IsYmd8(ed))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }
            // Only the code filters by customer. A name typed but not picked from the search has
            // an empty code, because every edit of the name clears it.
            string cust = (txtCustCd.Text ?? "").Trim();
            string buse = CodeOf(cboBuse);
            string saup = AppGlobals.SaupCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended during the row adds and resumed in the finally, whatever the
                // outcome.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                int count = 0, seq = 0; decimal tBox = 0, tEa = 0;
                var q = new LedgerQuery
                {
                    Saup = saup, StartYmd = st, EndYmd = ed, Buse = buse, CustCd = cust
                };
                // The async API call is awaited synchronously, so the UI thread waits until it
                // finishes. Otherwise the same LedgerQuery goes to a SalesService built on a
                // SalesRepository with the WinForms connection provider.
                IReadOnlyList<ChulSectionRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetChulSectionSummaryAsync(q).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetChulSectionSummary(q);

                foreach (var d in rows)
                {
                    seq++;
                    // A null quantity counts as 0 and shows as a blank cell through FmtQ. seq
                    // numbers the rows from 1, and the last column is left empty.
                    decimal box = d.boxqty ?? 0m, ea = d.eaqty ?? 0m;
                    dgv.Rows.Add(
                        SS(d.jpcd_120), seq.ToString(), SS(d.jpnm_020), FmtQ(box), FmtQ(ea),
                        SS(d.danwi_020), "");
                    // Totals add the untruncated values, while each cell shows a truncated one.
                    // Boxes of 1.5 and 2.5 display as "1" and "2", yet the totals row shows "4".
                    tBox += box; tEa += ea; count++;
                }

                // The totals row is added only when at least one row came back, so an empty result
                // leaves the grid empty.
                if (count > 0)
                    AddSumRow("합계", tBox, tEa);

                // The count gets thousands separators. The range is shown as the raw eight-digit
                // strings.
                lblStatus.Text = $"  조회 완료 — {count:#,##0}건  /  {st}~{ed}";
                if (count == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // If the failure comes mid-loop, the rows already added stay in the grid without a
                // totals row.
                ErrorLogger.Log("frmCHUL20.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void AddSumRow(string label, decimal box, decimal ea)
        {
            // The label goes in the third (name) column, and the quantities go in the box and
            // piece columns that the data rows use.
            int ri = dgv.Rows.Add("", "", label,
                FmtQ(box), FmtQ(ea), "", "");
            var style = dgv.Rows[ri].DefaultCellStyle;
            style.BackColor = Color.FromArgb(255, 245, 220);
            style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            style.ForeColor = Color.Black;
        }

        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object? sender, EventArgs e) => DoPrint();
        private void btnExcel_Click(object? sender, EventArgs e) => DoExcel();
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        private void DoPrint()
        {
            // AllowUserToAddRows is off, so a count of 0 means no rows were loaded, and there is
            // no placeholder row.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv, "출고장(구간)", BuildCond());
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The title and condition text are read from the controls at export time, so edits
            // made after the last search appear in them even though the grid holds the earlier
            // results.
            GridReportHelper.ExcelExport(this, dgv, "출고장(구간) " + StYmd() + "~" + EdYmd(), BuildCond());
        }

        private string BuildCond()
        {
            var p = new System.Collections.Generic.List<string>
            {
                $"출고일 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}"
            };
            // The department is listed only when the selected item has a code, so the blank item
            // adds nothing. The customer name is listed whenever the name box has text.
            if (CodeOf(cboBuse).Length > 0) p.Add("영업부서 : " + cboBuse.Text.Trim());
            string c = (txtCustNm.Text ?? "").Trim();
            if (c.Length > 0) p.Add("매출처 : " + c);
            return "[ " + string.Join("   ", p) + " ]";
        }

        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // txtCustNm does not raise this handler, because its KeyDown goes to
            // txtCustNm_KeyDown. Enter on txtEdDD therefore moves to the customer name, and Enter
            // there opens the customer search instead.
            var ctrls = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
            for (int i = 0; i < ctrls.Length; i++)
            {
                if (sender != ctrls[i]) continue;
                // Enter in the code box runs the search rather than moving focus.
                if (sender == txtCustCd) { ProSearch(); break; }
                if (i + 1 < ctrls.Length) { ctrls[i + 1].Focus(); ctrls[i + 1].SelectAll(); }
                break;
            }
        }

        private void txt_Enter(object? sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after the current focus and mouse
            // handling finish, which would otherwise reset the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ── 헬퍼 ──────────────────────────────────────

        private string StYmd() => (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        /// <summary>
        /// Month and day are padded to two digits before the left pad to 8 characters; e.g.
        /// "2024"+"1"+"5" gives "20240105".
        /// </summary>
        private string EdYmd() => (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        private static string CodeOf(ComboBox cbo)
        {
            string txt = (cbo.Text ?? "").Trim();
            int sp = txt.IndexOf(' ');
            // The text is already trimmed, so sp is never 0 for a non-empty string. "10 name"
            // gives "10", a text with no space is returned whole, and a blank text gives "".
            return (sp > 0 ? txt.Substring(0, sp) : txt).Trim();
        }

        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// Only an exact eight-digit yyyyMMdd value that is a real calendar day passes. The
        /// invariant culture keeps the check independent of the user's locale.
        /// </summary>
        private static bool IsYmd8(string s)
            => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Zero shows as blank. The value is truncated toward zero before formatting, so the ".##"
        /// part never prints: 1234.9 gives "1,234" and -2.5 gives "-2".
        /// </summary>
        private static string FmtQ(decimal v) => v == 0 ? "" : Math.Truncate(v).ToString("#,##0.##");

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens or creates the key. The empty catch lets a registry failure
                // during resize or close pass without an error.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Each missing value falls back to its own default, while a missing key keeps the
                // Size set in InitializeComponent_Impl.
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1100));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                // Width and height are raised to at least MinimumSize, which
                // InitializeComponent_Impl sets before Load runs. Left and top are used as stored.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ═══════════════════════════════════════════════
        // 폼 레이아웃
        // ═══════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ── 컨트롤 생성 ──
            tsMain = new ToolStrip();
            // Each control is assigned through its property, whose setter in the designer part
            // attaches the Click, KeyDown, Enter or TextChanged handlers. Assigning the backing
            // field directly would leave them unwired.
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            cboBuse = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            this.SuspendLayout();

            // ── 폼 기본 ──
            this.Text = "출고장(구간)";
            // This Tag matches the key that Form_FormClosed passes to RemoveMenuTab.
            this.Tag = "FRMCHUL20";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings clamps restored sizes to this minimum.
            this.MinimumSize = new Size(1000, 680);
            this.KeyPreview = true;
            this.Size = new Size(1120, 760);

            // ── ToolStrip ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose });

            // ── 검색 패널 ──
            pnlSearch = new Panel
            {
                Dock = DockStyle.Top,
                Height = 48,
                BackColor = SaleReportHelper.PanelBg
            };
            // Each placement helper gets the same two y positions, so the three groups line up in
            // one row. Their x offsets of 0, 328 and 588 set the left edges.
            const int LY = 1, EY = 23;

            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "출고기간",
                0, LY, EY,
                txtStYY, txtStMM, txtStDD,
                txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);

            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처",
                328, LY, EY, txtCustNm, txtCustCd, btnPickCust, 200, 60);

            // DropDownList keeps the text always equal to one of the loaded items, which CodeOf
            // relies on to split off the code.
            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서",
                588, LY, EY, cboBuse, 134);

            // ── 그리드 ──
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;

            // These seven columns must keep this order, because ProSearch and AddSumRow pass their
            // values positionally.
            dgv.Columns.Add(NewCol("품번", 150, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("순번", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품명", 320, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("검수", 120, ContentAlignment.MiddleCenter));
            // This must follow the column adds, since it finds the columns by header text. Here
            // only the box and piece columns exist, at indexes 3 and 4.
            ApplyQtyGroupHeader(dgv);
            // 모든 셀 읽기 전용
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                // Rows cannot be sorted, so the totals row stays last.
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // ── StatusBar ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 폼에 추가 ──
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            // 적용일자 양식
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // This pairs with the SuspendLayout above, so the docked layout is computed once all
            // controls are added.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The width is the measured text plus 14 pixels, so each label fits its caption while
            // the height stays 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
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
            // Unlike AddLbl, the width is set by the caller and the height is 22.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = new Font("굴림", 10f, FontStyle.Bold);
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // With no user-added placeholder row, DoPrint and DoExcel can treat a row count of 0
            // as no data.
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
            g.RowTemplate.Height = 24;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>박스수/낱개수/총수량/박스가/낱개가 — 수량·단가 군 + 2행 분리 헤더</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // Adj is true only when both indexes were found and column l is displayed directly to
            // the right of column a.
            bool Adj(int a, int l)
                => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                // An index of -1 means no column has that header, and Adj then rejects any pair
                // that uses it.
                int cBox = -1, cEa = -1, cTot = -1, pBox = -1, pEa = -1;
                foreach (DataGridViewColumn gc in g.Columns)
                    switch ((gc.HeaderText ?? "").Trim())
                    {
                        case "박스수": cBox = gc.Index; break;
                        case "낱개수": cEa = gc.Index; break;
                        case "총수량": cTot = gc.Index; break;
                        case "박스가": pBox = gc.Index; break;
                        case "낱개가": pEa = gc.Index; break;
                    }
                var grps = new List<(string, int[])>();
                var expand = new Dictionary<int, string>();
                // With the box and piece columns at 3 and 4 and no total column, this adds one
                // quantity group of [3, 4] and renames their sub-headers.
                if (Adj(cBox, cEa))
                {
                    expand[cBox] = "박스"; expand[cEa] = "낱개";
                    if (Adj(cEa, cTot))
                    { grps.Add(("수량", new[] { cBox, cEa, cTot })); expand[cTot] = "총수량"; }
                    else grps.Add(("수량", new[] { cBox, cEa }));
                }
                if (Adj(pBox, pEa))
                {
                    grps.Add(("단가", new[] { pBox, pEa }));
                    expand[pBox] = "박스"; expand[pEa] = "낱개";
                }
                // GridGroupHeader is attached only when at least one adjacent pair was found, so a
                // grid without these headers is left untouched.
                if (grps.Count > 0) GridGroupHeader.Attach(g, grps, expand);
            }
            catch (Exception ex)
            {
                // A failure only loses the grouped header; the grid keeps its plain headers.
                ErrorLogger.Log("frmCHUL20.ApplyQtyGroupHeader", ex);
            }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes
            // MiddleLeft.
            var a = align switch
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
                    Alignment = a,
                    ForeColor = Color.Black
                }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            // AutoSize is turned off so the fixed 110×36 size holds whatever the label length.
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
    }
}
