/*
 * Event payload naming, by id, the frame that a navigation request targets.
 */
using System;

namespace ObneNex.Interfaces
{
	public class GotoFrameRequestEventArgs:EventArgs
	{
		public Guid FrameId { get; set; }
		public GotoFrameRequestEventArgs(Guid frameId)
		{
			FrameId = frameId;
		}
	}
}
