/*
 * Shows, for one end date, a per-customer list of amounts returned by a ledger query: code, name,
 * phone, hunmisu, junmisu, junsale and hunsale, plus a derived turnover-day column, with a one-row
 * totals grid above it. On load the form restores its window bounds from the registry, applies the
 * permission key to the toolbar buttons, fills the filter combo and puts today's date into the
 * three date boxes. ProSearch then builds its query from those boxes and the combo. Rows come from
 * the API client when it is logged in, and from a local service over a database connection
 * otherwise. Print and Excel export hand both grids and the period and option strings to
 * GridReportHelper, and the window bounds are written back to the registry on resize and on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 미수금현황(차량) — 거래처별 미수/전월미수/매출/회전일
    /// </summary>
    public class frmCARSALE010 : Form
    {
        /// <summary>
        /// Passed to CarFormHelper.GetUseKey to look up this screen's permission bits.
        /// </summary>
        private const string PROG_ID = "frmCARSALE010";
        /// <summary>
        /// Path under HKEY_CURRENT_USER where SaveSettings writes the window bounds and
        /// RestoreSettings reads them.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARSALE010";

        /// <summary>
        /// Set once the form has been shown, and Form_Resize saves only after that. Resize events
        /// raised while the form is still being built, such as setting Size in
        /// InitializeComponent_Impl or calling SetBounds in RestoreSettings, therefore cannot
        /// overwrite the stored bounds before they are read.
        /// </summary>
        private bool _formShown;

        private ToolStrip          tsMain;
        private ToolStripButton    btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
        private Panel              pnlSearch;
        private TextBox            txtYY, txtMM, txtDD;
        private Button             btnDatePick;
        private ComboBox           cboSearch;
        private DataGridView       dgv, dgvHap;
        private StatusStrip        stBar;
        private ToolStripStatusLabel lblStatus;

        public frmCARSALE010()
        {
            // Controls must exist before Load runs, because the Load handler touches the buttons,
            // the combo and the date boxes.
            InitializeComponent_Impl();
            Load   += Form_Load;
            Shown  += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // RestoreSettings runs before the form is shown, so its SetBounds call is not saved
            // back. The combo is filled before any search can read its selected index.
            RestoreSettings();
            ApplyPerm();
            LoadCombos();
            InitDate();
        }

        private void Form_Shown(object sender, EventArgs e) => _formShown = true;

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports an off-screen position and a minimal size, so the last
            // normal bounds are kept instead. After that, if the MDI parent is frmMain, it is told
            // to drop this screen's tab.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Each resize of a shown, non-minimized form rewrites all four values, so dragging a
            // border saves repeatedly.
            if (_formShown && WindowState != FormWindowState.Minimized)
                SaveSettings();
        }

        private void ApplyPerm()
        {
            string useKey = CarFormHelper.GetUseKey(PROG_ID);
            // With no permission key every button keeps its default visibility. Print and print
            // setup share bit 5. The F6, F9 and F10 shortcuts in ProcessCmdKey follow the same
            // button availability.
            if (string.IsNullOrEmpty(useKey)) return;
            // Only bits 1, 5 and 6 are consulted here; the Close button is never hidden.
            btnSearch.Visible      = CarFormHelper.HasBit(useKey, 1);
            btnPrint.Visible       = CarFormHelper.HasBit(useKey, 5);
            btnPrintSetup.Visible  = CarFormHelper.HasBit(useKey, 5);
            btnExcel.Visible       = CarFormHelper.HasBit(useKey, 6);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Available is false for a button hidden by ApplyPerm, so its shortcut breaks out to
            // the base handler instead of running. Escape closes the form regardless of
            // permissions. Returning true marks the key as handled so the focused control does not
            // also get it.
            switch (keyData)
            {
                case Keys.F6:    if (!btnSearch.Available) break; ProSearch();   return true;
                // The F9 and F10 calls pass the same arguments as the toolbar click handlers, so
                // the keyboard and the buttons produce the same output.
                case Keys.F9:    if (!btnPrint.Available) break; GridReportHelper.PrintSale010Report(this, dgv, dgvHap,
                                    "미수금현황", BuildPeriodStr(), BuildOptStr(), false); return true;
                case Keys.F10:   if (!btnExcel.Available) break; GridReportHelper.ExcelExportSale010(this, dgv, dgvHap,
                                    "미수금현황", BuildPeriodStr(), BuildOptStr(), false); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ----------------------------------------------------------
        private void InitDate()
        {
            // Uses the local clock. The "MM" and "dd" formats always give two digits, the same
            // padding ProSearch and BuildPeriodStr apply to typed values.
            DateTime dt = DateTime.Now;
            txtYY.Text = dt.ToString("yyyy");
            txtMM.Text = dt.ToString("MM");
            txtDD.Text = dt.ToString("dd");
        }

        private void LoadCombos()
        {
            // Clearing first keeps repeated calls from duplicating the entries.
            cboSearch.Items.Clear();
            // Index 0 is an empty entry meaning no filter. ProSearch turns index 1 into MisuOnly =
            // true, and BuildOptStr adds no option text for the empty entry.
            cboSearch.Items.AddRange(new object[] { "", "미수" });
            cboSearch.SelectedIndex = 1;   // 기본 미수
        }

        // 차량 LedgerQuery는 단일 종료일(EndYmd)만 사용한다.
        // 입력한 단일 종료일로 조회하며 시작일자는 두지 않는다.
        private void ProSearch()
        {
            // The three date boxes are joined after month and day are each padded to two digits,
            // matching BuildPeriodStr, then left-padded to eight characters.
            string endYmd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

            // For example, month "3" and day "5" become "03" and "05". The outer PadLeft only
            // matters when the year text is short: year "7" gives "00070305". The text is not
            // validated, so whatever was typed goes into the query.
            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are cleared before the query, so a failed or empty search leaves them
                // empty rather than showing the previous result. The finally block resumes layout
                // and resets the cursor on every path, including the early return.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                // Saup falls back to an empty string when AppGlobals.CarSaupCD is null.
                var q = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = (AppGlobals.CarSaupCD ?? "").Trim(),
                    EndYmd = endYmd,
                    MisuOnly = cboSearch.SelectedIndex == 1,
                };

                // The logged-in branch waits synchronously on the API call. Exceptions from either
                // branch reach the catch below, which logs them and shows the message.
                IReadOnlyList<SylaFen.Core.Models.SaleMisuRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleMisuAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.CarSalesService(
                            new SylaFen.Core.Data.CarSalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetMisu(q);

                // With no rows the totals grid also gets no row, and the user sees both a status
                // text and a message box.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
                    return;
                }

                decimal totMi = 0, totJun = 0, totJS = 0, totHS = 0;

                for (int i = 0; i < rows.Count; i++)
                {
                    SylaFen.Core.Models.SaleMisuRow r = rows[i];
                    // Null amounts count as zero, both in their own cell and in the running
                    // totals.
                    decimal misu = r.hunmisu ?? 0;
                    decimal junMisu = r.junmisu ?? 0;
                    decimal junSale = r.junsale ?? 0;
                    decimal hunSale = r.hunsale ?? 0;

                    // Turnover days are junMisu / junSale × 30.5, rounded to a whole number with
                    // decimal Math.Round's default round-half-to-even rule. For example, 610,000 /
                    // 1,000,000 × 30.5 = 18.605, which rounds to 19. A zero junSale yields 0
                    // instead of dividing, and FmtN shows that 0 as a blank cell.
                    decimal turnDay = junSale != 0
                        ? Math.Round(junMisu / junSale * 30.5M, 0)
                        : 0;

                    // Values go in the column order built in InitializeComponent_Impl: code, name,
                    // phone, the four amounts, then turnover days.
                    dgv.Rows.Add(
                        (r.custcd ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        (r.telno1 ?? "").Trim(),
                        FmtN(misu), FmtN(junMisu), FmtN(junSale), FmtN(hunSale),
                        FmtN(turnDay)
                    );
                    // Only the four amounts are summed. Turnover days have no total, which is why
                    // the totals grid has four columns.
                    totMi += misu; totJun += junMisu; totJS += junSale; totHS += hunSale;
                }

                // This is the only row after the clear above, so the last row and Rows[0] below
                // are the same row.
                dgvHap.Rows.Add(FmtN(totMi), FmtN(totJun), FmtN(totJS), FmtN(totHS));
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
                // The style is set on the newly added row itself, so it is applied again after
                // every search.
                hapStyle.BackColor = Color.FromArgb(255, 245, 220);
                hapStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
                hapStyle.ForeColor = Color.Black;

                // The row count is formatted with thousands separators, for example 1234 shows as
                // "1,234".
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE010.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Zero becomes an empty cell. Other values get thousands separators and at most two
        /// decimals in the current culture: 1234.5 gives "1,234.5" and 1234.567 gives "1,234.57".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        private string BuildPeriodStr()
        {
            // Unlike ProSearch, the year is not padded. The result is only display text for the
            // print and Excel helpers; month "3" and day "5" give "-03-05" after the year.
            string y  = txtYY.Text.Trim();
            string m  = txtMM.Text.Trim().PadLeft(2, '0');
            string d  = txtDD.Text.Trim().PadLeft(2, '0');
            return $"{y}-{m}-{d}";   // 단일 종료일
        }

        private string BuildOptStr()
        {
            var opts = new List<string>();
            // For a DropDownList combo, Text is the selected item's text. The empty first entry
            // therefore yields an empty string, and several options would be joined by three
            // spaces.
            string ms = (cboSearch.Text ?? "").Trim();
            if (ms.Length > 0) opts.Add("미수조건:" + ms);
            return string.Join("   ", opts);
        }

        private void btnSearch_Click(object s, EventArgs e)     => ProSearch();
        private void btnPrint_Click(object s, EventArgs e)      => GridReportHelper.PrintSale010Report(this, dgv, dgvHap, "미수금현황", BuildPeriodStr(), BuildOptStr(), false);
        private void btnExcel_Click(object s, EventArgs e)      => GridReportHelper.ExcelExportSale010(this, dgv, dgvHap, "미수금현황", BuildPeriodStr(), BuildOptStr(), false);
        /// <summary>
        /// The dialog is opened with this form as its owner.
        /// </summary>
        private void btnPrintSetup_Click(object s, EventArgs e)  => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object s, EventArgs e) => Close();

        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            // Only Enter is handled. SuppressKeyPress keeps the key from reaching the text box, so
            // it makes no beep or character.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter moves focus from year to month to day. In the day box it does nothing, so the
            // search still has to be started with F6 or the button.
            TextBox[] ctrl = { txtYY, txtMM, txtDD };
            for (int i = 0; i < ctrl.Length; i++)
                if (s == ctrl[i])
                { if (i + 1 < ctrl.Length) { ctrl[i + 1].Focus(); ctrl[i + 1].SelectAll(); } return; }
        }

        private void txt_Enter(object s, EventArgs e)
        {
            // SelectAll is deferred with BeginInvoke so it runs after the focus change has
            // finished. Otherwise a mouse click into the box would place the caret and undo the
            // selection.
            if (s is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void SaveSettings()
        {
            try
            {
                using RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // CreateSubKey opens the key or creates it. Any registry failure is swallowed by
                // the empty catch, so resizing or closing the form never fails because of it.
                if (k == null) return;
                k.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                k.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                // Missing values fall back to 1300×800 at 60,60. Sizes are raised to MinimumSize
                // (1200×700), so a smaller stored value cannot shrink the form below it. If the
                // key does not exist or a value cannot be converted, the form keeps the size set
                // in InitializeComponent_Impl.
                int w = Convert.ToInt32(k.GetValue("FORM_WIDTH",  1300));
                int h = Convert.ToInt32(k.GetValue("FORM_HEIGHT",  800));
                int x = Convert.ToInt32(k.GetValue("FORM_LEFT",     60));
                int y = Convert.ToInt32(k.GetValue("FORM_TOP",      60));
                SetBounds(x, y, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ==================================================================
        private void InitializeComponent_Impl()
        {
            // ── 메뉴바 ────────────────────────────────────────────
            tsMain = new ToolStrip();
            // The buttons are created visible; ApplyPerm may hide some of them later, during Load.
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();

            // ── 검색 패널 ─────────────────────────────────────────
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnDatePick = new Button();
            cboSearch = new ComboBox();

            // ── 그리드 ────────────────────────────────────────────
            dgv    = new DataGridView();
            dgvHap = new DataGridView();

            // ── 상태바 ────────────────────────────────────────────
            stBar     = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout is suspended while every control is configured. ResumeLayout(false) followed
            // by PerformLayout at the end lays everything out once.
            SuspendLayout();

            // ── 폼 ────────────────────────────────────────────────
            Text            = "미수금현황(차량)";
            Tag             = "FRMCARSALE010";
            BackColor       = Color.FromArgb(240, 242, 248);
            // With scaling off, the pixel sizes and widths below are used as written, whatever the
            // system font or DPI.
            AutoScaleMode   = AutoScaleMode.None;
            // RestoreSettings also uses this value to clamp stored sizes.
            MinimumSize     = new System.Drawing.Size(1200, 700);
            KeyPreview      = true;
            Size            = new System.Drawing.Size(1300, 800);

            // ── 메뉴바 ────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer  = new DarkRenderer();
            SetTsBtn(btnSearch,     "조회(F6)",   Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,      "인쇄(F9)",   Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,      "엑셀(F10)",  Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)",  Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose,      "종료(ESC)",  Color.FromArgb(180, 60, 60));
            // The order in this array is the left-to-right order on the toolbar.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;

            // ── 검색 패널 ─────────────────────────────────────────
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateInline(pnlSearch, "조회일자", 0, 1, 23, txtYY, txtMM, txtDD, btnDatePick);
            // DropDownList prevents free typing, so cboSearch.Text is always one of the entries
            // LoadCombos adds.
            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "미수조건", 152, 1, 23, cboSearch, 134);
            pnlSearch.Height = 48;

            // The three boxes share both handlers, and ymd_KeyDown finds the sender's position in
            // its own array.
            foreach (TextBox tb in new[] { txtYY, txtMM, txtDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter   += txt_Enter;
            }

            // ── 합계 그리드 ───────────────────────────────────────
            ConfigGrid(dgvHap);
            dgvHap.Dock   = DockStyle.Top;
            dgvHap.Height = 60;
            // The four totals columns share one width and follow, in order, the four amount
            // columns of the main grid.
            const int hP = 220;
            dgvHap.Columns.Add(NewCol("미수금",       hP, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("전월미수금",   hP, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("전월순매출",   hP, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("당월순매출",   hP, ContentAlignment.MiddleRight));
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // ── 본 그리드 ─────────────────────────────────────────
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드",     70,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",     240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전화번호", 140, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("미수금",   140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전월미수금",140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전월순매출",140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("당월순매출",140, ContentAlignment.MiddleRight));
            // This column order fixes the order of the values passed to dgv.Rows.Add in ProSearch.
            dgv.Columns.Add(NewCol("회전일",   70,  ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // With Programmatic, clicking a header does not sort by itself.
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── 상태바 ────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Controls added later are docked first. StatusStrip takes the bottom edge and tsMain
            // the top, then pnlSearch sits below the toolbar and dgvHap below the panel, and dgv,
            // added first, fills what remains. Changing this order changes the stacking.
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shared setup for both grids: read-only, no user-added or deleted rows, and single
        /// full-row selection. Callers then set the dock, height and columns.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor  = Color.White;
            g.BorderStyle      = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows    = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect   = false;
            g.ReadOnly      = true;
            g.Font = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode  = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height  = 28;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than MiddleCenter or MiddleRight, including the top and bottom
            // variants, maps to MiddleLeft.
            DataGridViewContentAlignment ca = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: ca = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  ca = DataGridViewContentAlignment.MiddleRight;  break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width      = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = ca,
                    ForeColor = Color.Black,
                }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text  = txt;
            // AutoSize must be off, or the button would size itself to its text and ignore the
            // fixed 110×36 size.
            btn.AutoSize = false;
            btn.Size  = new System.Drawing.Size(110, 36);
            btn.Font  = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
    }
}
