/*
 * Builds the form in code. The constructor first runs the designer's InitializeComponent, which
 * only hooks the Load, Shown, FormClosed and Resize handlers. InitializeComponent_Impl then
 * creates every control. Assigning them through the designer properties is what attaches their
 * Click, KeyDown and SelectedIndexChanged handlers. The layout is a toolbar, a search panel with
 * date boxes and customer combos, a read-only 15-column grid and a status bar, styled through
 * shared fonts and small helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Data.SqlClient;
using Dapper;
using Button = System.Windows.Forms.Button;
using Color = System.Drawing.Color;
using ComboBox = System.Windows.Forms.ComboBox;
using DataGridView = System.Windows.Forms.DataGridView;
using Font = System.Drawing.Font;
using TextBox = System.Windows.Forms.TextBox;

namespace SylaFen
{
    /// <summary>
    /// 매출매입전환 (frmDN1207).
    ///
    /// 선택한 매입처 + 출고일자에 해당하는 출고(WJ120+WJ020+WJ030)를
    /// 조회해 상품 라인을 만들고, 이를
    ///   · 매출처의 매출전표(WJ120 + 헤더 WJ1201),
    ///   · 매입처의 매입전표(WJ110 + 헤더 WJ1101)
    /// 로 한 트랜잭션에서 INSERT한다.
    /// </summary>
    public partial class frmDN1207 : Form
    {
        public frmDN1207()
        {
            InitializeComponent();
            InitializeComponent_Impl();
        }

        // ── 폼 레이아웃 (코드로 생성) ──
        // 상단 검색 패널(Top, 96) + 그리드(Fill) + 상태바(Bottom).
        private void InitializeComponent_Impl()
        {
            // Each assignment goes through the property setter, which subscribes the handler.
            // Assigning the backing fields directly would leave the buttons without click
            // handling.
            tsMain = new ToolStrip();
            btnSearch   = new ToolStripButton();
            btnConvert  = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose    = new ToolStripButton();

            pnlSearch = new Panel();

            // ── 조회 조건 입력 ──
            txtYY   = new TextBox();
            txtMM   = new TextBox();
            txtDD   = new TextBox();
            // The name combos drive selection. The code combos only mirror the name combos' index
            // and carry no handlers.
            cboBuyNm  = new ComboBox();
            cboBuyCd  = new ComboBox();
            cboSaleNm = new ComboBox();
            cboSaleCd = new ComboBox();

            dgv   = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ── 폼 기본 ──
            Text = "매출매입전환";
            // Tag equals the key passed to RemoveMenuTab on close.
            Tag  = "FRMDN1207";
            BackColor       = Color.FromArgb(240, 242, 248);
            // Scaling is off, so the fixed pixel positions used below stay as written. MinimumSize
            // is also the lower limit applied when bounds are restored.
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(1040, 560);
            KeyPreview = true;
            Size = new Size(1180, 680);

            // ═══ ToolStrip (flat) — 조회(F6) | 전환(F8) | 설정 | 종료(Esc) ═══
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            // Ic draws a single letter as the 20×20 icon, and each button gets its own background
            // colour.
            SetTsBtn(btnSearch,   "조회(F6)",  Ic("V"), Color.FromArgb(30, 100, 200));
            SetTsBtn(btnConvert,  "전환(F8)",  Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnSettings, "설정",      Ic("I"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,    "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch,
                new ToolStripSeparator(),
                btnConvert,
                new ToolStripSeparator(),
                btnSettings,
                btnClose
            });

            // ═══ 검색 패널 (96) — 2행 라벨/TextBox ═══
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 96;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // R1: 1) 매출일 :
            AddHdr(pnlSearch, "매출일", 2, 1, 172);

            // The three date boxes sit side by side at x 2, 58 and 98. Their text is centred after
            // StyleNum resets it to left.
            StyleNum(txtYY, 2, 23, 56); txtYY.TextAlign = HorizontalAlignment.Center;
            StyleNum(txtMM, 58, 23, 40); txtMM.TextAlign = HorizontalAlignment.Center;
            StyleNum(txtDD, 98, 23, 40); txtDD.TextAlign = HorizontalAlignment.Center;

            var btnCal = new Button();
            btnCal.SetBounds(146, 23, 34, 24);
            btnCal.Text = "\U0001F4C5";
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.Cursor = Cursors.Hand;
            btnCal.TabStop = false;
            btnCal.FlatAppearance.BorderSize = 0;
            // SaleReportHelper receives the button and the three date boxes. CurYmd later reads
            // the date only from those boxes.
            btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

            // R2: 2) 매입처 — 3) 매출처
            AddHdr(pnlSearch, "매입처 (매입 처리 할 사업장 구입거래처)", 2, 49, 320);
            // Each name combo is 230 px wide with its code combo beside it. The sales pair repeats
            // the layout 320 px to the right.
            StyleCbo(cboBuyNm, 2, 71, 230);
            StyleCbo(cboBuyCd, 232, 71, 90);

            AddHdr(pnlSearch, "매출처 (매출 처리 할 사업장 매출처)", 322, 49, 320);
            StyleCbo(cboSaleNm, 322, 71, 230);
            StyleCbo(cboSaleCd, 552, 71, 90);

            pnlSearch.Controls.AddRange(new Control[] {
                txtYY, txtMM, txtDD, btnCal,
                cboBuyNm, cboBuyCd, cboSaleNm, cboSaleCd
            });

            // ═══ 그리드 (Line2) — 15컬럼 ═══
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            // Column positions here are the indexes ProSearch writes and SnapshotRows reads.
            // Inserting or reordering a column shifts them.
            dgv.Columns.Add(NewCol("품목코드", 90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",     200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",      80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위",      56, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("구분",      56, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수",      60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("출고단위",  70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수",    80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수",    80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량",    80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가",    90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가",   100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세",    90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계",     110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("과세",      56, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // The group header is applied once now and again after Shown through BeginInvoke,
            // which runs it after the Shown handlers have returned.
            ApplyGridGroupHeader();
            Shown += (s, e) => BeginInvoke(new Action(ApplyGridGroupHeader));

            // Every column is read-only and unsortable, so rows stay in the order the query
            // returned them.
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // ═══ 상태바 ═══
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring   = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 컨트롤 배치 ──
            Controls.Add(dgv);
            // Docking follows the reverse of the add order. The status bar and toolbar dock first,
            // the search panel sits under the toolbar, and the grid fills what remains.
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            // PerformLayout applies the docking once all controls are in place.
            PerformLayout();
        }

        // ── UI 헬퍼 ──
        static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label();
            l.Text = text;
            l.Font = _lblFont;
            l.AutoSize = false;
            l.ForeColor = Color.FromArgb(50, 60, 80);
            l.TextAlign  = System.Drawing.ContentAlignment.MiddleCenter;
            l.BackColor  = Color.FromArgb(214, 219, 227);
            l.BorderStyle = BorderStyle.FixedSingle;
            // Width fits the measured text plus 14 px; height is fixed at 20.
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label();
            l.Text = text;
            l.Font = _lblFont;
            l.AutoSize = false;
            l.ForeColor = Color.FromArgb(50, 60, 80);
            l.TextAlign   = System.Drawing.ContentAlignment.MiddleCenter;
            l.BackColor   = Color.FromArgb(214, 219, 227);
            l.BorderStyle = BorderStyle.FixedSingle;
            // Unlike AddLbl, the caller sets the width, and the height is 22.
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 26);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 26);
            cbo.Font = _tbFont;
            // DropDownList blocks typing, so the combos can only hold the items loaded from WJ030.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        // ── 그리드 2단 헤더: [수량] = 박스 / 낱개 / 총수량 (낱개가·공급가·부가세·합계는 열별 단일 헤더 유지) ──
        private void ApplyGridGroupHeader()
        {
            try
            {
                // Maps header text to column index. With duplicate headers, the first column wins.
                var idx = new Dictionary<string, int>();
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    var key = (c.HeaderText ?? "").Trim();
                    if (!idx.ContainsKey(key))
                        idx[key] = c.Index;
                }

                var groups = new List<(string title, int[] cols)>();
                var subs = new Dictionary<int, string>();

                // Adds a group only when every listed header exists. One missing header drops the
                // whole group without touching subs.
                void Add(string title, (string colKey, string subLabel)[] cols)
                {
                    var indices = new int[cols.Length];
                    for (int i = 0; i < cols.Length; i++)
                        if (!idx.TryGetValue(cols[i].colKey, out indices[i])) return;
                    groups.Add((title, indices));
                    for (int i = 0; i < cols.Length; i++)
                        subs[indices[i]] = cols[i].subLabel;
                }

                // Only the three quantity columns are grouped under one title, with short
                // sub-labels. The price and amount columns keep single headers.
                Add("수량", new[] { ("박스수", "박스"), ("낱개수", "낱개"), ("총수량", "총수량") });

                // GridGroupHeader is attached only when the group was built. Any exception is
                // logged and construction continues.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(dgv, groups, subs);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1207.ApplyGridGroupHeader", ex);
            }
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // Users cannot add, delete or edit rows, so the grid only shows search results.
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

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn();
            c.HeaderText = text;
            c.Width = width;
            var da = DataGridViewContentAlignment.MiddleLeft;
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  da = DataGridViewContentAlignment.MiddleRight;  break;
            }
            c.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = da,
                ForeColor = Color.Black
            };
            return c;
        }

        // ── ToolStrip 버튼 스타일 + 아이콘 ──
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            // AutoSize is off, so every button has the same 100×32 size, with the icon on the left
            // and the text on the right.
            b.AutoSize = false;
            b.Size = new Size(100, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            // A new Bitmap starts transparent, so only the white letter shows against the button's
            // background colour.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        /// <summary>ToolStrip 배경과 동일한 렌더러 → 테두리·그라디언트 제거.</summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// Gradient start, middle, end and border all return the toolbar's background colour. This
        /// removes the gradient and outline the professional renderer would otherwise draw.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
