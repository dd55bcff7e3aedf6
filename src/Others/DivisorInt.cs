/*
 * Counts down so that IsReady reports true once for every number reads.
 */
using System.Windows.Controls;
using System.Windows;

using System.Windows.Threading;
using EvtaDor.DirsAndFiles;
using EvtaDor.IsolatedStorage;
using System.Xml.Serialization;
using System.Windows.Media.Animation;

namespace EvtaDor.Others
{
    public class DivisorInt
    {
        public int number;
        private int numberTemp = 0;

        /// <summary>
        /// Each read decrements the counter. The first read is true because numberTemp starts at 0,
        /// so number 3 gives true, false, false, true.
        /// </summary>
        public bool IsReady { get { if (--numberTemp <= 0) { numberTemp = number; return true; } return false; } }
    }

}
