using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.DPS.Admin;
using Velneto.DPS.AdminProgram;
using Velneto.PM.AppObjects;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Gui.WinForm;
using Xunit;

namespace Velneto.Tests.Admin
{
    /// <summary>
    /// The admin program as its start joins it (the shipped settings and navigation graph, copied
    /// to a temporary SystemBase), driven through its real forms and controllers under X.
    /// </summary>
    public sealed class AdminSession : IDisposable
    {
        public readonly TestConfig Dir = new TestConfig();
        public Form Container;

        public AdminSession()
        {
            // The shipped Config folder next to the test binaries is copied, so tests can edit
            // settings and the navigation graph without touching the originals.
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
            Directory.CreateDirectory(Dir.PathOf("Config"));
            foreach (string file in Directory.GetFiles(shipped))
                File.Copy(file, Path.Combine(Dir.PathOf("Config"), Path.GetFileName(file)));
            // SystemBase points at the copy until Dispose clears it.
            Environment.SetEnvironmentVariable("SystemBase", Dir.Dir);
            Cfg.Load(Dir.PathOf("Config/ConfigSets.xml"));
            TestConfig.ForgetDevices();
            // An empty search text reloads the graph unchanged.
            Graph("", "");
            UIPManager.InvokeControl = null;
        }

        /// <summary>Changes the navigation graph's text and reads it again.</summary>
        public void Graph(string text, string replacement)
        {
            string uip = Dir.PathOf("Config/uipConfiguration.xml");
            // String.Replace throws on an empty search string, so the empty text is only a request
            // to reread.
            if (text.Length > 0)
                File.WriteAllText(uip, File.ReadAllText(uip).Replace(text, replacement));
            // A new UIPConfiguration is read each time, so edits apply to the next Start.
            UIPConfiguration.Current = new UIPConfiguration(uip);
        }

        /// <summary>Starts the program's task for a kiosk that started an hour ago.</summary>
        public AdminSession Start()
        {
            // A start an hour ago lies past the two-minute window in which no password is asked.
            Container = Program.Start(new Program.AdminTaskInfo { StartupTime = DateTime.Now.AddHours(-1) });
            return this;
        }

        public KioskFormBase View
        {
            get { return (KioskFormBase)((KioskFormContainer)Container).GetActiveView(); }
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            // Single throws when the name is missing or matches more than one control, so a
            // renamed control fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Click(Control control)
        {
            // OnClick is protected. Calling it by reflection raises Click with no visible window
            // or mouse input.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Types the password into the authorization view and presses OK.</summary>
        public void Login(string password)
        {
            Find<TextBox>(View, "txtPassword").Text = password;
            Click(Find<Control>(View, "btnOK"));
        }

        /// <summary>Presses the admin menu entry with this label, paging on with "More" until it shows.</summary>
        public void Press(string labelKey)
        {
            // The menu shows four entries a page. The fourth slot is "More" while further pages
            // exist. At most 20 pages are tried.
            for (int page = 0; page < 20; page++)
            {
                for (int i = 1; i <= 4; i++)
                {
                    if (Find<TransparentLabel>(View, "lbl" + i).TextDatabaseKey == labelKey)
                    {
                        Click(Find<Control>(View, "btn" + i));
                        return;
                    }
                }
                // A fourth entry other than "More" marks the last page, so the label is not in the
                // menu.
                if (Find<TransparentLabel>(View, "lbl4").TextDatabaseKey != "FormAdminMain.More")
                    break;
                Click(Find<Control>(View, "btn4"));
            }
            throw new InvalidOperationException("No menu entry " + labelKey);
        }

        /// <summary>Presses a button of the next message box that opens, and records its message.</summary>
        public static string[] AnswerNextBox(int button)
        {
            // The one-element array lets the caller read the key after a later tick sets it. It
            // stays null until a box has shown.
            string[] message = new string[1];
            // A Windows Forms timer ticks on the UI thread from the message loop. It therefore
            // still runs while the modal box opened by the caller's next step is showing.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                KioskMessageBox box = Application.OpenForms.OfType<KioskMessageBox>().FirstOrDefault(b => b.Visible);
                if (box == null)
                    return;
                // Disposing before the click ensures the box, or a later one, is not answered
                // again.
                timer.Dispose();
                message[0] = box.MessageDatabaseKey;
                Click(Find<Control>(box, "button" + button));
            };
            timer.Start();
            return message;
        }

        /// <summary>Runs the program's message loop until the program exits; false if it did not within 20 s.</summary>
        public bool RunUntilExit(Action inLoop)
        {
            bool timedOut = false;
            System.Windows.Forms.Timer start = new System.Windows.Forms.Timer { Interval = 50 };
            // The action runs on the first tick, inside Application.Run, so the windows it opens
            // have a running message loop.
            start.Tick += delegate { start.Dispose(); inLoop(); };
            System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 20000 };
            // After 20 s the loop is ended by force, and timedOut makes the result false.
            guard.Tick += delegate { guard.Dispose(); timedOut = true; Application.ExitThread(); };
            start.Start();
            guard.Start();
            Application.Run(Container);
            return !timedOut;
        }

        /// <summary>A script that writes the given marker file when it runs.</summary>
        public string Script(string name, string marker)
        {
            string path = Dir.PathOf(name);
            // The script writes the marker path given in single quotes. chmod makes it runnable by
            // path.
            File.WriteAllText(path, "#!/bin/sh\necho ran > '" + marker + "'\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        public static bool WaitFor(Func<bool> condition)
        {
            // This tries up to 100 rounds of 50 ms, about 5 s. Messages are pumped between checks
            // so timers and handlers can run. The final call reports the state at the end.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        public void Dispose()
        {
            // A program that has already exited has closed its container.
            if (Container != null && !Container.IsDisposed)
                Container.Close();
            Environment.SetEnvironmentVariable("SystemBase", null);
            Dir.Dispose();
        }
    }

    [Collection("Cfg")]
    public class AdminProgramTests
    {
        /// <summary>
        /// This is the admin password held in the shipped settings, as the check after the refused
        /// attempts in the password setup test shows.
        /// </summary>
        const string AdminPassword = "kiosk2026";

        [Fact]
        public void PasswordGateRefusesAWrongPasswordAndOpensTheMenuWithTheRightOne()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                Assert.IsType<FormAdminAuthorization>(admin.View);

                // The answerer is armed before Login because Login blocks while the modal error
                // box is open.
                string[] error = AdminSession.AnswerNextBox(0);
                admin.Login("wrong");
                Assert.Equal("FormAdminAuthorization.errPassword", error[0]);
                Assert.IsType<FormAdminAuthorization>(admin.View);

                admin.Login(AdminPassword);
                Assert.IsType<FormSelectAdminFunction>(admin.View);
            }
        }

        [Fact]
        public void NoAdminPasswordIsAskedWithinTwoMinutesOfTheKioskStartOrWhenItIsSwitchedOff()
        {
            using (AdminSession admin = new AdminSession())
            {
                // A start time of now falls within the window where no password is asked.
                admin.Container = Program.Start(new Program.AdminTaskInfo { StartupTime = DateTime.Now });
                Assert.IsType<FormSelectAdminFunction>(admin.View);
                admin.Container.Close();

                // With AdminPasswordEnabled false, no password is asked even after the window.
                Cfg.SetString(@"DPSAppObjectsSettings\Passwords", "AdminPasswordEnabled", "false");
                admin.Start();
                Assert.IsType<FormSelectAdminFunction>(admin.View);
            }
        }

        [Fact]
        public void ServiceLoginExitsTheProgram()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.ServiceLogin");
                Assert.IsType<FormAdminAuthorization>(admin.View);
                Assert.Equal("ServiceAuthorization", admin.View.ViewName);

                // The service login ends the program, so it runs inside a message loop that must
                // end within 20 s.
                Assert.True(admin.RunUntilExit(() => admin.Login("service2026")));
            }
        }

        [Fact]
        public void AdminCommandRunsTheNodesCommandAndDoneGoesBackToTheMenu()
        {
            string marker = Path.Combine(Path.GetTempPath(), "admin-command-" + Guid.NewGuid().ToString("N"));
            using (AdminSession admin = new AdminSession())
            {
                // The graph's "xterm" command is replaced by a script that leaves a marker file.
                // This shows the node's command ran.
                admin.Graph("Command=\"xterm\"", "Command=\"" + admin.Script("command.sh", marker) + "\"");
                admin.Start().Login(AdminPassword);

                admin.Press("FormAdminMain.AdminCommand");
                Assert.IsType<FormAdminCommand>(admin.View);
                Assert.True(AdminSession.WaitFor(() => File.Exists(marker)));

                Control done = AdminSession.Find<Control>(admin.View, "btnSave");
                // The Done button must lie inside the container's client area, where it can be
                // pressed.
                Assert.True(admin.Container.ClientRectangle.Contains(admin.Container.RectangleToClient(done.RectangleToScreen(done.ClientRectangle))));
                AdminSession.Click(done);
                Assert.IsType<FormSelectAdminFunction>(admin.View);
            }
            File.Delete(marker);
        }

        [Fact]
        public void VersionReportListsThePlatformFile()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.AppHealthChecks");

                ListBox lines = AdminSession.Find<ListBox>(admin.View, "listBoxLogFile");
                // The first two report lines must equal the lines of platform.txt, in order.
                Assert.Equal(File.ReadAllLines(admin.Dir.PathOf("Config/platform.txt")), lines.Items.Cast<string>().Take(2));
            }
        }

        [Fact]
        public void ActivityLogIsShownAndClearingItRecordsTheTime()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.ViewActivityLog");
                ListBox lines = AdminSession.Find<ListBox>(admin.View, "listBoxLogFile");
                Assert.NotEmpty(lines.Items);
                Assert.True(File.Exists(Path.Combine(admin.Dir.PathOf("Diagnostics"), Velneto.PM.ActivityReport.ActivityReport.DefaultReportFileName)));
                // Going back to the menu lets the next Press find the entries.
                admin.View.HandlePrevious();

                // Button 0 declines, and no time is stored. Button 1 then confirms and stores one.
                AdminSession.AnswerNextBox(0);
                admin.Press("FormAdminMain.ClearActivityLog");
                Assert.Equal("", Cfg.GetString("TimeStampPrivateValues", "ActivityLogCleared", ""));

                AdminSession.AnswerNextBox(1);
                admin.Press("FormAdminMain.ClearActivityLog");
                Assert.NotEqual("", Cfg.GetString("TimeStampPrivateValues", "ActivityLogCleared", ""));
            }
        }

        [Fact]
        public void PasswordSetupNeedsTheOldPasswordAnAlphanumericNewOneAndItsConfirmation()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.SetupPassword");
                KioskFormBase view = admin.View;
                Func<string, TextBox> box = name => AdminSession.Find<TextBox>(view, name);
                Action<string, string, string> change = (oldPassword, newPassword, confirm) =>
                {
                    box("editOldPassword").Text = oldPassword;
                    box("editNewPassword").Text = newPassword;
                    box("editConfirmPassword").Text = confirm;
                };

                // Each row holds the old password, the new one, its confirmation and the expected
                // error key. The rows fail in turn on a wrong old password, a hyphen in the new
                // one, and a mismatched confirmation.
                foreach (string[] refused in new[] {
                    new[] { "wrong", "newpass1", "newpass1", "FormSetupPassword.errPassword" },
                    new[] { AdminPassword, "new-pass", "new-pass", "FormSetupPassword.errInvalidCharsAdmin" },
                    new[] { AdminPassword, "newpass1", "newpass2", "FormSetupPassword.errConfirmPassword" } })
                {
                    change(refused[0], refused[1], refused[2]);
                    string[] error = AdminSession.AnswerNextBox(0);
                    AdminSession.Click(AdminSession.Find<Control>(view, "btnSave"));
                    Assert.Equal(refused[3], error[0]);
                    // A refusal keeps the same view instance open.
                    Assert.Same(view, admin.View);
                }
                // None of the refused attempts changed the stored password.
                Assert.Equal(AdminPassword, Cfg.GetString(@"DPSAppObjectsSettings\Passwords", "AdminPassword"));

                change(AdminPassword, "newpass1", "newpass1");
                AdminSession.Click(AdminSession.Find<Control>(view, "btnSave"));
                Assert.Equal("newpass1", Cfg.GetString(@"DPSAppObjectsSettings\Passwords", "AdminPassword"));
                Assert.IsType<FormSelectAdminFunction>(admin.View);
            }
        }

        [Fact]
        public void ShutdownAsksFirstThenRaisesTheShutdownEventAndEndsTheProgram()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                bool raised = false;
                EventHandler shutdown = delegate { raised = true; };
                ShutdownHelper.ShutdownEvent += shutdown;
                try
                {
                    // The first answer declines: no event is raised and the program keeps running.
                    // The second, inside the loop, confirms.
                    AdminSession.AnswerNextBox(0);
                    admin.Press("FormAdminMain.ShutdownSystem");
                    Assert.False(raised);

                    Assert.True(admin.RunUntilExit(() =>
                    {
                        AdminSession.AnswerNextBox(1);
                        admin.Press("FormAdminMain.ShutdownSystem");
                    }));
                    Assert.True(raised);
                }
                finally
                {
                    // ShutdownEvent is static, so the handler is removed even when an assertion
                    // fails, or it would outlive this test.
                    ShutdownHelper.ShutdownEvent -= shutdown;
                }
            }
        }

        [Fact]
        public void ProgramButtonsStartTheConfiguredProgramOrSayItIsMissing()
        {
            string diag = Path.Combine(Path.GetTempPath(), "pcdiag-" + Guid.NewGuid().ToString("N"));
            string guide = Path.Combine(Path.GetTempPath(), "guide-" + Guid.NewGuid().ToString("N"));
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                Directory.CreateDirectory(admin.Dir.PathOf("Tools"));
                // The script is moved to the tool name the button runs, without extension.
                File.Move(admin.Script("pcdiag.sh", diag), admin.Dir.PathOf("Tools/pcdiag"));
                admin.Press("FormAdminMain.PcDiagnostics");
                Assert.True(File.Exists(diag));

                admin.Press("FormAdminMain.EventViewer");
                // Event Viewer has nothing to start here and leaves the menu showing.
                Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);

                // Without a Media/CD folder, the user guide reports that no disc is loaded.
                string[] noDisc = AdminSession.AnswerNextBox(1);
                admin.Press("FormAdminMain.UserGuide");
                Assert.Equal("Setup.ViewUserGuide.NoMediaLoaded", noDisc[0]);

                Directory.CreateDirectory(admin.Dir.PathOf("Media/CD"));
                File.Move(admin.Script("guide.sh", guide), admin.Dir.PathOf("Media/CD/UserGuide.sh"));
                admin.Press("FormAdminMain.UserGuide");
                Assert.True(AdminSession.WaitFor(() => File.Exists(guide)));
            }
            File.Delete(diag);
            File.Delete(guide);
        }

        [Fact]
        public void ServiceDiagnosticsMenuRunsTheChosenEntrysProgram()
        {
            string marker = Path.Combine(Path.GetTempPath(), "servicediag-" + Guid.NewGuid().ToString("N"));
            using (AdminSession admin = new AdminSession().Start())
            {
                // btn1 of the diagnostics menu must run the command stored under the 2ProcessList
                // entry.
                Cfg.SetString(@"DPSAppObjectsSettings\ServiceDiag\2ProcessList", "CommandName", admin.Script("diag.sh", marker));
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.ServiceDiagnostics");
                Assert.Equal("FormServiceDiagnostic", admin.View.ViewName);

                AdminSession.Click(AdminSession.Find<Control>(admin.View, "btn1"));
                Assert.True(AdminSession.WaitFor(() => File.Exists(marker)));
            }
            File.Delete(marker);
        }

        [Fact]
        public void FilmScannerMaintenanceReportsEachStepAndOffersOnlyTheKeysThatFit()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.ScannerMaintenance");
                KioskFormBase view = admin.View;
                Assert.IsType<FormScannerMaintanence>(view);
                Func<string, Control> control = name => AdminSession.Find<Control>(view, name);
                Func<string> status = () => AdminSession.Find<TransparentLabel>(view, "StatusUpdateLabel").TextDatabaseKey;
                // The view connects in the background. The keys are pressed only once it reports
                // Connected.
                Assert.True(AdminSession.WaitFor(() => status() == "FormScannerMaintanence.Connected"));

                AdminSession.Click(control("ForwardFilmButton"));
                // Reconnect puts the status back to Connected whatever step came before.
                AdminSession.Click(control("ReconnectBtn"));
                Assert.Equal("FormScannerMaintanence.Connected", status());
                AdminSession.Click(control("ForwardFilmButton"));
                Assert.Equal("FormScannerMaintanence.State.Forward", status());
                // While film runs forward, the track test is off. Reconnect enables it again.
                Assert.False(control("TrackTestBtn").Enabled);

                AdminSession.Click(control("ReconnectBtn"));
                Assert.True(control("TrackTestBtn").Enabled);
                AdminSession.Click(control("TrackTestBtn"));
                Assert.Equal("FormScannerMaintanence.State.TrackTest", status());
                // During the track test, the other two keys are off.
                Assert.False(control("ForwardFilmButton").Enabled);
                Assert.False(control("ReconnectBtn").Enabled);
            }
        }

        [Fact]
        public void StartOverOnASetupScreenReturnsToTheMenu()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                admin.Press("FormAdminMain.AppHealthChecks");
                Assert.IsType<FormGenericFileViewer>(admin.View);

                // HandleStartOver must report that it handled the request and show the menu.
                Assert.True(admin.View.HandleStartOver());
                Assert.IsType<FormSelectAdminFunction>(admin.View);
            }
        }
    }
}
