/*
 * Shows one composition as a 152 by 152 cell that stacks a composition editor, a caption label, a
 * "preparing preview" label, a border panel and a transparent panel. The editor starts hidden, so
 * the preparing label shows until CompositionVisible is set true, which hides that label and
 * raises the editor above the other children. Selected and SelectedBackgroundImageTag both run
 * UpdateBackground, which sets the editor's mouse mode from the selection flag. Clicks and mouse
 * moves on the children are re-raised as the cell's own events so its parent handles them.
 */
using System;
using Velneto.RetailPlatform.Gui.WinForm;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Velneto.PM.GUIComponents
{
    public class CompositionCell : UserControl
    {
        private string _selectedBackgroundImageTag = null;
        private bool _isSelected = false;
        private System.ComponentModel.IContainer components = null;

        public CompositionCell() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With resize false nothing changes. With true, the children get fixed sizes and positions
        /// and only the cell's width changes, so a 152 by 152 cell becomes 104 by 152 and keeps
        /// whatever height it had.
        /// </summary>
        public void setPortrait(bool resize)
        {
            if (resize)
            {
                this.compositionEditor.Size = new Size(100, 116);
                this.label.Size = new Size(104, 23);
                this.transparentPanel.Size = new Size(104, 152);
                this.backgroundShadow.Size = new Size(105, 127);
                this.preparingPreviewLbl.Size = new Size(94, 74);
                this.Size = new Size(104, this.Size.Height);

                // These positions replace the ones set in InitializeComponent. For example, the
                // editor moves from (7,0) to (2,2) and the caption moves from y 138 to y 129.
                this.compositionEditor.Location = new System.Drawing.Point(2,2);
                this.label.Location = new Point(1,129);
                this.transparentPanel.Location = new Point(0,0);
                this.backgroundShadow.Location = new Point(1, 1);
                this.preparingPreviewLbl.Location = new System.Drawing.Point(7,33);
                
            }
        }

        public string SelectedBackgroundImageTag
        {
            get { return _selectedBackgroundImageTag; }
            set 
            {
                _selectedBackgroundImageTag = value;
                UpdateBackground(); 
            }
        }

        public bool Selected
        {
            get { return _isSelected; }
            set 
            { 
                _isSelected = value;
                // Each assignment, even of the same value, reapplies UpdateBackground, so setting
                // false again still clears the editor's layer selection.
                UpdateBackground();
            }
        }

        public bool CompositionVisible
        {
            get { return compositionEditor.Visible; }
            set 
            { 
                compositionEditor.Visible = value;
                // Setting false hides only the editor. The preparing label is not shown again
                // here.
                if (this.compositionEditor.Visible)
                {
                    preparingPreviewLbl.Hide();
                    // The preparing label was added to Controls first and so sits frontmost.
                    // BringToFront puts the editor above it and above the other children.
                    compositionEditor.BringToFront();
                }
            }
        }

        public string CellLabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        /// <summary>
        /// Returns the displayed child editor itself, not a copy. After Dispose this is null.
        /// </summary>
        public ImaCompositionEditor CompositionControl
        {
            get { return compositionEditor; }
        }

        /// <summary>
        /// When selected and the editor is visible, the editor gets select mouse mode and comes to
        /// the front. When selected while the editor is hidden, nothing changes, so the earlier
        /// mode stays. When not selected, mouse input is turned off, layer index -1 clears any
        /// selected layer, and the border panel is hidden.
        /// </summary>
        private void UpdateBackground()
        {
            if (_isSelected)
            {
                if (this.compositionEditor.Visible)
                {
                    compositionEditor.MouseMode = ImaCompositionEditor.EditMode.SelectMode;
                    compositionEditor.BringToFront();
                }
            }
            else
            {
                compositionEditor.MouseMode = ImaCompositionEditor.EditMode.NoMouseMode;
                compositionEditor.SelectedLayerIndex = -1;
                backgroundShadow.Hide();
                
            }
        }

        #region Event Handlers

        /// <summary>
        /// Handles mouse events over a couple different image controls that
        /// will be normally set AllowDrop = true.  This will create a bubbling
        /// action that will allow the drag event to be handled by the parent
        /// control of this control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void transparentPanel_MouseMove(object sender, MouseEventArgs e)
        {
            // Raises the cell's own MouseMove with the child's event args unchanged, so the
            // coordinates are relative to whichever child sent them.
            this.OnMouseMove(e);
        }

        /// <summary>
        /// Handles mouse events over a couple different image controls that
        /// will be normally set AllowDrop = true.  This will create a bubbling
        /// action that will allow the drag event to be handled by the parent
        /// control of this control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void transparentPanel_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }
        #endregion

        private ImaCompositionEditor compositionEditor;
        private TransparentLabel label;
        private TransparentPanel transparentPanel;
        private BorderPanel backgroundShadow;
        private TransparentLabel preparingPreviewLbl;

        /// <summary>
        /// Unhooks the handlers from each child that has them before base disposal. The editor is
        /// disposed here and set to null, so the null check makes a second call skip that block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // A new delegate with the same target and method equals the one added, so -=
                // removes the subscription made in InitializeComponent.
                this.label.MouseMove -= new MouseEventHandler(this.transparentPanel_MouseMove);
                this.label.Click -= new EventHandler(this.transparentPanel_Click);

                this.transparentPanel.Click -= new EventHandler(this.transparentPanel_Click);
                this.transparentPanel.MouseMove -= new MouseEventHandler(this.transparentPanel_MouseMove);

                this.backgroundShadow.Click -= new EventHandler(this.transparentPanel_Click);
                this.backgroundShadow.MouseMove -= new MouseEventHandler(this.transparentPanel_MouseMove);

                if (compositionEditor != null)
                {
                    this.compositionEditor.MouseMove -= new MouseEventHandler(this.transparentPanel_MouseMove);
                    this.compositionEditor.Click -= new EventHandler(this.transparentPanel_Click);

                    compositionEditor.Dispose();
                    compositionEditor = null;

                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.compositionEditor = new Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor();
            this.label = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentPanel = new Velneto.RetailPlatform.Gui.WinForm.TransparentPanel();
            this.backgroundShadow = new Velneto.RetailPlatform.Gui.WinForm.BorderPanel();
            this.preparingPreviewLbl = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // compositionEditor
            // 
            this.compositionEditor.ActiveLayerCorners = ((Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.LayerCorners)(((Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.LayerCorners.Left | Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.LayerCorners.Right)
                        | Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.LayerCorners.Wide)));
            this.compositionEditor.AllowDrop = true;
            this.compositionEditor.BackColor = System.Drawing.Color.White;
            this.compositionEditor.DefaultDropShadowAngle = 135F;
            this.compositionEditor.DefaultDropShadowBlurWidth = 0.01F;
            this.compositionEditor.DefaultDropShadowColor = System.Drawing.Color.Black;
            this.compositionEditor.DefaultDropShadowOffset = 0.01F;
            this.compositionEditor.DefaultDropShadowOpacity = 0.5F;
            this.compositionEditor.DefaultLocationLimitMode = Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.LocationLimitMode.AllActive;
            this.compositionEditor.DefaultPrimaryLayerRoiTreatment = Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.PrimaryLayerRoiTreatment.DoAlways;
            this.compositionEditor.DefaultScaleApplicationMode = Velneto.RetailPlatform.Imaging.ImageObjects.ScaleApplicationMode.ClippedToFullSize;
            this.compositionEditor.DefaultScaleLimitMode = Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.ScaleLimitMode.Full;
            this.compositionEditor.DefaultSolidMarginColor = System.Drawing.Color.White;
            this.compositionEditor.DefaultSolidMarginCropBias = 0.2F;
            this.compositionEditor.DefaultSolidMarginWidth = 0.005F;
            this.compositionEditor.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.compositionEditor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.compositionEditor.HighlightWidth = 3F;
            this.compositionEditor.HilightColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(202)))), ((int)(((byte)(0)))));
            this.compositionEditor.LayerHitTestMode = Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.HitTestMode.FocalPoint;
            this.compositionEditor.Location = new System.Drawing.Point(7, 0);
            this.compositionEditor.MinimumContentRoiWH = 0F;
            this.compositionEditor.MinimumLayerRoiWH = 0F;
            this.compositionEditor.MouseWheelMode = Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.WheelMode.NoMouseWheel;
            this.compositionEditor.MouseWheelRotateSnaps = false;
            this.compositionEditor.Name = "compositionEditor";
            this.compositionEditor.RoiPanFactor = 0.1F;
            this.compositionEditor.RotateSnapDegrees = 0F;
            this.compositionEditor.Selectable = true;
            this.compositionEditor.SelectionHilightVisibility = Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.HilightVisibility.WhenMouseModeSelect;
            this.compositionEditor.SelectNextLayerOnClick = Velneto.RetailPlatform.Gui.WinForm.ImaCompositionEditor.SelectNextLayerOnClickMode.WhenAllHidden;
            this.compositionEditor.ShiftFactor = 0.01F;
            this.compositionEditor.Size = new System.Drawing.Size(138, 138);
            this.compositionEditor.SizeHandleDimension = 25;
            this.compositionEditor.TabIndex = 1;
            this.compositionEditor.Text = "imaCompositionEditor1";
            this.compositionEditor.Visible = false;
            this.compositionEditor.ZoomFactor = 1.05F;
            this.compositionEditor.Click += new System.EventHandler(this.transparentPanel_Click);
            this.compositionEditor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.transparentPanel_MouseMove);
            // 
            // label
            // 
            this.label.AllowDrop = true;
            this.label.DatabaseKey = null;
            this.label.Font = new System.Drawing.Font("Arial", 10F);
            this.label.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Setup;
            this.label.ForeColor = System.Drawing.Color.White;
            this.label.IdentifierForControl = null;
            this.label.Location = new System.Drawing.Point(3, 138);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(146, 14);
            this.label.StaticContentControl = true;
            this.label.TabIndex = 2;
            this.label.Text = "label";
            this.label.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.label.TextAlignLocked = false;
            this.label.TextColorKey = null;
            this.label.TextDatabaseKey = null;
            this.label.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Setup;
            this.label.TextMargin = 0;
            this.label.TextOpacity = 255;
            this.label.TextTrimming = System.Drawing.StringTrimming.Word;
            this.label.TextUseParentText = true;
            this.label.Trimming = System.Drawing.StringTrimming.Word;
            this.label.Click += new System.EventHandler(this.transparentPanel_Click);
            this.label.MouseMove += new System.Windows.Forms.MouseEventHandler(this.transparentPanel_MouseMove);
            // 
            // transparentPanel
            // 
            this.transparentPanel.AllowDrop = true;
            this.transparentPanel.BorderColor = System.Drawing.Color.Yellow;
            this.transparentPanel.BorderRoundedPercent = 0D;
            this.transparentPanel.BorderVisible = false;
            this.transparentPanel.BorderWidth = 3F;
            this.transparentPanel.LocalizedCoordsLanguage = "";
            this.transparentPanel.Location = new System.Drawing.Point(0, 0);
            this.transparentPanel.Name = "transparentPanel";
            this.transparentPanel.Size = new System.Drawing.Size(152, 152);
            this.transparentPanel.TabIndex = 3;
            this.transparentPanel.Click += new System.EventHandler(this.transparentPanel_Click);
            this.transparentPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.transparentPanel_MouseMove);
            // 
            // backgroundShadow
            // 
            this.backgroundShadow.AllowDrop = true;
            this.backgroundShadow.DatabaseKey = "";
            this.backgroundShadow.Location = new System.Drawing.Point(1, 1);
            this.backgroundShadow.Name = "backgroundShadow";
            this.backgroundShadow.Size = new System.Drawing.Size(150, 127);
            this.backgroundShadow.TabIndex = 4;
            this.backgroundShadow.Click += new System.EventHandler(this.transparentPanel_Click);
            this.backgroundShadow.MouseMove += new System.Windows.Forms.MouseEventHandler(this.transparentPanel_MouseMove);
            // 
            // preparingPreviewLbl
            // 
            this.preparingPreviewLbl.AllowDrop = true;
            this.preparingPreviewLbl.DatabaseKey = "Common.PreparingPreview";
            this.preparingPreviewLbl.Font = new System.Drawing.Font("Arial", 10F);
            this.preparingPreviewLbl.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Setup;
            this.preparingPreviewLbl.ForeColor = System.Drawing.Color.White;
            this.preparingPreviewLbl.IdentifierForControl = null;
            this.preparingPreviewLbl.Location = new System.Drawing.Point(7, 49);
            this.preparingPreviewLbl.Name = "preparingPreviewLbl";
            this.preparingPreviewLbl.Size = new System.Drawing.Size(138, 38);
            this.preparingPreviewLbl.StaticContentControl = true;
            this.preparingPreviewLbl.TabIndex = 5;
            this.preparingPreviewLbl.Text = "preparingPreviewLbl";
            this.preparingPreviewLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.preparingPreviewLbl.TextAlignLocked = false;
            this.preparingPreviewLbl.TextColorKey = null;
            this.preparingPreviewLbl.TextDatabaseKey = "Common.PreparingPreview";
            this.preparingPreviewLbl.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Setup;
            this.preparingPreviewLbl.TextMargin = 0;
            this.preparingPreviewLbl.TextOpacity = 255;
            this.preparingPreviewLbl.TextTrimming = System.Drawing.StringTrimming.Word;
            this.preparingPreviewLbl.TextUseParentText = true;
            this.preparingPreviewLbl.Trimming = System.Drawing.StringTrimming.Word;
            // 
            // CompositionCell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.preparingPreviewLbl);
            this.Controls.Add(this.compositionEditor);
            this.Controls.Add(this.backgroundShadow);
            this.Controls.Add(this.label);
            this.Controls.Add(this.transparentPanel);
            this.Name = "CompositionCell";
            this.Size = new System.Drawing.Size(152, 152);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
