// Stand-in for SharpMap 1.x: feature data (a DataSet/DataTable/DataRow whose rows carry a geometry).
using System;
using System.Data;

namespace SharpMap.Data
{
    /// <summary>A data set holding the feature tables that queries fill.</summary>
    public class FeatureDataSet : DataSet
    {
    }

    /// <summary>A data table whose rows are <see cref="FeatureDataRow"/>s.</summary>
    public class FeatureDataTable : DataTable
    {
        /// <summary>The row at the given index.</summary>
        public FeatureDataRow this[int index]
        {
            get { return (FeatureDataRow)Rows[index]; }
        }

        /// <summary>Creates a new, detached row with this table's columns.</summary>
        public new FeatureDataRow NewRow()
        {
            return (FeatureDataRow)base.NewRow();
        }

        /// <summary>Adds a row created by <see cref="NewRow"/>.</summary>
        public void AddRow(FeatureDataRow row)
        {
            Rows.Add(row);
        }

        /// <summary>An empty table with the same columns.</summary>
        public new FeatureDataTable Clone()
        {
            return (FeatureDataTable)base.Clone();
        }

        protected override DataTable CreateInstance()
        {
            return new FeatureDataTable();
        }

        protected override Type GetRowType()
        {
            return typeof(FeatureDataRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new FeatureDataRow(builder);
        }
    }

    /// <summary>A data row with a geometry.</summary>
    public class FeatureDataRow : DataRow
    {
        /// <summary>Used by <see cref="FeatureDataTable"/>.</summary>
        public FeatureDataRow(DataRowBuilder rb) : base(rb)
        {
        }

        /// <summary>The feature's geometry.</summary>
        public IGeometry Geometry { get; set; }
    }
}
