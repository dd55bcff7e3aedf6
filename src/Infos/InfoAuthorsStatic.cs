/*
 * Keeps a static list of author records and, on request, turns each record into an InfoItems
 * display list. Each list carries the author's header and five underscore-prefixed entries, so a
 * viewer shows only the values. InfoItemss builds a fresh list on each read and refreshes every
 * author's items along the way.
 */
using System.Collections.Generic;
using EvtaDor.Security;

namespace EvtaDor.Infos
{      
    /// <summary>
    /// Informace o autorech
    /// </summary>
    public class InfoAuthorsStatic
    {
        static List<InfoAuthor> infos;
        static InfoAuthorsStatic()
        {
            infos = new List<InfoAuthor>();
        }

        public static List<InfoAuthor> Infos { get { return infos;}}        
        /// <summary>
        /// Returns a new List on every read, so adding to it does not change the authors, but the
        /// InfoItems objects inside are the ones each author keeps.
        /// </summary>
        public static List<IInfoItems> InfoItemss 
        { 
            get 
            {
                List<IInfoItems> items = new List<IInfoItems>();

                foreach (var item in infos)
                {
                    items.Add(item.Items);
                }

                return items; 
            } 
        }        
    }

    public class InfoAuthor
    {
        private InfoItems<string, string> items;
        public string Header { get; set; }
        public string Info { get; set; }
        public string Name { get; set; }
        public string Contact { get; set; }
        public string Address { get; set; }
        public string Note { get; set; }

        public IInfoItems Items
        {
            get
            {                
                Refresh();
                return items;
            }
        }
        private void Refresh()
        {
            if (items == null)
            {
                items = new InfoItems<string, string>();

                items.ShowType = InfoItemsConst.EnumShowType.Colon | InfoItemsConst.EnumShowType.Center | InfoItemsConst.EnumShowType.Lines;
            }

            items.Items.Clear();

            items.Header = this.Header;

            // _ tím se schovívají default-items atd.
            items.Items.Add("_Info", this.Info);
            items.Items.Add("_Name", this.Name);
            items.Items.Add("_Contact", this.Contact);
            items.Items.Add("_Address", this.Address);
            items.Items.Add("_Note", this.Note);
        }
    }

}
