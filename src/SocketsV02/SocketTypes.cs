namespace EvtaDor.SocketsV02
{
    //------------
    public delegate void DelegateClientConnect(ClientBaseClass client);
    public delegate void DelegateClientDisConnect(ClientBaseClass client);
    public delegate void DelegateClientException(ClientBaseClass client, System.Exception e);
    public delegate void DelegateClientReceiveBinary(ClientBaseClass client, byte value);
    public delegate void DelegateClientReceiveBinaryField(ClientBaseClass client, byte[] values);
    public delegate void DelegateClientReceiveChar(ClientBaseClass client, char value);
    public delegate void DelegateClientReceiveObject(ClientBaseClass client, object value);
    public delegate void DelegateClientReceiveString(ClientBaseClass client, string value);

    //------------
    public delegate void DelegateServerClientConnect(SocketServerMultiClient server, SocketClientServer client);
    public delegate void DelegateServerClientDisConnect(SocketServerMultiClient server, SocketClientServer client);
    public delegate void DelegateServerClientException(SocketServerMultiClient server, System.Exception e);
    public delegate void DelegateServerReceiveBinary(SocketServerMultiClient server, byte value);
    public delegate void DelegateServerReceiveBinaryField(SocketServerMultiClient server, byte[] values);
    public delegate void DelegateServerReceiveChar(SocketServerMultiClient server, char value);
    public delegate void DelegateServerReceiveObject(SocketServerMultiClient server, object value);
    /// <summary>
    /// Only this server delegate also passes the client that sent the string.
    /// </summary>
    public delegate void DelegateServerReceiveString(SocketServerMultiClient server, ClientBaseClass client, string value);

    // ------------
    public enum EnumDataMode
    {
        /// <summary>
        /// Chooses which receive delegate gets the incoming data.
        /// </summary>
        Binary,                                 // Receiving 1 byte  (first bit is Start bit, second 1 is End bit
        BinaryField,                            // For receiving Field of Bytes
        /// <summary>
        /// Char and String differ in delivering single characters versus whole lines.
        /// </summary>
        Char,                                   // Zasobnik
        String,                                 // Radky
        Object                                  // Uzivatelsky objekt (mozna pole, nebo nco podobneho)
    }
}
