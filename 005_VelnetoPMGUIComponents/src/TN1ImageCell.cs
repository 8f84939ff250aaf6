/*
 * A Windows Forms user control that shows one image or video thumbnail in a batch-selection grid,
 * with a quantity counter, a selection icon, a warning glyph, filename and ID labels, and edits,
 * rotate and extract-video buttons. Callers drive it through properties: each setter stores its
 * flag in a private field and then recomputes the visibility or enabled state of the child
 * controls from the combined flags (toggle, video, minimized, selectable, edits visible). Quantity
 * changes go through Quantity or MaximumQuantity into SetQuantityControls, which updates the count
 * text, the up/down buttons, the selection icon and the product label. User input comes back as
 * events: clicks on the passive children raise ImageCellTouched, and the button handlers raise the
 * other events only while Selectable is true. A Forms timer starts blinking a please-wait label
 * after an initial delay until it is hidden again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using Velneto.RetailPlatform.Gui.WinForm;
using Velneto.RetailPlatform.Media;
namespace Velneto.PM.GUIComponents
{
	/// <summary>
	/// Summary description for TN1ImageCell.
	/// </summary>
	public class TN1ImageCell : KioskUserControlBase, IBatchSelectionImageCell3, IBatchSelectionImageCell4
	{
        private ImageBox imageBoxBackground;
        private ImageBox imageBoxSelectionBox;
        private ImageBox imageBoxWarning;
        private TextField textFieldQuantity;
        private TransparentLabel transparentLabelProduct;
        private ImageButton imageButtonQuantityUp;
        private ImageButton imageButtonQuantityDown;
        private ImageButton imageButtonEdits;
        private TransparentLabel transparentLabelEdits;
        private TransparentLabel transparentLabelFilename;
        private TransparentLabel transparentLabelID;
        private TransparentLabel transparentLabelPleaseWait;
        private ImageButton imageButtonRotate;
        private TransparentLabel transparentLabelRotate;
        private TransparentLabel transparentLabelExtractVideo;
        private ImageButton imageButtonExtractVideo ;
        private ImageBox imageBoxVideoGlyph;
        private TextField textFieldVideoTime;
        /// <summary>
        /// Image display area. The designer creates it hidden; PictureVisible(true) shows it, and
        /// HidePicture or the please-wait timer hides it.
        /// </summary>
        private ImaViewer imaViewer;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Current count. Nothing here clamps it below zero, but the down button is disabled at
        /// zero, so the buttons never take it negative.
        /// </summary>
        private int _quantity = 0;
        /// <summary>
        /// Upper limit for _quantity, where -1 means no limit. Quantity, MaximumQuantity and
        /// SetQuantityControls all treat -1 as a special case rather than as a number.
        /// </summary>
        private int _maximumQuantity = -1;
        private bool _editsVisible = true;
        /// <summary>
        /// In toggle mode the quantity controls and product label are hidden and the rotate button
        /// can appear instead; see ToggleMode.
        /// </summary>
        private bool _toggleMode = false;
        private bool _pictureVisible = true;
        private bool _quantityControlsVisible = true;
        private bool _selectable = true;
        /// <summary>
        /// Text key, not display text: UpdateProductInfoField passes it to
        /// MediaSupport.GetTextString and shows the result.
        /// </summary>
        private string _productInfo = "4x6";
        private string _alternateProductText = "";
        private bool _useAlternateProductText = false;
        private bool _warningVisible = false;
        private int _cellIndex = 0;
        private bool _videoSelectable = true;
        private bool _showProductLabel = true;

        /// <summary>
        /// When true, the edits and rotate buttons are hidden, and VideoMode shows the
        /// extract-video button outside video mode rather than inside it.
        /// </summary>
        private bool _minimizedSelection = false;
        private bool _showVideoTimeLabel = true;
        private bool _showVideoGlyph = true;

        /// <summary>
        /// Created lazily by ShowPleaseWaitNotification and torn down by HidePleaseWaitNotification
        /// or Dispose; null means no please-wait indication is pending.
        /// </summary>
        System.Windows.Forms.Timer _pleaseWaitTimer;
        /// <summary>
        /// Timer intervals in milliseconds: the first tick comes after INITIAL_DELAY, and later
        /// ticks come every BLINK_DELAY.
        /// </summary>
        protected  int INITIAL_DELAY = 1000;
        protected  int BLINK_DELAY = 250;

        /// <summary>
        /// Only counts while toggle mode is on; the Expanded getter combines the two.
        /// </summary>
        private bool _expanded = false;
        private bool _videoMode = false;
        /// <summary>
        /// Backing stores for the DatabaseKey properties below. The getters return these values.
        /// SetQuantityControls also reads the two selection-icon keys each time the quantity
        /// changes.
        /// </summary>
        private string _regularBackgroundDatabaseKey = "TN6ImageCell.RegularBackground";
        private string _selectionIconSelectedDatabaseKey = "TN6ImageCell.SelectedIcon";
        private string _selectionIconNotSelectedDatabaseKey = "TN6ImageCell.UnselectedIcon";
        private string _warningGlyphDatabaseKey = "TN6ImageCell.WarningGlyph";
        private string _quantityTextFieldDatabaseKey = "TN6ImageCell.QuantityFieldBackground";
        private string _productTextFieldDatabaseKey = "TN6ImageCell.ProductFieldbackground";
        private string _editsButtonDatabaseKey = "TN6ImageCell.EditsEnlargements";
        private string _editsButtonLabelDatabaseKey = "TN6ImageCell.EditsEnlargements";

        // Events
        public event EventHandler QuantityChanged;
        /// <summary>
        /// All events are raised with the cell as sender and null EventArgs, so handlers should not
        /// read the args. All but QuantityChanged are suppressed while Selectable is false.
        /// </summary>
        public event EventHandler EditsButtonClicked;
        public event EventHandler RotateButtonClicked;
        public event EventHandler ImageCellTouched;
        public event EventHandler ExtractVideoButtonClicked;
     

		/// <summary>
		/// Overrides the designer placeholder texts so a fresh cell shows a count of 0 and no
		/// product text until properties are set.
		/// </summary>
		public TN1ImageCell()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            textFieldQuantity.Text = "0";
            transparentLabelProduct.Text = "";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed teardown only runs when disposing. The timer goes first so that no Tick can
			// fire against children that are being released.
			if( disposing )
			{
				try
				{
                    // Same teardown as HidePleaseWaitNotification: unhook, stop, dispose and
                    // clear, so a later check sees null.
                    if (_pleaseWaitTimer != null)
                    {
                        _pleaseWaitTimer.Tick -= new EventHandler(_pleaseWaitTimer_Tick);
                        _pleaseWaitTimer.Stop();
                        _pleaseWaitTimer.Dispose();
                        _pleaseWaitTimer = null;
                    }
				}
				catch(NullReferenceException)
				{
                    
                }
               
                // Detaches every handler that InitializeComponent attached, including the shared
                // imaViewer_Click handler used by most passive children for both Click and
                // DoubleClick.
                imageBoxBackground.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxBackground.Click -= new EventHandler(imaViewer_Click);
                imageBoxSelectionBox.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxSelectionBox.Click -= new EventHandler(imaViewer_Click);
                imageBoxWarning.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxWarning.Click -= new EventHandler(imaViewer_Click);
                textFieldQuantity.DoubleClick -= new EventHandler(imaViewer_Click);
                textFieldQuantity.Click -= new EventHandler(imaViewer_Click);
                transparentLabelProduct.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelProduct.Click -= new EventHandler(imaViewer_Click);
                imageButtonQuantityUp.Click -= new EventHandler(imageButtonQuantityUp_Click);
                imageButtonQuantityUp.AutoClick -= new EventHandler(imageButtonQuantityUp_Click);
                imageButtonQuantityUp.MouseUp -= new System.Windows.Forms.MouseEventHandler(imageButtonQuantityUp_MouseUp);
                imageButtonQuantityDown.Click -= new EventHandler(imageButtonQuantityDown_Click);
                imageButtonQuantityDown.AutoClick -= new EventHandler(imageButtonQuantityDown_Click);
                imageButtonQuantityDown.MouseUp -= new System.Windows.Forms.MouseEventHandler(imageButtonQuantityDown_MouseUp);
                imageButtonEdits.Click -= new EventHandler(imageButtonEdits_Click);
                transparentLabelEdits.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelEdits.Click -= new EventHandler(imaViewer_Click);
                transparentLabelFilename.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelFilename.Click -= new EventHandler(imaViewer_Click);
                transparentLabelID.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelID.Click -= new EventHandler(imaViewer_Click);
                imaViewer.DoubleClick -= new EventHandler(imaViewer_Click);
                imaViewer.Click -= new EventHandler(imaViewer_Click);
                transparentLabelPleaseWait.DoubleClick -= new EventHandler(imaViewer_Click);
                transparentLabelPleaseWait.Click -= new EventHandler(imaViewer_Click);
                imageButtonRotate.Click -= new EventHandler(imageButtonRotate_Click);
                imageButtonExtractVideo.Click -= new EventHandler(imageButtonExtractVideo_Click);
                imageBoxVideoGlyph.DoubleClick -= new EventHandler(imaViewer_Click);
                imageBoxVideoGlyph.Click -= new EventHandler(imaViewer_Click);
                textFieldVideoTime.DoubleClick -= new EventHandler(imaViewer_Click);
                textFieldVideoTime.Click -= new EventHandler(imaViewer_Click);
               
                if (components != null)
                {
                    components.Dispose();

                }

			}

			// The base call runs in both the disposing and finalizing paths.
			base.Dispose( disposing );
		}

        #region INITIALIZE COMPONENT
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.imageBoxBackground = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBoxSelectionBox = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.imageBoxWarning = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.textFieldQuantity = new Velneto.RetailPlatform.Gui.WinForm.TextField();
            this.transparentLabelProduct = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageButtonQuantityUp = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageButtonQuantityDown = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageButtonEdits = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.transparentLabelEdits = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelFilename = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelID = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imaViewer = new Velneto.RetailPlatform.Gui.WinForm.ImaViewer();
            this.transparentLabelPleaseWait = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.transparentLabelRotate = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageButtonRotate = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.transparentLabelExtractVideo = new Velneto.RetailPlatform.Gui.WinForm.TransparentLabel();
            this.imageButtonExtractVideo = new Velneto.RetailPlatform.Gui.WinForm.ImageButton();
            this.imageBoxVideoGlyph = new Velneto.RetailPlatform.Gui.WinForm.ImageBox();
            this.textFieldVideoTime = new Velneto.RetailPlatform.Gui.WinForm.TextField();
            this.SuspendLayout();
            // 
            // imageBoxBackground
            // 
            this.imageBoxBackground.DatabaseKey = "TN1ImageCell.RegularBackground";
            this.imageBoxBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageBoxBackground.Location = new System.Drawing.Point(0, 0);
            this.imageBoxBackground.Name = "imageBoxBackground";
            this.imageBoxBackground.Size = new System.Drawing.Size(648, 609);
            this.imageBoxBackground.TabIndex = 0;
            this.imageBoxBackground.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxBackground.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageBoxSelectionBox
            // 
            this.imageBoxSelectionBox.DatabaseKey = "TN6ImageCell.UnSelectedIcon";
            this.imageBoxSelectionBox.Location = new System.Drawing.Point(13, 12);
            this.imageBoxSelectionBox.Name = "imageBoxSelectionBox";
            this.imageBoxSelectionBox.Size = new System.Drawing.Size(32, 32);
            this.imageBoxSelectionBox.TabIndex = 1;
            this.imageBoxSelectionBox.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxSelectionBox.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageBoxWarning
            // 
            this.imageBoxWarning.DatabaseKey = "TN6ImageCell.WarningGlyph";
            this.imageBoxWarning.Location = new System.Drawing.Point(611, 33);
            this.imageBoxWarning.Name = "imageBoxWarning";
            this.imageBoxWarning.Size = new System.Drawing.Size(22, 21);
            this.imageBoxWarning.TabIndex = 2;
            this.imageBoxWarning.Visible = false;
            this.imageBoxWarning.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxWarning.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // textFieldQuantity
            // 
            this.textFieldQuantity.DatabaseKey = "TN6ImageCell.QuantityFieldBackground";
            this.textFieldQuantity.ForeColor = System.Drawing.Color.White;
            this.textFieldQuantity.Location = new System.Drawing.Point(18, 530);
            this.textFieldQuantity.Name = "textFieldQuantity";
            this.textFieldQuantity.Size = new System.Drawing.Size(63, 22);
            this.textFieldQuantity.TabIndex = 3;
            this.textFieldQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.textFieldQuantity.TextAlignLocked = false;
            this.textFieldQuantity.TextColorKey = "ImageCell.Quantity";
            this.textFieldQuantity.TextDatabaseKey = "";
            this.textFieldQuantity.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.textFieldQuantity.TextMargin = 5;
            this.textFieldQuantity.TextOpacity = 255;
            this.textFieldQuantity.TextTrimming = System.Drawing.StringTrimming.Word;
            this.textFieldQuantity.TextUseParentText = true;
            this.textFieldQuantity.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.textFieldQuantity.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelProduct
            // 
            this.transparentLabelProduct.DatabaseKey = null;
            this.transparentLabelProduct.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelProduct.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelProduct.ForeColor = System.Drawing.Color.White;
            this.transparentLabelProduct.IdentifierForControl = null;
            this.transparentLabelProduct.Location = new System.Drawing.Point(89, 512);
            this.transparentLabelProduct.Name = "transparentLabelProduct";
            this.transparentLabelProduct.Size = new System.Drawing.Size(151, 56);
            this.transparentLabelProduct.StaticContentControl = true;
            this.transparentLabelProduct.TabIndex = 4;
            this.transparentLabelProduct.Text = "label";
            this.transparentLabelProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.transparentLabelProduct.TextAlignLocked = false;
            this.transparentLabelProduct.TextColorKey = "ImageCell1.Product";
            this.transparentLabelProduct.TextDatabaseKey = null;
            this.transparentLabelProduct.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelProduct.TextMargin = 0;
            this.transparentLabelProduct.TextOpacity = 255;
            this.transparentLabelProduct.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.transparentLabelProduct.TextUseParentText = true;
            this.transparentLabelProduct.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.transparentLabelProduct.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelProduct.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imageButtonQuantityUp
            // 
            this.imageButtonQuantityUp.AutoClickEnabled = true;
            this.imageButtonQuantityUp.AutoClicksPerSecond = 10F;
            this.imageButtonQuantityUp.DatabaseKey = "TN6ImageCell.QuantityUp";
            this.imageButtonQuantityUp.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonQuantityUp.Hilighted = false;
            this.imageButtonQuantityUp.IdentifierForControl = null;
            this.imageButtonQuantityUp.Location = new System.Drawing.Point(10, 485);
            this.imageButtonQuantityUp.Name = "imageButtonQuantityUp";
            this.imageButtonQuantityUp.Size = new System.Drawing.Size(75, 43);
            this.imageButtonQuantityUp.StaticContentControl = true;
            this.imageButtonQuantityUp.TabIndex = 5;
            this.imageButtonQuantityUp.Text = "imageButtonQuantityUp";
            this.imageButtonQuantityUp.TextAlignLocked = false;
            this.imageButtonQuantityUp.TextColorKey = null;
            this.imageButtonQuantityUp.TextDatabaseKey = null;
            this.imageButtonQuantityUp.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonQuantityUp.TextMargin = 0;
            this.imageButtonQuantityUp.TextOpacity = 255;
            this.imageButtonQuantityUp.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonQuantityUp.TextUseParentText = false;
            this.imageButtonQuantityUp.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonQuantityUp.Click += new System.EventHandler(this.imageButtonQuantityUp_Click);
            this.imageButtonQuantityUp.AutoClick += new System.EventHandler(this.imageButtonQuantityUp_Click);
            this.imageButtonQuantityUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imageButtonQuantityUp_MouseUp);
            // 
            // imageButtonQuantityDown
            // 
            this.imageButtonQuantityDown.AutoClickEnabled = true;
            this.imageButtonQuantityDown.AutoClicksPerSecond = 10F;
            this.imageButtonQuantityDown.DatabaseKey = "TN6ImageCell.QuantityDown";
            this.imageButtonQuantityDown.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonQuantityDown.Hilighted = false;
            this.imageButtonQuantityDown.IdentifierForControl = null;
            this.imageButtonQuantityDown.Location = new System.Drawing.Point(10, 553);
            this.imageButtonQuantityDown.Name = "imageButtonQuantityDown";
            this.imageButtonQuantityDown.Size = new System.Drawing.Size(75, 43);
            this.imageButtonQuantityDown.StaticContentControl = true;
            this.imageButtonQuantityDown.TabIndex = 6;
            this.imageButtonQuantityDown.Text = "imageButtonQuantityDown";
            this.imageButtonQuantityDown.TextAlignLocked = false;
            this.imageButtonQuantityDown.TextColorKey = null;
            this.imageButtonQuantityDown.TextDatabaseKey = null;
            this.imageButtonQuantityDown.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonQuantityDown.TextMargin = 0;
            this.imageButtonQuantityDown.TextOpacity = 255;
            this.imageButtonQuantityDown.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonQuantityDown.TextUseParentText = false;
            this.imageButtonQuantityDown.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonQuantityDown.Click += new System.EventHandler(this.imageButtonQuantityDown_Click);
            this.imageButtonQuantityDown.AutoClick += new System.EventHandler(this.imageButtonQuantityDown_Click);
            this.imageButtonQuantityDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imageButtonQuantityDown_MouseUp);
            // 
            // imageButtonEdits
            // 
            this.imageButtonEdits.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Button;
            this.imageButtonEdits.DatabaseKey = "TN6ImageCell.EditsEnlargements";
            this.imageButtonEdits.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonEdits.Hilighted = false;
            this.imageButtonEdits.IdentifierForControl = null;
            this.imageButtonEdits.Location = new System.Drawing.Point(538, 486);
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
            this.imageButtonEdits.TextOpacity = 255;
            this.imageButtonEdits.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonEdits.TextUseParentText = false;
            this.imageButtonEdits.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonEdits.Click += new System.EventHandler(this.imageButtonEdits_Click);
            // 
            // transparentLabelEdits
            // 
            this.transparentLabelEdits.DatabaseKey = "Edits & Enlargements";
            this.transparentLabelEdits.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelEdits.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelEdits.ForeColor = System.Drawing.Color.White;
            this.transparentLabelEdits.IdentifierForControl = null;
            this.transparentLabelEdits.Location = new System.Drawing.Point(513, 567);
            this.transparentLabelEdits.Name = "transparentLabelEdits";
            this.transparentLabelEdits.Size = new System.Drawing.Size(129, 40);
            this.transparentLabelEdits.StaticContentControl = true;
            this.transparentLabelEdits.TabIndex = 8;
            this.transparentLabelEdits.Text = "transparentLabel1";
            this.transparentLabelEdits.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.transparentLabelEdits.TextAlignLocked = false;
            this.transparentLabelEdits.TextColorKey = "ImageCell1.EditsLabel";
            this.transparentLabelEdits.TextDatabaseKey = "Edits & Enlargements";
            this.transparentLabelEdits.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelEdits.TextMargin = 0;
            this.transparentLabelEdits.TextOpacity = 255;
            this.transparentLabelEdits.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelEdits.TextUseParentText = true;
            this.transparentLabelEdits.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelEdits.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelEdits.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelFilename
            // 
            this.transparentLabelFilename.DatabaseKey = null;
            this.transparentLabelFilename.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelFilename.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ImageCellFilename;
            this.transparentLabelFilename.ForeColor = System.Drawing.Color.White;
            this.transparentLabelFilename.IdentifierForControl = null;
            this.transparentLabelFilename.Location = new System.Drawing.Point(50, 13);
            this.transparentLabelFilename.Name = "transparentLabelFilename";
            this.transparentLabelFilename.Size = new System.Drawing.Size(520, 17);
            this.transparentLabelFilename.StaticContentControl = true;
            this.transparentLabelFilename.TabIndex = 9;
            this.transparentLabelFilename.Text = "transparentLabel1isjusttoolong!";
            this.transparentLabelFilename.TextAlignLocked = true;
            this.transparentLabelFilename.TextColorKey = "ImageCell.Filename";
            this.transparentLabelFilename.TextDatabaseKey = null;
            this.transparentLabelFilename.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ImageCellFilename;
            this.transparentLabelFilename.TextMargin = 0;
            this.transparentLabelFilename.TextOpacity = 255;
            this.transparentLabelFilename.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelFilename.TextUseParentText = true;
            this.transparentLabelFilename.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelFilename.UseMnemonic = false;
            this.transparentLabelFilename.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelFilename.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelID
            // 
            this.transparentLabelID.DatabaseKey = null;
            this.transparentLabelID.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelID.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelID.ForeColor = System.Drawing.Color.White;
            this.transparentLabelID.IdentifierForControl = null;
            this.transparentLabelID.Location = new System.Drawing.Point(577, 13);
            this.transparentLabelID.Name = "transparentLabelID";
            this.transparentLabelID.Size = new System.Drawing.Size(56, 17);
            this.transparentLabelID.StaticContentControl = true;
            this.transparentLabelID.TabIndex = 10;
            this.transparentLabelID.Text = "9999A";
            this.transparentLabelID.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.transparentLabelID.TextAlignLocked = true;
            this.transparentLabelID.TextColorKey = "ImageCell.ID";
            this.transparentLabelID.TextDatabaseKey = null;
            this.transparentLabelID.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelID.TextMargin = 0;
            this.transparentLabelID.TextOpacity = 255;
            this.transparentLabelID.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelID.TextUseParentText = true;
            this.transparentLabelID.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelID.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelID.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // imaViewer
            // 
            this.imaViewer.BackColor = System.Drawing.Color.SteelBlue;
            this.imaViewer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imaViewer.ForeColor = System.Drawing.Color.White;
            this.imaViewer.Location = new System.Drawing.Point(45, 34);
            this.imaViewer.Name = "imaViewer";
            this.imaViewer.Size = new System.Drawing.Size(560, 541);
            this.imaViewer.TabIndex = 11;
            this.imaViewer.Visible = false;
            this.imaViewer.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imaViewer.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelPleaseWait
            // 
            this.transparentLabelPleaseWait.DatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelPleaseWait.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ImageCellPleaseWait;
            this.transparentLabelPleaseWait.ForeColor = System.Drawing.Color.White;
            this.transparentLabelPleaseWait.IdentifierForControl = null;
            this.transparentLabelPleaseWait.Location = new System.Drawing.Point(45, 240);
            this.transparentLabelPleaseWait.Name = "transparentLabelPleaseWait";
            this.transparentLabelPleaseWait.Size = new System.Drawing.Size(560, 129);
            this.transparentLabelPleaseWait.StaticContentControl = true;
            this.transparentLabelPleaseWait.TabIndex = 12;
            this.transparentLabelPleaseWait.Text = "label";
            this.transparentLabelPleaseWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transparentLabelPleaseWait.TextAlignLocked = false;
            this.transparentLabelPleaseWait.TextColorKey = "ImageCell1.PleaseWait";
            this.transparentLabelPleaseWait.TextDatabaseKey = "TN6ImageCell.PleaseWait";
            this.transparentLabelPleaseWait.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ImageCellPleaseWait;
            this.transparentLabelPleaseWait.TextMargin = 0;
            this.transparentLabelPleaseWait.TextOpacity = 255;
            this.transparentLabelPleaseWait.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.TextUseParentText = true;
            this.transparentLabelPleaseWait.Trimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelPleaseWait.Visible = false;
            this.transparentLabelPleaseWait.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.transparentLabelPleaseWait.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // transparentLabelRotate
            // 
            this.transparentLabelRotate.DatabaseKey = "FormBatchCustomSelect2.RotateButton";
            this.transparentLabelRotate.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelRotate.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelRotate.ForeColor = System.Drawing.Color.White;
            this.transparentLabelRotate.IdentifierForControl = null;
            this.transparentLabelRotate.Location = new System.Drawing.Point(8, 559);
            this.transparentLabelRotate.Name = "transparentLabelRotate";
            this.transparentLabelRotate.Size = new System.Drawing.Size(92, 30);
            this.transparentLabelRotate.StaticContentControl = true;
            this.transparentLabelRotate.TabIndex = 15;
            this.transparentLabelRotate.Text = "transparentLabelRotate";
            this.transparentLabelRotate.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.transparentLabelRotate.TextAlignLocked = false;
            this.transparentLabelRotate.TextColorKey = "ImageCell1.EditsLabel";
            this.transparentLabelRotate.TextDatabaseKey = "FormBatchCustomSelect2.RotateButton";
            this.transparentLabelRotate.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelRotate.TextMargin = 0;
            this.transparentLabelRotate.TextOpacity = 255;
            this.transparentLabelRotate.TextTrimming = System.Drawing.StringTrimming.Word;
            this.transparentLabelRotate.TextUseParentText = true;
            this.transparentLabelRotate.Trimming = System.Drawing.StringTrimming.Word;

            // 
            // imageButtonRotate
            // 
            this.imageButtonRotate.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Button;
            this.imageButtonRotate.DatabaseKey = "Edit.Rotate";
            this.imageButtonRotate.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonRotate.Hilighted = false;
            this.imageButtonRotate.IdentifierForControl = null;
            this.imageButtonRotate.Location = new System.Drawing.Point(16, 478);
            this.imageButtonRotate.Name = "imageButtonRotate";
            this.imageButtonRotate.Size = new System.Drawing.Size(79, 79);
            this.imageButtonRotate.StaticContentControl = true;
            this.imageButtonRotate.TabIndex = 14;
            this.imageButtonRotate.Text = "imageButtonRotate";
            this.imageButtonRotate.TextAlignLocked = false;
            this.imageButtonRotate.TextColorKey = null;
            this.imageButtonRotate.TextDatabaseKey = null;
            this.imageButtonRotate.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonRotate.TextMargin = 0;
            this.imageButtonRotate.TextOpacity = 255;
            this.imageButtonRotate.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonRotate.TextUseParentText = false;
            this.imageButtonRotate.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonRotate.Click += new System.EventHandler(this.imageButtonRotate_Click);
            // 
            // transparentLabelExtractVideo
            // 
            this.transparentLabelExtractVideo.DatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.Font = new System.Drawing.Font("Arial", 10F);
            this.transparentLabelExtractVideo.FontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelExtractVideo.ForeColor = System.Drawing.Color.White;
            this.transparentLabelExtractVideo.IdentifierForControl = null;
            this.transparentLabelExtractVideo.Location = new System.Drawing.Point(513, 567);
            this.transparentLabelExtractVideo.Name = "transparentLabelExtractVideo";
            this.transparentLabelExtractVideo.Size = new System.Drawing.Size(129, 40);
            this.transparentLabelExtractVideo.StaticContentControl = true;
            this.transparentLabelExtractVideo.TabIndex = 14;
            this.transparentLabelExtractVideo.Text = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.transparentLabelExtractVideo.TextAlignLocked = true ;
            this.transparentLabelExtractVideo.TextColorKey = "ImageCell1.EditsLabel";
            this.transparentLabelExtractVideo.TextDatabaseKey = "TN6ImageCell.Extract";
            this.transparentLabelExtractVideo.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.transparentLabelExtractVideo.TextMargin = 0;
            this.transparentLabelExtractVideo.TextOpacity = 255;
            this.transparentLabelExtractVideo.TextTrimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.TextUseParentText = true;
            this.transparentLabelExtractVideo.Trimming = System.Drawing.StringTrimming.EllipsisPath;
            this.transparentLabelExtractVideo.UseMnemonic = false;

            // 
            // imageButtonExtractVideo
            // 
            this.imageButtonExtractVideo.AudioCategory = Velneto.RetailPlatform.Media.AudioCategory.Button;
            this.imageButtonExtractVideo.DatabaseKey = "TN6ImageCell.ExtractVideo";
            this.imageButtonExtractVideo.FontCategory = Velneto.RetailPlatform.Media.TextCategory.Button;
            this.imageButtonExtractVideo.Hilighted = false;
            this.imageButtonExtractVideo.IdentifierForControl = null;
            this.imageButtonExtractVideo.Location = new System.Drawing.Point(538, 486);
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
            this.imageButtonExtractVideo.TextOpacity = 255;
            this.imageButtonExtractVideo.TextTrimming = System.Drawing.StringTrimming.Word;
            this.imageButtonExtractVideo.TextUseParentText = false;
            this.imageButtonExtractVideo.Trimming = System.Drawing.StringTrimming.Word;
            this.imageButtonExtractVideo.Visible = false;
            this.imageButtonExtractVideo.Click += new System.EventHandler(this.imageButtonExtractVideo_Click);
            // 
            // imageBoxVideoGlyph
            // 
            this.imageBoxVideoGlyph.DatabaseKey = "TN6ImageCell.VideoGlyphLarge";
            this.imageBoxVideoGlyph.Location = new System.Drawing.Point(249, 219);
            this.imageBoxVideoGlyph.Name = "imageBoxVideoGlyph";
            this.imageBoxVideoGlyph.Size = new System.Drawing.Size(169, 145);
            this.imageBoxVideoGlyph.TabIndex = 16;
            this.imageBoxVideoGlyph.Visible = false;
            this.imageBoxVideoGlyph.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.imageBoxVideoGlyph.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // textFieldVideoTime
            // 
            this.textFieldVideoTime.DatabaseKey = "TN6ImageCell.QuantityFieldBackground";
            this.textFieldVideoTime.ForeColor = System.Drawing.Color.White;
            this.textFieldVideoTime.Location = new System.Drawing.Point(145, 556);
            this.textFieldVideoTime.Name = "textFieldVideoTime";
            this.textFieldVideoTime.Size = new System.Drawing.Size(360, 18);
            this.textFieldVideoTime.TabIndex = 17;
            this.textFieldVideoTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.textFieldVideoTime.TextAlignLocked = false;
            this.textFieldVideoTime.TextColorKey = "ImageCell.Quantity";
            this.textFieldVideoTime.TextDatabaseKey = "";
            this.textFieldVideoTime.TextFontCategory = Velneto.RetailPlatform.Media.TextCategory.ButtonCaption;
            this.textFieldVideoTime.TextMargin = 5;
            this.textFieldVideoTime.TextOpacity = 255;
            this.textFieldVideoTime.TextTrimming = System.Drawing.StringTrimming.Word;
            this.textFieldVideoTime.TextUseParentText = true;
            this.textFieldVideoTime.DoubleClick += new System.EventHandler(this.imaViewer_Click);
            this.textFieldVideoTime.Click += new System.EventHandler(this.imaViewer_Click);
            // 
            // TN1ImageCell
            // 
            this.Controls.Add(this.textFieldVideoTime);
            this.Controls.Add(this.imageBoxVideoGlyph);
            this.Controls.Add(this.imageButtonExtractVideo);
            this.Controls.Add(this.transparentLabelExtractVideo);
            this.Controls.Add(this.transparentLabelRotate);
            this.Controls.Add(this.imageButtonRotate);
            this.Controls.Add(this.transparentLabelProduct);
            this.Controls.Add(this.imageButtonQuantityUp);
            this.Controls.Add(this.textFieldQuantity);
            this.Controls.Add(this.imageButtonQuantityDown);
            this.Controls.Add(this.imageButtonEdits);
            this.Controls.Add(this.transparentLabelEdits);
            this.Controls.Add(this.transparentLabelID);
            this.Controls.Add(this.transparentLabelFilename);
            this.Controls.Add(this.imageBoxWarning);
            this.Controls.Add(this.imageBoxSelectionBox);
            this.Controls.Add(this.transparentLabelPleaseWait);
            this.Controls.Add(this.imaViewer);
            this.Controls.Add(this.imageBoxBackground);
            this.Name = "TN1ImageCell";
            this.Size = new System.Drawing.Size(648, 609);
            this.ResumeLayout(false);

		}
        #endregion

        /// <summary>
        /// Pushes the new key straight to the edits button so its artwork changes at once.
        /// </summary>
        public string EditsButtonDatabaseKey
        {
            get { return _editsButtonDatabaseKey; }
            set
            {
                _editsButtonDatabaseKey = value;
                imageButtonEdits.DatabaseKey = _editsButtonDatabaseKey;
            }
        }

        /// <summary>
        /// The key is applied to the edits label's DatabaseKey, not to its TextDatabaseKey.
        /// </summary>
        public string EditsButtonLabelDatabaseKey
        {
            get { return _editsButtonLabelDatabaseKey; }
            set
            {
                _editsButtonLabelDatabaseKey = value;
                transparentLabelEdits.DatabaseKey = _editsButtonLabelDatabaseKey;
            }
        }

        public string ExpandedBackgroundDatabaseKey
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Applies the new key to the background box immediately. Until this setter runs, the box
        /// keeps the key assigned in InitializeComponent.
        /// </summary>
        public string RegularBackgroundDatabaseKey
        {
            get { return _regularBackgroundDatabaseKey; }
            set 
            {
                _regularBackgroundDatabaseKey = value;
                imageBoxBackground.DatabaseKey = _regularBackgroundDatabaseKey;
            }
        }
        /// <summary>
        /// Only applied now if the cell currently counts as selected (quantity above zero).
        /// Otherwise it is stored and used by SetQuantityControls once the quantity rises above
        /// zero.
        /// </summary>
        public string SelectionIconSelectedDatabaseKey
        {
            get { return _selectionIconSelectedDatabaseKey; }
            set
            {
                _selectionIconSelectedDatabaseKey = value;
                if (_quantity > 0)
                {
                    imageBoxSelectionBox.DatabaseKey = _selectionIconSelectedDatabaseKey;
                }

            }
        }

        /// <summary>
        /// Applied at once only while the quantity is zero or less, the same rule
        /// SetQuantityControls uses.
        /// </summary>
        public string SelectionIconNotSelectedDatabaseKey
        {
            get { return _selectionIconNotSelectedDatabaseKey; }
            set
            {
                _selectionIconNotSelectedDatabaseKey = value;
                if (_quantity <= 0)
                {
                    imageBoxSelectionBox.DatabaseKey = _selectionIconNotSelectedDatabaseKey;
                }
            }
        }

        public string QuantityTextFieldDatabaseKey
        {
            get { return _quantityTextFieldDatabaseKey; }
            set
            {
                _quantityTextFieldDatabaseKey = value;
                textFieldQuantity.DatabaseKey = _quantityTextFieldDatabaseKey;
            }
        }

        public string ProductTextFieldDatabaseKey
        {
            get { return _productTextFieldDatabaseKey; }
            set
            {
                _productTextFieldDatabaseKey = value;
                transparentLabelProduct.DatabaseKey = _productTextFieldDatabaseKey;
            }
        }

        /// <summary>
        /// The new key reaches the glyph box only while WarningVisible is false; otherwise it is
        /// just stored.
        /// </summary>
        public string WarningGlyphDatabaseKey
        {
            get { return _warningGlyphDatabaseKey; }
            set
            {
                _warningGlyphDatabaseKey = value;
                if (!WarningVisible)
                {
                    imageBoxWarning.DatabaseKey = _warningGlyphDatabaseKey;
                }

            }
        }

        #region  Properties

        #region PleaseWaitVisible
        /// <summary>
        /// Write-only. True restarts the delayed blinking from scratch, and false hides the label
        /// and releases the timer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PleaseWaitVisible
        {
            set
            {
                if(value)
                {
                    ShowPleaseWaitNotification();
                }
                else
                {
                    HidePleaseWaitNotification();
                }
            }
        }
        #endregion

        #region ToggleMode
        /// <summary>
        /// Quantity controls need both !toggle and _quantityControlsVisible. Rotate needs toggle
        /// and not video mode; _minimizedSelection is not consulted here.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ToggleMode
        {
            get { return _toggleMode; }
            set
            {
                _toggleMode = value;
                textFieldQuantity.Visible = !_toggleMode && _quantityControlsVisible;
                imageButtonQuantityUp.Visible = !_toggleMode && _quantityControlsVisible;
                imageButtonQuantityDown.Visible = !_toggleMode && _quantityControlsVisible;
                transparentLabelProduct.Visible = !_toggleMode;

                imageButtonRotate.Visible = !_videoMode && _toggleMode;
                transparentLabelRotate.Visible = !_videoMode && _toggleMode;
            }
        }
        #endregion

        #region UseAlternateProductText
        /// <summary>
        /// Stores the flag and then refreshes the product label through UpdateProductInfoField.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool UseAlternateProductText
        {
            get { return _useAlternateProductText; }
            set
            {
                _useAlternateProductText = value;
                UpdateProductInfoField();
            }
        }
        #endregion

        #region AlternateProductText
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string AlternateProductText
        {
            get { return _alternateProductText; }
            set
            {
                _alternateProductText = value;
                UpdateProductInfoField();
            }
        }
        #endregion

        #region QuantityControlsVisible
        /// <summary>
        /// Uses the same formula as ToggleMode, so whichever of the two setters runs last gives the
        /// same result for the same flags.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public bool QuantityControlsVisible
        {
            get { return _quantityControlsVisible; }
            set 
            { 
                _quantityControlsVisible = value; 
                imageButtonQuantityDown.Visible = !_toggleMode && _quantityControlsVisible;
                imageButtonQuantityUp.Visible = !_toggleMode && _quantityControlsVisible;
                textFieldQuantity.Visible = !_toggleMode && _quantityControlsVisible;
            }
        }
        #endregion

        #region CellIndex
        /// <summary>
        /// Plain storage; the cell never reads it itself.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CellIndex
        {
            get { return _cellIndex; }
            set { _cellIndex = value; }
        }
        #endregion

        #region PictureVisible
        /// <summary>
        /// True shows the viewer and enables extract-video. False only disables extract-video and
        /// leaves the viewer's visibility as it is. Both paths repaint the overlaid controls.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PictureVisible
        {
            get { return _pictureVisible; }
            set 
            { 
                _pictureVisible = value;
                if (_pictureVisible)
                {
                    imaViewer.Visible = _pictureVisible;
                    imageButtonExtractVideo.Enabled = true;
                    RefreshControlBackgrounds();
                }
                else
                {
                    imageButtonExtractVideo.Enabled = false;
                    RefreshControlBackgrounds();
                }
            }
        }



        /// <summary>
        /// Hides the viewer without touching _pictureVisible, then repaints the transparent
        /// overlays against what is now behind them.
        /// </summary>
        public void HidePicture()
        {
            imaViewer.Visible = false;
            RefreshControlBackgrounds();
        }

        #endregion

        /// <summary>
        /// Reads true only when both toggle mode and the stored flag are on; the setter stores the
        /// flag unconditionally.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Expanded
        {
            get { return (_toggleMode && _expanded); }
            set 
            { 
                _expanded = value; 
            }
        }

        #region WarningVisible
        /// <summary>
        /// The glyph shows only if the cell is also selectable; Selectable re-applies the same rule
        /// when it changes.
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
        #endregion

        #region Quantity
        /// <summary>
        /// Clamps to the maximum when one is set, and raises QuantityChanged only when clamping
        /// happens. Example: MaximumQuantity 3, set 5 → _quantity becomes 3, the event fires and
        /// the count shows "3". Setting 2 with no clamp raises nothing.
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
        #endregion

        #region EditsButtonVisible
        /// <summary>
        /// Visibility is applied here only while Expanded; otherwise the flag waits for
        /// MinimizedSelection(false) or VideoMode to apply it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditsButtonVisible
        {
            get { return _editsVisible; }
            set 
            { 
                _editsVisible = value;
                if (Expanded)
                {
                    imageButtonEdits.Visible = _editsVisible;
                    transparentLabelEdits.Visible = _editsVisible;
                }
            }
        }
        #endregion

        #region ProductInfo
        /// <summary>
        /// The getter returns the looked-up label text, not the key that was set. Example: setting
        /// "4x6" returns whatever GetTextString produced for that key.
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
        #endregion

        #region Filename
        /// <summary>
        /// Keeps only the bare name. Example: "C:\\photos\\IMG_01.jpg" → "IMG_01". The getter
        /// returns that stripped text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filename
        {
            get { return transparentLabelFilename.Text; }
            set
            {

                string filename = Path.GetFileNameWithoutExtension(value);

                transparentLabelFilename.Text = filename;

                
            }
        }
        #endregion

        #region ImageID
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ImageID
        {
            get { return transparentLabelID.Text; }
            set { transparentLabelID.Text = value; }
        }
        #endregion

        #region Picture
        /// <summary>
        /// Write-only. Hands the image to the viewer as a pre-rendered source and repaints the
        /// overlays, since their transparent backgrounds depend on the image behind them.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Image Picture
        {
            set 
            {
                imaViewer.PreRenderedImageSource = value;
                RefreshControlBackgrounds();
            }
        }
        #endregion

        #region Selectable
        /// <summary>
        /// Also gates the edits, rotate, touch and extract events, because each Raise method checks
        /// this property first.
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
                imageBoxSelectionBox.Visible = _videoSelectable && _selectable;
                imageBoxWarning.Visible = _warningVisible && _selectable;
                SetQuantityControls();
            }
        }
        #endregion

        #region MinimizedSelection
        /// <summary>
        /// False restores edits from _editsVisible and rotate from the toggle/video formula, so the
        /// earlier values are recomputed rather than remembered.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool MinimizedSelection
        {
            get { return _minimizedSelection; }
            set
            {
                _minimizedSelection = value;

                if (_minimizedSelection)
                {
                    imageButtonEdits.Visible = false;
                    transparentLabelEdits.Visible = false;

                    imageButtonRotate.Visible = false;
                    transparentLabelRotate.Visible = false;
                }
                else
                {
                    imageButtonEdits.Visible = _editsVisible;
                    transparentLabelEdits.Visible = _editsVisible;

                    imageButtonRotate.Visible = !_videoMode && _toggleMode;
                    transparentLabelRotate.Visible = !_videoMode && _toggleMode;
                }
            }
        }
        #endregion

        #region MaximumQuantity
        /// <summary>
        /// Lowering the limit below the current count clamps the count and raises QuantityChanged.
        /// Example: quantity 4, set 2 → quantity 2 and the event fires. Setting -1 removes the
        /// limit without changing the count.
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
        #endregion

        #region IVelnetoImageCell Interface Property Members

        /// <summary>
        /// Hides the inherited Name. Outside design mode it also copies the value into Text before
        /// storing it as the control name.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (!this.DesignMode)
                {
                    this.Text = value;
                }
                base.Name = value;
            }
        }
        #endregion

        #region VideoMode
        /// <summary>
        /// Recomputes almost every child's visibility from scratch. Example: video mode with
        /// _minimizedSelection false shows the extract-video button and label; with it true they
        /// show only outside video mode. The glyph also needs ShowVideoGlyph and PictureVisible.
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
                imageButtonEdits.Visible = !_videoMode && _editsVisible;
                imageButtonRotate.Visible = !_videoMode && _toggleMode && !_minimizedSelection;
                transparentLabelEdits.Visible = !_videoMode && _editsVisible;
                transparentLabelProduct.Visible = !_videoMode;
                transparentLabelRotate.Visible = !_videoMode && _toggleMode && !_minimizedSelection;
                imageButtonQuantityUp.Visible = !_videoMode;
                imageButtonQuantityDown.Visible = !_videoMode;
                textFieldQuantity.Visible = !_videoMode;

                if (_minimizedSelection)
                {
                    imageButtonExtractVideo.Visible = !_videoMode;
                    transparentLabelExtractVideo.Visible = !_videoMode;
                }
                else
                {
                    imageButtonExtractVideo.Visible = _videoMode;
                    transparentLabelExtractVideo.Visible = _videoMode;
                }

                imageBoxVideoGlyph.Visible = _videoMode && _showVideoGlyph && _pictureVisible;
                textFieldVideoTime.Visible = _videoMode && _showVideoTimeLabel;
                RefreshControlBackgrounds();
            }
        }
        #endregion

        #region VideoSelectable
        /// <summary>
        /// Drives the selection box directly. Selectable combines this flag with its own when it
        /// runs.
        /// </summary>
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
        #endregion

        #region VideoTime
        /// <summary>
        /// An empty string hides the time field and any other text shows it, by way of
        /// ShowVideoTimeLabel.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string VideoTime
        {
            get { return textFieldVideoTime.Text; }
            set
            {
                textFieldVideoTime.Text = value;
                if (textFieldVideoTime.Text.Equals(""))
                    ShowVideoTimeLabel = false;
                else
                    ShowVideoTimeLabel = true;
            }
        }
        #endregion

        #region  ShowProductLabel
        /// <summary>
        /// Applies straight to the label, so later ToggleMode or VideoMode calls can override it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowProductLabel
        {
            get { return _showProductLabel; }
            set 
            { 
                _showProductLabel = value; 
                transparentLabelProduct.Visible = value;
            }
        }
        #endregion

        #region ShowVideoTimeLabel
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowVideoTimeLabel
        {
            get { return _showVideoTimeLabel; }
            set 
            { 
                _showVideoTimeLabel = value;
                textFieldVideoTime.Visible = value;
            }
        }
        #endregion

        #region ShowVideoGlyph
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
        #endregion

        #region ShowFrame
        /// <summary>
        /// Switches the frame and selection box together and swaps the ID and product text colour
        /// keys between "ImageCell.ID" and "default". Each label repaints so the new colour shows
        /// over the changed backdrop. The getter reports the background's visibility.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowFrame
        {
            set
            {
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
            get
            {
                return this.imageBoxBackground.Visible;
            }
        }
        #endregion

        #endregion

        #region Events

        #region ShowPleaseWaitNotification
        /// <summary>
        /// Restarts the cycle: the label starts hidden and the timer is reset to the initial delay,
        /// so repeated calls push the first blink back. The timer and its Tick hookup are created
        /// once and then reused.
        /// </summary>
        private void ShowPleaseWaitNotification()
        {
            this.transparentLabelPleaseWait.Visible = false;

            if (this._pleaseWaitTimer != null)
                this._pleaseWaitTimer.Stop();

            if (this._pleaseWaitTimer == null)
            {
                this._pleaseWaitTimer = new System.Windows.Forms.Timer();
                this._pleaseWaitTimer.Tick += new EventHandler(this._pleaseWaitTimer_Tick);
            }
            this._pleaseWaitTimer.Interval = INITIAL_DELAY;
            this._pleaseWaitTimer.Start();
        }
        #endregion

        #region HidePleaseWaitNotification
        /// <summary>
        /// Releasing the timer here means the next show creates a fresh one. The viewer is not made
        /// visible again, even if a tick had hidden it.
        /// </summary>
        private  void HidePleaseWaitNotification()
        {
            this.transparentLabelPleaseWait.Visible = false;

            if (this._pleaseWaitTimer != null)
            {
                try
                {
                    this._pleaseWaitTimer.Stop();
                    this._pleaseWaitTimer.Tick -= new EventHandler(this._pleaseWaitTimer_Tick);
                    this._pleaseWaitTimer.Dispose();
                    this._pleaseWaitTimer = null;
                }
                catch (NullReferenceException nre)
                {
                    nre = null;
                }
            }
          
        }
        #endregion

        #region SetQuantityControls

        /// <summary>
        /// Single place that turns _quantity into visible state. Example: max 2, quantity 2,
        /// selectable → down enabled, up disabled, selected icon shown. With max -1 the up button
        /// stays enabled.
        /// </summary>
        private void SetQuantityControls()
        {
            this.textFieldQuantity.Text = _quantity.ToString();


            this.imageButtonQuantityDown.Enabled = (_quantity > 0) && _selectable;
            this.imageButtonQuantityUp.Enabled = ((_quantity < _maximumQuantity) || (_maximumQuantity == -1)) && _selectable;

            if (this._quantity > 0)
            {
                imageBoxSelectionBox.DatabaseKey = _selectionIconSelectedDatabaseKey;
            }
            else
            {
                imageBoxSelectionBox.DatabaseKey = _selectionIconNotSelectedDatabaseKey;

            }

            this.UpdateProductInfoField();
        }
        #endregion

        #region UpdateProductInfoField

        /// <summary>
        /// Always looks up _productInfo; the alternate-text setters call this only to refresh the
        /// label.
        /// </summary>
        private void UpdateProductInfoField()
        {
            string temp = Velneto.RetailPlatform.Media.MediaSupport.Instance.GetTextString(_productInfo);
            transparentLabelProduct.Text = temp;
        }
        #endregion

        #region raise events

        /// <summary>
        /// Not gated on Selectable, unlike the other Raise methods, so clamping and button presses
        /// always notify.
        /// </summary>
        private void RaiseQuantityChanged()
        {
            if (QuantityChanged != null)
            {
                this.QuantityChanged(this,null);
            }
        }

        /// <summary>
        /// Each Raise method returns early for a non-selectable cell and checks for subscribers
        /// before invoking.
        /// </summary>
        private void RaiseEditsButtonClicked()
        {
            if (!this.Selectable)
            {
                return;
            }
            if (EditsButtonClicked != null)
            {
                EditsButtonClicked(this,null);
            }
        }

        private void RaiseRotateButtonClicked()
        {
            if (!this.Selectable)
            {
                return;
            }
            if (this.RotateButtonClicked != null)
            {
                this.RotateButtonClicked(this, null);
            }
        }

        private void RaiseImageCellTouched()
        {
            if (!this.Selectable)
            {
                return;
            }
            if (this.ImageCellTouched != null)
            {
                this.ImageCellTouched(this, null);
            }
        }


        private void RaiseExtractVideoButtonClicked()
        {
            if (!this.Selectable)
            {
                return;
            }
            if (this.ExtractVideoButtonClicked != null)
            {
                this.ExtractVideoButtonClicked(this, null);
            }
        }
        #endregion

        #region imageButtonQuantityUp_Click
        /// <summary>
        /// Goes through the Quantity setter, so the maximum is enforced there. The extra
        /// notification at the limit covers held auto-click repeats, which fire Click without a
        /// mouse-up; the MouseUp handler notifies again on release.
        /// </summary>
        private void imageButtonQuantityUp_Click(object sender, EventArgs e)
        {
            Quantity++;
            if(Quantity == _maximumQuantity)
            {
                this.RaiseQuantityChanged();
            }
        }
        #endregion

        #region imageButtonQuantityDown_Click
        /// <summary>
        /// Reaching zero notifies immediately, as reaching the maximum does on the up button;
        /// releasing the button notifies again through MouseUp.
        /// </summary>
        private void imageButtonQuantityDown_Click(object sender, EventArgs e)
        {
            Quantity--;
            if(Quantity == 0)
            {
                this.RaiseQuantityChanged();
            }
        }
        #endregion

        #region imageButtonEdits_Click
        private void imageButtonEdits_Click(object sender, EventArgs e)
        {
            RaiseEditsButtonClicked();
        }
        #endregion

        #region imageButtonRotate_Click
        private void imageButtonRotate_Click(object sender, EventArgs e)
        {
            RaiseRotateButtonClicked();
        }
        #endregion

        #region _pleaseWaitTimer_Tick
        /// <summary>
        /// The null check covers a tick that arrives after the timer was released.
        /// </summary>
        private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
        {
            if (this._pleaseWaitTimer == null)
            {
                return;
            }

            try
            {
                // Only the first tick switches to the shorter interval, so blinking begins
                // INITIAL_DELAY ms after showing and then toggles every BLINK_DELAY ms (1000 then
                // 250 with the defaults).
                if (this._pleaseWaitTimer.Interval == this.INITIAL_DELAY)
                {
                    this._pleaseWaitTimer.Interval = this.BLINK_DELAY;
                }
                // The viewer is hidden so the blinking label is not covered by the image; the
                // overlays are then repainted against the new backdrop.
                this.imaViewer.Visible = false;
                RefreshControlBackgrounds();
                transparentLabelPleaseWait.Visible = !transparentLabelPleaseWait.Visible;

            }
            catch (NullReferenceException nre)
            {
                // A null reference is swallowed only if the timer was released during the tick;
                // otherwise it is rethrown.
                if (this._pleaseWaitTimer != null)
                    throw nre;
            }
        }
        #endregion

        /// <summary>
        /// Releasing either quantity button is the normal point where listeners learn the new
        /// count, however many auto-click steps happened while it was held.
        /// </summary>
        private void imageButtonQuantityUp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.RaiseQuantityChanged();
        }

        private void imageButtonQuantityDown_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.RaiseQuantityChanged();
        }

        /// <summary>
        /// Shared Click and DoubleClick handler for the viewer, background, labels and fields, so a
        /// touch anywhere on the cell's passive surface raises ImageCellTouched.
        /// </summary>
        private void imaViewer_Click(object sender, EventArgs e)
        {
            RaiseImageCellTouched();
        }
        private void imageButtonExtractVideo_Click(object sender, EventArgs e)
        {
            RaiseExtractVideoButtonClicked();
        }


        /// <summary>
        /// Repaints the transparent or image-backed overlays that sit over the viewer and
        /// background, so that they redraw after the picture or its visibility changes.
        /// </summary>
        private void RefreshControlBackgrounds()
        {
            imageButtonQuantityUp.RefreshBackground();
            imageButtonEdits.RefreshBackground();
            imageButtonQuantityDown.RefreshBackground();
            imageButtonRotate.RefreshBackground();
            textFieldQuantity.RefreshBackground();
            transparentLabelEdits.RefreshBackground();
            transparentLabelProduct.RefreshBackground();
            transparentLabelRotate.RefreshBackground();
            transparentLabelExtractVideo.RefreshBackground();
            imageBoxVideoGlyph.RefreshBackground();
            imageButtonExtractVideo.RefreshBackground();
        }
        #endregion


        #region IVelnetoImageCell property members
        /// <summary>
        /// Writes the filename label as given, without the path and extension stripping that
        /// Filename applies.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Title
        {
            get { return transparentLabelFilename.Text; }
            set { transparentLabelFilename.Text = value; }
        }
        #endregion

        #region IBatchSelectionImageCell Interface members

        /// <summary>
        /// Explicit interface members forward straight to the base control, so callers that use the
        /// interface see the normal control visibility and repaint.
        /// </summary>
        bool IBatchSelectionImageCell.Visible
        {
            get
            {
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
