/*
 * Key/value pairs that XmlSerializer writes as Key and Value attributes of a single element
 * instead of as child elements, in a string form and a generic form.
 */
using System.Xml.Serialization;

namespace EvtaDor.Classes
{
    // Jde o třídu KeyValuePair generalizovanou
    // třída pro XML de/serializaci

    /// <summary>
    /// Pomocná třída pro XML s dvojicí key - value v atributech
    /// </summary>
    public class KeyValuePair
    {
        [XmlAttribute("Key")]
        public string key;

        [XmlAttribute("Value")]
        public string value;
    }

    /// <summary>
    /// Pomocná generická třída pro XML s dvojicí key - value v atributech
    /// </summary>
    public class KeyValuePairGener<T, U>
    {
        /// <summary>
        /// XmlSerializer writes only simple types as attributes, so T and U must be such types.
        /// </summary>
        [XmlAttribute("Key")]
        public T key;

        [XmlAttribute("Value")]
        public U value;
    }

}
