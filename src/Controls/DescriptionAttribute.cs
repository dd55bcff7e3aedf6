using System;
using System.Linq;
using System.Reflection;

namespace EvtaDor.Controls
{
    /// <summary>
    /// Popis položky Enum: jméno a případný doplňující popis
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DescriptionAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class AttributesUtils
    {
        // Vrati atribut Description dané Enum položky, nebo null
        public static DescriptionAttribute GetDescriptionAttribute<T>(T value)
        {
            return value.GetType().GetRuntimeField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute)).SingleOrDefault() as DescriptionAttribute;
        }
    }
}
