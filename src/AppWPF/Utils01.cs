/*
 * Loads a bitmap from path parts joined with Path.Combine; the resulting URI may be relative or
 * absolute.
 */
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace EvtaDor.AppWPF
{
    public class Utils01
    {
        public static BitmapImage LoadImage(params string[] pathaAndName)
        {
            return new BitmapImage(new System.Uri(Path.Combine(pathaAndName), System.UriKind.RelativeOrAbsolute));
        }
    }
}
