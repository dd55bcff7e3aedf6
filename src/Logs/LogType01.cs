/*
 * Appends text lines to log files under a configured directory, with optional timestamped folder
 * and file names, periodic time-mark lines, and rollover to numbered files after a set number of
 * lines. Start must be called first: it resolves and creates the directory, resets the file state
 * and sets IsActive, and Write does nothing before Start or after Stop. Write builds a file name
 * lazily on the first line and again after each rollover. It keeps one StreamWriter open between
 * calls unless SingleWrite is set. Start, Stop and Write all take the same lock, so calls from
 * several threads run one at a time.
 */
using System.IO;
using EvtaDor.Time;

namespace EvtaDor.Logs
{
    public class LogType01
    {
        private object locObject = new object();

        private string fileName = string.Empty;
        private string dirName = string.Empty;




        public void Start()
        {
            lock (this.locObject)
            {
                this.dirName = this.DirName;

                // With TimeDir, each Start gets its own subfolder named after the current time, so
                // a restart writes into a new folder instead of the previous session's.
                if ((this.Params & EnumParams.TimeDir) != 0)
                {
                    this.dirName = Path.Combine(this.dirName, TimeUtil01.DateTimeToString(System.DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal));
                }

                if (!System.IO.Directory.Exists(this.dirName))
                {
                    System.IO.Directory.CreateDirectory(this.dirName);
                }

                // Clearing fileName makes the next Write build a fresh name, and resetting
                // fileNumber restarts the numbered suffix at 00000000.
                this.sw?.Close();
                this.sw = null;
                this.fileName = string.Empty; // důležité pro Item in one Files 
                this.fileNumber = 0; // důležité pro Item in one Files 

                this.itemsInSingleFileTemp = ItemsInSingleFile; 
                // Starting the time-mark counter at 0 makes the first Write after Start emit a
                // mark.
                this.itemsForTimeMarkTemp = 0;

                this.IsActive = true;
            }
        }

        public void Stop()
        {
            lock (this.locObject)
            {
                if (this.sw != null)
                {
                    this.sw.Close();
                    this.sw = null;
                }

                // Cleared inside the lock, and Write checks it there, so no Write reopens the file
                // after Stop.
                this.IsActive = false;
            }
        }

        public string DirName { get; set; }
        public string FileName { get; set; }
        public string FileExt { get; set; }
        
        
        public EnumParams Params { get; set; }

        /// <summary>
        /// 0 = without count of items
        /// </summary>
        public int ItemsInSingleFile
        { get; set; }

        /// <summary>
        /// 0 = without Time Mark
        /// </summary>
        public int ItemsForTimeMark
        { get; set; }

        int itemsInSingleFileTemp = 0;
        int itemsForTimeMarkTemp = 0;
        int fileNumber = 0;


        public bool IsActive { get; protected set; }

        /// <summary>
        /// The flags combine: TimeDir affects Start, TimeFilePred and TimeFilePost affect the file
        /// name, and SingleWrite controls how long the writer stays open.
        /// </summary>
        public enum EnumParams : int
        {
            None = 0x0000,

            TimeDir = 0x0001,

            TimeFilePred = 0x0002,
            TimeFilePost = 0x0004,

            SingleWrite = 0x0008,
        }

        StreamWriter sw = null;

        public void Write(string text)
        {
            lock (this.locObject)
            {
                if (!IsActive)
                    return;

                // An empty fileName means no file has been chosen yet, either after Start or after
                // a rollover; any writer still open on the previous file is closed before the new
                // name is built.
                if (string.IsNullOrWhiteSpace(this.fileName))
                {
                    if (sw != null)
                    {
                        sw.Close();
                        sw = null;
                    }

                    this.fileName = this.FileName;

                    if ((this.Params & EnumParams.TimeFilePred) != 0)
                    {
                        this.fileName = TimeUtil01.DateTimeToString(System.DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal) + " " + this.FileName;
                    }

                    // Both time flags build from FileName, so when both are set the suffix form
                    // replaces the prefix form.
                    if ((this.Params & EnumParams.TimeFilePost) != 0)
                    {
                        this.fileName = this.FileName + " " + TimeUtil01.DateTimeToString(System.DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal);
                    }

                    // With rollover on, a zero-padded counter is appended: FileName "log" and
                    // FileExt "txt" give "log 00000000.txt", then "log 00000001.txt".
                    if (this.ItemsInSingleFile > 0)
                    {
                        this.fileName += " " + this.fileNumber.ToString("D8");
                        this.fileNumber++;
                        itemsInSingleFileTemp = ItemsInSingleFile;
                    }

                    this.fileName = this.fileName + "." + this.FileExt;
                }

                if (sw == null)
                {
                    // AppendText adds to an existing file of the same name instead of overwriting
                    // it.
                    this.sw = System.IO.File.AppendText(System.IO.Path.Combine(this.dirName, this.fileName));
                }

                if (this.ItemsForTimeMark > 0)
                {
                    if (--itemsForTimeMarkTemp <= 0)
                    {
                        this.sw.WriteLine("[" + TimeUtil01.DateTimeToString(System.DateTime.Now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL, TimeUtil01.EnumDateTimeLang.Universal) + "]");
                        itemsForTimeMarkTemp = ItemsForTimeMark;
                    }
                }

                this.sw.WriteLine(text);

                if (this.ItemsInSingleFile > 0)
                {
                    if (--itemsInSingleFileTemp <= 0)
                    {
                        fileName = string.Empty;
                    }
                }

                // Closing after every line pushes each line out to the file. The name is kept, so
                // the next Write reopens the same file in append mode.
                if ((this.Params & EnumParams.SingleWrite) != 0 && sw != null)
                {
                    this.sw.Close();
                    this.sw = null;
                }
            }

        }

    }
}
