using System;

namespace EvtaDor.Enum
{   
    /// <summary>
    /// Informace pro činnost s enumerátory
    /// </summary>
    public class Enum02
    {
        /// <summary>
        /// Parse
        /// Zparsuje jméno enumerátoru na tento enumerátor
        /// </summary>
        public static T Parse<T>(string enumStr)
        {
            return (T)System.Enum.Parse(typeof(T), enumStr);
        }
    }
}
