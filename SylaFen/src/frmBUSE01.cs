/*
 * Shows a department sales summary. The user picks a date range and chooses to group by sales
 * department or delivery department. One grouped SQL query over WJ320 joined to WJ030 then returns
 * one row per department: opening balance, sales, returns, collections, discount and closing
 * balance. ProSearch fills the body grid in a single pass while adding up seven amount totals,
 * appends a highlighted total row, and writes the same totals into a one-row grid docked above the
 * body. SyncHapColumns keeps that grid's row header and columns aligned under the body's amount
 * columns. Function keys drive search, print, export, printer setup and close, and the form's
 * position and size persist in the current user's registry.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

// 부서매출집계표 — 영업부서(또는 배송부서) 기준 매출집계 (WJ320 ⋈ WJ030).
// 조회는 집계(GROUP BY) 쿼리 한 번으로 끝내고, 2행 합계(FC무)는 별도 쿼리 없이 집계 결과에서 계산한다.
namespace SylaFen
{
    /// <summary>
    /// The form is built entirely in code: the designer-style InitializeComponent is empty and
    /// InitializeComponent_Impl creates and lays out every control.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmBUSE01 : Form
    {
        // 위치·크기 저장 키
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUSE01";
        /// <summary>
        /// Stays false through Load, so the SetBounds that RestoreSettings runs there triggers
        /// Form_Resize without writing anything back.
        /// </summary>
        private bool _formShown;   // Shown 이후에만 영속 (Activate 시점 설정 저장 방지)

        /// <summary>
        /// rdoBuse starts checked, so a new form groups by the sales department. Both radios share
        /// rdoBasis_CheckedChanged.
        /// </summary>
        private RadioButton rdoBuse;
        private RadioButton rdoCar;
        private IContainer components;
        private Panel pnlSearch;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// InitializeComponent_Impl must run here, before Load, because Form_Load, Form_Shown and
        /// the shortcut handlers all use the text boxes and grids it creates.
        /// </summary>
        public frmBUSE01()
        {
            InitializeComponent();
            InitializeComponent_Impl();
        }

        /// <summary>
        /// The toolbar buttons are assigned through the btnXxx properties, whose setters attach
        /// their Click handlers. The date text boxes are assigned to their fields directly, so
        /// their KeyDown and Enter handlers are attached explicitly below.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            this._tsMain = new ToolStrip();
            this.btnSearch = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.btnExcel = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose = new ToolStripButton();
            this.pnlSearch = new Panel();
            this._txtStYY = new TextBox();
            this._txtStMM = new TextBox();
            this._txtStDD = new TextBox();
            this._btnStPick = new Button();
            this._txtEdYY = new TextBox();
            this._txtEdMM = new TextBox();
            this._txtEdDD = new TextBox();
            this._btnEdPick = new Button();
            // rdoBuse is created already checked before its handler is attached, so building the
            // form does not trigger rdoBasis_CheckedChanged.
            this.rdoBuse = new RadioButton { Name = "rdoBuse", Text = "영업부서", Checked = true, TabStop = true };
            this.rdoCar = new RadioButton { Name = "rdoCar", Text = "배송부서" };
            this.rdoBuse.CheckedChanged += this.rdoBasis_CheckedChanged;
            this.rdoCar.CheckedChanged += this.rdoBasis_CheckedChanged;
            this._dgv = new DataGridView();
            this._dgv.CellDoubleClick += this.dgv_CellDoubleClick;
            this._dgvHap = new DataGridView();
            this._txtStYY.KeyDown += this.ymd_KeyDown;
            this._txtStMM.KeyDown += this.ymd_KeyDown;
            this._txtStDD.KeyDown += this.ymd_KeyDown;
            this._txtEdYY.KeyDown += this.ymd_KeyDown;
            this._txtEdMM.KeyDown += this.ymd_KeyDown;
            this._txtEdDD.KeyDown += this.ymd_KeyDown;
            this._txtStYY.Enter += this.txt_Enter;
            this._txtStMM.Enter += this.txt_Enter;
            this._txtStDD.Enter += this.txt_Enter;
            this._txtEdYY.Enter += this.txt_Enter;
            this._txtEdMM.Enter += this.txt_Enter;
            this._txtEdDD.Enter += this.txt_Enter;
            this.stBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();
            this.SuspendLayout();

            // Form
            this.Text = "부서매출집계표";
            // The same key is passed to RemoveMenuTab on the MDI parent in Form_FormClosed.
            this.Tag = "FRMBUSE01";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1150, 700);
            this.KeyPreview = true;
            // This size stays in effect when the registry key is absent, because RestoreSettings
            // returns early without one.
            this.Size = new Size(1250, 800);
            this.Load += this.Form_Load;
            this.Shown += this.Form_Shown;
            this.FormClosed += this.Form_FormClosed;
            this.Resize += this.Form_Resize;

            // 상단 툴바 (다크)
            this._tsMain.BackColor = Color.FromArgb(51, 68, 100);
            this._tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this._tsMain.ImageScalingSize = new Size(20, 20);
            this._tsMain.Renderer = new DarkRenderer();
            // SetTsBtn only styles the buttons, since their Click handlers were attached by the
            // property setters above. Ic("P") and Ic("X") are each used twice, so only the
            // background colour tells those buttons apart.
            SetTsBtn(this._btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
            SetTsBtn(this._btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(this._btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(this._btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(this._btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
            this._tsMain.Items.AddRange(new ToolStripItem[] {
                this._btnSearch, new ToolStripSeparator(),
                this._btnPrint, this._btnPrintSetup, this._btnExcel, new ToolStripSeparator(),
                this._btnClose
            });

            // 조회조건 패널 (1줄, 좌 일자 / 우 라디오)
            this.pnlSearch.Dock = DockStyle.Top;
            this.pnlSearch.Height = 48;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(
                this.pnlSearch, "매출기간", 0, 1, 23,
                this._txtStYY, this._txtStMM, this._txtStDD,
                this._txtEdYY, this._txtEdMM, this._txtEdDD,
                this._btnStPick, this._btnEdPick);
            SaleReportHelper.PlaceRadioInline(
                this.pnlSearch, "영업(배송)부서", 328, 1, 23, 200,
                new RadioButton[] { this.rdoBuse, this.rdoCar });

            // 그리드 공통 스타일 클로저
            void ConfigGrid(DataGridView g, int rowH)
            {
                // Both grids are read-only, single full-row selection, no added or deleted rows
                // and no row headers. rowH sets the row template height: 30 for the total grid, 28
                // for the body.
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
                // The header colours set below take effect only because header visual styles are
                // turned off here.
                g.EnableHeadersVisualStyles = false;
                g.ColumnHeadersHeight = 28;
                g.RowTemplate.Height = rowH;
                DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
                hs.BackColor = Color.FromArgb(51, 68, 100);
                hs.ForeColor = Color.White;
                hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // Alternating rows stay white, so the grid shows no banding.
                g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            }

            // 하단 합계 그리드 (1행 합계 : 고정 60px) — 스크롤바 없이 본문 데이터그리드와 1:1로 맞춘다
            ConfigGrid(this._dgvHap, 30);
            // A fixed 60px holds the 28px header plus the single 30px total row.
            this._dgvHap.Dock = DockStyle.Top;
            this._dgvHap.Height = 60;
            // These seven columns must match body columns 2 to 8 in order and count.
            // SyncHapColumns copies width and visibility by an index offset of 2, and ProSearch
            // adds the total values in this same order.
            this._dgvHap.Columns.Add(NewCol("전미수", 150, ContentAlignment.MiddleRight, false));
            this._dgvHap.Columns.Add(NewCol("매출", 130, ContentAlignment.MiddleRight, false));
            this._dgvHap.Columns.Add(NewCol("반품", 110, ContentAlignment.MiddleRight, false));
            this._dgvHap.Columns.Add(NewCol("순매출", 130, ContentAlignment.MiddleRight, false));
            this._dgvHap.Columns.Add(NewCol("수금", 130, ContentAlignment.MiddleRight, false));
            this._dgvHap.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight, false));
            this._dgvHap.Columns.Add(NewCol("현미수", 150, ContentAlignment.MiddleRight, false));
            this._dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in this._dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // With no scroll bars, the grid's horizontal position comes only from SyncHapColumns
            // copying the body's HorizontalScrollingOffset.
            this._dgvHap.ScrollBars = ScrollBars.None;
            this._dgvHap.AllowUserToResizeColumns = false;
            // 하단 1행의 행머리에 "합계" 표시용 스타일
            this._dgvHap.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this._dgvHap.RowHeadersDefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);

            // 본문 데이터그리드 (나머지 전체)
            this._dgv.ColumnWidthChanged += delegate { SyncHapColumns(); };
            this._dgv.ColumnStateChanged += delegate { SyncHapColumns(); };
            this._dgv.RowHeadersWidthChanged += delegate { SyncHapColumns(); };
            this._dgv.Scroll += delegate { SyncHapColumns(); };
            this._dgv.SizeChanged += delegate { SyncHapColumns(); };
            ConfigGrid(this._dgv, 28);
            this._dgv.Dock = DockStyle.Fill;
            this._dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft, false));
            this._dgv.Columns.Add(NewCol("영업(배송)부서", 160, ContentAlignment.MiddleLeft, false));
            this._dgv.Columns.Add(NewCol("전미수", 150, ContentAlignment.MiddleRight, false));
            this._dgv.Columns.Add(NewCol("매출", 130, ContentAlignment.MiddleRight, false));
            this._dgv.Columns.Add(NewCol("반품", 110, ContentAlignment.MiddleRight, false));
            this._dgv.Columns.Add(NewCol("순매출", 130, ContentAlignment.MiddleRight, false));
            this._dgv.Columns.Add(NewCol("수금", 130, ContentAlignment.MiddleRight, false));
            this._dgv.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight, false));
            this._dgv.Columns.Add(NewCol("현미수", 150, ContentAlignment.MiddleRight, false));
            this._dgv.DefaultCellStyle.ForeColor = Color.Black;
            // With Programmatic, clicking a header does not reorder rows on its own, so the [합계]
            // row that ProSearch appends keeps its place at the end.
            foreach (DataGridViewColumn c in this._dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 상태표시줄: 다크 배경, 흰 글자, 굵게 10
            this.stBar.BackColor = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White;
            this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            // Spring lets the label take all remaining width of the status bar.
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // Docking is laid out from the last-added control back to the first. The status bar
            // and toolbar claim the bottom and top edges first, then the search panel and total
            // grid stack under the toolbar, and the body grid fills the rest.
            this.Controls.Add(this._dgv);
            this.Controls.Add(this._dgvHap);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this._tsMain);
            this.Controls.Add(this.stBar);

            DateInputFormatter.Attach(this._txtStYY, this._txtStMM, this._txtStDD);
            DateInputFormatter.Attach(this._txtEdYY, this._txtEdMM, this._txtEdDD);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Bounds are restored before the date boxes are filled. Both dates start as today.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();              // 이전 위치·크기 복원 (없으면 기본값)
            InitDateInputs();
        }

        /// <summary>
        /// Column widths are final only once the form is displayed, so the total grid is aligned
        /// here. Focus then goes to the start-year box.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            SyncHapColumns();               // 폭 확정 후 합계 그리드 정렬
            this._txtStYY.Focus();
        }

        /// <summary>
        /// A minimized form's bounds are not saved, so the last normal position is kept.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();                 // 종료 시점 위치·크기 저장
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMBUSE01");  // FormClosed 시점
        }

        // 리사이즈 — Shown 이후, 최소화가 아닐 때 저장
        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after Shown, so the registry tracks the size even if the
            // process ends without a normal close.
            if (!this._formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // 폼 단축키 — F6 조회 / F9 인쇄 / F10 엑셀 / F12 설정 / Esc 종료
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled, so the focused control never receives it.
            // Keys are matched exactly, so a combination such as Shift+F6 falls through to the
            // base class.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: PrintGrid(); return true;
                case Keys.F10: ExcelExport(); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 날짜 입력 ──────────────────────────────────────────────────────────
        private void InitDateInputs()
        {
            // Year is written as 4 digits and month and day as 2, the same shape ProSearch
            // concatenates, so the first search covers just today.
            DateTime t = DateTime.Now;
            this._txtStYY.Text = t.ToString("yyyy"); this._txtStMM.Text = t.ToString("MM"); this._txtStDD.Text = t.ToString("dd");
            this._txtEdYY.Text = t.ToString("yyyy"); this._txtEdMM.Text = t.ToString("MM"); this._txtEdDD.Text = t.ToString("dd");
        }

        // 연/월/일 Enter 이동, 종료란에서 Enter → 조회
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled. SuppressKeyPress keeps the key from reaching the text box as
            // input.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // ord fixes the order: start year, month, day, then end year, month, day. Enter in the
            // end-day box (i = 5) runs the search instead of moving focus.
            TextBox[] ord = { this._txtStYY, this._txtStMM, this._txtStDD, this._txtEdYY, this._txtEdMM, this._txtEdDD };
            for (int i = 0; i < ord.Length; i++)
            {
                if (!ReferenceEquals(sender, ord[i])) continue;
                if (i + 1 < ord.Length)
                {
                    ord[i + 1].Focus();
                    ord[i + 1].SelectAll();
                }
                else ProSearch();
                break;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            if (!(sender is TextBox tb)) return;
            // SelectAll is queued with BeginInvoke so it runs after the focus change completes;
            // otherwise a mouse click that focused the box would reset the selection.
            BeginInvoke(new Action(tb.SelectAll));
        }

        // ── 조회 ──────────────────────────────────────────────────────
        // 배송부서(car_030, 이름조회 구분 C)와 영업부서(buse_030, 구분 P)는 집계 기준 컬럼만 다르고 쿼리 자체는 같다.
        private bool IsCarBasis => this.rdoCar != null && this.rdoCar.Checked;
        /// <summary>
        /// Provides the basis label for the status bar and for the print and export condition line.
        /// </summary>
        private static string BasisName(bool car) => car ? "배송부서" : "영업부서";

        /// <summary>
        /// Switching fires CheckedChanged on both radios, and the one that became unchecked returns
        /// early, so at most one search runs. The search repeats only after Shown and when the grid
        /// already has rows. On an empty grid, switching just sets the basis for the next search.
        /// </summary>
        private void rdoBasis_CheckedChanged(object sender, EventArgs e)
        {
            // 변경(Checked = true)된 라디오만 처리, 재조회
            if (sender is RadioButton rb && !rb.Checked) return;
            if (this._formShown && this._dgv.Rows.Count > 0) ProSearch();
        }

        // 조회 집계 기준(true=배송부서 / false=영업부서)
        private bool _searchedCar;
        // SyncHapColumns → _dgv.HorizontalScrollingOffset 변경이 _dgv.Scroll 핸들러를 재진입시켜
        // "수집이 변경되었습니다" InvalidOperationException 발생 방지용 가드
        private bool _hapSyncing;

        /// <summary>
        /// Builds three yyyyMMdd bounds and runs one grouped query for the chosen basis. It fills
        /// the body grid and the total grid from the same pass, then re-aligns the total grid.
        /// Errors are logged and shown.
        /// </summary>
        private void ProSearch()
        {
            // Each part is trimmed and month and day are left-padded to two digits. PadLeft
            // fills a short result with leading zeros to 8 characters; the SQL compares these as
            // yyyyMMdd strings.
            string sd1 = (this._txtStYY.Text.Trim() + this._txtStMM.Text.Trim().PadLeft(2, '0') + this._txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The end date is built by the same padding rule as sd1.
            string sd2 = (this._txtEdYY.Text.Trim() + this._txtEdMM.Text.Trim().PadLeft(2, '0') + this._txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Start month 3, day 5 gives sd1 ending in 0305 and sd3 ending in 0300. The
            // opening-balance range (>= @GI and < @ST) therefore covers that month from day 00
            // through day 04. The period part of the query excludes every day-00 record, including
            // the start month's.
            string sd3 = (this._txtStYY.Text.Trim() + this._txtStMM.Text.Trim().PadLeft(2, '0') + "00").PadLeft(8, '0'); // 전미수 기준: 조회월 0일
            string saup = AppGlobals.SaupCd;
            bool car = this.IsCarBasis;
            // Records the basis the grid was filled with. dgv_CellDoubleClick reads this, not the
            // radios, to decide which kind of code it passes.
            this._searchedCar = car;

            try
            {
                Cursor = Cursors.WaitCursor;
                this._dgv.SuspendLayout();
                // Both grids are cleared before the query, so a failed query leaves them empty
                // apart from rows added before the failure.
                this._dgv.Rows.Clear();
                this._dgvHap.SuspendLayout();
                this._dgvHap.Rows.Clear();

                // 2행 합계(FC무) — 별도 DB 반복 없이 조회 결과 그리드를 합산해 계산
                decimal hs0 = 0, hs1 = 0, hs2 = 0, hs3 = 0, hs4 = 0, hs5 = 0, hs6 = 0;
                // rc counts department rows only, not the [합계] row.
                int rc = 0;

                // The two SQL texts differ only in the grouping column (car_030 or buse_030) and
                // the code passed to fnGetSearch for the name ('C' or 'P'). The first inner SELECT
                // yields only opening balances and the second only period amounts, each
                // zero-filling the other columns. UNION ALL keeps identical rows that UNION would
                // merge, and GROUP BY buse sums both parts per department. Ledger rows without a
                // matching WJ030 customer drop out through the INNER JOIN.
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // 기간 매출분은 일자가 '00'인 레코드를 제외하고, 전미수분(@GI 이상 @ST 미만)은 그대로 포함한다.
                    string sql = car
                        // 배송부서(임시부서코드 C)
                        ? @"SELECT buse, dbo.fnGetSearch(@S, 'C', buse) AS busenm,
           SUM(junmisu) AS junmisu, SUM(hap) AS hap, SUM(bphap) AS bphap,
           SUM(cash) AS cash, SUM(bill) AS bill, SUM(halin) AS halin,
           SUM(junmisu + hap + bphap - cash - bill - halin) AS hunmisu
  FROM (
    SELECT c.car_030 AS buse,
           (ISNULL(t.slhap_320,0) + ISNULL(t.slbphap_320,0) - ISNULL(t.slcash_320,0) - ISNULL(t.slbank_320,0)
            - ISNULL(t.slcard_320,0) - ISNULL(t.slbill_320,0) - ISNULL(t.slhalin_320,0)) AS junmisu,
           CAST(0 AS DECIMAL(18,0)) AS hap,  CAST(0 AS DECIMAL(18,0)) AS bphap,
           CAST(0 AS DECIMAL(18,0)) AS cash, CAST(0 AS DECIMAL(18,0)) AS bill, CAST(0 AS DECIMAL(18,0)) AS halin
      FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320
     WHERE t.saup_320 = @S AND t.ymd_320 >= @GI AND t.ymd_320 < @ST
    UNION ALL
    SELECT c.car_030 AS buse,
           CAST(0 AS DECIMAL(18,0)) AS junmisu,
           ISNULL(t.slhap_320,0) AS hap, ISNULL(t.slbphap_320,0) AS bphap,
           (ISNULL(t.slcash_320,0) + ISNULL(t.slcard_320,0) + ISNULL(t.slbank_320,0)) AS cash,
           ISNULL(t.slbill_320,0) AS bill, ISNULL(t.slhalin_320,0) AS halin
      FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320
     WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @ST AND @ED AND SUBSTRING(t.ymd_320,7,2) <> '00'
  ) aa
  GROUP BY buse
  ORDER BY buse ASC"
                        // 영업부서(관리부서코드 P)
                        : @"SELECT buse, dbo.fnGetSearch(@S, 'P', buse) AS busenm,
           SUM(junmisu) AS junmisu, SUM(hap) AS hap, SUM(bphap) AS bphap,
           SUM(cash) AS cash, SUM(bill) AS bill, SUM(halin) AS halin,
           SUM(junmisu + hap + bphap - cash - bill - halin) AS hunmisu
  FROM (
    SELECT c.buse_030 AS buse,
           (ISNULL(t.slhap_320,0) + ISNULL(t.slbphap_320,0) - ISNULL(t.slcash_320,0) - ISNULL(t.slbank_320,0)
            - ISNULL(t.slcard_320,0) - ISNULL(t.slbill_320,0) - ISNULL(t.slhalin_320,0)) AS junmisu,
           CAST(0 AS DECIMAL(18,0)) AS hap,  CAST(0 AS DECIMAL(18,0)) AS bphap,
           CAST(0 AS DECIMAL(18,0)) AS cash, CAST(0 AS DECIMAL(18,0)) AS bill, CAST(0 AS DECIMAL(18,0)) AS halin
      FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320
     WHERE t.saup_320 = @S AND t.ymd_320 >= @GI AND t.ymd_320 < @ST
    UNION ALL
    SELECT c.buse_030 AS buse,
           CAST(0 AS DECIMAL(18,0)) AS junmisu,
           ISNULL(t.slhap_320,0) AS hap, ISNULL(t.slbphap_320,0) AS bphap,
           (ISNULL(t.slcash_320,0) + ISNULL(t.slcard_320,0) + ISNULL(t.slbank_320,0)) AS cash,
           ISNULL(t.slbill_320,0) AS bill, ISNULL(t.slhalin_320,0) AS halin
      FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320
     WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @ST AND @ED AND SUBSTRING(t.ymd_320,7,2) <> '00'
  ) aa
  GROUP BY buse
  ORDER BY buse ASC";

                    // Dapper fills each BuseRow property from the column with the same name.
                    // Worked hunmisu: junmisu 1,000, hap 500, bphap 0, cash 300, bill 0, halin 20
                    // gives 1,000 + 500 + 0 − 300 − 0 − 20 = 1,180.
                    foreach (BuseRow r in conn.Query<BuseRow>(sql, new { S = saup, GI = sd3, ST = sd1, ED = sd2 }))
                    {
                        // Null sums become 0. The display order is opening, sales, returns, net,
                        // collected, discount, closing, which is why d4 and d5 come before d3, and
                        // hs0 to hs6 follow that same display order.
                        decimal d0 = r.junmisu ?? 0, d1 = r.hap ?? 0, d2 = r.bphap ?? 0, d6 = r.hunmisu ?? 0;
                        decimal d4 = d1 + d2;                                        // 순매출 = 매출 + 반품(부가세+비부가세)
                        decimal d5 = (r.cash ?? 0) + (r.bill ?? 0);                  // 수금 = 현금(+카드+통장) + 어음
                        decimal d3 = r.halin ?? 0;                                   // 할인
                        // A null code becomes an empty string, which dgv_CellDoubleClick ignores
                        // just as it ignores the total row. FmtN shows 1234567.5 as 1,234,567.5
                        // and 1234.567 as 1,234.57.
                        this._dgv.Rows.Add((r.buse ?? "").Trim(), (r.busenm ?? "").Trim(),
                            FmtN(d0), FmtN(d1), FmtN(d2), FmtN(d4), FmtN(d5), FmtN(d3), FmtN(d6));
                        rc++;
                        hs0 += d0; hs1 += d1; hs2 += d2; hs3 += d4; hs4 += d5; hs5 += d3; hs6 += d6;
                    }

                    // 합계 행 — 실제 데이터 있을 때만
                    if (rc > 0)
                    {
                        // The total row has an empty code and a name starting with '[', the two
                        // markers dgv_CellDoubleClick checks to skip it.
                        int ri = this._dgv.Rows.Add("", "[합계]", FmtN(hs0), FmtN(hs1), FmtN(hs2), FmtN(hs3), FmtN(hs4), FmtN(hs5), FmtN(hs6));
                        DataGridViewCellStyle cs = this._dgv.Rows[ri].DefaultCellStyle;
                        cs.BackColor = Color.FromArgb(255, 245, 220);   // &H00DCF5FF (BGR)
                        cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                        cs.ForeColor = Color.Black;
                    }

                    // 하단 합계 그리드 — 집계 결과에서 계산(별도 쿼리 불필요)
                    this._dgvHap.Rows.Add(FmtN(hs0), FmtN(hs1), FmtN(hs2), FmtN(hs3), FmtN(hs4), FmtN(hs5), FmtN(hs6));
                    // 하단 행머리에 "합계" 표시
                    this._dgvHap.Rows[this._dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                    // Unlike the body's total row, this bottom row is added even when rc is 0,
                    // showing 0 in every column. Only a failed query leaves this grid empty.
                    DataGridViewCellStyle hcs = this._dgvHap.Rows[0].DefaultCellStyle;
                    hcs.BackColor = Color.FromArgb(255, 245, 220);
                    hcs.Font = new Font("굴림", 10f, FontStyle.Bold);
                    hcs.ForeColor = Color.Black;
                }

                // The count gets thousands separators, while sd1 and sd2 appear as the raw
                // yyyyMMdd strings passed to the query.
                this.lblStatus.Text = $"  조회 완료 — 전체자료수:{rc:#,##0}건   /   조회구간 {sd1}~{sd2}   /   기준 {BasisName(car)}";
                // The no-data message appears only after both grids and the status text are
                // already updated.
                if (rc == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Department rows added before the failure remain in the body grid, but no total
                // row is added in either grid.
                ErrorLogger.Log("frmBUSE01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // Runs on success and on failure: layout resumes, the total grid is re-aligned to
                // the new content, and the cursor is restored.
                this._dgv.ResumeLayout();
                this._dgvHap.ResumeLayout();
                SyncHapColumns();
                Cursor = Cursors.Default;
            }
        }

        // 하단 합계 그리드(_dgvHap)를 본문 그리드(_dgv)의 행머리 폭·개수·폭에 맞춘다.
        // 본문은 9열(코드, 부서, 값 7개) 고정이므로 인덱스 매칭 안전.
        private void SyncHapColumns()
        {
            // Setting HorizontalScrollingOffset below can raise the body's Scroll event, which
            // calls back in here. The flag makes that nested call return at once.
            if (this._hapSyncing || this._dgv is null || this._dgvHap is null) return;
            this._hapSyncing = true;
            try
            {
                // 넓이 = 행머리 폭 + 고정 앞 열(코드·부서) 폭의 합 → 숫자 열(0~6) 시작부가 정확히 정렬.
                int w = (this._dgv.RowHeadersVisible ? this._dgv.RowHeadersWidth : 0);
                // With the default widths and body row headers hidden by ConfigGrid, w = 0 + 70 +
                // 160 = 230, so the bottom row header spans exactly the code and name columns.
                for (int k = 0; k < 2 && k < this._dgv.Columns.Count; k++)
                    if (this._dgv.Columns[k].Visible) w += this._dgv.Columns[k].Width;
                // 하단은 "합계" 이름표가 있어 행머리가 항상 보여야 한다.
                this._dgvHap.RowHeadersVisible = true;
                if (this._dgvHap.RowHeadersWidthSizeMode != DataGridViewRowHeadersWidthSizeMode.DisableResizing)
                    this._dgvHap.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
                // RowHeadersWidth rejects values below 4, so w is raised to 4 when the body has no
                // row headers and both leading columns are hidden.
                w = Math.Max(w, 4);
                // Writing only when the value differs avoids an extra layout pass on each of the
                // many events that call this method.
                if (this._dgvHap.RowHeadersWidth != w) this._dgvHap.RowHeadersWidth = w;
                // 값 열: 합계 [0..6] ← 본문 [2..8] (코드·부서 제외)
                for (int k = 0; k < this._dgvHap.Columns.Count && (k + 2) < this._dgv.Columns.Count; k++)
                {
                    // Bottom column k mirrors body column k + 2. The loop stops at whichever grid
                    // runs out of columns first.
                    DataGridViewColumn src = this._dgv.Columns[k + 2], dst = this._dgvHap.Columns[k];
                    if (dst.Visible != src.Visible) dst.Visible = src.Visible;
                    if (dst.Width != src.Width) dst.Width = src.Width;
                }
                // A failure copying the scroll offset is ignored, so the width alignment above
                // still stands.
                try { this._dgvHap.HorizontalScrollingOffset = this._dgv.HorizontalScrollingOffset; } catch { }
            }
            catch (Exception ex)
            {
                // Other failures are only logged. The finally clears the flag, so later layout
                // events can still re-align.
                ErrorLogger.Log("frmBUSE01.SyncHapColumns", ex);
            }
            finally { this._hapSyncing = false; }
        }

        // 숫자 표시 — 정수는 천단위, 소수는 필요한 만큼만
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        // 선택행 부서코드로 frmSALE005 호출 (조회 기준이 배송부서면 배송부서코드, 아니면 영업부서코드로 전달).
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the header row gives RowIndex -1 and is ignored.
            if (e.RowIndex < 0 || e.RowIndex >= this._dgv.Rows.Count) return;
            DataGridViewRow row = this._dgv.Rows[e.RowIndex];
            string code = (row.Cells[0].Value ?? "").ToString().Trim();   // 부서코드/임시코드 (합계 행은 빈 문자열)
            string nm = (row.Cells[1].Value ?? "").ToString().Trim();     // 부서명
            if (code.Length == 0 || nm.StartsWith("[")) return;           // 합계 행 무시
            // Passes the date text boxes as typed. The code goes in the next-to-last argument on
            // the sales-department basis, or the last argument on the delivery basis, and the
            // other slot is left empty.
            frmSALE005.OpenForBuse(this,
                this._txtStYY.Text, this._txtStMM.Text, this._txtStDD.Text,
                this._txtEdYY.Text, this._txtEdMM.Text, this._txtEdDD.Text,
                this._searchedCar ? "" : code, this._searchedCar ? code : "");
        }

        /// <summary>
        /// Joins the raw text box contents with dashes, unpadded. It reads the current radio
        /// choice, not _searchedCar.
        /// </summary>
        private string BuildCond()
        {
            string s = $"{this._txtStYY.Text}-{this._txtStMM.Text}-{this._txtStDD.Text}";
            string e = $"{this._txtEdYY.Text}-{this._txtEdMM.Text}-{this._txtEdDD.Text}";
            return $"조회구간 : {s} ~ {e}    집계기준 : {BasisName(this.IsCarBasis)}";
        }

        /// <summary>
        /// The buttons reuse the same methods as the F6, F9, F10, F12 and Esc shortcuts.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => PrintGrid();
        private void btnExcel_Click(object sender, EventArgs e) => ExcelExport();
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Only the body grid is printed; it carries its own [합계] row when the search returned
        /// data.
        /// </summary>
        private void PrintGrid()
            => GridReportHelper.PrintGrid(this, this._dgv, "부서매출집계표", this.BuildCond());

        // 조회 결과를 엑셀 파일로 저장
        private void ExcelExport()
            => GridReportHelper.ExcelExport(this, this._dgv, "부서매출집계표", this.BuildCond(), "");

        // ── 위치·크기 저장/복원 (HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmBUSE01) ──
        private void SaveSettings()
        {
            // CreateSubKey opens the key or creates it, and the four bounds are written as DWORDs.
            // Any registry error is swallowed, so resizing or closing never fails because of it.
            try
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key is null) return;
                key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Width and height are raised to at least the 1150×700 minimum, so a stored width of 900
        /// becomes 1150. Left and top are applied as stored. A non-numeric stored value makes
        /// Conversions.ToInteger throw before SetBounds, and the catch leaves the current bounds.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key is null) return;
                // The fallback numbers apply one value at a time, only when the key exists but
                // that value is missing.
                int left = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int top = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                int w = Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1200)), this.MinimumSize.Width);
                int h = Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), this.MinimumSize.Height);
                this.SetBounds(left, top, w, h);
            }
            catch { }
        }

        // 텍스트 열 생성 — 정렬 지정, isLabel 이면 라벨색·굵게
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            // Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment falls back
            // to MiddleLeft. Each call builds its own style object, so later edits to one column's
            // style leave the others alone.
            DataGridViewContentAlignment ca = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: ca = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: ca = DataGridViewContentAlignment.MiddleRight; break;
            }
            DataGridViewCellStyle st = new DataGridViewCellStyle { Alignment = ca, ForeColor = Color.Black };
            // A label column also gets a pale blue background and a bold font on top of the
            // alignment.
            if (isLabel)
            {
                st.BackColor = Color.FromArgb(230, 235, 248);
                st.Font = new Font("굴림", 10f, FontStyle.Bold);
            }
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = st;
            return col;
        }

        // 툴바 버튼 공통 스타일
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // With AutoSize off, every toolbar button keeps the fixed 110×32 size whatever its
            // text length.
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(110, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        // 글자 한 개짜리 20x20 아이콘
        private static Image Ic(string letter)
        {
            // The bitmap is returned for the caller to keep, here as a toolbar button image. Only
            // the Graphics, Font and StringFormat used for drawing are disposed.
            Bitmap bmp = new Bitmap(20, 20);
            using (Graphics gr = Graphics.FromImage(bmp))
            {
                gr.SmoothingMode = SmoothingMode.AntiAlias;
                gr.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                using (Font f = new Font("굴림", 10f, FontStyle.Bold))
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    gr.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
                }
            }
            return bmp;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The finally ensures base.Dispose runs even if disposing components throws.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Left empty. The constructor calls it before InitializeComponent_Impl, which does all the
        /// real construction.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        #region Controls
        private ToolStrip _tsMain;
        private ToolStrip tsMain { get => this._tsMain; set => this._tsMain = value; }

        private ToolStripButton _btnSearch;
        /// <summary>
        /// The setter detaches Click from the old button before attaching it to the new one, so a
        /// reassignment never leaves the handler on both or attaches it twice. The other button
        /// properties follow the same pattern.
        /// </summary>
        private ToolStripButton btnSearch
        {
            get => this._btnSearch;
            set { if (this._btnSearch is not null) this._btnSearch.Click -= this.btnSearch_Click; this._btnSearch = value; if (this._btnSearch is not null) this._btnSearch.Click += this.btnSearch_Click; }
        }

        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            get => this._btnPrint;
            set { if (this._btnPrint is not null) this._btnPrint.Click -= this.btnPrint_Click; this._btnPrint = value; if (this._btnPrint is not null) this._btnPrint.Click += this.btnPrint_Click; }
        }

        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            get => this._btnExcel;
            set { if (this._btnExcel is not null) this._btnExcel.Click -= this.btnExcel_Click; this._btnExcel = value; if (this._btnExcel is not null) this._btnExcel.Click += this.btnExcel_Click; }
        }

        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            get => this._btnPrintSetup;
            set { if (this._btnPrintSetup is not null) this._btnPrintSetup.Click -= this.btnPrintSetup_Click; this._btnPrintSetup = value; if (this._btnPrintSetup is not null) this._btnPrintSetup.Click += this.btnPrintSetup_Click; }
        }

        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            get => this._btnClose;
            set { if (this._btnClose is not null) this._btnClose.Click -= this.btnClose_Click; this._btnClose = value; if (this._btnClose is not null) this._btnClose.Click += this.btnClose_Click; }
        }

        private TextBox _txtStYY;
        private TextBox txtStYY
        {
            get => this._txtStYY;
            // Same swap pattern for KeyDown and Enter. InitializeComponent_Impl assigns _txtStYY
            // directly and attaches the handlers itself, so this setter matters only when the
            // property is assigned.
            set { if (this._txtStYY is not null) { this._txtStYY.KeyDown -= this.ymd_KeyDown; this._txtStYY.Enter -= this.txt_Enter; } this._txtStYY = value; if (this._txtStYY is not null) { this._txtStYY.KeyDown += this.ymd_KeyDown; this._txtStYY.Enter += this.txt_Enter; } }
        }

        private TextBox _txtStMM;
        private TextBox txtStMM
        {
            get => this._txtStMM;
            set { if (this._txtStMM is not null) { this._txtStMM.KeyDown -= this.ymd_KeyDown; this._txtStMM.Enter -= this.txt_Enter; } this._txtStMM = value; if (this._txtStMM is not null) { this._txtStMM.KeyDown += this.ymd_KeyDown; this._txtStMM.Enter += this.txt_Enter; } }
        }

        private TextBox _txtStDD;
        private TextBox txtStDD
        {
            get => this._txtStDD;
            set { if (this._txtStDD is not null) { this._txtStDD.KeyDown -= this.ymd_KeyDown; this._txtStDD.Enter -= this.txt_Enter; } this._txtStDD = value; if (this._txtStDD is not null) { this._txtStDD.KeyDown += this.ymd_KeyDown; this._txtStDD.Enter += this.txt_Enter; } }
        }

        private Button _btnStPick;
        private Button btnStPick
        {
            get => this._btnStPick;
            set => this._btnStPick = value;
        }

        private TextBox _txtEdYY;
        private TextBox txtEdYY
        {
            get => this._txtEdYY;
            set { if (this._txtEdYY is not null) { this._txtEdYY.KeyDown -= this.ymd_KeyDown; this._txtEdYY.Enter -= this.txt_Enter; } this._txtEdYY = value; if (this._txtEdYY is not null) { this._txtEdYY.KeyDown += this.ymd_KeyDown; this._txtEdYY.Enter += this.txt_Enter; } }
        }

        private TextBox _txtEdMM;
        private TextBox txtEdMM
        {
            get => this._txtEdMM;
            set { if (this._txtEdMM is not null) { this._txtEdMM.KeyDown -= this.ymd_KeyDown; this._txtEdMM.Enter -= this.txt_Enter; } this._txtEdMM = value; if (this._txtEdMM is not null) { this._txtEdMM.KeyDown += this.ymd_KeyDown; this._txtEdMM.Enter += this.txt_Enter; } }
        }

        private TextBox _txtEdDD;
        private TextBox txtEdDD
        {
            get => this._txtEdDD;
            set { if (this._txtEdDD is not null) { this._txtEdDD.KeyDown -= this.ymd_KeyDown; this._txtEdDD.Enter -= this.txt_Enter; } this._txtEdDD = value; if (this._txtEdDD is not null) { this._txtEdDD.KeyDown += this.ymd_KeyDown; this._txtEdDD.Enter += this.txt_Enter; } }
        }

        private Button _btnEdPick;
        private Button btnEdPick
        {
            get => this._btnEdPick;
            set => this._btnEdPick = value;
        }

        private DataGridView _dgvHap;
        private DataGridView dgvHap
        {
            get => this._dgvHap;
            set => this._dgvHap = value;
        }

        private DataGridView _dgv;
        private DataGridView dgv
        {
            get => this._dgv;
            set => this._dgv = value;
        }
        #endregion

        // 부서별 집계 결과 행
        private class BuseRow
        {
            /// <summary>
            /// Property names match the query's column aliases, which is how Dapper fills them.
            /// Amounts are nullable, and ProSearch turns null into 0.
            /// </summary>
            public string buse { get; set; }
            public string busenm { get; set; }
            public decimal? junmisu { get; set; }
            public decimal? hap { get; set; }
            public decimal? bphap { get; set; }
            public decimal? cash { get; set; }
            public decimal? bill { get; set; }
            public decimal? halin { get; set; }
            public decimal? hunmisu { get; set; }
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Uses the professional renderer with the DarkColors table below.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All three gradient stops and the border use the toolbar's BackColor, so the strip
            /// draws as one flat colour.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
