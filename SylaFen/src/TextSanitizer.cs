/*
 * Strips zero-width marks, the byte order mark and other control characters from user text, and
 * turns non-breaking, ideographic and tab spaces into plain spaces. Clean does the character work.
 * Attach hooks TextBox, editable ComboBox and DataGridView events across a control tree, so each
 * later edit is cleaned in place. The static _fixing flag is shared by all hooked controls and
 * stops the handlers from reacting to the Text assignments they make themselves.
 */
using System.Text;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 입력창·표 셀에서 붙여넣기/직접입력으로 섞여든 보이지 않는 제어문자와 특수 공백을 정제한다.
    /// </summary>
    public static class TextSanitizer
    {
        private static bool _fixing;

        /// <summary>제어·폭0·보이지 않는 특수 공백을 제거하고 일반 공백으로 바꾼다. 원본이 같으면 원본을 그대로 반환.</summary>
        public static string Clean(string? s, bool multiline = false)
        {
            if (string.IsNullOrEmpty(s)) return s!;
            var sb = new StringBuilder(s.Length);
            bool changed = false;
            foreach (char c in s)
            {
                if (c == '\uFEFF' || c == '\u2060' || (c >= '\u200B' && c <= '\u200F'))
                    { changed = true; continue; }                       // ZWSP/LRM/RLM/BOM/word joiner
                if (c == '\u00A0' || c == '\u3000')
                    { sb.Append(' '); changed = true; continue; }       // NBSP/전각공백
                if (c == '\t')
                    { sb.Append(' '); changed = true; continue; }       // 탭 → 공백 (그리드 외 입력창)
                // Line breaks are handled before the control-character range below, which would
                // otherwise drop CR and LF even for multiline targets.
                if (c == '\r' || c == '\n')
                {
                    if (multiline) sb.Append(c); else { sb.Append(' '); changed = true; }
                    continue;
                }
                if (c < 0x20 || (c >= 0x7F && c <= 0x9F))
                    { changed = true; continue; }                       // 기타 제어문자
                sb.Append(c);
            }
            // Returning the same instance when nothing changed lets callers compare with == and
            // skip writing back, as the handlers below do.
            return changed ? sb.ToString() : s;
        }

        /// <summary>
        /// Checks in multiline mode, so CR and LF alone do not count as needing cleaning.
        /// </summary>
        public static bool NeedsClean(string? s)
            => !string.IsNullOrEmpty(s) && Clean(s, true) != s;

        /// <summary>폼의 모든 입력창·콤보·그리드에 입력 시 자동 정제를 건다. 중복 연결되지 않는다.</summary>
        public static void Attach(Control? root)
        {
            if (root is null) return;
            try { AttachIn(root); } catch (Exception ex) { ErrorLogger.Log("TextSanitizer.Attach", ex); }
        }

        private static void AttachIn(Control root)
        {
            // Recurses through children. A ComboBox is hooked only when its style lets the user
            // type, since DropDownList text can only come from its items.
            foreach (Control ctl in root.Controls)
            {
                if (ctl is TextBox tb)
                {
                    // Removing before adding keeps a repeated Attach from stacking a second
                    // handler on the same control.
                    tb.TextChanged -= OnTextBoxChanged;
                    tb.TextChanged += OnTextBoxChanged;
                }
                else if (ctl is ComboBox cb && cb.DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    cb.TextChanged -= OnComboChanged;
                    cb.TextChanged += OnComboChanged;
                }
                else if (ctl is DataGridView dgv)
                {
                    dgv.EditingControlShowing -= OnEditingControlShowing;
                    dgv.EditingControlShowing += OnEditingControlShowing;
                    dgv.CellValidating -= OnCellValidating;
                    dgv.CellValidating += OnCellValidating;
                    // Grid cells are handled through the editing control and cell validation, so
                    // the grid's own child controls are not walked.
                    continue;
                }
                if (ctl.HasChildren) AttachIn(ctl);
            }
        }

        private static void OnTextBoxChanged(object? sender, EventArgs e)
        {
            if (_fixing || sender is not TextBox tb || tb.ReadOnly) return;
            string cur = tb.Text ?? "";
            string cleaned = Clean(cur, tb.Multiline);
            if (cur == cleaned) return;
            _fixing = true;
            try
            {
                int pos = tb.SelectionStart - (cur.Length - cleaned.Length);
                tb.Text = cleaned;
                tb.SelectionStart = Math.Max(0, Math.Min(cleaned.Length, pos));
            }
            finally { _fixing = false; }
        }

        private static void OnComboChanged(object? sender, EventArgs e)
        {
            if (_fixing || sender is not ComboBox cb) return;
            string cur = cb.Text ?? "";
            string cleaned = Clean(cur, false);
            if (cur == cleaned) return;
            _fixing = true;
            try
            {
                // Same caret shift and clamp as for TextBox, but combo text is always cleaned as
                // single-line.
                int pos = cb.SelectionStart - (cur.Length - cleaned.Length);
                cb.Text = cleaned;
                cb.SelectionStart = Math.Max(0, Math.Min(cleaned.Length, pos));
            }
            finally { _fixing = false; }
        }

        private static void OnEditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is TextBox tb)
            {
                // The grid reuses its editing TextBox across cells, so remove-then-add avoids
                // stacking handlers. Cell editors then get the same typing-time cleaning as plain
                // text boxes.
                tb.TextChanged -= OnTextBoxChanged;
                tb.TextChanged += OnTextBoxChanged;
            }
        }

        private static void OnCellValidating(object? sender, DataGridViewCellValidatingEventArgs e)
        {
            string? raw = e.FormattedValue as string;
            if (string.IsNullOrEmpty(raw)) return;
            string cleaned = Clean(raw, false);
            if (raw == cleaned) return;
            // 편집 중인 셀은 EditingControl 의 텍스트를 저장 직전 1회 정제한다.
            var dgv = sender as DataGridView;
            try
            {
                // Only the editing TextBox is rewritten; e.FormattedValue is left as it is, and an
                // exception here is logged.
                if (dgv is not null && dgv.IsCurrentCellInEditMode && dgv.EditingControl is TextBox tb)
                    tb.Text = cleaned;
            }
            catch (Exception ex) { ErrorLogger.Log("TextSanitizer.OnCellValidating", ex); }
        }
    }
}
