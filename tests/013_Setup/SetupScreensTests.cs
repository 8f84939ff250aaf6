using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Velneto.PM.CommonForms;
using Velneto.PM.JobScheduler;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.RBMSupport;
using Velneto.Tests.Admin;
using Xunit;
using DpsPackageInfo = Velneto.DPS.Admin.RBMPackageInfo.FormViewPackageInfo;
using PmPackageInfo = Velneto.PM.Views.RBMPackageInfo.FormViewPackageInfo;

namespace Velneto.Tests.Setup
{
    /// <summary>A job for the scheduler test: counts its runs.</summary>
    public class CountingJob : ISchedulable
    {
        /// <summary>
        /// Static because the scheduler builds the job from its assembly and type name, so the test
        /// never holds an instance and can only watch this counter. Tests reset it to zero before
        /// use.
        /// </summary>
        public static int Runs;
        public string[] Arguments { get; set; }
        /// <summary>
        /// Start runs on the scheduler's side while the test thread reads Runs, so the increment is
        /// atomic.
        /// </summary>
        public void Start() { Interlocked.Increment(ref Runs); }
        public void Stop() { }
    }

    /// <summary>
    /// The package-info, remote-management and licensing screens (001, 008, 013, 027, 033) opened
    /// from the admin menu, against the licence-server stand-in, and the auto-licence job (010) in
    /// the JobScheduler.
    /// </summary>
    [Collection("Cfg")]
    public class SetupScreensTests
    {
        const string AdminPassword = "kiosk2026";
        /// <summary>
        /// Key path under which the remote-management settings (port, server name, store ID, banner
        /// name) are read and written.
        /// </summary>
        const string ServerKey = @"RemoteMgrSettingsValues\RemoteMgrSettingsValues\";

        /// <summary>Starts the licence-server stand-in (which knows store K1234567/USA) and points the settings at it.</summary>
        private static RBMServer.RBMServer StartServer(out int port)
        {
            // Keys are "K number,country" and the value is the answer. The setup screen shows the
            // first two fields on two lines, so K1234567/USA shows as "Velneto" and "42".
            return StartServer(out port, new Dictionary<string, string[]> { { "K1234567,USA", new[] { "Velneto", "42", "Kiosk" } } });
        }

        private static RBMServer.RBMServer StartServer(out int port, Dictionary<string, string[]> stores)
        {
            // Binding port 0 lets the OS pick an unused loopback port. The probe is stopped again
            // so the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Only the port is written. The server name already in the config is used, and the
            // settings screen shows it as 127.0.0.1.
            Cfg.SetString(ServerKey, "RM Port Num", port.ToString());
            return new RBMServer.RBMServer(port, stores);
        }

        /// <summary>Package folders with marker files in RBMContent and RBMContent_Saved, and a rules file.</summary>
        private static void PlacePackages(AdminSession admin)
        {
            // The folder name is packageName + "_" + packageVersionName from rules.xml. With the
            // activate marker in RBMContent, pkgA_1 is expected as Installed.
            Directory.CreateDirectory(admin.Dir.PathOf("RBM/RBMContent/pkgA_1"));
            File.WriteAllText(admin.Dir.PathOf("RBM/RBMContent/pkgA_1/catapult_activate_success.txt"), "");
            // The install marker in RBMContent_Saved makes pkgB_2 Downloaded.
            Directory.CreateDirectory(admin.Dir.PathOf("RBM/RBMContent_Saved/pkgB_2"));
            File.WriteAllText(admin.Dir.PathOf("RBM/RBMContent_Saved/pkgB_2/catapult_install_success.txt"), "");
            // A folder with no marker file must not be listed at all.
            Directory.CreateDirectory(admin.Dir.PathOf("RBM/RBMContent/empty_9"));
            // pkgA 1 is both on disk and in the rules, so it must still appear once. pkgC 3 is
            // only in the rules and so is Pending.
            File.WriteAllText(admin.Dir.PathOf("RBM/rules.xml"), "<rules>" +
                "<content><parameter code=\"packageName\">pkgA</parameter><parameter code=\"packageVersionName\">1</parameter></content>" +
                "<content><parameter code=\"packageName\">pkgC</parameter><parameter code=\"packageVersionName\">3</parameter></content></rules>");
        }

        /// <summary>
        /// Walks the control tree depth first, each parent before its children, because labels sit
        /// inside nested panels and are not in the view's own Controls.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        /// <summary>Waits for the server status box to show its answer, presses its button and returns the answer's and the status's keys.</summary>
        private static string[] AnswerStatusBox()
        {
            // The array is returned empty and filled later by the timer. The caller must call this
            // before the click that opens the box, because the click does not return while the
            // modal box is up.
            string[] answer = new string[2];
            // A Windows Forms timer ticks on the UI thread, so it keeps ticking inside the modal
            // box's message loop and polls every 50 ms.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                FormNetworkTestConnectionDialog box = Application.OpenForms.OfType<FormNetworkTestConnectionDialog>().FirstOrDefault(b => b.Visible);
                if (box == null)
                    return;
                ImageButton button = AdminSession.Find<ImageButton>(box, "button");
                // The button shows before the answer is in. Only the Continue key means serverData
                // and status hold their final keys.
                if (!button.Visible || button.DatabaseKey != "Dialog.Button.Continue")
                    return;
                // Disposed first so no later tick acts on this box again or takes a box meant for
                // the next call.
                timer.Dispose();
                // Both keys are read before the click, since the click closes the box.
                answer[0] = AdminSession.Find<TransparentLabel>(box, "serverData").TextDatabaseKey;
                answer[1] = AdminSession.Find<TransparentLabel>(box, "status").TextDatabaseKey;
                AdminSession.Click(button);
            };
            timer.Start();
            // Both entries stay null if the box never reaches Continue.
            return answer;
        }

        private static void StopScheduler()
        {
            // JobScheduler is one instance for the whole process, so it is stopped to keep its
            // jobs from running into later tests.
            JobScheduler.Instance.Stop();
        }

        [Fact]
        public void DpsPackageInfoListsEachPackageOnceWithItsStateAndDoneGoesBack()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                PlacePackages(admin);
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.RBMPackageInfo");
                Assert.IsType<DpsPackageInfo>(admin.View);
                // The list fills after the view opens. pkgC_3 comes only from the rules file, so
                // seeing it means the rules have been read.
                Assert.True(AdminSession.WaitFor(() => All(admin.View).OfType<TransparentLabel>().Any(l => l.DatabaseKey == "pkgC_3")));
                // Some labels carry a text key and others plain text, so each falls back to its
                // Text.
                string[] shown = All(admin.View).OfType<TransparentLabel>().Select(l => l.DatabaseKey ?? l.Text).ToArray();
                Assert.Equal(1, shown.Count(t => t == "pkgA_1"));
                Assert.Contains("pkgB_2", shown);
                Assert.DoesNotContain("empty_9", shown);

                // btnSave is the Done button on this screen and goes back to the admin function
                // menu.
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "btnSave"));
                Assert.IsType<Velneto.DPS.Admin.FormSelectAdminFunction>(admin.View);
            }
        }

        [Fact]
        public void SetupPackageInfoNamesAPackageInTheContentFolderOnlyOnce()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                PlacePackages(admin);
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.RBMPackageInfoSetup");
                Assert.IsType<PmPackageInfo>(admin.View);
                PmPackageInfo.IController controller = (PmPackageInfo.IController)admin.View.Controller;
                // Each entry reads name:status. The order is not asserted, so the result is sorted
                // first.
                string[] packages = controller.getPackageList().Select(p => p.getName() + ":" + p.getStatus()).ToArray();
                // Before the mend the folder's full path stood beside "pkgA_1:Pending".
                Assert.Equal(new[] { "pkgA_1:Installed", "pkgB_2:Downloaded", "pkgC_3:Pending" }, packages.OrderBy(p => p).ToArray());
            }
        }

        [Fact]
        public void RemoteManagementSetupVerifiesTheStoreAndShowsTheServersLicenceRefusal()
        {
            int port;
            using (AdminSession admin = new AdminSession().Start())
            using (RBMServer.RBMServer server = StartServer(out port))
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.RemoteManagementSetup");
                Assert.IsType<Velneto.DPS.Admin.RBMSetup.FormRemoteManagementSetup>(admin.View);
                Assert.Equal("Unlicensed", AdminSession.Find<TransparentLabel>(admin.View, "_registered_Data_Label").Text);
                Control license = AdminSession.Find<Control>(admin.View, "_registerKiosk_Button");
                // Licensing stays disabled until a prelicense check has found the store.
                Assert.False(license.Enabled);

                // Armed before the click that opens the box, as AnswerStatusBox requires.
                string[] test = AnswerStatusBox();
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_testConnection_Button"));
                // serverData shows the address the request went to as host:port.
                Assert.Equal(new[] { "127.0.0.1:" + port, "Common.Passed" }, test);

                string[] verify = AnswerStatusBox();
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_prelicense_Button"));
                Assert.Equal("Common.Found", verify[0]);
                // The store was found, so licensing is now enabled and the store lines are shown.
                Assert.True(license.Enabled);
                Assert.Equal("Velneto" + Environment.NewLine + "42", AdminSession.Find<TransparentLabel>(admin.View, "_storeInfo_Data_Label").Text);

                string[] refusal = AnswerStatusBox();
                AdminSession.Click(license);
                // The server refuses LICENSE with code 6. The screen shows that code's key, and
                // the kiosk stays unlicensed.
                Assert.Equal(new[] { "REMOTE_MANAGEMENT_ERROR_6", "Common.Failed" }, refusal);
                Assert.False(RBMHelper.IsLicensed());
                Assert.Equal("Unlicensed", AdminSession.Find<TransparentLabel>(admin.View, "_registered_Data_Label").Text);
                // Each request carries the K number and country from the config, in the order the
                // buttons were pressed.
                Assert.Equal(new[] { "TEST_CONNECTION K1234567,USA", "PRELICENSE K1234567,USA", "LICENSE K1234567,USA" }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void NoLicenceRequestIsSentWithoutAKNumberAndTheTypedServerIsStillSaved()
        {
            int port;
            // Not started yet, so the retailer settings can be edited before the admin session
            // reads them.
            using (AdminSession admin = new AdminSession())
            using (RBMServer.RBMServer server = StartServer(out port))
            {
                string file = admin.Dir.PathOf("Config/RetailerSettingsValues.xml");
                // Only the digits are removed, leaving "K". The check must then stop before any
                // request reaches the server.
                File.WriteAllText(file, File.ReadAllText(file).Replace("K1234567", "K"));
                // Reloaded so Cfg sees the edited file rather than the copy it read earlier.
                Cfg.ReloadConfigSet("RetailerSettingsValues");
                admin.Start();
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.RemoteManagementSetup");
                AdminSession.Find<TextBox>(admin.View, "_contactServer_Data").Text = "localhost";
                // Armed before the click, since the message box is modal.
                string[] box = AdminSession.AnswerNextBox(0);
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_prelicense_Button"));
                Assert.Equal("REMOTE_MANAGEMENT_NO_INPUT_DATA_MSG", box[0]);
                Assert.False(AdminSession.Find<Control>(admin.View, "_registerKiosk_Button").Enabled);
                Assert.Empty(server.Requests);

                // The server typed before the failed check is still saved.
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "btnSave"));
                Assert.Equal("localhost", Cfg.GetString(ServerKey, "RM Server Name"));
            }
        }

        [Fact]
        public void ForceLicenceStartsTheAutoLicenceJobWhichRunsInTheSchedulerAndIsRefused()
        {
            int port;
            using (AdminSession admin = new AdminSession().Start())
            using (RBMServer.RBMServer server = StartServer(out port))
            {
                try
                {
                    admin.Login(AdminPassword);
                    admin.Press("FormAdminMain.RMForceLicenseSetup");
                    Assert.IsType<Velneto.PM.Views.RemoteManagementSetup.FormRMForceLicenseSetup>(admin.View);
                    AdminSession.Find<TextBox>(admin.View, "BannerNameData").Text = "Velneto";
                    AdminSession.Find<TextBox>(admin.View, "StoreIDData").Text = "42";
                    string[] box = AdminSession.AnswerNextBox(0);
                    AdminSession.Click(AdminSession.Find<Control>(admin.View, "LicenseKioskBtn"));
                    Assert.Equal("REMOTE_MANAGEMENT_AUTOLICENSE_OK", box[0]);
                    // The report is form-encoded. The address is not typed on this screen, and its
                    // spaces and commas appear as %20 and %2C. final=false marks the start of auto
                    // licensing, not its end.
                    Assert.Equal("status=Auto_Lic_Start&address=1%20Main%20Street%2CSpringfield%2CIL&final=false&knumber=K1234567", server.Reports.Single());
                    // The store ID typed on this screen is saved under the remote-management key.
                    Assert.Equal("42", Cfg.GetString(ServerKey, "RM Store ID"));

                    Guid job = new Guid(RBMHelper.AutoLicenseJobID);
                    // The job runs on the scheduler's thread, and the log line is the only sign it
                    // ran. ReadWrite sharing lets the file be read while the logger still has it
                    // open.
                    Assert.True(AdminSession.WaitFor(() => File.Exists(LogWriter.LogFile) && new StreamReader(new FileStream(LogWriter.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)).ReadToEnd().Contains("LICENSE answered 6 by 127.0.0.1:" + port)));
                    // Only the first two requests are checked, because the job may run again
                    // before the assertions.
                    Assert.Equal(new[] { "PRELICENSE K1234567,USA", "LICENSE K1234567,USA" }, server.Requests.Take(2).ToArray());
                    Assert.False(RBMHelper.IsLicensed());
                    // A refused job stays scheduled, set in Jobs.xml to repeat every 4 hours.
                    Assert.True(JobScheduler.Instance.JobScheduled(job));
                    // The stored ID matches the Guid's default string form.
                    Assert.Equal(job.ToString(), RBMHelper.AutoLicenseJobID);
                    Assert.Contains("Unit=\"Hours\" Interval=\"4\"", File.ReadAllText(admin.Dir.PathOf("JobScheduler/Jobs.xml")));
                }
                finally
                {
                    // The job is kept in Jobs.xml, so the scheduler is stopped even when an
                    // assertion fails.
                    StopScheduler();
                }
            }
        }

        [Fact]
        public void AnUnknownStoreLeadsToAutoLicensingWhichTheSetupScreenShowsAndCancels()
        {
            int port;
            using (AdminSession admin = new AdminSession().Start())
            using (RBMServer.RBMServer server = StartServer(out port, new Dictionary<string, string[]>()))
            {
                try
                {
                    admin.Login(AdminPassword);
                    admin.Press("FormAdminMain.RemoteManagementSetup");
                    string[] offer = AdminSession.AnswerNextBox(0);
                    AdminSession.Click(AdminSession.Find<Control>(admin.View, "_prelicense_Button"));
                    Assert.Equal("REMOTE_MANAGEMENT_FORCE_DIALOG_MSG", offer[0]);
                    // Answering the offer with button 0 opens the auto-licence form.
                    Assert.IsType<Velneto.DPS.Admin.RBMSetup.FormRBMAutoLicense>(admin.View);

                    AdminSession.Find<TextBox>(admin.View, "_storeName_Data").Text = "Velneto";
                    AdminSession.Find<TextBox>(admin.View, "_storeId_Data").Text = "42";
                    string[] started = AdminSession.AnswerNextBox(0);
                    AdminSession.Click(AdminSession.Find<Control>(admin.View, "_autoLicense_Button"));
                    Assert.Equal("REMOTE_MANAGEMENT_AUTOLICENSE_OK", started[0]);
                    Guid job = new Guid(RBMHelper.AutoLicenseJobID);
                    Assert.True(JobScheduler.Instance.JobScheduled(job));
                    Assert.Contains("Unit=\"Hours\"", File.ReadAllText(admin.Dir.PathOf("JobScheduler/Jobs.xml")));

                    // Starting the job returns to the setup screen, which now shows the
                    // auto-licence state.
                    Assert.IsType<Velneto.DPS.Admin.RBMSetup.FormRemoteManagementSetup>(admin.View);
                    TransparentLabel status = AdminSession.Find<TransparentLabel>(admin.View, "_registered_Data_Label");
                    Assert.Equal("Auto licensing", status.Text);
                    AdminSession.Click(AdminSession.Find<Control>(admin.View, "_cancelAutoLicense_Button"));
                    Assert.False(JobScheduler.Instance.JobScheduled(job));
                    // Cancelling unschedules the job and clears the stored ID to an empty string.
                    Assert.Equal("", RBMHelper.AutoLicenseJobID);
                    Assert.Equal("Unlicensed", AdminSession.Find<TransparentLabel>(admin.View, "_registered_Data_Label").Text);
                    // Substring(7) drops "status=", so "status=Auto_Lic_Start&..." gives
                    // "Auto_Lic_Start".
                    Assert.Equal(new[] { "Auto_Lic_Start", "Auto_Lic_Cancel" }, server.Reports.Select(r => r.Split('&')[0].Substring(7)).ToArray());
                }
                finally
                {
                    StopScheduler();
                }
            }
        }

        [Fact]
        public void XLForceLicenceScreenLocksWhileAnAutoLicenceJobIsInProgress()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                // A stored ID alone locks the screen. No job is actually scheduled.
                RBMHelper.AutoLicenseJobID = Guid.NewGuid().ToString();
                admin.Login(AdminPassword);
                // Armed before the press, because the message box opens with the screen.
                string[] box = AdminSession.AnswerNextBox(0);
                admin.Press("FormAdminMain.RMForceLicenseSetupXL");
                Assert.IsType<Velneto.PM.Views.RemoteManagementSetup.FormRMForceLicenseSetupXL>(admin.View);
                // The box comes after the screen is shown, so the test waits for it.
                Assert.True(AdminSession.WaitFor(() => box[0] != null));
                Assert.Equal("REMOTE_MANAGEMENT_AUTOLICENSE_INPROGRESS", box[0]);
                Assert.False(AdminSession.Find<Control>(admin.View, "LicenseKioskBtn").Enabled);
            }
        }

        [Fact]
        public void RemoteManagementSettingsScreenSavesTheKeysTheAutoLicenceJobReads()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.RemoteManagementSettings");
                Assert.Equal("127.0.0.1", AdminSession.Find<TextBox>(admin.View, "ServerNameData").Text);
                Assert.Equal("K1234567", AdminSession.Find<TransparentLabel>(admin.View, "KNumberData").Text);
                AdminSession.Find<TextBox>(admin.View, "PortNumData").Text = "9470";
                AdminSession.Find<TextBox>(admin.View, "BannerNameData").Text = "Velneto";
                // Runs the save action directly instead of pressing a button. It saves the fields
                // and returns to the admin function menu.
                admin.View.HandleAction();
                Assert.IsType<Velneto.DPS.Admin.FormSelectAdminFunction>(admin.View);
                Assert.Equal("9470", Cfg.GetString(ServerKey, "RM Port Num"));
                Assert.Equal("Velneto", Cfg.GetString(ServerKey, "RM Banner Name"));
            }
        }

        [Fact]
        public void SchedulerRunsJobsAtTheirIntervalFreezesThawsAndKeepsThemAcrossARestart()
        {
            using (TestConfig dir = new TestConfig())
            {
                // Pointed at the test folder for this run and cleared in finally so later tests do
                // not inherit it.
                Environment.SetEnvironmentVariable("SystemBase", dir.Dir);
                try
                {
                    // The counter is static and shared by every test, so it is reset here.
                    CountingJob.Runs = 0;
                    DateTime now = DateTime.Now;
                    Guid id = JobScheduler.Instance.ScheduleClassJob("Velneto.Tests.dll", typeof(CountingJob).FullName, null, "Any",
                        new Schedule(now, DateTime.MaxValue, now, ScheduleUnit.Seconds, 1), false);
                    // Two runs show the job repeats, not just that it ran once.
                    Assert.True(AdminSession.WaitFor(() => CountingJob.Runs >= 2));
                    JobScheduler.Instance.FreezeJob(id);
                    // Gives any run already under way time to finish before the count is sampled.
                    Thread.Sleep(1200);
                    int frozen = CountingJob.Runs;
                    // 1.5 s is longer than one interval, so a frozen job that still ran would be
                    // caught.
                    Thread.Sleep(1500);
                    Assert.Equal(frozen, CountingJob.Runs);

                    JobScheduler.Instance.Stop();
                    // Stopping the scheduler keeps the job scheduled.
                    Assert.True(JobScheduler.Instance.JobScheduled(id));
                    Thread.Sleep(1500);
                    Assert.Equal(frozen, CountingJob.Runs);
                    // Thawing after Stop is enough for runs to start again.
                    JobScheduler.Instance.ThawJob(id);
                    Assert.True(AdminSession.WaitFor(() => CountingJob.Runs > frozen));

                    JobScheduler.Instance.CancelJob(id);
                    Assert.False(JobScheduler.Instance.JobScheduled(id));
                    // Once cancelled, the ID is unknown and freezing it throws.
                    Assert.Throws<ArgumentException>(() => JobScheduler.Instance.FreezeJob(id));
                }
                finally
                {
                    StopScheduler();
                    Environment.SetEnvironmentVariable("SystemBase", null);
                }
            }
        }
    }
}
