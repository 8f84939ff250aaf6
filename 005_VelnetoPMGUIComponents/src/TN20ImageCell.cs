/*
 * A touch-screen thumbnail cell that shows one image with its ID, a quantity and product caption,
 * a selection icon and a warning glyph, and can switch between a collapsed layout and an expanded
 * one. Each property setter stores its value in a private field and pushes visibility or image
 * keys straight to the child controls. ExpandedStateChanged is the central layout pass and runs
 * from the Expanded, ToggleMode, MinimizedSelection and (when collapsed)
 * RegularBackgroundDatabaseKey setters. Clicks on most child controls lead to ImageCellTouched,
 * and the edits and extract-video buttons raise their own events, all gated by Selectable. A
 * Windows Forms timer shows a please-wait label after a delay and then makes it blink.
 */
using System;
using System.Windows.Forms;
using Velneto.RetailPlatform.Device;
using Velneto.RetailPlatform.Media;
using Velneto.RetailPlatform.Gui.WinForm;
using System.Drawing;
using System.ComponentModel;
using Velneto.PM.AppObjects;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Implements the kiosk window interface and the batch selection cell interfaces. The explicit
    /// IBatchSelectionImageCell members at the end forward Visible and Update to the base control.
    /// </summary>
    public class TN20ImageCell : KioskUserControlBase, ITopLevelKioskWindow, IBatchSelectionImageCell3, IBatchSelectionImageCell4
    {
        /// <summary>
        /// Child controls created in InitializeComponent. imaViewer is the 106x106 viewer shown in
        /// the collapsed layout, and imaViewerSmall is the 68x68 viewer shown in the expanded
        /// layout.
        /// </summary>
        protected ImageBox imageBoxBackground;
        protected ImageBox imageBoxSelectionBox;
        protected ImageBox imageBoxWarning;
        protected ImageButton imageButtonEdits;
        protected TransparentLabel transparentLabelID;
        protected ImaViewer imaViewer;
        protected TransparentLabel transparentLabelPleaseWait;
        protected TransparentLabel transparentLabelProduct;
        protected ImaViewer imaViewerSmall;
        protected TransparentLabel transparentLabelMakePictures;
        protected TransparentLabel transparentLabelExtractVideo;
        protected ImageButton imageButtonExtractVideo;
        protected ImageBox imageBoxVideoGlyph;
        protected TransparentLabel transparentLabelVideoTime;

        /// <summary>
        /// Timer intervals in milliseconds. The tick handler detects the first tick by comparing
        /// Interval with INITIAL_DELAY, so the two values must stay different.
        /// </summary>
        protected int INITIAL_DELAY = 1000;
        protected int BLINK_DELAY = 250;

        /// <summary>
        /// Image keys for the background and the selection icon. SetQuantityControls chooses
        /// between the selected and not-selected icon keys using _quantity &gt; 0.
        /// </summary>
        protected string _regularBackgroundDatabaseKey = "TN20ImageCell.RegularBackground";
        protected string _selectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
        protected string _selectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnSelectedIcon";
        private string _warningGlyphDatabaseKey = "TN20ImageCell.WarningGlyph";
        private string _editsButtonDatabaseKey = "TN20ImageCell.EditsEnlargements";

        /// <summary>
        /// Container for components
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Count ordered for this image. A value above zero counts as selected, and the count is
        /// part of the product caption.
        /// </summary>
        private int _quantity = 0;
        private bool _warningVisible = false;
        /// <summary>
        /// Starts true while the designer layout shows the large viewer, so the two disagree until
        /// the first ExpandedStateChanged runs.
        /// </summary>
        protected bool _expanded = true;
        /// <summary>
        /// -1 means no upper limit. Any other value clamps _quantity in the Quantity and
        /// MaximumQuantity setters.
        /// </summary>
        private int _maximumQuantity = -1;
        private bool _editsVisible = true;
        private bool _pictureVisible = true;
        private bool _selectable = true;
        /// <summary>
        /// Text key resolved through MediaSupport when the product caption is built, unless
        /// alternate text is in use.
        /// </summary>
        private string _productInfo = @"4x6";
        private string _alternateProductText = string.Empty;
        private string _filename = string.Empty;
        /// <summary>
        /// Only stored and returned by CellIndex; nothing in this class reads it.
        /// </summary>
        private int _cellIndex = -1;
        protected bool _toggleMode = false;
        private bool _useAlternateProductText = false;
        /// <summary>
        /// Created on demand by ShowPleaseWaitNotification and disposed and set to null by
        /// HidePleaseWaitNotification and Dispose. Null means no please-wait cycle is running.
        /// </summary>
        private System.Windows.Forms.Timer _pleaseWaitTimer = null;
        /// <summary>
        /// When this is true and the cell is expanded, ExpandedStateChanged changes no child
        /// control.
        /// </summary>
        private bool _minimizedSelection = false;
        private bool _videoMode = false;
        private bool _videoSelectable = true;
        private bool _showProductLabel = true;
        private bool _showVideoTimeLabel = true;
        private bool _showVideoGlyph = true;
        /// <summary>
        /// Stays false until ExpandedStateChanged has run once. Until then the Expanded setter
        /// cannot take its same-value shortcut, so the first assignment always lays out the cell,
        /// even when it equals the initial true.
        /// </summary>
        private bool _layoutApplied = false;

        /// <summary>
        /// All events are raised with null EventArgs, except MouseIsDown, which carries a
        /// MouseEventArgs built from the pressed child's location.
        /// </summary>
        public event System.EventHandler QuantityChanged;

        public event System.EventHandler EditsButtonClicked;
        public event System.EventHandler RotateButtonClicked;
        public event System.EventHandler ImageCellTouched;
        public event EventHandler MouseIsDown;
        public event EventHandler ExtractVideoButtonClicked;

        #region properties

        /// <summary>
        /// Applies the key to the edits button at once, whichever layout is active.
        /// </summary>
        public string EditsButtonDatabaseKey
        {
            get { return _editsButtonDatabaseKey; }
            set
            {
                _editsButtonDatabaseKey = value;
                imageButtonEdits.DatabaseKey = value;
            }
        }

        public string EditsButtonLabelDatabaseKey
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Re-lays out at once only when collapsed. In the expanded layout the new key is applied
        /// by the next ExpandedStateChanged.
        /// </summary>
        public string RegularBackgroundDatabaseKey
        {
            get { return _regularBackgroundDatabaseKey; }
            set
            {
                _regularBackgroundDatabaseKey = value;
                if (_expanded == false) ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Replaces the icon at once only if the cell is currently selected. Otherwise the key is
        /// used the next time SetQuantityControls finds _quantity &gt; 0.
        /// </summary>
        public string SelectionIconSelectedDatabaseKey
        {
            get { return _selectionIconSelectedDatabaseKey; }
            set
            {
                _selectionIconSelectedDatabaseKey = value;
                if (_quantity > 0) imageBoxSelectionBox.DatabaseKey = _selectionIconSelectedDatabaseKey;
            }
        }

        /// <summary>
        /// Replaces the icon at once only while the cell is unselected (_quantity &lt;= 0), which
        /// mirrors the selected-icon setter.
        /// </summary>
        public string SelectionIconNotSelectedDatabaseKey
        {
            get { return _selectionIconNotSelectedDatabaseKey; }
            set
            {
                _selectionIconNotSelectedDatabaseKey = value;
                if (_quantity <= 0) imageBoxSelectionBox.DatabaseKey = _selectionIconNotSelectedDatabaseKey;
            }
        }

        public string WarningGlyphDatabaseKey
        {
            get { return _warningGlyphDatabaseKey; }
            set 
            {
                _warningGlyphDatabaseKey = value;
                if (!WarningVisible) imageBoxWarning.DatabaseKey = _warningGlyphDatabaseKey;
            }
        }

        /// <summary>
        /// Write-only. True restarts the delayed blink cycle from its beginning, and false hides
        /// the label and releases the timer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
        /// In the collapsed layout, toggle mode hides the product caption unless alternate text is
        /// in use. Every set re-lays out the cell, even when the value does not change.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ToggleMode
        {
            get { return _toggleMode; }
            set
            {
                _toggleMode = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// When this is true, the caption shows AlternateProductText as given, with no quantity or
        /// text-key lookup.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseAlternateProductText
        {
            get { return _useAlternateProductText; }
            set
            {
                _useAlternateProductText = value;
                UpdateProductInfoField();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AlternateProductText
        {
            get { return _alternateProductText; }
            set
            {
                _alternateProductText = value;
                UpdateProductInfoField();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool QuantityControlsVisible
        {
            get { return false; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CellIndex
        {
            get { return _cellIndex; }
            set { _cellIndex = value; }
        }

        /// <summary>
        /// Shows the large viewer only when collapsed and the small viewer only when expanded. The
        /// video glyph likewise appears only in the collapsed layout.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PictureVisible
        {
            get { return _pictureVisible; }
            set
            {
                _pictureVisible = value;
                imaViewer.Visible = _pictureVisible && !_expanded;
                imaViewerSmall.Visible = _pictureVisible && _expanded;
                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible && !_expanded;
                imageBoxVideoGlyph.RefreshBackground();
                // Only Enabled follows the flag here, so the button keeps the visibility that
                // ExpandedStateChanged gave it.
                if (_pictureVisible)
                {
                    imageButtonExtractVideo.Enabled = true;
                    imageButtonExtractVideo.RefreshBackground();
                }
                else
                {
                    imageButtonExtractVideo.Enabled = false;
                    imageButtonExtractVideo.RefreshBackground();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Expanded
        {
            get { return _expanded; }
            set
            {
                // Once a layout has been applied, setting the same value is a no-op and avoids a
                // re-layout. ToggleMode and MinimizedSelection re-lay out on every set.
                if (_expanded == value && _layoutApplied) return;
                _expanded = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// The glyph is shown only while the cell is also Selectable, and the Selectable setter
        /// reapplies the same rule.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WarningVisible
        {
            get { return _warningVisible; }
            set
            {
                _warningVisible = value;
                imageBoxWarning.Visible = _warningVisible && _selectable;
            }
        }

        /// <summary>
        /// Clamps to MaximumQuantity unless that is -1. QuantityChanged is raised only when the
        /// clamp alters the value. Example: with MaximumQuantity 3, setting 5 stores 3 and raises
        /// the event, while setting 2 raises nothing. Negative values are stored as given and count
        /// as unselected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                if (_maximumQuantity != -1 && _quantity > _maximumQuantity)
                {
                    _quantity = _maximumQuantity;
                    RaiseQuantityChanged();
                }
                SetQuantityControls();
            }
        }

        /// <summary>
        /// Reaches the button at once only in the expanded layout. When collapsed, the flag waits
        /// for the next expanded layout pass, which also hides the button for video cells.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditsButtonVisible
        {
            get { return _editsVisible; }
            set
            {
                _editsVisible = value;
                if (Expanded) imageButtonEdits.Visible = _editsVisible;
            }
        }

        /// <summary>
        /// The getter returns the label's rendered text, while the setter stores a text key in
        /// _productInfo and rebuilds that text from it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProductInfo
        {
            get { return transparentLabelProduct.Text; }
            set
            {
                _productInfo = value;
                UpdateProductInfoField();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// The ID lives only in the label's text, with no separate field.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageID
        {
            get { return transparentLabelID.Text; }
            set { transparentLabelID.Text = value; }
        }

        /// <summary>
        /// The getter reads imaViewer.Image, while the setter passes the same image to both viewers
        /// as their pre-rendered source.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Picture
        {
            get { return imaViewer.Image; }
            set
            {
                imaViewer.PreRenderedImageSource = value;
                imaViewerSmall.PreRenderedImageSource = value;
                imaViewerSmall.UnlockSize();

                // start flush right (117=127-10)
                int xAmount = 117 - imaViewerSmall.Width;
                // start at y=20
                int yAmount = 20;
                // Example: a small viewer 68 pixels wide gives x = 117 - 68 = 49, which is the
                // designer position (49, 20).
                imaViewerSmall.Location = new Point(xAmount, yAmount);
            }
        }

        /// <summary>
        /// Turning this off disables the edits button and hides the selection icon and the warning
        /// glyph. The Raise methods for edits, touch and extract-video also check it, so a
        /// non-selectable cell raises none of those events. MouseIsDown is still raised.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selectable
        {
            get { return _selectable; }
            set
            {
                _selectable = value;
                imageButtonEdits.Enabled = _selectable;
                imageBoxSelectionBox.Visible = (_videoSelectable && _selectable);
                imageBoxWarning.Visible = _warningVisible && _selectable;
            }
        }

        /// <summary>
        /// Every set re-lays out the cell through ExpandedStateChanged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MinimizedSelection
        {
            get { return _minimizedSelection; }
            set
            {
                _minimizedSelection = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Applies the same clamp as Quantity when the limit is lowered, and -1 removes the limit.
        /// Example: with a quantity of 4, setting 2 stores a quantity of 2 and raises
        /// QuantityChanged. The icon and caption are then refreshed whether or not a clamp
        /// happened.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaximumQuantity
        {
            get { return _maximumQuantity; }
            set
            {
                _maximumQuantity = value;
                if (_maximumQuantity != -1 && _quantity > _maximumQuantity)
                {
                    _quantity = _maximumQuantity;
                    RaiseQuantityChanged();
                }
                SetQuantityControls();
            }
        }

        /// <summary>
        /// Hides the base Name. Outside design mode it also copies the name into Text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Name
        {
            get { return base.Name; }
            set
            {
                if (!this.DesignMode) this.Text = value;
                base.Name = value;
            }
        }

        /// <summary>
        /// Video cells hide the selection icon. The edits and extract buttons and the captions
        /// change only at the next ExpandedStateChanged, because this setter does not call it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VideoMode
        {
            get { return _videoMode; }
            set
            {
                _videoMode = value;
                imageBoxSelectionBox.Visible = !_videoMode;
                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                imageBoxVideoGlyph.RefreshBackground();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool VideoSelectable
        {
            get { return _videoSelectable; }
            set
            {
                _videoSelectable = value;
                imageBoxSelectionBox.Visible = _videoSelectable;
            }
        }

        /// <summary>
        /// Setting empty text hides the time label through ShowVideoTimeLabel, and any other text
        /// shows it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string VideoTime
        {
            get { return transparentLabelVideoTime.Text; }
            set 
            { 
                transparentLabelVideoTime.Text = value;
                if (transparentLabelVideoTime.Text.Equals(string.Empty)) ShowVideoTimeLabel = false;
                else ShowVideoTimeLabel = true;
            }
        }

        /// <summary>
        /// Sets the label at once. The collapsed layout pass also reads the flag, together with the
        /// toggle and video rules.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowProductLabel
        {
            get { return _showProductLabel; }
            set
            {
                _showProductLabel = value;
                transparentLabelProduct.Visible = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowVideoGlyph
        {
            get { return _showVideoGlyph; }
            set
            {
                _showVideoGlyph = value;
                imageBoxVideoGlyph.Visible = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowVideoTimeLabel
        {
            get { return _showVideoTimeLabel; }
            set
            {
                _showVideoTimeLabel = value;
                transparentLabelVideoTime.Visible = value;
            }
        }

        /// <summary>
        /// This TN20 ImageCell specific property is set during the HC-Cache process if some of the imageCells have images that have no cached thumbnails.
        /// We want to show a bigger border around the selected imagecells with soft edits (soft edits are applied to image having no cached thumbnails)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowFrame
        {
            // Reports whether the frame is on by reading the background's visibility.
            get { return imageBoxBackground.Visible; }
            set
            {
                // Turning the frame on or off also switches the text colour keys of the ID and
                // product labels, and refreshes both so they redraw with the new keys.
                if (value)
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
        /// Write-only; passes the font category straight to the product label.
        /// </summary>
        public TextCategory ProductLabelFontCat
        {
            set { transparentLabelProduct.FontCategory = value; }
        }
        #endregion

        /// <summary>
        /// After InitializeComponent, clears the designer placeholder caption. It then subscribes
        /// the four overlay controls to ImageChanged on both viewers, so their
        /// UnderlyingImageChangedHandler runs when either image changes. Dispose removes exactly
        /// these subscriptions.
        /// </summary>
        public TN20ImageCell()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            transparentLabelProduct.Text = string.Empty;
            // wire image change events to background labels
            imaViewer.ImageChanged += new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
            imaViewer.ImageChanged += new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
            imaViewer.ImageChanged += new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
            imaViewer.ImageChanged += new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);

            imaViewerSmall.ImageChanged += new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
            imaViewerSmall.ImageChanged += new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
            imaViewerSmall.ImageChanged += new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
            imaViewerSmall.ImageChanged += new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (_pleaseWaitTimer != null)
                    {
                        _pleaseWaitTimer.Tick -= new System.EventHandler(this._pleaseWaitTimer_Tick);
                        _pleaseWaitTimer.Stop();
                        _pleaseWaitTimer.Dispose();
                        _pleaseWaitTimer = null;
                    }
                }
                catch (System.NullReferenceException)
                {
                    // Do nothing
                }

                imaViewer.ImageChanged -= new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
                imaViewer.ImageChanged -= new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
                imaViewer.ImageChanged -= new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
                imaViewer.ImageChanged -= new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);

                imaViewerSmall.ImageChanged -= new EventHandler(imageBoxSelectionBox.UnderlyingImageChangedHandler);
                imaViewerSmall.ImageChanged -= new EventHandler(transparentLabelID.UnderlyingImageChangedHandler);
                imaViewerSmall.ImageChanged -= new EventHandler(imageButtonEdits.UnderlyingImageChangedHandler);
                imaViewerSmall.ImageChanged -= new EventHandler(transparentLabelProduct.UnderlyingImageChangedHandler);

                imageBoxBackground.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxBackground.Click -= new EventHandler(imaViewer_Click);

                imageBoxSelectionBox.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxSelectionBox.Click -= new EventHandler(imaViewer_Click);

                imageBoxWarning.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxWarning.Click -= new EventHandler(imaViewer_Click);

                imageButtonEdits.Click -= new EventHandler(imageButtonEdits_Click);

                transparentLabelID.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelID.Click -= new EventHandler(imaViewer_Click);

                imaViewer.DoubleClick -= new EventHandler(imaViewer_Click);
                imaViewer.Click -= new EventHandler(imaViewer_Click);
                imaViewer.MouseDown -= new MouseEventHandler(imaViewer_MouseDown);

                transparentLabelPleaseWait.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelPleaseWait.Click -= new EventHandler(imaViewer_Click);

                transparentLabelProduct.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelProduct.Click -= new EventHandler(imaViewer_Click);

                imaViewerSmall.DoubleClick -= new EventHandler(imaViewer_Click);
                imaViewerSmall.Click -= new EventHandler(imaViewer_Click);
                imaViewerSmall.MouseDown -= new MouseEventHandler(imaViewer_MouseDown);

                imageButtonExtractVideo.Click -= new EventHandler(imageButtonExtractVideo_Click);

                imageBoxVideoGlyph.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxVideoGlyph.Click -= new EventHandler(imaViewer_Click);

                transparentLabelVideoTime.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelVideoTime.Click -= new EventHandler(imaViewer_Click);

                if (components != null)
                {
                    components.Dispose();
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
            this.imageBoxBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBoxSelectionBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBoxWarning = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageButtonEdits = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.transparentLabelID = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imaViewer = new Velneto.RetailPlatform.Gui.WinForm.ImaViewer();
            this.transparentLabelPleaseWait = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelProduct = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imaViewerSmall = new Velneto.RetailPlatform.Gui.WinForm.ImaViewer();
            this.transparentLabelMakePictures = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelExtractVideo = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageButtonExtractVideo = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageBoxVideoGlyph = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.transparentLabelVideoTime = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.DatabaseKey = "TN20ImageCell.ExpandedBackground";
            this.imageBoxBackground.Dock = DockStyle.Fill;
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
            this.imageButtonEdits.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.MinimumQuantity;
            this.imageButtonEdits.DatabaseKey = "TN6ImageCell.EditsEnlargements";
            this.imageButtonEdits.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonEdits.Hilighted = false;
            this.imageButtonEdits.IdentifierForControl = null;
            this.imageButtonEdits.Location = new System.Drawing.Point(3, 64);
            this.imageButtonEdits.Name = "imageButtonEdits";
            this.imageButtonEdits.Size = new System.Drawing.Size(79, 79);
            this.imageButtonEdits.StaticContentControl = true;
            this.imageButtonEdits.TabIndex = 7;
            this.imageButtonEdits.Text = "imageButtonEdits";
            this.imageButtonEdits.TextAlignLocked = false;
            this.imageButtonEdits.TextColorKey = null;
            this.imageButtonEdits.TextDatabaseKey = null;
            this.imageButtonEdits.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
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
            this.transparentLabelID.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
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
            this.transparentLabelID.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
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
            this.imaViewer.BackColor = System.Drawing.Color.LightGray;
            this.imaViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imaViewer.ForeColor = System.Drawing.Color.LightGray;
            this.imaViewer.Location = new System.Drawing.Point(11, 20);
            this.imaViewer.Name = "imaViewer";
            this.imaViewer.Size = new System.Drawing.Size(106, 106);
            this.imaViewer.TabIndex = 11;
            this.imaViewer.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.Click += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.MouseDown += new MouseEventHandler(this.imaViewer_MouseDown);
            // 
            // transparentLabelPleaseWait
            // 
            this.transparentLabelPleaseWait.DatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelPleaseWait.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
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
            this.transparentLabelPleaseWait.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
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
            this.transparentLabelProduct.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
            this.transparentLabelProduct.ForeColor = System.Drawing.Color.White;
            this.transparentLabelProduct.IdentifierForControl = null;
            this.transparentLabelProduct.Location = new System.Drawing.Point(0, 110);
            this.transparentLabelProduct.Name = "transparentLabelProduct";
            this.transparentLabelProduct.Size = new System.Drawing.Size(127, 32);
            this.transparentLabelProduct.StaticContentControl = true;
            this.transparentLabelProduct.TabIndex = 13;
            this.transparentLabelProduct.Text = "0-4x6";
            this.transparentLabelProduct.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.transparentLabelProduct.TextAlignLocked = true;
            this.transparentLabelProduct.TextColorKey = "";
            this.transparentLabelProduct.TextDatabaseKey = null;
            this.transparentLabelProduct.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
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
            this.imaViewerSmall.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imaViewerSmall.ForeColor = System.Drawing.Color.White;
            this.imaViewerSmall.Location = new System.Drawing.Point(49, 20);
            this.imaViewerSmall.Name = "imaViewerSmall";
            this.imaViewerSmall.Size = new System.Drawing.Size(68, 68);
            this.imaViewerSmall.TabIndex = 14;
            this.imaViewerSmall.Visible = false;
            this.imaViewerSmall.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewerSmall.Click += new System.EventHandler(this.imaViewer_Click);
            this.imaViewerSmall.MouseDown += new MouseEventHandler(this.imaViewer_MouseDown);
            // 
            // transparentLabelMakePictures
            // 
            this.transparentLabelMakePictures.DatabaseKey = "TN6ImageCell.MakePictures";
            this.transparentLabelMakePictures.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelMakePictures.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Small;
            this.transparentLabelMakePictures.ForeColor = System.Drawing.Color.White;
            this.transparentLabelMakePictures.IdentifierForControl = null;
            this.transparentLabelMakePictures.Location = new System.Drawing.Point(230, 578);
            this.transparentLabelMakePictures.Name = "transparentLabelMakePictures";
            this.transparentLabelMakePictures.Size = new System.Drawing.Size(190, 16);
            this.transparentLabelMakePictures.StaticContentControl = true;
            this.transparentLabelMakePictures.TabIndex = 14;
            this.transparentLabelMakePictures.Text = "TN6ImageCell.MakePictures";
            this.transparentLabelMakePictures.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelMakePictures.TextAlignLocked = true;
            this.transparentLabelMakePictures.TextColorKey = "ImageCell1.EditsLabel";
            this.transparentLabelMakePictures.TextDatabaseKey = "TN6ImageCell.MakePictures";
            this.transparentLabelMakePictures.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Small;
            this.transparentLabelMakePictures.TextMargin = 0;
            this.transparentLabelMakePictures.TextOpacity = ((byte)(255));
            this.transparentLabelMakePictures.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelMakePictures.TextUseParentText = true;
            this.transparentLabelMakePictures.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelMakePictures.UseMnemonic = false;
            // 
            // transparentLabelExtractVideo
            // 
            this.transparentLabelExtractVideo.DatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelExtractVideo.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
            this.transparentLabelExtractVideo.ForeColor = System.Drawing.Color.White;
            this.transparentLabelExtractVideo.IdentifierForControl = null;
            this.transparentLabelExtractVideo.Location = new System.Drawing.Point(520, 573);
            this.transparentLabelExtractVideo.Name = "transparentLabelExtractVideo";
            this.transparentLabelExtractVideo.Size = new System.Drawing.Size(113, 22);
            this.transparentLabelExtractVideo.StaticContentControl = true;
            this.transparentLabelExtractVideo.TabIndex = 14;
            this.transparentLabelExtractVideo.Text = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelExtractVideo.TextAlignLocked = true;
            this.transparentLabelExtractVideo.TextColorKey = "ImageCell1.EditsLabel";
            this.transparentLabelExtractVideo.TextDatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
            this.transparentLabelExtractVideo.TextMargin = 0;
            this.transparentLabelExtractVideo.TextOpacity = ((byte)(255));
            this.transparentLabelExtractVideo.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.TextUseParentText = true;
            this.transparentLabelExtractVideo.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.UseMnemonic = false;
            // 
            // imageButtonExtractVideo
            // 
            this.imageButtonExtractVideo.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.MinimumQuantity;
            this.imageButtonExtractVideo.DatabaseKey = "TN6ImageCell.ExtractVideo";
            this.imageButtonExtractVideo.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonExtractVideo.Hilighted = false;
            this.imageButtonExtractVideo.IdentifierForControl = null;
            this.imageButtonExtractVideo.Location = new System.Drawing.Point(3, 64);
            this.imageButtonExtractVideo.Name = "imageButtonExtractVideo";
            this.imageButtonExtractVideo.Size = new System.Drawing.Size(79, 79);
            this.imageButtonExtractVideo.StaticContentControl = true;
            this.imageButtonExtractVideo.TabIndex = 15;
            this.imageButtonExtractVideo.Text = "imageButtonExtractVideo";
            this.imageButtonExtractVideo.TextAlignLocked = false;
            this.imageButtonExtractVideo.TextColorKey = null;
            this.imageButtonExtractVideo.TextDatabaseKey = null;
            this.imageButtonExtractVideo.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonExtractVideo.TextMargin = 0;
            this.imageButtonExtractVideo.TextOpacity = ((byte)(255));
            this.imageButtonExtractVideo.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonExtractVideo.TextUseParentText = false;
            this.imageButtonExtractVideo.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonExtractVideo.Visible = false;
            this.imageButtonExtractVideo.Click += new System.EventHandler(this.imageButtonExtractVideo_Click);
            // 
            // imageBoxVideoGlyph
            // 
            this.imageBoxVideoGlyph.DatabaseKey = "TN6ImageCell.VideoGlyphSmall";
            this.imageBoxVideoGlyph.Location = new System.Drawing.Point(40, 49);
            this.imageBoxVideoGlyph.Name = "imageBoxVideoGlyph";
            this.imageBoxVideoGlyph.Size = new System.Drawing.Size(47, 40);
            this.imageBoxVideoGlyph.TabIndex = 18;
            this.imageBoxVideoGlyph.Visible = false;
            this.imageBoxVideoGlyph.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxVideoGlyph.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelVideoTime
            // 
            this.transparentLabelVideoTime.DatabaseKey = null;
            this.transparentLabelVideoTime.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelVideoTime.FontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
            this.transparentLabelVideoTime.ForeColor = System.Drawing.Color.White;
            this.transparentLabelVideoTime.IdentifierForControl = null;
            this.transparentLabelVideoTime.Location = new System.Drawing.Point(0, 110);
            this.transparentLabelVideoTime.Name = "transparentLabelVideoTime";
            this.transparentLabelVideoTime.Size = new System.Drawing.Size(127, 32);
            this.transparentLabelVideoTime.StaticContentControl = true;
            this.transparentLabelVideoTime.TabIndex = 19;
            this.transparentLabelVideoTime.Text = "label";
            this.transparentLabelVideoTime.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.transparentLabelVideoTime.TextAlignLocked = true;
            this.transparentLabelVideoTime.TextColorKey = "";
            this.transparentLabelVideoTime.TextDatabaseKey = null;
            this.transparentLabelVideoTime.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.NumberSmall;
            this.transparentLabelVideoTime.TextMargin = 0;
            this.transparentLabelVideoTime.TextOpacity = ((byte)(255));
            this.transparentLabelVideoTime.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelVideoTime.TextUseParentText = true;
            this.transparentLabelVideoTime.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelVideoTime.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelVideoTime.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // TN20ImageCell
            // 
            this.Controls.Add(this.transparentLabelVideoTime);
            this.Controls.Add(this.imageBoxVideoGlyph);
            this.Controls.Add(this.imageButtonExtractVideo);
            this.Controls.Add(this.transparentLabelExtractVideo);
            this.Controls.Add(this.transparentLabelMakePictures);
            this.Controls.Add(this.imageBoxWarning);
            this.Controls.Add(this.imageButtonEdits);
            this.Controls.Add(this.transparentLabelProduct);
            this.Controls.Add(this.transparentLabelID);
            this.Controls.Add(this.imageBoxSelectionBox);
            this.Controls.Add(this.transparentLabelPleaseWait);
            this.Controls.Add(this.imaViewer);
            this.Controls.Add(this.imaViewerSmall);
            this.Controls.Add(this.imageBoxBackground);
            this.Name = "TN20ImageCell";
            this.Size = new System.Drawing.Size(127, 145);
            this.ResumeLayout(false);

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Hides the label, then reuses or creates the timer and restarts it at INITIAL_DELAY.
        /// Repeated calls therefore restart the wait instead of stacking timers.
        /// </summary>
        private void ShowPleaseWaitNotification()
        {
            transparentLabelPleaseWait.Visible = false;

            if (_pleaseWaitTimer != null)
            {
                _pleaseWaitTimer.Stop();
            }

            // The Tick handler is attached only when the timer is created, so reusing a timer
            // never adds a second subscription.
            if (_pleaseWaitTimer == null)
            {
                _pleaseWaitTimer = new System.Windows.Forms.Timer();
                _pleaseWaitTimer.Tick += new System.EventHandler(this._pleaseWaitTimer_Tick);
            }

            _pleaseWaitTimer.Interval = INITIAL_DELAY;
            _pleaseWaitTimer.Start();
        }

        /// <summary>
        /// Hides the label at once and tears the timer down completely. The next Show builds a
        /// fresh timer.
        /// </summary>
        private void HidePleaseWaitNotification()
        {
            transparentLabelPleaseWait.Visible = false;
            if (_pleaseWaitTimer != null)
            {
                try
                {
                    _pleaseWaitTimer.Stop();
                    _pleaseWaitTimer.Tick -= new System.EventHandler(this._pleaseWaitTimer_Tick);
                    _pleaseWaitTimer.Dispose();
                    _pleaseWaitTimer = null;
                }
                catch (System.NullReferenceException)
                {
                    // Do nothing
                }
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Called after every change to quantity or limit. It picks the icon from the selected
        /// state and rebuilds the caption, because the caption includes the quantity.
        /// </summary>
        private void SetQuantityControls()
        {
            if (_quantity > 0) imageBoxSelectionBox.DatabaseKey = _selectionIconSelectedDatabaseKey;
            else imageBoxSelectionBox.DatabaseKey = _selectionIconNotSelectedDatabaseKey;
            UpdateProductInfoField();
        }

        /// <summary>
        /// Alternate text, when enabled, bypasses the quantity entirely. Otherwise the caption
        /// comes from the QuantityProduct template with two substitutions: the quantity string
        /// first, then the resolved product text.
        /// </summary>
        private void UpdateProductInfoField()
        {
            if (_useAlternateProductText)
            {
                transparentLabelProduct.Text = _alternateProductText;
                return;
            }

            // productInfo consists af a key (for example "TN6ImageCell.Product4x6") that substute's OBM text in where the XX is
            string textString = MediaSupport.Instance.GetTextString(_productInfo);
            // Example: a _quantity of 2 is passed as the string "2". A negative quantity is passed
            // as it is, minus sign included.
            string quantityString = _quantity.ToString();
            transparentLabelProduct.Text = MediaSupport.Instance.GetTextStringSubst("TN6ImageCell.QuantityProduct", quantityString, textString);
        }
        /// <summary>
        /// Passes null EventArgs, so handlers must not read e.
        /// </summary>
        private void RaiseQuantityChanged()
        {
            if (QuantityChanged != null)
                QuantityChanged(this, null);
        }
        /// <summary>
        /// Returns silently on non-selectable cells, so a disabled cell raises no edits event.
        /// </summary>
        private void RaiseEditsButtonClicked()
        {
            if (!Selectable) return;

            if (EditsButtonClicked != null)
            {
                EditsButtonClicked(this, null);
            }
        }
        /// <summary>
        /// The same Selectable gate as the edits event. This covers clicks and double-clicks on
        /// every child wired to imaViewer_Click.
        /// </summary>
        private void RaiseImageCellTouched()
        {
            if (!Selectable) return;

            if (ImageCellTouched != null)
            {
                ImageCellTouched(this, null);
            }
        }

        /// <summary>
        /// X and Y hold the pressed child's Location inside this cell, not the cursor position. The
        /// button is None and the click count is 0.
        /// </summary>
        private void RaiseMouseIsDown(Control ctrl)
        {
            MouseEventArgs args = new MouseEventArgs(MouseButtons.None, 0, ctrl.Location.X, ctrl.Location.Y, 0);
            if (MouseIsDown != null)
                MouseIsDown(this, args);
        }

        /// <summary>
        /// The same Selectable gate as the other button events. PictureVisible also disables this
        /// button when no picture is shown.
        /// </summary>
        private void RaiseExtractVideoButtonClicked()
        {
            if (!Selectable) return;
            if (ExtractVideoButtonClicked != null)
            {
                ExtractVideoButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Expanded and not minimized: sets the background key and shows the small viewer, plus the
        /// edits button for photos or the extract button for video, with all captions and the glyph
        /// hidden. Expanded and minimized: leaves every control as it is. Collapsed: shows the
        /// large viewer and applies the caption, glyph and time-label rules, then rebuilds the
        /// caption. RefreshBackground follows the visibility changes on the transparent controls.
        /// </summary>
        protected void ExpandedStateChanged()
        {
            // Set first, so the Expanded shortcut applies from now on, even when the minimized
            // branch below changes nothing.
            _layoutApplied = true;
            if (_expanded)
            {
                if (!_minimizedSelection)
                {
                    imageBoxBackground.DatabaseKey = _regularBackgroundDatabaseKey;

                    transparentLabelProduct.Visible = false;
                    imageButtonEdits.Visible = !_videoMode && _editsVisible;
                    imaViewerSmall.Visible = _pictureVisible;
                    imaViewer.Visible = false;
                    transparentLabelExtractVideo.Visible = false;
                    imageButtonExtractVideo.Visible = _videoMode;
                    imageBoxVideoGlyph.Visible = false;
                    transparentLabelMakePictures.Visible = false;
                    transparentLabelVideoTime.Visible = false;

                    transparentLabelProduct.RefreshBackground();
                    transparentLabelMakePictures.RefreshBackground();
                    transparentLabelExtractVideo.RefreshBackground();
                    imageBoxVideoGlyph.RefreshBackground();
                    transparentLabelVideoTime.RefreshBackground();
                }
            }
            else    // not expaded
            {
                // Example: with toggle mode on and alternate text off, the caption is hidden. With
                // alternate text on it shows, provided the cell is not video and ShowProductLabel
                // is true.
                transparentLabelProduct.Visible = (!_toggleMode || _useAlternateProductText) && !_videoMode && _showProductLabel;
                imageBoxBackground.DatabaseKey = _regularBackgroundDatabaseKey;
                imageButtonEdits.Visible = false;
                imaViewerSmall.Visible = false;
                imaViewer.Visible = _pictureVisible;
                imageButtonExtractVideo.Visible = false;
                transparentLabelExtractVideo.Visible = false;
                transparentLabelMakePictures.Visible = false;
                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                // The time label appears only for video cells with ShowVideoTimeLabel set, and
                // VideoTime clears that flag when its text is empty.
                transparentLabelVideoTime.Visible = _videoMode && _showVideoTimeLabel;

                transparentLabelMakePictures.RefreshBackground();
                imageBoxVideoGlyph.RefreshBackground();
                transparentLabelVideoTime.RefreshBackground();
                UpdateProductInfoField();
            }

        }
        #endregion

        #region GUI Control Events
        private void imageButtonEdits_Click(object sender, System.EventArgs e)
        {
            RaiseEditsButtonClicked();
        }

        /// <summary>
        /// Shared by the Click and DoubleClick events of the viewers, background, icons and most
        /// labels, so a tap anywhere on the cell counts as a touch.
        /// </summary>
        private void imaViewer_Click(object sender, System.EventArgs e)
        {
            RaiseImageCellTouched();
        }

        /// <summary>
        /// Wired to both viewers. Sender is the viewer that was pressed, and its location becomes
        /// the event's coordinates.
        /// </summary>
        private void imaViewer_MouseDown(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;

            RaiseMouseIsDown(ctrl);
        }

        private void imageButtonExtractVideo_Click(object sender, EventArgs e)
        {
            RaiseExtractVideoButtonClicked();
        }

        #endregion

        /// <summary>
        /// The first tick, after INITIAL_DELAY, switches the interval to BLINK_DELAY, and every
        /// tick toggles the label. With the default values the label appears 1000 ms after Show and
        /// then flips every 250 ms.
        /// </summary>
        private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
        {
            // A tick can arrive after Hide or Dispose has released the timer, so the handler then
            // does nothing.
            if (_pleaseWaitTimer == null)
            {
                return;
            }

            try
            {
                if (_pleaseWaitTimer.Interval == INITIAL_DELAY)
                {
                    _pleaseWaitTimer.Interval = BLINK_DELAY;
                }
                transparentLabelPleaseWait.Visible = !transparentLabelPleaseWait.Visible;
            }
            catch (System.NullReferenceException ex)
            {
                if (_pleaseWaitTimer != null)
                {
                    throw ex;
                }
            }
        }

        #region ITopLevelKiosk implementation
        /// <summary>
        /// This is a useless implementation as we can't remove the title bar on the hosting form with it being in
        /// the constructor.
        /// </summary>
        public new string Title
        {
            // Shares _filename with Filename, so setting either one changes the other.
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// Wrap public API from user control.
        /// </summary>
        bool IBatchSelectionImageCell.Visible
        {
            // Forwards to the base control's Visible through the explicit interface member.
            get { return base.Visible; }
            set { base.Visible = value; }
        }
        void IBatchSelectionImageCell.Update()
        {
            // Forwards to Control.Update, which repaints pending invalidated areas at once.
            base.Update();
        }
        #endregion
    }
}
