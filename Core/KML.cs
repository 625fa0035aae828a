using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1", IncludeInSchema=false)]
public enum Item1ChoiceType {
    
    Link,
    
    Url,
}


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1", IncludeInSchema=false)]
public enum ItemChoiceType {
    
    bgColor,
    
    color,
}


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1", IncludeInSchema=false)]
public enum ItemsChoiceType {
    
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


[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum altitudeModeEnum {
    
    clampToGround,
    
    relativeToGround,
    
    absolute,
}


[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum colorModeEnum {
    
    normal,
    
    random,
}


[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum listItemTypeEnum {
    
    radioFolder,
    
    check,
    
    checkHideChildren,
    
    checkOffOnly,
}


[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum refreshModeEnum {
    
    onChange,
    
    onInterval,
    
    onExpire,
}


[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum styleStateEnum {
    
    normal,
    
    highlight,
}


[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum unitsEnum {
    
    fraction,
    
    pixels,
    
    insetPixels,
}


[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://earth.google.com/kml/2.1")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
public enum viewRefreshModeEnum {
    
    never,
    
    onRequest,
    
    onStop,
    
    onRegion,
}
