/*
 * Operator that accepts map-location and GPS packets, queues them and, once a map has been
 * supplied through Set, draws a field-of-view marker for the most recent location packet. Init
 * queues accepted packets and signals Ready, Work reads only the last queued packet, and Result
 * yields no packet.
 */
using System.Linq;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using Core.Utils.Types;

namespace WorkFlow.Operators.Maps
{
    public class BasicMap : BaseOperator, IHasMap, IOperatorModifiable
    {
        #region Variables

        private IMap _map;

        private readonly double STANDARD_FOV = 90d;

        #endregion Variables

        #region Constructors

        public BasicMap()
        {
        }

        #endregion Constructors

        #region Public methods

        public override void Init(IPacket p)
        {
            // Packets of any other data type are released rather than queued.
            if ("MapLocation".Equals(p.DataType()))
            {
                PacketList.Add(p);
                Ready();
            }
            else if ("SerializebleGPSInfo".Equals(p.DataType()))
            {
                PacketList.Add(p);
                Ready();
            }
            else
            {
                p.Release();
            }
        }

        public override void Work()
        {
            if (_map != null)
            {
                // Only the newest packet is used; earlier queued packets are not read here.
                var packet = PacketList.Last();

                if ("SerializebleGPSInfo".Equals(packet.DataType()))
                {
                    var gps = packet.Data() as SerializebleGPSInfo;
                    if (gps != null)
                    {
                        return;
                    }
                }
                else if ("MapLocation".Equals(packet.DataType()))
                {
                    var loc = packet.Data() as MapLocation;
                    if (loc != null)
                    {
                        // The marker is placed at the centroid of the location's feature geometry.
                        _map.ShowFovMarker(loc.Feature.Geometry.Centroid, loc.heading, loc.azimuth, loc.fovScale);
                    }
                }
            }
        }

        public override IPacket Result()
        {
            return null;
        }

        public void Set<T>(T map)
        {
            // The cast throws InvalidCastException when the argument is not an IMap.
            _map = (IMap)map;
        }

        #endregion Public methods
    }
}
