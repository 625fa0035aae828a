using System;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// The tool strip of the surface measurement module: one toggle button that switches
    /// measuring on surfaces on and off.
    /// </summary>
    public class SurfaceToolStrip
    {
        private readonly ToolStripButton _alternateMeasurementButton;
        private bool _raising;

        public event EventHandler<SurfaceToolStripButtonToggledEventArgs> AlternateMeasurementButtonCheckChanged;

        public ToolStrip ToolStrip { get; private set; }

        public SurfaceToolStrip()
        {
            _alternateMeasurementButton = new ToolStripButton("Measure on surfaces")
            {
                Name = "alternateMeasurementButton",
                CheckOnClick = true,
                DisplayStyle = ToolStripItemDisplayStyle.Text
            };
            _alternateMeasurementButton.CheckedChanged += OnAlternateMeasurementButtonCheckedChanged;
            ToolStrip = new ToolStrip(_alternateMeasurementButton) { Name = "surfaceToolStrip" };
        }

        /// <summary>
        /// A handler that sets Checked back to false unchecks the button without a second event.
        /// </summary>
        private void OnAlternateMeasurementButtonCheckedChanged(object sender, EventArgs e)
        {
            if (_raising || AlternateMeasurementButtonCheckChanged == null)
                return;
            var args = new SurfaceToolStripButtonToggledEventArgs(_alternateMeasurementButton.Checked);
            AlternateMeasurementButtonCheckChanged(this, args);
            if (args.Checked != _alternateMeasurementButton.Checked)
            {
                _raising = true;
                _alternateMeasurementButton.Checked = args.Checked;
                _raising = false;
            }
        }
    }
}
