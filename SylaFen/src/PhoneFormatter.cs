using System.Linq;

namespace SylaFen
{
    /// <summary>전화·팩스번호를 지역번호-국번-번호 모양으로 맞춘다 (숫자만 입력된 경우).</summary>
    public static class PhoneFormatter
    {
        public static string Format(string text)
        {
            string s = (text ?? "").Trim();
            if (s.Length == 0 || !s.All(char.IsDigit)) return s;
            int n = s.Length;
            if (s.StartsWith("02"))
            {
                if (n == 9) return s.Substring(0, 2) + "-" + s.Substring(2, 3) + "-" + s.Substring(5);
                if (n == 10) return s.Substring(0, 2) + "-" + s.Substring(2, 4) + "-" + s.Substring(6);
                return s;
            }
            if (n == 8 && s[0] == '1') return s.Substring(0, 4) + "-" + s.Substring(4);   // 1588-0000
            if (s[0] == '0')
            {
                if (n == 10) return s.Substring(0, 3) + "-" + s.Substring(3, 3) + "-" + s.Substring(6);
                if (n == 11) return s.Substring(0, 3) + "-" + s.Substring(3, 4) + "-" + s.Substring(7);
                if (n == 12) return s.Substring(0, 4) + "-" + s.Substring(4, 4) + "-" + s.Substring(8);
            }
            if (n == 7) return s.Substring(0, 3) + "-" + s.Substring(3);
            if (n == 8) return s.Substring(0, 4) + "-" + s.Substring(4);
            return s;
        }
    }
}
