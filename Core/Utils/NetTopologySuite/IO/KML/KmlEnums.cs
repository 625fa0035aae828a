/*
 * Declares plain KML enumerations with no logic or shared state. Each member's number starts at
 * zero and rises by one down the list, and an unset field holds the first member.
 */
namespace Core.Utils.NetTopologySuite.IO.KML
{
    /// <summary>
    /// These mirror the global enums of the same names in KML.cs but lack their XML serialization
    /// attributes. Member order fixes the numeric values, so reordering changes any stored or cast
    /// numbers.
    /// </summary>
    public enum Item1ChoiceType
    {
        /// <summary>
        /// Link is 0 and Url is 1, so a stored 1 reads back as Url.
        /// </summary>
        Link,
        Url,
    }

    public enum ItemChoiceType
    {
        bgColor,
        color,
    }

    public enum ItemsChoiceType
    {
        /// <summary>
        /// The 36 members run from 0 to 35; Placemark, for example, is 23.
        /// </summary>
        BalloonStyle,
        Document,
        Feature,
        Folder,
        Geometry,
        GroundOverlay,
        Icon,
        IconStyle,
        LabelStyle,
        LatLonBox,
        LineString,
        LineStyle,
        LinearRing,
        Link,
        ListStyle,
        Location,
        Lod,
        LookAt,
        Model,
        MultiGeometry,
        NetworkLink,
        Object,
        Orientation,
        Placemark,
        Point,
        PolyStyle,
        Polygon,
        Region,
        Scale,
        ScreenOverlay,
        Style,
        StyleMap,
        StyleSelector,
        TimePrimitive,
        TimeSpan,
        TimeStamp,
    }

    public enum altitudeModeEnum
    {
        /// <summary>
        /// clampToGround is 0, so default(altitudeModeEnum) and any unset field read as
        /// clampToGround.
        /// </summary>
        clampToGround,
        relativeToGround,
        absolute,
    }

    public enum colorModeEnum
    {
        normal,
        random,
    }

    public enum listItemTypeEnum
    {
        radioFolder,
        check,
        checkHideChildren,
        checkOffOnly,
    }

    public enum refreshModeEnum
    {
        onChange,
        onInterval,
        onExpire,
    }

    public enum styleStateEnum
    {
        /// <summary>
        /// This normal and colorModeEnum.normal are distinct types that both hold 0, so neither
        /// converts to the other without a cast.
        /// </summary>
        normal,
        highlight,
    }

    public enum unitsEnum
    {
        fraction,
        pixels,
        insetPixels,
    }

    public enum viewRefreshModeEnum
    {
        /// <summary>
        /// never is 0 and is what an unset field of this type holds.
        /// </summary>
        never,
        onRequest,
        onStop,
        onRegion,
    }
}
