/*
 * Wraps ApplanixReader to replace the positions of a recorded frame list with logged values, and
 * rejects the result when the time ranges do not fit or the positions moved too far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Utils;
using Core.Utils.Frame;
using Core.Utils.Types;

namespace Core.Utils.Frame
{
	using Frame = Core.Utils.Types.Frame;

	public class FrameReader
	{
		/// <summary>
		/// Seconds subtracted from every log time when the reader is built.
		/// </summary>
		double timecorrection = 15;
		public double ApplanixTimeCorrection
		{
			get
			{
				return timecorrection;
			}
			set
			{
				timecorrection = value;
			}
		}
		
		double maximumdistance = 200;
		public double MaximumDistance
		{
			get
			{
				return maximumdistance;
			}
			set
			{
				maximumdistance = value;
			}
		}
		
		double maximumaveragedistance = 15;
		public double MaximumAverageDistance
		{
			get
			{
				return maximumaveragedistance;
			}
			set
			{
				maximumaveragedistance = value;
			}
		}
		
		bool verbose = false;
		public bool Verbose
		{
			get
			{
				return verbose;
			}
			set
			{
				verbose = value;
			}
		}

		/// <summary>
		/// The distance limits come from the parameters, not the MaximumDistance and
		/// MaximumAverageDistance properties. The time correction does come from
		/// ApplanixTimeCorrection.
		/// </summary>
		public List<Frame> GetApplanixCorrectedFrames(List<Frame> originalframes,FileInfo applanixfile,double maximumdistance,double maximumaveragedistance, bool verbose)
		{
			ApplanixReader ar = null;
			try
			{
				ar = new ApplanixReader(applanixfile,timecorrection);
			} 
			catch (Exception ex)
			{
				throw new Exception("error reading applanix data from:" + applanixfile.FullName,ex);
			}
			
			if (ar.FramesInsideInterval(originalframes) == true)
			{
				ApplanixReader.UpgradeFramesResult result = ar.UpgradeFrames(originalframes);
				// Both limits are inclusive, and the maximum is checked before the average.
				if (result.MaximumDistance <= maximumdistance)
				{
					if (result.Average <= maximumaveragedistance)
					{
						return result.Frames;
					}
					else
					{
						throw new Exception("Average location to far away: "+result.Average + "  (more than "+maximumaveragedistance +" meter ) away");
					}
				}
				else
				{
					throw new Exception("Location to far away: "+result.MaximumDistance + "  (more than "+maximumdistance+" meter ) away");
				}
			}
			else
			{
				throw new Exception("gpsfile:"+applanixfile.FullName+" did not match on time (applanix:start: " + ar.StartTime + " applanix:end:" + ar.StopTime + " (gps-time-offset:"+timecorrection +")) recording:start:"+originalframes.First().TravelDate + " recording:stop:" + originalframes.Last().TravelDate + "  )");
			}
		}
		
	}
}
