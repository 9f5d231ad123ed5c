using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>상품이익집계표(차량) — 차량 매출의 상품별 이익.</summary>
public partial class frmCARPRO004 : Form
{
    private ToolStrip tsMain;
    private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
    private Panel pnlSearch;
    private TextBox txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD;
    private TextBox txtJpNm, txtJpCd;
    private DataGridView dgv, dgvHap;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();

        // 기간 — CarYmdBox 의 입력칸을 pnlSearch 호환 이름으로 alias
        txtStYY = dtpSt.YY; txtStMM = dtpSt.MM; txtStDD = dtpSt.DD;
        txtEdYY = dtpEd.YY; txtEdMM = dtpEd.MM; txtEdDD = dtpEd.DD;
        txtJpNm = new TextBox { Name = "txtJpNm" };
        txtJpCd = new TextBox { Name = "txtJpCd" };
        dgv = new DataGridView { Name = "dgv" };
        dgvHap = new DataGridView { Name = "dgvHap" };
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // Form
        Text = "상품이익집계표(차량)";
        Tag = TAG_ID;
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        ImeMode = ImeMode.Hangul;
        MinimumSize = new Size(1300, 720);
        KeyPreview = true;
        Size = new Size(1400, 820);

        // events
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        foreach (var t in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD }) { t.KeyDown += ymd_KeyDown; t.Enter += txt_Enter; }
        txtJpNm.KeyDown += txtJpNm_KeyDown;
        txtJpNm.TextChanged += txtJpNm_TextChanged;
        txtJpNm.Enter += txt_Enter;

        // 아이콘 툴바 —
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20,20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,  "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,  "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose,  "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose
        });

        // ── 단일행 검색조건 (높이 48) ──
        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, dtpSt.Pick, dtpEd.Pick);
        SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 328, 1, 23,
            txtJpNm, txtJpCd, null, 200, 60, false);
        txtJpCd.ReadOnly = true; txtJpCd.TabStop = false; txtJpCd.BackColor = Color.FromArgb(238, 240, 246);
        CarYmdBox.KeepLook(this, pnlSearch);

        // ── 합계용 그리드 dgvHap (dgv 상단, h=60) ──
        ConfigGrid(dgvHap, 30);
        dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
        dgvHap.Columns.Add(NewCol("공급가", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("부가세", 120, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("매출", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("원가", 140, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익", 130, ContentAlignment.MiddleRight));
        dgvHap.Columns.Add(NewCol("이익율", 80, ContentAlignment.MiddleRight));
        dgvHap.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 상품이익 그리드 ──
        ConfigGrid(dgv, 28);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량", 70, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("원가", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율", 70, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

        // status
        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // controls — Fill 먼저, 이어서 Top 순서로 추가
        Controls.Add(dgv);
        Controls.Add(dgvHap);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);


        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>그룹 헤더: 박스수·낱개수(·총수량) → [수량], 박스가·낱개가 → [단가].</summary>
    private static void ApplyGridGroupHeader(DataGridView g)
    {
        try
        {
            int iBx = -1, iPc = -1, iTot = -1, iBaPrice = -1, iPaPrice = -1;
            foreach (DataGridViewColumn c in g.Columns)
            {
                switch ((c.HeaderText ?? "").Trim())
                {
                    case "박스수": iBx = c.Index; break;
                    case "낱개수": iPc = c.Index; break;
                    case "총수량": case "수량": iTot = c.Index; break;
                    case "박스가": iBaPrice = c.Index; break;
                    case "낱개가": iPaPrice = c.Index; break;
                }
            }
            var spans = new System.Collections.Generic.List<(string text, int[] cols)>();
            var labels = new System.Collections.Generic.Dictionary<int, string>();
            if (iBx >= 0 && iPc == iBx + 1)
            {
                bool hasTot = iTot == iPc + 1;
                spans.Add(("수량", hasTot ? new[] { iBx, iPc, iTot } : new[] { iBx, iPc }));
                labels[iBx] = "박스"; labels[iPc] = "낱개";
                if (hasTot) labels[iTot] = "총수량";
            }
            if (iBaPrice >= 0 && iPaPrice == iBaPrice + 1)
            {
                spans.Add(("단가", new[] { iBaPrice, iPaPrice }));
                labels[iBaPrice] = "박스"; labels[iPaPrice] = "낱개";
            }
            if (spans.Count > 0) GridGroupHeader.Attach(g, spans, labels);
            else GridGroupHeader.Detach(g);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARPRO004.ApplyGridGroupHeader", ex); }
    }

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
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
    {
        var alignment = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: alignment = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: alignment = DataGridViewContentAlignment.MiddleRight; break;
        }
        var ds = new DataGridViewCellStyle { Alignment = alignment, ForeColor = Color.Black };
        if (isLabel) { ds.BackColor = Color.FromArgb(230, 235, 248); ds.Font = new Font("굴림", 10, FontStyle.Bold); }

        var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = ds };

        return c;
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    // 툴바 아이콘(글자 한 자)
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }
}
