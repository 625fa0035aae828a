/*
 * Feeds stored feature matches for a range of frames into a ConnectorWrapper and runs its bundler
 * to estimate camera poses. EstimateCameras walks the frames from the From value to the To value,
 * both included, and loads each frame's matches through GetMatches. Each feature id is sent once
 * through InsertFeature when it first appears, and then each match is added. After the last frame,
 * BeginCalculation runs StartBundler and, when StoreCameraPositions is true, StoreCameraPosition
 * writes one row per frame in a single transaction. PersistenceProvider must be a
 * SQLitePersistenceProvider, and SetCamProperties, MatchLength, From and To must all be set before
 * estimating.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Queries;
using Telviren.DataHandling.ORM.BasicTypes;
using System.Diagnostics;

using Telviren.Vision.SFM.SparseReconstruction;
using Telviren.Vision.SFM;
using Telviren.DataHandling.SQLite;
using Core.Utils.Types;
using System.Threading;

using System.IO;

namespace Telviren.Vision.FeatureMatching
{
    /// <summary>
    /// Image size and focal length given to the connector for every frame, plus the camera id
    /// written into the stored camera positions.
    /// </summary>
    public class CameraProperties
    {
                public UInt32 Width;
                public UInt32 Height;
                /// <summary>
                /// Narrowed to float when passed on, always with a weight of 1.
                /// </summary>
                public double FocalLength;
                /// <summary>
                /// Copied into CamId of every stored camera position.
                /// </summary>
                public int id;
    }
    public class DBMatchChain
    {
        /// <summary>
        /// Rows for the frame now being processed; GetMatches clears and refills it for each frame.
        /// </summary>
        List<PersistableFeatureMatch> _matches;
        /// <summary>
        /// Result of the last GetFeature read.
        /// </summary>
        PersistableSurfFeature _feature;
        /// <summary>
        /// Feature ids already sent to the connector, so each id is added once per run even when
        /// several frames match it.
        /// </summary>
        HashSet<int> _scEmbeddedFeatures;
        /// <summary>
        /// Frame ids whose width, height and focal length are already set on the connector.
        /// </summary>
        HashSet<long> _imageAdded;

        LinkedList<HashSet<int>> _featureIds;

        ConnectorWrapper _connection;

        public IPersistenceProvider PersistenceProvider { get; set; }

        CameraProperties _cameraProperties;

        /// <summary>
        /// Receives each frame id after that frame's matches are added, on the thread running
        /// EstimateCameras.
        /// </summary>
        public Action<int> FrameDone;

        SFMDataSet _sfmDataSet;
        public DBMatchChain()
        {
            _connection = new ConnectorWrapper();
            _featureIds = new LinkedList<HashSet<int>>(); 
            _scEmbeddedFeatures = new HashSet<int>();
            _matches = new List<PersistableFeatureMatch>();
            _imageAdded = new HashSet<long>();
            StoreCameraPositions = true;
        }

        public bool StoreCameraPositions { get; set; }
        /// <summary>
        /// Returns null until a StartBundler call has succeeded.
        /// </summary>
        public SFMDataSet CameraPositions()
        {
            return _sfmDataSet;
        }

        
                /// <summary>
                /// Kept after the run, so a later direct call to the parameterless EstimateCameras
                /// invokes it again.
                /// </summary>
                Action<DBMatchChain> _callback;
        /// <summary>
        /// Returns at once; the estimation and the callback run on a thread-pool thread.
        /// </summary>
        public void EstimateCameras(Action<DBMatchChain> callback)
        {
            _callback = callback;
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
                {
                    EstimateCameras();
                });
        }

        /// <summary>
        /// Verbatim string, so the doubled backslashes stay in the path.
        /// </summary>
        readonly string BASEDIR = @"C:\\tempsfm\\";

        public void EstimateCameras()
        {
            SQLitePersistenceProvider provider = PersistenceProvider as SQLitePersistenceProvider;

            int frameId = _fromFrame;
            int stopFrame = _toFrame + 1;

            // One working folder per range, named from the first frame and the stop frame; From 10
            // and To 12 give "10-13".
            DirectoryInfo info = new DirectoryInfo(Path.Combine(BASEDIR, frameId + "-" + stopFrame));

            if(!info.Exists)
            {
                info.Create();
            }

            _connection.setWorkingDir(info.FullName + @"\");
            
            while (frameId < stopFrame)
            {
                // The gap limit is one more than the stored match length; a match length of 3
                // passes 4, so matches up to 3 frames apart count toward the threshold.
                string query = GetQueryMatches(frameId, _matchLength + 1);
                provider.ExecuteReader(query, GetMatches);

                foreach (PersistableFeatureMatch match in _matches)
                {                    
                    // Ids are narrowed to int here and to uint for the connector, so they must fit
                    // in 32 bits to stay distinct.
                    if(!_scEmbeddedFeatures.Contains((int)match.FirstKey))
                    {
                        _scEmbeddedFeatures.Add((int)match.FirstKey);
                        InsertFeature((int)match.FirstKey);
                    }

                    if(!_scEmbeddedFeatures.Contains((int)match.SecondKey))
                    {
                        _scEmbeddedFeatures.Add((int)match.SecondKey);
                        InsertFeature((int)match.SecondKey);
                    }

                    _connection.AddMatch(
                        (uint)match.FirstFrameId,
                        (uint)match.SecondFrameId,
                        (ulong)(uint)match.FirstKey,
                        (ulong)(uint)match.SecondKey);
                }

                if(FrameDone != null)
                    FrameDone(frameId);

                frameId++;
                // frameId is already incremented, so the first frame of the range 10 to 12 prints
                // "11/13".
                Console.WriteLine("Processing frame Features {0}/{1}, with {2} matches", frameId, stopFrame, _matches.Count);
            }
            // Runs once after all frames. Its exceptions are only printed, so the callback still
            // runs, and CameraPositions stays null if StartBundler threw.
            BeginCalculation();

            if(_callback != null)
                _callback(this);
        }

        /// <summary>
        /// The raw query through GetFeature throws unless exactly one row has this id; the feature
        /// passed on is the first one returned by the criteria query.
        /// </summary>
        void InsertFeature(int id)
        {
            SQLitePersistenceProvider provider = PersistenceProvider as SQLitePersistenceProvider;

            string query = GetQueryFeature(id);

            provider.ExecuteReader(query, GetFeature);

            PersistableSurfFeature feature = _feature;

            ICriteria<PersistableSurfFeature> criteria = PersistenceProvider.CreateCriteria<PersistableSurfFeature>();
            criteria.Add(Restrictions<PersistableSurfFeature>.Eq(x => x.Id, id));
            feature = criteria.List().First();

            // The first feature seen from a frame sets that frame's size and focal length;
            // _cameraProperties must be set by then or this throws NullReferenceException.
            if (!_imageAdded.Contains(feature.FrameId))
            {
                _imageAdded.Add(feature.FrameId);
                _connection.SetWidthAndHeight((uint)feature.FrameId, _cameraProperties.Width, _cameraProperties.Height);
                _connection.SetFocalLengthAndWeight((float)_cameraProperties.FocalLength, 1);
            }
            // Colour channels are narrowed to byte and the frame and feature ids to uint.
            _connection.AddFeature((uint)feature.FrameId, (uint)feature.Id, feature.X, feature.Y, (byte)feature.Red, (byte)feature.Green, (byte)feature.Blue);

        }

        public void SetCamProperties(CameraProperties p)
        {
            _cameraProperties = p;
        }

        /// <summary>
        /// Any exception from the bundler or from storing positions is written to the console and
        /// swallowed.
        /// </summary>
        void BeginCalculation()
        {
            try
            {
                _sfmDataSet = _connection.StartBundler();

                if (StoreCameraPositions)
                {
                    StoreCameraPosition();
                }
            }
            catch (Exception w)
            {
                Console.WriteLine("DBMatchChain :: " + w);
            }
        }

        void StoreCameraPosition()
        {
            // Frame ids are assigned by position: with From 10 and To 12, cameras 0, 1 and 2 get
            // frames 10, 11 and 12. The camera list must hold at least To minus From plus one
            // entries in frame order, or indexing throws and the transaction is never committed.
            List<PersistableCameraPosition> cameraPositions = _sfmDataSet.viewpoints.cameras.Select(
                x => new PersistableCameraPosition()
                    {
                        Pose = x.pose,
                        Position = x.position,
                    }).Cast<PersistableCameraPosition>().ToList();
            PersistenceProvider.PrepareForType<PersistableCameraPosition>();
            ITransaction transaction = PersistenceProvider.BeginTransaction();
            int startframe = _fromFrame;
            int endFrame = _toFrame+1;
            int i = 0;
            while (startframe < endFrame)
            {
                cameraPositions[i].FrameId = startframe;
                cameraPositions[i].CamId = _cameraProperties.id;
                PersistenceProvider.Insert(cameraPositions[i]);                
                startframe++; i++;
            }
            transaction.Commit();
        }

        /// <summary>
        /// Opens the base folder, not the folder of the current range.
        /// </summary>
        public void OpenWorkDir()
        {
            Process.Start(BASEDIR);
        }

        /// <summary>
        /// Reads columns by position, so GetQueryFeature must keep its column order; Descriptor (4)
        /// and Size (9) are skipped. Each cast unboxes the exact stored type, long for integers and
        /// double for reals, and any other type throws InvalidCastException.
        /// </summary>
        void GetFeature(IDataReader reader)
        {
            _feature = new PersistableSurfFeature();
            int i = 0;
            while(reader.Read()) {
                _feature.FrameId = (long)reader[0];
                _feature.CamId = (long)reader[1];
                _feature.X = (float)(double)reader[2];
                _feature.Y = (float)(double)reader[3];
                _feature.Angle = (float)(double)reader[5];
                _feature.ClassId = (Int32)(long)reader[6];
                _feature.Response = (float)(long)reader[7];
                _feature.Octave = (Int32)(double)reader[8];
                _feature.Red = (int)(long)reader[10];
                _feature.Green = (int)(long)reader[11];
                _feature.Blue = (int)(long)reader[12];
                _feature.Id = (long)reader[13];
                i += 1;
            }
            if(i != 1)
            {
                throw new Exception("should be one");
            }
        }

        /// <summary>
        /// Column positions follow the select list of GetQueryMatches.
        /// </summary>
        void GetMatches(IDataReader reader)
        {
            _matches.Clear();
            while (reader.Read())
            {
                PersistableFeatureMatch match = new PersistableFeatureMatch();
                match.FirstKey = (long)reader[0];
                match.FirstCamId = (long)reader[1];
                match.FirstFrameId = (long)reader[2];
                match.SecondKey = (long)reader[3];
                match.SecondCamId = (long)reader[4];
                match.SecondFrameId = (long)reader[5];
                match.Distance = (double)reader[6];
                match.Id = (long)reader[7];
                _matches.Add(match);
            }
        }

        /// <summary>
        /// Returns every match whose FirstKey occurs more than three times among matches starting
        /// at frameId whose frame gap is below MatchLength. Rows without a count are dropped
        /// because a null count never passes the filter.
        /// </summary>
        private string GetQueryMatches(int frameId, int MatchLength)
        {
            return "select tmp1.FirstKey, tmp1.FirstCamId, tmp1.FirstFrameId, SecondKey, SecondCamId, SecondFrameId, Distance, Id " +
                   "from PersistableFeatureMatch  tmp1 " +
                   "left join (SELECT Count(FirstKey) as FirstKeyCount, FirstKey " +
                   "FROM PersistableFeatureMatch WHERE (SecondFrameId - FirstFrameId < " + MatchLength + ") " +
                   " and FirstFrameId = " + frameId + " group by FirstKey order by FirstKey) tmp2 on tmp1.FirstKey == tmp2.FirstKey where FirstKeyCount > 3 order by tmp1.FirstKey";
        }

        /// <summary>
        /// The id is concatenated straight into the SQL text.
        /// </summary>
        private string GetQueryFeature(int id)
        {
            return "SELECT FrameId, CamId, X, Y, Descriptor, Angle, ClassId, Octave, Response, Size, Red, Green, Blue, Id " +
                   "FROM PersistableSurfFeature where id = " + id;
        }

        int _matchLength;
        /// <summary>
        /// Stored unchecked; EstimateCameras adds one before putting it in the query.
        /// </summary>
        public void MatchLength(int NrOfFrameComparisons)
        {
            _matchLength = NrOfFrameComparisons;
        }

        int _fromFrame;
        /// <summary>
        /// First frame of the range, included.
        /// </summary>
        public void From(int frame)
        {
            _fromFrame = frame;
        }

        int _toFrame;
        /// <summary>
        /// Last frame of the range, included.
        /// </summary>
        public void To(int frame)
        {
            _toFrame = frame;
        }

        public int From()
        {
            return _fromFrame;
        }

        public int To()
        {
            return _toFrame;
        }
    }
}
