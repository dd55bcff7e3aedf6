using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EvtaDor.Security
{
    /// <summary>
    /// Security and Encode
    /// </summary>
    public class HashAndSignatureStatic
    {
        /// <summary>
        /// CreateHashHMACSHA256AsBytes
        /// Vytvoří hash ze zadaného key a předaného strIn - jako BYTES
        /// </summary>
        public static byte[] CreateHashHMACSHA256AsBytes(string key, string textIn)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            using (HMACSHA256 hmac256 = new HMACSHA256(encoding.GetBytes(key)))
            {
                var tempArr = hmac256.ComputeHash(encoding.GetBytes(textIn));
                return tempArr;
            }
        }


        /// <summary>
        /// CreateHashHMACSHA256AsString
        /// Vytvoří hash ze zadaného key a předaného strIn - jako string
        /// </summary>
        public static string CreateHashHMACSHA256AsString(string key, string textIn)
        {
            var tempArr = CreateHashHMACSHA256AsBytes(key, textIn);

            StringBuilder sb = new StringBuilder();
            foreach (var item in tempArr)
            {
                sb.Append(item.ToString("X2"));
            }

            return sb.ToString();
        }
    }
}
