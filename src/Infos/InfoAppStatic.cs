/*
 * Keeps one process-wide InfoApp reachable through InfoAppStatic; it is created in the static
 * constructor and can be replaced through Info. InfoApp groups application descriptors into nested
 * sections: base, extension, description, activation and two validation blocks. Reading Items or
 * calling ValueChanged rebuilds one reused InfoItems list from the base fields. From merges
 * another InfoApp into this one, copying only non-blank strings and non-None activation flags, so
 * a partial source overrides only the fields it sets. AddTypeInfo is left out of XML serialization
 * and cleared by Reset.
 */
using System;
using EvtaDor.Security;
using System.Security.Cryptography;
using System.Windows;

namespace EvtaDor.Infos
{   
    /// <summary>
    /// Informace o Aplikaci a podobně
    /// </summary>
    public class InfoAppStatic
    {
        /// <summary>
        /// The public field and the Info property expose the same instance, so assigning either one
        /// changes what InfoItems reads next.
        /// </summary>
        public static InfoApp info;

        static InfoAppStatic()
        {            
            info = new InfoApp();
        }

        public static InfoApp Info { get { return info; } set { info = value; } }
        /// <summary>
        /// Each read goes through InfoApp.Items, which rebuilds the item list first.
        /// </summary>
        public static IInfoItems InfoItems { get { return info.Items; } }
    }

    public class InfoApp
    {
        /// <summary>
        /// Je nastaveno při zadání uživatele pro zobrazení v About nebo v Activation
        /// Pouze proto nestatické (rozdělení i na static pro danou věc)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string AddTypeInfo { get; set; } = string.Empty;

        /// <summary>
        /// Sections are created inline, so From and Refresh can dereference them directly as long
        /// as no caller assigns null to one.
        /// </summary>
        public InfoAppBase Base = new InfoAppBase();
        public InfoAppExt Ext = new InfoAppExt();
        public InfoAppDesc Desc = new InfoAppDesc();
        public InfoAppActivation AppActivation = new InfoAppActivation();
        public InfoAppValidation AppValidation = new InfoAppValidation();
        public InfoUserValidation UserValidation = new InfoUserValidation();

        private InfoItems<string, string> items;
        /// <summary>
        /// Creates the InfoItems instance only once and afterwards clears and refills it, so
        /// subscribers to its PropertyChanged stay attached across refreshes.
        /// </summary>
        private void Refresh()
        {
            if (items == null)
            {
                items = new InfoItems<string, string>();
                items.ShowType = InfoItemsConst.EnumShowType.Colon | InfoItemsConst.EnumShowType.Center | InfoItemsConst.EnumShowType.Lines;                
            }
            
            // The Clear is required because Dictionary.Add throws on a duplicate key, so a second
            // refresh without it would fail.
            items.Items.Clear();

            // tady vlastní položky
            items.Items.Add("Projekt", Base.ProjName);
            // A null base field is stored as a null value, which NextInfoItem later reports as
            // InValid.
            items.Items.Add("Plný název", Base.AppNameFull);
            items.Items.Add("Stručný název", Base.AppNameShort);
            items.Items.Add("Ident aplikace", Base.AppIdent);
            items.Items.Add("Verze", Base.ProgVer);
            items.Items.Add("OS System", Base.System);
            items.Items.Add("Jazyk", Base.Language);            
        }

        /// <summary>
        /// Clears only AddTypeInfo; every section keeps its values.
        /// </summary>
        public void Reset()
        {
            this.AddTypeInfo = string.Empty;            
        }
        /// <summary>
        /// Refresh runs first, so the notification fires only after the dictionary holds the
        /// current values.
        /// </summary>
        public void ValueChanged()
        {
            // Vždy když se provdí ostatní, tak se musí to zde načíst (refresh)
            Refresh();
            
            // teprva pak, protože to by mělo jít
            items.OnPropertyChanged();
        }

        /// <summary>
        /// Items - hodnoty pro prvek Info
        /// </summary>
        public IInfoItems Items
        {
            get
            {
                // Because the list is rebuilt on every read, it always mirrors Base at that
                // moment, at the cost of clearing and refilling each time.
                Refresh();
                return items;
            }
        }

        /// <summary>
        /// Merge rule: a null, empty or whitespace source string never overwrites. For example, a
        /// source ProjName of "  " leaves the current value, while "X" replaces it. Base, Ext, Desc
        /// and AppActivation are merged; AppValidation, UserValidation and AddTypeInfo are left
        /// untouched. infoApp and its sections must not be null.
        /// </summary>
        public void From(InfoApp infoApp)
        {
            if (!string.IsNullOrWhiteSpace(infoApp.Base.ProjName))
                Base.ProjName = infoApp.Base.ProjName;

            if (!string.IsNullOrWhiteSpace(infoApp.Base.AppNameFull))
                Base.AppNameFull = infoApp.Base.AppNameFull;

            if (!string.IsNullOrWhiteSpace(infoApp.Base.AppNameShort))
                Base.AppNameShort = infoApp.Base.AppNameShort;

            if (!string.IsNullOrWhiteSpace(infoApp.Base.AppIdent))
                Base.AppIdent = infoApp.Base.AppIdent;

            if (!string.IsNullOrWhiteSpace(infoApp.Base.ProgVer))
                Base.ProgVer = infoApp.Base.ProgVer;

            if (!string.IsNullOrWhiteSpace(infoApp.Base.System))
                Base.System = infoApp.Base.System;

            if (!string.IsNullOrWhiteSpace(infoApp.Base.Language))
                Base.Language = infoApp.Base.Language;

            // ext
            //......................................               
            if (!string.IsNullOrWhiteSpace(infoApp.Ext.ProgName))
                Ext.ProgName = infoApp.Ext.ProgName;

            if (!string.IsNullOrWhiteSpace(infoApp.Ext.TargetArea))
                Ext.TargetArea = infoApp.Ext.TargetArea;

            if (!string.IsNullOrWhiteSpace(infoApp.Ext.TargetLocation))
                Ext.TargetLocation = infoApp.Ext.TargetLocation;

            // desc
            //......................................               
            if (!string.IsNullOrWhiteSpace(infoApp.Desc.Full))
                Desc.Full = infoApp.Desc.Full;

            if (!string.IsNullOrWhiteSpace(infoApp.Desc.Short))
                Desc.Short = infoApp.Desc.Short;

            if (!string.IsNullOrWhiteSpace(infoApp.Desc.Info))
                Desc.Info = infoApp.Desc.Info;


            // activation
            //......................................               
            if (!string.IsNullOrWhiteSpace(infoApp.AppActivation.SignKey))
                AppActivation.SignKey = infoApp.AppActivation.SignKey;

            if (!string.IsNullOrWhiteSpace(infoApp.AppActivation.ServerAddress))
                AppActivation.ServerAddress = infoApp.AppActivation.ServerAddress;

            if (!string.IsNullOrWhiteSpace(infoApp.AppActivation.ServerPsw))
                AppActivation.ServerPsw = infoApp.AppActivation.ServerPsw;

            // None serves as the not-set marker, so From can never reset the flags back to None.
            if (infoApp.AppActivation.Flags != AppActConstants.EnumAppActFlags.None)
                AppActivation.Flags = infoApp.AppActivation.Flags;

        }

        
        /// <summary>
        /// InfoAppBase
        /// </summary>
        public class InfoAppBase
        {
            /// <summary>
            /// Kvůli uchování v settings
            /// </summary>            
            public string ProjName { get; set; }
            public string AppNameFull { get; set; }
            public string AppNameShort { get; set; }
            /// <summary>
            /// Its first character is compared with password position 2 in CheckUserParams, and the
            /// whole value feeds the checksum.
            /// </summary>
            public string AppIdent { get; set; }
            public string ProgVer { get; set; }
            /// <summary>
            /// System and AppIdent enter the checksum only for some password letters; see
            /// GetCheckSum.
            /// </summary>
            public string System { get; set; }
            public string Language { get; set; }
        }

        /// <summary>
        /// InfoAppExt
        /// </summary>
        public class InfoAppExt
        {
            public string ProgName { get; set; }
            /// <summary>
            /// TargetArea and TargetLocation hold '|'-separated choice lists that the activation
            /// control splits into combo box items.
            /// </summary>
            public string TargetArea { get; set; }
            public string TargetLocation { get; set; }
        }

        /// <summary>
        /// InfoDesc - o napsaných souborech o aplikaci
        /// </summary>
        public class InfoAppDesc
        {
            public string Full { get; set; }            
            public string Short { get; set; }
            public string Info { get; set; }    
        }

        /// <summary>
        /// InfoAppActivation
        /// </summary>
        public class InfoAppActivation
        {
            public string SignKey { get; set; }            
            public string ServerAddress { get; set; }
            public string ServerPsw { get; set; }
            public AppActConstants.EnumAppActFlags Flags { get; set; }
        }

        /// <summary>
        /// InfoAppValidation
        /// </summary>
        public class InfoAppValidation
        {
            public string SignKey { get; set; }
            public string ServerAddress { get; set; }
            public string ServerPsw { get; set; }
            public AppValidConstants.EnumAppValidFlags Flags { get; set; }
        }

        /// <summary>
        /// InfoUserValidation
        /// </summary>
        public class InfoUserValidation
        {
            public string SignKey { get; set; }
            public string ServerAddress { get; set; }
            public string ServerPsw { get; set; }
            public UserValidConstants.EnumUserValidFlags Flags { get; set; }
        }
    }
}
