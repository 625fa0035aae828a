// Stand-in for SharpMap 1.x: namespaces the project imports that hold nothing it calls.
namespace SharpMap.Rendering { internal static class NsRendering { } }
namespace SharpMap.Rendering.Symbolizer { internal static class NsSymbolizer { } }
namespace SharpMap.UI { internal static class NsUi { } }
namespace SharpMap.Utilities { internal static class NsUtilities { } }
namespace SharpMap.Utilities.Wms { internal static class NsWms { } }
