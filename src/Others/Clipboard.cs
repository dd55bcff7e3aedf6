namespace EvtaDor.Others
{
    public class Clipboard
    {
        /// <summary>
        /// Puts the path on the clipboard as a file drop, so pasting in a file manager copies the
        /// file; the data is kept after the application exits.
        /// </summary>
        public static void StoreFile(string filePathName)
        {
            var aaaData = new System.Windows.DataObject();
            var aaaFile = new string[] { filePathName };

            aaaData.SetData(System.Windows.DataFormats.FileDrop, aaaFile, true);
            System.Windows.Clipboard.SetDataObject(aaaData, true);
        }

    }
}
