/*
 * Modal dialog for entering an access ID and a site number, both prefilled from AppConfig's
 * last-used values. Save rejects empty or whitespace input, stores the trimmed pair through
 * AppConfig.SetLastLogin, briefly shows a confirmation and closes with DialogResult.OK. Cancel
 * closes with DialogResult.Cancel. Pressing Enter in the ID box moves to the site number, and
 * Enter in the site number box runs the same path as Save.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public class frmAcctSetup : Form
    {
        private TextBox txtCustId;
        private TextBox txtSaupCd;
        private Button btnOk;
        private Button btnCancel;
        /// <summary>
        /// Stays empty until a save succeeds, when it shows the confirmation text.
        /// </summary>
        private Label lblInfo = new Label();

        public frmAcctSetup()
        {
            // The controls must exist before InitForm, which sizes, fills and places them. Event
            // handlers are attached only after the layout is done.
            txtCustId = new TextBox();
            txtSaupCd = new TextBox();
            btnOk = new Button();
            btnCancel = new Button();
            InitForm();
            btnOk.Click += btnOk_Click;
            btnCancel.Click += btnCancel_Click;
            txtCustId.KeyDown += txt_KeyDown;
            txtSaupCd.KeyDown += txtSaupCd_KeyDown;
        }

        private void InitForm()
        {
            Color cBg = Color.FromArgb(31, 58, 96);
            Color cBox = Color.FromArgb(45, 75, 120);
            Color cText = Color.White;
            Color cLabel = Color.FromArgb(255, 220, 80);
            Font fLabel = new Font("맑은 고딕", 9F, FontStyle.Bold);
            Font fText = new Font("맑은 고딕", 10F);

            // y moves down after each row, and its final value sets the dialog height.
            int x = 20, y = 20, w = 360;

            this.Text = "접속 계정 설정";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false; this.MinimizeBox = false;
            this.BackColor = cBg;

            // 타이틀
            Label lblTitle = new Label();
            lblTitle.Text = "■  접속 계정 설정";
            lblTitle.Location = new Point(x, y); lblTitle.Size = new Size(w, 22);
            lblTitle.Font = new Font("맑은 고딕", 10F, FontStyle.Bold);
            lblTitle.ForeColor = Color.FromArgb(100, 180, 255);
            lblTitle.BackColor = Color.Transparent;
            y += 32;

            // 접속 아이디
            Label lblId = new Label();
            lblId.Text = "접속 아이디";
            lblId.Location = new Point(x, y); lblId.AutoSize = true;
            lblId.Font = fLabel; lblId.ForeColor = cLabel; lblId.BackColor = Color.Transparent;
            y += 20;

            txtCustId.Location = new Point(x, y); txtCustId.Size = new Size(w, 28);
            txtCustId.Font = fText; txtCustId.BackColor = cBox; txtCustId.ForeColor = cText;
            txtCustId.BorderStyle = BorderStyle.FixedSingle;
            txtCustId.MaxLength = 20;
            txtCustId.TabIndex = 0;
            // The box is prefilled with the last saved ID, so a repeat login only needs
            // confirming.
            txtCustId.Text = AppConfig.LastCustId;
            y += 38;

            // 사업장 번호
            Label lblSaup = new Label();
            lblSaup.Text = "사업장 번호";
            lblSaup.Location = new Point(x, y); lblSaup.AutoSize = true;
            lblSaup.Font = fLabel; lblSaup.ForeColor = cLabel; lblSaup.BackColor = Color.Transparent;
            y += 20;

            txtSaupCd.Location = new Point(x, y); txtSaupCd.Size = new Size(w, 28);
            txtSaupCd.Font = fText; txtSaupCd.BackColor = cBox; txtSaupCd.ForeColor = cText;
            txtSaupCd.BorderStyle = BorderStyle.FixedSingle;
            txtSaupCd.MaxLength = 20;
            txtSaupCd.TabIndex = 1;
            // The site number is forced to upper case.
            txtSaupCd.CharacterCasing = CharacterCasing.Upper;
            txtSaupCd.Text = AppConfig.LastSaupCd;
            y += 38;

            lblInfo.Location = new Point(x, y); lblInfo.Size = new Size(w, 18);
            lblInfo.Font = new Font("맑은 고딕", 8F);
            lblInfo.ForeColor = Color.FromArgb(160, 200, 160);
            lblInfo.BackColor = Color.Transparent;
            lblInfo.Text = "";
            y += 26;

            // 저장 버튼
            btnOk.Text = "저장"; btnOk.Location = new Point(x, y); btnOk.Size = new Size(174, 34);
            btnOk.BackColor = Color.FromArgb(0, 120, 215); btnOk.ForeColor = Color.White;
            btnOk.FlatStyle = FlatStyle.Flat; btnOk.FlatAppearance.BorderSize = 0;
            btnOk.Font = new Font("맑은 고딕", 9F, FontStyle.Bold);
            btnOk.TabIndex = 2; btnOk.Cursor = Cursors.Hand;

            // 취소 버튼
            btnCancel.Text = "취소"; btnCancel.Location = new Point(x + 186, y); btnCancel.Size = new Size(174, 34);
            btnCancel.BackColor = Color.FromArgb(80, 80, 100); btnCancel.ForeColor = Color.White;
            btnCancel.FlatStyle = FlatStyle.Flat; btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.Font = new Font("맑은 고딕", 9F);
            btnCancel.TabIndex = 3; btnCancel.Cursor = Cursors.Hand;

            // With the stacked offsets, y reaches 194 at the button row, giving a client size of
            // 400 by 248 and leaving room below the 34-pixel buttons.
            this.ClientSize = new Size(w + x * 2, y + 54);
            this.Controls.AddRange(new Control[] {
                lblTitle, lblId, txtCustId,
                lblSaup, txtSaupCd,
                lblInfo, btnOk, btnCancel
            });

            // Runs after AddRange, so every control is already on the form when it is called.
            AppFontManager.Apply(this);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A failed check returns early and leaves the dialog open with the entered text
            // untouched. Values are trimmed only when saved.
            if (string.IsNullOrWhiteSpace(txtCustId.Text))
            { MessageBox.Show("접속아이디를 입력하세요.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
            if (string.IsNullOrWhiteSpace(txtSaupCd.Text))
            { MessageBox.Show("사업장번호를 입력하세요.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }

            AppConfig.SetLastLogin(txtCustId.Text.Trim(), txtSaupCd.Text.Trim());

            // Refresh paints the label right away, because the 400 ms Sleep that follows blocks
            // the UI thread. Without it the confirmation would never appear before the dialog
            // closes.
            lblInfo.ForeColor = System.Drawing.Color.FromArgb(100, 220, 100);
            lblInfo.Text = "✅ 저장되었습니다.";
            lblInfo.Refresh();
            System.Threading.Thread.Sleep(400);
            // DialogResult is set before Close so that the code that opened the dialog receives
            // OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        { this.DialogResult = DialogResult.Cancel; this.Close(); }

        // Enter = 다음 칸
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops the Enter key from being passed on to the text box.
            if (e.KeyCode == Keys.Return) { txtSaupCd.Focus(); e.SuppressKeyPress = true; }
        }
        private void txtSaupCd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter here goes through the same validation and save as the button. The text box is
            // passed as sender, which btnOk_Click does not use.
            if (e.KeyCode == Keys.Return) { btnOk_Click(sender, EventArgs.Empty); e.SuppressKeyPress = true; }
        }
    }
}
