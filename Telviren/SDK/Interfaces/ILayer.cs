using System.Collections.Generic;

namespace Telviren.SDK.Interfaces.Geometries
{
    /// <summary>
    /// A geometry held by an SDK feature: its well-known text is its ToString().
    /// </summary>
    public interface IGeometry
    {
        int SRID { get; set; }

        byte[] ToWkb();
    }
}

namespace Telviren.SDK.Interfaces
{
    using Telviren.SDK.Interfaces.Geometries;

    /// <summary>
    /// A named set of features.
    /// </summary>
    public interface ILayer
    {
        string Name { get; set; }

        IFeatureCollection Features { get; }
    }

    public interface IFeature
    {
        IGeometry Geometry { get; set; }

        IAttributeCollection Attributes { get; }
    }

    public interface IFeatureCollection : IEnumerable<IFeature>
    {
        int Count { get; }

        /// <summary>
        /// Adds a feature with the geometry given as well-known text and returns it.
        /// </summary>
        IFeature Add(string wkt, int srid);

        void Add(IFeature feature);
    }

    public interface IAttribute
    {
        string Name { get; }

        object Value { get; set; }
    }

    public interface IAttributeCollection : IEnumerable<IAttribute>
    {
        object this[string name] { get; }

        void Add(string name, object value);

        bool Remove(string name);
    }
}
