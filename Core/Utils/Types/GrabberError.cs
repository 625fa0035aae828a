/*
 * Records one grabber error message with an index and the local time it was created.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
	#region [-- GrabberError --]

	[Serializable]
	public class GrabberError : SerializableObject
	{
		#region [-- Members --]

		public string message;
		public DateTime stamp;
		public int index;

		#endregion

		#region [-- Constructor --]

		/// <summary>
		/// Leaves message null and stamp at DateTime.MinValue.
		/// </summary>
		public GrabberError()
		{ }

		public GrabberError(string msg, int index)
		{
			message = msg;
			this.index = index;
			// DateTime.Now gives local time, not UTC.
			stamp = DateTime.Now;
		}

		#endregion
	}

	#endregion
}
