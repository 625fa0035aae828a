/*
 * Result of a measurement; the constructor accepts any feature, including null, alongside the
 * cancelled flag.
 */
using System;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
	public class MeasurementCompletedEventArgs : EventArgs
	{
		public Feature Feature { get; private set; }
		public bool Cancelled { get; private set; }

		public MeasurementCompletedEventArgs(bool cancelled, Feature feature)
		{
			Cancelled = cancelled;
			Feature = feature;
		}
	}
}
