using System.IO;
using EvtaDor.DirsAndFiles;
using EvtaDor.Setup;
using Xunit;

namespace EvtaDor.Tests
{
    public class SetupWrapperTests
    {
        public class Settings
        {
            public string Name { get; set; } = "default";
            public int Count { get; set; } = 1;
        }

        [Fact]
        public void SaveThenLoadInPathFolder()
        {
            string dir = TestDirs.NewTemp();
            var setup = new SetupWrapper<Settings> { LocationType = SpecialDirs.EnumLocationType.InPath, InPath = dir, FilePath = "sub" };
            setup.Items.Name = "saved";
            setup.Items.Count = 7;
            setup.Save();

            var loaded = new SetupWrapper<Settings> { LocationType = SpecialDirs.EnumLocationType.InPath, InPath = dir, FilePath = "sub" };
            Assert.True(loaded.Load());
            Assert.Equal("saved", loaded.Items.Name);
            Assert.Equal(7, loaded.Items.Count);
            Assert.True(File.Exists(Path.Combine(dir, "sub", "Setup.xml")));
        }
    }
}
