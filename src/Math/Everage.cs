/*
 * Keeps a sliding window of the most recent values and returns their plain or linearly weighted
 * mean, or passes values straight through when the type is None. Values enter through NextValue,
 * which also returns the new mean, or through the Value setter; the Value getter reads the current
 * mean without adding anything. Every access to the window locks the instance, and changing Items
 * empties the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaDor.Math
{
    public class Everage
    {
        public enum EnumEverageType
        {
            None, Simple, Weighted
        }

        private EnumEverageType type;
        private int items;
        /// <summary>
        /// Fixed value for the None type, set through Value. NaN means not set, and the getter then
        /// falls back to ValueDefault.
        /// </summary>
        private double valueNone = double.NaN;

        public EnumEverageType Type
        {
            get { return type; }
            set { type = value; }
        }

        public double ValueDefault
        { get; set; }

        List<double> values = new List<double>();

        public Everage(EnumEverageType everageType)
            : this(everageType, 10)
        { }

        public Everage(EnumEverageType everageType, int items)
        {
            lock (this)
            {
                this.type = everageType;
                this.Items = items;
            }
        }

        /// <summary>
        /// Window length. Setting it discards all stored values, so the mean restarts from the next
        /// value that arrives.
        /// </summary>
        public int Items
        {
            get
            {
                lock (this)
                {
                    return items;
                }
            }
            set
            {
                lock (this)
                {
                    items = value;
                    values.Clear();
                }
            }
        }

        public double NextValue(double newValue)
        {
            // None bypasses the window entirely and returns the input unchanged.
            if (type == EnumEverageType.None)
            {
                return newValue;
            }

            lock (this)
            {
                // Trimming to Items - 1 entries before the add keeps the window at most Items
                // long. The trim runs even for NaN, so with Items 3 and window [1, 2, 3],
                // NextValue(NaN) drops 1 and returns 2.5.
                while (values.Count >= items)
                {
                    values.RemoveAt(0);
                }
                if (!Double.IsNaN(newValue))
                {
                    values.Add(newValue);
                }

                switch (type)
                {
                    case EnumEverageType.Simple:
                        {
                            // An empty window returns 0 here, whereas the Value getter returns
                            // ValueDefault.
                            if (values.Count == 0) return 0;
                            return values.Average();
                        }
                    case EnumEverageType.Weighted:
                        {
                            if (values.Count == 0) return 0;
                            // Weights run 1, 2, 3 and so on from oldest to newest: the window [2,
                            // 4, 6] gives (2 + 8 + 18) / 6 ≈ 4.67.
                            double hodnota = 0, divider = 0, weight = 1;

                            foreach (double d in values)
                            {
                                hodnota += d * weight;
                                divider += weight;
                                weight++;
                            }
                            return hodnota / divider;
                        }

                }
                return 0;
            }
        }

        /// <summary>
        /// POZOR !!! set pri type == EnumAverageValueType.None nastavuje fixni prumernou hodnotu
        /// get pri type == EnumAverageValueType.None vraci fixni prumernou hodnotu !!!
        /// </summary>
        public double Value
        {
            get
            {
                lock (this)
                {
                    if (type == EnumEverageType.None)
                    {
                        return !Double.IsNaN(valueNone) ? valueNone : ValueDefault;
                    }
                    if (values.Count > 0)
                    {
                        return GetEverage();
                    }
                    return ValueDefault;
                }
            }
            set
            {
                lock (this)
                {
                    if (type == EnumEverageType.None)
                    {
                        valueNone = value;
                        return;
                    }
                    // Uses the same trimming as NextValue, but the setter does not filter out NaN.
                    while (values.Count >= items)
                    {
                        values.RemoveAt(0);
                    }
                    values.Add(value);
                }
            }
        }

        /// <summary>
        /// Called only from the Value getter, under its lock and with a non-empty window; uses the
        /// same weighting as NextValue.
        /// </summary>
        private double GetEverage()
        {
            switch (type)
            {
                case EnumEverageType.None:
                    {
                        return ValueDefault;
                    }
                case EnumEverageType.Simple:
                    {
                        return values.Average();
                    }
                case EnumEverageType.Weighted:
                    {
                        double hodnota = 0, divider = 0, weight = 1;

                        foreach (double d in values)
                        {
                            hodnota += d * weight;
                            divider += weight;
                            weight++;
                        }
                        return hodnota / divider;
                    }

            }
            return ValueDefault;
        }
    }
}
