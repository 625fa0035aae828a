/*
 * Bundles the reader, writer, projection provider and ordered feature transforms used by one
 * export run; all setters are private, so the parts are fixed once constructed.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Utils.Gis;
using Core.Layers.Interfaces.IO;
using Core.Layers.Interfaces;

namespace Core.Layers.IO.Export
{
    public class ExportRequest
    {
        #region Properties

        public IFeatureReader Reader { get; private set; }
        public IFeatureWriter Writer { get; private set; }
        public IProjectionTransformProvider ProjectionTransformProvider { get; private set; }
        public List<IFeatureTransform> FeatureTransforms { get; private set; }
        #endregion

        /// <summary>
        /// Builds a request with no feature transforms.
        /// </summary>
        public ExportRequest( 
            IFeatureReader r,
            IFeatureWriter w,
            IProjectionTransformProvider t) : this(r,w,t,Enumerable.Empty<IFeatureTransform>())
        {
        }

        public ExportRequest( 
            IFeatureReader r,
            IFeatureWriter w,
            IProjectionTransformProvider t,
            IEnumerable<IFeatureTransform> featureTransforms)
        {
            // Copying into a new list keeps later changes to the caller's sequence out of the
            // request while preserving transform order.
            FeatureTransforms = new List<IFeatureTransform>(featureTransforms);

            Reader = r;
            Writer = w;
            ProjectionTransformProvider = t;
        }
    }
}
