using Velneto.PM.KioskMenuManagement;
using Xunit;

namespace Velneto.Tests.KioskMenu
{
    /// <summary>A menu item controller named in the test settings: "nocards" is unavailable.</summary>
    public class TestItemController : MenuItemControllerBase
    {
        public override Availability GetAvailability(ISettingsSource settings)
        {
            // Availability depends only on the settings source's string form.
            return settings.ToString() == "nocards" ? Availability.NotAvailableEnabler : Availability.Available;
        }
    }

    /// <summary>An override helper that always allows its override.</summary>
    public class AllowOverride : IAvailable
    {
        public Availability GetAvailability(ISettingsSource settings)
        {
            return Availability.Available;
        }
    }

    [Collection("Cfg")]
    public class KioskMenuTests
    {
        /// <summary>
        /// The type is named as "type, assembly", the form the manager loads it by.
        /// </summary>
        const string Ctl = "Velneto.Tests.KioskMenu.TestItemController, Velneto.Tests";

        [Fact]
        public void MenuIsBuiltFromSettingsWithUnavailableItemsPrunedAndOverridesApplied()
        {
            string menus = "<Configuration>" +
                "<Key Name=\"Settings\"><Value Name=\"CacheAvailability\">false</Value></Key>" +
                "<Key Name=\"Menus\"><Value Name=\"root\">prints,nocards,prints,books</Value><Value Name=\"books\">album</Value></Key>" +
                "<Key Name=\"MenuItems\">" +
                "<Key Name=\"root\"><Value Name=\"AutoPrune\">false</Value></Key>" +
                "<Key Name=\"prints\"><Value Name=\"ControllerType\">" + Ctl + "</Value><Value Name=\"Days\">Kiosk.Days.Option-2</Value></Key>" +
                "<Key Name=\"nocards\"><Value Name=\"ControllerType\">" + Ctl + "</Value></Key>" +
                "<Key Name=\"books\"><Value Name=\"ControllerType\">" + Ctl + "</Value><Value Name=\"OrphanBehavior\">auto-launch</Value></Key>" +
                "<Key Name=\"album\"><Value Name=\"ControllerType\">" + Ctl + "</Value><Value Name=\"OrphanBehavior\">auto-launch</Value></Key>" +
                "</Key></Configuration>";
            // Option-2 is replaced by Option-1 only when the named helper allows it, and
            // AllowOverride always does.
            string overrides = "<Configuration><Key Name=\"MenuItemOverrides\"><Key Name=\"OverrideItems\"><Key Name=\"Kiosk.Days.Option-2\">" +
                "<Value Name=\"HelperType\">Velneto.Tests.KioskMenu.AllowOverride, Velneto.Tests</Value>" +
                "<Value Name=\"Override\">Kiosk.Days.Option-1</Value></Key></Key></Key></Configuration>";
            using (TestConfig t = new TestConfig().Set("MainMenuSettings", "XmlDocConfigSet", @"{config}\Main.xml", "ReadOnly")
                .Set("MenuManager", "XmlDocConfigSet", @"{config}\Menus.xml", "ReadOnly")
                .Set("MenuManagerOverrides", "XmlDocConfigSet", @"{config}\Overrides.xml", "ReadOnly")
                .File("Main.xml", "<Configuration><Value Name=\"MenuManager\">root</Value></Configuration>")
                .File("Menus.xml", menus).File("Overrides.xml", overrides).Load())
            {
                // The manager reads the settings loaded just above.
                KioskMenuManager mgr = KioskMenuManager.Mgr;
                Velneto.PM.KioskMenuManagement.KioskMenu root = mgr.MakeMenu(mgr.RootMenu);

                Assert.Equal(2, root.Count);
                Assert.Equal("prints", root[0].ToString());
                Assert.Null(root.GetMenuItemByName("nocards"));
                Assert.Equal("album", root[1].LaunchItem.ToString());
                Assert.Equal(Availability.NotAvailableEnabler, mgr.GetMenuItemAvailability("nocards"));
                // An item that is not configured reports NotAvailableUnknown.
                Assert.Equal(Availability.NotAvailableUnknown, mgr.GetMenuItemAvailability("missing"));
                // The prints item's Days value comes back already overridden.
                Assert.Equal("Kiosk.Days.Option-1", root[0]["Days"]);
            }
        }
    }
}
