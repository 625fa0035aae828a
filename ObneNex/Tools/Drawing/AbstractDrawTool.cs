/*
 * Base for tools that draw a new feature into the currently selected edit layer. The layer is
 * tracked through LayerManager.LayerSelected. The first press on the interaction control, or a map
 * press, creates a feature in that layer with empty geometry. Interaction control presses are then
 * passed to the subclass through OnSphereMouseDown, and moves through OnSphereMouseMove.
 * Subclasses turn screen XY into lat/lon through the yaw/pitch provider and the screen-to-world
 * transform. They call FinalizeGeometry to save, commit, raise DrawingComplete and deactivate,
 * while deactivation pops the cross cursor and cancels any unfinished feature.
 */
using System;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Gis.Projections;
using Core.Utils.Types;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;

namespace ObneNex.Tools.Drawing
{
    /// <summary>
    /// Base implementation of <see cref="IDrawTool"/>
    /// </summary>
    public abstract class AbstractDrawTool : AbstractTool, IDrawTool
    {
        /// <summary>
        /// Raised from FinalizeGeometry with the saved feature, before CurrentEditFeature is
        /// cleared.
        /// </summary>
        public event EventHandler<DrawingCompleteEventArgs> DrawingComplete;

        /// <summary>
        /// Set only by the LayerSelected handler; null until a layer is selected, or when the
        /// selected layer is not an IEditLayer.
        /// </summary>
        protected virtual IEditLayer SelectedEditLayer { get; private set; }
        protected IEditFeature CurrentEditFeature { get; set; }

        public override bool BlocksFeatureClicks
        {
            get { return true; }
        }

        public override bool BlocksMapPanning
        {
            get { return true; }
        }

        protected AbstractDrawTool(string name, IToolContext context)
            : base(name, context)
        {
            // Until a layer is selected, SelectedEditLayer is null and presses create no feature.
            LayerManager.LayerSelected += OnLayerManagerEditLayerSelected;
        }

        protected void FinalizeGeometry()
        {
            if (SelectedEditLayer != null && CurrentEditFeature != null)
            {
                // The feature is saved before the layer commits, and the layer is invalidated only
                // after the commit.
                CurrentEditFeature.Save();
                SelectedEditLayer.Commit();
                SelectedEditLayer.Invalidate();

                if (DrawingComplete != null)
                {
                    DrawingComplete(this, new DrawingCompleteEventArgs(CurrentEditFeature.Feature));
                }

                CurrentEditFeature = null;
            }
            // Runs even when nothing was saved, so calling FinalizeGeometry always ends the tool.
            Deactivate();
        }

        private void OnLayerManagerEditLayerSelected(ILayerManager layermanager, ILayer layer)
        {
            SelectedEditLayer = layer as IEditLayer;
        }

        protected GisPoint GetLatLonFromScreenXY(int x, int y)
        {
            return GetLatLonFromScreenXY(x, y, 0.0);
        }

        /// <summary>
        /// Returns null when no yaw/pitch provider is set or when it cannot map the screen point;
        /// callers must skip such points.
        /// </summary>
        protected GisPoint GetLatLonFromScreenXY(int x, int y, double height)
        {
            var provider = YawPitchProvider;
            if (provider == null)
            {
                return null;
            }

            var yawPitchResultPair = provider.GetYawPitchFromScreenXY(x, y);
            if (yawPitchResultPair == null)
            {
                return null;
            }
            return GetLatLon(yawPitchResultPair.first, yawPitchResultPair.second, height);
        }
        
        protected GisPoint GetLatLon(double yaw, double pitch)
        {
            return GetLatLon(yaw, pitch, 0.0);
        }

        protected GisPoint GetLatLon(double yaw, double pitch, double height)
        {
            // Yaw and pitch are taken relative to the current camera position.
            var resultPoint = ScreenToWorldTransformation.YawPitchToWorld(GetCurrentPosition(), yaw, pitch, height);
            return ToGisPoint(resultPoint);
        }

        /// <summary>
        /// Maps X to Lon, Y to Lat and Z to Alt, and keeps the tag; a null coordinate gives null.
        /// </summary>
        protected static GisPoint ToGisPoint(WorldCoordinate coordinate)
        {
            if (coordinate != null)
            {
                return new GisPoint
                {
                    Alt = coordinate.Coordinate.Z,
                    Lat = coordinate.Coordinate.Y,
                    Lon = coordinate.Coordinate.X,
                    Tag = coordinate.Tag
                };
            }
            return null;
        }

        protected Point ToPoint(GisPoint gisPoint)
        {
            // The point is built in x, y, z order, so longitude comes first.
            return new Point(gisPoint.Lon, gisPoint.Lat, gisPoint.Alt);
        }

        /// <summary>
        /// Geometry must be non-null and index must be within its coordinates; latitude goes to Y
        /// and longitude to X.
        /// </summary>
        protected void UpdateCoordinate(double lat, double lon, double alt, int index)
        {
            var coord = CurrentEditFeature.Geometry.Coordinates[index];
            coord.X = lon;
            coord.Y = lat;
            coord.Z = alt;
        }

        public override void OnActivate()
        {
            CursorManager.PushCursor(Cursors.Cross);
        }

        public override void OnDeactivate()
        {
            CursorManager.PopCursor(Cursors.Cross);
            // Discards a feature that was started but not finalized.
            Cancel();
        }

        protected void Cancel()
        {
            if (CurrentEditFeature != null)
            {
                CurrentEditFeature.Cancel();
                CurrentEditFeature = null;
            }
        }

        /// <summary>
        /// Sealed so subclasses only see presses through OnSphereMouseDown, and only once a feature
        /// exists. If no feature can be created, the press is ignored.
        /// </summary>
        public sealed override void OnInteractionControlMouseDown(object sender, MouseEventArgs e)
        {
            if (CurrentEditFeature == null && InitializeEditFeature() == null)
            {
                return;
            }

            OnSphereMouseDown(e);
        }

        protected abstract void OnSphereMouseDown(MouseEventArgs e);

        private IEditFeature InitializeEditFeature()
        {
            // With no edit layer selected there is nothing to create a feature in.
            if (SelectedEditLayer == null)
            {
                return null;
            }
            // The new feature is given the current GPS info from the position provider.
            var result = SelectedEditLayer.New(PositionProvider.GPSInfo);
            if (result == null)
            {
                return null;
            }
            // Null geometry marks that no point has been placed yet; DrawArcTool relies on this to
            // detect the first click.
            result.Geometry = null;
            return CurrentEditFeature = result;
        }

        public sealed override void OnInteractionControlMouseMove(object sender, MouseEventArgs args)
        {
            OnSphereMouseMove(args);
        }

        /// <summary>
        /// A map press only prepares a feature and does not forward the press to the subclass.
        /// </summary>
        public override void OnMapMouseDown(IPoint geometry, MouseEventArgs e)
        {
            if (CurrentEditFeature == null)
            {
                InitializeEditFeature();
            }
        }

        /// <summary>
        /// Moves are ignored unless a subclass overrides this.
        /// </summary>
        protected virtual void OnSphereMouseMove(MouseEventArgs e)
        {
        }
    }
}
