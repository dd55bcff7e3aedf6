/*
 * Wraps one TcpClient and runs a background thread that reads from its stream in one of five
 * modes: single bytes, fixed-length byte blocks, characters, text lines or serialized objects.
 * Each item read raises a matching event. ReceiveStart launches ClientReceiveThread, which builds
 * readers and writers for the current DataMode through ClientSocketOpen and raises the connect
 * event. It then loops until end of stream, an exception or clientReceiveStop, and finally tears
 * down with ClientSocketClose and raises the disconnect event. The Send overloads write on the
 * caller's thread through the writer fields the receive thread created, so DataMode must be set
 * before ReceiveStart and left unchanged while the thread runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;


namespace EvtaDor.SocketsV02
    {
    /// <summary>
    /// Subclasses supply the TcpClient: SocketClient creates and connects its own, while
    /// SocketServerMultiClient hands an accepted one to each SocketClientServer.
    /// </summary>
    public abstract class ClientBaseClass
        {
        /// <summary>
        /// Each event forwards add and remove to a protected delegate field that the receive thread
        /// invokes directly, so handlers run on the receive thread, not on the thread that
        /// subscribed; handlers touching UI controls have to marshal themselves.
        /// </summary>
        public event DelegateClientConnect OnClientConnect
            {
            add { delegateClientConnect += value; }
            remove { delegateClientConnect -= value; }
            }
        public event DelegateClientDisConnect OnClientDisConnect
            {
            add { delegateClientDisConnect += value; }
            remove { delegateClientDisConnect -= value; }
            }
        public event DelegateClientReceiveString OnClientReceiveString
            {
            add { delegateClientReceiveString += value; }
            remove { delegateClientReceiveString -= value; }
            }
        public event DelegateClientReceiveBinary OnClientReceiveBinary
            {
            add { delegateClientReceiveBinary += value; }
            remove { delegateClientReceiveBinary -= value; }
            }
        public event DelegateClientReceiveBinaryField OnClientReceiveBinaryField
            {
            add { delegateClientReceiveBinaryField += value; }
            remove { delegateClientReceiveBinaryField -= value; }
            }
        public event DelegateClientReceiveChar OnClientReceiveChar
            {
            add { delegateClientReceiveChar += value; }
            remove { delegateClientReceiveChar -= value; }
            }
        public event DelegateClientReceiveObject OnClientReceiveObject
            {
            add { delegateClientReceiveObject += value; }
            remove { delegateClientReceiveObject -= value; }
            }
        /// <summary>
        /// Failures are split by type: SocketException, IOException and any other exception each go
        /// to their own event, and each one also ends the receive loop.
        /// </summary>
        public event DelegateClientException OnClientExceptionSocket
            {
            add { delegateClientExceptionSocket += value; }
            remove { delegateClientExceptionSocket -= value; }
            }
        public event DelegateClientException OnClientExceptionIO
            {
            add { delegateClientExceptionIO += value; }
            remove { delegateClientExceptionIO -= value; }
            }
        public event DelegateClientException OnClientException
            {
            add { delegateClientException += value; }
            remove { delegateClientException -= value; }
            }

        public TcpClient Client { get; set; }
        public EnumDataMode DataMode { get; set; }
        /// <summary>
        /// Number of bytes requested per read in BinaryField mode, default 2; it is read on every
        /// loop pass, so a change takes effect with the next block.
        /// </summary>
        public int BinaryFieldLength
            {
            get { return binaryFieldLength; }
            set { binaryFieldLength = value; }
            }
        /// <summary>
        /// True only while a TcpClient is set and reports Connected; ClientSocketClose nulls
        /// Client, so it is already false inside disconnect handlers.
        /// </summary>
        public bool IsConnected { get { return Client != null && Client.Connected; } }
        public string Name { get; set; }
        public object Tag { get; set; }

        protected DelegateClientConnect delegateClientConnect;
        protected DelegateClientDisConnect delegateClientDisConnect;
        protected DelegateClientException delegateClientExceptionSocket;
        protected DelegateClientException delegateClientExceptionIO;
        protected DelegateClientException delegateClientException;

        protected DelegateClientReceiveBinary delegateClientReceiveBinary;
        protected DelegateClientReceiveBinaryField delegateClientReceiveBinaryField;
        protected DelegateClientReceiveChar delegateClientReceiveChar;
        protected DelegateClientReceiveString delegateClientReceiveString;
        protected DelegateClientReceiveObject delegateClientReceiveObject;

        /// <summary>
        /// Only the objects for the current DataMode are created by ClientSocketOpen; the others
        /// stay null, which is what the byte and object Send overloads test for.
        /// </summary>
        protected NetworkStream networkStream;
        protected BinaryReader binaryReader;
        protected BinaryWriter binaryWriter;
        protected TextReader textReader;
        protected TextWriter textWriter;
        /// <summary>
        /// In Object mode this is the network stream itself, not a separate wrapper.
        /// </summary>
        protected Stream objectStream;

        protected Thread clientReceiveThread;
        /// <summary>
        /// Checked only between reads; a blocked read does not see it, which is why ReceiveStop
        /// also closes the socket.
        /// </summary>
        protected bool clientReceiveStop;
        protected int binaryFieldLength = 2;
        /// <summary>
        /// Used both for Deserialize in the receive loop and for Serialize in Send(object); the
        /// SocketObjectBinder set as Binder decides how type names in the stream are mapped to
        /// types.
        /// </summary>
        protected IFormatter iFormatter = new BinaryFormatter { Binder = new Sockets.SocketObjectBinder() };

        /// <summary>
        /// Defaults to line mode, so a subclass that never sets DataMode exchanges ASCII text
        /// lines.
        /// </summary>
        public ClientBaseClass()
            {
            DataMode = EnumDataMode.String;
            }
        /// <summary>
        /// Starts a new background thread, which will not keep the process alive on its own. Client
        /// must already be set, because the thread calls GetStream on it first.
        /// </summary>
        public void ReceiveStart()
            {
            clientReceiveStop = false;
            clientReceiveThread = new Thread(ClientReceiveThread);
            clientReceiveThread.IsBackground = true;
            clientReceiveThread.Start();
            }
        /// <summary>
        /// Sets the stop flag, then closes the socket so a blocked read fails and the loop exits;
        /// Join waits until the thread has run ClientSocketClose and the disconnect event. Client
        /// is copied to a local because the receive thread nulls it during teardown. When called
        /// from a disconnect handler, Client is already null, so only the flag is set and the
        /// thread never joins itself.
        /// </summary>
        public void ReceiveStop()
            {
            clientReceiveStop = true;
            TcpClient client = Client;
            if (client != null && client.Connected)
                {
                client.Close();
                clientReceiveThread.Join(); // bez tohoto radku (join) se zastavuje jen po "silene" cinosti
                clientReceiveThread = null;
                }
            }
        /// <summary>
        /// Builds the reader/writer pair for DataMode over a single NetworkStream. Text modes use
        /// ASCII, so characters outside 7-bit ASCII are replaced by '?' on both send and receive.
        /// Runs on the receive thread, so writers exist only once that thread has started.
        /// </summary>
        protected void ClientSocketOpen()
            {
            networkStream = Client.GetStream();
            switch (DataMode)
                {
                case EnumDataMode.Binary:
                case EnumDataMode.BinaryField:
                    binaryWriter = new BinaryWriter(networkStream);
                    binaryReader = new BinaryReader(networkStream);
                    break;
                case EnumDataMode.Char:
                case EnumDataMode.String:
                    // StreamWriter buffers its output, which is why Send(string) flushes after
                    // every line.
                    textWriter = new StreamWriter(networkStream, Encoding.ASCII);
                    textReader = new StreamReader(networkStream, Encoding.ASCII);
                    break;
                case EnumDataMode.Object:
                    objectStream = networkStream;
                    break;
                }
            }
        /// <summary>
        /// Closes the current mode's reader and writer, then the NetworkStream and the TcpClient,
        /// nulling each one so a repeated call skips them and the Send overloads start returning
        /// false. The explicit stream close also covers Object mode, where no reader wraps the
        /// stream.
        /// </summary>
        protected void ClientSocketClose()
            {
            switch (DataMode)
                {
                case EnumDataMode.Binary:
                case EnumDataMode.BinaryField:
                    if (binaryReader != null)
                        {
                        binaryReader.Close();
                        binaryReader = null;
                        }
                    if (binaryWriter != null)
                        {
                        binaryWriter.Close();
                        binaryWriter = null;
                        }
                    break;
                case EnumDataMode.Char:
                case EnumDataMode.String:
                    if (textReader != null)
                        {
                        textReader.Close();
                        textReader = null;
                        }
                    if (textWriter != null)
                        {
                        textWriter.Close();
                        textWriter = null;
                        }
                    break;
                case EnumDataMode.Object:
                    if (objectStream != null)
                        {
                        objectStream.Close();
                        objectStream = null;
                        }
                    break;
                }
            if (networkStream != null)
                {
                networkStream.Close();
                networkStream = null;
                }
            if (Client != null)
                {
                Client.Close();
                Client = null;
                }
            }

        /// <summary>
        /// Body of the receive thread. It pins the thread to the en-US culture, opens the streams,
        /// raises the connect event and then reads one item per pass in DataMode. In Binary mode a
        /// closed peer makes ReadByte throw EndOfStreamException, an IOException, so it arrives
        /// through OnClientExceptionIO. In Object mode it surfaces as an exception from
        /// Deserialize. A ReceiveStop can also show up as an exception event, because closing the
        /// socket breaks the pending read.
        /// </summary>
        protected void ClientReceiveThread()
            {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");
            ClientSocketOpen();
            if (delegateClientConnect != null)
                delegateClientConnect(this);

            byte dataBinary = 0;
            byte[] dataBinaryField = null;
            int dataChar = 0;
            string dataString = null;
            object dataObject = null;

            while (!clientReceiveStop)
                {
                try
                    {
                    switch (DataMode)
                        {
                        case EnumDataMode.Binary:
                            dataBinary = binaryReader.ReadByte();
                            if (delegateClientReceiveBinary != null)
                                delegateClientReceiveBinary(this, dataBinary);
                            break;
                        case EnumDataMode.BinaryField:
                            // ReadBytes returns fewer bytes than requested only at end of stream,
                            // and an empty array means the peer closed. Example: with length 2 and
                            // 5 bytes sent before close, handlers get blocks of 2, 2 and 1 bytes,
                            // and the next empty read stops the loop.
                            dataBinaryField = binaryReader.ReadBytes(binaryFieldLength);
                            if (dataBinaryField.Length == 0)
                                clientReceiveStop = true;
                            else if (delegateClientReceiveBinaryField != null)
                                delegateClientReceiveBinaryField(this, dataBinaryField);
                            break;
                        case EnumDataMode.Char:
                            // Read returns the next decoded character, or -1 at end of stream,
                            // which ends the loop.
                            dataChar = textReader.Read();
                            if (dataChar == -1)
                                clientReceiveStop = true;
                            else
                                {
                                if (delegateClientReceiveChar != null)
                                    delegateClientReceiveChar(this, (char)dataChar);
                                }
                            break;
                        case EnumDataMode.String:
                            // This method returns null only if the end of the input stream has been reached. 
                            dataString = textReader.ReadLine();
                            // An empty line is passed to handlers as an empty string; only null
                            // ends the loop.
                            if (dataString == null)
                                clientReceiveStop = true;
                            if (dataString != null)
                                {
                                if (delegateClientReceiveString != null)
                                    delegateClientReceiveString(this, dataString);
                                }
                            break;
                        case EnumDataMode.Object:
                            // Reads exactly one serialized object graph per pass, and handlers
                            // receive it typed as object.
                            dataObject = iFormatter.Deserialize(objectStream);
                            if (delegateClientReceiveObject != null)
                                delegateClientReceiveObject(this, dataObject);
                            break;
                        }
                    }
                catch (SocketException xeSocket)
                    {
                    if (delegateClientExceptionSocket != null)
                        delegateClientExceptionSocket(this, xeSocket);
                    clientReceiveStop = true;
                    }
                catch (IOException xeIO)
                    {
                    if (delegateClientExceptionIO != null)
                        delegateClientExceptionIO(this, xeIO);
                    clientReceiveStop = true;
                    }
                catch (Exception xe)
                    {
                    if (delegateClientException != null)
                        delegateClientException(this, xe);
                    clientReceiveStop = true;
                    }
                if (clientReceiveStop)
                    break; // další zostanovka neni nutna
                }
            // Reached after every exit from the loop, so streams and Client are already closed and
            // nulled by the time disconnect handlers see the object.
            ClientSocketClose();
            if (delegateClientDisConnect != null)
                delegateClientDisConnect(this);
            // Clears the flag again, including when a disconnect handler called ReceiveStop just
            // before.
            clientReceiveStop = false;
            }
        /// <summary>
        /// Wraps the byte in a one-element array and goes through the length-based overload.
        /// </summary>
        public bool Send(byte value)
            {
            return Send(new byte[] { value });
            }
        /// <summary>
        /// Sends the whole array; values must not be null, because its Length is read first.
        /// </summary>
        public bool Send(byte[] values)
            {
            return Send(values, values.Length);
            }
        /// <summary>
        /// Returns false unless the receive thread opened binary streams (Binary or BinaryField
        /// mode). Bytes go straight to the network stream, and exceptions from a closed connection
        /// are not caught here but reach the caller. length must not exceed the array.
        /// </summary>
        public bool Send(byte[] values, int length)
            {
            if (binaryWriter == null)
                return false;
            binaryWriter.Write(values, 0, length);
            return true;
            }
        /// <summary>
        /// Writes the text plus a line terminator and flushes, so the peer's ReadLine gets a
        /// complete line. Any failure, including a missing text writer in a binary or object mode,
        /// yields false instead of an exception.
        /// </summary>
        public bool Send(string value)
            {
            if (Client == null)
                return false;
            try
                {
                textWriter.WriteLine(value);
                textWriter.Flush();
                return true;
                }
            catch (Exception)
                {
                return false; // Když ho tady odpojíme, nikdo nás neinformuje o tom, že byl odpojen
                }
            }
        /// <summary>
        /// Serializes value straight onto the network stream. The write timeout stays set on that
        /// stream for later writes as well. On failure it shows the exception text in a MessageBox
        /// on the calling thread, which blocks until dismissed, and then returns false.
        /// </summary>
        public bool Send(object value)
            {
            if (objectStream == null)
                return false;

            Stream stream = objectStream;
            stream.WriteTimeout = 30000; // 0.5 minuty
            try
                {
                iFormatter.Serialize(stream, value);
                }
            catch (Exception xe)
                {
                MessageBox.Show(xe.ToString());
                return false;
                }
            return true;
            }

        }
}
