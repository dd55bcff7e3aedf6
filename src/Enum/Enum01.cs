using EvtaDor.Controls;
using System;
using System.Linq;
using System.Reflection;

namespace EvtaDor.Enum
{
    public class Enum01
    {
        public static void SetEnumValue<T>(T t1, T t2)
        {
        }

        // ------------------ ENUM

        // Vrati pole hodnot enum hodnot udaneho Class
        public static T[] GetEnumValues<T>()
        {
            // Zjisti, zda je typ T Enum
            var type = typeof(T);
            // GetFields also returns the instance field "value__" that holds the underlying value;
            // only the literal static fields are the named members, in declaration order.
            if (!type.IsEnum)
                throw new ArgumentException("Type '" + type.Name + "' is not an enum");

            // Vrat všechny static field nastavené jako Public
            return (from field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                    where field.IsLiteral
                    select (T)field.GetValue(null)).ToArray();
        }

        // Vrati hodnotu atributu Description v dané Enum položce
        public static string EnumToString<T>(T value)
        {
            // The field is looked up by the name ToString() returns, so a combined flags value or
            // a number with no member finds no field and yields null.
            var attrib = AttributesUtils.GetDescriptionAttribute(value);
            if (attrib == null)
                return null;
            else
                return attrib.Name + (string.IsNullOrWhiteSpace(attrib.Description) ? string.Empty : ("(" + attrib.Description + ")"));
        }

        // Získej pole stringů s Tx Enum konstanty dané class T
        public static string[] EnumToStrings<T>()
        {
            // Projdi všechny hodnoty Enum
            return
                (
                 (from value in GetEnumValues<T>() select new { value, text = EnumToString(value) }).Where(a => a.text != null).Select(a => a.text)
                ).ToArray();
        }

        // Vrati Enum položku podle hodnoty atributu Description
        public static T StringToEnum<T>(string value)
        {
            // Získání pole všech hodnot
            var vals = GetEnumValues<T>();

            // Iterorování a vyhledání shodných hodnot s "value"
            foreach (var val in vals)
            {
                // Přes description atribut vyhledá shodu a vratí ji
                if (EnumToString(val) == value)
                    return val;
            }

            // Nenalezeno
            return default(T);
        }
        /// <summary>
        /// Parses the member name, not the description; throws on null, on an unknown name, or when
        /// T is not an enum.
        /// </summary>
        public static T EnumStrToEnum<T>(string value)
        {
            return ((T)System.Enum.Parse(typeof(T), value));
        }
    }
}
