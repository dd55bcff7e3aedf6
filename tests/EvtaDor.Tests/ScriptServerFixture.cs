using System;
using System.Net;
using System.Net.Sockets;
using EvtaDor.Stubs;

namespace EvtaDor.Tests
{
    // Runs the script-server stand-in (stubs/ScriptServer) in this process on a free loopback port,
    // serving a new temp folder; Dispose stops it. Example: using (var srv = new ScriptServerFixture()) ... srv.Url
    public sealed class ScriptServerFixture : IDisposable
    {
        readonly ScriptServer server;

        public string Url { get; }                      // http://127.0.0.1:PORT/
        public string Root { get; } = TestDirs.NewTemp();

        public ScriptServerFixture(string password = null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new ScriptServer(port, Root, password);
            server.Start();
            Url = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
