/*
 * Appends one line of location data to an export.log file for each GUID it receives. Init accepts
 * a packet typed "GUID", keeps its value and marks the operator ready. Work looks that GUID up in
 * the location table given through Set and writes the matching row with the current time. The
 * table and the target folder must both be set through Set before Work runs, because Work uses
 * them without checks. Result returns null.
 */
namespace WorkFlow.Operators.IO
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using static Core.Models.FramesDataSet;

    using DataStructures;

    using WorkFlow.Interfaces;

    using log4net;

    using WorkFlow.Operators.BaseOperators;
    using WorkFlow.Operators.Interfaces;

    #endregion

    public class SaveGuidToLatLon : BaseOperator, IHasFramesDataSetLocationDataTable, IHasDictionary, IOperatorModifiable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SaveGuidToLatLon));

        private LocationDataTable _locationTable;

        private DirectoryInfo _path;

        private Guid _guid;

        public override void Init(IPacket p)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Init");
            }

            if (p == null)
            {
                return;
            }

            if (!"GUID".Equals(p.DataType()))
            {
                return;
            }

            // The GUID packet is not added to PacketList; only this field holds it, so a later
            // GUID replaces an earlier one.
            this._guid = (Guid)p.Data();

            this.Ready();
        }

        public override void Work()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Work");
            }

            // DataTable.Select filters the GUID column on the Guid's default hyphenated text. Only
            // the first match is used, and no match ends Work without writing anything.
            var loc = this._locationTable.Select("GUID = '" + this._guid + "'").FirstOrDefault() as LocationRow;
            if (loc == null)
            {
                return;
            }

            // The header row is written only when the file does not yet exist, so an existing log
            // keeps its single header at the top.
            if (!File.Exists(Path.Combine(this._path.FullName, "export.log")))
            {
                using (StreamWriter sw = File.AppendText(Path.Combine(this._path.FullName, "export.log")))
                {
                    sw.WriteLine(
                        "{0} {1} {2} {3} {4} {5} {6} {7}",
                        "lat",
                        "lon",
                        "stamp",
                        "roll",
                        "pitch",
                        "azimuth",
                        "guid",
                        "exportdate");
                    sw.Close();
                }
            }

            using (StreamWriter sw = File.AppendText(Path.Combine(this._path.FullName, "export.log")))
            {
                // Fields are separated by single spaces in header order. The export date is
                // formatted with the current culture, and its text can itself contain spaces.
                sw.WriteLine(
                    "{0} {1} {2} {3} {4} {5} {6} {7}",
                    loc.Lattitude,
                    loc.Longtitude,
                    loc.Stamp,
                    loc.Roll,
                    loc.Pitch,
                    loc.Azimuth,
                    loc.GUID.ToString(),
                    DateTime.Now);
                sw.Close();
                if (log.IsInfoEnabled)
                {
                    log.Info("Added to log:" + loc.GUID.ToString());
                }
            }
        }

        public void Set<T>(T o)
        {
            if (typeof(T) == typeof(LocationDataTable))
            {
                this._locationTable = o as LocationDataTable;
                return;
            }

            // Dispatch compares typeof(T) exactly, so the dictionary must be passed with T as
            // IDictionary<string, string>, not as a concrete dictionary type.
            if (typeof(T) == typeof(IDictionary<string, string>))
            {
                this.Config(o as IDictionary<string, string>);
            }
        }

        public void Config(IDictionary<string, string> config)
        {
            foreach (var value in config)
            {
                // Keys are compared in lower case, so "TargetPath" also sets the folder. Unknown
                // keys are ignored, and a repeated key keeps its last value.
                switch (value.Key.ToLower())
                {
                    case "targetpath":
                        this._path = new DirectoryInfo(value.Value);
                        break;
                }
            }
        }

        public override IPacket Result()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Result");
            }

            return null;
        }
    }
}
