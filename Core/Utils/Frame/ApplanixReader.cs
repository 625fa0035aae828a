/*
 * Loads a tab-separated position and attitude log into time-stamped records, then uses those
 * records to replace the position, altitude and attitude of frames. The constructor reads the
 * whole file into _records in file order. StartTime and StopTime expose the first and last record
 * times, and FramesInsideInterval and FramesIntersectInterval compare frame times against them.
 * UpgradeFrames matches each frame to a later record and reports how far the positions moved. Time
 * comparisons here use time of day only, so the calendar dates of records and frames are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using Core.Utils;
using Core.Utils.Frame;
using Core.Utils.Gis;
using Core.Utils.Types;

namespace Core.Utils.Frame
{
	using Frame = Core.Utils.Types.Frame;

	public class ApplanixReader
	{
        /// <summary>
        /// Raised once per frame in UpgradeFrames with the step name, the frame total and the
        /// frame's position in the list.
        /// </summary>
        public event Core.Displays.Interfaces.ProgressChangedDelegate ProgressChanged;
		
		private string _fullname;

		public class Record
		{
           /// <summary>
           /// Time of day of the fix after the constructor's correction has been subtracted; the
           /// date part is dropped.
           /// </summary>
           public TimeSpan time;       	
           public double Distance;
           public double Longitude;
           public double Latitude;
           public double Altitude;
           public double Roll;
           public double Pitch;
           public double Heading;

           public double EastingStdDev;
           public double NorthingStdDev;
           public double HeightStdDev; 

           public double RollStdDev;
           public double PitchStdDev;
           public double HeadingStdDev;
		}
		
		/// <summary>
		/// Kept in file order; StartTime, StopTime and UpgradeFrames treat the first entry as
		/// earliest and the last as latest.
		/// </summary>
		private List<Record> _records = new List<Record>();
		public ApplanixReader(FileInfo gpsinfo,double timecorrection)
		{
			if (gpsinfo.Exists == false)
			{
				throw new FileNotFoundException("file not found",gpsinfo.FullName);
			}
						
			StreamReader sr = null;
			sr = gpsinfo.OpenText();
			
			string line;
			while((line = sr.ReadLine()) != null)
			{
				const char tab= (char)9;
				
				// Lines starting with # are skipped, and so are lines that do not split into
				// exactly 14 tab-separated fields, without raising an error.
				if (line.StartsWith("#") == false)
				{
					string[] parts = line.Split(tab);
					if (parts.Count() == 14)
					{
						Record record = new Record();
						// Parsed with the current culture, unlike the numeric fields, which use
						// the invariant culture. Only hour, minute, second and millisecond are
						// kept, so with a correction of 15, 10:00:20.500 becomes 10:00:05.500.
						DateTime timestamp = DateTime.Parse(parts[0]);
						DateTime timeofday = DateTime.MinValue;
						timeofday = timeofday.AddHours(timestamp.Hour);
						timeofday = timeofday.AddMinutes(timestamp.Minute);
						timeofday = timeofday.AddSeconds(timestamp.Second);
						timeofday = timeofday.AddMilliseconds(timestamp.Millisecond);
                        timeofday = timeofday.AddSeconds(-timecorrection);
						record.time = timeofday.TimeOfDay;
						
						record.Distance = double.Parse(parts[1],formatter);
						record.Longitude = double.Parse(parts[2],formatter);
						record.Latitude = double.Parse(parts[3],formatter);
						record.Altitude = double.Parse(parts[4],formatter);
						record.Roll = double.Parse(parts[5],formatter);
						record.Pitch = double.Parse(parts[6],formatter);
						record.Heading = double.Parse(parts[7],formatter);
						record.EastingStdDev = double.Parse(parts[8],formatter);
						record.NorthingStdDev = double.Parse(parts[9],formatter);
						record.HeightStdDev = double.Parse(parts[10],formatter);
						record.RollStdDev = double.Parse(parts[11],formatter);
						record.PitchStdDev = double.Parse(parts[12],formatter);
						record.HeadingStdDev = double.Parse(parts[13],formatter);
						_records.Add(record);
					}
				}
			}
			sr.Close();
			_fullname = gpsinfo.FullName;
		}
		
		static IFormatProvider formatter = CultureInfo.InvariantCulture;
		               
		public TimeSpan StartTime
		{
			get
			{
				// An empty reader reports MaxValue here and MinValue for StopTime, so no frame
				// time can fall after the start or before the stop.
				if (_records.Count == 0)
				{
					return TimeSpan.MaxValue;
				}
				else
				{
					return _records.First().time;
				}
			}
		}
		
		public TimeSpan StopTime
		{
			get
			{
				if (_records.Count == 0)
				{
					return TimeSpan.MinValue;
				}
				else
				{
					return _records.Last().time;
				}
			}
		}
		
		public string FullName
		{
			get
			{
				return _fullname;
			}
		}
		
		/// <summary>
		/// Only the first frame must be strictly after StartTime and the last strictly before
		/// StopTime, which assumes the frames are ordered by time. An empty frame list throws from
		/// First().
		/// </summary>
		public bool FramesInsideInterval(List<Frame> frames)
		{
			if (_records.Count == 0)
			{
				return false;
			}
			else
			{
				bool start = frames.First().TravelDate.TimeOfDay > StartTime;
				bool stop = frames.Last().TravelDate.TimeOfDay < StopTime;
				if (start)
					return stop;
				else
					return false;
			}
		}
		
		/// <summary>
		/// True when the frames begin before the last record and end after the first one. Unlike
		/// FramesInsideInterval, there is no empty check, so an empty reader throws from Last().
		/// </summary>
		public bool FramesIntersectInterval(List<Frame> frames)
		{
			var d1 = frames.First().TravelDate;
			if (d1.TimeOfDay < _records.Last().time)
			{
				var d2 = frames.Last().TravelDate;				
				return d2.TimeOfDay > _records.First().time;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Average divides TotalDistance by every input frame, including unmatched ones, while
		/// Frames holds only matched frames.
		/// </summary>
		public class UpgradeFramesResult
		{
			public double MaximumDistance;
			public double TotalDistance;
			public double Average;
			public List<Frame> Frames = new List<Frame>();
		}
		
		public UpgradeFramesResult UpgradeFrames(List<Frame> frames)
		{
			var result = new UpgradeFramesResult();
			
			// Groups frames that share an identical TravelDate so they can be spread across that
			// second below.
			var dict = new Dictionary<DateTime,List<Frame>>();
			foreach (Frame frame in frames)
			{
				if (dict.ContainsKey(frame.TravelDate) == false)
				{
					dict.Add(frame.TravelDate,new List<Frame>());
				}
				
				dict[frame.TravelDate].Add(frame);
			}
			
			TimeSpan min = _records.First().time;
			TimeSpan max = _records.Last().time;
			int count = _records.Count();
			int startindex = 0;
			
			foreach (Frame frame in frames)
			{
				int frameCount = dict[frame.TravelDate].Count();
				int frameIndex = dict[frame.TravelDate].IndexOf(frame);
				
				DateTime start = frame.TravelDate;
				// Integer division spreads each group over one second: three frames with the same
				// timestamp get offsets of 0, 333 and 666 ms by their position in the group.
				DateTime tst = start.AddMilliseconds((double)((1000 / frameCount) * frameIndex));
				TimeSpan frameTimeSpan = tst.TimeOfDay;
				
				// Frames whose adjusted time is not strictly between the first and last record
				// times are left out of the result.
				if ((min < frameTimeSpan) && (frameTimeSpan < max))
				{

				  // The search resumes at the record matched for the previous frame, so frames
				  // must arrive in increasing time. Consecutive frames can share a record because
				  // startindex is not moved past it.
				  for (int prI = startindex; prI < count; prI++)
				  {
				     Record record = _records[prI];
				     TimeSpan recordTimeSpan = record.time;
				     
				     if (recordTimeSpan > frameTimeSpan)
				     {
				     	Calculations.GisPoint gp1 = new Calculations.GisPoint() {Lat = frame.Latitude, Lon = frame.Longitude};
				     	Calculations.GisPoint gp2 = new Calculations.GisPoint() {Lat = record.Latitude, Lon = record.Longitude};
				     	// Distance between the frame's own position and the matched record, used
				     	// for the totals checked by the caller.
				     	double distance = Calculations.GetDistance(gp1,gp2);
				     	result.TotalDistance = result.TotalDistance + distance;
				     	result.Average = result.TotalDistance/frames.Count;
				     	
				     	if (result.MaximumDistance < distance) result.MaximumDistance = distance;
				     	
				     	var shiftedframe = frame.Clone() as Frame;
				     	shiftedframe.Longitude = record.Longitude;
				     	shiftedframe.Latitude = record.Latitude;
				     	shiftedframe.Altitude = record.Altitude;
				     	shiftedframe.Heading = record.Heading;
				     	shiftedframe.Pitch = record.Pitch;
				     	shiftedframe.Roll = record.Roll;
				     	
				     	// Keeps the calendar date but takes the record's time of day, dropping any
				     	// ticks below a millisecond.
				     	shiftedframe.TravelDate = new DateTime(shiftedframe.TravelDate.Year,shiftedframe.TravelDate.Month,shiftedframe.TravelDate.Day,record.time.Hours,record.time.Minutes,record.time.Seconds,record.time.Milliseconds);
				     	
				     	result.Frames.Add(shiftedframe);
				     	
				     	startindex = prI;
				     	break;
				     }
				  }
				}
                if (ProgressChanged != null)
                {
                    ProgressChanged("UpgradeFrames()", frames.Count, frames.IndexOf(frame));
                }
			}
			return result;
		}
	}
}
