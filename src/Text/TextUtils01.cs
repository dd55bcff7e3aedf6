/*
 * Two static string helpers: one capitalizes the first letter of each word, the other strips
 * combining accent marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace EvtaDor.Text
    {
    public class TextUtils01
        {
        /// <summary>
        /// Null or all-whitespace input is returned unchanged. Otherwise runs of spaces collapse to
        /// single spaces, and each word is lower-cased before the regex upper-cases letters at word
        /// starts, including after a Mc or Mac prefix, but never the s in 's. Example: "  o'neil
        /// macdonald's" gives "O'Neil MacDonald's".
        /// </summary>
        public static string PrvniPismenaVelka(string text)
            {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            List<string> list = text.Split(' ').ToList<string>();
            int i = list.Count - 1;

            StringBuilder sb = new StringBuilder();

            while (i >= 0)
                {
                if (string.IsNullOrWhiteSpace(list[i]))
                    list.RemoveAt(i);
                else
                    {
                    list[i] = Regex.Replace(list[i].ToLower(), @"(?<=\b(?:mc|mac)?)\p{L}(?<!'s\b)",
                        delegate (Match m)
                        {
                        return m.Value.ToUpper();
                        });
                    if (sb.Length > 0)
                        sb.Insert(0, " ");
                    sb.Insert(0, list[i]);
                    }
                i--;
                }
            return sb.ToString();
            }

        /// <summary>
        /// Form D splits accented letters into a base letter and combining marks, so dropping
        /// NonSpacingMark characters turns "č" into "c". Letters with no decomposition, such as
        /// "ł", pass through unchanged.
        /// </summary>
        public static string RemoveDiacritism(string Text)
            {
            string strFormD = Text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();

            for (int ich = 0; ich < strFormD.Length; ich++)
                {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(strFormD[ich]) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    {
                    sb.Append(strFormD[ich]);
                    }
                }
            return (sb.ToString().Normalize(NormalizationForm.FormC));
            }
        }
    }
