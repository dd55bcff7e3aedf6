using System;
using System.IO;

namespace EvtaDor.Store
    {
    public class FileUtils02
        {
        #region Using

        //using EvtaDor.Store;
        //Usage:
        //Concern to your brains:
        //
        //  Do not use in user actions !!!
        //  In user actions using concern with storage dirs & files.
        //  This element is based on paths only, not in storage with special Dirs/Files.

        #endregion

        #region Versions

        //1.0.0

        // 2012-11-16
        // x:

        // 2012-12-11
        // +: Exist              // odstraneni z  File02Utils.Exists
        //    Delete             // odstraneni z  File02Utils.Delete

        // 2012-12-20
        // x: using, ...

        #endregion

        #region Methods

        //  Save & Load as text
        // --------------------------------------
        public static bool SaveAsText(string filename, string text)
            {
            // Returns false on any write error, including a missing directory.
            try
                {
                File.WriteAllText(filename, text);
                return true;
                }
            catch
                {
                return false;
                }
            }
        public static String LoadAsText(string filename)
            {
            // Returns null on any read error, including a missing file.
            try
                {
                return File.ReadAllText(filename);
                }
            catch
                {
                return null;
                }
            }

        //  Open, Exist, Delete
        // --------------------------------------
        public static Stream OpenRead(string path)
            {
            return File.OpenRead(path);
            }
        public static Stream OpenWrite(string path)
            {
            // OpenWrite does not truncate, so writing fewer bytes than the old file leaves its old
            // tail behind.
            return File.OpenWrite(path);
            }
        public static bool Exists(string path)
            {
            return File.Exists(path);
            }
        public static void Delete(string path)
            {
            File.Delete(path);
            }

        #endregion
        }
    }
