using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.ApplicationBlocks.UIProcess;
using Microsoft.Win32;
using Velneto.DPS.Admin;
using Velneto.RetailPlatform.Config;
using Velneto.Tests.Admin;
using Xunit;

namespace Velneto.Tests.AdminScreens
{
    /// <summary>The remaining admin screens of 012, each opened from the admin menu of the program.</summary>
    [Collection("Cfg")]
    public class AdminScreensTests
    {
        const string AdminPassword = "kiosk2026";

        static AdminSession Menu()
        {
            AdminSession admin = new AdminSession().Start();
            admin.Login(AdminPassword);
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
                _handler = (s, e) => Text += e.Exception.Message;
                Application.ThreadException += _handler;
            }

            public void Dispose()
            {
                Application.ThreadException -= _handler;
            }
        }

        [Fact]
        public void BackupSchedulesTheIncrementalBackupAndRestarts()
        {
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
                    Assert.True(admin.RunUntilExit(() => Click(admin.View, "btnOK")));
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runOnce))
                        Assert.Equal(@"e:\Installer\ScheduleInrcBackup_APEX.bat", key.GetValue("ScheduleIncrBackup"));
                }
                finally
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runOnce, true))
                        if (key != null)
                            key.DeleteValue("ScheduleIncrBackup", false);
                }
            }
        }

        [Fact]
        public void RestoreRunsTheRestoreToolWhenAPointIsFoundAndGoesBackOnce()
        {
            string restored = Path.Combine(Path.GetTempPath(), "restored-" + Guid.NewGuid().ToString("N"));
            using (AdminSession admin = Menu())
            using (LoopErrors errors = new LoopErrors())
            {
                Directory.CreateDirectory(admin.Dir.PathOf("Tools"));
                File.Move(admin.Script("check.sh", admin.Dir.PathOf("Restore/RestorePoint")), admin.Dir.PathOf("Tools/checkrestorepoint"));
                Directory.CreateDirectory(admin.Dir.PathOf("Restore"));
                File.Move(admin.Script("restore.sh", restored), admin.Dir.PathOf("Tools/restorelatestpoint"));

                string[] found = AdminSession.AnswerNextBox(1);
                admin.Press("FormAdminMain.RestoreSystem");
                AdminSession.WaitFor(() => false);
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
        }
    }
}
