using System;
using System.IO;
using System.Linq;
using System.Threading;
using Velneto.PM.Views.FileSelection;
using Xunit;

namespace Velneto.Tests.Wpf
{
    public class FileSelectionTests
    {
        /// <summary>
        /// Each test gets its own folder under the temp path, so runs never see each other's files.
        /// </summary>
        private static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fileselection-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void AFolderListsItsSubfoldersAndTheFilesOfTheChosenKinds()
        {
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "holiday"));
            foreach (string name in new[] { "a.jpg", "b.png", "c.txt" })
                System.IO.File.WriteAllText(Path.Combine(dir, name), name);
            var fileSystem = new BralarenFileSystem();
            // Extensions match whether or not they are given with the leading dot.
            fileSystem.AddFileExtensions("jpg", ".png");
            // Listing runs in the background and FilesChanged is raised when it ends, so the test
            // blocks on this event for up to ten seconds.
            var filesChanged = new ManualResetEvent(false);
            fileSystem.FilesChanged += (s, e) => filesChanged.Set();

            fileSystem.BeginSetCurrentFolder(new DirectoryInfo(dir));

            Assert.True(filesChanged.WaitOne(10000));
            // The order of Files is not asserted, so the names are sorted before comparing; c.txt
            // is left out by its extension.
            Assert.Equal(new[] { "a.jpg", "b.png" }, fileSystem.Files.Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(new[] { "holiday" }, fileSystem.Folders.Select(f => f.Name));
        }

        [Fact]
        public void AFolderOfADriveListsItsPicturesInPathOrder()
        {
            string dir = NewFolder();
            foreach (string name in new[] { "b.jpg", "c.png", "a.jpg", "d.txt" })
                System.IO.File.WriteAllText(Path.Combine(dir, name), name);
            var model = new FileSystemModel { FileExtensions = new[] { "jpg", "png" } };
            var names = new System.Collections.Generic.List<string>();
            var done = new ManualResetEvent(false);
            // FileReady may be raised from worker threads, hence the lock around the shared list.
            model.FileReady += f => { lock (names) names.Add(f.Name); };
            model.EndSetSelectedFileContainer += c => done.Set();

            model.BeginSetSelectedFileContainer(new FileContainer("pictures", dir, null));

            Assert.True(done.WaitOne(10000));
            // Files were written as b, c, a and come back sorted by path; d.txt is not a chosen
            // kind.
            Assert.Equal(new[] { "a.jpg", "b.jpg", "c.png" }, names);
        }

        [Fact]
        public void ADeselectedOnlinePhotoKeepsItsDownloadForWhenItIsPickedAgain()
        {
            string dir = NewFolder();
            // OnMainThread invokes the delegate inline, so work the model sends to the main thread
            // runs on the calling thread.
            var model = new IprModel("ipr", null) { TempDirectory = dir, OnMainThread = (m, a) => m.DynamicInvoke(a) };
            var photo = new File<string>("Beach", "photo-1", "album-1", Path.Combine(dir, "thumb.jpg"));
            photo.HighResolutionFileName = Path.Combine(dir, "0001_0000000007_high.jpg");
            System.IO.File.WriteAllText(photo.HighResolutionFileName, "full size");

            model.RemoveSelectedFile(photo);

            // The removal finishes in the background, keeping the download under this suffixed
            // name instead of deleting it. The test polls for up to 100 × 50 ms = 5 s.
            string kept = photo.HighResolutionFileName + ".removed";
            for (int i = 0; i < 100 && !System.IO.File.Exists(kept); i++)
                Thread.Sleep(50);
            Assert.True(System.IO.File.Exists(kept));
            Assert.False(System.IO.File.Exists(photo.HighResolutionFileName));
        }
    }
}
