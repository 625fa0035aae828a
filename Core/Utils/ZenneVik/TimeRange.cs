/*
 * Holds a start and an end time. Length is their absolute difference, so a reversed range still
 * reports a positive length.
 */
using Core.Utils.Algorithms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils.ZenneVik
{
	#region Data classes


	class TimeRange
	{
		#region Data properties

		public DateTime Start { get; set; }
		public DateTime End { get; set; }

		public TimeSpan Length
		{
			get
			{
				return (End - Start).Duration();
			}
		}

		public TimeRange(DateTime start, DateTime end)
		{
			Start = start;
			End = end;
		}

		/// <summary>
		/// Takes the latest start and the earliest end; disjoint ranges yield Start after End
		/// rather than an error.
		/// </summary>
		public static TimeRange Intersect(IEnumerable<TimeRange> ranges)
		{
			var startsStream = ranges.Select(x => x.Start);
			var endsStream = ranges.Select(x => x.End);

			return new TimeRange(startsStream.Max(), endsStream.Min());
		}

		/// <summary>
		/// Spans from the earliest to the latest of the given times.
		/// </summary>
		public static TimeRange FromDateTimes(IEnumerable<DateTime> dateTimes)
		{
			return new TimeRange(dateTimes.Min(), dateTimes.Max());
		}
		#endregion
	}
	#endregion
}
