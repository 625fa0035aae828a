/*
 * Writes an envelope as WKT polygon text, a closed ring of its corners starting and ending at
 * (MinX, MinY), using the invariant culture so decimals take a period. Example: X 0..2 and Y 0..1
 * give "POLYGON((0 0 ,2 0 ,2 1 ,0 1, 0 0 ))".
 */
using GeoAPI.Geometries;

using System.Linq;
using System.Text;

namespace Core.Utils.Gis
{
    using System.Globalization;

    public static class WKTBuilder
    {
        public static string Polygon(Envelope envelope)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("POLYGON((");
            builder.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} ,", envelope.MinX, envelope.MinY);
            builder.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} ,", envelope.MaxX, envelope.MinY);
            builder.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} ,", envelope.MaxX, envelope.MaxY);
            builder.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}, ", envelope.MinX, envelope.MaxY);
            builder.AppendFormat(
                CultureInfo.InvariantCulture, "{0} {1} ))", envelope.MinX, envelope.MinY);

            return builder.ToString();
        }
    }
}
