/*
 * STAND-IN, NOT THE REAL SERVER. This small program stands in for the server script that
 * EvtaDor's server file storage (FileStorage.FileStorageServer over HttpWebServerPOST,
 * Server.HttpServeDirAndFileUtils) and its licence checks (SecurityUtils.ServerSendReceieive) post
 * their form fields to. It is for tests and local trials only.
 *
 * Usage: mono ScriptServer.exe PORT ROOT [PASSWORD]
 * It listens on http://127.0.0.1:PORT/ (any path), answers form POSTs (Password, Action,
 * Directory, FileName, Data, OtherParams) and does the file work under the ROOT folder. With a
 * PASSWORD, every request must carry it in Password, else DoneERR(Password). As the licence
 * server it never accepts: Activation and Validation always get DoneERR(InPsw).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace EvtaDor.Stubs
{
    public sealed class ScriptServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string root;
        readonly string password;

        public ScriptServer(int port, string root, string password = null)
        {
            this.root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            this.password = password;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: mono ScriptServer.exe PORT ROOT [PASSWORD]");
                return 2;
            }
            var server = new ScriptServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
            server.Start();
            Console.WriteLine("ScriptServer stand-in on http://127.0.0.1:" + args[0] + "/, root " + server.root);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        // Starts listening and serves requests one after another on a background thread
        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch
                {
                    return;                         // listener closed
                }
                byte[] reply;
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    reply = Answer(ParseForm(body));
                }
                catch (Exception ex)
                {
                    reply = Text("DoneERR(" + ex.GetType().Name + ")");
                }
                try
                {
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.ContentLength64 = reply.Length;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
                catch
                {
                }
            }
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        byte[] Answer(Dictionary<string, string> form)
        {
            string Field(string key) => form.TryGetValue(key, out string value) ? value : string.Empty;
            string action = Field("Action");

            if (action == "Activation" || action == "Validation")
            {
                return Text("DoneERR(InPsw)");      // the licence server stand-in never accepts
            }
            if (password != null && Field("Password") != password)
            {
                return Text("DoneERR(Password)");
            }

            string directory = Field("Directory");
            string dir = Under(directory);
            string name = Field("FileName");
            switch (action)
            {
                case "ListOfFiles":
                    return List(Directory.GetFiles(dir, name == string.Empty ? "*" : name));
                case "ListOfDirectories":
                    return List(Directory.GetDirectories(dir, name == string.Empty ? "*" : name));
                case "FileDataLoad":
                    string file = Under(directory, name);
                    return File.Exists(file) ? File.ReadAllBytes(file) : Text("DoneERR(NoFile)");
                case "FileDataStore":
                case "FileDataAppend":
                    Directory.CreateDirectory(dir);
                    string other = Field("OtherParams");
                    if (other.Contains("TimeFile") || (int.TryParse(other, out int bits) && (bits & 2) != 0))
                    {
                        name = "[" + DateTime.Now.ToString("yyyy'y'MM'm'dd'd' HH'h'mm'm'ss's'", CultureInfo.InvariantCulture) + "] " + name;
                    }
                    if (action == "FileDataStore")
                    {
                        File.WriteAllText(Under(directory, name), Field("Data"));
                    }
                    else
                    {
                        File.AppendAllText(Under(directory, name), Field("Data"));
                    }
                    return Text("DoneOK()");
                case "FileCreate":
                    Directory.CreateDirectory(Under(directory, name));
                    return Text("DoneOK()");
                case "FileDelete":
                    File.Delete(Under(directory, name));
                    return Text("DoneOK()");
                case "GetDateTime":
                    return Text(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                case "Request":
                    return Text(Field("Data"));
                default:
                    return Text("DoneERR(Action)");
            }
        }

        // Full path of a relative path under the root
        string Under(params string[] parts)
        {
            return Path.Combine(root, Path.Combine(parts));
        }

        static byte[] List(string[] paths)
        {
            return Text(string.Concat(paths.Select(p => Path.GetFileName(p) + "\n")) + "DoneOK()");
        }

        static byte[] Text(string text)
        {
            return new UTF8Encoding(false).GetBytes(text);
        }
    }
}
