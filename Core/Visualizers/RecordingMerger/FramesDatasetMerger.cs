/*
 * Merges two frame recordings into a new one: frames.xml from the source (master) and merge
 * (slave) directories is read into FramesDataSet instances, every image row's path is re-pointed
 * at its own recording's directory, and images from slave frames are attached to master frames
 * with the same NMEA value. Merge runs these steps in a fixed order (read, re-path, merge, write)
 * and reports progress through the Progress event. The merge style controls whether a master frame
 * with no slave images takes its location fields from the frame before it. The result goes to the
 * destination directory, together with the optional setup file and the camera window files that
 * setup file names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Core.Models;
using System.IO;
using System.Diagnostics.Eventing;
using Core.Models.Types;
using System.Xml;

namespace Core.Visualizers.RecordingMerger
{
    /// <summary>
    /// Receives a percentage between 0 and 100, raised at fixed steps of Merge.
    /// </summary>
    public delegate void ProgressEventHandler(object sender, double percent);

    public class FramesDatasetMerger
    {
        public enum MergeStyle
        {
            AS_IS = 0,
            USE_PREVIOUS_SLAVE_POSITION_ON_NO_SLAVE_DATA = 1
        }

        public event ProgressEventHandler Progress;

        /// <summary>
        /// Where the merged recording is written; created in WriteDestination if it does not exist.
        /// </summary>
        private DirectoryInfo _destinationDir;
        private DirectoryInfo _sourceDir;
        private DirectoryInfo _mergeDir;
        /// <summary>
        /// Loaded from the source directory; InternalMerge adds rows to it, and it becomes the
        /// output.
        /// </summary>
        private FramesDataSet _master;
        /// <summary>
        /// Loaded from the merge directory; InternalMerge only reads from it.
        /// </summary>
        private FramesDataSet _slave;
        private FileInfo _setup;
        private MergeStyle _style;

        /// <summary>
        /// Position of the current master frame in the Location table, counting frames with and
        /// without an NMEA value. CopyFrameInfo uses it as a position in that table.
        /// </summary>
        private int _masterIdx = 0;


        public FramesDatasetMerger(DirectoryInfo destination, DirectoryInfo source, DirectoryInfo merge, MergeStyle style)
        {
            _destinationDir = destination;
            _sourceDir = source;
            _mergeDir = merge;
            _style = style;
        }

        public FramesDatasetMerger(DirectoryInfo destination, DirectoryInfo source, DirectoryInfo merge, MergeStyle style, FileInfo setup)
            : this(destination, source, merge, style)
        {
            _setup = setup;
        }

        /// <summary>
        /// Re-pathing must come before InternalMerge, so that image rows copied from the slave keep
        /// the merge directory as their path while the master's own images point at the source
        /// directory.
        /// </summary>
        public void Merge()
        {
            Notify(0);
            //Read Frames
            ReadFrames();

            Notify(10);
            // update path
            UpdatePath(_master, _sourceDir.FullName);
            Notify(20);
            UpdatePath(_slave, _mergeDir.FullName);
            Notify(30);

            //Meat
            InternalMerge();

            Notify(70);

            //Write
            WriteDestination();

            Notify(100);
        }

        /// <summary>
        /// Only values above 0 and at most 100 reach subscribers, so the initial Notify(0) is never
        /// raised.
        /// </summary>
        private void Notify(double perc)
        {
            if (perc > 0 && perc <= 100)
                if (Progress != null)
                    Progress(this, perc);
        }
 
        private void InternalMerge()
        {
            // Frames with a null NMEA are neither matched nor passed to UpdateLocation, but they
            // still advance _masterIdx so that it stays a row position.
            foreach (FramesDataSet.LocationRow frame in _master.Location)
            {
                //Get based on NMEA
                FramesDataSet.LocationRow mFrame;
                if (!frame.IsNMEANull())
                {
                    // Takes only the first slave frame with an equal NMEA; any later slave frames
                    // with the same value are ignored.
                    mFrame = _slave.Location.Where (x => !x.IsNMEANull() && x.NMEA == frame.NMEA).FirstOrDefault ();
                    //is any updated
                    bool hasUpdate = false;
                    //found in slave
                    if (mFrame != null)
                    {
                        //Get Slave image
                        foreach (FramesDataSet.ImageRow mImage in 
                            _slave.Image.Where(x=>x.Location == mFrame.GUID).ToList())
                        {
                            //Add image at master
                            _master.Image.AddImageRow(
                                Guid.NewGuid (),frame, mImage.Path, mImage.File, mImage.Offset);
                            // Set only when at least one image was attached, so a slave frame
                            // found with no images counts as no slave data.
                            hasUpdate = true;
                        }
                    }
                    //update Location
                    UpdateLocation(frame, mFrame,hasUpdate);
                }
                // update Master Index
                _masterIdx++;
            }
           
        }

        private void UpdateLocation(FramesDataSet.LocationRow master_frame, FramesDataSet.LocationRow slave_frame,bool hasUpdate)
        {
           // AS_IS has no case and leaves the master location unchanged.
           switch(_style)
            {
                case MergeStyle.USE_PREVIOUS_SLAVE_POSITION_ON_NO_SLAVE_DATA:
                    // The first frame of the table has no predecessor and is skipped.
                    if (!hasUpdate && _masterIdx >0)
                    {
                        // The previous row may already hold values copied from the row before it,
                        // so a run of frames without slave data all take the last real values. For
                        // example, if frames 2 and 3 have none, frame 2 copies from frame 1 and
                        // frame 3 then copies those same values from frame 2.
                        CopyFrameInfo(_masterIdx - 1, _masterIdx, _master);
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies only the fields that are non-null in the source, so the destination keeps its own
        /// value where the source has none. NMEA and Stamp are copied as well.
        /// </summary>
        private void CopyFrameInfo(int source, int destination, FramesDataSet dataset)
        {
            FramesDataSet.LocationRow s = dataset.Location.ElementAt(source);
            FramesDataSet.LocationRow d = dataset.Location.ElementAt(destination);
            if (!s.IsAltitudeNull())
                d.Altitude = s.Altitude;
            if (!s.IsAzimuthNull())
                d.Azimuth = s.Azimuth;
            if (!s.IsHeadingNull())
                d.Heading = s.Heading;
            if (!s.IsLattitudeNull())
                d.Lattitude = s.Lattitude;
            if (!s.IsLongtitudeNull())
                d.Longtitude = s.Longtitude;
            if (!s.IsNMEANull())
                d.NMEA = s.NMEA;
            if (!s.IsPitchNull())
                d.Pitch = s.Pitch;
            if (!s.IsQwNull())
                d.Qw = s.Qw;
            if (!s.IsQxNull())
                d.Qx = s.Qx;
            if (!s.IsQyNull())
                d.Qy = s.Qy;
            if (!s.IsQzNull())
                d.Qz = s.Qz;
            if (!s.IsRollNull())
                d.Roll = s.Roll;
            if (!s.IsStampNull())
                d.Stamp = s.Stamp;
            
        }

        /// <summary>
        /// The merged.dat and merged.idx files are created only if absent, and no data is written
        /// to them here.
        /// </summary>
        private void WriteDestination()
        {// Write frames.xml
            if (!_destinationDir.Exists)
                _destinationDir.Create();
            _master.WriteXml(Path.Combine(_destinationDir.FullName, "frames.xml"));

            // create other files.merged.dat,merged.idx
            FileInfo idx = new FileInfo(Path.Combine(_destinationDir.FullName, "merged.idx"));
            FileInfo dat = new FileInfo(Path.Combine(_destinationDir.FullName, "merged.dat"));
            if (!dat.Exists)
                dat.Create();
            if (!idx.Exists)
                idx.Create();

            // copy setup file if present
            if (_setup != null && _setup.Exists)
            {
                // Overwrites any existing setup.hsf.
                _setup.CopyTo(Path.Combine(_destinationDir.FullName, "setup.hsf"), true);
                // Any exception from parsing the setup or copying camera files is caught and
                // ignored, so the merge still counts as finished.
                try
                {
                    // Copy any radar sources
                    CameraServerConfiguration cfg = CameraServerConfiguration.CreateFromFile(_setup.FullName);
                    foreach (CameraServer server in cfg.CameraServers)
                    {
                        foreach (CameraWindow cw in server.CameraWindowConfiguration.CameraWindows)
                        {
                            if (cw.URL != null)
                            {
                                // Each camera window URL is resolved relative to the setup file's
                                // directory and copied under its file name alone.
                                FileInfo u = new FileInfo(Path.Combine(_setup.Directory.ToString(), cw.URL));
                                if (u.Exists)
                                {
                                    u.CopyTo(Path.Combine(_destinationDir.ToString(), u.Name));
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

        }

        private void UpdatePath(FramesDataSet set, string path)
        {
            // For example, C:\rec\a becomes C:/rec/a/; every image row in the set then gets this
            // same path.
            path = path.Replace('\\','/') + '/';
            foreach (FramesDataSet.ImageRow ir in set.Image)
            {
                ir.Path = path;
            }
        }

        private void ReadFrames()
        {
            // DTD processing is prohibited and no XmlResolver is set, so the readers fetch no
            // external resources.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

            //Read Source(master)
            _master = new FramesDataSet();
            _master.RemotingFormat = SerializationFormat.Binary;
            using (XmlReader reader = XmlReader.Create(Path.Combine(_sourceDir.FullName, "frames.xml"), settings))
                _master.ReadXml(reader);

            // Read merge
            _slave = new FramesDataSet();
            _slave.RemotingFormat = SerializationFormat.Binary;
            using (XmlReader reader = XmlReader.Create(Path.Combine(_mergeDir.FullName, "frames.xml"), settings))
                _slave.ReadXml(reader);

        }
    }
}
