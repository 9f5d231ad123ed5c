using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 텍스트상자를 바이트(전각 2) 기준으로 자른다.
    /// 수입금액 비고(1,000바이트)처럼 서버 컬럼이 바이트 단위일 때,
    /// MaxLength(글자 단위)만으로는 한글이 들어가 초과해 막히던 문제를 지운다.
    /// </summary>
    public static class TextByteLimit
    {
        private sealed class LimitState
        {
            public int MaxBytes;
            public int OrgMaxLength;
            public bool Busy;
        }

        /// <summary>
        /// Weak table keeps state per box without keeping disposed boxes alive.
        /// </summary>
        private static readonly ConditionalWeakTable<TextBox, LimitState> _states = new ConditionalWeakTable<TextBox, LimitState>();

        // EUC-KR(MS949) 기준 바이트수 — 한글 2바이트
        private static readonly Encoding _enc = InitEncoding();

        private static Encoding InitEncoding()
        {
            try
            {
                // Code page 949 is unavailable on .NET without this provider registration.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                return Encoding.GetEncoding(949);
            }
            catch { return null; }
        }

        public static int ByteCount(string s)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            if (_enc != null)
            {
                // If the encoding is missing, the fallback counts any char above 127 as 2 bytes.
                try { return _enc.GetByteCount(s); }
                catch { }
            }
            int n = 0;
            foreach (char c in s) n += c > 127 ? 2 : 1;
            return n;
        }

        /// <summary>바이트 기준으로 앞에서 maxBytes 까지만 남긴다 (글자 중간 절단 방지).</summary>
        public static string Truncate(string s, int maxBytes)
        {
            s = s ?? "";
            if (maxBytes <= 0 || ByteCount(s) <= maxBytes) return s;
            var sb = new StringBuilder();
            int used = 0, i = 0;
            while (i < s.Length)
            {
                // Keeps a surrogate pair together so a character is never split in half.
                int n = char.IsHighSurrogate(s[i]) && i + 1 < s.Length ? 2 : 1;
                string ch = s.Substring(i, n);
                int b = ByteCount(ch);
                // Stops at the first char that would overflow, e.g. max 5 with "가나다" keeps "가나" (4
                // bytes).
                if (used + b > maxBytes) break;
                sb.Append(ch);
                used += b;
                i += n;
            }
            return sb.ToString();
        }

        /// <summary>텍스트상자에 바이트 제한을 건다. 이미 걸린 상자면 바이트 수만 다시 설정한다.</summary>
        public static void Attach(TextBox tb, int maxBytes)
        {
            if (tb == null) return;
            if (!_states.TryGetValue(tb, out var st))
            {
                st = new LimitState { OrgMaxLength = tb.MaxLength };
                _states.Add(tb, st);
                tb.TextChanged += OnTextChanged;
            }
            else if (st.MaxBytes <= 0)
            {
                st.OrgMaxLength = tb.MaxLength;
            }
            st.MaxBytes = maxBytes;
            // Each char takes at least one byte, so maxBytes chars is a safe upper bound for the
            // character count.
            tb.MaxLength = maxBytes;      // 글자 수 상한 — 바이트 수는 글자 수보다 작을 수 없음
            // Trims existing text at once.
            OnTextChanged(tb, EventArgs.Empty);
        }

        /// <summary>바이트 제한을 해제하고 원래 MaxLength 로 되돌린다.</summary>
        public static void Detach(TextBox tb)
        {
            if (tb == null || !_states.TryGetValue(tb, out var st)) return;
            if (st.MaxBytes <= 0) return;
            int maxBytes = st.MaxBytes;
            st.MaxBytes = 0;
            // Restores only if nobody changed MaxLength since Attach; the handler stays hooked but
            // does nothing while MaxBytes is 0.
            if (tb.MaxLength == maxBytes) tb.MaxLength = st.OrgMaxLength;
        }

        private static void OnTextChanged(object sender, EventArgs e)
        {
            if (!(sender is TextBox tb)) return;
            if (!_states.TryGetValue(tb, out var st) || st.MaxBytes <= 0 || st.Busy) return;
            string cur = tb.Text ?? "";
            string fit = Truncate(cur, st.MaxBytes);
            if (fit == cur) return;
            st.Busy = true;               // 초과분을 빼다 다시 호출되지 않게
            try
            {
                tb.Text = fit;
                // Caret moves to the end after a trim, since the earlier position may be past the
                // new length.
                tb.SelectionStart = fit.Length;
                tb.SelectionLength = 0;
            }
            finally { st.Busy = false; }
        }
    }
}
