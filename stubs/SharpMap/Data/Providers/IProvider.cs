// Stand-in for SharpMap 1.x: the data provider interface and the in-memory feature provider.
using System;
using System.Collections.ObjectModel;

namespace SharpMap.Data.Providers
{
    /// <summary>A source of features that layers query.</summary>
    public interface IProvider : IDisposable
    {
        /// <summary>Identifies the connection the provider reads from.</summary>
        string ConnectionID { get; }

        /// <summary>Whether the provider is open.</summary>
        bool IsOpen { get; }

        /// <summary>Spatial reference id of the data.</summary>
        int SRID { get; set; }

        /// <summary>Geometries whose envelope meets the box.</summary>
        Collection<IGeometry> GetGeometriesInView(Envelope bbox);

        /// <summary>Ids of the features whose envelope meets the box.</summary>
        Collection<uint> GetObjectIDsInView(Envelope bbox);

        /// <summary>The geometry of one feature.</summary>
        IGeometry GetGeometryByID(uint oid);

        /// <summary>Adds a table of the features that intersect the geometry.</summary>
        void ExecuteIntersectionQuery(IGeometry geom, FeatureDataSet ds);

        /// <summary>Adds a table of the features whose envelope meets the box.</summary>
        void ExecuteIntersectionQuery(Envelope box, FeatureDataSet ds);

        /// <summary>Number of features.</summary>
        int GetFeatureCount();

        /// <summary>One feature by id.</summary>
        FeatureDataRow GetFeature(uint rowId);

        /// <summary>Extent of all features.</summary>
        Envelope GetExtents();

        /// <summary>Opens the source.</summary>
        void Open();

        /// <summary>Closes the source.</summary>
        void Close();
    }

    /// <summary>
    /// Serves the rows of a <see cref="FeatureDataTable"/>; a row's id is its index in the table.
    /// </summary>
    public class GeometryFeatureProvider : IProvider
    {
        /// <summary>Serves the given table (kept by reference, so later changes show).</summary>
        public GeometryFeatureProvider(FeatureDataTable features)
        {
            Features = features;
            SRID = -1;
        }

        /// <summary>The served table.</summary>
        public FeatureDataTable Features { get; private set; }

        public string ConnectionID
        {
            get { return string.Empty; }
        }

        public bool IsOpen { get; private set; }

        public int SRID { get; set; }

        public Collection<IGeometry> GetGeometriesInView(Envelope bbox)
        {
            var result = new Collection<IGeometry>();
            foreach (FeatureDataRow row in Features.Rows)
            {
                if (Meets(row, bbox))
                {
                    result.Add(row.Geometry);
                }
            }
            return result;
        }

        public Collection<uint> GetObjectIDsInView(Envelope bbox)
        {
            var result = new Collection<uint>();
            for (var i = 0; i < Features.Rows.Count; i++)
            {
                if (Meets(Features[i], bbox))
                {
                    result.Add((uint)i);
                }
            }
            return result;
        }

        public IGeometry GetGeometryByID(uint oid)
        {
            return GetFeature(oid).Geometry;
        }

        public void ExecuteIntersectionQuery(IGeometry geom, FeatureDataSet ds)
        {
            Query(ds, row => row.Geometry != null && geom.Intersects(row.Geometry));
        }

        public void ExecuteIntersectionQuery(Envelope box, FeatureDataSet ds)
        {
            Query(ds, row => Meets(row, box));
        }

        public int GetFeatureCount()
        {
            return Features.Rows.Count;
        }

        public FeatureDataRow GetFeature(uint rowId)
        {
            return Features[(int)rowId];
        }

        public Envelope GetExtents()
        {
            var box = new Envelope();
            foreach (FeatureDataRow row in Features.Rows)
            {
                if (row.Geometry != null)
                {
                    box.ExpandToInclude(row.Geometry.EnvelopeInternal);
                }
            }
            return box;
        }

        public void Open()
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        public void Dispose()
        {
            IsOpen = false;
        }

        private static bool Meets(FeatureDataRow row, Envelope box)
        {
            return row.RowState != System.Data.DataRowState.Deleted && row.Geometry != null
                && box.Intersects(row.Geometry.EnvelopeInternal);
        }

        /// <summary>Adds a copy of the table holding copies of the matching rows.</summary>
        private void Query(FeatureDataSet ds, Func<FeatureDataRow, bool> match)
        {
            var table = Features.Clone();
            foreach (FeatureDataRow row in Features.Rows)
            {
                if (row.RowState != System.Data.DataRowState.Deleted && match(row))
                {
                    var copy = table.NewRow();
                    copy.ItemArray = row.ItemArray;
                    copy.Geometry = row.Geometry;
                    table.AddRow(copy);
                }
            }
            ds.Tables.Add(table);
        }
    }
}
