/*
 * Runs FileStorageServer against the script server that ScriptServerFixture hosts in this process
 * on loopback. It covers the same store, load, list and delete calls as the local store, plus raw
 * requests, the date-time action and a wrong password. Each awaited call goes through Done, so a
 * missing reply fails the test after 10 s instead of hanging it. The second test points
 * HttpWebServerPOST at a port where nothing listens and expects its callback to get null.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EvtaDor.FileStorage;
using Xunit;

namespace EvtaDor.Tests
{
    public class FileStorageServerTests
    {
        // Waits at most 10 s for the server's reply
        static async Task<T> Done<T>(Task<T> task)
        {
            // The cast picks the non-generic overload. Result is read only after that wait has
            // passed, so it never blocks.
            await Done((Task)task);
            return task.Result;
        }

        static async Task Done(Task task)
        {
            // WhenAny returns whichever task ends first. If the 10000 ms delay wins, the assertion
            // fails with the message.
            Assert.True(task == await Task.WhenAny(task, Task.Delay(10000)), "no reply from the server");
        }

        [Fact]
        public async Task StoreLoadListAndDeleteOnServer()
        {
            using (var srv = new ScriptServerFixture("secret"))
            {
                // This is the same password the fixture was made with, so the server accepts these
                // requests.
                var fs = new FileStorageServer(srv.Url, "cgi", "files.php") { Pswd = "secret" };
                byte[] bytes = { 0, 255, 13, 10, 68 };

                // Folders given with backslashes here and with slashes two lines down reach the
                // same file. The second store appends to the first.
                await Done(fs.StoreFileAsText("data\\sub", "a.txt", "one "));
                await Done(fs.StoreFileAsText("data\\sub", "a.txt", "two ž", apend: true));
                Assert.Equal("one two ž", await Done(fs.LoadFileAsText("data/sub", "a.txt")));
                await Done(fs.StoreFileAsXmlClass("data", "c.xml", new FileStorageLocalTests.Item { Name = @"C:\one", Count = 3 }));
                var item = await Done(fs.LoadFileAsXmlClass<FileStorageLocalTests.Item>("data", "c.xml"));
                Assert.Equal(3, item.Count);
                Assert.Equal(@"C:\one", item.Name);        // backslashes are kept
                await Done(fs.StoreFileAsText("data", "d.txt", "x"));
                // The task is kept rather than awaited at once. Done waits for it to finish, and
                // ThrowsAsync then awaits it for the exception. So the serialisation failure shows
                // as a faulted task, not as a throw from the call itself.
                Task unserialised = fs.StoreFileAsXmlClass("data", "c.xml", new XmlSerializationTests.Holder { Value = new FileStorageLocalTests.Item() });
                await Done(unserialised);
                await Assert.ThrowsAsync<InvalidOperationException>(() => unserialised);
                // d.txt does not match the pattern, so only c.xml is listed.
                Assert.Equal(new[] { "c.xml" }, await Done(fs.GetFileNames("data", "*.xml")));
                // Only sub is listed, because the folder new is not made until further down.
                Assert.Equal(new[] { "sub" }, await Done(fs.GetDirNames("data", "*")));
                await Done(fs.StoreFileAsText("", "top.txt", "top"));
                Assert.Equal(new[] { "top", "x" }, await Done(fs.LoadFilesAsText(new[] { "top.txt", "data/d.txt" })));

                // The file is written straight into the fixture's Root, so loading it shows that
                // server paths resolve under Root. Asking for the same name twice gives two
                // copies, in order.
                File.WriteAllBytes(Path.Combine(srv.Root, "data", "b.bin"), bytes);
                Assert.Equal(new[] { bytes, bytes }, await Done(fs.LoadFilesAsBinary("data", new[] { "b.bin", "b.bin" })));

                await Done(fs.CreateDir("data", "new"));
                Assert.True(Directory.Exists(Path.Combine(srv.Root, "data", "new")));
                await Done(fs.DeleteFile("data/sub", "a.txt"));
                Assert.False(File.Exists(Path.Combine(srv.Root, "data", "sub", "a.txt")));
                // A file that has been deleted loads as null.
                Assert.Null(await Done(fs.LoadFileAsText("data/sub", "a.txt")));
                Assert.Null(await Done(fs.LoadFileAsXmlClass<FileStorageLocalTests.Item>("data", "missing.xml")));

                // The fixture's server sends the posted text back, non-ASCII letter included.
                Assert.Equal("ping ž", await Done(fs.RequestData("ping ž")));
                // The reply is a date and time in the form year-month-day hours:minutes:seconds.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", await Done(fs.ActionSpecial(EnumServerAction.GetDateTime)));

                var wrong = new FileStorageServer(srv.Url, "cgi", "files.php") { Pswd = "wrong" };
                // Both requests start before either one is awaited.
                Task refused = wrong.StoreFileAsText("data", "e.txt", "x"), refusedXml = wrong.StoreFileAsXmlClass("data", "e.xml", new FileStorageLocalTests.Item());
                await Done(refused);
                await Done(refusedXml);
                // A refused request faults with a plain Exception whose message is the server's
                // reply.
                Assert.Equal("DoneERR(Password)", (await Assert.ThrowsAsync<Exception>(() => refused)).Message);
                Assert.Equal("DoneERR(Password)", (await Assert.ThrowsAsync<Exception>(() => refusedXml)).Message);
                Assert.False(File.Exists(Path.Combine(srv.Root, "data", "e.txt")));
                // With the wrong password a load gives null rather than faulting, even though
                // d.txt exists.
                Assert.Null(await Done(wrong.LoadFileAsText("data", "d.txt")));
            }
        }

        [Fact]
        public async Task UnreachableServerGivesNull()
        {
            // Port 0 lets the system choose a free port, which is read back once the probe has
            // stopped.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();                                   // nothing listens on the port now
            var post = new Server.HttpWebServerPOST("http://127.0.0.1:" + port + "/", "cgi", "files.php");
            var reply = new TaskCompletionSource<object>();

            // Action posts to the URL and passes the reply to the callback. With nothing
            // listening, the reply is null.
            post.Action(Server.HttpWebServerPOST.EnumDataType.Text, data => reply.SetResult(data));

            Assert.Null(await Done(reply.Task));
        }
    }
}
