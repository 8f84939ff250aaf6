/*
 * Controller for a flush-and-fill setup screen whose Save and Cancel both just navigate to the
 * previous screen, storing nothing.
 */
using Microsoft.ApplicationBlocks.UIProcess;
using Velneto.PM.GUIComponents;

namespace Velneto.DPS.Admin
{
    internal class FormRBMFlushNFillController : SetupKioskFormController, FormRBMFlushNFill.IFormRBMFlushNFillController
    {
        public FormRBMFlushNFillController(Navigator navigator)
            : base(navigator)
        {
        }

        public void Save()
        {
            this.Navigator.Navigate("previous");
        }

        public void Cancel()
        {
            // there is no cancel. 
            this.Navigator.Navigate( "previous" );
        }
    }
}
