using System.Windows.Forms;

namespace SylaFen
{
    public static class SearchHide
    {
        /// <summary>
        /// 검색 콤보를 숨기고(첫 항목 선택) 짝 라벨도 숨긴 뒤, 오른쪽 컨트롤들을 콤보 폭만큼 당긴다.
        /// </summary>
        public static void HideCombo(Control panel, ComboBox cbo)
        {
            // A combo that is hidden and already moved off-panel is skipped, so repeated calls do
            // not shift the other controls twice.
            if (panel == null || cbo == null || (!cbo.Visible && cbo.Left < 0)) return;
            if (cbo.Items.Count > 0) cbo.SelectedIndex = 0;
            int left = cbo.Left;
            int right = cbo.Right;
            int width = cbo.Width;
            foreach (Control c in panel.Controls)
            {
                if (c == cbo) continue;
                // The paired label is recognised only when it has exactly the same Left and Width
                // as the combo.
                if (c is Label && c.Left == left && c.Width == width) c.Visible = false;
                else if (c.Left >= right) c.Left -= width;
            }
            cbo.Visible = false;
            cbo.TabStop = false;
        }
    }
}
