using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace SylaFen
{
public partial class frmCAR2100Q
{
    private void InitializeComponent_Impl()
    {
        this.tsMain = new ToolStrip();
        this.btnSearch = new ToolStripButton();
        this.btnNew = new ToolStripButton();
        this.btnSave = new ToolStripButton();
        this.btnDelete = new ToolStripButton();
        this.btnTukga = new ToolStripButton();
        this.btnPrint = new ToolStripButton();
        this.btnExcel = new ToolStripButton();
        this.btnSettings = new ToolStripButton();
        this.btnClose = new ToolStripButton();
        this.pnlHdr = new Panel();
        this.txtYY = new TextBox();
        this.txtMM = new TextBox();
        this.txtDD = new TextBox();
        this.cboCust = new ComboBox();
        this.cboCode = new ComboBox();
        this.btnPickCust = new Button();
        this.cboDanGb = new ComboBox();
        this.cboVatGb = new ComboBox();
        this.cboJUNNO = new ComboBox();
        this.cboCENTER = new ComboBox();
        this.cboBuse = new ComboBox();
        this.cboSacd = new ComboBox();
        this.lblCustMg = new Label();
        this.txtHanKum = new TextBox();
        this.txtJpCd = new TextBox();
        this.txtJEPUM = new TextBox();
        this.btnPickJp = new Button();
        this.txtUNIT = new TextBox();
        this.txtJpDanwi = new TextBox();
        this.cboDANWI = new ComboBox();
        this.cboGUBUN = new ComboBox();
        this.txtCnt = new TextBox();
        this.txtBoxQty = new TextBox();
        this.txtEaQty = new TextBox();
        this.txtTotQty = new TextBox();
        this.txtIBGa = new TextBox();
        this.txtBoxGa = new TextBox();
        this.txtEaGa = new TextBox();
        this.txtAMT = new TextBox();
        this.txtVAT = new TextBox();
        this.txtHAP = new TextBox();
        this.txtVatGb = new TextBox();
        this.txtYul = new TextBox();
        this.txtMEMO = new TextBox();
        this.btnAdd = new Button();
        this.dgv = new DataGridView();
        pnlBot = new Panel();
        this.txtIbAmt = new TextBox();
        this.txtIbVat = new TextBox();
        this.txtIbHap = new TextBox();
        this.txtCash = new TextBox();
        this.txtCard = new TextBox();
        this.txtBank = new TextBox();
        this.txtHAL = new TextBox();
        this.btnSugum = new Button();
        stBar = new StatusStrip();
        this.lblStatus = new ToolStripStatusLabel();
        this.SuspendLayout();
        this.Text = "견적등록(차량)";
        this.Tag = "FRMCAR2100";
        this.BackColor = Color.FromArgb(240, 242, 248);
        this.AutoScaleMode = AutoScaleMode.None;
        this.MinimumSize = new Size(1180, 620);
        this.KeyPreview = true;
        this.Size = new Size(1320, 720);

        this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
        this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
        this.tsMain.ImageScalingSize = new Size(20, 20);
        this.tsMain.Renderer = new DarkRenderer();
        SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(this.btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60));
        SetTsBtn(this.btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
        SetTsBtn(this.btnDelete, "삭제", Ic("D"), Color.FromArgb(190, 30, 30));
        SetTsBtn(this.btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(this.btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(this.btnSettings, "설정", Ic("I"), Color.FromArgb(90, 100, 110));
        SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        this.tsMain.Items.AddRange(new ToolStripItem[] { this.btnSearch, this.btnNew, this.btnSave, this.btnDelete, new ToolStripSeparator(), this.btnPrint, this.btnExcel, new ToolStripSeparator(), this.btnSettings, this.btnClose });

        this.pnlHdr.Dock = DockStyle.Top;
        this.pnlHdr.Height = 48;
        this.pnlHdr.BackColor = Color.FromArgb(228, 232, 242);
        AddHdr(this.pnlHdr, "견적일", 2, 1, 152);
        StyleNum(this.txtYY, 2, 23, 48);
        StyleNum(this.txtMM, 50, 23, 34);
        StyleNum(this.txtDD, 84, 23, 34);
        this.txtYY.TextAlign = HorizontalAlignment.Center;
        this.txtMM.TextAlign = HorizontalAlignment.Center;
        this.txtDD.TextAlign = HorizontalAlignment.Center;

        Button btnCal = new Button();
        btnCal.SetBounds(120, 23, 34, 24);
        btnCal.Text = "📅";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.Cursor = Cursors.Hand;
        btnCal.TabStop = false;
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, this.txtYY, this.txtMM, this.txtDD);
        this.pnlHdr.Controls.Add(btnCal);

        AddHdr(this.pnlHdr, "견적처", 154, 1, 284);
        StyleCboEdit(this.cboCust, 154, 23, 160);
        StyleCboEdit(this.cboCode, 314, 23, 74);

        Button btnList = new Button();
        btnList.SetBounds(388, 23, 50, 24);
        btnList.Text = "목록";
        btnList.FlatStyle = FlatStyle.Flat;
        btnList.BackColor = Color.FromArgb(80, 100, 140);
        btnList.ForeColor = Color.White;
        btnList.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnList.FlatAppearance.BorderSize = 0;
        btnList.TabStop = false;
        btnList.Click += new EventHandler(btnQuoteList_Click);
        this.pnlHdr.Controls.Add(btnList);

        this.btnPickCust.SetBounds(0, 0, 0, 0);
        this.btnPickCust.Text = "🔍";
        this.btnPickCust.FlatStyle = FlatStyle.Flat;

        AddHdr(this.pnlHdr, "단가", 438, 1, 56);
        StyleCbo(this.cboDanGb, 438, 23, 56);
        AddHdr(this.pnlHdr, "과세구분", 494, 1, 80);
        StyleCbo(this.cboVatGb, 494, 23, 80);
        this.cboVatGb.Items.AddRange(new object[] { "과세", "면세", "별도" });
        this.cboVatGb.SelectedIndex = 0;
        this.cboVatGb.SelectedIndexChanged += new EventHandler(CboVatGb_Changed);
        this.pnlHdr.Controls.Add(this.cboVatGb);
        AddHdr(this.pnlHdr, "전표", 574, 1, 70);
        StyleCboEdit(this.cboJUNNO, 574, 23, 70);

        _btnTukgaSide = new Button();
        Button btnTukgaSide = _btnTukgaSide;
        btnTukgaSide.SetBounds(648, 23, 96, 24);
        btnTukgaSide.Text = "특단가저장";
        btnTukgaSide.FlatStyle = FlatStyle.Flat;
        btnTukgaSide.BackColor = Color.FromArgb(120, 60, 140);
        btnTukgaSide.ForeColor = Color.White;
        btnTukgaSide.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnTukgaSide.FlatAppearance.BorderSize = 0;
        btnTukgaSide.TabStop = false;
        btnTukgaSide.Click += new EventHandler(btnTukga_Click);
        this.pnlHdr.Controls.Add(btnTukgaSide);

        _btnMaechulSide = new Button();
        Button btnMaechulSide = _btnMaechulSide;
        btnMaechulSide.SetBounds(748, 23, 104, 24);
        btnMaechulSide.Text = "매출품목저장";
        btnMaechulSide.FlatStyle = FlatStyle.Flat;
        btnMaechulSide.BackColor = Color.FromArgb(40, 110, 90);
        btnMaechulSide.ForeColor = Color.White;
        btnMaechulSide.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnMaechulSide.FlatAppearance.BorderSize = 0;
        btnMaechulSide.TabStop = false;
        btnMaechulSide.Click += new EventHandler(btnMaechul_Click);
        this.pnlHdr.Controls.Add(btnMaechulSide);

        Label lblCenter = AddHdr(this.pnlHdr, "센터", 610, 1, 140);
        StyleCbo(this.cboCENTER, 610, 23, 140);
        Label lblBuse = AddHdr(this.pnlHdr, "영업부서", 8, 49, 140);
        StyleCbo(this.cboBuse, 8, 71, 140);
        Label lblSacd = AddHdr(this.pnlHdr, "사원", 148, 49, 140);
        StyleCbo(this.cboSacd, 148, 71, 140);
        Label lblGubun = AddHdr(this.pnlHdr, "구분", 288, 49, 100);
        this.lblCustMg.SetBounds(288, 71, 100, 24);
        this.lblCustMg.Font = _lblFont;
        this.lblCustMg.ForeColor = Color.FromArgb(160, 40, 40);
        Label lblHanKum = AddHdr(this.pnlHdr, "한도", 388, 49, 130);
        StyleMoney(this.txtHanKum, 388, 71, 130);
        this.txtHanKum.ReadOnly = true;
        this.txtHanKum.BackColor = Color.FromArgb(238, 240, 246);
        this.pnlHdr.Controls.AddRange(new Control[] { this.txtYY, this.txtMM, this.txtDD, this.cboCode, this.cboCust, this.btnPickCust, this.cboDanGb, this.cboJUNNO, this.cboCENTER, this.cboBuse, this.cboSacd, this.lblCustMg, this.txtHanKum });
        foreach (Control hidden in new Control[] { lblCenter, this.cboCENTER, lblBuse, this.cboBuse, lblSacd, this.cboSacd, lblGubun, this.lblCustMg, lblHanKum, this.txtHanKum })
        {
            hidden.Visible = false;
        }

        Panel pnlEntry = new Panel { Dock = DockStyle.Top, Height = 48, BackColor = Color.FromArgb(236, 240, 248) };
        _hdJEPUM = AddEntryHdr(pnlEntry, "품명", 2, 1, 200);
        Label lblJEPUM = _hdJEPUM;
        StyleTb(this.txtJEPUM, 2, 23, 200);
        Label lblUNIT = AddEntryHdr(pnlEntry, "규격", 282, 1, 90);
        StyleTb(this.txtUNIT, 282, 23, 90);
        Label lblDANWI = AddEntryHdr(pnlEntry, "단위", 292, 1, 60);
        StyleCbo(this.cboDANWI, 292, 23, 60);
        Label lblCnt = AddEntryHdr(pnlEntry, "입수", 352, 1, 46);
        StyleNum(this.txtCnt, 352, 23, 46);
        Label lblBoxQty = AddEntryHdr(pnlEntry, "박스수", 398, 1, 56);
        StyleNum(this.txtBoxQty, 398, 23, 56);
        Label lblEaQty = AddEntryHdr(pnlEntry, "낱개수", 454, 1, 56);
        StyleNum(this.txtEaQty, 454, 23, 56);
        Label lblTotQty = AddEntryHdr(pnlEntry, "총수량", 510, 1, 60);
        StyleNum(this.txtTotQty, 510, 23, 60);
        Label lblBoxGa = AddEntryHdr(pnlEntry, "박스가", 570, 1, 76);
        StyleMoney(this.txtBoxGa, 570, 23, 76);
        this.txtBoxGa.BackColor = Color.FromArgb(214, 244, 214);
        Label lblEaGa = AddEntryHdr(pnlEntry, "낱개가", 646, 1, 76);
        StyleMoney(this.txtEaGa, 646, 23, 76);
        this.txtEaGa.BackColor = Color.FromArgb(214, 244, 214);
        Label lblYul = AddEntryHdr(pnlEntry, "이익율", 722, 1, 56);
        Label lblAMT = AddEntryHdr(pnlEntry, "공급가", 722, 1, 90);
        StyleMoney(this.txtAMT, 722, 23, 90);
        Label lblVAT = AddEntryHdr(pnlEntry, "부가세", 812, 1, 80);
        StyleMoney(this.txtVAT, 812, 23, 80);
        Label lblHAP = AddEntryHdr(pnlEntry, "금액", 892, 1, 90);
        StyleMoney(this.txtHAP, 892, 23, 90);
        Label lblVatGb = AddEntryHdr(pnlEntry, "과세", 982, 1, 50);
        StyleTb(this.txtVatGb, 982, 23, 50);

        _itemSlots.Clear();
        _itemSlots.Add(new LayoutSlot(lblJEPUM, this.txtJEPUM, 200, 3f));
        _itemSlots.Add(new LayoutSlot(null, this.txtJpCd, 80, 0f));
        _itemSlots.Add(new LayoutSlot(lblUNIT, this.txtUNIT, 90, 1f));
        _itemSlots.Add(new LayoutSlot(lblDANWI, this.cboDANWI, 60, 0f));
        _itemSlots.Add(new LayoutSlot(lblCnt, this.txtCnt, 46, 0f));
        _itemSlots.Add(new LayoutSlot(lblBoxQty, this.txtBoxQty, 56, 0f));
        _itemSlots.Add(new LayoutSlot(lblEaQty, this.txtEaQty, 56, 0f));
        _itemSlots.Add(new LayoutSlot(lblTotQty, this.txtTotQty, 60, 0f));
        _itemSlots.Add(new LayoutSlot(lblBoxGa, this.txtBoxGa, 76, 1f));
        _itemSlots.Add(new LayoutSlot(lblEaGa, this.txtEaGa, 76, 1f));
        _itemSlots.Add(new LayoutSlot(lblYul, this.txtYul, 56, 0f));
        _itemSlots.Add(new LayoutSlot(lblAMT, this.txtAMT, 90, 1f));
        _itemSlots.Add(new LayoutSlot(lblVAT, this.txtVAT, 80, 1f));
        _itemSlots.Add(new LayoutSlot(lblHAP, this.txtHAP, 90, 1f));
        _itemSlots.Add(new LayoutSlot(lblVatGb, this.txtVatGb, 50, 0f));

        StyleTb(this.txtJpCd, 202, 23, 80);
        this.txtJpCd.ReadOnly = true;
        this.txtJpCd.TabStop = false;
        this.txtJpCd.BackColor = Color.FromArgb(240, 240, 240);
        this.btnPickJp.SetBounds(254, 23, 26, 24);
        this.btnPickJp.Text = "🔍";
        this.btnPickJp.FlatStyle = FlatStyle.Flat;
        StyleCbo(this.cboGUBUN, 442, 23, 64);
        StyleMoney(this.txtIBGa, 746, 23, 70);
        this.txtIBGa.ReadOnly = true;
        this.txtIBGa.BackColor = Color.FromArgb(238, 240, 246);
        StyleNum(this.txtYul, 722, 23, 56);
        this.txtYul.ReadOnly = true;
        this.txtYul.TabStop = false;
        this.txtYul.BackColor = Color.FromArgb(238, 240, 246);
        StyleTb(this.txtMEMO, 1056, 23, 120);
        this.txtJpDanwi.Visible = false;
        this.btnAdd.SetBounds(1180, 23, 28, 24);
        this.btnAdd.Text = "+";
        this.btnAdd.FlatStyle = FlatStyle.Flat;
        this.btnAdd.Font = new Font("굴림", 12f, FontStyle.Bold);
        pnlEntry.Controls.AddRange(new Control[] { this.txtJEPUM, this.txtJpCd, this.btnPickJp, this.txtUNIT, this.cboDANWI, this.cboGUBUN, this.txtCnt, this.txtBoxQty, this.txtEaQty, this.txtTotQty, this.txtIBGa, this.txtBoxGa, this.txtEaGa, this.txtAMT, this.txtVAT, this.txtHAP, this.txtVatGb, this.txtYul, this.txtMEMO, this.txtJpDanwi, this.btnAdd });
        foreach (Control hidden in new Control[] { this.btnPickJp, this.cboGUBUN, this.txtIBGa, this.txtMEMO, this.txtJpDanwi, this.btnAdd })
        {
            hidden.Visible = false;
        }

        ConfigGrid(this.dgv, 23);
        this.dgv.Dock = DockStyle.Fill;

        DataGridViewColumn col1 = NewCol("품번", 80, ContentAlignment.MiddleLeft);
        DataGridViewColumn col2 = NewCol("바코드", 90, ContentAlignment.MiddleLeft);
        DataGridViewColumn col3 = NewCol("품명", 200, ContentAlignment.MiddleLeft);
        DataGridViewColumn col4 = NewCol("규격", 90, ContentAlignment.MiddleLeft);
        DataGridViewColumn col5 = NewCol("단위", 50, ContentAlignment.MiddleCenter);
        DataGridViewColumn col6 = NewCol("구분", 50, ContentAlignment.MiddleCenter);
        DataGridViewColumn col7 = NewCol("관리단위", 90, ContentAlignment.MiddleCenter);
        DataGridViewColumn col8 = NewCol("입수", 50, ContentAlignment.MiddleRight);
        DataGridViewColumn col9 = NewCol("박스수", 60, ContentAlignment.MiddleRight);
        DataGridViewColumn col10 = NewCol("낱개수", 60, ContentAlignment.MiddleRight);
        DataGridViewColumn col11 = NewCol("총수량", 70, ContentAlignment.MiddleRight);
        DataGridViewColumn col12 = NewCol("낱개가", 80, ContentAlignment.MiddleRight);
        DataGridViewColumn col13 = NewCol("공급가", 100, ContentAlignment.MiddleRight);
        DataGridViewColumn col14 = NewCol("부가세", 90, ContentAlignment.MiddleRight);
        DataGridViewColumn col15 = NewCol("금액", 110, ContentAlignment.MiddleRight);
        DataGridViewColumn col16 = NewCol("과세", 50, ContentAlignment.MiddleCenter);
        DataGridViewColumn col17 = NewCol("참고사항", 140, ContentAlignment.MiddleLeft);
        DataGridViewColumn col18 = NewCol("박스가", 80, ContentAlignment.MiddleRight);

        this.dgv.Columns.AddRange(col1, col2, col3, col4, col5, col6, col7, col8, col9, col10, col11, col12, col13, col14, col15, col16, col17, col18);

        this.dgv.Columns[G_BAR].Visible = false;
        this.dgv.Columns[G_JPDW].Visible = false;
        this.dgv.Columns[G_GUBUN].Visible = false;
        this.dgv.Columns[G_VATGB].Visible = false;
        this.dgv.Columns[G_MEMO].Visible = false;

        this.dgv.Columns[G_BOXGA].DisplayIndex = G_DANGA;
        this.dgv.DefaultCellStyle.ForeColor = Color.Black;

        foreach (DataGridViewColumn column in this.dgv.Columns)
        {
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.ReadOnly = true;
        }

        pnlBot.Dock = DockStyle.Bottom;
        pnlBot.Height = 40;
        pnlBot.BackColor = Color.FromArgb(226, 232, 244);

        AddLbl(pnlBot, "공급가", 12, 10);
        StyleSum(this.txtIbAmt, 68, 8, 110);
        AddLbl(pnlBot, "부가세", 192, 10);
        StyleSum(this.txtIbVat, 248, 8, 100);
        AddLbl(pnlBot, "합계", 362, 10);
        StyleSum(this.txtIbHap, 405, 8, 120);

        AddLbl(pnlBot, "현금", 539, 10);
        StyleMoney(this.txtCash, 582, 8, 90);
        this.txtCash.BackColor = Color.FromArgb(255, 255, 205);

        AddLbl(pnlBot, "카드", 686, 10);
        StyleMoney(this.txtCard, 729, 8, 90);
        this.txtCard.BackColor = Color.FromArgb(255, 255, 205);

        AddLbl(pnlBot, "은행", 833, 10);
        StyleMoney(this.txtBank, 876, 8, 90);
        this.txtBank.BackColor = Color.FromArgb(255, 255, 205);

        AddLbl(pnlBot, "할인", 980, 10);
        StyleMoney(this.txtHAL, 1023, 8, 90);
        this.txtHAL.BackColor = Color.FromArgb(255, 255, 205);

        this.btnSugum.SetBounds(1064, 7, 90, 26);
        this.btnSugum.Text = "수금저장";
        this.btnSugum.FlatStyle = FlatStyle.Flat;
        this.btnSugum.Font = new Font("굴림", 9f, FontStyle.Bold);
        this.btnSugum.BackColor = Color.FromArgb(0, 120, 110);
        this.btnSugum.ForeColor = Color.White;

        pnlBot.Controls.AddRange(new Control[] { this.txtIbAmt, this.txtIbVat, this.txtIbHap, this.txtCash, this.txtCard, this.txtBank, this.txtHAL, this.btnSugum });
        pnlBot.Visible = false;

        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        this.lblStatus.ForeColor = Color.White;
        this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        this.lblStatus.AutoSize = true;
        this.lblStatus.Spring = true;
        this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(this.lblStatus);
        
        base.Controls.Add(this.dgv);
        base.Controls.Add(pnlEntry);
        base.Controls.Add(this.pnlHdr);
        base.Controls.Add(pnlBot);
        base.Controls.Add(this.tsMain);
        base.Controls.Add(stBar);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        Label label = new Label();
        label.Text = text;
        label.Font = _lblFont;
        label.AutoSize = false;
        label.ForeColor = Color.FromArgb(50, 60, 80);
        label.TextAlign = ContentAlignment.MiddleCenter;
        label.BackColor = Color.FromArgb(214, 219, 227);
        label.BorderStyle = BorderStyle.FixedSingle;
        label.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(label);
    }

    private Label AddHdr(Control parent, string text, int x, int y, int w)
    {
        Label label = new Label();
        label.Text = text;
        label.Font = _lblFont;
        label.AutoSize = false;
        label.ForeColor = Color.FromArgb(50, 60, 80);
        label.TextAlign = ContentAlignment.MiddleCenter;
        label.BackColor = Color.FromArgb(214, 219, 227);
        label.BorderStyle = BorderStyle.FixedSingle;
        label.SetBounds(x, y, w, 22);
        parent.Controls.Add(label);
        return label;
    }

    private Label AddEntryHdr(Control parent, string text, int x, int y, int w)
    {
        Label label = new Label();
        label.Text = text;
        label.Font = _lblFont;
        label.AutoSize = false;
        label.ForeColor = Color.FromArgb(50, 60, 80);
        label.TextAlign = ContentAlignment.MiddleCenter;
        label.BackColor = Color.FromArgb(214, 219, 227);
        label.BorderStyle = BorderStyle.FixedSingle;
        label.SetBounds(x, y, w, 22);
        parent.Controls.Add(label);
        return label;
    }

    private static void StyleTb(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = frmCAR2100Q._tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = frmCAR2100Q._tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }
}
}
