/*
 * Runs SocketServerMultiClient over loopback TCP against SocketClient peers and checks what each
 * side's events report. Each test starts a server on a port from FreePort and connects clients
 * through Connect. Connect subscribes the client's events into a BlockingCollection before
 * connecting. Results are then read with Take, so every step waits for the event it expects.
 * Handlers only push into thread-safe collections or release semaphores, so the asserts can run on
 * the test thread whichever thread raises the events. Every test stops the server and disconnects
 * its clients in finally blocks, so a failed assert still closes the sockets.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using EvtaDor.SocketsV02;
using Xunit;
using static EvtaDor.Tests.SocketUniversal01Tests;

namespace EvtaDor.Tests
{
    public class SocketsV02Tests
    {
        // Connects a client once the server's listener takes it
        static SocketClient Connect(int port, EnumDataMode mode, BlockingCollection<object> got)
        {
            var client = new SocketClient { Address = "127.0.0.1", Port = port, DataMode = mode };
            // Set by OnClientConnect; all handlers are attached before Connect runs so that no
            // event fires before it has a listener.
            var up = new ManualResetEvent(false);
            client.OnClientConnect += c => up.Set();
            client.OnClientReceiveString += (c, v) => got.Add(v);
            client.OnClientReceiveBinary += (c, v) => got.Add(v);
            client.OnClientDisConnect += c => got.Add("gone");
            // Connect is retried inside SpinUntil until IsConnected turns true or 5000 ms pass, so
            // one failed attempt does not fail the test.
            Assert.True(SpinWait.SpinUntil(() => { client.Connect(); return client.IsConnected; }, 5000));
            // Also waits for the connect event itself, so the caller never sends before the client
            // has reported itself up.
            Assert.True(up.WaitOne(5000));
            return client;
        }

        /// <summary>
        /// The server-side connection's remote port equals the client's local port (LocalPort
        /// below), which is how a received line is matched to the client that sent it.
        /// </summary>
        static int RemotePort(ClientBaseClass serverSide) { return ((IPEndPoint)serverSide.Client.Client.RemoteEndPoint).Port; }
        static int LocalPort(ClientBaseClass client) { return ((IPEndPoint)client.Client.Client.LocalEndPoint).Port; }

        [Fact]
        public void TwoClientsLinesSendToAllAndClientsCount()
        {
            var server = new SocketServerMultiClient { Address = "127.0.0.1", Port = FreePort() };
            var lines = new BlockingCollection<Tuple<ClientBaseClass, string>>();
            var connects = new SemaphoreSlim(0);
            var disconnects = new SemaphoreSlim(0);
            server.OnReceiveString += (s, c, v) => lines.Add(Tuple.Create(c, v));
            server.OnClientConnect += (s, c) => connects.Release();
            server.OnClientDisConnect += (s, c) => disconnects.Release();
            server.Start();
            var gotA = new BlockingCollection<object>();
            var gotB = new BlockingCollection<object>();
            SocketClient a = null, b = null;
            try
            {
                a = Connect(server.Port, EnumDataMode.String, gotA);
                b = Connect(server.Port, EnumDataMode.String, gotB);
                // One Wait per client; && stops at the first timeout, so both connect events must
                // arrive within 5000 ms each.
                Assert.True(connects.Wait(5000) && connects.Wait(5000));
                Assert.Equal(2, server.ClientsCount);

                Assert.True(a.Send("from a"));
                var line = Take(lines);
                Assert.Equal("from a", line.Item2);
                // Matching ports show that the ClientBaseClass handed to OnReceiveString is the
                // server's connection to a, not to b.
                Assert.Equal(LocalPort(a), RemotePort(line.Item1));
                Assert.True(b.Send("from b"));
                line = Take(lines);
                Assert.Equal("from b", line.Item2);
                Assert.Equal(LocalPort(b), RemotePort(line.Item1));

                // Send on the server itself, with no client given, must reach every connected
                // client.
                server.Send("to all");
                Assert.Equal("to all", Take(gotA));
                Assert.Equal("to all", Take(gotB));

                a.DisConnect();
                Assert.True(disconnects.Wait(5000));
                Assert.Equal(1, server.ClientsCount);

                // Stop must drop the count to 0 and also raise b's own disconnect event, read as
                // "gone".
                server.Stop();
                Assert.Equal(0, server.ClientsCount);
                Assert.Equal("gone", Take(gotB));
            }
            finally
            {
                // Stop runs again here after the one in the try block, so a repeated Stop must not
                // throw.
                server.Stop();
                a?.DisConnect();
                b?.DisConnect();
            }
        }

        [Fact]
        public void ServerForwardsBytesObjectsAndClientExceptions()
        {
            var server = new SocketServerMultiClient { Address = "127.0.0.1", Port = FreePort(), DataMode = EnumDataMode.Binary };
            var got = new BlockingCollection<object>();
            // Echoes each byte back plus one on the connection that sent it: 5 comes back as 6,
            // and the byte cast makes 255 wrap to 0.
            server.OnReceiveBinary += (s, c, v) => { got.Add(v); c.Send((byte)(v + 1)); };
            server.Start();
            SocketClient client = null;
            try
            {
                var answers = new BlockingCollection<object>();
                client = Connect(server.Port, EnumDataMode.Binary, answers);
                Assert.True(client.Send((byte)5));
                Assert.Equal((byte)5, Take(got));
                Assert.Equal((byte)6, Take(answers)); // the server's answer reached the SocketClient's own event
            }
            finally
            {
                server.Stop();
                client?.DisConnect();
            }

            // The got collection is reused; the first server's item was already taken, so only
            // this server's events are read from here on.
            server = new SocketServerMultiClient { Address = "127.0.0.1", Port = FreePort(), DataMode = EnumDataMode.Object };
            server.OnReceiveObject += (s, c, v) => got.Add(v);
            // The exception object itself is queued so that its type can be checked with IsType.
            server.OnClientException += (s, c, xe) => got.Add(xe);
            server.OnClientDisConnect += (s, c) => got.Add("gone");
            server.Start();
            SocketClient objects = null, refused = null, junk = null;
            try
            {
                objects = Connect(server.Port, EnumDataMode.Object, new BlockingCollection<object>());
                Assert.True(objects.Send((object)new Payload { Text = "obj", Number = 1 }));
                Assert.Equal("obj", Assert.IsType<Payload>(Take(got)).Text);
                // a framework type is not taken in; its bytes go in one send, so the refusal cannot cut it short
                refused = Connect(server.Port, EnumDataMode.Binary, new BlockingCollection<object>());
                Assert.True(refused.Send(Serialized(new Version(1, 2))));
                Assert.IsType<SerializationException>(Take(got));
                // The server reports the exception first and only then drops that client, so the
                // two items arrive in this order.
                Assert.Equal("gone", Take(got));

                // a stream header (record 0, 16 bytes) and then no valid record: the server's client fails, the server tells
                junk = Connect(server.Port, EnumDataMode.Binary, new BlockingCollection<object>());
                var bytes = new byte[18];
                // Byte 0 stays zero and bytes 1 to 17 are 0xFF.
                for (int i = 1; i < bytes.Length; i++) bytes[i] = 0xFF;
                Assert.True(junk.Send(bytes));
                Assert.IsType<SerializationException>(Take(got));
                Assert.Equal("gone", Take(got)); // dropped before Stop, which must not race it
            }
            finally
            {
                server.Stop();
                objects?.DisConnect();
                refused?.DisConnect();
                junk?.DisConnect();
            }
        }

        [Fact]
        public void StartOnABusyPortThrowsToTheCaller()
        {
            // Port 0 lets the system pick a free port; this listener keeps it busy while the
            // server tries to start on it.
            var busy = new TcpListener(IPAddress.Loopback, 0);
            busy.Start();
            try
            {
                var server = new SocketServerMultiClient { Address = "127.0.0.1", Port = ((IPEndPoint)busy.LocalEndpoint).Port };
                Assert.Throws<SocketException>(() => server.Start()); // not on the server's thread, which ends the process
                // A failed Start must leave the server not connected.
                Assert.False(server.IsConnected);
            }
            finally
            {
                busy.Stop();
            }
        }

        [Fact]
        public void BinaryFieldEndsOnPeerCloseAndLongSendArrivesWhole()
        {
            var server = new SocketServerMultiClient { Address = "127.0.0.1", Port = FreePort(), DataMode = EnumDataMode.BinaryField };
            var got = new BlockingCollection<object>();
            int bytes = 0;
            // Interlocked because the handler runs outside the test thread; lengths are summed
            // because the data may come in over several events.
            server.OnReceiveBinaryField += (s, c, v) => Interlocked.Add(ref bytes, v.Length);
            server.OnClientDisConnect += (s, c) => got.Add("gone");
            server.Start();
            SocketClient client = null;
            try
            {
                client = Connect(server.Port, EnumDataMode.Binary, new BlockingCollection<object>());
                Assert.True(client.Send(new byte[70000]));
                // Closing straight after the send means the server must hand over every byte
                // before it raises OnClientDisConnect, which the next assert depends on.
                client.DisConnect();
                Assert.Equal("gone", Take(got)); // the server's client ends on the peer's close
                Assert.Equal(70000, bytes); // not only what is over 65536
            }
            finally
            {
                server.Stop();
                client?.DisConnect();
            }
        }
    }
}
