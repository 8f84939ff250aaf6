using System.Drawing;
using Velneto.RetailPlatform.Gui.WinForm;


namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// ImageCell with a simple selectable image that does not handle imagesettings.
    /// </summary>
    public class ImageCellSimple2x3 : TN20ImageCell
    {
        /// <summary>
        /// This only adjusts sizes and keys of controls the base class has already created; it must
        /// run after the base constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.Size = new System.Drawing.Size(167, 136);
            // 
            // imageBoxSelectionBox
            // 
            this.imageBoxSelectionBox.DatabaseKey = "ImageCellSimple.Unselected";
            this.imageBoxSelectionBox.IdentifierForControl = "ImageCellSimple.Unselected";
            this.imageBoxSelectionBox.Location = new System.Drawing.Point(0, 0);
            this.imageBoxSelectionBox.Size = new System.Drawing.Size(167, 113);
            // 
            // transparentLabelID
            // 
            this.transparentLabelID.Location = new System.Drawing.Point(5, 115);
            this.transparentLabelID.Size = new System.Drawing.Size(157, 16);
            this.transparentLabelID.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imaViewer
            // 
            this.imaViewer.Location = new System.Drawing.Point(3, 3);
            this.imaViewer.Size = new System.Drawing.Size(161, 107);
			this.Size = new System.Drawing.Size(167, 136);    
			this.ResumeLayout(false);

        }

        #region < Properties > ...
        /// <summary>
        /// Gets the maximum image size that can be displayed in the Image cell.
        /// </summary>
        public int MaxImageSize
        {
            // With the sizes set below the result is 161, or 160 after a reshape to
            // DuplexPhotoBookBrag8x6.
            get
            {
                // if the viewer is null then there is no actual image
                // returns 0
                if (imaViewer == null)
                {
                    // zero means that there will be no image
                    return 0;
                }
                // returns the width of the viewer
                return this.imaViewer.Width;
            }
        }
        #endregion


        /// <summary>
        /// Creates a new instance of Velneto.PM.GUIComponents.ImageCellSimple2x3.
        /// </summary>
        public ImageCellSimple2x3() :
            base()
        {
            // The keys are set before InitializeComponent so the 2x3 artwork replaces the base
            // defaults.
            this._selectionIconSelectedDatabaseKey = "ImageCellSimple2x3.Selected";
            this._selectionIconNotSelectedDatabaseKey = "ImageCellSimple2x3.Unselected";
            this._regularBackgroundDatabaseKey = "ImageCellSimple2x3.Background";

            InitializeComponent();
        
            // The viewer is brought in front of the background and selection box, which overlap it
            // at the same origin.
            this.imaViewer.BringToFront();

            ShowFrame = false;
        }

        /// <summary>
        /// Reshape the cell.
        /// </summary>
        public void Reshape(string toProductID)
        {
            // make the adjustments here to transform to 6x8
            if (toProductID.Equals("DuplexPhotoBookBrag8x6"))
            {
                // The cell grows from 167x136 to 166x144; the label moves from y=115 to y=128 to
                // stay below the taller selection box.
                this.imageBoxBackground.Size = new System.Drawing.Size(166, 144);

                // Only the selection keys change here; the background key stays the 2x3 one.
                _selectionIconSelectedDatabaseKey = "ImageCellSimple6x8.Selected";
                _selectionIconNotSelectedDatabaseKey = "ImageCellSimple6x8.Unselected";
                this.imageBoxSelectionBox.DatabaseKey = "ImageCellSimple6x8.Unselected";
                this.imageBoxSelectionBox.IdentifierForControl = "ImageCellSimple6x8.Unselected";
                
                this.imageBoxSelectionBox.Size = new System.Drawing.Size(166, 126);
                
                this.transparentLabelID.Location = new System.Drawing.Point(5, 128);
                this.transparentLabelID.Size = new System.Drawing.Size(156, 16);

                this.imaViewer.Location = new System.Drawing.Point(3, 3);
                // The viewer keeps a 3-pixel margin: 166 - 2x3 = 160 wide, 126 - 6 = 120 high.
                this.imaViewer.Size = new System.Drawing.Size(160, 120);

                this.Size = new System.Drawing.Size(166, 144);
            }
        }
    }
}
