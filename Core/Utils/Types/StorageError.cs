/*
 * Carries a storage error message; the parameterless constructor leaves the message null.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
	[Serializable]
	[ProtoContract]
	public class StorageError : SerializableObject
	{
		#region [-- Members --]

		public string message;

		#endregion

		#region [-- Constructor --]

		public StorageError()
		{ }

		public StorageError( string msg )
		{
			message = msg;
		}

		#endregion
	}
}
