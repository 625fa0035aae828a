/*
 * Holds the query-result format setting of a SpatiaLite layer and announces changes to it.
 * QueryType starts as GAIA. Its setter stores a new value and raises QueryTypeChanged only when
 * the value actually differs. The UI attributes map the property to the "query_method" option with
 * its three names.
 */
using System;
using Core.Layers.FeatureLabeling;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.Utils.Fdo;
using Core.Utils.Gis;
using Core.Utils.Types;
using GeoAPI.Geometries;

using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Schema;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Common;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Expression.Extensions;
using OSGeo.FDO.Geometry;
using Core.Layers.Types;
using ObneNex.Interfaces;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using Telviren.SDK.Data.IO.SpatialDbLayer;


namespace Core.Layers.DataProviders
{
	public class SpatiaLiteProviderConfiguration : ILayerConfiguration
	{
		public event EventHandler QueryTypeChanged;

		[UIName("Query results as ...")]
		[UIDescription("Indicates the method used when querying the database. NTS returns all results as NetTopologySuite.Geometries.Geometry objects. GAIA returns them as GaiaGeoms objects (wrappers for the majority of SpatiaLite structures), while FDO returns them as OSGeo.FDO.Geometry.ByteArray objects.")]
		[UIPropertyAlias("query_method", "NTS", "GAIA", "FDO")]
		[UISetter("QueryType")]
		public QueryFilter QueryType
		{
			get { return _queryType; }
			set
            {
			    // Skipping equal values keeps listeners from reacting to no-op assignments, e.g.
			    // setting GAIA while it is already GAIA.
			    if (value != _queryType)
			    {
			        _queryType = value;
			        if (QueryTypeChanged != null) QueryTypeChanged(this, EventArgs.Empty);
			    }
            }
		}
        QueryFilter _queryType = QueryFilter.GAIA;
	}
}
