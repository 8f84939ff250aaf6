using System;
using System.Linq;
using System.Windows.Forms;
using Velneto.PM.AppObjects;
using Velneto.PM.EnablerManagement;
using Velneto.PM.Views.Keyboards;
using Velneto.PM.Views.Setup;
using Velneto.PM.Views.SetupOrderManagement;
using Velneto.RetailPlatform.Config;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.Tests.Admin;
using Xunit;

namespace Velneto.Tests.OmSetup
{
    /// <summary>The order management (015, 040) and mounted photo panel (011) setup screens, opened from the admin menu.</summary>
    [Collection("Cfg")]
    public class OmSetupTests
    {
        const string AdminPassword = "kiosk2026";

        /// <summary>
        /// Enablers are switched on before Start so the menu is built with them. EnableThis returns
        /// null on success, and anything else fails the test.
        /// </summary>
        static AdminSession Open(string menuLabel, params string[] enablers)
        {
            AdminSession admin = new AdminSession();
            foreach (string enabler in enablers)
                Assert.Null(EnablerManager.EnableThis(enabler));
            admin.Start().Login(AdminPassword);
            admin.Press(menuLabel);
            return admin;
        }

        /// <summary>Presses the buttons of the next keypad that opens, by name ("4", "OK", "Cancel").</summary>
        static Form[] PressOnNextKeypad(params string[] buttons)
        {
            // Filled by the timer when the keypad opens. The caller must arm this before the click
            // that opens the keypad, because the click does not return while the keypad is up.
            Form[] opened = new Form[1];
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                FormKeypadG4 pad = Application.OpenForms.OfType<FormKeypadG4>().FirstOrDefault(f => f.Visible);
                if (pad == null)
                    return;
                // Disposed first so the next keypad is left for the next call.
                timer.Dispose();
                opened[0] = pad;
                // Keypad buttons are named "button" plus their label, such as "button4" or
                // "buttonOK".
                foreach (string button in buttons)
                    AdminSession.Click(AdminSession.Find<Control>(pad, "button" + button));
            };
            timer.Start();
            return opened;
        }

        /// <summary>Presses the Action (save) button of the container's navigation panel.</summary>
        static void Save(AdminSession admin)
        {
            AdminSession.Click(AdminSession.Find<Control>(admin.Container, "actionButton"));
        }

        /// <summary>Presses Previous on the container's navigation panel.</summary>
        static void Previous(AdminSession admin)
        {
            AdminSession.Click(AdminSession.Find<Control>(AdminSession.Find<Control>(admin.Container, "_navPanel"), "leftButton"));
        }

        static string Field(AdminSession admin, string name)
        {
            return AdminSession.Find<TextField>(admin.View, name).Text;
        }

        [Fact]
        public void OrderManagementSavesTheToggleAndTheKeypadEntries()
        {
            using (AdminSession admin = Open("FormAdminMain.OrderManagement", "AnyOffsiteOrderRetentionSetup", "DataPrivacy"))
            {
                Assert.IsType<FormOmSetupMain>(admin.View);
                // The default stored value is 7 days.
                Assert.Equal("7", Field(admin, "_keepDoneOrdersDays_TextField"));
                Assert.True(AdminSession.Find<Control>(admin.View, "_keepDonePhotoGiftingOrdersDays_ImageButton").Visible);
                Assert.True(AdminSession.Find<Control>(admin.View, "activeOrdersDays_imageButton").Visible);

                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_enableViewDoneOrders_ToggleBtn"));
                // Each keypad is armed just before its own click, so the three keypads, which open
                // one after another, are answered in order.
                PressOnNextKeypad("1", "2", "OK");
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_keepDoneOrdersDays_ImageButton"));
                PressOnNextKeypad("3", "OK");
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_keepDonePhotoGiftingOrdersDays_ImageButton"));
                PressOnNextKeypad("9", "OK");
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "activeOrdersDays_imageButton"));
                Assert.Equal("12", Field(admin, "_keepDoneOrdersDays_TextField"));

                Save(admin);
                Assert.True(OrderManagementSettings.ViewDoneOrders);
                Assert.Equal(12, OrderManagementSettings.CurrentKeepDoneOrders);
                Assert.Equal(3, OrderManagementSettings.CurrentKeepDonePhotoGiftingOrders);
                // The active-orders keypad value is stored as ResubmitPluginAbandonDaysToKeep.
                Assert.Equal(9, OrderManagementSettings.ResubmitPluginAbandonDaysToKeep);
                Assert.IsType<Velneto.DPS.Admin.FormSelectAdminFunction>(admin.View);
            }
        }

        [Fact]
        public void SectionsFollowTheEnablersAndTheCompletedQueueSetting()
        {
            using (AdminSession admin = new AdminSession())
            {
                // Set before Start so the screen reads the disabled queue when it opens.
                Cfg.SetString(@"OrderManSettingsValues\EnableCompletedOrderQueue", "Enabled", "false");
                admin.Start().Login(AdminPassword);
                admin.Press("FormAdminMain.OrderManagement");

                Assert.False(AdminSession.Find<Control>(admin.View, "_keepDoneOrdersDays_ImageButton").Enabled);
                Assert.False(AdminSession.Find<Control>(admin.View, "_enableViewDoneOrders_ToggleBtn").Enabled);
                // Without their enablers the photo-gifting and active-orders sections are hidden,
                // not just disabled.
                Assert.False(AdminSession.Find<Control>(admin.View, "_keepDonePhotoGiftingOrdersDays_ImageButton").Visible);
                Assert.False(AdminSession.Find<Control>(admin.View, "activeOrdersDays_textField").Visible);
            }
        }

        [Fact]
        public void KeypadRefusesDaysOutsideTheRangeAndLeavingWithChangesAsksFirst()
        {
            using (AdminSession admin = Open("FormAdminMain.OrderManagement"))
            {
                string[] refused = AdminSession.AnswerNextBox(0);
                // 45 is outside the allowed range. OK raises the refusal box, and Cancel then
                // closes the keypad with the field unchanged.
                PressOnNextKeypad("4", "5", "OK", "Cancel");
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_keepDoneOrdersDays_ImageButton"));
                Assert.Equal("FormOmsetupMain.KeepDoneOrdersOutOfRange", refused[0]);
                Assert.Equal("7", Field(admin, "_keepDoneOrdersDays_TextField"));

                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_enableViewDoneOrders_ToggleBtn"));
                // Button 1 on the confirm box keeps the screen open, and the toggle change is not
                // saved.
                string[] asked = AdminSession.AnswerNextBox(1);
                Previous(admin);
                Assert.Equal("Setup.VerifyPrevious", asked[0]);
                Assert.IsType<FormOmSetupMain>(admin.View);
                Assert.False(OrderManagementSettings.ViewDoneOrders);
            }
        }

        [Fact]
        public void XLScreenSavesThroughTheSameController()
        {
            using (AdminSession admin = Open("FormAdminMain.OrderManagementXL"))
            {
                Assert.IsType<FormOmSetupMainXL>(admin.View);
                Form[] keypad = PressOnNextKeypad("2", "0", "OK");
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "_keepDoneOrdersDays_ImageButton"));
                // The XL screen opens the XL keypad but saves through the same controller.
                Assert.IsType<FormKeypadG4XL>(keypad[0]);

                Save(admin);
                Assert.Equal(20, OrderManagementSettings.CurrentKeepDoneOrders);
            }
        }

        static string[] Products(AdminSession admin)
        {
            // Toggles are read in name order, product0 first.
            return admin.View.Controls.OfType<ImageToggleButton>().Where(b => b.Name.StartsWith("product")).OrderBy(b => b.Name).Select(b => b.TextDatabaseKey).ToArray();
        }

        [Fact]
        public void MountedPanelsButtonNeedsItsEnablerAndTheScreenStoresTheSelection()
        {
            using (AdminSession admin = new AdminSession().Start())
            {
                admin.Login(AdminPassword);
                // Without its enabler the menu button is absent, so the press throws.
                Assert.Throws<InvalidOperationException>(() => admin.Press("FormAdminMain.MountedPhotoPanels"));
            }
            using (AdminSession admin = Open("FormAdminMain.MountedPhotoPanels", "MountedPhotoPanels"))
            {
                Assert.IsType<FormSetupPrintProducts>(admin.View);
                Assert.Equal(new[] { "MountedPanel_8x10", "MountedPanel_16x20" }, Products(admin));

                // Each click flips one toggle. From the defaults this leaves 8x10 off and 16x20
                // on.
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "product0"));
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "product1"));
                Save(admin);

                Assert.False(Cfg.GetBool(@"ProductSupport\Slot0\eThermal\MountedPanel_8x10", "BtcEnabled", true));
                Assert.True(Cfg.GetBool(@"ProductSupport\Slot0\ePoster\MountedPanel_16x20", "BtcEnabled", false));
                // The XL controller's name is recorded as the last writer, even on this screen.
                Assert.Equal("FormSetupMultiPanelPrintProductsXLController", Cfg.GetString("ConfigMonitorValues", "LastChangedBy", ""));
            }
        }

        [Fact]
        public void AProductOfferedForBothMediaKeepsEachMediasOwnSelection()
        {
            using (AdminSession admin = new AdminSession())
            {
                Assert.Null(EnablerManager.EnableThis("MountedPhotoPanels"));
                // Giving the thermal 16x20 the panel category offers it on both media, so three
                // toggles appear.
                Cfg.SetString(@"ProductSupport\Slot0\eThermal\MountedPanel_16x20", "Category", "ProdCat_MountedPhotoPanelProducts");
                Cfg.SetString(@"ProductSupport\Slot0\eThermal\MountedPanel_16x20", "BtcEnabled", "false");
                admin.Start().Login(AdminPassword);
                admin.Press("FormAdminMain.MountedPhotoPanels");
                Assert.Equal(new[] { "MountedPanel_8x10", "MountedPanel_16x20", "MountedPanel_16x20" }, Products(admin));

                // product2 is the poster-media 16x20. Its selection must not change the thermal
                // one, which stays off.
                AdminSession.Click(AdminSession.Find<Control>(admin.View, "product2"));
                Save(admin);

                Assert.True(Cfg.GetBool(@"ProductSupport\Slot0\ePoster\MountedPanel_16x20", "BtcEnabled", false));
                Assert.False(Cfg.GetBool(@"ProductSupport\Slot0\eThermal\MountedPanel_16x20", "BtcEnabled", true));
            }
        }

        [Fact]
        public void ServiceLevelAndEnabledPrintersChooseTheProducts()
        {
            using (AdminSession admin = new AdminSession())
            {
                Assert.Null(EnablerManager.EnableThis("MountedPhotoPanels"));
                // This service level leaves only the 16x20.
                Cfg.SetString("BtcSettingsValues", "MountedPhotoPanelsServiceLevelType", "Multi Day Service");
                admin.Start().Login(AdminPassword);
                admin.Press("FormAdminMain.MountedPhotoPanels");
                Assert.Equal(new[] { "MountedPanel_16x20" }, Products(admin));
                // Back to the menu so the screen can be opened again with the printer disabled.
                Previous(admin);

                // With the poster printer disabled the last product goes, and the heading shows
                // the no-products key.
                Cfg.SetString(@"DestinationValues\Slot0\Poster1", "Enabled", "false");
                admin.Press("FormAdminMain.MountedPhotoPanels");
                Assert.Empty(Products(admin));
                Assert.Equal("FormSetupPrintProducts.NoProducts", AdminSession.Find<TransparentLabel>(admin.View, "heading").TextDatabaseKey);
            }
        }
    }
}
