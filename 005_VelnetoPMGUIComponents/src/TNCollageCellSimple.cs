/*
 * Reshapes the inherited image cell into a 110x110 square, moving its viewer, warning icon, ID
 * label, video button and time label to fit, and lets callers change the background image key.
 */
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    public class TNCollageCellSimple : TN20ImageCell
    {
        public TNCollageCellSimple()
        {
            this.Size = new System.Drawing.Size(110, 110);
            this.imaViewer.Location = new System.Drawing.Point(8, 14);
            this.imaViewer.Size = new System.Drawing.Size(91, 91);
            this.imageBoxWarning.Location = new System.Drawing.Point(83, 85);
            this.transparentLabelID.Location = new System.Drawing.Point(61, 4);
            this.imageButtonExtractVideo.Location = new System.Drawing.Point(1, 31);
            this.transparentLabelVideoTime.Location = new System.Drawing.Point(0, 76);
            this.Name = "TNCollageCellSimple";
        }        

        /// <summary>
        /// Write-only; sets the database key of the inherited background image box.
        /// </summary>
        public string setImageBoxBackground
        {
            set
            {
                this.imageBoxBackground.DatabaseKey = value;
            }
        }
    }
}
