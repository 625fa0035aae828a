using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using ObneNex.Interfaces;

namespace Core.Views.OpenGL
{
    /// <summary>
    /// Window of the travel path designer: each "Add position" takes the current GPS position of
    /// the player as the next point of a path, and the path with its points is shown in a
    /// SimpleFeatureView.
    /// </summary>
    public class GPSPathCreator : Form
    {
        private readonly IMediator _mediator;
        private readonly GPSFrameCreatorLayer _layer = new GPSFrameCreatorLayer();
        private readonly List<Coordinate> _path = new List<Coordinate>();
        private readonly SimpleFeatureView _view = new SimpleFeatureView();

        public GPSPathCreator(IMediator mediator)
        {
            _mediator = mediator;
            Text = "Travel path designer";
            ClientSize = new Size(400, 300);

            var tools = new ToolStrip();
            tools.Items.Add("Add position", null, (s, e) => AddPosition(_mediator.CurrentGps()));
            tools.Items.Add("Remove last", null, (s, e) => RemoveLast());
            tools.Items.Add("Clear", null, (s, e) => Clear());

            _view.Dock = DockStyle.Fill;
            Controls.Add(_view);
            Controls.Add(tools);
        }

        /// <summary>
        /// The points of the path, in the order they were added (X longitude, Y latitude, Z
        /// altitude).
        /// </summary>
        public IList<Coordinate> Path
        {
            get { return _path.AsReadOnly(); }
        }

        /// <summary>
        /// Adds a position as the next point of the path; a missing position is ignored.
        /// </summary>
        public void AddPosition(SerializebleGPSInfo gps)
        {
            if (gps == null)
            {
                return;
            }

            _path.Add(new CoordinateZ(gps.longtitude, gps.lattitude, gps.altitude));
            ShowPath();
        }

        public void RemoveLast()
        {
            if (_path.Count > 0)
            {
                _path.RemoveAt(_path.Count - 1);
                ShowPath();
            }
        }

        public void Clear()
        {
            _path.Clear();
            ShowPath();
        }

        /// <summary>
        /// Features of the path as the view draws them: the line through all points (once there
        /// are two) and each point.
        /// </summary>
        public List<ISelectedFeature> GetFeatures()
        {
            var features = new List<ISelectedFeature>();
            if (_path.Count > 1)
            {
                features.Add(new GPSFramesCreatorFeature(new Feature(new LineString(_path.ToArray()), new AttributesTable()), _layer));
            }

            features.AddRange(_path.Select(c => (ISelectedFeature)new GPSFramesCreatorFeature(new Feature(new NetTopologySuite.Geometries.Point(c), new AttributesTable()), _layer)));
            return features;
        }

        private void ShowPath()
        {
            if (_path.Count > 0 && IsHandleCreated)
            {
                _view.LoadFeatures(GetFeatures(), new Dictionary<ILayer, Dictionary<string, object>>());
            }
        }
    }
}
