/*
 * Formats bytes as hex, two digits per byte with no separator: {0x0A, 0xFF} gives "0AFF", or
 * "0aff" when uppercase is false.
 */
using System;
using System.Linq;
using System.Text;

namespace EvtaDor.Others
{
    public class HexUtils
    {
        public static String BytesToHexString(byte[] bytes, bool uppercase = true)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in bytes)
            {
                hex.Append(b.ToString(uppercase ? "X2" : "x2"));
            }
            return hex.ToString();
        }
    }
}
