using System.Collections.Generic;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace Core.Utils.Gis.Projections
{
	public class RDtoWGS84 : BaseProjection
	{
		#region IProjectionTransform Members

		public override IEnumerable<Feature> Transform(IEnumerable<Feature> features)
		{
			foreach (Feature feature in features)
			{
                // The transformation argument is ignored, and the coordinates are converted in
                // place to WGS84; a feature without geometry is left as it is.
                if (feature.Geometry != null)
                    feature.Geometry = Transformations.Transform(feature.Geometry, null);
			}
		    return features;
		}

		#endregion
	}
}
