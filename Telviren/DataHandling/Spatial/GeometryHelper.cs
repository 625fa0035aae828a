/*
 * Converts between WKT point text and IPoint objects. Parsing puts the first number into Latitude
 * and the second into Longitude, and writing emits them in the same order, so a round trip keeps
 * both values. Invariant culture fixes '.' as the decimal separator whatever the current locale.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Telviren.DataHandling.Spatial
{
	using Telviren.DataHandling.Interfaces.Data;

	public static class GeometryHelper
	{
		/// <summary>
		/// Each coordinate may contain only digits, '-' and '.', so exponent notation does not
		/// match. The pattern is anchored at the start but not the end, so text after ')' is
		/// accepted.
		/// </summary>
		private static readonly Regex PointPattern = new Regex(@"^POINT\(([-0-9.]+)\s+([-0-9.]+)\)");

		public static TPoint StoreWktInPoint<TPoint>(string wkt, TPoint point)
			where TPoint : IPoint
		{
			var match = PointPattern.Match(wkt);
			if (match.Success)
			{
				// For example, "POINT(10.5 -3)" sets Latitude to 10.5 and Longitude to -3; text
				// such as "1-2" matches the pattern but makes Double.Parse throw FormatException.
				point.Latitude = Double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
				point.Longitude = Double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
			}
			else
			{
				throw new ArgumentException("Invalid WKT point string: " + wkt);
			}
			// The same instance is returned. If TPoint is a struct, the caller's copy is
			// unchanged, so the return value must be used.
			return point;
		}

		public static string ToWkt<T>(T geography) 
			where T : IGeography
		{
			var point = geography as IPoint;
			if (point != null) { return ToWkt(point); }
			// Only IPoint geographies are supported; the message names the static type T rather
			// than the runtime type.
			throw new ArgumentException("Unknown geography type: " + typeof (T).Name);
		}

		private static string ToWkt(IPoint point)
		{
			return String.Format(CultureInfo.InvariantCulture, "POINT({0} {1})",
				point.Latitude, point.Longitude);
		}
	}
}
