/*
 * Reads point records from a seekable LAS stream as NetTopologySuite point features with empty
 * attribute tables. The constructor reads the header once; every read method then seeks straight
 * to a record by index using the header's data offset and record length, and converts raw integer
 * coordinates with the per-axis scale and offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Utils.Gis
{
	public class LASHeader
	{
		public Int16 HeaderSize { get; set; }
		public Int32 OffsetToPointData { get; set; }
		public Int32 NrOfVarLengthRecords { get; set; }
		public byte PointDataFormat { get; set; }
		public Int16 PointDataRecordLength { get; set; }
		public Int32 NrOfPointDataRecords { get; set; }
		public double XScaleFactor { get; set; }
		public double YScaleFactor { get; set; }
		public double ZScaleFactor { get; set; }
		public double XOffset { get; set; }
		public double YOffset { get; set; }
		public double ZOffset { get; set; }
	}

	public class LASReader
	{
		Stream _stream;
		LASHeader _lasHeader;
		BinaryReader _reader;

		/// <summary>
		/// From byte 94 the six fields take 17 bytes, ending at 111; the 20-byte skip then lands on
		/// byte 131, where six little-endian doubles follow.
		/// </summary>
		private LASHeader ReadHeader()
		{
			LASHeader header = new LASHeader();

			_stream.Seek( 94, SeekOrigin.Begin );
			header.HeaderSize = _reader.ReadInt16();
			header.OffsetToPointData = _reader.ReadInt32();
			header.NrOfVarLengthRecords = _reader.ReadInt32();
			header.PointDataFormat = _reader.ReadByte();
			header.PointDataRecordLength = _reader.ReadInt16();
			header.NrOfPointDataRecords = _reader.ReadInt32();

			// Go to the offset factors
			_stream.Seek( 20, SeekOrigin.Current );
			header.XScaleFactor = _reader.ReadDouble();

			header.YScaleFactor = _reader.ReadDouble();
			header.ZScaleFactor = _reader.ReadDouble();
			header.XOffset = _reader.ReadDouble();
			header.YOffset = _reader.ReadDouble();
			header.ZOffset = _reader.ReadDouble();

			return header;
		}

		/// <summary>
		/// Positions are computed rather than read sequentially, so records can be fetched in any
		/// order; the long casts keep the product out of int range limits, e.g. offset 227, length
		/// 20, record 3 gives byte 287.
		/// </summary>
		private Feature ReadPointDataRecord( long recordNr )
		{
			// Beräkna korrekt offset
			long offsetForRecord = (long)_lasHeader.OffsetToPointData + recordNr * (long)_lasHeader.PointDataRecordLength;

			// Seek to the correct position
			_stream.Seek( offsetForRecord, SeekOrigin.Begin );
			// X, Y, Z points
			Int32 longX = _reader.ReadInt32();
			Int32 longY = _reader.ReadInt32();
			Int32 longZ = _reader.ReadInt32();

			// Each axis is offset plus raw times scale, e.g. raw 12345, scale 0.01, offset 1000
			// gives 1123.45; only the first 12 bytes of the record are read.
			return new Feature(
				new Point(
					_lasHeader.XOffset + longX * _lasHeader.XScaleFactor,
					_lasHeader.YOffset + longY * _lasHeader.YScaleFactor,
					_lasHeader.ZOffset + longZ * _lasHeader.ZScaleFactor 
				)
				, new AttributesTable()
			);
		}

		public LASReader( Stream stream )
		{
			if ( stream.CanRead == false || stream.CanSeek == false )
			{
				throw new ArgumentException( "Supplied stream must be readable and seekable" );
			}

			_stream = stream;

			_reader = new BinaryReader( _stream );
			// The header is read eagerly, so a stream too short to hold it fails here, and every
			// read method depends on _lasHeader.
			_lasHeader = ReadHeader();
		}

		public List<Feature> ReadAll()
		{
			List<Feature> features = new List<Feature>();

			for ( int counter = 0 ; counter < _lasHeader.NrOfPointDataRecords ; counter++ )
			{
				features.Add( ReadPointDataRecord( counter ) );
			}
			return features;
		}

		/// <summary>
		/// Takes records 0, skipCount, 2 × skipCount and so on, e.g. 10 records with skipCount 3
		/// give 0, 3, 6 and 9; skipCount must be at least 1 for the loop to advance.
		/// </summary>
		public List<Feature> ReadAll( int skipCount )
		{
			List<Feature> features = new List<Feature>();

			for ( int counter = 0 ; counter < _lasHeader.NrOfPointDataRecords ; counter += skipCount )
			{
				features.Add( ReadPointDataRecord( counter ) );
			}
			return features;
		}
        
		/// <summary>
		/// Returns fewer than count when the file ends first: 100 records, offset 95, count 10 give
		/// 5 features.
		/// </summary>
		public List<Feature> Read( int offset, int count )
		{
			List<Feature> features = new List<Feature>();

			// Check for Max Bound!
			for ( int counter = offset ; features.Count < count && counter < _lasHeader.NrOfPointDataRecords ; counter++ )
			{
				features.Add( ReadPointDataRecord( counter ) );
            }

			return features;
		}

        /// <summary>
        /// Read out all coordinates that is within box.
        /// </summary>
		public List<Feature> Read( double minX, double minY, double minZ, double maxX, double maxY, double maxZ, int skipCount )
		{
			List<Feature> features = new List<Feature>();

            for (int counter = 0; counter < _lasHeader.NrOfPointDataRecords;counter+=skipCount)
            {
                Feature f = ReadPointDataRecord(counter);
                Coordinate c = f.Geometry.Coordinate;

                // Bounds are inclusive on every axis, so a point lying exactly on maxZ is kept.
                if (minX <= c.X && c.X <= maxX && minY <= c.Y && c.Y <= maxY && minZ <= c.Z && c.Z <= maxZ)
                {
                    features.Add(f);
                }
            }

			return features;
		}
	}
}
