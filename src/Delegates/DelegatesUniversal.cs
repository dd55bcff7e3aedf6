using System;

namespace EvtaDor.Delegates
{
    /// <summary>
    /// Holds only delegate types; several have the same signature under different names.
    /// </summary>
    public class DelegatesUniversal
    {
        /// <summary>
        /// Delegate s jednim parametrem typu bool bez returnu. 
        /// </summary>
        /// <param name="value"></param>
        public delegate void DelegateUniversalVoidToBool(Boolean value);

        /// <summary>
        /// Delegate s jednim parametrem typu string a bez returnu. 
        /// </summary>
        /// <param name="data"></param>
        public delegate void DelegateUniversalStringToVoid(String data);

        /// <summary>
        /// Delegate s jednim parametrem typu string a objectem bez returnu. 
        /// </summary>
        /// <param name="data"></param>
        public delegate void DelegateUniversalStringObjectToVoid(String data, Object obj);

        public delegate void DelegateUniversalObjectToVoid(Object data);

        public delegate void DelegateUniversalObjectObjectToVoid(Object dataFirst,Object dataSecond);

        public delegate void DelegateUniversalStringsToVoid(String[] data);

        /// <summary>
        /// Delegate s parametry String, bool a returnem typu String. 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="flag"></param>
        public delegate String DelegateUniversalStringBoolToString(String data, Boolean flag);

        /// <summary>
        /// Delegate s jednim parametrem typu String a returnem typu String. 
        /// </summary>
        /// <param name="data"></param>
        public delegate String DelegateUniversalStringToString(String data);

        /// <summary>
        /// Delegate s parametrem typu String. 
        /// </summary>
        /// <param name="data"></param>
        public delegate void DelegateUniversalStringParam(String data);

        /// <summary>
        /// Delegate s parametrem typu Byte[]. 
        /// </summary>
        /// <param name="data"></param>
        public delegate void DelegateUniversalBytesParam(Byte[] data);

        public delegate void DelegateUniversalBytesToVoid(Byte[] data);

        /// <summary>
        /// Delegate bez parametru a bez returnu.
        /// </summary>
        public delegate void DelegateUniversalVoidToVoid();


        public delegate void DelegateUniversalWithNoParams();

        public delegate void DelegateUniversalGenerToVoid<T>(T t);

        /// <summary>
        /// Typovany parametr - jen na classy typu new()
        /// </summary>
        public delegate void DelegateUniversalTypeParam<T>(T t) where T : class, new();

        public delegate T DelegateUniversalGenerToGener<T, U>(U u);


    }
}
