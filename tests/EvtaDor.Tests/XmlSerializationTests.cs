/*
 * Round-trips SetupWrapperTests.Settings through XmlSerialization as strings, as text streams and
 * as files. It also checks the failure values: null when reading bad or missing input, and an
 * empty string or false when writing fails. Dirs.DirectoryCopy must copy only the top-level files
 * unless it is told to recurse.
 */
using System.IO;
using EvtaDor.DirsAndFiles;
using EvtaDor.Xml;
using Xunit;
using Settings = EvtaDor.Tests.SetupWrapperTests.Settings;

namespace EvtaDor.Tests
{
    public class XmlSerializationTests
    {
        [Fact]
        public void ClassToStringAndBack()
        {
            string xml = XmlSerialization.ClassToXmlString(new Settings { Name = "abc", Count = 5 });
            Settings back = XmlSerialization.XmlStringToClass<Settings>(xml);
            Assert.Equal("abc", back.Name);
            Assert.Equal(5, back.Count);
        }

        [Fact]
        public void MiniNotXmlMissingFileAndStreams()
        {
            // Mini output starts straight at the root element and has no namespace attributes.
            string mini = XmlSerialization.ClassToXmlString(new Settings(), XmlSerialization.EnumParams.Mini);
            Assert.StartsWith("<Settings>", mini);
            Assert.DoesNotContain("xmlns", mini);
            // A Settings left at its defaults must read back with Name "default".
            Assert.Equal("default", XmlSerialization.XmlStringToClass<Settings>(mini).Name);

            Assert.Null(XmlSerialization.XmlStringToClass<Settings>("not xml"));
            // A missing file gives null instead of an exception.
            Assert.Null(XmlSerialization.XmlFileToClass<Settings>(TestDirs.NewTemp(), "missing.xml"));

            // The forms IsolatedStorageX uses: StreamWriter out, StreamReader in
            var stream = new MemoryStream();
            XmlSerialization.ClassToXmlTextStream(new StreamWriter(stream), new Settings { Count = 9 });
            // Writing left the position at the end, so it is rewound before the reader starts.
            stream.Position = 0;
            Assert.Equal(9, XmlSerialization.XmlTextStreamToClass<Settings>(new StreamReader(stream)).Count);
        }

        public class Holder
        {
            public object Value { get; set; }
        }

        [Fact]
        public void FailedSerializationIsReported()
        {
            // Settings is not a type the serializer expects in Value
            var holder = new Holder { Value = new Settings() };
            // A failed serialization gives an empty string, and writing it to a file gives false.
            Assert.Equal(string.Empty, XmlSerialization.ClassToXmlString(holder, XmlSerialization.EnumParams.Mini));
            Assert.False(XmlSerialization.ClassToXmlFile(Path.Combine(TestDirs.NewTemp(), "h.xml"), holder));
        }

        [Fact]
        public void DirectoryCopyWithAndWithoutSubFolders()
        {
            string src = TestDirs.NewTemp(), flat = TestDirs.NewTemp(), deep = TestDirs.NewTemp();
            File.WriteAllText(Path.Combine(src, "a.txt"), "A");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "B");

            // Without recursion, a.txt is copied but the sub folder is not created.
            Dirs.DirectoryCopy(src, flat, false);
            Assert.Equal("A", File.ReadAllText(Path.Combine(flat, "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(flat, "sub")));

            Dirs.DirectoryCopy(src, deep, true);
            Assert.Equal("B", File.ReadAllText(Path.Combine(deep, "sub", "b.txt")));
        }
    }
}
