/*
 * Runs FileStorageLocal through IFileStorage in a fresh temp folder. Every path is a folder
 * relative to that root plus a file name. The test makes and lists folders, stores text, binary
 * and XML-serialised files, appends to them and loads them, and then deletes them. It also checks
 * the cases that give null instead of a value, and the ones that fault the returned task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using EvtaDor.FileStorage;
using Xunit;

namespace EvtaDor.Tests
{
    public class FileStorageLocalTests
    {
        /// <summary>
        /// Public, with a parameterless constructor and settable properties, so XmlSerializer can
        /// handle it. The server tests use it too.
        /// </summary>
        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        [Fact]
        public async Task StoreLoadListAndDeleteInFolder()
        {
            string dir = TestDirs.NewTemp();
            IFileStorage fs = new FileStorageLocal(dir);
            byte[] bytes = { 0, 255, 13, 10, 68 };

            await fs.CreateDir("", "cfg");
            // A folder with nothing in it lists as null, not as an empty array.
            Assert.Null(await fs.GetFileNames("cfg", "*"));
            Assert.Null(await fs.GetDirNames("cfg", "*"));

            await fs.StoreFileAsText("cfg", "a.txt", "text ž");
            await fs.StoreFileAsBinary("cfg", "b.bin", bytes);
            await fs.StoreFileAsXmlClass("cfg", "c.xml", new Item { Name = "one", Count = 3 });
            Assert.Equal("text ž", await fs.LoadFileAsText("cfg", "a.txt"));
            Assert.Equal(bytes, await fs.LoadFileAsBinary("cfg", "b.bin"));
            Assert.Equal(3, (await fs.LoadFileAsXmlClass<Item>("cfg", "c.xml")).Count);
            await fs.StoreFileAsText("", "top.txt", "top");
            // Each path is relative to the root, and the texts come back in the order they were
            // asked for.
            Assert.Equal(new[] { "text ž", "top" }, await fs.LoadFilesAsText(new[] { "cfg\\a.txt", "top.txt" }));
            Assert.Equal(new[] { "c.xml" }, await fs.GetFileNames("cfg", "*.xml"));
            // Only cfg is found, because top.txt is a file.
            Assert.Equal(new[] { "cfg" }, await fs.GetDirNames("", "*"));
            // A missing XML file loads as null instead of faulting.
            Assert.Null(await fs.LoadFileAsXmlClass<Item>("cfg", "missing.xml"));

            await fs.StoreFileAsText("cfg", "list.txt", "mléko, ");
            await fs.StoreFileAsText("cfg", "list.txt", "chléb", apend: true);
            Assert.Equal("mléko, chléb", await fs.LoadFileAsText("cfg", "list.txt"));
            await fs.StoreFileAsBinary("cfg", "b.bin", bytes, apend: true);
            // Appending the 5 bytes again gives 10 bytes.
            Assert.Equal(2 * bytes.Length, (await fs.LoadFileAsBinary("cfg", "b.bin")).Length);
            await fs.StoreFileAsBinary("cfg", "b.bin", bytes);
            Assert.Equal(bytes, await fs.LoadFileAsBinary("cfg", "b.bin"));

            // A write into a missing folder faults the task
            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => fs.StoreFileAsText("none", "a.txt", "x"));
            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => fs.StoreFileAsBinary("none", "b.bin", bytes));
            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => fs.StoreFileAsXmlClass("none", "c.xml", new Item()));
            // An object that fails to serialise faults the task and leaves the file as it was
            await Assert.ThrowsAsync<InvalidOperationException>(() => fs.StoreFileAsXmlClass("cfg", "c.xml", new XmlSerializationTests.Holder { Value = new Item() }));
            // The failed store did not touch the earlier c.xml, which still holds Count 3.
            Assert.Equal(3, (await fs.LoadFileAsXmlClass<Item>("cfg", "c.xml")).Count);

            await fs.DeleteFile("cfg", "a.txt");
            Assert.False(File.Exists(Path.Combine(dir, "cfg", "a.txt")));
            // The folder still holds b.bin, c.xml and list.txt, so DeleteDir removes a folder
            // together with its content.
            await fs.DeleteDir("cfg");
            Assert.False(Directory.Exists(Path.Combine(dir, "cfg")));
        }
    }
}
