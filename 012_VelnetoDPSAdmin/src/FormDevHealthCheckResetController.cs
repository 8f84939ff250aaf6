/*
 * Asks the operator, in a modal kiosk dialog, to confirm a reset of the dev health check. On yes
 * it enables "ResetHC" through EnablerManager and then navigates with "continue"; otherwise it
 * navigates with "previous". The dialog's message, labels, buttons and background are all looked
 * up by database key, so the prompt wording is kept in that store and not in this code.
 */
namespace Velneto.DPS.Admin
{
    using Velneto.DPS.CommonForms;
    using Velneto.PM.EnablerManagement;
    using Velneto.RetailPlatform.Logging;
    using Microsoft.ApplicationBlocks.UIProcess;
    using System.Drawing;

    public class FormDevHealthCheckResetController : KioskFormController, IDummyController
    {
        private LoggingHelper m_log;
        private ViewSettings m_vs;

        public FormDevHealthCheckResetController(Navigator navigator) : base(navigator)
        {
            this.m_log = new LoggingHelper("FormDevHealthCheckResetController");
        }

        public void SetViewSettings(ViewSettings vs)
        {
            this.m_vs = vs;
        }

        public void ThinkAndNavigate(ViewSettings viewSettings)
        {
            // Defaulting to "previous" means every answer other than yes, including a dialog
            // closed without a button, leads back.
            string navEvent = "previous";
            if (this.YesNoIsYes("Setup.ResetDevHealthCheck.Confirm"))
            {
                EnablerManager.EnableThis("ResetHC");
                navEvent = "continue";
            }
            this.Navigate(navEvent);
        }

        private bool YesNoIsYes(string tag)
        {
            KioskMessageBox box = new KioskMessageBox();
            box.TextColor = Color.White;
            // Label and button keys pair by position, so index 0 is the Yes/OK choice that the
            // return statement below tests.
            box.LabelDatabaseKeys = "Common.Yes,Common.No";
            box.ButtonDatabaseKeys = "Dialog.Button.OK,Dialog.Button.No";
            box.MessageDatabaseKey = tag;
            box.BackgroundDatabaseKey = "Dialog.Background.Question";
            box.ShowDialog();
            // Only button index 0 counts as yes, so any other result, including a dialog closed
            // without either button, reads as no.
            return (box.ButtonPressed == 0);
        }
    }
}
