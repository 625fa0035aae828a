using System;
using System.Collections.Generic;
using System.IO;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.SpatialDbLayer
{
    /// <summary>
    /// Names shared by the spatial database layers.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The key column of every layer table, handed to features as an attribute.
        /// </summary>
        public const string ID_FIELD = "id";

        public const string GEOMETRY_FIELD = "geometry";
    }

    /// <summary>
    /// How a layer query selects its features.
    /// </summary>
    public enum QueryFilter
    {
        None,
        BoundingBox,
        Buffer,
        Hull,
        GAIA
    }

    /// <summary>
    /// A spatial condition on the geometry column: SQL text with '?' placeholders and its values.
    /// </summary>
    public interface IQueryFilter
    {
        string Condition(string geometryColumn);

        object[] Parameters { get; }
    }

    /// <summary>
    /// Features whose bounding rectangle meets the given polygon (well-known text).
    /// </summary>
    public class BoundingBoxQuery : IQueryFilter
    {
        private readonly string _polygon;

        public BoundingBoxQuery(string polygonWkt)
        {
            _polygon = polygonWkt;
        }

        public virtual string Condition(string geometryColumn)
        {
            return "MbrIntersects(" + geometryColumn + ", SetSRID(GeomFromText(?), SRID(" + geometryColumn + "))) = 1";
        }

        public virtual object[] Parameters { get { return new object[] { _polygon }; } }
    }

    /// <summary>
    /// Features inside the bounding polygon that meet the buffer of the given geometry.
    /// </summary>
    public class BufferQuery : BoundingBoxQuery
    {
        private readonly string _geometry;
        private readonly double _distance;

        public BufferQuery(string polygonWkt, string geometryWkt, double distance) : base(polygonWkt)
        {
            _geometry = geometryWkt;
            _distance = distance;
        }

        public override string Condition(string geometryColumn)
        {
            return base.Condition(geometryColumn) + " AND Intersects(" + geometryColumn + ", Buffer(SetSRID(GeomFromText(?), SRID(" + geometryColumn + ")), ?)) = 1";
        }

        public override object[] Parameters { get { return new object[] { base.Parameters[0], _geometry, _distance }; } }
    }

    /// <summary>
    /// Features inside the bounding polygon that meet the convex hull of the given geometry.
    /// </summary>
    public class ConvexHullQuery : BoundingBoxQuery
    {
        private readonly string _geometry;

        public ConvexHullQuery(string polygonWkt, string geometryWkt) : base(polygonWkt)
        {
            _geometry = geometryWkt;
        }

        public override string Condition(string geometryColumn)
        {
            return base.Condition(geometryColumn) + " AND Intersects(" + geometryColumn + ", ConvexHull(SetSRID(GeomFromText(?), SRID(" + geometryColumn + ")))) = 1";
        }

        public override object[] Parameters { get { return new object[] { base.Parameters[0], _geometry }; } }
    }

    /// <summary>
    /// The storage behind a SpatialDbLayer: one table per layer in one database file.
    /// </summary>
    public interface ISpatialDbLayerProvider
    {
        int SRID { get; }

        void Open(FileInfo file);

        void Close();

        List<KeyValuePair<string, Type>> GetSchema(string layerName);

        int GetSRID(string layerName);

        void Create(string layerName, List<KeyValuePair<string, Type>> schema);

        void Truncate(string layerName);

        ILayer Retrieve(string layerName, IQueryFilter filter);

        int Insert(string layerName, IFeature feature);

        void Update(string layerName, IFeature feature);

        void Delete(string layerName, IFeature feature);
    }

    /// <summary>
    /// A layer stored in a spatial database: Url is the file, Name the table, Schema its
    /// attribute columns.
    /// </summary>
    public class SpatialDbLayer : IDisposable
    {
        private readonly ISpatialDbLayerProvider _provider;
        private List<KeyValuePair<string, Type>> _schema;

        public string Name { get; set; }

        public FileInfo Url { get; set; }

        public SpatialDbLayer(ISpatialDbLayerProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// The attribute columns: as set, or else as the stored table has them.
        /// </summary>
        public List<KeyValuePair<string, Type>> Schema
        {
            get { return _schema ?? (_schema = _provider.GetSchema(Name)); }
            set { _schema = value; }
        }

        /// <summary>
        /// The SRID of the stored geometry column.
        /// </summary>
        public int SRID
        {
            get { return _provider.GetSRID(Name); }
        }

        public void Open()
        {
            _provider.Open(Url);
        }

        public void Create()
        {
            _provider.Create(Name, Schema);
        }

        public void Truncate()
        {
            _provider.Truncate(Name);
        }

        public ILayer Retrieve()
        {
            return _provider.Retrieve(Name, null);
        }

        public ILayer Retrieve(IQueryFilter filter)
        {
            return _provider.Retrieve(Name, filter);
        }

        /// <summary>
        /// Stores the feature and returns its new id.
        /// </summary>
        public int Insert(IFeature feature)
        {
            return _provider.Insert(Name, feature);
        }

        public void Insert(IFeatureCollection features)
        {
            foreach (var feature in features)
            {
                _provider.Insert(Name, feature);
            }
        }

        public void Update(IFeature feature)
        {
            _provider.Update(Name, feature);
        }

        public void Delete(IFeature feature)
        {
            _provider.Delete(Name, feature);
        }

        public void Dispose()
        {
            _provider.Close();
        }
    }
}
