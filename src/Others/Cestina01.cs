/*
 * Strips diacritics from text. Decomposing to FormD separates letters from their combining
 * accents, NonSpacingMark characters are dropped, and the rest is recomposed to FormC, so "č"
 * becomes "c".
 */
using System;
using System.Linq;
using System.Text;

namespace EvtaDor.Others
{
    public class Cestina01
    {
        public static string RemoveDiacritism(string Text)
        {
            var normalizedString = Text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                var c = normalizedString[i];
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
