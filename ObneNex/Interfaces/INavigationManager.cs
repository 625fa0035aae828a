/*
 * Offers frame navigation by id, plus an event that carries such requests.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface INavigationManager
	{
		event EventHandler<GotoFrameRequestEventArgs> GotoFrameRequest;
		void GotoFrame(Guid frameId);
	}
}
