using System;
using System.Windows.Forms;
using Bonjour;

namespace Core.Utils.Streaming
{
    public partial class CameraConfigDialog
    {
        /// <summary>
        /// Browses for network cameras that announce a web server over DNS-SD, both in any domain
        /// and in the local link domain. Found services are resolved and queried for their address
        /// by the handlers in the Bonjour region; the answers fill the Bonjour list.
        /// </summary>
        private void SearchForBonjourDevices()
        {
            try
            {
                _eventManager = new DNSSDEventManager();
                _eventManager.ServiceFound += ServiceFound;
                _eventManager.ServiceLost += ServiceLost;
                _eventManager.ServiceResolved += ServiceResolved;
                _eventManager.QueryRecordAnswered += QueryAnswered;
                _eventManager.OperationFailed += OperationFailed;

                _service = new DNSSDService();
                _browser = _service.Browse(0, 0, "_http._tcp", null, _eventManager);
                _browserLocal = _service.Browse(0, 0, "_http._tcp", "local.", _eventManager);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Bonjour service is not available: " + ex.Message, "Error");
            }
        }
    }
}
