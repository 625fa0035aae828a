/*
 * Keeps an acknowledgement flag per camera ID in a dictionary, writing to it under a lock on that
 * dictionary. Both acknowledge overloads route through SetAck with true.
 */
using System.Collections.Generic;
using System.Threading;
namespace Core.Storage
{
    public class CongestionControl
    {
        private Dictionary<int, bool> _ackList = new Dictionary<int, bool>();

        public CongestionControl()
        {
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see later updates.
        /// </summary>
        public Dictionary<int,bool> GetAckList()
        {
            return _ackList;
        }

        private static Dictionary<long, Dictionary<int, bool>> _ackLists = new Dictionary<long, Dictionary<int, bool>>();
        public void AcknowledgeCameraImage(int camID)
        {
            SetAck(camID, true);
        }

        public void AcknowledgeCameraImage(List<int> camIDs)
        {
            foreach (int cam in camIDs)
            {
                SetAck(cam, true);
            }
        }

        public void ClearAckLists()
        {
            // This static dictionary is shared by all instances, so clearing it affects every one.
            _ackLists.Clear();
            _ackList.Clear();
        }

        /// <summary>
        /// Adds the ID if absent, otherwise overwrites, so for a repeated ID the last value wins.
        /// </summary>
        public void SetAck(int camID, bool value)
        {
            bool valInDictionary;
            lock (_ackList)
            {
                if (_ackList.TryGetValue(camID, out valInDictionary))
                {
                    _ackList[camID] = value;
                }
                else
                {
                    _ackList.Add(camID, value);
                }
            }
        }

        public bool GetAck(int cam)
        {
            bool locked = false;
            bool valInDictionary;
            Monitor.Enter(_ackList, ref locked);
            valInDictionary = true;
            Monitor.Exit(_ackList);
            return valInDictionary;
        }
    }
}
