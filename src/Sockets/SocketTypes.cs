/*
 * Declares callback signatures that each take the SocketUniversal01 instance first; they cover
 * connecting with an ident, disconnecting, exceptions, and data received as a byte, byte array,
 * char, object or string.
 */
namespace EvtaDor.Sockets
{
    public delegate void DelegateClientConnect(SocketUniversal01 ptr, uint ident);

    public delegate void DelegateClientDisConnect(SocketUniversal01 ptr);

    public delegate void DelegateClientException(SocketUniversal01 ptr, System.Exception e);

    public delegate void DelegateReceiveBinary(SocketUniversal01 ptr, byte value);

    public delegate void DelegateReceiveBinaryField(SocketUniversal01 ptr, byte[] values);

    public delegate void DelegateReceiveChar(SocketUniversal01 ptr, char value);

    public delegate void DelegateReceiveObject(SocketUniversal01 ptr, object value);

    public delegate void DelegateReceiveString(SocketUniversal01 ptr, string value);
}
