/*
 * Keeps two point markers, forward and backward, on an editable layer and moves them to a frame's
 * position. The constructor creates both features at the origin and saves them. UpdateForward and
 * UpdateBackward each rewrite one marker's geometry from a Frame's longitude, latitude and
 * converted altitude. Invalidate then commits the layer and invalidates it as an ILayer, so call
 * it after the updates.
 */
namespace Core.Visualizers.MasterMind.Visualization {
	using Core.Layers.Interfaces;
	using Utils.Interfaces;
	using GeoAPI.Geometries;
	using NetTopologySuite.Geometries;

	public class FrameMarkers {
		IEditLayer _layer;
		IUnitDisplay _units;

		public IEditFeature Forward { get; private set; }
		public IEditFeature Backward { get; private set; }

		public double AltitudeOffset { get; set; }
		public double LengthInMeter { get; set; }

		public FrameMarkers(IEditLayer layer, IUnitDisplay display) {
			_layer = layer;
			_units = display;
			Forward = layer.New(EmptyPoint());
			Forward.Save();

			Backward = layer.New(EmptyPoint());
			Backward.Save();

			AltitudeOffset = 0d;
			LengthInMeter = 5d;
		}

		public void UpdateForward(Frame f) {
			Point(Forward, f);
		}

		public void UpdateBackward(Frame f) {
			Point(Backward, f);
		}

		public void Invalidate() {
			_layer.Commit();
			((ILayer)_layer).Invalidate();
		}

		IGeometry EmptyPoint() {
			return new Point(0, 0, 0);
		}

		IGeometry EmptyHLine() {
			return new LineString(new Coordinate[] { new CoordinateZ(0, 0, 0), new CoordinateZ(0, 0, 0) });
		}

		void Point(IEditFeature feature, Frame frame) {
			IEditFeature editfeature = _layer.Edit(feature.Feature);
			// The offset is summed with Altitude before ToMetric, so it must be in the same units
			// as Altitude.
			Coordinate c = new CoordinateZ(frame.Longitude, frame.Latitude, _units.ToMetric(frame.Altitude + AltitudeOffset));//Hoehe in Metern, in der Datenbasis in Feet
			editfeature.Geometry = new Point(c);
			editfeature.Save();
		}

		void HLine(IEditFeature feature, Frame frame) {
			IEditFeature editfeature = _layer.Edit(feature.Feature);
			Coordinate[] coords = new Coordinate[2];
			coords[0] = new CoordinateZ(frame.Longitude, frame.Latitude, _units.ToMetric(frame.Altitude + AltitudeOffset));//Hoehe in Metern, in der Datenbasis in Feet
			// The second vertex sits LengthInMeter above the first, and that length is also added
			// before ToMetric. This gives a vertical segment at a single longitude and latitude.
			coords[1] = new CoordinateZ(frame.Longitude, frame.Latitude, _units.ToMetric(frame.Altitude + AltitudeOffset + LengthInMeter));
			editfeature.Geometry = new LineString(coords);
			editfeature.Save();
		}
	}
}
