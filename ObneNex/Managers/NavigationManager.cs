/*
 * Turns a frame request into a GotoFrameRequest event carrying the frame ID; with no subscribers
 * the call does nothing.
 */
using System;
using ObneNex.Interfaces;

namespace ObneNex.Managers
{
	class NavigationManager : INavigationManager
	{
		public event EventHandler<GotoFrameRequestEventArgs> GotoFrameRequest;

		public void GotoFrame(Guid frameId)
		{
			if (GotoFrameRequest != null)
				GotoFrameRequest(this, new GotoFrameRequestEventArgs(frameId));
		}
	}
}
