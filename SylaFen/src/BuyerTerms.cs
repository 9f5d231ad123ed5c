/*
 * Rewrites visible captions on a form from sales terms to purchase terms by ordered substring
 * replacement. Attach first translates the form title and existing controls, then hooks
 * TextChanged, ControlAdded and ColumnAdded so later captions, controls and grid columns are
 * translated too. One shared static set records what is already hooked, so a handler is added only
 * once per object. Entries are removed when the object is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 화면 표지의 글자를 매입처 기준으로 바꾼다 — 수금 →
    /// 지급·매출(처) → 매입(처)·출고가/판매가 → 매입단가.
    ///
    /// 구조가 아니라 글자(labeling)만 바꾼다. 폼 생성 뒤 Attach 로 붙이면
    /// 이후 추가되거나 바뀌는 글자도 따라 바꾼다.
    /// </summary>
    internal static class BuyerTerms
    {
        /// <summary>긴 어구가 먼저 치환되도록 순서를 둔다.</summary>
        private static readonly (string From, string To)[] Map =
        {
            ("현금수금", "현금지급"), ("은행수금", "은행지급"),
            ("카드수금", "카드지급"), ("통장수금", "통장지급"),
            ("수금원장", "지급원장"), ("수금합", "지급합"),
            ("전월미수금", "전월미지급금"), ("미수금", "미지급금"),
            ("전미수", "전미지급"), ("현미수", "현미지급"),
            ("출고가", "매입단가"), ("판매가", "매입단가"),
            ("매출처", "매입처"), ("매출", "매입"),
        };

        /// <summary>
        /// Replaces entries in Map order. For example, "전월미수금" becomes "전월미지급금" first, so the
        /// shorter "미수금" entry no longer matches it. Translated text contains no source phrase, so
        /// translating twice gives the same result.
        /// </summary>
        public static string Tr(string s)
        {
            // Null or empty text comes back unchanged.
            if (string.IsNullOrEmpty(s)) return s;
            foreach (var (from, to) in Map)
                if (s.IndexOf(from, StringComparison.Ordinal) >= 0)
                    s = s.Replace(from, to);
            return s;
        }

        public static void Attach(Form form)
        {
            if (form == null) return;
            HookText(form);   // 폼 제목바
            Walk(form);
        }

        private static void Walk(Control parent)
        {
            foreach (Control c in parent.Controls) Visit(c);
            // The ("added", parent) key is separate from the control's own key, so one control can
            // carry both a text hook and a child-added hook.
            if (_hooked.Add(("added", parent)))
            {
                parent.ControlAdded += (s, e) => Visit(e.Control);
                parent.Disposed += (s, e) => _hooked.Remove(("added", parent));
            }
        }

        /// <summary>
        /// Input controls are skipped so that user values are never altered.
        /// </summary>
        private static void Visit(Control c)
        {
            // 입력 컨트롤은 건드리지 않는다
            if (c is TextBoxBase || c is ComboBox || c is ListControl
                || c is NumericUpDown || c is DateTimePicker) return;

            if (c is DataGridView grid)
            {
                foreach (DataGridViewColumn col in grid.Columns)
                    col.HeaderText = Tr(col.HeaderText);
                // Only the column headers of a grid are translated; its cells and child controls
                // are left alone.
                if (_hooked.Add(grid))
                {
                    grid.ColumnAdded += (s, e) =>
                        e.Column.HeaderText = Tr(e.Column.HeaderText);
                    grid.Disposed += (s, e) => _hooked.Remove(grid);
                }
                return;                // 그리드는 헤더만 바꾼다
            }
            // Items of a tool strip are handled through HookItem rather than walked as child
            // controls.
            if (c is ToolStrip ts)
            {
                foreach (ToolStripItem it in ts.Items) HookItem(it);
                return;
            }
            if (c is Label || c is ButtonBase || c is GroupBox || c is TabPage)
                HookText(c);
            // Controls other than the listed kinds, such as panels, keep their own text but are
            // searched for children.
            Walk(c);
        }

        private static void HookText(Control c)
        {
            c.Text = Tr(c.Text);
            if (!_hooked.Add(c)) return;
            // Setting the translated text raises TextChanged again; that second call finds nothing
            // to change and stops.
            c.TextChanged += (s, e) => { string t = Tr(c.Text); if (t != c.Text) c.Text = t; };
            c.Disposed += (s, e) => _hooked.Remove(c);
        }

        private static void HookItem(ToolStripItem it)
        {
            // 툴바 콤보·텍스트 항목은 값이 바뀌지 않도록 번역하지 않는다.
            if (it is ToolStripComboBox || it is ToolStripTextBox) return;
            it.Text = Tr(it.Text);
            it.ToolTipText = Tr(it.ToolTipText);
            if (_hooked.Add(it))
            {
                it.TextChanged += (s, e) =>
                { string t = Tr(it.Text); if (t != it.Text) it.Text = t; };
                it.Disposed += (s, e) => _hooked.Remove(it);
            }
            // Drop-down sub-items are translated recursively when the item is visited.
            if (it is ToolStripDropDownItem d)
                foreach (ToolStripItem sub in d.DropDownItems) HookItem(sub);
        }

        /// <summary>
        /// Static and shared by all forms; disposal handlers remove entries so the set does not
        /// keep closed forms.
        /// </summary>
        private static readonly HashSet<object> _hooked = new HashSet<object>();
    }
}
