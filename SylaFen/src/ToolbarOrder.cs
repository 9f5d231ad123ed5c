/*
 * Moves a toolbar's delete button to sit right after its print (or 명세서보기) button, or after its
 * search button when there is no print button. Apply walks the control tree, skipping menu and
 * status strips, and Reorder handles one ToolStrip at a time. Errors are logged rather than
 * thrown.
 */
using System.Text.RegularExpressions;

namespace SylaFen
{
    internal static class ToolbarOrder
    {
        /// <summary>
        /// The optional "(F&lt;digits&gt;)" suffix lets captions labelled with a function key, such
        /// as "삭제(F4)", match.
        /// </summary>
        private static readonly Regex DelRx = new(@"^삭제(\(F\d+\))?$");
        private static readonly Regex PrintRx = new(@"^(인쇄|명세서보기)(\(F\d+\))?$");
        private static readonly Regex SearchRx = new(@"^조회(\(F\d+\))?$");

        public static void Apply(Control root)
        {
            if (root == null) return;
            try { Walk(root); } catch (Exception ex) { ErrorLogger.Log("ToolbarOrder.Apply", ex); }
        }

        private static void Walk(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is ToolStrip ts && ts is not MenuStrip && ts is not StatusStrip)
                    Reorder(ts);
                else if (c.HasChildren)
                    Walk(c);
            }
        }

        /// <summary>
        /// Drops &amp; mnemonic markers and spaces before regex matching.
        /// </summary>
        private static string Norm(string? s) => (s ?? "").Replace("&", "").Replace(" ", "").Trim();

        private static void Reorder(ToolStrip ts)
        {
            ToolStripItem? del = null, print = null, search = null;
            foreach (ToolStripItem it in ts.Items)
            {
                if (it is not (ToolStripButton or ToolStripSplitButton or ToolStripDropDownButton)) continue;
                string n = Norm(it.Text);
                if (del == null && DelRx.IsMatch(n)) del = it;
                else if (print == null && PrintRx.IsMatch(n)) print = it;
                else if (search == null && SearchRx.IsMatch(n)) search = it;
            }

            ToolStripItem? anchor = print ?? search;     // 인쇄(또는 명세서보기) 바로 오른쪽
            if (del == null || anchor == null) return;

            int from = ts.Items.IndexOf(del);
            int to = ts.Items.IndexOf(anchor);
            if (from > to) return;                       // 이미 인쇄/조회 오른쪽이면 건드리지 않는다

            ts.SuspendLayout();
            try
            {
                ts.Items.Remove(del);
                // The anchor's index is read again after removal, because taking delete out from
                // its left shifts the anchor down by one. For example, delete at 2 and print at 5
                // leaves print at 4, so delete goes in at 5.
                ts.Items.Insert(ts.Items.IndexOf(anchor) + 1, del);
            }
            finally { ts.ResumeLayout(); }
        }
    }
}
