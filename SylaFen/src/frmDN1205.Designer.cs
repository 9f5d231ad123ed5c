using Microsoft.VisualBasic;

using System;

using System.Collections.Generic;

using System.ComponentModel;


using System.Drawing;


using System.Windows.Forms;


namespace SylaFen
{
    public partial class frmDN1205 : System.Windows.Forms.Form
    {
        private void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtYY = new System.Windows.Forms.TextBox();
            this.txtMM = new System.Windows.Forms.TextBox();
            this.txtDD = new System.Windows.Forms.TextBox();
            this.txtCustNm = new System.Windows.Forms.TextBox();
            this.txtCustCd = new System.Windows.Forms.TextBox();
            this.btnPickCust = new System.Windows.Forms.Button();
            this.btnDealList = new System.Windows.Forms.Button();
            this.cboJunNo = new System.Windows.Forms.ComboBox();
            this.cboChasu = new System.Windows.Forms.TextBox();
            this.cboCenterCd = new System.Windows.Forms.ComboBox();
            this.cboBuseCd = new System.Windows.Forms.ComboBox();
            this.cboSaCd = new System.Windows.Forms.ComboBox();
            this.cboCarCd = new System.Windows.Forms.ComboBox();
            this.txtTelNo1 = new System.Windows.Forms.TextBox();
            this.txtTelNo2 = new System.Windows.Forms.TextBox();
            this.txtFaxNo = new System.Windows.Forms.TextBox();
            this.cboMemo = new System.Windows.Forms.ComboBox();
            this.cboDanGb = new System.Windows.Forms.ComboBox();
            this.lblCustMg = new System.Windows.Forms.Label();
            this.txtJpNm = new System.Windows.Forms.TextBox();
            this.txtJpCd = new System.Windows.Forms.TextBox();
            this.txtBar = new System.Windows.Forms.TextBox();
            this.txtUnit = new System.Windows.Forms.TextBox();
            this.txtDanwi = new System.Windows.Forms.TextBox();
            this.txtLot = new System.Windows.Forms.TextBox();
            this.cboGubun = new System.Windows.Forms.ComboBox();
            this.txtCnt = new System.Windows.Forms.TextBox();
            this.cboDanwi = new System.Windows.Forms.ComboBox();
            this.txtBoxQty = new System.Windows.Forms.TextBox();
            this.txtEaQty = new System.Windows.Forms.TextBox();
            this.txtTotQty = new System.Windows.Forms.TextBox();
            this.txtIbGa = new System.Windows.Forms.TextBox();
            this.txtEaGa = new System.Windows.Forms.TextBox();
            this.txtAmt = new System.Windows.Forms.TextBox();
            this.txtVat = new System.Windows.Forms.TextBox();
            this.txtHap = new System.Windows.Forms.TextBox();
            this.txtMemo = new System.Windows.Forms.TextBox();
            this.txtVatGb = new System.Windows.Forms.TextBox();
            this.txtHunBox = new System.Windows.Forms.TextBox();
            this.txtHunEa = new System.Windows.Forms.TextBox();
            this.txtIbAmt = new System.Windows.Forms.TextBox();
            this.txtIbVat = new System.Windows.Forms.TextBox();
            this.txtIbHap = new System.Windows.Forms.TextBox();
            this.txtJunJango = new System.Windows.Forms.TextBox();
            this.txtHunJango = new System.Windows.Forms.TextBox();
            this.txtCash = new System.Windows.Forms.TextBox();
            this.txtCard = new System.Windows.Forms.TextBox();
            this.txtBank = new System.Windows.Forms.TextBox();
            this.txtHal = new System.Windows.Forms.TextBox();
            this.txtBill = new System.Windows.Forms.TextBox();
            this.txtHanKum = new System.Windows.Forms.TextBox();
            this.cboPrnChk = new System.Windows.Forms.ComboBox();
            this.lblSysIns = new System.Windows.Forms.Label();
            this.lblSysUpd = new System.Windows.Forms.Label();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.SuspendLayout();

            // ===== Form =====
            this.Text = "매출전표등록";
            this.Tag = "FRMDN1205";
            this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize = new System.Drawing.Size(1480, 760);
            this.KeyPreview = true;
            this.Size = new System.Drawing.Size(1600, 860);

            // ===== ToolStrip 상단 =====
            this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { btnNew, btnSave, btnDelete, new System.Windows.Forms.ToolStripSeparator(), btnSearch, btnPrint, btnExcel, new System.Windows.Forms.ToolStripSeparator(), btnPrintSetup, btnClose });

            // ===== 상단 입력 패널 =====
            this.pnlSearch.Dock = DockStyle.Top;
            this.pnlSearch.Height = 240;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // R1: 매출일 매출처 전표 차수 공급가/부가세/금액
            AddHdr(pnlSearch, "매출일", 2, 1, 152);
            StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23); StyleNum(txtDD, 84, 34, 23);
            this.txtYY.TextAlign = HorizontalAlignment.Center; this.txtMM.TextAlign = HorizontalAlignment.Center; this.txtDD.TextAlign = HorizontalAlignment.Center;
            this.pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD });

            AddHdr(pnlSearch, "매출처", 154, 1, 378);
            StyleTb(txtCustNm, 154, 198, 23); txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtCustCd, 352, 90, 23);
            StylePick(btnPickCust, 442, 23); btnPickCust.Text = "…";
            btnDealList.SetBounds(472, 23, 60, 24); btnDealList.Text = "목록";
            btnDealList.FlatStyle = FlatStyle.Flat; btnDealList.BackColor = Color.FromArgb(80, 100, 140); btnDealList.ForeColor = Color.White;
            this.pnlSearch.Controls.AddRange(new Control[] { txtCustNm, txtCustCd, btnPickCust, btnDealList });

            AddHdr(pnlSearch, "전표", 532, 1, 70);
            StyleCbo(cboJunNo, 532, 70, 23, true);
            AddHdr(pnlSearch, "차수", 602, 1, 56);
            StyleNum(cboChasu, 602, 56, 23); cboChasu.ReadOnly = true; cboChasu.TabStop = false; cboChasu.BackColor = Color.White;
            this.pnlSearch.Controls.AddRange(new Control[] { cboJunNo, cboChasu });

            AddHdr(pnlSearch, "공급가", 658, 1, 110);
            StyleMoney(txtIbAmt, 658, 110, 23);
            AddHdr(pnlSearch, "부가세", 768, 1, 100);
            StyleMoney(txtIbVat, 768, 100, 23);
            AddHdr(pnlSearch, "금액", 868, 1, 120);
            StyleMoney(txtIbHap, 868, 120, 23);
            this.pnlSearch.Controls.AddRange(new Control[] { txtIbAmt, txtIbVat, txtIbHap });
            lblSysIns.SetBounds(1336, 1, 250, 16); lblSysIns.Font = new Font("굴림", 8.5f);
            lblSysUpd.SetBounds(1336, 21, 250, 16); lblSysUpd.Font = new Font("굴림", 8.5f);
            this.pnlSearch.Controls.AddRange(new Control[] { lblSysIns, lblSysUpd });

            // R2: 출고센터/영업/담당/배송/단가구분/구분
            AddHdr(pnlSearch, "출고센터", 2, 49, 170);
            StyleCbo(cboCenterCd, 2, 170, 71, false);
            AddHdr(pnlSearch, "영업부서", 172, 49, 160);
            StyleCbo(cboBuseCd, 172, 160, 71, false);
            AddHdr(pnlSearch, "담당사원", 332, 49, 160);
            StyleCbo(cboSaCd, 332, 160, 71, false);
            AddHdr(pnlSearch, "배송부서", 492, 49, 150);
            StyleCbo(cboCarCd, 492, 150, 71, false);
            AddHdr(pnlSearch, "단가구분", 642, 49, 60);
            StyleCbo(cboDanGb, 642, 60, 71, false);
            AddHdr(pnlSearch, "구분", 702, 49, 110);
            lblCustMg.SetBounds(702, 71, 110, 24); lblCustMg.BorderStyle = BorderStyle.FixedSingle; lblCustMg.TextAlign = ContentAlignment.MiddleCenter; lblCustMg.BackColor = Color.White;
            this.pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboBuseCd, cboSaCd, cboCarCd, cboDanGb, lblCustMg });

            // R3: 매장전화/휴대폰/FAX + 공지사항
            AddHdr(pnlSearch, "매장전화", 2, 97, 120);
            StyleTb(txtTelNo1, 2, 120, 119);
            AddHdr(pnlSearch, "휴대폰", 122, 97, 120);
            StyleTb(txtTelNo2, 122, 120, 119);
            AddHdr(pnlSearch, "FAX", 242, 97, 120);
            StyleTb(txtFaxNo, 242, 120, 119);
            AddHdr(pnlSearch, "공지사항", 362, 97, 510);
            StyleCbo(cboMemo, 362, 510, 119, true);
            this.pnlSearch.Controls.AddRange(new Control[] { txtTelNo1, txtTelNo2, txtFaxNo, cboMemo });

            // R4: 전표상세 열 제목 (상품명/코드/바코드/규격/구분/입수/단위/BOX/EA/총수량/낱개가/공급가/부가세/금액/참고사항)
            AddMiniLbl(pnlSearch, "상품명", 44, 145);
            AddMiniLbl(pnlSearch, "코드", 248, 145);
            AddMiniLbl(pnlSearch, "바코드", 332, 145);
            AddMiniLbl(pnlSearch, "규격", 446, 145);
            AddMiniLbl(pnlSearch, "구분", 584, 145);
            AddMiniLbl(pnlSearch, "입수", 652, 145);
            AddMiniLbl(pnlSearch, "단위", 702, 145);
            AddMiniLbl(pnlSearch, "BOX", 762, 145);
            AddMiniLbl(pnlSearch, "EA", 822, 145);
            AddMiniLbl(pnlSearch, "총수량", 882, 145);
            AddMiniLbl(pnlSearch, "낱개가", 946, 145);
            AddMiniLbl(pnlSearch, "공급가", 1020, 145);
            AddMiniLbl(pnlSearch, "부가세", 1114, 145);
            AddMiniLbl(pnlSearch, "금액", 1198, 145);
            AddMiniLbl(pnlSearch, "참고사항", 1292, 145);

            // R5: 전표상세 입력칸
            StyleTb(txtJpNm, 38, 200, 167); txtJpNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtJpCd, 276, 80, 167);
            StyleTb(txtBar, 360, 110, 167);
            StyleTb(txtUnit, 474, 80, 167);   // 규격
            StyleTb(txtDanwi, 558, 50, 167);
            StyleCbo(cboGubun, 612, 64, 167, false);  // 구분
            StyleNum(txtCnt, 680, 46, 167);
            txtCnt.ReadOnly = true; txtCnt.TabStop = false; txtCnt.BackColor = Color.FromArgb(245, 247, 252);
            StyleCbo(cboDanwi, 730, 56, 167, false);  // 단위
            StyleNum(txtBoxQty, 790, 56, 167);
            StyleNum(txtEaQty, 850, 56, 167);
            StyleNum(txtTotQty, 910, 60, 167);
            StyleNum(txtEaGa, 974, 70, 167);
            StyleNum(txtAmt, 1048, 90, 167);
            StyleNum(txtVat, 1142, 80, 167);
            StyleNum(txtHap, 1226, 90, 167);
            StyleTb(txtMemo, 1320, 140, 167);
            txtVatGb.Visible = false; txtIbGa.Visible = false; txtLot.Visible = false;
            this.pnlSearch.Controls.AddRange(new Control[] { txtJpNm, txtJpCd, txtBar, txtUnit, txtDanwi, cboGubun, txtCnt, cboDanwi, txtBoxQty, txtEaQty, txtTotQty, txtEaGa, txtAmt, txtVat, txtHap, txtMemo, txtVatGb, txtIbGa, txtLot });

            // R6: 하단 합계 (전잔/현금/카드/통장/할인/현미수/미결어음/한도/현재고/출력여부)
            AddHdr(pnlSearch, "전잔고", 2, 193, 110);
            StyleMoney(txtJunJango, 2, 110, 215);
            AddHdr(pnlSearch, "현금", 112, 193, 90);
            StyleNum(txtCash, 112, 90, 215); txtCash.BackColor = Color.FromArgb(255, 255, 205);
            AddHdr(pnlSearch, "카드", 202, 193, 90);
            StyleNum(txtCard, 202, 90, 215); txtCard.BackColor = Color.FromArgb(255, 255, 205);
            AddHdr(pnlSearch, "통장", 292, 193, 90);
            StyleNum(txtBank, 292, 90, 215); txtBank.BackColor = Color.FromArgb(255, 255, 205);
            AddHdr(pnlSearch, "할인", 382, 193, 90);
            StyleNum(txtHal, 382, 90, 215); txtHal.BackColor = Color.FromArgb(255, 255, 205);
            foreach (var t in new TextBox[] { txtCash, txtCard, txtBank, txtHal })
            {
                t.Enter += Money_Enter; t.Leave += Money_Leave;
            }
            AddHdr(pnlSearch, "현미수", 472, 193, 110);
            StyleMoney(txtHunJango, 472, 110, 215);
            AddHdr(pnlSearch, "미결어음", 582, 193, 100);
            StyleMoney(txtBill, 582, 100, 215);
            AddHdr(pnlSearch, "한도", 682, 193, 100);
            StyleMoney(txtHanKum, 682, 100, 215);
            AddHdr(pnlSearch, "현재고", 782, 193, 120);
            StyleNum(txtHunBox, 782, 60, 215);
            StyleNum(txtHunEa, 842, 60, 215);
            StyleCbo(cboPrnChk, 944, 150, 215, false);
            this.pnlSearch.Controls.AddRange(new Control[] { txtJunJango, txtCash, txtCard, txtBank, txtHal, txtHunJango, txtBill, txtHanKum, txtHunBox, txtHunEa, cboPrnChk });

            // ===== 상품 그리드 =====
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewGubunCombo(56));
            dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항", 180, ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            ApplyGridGroupHeader();   // 수량 그룹(박스수/낱개수/총수량) 더블헤더. 폼 표시 후 다시 적용되도록 BeginInvoke
            this.Shown += (_, _) => BeginInvoke(new Action(ApplyGridGroupHeader));

            // 모든 열 읽기 전용 — 아래 열만 입력
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }
            int[] writable = { 6, 7, 8, 9, 11, 14 };   // 박스수, 낱개수, 총수량, 낱개가, 부가세, 참고사항
            foreach (int wi in writable)
            {
                dgv.Columns[wi].ReadOnly = false;
                dgv.Columns[wi].DefaultCellStyle.BackColor = Color.White;
            }
            dgv.Columns[4].ReadOnly = false;   // 구분 드롭다운
            dgv.EditingControlShowing += dgv_EditingControlShowing;

            WonInput.Attach(txtAmt, txtVat, txtHap, txtCash, txtCard, txtBank, txtHal);
            WonInput.AttachGrid(dgv, 10, 11, 12);   // 그리드 공급가/부가세/금액

            // ===== StatusBar =====
            this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            this.Controls.Add(this.dgv);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label()
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label()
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
        private void AddMiniLbl(Control parent, string text, int x, int y)
        {
            var l = new Label()
            {
                Text = text,
                Font = _miniFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(90, 100, 120),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
            parent.Controls.Add(l);
        }
        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right;
        }
        private static void StyleMoney(TextBox tb, int x, int w, int y)
        {
            StyleNum(tb, x, w, y); tb.ReadOnly = true; tb.BackColor = Color.FromArgb(245, 247, 252); tb.TabStop = false;
        }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
        {
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont;
            cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24); b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false;
        }

        private void ApplyGridGroupHeader()   // "수량" 그룹(박스수/낱개수/총수량) GridGroupHeader 적용
        {
            try
            {
                var idx = new Dictionary<string, int>();
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    var nm = (c.HeaderText ?? "").Trim();
                    if (!idx.ContainsKey(nm))
                    {
                        idx[nm] = c.Index;
                    }
                }
                var groups = new List<(string header, int[] span)>();
                var subs = new Dictionary<int, string>();
                void add(string name, (string nth, string sub)[] subs2)
                {
                    var span = new[] { 0, 0, 0 };
                    for (int s = 0;s< subs2.Length;s++)
                    {
                        var (nth, sub) = subs2[s];
                        var ci = -1;
                        if (idx.TryGetValue(nth, out var v) == true)
                        {
                            if (v >= 0) { ci = v; }
                        }
                        if (ci < 0)
                        {
                            return;
                        }
                        span[s] = ci; subs[ci] = sub;
                    }
                    groups.Add((name, span));
                }
                add("수량", new[] { ("박스수", "박스"), ("낱개수", "낱개"), ("총수량", "총수량") });
                if (groups.Count > 0)
                {
                    GridGroupHeader.Attach(dgv, groups, subs);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1205.ApplyGridGroupHeader", ex);
            }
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
            g.ReadOnly = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            var col = new DataGridViewTextBoxColumn() { HeaderText = text, Width = width };
            var al = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter)
            {
                al = DataGridViewContentAlignment.MiddleCenter;
            }
            else if (align == ContentAlignment.MiddleRight)
            {
                al = DataGridViewContentAlignment.MiddleRight;
            }
            col.DefaultCellStyle = new DataGridViewCellStyle() { Alignment = al, ForeColor = Color.Black };
            return col;
        }
        private DataGridViewComboBoxColumn NewGubunCombo(int width)
        {
            var col = new DataGridViewComboBoxColumn() { HeaderText = "구분", Width = width, FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton };
            col.DefaultCellStyle = new DataGridViewCellStyle() { Alignment = DataGridViewContentAlignment.MiddleCenter, ForeColor = Color.Black };
            col.Items.AddRange(GUBUN_ITEMS);
            return col;
        }
    }
}
