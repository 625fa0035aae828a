/*
 * Four measurement tools reuse the drawing tools for height lines, lines, multilines and polygons
 * unchanged. They differ only in where the geometry goes and how it is labelled. Each overrides
 * SelectedEditLayer to return the MeasurementLayer of its IMeasurementManager, so the inherited
 * drawing code edits that layer. Each also reports a fixed MeasurementMode through
 * IMeasurementTool.
 */
using ObneNex.Interfaces;
using ObneNex.Tools.Drawing;
using Core.Layers.GeometryEditing;
using Core.Layers.Interfaces;
using Core.Utils;
using GeoAPI.Geometries;
using Telviren.SDK;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Types;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Gis.Projections;
using NetTopologySuite.Geometries;

namespace ObneNex.Tools.Measurement
{
    internal class MeasureHeightTool : DrawHeightLineTool, IMeasurementTool
    {
        /// <summary>
        /// Supplies the layer that every inherited edit targets; the property reads it on each
        /// access, so a replaced MeasurementLayer is picked up.
        /// </summary>
        private readonly IMeasurementManager _measurementManager;
        protected override IEditLayer SelectedEditLayer {
            get { return _measurementManager.MeasurementLayer; }
        }

        public MeasureHeightTool(IMeasurementManager measurementManager, IToolContext context)
            : base("Measure height", context) {
            _measurementManager = measurementManager;
        }

        #region IMeasurementTool
        /// <summary>
        /// Tells callers which kind of measurement this tool produces.
        /// </summary>
        public MeasurementMode MeasurementMode
        {
            get { return MeasurementMode.HeightLine; }
        }
        #endregion
    }

    internal class MeasureLineTool : DrawLineTool, IMeasurementTool
    {
        private readonly IMeasurementManager _measurementManager;
        protected override IEditLayer SelectedEditLayer
        {
            get { return _measurementManager.MeasurementLayer; }
        }

        /// <summary>
        /// Passes its own name to the line tool's name-taking constructor.
        /// </summary>
        public MeasureLineTool(IMeasurementManager measurementManager, IToolContext context) : base("Measure line", context) {
            _measurementManager = measurementManager;
        }

        #region IMeasurementTool
        public MeasurementMode MeasurementMode
        {
            get { return MeasurementMode.Line; }
        }
        #endregion  
    }

    internal class MeasureMultilineTool : DrawMultilineTool, IMeasurementTool
    {
        private readonly IMeasurementManager _measurementManager;
        protected override IEditLayer SelectedEditLayer {
            get { return _measurementManager.MeasurementLayer; }
        }

        /// <summary>
        /// The multiline tool follows the same pattern, with its own name and the Multiline mode.
        /// </summary>
        public MeasureMultilineTool(IMeasurementManager measurementManager, IToolContext context) : base("Measure multiline", context) {
            _measurementManager = measurementManager;
        }

        #region IMeasurementTool
        public MeasurementMode MeasurementMode {
            get { return MeasurementMode.Multiline; }
        }
        #endregion
    }

    internal class MeasurePolygonTool : DrawPolygonTool, IMeasurementTool
    {
        private readonly IMeasurementManager _measurementManager;
        protected override IEditLayer SelectedEditLayer {
            get { return _measurementManager.MeasurementLayer; }
        }

        /// <summary>
        /// Uses DrawPolygonTool's protected constructor so the tool carries the name "Measure
        /// polygon".
        /// </summary>
        public MeasurePolygonTool(IMeasurementManager measurementManager, IToolContext context)
            : base("Measure polygon", context) {
            _measurementManager = measurementManager;
        }

        #region IMeasurementTool

        public MeasurementMode MeasurementMode
        {
            get { return MeasurementMode.Polygon; }
        }
        #endregion
    }
}
