using System.IO;

namespace EvtaDor.Xml
{
    /// <summary>
    /// XmlSerialization02 s formami pro adresář + jméno souboru a pro textové streamy
    /// </summary>
    public class XmlSerialization : XmlSerialization02
    {
        /// <summary>
        /// uložit třídy do XML souboru v adresáři, false je-li chyba
        /// </summary>
        public static bool ClassToXmlFile<T>(string dir, string fileName, T t, EnumParams param = EnumParams.None)
            where T : class, new()
        {
            return ClassToXmlFile(Path.Combine(dir, fileName), t, param);
        }

        /// <summary>
        /// Načtení XML souboru z adresáře do třídy, null je-li chyba nebo soubor chybí
        /// </summary>
        public static T XmlFileToClass<T>(string dir, string fileName)
            where T : class, new()
        {
            return XmlFileToClass<T>(Path.Combine(dir, fileName));
        }

        /// <summary>
        /// uložení třídy do StreamWriteru, writer je na konci vyprázdněn (Flush)
        /// </summary>
        public static void ClassToXmlTextStream<T>(StreamWriter writer, T t, EnumParams param = EnumParams.None)
            where T : class, new()
        {
            writer.Write(ClassToXmlString(t, param));
            writer.Flush();
        }

        /// <summary>
        /// Načtení obsahu StreamReaderu ve formátu XML do třídy
        /// </summary>
        public static T XmlTextStreamToClass<T>(StreamReader reader, bool showInvalidItems = false)
        {
            return XmlTextStreamToClass<T>(reader.BaseStream, showInvalidItems);
        }
    }
}
