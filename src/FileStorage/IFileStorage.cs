/*
 * Declares asynchronous file and directory operations addressed by a path plus name: filtered
 * listing, loading and storing as bytes, text or XML-serialized classes, creating and deleting, a
 * raw data request, and path or Uri composition. The server action and extra-parameter enums from
 * FileStorageConstants feed ActionSpecial and the store calls.
 */
using System;
using System.Threading.Tasks;

namespace EvtaDor.FileStorage
{
    public interface IFileStorage
    {
        // ------------------------------------- speciální funkce 
        Task<string> ActionSpecial(EnumServerAction action);

        // ------------------------------------- funkce pro dir/file struct
        string GetDirFilePath(string path, string name = null);
        Task<string[]> GetDirNames(string path, string filter);
        Task<string[]> GetFileNames(string path, string filter);

        // ------------------------------------- funkce pro tyty soubory
        Task<byte[]> LoadFileAsBinary(string path, string name);
        /// <summary>
        /// The batch binary load takes one path with many names, while LoadFilesAsText takes only
        /// an array of file strings with no separate path.
        /// </summary>
        Task<byte[][]> LoadFilesAsBinary(string path, string[] name); 
        Task<string> LoadFileAsText(string path, string name);
        Task<string[]> LoadFilesAsText(string[] files);
        Task<T> LoadFileAsXmlClass<T>(string path, string name) where T: class, new();
        /// <summary>
        /// Store calls default apend to false and parms to EnumOtherParams.None.
        /// </summary>
        Task StoreFileAsBinary(string path, string name, byte[] data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None);
        Task StoreFileAsText(string path, string name, string data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None);
        Task StoreFileAsXmlClass<T>(string path, string name, T data, bool apend = false, EnumOtherParams parms = EnumOtherParams.None) where T : class, new();

        Task CreateDir(string path, string name);
        Task DeleteFile(string path, string name);
        Task DeleteDir(string path);

        Task<string> RequestData(string data);

        string GetTotalStringPathAndFileName(string path, string name);
        Uri GetTotalUriPathAndFileName(string path, string name);
    }
}
