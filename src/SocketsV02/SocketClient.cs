/*
 * Client side of a connection: Connect opens a TcpClient to Address and Port and starts the
 * inherited receive thread, and DisConnect stops it.
 */
using System;
using System.Net.Sockets;

namespace EvtaDor.SocketsV02
    {
    public class SocketClient : ClientBaseClass
        {
        public string Address { get; set; }
        public int Port { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Connection errors are swallowed: the client is closed and Client left null, so callers
        /// check IsConnected afterwards to learn whether it worked.
        /// </summary>
        public void Connect()
            {
            try
                {
                Client = new TcpClient();
                Client.Connect(Address, Port);
                if (!Client.Connected)
                    return;
                ReceiveStart();
                }
            catch (Exception)
                {
                if (Client != null)
                    {
                    Client.Close();
                    Client = null;
                    }
                }
            }
        public void DisConnect()
            {
            ReceiveStop();
            }
        }
    }
