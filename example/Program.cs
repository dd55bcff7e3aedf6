// EvtaDor example: keeps its settings, files and log in the folder given as the first argument.
//   mono example/bin/Debug/net48/Example.exe FOLDER [NOTE]
using System;
using System.IO;
using EvtaDor.DirsAndFiles;
using EvtaDor.FileStorage;
using EvtaDor.Logs;
using EvtaDor.Setup;
using EvtaDor.Time;

namespace EvtaDor.Example
{
    public class Settings
    {
        public int Runs { get; set; }
        public string LastRun { get; set; } = "never";
    }

    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Example.exe FOLDER [NOTE]");
                return 2;
            }
            // GetFullPath resolves a relative FOLDER against the current directory, so the
            // settings, the note store and the log below all share one absolute base.
            string folder = Path.GetFullPath(args[0]);
            string note = args.Length > 1 ? args[1] : "hello";
            // The time is taken once, so the saved LastRun, the note name and the printed texts
            // all carry the same moment.
            DateTime now = DateTime.Now;

            // Settings: load (or make the defaults), count this run, save
            var setup = new SetupWrapper<Settings> { LocationType = SpecialDirs.EnumLocationType.InPath, InPath = folder, FilePath = "settings" };
            setup.Load();
            // The printed number is Runs + 1, the value this run will hold after the increment
            // below; for example, a saved 4 prints "run 5".
            Console.WriteLine("settings: run " + (setup.Items.Runs + 1) + ", last run " + setup.Items.LastRun);
            setup.Items.Runs++;
            // These changes to Items stay in memory until Save on the next line writes them out.
            setup.Items.LastRun = TimeUtil01.DateTimeToString(now, TimeUtil01.EnumDateTimeFormat.HHiMMiSS_DDoMMoYYYY);
            setup.Save();

            // Files: store the note and list what the store holds
            IFileStorage storage = new FileStorageLocal(folder);
            // Each async storage call is blocked on with Wait or Result, so the folder exists
            // before the note is stored and the listing below includes the new note.
            storage.CreateDir("", "notes").Wait();
            string name = "note " + TimeUtil01.DateTimeToString(now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMmSSsLLL) + ".txt";
            storage.StoreFileAsText("notes", name, note).Wait();
            // A null listing becomes an empty array, so Length and the loop below still work.
            string[] files = storage.GetFileNames("notes", "*.txt").Result ?? new string[0];
            // The list is sorted by name so the printed order does not depend on how the store
            // lists its files.
            Array.Sort(files);
            Console.WriteLine("notes (" + files.Length + "):");
            foreach (string file in files)
                Console.WriteLine("  " + file + ": " + storage.LoadFileAsText("notes", file).Result);

            // Log: one file in a folder named by the start time
            var log = new LogType01 { DirName = Path.Combine(folder, "logs"), FileName = "example", FileExt = "log", Params = LogType01.EnumParams.TimeDir, ItemsForTimeMark = 10 };
            // Start comes before Write and Stop after it; the file count on the last log line is
            // taken only after Stop.
            log.Start();
            log.Write("run " + setup.Items.Runs + ": stored " + name);
            log.Stop();
            // The search uses AllDirectories because TimeDir puts the file in a subfolder, so log
            // files from earlier runs under the same logs folder are counted too.
            Console.WriteLine("log: " + Directory.GetFiles(log.DirName, "*.log", SearchOption.AllDirectories).Length + " file(s) in " + log.DirName);

            // Time texts
            Console.WriteLine("now: " + TimeUtil01.DateTimeToString(now, TimeUtil01.EnumDateTimeFormat.YYYYyMMmDDd_HHhMMm, TimeUtil01.EnumDateTimeLang.CZ));
            // TimeOfDay is the time elapsed since midnight of now, given here as a TimeSpan.
            Console.WriteLine("since midnight: " + TimeUtil01.TimeSpanToString(now.TimeOfDay, TimeUtil01.EnumTimeSpanFormat.HHiMMiSS));
            return 0;
        }
    }
}
