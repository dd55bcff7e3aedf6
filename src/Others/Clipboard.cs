/*
 * Puts a single file path on the system clipboard as a file drop; passing true for copy keeps it
 * there after the application exits.
 */
namespace EvtaDor.Others
{
    public class Clipboard
    {
        public static void StoreFile(string filePathName)
        {
            var dataObject = new System.Windows.DataObject();

            dataObject.SetData(System.Windows.DataFormats.FileDrop, new string[] { filePathName }, true);
            System.Windows.Clipboard.SetDataObject(dataObject, true);
        }

    }
}
