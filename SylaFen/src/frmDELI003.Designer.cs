using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

// 폼 디자이너 — 폼 Size 1480x800.
public partial class frmDELI003
{
    private static readonly Font _lblFont  = new Font("굴림", 9f, FontStyle.Bold);

    private System.ComponentModel.IContainer components;

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent() { }

    private void InitializeComponent_Impl()
    {
        // ── 컨트롤 생성 ───────────────────────────────────────────────────────
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();

        pnlSearch = new Panel();
        txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
        txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
        btnStPick = new Button();
        btnEdPick = new Button();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        cboCar  = new ComboBox(); cboBuse = new ComboBox(); cboDS = new ComboBox();
        cboJS   = new ComboBox(); cboVat  = new ComboBox();

        dgv    = new DataGridView();
        stBar  = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // ── Form ─────────────────────────────────────────────────────────────
        Text = "배송부서일자별원장";
        Tag  = "FRMDELI003";
        BackColor     = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize   = new Size(1300, 700);
        KeyPreview    = true;
        Size = new Size(1480, 800);

        // ── ToolStrip ─────────────────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer  = new DarkRenderer();

        SetTsBtn(btnSearch,     "조회(F6)",  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",  Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose,      "종료(ESC)", Color.FromArgb(180, 60, 60));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(), btnClose });

        // ── 검색 패널 (Height=48) ──
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

        // 매출처 — 상호 너비 200
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

        cboCar.DropDownStyle  = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 588, 1, 23, cboCar, 134);
        cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 722, 1, 23, cboBuse, 134);
        cboDS.DropDownStyle   = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "대분류", 856, 1, 23, cboDS, 134);
        cboJS.DropDownStyle   = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "중분류", 990, 1, 23, cboJS, 134);
        cboVat.DropDownStyle  = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 1124, 1, 23, cboVat, 70);

        // ── DataGridView ──
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;

        // 컬럼 구성
        dgv.Columns.Add(NewCol("일자",       90, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("코드",       70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호",      220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전표",       80, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("순번",       45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번",       90, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품명",      200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",       80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",       55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("수량",       70, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단가",       85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가",    100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세",     90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("합계",      110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분",       55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세",       55, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항",  160, ContentAlignment.MiddleLeft));

        // 전표번호/순번/품번은 숨김
        dgv.Columns[3].Visible = false;
        dgv.Columns[4].Visible = false;
        dgv.Columns[5].Visible = false;
        dgv.DefaultCellStyle.ForeColor = Color.Black;

        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        // ── StatusStrip ───────────────────────────────────────────────────────
        stBar.BackColor   = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;

        lblStatus.ForeColor  = Color.White;
        lblStatus.Font       = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize   = true;
        lblStatus.Spring     = true;
        lblStatus.TextAlign  = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── Controls 추가 ─────────────────────────────────────────────────────
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 날짜 입력 포맷 (매출기간 YYYYMMDD)
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── 헬퍼 ─────────────────────────────────────────────────────────────────
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(40, 60, 100), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = new Font("굴림", 10f, FontStyle.Bold);
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor                = Color.White;
        g.BorderStyle                    = BorderStyle.None;
        g.RowHeadersVisible              = false;
        g.AllowUserToAddRows             = false;
        g.AllowUserToDeleteRows          = false;
        g.SelectionMode                  = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect                    = false;
        g.ReadOnly                       = true;
        g.Font                           = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor                      = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode            = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles      = false;
        g.ColumnHeadersHeight            = 28;
        g.RowTemplate.Height             = 24;

        var hStyle = g.ColumnHeadersDefaultCellStyle;
        hStyle.BackColor  = Color.FromArgb(51, 68, 100);
        hStyle.ForeColor  = Color.White;
        hStyle.Font       = AppFontManager.GridRowFont(FontStyle.Bold);
        hStyle.Alignment  = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var style = new DataGridViewCellStyle {
            Alignment = align switch {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                _                             => DataGridViewContentAlignment.MiddleLeft },
            ForeColor = Color.Black };
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text        = txt;
        btn.AutoSize    = false;
        btn.Size        = new Size(110, 36);
        btn.Font        = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor   = Color.White;
        btn.BackColor   = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }
}
