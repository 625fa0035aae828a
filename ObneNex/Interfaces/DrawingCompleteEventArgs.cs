/*
 * Event payload for a finished drawing. The constructor rejects null, so Geometry can read
 * Feature.Geometry without checking Feature first.
 */
using System;
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
	public class DrawingCompleteEventArgs:EventArgs
	{
		public IGeometry Geometry 
		{
			get { return Feature.Geometry; }
		}

		public Feature Feature { get; private set; }

		public DrawingCompleteEventArgs(Feature feature)
		{
			if(feature == null)
			{
				throw new ArgumentNullException("feature");
			}
			Feature = feature;
		}
	}
}
