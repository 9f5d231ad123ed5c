using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN2100 : Form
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

        this.pnlBot = new Panel();
        this.txtIbAmt = new TextBox();
        this.txtIbVat = new TextBox();
        this.txtIbHap = new TextBox();
        this.txtCash = new TextBox();
        this.txtCard = new TextBox();
        this.txtBank = new TextBox();
        this.txtHAL = new TextBox();
        this.btnSugum = new Button();

        this.stBar = new StatusStrip();
        this.lblStatus = new ToolStripStatusLabel();

        SuspendLayout();

        // 배경 스타일
        BackColor = Color.FromArgb(240, 242, 248);
        Text = "견적등록"; Tag = "FRMDN2100";
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1180, 620);
        KeyPreview = true; Size = new Size(1320, 720);

        // ====== toolbar 아이콘 버튼 ======
        tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60));
        SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
        SetTsBtn(btnDelete, "삭제", Ic("D"), Color.FromArgb(190, 30, 30));
        SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정", Ic("I"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, btnNew, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose
        });

        // ====== 상단 헤더 pnlHdr ======
        pnlHdr.Dock = DockStyle.Top; pnlHdr.Height = 48;
        pnlHdr.BackColor = Color.FromArgb(228, 232, 242);

        // ① 견적일 YY MM DD
        AddHdr(pnlHdr, "견적일", 2, 1, 152);
        StyleNum(txtYY, 2, 23, 48); StyleNum(txtMM, 50, 23, 34); StyleNum(txtDD, 84, 23, 34);
        txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;

        // 캘린더 버튼
        Button _btnCal = new()
        {
            Location = new Point(120, 23),
            Size = new Size(34, 24),
            Text = "📅",
            FlatStyle = FlatStyle.Flat,
            BackColor = Color.FromArgb(60, 80, 120),
            ForeColor = Color.White,
            Font = new Font("Segoe UI Symbol", 10f),
            Cursor = Cursors.Hand,
            TabStop = false
        };
        _btnCal.FlatAppearance.BorderSize = 0;
        _btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(_btnCal, txtYY, txtMM, txtDD);
        pnlHdr.Controls.Add(_btnCal);

        // ② 견적처
        AddHdr(pnlHdr, "견적처", 154, 1, 284);
        StyleCboEdit(cboCust, 154, 23, 160);
        StyleCboEdit(cboCode, 314, 23, 74);

        // 목록 버튼
        Button _btnQuoteList = new()
        {
            Location = new Point(388, 23),
            Size = new Size(50, 24),
            Text = "목록",
            FlatStyle = FlatStyle.Flat,
            BackColor = Color.FromArgb(80, 100, 140),
            ForeColor = Color.White,
            Font = new Font("굴림", 9f, FontStyle.Bold),
            TabStop = false
        };
        _btnQuoteList.FlatAppearance.BorderSize = 0;
        _btnQuoteList.Click += this.btnQuoteList_Click;
        pnlHdr.Controls.Add(_btnQuoteList);

        // 견적처 검색 버튼 (크기 0으로 숨김)
        btnPickCust.SetBounds(0, 0, 0, 0);
        btnPickCust.Text = "🔍";
        btnPickCust.FlatStyle = FlatStyle.Flat;

        AddHdr(pnlHdr, "단가", 438, 1, 56);
        StyleCbo(cboDanGb, 438, 23, 56);

        AddHdr(pnlHdr, "과세구분", 494, 1, 80);
        StyleCbo(cboVatGb, 494, 23, 80); cboVatGb.Items.AddRange(new object[] { "과세", "면세", "별도" });
        cboVatGb.SelectedIndex = 0;
        cboVatGb.SelectedIndexChanged += CboVatGb_Changed;
        pnlHdr.Controls.Add(cboVatGb);

        // ③ 전표 콤보
        AddHdr(pnlHdr, "전표", 574, 1, 70);
        StyleCboEdit(cboJUNNO, 574, 23, 70);

        // 특단가/매출품목 저장 버튼
        _btnTukgaSide = new Button();
        _btnTukgaSide.SetBounds(648, 23, 96, 24);
        _btnTukgaSide.Text = "특단가저장";
        _btnTukgaSide.FlatStyle = FlatStyle.Flat;
        _btnTukgaSide.BackColor = Color.FromArgb(120, 60, 140);
        _btnTukgaSide.ForeColor = Color.White;
        _btnTukgaSide.Font = new Font("굴림", 9f, FontStyle.Bold);
        _btnTukgaSide.FlatAppearance.BorderSize = 0;
        _btnTukgaSide.TabStop = false;
        _btnTukgaSide.Click += this.btnTukga_Click;
        pnlHdr.Controls.Add(_btnTukgaSide);

        _btnMaechulSide = new Button();
        _btnMaechulSide.SetBounds(748, 23, 104, 24);
        _btnMaechulSide.Text = "매출품목저장";
        _btnMaechulSide.FlatStyle = FlatStyle.Flat;
        _btnMaechulSide.BackColor = Color.FromArgb(40, 110, 90);
        _btnMaechulSide.ForeColor = Color.White;
        _btnMaechulSide.Font = new Font("굴림", 9f, FontStyle.Bold);
        _btnMaechulSide.FlatAppearance.BorderSize = 0;
        _btnMaechulSide.TabStop = false;
        _btnMaechulSide.Click += this.btnMaechul_Click;
        pnlHdr.Controls.Add(_btnMaechulSide);

        var lbl = AddHdr(pnlHdr, "센터", 610, 1, 140);
        StyleCbo(cboCENTER, 610, 23, 140);
        var lbl4 = AddHdr(pnlHdr, "영업부서", 8, 49, 140);
        StyleCbo(cboBuse, 8, 71, 140);
        var lbl5 = AddHdr(pnlHdr, "사원", 148, 49, 140);
        StyleCbo(cboSacd, 148, 71, 140);
        var lbl6 = AddHdr(pnlHdr, "구분", 288, 49, 100);
        lblCustMg.SetBounds(288, 71, 100, 24);
        lblCustMg.Font = _lblFont;
        lblCustMg.ForeColor = Color.FromArgb(160, 40, 40);
        var lbl7 = AddHdr(pnlHdr, "한도", 388, 49, 130);
        StyleMoney(txtHanKum, 388, 71, 130);
        txtHanKum.ReadOnly = true;
        txtHanKum.BackColor = Color.FromArgb(238, 240, 246);
        pnlHdr.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, cboCode, cboCust, btnPickCust, cboDanGb, cboJUNNO, cboCENTER, cboBuse, cboSacd, lblCustMg, txtHanKum });

        // 센터/영업부서/사원/구분/한도 숨김
        foreach (var s in new Control[] { lbl, cboCENTER, lbl4, cboBuse, lbl5, cboSacd, lbl6, lblCustMg, lbl7, txtHanKum })
            s.Visible = false;

        // ====== 품목 입력 pnlEntry1 ======
        var pnlE1 = new Panel
        {
            Dock = DockStyle.Top,
            Height = 48,
            BackColor = Color.FromArgb(236, 240, 248),
        };
        _hdJEPUM = AddEntryHdr(pnlE1, "품명", 2, 1, 200); var h2 = _hdJEPUM;
        StyleTb(txtJEPUM, 2, 23, 200);
        var h4 = AddEntryHdr(pnlE1, "규격", 282, 1, 90); StyleTb(txtUNIT, 282, 23, 90);
        var h5 = AddEntryHdr(pnlE1, "단위", 292, 1, 60); StyleCbo(cboDANWI, 292, 23, 60);
        var h6 = AddEntryHdr(pnlE1, "입수", 352, 1, 46); StyleNum(txtCnt, 352, 23, 46);
        var h7 = AddEntryHdr(pnlE1, "박스수", 398, 1, 56); StyleNum(txtBoxQty, 398, 23, 56);
        var h8 = AddEntryHdr(pnlE1, "낱개수", 454, 1, 56); StyleNum(txtEaQty, 454, 23, 56);
        var h9 = AddEntryHdr(pnlE1, "총수량", 510, 1, 60); StyleNum(txtTotQty, 510, 23, 60);
        var h10 = AddEntryHdr(pnlE1, "박스가", 570, 1, 76); StyleMoney(txtBoxGa, 570, 23, 76);
        txtBoxGa.BackColor = Color.FromArgb(214, 244, 214);   // 연두 클로버 배경
        var h11 = AddEntryHdr(pnlE1, "낱개가", 646, 1, 76); StyleMoney(txtEaGa, 646, 23, 76);
        txtEaGa.BackColor = Color.FromArgb(214, 244, 214);    // 연두 클로버 배경
        var h13 = AddEntryHdr(pnlE1, "이익율", 722, 1, 56);
        var h14 = AddEntryHdr(pnlE1, "공급가", 722, 1, 90); StyleMoney(txtAMT, 722, 23, 90);
        var h15 = AddEntryHdr(pnlE1, "부가세", 812, 1, 80); StyleMoney(txtVAT, 812, 23, 80);
        var h16 = AddEntryHdr(pnlE1, "금액", 892, 1, 90); StyleMoney(txtHAP, 892, 23, 90);
        var h17 = AddEntryHdr(pnlE1, "과세", 982, 1, 50); StyleTb(txtVatGb, 982, 23, 50);

        // ★ 아이템 슬롯 초기화
        _itemSlots.Clear();
        _itemSlots.Add(new LayoutSlot(h2, txtJEPUM, 200, 3f)); // 품명 (넓은폭 + 신축)
        _itemSlots.Add(new LayoutSlot(null, txtJpCd, 80, 0f)); // 품번(숨김)
        _itemSlots.Add(new LayoutSlot(h4, txtUNIT, 90, 1f)); // 규격  (신축)
        _itemSlots.Add(new LayoutSlot(h5, cboDANWI, 60, 0f)); // 단위
        _itemSlots.Add(new LayoutSlot(h6, txtCnt, 46, 0f)); // 입수
        _itemSlots.Add(new LayoutSlot(h7, txtBoxQty, 56, 0f)); // 박스수
        _itemSlots.Add(new LayoutSlot(h8, txtEaQty, 56, 0f)); // 낱개수
        _itemSlots.Add(new LayoutSlot(h9, txtTotQty, 60, 0f)); // 총수량
        _itemSlots.Add(new LayoutSlot(h10, txtBoxGa, 76, 1f)); // 박스가 (신축)
        _itemSlots.Add(new LayoutSlot(h11, txtEaGa, 76, 1f)); // 낱개가  (신축)
        _itemSlots.Add(new LayoutSlot(h13, txtYul, 56, 0f)); // 이익율
        _itemSlots.Add(new LayoutSlot(h14, txtAMT, 90, 1f)); // 공급가  (신축)
        _itemSlots.Add(new LayoutSlot(h15, txtVAT, 80, 1f)); // 부가세  (신축)
        _itemSlots.Add(new LayoutSlot(h16, txtHAP, 90, 1f)); // 금액  (신축 ★)
        _itemSlots.Add(new LayoutSlot(h17, txtVatGb, 50, 0f)); // 과세

        // 보조 입력 컨트롤 (일부 숨김)
        StyleTb(txtJpCd, 202, 23, 80); txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
        txtJpCd.BackColor = Color.FromArgb(240, 240, 240);
        btnPickJp.SetBounds(254, 23, 26, 24); btnPickJp.Text = "🔍";
        btnPickJp.FlatStyle = FlatStyle.Flat;
        StyleCbo(cboGUBUN, 442, 23, 64); StyleMoney(txtIBGa, 746, 23, 70);
        txtIBGa.ReadOnly = true; txtIBGa.BackColor = Color.FromArgb(238, 240, 246);
        StyleNum(txtYul, 722, 23, 56); txtYul.ReadOnly = true; txtYul.TabStop = false;
        txtYul.BackColor = Color.FromArgb(238, 240, 246);
        StyleTb(txtMEMO, 1056, 23, 120);
        txtJpDanwi.Visible = false;
        btnAdd.SetBounds(1180, 23, 28, 24); btnAdd.Text = "+";
        btnAdd.FlatStyle = FlatStyle.Flat;
        btnAdd.Font = new Font("굴림", 12f, FontStyle.Bold);
        pnlE1.Controls.AddRange(new Control[]
        {
            txtJEPUM, txtJpCd, btnPickJp, txtUNIT, cboDANWI, cboGUBUN,
            txtCnt, txtBoxQty, txtEaQty, txtTotQty, txtIBGa, txtBoxGa, txtEaGa,
            txtAMT, txtVAT, txtHAP, txtVatGb, txtYul, txtMEMO, txtJpDanwi, btnAdd
        });
        foreach (var s in new Control[] { btnPickJp, cboGUBUN, txtIBGa, txtMEMO, txtJpDanwi, btnAdd })
            s.Visible = false;

        // ====== DataGridView ======
        ConfigGrid(dgv, 23);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("품번", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("바코드", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("구분", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("관리단위", 90, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량", 70, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항", 140, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("박스가", 80, ContentAlignment.MiddleRight));
        dgv.Columns[G_BAR].Visible = false;
        dgv.Columns[G_JPDW].Visible = false;
        dgv.Columns[G_GUBUN].Visible = false;
        dgv.Columns[G_VATGB].Visible = false;
        dgv.Columns[G_MEMO].Visible = false;
        dgv.Columns[G_BOXGA].DisplayIndex = G_DANGA;

        // 셀 글자색 검정, 정렬 해제 및 읽기 전용
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        // ====== Footer pnlBot ======
        pnlBot.Dock = DockStyle.Bottom; pnlBot.Height = 40;
        pnlBot.BackColor = Color.FromArgb(226, 232, 244);
        AddLbl(pnlBot, "공급가", 12, 10); StyleSum(txtIbAmt, 68, 8, 110);
        AddLbl(pnlBot, "부가세", 192, 10); StyleSum(txtIbVat, 248, 8, 100);
        AddLbl(pnlBot, "합계", 362, 10); StyleSum(txtIbHap, 405, 8, 120);
        AddLbl(pnlBot, "현금", 539, 10); StyleMoney(txtCash, 582, 8, 90); txtCash.BackColor = Color.FromArgb(255, 255, 205);
        AddLbl(pnlBot, "카드", 686, 10); StyleMoney(txtCard, 729, 8, 90); txtCard.BackColor = Color.FromArgb(255, 255, 205);
        AddLbl(pnlBot, "은행", 833, 10); StyleMoney(txtBank, 876, 8, 90); txtBank.BackColor = Color.FromArgb(255, 255, 205);
        AddLbl(pnlBot, "할인", 980, 10); StyleMoney(txtHAL, 1023, 8, 90); txtHAL.BackColor = Color.FromArgb(255, 255, 205);
        btnSugum.SetBounds(1064, 7, 90, 26); btnSugum.Text = "수금저장";
        btnSugum.FlatStyle = FlatStyle.Flat; btnSugum.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnSugum.BackColor = Color.FromArgb(0, 120, 110); btnSugum.ForeColor = Color.White;
        pnlBot.Controls.AddRange(new Control[] { txtIbAmt, txtIbVat, txtIbHap, txtCash, txtCard, txtBank, txtHAL, btnSugum });
        pnlBot.Visible = false;

        // ====== 상태바 ======
        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        Controls.Add(dgv);
        Controls.Add(pnlE1);
        Controls.Add(pnlHdr);
        Controls.Add(pnlBot);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        ResumeLayout(false);
        PerformLayout();
    }
    #region Helpers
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
    private Label AddHdr(Control parent, string text, int x, int y, int w)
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
        parent.Controls.Add(l); return l;
    }
    private Label AddEntryHdr(Control parent, string text, int x, int y, int w)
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
        parent.Controls.Add(l); return l;
    }
    private static void StyleTb(TextBox tb, int x, int y, int w) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
    private static void StyleNum(TextBox tb, int x, int y, int w) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Left; }
    #endregion
}
