/*
 * Lets the user drag the one selected feature of an editable layer with the mouse. A left press
 * over that feature creates or reuses a GeometryTranslator for it and starts a drag. Mouse moves
 * from the interaction control and from the map both pass the screen position and current camera
 * position to the translator, and mouse up commits the change. A right press rolls back the kept
 * translator if it still observes the selected feature. When no drag is running, hovering switches
 * a hand cursor on and off, and subclasses choose the plane of movement through
 * GetTranslationPlane.
 */
using System.Linq;
using System.Windows.Forms;
using Core.Layers.GeometryEditing;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;

namespace ObneNex.Tools
{
    public abstract class AbstractMoveFeatureTool : AbstractTool
    {
        /// <summary>
        /// Last hover state, so the hand cursor is pushed once on entering a feature and popped
        /// once on leaving, keeping pushes and pops paired.
        /// </summary>
        private bool _mouseOverFeature;
        private bool _isDraggingFeature;
        /// <summary>
        /// Not cleared on mouse up, so BeginDragging can reuse it for the same feature and
        /// UndoDragging can still roll it back.
        /// </summary>
        protected GeometryTranslator _geomTranslater;

        public override bool BlocksSphereRotation
        {
            get { return true; }
        }

        /// <summary>
        /// Feature clicks are blocked only while a drag is running.
        /// </summary>
        public override bool BlocksFeatureClicks
        {
            get { return _isDraggingFeature; }
        }

        public override bool BlocksMapPanning
        {
            get { return true; }
        }

        protected AbstractMoveFeatureTool(string name, IToolContext context) : base(name, context)
        {
        }

        public override void OnInteractionControlMouseUp(object sender, MouseEventArgs e)
        {
            if (_isDraggingFeature && _geomTranslater != null)
            {
                // Cleared first, so a failed commit does not leave the drag running.
                _isDraggingFeature = false;
                // The layer is invalidated and committed before the translator itself commits.
                _geomTranslater.Layer.Invalidate();
                _geomTranslater.Layer.Commit();
                _geomTranslater.Commit();
            }
            // Reset here as well, so a drag flag set without a translator still ends on release.
            _isDraggingFeature = false;
        }

        /// <summary>
        /// Empty on purpose: drags start from the interaction control press, not from the map
        /// press.
        /// </summary>
        public override void OnMapMouseDown(IPoint geometry, MouseEventArgs e)
        {
        }

        public override void OnInteractionControlMouseDown(object sender, MouseEventArgs e)
        {
            // The right button undoes the move instead of starting a drag.
            if (e.Button == MouseButtons.Right)
            {
                UndoDragging();
            }
            else
            {
                var selectedFeatures = SelectionManager.GetSelectedFeatures().ToList();
                // Dragging starts only when exactly one feature is selected; with none or several,
                // the press does nothing.
                if (selectedFeatures.Count == 1)
                {
                    // Keeps only hits on edit layers whose feature is the selected one; if the
                    // pointer is elsewhere the list is empty and BeginDragging does nothing.
                    var features = GetFeaturesUnderPoint(e.Location).Where(x => x.Layer is IEditLayer && selectedFeatures.Contains(x.Feature)).ToList();
                    BeginDragging(features);
                }
            }
        }

        private void UndoDragging()
        {
            if (_geomTranslater != null)
            {
                var selectedFeatures = SelectionManager.GetSelectedFeatures().ToList();
                if (selectedFeatures.Count() == 1)
                {
                    // Guards against rolling back a translator left over from a different feature.
                    if (_geomTranslater.ObservesFeature(selectedFeatures[0]))
                    {
                        _geomTranslater.Rollback();
                    }
                }
            }
        }

        public override void OnMapMouseMove(IPoint geometry, MouseEventArgs e)
        {
            if (_isDraggingFeature && _geomTranslater != null)
            {
                // Both this and the interaction control move handler can update the translator.
                _geomTranslater.Update(e.X, e.Y, GetCurrentPosition());
            }
        }

        public override void OnInteractionControlMouseMove(object sender, MouseEventArgs e)
        {
            if (_isDraggingFeature)
            {
                if (_geomTranslater != null)
                {
                    _geomTranslater.Update(e.X, e.Y, GetCurrentPosition());
                }
            }
            else
            {
                bool flag = false;
                // Any feature under the pointer counts for the cursor, whether editable or
                // selected or not.
                flag = GetFeaturesUnderPoint(e.Location).Any();
                if (flag != _mouseOverFeature)
                {
                    if (flag)
                    {
                        CursorManager.PushCursor(Cursors.Hand);
                    }
                    else
                    {
                        CursorManager.PopCursor(Cursors.Hand);
                    }
                    _mouseOverFeature = flag;
                }
            }
        }

        private void BeginDragging(System.Collections.Generic.List<ILayerFeature> features)
        {
            if (features.Count > 0)
            {
                GeometryTranslator.TranslationPlane translationPlane = GetTranslationPlane();

                // Only the first hit is used. A new translator is built when none exists or the
                // old one watches another feature; otherwise the existing one is moved to the
                // plane returned now.
                if (_geomTranslater == null || !_geomTranslater.ObservesFeature(features[0].Feature))
                {
                    // Camera height is taken once, when the translator is created.
                    _geomTranslater = new GeometryTranslator(translationPlane, features[0].Layer as IEditLayer, features[0].Feature, GetCurrentPosition().CameraHeight, YawPitchProvider, ScreenToWorldTransformation);
                }
                else
                {
                    _geomTranslater.ObservePlane(translationPlane);
                }
                _isDraggingFeature = true;
            }
        }

        protected abstract GeometryTranslator.TranslationPlane GetTranslationPlane();
    }
}
