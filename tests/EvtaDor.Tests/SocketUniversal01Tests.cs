/*
 * Drives SocketUniversal01 over loopback in each data mode. Connected starts a server and a
 * client, waits for the connect events, runs the body and then disconnects both in finally.
 * Handlers run on the sockets' own threads, so they push what they receive into
 * BlockingCollections. The test thread takes items from these through Take, with a 5 s limit. One
 * case uses a raw TcpListener as the peer, so that serialised bytes can be written exactly as they
 * are.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using EvtaDor.Sockets;
using Xunit;
using Mode = EvtaDor.Sockets.SocketUniversal01.EnumDataMode;

namespace EvtaDor.Tests
{
    public class SocketUniversal01Tests
    {
        /// <summary>
        /// BinaryFormatter needs Serializable on the class.
        /// </summary>
        [Serializable]
        public class Payload { public string Text; public int Number; public List<string> Tags; }

        /// <summary>
        /// Port 0 lets the system pick a free port. Stopping the listener leaves the port for the
        /// socket under test.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // The bytes of one object, so that a test can send them in a single write
        internal static byte[] Serialized(object value)
        {
            var bytes = new MemoryStream();
            // The whole object graph is written into memory, so the caller gets it as one array.
            new BinaryFormatter().Serialize(bytes, value);
            return bytes.ToArray();
        }

        internal static T Take<T>(BlockingCollection<T> items)
        {
            // TryTake waits up to 5000 ms. If nothing arrives, the assertion fails instead of the
            // test blocking.
            Assert.True(items.TryTake(out T item, 5000), "nothing arrived in time");
            return item;
        }

        // A server and a client on loopback, both told of the connection; body runs, then all is closed
        static void Connected(Mode mode, Action<SocketUniversal01, SocketUniversal01> body, bool clientByEvent = true)
        {
            var server = new SocketUniversal01(mode);
            var client = new SocketUniversal01(mode) { ReceiveByEvent = clientByEvent };
            // Both connect events are counted when the client receives by event. Only one is
            // counted when the client is polled.
            var up = new CountdownEvent(clientByEvent ? 2 : 1);
            server.OnClientConnect += (p, ident) => up.Signal();
            client.OnClientConnect += (p, ident) => up.Signal();
            int port = FreePort();
            // The server must be listening before the client connects.
            Assert.True(server.ConnectAsServer("127.0.0.1", port));
            try
            {
                Assert.True(client.ConnectAsClient("127.0.0.1", port));
                Assert.True(up.Wait(5000));
                body(server, client);
            }
            finally
            {
                // In finally, so the sockets are closed even when the body's asserts throw.
                client.DisConnectAsClient();
                server.DisConnectAsServer();
            }
        }

        [Fact]
        public void StringsBothWaysThenServerSeesDisconnect()
        {
            Connected(Mode.String, (server, client) =>
            {
                var got = new BlockingCollection<string>();
                var gone = new ManualResetEvent(false);
                // The prefixes show which side received each string.
                server.OnReceiveString += (p, v) => got.Add("server:" + v);
                client.OnReceiveString += (p, v) => got.Add("client:" + v);
                server.OnClientDisConnect += p => gone.Set();

                Assert.True(client.Send("hello"));
                Assert.Equal("server:hello", Take(got));
                Assert.True(server.Send("world"));
                Assert.Equal("client:world", Take(got));

                // Closing the client must raise OnClientDisConnect on the server.
                client.DisConnectAsClient();
                Assert.True(gone.WaitOne(5000));
            });
        }

        [Fact]
        public void BytesByteFieldsCharsAndObjectsArrive()
        {
            // One collection serves all four connections. A value left over from one mode can
            // therefore remain in it.
            var got = new BlockingCollection<object>();
            Connected(Mode.Binary, (server, client) =>
            {
                server.OnReceiveBinary += (p, v) => got.Add(v);
                // In Binary mode, a single byte arrives as a byte value.
                Assert.True(client.Send((byte)7));
                Assert.Equal((byte)7, Take(got));
            });
            Connected(Mode.BinaryField, (server, client) =>
            {
                client.OnReceiveBinaryField += (p, v) => got.Add(v);
                Assert.True(server.Send(new byte[] { 1, 2 }));
                Assert.Equal(new byte[] { 1, 2 }, Take(got)); // BinaryFieldLength 2 by default
            });
            Connected(Mode.Char, (server, client) =>
            {
                server.OnReceiveChar += (p, v) => got.Add(v);
                // In Char mode, each character of the string raises its own event, and only the
                // first two are taken here.
                Assert.True(client.Send("ab"));
                Assert.Equal('a', Take(got));
                Assert.Equal('b', Take(got));
            });
            Connected(Mode.Object, (server, client) =>
            {
                var objects = new BlockingCollection<object>(); // got still gets the line end of Char
                client.OnReceiveObject += (p, v) => objects.Add(v);
                // Exceptions go into the same collection, so a failure shows up at IsType as the
                // wrong type instead of as a timeout.
                client.OnClientException += (p, e) => objects.Add(e);
                // The cast makes Send(object) the overload that is chosen.
                Assert.True(server.Send((object)new Payload { Text = "x", Number = 42, Tags = new List<string> { "t" } }));
                var payload = Assert.IsType<Payload>(Take(objects));
                Assert.Equal("x", payload.Text);
                Assert.Equal(42, payload.Number);
                Assert.Equal("t", payload.Tags[0]); // the framework's plain values and generic lists are taken in
            });

            // a framework type is not taken in; its bytes come in one write, so the refusal cannot cut a send short
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // A raw listener acts as the peer, so the bytes below reach the socket exactly as
            // written.
            listener.Start();
            var refusing = new SocketUniversal01(Mode.Object);
            var errors = new BlockingCollection<Exception>();
            refusing.OnClientException += (p, e) => errors.Add(e);
            try
            {
                Assert.True(refusing.ConnectAsClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
                using (var peer = listener.AcceptTcpClient())
                {
                    byte[] version = Serialized(new Version(1, 2));
                    peer.GetStream().Write(version, 0, version.Length);
                    // The object is not delivered. The receiver reports a SerializationException
                    // through OnClientException instead.
                    Assert.IsType<SerializationException>(Take(errors));
                }
            }
            finally
            {
                refusing.DisConnectAsClient();
                listener.Stop();
            }
        }

        [Fact]
        public void ReadLineWithoutEventsAndRefusedConnect()
        {
            Connected(Mode.String, (server, client) =>
            {
                string line = "unchanged";
                // nothing sent yet: Read gives 0 soon instead of blocking
                var empty = Task.Run(() => client.Read(ref line));
                // Read runs in a task, so a Read that blocked would only fail this Wait and not
                // hang the test thread.
                Assert.True(empty.Wait(5000));
                Assert.Equal(0, empty.Result);

                Assert.True(server.Send("polled line"));
                // SpinUntil calls Read until it returns a count above zero or 5 s pass. The line
                // comes back without its line end.
                Assert.True(SpinWait.SpinUntil(() => client.Read(ref line) > 0, 5000));
                Assert.Equal("polled line", line);
            }, clientByEvent: false);

            // No one listens on a fresh port, so ConnectAsClient returns false instead of
            // throwing.
            Assert.False(new SocketUniversal01().ConnectAsClient("127.0.0.1", FreePort()));
        }

        [Fact]
        public void BinaryFieldEndsOnPeerCloseAndLongSendArrivesWhole()
        {
            var got = new BlockingCollection<object>();
            Connected(Mode.BinaryField, (server, client) =>
            {
                server.OnReceiveBinaryField += (p, v) => got.Add(v);
                // The disconnect goes into the same collection as the fields, so an empty field
                // raised on close would arrive before "gone" and fail the check.
                server.OnClientDisConnect += p => got.Add("gone");
                Assert.True(client.Send(new byte[] { 1, 2 }));
                Assert.Equal(new byte[] { 1, 2 }, Take(got));
                client.DisConnectAsClient();
                Assert.Equal("gone", Take(got)); // and no empty fields
            });
            Connected(Mode.Binary, (server, client) =>
            {
                // In Binary mode each byte raises one event. The send is longer than 65536 bytes,
                // and the wait needs every one of its 70000 bytes.
                var all = new CountdownEvent(70000);
                server.OnReceiveBinary += (p, v) => all.Signal();
                Assert.True(client.Send(new byte[70000]));
                Assert.True(all.Wait(5000)); // not only what is over 65536
            });
        }

        [Fact]
        public void SendRightAfterConnectAndReadIntoSmallerBuffer()
        {
            // Connected is not used here, so that Send can follow ConnectAsClient at once without
            // waiting for the connect events.
            var server = new SocketUniversal01(Mode.String);
            var client = new SocketUniversal01(Mode.String);
            var got = new BlockingCollection<string>();
            server.OnReceiveString += (p, v) => got.Add(v);
            int port = FreePort();
            Assert.True(server.ConnectAsServer("127.0.0.1", port));
            try
            {
                Assert.True(client.ConnectAsClient("127.0.0.1", port));
                Assert.True(client.Send("at once")); // before the client's receive thread has started
                Assert.Equal("at once", Take(got));
            }
            finally
            {
                client.DisConnectAsClient();
                server.DisConnectAsServer();
            }

            Connected(Mode.Binary, (server2, client2) =>
            {
                Assert.True(server2.Send(new byte[] { 1, 2, 3, 4 }));
                // The buffer holds fewer bytes than were sent. Each Read returns how many bytes it
                // put in, and the loop appends that many until all four are there.
                var buffer = new byte[2];
                var bytes = new List<byte>();
                // a task, as a failed Read shows a message box
                var reading = Task.Run(() => { while (bytes.Count < 4) bytes.AddRange(buffer.Take(client2.Read(ref buffer))); });
                Assert.True(reading.Wait(5000));
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, bytes);
            }, clientByEvent: false);
        }
    }
}
