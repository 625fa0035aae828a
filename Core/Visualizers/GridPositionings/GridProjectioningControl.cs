using System.Windows.Forms;
using Core.Utils.UserControls;
using Core.Visualizers.Interfaces;
using ObneNex.Interfaces;

namespace Core.Visualizers.GridPositionings
{
    /// <summary>
    /// The grid positioning module: sets the spacing, in metres, of the grid that the grid tool
    /// projects onto the panorama.
    /// </summary>
    public class GridProjectioningControl : UserControl, IVisualizer
    {
        private readonly IInMeterOptionsProvider _optionsProvider;
        private readonly LabeledTrackBarControl _gridSize = new LabeledTrackBarControl { Dock = DockStyle.Top, Minimum = 0.2, Maximum = 3.0 };

        public GridProjectioningControl(IInMeterOptionsProvider optionsProvider)
        {
            _optionsProvider = optionsProvider;
            Controls.Add(_gridSize);
            Controls.Add(new Label { Text = "Grid size (m)", Dock = DockStyle.Top });
            _gridSize.TrackBar.ValueChanged += (s, e) => _optionsProvider.InMeterOptions.GridSize = _gridSize.Value;
        }

        public string VisualizerName
        {
            get { return "Grid positioning"; }
        }

        /// <summary>Shows the grid size in use.</summary>
        public void Init()
        {
            _gridSize.Value = _optionsProvider.InMeterOptions.GridSize;
        }

        public void Close()
        {
        }
    }
}
