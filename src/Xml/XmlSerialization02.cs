/*
 * Converts objects to and from XML with XmlSerializer, using a stream as the common route: the
 * file and string writers feed ClassToXmlTextStream, and the file, string and resource readers all
 * feed XmlTextStreamToClass. Each step catches its own exceptions, passes the text to
 * ShowException and returns false, an empty string, null or default(T) instead of throwing, so
 * callers detect failure by the return value. The Mini option writes compact XML with no
 * declaration, indentation or namespace attributes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using EvtaDor.Store;
using EvtaDor.Classes;

namespace EvtaDor.Xml
{
    public class XmlSerialization02
    {
        public static bool ShowExceptions { get; set; }

        /// <summary>
        /// Parametry serializace
        /// </summary>
        public enum EnumParams
        {
            None = 0,           // obyčejná serializace
            Mini = 1 << 0      // textové minimum atributy nejsou (bude to umenšené)
        }

        /// <summary>
        /// uložení třídy do textového streamu ve formátu XML
        /// </summary>
        public static bool ClassToXmlTextStream<T>(Stream stream, T t, EnumParams param = EnumParams.None)
            where T : class, new()
        {
            try
            {
                // Compared for equality, so only exactly Mini selects the compact writer.
                if (param == EnumParams.Mini)
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = false;
                    // Without a declaration, indentation or line breaks, the whole element tree
                    // comes out on one line.
                    settings.OmitXmlDeclaration = true;
                    settings.NewLineChars = "";

                    // CloseOutput is false by default, so disposing the writer flushes it but
                    // leaves the stream open for ClassToXmlString to rewind and read.
                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        // An empty namespace set stops the serializer from adding xmlns:xsi and
                        // xmlns:xsd to the root element.
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new XmlQualifiedName[] { XmlQualifiedName.Empty });
                        serializer.Serialize(writer, t, ns);
                    }
                }
                else
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(stream, t);
                }
                return true;
            }
            catch (Exception ex)
            {
                ShowException("ClassToXmlTextStream<T>", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// uložit třídy do XML souboru
        /// </summary>        
        public static bool ClassToXmlFile<T>(string filePathName, T t, EnumParams param = EnumParams.None)
            where T : class, new()
        {
            using (Stream stream = File.Create(filePathName))
            {
                try
                {
                    return ClassToXmlTextStream(stream, t, param);
                }
                catch (Exception ex)
                {
                    ShowException("ClassToXmlFile<T>", ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// uložení třídy do stringu ve formátu XML, string musí být předán v parametru
        /// </summary>        
        public static string ClassToXmlString<T>(T t, EnumParams param = EnumParams.None)
            where T : class, new()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Serialization errors are already caught inside ClassToXmlTextStream, whose false
                // gives an empty string as this catch does for failures while reading the text back.
                try
                {
                    if (!ClassToXmlTextStream(stream, t, param))
                    {
                        return string.Empty;
                    }
                    // Rewinds to the start, because writing left the position at the end.
                    stream.Position = 0;
                    return new StreamReader(stream).ReadToEnd();
                }
                catch (Exception ex)
                {
                    ShowException("ClassToXmlString<T>", ex.ToString());
                    return string.Empty;
                }
            }
        }


        /// <summary>
        /// Načtení obsahu z assembly ve formátu XML do třídy
        /// </summary>
        public static T ResourceLoadXmlClass<T>(System.Reflection.Assembly assembly, string name)
            where T : class, new()
        {
            // GetManifestResourceStream returns null for an unknown name, and that null stream
            // then fails inside XmlTextStreamToClass, which returns null.
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                try
                {
                    return XmlTextStreamToClass<T>(stream);
                }
                catch (Exception ex)
                {
                    ShowException("ResourceLoadXmlClass<T>", ex.ToString());
                    return null;
                }
            }
        }

        /// <summary>
        /// Načtení obsahu souboru ve formátu XML do třídy, zpracuje jej a vrátí existující třídu
        /// </summary>
        public static T XmlFileToClass<T>(string filePathName)

            where T : class, new()
        {
            try
            {
                using (Stream stream = FileUtils02.OpenRead(filePathName))
                {
                    return XmlTextStreamToClass<T>(stream);
                }
            }
            catch (Exception ex)
            {
                ShowException("XmlFileToClass<T>", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Načtení obsahu stringu ve formátu XML do třídy, zpracuje jej a vrátí existující třídu
        /// </summary>        
        public static T XmlStringToClass<T>(string str)
            where T : class, new()
        {
            // A null str makes GetBytes throw here, outside the try, so that exception reaches the
            // caller.
            using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(str)))
            {
                try
                {
                    return XmlTextStreamToClass<T>(stream);
                }
                catch (Exception ex)
                {
                    ShowException("XmlStringToClass<T>", ex.ToString());
                    return null;
                }
            }
        }


        /// <summary>
        /// Načtení obsahu textového streamu ve formátu XML do existující třídy,
        /// </summary>
        /// <returns>je-li chyba, pak třída není smysluplná
        ///          je-li showInvalidItems true pak se zobrazí prvek, které nebylo možno načíst</returns>
        public static T XmlTextStreamToClass<T>(Stream stream, bool showInvalidItems = false)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // With DTDs prohibited, input carrying a DOCTYPE fails to read and ends in the
                // catch below.
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(stream, readerSettings))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                ShowException("XmlTextStreamToClass<T>", ex.ToString());
                // T has no class constraint here, so for a value type a failure returns its
                // default, such as 0.
                return default(T);
            }
        }





        /// <summary>
        /// Receives the calling method's name and the full exception text from every catch block in
        /// this class.
        /// </summary>
        static void ShowException(string classAndMethod, string text)
        {
            if (ShowExceptions)
            { }

        }


    }
}
