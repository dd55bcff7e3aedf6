using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaDor
{
    namespace Collections
    {
        /// <summary>
        /// Collection, ktere se chova jako dataset. V aktualni polozce mam ukazatel na aktualni zaznam. 
        /// Je to hlavne pro iteraci do listview.
        /// </summary>
        public class CollectionBySequence<T>
        {
            List<T> source;
            public T Actual { get; set; }   /* ukazatel na itaru val */
            bool reload = true;
            int index = -1;

            /// <param name="reload">False = zastav se na konci</param>
            public CollectionBySequence(Boolean reload = true)
            {
                this.reload = reload;
            }

            /// <summary>
            /// Zdroj dat, je to liste
            /// </summary>
            public List<T> Source
            {
                get { return source; }
                set
                {
                    source = value;
                    // A new source restarts iteration; Actual keeps its old value until Next.
                    index = -1;
                }
            }

            /// <summary>
            /// Dalsi hodnota.
            /// </summary>
            /// <returns>False = dosazeno konce</returns>
            public bool Next()
            {
                if (index == -1)
                    index = 0;
                else
                    index++;

                // With reload the sequence wraps to the first item; an empty source then throws on
                // the indexer, and a null source throws on Count.
                if (index >= source.Count)
                {
                    if (reload)
                        index = 0;
                    else
                        return false;
                }

                Actual = source[index];

                return true;
            }

            /// <summary>
            /// Od zacatku...
            /// </summary>
            public void FromStart()
            {
                index = -1;
            }
        }
    }
}
