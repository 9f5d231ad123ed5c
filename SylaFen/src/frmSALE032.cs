/*
 * Shows a monthly settlement report in a three-column grid for a year, month and day typed into
 * three text boxes. ProSearch checks the date and builds a LedgerQuery running from day 01 to the
 * chosen day. Scope may adjust or cancel that query; FetchSettlement then returns totals, which
 * AddDC writes as one grid row per figure, with cost and profit lines derived here. Toolbar
 * buttons and function keys share the handlers for search, print, Excel export, printer setup and
 * close; print and export take the grid as filled plus a condition line from BuildCond. Window
 * bounds are saved per form class in the current user's registry on resize and close, and restored
 * on load.
 */
namespace SylaFen
{
    using Microsoft.Win32;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using SylaFen.Core.Data;
    using SylaFen.Core.Models;
    using SylaFen.Core.Services;
    using SylaFen.Contracts;
    using SylaFen;

    [DesignerGenerated()]
    public class frmSALE032 : Form
    {

        /// <summary>
        /// Built from the runtime type name, so a derived form stores its bounds under its own key
        /// rather than this class's key.
        /// </summary>
        private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;
        /// <summary>
        /// Stays false until Shown fires, so Form_Resize ignores the resizes caused while loading,
        /// including the SetBounds call in RestoreSettings.
        /// </summary>
        private bool _formShown;

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in the finally block, so the base form is still disposed if
            // disposing the component container throws.
            try
            {
                if (disposing && this.components is not null)
                    this.components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private ToolStrip _tsMain;
        private ToolStrip tsMain
        {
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

            // The setter unhooks Click from the old button before hooking the new one, so
            // replacing the control never leaves a stale subscription or a doubled handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch is not null)
                {
                    _btnSearch.Click -= btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch is not null)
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
                if (_btnPrint is not null)
                {
                    _btnPrint.Click -= btnPrint_Click;
                }

                _btnPrint = value;
                if (_btnPrint is not null)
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
                if (_btnExcel is not null)
                {
                    _btnExcel.Click -= btnExcel_Click;
                }

                _btnExcel = value;
                if (_btnExcel is not null)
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
                if (_btnPrintSetup is not null)
                {
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup is not null)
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
                if (_btnClose is not null)
                {
                    _btnClose.Click -= btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose is not null)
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
                // Both KeyDown and the shared txt_Enter handler are moved from the old box to the
                // new one, as with the other date boxes below.
                if (_txtYY is not null)
                {
                    _txtYY.KeyDown -= txtYY_KeyDown;
                    _txtYY.Enter -= txt_Enter;
                }

                _txtYY = value;
                if (_txtYY is not null)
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
                if (_txtMM is not null)
                {
                    _txtMM.KeyDown -= txtMM_KeyDown;
                    _txtMM.Enter -= txt_Enter;
                }

                _txtMM = value;
                if (_txtMM is not null)
                {
                    _txtMM.KeyDown += txtMM_KeyDown;
                    _txtMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtDD;

        private TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtDD;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD is not null)
                {
                    _txtDD.KeyDown -= txtDD_KeyDown;
                    _txtDD.Enter -= txt_Enter;
                }

                _txtDD = value;
                if (_txtDD is not null)
                {
                    _txtDD.KeyDown += txtDD_KeyDown;
                    _txtDD.Enter += txt_Enter;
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
                if (_btnCal is not null)
                {
                    _btnCal.Click -= btnCal_Click;
                }

                _btnCal = value;
                if (_btnCal is not null)
                {
                    _btnCal.Click += btnCal_Click;
                }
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
        /// Created once per form instance. ProSearch passes queries through Apply, FetchSettlement
        /// checks HasSacd, and BuildCond appends its text to the printed condition.
        /// </summary>
        protected readonly SalesScope Scope = SalesScope.ForUser();

        public frmSALE032()
        {
            InitializeComponent();
            InitializeComponent_Impl();

            // These lifecycle handlers are wired only after both InitializeComponent calls, so
            // every control they touch already exists.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the date boxes are filled. Today's date always overwrites
            // whatever the boxes held, so each opening starts on the current day.
            RestoreSettings();
            var n = DateTime.Now;
            txtYY.Text = n.ToString("yyyy");
            txtMM.Text = n.ToString("MM");
            txtDD.Text = n.ToString("dd");
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }
        /// <summary>
        /// Bounds are not saved while minimized, because they would not describe the normal window.
        /// The form then asks an frmMain MDI parent, if there is one, to drop its menu tab.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this)); }
        /// <summary>
        /// Saves on every resize after the form is shown, unless it is minimized.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled, so the focused control never receives these
            // function keys or Escape. Every other key goes to the base handler.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Passes the three date boxes so the picker helper can read and write the chosen date.
        /// </summary>
        private void btnCal_Click(object sender, EventArgs e) { SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD); }
        /// <summary>
        /// Enter moves forward through year, month and day. SuppressKeyPress keeps the Enter from
        /// reaching the text box.
        /// </summary>
        private void txtYY_KeyDown(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); } }
        /// <summary>
        /// F3 steps back to the year box. Enter returns before the F3 check, so only one branch can
        /// act.
        /// </summary>
        private void txtMM_KeyDown(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtDD.Focus(); txtDD.SelectAll(); return; } if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); } }
        private void txtDD_KeyDown(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); return; } if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); } }
        /// <summary>
        /// Posting SelectAll through BeginInvoke runs it after the focus change completes.
        /// Otherwise a mouse click that sets the caret would clear the selection.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e) { if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll())); }

        private void ProSearch()
        {
            // Conversion.Val reads the leading number and gives 0 for text with none. "07x"
            // becomes 7, and an empty year becomes 0, which fails the 1900 check below.
            int y = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int m = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            int d = (int)Math.Round(Conversion.Val(txtDD.Text.Trim()));
            // Only these ranges are checked, so day 31 passes for any month. On failure, focus
            // returns to the year box and nothing is queried or cleared.
            if (y < 1900 || m < 1 || m > 12 || d < 1 || d > 31) { MessageBox.Show("일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtYY.Focus(); return; }

            // For month 7 and day 9, giYmd ends in 0700, start in 0701 and end in 0709. Day 00
            // places GiYmd just before the queried range.
            string giYmd = $"{y:0000}{m:00}00";  // 전월재고
            string start = $"{y:0000}{m:00}01";
            string end = $"{y:0000}{m:00}{d:00}";
            try
            {
                // Rows are cleared before the query. If Scope.Apply cancels or the fetch throws,
                // the grid stays empty, and the finally block still resumes layout and restores
                // the cursor.
                Cursor = Cursors.WaitCursor; dgv.SuspendLayout(); dgv.Rows.Clear();
                var q = new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.SaupCd, StartYmd = start, EndYmd = end, GiYmd = giYmd };
                // Apply receives the form and its caption and may refuse the query. A false result
                // ends the search with no status update.
                if (!Scope.Apply(q, this, Text)) return;
                // The call blocks until the settlement is returned, because FetchSettlement waits
                // synchronously on the API call.
                var settle = FetchSettlement(q);
                decimal slAmt = settle.slAmt, ibAmt = settle.ibAmt, junAmt = settle.junAmt, hunAmt = settle.hunAmt;
                decimal slJango = settle.slJango, ibJango = settle.ibJango, slHal = settle.slHal, ibHal = settle.ibHal;
                decimal pCash = settle.cash, jichul = settle.jichul;
                // Example: junAmt 100, ibAmt 50, hunAmt 30 give a cost of 120. With slAmt 200,
                // opProfit is 80. With jichul 20, recProfit is 60.
                decimal cost = junAmt + ibAmt - hunAmt;
                decimal opProfit = slAmt - cost;
                decimal recProfit = opProfit - jichul;
                // Continuing the example, ibHal 5 and slHal 3 give a netProfit of 80 − 20 + 5 − 3
                // = 62. ibHal is added and slHal is subtracted.
                decimal netProfit = opProfit - jichul + ibHal - slHal;

                AddDC("☞ 당월총매출액", null, slAmt);
                // When a derived form turns ShowsStock off, the junAmt and hunAmt rows are hidden,
                // but both still enter the cost.
                if (ShowsStock) AddDC("☞ 전월재고", junAmt, null);
                AddDC("☞ 당월입고", ibAmt, null);
                if (ShowsStock) AddDC("☞ 당월재고", hunAmt, null);
                AddDC("☞ 매출원가", null, cost);
                AddDC("☞ 영업이익", null, opProfit);
                // Expense rows put chulgum in the debit column, with null read as 0. Their leading
                // spaces keep them indented and, because they lack ☞ or ●, not bold.
                foreach (var a in settle.ExpenseRows) AddDC("     " + a.name, a.chulgum ?? 0m, null);
                // In/out rows put ibgum in the debit column and chulgum in the credit column, each
                // with null read as 0.
                foreach (var a in settle.InOutRows) AddDC("     " + a.name, a.ibgum ?? 0m, a.chulgum ?? 0m);
                AddBlank();
                AddDC("☞ 총영업경비", null, jichul);
                AddDC("☞ 경상이익", null, recProfit);
                AddDC("☞ 매입할인", ibHal, null);
                AddDC("☞ 매출할인", slHal, null);
                AddDC("☞ 순이익", null, netProfit);
                AddBlank();
                AddDC("● 당월미수금", slJango, null);
                AddDC("● 당월미지급금", ibJango, null);
                AddDC("● 현금잔고", pCash, null);
                // The profit figure here is computed again as slAmt − cost, which equals opProfit.
                lblStatus.Text = $"  조회 완료 — {giYmd} ~ {end}   매출 {slAmt:#,##0}   원가 {cost:#,##0}   영업이익 {slAmt - cost:#,##0}";
            }
            catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>
        /// The printed and exported title. It is virtual, while the window caption is set
        /// separately in InitializeComponent_Impl.
        /// </summary>
        protected virtual string ReportTitle => "월결산서(재고)";
        /// <summary>
        /// The base form shows the two stock rows. An override returning false removes them from
        /// the grid only.
        /// </summary>
        protected virtual bool ShowsStock => true;
        /// <summary>
        /// The API client is used only when it is logged in and the scope has no Sacd. Otherwise a
        /// SalesService over a SalesRepository queries through the WinForms connection provider.
        /// </summary>
        protected virtual MonthStockSettlementData FetchSettlement(LedgerQuery q) => QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                    ? QuatafenApiClient.Instance.GetMonthStockSettlementAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetMonthStockSettlement(q);

        private void AddDC(string name, decimal? debit, decimal? credit)
        {
            // Rows are bold when their label starts with ☞ or ●. Indented detail rows and blank
            // rows keep the grid's default font.
            bool bold = name.StartsWith("☞") || name.StartsWith("●");
            // A null amount leaves its cell blank. Otherwise "#,##0.##" formats 1234.5 as 1,234.5
            // and 1000 as 1,000.
            int r = dgv.Rows.Add(name, debit.HasValue ? debit.Value.ToString("#,##0.##") : "", credit.HasValue ? credit.Value.ToString("#,##0.##") : "");
            if (bold) dgv.Rows[r].DefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }
        /// <summary>
        /// Adds an empty three-cell row as a visual break between sections.
        /// </summary>
        private void AddBlank() => dgv.Rows.Add("", "", "");
        /// <summary>
        /// Uses the raw text of the boxes, so the condition shows exactly what was typed, followed
        /// by whatever Scope appends.
        /// </summary>
        private string BuildCond() => Scope.AppendTo($"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// CreateSubKey makes the key on first save. Any registry error is swallowed, so losing the
        /// saved bounds never interrupts closing or resizing.
        /// </summary>
        private void SaveSettings() { try { using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (key is null) return; key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord); key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord); } catch { } }
        /// <summary>
        /// With no key, the size set in InitializeComponent_Impl stays. Missing values fall back to
        /// 60, 60, 720 and 760, and width and height are raised to MinimumSize, which is 620 by
        /// 620.
        /// </summary>
        private void RestoreSettings() { try { using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (key is null) return; SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(key.GetValue("FORM_TOP", 60)), Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 720)), MinimumSize.Width), Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height)); } catch { } }

        /// <summary>
        /// Gives the toolbar a flat look: the gradient stops and border all use the toolbar's own
        /// back colour.
        /// </summary>
        private sealed class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        private sealed class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientMiddle { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientEnd { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripBorder { get { return Color.FromArgb(51, 68, 100); } }
        }

        // ── 컨트롤 구성 ────────────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Assigning through the properties attaches each control's event handlers at the
            // moment it is created.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel(); txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); btnCal = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            // Layout is suspended while controls are built and styled, and resumes once after all
            // are added.
            SuspendLayout();

            Text = "월결산서(재고)"; Tag = "FRMSALE032";
            // KeyPreview lets the form see key events before the focused control.
            BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None; MinimumSize = new Size(620, 620); KeyPreview = true; Size = new Size(720, 760);

            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            // Each button gets a generated letter icon and a fixed colour. The captions show the
            // same keys that ProcessCmdKey handles.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180)); SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120)); SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80)); SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110)); SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            AddHdr(pnlSearch, "일자", 2, 1, 152);
            // The arguments are x, width and y in that order. Year spans 2–50, month 50–84 and day
            // 84–118, so the calendar button starts at 118.
            StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23); StyleNum(txtDD, 84, 34, 23);
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
            // 118 + 36 = 154 matches the right edge of the 152-wide header label that starts at x
            // 2.
            btnCal.SetBounds(118, 23, 36, 24); btnCal.Text = "📅"; btnCal.Font = new Font("Segoe UI Symbol", 10f); btnCal.FlatStyle = FlatStyle.Flat; btnCal.FlatAppearance.BorderSize = 0; btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.Cursor = Cursors.Hand; btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

            // Rows are 26 pixels high. Fill docking gives the grid whatever space the docked bars
            // leave.
            ConfigGrid(dgv, 26); dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("계정명", 320, ContentAlignment.MiddleLeft)); dgv.Columns.Add(NewCol("차변", 180, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("대변", 180, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is turned off so the rows keep the order of the statement built by
            // ProSearch.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The fill-docked grid is added first. Docking gives later-added controls their edge
            // space first, so the panel, toolbar and status bar take their space before the grid
            // fills the rest.
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
            // Attached after the boxes are created and placed, so the formatter works on the final
            // controls.
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            // ResumeLayout(false) skips an immediate layout pass. The explicit PerformLayout that
            // follows then does it once.
            ResumeLayout(false); PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // The width fits the measured text plus 14 pixels of padding. The height is fixed at
            // 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Unlike AddLbl, the caller sets the width, so the header can span several inputs
            // below it.
            l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
        }
        /// <summary>
        /// Sets right-aligned text as the default. The date boxes override this to centred after
        /// the call.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right; }
        /// <summary>
        /// Sets up a read-only, single-row-select grid with no add or delete rows. rowH sets the
        /// template row height.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle; h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White; h.Font = AppFontManager.GridRowFont(FontStyle.Bold); h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Alternate rows use the same white as the other rows, so the grid shows no striping.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped. Every other ContentAlignment becomes
            // MiddleLeft.
            var dgCa = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter:
                    dgCa = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    dgCa = DataGridViewContentAlignment.MiddleRight;
                    break;
                default:
                    dgCa = DataGridViewContentAlignment.MiddleLeft;
                    break;
            }
            // Each column gets its own cell style, so alignment and black text are set per column.
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = dgCa, ForeColor = Color.Black } };
        }
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // AutoSize is off, so every toolbar button keeps a fixed size of 110 by 32, whatever
            // its caption length.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32); b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }
        private static Image Ic(string letter)
        {
            // Draws the letter in white, centred on a transparent 20-by-20 bitmap that matches the
            // toolbar's ImageScalingSize. The font and format are disposed here, but the bitmap is
            // returned to the caller.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit; using (var f = new Font("굴림", 10f, FontStyle.Bold)) using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }) g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf); }
            return bmp;
        }
    }
}
