/*
 * Holds a value serialized as XML attribute "Value"; Items is rebuilt from EnumGlobal on every
 * read and excluded from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EvtaDor.Enum
{
    public class EnumTest<T>
    {
        [XmlIgnore]
        public List<KeyValuePair<T, string>> Items => EvtaDor.Enums.EnumGlobal.GetItems<T>();
        [XmlAttribute("Value")]
        public T Value { get; set; }
    }
}
