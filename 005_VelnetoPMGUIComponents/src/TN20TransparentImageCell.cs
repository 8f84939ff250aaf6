using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Summary description for TN20TransparentImageCell.
    /// </summary>
    public class TN20TransparentImageCell : KioskUserControlBase, IBatchSelectionImageCell3, IBatchSelectionImageCell2, IBatchSelectionImageCell
    {
        protected ImageBox imageBoxBackground;
        protected ImageBox imageBoxSelectionBox;
        protected ImageBox imageBoxWarning;
        protected ImageButton imageButtonEdits;
        protected TransparentLabel transparentLabelID;
        protected ImaViewer imaViewer;
        protected TransparentLabel transparentLabelPleaseWait;
        protected TransparentLabel transparentLabelProduct;
        protected ImaViewer imaViewerSmall;
        protected TransparentPanel transparentPanel;
        protected ImageBox imageBoxVideoGlyph;
        protected TransparentLabel transparentLabelVideoTime;

        private System.ComponentModel.Container components = null;

        private int _quantity = 0;
        private bool _warningVisible = false;
        private int _cellIndex = 0;
        private bool _toggleMode = false;
        private bool _useAlternateProductText = false;

        private Timer _pleaseWaitTimer = null;

        //video info
        private bool _videoMode = false;
        private bool _videoSelectable = false;
        private bool _showProductLabel = true;		// Product label.
        private bool _showVideoTimeLabel = true;	// Playback time (e.g., "0:33").
        private bool _showVideoGlyph = true;		// The little video film strip with the arrow on it.

        // These databse key are abstracted out of this control for flexibility.
        #region Key Strings

        protected int INITIAL_DELAY = 1000; // 1000 ms = 1 sec.
        protected int BLINK_DELAY = 250; // 250 ms = 1/4 sec.

        // enlargements background
        protected string _regularBackgroundDatabaseKey = "TN20ImageCell.RegularBackground";

        protected string _selectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
        protected string _selectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnSelectedIcon";
        private string _warningGlyphDatabaseKey = "TN20ImageCell.WarningGlyph";
        private string _editsButtonDatabaseKey = "TN20ImageCell.EditsEnlargements";
        #endregion

        private bool _expanded = true;
        private bool _layoutApplied = false;
        private int _maximumQuantity = -1;
        private bool _editsVisible = true;
        private bool _pictureVisible = true;
        private bool _selectable = true;
        private string _productInfo = "4x6";
        private string _alternateProductText = "";
        private string _filename = "";

        #region Events
        /// <summary>
        /// This event is thrown when the Quantity propery of this class changes ("user" changes, but not programatically)
        /// </summary>
        public event EventHandler QuantityChanged;
        /// <summary>
        /// This event is thrown when the edits/enlargements button is clicked
        /// </summary>
        public event EventHandler EditsButtonClicked;
        /// <summary>
        /// This event is thrown when one of the rotate buttons is clicked
        /// </summary>
        public event EventHandler RotateButtonClicked;
        /// <summary>
        /// This event is thrown when the image cell is touched
        /// </summary>
        public event EventHandler ImageCellTouched;
        /// <summary>
        /// This event is thrown when the mouse is down over the cell's picture
        /// </summary>
        public event EventHandler MouseIsDown;
        /// <summary>
        /// This event is thrown when the Extract Video button is tapped.
        /// </summary>
        public event EventHandler ExtractVideoButtonClicked;

        #endregion

        public TN20TransparentImageCell()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();			

            // Clears the designer placeholder text until a product or quantity is set.
            this.transparentLabelProduct.Text = "";

            // Connect the image viewer component's image swapping event to the IDs labels so that they always are drawn over the viewer
            // accordingly
            // Do the same for the border
            this.imaViewer.ImageChanged += new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
            this.imaViewer.ImageChanged += new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
            this.imaViewer.ImageChanged += new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
            this.imaViewer.ImageChanged += new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);

            this.imaViewerSmall.ImageChanged += new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
            this.imaViewerSmall.ImageChanged += new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
            this.imaViewerSmall.ImageChanged += new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
            this.imaViewerSmall.ImageChanged += new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);
        }

        #region Clean up any resources being used.
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // Stops and disposes the blink timer before the viewers are torn down.
                HidePleaseWaitNotification();

                if (imaViewer != null)
                {
                    // Don't leave the event handlers in place potentially sinking events
                    // after this control is destroyed.
                    imaViewer.ImageChanged -= new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
                    imaViewer.ImageChanged -= new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
                    imaViewer.ImageChanged -= new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
                    imaViewer.ImageChanged -= new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);

                    imaViewer.MouseDown -= new MouseEventHandler(imaViewer_MouseDown);
                    imaViewer.DoubleClick -= new EventHandler(imaViewer_Click);
                    imaViewer.Click -= new EventHandler(imaViewer_Click);
                    imaViewer.Dispose();
                    imaViewer = null;
                }

                if (imaViewerSmall != null)
                {
                    // Don't leave the event handlers in place potentially sinking events
                    // after this control is destroyed.
                    imaViewerSmall.ImageChanged -= new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
                    imaViewerSmall.ImageChanged -= new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
                    imaViewerSmall.ImageChanged -= new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
                    imaViewerSmall.ImageChanged -= new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);

                    imaViewerSmall.DoubleClick -= new EventHandler(imaViewer_Click);
                    imaViewerSmall.Click -= new EventHandler(imaViewer_Click);
                    imaViewerSmall.MouseDown -= new MouseEventHandler(imaViewer_MouseDown);
                    imaViewerSmall.Dispose();
                    imaViewerSmall = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }				
            }
            base.Dispose( disposing );
        }
        #endregion Clean up any resources being used.

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.imageBoxBackground = new ImageBox();
            this.imageBoxSelectionBox = new ImageBox();
            this.imageBoxWarning = new ImageBox();
            this.imageButtonEdits = new ImageButton();
            this.transparentLabelID = new TransparentLabel();
            this.imaViewer = new ImaViewer();
            this.transparentLabelPleaseWait = new TransparentLabel();
            this.transparentLabelProduct = new TransparentLabel();
            this.imaViewerSmall = new ImaViewer();
            this.transparentPanel = new TransparentPanel();
            this.imageBoxVideoGlyph = new ImageBox();
            this.transparentLabelVideoTime = new TransparentLabel();
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.DatabaseKey = "TN20ImageCell.ExpandedBackground";
            this.imageBoxBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageBoxBackground.Location = new System.Drawing.Point(0, 0);
            this.imageBoxBackground.Name = "imageBoxBackground";
            this.imageBoxBackground.Size = new System.Drawing.Size(127, 145);
            this.imageBoxBackground.TabIndex = 0;
            this.imageBoxBackground.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxBackground.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageBoxSelectionBox
            // 
            this.imageBoxSelectionBox.DatabaseKey = "TN6ImageCell.UnSelectedIcon";
            this.imageBoxSelectionBox.Location = new System.Drawing.Point(6, 6);
            this.imageBoxSelectionBox.Name = "imageBoxSelectionBox";
            this.imageBoxSelectionBox.Size = new System.Drawing.Size(21, 20);
            this.imageBoxSelectionBox.TabIndex = 1;
            this.imageBoxSelectionBox.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxSelectionBox.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageBoxWarning
            // 
            this.imageBoxWarning.DatabaseKey = "TN6ImageCell.WarningGlyph";
            this.imageBoxWarning.Location = new System.Drawing.Point(100, 119);
            this.imageBoxWarning.Name = "imageBoxWarning";
            this.imageBoxWarning.Size = new System.Drawing.Size(22, 21);
            this.imageBoxWarning.TabIndex = 2;
            this.imageBoxWarning.Visible = false;
            this.imageBoxWarning.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxWarning.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageButtonEdits
            // 
            this.imageButtonEdits.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Select;
            this.imageButtonEdits.DatabaseKey = "TN6ImageCell.EditsEnlargements";
            this.imageButtonEdits.FontCategory = Velneto.RetailPlatform.Media.TextCategory.SignInInstructions;
            this.imageButtonEdits.Hilighted = false;
            this.imageButtonEdits.IdentifierForControl = null;
            this.imageButtonEdits.Location = new System.Drawing.Point(3, 64);
            this.imageButtonEdits.Name = "imageButtonEdits";
            this.imageButtonEdits.Size = new System.Drawing.Size(79, 79);
            this.imageButtonEdits.StaticContentControl = true;
            this.imageButtonEdits.TabIndex = 7;
            this.imageButtonEdits.Text = null;
            this.imageButtonEdits.TextAlignLocked = false;
            this.imageButtonEdits.TextColorKey = null;
            this.imageButtonEdits.TextDatabaseKey = null;
            this.imageButtonEdits.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.SignInInstructions;
            this.imageButtonEdits.TextMargin = 0;
            this.imageButtonEdits.TextOpacity = ((byte)(255));
            this.imageButtonEdits.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonEdits.TextUseParentText = false;
            this.imageButtonEdits.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonEdits.Click += new System.EventHandler(this.imageButtonEdits_Click);
            // 
            // transparentLabelID
            // 
            this.transparentLabelID.DatabaseKey = null;
            this.transparentLabelID.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelID.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelID.ForeColor = System.Drawing.Color.White;
            this.transparentLabelID.IdentifierForControl = null;
            this.transparentLabelID.Location = new System.Drawing.Point(81, 4);
            this.transparentLabelID.Name = "transparentLabelID";
            this.transparentLabelID.Size = new System.Drawing.Size(40, 16);
            this.transparentLabelID.StaticContentControl = true;
            this.transparentLabelID.TabIndex = 10;
            this.transparentLabelID.Text = "9999A";
            this.transparentLabelID.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.transparentLabelID.TextAlignLocked = true;
            this.transparentLabelID.TextColorKey = "ImageCell.ID";
            this.transparentLabelID.TextDatabaseKey = null;
            this.transparentLabelID.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelID.TextMargin = 0;
            this.transparentLabelID.TextOpacity = ((byte)(255));
            this.transparentLabelID.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelID.TextUseParentText = true;
            this.transparentLabelID.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelID.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelID.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imaViewer
            // 
            this.imaViewer.BackColor = System.Drawing.Color.SteelBlue;
            this.imaViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.imaViewer.ForeColor = System.Drawing.Color.White;
            this.imaViewer.Location = new System.Drawing.Point(11, 20);
            this.imaViewer.Name = "imaViewer";
            this.imaViewer.Size = new System.Drawing.Size(106, 106);
            this.imaViewer.TabIndex = 11;
            this.imaViewer.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.Click += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imaViewer_MouseDown);
            // 
            // transparentLabelPleaseWait
            // 
            this.transparentLabelPleaseWait.DatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelPleaseWait.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelPleaseWait.ForeColor = System.Drawing.Color.White;
            this.transparentLabelPleaseWait.IdentifierForControl = null;
            this.transparentLabelPleaseWait.Location = new System.Drawing.Point(11, 20);
            this.transparentLabelPleaseWait.Name = "transparentLabelPleaseWait";
            this.transparentLabelPleaseWait.Size = new System.Drawing.Size(106, 106);
            this.transparentLabelPleaseWait.StaticContentControl = true;
            this.transparentLabelPleaseWait.TabIndex = 12;
            this.transparentLabelPleaseWait.Text = "label";
            this.transparentLabelPleaseWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelPleaseWait.TextAlignLocked = false;
            this.transparentLabelPleaseWait.TextColorKey = "ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.TextDatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelPleaseWait.TextMargin = 0;
            this.transparentLabelPleaseWait.TextOpacity = ((byte)(255));
            this.transparentLabelPleaseWait.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.TextUseParentText = true;
            this.transparentLabelPleaseWait.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.Visible = false;
            this.transparentLabelPleaseWait.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelPleaseWait.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelProduct
            // 
            this.transparentLabelProduct.DatabaseKey = null;
            this.transparentLabelProduct.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelProduct.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelProduct.ForeColor = System.Drawing.Color.White;
            this.transparentLabelProduct.IdentifierForControl = null;
            this.transparentLabelProduct.Location = new System.Drawing.Point(0, 110);
            this.transparentLabelProduct.Name = "transparentLabelProduct";
            this.transparentLabelProduct.Size = new System.Drawing.Size(127, 32);
            this.transparentLabelProduct.StaticContentControl = true;
            this.transparentLabelProduct.TabIndex = 13;
            this.transparentLabelProduct.Text = "9999A";
            this.transparentLabelProduct.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.transparentLabelProduct.TextAlignLocked = true;
            this.transparentLabelProduct.TextColorKey = "ImageCell.ID";
            this.transparentLabelProduct.TextDatabaseKey = null;
            this.transparentLabelProduct.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelProduct.TextMargin = 0;
            this.transparentLabelProduct.TextOpacity = ((byte)(255));
            this.transparentLabelProduct.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelProduct.TextUseParentText = true;
            this.transparentLabelProduct.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelProduct.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelProduct.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imaViewerSmall
            // 
            this.imaViewerSmall.BackColor = System.Drawing.Color.SteelBlue;
            this.imaViewerSmall.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.imaViewerSmall.ForeColor = System.Drawing.Color.White;
            this.imaViewerSmall.Location = new System.Drawing.Point(49, 20);
            this.imaViewerSmall.Name = "imaViewerSmall";
            this.imaViewerSmall.Size = new System.Drawing.Size(68, 68);
            this.imaViewerSmall.TabIndex = 14;
            this.imaViewerSmall.Visible = false;
            this.imaViewerSmall.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewerSmall.Click += new System.EventHandler(this.imaViewer_Click);
            this.imaViewerSmall.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imaViewer_MouseDown);
            // 
            // transparentPanel
            // 
            this.transparentPanel.BorderColor = System.Drawing.Color.Yellow;
            this.transparentPanel.BorderRoundedPercent = 0;
            this.transparentPanel.BorderVisible = false;
            this.transparentPanel.BorderWidth = 3;
            this.transparentPanel.LocalizedCoordsLanguage = "";
            this.transparentPanel.Location = new System.Drawing.Point(0, 0);
            this.transparentPanel.Name = "transparentPanel";
            this.transparentPanel.Size = new System.Drawing.Size(127, 145);
            this.transparentPanel.TabIndex = 15;
            // 
            // imageBoxVideoGlyph
            // 
            this.imageBoxVideoGlyph.DatabaseKey = "TN6ImageCell.VideoGlyphSmall";
            this.imageBoxVideoGlyph.Location = new System.Drawing.Point(40, 49);
            this.imageBoxVideoGlyph.Name = "imageBoxVideoGlyph";
            this.imageBoxVideoGlyph.Size = new System.Drawing.Size(47, 40);
            this.imageBoxVideoGlyph.TabIndex = 19;
            this.imageBoxVideoGlyph.Visible = false;
            this.imageBoxVideoGlyph.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxVideoGlyph.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelVideoTime
            // 
            this.transparentLabelVideoTime.DatabaseKey = null;
            this.transparentLabelVideoTime.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelVideoTime.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelVideoTime.ForeColor = System.Drawing.Color.White;
            this.transparentLabelVideoTime.IdentifierForControl = null;
            this.transparentLabelVideoTime.Location = new System.Drawing.Point(0, 110);
            this.transparentLabelVideoTime.Name = "transparentLabelVideoTime";
            this.transparentLabelVideoTime.Size = new System.Drawing.Size(127, 32);
            this.transparentLabelVideoTime.StaticContentControl = true;
            this.transparentLabelVideoTime.TabIndex = 20;
            this.transparentLabelVideoTime.Text = "";
            this.transparentLabelVideoTime.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.transparentLabelVideoTime.TextAlignLocked = true;
            this.transparentLabelVideoTime.TextColorKey = "";
            this.transparentLabelVideoTime.TextDatabaseKey = null;
            this.transparentLabelVideoTime.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Wait;
            this.transparentLabelVideoTime.TextMargin = 0;
            this.transparentLabelVideoTime.TextOpacity = ((byte)(255));
            this.transparentLabelVideoTime.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelVideoTime.TextUseParentText = true;
            this.transparentLabelVideoTime.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelVideoTime.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelVideoTime.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // TN20TransparentImageCell
            // 
            this.Controls.Add(this.transparentLabelVideoTime);
            this.Controls.Add(this.imageBoxVideoGlyph);
            this.Controls.Add(this.imageBoxWarning);
            this.Controls.Add(this.imageButtonEdits);
            this.Controls.Add(this.transparentLabelProduct);
            this.Controls.Add(this.transparentLabelID);
            this.Controls.Add(this.imageBoxSelectionBox);
            this.Controls.Add(this.transparentLabelPleaseWait);
            this.Controls.Add(this.imaViewer);
            this.Controls.Add(this.imaViewerSmall);
            this.Controls.Add(this.imageBoxBackground);
            this.Controls.Add(this.transparentPanel);
            this.Name = "TN20TransparentImageCell";
            this.Size = new System.Drawing.Size(127, 145);
            this.ResumeLayout(false);

        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Call to show the please wait notification
        /// </summary>
        private void ShowPleaseWaitNotification()
        {
            // Starts hidden so the notice appears only after the initial delay, even when the
            // notice was already blinking.
            transparentLabelPleaseWait.Visible = false;

            // A repeated call restarts the timer from the full initial delay instead of continuing
            // the blink already in progress.
            if( _pleaseWaitTimer != null)
                _pleaseWaitTimer.Stop();		

            if( _pleaseWaitTimer == null)
            {			
                // The timer is created lazily and reused across Show calls;
                // HidePleaseWaitNotification disposes it and sets the field to null, so the next
                // Show creates a new one.
                _pleaseWaitTimer = new Timer();

                _pleaseWaitTimer.Tick += new EventHandler(_pleaseWaitTimer_Tick);
            }

            _pleaseWaitTimer.Interval = INITIAL_DELAY;
            _pleaseWaitTimer.Start();
        }
        
        private void HidePleaseWaitNotification()
        {
            // Hiding always clears the label, even if no timer was running.
            transparentLabelPleaseWait.Visible = false;

            if (_pleaseWaitTimer != null)
            {
                try
                {
                    _pleaseWaitTimer.Stop();
                    // The Tick handler is removed before Dispose so a queued tick cannot reach
                    // this cell through a disposed timer.
                    _pleaseWaitTimer.Tick -= new EventHandler(_pleaseWaitTimer_Tick);
                    _pleaseWaitTimer.Dispose();
                    _pleaseWaitTimer = null;
                }
                catch (NullReferenceException)
                {
                    //Always thrown on a weird .NET race condition with the Tick method.
                    //Just eat it, we can still continue.
                }
            }            
        }

        private void SetQuantityControls()
        {
            // Update the Quantity checkbox/product text
            if (_quantity > 0)
            {
                imageBoxSelectionBox.DatabaseKey = _selectionIconSelectedDatabaseKey;
            }
            else
            {
                imageBoxSelectionBox.DatabaseKey = _selectionIconNotSelectedDatabaseKey;
            }
            UpdateProductInfoField();
        }

        private void UpdateProductInfoField()
        {
            //Update the label and product info at the bottom of the cell
            if (_useAlternateProductText)
            {
                // Alternate text replaces the quantity and size text completely.
                this.transparentLabelProduct.Text = _alternateProductText;

            }
            else
            {
                // _productInfo is a text key, not display text. The label is built from the
                // quantity and the looked-up size text through the TN6ImageCell.QuantityProduct
                // template.
                string paperSize = MediaSupport.Instance.GetTextString(_productInfo);
                this.transparentLabelProduct.Text = MediaSupport.Instance.GetTextStringSubst("TN6ImageCell.QuantityProduct", this._quantity.ToString(), paperSize);
            }
        }

        /// <summary>
        /// Function for raising the quantity changed event (reduces code redundancy)
        /// </summary>
        private void RaiseQuantityChanged()
        {
            if (this.QuantityChanged != null)
            {
                this.QuantityChanged(this, null);
            }
        }

        /// <summary>
        /// Function for raising the edits/enlargements button clicked event (reduces code redundancy)
        /// </summary>
        private void RaiseEditsButtonClicked()
        {
            // A non-selectable cell ignores edits clicks.
            if (!this.Selectable)
                return;

            if (this.EditsButtonClicked != null)
            {
                this.EditsButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Function for raising the image cell touched event (reduces code redundancy)
        /// </summary>	
        private void RaiseImageCellTouched()
        {
            // A non-selectable cell does not report touches.
            if (!this.Selectable)
                return;

            if (this.ImageCellTouched != null)
            {
                this.ImageCellTouched(this, null);
            }
        }

        /// <summary>
        /// Function for raising the mouse is down event (reduces code redundancy)
        /// </summary>	
        private void RaiseMouseIsDown(Control ctrl)
        {
            // The event reports the location of the control that was pressed, in cell coordinates,
            // not the pointer position.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, ctrl.Location.X, ctrl.Location.Y, 0);
            if (this.MouseIsDown != null)
            {
                this.MouseIsDown(this, e);
            }
        }

        /// <summary>
        /// Does everything necessary to graphically reflect either being an expanded cell
        /// or a collapsed cell
        /// </summary>
        private void ExpandedStateChanged()
        {
            _layoutApplied = true;
            // Expanded shows the small viewer and the edits button and hides the product label and
            // the video marks. Collapsed shows the full-size viewer, the product label and the
            // video marks.
            if (_expanded) //its expanded
            {
                // Changing background
                imageBoxBackground.DatabaseKey = this._regularBackgroundDatabaseKey;

                transparentLabelProduct.Visible = false;
                // The edits button never shows in video mode.
                imageButtonEdits.Visible = !_videoMode && _editsVisible;

                imaViewerSmall.Visible = _pictureVisible;
                imaViewer.Visible = false;
                imageBoxVideoGlyph.Visible = false;
                transparentLabelVideoTime.Visible = false;

                imageBoxVideoGlyph.RefreshBackground();
                transparentLabelVideoTime.RefreshBackground();
            }
            else //its not expanded
            {
                // In toggle mode the Product label is only shown with alternate text.
                transparentLabelProduct.Visible = (!this._toggleMode || this._useAlternateProductText) && !_videoMode && _showProductLabel;

                // Changing backgrounds
                imageBoxBackground.DatabaseKey = _regularBackgroundDatabaseKey;
                imageButtonEdits.Visible = false;
                UpdateProductInfoField();

                imaViewerSmall.Visible = false;
                imaViewer.Visible = _pictureVisible;
                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                transparentLabelVideoTime.Visible = _videoMode && _showVideoTimeLabel;
                imageBoxVideoGlyph.RefreshBackground();
                transparentLabelVideoTime.RefreshBackground();
            }
        } // ExpandedStateChanged

        #endregion // Helper methods

        #region Event Handlers

        /// <summary>
        /// Call when clicked to try to raise the click event
        /// </summary>
        private void imageButtonEdits_Click(object sender, EventArgs e)
        {
            this.RaiseEditsButtonClicked();
        }

        /// <summary>
        /// Call when the image viewer control within this cell gets touched		
        /// </summary>
        private void imaViewer_Click(object sender, EventArgs e)
        {
            this.RaiseImageCellTouched();
        }

        private void imaViewer_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the two viewers are wired here, so sender is always a Control.
            Control ctrl = sender as Control;
            RaiseMouseIsDown(ctrl);
        }

        private void _pleaseWaitTimer_Tick(object sender, System.EventArgs e)
        {
            // A tick can arrive after HidePleaseWaitNotification has disposed the timer and set
            // the field to null.
            if (_pleaseWaitTimer == null)
                return;

            try
            {
                // The first tick comes after INITIAL_DELAY (1000 ms); from then on the label
                // toggles every BLINK_DELAY (250 ms). This test relies on the two delays
                // differing; if they were equal the interval would simply stay the same.
                if (_pleaseWaitTimer.Interval == INITIAL_DELAY)
                {
                    _pleaseWaitTimer.Interval = BLINK_DELAY;
                }

                // Each tick flips the label, so it appears 1 s after ShowPleaseWaitNotification
                // and then blinks on and off every 250 ms until hidden.
                transparentLabelPleaseWait.Visible = !transparentLabelPleaseWait.Visible;
            }
            catch (NullReferenceException)
            {
                //Always thrown on a .NET race condition.
                //Only pass on the exception if this object is not gone yet.
                if (_pleaseWaitTimer != null)
                    throw;
            }
        }
		#endregion // Event Handlers

        #region Properties

        #region Customization Properties

        /// <summary>
        /// Database key for the bitmap image to put on the edits/enlargements button
        /// </summary>
        public string EditsButtonDatabaseKey
        {
            get { return _editsButtonDatabaseKey; }
            set 
            { 
                _editsButtonDatabaseKey = value;
                this.imageButtonEdits.DatabaseKey = value;
            }
        }

        /// <summary>
        /// Database key for the TEXT to put below the button image. It is broken out like this
        /// so the same button can have different label based on which printer it is attached to (IOP vs PM)
        /// (Is set to empty text in this component)
        /// </summary>
        public string EditsButtonLabelDatabaseKey
        {
            get 
            { 
                // TN20 does not define label text
                return null; 
            }
            set
            {
            }
        } // EditsButtonLabelDatabaseKey

        /// <summary>
        /// Database key for the background bitmap on this control
        /// </summary>
        public string RegularBackgroundDatabaseKey
        {
            get { return _regularBackgroundDatabaseKey; }
            set 
            {
                _regularBackgroundDatabaseKey = value;
                // Only collapsed is handled here. Setting Expanded to its current value returns
                // early, so ExpandedStateChanged is called directly.
                if (Expanded == false)
                {
                    // Make sure we cahnge the background image.
                    // Calling Expanded again will not change it, we must call ExpandedStateChanged
                    ExpandedStateChanged();
                }
            }
        }

        /// <summary>
        /// Database key for the icon that is displayed when this image is selected
        /// </summary>
        public string SelectionIconSelectedDatabaseKey
        {
            get { return _selectionIconSelectedDatabaseKey; }
            set 
            { 
                _selectionIconSelectedDatabaseKey = value; 
                // The selected icon is shown at once only if the cell is selected now; otherwise
                // it applies on the next quantity update.
                if (Quantity > 0)
                {
                    this.imageBoxSelectionBox.DatabaseKey = _selectionIconSelectedDatabaseKey;
                }
            }
        }

        /// <summary>
        /// Database key for the icon that is displayed when this image is NOT selected
        /// </summary>
        public string SelectionIconNotSelectedDatabaseKey
        {
            get { return _selectionIconNotSelectedDatabaseKey; }
            set 
            {
                _selectionIconNotSelectedDatabaseKey = value;
                if (Quantity <= 0)
                {
                    this.imageBoxSelectionBox.DatabaseKey = _selectionIconNotSelectedDatabaseKey;
                }
            }
        }

        /// <summary>
        /// Database key for the warning symbol value
        /// </summary>
        public string WarningGlyphDatabaseKey
        {
            get
            {
                return this._warningGlyphDatabaseKey;
            }
            set
            {
                this._warningGlyphDatabaseKey = value;

                // The new key is applied only while the warning is hidden.
                if (!this.WarningVisible)
                {
                    this.imageBoxWarning.DatabaseKey = this._warningGlyphDatabaseKey;
                }
            }
        }


        /// <summary>
        /// Is the frame around the picture shown?  Also the background of the label must change to match.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowFrame
        {
            get { return imageBoxBackground.Visible; }
            set
            {
                if (value == true)
                {
                    imageBoxBackground.Visible = true;
                    imageBoxSelectionBox.Visible = true;
                    transparentLabelID.TextColorKey = "ImageCell.ID";
                    transparentLabelID.RefreshBackground();
                    transparentLabelProduct.TextColorKey = "ImageCell.ID";
                    transparentLabelProduct.RefreshBackground();

                }
                else
                {
                    imageBoxBackground.Visible = false;
                    imageBoxSelectionBox.Visible = false;
                    transparentLabelID.TextColorKey = "default";
                    transparentLabelID.RefreshBackground();
                    transparentLabelProduct.TextColorKey = "default";
                    transparentLabelProduct.RefreshBackground();
                }
            }
        }

        /// <summary>
        /// Set true to cause a please wait notification to appear on this image cell (to tell user
        /// that it is working on processing this cell)
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PleaseWaitVisible
        {
            set
            {
                if (value)
                {
                    ShowPleaseWaitNotification();
                }
                else
                {
                    HidePleaseWaitNotification();
                }

            }
        }

        /// <summary>
        /// Set to true to make this control into a toggle choice selection (visually anyway). False for a selection/count style
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool ToggleMode
        {
            get { return _toggleMode; }
            set
            {
                _toggleMode = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Alternate product text
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseAlternateProductText
        {
            get { return _useAlternateProductText; }
            set
            {
                _useAlternateProductText = value;
                UpdateProductInfoField();
            }
        }

        /// <summary>
        /// Alternate product text
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AlternateProductText
        {
            get { return _alternateProductText; }
            set
            {
                _alternateProductText = value;
                UpdateProductInfoField();
            }
        }
        #endregion // Customization properties

        #region Layout Behavior Properties

        /// <summary>
        /// Provided to satisfy the interface only; this cell has no separate quantity controls.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool QuantityControlsVisible
        {
            get
            {
                return false;
            }
            set
            {
            }
        }


        /// <summary>
        /// Index of the cell (used as a magic identifier)
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CellIndex
        {
            get { return _cellIndex; }
            set { _cellIndex = value; }
        }

        /// <summary>
        /// Whether or not the image is totally displayed or displayed at all
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PictureVisible
        {
            get { return _pictureVisible; }
            set
            {
                _pictureVisible = value;
                // Exactly one viewer is visible, chosen by _expanded; both are hidden when the
                // picture is off.
                imaViewer.Visible = (_pictureVisible && !_expanded);
                imaViewerSmall.Visible = (_pictureVisible && _expanded);
                // The video glyph shows only in the collapsed layout, the same as
                // ExpandedStateChanged.
                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible && !_expanded;
                imageBoxVideoGlyph.RefreshBackground();
            }
        }

        /// <summary>
        /// Get and set this control to be expanded or a condensed quantity selector
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                // Once a layout has been applied, returns early when the value is unchanged, so
                // setting the same state does no relayout.
                if (_expanded == value && _layoutApplied)
                {
                    return;
                }

                _expanded = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Get or set if the warning glyph/symbol is displayed
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WarningVisible
        {
            set
            {
                _warningVisible = value;
                // A non-selectable cell never shows the warning, even when WarningVisible is true.
                imageBoxWarning.Visible = (_warningVisible && _selectable);
            }
            get
            {
                return _warningVisible;
            }
        }
        #endregion // Layout behavior Properties

        #region Quantity and buttons Properties

        /// <summary>
        /// Current quantity number for this cell
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Quantity
        {
            get { return _quantity; }
            set 
            {
                // The value is stored first and then capped. Only a cap triggers QuantityChanged;
                // an ordinary set raises nothing. With MaximumQuantity 3, setting 5 stores 3 and
                // raises the event once.
                _quantity = value;
                // -1 means no maximum. Zero and negative values are never clamped.
                if (_maximumQuantity != -1)
                {
                    if (_quantity > _maximumQuantity)
                    {
                        _quantity = _maximumQuantity;
                        RaiseQuantityChanged();
                    }
                }
                SetQuantityControls();
            }
        }

        /// <summary>
        /// Determines if the edits/enlargements button is visible
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditsButtonVisible
        {
            set
            {
                _editsVisible = value;
                // While collapsed the flag is only stored; ExpandedStateChanged applies it on the
                // next expand.
                if (Expanded)
                {
                    imageButtonEdits.Visible = _editsVisible;
                }
            }
            get { return _editsVisible; }
        }


        /// <summary>
        /// Setter/getter for the product info string 
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProductInfo
        {
            set 
            { 
                _productInfo = value; 
                UpdateProductInfoField();
            }
            get 
            {
                // Returns the displayed label text, not the key passed to the setter, so a value
                // read back is not the one written.
                return transparentLabelProduct.Text;
            }
        }

        /// <summary>
        /// Getter/setter for the image filename information
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        #endregion // Quantity and Buttons Properties

        #region Image & State Properties

        /// <summary>
        /// Setter/getter for the image id
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageID
        {
            set { this.transparentLabelID.Text = value; }
            get { return this.transparentLabelID.Text; }
        }

        /// <summary>
        /// Setter for the picture to show on this cell
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Picture
        {
            set
            {
                // Both viewers get the same image; only one is visible at a time, imaViewer when
                // collapsed and imaViewerSmall when expanded, so switching Expanded never needs
                // the picture set again.
                imaViewer.PreRenderedImageSource = value;

                imaViewerSmall.PreRenderedImageSource = value;
                // The small viewer's size follows the new image, so its position is worked out
                // only after UnlockSize.
                imaViewerSmall.UnlockSize();

                // Reposition the small image
                int xCoord = 127 - 10 - imaViewerSmall.Width;
                int yCoord = 10 + 10;
                imaViewerSmall.Location = new Point(xCoord, yCoord);
            }
        }

        /// <summary>
        /// Setter/getter for the selectable state of this cell
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selectable
        {
            set
            {
                _selectable = value;
                this.imageButtonEdits.Enabled = _selectable;
                // Hiding the selection box here overrides ShowFrame true; ShowFrame true also
                // makes it visible again regardless of Selectable.
                this.imageBoxSelectionBox.Visible = _selectable;
                imageBoxWarning.Visible = _warningVisible && _selectable;
            }
            get { return _selectable; }
        }

        /// <summary>
        /// Provided to satisfy the interface only
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MinimizedSelection
        {
            get
            {
                return false;
            }
            set
            {
            }
        }


        /// <summary>
        /// If not -1, this disallows increasing above the number
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaximumQuantity
        {
            get { return _maximumQuantity; }
            set 
            {
                _maximumQuantity = value;
                // Lowering the maximum below the current quantity reduces the quantity and raises
                // QuantityChanged, the same as the Quantity setter.
                if (_maximumQuantity != -1)
                {
                    if (_quantity > _maximumQuantity)
                    {
                        _quantity = _maximumQuantity;
                        RaiseQuantityChanged();
                    }
                }
                // Refreshed even when nothing was clamped, so the icon and product text always
                // match the quantity.
                SetQuantityControls();

            }
        }

        /// <summary>
        /// This overrides set/get for the name of the component
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Name
        {
            get { return base.Name; }
            set
            {
                // At run time the Text also takes the name, which the labels with
                // TextUseParentText may show.
                if (!this.DesignMode)
                {
                    this.Text = value;
                }
                base.Name = value;
            }
        }

        #endregion // Image & State Properties

        #region Properties related to Video

        /// <summary>
        /// Get and set whether this image cell is in video mode or not.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VideoMode
        {
            get 
            { 
                return this._videoMode; 
            }
            set
            {
                this._videoMode = value;

                // It is the job of other clients to turn the Product label on and off.
                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                imageBoxVideoGlyph.RefreshBackground();
            }
        }

        /// <summary>
        /// Get and set whether or not this video instance is selectable.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VideoSelectable
        {
            get
            {
                return _videoSelectable;
            }
            set
            {
                _videoSelectable = value;
            }
        } // VideoSelectable

        /// <summary>
        /// The VideoTime property is for ApplicationVideoCapture digital camera support which will
        /// grab digital video with its own internal activity and show the play time.
        /// 
        /// Setting VideoTime to "" hides the time label; setting any other value shows it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string VideoTime
        {
            set
            {
                this.transparentLabelVideoTime.Text = value;
                // An empty string hides the time label and any other text shows it. These setters
                // ignore video mode and the expanded state until the next ExpandedStateChanged.
                if (this.transparentLabelVideoTime.Text.Equals(""))
                {
                    this.ShowVideoTimeLabel = false;
                }
                else
                {
                    this.ShowVideoTimeLabel = true;
                }
            }
            get { return this.transparentLabelVideoTime.Text; }
        } // VideoTime

        /// <summary>
        /// Controls whether or not the product label is visible in the main
        /// part of the cell (the part above the colorized video time label strip).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowProductLabel
        {
            get { return _showProductLabel; }
            set
            {
                _showProductLabel = value;
                // The label is set visible directly, without the toggle, video or expanded checks
                // in ExpandedStateChanged.
                this.transparentLabelProduct.Visible = value;
            }
        }

        /// <summary>
        /// Controls whether or not the video film strip glyph is visible
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowVideoGlyph
        {
            get { return _showVideoGlyph; }
            set
            {
                _showVideoGlyph = value;
                this.imageBoxVideoGlyph.Visible = value;
            }
        }

        /// <summary>
        /// Controls whether or not the video time label is visible
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowVideoTimeLabel
        {
            get { return _showVideoTimeLabel; }
            set
            {
                _showVideoTimeLabel = value;
                this.transparentLabelVideoTime.Visible = value;
            }
        }
        #endregion // Properties related to Video

        #endregion

        #region IBatchSelectionImageCell Members

        void IBatchSelectionImageCell.Update()
        {
            // Explicit members pass the interface calls to the Control implementations.
            base.Update();
        }

        bool IBatchSelectionImageCell.Visible
        {
            get{return base.Visible;}
            set{base.Visible = value;}
        }
		
        #endregion

    } // TN20TransparentImageCell
} // Namespace
