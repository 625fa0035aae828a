/*
 * Fixed-size dialog with no control box, holding one progress bar. Message reads and writes the
 * window caption, and Progress reads and writes the bar's value.
 */
using System.Windows.Forms;

namespace Core.Visualizers.SensorData
{
    public partial class ProgressForm : Form
    {
        public string Message
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        public int Progress
        {
            get
            {
                return progressBar1.Value;
            }
            // The designer leaves the bar at its default 0 to 100 range, so callers must pass a
            // percentage in that range; ProgressBar rejects values outside it.
            set
            {
                progressBar1.Value = value;
            }
        }

        public ProgressForm()
        {
            InitializeComponent();
        }
    }
}
