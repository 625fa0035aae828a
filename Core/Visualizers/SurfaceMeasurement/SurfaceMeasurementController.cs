/*
 * Owns the surface toolbar and, when its alternate-measurement button toggles, switches the active
 * screen-to-world transformation between a surface-based one and the default one. If the button
 * turns on while the surface layer found by that transformation has no features, the user picks a
 * source layer and a copy script fills the surface layer; cancelling turns the button back off.
 * StartScript wraps the script in an Exporter, hands it to the mediator for progress display and
 * raises ScriptDone when it completes. The control calls StartScript and Stop on this same
 * instance, which the module binds as a singleton.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.IO.Export;
using Core.Layers.IO.Scripts;
using Core.Layers.Scripting.Surface;
using Core.Utils.Gis;
using Core.Utils.UserControls;
using ObneNex.Interfaces;
using CopyScriptFactory = Core.Layers.Scripting.Surface.CopyScriptFactory;

namespace Core.Visualizers.SurfaceMeasurement
{
    public class SurfaceMeasurementController
    {
        private readonly IToolBarsManager _toolBarsManager;
        private readonly IScreenToWorldTransformationManager _transformationManager;
        private readonly ILayerManager _layerManager;
        private readonly IMediator _mediator;
        /// <summary>
        /// Holds its own transformation instance, which tracks the surface layer through the layer
        /// manager's events rather than being told about it here.
        /// </summary>
        private readonly SurfaceScreenToWorldTransformation _surfaceTransformation;

        public event EventHandler ScriptDone;

        public SurfaceMeasurementController(IToolBarsManager toolBarsManager,
            IScreenToWorldTransformationManager transformationManager,
            ILayerManager layerManager,
            IMediator mediator)
        {
            _mediator = mediator;
            _layerManager = layerManager;
            _toolBarsManager = toolBarsManager;
            _transformationManager = transformationManager;
            _surfaceTransformation = new SurfaceScreenToWorldTransformation(layerManager);

            var surfaceToolStrip = new SurfaceToolStrip();
            toolBarsManager.SurfaceModuleToolBar = surfaceToolStrip.ToolStrip;
            surfaceToolStrip.AlternateMeasurementButtonCheckChanged += surfaceToolStrip_AlternateMeasurementButtonCheckChanged;
        }

        private void surfaceToolStrip_AlternateMeasurementButtonCheckChanged(object sender, SurfaceToolStripButtonToggledEventArgs e)
        {
            if (e.Checked)
            {
                // With no surface layer in the manager, the toggle leaves the current
                // transformation unchanged.
                if (_surfaceTransformation.SurfaceLayer != null)
                {
                    if (_surfaceTransformation.SurfaceLayer.FeatureCollection.Features.Count == 0)
                    {
                        var selectedSourceLayer = ShowLayerSelectionDialog();
                        if (selectedSourceLayer != null)
                        {
                            // StartScript only starts the exporter, so the transformation below is
                            // switched before the copy has finished.
                            StartScript(selectedSourceLayer, _surfaceTransformation.SurfaceLayer);
                        }
                        else
                        {
                            // Cancelling the dialog reports the toggle as unchecked and returns
                            // before any transformation is set.
                            e.Checked = false;
                            return;
                        }
                    }
                    _transformationManager.CurrentTransformation = _surfaceTransformation;
                }
            }
            else
            {
                _transformationManager.CurrentTransformation = new DefaultScreenToWorldTransformation();
            }
        }

        private ILayer ShowLayerSelectionDialog()
        {
            var dropdown = new DropdownForm("Surface layer","Surface layer: ")
            {
                DisplayMember = "Name"
            };
            dropdown.DataSource = _layerManager.CopyLayers().Where(x => !x.Hidden).ToList();
            if (dropdown.ShowDialog() != DialogResult.OK)
                return null;
            // Any dialog result other than OK yields null, which the toggle handler treats as a
            // cancel.
            return (ILayer) dropdown.SelectedItem;
        }

        internal void Stop()
        {
            _transformationManager.CurrentTransformation = new DefaultScreenToWorldTransformation();
        }

        public void StartScript(ILayer sourceLayer, ISurfaceMeasurementLayer surfaceLayer)
        {
            var settings = new LayerScriptSettings();
            settings.MainLayer = sourceLayer;
            settings.AdditionalLayers.Add("Destination", surfaceLayer);
            var factory = new CopyScriptFactory();
            var script = factory.GetScript(settings);
            var request = LayerExportRequestProvider.ExportRequest(script);
            var exporter = new Exporter(request);
            exporter.RunWorkerCompleted += Exporter_RunWorkerCompleted;
            // The exporter goes to the mediator for progress display before it starts, and each
            // exporter gets its own completion handler.
            _mediator.VisualProgress(exporter);
            exporter.Start();
        }

        private void Exporter_RunWorkerCompleted(object sender, Layers.Interfaces.IO.ILayerTransactionCompletedEventArgs e)
        {
            // Raised with the exporter as sender, and only when something has subscribed.
            if(ScriptDone != null)
                ScriptDone(sender, EventArgs.Empty);
        }
    }
}
