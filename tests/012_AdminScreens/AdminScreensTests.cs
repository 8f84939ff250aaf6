using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Microsoft.Win32;
using Velneto.DPS.Admin;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.Tests.Admin;
using Xunit;

namespace Velneto.Tests.AdminScreens
{
    /// <summary>The remaining admin screens of 012, each opened from the admin menu of the program.</summary>
    [Collection("Cfg")]
    public class AdminScreensTests
    {
        const string AdminPassword = "kiosk2026";

        /// <summary>
        /// Runs a test on its own STA thread: a program that ends calls Application.Exit, which
        /// leaves its thread's message queue unusable for the windows of later tests.
        /// </summary>
        static void OnOwnThread(Action test)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try { test(); }
                catch (Exception ex) { failure = ex; }
            });
            // Windows Forms windows and the message loop need an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        static AdminSession Menu()
        {
            return Login(new AdminSession());
        }

        static AdminSession Login(AdminSession admin)
        {
            admin.Start().Login(AdminPassword);
            return admin;
        }

        static void Click(Control form, string name)
        {
            AdminSession.Click(AdminSession.Find<Control>(form, name));
        }

        /// <summary>Records the exceptions that reach the message loop while it runs.</summary>
        sealed class LoopErrors : IDisposable
        {
            public string Text = "";
            readonly ThreadExceptionEventHandler _handler;

            public LoopErrors()
            {
                // Messages build up in order. Empty text means no exception reached the loop.
                _handler = (s, e) => Text += e.Exception.Message;
                Application.ThreadException += _handler;
            }

            public void Dispose()
            {
                // ThreadException is a static event, so the handler is removed once the test ends.
                Application.ThreadException -= _handler;
            }
        }

        /// <summary>Answers the message boxes as they open, one button each in turn, and records their messages.</summary>
        static System.Collections.Generic.List<string> AnswerBoxes(params int[] buttons)
        {
            System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<Form> answered = new System.Collections.Generic.List<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // Boxes already answered are skipped, because a clicked box can still be visible
                // at the next tick.
                KioskMessageBox box = Application.OpenForms.OfType<KioskMessageBox>().FirstOrDefault(b => b.Visible && !answered.Contains(b));
                if (box == null)
                    return;
                answered.Add(box);
                messages.Add(box.MessageDatabaseKey);
                // The timer stops after the last given answer, so later boxes stay open.
                if (messages.Count == buttons.Length)
                    timer.Dispose();
                // messages.Count - 1 is this box's index. With buttons (1, 0), the first box gets
                // button1 and the second button0.
                AdminSession.Click(AdminSession.Find<Control>(box, "button" + buttons[messages.Count - 1]));
            };
            timer.Start();
            return messages;
        }

        [Fact]
        public void BackupSchedulesTheIncrementalBackupAndRestarts()
        {
            OnOwnThread(() =>
            {
                // The test writes a value under the current user's RunOnce key in the registry and
                // removes it afterwards.
                const string runOnce = @"Software\Microsoft\Windows\CurrentVersion\RunOnce";
                using (AdminSession admin = Menu())
                {
                    admin.Press("FormAdminMain.BackupSystem");
                    Assert.IsType<FormBackupSystem>(admin.View);
                    Click(admin.View, "btnCancel");
                    Assert.IsType<FormSelectAdminFunction>(admin.View);

                    admin.Press("FormAdminMain.BackupSystem");
                    try
                    {
                        // OK schedules the backup and ends the program, so it is pressed inside
                        // the loop.
                        Assert.True(admin.RunUntilExit(() => Click(admin.View, "btnOK")));
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runOnce))
                            Assert.Equal(@"e:\Installer\ScheduleInrcBackup_APEX.bat", key.GetValue("ScheduleIncrBackup"));
                    }
                    finally
                    {
                        // The value is removed even when the test fails, so it does not stay in
                        // the user's registry.
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runOnce, true))
                            if (key != null)
                                key.DeleteValue("ScheduleIncrBackup", false);
                    }
                }
            });
        }

        [Fact]
        public void RestoreRunsTheRestoreToolWhenAPointIsFoundAndGoesBackOnce()
        {
            OnOwnThread(() =>
            {
                string restored = Path.Combine(Path.GetTempPath(), "restored-" + Guid.NewGuid().ToString("N"));
                using (AdminSession admin = Menu())
                using (LoopErrors errors = new LoopErrors())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("Tools"));
                    // The check tool writes Restore/RestorePoint. That file is what makes a
                    // restore point count as found.
                    File.Move(admin.Script("check.sh", admin.Dir.PathOf("Restore/RestorePoint")), admin.Dir.PathOf("Tools/checkrestorepoint"));
                    // Restore must exist before the check tool runs, or it cannot write its file.
                    Directory.CreateDirectory(admin.Dir.PathOf("Restore"));
                    File.Move(admin.Script("restore.sh", restored), admin.Dir.PathOf("Tools/restorelatestpoint"));

                    string[] found = AdminSession.AnswerNextBox(1);
                    admin.Press("FormAdminMain.RestoreSystem");
                    // The condition never holds, so this pumps messages for the full five seconds.
                    // Any late work then has time to show before the checks.
                    AdminSession.WaitFor(() => false);
                    // Button 1 declines the restore: the menu returns and the restore tool does
                    // not run. Button 0 below runs it.
                    Assert.Equal("FormSetupRapidRestore.RestorePointFound", found[0]);
                    Assert.IsType<FormSelectAdminFunction>(admin.View);
                    Assert.Equal("", errors.Text);
                    Assert.False(File.Exists(restored));

                    AdminSession.AnswerNextBox(0);
                    admin.Press("FormAdminMain.RestoreSystem");
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                    Assert.True(File.Exists(restored));
                    Assert.Equal("", errors.Text);
                }
                File.Delete(restored);
            });
        }
        [Fact]
        public void CleanSystemDeletesTheTidyProfilesFiles()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    // A stale file under Temp is what the cleaning must remove.
                    Directory.CreateDirectory(admin.Dir.PathOf("Temp/old"));
                    File.WriteAllText(admin.Dir.PathOf("Temp/old/file.tmp"), "x");
                    admin.Press("FormAdminMain.CleanSystem");
                    Assert.IsType<FormCleanSystem>(admin.View);

                    Click(admin.View, "_startButton");
                    Assert.True(AdminSession.WaitFor(() => !File.Exists(admin.Dir.PathOf("Temp/old/file.tmp"))));
                    // Save is enabled only once cleaning has finished.
                    Assert.True(AdminSession.WaitFor(() => AdminSession.Find<Control>(admin.View, "btnSave").Enabled));
                    Click(admin.View, "btnSave");
                    Assert.IsType<FormSelectAdminFunction>(admin.View);
                }
            });
        }

        [Fact]
        public void CheckDiskCountsTheDiskEventsAndSchedulesACheckWithARestart()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("EventLogs/System"));
                    // Only the disk event from a day ago counts. The one from thirty days ago and
                    // the network line do not, so the count is 1.
                    File.WriteAllLines(admin.Dir.PathOf("EventLogs/System/system.log"), new[] {
                        DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss") + " Disk: bad block on sda",
                        DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss") + " Disk: bad block on sda",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " Network up" });
                    admin.Press("FormAdminMain.CheckDisk");
                    Assert.IsType<FormSetupCheckDisk>(admin.View);
                    Assert.Equal(1, ((FormSetupCheckDiskController)admin.View.Controller).NumberOfErrors);

                    // Button 0 declines the check, and no forcefsck file is written.
                    AnswerBoxes(0);
                    Click(admin.View, "_checkdisk");
                    Assert.False(File.Exists(admin.Dir.PathOf("Temp/CheckDisk/forcefsck")));

                    System.Collections.Generic.List<string> boxes = null;
                    // (1, 0) confirms the check and then acknowledges the reboot notice. The
                    // program then exits.
                    Assert.True(admin.RunUntilExit(() => { boxes = AnswerBoxes(1, 0); Click(admin.View, "_checkdisk"); }));
                    Assert.Equal("FormSetupCheckDisk.ChkdskNeedsReboot", boxes[1]);
                    Assert.True(File.Exists(admin.Dir.PathOf("Temp/CheckDisk/forcefsck")));
                }
            });
        }

        [Fact]
        public void SaveSettingsBurnsTheSettingsGroupsToABlankDisc()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    // With no Media/Disc folder there is no medium. Once the folder exists, the
                    // settings are written into it.
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(1);
                    admin.Press("FormAdminMain.SaveSettings");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.NoMediaLoaded", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));

                    Directory.CreateDirectory(admin.Dir.PathOf("Media/Disc"));
                    boxes = AnswerBoxes(0);
                    admin.Press("FormAdminMain.SaveSettings");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.WritingSuccessful", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                    Assert.True(File.Exists(admin.Dir.PathOf("Media/Disc/Admin/SetupPrivate.xml")));
                }
            });
        }

        [Fact]
        public void SettingsSavedToTheSafeAreaAreLoadedBack()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(0);
                    admin.Press("FormAdminMain.SaveSettingsToSafeArea");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.WritingToSafeAreaSuccessful", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));

                    // The value is changed after the save. Loading from the safe area must bring
                    // back the saved "CD".
                    Cfg.SetString(@"DVDAutoloaderSettings\Media", "MediaType", "DVD");
                    boxes = AnswerBoxes(0);
                    admin.Press("FormAdminMain.LoadSettingsFromSafeArea");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.ResartSystem.Confirm", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                    Assert.Equal("CD", Cfg.GetString(@"DVDAutoloaderSettings\Media", "MediaType"));
                }
            });
        }

        [Fact]
        public void LoadingFromACdNeedsASettingsDiscInACdDrive()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    // Without a settings disc, loading reports a bad or missing disc.
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(1);
                    admin.Press("FormAdminMain.LoadSettings");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.BadOrNoLoadDisc", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                }
            });
        }

        /// <summary>No CD drive exists here: the disc stands as a folder where the drive look-up would have put it.</summary>
        [Fact]
        public void ASettingsDiscIsRecognisedByItsVersionFileAndCopiedWhole()
        {
            // The test runs on the xUnit thread: it opens no window and no message loop.
            using (AdminSession admin = new AdminSession())
            {
                string disc = admin.Dir.PathOf("Disc");
                Directory.CreateDirectory(Path.Combine(disc, "Admin"));
                File.WriteAllText(Path.Combine(disc, "version.txt"), "Settings 1.0\n");
                File.WriteAllText(Path.Combine(disc, "Admin", "SetupPrivate.xml"), "<Config/>");
                FormCommonAdminProgressBaseController controller = new FormCommonAdminProgressBaseController(null);
                const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // m_cdDevice is set to the folder where the drive look-up would have put the disc.
                typeof(FormCommonAdminProgressBaseController).GetField("m_cdDevice", hidden).SetValue(controller, disc);

                Assert.True((bool)typeof(FormCommonAdminProgressBaseController).GetMethod("IsDPS900SettingsCD", hidden).Invoke(controller, null));
                string target = admin.Dir.PathOf("Load");
                Directory.CreateDirectory(target);
                typeof(FormCommonAdminProgressBaseController).GetMethod("CopyFilesFromCD", hidden).Invoke(controller, new object[] { target });
                Assert.Equal("<Config/>", File.ReadAllText(Path.Combine(target, "Admin", "SetupPrivate.xml")));
                // The whole disc is copied, version file included.
                Assert.True(File.Exists(Path.Combine(target, "version.txt")));
            }
        }

        [Fact]
        public void CopyDiagnosticsRunsTheDiagnosticsToolAndBurnsItsResult()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("Tools"));
                    Directory.CreateDirectory(admin.Dir.PathOf("Diagnostics/Result"));
                    // The tool writes diags.txt into Diagnostics/Result, so that folder is created
                    // first.
                    File.Move(admin.Script("diags.sh", admin.Dir.PathOf("Diagnostics/Result/diags.txt")), admin.Dir.PathOf("Tools/creatediags"));
                    Directory.CreateDirectory(admin.Dir.PathOf("Media/Disc"));
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(0);
                    admin.Press("FormAdminMain.CopyDiagnostics");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.WritingSuccessful", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                    Assert.True(File.Exists(admin.Dir.PathOf("Media/Disc/diags.txt")));
                }
            });
        }

        [Fact]
        public void CopyDiagnosticsWithoutTheToolsOutputReportsItAndBurnsNothing()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("Tools"));
                    // The tool writes outside Diagnostics/Result, so the tool has no output.
                    File.Move(admin.Script("diags.sh", admin.Dir.PathOf("nothing.txt")), admin.Dir.PathOf("Tools/creatediags"));
                    Directory.CreateDirectory(admin.Dir.PathOf("Media/Disc"));
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(1);
                    admin.Press("FormAdminMain.CopyDiagnostics");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormDiagnostics.DiagsGenErrorMsg", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                    // Half a second more of messages shows that no second box opens and nothing is
                    // written to the disc.
                    Thread.Sleep(500);
                    Application.DoEvents();
                    Assert.Equal(1, boxes.Count);
                    Assert.Empty(Directory.GetFileSystemEntries(admin.Dir.PathOf("Media/Disc")));
                }
            });
        }

        [Fact]
        public void CopyActivityLogBurnsTheDiagnosticsFolder()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("Diagnostics"));
                    File.WriteAllText(admin.Dir.PathOf("Diagnostics/report.txt"), "report");
                    Directory.CreateDirectory(admin.Dir.PathOf("Media/Disc"));
                    admin.Press("FormAdminMain.ViewActivityLog");
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(0);
                    // btnAction1 on the activity log view starts the copy.
                    AdminSession.Click(AdminSession.Find<Control>(admin.View, "btnAction1"));
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.WritingSuccessful", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                    Assert.True(File.Exists(admin.Dir.PathOf("Media/Disc/report.txt")));
                }
            });
        }

        [Fact]
        public void KpkSettingsLoadRefusesGroupsOutsideTheAllowedList()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = new AdminSession())
                {
                    // The search text must match the shipped graph exactly. Otherwise Replace
                    // changes nothing and the node keeps its empty group list.
                    admin.Graph("Mode=\"LOADKPKSETTINGS\" TitleKey=\"FormCommonAdminProgress.LoadKPKSettings\" SettingGroups=\"\"", "Mode=\"LOADKPKSETTINGS\" TitleKey=\"FormCommonAdminProgress.LoadKPKSettings\" SettingGroups=\"Admin,Passwords\"");
                    Login(admin);
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(1);
                    admin.Press("FormAdminMain.LoadKPKSettings");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormBackupRestore.LoadErrorMsg", boxes[0]);
                }
            });
        }
        static T Field<T>(object owner, string name)
        {
            // Reads a field by reflection for controls that are not reached by name through
            // Controls.Find.
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void DeviceHealthCheckShowsMemoryDisksAndDevicesAndStampsTheConfigChange()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    admin.Press("FormAdminMain.DevHealthChecks");
                    Assert.IsType<FormDevHealthChecks>(admin.View);
                    KioskFormBase view = admin.View;
                    Assert.True(AdminSession.WaitFor(() => AdminSession.Find<Control>(view, "btnSave").Visible));

                    // Column 1 of the memory label is the size, and it must not read "0 MB".
                    string[] memory = Field<TabularTransparentLabel>(view, "physicalMemoryLabel").FieldValues;
                    Assert.NotEqual("0 MB", memory[1]);
                    // The first disk label must name the root "/".
                    Assert.Equal("/", AdminSession.Find<TabularTransparentLabel>(view, "diskLabel0").FieldValues[0]);
                    ListView devices = Field<ListView>(view, "listView1");
                    // Column 3 of the device list holds the device name.
                    Assert.Contains(devices.Items.Cast<ListViewItem>(), item => item.SubItems[3].Text == "BORDERCDROMREADERDEVICE");

                    Click(view, "btnSave");
                    Assert.IsType<FormSelectAdminFunction>(admin.View);
                    // Saving stamps the controller's name as the last writer of the configuration.
                    Assert.Equal("FormDevHealthCheckController", Cfg.GetString("ConfigMonitorValues", "LastChangedBy"));
                }
            });
        }

        [Fact]
        public void DeviceHealthCheckResetIsEnabledOnlyWhenConfirmed()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    // Button 1 declines, so ResetHC stays off. Button 0 below confirms and turns
                    // it on.
                    AnswerBoxes(1);
                    admin.Press("FormAdminMain.DevHealthCheckReset");
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                    Assert.False(Velneto.PM.EnablerManagement.EnablerManager.IsApplicationEnabled("ResetHC"));

                    System.Collections.Generic.List<string> boxes = AnswerBoxes(0);
                    admin.Press("FormAdminMain.DevHealthCheckReset");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1 && admin.View is FormSelectAdminFunction));
                    Assert.Equal("Setup.ResetDevHealthCheck.Confirm", boxes[0]);
                    Assert.True(Velneto.PM.EnablerManagement.EnablerManager.IsApplicationEnabled("ResetHC"));
                }
            });
        }
        [Fact]
        public void NetworkHealthCheckTestsTheOrderSourcesSavesTheResultsAndEndsEvenOnAMalformedSource()
        {
            OnOwnThread(() =>
            {
                using (System.Net.HttpListener server = new System.Net.HttpListener())
                using (AdminSession admin = Menu())
                {
                    server.Prefixes.Add("http://127.0.0.1:8099/");
                    server.Start();
                    // The listener answers only one request, with status 200.
                    server.BeginGetContext(r => { var c = server.EndGetContext(r); c.Response.StatusCode = 200; c.Response.Close(); }, null);
                    Cfg.SetString(@"OnlineOrderSources\Web.de", "MultipleOnlineSources", "true");
                    Cfg.SetString(@"OnlineOrderSources\Web.de\OnlineSources\Pix", "Url", "http://127.0.0.1:8099/");

                    admin.Press("FormAdminMain.NetworkHealthChecks");
                    Assert.IsType<FormNetworkHealthChecks>(admin.View);
                    Assert.NotEmpty(Field<ListBox>(admin.View, "ipconfigOutput").Items);

                    Control testAll = AdminSession.Find<Control>(admin.View, "btnTestAll");
                    AdminSession.Click(testAll);
                    // Test All stays disabled while the tests run. It is enabled again when they
                    // end.
                    Assert.True(AdminSession.WaitFor(() => testAll.Enabled));
                    Assert.Equal("Success", Cfg.GetString(@"NetworkHealthChecks\Shop", "LastStatus"));
                    // Shop must report Success. Pix, though given a URL, must be recorded as
                    // Unused.
                    Assert.Equal("Unused", Cfg.GetString(@"NetworkHealthChecks\Pix", "LastStatus"));

                    Click(admin.View, "btnSave");
                    Assert.IsType<FormSelectAdminFunction>(admin.View);
                }
            });
        }
        [Fact]
        public void DiscDispenserMediaTypeIsOfferedWithTheAutoloaderAndSaved()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    // Without DVDAutoloader enabled, the entry is not in the menu, so Press
                    // throws. After enabling it, starting over shows the menu with the entry.
                    Assert.Throws<InvalidOperationException>(() => admin.Press("FormAdminMain.DVDDispenserSetup"));
                    Velneto.PM.EnablerManagement.EnablerManager.EnableThis("DVDAutoloader");
                    admin.View.HandleStartOver();

                    admin.Press("FormAdminMain.DVDDispenserSetup");
                    Assert.IsType<FormDVDDispenserSetup>(admin.View);
                    Click(admin.View, "btnEnableArchiveDVD");
                    Click(admin.View, "btnSave");
                    Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);
                    Assert.Equal("ArchiveDVD", Cfg.GetString(@"DVDAutoloaderSettings\Media", "MediaType"));
                }
            });
        }

        [Fact]
        public void PictureDvdSetupTurnsTheFeatureOnWithARestart()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    admin.Press("FormAdminMain.PictureDVDSetup");
                    Assert.IsType<FormPictureDVDSetup>(admin.View);
                    Click(admin.View, "imageToggleButton_EnablePMDVD");
                    Click(admin.View, "btnEnable_DvdFormatPAL");

                    // The first save is declined, so the device stays off. The confirmed second
                    // save ends the program.
                    AnswerBoxes(0);
                    Click(admin.View, "btnSave");
                    Assert.False(Velneto.PM.EnablerManagement.EnablerManager.IsDeviceEnabled("PictureDVD"));

                    System.Collections.Generic.List<string> boxes = null;
                    Assert.True(admin.RunUntilExit(() => { boxes = AnswerBoxes(1); Click(admin.View, "btnSave"); }));
                    Assert.Equal("FormSystemConfig.RestartNeeded", boxes[0]);
                    Assert.True(Velneto.PM.EnablerManagement.EnablerManager.IsDeviceEnabled("PictureDVD"));
                    Assert.True(Cfg.GetBool(@"PictureDVDSettings\Features", "MovieEnabled", false));
                    Assert.Equal("PAL", Cfg.GetString(@"PictureDVDSettings\Video", "DVDFormat"));
                }
            });
        }

        [Fact]
        public void InstallDvdMusicShowsTheDiskUsageAndAddAllAsksToAdd()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    admin.Press("FormAdminMain.InstallDVDMusic");
                    Assert.IsType<FormInstallDVDMusic>(admin.View);
                    Assert.EndsWith("%", AdminSession.Find<TextBox>(admin.View, "editDiskUsage").Text);
                    ControllerBase controller = (ControllerBase)admin.View.Controller;

                    Click(admin.View, "btnInstallAll");
                    // Install All sets InstallMusicType to "Add" in the controller state.
                    Assert.Equal("Add", controller.State["InstallMusicType"]);
                }
            });
        }

        [Fact]
        public void LargeImageSetSortIsSaved()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    admin.Press("FormAdminMain.LargeImageSetSetup");
                    Assert.IsType<FormLargeImageSetSetup>(admin.View);
                    Click(admin.View, "btnEnableSortDate");
                    Click(admin.View, "btnSave");
                    Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);
                    Assert.Equal("SortByDate", Cfg.GetString(@"DPSAppObjectsSettings\EnterOrder", "LargeImageSetSortViewMode"));
                }
            });
        }
        [Fact]
        public void LaminateDownloadIsRefusedWhileOrdersAreActiveAndCopiesTheChosenPattern()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("Media/Laminate"));
                    File.WriteAllText(admin.Dir.PathOf("Media/Laminate/Matte.pat"), "matte");
                    Directory.CreateDirectory(admin.Dir.PathOf("Printers/Printer1"));
                    Action<int> orderStatus = status =>
                    {
                        new Velneto.RetailPlatform.BusinessObjects.BOFactory();
                        using (Mono.Data.Sqlite.SqliteConnection conn = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + admin.Dir.PathOf("Data/Kiosk.sqlite") + ";Version=3"))
                        using (Mono.Data.Sqlite.SqliteCommand cmd = new Mono.Data.Sqlite.SqliteCommand("INSERT OR REPLACE INTO [Order] (orderid, status) VALUES (1, @status)", conn))
                        {
                            cmd.Parameters.AddWithValue("@status", status);
                            conn.Open();
                            cmd.ExecuteNonQuery();
                        }
                    };
                    // A status one above eStsComplete counts as an active order and the screen
                    // refuses to open. At eStsComplete it opens. INSERT OR REPLACE keeps a single
                    // row with id 1.
                    orderStatus((int)Velneto.RetailPlatform.BusinessObjects.eStatus.eStsComplete + 1);
                    string[] refused = AdminSession.AnswerNextBox(0);
                    admin.Press("FormAdminMain.LaminateDownload");
                    Assert.Equal("FormLaminateDownload.CantEnterActiveOrders", refused[0]);
                    Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);

                    orderStatus((int)Velneto.RetailPlatform.BusinessObjects.eStatus.eStsComplete);
                    admin.View.HandleStartOver();
                    admin.Press("FormAdminMain.LaminateDownload");
                    Assert.IsType<FormLaminateDownload>(admin.View);

                    Click(admin.View, "btnAgent1");
                    Click(admin.View, "Install");
                    // Exactly one pattern file is copied into Printer1, and Matte is stored as the
                    // default pattern.
                    Assert.True(AdminSession.WaitFor(() => Directory.GetFiles(admin.Dir.PathOf("Printers/Printer1")).Length == 1));
                    Assert.True(AdminSession.WaitFor(() => Cfg.GetString("LaminatePatternDownloaderPrivate", "DefaultPattern") == "Matte"));
                }
            });
        }

        [Fact]
        public void CitrixRemoteAssistanceRunsTheClientForTheChosenRepresentative()
        {
            OnOwnThread(() =>
            {
                string marker = Path.Combine(Path.GetTempPath(), "citrix-" + Guid.NewGuid().ToString("N"));
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("Tools"));
                    File.Move(admin.Script("client.sh", marker), admin.Dir.PathOf("Tools/citrixclient"));
                    admin.Press("FormAdminMain.CitrixRemote");
                    Assert.IsType<FormCitrixRemote>(admin.View);
                    Control agent = AdminSession.Find<Control>(admin.View, "btnAgent1");
                    // The agent button is pressed only once it is shown and enabled.
                    Assert.True(AdminSession.WaitFor(() => agent.Visible && agent.Enabled));

                    Click(admin.View, "btnAgent1");
                    Assert.True(AdminSession.WaitFor(() => File.Exists(marker)));
                    Click(admin.View, "btnSave");
                    Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);
                }
                File.Delete(marker);
            });
        }

        [Fact]
        public void RemoteManagementClientIsDownloadedAgainAndInstalled()
        {
            OnOwnThread(() =>
            {
                string marker = Path.Combine(Path.GetTempPath(), "rbm-" + Guid.NewGuid().ToString("N"));
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("RBM/Client"));
                    File.Move(admin.Script("install.sh", marker), admin.Dir.PathOf("RBM/Client/install.sh"));
                    admin.Press("FormAdminMain.RBMFlushNFill");
                    Assert.IsType<FormRBMFlushNFill>(admin.View);

                    Click(admin.View, "btnDownload");
                    Assert.True(AdminSession.WaitFor(() => File.Exists(marker)));
                    // The client is copied to Temp/RBMClient as well as run.
                    Assert.True(File.Exists(admin.Dir.PathOf("Temp/RBMClient/install.sh")));
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormRBMFlushNFill));
                    Click(admin.View, "btnSave");
                    Assert.IsType<FormSelectAdminFunction>(admin.View);
                    // The program keeps running after the install.
                    Assert.False(admin.Container.IsDisposed);
                }
                File.Delete(marker);
            });
        }

        [Fact]
        public void RemoteManagementDownloadErrorReturnsFromTheProgressScreen()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    // With no RBM/Client folder, the download fails. Exactly one transfer error
                    // box shows, and the screen returns to FormRBMFlushNFill.
                    admin.Press("FormAdminMain.RBMFlushNFill");
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(0);
                    Click(admin.View, "btnDownload");
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormRBMFlushNFill));
                    Assert.Equal(new[] { "FormRBMFlushNFill.DMDTransferError" }, boxes);
                }
            });
        }
        [Fact]
        public void PrintScannerCalibrationScansTheTarget()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    Directory.CreateDirectory(admin.Dir.PathOf("Media"));
                    using (System.Drawing.Bitmap target = new System.Drawing.Bitmap(64, 64))
                    {
                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(target))
                        {
                            g.Clear(System.Drawing.Color.White);
                            // The target is a 64×64 white image whose left 32 columns are black.
                            g.FillRectangle(System.Drawing.Brushes.Black, 0, 0, 32, 64);
                        }
                        target.Save(admin.Dir.PathOf("Media/CalibrationTarget.png"), System.Drawing.Imaging.ImageFormat.Png);
                    }
                    admin.Press("FormAdminMain.CalPrintScanner");
                    Assert.IsType<FormCalPrintScanner>(admin.View);

                    System.Collections.Generic.List<string> boxes = AnswerBoxes(0);
                    Click(admin.View, "btnSave");
                    Assert.True(AdminSession.WaitFor(() => boxes.Count == 1));
                    Assert.Equal("FormCalPrintScanner.Ok", boxes[0]);
                    Assert.True(AdminSession.WaitFor(() => admin.View is FormSelectAdminFunction));
                }
            });
        }
        [Fact]
        public void CustomOutputProfileChoiceIsSaved()
        {
            OnOwnThread(() =>
            {
                using (AdminSession admin = Menu())
                {
                    admin.Press("FormAdminMain.CustomOutputProfiles");
                    Assert.IsType<FormSetupCustomOutputProfiles>(admin.View);
                    // The first option is offered and the third is not.
                    Assert.True(AdminSession.Find<Control>(admin.View, "_opt1_toggle").Visible);
                    Assert.False(AdminSession.Find<Control>(admin.View, "_opt3_toggle").Visible);

                    Click(admin.View, "_opt2_toggle");
                    Click(admin.View, "btnSave");
                    Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);
                    // The second toggle stores "Vivid".
                    Assert.Equal("Vivid", Cfg.GetString(@"DPSAppObjectsSettings\CustomOutputProfiles", "CurrentProfile"));
                }
            });
        }

        [Fact]
        public void PrinterDiagnostic7000RunsTheConfiguredTool()
        {
            OnOwnThread(() =>
            {
                string marker = Path.Combine(Path.GetTempPath(), "diag7000-" + Guid.NewGuid().ToString("N"));
                using (AdminSession admin = new AdminSession())
                {
                    string menu = admin.Dir.PathOf("Config/SetupPrivate.xml");
                    // The tool path in SetupPrivate.xml is replaced by the script. Cfg is loaded
                    // again so the edited file is read.
                    File.WriteAllText(menu, File.ReadAllText(menu).Replace("Tools/diag7000", admin.Script("diag7000.sh", marker)));
                    Cfg.Load(admin.Dir.PathOf("Config/ConfigSets.xml"));
                    Login(admin);
                    admin.Press("FormAdminMain.PrinterDiagnostic7000");
                    Assert.True(File.Exists(marker));
                    Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);
                }
                File.Delete(marker);
            });
        }
        [Fact]
        public void InstallSoftwareRunsTheMediasInstallerAfterItsVersionIsConfirmed()
        {
            OnOwnThread(() =>
            {
                string marker = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
                using (AdminSession admin = Menu())
                {
                    // With (1, 0), the first box gets button1 and the second button0. The second
                    // box must say there is no disk.
                    System.Collections.Generic.List<string> boxes = AnswerBoxes(1, 0);
                    admin.Press("FormAdminMain.InstallSoftware");
                    Assert.Equal("FormInstallSoftware.NoDisk", boxes[1]);

                    Directory.CreateDirectory(admin.Dir.PathOf("Media/CD"));
                    File.Move(admin.Script("setup.sh", marker), admin.Dir.PathOf("Media/CD/setup.sh"));
                    File.WriteAllText(admin.Dir.PathOf("Media/CD/version.txt"), "2.1");
                    // With setup.sh and version.txt present, both confirmations run the installer
                    // and end the program.
                    Assert.True(admin.RunUntilExit(() => { boxes = AnswerBoxes(1, 1); admin.Press("FormAdminMain.InstallSoftware"); }));
                    Assert.Equal(2, boxes.Count);
                    Assert.True(AdminSession.WaitFor(() => File.Exists(marker)));
                }
                File.Delete(marker);
            });
        }
    }
}
