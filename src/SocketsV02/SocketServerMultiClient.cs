/*
 * Declares the callback delegates shared by the client classes and a TCP server that accepts any
 * number of connections, each with its own receive thread. Start binds a TcpListener and runs an
 * accept thread. AddClient wraps each accepted socket in a SocketClientServer with the server's
 * DataMode, hooks its events to private relays and starts its receive thread. The relays re-raise
 * client events as server events with the server as sender, and a disconnect removes the client
 * from the list before the server's disconnect event fires. The clients list is shared by the
 * accept thread, every receive thread and callers, so reads, adds and removes take lock(clients).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;

using EvtaDor.SocketsV02;

namespace EvtaDor.SocketsV02
    {
    /// <summary>
    /// Client-level callbacks take the base class as sender, so one handler can serve both
    /// SocketClient and SocketClientServer.
    /// </summary>
    public delegate void DelegateClientConnect(ClientBaseClass client);
    public delegate void DelegateClientDisConnect(ClientBaseClass client);
    public delegate void DelegateClientReceiveBinary(ClientBaseClass client, byte data);
    public delegate void DelegateClientReceiveBinaryField(ClientBaseClass client, byte[] data);
    public delegate void DelegateClientReceiveChar(ClientBaseClass client, char data);
    public delegate void DelegateClientReceiveString(ClientBaseClass client, string data);
    public delegate void DelegateClientReceiveObject(ClientBaseClass client, object data);
    public delegate void DelegateClientException(ClientBaseClass client, Exception xe);

    /// <summary>
    /// Server-level connection callbacks carry both the server and the specific SocketClientServer.
    /// </summary>
    public delegate void DelegateServerClientConnect(object server, SocketClientServer client);
    public delegate void DelegateServerClientDisConnect(object server, SocketClientServer client);
    public delegate void DelegateServerClientException(object server, SocketClientServer client, Exception xe);

    /// <summary>
    /// Receive callbacks pass the client as ClientBaseClass; a handler casts it to
    /// SocketClientServer to reach Ident.
    /// </summary>
    public delegate void DelegateServerReceiveBinary(object server, ClientBaseClass client, byte data);
    public delegate void DelegateServerReceiveBinaryField(object server, ClientBaseClass client, byte[] data);
    public delegate void DelegateServerReceiveChar(object server, ClientBaseClass client, char data);
    public delegate void DelegateServerReceiveString(object server, ClientBaseClass client, string data);
    public delegate void DelegateServerReceiveObject(object server, ClientBaseClass client, object data);

    public class SocketServerMultiClient
        {
        /// <summary>
        /// Server events are raised on the thread of the client that caused them, so handlers for
        /// different clients can run at the same time.
        /// </summary>
        public event DelegateServerClientConnect OnClientConnect
            {
            add { delServerClientConnect += value; }
            remove { delServerClientConnect -= value; }
            }
        public event DelegateServerClientDisConnect OnClientDisConnect
            {
            add { delServerClientDisConnect += value; }
            remove { delServerClientDisConnect -= value; }
            }
        public event DelegateServerClientException OnClientExceptionSocket
            {
            add { delServerClientExceptionSocket += value; }
            remove { delServerClientExceptionSocket -= value; }
            }
        public event DelegateServerClientException OnClientExceptionIO
            {
            add { delServerClientExceptionIO += value; }
            remove { delServerClientExceptionIO -= value; }
            }
        public event DelegateServerClientException OnClientException
            {
            add { delServerClientException += value; }
            remove { delServerClientException -= value; }
            }

        public event DelegateServerReceiveBinary OnReceiveBinary
            {
            add { delServerReceiveBinary += value; }
            remove { delServerReceiveBinary -= value; }
            }
        public event DelegateServerReceiveBinaryField OnReceiveBinaryField
            {
            add { delServerReceiveBinaryField += value; }
            remove { delServerReceiveBinaryField -= value; }
            }
        public event DelegateServerReceiveChar OnReceiveChar
            {
            add { delServerReceiveChar += value; }
            remove { delServerReceiveChar -= value; }
            }
        public event DelegateServerReceiveString OnReceiveString
            {
            add { delServerReceiveString += value; }
            remove { delServerReceiveString -= value; }
            }
        public event DelegateServerReceiveObject OnReceiveObject
            {
            add { delServerReceiveObject += value; }
            remove { delServerReceiveObject -= value; }
            }

        /// <summary>
        /// Must be a literal IP address, because Start passes it to IPAddress.Parse; a host name
        /// throws there.
        /// </summary>
        public string Address { get; set; }
        public int Port { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Copied into each client when it is accepted, so a change affects only later connections.
        /// </summary>
        public EnumDataMode DataMode { get; set; }
        /// <summary>
        /// Set only by Start and Stop; it tells whether the listener was started, not whether any
        /// client is connected.
        /// </summary>
        public bool IsConnected { get; protected set; }
        public int ClientsCount
            {
            get
                {
                lock (clients)
                    {
                    return clients.Count;
                    }
                }
            }

        private DelegateServerClientConnect delServerClientConnect;
        private DelegateServerClientDisConnect delServerClientDisConnect;
        private DelegateServerClientException delServerClientExceptionSocket;
        private DelegateServerClientException delServerClientExceptionIO;
        private DelegateServerClientException delServerClientException;

        private DelegateServerReceiveBinary delServerReceiveBinary;
        private DelegateServerReceiveBinaryField delServerReceiveBinaryField;
        private DelegateServerReceiveChar delServerReceiveChar;
        private DelegateServerReceiveString delServerReceiveString;
        private DelegateServerReceiveObject delServerReceiveObject;

        /// <summary>
        /// count supplies Ident values starting at 1 and is incremented only on the accept thread.
        /// </summary>
        private Thread serverReceiveThread;
        private bool serverReceiveStop;
        private TcpListener tcpListener;
        private List<SocketClientServer> clients = new List<SocketClientServer>();
        private Int32 count = 1;

        public SocketServerMultiClient()
            {
            DataMode = EnumDataMode.String;
            }
        /// <summary>
        /// Starts the listener before the accept thread, so AcceptTcpClient never runs on an
        /// unstarted listener. A bind failure, such as a busy port, throws to the caller before
        /// IsConnected is set.
        /// </summary>
        public void Start()
            {
            serverReceiveStop = false;
            tcpListener = new TcpListener(IPAddress.Parse(Address), Port);
            tcpListener.Start();
            serverReceiveThread = new Thread(ServerReceiveThread);
            serverReceiveThread.IsBackground = true;
            serverReceiveThread.Start();
            IsConnected = true;
            }
        /// <summary>
        /// Returns at once if Start was never called or the accept thread has already ended.
        /// Stopping the listener makes the blocked AcceptTcpClient throw, which ends the accept
        /// thread, and Join waits for that so no new client can be added while the others shut
        /// down.
        /// </summary>
        public void Stop()
            {
            if (serverReceiveThread == null || serverReceiveThread.ThreadState == ThreadState.Stopped)
                return;
            serverReceiveStop = true;
            tcpListener.Stop();

            serverReceiveThread.Join();
            // Stops clients one at a time from the end of the list without holding the lock during
            // ReceiveStop. The client's own thread needs the lock in RemoveClient, reached through
            // its disconnect event, before the Join inside ReceiveStop can return. Each pass
            // therefore lowers ClientsCount by one.
            while (ClientsCount > 0)
                {
                SocketClientServer client;
                lock (clients)
                    client = clients.Count > 0 ? clients[clients.Count - 1] : null;
                if (client != null)
                    client.ReceiveStop();
                }
            clients.Clear();
            IsConnected = false;
            }
        /// <summary>
        /// Hands each accepted socket to AddClient on this thread. An exception from
        /// AcceptTcpClient or from AddClient ends the loop. Stopping the listener again has no
        /// further effect if Stop already stopped it.
        /// </summary>
        private void ServerReceiveThread()
            {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");
            while (!serverReceiveStop)
                {
                try
                    {
                    AddClient(tcpListener.AcceptTcpClient());
                    }
                catch
                    {
                    break; //after server tcpListener.Stop() we shoul get aptop this point
                    }
                }
            tcpListener.Stop();
            }
        /// <summary>
        /// DataMode and Client are set before ReceiveStart because the receive thread reads both at
        /// startup. Handlers are attached and the client is listed before the thread starts, so its
        /// connect event is not missed and RemoveClient always finds it.
        /// </summary>
        private void AddClient(TcpClient tcpClient)
            {
            SocketClientServer client = new SocketClientServer();
            client.DataMode = DataMode;
            client.Client = tcpClient;
            client.Ident = count++;
            client.OnClientConnect += OnServerClientConnect;
            client.OnClientReceiveString += OnServerClientReceiveString;
            client.OnClientReceiveBinary += OnServerClientReceiveBinary;
            client.OnClientReceiveBinaryField += OnServerClientReceiveBinaryField;
            client.OnClientReceiveChar += OnServerClientReceiveChar;
            client.OnClientReceiveObject += OnServerClientReceiveObject;
            client.OnClientExceptionSocket += OnServerClientExceptionSocket;
            client.OnClientExceptionIO += OnServerClientExceptionIO;
            client.OnClientException += OnServerClientException;
            client.OnClientDisConnect += OnServerClientDisConnect;
            lock (clients)
                {
                clients.Add(client);
                }
            client.ReceiveStart();
            }
        /// <summary>
        /// Runs on the client's own receive thread from its disconnect event, after teardown;
        /// Client is already null then, so ReceiveStop only sets the flag and does not join.
        /// Detaching afterwards leaves the server disconnect event, raised next, as the last one
        /// the server relays for this client.
        /// </summary>
        private void RemoveClient(SocketClientServer client)
            {
            lock (clients)
                {
                clients.Remove(client);
                }
            client.ReceiveStop();
            client.OnClientConnect -= OnServerClientConnect;
            client.OnClientReceiveString -= OnServerClientReceiveString;
            client.OnClientReceiveBinary -= OnServerClientReceiveBinary;
            client.OnClientReceiveBinaryField -= OnServerClientReceiveBinaryField;
            client.OnClientReceiveChar -= OnServerClientReceiveChar;
            client.OnClientReceiveObject -= OnServerClientReceiveObject;
            client.OnClientExceptionSocket -= OnServerClientExceptionSocket;
            client.OnClientExceptionIO -= OnServerClientExceptionIO;
            client.OnClientException -= OnServerClientException;
            client.OnClientDisConnect -= OnServerClientDisConnect;
            }
        /// <summary>
        /// The casts hold because handlers are subscribed only in AddClient, on SocketClientServer
        /// instances.
        /// </summary>
        private void OnServerClientConnect(ClientBaseClass clientTemp)
            {
            if (delServerClientConnect != null)
                delServerClientConnect(this, (SocketClientServer)clientTemp);
            }
        /// <summary>
        /// Removes the client first, so ClientsCount and Send no longer include it when server
        /// disconnect handlers run.
        /// </summary>
        private void OnServerClientDisConnect(ClientBaseClass clientTemp)
            {
            RemoveClient((SocketClientServer)clientTemp);
            if (delServerClientDisConnect != null)
                delServerClientDisConnect(this, (SocketClientServer)clientTemp);
            }
        /// <summary>
        /// Receive relays pass the client through uncast.
        /// </summary>
        private void OnServerClientReceiveString(ClientBaseClass client, string value)
            {
            if (delServerReceiveString != null)
                delServerReceiveString(this, client, value);
            }
        private void OnServerClientReceiveBinary(ClientBaseClass client, byte value)
            {
            if (delServerReceiveBinary != null)
                delServerReceiveBinary(this, client, value);
            }
        private void OnServerClientReceiveBinaryField(ClientBaseClass client, byte[] value)
            {
            if (delServerReceiveBinaryField != null)
                delServerReceiveBinaryField(this, client, value);
            }
        private void OnServerClientReceiveChar(ClientBaseClass client, char value)
            {
            if (delServerReceiveChar != null)
                delServerReceiveChar(this, client, value);
            }
        private void OnServerClientReceiveObject(ClientBaseClass client, object value)
            {
            if (delServerReceiveObject != null)
                delServerReceiveObject(this, client, value);
            }
        private void OnServerClientExceptionSocket(ClientBaseClass client, Exception xe)
            {
            if (delServerClientExceptionSocket != null)
                delServerClientExceptionSocket(this, (SocketClientServer)client, xe);
            }
        private void OnServerClientExceptionIO(ClientBaseClass client, Exception xe)
            {
            if (delServerClientExceptionIO != null)
                delServerClientExceptionIO(this, (SocketClientServer)client, xe);
            }
        private void OnServerClientException(ClientBaseClass client, Exception xe)
            {
            if (delServerClientException != null)
                delServerClientException(this, (SocketClientServer)client, xe);
            }

        /// <summary>
        /// Broadcasts one line to each listed client in turn on the caller's thread, while holding
        /// the lock. Send(string) returns false instead of throwing, so one failed client does not
        /// stop the loop, and results are not reported. In non-text modes every call just returns
        /// false. A client disconnecting meanwhile waits in RemoveClient until the broadcast ends.
        /// </summary>
        public void Send(string value)
            {
            lock (clients)
                {
                for (int i = 0; i < clients.Count; i++)
                    {
                    clients[i].Send(value);
                    }
                }
            }    
        }
    }
