/*
 * Holds a dictionary of display items plus a header and show-type flags, and hands the entries out
 * one at a time through a cursor so a viewer can walk them in the dictionary's enumeration order.
 * Keys that start with an underscore come back with an empty key, so only the value is shown.
 * OnPropertyChanged raises a change notification so that bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace EvtaDor.Infos
{   
    /// <summary>
    /// Užití pro zobrazení vlastních položek v rámci About
    /// </summary>
    public class InfoItems<T, U> : IInfoItems, INotifyPropertyChanged
    {        
        public string Header { get; set; }        
        public InfoItemsConst.EnumShowType ShowType { get; set; }

        
        /// <summary>
        /// Cursor shared across calls to NextInfoItem, so one instance supports one walk at a time.
        /// </summary>
        int index;
        public EnumItemState NextInfoItem(ref string key, ref string value, bool first)
        {
            // Passing first=true restarts at 0 and each later call advances by one, so a caller
            // loops until NoMore; with three items the calls return Valid, Valid, Valid, NoMore.
            if (first)
                index = 0;
            else
                index++;

            if (index >= items.Keys.Count)
                return EnumItemState.NoMore;

            // ElementAt enumerates from the start on every call, so walking n items takes on the
            // order of n squared steps.
            var item = items.ElementAt(index);

            // A null value makes ToString throw; that entry is reported as InValid, and the next
            // call simply moves on.
            try
            {
                key = item.Key.ToString();
                value = item.Value.ToString();
            }
            catch
            {
                return EnumItemState.InValid;
            }
                        
            // test zda je to jen header
            if (!string.IsNullOrWhiteSpace(key) && key.StartsWith("_"))
            {
                // An underscore-prefixed key marks a value-only line, so the key is blanked and
                // the viewer shows just the value.
                key = string.Empty;
            }

            return EnumItemState.Valid;
        }

        
        
        /// <summary>
        /// items
        /// </summary>
        Dictionary<T, U> items = new Dictionary<T, U>();
        public Dictionary<T, U> Items
        {
            get
            {
                return items;
            }            
        }
        
        /// <summary>
        /// Kvůli refresh datům
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Values"));
        }
    }
    
    public class InfoItemsConst
    {        
        /// <summary>
        /// Each value is a separate single bit, so options combine with |, as in Colon | Center |
        /// Lines.
        /// </summary>
        public enum EnumShowType
        {
            Lines = 2,
            Tablet = 4,
            Left = 256,
            Center = 512,
            Equivalent = 65536,
            Colon = 131072,
            NoKey = 16777216,
        }        
    }
}
