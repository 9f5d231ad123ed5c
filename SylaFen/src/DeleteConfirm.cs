/*
 * Shows a modal Yes/No confirmation in place of MessageBox and always returns either Yes or No.
 * Each public entry point picks an owner window the same way and hands the text to a private Form.
 * That form builds its own layout: a colored title bar, a warning icon, the wrapped message and a
 * bottom button strip. Its colors depend on whether an action verb is given, and its labels also
 * depend on the question line it pulls out of the message. No is the default for Enter, Esc and
 * the first focus.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>삭제/확인 대화상자.
    /// 붉은 제목줄 + 경고 아이콘 + 본문 문구,
    /// "예(&Y)"=DialogResult.Yes / "아니요(&N)"=DialogResult.No, 버튼 크기 106x34 통일.
    /// Enter/Esc 는 아니요, Y/N 키로 바로 선택.</summary>
    public static class DeleteConfirm
    {
        /// <summary>기본 제목(삭제 확인)·예/아니요 삭제 확인창.</summary>
        public static DialogResult Show(string text) =>
            Show(text, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        public static DialogResult Show(string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button2);
        }

        /// <summary>[의도] 동의/확인/진행/시작 계열 확인창도 삭제와 같은 모양(파란 강조)으로 표시.
        /// action = "동의"/"확인"/"진행"/"시작" 등 동사. 버튼: action+"(&Y)"(Yes) + "취소(&N)"(No).
        /// caller 는 `if (DeleteConfirm.ShowAction("...", "정말 동의하시겠습니까?", "동의") != DialogResult.Yes)` 형태.</summary>
        public static DialogResult ShowAction(string text, string caption, string action)
        {
            using (var f = new DeleteConfirmForm(text, caption, action))
            {
                // When the active form is an MDI container, its active child becomes the owner, so
                // CenterParent places the dialog over the child in use. With no usable owner the
                // dialog is shown without one.
                var owner = Form.ActiveForm;
                if (owner != null && owner.IsMdiContainer && owner.ActiveMdiChild != null)
                    owner = owner.ActiveMdiChild;
                var dr = (owner != null && !owner.IsDisposed) ? f.ShowDialog(owner) : f.ShowDialog();
                // Any other result, such as Cancel from the title-bar close button, is reported as
                // No.
                return dr == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
            }
        }

        /// <summary>[의도] MessageBox.Show 와 같은 시그니처. 버튼/아이콘 종류와 관계없이
        /// 삭제 확인 스타일로 표시하고 Yes 또는 No 를 돌려준다.</summary>
        public static DialogResult Show(string text, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // A null action gives the red style, with labels chosen from the message text.
            using (var f = new DeleteConfirmForm(text, caption, null))
            {
                var owner = Form.ActiveForm;
                if (owner != null && owner.IsMdiContainer && owner.ActiveMdiChild != null)
                    owner = owner.ActiveMdiChild;
                var dr = (owner != null && !owner.IsDisposed) ? f.ShowDialog(owner) : f.ShowDialog();
                return dr == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
            }
        }

        private sealed class DeleteConfirmForm : Form
        {
            private static readonly Color Red = Color.FromArgb(200, 30, 30);   // [의도] 삭제 경고 기본 색
            public DeleteConfirmForm(string text, string caption, string action = null)
            {
                // Colors depend only on the action. A non-blank verb gives blue, and without one
                // the form stays red even when the headline never mentions deletion.
                bool hasAction = !string.IsNullOrWhiteSpace(action);               // [의도] 동의등 → 파란 강조
                Color accent = hasAction ? Color.FromArgb(30, 90, 170) : Red;
                Color dark = hasAction ? Color.FromArgb(20, 55, 110) : Color.FromArgb(120, 20, 20);
                Text = string.IsNullOrWhiteSpace(caption) ? "삭제 확인" : caption;
                Font = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterParent;
                MinimizeBox = false; MaximizeBox = false; ShowInTaskbar = false;
                KeyPreview = true; BackColor = Color.White;

                string body = string.IsNullOrWhiteSpace(text) ? "삭제 하겠습니까?" : text;
                string[] lines = body.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (lines.Length == 0) lines = new[] { body };
                // [의도] 줄바꿈 문구는 "마지막 줄"이 아니라 '? 로 끝나는 줄'을 요구 문구로 잡는다
                // (예: "...업로드 됩니다\n삭제 하시겠습니까?" → "삭제 하시겠습니까?").
                string headline = lines[lines.Length - 1];
                // Scans from the bottom, so the last line ending in '?' wins. If no line does, the
                // last line stays the headline.
                for (int ln = lines.Length - 1; ln >= 0; ln--)
                    if (lines[ln].TrimEnd().EndsWith("?")) { headline = lines[ln]; break; }
                // [의도] "... 합니다. 삭제 하시겠습니까?" 처럼 한 줄에 붙은 문구는 마지막 ". " 뒤가 요구 문구.
                int sp = headline.TrimEnd().TrimEnd('.', '?').LastIndexOf(". ", StringComparison.Ordinal);
                // Example: "Data is kept. Delete it?" trims to "Data is kept. Delete it", where
                // the last ". " is at index 12, so the headline becomes "Delete it?" from index
                // 14. Only an inner ". " splits the line.
                if (sp >= 0) headline = headline.Substring(sp + 2);
                // [의도] 요구 문구에 '삭제'가 있으면 삭제 확인 문구/버튼을 쓴다.
                bool del = !hasAction && headline.Contains("삭제");

                Size measured = TextRenderer.MeasureText(body, Font, new Size(420, 0),
                    TextFormatFlags.WordBreak);
                // Example: a 300x40 measured message gives bodyH 76 and formW 410, with the width
                // clamped to 380..520. The client area is then 410 by 34+76+58 = 168.
                int bodyH = Math.Max(64, measured.Height + 36);
                int formW = Math.Max(380, Math.Min(520, measured.Width + 110));

                ClientSize = new Size(formW, 34 + bodyH + 58);

                var title = new Label
                {
                    Text = hasAction ? "  ⚠  " + action.Trim() + " 확인" : (del ? "  ⚠  삭제 확인" : "  ⚠  확인 — 기존 자료가 지워집니다"),
                    Dock = DockStyle.Top, Height = 34,
                    BackColor = accent, ForeColor = Color.White,
                    TextAlign = ContentAlignment.MiddleLeft, Font = new System.Drawing.Font("굴림", 11F, FontStyle.Bold)
                };
                var icon = new PictureBox
                {
                    Image = SystemIcons.Warning.ToBitmap(),
                    SizeMode = PictureBoxSizeMode.CenterImage
                };
                // Centers the 40px icon vertically in the body band below the 34px title. With
                // bodyH 76, its top is 34 + 18 = 52.
                icon.SetBounds(18, 34 + (bodyH - 40) / 2, 40, 40);
                var msg = new Label
                {
                    Text = body, AutoSize = false,
                    TextAlign = ContentAlignment.MiddleLeft,
                    ForeColor = Color.FromArgb(40, 40, 40)
                };
                // The message fills the same band, from x 70 to 16px short of the right edge,
                // between the title bar and the 58px button panel.
                msg.SetBounds(70, 34, formW - 86, bodyH);
                var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 58, BackColor = accent };

                // The Yes label is the trimmed action verb if there is one. Otherwise it is the
                // delete label when the headline mentions deletion, else a plain yes.
                Button btnYes = new Button { Text = hasAction ? action.Trim() + "(&Y)" : (del ? "삭제(&Y)" : "예(&Y)"), DialogResult = DialogResult.Yes, BackColor = Color.White, ForeColor = accent, FlatStyle = FlatStyle.Flat };
                btnYes.FlatAppearance.BorderColor = Color.White;
                Button btnNo = new Button { Text = (del || hasAction) ? "취소(&N)" : "아니요(&N)", DialogResult = DialogResult.No, BackColor = dark, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
                btnNo.FlatAppearance.BorderColor = Color.White;
                // Both 106x34 buttons sit on either side of the center with a 20px gap. For formW
                // 410, Yes spans 89-195 and No spans 215-321.
                btnYes.SetBounds(formW / 2 - 116, 12, 106, 34);
                btnNo.SetBounds(formW / 2 + 10, 12, 106, 34);
                buttonsPanel.Controls.AddRange(new Control[] { btnYes, btnNo });
                Controls.AddRange(new Control[] { icon, msg, title, buttonsPanel });
                AcceptButton = btnNo; CancelButton = btnNo;
                // [의도] Enter/Esc/X = 아니요(안전 기본값). Y/N 키로 바로 선택.
                ActiveControl = btnNo;
                // KeyPreview lets the form see Y and N before the focused button does. Setting
                // DialogResult on a modal form closes it, and SuppressKeyPress keeps the key from
                // reaching the button.
                KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Y) { e.SuppressKeyPress = true; DialogResult = DialogResult.Yes; }
                    else if (e.KeyCode == Keys.N) { e.SuppressKeyPress = true; DialogResult = DialogResult.No; }
                };
                // Focus is forced to No again once the form is visible, and the exclamation system
                // sound plays each time the dialog opens.
                Shown += (s, e) => { btnNo.Focus(); SystemSounds.Exclamation.Play(); };
            }
        }
    }
}
