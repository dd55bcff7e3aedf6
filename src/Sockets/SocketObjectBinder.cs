using System;
using System.Runtime.Serialization;

namespace EvtaDor.Sockets
{
    /// <summary>
    /// Object mode reads from the network only the application's own types and, of the framework's (mscorlib or GAC),
    /// plain values (primitives, enums, strings, decimals, dates, times, guids), arrays of them and mscorlib's generic collections.
    /// </summary>
    class SocketObjectBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            Type element = type;
            while (element != null && element.IsArray)
                element = element.GetElementType();
            if (element == null || (element.Assembly == typeof(object).Assembly || element.Assembly.GlobalAssemblyCache)
                && !(element.IsPrimitive || element.IsEnum || element == typeof(string) || element == typeof(decimal) || element == typeof(DateTime) || element == typeof(TimeSpan) || element == typeof(Guid)
                    || element.Assembly == typeof(object).Assembly && element.Namespace == "System.Collections.Generic"))
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }
    }
}
