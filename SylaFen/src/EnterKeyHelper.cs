/*
 * Makes Enter move forward and F3 move backward between the editable inputs of a form. Enable
 * walks the control tree once and wires each editable text, masked, numeric, combo or date input.
 * PreviewKeyDown marks both keys as input keys so that KeyDown receives them, and KeyDown moves
 * focus along tab order. Controls added after Enable runs are not wired.
 */
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>입력 컨트롤에서 Enter=다음 입력칸, F3=이전 입력칸으로 이동. 콤보는 펼친 목록을 닫는다.</summary>
    public static class EnterKeyHelper
    {
        public static void Enable(Form form)
        {
            if (form == null || form.IsDisposed) return;
            try { Attach(form); }
            catch { }
        }

        private static void Attach(Control container)
        {
            foreach (Control c in container.Controls)
            {
                if (IsTargetInput(c))
                {
                    // Removing the handler before adding it keeps a single handler when Enable
                    // runs again on the same form.
                    c.KeyDown -= OnInputKeyDown;
                    c.KeyDown += OnInputKeyDown;
                    c.PreviewKeyDown -= OnPreviewKeyDown;
                    c.PreviewKeyDown += OnPreviewKeyDown;
                }
                if (c.HasChildren)
                    Attach(c);
            }
        }

        private static void OnInputKeyDown(object sender, KeyEventArgs e)
        {
            bool isEnter = e.KeyCode == Keys.Enter;
            bool isF3 = e.KeyCode == Keys.F3;
            if (!isEnter && !isF3) return;
            // A key already handled by another handler is left alone.
            if (e.Handled || e.SuppressKeyPress) return;

            Control cur = sender as Control;
            if (cur == null) return;
            if (isEnter)
            {
                TextBox tb = cur as TextBox;
                // Multiline text boxes keep Enter for new lines, but F3 still moves back from
                // them.
                if (tb != null && tb.Multiline) return;
                ComboBox combo = cur as ComboBox;
                if (combo != null && combo.DroppedDown) combo.DroppedDown = false;
            }

            Form frm = cur.FindForm();
            if (frm == null) return;
            e.Handled = true;
            e.SuppressKeyPress = true;
            // [의도] 탭 순서상 보이고 사용 가능한 입력 컨트롤로만 이동, 없으면 SelectNextControl.
            Control next = AdjacentInput(frm, cur, isEnter);
            if (next != null)
            {
                next.Focus();
                TextBox ntb = next as TextBox;
                if (ntb != null && !ntb.ReadOnly) ntb.SelectAll();
            }
            else
                frm.SelectNextControl(cur, isEnter, true, true, true);
        }

        private static Control AdjacentInput(Form frm, Control cur, bool forward)
        {
            Control it = cur;
            // GetNextControl follows tab order without wrapping and returns null at the end, which
            // leads to the wrapping SelectNextControl fallback. The 1000-step guard bounds the
            // walk.
            for (int guard = 0; guard < 1000; guard++)
            {
                it = frm.GetNextControl(it, forward);
                if (it == null) return null;
                if (it.Visible && it.Enabled && it.TabStop && it.CanSelect && IsTargetInput(it))
                    return it;
            }
            return null;
        }

        private static void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // F3 is claimed for every wired control, and Enter for every one except multiline text
            // boxes.
            if (e.KeyCode == Keys.F3) { e.IsInputKey = true; return; }
            TextBox tb = sender as TextBox;
            if (tb != null && tb.Multiline) return;
            if (e.KeyCode == Keys.Enter)
                e.IsInputKey = true;
        }

        private static bool IsTargetInput(Control c)
        {
            if (c == null) return false;
            TextBox tb = c as TextBox;
            // Read-only boxes are neither wired nor chosen as targets, so boxes locked by
            // FixCustInputs are skipped.
            if (tb != null) return !tb.ReadOnly;
            MaskedTextBox mt = c as MaskedTextBox;
            if (mt != null) return !mt.ReadOnly;
            NumericUpDown nu = c as NumericUpDown;
            if (nu != null) return !nu.ReadOnly;
            if (c is ComboBox) return true;
            if (c is DateTimePicker) return true;
            return false;
        }
    }
}
