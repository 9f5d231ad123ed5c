namespace SylaFen
{
    public partial class frmBUY018
    {
        //Form은 Dispose를 재정의하여 구성 요소 목록을 정리합니다.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Windows Form 디자이너에 필요합니다.
        private System.ComponentModel.IContainer components;

        //참고: 다음 프로시저는 Windows Form 디자이너에 필요합니다.
        //수정하려면 Windows Form 디자이너를 사용하십시오.  
        //코드 편집기를 사용하여 수정하지 마십시오.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }


        // ─────────────────────────────────────────────────────────
        //  화면 필드
        // ─────────────────────────────────────────────────────────
        private System.Windows.Forms.ToolStrip        _tsMain;
        private System.Windows.Forms.ToolStripButton  _btnSearch;
        private System.Windows.Forms.ToolStripButton  _btnPrint;
        private System.Windows.Forms.ToolStripButton  _btnExcel;
        private System.Windows.Forms.ToolStripButton  _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton  _btnClose;
        private System.Windows.Forms.Panel     pnlSearch;
        private System.Windows.Forms.TextBox   _txtYY;
        private System.Windows.Forms.TextBox   _txtMM;
        private System.Windows.Forms.Button    _btnCal;
        private System.Windows.Forms.TextBox   _txtCust;
        private System.Windows.Forms.TextBox   _txtCode;       // 선택된 매입처 코드
        private System.Windows.Forms.CheckBox  _chkQty;
        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.StatusStrip      stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        // ─────────────────────────────────────────────────────────
        //  초기화 — 컨트롤 생성·배치
        // ─────────────────────────────────────────────────────────
        public frmBUY018()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load        += new System.EventHandler(Form_Load);
            this.Shown       += new System.EventHandler(Form_Shown);
            this.FormClosed  += new System.Windows.Forms.FormClosedEventHandler(Form_FormClosed);
            this.Resize      += new System.EventHandler(Form_Resize);
        }

        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont  = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

        private void InitializeComponent_Impl()
        {
            // ── ToolStrip ──
            tsMain          = new System.Windows.Forms.ToolStrip();
            btnSearch       = new System.Windows.Forms.ToolStripButton();
            btnPrint        = new System.Windows.Forms.ToolStripButton();
            btnExcel        = new System.Windows.Forms.ToolStripButton();
            btnPrintSetup   = new System.Windows.Forms.ToolStripButton();
            btnClose        = new System.Windows.Forms.ToolStripButton();

            // ── 조회 패널 / 입력 컨트롤 ──
            pnlSearch       = new System.Windows.Forms.Panel();
            txtYY           = new System.Windows.Forms.TextBox();
            txtMM           = new System.Windows.Forms.TextBox();
            btnCal          = new System.Windows.Forms.Button();
            txtCust         = new System.Windows.Forms.TextBox();
            txtCode         = new System.Windows.Forms.TextBox();
            chkQty          = new System.Windows.Forms.CheckBox();

            // ── 그리드 / StatusBar ──
            dgv             = new System.Windows.Forms.DataGridView();
            stBar           = new System.Windows.Forms.StatusStrip();
            lblStatus       = new System.Windows.Forms.ToolStripStatusLabel();

            SuspendLayout();

            // ── Form 기본 ──
            Text                 = "년간매입현황";
            Tag                  = "FRMBUY018";
            BackColor            = System.Drawing.Color.FromArgb(240, 242, 248);
            AutoScaleMode        = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize          = new System.Drawing.Size(1100, 620);
            KeyPreview           = true;
            Size                 = new System.Drawing.Size(1300, 760);

            // ── ToolStrip ──
            tsMain.BackColor     = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle     = System.Windows.Forms.ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer      = new DarkRenderer();

            SetTsBtn(btnSearch,     "조회(F6)",    Ic("V"), System.Drawing.Color.FromArgb(0,100,180));
            SetTsBtn(btnPrint,      "인쇄(F9)",    Ic("P"), System.Drawing.Color.FromArgb(80,90,120));
            SetTsBtn(btnExcel,      "엑셀(F10)",   Ic("X"), System.Drawing.Color.FromArgb(0,130,80));
            SetTsBtn(btnPrintSetup, "설정(F12)",   Ic("T"), System.Drawing.Color.FromArgb(90,100,110));
            SetTsBtn(btnClose,      "종료(ESC)",   Ic("X"), System.Drawing.Color.FromArgb(140,30,30));

            tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                btnSearch, new System.Windows.Forms.ToolStripSeparator(), btnPrint, btnExcel,
                new System.Windows.Forms.ToolStripSeparator(), btnPrintSetup, btnClose
            });

            // ── 조회 조건 패널 (Dock=Top) ──
            pnlSearch.Dock       = System.Windows.Forms.DockStyle.Top;
            pnlSearch.Height     = 48;
            pnlSearch.BackColor  = SaleReportHelper.PanelBg;

            AddHdr(pnlSearch, "년월",   2,   1, 118); StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            txtYY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            btnCal.SetBounds(84, 23, 36, 24);
            btnCal.Text      = "📅";
            btnCal.Font      = new System.Drawing.Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = System.Drawing.Color.White;
            btnCal.Cursor    = System.Windows.Forms.Cursors.Hand;
            btnCal.TabStop   = false;

            AddHdr(pnlSearch, "매입처", 120, 1, 280);
            txtCust.SetBounds(120, 23, 220, 24);
            txtCust.Font = _tbFont; txtCust.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            txtCust.BackColor = System.Drawing.Color.White;
            txtCust.ImeMode = System.Windows.Forms.ImeMode.Hangul;  // 한글 입력 허용
            StyleRo(txtCode, 340, 60, 23);   // 선택된 매입처 코드(읽기 전용)

            AddHdr(pnlSearch, "집계", 400, 1, 110);
            {
                System.Windows.Forms.Panel saupPnl = new System.Windows.Forms.Panel {
                    BackColor = System.Drawing.Color.White, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
                };
                saupPnl.SetBounds(400, 23, 110, 24);
                chkQty.SetBounds(10, 1, 94, 20); chkQty.Text = "금액집계";
                chkQty.Font = _tbFont; chkQty.ForeColor = System.Drawing.Color.FromArgb(40, 50, 70);
                saupPnl.Controls.Add(chkQty);
                pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] { txtYY, txtMM, btnCal, txtCust, txtCode, saupPnl });
            }

            // ── SSDBGrid1 (매입처별 월별 매입현황) ──
            ConfigGrid(dgv, rowH: 24);
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 170, System.Drawing.ContentAlignment.MiddleLeft));
            for (int i = 1; i <= 12; i++)
                dgv.Columns.Add(NewCol("월" + i, 80, System.Drawing.ContentAlignment.MiddleRight));   // 헤더는 조회 시 실제 YYYY-MM으로 갱신
            dgv.Columns.Add(NewCol("합계", 100, System.Drawing.ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            foreach (System.Windows.Forms.DataGridViewColumn c in dgv.Columns)
                c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // ── StatusBar ──
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font      = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM);

            ResumeLayout(false);
            PerformLayout();
        }

        // ─────────────────────────────────────────────────────────
        //  Helpers
        // ─────────────────────────────────────────────────────────
        private void AddLbl(System.Windows.Forms.Control parent, string text, int x, int y)
        {
            var lbl = new System.Windows.Forms.Label {
                Text=text, Font=_lblFont, AutoSize=false,
                ForeColor=System.Drawing.Color.FromArgb(50,60,80),
                TextAlign=System.Drawing.ContentAlignment.MiddleLeft,
                BackColor=System.Drawing.Color.FromArgb(214,219,227),
                BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text,_lblFont).Width+14, 20);
            parent.Controls.Add(lbl);
        }

        // 고정 폭의 항목 머리글 상자
        private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lbl = new System.Windows.Forms.Label {
                Text=text, Font=_lblFont, AutoSize=false,
                ForeColor=System.Drawing.Color.FromArgb(50,60,80),
                TextAlign=System.Drawing.ContentAlignment.MiddleLeft,
                BackColor=System.Drawing.Color.FromArgb(214,219,227),
                BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleRo(System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.ReadOnly = true; tb.TabStop = false;
            tb.BackColor = System.Drawing.Color.FromArgb(245,247,252);
            tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
        }

        private static void StyleNum(System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor = System.Drawing.Color.White;
            tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        }

        private void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH)
        {
            g.BackgroundColor=System.Drawing.Color.White; g.BorderStyle=System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible=false; g.AllowUserToAddRows=false; g.AllowUserToDeleteRows=false;
            g.SelectionMode=System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect; g.MultiSelect=false; g.ReadOnly=true;
            g.Font=new System.Drawing.Font("굴림",9f,System.Drawing.FontStyle.Bold);
            g.GridColor=System.Drawing.Color.FromArgb(210,215,230);
            g.AutoSizeColumnsMode=System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles=false; g.ColumnHeadersHeight=28; g.RowTemplate.Height=rowH;
            System.Windows.Forms.DataGridViewCellStyle hs=g.ColumnHeadersDefaultCellStyle;
            hs.BackColor=System.Drawing.Color.FromArgb(51,68,100); hs.ForeColor=System.Drawing.Color.White;
            hs.Font=AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            hs.Alignment=System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor=System.Drawing.Color.White;
        }

        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width,
            System.Drawing.ContentAlignment align)
        {
            var al = align == System.Drawing.ContentAlignment.MiddleCenter
                ? System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter
                : align == System.Drawing.ContentAlignment.MiddleRight
                    ? System.Windows.Forms.DataGridViewContentAlignment.MiddleRight
                    : System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            return new System.Windows.Forms.DataGridViewTextBoxColumn {
                HeaderText = text, Width = width,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle {
                    Alignment = al, ForeColor = System.Drawing.Color.Black
                }
            };
        }

        private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt,
            System.Drawing.Image icon, System.Drawing.Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(110, 32);
            b.Image = icon; b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = System.Drawing.Color.White;
            b.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            b.Padding = new System.Windows.Forms.Padding(4, 0, 8, 0);
        }

        private static System.Drawing.Image Ic(string letter)
        {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using (var g = System.Drawing.Graphics.FromImage(bmp)) {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold))
                using (var sf = new System.Drawing.StringFormat {
                    Alignment = System.Drawing.StringAlignment.Center,
                    LineAlignment = System.Drawing.StringAlignment.Center
                })
                    g.DrawString(letter, f, System.Drawing.Brushes.White,
                        new System.Drawing.RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        // ── DarkRenderer ──
        private class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : System.Windows.Forms.ProfessionalColorTable
        {
            public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51,68,100);
            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51,68,100);
            public override System.Drawing.Color ToolStripGradientEnd   => System.Drawing.Color.FromArgb(51,68,100);
            public override System.Drawing.Color ToolStripBorder        => System.Drawing.Color.FromArgb(51,68,100);
        }

        // ── ToolStrip 컨트롤 ──
        private System.Windows.Forms.ToolStrip tsMain {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _tsMain;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }
        private System.Windows.Forms.ToolStripButton btnSearch {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnSearch != null) _btnSearch.Click -= new System.EventHandler(btnSearch_Click);
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += new System.EventHandler(btnSearch_Click);
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrint {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnPrint != null) _btnPrint.Click -= new System.EventHandler(btnPrint_Click);
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += new System.EventHandler(btnPrint_Click);
            }
        }
        private System.Windows.Forms.ToolStripButton btnExcel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnExcel != null) _btnExcel.Click -= new System.EventHandler(btnExcel_Click);
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += new System.EventHandler(btnExcel_Click);
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrintSetup {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= new System.EventHandler(btnPrintSetup_Click);
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += new System.EventHandler(btnPrintSetup_Click);
            }
        }
        private System.Windows.Forms.ToolStripButton btnClose {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnClose;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnClose != null) _btnClose.Click -= new System.EventHandler(btnClose_Click);
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += new System.EventHandler(btnClose_Click);
            }
        }

        // ── 조회 컨트롤 ──
        private System.Windows.Forms.TextBox txtYY {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_txtYY != null) { _txtYY.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtYY_KeyDown); _txtYY.Enter -= new System.EventHandler(txt_Enter); }
                _txtYY = value;
                if (_txtYY != null) { _txtYY.KeyDown += new System.Windows.Forms.KeyEventHandler(txtYY_KeyDown); _txtYY.Enter += new System.EventHandler(txt_Enter); }
            }
        }
        private System.Windows.Forms.TextBox txtMM {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_txtMM != null) { _txtMM.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtMM_KeyDown); _txtMM.Enter -= new System.EventHandler(txt_Enter); }
                _txtMM = value;
                if (_txtMM != null) { _txtMM.KeyDown += new System.Windows.Forms.KeyEventHandler(txtMM_KeyDown); _txtMM.Enter += new System.EventHandler(txt_Enter); }
            }
        }
        private System.Windows.Forms.Button btnCal {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnCal;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnCal != null) _btnCal.Click -= new System.EventHandler(btnCal_Click);
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += new System.EventHandler(btnCal_Click);
            }
        }
        private System.Windows.Forms.TextBox txtCust {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtCust;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_txtCust != null) { _txtCust.KeyDown -= new System.Windows.Forms.KeyEventHandler(txtCust_KeyDown); _txtCust.Leave -= new System.EventHandler(txtCust_Leave); _txtCust.Enter -= new System.EventHandler(txt_Enter); }
                _txtCust = value;
                if (_txtCust != null) { _txtCust.KeyDown += new System.Windows.Forms.KeyEventHandler(txtCust_KeyDown); _txtCust.Leave += new System.EventHandler(txtCust_Leave); _txtCust.Enter += new System.EventHandler(txt_Enter); }
            }
        }
        private System.Windows.Forms.TextBox txtCode {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtCode;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _txtCode = value;
        }
        private System.Windows.Forms.CheckBox chkQty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _chkQty;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_chkQty != null) _chkQty.CheckedChanged -= new System.EventHandler(chkQty_CheckedChanged);
                _chkQty = value;
                if (_chkQty != null) _chkQty.CheckedChanged += new System.EventHandler(chkQty_CheckedChanged);
            }
        }
        private System.Windows.Forms.DataGridView dgv {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _dgv;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }
    }
}
