using System;
using System.Runtime.Serialization;

namespace EvtaDor.Sockets
{
    /// <summary>
    /// Object mode reads only the application's own types from the network; the framework's (mscorlib or GAC) are refused.
    /// </summary>
    class SocketObjectBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || type.Assembly == typeof(object).Assembly || type.Assembly.GlobalAssemblyCache)
                throw new SerializationException("Type not allowed: " + typeName);
            return type;
        }
    }
}
