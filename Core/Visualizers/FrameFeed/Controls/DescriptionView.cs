using System.Windows.Forms;

namespace Core.Visualizers.FrameFeed.Controls
{
    /// <summary>
    /// A one-line sub-view that names the feed or the format of a service view.
    /// </summary>
    public class DescriptionView : Label, IFeedView, IFormatView
    {
        public DescriptionView(string text)
        {
            Text = text;
            AutoSize = true;
        }

        public void Parent(IServiceView view)
        {
        }
    }
}
