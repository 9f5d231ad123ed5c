using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0019 : Form
{
    private void InitializeComponent_Impl()
    {
        this.tsMain = new System.Windows.Forms.ToolStrip();
        this.btnSearch = new System.Windows.Forms.ToolStripButton();
        this.btnNew             = new System.Windows.Forms.ToolStripButton();
        this.btnSave            = new System.Windows.Forms.ToolStripButton();
        this.btnDelete          = new System.Windows.Forms.ToolStripButton();
        this.btnPrint           = new System.Windows.Forms.ToolStripButton();
        this.btnExcel           = new System.Windows.Forms.ToolStripButton();
        this.btnPrintSetup      = new System.Windows.Forms.ToolStripButton();
        this.btnClose           = new System.Windows.Forms.ToolStripButton();
        this.pnlSearch = new System.Windows.Forms.Panel();
        this.txtSearchNm = new System.Windows.Forms.TextBox();
        this.cboSCD1 = new System.Windows.Forms.ComboBox();
        this.cboSNm1 = new System.Windows.Forms.ComboBox();
        this.cboStopGb = new System.Windows.Forms.ComboBox();
        this.optSortCode = new System.Windows.Forms.RadioButton();
        this.optSortName = new System.Windows.Forms.RadioButton();
        this.txtCustNm = new System.Windows.Forms.TextBox();
        this.txtCustCd = new System.Windows.Forms.TextBox();
        this.btnPickCust = new System.Windows.Forms.Button();
        this.cboCustCd = new System.Windows.Forms.ComboBox();
        this.cboSearchOrGb = new System.Windows.Forms.ComboBox();
        this.lblSrch = new System.Windows.Forms.Label();
        this.lblSort1 = new System.Windows.Forms.Label();
        this.lblStopS = new System.Windows.Forms.Label();
        this.lblCustS = new System.Windows.Forms.Label();
        this.lblOrGbS = new System.Windows.Forms.Label();
        this.pnlLeft    = new System.Windows.Forms.Panel();
        this.pnlCenter  = new System.Windows.Forms.Panel();
        this.pnlRight   = new System.Windows.Forms.Panel();
        this.dgv        = new System.Windows.Forms.DataGridView();
        this.splitter   = new System.Windows.Forms.Splitter();
        this.stBar    = new System.Windows.Forms.StatusStrip();
        this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
        this.tcMain      = new System.Windows.Forms.TabControl();
        this.tabBasic    = new System.Windows.Forms.TabPage("기본정보");
        this.tabOption   = new System.Windows.Forms.TabPage("옵션정보");
        this.tabBarcode  = new System.Windows.Forms.TabPage("바코드");
        this.tabSalePrice  = new System.Windows.Forms.TabPage("매출특별단가");
        this.tabBuyPrice       = new System.Windows.Forms.TabPage("매입특별단가");
        this.txtJpCd    = new System.Windows.Forms.TextBox();
        this.txtJPNM    = new System.Windows.Forms.TextBox();
        this.txtYakName = new System.Windows.Forms.TextBox();
        this.txtCarName = new System.Windows.Forms.TextBox();
        this.txtUNIT    = new System.Windows.Forms.TextBox();
        this.txtDANWI   = new System.Windows.Forms.TextBox();
        this.txtBOXCNT  = new System.Windows.Forms.TextBox();
        this.txtKG      = new System.Windows.Forms.TextBox();
        this.txtSeq     = new System.Windows.Forms.TextBox();
        this.txtFmcode  = new System.Windows.Forms.TextBox();
        this.txtMcCode  = new System.Windows.Forms.TextBox();
        this.txtCode    = new System.Windows.Forms.TextBox();
        this.txtCust     = new System.Windows.Forms.TextBox();
        this.txtMadeCode  = new System.Windows.Forms.TextBox();
        this.txtMadeCust  = new System.Windows.Forms.TextBox();
        this.cboSilsa   = new System.Windows.Forms.ComboBox();
        this.cboVat     = new System.Windows.Forms.ComboBox();
        this.cboStop    = new System.Windows.Forms.ComboBox();
        this.cboOrGb    = new System.Windows.Forms.ComboBox();
        this.cboSuGbCd  = new System.Windows.Forms.ComboBox();
        this.cboSuGbNm  = new System.Windows.Forms.ComboBox();
        this.cboDSCD    = new System.Windows.Forms.ComboBox();
        this.cboDSNM    = new System.Windows.Forms.ComboBox();
        this.cboJSCD    = new System.Windows.Forms.ComboBox();
        this.cboJSNM    = new System.Windows.Forms.ComboBox();
        this.cboSSCD    = new System.Windows.Forms.ComboBox();
        this.cboSSNM    = new System.Windows.Forms.ComboBox();
        this.cboPCD1    = new System.Windows.Forms.ComboBox();
        this.cboPNm1    = new System.Windows.Forms.ComboBox();
        this.cboPCd2    = new System.Windows.Forms.ComboBox();
        this.cboPNm2    = new System.Windows.Forms.ComboBox();
        this.cboLotCd   = new System.Windows.Forms.ComboBox();
        this.cboLotNm   = new System.Windows.Forms.ComboBox();
        this.txtOrigin1  = new System.Windows.Forms.TextBox();
        this.txtOrigin2  = new System.Windows.Forms.TextBox();
        this.txtLife     = new System.Windows.Forms.TextBox();
        this.cboLife     = new System.Windows.Forms.ComboBox();
        this.cboPojang   = new System.Windows.Forms.ComboBox();
        this.cboKeepway1 = new System.Windows.Forms.ComboBox();
        this.cboKeepway2 = new System.Windows.Forms.ComboBox();
        this.txtCalcul   = new System.Windows.Forms.TextBox();
        this.cboCalcul   = new System.Windows.Forms.ComboBox();
        this.txtBOXGAa  = new System.Windows.Forms.TextBox();
        this.txtBOXGAb  = new System.Windows.Forms.TextBox();
        this.txtBOXGAc  = new System.Windows.Forms.TextBox();
        this.txtBOXGAd  = new System.Windows.Forms.TextBox();
        this.txtBOXGAe  = new System.Windows.Forms.TextBox();
        this.txtBOXGAf  = new System.Windows.Forms.TextBox();
        this.txtBOXGAg  = new System.Windows.Forms.TextBox();
        this.txtBOXGAh  = new System.Windows.Forms.TextBox();
        this.txtEAGAa   = new System.Windows.Forms.TextBox();
        this.txtEAGAb   = new System.Windows.Forms.TextBox();
        this.txtEAGAc   = new System.Windows.Forms.TextBox();
        this.txtEAGAd   = new System.Windows.Forms.TextBox();
        this.txtEAGAe   = new System.Windows.Forms.TextBox();
        this.txtEAGAf   = new System.Windows.Forms.TextBox();
        this.txtEAGAg   = new System.Windows.Forms.TextBox();
        this.txtEAGAh   = new System.Windows.Forms.TextBox();
        this.txtSuYul   = new System.Windows.Forms.TextBox();
        this.txtPoint   = new System.Windows.Forms.TextBox();
        this.txtANCNT   = new System.Windows.Forms.TextBox();
        this.cboDanGb   = new System.Windows.Forms.ComboBox();
        this.chkGong    = new System.Windows.Forms.CheckBox();
        this.chkChange  = new System.Windows.Forms.CheckBox();
        this.mskStYmd     = new System.Windows.Forms.TextBox();
        this.mskEdYmd     = new System.Windows.Forms.TextBox();
        this.mskdealStYmd = new System.Windows.Forms.TextBox();
        this.mskdealEdYmd = new System.Windows.Forms.TextBox();
        this.txtLastYmd  = new System.Windows.Forms.TextBox();
        this.txtBoxBar   = new System.Windows.Forms.TextBox();
        this.btnBoxBar   = new System.Windows.Forms.Button();
        this.txtEaBar    = new System.Windows.Forms.TextBox();
        this.btnEaBar    = new System.Windows.Forms.Button();
        this.txtMEMO     = new System.Windows.Forms.TextBox();
        this.dgvSalePrice  = new System.Windows.Forms.DataGridView();
        this.dgvBuyPrice   = new System.Windows.Forms.DataGridView();
        this.txtSortJpCd   = new System.Windows.Forms.TextBox();
        this.txtSortJpNm   = new System.Windows.Forms.TextBox();
        this.txtCust1      = new System.Windows.Forms.TextBox();
        this.txtCode1      = new System.Windows.Forms.TextBox();
        this.cboDsLotCd    = new System.Windows.Forms.ComboBox();
        this.cboDsLotNm    = new System.Windows.Forms.ComboBox();
        this.txtBYula = new System.Windows.Forms.TextBox();
        this.txtBYulb = new System.Windows.Forms.TextBox();
        this.txtBYulc = new System.Windows.Forms.TextBox();
        this.txtBYuld = new System.Windows.Forms.TextBox();
        this.txtBYule = new System.Windows.Forms.TextBox();
        this.txtBYulf = new System.Windows.Forms.TextBox();
        this.txtBYulg = new System.Windows.Forms.TextBox();
        this.txtBYulh = new System.Windows.Forms.TextBox();
        this.txtYula  = new System.Windows.Forms.TextBox();
        this.txtYulb  = new System.Windows.Forms.TextBox();
        this.txtYulc  = new System.Windows.Forms.TextBox();
        this.txtYuld  = new System.Windows.Forms.TextBox();
        this.txtYule  = new System.Windows.Forms.TextBox();
        this.txtYulf  = new System.Windows.Forms.TextBox();
        this.txtYulg  = new System.Windows.Forms.TextBox();
        this.txtYulh  = new System.Windows.Forms.TextBox();
        this.TxtPerb  = new System.Windows.Forms.TextBox();
        this.TxtPerc  = new System.Windows.Forms.TextBox();
        this.TxtPerd  = new System.Windows.Forms.TextBox();
        this.TxtPere  = new System.Windows.Forms.TextBox();
        this.TxtPerf  = new System.Windows.Forms.TextBox();
        this.TxtPerg  = new System.Windows.Forms.TextBox();
        this.TxtPerh  = new System.Windows.Forms.TextBox();
        this.txtBGa           = new System.Windows.Forms.TextBox();
        this.txtGa            = new System.Windows.Forms.TextBox();
        this.txtBoxGa         = new System.Windows.Forms.TextBox();
        this.txtEaGa          = new System.Windows.Forms.TextBox();
        this.btnDangaSearch   = new System.Windows.Forms.Button();
        this.btnDangaSave     = new System.Windows.Forms.Button();
        this.btnDangaIlgwal   = new System.Windows.Forms.Button();
        this.dgvOrder         = new System.Windows.Forms.DataGridView();
        this.cboSearchLotCd   = new System.Windows.Forms.ComboBox();
        this.cboSearchLotNm   = new System.Windows.Forms.ComboBox();
        this.cboSvDsCd        = new System.Windows.Forms.ComboBox();
        this.cboSvDsNm        = new System.Windows.Forms.ComboBox();
        this.btnDsSearch      = new System.Windows.Forms.Button();
        this.btnDsAll         = new System.Windows.Forms.Button();
        this.btnDsRev         = new System.Windows.Forms.Button();
        this.btnDsClear       = new System.Windows.Forms.Button();
        this.btnDsIlgwal      = new System.Windows.Forms.Button();
        this.btnDsSave        = new System.Windows.Forms.Button();
        this.dgvLot           = new System.Windows.Forms.DataGridView();
        this.cboSearchLotCd1  = new System.Windows.Forms.ComboBox();
        this.cboSearchLotNm1  = new System.Windows.Forms.ComboBox();
        this.cboSearchLotCd2  = new System.Windows.Forms.ComboBox();
        this.cboSearchLotNm2  = new System.Windows.Forms.ComboBox();
        this.btnLotSearch     = new System.Windows.Forms.Button();
        this.btnLotAll        = new System.Windows.Forms.Button();
        this.btnLotRev        = new System.Windows.Forms.Button();
        this.btnLotClear      = new System.Windows.Forms.Button();
        this.btnLotIlgwal     = new System.Windows.Forms.Button();
        this.btnLotSave       = new System.Windows.Forms.Button();

        SuspendLayout();
        Text          = "상품등록";
        Tag           = "FRMDN0019";
        Font          = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        BackColor     = System.Drawing.Color.FromArgb(240, 242, 248);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        MinimumSize   = new System.Drawing.Size(800, 500);
        KeyPreview    = true;
        ImeMode       = System.Windows.Forms.ImeMode.Hangul;
        Size          = new System.Drawing.Size(1300, 800);
        // ToolStrip
        tsMain.BackColor   = System.Drawing.Color.FromArgb(51, 68, 100);
        tsMain.GripStyle   = System.Windows.Forms.ToolStripGripStyle.Hidden;
        tsMain.Padding     = new System.Windows.Forms.Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
        tsMain.Renderer    = new DarkRenderer();

        ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",  DrawIcon_Search(),       ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnNew,        "입력(F7)",  DrawIcon_New(),          ToolBarHelper.TbColorNew);
        ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)",  DrawIcon_Save(),         ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnDelete,     "삭제(F11)", DrawIcon_Delete(),       ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",  DrawIcon_Print(),        ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(),        ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(),        ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),        ToolBarHelper.TbColorClose);

        // 버튼별 개별 배경
        btnSearch.BackColor = System.Drawing.Color.FromArgb(30,  100, 200);
        btnNew.BackColor = System.Drawing.Color.FromArgb(40,  140,  60);
        btnSave.BackColor = System.Drawing.Color.FromArgb(20,   40, 120);
        btnDelete.BackColor = System.Drawing.Color.FromArgb(190,  30,  30);
        btnPrint.BackColor = System.Drawing.Color.FromArgb(100, 110, 120);
        btnExcel.BackColor = System.Drawing.Color.FromArgb(33,  115,  70);
        btnPrintSetup.BackColor  = System.Drawing.Color.FromArgb(90, 100, 110);
        btnClose.BackColor       = System.Drawing.Color.FromArgb(140,  30,  30);

        tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            btnSearch,
            new System.Windows.Forms.ToolStripSeparator(),
            btnNew, btnSave, btnDelete,
            new System.Windows.Forms.ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel,
            new System.Windows.Forms.ToolStripSeparator(),
            btnClose
        });

        // --- 검색 패널 (3줄 구성) ---
        // 줄1: 담당구역/위치/대/중/소 필터
        // 줄2: 매입처(명+코드) / 주문구분 / 거래구분
        // 줄3: 검색어 + 코드순/상품명순 선택
        pnlSearch.Dock      = System.Windows.Forms.DockStyle.Top;
        pnlSearch.Height    = 120;
        pnlSearch.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
        pnlSearch.Padding   = new System.Windows.Forms.Padding(0, 2, 4, 2);

        const int SearchLabelHeight    = 22;
        const int SearchInputHeight    = 24;
        const int SearchPad            = 2;
        const int Row1LabelY           = SearchPad;
        const int Row1InputY           = Row1LabelY + SearchLabelHeight;
        const int Row2LabelY           = Row1InputY + SearchInputHeight;
        const int Row2InputY           = Row2LabelY + SearchLabelHeight;
        const int Row3Y                = Row2InputY + SearchInputHeight;
        const int Row1ToolY            = Row3Y;

        var labelFont = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        var labelBack = System.Drawing.Color.FromArgb(214, 219, 227);

        // 정렬 라디오
        optSortCode.Text      = "코드순";
        optSortCode.Font      = labelFont;
        optSortCode.Checked   = false;

        optSortName.Text      = "상품명순";
        optSortName.Font       = labelFont;
        optSortName.Checked    = true;

        const int SbL = 0;
        int sbW = 280;
        int sbW2 = 130, sbW3 = 65;
        const int SbQ = 80;
        int SbR = SbL + sbW + sbW2 + sbW3;

        // 거래처 콤보박스 대신 명+코드 텍스트 입력 페어 사용
        lblCustS.Text      = "매입처";
        lblCustS.AutoSize  = false;
        lblCustS.Size      = new System.Drawing.Size(sbW, SearchLabelHeight);
        lblCustS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblCustS.Font      = labelFont;
        lblCustS.BackColor = labelBack;
        lblCustS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        lblCustS.Location  = new System.Drawing.Point(SbL, Row2LabelY);

        // [이름 입력]  [코드]  [돋보기]
        txtCustNm.Location  = new System.Drawing.Point(SbL, Row2InputY);
        txtCustNm.Size      = new System.Drawing.Size(200, SearchInputHeight);
        txtCustNm.Font      = labelFont;
        txtCustNm.BackColor = System.Drawing.Color.White;
        txtCustNm.ImeMode   = System.Windows.Forms.ImeMode.Hangul;

        // 거래처 코드
        txtCustCd.Location  = new System.Drawing.Point(SbL + 200, Row2InputY);
        txtCustCd.Size      = new System.Drawing.Size(52, SearchInputHeight);
        txtCustCd.Font      = labelFont;
        txtCustCd.BackColor = System.Drawing.Color.White;
        txtCustCd.MaxLength = 20;

        // 돋보기 버튼
        btnPickCust.Text      = "…";
        btnPickCust.Location  = new System.Drawing.Point(SbL + 252, Row2InputY);
        btnPickCust.Size      = new System.Drawing.Size(28, SearchInputHeight);
        btnPickCust.Font      = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
        btnPickCust.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnPickCust.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
        btnPickCust.ForeColor = System.Drawing.Color.White;

        // 기존 콤보는 숨김 유지
        cboCustCd.Location  = new System.Drawing.Point(0, 0);
        cboCustCd.Size      = new System.Drawing.Size(0, 0);
        cboCustCd.Visible   = false;

        // 거래구분 — 줄2 우측
        lblStopS.Text      = "거래구분";
        lblStopS.AutoSize  = false;
        lblStopS.Size      = new System.Drawing.Size(sbW3, SearchLabelHeight);
        lblStopS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblStopS.Font      = labelFont;
        lblStopS.BackColor = labelBack;
        lblStopS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        lblStopS.Location  = new System.Drawing.Point(SbL + sbW + sbW2, Row2LabelY);
        cboStopGb.Location = new System.Drawing.Point(SbL + sbW + sbW2, Row2InputY);
        cboStopGb.Size     = new System.Drawing.Size(sbW3, SearchInputHeight);
        cboStopGb.Font     = labelFont;
        cboStopGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

        // 줄3: 검색어 + 정렬 라디오
        lblSrch.Text = "검색";
        lblSrch.AutoSize = false;
        lblSrch.Size = new System.Drawing.Size(SbQ, SearchInputHeight);
        lblSrch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblSrch.Font = labelFont;
        lblSrch.BackColor = labelBack;
        lblSrch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        lblSrch.Location = new System.Drawing.Point(SbL, Row3Y);
        txtSearchNm.Location = new System.Drawing.Point(SbL + SbQ, Row3Y);
        txtSearchNm.Size = new System.Drawing.Size(SbR - 156 - SbL - SbQ, SearchInputHeight);
        optSortCode.Location = new System.Drawing.Point(SbR - 152, Row1ToolY);
        optSortCode.Size = new System.Drawing.Size(68, 24);
        optSortName.Location = new System.Drawing.Point(SbR - 80, Row1ToolY);
        optSortName.Size = new System.Drawing.Size(80, 24);

        txtSearchNm.Font = labelFont;
        txtSearchNm.ImeMode = System.Windows.Forms.ImeMode.Hangul;

        // 주문구분 — 줄2 중앙
        lblOrGbS.Text = "주문구분";
        lblOrGbS.AutoSize = false;
        lblOrGbS.Size = new System.Drawing.Size(sbW2, SearchLabelHeight);
        lblOrGbS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lblOrGbS.Font = labelFont;
        lblOrGbS.BackColor = labelBack;
        lblOrGbS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        lblOrGbS.Location = new System.Drawing.Point(SbL + sbW, Row2LabelY);
        cboSearchOrGb.Location = new System.Drawing.Point(SbL + sbW, Row2InputY);
        cboSearchOrGb.Size = new System.Drawing.Size(sbW2, SearchInputHeight);
        cboSearchOrGb.Font = labelFont;
        cboSearchOrGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;

        // 화면에 노출하지 않는 컨트롤
        cboSNm1.Visible = false;
        cboSCD1.Visible = false;
        lblSort1.Visible = false;

        pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] {
            optSortCode, optSortName,
            lblCustS, txtCustNm, txtCustCd, btnPickCust, cboCustCd,
            lblStopS, cboStopGb,
            lblSrch, txtSearchNm,
            lblOrGbS, cboSearchOrGb,
            cboSNm1, cboSCD1, lblSort1
        });

        // 줄1: 필터(담당구역/위치/분류)
        cboFDsLot = new System.Windows.Forms.ComboBox();
        cboFLot   = new System.Windows.Forms.ComboBox();
        cboFSort1 = new System.Windows.Forms.ComboBox();
        cboFSort2 = new System.Windows.Forms.ComboBox();
        cboFSort3 = new System.Windows.Forms.ComboBox();
        lblFDsLot = new System.Windows.Forms.Label();
        lblFLot   = new System.Windows.Forms.Label();
        lblFSort1 = new System.Windows.Forms.Label();
        lblFSort2 = new System.Windows.Forms.Label();
        lblFSort3 = new System.Windows.Forms.Label();

        var filterLabels = new System.Windows.Forms.Label[] { lblFDsLot, lblFLot, lblFSort1, lblFSort2, lblFSort3 };
        var filterCombos = new System.Windows.Forms.ComboBox[] { cboFDsLot, cboFLot, cboFSort1, cboFSort2, cboFSort3 };
        string[] filterTitles = { "담당구역", "위치", "대분류", "중분류", "소분류" };
        int fw = (SbR - SbL) / 5;
        for (int fi = 0; fi < 5; fi++)
        {
            int fx = SbL + fi * fw;
            int fwd = (fi == 4) ? SbR - fx : fw;
            filterLabels[fi].Text = filterTitles[fi];
            filterLabels[fi].AutoSize = false;
            filterLabels[fi].Size = new System.Drawing.Size(fwd, SearchLabelHeight);
            filterLabels[fi].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            filterLabels[fi].Font = labelFont;
            filterLabels[fi].BackColor = labelBack;
            filterLabels[fi].BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            filterLabels[fi].Location = new System.Drawing.Point(fx, Row1LabelY);
            filterCombos[fi].Location = new System.Drawing.Point(fx, Row1InputY);
            filterCombos[fi].Size = new System.Drawing.Size(fwd, SearchInputHeight);
            filterCombos[fi].Font = labelFont;
            filterCombos[fi].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            filterCombos[fi].Tag = new System.Collections.Generic.List<string>();
            filterCombos[fi].Items.Add("");
            filterCombos[fi].SelectedIndex = 0;
        }
        cboFSort1.SelectedIndexChanged += delegate { LoadFilterJungBunRyu(); };
        cboFSort2.SelectedIndexChanged += delegate { LoadFilterSoBunRyu(); };

        pnlSearch.Controls.AddRange(filterLabels);
        pnlSearch.Controls.AddRange(filterCombos);

        // --- 좌측 패널 ---
        pnlLeft.Dock      = System.Windows.Forms.DockStyle.Left;
        pnlLeft.Width     = 500;
        pnlLeft.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
        pnlLeft.Padding   = new System.Windows.Forms.Padding(2);

        tcMain.Dock     = System.Windows.Forms.DockStyle.Fill;
        tcMain.Font     = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
        tcMain.ItemSize = new System.Drawing.Size(80, 22);

        tabSalePrice.Text = "계약단가";
        tabDsArea = new System.Windows.Forms.TabPage("담당구역관리");
        tabLot    = new System.Windows.Forms.TabPage("위치관리");

        SetupTabOption();
        SetupTabBarcode();
        SetupTabBasic();
        SetupTabSalePrice();
        SetupTabDsArea();
        SetupTabLot();
        SetupTabBuyPrice();

        tabBuyPrice.Text = "매입특별단가";

        // tcMain (3개 탭)
        tcMain.TabPages.AddRange(new System.Windows.Forms.TabPage[] { tabBasic, tabDsArea, tabLot });

        pnlLeft.Controls.Add(tcMain);

        // --- 중앙 패널 ---
        pnlCenter.Dock        = System.Windows.Forms.DockStyle.Left;
        pnlCenter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        pnlCenter.Width       = 290;
        pnlCenter.BackColor   = System.Drawing.Color.FromArgb(240, 242, 248);
        pnlCenter.Padding     = new System.Windows.Forms.Padding(0);

        splitter.Dock       = System.Windows.Forms.DockStyle.Left;
        splitter.Width      = 6;
        splitter.BackColor  = System.Drawing.Color.FromArgb(200, 210, 230);
        splitter.Enabled    = false;
        splitter.Cursor     = System.Windows.Forms.Cursors.Default;
        splitter.MinExtra   = 0;
        splitter.MinSize    = pnlLeft.Width;

        SetupMainGrid();

        // --- 우측 패널 ---
        pnlRight.Dock        = System.Windows.Forms.DockStyle.Fill;
        pnlRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        pnlRight.Padding     = new System.Windows.Forms.Padding(0);
        dgv.Dock             = System.Windows.Forms.DockStyle.Fill;
        pnlRight.Controls.Add(dgv);
        pnlRight.Controls.Add(pnlSearch);

        stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
        lblStatus.ForeColor = System.Drawing.Color.White;
        lblStatus.Text      = "";
        stBar.Items.Add(lblStatus);

        // 도킹 순서: Fill 첫, 나머지 순서대로 도킹
        Controls.Add(pnlRight);
        Controls.Add(pnlCenter);
        Controls.Add(splitter);
        Controls.Add(pnlLeft);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        ResumeLayout(false);
        PerformLayout();
    }
}
