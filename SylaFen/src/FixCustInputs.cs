/*
 * Locks the name and code boxes as read-only, takes them out of Tab order and greys them, then
 * disables and hides the picker. A null argument is skipped.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>거래처 이름/코드 입력칸과 선택 컨트롤을 잠근다(여러 폼 공용).</summary>
    internal static class FixCustInputs
    {
        public static void Lock(TextBox nameBox, TextBox codeBox, Control picker)
        {
            // ReadOnly + 탭 제외 + 회색 배경
            foreach (var b in new[] { nameBox, codeBox })
            {
                if (b == null) continue;
                b.ReadOnly = true;
                b.TabStop = false;
                b.BackColor = Color.FromArgb(240, 240, 240);
            }
            if (picker != null)
            {
                picker.Enabled = false;
                picker.Visible = false;
            }
        }
    }
}
