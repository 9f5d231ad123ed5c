/*
 * Finds and focuses input controls inside a form. Apply runs FindFirst over the whole control tree
 * and focuses the top-left match. It can first limit the search to date and year inputs, and it
 * falls back to any input when that finds nothing. ActiveInput follows nested ActiveControl
 * chains, and ReselectInput refocuses an editable box and selects its text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public static class FocusHelper
    {
        /// <summary>폼 안에서 실제로 포커스를 가진 컨트롤(중첩 컨테이너를 따라감).
        /// 폼 자체면 null.</summary>
        public static Control ActiveInput(Form form)
        {
            Control c = form;
            // Descends through nested containers until the innermost focused control is reached.
            while (c is ContainerControl cc && cc.ActiveControl != null)
                c = cc.ActiveControl;
            return ReferenceEquals(c, form) ? null : c;
        }

        public static void ReselectInput(Control c)
        {
            try
            {
                // Does nothing for disposed, disabled or hidden controls. Failures are logged
                // through ErrorLogger instead of being thrown.
                if (c == null || c.IsDisposed || !c.Enabled || !c.Visible) return;
                if (c is TextBox tb)
                {
                    if (tb.ReadOnly) return;
                    tb.Focus(); tb.SelectAll();
                }
                else if (c is ComboBox cb)
                {
                    if (cb.DropDownStyle == ComboBoxStyle.DropDownList) return;
                    cb.Focus(); cb.SelectAll();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("FocusHelper.ReselectInput", ex); }
        }

        /// <summary>화면 위·왼쪽의 첫 입력 컨트롤에 포커스.</summary>
        public static void FocusFirstInput(Form form)
        {
            Apply(form, false);
        }

        /// <summary>연도/날짜 입력(.YY 텍스트박스, DateTimePicker)을 먼저 찾고 없을 때만 첫 입력으로 폴백.</summary>
        public static void FocusDateFirst(Form form)
        {
            Apply(form, true);
        }

        private static void Apply(Form form, bool dateFirst)
        {
            if (form == null || form.IsDisposed) return;
            try
            {
                Control best = null; int bestY = int.MaxValue, bestX = int.MaxValue;
                if (dateFirst) FindFirst(form, form, ref best, ref bestY, ref bestX, true);   // 연도/날짜 우선
                if (best == null)
                {
                    bestY = int.MaxValue; bestX = int.MaxValue;
                    FindFirst(form, form, ref best, ref bestY, ref bestX, false);  // 폴백
                }
                if (best != null)
                {
                    best.Focus();
                    if (best is TextBox tb) tb.SelectAll();
                }
            }
            catch { }
        }

        private static bool IsYearBox(Control c)
        {
            if (c is DateTimePicker) return true;
            if (!(c is TextBox)) return false;
            string n = c.Name ?? "";
            return n.EndsWith("YY", StringComparison.OrdinalIgnoreCase);   // 이름이 YY 로 끝나는 연도 입력칸
        }

        private static void FindFirst(Form root, Control container, ref Control best, ref int bestY, ref int bestX, bool yearOnly)
        {
            foreach (Control c in container.Controls)
            {
                if (IsFocusableInput(c) && (!yearOnly || IsYearBox(c)))
                {
                    try
                    {
                        // Converts the control's position into form client coordinates, so
                        // controls inside different panels are compared on one scale.
                        Point p = root.PointToClient(c.Parent.PointToScreen(c.Location));
                        // Example: after A at (200,100), B at (50,108) is within 12px of A's row
                        // and further left, so B wins and becomes the new reference. A control at
                        // y 87 would then beat both as a higher row.
                        if (p.Y < bestY - 12 || (Math.Abs(p.Y - bestY) <= 12 && p.X < bestX))   // [의도] 12px 이내는 같은 줄로 보고 왼쪽 우선.
                        { bestY = p.Y; bestX = p.X; best = c; }
                    }
                    catch { /* 좌표 계산 불가 컨트롤은 건너뜀 */ }
                }
                // Children are searched even when their container is not an input. Ties keep the
                // first control found.
                if (c.HasChildren) FindFirst(root, c, ref best, ref bestY, ref bestX, yearOnly);
            }
        }

        /// <summary>포커스를 받을 수 있는 입력 컨트롤인지(라벨/패널/그리드 등은 제외).</summary>
        private static bool IsFocusableInput(Control c)
        {
            // In WinForms, Visible and Enabled also reflect a hidden or disabled parent.
            if (c == null || !c.Visible || !c.Enabled || !c.TabStop) return false;
            if (c is TextBox tb) return !tb.ReadOnly;
            if (c is MaskedTextBox mtb) return !mtb.ReadOnly;
            if (c is NumericUpDown nud) return !nud.ReadOnly;
            if (c is ComboBox) return true;
            if (c is DateTimePicker) return true;
            return false;
        }
    }
}
