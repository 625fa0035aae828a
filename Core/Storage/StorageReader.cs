/*
 * Plays a recording frame by frame on a background thread, pushing each frame's camera images,
 * Ladybug images, GPS info and pose to Parent. StartPlayer starts RecordPlayer, which loads a
 * frames data set of Location and Image rows under changeRecordingLock, then loops: it waits while
 * paused, retrieves the frame at _frameIndex and moves the index by _frames2Skip + 1 in the play
 * direction. Pause, resume and GotoFrame run on the caller's thread and talk to that loop only
 * through shared fields such as IsPlaying, _showNextImage, _QuitPlayer and _frameIndex.
 * AddRecording merges another recording's tables into the live ones under the same lock, rewriting
 * image paths against a common parent folder. CreateFramesDatabase writes the loaded tables to a
 * SQLite file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Models;
using Core.Utils;
using Core.Utils.Types;
using OpenTK;
using Telviren.SDK.Math.Geometries;
using Core.Utils.ZenneVik;

namespace Core.Storage
{
    /// <summary>
    /// Owns one FileReader for its whole life; Dispose is empty here, so ending the player thread
    /// is left to StopPlayer.
    /// </summary>
    public class StorageReader : IDisposable
    {
        /// <summary>
        /// True plays forward and false plays backward; the loop reads it in UpdateListIndex and
        /// UpdateListInLiveView.
        /// </summary>
        private bool _normalPlay = true;
        /// <summary>
        /// Marks that the recording may still be growing: UpdateListInLiveView re-reads the index
        /// only while it is set and clears it when a reload ends on the old index. StartPlayer also
        /// polls it to learn that the thread has taken the lock.
        /// </summary>
        private bool _mayBeRecording = true;

        public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged;
        public IReaderParent Parent { get; set; }
        /// <summary>
        /// Null until the first StartPlayer; StartPlayer(bool) does nothing while it is null.
        /// </summary>
        public Thread player;
        public bool IsPlaying { get; set; }
        public bool SendStorageReady { get; set; }
        /// <summary>
        /// Only values strictly between 0 and 1 have an effect, and they add a delay in
        /// UpdateListIndex.
        /// </summary>
        public double PlaybackSpeed { get; set; }
        /// <summary>
        /// When true, the loop spaces frames by the gap between their recorded stamps.
        /// </summary>
        public bool PlaybackTimeBased { get; set; }

        /// <summary>
        /// Source for GetDeviceNames.
        /// </summary>
        private List<SerializebleIndexEntry> _entryList;
        private FramesDataSet _framesDataSet = new FramesDataSet();
        /// <summary>
        /// Row index into _locationsTable of the frame to show next; both the player thread and
        /// GotoFrame write it.
        /// </summary>
        private int _frameIndex;
        private String _recordingPath;
        /// <summary>
        /// Raised by GotoFrame and GotoGuid so that a paused loop shows one frame and a playing
        /// loop skips its time-based wait; the loop lowers it again.
        /// </summary>
        private bool _showNextImage;
        /// <summary>
        /// Guards UpdateListInLiveView against running a second reload while one is in progress.
        /// </summary>
        private bool _updatingInLiveMode;
        /// <summary>
        /// Extra rows jumped per step, so each step moves _frames2Skip + 1 rows; set through
        /// GotoFrameModes.SkipFrames.
        /// </summary>
        private int _frames2Skip;
        private int _nrOfFramesDebug;
        private static readonly String GPS = Reader.Properties.Settings.Default.GPS;
        private static readonly String RAW_GPS = Reader.Properties.Settings.Default.RAW_GPS;
        private static readonly String LADY_BUG = Reader.Properties.Settings.Default.LADY_BUG;
        private DataTable _locationsTable;
        private DataTable _imagesTable;
        private PlayMode _playMode;
        /// <summary>
        /// When set, the loop returns at its next check after the pause wait.
        /// </summary>
        private bool _QuitPlayer;
        /// <summary>
        /// Set once AddRecording has merged a second recording into the tables; StartPlayer clears
        /// it.
        /// </summary>
        private bool _multiRecording;
        private long _gpsOffsetMs;
        /// <summary>
        /// Held while the tables are loaded or merged and while a frame is retrieved, so a merge
        /// never changes rows in the middle of a frame.
        /// </summary>
        private object changeRecordingLock = new object();

        //frame offsets
        private int _frameOffset;
        /// <summary>
        /// Every path, stream and index read goes through this reader, so its current path decides
        /// where relative image paths resolve.
        /// </summary>
        private FileReader _fileReader;

        public StorageReader()
        {
            PlaybackSpeed = 1.0;
            PlaybackTimeBased = false;
            _fileReader = new FileReader();
            _entryList = new List<SerializebleIndexEntry>();
            // Parent is still null here, so SetPlayMode records Stopped without notifying anyone.
            SetPlayMode(PlayMode.Stopped);
            SendStorageReady = true;
        }

        public PlayMode GetPlayMode()
        {
            return _playMode;
        }

        /// <summary>
        /// Copying the event to a local keeps a handler that is removed between the null check and
        /// the call from causing a null reference.
        /// </summary>
        protected void OnProgressChanged(System.ComponentModel.ProgressChangedEventArgs args)
        {
            var handler = ProgressChanged;
            if (handler != null) handler(this, args);
        }

        /// <summary>
        /// Stops any running thread, points the reader at the new folder and starts a fresh
        /// RecordPlayer thread; autostart chooses playing or paused, and direction chooses forward
        /// (true) or reverse. The call blocks until the thread has taken the loading lock or has
        /// stopped.
        /// </summary>
        public void StartPlayer(String recordingPath, bool autostart, bool direction)
        {
            StopPlayer();

            _multiRecording = false;
            _fileReader.CloseAllStreams();

            try
            {
                // Any exception here is swallowed, so the thread loads with whatever path the
                // reader holds.
                SetFileReaderPath(recordingPath);
            }
            catch (Exception)
            {
            }

            _recordingPath = recordingPath;

            IsPlaying = autostart;
            _normalPlay = direction;

            _QuitPlayer = false;
            // Set again by the thread once it holds the lock in which it loads the recording.
            _mayBeRecording = false;

            player = new Thread(RecordPlayer);
            player.Start();

            if (IsPlaying)
            {
                SetPlayMode((_normalPlay) ? PlayMode.Forward : PlayMode.Reverse);
            }
            else
            {
                SetPlayMode(PlayMode.Paused);
            }

            // make sure the thread has completed its initialization before giving control back to the main thread.
            while ((!player.IsAlive || !_mayBeRecording) && player.ThreadState != System.Threading.ThreadState.Stopped)
                Thread.Sleep(TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Loads the recording paused, facing forward.
        /// </summary>
        public void StartPlayer(String recordingPath)
        {
            StartPlayer(recordingPath, false, true);
        }

        /// <summary>
        /// Resumes a live thread in the given direction; if the thread has ended, the last
        /// recording is restarted and starts playing.
        /// </summary>
        public void StartPlayer(bool normalPlay)
        {
            if (player == null)
            {
                return;
            }
            if (player.IsAlive)
            {
                ResumePlayer(normalPlay);
                return;
            }
            StartPlayer(_recordingPath, true, normalPlay);
        }

        /// <summary>
        /// Sets the quit flag, gives the loop 100 ms to see it, then aborts the thread. Only a live
        /// thread is touched, so Stopped is reported only then.
        /// </summary>
        public void StopPlayer()
        {
            if (player != null && player.IsAlive)
            {
                _QuitPlayer = true;
                Thread.Sleep(100);
                player.Abort();
                SetPlayMode(PlayMode.Stopped);
            }
        }

        /// <summary>
        /// The loop sees IsPlaying false and waits in its 20 ms poll until it is resumed or told to
        /// show a frame.
        /// </summary>
        public void PausePlayer()
        {
            IsPlaying = false;
            SetPlayMode(PlayMode.Paused);
        }

        public void ResumePlayer(bool normalPlay)
        {
            IsPlaying = true;
            _normalPlay = normalPlay;
            SetPlayMode((_normalPlay) ? PlayMode.Forward : PlayMode.Reverse);
        }

        /// <summary>
        /// Adds a second recording folder to the one already loaded. With nothing loaded yet, it
        /// simply starts that folder instead. Otherwise it pauses playback, builds or loads the new
        /// folder's frame set, rewrites image paths relative to the folders' shared parent, merges
        /// the tables and resumes.
        /// </summary>
        public void AddRecording(String path)
        {
            // if the recording does not contain an index, we can not play it.
            if (!File.Exists(Path.Combine(path, "index.hrs")))
                return;

            // if no recording was loaded before, just start the new path. The check waits for a
            // recording still loading; the start runs outside the lock, which the new player
            // thread takes while it loads the recording.
            bool noRecording;
            lock (changeRecordingLock)
            {
                // A recording counts as loaded only when its Location table has at least one row.
                noRecording = _locationsTable == null || _locationsTable.Rows.Count == 0;
            }
            if (noRecording)
            {
                StartPlayer(path);
                return;
            }

            lock (changeRecordingLock)
            {
                // otherwise, send live mode back on pause.
                PausePlayer();

                // first load old file path
                String oldPath = _fileReader.GetFilePath();

                // Both paths are split on backslashes and compared from the front. Example: new
                // C:\rec\b and old C:\rec\a stop at i = 2, so the new images get Path "b", the old
                // ones "a", and the reader is set to C:\rec. If every part of the old path
                // matches, the method returns with the player left paused.
                String[] p1 = path.Split('\\');
                String[] op1 = oldPath.Split('\\');

                // now add new recording path
                int i = 0;
                while (p1[i] == op1[i])
                {
                    if (++i == op1.Length)
                    {
                        // nothing to do here.
                        return;
                    }
                }

                // create relative path for all new images
                String p2 = string.Join("\\", p1, i, p1.Length - i);

                // load new framesDataSet (from xml)
                FramesDataSet fds = new FramesDataSet();
                // A frame set saved in the new folder is used when present; otherwise one is built
                // from that folder's index.
                if (!_fileReader.RetrieveSavedFrameDataSets(path, out fds))
                {
                    // built from its index as StartPlayer does, with the file reader in its folder
                    _fileReader.CloseAllStreams();
                    // GenerateFramesList reads entries through the reader, so the reader is
                    // pointed at the new folder for the build and back to the old one afterwards.
                    _fileReader.SetFilePath(path);
                    GenerateFramesList(path, out fds, true);
                    _fileReader.SetFilePath(oldPath);
                }

                // replace all paths in new framesDataSet
                foreach (FramesDataSet.ImageRow row in fds.Image.Rows)
                {
                    // Every new image row gets the new folder's path relative to the shared
                    // parent, and the reader's path is combined with it when images are read.
                    row["Path"] = p2;
                }

                // if the paths are not equal, we should process this here.
                if (i != op1.Length)
                {
                    // first close all streams
                    _fileReader.CloseAllStreams();

                    // if no multirecording is made, we will have to tamper-proof all images from the old recording, too, and thus reload the old framesDataSet from file
                    if (!_multiRecording)
                    {
                        // create relative path for all new images
                        p2 = string.Join("\\", op1, i, op1.Length - i);

                        // replace all paths in old framesDataSet
                        foreach (FramesDataSet.ImageRow _row in _imagesTable.Rows)
                        {
                            _row["Path"] = p2;
                        }

                        // Rewrites old image rows the same way and moves the reader to the shared
                        // parent, so both recordings resolve from one root; after one merge this
                        // step is skipped.
                        SetFileReaderPath(string.Join("\\", op1, 0, i));
                    }
                }

                // now add the new framesDataSet's Image and Location tables
                _locationsTable.Merge(fds.Location);
                // The loop reads these same tables, so the merged rows become playable without
                // reloading.
                _imagesTable.Merge(fds.Image);

                // and remember that we are now dealing with a different set of tables here
                _multiRecording = true;
            }

            // re-start
            ResumePlayer(_normalPlay);
            // Runs after the lock is released; initialization is announced again so the parent can
            // pick up the larger tables.
            if (SendStorageReady)
                Parent.HandleHasFinishedInitialization();
        }

        /// <summary>
        /// Overridable so a subclass can change how the path reaches the reader.
        /// </summary>
        protected virtual void SetFileReaderPath(String path)
        {
            _fileReader.SetFilePath(path);
        }

        public FramesDataSet GetCurrentDataset()
        {
            return _framesDataSet;
        }

        public String GetCurrentRecordingPath()
        {
            return _recordingPath;
        }

        /// <summary>
        /// Called by the loop under changeRecordingLock. A negative index is ignored; images use
        /// the index as given, while GPS and pose add _frameOffset. Parent.HandleFrameDone runs
        /// after all four handlers.
        /// </summary>
        private void RetrieveFrame(int index)
        {
            if (index < 0)
                return;

            HandleCam(index);
            HandleLadyBug(index);
            HandleGPS(index + _frameOffset);
            HandlePose(index + _frameOffset);

            Parent.HandleFrameDone();
        }

        /// <summary>
        /// Builds a pose from the Roll and Pitch columns with yaw zero; both angles are scaled by
        /// the same factor and roll's sign is flipped. A missing or DBNull column makes the
        /// conversion throw, which returns false.
        /// </summary>
        private bool TryGetRollPitchYawPose(DataRow row, out SerializablePose pose)
        {
            pose = new SerializablePose();
            try
            {
                double roll = Convert.ToDouble(row["Roll"]);
                double pitch = Convert.ToDouble(row["Pitch"]);
                //yaw is not stored in framedataset  

                Pose quaterion = Pose.FromRollPitchYaw(roll * -0.0174532925, pitch * 0.0174532925, 0);

                SerializablePose p = new SerializablePose
                {
                    Qw = quaterion.W,
                    Qx = quaterion.X,
                    Qy = quaterion.Y,
                    Qz = quaterion.Z
                };

                pose = p;
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a pose from the Qw, Qx, Qy and Qz columns; any missing or unparsable component
        /// returns false, leaving pose as a new default instance.
        /// </summary>
        private bool TryGetQuaterionPose(DataRow row, out SerializablePose pose)
        {
            pose = new SerializablePose();

            try
            {
                double qw = 1.0, qx = 0.0, qy = 0.0, qz = 0.0;
                // DBNull turns into an empty string, which TryParse rejects, so empty cells return
                // false without an exception.
                if (row["Qw"] == null || !Double.TryParse(row["Qw"].ToString(), out qw)) { return false; }
                if (row["Qx"] == null || !Double.TryParse(row["Qx"].ToString(), out qx)) { return false; }
                if (row["Qy"] == null || !Double.TryParse(row["Qy"].ToString(), out qy)) { return false; }
                if (row["Qz"] == null || !Double.TryParse(row["Qz"].ToString(), out qz)) { return false; }

                // The constructor takes x, y, z and then w, which differs from the column order
                // above.
                var q = new Quaterniond(qx, qy, qz, qw); // opengl order!

                // fix LengthSquared && Length being 0, and thus we make a div by 0
                if (q.Length == 0)
                    return false;

                // The quaternion is passed through RightHandRule.ToOpenGL before its parts are
                // stored.
                var n = RightHandRule.ToOpenGL(q);

                var p = new SerializablePose
                {
                    Qw = n.W,
                    Qx = n.X,
                    Qy = n.Y,
                    Qz = n.Z
                };

                pose = p;
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clamps the index into the table, tries quaternion columns, then roll and pitch, and
        /// finally sends an all-zero quaternion. Example: with 10 rows and index 12 (frame 10 plus
        /// offset 2) row 9 is used. Exceptions are written to the console and no pose is sent.
        /// </summary>
        private void HandlePose(int index)
        {
            try
            {
                if (index < 0)
                {
                    index = 0;
                }
                if (index >= _locationsTable.Rows.Count)
                {
                    index = _locationsTable.Rows.Count - 1;
                }

                DataRow row = _locationsTable.Rows[index];

                SerializablePose pose = null;

                // try with quaternions
                if (!TryGetQuaterionPose(row, out pose))
                {
                    // try with euler angles
                    if (!TryGetRollPitchYawPose(row, out pose))
                    {
                        // since the dataset may not contain GPS orientatoin values, default them to zero.
                        pose = new SerializablePose
                        {
                            Qw = 0.0,
                            Qx = 0.0,
                            Qy = 0.0,
                            Qz = 0.0
                        };
                    }
                }

                Parent.HandlePose(pose);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Finds the image rows of this frame's location whose File name contains "ladybug" in any
        /// case, and fetches them only when the parent's cams list is empty or has at least one
        /// true entry.
        /// </summary>
        private void HandleLadyBug(int index)
        {
            if (index > _locationsTable.Rows.Count)
            {
                return;
            }

            string guid = _locationsTable.Rows[index]["GUID"].ToString();

            // try to get the imageRows
            var imageRows = (from row in _imagesTable.AsEnumerable()
                             where row.Field<Guid>("Location").ToString() == guid &&
                                     row.Field<String>("File").ToLower().Contains("ladybug")
                             select row).ToArray();

            // Maps a camera number to whether it should be retrieved; only whether some entry is
            // true matters here.
            Dictionary<int, bool> ackCamsList = Parent.GetCamsListToRetrieve();

            // if any were found
            if (imageRows.Count() > 0)
            {
                // if not ackCamsList was given, or any cams are in the list which are supposed to be retrieved
                if (ackCamsList.Count == 0 || ackCamsList.Where(ack => ack.Value).Count() > 0)
                {
                    // get the image(s)
                    var data = GetLadybugImage(imageRows);

                    // handle.
                    Parent.HandleLadybugData(data);
                }
            }
        }

        /// <summary>
        /// returns all Cam images for the given imageRows (of LadyBug), containing at least one image.
        /// </summary>
        /// <param name="imageRows">a dataset of imageRows, which may contain several PGR images per LadyBug entry.</param>
        /// <returns>a real ladybug entry.</returns>
        protected virtual SerializableLadybugImage GetLadybugImage(DataRow[] imageRows)
        {
            // Only the first row's Path, File and Offset are read, whatever the number of rows
            // passed.
            if (imageRows != null && imageRows[0] != null)
            {
                string device;
                
                // A Path of "/" means File is used by itself rather than combined with a folder.
                if (imageRows[0]["Path"].ToString() != "/")
                    device = Path.Combine(imageRows[0]["Path"].ToString(), imageRows[0]["File"].ToString());
                else
                    device = imageRows[0]["File"].ToString();

                // The Ladybug offset is passed as a decimal, while plain camera offsets are passed
                // as Int64.
                return _fileReader.GetNextLadybugImagesFromStream(device, Convert.ToDecimal(imageRows[0]["Offset"]));
            }

            return null;
        }


        /// <summary>
        /// Reads the non-Ladybug images of the frame's location and forwards them grouped by
        /// camera, together with the row count and the current _frameIndex. Nothing is sent when no
        /// image comes back.
        /// </summary>
        private void HandleCam(int index)
        {
            if (index > _locationsTable.Rows.Count)
            {
                return;
            }

            // get the ackCamsList
            Dictionary<int, bool> ackCamsList = Parent.GetCamsListToRetrieve();

            string guid = _locationsTable.Rows[index]["GUID"].ToString();
            Dictionary<int, List<SerializebleImage>> images = GetFrameImages(guid);
            
            if (images != null && images.Count > 0)
            {
                Parent.HandleImageData(ackCamsList, images, _locationsTable.Rows.Count, _frameIndex);
            }
        }

        /// <summary>
        /// Groups the frame's images by camera number. Example: rows giving images a (cam 0), b
        /// (cam 0) and c (cam 1) yield {0: [a, b], 1: [c]}. Rows whose read returns null are
        /// skipped, so the result may be empty.
        /// </summary>
        private Dictionary<int, List<SerializebleImage>> GetFrameImages(string guid)
        {
            var data = new Dictionary<int, List<SerializebleImage>>();

            // get all rows with the same guid to merge
            var imageRows = (from row in _imagesTable.AsEnumerable()
                             where row.Field<Guid>("Location").ToString() == guid &&
                                     !row.Field<String>("File").ToLower().Contains("ladybug")
                             select row).ToArray();
            
            foreach (var row in imageRows)
            {
                var image = GetNextImageFromStream(row);
                if (image == null)
                {
                    continue;
                }

                if (!data.Keys.Contains(image.cam))
                {
                    data[image.cam] = new List<SerializebleImage>();
                }

                data[image.cam].Add(image);
            }

            return data;
        }

        /// <summary>
        /// Resolves the row's device path as GetLadybugImage does and reads the image at the row's
        /// offset.
        /// </summary>
        protected virtual SerializebleImage GetNextImageFromStream(DataRow row)
        {
            String device;

            if (row["Path"].ToString() != "/")
                device = Path.Combine(row["Path"].ToString(), row["File"].ToString());
            else
                device = row["File"].ToString();

            return GetNextImageFromStream(device, Convert.ToInt64(row["Offset"]));
        }

        /// <summary>
        /// Overridable so a subclass can supply images from another source.
        /// </summary>
        protected virtual SerializebleImage GetNextImageFromStream(String device, long offset)
        {
            return _fileReader.GetNextImageFromStream(device, offset);
        }

        /// <summary>
        /// Clamps the index like HandlePose and fills a GPS record from the row.
        /// NumberOfSatallites, Quality, Roll and Pitch default to zero on DBNull; any other column
        /// that fails to convert throws, which is printed to the console and leaves nothing sent.
        /// index holds the clamped row.
        /// </summary>
        private void HandleGPS(int index)
        {
            try
            {
                if (index < 0)
                {
                    index = 0;
                }
                if (index >= _locationsTable.Rows.Count)
                {
                    index = _locationsTable.Rows.Count - 1;
                }
                DataRow row = _locationsTable.Rows[index];
                SerializebleGPSInfo info = new SerializebleGPSInfo();
                info.altitude = Convert.ToDouble(row["Altitude"]);
                info.heading = Convert.ToDouble(row["Heading"]);
                info.lattitude = Convert.ToDouble(row["Lattitude"]);
                info.longtitude = Convert.ToDouble(row["Longtitude"]);
                info.NMEA = row["NMEA"].ToString();
                info.numberOfSatallites = (row["NumberOfSatallites"] is DBNull) ? (Byte)0 : Convert.ToByte(row["NumberOfSatallites"]);
                info.quality = (row["Quality"] is DBNull) ? (double)0 : Convert.ToDouble(row["Quality"]);
                info.roll = (row["Roll"] is DBNull) ? (double)0 : Convert.ToDouble(row["Roll"]);
                info.pitch = (row["Pitch"] is DBNull) ? (double)0 : Convert.ToDouble(row["Pitch"]);
                info.stamp = Convert.ToDateTime(row["Stamp"]);
                info.index = index;
                Parent.HandleGPSInfo(info);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Returns each device name once, in sorted order.
        /// </summary>
        public List<String> GetDeviceNames()
        {
            return _entryList.OrderBy((e) => e.device).Select((e) => e.device).Distinct().ToList();
        }

        /// <summary>
        /// Clamps _frameIndex into 0 to Count - 1; with an empty table the result is 0.
        /// </summary>
        private void CorrectLiveListEntryIndex()
        {
            if (_frameIndex >= _locationsTable.Rows.Count)
            {
                _frameIndex = _locationsTable.Rows.Count - 1;
            }
            if (_frameIndex < 0)
            {
                _frameIndex = 0;
            }
        }

        /// <summary>
        /// Moves _frameIndex one step of _frames2Skip + 1 in the given direction, or pauses when a
        /// full step no longer fits. Example: 100 rows, skip 2, index 96 moves to 99; at index 97
        /// the check 97 &lt; 97 fails and playback pauses. Backward from index 2 with skip 2 pauses
        /// as well. Live reloading runs first unless Parent is a StorageReaderClient.
        /// </summary>
        private void UpdateListIndex(bool normalPlay)
        {
            if (!IsStorageReaderClient(Parent.GetType()))
                UpdateListInLiveView();

            int oldFrameIndex = _frameIndex;

            if (normalPlay)
            {
                if (_frameIndex < _locationsTable.Rows.Count - _frames2Skip - 1)
                {
                    _frameIndex += (_frames2Skip + 1);
                }
                else
                {
                    PausePlayer();
                }
            }
            else
            {
                if (_frameIndex >= _frames2Skip + 1)
                {
                    _frameIndex -= (_frames2Skip + 1);
                }
                else
                {
                    PausePlayer();
                }
            }

            // delay processing like it was recorded, if the playbackspeed manipulator ( 0 < x < 1 ) is used.
            if (oldFrameIndex != _frameIndex && PlaybackSpeed > 0 && PlaybackSpeed < 1)
            {
                // Duration makes the gap positive in either direction, and gaps longer than one
                // second are capped at one second.
                var stamp1 = Convert.ToDateTime(_locationsTable.Rows[oldFrameIndex]["Stamp"]);
                var stamp2 = (stamp1 - Convert.ToDateTime(_locationsTable.Rows[_frameIndex]["Stamp"])).Duration();
                stamp2 = stamp2.TotalSeconds > 1 ? TimeSpan.FromSeconds(1) : stamp2;
                // Slower speeds stretch the wait. Example: a 200 ms gap at PlaybackSpeed 0.5 gives
                // t_ms = 400, and the thread then sleeps 200 ms, half of that. A speed of exactly
                // 0 never reaches this line, because the range check above excludes it.
                double t_ms = stamp2.TotalMilliseconds * (1.0 / PlaybackSpeed);
                Thread.Sleep((int)(t_ms * 0.50));
            }
        }

        /// <summary>
        /// The match is on the type's name suffix, ignoring case.
        /// </summary>
        private bool IsStorageReaderClient(Type type)
        {
            return type.Name.EndsWith("StorageReaderClient", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds from the folder the reader currently points at.
        /// </summary>
        private bool GenerateFramesList(out FramesDataSet framesDataSet, bool saveFramesSet)
        {
            return GenerateFramesList(_fileReader.GetFilePath(), out framesDataSet, saveFramesSet);
        }

        /// <summary>
        /// generates a frames list by using the index.hrs and any gps stream available.
        /// will fail, if no index.hrs file exists.
        /// </summary>
        /// <param name="path">the path of the recording.</param>
        /// <param name="framesDataSet">a framesDataSet.</param>
        /// <param name="saveFramesSet">if the generated frame set should be serialized to disk.</param>
        /// <returns>true if a set could be generated, false if no set could be generated.</returns>
        protected virtual bool GenerateFramesList(String path, out FramesDataSet framesDataSet, bool saveFramesSet)
        {
            // Reads index.hif and then index.hrs, so when both exist the entries from index.hrs
            // are used. Entries are sorted by stamp, grouped into frames by the reader and
            // interpolated into the data set. It returns false only when neither index file
            // exists.
            List<SerializebleIndexEntry> entries = null;
            framesDataSet = new FramesDataSet();
            
            // if a legacy recording exists
            var legacyRecording = System.IO.Path.Combine(path, "index.hif");

            // or a regular recording
            var regularRecording = System.IO.Path.Combine(path, "index.hrs");

            // legacy recordings
            if (File.Exists(legacyRecording))
                entries = _fileReader.GetEntries(legacyRecording);

            // new ones
            if (File.Exists(regularRecording))
                entries = _fileReader.GetEntries(regularRecording);

            // sort by timestamp
            if (entries != null)
            {
                // Sorting comes first, so CreateFrameList and Interpolate see the entries in time
                // order.
                entries.Sort((x, y) => x.stamp.CompareTo(y.stamp));

                Dictionary<int, List<SerializebleIndexEntry>> frames = _fileReader.CreateFrameList(entries);

                // Affects only binary serialization of the set; the XML written by SaveFramesSet
                // is unchanged.
                framesDataSet.RemotingFormat = SerializationFormat.Binary;
                _fileReader.Interpolate(framesDataSet, frames);

                if (saveFramesSet)
                    SaveFramesSet(path, framesDataSet);
                return true;
            }

            return false;
        }

        /// <summary>
        /// serializes the given framesDataSet as xml (frames.xml) to the directory given in the path argument.
        /// </summary>
        /// <param name="path">the path of the directory to store the frames.xml in.</param>
        /// <param name="framesDataSet">the framesDataSet to be stored.</param>
        protected void SaveFramesSet(String path, FramesDataSet framesDataSet)
        {
            // FileMode.Create replaces any frames.xml already in the folder.
            var stream = new FileStream(Path.Combine(path, "frames.xml"), FileMode.Create);
            framesDataSet.WriteXml(stream);
            stream.Close();
        }
      
        /// <summary>
        /// Re-reads the index while a recording may still be growing. The reload runs only near the
        /// end during forward play. Example: 50 rows, index 49 and skip 0 give 49 &gt;= 49 and |50
        /// - 49| - 1 = 0 &lt;= 0, so the set is rebuilt without saving. The tables are then
        /// replaced and an empty GPSPositions is sent.
        /// </summary>
        private void UpdateListInLiveView()
        {
            // may we try to retrieve new framesDataSets => only if we play an actual recording, and we play normal direction, and we are 2 frames or less away from the end of the index.
            if (_frameIndex >= _locationsTable.Rows.Count - 1 && 
                _mayBeRecording && 
                _normalPlay && 
                Math.Abs(_locationsTable.Rows.Count - _frameIndex) - 1 <= _frames2Skip &&
                !_updatingInLiveMode)
            {
                _updatingInLiveMode = true;

                // store the old index
                int oldIndex = _frameIndex;

                // get the framesDataSet (do not serialize it)
                GenerateFramesList(out _framesDataSet, false);

                // set the tables
                _locationsTable = _framesDataSet.Tables["Location"];
                _imagesTable = _framesDataSet.Tables["Image"];

                // handle.. stuff
                GPSPositions pos = new GPSPositions();
                // An empty positions object is sent each time the set is rebuilt.
                Parent.HandleGPSPositions(pos);

                // handle the new indexes
                if (_locationsTable.Rows.Count == oldIndex)
                    _mayBeRecording = false;
                else
                    Parent.HandleHasFinishedInitialization();

                // reset the index
                _frameIndex = oldIndex;
                
                // If the rebuilt table's row count equals the old index, live reloading stops for
                // good; otherwise the parent is told initialization finished again.
                _updatingInLiveMode = false;
            }
        }

        /// <summary>
        /// The reader's result is cast with as, so anything that is not SerializebleGPSInfo is
        /// dropped silently.
        /// </summary>
        private void SendGPS(SerializebleIndexEntry gpsEntry)
        {
            SerializebleGPSInfo gps = _fileReader.GetNextGPSFromStream(gpsEntry) as SerializebleGPSInfo;
            if (gps != null)
            {
                Parent.HandleGPSInfo(gps);
            }
        }

        /// <summary>
        /// Changes the frame position on the caller's thread. If playback was running when called,
        /// it is paused afterwards, except for SkipFrames, which only changes the step size.
        /// Nothing happens before the thread has loaded the tables.
        /// </summary>
        public void GotoFrame(GotoFrame gotoFrame)
        {
            bool pausePlayer;
            if (IsPlaying == true) pausePlayer = true;
            else pausePlayer = false;
            // wait for everything to be prepared
            if (_locationsTable == null) return;

            switch (gotoFrame.frameMode)
            {
                case GotoFrameModes.NextFrame:
                    UpdateListIndex(true);
                    break;
                case GotoFrameModes.PreviousFrame:
                    UpdateListIndex(false);
                    break;
                case GotoFrameModes.FirstFrame:
                    _frameIndex = 0;
                    break;
                case GotoFrameModes.LastFrame:
                    _frameIndex = _locationsTable.Rows.Count - 1;
                    break;
                case GotoFrameModes.SkipFrames:
                    pausePlayer = false; // ignore pausePlayer = true, cause it should not affect any change immediately but, 
                    _showNextImage = false; // set this to true when retrieving the next frameIndex.
                    _frames2Skip = gotoFrame.index;
                    break;
                case GotoFrameModes.IndexedFrame:
                    // Example: with 100 rows, index 150 goes to row 99, while a negative index
                    // leaves the position unchanged.
                    if (gotoFrame.index >= 0 && gotoFrame.index < _locationsTable.Rows.Count)
                    {
                        _frameIndex = gotoFrame.index;
                    }
                    else if (gotoFrame.index >= _locationsTable.Rows.Count)
                    {
                        _frameIndex = _locationsTable.Rows.Count - 1;
                    }
                    break;
                case GotoFrameModes.GuidFrame:
                    // Jumps to the row with a matching GUID.
                    _frameIndex = GotoGuid(gotoFrame);
                    break;
            }
            // Raised once the index is set: the reader's thread shows the frame of the index it
            // reads when it sees the flag (raised before, a step could show the old frame again).
            if (gotoFrame.frameMode != GotoFrameModes.SkipFrames)
                _showNextImage = true;

            if (pausePlayer == true)
                PausePlayer();
        }

        /// <summary>
        /// Single quotes are doubled to fit DataTable.Select filter syntax. A GUID that matches no
        /// row gives IndexOf -1, so the current index is kept. The show flag is raised here as well
        /// as in GotoFrame.
        /// </summary>
        private int GotoGuid(GotoFrame gotoFrame)
        {
            string guid = (Convert.ToString(gotoFrame.guid) ?? string.Empty).Replace("'", "''");
            DataRow row = _locationsTable.Select("GUID = '" + guid + "'").FirstOrDefault();
            int index = _locationsTable.Rows.IndexOf(row);
            if (index < 0)
            {
                index = _frameIndex;
            }
            _showNextImage = true;
            return index;
        }


        /// <summary>
        /// Parses whatever follows the first three characters; non-numeric text gives 0, and a name
        /// shorter than three characters makes Substring throw.
        /// </summary>
        private int GetDeviceID(String device)
        {
            int id = 0;
            Int32.TryParse(device.Substring(3), out id);
            return id;
        }

        public void SetGPSOffsetInMs(long offsetMs)
        {
            _gpsOffsetMs = offsetMs;
        }

        /// <summary>
        /// Shifts only the GPS and pose rows against the images. Example: an offset of 2 at frame 5
        /// reads GPS and pose from row 7, clamped to the table.
        /// </summary>
        public void SetGPSOffsetInFrames(int frames)
        {
            _frameOffset = frames;
        }

        /// <summary>
        /// Parent is notified only of real changes and only once it is set, but the mode is always
        /// stored.
        /// </summary>
        private void SetPlayMode(PlayMode newMode)
        {
            if (Parent != null && newMode != _playMode)
            {
                Parent.HandlePlayMode(newMode);
            }
            _playMode = newMode;
        }

        public void HandleSetDefaultGPSPosition(SetDefaultGPSPosition setDefaultGPSPosition)
        {
            _fileReader.SetDefaultGPSPosition(setDefaultGPSPosition.longitude, setDefaultGPSPosition.latitude);
        }

        /// <summary>
        /// Player thread body. Under the lock it loads the data set: when started playing in
        /// reverse it rebuilds the set from the index without saving. Otherwise it tries the
        /// database hook, then a saved set, and finally builds from the index and saves frames.xml.
        /// After that it loops for good, showing and advancing frames until _QuitPlayer is set or
        /// the thread is aborted.
        /// </summary>
        private void RecordPlayer()
        {
            Stopwatch timer;
            TimeSpan maxTime;
            DateTime prevStamp;
            DateTime curStamp;
            TimeSpan diff;

            lock (changeRecordingLock)
            {
                _mayBeRecording = true;
                // try to retrieve the framesDataSet from the currently playing file
                if (IsPlaying && _normalPlay == false)
                {
                    GenerateFramesList(out _framesDataSet, false);
                }
                else if (!RetrieveFrameDataSetFromDatabase(_fileReader.GetFilePath(), out _framesDataSet) && !_fileReader.RetrieveSavedFrameDataSets(out _framesDataSet))
                {
                    GenerateFramesList(out _framesDataSet, true);
                }

                // set the local variables
                _locationsTable = _framesDataSet.Tables["Location"];
                _imagesTable = _framesDataSet.Tables["Image"];
            }

            // if we still have no locations to work with, abort.
            if (_locationsTable == null || _locationsTable.Rows.Count < 1)
            {
                // Ending here stops the thread, which also releases StartPlayer's wait loop.
                Parent.SendStorageError("No locations found!\nCheck if GPS trail is available");
                return;
            }

            _showNextImage = false;
            if (SendStorageReady)
                Parent.HandleHasFinishedInitialization();

            timer = new Stopwatch();
            // Gaps of 50 seconds or more are not waited out in full; the loop sleeps one second
            // instead.
            maxTime = new TimeSpan(0, 0, 50);
            prevStamp = Convert.ToDateTime(_locationsTable.Rows[0]["Stamp"]);

            // in live mode, set the frame index correctly
            if (_frameIndex <= 0 || _frameIndex >= _locationsTable.Rows.Count)
            {
                // An index left outside the table, or at 0, starts at the first row forward or the
                // last row in reverse.
                if (_normalPlay)
                    _frameIndex = 0;
                else
                    _frameIndex = _locationsTable.Rows.Count - 1;
            }

            while (true)
            {
                // only process if we actually have locations
                if (_locationsTable.Rows.Count > 0)
                {
                    // and only if the frame index is in valid range
                    if (_frameIndex >= 0 && _frameIndex <= _locationsTable.Rows.Count)
                    {
                        curStamp = Convert.ToDateTime(_locationsTable.Rows[_frameIndex]["Stamp"]);

                        // The gap is taken as an absolute value, so reverse play waits just as
                        // forward play does.
                        if (curStamp > prevStamp)
                        {
                            diff = curStamp - prevStamp;
                        }
                        else
                        {
                            diff = prevStamp - curStamp;
                        }

                        // Spaces frames by their recorded gap, divided by the step size, minus the
                        // time already spent since the last frame. Example: a 400 ms gap with skip
                        // 1 and 50 ms elapsed gives 400 / 2 - 50 = 150 ms of sleep. A raised show
                        // flag skips the wait, so jumps appear at once.
                        if (!_showNextImage && IsPlaying && PlaybackTimeBased)
                        {
                            timer.Stop();
                            TimeSpan elapsed = timer.Elapsed;
                            if (elapsed.CompareTo(diff) < 0)
                            {
                                if (diff.CompareTo(maxTime) < 0)
                                {
                                    int sleepTime = (int)(diff.TotalMilliseconds / (_frames2Skip + 1) - timer.Elapsed.TotalMilliseconds);
                                    if (sleepTime > 0)
                                    {
                                        Thread.Sleep(sleepTime);
                                    }
                                } else
                                {
                                    Thread.Sleep(1000);
                                }
                            }
                            
                        }

                        prevStamp = curStamp;
                        // The timer restarts here, so the next wait is measured from this frame.
                        timer.Reset();
                        timer.Start();

                        // While paused, this polls every 20 ms and restarts the timer each time,
                        // so the pause is not counted as elapsed time. It leaves on quit, on
                        // resume, or when GotoFrame asks for one frame.
                        while (!(_QuitPlayer || IsPlaying))
                        {
                            Thread.Sleep(20);
                            timer.Reset();
                            timer.Start();
                            if (_showNextImage == true)
                            {
                                _showNextImage = false;
                                break;
                            }
                        }
                        // Lowers a flag that was raised while playing, so it does not also skip
                        // the next wait.
                        if (_showNextImage == true)
                        {
                            _showNextImage = false;
                        }

                        if (_QuitPlayer)
                            return;

                        // Holds the lock while the frame is read, so AddRecording cannot merge
                        // tables in the middle of it.
                        lock (changeRecordingLock)
                        {
                            RetrieveFrame(_frameIndex);
                        }

                        // Advances only while playing; when paused, the single steps of GotoFrame
                        // move the index themselves.
                        if (IsPlaying)
                        {
                            UpdateListIndex(_normalPlay);
                            _nrOfFramesDebug++;
                        }
                    }
                }

            }
        
        }

        /// <summary>
        /// Writes the loaded data set to frames.sqlite in the current recording folder within one
        /// transaction. Each location row is inserted first, and then its images are inserted
        /// carrying the Id of the object that insert returned. The transaction is committed only
        /// after all rows are written.
        /// </summary>
        public void CreateFramesDatabase()
        {
            var path = _recordingPath;
            var databasePath = System.IO.Path.Combine(path, "frames.sqlite");

            using (var dataStore = new Telviren.DataHandling.SQLite.SQLitePersistenceProvider())
            {
                dataStore.Open(databasePath);
                dataStore.PrepareForType<PersistableLocationRow>();
                dataStore.PrepareForType<PersistableImage>();

                var t = dataStore.BeginTransaction();

                foreach (var row in _framesDataSet.Location)
                {
                    PersistableLocationRow plrow 
                        = dataStore.Insert<PersistableLocationRow>(ToPersistableLocationRow(row));

                    // Scans the whole Image table for each location, keeping the images whose
                    // Location equals that row's GUID.
                    foreach (var image in _framesDataSet.Image.Where((r) => (r.Location == row.GUID)))
                    {
                        PersistableImage pimg = ToPersistableImage(image);
                        pimg.LocationId = plrow.Id;
                        dataStore.Insert<PersistableImage>(pimg);
                    }
                }

                t.Commit();
            }
        }

        private PersistableImage ToPersistableImage(FramesDataSet.ImageRow image)
        {
            // The table's offset is cast to long for storage.
            return new PersistableImage()
            {
                Offset = (long)image.Offset,
                Path = image.Path
            };
        }

        private PersistableLocationRow ToPersistableLocationRow(FramesDataSet.LocationRow row)
        {
            // Copies the location columns one by one into the persisted shape, storing latitude
            // and longitude as a spatial point.
            PersistableLocationRow result = new PersistableLocationRow()
            {
                Altitude = row.Altitude,
                Azimuth = row.Azimuth,
                Location = new Telviren.DataHandling.Spatial.Point()
                {
                    Latitude = row.Lattitude,
                    Longitude = row.Longtitude,
                    Srid = 4326
                },
                Heading = row.Heading,
                NMEA = ((row["NMEA"] is DBNull || row.NMEA == null)) ? null : row.NMEA,
                NumberOfSatellites = row.NumberOfSatallites,
                Pitch = row.Pitch,
                Quality = row.Quality,
                Roll = row.Roll,
                Stamp = row.Stamp
            };

            return result;
        }

        /// <summary>
        /// Stored image record; LocationId points at the Id of its PersistableLocationRow.
        /// </summary>
        private class PersistableImage : Telviren.DataHandling.Interfaces.IPersistable
        {
            public long LocationId { get; set; }

            public long Offset { get; set; }

            public string Path { get; set; }
        }

        /// <summary>
        /// Stored location record; Id is read after insert to link the images to it.
        /// </summary>
        private class PersistableLocationRow : Telviren.DataHandling.Interfaces.IPersistable
        {
            public long Id { get; set; }

            public double Altitude { get; set; }

            public double Azimuth { get; set; }

            public Telviren.DataHandling.Spatial.Point Location { get; set; }

            public double Heading { get; set; }

            public string NMEA { get; set; }

            public byte NumberOfSatellites { get; set; }

            public double Pitch { get; set; }

            public double Quality { get; set; }

            public double Roll { get; set; }

            public DateTime Stamp { get; set; }
        }

        /// <summary>
        /// Returns false with no data set, so RecordPlayer goes on to the saved set and then the
        /// index; subclasses can override it to supply data from a database.
        /// </summary>
        protected virtual bool RetrieveFrameDataSetFromDatabase(string path, out FramesDataSet framesDataSet)
        {
            framesDataSet = null;
            return false;
        }

        /// <summary>
        /// Empty and virtual, so subclasses can release their own resources here.
        /// </summary>
        public virtual void Dispose() { }
    }
}
