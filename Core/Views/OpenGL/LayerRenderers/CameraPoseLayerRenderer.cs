/*
 * Forwards camera orientation to registered views. When GPS info arrives and the renderer is
 * visible, the layer feature whose "index" attribute matches is looked up, and its yaw and pitch
 * are pushed to every view added through Add. Adding, removing and updating all lock the view
 * list, so they may run on different threads. Dispose runs the action stored by Disconnect at most
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using Core.Views.Interfaces;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class CameraPoseLayerRenderer : ILayerRenderer
    {
        private ILayer _layer;
        private List<ICanSetViewDirection> _views;
        private object _lock = new Object();
        private bool _disconnected;
        private Action _disconnect;

        public CameraPoseLayerRenderer(ILayer l)
        {
            _layer = l;
            _views = new List<ICanSetViewDirection>();
            Options = new Dictionary<String, Object>();
        }

        /// <summary>
        /// Does nothing while hidden; with duplicate indices only the first matching feature is
        /// used, and any exception during lookup ends the call without updating views.
        /// </summary>
        public void SetGPSInfo(SerializebleGPSInfo info)
        {
            if (Visible)
            {
                try
                {
                    var f = _layer.FeatureCollection.Features;
                    var feature = f.Where(x => Index(x) == info.index).FirstOrDefault();

                    if (feature != null)
                        Update(feature);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Unboxing cast: the attribute must hold an int, and a value of any other type, even
        /// another numeric one, throws.
        /// </summary>
        public int Index(NetTopologySuite.Features.Feature f)
        {
            return (int)f.Attributes["index"];
        }

        /// <summary>
        /// Both attributes must be boxed floats; otherwise the exception is swallowed and no view
        /// changes.
        /// </summary>
        public void Update(NetTopologySuite.Features.Feature f)
        {
            try
            {
                var yaw = (float)f.Attributes["yaw"];
                var pitch = (float)f.Attributes["pitch"];

                Update(pitch, yaw);
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Parameters arrive as pitch, yaw, but SetViewDirection takes yaw first.
        /// </summary>
        public void Update(float pitch, float yaw)
        {
            lock (_views)
            {
                foreach (var c in _views)
                {
                    c.SetViewDirection(yaw, pitch);
                }
            }
        }

        public void Add(ICanSetViewDirection view)
        {
            lock (_views)
            {
                _views.Add(view);
            }
        }

        public void Remove(ICanSetViewDirection view)
        {
            lock (_views)
            {
                _views.Remove(view);
            }
        }


        public ILayer Layer
        {
            get { return _layer; }
        }

        public bool Visible { get; set; }
        public bool Interactive { get; set; }

        public event FeatureClickedDelegate FeatureClicked;
        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;

        public Dictionary<string, object> Options { get; set; }
        public void UpdateRenderParameters()
        {
            
        }

        public void SetOption(string option, object value)
        {
            
        }

        public void ClearOption(string option)
        {
             
        }

        /// <summary>
        /// The lock and flag make repeated or concurrent Dispose calls run the disconnect action
        /// only once.
        /// </summary>
        public void Dispose()
        {
            lock(_lock)
                if (!_disconnected)
                {
                    if (_disconnect != null) _disconnect();
                    _disconnected = true;
                }
        }

        /// <summary>
        /// Replaces any earlier action; an action set after Dispose never runs.
        /// </summary>
        public void Disconnect(Action action)
        {
            _disconnect = action;
        } 
    }
}
