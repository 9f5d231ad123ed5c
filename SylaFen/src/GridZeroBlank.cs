using System.Globalization;
using System.Windows.Forms;

namespace SylaFen
{
    // 인쇄·엑셀 출력에서 숫자 칸의 0 값을 빈칸으로 찍는다(0, 0.00, -0 등). 글자 칸과 저장값은 건드리지 않는다.
    public static class GridZeroBlank
    {
        /// <summary>numeric 이 true 이고 값이 0 이면 "", 그 밖은 그대로(null 은 "").</summary>
        public static string Blank(string s, bool numeric)
        {
            if (s == null) return "";
            if (!numeric) return s;
            string t = s.Trim().Replace(",", "");
            if (t.Length == 0) return s;
            return decimal.TryParse(t, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) && d == 0m ? "" : s;
        }

        /// <summary>오른쪽 정렬(숫자) 칸인지.</summary>
        public static bool IsRightAlign(DataGridViewContentAlignment a) =>
            a == DataGridViewContentAlignment.MiddleRight || a == DataGridViewContentAlignment.TopRight || a == DataGridViewContentAlignment.BottomRight;
    }
}
