using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 코드 입력 규칙 (상품코드·거래처코드): 영문 대문자와 숫자만 쓰고, 신규 코드는 기존 코드와 같은
    /// 자릿수로, 신규 채번은 접두어에 맞는 가장 큰 코드(없으면 전체 최대 코드)의 다음 번호로 한다.
    /// </summary>
    public static class CodeInputRule
    {
        /// <summary>입력칸에 대문자 입력과 최대 길이(0이면 제한 없음)를 건다.</summary>
        public static void Attach(TextBox tb, int maxLength)
        {
            if (tb == null) return;
            tb.CharacterCasing = CharacterCasing.Upper;
            if (maxLength > 0) tb.MaxLength = maxLength;
        }

        /// <summary>영문 대문자와 숫자만으로 된 코드인지 (빈 코드는 쓸 수 없는 문자가 없으므로 참).</summary>
        public static bool IsValid(string code)
        {
            foreach (char ch in (code ?? "").Trim())
                if (!((ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))) return false;
            return true;
        }

        /// <summary>쓸 수 없는 문자가 있음을 알리고 입력칸으로 돌아간다.</summary>
        public static void Check(IWin32Window owner, TextBox tb, string caption)
        {
            MessageBox.Show(owner, caption + "에 쓸 수 없는 문자가 있습니다." + Environment.NewLine +
                "영문 대문자와 숫자만 쓸 수 있습니다.", caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if (tb == null) return;
            tb.Focus();
            tb.SelectAll();
        }

        /// <summary>
        /// 신규 코드의 자릿수가 기존 코드 자릿수 중 하나와 같은지 본다. 기존 코드가 없으면 통과.
        /// 다르면 알리고 입력칸으로 돌아가 false.
        /// </summary>
        public static bool CheckLength(IWin32Window owner, TextBox tb, string caption, IList<int> lengths)
        {
            int len = (tb?.Text ?? "").Trim().Length;
            var lens = (lengths ?? new List<int>()).Where(n => n > 0).Distinct().OrderBy(n => n).ToList();
            if (lens.Count == 0 || lens.Contains(len)) return true;
            MessageBox.Show(owner, caption + " 자릿수가 기존 코드(" + string.Join(", ", lens) + "자리)와 다릅니다." +
                Environment.NewLine + "입력한 코드: " + len + "자리", caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if (tb != null) { tb.Focus(); tb.SelectAll(); }
            return false;
        }

        /// <summary>접두어에 맞는 가장 큰 코드의 다음 번호, 없으면 전체 최대 코드의 다음 번호.</summary>
        public static string NextCode(string prefix, string prefixMax, string globalMax)
        {
            string basis = !string.IsNullOrWhiteSpace(prefixMax) ? prefixMax : globalMax;
            if (string.IsNullOrWhiteSpace(basis))
                return (prefix ?? "").Trim().ToUpper() + "1";
            return Increment(basis.Trim());
        }

        /// <summary>NextCode 에서 시작해 이미 있는 코드(exists)는 건너뛴다.</summary>
        public static string NextFreeCode(string prefix, string prefixMax, string globalMax, Func<string, bool> exists)
        {
            string code = NextCode(prefix, prefixMax, globalMax);
            for (int i = 0; exists != null && i < 100000 && exists(code); i++)
                code = Increment(code);
            return code;
        }

        // 끝의 숫자 부분을 자릿수를 지켜 1 올린다 (A0009 → A0010, 숫자가 없으면 끝에 1).
        private static string Increment(string code)
        {
            int i = code.Length;
            while (i > 0 && char.IsDigit(code[i - 1])) i--;
            string head = code.Substring(0, i), digits = code.Substring(i);
            if (digits.Length == 0) return code + "1";
            decimal n = decimal.Parse(digits) + 1;
            return head + n.ToString().PadLeft(digits.Length, '0');
        }
    }
}
