using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using SylaFen;

namespace SylaFen
{
    public partial class frmDN971 : Form
    {
        /// <summary> 일자 그리드 열 번호 </summary>
        private const int D_YMD = 0, D_DAY = 1, D_WK = 2, D_NODEL = 3, D_CUT = 4, D_DEAD = 5, D_STAT = 6, D_CNT = 7, D_MEMO = 8;

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        private readonly CheckBox[] chkWd = new CheckBox[7];   // 배송 안 하는 요일 (일~토)

        private ToolStrip tsMain = null!;
        private ToolStripButton btnSave = null!;
        private ToolStripButton btnSearch = null!;
        private ToolStripButton btnClose = null!;
        private Panel pnlTop = null!;
        private ComboBox cboCut = null!;
        private TextBox txtMaxDay = null!;
        private TextBox txtYY = null!;
        private TextBox txtMM = null!;
        private Button btnPrev = null!;
        private Button btnNext = null!;
        private Label lblNow = null!;
        private Label lblInfo = null!;
        private SplitContainer split = null!;
        private DataGridView dgv = null!;
        private DataGridView dgvStore = null!;
        private StatusStrip stBar = null!;
        private ToolStripStatusLabel lblStatus = null!;

        private void BuildUi()
        {
            SuspendLayout();
            Text = "웹주문마감관리";
            Tag = "FRMDN971";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1000, 520);
            KeyPreview = true;
            Size = new Size(1240, 720);

            // 툴바
            tsMain = new ToolStrip
            {
                BackColor = Color.FromArgb(51, 68, 100),
                GripStyle = ToolStripGripStyle.Hidden,
                ImageScalingSize = new Size(20, 20),
                Renderer = new DarkRenderer(),
            };
            btnSave = TsBtn("저장(F8)", "S", Color.FromArgb(20, 40, 120));
            btnSearch = TsBtn("조회(F6)", "V", Color.FromArgb(0, 100, 180));
            btnClose = TsBtn("종료(ESC)", "X", Color.FromArgb(140, 30, 30));
            btnSave.Click += (_, _) => ProSave();
            btnSearch.Click += (_, _) => { if (AskSaveIfDirty()) ProSearch(); };
            btnClose.Click += (_, _) => Close();
            tsMain.Items.AddRange(new ToolStripItem[] { btnSave, btnSearch, new ToolStripSeparator(), btnClose });

            // 상단 설정
            pnlTop = new Panel { Dock = DockStyle.Top, Height = 98, BackColor = Color.FromArgb(228, 232, 242) };

            AddHdr(pnlTop, "마감시각 (배송 전날)", 2, 1, 150);
            cboCut = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Font = _tbFont };
            cboCut.Items.AddRange(CutChoices(false));
            cboCut.SetBounds(2, 23, 150, 24);
            cboCut.SelectedIndexChanged += Settings_Changed;

            AddHdr(pnlTop, "주문 가능 일수", 152, 1, 110);
            txtMaxDay = new TextBox { Font = _tbFont, BorderStyle = BorderStyle.FixedSingle, TextAlign = HorizontalAlignment.Right, MaxLength = 2 };
            txtMaxDay.SetBounds(152, 23, 110, 24);
            txtMaxDay.TextChanged += Settings_Changed;

            AddHdr(pnlTop, "배송 안 하는 요일", 262, 1, 308);
            var pnlWd = new Panel { BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
            pnlWd.SetBounds(262, 23, 308, 24);
            DateTime sunday = new DateTime(2026, 11, 29);
            for (int w = 0; w < 7; w++)
            {
                chkWd[w] = new CheckBox
                {
                    Text = WebCutoff.Wd(sunday.AddDays(w)),
                    Font = _lblFont,
                    AutoSize = false,
                    TabStop = false,
                    ForeColor = w == 6 ? Color.FromArgb(30, 70, 200) : w == 0 ? Color.FromArgb(200, 30, 30) : Color.Black,
                };
                chkWd[w].SetBounds(4 + w * 43, 2, 42, 18);
                chkWd[w].CheckedChanged += Settings_Changed;
                pnlWd.Controls.Add(chkWd[w]);
            }

            lblInfo = new Label
            {
                Text = "· 모든 가맹점 같은 마감 — 배송일 전날 마감시각까지 웹·주문등록으로 받고, 지나면 전화로만.\r\n" +
                       "· 날짜별 휴무·마감시각 변경은 아래 표에서 (노란 칸).  마감된 날은 메모만 고칠 수 있습니다.",
                Font = new Font("굴림", 9f),
                ForeColor = Color.FromArgb(60, 70, 90),
                AutoSize = false,
            };
            lblInfo.SetBounds(580, 4, 640, 40);

            // 조회 년월
            AddHdr(pnlTop, "년월", 2, 50, 150);
            btnPrev = MiniBtn("◀", 2, 72);
            txtYY = new TextBox { Font = _tbFont, BorderStyle = BorderStyle.FixedSingle, TextAlign = HorizontalAlignment.Center, MaxLength = 4 };
            txtYY.SetBounds(30, 72, 52, 24);
            txtMM = new TextBox { Font = _tbFont, BorderStyle = BorderStyle.FixedSingle, TextAlign = HorizontalAlignment.Center, MaxLength = 2 };
            txtMM.SetBounds(82, 72, 42, 24);
            btnNext = MiniBtn("▶", 124, 72);
            btnPrev.Click += (_, _) => MoveMonth(-1);
            btnNext.Click += (_, _) => MoveMonth(1);
            txtYY.KeyDown += (_, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    txtMM.Focus();
                    txtMM.SelectAll();
                }
            };
            txtMM.KeyDown += (_, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    if (AskSaveIfDirty())
                    {
                        _storeYmd = "";
                        ProSearch();
                    }
                }
            };

            lblNow = new Label { Font = _lblFont, ForeColor = Color.FromArgb(0, 90, 50), AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
            lblNow.SetBounds(162, 72, 700, 24);

            pnlTop.Controls.AddRange(new Control[] { cboCut, txtMaxDay, pnlWd, lblInfo, btnPrev, txtYY, txtMM, btnNext, lblNow });

            // 분할 — 왼쪽 일자 그리드, 오른쪽 가맹점 주문 현황
            split = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = Orientation.Vertical,
                SplitterWidth = 5,
                BackColor = Color.FromArgb(200, 205, 215),
            };

            dgv = new DataGridView();
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(TxtCol("ymd", 10, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns[D_YMD].Visible = false;
            dgv.Columns.Add(TxtCol("배송일", 88, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(TxtCol("요일", 70, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "휴무", Width = 46 });
            var colCut = new DataGridViewComboBoxColumn
            {
                HeaderText = "마감시각",
                Width = 82,
                FlatStyle = FlatStyle.Flat,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
            };
            colCut.Items.AddRange(CutChoices(true));
            dgv.Columns.Add(colCut);
            dgv.Columns.Add(TxtCol("마감 일시", 128, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(TxtCol("상태", 112, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(TxtCol("주문 매장", 82, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(TxtCol("메모", 180, DataGridViewContentAlignment.MiddleLeft));
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = c.Index != D_NODEL && c.Index != D_CUT && c.Index != D_MEMO;
            }
            dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;
            dgv.CellValueChanged += dgv_CellValueChanged;
            dgv.SelectionChanged += dgv_SelectionChanged;
            dgv.DataError += (_, e) => e.ThrowException = false;

            dgvStore = new DataGridView();
            ConfigGrid(dgvStore);
            dgvStore.Dock = DockStyle.Fill;
            dgvStore.ReadOnly = true;
            dgvStore.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvStore.Columns.Add(TxtCol("코드", 70, DataGridViewContentAlignment.MiddleCenter));
            dgvStore.Columns.Add(TxtCol("가맹점", 170, DataGridViewContentAlignment.MiddleLeft));
            dgvStore.Columns.Add(TxtCol("전화", 110, DataGridViewContentAlignment.MiddleCenter));
            dgvStore.Columns.Add(TxtCol("주문", 60, DataGridViewContentAlignment.MiddleCenter));
            dgvStore.Columns.Add(TxtCol("금액", 90, DataGridViewContentAlignment.MiddleRight));
            dgvStore.Columns.Add(TxtCol("최종수정", 150, DataGridViewContentAlignment.MiddleCenter));
            foreach (DataGridViewColumn c in dgvStore.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;

            var lblStoreHdr = new Label
            {
                Text = "  가맹점 주문 현황 (고른 배송일 · 미주문 먼저)",
                Dock = DockStyle.Top,
                Height = 24,
                Font = _lblFont,
                ForeColor = Color.White,
                BackColor = Color.FromArgb(80, 95, 125),
                TextAlign = ContentAlignment.MiddleLeft,
            };
            var lblDayHdr = new Label
            {
                Text = "  배송일별 마감 (노란 칸 = 고칠 수 있음)",
                Dock = DockStyle.Top,
                Height = 24,
                Font = _lblFont,
                ForeColor = Color.White,
                BackColor = Color.FromArgb(80, 95, 125),
                TextAlign = ContentAlignment.MiddleLeft,
            };
            split.Panel1.Controls.Add(dgv);
            split.Panel1.Controls.Add(lblDayHdr);
            split.Panel2.Controls.Add(dgvStore);
            split.Panel2.Controls.Add(lblStoreHdr);

            // 상태줄
            stBar = new StatusStrip { BackColor = Color.FromArgb(51, 68, 100), SizingGrip = false };
            lblStatus = new ToolStripStatusLabel
            {
                ForeColor = Color.White,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                Spring = true,
                TextAlign = ContentAlignment.MiddleLeft,
            };
            stBar.Items.Add(lblStatus);

            Controls.Add(split);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            split.SplitterDistance = 690;
            ResumeLayout(false);
            PerformLayout();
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
                BorderStyle = BorderStyle.FixedSingle,
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        private static Button MiniBtn(string t, int x, int y)
        {
            var b = new Button
            {
                Text = t,
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(51, 68, 100),
                ForeColor = Color.White,
                Font = new Font("굴림", 9f, FontStyle.Bold),
                TabStop = false,
            };
            b.FlatAppearance.BorderSize = 0;
            b.SetBounds(x, y, 28, 24);
            return b;
        }

        // 그리드 공통 스타일 — 암청색 헤더, 추가·삭제 행 없음
        private static void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.AllowUserToResizeRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            g.RowTemplate.Height = 24;
            g.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            g.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            g.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            g.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.DefaultCellStyle.ForeColor = Color.Black;
            g.DefaultCellStyle.SelectionBackColor = Color.FromArgb(200, 220, 245);
            g.DefaultCellStyle.SelectionForeColor = Color.Black;
        }

        private static DataGridViewTextBoxColumn TxtCol(string text, int width, DataGridViewContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align };
            return c;
        }

        /// <summary>글자 하나를 그린 아이콘이 붙은 툴바 버튼</summary>
        private static ToolStripButton TsBtn(string txt, string letter, Color bg)
        {
            var bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            using (var f = new Font("굴림", 10f, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
            }

            return new ToolStripButton
            {
                Text = txt,
                AutoSize = false,
                Size = new Size(96, 32),
                Image = bmp,
                ImageAlign = ContentAlignment.MiddleLeft,
                TextAlign = ContentAlignment.MiddleRight,
                BackColor = bg,
                ForeColor = Color.White,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                Padding = new Padding(4, 0, 6, 0),
            };
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
