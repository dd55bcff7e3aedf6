/*
 * Formats TimeSpan and DateTime values as text, with the layout chosen by bit-flag enums that
 * combine units, separator style and, for dates, field order. TimeSpanToString writes hours,
 * minutes, seconds and milliseconds in that order, each only when its flag is set, and picks the
 * separators from the _Chars and _Colons bits. DateTimeToString always writes the full date,
 * builds the time part separately, joins the two in an order set by _YearToDay, and then applies
 * the language option. DateTimeToStringIntFormat lets a format kept as a plain integer reach
 * DateTimeToString.
 */
using System;
using System.Linq;
using System.Text;

namespace EvtaDor
{
    namespace Time
    {
        public class TimeUtil01
        {

            /// <summary>
            /// The unit bits sit at the same positions as the matching members of
            /// EnumDateTimeFormat, and so do the separator bits; bits 0 to 2 are not defined here.
            /// </summary>
            [Flags]
            public enum EnumTimeSpanFormat
            {
                _Hour = 1 << 3,
                _Minut = 1 << 4,
                _Sec = 1 << 5,
                _Millis = 1 << 6,

                /// <summary>
                /// Only _Chars and _Colons are tested when formatting: a dot is written whenever
                /// neither is set, so _Dots does not change the text, and if both are set _Chars
                /// wins.
                /// </summary>
                _Dots = 1 << 10,  /* minut oddelovat teckami */
                _Chars = 1 << 11,  /* minut oddelovat znakem */
                _Colons = 1 << 12,  /* minut oddelovat dvojteckami */

                // predpripravene formaty:
                HHoMM = _Hour | _Minut | _Dots,
                /// <summary>
                /// Each ready format adds one unit to the one before it, e.g. 1:05:30 as HHoMMoSS
                /// gives "01.05.30".
                /// </summary>
                HHoMMoSS = HHoMM | _Sec,
                HHoMMoSSoLLL = HHoMMoSS | _Millis,

                MMoSS = _Minut | _Sec | _Dots,
                MMoSSoLLL = MMoSS | _Millis,

                HHhMMm = _Hour | _Minut | _Chars,
                HHhMMmSSs = HHhMMm | _Sec,
                HHhMMmSSsLLL = HHhMMmSSs | _Millis,

                /// <summary>
                /// Built with + instead of |, but as the three bits differ the value is the same,
                /// 16 + 32 + 2048 = 2096.
                /// </summary>
                MMmSSs = _Minut + _Sec + _Chars,
                MMmSSsLLL = MMmSSs | _Millis,

                HHiMM = _Hour | _Minut | _Colons,
                HHiMMiSS = HHiMM | _Sec,
                HHiMMiSSoLLL = HHiMMiSS | _Millis,

                MMiSS=_Minut | _Sec | _Colons,
                MMiSSoLLL=MMiSS | _Millis,

            }

            /// <summary>
            /// The year, month and day bits are never tested: the date is always written in full,
            /// so only the order bit, the time bits and the separator bits change the output.
            /// </summary>
            [Flags]
            public enum EnumDateTimeFormat
            {

                _Year = 1 << 0,
                _Month = 1 << 1,
                _Day = 1 << 2,
                _Hour = 1 << 3,
                _Minut = 1 << 4,
                _Sec = 1 << 5,
                _Millis = 1 << 6,

                /// <summary>
                /// Only _YearToDay is tested; without it the date is day-first, so _DayToYear and a
                /// format with neither bit give the same order.
                /// </summary>
                _YearToDay = 1 << 8,
                _DayToYear = 1 << 9,

                /// <summary>
                /// As in EnumTimeSpanFormat, _Dots is never tested; dots go between date fields
                /// whenever _Chars is absent.
                /// </summary>
                _Dots = 1 << 10,  /* datum oddelovat teckami */
                _Chars = 1 << 11, /* roky, mesice, dny, hodiny, minuty, sekundy oddelovat pismenem */
                _Colons = 1 << 12,  /* NEPLATI pro datum, cas oddelovat dvojteckami */


                // predpripravene formaty:
                YYYYoMMoDD = _YearToDay | _Year | _Month | _Day | _Dots,                                                               // 2015.01.02
                YYYYoMMoDD_HHoMMo = YYYYoMMoDD | _Hour | _Minut,                                                                    // 2015.01.02 13.32
                YYYYoMMoDD_HHoMMoSS = YYYYoMMoDD_HHoMMo | _Sec,                                                               // 2015.01.02 13.32.45
                YYYYoMMoDD_HHoMMoSSoLLL = YYYYoMMoDD_HHoMMoSS | _Millis,                                                        // 2015.01.02 13.32.45.543

                YYYYyMMmDDd = _YearToDay | _Year | _Month | _Day | _Chars,                                                             // 2015y01m02d
                YYYYyMMmDDd_HHhMMm = YYYYyMMmDDd | _Hour | _Minut,                                                                  // 2015y01m02d 13h32m
                YYYYyMMmDDd_HHhMMmSSs = YYYYyMMmDDd_HHhMMm | _Sec,                                                               // 2015y01m02d 13h32m45s
                YYYYyMMmDDd_HHhMMmSSsLLL = YYYYyMMmDDd_HHhMMmSSs | _Millis,                                                        // 2015y01m02d 13h32m45s.543

                DDoMMoYYYY = _DayToYear | _Day | _Month | _Year | _Dots,                                                               // 02.01.2015
                HHoMM_DDoMMoYYYY = DDoMMoYYYY | _Hour | _Minut,                                                                  // 13.32 02.01.2015
                HHoMMoSS_DDoMMoYYYY = HHoMM_DDoMMoYYYY | _Sec,                                                               // 13.32.45 02.01.2015
                HHoMMoSSoLLL_DDoMMoYYYY = HHoMMoSS_DDoMMoYYYY | _Millis,                                                        // 13.32.45.543 02.01.2015

                DDdMMmYYYYy = _DayToYear | _Day | _Month | _Year | _Chars,                                                             // 02d01m2015y
                HHhMMm_DDdMMmYYYYy = DDdMMmYYYYy | _Hour | _Minut,                                                                  // 13h32m 02d01m2015y
                HHhMMmSSs_DDdMMmYYYYy = HHhMMm_DDdMMmYYYYy | _Sec,                                                               // 13h32m45s 02d01m2015y
                HHhMMmSSsLLL_DDdMMmYYYYy = HHhMMmSSs_DDdMMmYYYYy | _Millis,                                                        // 13h32m45s.543 02d01m2015y

                HHiMM_DDoMMoYYYY = _DayToYear | _Hour | _Minut | _Colons | _Day | _Month | _Year,                 // 13:32 02.01.2015
                HHiMMiSS_DDoMMoYYYY = HHiMM_DDoMMoYYYY | _Sec,                                                                  // 13:32:45 02.01.2015
                HHiMMiSSoLLL_DDoMMoYYYY = HHiMMiSS_DDoMMoYYYY | _Millis,                                                            // 13:32:45.543 02.01.2015

            }

            /// <summary>
            /// Of these values, DateTimeToString tests only the CZ bit.
            /// </summary>
            public enum EnumDateTimeLang
            {
                Universal = 0,
                UU = 1 << 0,  // sk,cz,de,uk,us,fr,...
                CZ = 1 << 1,  // czech

            }


            /// <summary>
            /// Format  TIMESPAN udavany text, EnumTimeSpanFormat nebo i int
            /// </summary>
            /// <param name="timeSpan"></param>
            /// <param name="format"></param>
            /// <returns></returns>
            public static string TimeSpanToString(TimeSpan timeSpan, EnumTimeSpanFormat format,EnumDateTimeLang lang=EnumDateTimeLang.Universal)
            {
                StringBuilder sb = new StringBuilder();
                if (format.HasFlag(EnumTimeSpanFormat._Hour))
                {
                    // The first unit written holds the whole span: days count into the hours, and
                    // without _Hour hours count into the minutes, e.g. 1:05:30 as MMmSSs gives
                    // "65m30s".
                    sb.Append(((int)timeSpan.TotalHours).ToString("D2"));
                }

                if (format.HasFlag(EnumTimeSpanFormat._Minut))
                {
                    // A separator comes before the minutes only when hours were written; its
                    // character is chosen by _Chars, then _Colons, else a dot.
                    if (format.HasFlag(EnumTimeSpanFormat._Hour))
                    {
                        if (format.HasFlag(EnumTimeSpanFormat._Chars)) sb.Append("h");
                        else if (format.HasFlag(EnumTimeSpanFormat._Colons)) sb.Append(":");
                        else sb.Append(".");
                    }

                    sb.Append((format.HasFlag(EnumTimeSpanFormat._Hour) ? timeSpan.Minutes : (int)timeSpan.TotalMinutes).ToString("D2"));

                }

                if (format.HasFlag(EnumTimeSpanFormat._Sec))
                {
                    if (format.HasFlag(EnumTimeSpanFormat._Minut))
                    {
                        if (format.HasFlag(EnumTimeSpanFormat._Chars)) sb.Append("m");
                        else if (format.HasFlag(EnumTimeSpanFormat._Colons)) sb.Append(":");
                        else sb.Append(".");

                    }

                    // Seconds are always the 0 to 59 component, even when minutes are not written,
                    // e.g. 1:05:30 with only _Sec gives "30".
                    sb.Append(timeSpan.Seconds.ToString("D2"));
                }

                if (format.HasFlag(EnumTimeSpanFormat._Millis))
                {
                    // After seconds the milliseconds get "s" with _Chars and a dot otherwise, also
                    // when _Colons is set, e.g. 1:05:30.250 as HHiMMiSSoLLL gives "01:05:30.250".
                    if (format.HasFlag(EnumTimeSpanFormat._Sec))
                    {
                        if (format.HasFlag(EnumTimeSpanFormat._Chars)) sb.Append("s");
                        else sb.Append(".");

                    }

                    // D3 keeps leading zeros, so 7 ms is written "007".
                    sb.Append(timeSpan.Milliseconds.ToString("D3"));
                }
                else if (format.HasFlag(EnumTimeSpanFormat._Chars))
                {
                    // With _Chars the letter of the last unit closes the text, e.g. "01h05m";
                    // milliseconds have none.
                    sb.Append(format.HasFlag(EnumTimeSpanFormat._Sec) ? "s" : format.HasFlag(EnumTimeSpanFormat._Minut) ? "m" : "h");
                }

                return sb.ToString();
            }

  

            /// <summary>
            /// The integer is cast straight to EnumDateTimeFormat, so any bits are taken as they
            /// are: 1287 (256 + 1 + 2 + 4 + 1024) is YYYYoMMoDD and gives "2015.01.02", while 0
            /// still gives the day-first date "02.01.2015".
            /// </summary>
            public static String DateTimeToStringIntFormat(DateTime dateTime, int formatInt, EnumDateTimeLang lang = EnumDateTimeLang.Universal)
            {
                return DateTimeToString(dateTime, (EnumDateTimeFormat)formatInt, lang);
            }

            /// <summary>
            /// Vstup datum, vystup string podle format 
            /// </summary>
            /// <param name="dateTime"></param>
            public static String DateTimeToString(DateTime dateTime, EnumDateTimeFormat format, EnumDateTimeLang lang = EnumDateTimeLang.Universal)
            {
                // Date and time go into separate builders so the time can be put before or after
                // the date once both are known.
                StringBuilder sbDate = new StringBuilder();

                // Year-first order; every field but the last is followed by a dot, and with _Chars
                // every field gets its letter instead, e.g. "2015y01m02d".
                if (format.HasFlag(EnumDateTimeFormat._YearToDay))
                {
                    sbDate.Append(dateTime.Year.ToString("D4"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbDate.Append("y");
                    else
                        sbDate.Append(".");

                    sbDate.Append(dateTime.Month.ToString("D2"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbDate.Append("m");
                    else
                        sbDate.Append(".");

                    sbDate.Append(dateTime.Day.ToString("D2"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbDate.Append("d");


                }
                else
                {
                    // Day-first order, also used when no order bit is set.
                    sbDate.Append(dateTime.Day.ToString("D2"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbDate.Append("d");
                    else
                        sbDate.Append(".");

                    sbDate.Append(dateTime.Month.ToString("D2"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbDate.Append("m");
                    else
                        sbDate.Append(".");

                    sbDate.Append(dateTime.Year.ToString("D4"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbDate.Append("y");

                }

                /* cas   */
                StringBuilder sbTime = new StringBuilder();
                // Either bit writes both hour and minute, e.g. _Hour alone still gives "13.32".
                if (format.HasFlag(EnumDateTimeFormat._Hour) || format.HasFlag(EnumDateTimeFormat._Minut))
                {

                    sbTime.Append(dateTime.Hour.ToString("D2"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbTime.Append("h");
                    else if (format.HasFlag(EnumDateTimeFormat._Colons))
                        sbTime.Append(":");
                    else
                        sbTime.Append(".");
                    sbTime.Append(dateTime.Minute.ToString("D2"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbTime.Append("m");
                }

                if (format.HasFlag(EnumDateTimeFormat._Sec))
                {
                    // With _Chars no separator goes before the seconds, as the "m" after the
                    // minutes already ends that unit, e.g. "13h32m45s".
                    if (!(format.HasFlag(EnumDateTimeFormat._Chars)))
                    {
                        if (format.HasFlag(EnumDateTimeFormat._Colons))
                            sbTime.Append(":");
                        else
                            sbTime.Append(".");

                    }

                    sbTime.Append(dateTime.Second.ToString("D2"));
                    if (format.HasFlag(EnumDateTimeFormat._Chars))
                        sbTime.Append("s");
                }

                if (format.HasFlag(EnumDateTimeFormat._Millis))
                {
                    if (!(format.HasFlag(EnumDateTimeFormat._Chars)))
                        sbTime.Append(".");
                    sbTime.Append(dateTime.Millisecond.ToString("D3"));
                }

                // With no time bits the date alone is returned, with no trailing space.
                if (sbTime.Length > 0)
                {
                    if (format.HasFlag(EnumDateTimeFormat._YearToDay))
                        sbDate.Append(" ").Append(sbTime.ToString());
                    else
                    {
                        // Day-first formats put the time ahead of the date: the space is inserted
                        // first and the time before it, e.g. "13:32 02.01.2015".
                        sbDate.Insert(0, " ");
                        sbDate.Insert(0, sbTime.ToString());
                    }
                }

                // Every "y" is replaced, and only the year letter of _Chars formats can produce
                // one, so "2015y01m02d" becomes "2015r01m02d" while formats without letters stay
                // unchanged.
                if (lang.HasFlag(EnumDateTimeLang.CZ))
                    sbDate.Replace("y", "r");

                return sbDate.ToString();

            }

        }
    }
}
