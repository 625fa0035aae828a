/*
 * Wraps a connected UDPClient and sends strings as ASCII datagrams, one per string. The connection
 * is made in the constructor, so a failed connect surfaces there, and Dispose releases the client
 * only when one exists.
 */
using Core.Visualizers.FrameFeed.udp;
using System;
using System.Collections.Generic;

namespace Core.Visualizers.FrameFeed.Services
{
    public class UDPService
    {
        private ConnectionInfo _info;
        private UDPClient _client;
        public IFormat OutputFormat { get; set; }




        public void Dispose()
        {
            if(_client!=null){
                _client.Dispose();
            }

        }

        /// <summary>
        /// Prints a removal message only when CurrentConnectionInfo is set, which only the
        /// ConnectionInfo constructor does.
        /// </summary>
        ~UDPService()
        {
            if (CurrentConnectionInfo != null)
            {
                Console.WriteLine(CurrentConnectionInfo.ToString() + " removed.");
            }   
        }

        /// <summary>
        /// Creates no client; Dispose tolerates this because it checks _client for null.
        /// </summary>
        public UDPService()
        {
            
        }

        public UDPService(ConnectionInfo info)
        {
            _info = info;
            _client = UDPClient.ConnectTo(info.host,(int)info.port);
            CurrentConnectionInfo = info;
        }
        public UDPService(string host,int port){
                _client = UDPClient.ConnectTo(host,port);
        }

        public ConnectionInfo DefaultConnectionInfo
        {
            get 
            {
                // Builds a new object on every read.
                return new ConnectionInfo(){host="localhost",port=12233};
            }
        }

        public string Description
        {
            get { return "Sending the frame information using the User Datagram Protocol."; }
        }

        public void Send(string msg)
        {
            _client.Send(msg);
        }

        public void Send(List<string> msgs)
        {
            // Sends in list order, one datagram per entry.
            msgs.ForEach(x=> Send(x));
        }

        public  void Start()
        {            
        }

        public ConnectionInfo CurrentConnectionInfo
        {
            get;set;
        }

        public FrameServiceStatus Status
        {
            // A fixed value, independent of the client.
            get { return FrameServiceStatus.OKE; }
        }
    }
}
