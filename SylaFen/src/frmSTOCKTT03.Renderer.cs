/*
 * Paints the toolbar as one flat dark blue. DarkRenderer hands DarkColors to the professional
 * renderer, and the gradient and border colors all return RGB(51, 68, 100).
 */
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>실사과부족현황 — 툴바 색상 렌더러.</summary>
    public partial class frmSTOCKTT03 : Form
    {
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// Only these four entries are overridden, so every other professional color keeps its
        /// default.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
