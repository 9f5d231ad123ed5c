using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>조회조건 콤보 위에 얹는 제목 라벨.</summary>
    public static class LabelHelper
    {
        public static void SetupFloatLabel(Label lbl, string text, int x, int y, int width)
        {
            if (lbl == null) return;
            lbl.AutoSize = false;
            lbl.Text = text;
            lbl.Location = new Point(x, y);
            lbl.Size = new Size(width, 22);
            lbl.TextAlign = ContentAlignment.MiddleCenter;
        }
    }
}
