using System;
using System.Text;
using EvtaDor.Delegates;
using System.Windows;

namespace EvtaDor
{
    namespace Collections
    {
        public class LanguagesTexts
        {
            public enum EnumGetTextPrms
            {
                NNN,
                Null,
                KeyInBrackes,
                Original
            }

            public static CollectionLanguagesTexts texts = new CollectionLanguagesTexts();
        }

        public class CollectionLanguagesTexts
        {
             System.Collections.Generic.Dictionary<String,CollectionKeyText> identToKeysTexts= new System.Collections.Generic.Dictionary<string,CollectionKeyText>();
            /// <summary>
            /// Naplni texty pro dany identifikator a cestu. 
            /// </summary>
            /// <param name="fileContent">Soubor s texty. Format .ini, isntalacni parametry ...</param>
            /// <param name="lineStartExtra">Text na radku, ktery se rozpozna jako extra radek</param>
            /// <returns>False - data pro tu kulturu byla naplnena drive</returns>
            public Boolean Add(string ident, String fileContent, String lineStartExtra=null, EvtaDor.Delegates.DelegatesUniversal.DelegateUniversalGenerToGener<KeyAndValue<String, String>, String> lineExtraProcess = null)
            {
                // An ident can be loaded only once; a second Add for it returns false and keeps
                // the old texts.
                if (identToKeysTexts.ContainsKey(ident)) return false;


                identToKeysTexts[ident] = new CollectionKeyText();
                return identToKeysTexts[ident].FromString(fileContent, lineStartExtra, lineExtraProcess);
            }

            /// <summary>
            /// Ziskej text za posledniho zvoleneho jazyka podle identu
            /// </summary>
            /// <param name="ident"></param>
            /// <param name="key"></param>
            /// <returns></returns>
            public String GetTextByIdentAndKey(string ident, string key)
            {
                try
                {
                    // Any failure, including an unknown ident, unknown key or null ident, is
                    // returned as null.
                    return identToKeysTexts[ident][key];
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// Najdi texty v texts a zpracuj je do dat v control. Kazdy radek je "nazevControlu:text"
            /// </summary>
            /// <param name="control"></param>
            /// <param name="prefix">Prefix, napr. "ControlCaption:HEADER-Temperature" - dojde k vyhledani v textech jen ty s daym prefixem (texts["TXTCaption"][1] = "HEADER-Temperature") </param>
            public Boolean ToControl(FrameworkElement control,string ident, string prefix = null)
            {
                try
                {
                   return identToKeysTexts[ident].ToControl(control, prefix);
                }
                catch
                {
                    return false;
                }
            }

            public string GetText(string textKey, string textIdent = null, string textPrefix = null, string defaultStr = null, EvtaDor.Collections.LanguagesTexts.EnumGetTextPrms getText = EvtaDor.Collections.LanguagesTexts.EnumGetTextPrms.NNN)
            {
                String text;

                // With a prefix the key looked up is "prefix-key".
                if (String.IsNullOrWhiteSpace(textPrefix))
                    text = LanguagesTexts.texts.GetTextByIdentAndKey(textIdent, textKey);
                else
                    text = LanguagesTexts.texts.GetTextByIdentAndKey(textIdent, textPrefix + "-" + textKey);

                // A found text wins over defaultStr even when it is empty.
                if (text != null) return text;

                if (!String.IsNullOrWhiteSpace(defaultStr)) return defaultStr;

                if (getText == EvtaDor.Collections.LanguagesTexts.EnumGetTextPrms.Original) return textKey;

                if (getText == EvtaDor.Collections.LanguagesTexts.EnumGetTextPrms.KeyInBrackes)
                    return "[" + (String.IsNullOrWhiteSpace(textPrefix) ? "" : "(" + textPrefix + ")") + textKey + "]";

                // With Null no fallback applies and null is returned.
                if (getText == LanguagesTexts.EnumGetTextPrms.NNN) return "---";

                return text;
            }

            /// <summary>
            /// Dopln do textu prms, nahradi vyskyt dle poradi {1},{2}...
            /// </summary>
            /// <param name="textKey"></param>
            /// <param name="textIdent"></param>
            /// <param name="textPrefix"></param>
            /// <param name="defaultStr"></param>
            /// <param name="getText"></param>
            /// <param name="prms"></param>
            /// <returns></returns>
            public string GetText(string textKey, string textIdent = null, string textPrefix = null, string defaultStr = null, EvtaDor.Collections.LanguagesTexts.EnumGetTextPrms getText = EvtaDor.Collections.LanguagesTexts.EnumGetTextPrms.NNN, params string[] prms)
            {

                if (prms == null || prms.Length == 0)
                    return this.GetText(textKey, textIdent, textPrefix, defaultStr, getText);
                else
                {
                    // Placeholders are numbered from 1, so {1} takes prms[0]; a null text from the
                    // Null option gives an empty builder.
                    StringBuilder sb = new StringBuilder(this.GetText(textKey, textIdent, textPrefix, defaultStr, getText));
                    for (int i = 0; i < prms.Length; i++)
                    {
                        sb.Replace("{" + (i + 1).ToString() + "}", prms[i]);
                    }

                    return sb.ToString();
                }
            }
        }

    }
}
