/*
 * Picks a base folder for a location type and offers two file-system helpers: one creates a folder
 * only when needed, and one copies a folder's files, optionally through all its subfolders by
 * recursion.
 */
using System;
using System.IO;

namespace EvtaDor.DirsAndFiles
{
    /// <summary>
    /// Speciální adresáře podle typu umístění
    /// </summary>
    public class SpecialDirs
    {
        /// <summary>
        /// GetDirectory resolves only StartUpExe and the two ApplicationData values; every other
        /// member gives an empty string, so the caller must supply the path itself.
        /// </summary>
        public enum EnumLocationType
        {
            LocationExe,
            InPath,
            StartUpExe,
            ActualUserApplicationData,
            AllUsersApplicationData,
            IsolatedStorageApplication,
            IsolatedStorageSite
        }

        // Vrati adresář pro daný typ umístění (pro ostatní typy prázdný string)
        public static string GetDirectory(EnumLocationType type)
        {
            switch (type)
            {
                case EnumLocationType.StartUpExe:
                    // BaseDirectory is the folder the application domain loaded from, which can
                    // differ from the current working directory.
                    return AppDomain.CurrentDomain.BaseDirectory;
                case EnumLocationType.ActualUserApplicationData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                case EnumLocationType.AllUsersApplicationData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                default:
                    return string.Empty;
            }
        }
    }

    public class Dirs
    {
        // Vytvoř adresář, pokud neexistuje (prázdný = aktuální adresář, ten se nechá)
        public static void CreateIfNotExist(string dir)
        {
            // Null, empty and whitespace-only paths are ignored, and an existing folder is left as
            // it is.
            if (!string.IsNullOrWhiteSpace(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        // Zkopíruj všechny soubory adresáře, případně i podadresáře
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // CreateDirectory does not fail on an existing folder, so copying into one merges into
            // it.
            Directory.CreateDirectory(destDirName);

            foreach (string file in Directory.GetFiles(sourceDirName))
                File.Copy(file, Path.Combine(destDirName, Path.GetFileName(file)), true);

            if (copySubDirs)
            {
                foreach (string subdir in Directory.GetDirectories(sourceDirName))
                    DirectoryCopy(subdir, Path.Combine(destDirName, Path.GetFileName(subdir)), true);
            }
        }
    }
}
