/*
 * Reads a recorded session from a folder. Binary-serialized index entries name a device file, a
 * byte offset and a timestamp, and the reader seeks into the per-device files to deserialize
 * images, GPS records and audio with BinaryFormatter. Open device streams are cached in _fss, and
 * every seek-and-read happens under a lock on that cache. The folder set by SetFilePath must
 * therefore be in place before any read, and CloseAllStreams releases the handles. Index entries
 * from GetEntries are grouped into numbered frames by one of several strategies chosen in
 * CreateFrameList, and Interpolate turns those frames into Location and Image rows of a
 * FramesDataSet, filling the gaps between accepted GPS fixes with interpolated positions. The
 * constructor hooks assembly resolution so that serialized type names whose assembly identity
 * differs from the loaded assemblies can still be bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utils.Types;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Core.Utils;
using System.Runtime.Serialization;
using System.Reflection;
using Core.Utils.Algorithms.GISInterpolation;
using System.Data;
using Core.Models;
using Core.Models.Types;
using Telviren.SystemSignals.Common;


namespace Core.Utils.ZenneVik
{
    /// <summary>
    /// Per-instance state is the stream cache, the folder path and a default position. The lock on
    /// _fss makes seek-plus-deserialize one step within an instance, but separate instances each
    /// keep their own cache and open their own handles.
    /// </summary>
    public class FileReader
    {
        #region Class Properties and Variables, Constructors and Deserialization Binders

        //Error value to indicate that no frame number as been set
        public int FRAME_NOT_SET { get { return -1; } }

        /// <summary>
        /// Default coordinates, replaced only through SetDefaultGPSPosition.
        /// </summary>
        private double _latitude = 53.178379;
        private double _longitude = 6.366454;

        /// <summary>
        /// Open read-only streams keyed by device file name relative to _basePath. The dictionary
        /// itself is the lock object for every read, and its entries stay open until
        /// CloseAllStreams.
        /// </summary>
        private Dictionary<string, FileStream> _fss;
        /// <summary>
        /// Recording folder that is combined with device and index file names. Until SetFilePath
        /// runs it is null, and opens that combine it with a file name fail.
        /// </summary>
        private String _basePath;

        public FileReader()
            : base()
        {
            _fss = new Dictionary<string, FileStream>();
            // Each constructed instance adds another subscription of the static resolver to the
            // process-wide event. The resolver lets BinaryFormatter bind type names whose recorded
            // assembly identity matches no loaded assembly exactly.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }


        #endregion

        #region TelvirenFileReader IO

        /// <summary>
        /// Sets the file folder to read serialization data from
        /// </summary>
        /// <param name="recordingPath"></param>
        public void SetFilePath(string recordingPath)
        {
            // Only the path is stored. Cached streams are keyed by device name alone, so they keep
            // pointing at files opened under the previous folder until CloseAllStreams clears
            // them.
            _basePath = recordingPath;
        }

        /// <summary>
        /// Returns the file folder from which serialization data can be read
        /// </summary>
        public string GetFilePath()
        {
            return _basePath;
        }

        /// <summary>
        /// Closes every cached stream and empties the cache; the next read of any device reopens
        /// its file under the current _basePath.
        /// </summary>
        public void CloseAllStreams()
        {
            foreach (FileStream fs in _fss.Values)
            {
                fs.Close();
            }
            _fss.Clear();
        }

        #endregion

        #region File to typed dictionary

        /// <summary>
        /// Reads the record the index entry points at, using its device file and byte offset.
        /// </summary>
        public SerializableLadybugImage GetNextLadybugImagesFromStream(SerializebleIndexEntry entry)
        {
            return GetNextLadybugImagesFromStream(entry.device, entry.offset);
        }

        /// <summary>
        /// Seeks the device stream to the offset and deserializes one object with
        /// OldToNewLadybugImageTypeConveter installed as the formatter's Binder. It returns null
        /// when the file cannot be opened, when the offset is at end of file, or when
        /// deserialization or the cast fails; each failure is written to the console.
        /// </summary>
        public SerializableLadybugImage GetNextLadybugImagesFromStream(string device, decimal offset)
        {

            FileStream fs;
            BinaryFormatter deserializer = new BinaryFormatter();
            deserializer.Binder = new OldToNewLadybugImageTypeConveter();
            SerializableLadybugImage img = null;
            // The stream is shared through the cache, so the seek and the deserialize must happen
            // under one lock. Otherwise another thread could move Position between them and the
            // read would start at the wrong offset.
            lock (_fss)
            {
                fs = SetFileStreamToOffset(device, offset);
                if (fs != null)
                {
                    // Kept for the error messages, because a failed Deserialize can leave Position
                    // anywhere.
                    long oldOffset = fs.Position;
                    // An offset exactly at the end of the file yields null instead of a
                    // deserialization exception.
                    if (fs.Position != fs.Length)
                    {
                        object o = null;
                        try
                        {
                            // Deserialize advances the stream past this record, so afterwards
                            // Position points at whatever follows it.
                            o = deserializer.Deserialize(fs);
                            img = (SerializableLadybugImage)o;
                            // Every successfully read image leaves with stippledFormat set to -1,
                            // whatever value was stored.
                            img.stippledFormat = -1;
                        }
                        catch (System.Runtime.Serialization.SerializationException e)
                        {
                            Console.WriteLine("Error deserializing object from {0} at position {1} of {2}:\n{3}\n\n", fs.Name, oldOffset, fs.Length, e);
                        }
                        catch (System.InvalidCastException e)
                        {
                            Console.WriteLine("Could not cast image from {0} at position {1} of {2} to SerializebleImage:\n{3}\n\n", fs.Name, oldOffset, fs.Length, e);
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("Error retrieving image from {0} at position {1} of {2}", fs.Name, oldOffset, fs.Length);
                        }

                    }
                }
            }
            return img;
        }

        public SerializebleImage GetNextImageFromStream(SerializebleIndexEntry entry)
        {
            return GetNextImageFromStream(entry.device, entry.offset);
        }

        /// <summary>
        /// Reads one image at the offset in up to two attempts. The first uses the default binder.
        /// If that raises SerializationException, the same offset is read again with
        /// OldSerializebleImageDeserializationBinder, which maps the single legacy type to
        /// OldSerializebleImage, and that object's fields are copied into a new SerializebleImage.
        /// Every failure path is logged and yields null.
        /// </summary>
        public SerializebleImage GetNextImageFromStream(string device, decimal offset)
        {
            FileStream fs;
            BinaryFormatter deserializer = new BinaryFormatter();
            SerializebleImage img = null;
            lock (_fss)
            {
                fs = SetFileStreamToOffset(device, offset);
                if (fs != null)
                { // we have a valid File Stream
                    // oldOffset is both the rewind point for the fallback attempt and the position
                    // reported in the messages.
                    long oldOffset = fs.Position;
                    if (fs.Position < fs.Length)
                    { // we're not at the end yet
                        object o = null;
                        try
                        {
                            // attempt 1: properly serialized/deserialized images   
                            o = deserializer.Deserialize(fs);
                            // A cast failure here goes to the InvalidCastException handler below
                            // and does not trigger the fallback; only SerializationException does.
                            img = (SerializebleImage)o;
                        }
                        catch (System.Runtime.Serialization.SerializationException e)
                        {
                            // 1st attempt failed
                            Console.WriteLine("Error deserializing object from {0} at position {1} of {2}:\n{3}\n\n", fs.Name, oldOffset, fs.Length, e);

                            // attempt 2: normally serialized/deserialized images from <=1.2.660, but with TelvirenStreamingUtils.SerializebleProcessedLordeTec from TelvirenStreaming.dll
                            SerializationBinder old = deserializer.Binder;
                            // The nested try keeps fallback failures from escaping. Any exception
                            // inside it, including a failed cast to OldSerializebleImage, is
                            // logged and leaves img null.
                            try
                            {
                                // let the deserializer handle conversion to Core.Utils.Types.OldSerializebleImage
                                deserializer.Binder = new OldSerializebleImageDeserializationBinder();
                                // The failed first attempt may already have consumed bytes, so the
                                // stream is rewound before the same record is read again.
                                fs.Position = oldOffset;
                                o = deserializer.Deserialize(fs);
                                OldSerializebleImage oldimg = (OldSerializebleImage)o;

                                // create a new object and copy all properties of the old object to the new object
                                img = new SerializebleImage();
                                img.cam = oldimg.cam;
                                img.imageData = oldimg.imageData;
                                img.index = oldimg.index;
                                img.stamp = oldimg.stamp;
                                img.type = oldimg.type;
                            }
                            catch (System.Runtime.Serialization.SerializationException e2)
                            {
                                // fallback attempt didn't work either
                                Console.WriteLine("FALLBACK FAILURE: Error deserializing object from {0} at position {1} of {2}:\n{3}\n\n", fs.Name, oldOffset, fs.Length, e2);
                            }
                            catch (Exception)
                            {
                                // some unusual exception
                                Console.WriteLine("FALLBACK FAILURE: Error retrieving image from {0} at position {1} of {2}", fs.Name, oldOffset, fs.Length);
                            }
                            // restore the original deserialization binder
                            deserializer.Binder = old;
                        }
                        catch (System.InvalidCastException e)
                        {
                            Console.WriteLine("Could not cast image from {0} at position {1} of {2} to SerializebleImage:\n{3}\n\n", fs.Name, oldOffset, fs.Length, e);
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("Error retrieving image from {0} at position {1} of {2}", fs.Name, oldOffset, fs.Length);
                        }
                    }
                }
            }
            return img;
        }

        public SerializebleGPS GetNextGPSFromStream(SerializebleIndexEntry entry)
        {
            return GetNextGPSFromStream(entry.device, entry.offset);
        }

        /// <summary>
        /// Deserializes one GPS record at the offset. The runtime type may be a subclass, which
        /// callers test with as SerializebleGPSInfo or as SerializebleRawGPS. Any exception during
        /// reading or casting is swallowed and null is returned.
        /// </summary>
        public SerializebleGPS GetNextGPSFromStream(string device, decimal offset)
        {
            BinaryFormatter deserializer = new BinaryFormatter();
            FileStream fs;
            SerializebleGPS gps = null;
            lock (_fss)
            {
                fs = SetFileStreamToOffset(device, offset);
                if (fs != null)
                {
                    if (fs.Position != fs.Length && fs != null)
                    {
                        try
                        {
                            gps = (SerializebleGPS)deserializer.Deserialize(fs);
                        }
                        catch
                        {
                            Console.WriteLine("Error in GPS");
                            gps = null;
                        }
                    }
                }
            }
            return gps;
        }

        public SerializebleWav GetNextWavFromStream(SerializebleIndexEntry entry)
        {
            return GetNextWavFromStream(entry.device, entry.offset);
        }

        /// <summary>
        /// Same seek-and-deserialize pattern for an audio record; a missing file, end of file or
        /// any read error yields null.
        /// </summary>
        public SerializebleWav GetNextWavFromStream(string device, decimal offset)
        {
            BinaryFormatter deserializer = new BinaryFormatter();
            FileStream fs;
            SerializebleWav wav = null;
            lock (_fss)
            {
                fs = SetFileStreamToOffset(device, offset);
                if (fs != null && fs.Position != fs.Length)
                {
                    try
                    {
                        wav = (SerializebleWav)deserializer.Deserialize(fs);
                    }
                    catch
                    {
                        Console.WriteLine("Error in GPS");
                        wav = null;
                    }
                }
            }
            return wav;
        }


        #endregion

        #region Helper methods: FileStream selection and positioning
        /// <summary>
        /// Gets the filestream with name device from the recording. The device is added to the 
        /// Sorted Dictionary with the other opened filestreams for caching purposes.
        /// Make sure to close all filestreams before deleting the collection.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private FileStream GetFileStream(string device)
        {
            // Opens the device file on first request with read access and FileShare.ReadWrite, so
            // other processes may still have it open for writing while it is read. A failed open
            // is not cached, so the next call tries again. Every reader reaches this under the
            // _fss lock, which matters because the dictionary is not synchronized.
            FileStream fs = null;
            if (!_fss.ContainsKey(device))
                try
                {
                    fs = new FileStream(System.IO.Path.Combine(_basePath, device), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    _fss.Add(device, fs);
                }
                catch
                {
                    fs = null;
                }
            else _fss.TryGetValue(device, out fs);
            return fs;
        }

        /// <summary>
        /// Sets the Filestream to device to the offset given.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private FileStream SetFileStreamToOffset(string device, decimal offset)
        {
            FileStream fs = GetFileStream(device);
            if (fs != null)
            {
                // Convert.ToInt64 rounds a fractional decimal to the nearest integer (ties to
                // even) and throws OverflowException outside the long range; offsets are byte
                // positions taken from the index.
                long off = Convert.ToInt64(offset);
                // Seeks absolutely from the start of the file, so the result does not depend on
                // where the previous read left the shared stream.
                fs.Seek(off, SeekOrigin.Begin);
            }
            return fs;
        }

        /// <summary>
        /// Convenience overload that takes device and offset from an index entry; it does not take
        /// the _fss lock itself.
        /// </summary>
        private FileStream SetFileStreamToOffset(SerializebleIndexEntry entry)
        {
            return SetFileStreamToOffset(entry.device, entry.offset);
        }
        #endregion

        #region Indexing and TelvirenFrame generation

        public List<SerializebleIndexEntry> GetEntries(String file)
        {
            return GetEntries(file, true);
        }

        /// <summary>
        /// Builds the entry list from an index file in the recording folder. It drops entries with
        /// a null device or a device name containing "cam-", optionally swaps the LADY_BUG entries
        /// for those in LadyBugIndex, and then removes entries whose device file is absent. A
        /// missing index file makes File2List throw.
        /// </summary>
        public List<SerializebleIndexEntry> GetEntries(String file, bool includeLadyBug)
        {
            List<SerializebleIndexEntry> sie = File2List(file);
            if (sie != null && sie.Count > 0)
            {
                sie.RemoveAll(e => e.device == null || e.device.Contains("cam-"));
                // The LadyBugIndex swap is attempted only when the main index has at least one
                // entry for the LADY_BUG device.
                List<SerializebleIndexEntry> sieExif = sie.FindAll(e => e.device == Core.Utils.ZenneVik.Properties.Settings.Default.LADY_BUG);
                if (sieExif.Count > 0)
                {
                    if (includeLadyBug && File.Exists(System.IO.Path.Combine(_basePath, "LadyBugIndex")))
                    {
                        sieExif = File2List("LadyBugIndex");
                        // LadyBugIndex entries are appended after the main index entries, not
                        // merged by time.
                        sie.AddRange(sieExif);
                        // Entries read from LadyBugIndex that carry the LADY_BUG device name are
                        // removed as well, so only its other devices survive the swap.
                        sie.RemoveAll(e => e.device.Equals(Core.Utils.ZenneVik.Properties.Settings.Default.LADY_BUG));
                    }
                }
            }
            ValidateList(ref sie);
            return sie;
        }

        /// <summary>
        /// Checks each distinct device name against a file under _basePath and drops all entries of
        /// devices whose file does not exist. The stream is opened only to prove it can be opened,
        /// then closed at once. An exception from opening an existing file propagates out of the
        /// method.
        /// </summary>
        private void ValidateList(ref List<SerializebleIndexEntry> list)
        {
            IEnumerable<string> deviceNamesDistinct = (from e in list select e.device).Distinct();
            string[] devNames = new string[deviceNamesDistinct.Count()];
            // devNames is a snapshot taken before any removal, so indexing it stays valid while
            // entries are removed from list.
            devNames = deviceNamesDistinct.ToArray<string>();
            for (int i = 0; i < deviceNamesDistinct.Count(); i++)
            {
                FileStream fs = null;
                if (File.Exists(System.IO.Path.Combine(_basePath, devNames[i])))
                {
                    fs = new FileStream(System.IO.Path.Combine(_basePath, devNames[i]), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                if (fs == null)
                {
                    Console.WriteLine("Remove camera {0} from List<SerializebleIndexEntry> list, because cam file does not exist or cannot be opened", devNames[i]);
                    // RemoveAll runs immediately, so the lambda's capture of the loop variable i
                    // sees the current device.
                    list.RemoveAll(e => e.device == devNames[i]);
                }
                else
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// creates a list with everything written via an FSSerializer in "File" in the recording,
        /// preferable LadybugIndex or Index.  
        /// </summary>
        /// <returns></returns>
        private List<SerializebleIndexEntry> File2List(String file)
        {

            // Reads back-to-back BinaryFormatter records until end of file. The first record that
            // fails to deserialize ends the loop, so a truncated or corrupt tail still yields
            // every complete record before it. A missing file throws from the FileStream
            // constructor.
            FileStream fs = new FileStream(System.IO.Path.Combine(_basePath, file), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            List<SerializebleIndexEntry> result = new List<SerializebleIndexEntry>();
            BinaryFormatter deserializer = new BinaryFormatter();
            while (fs.Position != fs.Length)
            {
                try
                {
                    SerializebleIndexEntry sie = (SerializebleIndexEntry)deserializer.Deserialize(fs);
                    result.Add(sie);
                }
                catch (Exception)
                {
                    fs.Close();
                    break;
                }
            }
            fs.Close();
            return result;
        }
        
        public bool RetrieveSavedFrameDataSets(out FramesDataSet framesDataSet)
        {
            return RetrieveSavedFrameDataSets(_basePath, out framesDataSet);
        }

        /// <summary>
        /// Loads a saved frames.xml from the given folder into a new FramesDataSet. It returns
        /// false with a null data set when the path is null or the file is absent.
        /// </summary>
        public bool RetrieveSavedFrameDataSets(string path, out FramesDataSet framesDataSet)
        {
            if(path == null) 
            {
                framesDataSet = null;
                return false;
            }
            
            string filePath = System.IO.Path.Combine(path, "frames.xml");
            framesDataSet = null;
            if(!File.Exists(filePath))
            {
                return false;
            }

            Stream framesFileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read); //this needs to be deserialized
            if(framesFileStream != null)
            {
                framesDataSet = new FramesDataSet();
                framesDataSet.RemotingFormat = SerializationFormat.Binary;
                framesDataSet.ReadXml(framesFileStream);
                framesFileStream.Close();

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The list is sorted by name and free of duplicates, because Distinct keeps the order of
        /// first occurrence in the sorted sequence.
        /// </summary>
        public List<string> GetDevices(List<SerializebleIndexEntry> entryList)
        {
            return (from e in entryList orderby e.device select e.device).Distinct().ToList();
        }

        /// <summary>
        /// Reads every RawGPS entry and groups the entries by NMEA sentence tag, meaning the
        /// characters from the leading '$' up to the first comma; for example "$GPGGA,..." goes
        /// under "$GPGGA". Sentences that do not start with '$' are left out.
        /// </summary>
        public IDictionary<string,List<SerializebleIndexEntry>> GroupRawGPSBySentence(List<SerializebleIndexEntry> entries)
        {
            var dict = GroupEntriesByDevice(entries);
            var r = new Dictionary<string, List<SerializebleIndexEntry>>();
            if (dict.ContainsKey("RawGPS"))
            {
                foreach (var e in dict["RawGPS"])
                {
                    var n = GetNextGPSFromStream(e) as SerializebleRawGPS;
                    if (n.NMEA.Count() > 0 && n.NMEA[0].Equals('$'))
                    {
                        string sKey = "";
                        int i = 0;
                        // The do-while copies at least the '$' and stops at a comma or at the end
                        // of the array, so a sentence without any comma becomes a key in full.
                        do
                        {
                            sKey += n.NMEA[i];
                            i++;
                        } while (i != n.NMEA.Length && n.NMEA[i] != ',');
                        if (!r.ContainsKey(sKey))
                        {
                            r.Add(sKey, new List<SerializebleIndexEntry>());
                        }
                        r[sKey].Add(e);
                    }
                }
            }
            return r;
        }

        #region Frame Creation

        #region Create List of Frames from device

        /// <summary>
        /// Groups index entries into frames numbered from 0, after writing a signal summary to
        /// Signals.csv. The first applicable strategy wins: index order when a TRY_INDEX_FRAMES
        /// marker exists; the triggered-recording builder when it reports a trigger and returns
        /// frames; LadyBug grouping when every camera entry is a LadyBug entry; otherwise fixed
        /// time windows.
        /// </summary>
        public Dictionary<int, List<SerializebleIndexEntry>> CreateFrameList(List<SerializebleIndexEntry> entryList)
        {
            var signals = TelvirenSignalFactory.Create(this, entryList);

            var fi = new FileInfo(System.IO.Path.Combine(_basePath, "Signals.csv"));
            SignalSummaryCSVWriter.Write(fi, signals);

            if (ShouldGenerateFramesFromIndexOrder())
                return GenerateFramesListFromIndexOrder(entryList, signals);

            var frameFactory = new TriggeredRecordingFrameBuilder(signals);
            if (frameFactory.IsTriggeredRecording)
            {
                var fl = frameFactory.CreateFrameList(entryList);
                if (fl != null && fl.Any()) // found trigger, but failed to create frames: not a trigger recording
                    return fl;
            }

            var camEntryList = entryList.FindAll(
                              sie => GenericFunctions.DeviceIsCamera(sie.device));
            // All returns true for an empty sequence, so a list with no camera entries also takes
            // the LadyBug path, which yields an empty dictionary when no "LadyBug" device is
            // present.
            if (camEntryList.All(sie => sie.device == "LadyBug"))
                return CreateFrameListForLadyBugRecording(entryList);

            var setStartFrame = false;
            double minFPS = 0;
            int frame = 0;
            var output = new Dictionary<int, List<SerializebleIndexEntry>>();
            // CalculateFPSS yields the mean interval in milliseconds per device, so minFPS is the
            // shortest mean camera interval. At least one camera device exists here, because an
            // empty camera list already returned through the LadyBug path, so Min has input.
            var fpss = CalculateFPSS(entryList);
            minFPS = fpss.Where(x => GenericFunctions.DeviceIsCamera(x.Key)).Select(y => y.Value).Min();
            DateTime frameTimeTreshold = DateTime.MinValue;
            var currentframeList = new List<SerializebleIndexEntry>();
            // Entries are taken in list order. Entries before the first camera entry are skipped,
            // and that camera entry opens the first window, which ends 0.95 × minFPS ms after its
            // stamp. Each entry earlier than the window end joins the frame. The first entry at or
            // after it, from any device, closes the frame and opens the next window from its own
            // stamp. E.g. with minFPS 100, a camera entry at 0 ms sets the end at 95; entries at
            // 40 and 90 join; an entry at 100 closes frame 0 and sets the next end at 195.
            foreach (var entry in entryList)
            {
                if (!setStartFrame)
                {
                    if (GenericFunctions.DeviceIsCamera(entry.device))
                    {
                        setStartFrame = true;
                        currentframeList = CreateNewFrame(minFPS, entry, out frameTimeTreshold);
                    }
                    else
                        continue;
                }

                // The entry that opened the first window is also added here, since its stamp is
                // before the window end whenever minFPS is positive.
                if (entry.stamp < frameTimeTreshold)
                {
                    currentframeList.Add(entry);
                }
                else
                {
                    output.Add(frame++, currentframeList);
                    currentframeList = CreateNewFrame(minFPS, entry, out frameTimeTreshold);
                    currentframeList.Add(entry);
                }
            }
            // The frame still open when the loop ends is not added to the output.
            return output;
        }

        /// <summary>
        /// Returns true when a TRY_INDEX_FRAMES marker file exists in the recording folder or one of its parent folders.
        /// </summary>
        /// <returns></returns>
        private bool ShouldGenerateFramesFromIndexOrder()
        {
            // A relative _basePath resolves against the current directory; the walk stops after
            // the root, whose Parent is null.
            var dir = new DirectoryInfo(_basePath);
            while (dir != null)
            {
                var path = System.IO.Path.Combine(dir.FullName, "TRY_INDEX_FRAMES");
                var fi = new FileInfo(path);
                if (fi.Exists)
                    return true;
                dir = dir.Parent;
            }

            return false;
        }

        /// <summary>
        /// Prints per-device entry counts, then tries a strict alignment. If all camera signals
        /// report the same sample count and the number of RawGPS entries equals it, frame i holds
        /// the i-th entry of each camera device plus the i-th RawGPS entry. Otherwise it falls back
        /// to a sequential scan that closes frames on camera repeats.
        /// </summary>
        private Dictionary<int, List<SerializebleIndexEntry>> GenerateFramesListFromIndexOrder(
          List<SerializebleIndexEntry> entryList,
          IDictionary<string, Telviren.SystemSignals.Interfaces.ITelvirenRecordedSignal> signals)
        {
            foreach (var x in entryList.GroupBy(x => x.device))
                Console.WriteLine("{0}: {1}", x.Key, x.Count());
            var cams = signals.Keys.Where(x => GenericFunctions.DeviceIsCamera(x));
            var camSignals = signals.Where(x => cams.Any(y => y == x.Key));
            var allSameLength = camSignals.All(x => x.Value.Indexed.Samples == camSignals.First().Value.Indexed.Samples);
            int frame = 0;
            var output = new Dictionary<int, List<SerializebleIndexEntry>>();
            if (allSameLength)
            {
                var rawGps = entryList.Where(x => x.device == "RawGPS").ToList();
                if (rawGps.Count == camSignals.First().Value.Indexed.Samples)
                {
                    // GroupBy keeps each device's entries in list order, so position i in every
                    // group is that device's i-th entry; the loop length comes from the first
                    // group.
                    var camEntryListForCamsWithSignal = entryList.Where(x => camSignals.Any(y => y.Key == x.device)).ToList().GroupBy(x => x.device).ToList();
                    var camSetOfEntryLists = camEntryListForCamsWithSignal.ToDictionary(x => x.Key, x => x.ToList());
                    for (int i = 0; i < camEntryListForCamsWithSignal.First().Count(); i++)
                    {
                        var l = new List<SerializebleIndexEntry>();
                        foreach (var pair in camSetOfEntryLists)
                        {
                            l.Add(pair.Value[i]);
                        }
                        l.Add(rawGps[i]);
                        output.Add(i, l);
                    }
                    return output;
                }

            }

            var current = new List<SerializebleIndexEntry>();
            SerializebleIndexEntry? gpsCue = null;
            // RawGPS entries are kept out of frames in this scan. Each one is read, and one whose
            // sentence starts with "$EVT" becomes the cue placed at the start of every following
            // frame until a newer "$EVT" arrives. Non-camera entries are skipped, and a camera
            // device appearing a second time in the current list closes it.
            foreach (var sie in entryList)
            {
                if (sie.device == "RawGPS")
                {
                    var sie2 = GetNextGPSFromStream(sie.device, sie.offset) as SerializebleRawGPS;
                    var s = sie2 != null ? new string(sie2.NMEA) : null;
                    if (!string.IsNullOrEmpty(s) && s.StartsWith("$EVT"))
                        gpsCue = sie; // GPS present
                    continue;
                }
                if (!GenericFunctions.DeviceIsCamera(sie.device))
                    continue;
                // A frame closed by a repeated camera is kept only if it holds a RawGPS entry,
                // which means a cue existed when it was opened. Frames opened before the first
                // "$EVT" are therefore logged and dropped.
                if (current.Select(x => x.device).Contains(sie.device))
                {
                    // start new frame
                    if (current.Any(x => x.device == "RawGPS")) // only actually add frames with GPS
                    {
                        // Compares the number of camera signals with the frame's size minus its
                        // single RawGPS entry and logs any difference.
                        if (cams.Count() != current.Count() - 1) // minus the rawgps
                            Console.WriteLine("Missing {1} cams for frame {0}", frame, (current.Count() - 1) - cams.Count());
                        output.Add(frame++, current);
                    }
                    else
                        Console.WriteLine("No GPS in frame {0}", frame);
                    current = new List<SerializebleIndexEntry>();
                    if (gpsCue.HasValue)
                        current.Add(gpsCue.Value);
                }
                current.Add(sie);
            }
            // ignore last frame as it can't be complete
            if (true)
            {
                // Frame keys run from 0 to Count-1 without gaps because frame++ assigns them in
                // order. Each frame loses any "GPS" entries and gains the GPS entry at index
                // (int)(1.25 × j): frame 3 takes entry 3 (3.75 truncated) and frame 4 takes entry
                // 5. Frames past the end of the GPS list get none.
                var camEntryList = entryList.Where(x => x.device == "GPS").ToList();
                // downsample the gps feed to 0.8 frames per second, because opencv gets in a lazy mood due to interframe timing errors with higher fps ?
                var double_rate = 1.25;
                for (int j = 0; j != output.Count; j++)
                {
                    output[j] = output[j].Where(x => !x.device.Equals("GPS")).ToList();
                    int frameNr = (int)(double_rate * j);
                    if (frameNr < camEntryList.Count)
                        output[j].Add(camEntryList[(int)((double_rate) * j)]);
                }
                return output;
            }

        }

        /// <summary>
        /// Inverts the per-device entry counts: each key is a count, and its value lists the
        /// devices with exactly that many entries. With filtering, a whole group survives if any of
        /// its devices starts with "cam" or is "LadyBug" or "GPS", so other devices sharing that
        /// count stay in it. E.g. cam1 and a device X with 500 entries each give 500 → [cam1, X],
        /// kept whole.
        /// </summary>
        public IDictionary<int, List<string>> GroupDevicesByFrequency(List<SerializebleIndexEntry> entries, bool filterOutNonCamAndGps)
        {
            var entriesPerDevice = GroupEntriesByDevice(entries);
            var output = new Dictionary<int, List<string>>();
            var groups = entriesPerDevice.GroupBy(x => x.Value.Count);
            foreach (var group in groups)
                output[group.Key] = group.Select(y => y.Key).ToList();

            if (!filterOutNonCamAndGps)
                return output;

            var filtered = output.Where(x => x.Value.Any(y => y.StartsWith("cam") || y.Equals("LadyBug") || y.Equals("GPS")))
                                 .ToDictionary(y => y.Key, y => y.Value);

            return filtered;
        }

        /// <summary>
        /// Entries keep their input order within each device list; a null device name makes the
        /// dictionary lookup throw ArgumentNullException.
        /// </summary>
        public Dictionary<string, List<SerializebleIndexEntry>> GroupEntriesByDevice(List<SerializebleIndexEntry> entries)
        {
            var d = new Dictionary<string, List<SerializebleIndexEntry>>();
            foreach (var e in entries)
            {
                if (d.ContainsKey(e.device))
                {
                    d[e.device].Add(e);
                    continue;
                }
                d.Add(e.device, new List<SerializebleIndexEntry> { e });
            }

            return d; 
        }

        /// <summary>
        /// a ladybug frame consists of all images received because of a ladybug exposure event, plus gps and time events from that ladybug kit. 
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, List<SerializebleIndexEntry>> CreateFrameListForLadyBugRecording(
          List<SerializebleIndexEntry> entries)
        {
            // Builds one frame per LadyBug entry, in list order. Devices with exactly as many
            // entries as LadyBug contribute their entry at the same position. Every other device
            // contributes all entries stamped from this LadyBug stamp up to, but not including,
            // the next one. Entries stamped before the first LadyBug entry land in no frame, and
            // without a "LadyBug" device the result is empty.
            var output = new Dictionary<int, List<SerializebleIndexEntry>>();
            var entriesPerDevice = GroupEntriesByDevice(entries);
            // frames must be in groups of lady bug images
            if (entriesPerDevice.ContainsKey("LadyBug"))
            {
                // ladybug device is looked up by index
                var ladyBugEntries = entriesPerDevice["LadyBug"];

                // list the other entries which have the same number of images
                var otherInts = entriesPerDevice.Where(p => p.Key != "LadyBug" && p.Value.Count == ladyBugEntries.Count)
                                                .Select(p => p.Key)
                                                .ToList();

                // list the other entries which are not divisible by this exact number
                var otherNonInts = entriesPerDevice.Keys
                                                .Where(k => k != "LadyBug")
                                                .Except(otherInts)
                                                .ToList();

                // for each ladybug frame
                for (int frameIndex = 0; frameIndex < ladyBugEntries.Count; frameIndex++)
                {
                    // create a frame containing ladybug image
                    output.Add(frameIndex, new List<SerializebleIndexEntry> { ladyBugEntries[frameIndex] });
                    // look up the <frameIndex>th entry in the other most frequent entries
                    foreach (var device in otherInts)
                    {
                        output[frameIndex].Add(entriesPerDevice[device][frameIndex]);
                    }
                    // look up all entries between this ladybug frame and the next, and assume that these are lower in frequency
                    foreach (var device in otherNonInts)
                    {
                        // The last LadyBug frame uses DateTime.MaxValue as its upper bound, so it
                        // collects every later entry of those devices.
                        var nextStamp = frameIndex + 1 < ladyBugEntries.Count
                                           ? ladyBugEntries[frameIndex + 1].stamp
                                           : DateTime.MaxValue;

                        output[frameIndex].AddRange(
                          entriesPerDevice[device]
                            .Where(e => e.stamp >= ladyBugEntries[frameIndex].stamp &&
                                         e.stamp < nextStamp));
                    }
                }
            }
            return output;
        }

        #endregion

        /// <summary>
        /// Places every device on one integer time grid and makes a frame of each grid point that
        /// carries a camera entry. Each device's first key comes from its start offset against the
        /// earliest first stamp, and each later entry moves a fixed step along the grid, so devices
        /// with related rates land on shared keys. Devices with fewer than two entries get no rate
        /// from CalculateFPSSNew and appear in no frame.
        /// </summary>
        public void CreateFrameListNew(
          List<SerializebleIndexEntry> entryList,
          out Dictionary<int, List<SerializebleIndexEntry>> frameList)
        {
            int currentFrame = 0;
            frameList = new Dictionary<int, List<SerializebleIndexEntry>>();

            //calculate fps's, and get entries per device
            var fpss = CalculateFPSSNew(entryList);
            var perDevice = GetEntriesPerDevice(entryList);

            //container to store entries : framelist
            var frameContainer = new Dictionary<long, List<SerializebleIndexEntry>>();

            //container to store frame offset per device
            var framesOffset = new Dictionary<string, long>();

            //one divisor for all fpss
            var fpsDivisor = new Dictionary<string, long>();

            //container for first timestamp per device:
            var firstEntry = new Dictionary<string, DateTime>();

            //container for offset of first stamp to first stamp of any device
            var offsetPerDevice = new Dictionary<string, long>();

            var firstEntryAll = DateTime.MaxValue;

            //get first entries and offsets
            foreach (var dev in fpss.Keys)
            {
                // perDevice lists are sorted by stamp, so element 0 is each device's earliest
                // entry; firstEntryAll ends as the earliest first stamp of any rated device.
                firstEntry.Add(dev, perDevice[dev].ElementAt(0).stamp);
                if (firstEntryAll.CompareTo(firstEntry[dev]) > 0)
                    firstEntryAll = firstEntry[dev];
            }
            foreach (var dev in fpss.Keys)
            {
                // Millisecond distance from the earliest device start, truncated to a whole
                // number.
                offsetPerDevice.Add(dev, ((long)(perDevice[dev].ElementAt(0).stamp - firstEntryAll).TotalMilliseconds));
            }

            //determine fps multi for entire set
            {
                var allDivisors = new List<long>();
                long fpsMult = 1; //multi for fpss, assume 1

                //get all denominators of fpss
                foreach (var dev in fpss.Keys)
                {
                    if (!allDivisors.Contains(fpss[dev].Denominator))
                        allDivisors.Add(fpss[dev].Denominator);
                }
                //sort it
                allDivisors.Sort();
                //reverse it
                allDivisors.Reverse();

                //get maximum multi for fps so that all denominators can divide the multi (false)
                foreach (long nextMult in allDivisors)
                {
                    // Builds a common multiple of the distinct denominators, largest first,
                    // multiplying in each one that the running value is not yet divisible by. E.g.
                    // 30, 10, 3 gives 30, and 6, 4 gives 24.
                    if((fpsMult%nextMult)!=0)
                        fpsMult *= nextMult;
                }

                //calculate the actual frame ms interval for all devices
                foreach (var dev in fpss.Keys)
                {
                    // (long) casts truncate toward zero, so each device's start key and step are
                    // whole grid units; entries from different devices share a frame only when
                    // their keys are exactly equal.
                    var offset = new Fraction(offsetPerDevice[dev], 1000) / fpss[dev] * new Fraction(fpsMult, fpss[dev].Denominator);
                    fpsDivisor.Add(dev, (long)(fpss[dev] * new Fraction(fpsMult, 1).ToDouble()));
                    framesOffset.Add(dev, (long)offset.ToDouble());
                }


                //sort in containers
                foreach (var dev in fpss.Keys)
                {
                    foreach (var sie in perDevice[dev])
                    {
                        if (!frameContainer.ContainsKey(framesOffset[dev]))
                            frameContainer.Add(framesOffset[dev], new List<SerializebleIndexEntry>());
                        frameContainer[framesOffset[dev]].Add(sie);

                        // Each entry advances its device's key by one step, so the n-th entry sits
                        // at start + n × step regardless of its actual timestamp.
                        framesOffset[dev] += fpsDivisor[dev] * fpss[dev].Numerator;
                    }
                }

                //make frame keys in ascending order !
                var keyz = frameContainer.Keys.ToList();
                // Dictionary keys come out in no defined order, so they are sorted before frames
                // are numbered by grid time.
                keyz.Sort();

                //(continuous jumping from one frame to the other)
                {
                    var anyCam = false;
                    // Grid points holding only non-camera entries are skipped, so frame numbers
                    // stay consecutive over the points that have a camera entry.
                    foreach (long key in keyz)
                    {
                        anyCam = false;
                        foreach (SerializebleIndexEntry sie in frameContainer[key])
                            anyCam = anyCam || GenericFunctions.DeviceIsCamera(sie.device);
                        if (anyCam)
                            frameList.Add(currentFrame++, frameContainer[key]);
                    }
                }
            }
        }

        /// <summary>
        /// Repeatedly asks GetNextGPSFrame for the next frame with a "GPS" entry and pairs each
        /// usable one with the frame distance to the next usable one. Usable means a
        /// SerializebleGPSInfo with nonzero latitude and longitude, or any SerializebleRawGPS;
        /// GetGPSInfo prefers a RawGPS record when a frame has both. E.g. GPS in frames 0, 3 and 5,
        /// with frame 3 at zero coordinates, gives (0,5),(5,0); the last pair's second stays 0.
        /// </summary>
        public List<Pair<int, int>> FramesWithGPS(Dictionary<int, List<SerializebleIndexEntry>> frames)
        {
            var ret = new List<Pair<int, int>>();
            int timeBetweenFrames = 0;
            int offset;
            var previousOffset = -1;
            // Starting from -1 lets frame 0 be found, since GetNextGPSFrame returns only keys
            // greater than the one given.
            while ((offset = GetNextGPSFrame(previousOffset, frames)) >= 0)
            {
                SerializebleGPS s = GetGPSInfo(offset, frames);
                SerializebleGPSInfo sgi = s as SerializebleGPSInfo;
                // The distance accumulates across unusable frames and is reset after each usable
                // one, so the count taken from the -1 start is always discarded.
                timeBetweenFrames += offset - previousOffset;
                if (sgi != null && sgi.lattitude != 0 && sgi.longtitude != 0)
                {
                    if (ret.Count != 0) ret.Last().second = timeBetweenFrames;
                    ret.Add(new Pair<int, int>(offset, 0));
                    timeBetweenFrames = 0;
                }
                else if (s is SerializebleRawGPS)
                {
                    if (ret.Count != 0) ret.Last().second = timeBetweenFrames;
                    ret.Add(new Pair<int, int>(offset, 0));
                    timeBetweenFrames = 0;
                }
                previousOffset = offset;
            }

            return ret;
        }

        /// <summary>
        /// Marks GPS fixes that come 500 ms or less after the last accepted fix; each fix more than
        /// 500 ms later becomes the new reference. The first pair is never marked, and neither is
        /// the last, because the inner loop stops before the final index. The walk also stops when
        /// a read does not yield a SerializebleGPSInfo. E.g. stamps 0, 200 and 700 ms mark only the
        /// frame at 200. myFrames must not be empty.
        /// </summary>
        public List<int> InCorrectGPS(List<Pair<int, int>> myFrames, Dictionary<int, List<SerializebleIndexEntry>> frames)
        {
            var wrong = new List<int>();
            int i = 1;
            SerializebleGPSInfo current = GetGPSInfo(myFrames[0].first, frames) as SerializebleGPSInfo;
            while (current != null && i < myFrames.Count)
            {
                var next = GetGPSInfo(myFrames[i].first, frames) as SerializebleGPSInfo;
                while (next != null && (next.stamp - current.stamp).TotalMilliseconds <= 500 && i < myFrames.Count - 1)
                {
                    wrong.Add(myFrames[i].first);
                    next = GetGPSInfo(myFrames[++i].first, frames) as SerializebleGPSInfo;
                }
                current = next;
                i++;
            }
            return wrong;
        }

        /// <summary>
        /// Removes the fixes that InCorrectGPS marks and folds their distances into the previous
        /// kept pair, so each kept second still reaches the next kept frame. E.g.
        /// (0,5),(5,3),(8,4),(12,0) with frame 5 marked gives (0,8),(8,4),(12,0). Returns null when
        /// there are no GPS frames; the first pair is always kept.
        /// </summary>
        private List<Pair<int, int>> FramesUsedForInterpolation(Dictionary<int, List<SerializebleIndexEntry>> frames, List<Pair<int, int>> framesWithGPS)
        {
            var ret = new List<Pair<int, int>>();

            if (framesWithGPS.Count == 0)
                return null;

            var wrongPositions = InCorrectGPS(framesWithGPS, frames);
            int i = 0;
            int copyOffSet = 0;
            Pair<int, int> current = framesWithGPS[0];
            while (i != framesWithGPS.Count - 1)
            {
                i++;
                Pair<int, int> next = framesWithGPS[i];
                if (!wrongPositions.Contains(next.first))
                {
                    ret.Add(new Pair<int, int>(current.first, current.second + copyOffSet));
                    current = next;
                    copyOffSet = 0;
                }
                else
                {
                    copyOffSet += next.second;
                }
            }
            if (!wrongPositions.Contains(framesWithGPS[framesWithGPS.Count - 1].first))
                ret.Add(framesWithGPS[framesWithGPS.Count - 1]);
            return ret;
        }

        /// <summary>
        /// Fills the Location and Image tables for every frame. When every frame has a GPS or
        /// RawGPS entry, each frame's own record is written directly; an empty frame dictionary
        /// also takes this branch and writes nothing. Otherwise positions are interpolated between
        /// usable fixes. If there are no usable fixes, every non-empty frame gets a
        /// default-constructed SerializebleGPSInfo.
        /// </summary>
        public void Interpolate(FramesDataSet dataSet, Dictionary<int, List<SerializebleIndexEntry>> frames)
        {
            DataTable locationTable = dataSet.Tables["Location"];
            DataTable imageTable = dataSet.Tables["Image"];

            if (frames.All(f => f.Value.Any(e => e.device == "GPS" || e.device == "RawGPS")))
            {
                foreach (var frame in frames)
                {
                    if (frame.Value.Count > 0)
                        AddFrameDatasetRows(GetGPSInfo(frame.Key, frames), locationTable, imageTable, frame);
                }
                return;
            }

            //lets interpolate:
            var framesWithGPS = FramesWithGPS(frames);
            List<Pair<int, int>> usedFrames = FramesUsedForInterpolation(frames, framesWithGPS);

            if (usedFrames == null)
            {
                var defaultGps = new SerializebleGPSInfo();
                foreach (var frame in frames)
                {
                    if (frame.Value.Count > 0)
                        AddFrameDatasetRows(defaultGps, locationTable, imageTable, frame);
                }
                return;
            }

            // Each point carries the frame key and the frame distance to the next kept fix.
            // excludeRaw is true, so the "GPS" record is read even when the frame also holds
            // RawGPS. usedFrames contains only frames with a "GPS" entry, so the no-GPS exception
            // cannot occur here.
            var interPolated = new List<GISInterpolationPoint>();
            for (int i = 0; i != usedFrames.Count; i++)
            {
                var p = new GISInterpolationPoint();
                var sgi = GetGPSInfo(usedFrames[i].first, frames, true) as SerializebleGPSInfo;
                p.FrameKey = usedFrames[i].first;
                p.NextFrame = usedFrames[i].second;
                p.Lat = sgi.lattitude;
                p.Lon = sgi.longtitude;
                p.stamp = sgi.stamp;
                interPolated.Add(p);
            }

            var interpol = DoubleCatmulRomWithAcceleration.InterPolate(interPolated, _basePath + "\\interPolationReport.html");

            // gpsi is one object reused across frames. DataTable rows copy the values when added,
            // so later changes to its fields do not alter rows already written.
            var gpsi = GetGPSInfo(usedFrames[0].first, frames, true) as SerializebleGPSInfo;
            var dontUseNonOriginalFrames = 0;
            var gpsicounter = 0;
            // Frames before the first kept fix reuse that fix's record with its NMEA text blanked.
            // From there each frame consumes the next interpolated point in order, taking
            // position, stamp and heading from the point. Only a kept frame whose point is marked
            // Original rereads its full record from the stream; other frames keep the previous
            // record's remaining fields with NMEA cleared. After interpol.Length - 1 points are
            // used, the remaining frames repeat the last values written.
            foreach (var frame in frames)
            {
                if (frame.Key < usedFrames[0].first)
                {
                    gpsi.NMEA = "";
                    AddFrameDatasetRows(gpsi, locationTable, imageTable, frame);
                    dontUseNonOriginalFrames++;
                }
                else if (gpsicounter < interpol.Length - 1)
                {
                    if (usedFrames.Any(pt => pt.first == frame.Key) && (interpol[gpsicounter].Original))
                    {
                        gpsi = GetGPSInfo(frame.Key, frames, true) as SerializebleGPSInfo;
                    }
                    else
                    {
                        gpsi.NMEA = "";
                    }
                    gpsi.lattitude = interpol[gpsicounter].Lat;        
                    gpsi.longtitude = interpol[gpsicounter].Lon;
                    gpsi.stamp = interpol[gpsicounter].stamp;
                    gpsi.heading = interpol[gpsicounter].Heading;

                    AddFrameDatasetRows(gpsi, locationTable, imageTable, frame);

                    gpsicounter++;
                }
                else
                {
                    AddFrameDatasetRows(gpsi, locationTable, imageTable, frame);
                    dontUseNonOriginalFrames++;
                }
            }
        }

        /// <summary>
        /// The pair holds longitude first and latitude second.
        /// </summary>
        public Pair<double, double> PairFromFrame(int framekey, Dictionary<int, List<SerializebleIndexEntry>> frames)
        {
            var gpsi = GetGPSInfo(framekey, frames) as SerializebleGPSInfo;
            return new Pair<double, double>(gpsi.longtitude, gpsi.lattitude);
        }

        /// <summary>
        /// Finds the record nearest in time of day to nextTime, searching forward from
        /// applanixRecordIndex. The first record later than nextTime is taken unless the one before
        /// it is strictly closer. It returns null when no later record exists, and writes the
        /// chosen index back so that successive calls with rising times resume there. E.g. records
        /// at 10.0 s and 10.2 s with nextTime 10.05 s pick the 10.0 s record.
        /// </summary>
        private Record FindApplanixRecord(List<Record> applanixRecords, DateTime nextTime, ref int applanixRecordIndex)
        {
            int index = applanixRecords.FindIndex(applanixRecordIndex, r => r.time > nextTime.TimeOfDay);
            if (index == -1)
                return null;
            if (index > 0)
            {
                TimeSpan before = nextTime.TimeOfDay - applanixRecords[index - 1].time;
                TimeSpan after = applanixRecords[index].time - nextTime.TimeOfDay;
                if (before.TotalMilliseconds < after.TotalMilliseconds)
                    index--;
            }
            applanixRecordIndex = index;
            return applanixRecords[index];
        }

        /// <summary>
        /// Returns the first .txt file directly in _basePath that ApplanixReader.IsApplanixFile
        /// accepts, or null. Directory.GetFiles guarantees no order, so with several matching files
        /// any one of them may be returned.
        /// </summary>
        private string CheckForAvailableApplanix()
        {
            string[] files = Directory.GetFiles(_basePath, "*.txt");
            foreach (string file in files)
            {
                if (ApplanixReader.IsApplanixFile(file))
                    return file;
            }
            return null;
        }

        #endregion

        #region Helper methods


        /// <summary>
        /// Writes one Location row keyed by a new GUID and stamped with the frame's first entry.
        /// Then it adds one Image row per camera entry, referring to that GUID with "/", the device
        /// name and the byte offset. Values are positional and must match the tables' column order,
        /// and an empty frame throws on Value[0].
        /// </summary>
        private static void AddFrameDatasetRows(double lat, double lon, double altitude, double heading, 
            double azimuth, double quality, int nrOfSatellites, double roll, double pitch, string NMEA, 
            
            DataTable locationTable, DataTable imageTable, KeyValuePair<int, List<SerializebleIndexEntry>> frame)
        {
            Guid locGuid = Guid.NewGuid();

            locationTable.Rows.Add(locGuid, lat, lon, frame.Value[0].stamp, heading, altitude, quality, azimuth, nrOfSatellites, roll, pitch, NMEA);

            foreach (SerializebleIndexEntry sie in frame.Value)
            {
                if (!GenericFunctions.DeviceIsCamera(sie.device))
                    continue;
                imageTable.Rows.Add(Guid.NewGuid(), locGuid,
                            "/", sie.device,
                            sie.offset);
            }
        }

        /// <summary>
        /// Same row layout, driven by a GPS record. Nothing is written when gps is null or the
        /// frame is empty. The stamp comes from the first camera entry, or from the first entry if
        /// the frame has no camera. A SerializebleGPSInfo supplies its own fields, while a
        /// SerializebleRawGPS gives zeros with its NMEA characters as text.
        /// </summary>
        private static void AddFrameDatasetRows(SerializebleGPS gps, DataTable locationTable, DataTable imageTable, KeyValuePair<int, List<SerializebleIndexEntry>> frame)
        {
            if (gps != null)
            {

                Guid locGuid = Guid.NewGuid();

                if (frame.Value.Any())
                {
                    var hasCamera = frame.Value.Any(sie => GenericFunctions.DeviceIsCamera(sie.device));
                    var stamp = hasCamera ? frame.Value.First(sie => GenericFunctions.DeviceIsCamera(sie.device)).stamp : frame.Value[0].stamp;
                    var sgi = gps as SerializebleGPSInfo;
                    if (sgi != null)
                    {
                        locationTable.Rows.Add(locGuid, sgi.lattitude, sgi.longtitude, stamp,
                        sgi.heading, sgi.altitude, sgi.heading, sgi.quality, sgi.numberOfSatallites, sgi.roll, sgi.pitch,
                        sgi.NMEA);
                    }
                    else
                    {
                        var srg = gps as SerializebleRawGPS;
                        if(srg!=null)
                        locationTable.Rows.Add(locGuid, 0d, 0d, stamp,
                        0d, 0d, 0d, 0d, 0d, 0d, 0d,
                        new string(srg.NMEA));
                    }
                    foreach (SerializebleIndexEntry sie in frame.Value)
                    {
                        if (!GenericFunctions.DeviceIsCamera(sie.device))
                            continue;
                        imageTable.Rows.Add(Guid.NewGuid(), locGuid,
                                    "/", sie.device,
                                    sie.offset);
                    }
                }
            }

        }

        /// <summary>
        /// Queries the GPS info from the frame with index frameNumber in frames
        /// </summary>
        /// <param name="frameNumber"></param>
        /// <returns></returns>
        private SerializebleGPS GetGPSInfo(int frameNumber, Dictionary<int, List<SerializebleIndexEntry>> frames)
        {
            return GetGPSInfo(frameNumber, frames, false);
        }

        /// <summary>
        /// Chooses the frame's GPS source: the first RawGPS entry unless excludeRaw is set, else
        /// the first GPS entry, else it throws InvalidOperationException. A missing frame key
        /// throws KeyNotFoundException. The record is read through GetNextGPSFromStream, so a read
        /// failure returns null.
        /// </summary>
        private SerializebleGPS GetGPSInfo(
          int frameNumber,
          Dictionary<int, List<SerializebleIndexEntry>> frames,
          bool excludeRaw)
        {
            List<SerializebleIndexEntry> frame = frames[frameNumber];
            SerializebleIndexEntry IE;
            if (!excludeRaw && (frame.Any(x => x.device == "RawGPS")))
                IE = frame.Where(e => e.device == "RawGPS").First<SerializebleIndexEntry>();
            else if (frame.Any(x => x.device == "GPS"))
                IE = frame.Where(e => e.device == "GPS").First<SerializebleIndexEntry>();
            else
                throw new InvalidOperationException("No GPS present");

            return GetNextGPSFromStream(IE);
        }

        private int GetFirstGPSFrame(Dictionary<int, List<SerializebleIndexEntry>> frames)
        {
            return GetNextGPSFrame(0, frames);
        }

        private int GetNextGPSFrame(int offset, Dictionary<int, List<SerializebleIndexEntry>> frames)
        {
            // Returns the first key, in the dictionary's enumeration order, that is strictly
            // greater than offset and has a "GPS" entry, or -1 when there is none.
            var query = from f in frames where f.Key > offset where (from e in f.Value where e.device == "GPS" select e).Count() > 0 select f.Key;
            foreach (int i in query)
                return i;
            return -1;
        }

        /// <summary>
        /// The window closes at 95% of the step after the entry's stamp, so a next capture that
        /// arrives up to 5% early still starts a new frame. E.g. a 100 ms step from a stamp at 0
        /// gives a threshold at 95 ms.
        /// </summary>
        private List<SerializebleIndexEntry> CreateNewFrame(double timeStep, SerializebleIndexEntry entry, out DateTime nextFrameStamp)
        {
            nextFrameStamp = entry.stamp.AddMilliseconds(timeStep * 0.95);
            return new List<SerializebleIndexEntry>();
        }


        #endregion

        #region Helper methods: calculate FPS of a device

        /// <summary>
        /// Devices are taken in name order, and each list is sorted by stamp. OrderBy is stable, so
        /// entries with equal stamps keep their original list order.
        /// </summary>
        private Dictionary<string, List<SerializebleIndexEntry>> GetEntriesPerDevice(List<SerializebleIndexEntry> entryList)
        {
            //this dictionary will contain all entries per device
            var ret = new Dictionary<string, List<SerializebleIndexEntry>>();

            //collect deviceNames
            var devCo = from e in entryList orderby e.device select e.device;
            var devCoUnique = devCo.Distinct<string>();

            foreach (string device in devCoUnique)
            {
                //select all entries that belong to device, order by time
                var entriesForDev = from e in entryList
                                    where e.device == device
                                    orderby e.stamp select e ;

                var ret2 = entriesForDev.ToList<SerializebleIndexEntry>();
                if(ret2.Count>0)
                    ret.Add(device,ret2);
            }

            return ret;
        }

        /// <summary>
        /// Each value is the mean interval in milliseconds between consecutive entries in list
        /// order, not a rate. E.g. stamps at 0, 100 and 300 ms give (100 + 200) / 2 = 150. A device
        /// with one entry gives 0/0, which is NaN. DateTime.MaxValue marks that no previous entry
        /// has been seen yet.
        /// </summary>
        public Dictionary<string, double> CalculateFPSS(List<SerializebleIndexEntry> entryList)
        {
            var ret = new Dictionary<string, double>();
            //collect deviceNames
            var devCo = from e in entryList orderby e.device select e.device;
            var devCoUnique = devCo.Distinct<string>();

            foreach (string device in devCoUnique)
            {
                //select all entries that belong to device
                var entriesForDev = from e in entryList where e.device == device select e;

                double summ = 0;
                double count = 0;

                var currentEntry = DateTime.MaxValue;
                foreach (SerializebleIndexEntry sie in entriesForDev)
                {
                    if (currentEntry != DateTime.MaxValue)
                    {
                        var time = sie.stamp - currentEntry;
                        summ += time.TotalMilliseconds;
                        count++;
                    }
                    currentEntry = sie.stamp;
                }

                ret.Add(device, (summ / count));
            }
            return ret;
        }

        /// <summary>
        /// For each device with at least two entries, sorts the intervals and takes the element
        /// just above the middle, at index Count/2 + 1. From it, period is that interval in whole
        /// seconds (at least 1) and interval is the rounded count per second (at least 1), giving
        /// Fraction(period, interval). E.g. 40 ms gives 1/25, and 2500 ms gives 2/1.
        /// </summary>
        public Dictionary<string,Fraction> CalculateFPSSNew(List<SerializebleIndexEntry> entryList)
        {
            var ret = new Dictionary<string, Fraction>();
            //collect deviceNames
            var devCo = from e in entryList orderby e.device select e.device;
            var devCoUnique = devCo.Distinct<string>();

            //container for times per device, per row
            var timeContainer = new List<Double>();

            long sampleInterval = 1;
            long samplePeriod = 1;

            foreach (string device in devCoUnique)
            {
                //select all entries that belong to device
                var entriesForDev = from e in entryList where e.device == device select e;

                var currentEntry = DateTime.MaxValue;

                // Cleared for each device because the one container is shared across the loop.
                timeContainer.Clear();

                //fill container with differences between stamps in dev, in ms
                foreach (SerializebleIndexEntry sie in entriesForDev)
                {
                    if (currentEntry != DateTime.MaxValue)
                    {
                        var time = sie.stamp - currentEntry;
                        timeContainer.Add(time.TotalMilliseconds);
                    }
                    currentEntry = sie.stamp;
                }

                //if there are stamps. if none, skip adding to container at end
                if (timeContainer.Count > 0)
                {
                    //calculate basis, if fps above 1, basis is 1000/fps, else 1000*fps      
                    timeContainer.Sort();
                    
                    //not more precise than seconds (thus 1 sec period max)
                    samplePeriod = (long)System.Math.Max(1, (System.Math.Floor((timeContainer.ElementAt<Double>(timeContainer.Count / 2 + 1)) / 1000)));

                    sampleInterval = System.Math.Max((long)(System.Math.Round(1000 / timeContainer.ElementAt<Double>(timeContainer.Count / 2 + 1))), 1);

                    ret.Add(device, new Fraction(samplePeriod, sampleInterval));
                }

            }

            return ret;
        }

        #endregion

        /// <summary>
        /// given a starting point, start a new frame if this one has all required entries and this one is neither from the same device,
        /// nor was certain fps estimate exceeded. 
        /// </summary>
        /// <param name="entryList"></param>
        /// <param name="frameList"></param>
        /// <param name="firstFrameWithAllDeviceEntries"></param>
        /// <param name="firstCam"></param>
        private void CreateFrameList(ref List<SerializebleIndexEntry> entryList,
                                    ref Dictionary<int, List<SerializebleIndexEntry>> frameList,
                                    ref int firstFrameWithAllDeviceEntries, 
                                    string firstCam,
                                    double fps)
        {
            // Frames start at the first entry of firstCam, and each entry is slotted into a fixed
            // array by its device's position in name order. SerializebleIndexEntry is a struct (it
            // is used as a nullable), so a slot never filled still has a null device, which is how
            // a missing device is detected for firstFrameWithAllDeviceEntries. The array is not
            // cleared between frames, so each closed frame receives the latest entry of every
            // device seen so far.
            int frame = 0;
            var devCo = from e in entryList orderby e.device select e.device;
            var devCoUnique = devCo.Distinct<String>();
            var dic = new Dictionary<string, int>();
            int i = 0;
            foreach (var dev in devCoUnique)
            {
                dic.Add(dev, i); i++;
            }
            SerializebleIndexEntry[] entries = new SerializebleIndexEntry[devCoUnique.Count()];
            var currentEntryForFrame = new List<string>();
            if (firstCam != "")
            {
                // find the entry corresponding to the starting camera
                var start_entry = entryList.Where(e => e.device == firstCam).FirstOrDefault();
                int start_index = entryList.IndexOf(start_entry);
                for (int j = start_index; j < entryList.Count; j++)
                {
                    // start a new frame if this entry is (1) from the starting camera, (2) is a camera and has already been seen, or 
                    // (3) if it is more than .8 of the estimated framerate more recent than the last entry. 
                    if (entryList[j].device == firstCam ||
                        (GenericFunctions.DeviceIsCamera(entryList[j].device) && currentEntryForFrame.Count > 0 && currentEntryForFrame.Contains(entryList[j].device)) ||
                        (frameList[frame].Count > 0 && (entryList[j].stamp.Subtract(frameList[frame].ElementAt(0).stamp).TotalMilliseconds > (fps * 0.8))))
                    {

                        // When frameList starts empty, the first boundary only creates key 1, so
                        // the frames are numbered from 1.
                        if (frameList.Count > 0)
                        {
                            if (firstFrameWithAllDeviceEntries == FRAME_NOT_SET)
                            {
                                bool missingDevice = false;
                                foreach (SerializebleIndexEntry e in entries)
                                {
                                    if (e.device == null)
                                    {
                                        missingDevice = true;
                                        break;
                                    }
                                }
                                if (!missingDevice) firstFrameWithAllDeviceEntries = frame;
                            }
                            frameList[frame].AddRange(entries);
                        }
                        frame++;
                        frameList.Add(frame, new List<SerializebleIndexEntry>());
                        currentEntryForFrame.Clear();
                        // Reassigning firstCam makes the device that opened this frame the one
                        // whose next appearance starts another frame.
                        firstCam = entryList[j].device;
                    }
                    // The device's slot is overwritten, and its name is recorded so that a
                    // repeated camera can be detected.
                    entries[dic[entryList[j].device]] = entryList[j];
                    currentEntryForFrame.Add(entryList[j].device);
                }
            }
            else System.Windows.Forms.MessageBox.Show("No Cameras found, what is wrong ?");
        }

        /// <summary>
        /// Builds frames from entries whose device name contains the LADY_BUG or GPS setting,
        /// sorted by their index field; consecutive entries with equal indices form one frame. When
        /// the index changes, the finished frame also receives the other entries stamped from its
        /// first entry's stamp up to the stamp of the entry that opens the next frame. Keys start
        /// at 0, so frameList must not already hold key 0, and the last frame receives no other
        /// entries.
        /// </summary>
        private void CreateLadyBugFrameList( ref List<SerializebleIndexEntry> entryList, ref Dictionary<int, List<SerializebleIndexEntry>> frameList)
        {
            
            int frame = 0;
            var lady_bug_list = entryList.Where(e => e.device.Contains(Core.Utils.ZenneVik.Properties.Settings.Default.LADY_BUG) 
                                                     || e.device.Contains(Core.Utils.ZenneVik.Properties.Settings.Default.GPS)).ToList();
            var other_list = entryList.Where(e => !e.device.Contains(Core.Utils.ZenneVik.Properties.Settings.Default.LADY_BUG) 
                                                  && !e.device.Contains(Core.Utils.ZenneVik.Properties.Settings.Default.GPS)).ToList();
            // List.Sort is not stable, so entries sharing an index may end up in any order, which
            // decides whose stamp starts that frame's window.
            lady_bug_list.Sort((e1, e2) => { return e1.index.CompareTo(e2.index); });

            frameList.Add(frame, new List<SerializebleIndexEntry>());

            int current_frame_id = lady_bug_list[0].index;
            for (int i = 0; i < lady_bug_list.Count; )
            {
                if (lady_bug_list[i].index != current_frame_id)
                {
                    if (frameList[frame].Count > 0) 
                    {
                        DateTime stamp = frameList[frame][0].stamp;
                        var cur = other_list.Where(e => e.stamp >= stamp && e.stamp < lady_bug_list[i].stamp);
                        frameList[frame].AddRange(cur);
                    }
                    frame++;
                    frameList.Add(frame, new List<SerializebleIndexEntry>());
                    current_frame_id = lady_bug_list[i].index;
                }
                frameList[frame].Add(lady_bug_list[i]);
                i++;
            }


        }

        
        #endregion 

        /// <summary>
        /// Takes longitude before latitude.
        /// </summary>
        public void SetDefaultGPSPosition(double longitude, double latitude)
        {
            _longitude = longitude;
            _latitude = latitude;
            
        }

        /// <summary>
        /// Every type the formatter asks this binder to bind must be exactly the legacy
        /// SerializebleProcessedLordeTec type from TelvirenStreamingUtils, which it maps to
        /// OldSerializebleImage. Any other assembly or type name raises SerializationException, so
        /// the fallback read fails for records that are not of that type.
        /// </summary>
        private sealed class OldSerializebleImageDeserializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (!assemblyName.Equals("TelvirenStreamingUtils, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"))
                    throw new SerializationException("can only deserialize assembly:TelvirenStreamingUtils, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
                if (!typeName.Equals("Core.Utils.Streaming.SerializebleProcessedLordeTec"))
                    throw new SerializationException("can only deserialize assembly:Core.Utils.Streaming.SerializebleProcessedLordeTec");
                return typeof(Core.Utils.Types.OldSerializebleImage);
            }
        }

        /// <summary>
        /// Runs when the runtime cannot find an assembly. One exact legacy name is rewritten to
        /// Core.Utils.Types, and then any already-loaded assembly with the same simple name is
        /// returned regardless of version, culture or key. It loads nothing from disk and returns
        /// null when nothing matches, so resolution then fails as usual.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly MyAssembly = null;

            string assembly_name = args.Name;
            if (assembly_name.Equals("Core.Utils.Types.Ladybug, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"))
            {
                assembly_name = args.Name.Replace("Core.Utils.Types.Ladybug", "Core.Utils.Types");
            }

            // The text before the first comma of an assembly's full name is its simple name, e.g.
            // "Core.Utils.Types" from the rewritten name.
            string namevalue = assembly_name.Split(',')[0];
            // Check if need to load the required assembly
            var assemblyRefs = AppDomain.CurrentDomain.GetAssemblies();

            for (int k = 0; k < assemblyRefs.Length; k++)
            {
                if (namevalue == assemblyRefs[k].FullName.Split(',')[0])
                {
                    MyAssembly = assemblyRefs[k];
                    break;
                }
            }
            return MyAssembly;
        }

    }

}
