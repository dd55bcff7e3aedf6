using System.IO;

namespace EvtaDor.Store
    {
    public class DirUtils02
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

        // 2012-11-16 / 2012-12-11 / 2013-01-03
        // x:

        #endregion

        #region Methods

        public static bool Exists(string dir)
            {
            // Directory.Exists gives false for null, empty or bad paths instead of throwing.
            return Directory.Exists(dir);
            }
        public static void Create(string dir)
            {
            // CreateDirectory also makes missing parent folders and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(dir);
            }

        #endregion
        }
    }
