using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN0030 : System.Windows.Forms.Form
    {
        private void InitializeComponent_Impl()
        {
            tsMain      = new ToolStrip();
            btnSearch   = new ToolStripButton();
            btnNew      = new ToolStripButton();
            btnSave     = new ToolStripButton();
            btnDelete   = new ToolStripButton();
            btnPrint    = new ToolStripButton();
            btnExcel    = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose    = new ToolStripButton();
            pnlSearch       = new Panel();
            txtMSearch      = new TextBox();
            cboCustGbSearch   = new ComboBox();
            cboBucdSearch   = new ComboBox();
            cboBunmSearch   = new ComboBox();
            cboSearchCarCd  = new ComboBox();
            cboSearchCarNm  = new ComboBox();
            cboSearchSaCd   = new ComboBox();
            cboSearchSaNm   = new ComboBox();
            cboStopGb       = new ComboBox();
            cboCustMgGbSearch = new ComboBox();
            lblCustMgS      = new Label();
            optSortCode     = new RadioButton();
            optSortName     = new RadioButton();
            optSortHolder   = new RadioButton();
            cboSearchCenterCd = new ComboBox();
            cboSearchCenterNm = new ComboBox();
            lblSearch       = new Label();
            lblCustGbS      = new Label();
            lblBuS          = new Label();
            lblStopGb       = new Label();
            lblSaS          = new Label();
            lblCarS         = new Label();
            pnlLeft     = new Panel();
            pnlRight    = new Panel();
            dgv         = new DataGridView();
            splitter    = new Splitter();
            stBar       = new StatusStrip();
            lblStatus   = new ToolStripStatusLabel();
            tcMain      = new global::System.Windows.Forms.TabControl();
            tabBasic    = new global::System.Windows.Forms.TabPage("기본정보");
            tabExtra1   = new global::System.Windows.Forms.TabPage("기타정보1");
            tabExtra2   = new global::System.Windows.Forms.TabPage("기타정보2");
            tabOrder    = new global::System.Windows.Forms.TabPage("주문순서");

            txtCustCd   = new TextBox();
            txtSangho   = new TextBox();
            txtYakName  = new TextBox();
            txtSeSangho = new TextBox();
            txtName     = new TextBox();
            cboCustGb     = new ComboBox();
            cboGubun    = new ComboBox();
            txtUpte     = new TextBox();
            txtJong     = new TextBox();
            txtTaxNo    = new TextBox();
            txtJumin1   = new TextBox();
            txtJumin2   = new TextBox();
            txtTelno1   = new TextBox();
            txtTelno2   = new TextBox();
            txtFaxNo    = new TextBox();
            txtZip1     = new TextBox();
            txtAddr11   = new TextBox();
            txtAddr12   = new TextBox();
            txtZip2     = new TextBox();
            txtAddr21   = new TextBox();
            txtAddr22   = new TextBox();
            cboSLGB     = new ComboBox();
            cboIBGB     = new ComboBox();
            cboGBVAT    = new ComboBox();
            cboGBVAT1   = new ComboBox();
            cboMYUNG    = new ComboBox();
            cboCenterCd   = new ComboBox();
            cboCenterNm   = new ComboBox();
            cboBuseCd   = new ComboBox();
            cboBuseNm   = new ComboBox();
            cboSaCd     = new ComboBox();
            cboSaNm     = new ComboBox();
            cboGroupCd  = new ComboBox();
            cboGroupNm  = new ComboBox();
            cboStop     = new ComboBox();
            cboCarCd    = new ComboBox();
            cboCarNm    = new ComboBox();
            cboVat      = new ComboBox();
            cboDANWI    = new ComboBox();
            txtFmcode   = new TextBox();
            txtHanKum   = new TextBox();
            cboBonCd    = new TextBox();
            txtBonNm    = new TextBox();
            txtSaUpCd   = new TextBox();
            txtSaUpNm   = new TextBox();
            txtEmail    = new TextBox();
            txtTaxJong  = new TextBox();
            cboOrGb     = new ComboBox();
            cboSuGbCd   = new ComboBox();
            cboSuGbNm   = new ComboBox();
            cboTeamCd   = new ComboBox();
            cboTeamNm   = new ComboBox();
            cboCustType = new ComboBox();
            cboCustUpte = new ComboBox();
            cboSMS      = new ComboBox();
            chkYak      = new CheckBox();
            cboPoint    = new ComboBox();
            txtSTYY     = new TextBox();
            txtSTMM     = new TextBox();
            txtSTDD     = new TextBox();
            txtEDYY     = new TextBox();
            txtEDMM     = new TextBox();
            txtEDDD     = new TextBox();
            cboPass     = new ComboBox();
            txtMemo     = new TextBox();

            chkWeek     = new CheckBox[8];

            chkPum      = new CheckBox();
            txtDamName  = new TextBox();
            txtDamTelNo = new TextBox();
            txtDamEmail = new TextBox();
            txtDamMsg   = new TextBox();

            cboMiSu     = new ComboBox();
            txtGoal     = new TextBox();
            txtSuSu     = new TextBox();
            cboJogunCd  = new ComboBox();
            cboJogun    = new ComboBox();
            cboGCodeCd  = new ComboBox();
            cboGCode    = new ComboBox();
            cboWayCd    = new ComboBox();
            cboWay      = new ComboBox();
            cboBankCd   = new ComboBox();
            cboBank     = new ComboBox();
            txtAccount  = new TextBox();
            txtHold     = new TextBox();
            txtSend     = new TextBox();
            txtYY1      = new TextBox();
            txtMM1      = new TextBox();
            txtDD1      = new TextBox();
            txtYY2      = new TextBox();
            txtMM2      = new TextBox();
            txtDD2      = new TextBox();
            txtCash     = new TextBox();
            txtBudong   = new TextBox();
            txtCredit   = new TextBox();
            txtEct      = new TextBox();
            txtLimit    = new TextBox();
            cboMYUNG2   = new ComboBox();

            dgvTel      = new DataGridView();

            dgvCard     = new DataGridView();

            btnOrderSearch = new Button();
            btnOrderSave   = new Button();
            cboOrderCd     = new ComboBox();
            cboOrderNm     = new ComboBox();
            dgvOrder       = new DataGridView();


            // ══════════════════════════════════════
            // 폼
            // ══════════════════════════════════════
            SuspendLayout();
            Text            = "거래처등록";
            Tag             = "FRMDN0030";
            Font            = new Font("굴림", 10f, FontStyle.Bold);
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(800, 500);
            KeyPreview      = true;
            ImeMode         = ImeMode.Hangul;
            Size            = new Size(1300, 860);

            // ══════════════════════════════════════
            // 툴바 (조회/입력/저장/삭제 + 인쇄/엑셀/설정/종료)
            // ══════════════════════════════════════
            tsMain.BackColor     = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle     = ToolStripGripStyle.Hidden;
            tsMain.Padding       = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer      = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch,   "조회(F6)",   DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew,      "입력(F7)",   DrawIcon_New(),    ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave,     "저장(F8)",   DrawIcon_Save(),   ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete,   "삭제(F11)",  DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint,    "인쇄(F9)",   DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,    "엑셀(F10)",  DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,    "종료(ESC)",  DrawIcon_Close(),  ToolBarHelper.TbColorClose);

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch,
                new ToolStripSeparator(),
                btnNew, btnSave, btnDelete,
                new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // ══════════════════════════════════════
            // 검색 패널 (좌/우 2줄) — 프렌차이즈 콤보 포함
            // ══════════════════════════════════════
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 78;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding   = new Padding(4, 2, 4, 2);

            var lblH = 24;

            optSortCode.Text      = "코드";
            optSortCode.Font      = new Font("굴림", 10f, FontStyle.Bold);
            optSortName.Text      = "상호"; 
            optSortName.Font      = new Font("굴림", 10f, FontStyle.Bold);
            optSortName.Checked   = true;
            optSortHolder.Text    = "예금주"; 
            optSortHolder.Visible = false; 
            optSortHolder.Font    = new Font("굴림", 10f, FontStyle.Bold);

            int cbW2 = 100; 
            int cbGap = 0; 
            int leftStart = 0; 
            int yRow2 = 26; 
            int minyRow1 = 2;
            int custMgW = 65; 
            int stopGbW = 65;
            int cbRight = 0, stopRight = 0;

            int[] cbCols = new int[7];

            for (int i = 0; i < 7; i++)
                cbCols[i] = leftStart + i * (cbW2 + cbGap);

            cbRight = cbCols[5]; 
            stopRight = cbRight + custMgW;

            LabelHelper.SetupFloatLabel(lblCustGbS, "고객구분", cbCols[0], minyRow1, cbW2);
            cboCustGbSearch.Location = new Point(cbCols[0], yRow2);
            cboCustGbSearch.Size     = new Size(cbW2, lblH); 
            cboCustGbSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCustGbSearch.Font     = new Font("굴림", 10f, FontStyle.Bold);

            LabelHelper.SetupFloatLabel(lblBuS, "영업부서", cbCols[1], minyRow1, cbW2);   
            cboBunmSearch.Location = new Point(cbCols[1], yRow2);
            cboBunmSearch.Size     = new Size(cbW2, lblH); 
            cboBunmSearch.DropDownStyle = ComboBoxStyle.DropDown;
            cboBunmSearch.Font     = new Font("굴림", 10f, FontStyle.Bold);

            LabelHelper.SetupFloatLabel(lblCarS, "배송부서", cbCols[2], minyRow1, cbW2);   
            cboSearchCarNm.Location = new Point(cbCols[2], yRow2);
            cboSearchCarNm.Size     = new Size(cbW2, lblH); 
            cboSearchCarNm.DropDownStyle = ComboBoxStyle.DropDown;
            cboSearchCarNm.Font     = new Font("굴림", 10f, FontStyle.Bold);

            LabelHelper.SetupFloatLabel(lblSaS, "담당사원", cbCols[3], minyRow1, cbW2);   
            cboSearchSaNm.Location = new Point(cbCols[3], yRow2);
            cboSearchSaNm.Size     = new Size(cbW2, lblH); 
            cboSearchSaNm.DropDownStyle = ComboBoxStyle.DropDown;
            cboSearchSaNm.Font     = new Font("굴림", 10f, FontStyle.Bold);
            cboSearchSaNm.MaxLength = 40;

            LabelHelper.SetupFloatLabel(lblFrnS, "프렌차이즈", cbCols[4], minyRow1, cbW2);
            cboSearchFrnNm.Location = new Point(cbCols[4], yRow2);
            cboSearchFrnNm.Size     = new Size(cbW2, lblH);
            cboSearchFrnNm.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSearchFrnNm.Font     = new Font("굴림", 10f, FontStyle.Bold);
            cboSearchFrnCd.Visible = false;
            cboSearchFrnNm.SelectedIndexChanged += (_, _) => RefreshSearch();

            LabelHelper.SetupFloatLabel(lblCustMgS, "운영구분", cbRight, minyRow1, custMgW);
            cboCustMgGbSearch.Location = new Point(cbRight, yRow2);
            cboCustMgGbSearch.Size     = new Size(custMgW, lblH); 
            cboCustMgGbSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCustMgGbSearch.Font     = new Font("굴림", 10f, FontStyle.Bold);
            cboCustMgGbSearch.Items.AddRange(new object[] { "", "직판", "중상", "영업" });
            cboCustMgGbSearch.SelectedIndex = 0;

            LabelHelper.SetupFloatLabel(lblStopGb, "거래구분", stopRight, minyRow1, stopGbW);
            cboStopGb.Location = new Point(stopRight, yRow2);
            cboStopGb.Size     = new Size(stopGbW, lblH); 
            cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStopGb.Font     = new Font("굴림", 10f, FontStyle.Bold);

            int contentRight = stopRight + stopGbW; // 콤보 영역 오른쪽 끝 — 검색박스는 이 오른쪽 끝까지

            LabelHelper.SetupFloatLabel(lblSearch, "검색", leftStart, 50, cbW2);
            txtMSearch.Location   = new Point(cbCols[1], 50);
            int webSetW2 = AppGlobals.IsQuatafen ? 80 : 0; // 웹주문 체크박스 너비만큼 검색창을 줄임
            txtMSearch.Size       = new Size(contentRight - 156 - webSetW2 - cbCols[1], lblH);

            chkWebSearch.Text  = "웹주문";
            chkWebSearch.Font  = new Font("굴림", 9.5f, FontStyle.Bold);
            chkWebSearch.AutoSize = false;
            chkWebSearch.SetBounds(contentRight - 156 - webSetW2 + 6, 50, webSetW2 - 6, lblH);
            chkWebSearch.TabStop = false;
            chkWebSearch.Visible = AppGlobals.IsQuatafen;
            new ToolTip().SetToolTip(chkWebSearch, "체크 = 웹주문 고객(webuser_030=1)만 / 해제 = 모든 고객");
            chkWebSearch.CheckedChanged += (_, _) => RefreshSearch();
            pnlSearch.Controls.Add(chkWebSearch);

            optSortCode.Location  = new Point(contentRight - 152, 50);
            optSortCode.Size      = new Size(68, 24); 
            optSortName.Location  = new Point(contentRight - 80, 50);
            optSortName.Size      = new Size(80, 24);
            optSortHolder.Location= new Point(0, 0);
            optSortHolder.Size    = new Size(0, 0);

            txtMSearch.Font = new Font("굴림", 10f, FontStyle.Bold);
            foreach (Label lbl in new[] { lblSearch, lblCustGbS, lblBuS, lblCarS, lblStopGb, lblSaS, lblFrnS, lblCustMgS })
            {
                lbl.BackColor   = Color.FromArgb(214, 219, 227);
                lbl.ForeColor   = Color.FromArgb(50, 60, 80);
                lbl.BorderStyle = BorderStyle.FixedSingle;
            }

            // 코드 콤보와 센터 콤보는 검색조건에서 숨김
            cboBucdSearch.Visible = cboSearchCarCd.Visible = cboSearchSaCd.Visible = false;
            cboSearchCenterCd.Visible = cboSearchCenterNm.Visible = false;

            // 담당사원 범위로 로그인하면 부서·사원·프렌차이즈 조건을 숨기고 운영구분/거래구분을 왼쪽으로 당김
            if (Scope.HasSacd)
            {
                foreach (Control ctl in new Control[] { lblCustGbS, cboCustGbSearch, lblBuS, cboBunmSearch, lblCarS, cboSearchCarNm, lblSaS, cboSearchSaNm, lblFrnS, cboSearchFrnNm })
                    ctl.Visible = false;
                lblCustMgS.Left = cboCustMgGbSearch.Left = leftStart;
                lblStopGb.Left = cboStopGb.Left = leftStart + custMgW;
            }

            // 프렌차이즈 콤보 배치
            pnlSearch.Controls.AddRange(new Control[] { lblFrnS, cboSearchFrnNm, cboSearchFrnCd });

            pnlSearch.Controls.AddRange(new Control[] {
                optSortCode, optSortName, optSortHolder,
                lblSearch, txtMSearch,
                lblCustGbS, cboCustGbSearch,
                lblBuS, cboBunmSearch, cboBucdSearch,
                lblCarS, lblStopGb, cboStopGb,
                lblSaS, cboSearchSaNm, cboSearchSaCd,
                lblCustMgS, cboCustMgGbSearch,
                cboSearchCarNm, cboSearchCarCd,
                cboSearchCenterNm, cboSearchCenterCd
            });

            // ══════════════════════════════════════
            // 좌측 패널
            // ══════════════════════════════════════
            pnlLeft.Dock      = DockStyle.Left;
            pnlLeft.Width     = 560;
            pnlLeft.BackColor = Color.FromArgb(240, 242, 248);
            pnlLeft.Padding   = new Padding(2);

            tcMain.Dock        = DockStyle.Fill;
            tcMain.Font        = new Font("굴림", 10f, FontStyle.Bold);
            tcMain.ItemSize    = new Size(80, 22);

            SetupTabBasic();
            SetupTabOrder();
            SetupTabTax();

            tcMain.TabPages.AddRange(new TabPage[] { tabBasic, tabTax, tabOrder });
            pnlLeft.Controls.Add(tcMain);

            // ══════════════════════════════════════
            // 스플리터
            // ══════════════════════════════════════
            splitter.Dock      = DockStyle.Left;
            splitter.Width     = 6;
            splitter.BackColor = Color.FromArgb(200, 210, 230);
            splitter.Enabled  = false;

            // ══════════════════════════════════════
            // 우측 그리드
            // ══════════════════════════════════════
            SetupMainGrid();

            pnlRight.Dock    = DockStyle.Fill;
            pnlRight.Padding = new Padding(6, 0, 0, 0);
            pnlSearch.Dock = DockStyle.Top;
            dgv.Dock     = DockStyle.Fill;
            pnlRight.Controls.Add(dgv);
            pnlRight.Controls.Add(pnlSearch);

            // ══════════════════════════════════════
            // 상태바
            // ══════════════════════════════════════
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            lblStatus.ForeColor = Color.White;
            lblStatus.Text = "";
            stBar.Items.Add(lblStatus);

            // ══════════════════════════════════════
            // 조립 — Fill 먼저, Top 나중 (도킹 순서)
            // ══════════════════════════════════════
            Controls.Add(pnlRight); // Fill
            Controls.Add(splitter);
            Controls.Add(pnlLeft); // Left
            Controls.Add(tsMain); // Top
            Controls.Add(stBar); // Bottom

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
