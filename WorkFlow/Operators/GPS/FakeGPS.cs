/*
 * Operator that discards its input packet, marks itself ready at once, and yields a fixed GPS
 * reading tagged SerializebleGPSInfo.
 */
using System;
using Core.Utils.Types;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using WorkFlow.DataStructures;

namespace WorkFlow.Operators.GPS {
	public class FakeGPS : BaseOperator {

		public override void Init(IPacket p) {
			p.Release();
			Ready ();
		}

		public override void Work() {
		}

		public override IPacket Result() {
			SerializebleGPSInfo gps = new SerializebleGPSInfo ();
			gps.altitude = 1;
			gps.heading = 2;
			gps.longtitude = 3;
			// Stamp is today's date at midnight.
			gps.stamp = DateTime.Today;

			return new Packet (gps, Packet.DISPOSE_TYPE.DISPOSABLE, "SerializebleGPSInfo");
		}
	}
}
