using System;

namespace EvtaDor.FileStorage
{
    // Parametry
    public enum EnumActionParams
    {
        /// <summary>
        /// Names of request parameters sent to the storage server; the order sets each underlying
        /// value.
        /// </summary>
        Password,                                       // Sifra
        Action,                                         // Akce
        Directory,                                      // Cesta
        FileName,                                       // Soubor
        Data,                                           // Data
        OtherParams,                                    // Ostatni parametry, pro soubor
    }

    // Akce
    public enum EnumServerAction
    {
        None,
        GetDateTime,                                    // Obsah složky + soubory, denní čas serveru 
        ListOfFiles,                                    // Vypsat obsah složky
        FileCreate,                                     // Vytvořit složku
        FileDataStore,                                  // Soubor je třeba nahrát
        FileDataAppend,                                 // Soubor je třeba nahrát a dát za aktuální data
        FileDataLoad,                                   // Soubor je třeba načíst
        ListOfDirectories,                              // Vypis složek
        FileDelete,                                     // Vymazání souboru
        Request,                                        // Request data
    }

    // Stav 
    public enum EnumStatus
    {
        None = 0x00,
        OK = 0x01,                                      // Status je OK
        Failed = 0x02,                                  // Selhala nějaká operace na server
        Error = 0x04,                                   // Došlo k chybě (Například zadaná sifra neni spravna)
    }

    /// <summary>
    /// Bit flags passed with store calls to choose how the file is handled.
    /// </summary>
    public enum EnumOtherParams
    {
        None = 0x00,
        Default = 0x01,                                 // Pouzije se defaultní masky
        TimeFile = 0x02,                                // Specifikuje použau masku
        /// <summary>
        /// TimeItem and TimeFile use separate bits, so both can be set together.
        /// </summary>
        TimeItem = 0x04                                 // Přidá na zdroj za X záznamů
    }
}
