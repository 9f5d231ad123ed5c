/*
 * Lays out the e-invoice issue and cancel controls in two rows, each made of a coloured tag label,
 * a step-1 button, an arrow label and a step-2 button. Place adds the tag and arrow labels to the
 * parent, repositions the four given buttons and sets their text, and returns the right edge. The
 * width constants fix every x position.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>세금계산서 문서(매출목록·명세서출력) 공용 전자발행 버튼 배치.
    /// [전자발행]     [1. 웹사이트 전송]  → [2. e-mail 발행]
    /// [전자발행취소] [1. e-mail 발행취소] → [2. 웹사이트 전송취소]
    /// </summary>
    public static class TaxIssueLayout
    {
        /// <summary>
        /// Widths in pixels for the tag, the arrow and each button; Place always steps by these
        /// amounts.
        /// </summary>
        public const int TagW = 96;
        public const int ArrowW = 18;
        public const int BtnW = 140;

        // 버튼 표시글(앞의 번호 = 수행 순서)
        public const string TxtWebSend = "1. 웹사이트 전송";
        public const string TxtEmailSend = "2. e-mail 발행";
        public const string TxtEmailCancel = "1. e-mail 발행취소";
        public const string TxtWebCancel = "2. 웹사이트 전송취소";
        public const string TxtEmailResend = "e-mail 재발행";
        public const string TxtDocStatus = "문서상태확인";

        /// <summary>
        /// The tag background and arrow colour for the issue row and the cancel row.
        /// </summary>
        public static readonly Color IssueColor = Color.FromArgb(0, 84, 166);
        public static readonly Color CancelColor = Color.FromArgb(190, 30, 45);

        /// <summary>parent 에 두 줄(y1=전자발행줄, y2=전자발행취소줄)로 배치한다.
        /// 배치한 영역의 오른쪽 끝 x 를 반환.</summary>
        public static int Place(Control parent, int x,
            int y1, int h1, int y2, int h2,
            Button webSend, Button emailSend, Button emailCancel, Button webCancel)
        {
            AddTag(parent, "전자발행", IssueColor, x, y1, h1);
            AddTag(parent, "전자발행취소", CancelColor, x, y2, h2);
            // A 4px gap follows the tag. With x = 10 the positions are bx = 110, bx2 = 250 and bx3
            // = 268, and the return value is 408.
            int bx = x + TagW + 4;
            Put(webSend, TxtWebSend, bx, y1, h1);
            Put(emailCancel, TxtEmailCancel, bx, y2, h2);
            int bx2 = bx + BtnW;
            AddArrow(parent, IssueColor, bx2, y1, h1);
            AddArrow(parent, CancelColor, bx2, y2, h2);
            int bx3 = bx2 + ArrowW;
            Put(emailSend, TxtEmailSend, bx3, y1, h1);
            Put(webCancel, TxtWebCancel, bx3, y2, h2);
            return bx3 + BtnW;
        }

        /// <summary>버튼을 표준 폭(BtnW)·표시글로 놓는다.</summary>
        public static void Put(Button b, string text, int x, int y, int h)
        {
            // A null button is skipped, but the other controls keep their positions.
            if (b == null) return;
            b.Text = text;
            // Every button gets width BtnW regardless of its text.
            b.SetBounds(x, y, BtnW, h);
        }

        private static void AddTag(Control parent, string text, Color bg, int x, int y, int h)
        {
            var tag = new Label
            {
                Text = text, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                BackColor = bg, ForeColor = Color.White,
                Font = new Font("굴림", 9f, FontStyle.Bold)
            };
            tag.SetBounds(x, y, TagW, h);
            // A new label is created and added on each call; it is not tracked or reused.
            parent.Controls.Add(tag);
        }

        private static void AddArrow(Control parent, Color fg, int x, int y, int h)
        {
            var arr = new Label
            {
                Text = "→", AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.Transparent, ForeColor = fg,
                Font = new Font("굴림", 10f, FontStyle.Bold)
            };
            arr.SetBounds(x, y, ArrowW, h);
            parent.Controls.Add(arr);
        }
    }
}
