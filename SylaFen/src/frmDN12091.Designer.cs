using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SylaFen
{
    partial class frmDN12091
    {
        private System.ComponentModel.IContainer components = null;

        // ---- Toolbar ----
        private System.Windows.Forms.ToolStrip        tsMain    = null!;
        private System.Windows.Forms.ToolStripButton? _btnSearch;
        private System.Windows.Forms.ToolStripButton? _btnSave;
        private System.Windows.Forms.ToolStripButton? _btnClose;
        private System.Windows.Forms.ToolStripButton  btnSearch
        {
            get => _btnSearch;
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnSave
        {
            get => _btnSave;
            set { if (_btnSave != null) _btnSave.Click -= btnSave_Click; _btnSave = value; if (_btnSave != null) _btnSave.Click += btnSave_Click; }
        }
        private System.Windows.Forms.ToolStripButton btnClose
        {
            get => _btnClose;
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }

        // ---- 검색패널 ----
        private System.Windows.Forms.Panel    pnlSearch   = null!;
        private System.Windows.Forms.TextBox  _txtYY      = null!;
        private System.Windows.Forms.TextBox  _txtMM      = null!;
        private System.Windows.Forms.TextBox  _txtDD      = null!;
        private System.Windows.Forms.ComboBox _cboBuse    = null!;
        private System.Windows.Forms.TextBox  _txtCustNm  = null!;   // 입력값 (엔터/F5 → 거래처 검색)
        private System.Windows.Forms.TextBox  _txtCustCd  = null!;   // 선택된 코드 (RO, 조회 조건)
        private System.Windows.Forms.Button   _btnPickCust = null!;  // 숨김
        private System.Windows.Forms.TextBox  _txtJpNm    = null!;   // 입력값 (엔터/F5 → 상품 검색)
        private System.Windows.Forms.TextBox  _txtJpCd    = null!;   // 선택된 코드 (RO, 조회 조건)
        private System.Windows.Forms.Button   _btnPickJp  = null!;   // 숨김
        private System.Windows.Forms.ComboBox _cboOrGb    = null!;

        private System.Windows.Forms.TextBox  txtYY       { get => _txtYY;   set => _txtYY   = value!; }
        private System.Windows.Forms.TextBox  txtMM       { get => _txtMM;   set => _txtMM   = value!; }
        private System.Windows.Forms.TextBox  txtDD       { get => _txtDD;   set => _txtDD   = value!; }
        private System.Windows.Forms.ComboBox cboBuse     { get => _cboBuse; set => _cboBuse = value!; }
        private System.Windows.Forms.TextBox  txtCustNm
        {
            get => _txtCustNm;
            set { if (_txtCustNm != null) _txtCustNm.KeyDown -= txtCustNm_KeyDown; _txtCustNm = value!; if (_txtCustNm != null) _txtCustNm.KeyDown += txtCustNm_KeyDown; }
        }
        private System.Windows.Forms.TextBox  txtCustCd   { get => _txtCustCd; set => _txtCustCd = value!; }
        private System.Windows.Forms.Button   btnPickCust
        {
            get => _btnPickCust;
            set { if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click; _btnPickCust = value!; if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click; }
        }
        private System.Windows.Forms.TextBox  txtJpNm
        {
            get => _txtJpNm;
            set { if (_txtJpNm != null) _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm = value!; if (_txtJpNm != null) _txtJpNm.KeyDown += txtJpNm_KeyDown; }
        }
        private System.Windows.Forms.TextBox  txtJpCd     { get => _txtJpCd; set => _txtJpCd = value!; }
        private System.Windows.Forms.Button   btnPickJp
        {
            get => _btnPickJp;
            set { if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click; _btnPickJp = value!; if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click; }
        }
        private System.Windows.Forms.ComboBox cboOrGb     { get => _cboOrGb; set => _cboOrGb = value!; }

        // ---- Grid ----
        private System.Windows.Forms.DataGridView _dgv = null!;
        private System.Windows.Forms.DataGridView dgv
        {
            get => _dgv;
            set { if (_dgv != null) _dgv.CellEndEdit -= dgv_CellEndEdit; _dgv = value!; if (_dgv != null) _dgv.CellEndEdit += dgv_CellEndEdit; }
        }

        // ---- StatusBar ----
        private System.Windows.Forms.StatusStrip       stBar    = null!;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus = null!;

        // ---- 폰트 ----
        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10F, FontStyle.Bold);

        // ====================================================================
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        // ====================================================================
        private void InitializeComponent_Impl()
        {
            tsMain    = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnSave   = new ToolStripButton();
            btnClose  = new ToolStripButton();

            pnlSearch  = new Panel();
            txtYY       = new TextBox();
            txtMM       = new TextBox();
            txtDD       = new TextBox();
            cboBuse     = new ComboBox();
            txtCustNm   = new TextBox();
            txtCustCd   = new TextBox();
            btnPickCust = new Button();
            txtJpNm     = new TextBox();
            txtJpCd     = new TextBox();
            btnPickJp   = new Button();
            cboOrGb     = new ComboBox();

            dgv       = new DataGridView();
            stBar     = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ── Form ──────────────────────────────────────────────────────
            Text            = "매출명세 수정(매입처)";
            Tag             = "FRMDN12091"; // Designer Tag
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(1200, 620);
            KeyPreview      = true;
            Size            = new Size(1480, 740);

            // ── Toolbar (다크 네이비, 흰 굴림 Bold 10pt) ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer  = new DarkRenderer();
            void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
            {
                b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
                b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
                b.BackColor = bg; b.ForeColor = Color.White;
                b.Font  = new Font("굴림", 10F, FontStyle.Bold);
                b.Padding = new Padding(4, 0, 6, 0);
            }
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave,   "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnClose,  "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, btnSave, new ToolStripSeparator(), btnClose });

            // ── 검색패널 ──
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            AddHdr(pnlSearch, "매출일", 2, 1, 150);
            StyleNum(txtYY, 2, 46, 23);   StyleNum(txtMM, 48, 34, 23);  StyleNum(txtDD, 82, 34, 23);
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 달력 버튼
            var btnCal = new System.Windows.Forms.Button();
            btnCal.SetBounds(118, 23, 34, 24);
            btnCal.Text      = "📅";
            btnCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCal.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = System.Drawing.Color.White;
            btnCal.Font      = new System.Drawing.Font("Segoe UI Symbol", 10f);
            btnCal.Cursor    = System.Windows.Forms.Cursors.Hand;
            btnCal.TabStop   = false;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

            AddHdr(pnlSearch, "영업부서", 152, 1, 150);
            StyleCbo(cboBuse, 152, 150, 23);

            // 매입처 (엔터/F5 → 거래처 검색·선택)
            AddHdr(pnlSearch, "매입처", 302, 1, 220);
            StyleTb(txtCustNm, 302, 156, 23);   // 입력값
            txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtCustCd, 458, 64, 23);    // 선택 코드 (RO)
            txtCustCd.ReadOnly = true; txtCustCd.BackColor = Color.FromArgb(245,247,252); txtCustCd.TabStop = false;
            btnPickCust.Visible = false;

            // 상품
            AddHdr(pnlSearch, "상품", 522, 1, 220);
            StyleTb(txtJpNm, 522, 156, 23);     // 입력값
            txtJpNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtJpCd, 678, 64, 23);
            txtJpCd.ReadOnly = true; txtJpCd.BackColor = Color.FromArgb(245,247,252); txtJpCd.TabStop = false;
            btnPickJp.Visible = false;

            // 주문구분
            AddHdr(pnlSearch, "주문구분", 742, 1, 140);
            StyleCbo(cboOrGb, 742, 140, 23);

            pnlSearch.Controls.AddRange(new Control[] {
                _txtYY, _txtMM, _txtDD, btnCal, _cboBuse,
                _txtCustNm, _txtCustCd, _txtJpNm, _txtJpCd, _cboOrGb });

            // ── Grid ─────────────────────────────────────────────────────
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;

            dgv.Columns.Add(NewCol("매출일",     80, ContentAlignment.MiddleLeft));   // 0
            dgv.Columns.Add(NewCol("코드",       70, ContentAlignment.MiddleLeft));   // 1
            dgv.Columns.Add(NewCol("상호",      150, ContentAlignment.MiddleLeft));   // 2
            dgv.Columns.Add(NewCol("전표",       50, ContentAlignment.MiddleCenter)); // 3
            dgv.Columns.Add(NewCol("순번",       45, ContentAlignment.MiddleCenter)); // 4
            dgv.Columns.Add(NewCol("품번",       85, ContentAlignment.MiddleLeft));   // 5
            dgv.Columns.Add(NewCol("품명",      180, ContentAlignment.MiddleLeft));   // 6
            dgv.Columns.Add(NewCol("규격",       80, ContentAlignment.MiddleLeft));   // 7
            dgv.Columns.Add(NewCol("단위",       46, ContentAlignment.MiddleCenter)); // 8
            dgv.Columns.Add(NewCol("구분",       50, ContentAlignment.MiddleCenter)); // 9
            dgv.Columns.Add(NewCol("입수",       46, ContentAlignment.MiddleRight));  // 10
            dgv.Columns.Add(NewCol("박스수",     56, ContentAlignment.MiddleRight));  // 11
            dgv.Columns.Add(NewCol("낱개수",     56, ContentAlignment.MiddleRight));  // 12
            dgv.Columns.Add(NewCol("총수량",     60, ContentAlignment.MiddleRight));  // 13
            dgv.Columns.Add(NewCol("매입단가",   78, ContentAlignment.MiddleRight));  // 14
            dgv.Columns.Add(NewCol("매출박스가", 76, ContentAlignment.MiddleRight));  // 15
            dgv.Columns.Add(NewCol("매출낱개가", 78, ContentAlignment.MiddleRight));  // 16
            dgv.Columns.Add(NewCol("이익율",     56, ContentAlignment.MiddleRight));  // 17
            dgv.Columns.Add(NewCol("공급가",     90, ContentAlignment.MiddleRight));  // 18
            dgv.Columns.Add(NewCol("부가세",     80, ContentAlignment.MiddleRight));  // 19
            dgv.Columns.Add(NewCol("금액",       95, ContentAlignment.MiddleRight));  // 20
            dgv.Columns.Add(NewCol("과세",       46, ContentAlignment.MiddleCenter)); // 21
            dgv.DefaultCellStyle.ForeColor = Color.Black;  // 명세 그리드는 전 셀 검은 글씨

            // 그룹 열제목 — 지금 한 번, 폼이 표시된 뒤 한 번 더 건다
            ApplyGridGroupHeader();
            Shown += (_, __) => BeginInvoke(new System.Action(ApplyGridGroupHeader));

            // 정렬 비활성·읽기 전용
            foreach (DataGridViewColumn gc in dgv.Columns) { gc.SortMode = DataGridViewColumnSortMode.NotSortable; gc.ReadOnly = true; }
            // 안 보이게(읽기용) 숨김 — 전표/순번은 그리드에서 숨김
            int[] hide = { CYMD, CCUST, CJUNNO, CSEQ, CSLBOX };
            foreach (int h in hide) dgv.Columns[h].Visible = false;
            // 입력 허용
            int[] edit = { CBOX, CEA, CIBEA, CSLEA, CAMT, CVAT };
            foreach (int e2 in edit)
            {
                dgv.Columns[e2].ReadOnly = false;
                dgv.Columns[e2].DefaultCellStyle.BackColor = Color.White;
            }
            WonInput.AttachGrid(dgv, new[] { CAMT, CVAT });   // 공급가·부가세 천단위 콤마

            // 이익율 강조(녹색)
            dgv.Columns[CPRO].DefaultCellStyle.ForeColor = Color.FromArgb(0, 90, 30);

            // F6/F8/ESC 는 ProcessCmdKey

            // ── StatusBar (다크 네이비, 흰 굴림 Bold 10pt) ──
            stBar.BackColor   = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip  = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring   = true;   // 남는 폭 차지
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── addControls ───────────────────────────────────────────────
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            ResumeLayout(false);
            PerformLayout();
        }

        // ====================================================================
        // Helpers
        // ====================================================================
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle,
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        // 헤더 라벨 박스
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24); b.Text = "…";
            b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
            b.TabStop = false;
        }

        /// <summary>
        /// 수량 열(박스수/낱개수/총수량)에 그룹 열제목을 건다.
        /// </summary>
        private void ApplyGridGroupHeader()
        {
            try
            {
                var idx = new System.Collections.Generic.Dictionary<string, int>();
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string t = (c.HeaderText ?? "").Trim();
                    if (!idx.ContainsKey(t)) idx[t] = c.Index;     // 최초 일치만
                }

                var groups = new System.Collections.Generic.List<(string, int[])>();
                var subs   = new System.Collections.Generic.Dictionary<int, string>();

                void Defg(string title, (string col, string sub)[] cols)
                {
                    var arr = new int[cols.Length];
                    for (int i = 0; i < cols.Length; i++)
                        if (!idx.TryGetValue(cols[i].col, out arr[i])) return;
                    groups.Add((title, arr));
                    for (int i = 0; i < cols.Length; i++) subs[arr[i]] = cols[i].sub;
                }

                // 수량 그룹 (박스=박스수 / 낱개=낱개수 / 총수량=총수량)
                Defg("수량",   new[] { ("박스수", "박스"), ("낱개수", "낱개"), ("총수량", "총수량") });

                if (groups.Count > 0) GridGroupHeader.Attach(dgv, groups, subs);
            }
            catch (Exception ex)
            {
                SylaFen.ErrorLogger.Log("frmDN12091.ApplyGridGroupHeader", ex);
            }
        }

        /// <summary>그리드 헤더/행 스타일: 헤더 다크 네이비, 굴림 Bold 10.</summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor   = Color.White;
            g.BorderStyle       = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows    = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode     = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect       = false;
            g.ReadOnly          = false;
            g.Font              = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor         = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height  = rowH;
            var hstyle = g.ColumnHeadersDefaultCellStyle;
            hstyle.BackColor = Color.FromArgb(51, 68, 100);
            hstyle.ForeColor = Color.White;
            hstyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hstyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            var da = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  da = DataGridViewContentAlignment.MiddleRight;  break;
            }
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black };
            return c;
        }

        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g2 = Graphics.FromImage(bmp);
            g2.SmoothingMode = SmoothingMode.AntiAlias;
            g2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10F, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g2.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        /// <summary>다크 네이비 ToolStrip 렌더러</summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
        }
    }
}
