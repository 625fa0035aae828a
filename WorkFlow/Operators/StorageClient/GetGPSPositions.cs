/*
 * Reads GPS positions from the storage client and emits them as a "LocationTable" packet. Init
 * queues any packet once the client is set and signals Ready, so Set must come first. Work
 * replaces the table with the client's result, and Result wraps the current table.
 */
using static Core.Models.FramesDataSet;
using Core.Utils.Interfaces;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using Core.Storage;

namespace WorkFlow.Operators.StorageClient
{
    public class GetGPSPositions : BaseOperator, IStorageClientOperator, IHasLogMessages, IOperatorModifiable
    {
        IStorageClient _sc;
        bool _ready;
        /// <summary>
        /// Starts as an empty table, so a Result before Work still carries a table.
        /// </summary>
        private LocationDataTable _locationTable = new LocationDataTable();
        public override void Init(IPacket p)
        {
            if (p == null || _sc == null) return;
            PacketList.Add(p);
            Ready();
        }
        public override void Work()
        {
            // The as-cast sets the table to null when the client returns some other type.
            _locationTable = _sc.GetGPSPositions() as LocationDataTable;
        }
        public override IPacket Result()
        {
            return new Packet(_locationTable, DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "LocationTable");
        }
        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(IStorageClient))
            {
                _sc = (IStorageClient)(object)obj; return;
            }
            if (typeof(T) == typeof(ILogMessages))
            {
                // This stores into an inherited field.
                _logMessages = (ILogMessages)(object)obj;
            }
        }
    }
}
