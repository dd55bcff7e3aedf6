/*
 * One accepted server connection, carrying a sequence number and exposing the remote peer's IP
 * address.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace EvtaDor.SocketsV02
    {
    public class SocketClientServer : ClientBaseClass
        {

        public Int32 Ident { get; set; }
        public string IncomminAddress { get { return ((IPEndPoint)Client.Client.RemoteEndPoint).Address.ToString(); } }

        public SocketClientServer()
            {
            }
        }
    }
