/*
 * Implements file storage on the local disk, resolving every path and name against the base
 * directory given to the constructor with Path.Combine. Each operation runs synchronously on the
 * calling thread and returns a Task that is already completed through a TaskCompletionSource, so
 * awaiting it never waits on I/O. Listing methods return null instead of an empty array, and the
 * XML loader turns any failure into null. The store methods fault their task on a write error,
 * while reads, directory creation and deletes let I/O exceptions escape from the call itself
 * rather than through the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using EvtaDor.Xml;

namespace EvtaDor.FileStorage
{
    public class FileStorageLocal :IFileStorage
    {   private string baseAddress = string.Empty; 

        public FileStorageLocal(string baseAddress)
        {   this.baseAddress = baseAddress;
        }

        public string Pswd { get; set; }

        /// <summary>
        /// With a blank name the result is just base plus path, so it can address a directory;
        /// otherwise all three are joined, for example base C:\data, path cfg and name a.xml give
        /// C:\data\cfg\a.xml.
        /// </summary>
        public string GetDirFilePath(string path, string name = null)
        {   if(string.IsNullOrWhiteSpace(name))
            {   return Path.Combine(baseAddress, path);
            }
            return Path.Combine(baseAddress, path,name);
        }

        public Task<string> ActionSpecial(EnumServerAction action)
        {   return null;
        }

        public Task<string> RequestData(string data)
        {   return null;
        }

        public Task<string[]> GetDirNames(string path, string filter)
        {
            // The result is produced inline and set before returning, so callers get a completed
            // task; an exception from the enumeration is thrown by this call itself instead of
            // being stored in the task.
            TaskCompletionSource<string[]> task = new TaskCompletionSource<string[]>();
            // The list is created only on the first entry, so a directory without subdirectories
            // leaves it null and the task's result is null, not an empty array.
            List<string> strings = null;
            foreach (var one in Directory.EnumerateDirectories(Path.Combine(baseAddress, path), filter))
            {
                if (strings == null)
                {
                    strings = new List<string>();
                }
                // GetFileName on a directory path yields its last segment, so only the bare
                // subdirectory name is returned, not the full path.
                strings.Add(Path.GetFileName(one));
            }

            string[] resultTemp = null;
            if (strings != null && strings.Count > 0)
            {
                resultTemp = strings.ToArray();
            }
            task.SetResult(resultTemp);
            return task.Task;
        }
        public Task<string[]> GetFileNames(string path, string filter)
        {
            TaskCompletionSource<string[]> task = new TaskCompletionSource<string[]>();
            List<string> strings = null;
            // Here filter is passed to the enumeration as the search pattern, for example *.xml.
            foreach (var one in Directory.EnumerateFiles(Path.Combine(baseAddress, path), filter))
            {   if (strings == null)
                {   strings = new List<string>();
                }
                strings.Add(Path.GetFileName(one));
            }

            string[] resultTemp = null;
            if (strings != null && strings.Count > 0)
            {
                resultTemp = strings.ToArray();
            }
            task.SetResult(resultTemp);
            return task.Task;
        }

        public Task<byte[]> LoadFileAsBinary(string path, string name)
        {
            TaskCompletionSource<byte[]> task = new TaskCompletionSource<byte[]>();
            // ReadAllBytes loads the whole file into memory; a missing file throws from this call
            // instead of faulting the task.
            task.SetResult(File.ReadAllBytes(Path.Combine(baseAddress, path, name)));
            return task.Task;
        }
        public Task<byte[][]> LoadFilesAsBinary(string path, string[] files)
        {
            TaskCompletionSource<byte[][]> task = new TaskCompletionSource<byte[][]>();
            List<byte[]> datasTemp = new List<byte[]>();
            // Files are read one after another in array order, so each result index matches its
            // index in files; the first failing read aborts the whole call.
            foreach (string one in files)
            {
                datasTemp.Add(File.ReadAllBytes(Path.Combine(baseAddress, path, one)));
            }

            task.SetResult(datasTemp.ToArray());
            return task.Task;
        }

        public Task<string> LoadFileAsText(string path, string name)
        {
            TaskCompletionSource<string> task = new TaskCompletionSource<string>();
            task.SetResult(File.ReadAllText(Path.Combine(baseAddress, path, name), Encoding.UTF8));
            return task.Task;
        }
        public Task<string[]> LoadFilesAsText(string[] files)
        {
            TaskCompletionSource<string[]> task = new TaskCompletionSource<string[]>();
            List<string> datasTemp = new List<string>();
            foreach (string one in files)
            {
                // Each entry is a combined relative path split at its last backslash, for example
                // cfg\a.txt gives path cfg and name a.txt, which are then rejoined under the base
                // directory.
                datasTemp.Add(File.ReadAllText(Path.Combine(baseAddress, GetFilePath(one), GetFileName(one))));
            }

            task.SetResult(datasTemp.ToArray());
            return task.Task;
        }

        public Task<T> LoadFileAsXmlClass<T>(string path, string name) where T : class, new()
        {
            TaskCompletionSource<T> task = new TaskCompletionSource<T>();
            // Both the read and the parse are guarded, so a missing file and malformed XML both
            // end as null, the default of a class type, rather than an exception.
            try
            {
                var data = File.ReadAllText(Path.Combine(baseAddress, path, name));
                T dataResult = default(T);
                try
                {
                    // Every backslash is removed from the text before parsing, including any
                    // inside element values.
                    dataResult = XmlSerialization.XmlStringToClass<T>(new StringBuilder(data).Replace("\\", "").ToString());
                }
                catch
                {
                    dataResult = default(T);
                }

                task.SetResult(dataResult);
            }
            catch
            {
                task.SetResult(default(T));
            }
            return task.Task;
        }

        public Task StoreFileAsBinary(string path, string name, byte[] data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            try
            {
                // Without apend the file is created or overwritten, with it the data is added at
                // its end; any exception is caught and faults the task.
                using (var stream = new FileStream(Path.Combine(baseAddress, path , name), apend ? FileMode.Append : FileMode.Create))
                {   stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception ex)
            {   task.SetException(ex);
            }

            task.TrySetResult(null);
            return task.Task;
        }
        public Task StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            try
            {
                // Text overwrites or, with apend, extends the file in the same way, and failures
                // likewise fault the task.
                if (apend) File.AppendAllText(Path.Combine(baseAddress, path , name), data);
                else File.WriteAllText(Path.Combine(baseAddress, path , name), data);
            }
            catch (Exception ex)
            {   task.SetException(ex);
            }

            task.TrySetResult(null);
            return task.Task;
            
        }
        public Task StoreFileAsXmlClass<T>(string path,string name, T data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None) where T : class, new()
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();

            // A failed serialisation gives an empty string, which faults the task like a failing
            // write.
            string dataX = XmlSerialization.ClassToXmlString<T>(data, XmlSerialization.EnumParams.None);

            try
            {
                if (dataX.Length == 0) throw new InvalidOperationException("ClassToXmlString<T>");
                if (apend) File.AppendAllText(Path.Combine(baseAddress, path, name), dataX);
                else File.WriteAllText(Path.Combine(baseAddress, path, name), dataX);
            }
            catch (Exception ex)
            {   task.SetException(ex);
            }

            task.TrySetResult(null);
            return task.Task;
        }

        public Task CreateDir(string path, string name)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            // CreateDirectory also creates missing parent directories and does nothing if the
            // directory already exists.
            Directory.CreateDirectory(Path.Combine(baseAddress, path , name));
            task.SetResult(null);
            return task.Task;
        }
        public Task DeleteFile(string path, string name)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            // File.Delete does not throw for an absent file, but does throw if the directory part
            // of the path does not exist.
            File.Delete(Path.Combine(baseAddress, path, name));
            task.SetResult(null);
            return task.Task;
        }
        public Task DeleteDir(string path)
        {
            TaskCompletionSource<object> task = new TaskCompletionSource<object>();
            // recursive: true removes the directory with all its files and subdirectories; a
            // missing directory throws.
            Directory.Delete(Path.Combine(baseAddress, path),recursive:true);
            task.SetResult(null);
            return task.Task;
        }

        private string GetFilePath(string filePathName)
        {
            // Only the last backslash counts, so a\b\c.txt gives a\b; without any backslash the
            // path is empty.
            int pos = filePathName.LastIndexOf('\\');
            if (pos < 0)
            {
                return string.Empty;
            }
            return filePathName.Substring(0, pos);
        }
        private string GetFileName(string filePathName)
        {
            // Without a backslash the whole input is the name, so a bare file name is read from
            // the base directory.
            int pos = filePathName.LastIndexOf('\\');
            if (pos < 0)
            {
                return filePathName;
            }
            return filePathName.Substring(pos + 1);
        }

        public string GetTotalStringPathAndFileName(string path, string name)
        {
            // A blank name becomes an empty string, so the result is then the directory path
            // itself.
            return Path.Combine(baseAddress, path, (!string.IsNullOrWhiteSpace(name) ? name : string.Empty));
        }
        public Uri GetTotalUriPathAndFileName(string path, string name)
        {
            // UriKind.Absolute needs a rooted combined path such as one under a drive letter; a
            // relative base makes the Uri constructor throw UriFormatException.
            return new Uri(GetTotalStringPathAndFileName(path, name), UriKind.Absolute);
        }


    }
}
