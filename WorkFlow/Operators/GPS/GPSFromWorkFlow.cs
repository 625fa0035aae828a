/*
 * Operator that outputs a GPS reading from a dictionary passed in through Set. Init only releases
 * its packet and signals ready; Work reads the entry.
 */
using System.Collections.Generic;
using Core.Utils.Types;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.DataStructures;
using WorkFlow.Operators.Interfaces;

namespace WorkFlow.Operators.GPS
{
	internal class GPSFromWorkFlow : BaseOperator, IHasDictionary, IOperatorModifiable
	{
		private SerializebleGPSInfo gps = new SerializebleGPSInfo ();
		private IDictionary<string, object> _dictFromWorkFlow;

		public override void Init(IPacket p)
		{
			p.Release ();
			Ready ();
		}

		public override void Work()
		{
			// Without the dictionary or the key, the previous reading is kept, initially an empty
			// one.
			if (_dictFromWorkFlow != null && _dictFromWorkFlow.ContainsKey("SerializebleGPSInfo"))
			{
				gps = _dictFromWorkFlow ["SerializebleGPSInfo"] as SerializebleGPSInfo;
			}
		}

		public void Set<T>(T obj)
		{
			// Matches only when T is exactly IDictionary<string, object>, not a concrete
			// Dictionary type.
			if (typeof(T) == typeof(IDictionary<string, object>))
			{
				_dictFromWorkFlow = obj as IDictionary<string, object>;
			}
		}

		public override IPacket Result()
		{
			return new Packet (gps, Packet.DISPOSE_TYPE.DISPOSABLE, "SerializebleGPSInfo");
		}
	}
}
