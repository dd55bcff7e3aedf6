/*
 * Implements the same file storage operations by sending POST requests to a server script through
 * the inherited HttpWebServerPOST. Every public method creates a TaskCompletionSource whose result
 * is set from the callback it passes into Action, which turns the operation, path, name, data and
 * password into named request values and then starts the inherited request. Replies end with a
 * DoneOK( or DoneERR( marker that ExtractStatus cuts off, and for listing actions Action also
 * splits the remaining text into a string array before the caller's callback sees it. Multi-file
 * loads start one request per file and await them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvtaDor.Server;
using EvtaDor.Xml;
using System.Text.RegularExpressions;

namespace EvtaDor.FileStorage
{
    public class FileStorageServer : HttpWebServerPOST, IFileStorage
    {
        public FileStorageServer(string baseAddress, string dirName, string scriptName)
            : base(baseAddress, dirName, scriptName)
        {
        }

        /// <summary>
        /// When not blank, Action sends this as the Password value with every request.
        /// </summary>
        public string Pswd { get; set; }

        public string GetDirFilePath(string path, string name = null)
        {   return string.Empty;            
        }
        
        public Task<string> ActionSpecial(EnumServerAction action)
        {
            TaskCompletionSource<string> task = new TaskCompletionSource<string>();
            // The callback receives whatever object the request produced; if it is not a string
            // the cast throws, is caught, and the task completes with null.
            Action(action, EnumDataType.Text, delegateOnResponseDoneObject: new DelegateActionDone((outObject) =>
                                                  {
                                                      try
                                                      {   task.SetResult((string)outObject);
                                                      }
                                                      catch
                                                      {   task.SetResult(null);
                                                      }
                                                  })) ;
            return task.Task;
            
        }

        public Task<string> RequestData(string data)
        {
            TaskCompletionSource<string> task = new TaskCompletionSource<string>();
            // The caller's text travels as the Data value with the Request action, and the reply
            // is turned into the task result the same way as in ActionSpecial.
            Action(EnumServerAction.Request, EnumDataType.Text, data: data, delegateOnResponseDoneObject: new DelegateActionDone((outObject) =>
            {
                try
                {
                    task.SetResult((string)outObject);
                }
                catch
                {   task.SetResult(null);
                }
            }));
            return task.Task;            
        }
 
        public Task<string[]> GetFileNames(string path, string filter)
        {
            TaskCompletionSource<string[]> task = new TaskCompletionSource<string[]>();
            // The filter travels in the FileName value, since Action has no separate filter
            // parameter; the string array itself is built inside Action from the newline-separated
            // reply.
            Action(EnumServerAction.ListOfFiles, EnumDataType.Text, path: path, name: filter, delegateOnResponseDoneObject: new DelegateActionDone((outObject) =>
            {   // result can be null  string[0]; a reply left unsplit (empty list, error) gives null
                task.SetResult(outObject as string[]);                
            }));
            return task.Task;
        }
        public Task<string[]> GetDirNames(string path, string filter)
        {
            TaskCompletionSource<string[]> task = new TaskCompletionSource<string[]>();
            Action(EnumServerAction.ListOfDirectories, EnumDataType.Text, path: path, name: filter, delegateOnResponseDoneObject: new DelegateActionDone((outObject) =>
            {   // result can be null  string[0]; a reply left unsplit (empty list, error) gives null
                task.SetResult(outObject as string[]);                
            }));
            return task.Task;
        }

        public Task<byte[]> LoadFileAsBinary(string path, string name)
        {
            TaskCompletionSource<byte[]> task = new TaskCompletionSource<byte[]>();
            // Binary data is requested and the reply object is cast straight to byte[], with no
            // status marker stripped.
            Action(EnumServerAction.FileDataLoad, EnumDataType.Binary, path: path, name: name, delegateOnResponseDoneObject: new DelegateActionDone((dataTemp) =>
                                                  {
                                                      task.SetResult((byte[])dataTemp);
                                                  }));
            return task.Task;
        }

        public async Task<byte[][]> LoadFilesAsBinary(string path, string[] names)
        {
            List<Task<byte[]>> tasks = new List<Task<byte[]>>();
            // All requests are started before anything is awaited, so the downloads can overlap.
            foreach (var name in names)
            {
                tasks.Add(LoadFileAsBinary(path, name));

            }
            // WhenAll keeps the order of the tasks, so results[i] belongs to names[i]; if any load
            // faults, the await rethrows.
            return await Task.WhenAll(tasks);

        }

        public Task<string> LoadFileAsText(string path, string name)
        {
            TaskCompletionSource<string> task = new TaskCompletionSource<string>();
            Action(EnumServerAction.FileDataLoad, EnumDataType.Text, path: path, name: name, delegateOnResponseDoneObject: new DelegateActionDone((dataTemp) =>
            {
                EnumStatus status = EnumStatus.OK;
                string data = (string)dataTemp;
                // Status is extracted only to strip the trailing marker from the text; a reply
                // made of just the marker leaves data null.
                ExtractStatus(ref data, ref status);
                // Blank or whitespace-only content is reported as null, so an empty file and a
                // reply with no content give the same result.
                task.SetResult((string.IsNullOrWhiteSpace(data) ? null : data));
            }));
            return task.Task;
        }
        public async Task<string[]> LoadFilesAsText(string[] files)
        {
            List<Task<string>> tasks = new List<Task<string>>();
            foreach (var file in files)
            {
                // Each entry is split at its last forward slash, for example cfg/a.txt gives path
                // cfg and name a.txt; an entry without a slash is all name, with an empty path.
                tasks.Add(LoadFileAsText(GetFilePath(file), GetFileName(file)));
            }
            return await Task.WhenAll(tasks);
        }

        public Task<T> LoadFileAsXmlClass<T>(string path, string name) where T : class, new()
        {
            TaskCompletionSource<T> task = new TaskCompletionSource<T>();
            Action(EnumServerAction.FileDataLoad, EnumDataType.Text, path: path, name: name, delegateOnResponseDoneObject: new DelegateActionDone((dataTemp) =>
            {
                EnumStatus status = EnumStatus.OK;
                string data = (string)dataTemp;
                ExtractStatus(ref data, ref status);
                T dataResult = default(T);                
                try
                {
                    // The text is parsed as stored, and any parse exception leaves the result null
                    // and the status Failed.
                    dataResult = XmlSerialization.XmlStringToClass<T>(data);
                }
                catch
                {
                    dataResult = default(T);
                    status = EnumStatus.Failed;
                }
                
                // The result is null whenever the text left after the marker is blank, whatever
                // parsing returned.
                task.SetResult((!string.IsNullOrWhiteSpace(data) ? dataResult : default(T)));
            }));
            return task.Task;
        }

        public Task StoreFileAsBinary(string path, string name, byte[] data, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None)
        {   // not implemented
            return null;
        }

        public Task StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams prms = EnumOtherParams.None)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            // apend selects FileDataAppend instead of FileDataStore; the task completes with
            // null on a DoneOK( reply and faults with the reply text on a DoneERR( or no reply.
            Action((!apend ? EnumServerAction.FileDataStore : EnumServerAction.FileDataAppend), EnumDataType.Text, path: path, name: name, data: data,prms:prms, delegateOnResponseDoneObject: new DelegateActionDone((dataOut) =>
            {
                EnumStatus status = EnumStatus.OK;
                string dataReturned = (string)dataOut;
                ExtractStatus(ref dataReturned, ref status);
                if (status == EnumStatus.OK) task.SetResult(null);
                else task.SetException(new Exception((string)dataOut));
            }));
            return task.Task;

        }
        public Task StoreFileAsXmlClass<T>(string path, string name, T data, bool apend = false, EnumOtherParams prms = EnumOtherParams.None) where T : class, new()
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            // The object is serialised with EnumParams.Mini and sent as the Data value; a failed
            // serialisation gives an empty string and faults the task before any request is made.
            string dataX = XmlSerialization.ClassToXmlString<T>(data, XmlSerialization.EnumParams.Mini);
            if (dataX.Length == 0)
            {   task.SetException(new InvalidOperationException("ClassToXmlString<T>"));
                return task.Task;
            }
            Action((!apend ? EnumServerAction.FileDataStore : EnumServerAction.FileDataAppend), EnumDataType.Text, path: path, name: name, data: dataX,prms:prms, delegateOnResponseDoneObject: new DelegateActionDone((dataOut) =>
            {
                EnumStatus status = EnumStatus.OK;
                string dataReturned = (string)dataOut;
                ExtractStatus(ref dataReturned, ref status);
                if (status == EnumStatus.OK) task.SetResult(null);
                else task.SetException(new Exception((string)dataOut));
            }));
            return task.Task;
        }

        public Task CreateDir(string path, string name)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            Action(EnumServerAction.FileCreate, EnumDataType.Text, path: path, name: name, delegateOnResponseDoneObject: new DelegateActionDone((dataOut) => task.SetResult(null)));
            return task.Task;
        }
        public Task DeleteFile(string path, string name)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            Action(EnumServerAction.FileDelete, EnumDataType.Text, path: path, name: name, delegateOnResponseDoneObject: new DelegateActionDone((dataOut) => task.SetResult(null)));
            return task.Task;
        }
        public Task DeleteDir(string path)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            task.SetResult(null);
            return task.Task;
        }



        /// <summary>
        /// Builds the request values and starts the inherited request; each optional value is added
        /// only when it is not blank or None, so unused parameters send no Directory, FileName,
        /// Data or OtherParams entry. The reply callback converts list replies into string arrays
        /// and forwards every other reply untouched.
        /// </summary>
        public void Action(EnumServerAction action,EnumDataType dataType, string path = null, string name = null, string data=null,DelegateActionDone delegateOnResponseDoneObject = null, EnumOtherParams prms = EnumOtherParams.None)
        {
            if (!string.IsNullOrWhiteSpace(path))
            {   path = Regex.Replace(path, @"\\", @"/");
            }

            // Called before any ValuesOutSet so each request's values are built from a cleared
            // set.
            ValuesOutClear();
            if (!string.IsNullOrWhiteSpace(Pswd))
            {   ValuesOutSet(EnumActionParams.Password.ToString(), Pswd);
            }
            if (action != EnumServerAction.None)
            {
                ValuesOutSet(EnumActionParams.Action.ToString(), action.ToString());
            }
            if (!string.IsNullOrWhiteSpace(path))
            {
                ValuesOutSet(EnumActionParams.Directory.ToString(),path);
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                ValuesOutSet(EnumActionParams.FileName.ToString(), name);
            }
            if (!string.IsNullOrWhiteSpace(data))
            {
                ValuesOutSet(EnumActionParams.Data.ToString(), data);
            }
            if (prms != EnumOtherParams.None)
            {
                ValuesOutSet(EnumActionParams.OtherParams.ToString(), prms.ToString());
            }
            Action(dataType, new DelegateActionDone((dataOut) =>
            {   // on return
                // expect list of names separated by \n
                // object contain extracted results
                // last line contain DoneOK( or DoneERR(
                if (action == EnumServerAction.ListOfFiles || action == EnumServerAction.ListOfDirectories)
                {
                    EnumStatus status = EnumStatus.None;
                    var dataTemp = (string)dataOut;
                    ExtractStatus(ref dataTemp , ref status);
                    // The list is parsed only when the marker is DoneOK( or absent and some text
                    // remains; otherwise dataOut stays the raw string reply.
                    if (status == EnumStatus.OK && dataTemp != null && dataTemp.Length > 0)
                    {
                        try
                        {
                            // Example: a.txt\r\nb.txt\r\n becomes a.txt and b.txt; the CR is
                            // trimmed from each line and blank lines, including the empty one
                            // after the last newline, are dropped.
                            dataOut = dataTemp.Split('\n')
                                                .Select((item) =>
                                                {
                                                    return item.TrimEnd('\r', '\n');
                                                })
                                                .Where((item) =>
                                                {
                                                    return !string.IsNullOrWhiteSpace(item);
                                                })
                                                .ToArray();
                        }
                        catch
                        {
                            status = EnumStatus.Error;
                        }
                    }
                }

                // A null delegate is allowed; the request is then sent and its reply discarded.
                if (delegateOnResponseDoneObject != null)
                {
                    delegateOnResponseDoneObject(dataOut);
                }
            }), false);
        }

        /// <summary>
        /// Cuts the last DoneOK( marker, or the last DoneERR( when there is no DoneOK(, off the end
        /// of data and sets status from it. Example: files\nDoneERR(x) leaves data files\n and
        /// status Failed; with no marker data is unchanged and status OK; a null data throws inside
        /// the try and gives Failed.
        /// </summary>
        private void ExtractStatus(ref string data,ref EnumStatus status)
        {   status = EnumStatus.OK;
            try
            {
                int pos = data.LastIndexOf("DoneOK(");
                if(pos < 0)
                {   pos = data.LastIndexOf("DoneERR(");
                }
                if (pos >= 0)
                {
                    string dataTemp = data.Substring(pos).Trim('\r', '\n');
                    if (pos > 0)
                    {
                        // Everything before the marker is kept, including the newline that
                        // precedes it, which the list parsing in Action later discards.
                        data = data.Substring(0, pos);
                    }
                    else
                    {
                        // A marker at the very start means no payload, so data becomes null rather
                        // than an empty string.
                        data = null;
                    }

                    if (dataTemp.StartsWith("DoneOK("))
                    { status = EnumStatus.OK;
                    }
                      if (dataTemp.StartsWith("DoneERR("))
                    {
                        status = EnumStatus.Failed;
                    }
                }
            }
            catch
            {   status = EnumStatus.Failed;                
            }
        }     

        private string GetFilePath(string filePathName)
        {
            // Server paths use forward slashes, so the split is at the last /; without one the
            // path is empty and the name is the whole input.
            int pos = filePathName.LastIndexOf('/');
            if(pos < 0)
            {   return string.Empty;
            }
            return filePathName.Substring(0, pos);            
        }
        private string GetFileName(string filePathName)
        {
            int pos = filePathName.LastIndexOf('/');
            if (pos < 0)
            {
                return filePathName;
            }
            return filePathName.Substring(pos + 1);           
        }

        /// <summary>
        /// Declared with new to hide the inherited members; both forward their arguments unchanged
        /// to the base implementation.
        /// </summary>
        public new string GetTotalStringPathAndFileName(string path, string name)
        {
            return  (base.GetTotalStringPathAndFileName(path, name));
        }
        public new Uri GetTotalUriPathAndFileName(string path, string name)
        {            
            return  (base.GetTotalUriPathAndFileName(path, name));
        }



    }
}
