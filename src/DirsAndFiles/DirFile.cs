/*
 * Builds a directory path from segments, checks, creates or deletes that directory, and opens a
 * file in Notepad.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace EvtaDor.DirsAndFiles
{
    public class DirPath
    {
        /// <summary>
        /// Accumulated path; it starts empty, so the first segment added becomes the start of the
        /// path.
        /// </summary>
        private String directory = string.Empty;

        public void Clear()
        {
            directory = string.Empty;
        }

        public bool Add(params String[] dirs)
        {
            foreach (var item in dirs)
            {
                // Path.Combine discards what came before when a segment is rooted, so adding a and
                // then C:\x leaves C:\x.
                directory = Path.Combine(directory, item);
            }

            return true;
        }
        public string ActualPath
        {
            get
            {
                return (directory);
            }
        }

        public bool IsExist
        {
            get
            {
                return (Directory.Exists(directory));
            }
        }
        public bool CreateIfNotExist()
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Returns true whether the directory was created now or already existed;
            // CreateDirectory also creates missing parents.
            return true;
        }
        public bool Delete()
        {
            // The recursive delete removes all contents; a missing directory throws.
            Directory.Delete(directory, true);
            return true;
        }
        public static bool IsAbsolutePath(string path)
        {
            // Only the drive-letter form such as C:\ counts; C:x or a path starting with two
            // backslashes returns false.
            return (path.Length >= 3 && path[1] == ':' && path[2] == '\\');
        }
    }

    public class Files
    {
        public static void ShowFileInNotePad(string fileathName)
        {
            // Starts Notepad as a separate process and returns without waiting for it.
            Process.Start("notepad.exe", fileathName);
        }
    }

}
