/*
 * Adds one annotation to a configured annotation layer for each pair of a file path packet and a
 * GPS packet. Init sorts incoming packets by their data type string, holds one of each kind and
 * calls Ready once both are held. Work reads the "editlayer" and "title" entries from the
 * configuration set through ConfigurableOperator, creates a feature at the GPS position, copies
 * the file in as an attachment and commits. Result clears both held packets so the next pair
 * starts fresh, and returns a true "bool" packet.
 */
using System.IO;
using WorkFlow.Interfaces;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Types;
using Core.Layers.GenericOverlay;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using WorkFlow.DataStructures;
using log4net;

namespace WorkFlow.Operators.Annotations
{
    public class AnnotationFromFilenameAndGPS : ConfigurableOperator, IHasDictionary, IOperatorModifiable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AnnotationFromFilenameAndGPS));
        private IPacket _fileUrl;
        private IPacket _gps;
        public override void Init(IPacket p)
        {
            if (log.IsDebugEnabled)
                log.Debug("Init");

            if (p == null)
                return;

            // Only these two type strings are kept. A later packet of the same type replaces the
            // earlier reference, and any other type is released without being added to PacketList.
            switch (p.DataType())
            {
                case "string":
                    _fileUrl = p;
                    break;
                case "SerializebleGPSInfo":
                    _gps = p;
                    break;
                default:
                    p.Release();
                    return;
            }
            PacketList.Add(p);
            if (_fileUrl != null && _gps != null)
                Ready();
        }
        public override void Work()
        {
            if (log.IsDebugEnabled)
                log.Debug("Work");


            // Both keys must be present, or Work returns without adding anything.
            if (!configuration.ContainsKey("editlayer"))
            {
                if(log.IsDebugEnabled)
                    log.Debug("editlayer not in configuration");
                return;
            }
            if (!configuration.ContainsKey("title"))
            {
                if (log.IsDebugEnabled)
                    log.Debug("title not in configuration");
                return;
            }
            var editLayer = configuration["editlayer"] as AnnotationLayer;
            if (editLayer == null)
            {
                if (log.IsDebugEnabled)
                    log.Debug("editlayer not of type AnnotationLayer");
                return;
            }
            // A GPS packet whose data isn't a SerializebleGPSInfo falls back to a
            // default-constructed position rather than failing.
            SerializebleGPSInfo gps = _gps.Data() as SerializebleGPSInfo ?? new SerializebleGPSInfo();
            IEditFeature f = editLayer.New(gps);
            if (f != null)
            {
                var annotation = AnnotationLayer.Convert(f.Feature);
                var url = new FileInfo((string)_fileUrl.Data());
                // The file is copied into the annotation's folder and named in its attachments.
                editLayer.CopyAttachment(annotation, url);
                // Only the file's name is stored, not its full path, so a path ending in photo.jpg
                // stores photo.jpg.
                f.Feature.Attributes[AnnotationLayer.FIELD_ATTACHMENTS] = url.Name;
                f.Save();
                editLayer.Commit();
            }

        }
        public override IPacket Result()
        {
            _fileUrl = null;
            _gps = null;
            return new Packet(true, Packet.DISPOSE_TYPE.DISPOSABLE,"bool");            
        }
    }
}
