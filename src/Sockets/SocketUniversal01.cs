/*
 * Runs one TCP connection either as a server, which listens and serves one accepted client at a
 * time on a background thread, or as a client. DataMode picks what is layered on the
 * NetworkStream: single bytes, fixed-length byte fields, ASCII characters, ASCII lines or
 * BinaryFormatter objects. Incoming data is either pushed through events from a background receive
 * loop or pulled with the Read methods when ReceiveByEvent is false. DataMode must be set before
 * connecting, because ClientSocketOpen builds the readers and writers from it and
 * ClientSocketClose closes those of the current mode.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Globalization;

namespace EvtaDor.Sockets
{
	public class SocketUniversal01
	{
		/// <summary>
		/// Sets the unit each receive step reads and raises: Binary one byte, BinaryField
		/// BinaryFieldLength bytes, Char one character, String one line, Object one deserialized
		/// object.
		/// </summary>
		public enum EnumDataMode
		{
			Binary,
			BinaryField,
			Char,
			String,
			Object
		};
		// ************************ Events and delegates **************
		public event DelegateReceiveBinary OnReceiveBinary {
			add { delegateReceiveBinary += value; }
			remove { delegateReceiveBinary -= value; }
		}
		public event DelegateReceiveBinaryField OnReceiveBinaryField {
			add { delegateReceiveBinaryField += value; }
			remove { delegateReceiveBinaryField -= value; }
		}
		public event DelegateReceiveChar OnReceiveChar {
			add { delegateReceiveChar += value; }
			remove { delegateReceiveChar -= value; }
		}
		public event DelegateReceiveString OnReceiveString {
			add { delegateReceiveString += value; }
			remove { delegateReceiveString -= value; }
		}
		public event DelegateReceiveObject OnReceiveObject {
			add { delegateReceiveObject += value; }
			remove { delegateReceiveObject -= value; }
		}

		/// <summary>
		/// Handlers get this instance and a running connection number that starts at 1.
		/// </summary>
		public event DelegateClientConnect OnClientConnect {
			add { delegateClientConnect += value; }
			remove { delegateClientConnect -= value; }
		}
		public event DelegateClientDisConnect OnClientDisConnect {
			add { delegateClientDisConnect += value; }
			remove { delegateClientDisConnect -= value; }
		}
		public event DelegateClientException OnClientExceptionSocket {
			add { delegateClientExceptionSocket += value; }
			remove { delegateClientExceptionSocket -= value; }
		}
		public event DelegateClientException OnClientExceptionIO {
			add { delegateClientExceptionIO += value; }
			remove { delegateClientExceptionIO -= value; }
		}
		/// <summary>
		/// Receive failures are split by type into SocketException, IOException and any other
		/// exception; each one ends the current receive loop.
		/// </summary>
		public event DelegateClientException OnClientException {
			add { delegateClientException += value; }
			remove { delegateClientException -= value; }
		}

		enum EnumSocketConnentType
		{
			None,
			Server, 
			Client
		};

		// *********** properties ************************
		public EnumDataMode DataMode {
			get { return dataMode; }
			set { dataMode = value; }
		}
		private EnumDataMode dataMode = EnumDataMode.Char;
		// ================================================================
		public bool ReceiveByEvent { 
			get { return receiveByEvent; }
			set { receiveByEvent = value; }
		}	
		/// <summary>
		/// When false, ConnectAsClient starts no receive thread and ReceiveClient returns right
		/// after the connect event, so data is pulled with the Read methods.
		/// </summary>
		private bool receiveByEvent = true;
		// ================================================================
		bool printExceptions;
		EnumSocketConnentType sotketConnectType;
		private string address;
		private string name = "Socket";
		private int port;
		/// <summary>
		/// Number of bytes delivered per OnReceiveBinaryField event in BinaryField mode.
		/// </summary>
		private int binaryFieldLength = 2;
		// =============================================================
		// Set binaryFieldLength (Has only effect in case the binary filed data mode.
		public int BinaryFieldLength {
			get { return binaryFieldLength;	}
			set { binaryFieldLength = value; }
		}
		// ================================================================
		public bool IsConnected {
			get { return connected; }
			set { connected = value; }
		}
		// ================================================================
		// Store customData
		public object Tag { get; set; }
		// *********************************************

		// ===================================================
		// Events and delegates for receivers
		DelegateClientConnect	   delegateClientConnect;
		DelegateClientDisConnect   delegateClientDisConnect;
		DelegateClientException	   delegateClientExceptionSocket;
		DelegateClientException	   delegateClientExceptionIO;
		DelegateClientException	   delegateClientException;
		DelegateReceiveBinary      delegateReceiveBinary;
		DelegateReceiveBinaryField delegateReceiveBinaryField;
		DelegateReceiveChar		   delegateReceiveChar;
		DelegateReceiveString      delegateReceiveString;
		DelegateReceiveObject	   delegateReceiveObject;
		// **************************************

		TcpListener   		tcpListener = null;	// Server tcp listeren
		/// <summary>
		/// One connection at a time: in server mode each accepted client replaces this field.
		/// </summary>
		TcpClient			tcpClient = null;	// Tcp connection
		Thread	   			receiveThread;		// Receiving server thread
		NetworkStream		networkStream;		// Net stream

		BinaryReader		binaryReader;
		BinaryWriter		binaryWriter;
		TextReader			textReader;
		TextWriter			textWriter;
		Stream              objectStream;

		/// <summary>
		/// Object mode frames messages with BinaryFormatter; SocketObjectBinder is the binder used
		/// to resolve types while deserializing.
		/// </summary>
		IFormatter			iFormatter = new BinaryFormatter { Binder = new SocketObjectBinder() };

		/// <summary>
		/// Stop flags polled by the receive loops; the disconnect methods set them, and the loops
		/// clear them again on exit.
		/// </summary>
		bool receiveServerStop = false;	// True for stop server receiving loop.
		bool receiveClientStop = false;	// True for stop client receiving loop.
		bool connected = false;

		/// <summary>
		/// Connection number passed to OnClientConnect; ConnectAsServer resets it to 1, and it
		/// grows only while a connect handler is attached.
		/// </summary>
		uint count = 1;

		// **
		public SocketUniversal01() { }
		public SocketUniversal01(EnumDataMode modeSocket) { dataMode = modeSocket; }
		// ============================================================

		public string Address
		{
			get { return address; }
			set { address = value; }
		}

		// ============================================================

		public int Port
		{
			get { return port; }
			set { port = value; }
		}
		// ============================================================

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		// ==================================================================
		public static string[] PossibleServerAddresses {
			get {
				IPHostEntry ipe = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());

				IPAddress[] ips = ipe.AddressList;
				string[] strips = new string[ips.Length + 2];

				for (int i = 0; i < ips.Length; i++) {
					strips[i] = ips[i].ToString();
				}

				// Default addresses
				strips[strips.Length - 2] = "0.0.0.0";
				strips[strips.Length - 1] = "127.0.0.1";

				return strips;
			}
		}
		// ==================================================================
		// My address
		public string MyFirstIPAddress {
			get {
				IPHostEntry ipe = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());
				// Takes whichever address DNS lists first, which may be IPv4 or IPv6.
				return ipe.AddressList[0].ToString();
			}
		}
		// =============================================================

		// 1. Connect as a server
		public bool ConnectAsServer(string address, int port)
		{
			this.address = address;
			this.port = port;

			return ConnectAsServer();
		}
		// ==============================================================

		public bool ConnectAsServer()
		{
			receiveServerStop = false;

			// A malformed address or a port already in use throws out of this method; unlike
			// ConnectAsClient, nothing is caught here.
			tcpListener = new TcpListener(IPAddress.Parse(address), port);
			tcpListener.Start();

			// Background thread, so it does not keep the process alive at exit.
			receiveThread = new Thread(new ThreadStart(ReceiveServer));
			receiveThread.IsBackground = true;
			receiveThread.Start();

			sotketConnectType = EnumSocketConnentType.Server;
			count = 1;
			connected = true;
			return true;
		}
		// ---------------------------------
		public void DisConnectAsServer()
		{
			// Set before the listener stops, so the loop does not try to accept again.
			receiveServerStop = true;

			// Stopping the listener makes a blocked AcceptTcpClient throw, which ends
			// ReceiveServer.
			tcpListener.Stop();

			// Closing the current client makes a blocked read in ReceiveClient fail, so the thread
			// can finish and Join returns.
			ClientSocketClose();
			receiveThread.Join();

			sotketConnectType = EnumSocketConnentType.None;
		}

		// **************************************************************
		// 2. Connect as a client
		public bool ConnectAsClient(string address, int port)
		{
			this.address = address;
			this.port = port;
			return ConnectAsClient();
		}
		// ========================================================
		public bool ConnectAsClient()
		{
			try
			{
				// An existing TcpClient is reused; the failure path below nulls it because a
				// closed TcpClient cannot connect again.
				if (tcpClient == null)
				{
					tcpClient = new TcpClient();
				}

				tcpClient.Connect(address, port);

				// The streams are chosen by DataMode at this point, so the mode must be set before
				// connecting.
				ClientSocketOpen();

				if (receiveByEvent)
				{
					receiveClientStop = false;

					receiveThread = new Thread(new ThreadStart(ReceiveClient));
					receiveThread.IsBackground = true;
					receiveThread.Start();
				}

				sotketConnectType = EnumSocketConnentType.Client;
				connected = true;
				return true;
			}
			catch (Exception ex)
			{
				if (printExceptions)
				{
					MessageBox.Show("Pripojeni = " + ex);
				}
				tcpClient.Close();
				tcpClient = null;
				return false;
			}
		}

		// ------------------------------
		public void DisConnectAsClient()
		{

			receiveClientStop = true;

			if (receiveThread != null)
			{
				// Closing the stream makes a blocked read on the receive thread throw, so the Join
				// below can return.
				if (networkStream != null)
				{
					networkStream.Close();
					networkStream = null;
				}

				receiveThread.Join();
				receiveThread = null;
			}

			ClientSocketClose();
			sotketConnectType = EnumSocketConnentType.None;
			connected = false;
		}

		//---------------- 
		void ClientSocketOpen()
		{
			networkStream = tcpClient.GetStream();
			switch (dataMode)
			{
				case EnumDataMode.Binary:
				case EnumDataMode.BinaryField:
					binaryWriter = new System.IO.BinaryWriter(networkStream);
					binaryReader = new System.IO.BinaryReader(networkStream);
					break;

				case EnumDataMode.Char:
				case EnumDataMode.String:
					// ASCII encoding: characters outside 0 to 127 are sent as '?'.
					textWriter = new StreamWriter(networkStream, Encoding.ASCII);
					textReader = new StreamReader(networkStream, Encoding.ASCII);
					break;
				case EnumDataMode.Object:
					// Object mode serializes straight onto the network stream with no extra
					// framing.
					objectStream = networkStream;
					break;
			}
		}
		// ------------------------------
		void ClientSocketClose()
		{
			if (networkStream != null)
			{
				networkStream.Close();
				networkStream = null;
			}

			if (tcpClient != null)
			{
				tcpClient.Close();
				tcpClient = null;
			}

			// Only the readers and writers of the current DataMode are closed.
			switch (dataMode)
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
		}
		// -----------------------------------
		void ReceiveServer()
		{
			// Make always Englis string e.g. comma instead point
			Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-us");

			while (!receiveServerStop)
			{
				try
				{
					// Blocks until a client connects; ReceiveClient then runs on this same thread
					// until that client leaves, so one client is served at a time.
					tcpClient = tcpListener.AcceptTcpClient();
					ClientSocketOpen();

					ReceiveClient();
				}
				catch
				{	// Exception for break this receive loop.
					// A stopped listener or any other failure ends accepting for good; a new
					// ConnectAsServer is needed to listen again.
					break;
				}
			}

			// Cleared so the flag does not stop a later session.
			receiveServerStop = false;
		}

		//-----------------------------
		void ReceiveClient()
		{
			// Make always Englis string e.g. comma instead point
			Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-us");

			if (delegateClientConnect != null)  // Only one
			{
				// The first client gets number 1, the next 2, and so on.
				delegateClientConnect(this, count);
				count++;
			}

			if (!receiveByEvent) return;  // Only when receiveByEvent 

			// Receive loop
			byte theByte = 0;
			byte[] bytes = null;
			int readChar = 0;
			string theString = null;
			object theObject = null;

			while (!receiveClientStop)
			{

				try
				{
					switch (dataMode)
					{
						case EnumDataMode.Binary:
							// When the peer closes, ReadByte throws EndOfStreamException, an
							// IOException, so it is reported through OnClientExceptionIO rather
							// than as a zero read.
							theByte = binaryReader.ReadByte();
							if (delegateReceiveBinary != null) delegateReceiveBinary(this, theByte);
							break;

						case EnumDataMode.BinaryField:
							// ReadBytes returns fewer bytes at end of stream: with a field length
							// of 2, a final single byte is still delivered as a one-byte field,
							// and an empty result means the peer closed.
							bytes = binaryReader.ReadBytes(binaryFieldLength);
							if (bytes.Length == 0) receiveClientStop = true;

							if (bytes.Length != 0 && delegateReceiveBinaryField != null) delegateReceiveBinaryField(this, bytes);
							break;

						case EnumDataMode.Char:
							readChar = textReader.Read();
							// -1 means the peer closed the connection.
							if (readChar == -1)
							{
								receiveClientStop = true;
							}
							else
							{
								if (delegateReceiveChar != null) delegateReceiveChar(this, (char)readChar);
							}
							break;

						case EnumDataMode.String:
							// ReadLine strips the line end; null means end of stream.
							theString = textReader.ReadLine();
							if (theString == null) receiveClientStop = true;

							if (theString != null && delegateReceiveString != null) delegateReceiveString(this, theString);
							break;

						case EnumDataMode.Object:
							// Blocks until a whole serialized object has arrived; a closed stream
							// ends the loop through one of the exception handlers.
							theObject = iFormatter.Deserialize(objectStream);
							if (delegateReceiveObject != null) delegateReceiveObject(this, theObject);
							break;
					}
				}
				catch (SocketException scEx)
				{
					if (delegateClientExceptionSocket != null) delegateClientExceptionSocket(this, scEx);
					receiveClientStop = true;
				}
				catch (System.IO.IOException ioEx)
				{
					if (delegateClientExceptionIO != null) delegateClientExceptionIO(this, ioEx);
					receiveClientStop = true;
				}
				catch (Exception ex)
				{
					if (delegateClientException != null) delegateClientException(this, ex);
					receiveClientStop = true;
				}

				if (receiveClientStop)
				{
					break;
				}
			}

			// Raised before the streams are closed, still on the receive thread.
			if (delegateClientDisConnect != null) delegateClientDisConnect(this);

			ClientSocketClose();
			// Cleared so that, in server mode, the next accepted client gets a running loop.
			receiveClientStop = false;
		}
		// ****************************************************
		public bool Send(byte value)
		{
			return Send(new byte[] { value });
		}
		//==========================
		public bool Send(byte[] values)
		{
			// A null array throws here instead of returning false.
			return Send(values, values.Length);
		}
		//==========================
		public bool Send(byte[] values, int length)
		{
			// Only Binary and BinaryField modes create the binary writer; in other modes this
			// returns false.
			if (binaryWriter == null)
			{
				return false;
			}
			binaryWriter.Write(values, 0, length);
			return true;
		}
		//==========================
		public bool Send(string value)
		{
			// In a non-text mode textWriter is null; the resulting exception is caught below and
			// reported as false.
			if (tcpClient == null) return false;

			try
			{
				// WriteLine adds the line end that the receiving ReadLine uses as framing; Flush
				// is needed because StreamWriter buffers.
				textWriter.WriteLine(value);
				textWriter.Flush();
				return true;
			}
			catch (Exception ex)
			{
				if (printExceptions)
				{
					MessageBox.Show(ex.ToString(), "!!! Socket Send (Text) !!!");
				}
				return false;
			}
		}
		//==========================
		public bool Send(object value)
		{
			if (objectStream == null) return false;

			// 30 seconds; a write blocked longer than that throws and is reported as false.
			objectStream.WriteTimeout = 30000;

			try
			{
				iFormatter.Serialize(objectStream, value);
			}
			catch (Exception ex)
			{
				// This message box is shown whether or not printExceptions is set.
				MessageBox.Show(ex.ToString());
				return false;
			}

			return true;
		}
		// **************************************
		// Read methods
		public int Read(ref byte[] readData)
		{
			if (tcpClient == null) return 0;
			if (binaryReader == null) return 0;

			int bytesRead = 0;

			// 10 ms read timeout; timeouts surface as IOException, which is ignored below and
			// yields 0.
			binaryReader.BaseStream.ReadTimeout = 10;

			try
			{
				// Reading at most tcpClient.Available bytes avoids waiting: with a 256-byte buffer
				// and 40 bytes pending, 40 are read; with none pending, 0.
				bytesRead = binaryReader.Read(readData, 0, System.Math.Min(readData.Length, tcpClient.Available));
			}
			catch (SocketException scEx)
			{
				MessageBox.Show(scEx.ToString(), "System.Net.Sockets.SocketExceptio " + name);
			}
			catch (System.IO.IOException) { }
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "System.SocketExceptio " + name);
			}
			return bytesRead;
		}
		// ----------------------------
		// Read Binary field
		public byte[] ReadBinaryField(int count)
		{
			byte[] bytes = null;

			try
			{
				// Blocks until count bytes arrive or the stream ends, in which case fewer are
				// returned; after an exception the result is null.
				bytes = binaryReader.ReadBytes(count);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "Chyba");
			}

			return bytes;
		}
		// ----------------------------
		public int Read(ref string readData)
		{
			if (textReader == null) return 0;

			try
			{
				// 100 ms timeout; a timeout returns 0.
				networkStream.ReadTimeout = 100;
				readData = textReader.ReadLine();
			}
			catch (Exception)
			{
				return 0;
			}
			// An empty line also returns 0, the same as end of stream or a timeout.
			return readData == null ? 0 : readData.Length;
		}

		// Reads an object from stream
		public bool Read(ref object anyObject)
		{
            try
            {
				//                 celková časová prodleva v milisekundách, než se vyvolá výjimka System.IO.IOException, pokud operace čtení neúspěje. Výchozí hodnota je Infinite, která označuje, že pro operace čtení není stanovena žádná časová prodleva, takže čtení neskončí.
				objectStream.ReadTimeout = 100;
                // Any failure, including a 100 ms timeout, returns false and leaves anyObject
                // unchanged.
                anyObject = iFormatter.Deserialize(objectStream);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
		}
	}
}
