/*
 * Shows a fixed dialog that changes a password in one of two ways, chosen when it is constructed.
 * The parameterless constructor builds the controls through InitForm and then wires the key and
 * click handlers. The bool constructor chains to it; when store is true it relabels the info line
 * and routes saving to ChangeStorePassword, which reads and updates the WJ030 row in the main
 * database directly. Otherwise btnSave_Click sends the change to QuatafenApiClient when it reports
 * a login, or to AccountService. Both paths run the same input checks first and block the UI
 * thread until the change returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// The dialog sets no DialogResult, so a caller learns only that it closed; a successful change
    /// is reported by the dialog's own message box before it closes.
    /// </summary>
    public class frmSetPass : Form
    {
        /// <summary>
        /// These five fields first receive instances in the parameterless constructor, and InitForm
        /// then replaces them. Only the replacements are added to Controls and given handlers.
        /// </summary>
        private TextBox txtOldPwd;
        private TextBox txtNewPwd;
        private TextBox txtNewPwd2;
        private Button btnSave;
        private Button btnCancel;

        // store=true 면 가맹점(거래처) 웹비밀번호 변경 — 서버에 가지 않고 사업자 DB WJ030.
        private readonly bool _store;

        public frmSetPass(bool store) : this()
        {
            _store = store;
            // This runs after the chained constructor, so lblInfo already holds the label InitForm
            // made and only its text changes. The site part uses the same fallback from SaupCd to
            // LastSaupCd as InitForm.
            if (store)
                lblInfo.Text = $"가맹점: {AppGlobals.EmpCd}  |  " +
                               $"사업장: {(string.IsNullOrEmpty(AppGlobals.SaupCd) ? AppConfig.LastSaupCd : AppGlobals.SaupCd)}";
        }

        /// <summary>
        /// InitForm discards this initializer's label and assigns a new one; the store constructor
        /// writes to that later instance.
        /// </summary>
        private Label lblInfo = new Label();

        public frmSetPass()
        {
            txtOldPwd = new TextBox();
            txtNewPwd = new TextBox();
            txtNewPwd2 = new TextBox();
            btnSave = new Button();
            btnCancel = new Button();

            InitForm();
            // Handlers are attached only after InitForm because InitForm replaces the controls
            // created above. Wiring them earlier would leave the displayed controls with no
            // handlers.
            txtOldPwd.KeyDown += txt_KeyDown;
            txtNewPwd.KeyDown += txt_KeyDown;
            txtNewPwd2.KeyDown += txt_KeyDown;
            btnSave.KeyDown += btnSave_KeyDown;
            btnSave.Click += btnSave_Click;
            btnCancel.Click += btnCancel_Click;
        }

        private void InitForm()
        {
            var BG = Color.FromArgb(31, 58, 96);
            var inputBG = Color.FromArgb(45, 75, 120);
            var inputFG = Color.White;
            var labelFG = Color.FromArgb(160, 200, 255);
            var lblFont = new Font("맑은 고딕", 9f, FontStyle.Bold);
            var inputFont = new Font("맑은 고딕", 10f);

            // PX is the left margin shared by every row, and y is the running top edge. Each block
            // advances y by the previous control's height plus a gap, so the dialog height set at
            // the end follows any inserted row.
            int PX = 30, y = 20;

            Text            = "비밀번호 변경";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition   = FormStartPosition.CenterParent;
            MaximizeBox     = false;
            MinimizeBox     = false;
            BackColor       = BG;

            // 제목
            var lblTitle = new Label
            {
                Text      = "■  비밀번호 변경",
                Location  = new Point(PX, y),
                Size      = new Size(310, 22),
                Font      = new Font("맑은 고딕", 10f, FontStyle.Bold),
                ForeColor = Color.FromArgb(100, 180, 255),
                BackColor = Color.Transparent
            };
            y += 28;

            lblInfo = new Label
            {
                Location  = new Point(PX, y),
                Size      = new Size(310, 18),
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(255, 220, 80),
                Font      = new Font("맑은 고딕", 8f, FontStyle.Bold),
                Text      = $"접속자: {AppGlobals.EmpCd}  |  " +
                            $"사업장: {(string.IsNullOrEmpty(AppGlobals.SaupCd) ? AppConfig.LastSaupCd : AppGlobals.SaupCd)}"
            };
            y += 30;

            // 현재 비밀번호
            var lblOld = new Label
            {
                Text      = "현재 비밀번호",
                Location  = new Point(PX, y),
                ForeColor = labelFG,
                Font      = lblFont,
                AutoSize  = true,
                BackColor = Color.Transparent
            };
            y += 22;
            // TabIndex values 0 to 4 across the three boxes and two buttons set the order that
            // Enter steps through in txt_KeyDown.
            txtOldPwd = new TextBox
            {
                Location   = new Point(PX, y),
                Size       = new Size(310, 28),
                PasswordChar = '●',
                BackColor  = inputBG,
                ForeColor  = inputFG,
                BorderStyle = BorderStyle.FixedSingle,
                Font       = inputFont,
                TabIndex   = 0
            };
            y += 40;

            // 새 비밀번호
            var lblNew = new Label
            {
                Text      = "새 비밀번호",
                Location  = new Point(PX, y),
                ForeColor = labelFG,
                Font      = lblFont,
                AutoSize  = true,
                BackColor = Color.Transparent
            };
            y += 22;
            txtNewPwd = new TextBox
            {
                Location   = new Point(PX, y),
                Size       = new Size(310, 28),
                PasswordChar = '●',
                BackColor  = inputBG,
                ForeColor  = inputFG,
                BorderStyle = BorderStyle.FixedSingle,
                Font       = inputFont,
                TabIndex   = 1
            };
            y += 40;

            // 비밀번호 확인
            var lblNew2 = new Label
            {
                Text      = "새 비밀번호 확인",
                Location  = new Point(PX, y),
                ForeColor = labelFG,
                Font      = lblFont,
                AutoSize  = true,
                BackColor = Color.Transparent
            };
            y += 22;
            txtNewPwd2 = new TextBox
            {
                Location   = new Point(PX, y),
                Size       = new Size(310, 28),
                PasswordChar = '●',
                BackColor  = inputBG,
                ForeColor  = inputFG,
                BorderStyle = BorderStyle.FixedSingle,
                Font       = inputFont,
                TabIndex   = 2
            };
            y += 44;

            // 저장
            btnSave = new Button
            {
                Text      = "저장",
                Location  = new Point(PX, y),
                Size      = new Size(145, 36),
                BackColor = Color.FromArgb(0, 120, 215),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font      = new Font("맑은 고딕", 9f, FontStyle.Bold),
                TabIndex  = 3,
                Cursor    = Cursors.Hand
            };
            btnSave.FlatAppearance.BorderSize = 0;

            // 취소
            btnCancel = new Button
            {
                Text      = "취소",
                Location  = new Point(195, y),
                Size      = new Size(145, 36),
                BackColor = Color.FromArgb(80, 80, 100),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font      = new Font("맑은 고딕", 9f, FontStyle.Bold),
                TabIndex  = 4,
                Cursor    = Cursors.Hand
            };
            btnCancel.FlatAppearance.BorderSize = 0;

            // The height is the button row's top plus the 36-pixel button height plus a 25-pixel
            // bottom margin. With the steps above, y reaches 268, giving a 370 by 329 client area.
            // The inputs and the cancel button both end at x 340, which leaves a 30-pixel right
            // margin.
            ClientSize = new Size(370, y + 36 + 25);
            Controls.AddRange(new Control[]
            {
                lblTitle, lblInfo,
                lblOld, txtOldPwd,
                lblNew, txtNewPwd,
                lblNew2, txtNewPwd2,
                btnSave, btnCancel
            });

            // Focus starts in the current-password box.
            ActiveControl = txtOldPwd;
            AppFontManager.Apply(this);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter acts like Tab. It moves to the next tab stop in TabIndex order and wraps
                // from the last control back to the first.
                SelectNextControl((Control)sender, /*forward*/ true,
                                  /*tabStopOnly*/ true,
                                  /*nested*/      true,
                                  /*wrap*/        true);
                // Marks the key as handled so no KeyPress follows for Enter in the single-line
                // box.
                e.SuppressKeyPress = true;
            }
        }

        private void btnSave_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter on the focused save button runs the same handler as a click, passing an
                // empty EventArgs.
                btnSave_Click(sender, EventArgs.Empty);
                e.SuppressKeyPress = true;
            }
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            try
            {
                // 입력값 검증
                if (string.IsNullOrWhiteSpace(txtOldPwd.Text))
                {
                    MsgWarn("현재 비밀번호를 입력하세요.");
                    txtOldPwd.Focus(); return;
                }
                if (string.IsNullOrWhiteSpace(txtNewPwd.Text))
                {
                    MsgWarn("새 비밀번호를 입력하세요.");
                    txtNewPwd.Focus(); return;
                }
                // Length counts characters, so "abc" is rejected and "abcd" passes. Only an
                // all-whitespace value was refused above, so "  ab" counts as four.
                if (txtNewPwd.Text.Length < 4)
                {
                    MsgWarn("비밀번호는 4자 이상 입력하세요.");
                    txtNewPwd.Focus(); return;
                }
                // Only the confirmation box is cleared on a mismatch, so the user retypes it
                // against the kept new password.
                if (txtNewPwd.Text != txtNewPwd2.Text)
                {
                    MsgWarn("새 비밀번호가 일치하지 않습니다.");
                    txtNewPwd2.Clear();
                    txtNewPwd2.Focus(); return;
                }
                // String equality here is ordinal, so changing only letter case counts as a
                // different password.
                if (txtOldPwd.Text == txtNewPwd.Text)
                {
                    MsgWarn("현재 비밀번호와 새 비밀번호가 동일합니다.");
                    txtNewPwd.Focus(); return;
                }

                // Both save paths identify the account by EmpCd, so nothing is attempted without
                // it.
                if (string.IsNullOrEmpty(AppGlobals.EmpCd))
                {
                    MsgWarn("사원번호 정보가 없습니다. 로그인 화면에서 사원번호를 먼저 입력하세요.");
                    return;
                }

                // The button stays disabled during the blocking call below. The finally block
                // re-enables it on every exit from the try, including validation returns and
                // exceptions.
                btnSave.Enabled = false;

                if (_store)
                {
                    // 가맹점 웹비밀번호 = 거래처 사업자 DB의 WJ030 패스워드.
                    var custCd  = AppGlobals.EmpCd;
                    // The texts are copied to locals on the UI thread because the lambda below
                    // runs on a thread-pool thread.
                    var oldPwd  = txtOldPwd.Text;
                    var newPwd  = txtNewPwd.Text;

                    // Task.Run moves the database work off the UI thread, but GetResult waits for
                    // it, so the form does not respond until it returns. A null result means
                    // success, and any string is the message to show.
                    var err = System.Threading.Tasks.Task.Run(() => ChangeStorePassword(custCd, oldPwd, newPwd))
                                                          .GetAwaiter().GetResult();
                    if (err != null)
                    {
                        MsgWarn(err);
                        // On failure the current-password box is cleared and focused for another
                        // try. The new-password boxes keep their text.
                        txtOldPwd.Clear();
                        txtOldPwd.Focus();
                        return;
                    }

                    ErrorLogger.LogInfo("PASS_CHANGE", "가맹점 웹비밀번호 변경: " + custCd);
                    MessageBox.Show("비밀번호가 변경되었습니다." + Environment.NewLine +
                                    "다음 로그인부터 새 비밀번호를 사용하세요.",
                                    "변경 완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Close();
                    return;
                }

                // IsLoggedIn selects the server API. Otherwise AccountService runs against
                // WinFormsDbConnectionProvider on a thread-pool thread. Both results expose ok and
                // message, and both calls are waited on synchronously.
                var result = QuatafenApiClient.Instance.IsLoggedIn
                             ? QuatafenApiClient.Instance.ChangePasswordAsync(txtOldPwd.Text, txtNewPwd.Text)
                                              .GetAwaiter().GetResult()
                             : System.Threading.Tasks.Task.Run(() =>
                                   new SylaFen.Core.Services.AccountService(WinFormsDbConnectionProvider.Instance)
                                       .ChangePasswordAsync(AppGlobals.EmpCd, txtOldPwd.Text, txtNewPwd.Text))
                                 .GetAwaiter().GetResult();
                if (!result.ok)
                {
                    MsgWarn(result.message);
                    txtOldPwd.Clear();
                    txtOldPwd.Focus();
                    return;
                }

                ErrorLogger.LogInfo("PASS_CHANGE", "비밀번호 변경: " + AppGlobals.EmpCd);
                MessageBox.Show("비밀번호가 변경되었습니다." + Environment.NewLine +
                                "다음 로그인부터 새 비밀번호를 사용하세요.",
                                "변경 완료", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception ex)
            {
                // Any exception from either change path is logged under this method's name and
                // shown with its message, and the form stays open.
                ErrorLogger.Log("frmSetPass.btnSave_Click", ex);
                MessageBox.Show("오류가 발생했습니다." + Environment.NewLine + ex.Message,
                                "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// Closes without changing anything.
        /// </summary>
        private void btnCancel_Click(object? sender, EventArgs e) => Close();

        /// 가맹점 웹비밀번호 변경. 성공 시 null, 실패 시 사유 메시지.
        /// 사업자 DB(WJ030.pass_030)를 대상으로 한다 — 평문으로 비교/저장(시스템 설계가 평문 방식).
        private static string? ChangeStorePassword(string custCd, string oldPwd, string newPwd)
        {
            // The column check comes first, so a database that has no pass_030 gets a message
            // instead of an SQL error.
            if (!SaleTables.HasColumn("WJ030", "pass_030"))
                return "거래처 웹비밀번호 칸이 없습니다.";

            using var con = DbHelper.GetMainConnection();

            // The row is keyed by AppGlobals.SaupCd as it stands, without the LastSaupCd fallback
            // the info label shows. A missing row and a NULL password both come back as null, so a
            // second query is needed to tell them apart.
            var cur = con.QueryFirstOrDefault<string?>(
                "SELECT pass_030 FROM WJ030 WHERE saup_030=@S AND custcd_030=@C",
                new { S = AppGlobals.SaupCd, C = custCd });

            if (cur == null)
            {
                // 행이 없거나 거래처코드 불일치
                var exists = con.ExecuteScalar<int>(
                    "SELECT COUNT(*) FROM WJ030 WHERE saup_030=@S AND custcd_030=@C",
                    new { S = AppGlobals.SaupCd, C = custCd });
                // Only a missing row stops here. An existing row with a NULL password falls
                // through and is treated as an empty stored password.
                if (exists == 0) return "등록되지 않은 거래처코드입니다.";
            }

            // The stored value is trimmed but the typed value is not. A stored "ab12 " therefore
            // matches a typed "ab12", while a typed "ab12 " would not match.
            var stored = (cur ?? "").Trim();
            if (stored.Length == 0)
                return "웹비밀번호가 등록되지 않은 거래처입니다. 본사에 문의하세요.";

            // The comparison is ordinal and case-sensitive, so "AB12" does not match a stored
            // "ab12".
            if (!string.Equals(oldPwd ?? "", stored, StringComparison.Ordinal))
                return "현재 비밀번호가 맞지 않습니다.";

            // The 50-character upper limit is checked only after the old password matches. The
            // caller already enforced the 4-character minimum.
            if ((newPwd ?? "").Length > 50)
                return "새 비밀번호는 50자까지입니다.";

            // The update uses the same site and customer keys as the lookup and stores the new
            // text as typed, without trimming.
            con.Execute(
                "UPDATE WJ030 SET pass_030=@P WHERE saup_030=@S AND custcd_030=@C",
                new { P = newPwd, S = AppGlobals.SaupCd, C = custCd });

            return null;
        }

        /// <summary>
        /// Every validation and failure message in this form goes through here. It shows an OK box
        /// with the error icon.
        /// </summary>
        private void MsgWarn(string msg) =>
            MessageBox.Show(msg, "확인", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}
