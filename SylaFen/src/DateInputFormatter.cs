/*
 * Makes year, month and day text boxes accept only digits and control keys. When a box fills up,
 * focus moves to the next box, and a one-digit month or day is padded when the user leaves it.
 * Attach chains year to month to day; the AttachYY/MM/DD methods hook each box alone, with no next
 * box.
 */
using System;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>년/월/일 입력칸: 숫자만 받고, 칸이 차면 다음 칸으로 넘기며, 떠날 때 월·일은 두 자리(3 → 03)로 채운다.</summary>
    public static class DateInputFormatter
    {
        /// <summary>년(4)·월(2)·일(2) 칸 묶음. dd 가 null 이면 년월만.</summary>
        public static void Attach(TextBox yy, TextBox mm, TextBox? dd = null)
        {
            Hook(yy, 4, mm);
            Hook(mm, 2, dd);
            if (dd != null) Hook(dd, 2, null);
        }

        public static void AttachYY(params TextBox[] boxes) { foreach (var b in boxes) Hook(b, 4, null); }
        public static void AttachMM(params TextBox[] boxes) { foreach (var b in boxes) Hook(b, 2, null); }
        public static void AttachDD(params TextBox[] boxes) { foreach (var b in boxes) Hook(b, 2, null); }

        private static void Hook(TextBox tb, int len, TextBox? next)
        {
            if (tb == null) return;
            // MaxLength caps typed input at 4 digits for a year or 2 for a month or day.
            tb.MaxLength = len;
            tb.KeyPress += (s, e) =>
            {
                // 숫자와 제어키(백스페이스 등)만
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)) e.Handled = true;
            };
            tb.TextChanged += (s, e) =>
            {
                // Focus moves on only while this box has focus and the caret sits at the end.
                // Example: typing a fourth digit into "202" gives length 4 and caret 4, so the
                // month box gets focus and its text is selected.
                if (next != null && tb.Focused && tb.Text.Length >= len && tb.SelectionStart >= len)
                {
                    next.Focus();
                    next.SelectAll();
                }
            };
            tb.Leave += (s, e) =>
            {
                string t = (tb.Text ?? "").Trim();
                // Only two-digit boxes holding exactly one digit change, so "3" becomes "03".
                // Empty boxes and year boxes are left as they are.
                if (len == 2 && t.Length == 1 && char.IsDigit(t[0])) tb.Text = "0" + t;
            };
        }
    }
}
