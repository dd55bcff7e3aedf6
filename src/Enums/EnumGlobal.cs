using System.Collections.Generic;
using System.Linq;
using EvtaDor.Enum;

namespace EvtaDor.Enums
{
    public class EnumGlobal
    {
        // Všechny položky Enum T s textem (Description, jinak jméno)
        public static List<KeyValuePair<T, string>> GetItems<T>()
        {
            return Enum01.GetEnumValues<T>().Select(t => new KeyValuePair<T, string>(t, Enum01.EnumToString(t) ?? t.ToString())).ToList();
        }
    }
}
