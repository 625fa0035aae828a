/*
 * A tool that raises its own event when a project feature is clicked.
 */
using System;

namespace ObneNex.Interfaces.Tools
{
	public interface ITelvirenProjectTool : ITool
	{
		event EventHandler<TelvirenProjectFeatureClickEventArgs> TelvirenProjectFeatureClick;
	}
}
