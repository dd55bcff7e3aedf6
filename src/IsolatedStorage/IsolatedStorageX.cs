/*
 * Reads and writes text files and XML-serialized objects in per-user isolated storage, using
 * either the application store or the site store depending on an EnumLocationType value. Each read
 * and write first checks IsEnabled, which warns the user when isolated storage is off. It then
 * joins fileDir and fileName, makes sure that directory exists through DirectoryCreateIfNotExists,
 * and opens a stream on the chosen store. Every call opens and disposes its own store handle, so
 * no state is shared between calls. The readers swallow every exception and return null, while the
 * writers show the text of any exception from opening or writing the file in a message box.
 */
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using EvtaDor.Xml;
using static EvtaDor.DirsAndFiles.SpecialDirs;

namespace EvtaDor.IsolatedStorage
{
    public class IsolatedStorageX
    {
        public static bool StringToFile(EnumLocationType locationType, string fileDir, string fileName, string data)
        {
            if (!IsEnabled) return false;

            // An empty or null fileDir leaves fileName relative to the store root. Otherwise the
            // directory is created first, so that the FileMode.Create open below does not fail on
            // a missing folder.
            if (!string.IsNullOrEmpty(fileDir))
            {
                DirectoryCreateIfNotExists(locationType, fileDir);

                fileName = Path.Combine(fileDir, fileName);
            }

            // Only IsolatedStorageApplication selects the application store; every other value,
            // including IsolatedStorageSite, falls through to the site store.
            using (IsolatedStorageFile isolatedStorageFile =
                locationType == EnumLocationType.IsolatedStorageApplication ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForSite())
            {
                try
                {
                    // FileMode.Create replaces any existing file, so afterwards the file holds
                    // exactly data.
                    using (IsolatedStorageFileStream isolatedStorageFileStream =
                        new IsolatedStorageFileStream(fileName, FileMode.Create, isolatedStorageFile))
                    {
                        using (StreamWriter writeFile = new StreamWriter(isolatedStorageFileStream))
                        {
                            writeFile.Write(data);
                            writeFile.Flush();
                            writeFile.Close();
                        }
                    }

                    return false;
                }
                catch (System.Exception x)
                {
                    MessageBox.Show(x.ToString());
                    return true;
                }
            }
        }

        public static bool ClassToXmlFile<T>(EnumLocationType locationType, string fileDir, string fileName, T t) where T : class, new()
        {
            if (!IsEnabled) return false;

            if (!string.IsNullOrEmpty(fileDir))
            {
                DirectoryCreateIfNotExists(locationType, fileDir);

                fileName = Path.Combine(fileDir, fileName);
            }

            using (IsolatedStorageFile isolatedStorageFile =
                locationType == EnumLocationType.IsolatedStorageApplication ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForSite())
            {
                try
                {
                    using (IsolatedStorageFileStream isolatedStorageFileStream =
                        new IsolatedStorageFileStream(fileName, FileMode.Create, isolatedStorageFile))
                    {
                        // The serializer is called with XmlSerialization.EnumParams.None and
                        // writes through a StreamWriter wrapped around the store stream; that
                        // stream is closed when this using block ends.
                        XmlSerialization.ClassToXmlTextStream<T>(new StreamWriter(isolatedStorageFileStream), t, XmlSerialization.EnumParams.None);
                    }

                    // Returns true only when opening and serializing finish without an exception;
                    // a disabled store has already returned false at the top.
                    return true;
                }
                catch (System.Exception x)
                {
                    MessageBox.Show(x.ToString());
                    return false;
                }
            }
        }

        public static string FileToString(EnumLocationType locationType, string fileDir, string fileName)
        {
            // The whole body, including the IsEnabled check and directory creation, sits inside
            // the try, so any failure, such as a missing file, ends as a null result rather than
            // an exception.
            try
            {
                if (!IsEnabled) return null;

                // The directory is created even on a read, so a missing directory becomes an empty
                // one, and the open below then fails for lack of the file and returns null.
                if (!string.IsNullOrEmpty(fileDir))
                {
                    DirectoryCreateIfNotExists(locationType, fileDir);

                    fileName = System.IO.Path.Combine(fileDir, fileName);
                }

                using (IsolatedStorageFile isolatedStorageFile =
                    locationType == EnumLocationType.IsolatedStorageApplication ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForSite())
                {
                    // FileMode.Open requires the file to exist; its whole content is read as text
                    // and returned.
                    using (IsolatedStorageFileStream isolatedStorageFileStream =
                        new IsolatedStorageFileStream(fileName, FileMode.Open, isolatedStorageFile))
                    {
                        using (StreamReader readFile = new StreamReader(isolatedStorageFileStream))
                        {
                            return readFile.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Reads the file the same way as FileToString and hands a StreamReader to
        /// XmlSerialization.XmlTextStreamToClass. Any failure, including a disabled store or a
        /// missing file, returns default(T), which is null because T is a class.
        /// </summary>
        public static T XmlFileToClass<T>(EnumLocationType locationType, string fileDir, string fileName, string infoText = null) where T : class, new()
        {
            try
            {
                if (!IsEnabled) return default(T);

                if (!string.IsNullOrEmpty(fileDir))
                {
                    DirectoryCreateIfNotExists(locationType, fileDir);

                    fileName = System.IO.Path.Combine(fileDir, fileName);
                }

                using (IsolatedStorageFile isolatedStorageFile =
                    locationType == EnumLocationType.IsolatedStorageApplication ? IsolatedStorageFile.GetUserStoreForApplication() : IsolatedStorageFile.GetUserStoreForSite())
                {
                    using (IsolatedStorageFileStream isolatedStorageFileStream =
                        new IsolatedStorageFileStream(fileName, FileMode.Open, isolatedStorageFile))
                    {
                        using (StreamReader readFile = new StreamReader(isolatedStorageFileStream))
                        {
                            return XmlSerialization.XmlTextStreamToClass<T>(readFile, false);
                        }
                    }
                }
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Read by each of the four read and write methods. Every false read also shows a modal
        /// warning box, so reading it repeatedly while storage is off shows the warning each time.
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                if (!IsolatedStorageFile.IsEnabled)
                {
                    MessageBox.Show("V prohlizeci neni pravdepodobne povolena polozka 'Ízolovane uloziste'.\nAplikace nemuze ulozit sve nastaveni", "!!! Chyba ulozeni konfigurace !!!", MessageBoxButton.OK);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Creates directory in the chosen store when it is absent. A null or empty name does
        /// nothing, and so does a location value other than the two handled cases.
        /// </summary>
        public static void DirectoryCreateIfNotExists(EnumLocationType locationType, string directory)
        {
            if (string.IsNullOrEmpty(directory)) return;

            switch (locationType)
            {
                case EnumLocationType.IsolatedStorageApplication:
                    {
                        using (IsolatedStorageFile fileStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            if (!fileStore.DirectoryExists(directory))
                            {
                                fileStore.CreateDirectory(directory);
                            }
                        }
                        break;
                    }
                case EnumLocationType.IsolatedStorageSite:
                    {
                        using (IsolatedStorageFile fileStore = IsolatedStorageFile.GetUserStoreForSite())
                        {
                            if (!fileStore.DirectoryExists(directory))
                            {
                                fileStore.CreateDirectory(directory);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Unlike the other members, this neither checks IsEnabled nor catches exceptions, so any
        /// exception thrown by the store reaches the caller.
        /// </summary>
        public static void DeleteFile(EnumLocationType locationType, string directory, string fileName)
        {
            if (!string.IsNullOrEmpty(directory))
            {
                fileName = System.IO.Path.Combine(directory, fileName);
            }

            switch (locationType)
            {
                case EnumLocationType.IsolatedStorageApplication:
                    {
                        using (IsolatedStorageFile fileStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            fileStore.DeleteFile(fileName);
                        }
                        break;
                    }
                case EnumLocationType.IsolatedStorageSite:
                    {
                        using (IsolatedStorageFile fileStore = IsolatedStorageFile.GetUserStoreForSite())
                        {
                            fileStore.DeleteFile(fileName);
                        }
                        break;
                    }
            }
        }
    }
}
