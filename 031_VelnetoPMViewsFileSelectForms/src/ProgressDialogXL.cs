using Velneto.PM.CommonForms;

namespace Velneto.PM.Views.FileSelect.Forms
{
    /// <summary>
    /// Provides a dialog box that let the user know some kind of processing is being done
    /// </summary>
    public class ProgressDialogXL : Velneto.PM.CommonForms.ProgressDialogXL
    {
        public ProgressDialogXL()
        {
            // Starts at -1, meaning no button was pressed, until Cancel sets it.
            this.ButtonPressed = -1;
        }

        public int ButtonPressed { get; set; }
     
    }
}
