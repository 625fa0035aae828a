/*
 * Progress payload for tile downloads; the percentage is settable and its range is not checked
 * here.
 */
using System;

namespace ObneNex.Interfaces
{
	public class TileDownloaderProgressEventArgs:EventArgs
	{
		public double PercentageComplete { get; set; }

		public TileDownloaderProgressEventArgs(double percentageComplete)
		{
			PercentageComplete = percentageComplete;
		}
	}
}
