/*
 * Turns a picture packet and a position packet into a selected annotation on a layer supplied
 * beforehand. Set and Config must provide the layer, icon and file name first; until all three are
 * present, Init releases every packet it gets. Work creates a feature at the position, inserts the
 * bitmap under the file name, writes the icon and attachment attributes, saves, commits and
 * selects the new feature, then clears both inputs.
 */
using System.Collections.Generic;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Annotation;
using Core.Utils.Types;
using Core.Utils.ExtensionsMethods.LordeTec;
using NetTopologySuite.Features;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;

namespace WorkFlow.Operators.Annotations
{
    /// <summary>
    /// Waits for one LordeTec packet and one SerializebleGPSInfo packet, then adds an
    /// annotation at that position carrying the image, icon and file name.
    /// </summary>
    class LordeTecToAnnotationLayer : BaseOperator, IHasAnnotationLayer, IHasDictionary, IOperatorModifiable
    {
        private LordeTec _telvirenImg;
        private SerializebleGPSInfo _gps;
        private AnnotationLayer _annotationlayer;
        private string _filename;
        private string _icon;
        public override void Init(IPacket p)
        {
            if (p == null || p.Data() == null)
                return;

            // Packets that arrive before the layer and both names are set are released and lost,
            // not queued.
            if (_annotationlayer == null || _icon == null || _filename == null)
            {
                p.Release();
                return;
            }

            switch (p.DataType())
            {
                case "LordeTec":
                    _telvirenImg = p.Data() as LordeTec;
                    break;
                case "SerializebleGPSInfo":
                    _gps = p.Data() as SerializebleGPSInfo;
                    break;
                default:
                    p.Release();
                    return;

            }
            PacketList.Add(p);
            if ( _telvirenImg != null && _gps != null)
                Ready();
        }
        public override void Work()
        {
            IEditFeature f = _annotationlayer.New(_gps);
            if (f != null)
            {
                // The bitmap is disposed when this block ends, after InsertBitmap has used it.
                using (var bitmap = _telvirenImg.EmguBitmap())
                {
                    Annotation annotation;
                    // If the feature can't be converted to an Annotation, the bitmap is skipped,
                    // but the attributes are still written and saved.
                    if ((annotation = AnnotationLayer.Convert(f.Feature)) != null)
                        _annotationlayer.InsertBitmap(annotation, bitmap, _filename);
                    f.Feature.Attributes["icon"] = _icon;
                    f.Feature.Attributes["attachments"] = _filename;
                    f.Save();
                    _annotationlayer.Commit();
                    _annotationlayer.Selected(new List<Feature>() { f.Feature});
                }
            }
            // Each annotation waits for a picture and a position of its own.
            _telvirenImg = null;
            _gps = null;
        }
        public override IPacket Result()
        {
            // This operator hands back no packet.
            return null;
        }

        #region IHasDictionary Members
        public void Set<T>(T obj) 
        {
            // The branch is chosen by the compile-time type T, not the runtime type.
            // Set<object>(layer) matches neither case and is ignored, and so is a
            // Dictionary<string, string> passed with that concrete type as T.
            if (typeof(T) == typeof(AnnotationLayer))
                _annotationlayer = obj as AnnotationLayer;
            else if (typeof(T) == typeof(IDictionary<string, string>))
                Config(obj as IDictionary<string, string>);
        }
        #endregion

        #region ICanModifyConfig
        public void Config(IDictionary<string, string> config)
        {
            foreach (var item in config)
            {
                // Keys match regardless of case, so "FileName" sets _filename. Unknown keys are
                // ignored, and keys differing only in case overwrite each other in enumeration
                // order.
                switch (item.Key.ToLower())
                {
                    case "filename":
                        _filename = item.Value;
                        break;
                    case "icon":
                        _icon = item.Value;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
