/*
 * Shows a one-day item inspection list for one required customer in a read-only grid with item
 * code, name, spec, box count and piece count, and can print or export that grid to Excel. The
 * constructor builds every control in code and assigns each one through a private property, and
 * that property's setter attaches the event handlers. On load, the window bounds are read back
 * from a per-user registry key and the date boxes are set to today; resizing after the form is
 * shown, and closing, write the bounds back. A search checks the customer code, lets Scope adjust
 * or veto the query, then fetches rows from the API client or from the local SalesService. Print
 * and export take their header text from the date and customer boxes as they stand when clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.ComponentModel;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// frmSALE037 - 품목검수장
    /// 품번, 품명, 규격, 박스수, 낱개수
    /// </summary>
    [DesignerGenerated]
    public class frmSALE037 : Form
    {
        /// <summary>
        /// Per-user registry key that holds the FORM_LEFT, FORM_TOP, FORM_WIDTH and FORM_HEIGHT
        /// values written by SaveSettings and read by RestoreSettings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE037";
        /// <summary>
        /// Becomes true only in Form_Shown, and Form_Resize checks it. Size changes during
        /// construction and the SetBounds call in RestoreSettings therefore do not write back to
        /// the registry.
        /// </summary>
        private bool _formShown;
        private IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox _txtMM;
        private TextBox _txtDD;
        private Button _btnDatePick;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        /// <summary>
        /// One scope per form instance, used in four places: its Sacd is passed to the customer
        /// search, Apply may amend or reject the query, HasSacd helps pick the data source, and
        /// AppendTo decorates the printed option text.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();

        public frmSALE037()
        {
            InitializeComponent();
            // InitializeComponent is empty, so the form's whole layout comes from
            // InitializeComponent_Impl, which runs before any event below can fire.
            InitializeComponent_Impl();
            base.Load += Form_Load;
            base.Shown += Form_Shown;
            base.FormClosed += Form_FormClosed;
            base.Resize += (EventHandler)delegate { Form_Resize(this, EventArgs.Empty); };
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored first, then the date is always reset to today; no date is kept
            // between sessions.
            RestoreSettings();
            InitDate();
        }

        private void Form_Shown(object sender, EventArgs e) { _formShown = true; }
        /// <summary>
        /// A minimized window is not saved, so its minimized size and position never replace the
        /// last normal bounds. The menu tab is removed only when the MDI parent is a frmMain.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (base.WindowState != FormWindowState.Minimized) SaveSettings(); (base.MdiParent as frmMain)?.RemoveMenuTab("FRMSALE037"); }
        private void Form_Resize(object sender, EventArgs e) { if (_formShown && base.WindowState != FormWindowState.Minimized) { SaveSettings(); } }

        /// <summary>
        /// Shortcut keys are handled before the focused control sees them. Returning true consumes
        /// the key; any other key goes on to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:   ProSearch();                                                   return true;
                case Keys.F9:   GridReportHelper.PrintSale037Report(this, dgv, null, "품목검수장", BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.F10:  GridReportHelper.ExcelExportSale037(this, dgv, null, "품목검수장", BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDate()
        {
            DateTime now = DateTime.Now;
            // Fills the three date boxes with today, e.g. "2024", "05", "07". ProSearch and
            // BuildPeriodStr read these boxes back.
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        private void txtCustNm_KeyDown(object s, KeyEventArgs e)
        {
            // Enter and F1 both open the customer search. F1 is also marked handled so it goes no
            // further.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoCustSearch(); }
            if (e.KeyCode == Keys.F1)     { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        private void txtCustNm_TextChanged(object s, EventArgs e)
        {
            // Changing the name wipes the code, so a stale customer code cannot be searched after
            // the name is changed.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object s, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string kw = (txtCustNm.Text ?? "").Trim();
            // An empty or blank name opens no search and only returns focus to the name box.
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                CustSearchResult r = CustSearchHelper.Search(kw, "매출처", "", this, null, Scope.Sacd, null, false);
                // A null result leaves both customer boxes as they were.
                if (r == null) return;
                // The name must be set before the code: setting the name fires
                // txtCustNm_TextChanged, which clears the code, and the next line then fills the
                // code in.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE037.DoCustSearch", ex); }
        }

        private void ProSearch()
        {
            // Builds the query date as yyyyMMdd from the three boxes; month and day are padded to
            // two digits and a short total is left-padded with zeros to 8 characters, e.g.
            // "2024"+"5"+"7" gives "20240507".
            string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Only the code counts here. Because editing the name clears the code, a typed name
            // alone is refused until a customer is picked through the search.
            string custCd = (txtCustCd.Text ?? "").Trim();
            if (custCd.Length == 0)
            {
                MessageBox.Show("매출처를 입력 후 조회하세요.", Text);
                txtCustNm.Focus();
                return;
            }
            try
            {
                // The finally block below restores the cursor and resumes the grid layout,
                // including after the early returns for a rejected scope or an empty result.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before the query, so a rejected, empty or failed search leaves
                // an empty grid.
                dgv.Rows.Clear();

                var q = new LedgerQuery { Saup = AppGlobals.SaupCd, Ymd = ymd, CustCd = custCd };
                // A false result from Scope.Apply ends the search silently.
                if (!Scope.Apply(q, this, Text)) return;
                // The API client is used only when it is logged in and the scope has no Sacd;
                // otherwise a SalesService over the local repository runs the query. The API call
                // is waited on synchronously.
                IReadOnlyList<Row037> rows = ((QuatafenApiClient.Instance.IsLoggedIn) && (!Scope.HasSacd))
                    ? QuatafenApiClient.Instance.GetItemInspectionAsync(q).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetItemInspection(q);
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
                    return;
                }

                foreach (Row037 r in rows)
                {
                    // Null text fields become empty strings, and the two quantities go through
                    // FmtN, so zero quantities show as blank cells.
                    dgv.Rows.Add(
                        (r.jpcd_120 ?? "").Trim(),
                        (r.jpnm_020 ?? "").Trim(),
                        (r.unit_020 ?? "").Trim(),
                        FmtN(r.boxqty_120),
                        FmtN(r.eaqty_120));
                }

                // The row count uses thousands separators, e.g. 1234 rows shows as "1,234".
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE037.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private static string FmtN(decimal? v)
        {
            // Null and zero both give an empty cell. Other values get grouping and at most two
            // decimals, e.g. 1234.5 gives "1,234.5" and 3 gives "3".
            if (!v.HasValue || v.Value == 0m) return "";
            return v.Value.ToString("#,##0.##");
        }

        // ==================== 인쇄 / 엑셀 ====================

        private string BuildPeriodStr()
        {
            // Gives yyyy-MM-dd for the printout, e.g. "2024", "5", "7" gives "2024-05-07". Unlike
            // ProSearch, the year is not padded.
            string yy = txtYY.Text.Trim();
            string mm = txtMM.Text.Trim().PadLeft(2, '0');
            string dd = txtDD.Text.Trim().PadLeft(2, '0');
            return $"{yy}-{mm}-{dd}";
        }

        private string BuildOptStr()
        {
            // Gives "매출처:name(code)" when both boxes are filled, "매출처:name" when only the name is,
            // or an empty string, and in each case passes the text through Scope.AppendTo.
            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            if (custNm.Length > 0)
                return Scope.AppendTo(custCd.Length > 0 ? $"매출처:{custNm}({custCd})" : "매출처:" + custNm);
            return Scope.AppendTo("");
        }

        private void btnSearch_Click(object s, EventArgs e) => ProSearch();
        /// <summary>
        /// The toolbar buttons pass the same arguments as the F9 and F10 keys in ProcessCmdKey.
        /// </summary>
        private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintSale037Report(this, dgv, null, "품목검수장", BuildPeriodStr(), BuildOptStr());
        private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExportSale037(this, dgv, null, "품목검수장", BuildPeriodStr(), BuildOptStr());
        private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, EventArgs e) { Close(); }

        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Focus order for Enter: year, month, day, customer name, customer code. The name box
            // has its own KeyDown handler, so here it is only a step in the order.
            TextBox[] ymd = { txtYY, txtMM, txtDD, txtCustNm, txtCustCd };
            for (int i = 0; i < ymd.Length; i++)
            {
                if (s == ymd[i])
                {
                    // Enter in the code box, the last entry, runs the search. The bounds check
                    // below then stops any further focus move.
                    if (s == txtCustCd) ProSearch();
                    if (i + 1 < ymd.Length) { ymd[i + 1].Focus(); ymd[i + 1].SelectAll(); }
                    return;
                }
            }
        }

        private void txt_Enter(object s, EventArgs e)
        {
            // SelectAll is posted with BeginInvoke so it runs after the focus change in progress
            // has finished, rather than inside the Enter event.
            if (s is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }
        private void SaveSettings()
        {
            try
            {
                using RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                k.SetValue("FORM_LEFT",   Left,               RegistryValueKind.DWord);
                k.SetValue("FORM_TOP",    Top,                RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH",  Width,              RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height,             RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;

                // Missing values fall back to 60, 60, 1000 and 800. Width and height are raised to
                // MinimumSize, e.g. a stored width of 500 becomes 900. A value that fails to
                // convert throws into the empty catch and leaves the bounds unchanged.
                SetBounds(
                    Conversions.ToInteger(k.GetValue("FORM_LEFT",   60)), Conversions.ToInteger(k.GetValue("FORM_TOP",    60)),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1000)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));

            }
            catch { }
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            // Each control is assigned through its property, whose setter attaches the control's
            // handlers.
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel(); txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); btnDatePick = new Button();
            txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            base.SuspendLayout();

            // The Tag must match the id that Form_FormClosed passes to RemoveMenuTab.
            this.Text = "품목검수장"; base.Tag = "FRMSALE037";
            this.BackColor = Color.FromArgb(240, 242, 248); this.AutoScaleMode = AutoScaleMode.None;
            // MinimumSize here is also the lower limit that RestoreSettings enforces on restored
            // sizes.
            this.MinimumSize = new Size(900, 700); this.KeyPreview = true; Size = new Size(1000, 800);

            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch,    "조회(F6)",  Color.FromArgb(0,   100, 180));
            SetTsBtn(btnPrint,     "인쇄(F9)",  Color.FromArgb(80,  90,  120));
            SetTsBtn(btnExcel,     "엑셀(F10)", Color.FromArgb(0,   130, 80));
            SetTsBtn(btnPrintSetup,"설정(F12)", Color.FromArgb(80,  90,  120));
            SetTsBtn(btnClose,     "종료(ESC)", Color.FromArgb(180, 60,  60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            // ---- 조회 패널 ----
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateInline(pnlSearch, "조회일자", 0, 1, 23,
                txtYY, txtMM, txtDD, btnDatePick);
            // 매출처 (필수)
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처(필수)", 152, 1, 23,
                txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

            // ---- DataGridView ----
            ConfigGrid(dgv);
            // Only the grid fills; the other controls dock to the top and bottom edges around it.
            dgv.Dock = DockStyle.Fill;
            // 박스수/낱개수는 ApplyQtyGroupHeader 에 따라 그룹 하위로 재구성됨
            dgv.Columns.Add(NewCol("품번", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 100, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 80, ContentAlignment.MiddleRight));
            // Must run after all columns are added, because it finds columns by header text and
            // checks their display order.
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // With programmatic sort mode, clicking a header does not reorder rows.
            foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ---- 상태바 ----
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docked controls are laid out from the last added backwards, so the status bar takes
            // the bottom and the toolbar the top, the search panel sits under the toolbar, and the
            // grid fills what is left.
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            base.ResumeLayout(false); base.PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;     g.BorderStyle = BorderStyle.None;
            // Read-only grid with no row headers and no user-added or user-deleted rows. Rows come
            // only from ProSearch.
            g.RowHeadersVisible = false;         g.AllowUserToAddRows = false;     g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;               g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Visual header styles are turned off so the header colors and font set below take
            // effect.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 28;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold); h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Alternating rows are also white, so the grid shows no row banding.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        // ==================== 그룹 헤더 ("수량") ====================

        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both columns were found and column l sits directly to the right of
            // column a in display order.
            bool Adj(int a, int l) => a >= 0 && l >= 0
                && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            try
            {
                // Up to five header texts are looked for, and -1 marks a missing one. In this grid
                // only "박스수" and "낱개수" exist, e.g. indexes 3 and 4 with display indexes 3 and 4.
                int iBox = -1, iEa = -1, iTot = -1, iprc16 = -1, iprc17 = -1;
                foreach (DataGridViewColumn col in g.Columns)
                {
                    switch ((col.HeaderText ?? "").Trim())
                    {
                        case "박스수":  iBox = col.Index; break;
                        case "낱개수":  iEa = col.Index;  break;
                        case "총수량":  iTot = col.Index; break;
                        case "박스가":  iprc16 = col.Index; break;
                        case "낱개가": iprc17 = col.Index; break;
                    }
                }
                var groups = new List<(string Label, int[] Cols)>();
                var leaf = new Dictionary<int, string>();
                // With iBox 3 and iEa 4 adjacent, a "수량" group is made. iTot is -1, so the group
                // takes just those two columns, and the price pair is skipped.
                if (Adj(iBox, iEa))
                {
                    // Leaf labels give the sub-header text shown under the group header for each
                    // grouped column.
                    leaf[iBox] = "박스"; leaf[iEa] = "낱개";
                    if (Adj(iEa, iTot)) { groups.Add(("수량", new[] { iBox, iEa, iTot })); leaf[iTot] = "총수량"; }
                    else groups.Add(("수량", new[] { iBox, iEa }));
                }
                if (Adj(iprc16, iprc17)) { groups.Add(("단가", new[] { iprc16, iprc17 })); leaf[iprc16] = "박스"; leaf[iprc17] = "낱개"; }
                // The group header is attached only when at least one group was found. Failures
                // are logged, and the plain headers stay.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, leaf);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE037.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped; every other ContentAlignment becomes
            // MiddleLeft, e.g. TopRight gives left alignment.
            var alignment = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                _                             => DataGridViewContentAlignment.MiddleLeft
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = alignment, ForeColor = Color.Black }
            };
        }

        // DarkRenderer 활성 상태에서도 BackColor/Font 직접 적용
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // A fixed 110x36 size with AutoSize off gives all toolbar buttons the same width
            // whatever their text.
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold); btn.ForeColor = Color.White; btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The base Dispose runs even if disposing the components throws.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ==================== 컨트롤 / 이벤트 연결 ====================

        private ToolStrip tsMain
        {
            get => _tsMain;
            set => _tsMain = value;
        }

        /// <summary>
        /// Each event-bearing property removes its handlers from the old control before storing the
        /// new one and attaching them again. Reassigning therefore never leaves a handler on a
        /// replaced control or attaches one twice.
        /// </summary>
        private ToolStripButton btnSearch
        {
            get => _btnSearch;
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            get => _btnPrint;
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            get => _btnExcel;
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton btnPrintSetup
        {
            get => _btnPrintSetup;
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton btnClose
        {
            get => _btnClose;
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        /// <summary>
        /// The year, month and day boxes share ymd_KeyDown for the Enter focus chain and txt_Enter
        /// for select-all on focus.
        /// </summary>
        private TextBox txtYY
        {
            get => _txtYY;
            set
            {
                if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
                _txtYY = value;
                if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
            }
        }

        private TextBox txtMM
        {
            get => _txtMM;
            set
            {
                if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
                _txtMM = value;
                if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
            }
        }

        private TextBox txtDD
        {
            get => _txtDD;
            set
            {
                if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
                _txtDD = value;
                if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
            }
        }

        private Button btnDatePick
        {
            get => _btnDatePick;
            set => _btnDatePick = value;
        }

        /// <summary>
        /// The name box uses txtCustNm_KeyDown instead of ymd_KeyDown. Enter there opens the
        /// customer search rather than moving focus, and TextChanged clears the code.
        /// </summary>
        private TextBox txtCustNm
        {
            get => _txtCustNm;
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.Enter -= txt_Enter;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter += txt_Enter;
                }
            }
        }

        /// <summary>
        /// The code box uses ymd_KeyDown, so Enter here starts ProSearch.
        /// </summary>
        private TextBox txtCustCd
        {
            get => _txtCustCd;
            set
            {
                if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; }
                _txtCustCd = value;
                if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; }
            }
        }

        private Button btnPickCust
        {
            get => _btnPickCust;
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }

        /// <summary>
        /// The grid has no handlers attached; ProSearch fills it directly.
        /// </summary>
        private DataGridView dgv
        {
            get => _dgv;
            set => _dgv = value;
        }
    }
}
