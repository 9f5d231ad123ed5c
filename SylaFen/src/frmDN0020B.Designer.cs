using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN0020B : Form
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
        cboCustCd = new ComboBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        cboSearchOrGb = new ComboBox();
        lblSrch = new Label();
        lblSort1 = new Label();
        lblStopS = new Label();
        lblCustS = new Label();
        lblOrGbS = new Label();
        pnlLeft = new Panel();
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
        SuspendLayout();
        Text = "상품등록";
        Tag = "FRMDN0020B";
        Font = new Font("굴림", 10f, FontStyle.Bold);
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(800, 500);
        KeyPreview = true;
        ImeMode = ImeMode.Hangul;
        Size = new Size(1300, 800);
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnNew, "입력(F7)", DrawIcon_New(), ToolBarHelper.TbColorNew);
        ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", DrawIcon_Save(), ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
        btnSearch.BackColor = Color.FromArgb(30, 100, 200);
        btnNew.BackColor = Color.FromArgb(40, 140, 60);
        btnSave.BackColor = Color.FromArgb(20, 40, 120);
        btnDelete.BackColor = Color.FromArgb(190, 30, 30);
        btnPrint.BackColor = Color.FromArgb(100, 110, 120);
        btnExcel.BackColor = Color.FromArgb(33, 115, 70);
        btnPrintSetup.BackColor = Color.FromArgb(90, 100, 110);
        btnClose.BackColor = Color.FromArgb(140, 30, 30);
        tsMain.Items.AddRange(new ToolStripItem[11]
        {
            (ToolStripItem)btnSearch,
            (ToolStripItem)new ToolStripSeparator(),
            (ToolStripItem)btnNew,
            (ToolStripItem)btnSave,
            (ToolStripItem)btnDelete,
            (ToolStripItem)new ToolStripSeparator(),
            (ToolStripItem)btnPrint,
            (ToolStripItem)btnPrintSetup,
            (ToolStripItem)btnExcel,
            (ToolStripItem)new ToolStripSeparator(),
            (ToolStripItem)btnClose
        });
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 132;
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        pnlSearch.Padding = new Padding(4, 2, 4, 2);
        Font searchFont = new Font("굴림", 10f, FontStyle.Bold);
        Color searchLabelBack = Color.FromArgb(214, 219, 227);
        int rowSort = 4;
        int rowLabel1 = 30;
        int rowInput1 = 52;
        int rowLabel2 = 80;
        int rowInput2 = 102;
        int labelHeight = 22;
        int inputHeight = 24;
        optSortCode.Text = "코드순";
        optSortCode.Location = new Point(8, rowSort);
        optSortCode.Size = new Size(70, 24);
        optSortCode.Font = searchFont;
        optSortCode.Checked = false;
        optSortName.Text = "상품명순";
        optSortName.Location = new Point(82, rowSort);
        optSortName.Size = new Size(80, 24);
        optSortName.Font = searchFont;
        optSortName.Checked = true;
        int leftX = 8;
        int leftWidth = 280;
        int rightX = leftX + leftWidth + 8;
        int rightWidth = 130;
        lblCustS.Text = "매입처";
        lblCustS.AutoSize = false;
        lblCustS.Size = new Size(leftWidth, labelHeight);
        lblCustS.TextAlign = ContentAlignment.MiddleCenter;
        lblCustS.Font = searchFont;
        lblCustS.BackColor = searchLabelBack;
        lblCustS.BorderStyle = BorderStyle.FixedSingle;
        lblCustS.Location = new Point(leftX, rowLabel1);
        txtCustNm.Location = new Point(leftX, rowInput1);
        txtCustNm.Size = new Size(180, inputHeight);
        txtCustNm.Font = searchFont;
        txtCustNm.BackColor = Color.White;
        txtCustNm.ImeMode = ImeMode.Hangul;
        txtCustCd.Location = new Point(leftX + 184, rowInput1);
        txtCustCd.Size = new Size(64, inputHeight);
        txtCustCd.Font = searchFont;
        txtCustCd.BackColor = Color.White;
        txtCustCd.MaxLength = 20;
        btnPickCust.Text = "…";
        btnPickCust.Location = new Point(leftX + 252, rowInput1);
        btnPickCust.Size = new Size(28, inputHeight);
        btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnPickCust.FlatStyle = FlatStyle.Flat;
        btnPickCust.BackColor = Color.FromArgb(60, 80, 120);
        btnPickCust.ForeColor = Color.White;
        cboCustCd.Location = new Point(0, 0);
        cboCustCd.Size = new Size(0, 0);
        cboCustCd.Visible = false;
        lblStopS.Text = "중단구분";
        lblStopS.AutoSize = false;
        lblStopS.Size = new Size(rightWidth, labelHeight);
        lblStopS.TextAlign = ContentAlignment.MiddleCenter;
        lblStopS.Font = searchFont;
        lblStopS.BackColor = searchLabelBack;
        lblStopS.BorderStyle = BorderStyle.FixedSingle;
        lblStopS.Location = new Point(rightX, rowLabel1);
        cboStopGb.Location = new Point(rightX, rowInput1);
        cboStopGb.Size = new Size(rightWidth, inputHeight);
        cboStopGb.Font = searchFont;
        cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
        lblSrch.Text = "검색";
        lblSrch.AutoSize = false;
        lblSrch.Size = new Size(leftWidth, labelHeight);
        lblSrch.TextAlign = ContentAlignment.MiddleCenter;
        lblSrch.Font = searchFont;
        lblSrch.BackColor = searchLabelBack;
        lblSrch.BorderStyle = BorderStyle.FixedSingle;
        lblSrch.Location = new Point(leftX, rowLabel2);
        txtSearchNm.Location = new Point(leftX, rowInput2);
        txtSearchNm.Size = new Size(leftWidth, inputHeight);
        txtSearchNm.Font = searchFont;
        txtSearchNm.ImeMode = ImeMode.Hangul;
        lblOrGbS.Text = "주문구분";
        lblOrGbS.AutoSize = false;
        lblOrGbS.Size = new Size(rightWidth, labelHeight);
        lblOrGbS.TextAlign = ContentAlignment.MiddleCenter;
        lblOrGbS.Font = searchFont;
        lblOrGbS.BackColor = searchLabelBack;
        lblOrGbS.BorderStyle = BorderStyle.FixedSingle;
        lblOrGbS.Location = new Point(rightX, rowLabel2);
        cboSearchOrGb.Location = new Point(rightX, rowInput2);
        cboSearchOrGb.Size = new Size(rightWidth, inputHeight);
        cboSearchOrGb.Font = searchFont;
        cboSearchOrGb.DropDownStyle = ComboBoxStyle.DropDown;
        cboSNm1.Visible = false;
        cboSCD1.Visible = false;
        lblSort1.Visible = false;
        pnlSearch.Controls.AddRange(new Control[16]
        {
            (Control) optSortCode,
            (Control) optSortName,
            (Control) lblCustS,
            (Control) txtCustNm,
            (Control) txtCustCd,
            (Control) btnPickCust,
            (Control) cboCustCd,
            (Control) lblStopS,
            (Control) cboStopGb,
            (Control) lblSrch,
            (Control) txtSearchNm,
            (Control) lblOrGbS,
            (Control) cboSearchOrGb,
            (Control) cboSNm1,
            (Control) cboSCD1,
            (Control) lblSort1
        });
        pnlLeft.Dock = DockStyle.Left;
        pnlLeft.Width = 500;
        pnlLeft.BackColor = Color.FromArgb(240, 242, 248);
        pnlLeft.Padding = new Padding(2);
        tcMain.Dock = DockStyle.Fill;
        tcMain.Font = new Font("굴림", 10f, FontStyle.Bold);
        tcMain.ItemSize = new Size(80, 22);
        tabSalePrice.Text = "계약단가";
        tabDsArea = new TabPage("담당구역관리");
        tabLot = new TabPage("위치관리");
        SetupTabOption();
        SetupTabBarcode();
        SetupTabBasic();
        SetupTabSalePrice();
        SetupTabDsArea();
        SetupTabLot();
        SetupTabBuyPrice();
        tabBuyPrice.Text = "매입특별단가";
        tcMain.TabPages.AddRange(new TabPage[3] { tabBasic, tabDsArea, tabLot });
        pnlLeft.Controls.Add(tcMain);
        splitter.Dock = DockStyle.Left;
        splitter.Width = 6;
        splitter.BackColor = Color.FromArgb(200, 210, 230);
        SetupMainGrid();
        pnlRight.Dock = DockStyle.Fill;
        pnlRight.Padding = new Padding(0);
        pnlDanga.Dock = DockStyle.Fill;
        dgv.Dock = DockStyle.Right;
        dgv.Width = 660;
        pnlRight.Controls.Add(pnlDanga);
        pnlRight.Controls.Add(dgv);
        pnlRight.Controls.Add(pnlSearch);
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        lblStatus.ForeColor = Color.White;
        lblStatus.Text = "";
        stBar.Items.Add(lblStatus);
        Controls.Add(pnlRight);
        Controls.Add(splitter);
        Controls.Add(pnlLeft);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        ResumeLayout(false);
        PerformLayout();
    }
}
