using System;
using System.IO;

namespace EvtaDor.Tests
{
    static class TestDirs
    {
        // A new empty folder under the system's temporary folder
        public static string NewTemp()
        {
            string dir = Path.Combine(Path.GetTempPath(), "EvtaDorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
