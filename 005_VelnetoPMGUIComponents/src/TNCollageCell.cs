/*
 * Resizes the cell and repositions its inherited viewer, warning icon, extract button and time
 * label.
 */
namespace Velneto.PM.GUIComponents
{
    public class TNCollageCell : TN20ImageCell
    {
        public TNCollageCell()
        {
            Size = new System.Drawing.Size(127, 134);
            imaViewer.Location = new System.Drawing.Point(12, 19);
            // At (12,19), this 105-pixel square viewer leaves a 10-pixel margin right and below
            // within the 127 by 134 cell.
            imaViewer.Size = new System.Drawing.Size(105, 105);
            imageBoxWarning.Location = new System.Drawing.Point(100, 109);
            imageButtonExtractVideo.Location = new System.Drawing.Point(1,55);
            transparentLabelVideoTime.Location = new System.Drawing.Point(0,100);
            Name = "TNCollageCell";
        }
    }
}
