/*
 * Empty user control; its only setup is the designer call, which turns on font-based autoscaling.
 */
using System.Windows.Forms;

namespace Core.Visualizers.SensorData
{
    public partial class Graph : UserControl
    {
        public Graph()
        {
            InitializeComponent();
        }
    }
}
