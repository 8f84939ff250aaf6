/*
 * Shows the two pages of a photo book spread side by side, each as a CompositionCell with a
 * transparent panel at the same spot. Clicks and mouse moves from either side are raised as this
 * control's own Click and MouseMove. Before Click is raised, LeftCompTouched records which side
 * was hit, so Click handlers can read it. The cells are either the ones built in
 * InitializeComponent or ones passed in, and setPortrait lays them out side by side with a
 * two-pixel gap.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Preview of the left and right pages of a photo book spread.
    /// </summary>
    public class PhotoBookPagePreview : UserControl
    {
        private IContainer components;
        private TransparentPanel transparentPanelLeft;
        private TransparentPanel transparentPanelRight;

        private CompositionCell compositionCellLeft;
        private CompositionCell compositionCellRight;

        /// <summary>
        /// True after a click on the left side, false after one on the right; it starts false.
        /// </summary>
        private bool _leftCompTouched;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.transparentPanelRight = new TransparentPanel();
            this.transparentPanelLeft = new TransparentPanel();
            this.compositionCellRight = new PM.GUIComponents.CompositionCell();
            this.compositionCellLeft = new PM.GUIComponents.CompositionCell();
            this.SuspendLayout();
                        
            // 
            // transparentPanelRight
            // 
            this.transparentPanelRight.AllowDrop = true;
            this.transparentPanelRight.BorderColor = System.Drawing.Color.Yellow;
            this.transparentPanelRight.BorderRoundedPercent = 0;
            this.transparentPanelRight.BorderVisible = false;
            this.transparentPanelRight.BorderWidth = 3;
            this.transparentPanelRight.LocalizedCoordsLanguage = "";
            this.transparentPanelRight.Location = new System.Drawing.Point(147, 0);
            this.transparentPanelRight.Name = "transparentPanelRight";
            this.transparentPanelRight.Size = new System.Drawing.Size(146, 152);
            this.transparentPanelRight.TabIndex = 3;
            this.transparentPanelRight.Click += new System.EventHandler(this.transparentPanelRight_Click);
            this.transparentPanelRight.MouseMove += new System.Windows.Forms.MouseEventHandler(this.transparentPanelRight_MouseMove);            
            // 
            // transparentPanelLeft
            // 
            this.transparentPanelLeft.AllowDrop = true;
            this.transparentPanelLeft.BorderColor = System.Drawing.Color.Yellow;
            this.transparentPanelLeft.BorderRoundedPercent = 0;
            this.transparentPanelLeft.BorderVisible = false;
            this.transparentPanelLeft.BorderWidth = 3;
            this.transparentPanelLeft.LocalizedCoordsLanguage = "";
            this.transparentPanelLeft.Location = new System.Drawing.Point(0, 0);
            this.transparentPanelLeft.Name = "transparentPanelLeft";
            this.transparentPanelLeft.Size = new System.Drawing.Size(146, 152);
            this.transparentPanelLeft.TabIndex = 3;
            this.transparentPanelLeft.Click += new System.EventHandler(this.transparentPanelLeft_Click);
            this.transparentPanelLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.transparentPanelLeft_MouseMove);
            // 
            // compositionCellRight
            // 
            this.compositionCellRight.CellLabelText = "label";
            this.compositionCellRight.CompositionVisible = false;
            this.compositionCellRight.Location = new System.Drawing.Point(146, 0);
            this.compositionCellRight.Name = "compositionCellRight";
            this.compositionCellRight.Selected = false;
            this.compositionCellRight.SelectedBackgroundImageTag = null;
            this.compositionCellRight.Size = new System.Drawing.Size(146, 152);
            this.compositionCellRight.TabIndex = 5;
            this.compositionCellRight.Click += new System.EventHandler(this.transparentPanelRight_Click);
            // 
            // compositionCellLeft
            // 
            this.compositionCellLeft.CellLabelText = "label";
            this.compositionCellLeft.CompositionVisible = false;
            this.compositionCellLeft.Location = new System.Drawing.Point(0, 0);
            this.compositionCellLeft.Name = "compositionCellLeft";
            this.compositionCellLeft.Selected = false;
            this.compositionCellLeft.SelectedBackgroundImageTag = null;
            this.compositionCellLeft.Size = new System.Drawing.Size(146, 152);
            this.compositionCellLeft.TabIndex = 4;
            this.compositionCellLeft.Click += new System.EventHandler(this.transparentPanelLeft_Click);
            // 
            // PhotoBookPagePreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.compositionCellRight);
            this.Controls.Add(this.compositionCellLeft);
            this.Controls.Add(this.transparentPanelLeft);
            this.Controls.Add(this.transparentPanelRight);
            this.Name = "PhotoBookPagePreview";
            this.Size = new System.Drawing.Size(292, 152);
            this.ResumeLayout(false);

        }


        public bool LeftCompTouched
        {
            get { return _leftCompTouched; }
            set { _leftCompTouched = value; }
        }

        public PhotoBookPagePreview()
        {
            InitializeComponent();

            // The left editor sits 7 pixels in from its cell's left edge, and the right editor
            // sits at its cell's origin.
            compositionCellLeft.CompositionControl.Location = new Point(
                7, 0);
            compositionCellRight.CompositionControl.Location = new Point(
                0, 0);
        }

        public PhotoBookPagePreview(List<CompositionCell> cells)
        {
            InitializeComponent();

            // Swaps the passed cells in for the designer-built ones, keeping their place in
            // Controls; cells must hold at least two entries, left first.
            int leftIndex = this.Controls.GetChildIndex(this.compositionCellLeft);
            this.Controls.Remove(this.compositionCellLeft);
            this.compositionCellLeft = cells[0];
            this.compositionCellLeft.Click += new System.EventHandler(this.transparentPanelLeft_Click);
            this.Controls.Add(this.compositionCellLeft);
            // Restoring the old child index keeps the new cell at the same z-order among the
            // panels as the cell it replaces.
            this.Controls.SetChildIndex(this.compositionCellLeft, leftIndex);
            compositionCellLeft.CompositionControl.Location = new Point(
                7, 0);
            int rightIndex = this.Controls.GetChildIndex(this.compositionCellRight);
            this.Controls.Remove(this.compositionCellRight);
            this.compositionCellRight = cells[1];
            // The passed-in cell gets the same click routing as the designer-built one, so its
            // clicks also set LeftCompTouched to false.
            this.compositionCellRight.Click += new System.EventHandler(this.transparentPanelRight_Click);
            this.Controls.Add(this.compositionCellRight);
            this.Controls.SetChildIndex(this.compositionCellRight, rightIndex);
            compositionCellRight.CompositionControl.Location = new Point(
                0, 0);
        }

        public void setPortrait(bool resize)
        {
            if (resize)
            {
                // Example: with 146-wide cells the width becomes 146*2+2 = 294, room for both
                // cells and the gap. The height is unchanged.
                this.Size = new Size(compositionCellLeft.Size.Width * 2 + 2, this.Size.Height);
            }
            
            compositionCellLeft.Location = new Point(
                0,
                2);
            // Aligns the left editor to its cell's right edge, so the two editors meet at the gap.
            // For example, a 140-wide editor in a 146-wide cell sits at x 6.
            compositionCellLeft.CompositionControl.Location = new Point(compositionCellLeft.Size.Width - compositionCellLeft.CompositionControl.Width, 0); 

            // The right cell starts 2 pixels after the left cell ends, and both cells sit 2 pixels
            // down from the top.
            compositionCellRight.Location = new Point(compositionCellLeft.Size.Width + 2,
                2);
            compositionCellRight.CompositionControl.Location = new Point(0, 0);
        }

        public CompositionCell CompositionCellLeft
        {
            get
            {
                return compositionCellLeft;
            }
            set
            {
                // Replaces only the field: the cell already in Controls and its Click wiring stay
                // as they were, and setPortrait and the editor properties act on the new value.
                compositionCellLeft = value;
            }
        }
        public CompositionCell CompositionCellRight
        {
            get
            {
                return compositionCellRight;
            }
            set
            {
                compositionCellRight = value;
            }

        }

        /// <summary>
        /// Reads through the property, so it follows any cell assigned by the setter.
        /// </summary>
        public ImaCompositionEditor CompositionCellLeftCompositionEditor
        {
            get { return CompositionCellLeft.CompositionControl; }
        }

        public ImaCompositionEditor CompositionCellRightCompositionEditor
        {
            get { return CompositionCellRight.CompositionControl; }
        }

        private void transparentPanelLeft_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        /// <summary>
        /// Sets LeftCompTouched before OnClick so Click handlers see which side was hit. Clicks on
        /// the left cell are routed here as well.
        /// </summary>
        private void transparentPanelLeft_Click(object sender, System.EventArgs e)
        {
            LeftCompTouched = true;
            OnClick(e);
        }

        private void transparentPanelRight_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);

        }

        private void transparentPanelRight_Click(object sender, System.EventArgs e)
        {
            LeftCompTouched = false;
            OnClick(e);
        }
    }
}
