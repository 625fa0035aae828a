/*
 * Sends payloads over UDP through a UDPService built lazily from the host and port settings. Init
 * creates the service at most once; if creation fails, _service stays null and Send drops payloads
 * silently.
 */
using Core.Visualizers.FrameFeed.Services;
using System;
using System.Collections.Generic;

namespace Core.Visualizers.FrameFeed.Transports
{
    public class UDPTransport : ITransport
    {

        private UDPService _service;

        public UDPTransport()
        {

            // These defaults can be edited or replaced before Init; changes made after a
            // successful Init have no effect.
            Settings = new Dictionary<string, string>();
            Settings.Add("host", "localhost");
            Settings.Add("port", "22331");
        }


        public string Name
        {
            get { return "UDP-Transport"; }
        }

        public string Description
        {
            get { return "Sends the the feed over a provided UPD port."; }
        }

        public Dictionary<string, string> Settings
        {
            get;
            set;
        }


        public IFormat OutputFormat
        {
            get;
            set;
        }

        public void Init()
        {
            try
            {
                if (_service == null)
                {
                    // For example, "22331" gives 22331; a non-numeric value or a missing key
                    // throws and is caught below.
                    int port = int.Parse(Settings["port"]);
                    _service = new UDPService(Settings["host"], port);
                }
            }
            catch (Exception)
            {
                //Empty since this is part of loading gui and it should not crash if this is not initalised successfully;
            }
        }

        public void Send(IPayload p)
        {
            if (_service != null)
            {
                // Each string of the payload becomes its own datagram.
                _service.Send(p.AsString());
            }
        }
    }
}
