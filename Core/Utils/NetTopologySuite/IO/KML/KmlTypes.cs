namespace Core.Utils.NetTopologySuite.IO.KML
{
    /// <summary>
    /// The KML base of every element that can carry an id.
    /// </summary>
    public abstract class ObjectType
    {
    }

    /// <summary>
    /// The KML elements the feature types of Kml.cs hold; none of their own values is read or
    /// written here, so they serialize as empty elements.
    /// </summary>
    public class SnippetType
    {
    }

    public class LookAtType : ObjectType
    {
    }

    public abstract class TimePrimitiveType : ObjectType
    {
    }

    public abstract class StyleSelectorType : ObjectType
    {
    }

    public class RegionType : ObjectType
    {
    }

    public class LinkType : ObjectType
    {
    }

    public class vec2Type
    {
    }

    public class LatLonBoxType : ObjectType
    {
    }

    public abstract class GeometryType : ObjectType
    {
    }

    public class NetworkLinkControlType
    {
    }
}
