/*
 * Hands out the items of a list in random order without repeats: each cycle copies the source into
 * a working list and removes every picked item, refilling the list once it is empty. The last pick
 * carries over between cycles so that, with at least two different items, a new cycle never starts
 * with the item that ended the previous one. Assigning Source or calling Reload restarts the cycle, and
 * Clear, or an empty source, makes Next return default until a new source is set.
 */
using System.Collections.Generic;

namespace EvtaDor.Collections
{
    /// <summary>
    /// Třída pro uchování generické kolekce objektů s pomocí generované metody vrací objekt kolekce
    /// náhodným výběrem.
    /// Výběr je takový, že nevrátí objekt eště nevráceným náhodným výběrem a po vrácení všech prvků
    /// se opakuje opakovaný cyklus.
    /// Kromě toho při opakovaném cyklu nemůže být vybrán, jako první objekt z kolekce, stejný
    /// objekt jako v předchozím cyklu byl vybrán jako poslední, pokud je v kolekci
    /// alespoň dva objekty.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RandomCollection<T>
    {
        /// <summary>
        /// Kept by reference, not copied, so AddToSourceList and outside changes act on the
        /// caller's list.
        /// </summary>
        List<T> source; // zdrojová kolekce, ze které se nového objektu s pomocí náhodného výberu vytvoří
        List<T> actual = new List<T>(); // kolekce, která se postupně zmenšuje o náhodně vybrané objekty z ní
        T last;
        System.Random random = new System.Random();
        bool reload = true;

        public RandomCollection(bool reload = true)
        {
            this.reload = reload;
        }

        /// <summary>
        /// Zdrojová kolekce
        /// </summary>
        public List<T> Source
        {
            get { return source; }
            set { source = value; actual.Clear(); }
        }

        /// <summary>
        /// Zda je ještě možno z kolekci nějaký objekt dostat
        /// </summary>
        public bool HasNext
        {
            get
            {
                // False before the first Next and after the last item of a cycle, even though Next
                // would then start a new cycle.
                return actual.Count > 0;
            }
        }

        public T Next()
        {
            if (source == null || (source.Count == 0 && actual.Count == 0))
            {
                return default(T);
            }

            if (actual.Count == 0)
            {
                actual.AddRange(source);
            }
            T t = actual[random.Next(actual.Count)];
            // Example: source A,B,C with a cycle that picked C,A,B; the refill holds A,B,C and the
            // draw repeats until it is not B. When every item left equals the last pick (one item,
            // or the same value twice) the check is skipped, so that item repeats.
            while (t.Equals(last) && actual.Exists(x => !x.Equals(last)))
            {
                t = actual[random.Next(actual.Count)];
            }
            // Remove takes out the first element equal to t.
            actual.Remove(t);
            last = t;
            return t;
        }

        /// <summary>
        /// Načtení znovu zdrojové kolekce.
        /// </summary>
        public void Reload()
        {
            actual.Clear();
            actual.AddRange(source);
        }

        /// <summary>
        /// Zrušení obsahu kolekce
        /// </summary>
        public void Clear()
        {
            actual.Clear();
            source = null;
        }

        /// <summary>
        /// Zda je kolekce funkční - obsažena není null
        /// </summary>
        public bool IsReady
        {
            get { return source != null; }
        }

        /// <summary>
        /// Nemělo by se používat, případ přidání prvku ze zdrojové kolekce když je již kolekce "vyčerpaná"
        /// </summary>
        public void AddToSourceList(T t)
        {
            if (source == null)
            {
                source = new List<T>();
            }
            source.Add(t);
        }
    }
}
