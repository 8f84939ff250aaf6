using System;
using Velneto.DPS.Admin;
using Velneto.Tests.Admin;
using Xunit;

namespace Velneto.Tests.FileSelect
{
    [Collection("Cfg")]
    public class AdminSelectFilesTests
    {
        /// <summary>
        /// Both menu entries lead to the same WPF-hosted screen, so one theory covers both paths.
        /// </summary>
        [Theory]
        [InlineData("FormAdminMain.SelectFiles")]
        [InlineData("FormAdminMain.SelectFilesXL")]
        public void TheMenuReachesTheSelectFilesScreensWhichNeedWpf(string entry)
        {
            using (AdminSession admin = new AdminSession())
            {
                admin.Start().Login("kiosk2026");

                Exception e = Record.Exception(() => admin.Press(entry));

                // The menu entry reaches the screen's node; its WPF host can't load under Mono.
                Assert.Contains("WindowsFormsIntegration", e.ToString());
                Assert.IsAssignableFrom<FormSelectAdminFunction>(admin.View);
            }
        }
    }
}
