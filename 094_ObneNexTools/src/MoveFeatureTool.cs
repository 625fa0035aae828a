using Core.Layers.Datastore;
using Core.Layers.GeometryEditing;
using Core.Layers.Utilities;
using Core.Layers.Types;
using Core.Layers.Interfaces;
using Core.Views.Interfaces;
using ObneNex.Interfaces;
using ObneNex.Plugins.Lines;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using Core.Utils.Gis.Calculations;
using Core.Layers.DataAccess;
using System.Windows.Forms;

namespace ObneNex.Tools
{
    public class MoveFeatureTool : AbstractMoveFeatureTool
    {
        public MoveFeatureTool(IToolContext context)
            : base("Move feature", context) {
        }

        /// <summary>
        /// Planar translation moves the feature sideways across the surface.
        /// </summary>
        protected override GeometryTranslator.TranslationPlane GetTranslationPlane() {
            return GeometryTranslator.TranslationPlane.Planar;
        }
    }

    public class MoveFeatureVerticalTool : AbstractMoveFeatureTool
    {
        public MoveFeatureVerticalTool(IToolContext context)
            : base("Move feature vertically", context) {
        }

        /// <summary>
        /// The vertical tool is selected by choosing the spherical plane, not the planar one.
        /// </summary>
        protected override GeometryTranslator.TranslationPlane GetTranslationPlane() {
            return GeometryTranslator.TranslationPlane.Spherical;
        }
    }
}
