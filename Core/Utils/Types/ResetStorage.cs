/*
 * A player command that carries no data; its type alone is the request.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
	[Serializable]
	[ProtoContract]
	public class ResetStorage : PlayerCommand
	{
		#region [-- Constructor --]

		public ResetStorage()
		{ }

		#endregion
	}
}
