/*
 * A professional renderer with no overrides, so it draws exactly like its base.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Core.Displays.PlayerCtrl
{
    public class CustomToolStripRenderer : ToolStripProfessionalRenderer
    {
        public CustomToolStripRenderer()
        {
        }
    }
}
