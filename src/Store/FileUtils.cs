using System;
using System.IO;

namespace EvtaDor.Store
    {
    public class FileUtils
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

        //2.1.2

        // 20012-07-28 / 12-19
        // x: using, ... 

        //2.1.3

        // 20012-10-26
        // o: LoadAsText vraci null pokud neexistuje soubor.

        //2.1.4

        // 20012-10-26
        // o: LoadAsText vraci null ped osetrenim!.

        //3.0.0

        // 2012-11-16
        // o: ... 

        //3.0.1

        // 2012-11-16
        // o: ... 

        //3.1.0

        // 2012-12-18 / 19
        // o: ... 

        //4.0.0

        // 2012-12-20
        // x: using, ...

        #endregion

        #region Methods

        //  Save & Load as text
        // --------------------------------------
        public static bool SaveAsText(string filename, string text)
            {
            // False means the file could not be written for any reason.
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
            // Null means the file could not be read for any reason, not only that it is missing.
            try
                {
                return File.ReadAllText(filename);
                }
            catch
                {
                return null;
                }
            }
        public static bool Delete(string filename)
            {
            // File.Delete does not fail when the file is missing; other errors give false.
            try
                {
                File.Delete(filename);
                return true;
                }
            catch
                {
                return false;
                }
            }

        #endregion
        }

    //  class DirUtils
    // --------------------------------------
    public class DirUtils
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

        //2.1.1

        // 20012-07-28 
        // x: using, ... 

        //2.2.0

        // 20012-12-05
        // +: Create

        //3.0.0

        // 2012-12-18
        // o: ... 

        //4.0.0

        // 2012-12-20
        // x: using, ...

        #endregion

        #region Methods

        public static bool Exists(string dir)
            {
            return Directory.Exists(dir);
            }
        public static void Create(string dir)
            {
            Directory.CreateDirectory(dir);
            }

        #endregion
        }
    }
