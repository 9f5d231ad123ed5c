using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
	public partial class frmDN1100 : Form
	{
		private void InitializeComponent_Impl()
		{
			this.tsMain = new ToolStrip();
			this.btnNew = new ToolStripButton();
			this.btnSave = new ToolStripButton();
			this.btnDelete = new ToolStripButton();
			this.btnSearch = new ToolStripButton();
			this.btnPrint = new ToolStripButton();
			this.btnExcel = new ToolStripButton();
			this.btnPrintSetup = new ToolStripButton();
			this.btnClose = new ToolStripButton();
			this.pnlSearch = new Panel();
			this.txtYY = new TextBox(); this.txtMM = new TextBox(); this.txtDD = new TextBox();
			this.txtCustNm = new TextBox(); this.txtCustCd = new TextBox(); this.btnPickCust = new Button(); this.btnDealList = new Button();
			this.cboJunNo = new ComboBox(); this.cboChasu = new TextBox();
			this.cboCenterCd = new ComboBox(); this.cboBuseCd = new ComboBox(); this.cboSaCd = new ComboBox(); this.cboCarCd = new ComboBox();
			this.txtTelNo1 = new TextBox(); this.txtTelNo2 = new TextBox(); this.txtFaxNo = new TextBox();
			this.cboMemo = new ComboBox(); this.cboDanGb = new ComboBox(); this.lblCustMg = new Label();
			this.txtJpNm = new TextBox(); this.txtJpCd = new TextBox(); this.txtBar = new TextBox(); this.txtUnit = new TextBox();
			this.txtDanwi = new TextBox(); this.txtLot = new TextBox();
			this.cboGubun = new ComboBox();
			this.txtCnt = new TextBox(); this.cboDanwi = new ComboBox();
			this.txtBoxQty = new TextBox(); this.txtEaQty = new TextBox();
			this.txtBoxGa = new TextBox(); this.txtEaGa = new TextBox(); this.txtIbGa = new TextBox();
			this.txtAmt = new TextBox(); this.txtVat = new TextBox(); this.txtHap = new TextBox(); this.txtMemo = new TextBox();
			this.txtVatGb = new TextBox(); this.txtHunBox = new TextBox(); this.txtHunEa = new TextBox();
			this.txtIbAmt = new TextBox(); this.txtIbVat = new TextBox(); this.txtIbHap = new TextBox();
			this.txtJunJango = new TextBox(); this.txtHunJango = new TextBox();
			this.txtCash = new TextBox(); this.txtCard = new TextBox(); this.txtBank = new TextBox(); this.txtHal = new TextBox(); this.txtBill = new TextBox(); this.txtHanKum = new TextBox();
			this.cboPrnChk = new ComboBox();
			this.lblSysIns = new Label(); this.lblSysUpd = new Label();
			this.txtYmdSeq = new TextBox();
			this.dgv = new DataGridView();
			this.stBar = new StatusStrip(); this.lblStatus = new ToolStripStatusLabel();
			this.SuspendLayout();

			this.Text = "매입등록";
			this.Tag = "FRMDN1100";
			this.BackColor = Color.FromArgb(240, 242, 248);
			this.AutoScaleMode = AutoScaleMode.None;
			this.MinimumSize = new Size(1480, 760);
			this.KeyPreview = true;
			this.Size = new Size(1600, 860);

			// ===== 툴바 (프로그램 표준) =====
			this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
			this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
			this.tsMain.ImageScalingSize = new Size(20, 20);
			this.tsMain.Renderer = new DarkRenderer();
			SetTsBtn(this.btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60));
			SetTsBtn(this.btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
			SetTsBtn(this.btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
			SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
			SetTsBtn(this.btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
			SetTsBtn(this.btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
			SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
			SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
			this.tsMain.Items.AddRange(new ToolStripItem[] {
				this.btnNew, this.btnSave, this.btnDelete, new ToolStripSeparator(),
				this.btnSearch, this.btnPrint, this.btnExcel, new ToolStripSeparator(), this.btnPrintSetup, this.btnClose
			});
			this.btnExcel.Enabled = false;

			// ===== 검색/입력 패널 =====
			this.pnlSearch.Dock = DockStyle.Top;
			this.pnlSearch.Height = 193;
			this.pnlSearch.BackColor = SaleReportHelper.PanelBg;

			this.lblSysIns.Text = "최초입력 [ ]";
			this.lblSysUpd.Text = "최종입력 [ ]";
			this.lblSysIns.SetBounds(2, 2, 400, 20);
			this.lblSysIns.Font = new Font("굴림", 8.5f);
			this.lblSysUpd.SetBounds(404, 2, 500, 20);
			this.lblSysUpd.Font = new Font("굴림", 8.5f);
			this.pnlSearch.Controls.AddRange(new Control[] { this.lblSysIns, this.lblSysUpd });

			// 금액 요약 (mm: 공급가 [254], 부가세 [380])
			AddHdr(this.pnlSearch, "미결어음", 2, 25, 126);
			StyleMoney(this.txtBill, 2, 126, 47);
			AddHdr(this.pnlSearch, "전미지급", 128, 25, 126);
			StyleMoney(this.txtJunJango, 128, 126, 47);
			AddHdr(this.pnlSearch, "공급가", 254, 25, 126);
			StyleMoney(this.txtIbAmt, 254, 126, 47);
			AddHdr(this.pnlSearch, "부가세", 380, 25, 126);
			StyleMoney(this.txtIbVat, 380, 126, 47);
			AddHdr(this.pnlSearch, "금액", 506, 25, 126);
			StyleMoney(this.txtIbHap, 506, 126, 47);
			AddHdr(this.pnlSearch, "현금지급", 632, 25, 126);
			StyleNum(this.txtCash, 632, 126, 47);
			AddHdr(this.pnlSearch, "은행지급", 758, 25, 126);
			StyleNum(this.txtBank, 758, 126, 47);
			AddHdr(this.pnlSearch, "카드지급", 884, 25, 126);
			StyleNum(this.txtCard, 884, 126, 47);
			AddHdr(this.pnlSearch, "할인", 1010, 25, 126);
			StyleNum(this.txtHal, 1010, 126, 47);
			AddHdr(this.pnlSearch, "현미지급", 1136, 25, 126);
			StyleMoney(this.txtHunJango, 1136, 126, 47);
			this.pnlSearch.Controls.AddRange(new Control[] { this.txtBill, this.txtJunJango, this.txtIbAmt, this.txtIbVat, this.txtIbHap, this.txtCash, this.txtBank, this.txtCard, this.txtHal, this.txtHunJango });

			// 공지사항 — 창 밖(미표시)
			AddHdr(this.pnlSearch, "공지사항", 2, 1400, 756).Visible = false;
			StyleCbo(this.cboMemo, 2, 756, 1400, true);
			this.cboMemo.Visible = false;
			AddHdr(this.pnlSearch, "매장전화", 712, 73, 138);
			StyleTb(this.txtTelNo1, 712, 138, 95);
			LockBox(this.txtTelNo1);
			AddHdr(this.pnlSearch, "휴대폰", 850, 73, 138);
			StyleTb(this.txtTelNo2, 850, 138, 95);
			LockBox(this.txtTelNo2);
			AddHdr(this.pnlSearch, "FAX", 988, 73, 137);
			StyleTb(this.txtFaxNo, 988, 137, 95);
			LockBox(this.txtFaxNo);
			AddHdr(this.pnlSearch, "여신한도", 1125, 73, 137);
			StyleMoney(this.txtHanKum, 1125, 137, 95);
			this.pnlSearch.Controls.AddRange(new Control[] { this.cboMemo, this.txtTelNo1, this.txtTelNo2, this.txtFaxNo, this.txtHanKum });

			// 매입일 [2]
			AddHdr(this.pnlSearch, "매입일", 2, 73, 158);
			StyleNum(this.txtYY, 2, 48, 95);
			StyleNum(this.txtMM, 50, 34, 95);
			StyleNum(this.txtDD, 84, 34, 95);
			this.txtYY.TextAlign = HorizontalAlignment.Center;
			this.txtMM.TextAlign = HorizontalAlignment.Center;
			this.txtDD.TextAlign = HorizontalAlignment.Center;
			var btnCal = new Button();
			btnCal.SetBounds(124, 95, 36, 24);
			btnCal.Text = "📅";
			btnCal.FlatStyle = FlatStyle.Flat;
			btnCal.BackColor = Color.FromArgb(60, 80, 120);
			btnCal.ForeColor = Color.White;
			btnCal.Font = new Font("Segoe UI Symbol", 10f);
			btnCal.Cursor = Cursors.Hand;
			btnCal.TabStop = false;
			btnCal.FlatAppearance.BorderSize = 0;
			btnCal.Click += delegate(object s, EventArgs e) { SaleReportHelper.ShowDatePicker(btnCal, this.txtYY, this.txtMM, this.txtDD); };
			this._btnCal = btnCal;
			btnCal.LocationChanged += delegate(object s, EventArgs e) { FixCalWidth(); };
			btnCal.SizeChanged += delegate(object s, EventArgs e) { FixCalWidth(); };
			this.pnlSearch.Controls.AddRange(new Control[] { this.txtYY, this.txtMM, this.txtDD, btnCal });

			// 매입처
			this._lbCust = AddHdr(this.pnlSearch, "매입처", 160, 73, 452);
			StyleTb(this.txtCustNm, 160, 257, 95);
			this.txtCustNm.ImeMode = ImeMode.Hangul;
			StyleTb(this.txtCustCd, 417, 66, 95);
			this.lblCustMg.SetBounds(483, 95, 46, 24);
			this.lblCustMg.BorderStyle = BorderStyle.FixedSingle;
			this.lblCustMg.TextAlign = ContentAlignment.MiddleCenter;
			this.lblCustMg.BackColor = Color.White;
			this.btnPickCust.SetBounds(0, 0, 0, 0);
			this.btnPickCust.Visible = false;
			this.btnDealList.SetBounds(529, 95, 83, 24);
			this.btnDealList.Text = "목록";
			this.btnDealList.FlatStyle = FlatStyle.Flat;
			this.btnDealList.BackColor = Color.FromArgb(80, 100, 140);
			this.btnDealList.ForeColor = Color.White;
			this.pnlSearch.Controls.AddRange(new Control[] { this.txtCustNm, this.txtCustCd, this.lblCustMg, this.btnPickCust, this.btnDealList });

			// mm: 전표[612자리폭50] 단가[662-711] / 차수·입고센터[1400]
			AddHdr(this.pnlSearch, "전표", 612, 73, 50);
			StyleCbo(this.cboJunNo, 612, 50, 95, true);
			AddHdr(this.pnlSearch, "단가", 662, 73, 50);
			StyleCbo(this.cboDanGb, 662, 50, 95, false);
			this.cboDanGb.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboDanGb.Items.Clear();
			this.cboDanGb.Items.AddRange(new object[] { "A", "B", "C", "D", "E", "F", "G", "H" });
			this.cboDanGb.SelectedIndex = 0;
			this.cboDanGb.Enabled = false;
			this.cboDanGb.TabStop = false;
			AddHdr(this.pnlSearch, "차수", 1400, 73, 40).Visible = false;
			StyleNum(this.cboChasu, 1400, 40, 95);
			this.cboChasu.ReadOnly = true;
			this.cboChasu.TabStop = false;
			this.cboChasu.BackColor = Color.White;
			this.cboChasu.Visible = false;
			AddHdr(this.pnlSearch, "입고센터", 1400, 73, 183).Visible = false;
			StyleCbo(this.cboCenterCd, 1400, 183, 95, false);
			this.cboCenterCd.Visible = false;
			AddHdr(this.pnlSearch, "사원", 1400, 73, 183).Visible = false;
			StyleCbo(this.cboSaCd, 1400, 183, 95, false);
			this.cboSaCd.Visible = false;
			AddHdr(this.pnlSearch, "영업부서", 1400, 73, 184).Visible = false;
			StyleCbo(this.cboBuseCd, 1400, 184, 95, false);
			this.cboBuseCd.Visible = false;
			AddHdr(this.pnlSearch, "배송부서", 1400, 73, 138).Visible = false;
			StyleCbo(this.cboCarCd, 1400, 138, 95, false);
			this.cboCarCd.Visible = false;
			this.cboPrnChk.Visible = false;
			this.pnlSearch.Controls.AddRange(new Control[] { this.cboJunNo, this.cboDanGb, this.cboChasu, this.cboCenterCd, this.cboSaCd, this.cboBuseCd, this.cboCarCd, this.cboPrnChk });
			this.txtYmdSeq.Visible = false;
			this.pnlSearch.Controls.Add(this.txtYmdSeq);

			// ===== 상품행 입력 =====
			AddHdr(this.pnlSearch, "상품", 2, 121, 300);
			AddHdr(this.pnlSearch, "현재고", 302, 121, 160);
			StyleNum(this.txtIbGa, 1400, 97, 121); this.txtIbGa.Visible = false;
			StyleTb(this.txtJpNm, 2, 300, 145);
			this.txtJpNm.ImeMode = ImeMode.Hangul;
			this._lblHunBox = NewStockLabel(302, 145);
			this._lblHunEa = NewStockLabel(382, 145);
			this.pnlSearch.Controls.AddRange(new Control[] { this._lblHunBox, this._lblHunEa });
			StyleNum(this.txtHunBox, 302, 80, 145);
			StyleNum(this.txtHunEa, 382, 80, 145);
			this.txtHunBox.Visible = false;
			this.txtHunEa.Visible = false;
			this.txtHunBox.ReadOnly = true;
			this.txtHunEa.ReadOnly = true;
			this.txtHunBox.TabStop = false;
			this.txtHunEa.TabStop = false;
			this.txtHunBox.TextChanged += delegate(object s, EventArgs e) { ShowStock(this._lblHunBox, this.txtHunBox.Text); };
			this.txtHunEa.TextChanged += delegate(object s, EventArgs e) { ShowStock(this._lblHunEa, this.txtHunEa.Text); };
			StyleCbo(this.cboGubun, 462, 74, 145, false);
			StyleNum(this.txtCnt, 536, 47, 145);
			StyleNum(this.txtBoxQty, 583, 55, 145);
			StyleNum(this.txtEaQty, 638, 55, 145);
			StyleNum(this.txtTotQty, 693, 55, 145);
			this.txtTotQty.ReadOnly = true;
			this.txtTotQty.TabStop = false;
			this.txtTotQty.BackColor = Color.FromArgb(245, 247, 252);
			this.txtTotQty.KeyDown += delegate(object s, KeyEventArgs e) { txtTotQty_KeyDown(s, e); };
			StyleNum(this.txtBoxGa, 748, 86, 145);
			StyleNum(this.txtEaGa, 834, 86, 145);
			StyleNum(this.txtAmt, 920, 116, 145);
			StyleNum(this.txtVat, 1036, 110, 145);
			StyleNum(this.txtHap, 1146, 116, 145);
			this._itemSlots.Clear();
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "구분", 462, 121, 74), this.cboGubun, 74, 0f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "입수", 536, 121, 47), this.txtCnt, 47, 0f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "박스수", 583, 121, 55), this.txtBoxQty, 55, 0.5f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "낱개수", 638, 121, 55), this.txtEaQty, 55, 0.5f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "총수량", 693, 121, 55), this.txtTotQty, 55, 0.5f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "박스가", 748, 121, 86), this.txtBoxGa, 86, 1f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "낱개가", 834, 121, 86), this.txtEaGa, 86, 1f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "공급가", 920, 121, 116), this.txtAmt, 116, 1f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "부가세", 1036, 121, 110), this.txtVat, 110, 1f));
			this._itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "금액", 1146, 121, 116), this.txtHap, 116, 1f));

			StyleTb(this.txtBar, 2, 115, 169);
			StyleTb(this.txtJpCd, 117, 70, 169);
			StyleTb(this.txtUnit, 187, 115, 169);
			this.txtUnit.ReadOnly = true;
			this.txtUnit.TabStop = false;
			this.txtUnit.BackColor = Color.FromArgb(240, 240, 240);
			AddHdr(this.pnlSearch, "참고사항", 462, 169, 74).Height = 24;
			StyleTb(this.txtMemo, 536, 726, 169);
			StyleTb(this.txtDanwi, 1400, 50, 169);
			StyleCbo(this.cboDanwi, 1400, 52, 169, false);
			this.txtDanwi.Visible = false;
			this.cboDanwi.Visible = false;
			this.txtVatGb.Visible = false; this.txtLot.Visible = false;
			this.pnlSearch.Controls.Add(this.txtTotQty);
			this.pnlSearch.Controls.AddRange(new Control[] { this.txtJpNm, this.txtJpCd, this.txtBar, this.txtUnit, this.txtDanwi, this.txtHunBox, this.txtHunEa, this.cboGubun, this.txtCnt, this.cboDanwi, this.txtBoxQty, this.txtEaQty, this.txtBoxGa, this.txtEaGa, this.txtAmt, this.txtVat, this.txtHap, this.txtMemo, this.txtVatGb, this.txtIbGa, this.txtLot });

			// 입력칸 노란색 바탕
			var cYellow = Color.FromArgb(255, 255, 205);
			foreach (Control ec in new Control[] { this.txtYY, this.txtMM, this.txtDD, this.txtCustNm, this.cboJunNo, this.cboDanGb, this.cboMemo, this.txtCash, this.txtBank, this.txtCard, this.txtHal, this.txtJpNm, this.cboGubun, this.txtCnt, this.txtBoxQty, this.txtEaQty, this.txtBoxGa, this.txtEaGa, this.txtAmt, this.txtVat, this.txtHap, this.txtMemo })
				ec.BackColor = cYellow;
			// 여신한도 = 분홍 / 입수·총수량(계산) = 회색
			this.txtHanKum.BackColor = Color.FromArgb(250, 216, 238);
			this.txtCnt.ReadOnly = true;
			this.txtCnt.TabStop = false;
			this.txtCnt.BackColor = Color.FromArgb(245, 247, 252);

			// ===== 그리드 =====
			ConfigGrid(this.dgv, 26);
			this.dgv.Dock = DockStyle.Fill;
			this.dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
			this.dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
			this.dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
			this.dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
			this.dgv.Columns.Add(NewGubunCombo(62));
			this.dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("박스가", 80, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
			this.dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
			this.dgv.Columns.Add(NewCol("참고사항", 180, ContentAlignment.MiddleLeft));
			this.dgv.Columns.Add(NewCol("총수량", 60, ContentAlignment.MiddleRight)); // 15
			this.dgv.DefaultCellStyle.ForeColor = Color.Black;
			foreach (DataGridViewColumn dc in this.dgv.Columns)
			{
				dc.SortMode = DataGridViewColumnSortMode.NotSortable;
				dc.ReadOnly = true;
			}
			this.dgv.Columns[15].DisplayIndex = 8;
			foreach (int idx in new int[] { 1, 6, 7, 8, 9, 10, 11, 12, 14, 15 })
			{
				this.dgv.Columns[idx].ReadOnly = false;
				this.dgv.Columns[idx].DefaultCellStyle.BackColor = Color.White;
			}
			this.dgv.Columns[4].ReadOnly = false; // 구분

			// 상태바
			this.stBar.BackColor = Color.FromArgb(51, 68, 100);
			this.stBar.SizingGrip = false;
			this.lblStatus.ForeColor = Color.White;
			this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
			this.lblStatus.AutoSize = true;
			this.lblStatus.Spring = true;
			this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
			this.stBar.Items.Add(this.lblStatus);

			this.Controls.Add(this.dgv);
			this.Controls.Add(this.pnlSearch);
			this.Controls.Add(this.tsMain);
			this.Controls.Add(this.stBar);
			DateInputFormatter.Attach(txtYY, txtMM, txtDD);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void AddLbl(Control parent, string text, int x, int y)
		{
			var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
			lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
			parent.Controls.Add(lbl);
		}

		private Label AddHdr(Control parent, string text, int x, int y, int w)
		{
			var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
			lbl.SetBounds(x, y, w, 22);
			parent.Controls.Add(lbl);
			return lbl;
		}

		private void AddMiniLbl(Control parent, string text, int x, int y)
		{
			var lbl = new Label { Text = text, Font = _miniFont, AutoSize = false, ForeColor = Color.FromArgb(90, 100, 120), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
			lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
			parent.Controls.Add(lbl);
		}

		// 표시 전용 입력칸 공통 처리
		private static void LockBox(TextBox tb)
		{
			tb.ReadOnly = true;
			tb.TabStop = false;
			tb.BackColor = Color.FromArgb(245, 247, 252);
		}

		// 달력버튼 오른쪽 끝을 x=160에 맞춤
		private void FixCalWidth()
		{
			if (this._btnCal == null || this._calFixing) return;
			try
			{
				this._calFixing = true;
				int w = 160 - this._btnCal.Left;
				if (w >= 20 && this._btnCal.Width != w) this._btnCal.Width = w;
			}
			finally { this._calFixing = false; }
		}
	}
}
