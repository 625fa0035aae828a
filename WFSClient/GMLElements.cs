/*
 * Shared GML prefix and namespace constants.
 */
namespace WFSClient
{
    internal static class GMLElements
    {
        internal const string gmlPrefix = "gml";
        internal const string gmlNS = "urn:gml";
        /// <summary>
        /// Evaluates to a leading space, then xmlns:gml="urn:gml", ready to append inside an
        /// element tag.
        /// </summary>
        internal const string gmlNSDecl = " xmlns:" + gmlPrefix + "=\"" + gmlNS + "\"";
    }
}
