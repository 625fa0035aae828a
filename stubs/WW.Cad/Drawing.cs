// Stand-in for CadLib's wireframe drawing: entities hand their geometry to a graphics factory.
using System.Collections.Generic;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Drawing;
using WW.Math;
using WW.Math.Geometry;

namespace WW.Cad.Drawing.DrawContext
{
    /// <summary>The context a model is drawn in as wireframe geometry.</summary>
    public class Wireframe
    {
        public DxfModel Model { get; }

        public Wireframe(DxfModel model)
        {
            Model = model;
        }
    }
}

namespace WW.Cad.Drawing
{
    using WW.Cad.Drawing.DrawContext;

    /// <summary>Receives the geometry of drawn entities.</summary>
    public interface IWireframeGraphicsFactory
    {
        void CreateDot(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, Vector4D position);

        void CreateLine(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end);

        void CreatePath(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill);

        void CreatePathAsOne(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill);

        void CreateShape(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape);
    }

    /// <summary>A factory that ignores everything; subclasses override what they collect.</summary>
    public class BaseWireframeGraphicsFactory : IWireframeGraphicsFactory
    {
        public virtual void CreateDot(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, Vector4D position)
        {
        }

        public virtual void CreateLine(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end)
        {
        }

        public virtual void CreatePath(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill)
        {
        }

        public virtual void CreatePathAsOne(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill)
        {
        }

        public virtual void CreateShape(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape)
        {
        }
    }
}
