// Stand-in for OSGeo FDO: namespaces the project imports without using a type from them.
namespace OSGeo.FDO.Connections.Capabilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace OSGeo.FDO.Expression.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
