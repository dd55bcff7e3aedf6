/*
 * Turns the callback-based operations inherited from HttpServeDirAndFileUtils into Task results.
 * Each method creates a TaskCompletionSource, starts the operation with a callback that completes
 * it, and returns its Task, so callers can await the server reply instead of passing delegates.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using EvtaDor.Delegates;

namespace EvtaDor.Server
{
	/// <summary>
	/// Extension of FileStorage
	/// </summary>
    public class FileStorageServer : HttpServeDirAndFileUtils, IFileStorage
    {
        // *********************************
        public FileStorageServer(string baseAddress)
            : base(EnumStorageLocation.ServerFiles, baseAddress)
        {
        }

        // *********************************
        // Common methods
        public Task<string> ActionSpecial(EnumServerAction action)
        {
            // The task completes only from inside the callback passed below.
            var task = new TaskCompletionSource<string>();

            this.Start(action, EnumDataType.Text, null, null, null, null,
                (object outObject, object obj) =>
                {
                    try
                    {
                        // A reply that is not a string makes the cast throw, and the task then
                        // completes with null.
                        task.SetResult((string)outObject);
                    }
                    catch
                    {
                        task.SetResult(null);
                    }
                }, EnumOtherParams.None); 

            // Returned at once; the result arrives when the operation's callback runs.
            return task.Task;
        }
        // --
		public Task<int> StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams paramsOthers = EnumOtherParams.None)
		{
            var task = new TaskCompletionSource<int>();

			FileStoreAsText(path, name, data, delegate (EnumStatus statusOut, object tagOut)               
            {                                                                                                   
                task.SetResult(statusOut == EnumStatus.OK ? 123 : (int)statusOut); // 123 just not null, a failure gives its EnumStatus value
            }, null, apend, paramsOthers);

			return task.Task;
		}

    }
}
