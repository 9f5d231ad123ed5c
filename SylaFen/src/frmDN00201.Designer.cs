using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN00201 : Form
    {
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnNew = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSearchNm = new TextBox();
            cboSCD1 = new ComboBox();
            cboSNm1 = new ComboBox();
            cboStopGb = new ComboBox();
            optSortCode = new RadioButton();
            optSortName = new RadioButton();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            cboCustCd = new ComboBox();
            cboSearchOrGb = new ComboBox();
            lblSrch = new Label();
            lblSort1 = new Label();
            lblStopS = new Label();
            lblCustS = new Label();
            lblOrGbS = new Label();
            pnlLeft = new Panel();
            pnlCenter = new Panel();
            pnlRight = new Panel();
            dgv = new DataGridView();
            splitter = new Splitter();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            tcMain = new TabControl();
            tabBasic = new TabPage("기본정보");
            tabOption = new TabPage("옵션정보");
            tabBarcode = new TabPage("바코드");
            tabSalePrice = new TabPage("매출특별단가");
            tabBuyPrice = new TabPage("매입특별단가");
            txtJpCd = new TextBox();
            txtJPNM = new TextBox();
            txtYakName = new TextBox();
            txtCarName = new TextBox();
            txtUNIT = new TextBox();
            txtDANWI = new TextBox();
            txtBOXCNT = new TextBox();
            txtKG = new TextBox();
            txtSeq = new TextBox();
            txtFmcode = new TextBox();
            txtMcCode = new TextBox();
            txtCode = new TextBox();
            txtCust = new TextBox();
            txtMadeCode = new TextBox();
            txtMadeCust = new TextBox();
            cboSilsa = new ComboBox();
            cboVat = new ComboBox();
            cboStop = new ComboBox();
            cboOrGb = new ComboBox();
            cboSuGbCd = new ComboBox();
            cboSuGbNm = new ComboBox();
            cboDSCD = new ComboBox();
            cboDSNM = new ComboBox();
            cboJSCD = new ComboBox();
            cboJSNM = new ComboBox();
            cboSSCD = new ComboBox();
            cboSSNM = new ComboBox();
            cboPCD1 = new ComboBox();
            cboPNm1 = new ComboBox();
            cboPCd2 = new ComboBox();
            cboPNm2 = new ComboBox();
            cboLotCd = new ComboBox();
            cboLotNm = new ComboBox();
            txtOrigin1 = new TextBox();
            txtOrigin2 = new TextBox();
            txtLife = new TextBox();
            cboLife = new ComboBox();
            cboPojang = new ComboBox();
            cboKeepway1 = new ComboBox();
            cboKeepway2 = new ComboBox();
            txtCalcul = new TextBox();
            cboCalcul = new ComboBox();
            txtBOXGAa = new TextBox();
            txtBOXGAb = new TextBox();
            txtBOXGAc = new TextBox();
            txtBOXGAd = new TextBox();
            txtBOXGAe = new TextBox();
            txtBOXGAf = new TextBox();
            txtBOXGAg = new TextBox();
            txtBOXGAh = new TextBox();
            txtEAGAa = new TextBox();
            txtEAGAb = new TextBox();
            txtEAGAc = new TextBox();
            txtEAGAd = new TextBox();
            txtEAGAe = new TextBox();
            txtEAGAf = new TextBox();
            txtEAGAg = new TextBox();
            txtEAGAh = new TextBox();
            txtSuYul = new TextBox();
            txtPoint = new TextBox();
            txtANCNT = new TextBox();
            cboDanGb = new ComboBox();
            chkGong = new CheckBox();
            chkChange = new CheckBox();
            mskStYmd = new TextBox();
            mskEdYmd = new TextBox();
            mskdealStYmd = new TextBox();
            mskdealEdYmd = new TextBox();
            txtLastYmd = new TextBox();
            txtBoxBar = new TextBox();
            btnBoxBar = new Button();
            txtEaBar = new TextBox();
            btnEaBar = new Button();
            txtMEMO = new TextBox();
            dgvSalePrice = new DataGridView();
            dgvBuyPrice = new DataGridView();
            txtSortJpCd = new TextBox();
            txtSortJpNm = new TextBox();
            txtCust1 = new TextBox();
            txtCode1 = new TextBox();
            cboDsLotCd = new ComboBox();
            cboDsLotNm = new ComboBox();
            txtBYula = new TextBox();
            txtBYulb = new TextBox();
            txtBYulc = new TextBox();
            txtBYuld = new TextBox();
            txtBYule = new TextBox();
            txtBYulf = new TextBox();
            txtBYulg = new TextBox();
            txtBYulh = new TextBox();
            txtYula = new TextBox();
            txtYulb = new TextBox();
            txtYulc = new TextBox();
            txtYuld = new TextBox();
            txtYule = new TextBox();
            txtYulf = new TextBox();
            txtYulg = new TextBox();
            txtYulh = new TextBox();
            TxtPerb = new TextBox();
            TxtPerc = new TextBox();
            TxtPerd = new TextBox();
            TxtPere = new TextBox();
            TxtPerf = new TextBox();
            TxtPerg = new TextBox();
            TxtPerh = new TextBox();
            txtBGa = new TextBox();
            txtGa = new TextBox();
            txtBoxGa = new TextBox();
            txtEaGa = new TextBox();
            btnDangaSearch = new Button();
            btnDangaSave = new Button();
            btnDangaIlgwal = new Button();
            dgvOrder = new DataGridView();
            cboSearchLotCd = new ComboBox();
            cboSearchLotNm = new ComboBox();
            cboSvDsCd = new ComboBox();
            cboSvDsNm = new ComboBox();
            btnDsSearch = new Button();
            btnDsAll = new Button();
            btnDsRev = new Button();
            btnDsClear = new Button();
            btnDsIlgwal = new Button();
            btnDsSave = new Button();
            dgvLot = new DataGridView();
            cboSearchLotCd1 = new ComboBox();
            cboSearchLotNm1 = new ComboBox();
            cboSearchLotCd2 = new ComboBox();
            cboSearchLotNm2 = new ComboBox();
            btnLotSearch = new Button();
            btnLotAll = new Button();
            btnLotRev = new Button();
            btnLotClear = new Button();
            btnLotIlgwal = new Button();
            btnLotSave = new Button();
            // Layout is suspended so the hundreds of property changes below don't each trigger a
            // relayout. ResumeLayout(false) followed by PerformLayout at the end runs a single
            // pass once every control is in place.
            SuspendLayout();

            // ── Form ──────────────────────────────────────────
            Text = "상품등록";
            Tag = "FRMDN00201";
            Font = new Font("굴림", 10f, FontStyle.Bold);
            BackColor = Color.FromArgb(240, 242, 248);
            // With scaling off, every hard-coded pixel position in the search panel stays exact
            // regardless of system DPI or font.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(800, 500);
            // Key events reach the form before the focused control, so the function-key shortcuts
            // in the toolbar captions (F6–F12, ESC) can be handled at form level whatever has
            // focus.
            KeyPreview = true;
            // Hangul input is the default for the form. txtCustNm and txtSearchNm set it again
            // because they take name text.
            ImeMode = ImeMode.Hangul;
            Size = new Size(1300, 800);

            // ── 툴바 ──────────────────────────────────────────
            tsMain.BackColor       = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle      = ToolStripGripStyle.Hidden;
            tsMain.Padding        = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer       = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)", DrawIcon_Search(),     ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew,        "입력(F7)", DrawIcon_New(),        ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)", DrawIcon_Save(),       ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete,     "삭제(F11)", DrawIcon_Delete(),     ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)", DrawIcon_Print(),      ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(),      ToolBarHelper.TbColorExcel);
            // Print setup reuses the print icon and is told apart only by its caption and colour.
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(),      ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),      ToolBarHelper.TbColorClose);

            // These colours are assigned after SetTsBtn, so they take effect over any background
            // that call sets.
            btnSearch.BackColor     = Color.FromArgb(30, 100, 200);
            btnNew.BackColor        = Color.FromArgb(40, 140,  60);
            btnSave.BackColor       = Color.FromArgb( 20,  40, 120);
            btnDelete.BackColor     = Color.FromArgb(190,  30,  30);
            btnPrint.BackColor      = Color.FromArgb(100, 110, 120);
            btnExcel.BackColor      = Color.FromArgb( 33, 115,  70);
            btnPrintSetup.BackColor = Color.FromArgb( 90, 100, 110);
            btnClose.BackColor      = Color.FromArgb(140,  30,  30);

            // Print setup sits between print and Excel in the toolbar, unlike the order in which
            // the buttons were configured above.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnNew, btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ── pnlSearch ─────────────────────────────────────
            // 라벨: 약간 회색배경 표 헤더 / 입력칸: 흰색
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 120;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding   = new Padding(0, 2, 4, 2);

            var _lFont  = new Font("굴림", 10f, FontStyle.Bold);
            var _lCol   = Color.FromArgb(214, 219, 227);
            // Labels are 2 px shorter than inputs. The search-row label uses _H instead so that it
            // lines up with its text box.
            int _LH     = 22;   // 라벨 높이
            int _H      = 24;   // 입력칸 높이
            int _r1y    = 2;           // 상단 라벨 Y
            int _r1ciy  = _r1y + _LH;  // 상단 입력 Y
            int _r2y    = _r1ciy + _H; // 중단 라벨 Y
            int _r2ciy  = _r2y + _LH;  // 중단 입력 Y
            // The rows stack as label, input, label, input, search: 2, 24, 48, 70, 94. The search
            // row ends at 94 + 24 = 118, inside the 120 px panel height, so changing _LH or _H
            // also means changing pnlSearch.Height.
            int _r3y    = _r2ciy + _H; // 검색 행 Y
            int _csY    = _r3y;        // 코드순/상품명순 Y

            optSortCode.Text     = "코드순";
            optSortCode.Font     = _lFont;
            // Product-name order is the starting sort. The two radios share pnlSearch as their
            // container, so they act as one group.
            optSortCode.Checked  = false;
            optSortName.Text     = "상품명순";
            optSortName.Font     = _lFont;
            optSortName.Checked  = true;


            int _LB=0, _AW=280, _LG=130, _PW=65, _BW=80;
            // Column edges: _A0 = 0, _A1 = 280, _A2 = 410, _A3 = 475. _A3 is the right edge that
            // the search row and the filter row both align to.
            int _A0=_LB,  _A1=_LB+_AW,  _A2=_A1+_LG,  _A3=_A2+_PW;
            // 매입처 (280px, 위치0)
            lblCustS.Text        = "매입처";
            lblCustS.AutoSize    = false;
            lblCustS.Size        = new Size(_AW, _LH);
            lblCustS.TextAlign   = ContentAlignment.MiddleCenter;
            lblCustS.Font        = _lFont;
            lblCustS.BackColor   = _lCol;
            lblCustS.BorderStyle = BorderStyle.FixedSingle;
            lblCustS.Location    = new Point(_A0, _r2y);
            // 매입처 검색란 (200px) + 코드(52px) + […](28px)
            txtCustNm.Location    = new Point(_A0, _r2ciy);
            txtCustNm.Size        = new Size(200, _H);
            txtCustNm.Font        = _lFont;
            txtCustNm.BackColor   = Color.White;
            txtCustNm.ImeMode     = ImeMode.Hangul;
            txtCustCd.Location    = new Point(_A0+200, _r2ciy);
            txtCustCd.Size        = new Size(52, _H);
            txtCustCd.Font        = _lFont;
            txtCustCd.BackColor   = Color.White;
            // Codes of up to 20 characters are accepted, even though the box is only 52 px wide
            // and longer codes scroll.
            txtCustCd.MaxLength   = 20;
            btnPickCust.Text      = "…";
            btnPickCust.Location  = new Point(_A0+252, _r2ciy);
            btnPickCust.Size      = new Size(28, _H);
            btnPickCust.Font      = new Font("굴림", 9f, FontStyle.Bold);
            btnPickCust.FlatStyle = FlatStyle.Flat;
            btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
            btnPickCust.ForeColor = Color.White;
            // The combo is added to the panel but kept hidden at zero size. The visible customer
            // pick goes through txtCustNm, txtCustCd and btnPickCust.
            cboCustCd.Location    = new Point(0, 0);
            cboCustCd.Size        = new Size(0, 0);
            cboCustCd.Visible     = false;
            // 거래구분
            lblStopS.Text        = "거래구분";
            lblStopS.AutoSize    = false;
            lblStopS.Size        = new Size(_PW, _LH);
            lblStopS.TextAlign   = ContentAlignment.MiddleCenter;
            lblStopS.Font        = _lFont;
            lblStopS.BackColor   = _lCol;
            lblStopS.BorderStyle = BorderStyle.FixedSingle;
            lblStopS.Location    = new Point(_A2, _r2y);
            cboStopGb.Location       = new Point(_A2, _r2ciy);
            cboStopGb.Size           = new Size(_PW, _H);
            cboStopGb.Font           = _lFont;
            cboStopGb.DropDownStyle  = ComboBoxStyle.DropDownList;
            // 검색
            lblSrch.Text        = "검색";
            lblSrch.AutoSize    = false;
            lblSrch.Size        = new Size(_BW, _H);
            lblSrch.TextAlign   = ContentAlignment.MiddleCenter;
            lblSrch.Font        = _lFont;
            lblSrch.BackColor   = _lCol;
            lblSrch.BorderStyle = BorderStyle.FixedSingle;
            lblSrch.Location    = new Point(_A0, _r3y);
            txtSearchNm.Location = new Point(_A0+_BW, _r3y);
            // Width 475 − 156 − 0 − 80 = 239, so the box spans 80..319. The 156 px left over holds
            // the two sort radios (323..391 and 395..475) with 4 px gaps.
            txtSearchNm.Size     = new Size(_A3 - 156 - _A0 - _BW, _H);
            // 코드순/상품명순
            optSortCode.Location = new Point(_A3 - 152, _csY);
            optSortCode.Size     = new Size(68, 24);
            optSortName.Location = new Point(_A3 - 80,  _csY);
            optSortName.Size     = new Size(80, 24);
            txtSearchNm.Font      = _lFont;
            txtSearchNm.ImeMode   = ImeMode.Hangul;
            // 주문구분 (130px, 위치1)
            lblOrGbS.Text        = "주문구분";
            lblOrGbS.AutoSize    = false;
            lblOrGbS.Size        = new Size(_LG, _LH);
            lblOrGbS.TextAlign   = ContentAlignment.MiddleCenter;
            lblOrGbS.Font        = _lFont;
            lblOrGbS.BackColor   = _lCol;
            lblOrGbS.BorderStyle = BorderStyle.FixedSingle;
            lblOrGbS.Location    = new Point(_A1, _r2y);
            cboSearchOrGb.Location     = new Point(_A1, _r2ciy);
            cboSearchOrGb.Size         = new Size(_LG, _H);
            cboSearchOrGb.Font         = _lFont;
            // Unlike the other search combos, order type allows typed text as well as list picks.
            cboSearchOrGb.DropDownStyle = ComboBoxStyle.DropDown;
            // 숨김 요소
            cboSNm1.Visible   = false;
            cboSCD1.Visible   = false;
            lblSort1.Visible  = false;

            pnlSearch.Controls.AddRange(new Control[]
            {
                optSortCode, optSortName, lblCustS, txtCustNm, txtCustCd, btnPickCust, cboCustCd,
                lblStopS, cboStopGb, lblSrch, txtSearchNm, lblOrGbS, cboSearchOrGb,
                cboSNm1, cboSCD1, lblSort1
            });

            // 필터 전용 콤보
            cboFDsLot = new ComboBox();
            cboFLot   = new ComboBox();
            cboFSort1 = new ComboBox();
            cboFSort2 = new ComboBox();
            cboFSort3 = new ComboBox();
            lblFDsLot = new Label();
            lblFLot   = new Label();
            lblFSort1 = new Label();
            lblFSort2 = new Label();
            lblFSort3 = new Label();
            var _filterLbls  = new Label[]    { lblFDsLot, lblFLot, lblFSort1, lblFSort2, lblFSort3 };
            var _filterCbos  = new ComboBox[] { cboFDsLot, cboFLot, cboFSort1, cboFSort2, cboFSort3 };
            string[] _filterTitles = { "담당구역", "위치", "대분류", "중분류", "소분류" };
            // 475 / 5 = 95 px per filter. The last column takes _A3 − _fx, so any remainder from
            // integer division lands there and the row always ends exactly at _A3.
            int _fWidth = (_A3 - _LB) / 5;
            for (int _fi = 0; _fi < 5; _fi++)
            {
                int _fx = _LB + _fWidth * _fi;
                int _fw = _fi == 4 ? _A3 - _fx : _fWidth;
                _filterLbls[_fi].Text        = _filterTitles[_fi];
                _filterLbls[_fi].AutoSize    = false;
                _filterLbls[_fi].Size        = new Size(_fw, _LH);
                _filterLbls[_fi].TextAlign   = ContentAlignment.MiddleCenter;
                _filterLbls[_fi].Font        = _lFont;
                _filterLbls[_fi].BackColor   = _lCol;
                _filterLbls[_fi].BorderStyle = BorderStyle.FixedSingle;
                _filterLbls[_fi].Location    = new Point(_fx, _r1y);
                _filterCbos[_fi].Location      = new Point(_fx, _r1ciy);
                _filterCbos[_fi].Size          = new Size(_fw, _H);
                _filterCbos[_fi].Font          = _lFont;
                _filterCbos[_fi].DropDownStyle = ComboBoxStyle.DropDownList;
                // Each filter combo carries its own string list in Tag, kept separate from the
                // displayed Items.
                _filterCbos[_fi].Tag = new List<string>();
                // A leading blank item at index 0 makes "no filter" the starting selection.
                _filterCbos[_fi].Items.Add("");
                _filterCbos[_fi].SelectedIndex = 0;
            }
            // The cascade handlers are attached only after the loop has set SelectedIndex = 0.
            // That way initialising the combos does not fire LoadFilterJungBunRyu or
            // LoadFilterSoBunRyu during construction. Changing the large category reloads the
            // middle one, and changing the middle reloads the small one.
            cboFSort1.SelectedIndexChanged += (s0, e0) => LoadFilterJungBunRyu();
            cboFSort2.SelectedIndexChanged += (s0, e0) => LoadFilterSoBunRyu();

            pnlSearch.Controls.AddRange(_filterLbls);
            pnlSearch.Controls.AddRange(_filterCbos);

            // ── 3분할 ─────────────────────────────────────────
            pnlLeft.Dock       = DockStyle.Left;
            pnlLeft.Width      = 500;
            pnlLeft.BackColor  = Color.FromArgb(240, 242, 248);
            pnlLeft.Padding    = new Padding(2);

            tcMain.Dock        = DockStyle.Fill;
            tcMain.Font        = new Font("굴림", 10f, FontStyle.Bold);
            tcMain.ItemSize    = new Size(80, 22);

            // The sale-price page is renamed here, before its setup method runs.
            tabSalePrice.Text = "계약단가";
            // tabDsArea and tabLot are created here, before SetupTabDsArea and SetupTabLot below,
            // which fill them.
            tabDsArea   = new TabPage("담당구역관리");
            tabLot      = new TabPage("위치관리");
            SetupTabOption();
            SetupTabBarcode();
            SetupTabBasic();
            SetupTabSalePrice();
            SetupTabDsArea();
            SetupTabLot();
            SetupTabBuyPrice();
            tabBuyPrice.Text  = "매입특별단가";

            // Only these three pages are placed on the tab control. The other pages are set up but
            // not added to it.
            tcMain.TabPages.AddRange(new[] { tabBasic, tabDsArea, tabLot });

            pnlLeft.Controls.Add(tcMain);

            // ── 중앙 패널(pnlCenter) ──
            pnlCenter.Dock       = DockStyle.Left;
            pnlCenter.BorderStyle = BorderStyle.FixedSingle;
            pnlCenter.Width      = 290;
            pnlCenter.BackColor  = Color.FromArgb(240, 242, 248);
            pnlCenter.Padding    = new Padding(0);

            // ── Splitter: X-dock + enabled=false → 드래그 완전 불가 ──
            splitter.Dock         = DockStyle.Left;
            splitter.Width        = 6;
            splitter.BackColor    = Color.FromArgb(200, 210, 230);
            // Disabled together with the default cursor, the splitter neither drags nor suggests
            // it can. It only draws a 6 px divider between the left and centre panels.
            splitter.Enabled      = false;
            splitter.Cursor       = Cursors.Default;
            splitter.MinExtra     = 0;
            // MinSize takes pnlLeft.Width as it is at this moment (500). Later changes to the left
            // panel's width are not reflected here.
            splitter.MinSize      = pnlLeft.Width;  // 원래 좌측 패널 너비

            SetupMainGrid();

            // ── 우측: dgv Fill + pnlSearch Top (pnlRight) ──────
            pnlRight.Dock        = DockStyle.Fill;
            pnlRight.BorderStyle = BorderStyle.FixedSingle;
            pnlRight.Padding     = new Padding(0);
            dgv.Dock             = DockStyle.Fill;
            pnlRight.Controls.Add(dgv);
            // Inside pnlRight, the control added last is docked first. pnlSearch therefore takes
            // the top 120 px and dgv fills what remains below it. Swapping these two lines would
            // let the grid cover the search panel.
            pnlRight.Controls.Add(pnlSearch);

            // ── 상태바 ────────────────────────────────────────
            stBar.BackColor       = Color.FromArgb(51, 68, 100);
            lblStatus.ForeColor   = Color.White;
            lblStatus.Text        = "";
            stBar.Items.Add(lblStatus);

            // ── Controls.Add: 하단에서부터 역순 (WinForms DockLayout 핵심) ──
            // 추가 순서가 clientArea 할당 순서를 결정하므로 반드시 지켜야 함
            Controls.Add(pnlRight);   // 2순위 DockStyle.Fill
            Controls.Add(pnlCenter);  // 3순위 DockStyle.Left 290px
            Controls.Add(splitter);   // 4순위 DockStyle.Left 6px (disabled)
            Controls.Add(pnlLeft);    // 5순위 DockStyle.Left 500px
            Controls.Add(tsMain);     // 6순위 DockStyle.Top
            Controls.Add(stBar);      // 7순위 DockStyle.Bottom
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
