/*
 * Subclasses TN20ImageCell and lays out its inherited child controls in a 129 by 146 frame, with a
 * square viewer drawn over a selection box. The constructor stores the selected, unselected and
 * background database keys in inherited fields, builds the layout, then hides the edits button and
 * warning icon.
 */
using System.ComponentModel;
using System.Drawing;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// This is an image cell that contains the image itself, background image,
    /// and a message letting the user know they're grabbing the next picture
    /// if the image is still loading.
    /// </summary>
    public class ImageCellSimple : TN20ImageCell
    {

        #region InitializeComponent

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.DatabaseKey = "ImageCellSimple.Background";
            this.imageBoxBackground.Name = "imageBoxBackground";
            this.imageBoxBackground.Size = new System.Drawing.Size(129, 146);
            // 
            // imageBoxSelectionBox
            // 
            this.imageBoxSelectionBox.DatabaseKey = "ImageCellSimple.Unselected";
            this.imageBoxSelectionBox.Location = new System.Drawing.Point(10, 16);
            this.imageBoxSelectionBox.Name = "imageBoxSelectionBox";
            this.imageBoxSelectionBox.Size = new System.Drawing.Size(111, 111);
            // 
            // imageBoxWarning
            // 
            this.imageBoxWarning.Name = "imageBoxWarning";
            // 
            // imageButtonEdits
            // 
            this.imageButtonEdits.Name = "imageButtonEdits";
            // 
            // transparentLabelID
            // 
            this.transparentLabelID.Location = new System.Drawing.Point(8, 0);
            this.transparentLabelID.Name = "transparentLabelID";
            this.transparentLabelID.Size = new System.Drawing.Size(109, 14);
            // 
            // imaViewer
            // 
            this.imaViewer.Location = new System.Drawing.Point(13, 19);
            this.imaViewer.Name = "imaViewer";
            this.imaViewer.Text = "imaViewer";
            this.imaViewer.Size = new System.Drawing.Size(105, 105);
            // 
            // transparentLabelPleaseWait
            // 
            this.transparentLabelPleaseWait.Name = "transparentLabelPleaseWait";
            // 
            // transparentLabelProduct
            // 
            this.transparentLabelProduct.Name = "transparentLabelProduct";
            // 
            // imaViewerSmall
            // 
            this.imaViewerSmall.Name = "imaViewerSmall";
            // 
            // ImageCellSimple
            // 
            this.Name = "ImageCellSimple";
            this.Size = new System.Drawing.Size(129, 146);
            this.ResumeLayout(false);

        }

        #endregion

        #region MaxImageSize
        /// <summary>
        /// Returns the viewer's width, 105 after InitializeComponent, or 0 while imaViewer is null.
        /// </summary>
        public int MaxImageSize
        {
            get
            {
                if (null == imaViewer)
                    return 0;
                return imaViewer.Width;
            }
        }
        #endregion

        #region ImageCellSimple Generic Constructor

        public ImageCellSimple()
        {
            _selectionIconSelectedDatabaseKey = "ImageCellSimple.Selected";
            _selectionIconNotSelectedDatabaseKey = "ImageCellSimple.Unselected";
            _regularBackgroundDatabaseKey = "ImageCellSimple.Background";
            
            InitializeComponent();

            imageButtonEdits.Visible = false;
            imageBoxWarning.Visible = false;
            // Because imaViewer is raised last, it ends up above the please-wait label.
            transparentLabelPleaseWait.BringToFront();
            imaViewer.BringToFront();

        }
        #endregion
    }
}
