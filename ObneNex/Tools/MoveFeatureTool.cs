/*
 * Two move tools share all dragging behaviour from AbstractMoveFeatureTool. They differ only in
 * the plane they hand to GeometryTranslator: one uses HORIZONTAL and the other VERTICAL.
 */
using Core.Layers.GeometryEditing;
using Core.Layers.Types;
using Core.Layers.Interfaces;
using Core.Views.Interfaces;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using static Core.Utils.Gis.Calculations;
using System.Windows.Forms;

namespace ObneNex.Tools
{
    public class MoveFeatureTool : AbstractMoveFeatureTool
    {
        public MoveFeatureTool(IToolContext context)
            : base("Move feature", context) {
        }

        protected override GeometryTranslator.TranslationPlane GetTranslationPlane() {
            return GeometryTranslator.TranslationPlane.HORIZONTAL;
        }
    }

    public class MoveFeatureVerticalTool : AbstractMoveFeatureTool
    {
        public MoveFeatureVerticalTool(IToolContext context)
            : base("Move feature vertically", context) {
        }

        /// <summary>
        /// Returning VERTICAL here is the only difference from MoveFeatureTool.
        /// </summary>
        protected override GeometryTranslator.TranslationPlane GetTranslationPlane() {
            return GeometryTranslator.TranslationPlane.VERTICAL;
        }
    }
}
