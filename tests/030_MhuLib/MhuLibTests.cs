/*
 * Exercises the MhuLib helpers: recursive file copying with overwrite modes and retries, loading
 * and comparing version strings, host slot flags, and the run-once tracker's save and load round
 * trip. The copy tests shorten the private static RETRY_WAIT through reflection and restore it in
 * finally, because that field is shared by every caller in the process. To reach the failure paths
 * they make the destination immutable with chattr +i, or hold the source open exclusively.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using MhuLib;
using Xunit;

namespace Velneto.Tests.MhuLib
{
    [Collection("Cfg")]
    public class MhuLibTests
    {
        [Fact]
        public void CopyFilesCopiesTheTreeAndHonoursOverwriteMode()
        {
            using (TestConfig t = new TestConfig())
            {
                string src = t.PathOf("src"), dst = t.PathOf("dst");
                // dst/a.txt exists before copying so that the Never mode can be seen keeping it.
                t.File("src/a.txt", "new").File("src/sub/b.txt", "b").File("dst/a.txt", "old");

                // With Never, an existing destination file is kept, but new files such as
                // sub/b.txt are still copied and the call still reports success.
                Assert.True(FileCopier.CopyFiles(src, dst, OverwriteMode.Never));
                Assert.Equal("old", File.ReadAllText(Path.Combine(dst, "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(dst, "sub", "b.txt")));

                // Without a mode argument, the existing a.txt is overwritten.
                Assert.True(FileCopier.CopyFiles(src, dst));
                Assert.Equal("new", File.ReadAllText(Path.Combine(dst, "a.txt")));
            }
        }

        [Fact]
        public void CopyFilesRetriesAFileThatCannotBeWrittenThenReportsFailure()
        {
            FieldInfo wait = typeof(FileCopier).GetField("RETRY_WAIT", BindingFlags.NonPublic | BindingFlags.Static);
            object saved = wait.GetValue(null);
            using (TestConfig t = new TestConfig().File("src/a.txt", "new").File("dst/a.txt", "old"))
            {
                // An immutable destination refuses every write, even root's.
                Process.Start("chattr", "+i " + t.PathOf("dst/a.txt")).WaitForExit();
                // Setting RETRY_WAIT to 1 shortens each pause between retries, so the test does
                // not sit through the normal wait.
                wait.SetValue(null, 1);
                try
                {
                    Assert.False(FileCopier.CopyFiles(t.PathOf("src"), t.PathOf("dst")));
                    Assert.Equal("old", File.ReadAllText(t.PathOf("dst/a.txt")));
                }
                finally
                {
                    wait.SetValue(null, saved);
                    // The immutable flag is removed in finally; otherwise the file could not be
                    // deleted when TestConfig is disposed.
                    Process.Start("chattr", "-i " + t.PathOf("dst/a.txt")).WaitForExit();
                }
            }
        }

        [Fact]
        public void VersionLoadAcceptsTheLowercaseFormAndComparesFieldByField()
        {
            VersionInfo installed = new VersionInfo();
            VersionInfo media = new VersionInfo();

            // A lowercase v is accepted, and the SP2 and F123 parts do not disturb the three
            // numbers.
            Assert.True(installed.Load("core v3.6.3 SP2 F123"));
            Assert.Equal(3, installed.Major);
            Assert.Equal(6, installed.Minor);
            Assert.Equal(3, installed.Revision);

            Assert.True(media.Load("core V3.7.0 SP1 F1"));
            // 3.6.3 upgrades to 3.7.0 but not the other way round; an equal version counts as
            // upgradable only when the second argument is true.
            Assert.True(installed.IsUpgradable(media, false, true));
            Assert.False(media.IsUpgradable(installed, false, true));
            Assert.False(installed.IsUpgradable(installed, false, true));
            Assert.True(installed.IsUpgradable(installed, true, true));

            // Loading the same instance again resets fields missing from the string: Revision goes
            // from 3 to 0 and SP from 2 to 0.
            Assert.True(installed.Load("core v3.6"));
            Assert.Equal(0, installed.Revision);
            Assert.Equal(0, installed.SP);
        }

        [Fact]
        public void OnlySlotFourteenIsASatellite()
        {
            // Slot 14 yields IsSat; slot 3 does not, but it does yield IsBralaren.
            Assert.True(new HostInfo(14, "sat", "g").IsSat);
            Assert.False(new HostInfo(3, "kiosk", "g").IsSat);
            Assert.True(new HostInfo(3, "kiosk", "g").IsBralaren);
        }

        [Fact]
        public void RunOnceResultsAreSavedAndLoadedBack()
        {
            // Cleanup runs first and last, so data saved by earlier runs cannot change the count
            // of 2 or leak into later tests.
            RunOnceSuccessTracker.Cleanup();
            RunOnceSuccessTracker tracker = new RunOnceSuccessTracker();
            tracker.add(new RunOnceInfo("kiosk1", true, DateTime.Now));
            tracker.add(new RunOnceInfo("kiosk2", false, DateTime.Now));
            tracker.SaveData();

            RunOnceSuccessTracker loaded = new RunOnceSuccessTracker();
            // LoadData returns the number of entries read; the failed kiosk2 entry is loaded but
            // answers false, the same as a name that was never added.
            Assert.Equal(2, loaded.LoadData());
            Assert.True(loaded.successfulRunOnce("kiosk1"));
            Assert.False(loaded.successfulRunOnce("kiosk2"));
            Assert.False(loaded.successfulRunOnce("unknown"));
            RunOnceSuccessTracker.Cleanup();
        }

        [Fact]
        public void CopyFilesKeepsTheDestinationWhenTheSourceCannotBeRead()
        {
            FieldInfo wait = typeof(FileCopier).GetField("RETRY_WAIT", BindingFlags.NonPublic | BindingFlags.Static);
            object saved = wait.GetValue(null);
            using (TestConfig t = new TestConfig().File("src/a.txt", "new").File("dst/a.txt", "old"))
            using (new FileStream(t.PathOf("src/a.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                wait.SetValue(null, 1);
                try
                {
                    Assert.False(FileCopier.CopyFiles(t.PathOf("src"), t.PathOf("dst")));
                    // The destination keeps its old text, so a source that cannot be read leaves
                    // the existing file untouched.
                    Assert.Equal("old", File.ReadAllText(t.PathOf("dst/a.txt")));
                }
                finally
                {
                    wait.SetValue(null, saved);
                }
            }
        }
    }
}
