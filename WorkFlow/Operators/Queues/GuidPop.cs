using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using log4net;
using Core.Utils.Types;
using Core.Models;
using Core.Utils.Gis;
using NetTopologySuite.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;

using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;

namespace WorkFlow.Operators.Queues
{
    /// <summary>
    /// Object receive a list of guid values representing frames and generates and ordered list of <see cref="Pair"/> guid, timestamp
    /// representing a subset of frames scaled by distance between each frame's GPS data, there exists a good estimate that frames
    /// with the same GPS data will have their timestamps very close.
    /// </summary>
    public class GuidPop : BaseOperator, IHasFramesDataSetLocationDataTable, IHasVoidCallback, IHasDictionary, WorkFlow.Interfaces.IOperatorModifiable
    {
        #region members
        //logger
        private new static readonly ILog log = LogManager.GetLogger(typeof(GuidPop));

        /// <summary>
        /// Each entry pairs a kept frame GUID with its timestamp, in table row order; Result
        /// consumes entries from the front.
        /// </summary>
        private List<Pair<Guid, DateTime>> _GPSPoints = new List<Pair<Guid, DateTime>>(); //only relevant frames accourding to GPS
        /// <summary>
        /// Holds the same GUIDs as _GPSPoints but is never cleared, so repeated Initialize calls
        /// keep adding to it and ExportShapeFile uses all of them.
        /// </summary>
        private List<Guid> _usedGuids = new List<Guid>(); //only relevant frames accourding to GPS
        private FramesDataSet.LocationDataTable _locationTable;
        /// <summary>
        /// The distance is measured from the last kept frame, not the previous row, so a slow drift
        /// is kept once it adds up to this value.
        /// </summary>
        private double _minDistance = 5; //mininmal distance between two gps points for to be considered different
        private DirectoryInfo _path;

        private Func<Boolean> caller;

        private delegate void callback();
        #endregion

        /// <summary>
        /// Base ctor.
        /// </summary>
        public GuidPop()
        {
            if (log.IsInfoEnabled) log.Info("Export distance:" + _minDistance);
        }

        #region operators implemntation
        /// <summary>
        /// Init operator.
        /// </summary>
        /// <param name="p"></param>
        public override void Init(WorkFlow.Interfaces.IPacket p)
        {
            if (log.IsInfoEnabled) log.Info("Init");
            // Once a list exists the operator is ready at once; otherwise the caller callback runs
            // so that the location table can be supplied.
            if (_GPSPoints.Count > 0)
            {
                Ready();
                return;
            }
            if (caller != null) caller();
        }
     
        /// <summary>
        /// Start operator to work.
        /// </summary>
        public override void Work()
        {
            if (log.IsInfoEnabled) log.Info("Work");
        }

        /// <summary>
        /// Retrieve operator results
        /// </summary>
        /// <returns></returns>
        public override WorkFlow.Interfaces.IPacket Result()
        {
            if (log.IsInfoEnabled) log.Info("Result");
            // First() throws on an empty list, so Result is only valid while Init has found
            // entries.
            Guid r = _GPSPoints.First().first;
            _GPSPoints.RemoveAt(0);
            return new DataStructures.Packet(r, DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "GUID");

        }

        #endregion

        #region Interfaces implementation
        /// <summary>
        /// Set template to allow various sets to be typed safe.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        public void Set<T>(T o)
        {
            if (log.IsDebugEnabled) log.Debug("Set<T>");
            // Setting the location table rebuilds the list and writes the shapefile at once, so
            // targetpath has to be configured before the table is set.
            if (typeof(T) == typeof(FramesDataSet.LocationDataTable))
            {
                _locationTable = o as FramesDataSet.LocationDataTable;
                Initialize(); //throw away frames which are close to gps positions according to _minDistance
                ExportShapeFile();
            }
            if (typeof(Func<Boolean>) == typeof(T))
            {
                caller = o as Func<Boolean>;
            }
            if (typeof(T) == typeof(IDictionary<string, string>))
            {
                Config(o as IDictionary<string, string>);
            }
        }//Set
        #endregion

        #region internal functions
        /// <summary>
        /// populate _GPSPOints container which contains the timestamps
        /// to be retrieved.
        /// </summary>
        public void Initialize()
        {
            if (log.IsDebugEnabled) log.Debug("Initialize");
            FramesDataSet.LocationRow current = null;
            // Only _GPSPoints is cleared here; _usedGuids keeps GUIDs from earlier runs.
            _GPSPoints.Clear();

            //loop and filter out data which aren't "different enough"
            foreach (FramesDataSet.LocationRow row in _locationTable.Rows)
            {
                //filter by distance
                if (current == null)
                {
                    Pair<Guid, DateTime> p = new Pair<Guid, DateTime>();
                    p.first = row.GUID;
                    p.second = row.Stamp;
                    _GPSPoints.Add(p);
                    _usedGuids.Add(row.GUID);
                    current = row;
                }
                else
                {
                    double distance = Calculations.GetDistance(current.Lattitude, current.Longtitude, row.Lattitude, row.Longtitude);
                    // The reference moves only when a row is kept. For example, rows at 0, 3, 6
                    // and 9 units along a line with a minimum of 5 keep 0 and 6.
                    if (distance >= _minDistance)
                    {
                        current = row;
                        Pair<Guid, DateTime> p = new Pair<Guid, DateTime>();
                        p.first = row.GUID;
                        p.second = row.Stamp;
                        _usedGuids.Add(row.GUID);
                        _GPSPoints.Add(p);
                    }
                }
            }//foreach
            if (log.IsInfoEnabled) log.Info("Finished, created a list of " + _GPSPoints.Count + " entries");
        }
      
        /// <summary>
        /// Generate shape file on each significant change in location data.
        /// </summary>
        public void ExportShapeFile()
        {
            if (log.IsDebugEnabled) log.Debug("ExportShapeFile");

            // The exported rows come from _usedGuids, so Initialize has to run first or nothing is
            // written.
            if (_locationTable == null) return;

            List<FramesDataSet.LocationRow> rows = _locationTable.Where(r =>
                    _usedGuids.Contains(r.GUID)
                ).ToList();

            List<NetTopologySuite.Features.Feature> features = new List<NetTopologySuite.Features.Feature>();
            foreach (FramesDataSet.LocationRow row in rows)
            {
                //attributes
                AttributesTable table = new AttributesTable();
                foreach (DataColumn c in _locationTable.Columns)
                {
                    
                    Object o = row[c];
                    //insert strng columns casting issues
                    if (o.GetType() == typeof(DateTime))
                    {
                        DateTime d = (DateTime)o;
                        o = d.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (o.GetType() == typeof(Byte) || o.GetType() == typeof(Guid))
                    {
                        o = o.ToString();
                    }
                    
                    //fix shp file attribute constraing
                    string columnName = c.ColumnName;
                    // Long column names are cut to the 10 characters a dBASE field name holds; two
                    // columns sharing the same first 10 characters would then collide in AddAttribute.
                    if (columnName.Length > 10) columnName = columnName.Substring(0, 10);
                    table.AddAttribute(columnName, o);
                }

                string guid_filename = row.GUID + ".jpg";
                table.AddAttribute("filename", guid_filename);

                //geometry
                double lon = Convert.ToDouble(row.Longtitude);
                double lat = Convert.ToDouble(row.Lattitude);
                double alt = Convert.ToDouble(row.Altitude);
                // Point takes longitude first (x) and then latitude (y), with altitude as z.
                Point geometry = new Point(lon,lat, alt);
                // 4326 is the SRID code for WGS84 longitude/latitude.
                geometry.SRID = 4326;

                NetTopologySuite.Features.Feature f = new
                    NetTopologySuite.Features.Feature(geometry, table);

                features.Add(f);
            }//foreach

            // When no rows match, nothing is written and _path is never touched.
            if (features.Count == 0) return;

            //save data
            // The dbase columns are taken from the first feature's attributes, so every feature
            // needs the same attribute set, which the shared column loop produces.
            Shapefile.WriteAllFeatures(features, Path.Combine(_path.FullName, "export"));
        }

        /// <summary>
        /// Config object using list of &lt;string, string&gt; converted
        /// to pory or text like values.
        /// </summary> 
        /// <param name="config"></param>
        public void Config(IDictionary<String, String> config)
        {
            if (log.IsDebugEnabled) log.Debug("Config");
            foreach (KeyValuePair<string, string> pair in config)
            {
                // Keys are matched without regard to case; unknown keys are ignored.
                String key = pair.Key.ToLower();
                switch (key)
                {
                    case "targetpath":
                        _path = new DirectoryInfo(pair.Value);
                        break;
                }
            }
        }//Config
        #endregion
    }//GuidPop
}
