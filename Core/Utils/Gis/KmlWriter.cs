/*
 * Converts a sequence of NetTopologySuite features into KML text written to a caller-supplied
 * stream. Write builds the whole XmlDocument in memory first: a kml root with one Document holding
 * one Placemark per feature, each with its geometry and, when attributes exist, an ExtendedData
 * block. CreateGeometry picks the element from the geometry type and recurses into multi-geometry
 * members. Coordinates use the invariant culture with NaN written as 0, while attribute values use
 * the thread culture that Write sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using NetTopologySuite.Features;
using GeoAPI.Geometries;
using System.Xml;
using Core.Utils.NetTopologySuite.IO.KML;
using System.Globalization;
using System.Threading;

namespace Core.Utils.Gis
{
	public class KMLWriter
	{
		Stream _stream = null;
		altitudeModeEnum _altitudeMode;
		bool _tesselate;

		public KMLWriter( Stream stream )
		{
			_stream = stream;
		}

		public void Write( IEnumerable<Feature> features )
		{
			// This culture governs attrValue.ToString() in CreateExtendedDataNameValue, so a
			// double attribute is written as 3.5 rather than 3,5; the calling thread keeps this
			// culture after Write returns.
			Thread.CurrentThread.CurrentCulture = new CultureInfo( "en-us" );
			Thread.CurrentThread.CurrentUICulture = new CultureInfo( "en-us" );

			// Nothing is written to the stream until the whole document is built, so a failure
			// during conversion writes no partial output.
			XmlDocument result = CreateXmlDocument( features );

			XmlWriter writer = new XmlTextWriter( _stream, Encoding.UTF8 );
			result.WriteContentTo( writer );
			writer.Close();
		}

		#region XmlTools
		/// <summary>
		/// The declaration is appended before the kml root so it is written first; Placemark order
		/// follows the enumeration order of the features.
		/// </summary>
		private XmlDocument CreateXmlDocument( IEnumerable<Feature> features )
		{
			XmlDocument doc = new XmlDocument();
			XmlDeclaration xmldecl = doc.CreateXmlDeclaration( "1.0", null, null );
			doc.AppendChild( xmldecl );

			XmlElement kml = doc.CreateElement( "kml" );
			kml.SetAttribute( "xmlns", "http://www.opengis.net/kml/2.2" );

			XmlElement documentElement = CreateDocumentElement( doc );

			foreach ( Feature f in features )
			{
				documentElement.AppendChild( CreatePlaceMark( doc, f ) );
			}

			kml.AppendChild( documentElement );
			doc.AppendChild( kml );
			return doc;
		}


		private XmlElement CreateDocumentElement( XmlDocument doc )
		{
			XmlElement placeMark = doc.CreateElement( "Document" );

			// For XmlNodeType.Text the name argument is not used: the node is plain text, so the
			// string is written directly inside Document.
			XmlNode name = doc.CreateNode( XmlNodeType.Text, "name", string.Empty );

			name.Value = "Telviren MoviePlayer KML Export";
			placeMark.AppendChild( name );

			return placeMark;
		}

		private XmlElement CreatePlaceMark( XmlDocument doc, Feature f )
		{
			XmlElement placeMark = doc.CreateElement( "Placemark" );

			placeMark.AppendChild( CreateGeometry( doc, f.Geometry ) );

			XmlElement extendedData = CreateExtendedData( doc, f );

			// Null only when the feature has no attribute table; the Placemark then holds just its
			// geometry.
			if ( extendedData != null )
			{
				placeMark.AppendChild( extendedData );
			}

			return placeMark;
		}

		private XmlElement CreateExtendedData( XmlDocument doc, Feature f )
		{
			if ( f.Attributes == null )
				return null;

			XmlElement extendedData = doc.CreateElement( "ExtendedData" );

			// Each attribute yields one Data element in name order; an empty table still produces
			// an empty ExtendedData element.
			var names = f.Attributes.GetNames();

			for ( int i = 0 ; i < f.Attributes.Count ; i++ )
			{
				extendedData.AppendChild( CreateExtendedDataNameValue( doc, names[i], f.Attributes[names[i]] ) );
			}

			return extendedData;
		}

		private XmlNode CreateExtendedDataNameValue( XmlDocument doc, string attrName, object attrValue )
		{
			XmlElement dataNode = doc.CreateElement( "Data" );
			dataNode.SetAttribute( "name", attrName );

			XmlElement valueNode = doc.CreateElement( "value" );
			valueNode.InnerText = attrValue == null ? string.Empty : attrValue.ToString();

			dataNode.AppendChild( valueNode );

			return dataNode;
		}

		/// <summary>
		/// Recursion means a MultiPolygon of two polygons becomes a MultiGeometry holding two
		/// Polygon elements, each built by the Polygon branch.
		/// </summary>
		private XmlElement CreateGeometry( XmlDocument doc, IGeometry g )
		{
			string elementName = GetElementNameFromGeometry( g );

			if ( elementName == "MultiGeometry" )
			{
				XmlElement multiGeometryElement = doc.CreateElement( elementName );

				// MultiGeometry 
				List<IGeometry> gs = GetMultiGeometries( g );
				foreach ( IGeometry g2 in gs )
				{
					multiGeometryElement.AppendChild( CreateGeometry( doc, g2 ) );
				}
				return multiGeometryElement;
			}
			else
				// Polygon
				if ( elementName == "Polygon" )
				{
					var polygon = g as IPolygon;
					XmlElement ge = doc.CreateElement( elementName );

					XmlElement outerBoundary = doc.CreateElement( "outerBoundaryIs" );
					XmlElement linearRing = doc.CreateElement( "LinearRing" );

					XmlElement coordinatesElement = doc.CreateElement( "coordinates" );
					XmlNode coordinatesNode = doc.CreateNode( XmlNodeType.Text, "coordinates", string.Empty );
					// Only the exterior ring is written, as
					// outerBoundaryIs/LinearRing/coordinates, with NaN components written as 0.
					coordinatesNode.Value = GetCoordinatesFromGeometry( polygon.ExteriorRing.Coordinates, false );

					coordinatesElement.AppendChild( coordinatesNode );
					linearRing.AppendChild( coordinatesElement );
					outerBoundary.AppendChild( linearRing );

					ge.AppendChild( outerBoundary );
					return ge;
				}
				else
				{
					// Point and LineString land here, e.g. a point (12.5, 57.7, NaN) gets the
					// coordinates text 12.5,57.7,0.
					XmlElement ge = doc.CreateElement( elementName );
					{
						XmlElement coordinatesElement = doc.CreateElement( "coordinates" );
						coordinatesElement.InnerText = GetCoordinatesFromGeometry( g.Coordinates, false );

						ge.AppendChild( coordinatesElement );
						return ge;
					}
				}
		}

		/// <summary>
		/// Called only after GetElementNameFromGeometry returned MultiGeometry, so one of the three
		/// tests below matches before ToList runs.
		/// </summary>
		private List<IGeometry> GetMultiGeometries( IGeometry g )
		{
			IGeometry[] geometries = null;

			if ( g is IMultiLineString )
			{
				geometries = ( g as IMultiLineString ).Geometries;
			}
			else
				if ( g is IMultiPoint )
				{
					geometries = ( g as IMultiPoint ).Geometries;
				}
				else
					if ( g is IMultiPolygon )
					{
						geometries = ( g as IMultiPolygon ).Geometries;
					}

			return geometries.ToList();
		}

		private string GetCoordinatesFromGeometry( Coordinate[] coordinates )
		{
			return GetCoordinatesFromGeometry( coordinates, true );
		}

		/// <summary>
		/// Coordinates are joined by single spaces and their components by commas; with allowNan
		/// true a NaN is written as the text NaN, otherwise as 0.
		/// </summary>
		private string GetCoordinatesFromGeometry( Coordinate[] coordinates, bool allowNan )
		{
			if ( allowNan )
			{
				return string.Join( " ", coordinates.Select( c => FormatCoordinate( c ) ).ToArray() );
			}
			else
			{
				return string.Join( " ", coordinates.Select( c => FormatCoordinateAndReplaceNan( c ) ).ToArray() );
			}
		}

		/// <summary>
		/// .NET kan inte fatta '.' men borde göra det! enligt
		/// http://www.opengeospatial.org/standards/kml/
		/// "Attribute values may not contain whitespace, commas, single quotes, or double quotes."
		/// </summary>
		private string FormatCoordinate( Coordinate coordinate )
		{
			// The invariant culture keeps '.' as the decimal separator under any thread culture,
			// so the comma stays purely a component separator.
			return string.Format( CultureInfo.InvariantCulture, "{0},{1},{2}", coordinate.X, coordinate.Y, coordinate.Z );
		}

		private string FormatCoordinateAndReplaceNan( Coordinate coordinate )
		{
			return string.Format(
				CultureInfo.InvariantCulture
                , "{0},{1},{2}"
                , double.IsNaN( coordinate.X ) ? 0 : coordinate.X
                , double.IsNaN( coordinate.Y ) ? 0 : coordinate.Y
                , double.IsNaN( coordinate.Z ) ? 0 : coordinate.Z
			);
		}

		/// <summary>
		/// A LinearRing is an ILineString and so is named LineString; a geometry matching none of
		/// the six interfaces, such as a GeometryCollection, yields null.
		/// </summary>
		string GetElementNameFromGeometry( IGeometry iGeometry )
		{
			if ( iGeometry is ILineString )
			{
				return "LineString";
			}

			if ( iGeometry is IPolygon )
			{
				return "Polygon";
			}

			if ( iGeometry is IPoint )
			{
				return "Point";
			}

			if ( iGeometry is IMultiLineString )
			{
				return "MultiGeometry";
			}

			if ( iGeometry is IMultiPoint )
			{
				return "MultiGeometry";
			}

			if ( iGeometry is IMultiPolygon )
			{
				return "MultiGeometry";
			}
			return null;
		}
		#endregion
	}
}
