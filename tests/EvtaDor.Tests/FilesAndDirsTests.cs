/*
 * Covers DirPath building, creating and deleting a nested folder and recognising absolute paths.
 * The file and folder helper pairs FileUtils and FileUtils02, and DirUtils and DirUtils02, each
 * run through one table of delegates so that both get the same checks. It also covers ClassUtils01
 * picking the n-th item of a type, Beeper's frequency check, and Files.ShowFileInNotePad.
 * NotePadTests changes the process's PATH and NOTEPAD_OUT, so it belongs to the Environment
 * collection, which runs without parallelisation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using EvtaDor.DirsAndFiles;
using EvtaDor.Others;
using EvtaDor.Sound;
using EvtaDor.Store;
using Xunit;

namespace EvtaDor.Tests
{
    public class FilesAndDirsTests
    {
        [Fact]
        public void DirPathCreatesAndDeletesNestedFolder()
        {
            string root = TestDirs.NewTemp();
            var dir = new DirPath();
            // Add joins the root and the two parts into ActualPath, without creating anything.
            dir.Add(root, "a", "b");
            Assert.Equal(Path.Combine(root, "a", "b"), dir.ActualPath);
            Assert.False(dir.IsExist);

            Assert.True(dir.CreateIfNotExist());
            // A second call on a folder that now exists still gives true.
            Assert.True(dir.CreateIfNotExist());
            File.WriteAllText(Path.Combine(dir.ActualPath, "f.txt"), "x");

            // Delete removes the last folder even with a file in it, and leaves its parent a in
            // place.
            Assert.True(dir.Delete());
            Assert.False(dir.IsExist);
            Assert.True(Directory.Exists(Path.Combine(root, "a")));
            // Deleting again throws DirectoryNotFoundException instead of returning false.
            Assert.Throws<DirectoryNotFoundException>(() => dir.Delete());

            Assert.True(DirPath.IsAbsolutePath(@"C:\data"));
            // A drive letter with no separator after the colon does not count as absolute.
            Assert.False(DirPath.IsAbsolutePath("C:data"));
            Assert.False(DirPath.IsAbsolutePath("C:"));
        }

        [Fact]
        public void FileUtilsSaveLoadDelete()
        {
            string dir = TestDirs.NewTemp();
            string file = Path.Combine(dir, "a.txt");
            foreach (var utils in new (Func<string, string, bool> save, Func<string, string> load, Action<string> delete)[] {
                (FileUtils.SaveAsText, FileUtils.LoadAsText, f => FileUtils.Delete(f)),
                (FileUtils02.SaveAsText, FileUtils02.LoadAsText, FileUtils02.Delete) })
            {
                Assert.True(utils.save(file, "text"));
                Assert.Equal("text", utils.load(file));
                utils.delete(file);
                // Once deleted, the file loads as null.
                Assert.Null(utils.load(file));
                // Deleting a file that is already gone must not throw.
                utils.delete(file);
                // A write into a missing folder gives false
                Assert.False(utils.save(Path.Combine(dir, "no", "b.txt"), "text"));
            }
            Assert.False(FileUtils02.Exists(file));
            // The failed save did not create the missing folder.
            Assert.False(Directory.Exists(Path.Combine(dir, "no")));

            foreach (var dirUtils in new (Func<string, bool> exists, Action<string> create)[] { (DirUtils.Exists, DirUtils.Create), (DirUtils02.Exists, DirUtils02.Create) })
            {
                // Each helper pair gets a new random folder, so the second pair does not find the
                // first pair's folder. Create has to make two missing levels.
                string sub = Path.Combine(dir, Guid.NewGuid().ToString("N"), "c");
                Assert.False(dirUtils.exists(sub));
                dirUtils.create(sub);
                // Creating a folder that already exists must not throw.
                dirUtils.create(sub);
                Assert.True(dirUtils.exists(sub));
            }
        }

        [Fact]
        public void GetClassFromListCountsOnlyItemsOfTheType()
        {
            var list = new List<object> { 1, "a", 2.0, "b" };
            Assert.Equal("a", ClassUtils01.GetClassFromList<string>(list));
            // The index counts only the strings, so 1 gives "b" and 2 gives null.
            Assert.Equal("b", ClassUtils01.GetClassFromList<string>(list, 1));
            Assert.Null(ClassUtils01.GetClassFromList<string>(list, 2));
            // With no item of a value type in the list, the result is that type's default, 0.
            Assert.Equal(0, ClassUtils01.GetClassFromList<int>(new List<object> { "x" }));
        }

        [Fact]
        public void BeepTakesAudibleFrequencies()
        {
            Beeper.Beep();
            // 36 is refused with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Beeper.Beep(36));
        }
    }

    // Setting environment variables races with other threads reading them (Mono's setenv/getenv),
    // so this runs alone, after the parallel tests
    [CollectionDefinition("Environment", DisableParallelization = true)]
    public class EnvironmentCollection { }

    [Collection("Environment")]
    public class NotePadTests
    {
        [Fact]
        public void ShowFileInNotePadReachesTheStandIn()
        {
            // The repo's stubs/ folder (notepad.exe stand-in) goes first on this process's PATH
            string up = AppDomain.CurrentDomain.BaseDirectory;
            // The loop climbs up from the test binaries until it reaches a folder that holds
            // stubs/notepad.exe. TrimEnd is needed because GetDirectoryName of a path that ends in
            // a separator returns the same folder.
            while (!File.Exists(Path.Combine(up, "stubs", "notepad.exe")))
                up = Path.GetDirectoryName(up.TrimEnd(Path.DirectorySeparatorChar));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(up, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

            string dir = TestDirs.NewTemp();
            string shown = Path.Combine(dir, "shown.txt");
            // The test expects the file named by NOTEPAD_OUT to end up holding the shown file's
            // text.
            Environment.SetEnvironmentVariable("NOTEPAD_OUT", shown);
            // Because of the space in the name, the text arrives only if the path reaches the
            // program as one argument.
            string file = Path.Combine(dir, "my notes.txt");
            File.WriteAllText(file, "hello notepad");

            Files.ShowFileInNotePad(file);

            // Notepad is not waited for
            for (int i = 0; i < 100 && !(File.Exists(shown) && new FileInfo(shown).Length > 0); i++)
                Thread.Sleep(100);
            // The loop before this allows up to 100 polls 100 ms apart, and it also waits for the
            // file to be non-empty, since the file can exist before it is written.
            Assert.Equal("hello notepad", File.ReadAllText(shown));
        }
    }
}
