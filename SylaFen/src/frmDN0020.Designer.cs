using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0020
{
    // ════════════════════════════════════════════
    // InitializeComponent_Impl()
    // ════════════════════════════════════════════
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
            cboSCD1 = new ComboBox(); cboSNm1 = new ComboBox();
            cboStopGb = new ComboBox(); optSortCode = new RadioButton(); optSortName = new RadioButton();
            txtCustNm = new TextBox(); txtCustCd = new TextBox();
            btnPickCust = new Button(); cboCustCd = new ComboBox();
            cboSearchOrGb = new ComboBox();
            lblSrch = new Label();
            lblSort1 = new Label(); lblStopS = new Label(); lblCustS = new Label(); lblOrGbS = new Label();
        pnlLeft = new Panel();
        pnlCenter = new Panel();
        pnlRight = new Panel();
        dgv = new DataGridView();
        splitter    = new Splitter();  stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

        // 기본정보
        tcMain = new TabControl();
    tabBasic   = new TabPage("기본정보");
    tabOption  = new TabPage("옵션정보");
    tabBarcode = new TabPage("바코드");
    tabSalePrice = new TabPage("매출특별단가");
    tabBuyPrice = new TabPage("매입특별단가");
txtJpCd=new TextBox(); txtJPNM=new TextBox(); txtYakName=new TextBox(); txtCarName=new TextBox();
        txtUNIT=new TextBox(); txtDANWI=new TextBox(); txtBOXCNT=new TextBox(); txtKG=new TextBox();
        txtSeq=new TextBox(); txtFmcode=new TextBox(); txtMcCode=new TextBox(); txtCode=new TextBox();
        txtCust=new TextBox(); txtMadeCode=new TextBox(); txtMadeCust=new TextBox();
        cboSilsa=new ComboBox(); cboVat=new ComboBox(); cboStop=new ComboBox(); cboOrGb=new ComboBox();
        cboSuGbCd=new ComboBox(); cboSuGbNm=new ComboBox();
        cboDSCD=new ComboBox(); cboDSNM=new ComboBox(); cboJSCD=new ComboBox(); cboJSNM=new ComboBox();
        cboSSCD=new ComboBox(); cboSSNM=new ComboBox();
        cboPCD1=new ComboBox(); cboPNm1=new ComboBox(); cboPCd2=new ComboBox(); cboPNm2=new ComboBox();
        cboLotCd=new ComboBox(); cboLotNm=new ComboBox();
        txtOrigin1=new TextBox(); txtOrigin2=new TextBox(); txtLife=new TextBox(); cboLife=new ComboBox();
        cboPojang=new ComboBox(); cboKeepway1=new ComboBox(); cboKeepway2=new ComboBox();
        txtCalcul=new TextBox(); cboCalcul=new ComboBox();
        // 원가8칸
        txtBOXGAa=new TextBox();txtBOXGAb=new TextBox();txtBOXGAc=new TextBox();txtBOXGAd=new TextBox();
        txtBOXGAe=new TextBox();txtBOXGAf=new TextBox();txtBOXGAg=new TextBox();txtBOXGAh=new TextBox();
        txtEAGAa=new TextBox();txtEAGAb=new TextBox();txtEAGAc=new TextBox();txtEAGAd=new TextBox();
        txtEAGAe=new TextBox();txtEAGAf=new TextBox();txtEAGAg=new TextBox();txtEAGAh=new TextBox();
        txtSuYul=new TextBox(); txtPoint=new TextBox(); txtANCNT=new TextBox();
        cboDanGb=new ComboBox(); chkGong=new CheckBox(); chkChange=new CheckBox();
        mskStYmd=new TextBox(); mskEdYmd=new TextBox(); mskdealStYmd=new TextBox(); mskdealEdYmd=new TextBox();
        txtLastYmd=new TextBox();
        txtBoxBar=new TextBox(); btnBoxBar=new Button();
        txtEaBar=new TextBox(); btnEaBar=new Button();
        txtMEMO=new TextBox();
        // 단가 탭 grid
        dgvSalePrice = new DataGridView();
        dgvBuyPrice = new DataGridView();

        // 바코드&기타 추가 컨트롤
        txtSortJpCd = new TextBox(); txtSortJpNm = new TextBox();
        txtCust1 = new TextBox(); txtCode1 = new TextBox();
        
        cboDsLotCd = new ComboBox(); cboDsLotNm = new ComboBox(); 
        
        // 매출특별단가 가격 칸
        txtBYula=new TextBox();txtBYulb=new TextBox();txtBYulc=new TextBox();txtBYuld=new TextBox();
        txtBYule=new TextBox();txtBYulf=new TextBox();txtBYulg=new TextBox();txtBYulh=new TextBox();
        txtYula=new TextBox();txtYulb=new TextBox();txtYulc=new TextBox();txtYuld=new TextBox();
        txtYule=new TextBox();txtYulf=new TextBox();txtYulg=new TextBox();txtYulh=new TextBox();
        TxtPerb=new TextBox();TxtPerc=new TextBox();TxtPerd=new TextBox();TxtPere=new TextBox();
        TxtPerf=new TextBox();TxtPerg=new TextBox();TxtPerh=new TextBox();
        txtBGa = new TextBox(); txtGa = new TextBox();
        txtBoxGa = new TextBox(); txtEaGa = new TextBox();
        btnDangaSearch = new Button(); btnDangaSave = new Button(); btnDangaIlgwal = new Button();

            // ==========================================
            // 탭4. 담당구역관리 & 위치관리
            // ==========================================
            tabDsArea = new TabPage("담당구역관리");
            dgvOrder = new DataGridView(); // 좌측 목록
            cboSearchLotCd = new ComboBox(); cboSearchLotNm = new ComboBox();
            cboSvDsCd = new ComboBox(); cboSvDsNm = new ComboBox();
            btnDsSearch = new Button(); btnDsAll = new Button(); btnDsRev = new Button(); 
            btnDsClear = new Button(); btnDsIlgwal = new Button(); btnDsSave = new Button();

            tabLot = new TabPage("위치관리");
            dgvLot = new DataGridView(); // 좌측 목록
            cboSearchLotCd1 = new ComboBox(); cboSearchLotNm1 = new ComboBox();
            cboSearchLotCd2 = new ComboBox(); cboSearchLotNm2 = new ComboBox();
            btnLotSearch = new Button(); btnLotAll = new Button(); btnLotRev = new Button();
            btnLotClear = new Button(); btnLotIlgwal = new Button(); btnLotSave = new Button();
        SuspendLayout();
        // ==========================================
        // Form
        // ==========================================
        Text = "상품등록"; Tag = "FRMDN0020";
        Font = new Font("굴림", 10f, FontStyle.Bold);
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(800, 500);
        KeyPreview = true; ImeMode = ImeMode.Hangul; Size = new Size(1300, 800);

        // ==========================================
        // ToolStrip — ToolBarHelper 아이콘/색상
        // ==========================================
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();

        // 버튼 셋업: 아이콘 생성 후 배경색 덮어씌움
        ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",    DrawIcon_Search(),     ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnNew,        "입력(F7)",    DrawIcon_New(),        ToolBarHelper.TbColorNew);
        ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)",    DrawIcon_Save(),       ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnDelete,     "삭제(F11)",   DrawIcon_Delete(),     ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",    DrawIcon_Print(),      ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)",   DrawIcon_Excel(),      ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)",   DrawIcon_Print(),      ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)",   DrawIcon_Close(),      ToolBarHelper.TbColorClose);
        btnSearch.BackColor     = Color.FromArgb(30, 100, 200);
        btnNew.BackColor        = Color.FromArgb(40, 140, 60);
        btnSave.BackColor       = Color.FromArgb(20, 40, 120);
        btnDelete.BackColor     = Color.FromArgb(190, 30, 30);
        btnPrint.BackColor      = Color.FromArgb(100, 110, 120);
        btnExcel.BackColor      = Color.FromArgb(33, 115, 70);
        btnPrintSetup.BackColor = Color.FromArgb(90, 100, 110);
        btnClose.BackColor      = Color.FromArgb(140, 30, 30);

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnNew, btnSave, btnDelete, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel,
            new ToolStripSeparator(),
            btnClose });

        // ==========================================
        // Panel1 — 검색 영역
        //
        // 행1 (y=2,  h=22): 필터 헤더 [담당구역][위치][대분류][중분류][소분류]
        // 행2 (y=24, h=24): 필터 콤보
        // 행3 (y=48, h=22): [매입처][주문구분][거래구분] 헤더
        // 행4 (y=70, h=24): 매입처명 | 매입처코드 | 버튼 | 주문구분 | 거래구분
        // 행5 (y=94, h=24): [검색][검색창] 정렬방식 코드순·상품명순
        // ==========================================
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 120;   // 5행 필요
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        pnlSearch.Padding   = new Padding(0, 2, 4, 2);

        Font hdrF = new Font("굴림", 10f, FontStyle.Bold);
        Color hdrB = Color.FromArgb(214, 219, 227);

        const int ROW_H1 = 22;   // 행1(헤더) 높이
        const int ROW_C1 = 24;   // 행1(코드) 높이
        const int ROW_H2 = 22;   // 행2(H2) 높이
        const int ROW_C2 = 24;   // 행2(코드) 높이
        const int ROW_PAD = 2;

        // pnlSearch 내 y 위치 계산
        int yRow1H = ROW_PAD;                       // 2
        int yRow1C = yRow1H + ROW_H1;               // 24
        int yRow2H = yRow1C + ROW_C1;               // 48
        int yRow2C = yRow2H + ROW_H2;               // 70
        int yRow3  = yRow2C + ROW_C2;               // 94
        
        int yRow4C = yRow3;                         // 94
        // ── 정렬방식 ──
        optSortCode.Text  = "코드순";
        optSortCode.Font  = hdrF;
        optSortCode.Checked = false;
        optSortName.Text  = "상품명순";
        optSortName.Font  = hdrF;
        optSortName.Checked = true;  // 기본 상품명순

        // ── 레이아웃 기준 좌표 ──
        int pHdrX   = 0;       // 1행 기준 X
        int pHdrW   = 280;      // 매입처
        int pCodeX  = pHdrX + pHdrW;  // 주문구분 X
        int pCodeW  = 130;       // 주문구분
        int qBtnX   = pCodeX + pCodeW;  // 거래구분 X
        int qBtnW   = 65;
        int cellW   = 80;       // 검색 라벨
        int r       = qBtnX + qBtnW;


        // 매입처명 | 매입처코드 | 버튼
        lblCustS.Text        = "매입처";
        lblCustS.AutoSize    = false;
        lblCustS.Size        = new Size(pHdrW, ROW_H1);
        lblCustS.TextAlign   = ContentAlignment.MiddleCenter;
        lblCustS.Font        = hdrF;
        lblCustS.BackColor   = hdrB;
        lblCustS.BorderStyle = BorderStyle.FixedSingle;
        lblCustS.Location    = new Point(pHdrX, yRow2H);

        txtCustNm.Location   = new Point(pHdrX, yRow2C);
        txtCustNm.Size       = new Size(200, ROW_C1);
        txtCustNm.Font       = hdrF;
        txtCustNm.BackColor  = System.Drawing.Color.White;
        txtCustNm.ImeMode    = ImeMode.Hangul;

        txtCustCd.Location   = new Point(pHdrX+200, yRow2C);
        txtCustCd.Size       = new Size(52, ROW_C1);
        txtCustCd.Font       = hdrF;
        txtCustCd.BackColor  = System.Drawing.Color.White;
        txtCustCd.MaxLength  = 20;

		btnPickCust.Text      = "…";
		btnPickCust.Location  = new Point(pHdrX+252, yRow2C);
		btnPickCust.Size      = new Size(28, ROW_C1);
		btnPickCust.Font      = new Font("굴림", 9f, FontStyle.Bold); // 더 작은 폰트
		btnPickCust.FlatStyle = FlatStyle.Flat;
		btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
		btnPickCust.ForeColor = Color.White;

        cboCustCd.Location   = new Point(0, 0);
        cboCustCd.Size       = new Size(0, 0);
        cboCustCd.Visible    = false;

        // 거래구분
        lblStopS.Text        = "거래구분";
        lblStopS.AutoSize    = false;
        lblStopS.Size        = new Size(qBtnW, ROW_H1);
        lblStopS.TextAlign   = ContentAlignment.MiddleCenter;
        lblStopS.Font        = hdrF;
        lblStopS.BackColor   = hdrB;
        lblStopS.BorderStyle = BorderStyle.FixedSingle;
        lblStopS.Location    = new Point(qBtnX, yRow2H);

        cboStopGb.Location             = new Point(qBtnX, yRow2C);
        cboStopGb.Size                 = new Size(qBtnW, ROW_C1);
        cboStopGb.Font                 = hdrF;
        cboStopGb.DropDownStyle        = ComboBoxStyle.DropDownList;

        // 검색
        lblSrch.Text        = "검색";
        lblSrch.AutoSize    = false;
        lblSrch.Size        = new Size(cellW, ROW_C1);
        lblSrch.TextAlign   = ContentAlignment.MiddleCenter;
        lblSrch.Font        = hdrF;
        lblSrch.BackColor   = hdrB;
        lblSrch.BorderStyle = BorderStyle.FixedSingle;
        lblSrch.Location    = new Point(pHdrX, yRow3);
        
		int txtSearchW = r - 156 - (pHdrX + cellW);
        txtSearchNm.Location  = new Point(pHdrX + cellW, yRow3);
        txtSearchNm.Size      = new Size(txtSearchW, ROW_C1);
 
        // 라디오 버튼: 검색창 오른쪽, 우측 끝 정렬
        optSortCode.Location = new Point(r - 152, yRow4C);
        optSortCode.Size     = new Size(68, 24);
        optSortName.Location = new Point(r - 80, yRow4C);
        optSortName.Size     = new Size(80, 24);
        txtSearchNm.Font      = hdrF;
        txtSearchNm.ImeMode   = ImeMode.Hangul;

        // 주문구분
        lblOrGbS.Text        = "주문구분";
        lblOrGbS.AutoSize    = false;
        lblOrGbS.Size        = new Size(pCodeW, ROW_H1);
        lblOrGbS.TextAlign   = ContentAlignment.MiddleCenter;
        lblOrGbS.Font        = hdrF;
        lblOrGbS.BackColor   = hdrB;
        lblOrGbS.BorderStyle = BorderStyle.FixedSingle;
        lblOrGbS.Location    = new Point(pCodeX, yRow2H);

        cboSearchOrGb.Location            = new Point(pCodeX, yRow2C);
        cboSearchOrGb.Size                = new Size(pCodeW, ROW_C1);
        cboSearchOrGb.Font                = hdrF;
        cboSearchOrGb.DropDownStyle       = ComboBoxStyle.DropDown;

        // 공통 이벤트
        
        cboSNm1.Visible = false;
        cboSCD1.Visible = false;
        lblSort1.Visible = false;

        pnlSearch.Controls.AddRange(new Control[]{
            optSortCode, optSortName,
            lblCustS,  txtCustNm, txtCustCd, btnPickCust, cboCustCd,
            lblStopS,  cboStopGb,
            lblSrch,   txtSearchNm,
            lblOrGbS,  cboSearchOrGb,
            cboSNm1, cboSCD1,
            lblSort1
        });

        // ==========================================================
        // 2-45 행 전용: 담당구역/위치 필터 (5개)
        // ==========================================================
        cboFDsLot = new ComboBox(); cboFLot = new ComboBox(); 
        cboFSort1 = new ComboBox(); cboFSort2 = new ComboBox(); cboFSort3 = new ComboBox();
        lblFDsLot = new Label(); lblFLot = new Label(); lblFSort1 = new Label(); lblFSort2 = new Label(); lblFSort3 = new Label();

        Label[] fLbls = { lblFDsLot, lblFLot, lblFSort1, lblFSort2, lblFSort3 };
        ComboBox[] fCmbs = { cboFDsLot, cboFLot, cboFSort1, cboFSort2, cboFSort3 };
        string[] fTxts = { "담당구역", "위치", "대분류", "중분류", "소분류" };

        int fTotalW = r - pHdrX;
        int fColW = fTotalW / 5;

        for (int i = 0; i < 5; i++)
        {
            int fx = pHdrX + i * fColW;
            int fw = (i == 4) ? r - fx : fColW; // 마지막 칸 rounding 보정

            fLbls[i].Text = fTxts[i];
            fLbls[i].AutoSize = false;
            fLbls[i].Size = new Size(fw, ROW_H1);
            fLbls[i].TextAlign = ContentAlignment.MiddleCenter;
            fLbls[i].Font = hdrF;
            fLbls[i].BackColor = hdrB;
            fLbls[i].BorderStyle = BorderStyle.FixedSingle;
            fLbls[i].Location = new Point(fx, yRow1H);

            fCmbs[i].Location = new Point(fx, yRow1C);
            fCmbs[i].Size = new Size(fw, ROW_C2);
            fCmbs[i].Font = hdrF;
            fCmbs[i].DropDownStyle = ComboBoxStyle.DropDownList;
            fCmbs[i].Tag = new List<string>(); // Store IDs
            fCmbs[i].Items.Add(""); // 초기 공백
            fCmbs[i].SelectedIndex = 0;
        }

        // 대분류/중분류 변경 시 하위 콤보 새로고침
        cboFSort1.SelectedIndexChanged += (s, e) => LoadFilterJungBunRyu();
        cboFSort2.SelectedIndexChanged += (s, e) => LoadFilterSoBunRyu();

        pnlSearch.Controls.AddRange(fLbls);
        pnlSearch.Controls.AddRange(fCmbs);

        // ==========================================
        // 2-45 행 전용: 좌측 패널 (500 고정) dockStyle.Left
        // ==========================================

        pnlLeft.Dock = DockStyle.Left;
        pnlLeft.Width = 500;             // 500 고정
        pnlLeft.BackColor = Color.FromArgb(240,242,248);
        pnlLeft.Padding   = new Padding(2);

        // ==========================================
        // 2-45 행 전용: tabMain 탭 컨트롤
        // ==========================================
        
        tcMain.Dock  = DockStyle.Fill;
        tcMain.Font  = new Font("굴림", 10f, FontStyle.Bold);
        tcMain.ItemSize = new Size(80, 22);

		tabSalePrice.Text = "계약단가";

        tabDsArea.Text = "담당구역관리";
        tabLot.Text = "위치관리";

        SetupTabOption();
        SetupTabBarcode();
        SetupTabBasic();
        SetupTabSalePrice();
        SetupTabDsArea();
        SetupTabLot();

        
        SetupTabBuyPrice();
        tabBuyPrice.Text = "매입특별단가";

        tcMain.TabPages.AddRange(new[] { tabBasic, tabDsArea, tabLot });
        pnlLeft.Controls.Add(tcMain);

        pnlCenter.Dock = DockStyle.Left;
        pnlCenter.BorderStyle = BorderStyle.FixedSingle;
        pnlCenter.Width   = 290;
        pnlCenter.BackColor = Color.FromArgb(240, 242, 248);
        pnlCenter.Padding = new Padding(0);

        // ==========================================
        // 2-45 행 전용: 구분선 (500+290 너머 DockStyle.Left)
        // ==========================================

        splitter.Dock      = DockStyle.Left;
        splitter.Width     = 6;
        splitter.BackColor = Color.FromArgb(200, 210, 230);
        splitter.Enabled   = false;      // 구분선 드래그 차단
        splitter.Cursor    = Cursors.Default; // 드래그 커서 방지
        splitter.MinExtra  = 0;
        splitter.MinSize   = pnlLeft.Width;

        // ==========================================
        // 2-45 행 전용: 우측 패널 — 주계약 그리드 (Fill)
        // ==========================================
        SetupMainGrid();
        pnlRight.Dock        = DockStyle.Fill;
        pnlRight.BorderStyle = BorderStyle.FixedSingle;
        pnlRight.Padding     = new Padding(0);

        dgv.Dock = DockStyle.Fill;
        pnlRight.Controls.Add(dgv);
        pnlRight.Controls.Add(pnlSearch);


        // StatusBar
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        lblStatus.ForeColor = Color.White; lblStatus.Text = "";
        stBar.Items.Add(lblStatus);

        Controls.Add(pnlRight); Controls.Add(pnlCenter);
        Controls.Add(splitter); Controls.Add(pnlLeft);
        Controls.Add(tsMain); Controls.Add(stBar);
        ResumeLayout(false); PerformLayout();
    }
}
