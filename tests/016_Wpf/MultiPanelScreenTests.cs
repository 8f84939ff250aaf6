/*
 * Presses the multi-panel menu entry in a logged-in admin session and checks that the press fails
 * while building the multi-panel form's WPF host, and that the session stays on the
 * additional-functions view.
 */
using System;
using Velneto.DPS.Admin;
using Velneto.Tests.Admin;
using Xunit;

namespace Velneto.Tests.Wpf
{
    [Collection("Cfg")]
    public class MultiPanelScreenTests
    {
        /// <summary>The menu entry reaches 021's form, which under Mono stops at its WPF host (WindowsFormsIntegration is missing).</summary>
        [Fact]
        public void TheMenuEntryCreatesTheMultiPanelFormWhichNeedsWpfHosting()
        {
            using (AdminSession admin = new AdminSession())
            {
                admin.Start().Login("kiosk2026");

                // Record.Exception returns the thrown exception instead of letting it fail the
                // test, so the inner exception's message can be checked below.
                Exception e = Record.Exception(() => admin.Press("FormAdminMain.MultiPanelProductComposition"));

                Assert.Contains("FormMultiPanelProductCompositionXL", e.InnerException.Message);
                Assert.Contains("WindowsFormsIntegration", e.InnerException.Message);
                // The view is read after the failure to show that the session did not move off the
                // form that holds the menu entry.
                Assert.IsType<FormAdditionalFunctions>(admin.View);
            }
        }
    }
}
