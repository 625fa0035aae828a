/*
 * Declares two icon sizes, Small as zero and Large as one.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Core.Utils
{
    public enum IconSize
    {
        Small = 0,
        Large
    };
}
