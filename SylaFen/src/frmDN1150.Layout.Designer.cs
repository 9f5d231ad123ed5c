using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN1150 : Form
    {
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnSave = new ToolStripButton(); btnDelete = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnSettings = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlHdr = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button(); cboDanGb = new ComboBox(); cboJUNNO = new ComboBox(); cboCENTER = new ComboBox(); cboBuse = new ComboBox(); cboSacd = new ComboBox(); lblCustMg = new Label(); txtJpCd = new TextBox(); txtJEPUM = new TextBox(); btnPickJp = new Button(); txtUNIT = new TextBox(); txtJpDanwi = new TextBox(); cboGUBUN = new ComboBox(); cboDANWI = new ComboBox(); txtSoQty = new TextBox(); txtOrQty = new TextBox(); txtOrBox = new TextBox(); txtVatGb = new TextBox(); txtMEMO = new TextBox(); btnAdd = new Button();
            dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // ── Form ─────────────────────────────────────────────────
            Text = "발주등록"; Tag = "FRMDN1150"; BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None; MinimumSize = new Size(1380, 720); KeyPreview = true;
            Size = new Size(1500, 820);

            // ── Toolbar — 네이비 바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch,   "조회(F6)",  Ic("V"), Color.FromArgb(0,100,180));
            SetTsBtn(btnSave,     "저장(F8)",  Ic("S"), Color.FromArgb(20,40,120));
            SetTsBtn(btnDelete,   "삭제(F11)", Ic("D"), Color.FromArgb(190,30,30));
            SetTsBtn(btnPrint,    "출력(F9)",  Ic("P"), Color.FromArgb(70,110,90));
            SetTsBtn(btnExcel,    "엑셀(F10)", Ic("E"), Color.FromArgb(30,120,70));
            SetTsBtn(btnSettings, "설정(F12)", Ic("T"), Color.FromArgb(90,100,110));
            SetTsBtn(btnClose,    "종료(ESC)", Ic("X"), Color.FromArgb(140,30,30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

            // ── 헤더 패널 ─────────────────────────────
            pnlHdr.Dock = DockStyle.Top; pnlHdr.Height = 48; pnlHdr.BackColor = Color.FromArgb(228, 232, 242);
            AddHdr(pnlHdr, "발주일", 2, 1, 158);
            StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23); StyleNum(txtDD, 84, 34, 23);
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
            Button btnCal = new Button(); btnCal.SetBounds(118, 23, 42, 24); btnCal.Text = "📅";
            btnCal.FlatStyle = FlatStyle.Flat; btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
            btnCal.Font = new Font("Segoe UI Symbol", 10f); btnCal.Cursor = Cursors.Hand; btnCal.TabStop = false;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
            pnlHdr.Controls.Add(btnCal);
            AddHdr(pnlHdr, "매입처", 160, 1, 323);
            // 매입처: txtCustNm + txtCustCd(읽기전용). btnPickCust는 숨김.
            StyleTb(txtCustNm, 160, 257, 23); txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtCustCd, 417, 66, 23); txtCustCd.ReadOnly = true; txtCustCd.BackColor = Color.FromArgb(238, 240, 246);
            StylePick(btnPickCust, 0, 23); btnPickCust.Text = "…"; btnPickCust.SetBounds(0, 0, 0, 0); btnPickCust.Visible = false;
            AddHdr(pnlHdr, "전표", 483, 1, 70);
            StyleCbo(cboJUNNO, 483, 70, 23, true);
            var lblDanGb = AddHdr(pnlHdr, "단가구분", 553, 1, 80);
            StyleCbo(cboDanGb, 553, 80, 23);
            lblDanGb.Visible = false; cboDanGb.Visible = false;   // 단가구분 — 숨김
            lblCustMg.SetBounds(0, 23, 0, 24);
            lblCustMg.BorderStyle = BorderStyle.FixedSingle; lblCustMg.TextAlign = ContentAlignment.MiddleCenter;
            lblCustMg.BackColor = Color.White; lblCustMg.Visible = false;
            pnlHdr.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, txtCustNm, txtCustCd, btnPickCust, cboJUNNO, cboDanGb, lblCustMg });

            // 발주목록 버튼
            btnOrdList = new Button(); btnOrdList.Text = "발주목록"; btnOrdList.SetBounds(553, 23, 90, 24);
            btnOrdList.FlatStyle = FlatStyle.Flat; btnOrdList.FlatAppearance.BorderSize = 0;
            btnOrdList.BackColor = Color.FromArgb(30, 110, 90); btnOrdList.ForeColor = Color.White;
            btnOrdList.Font = new Font("굴림", 10f, FontStyle.Bold); btnOrdList.Cursor = Cursors.Hand; btnOrdList.TabStop = false;
            btnOrdList.Click += btnOrdList_Click;
            pnlHdr.Controls.Add(btnOrdList);

            // (중분류/부서/담당자 콤보 — 숨김)
            StyleCbo(cboCENTER, 0, 150, 71); StyleCbo(cboBuse, 0, 140, 71); StyleCbo(cboSacd, 0, 140, 71);
            cboCENTER.Visible = false; cboBuse.Visible = false; cboSacd.Visible = false;
            pnlHdr.Controls.AddRange(new Control[] { cboCENTER, cboBuse, cboSacd });

            // ── 상품 입력 바
            var pnlJp = new Panel { Dock = DockStyle.Top, Height = 48, BackColor = Color.FromArgb(236, 240, 248) };
            _hdJp = AddHdr(pnlJp, "상품", 2, 1, 288);
            // 상품명(txtJEPUM) 입력 라인.
            StyleTb(txtJEPUM, 2, 208, 23); txtJEPUM.ImeMode = ImeMode.Hangul;
            // 품번(txtJpCd) = 읽기전용.
            StyleTb(txtJpCd, 210, 80, 23); txtJpCd.ReadOnly = true; txtJpCd.BackColor = Color.FromArgb(238, 240, 246);
            btnPickJp.Visible = false;
            // 바코드 입력 라인은 숨김.
            txtBar = new TextBox(); _hdBar = AddHdr(pnlJp, "바코드", 0, 1, 0); StyleTb(txtBar, 0, 0, 23); txtBar.ImeMode = ImeMode.Disable; txtBar.TabStop = false; txtBar.Visible = false; _hdBar.Visible = false;
            // 3개월전 / 2개월전 / 1개월전 / 평균 / 전월매출 / 현재고 / 당월매출
            txtM3 = new TextBox(); txtM2 = new TextBox(); txtM1 = new TextBox(); txtAvg = new TextBox(); txtPrev = new TextBox(); txtHun = new TextBox(); txtDang = new TextBox();
            txtAvgB = new TextBox(); txtPrevB = new TextBox(); txtDangB = new TextBox(); txtHunB = new TextBox(); txtSoB = new TextBox();
            _hdM3 = AddHdr(pnlJp, "3월전", 0, 1, 50); _hdM2 = AddHdr(pnlJp, "2월전", 0, 1, 50); _hdM1 = AddHdr(pnlJp, "1월전", 0, 1, 50);
            _hdAvg = AddHdr(pnlJp, "3개월평균", 0, 1, 76); _hdPrev = AddHdr(pnlJp, "전월매출", 0, 1, 60); _hdHun = AddHdr(pnlJp, "현재고", 0, 1, 56); _hdDang = AddHdr(pnlJp, "당월매출", 0, 1, 62);
            foreach (var t in new[] { txtM3, txtM2, txtM1, txtAvg, txtPrev, txtHun, txtDang, txtAvgB, txtPrevB, txtDangB, txtHunB })
            { StyleNum(t, 0, 50, 23); t.ReadOnly = true; t.TabStop = false; t.BackColor = Color.FromArgb(238, 240, 246); }
            pnlJp.Controls.AddRange(new Control[] { txtBar, txtM3, txtM2, txtM1, txtAvg, txtPrev, txtHun, txtDang, txtAvgB, txtPrevB, txtDangB, txtHunB });
            // 박스 세분화 입력창 — 화면에는 숨김
            foreach (var bx in new[] { txtAvgB, txtPrevB, txtDangB, txtHunB }) bx.Visible = false;
            _hdUnit = AddHdr(pnlJp, "규격", 294, 1, 90); StyleTb(txtUNIT, 294, 90, 23); txtUNIT.ReadOnly = true; txtUNIT.BackColor = Color.FromArgb(238, 240, 246);
            var lblGubun = AddHdr(pnlJp, "구분", 384, 1, 70); StyleCbo(cboGUBUN, 384, 70, 23); lblGubun.Visible = false; cboGUBUN.Visible = false;  // 구분 — 사용 안 함, 숨김
            cboGUBUN.DropDownStyle = ComboBoxStyle.DropDownList; cboGUBUN.Enabled = false; cboGUBUN.TabStop = false;
            _hdDanwi = AddHdr(pnlJp, "단위", 384, 1, 60); StyleCbo(cboDANWI, 384, 60, 23);
            _hdSo = AddHdr(pnlJp, "소요량", 444, 1, 80); StyleNum(txtSoQty, 444, 80, 23); StyleNum(txtSoB, 444, 40, 23); txtSoB.Visible = false; foreach (var s in new[] { txtSoB, txtSoQty }) { s.ReadOnly = true; s.TabStop = false; s.BackColor = Color.FromArgb(238, 240, 246); }
            _hdOrBox = AddHdr(pnlJp, "발주박스수", 524, 1, 80); StyleNum(txtOrBox, 524, 80, 23);
            _hdOrQty = AddHdr(pnlJp, "발주량", 604, 1, 80); StyleNum(txtOrQty, 604, 80, 23);
            _hdVat = AddHdr(pnlJp, "과세", 684, 1, 60); StyleTb(txtVatGb, 604, 60, 23); txtVatGb.ReadOnly = true; txtVatGb.BackColor = Color.FromArgb(238, 240, 246);
            _hdMemo = AddHdr(pnlJp, "참고", 664, 1, 160); StyleTb(txtMEMO, 664, 160, 23); txtMEMO.ImeMode = ImeMode.Hangul;
            btnAdd.SetBounds(0, 0, 0, 0); btnAdd.Text = "추가"; btnAdd.Visible = false; btnAdd.FlatStyle = FlatStyle.Flat; btnAdd.BackColor = Color.FromArgb(0, 100, 180); btnAdd.ForeColor = Color.White;
            pnlJp.Controls.AddRange(new Control[] { txtJEPUM, txtJpCd, btnPickJp, txtUNIT, cboGUBUN, cboDANWI, txtSoB, txtSoQty, txtOrBox, txtOrQty, txtVatGb, txtMEMO, btnAdd });
            // 단위코드(txtJpDanwi) — 숨김
            txtJpDanwi.Visible = false; pnlJp.Controls.Add(txtJpDanwi);

            // ── 그리드 ─────────────────────────
            ConfigGrid(dgv, 24); dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("바코드", 90, ContentAlignment.MiddleLeft));
            dgv.Columns[1].Visible = false;
            dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft)); dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 46, ContentAlignment.MiddleCenter)); dgv.Columns.Add(NewCol("구분", 50, ContentAlignment.MiddleCenter)); dgv.Columns[5].Visible = false; dgv.Columns.Add(NewCol("관리단위", 56, ContentAlignment.MiddleCenter));
            // 이전 발주 3기간
            dgv.Columns.Add(NewCol("3개월", 62, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("2개월", 62, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("1개월", 62, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("3개월평균", 76, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("전월매출", 70, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("현재고", 62, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("당월매출", 70, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("소요량", 62, ContentAlignment.MiddleRight));
            var cOr = NewCol("발주량", 62, ContentAlignment.MiddleRight);      dgv.Columns.Add(cOr);     // 인덱스 15
            dgv.Columns.Add(NewCol("납품량", 62, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("납품일", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입고량", 62, ContentAlignment.MiddleRight)); dgv.Columns.Add(NewCol("입고일", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 52, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("발주참고", 150, ContentAlignment.MiddleLeft));
            var cOrBox = NewCol("발주박스수", 76, ContentAlignment.MiddleRight); dgv.Columns.Add(cOrBox);
            cOrBox.DefaultCellStyle.BackColor = Color.FromArgb(255, 248, 225);   // 편집 가능 열 — 연한 노랑
            dgv.Columns.Add(NewCol("납품참고", 150, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("입수", 46, ContentAlignment.MiddleRight));
            // 박스 세분화 — 대상 열별로 (박스, 낱개) 쌍
            foreach (var sp in new[] { ("3개월평균", 70), ("전월매출", 62), ("당월매출", 62), ("현재고", 54), ("소요량", 54), ("납품량", 54), ("입고량", 54) })
            {
                dgv.Columns.Add(NewCol(sp.Item1 + " 박스", sp.Item2, ContentAlignment.MiddleRight));
                dgv.Columns.Add(NewCol(sp.Item1 + " 낱개", sp.Item2, ContentAlignment.MiddleRight));
            }
            {
                // 표시 순서 재배치 (Columns[] 인덱스는 유지됨)
                int[] disp = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, G_AVG, G_AVG_B, G_AVG_E, G_PREVSALE, G_PREV_B, G_PREV_E, G_DANGSALE, G_DANG_B, G_DANG_E, G_HUN, G_HUN_B, G_HUN_E, G_SO, G_SO_B, G_SO_E, G_ORBOX, G_OR, G_OUT, G_OUT_B, G_OUT_E, G_OUTYMD, G_IB, G_IB_B, G_IB_E, G_INYMD, G_VATGB, G_MEMO, G_OUTMEMO, G_CNT };
                for (int i = 0; i < disp.Length; i++) dgv.Columns[disp[i]].DisplayIndex = i;
                // 시스템 숨김 열 — 관리단위·이전 발주 3기간·입수·박스 세분화 열
                var sysHidden = new List<int> { 6, 7, 8, 9, G_CNT };
                sysHidden.AddRange(SPLIT_COLS);
                foreach (var pi in sysHidden)
                {
                    dgv.Columns[pi].Visible = false;
                    GridColumnChooser.SetSystemHidden(dgv.Columns[pi], true);
                }
                dgv.DefaultCellStyle.ForeColor = Color.Black;
                for (int ci = 0; ci < dgv.Columns.Count; ci++) { dgv.Columns[ci].SortMode = DataGridViewColumnSortMode.NotSortable; dgv.Columns[ci].ReadOnly = (ci != G_OR && ci != G_ORBOX); }
                dgv.ReadOnly = false; dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
                cOr.DefaultCellStyle.BackColor = Color.FromArgb(255, 248, 225);   // 편집 가능 열 — 연한 노랑
                foreach (var (ix, clr) in new[] { (new[] { G_AVG, G_AVG_B, G_AVG_E }, Color.FromArgb(232, 242, 255)), (new[] { G_DANGSALE, G_DANG_B, G_DANG_E }, Color.FromArgb(233, 247, 233)), (new[] { G_SO, G_SO_B, G_SO_E }, Color.FromArgb(246, 236, 250)) })
                    foreach (int i in ix) dgv.Columns[i].DefaultCellStyle.BackColor = clr;

                dgv.CellFormatting += dgv_CellFormattingTint;

                // ── 상태바 ────────────────────────────
                stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
                lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
                lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
                stBar.Items.Add(lblStatus);

                Controls.Add(dgv); Controls.Add(pnlJp); Controls.Add(pnlHdr); Controls.Add(tsMain); Controls.Add(stBar);
                DateInputFormatter.Attach(txtYY, txtMM, txtDD);
                ResumeLayout(false); PerformLayout();
            }
        }

        // ── 헬퍼

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text=text, Font=_lblFont, AutoSize=false,
                                  ForeColor=Color.FromArgb(50,60,80),
                                  TextAlign=ContentAlignment.MiddleCenter,
                                  BackColor=Color.FromArgb(214,219,227),
                                  BorderStyle=BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>헤더바 라벨 — 회색 평면 테두리</summary>
        private Label AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                                  ForeColor = Color.FromArgb(50, 60, 80),
                                  TextAlign = ContentAlignment.MiddleCenter,
                                  BackColor = Color.FromArgb(214, 219, 227),
                                  BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
            return lbl;
        }

        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Right;
        }
        // 콤보박스를 분류표 스타일로 — editable=true면 직접 입력 가능(전표)
        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }

        // 분류표 스타일 돋보기(…) 버튼
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24);
            b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White; b.TabStop = false;
        }
    }
}
