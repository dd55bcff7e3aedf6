using EvtaDor.Controls;

namespace EvtaDor.Security
{
    // Stav aktualni transakce
    public enum EnumValidationState
    {
        /// <summary>
        /// Zero means no result yet; DataOK marks success.
        /// </summary>
        None                    = 0x0000,            // Nothing. Unknown. Empty !!! Nenačetl se ani požadavek pro SOAP

        /// <summary>
        /// The values count up from 1 and are not flags, so they must not be combined.
        /// </summary>
        [Description(Name = "Error(Internet1)")]
        ErrValWWW               = 0x0001,           // Be chyby odeslano na server (Web non existence, Server non existence)

        [Description(Name = "Error(Internet2)")]
        ErrValWeb               = 0x0002,           // The connection to the server is complicated

        [Description(Name = "Error(Server)")]
        ErrValSer               = 0x0003,           // Server does not reply. Invalid data in comming packet
        [Description(Name = "Error(Data)")]
        ErrValContent           = 0x0004,           // Invalid data fields in comming packet
        [Description(Name = "Error(Others)")]
        ErrValOther             = 0x0005,           // Other errors

        [Description(Name = "Server(Heslo)")]
        ErrSrvInPsw             = 0x0006,           // 1. Password
        [Description(Name = "Server(Akce)")]
        ErrSrvAction            = 0x0007,           // 2. Fail in validation action
        [Description(Name = "Server(InPodpis)")]
        ErrSrvXmlInSign         = 0x0008,           // 3. SignIn
        [Description(Name = "Server(InObsah)")]
        ErrSrvXmlInContent      = 0x0009,           // 4. Fail in SignOut
        [Description(Name = "Server(InStatus)")]
        ErrSrvXmlInState        = 0x000a,           // 5. Result
        [Description(Name = "Server(InAplikaceTyp)")]
        ErrSrvXmlInAppType      = 0x000b,           // 6. Typ aplikace
        [Description(Name = "Server(InAplikaceVer)")]
        ErrSrvXmlInAppVer       = 0x000c,           // 6. version aplikace
        [Description(Name = "Server(JinaChyba)")]
        ErrSrvOther             = 0x000d,           // 6. Other error

        [Description(Name = "Server(OutPodpis)")]
        ErrSrvXmlOutSign        = 0x000e,           //  7. SignIn
        [Description(Name = "Server(OutObsah)")]
        ErrSrvXmlOutContent     = 0x000f,           //  8. Result
        [Description(Name = "Server(OutStatus)")]
        ErrSrvXmlOutData        = 0x0010,           //  9. Fail in SignOut
        /// <summary>
        /// DataOK has no Description, so EnumToString returns null for it and it is left out of
        /// description lists.
        /// </summary>
        DataOK                  = 0x0011            // 10. Data is OK and process successfully
    }//enum
}
