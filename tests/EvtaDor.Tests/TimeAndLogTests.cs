/*
 * Pins the exact text TimeUtil01 makes for a date and for time spans in each format family. Also
 * checks how LogType01 writes lines, rotates files and adds time marks. The Log helper sets the
 * name, the flags and both counters before Start. Each log test uses a fresh temp folder and reads
 * the files back after Stop.
 */
using System;
using System.IO;
using System.Linq;
using EvtaDor.Logs;
using EvtaDor.Time;
using Xunit;
using D = EvtaDor.Time.TimeUtil01.EnumDateTimeFormat;
using S = EvtaDor.Time.TimeUtil01.EnumTimeSpanFormat;

namespace EvtaDor.Tests
{
    public class TimeAndLogTests
    {
        /// <summary>
        /// Has milliseconds (543), so formats with and without the LLL part give visibly different
        /// text.
        /// </summary>
        static readonly DateTime When = new DateTime(2015, 1, 2, 13, 32, 45, 543);

        [Fact]
        public void DateTimeTextsInEachFormatFamily()
        {
            Assert.Equal("2015.01.02 13.32.45.543", TimeUtil01.DateTimeToString(When, D.YYYYoMMoDD_HHoMMoSSoLLL));
            Assert.Equal("2015y01m02d 13h32m45s", TimeUtil01.DateTimeToString(When, D.YYYYyMMmDDd_HHhMMmSSs));
            Assert.Equal("13.32 02.01.2015", TimeUtil01.DateTimeToString(When, D.HHoMM_DDoMMoYYYY));
            Assert.Equal("02d01m2015y", TimeUtil01.DateTimeToString(When, D.DDdMMmYYYYy));
            Assert.Equal("13:32:45.543 02.01.2015", TimeUtil01.DateTimeToStringIntFormat(When, (int)D.HHiMMiSSoLLL_DDoMMoYYYY));
            Assert.Equal("13h32m 02d01m2015r", TimeUtil01.DateTimeToString(When, D.HHhMMm_DDdMMmYYYYy, TimeUtil01.EnumDateTimeLang.CZ));
        }

        [Fact]
        public void TimeSpanTexts()
        {
            var span = new TimeSpan(0, 1, 5, 30, 250);
            Assert.Equal("01.05.30", TimeUtil01.TimeSpanToString(span, S.HHoMMoSS));
            Assert.Equal("01h05m30s250", TimeUtil01.TimeSpanToString(span, S.HHhMMmSSsLLL));
            Assert.Equal("01:05:30.250", TimeUtil01.TimeSpanToString(span, S.HHiMMiSSoLLL));
            // Minutes are not wrapped at 60: 1 h 5 min gives 65.
            Assert.Equal("65.30", TimeUtil01.TimeSpanToString(span, S.MMoSS));
            Assert.Equal("01h05m", TimeUtil01.TimeSpanToString(span, S.HHhMMm));
            Assert.Equal("65m30s", TimeUtil01.TimeSpanToString(span, S.MMmSSs));
            // Hours are not wrapped at 24 either: 2 days plus 1 h gives 49.
            Assert.Equal("49:05", TimeUtil01.TimeSpanToString(span.Add(TimeSpan.FromDays(2)), S.HHiMM));
        }

        /// <summary>
        /// perFile and forMark default to 0, the setting under which the plain log.txt file is
        /// written.
        /// </summary>
        static LogType01 Log(string dir, LogType01.EnumParams p, int perFile = 0, int forMark = 0)
        {
            var log = new LogType01 { DirName = dir, FileName = "log", FileExt = "txt", Params = p, ItemsInSingleFile = perFile, ItemsForTimeMark = forMark };
            log.Start();
            return log;
        }

        [Fact]
        public void LogWritesLinesUntilStop()
        {
            string dir = TestDirs.NewTemp();
            var log = Log(dir, LogType01.EnumParams.None);
            log.Write("one");
            log.Write("two");
            log.Stop();
            // A Write after Stop must add nothing to the file.
            log.Write("after stop");
            Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(Path.Combine(dir, "log.txt")));
        }

        [Fact]
        public void LogRotatesFilesAndWritesTimeMarks()
        {
            string dir = TestDirs.NewTemp();
            // Two items per file and a time mark every two: "a" and "b" fill file 00000000 and "c"
            // starts 00000001. Each file opens with a mark line, hence the Skip(1).
            var log = Log(dir, LogType01.EnumParams.None, 2, 2);
            foreach (var t in new[] { "a", "b", "c" })
                log.Write(t);
            log.Stop();
            var first = File.ReadAllLines(Path.Combine(dir, "log 00000000.txt"));
            var second = File.ReadAllLines(Path.Combine(dir, "log 00000001.txt"));
            Assert.Equal(new[] { "a", "b" }, first.Skip(1));
            Assert.Equal(new[] { "c" }, second.Skip(1));
            Assert.Matches(@"^\[2\d{3}y\d\dm\d\dd ", first[0]);
            Assert.StartsWith("[", second[0]);
        }

        [Fact]
        public void LogInTimeDirWithSingleWriteReachesDiskAtOnce()
        {
            string dir = TestDirs.NewTemp();
            var log = Log(dir, LogType01.EnumParams.TimeDir | LogType01.EnumParams.SingleWrite);
            log.Write("now");
            // TimeDir puts the file in exactly one subfolder. SingleWrite makes the line readable
            // before Stop is called.
            string sub = Directory.GetDirectories(dir).Single();
            Assert.Equal("now", File.ReadAllText(Path.Combine(sub, "log.txt")).Trim());
            log.Stop();
        }
    }
}
