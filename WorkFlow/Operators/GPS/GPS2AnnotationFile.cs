/*
 * Pairs a GPS packet with a path packet and appends one annotation for them to that folder's
 * annotations.xml. Init sorts packets by their data-type tag and signals Ready once both slots are
 * filled. Work loads or starts the list and rewrites it. Result clears the slots for the next
 * pair.
 */
using Core.Utils.Annotation;
using Core.Utils.Types;
using System.Collections.Generic;
using System.IO;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.GPS
{
    public class GPS2AnnotationFile : BaseOperator
    {
	    private IPacket _fileUrl;
	    private IPacket _gps;

		public override void Init(IPacket p)
        {
			if (p == null) return;
			switch (p.DataType ()) {
				case "SerializebleGPSInfo":
					_gps = p;
					break;
				case "string": // for FILE we don't provide an actual type
					_fileUrl = p;
					break;
				default: // we don't know this type so we won't try
					p.Release();
					return;
			}

	        // Only accepted packets reach PacketList; a repeated type overwrites its slot, while
	        // both packets remain listed.
	        PacketList.Add (p);
            if (_gps != null && _fileUrl != null)
            {
                Ready ();
            }
        }

        public override void Work()
        {
            SerializebleGPSInfo gpsData = _gps.Data() as SerializebleGPSInfo;
			string url = _fileUrl.Data () as string;
			string folderPath;
			// A directory path is used as is; a file path gives its parent, e.g. C:\a\b.jpg gives
			// C:\a.
			if (IsFolder (url)) {
				folderPath = url;
			} else {
				folderPath = Path.GetDirectoryName (url);
			}
			if (gpsData == null) {
				gpsData = new SerializebleGPSInfo ();
			}
            DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
            List<Annotation> annotations;
            // With no annotations.xml yet, the list written back holds only this annotation.
            if (!File.Exists(folderPath + "\\annotations.xml"))
            {
                annotations = new List<Annotation>();
            }
            else
            {
                annotations = (Annotation.ReadFromXMLFile(dirInfo));
            }

            Annotation gpsAnnotation = new Annotation()
            {
                Location = gpsData.NMEA ?? "",
                Stamp = gpsData.stamp,
				Attachments = new List<string>(){ url }
            };
            annotations.Add(gpsAnnotation);

            Annotation.WriteToXMLFile(annotations, dirInfo);
        }

		public override IPacket Result()
		{
			// After this, Ready needs both a fresh GPS packet and a fresh path packet.
			_fileUrl = null;
			_gps = null;

			return new Packet (true, Packet.DISPOSE_TYPE.DISPOSABLE, "bool");
		}

	    /// <summary>
	    /// File.GetAttributes throws if the path does not exist.
	    /// </summary>
	    public bool IsFolder(string path)
	    {
		    return (File.GetAttributes(path) & FileAttributes.Directory)
		           == FileAttributes.Directory;
	    }
    }
}
