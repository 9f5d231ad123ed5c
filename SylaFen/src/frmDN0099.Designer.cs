using Microsoft.VisualBasic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN0099 : System.Windows.Forms.Form
    {
        // 폼 재정의가 dispose를 정리합니다.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Windows Form 디자이너에 필요합니다.
        private System.ComponentModel.IContainer components;

        // 참고: 다음 프로시저는 Windows Form 디자이너에 필요합니다.
        // 수정하려면 Windows Form 디자이너를 사용하여 수정합니다.  
        // 코드 편집기에서는 수정하지 마세요.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnExcel;
        private System.Windows.Forms.ToolStripButton btnSettings;
        private System.Windows.Forms.ToolStripButton btnClose;

        // 헤더(발주일·전표)
        private System.Windows.Forms.Panel pnlHdr;
        private System.Windows.Forms.TextBox txtYY, txtMM, txtDD;
        private System.Windows.Forms.ComboBox cboJUNNO;

        // 입력 행(품목 + 기본값 + 수량)
        private System.Windows.Forms.Panel pnlEntry;
        private System.Windows.Forms.TextBox txtJEPUM, txtJpCd, txtUNIT, txtDANWI, txtHunEa, txtEaQty;
        private System.Windows.Forms.ComboBox cboGUBUN, cboDANWI;
        private System.Windows.Forms.Button btnPickJp;
        private System.Windows.Forms.Button btnAdd;

        // 그리드
        private System.Windows.Forms.DataGridView dgv;

        // 합계 바
        private System.Windows.Forms.Panel pnlBot;
        private System.Windows.Forms.TextBox txtSumQty, txtSumAmt, txtSumVat, txtSumHap;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10, FontStyle.Bold);

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlHdr = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            cboJUNNO = new ComboBox();
            txtJEPUM = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            txtUNIT = new TextBox();
            txtDANWI = new TextBox();
            txtHunEa = new TextBox();
            cboGUBUN = new ComboBox();
            cboDANWI = new ComboBox();
            txtEaQty = new TextBox();
            btnAdd = new Button();
            dgv = new DataGridView();
            pnlBot = new Panel();
            txtSumQty = new TextBox();
            txtSumAmt = new TextBox();
            txtSumVat = new TextBox();
            txtSumHap = new TextBox();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 바인딩 ──
            btnSearch.Click += btnSearch_Click;
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnSettings.Click += btnSettings_Click;
            btnClose.Click += btnClose_Click;
            txtYY.KeyDown += date_KeyDown;
            txtMM.KeyDown += date_KeyDown;
            txtDD.KeyDown += date_KeyDown;
            cboJUNNO.SelectedIndexChanged += cboJUNNO_SelectedIndexChanged;
            cboJUNNO.KeyDown += cboJUNNO_KeyDown;
            txtJEPUM.KeyDown += txtJEPUM_KeyDown;
            txtJEPUM.TextChanged += txtJEPUM_TextChanged;
            btnPickJp.Click += btnPickJp_Click;
            cboGUBUN.KeyDown += cboGUBUN_KeyDown;
            cboDANWI.KeyDown += cboDANWI_KeyDown;
            txtEaQty.KeyDown += txtEaQty_KeyDown;
            btnAdd.Click += btnAdd_Click;
            dgv.KeyDown += dgv_KeyDown;

            SuspendLayout();

            // ── Form ──────────────────────────────────────────────────────────────
            Text = "생산등록";
            Tag = "FRMDN0099";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1040, 600);
            KeyPreview = true;
            Size = new Size(1180, 700);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("I"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

            // ── 헤더 패널(발주일·전표) ──
            pnlHdr.Dock = DockStyle.Top;
            pnlHdr.Height = 50;
            pnlHdr.BackColor = Color.FromArgb(228, 232, 242);
            AddLbl(pnlHdr, "발주일", 12, 16);
            StyleNum(txtYY, 68, 12, 50);
            StyleNum(txtMM, 120, 12, 34);
            StyleNum(txtDD, 156, 12, 34);
            AddLbl(pnlHdr, "전표", 209, 16);
            StyleCboEdit(cboJUNNO, 252, 12, 80);
            pnlHdr.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, cboJUNNO });

            // ── 입력 행 — 품목(돋보기 선택) + 구분·단위(EA/BOX) + 수량 → [+] ──
            var pnlEntry = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.FromArgb(236, 240, 248) };
            StyleTb(txtJEPUM, 8, 8, 220);       // 품목명 — 입력 후 돋보기로 선택
            StyleTb(txtJpCd, 232, 8, 90);      // 품번 — 읽기전용(선택 시 자동)
            txtJpCd.ReadOnly = true; txtJpCd.BackColor = Color.FromArgb(238, 240, 246);
            btnPickJp.SetBounds(324, 7, 26, 24); btnPickJp.Text = "🔍"; btnPickJp.FlatStyle = FlatStyle.Flat;
            StyleTb(txtUNIT, 356, 8, 110);     // 설명 — 읽기전용
            txtUNIT.ReadOnly = true; txtUNIT.BackColor = Color.FromArgb(238, 240, 246);
            StyleTb(txtDANWI, 470, 8, 70);     // 단위 — 읽기전용
            txtDANWI.ReadOnly = true; txtDANWI.BackColor = Color.FromArgb(238, 240, 246);
            StyleMoney(txtHunEa, 544, 8, 90);     // 현재고 — 읽기전용
            txtHunEa.ReadOnly = true; txtHunEa.BackColor = Color.FromArgb(238, 240, 246);
            // 구분 / 단위(EA·BOX)
            StyleCbo(cboGUBUN, 644, 8, 70);    // 구분(생산·반품)
            StyleCbo(cboDANWI, 718, 8, 64);    // 단위(EA·BOX)
            StyleNum(txtEaQty, 786, 8, 90);     // 수량
            // 추가 버튼 — [+]
            btnAdd.SetBounds(884, 7, 28, 24); btnAdd.Text = "+"; btnAdd.FlatStyle = FlatStyle.Flat;
            btnAdd.Font = new Font("굴림", 12, FontStyle.Bold);
            pnlEntry.Controls.AddRange(new Control[] { txtJEPUM, txtJpCd, btnPickJp, txtUNIT, txtDANWI, txtHunEa, cboGUBUN, cboDANWI, txtEaQty, btnAdd });

            // ── 본문 ──
            ConfigGrid(dgv, 23);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("바코드", 100, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상품", 220, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 100, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("구분", 60, ContentAlignment.MiddleCenter));   // 생산/반품
            dgv.Columns.Add(NewCol("관리단위", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("수량", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단가", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("과세", 60, ContentAlignment.MiddleCenter));
            dgv.Columns[G_BAR].Visible = false;   // 바코드 불필요
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

            // ── 합계 바 ──
            pnlBot.Dock = DockStyle.Bottom;
            pnlBot.Height = 40;
            pnlBot.BackColor = Color.FromArgb(226, 232, 244);
            AddLbl(pnlBot, "총수량", 12, 10);
            StyleSum(txtSumQty, 68, 8, 110);
            AddLbl(pnlBot, "공급가", 196, 10);
            StyleSum(txtSumAmt, 252, 8, 120);
            AddLbl(pnlBot, "부가세", 386, 10);
            StyleSum(txtSumVat, 442, 8, 110);
            AddLbl(pnlBot, "금액", 566, 10);
            StyleSum(txtSumHap, 609, 8, 130);
            pnlBot.Controls.AddRange(new Control[] { txtSumQty, txtSumAmt, txtSumVat, txtSumHap });

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // 도킹 Z-순서: Dock=Fill(grid) 먼저 → Top → Bottom → toolstrip (충돌 방지)
            Controls.Add(dgv);
            Controls.Add(pnlEntry);
            Controls.Add(pnlHdr);
            Controls.Add(pnlBot);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        private static void StyleTb(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        private static void StyleMoney(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }

        private static void StyleSum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.FromArgb(255, 252, 225);
            tb.TextAlign = HorizontalAlignment.Right;
            tb.ReadOnly = true;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StyleCboEdit(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDown;
        }

        /// <summary>그리드 — 굵은 검은 글씨.</summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter:
                    a = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    a = DataGridViewContentAlignment.MiddleRight;
                    break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(96, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>툴바 아이콘 — 20x20 흰 글자 한 자.</summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
                }
            }
            return bmp;
        }
    }
}
