/*
 * Payload saying whether a window was toggled; Toggled starts as false.
 */
using System;

namespace ObneNex.Interfaces
{
	public class WindowToggledEventArgs : EventArgs
	{
		public bool Toggled { get; set; }

		public WindowToggledEventArgs()
		{
		}
	}
}
