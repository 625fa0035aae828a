/*
 * Defines a protobuf-net message hierarchy rooted at SerializableObject. Each ProtoInclude tag
 * names the wire field that carries one subtype, so a message deserialized as SerializableObject
 * comes back as its concrete command, request or answer. StorageCommand, PlayerCommand,
 * RecorderCommand and GrabberCommand each branch again with their own tags. Every GrabberCommand
 * subtype inherits CamID, and TelvirenObject adds an index and a timestamp for data items.
 * protobuf-net writes only members marked ProtoMember and skips the rest, and tag numbers are part
 * of the wire format.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Core.Utils.Types
{
    /// <summary>
    /// Each tag here must be unique, and the list order does not matter, as with 94 and 85 listed
    /// among lower numbers. Types with no tag in this list, such as SetIDAsGPSUser or
    /// SetDataChannel, cannot be read back as that subtype through a SerializableObject
    /// deserialize. Renumbering a tag changes the bytes, so data or peers using the old number
    /// would decode a different type or none.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    [ProtoInclude(80, typeof(StorageCommand))]
    [ProtoInclude(81, typeof(PlayerCommand))]
    [ProtoInclude(82, typeof(RecorderCommand))]
    [ProtoInclude(83, typeof(GrabberCommand))]
    [ProtoInclude(84, typeof(TelvirenObject))]
    [ProtoInclude(94, typeof(CurrentRecordingMode))]
    [ProtoInclude(90, typeof(FrameObject))]
    [ProtoInclude(91, typeof(SerializebleCompressedCameraServerConfig))]
    [ProtoInclude(92, typeof(SerializebleCompressedSensorServerConfig))]
    [ProtoInclude(93, typeof(GPSPositions))]
    [ProtoInclude(98, typeof(RegisterConvertor))]
    [ProtoInclude(85, typeof(GrabberError))]
    [ProtoInclude(97, typeof(GrabberAnswer))]
    [ProtoInclude(95, typeof(CurrentRecordingPath))]
    [ProtoInclude(99, typeof(GetRecordingPath))]
    [ProtoInclude(86, typeof(SaveRecordingSummary))]
    [ProtoInclude(87, typeof(EventMarker))]
    public class SerializableObject
    {
    }

    /// <summary>
    /// These tags belong to the StorageCommand level only. They must not repeat here or match a
    /// ProtoMember number of this class, which has none.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    [ProtoInclude(102, typeof(GetRecordingMode))]
    [ProtoInclude(103, typeof(GetCurrentRecording))]
    [ProtoInclude(104, typeof(SetIDAsSettings))]
    [ProtoInclude(100, typeof(SetIDAsViewer))]
    [ProtoInclude(105, typeof(SetRecordingPath))]
    [ProtoInclude(101, typeof(SetRecordingMode))]
    public class StorageCommand : SerializableObject
    {
    }

    /// <summary>
    /// Has no members and no tag under SerializableObject, so protobuf-net has no way to mark it as
    /// a subtype of the root.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    public class ImageObject : SerializableObject
    {
    }

    /// <summary>
    /// Tags 400-412 select the camera command. None may be 1, because CamID uses field number 1 in
    /// this same message level.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    [ProtoInclude(401, typeof(GrabberStatus))]
    [ProtoInclude(407, typeof(AutoExposure))]
    [ProtoInclude(408, typeof(TimeStampReset))]
    [ProtoInclude(405, typeof(FlipDayNight))]
    [ProtoInclude(406, typeof(MoveToLoction))]
    [ProtoInclude(412, typeof(SetCodec))]
    [ProtoInclude(400, typeof(GrabberRequest))]
    [ProtoInclude(402, typeof(RegisterGrabber))]
    [ProtoInclude(403, typeof(SetFrameRate))]
    [ProtoInclude(404, typeof(AutoWhite))]
    [ProtoInclude(409, typeof(ImageIndexReset))]
    [ProtoInclude(410, typeof(StringCmd))]
    [ProtoInclude(411, typeof(SetExposure))]
    public class GrabberCommand : SerializableObject
    {
        /// <summary>
        /// Written at the GrabberCommand level, so every subtype carries it. The subtype
        /// constructors that take an id store it here.
        /// </summary>
        [ProtoMember(1)]
        public int CamID;
    }


    /// <summary>
    /// Sits directly under the root with tag 97, not under GrabberCommand, so its subtypes carry no
    /// CamID.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    [ProtoInclude(150, typeof(CurrentRecording))]
    [ProtoInclude(152, typeof(CurrentExposure))]
    [ProtoInclude(151, typeof(CurrentFrameRate))]
    public class GrabberAnswer : SerializableObject
    {
    }


    /// <summary>
    /// Player command family, selected by tags 200-209 at this level.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    [ProtoInclude(200, typeof(OpenStream))]
    [ProtoInclude(203, typeof(GotoFrame))]
    [ProtoInclude(209, typeof(ResetStorage))]
    [ProtoInclude(204, typeof(GetCameraServerConfiguration))]
    [ProtoInclude(201, typeof(StorageHasFinishedInitialization))]
    [ProtoInclude(202, typeof(SetPlayMode))]
    [ProtoInclude(206, typeof(ImageAcknowledge))]
    [ProtoInclude(208, typeof(GetSensorServerConfiguration))]
    [ProtoInclude(205, typeof(GetGPSPositions))]
    [ProtoInclude(207, typeof(ImageAcknowledgeArray))]
    public class PlayerCommand : SerializableObject
    {
    }


    /// <summary>
    /// Currently has a single subtype, DiskSpace, at tag 300.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    [ProtoInclude(300, typeof(DiskSpace))]
    public class RecorderCommand : SerializableObject
    {
    }


    /// <summary>
    /// Has no payload; the subtype tag alone is the message.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class StorageHasFinishedInitialization : PlayerCommand
    {
    }


    /// <summary>
    /// Also payload-free; tag 100 under StorageCommand identifies it.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class SetIDAsViewer : StorageCommand
    {
    }

    [ProtoContract]
    [Serializable]
    public class SetIDAsSettings : StorageCommand
    {
    }

    /// <summary>
    /// This class and the two after it derive straight from the root but have no tag there, unlike
    /// SetIDAsViewer and SetIDAsSettings under StorageCommand.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class SetIDAsGPSUser : SerializableObject
    {        
    }

    [ProtoContract]
    [Serializable]
    public class SetIDAsDiskSpaceUser : SerializableObject
    {
    }

    [ProtoContract]
    [Serializable]
    public class SetIDAsMarkUser : SerializableObject
    {
    }



    [ProtoContract]
    [Serializable]
    public class SetRecordingMode : StorageCommand
    {
        /// <summary>
        /// Starts from RecordingMode's default value, and only the bool constructor changes it.
        /// </summary>
        [ProtoMember(1)]
        public RecordingMode mode = new RecordingMode();
        [ProtoMember(2)]
        public string FilePrefix { get; set; }
        [ProtoMember(3)]
        public string RecordingPath { get; set; }

        /// <summary>
        /// Parameterless form used when protobuf-net creates the object before filling fields.
        /// </summary>
        public SetRecordingMode()
        {
        }

        /// <summary>
        /// true gives RecordingMode.Start and false gives Stop; FilePrefix and RecordingPath stay
        /// null.
        /// </summary>
        public SetRecordingMode(bool Start)
        {
            if (Start)
            {
                mode = RecordingMode.Start;
            }
            else
            {
                mode = RecordingMode.Stop;
            }
        }
    }

    [ProtoContract]
    [Serializable]
    public class GetRecordingMode : StorageCommand
    {
    }

    [ProtoContract]
    [Serializable]
    public class CurrentRecordingMode : SerializableObject
    {
        /// <summary>
        /// Uses the same field number and initial value as SetRecordingMode.mode, but lives at its
        /// own level, under tag 94 of the root.
        /// </summary>
        [ProtoMember(1)]
        public RecordingMode mode = new RecordingMode();

    }

    [ProtoContract]
    [Serializable]
    public class SetDataChannel : SerializableObject
    {
        /// <summary>
        /// Has no ProtoMember, so protobuf-net does not write it. The class's only constructor
        /// requires the port.
        /// </summary>
        public int serverPort;
        public SetDataChannel(int port)
        {
            serverPort = port;
        }
    }

    [ProtoContract]
    [Serializable]
    public class GetStorageVersion : SerializableObject
    {
        /// <summary>
        /// Starts as an empty StorageVersion with a null Version and false flags, and carries no
        /// ProtoMember.
        /// </summary>
        public StorageVersion version = new StorageVersion();
    }

    [ProtoContract]
    [Serializable]
    public class GetDeviceList : SerializableObject
    {
        public List<String> devices;    //name - manufacter serialnumber
    }

    [ProtoContract]
    [Serializable]
    public class StorageVersion : SerializableObject
    {
        /// <summary>
        /// None of these three properties has a ProtoMember, so protobuf-net writes none of them.
        /// </summary>
        public string Version { get; set; }
        public bool Release { get; set; }
        public bool HasLocalChanges { get; set; }

        public StorageVersion() { }

        /// <summary>
        /// Copies all three values exactly as given, with no checks.
        /// </summary>
        public StorageVersion(string version, bool release, bool hasLocalChanges)
        {
            Version = version;
            Release = release;
            HasLocalChanges = hasLocalChanges;
        }
    }


    [ProtoContract()]
    [Serializable()]
    public class SetEmptyFrameMode : SerializableObject
    {
        /// <summary>
        /// Defaults to false, and the parameterless constructor keeps that; it carries no
        /// ProtoMember.
        /// </summary>
        public bool fillWithEmptyFrame = false;

        public SetEmptyFrameMode()
        {
        }

        public SetEmptyFrameMode(bool mode)
        {
            this.fillWithEmptyFrame = mode;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class SetPlayMode : PlayerCommand
    {
        /// <summary>
        /// A SetPlayMode built with no changes asks for Stop, and normalPlay (field 2) stays false.
        /// </summary>
        [ProtoMember(1)]
        public PlayMode mode = PlayMode.Stop;
        [ProtoMember(2)]
        public bool normalPlay = false;
    }

    [ProtoContract()]
    [Serializable()]
    public class GetPlayMode : SerializableObject
    {
        /// <summary>
        /// Carries no ProtoMember. CurrentPlayMode below inherits this field unchanged and adds
        /// nothing.
        /// </summary>
        public PlayMode mode = new PlayMode();
    }

    [ProtoContract()]
    [Serializable()]
    public class CurrentPlayMode : GetPlayMode
    {

    }


    [ProtoContract()]
    [Serializable()]
    public class GotoFrame : PlayerCommand
    {
        /// <summary>
        /// Picks how the receiver interprets index or guid.
        /// </summary>
        [ProtoMember(1)]
        public GotoFrameModes frameMode = new GotoFrameModes();
        [ProtoMember(2)]
        public int index = 0; // if you wanna go to index
        [ProtoMember(3)]
        public Guid guid = new Guid(); // mainly for request from other

        public GotoFrame()
        {
        }

        /// <summary>
        /// Sets mode and index together, for example (gfm, 25) gives index 25 while guid keeps its
        /// default.
        /// </summary>
        public GotoFrame(GotoFrameModes gfm, int i)
        {
            frameMode = gfm;
            index = i;
        }

        /// <summary>
        /// Forces GuidFrame mode; index stays 0.
        /// </summary>
        public GotoFrame(Guid g)
        {
            frameMode = GotoFrameModes.GuidFrame;
            guid = g;
        }
    }



    [ProtoContract()]
    [Serializable()]
    public class GetCurrentRecording : StorageCommand
    {
    }

    [ProtoContract()]
    [Serializable()]
    public class SetRecordingPath : StorageCommand
    {
        /// <summary>
        /// Field 1 of this level; the parameterless constructor leaves it null.
        /// </summary>
        [ProtoMember(1)]
        public string path;

        public SetRecordingPath()
        { }

        public SetRecordingPath(string newPath)
        {
            path = newPath;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class GetRecordingPath : SerializableObject
    {
        /// <summary>
        /// These three strings have no ProtoMember, so protobuf-net writes none of them, although
        /// the class has tag 99 under the root.
        /// </summary>
        public String basePath;
        public String currentRecordingPath;
        public String currentSetupFile;
    }

    [ProtoContract()]
    [Serializable()]
    public class CurrentRecordingPath : SerializableObject
    {
        /// <summary>
        /// Field 1 at this level, under root tag 95.
        /// </summary>
        [ProtoMember(1)]
        public string path;
    }

    [ProtoContract()]
    [Serializable()]
    public class CurrentRecording : GrabberAnswer
    {
        /// <summary>
        /// Field 1 inside the CurrentRecording level, reached through GrabberAnswer tag 150.
        /// </summary>
        [ProtoMember(1)]
        public String path;
    }

    #region Camera
    /// <summary>
    /// Tags 450-453 select the query. Its subtypes number their own fields from 2 within their own
    /// levels.
    /// </summary>
    [ProtoContract]
    [Serializable]
    [ProtoInclude(450, typeof(GetLocation))]
    [ProtoInclude(451, typeof(GetFrameRate))]
    [ProtoInclude(452, typeof(GetExposure))]
    [ProtoInclude(453, typeof(GetCodec))]
    public class GrabberRequest : GrabberCommand
    {
        /// <summary>
        /// Has no ProtoMember, so it is not written by protobuf-net.
        /// </summary>
        public int requestID { get; set; }
    }

    [ProtoContract()]
    [Serializable()]
    public class AutoWhite : GrabberCommand
    {
        public AutoWhite() { }

        /// <summary>
        /// Sets only the inherited CamID; the subtype tag is the command itself.
        /// </summary>
        public AutoWhite(int id) { CamID = id; }
    }

    [ProtoContract()]
    [Serializable()]
    public class FlipDayNight : GrabberCommand
    {
        public FlipDayNight() { }
        public FlipDayNight(int id) { CamID = id; }
    }


    [ProtoContract()]
    [Serializable()]
    public class MoveToLoction: GrabberCommand
    {
        /// <summary>
        /// Fields 2-6 are numbered in MoveToLoction's own level, separate from CamID at 1.
        /// </summary>
        [ProtoMember(2)]
        public int pan;
        [ProtoMember(3)]
        public int tilt;
        [ProtoMember(4)]
        public int zoom;

        [ProtoMember(5)]
        public string direction;
        [ProtoMember(6)]
        public int speed;

        public MoveToLoction() { }
        /// <summary>
        /// Absolute form: direction stays null and speed stays 0.
        /// </summary>
        public MoveToLoction(int id, int pan, int tilt, int zoom)
        {
            CamID = id;
            this.pan = pan;
            this.tilt = tilt;
            this.zoom = zoom;
        }

        /// <summary>
        /// Direction form: pan, tilt and zoom stay 0 and speed stays 0, since neither constructor
        /// sets speed.
        /// </summary>
        public MoveToLoction(int id, string direction)
        {
            CamID = id;
            this.direction = direction;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class GetLocation: GrabberRequest {
        /// <summary>
        /// Uses the same numbers 2-4 as MoveToLoction, with no conflict because each class is its
        /// own level.
        /// </summary>
        [ProtoMember(2)]
        public int pan;
        [ProtoMember(3)]
        public int tilt;
        [ProtoMember(4)]
        public int zoom;

        public GetLocation() { }
        /// <summary>
        /// Leaves pan, tilt and zoom at 0.
        /// </summary>
        public GetLocation(int id)
        {
            CamID = id;
        }
        public GetLocation(int id, int pan, int tilt, int zoom)
        {
            CamID = id;
            this.pan = pan;
            this.tilt = tilt;
            this.zoom = zoom;
        }
    }


    [ProtoContract()]
    [Serializable()]
    public class AutoExposure : GrabberCommand
    {
        public AutoExposure() { }
        public AutoExposure(int id) { CamID = id; }
    }

    [ProtoContract()]
    [Serializable()]
    public class TimeStampReset : GrabberCommand
    {
        public TimeStampReset() { }
        public TimeStampReset(int id) { CamID = id; }
    }


    [ProtoContract()]
    [Serializable()]
    public class ImageIndexReset : GrabberCommand
    {
        public ImageIndexReset() { }
        public ImageIndexReset(int id) { CamID = id; }
    }

    /// <summary>
    /// Carries a setting name and a value as two strings. Subtypes at tags 500-502 fix the name,
    /// and these tags must not match this class's fields 2 and 3.
    /// </summary>
    [ProtoContract()]
    [Serializable()]
    [ProtoInclude(500, typeof(SetSyncTorlerel) )]
    [ProtoInclude(501, typeof(SetSyncOut1) )]
    [ProtoInclude(502, typeof(LoadConfig) )]
    public class StringCmd: GrabberCommand
    {
        [ProtoMember(2)]
        public string value;
        [ProtoMember(3)]
        public string setting;
    }

    [ProtoContract()]
    [Serializable()]
    public class SetSyncTorlerel : StringCmd
    {
        public SetSyncTorlerel() { }
        public SetSyncTorlerel(string mode, int id) {
            // Fixed setting name; mode is passed through unchanged as the value.
            setting = "FrameStartTriggerMode";
            value = mode;
            CamID = id;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class SetSyncOut1 : StringCmd
    {
        public SetSyncOut1() { }
        public SetSyncOut1(string mode, int id)
        {
            // Same pattern as SetSyncTorlerel with a different fixed setting name.
            setting = "SyncOut1Mode";
            value = mode;
            CamID = id;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class LoadConfig : StringCmd
    {
        public LoadConfig() { }
        public LoadConfig(string mode, int id)
        {
            // Same pattern again; the value string is passed through without parsing.
            setting = "ConfigFileIndex";
            value = mode;
            CamID = id;
        }
    }



    [ProtoContract()]
    [Serializable()]
    public class SetExposure : GrabberCommand
    {
        [ProtoMember(2)]
        public uint exposure;

        public SetExposure() { }
        /// <summary>
        /// Takes the value first and the id second, like SetFrameRate.
        /// </summary>
        public SetExposure(uint exposure, int id)
        {
            this.exposure = exposure;
            CamID = id;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class GetExposure : GrabberRequest
    {
        /// <summary>
        /// The constructor leaves this at 0.
        /// </summary>
        [ProtoMember(2)]
        public uint exposure;
        public GetExposure() { }
        public GetExposure(int id)
        {
            CamID = id;
            requestID = 0; // no id 
        }

    }

    [ProtoContract()]
    [Serializable()]
    public class CurrentExposure : GrabberAnswer
    {
        /// <summary>
        /// Field 1 of this answer level, reached through GrabberAnswer tag 152.
        /// </summary>
        [ProtoMember(1)]
        public uint exposure;
    }

    [ProtoContract()]
    [Serializable()]
    public class SetFrameRate : GrabberCommand
    {
        [ProtoMember(2)]
        public float framerate;
        public SetFrameRate() { }
        /// <summary>
        /// Value first, then id.
        /// </summary>
        public SetFrameRate(float framerate, int id)
        {
            this.framerate = framerate;
            CamID = id;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class GetFrameRate : GrabberRequest
    {
        /// <summary>
        /// Adds no fields of its own; the subtype tag and the inherited CamID form the query.
        /// </summary>
        public GetFrameRate() { }
        public GetFrameRate(int id) { CamID = id; }
    }

    [ProtoContract()]
    [Serializable()]
    public class CurrentFrameRate : GrabberAnswer
    {
        /// <summary>
        /// Reached through GrabberAnswer tag 151.
        /// </summary>
        [ProtoMember(1)]
        public float framerate;
    }

    [ProtoContract()]
    [Serializable()]
    public class SetCodec : GrabberCommand
    {
        [ProtoMember(2)]
        public int codec;
        public SetCodec() { }
        /// <summary>
        /// Takes the id first, unlike SetExposure and SetFrameRate, which take the value first.
        /// </summary>
        public SetCodec(int id, int codec)
        {
            CamID = id;
            this.codec = codec;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class GetCodec : GrabberRequest
    {
        /// <summary>
        /// The constructor leaves this at 0.
        /// </summary>
        [ProtoMember(2)]
        public int codec;
        public GetCodec() { }
        public GetCodec(int id) { CamID = id; }
    }




    /// <summary>
    /// Has no ProtoMember fields and no tag under the root. recordings stays null in both
    /// constructors.
    /// </summary>
    [ProtoContract()]
    [Serializable()]
    public class RecordingList : SerializableObject
    {
        //bool if current recording or list of recordings
        public bool current;

        //if not current it is list of recordings
        public List<String> recordings;

        public RecordingList() { current = false; }

        public RecordingList(bool c)
        {
            current = c;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class GetCameraServerConfiguration : PlayerCommand
    {
    }

    [ProtoContract()]
    [Serializable()]
    public class GetSensorServerConfiguration : PlayerCommand
    {
    }

    [ProtoContract()]
    [Serializable()]
    public class GetGPSPositions : PlayerCommand
    {
    }

    /// <summary>
    /// Tag 200 under PlayerCommand; all four properties are fields of this level.
    /// </summary>
    [ProtoContract()]
    [Serializable()]
    public class OpenStream : PlayerCommand
    {
        [ProtoMember(1)]
        public string path { get; set; }
        [ProtoMember(2)]
        public bool live { get; set; }
        [ProtoMember(3)]
        public bool autostart { get; set; }
        [ProtoMember(4)]
        public bool direction { get; set; }

        /// <summary>
        /// Only live is set (true); path stays null, and autostart and direction stay false.
        /// </summary>
        public OpenStream()
        {
            live = true;
        }

        /// <summary>
        /// Sets path to the recording, live and autostart to false, and direction to true.
        /// </summary>
        public OpenStream(string recording)
        {
            path = recording;
            live = false;
            autostart = false;
            direction = true;
        }
    }


    [ProtoContract()]
    [Serializable()]
    public class DiskSpace : RecorderCommand
    {
        /// <summary>
        /// Both values are 64-bit fields 1 and 2; the parameterless constructor leaves them at 0.
        /// </summary>
        [ProtoMember(1)]
        public long size;
        [ProtoMember(2)]
        public long free;

        public DiskSpace()
        {
        }

        public DiskSpace(long diskSize, long spaceLeft)
        {
            size = diskSize;
            free = spaceLeft;
        }

    }

    [ProtoContract()]
    [Serializable()]
    public class RegisterConvertor : SerializableObject
    {
        /// <summary>
        /// Has no ProtoMember, so protobuf-net does not write this Type, although the class has tag
        /// 98 under the root.
        /// </summary>
        public Type type;

        public RegisterConvertor()
        {
        }
        public RegisterConvertor(Type setType)
        {
            type = setType;
        }
    }

    [ProtoContract()]
    [Serializable()]
    public class RegisterGrabber : GrabberCommand
    {
        /// <summary>
        /// Field 2, after the inherited CamID at field 1.
        /// </summary>
        [ProtoMember(2)]
        public String type;

        public RegisterGrabber()
        {
        }
        public RegisterGrabber(string setType, int id)
        {
            type = setType;
            CamID = id;
        }
    }


    /// <summary>
    /// Neither property has a ProtoMember, and the class has no tag under the root.
    /// </summary>
    [Serializable()]
    [ProtoContract]
    public class GrabberMessage : SerializableObject
    {
        public int ID { get; set; }
        public Delegate function { get; set; }
    }

    #endregion

    /// <summary>
    /// Tag 84 under the root. Its subtype tags 20-23 share this level with index (1) and stamp (2),
    /// so they must not match those numbers.
    /// </summary>
    [ProtoContract()]
    [Serializable()]
    [ProtoInclude(20, typeof(SerializebleImage))]
    [ProtoInclude(21, typeof(SerializebleGPS))]
    [ProtoInclude(22, typeof(SerializableLadybugImage))]
    [ProtoInclude(23, typeof(SerializebleMarkInfo))]
    public class TelvirenObject : SerializableObject
    {
        /// <summary>
        /// index and stamp are inherited by every subtype of this class.
        /// </summary>
        [ProtoMember(1)]
        public int index { get; set; }
        [ProtoMember(2)]
        public DateTime stamp { get; set; }
    }


    /// <summary>
    /// Tag 90 under the root. FrameObjects stays null until assigned.
    /// </summary>
    [ProtoContract()]
    [Serializable()]
    public class FrameObject : SerializableObject
    {
        /// <summary>
        /// protobuf-net keeps the concrete TelvirenObject subtype of each element through the
        /// ProtoInclude tags, so each element type must be registered there.
        /// </summary>
        [ProtoMember(1)]
        public List<TelvirenObject> FrameObjects { get; set; }
    }
}
