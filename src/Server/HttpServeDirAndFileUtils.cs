/*
 * Saves, loads, lists and deletes files, either in a local folder through System.IO or on a web
 * script through form fields sent by the base class. Every public operation calls the main Start
 * overload with an action, a data type, a path, a name and optional data. Start picks a branch
 * from the storage location fixed in the constructor. In server mode, ExtractStatus then strips a
 * trailing DoneOK( or DoneERR( marker from text replies to get an EnumStatus. Callback methods
 * pass that status, the data and the caller's tag to a typed delegate, and the Task methods wrap
 * the same calls in a TaskCompletionSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Threading.Tasks;


using EvtaDor.Xml;
using EvtaDor.Time;
using EvtaDor.Delegates;


namespace EvtaDor.Server
{
    /// <summary>
    /// ServerAddress, ValuesOutClear, ValuesOutSet, EventOnUIDispatcher, EnumDataType and the
    /// four-argument Start all come from the base class HttpWebServerCommunication. All state that
    /// Start relies on is set in the constructor.
    /// </summary>
    public class HttpServeDirAndFileUtils : HttpWebServerCommunication
    {

        /// <summary>
        /// Sent as the Password form field, and only when it is not blank. Local mode never reads
        /// it.
        /// </summary>
        public string Pass { get; set; }

        /// <summary>
        /// Start sends these names, through ToString, as the form keys of a server request.
        /// </summary>
        public enum EnumActionParams { Password, Directory, Action, FileName, Data, OtherParams }
       
        public enum EnumServerAction { None, GetDateTime, ListOfFiles, FileCreate, FileDataStore, FileDataAppend, FileDataLoad, ListOfDirectories, FileDelete }
        


        /// <summary>
        /// The values are bits, so they can be combined. Local storage tests only the TimeFile bit.
        /// In server mode the value is sent through ToString, and because the enum has no Flags
        /// attribute, TimeFile | TimeItem goes out as "6".
        /// </summary>
        public enum EnumOtherParams { None, Default, TimeFile = 2, TimeItem = 4 }
        /// <summary>
        /// Callbacks report OK or Failed. None is only the starting value inside Start.
        /// </summary>
        public enum EnumStatus { None, OK, Failed, Error = 4 }
        public enum EnumStorageLocation { ServerFiles, LocalFiles }


        public delegate void DoneObject(EnumStatus status, object dataOut, object tagOut);
        public delegate void DoneParam<T>(EnumStatus status, T dataOut, object tagOut);

        public delegate void DoneStringArray(EnumStatus status, string[] dataOut, object tagOut);
        public delegate void DoneString(EnumStatus status, string dataOut, object tagOut);
        public delegate void DoneBinary(EnumStatus status, byte[] dataOut, object tagOut);
        public delegate void DoneVoid(EnumStatus status, object tagOut);

        /// <summary>
        /// Set once in the constructor. It decides every branch in Start and whether ExtractStatus
        /// looks for markers at all.
        /// </summary>
        EnumStorageLocation storageLocation;
        string localDirectory = string.Empty;

        /// <summary>
        /// baseAddress means one of two things. For ServerFiles it becomes the base class's
        /// ServerAddress, and for LocalFiles it becomes the root folder that every path is combined
        /// with.
        /// </summary>
        public HttpServeDirAndFileUtils(EnumStorageLocation location, string baseAddress)
        {
            storageLocation = location;

            switch (storageLocation)
            {
                case EnumStorageLocation.ServerFiles:
                    ServerAddress = baseAddress;
                    break;

                case EnumStorageLocation.LocalFiles:
                    localDirectory = baseAddress;
                    break;
            }
        }

        public void GetFiles(string path, DoneStringArray done, string pattern = "*.*", object tag = null)
        {
            GetFilesOrDirectories(false, path, pattern, done, tag);
        }

        public void GetDirectories(string path, DoneStringArray done, string pattern = "*", object tag = null)
        {
            GetFilesOrDirectories(true, path, pattern, done, tag);
        }

        /// <summary>
        /// An array with entries gives OK. A null or empty array gives Failed with that value. A
        /// non-null result that is not a string array gives null data and Failed.
        /// </summary>
        void GetFilesOrDirectories(bool directories, string path, string pattern, DoneStringArray done = null, object tag = null)
        {
            Start(directories ? HttpServeDirAndFileUtils.EnumServerAction.ListOfDirectories : HttpServeDirAndFileUtils.EnumServerAction.ListOfFiles, EnumDataType.Text, path, pattern, null, tag, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((data, tagOut) =>
            {
                var statusOut = EnumStatus.OK;
                string[] dataOut = null;

                if (data != null)
                {
                    if (data is string[])
                    {
                        dataOut = (string[])data;

                        if (dataOut.Length == 0)
                        {
                            statusOut = EnumStatus.Failed;
                        }
                    }
                    else
                    {
                        // The raw reply of a listing the server refused (DoneERR) or left empty
                        statusOut = EnumStatus.Failed;
                    }

                }
                else
                {
                    statusOut = EnumStatus.Failed;
                }
                if (done != null)
                {
                    done(statusOut, dataOut, tagOut);
                }
            }));
        }


        /// <summary>
        /// The bytes are never scanned for a status marker, so the status is always OK. A null
        /// result is passed on as null.
        /// </summary>
        public void FileLoadAsBinary(string path, string name, DoneBinary done, object tag = null)
        {
            Start(HttpServeDirAndFileUtils.EnumServerAction.FileDataLoad, EnumDataType.Binary, path, name, null, tag, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((dataTemp, tagOut) =>
            {
                EnumStatus statusOut = EnumStatus.OK;
                byte[] dataOut = (byte[])dataTemp;

                if (done != null)
                {
                    done(statusOut, dataOut, tagOut);
                }
            }));
        }

        public void FileStoreAsBinary(string path, string name, byte[] data, DoneBinary done, object tag = null, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None)
        {

        }

        /// <summary>
        /// Markers are removed before the text is passed on. Text that is empty or only whitespace
        /// after stripping is reported as null.
        /// </summary>
        public void FileLoadAsText(string path, string name, DoneString done, object tag = null)
        {
            Start(HttpServeDirAndFileUtils.EnumServerAction.FileDataLoad, EnumDataType.Text, path, name, null, tag, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((dataTemp, tagOut) =>
            {
                EnumStatus statusOut = EnumStatus.OK;
                string dataOut = (string)dataTemp;
                ExtractStatus(ref dataOut, ref statusOut);

                if (done != null)
                {
                    done(statusOut, string.IsNullOrWhiteSpace(dataOut) ? null : dataOut, tagOut);
                }
            }));
        }

        /// <summary>
        /// Each entry is split at its last '/', so "a/b/c.txt" loads "c.txt" from "a/b". The
        /// callback receives the entry's index as its tag.
        /// </summary>
        public void FilesLoadAsText(string[] filesPathsNames, DoneString done = null, DoneVoid doneAll = null)
        {
            int items = filesPathsNames.Length;

            for (int i = 0; i < filesPathsNames.Length; i++)
            {
                FileLoadAsText(GetFilePath(filesPathsNames[i]), GetFileName(filesPathsNames[i]), new DoneString((statusOut, dataOut, tagOut) => 
                {
                    if (done != null)
                    {
                        done(statusOut, dataOut, tagOut);
                    }

                    // items is shared by every callback and counts down to zero (atomically, as
                    // replies may arrive on several threads at once), so doneAll runs
                    // once, after the last reply, and always with OK whatever each file returned.
                    // With an empty array no request starts, so doneAll is never called.
                    if (System.Threading.Interlocked.Decrement(ref items) == 0)
                    {
                        if (doneAll != null)
                        {
                            doneAll(EnumStatus.OK, null);
                        }
                    }
                }), i);
            }
        }

        /// <summary>
        /// With apend set the request uses FileDataAppend, otherwise FileDataStore. paramsOthers
        /// goes to Start as its otherParams.
        /// </summary>
        public void FileStoreAsText(string path, string name, string data, DoneVoid done = null, object tag = null, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None)
        {
            Start(apend ? HttpServeDirAndFileUtils.EnumServerAction.FileDataAppend : HttpServeDirAndFileUtils.EnumServerAction.FileDataStore, EnumDataType.Text, path, name, data, tag, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((dataOut, tagOut) =>
            {
                EnumStatus statusOut = EnumStatus.OK;
                string dataTemp = dataOut as string;
                // Only the status is needed here. The stripped text is dropped.
                ExtractStatus(ref dataTemp, ref statusOut);


                    if (done != null)
                    {
                        done(statusOut, tagOut);
                    }
            }), paramsOthers);
        }

        /// <summary>
        /// Loads the file as text, then deserializes it as XML into T. A load status other than OK
        /// skips deserialization and passes on a null object with that status.
        /// </summary>
        public void FileLoadAsXmlToObject<T>(string path, string name, DoneParam<T> done, object tag = null) where T : class, new()
        {
            FileLoadAsText(path, name, new DoneString((statusTemp, dataTemp, tagTemp) =>
            {
                T t = null;

                if (statusTemp == EnumStatus.OK)
                {
                    try
                    {
                        // The text is parsed as stored. Any exception during parsing gives a null
                        // object and Failed.
                        t = XmlSerialization.XmlStringToClass<T>(dataTemp);
                    }
                    catch
                    {
                        t = null;
                        statusTemp = EnumStatus.Failed;
                    }
                }

                if (done != null)
                {
                    done(statusTemp, t, tagTemp);
                }

            }), tag);
        }

        /// <summary>
        /// All names are read from the same path, and each callback gets its index as the tag.
        /// doneAll follows the same countdown as FilesLoadAsText: it fires once and only for a
        /// non-empty array.
        /// </summary>
        public void FilesLoadAsXmlToObject<T>(string path, string[] names, DoneParam<T> done = null, DoneVoid doneAll = null) where T : class, new()
        {
            int items = names.Length;

            for (int i = 0; i < names.Length; i++)
            {
                FileLoadAsXmlToObject<T>(path, names[i], new DoneParam<T>((statusOut, dataOut, tagOut) =>
                {
                    if (done != null)
                    {
                        done(statusOut, dataOut, tagOut);
                    }

                    if (System.Threading.Interlocked.Decrement(ref items) == 0)
                    {
                        if (doneAll != null)
                        {
                            doneAll(EnumStatus.OK, null);
                        }
                    }
                }), i);
            }
        }

        public void FileStoreAsXmlToObject<T>(string path, string name, T t, DoneVoid done, object tag = null, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None) where T : class, new()
        {
            // Serialization happens at once, before any request. The XML then travels the
            // FileStoreAsText path, so append and TimeFile work the same as for plain text.
            string s = XmlSerialization.ClassToXmlString<T>(t, XmlSerialization.EnumParams.Mini);

            FileStoreAsText(path, name, s, new DoneVoid((statusTemp, tagTemp) =>
            {
                if (done != null)
                {
                    done(statusTemp, tagTemp);
                }

            }), tag, apend, paramsOthers);
        }

        public void FileDelete(string path, string name, DoneVoid done = null, object tag = null)
        {
            Start(HttpServeDirAndFileUtils.EnumServerAction.FileDelete, EnumDataType.Text, path, name, null, tag, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((data, tagOut) =>
            {
                var statusOut = EnumStatus.OK;
                string dataTemp = (string)data;
                // In server mode the status comes only from the reply marker. A reply with no
                // marker counts as OK.
                ExtractStatus(ref dataTemp, ref statusOut);

                if (done != null)
                {
                    done(statusOut, tagOut);
                }
            }));
        }

        /// <summary>
        /// In local mode it returns OK and leaves the data alone. Otherwise it looks for the last
        /// "DoneOK(", and only if none exists for the last "DoneERR(". The data is cut before the
        /// marker and becomes null when the marker starts the text. Example: "x\r\nDoneERR(..)"
        /// becomes "x\r\n" with Failed. With no marker the data stays as it was and the status is
        /// OK. Null data throws inside the try and gives Failed.
        /// </summary>
        public void ExtractStatus(ref string data, ref EnumStatus status)
        {
            status = EnumStatus.OK;

            if (storageLocation == EnumStorageLocation.LocalFiles)
            {
                return;
            }

            try
            {
                int i = data.LastIndexOf("DoneOK(");

                if (i < 0)
                {
                    i = data.LastIndexOf("DoneERR(");
                }
                
                if (i >= 0)
                {
                    // Only the marker's start is checked, so anything after "DoneOK(" or
                    // "DoneERR(" has no effect on the status.
                    string temp = data.Substring(i).Trim(new char[] { '\r', '\n' });

                    if (i > 0)
                    {
                        data = data.Substring(0, i);
                    }
                    else
                    {
                        data = null;
                    }

                    if (temp.StartsWith("DoneOK("))
                    {
                        status = EnumStatus.OK;
                    }

                    if (temp.StartsWith("DoneERR("))
                    {
                        status = EnumStatus.Failed;
                    }
                }
            }
            catch
            {
                status = EnumStatus.Failed;
            }
        }

        /// <summary>
        /// The single entry point for every operation. In server mode it turns non-blank arguments
        /// into form fields and hands them to the base Start. In local mode it does the work at
        /// once with System.IO. The callback gets the result object and the tag.
        /// </summary>
        public void Start(HttpServeDirAndFileUtils.EnumServerAction action, EnumDataType dataType, string path = null, string name = null, string data = null, object tag = null, DelegatesUniversal.DelegateUniversalObjectObjectToVoid delegateOnResponseDoneObject = null, EnumOtherParams otherParams = EnumOtherParams.None)
        {
            switch (storageLocation)
            {
                case EnumStorageLocation.ServerFiles:
                    // The field set is shared by the instance, so it is cleared first. Without
                    // this, fields from the previous call, such as Data, would be sent again.
                    ValuesOutClear();

                    if (!string.IsNullOrWhiteSpace(Pass))
                    {
                        ValuesOutSet(HttpServeDirAndFileUtils.EnumActionParams.Password.ToString(), Pass);
                    }

                    if (action != EnumServerAction.None)
                    {
                        ValuesOutSet(HttpServeDirAndFileUtils.EnumActionParams.Action.ToString(), action.ToString());
                    }

                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        ValuesOutSet(HttpServeDirAndFileUtils.EnumActionParams.Directory.ToString(), path);
                    }

                    if (!string.IsNullOrWhiteSpace(name))
                    {
                        ValuesOutSet(HttpServeDirAndFileUtils.EnumActionParams.FileName.ToString(), name);
                    }

                    if (!string.IsNullOrWhiteSpace(data))
                    {
                        ValuesOutSet(HttpServeDirAndFileUtils.EnumActionParams.Data.ToString(), data);
                    }

                    if (otherParams != EnumOtherParams.None)
                    {
                        ValuesOutSet(HttpServeDirAndFileUtils.EnumActionParams.OtherParams.ToString(), otherParams.ToString());
                    }

                    // Only ListOfFiles and ListOfDirectories replies are reshaped here. Every other
                    // action passes the base result object on unchanged, and the callback strips
                    // any marker itself.
                    Start(dataType, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((dataOut, tagOut) =>
                    {
                        if (action == EnumServerAction.ListOfFiles || action == EnumServerAction.ListOfDirectories)
                        {
                            EnumStatus statusOut = EnumStatus.None;
                            string dataTemp = (string)dataOut;
                            ExtractStatus(ref dataTemp, ref statusOut);

                            if (statusOut == EnumStatus.OK)
                            {
                                if (dataTemp != null)
                                {
                                    if (dataTemp.Length > 0)
                                    {
                                        try
                                        {
                                            // The reply is split into lines, with a trailing CR
                                            // removed from each and blank lines dropped. Example:
                                            // "a.txt\r\nb.txt\r\n" after the marker becomes
                                            // ["a.txt", "b.txt"]. If the status is not OK, dataOut
                                            // stays the raw reply string.
                                            dataOut = dataTemp.Split(new char[] { '\n' }).Select(item => item.TrimEnd(new char[] { '\r', '\n' })).Where(item => !string.IsNullOrWhiteSpace(item)).ToArray();
                                        }
                                        catch
                                        {
                                            statusOut = EnumStatus.Error;
                                        }
                                    }
                                }
                            }
                        }

                        if (delegateOnResponseDoneObject != null)
                        {
                            delegateOnResponseDoneObject(dataOut, tagOut);
                        }
                    }), false, tag);
                    break;

                // These calls run on the caller's thread. Exceptions from Directory or File calls
                // are not caught here, so they reach whoever called Start.
                case EnumStorageLocation.LocalFiles:
                    switch (action)
                    {
                        case HttpServeDirAndFileUtils.EnumServerAction.ListOfFiles:
                        case HttpServeDirAndFileUtils.EnumServerAction.ListOfDirectories:
                            {
                                var items = new List<string>();
                                IEnumerable<string> entries = null;

                                if (action == EnumServerAction.ListOfFiles)
                                {
                                    // path is relative to localDirectory. Only names are kept, so
                                    // "root/sub/a.txt" is listed as "a.txt".
                                    entries = Directory.EnumerateFiles(Path.Combine(localDirectory, path), name);
                                }

                                if (action == EnumServerAction.ListOfDirectories)
                                {
                                    entries = Directory.EnumerateDirectories(Path.Combine(localDirectory, path), name);
                                }

                                foreach (var file in entries)
                                {
                                    items.Add(Path.GetFileName(file));
                                }

                                // An empty listing becomes null, which GetFilesOrDirectories
                                // reports as Failed.
                                string[] dataOut = items.Count == 0 ? null : items.ToArray();

                                LocalDone(delegateOnResponseDoneObject, dataOut, tag);
                            }
                            break;

                        case HttpServeDirAndFileUtils.EnumServerAction.FileDataLoad:
                            {
                                object dataOut = null;

                                switch (dataType)
                                {
                                    case EnumDataType.Text:
                                        // The text is read as a whole. Local text has no markers,
                                        // and ExtractStatus leaves it as it is.
                                        dataOut = File.ReadAllText(Path.Combine(localDirectory, path, name));
                                        break;

                                    case EnumDataType.Binary:
                                        dataOut = File.ReadAllBytes(Path.Combine(localDirectory, path, name));
                                        break;
                                }

                                LocalDone(delegateOnResponseDoneObject, dataOut, tag);
                            }
                            break;

                        case HttpServeDirAndFileUtils.EnumServerAction.FileDataStore:
                        case HttpServeDirAndFileUtils.EnumServerAction.FileDataAppend:
                            // Missing folders under localDirectory are created first, so a store
                            // into a new path works.
                            if (!Directory.Exists(Path.Combine(localDirectory, path)))
                            {
                                Directory.CreateDirectory(Path.Combine(localDirectory, path));
                            }

                            // Example: a name "log.txt" with TimeFile becomes "[<timestamp>]
                            // log.txt". The timestamp is built by TimeUtil01 from the current
                            // local time.
                            if ((otherParams & EnumOtherParams.TimeFile) == EnumOtherParams.TimeFile)
                            {
                                name = "[" + TimeUtil01.DateTimeToString(DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSs, TimeUtil01.EnumDateTimeLang.Universal) + "] " + name;
                            }

                            // Only text data is written here. For any other data type the callback
                            // still runs with null.
                            if (dataType == EnumDataType.Text)
                            {
                                if (action == EnumServerAction.FileDataAppend) File.AppendAllText(Path.Combine(localDirectory, path, name), data);
                                else File.WriteAllText(Path.Combine(localDirectory, path, name), data);
                            }

                            LocalDone(delegateOnResponseDoneObject, null, tag);
                            break;

                        case HttpServeDirAndFileUtils.EnumServerAction.FileDelete:
                            File.Delete(Path.Combine(localDirectory, path, name));

                            LocalDone(delegateOnResponseDoneObject, null, tag);
                            break;
                    }

                    break;
            }
        }


        /// <summary>
        /// Hands a local result to the callback. When EventOnUIDispatcher is set, the callback is
        /// queued on the WPF application dispatcher and Start returns before it runs. That needs a
        /// running WPF Application.
        /// </summary>
        void LocalDone(DelegatesUniversal.DelegateUniversalObjectObjectToVoid delegateOnResponseDoneObject, object dataOut, object tag)
        {
            if (delegateOnResponseDoneObject != null)
            {
                if (EventOnUIDispatcher)
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() => delegateOnResponseDoneObject(dataOut, tag)));
                }
                else
                {
                    delegateOnResponseDoneObject(dataOut, tag);
                }
            }
        }

        /// <summary>
        /// Takes everything before the last '/': "a/b/c.txt" gives "a/b". A name with no '/' gives
        /// an empty string.
        /// </summary>
        string GetFilePath(string filePathName)
        {
            int index = filePathName.LastIndexOf('/');

            if (index < 0)
            {
                return string.Empty;
            }

            return filePathName.Substring(0, index);
        }

        /// <summary>
        /// Takes everything after the last '/': "a/b/c.txt" gives "c.txt". A name with no '/' is
        /// the whole name.
        /// </summary>
        string GetFileName(string filePathName)
        {
            int index = filePathName.LastIndexOf('/');

            if (index < 0)
            {
                return filePathName;
            }

            return filePathName.Substring(index + 1);
        }


        /// <summary>
        /// Starts an action with no path, name or data and returns the raw text of the reply.
        /// Markers are not stripped.
        /// </summary>
        public Task<string> GetString(EnumServerAction action)
        {
            var tcs = new TaskCompletionSource<string>();

            Start(action, EnumDataType.Text, null, null, null, null, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((outObject, obj) =>
            {
                try
                {
                    // A result that is not a string makes the cast throw, and the task then
                    // completes with null instead.
                    tcs.SetResult((string)outObject);
                }
                catch
                {
                    tcs.SetResult(null);
                }
            }));

            return tcs.Task;
        }

        /// <summary>
        /// The status is dropped. A failed load or parse completes the task with null.
        /// </summary>
        public Task<T> GetFileToClass<T>(string path, string name) where T : class, new()
        {
            TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

            FileLoadAsXmlToObject<T>(path, name, new DoneParam<T>((statusOut, dataOut, tagOut) =>
            {
                tcs.SetResult(dataOut);
            }));

            return tcs.Task;
        }

        /// <summary>
        /// The result is cast straight to a byte array with no status check.
        /// </summary>
        public Task<byte[]> GetFileAsBinary(string path, string name)
        {
            var tcs = new TaskCompletionSource<byte[]>();

            Start(HttpServeDirAndFileUtils.EnumServerAction.FileDataLoad, EnumDataType.Binary, path, name, null, null, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((dataTemp, tagOut) =>
            {
                tcs.SetResult((byte[])dataTemp);
            }));

            return tcs.Task;
        }

        /// <summary>
        /// Behaves as FileLoadAsText but completes a task. Blank or marker-only replies give null.
        /// </summary>
        public Task<string> GetFileToString(string path, string name)
        {
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            Start(HttpServeDirAndFileUtils.EnumServerAction.FileDataLoad, EnumDataType.Text, path, name, null, null, new DelegatesUniversal.DelegateUniversalObjectObjectToVoid((dataTemp, tagOut) =>
            {
                EnumStatus statusOut = EnumStatus.OK;
                string dataOut = (string)dataTemp;
                ExtractStatus(ref dataOut, ref statusOut);

                tcs.SetResult(string.IsNullOrWhiteSpace(dataOut) ? null : dataOut);
            }));

            return tcs.Task;
        }

        /// <summary>
        /// All loads start before any is awaited. Task.WhenAll returns the results in the same
        /// order as files, whatever order the replies arrive in.
        /// </summary>
        public async Task<string[]> GetFilesToStrings(string[] files)
        {
            List<Task<string>> tasksList = new List<Task<string>>();

            foreach (string f in files)
            {
                tasksList.Add(GetFileToString(GetFilePath(f), GetFileName(f)));
            }

            return await Task.WhenAll(tasksList);
        }
    }
}
