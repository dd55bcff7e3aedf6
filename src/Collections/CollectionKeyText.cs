/*
 * Parses a line-based text format into a dictionary of key to text, then lets callers look texts
 * up by key or write them into WPF controls found by their Tag or Name. FromString fills the
 * dictionary and must run before the indexer or ToControl can return anything; later calls add to
 * the same dictionary and overwrite keys they repeat. Lines starting with '$' open an entry, '!'
 * lines close it, and plain and '|' lines extend it. An optional caller-chosen prefix hands whole
 * lines to a delegate, which returns a KeyAndValue pair to store.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EvtaDor.Delegates;

namespace EvtaDor.Collections
{
    // třída vytvářená zejména pro načítání textů programu ze souboru.
    public class CollectionKeyText
    {
        /// <summary>
        /// Holds every parsed entry; a key seen again, in the same or a later FromString call,
        /// replaces the earlier text.
        /// </summary>
        Dictionary<string, string> keyToText = new Dictionary<string, string>();

        // !
        // !Program                  Form caption
        // !5/2                      Program
        // !-STOP-
        const string LineStartComment = "!";

        // !Speed                    Input description
        // $Code Speed               @
        // $Mark Speed               Fast|Normal|Slow
        // $Mark_Xn Value            12 units /mm/min
        const string LineStartKeyValue = "$";

        // |          This table defines 12 used marks, where the default '>' mark equals
        // |          'Fastline' on the output machine. All other marks can be changed during
        // |          operation. This is the defined value for Fastline on the third HMI panel

        /// <summary>
        /// Zpracuje klíče a texty resp. komentáře
        /// </summary>
        /// <param name="textIn"></param>
        /// <param name="lineStartExtra">text v řádku, který je uvozen a zpracuje se v extra metodě extaLine (např "!!" )</param>
        /// <param name="extraLine">extra metoda pro zpracování extra řádku</param>
        public bool FromString(string textIn, string lineStartExtra = null, DelegatesUniversal.DelegateUniversalGenerToGener<KeyAndValue<string, string>, string> extraLine = null)
        {
            // Null or empty input leaves the dictionary untouched and reports false; any other
            // input returns true even when some lines failed.
            if (string.IsNullOrEmpty(textIn))
            {
                return false;
            }

            // Splitting on '\n' alone leaves a trailing '\r' on lines from CRLF text, which each
            // append below trims off.
            string[] lines = textIn.Split('\n');
            int iLine = 0;
            int iSpace = 0;
            // The entry currently being collected; empty means none is open.
            string key = string.Empty;
            var text = new System.Text.StringBuilder();

            foreach (string line in lines)
            {
                iLine++;
                if (!string.IsNullOrWhiteSpace(lineStartExtra))
                {
                    // The extra prefix is tested before the comment and key checks, so a prefix
                    // such as "!!" that also starts with "!" still reaches the delegate; without a
                    // delegate the line falls through to normal handling.
                    if (line.StartsWith(lineStartExtra))
                    {
                        if (extraLine != null)
                        {
                            // Like a comment line, it closes the open entry and stores its text.
                            if (key != string.Empty)
                            {
                                keyToText[key] = text.ToString();
                            }
                            var pair = extraLine(line);
                            // A null result stores nothing, but the line is still consumed.
                            if (pair != null)
                            {
                                keyToText[pair.Key] = pair.Value;
                            }
                            key = string.Empty;
                            text.Clear();
                            continue;
                        }
                    }
                }

                // A comment or a new key line closes the open entry and stores its collected text;
                // text collected with no entry open is dropped.
                if (line.StartsWith(LineStartComment) || line.StartsWith(LineStartKeyValue))
                {
                    if (key != string.Empty)
                    {
                        keyToText[key] = text.ToString();
                        key = string.Empty;
                    }
                    text.Clear();
                }

                if (!line.StartsWith(LineStartComment))
                {
                    try
                    {
                        if (line.StartsWith(LineStartKeyValue))
                        {
                            // The key runs from after '$' to the first space, and the rest starts
                            // the text: "$Title Hello" gives key "Title" and text "Hello". A key
                            // line with no space makes IndexOf return -1, Substring throws, and
                            // the catch reports the row and skips the line.
                            iSpace = line.IndexOf(' ');
                            key = line.Substring(1, iSpace - 1);
                            text.Append(line.Substring(iSpace + 1, line.Length - (iSpace + 1)).TrimEnd('\r'));
                        }
                        else if (!line.StartsWith("|"))
                        {
                            // A plain line is joined with no separator, so "Hello" then "World"
                            // gives "HelloWorld".
                            text.Append(line.TrimEnd('\r'));
                        }
                        else
                        {
                            // A '|' line starts a new line in the text, so "Hello" then "|World"
                            // gives "Hello\nWorld".
                            text.Append("\n").Append(line.Substring(1).TrimEnd('\r'));
                        }
                    }
                    catch
                    {
                        // The row number is 1-based and counts every line, comments included.
                        MessageBox.Show("Row: " + iLine + "\n\n" + line, "!!! Error in input text file !!!", MessageBoxButton.OK);
                    }
                }
            }

            // The last entry has no following key or comment line to close it, so it is stored
            // here.
            if (key != string.Empty)
            {
                keyToText[key] = text.ToString();
                key = string.Empty;
                text.Clear();
            }

            return true;
        }

        /// <summary>
        /// Vrací text na daném klíči
        /// </summary>
        public string this[string key]
        {
            get
            {
                try
                {
                    // A missing key throws KeyNotFoundException and a null key
                    // ArgumentNullException; both end in the catch and give null.
                    return keyToText[key];
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Vezme prvek a podle jeho Tag nebo Name zjistí text a zapíše jej do prvku
        /// </summary>
        /// <param name="control"></param>
        public bool ToControl(FrameworkElement control, string identPrefix)
        {
            // Looks the text up first as identPrefix plus Tag and, if that gives nothing, as
            // identPrefix plus Name; a null prefix concatenates as empty.
            string text = null;
            try
            {
                if (string.IsNullOrWhiteSpace(identPrefix))
                {
                    // A Tag that is not a string makes the cast throw, which counts as not found.
                    text = this[identPrefix + (string)(control.Tag)];
                }
                else
                {
                    text = this[identPrefix + (string)(control.Tag)];
                }
            }
            catch
            {
                text = null;
            }
            if (string.IsNullOrWhiteSpace(text))
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(identPrefix))
                    {
                        text = this[identPrefix + control.Name];
                    }
                    else
                    {
                        text = this[identPrefix + control.Name];
                    }
                }
                catch
                {
                    text = null;
                }
            }
            // TabItem and GroupBox derive from ContentControl, so they are tested first to set
            // Header rather than Content. If no text was found, null is still written and true
            // returned; other element types return false and stay unchanged.
            if (control is TabItem) { ((TabItem)control).Header = text; return true; }
            else if (control is GroupBox) { ((GroupBox)control).Header = text; return true; }
            else if (control is ContentControl) { ((ContentControl)control).Content = text; return true; }
            else if (control is TextBlock) { ((TextBlock)control).Text = text; return true; }
            return false;
        }
    }

    /// <summary>
    /// Obecná třída pro vložení klíče a hodnoty do seznamu
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="U"></typeparam>
    public class KeyAndValue<T, U>
    {
        public T Key;
        public U Value;
    }
}
