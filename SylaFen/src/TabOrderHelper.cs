using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 폼이 열릴 때 TabIndex 순서를 "화면상 위치(위→아래, 같은 줄은 왼쪽→오른쪽)" 순서로 정해 준다.
    /// 비주얼 디자이너에서 컨트롤을 잘못 끼워 TabIndex 가 뒤섞인 화면 때문에 엔터 이동이
    /// 엉뚱한 곳으로 튀지 않도록 하려는 안전장치다.
    /// 이미 제 순번인 컨트롤의 TabIndex 는 바꾸지 않는다.
    /// </summary>
    public static class TabOrderHelper
    {
        /// <summary>
        /// Position is kept in form client coordinates so controls inside different containers can
        /// be compared.
        /// </summary>
        private sealed class CtlInfo { public Control Ctl; public int X; public int Y; }

        public static void NormalizeTabOrder(Form form)
        {
            if (form == null || form.IsDisposed) return;
            try
            {
                var list = new List<CtlInfo>();
                Collect(form, form, list);
                if (list.Count <= 1) return;

                list.Sort((a, b) =>
                {
                    int dy = a.Y - b.Y;
                    // Y within 12px counts as the same row, sorted by X; this tolerance is not
                    // transitive, so slightly staggered controls can sort in differing orders.
                    if (Math.Abs(dy) > 12) return dy < 0 ? -1 : 1;   // 12px 넘게 차이나면 다른 줄: 위→아래
                    int dx = a.X - b.X;
                    return dx < 0 ? -1 : (dx > 0 ? 1 : 0);
                });

                for (int i = 0; i < list.Count; i++)
                {
                    try
                    {
                        // The index is the list position, but TabIndex is relative among siblings,
                        // so this only orders controls within each container.
                        if (list[i].Ctl.TabIndex != i) list[i].Ctl.TabIndex = i;
                    }
                    catch { }
                }
            }
            catch { }
        }

        private static void Collect(Form root, Control container, List<CtlInfo> list)
        {
            foreach (Control c in container.Controls)
            {
                if (IsFocusableInput(c))
                {
                    try
                    {
                        // Converted through screen coordinates because Location is relative to the
                        // immediate parent.
                        Point p = root.PointToClient(c.Parent.PointToScreen(c.Location));
                        list.Add(new CtlInfo { Ctl = c, X = p.X, Y = p.Y });
                    }
                    catch { }
                }
                // Recurses into every container, including non-input ones such as panels.
                if (c.HasChildren) Collect(root, c, list);
            }
        }

        private static bool IsFocusableInput(Control c)
        {
            // Only enabled, visible, tab-stop inputs are numbered; read-only boxes keep their old
            // index.
            if (c == null || !c.Visible || !c.Enabled || !c.TabStop) return false;
            if (c is TextBox tb) return !tb.ReadOnly;
            if (c is MaskedTextBox mtb) return !mtb.ReadOnly;
            if (c is NumericUpDown nud) return !nud.ReadOnly;
            if (c is ComboBox) return true;
            if (c is DateTimePicker) return true;
            if (c is CheckBox) return true;
            if (c is RadioButton) return true;
            return false;
        }
    }
}
