/*
 * Runs the login screen of a Windows Forms client: it collects site, business code, employee or
 * customer code and password, finds the main database connection, checks the credentials and opens
 * frmMain while hiding itself. Two toggle buttons pick head-office or store mode, which changes
 * the code label and how credentials are checked. A login first parses the code into
 * AppGlobals.DbGubun/EmpCd. It then gets main-DB settings from the API, from the LOG000 row in the
 * login DB, or from the offline LoginCache when the login DB is unreachable. All results go
 * through the static AppGlobals, which OnMainFormClosed clears before showing this form again.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dapper;
using SylaFen.Core.Data;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

/// <summary>
/// The whole layout is built in code by InitializeComponent. After a successful login the form is
/// hidden rather than closed, so OnMainFormClosed can reset it and show it again.
/// </summary>
public class frmLogin : Form
{
    private Panel pnlMain = new Panel();
    private TextBox txtCustId = new TextBox();
    private TextBox txtSaupCd = new TextBox();
    private TextBox txtEmpCd = new TextBox();
    private TextBox txtPwd = new TextBox();
    private Button btnLogin = new Button();
    private Button btnExit = new Button();
    private Button btnChangePwd = new Button();
    private Button btnSettings = new Button();
    private Button btnServerSetup = new Button();
    private RoundButton btnRemote = new RoundButton();
    private Label lblTitle = new Label();
    private Label lblSubTitle = new Label();
    private Label lblStatus = new Label();
    private Label lblCustId = new Label();
    private Label lblSaupCd = new Label();
    private Label lblEmpCd = new Label();
    private Label lblPwd = new Label();
    // 접속 구분 (본사/가맹점)
    private readonly RadioButton rdoHq = new RadioButton();
    private readonly RadioButton rdoStore = new RadioButton();
    private Label lblVersion = new Label();
    private Label lblCopyright = new Label();

    /// <summary>
    /// rdoHq and rdoStore share pnlMain as parent, so WinForms radio grouping keeps exactly one
    /// checked, and false here means head-office mode.
    /// </summary>
    private bool StoreMode => rdoStore.Checked;

    // 로그인 단계별 소요시간(ms) 기록
    private string _loginSteps = "";

    /// <summary>
    /// Handlers are attached only after InitializeComponent, so setting rdoHq.Checked there does
    /// not run ApplyLoginMode while the controls are still being built.
    /// </summary>
    public frmLogin()
    {
        InitializeComponent();

        // When no shared icon is loaded, the form keeps its default icon.
        if (AppGlobals.AppIcon != null)
            this.Icon = AppGlobals.AppIcon;

        this.Load += frmLogin_Load;
        this.FormClosed += frmLogin_FormClosed;
        btnLogin.Click += btnLogin_Click;
        btnExit.Click += btnExit_Click;
        btnChangePwd.Click += btnChangePwd_Click;
        pnlMain.DoubleClick += pnlMain_DoubleClick;
        // Enter in the first three boxes moves focus forward through txt_KeyDown, while Enter in
        // the password box starts a login instead.
        txtCustId.KeyDown += txt_KeyDown;
        txtSaupCd.KeyDown += txt_KeyDown;
        txtEmpCd.KeyDown += txt_KeyDown;
        // Leaving the code box decides again whether the two admin-only buttons are shown.
        txtEmpCd.Leave += txtEmpCd_Leave;
        txtPwd.KeyDown += txtPwd_KeyDown;
        btnServerSetup.Click += btnServerSetup_Click;
        btnRemote.Click += btnRemote_Click;
        btnSettings.Click += btnSettings_Click;

        // Switching the mode raises CheckedChanged on both buttons, so ApplyLoginMode runs twice;
        // it only sets the label and visibility, so the second run changes nothing.
        rdoHq.CheckedChanged += (s, e) => ApplyLoginMode();
        rdoStore.CheckedChanged += (s, e) => ApplyLoginMode();
    }

    // 본사/가맹점 모드에 따라 라벨과 보조버튼을 정리
    private void ApplyLoginMode()
    {
        // The same box holds an employee number in head-office mode and a customer code in store
        // mode.
        lblEmpCd.Text = StoreMode ? "거래처코드" : "사원번호";
        if (StoreMode)
        {
            btnServerSetup.Visible = false;
            btnSettings.Visible    = false;
        }
        else
        {
            // In head-office mode the buttons depend on the typed code, so this reuses the Leave
            // handler's rule instead of simply showing them.
            txtEmpCd_Leave(txtEmpCd, EventArgs.Empty); // 서버설정/환경설정은 ADMIN 에게만
        }
    }

    /// <summary>
    /// Every position comes from the constants. For example, inputLeft = 67+92+8 = 167, inputW =
    /// 67+422-167 = 322, and lblOffY = (28-18)/2 = 5, so each label sits 5 px below the top of its
    /// 28 px box. Rows start at y=120 and are 42 px apart, so btnTop = 120+168+12 = 300, the aux
    /// row starts at 334, server setup at 365 and the version label at 397. The client area is
    /// therefore 556 × 419.
    /// </summary>
    private void InitializeComponent()
    {
        // ── 레이아웃 치수 ────────────────────────────────────────────
        const int left = 67, top = 120, rowH = 42;
        const int ctrlH = 28, fontH = 18;
        const int totalW = 422;                  // 555 - 2*left (창 폭 555)
        const int radioW = 206, radioH = 28;     // 본사/가맹점 토글
        const int lblW = 92, labelGap = 8;       // 라벨 폭 / 라벨↔입력칸 간격
        const int inputLeft = left + lblW + labelGap;       // 입력칸 시작 X
        const int inputW    = left + totalW - inputLeft;    // 입력칸 폭 (라벨-입력 간격 8 유지)
        const int lblOffY   = (ctrlH - fontH) / 2;          // 입력칸과 중앙정렬용 라벨 오프셋

        // ── 색상 팔레트 (브랜드) ─────────────────────────────────────
        var darkNavy    = Color.FromArgb(20, 50, 90);
        var white       = Color.White;
        var lightLabel  = Color.FromArgb(180, 215, 255);
        var inputFont   = new Font("굴림", 10F);
        var labelFont   = new Font("굴림", 9F, FontStyle.Bold);
        var btnFont     = new Font("굴림", 10F, FontStyle.Bold);

        // ── 패널 (헤더 없이 본문 전체) ───────────────────────────────
        pnlMain.BackColor = Color.FromArgb(18, 40, 75);
        pnlMain.Dock      = DockStyle.Fill;
        pnlMain.Paint    += pnlMain_Paint;

        // ── 제목 ─────────────────────────────────────────────────────
        lblTitle.AutoSize  = false;
        lblTitle.BackColor = Color.Transparent;
        lblTitle.Font      = new Font("굴림", 20F, FontStyle.Bold);
        lblTitle.ForeColor = Color.White;
        lblTitle.TextAlign = ContentAlignment.MiddleCenter;
        lblTitle.Size      = new Size(totalW + left * 2, 44);
        lblTitle.Location  = new Point(0, 14);    // 본문 맨 위
        lblTitle.Text      = "C#  QUATAFEN 유통관리 ERP SYSTEM";
        lblTitle.Tag       = "FIXEDFONT";
        // 원격요청 버튼 — 제목 우측 (어두운 배경이라 흰 라운드 버튼)
        btnRemote.Size      = new Size(48, 44);
        btnRemote.Location  = new Point(totalW + left * 2 - 60, 14);
        btnRemote.Text      = "원격\n요청";
        btnRemote.Font      = new Font("굴림", 8.5F, FontStyle.Bold);
        btnRemote.CornerRadius  = 10;                                // 둥근 모서리
        btnRemote.BtnColor      = Color.White;
        btnRemote.BorderColor   = Color.FromArgb(120, 160, 205);
        btnRemote.ForeColor     = Color.FromArgb(20, 50, 95);
        btnRemote.TextAlign     = ContentAlignment.MiddleCenter;
        btnRemote.TabStop       = false;
        btnRemote.Cursor        = Cursors.Hand;
        btnRemote.Tag           = "FIXEDFONT";
        new System.Windows.Forms.ToolTip().SetToolTip(btnRemote, "원격요청 — 지원 사이트 접속");
        // 호환용 라벨 (숨김)
        lblSubTitle.Visible = false;

        // ── 상태 메시지 ─────────────────────────────────────────────
        lblStatus.BackColor = Color.Transparent;
        lblStatus.Font      = new Font("굴림", 8F);
        lblStatus.ForeColor = Color.FromArgb(255, 200, 80);
        lblStatus.Location  = new Point(left, 58);
        lblStatus.Size      = new Size(totalW, 20);
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;

        // ── 본사 / 가맹점 접속구분 토글 ─────────────────────────────
        foreach (var (rdo, caption, px) in new (RadioButton, string, int)[] {
                     (rdoHq, "본사", left), (rdoStore, "가맹점", left + 217) })
        {
            rdo.Appearance = Appearance.Button; // 버튼 모양 토글
            rdo.FlatStyle  = FlatStyle.Flat;
            rdo.FlatAppearance.BorderSize       = 1;
            rdo.FlatAppearance.BorderColor      = Color.FromArgb(70, 110, 170);
            rdo.FlatAppearance.CheckedBackColor = Color.FromArgb(0, 130, 230);
            rdo.BackColor = Color.FromArgb(20, 50, 90);
            rdo.ForeColor = Color.White;
            rdo.Font      = btnFont;
            rdo.Text      = caption;
            rdo.TextAlign = ContentAlignment.MiddleCenter;
            rdo.Location  = new Point(px, 84);
            rdo.Size      = new Size(radioW, radioH);
            rdo.TabStop   = false;
            rdo.Cursor    = Cursors.Hand;
            rdo.Tag       = "FIXEDFONT";
        }
        rdoHq.Checked = true;

        // ── 입력 필드 그룹 ───────────────────────────────────────────
        // 접속사업장
        lblCustId.AutoSize  = true;
        lblCustId.BackColor = Color.Transparent;
        lblCustId.Font      = labelFont;
        lblCustId.ForeColor = lightLabel;
        lblCustId.Location  = new Point(left, top + lblOffY);
        lblCustId.Text      = "접속사업장";
        txtCustId.BackColor  = darkNavy;
        txtCustId.ForeColor  = white;
        txtCustId.Font       = inputFont;
        txtCustId.BorderStyle = BorderStyle.FixedSingle;
        txtCustId.Location   = new Point(inputLeft, top);
        txtCustId.Size       = new Size(inputW, 28);
        txtCustId.MaxLength  = 20;
        txtCustId.ImeMode    = ImeMode.Alpha;
        txtCustId.Enter += (s, e) => txtCustId.ImeMode = ImeMode.Alpha; // 어떤 경로로 들어와도 강제 영문
        txtCustId.TabIndex   = 0;

        // 사업장코드
        lblSaupCd.AutoSize  = true;
        lblSaupCd.BackColor = Color.Transparent;
        lblSaupCd.Font      = labelFont;
        lblSaupCd.ForeColor = lightLabel;
        lblSaupCd.Location  = new Point(left, top + rowH + lblOffY);
        lblSaupCd.Text      = "사업장코드";
        txtSaupCd.BackColor   = darkNavy;
        txtSaupCd.ForeColor   = white;
        txtSaupCd.Font        = inputFont;
        txtSaupCd.BorderStyle = BorderStyle.FixedSingle;
        txtSaupCd.Location    = new Point(inputLeft, top + rowH);
        txtSaupCd.Size        = new Size(inputW, 28);
        txtSaupCd.MaxLength   = 10;
        txtSaupCd.TabIndex    = 1;

        // 사원번호
        lblEmpCd.AutoSize  = true;
        lblEmpCd.BackColor = Color.Transparent;
        lblEmpCd.Font      = labelFont;
        lblEmpCd.ForeColor = lightLabel;
        lblEmpCd.Location  = new Point(left, top + rowH * 2 + lblOffY);
        lblEmpCd.Text      = "사원번호";
        txtEmpCd.BackColor   = darkNavy;
        txtEmpCd.ForeColor   = white;
        txtEmpCd.Font        = inputFont;
        txtEmpCd.BorderStyle = BorderStyle.FixedSingle;
        txtEmpCd.Location    = new Point(inputLeft, top + rowH * 2);
        txtEmpCd.Size        = new Size(inputW, 28);
        txtEmpCd.MaxLength   = 10;
        txtEmpCd.TabIndex    = 2;
        txtEmpCd.CharacterCasing = CharacterCasing.Upper; // 소문자 입력도 대문자로 (비밀번호엔 미적용)

        // 비밀번호
        lblPwd.AutoSize  = true;
        lblPwd.BackColor = Color.Transparent;
        lblPwd.Font      = labelFont;
        lblPwd.ForeColor = lightLabel;
        lblPwd.Location  = new Point(left, top + rowH * 3 + lblOffY);
        lblPwd.Text      = "비밀번호";
        txtPwd.BackColor   = darkNavy;
        txtPwd.ForeColor   = white;
        txtPwd.Font        = inputFont;
        txtPwd.BorderStyle = BorderStyle.FixedSingle;
        txtPwd.Location    = new Point(inputLeft, top + rowH * 3);
        txtPwd.Size        = new Size(inputW, 28);
        txtPwd.MaxLength   = 20;
        txtPwd.TabIndex    = 3;
        txtPwd.PasswordChar = '●';

        // ── 버튼 ─────────────────────────────────────────────────────
        int btnTop = top + rowH * 4 + 12;

        // 시작 버튼
        btnLogin.BackColor = Color.FromArgb(0, 130, 230);
        btnLogin.FlatStyle = FlatStyle.Flat;
        btnLogin.FlatAppearance.BorderSize = 0;
        btnLogin.Font      = btnFont;
        btnLogin.ForeColor = Color.White;
        btnLogin.Location  = new Point(left, btnTop);
        btnLogin.Size      = new Size(206, 24);
        btnLogin.TabIndex  = 4;
        btnLogin.Text      = "▶  시작 (Start)";
        btnLogin.Cursor    = Cursors.Hand;

        // 종료 버튼
        btnExit.BackColor = Color.FromArgb(70, 75, 95);
        btnExit.FlatStyle = FlatStyle.Flat;
        btnExit.FlatAppearance.BorderSize = 0;
        btnExit.Font      = btnFont;
        btnExit.ForeColor = Color.White;
        btnExit.Location  = new Point(left + 217, btnTop);
        btnExit.Size      = new Size(206, 24);
        btnExit.TabIndex  = 5;
        btnExit.Text      = "✕  종료 (Exit)";
        btnExit.Cursor    = Cursors.Hand;

        // ── 하단 보조버튼 (비밀번호변경 / 환경설정 / 서버설정) ──────
        int sellY   = btnTop + 34;
        int bottomW = 206, bottomH = 26, bottomGap = 11;

        // 비밀번호변경 — 어두운 빨강 (기본 버튼)
        btnChangePwd.Text          = "비밀번호 변경";
        btnChangePwd.Location      = new Point(left, sellY);
        btnChangePwd.Size          = new Size(bottomW, bottomH);
        btnChangePwd.BackColor     = Color.FromArgb(120, 55, 55);
        btnChangePwd.ForeColor     = Color.White;
        btnChangePwd.FlatStyle     = FlatStyle.Flat;
        btnChangePwd.FlatAppearance.BorderSize = 0;
        btnChangePwd.Font          = new Font("굴림", 9F);
        btnChangePwd.TabStop       = false;
        btnChangePwd.Cursor        = Cursors.Hand;

        // 환경설정 — 파란 테두리 보조버튼
        btnSettings.Text           = "⚙ 환경설정";
        btnSettings.Location       = new Point(left + bottomW + bottomGap, sellY);
        btnSettings.Size           = new Size(bottomW, bottomH);
        btnSettings.BackColor      = Color.FromArgb(45, 85, 140);
        btnSettings.ForeColor      = Color.FromArgb(180, 220, 255);
        btnSettings.FlatStyle      = FlatStyle.Flat;
        btnSettings.FlatAppearance.BorderSize = 1;
        btnSettings.FlatAppearance.BorderColor = Color.FromArgb(70, 110, 170);
        btnSettings.Font           = new Font("굴림", 9F);
        btnSettings.TabStop        = false;
        btnSettings.Visible         = false;
        btnSettings.Cursor         = Cursors.Hand;

        // 서버설정 — 보라 테두리 보조버튼 (QUATAFEN 입력 시에만 표시)
        int serverY = sellY + bottomH + 5;
        btnServerSetup.Text            = "🖥 서버설정";
        btnServerSetup.Location        = new Point(left, serverY);
        btnServerSetup.Size            = new Size(bottomW, bottomH);
        btnServerSetup.BackColor       = Color.FromArgb(75, 45, 100);
        btnServerSetup.ForeColor       = Color.FromArgb(220, 185, 255);
        btnServerSetup.FlatStyle       = FlatStyle.Flat;
        btnServerSetup.FlatAppearance.BorderSize       = 1;
        btnServerSetup.FlatAppearance.BorderColor      = Color.FromArgb(110, 75, 155);
        btnServerSetup.Font            = new Font("굴림", 9F);
        btnServerSetup.TabStop         = false;
        btnServerSetup.Visible          = false;
        btnServerSetup.Cursor          = Cursors.Hand;

        // ── 버전 라벨 위치 (서버설정 버튼 바로 아래) ──────────────────
        int versionY = serverY + bottomH + 6;

        // ── 버전 라벨 (최하단) ───────────────────────────────────────
        lblCopyright.Visible = false;

        lblVersion.BackColor = Color.Transparent;
        lblVersion.Font      = new Font("굴림", 8F, FontStyle.Bold);
        lblVersion.ForeColor = Color.FromArgb(120, 165, 215);
        lblVersion.Location  = new Point(left, versionY);
        lblVersion.Size      = new Size(400, 20);
        lblVersion.TextAlign = ContentAlignment.MiddleRight;

        // ── 컨트롤 추가 ──────────────────────────────────────────────
        pnlMain.Controls.AddRange(new Control[] {
            rdoHq, rdoStore,
            btnRemote, lblTitle, lblSubTitle, lblStatus,
            lblCustId, txtCustId, lblSaupCd, txtSaupCd,
            lblEmpCd, txtEmpCd, lblPwd, txtPwd,
            btnLogin, btnExit, btnChangePwd, btnSettings, btnServerSetup,
            lblCopyright, lblVersion
        });

        // ── 폼 속성 ──────────────────────────────────────────────────
        AutoScaleMode   = AutoScaleMode.None;
        BackColor       = Color.FromArgb(18, 40, 75);
        ClientSize      = new Size(totalW + left * 2, versionY + 22);
        Controls.Add(pnlMain);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox     = false;
        MinimizeBox     = true;
        StartPosition   = FormStartPosition.CenterScreen;
        Text            = "QUATAFEN SOFT MANAGEMENT";
        Name            = "frmLogin";
        Tag             = "NOSCALE";
    }

    // ══════════════════════════════════════════════════════════════
    #region Paint - 배경 꾸미기

    private void pnlMain_Paint(object sender, PaintEventArgs e)
    {
        // Four layers are painted in order, each over the last: a vertical gradient, a translucent
        // slanted band on the right, a 5 px blue bar at y 22–84, and a 160 px translucent circle
        // at (w-120, h-100) that runs 40 px past the right edge and 60 px past the bottom. Each
        // brush is disposed by its using block.
        var g = e.Graphics;
        int w = pnlMain.Width, h = pnlMain.Height;

        // ① 배경 그라디언트 (어두운 남색 → 약간 밝아짐)
        using (var gb = new LinearGradientBrush(
            new Point(0, 0), new Point(0, h),
            Color.FromArgb(12, 28, 60), Color.FromArgb(28, 65, 115)))
            g.FillRectangle(gb, 0, 0, w, h);

        // ② 우측 반투명 광택 면
        using (var sb = new SolidBrush(Color.FromArgb(18, 100, 180, 255)))
        {
            // The band is 160 px wide at the top and 80 px at the bottom, which slants its left
            // edge.
            var pts = new Point[] {
                new Point(w - 160, 0),
                new Point(w,       0),
                new Point(w,       h),
                new Point(w - 80,  h)
            };
            g.FillPolygon(sb, pts);
        }

        // ③ 좌측 강조 세로선 (파랑)
        using (var lb = new SolidBrush(Color.FromArgb(0, 140, 255)))
            g.FillRectangle(lb, 0, 22, 5, 62);

        // ④ 우측 하단 장식 원 (반투명)
        using (var cb = new SolidBrush(Color.FromArgb(12, 100, 180, 255)))
            g.FillEllipse(cb, w - 120, h - 100, 160, 160);
    }
    #endregion

    // ══════════════════════════════════════════════════════════════
    #region 이벤트
    private void frmLogin_Load(object sender, EventArgs e)
    {
        // Any failure during load is only logged, so the form still opens with whatever fields
        // were filled before the exception.
        try
        {
            LoginSound.Play();   // 프로그램 시작 음악 (쓰레드)

            // Configuration is read first because the AppConfig values used below (last login,
            // store flag, API URL, connection string) are read after it.
            AppConfig.Load();
            AppFontManager.Load();
            AppFontManager.Apply(this);  // 글꼴 적용
            AppGlobals.LoadPrinterName();
            lblVersion.Text = "QUATAFEN ERP  VER " + Application.ProductVersion;

            var last = AppConfig.LoadLastLogin();
            txtCustId.Text = last.CustId;
            txtSaupCd.Text = last.SaupCd;
            txtEmpCd.Text  = last.EmpCd;
            // When rdoStore is checked here, its CheckedChanged handler already runs
            // ApplyLoginMode.
            if (AppConfig.LoadLoginStore()) rdoStore.Checked = true;
            // This is called anyway so the label and admin buttons match the restored code even
            // when the mode stayed head-office and no event fired.
            ApplyLoginMode();
            txtEmpCd_Leave(txtEmpCd, EventArgs.Empty);

            // 프리워밍 — 사용자가 입력하는 동안 메인DB 접속정보와 로그인DB 연결을 백그라운드로 미리 준비
            string pwCust = last.CustId, pwSaup = last.SaupCd;
            // The remembered codes are copied to locals so the background task captures plain
            // strings and does not touch the text boxes off the UI thread. The task is not
            // awaited.
            Task.Run(() => LoginCache.PrewarmMainDb(pwCust, pwSaup));
            // The login DB is warmed only when no API URL is set, because a head-office login with
            // an API configured tries the API first.
            if (!AppConfig.HasApiUrl)
                Task.Run(() => DbHelper.Prewarm("로그인DB", AppConfig.LoginConnectionString));

            // Focusing is posted with BeginInvoke so it runs after Load returns. During Load the
            // form is not yet visible, so Focus would have no effect.
            BeginInvoke(new Action(() =>
            {
                // The first empty field gets focus. For example, with site and business code
                // remembered but no employee code, focus goes to txtEmpCd; with all three filled
                // it goes to the password box.
                Control focusTarget = string.IsNullOrWhiteSpace(txtCustId.Text) ? txtCustId :
                                     string.IsNullOrWhiteSpace(txtSaupCd.Text) ? txtSaupCd :
                                     string.IsNullOrWhiteSpace(txtEmpCd.Text)  ? txtEmpCd  : txtPwd;
                focusTarget.Focus();
                // Selecting the remembered text lets typing replace it at once.
                if (focusTarget is TextBox tb) tb.SelectAll();
            }));
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmLogin_Load", ex);
        }
    }

    // 로그인 단계별 시간 측정
    internal static readonly System.Diagnostics.Stopwatch LoginWatch = new System.Diagnostics.Stopwatch();
    /// <summary>
    /// Appends " name=ms" using the time since LoginWatch.Restart in the login handler, for example
    /// " API=120 사원인증=480". The full string is logged once a head-office login succeeds.
    /// </summary>
    private void MarkStep(string nm) => _loginSteps += $" {nm}={LoginWatch.ElapsedMilliseconds}";

    /// <summary>
    /// This is an async void event handler that is also called from txtPwd_KeyDown. Every exception
    /// is caught inside it, so none escape to the message loop. The finally block always re-enables
    /// the controls and then applies focusAfter.
    /// </summary>
    private async void btnLogin_Click(object sender, EventArgs e)
    {
        // 로그인 실패 시 포커스를 돌려줄 대상 — 실제 Focus() 는 finally 에서 한 번만
        TextBox? focusAfter = null;
        try
        {
            // On a validation failure the finally block still runs. focusAfter is still null then,
            // so focus stays where ValidateInput put it.
            if (!ValidateInput()) return;
            // Disabling the login and exit buttons, the code and password boxes and both toggles
            // stops a second click or Enter from starting a parallel attempt while the awaits
            // below are pending.
            SetLoginEnabled(false);

            string custId = txtCustId.Text.Trim();
            string saupCd = txtSaupCd.Text.Trim();
            // Unlike the other fields, the password is not trimmed; it is compared exactly as
            // typed.
            string pwd    = txtPwd.Text;
            // The mode is read once, so every later branch uses the same mode even though
            // StoreMode is a live property.
            bool   store  = StoreMode;

            // This sets AppGlobals.DbGubun and EmpCd. A store code is used whole, while a
            // head-office code may lose a leading letter, which then selects the LOG000 row.
            if (store) SetStoreEmp(txtEmpCd.Text.Trim().ToUpper());
            else       ParseEmpCd(txtEmpCd.Text.Trim().ToUpper());

            // The raw upper-cased code is saved before authentication, so even a failed attempt is
            // remembered for the next start.
            AppConfig.SaveLastLogin(custId, saupCd, txtEmpCd.Text.Trim().ToUpper());
            AppConfig.SaveLoginStore(store);

            // Machine name and IPv4 address are stored globally for the login log written below.
            AppGlobals.ComName = System.Environment.MachineName;
            AppGlobals.ComIp   = GetLocalIP();
            AppGlobals.CustId  = custId;
            AppGlobals.SaupCd  = saupCd;

            // Timing restarts for each attempt, so MarkStep values are milliseconds since the
            // click passed validation.
            LoginWatch.Restart();
            _loginSteps = "";
            SetStatus("서버 인증 중...", false);
            // Only head-office mode tries the API; the && short-circuit skips the call in store
            // mode. The API gets the full code, including any leading letter. True means the
            // MainDb* globals are already filled.
            bool viaApi = !store && await TrySetMainDbViaApi(custId, saupCd, txtEmpCd.Text.Trim().ToUpper(), pwd);
            bool emergency = false;
            MarkStep("API");

            if (!viaApi)
            {
                // 로그인DB 연결 — 실패 시 마지막 정상 로그인 캐시로 비상 접속
                SetStatus("로그인 서버 접속 중... (로컬)", false);
                // The quick test runs on a worker thread so the UI keeps repainting the status
                // text.
                if (!await Task.Run(() => DbHelper.TestLoginDBQuick()))
                {
                    // When TryApply succeeds, the LOG000 lookup below is skipped and the attempt
                    // goes on as an emergency login. When it fails, its reason is shown alongside
                    // the diagnostics and the attempt ends.
                    if (!LoginCache.TryApply(custId, saupCd, out string reason, out var lastOk))
                    {
                        await ShowConnFail("로그인 서버", AppConfig.ServerIp, AppConfig.ServerPort,
                            DbHelper.LastLoginDbError, "※ 비상 접속도 할 수 없습니다: " + reason);
                        return;
                    }
                    emergency = true;
                    SetStatus("로그인 서버 불통 — 비상 접속 중...", false);
                    ErrorLogger.LogInfo("LOGIN", $"비상 접속: CustId={custId}, Saup={saupCd}, 마지막정상={lastOk:yyyy-MM-dd HH:mm}");
                }
            }
            // Only the normal local path reads LOG000, because the API and emergency paths have
            // already produced the main-DB settings.
            if (!viaApi && !emergency)
            {
                // 로그인DB의 LOG000 에서 메인DB 접속정보 조회
                var log000 = await Task.Run(() => QueryLog000(custId, saupCd));
                // QueryLog000 returns null when no row matches the site and the path derived from
                // DbGubun.
                if (log000 == null)
                {
                    MsgWarn("접속 정보를 찾을 수 없습니다." + Environment.NewLine + "접속사업장/사업장코드를 확인하세요.");
                    return;
                }
                // 중단된 접속정보는 오프라인 캐시에서도 밀어냄
                if (log000.stop_000 == 1)
                {
                    // The stop check comes before any AppGlobals assignment, so a stopped entry
                    // never changes the main-DB settings.
                    LoginCache.Remove(custId, saupCd);
                    MsgWarn("사용이 중지되었습니다." + Environment.NewLine + log000.stop_memo_000);
                    return;
                }
                // All seven settings are copied together because TestMainDB and the main
                // connections below read them from AppGlobals.
                AppGlobals.MainDbUid        = log000.uid_000;
                AppGlobals.MainDbPwd        = log000.pw_000;
                AppGlobals.MainDbDatabase   = log000.database_000;
                AppGlobals.MainDbDataSource = log000.datasource_000;
                AppGlobals.MainDbCatalog    = log000.catalog_000;
                AppGlobals.MainDbProvider   = log000.provider_000;
                AppGlobals.MainDbSecurity   = log000.security_000;
            }

            // 로그인 이력 — 일반 접속은 백그라운드 Task로, 비상 접속은 오프라인 큐로
            if (emergency)
            {
                LoginCache.EnqueueLog(custId, AppGlobals.ComIp, AppGlobals.ComName, AppGlobals.EmpCd);
            }
            else
            {
                // The values are copied to locals so the background log writes the values as they
                // are now. The task is discarded, so a failed log write does not affect the login.
                string logCust = custId, logIp = AppGlobals.ComIp, logNm = AppGlobals.ComName, logEmp = AppGlobals.EmpCd;
                _ = Task.Run(() => DbHelper.SaveLoginLog(logCust, logIp, logNm, logEmp));
            }

            // 메인DB 연결 확인 — 실패 시 원인 안내
            MarkStep("로그인DB");
            SetStatus("메인 서버 접속 중...", false);
            // The main-DB test uses whichever of the three paths filled the MainDb* globals.
            if (!await Task.Run(() => DbHelper.TestMainDB()))
            {
                // No port is passed for the main DB; only the data source string is reported.
                await ShowConnFail("업무 DB 서버", AppGlobals.MainDbDataSource, "", DbHelper.LastMainDbError);
                return;
            }

            // Store mode authenticates against the customer table and opens the store program,
            // then returns before the employee check below.
            if (store)
            {
                SetStatus("가맹점 인증 중...", false);
                var sr = await Task.Run(() => CheckStoreLogin(AppGlobals.EmpCd, pwd));
                MarkStep("가맹점인증");
                if (sr.Error != null)
                {
                    MsgWarn(sr.Error);
                    // Only a wrong password clears and refocuses the password box; every other
                    // store error sends focus back to the code box.
                    if (sr.FocusPwd) { txtPwd.Clear(); focusAfter = txtPwd; }
                    else focusAfter = txtEmpCd;
                    return;
                }
                // The offline cache is refreshed only after a non-emergency success, and any
                // queued logs are flushed in the background.
                if (!emergency) { LoginCache.Save(custId, saupCd); _ = Task.Run(LoginCache.FlushLogs); }
                ErrorLogger.LogInfo("LOGIN", $"가맹점 성공: CustId={custId}, 거래처={AppGlobals.EmpCd}, IP={AppGlobals.ComIp}");
                LaunchStoreProgram(sr.Sangho, sr.SaleGb);
                return;
            }

            SetStatus("사원 인증 중...", false);
            MarkStep("메인DB");
            // CheckLogin throws on database errors, and the catch block below turns these into
            // connection diagnostics.
            var result = await Task.Run(() => CheckLogin(AppGlobals.EmpCd, pwd));
            MarkStep("사원인증");
            // The switch handles Success, WrongPassword and UserNotFound; any other value would
            // end the attempt with no message.
            switch (result)
            {
                case LoginResult.Success:
                    // An emergency login shows an information box and does not save the cache. A
                    // normal login saves the cache and flushes queued logs.
                    if (emergency)
                    {
                        MessageBox.Show("로그인 서버에 접속할 수 없어 비상 접속으로 시작합니다." + Environment.NewLine +
                            "업무는 평소대로 사용할 수 있습니다." + Environment.NewLine +
                            $"(비상 접속은 마지막 정상 로그인 후 {7}일까지 가능합니다)",
                            "비상 접속", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        LoginCache.Save(custId, saupCd);
                        _ = Task.Run(LoginCache.FlushLogs);
                    }
                    SetStatus(AppGlobals.EmpCd + "님 접속을 환영합니다.", false);
                    const string _logTag = "LOGIN";
                    ErrorLogger.LogInfo(_logTag, $"성공: CustId={custId}, EmpCd={AppGlobals.EmpCd}, IP={AppGlobals.ComIp}, 경로={(emergency ? "비상접속" : (viaApi ? "API" : "로컬폴백"))}");
                    // Awaiting the short delay returns to the message loop, so the welcome text
                    // can paint before the main form is built.
                    await Task.Delay(100);
                    ErrorLogger.LogInfo("LOGIN", "로그인 단계별 시간(ms): " + _loginSteps);
                    // LaunchMainProgram can still refuse when the menu permission check fails; in
                    // that case this form stays visible.
                    LaunchMainProgram();
                    break;
                case LoginResult.WrongPassword:
                    MsgWarn("비밀번호가 맞지 않습니다.");
                    txtPwd.Clear(); focusAfter = txtPwd;
                    break;
                case LoginResult.UserNotFound:
                    MsgWarn("등록되지 않은 사원번호입니다.");
                    focusAfter = txtEmpCd;
                    break;
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("btnLogin_Click", ex);
            // A SqlException, direct or wrapped once, is blamed on the login server while no main
            // data source has been set, and on the business DB otherwise.
            if (ex is SqlException || ex.InnerException is SqlException)
            {
                // 설정창을 띄우지 않는다(임의변경 금지) — 실패한 곳과 복구법만 안내
                if (string.IsNullOrEmpty(AppGlobals.MainDbDataSource))
                    await ShowConnFail("로그인 서버", AppConfig.ServerIp, AppConfig.ServerPort, ex);
                else
                    await ShowConnFail("업무 DB 서버", AppGlobals.MainDbDataSource, "", ex);
            }
            else MsgErr("로그인 중 오류가 발생했습니다." + Environment.NewLine + ex.Message);
        }
        finally
        {
            // 잠금 해제 후 포커스 이동
            SetLoginEnabled(true);
            // Focus is moved only after the controls are enabled again, because a disabled text
            // box cannot take focus.
            if (focusAfter != null) { focusAfter.Focus(); focusAfter.SelectAll(); }
        }
    }

    /// <summary>
    /// Application.Exit closes every open form and ends the message loop.
    /// </summary>
    private void btnExit_Click(object sender, EventArgs e)
        => Application.Exit();

    /// <summary>
    /// This resolves the main DB the same way as a local login. It always goes through the login
    /// DB: there is no API or offline-cache fallback here, and no password is required before the
    /// dialog opens.
    /// </summary>
    private async void btnChangePwd_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(txtCustId.Text))
        {
            MsgWarn("접속사업장을 입력하세요."); txtCustId.Focus(); return;
        }
        if (string.IsNullOrWhiteSpace(txtSaupCd.Text))
        {
            MsgWarn("사업장코드를 입력하세요."); txtSaupCd.Focus(); return;
        }
        if (string.IsNullOrWhiteSpace(txtEmpCd.Text))
        {
            MsgWarn(StoreMode ? "거래처코드를 입력하세요." : "사원번호를 입력하세요."); txtEmpCd.Focus(); return;
        }

        string custId = txtCustId.Text.Trim();
        string saupCd = txtSaupCd.Text.Trim();
        bool   store  = StoreMode;

        // DbGubun must be set before QueryLog000 runs, because it selects the LOG000 path.
        if (store) SetStoreEmp(txtEmpCd.Text.Trim().ToUpper());
        else ParseEmpCd(txtEmpCd.Text.Trim().ToUpper());

        AppGlobals.CustId = custId;
        AppGlobals.SaupCd = saupCd;

        try
        {
            SetLoginEnabled(false);
            SetStatus("접속 환경 확인 중...", false);
            // When the login server fails, the attempt ends with diagnostics and frmSetPass never
            // opens.
            if (!await Task.Run(() => DbHelper.TestLoginDBQuick()))
            {
                await ShowConnFail("로그인 서버", AppConfig.ServerIp, AppConfig.ServerPort, DbHelper.LastLoginDbError);
                return;
            }

            var log000 = await Task.Run(() => QueryLog000(custId, saupCd));
            if (log000 == null)
            {
                MsgWarn("접속 정보를 찾을 수 없습니다." + Environment.NewLine + "접속사업장/사업장코드를 확인하세요.");
                return;
            }
            if (log000.stop_000 == 1)
            {
                MsgWarn("사용이 중지되었습니다." + Environment.NewLine + log000.stop_memo_000);
                return;
            }

            AppGlobals.MainDbUid        = log000.uid_000;
            AppGlobals.MainDbPwd        = log000.pw_000;
            AppGlobals.MainDbDatabase   = log000.database_000;
            AppGlobals.MainDbDataSource = log000.datasource_000;
            AppGlobals.MainDbCatalog    = log000.catalog_000;
            AppGlobals.MainDbProvider   = log000.provider_000;
            AppGlobals.MainDbSecurity   = log000.security_000;

            if (!await Task.Run(() => DbHelper.TestMainDB()))
            {
                await ShowConnFail("업무 DB 서버", AppGlobals.MainDbDataSource, "", DbHelper.LastMainDbError);
                return;
            }

            SetStatus("", false);

            // 본사/가맹점 모드에 맞는 검증으로 비밀번호 변경 창을 띄움
            using var frm = new frmSetPass(store);
            frm.ShowDialog(this);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("btnChangePwd_Click", ex);
            MsgErr("오류가 발생했습니다." + Environment.NewLine + ex.Message);
        }
        finally
        {
            SetLoginEnabled(true);
        }
    }

    private void pnlMain_DoubleClick(object? sender, EventArgs e)
    {
    }

    /// <summary>
    /// Enter moves focus to the next tab stop, wrapping at the end. Controls with TabStop false,
    /// such as the toggles and aux buttons, are skipped, so Enter in txtEmpCd (TabIndex 2) lands on
    /// txtPwd (TabIndex 3). Suppressing the key press stops the default beep.
    /// </summary>
    private void txt_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            SelectNextControl((Control)sender!, true, true, true, true);
            e.SuppressKeyPress = true;
        }
    }

    private void txtPwd_KeyDown(object? sender, KeyEventArgs e)
    {
        // btnLogin_Click is async void, so this call returns at its first await. By then the
        // password box is disabled, so repeated Enter presses cannot start another attempt.
        if (e.KeyCode == Keys.Return)
            btnLogin_Click(sender!, EventArgs.Empty);
    }

    /// <summary>
    /// The admin buttons appear only in head-office mode and only when the trimmed, upper-cased
    /// code equals one hard-coded value.
    /// </summary>
    private void txtEmpCd_Leave(object? sender, EventArgs e)
    {
        // 서버설정/환경설정은 본사·ADMIN 에게만
        bool show = !StoreMode && txtEmpCd.Text.Trim().ToUpper() == "QUATAFEN";
        btnServerSetup.Visible = show;
        btnSettings.Visible    = show;
    }

    private void btnRemote_Click(object? sender, EventArgs e)
        => RemoteSupport.Open(this);

    private void btnServerSetup_Click(object? sender, EventArgs e)
    {
        using var frm = new frmServerSetup();
        frm.ShowDialog(this);
        // Settings are read again after the dialog closes, so later login attempts use the current
        // server configuration.
        AppConfig.Load();
    }

    private void btnSettings_Click(object? sender, EventArgs e)
    {
        using var frm = new frmSettings();
        frm.TargetForm = this;
        frm.ShowDialog(this);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        return base.ProcessCmdKey(ref msg, keyData);
    }
    #endregion

    // ══════════════════════════════════════════════════════════════
    #region 비즈니스 로직
    private bool ValidateInput()
    {
        // Fields are checked top to bottom, and the first blank or whitespace-only field gets the
        // warning and focus.
        if (string.IsNullOrWhiteSpace(txtCustId.Text))
        { MsgWarn("접속사업장을 입력하세요."); txtCustId.Focus(); return false; }
        if (string.IsNullOrWhiteSpace(txtSaupCd.Text))
        { MsgWarn("사업장코드를 입력하세요."); txtSaupCd.Focus(); return false; }
        if (string.IsNullOrWhiteSpace(txtEmpCd.Text))
        { MsgWarn(StoreMode ? "거래처코드를 입력하세요." : "사원번호를 입력하세요."); txtEmpCd.Focus(); return false; }
        if (string.IsNullOrWhiteSpace(txtPwd.Text))
        { MsgWarn("비밀번호를 입력하세요."); txtPwd.Focus(); return false; }
        return true;
    }

    /// <summary>
    /// A code starting with a non-digit is split into a one-letter DbGubun and the rest. For
    /// example, "A1234" gives DbGubun "A" and EmpCd "1234", while "1234" gives DbGubun "" and EmpCd
    /// "1234". Because txtEmpCd allows at most 10 characters, the remainder is at most 9, so the
    /// Math.Min cap does not shorten it.
    /// </summary>
    private void ParseEmpCd(string rawId)
    {
        // 사원번호의 비숫자 첫 글자는 DB구분으로 보고 EmpCd에서 떼어낸다.
        // 단 QUATAFEN/1000(본사·관리자)은 떼어내지 않고 그대로 쓴다.
        string id = rawId ?? "";
        // These two hard-coded codes are kept whole even though one starts with a letter.
        if (id == "QUATAFEN" || id == "1000")
        {
            AppGlobals.DbGubun = "";
            AppGlobals.EmpCd = rawId;
        }
        else if (rawId.Length > 0 && !char.IsDigit(rawId[0]))
        {
            AppGlobals.DbGubun = rawId[0].ToString();
            AppGlobals.EmpCd = rawId.Substring(1, Math.Min(10, rawId.Length - 1));
        }
        else
        {
            AppGlobals.DbGubun = "";
            AppGlobals.EmpCd = rawId;
        }
    }

    // API 로그인 서버에 접속 시도 → 성공 시 메인DB 접속정보를 AppGlobals 에 채움
    private async Task<bool> TrySetMainDbViaApi(string custId, string saupCd, string empCd, string pwd)
    {
        // With no API URL configured, the method returns false without any network call, and the
        // caller goes to the login DB.
        if (!AppConfig.HasApiUrl) return false;
        try
        {
            // API 서버에 닿지 못할 때 HttpClient 기본 타임아웃(100초)만큼 멈추지 않도록 5초 상한
            var loginTask = QuatafenApiClient.Instance.LoginAsync(custId, saupCd, empCd, pwd);
            // WhenAny returns whichever finishes first. If the 5-second delay wins, false sends
            // the caller to the local path.
            if (await Task.WhenAny(loginTask, Task.Delay(5_000)) != loginTask)
                return false;               // 5초 초과 → 로컬 폴백
            var (ok, _) = await loginTask;
            // Connection settings come from the client's MainDb after the call; a null object or
            // empty data source counts as failure.
            var db = QuatafenApiClient.Instance.MainDb;
            if (!ok || db == null || string.IsNullOrEmpty(db.datasource))
                return false;

            // Null settings become empty strings so later string handling never sees null.
            AppGlobals.MainDbUid        = db.uid        ?? "";
            AppGlobals.MainDbPwd        = db.pw         ?? "";
            AppGlobals.MainDbDatabase   = db.database   ?? "";
            AppGlobals.MainDbDataSource = db.datasource  ?? "";
            AppGlobals.MainDbCatalog    = db.catalog     ?? "";
            AppGlobals.MainDbProvider   = db.provider    ?? "";
            AppGlobals.MainDbSecurity   = db.security    ?? "";
            return true;
        }
        catch (Exception ex)
        {
            // Any API exception is logged and turned into false, so the login quietly falls back
            // to the local path.
            ErrorLogger.Log("frmLogin.TrySetMainDbViaApi", ex);
            return false;
        }
    }

    private Log000Row? QueryLog000(string custId, string saupCd)
    {
        try
        {
            using var conn = DbHelper.GetLoginConnection();
            // An empty DbGubun maps to path "0"; for example, "A1234" queries path "A".
            string pathVal = string.IsNullOrEmpty(AppGlobals.DbGubun) ? "0" : AppGlobals.DbGubun;
            return conn.QueryFirstOrDefault<Log000Row>(
                @"SELECT uid_000, pw_000, database_000, provider_000,
                         datasource_000, security_000, catalog_000,
                         stop_000, stop_memo_000
                  FROM LOG000
                  WHERE custid_000=@CustId AND path_000=@PathVal",
                new { CustId = custId, PathVal = pathVal });
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("QueryLog000", ex);
            // The exception is rethrown after logging, so the login handler's catch can show
            // connection diagnostics.
            throw;
        }
    }

    private LoginResult CheckLogin(string empCd, string inputPwd)
    {
        try
        {
            // The query reads SEP010 into a dynamic row; no row means UserNotFound.
            using var conn = DbHelper.GetMainConnection();
            var user = conn.QueryFirstOrDefault("SELECT empcd, password FROM SEP010 WHERE empcd=@EmpCd", new { EmpCd = empCd });
            if (user == null) return LoginResult.UserNotFound;

            // The stored password is trimmed but the typed one is not, and the ordinal comparison
            // is case-sensitive.
            string dbPwd = user.password == null ? "" : Conversions.ToString(user.password).Trim();
            return string.Compare(inputPwd, dbPwd, StringComparison.Ordinal) == 0
                ? LoginResult.Success : LoginResult.WrongPassword;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("CheckLogin", ex);
            throw;
        }
    }

    // 가맹점 로그인 — 거래처(WJ030)의 본인(거래처)코드로 접속.
    // 가맹본부 로그인(CheckLogin)과 인증방식이 다르다: 웹비밀번호(pass_030) 대조.
    private void SetStoreEmp(string custCd)
    {
        // A store code is never split, and DbGubun is cleared so LOG000 is looked up under path
        // "0".
        AppGlobals.DbGubun = "";
        AppGlobals.EmpCd = custCd;
    }

    /// <summary>
    /// A null Error means success; Sangho and SaleGb then carry the customer's name and sale type
    /// to LaunchStoreProgram.
    /// </summary>
    private sealed class StoreLoginResult
    {
        public string? Error;       // null = 성공 (Sangho / SaleGb 사용)
        public bool FocusPwd;       // true = 비밀번호칸 비우고 포커스(틀린비번)
        public string Sangho = "";
        public string SaleGb = "";
    }

    /// <summary>
    /// Checks run in a fixed order (column present, row found, password set, not stopped, web use
    /// allowed, password match), and the first one that fails decides the message.
    /// </summary>
    private StoreLoginResult CheckStoreLogin(string custCd, string inputPwd)
    {
        if (!SaleTables.HasColumn("WJ030", "pass_030"))
            return new StoreLoginResult { Error = "가맹점 로그인을 쓸 수 없습니다. (거래처 웹비밀번호 칸 없음)" };
        using var conn = DbHelper.GetMainConnection();
        var r = conn.QueryFirstOrDefault<(string? sangho, string? pass, string? stop, string? slgb)>(
            @"SELECT sangho_030, pass_030, stop_030, slgb_030 FROM WJ030
              WHERE saup_030=@S AND custcd_030=@C",
            new { S = AppGlobals.SaupCd, C = custCd });
        // When no row matches, Dapper yields the default tuple with all four fields null. A row
        // whose four columns are all NULL is reported the same way.
        if (r.sangho == null && r.pass == null && r.stop == null && r.slgb == null)
            return new StoreLoginResult { Error = "등록되지 않은 거래처코드입니다." };
        // SQL null 은 빈 문자열로
        string pass    = (r.pass  ?? "").Trim();
        string stop    = (r.stop  ?? "").Trim();
        string sangho  = (r.sangho ?? "").Trim();
        string saleGb  = (r.slgb  ?? "").Trim();

        // A customer with no web password is refused before the stop and permission checks.
        if (pass.Length == 0)
            return new StoreLoginResult { Error = "웹비밀번호가 등록되지 않은 거래처입니다." + Environment.NewLine + "본사에 문의하세요." };
        if (stop == "중단")
            return new StoreLoginResult { Error = "거래가 중단된 거래처입니다." + Environment.NewLine + "본사에 문의하세요." };
        // 웹사용 허용 칸이 있으면 허용(1)된 거래처만
        if (SaleTables.HasColumn("WJ030", "webuser_030"))
        {
            // NULL is counted as 0, so only a stored value of exactly 1 allows the login.
            int webUser = conn.ExecuteScalar<int>(
                @"SELECT CAST(ISNULL(webuser_030,0) AS int) FROM WJ030
                  WHERE saup_030=@S AND custcd_030=@C",
                new { S = AppGlobals.SaupCd, C = custCd });
            if (webUser != 1)
                return new StoreLoginResult { Error = "가맹점 로그인이 허용되지 않은 거래처입니다." + Environment.NewLine + "본사에 문의하세요." };
        }
        // Comparison is ordinal and untrimmed on the typed side, against the trimmed stored
        // password.
        if (string.Compare(inputPwd ?? "", pass, StringComparison.Ordinal) != 0)
            return new StoreLoginResult { Error = "비밀번호가 맞지 않습니다.", FocusPwd = true };
        return new StoreLoginResult { Sangho = sangho, SaleGb = saleGb };
    }

    // 가맹점 실행 — 거래대상을 로그인한 거래처 자신으로 고정해 메인 화면을 띄운다.
    private void LaunchStoreProgram(string sangho, string saleGb)
    {
        // The store session fixes the trading partner to the logged-in customer itself and clears
        // the head-office-only globals so nothing from an earlier session carries over.
        try
        {
            SettingsBackup.RestoreIfEmpty();
            AppGlobals.IsStore    = true;
            AppGlobals.SaNm       = sangho;
            // 거래대상/거래처 = 로그인한 자기 자신으로 고정
            AppGlobals.LogCustCd  = AppGlobals.EmpCd;
            AppGlobals.LogCustNm  = sangho;
            AppGlobals.LogSaleGb        = saleGb;
            AppGlobals.LogIBGoGb        = "";         // 내외자구분은 본사 사원전용
            AppGlobals.LogBuseCd = ""; AppGlobals.LogBuseNm = "";
            AppGlobals.CarSaupCD = ""; AppGlobals.CarSaupNm = "";
            AppGlobals.LogScope   = 0;
            ScopeCol.Sacd         = "sacd_030";
            BonsaDb.Reset();
            ToolBarHelper.InvalidateUseKey();
            // 사업장명(WJ000 에서)
            try
            {
                using var c0 = DbHelper.GetMainConnection();
                // A missing name or a failed lookup leaves SaupNm unchanged, and the failure is
                // only logged, so the main form still opens.
                if (c0.QueryFirstOrDefault<string?>("SELECT sangho_000 FROM WJ000 WHERE code_000=@cd", new { cd = AppGlobals.SaupCd }) is string sn)
                    AppGlobals.SaupNm = sn.Trim();
            }
            catch (Exception ex) { ErrorLogger.Log("LaunchStoreProgram_Saup", ex); }

            var form = new frmMain();
            form.Show();
            // The login form is hidden rather than closed, so OnMainFormClosed can show it again.
            this.Hide();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("LaunchStoreProgram", ex);
            MsgErr("프로그램 실행 오류가 발생했습니다." + Environment.NewLine + ex.Message);
        }
    }

    private void LaunchMainProgram()
    {
        AppGlobals.IsStore = false;   // 본사 실행 — 직전에 가맹점으로 로그인했던 잔재가 남지 않도록
        try
        {
            SettingsBackup.RestoreIfEmpty();   // 초기화/빈 DB 시 툴바 등 복구

            // Without menu permission the method returns early; the login form stays shown and the
            // controls are re-enabled by the caller's finally block.
            if (!CheckMenuAuth(AppGlobals.EmpCd))
            { MsgWarn("프로그램 권한이 없습니다."); return; }

            // 로그인 사원 상세 정보 한 번에 조회
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // One query loads the employee's name, department, vehicle site, customer and type
                // codes. When no row is found, those globals keep their earlier values.
                var u = conn.QueryFirstOrDefault(
                    @"SELECT a.sanm_050,
                             a.buse_050, dbo.fnGetSearch(@Saup,'P',a.buse_050) AS busenm,
                             a.saupcd_050, dbo.fnGetSearch(@Saup,'차량사업장',a.saupcd_050) AS carsangho,
                             a.cust_050, dbo.fnGetSearch(@Saup,'상호',a.cust_050) AS sangho,
                             a.ibgb_050, a.slgb_050
                      FROM WJ050 a WHERE a.saup_050 = @Saup AND a.sacd_050 = @EmpCd",
                    new { Saup = AppGlobals.SaupCd, EmpCd = AppGlobals.EmpCd });
                if (u != null)
                {
                    // Each nullable column becomes a trimmed string, or "" when it is NULL.
                    AppGlobals.SaNm        = u.sanm_050 == null ? "" : Conversions.ToString(u.sanm_050).Trim();
                    AppGlobals.LogBuseCd   = u.buse_050 == null ? "" : Conversions.ToString(u.buse_050).Trim();
                    AppGlobals.LogBuseNm   = u.busenm == null ? "" : Conversions.ToString(u.busenm).Trim();
                    AppGlobals.CarSaupCD   = u.saupcd_050 == null ? "" : Conversions.ToString(u.saupcd_050).Trim();
                    AppGlobals.CarSaupNm   = u.carsangho == null ? "" : Conversions.ToString(u.carsangho).Trim();
                    AppGlobals.LogCustCd   = u.cust_050 == null ? "" : Conversions.ToString(u.cust_050).Trim();
                    AppGlobals.LogCustNm   = u.sangho == null ? "" : Conversions.ToString(u.sangho).Trim();
                    AppGlobals.LogIBGoGb   = u.ibgb_050 == null ? "" : Conversions.ToString(u.ibgb_050).Trim();
                    AppGlobals.LogSaleGb   = u.slgb_050 == null ? "" : Conversions.ToString(u.slgb_050).Trim();
                }
                // 로그인자별 자료 범위 — WJ050.scope_050(1=본인만 / 2=거래처별 / NULL=전체)
                AppGlobals.LogScope = 0;
                // The scope is read only when the column exists. A value of 2 gives LogScope 2 and
                // ScopeCol.Sacd "sacdfrn_030"; 1 gives 1; NULL or any other value gives 0.
                if (SaleTables.HasColumn("WJ050", "scope_050"))
                {
                    decimal sc = conn.QueryFirstOrDefault<decimal?>("SELECT scope_050 FROM WJ050 WHERE saup_050 = @Saup AND sacd_050 = @EmpCd", new { Saup = AppGlobals.SaupCd, EmpCd = AppGlobals.EmpCd }) ?? 0;
                    AppGlobals.LogScope = sc == 1 ? 1 : sc == 2 ? 2 : 0;   // 1=본인만 / 2=거래처별
                }
                ScopeCol.Sacd       = AppGlobals.LogScope == 2 ? "sacdfrn_030" : "sacd_030";
                BonsaDb.Reset();       // 본사 DB 연결 캐시 초기화
                // 사업장명은 WJ000 에서 조회
                if (string.IsNullOrEmpty(AppGlobals.SaupNm))
                {
                    if (conn.QueryFirstOrDefault<string?>("SELECT sangho_000 FROM WJ000 WHERE code_000=@cd", new { cd = AppGlobals.SaupCd }) is string sn)
                        AppGlobals.SaupNm = sn.Trim();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("LaunchMainProgram_UserInfo", ex); }

            // Failures in the detail block are only logged, so the main form opens even with
            // partial employee details.
            ErrorLogger.LogInfo("LOGIN", $"권한·사원정보까지(ms): {LoginWatch.ElapsedMilliseconds}");
            var mainForm = new frmMain();
            mainForm.Show();
            this.Hide();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("LaunchMainProgram", ex);
            MsgErr("프로그램 실행 오류가 발생했습니다." + Environment.NewLine + ex.Message);
        }
    }

    private bool CheckMenuAuth(string empCd)
    {
        // QUATAFEN(본사)은 menu020/menu021 권한 조회 없이 전체 허용.
        if (AppGlobals.IsQuatafen) return true;
        try
        {
            using var conn = DbHelper.GetMainConnection();
            int cnt = conn.ExecuteScalar<int>(
                @"SELECT COUNT(*) FROM menu021 a
                  INNER JOIN menu020 b ON a.funcgb=b.funcgb AND a.unitgb=b.unitgb AND a.progid=b.progid
                  WHERE a.empcd=@EmpCd AND ISNULL(b.menuyn,'N')='Y'",
                new { EmpCd = empCd });
            // Any query error is logged and returns false, which denies access.
            return cnt > 0;
        }
        catch (Exception ex) { ErrorLogger.Log("CheckMenuAuth", ex); return false; }
    }

    private string GetLocalIP()
    {
        try
        {
            foreach (var ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up) continue;
                if (ni.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback) continue;
                foreach (var addr in ni.GetIPProperties().UnicastAddresses)
                {
                    if (addr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        return addr.Address.ToString();
                }
            }
        }
        catch { }
        return "127.0.0.1";
    }

    private void SetStatus(string msg, bool isError)
    {
        // Calls from worker threads are marshalled to the UI thread with a blocking Invoke.
        // isError picks red or green, replacing the amber colour set at build time.
        if (InvokeRequired) { Invoke(new Action(() => SetStatus(msg, isError))); return; }
        lblStatus.ForeColor = isError ? Color.FromArgb(255, 100, 100) : Color.FromArgb(100, 220, 100);
        lblStatus.Text      = msg;
    }

    private void SetLoginEnabled(bool enabled)
    {
        if (InvokeRequired) { Invoke(new Action(() => SetLoginEnabled(enabled))); return; }
        // Only these six controls are locked; the site and business code boxes stay editable
        // during an attempt.
        foreach (var c in new Control[] { btnLogin, btnExit, txtEmpCd, txtPwd, rdoHq, rdoStore }) c.Enabled = enabled;
        btnLogin.Text = enabled ? "▶  시작 (Start)" : "접속 중...";
    }

    // 경고창 제목
    private const string WarnTitle = "확인";

    private void MsgWarn(string msg)
    {
        // The status line is cleared after the dialog is dismissed so a stale progress message
        // does not remain.
        MessageBox.Show(msg, WarnTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        SetStatus("", false);
    }

    // 접속 실패 시 — 무엇을 못 했는지와 원인별 안내를 진단창으로 띄운다.
    // 서버설정 입력창을 자동으로 띄우지 않는다(임의변경 금지).
    private async Task ShowConnFail(string what, string server, string port, Exception? err, string? extra = null)
    {
        // LoginDiag.Explain runs off the UI thread, and any extra text is added after a blank
        // line.
        SetStatus("접속 실패 — 원인 확인 중...", true);
        // 실패 지점의 원인별 안내 + 스스로 점검한 결과
        string msg = await Task.Run(() => LoginDiag.Explain(what, server, port, err));
        if (!string.IsNullOrEmpty(extra)) msg += Environment.NewLine + Environment.NewLine + extra;
        // 안내 내용을 로그로 남겨 원격 확인
        ErrorLogger.LogInfo("LOGIN", "접속 실패 안내: " + msg.Replace(Environment.NewLine, " "));
        MessageBox.Show(this, msg, "접속 실패 - 원인 안내", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        SetStatus("", false);
    }

    private void MsgErr(string msg)
    {
        // Like MsgWarn, the status line is cleared once the box closes.
        MessageBox.Show(msg, "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
        SetStatus("", false);
    }

    public void OnMainFormClosed()
    {
        // The site and business codes stay filled for the next login, while the code and password
        // are cleared. The admin buttons are hidden because the code box is now empty.
        AppGlobals.ClearAll();
        txtEmpCd.Clear();
        txtPwd.Clear();
        lblStatus.Text      = "";
        btnServerSetup.Visible = false;   // QUATAFEN 숨김 초기화
        btnSettings.Visible    = false;
        Show();
        txtEmpCd.Focus();
    }
    #endregion

    // ══════════════════════════════════════════════════════════════
    private void frmLogin_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // 로그인 화면과 함께 음악 종료
        LoginSound.Cleanup();
    }
}
