/*
 * Holds a fraction as an integer numerator and denominator, serialized by protobuf-net.
 */
using System;
using ProtoBuf;
using log4net;


namespace Core.Utils.Types
{
	[Serializable]
	[ProtoContract]
	public class Rational
	{
		#region [-- Members --]

		[ProtoMember( 1 )]
		public int num { get; set; }
		[ProtoMember( 2 )]
		public int den { get; set; }
		#endregion

        public override string ToString()
        {
            // Only formats the two values, never dividing them, so 25 and 1 give "25 / 1", and a
            // zero den is printed as is.
            return num.ToString() + " / " + den.ToString();
        }
    }
}
