/*
 * Holds the layer manager and mediator passed to its constructor in read-only fields that cannot
 * be reassigned afterwards.
 */
using System.Drawing.Imaging;
using System.Linq.Expressions;
using System.Windows.Forms;
using Core.Layers.DataProviders;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Views.Interfaces;
using Core.Views.OpenGL.LayerRenderers;
using GeoAPI.Geometries;
using Telviren.Vision.RoadlineDetection;
using NetTopologySuite.Geometries;

namespace Core.Visualizers.OrthoProjection {
    public class OrthoProjectionController {

        private readonly ILayerManager _layerManager;
        private readonly IMediator _mediator;

        /// <summary>
        /// Both dependencies are stored exactly as given; no null check is made, so a null argument
        /// is kept as null.
        /// </summary>
        public OrthoProjectionController(ILayerManager layerManager, IMediator mediator) {

            this._layerManager = layerManager;
            this._mediator = mediator;
        }
    }
}
