using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    /// <summary>분기과세/면세매출현황 — 조회월·전월·전전월 3열 매출요약</summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSEG011 : Form
    {
        // ── 레지스트리 ────────────────────────────────────────────────────────
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG011";
        bool _formShown;

        // ── 컨트롤 ────────────────────────────────────────────────────────────
        private System.ComponentModel.IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox _txtMM;
        private Button _btnCal;
        private ComboBox _cboBuse;
        private TextBox _txtCust;                       // 매출처 상호
        private TextBox _txtCode;                       // 매출처 코드 (읽기전용)
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// These fonts are shared by every instance of the form.
        /// </summary>
        static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        static readonly Font _tbFont = new Font("굴림", 10F, FontStyle.Bold);

        // ── 컨트롤 속성 (이벤트 연결) ─────────────────────────────────────────
        private ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }

        /// <summary>
        /// Each setter unhooks the handler from the old control before hooking the new one.
        /// Reassigning a control therefore never leaves a handler attached twice.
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

        private TextBox txtYY
        {
            get => _txtYY;
            set
            {
                if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; }
                _txtYY = value;
                if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; }
            }
        }

        private TextBox txtMM
        {
            get => _txtMM;
            set
            {
                if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; }
                _txtMM = value;
                if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; }
            }
        }

        private Button btnCal
        {
            get => _btnCal;
            set
            {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }

        private ComboBox cboBuse
        {
            get => _cboBuse;
            set
            {
                if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown;
                _cboBuse = value;
                if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown;
            }
        }

        private TextBox txtCust
        {
            get => _txtCust;
            set
            {
                if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.Leave -= txtCust_Leave; _txtCust.Enter -= txt_Enter; }
                _txtCust = value;
                if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Leave += txtCust_Leave; _txtCust.Enter += txt_Enter; }
            }
        }

        private TextBox txtCode { get => _txtCode; set => _txtCode = value; }

        private DataGridView dgv { get => _dgv; set => _dgv = value; }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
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
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();
            Text = "분기과세면세매출현황";
            Tag = "FRMSEG011";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(880, 620);
            KeyPreview = true;
            Size = new Size(940, 760);

            // ── 툴바 ──────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // ── 검색 패널 (헤더+입력 48px) ─────────────────────────
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            AddHdr(pnlSearch, "년월", 2, 1, 116);
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center;
            StyleCal(btnCal, 84, 23);
            AddHdr(pnlSearch, "영업부서", 118, 1, 150);
            cboBuse.SetBounds(118, 23, 150, 24); cboBuse.DropDownStyle = ComboBoxStyle.DropDownList; cboBuse.Font = _tbFont; cboBuse.FlatStyle = FlatStyle.Flat;
            AddHdr(pnlSearch, "매출처", 268, 1, 320);
            txtCust.SetBounds(268, 23, 250, 24); txtCust.Font = _tbFont; txtCust.BorderStyle = BorderStyle.FixedSingle; txtCust.BackColor = Color.White; txtCust.ImeMode = ImeMode.Hangul;
            txtCode.SetBounds(518, 23, 70, 24); txtCode.Font = _tbFont; txtCode.BorderStyle = BorderStyle.FixedSingle; txtCode.ReadOnly = true; txtCode.BackColor = Color.FromArgb(245, 247, 252); txtCode.TabStop = false; txtCode.TextAlign = HorizontalAlignment.Left;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode });

            // ── 그리드 ────────────────────────────────────────────
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("구분", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("2개월전", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("1개월전", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("당월", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 150, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 상태바 ────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM);
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 헬퍼 빌더 ───────────────────────────────────────────────────────
        void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // The width is the measured text plus 14 pixels of padding, and the height is fixed at
            // 20.
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }
        void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        static void StyleCal(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 24);
            b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10F);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.Cursor = Cursors.Hand; b.TabStop = false;
        }
        static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }
        void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;          // false: 인라인 헤더 스타일이 보이도록
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var a = DataGridViewContentAlignment.MiddleLeft;
            // Only MiddleCenter and MiddleRight are mapped; every other ContentAlignment falls
            // back to MiddleLeft.
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
        }
        static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws one white letter centred on a transparent 20x20 bitmap. That size matches the
        /// toolbar's ImageScalingSize, so the icons are not rescaled.
        /// </summary>
        static Image Ic(string letter)
        {
            var img = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(img))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10F, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return img;
        }

        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        /// <summary>
        /// The gradient and border all use the toolbar's back color, so the strip draws flat with
        /// no visible edge.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientMiddle { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientEnd { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripBorder { get { return Color.FromArgb(51, 68, 100); } }
        }

        // ----------------------------------------------------------------
        // 로드 / 활성화 / 닫기
        // ----------------------------------------------------------------
        public frmSEG011()
        {
            InitializeComponent();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            LoadBuse();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Resize also fires when Load applies the restored bounds. Sizes are saved only after
            // the first Shown.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports a position and size that should not be restored, so
            // nothing is saved then.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            // This key must match the Tag set in InitializeComponent.
            if (this.MdiParent is frmMain m) m.RemoveMenuTab("FRMSEG011");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// These keys are handled here before the focused control sees them, so they work from any
        /// field. Keys not listed, such as F2 and F3, still reach the KeyDown handlers.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "분기과세면세매출현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "분기과세면세매출현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ----------------------------------------------------------------
        // 영업부서 콤보
        // ----------------------------------------------------------------
        private void LoadBuse()
        {
            try
            {
                cboBuse.Items.Clear();
                // The blank first item is selected after loading and appears as 전체 in the print
                // and Excel title.
                cboBuse.Items.Add("");
                using (var conn = DbHelper.GetMainConnection())
                {
                    var rows = Dapper.SqlMapper.Query<dynamic>(conn,
                        "SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010 " +
                        " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var r in rows) cboBuse.Items.Add($"{r.cd} {r.nm}");
                }
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG011.LoadBuse", ex); }
        }

        /// <summary>
        /// Combo items have the form "code name", and this returns the part before the first space.
        /// The blank first item gives "", which ProSearch sends as a null Buse.
        /// </summary>
        static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.SelectedItem != null ? Conversions.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int i = t.IndexOf(' ');
            return (i > 0 ? t.Substring(0, i) : t).Trim();
        }
        /// <summary>
        /// Returns the part after the first space, or "" when there is no space. For example, "A01
        /// X" gives "X". An empty result is shown as 전체 in BuildCond.
        /// </summary>
        static string NameOf2(ComboBox cbo)
        {
            string t = (cbo.SelectedItem != null ? Conversions.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int i = t.IndexOf(' ');
            return (i > 0 ? t.Substring(i + 1) : "").Trim();
        }

        // ----------------------------------------------------------------
        // 년월 달력 / Enter 이동 / 매출처 검색
        // ----------------------------------------------------------------
        private void btnCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress keeps Enter from reaching the box as a key press, so it only moves
            // focus.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboBuse.Focus(); }
            else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }
        private void cboBuse_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); }
            else if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
            else if (e.KeyCode == Keys.F2) { cboBuse.DroppedDown = true; }
        }
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F3) { cboBuse.Focus(); }
        }
        private void txtCust_Leave(object sender, EventArgs e)
        {
            // txtCode.Tag holds the name returned by the last lookup. The code is kept only while
            // the box still shows exactly that name.
            if (txtCust.Text.Trim().Length == 0 || txtCust.Text.Trim() != Conversions.ToString(txtCode.Tag)) txtCode.Text = "";
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // Deferred with BeginInvoke so the selection is applied after focus handling finishes.
            // Otherwise a mouse click would place the caret and drop the selection.
            if (sender is TextBox tb) BeginInvoke((Action)(() => tb.SelectAll()));
        }

        private void DoCustSearch()
        {
            string t = txtCust.Text.Trim();
            // An empty name only refocuses the box; no lookup is made.
            if (t.Length == 0) { txtCust.Focus(); return; }
            try
            {
                CustSearchResult r = CustSearchHelper.Search(t, "매출처", "", this);
                // A null result leaves the code and name unchanged and returns focus to the name
                // box.
                if (r == null) { txtCust.Focus(); txtCust.SelectAll(); return; }
                txtCode.Text = r.CustCd;
                txtCust.Text = r.Sangho;
                // Tag is set after Text so that it matches the name as shown, which txtCust_Leave
                // compares against.
                txtCode.Tag = txtCust.Text.Trim();
                // A successful lookup runs the query at once.
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG011.DoCustSearch", ex); }
        }

        // ----------------------------------------------------------------
        // 년월 도우미 — "yyyyMM" + diff개월
        // ----------------------------------------------------------------
        static string YmAdd(int yy, int mm, int diff)
        {
            // The day is pinned to 1, so AddMonths never clamps to a month end and only the year
            // and month change. For example, (2024, 1, -2) gives "202311".
            var d = new DateTime(yy, mm, 1).AddMonths(diff);
            return d.ToString("yyyyMM");
        }

        // ----------------------------------------------------------------
        // 조회 (F6)
        //   과세 / 면세 / 카드 / 은행 — 당월·1개월전·2개월전
        //   3개월 합계가 모두 0 인 매출처는 제외
        // ----------------------------------------------------------------
        private sealed class AggRow
        {
            public string custcd { get; set; }
            public string sangho { get; set; }
            public decimal? gw1 { get; set; } public decimal? gw2 { get; set; } public decimal? gw3 { get; set; }
            public decimal? mn1 { get; set; } public decimal? mn2 { get; set; } public decimal? mn3 { get; set; }
            public decimal? cd1 { get; set; } public decimal? cd2 { get; set; } public decimal? cd3 { get; set; }
            public decimal? bk1 { get; set; } public decimal? bk2 { get; set; } public decimal? bk3 { get; set; }
        }

        private void ProSearch()
        {
            // ── 1) 입력 검증 ────────────────────────────────────────────
            int yy = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));
            // Val reads leading digits and returns 0 for empty or non-numeric text. So "2024a"
            // passes as 2024, while blank input fails this check.
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // ym0 is formatted directly, while ym1 and ym2 go through YmAdd so they roll over the
            // year. For 2024/01 this gives 202401, 202312 and 202311.
            string ym0 = $"{yy:0000}{mm:00}";
            string ym1 = YmAdd(yy, mm, -1);
            string ym2 = YmAdd(yy, mm, -2);
            string buse = CodeOf(cboBuse);
            // The Leave check runs first so that a name edited since the last lookup clears the
            // stale code. The query is then not filtered by that code.
            txtCust_Leave(txtCust, EventArgs.Empty);
            string custCd = txtCode.Text.Trim();

            try
            {
                Cursor = Cursors.WaitCursor;

                // ── 0) 사전 집계 실행 (pg_WJ325_recovery) ────
                try
                {
                    using (var connRecov = DbHelper.GetMainConnection())
                    {
                        // Only the selected month is recovered, passed as yyyyMM01 to yyyyMM31
                        // strings with a 300-second timeout. For 202402 that is "20240201" to
                        // "20240231". The two earlier months are not rerun here.
                        connRecov.Execute(
                            "EXEC pg_WJ325_recovery @S,@ST,@ED,@U",
                            new
                            {
                                S = AppGlobals.SaupCd,
                                ST = ym0 + "01",
                                ED = ym0 + "31",
                                U = AppGlobals.EmpCd
                            },
                            commandTimeout: 300);
                    }
                }
                catch
                {
                    // pg_WJ325_recovery 가 없거나 실패해도 기존 WJ325 데이터로 조회 계속
                }

                // Validation returns before this try, so SuspendLayout and the ResumeLayout in
                // finally always run as a pair.
                dgv.SuspendLayout();
                // The grid is cleared before fetching, so a failed query leaves it empty rather
                // than still showing the previous result.
                dgv.Rows.Clear();

                var lq = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    Ym0 = ym0,
                    Ym1 = ym1,
                    Ym2 = ym2,
                    Buse = buse.Length > 0 ? buse : null,
                    CustCd = custCd.Length > 0 ? custCd : null
                };
                // Both branches run on the UI thread and block it until the rows arrive; the API
                // path waits on its task with GetResult.
                IReadOnlyList<SylaFen.Core.Models.TaxExemptSalesSummaryRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleQuarterlyTaxExemptSummaryAsync(lq).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(
                        new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetQuarterlyTaxExemptSummary(lq);

                var gt = new decimal[3];     // 과세 합계 [0]=2개월전 [1]=1개월전 [2]=당월
                var mt = new decimal[3];     // 면세 합계
                var ct = new decimal[3];     // 카드수금 합계
                var bt = new decimal[3];     // 은행수금 합계

                int nSangho = 0;
                foreach (var r in rows)
                {
                    // The _one/_two/_three fields fill indexes 0..2, and AddRow writes those to
                    // the 2개월전, 1개월전 and 당월 columns in that order. Keep the two mappings aligned.
                    var gw = new decimal[] {
                        r.vat_one.GetValueOrDefault(),
                        r.vat_two.GetValueOrDefault(),
                        r.vat_three.GetValueOrDefault()
                    };
                    var mn = new decimal[] {
                        r.amt_one.GetValueOrDefault(),
                        r.amt_two.GetValueOrDefault(),
                        r.amt_three.GetValueOrDefault()
                    };
                    var cd = new decimal[] {
                        r.card_one.GetValueOrDefault(),
                        r.card_two.GetValueOrDefault(),
                        r.card_three.GetValueOrDefault()
                    };
                    var bk = new decimal[] {
                        r.bank_one.GetValueOrDefault(),
                        r.bank_two.GetValueOrDefault(),
                        r.bank_three.GetValueOrDefault()
                    };

                    // Each category is tested by its three-month sum, so a row whose months cancel
                    // out is skipped just like an all-zero row. For example, a row with 100 in one
                    // month and -100 in another is skipped.
                    if (gw[0] + gw[1] + gw[2] == 0
                        && mn[0] + mn[1] + mn[2] == 0
                        && cd[0] + cd[1] + cd[2] == 0
                        && bk[0] + bk[1] + bk[2] == 0)
                        continue;          // 반드시 스킵 — 그리드에 들어가지 않아 합계에도 제외

                    EmitBlock(
                        (r.custcd ?? "").Trim(), r.sangho ?? "",
                        gw, mn, cd, bk);

                    for (int i = 0; i <= 2; i++)
                    {
                        gt[i] += gw[i];
                        mt[i] += mn[i];
                        ct[i] += cd[i];
                        bt[i] += bk[i];
                    }
                    // Counts only customers that reached the grid, so skipped rows are left out of
                    // the status count.
                    nSangho++;
                }

                // ── 5) 합계 행 (코드 공란) ────────────────────────────────
                EmitBlock("", "합계", gt, mt, ct, bt);

                // The status line shows only the taxable and exempt totals; card and bank totals
                // appear only in the grid's 합계 block.
                decimal totGW = gt[0] + gt[1] + gt[2];
                decimal totMN = mt[0] + mt[1] + mt[2];
                lblStatus.Text = $"  조회 완료 — {ym2} · {ym1} · {ym0}" +
                                 $"   매출처 {nSangho:#,##0}건" +
                                 $"   과세합 {totGW:#,##0}" +
                                 $"   면세합 {totMN:#,##0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSEG011.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>한 상호 묶음(과세/면세/매출합/카드/은행/수금합 6행) 출력</summary>
        private void EmitBlock(string code, string name,
                               decimal[] gw, decimal[] mn, decimal[] cd, decimal[] bk)
        {
            // Writes six rows per customer, and only the first carries the code and name so the
            // block reads as one group. For example, taxable {100,200,300} and exempt {10,20,30}
            // give a 매출합 row of 110, 220 and 330, with a total of 660.
            decimal gSum = gw[0] + gw[1] + gw[2];
            decimal mSum = mn[0] + mn[1] + mn[2];
            decimal cSum = cd[0] + cd[1] + cd[2];
            decimal bSum = bk[0] + bk[1] + bk[2];

            // 1) 과세
            AddRow(code, name, "과세", gw[0], gw[1], gw[2], gSum, false);
            // 2) 면세 (코드/상호 공란)
            AddRow("", "", "면세", mn[0], mn[1], mn[2], mSum, false);
            // 3) 매출합 (과세+면세)=회색
            AddRow("", "", "매출합",
                gw[0] + mn[0], gw[1] + mn[1], gw[2] + mn[2], gSum + mSum, true);
            // 4) 카드
            AddRow("", "", "카드", cd[0], cd[1], cd[2], cSum, false);
            // 5) 은행
            AddRow("", "", "은행", bk[0], bk[1], bk[2], bSum, false);
            // 6) 수금합 (카드+은행)=회색
            AddRow("", "", "수금합",
                cd[0] + bk[0], cd[1] + bk[1], cd[2] + bk[2], cSum + bSum, true);
        }

        /// <summary>한 행 출력. grey=true → 전체 행 연한 회색 배경.</summary>
        private void AddRow(string code, string name, string gubun,
                            decimal v2, decimal v1, decimal vc, decimal vt, bool grey)
        {
            // Cells hold formatted strings with up to two decimals and no trailing zeros. For
            // example, 1234.5 shows as "1,234.5" and 1234 as "1,234".
            int ri = dgv.Rows.Add(code, name, gubun,
                v2.ToString("#,##0.##"), v1.ToString("#,##0.##"), vc.ToString("#,##0.##"), vt.ToString("#,##0.##"));
            if (grey)
            {
                DataGridViewRow dgvr = dgv.Rows[ri];
                dgvr.DefaultCellStyle.BackColor = Color.FromArgb(224, 224, 224);
            }
        }

        /// <summary>인쇄 / 엑셀 제목: "조회월 : YYYY-MM (직전 3개월 YYYYMM ~ YYYYMM)   영업부서 : 전체"</summary>
        private string BuildCond()
        {
            int yy = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));
            // Falls back to the raw text when the year or month is invalid. For 2024/03 the range
            // is "202401 ~ 202403".
            string range = (yy >= 1900 && mm >= 1 && mm <= 12)
                ? $"{YmAdd(yy, mm, -2)} ~ {yy:0000}{mm:00}"
                : txtYY.Text + "-" + txtMM.Text;
            string bu = NameOf2(cboBuse);
            string cond = "조회월 : " + txtYY.Text + "-" + txtMM.Text + " (직전 3개월 " + range + ")"
                          + "   영업부서 : " + (bu.Length > 0 ? bu : "전체");
            // The customer is added to the title only while a code is filled in.
            if (txtCode.Text.Trim().Length > 0) cond += "   매출처 : " + txtCust.Text.Trim();
            return cond;
        }

        // ----------------------------------------------------------------
        // 툴바 핸들러
        // ----------------------------------------------------------------
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) =>
            GridReportHelper.PrintGrid(this, dgv, "분기과세면세매출현황", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) =>
            GridReportHelper.ExcelExport(this, dgv, "분기과세면세매출현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ----------------------------------------------------------------
        // 폼 크기 저장 / 복원
        // ----------------------------------------------------------------
        private void SaveSettings()
        {
            try
            {
                using (Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    // When CreateSubKey returns null, nothing is saved.
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values fall back to the designer size of 940x760 and a position of
                // 60,60. Width and height are raised to MinimumSize, so a small stored value
                // cannot shrink the form below it.
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 940));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760));
                w = Math.Max(w, MinimumSize.Width);
                h = Math.Max(h, MinimumSize.Height);
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                    w, h);
            }
            catch { }
        }
    }
}
