#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    // 매출등록(총수량)
    public partial class frmDN1211 : System.Windows.Forms.Form
    {
        private void InitializeComponent_Impl()
        {
            // Every control is created first and positioned afterwards. The layout code below
            // assumes none of these fields is null.
            tsMain = new ToolStrip(); btnNew = new(); btnSave = new(); btnDelete = new(); btnSearch = new(); btnPrint = new(); btnExcel = new(); btnPrintSetup = new(); btnClose = new();
            pnlSearch = new(); txtCustCd = new(); btnPickCust = new(); lblCustMg = new(); btnDealList = new();
            txtCustNm = new(); txtYY = new(); txtMM = new(); txtDD = new();
            cboJunNo = new(); cboChasu = new(); cboCenterCd = new(); cboBuseCd = new(); cboSaCd = new(); cboCarCd = new(); cboDanGb = new();
            txtTelNo1 = new(); txtTelNo2 = new(); txtFaxNo = new(); cboMemo = new();
            txtJpNm = new(); txtJpCd = new(); txtBar = new(); txtUnit = new(); txtDanwi = new(); cboGubun = new(); txtLot = new();
            txtCnt = new(); cboDanwi = new(); txtBoxQty = new(); txtEaQty = new(); txtTotQty = new(); txtIbGa = new(); txtEaGa = new(); txtAmt = new(); txtVat = new(); txtHap = new(); txtMemo = new();
            txtIbAmt = new(); txtIbVat = new(); txtIbHap = new();
            txtJunJango = new(); txtCash = new(); txtCard = new(); txtBank = new(); txtHal = new();
            txtHunJango = new(); txtBill = new(); txtHanKum = new();
            txtHunBox = new(); txtHunEa = new();
            cboPrnChk = new(); txtVatGb = new(); lblSysIns = new(); lblSysUpd = new();
            dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // AutoScaleMode is None because all positions below are fixed pixel coordinates. Font
            // or DPI scaling would pull the headers and the input boxes out of line.
            Text = "매출등록(총수량)"; Tag = "FRMDN1211"; BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1480, 760); KeyPreview = true; Size = new Size(1600, 860);

            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60)); SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120)); SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30)); SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180)); SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120)); SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80)); SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110)); SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnNew, btnSave, btnDelete, new ToolStripSeparator(), btnSearch, btnPrint, CreateChulgoButton(), btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 240; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // 매출일 (헤더가 입력창 바로 위)
            AddHdr(pnlSearch,"매출일",2,1,152);
            StyleTb(txtYY,2,48,23); StyleTb(txtMM,50,34,23); StyleTb(txtDD,84,34,23);
            txtYY.ImeMode = ImeMode.Disable; txtMM.ImeMode = ImeMode.Disable; txtDD.ImeMode = ImeMode.Disable;
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
            pnlSearch.Controls.AddRange(new Control[]{txtYY,txtMM,txtDD});
            AddHdr(pnlSearch,"매출처",154,1,378);
            StyleTb(txtCustNm,154,198,23); txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtCustCd,352,90,23);
            StylePick(btnPickCust,442,23); btnPickCust.Text="…";
            btnDealList.SetBounds(472,23,60,24); btnDealList.Text="목록"; btnDealList.FlatStyle = FlatStyle.Flat; btnDealList.BackColor = Color.FromArgb(80, 100, 140); btnDealList.ForeColor = Color.White;
            pnlSearch.Controls.AddRange(new Control[]{txtCustNm,txtCustCd,btnPickCust,btnDealList});
            AddHdr(pnlSearch,"전표",532,1,70);
            StyleCbo(cboJunNo,532,70,23,true); // 편집 가능 콤보 — 전표 입력/선택
            AddHdr(pnlSearch,"차수",602,1,56);
            // Shows only the round of the selected slip. It is read-only and skipped by Tab, so it
            // is never typed into.
            StyleNum(cboChasu,602,56,23); cboChasu.ReadOnly = true; cboChasu.TabStop = false; cboChasu.BackColor = Color.White; // 선택 전표의 차수만 표시
            pnlSearch.Controls.AddRange(new Control[]{cboJunNo,cboChasu});
            AddHdr(pnlSearch,"공급가",658,1,110);
            StyleMoney(txtIbAmt,658,110,23);
            AddHdr(pnlSearch,"부가세",768,1,100);
            StyleMoney(txtIbVat,768,100,23);
            AddHdr(pnlSearch,"금액",868,1,120);
            StyleMoney(txtIbHap,868,120,23);
            pnlSearch.Controls.AddRange(new Control[]{txtIbAmt,txtIbVat,txtIbHap});
            lblSysIns.SetBounds(1336,1,250,16); lblSysIns.Font = new Font("굴림",8.5f);
            lblSysUpd.SetBounds(1336,19,250,16); lblSysUpd.Font = new Font("굴림",8.5f);
            pnlSearch.Controls.AddRange(new Control[]{lblSysIns,lblSysUpd});
            // 출고센터/영업부서/담당사원/배송부서/단가구분/구분
            AddHdr(pnlSearch,"출고센터",2,49,170);
            StyleCbo(cboCenterCd,2,170,71);
            AddHdr(pnlSearch,"영업부서",172,49,160);
            StyleCbo(cboBuseCd,172,160,71);
            AddHdr(pnlSearch,"담당사원",332,49,160);
            StyleCbo(cboSaCd,332,160,71);
            AddHdr(pnlSearch,"배송부서",492,49,150);
            StyleCbo(cboCarCd,492,150,71);
            AddHdr(pnlSearch,"단가구분",642,49,60);
            StyleCbo(cboDanGb,642,60,71);
            AddHdr(pnlSearch,"구분",702,49,110);
            lblCustMg.SetBounds(702,71,110,24); lblCustMg.BorderStyle = BorderStyle.FixedSingle; lblCustMg.TextAlign = ContentAlignment.MiddleCenter; lblCustMg.BackColor = Color.White;
            pnlSearch.Controls.AddRange(new Control[]{cboCenterCd,cboBuseCd,cboSaCd,cboCarCd,cboDanGb,lblCustMg});
            // 매장전화/휴대폰/FAX/공지사항
            AddHdr(pnlSearch,"매장전화",2,97,130);
            StyleTb(txtTelNo1,2,130,119);
            AddHdr(pnlSearch,"휴대폰",132,97,130);
            StyleTb(txtTelNo2,132,130,119);
            AddHdr(pnlSearch,"FAX",262,97,130);
            StyleTb(txtFaxNo,262,130,119);
            AddHdr(pnlSearch,"공지사항",392,97,480);
            StyleCbo(cboMemo,392,480,119,true);
            pnlSearch.Controls.AddRange(new Control[]{txtTelNo1,txtTelNo2,txtFaxNo,cboMemo});
            // 품목 입력 행
            AddMiniLbl(pnlSearch,"상품명",44,145);      StyleTb(txtJpNm,38,200,167); txtJpNm.ImeMode = ImeMode.Hangul;
            AddMiniLbl(pnlSearch,"코드",248,145);        StyleTb(txtJpCd,256,80,167);
            AddMiniLbl(pnlSearch,"바코드",332,145);        StyleTb(txtBar,340,110,167);
            AddMiniLbl(pnlSearch,"규격",446,145);        StyleTb(txtUnit,454,80,167);
            AddMiniLbl(pnlSearch,"구분",584,145);       StyleTb(txtDanwi,538,50,167);
            StyleCbo(cboGubun,592,64,167);
            // 입수 is display-only here. It is read-only and left out of the Tab order.
            AddMiniLbl(pnlSearch,"입수",652,145);        StyleNum(txtCnt,660,46,167); txtCnt.ReadOnly = true; txtCnt.TabStop = false; txtCnt.BackColor = Color.FromArgb(245,247,252);
            AddMiniLbl(pnlSearch,"단위",702,145);      StyleCbo(cboDanwi,710,56,167);
            AddMiniLbl(pnlSearch,"BOX",762,145);      StyleNum(txtBoxQty,770,56,167);
            AddMiniLbl(pnlSearch,"EA",822,145);       StyleNum(txtEaQty,830,56,167);
            AddMiniLbl(pnlSearch,"총수량",882,145);     StyleNum(txtTotQty,890,60,167);
            AddMiniLbl(pnlSearch,"낱개가",946,145);      StyleNum(txtEaGa,954,70,167);
            AddMiniLbl(pnlSearch,"공급가",1020,145);       StyleNum(txtAmt,1028,90,167);
            AddMiniLbl(pnlSearch,"부가세",1114,145);       StyleNum(txtVat,1122,80,167);
            AddMiniLbl(pnlSearch,"금액",1198,145);        StyleNum(txtHap,1206,90,167);
            AddMiniLbl(pnlSearch,"참고사항",1292,145);       StyleTb(txtMemo,1300,140,167);
            // These three fields are hidden but still added to the panel, so they can hold values
            // without taking up layout space.
            txtVatGb.Visible = false; txtIbGa.Visible = false; txtLot.Visible = false;
            pnlSearch.Controls.AddRange(new Control[]{txtJpNm,txtJpCd,txtBar,txtUnit,txtDanwi,cboGubun,txtCnt,cboDanwi,txtBoxQty,txtEaQty,txtTotQty,txtEaGa,txtAmt,txtVat,txtHap,txtMemo,txtVatGb,txtIbGa,txtLot});
            // 잔고/현금/카드/통장/할인/현미수/미결/한도/현재고/출력권수(우측)
            AddHdr(pnlSearch,"전잔고",2,193,110);
            StyleMoney(txtJunJango,2,110,215);
            AddHdr(pnlSearch,"현금",112,193,90);
            StyleNum(txtCash,112,90,215); txtCash.BackColor = Color.FromArgb(255,255,205);
            AddHdr(pnlSearch,"카드",202,193,90);
            StyleNum(txtCard,202,90,215); txtCard.BackColor = Color.FromArgb(255,255,205);
            AddHdr(pnlSearch,"통장",292,193,90);
            StyleNum(txtBank,292,90,215); txtBank.BackColor = Color.FromArgb(255,255,205);
            AddHdr(pnlSearch,"할인",382,193,90);
            StyleNum(txtHal,382,90,215); txtHal.BackColor = Color.FromArgb(255,255,205);
            // Only the four payment fields get the Enter/Leave money handlers. The other amount
            // boxes use StyleMoney and are read-only.
            foreach(TextBox mtb in new[]{txtCash,txtCard,txtBank,txtHal}){ mtb.Enter += Money_Enter; mtb.Leave += Money_Leave; }
            AddHdr(pnlSearch,"현미수",472,193,110);
            StyleMoney(txtHunJango,472,110,215);
            AddHdr(pnlSearch,"미결어음",582,193,100);
            StyleMoney(txtBill,582,100,215);
            AddHdr(pnlSearch,"한도",682,193,100);
            StyleMoney(txtHanKum,682,100,215);
            AddHdr(pnlSearch,"현재고",782,193,124);
            StyleNum(txtHunBox,782,60,215);
            StyleNum(txtHunEa,842,60,215);
            StyleCbo(cboPrnChk,924,150,215);
            pnlSearch.Controls.AddRange(new Control[]{txtJunJango,txtCash,txtCard,txtBank,txtHal,txtHunJango,txtBill,txtHanKum,txtHunBox,txtHunEa,cboPrnChk});
            // 그리드
            ConfigGrid(dgv, 26); dgv.Dock = DockStyle.Fill;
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
            // The other pieces reach the columns by these names (colGubun, colTotQty, ...).
            string[] colNames = { "colJpCd", "colJpNm", "colUnit", "colDanwi", "colGubun", "colCnt", "colBoxQty", "colEaQty", "colTotQty", "colEaGa", "colAmt", "colVat", "colHap", "colVatGb", "colMemo" };
            for (int i = 0; i < colNames.Length; i++) dgv.Columns[i].Name = colNames[i];
            // 입력값 글씨 검정
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            ApplyGridGroupHeader(); // 수량 그룹 병합 헤더
            // Shown 시점 재적용
            Shown += (s, e) => BeginInvoke(new System.Action(ApplyGridGroupHeader));
            // Sorting is turned off for every column, and every column starts read-only. The loops
            // below then reopen only the input columns, so the reopening must come after this
            // line.
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }
            // 입력열(박스수6/낱개수7/총수량8/낱개가9/공급가11/참고사항14)만 편집 가능 + 흰 배경
            foreach (int ic in new[]{6,7,8,9,11,14}) { dgv.Columns[ic].ReadOnly = false; dgv.Columns[ic].DefaultCellStyle.BackColor = Color.White; }
            // 구분(4) 콤보 편집 가능
            dgv.Columns[4].ReadOnly = false;
            dgv.EditingControlShowing += dgv_EditingControlShowing;
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // With docking, the control added last is laid out first. stBar and tsMain take the
            // bottom and top edges, pnlSearch docks below the toolbar, and dgv fills the space
            // that remains.
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
            // The date formatter is attached after the three date boxes are created and added, and
            // it gets them in year, month, day order.
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            // Layout is resumed only once, after every control is placed. This avoids repeated
            // relayouts during construction.
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lb = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // The width follows the measured text plus 14 px of padding, so a label grows with its
            // caption. The height is fixed at 20.
            lb.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lb);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lb = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Unlike AddLbl, the width is given by the caller, so the header lines up exactly with
            // the input box placed under it.
            lb.SetBounds(x, y, w, 22);
            parent.Controls.Add(lb);
        }
        private void AddMiniLbl(Control parent, string text, int x, int y)
        {
            var lb = new Label { Text = text, Font = _miniFont, AutoSize = false, ForeColor = Color.FromArgb(90, 100, 120), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Same as AddLbl, but with the smaller font, 12 px of padding and an 18 px height for
            // the item-entry row captions.
            lb.SetBounds(x, y, TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
            parent.Controls.Add(lb);
        }
        /// <summary>
        /// The parameter order is x, width, y, not x, y, width. Calls pass the width before the top
        /// position. The height is always 24.
        /// </summary>
        private static void StyleTb(TextBox tb, int x, int w, int y) { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
        private static void StyleNum(TextBox tb, int x, int w, int y) { StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right; }
        /// <summary>
        /// Money boxes are display-only: read-only, shaded and skipped by Tab.
        /// </summary>
        private static void StyleMoney(TextBox tb, int x, int w, int y) { StyleNum(tb, x, w, y); tb.ReadOnly = true; tb.BackColor = Color.FromArgb(245, 247, 252); tb.TabStop = false; }
        /// <summary>
        /// Only editable combos allow free text. The rest accept only items from their list.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false) { cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        private static void StylePick(Button b, int x, int y) { b.SetBounds(x, y, 30, 24); b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false; }

        // 박스수/낱개수/총수량 위 "수량" 병합 헤더
        private void ApplyGridGroupHeader()
        {
            // Builds the merged "수량" header over the box, each and total-quantity columns. Columns
            // are found by trimmed header text, not by index, so reordering the grid columns does
            // not break the grouping. Renaming one of those headers silently drops it from the
            // group. Any exception is logged and swallowed, so a failure leaves a plain header row
            // and never stops the form from opening.
            try
            {
                var idx = new Dictionary<string, int>();
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    // Only the first column with a given header text is kept, so a duplicate
                    // header maps to the leftmost column.
                    if (!idx.ContainsKey(h)) idx[h] = c.Index;
                }
                var groups = new List<(string, int[])>();
                var subs = new Dictionary<int, string>();

                void AddGroup(string title, (string Col, string Sub)[] cols)
                {
                    var members = new List<int>();
                    foreach (var (col, sub) in cols)
                    {
                        // A listed header that is not in the grid is skipped. The group then holds
                        // only the columns that were found.
                        if (idx.TryGetValue(col, out int ix)) { members.Add(ix); subs[ix] = sub; }
                    }
                    if (members.Count > 0) groups.Add((title, members.ToArray()));
                }

                AddGroup("수량", new[] { ("박스수", "박스"), ("낱개수", "낱개"), ("총수량", "총수량") });
                // Attach is called only when at least one member column exists. With no match the
                // grid keeps its ordinary headers.
                if (groups.Count > 0) GridGroupHeader.Attach(dgv, groups, subs);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1211.ApplyGridGroupHeader", ex); }
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            // Selecting a full row with MultiSelect off means at most one line item is selected at
            // a time. The grid itself stays writable so the per-column ReadOnly settings take
            // effect.
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
            // Visual styles are turned off for the headers so the custom header colours are used.
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White; hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var al = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: al = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: al = DataGridViewContentAlignment.MiddleRight; break;
            }
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = al, ForeColor = Color.Black };
            return col;
        }

        private DataGridViewComboBoxColumn NewGubunCombo(int width)
        {
            var col = new DataGridViewComboBoxColumn { HeaderText = "구분", Width = width, FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter, ForeColor = Color.Black };
            // The combo offers only the GUBUN_ITEMS values. A cell value outside that list is
            // rejected by DataGridViewComboBoxColumn when it is displayed.
            col.Items.AddRange(GUBUN_ITEMS);
            return col;
        }
    }
}
