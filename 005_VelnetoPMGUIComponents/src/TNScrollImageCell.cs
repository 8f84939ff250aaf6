using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Provides a basic control for displaying an image cell.
    /// </summary>
    /// <remarks>
    /// In order to create an image cell for a product, you need to extend this control providing your own custom 
    /// styles and controls.
    /// </remarks>
    public class TNScrollImageCell : KioskUserControlBase, ITopLevelKioskWindow, IBatchSelectionImageCell
    {
        /// <summary>
        /// Background image
        /// </summary>
        protected ImageBox imageBoxBackground;
        /// <summary>
        /// ID label
        /// </summary>
        protected TransparentLabel transparentLabelID;
        /// <summary>
        /// Original image viewer
        /// </summary>
        protected ImaViewer imaViewer;
        #region delare variables
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// quantity variable
        /// </summary>
        private int _quantity;
        /// <summary>
        /// cell index variable
        /// </summary>
        private int _cellIndex;
        /// <summary>
        /// maximum quantity variable
        /// </summary>
        private int _maximumQuantity = -1;
        /// <summary>
        /// toggle mode variable
        /// </summary>
        private bool _toggleMode;
        /// <summary>
        /// please wait timer variable
        /// </summary>
        private Timer _pleaseWaitTimer;

        /// <summary>
        /// initial delay
        /// </summary>
        protected int INITIAL_DELAY = 1000; // 1 second
        /// <summary>
        /// blink delay
        /// </summary>
        protected int BLINK_DELAY = 250; // 1/4 second
        /// <summary>
        /// regular background database key
        /// </summary>
        protected string _regularBackgroundDatabaseKey = "TN20ImageCell.RegularBackground";
        /// <summary>
        /// selection icon selected icon
        /// </summary>
        protected string _selectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
        /// <summary>
        /// selection icon unselected database key
        /// </summary>
        protected string _selectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnSelectedIcon";

        /// <summary>
        /// Static content
        /// </summary>
        private TransparentLabel transparentLabelFilename;

        /// <summary>
        /// The cell starts expanded, so ExpandedStateChanged hides the viewer unless
        /// MinimizedSelection is set.
        /// </summary>
        private bool _expanded = true;

        private bool _pictureVisible = true;
        private bool _selectable = true;
        private bool _minimizedSelection;
        private string _filename = "";
        #endregion

        /// <summary>
        /// Creates a new instance of Velneto.PM.GUIComponents.TNScrollImageCell
        /// </summary>
        public TNScrollImageCell()
        {
            InitializeComponent();
            // This keeps the ID label informed when the viewer image changes, so it can redraw
            // over the new image.
            imaViewer.ImageChanged += transparentLabelID.UnderlyingImageChangedHandler;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HidePleaseWaitNotification();
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.imageBoxBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.transparentLabelID = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imaViewer = new Velneto.RetailPlatform.Gui.WinForm.ImaViewer();
            this.transparentLabelFilename = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.DatabaseKey = "PhotoBook.ScrollerThumbnailBackground";
            this.imageBoxBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageBoxBackground.Location = new System.Drawing.Point(0, 0);
            this.imageBoxBackground.Name = "imageBoxBackground";
            this.imageBoxBackground.Size = new System.Drawing.Size(130, 148);
            this.imageBoxBackground.TabIndex = 0;
            this.imageBoxBackground.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxBackground.Click += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxBackground.MouseMove += new System.Windows.Forms.MouseEventHandler(this.component_MouseMove);
            // 
            // transparentLabelID
            // 
            this.transparentLabelID.DatabaseKey = null;
            this.transparentLabelID.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelID.FontCategory = Velneto.RetailPlatform.Media.TextCategory.PhotoBookImageCellAlbumText;
            this.transparentLabelID.ForeColor = System.Drawing.Color.White;
            this.transparentLabelID.IdentifierForControl = null;
            this.transparentLabelID.Location = new System.Drawing.Point(99, 7);
            this.transparentLabelID.Name = "transparentLabelID";
            this.transparentLabelID.Size = new System.Drawing.Size(26, 19);
            this.transparentLabelID.StaticContentControl = true;
            this.transparentLabelID.TabIndex = 10;
            this.transparentLabelID.Text = "9999A";
            this.transparentLabelID.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.transparentLabelID.TextAlignLocked = true;
            this.transparentLabelID.TextColorKey = "ImageCell.ID";
            this.transparentLabelID.TextDatabaseKey = null;
            this.transparentLabelID.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.PhotoBookImageCellAlbumText;
            this.transparentLabelID.TextMargin = 0;
            this.transparentLabelID.TextOpacity = 255;
            this.transparentLabelID.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.transparentLabelID.TextUseParentText = true;
            this.transparentLabelID.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.transparentLabelID.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelID.MouseMove += new System.Windows.Forms.MouseEventHandler(this.component_MouseMove);
            this.transparentLabelID.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imaViewer
            // 
            this.imaViewer.BackColor = System.Drawing.Color.SteelBlue;
            this.imaViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imaViewer.ForeColor = System.Drawing.Color.White;
            this.imaViewer.Location = new System.Drawing.Point(13, 31);
            this.imaViewer.Name = "imaViewer";
            this.imaViewer.Size = new System.Drawing.Size(106, 106);
            this.imaViewer.TabIndex = 11;
            this.imaViewer.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.Click += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.component_MouseMove);
            this.imaViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imaViewer_MouseDown);
            // 
            // transparentLabelFilename
            // 
            this.transparentLabelFilename.AutoEllipsis = true;
            this.transparentLabelFilename.DatabaseKey = null;
            this.transparentLabelFilename.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.transparentLabelFilename.FontCategory = Velneto.RetailPlatform.Media.TextCategory.PhotoBookTNAlbumText;
            this.transparentLabelFilename.ForeColor = System.Drawing.Color.White;
            this.transparentLabelFilename.IdentifierForControl = null;
            this.transparentLabelFilename.Location = new System.Drawing.Point(9, 7);
            this.transparentLabelFilename.Name = "transparentLabelFilename";
            this.transparentLabelFilename.Size = new System.Drawing.Size(84, 21);
            this.transparentLabelFilename.StaticContentControl = true;
            this.transparentLabelFilename.TabIndex = 12;
            this.transparentLabelFilename.Text = "transparentLabel1isjusttoolong!";
            this.transparentLabelFilename.TextAlignLocked = true;
            this.transparentLabelFilename.TextColorKey = "ImageCell.Filename";
            this.transparentLabelFilename.TextDatabaseKey = null;
            this.transparentLabelFilename.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.PhotoBookTNAlbumText;
            this.transparentLabelFilename.TextMargin = 0;
            this.transparentLabelFilename.TextOpacity = 255;
            this.transparentLabelFilename.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.transparentLabelFilename.TextUseParentText = true;
            this.transparentLabelFilename.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.transparentLabelFilename.UseMnemonic = false;
            // 
            // TNScrollImageCell
            // 
            this.Controls.Add(this.transparentLabelFilename);
            this.Controls.Add(this.transparentLabelID);
            this.Controls.Add(this.imaViewer);
            this.Controls.Add(this.imageBoxBackground);
            this.Name = "TNScrollImageCell";
            this.Size = new System.Drawing.Size(130, 148);
            this.Click += new System.EventHandler(this.imaViewer_Click);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Components the MouseMove.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void component_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        #region "Properties"

        /// <summary>
        /// Gets or sets the database key for the regular background.
        /// </summary>
        public string RegularBackgroundDatabaseKey
        {
            get { return _regularBackgroundDatabaseKey; }
            set
            {
                _regularBackgroundDatabaseKey = value;
                // While collapsed the new background is applied at once; while expanded it only
                // takes effect on the next state change.
                if (!_expanded)
                    ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the database key for the selection iconÕs "Selected" state.
        /// </summary>
        public string SelectionIconSelectedDatabaseKey
        {
            get { return _selectionIconSelectedDatabaseKey; }
            set { _selectionIconSelectedDatabaseKey = value; }
        }

        /// <summary>
        /// Gets or sets the database key for the selection iconÕs "NotSelected" state.
        /// </summary>
        public string SelectionIconNotSelectedDatabaseKey
        {
            get { return _selectionIconNotSelectedDatabaseKey; }
            set { _selectionIconNotSelectedDatabaseKey = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PleaseWaitVisible
        {
            set
            {
                if (value)
                    ShowPleaseWaitNotification();
                else
                    HidePleaseWaitNotification();
            }
        }

        #region QuantityControlsVisible
        /// <summary>
        /// Gets or sets a value indicating whether the cell is in toggle mode.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ToggleMode
        {
            get { return _toggleMode; }
            set
            {
                _toggleMode = value;
                // A toggle-mode change reapplies the expanded state, which can hide the viewer.
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [quantity controls visible].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [quantity controls visible]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool QuantityControlsVisible
        {
            // Quantity controls are never shown; setting this has no effect.
            get { return false; }
            set
            {
            }
        }
        #endregion

        #region CellIndex
        /// <summary>
        /// Gets or sets the index of the cell.
        /// </summary>
        /// <value>The index of the cell.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CellIndex
        {
            get { return _cellIndex; }
            set { _cellIndex = value; }
        }
        #endregion

        #region PictureVisible

        /// <summary>
        /// Gets or sets a value indicating whether [picture visible].
        /// </summary>
        /// <value><c>true</c> if [picture visible]; otherwise, <c>false</c>.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PictureVisible
        {
            get { return _pictureVisible; }
            set
            {
                _pictureVisible = value;
                // Showing the picture here can be undone by ExpandedStateChanged while expanded
                // and not minimized.
                imaViewer.Visible = _pictureVisible;
            }
        }
        #endregion

        #region Filename
        /// <summary>
        /// Gets or sets the filename that is the text for the image.
        /// </summary>
        /// <value>The filename.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filename
        {
            get { return transparentLabelFilename.Text; }
            set
            {
                // Only the name without its extension is shown, so the getter never returns the
                // value that was set.
                string filenameWithoutExt = Path.GetFileNameWithoutExtension(value);
                transparentLabelFilename.Text = filenameWithoutExt;
            }
        }
        #endregion

        #region ImageID
        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        /// <value>The order item ID.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageID
        {
            get { return transparentLabelID.Text; }
            set { transparentLabelID.Text = value; }
        }
        #endregion

        #region Picture
        /// <summary>
        /// Gets or sets the picture.
        /// </summary>
        /// <value>The picture.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Picture
        {
            get { return imaViewer.Image; }
            // The setter fills PreRenderedImageSource, while the getter reads Image, so the two
            // need not match.
            set { imaViewer.PreRenderedImageSource = value; }
        }
        #endregion

        #region Viewer
        /// <summary>
        /// Gets the viewer.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImaViewer Viewer
        {
            get { return imaViewer; }
        }
        #endregion

        #region "Selectable"
        /// <summary>
        /// Gets or sets a value indicating whether [selectable].
        /// </summary>
        /// <value><c>true</c> if [selectable]; otherwise, <c>false</c>.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selectable
        {
            get { return _selectable; }
            set { _selectable = value; }        }
        #endregion
        /// <summary>
        /// Gets or sets a value indicating whether [minimized selection].
        /// </summary>
        /// <value><c>true</c> if [minimized selection]; otherwise, <c>false</c>.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MinimizedSelection
        {
            get { return _minimizedSelection; }
            set
            {
                _minimizedSelection = value;
                ExpandedStateChanged();
            }
        }

        #region IBatchSelectionImageCell Members

        /// <summary>
        /// Gets or sets the name. Use case for this is the ability to set a name for an image cell even in design mode. the designer name is the unique name that we reference
        /// this cell by, we can now display a label in the Design Editor transparent label
        /// </summary>
        /// <value>The name.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Name
        {
            get { return base.Name; }
            set
            {
                // Outside design mode the name also becomes the control text, which the labels can
                // show through TextUseParentText.
                if (!DesignMode)
                {
                    this.Text = value;
                }
                base.Name = value;
            }
        }
        #endregion
        #endregion

        #region Public Events
        /// <summary>
        /// Represents the method that will handle the QuantityChanged event on <see cref="KN20ImageCell"/>
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">An empty EventArgs</param>
        public event EventHandler QuantityChanged;

        /// <summary>
        /// Represents the method that will handle the EditsButtonClicked event on <see cref="KN20ImageCell"/>
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">An empty EventArgs</param>
        public event EventHandler EditsButtonClicked;


        /// <summary>
        /// Represents the method that will handle the RotateButtonClicked event on <see cref="TNScrollImageCell"/>
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">An empty EventArgs</param>
        public event EventHandler RotateButtonClicked;

        /// <summary>
        /// Represents the method that will handle the ImageCellTouched event on <see cref="KN20ImageCell"/>
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">An empty EventArgs</param>
        public event EventHandler ImageCellTouched;

        /// <summary>
        /// Represents the method that will handle the MouseIsDown event on <see cref="TNScrollImageCell"/>
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">A MouseEventArgs holding the location of the control</param>
        public event EventHandler MouseIsDown;

        #endregion

        #region Private Methods

        /// <summary>
        /// Starts the 'Please Wait' timer with the initial delay
        /// </summary>
        private void ShowPleaseWaitNotification()
        {

            // Each call restarts the timer from the initial delay, so repeated shows do not stack
            // timers.
            if (_pleaseWaitTimer != null)
                _pleaseWaitTimer.Stop();
            if (_pleaseWaitTimer == null)
            {
                _pleaseWaitTimer = new Timer();
                _pleaseWaitTimer.Tick += new EventHandler(_pleaseWaitTimer_Tick);
            }
            // The first tick comes after INITIAL_DELAY (1000 ms); after that the tick handler
            // switches to BLINK_DELAY (250 ms).
            _pleaseWaitTimer.Interval = this.INITIAL_DELAY;
            _pleaseWaitTimer.Start();
        }

        /// <summary>
        /// Stops and releases the 'Please Wait' timer
        /// </summary>
        private void HidePleaseWaitNotification()
        {
            if (this._pleaseWaitTimer != null)
            {
                try
                {
                    this._pleaseWaitTimer.Stop();
                    // Unsubscribing before Dispose keeps a pending tick from reaching a cell whose
                    // timer is being released.
                    this._pleaseWaitTimer.Tick -= new EventHandler(_pleaseWaitTimer_Tick);
				this._pleaseWaitTimer.Dispose();                    
                // Clearing the field makes a later show build a fresh timer and makes stray ticks
                // return early.
                this._pleaseWaitTimer = null;
				}
				catch (NullReferenceException)
				{
				}
            }
        }

        /// <summary>
        /// Raises the <see cref="KN20ImageCell.QuantityChanged">QuantityChanged</see> event.
        /// </summary>
        private void RaiseQuantityChanged()
        {
            if (QuantityChanged != null)
                QuantityChanged(this, null);
        }

        /// <summary>
        /// Raises the <see cref="KN20ImageCell.EditsButtonClicked">EditsButtonClicked</see> event.
        /// </summary>
        private void RaiseEditsButtonClicked()
        {
            // Non-selectable cells raise no edits or touch events.
            if (!Selectable)
            {
                return;
            }
            if (this.EditsButtonClicked != null)
                this.EditsButtonClicked(this, null);
        }

        /// <summary>
        /// Raises the <see cref="KN6ImageCell.ImageCellTouched">ImageCellTouched</see> event.
        /// </summary>
        private void RaiseImageCellTouched()
        {
            if (!Selectable)
            {
                return;
            }
            if (this.ImageCellTouched != null)
                this.ImageCellTouched(this, null);
        }

        /// <summary>
        /// Raises the <see cref="TNScrollImageCell.MouseIsDown">MouseIsDown</see> event.
        /// </summary>
        /// <param name="ctrl">the Control that was clicked</param>   
        private void RaiseMouseIsDown(Control ctrl)
        {
            // The event carries the clicked control's position in the MouseEventArgs coordinates,
            // not the pointer position.
            MouseEventArgs args = new MouseEventArgs(MouseButtons.None, 0, ctrl.Location.X, ctrl.Location.Y, 0);
            if (this.MouseIsDown != null)
                this.MouseIsDown(this, args);
        }
        /// <summary>
        /// Change some settings when the expanded state is changed.
        /// </summary>
        private void ExpandedStateChanged()
        {
            // Expanded and not minimized: the regular background is shown and the viewer hidden;
            // collapsed restores the background and the PictureVisible setting.
            if (_expanded)
            {
                // if we are not in minimized mode, restore the background and hide the viewer
                if (!this._minimizedSelection)
                {
                    this.imageBoxBackground.DatabaseKey = this._regularBackgroundDatabaseKey;
                    this.imaViewer.Visible = false;
                }
            }
            else
            {
                // restore the background and the picture visibility
                this.imageBoxBackground.DatabaseKey = this._regularBackgroundDatabaseKey;
                this.imaViewer.Visible = _pictureVisible;
            }

        }

        /// <summary>
        /// Handles the Click event of the imageButtonEdits control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void imageButtonEdits_Click(object sender, EventArgs e)
        {
            this.RaiseEditsButtonClicked();
        }

        /// <summary>
        /// Handles the Click event of the imaViewer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void imaViewer_Click(object sender, EventArgs e)
        {
            this.RaiseImageCellTouched();
        }

        /// <summary>
        /// Handles the MouseDown event of the imaViewer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void imaViewer_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        /// <summary>
        /// Handles the Tick event of the _pleaseWaitTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
        {
            // A tick can still arrive after the timer was released, so a null timer ends the tick.
            if (_pleaseWaitTimer == null)
                return;

			try
			{
            // Only the first tick changes the interval; later ticks keep the 250 ms blink rate.
            if (_pleaseWaitTimer.Interval == this.INITIAL_DELAY)
            {
                _pleaseWaitTimer.Interval = this.BLINK_DELAY;
            }
			}
			catch(NullReferenceException nre)
			{
				// The exception is swallowed only when the timer was cleared during the tick;
				// otherwise it is rethrown.
				if(_pleaseWaitTimer != null)
					throw nre;
			}
		}
        #endregion

        #region IBatchSelectionImageCell Members

        // This cell has no edits button, product label or warning glyph: those members do
        // nothing, as on TNScrollImageCellSimple.
        public string EditsButtonDatabaseKey { set { } }
        public string EditsButtonLabelDatabaseKey { set { } }
        public bool EditsButtonVisible { set { } }
        public string ProductInfo { set { } }
        public bool WarningVisible { set { } }
        public bool UseAlternateProductText { get { return false; } set { } }
        public string AlternateProductText { get { return ""; } set { } }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (_expanded == value)
                    return;
                _expanded = value;
                ExpandedStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                // -1 means no maximum; a larger value is clipped to the maximum.
                if ((_maximumQuantity != -1) && (_quantity > _maximumQuantity))
                {
                    _quantity = _maximumQuantity;
                    // QuantityChanged is raised only when the quantity was clipped, not on every
                    // set.
                    this.RaiseQuantityChanged();
                }
                this.SetQuantityControls();
            }
        }

        /// <summary>
        /// Gets or sets the maximum quantity.
        /// </summary>
        /// <value>The maximum quantity.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaximumQuantity
        {
            get { return _maximumQuantity; }
            set
            {
                _maximumQuantity = value;
                // Lowering the maximum below the current quantity clips the quantity and raises
                // QuantityChanged.
                if ((_maximumQuantity != -1) && (_quantity > _maximumQuantity))
                {
                    _quantity = _maximumQuantity;
                    this.RaiseQuantityChanged();
                }
                this.SetQuantityControls();
            }
        }

        /// <summary>
        /// Sets the quantity controls.
        /// </summary>
        private void SetQuantityControls()
        {
        }

        bool IBatchSelectionImageCell.Visible
        {
            get
            {
                // The interface member goes straight to the control's own Visible, so interface
                // callers and form code share one visibility state.
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        void IBatchSelectionImageCell.Update()
        {
            base.Update();
        }
        #endregion
    }
}
