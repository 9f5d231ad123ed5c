using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>툴바 다크 테마 — 화면마다 두던 같은 렌더러를 자기 것이 없는 화면이 함께 쓴다.</summary>
    public class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }

        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
