/*
 * Maps display texts to values of type T for Windows Forms combo boxes: a list of text/value pairs
 * fills the boxes, turns a chosen text back into its value and turns a value into its text.
 * StringToT holds plain pairs, while StringToTWithGroups gives each pair group flags so that a box
 * can be filled with only some of them, plus a current text whose value ActualT resolves. Lookups
 * scan the list in order and take the first match, so duplicate texts or values resolve to the
 * earliest pair.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvtaDor.Collections
{
    /// <summary>
    /// Třída pro převod mezi string a něčim
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class StringToT<T>
    {
        List<OneValue> items = new List<OneValue>();

        public StringToT()
        { }

        public StringToT(object[,] neco)
        {
            // Reads a two-column array row by row; Length counts all cells, so halving it gives
            // the rows, e.g. {{"Fast",1},{"Slow",2}} has Length 4 and two rows. A cell of the
            // wrong type makes the cast throw.
            for (var i = 0; i < neco.Length / 2; i++)
            {
                items.Add(new OneValue((string)neco[i, 0], (T)neco[i, 1]));
            }
        }

        public StringToT(StringToT<T>.OneValue[] oneItems)
        {
            SetItems(oneItems);
        }

        public void SetItems(StringToT<T>.OneValue[] oneItems)
        {
            // Replaces the whole list, so earlier pairs are dropped.
            items.Clear();
            items.AddRange(oneItems);
        }

        /// <summary>
        /// Vyplní prvek comboBox
        /// </summary>
        /// <param name="comboBox"></param>
        public void ToComboBox(ComboBox comboBox)
        {
            // Appends without clearing, so calling twice lists each text twice.
            foreach (OneValue item in items)
            {
                comboBox.Items.Add(item.str);
            }
        }

        public void ToComboBox(ComboBox comboBox, T t)
        {
            comboBox.Text = string.Empty;
            foreach (OneValue item in items)
            {
                comboBox.Items.Add(item.str);
                // Text is set only by the first pair whose value equals t; with no match the box
                // is left blank.
                if (item.t.Equals(t) && comboBox.Text == string.Empty)
                {
                    comboBox.Text = item.str;
                }
            }
        }

        public void ToComboBox(DataGridViewComboBoxColumn comboBox)
        {
            foreach (OneValue item in items)
            {
                comboBox.Items.Add(item.str);
            }
        }

        public T GetTByString(string str)
        {
            foreach (StringToT<T>.OneValue item in items)
            {
                if (str == item.str)
                {
                    return item.t;
                }
            }
            // An unknown text gives default(T), which for a value type looks the same as a real
            // value equal to it.
            return default(T);
        }

        public string GetStringByT(T t)
        {
            foreach (StringToT<T>.OneValue item in items)
            {
                // Values are compared by their ToString text, not by Equals, so two values that
                // print the same match; no match gives an empty string.
                if (t.ToString() == item.t.ToString())
                {
                    return item.str;
                }
            }
            return string.Empty;
        }

        public string[] GetAllStrings()
        {
            var pom = new List<string>();
            foreach (var item in items)
            {
                pom.Add(item.str);
            }
            return pom.ToArray();
        }




        public class OneValue
        {
            public T t;
            public string str = string.Empty;

            public OneValue(string str, T t)
            {
                this.str = str;
                this.t = t;
            }
        }
    }

    /// <summary>
    /// ZStřída pro převod mezi string a něčim
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class StringToTWithGroups<T>
    {
        List<OneValue> items = new List<OneValue>();
        string actual = string.Empty;

        public StringToTWithGroups()
        { }

        public StringToTWithGroups(object[,] neco)
        {
            // Same row reading as the two-column form, but with three cells per row: text, value,
            // group.
            for (var i = 0; i < neco.Length / 3; i++)
            {
                items.Add(new OneValue((string)neco[i, 0], (T)neco[i, 1], (EnumGroups)neco[i, 2]));
            }
        }

        public void SetItems(StringToTWithGroups<T>.OneValue[] oneItems)
        {
            items.Clear();
            items.AddRange(oneItems);
        }

        /// <summary>
        /// Aktuální sřetězec
        /// </summary>
        public string ActualString
        {
            get { return actual; }
            set { actual = value; }
        }

        /// <summary>
        /// Aktuálně t pokud to jde nalézt
        /// </summary>
        public T ActualT
        {
            get
            {
                foreach (OneValue item in items)
                {
                    // Resolves ActualString by the same first-match rule as GetTByString.
                    if (item.str == actual)
                    {
                        return item.t;
                    }
                }
                return default(T);
            }
        }



        /// <summary>
        /// Vyplní prvek comboBox
        /// </summary>
        /// <param name="comboBox"></param>
        public void ToComboBox(ComboBox comboBox)
        {
            foreach (OneValue item in items)
            {
                comboBox.Items.Add(item.str);
            }
            // Selects the first item when there is one; this overload does not clear earlier
            // items.
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }
        }

        public void ToComboBox(ComboBox comboBox, EnumGroups groups)
        {
            // Clears first so that the box shows only the filtered set.
            comboBox.Items.Clear();
            foreach (OneValue item in items)
            {
                // An item is listed when its flags share at least one bit with the filter, so a
                // filter of zero lists nothing.
                if ((item.groups & groups) != 0)
                {
                    comboBox.Items.Add(item.str);
                }
            }
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }
        }

        public T GetTByString(string str)
        {
            foreach (OneValue item in items)
            {
                if (str == item.str)
                {
                    return item.t;
                }
            }
            return default(T);
        }

        public string GetStringByT(T t)
        {
            foreach (OneValue item in items)
            {
                if (t.ToString() == item.t.ToString())
                {
                    return item.str;
                }
            }
            return string.Empty;
        }

        public class OneValue
        {
            public T t;
            public string str = string.Empty;
            /// <summary>
            /// Pairs created without a group belong to All.
            /// </summary>
            public EnumGroups groups = EnumGroups.All;

            public OneValue(string str, T t)
            {
                this.str = str;
                this.t = t;
                groups = EnumGroups.All;
            }

            public OneValue(string str, T t, EnumGroups groups)
            {
                this.str = str;
                this.t = t;
                this.groups = groups;
            }
        }
    }
}
