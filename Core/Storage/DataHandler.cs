/*
 * Runs one TCP connection: Start configures the client and starts a thread that reads
 * length-prefixed protobuf messages in a loop, handing each to the parent's HandleMessage on the
 * thread pool, wrapped in a Message with this handler. SendData writes to the same stream under a
 * lock, so concurrent senders can't interleave frames. Any read or write failure calls CleanUp,
 * which unregisters the handler from its parent and closes the client.
 */
using Core.Utils.Types;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using ProtoBuf;

namespace Core.Storage
{
    public class DataHandler
    {
        private TcpClient client;
        private IDataHandlerParent parent;
        private NetworkStream networkStream;
        private Thread dataWorker;
        private bool stop;

        public DataHandler(IDataHandlerParent ss)
        {
            this.parent = ss;
        }

        public void Stop()
        {
            stop = true;
            if (client != null)
                client.Close();
            // Start must have run first, since dataWorker is only created there.
            dataWorker.Abort();
        }

        public void Start(TcpClient c)
        {
            client = c;
            client.ReceiveBufferSize = 512 * 1024; //512 KB
            client.SendBufferSize = 512 * 1024; //512 KB
            client.NoDelay = true;
            networkStream = client.GetStream();
            
            dataWorker = new Thread(DataWorker);
           
            dataWorker.Start();
         
        }

        public void SendData(object o)
        {
            SerializableObject msg;
            try
            {
                msg = o as SerializableObject;
            }
            catch
            {
                return;
            }

            bool lockTaken = false;
            try
            {
                Monitor.Enter(this.networkStream, ref lockTaken);
                try
                {
                    // Fixed32 writes a four-byte length before each message, the same framing
                    // DataWorker reads.
                    Serializer.SerializeWithLengthPrefix(networkStream, msg, PrefixStyle.Fixed32);
                }
                catch (Exception)
                {
                    // The exception is swallowed, so a caller of SendData isn't told the send
                    // failed.
                    CleanUp();
                }

            }
            finally
            {
                if (lockTaken) Monitor.Exit(this.networkStream);
            }

            
        }


        private void DataWorker()
        {
            Stopwatch sw = new Stopwatch();

            while (!stop)
            {
                try
                    {

                        sw.Start();
                        // Blocks until a whole frame has arrived.
                        SerializableObject msg = Serializer.DeserializeWithLengthPrefix<SerializableObject>(networkStream, PrefixStyle.Fixed32);
                        // protobuf-net gives null, not an exception, once the peer has closed the stream.
                        if (msg == null)
                            throw new System.IO.EndOfStreamException();

                        
                        // Handling runs on pool threads so a slow handler doesn't stall reading,
                        // which means messages can be handled concurrently and out of arrival
                        // order.
                        ThreadPool.QueueUserWorkItem(this.parent.HandleMessage, new Message(this, msg));
                        sw.Reset();


                    }


                    catch (Exception)
                    {
                        CleanUp();
                        // Leaving the loop ends the worker thread.
                        break;
                    }
 
                }
        }
        private void CleanUp()
        {
            parent.removeDataHandler(this);
            if (client != null)
                client.Close();
        }

    }


    /// <summary>
    /// Lets a handler reply on the connection a message came from, through DataHandler.SendData.
    /// </summary>
    public class Message
    {
        public object MessageData { get; set; }
        public DataHandler DataHandler { get; set; }

        public Message(DataHandler dh, object msg)
        {
            this.DataHandler = dh;
            this.MessageData = msg;
        }
    }

    public interface IDataHandlerParent
    {
        void removeDataHandler(DataHandler handler);
        void HandleMessage(object obj);
    }


}
