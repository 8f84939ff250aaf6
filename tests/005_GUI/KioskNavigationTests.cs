using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using KioskDevices;
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Gui.WinForm;
using Xunit;

namespace Velneto.Tests.Gui
{
    public class FirstView : KioskFormBase
    {
        public FirstView(ViewSettings settings) : base(settings) { ButtonPlatformVisible = false; }
    }

    public class ActionView : KioskFormBase, IKioskActionSettings
    {
        /// <summary>
        /// The Bralaren test expects this view, through IKioskActionSettings, to show the wide
        /// panel with its action button. FirstView is expected to show the small panel.
        /// </summary>
        public ActionView(ViewSettings settings) : base(settings) { ButtonPlatformVisible = false; }
        public bool ActionVisible { get { return true; } }
        public string ActionGraphicKey { get { return "Common.Action"; } }
        public string ActionTextKey { get { return "Common.Continue"; } }
    }

    /// <summary>
    /// Runs navigation tasks as the programs do: UIPManager reads the graph file and the kiosk
    /// layer (and 005's Bralaren classes) show the views, under an X display.
    /// </summary>
    [Collection("Cfg")]
    public class KioskNavigationTests
    {
        /// <summary>
        /// These are assembly-qualified type names used in the graph file. Views resolves FirstView
        /// and ActionView from this test assembly, so renaming these classes, their namespace or
        /// the assembly breaks the graph.
        /// </summary>
        const string Kiosk = "Microsoft.ApplicationBlocks.UIProcess.{0}, Velneto.RetailPlatform.KioskUIP";
        const string Bralaren = "Velneto.PM.GUIComponents.{0}, Velneto.PM.GUIComponents";
        const string Views = "Velneto.Tests.Gui.{0}, Velneto.Tests";

        static TestConfig Graphs()
        {
            // Each setup node gets "next" to the view given as {1}, plus "goto-setupmain".
            // Example: s2's "next" leads back to setupmain.
            string setupNode = "<navigateTo navigateValue=\"next\" view=\"{1}\"/><navigateTo navigateValue=\"goto-setupmain\" view=\"setupmain\"/>";
            TestConfig t = new TestConfig().File("uip.xml", "<uipConfiguration><objectTypes>" +
                "<viewManager name=\"kiosk\" type=\"" + string.Format(Kiosk, "KioskFormViewManager") + "\"/>" +
                "<navigator name=\"kiosk\" type=\"" + string.Format(Kiosk, "KioskFormNavigator") + "\"/>" +
                "<viewManager name=\"bralaren\" type=\"" + string.Format(Bralaren, "BralarenViewManager") + "\"/>" +
                "<navigator name=\"bralaren\" type=\"" + string.Format(Bralaren, "BralarenNavigator") + "\"/></objectTypes>" +
                "<views><view name=\"first\" type=\"" + string.Format(Views, "FirstView") + "\" controller=\"plain\"/>" +
                "<view name=\"second\" type=\"" + string.Format(Views, "ActionView") + "\" controller=\"plain\"/>" +
                "<view name=\"setupmain\" type=\"" + string.Format(Views, "FirstView") + "\" controller=\"setup\"/>" +
                "<view name=\"s1\" type=\"" + string.Format(Views, "ActionView") + "\" controller=\"setup\"/>" +
                "<view name=\"s2\" type=\"" + string.Format(Bralaren, "SetupKioskFormPanelBase") + "\" controller=\"setup\"/></views>" +
                "<controllers><controller name=\"plain\" type=\"" + string.Format(Kiosk, "KioskFormController") + "\"/>" +
                "<controller name=\"setup\" type=\"" + string.Format(Bralaren, "SetupKioskFormController") + "\"/></controllers>" +
                "<navigationGraph name=\"Plain\" startView=\"first\" viewManager=\"kiosk\" navigator=\"kiosk\">" +
                "<node view=\"first\"><navigateTo navigateValue=\"next\" view=\"second\"/></node><node view=\"second\"/></navigationGraph>" +
                "<navigationGraph name=\"Setup\" startView=\"setupmain\" viewManager=\"bralaren\" navigator=\"bralaren\">" +
                "<node view=\"setupmain\">" + string.Format(setupNode, "", "s1") + "</node>" +
                "<node view=\"s1\">" + string.Format(setupNode, "", "s2") + "</node>" +
                "<node view=\"s2\">" + string.Format(setupNode, "", "setupmain") + "</node></navigationGraph>" +
                "</uipConfiguration>");
            // UIPConfiguration.Current is process-wide, so every test that builds a graph replaces
            // the previous one.
            UIPConfiguration.Current = new UIPConfiguration(t.PathOf("uip.xml"));
            UIPManager.InvokeControl = null;
            return t;
        }

        static KioskFormContainer Container(Guid task)
        {
            // Single throws unless exactly one open container runs the task. This is why each test
            // closes its container in a finally block.
            return Application.OpenForms.OfType<KioskFormContainer>().Single(c => c.Navigator.CurrentState.TaskId == task);
        }

        static KioskFormBase Active(Guid task)
        {
            return (KioskFormBase)Container(task).GetActiveView();
        }

        [Fact]
        public void NavigatesToTheNextNodeAndBackThroughTheGraphFile()
        {
            using (Graphs())
            {
                Guid task = UIPManager.StartNavigationTask("Plain");
                try
                {
                    Assert.Equal("first", Active(task).ViewName);

                    ((KioskFormController)Active(task).Controller).Navigate("next");
                    Assert.Equal("second", Active(task).ViewName);
                    Assert.IsType<ActionView>(Active(task));

                    // Going back uses the history, so "first" returns without a navigateTo in the
                    // "second" node.
                    Active(task).HandlePrevious();
                    Assert.Equal("first", Active(task).ViewName);
                    // The node has no "nowhere" navigateValue, and the test expects
                    // InvalidOperationException.
                    Assert.Throws<InvalidOperationException>(() => ((KioskFormController)Active(task).Controller).Navigate("nowhere"));
                }
                finally
                {
                    Container(task).Close();
                }
            }
        }

        [Fact]
        public void BralarenContainerShowsTheNavigationPanelTheViewAsksFor()
        {
            using (Graphs())
            {
                Guid task = UIPManager.StartNavigationTask("Setup");
                KioskFormContainer container = Container(task);
                try
                {
                    Assert.IsType<BralarenFormContainer>(container);
                    WideNavigationPanel wide = container.Controls.OfType<WideNavigationPanel>().Single();
                    SmallNavigationPanel small = container.Controls.OfType<SmallNavigationPanel>().Single();
                    // setupmain is a FirstView, so only the small panel is expected here.
                    Assert.False(wide.Visible);
                    Assert.True(small.Visible);

                    ((KioskFormController)Active(task).Controller).Navigate("next");

                    Assert.Equal("s1", Active(task).ViewName);
                    Assert.True(wide.Visible);
                    Assert.True(wide.ActionButtonVisible);
                    Assert.False(small.Visible);
                }
                finally
                {
                    container.Close();
                }
            }
        }

        [Fact]
        public void SetupStartOverClearsTheHistoryAndReturnsToTheSetupMenu()
        {
            using (Graphs())
            {
                Guid task = UIPManager.StartNavigationTask("Setup");
                try
                {
                    ((KioskFormController)Active(task).Controller).Navigate("next");
                    ((KioskFormController)Active(task).Controller).Navigate("next");
                    Assert.Equal("s2", Active(task).ViewName);

                    // The test expects HandleStartOver to return true when it has handled the
                    // request.
                    Assert.True(Active(task).HandleStartOver());

                    Assert.Equal("setupmain", Active(task).ViewName);
                    Stack history = (Stack)Container(task).Navigator.CurrentState["history"];
                    // Afterwards the history holds only setupmain. Previous on the menu therefore
                    // stays on setupmain.
                    Assert.Equal(new object[] { "setupmain" }, history.ToArray());
                    Active(task).HandlePrevious();
                    Assert.Equal("setupmain", Active(task).ViewName);
                }
                finally
                {
                    Container(task).Close();
                }
            }
        }

        [Fact]
        public void SetupPanelViewReachedByNavigationHasItsNodeName()
        {
            using (Graphs())
            {
                Guid task = UIPManager.StartNavigationTask("Setup");
                try
                {
                    ((KioskFormController)Active(task).Controller).Navigate("next");
                    ((KioskFormController)Active(task).Controller).Navigate("next");

                    Assert.IsType<SetupKioskFormPanelBase>(Active(task));
                    Assert.Equal("s2", Active(task).ViewName);
                    // The view type is SetupKioskFormPanelBase, but both names come from the graph
                    // node, "s2".
                    Assert.Equal("s2", Active(task).ViewSettings.Name);
                }
                finally
                {
                    Container(task).Close();
                }
            }
        }

        [Fact]
        public void ClickingAToggleButtonOfARadioGroupChecksOnlyThatButton()
        {
            using (Form form = new Form())
            {
                // Each button is placed 40 pixels lower, so the three do not overlap.
                ImageToggleButton[] buttons = Enumerable.Range(0, 3).Select(i => new ImageToggleButton { Top = i * 40 }).ToArray();
                form.Controls.AddRange(buttons);
                form.Show();
                RadioGroup group = new RadioGroup(buttons);
                group.Initialize();
                int changes = 0;
                // The handler is subscribed after Initialize, so the count covers the click alone.
                group.SelectionChanged += delegate { changes++; };

                buttons[2].PerformClick();

                Assert.Equal(2, group.CheckedButtonIndex);
                Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.Checked).ToArray());
                // One click raises SelectionChanged exactly once, even though other buttons may
                // have been unchecked.
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void DeviceLoadedFromSettingsReportsItsStatusAndMediaReachesTheController()
        {
            using (TestConfig t = new TestConfig().Set("DeviceManagerValues", "XmlDocConfigSet", @"{config}\Devices.xml", "ReadOnly")
                .File("Devices.xml", "<Configuration><Key Name=\"Devices\"><Key Name=\"USBREADERDEVICE\">" +
                    "<Value Name=\"Type\">KioskDevices.MediaReaderDevice, KioskDevices</Value></Key></Key></Configuration>").Load())
            {
                // Devices.xml declares one reader. It is found through the IMediaDetectionDevice
                // interface it implements.
                IDevice[] readers = Velneto.RetailPlatform.DeviceManager.DeviceManager.Instance.GetDevices(typeof(IMediaDetectionDevice));
                Assert.Single(readers);
                Assert.Equal(DeviceStatusCode.OK, readers[0].StatusCode);

                BralarenFormController controller = new BralarenFormController(new KioskFormNavigator("media"));
                int detected = 0;
                controller.MediaDetected += delegate { detected++; };
                // EnteringForm comes before InsertMedia, so the controller already listens when
                // the media arrives.
                controller.EnteringForm();

                Assert.True(((MediaReaderDevice)readers[0]).InsertMedia());
                Assert.Equal(1, detected);
                // A second insert without removing the media is expected to return false. The
                // count is checked only after the first insert.
                Assert.False(((MediaReaderDevice)readers[0]).InsertMedia());
            }
        }
    }
}
