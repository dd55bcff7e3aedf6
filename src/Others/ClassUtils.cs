/*
 * Holds two plain data classes, a name and value pair and a dated value, plus a lookup that picks
 * an entry of a given type from a mixed list.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Runtime.CompilerServices;






using System.Xml.Serialization;

using System.Windows.Controls;

namespace EvtaDor.Others
{
    public class NameValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class DateTimeToValue<T>
    {
        public DateTime Date { get; set; }
        public T Value { get; set; }
    }

    public class ClassUtils01
    {

        /// <summary>
        /// Returns the item-th entry of type T, counting from 0, or default(T) when there are
        /// fewer. For ["a", 5, "b"] with T string and item 1, it returns "b".
        /// </summary>
        public static T GetClassFromList<T>(List<object> list, int item = 0)
        {
            foreach (var entry in list)
            {
                if (entry is T)
                {
                    item--;
                    if (item < 0)
                    {
                        return (T)entry;
                    }
                }
            }
            return default(T);
        }

    }
}
