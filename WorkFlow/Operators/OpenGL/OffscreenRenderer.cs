/*
 * Renders offscreen through a renderer supplied by Set and wraps the resulting image in a packet.
 * The first Work call initializes the renderer at a fixed size and keeps the image it returns;
 * later calls render again into that same image. Set must run before Work.
 */
using System.Drawing;
using Core.Utils.Types;
using Core.Views.Interfaces;
using WorkFlow;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;

namespace WorkFlow.Operators.OpenGL
{
    class OffscreenRenderer : BaseOperator, IHasICanRenderOffScreen, IOperatorModifiable
    {
        private ICanRenderOffScreen _renderer = null;
        private LordeTec _image = null;

        /// <summary>
        /// Used only on the first Work call, so changing it afterwards leaves the existing image
        /// unchanged.
        /// </summary>
        private Size _imageSize = new Size(2048, 1024);

        public override void Init(IPacket p)
        {
            p.Release();

            Ready();
        }

        public override void Work()
        {
            if (_image == null)
            {
                _renderer.Init(_imageSize);
                _image = _renderer.RenderOffscreen();
            }
            else
            {
                _renderer.RenderOffscreen(_image);
            }
          
        }

        public override IPacket Result()
        {
            return new Packet(_image, Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec");
        }

        public void Set<T>(T obj)
        {
            // Matches only when T is exactly this interface; a call made with an implementing type
            // is ignored.
            if (typeof(T) == typeof(ICanRenderOffScreen))
            {
                _renderer = obj as ICanRenderOffScreen;
            }
        }
    }
}
