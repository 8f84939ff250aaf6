/*
 * Tests the file-selection screen: the online-account capture device's searcher listing albums and
 * photos with thumbnails and full-size copies, the controller without a device, the local folder
 * searcher's extension matching and single listing, and the shared task queue's clear,
 * stop-and-start and default behaviour. Searchers report results from background work through
 * PropertyCollectionChanged, so the tests collect items under a lock and poll with WaitFor. The
 * task queue is a process-wide singleton, so each queue test releases it before and after use,
 * starting from a fresh instance and leaving none behind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using FileSelectDevices;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.Common.Session;
using Velneto.PM.Views.FileSelect;
using Velneto.PM.Views.FileSelect.Forms;
using Velneto.PM.Views.FileSelect.Tasks;
using Velneto.RetailPlatform.Device;
using Xunit;
using Task = Velneto.PM.Views.FileSelect.Tasks.Task;
using TaskStatus = Velneto.PM.Views.FileSelect.Tasks.TaskStatus;
using ITask = Velneto.PM.Views.FileSelect.Tasks.ITask;

namespace Velneto.Tests.FileSelect
{
    [Collection("Cfg")]
    public class FileSelectTests
    {
        /// <summary>The screen's controller with the device given rather than looked up.</summary>
        private class Controller : FormSelectFilesController
        {
            private readonly IDevice _testDevice;

            public Controller(Navigator navigator, IDevice device) : base(navigator)
            {
                _testDevice = device;
            }

            /// <summary>
            /// Replaces the base lookup with the device given to the constructor, which lets a test
            /// pass null to reach the no-device path.
            /// </summary>
            protected override IDevice Device
            {
                get { return _testDevice; }
            }
        }

        /// <summary>
        /// Writes a blank bitmap of the given size and format, creating parent folders first; only
        /// its dimensions and format matter to the tests.
        /// </summary>
        private static void Picture(string path, int width, int height, ImageFormat format)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Bitmap bmp = new Bitmap(width, height))
            {
                bmp.Save(path, format);
            }
        }

        /// <summary>
        /// Polls up to 200 times at 50 ms intervals, about 10 seconds, and returns the condition's
        /// final value, so a timeout shows up as a failed assertion rather than an exception.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        [Fact]
        public void PhotosOfTheOnlineAccountArriveAsThumbnailsAndCopyAtFullSize()
        {
            using (TestConfig t = new TestConfig()
                .Set("DeviceManagerValues", "XmlDocConfigSet", @"{config}\Devices.xml", "ReadOnly")
                .File("Devices.xml", "<Configuration><Key Name=\"Devices\"><Key Name=\"IPR\"><Value Name=\"AccountFolder\">" + "{config}\\account" +
                    "</Value></Key></Key></Configuration>").Load())
            {
                Picture(t.PathOf("account/Holiday/beach.jpg"), 800, 600, ImageFormat.Jpeg);
                Picture(t.PathOf("account/Holiday/hill.jpg"), 400, 900, ImageFormat.Jpeg);
                Picture(t.PathOf("account/Party/cake.png"), 300, 300, ImageFormat.Png);
                IprCaptureDevice device = new IprCaptureDevice();
                Assert.True(device.InitObject("IPR", @"DeviceManagerValues\Devices\IPR"));
                Assert.True(device.InitDevice());

                Navigator navigator = new Navigator("FileSelect") { CurrentState = new State(Guid.NewGuid()) };
                SessionDAL.CreateSession(navigator.CurrentState.TaskId);
                // The filter names only JPEG extensions in mixed case, so cake.png is left out of
                // the files even though its album is listed.
                navigator.CurrentState[FormSelectFilesController.StateKey_FormSelectFilesController_FileExtensions] = ".jpg;.JPEG";
                navigator.CurrentState[FormSelectFilesController.StateKey_FileSelectTemporaryFilesDirectory] = t.PathOf("scratch");
                Controller controller = new Controller(navigator, device);
                // The searcher is read from the controller only after ViewActivated, which is when
                // the controller builds it from the device.
                controller.ViewActivated();

                FileSearcher searcher = controller.Searcher;
                Assert.IsType<IprFileSearcher>(searcher);
                List<IFile> files = new List<IFile>();
                List<IFileContainer> albums = new List<IFileContainer>();
                // Items can arrive on another thread; the one lock on files guards both lists.
                searcher.PropertyCollectionChanged += (s, e) =>
                {
                    lock (files)
                    {
                        if (e.CollectionPropertyName == "Files") files.Add((IFile)e.Item);
                        if (e.CollectionPropertyName == "FileContainers") albums.Add((IFileContainer)e.Item);
                    }
                };
                searcher.Init();
                searcher.Activate();
                // Waits first for two files and then for searching to end, so anything reported
                // late would still appear in the comparisons below.
                Assert.True(WaitFor(() => { lock (files) return files.Count == 2; }));
                Assert.True(WaitFor(() => !searcher.IsSearching));

                // Both albums are listed; only the JPEG photos are files, each with a thumbnail of
                // at most 160 pixels downloaded to the scratch folder.
                Assert.Equal(new[] { "Holiday", "Party" }, albums.Select(a => a.DisplayText).OrderBy(n => n).ToArray());
                Assert.Equal(new[] { "beach", "hill" }, files.Select(f => f.DisplayText).OrderBy(n => n).ToArray());
                foreach (IFile file in files)
                {
                    Assert.StartsWith(t.PathOf("scratch"), file.ThumbnailFileName);
                    using (Image thumb = Image.FromFile(file.ThumbnailFileName))
                    {
                        // Only the longer side is checked: an 800x600 photo must give a thumbnail
                        // whose 800 side has become 160.
                        Assert.Equal(160, Math.Max(thumb.Width, thumb.Height));
                    }
                }

                // Copying a photo downloads its full-size rendition.
                IFile hill = files.Single(f => f.DisplayText == "hill");
                // The copy runs as a queued task; on completion the progress reads 100 and
                // HighResolutionFileName points at the download.
                ITask copy = hill.CopyHighResolutionFileAsync();
                Assert.True(WaitFor(() => copy.Status == TaskStatus.Completed));
                Assert.Equal(100, hill.HighResolutionCopyProgress);
                using (Image full = Image.FromFile(hill.HighResolutionFileName))
                {
                    // The full-size file keeps the original 400x900, unlike its 160-pixel
                    // thumbnail.
                    Assert.Equal(new Size(400, 900), full.Size);
                }
                searcher.Delete();
            }
        }

        [Fact]
        public void WithoutACaptureDeviceTheScreenGetsNoSearcher()
        {
            Navigator navigator = new Navigator("FileSelect") { CurrentState = new State(Guid.NewGuid()) };
            SessionDAL.CreateSession(navigator.CurrentState.TaskId);
            // A null device reaches the controller's no-device path through the Device override.
            Controller controller = new Controller(navigator, null);

            controller.ViewActivated();

            Assert.Null(controller.Searcher);
        }

        [Fact]
        public void TheFilesOfAnOpenedFolderArriveWhateverTheCaseOfTheirExtension()
        {
            using (TestConfig t = new TestConfig())
            {
                // An uppercase .JPG must match the lowercase "jpg" filter, while notes.txt must be
                // left out.
                Picture(t.PathOf("card/a.JPG"), 40, 30, ImageFormat.Jpeg);
                Picture(t.PathOf("card/b.png"), 40, 30, ImageFormat.Png);
                System.IO.File.WriteAllText(t.PathOf("card/notes.txt"), "not a picture");
                SystemFileSearcher searcher = new SystemFileSearcher
                {
                    Data = new SystemFileSearcher.SearcherData(new DriveInfo(Path.GetPathRoot(t.Dir)), new[] { "jpg", "png" }),
                    TempDirectory = t.PathOf("scratch")
                };
                List<IFile> files = new List<IFile>();
                searcher.PropertyCollectionChanged += (s, e) => { lock (files) files.Add((IFile)e.Item); };
                searcher.Init();
                FileContainer card = new FileContainer(new DirectoryInfo(t.PathOf("card")));

                // Selecting the folder starts its search; card.IsSearched turns true once it
                // finishes, and each file found carries the folder's ID as SortFileContainerID.
                searcher.FileContainerSelected(card);

                Assert.True(WaitFor(() => card.IsSearched));
                Assert.Equal(new[] { "a.JPG", "b.png" }, files.Select(f => f.DisplayText).OrderBy(n => n).ToArray());
                Assert.Equal(2, card.FileCount);
                Assert.All(files, f => Assert.Equal(card.ID, f.SortFileContainerID));
                searcher.Delete();
            }
        }

        private class FolderSearcher : SystemFileSearcher
        {
            /// <summary>
            /// Makes the base class's protected search callable from the test.
            /// </summary>
            public void SearchFolder(IFileContainer folder)
            {
                SearchForFirstAndQueueSearchForFiles(folder);
            }
        }

        [Fact]
        public void AFolderWhosePictureFollowsOtherFilesListsItOnce()
        {
            using (TestConfig t = new TestConfig())
            {
                Picture(t.PathOf("card/photo.jpg"), 40, 30, ImageFormat.Jpeg);
                // Adds text notes until the directory's first enumerated file is a .txt, so the
                // picture is not the first file the enumeration returns.
                for (int i = 0; new DirectoryInfo(t.PathOf("card")).EnumerateFiles().First().Extension != ".txt"; i++)
                    System.IO.File.WriteAllText(t.PathOf("card/note" + i + ".txt"), "not a picture");
                FolderSearcher searcher = new FolderSearcher
                {
                    Data = new SystemFileSearcher.SearcherData(new DriveInfo(Path.GetPathRoot(t.Dir)), new[] { "jpg" }),
                    TempDirectory = t.PathOf("scratch")
                };
                List<IFile> files = new List<IFile>();
                // Only IFile items are collected; events for other item types pass through the
                // same handler and are ignored.
                searcher.PropertyCollectionChanged += (s, e) => { if (e.Item is IFile) lock (files) files.Add((IFile)e.Item); };
                searcher.Init();
                FileContainer card = new FileContainer(new DirectoryInfo(t.PathOf("card")));

                searcher.SearchFolder(card);

                Assert.True(WaitFor(() => card.IsSearched));
                // A single file and a FileCount of 1 show that the picture, found after the notes,
                // is not reported twice.
                Assert.Single(files);
                Assert.Equal(1, card.FileCount);
                searcher.Delete();
            }
        }

        [Fact]
        public void ClearCancelsTheQueuedTasksWithoutWaiting()
        {
            // Releasing first gives the test a new queue rather than one left over by another
            // test.
            TaskQueue.ReleaseTaskQueue();
            TaskQueue queue = TaskQueue.GetTaskQueue();
            ManualResetEventSlim gate = new ManualResetEventSlim(false);
            // The blocking task waits on the gate for up to 5 seconds, so a Clear that returns in
            // under 5 seconds shows it did not wait for the running task.
            Task blocking = new Task(x => gate.Wait(5000), 10);
            Task queued = new Task(x => { }, 20);
            queue.AddTask(blocking);
            queue.AddTask(queued);
            // Waiting until the first task is active ensures the second is still queued when Clear
            // runs.
            Assert.True(WaitFor(() => blocking.Status == TaskStatus.Active));

            DateTime start = DateTime.Now;
            queue.Clear();

            Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(5));
            Assert.Equal(TaskStatus.Canceled, queued.Status);
            // Opening the gate lets the blocking task finish before the queue is released.
            gate.Set();
            TaskQueue.ReleaseTaskQueue();
        }

        [Fact]
        public void AStoppedQueueRunsTasksAgainAfterStart()
        {
            TaskQueue.ReleaseTaskQueue();
            TaskQueue queue = TaskQueue.GetTaskQueue();
            queue.StopAsync().Wait();
            // A short pause after stopping, before Start is called again; the task added after
            // Start must still complete.
            Thread.Sleep(200);

            queue.Start();
            Task task = new Task(x => { }, 20);
            queue.AddTask(task);

            Assert.True(WaitFor(() => task.Status == TaskStatus.Completed));
            TaskQueue.ReleaseTaskQueue();
        }

        [Fact]
        public void AQueueWithoutALogTakesAndRunsTasks()
        {
            TaskQueue.ReleaseTaskQueue();
            Task task = new Task(x => { }, 100);

            // GetTaskQueue after a release creates a fresh queue without arguments, and a task
            // added to it must run to completion.
            TaskQueue.GetTaskQueue().AddTask(task);

            Assert.True(WaitFor(() => task.Status == TaskStatus.Completed));
            TaskQueue.ReleaseTaskQueue();
        }
    }
}
