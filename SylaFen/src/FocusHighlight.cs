/*
 * Paints the focused text box or combo box light yellow and restores its earlier background when
 * focus leaves. Wire registers a per-form map of original colors, which is removed on FormClosed,
 * and attaches Enter and Leave handlers across the control tree. The handlers find that map
 * through the control's form, so controls on forms never passed to Wire are not highlighted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>[의도] 포커스를 받은 텍스트박스/콤보 배경을 연노란색으로 강조하고,
    /// 포커스가 떠나면 원래 배경색으로 되돌린다. 원래 색은 폼별로 보관하고 폼이 닫히면 버린다.</summary>
    public static class FocusHighlight
    {
        public static readonly Color HiColor = Color.FromArgb(255, 255, 200);    // 연노란 포커스 강조
        private static readonly Dictionary<Form, Dictionary<Control, Color>> _orig = new Dictionary<Form, Dictionary<Control, Color>>();

        public static void Wire(Form form)
        {
            if (form == null || form.IsDisposed) return;
            try
            {
                if (!_orig.ContainsKey(form))
                {
                    _orig[form] = new Dictionary<Control, Color>();
                    // Removing the entry on close keeps a closed form and its controls from
                    // staying referenced by the static map.
                    form.FormClosed += (s, e) => _orig.Remove(form);
                }
                WireRecursive(form, form);
            }
            catch (Exception ex) { ErrorLogger.Log("FocusHighlight.Wire", ex); }
        }

        private static void WireRecursive(Form form, Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is TextBox || c is ComboBox)
                {
                    c.Enter -= Input_Enter;
                    c.Enter += Input_Enter;
                    c.Leave -= Input_Leave;
                    c.Leave += Input_Leave;
                }
                if (c.HasChildren)
                    WireRecursive(form, c);
            }
        }

        private static Dictionary<Control, Color> BagOf(Control c)
        {
            Form f = c.FindForm();
            if (f == null) return null;
            Dictionary<Control, Color> bag;
            return _orig.TryGetValue(f, out bag) ? bag : null;
        }

        private static void Input_Enter(object sender, EventArgs e)
        {
            Control c = sender as Control;
            if (c == null) return;
            var bag = BagOf(c);
            if (bag == null) return;
            // Skipping HiColor keeps a second Enter without a Leave from recording yellow as the
            // original color.
            if (c.BackColor != HiColor) bag[c] = c.BackColor;   // 이미 강조된 색은 원본으로 기록하지 않음
            c.BackColor = HiColor;
        }

        private static void Input_Leave(object sender, EventArgs e)
        {
            Control c = sender as Control;
            if (c == null) return;
            var bag = BagOf(c);
            Color orig;
            // A control with no recorded color is left as it is.
            if (bag != null && bag.TryGetValue(c, out orig))
                c.BackColor = orig;             // [의도] 포커스 떠나면 원본 배경 복원.
        }
    }
}
