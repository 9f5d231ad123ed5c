/*
 * Builds every control of the purchase-ledger screen in code and connects its event handlers; the
 * constructor runs InitializeComponent first, then InitializeComponent_Impl.
 * InitializeComponent_Impl creates the toolbar, the two-row search panel, a split container (item
 * summary grid on top, slip detail grid below) and a status bar. Static helpers size and style
 * each control, and all of them are added to the form. Handlers are connected by the control
 * properties at the end rather than in the builder: each setter unhooks the old instance and hooks
 * the new one. So just assigning a control (for example btnSearch = new ToolStripButton()) is what
 * links it to its handler.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>사입품매입장 (frmSAIP01).</summary>
    public partial class frmSAIP01 : Form
    {
        /// <summary>
        /// Shared by every instance: _lblFont for the header captions and _tbFont for the text
        /// boxes and combo boxes.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        #region 화면 구성

        /// <summary>
        /// All controls are created first, then styled, placed and added inside one
        /// SuspendLayout/ResumeLayout pair so the form lays out once.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // ── 툴바
            tsMain = new ToolStrip();
            // Assigning through the property makes its setter attach btnSearch_Click; the other
            // toolbar buttons get their own Click handlers the same way.
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose = new ToolStripButton();

            // ── 조회조건
            pnlSearch = new Panel();
            // The three date boxes gain date_KeyDown and txt_Enter through their setters, so Enter
            // steps year → month → day → customer name, and entering a box selects its text.
            txtSTYY = new TextBox();
            txtSTMM = new TextBox();
            txtSTDD = new TextBox();
            btnCal = new Button();
            cboOrGb = new ComboBox();
            cboBuse = new ComboBox();
            cboCar = new ComboBox();
            txtCustCd = new TextBox();
            txtCustNm = new TextBox();
            btnPickCust = new Button();

            // ── 그리드 + 상세 스플리터
            split = new SplitContainer();
            dgv = new DataGridView();
            lblDetail = new Label();
            dgvDetail = new DataGridView();

            // ── 상태바
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 폼
            this.SuspendLayout();
            this.Text = "사입품매입장";
            // Same string that Form_FormClosed passes to RemoveMenuTab when the form closes.
            this.Tag = "FRMSAIP01";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings runs later in Form_Load and clamps saved width and height to this
            // minimum. A stored width of 800, for example, becomes 1020.
            this.MinimumSize = new Size(1020, 600);
            this.KeyPreview = true;
            this.Size = new Size(1180, 720);

            // 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the strip with one flat colour equal to BackColor, so the
            // buttons sit on an even dark bar.
            tsMain.Renderer = new DarkRenderer();

            // The captions name the keys that ProcessCmdKey maps: F6 search, F9 print, F10 Excel,
            // Esc close.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnSettings, btnClose
            });

            // 조건패널 — 매입일 / 영업부서(pbuse) / 배송부서(cbuse) / 매입처 / 주문구분. 컬럼 header+input 2줄.
            pnlSearch.Dock = DockStyle.Top;
            // Captions sit at y=1 with height 22, and inputs at y=23 with height 24, ending at 47.
            // A height of 48 fits both rows.
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // Column groups sit side by side: date 2–152, sales dept 152–302, delivery dept
            // 302–452, supplier 452–742, order type from 742. The year box spans 2–50, month
            // 50–84, day 84–118 and the calendar button 118–152.
            AddHdr(pnlSearch, "매입일",      2,   1, 150);
            StyleNum(txtSTYY, 2,  23, 48);   StyleNum(txtSTMM, 50, 23, 34); StyleNum(txtSTDD, 84, 23, 34);
            // This has to follow StyleNum, because StyleNum sets the alignment back to Left.
            txtSTYY.TextAlign = HorizontalAlignment.Center;
            txtSTMM.TextAlign = HorizontalAlignment.Center;
            txtSTDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 118, 23);
            AddHdr(pnlSearch, "영업부서",    152, 1, 150);
            StyleCbo(cboBuse,  152, 23, 150);
            AddHdr(pnlSearch, "배송부서",    302, 1, 150);
            StyleCbo(cboCar,   302, 23, 150);
            AddHdr(pnlSearch, "매입처",      452, 1, 290);
            StyleName(txtCustNm, 452, 23, 210);
            // The code box is read-only and only filled by DoCustSearch. txtCustNm_TextChanged
            // clears it when the name is changed, and ProSearch filters by supplier only when the
            // code is non-empty.
            StyleCode(txtCustCd, 662, 23, 80);
            // Supplier names are typed in Korean, so the box starts with the Hangul IME active.
            txtCustNm.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickCust, 742, 23);
            // 매입처 검색 버튼은 숨김 (Enter/F1 로 검색).
            btnPickCust.Visible = false;
            // The order-type caption and combo share x=742 with the picker button, which is hidden
            // just above. The button keeps its Click wiring, so searching still works through
            // Enter/F1.
            AddHdr(pnlSearch, "주문구분",    742, 1, 120);
            StyleCbo(cboOrGb,  742, 23, 120);

            // AddHdr has already put the caption labels on the panel; this adds only the input
            // controls.
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtSTYY, txtSTMM, txtSTDD, btnCal,
                cboOrGb, cboBuse, cboCar,
                txtCustCd, txtCustNm, btnPickCust
            });

            // ── 스플리터: 상단=품목별 요약 그리드, 하단=전표 상세 그리드
            split.Dock = DockStyle.Fill;
            split.Orientation = Orientation.Horizontal;
            split.SplitterWidth = 6;
            // With Horizontal orientation the distance is the top panel's height; it is reset once
            // the real height is known after layout.
            split.SplitterDistance = 720;
            split.BackColor = Color.FromArgb(228, 232, 242);

            // 상단 그리드 — 품목별 요약 (품번/품명/수량)
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            // Column order must match the five values every dgv.Rows.Add call passes: code, name,
            // unit, quantity, quantity breakdown.
            dgv.Columns.Add(NewCol("품번", 150, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 250, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("수량", 90, ContentAlignment.MiddleCenter));
            // 수량내역 — 매출 수량을 '/1/1001/2'식 슬래시 내역으로 표시
            dgv.Columns.Add(NewCol("수량내역", 200, ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting stays off so the header, item, subtotal and total rows keep the order
            // ProSearch added them in.
            foreach (DataGridViewColumn dc in dgv.Columns)
            { dc.SortMode = DataGridViewColumnSortMode.NotSortable; dc.ReadOnly = true; }
            split.Panel1.Controls.Add(dgv);

            // 하단 그리드 — 선택 상품의 전표 상세 (상단의 선택 행 클릭으로 로딩)
            lblDetail.Dock = DockStyle.Top;
            lblDetail.Height = 24;
            lblDetail.TextAlign = ContentAlignment.MiddleLeft;
            lblDetail.BackColor = Color.FromArgb(51, 68, 100);
            lblDetail.ForeColor = Color.White;
            lblDetail.Font = new Font("굴림", 9f, FontStyle.Bold);
            lblDetail.Text = "  전표 상세 — (상품 행을 선택)";

            ConfigGrid(dgvDetail, 22);
            dgvDetail.Dock = DockStyle.Fill;
            // LoadDetail fills these five columns in order: date as yyyy-MM-dd, slip number,
            // customer code, trade name, quantity.
            dgvDetail.Columns.Add(NewCol("일자", 90, ContentAlignment.MiddleCenter));
            dgvDetail.Columns.Add(NewCol("전표", 60, ContentAlignment.MiddleRight));
            dgvDetail.Columns.Add(NewCol("상호", 70, ContentAlignment.MiddleCenter));
            dgvDetail.Columns.Add(NewCol("상호", 130, ContentAlignment.MiddleLeft));
            dgvDetail.Columns.Add(NewCol("수량", 70, ContentAlignment.MiddleCenter));
            dgvDetail.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn dc in dgvDetail.Columns)
            { dc.SortMode = DataGridViewColumnSortMode.NotSortable; dc.ReadOnly = true; }
            split.Panel2.Controls.Add(dgvDetail);
            // Added after the Fill grid, so the caption is docked first and takes the top strip,
            // and dgvDetail fills what is left.
            split.Panel2.Controls.Add(lblDetail);

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the status label take all the free width of the strip; ProSearch writes
            // the counts here.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Controls added later are docked first. stBar takes the bottom, tsMain the top,
            // pnlSearch the band under the toolbar, and split fills the rest.
            this.Controls.Add(split);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            // 날짜 입력 헬퍼 연결.
            DateInputFormatter.AttachYY(txtSTYY);
            DateInputFormatter.AttachMM(txtSTMM);
            DateInputFormatter.AttachDD(txtSTDD);

            this.ResumeLayout(false);
            // PerformLayout gives split its docked height. The next line then moves the splitter
            // to half that height, capped at 720; for example, a split 560 px tall gets 280.
            this.PerformLayout();

            // 레이아웃 적용 후 분할 위치 재설정.
            split.SplitterDistance = System.Math.Min(720, split.Height / 2);
        }

        #region UI 헬퍼

        /// <summary>
        /// The caption's width is the measured text width plus 14 px of padding, and its height is
        /// 20.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lb = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            lb.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lb);
        }

        /// <summary>
        /// Same look as AddLbl, but with the caller's fixed width and a height of 22, so captions
        /// line up over their inputs.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lb = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            lb.SetBounds(x, y, w, 22);
            parent.Controls.Add(lb);
        }

        /// <summary>
        /// The alignment set here is Left; callers that want centred digits must override it
        /// afterwards.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// The box is read-only and grey, so its value changes only through code, never by typing.
        /// </summary>
        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.FromArgb(235, 235, 235);
            tb.TextAlign = HorizontalAlignment.Left;
            tb.ReadOnly = true;
        }

        /// <summary>
        /// No TextAlign is set here, so the box keeps the TextBox default.
        /// </summary>
        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        /// <summary>
        /// DropDownList keeps Text equal to one of the items that LoadCombos adds, either "code
        /// name" or the empty first item. CodeOf can then split it at the first space, and an empty
        /// value means no filter.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// TabStop is false so Tab moves only between the input boxes; the calendar is reached by
        /// mouse.
        /// </summary>
        private static void StyleCalBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text = "📅";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
            b.FlatAppearance.BorderSize = 0;
        }

        private static void StylePickBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text = "🔍";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Rows are read-only with full-row, single selection, so a click on any cell of an item
        /// row fires dgv_CellClick for that whole row. rowH sets the height of rows added later
        /// through RowTemplate.
        /// </summary>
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
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100);
            h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Any alignment other than MiddleCenter or MiddleRight maps to MiddleLeft. Quantity-type
        /// headers force centre on both cells and header; for example, "수량" centres even if
        /// MiddleLeft were passed.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var da = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) da = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) da = DataGridViewContentAlignment.MiddleRight;
            var c = new DataGridViewTextBoxColumn
            { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black } };
            if (text == "수량" || text == "박스수" || text == "낱개수" || text == "총수량")
            {
                c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            return c;
        }

        /// <summary>
        /// Fixed 96×32 size with the icon on the left and the caption on the right. AutoSize is off
        /// so all toolbar buttons are the same width.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(96, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Draws the letter in white, centred on a transparent 20×20 bitmap. This matches
        /// ImageScalingSize, so the strip does not rescale it.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (Font f = new Font("굴림", 10f, FontStyle.Bold))
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// All four overrides return the toolbar BackColor, so the gradient is flat and the border
        /// blends in.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
        #endregion

        #endregion

        #region 디자이너 연결 필드

        /// <summary>
        /// Backing fields for the properties below whose setters move event handlers between
        /// control instances.
        /// </summary>
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnSettings;
        private ToolStripButton _btnClose;
        private TextBox _txtSTYY;
        private TextBox _txtSTMM;
        private TextBox _txtSTDD;
        private Button _btnCal;
        private TextBox _txtCustCd;
        private TextBox _txtCustNm;
        private Button _btnPickCust;
        private DataGridView _dgv;

        /// <summary>
        /// Plain auto-properties: these controls have no handlers to connect.
        /// </summary>
        internal virtual ToolStrip tsMain { get; set; }
        /// <summary>
        /// The old instance is unhooked before the new one is hooked. Assigning the same button
        /// twice therefore leaves exactly one subscription, and a replaced button stops calling
        /// btnSearch_Click.
        /// </summary>
        internal virtual ToolStripButton btnSearch { get { return _btnSearch; } set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        internal virtual ToolStripButton btnPrint { get { return _btnPrint; } set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        internal virtual ToolStripButton btnExcel { get { return _btnExcel; } set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        internal virtual ToolStripButton btnSettings { get { return _btnSettings; } set { if (_btnSettings != null) _btnSettings.Click -= btnSettings_Click; _btnSettings = value; if (_btnSettings != null) _btnSettings.Click += btnSettings_Click; } }
        internal virtual ToolStripButton btnClose { get { return _btnClose; } set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
        internal virtual Panel pnlSearch { get; set; }
        internal virtual TextBox txtSTYY { get { return _txtSTYY; } set { if (_txtSTYY != null) { _txtSTYY.KeyDown -= date_KeyDown; _txtSTYY.Enter -= txt_Enter; } _txtSTYY = value; if (_txtSTYY != null) { _txtSTYY.KeyDown += date_KeyDown; _txtSTYY.Enter += txt_Enter; } } }
        internal virtual TextBox txtSTMM { get { return _txtSTMM; } set { if (_txtSTMM != null) { _txtSTMM.KeyDown -= date_KeyDown; _txtSTMM.Enter -= txt_Enter; } _txtSTMM = value; if (_txtSTMM != null) { _txtSTMM.KeyDown += date_KeyDown; _txtSTMM.Enter += txt_Enter; } } }
        internal virtual TextBox txtSTDD { get { return _txtSTDD; } set { if (_txtSTDD != null) { _txtSTDD.KeyDown -= date_KeyDown; _txtSTDD.Enter -= txt_Enter; } _txtSTDD = value; if (_txtSTDD != null) { _txtSTDD.KeyDown += date_KeyDown; _txtSTDD.Enter += txt_Enter; } } }
        internal virtual Button btnCal { get { return _btnCal; } set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        internal virtual ComboBox cboOrGb { get; set; }
        internal virtual ComboBox cboBuse { get; set; }
        /// <summary>
        /// These two well-known attributes hide cboCar from the property grid and from designer
        /// serialization; the code still creates and uses it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal virtual ComboBox cboCar { get; set; }
        internal virtual TextBox txtCustCd { get { return _txtCustCd; } set { if (_txtCustCd != null) _txtCustCd.KeyDown -= txtCustCd_KeyDown; _txtCustCd = value; if (_txtCustCd != null) _txtCustCd.KeyDown += txtCustCd_KeyDown; } }
        internal virtual TextBox txtCustNm { get { return _txtCustNm; } set { if (_txtCustNm != null) { _txtCustNm.TextChanged -= txtCustNm_TextChanged; _txtCustNm.KeyDown -= txtCustNm_KeyDown; } _txtCustNm = value; if (_txtCustNm != null) { _txtCustNm.TextChanged += txtCustNm_TextChanged; _txtCustNm.KeyDown += txtCustNm_KeyDown; } } }
        internal virtual Button btnPickCust { get { return _btnPickCust; } set { if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click; _btnPickCust = value; if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click; } }
        internal virtual SplitContainer split { get; set; }
        /// <summary>
        /// Only item rows carry a product code in Tag. Clicking one calls LoadDetail; header,
        /// subtotal and total rows have no Tag, so clicking them just clears dgvDetail.
        /// </summary>
        internal virtual DataGridView dgv { get { return _dgv; } set { if (_dgv != null) _dgv.CellClick -= dgv_CellClick; _dgv = value; if (_dgv != null) _dgv.CellClick += dgv_CellClick; } }
        internal virtual Label lblDetail { get; set; }
        /// <summary>
        /// The detail grid is fed only by LoadDetail and raises no handled events.
        /// </summary>
        internal virtual DataGridView dgvDetail { get; set; }
        internal virtual StatusStrip stBar { get; set; }
        internal virtual ToolStripStatusLabel lblStatus { get; set; }
        #endregion
    }
}
