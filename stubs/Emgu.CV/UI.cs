// Stand-in for Emgu CV 2.x (Emgu.CV.UI): the picture box the project places on its forms.
using System.Windows.Forms;

namespace Emgu.CV.UI
{
    /// <summary>
    /// A picture box (stand-in: no panning or zooming).
    /// </summary>
    public class PanAndZoomPictureBox : PictureBox
    {
    }
}
