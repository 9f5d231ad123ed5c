/*
 * Lets the user view and edit the login database's host, port, database name and authentication
 * mode, test a connection, and save the values through AppConfig. The constructor creates the
 * input controls. InitForm lays them out from top to bottom using AppConfig's current values, and
 * only after that are the event handlers attached. Edits to the host, port and database boxes, or
 * to the Windows-auth box, refresh a connection-string preview with the credentials masked. The
 * test button builds a real connection string with the same host/port rule and opens it on a
 * background thread, while Save validates the fields, passes them to AppConfig.SetServer and
 * closes the form with DialogResult.OK.
 */
using Microsoft.Data.SqlClient;

namespace SylaFen;

// ════════════════════════════════════════════════════════════════
//  서버 접속 설정 팝업  (다크 테마)
// ════════════════════════════════════════════════════════════════
public class frmServerSetup : Form
{
    /// <summary>
    /// The preview and status labels are fields because handlers rewrite them long after InitForm
    /// has placed them.
    /// </summary>
    private Label lblConnStr = new();
    private Label lblStatus  = new();
    private TextBox  txtServerIp, txtServerPort, txtDbName, txtUid, txtPwd;
    private CheckBox chkWinAuth;
    private Button   btnTest, btnOk, btnCancel;

    public frmServerSetup()
    {
        // 인스턴스 기본화
        txtServerIp   = new TextBox();
        txtServerPort = new TextBox();
        txtDbName     = new TextBox();
        txtUid        = new TextBox();
        txtPwd        = new TextBox();
        chkWinAuth    = new CheckBox();
        btnTest       = new Button();
        btnOk         = new Button();
        btnCancel     = new Button();
        // InitForm runs before the handlers below are attached, so setting Text and Checked from
        // AppConfig there does not call UpdateConnPreview and replace the initial preview.
        InitForm();
        AppFontManager.Apply(this);

        // 이벤트 연결
        chkWinAuth.CheckedChanged += chkWinAuth_CheckedChanged;
        // The user ID and password boxes get no TextChanged handler because the preview masks
        // credentials anyway.
        txtServerIp.TextChanged   += txt_TextChanged;
        txtServerPort.TextChanged += txt_TextChanged;
        txtDbName.TextChanged     += txt_TextChanged;
        btnTest.Click   += btnTest_Click;
        btnOk.Click     += btnOk_Click;
        btnCancel.Click += btnCancel_Click;
    }

    private void InitForm()
    {
        Color bgPanel = Color.FromArgb(31,  58,  96);
        Color bgInput = Color.FromArgb(45,  75, 120);
        Color txtFore = Color.White;
        Color lblFore = Color.FromArgb(160, 200, 255);
        Font  lblFont = new("맑은 고딕", 9f, FontStyle.Bold);
        Font  fldFont = new("맑은 고딕", 9f);

        // cx is the left margin and cy is a running vertical cursor. Each block advances cy by its
        // height plus spacing, and the final cy becomes the client height.
        int cx = 20, cy = 20;

        this.Text            = "서버 접속 설정";
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.StartPosition   = FormStartPosition.CenterParent;
        this.MaximizeBox     = false;
        this.MinimizeBox     = false;
        this.BackColor       = bgPanel;

        // 제목
        var lblTitle = new Label();
        lblTitle.Text      = "■  로그인 서버 접속 설정";
        lblTitle.Location  = new Point(cx, cy);
        lblTitle.Size      = new Size(380, 22);
        lblTitle.Font      = new Font("맑은 고딕", 10f, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(100, 180, 255);
        lblTitle.BackColor = Color.Transparent;
        cy += 34;

        // 서버 IP
        AddLabel("서버 IP / 호스트명", cx, cy, lblFont, lblFore);
        cy += 22;
        txtServerIp.Location  = new Point(cx, cy);
        txtServerIp.Size      = new Size(270, 26);
        txtServerIp.Text      = AppConfig.ServerIp;
        SetInputStyle(txtServerIp, bgInput, txtFore, fldFont);

        var lblPort = new Label();
        lblPort.Text      = "포트";
        // cy has already moved past the label row, so cy - 22 puts the port label on the same row
        // as the host label.
        lblPort.Location  = new Point(302, cy - 22);
        lblPort.Size      = new Size(60, 18);
        lblPort.Font      = lblFont;
        lblPort.ForeColor = lblFore;
        lblPort.BackColor = Color.Transparent;

        txtServerPort.Location  = new Point(302, cy);
        txtServerPort.Size      = new Size(78, 26);
        txtServerPort.Text      = AppConfig.ServerPort;
        SetInputStyle(txtServerPort, bgInput, txtFore, fldFont);
        cy += 36;

        // DB명
        AddLabel("데이터베이스 명", cx, cy, lblFont, lblFore);
        cy += 22;
        txtDbName.Location  = new Point(cx, cy);
        txtDbName.Size      = new Size(380, 26);
        txtDbName.Text      = AppConfig.DbName;
        SetInputStyle(txtDbName, bgInput, txtFore, fldFont);
        cy += 36;

        // Windows 인증
        chkWinAuth.Text      = "Windows 통합 인증 사용";
        chkWinAuth.Location  = new Point(cx, cy);
        chkWinAuth.Size      = new Size(200, 22);
        chkWinAuth.ForeColor = lblFore;
        chkWinAuth.BackColor = Color.Transparent;
        chkWinAuth.Font      = new Font("맑은 고딕", 9f);
        // Only the checkbox is set here. The credential boxes get their matching enabled state
        // from UpdateUidPwdEnabled at the end of InitForm.
        chkWinAuth.Checked   = AppConfig.UseWinAuth;
        cy += 30;

        // SQL 계정 (Win 인증이면 비활성)
        AddLabel("DB 계정 (SQL 인증 시)", cx, cy, lblFont, lblFore);
        AddLabel("비밀번호", 215, cy, lblFont, lblFore);
        cy += 22;
        txtUid.Location = new Point(cx, cy);
        txtUid.Size     = new Size(185, 26);
        SetInputStyle(txtUid, bgInput, txtFore, fldFont);

        txtPwd.Location      = new Point(215, cy);
        txtPwd.Size          = new Size(185, 26);
        txtPwd.PasswordChar  = '●';
        SetInputStyle(txtPwd, bgInput, txtFore, fldFont);

        // 보안상 항상 빈칸으로 시작 — 로그인시 전달받은 값은 내부(AppConfig.SavedUid)로만 사용됨
        txtUid.Text = "";
        txtPwd.Text = "";
        cy += 36;

        // 연결 문자열 미리보기
        lblConnStr.Location  = new Point(cx, cy);
        lblConnStr.Size      = new Size(380, 34);
        lblConnStr.Font      = new Font("굴림체", 7f);
        lblConnStr.ForeColor = Color.FromArgb(120, 160, 200);
        lblConnStr.BackColor = Color.Transparent;
        // Until the first edit this shows AppConfig.LoginConnectionString as it is. After that,
        // UpdateConnPreview replaces it with a rebuilt, masked string.
        lblConnStr.Text      = "연결: " + AppConfig.LoginConnectionString;
        lblConnStr.AutoEllipsis = true;
        cy += 42;

        // 상태 메시지
        lblStatus.Location  = new Point(cx, cy);
        lblStatus.Size      = new Size(380, 20);
        lblStatus.Font      = new Font("맑은 고딕", 8f);
        lblStatus.ForeColor = Color.FromArgb(255, 200, 80);
        lblStatus.BackColor = Color.Transparent;
        lblStatus.Text      = "";
        cy += 28;

        // 버튼
        btnTest.Text      = "접속 테스트";
        btnTest.Location  = new Point(cx, cy);
        btnTest.Size      = new Size(110, 34);
        btnTest.BackColor = Color.FromArgb(50, 110, 80);
        btnTest.ForeColor = Color.White;
        btnTest.FlatStyle = FlatStyle.Flat;
        btnTest.FlatAppearance.BorderSize = 0;
        btnTest.Font      = new Font("맑은 고딕", 9f);
        btnTest.Cursor    = Cursors.Hand;

        btnOk.Text      = "저장";
        btnOk.Location  = new Point(155, cy);
        btnOk.Size      = new Size(110, 34);
        btnOk.BackColor = Color.FromArgb(0, 120, 215);
        btnOk.ForeColor = Color.White;
        btnOk.FlatStyle = FlatStyle.Flat;
        btnOk.FlatAppearance.BorderSize = 0;
        btnOk.Font      = new Font("맑은 고딕", 9f, FontStyle.Bold);
        btnOk.Cursor    = Cursors.Hand;

        btnCancel.Text      = "취소";
        btnCancel.Location  = new Point(290, cy);
        btnCancel.Size      = new Size(110, 34);
        btnCancel.BackColor = Color.FromArgb(80, 80, 100);
        btnCancel.ForeColor = Color.White;
        btnCancel.FlatStyle = FlatStyle.Flat;
        btnCancel.FlatAppearance.BorderSize = 0;
        btnCancel.Font      = new Font("맑은 고딕", 9f);
        btnCancel.Cursor    = Cursors.Hand;
        cy += 54;

        // The height comes from the accumulated cursor, so adding or resizing a block must also
        // advance cy.
        this.ClientSize = new Size(420, cy);
        // Labels made by AddLabel are already in Controls, so this list holds only the remaining
        // controls, including the title and port labels built inline.
        this.Controls.AddRange(new Control[]
        {
            lblTitle,
            txtServerIp, lblPort, txtServerPort,
            txtDbName, chkWinAuth, txtUid, txtPwd,
            lblConnStr, lblStatus,
            btnTest, btnOk, btnCancel
        });

        UpdateUidPwdEnabled();
    }

    // ── 이벤트 ────────────────────────────────────────────────────
    private void chkWinAuth_CheckedChanged(object sender, EventArgs e)
    {
        // Toggling the authentication mode greys out the SQL credential boxes and switches the
        // preview between its integrated and masked-credential forms.
        UpdateUidPwdEnabled();
        UpdateConnPreview();
    }

    private void txt_TextChanged(object sender, EventArgs e) => UpdateConnPreview();

    private async void btnTest_Click(object sender, EventArgs e)
    {
        // Disabling the button stops overlapping tests while one is pending. The finally block
        // turns it back on whatever the outcome.
        btnTest.Enabled = false;
        SetStatus("접속 테스트 중...", false);

        try
        {
            string testConn = BuildTestConnectionString();

            // Open runs on a thread-pool thread so the form stays responsive for up to the
            // 10-second ConnectTimeout. Every exception inside is turned into false, so a failed
            // connection only shows the generic failure text.
            bool ok = await Task.Run(() =>
            {
                try
                {
                    using var conn = new SqlConnection(testConn);
                    conn.Open();
                    return true;
                }
                catch { return false; }
            });

            // After the await, execution continues on the UI thread, so updating the label here is
            // allowed.
            if (ok)
                SetStatus("✅ 접속 성공!", true);
            else
                SetStatus("❌ 접속 실패 — IP/포트/계정을 확인하세요.", false);
        }
        catch (Exception ex)
        {
            // This is reached only by exceptions thrown outside the background lambda, for example
            // while building the connection string.
            SetStatus("❌ 오류: " + ex.Message, false);
        }
        finally
        {
            btnTest.Enabled = true;
        }
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
        // Only the host and database name are required. The port may be blank, and credentials are
        // not checked even when SQL authentication is selected.
        if (string.IsNullOrWhiteSpace(txtServerIp.Text))
        {
            MessageBox.Show("서버 IP를 입력하세요.", "확인",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        if (string.IsNullOrWhiteSpace(txtDbName.Text))
        {
            MessageBox.Show("데이터베이스 명을 입력하세요.", "확인",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // Host, port and database are trimmed, but the user ID and password are passed as typed,
        // including as empty strings.
        AppConfig.SetServer(
            txtServerIp.Text.Trim(),
            txtServerPort.Text.Trim(),
            txtDbName.Text.Trim(),
            txtUid.Text,
            txtPwd.Text,
            chkWinAuth.Checked
        );

        MessageBox.Show(
            "서버 접속 정보가 저장되었습니다." +
            Environment.NewLine + "다음 로그인 시 변경된 서버로 접속합니다.",
            "저장 완료",
            MessageBoxButtons.OK,
            MessageBoxIcon.Information
        );

        // DialogResult lets a caller using ShowDialog tell a save apart from a cancel.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    // ── 도우미 ────────────────────────────────────────────────────
    private void SetInputStyle(TextBox txt, Color back, Color fore, Font fnt)
    {
        // Shared styling keeps every input box the same. The back colour passed in is later
        // overridden for the credential boxes by UpdateUidPwdEnabled.
        txt.BackColor   = back;
        txt.ForeColor   = fore;
        txt.Font        = fnt;
        txt.BorderStyle = BorderStyle.FixedSingle;
    }

    private void AddLabel(string text, int x, int y, Font fnt, Color fore)
    {
        var lbl = new Label();
        lbl.Text      = text;
        lbl.Location  = new Point(x, y);
        lbl.AutoSize  = true;
        lbl.Font      = fnt;
        lbl.ForeColor = fore;
        lbl.BackColor = Color.Transparent;
        // The label is added to the form directly, which is why it does not appear in the AddRange
        // list.
        this.Controls.Add(lbl);
    }

    private void UpdateUidPwdEnabled()
    {
        bool enabled = !chkWinAuth.Checked;
        txtUid.Enabled = enabled;
        txtPwd.Enabled = enabled;
        // The enabled colour equals bgInput from InitForm and the disabled one is darker, so the
        // two values must stay in sync with that palette.
        txtUid.BackColor = enabled ? Color.FromArgb(45, 75, 120) : Color.FromArgb(35, 55, 85);
        txtPwd.BackColor = txtUid.BackColor;
    }

    private void UpdateConnPreview()
    {
        // The port is appended only when it is neither empty nor "1433". For example, host "db01"
        // with port "1500" gives "db01,1500", while port "1433" or a blank port gives just "db01".
        string ip   = txtServerPort.Text.Trim() == "1433" || string.IsNullOrEmpty(txtServerPort.Text.Trim())
                        ? txtServerIp.Text.Trim()
                        : txtServerIp.Text.Trim() + "," + txtServerPort.Text.Trim();
        string db   = txtDbName.Text.Trim();
        // Credentials are always shown as ****, whatever is typed, so the preview never reveals
        // the user ID or password.
        string conn = chkWinAuth.Checked
            ? $"Server={ip};Database={db};Integrated Security=True;"
            : $"Server={ip};Database={db};User Id=****;Password=****;";
        lblConnStr.Text = "연결: " + conn;
    }

    /// <summary>입력값을 기반으로 실제 연결 문자열 생성 (테스트용)</summary>
    private string BuildTestConnectionString()
    {
        // This uses the same host/port rule as UpdateConnPreview, so the preview and the tested
        // string agree only while both copies match.
        string ip = txtServerPort.Text.Trim() == "1433" || string.IsNullOrEmpty(txtServerPort.Text.Trim())
                    ? txtServerIp.Text.Trim()
                    : txtServerIp.Text.Trim() + "," + txtServerPort.Text.Trim();

        // ConnectTimeout limits how long a test waits. TrustServerCertificate=true accepts the
        // server's certificate without validating its chain.
        var builder = new SqlConnectionStringBuilder
        {
            DataSource             = ip,
            InitialCatalog         = txtDbName.Text.Trim(),
            TrustServerCertificate = true,
            ConnectTimeout         = 10
        };

        if (chkWinAuth.Checked)
        {
            builder.IntegratedSecurity = true;
            return builder.ConnectionString;
        }

        // Blank boxes fall back to AppConfig's saved user ID and password. The ?? below turns a
        // null saved value into an empty string before it reaches the builder.
        string uid = string.IsNullOrEmpty(txtUid.Text) ? AppConfig.SavedUid : txtUid.Text;
        string pwd = string.IsNullOrEmpty(txtPwd.Text) ? AppConfig.SavedPwd : txtPwd.Text;
        builder.UserID   = uid ?? string.Empty;
        builder.Password = pwd ?? string.Empty;
        return builder.ConnectionString;
    }

    private void SetStatus(string msg, bool isSuccess)
    {
        // Success is shown in green and everything else in amber, including the "testing" message.
        lblStatus.ForeColor = isSuccess
            ? Color.FromArgb(100, 220, 100)
            : Color.FromArgb(255, 180, 80);
        lblStatus.Text = msg;
    }
}
