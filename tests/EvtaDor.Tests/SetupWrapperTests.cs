/*
 * SetupWrapper<T> saves its Items as an XML file and loads them back. The file goes either in a
 * chosen folder (LocationType InPath, InPath and the subfolder FilePath) or by default in the
 * executable's folder. LoadOrCreate writes the defaults when there is no file yet.
 */
using System;
using System.IO;
using EvtaDor.DirsAndFiles;
using EvtaDor.Setup;
using Xunit;

namespace EvtaDor.Tests
{
    // One case changes the working folder, so the class runs with the environment-changing tests, alone
    [Collection("Environment")]
    public class SetupWrapperTests
    {
        /// <summary>
        /// The defaults give a new wrapper known values to compare against.
        /// </summary>
        public class Settings
        {
            public string Name { get; set; } = "default";
            public int Count { get; set; } = 1;
        }

        [Fact]
        public void SaveThenLoadInPathFolder()
        {
            string dir = TestDirs.NewTemp();
            var setup = NewSetup(dir);
            setup.Items.Name = "saved";
            setup.Items.Count = 7;
            Assert.True(setup.Save());

            var loaded = NewSetup(dir);
            Assert.True(loaded.Load());
            Assert.Equal("saved", loaded.Items.Name);
            Assert.Equal(7, loaded.Items.Count);
            // The file lands in InPath, then FilePath, under the default name Setup.xml.
            Assert.True(File.Exists(Path.Combine(dir, "sub", "Setup.xml")));

            // Settings is not a type the serializer expects in Value, so nothing is saved
            var failing = new SetupWrapper<XmlSerializationTests.Holder> { LocationType = SpecialDirs.EnumLocationType.InPath, InPath = dir };
            failing.Items.Value = new Settings();
            // The failure comes back as false rather than being thrown.
            Assert.False(failing.Save());
        }

        [Fact]
        public void DefaultLocationIsTheExecutableFolderNotTheWorkingFolder()
        {
            string cwd = Directory.GetCurrentDirectory();
            // A fresh working folder means a save that went to the working folder would miss
            // BaseDirectory. The finally block restores it for the later tests.
            Directory.SetCurrentDirectory(TestDirs.NewTemp());
            try
            {
                // A unique name avoids clashes in the shared executable folder, and .xml is added
                // to it.
                var setup = new SetupWrapper<Settings> { FileName = "Setup-" + Guid.NewGuid().ToString("N") };
                setup.Save();
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setup.FileName + ".xml");
                Assert.True(File.Exists(file));
                // The file is removed because it sits next to the test binaries.
                File.Delete(file);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        static SetupWrapper<Settings> NewSetup(string dir)
        {
            return new SetupWrapper<Settings> { LocationType = SpecialDirs.EnumLocationType.InPath, InPath = dir, FilePath = "sub" };
        }

        [Fact]
        public void LoadOrCreateWritesDefaultsAndShorterSaveStillLoads()
        {
            string dir = TestDirs.NewTemp();
            var created = NewSetup(dir);
            // With no file there, the defaults are written but the call returns false and IsLoaded
            // stays false.
            Assert.False(created.LoadOrCreate());
            Assert.False(created.IsLoaded);
            Assert.True(File.Exists(Path.Combine(dir, "sub", "Setup.xml")));
            // createAsLoaded makes a newly created file count as loaded.
            Assert.True(NewSetup(TestDirs.NewTemp()).LoadOrCreate(createAsLoaded: true));

            // A 500-character name and then a short one: the load succeeds only if the second save
            // leaves no tail of the longer file behind.
            created.Items.Name = new string('x', 500);
            created.Save();
            created.Items.Name = "short";
            created.Save();
            var loaded = NewSetup(dir);
            Assert.True(loaded.LoadOrCreate());
            Assert.Equal("short", loaded.Items.Name);
        }
    }
}
