/*
 * Turns enum types into WPF ComboBox contents and back. Enum02<T> wraps each value with
 * delegate-made text and either returns the array or assigns it as ItemsSource, then selects the
 * current value. EnumComboToFromBox instead adds one item per value that has a Description
 * attribute. Each read path casts to its own item type, so it only works on a box filled by the
 * matching fill path.
 */
using EvtaDor.Controls;
using EvtaDor.Delegates;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace EvtaDor.Enum
{
    /// <summary>
    /// Pairs an enum value with its display text; ToString returns the text, which is what the
    /// combo box shows.
    /// </summary>
    public class EnumComboBox<T>
    {
        public T t;
        public string text = string.Empty;
        public override string ToString()
        {
            return text;
        }
    }

    // Konvertor Enum na ComboBoxy
    public class Enum02<T>
    {
        // ---------- Manipulace se Class T prvky

        // Převod z Enum na ComboBox
        static public EnumComboBox<T>[] ToComboBox(string prefix, DelegatesUniversal.DelegateUniversalStringToString delegat)
        {
            // Zjisti, zda je typ T Enum
            var type = typeof(T);
            if (!type.IsEnum)
                throw new ArgumentException("Type '" + type.Name + "' is not an enum");

            var items = new List<EnumComboBox<T>>();
            // GetEnumValues yields public literal fields in declaration order; the delegate gets
            // prefix plus value name, so prefix "Grp" with First asks for "GrpFirst".
            foreach (T value in Enum01.GetEnumValues<T>())
            {
                items.Add(new EnumComboBox<T>()
                {
                    t = value,
                    text = delegat(prefix + value.ToString()),
                });
            }
            return items.ToArray();
        }

        // Nastavení položky v universálním ComboBoxu
        public static void SelectComboBox(ComboBox comboBox, T t)
        {
            // Expects ItemsSource to hold an EnumComboBox<T>[] as set by ToComboBox; matching uses
            // Equals on the stored values.
            var items = (EnumComboBox<T>[])comboBox.ItemsSource;
            for (int index = 0; index < items.Length; index++)
            {
                if (items[index].t.Equals(t))
                {
                    comboBox.SelectedIndex = index;
                    return;
                }
            }
            // No match falls back to the first item; an empty box keeps its selection.
            if (comboBox.Items.Count > 0)
                comboBox.SelectedIndex = 0;
        }

        // Universální převod
        public static void ToComboBox(ComboBox comboBox, T t, DelegatesUniversal.DelegateUniversalStringToString delegat, bool sort = false)
        {
            // Načtení nového obsahu CheckboxBoxu
            var list = new List<EnumComboBox<T>>();

            // Nová data
            foreach (T d in System.Enum.GetValues(typeof(T)))
            {
                // Names beginning with an underscore are left out of the list.
                if (!d.ToString().StartsWith("_"))
                {
                    // Jednoduchy převod
                    string str = delegat == null ? d.ToString() : delegat(comboBox.Name + d);
                    // With a delegate the key is the box Name plus the value name, e.g. "cbGroup"
                    // and Second give "cbGroupSecond"; without one the bare name is shown.
                    list.Add(new EnumComboBox<T>() { t = d, text = str, });
                }
            }
            var arr = list.ToArray();

            // Setridit ? 
            if (sort)
            {
                // Sorts by display text with string.CompareTo, which compares culture-sensitively.
                Array.Sort(arr, (x, y) => x.text.CompareTo(y.text));
            }

            // Uložení zpátky do ComboBoxu
            comboBox.ItemsSource = arr;

            // SetValueActual
            Enum02<T>.SelectComboBox(comboBox, t);
        }

        // Vrátí ComboBoxu
        public static T FromComboBox(ComboBox comboBox)
        {
            try
            {
                // With nothing selected or an item of another type, the catch returns default(T),
                // the zero value.
                return ((EnumComboBox<T>)comboBox.SelectedItem).t;
            }
            catch
            {
                return default(T);
            }
        }
    }

    // --------------

    public class EnumComboToFromBox
    {
        public class DataItem<T>
        {
            public T value;
            public DescriptionAttribute da;
            public override string ToString()
            {
                // Appends " (Description)" only when the description is not blank, so Name
                // "Error(Server)" alone shows "Error(Server)".
                return (da != null ? da.Name : "---") + ((!String.IsNullOrWhiteSpace(da.Description)) ? " (" + da.Description + ")" : "");
            }
        }

        /// <summary>
        /// Values without a Description attribute, such as EnumValidationState.None, are skipped;
        /// the current value is shown by setting Text, not SelectedIndex.
        /// </summary>
        public static void To<T>(ComboBox comboBox, T valueActual)
        {
            // Přidání do ComboBox
            comboBox.Items.Clear();
            foreach (T e in Enum01.GetEnumValues<T>())
            {
                var ite = new DataItem<T>();

                // Získej popis k Enum
                ite.da = AttributesUtils.GetDescriptionAttribute(e);

                // POkud existuje popis, pak dej do Comboboxu
                // -- a tam se vypíše podle toString() --
                if (ite.da != null)
                {
                    ite.value = e;
                    comboBox.Items.Add(ite);

                    // Nastav aktuální hodnotu
                    if (valueActual.Equals(e))
                    {
                        comboBox.Text = ite.ToString();
                    }
                }
            }
        }

        public static T From<T>(ComboBox comboBox)
        {
            // A null selection returns default(T); an item that is not DataItem<T> fails the cast.
            var selected = (DataItem<T>)comboBox.SelectedItem;
            if (selected != null)
                return selected.value;
            else
                return default(T);
        }
    }
}
