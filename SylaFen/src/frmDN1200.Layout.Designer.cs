using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN1200 : Form
{
	private void InitializeComponent_Impl()
	{
		tsMain = new ToolStrip();
		btnNew = new ToolStripButton();
		btnSave = new ToolStripButton();
		btnDelete = new ToolStripButton();
		btnSearch = new ToolStripButton();
		btnPrint = new ToolStripButton();
		btnExcel = new ToolStripButton();
		btnPrintSetup = new ToolStripButton();
		btnClose = new ToolStripButton();
		pnlSearch = new Panel();
		txtYY = new TextBox();
		txtMM = new TextBox();
		txtDD = new TextBox();
		txtCustNm = new TextBox();
		txtCustCd = new TextBox();
		btnPickCust = new Button();
		btnDealList = new Button();
		btnOrderCar = new Button();
		btnUnpubList = new Button();
		btnImportExcel = new Button();
		cboJunNo = new ComboBox();
		cboChasu = new TextBox();
		cboCenterCd = new ComboBox();
		cboBuseCd = new ComboBox();
		cboSaCd = new ComboBox();
		cboCarCd = new ComboBox();
		txtTelNo1 = new TextBox();
		txtTelNo2 = new TextBox();
		txtFaxNo = new TextBox();
		cboMemo = new ComboBox();
		cboMemo1 = new ComboBox();
		cboDanGb = new ComboBox();
		lblCustMg = new Label();
		txtJpNm = new TextBox();
		txtJpCd = new TextBox();
		txtBar = new TextBox();
		txtUnit = new TextBox();
		txtDanwi = new TextBox();
		txtLot = new TextBox();
		cboGubun = new ComboBox();
		txtCnt = new TextBox();
		cboDanwi = new ComboBox();
		txtBoxQty = new TextBox();
		txtEaQty = new TextBox();
		txtTotQty = new TextBox();
		txtIbGa = new TextBox();
		txtSlGa = new TextBox();
		txtEaGa = new TextBox();
		txtAmt = new TextBox();
		txtVat = new TextBox();
		txtHap = new TextBox();
		txtMemo = new TextBox();
		txtVatGb = new TextBox();
		txtHunBox = new TextBox();
		txtHunEa = new TextBox();
		txtIbAmt = new TextBox();
		txtIbVat = new TextBox();
		txtIbHap = new TextBox();
		txtJunJango = new TextBox();
		txtHunJango = new TextBox();
		txtCash = new TextBox();
		txtCard = new TextBox();
		txtBank = new TextBox();
		txtHal = new TextBox();
		txtBill = new TextBox();
		txtHanKum = new TextBox();
		cboPrnChk = new ComboBox();
		lblSysIns = new Label();
		lblSysUpd = new Label();
		dgv = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		SuspendLayout();
		Text = "매출등록";
		Tag = "FRMDN1200";
		BackColor = Color.FromArgb(240, 242, 248);
		AutoScaleMode = AutoScaleMode.None;
		MinimumSize = new Size(1024, 768);
		KeyPreview = true;
		base.Size = new Size(1024, 768);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.ImageScalingSize = new Size(20, 20);
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60));
		SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
		SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
		SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
		SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
		tsMain.Items.AddRange(new ToolStripItem[10]
		{
			btnNew,
			btnSave,
			btnDelete,
			new ToolStripSeparator(),
			btnSearch,
			btnPrint,
			btnExcel,
			new ToolStripSeparator(),
			btnPrintSetup,
			btnClose
		});
		btnExcel.Enabled = false;
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 241;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		AddHdr(pnlSearch, "미결어음", 2, 25, 126);
		StyleMoney(txtBill, 2, 126, 47);
		AddHdr(pnlSearch, "전미수", 128, 25, 126);
		StyleMoney(txtJunJango, 128, 126, 47);
		AddHdr(pnlSearch, "공급가", 254, 25, 126);
		StyleMoney(txtIbAmt, 254, 126, 47);
		AddHdr(pnlSearch, "부가세", 380, 25, 126);
		StyleMoney(txtIbVat, 380, 126, 47);
		AddHdr(pnlSearch, "금액", 506, 25, 126);
		StyleMoney(txtIbHap, 506, 126, 47);
		AddHdr(pnlSearch, "현금수금", 632, 25, 126);
		StyleNum(txtCash, 632, 126, 47);
		AddHdr(pnlSearch, "은행수금", 758, 25, 126);
		StyleNum(txtBank, 758, 126, 47);
		AddHdr(pnlSearch, "카드수금", 884, 25, 126);
		StyleNum(txtCard, 884, 126, 47);
		AddHdr(pnlSearch, "할인", 1010, 25, 126);
		StyleNum(txtHal, 1010, 126, 47);
		AddHdr(pnlSearch, "현미수", 1136, 25, 126);
		StyleMoney(txtHunJango, 1136, 126, 47);
		TextBox[] payBoxes = new TextBox[4] { txtCash, txtBank, txtCard, txtHal };
		foreach (TextBox control in payBoxes)
		{
			control.Enter += Money_Enter;
			control.Leave += Money_Leave;
		}
		pnlSearch.Controls.AddRange(new Control[10] { txtBill, txtJunJango, txtIbAmt, txtIbVat, txtIbHap, txtCash, txtBank, txtCard, txtHal, txtHunJango });
		AddHdr(pnlSearch, Notice1Title, 2, 73, 378);
		StyleCbo(cboMemo, 2, 378, 95, editable: true);
		AddHdr(pnlSearch, Notice2Title, 380, 73, 378);
		StyleCbo(cboMemo1, 380, 378, 95, editable: true);
		if (NoticeAsTextBox)
		{
			_txtNotice1 = new TextBox();
			_txtNotice2 = new TextBox();
			StyleTb(_txtNotice1, 2, 378, 95);
			StyleTb(_txtNotice2, 380, 378, 95);
			_txtNotice1.MaxLength = 100;
			_txtNotice2.MaxLength = 100;
			_txtNotice1.ImeMode = ImeMode.Hangul;
			_txtNotice2.ImeMode = ImeMode.Hangul;
			_txtNotice1.TabIndex = cboMemo.TabIndex;
			_txtNotice2.TabIndex = cboMemo1.TabIndex;
			cboMemo.Visible = false;
			cboMemo.TabStop = false;
			cboMemo1.Visible = false;
			cboMemo1.TabStop = false;
			_txtNotice1.KeyDown += delegate(object s, KeyEventArgs ev)
			{
				if (ev.KeyCode == Keys.Return)
				{
					ev.Handled = true;
					ev.SuppressKeyPress = true;
					_txtNotice2.Focus();
					_txtNotice2.SelectAll();
				}
			};
			_txtNotice2.KeyDown += cboMemo1_KeyDown;
			pnlSearch.Controls.AddRange(new Control[2] { _txtNotice1, _txtNotice2 });
		}
		cboMemo1.KeyDown -= cboMemo1_KeyDown;
		cboMemo1.KeyDown += cboMemo1_KeyDown;
		AddHdr(pnlSearch, "매장전화", 758, 73, 126);
		StyleTb(txtTelNo1, 758, 126, 95);
		LockBox(txtTelNo1);
		AddHdr(pnlSearch, "휴대폰", 884, 73, 126);
		StyleTb(txtTelNo2, 884, 126, 95);
		LockBox(txtTelNo2);
		AddHdr(pnlSearch, "FAX", 1010, 73, 126);
		StyleTb(txtFaxNo, 1010, 126, 95);
		LockBox(txtFaxNo);
		AddHdr(pnlSearch, "채권한도", 1136, 73, 126);
		StyleMoney(txtHanKum, 1136, 126, 95);
		pnlSearch.Controls.AddRange(new Control[6] { cboMemo, cboMemo1, txtTelNo1, txtTelNo2, txtFaxNo, txtHanKum });
		lblSysIns.Text = "최초입력 [ ]";
		lblSysUpd.Text = "최종입력 [ ]";
		lblSysIns.SetBounds(2, 2, 400, 20);
		lblSysIns.Font = new Font("굴림", 8.5f);
		lblSysUpd.SetBounds(404, 2, 500, 20);
		lblSysUpd.Font = new Font("굴림", 8.5f);
		pnlSearch.Controls.AddRange(new Control[2] { lblSysIns, lblSysUpd });
		Label value = new Label();
		value.SetBounds(1062, 2, 60, 20);
		value.Text = "인쇄조건";
		value.TextAlign = ContentAlignment.MiddleLeft;
		value.Font = new Font("굴림", 9f, FontStyle.Bold);
		value.ForeColor = Color.FromArgb(40, 55, 90);
		cboPrnChk.SetBounds(1122, 1, 140, 22);
		cboPrnChk.DropDownStyle = ComboBoxStyle.DropDown;
		_btnNappumSide = new Button();
		_btnNappumSide.Click += btnNappum_Click;
		_btnChulgoSide = new Button();
		_btnChulgoSide.Click += btnChulgo_Click;
		pnlSearch.Controls.AddRange(new Control[2] { value, cboPrnChk });
		value.Visible = true;
		cboPrnChk.Visible = true;
		AddHdr(pnlSearch, "일자", 2, 121, 158);
		StyleNum(txtYY, 2, 48, 143);
		StyleNum(txtMM, 50, 34, 143);
		StyleNum(txtDD, 84, 34, 143);
		txtYY.TextAlign = HorizontalAlignment.Center;
		txtMM.TextAlign = HorizontalAlignment.Center;
		txtDD.TextAlign = HorizontalAlignment.Center;
		Button btnCal = new Button();
		btnCal.SetBounds(124, 143, 36, 24);
		_btnCal = btnCal;
		btnCal.LocationChanged += delegate
		{
			FixCalWidth();
		};
		btnCal.SizeChanged += delegate
		{
			FixCalWidth();
		};
		btnCal.Text = "📅";
		btnCal.FlatStyle = FlatStyle.Flat;
		btnCal.BackColor = Color.FromArgb(60, 80, 120);
		btnCal.ForeColor = Color.White;
		btnCal.Font = new Font("Segoe UI Symbol", 10f);
		btnCal.Cursor = Cursors.Hand;
		btnCal.TabStop = false;
		btnCal.FlatAppearance.BorderSize = 0;
		btnCal.Click += delegate
		{
			SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
			_armClearOnCust = true;
		};
		pnlSearch.Controls.AddRange(new Control[4] { txtYY, txtMM, txtDD, btnCal });
		_lbCust = AddHdr(pnlSearch, "매출처", 160, 121, 532);
		StyleTb(txtCustNm, 160, 257, 143);
		txtCustNm.ImeMode = ImeMode.Hangul;
		StyleTb(txtCustCd, 417, 66, 143);
		lblCustMg.SetBounds(483, 143, 46, 24);
		lblCustMg.BorderStyle = BorderStyle.FixedSingle;
		lblCustMg.TextAlign = ContentAlignment.MiddleCenter;
		lblCustMg.BackColor = Color.White;
		btnPickCust.SetBounds(0, 0, 0, 0);
		btnPickCust.Visible = false;
		StyleFlatBtn(btnDealList, "목록", 529, 143, 80);
		StyleFlatBtn(btnUnpubList, "미발행", 609, 143, 83);
		pnlSearch.Controls.AddRange(new Control[6] { txtCustNm, txtCustCd, lblCustMg, btnPickCust, btnDealList, btnUnpubList });
		AddHdr(pnlSearch, "전표", 692, 121, 50);
		StyleCbo(cboJunNo, 692, 50, 143, editable: true);
		cboJunNo.PreviewKeyDown -= cboJunNo_PreviewKeyDown;
		cboJunNo.PreviewKeyDown += cboJunNo_PreviewKeyDown;
		AddHdr(pnlSearch, "단가", 742, 121, 50);
		StyleCbo(cboDanGb, 742, 50, 143, editable: true);
		AddHdr(pnlSearch, "차수", 792, 121, 40);
		StyleNum(cboChasu, 792, 40, 143);
		cboChasu.ReadOnly = true;
		cboChasu.TabStop = false;
		cboChasu.BackColor = Color.White;
		AddHdr(pnlSearch, "출고센터", 832, 121, 107);
		StyleCbo(cboCenterCd, 832, 107, 143);
		AddHdr(pnlSearch, "사원", 939, 121, 107);
		StyleCbo(cboSaCd, 939, 107, 143);
		AddHdr(pnlSearch, "영업부서", 1046, 121, 108);
		StyleCbo(cboBuseCd, 1046, 108, 143);
		AddHdr(pnlSearch, "배송부서", 1154, 121, 108);
		StyleCbo(cboCarCd, 1154, 108, 143);
		pnlSearch.Controls.AddRange(new Control[7] { cboJunNo, cboDanGb, cboChasu, cboCenterCd, cboSaCd, cboBuseCd, cboCarCd });
		AddHdr(pnlSearch, "상품", 2, 169, 300);
		AddHdr(pnlSearch, "현재고", 302, 169, 160);
		_lbIbBox = AddHdr(pnlSearch, "도매가", 462, 169, 62);
		_lbIbBox.Height = 24;
		StyleNum(txtIbBoxGa, 524, 76, 169);
		StyleNum(txtIbGa, 600, 76, 169);
		_lbSlBox = AddHdr(pnlSearch, "출고가", 676, 169, 62);
		_lbSlBox.Height = 24;
		StyleNum(txtSlBoxGa, 738, 76, 169);
		StyleNum(txtSlGa, 814, 76, 169);
		TextBox[] boxGaBoxes = new TextBox[2] { txtIbBoxGa, txtSlBoxGa };
		foreach (TextBox box in boxGaBoxes)
		{
			box.ReadOnly = true;
			box.TabStop = false;
			box.BackColor = Color.FromArgb(240, 240, 240);
		}
		pnlSearch.Controls.AddRange(new Control[2] { txtIbBoxGa, txtSlBoxGa });
		txtSlGa.ReadOnly = true;
		txtSlGa.BackColor = Color.FromArgb(240, 240, 240);
		txtSlGa.TabStop = false;
		StyleFlatBtn(btnOrderCar, "중상주문자료", 810, 169, 143);
		StyleFlatBtn(btnImportExcel, "EXCEL 불러오기", 953, 169, 166);
		StyleFlatBtn(_btnNappumSide, "납품서인쇄", 1119, 169, 143);
		_btnNappumSide.BackColor = Color.FromArgb(70, 80, 150);
		StyleFlatBtn(_btnChulgoSide, "출고지시", 1119, 169, 70);
		_btnChulgoSide.BackColor = Color.FromArgb(70, 80, 150);
		_btnChulgoSide.Visible = false;
		StyleTb(txtJpNm, 2, 300, 193);
		txtJpNm.ImeMode = ImeMode.Hangul;
		_lblHunBox = NewStockLabel(302, 193);
		_lblHunEa = NewStockLabel(382, 193);
		pnlSearch.Controls.AddRange(new Control[2] { _lblHunBox, _lblHunEa });
		StyleNum(txtHunBox, 302, 80, 193);
		StyleNum(txtHunEa, 382, 80, 193);
		txtHunBox.Visible = false;
		txtHunEa.Visible = false;
		txtHunBox.TextChanged += delegate
		{
			ShowStock(_lblHunBox, txtHunBox.Text);
		};
		txtHunEa.TextChanged += delegate
		{
			ShowStock(_lblHunEa, txtHunEa.Text);
		};
		StyleTb(txtBar, 2, 115, 217);
		StyleTb(txtJpCd, 117, 70, 217);
		StyleTb(txtUnit, 187, 115, 217);
		txtUnit.ReadOnly = true;
		txtUnit.TabStop = false;
		txtUnit.BackColor = Color.FromArgb(240, 240, 240);
		StyleCbo(cboGubun, 462, 74, 217);
		StyleNum(txtCnt, 536, 47, 217);
		txtCnt.ReadOnly = true;
		txtCnt.TabStop = false;
		StyleNum(txtBoxQty, 583, 51, 217);
		StyleNum(txtEaQty, 634, 51, 217);
		StyleNum(txtTotQty, 685, 65, 217);
		StyleNum(txtBoxGa, 750, 83, 217);
		txtBoxGa.KeyDown -= txtBoxGa_KeyDown;
		txtBoxGa.KeyDown += txtBoxGa_KeyDown;
		StyleNum(txtEaGa, 750, 83, 217);
		StyleNum(txtAmt, 833, 109, 217);
		StyleNum(txtVat, 942, 96, 217);
		StyleNum(txtHap, 1038, 109, 217);
		StyleTb(txtMemo, 1147, 115, 217);
		TextByteLimit.Attach(txtMemo, 20);
		pnlSearch.Controls.Add(txtBoxGa);
		_itemSlots.Clear();
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "구분", 462, 193, 74), cboGubun, 74, 0f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "입수", 536, 193, 47), txtCnt, 47, 0f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "박스수", 583, 193, 51), txtBoxQty, 51, 0.5f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "낱개수", 634, 193, 51), txtEaQty, 51, 0.5f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "총수량", 685, 193, 65), txtTotQty, 55, 0.5f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "박스가", 750, 193, 83), txtBoxGa, 83, 1f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "낱개가", 750, 193, 83), txtEaGa, 83, 1f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "공급가", 833, 193, 109), txtAmt, 109, 1f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "부가세", 942, 193, 96), txtVat, 96, 1f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "금액", 1038, 193, 109), txtHap, 109, 1f));
		_itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "참고사항", 1147, 193, 115), txtMemo, 90, 5f));
		StyleTb(txtDanwi, 198, 50, 193);
		StyleCbo(cboDanwi, 252, 56, 193);
		txtVatGb.Visible = false;
		txtLot.Visible = false;
		txtDanwi.Visible = false;
		cboDanwi.Visible = false;
		pnlSearch.Controls.AddRange(new Control[24]
		{
			txtJpNm, txtJpCd, txtIbGa, txtSlGa, cboGubun, txtCnt, txtBoxQty, txtEaQty, txtTotQty, txtEaGa,
			txtAmt, txtVat, txtHap, txtMemo, txtBar, txtUnit, txtDanwi, cboDanwi, txtVatGb, txtLot,
			btnOrderCar, btnImportExcel, _btnNappumSide, _btnChulgoSide
		});
		Color c = Color.FromArgb(255, 255, 205);
		Color color = Color.FromArgb(214, 245, 214);
		foreach (Control c2 in new Control[22]
		{
			cboMemo, cboMemo1, txtYY, txtMM, txtDD, txtCustNm, cboJunNo, cboDanGb, txtJpNm, cboGubun,
			txtCash, txtBank, txtCard, txtHal, txtBoxQty, txtEaQty, txtTotQty, txtEaGa, txtAmt, txtVat,
			txtHap, txtMemo
		})
		{
			c2.BackColor = c;
		}
		if (_txtNotice1 != null)
		{
			_txtNotice1.BackColor = c;
		}
		if (_txtNotice2 != null)
		{
			_txtNotice2.BackColor = c;
		}
		txtCnt.BackColor = Color.FromArgb(240, 240, 240);
		txtIbGa.ReadOnly = true;
		txtIbGa.TabStop = false;
		txtIbGa.BackColor = color;
		txtSlGa.ReadOnly = true;
		txtSlGa.TabStop = false;
		txtSlGa.BackColor = color;
		txtHanKum.BackColor = Color.FromArgb(250, 216, 238);
		ConfigGrid(dgv, 26);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewGubunCombo(62));
		dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("총수량", 70, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개가", 90, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("참고사항", 180, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("박스가", 90, ContentAlignment.MiddleRight));
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn column in dgv.Columns)
		{
			column.SortMode = DataGridViewColumnSortMode.NotSortable;
			column.ReadOnly = true;
		}
		dgv.Columns[15].DisplayIndex = 9;
		int[] editableCols = new int[8] { 1, 6, 7, 8, 9, 11, 14, 15 };
		foreach (int col in editableCols)
		{
			dgv.Columns[col].ReadOnly = false;
			dgv.Columns[col].DefaultCellStyle.BackColor = Color.White;
		}
		dgv.Columns[4].ReadOnly = false;
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		Controls.Add(dgv);
		Controls.Add(pnlSearch);
		Controls.Add(tsMain);
		Controls.Add(stBar);
		DateInputFormatter.Attach(txtYY, txtMM, txtDD);
		ResumeLayout(false);
		PerformLayout();
	}
}
